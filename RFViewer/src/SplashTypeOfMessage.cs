namespace RFViewer
{
    /// <summary>
    /// How the start-up ended, given when the splash screen is closed.
    /// </summary>
    public enum SplashTypeOfMessage
    {
        Success,
        Warning,
        Error
    }
}
