/*
 * Defines the command objects a scan script is built from: a base class holding a name, a kind and
 * a result type, and subclasses for SCPI instrument commands, controller commands, DAQ commands
 * and internal commands that set parameters and drive loops. InternalCommand.Execute works on a
 * caller-supplied dictionary of named Parameter objects and can move the caller's script index
 * through its ref argument. Loop progress lives in static fields, so every InternalCommand
 * instance shares one loop return point and one counter table, and creating any InternalCommand
 * clears that return point. The list classes at the end hold commands, and SCPI commands can be
 * looked up by name ignoring case.
 */
using System;
using System.Collections.Generic;

namespace Shared
{
    #region ScanCommand
    /// <summary>
    /// Base for all command kinds; each subclass fills the protected fields in its own constructor,
    /// and from outside only the result type can be changed afterwards.
    /// </summary>
    public class ScanCommand
    {
        /// <summary>
        /// Kind of a command; a bare ScanCommand keeps NOP, and each of the other values is set by
        /// the constructor of the matching subclass.
        /// </summary>
        public enum ScanCommandType
        {
            NOP,
            INTERNAL,
            CONTROL,
            SCPI,
            DAQ
        }

        public ScanCommand()
        {
            _cmdType = ScanCommand.ScanCommandType.NOP;
            _cmdName = "";
            _cmdResultType = Parameter.ParamTypeDef.None;
        }

        public string CmdName { get { return _cmdName; } }
        public ScanCommandType CmdType { get { return _cmdType; } }
        public Parameter.ParamTypeDef CmdResultType { get { return _cmdResultType; } set { _cmdResultType = value; } }

        protected string _cmdName;
        protected ScanCommandType _cmdType;
        protected Parameter.ParamTypeDef _cmdResultType;
    }
    #endregion

    #region InternalCommand

    public class InternalCommand : ScanCommand
    {
        /// <summary>
        /// Current element position of each loop variable, keyed by the loop parameter's name;
        /// LoopStart resets an entry to 0 and LoopNext increments it. Being static, the table is
        /// shared by all InternalCommand instances and keeps its entries across script runs.
        /// </summary>
        private static readonly Dictionary<string, int> _loopIndexes = new Dictionary<string, int>();
        /// <summary>
        /// Script index to jump back to, with 0 meaning no active loop. There is one value for all
        /// instances, so a LoopStart that yields a first element replaces any return point set by
        /// an earlier LoopStart.
        /// </summary>
        private static int _loopStartIndex = 0;         //  Point to the next command after the Loop start command, used by the Loop end command

        /// <summary>
        /// Parses the text in value according to the parameter's declared type and stores the
        /// result in ParamValue; Enum and Integer are both stored as int. A malformed string makes
        /// the Parse call throw, which reaches the outer catch in Execute and becomes a false
        /// result. An unsupported type only logs and leaves ParamValue as it was, and the final log
        /// line is written in every case.
        /// </summary>
        void SetValue(ref Parameter parameter, string value)
        {
            switch (parameter.ParamType)
            {
                case Parameter.ParamTypeDef.Bool:
                    parameter.ParamValue = bool.Parse(value);
                    break;
                case Parameter.ParamTypeDef.Byte:
                    parameter.ParamValue = byte.Parse(value);
                    break;
                case Parameter.ParamTypeDef.ByteArray:
                    // Array types start from an empty array, which the Parameter helper fills
                    // through its ref argument.
                    byte[] arrayByte = new byte[0];
                    Parameter.ParseByteArray(value, ref arrayByte);
                    parameter.ParamValue = arrayByte;
                    break;
                case Parameter.ParamTypeDef.LongArray:
                    Int64[] arrayInt64 = new Int64[0];
                    Parameter.ParseLongArray(value, ref arrayInt64);
                    parameter.ParamValue = arrayInt64;
                    break;
                case Parameter.ParamTypeDef.CellArray:
                    CellProperties[] cellList = new CellProperties[0];
                    Parameter.ParseCellArray(value, ref cellList);
                    parameter.ParamValue = cellList;
                    break;
                case Parameter.ParamTypeDef.Float:
                    parameter.ParamValue = float.Parse(value);
                    break;
                case Parameter.ParamTypeDef.Enum:
                case Parameter.ParamTypeDef.Integer:
                    parameter.ParamValue = int.Parse(value);
                    break;
                case Parameter.ParamTypeDef.String:
                    parameter.ParamValue = value;
                    break;
                default:
                    Trace.Log(string.Format("Not supported parameter type: {0}", parameter.ParamType), Trace.TraceLevel.RELEASE, true); 
                    break;
            }
            Trace.Log(string.Format("Parameter '{0}' value set to {1}", parameter.ParamName, parameter.ParamValue), Trace.TraceLevel.RELEASE, true);
        }

