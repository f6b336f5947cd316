namespace Shared
{
    /// <summary>
    /// Processor of the device whose firmware is programmed; NONE uses the record-by-record
    /// bootloader protocol.
    /// </summary>
    public enum DeviceProcessor
    {
        NONE,
        PIC18F4550,
        PIC18F8621,
        PIC32MZ
    }
}
