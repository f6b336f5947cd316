/*
 * Runs a script of scan commands against up to two instruments, a controller and a DAQ, for an
 * owning Scan. SetAll, called by every constructor, names the parameter dictionary after the
 * instruments' model numbers, loads the script, then copies syntax and result types from the
 * matching instrument's command table into each SCPI command. RunScan connects the instruments and
 * walks the script once, or again and again while continuance is set, the owner keeps running and
 * no step has failed. Each step looks up its out and in parameters, dispatches on command type and
 * SCPI instrument type, and stores a returned value in the in parameter, adding results to the
 * owner as that parameter's AddResult setting directs.
 */
using System;
using System.Diagnostics;
using Shared.Utils;

namespace Shared
{
    internal partial class InstrumentScan
    {
        private Scan.ScanType _parentScanType;
        /// <summary>
        /// Text form of the scan type, set once in SetAll.
        /// </summary>
        private string _scanTypeName;
        private Scan _owner;
        /// <summary>
        /// VNA and PM commands go to whichever slot holds an instrument of that mode, trying slot 1
        /// first; all other SCPI commands go to slot 1.
        /// </summary>
        private Instrument _instrument_1;
        private Instrument _instrument_2;
        private Controller _controller;
        private Daq _daq;
        /// <summary>
        /// Named values the script reads as command arguments and writes command results into.
        /// </summary>
        private ParametersDictionary _parameters;
        /// <summary>
        /// Filled by LoadScript during SetAll and walked in order by RunScan.
        /// </summary>
        private ScriptScanCommandList _script;


        /// <summary>
        /// For each SCPI command in the script, picks the assigned instrument by mode and calls
        /// UpdateCommand. Because UpdateCommand changes the command object in place, the copied
        /// fields reach the script entry that holds it.
        /// </summary>
        private void UpdateScriptWithAssignedInstrument()
        {

            foreach (ScriptScanCommand scriptCommand in _script)
            {
                ScanCommand cmd = scriptCommand.ScanCmd;
                switch (cmd.CmdType)
                {
                    case ScanCommand.ScanCommandType.SCPI:
                        switch (((ScpiCommand)cmd).CmdInstrumentType)
                        {
                            // A VNA command goes to instrument 1 if it is a VNA, otherwise to
                            // instrument 2 if that one is; if neither is, the command keeps the
                            // fields it was loaded with.
                            case ScpiCommand.ScpiInstrumentType.VNA:
                                if (_instrument_1 != null && _instrument_1.IsVNA)
                                {
                                    _instrument_1.UpdateCommand(ref cmd);
                                }
                                else
                                {
                                    if (_instrument_2 != null && _instrument_2.IsVNA)
                                    {
                                        _instrument_2.UpdateCommand(ref cmd);
                                    }
                                }
                                break;
                            case ScpiCommand.ScpiInstrumentType.PM:
                                if (_instrument_1 != null && _instrument_1.IsPM)
                                {
                                    _instrument_1.UpdateCommand(ref cmd);
                                }
                                else
                                {
                                    if (_instrument_2 != null && _instrument_2.IsPM)
                                    {
                                        _instrument_2.UpdateCommand(ref cmd);
                                    }
                                }
                                break;
                            // Any other instrument type is updated only from instrument 1,
                            // whatever its mode.
                            default:
                                if (_instrument_1 != null)
                                {
                                    _instrument_1.UpdateCommand(ref cmd);
                                }
                                break;
                        }
                        break;
                    // Internal, controller and DAQ commands take nothing from instrument tables.
                    case ScanCommand.ScanCommandType.INTERNAL:
                        break;
                    case ScanCommand.ScanCommandType.CONTROL:
                        break;
                    case ScanCommand.ScanCommandType.DAQ:
                        break;
                }

            }
        }


