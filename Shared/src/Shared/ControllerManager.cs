/*
 * Builds and holds one shared list of controllers found on the network and serial ports. The first
 * call to GetControllerManager runs the static ControllerCommunication.DoDiscovery and wraps each
 * found address or port in a Controller. It keeps the controllers whose ScannerType is in the
 * filter and reports progress through LoadingProgressEvent. Later calls return the same instance
 * and ignore their arguments.
 */
using System;
using System.Collections.Generic;

namespace Shared
{
    public class ControllerManagerEventArgs : EventArgs
    {
        public string Text { get; set; }

        public int Code { get; set; }

        public ControllerManagerEventArgs() { }

    }

    public class ControllerManager
    {
        /// <summary>
        /// Holds only controllers that were created without throwing and passed the filter.
        /// </summary>
        readonly List<Controller> _controllerList;

        private static ControllerManager _controllerManager;

        /// <summary>
        /// A null filter keeps no controllers, because every add requires a non-null filter. The
        /// handler is subscribed before the first progress event is raised.
        /// </summary>
        private ControllerManager(List<Scanner.ScannerType> filter, EventHandler loadingProgressEvent = null)
        {
            _controllerList = new List<Controller>();
            List<string> networkControllers = new List<string>();
            List<string> serialControllers = new List<string>();

            if (loadingProgressEvent != null)
            {
                LoadingProgressEvent += loadingProgressEvent;
            }

            // Discover network and serial controllers and create Controller class for each one and add them to the list
            ControllerCommunication.DoDiscovery(ref networkControllers, ref serialControllers);

            // Code starts at the number of controllers found and goes up by one before each
            // controller. With 2 network and 1 serial controller, the events carry 3 (START), 4,
            // 5, 6, then 0 (End). The same args object is reused for every event.
            ControllerManagerEventArgs args = new ControllerManagerEventArgs
            {
                Code = networkControllers.Count + serialControllers.Count,
                Text = "START"
            };

            OnLoadingProgressEvent(args);

            foreach (string networkController in networkControllers)
            {
                args.Code++;
                args.Text = networkController;

                OnLoadingProgressEvent(args);

                try
                {
                    // If constructing a Controller throws, the error is traced and that address or
                    // port is skipped.
                    Controller controller = new Controller(new ControllerCommunication(networkController, ""));

                    if (filter != null && filter.Contains(controller.ScannerType))
                    {
                        _controllerList.Add(controller);
                    }
                }
                catch (Exception err)
                {
                    Trace.Log("Error creating conntroller to connection " + networkController + " '" + err.Message, Trace.TraceLevel.RELEASE, true);
                }
            }

            foreach (string serialController in serialControllers)
            {
                args.Code++;
                args.Text = serialController;

                OnLoadingProgressEvent(args);

                try
                {
                    Controller controller = new Controller(new ControllerCommunication("", serialController));

                    if (filter != null && filter.Contains(controller.ScannerType))
                    {
                        _controllerList.Add(controller);
                    }
                }
                catch (Exception err)
                {
                    Trace.Log("Error creating conntroller to connection " + serialController + " '" + err.Message, Trace.TraceLevel.RELEASE, true);
                }
            }

            args.Code = 0;
            args.Text = "End";

            OnLoadingProgressEvent(args);
        }

        ~ControllerManager()
        {
            
        }

        public event EventHandler LoadingProgressEvent;
        public void OnLoadingProgressEvent(ControllerManagerEventArgs args)
        {
            LoadingProgressEvent?.Invoke(this, args);
        }

        public List<Controller> ControllerList { get { return _controllerList; } }

        /// <summary>
        /// Only the first call creates the instance, so only its filter and handler take effect.
        /// </summary>
        public static ControllerManager GetControllerManager(List<Scanner.ScannerType> filter = null, EventHandler loadingProgressEvent = null)
        {
            if (_controllerManager == null)
            {
                _controllerManager = new ControllerManager(filter, loadingProgressEvent);
            }
            
            return _controllerManager;
        }
    }
}
