/*
 * Wraps one instrument reached over VISA. The constructor splits the identity reply into company,
 * model, serial and firmware fields, and a per-instrument SCPI command table supplies syntax and
 * result types by command name. The session handle in _session ties Connect, Execute and
 * Disconnect together, so Connect has to succeed before Execute sends anything. The Xml properties
 * start empty and are set by callers, and the mode string among them drives IsSA, IsVNA, IsPM and
 * IsSG. NoInstrument is the VOID instrument: it is built from a fixed identity with no VISA
 * manager, and every method it overrides returns success without any I/O.
 */
using System;
using System.Windows.Forms;

namespace Shared
{
    public partial class Instrument
    {
        private readonly string _idn;
        private readonly VisaManager _visaManager;
        private readonly string _connectionString;
        /// <summary>
        /// VISA session handle, where 0 means not connected; Connect, Disconnect and Execute all
        /// decide what to do by testing it against 0.
        /// </summary>
        private int _session;
        /// <summary>
        /// Command table created empty in the constructor and searched by name in GetCommandSyntax,
        /// GetScpiCommand and UpdateCommand.
        /// </summary>
        private readonly ScpiCommandList _scpiCommandList;

        /// <summary>
        /// Scan that owns this instrument; it starts as null and is only changed through the Owner
        /// property.
        /// </summary>
        private Scan _owner;
        //idn parts
        private readonly string _companyName;
        /// <summary>
        /// Identity parts are readonly and fixed by the constructor, unlike the Xml fields below,
        /// which callers can overwrite.
        /// </summary>
        private readonly string _modelNumber;
        private readonly string _serialNumber;
        private readonly string _firmwareRevision;

        //instloader parts
        private string _xmlCompanyName;
        private string _xmlModelNumber;
        private string _xmlSerialNumber;
        private string _xmlFirmwareRevision;
        private string _xmlBandWidthList;
        /// <summary>
        /// Compared exactly and case-sensitively with SA, VNA, PM and SG by the Is properties, so
        /// the default empty string makes all four false.
        /// </summary>
        private string _xmlInstrumentMode;

        public string CompanyName
        {
            get { return _companyName; }
        }

        public string ModelNumber
        {
            get { return _modelNumber; }
        }
        public string SerialNumber
        {
            get { return _serialNumber; }
        }

        public string FirmwareRevision
        {
            get { return _firmwareRevision; }
        }

        public string XmlCompanyName
        {
            get { return _xmlCompanyName; }
            set { _xmlCompanyName = value; }
        }
        public string XmlModelNumber
        {
            get { return _xmlModelNumber; }
            set { _xmlModelNumber = value; }
        }

        public string XmlSerialNumber
        {
            get { return _xmlSerialNumber; }
            set { _xmlSerialNumber = value; }
        }

        public string XmlFirmwareRevision
        {
            get { return _xmlFirmwareRevision; }
            set { _xmlFirmwareRevision = value; }
        }

        public string XmlInstrumentMode
        {
            get { return _xmlInstrumentMode; }
            set { _xmlInstrumentMode = value; }
        }

        public string XmlBandWidthList
        {
            get { return _xmlBandWidthList; }
            set { _xmlBandWidthList = value; }
        }

        public Scan Owner
        {
            get => _owner;
            set => _owner = value;
        }

        public string IDN { get => _idn;  }

        /// <summary>
        /// The model number is the instrument's name; InstrumentManager.GetByName and the VOID
        /// lookup in Refresh both match on it.
        /// </summary>
        public string Name
        {
            get { return _modelNumber; }
        }

        /// <summary>
        /// True only when the trimmed model field is exactly VOID, which is what NoInstrument's
        /// fixed identity yields.
        /// </summary>
        public bool IsVoid { get => _modelNumber == "VOID"; }
        public bool IsSA { get => _xmlInstrumentMode == "SA"; }

        public bool IsVNA { get => _xmlInstrumentMode == "VNA"; }

        public bool IsPM { get => _xmlInstrumentMode == "PM"; }

        public bool IsSG { get => _xmlInstrumentMode == "SG"; }

        /// <summary>
        /// The id is read as the four comma-separated fields of an identity reply. For example, "A,
        /// M1, S1, F1" gives company A, model M1, serial S1 and firmware F1 once trimmed. A null id
        /// throws at Split.
        /// </summary>
        public Instrument(string id, string connectionString, VisaManager visaManager)
        {
            _owner = null;
            _idn = id;
            _visaManager = visaManager;
            _connectionString = connectionString;
            _session = 0;
            _scpiCommandList = new ScpiCommandList();
            //parse _id
            string[] tmpArray = _idn.Split(',');
            // Any other field count, such as a reply with three fields or a model containing a
            // comma, leaves all four parts empty rather than partly filled.
            if (tmpArray.Length == 4)
            {
                _companyName = tmpArray[0];
                _modelNumber = tmpArray[1];
                _serialNumber = tmpArray[2];
                _firmwareRevision = tmpArray[3];
            }
            else
            {
                _companyName = "";
                _modelNumber = "";
                _serialNumber = "";
                _firmwareRevision = "";
            }
            // Trimming removes the blanks that often follow each comma; without it " M1" would not
            // match a name of "M1".
            _companyName = _companyName.Trim();
            _modelNumber = _modelNumber.Trim();
            _serialNumber = _serialNumber.Trim();
            _firmwareRevision = _firmwareRevision.Trim();

            //instLoader defaults
            _xmlCompanyName = "";
            _xmlModelNumber = "";
            _xmlSerialNumber = "";
            _xmlFirmwareRevision = "";
            _xmlBandWidthList = "";

            _xmlInstrumentMode = "";
        }