        /// <summary>
        /// The dictionary name follows which instruments are present. Models M1 and M2 give
        /// "Instrument Scan M1_M2", only instrument 2 as M2 gives "Instrument Scan M2", and none
        /// gives "Instrument Scan No-Name". The fields are assigned before LoadScript, and the
        /// script update runs last because it walks the loaded script and needs the instruments in
        /// place.
        /// </summary>
        private void SetAll(Scan.ScanType parentScanType, Instrument instrument1, Instrument instrument2, Daq daq, Controller controller, Scan owner)
        {
            if (instrument1 != null && instrument2 != null)
            {
                _parameters = new ParametersDictionary("Instrument Scan " + instrument1.ModelNumber + "_" + instrument2.ModelNumber);
            }
            else
            {
                if (instrument1 != null)
                {
                    _parameters = new ParametersDictionary("Instrument Scan " + instrument1.ModelNumber);
                }
                else
                {
                    if (instrument2 != null)
                        _parameters = new ParametersDictionary("Instrument Scan " + instrument2.ModelNumber);
                    else
                        _parameters = new ParametersDictionary("Instrument Scan No-Name");
                }
            }

            _parentScanType = parentScanType;
            _scanTypeName = parentScanType.ToString();
            _owner = owner;
            _instrument_1 = instrument1;
            _instrument_2 = instrument2;
            _controller = controller;
            _daq = daq;
            _script = new ScriptScanCommandList();
            LoadScript();

            UpdateScriptWithAssignedInstrument();

        }

        /// <summary>
        /// The controller variant leaves the DAQ null.
        /// </summary>
        public InstrumentScan(Scan.ScanType parentScanType, Instrument instrument1, Instrument instrument2, Controller controller, Scan owner)
        {
            SetAll(parentScanType, instrument1, instrument2, null, controller, owner);
        }

        /// <summary>
        /// The DAQ variant leaves the controller null.
        /// </summary>
        public InstrumentScan(Scan.ScanType parentScanType, Instrument instrument1, Instrument instrument2, Daq daq, Scan owner)
        {
            SetAll(parentScanType, instrument1, instrument2, daq, null, owner);
        }

        /// <summary>
        /// The single-instrument variant leaves instrument 2, the DAQ and the controller null.
        /// </summary>
        public InstrumentScan(Scan.ScanType parentScanType, Instrument instrument1, Scan owner)
        {
            SetAll(parentScanType, instrument1, null, null, null, owner);
        }

        public string ScanTypeName { get => _scanTypeName; }

        /// <summary>
        /// These setters replace instruments without rerunning the script update, so SCPI commands
        /// keep the fields copied from the instruments given at construction.
        /// </summary>
        public Instrument Instrument1 { get => _instrument_1; set => _instrument_1 = value; }
        public Instrument Instrument2 { get => _instrument_2; set => _instrument_2 = value; }
        public Controller Controller { get => _controller; set => _controller = value; }
        public Daq Daq { get => _daq; set => _daq = value; }

        public ParametersDictionary Parameters { get => _parameters; set => _parameters = value; }

