/*
 * Keeps one lazily created manager that opens a connection for each configured "name,db file"
 * entry and keeps a Daq for every connection that opens. The constructor reports its progress
 * through LoadingProgressEvent, and events from each opened connection are passed on to
 * DaqManagerEvent subscribers. GetDaqManager must run before RegisterForNotification or
 * UnregisterForNotification can attach handlers. RescanForDaq repeats the opening pass later, but
 * only while no Daq is held.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Shared;
using System.Diagnostics;

namespace Shared
{
    /// <summary>
    /// Progress payload: Code carries a running counter or zero at the end, and Text carries the
    /// phase or the entry being opened.
    /// </summary>
    public class DaqManagerEventArgs : EventArgs
    {
        public string Text { get; set; }
        public int Code { get; set; }
    }
    public class DaqManager
    {
        public delegate void DaqManagerEventsHandler(object sender, EventArgs e);
        private readonly List<Daq> _daqList;
        static private DaqManager _daqManager;
        /// <summary>
        /// Errors in an entry are logged and skipped, so the manager is still built even when no
        /// connection opens and DaqList is empty.
        /// </summary>
        private DaqManager(EventHandler loadingProgressEvent = null)
        {
            try
            {
                // DAQ NAME,DB FILE
                _daqList = new List<Daq>();
                if (loadingProgressEvent != null)
                {
                    LoadingProgressEvent += loadingProgressEvent;
                }
                List<string> DaqsPlusDbFiles = new List<string>
                {
                    "TALTARIA Technologies,RFScanner"
                };
                // One args object is reused for every progress report. With one entry, listeners
                // see Code 1 "START", then Code 2 with the entry text, then Code 0 "End".
                DaqManagerEventArgs args = new DaqManagerEventArgs() { Code = DaqsPlusDbFiles.Count, Text = "START" };
                OnLoadingProgressEvent(args);
                foreach (string name in DaqsPlusDbFiles)
                {
                    ++args.Code;
                    args.Text = name;
                    OnLoadingProgressEvent(args);
                    try
                    {
                        // With no comma, IndexOf gives -1 and Substring throws. The catch below
                        // logs it and moves on to the next entry.
                        int iComma = name.IndexOf(',');
                        string daqname = name.Substring(0, iComma);
                        string dbFileName = name.Substring(iComma + 1);
                        DaqCommunication daqCommunication = new DaqCommunication(daqname, dbFileName);
                        if (daqCommunication.Open())
                        {
                            // Subscribed only after Open succeeds. A connection that fails to open
                            // is disposed and never added to the list.
                            daqCommunication.DaqCommunicationEvent += DaqConnectionEventsHandler;
                            Daq daq = new Daq(daqCommunication);
                            _daqList.Add(daq);
                        }
                        else
                        {
                            daqCommunication.Dispose();
                            daqCommunication = null;
                        }
                    }
                    catch (Exception e)
                    {
                        Trace.Log("Error creating connection to daq " + name + " '" + e.Message, Trace.TraceLevel.RELEASE, true);
                    }
                }
                args.Code = 0;
                args.Text = "End";
                OnLoadingProgressEvent(args);
            }
            catch (Exception e)
            {
                Trace.Log("Error creating daqmanager " + e.Message, Trace.TraceLevel.RELEASE, true);
            } 
        }
        ~DaqManager()
        {
            
        }

        /// <summary>
        /// Passes on the connection's EventArgs unchanged, but with this manager as the sender
        /// instead of the connection.
        /// </summary>
        private void DaqConnectionEventsHandler(object sender, EventArgs e)
        {
            DaqManagerEvent?.Invoke(this, e);
        }

        public event DaqManagerEventsHandler DaqManagerEvent;
        public event EventHandler LoadingProgressEvent;
        public void OnLoadingProgressEvent(DaqManagerEventArgs args)
        {
            LoadingProgressEvent?.Invoke(this, args);
        }
        public List<Daq> DaqList
        {
            get { return _daqList; }
        }
        /// <summary>
        /// The handler is only attached on the call that creates the instance. On later calls the
        /// handler is ignored and the existing instance is returned.
        /// </summary>
        public static DaqManager GetDaqManager(EventHandler loadingProgressEvent = null)
        {
            if (_daqManager == null)
            {
                _daqManager = new DaqManager(loadingProgressEvent);
            }
            return _daqManager;
        }
        /// <summary>
        /// Returns false and attaches nothing if GetDaqManager has not yet created the instance.
        /// </summary>
        public static bool RegisterForNotification(DaqManagerEventsHandler eventHandler)
        {
            if (_daqManager != null)
            {
                _daqManager.DaqManagerEvent += eventHandler;
                return true;
            }

            return false;
        }
        public static bool UnregisterForNotification(DaqManagerEventsHandler eventHandler)
        {
            if(_daqManager != null)
            {
                _daqManager.DaqManagerEvent -= eventHandler;
                return true;
            }
            
            return false;
        }

        /// <summary>
        /// Opening is tried only when the list exists and is empty. If it already holds a Daq, this
        /// returns false without trying. A true result means at least one connection opened during
        /// this call.
        /// </summary>
        public bool RescanForDaq()
        {
            bool anyOpened = false;
            try
            {
                // DAQ NAME,DB FILE
                if (_daqList != null && _daqList.Count == 0)
                {
                    List<string> DaqsPlusDbFiles = new List<string>
                {
                    "TALTARIA Technologies,RFScanner"
                };

                    foreach (string name in DaqsPlusDbFiles)
                    {
                        try
                        {
                            int iComma = name.IndexOf(',');
                            string daqname = name.Substring(0, iComma);
                            string dbFileName = name.Substring(iComma + 1);
                            DaqCommunication daqCommunication = new DaqCommunication(daqname, dbFileName);
                            if (daqCommunication.Open())
                            {
                                daqCommunication.DaqCommunicationEvent += DaqConnectionEventsHandler;
                                Daq daq = new Daq(daqCommunication);
                                _daqList.Add(daq);

                                anyOpened = true;
                            }
                            else
                            {
                                daqCommunication.Dispose();
                                daqCommunication = null;
                            }
                        }
                        catch (Exception e)
                        {
                            Trace.Log("Error creating connection to daq " + name + " '" + e.Message, Trace.TraceLevel.RELEASE, true);
                        }
                    }

                }
            }
            catch (Exception e)
            {
                Trace.Log("Error creating daqmanager " + e.Message, Trace.TraceLevel.RELEASE, true);
                return anyOpened;
            }

            return anyOpened;
        }
    }

}
