/*
 * Starts the viewer as a single instance. If another copy is found, it brings that copy's window
 * forward and returns. Otherwise it hooks an unhandled-exception logger, starts tracing if the
 * stored preferences ask for it, shows and then closes the splash screen, and runs MainForm.
 * Manager loading happens on the splash thread, and MainForm is created only after CloseSplash
 * returns.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Linq;
using Shared.WindowsApi;
using Shared;

namespace RFViewer
{
    internal static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        [SecurityPermission(SecurityAction.Demand, Flags = SecurityPermissionFlag.ControlAppDomain)]
        static void Main()
        {
            

            // When another copy is running, Main ends here and nothing below runs.
            if (ApplicationNotAlreadyRunning())
            {

                AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(UnhandledExceptionHandler);

                bool enableLogging = false;
                // These locals are defaults: logging off at info level. The preference reads below
                // can overwrite them through ref.
                int logginglevel = (int)Shared.Trace.TraceLevel.info;

                ApplicationPreferences.Get(ApplicationPreferences.EnableLogging, ref enableLogging);
                ApplicationPreferences.Get(ApplicationPreferences.LoggingLevel, ref logginglevel);


                if (enableLogging)
                {
                    // The stored level is an int, so it is cast back to TraceLevel here.
                    Shared.Trace.StartLogging((Shared.Trace.TraceLevel)logginglevel);
                }

                // The UI context is made here, before the splash thread, so that awaits in MainForm
                // resume on this thread (Mono binds every such context to the first one's thread).
                System.Threading.SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());

                SplashForm.ShowSplashScreen();

                // This blocks until the splash thread has shown its form and then closed it
                // through Invoke. That thread starts its message loop only after LoadManagers
                // returns, so this call also waits for manager loading to finish.
                SplashForm.CloseSplash(SplashTypeOfMessage.Success,string.Empty,false);


                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                Application.Run(new MainForm());
            }

        }
        /// <summary>
        /// The handler only logs the message and whether the runtime is terminating. It does not
        /// stop termination.
        /// </summary>
        private static void UnhandledExceptionHandler(object sender, UnhandledExceptionEventArgs args)
        {
            Exception e = (Exception)args.ExceptionObject;
            Shared.Trace.Log($"UnhandledExceptionHandler caught : {e.Message}, Runtime terminating:{args.IsTerminating}",Shared.Trace.TraceLevel.info,true);
        }

        /// <summary>
        /// The count includes this process itself, so a count above 1 means another copy is
        /// running. The name is the assembly full name up to its first comma, for example
        /// "RFViewer, Version=..." gives "RFViewer". Matching uses Contains, and processes whose
        /// first module path contains "vshost" are left out.
        /// </summary>
        private static bool ApplicationNotAlreadyRunning()
        {
             string exeName = Assembly.GetExecutingAssembly().FullName.Split(',')[0];
            var count = Process.GetProcesses().Where(
                delegate (Process p)
                {
                    // A process that ends meanwhile has no name left to read; it does not count.
                    try
                    {
                        return p.ProcessName.Contains(exeName) && !p.Modules[0].FileName.Contains("vshost");
                    }
                    catch (InvalidOperationException)
                    {
                        return false;
                    }
                }).Count();

            if (count > 1)
             {


                 // This takes the first process whose name matches exactly and brings its main
                 // window forward. A zero handle, meaning no main window, skips the maximize step.
                 IntPtr hWnd = Process.GetProcessesByName(exeName)[0].MainWindowHandle;
                 User32Api.SetForegroundWindow(hWnd);

                 if (!hWnd.Equals(IntPtr.Zero))
                 {
                     User32Api.ShowWindowAsync(hWnd, User32Api.SW_SHOWMAXIMIZED);
                 }

                
                 return false;
             }
            
            return true;
        }
    }

     
}