        /// <summary>
        /// Connect results are not checked here. For a real instrument that failed to connect,
        /// Execute returns false at its first command, which sets forceAbort and shows an error.
        /// </summary>
        public void RunScan(bool continuance)
        {
            bool forceAbort = false;
            Stopwatch scanTimer = new Stopwatch();

            if (_instrument_1 != null)
            {
                _instrument_1.Connect();
            }
            if (_instrument_2 != null)
            {
                _instrument_2.Connect();
            }

            // The body runs at least once; further passes need continuance, a still-running owner
            // and no abort.
            do
            {
                // Passed as true to the first AddResult of each pass and as false to the ones
                // after it in the same pass.
                bool clearResults = true;
                // The internal loop counter is reset so each pass starts its loops fresh.
                InternalCommand.ResetLoopIndex();
                Trace.Log("Start SCAN", Trace.TraceLevel.RELEASE, true);
                scanTimer.Restart();

                _owner.ClearResults();

                // UsePowerProfile is converted to a float and truncated, and only the value 2
                // enables PM commands, so 2.7 enables them while 1 or a missing parameter skips
                // every PM step.
                int usePowerprofile = 0;
                bool powerProfile = false;
                Parameter tmpParam = _owner.Parameters.GetParameter("UsePowerProfile", true);
                if(tmpParam != null)
                {
                    usePowerprofile = (int)(Convert.ToSingle(tmpParam.ParamValue));
                    powerProfile = (usePowerprofile == 2);
                }


                // The pass stops early on an abort or when the owner's KeepRunning turns false.
                for (int i = 0; i < _script.Count && !forceAbort; i++)
                {
                    ScriptScanCommand scriptCommand = _script[i];
                    if (!_owner.KeepRunning)
                    {
                        break;
                    }

                    object value = null;
                    Parameter outParameter = null;
                    Parameter inParameter = null;


                    // An empty name means the command takes no argument; a name that is not found
                    // skips just this command, and the pass goes on.
                    if (scriptCommand.CmdOutParameterName != "")
                    {
                        outParameter = Parameters.GetParameter(scriptCommand.CmdOutParameterName, true);
                        Parameter.ValidateParameterValueType(outParameter);
                        if (outParameter == null)
                        {
                            Trace.Log("Error, missing parameter '" + scriptCommand.CmdOutParameterName + "' for script command '" + scriptCommand.CmdName + "'", Trace.TraceLevel.DEBUG, true);
                            Trace.Log("Skipping script command " + scriptCommand.CmdName, Trace.TraceLevel.DEBUG, true);
                            continue;
                        }
                    }

                    if (scriptCommand.CmdInParameterName != "")
                    {
                        inParameter = Parameters.GetParameter(scriptCommand.CmdInParameterName, true);
                        Parameter.ValidateParameterValueType(inParameter);
                        if (inParameter == null)
                        {
                            Trace.Log("Error, missing parameter '" + scriptCommand.CmdInParameterName + "' for script command '" + scriptCommand.CmdName + "'", Trace.TraceLevel.DEBUG, true);
                            Trace.Log("Skipping script command " + scriptCommand.CmdName, Trace.TraceLevel.DEBUG, true);
                            continue;
                        }
                    }


                    switch (scriptCommand.ScanCmd.CmdType)
                    {
                        // An internal command may move the loop index. If it changes i, the
                        // decrement cancels the loop's own increment, so the next command run is
                        // the one at the index it set. For example, a jump to 3 leaves i at 2, and
                        // the loop then steps to 3. An unchanged i simply moves on to the next
                        // command.
                        case ScanCommand.ScanCommandType.INTERNAL:
                            {
                                int savIndex = i;

                                ((InternalCommand)(scriptCommand.ScanCmd)).Execute(Parameters, scriptCommand.CmdOutParameterName, scriptCommand.CmdInParameterName, ref i);
                                if (i != savIndex)
                                    i--;
                            }
                            break;

                        // A false return from the controller or DAQ aborts the pass and stops any
                        // further passes.
                        case ScanCommand.ScanCommandType.CONTROL:
                            forceAbort = !_controller.Execute((ControllerCommand)(scriptCommand.ScanCmd), outParameter, ref value);
                            break;

                        case ScanCommand.ScanCommandType.DAQ:
                            forceAbort = !_daq.Execute((DaqCommand)(scriptCommand.ScanCmd), outParameter, ref value);
                            break;

                        case ScanCommand.ScanCommandType.SCPI:
                            switch (((ScpiCommand)(scriptCommand.ScanCmd)).CmdInstrumentType)
                            {
                                // If neither slot holds a VNA, nothing runs: forceAbort keeps its
                                // previous value and value stays null.
                                case ScpiCommand.ScpiInstrumentType.VNA:
                                    if (_instrument_1 != null && _instrument_1.IsVNA)
                                    {
                                        forceAbort = !_instrument_1.Execute((ScpiCommand)(scriptCommand.ScanCmd), outParameter, inParameter, ref value);
                                    }
                                    else
                                    {
                                        if (_instrument_2 != null && _instrument_2.IsVNA)
                                        {
                                            forceAbort = !_instrument_2.Execute((ScpiCommand)(scriptCommand.ScanCmd), outParameter, inParameter, ref value);
                                        }
                                    }
                                    break;
                                // PM commands run only when the power profile is enabled;
                                // otherwise they are passed over without error.
                                case ScpiCommand.ScpiInstrumentType.PM:
                                    if (powerProfile)
                                    {
                                        if (_instrument_1 != null && _instrument_1.IsPM)
                                        {
                                            forceAbort = !_instrument_1.Execute((ScpiCommand)(scriptCommand.ScanCmd), outParameter, inParameter, ref value);
                                        }
                                        else
                                        {
                                            if (_instrument_2 != null && _instrument_2.IsPM)
                                            {
                                                forceAbort = !_instrument_2.Execute((ScpiCommand)(scriptCommand.ScanCmd), outParameter, inParameter, ref value);
                                            }
                                        }
                                    }
                                    break;
                                default:
                                    forceAbort = !_instrument_1.Execute((ScpiCommand)(scriptCommand.ScanCmd), outParameter, inParameter, ref value);
                                    break;
                            }

                            // Reports the failing command's type, name and syntax. The pass then
                            // ends because forceAbort now stops the for loop.
                            if (forceAbort)
                            {
                                ScpiCommand cmd = (ScpiCommand)scriptCommand.ScanCmd;
                                AppMessage.ShowMessage(AppMessage.SCPIError, string.Format("Type: {0}, Name: {1}, Syntax: {2}", ((ScpiCommand)(scriptCommand.ScanCmd)).CmdInstrumentType, cmd.CmdName, cmd.CmdSyntax), true);
                            }
                            break;

                    }

                    // Result handling is driven by the script command's declared result type, not
                    // by whether a step actually ran.
                    if (!forceAbort && scriptCommand.ScanCmd.CmdResultType != Parameter.ParamTypeDef.None)
                    {
                        if (value != null) //some online commands do not return an value (e.g. Set:-) Command
                        {
                            // The in parameter is fetched again and receives the returned value;
                            // without an in parameter name the value is dropped.
                            if (scriptCommand.CmdInParameterName != "")
                            {
                                inParameter = Parameters.GetParameter(scriptCommand.CmdInParameterName, true);
                                if (inParameter == null)
                                {
                                    Trace.Log(string.Format("Error, no storage for returned value, (Parameter name:'{0}', value'{1}'", scriptCommand.CmdInParameterName, value), Trace.TraceLevel.DEBUG, true);
                                    Trace.Log("Skipping script command " + scriptCommand.CmdName, Trace.TraceLevel.RELEASE, true);
                                    continue;
                                }

                                inParameter.ParamValue = value;
                                // DAQ, S11 and PM results all add the owner's results, with
                                // clearResults true only for the first of them in a pass.
                                switch (inParameter.AddResult)
                                {
                                    case Parameter.AddResultType.None:
                                        break;

                                    case Parameter.AddResultType.DaqScanResults:
                                        _owner.AddResult(clearResults);
                                        clearResults = false;
                                        break;

                                    case Parameter.AddResultType.S11Results:
                                        _owner.AddResult(clearResults);
                                        clearResults = false;
                                        break;
                                    case Parameter.AddResultType.PMResults:
                                        _owner.AddResult(clearResults);
                                        clearResults = false;
                                        break;

                                    // Trace results need a ProbeLocation parameter; if it is
                                    // missing, nothing is added. The parameter's value and the
                                    // stored result are cast to ProbeLocation and ViTraceResults.
                                    case Parameter.AddResultType.TraceResults:
                                        {
                                            Parameter probeLocationParam = Parameters.GetParameter("ProbeLocation", true);
                                            if (probeLocationParam == null)
                                                break;
                                            ProbeLocation probeLocation = (ProbeLocation)(probeLocationParam.ParamValue);
                                            ViTraceResults results = (ViTraceResults)(inParameter.ParamValue);
                                            _owner.AddResult(probeLocation, results);
                                        }
                                        break;
                                }

                            }

                        }
                        else
                        {
                            Trace.Log("Error, expecting result value for command '" + scriptCommand.ScanCmd.CmdName + "'", Trace.TraceLevel.DEBUG, true);
                        }

                    }


                }

                scanTimer.Stop();
                TimeSpan ts = scanTimer.Elapsed;
                // The last field is hundredths of a second, so 1 h 2 min 3.456 s prints as
                // "01:02:03.45"; TimeSpan.Hours wraps at 24.
                string elapsedTime = String.Format("{0:00}:{1:00}:{2:00}.{3:00}",
                    ts.Hours, ts.Minutes, ts.Seconds,
                    ts.Milliseconds / 10);

                Trace.Log("RunTime = " + elapsedTime, Trace.TraceLevel.RELEASE, true);

            } while (continuance && _owner.KeepRunning && !forceAbort);

        }


    }


}