        /// <summary>
        /// Returns an empty string when the name is not in the table, and Execute treats empty
        /// syntax as nothing to send.
        /// </summary>
        public virtual string GetCommandSyntax(string commandName)
        {
            string syntax = "";
            ScpiCommand scpiCommand = _scpiCommandList.FindByName(commandName);
            if (scpiCommand != null)
            {
                syntax = scpiCommand.CmdSyntax;
            }
            return syntax;
        }

        /// <summary>
        /// Returns the table entry itself, or null when the name is unknown.
        /// </summary>
        public virtual ScpiCommand GetScpiCommand(string commandName)
        {
            ScpiCommand scpiCommand = null;
            ScpiCommand sc = _scpiCommandList.FindByName(commandName);
            if (sc != null)
            {
                scpiCommand = sc;
            }
            return scpiCommand;
        }

        /// <summary>
        /// Matches on CmdName and copies result type, full name and syntax from this instrument's
        /// table entry onto the scan command object in place, leaving its other fields as they
        /// were. The scan command must be a ScpiCommand at run time, or the cast throws. If the
        /// name is unknown, nothing changes and the method returns false.
        /// </summary>
        public virtual bool UpdateCommand(ref ScanCommand scanCommand)
        {
            bool found = false;
            ScpiCommand instScpiCommand = _scpiCommandList.FindByName(scanCommand.CmdName);
            if (instScpiCommand != null)
            {
                ((ScpiCommand)scanCommand).CmdResultType = instScpiCommand.CmdResultType;
                ((ScpiCommand)scanCommand).CmdFullName = instScpiCommand.CmdFullName;
                ((ScpiCommand)scanCommand).CmdSyntax = instScpiCommand.CmdSyntax;
                found = true;
            }

            return found;
        }

        /// <summary>
        /// An existing non-zero session is reported as connected without opening another one.
        /// Without a VISA manager the method returns false, and it reports success only when the
        /// manager returns a non-zero session.
        /// </summary>
        public virtual bool Connect()
        {
            bool connected = (_session != 0);

            if (!connected && _visaManager != null)
            {
                _session = _visaManager.ConnectToInstrument(_connectionString);
                connected = (_session != 0);
            }

            return connected;
        }

        /// <summary>
        /// Being already disconnected counts as success. The session is cleared only when the
        /// manager confirms the disconnect, so after a failed disconnect the handle stays set and
        /// Disconnect can be called again.
        /// </summary>
        public virtual bool Disconnect()
        {
            bool disconnected = (_session == 0);
            if (!disconnected && _visaManager != null)
            {
                disconnected = _visaManager.DisconnectFromInstrument(_session, _connectionString);
                if (disconnected)
                {
                    _session = 0;
                }
            }
            return disconnected;
        }