        // InternalCommand
        // 
        public InternalCommand(string name)
        {
            _cmdType = ScanCommand.ScanCommandType.INTERNAL;
            _cmdName = name;
            // Creating any internal command clears the shared return point, so a loop already
            // running no longer jumps back at its next LoopEnd.
            _loopStartIndex = 0;
        }

        public static void ResetLoopIndex()
        {
            _loopStartIndex = 0;
        }

        /// <summary>
        /// True once a LoopStart has produced a first element, until a LoopNext runs past the last
        /// one or ResetLoopIndex or a constructor clears the index.
        /// </summary>
        public static bool InLoop()
        {
            return _loopStartIndex != 0;
        }

        // Execute Internal functions
        // Functions:
        //          SetValue: Set a parameter value with static value.
        //          LoopStart: Point to the next command after the loop start command.
        public bool Execute(Dictionary<string, Parameter> parameters, string cmdOutParameterName, string cmdInParameterName,  ref int scriptCmdIndex)
        {
            // Dispatches on the command name, ignoring case. For SetValue, cmdOutParameterName
            // names the target parameter and cmdInParameterName is the literal value text; for the
            // loop commands, the first names the collection parameter and the second the loop
            // variable. Returns false for an unknown name, a missing parameter or any exception.
            bool retVal = false;

            // The outer catch turns failures not handled below, such as a parse error, an index
            // past the end, or a LoopNext for a variable that never had a LoopStart, into a false
            // result.
            try
            {
                Parameter parm = null;
                Parameter parmLoop = null;

                switch (_cmdName.ToUpper())
                {
                    case "SETVALUE":
                        try
                        {
                            // A missing key throws here; the catch logs it and leaves the result
                            // false without touching any parameter.
                            parm = parameters[cmdOutParameterName];
                        }
                        catch (Exception e)
                        {
                            Trace.Log("Error, " + cmdOutParameterName + " not found. " + e.Message, Trace.TraceLevel.RELEASE, true);
                            parm = null;
                        }
                        if (null != parm)
                        {
                            SetValue(ref parm, cmdInParameterName);
                            retVal = true;
                        }
                        break;
                    case "LOOPSTART":                        
                        try
                        {
                            parm = parameters[cmdOutParameterName];
                            parmLoop = parameters[cmdInParameterName];
                        }
                        catch (Exception e)
                        {
                            Trace.Log("Error, " + cmdOutParameterName + " or " + cmdInParameterName + " not found. " + e.Message, Trace.TraceLevel.RELEASE, true);
                            parm = null;
                            parmLoop = null;
                        }
                        if ((null != parm) && (null != parmLoop))
                        {
                            // Starting a loop always rewinds its counter to 0, so re-entering a
                            // loop begins again at the first element.
                            if (_loopIndexes.ContainsKey(parmLoop.ParamName))
                            {
                                _loopIndexes[parmLoop.ParamName] = 0;
                            }
                            else
                            {
                                _loopIndexes.Add(parmLoop.ParamName, 0);
                            }

                            int i = _loopIndexes[parmLoop.ParamName];

                            switch (parm.ParamType)
                            {
                                case Parameter.ParamTypeDef.LongArray:
                                    // For an empty Int64 array, index 0 throws and the outer catch
                                    // returns false.
                                    parmLoop.ParamValue = ((Int64[])parm.ParamValue)[i];
                                    break;
                                case Parameter.ParamTypeDef.ProbeLocationList:
                                    parmLoop.ParamValue = ((ProbeLocationList)parm.ParamValue)[i];
                                    break;
                                default:
                                    // Any other collection type sets the loop variable to null, so
                                    // no loop is started, but the command still reports success.
                                    parmLoop.ParamValue = null;
                                    break;
                            }
                            if (null != parmLoop.ParamValue)
                            {
                                // The return point is the command after LoopStart, so LoopStart is
                                // not rerun and the counter is not reset on each pass; for
                                // example, a LoopStart at index 3 stores 4.
                                _loopStartIndex = scriptCmdIndex + 1;
                            }

                            retVal = true;
                        }
                        break;
                    case "LOOPNEXT":
                        try
                        {
                            parm = parameters[cmdOutParameterName];
                            parmLoop = parameters[cmdInParameterName];
                        }
                        catch (Exception e)
                        {
                            Trace.Log("Error, " + cmdOutParameterName + " or " + cmdInParameterName + " not found. " + e.Message, Trace.TraceLevel.RELEASE, true);
                            parm = null;
                            parmLoop = null;
                        }
                        if ((null != parm) && (null != parmLoop))
                        {
                            // Increments the counter stored under the loop variable's name; with
                            // no earlier LoopStart for that name the key is absent, and the outer
                            // catch returns false.
                            _loopIndexes[parmLoop.ParamName]++;

                            int i = _loopIndexes[parmLoop.ParamName];
                            
                            switch (parm.ParamType)
                            {
                                case Parameter.ParamTypeDef.LongArray:
                                    // Past the end the variable becomes null. For a 3-element
                                    // array, the third LoopNext gives i = 3 and clears it.
                                    if (i < ((Int64[])parm.ParamValue).Length)
                                    {
                                        parmLoop.ParamValue = ((Int64[])parm.ParamValue)[i];
                                    }
                                    else
                                    {
                                        parmLoop.ParamValue = null;
                                    }
                                    break;
                                case Parameter.ParamTypeDef.ProbeLocationList:
                                    if (i < ((ProbeLocationList)parm.ParamValue).Count)
                                    {
                                        parmLoop.ParamValue = ((ProbeLocationList)parm.ParamValue)[i];
                                    }
                                    else
                                    {
                                        parmLoop.ParamValue = null;
                                    }
                                    break;
                                default:
                                    parmLoop.ParamValue = null;
                                    break;
                            }
                            // A null variable marks the loop as finished: clearing the return
                            // point makes the next LoopEnd fall through instead of jumping back.
                            if (null == parmLoop.ParamValue)
                            {
                                _loopStartIndex = 0;
                            }
                            retVal = true;
                        }
                        break;
                    case "LOOPEND":
                        // Jumps only while a loop is active, writing the stored return point back
                        // through scriptCmdIndex; LoopEnd reports success either way.
                        if (0 != _loopStartIndex)
                        {
                            scriptCmdIndex = _loopStartIndex;
                        }
                        retVal = true;
                        break;
                    default:
                        retVal = false;
                        break;
                }
            }
            catch (Exception e)
            {
                Trace.Log("Error, " + cmdOutParameterName + " or " + cmdInParameterName + " not found. " + e.Message, Trace.TraceLevel.RELEASE, true);
                retVal = false;
            }

            return retVal;
        }
    }
    #endregion

