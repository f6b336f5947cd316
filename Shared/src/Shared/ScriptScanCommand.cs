/*
 * Builds a script step from the type, command text and result type read from settings.
 * CreateScanCommand splits off optional bracketed parameter names, creates the matching
 * ScanCommand subclass, parses the result type, and then wraps them all in a ScriptScanCommand.
 * The wrapper keeps the full text, the short name, both parameter names and the created command
 * together for later execution.
 */
using System;

namespace Shared
{
    public class ScriptScanCommand
    {
        //
        // Script Scan Commands layout
        //     SCPI;FSW;*RST|None
        //     CONTROLLER;ChillerController.pumpOn|None
        //     CONTROLLER;ChillerController.pumpSetPressure@pressureSetPressure|None
        //
        // Convert a scan commands to to a script scan command
        public ScriptScanCommand(String name, String exe, Parameter.ParamTypeDef resultType, String inParameterName, String outParameterName, ScanCommand cmd)
        {
            _cmdName = name;
            _cmdExe = exe;
            _cmdResultType = resultType;
            _cmd = cmd;
            // The arguments are stored crosswise: inParameterName goes into _cmdOutParameterName
            // and outParameterName into _cmdInParameterName, so CmdOutParameterName returns the
            // text the parser found before '@'.
            _cmdOutParameterName = inParameterName;
            _cmdInParameterName = outParameterName;
        }

        public String CmdExe { get { return _cmdExe; } }

        public String CmdName { get { return _cmdName; } }

        public String CmdOutParameterName { get { return _cmdOutParameterName; } }

        public String CmdInParameterName { get { return _cmdInParameterName; } }

        public ScanCommand ScanCmd { get { return _cmd; } set { _cmd = value; } }

        public Parameter.ParamTypeDef CmdResultType { get { return _cmdResultType; }  set { _cmdResultType = value; } }

        private Parameter.ParamTypeDef _cmdResultType;
        private ScanCommand _cmd;
        private readonly String _cmdExe;
        private readonly String _cmdName;
        private readonly String _cmdOutParameterName;
        private readonly String _cmdInParameterName;

        //
        // Create from settings a scan commmand
        public static ScriptScanCommand CreateScanCommand(string type, string exe, string resultType)
        {
            string cmdName = exe;
            string cmdInParameterName = "";
            string cmdOutParameterName = "";

            //
            // Parse for command parameters
            //     [ParameterName@PropertyName]
            int index = exe.IndexOf('[');
            // A '[' at position 0 is not treated as a parameter list, so the whole text stays the
            // command name; without any '[', both parameter names stay empty.
            if (index > 0)
            {
                cmdName = exe.Substring(0, index);
                string s = exe.Substring(index+1);
                // TrimEnd strips every trailing ']'. For example,
                // "pumpSetPressure[pressure@SetPressure]" gives the name "pumpSetPressure",
                // "pressure" before '@' and "SetPressure" after it; bracketed text without '@'
                // yields no parameter names.
                s = s.TrimEnd(']');
                index = s.IndexOf('@');
                if (index != -1)
                {
                    if (index > 0)
                    {
                        cmdInParameterName = s.Substring(0, index);
                        cmdOutParameterName = s.Substring(index+1);
                    } else
                    {
                        // For "[@X]" the first name stays empty and X becomes the second.
                        cmdInParameterName = "";
                        cmdOutParameterName = s.Substring(index+1);
                    }
                }
            }

            //
            // Parse for command
            ScanCommand cmd = null;
            // Type matching ignores case; an unrecognised type leaves cmd null, and the wrapper is
            // still returned with a null ScanCmd.
            switch (type.ToUpper())
            {
                case "SIGNALGENERATOR":
                    cmd = new ScpiCommand(cmdName, ScpiCommand.ScpiInstrumentType.SG);
                    break;
                case "SPECTRUMANALYZER":
                    cmd = new ScpiCommand(cmdName, ScpiCommand.ScpiInstrumentType.SA);
                    break;
                case "VECTORNETWORKANALYZER":
                    cmd = new ScpiCommand(cmdName, ScpiCommand.ScpiInstrumentType.VNA);
                    break;
                case "POWERMETER":
                    cmd = new ScpiCommand(cmdName, ScpiCommand.ScpiInstrumentType.PM);
                    break; 
                case "CONTROLLER":
                    cmd = new ControllerCommand(cmdName);
                    break;
                case "DAQ":
                    cmd = new DaqCommand(cmdName, resultType);
                    break;
                case "INTERNAL":
                    cmd = new InternalCommand(cmdName);
                    break;
                default:
                    break;
            }

            //
            // Get result type
            Parameter.ParamTypeDef cmdResultType;
            try
            {
                // Parsed independently of the created command's own result type: the SCPI,
                // controller and internal commands keep None there, while DaqCommand parses the
                // same text itself.
                cmdResultType = (Parameter.ParamTypeDef)Enum.Parse(typeof(Parameter.ParamTypeDef), resultType, false);
            }
            catch
            {
                cmdResultType = Parameter.ParamTypeDef.None;
            }

            return new ScriptScanCommand(cmdName, exe, cmdResultType, cmdInParameterName, cmdOutParameterName, cmd);
        }
    }
}
