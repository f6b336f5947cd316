/*
 * Finds the instruments reachable through VISA and keeps them in one shared list.
 * GetInstrumentManager creates a single instance on its first call and runs Refresh from the
 * constructor; later calls return that instance and ignore their arguments. Refresh walks every
 * connection the VISA manager reports, opens each one that is not excluded, asks for its identity,
 * keeps an Instrument whose command table loads, records the connection string and closes the
 * session again. Progress goes out through LoadingProgressEvent as a START event, two events per
 * connection and an END event, and a VOID NoInstrument is added when no listed instrument has that
 * name.
 */
using System;
using System.Collections.Generic;

namespace Shared
{
    /// <summary>
    /// Progress payload: at START, Code is the connection count; per connection, Text is the
    /// connection string and Code a running number; at END, Code is 0.
    /// </summary>
    public class InstrumentManagerEventArgs : EventArgs
    {
        public string Text
        {
            get;
            set;
        }
        public int Code
        {
            get;
            set;
        }


        public InstrumentManagerEventArgs() : base()
        {

        }
    }


    public class InstrumentManager
    {
        private VisaManager _visaManager;

        /// <summary>
        /// Instruments kept across refreshes; Refresh only ever adds to it.
        /// </summary>
        private List<Instrument> _instrumentList;
        /// <summary>
        /// Connection strings of every non-excluded connection seen, whether or not it answered the
        /// identity query.
        /// </summary>
        private List<string> _ioManagerinstrumentIDList;

        private static InstrumentManager _instrumentManager;

        //Event definition
        public event EventHandler LoadingProgressEvent;

        /// <summary>
        /// Raises the event with the manager as sender; it does nothing while there are no
        /// subscribers.
        /// </summary>
        public void OnLoadingProgressEvent(InstrumentManagerEventArgs args)
        {
            LoadingProgressEvent?.Invoke(this, args);
        }
        private InstrumentManager(EventHandler loadingProgressEvent, List<string> excludeInsterumentConnectionList)
        {
            Refresh(loadingProgressEvent, excludeInsterumentConnectionList);
        }

        ~InstrumentManager()
        {

        }

        public List<Instrument> InstrumentList
        {
            get { return _instrumentList; }
        }

        /// <summary>
        /// Linear search by model number that returns the first match, or null when none matches.
        /// </summary>
        public Instrument GetByName(string instrumentName)
        {
            foreach(Instrument instrument in _instrumentList)
            {
                if (instrument.Name == instrumentName)
                    return instrument;
            }

            return null;
        }

        public List<string> IOManagerinstrumentIDList
        {
            get { return _ioManagerinstrumentIDList; }
        }

        /// <summary>
        /// The arguments only matter on the first call, because they are passed on to the
        /// constructor's Refresh; later calls return the existing instance unchanged.
        /// </summary>
        public static InstrumentManager GetInstrumentManager(EventHandler loadingProgressEvent = null, List<string> excludeInsterumentConnectionList = null)
        {
            if(_instrumentManager == null)
            {
                _instrumentManager = new InstrumentManager(loadingProgressEvent, excludeInsterumentConnectionList);
            }

            return _instrumentManager;
        }