    #region ScpiCommand

    public class ScpiCommand : ScanCommand
    {
        /// <summary>
        /// The full name is kept apart from _cmdName, which is what ScanCommandSearch compares; the
        /// short constructor sets both to the same text.
        /// </summary>
        string _cmdFullName;
        string _cmdSyntax;
        ScpiInstrumentType _scpiInstrumentType;

        public enum ScpiInstrumentType
        {
            SA,
            VNA,
            PM,
            SG
        }

        /// <summary>
        /// Short form used by CreateScanCommand: the full name equals the name, the syntax is empty
        /// and the result type is None.
        /// </summary>
        public ScpiCommand(string name, ScpiInstrumentType scpiInstrumentType)
        {
            _cmdType = ScanCommand.ScanCommandType.SCPI;
            _scpiInstrumentType = scpiInstrumentType;
            _cmdFullName = name;
            _cmdName = name;
            _cmdResultType = Parameter.ParamTypeDef.None;
            _cmdSyntax = "";
        }

        public ScpiCommand(string fullName, string name, string syntax, string resultType, ScpiInstrumentType scpiInstrumentType)
        {
            _cmdType = ScanCommand.ScanCommandType.SCPI;
            _scpiInstrumentType = scpiInstrumentType;
            _cmdFullName = fullName;
            _cmdName = name;
            _cmdSyntax = syntax;
            try
            {
                // Parsing is case-sensitive, and an unknown or null name falls back to None
                // instead of failing construction; as with any Enum.Parse, a numeric string is
                // also accepted.
                _cmdResultType = (Parameter.ParamTypeDef)Enum.Parse(typeof(Parameter.ParamTypeDef), resultType, false);
            }
            catch
            {
                _cmdResultType = Parameter.ParamTypeDef.None;
            }
        }