        /// <summary>
        /// Sends the command's syntax with the out parameter's value as argument, or with none. If
        /// the send succeeds, it reads a reply typed by CmdResultType into resultValue, and the
        /// read's outcome becomes the return value. With no manager, no session or empty syntax,
        /// nothing is sent, the method returns false and resultValue is left as the caller passed
        /// it.
        /// </summary>
        public virtual bool Execute(ScpiCommand scpiCommand,Parameter outParameter, Parameter inParameter, ref object resultValue)
        {
            bool ok =false;

            if (outParameter == null)
            {
                Trace.Log("About to execute SCPI command " + scpiCommand.CmdName + "," + scpiCommand.CmdSyntax, Trace.TraceLevel.DEBUG, true);
            }
            else
            {
                Trace.Log(string.Format("About to execute SCPI command {0},{1} : {2}", scpiCommand.CmdName, scpiCommand.CmdSyntax, outParameter.ParamValue), Trace.TraceLevel.DEBUG, true);
            }


            // All three conditions must hold before anything goes to the manager; an empty syntax
            // string means the command has nothing to send.
            if (_visaManager != null && _session != 0 && scpiCommand.CmdSyntax.Length>0)
            {

                if (outParameter != null)
                {
                    ok = _visaManager.ExecuteScpi(_session, scpiCommand.CmdSyntax, outParameter.ParamValue);
                }
                else
                {
                    ok = _visaManager.ExecuteScpi(_session, scpiCommand.CmdSyntax, null);
                }


                if (ok)
                {
                    // Each case seeds the boxed ref with a zero value of the expected type before
                    // reading the reply. The read's result replaces ok, so a successful send
                    // followed by a failed read still returns false.
                    switch (scpiCommand.CmdResultType)
                    {
                        case Parameter.ParamTypeDef.Bool:
                            {
                                object tmpBool = false;
                                ok = _visaManager.ExecuteScpiResult(_session, ref tmpBool);
                                resultValue = tmpBool;
                            }
                            break;
                        case Parameter.ParamTypeDef.Byte:
                            {
                                object tmpByte = (byte)0;
                                ok = _visaManager.ExecuteScpiResult(_session, ref tmpByte);
                                resultValue = tmpByte;
                            }
                            break;
                        case Parameter.ParamTypeDef.Integer:
                            {
                                object tmpInt = 0;
                                ok = _visaManager.ExecuteScpiResult(_session, ref tmpInt);
                                resultValue = tmpInt;
                            }
                            break;
                        case Parameter.ParamTypeDef.Float:
                            {
                                object tmpSingle = 0f;
                                ok = _visaManager.ExecuteScpiResult(_session, ref tmpSingle);
                                resultValue = tmpSingle;
                            }
                            break;
                        case Parameter.ParamTypeDef.Double:
                            {
                                object tmpDouble = 0d;
                                ok = _visaManager.ExecuteScpiResult(_session, ref tmpDouble);
                                resultValue = tmpDouble;
                            }
                            break;
                        case Parameter.ParamTypeDef.String:
                            {
                                object tmpString = "";
                                ok = _visaManager.ExecuteScpiResult(_session, ref tmpString);
                                resultValue = tmpString;
                            }
                            break;
                        case Parameter.ParamTypeDef.ByteArray:
                            {
                                object tmpByteArray = new byte[0];
                                ok = _visaManager.ExecuteScpiResult(_session, ref tmpByteArray);
                                resultValue = tmpByteArray;
                            }
                            break;
                        case Parameter.ParamTypeDef.TraceResults:
                            {
                                // The ViTraceResults constructor gets the in parameter's linked
                                // value, cast to int, or 1001 when there is no link. For example,
                                // a link holding 401 passes 401. This case needs a non-null
                                // inParameter whose linked value is a boxed int.
                                object tmpTraceResults = new ViTraceResults(inParameter.LinkParameter != null ? (int)inParameter.LinkParameter.ParamValue : 1001);
                                ok = _visaManager.ExecuteScpiResult(_session, ref tmpTraceResults);
                                resultValue = tmpTraceResults;
                            }
                            break;
                        default:
                            // Result types with no case, such as None, give a null result while
                            // keeping the send's success.
                            resultValue = null;
                            break;
                    }
                }

                Trace.Log(string.Format("Command '{0}','{1}' executed: {2}",scpiCommand.CmdName,scpiCommand.CmdSyntax,ok), Trace.TraceLevel.DEBUG, true);
                // The return value is logged only when one came back; a command with no result
                // logs just its execution status.
                if (resultValue !=null)
                    Trace.Log(string.Format("Command '{0}' return value is '{1}'", scpiCommand.CmdName, resultValue), Trace.TraceLevel.DEBUG, true);

            }
            else
            {
                // With empty syntax the failure is not logged, so commands with nothing to send
                // fail silently.
                if (scpiCommand.CmdSyntax.Length != 0)
                    Trace.Log("Error executing command: " + scpiCommand.CmdName + ":" + scpiCommand.CmdSyntax, Trace.TraceLevel.DEBUG, true);

            }
            return ok;
        }
    }

    public class NoInstrument : Instrument
    {
        /// <summary>
        /// The fixed identity parses to model VOID, which makes IsVoid true. The empty connection
        /// string and null manager mean no base method could open a session for it.
        /// </summary>
        public NoInstrument() : base("Example Instruments, VOID, #000001, 01.000", "", null)
        {
            //instLoader parts
            XmlFirmwareRevision = "";
        }
        public override string GetCommandSyntax(string commandName)
        {
            return "";
        }

        /// <summary>
        /// Reports a match without copying anything, so the scan command keeps the syntax and
        /// result type it already had.
        /// </summary>
        public override bool UpdateCommand(ref ScanCommand scanCommand)
        {
            return true;
        }
        /// <summary>
        /// Always succeeds, which is what lets Refresh add the VOID instrument to the list.
        /// </summary>
        public override bool LoadScpiCommands()
        {
            return true;
        }

        public override bool Connect()
        {
            return true;
        }

        public override bool Disconnect()
        {
            return true;
        }

        /// <summary>
        /// Returns true but leaves resultValue unchanged, so a caller passing null still holds null
        /// and no result is stored.
        /// </summary>
        public override bool Execute(ScpiCommand scpiCommand, Parameter outParameter, Parameter inParameter, ref object resultValue)
        {
            return true;
        }

    }
}