        /// <summary>
        /// Both lists are created once and kept between calls, so each refresh adds new instruments
        /// and connections but never removes ones that have gone away.
        /// </summary>
        public void Refresh(EventHandler loadingProgressEvent, List<string> excludeInsterumentConnectionList)
        {
            int instrumentSession;
            string instrumentIDN;


            if (_instrumentList == null)
            {
                _instrumentList = new List<Instrument>();
            }
            if (_ioManagerinstrumentIDList == null)
            {
                _ioManagerinstrumentIDList = new List<string>();
            }

            InstrumentManagerEventArgs args;



            try
            {
                // The first refresh builds the VISA manager; later refreshes ask the existing one
                // to rescan its connections.
                if (_visaManager == null)
                {
                    _visaManager = new VisaManager();
                }
                else
                {
                    _visaManager.RefreshInstrumentList();
                }

            }
            catch (Exception e)
            {
                // If creation or rescan throws, the manager is dropped, discovery is skipped, and
                // the VOID step and the END event still run.
                Trace.Log("Error creating visaManager " + e.Message, Trace.TraceLevel.RELEASE, true);
                _visaManager = null;
            }


            if (_visaManager != null)
            {
                if(loadingProgressEvent != null)
                {
                    // The handler is added on each call that passes one, so passing the same
                    // handler to two refreshes makes it fire twice per event.
                    LoadingProgressEvent += loadingProgressEvent;
                }

                args = new InstrumentManagerEventArgs()
                {
                    Code = _visaManager.ConnectionList.Count,
                    Text = "START"
                };


                OnLoadingProgressEvent(args);

                // Each connection raises two events, the second with Code one higher. With three
                // connections the codes are 1 and 2, then 2 and 3, then 3 and 4.
                int cnt = 1;
                foreach (string connection in _visaManager.ConnectionList)
                {
                    args = new InstrumentManagerEventArgs()
                    {
                        Code = cnt++,
                        Text = connection
                    };

                    OnLoadingProgressEvent(args);
                    instrumentSession = 0;
                    try
                    {
                        args.Code++;
                        args.Text = connection;

                        OnLoadingProgressEvent(args);

                        // Exclusion is by exact string match, and an excluded connection is
                        // neither opened nor added to the connection list.
                        if (excludeInsterumentConnectionList == null || excludeInsterumentConnectionList.Find(s => s.Equals(connection)) == null)
                        {

                            instrumentSession = _visaManager.ConnectToInstrument(connection);

                            // A connection that could not be opened is still recorded, so the list
                            // also holds connections that have no instrument.
                            if (instrumentSession != 0)
                            {
                                instrumentIDN = "";
                                object tmpObj = instrumentIDN;
                                // Identity query. Whether it answers or not, the connection is
                                // recorded by its connection string, the text the exclude list
                                // is matched on.
                                if (_visaManager.ExecuteScpi(instrumentSession, "*IDN?\n", null, ref tmpObj))
                                {
                                    instrumentIDN = (string)tmpObj;
                                    // The newline is stripped so the stored identity matches
                                    // across refreshes and the last identity field parses cleanly.
                                    instrumentIDN = instrumentIDN.TrimEnd('\n');//remove trailing /n
                                    // An identity that is already listed is skipped, so a unit
                                    // reachable over two connections, or seen in an earlier
                                    // refresh, appears only once.
                                    if (!_instrumentList.Exists(i => i.IDN == instrumentIDN))
                                    {
                                        Trace.Log("Instrument IDN: " + instrumentIDN, Trace.TraceLevel.DEBUG, true);

                                        Instrument tmpInstrument = new Instrument(instrumentIDN, connection, _visaManager);
                                        // The instrument is kept only if its command table loads;
                                        // its connection is still recorded either way.
                                        if (tmpInstrument.LoadScpiCommands())
                                        {
                                            _instrumentList.Add(tmpInstrument);
                                        }
                                    }
                                }
                                if (!_ioManagerinstrumentIDList.Contains(connection))
                                {
                                    _ioManagerinstrumentIDList.Add(connection);
                                }

                                // Closed straight after the query, and the session is zeroed so
                                // the finally block does not close it a second time.
                                _visaManager.DisconnectFromInstrument(instrumentSession, connection);
                                instrumentSession = 0;
                            }
                            else
                            {
                                if (!_ioManagerinstrumentIDList.Contains(connection))
                                {
                                    _ioManagerinstrumentIDList.Add(connection);
                                }
                            }
                        }
                    }
                    catch(Exception e)
                    {
                        // A failure on one connection is logged and the loop moves on to the next;
                        // the finally block closes any session left open.
                        Trace.Log("Error getting ID form connection " + connection + " '" + e.Message, Trace.TraceLevel.RELEASE, true);
                    }
                    finally
                    {
                        if (instrumentSession != 0)
                        {
                            _visaManager.DisconnectFromInstrument(instrumentSession, connection);
                        }
                    }
                }
            }

            //check to see if void instrument is already on list
            bool found = true;
            // The flag starts true and is cleared as soon as an instrument named VOID is found, so
            // true afterwards means VOID is still missing from the list.
            Instrument voidInstrument = new NoInstrument();
            foreach (Instrument instrument in _instrumentList)
            {
                if (instrument.Name == voidInstrument.Name)
                {
                    found = false;
                    break;
                }
            }

            if (found)
            {
                voidInstrument = new NoInstrument();
                // NoInstrument's LoadScpiCommands override always returns true, so this adds the
                // VOID entry whenever it was missing.
                if (voidInstrument.LoadScpiCommands())
                {
                    _instrumentList.Add(voidInstrument);
                }
            }

            args = new InstrumentManagerEventArgs()
            {
                Code = 0,
                Text = "END"
            };


            // END is raised on every refresh, including one where the VISA manager could not be
            // created.
            OnLoadingProgressEvent(args);


        }
    }

}