        public string CmdFullName { get { return _cmdFullName; } set { _cmdFullName = value; } }

        public string CmdSyntax { get { return _cmdSyntax; } set { _cmdSyntax = value; } }

        public ScpiInstrumentType CmdInstrumentType { get { return _scpiInstrumentType; } set { _scpiInstrumentType = value; } }
    }
    #endregion

    #region ControlLerCommand

    public class ControllerCommand : ScanCommand
    {
        public ControllerCommand(string id)
        {
            _cmdType = ScanCommand.ScanCommandType.CONTROL;
            _cmdName = id;
            _cmdResultType = Parameter.ParamTypeDef.None;
            // The id starts equal to the name, but setting CmdId later leaves CmdName unchanged,
            // so name lookups still see the original id.
            _cmdId = id;
        }

        public string CmdId { get { return _cmdId; } set { _cmdId = value; } }

        string _cmdId;
    }
    #endregion

    #region DaqCommand

    public class DaqCommand : ScanCommand
    {
        public DaqCommand(string id)
        {
            _cmdType = ScanCommand.ScanCommandType.DAQ;
            _cmdName = id;
            _cmdResultType = Parameter.ParamTypeDef.None;
            _cmdId = id;
        }

        // DaqCommand
        // 
        public DaqCommand(string id, string resultType)
        {
            _cmdType = ScanCommand.ScanCommandType.DAQ;
            _cmdName = id;
            _cmdId = id;
            try
            {
                // Uses the same case-sensitive parse as ScpiCommand, giving None for any text that
                // does not name a member.
                _cmdResultType = (Parameter.ParamTypeDef)Enum.Parse(typeof(Parameter.ParamTypeDef), resultType, false);
            }
            catch
            {
                _cmdResultType = Parameter.ParamTypeDef.None;
            }
        }

        public string CmdId { get { return _cmdId; } set { _cmdId = value; } }

        string _cmdId;
    }
    #endregion

    #region ScpiCommandSearch and List

    public class ScanCommandSearch
    {
        public ScanCommandSearch(string name)
        {
            _name = name;
        }

        /// <summary>
        /// Compares names after upper-casing both, so "rst" matches "RST"; its shape as a predicate
        /// lets List.Find use it directly.
        /// </summary>
        public bool MatchesName(ScanCommand cmd)
        {
            return cmd.CmdName.ToUpper() == _name.ToUpper();
        }

        readonly string _name;
    }

    public class ScpiCommandList: List<ScpiCommand>
    {
        public ScpiCommand FindByName(string commandName)
        {
            ScanCommandSearch scn = new ScanCommandSearch(commandName);

            // Returns the first match in list order, or null when no command has that name.
            return Find(scn.MatchesName);
        }
    }

    public class ControllerCommandList : List<ControllerCommand>
    {
    };

    public class ScriptScanCommandList : List<ScriptScanCommand>
    {
    };
    #endregion
}
