/*
 * Wraps one hardware controller behind a request/reply link: every device operation builds a typed
 * message, sends it through SendReceiveMsg over the shared ControllerCommunication, and copies
 * fields from the reply into cached settings. The Read* methods and ReadDevice fill those cached
 * fields from the device, while the Write* methods and WriteDevice push the cached fields back.
 * The properties edit the cached values in between. ReadDevice and ReadLicense run once at
 * construction when a connection is passed in and opens. Execute turns named commands into
 * scan-pattern, cell-duration, probe and immunity-scan messages. During an immunity scan it polls
 * progress into fields that the owning Scan is told about through ControllerUpdate.
 */
using System;
using System.Threading;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using Shared.ControllerMessages;


namespace Shared
{
    public class Controller
    {
        /// <summary>
        /// Every exchange goes through this one link, and the parameterless constructor creates it
        /// without opening it. A second exchange started while the immunity-scan polling loop is
        /// running would share the same buffers.
        /// </summary>
        private readonly ControllerCommunication _controllerConnection;

        /// <summary>
        /// Set only by ReadDeviceFirmware and ReadDevice, and cleared by New. It is read only by
        /// GetInfo.
        /// </summary>
        private string _firmwareVersion;
        private long _sN;
        private byte[] _mac;
        private int _eID;
        private Scanner _scanner;
        private SoftwareLicense _license;

        private bool _useStaticIP;
        private string _staticIP;
        private string _staticIPMask;
        private bool _supportMotors;
        private int _usbSerialBaudRate;
        private int _tcpPortNumber;

        /// <summary>
        /// Writes the request, then reads a reply of exactly the request's length into a fresh
        /// array and swaps that array into msg, so the caller reads results from the same Msg
        /// object. A timeout of zero or less, including the -1 default, becomes 500 ms. For
        /// example, ProgramMotors passes (500, 60000) and gets 500 ms to write and 60 s to read.
        /// The result is true only when both steps succeed. A failure is logged and msg keeps its
        /// request buffer.
        /// </summary>
        private bool SendReceiveMsg(ref Msg msg, int wTimeout = -1, int rTimeout = -1)
        {
            bool retVal = false;

            int wrTimeout = wTimeout > 0 ? wTimeout : 500;
            int rdTimeout = rTimeout > 0 ? rTimeout : 500;

            if (_controllerConnection.Write(msg.Buffer, wrTimeout))
            {
                // The reply is assumed to be the same size as the request, so every message type
                // must carry a reply of that length.
                var buffer = new byte[msg.Buffer.Length];
                if (_controllerConnection.Read(ref buffer, rdTimeout))
                {
                    msg.Buffer = buffer;
                    retVal = true;
                }
            }

            if (!retVal)
            {
                Trace.Log("Error reading " + msg.Name + " Error", Trace.TraceLevel.RELEASE, true);
            }

            return retVal;
        }

        /// <summary>
        /// Used after the immunity-scan polling loop, so that anything still sitting in the link's
        /// buffers is not taken as the reply to a later exchange.
        /// </summary>
        private void ClearControllerComm()
        {
            _controllerConnection.ClearBuffers();
        }
        /// <summary>
        /// Fills status only when the exchange completes and the reply reports both Success and
        /// ReceiveOk. Otherwise the caller's struct is left exactly as it was passed in.
        /// </summary>
        internal bool GetStataus(ref ControllerStatus status)
        {
            bool retVal = false;
            Msg msg = new ControllerMessages.StatusMsg(Shared.ControllerMessages.StatusMsg.StatusType.CONTROLLER_STATUS);
            if (SendReceiveMsg(ref msg) && ((StatusMsg)msg).Success())
            {
                retVal = ((StatusMsg)msg).ReceiveOk();
                if (retVal)
                {
                    status.Version = ((StatusMsg)msg).Version();
                    status.ScannerState = ((StatusMsg)msg).ScannerState();
                    status.NetTaskReady = ((StatusMsg)msg).NetTaskReady();
                    status.NetTaskConnected = ((StatusMsg)msg).NetTaskConnected();
                    status.MotorsTaskReady = ((StatusMsg)msg).MotorsTaskReady();
                    status.MotorsCommunicationError = ((StatusMsg)msg).MotorsCommunicationError();
                    status.MotorALastError = ((StatusMsg)msg).MotorALastError();
                    status.MotorBLastError = ((StatusMsg)msg).MotorBLastError();
                    status.FlashMemoryReady = ((StatusMsg)msg).FlashMemoryReady();
                }
            }
            return retVal;
        }
        /// <summary>
        /// Each item is kept as text exactly as StatusMsg returns it. GetStataus fills them.
        /// </summary>
        public struct ControllerStatus
        {
            public string ScannerState;
            public string Version;
            public string FlashMemoryReady;
            public string MotorBLastError;
            public string MotorALastError;
            public string MotorsCommunicationError;
            public string MotorsTaskReady;
            public string NetTaskConnected;
            public string NetTaskReady;
        }

        /// <summary>
        /// Builds the controller with defaults and an unopened link, so nothing is read from the
        /// device until Connect is called followed by the Read methods.
        /// </summary>
        public Controller()
        {
            _sN = 0;
            _mac = new byte[0];
            _eID = 0;
            _scanner = new Scanner(default(Scanner.ScannerType));
            _license = new SoftwareLicense();
            _useStaticIP = false;
            _staticIP = "";
            _staticIPMask = "";
            _supportMotors = false;
            // 9760 is the default TCP port here, and New applies it again.
            _tcpPortNumber = 9760;
            _controllerConnection = new ControllerCommunication();
        }
        /// <summary>
        /// Opens the supplied link at once. When it opens, the device settings and then the license
        /// are pulled in, so the cached fields reflect the hardware before the constructor returns.
        /// If it does not open, the defaults above stay in place and no error is raised.
        /// </summary>
        public Controller(ControllerCommunication controllerConnection)
        {
            _sN = 0;
            _mac = new byte[0];
            _eID = 0;
            _scanner = new Scanner(default(Scanner.ScannerType));
            _license = new SoftwareLicense();
            _useStaticIP = false;
            _staticIP = "";
            _staticIPMask = "";
            _supportMotors = false;
            _tcpPortNumber = 9760;
            _controllerConnection = controllerConnection;

            if (_controllerConnection.Open())
            {
                ReadDevice();
                ReadLicense();
            }
        }
        /// <summary>
        /// Closes the link on finalization only if it is still connected. The timing depends on the
        /// garbage collector, so call Disconnect to release the link at a known point.
        /// </summary>
        ~Controller()
        {
            if (_controllerConnection.Connected())
            {
                _controllerConnection.Close();
            }
        }
        /// <summary>
        /// The Scan that drives this controller. During an immunity scan its KeepRunning flag can
        /// stop the polling, and ControllerUpdate is called on it after each progress reading.
        /// </summary>
        private Scan _owner;
        public Scan Owner { get => _owner; set => _owner = value; }
        public int ID { get { return _eID; } }
        /// <summary>
        /// The name is just the numeric EID as text. For example, an EID of 12 gives the name "12".
        /// </summary>
        public string Name { get { return _eID.ToString(); } }
        public Scanner Scanner { get { return _scanner; } }
        public override string ToString()
        {
            return string.Format("{0} {1}", _scanner.Name, ID);
        }
        /// <summary>
        /// Does nothing when already connected. Otherwise it opens the link only if discovery
        /// succeeds, so a failed discovery returns false without trying to open.
        /// </summary>
        public bool Connect()
        {
            bool retVal = Connected();
            if (!retVal)
            {
                if (_controllerConnection.DoDiscovery())
                {
                    retVal = _controllerConnection.Open();
                }
            }

            return retVal;
        }
        public void Disconnect()
        {
            _controllerConnection.Close();
        }
        public bool Connected()
        {
            return _controllerConnection.Connected();
        }
        public ControllerCommunication ControllerConnection { get { return _controllerConnection; } }
        public byte[] MAC { get { return _mac; } }
        public long SN { get { return _sN; } }
        public int EID { get { return _eID; } set { _eID = value; } }
        /// <summary>
        /// Reads and writes the Id on the current Scanner object. New replaces that object, so a
        /// type set before New is lost.
        /// </summary>
        public Scanner.ScannerType ScannerType { get { return _scanner.Id; } set { _scanner.Id = value; } }
        /// <summary>
        /// Updated only by the immunity-scan branch of Execute, and read by the owner through the
        /// public properties below.
        /// </summary>
        private int _progress;
        private int _currentRow;
        private int _currentColumn;

        public int Progress { get => _progress; set => _progress = value; }
        public int CurrentRow { get => _currentRow; set => _currentRow = value; }
        public int CurrentColumn { get => _currentColumn; set => _currentColumn = value; }
        public SoftwareLicense License { get { return _license; } set { _license = value; } }
        public bool UseStaticIP { get { return _useStaticIP; }  set { _useStaticIP = value; } }
        public string StaticIP { get { return _staticIP; } set { _staticIP = value; } }
        public string StaticIPMask { get { return _staticIPMask; } set { _staticIPMask = value; } }
        public bool SupportMotors { get { return _supportMotors; } set { _supportMotors = value; } }
        public int UsbSerialBaudRate { get { return _usbSerialBaudRate; } set { _usbSerialBaudRate = value; } }
        public int TcpPortNumber { get { return _tcpPortNumber; } set { _tcpPortNumber = value; } }
        /// <summary>
        /// Resets the controller for a fresh identity. If connected, ReadDevice runs first, but the
        /// assignments after it then put EID, scanner, firmware text, static IP, flags and port
        /// back to defaults. As a result, only SN, MAC and baud rate keep the device's values. When
        /// disconnected, SN and MAC are zeroed, and the baud rate keeps whatever it held.
        /// </summary>
        public void New(int eID, int serialNumber)
        {
            if (_controllerConnection.Connected())
            {
                ReadDevice();
            }
            else
            {
                _sN = 0;
                _mac = new byte[0];
            }

            _firmwareVersion = "";
            _eID = eID;
            _scanner = new Scanner(default(Scanner.ScannerType));
            _license.New(eID, serialNumber, 90);

            _useStaticIP = false;
            _staticIP = "";
            _staticIPMask = "";
            _supportMotors = false;
            _tcpPortNumber = 9760;
        }
        /// <summary>
        /// Sends a ping and reports only whether the reply's ReceiveOk is set. No cached field
        /// changes.
        /// </summary>
        public bool ReadDeviceStatus()
        {
            bool retValue = false;
            Msg msg = new StatusMsg(Shared.ControllerMessages.StatusMsg.StatusType.CONTROLLER_PING);

            if (SendReceiveMsg(ref msg))
            {
                retValue = ((StatusMsg)msg).ReceiveOk();
            }
            return retValue;

        }
        /// <summary>
        /// The cached version is overwritten whenever the exchange completes, even when the reply's
        /// Success is false. The return value alone shows whether it is valid. The same pattern
        /// holds for each Read method below.
        /// </summary>
        public bool ReadDeviceFirmware()
        {

            bool retVal = false;

            Msg msg = new FirmwareVersionGetMsg();
            if (SendReceiveMsg(ref msg))
            {
                retVal = msg.Success();
                _firmwareVersion = ((FirmwareVersionGetMsg)msg).FirmwareVersion();
            }

            return retVal;
        }
        public bool ReadDeviceSN()
        {
            bool retVal = false;

            Msg msg = new SNGetMsg();
            if (SendReceiveMsg(ref msg))
            {
                retVal = msg.Success();
                _sN = ((SNGetMsg)msg).SN();
            }

            return retVal;
        }
        public bool ReadDeviceMAC()
        {
            bool retVal = false;

            Msg msg = new MACGetMsg();
            if (SendReceiveMsg(ref msg))
            {
                retVal = msg.Success();
                _mac = ((MACGetMsg)msg).MAC();
            }

            return retVal;
        }
        public bool ReadDeviceEID()
        {
            bool retVal = false;
            
            Msg msg = new EIDGetMsg();
            if (SendReceiveMsg(ref msg))
            {
                retVal = msg.Success();
                _eID = ((EIDGetMsg)msg).EID();
            }

            return retVal;
        }
        public bool ReadDeviceScannerType()
        {
            bool retVal = false;

            Msg msg = new ScannerTypeGetMsg();
            if (SendReceiveMsg(ref msg))
            {
                retVal = msg.Success();
                // The raw number from the device is cast straight to the enum. A value with no
                // named member is kept as is.
                _scanner.Id = (Scanner.ScannerType)((ScannerTypeGetMsg)msg).ScannerType();
            }

            return retVal;
        }
        public bool ReadDeviceBaudrate()
        {
            bool retVal = false;

            Msg msg = new BaudrateGetMsg();
            if (SendReceiveMsg(ref msg))
            {
                retVal = msg.Success();
                _usbSerialBaudRate = ((BaudrateGetMsg)msg).Baudrate();
            }

            return retVal;
        }
        /// <summary>
        /// The address and the mask come from the same reply and are always updated together.
        /// </summary>
        public bool ReadDeviceStaticIP()
        {
            bool retVal = false;

            Msg msg = new StaticIPGetMsg();
            if (SendReceiveMsg(ref msg))
            {
                retVal = msg.Success();
                _staticIP = ((StaticIPGetMsg)msg).StaticIP();
                _staticIPMask = ((StaticIPGetMsg)msg).StaticIPMask();
            }

            return retVal;
        }
        public bool ReadDeviceUseStaticIPFlag()
        {
            bool retVal = false;

            Msg msg = new UseStaticIPGetMsg();
            if (SendReceiveMsg(ref msg))
            {
                retVal = msg.Success();
                _useStaticIP = ((UseStaticIPGetMsg)msg).UseStaticIP();
            }

            return retVal;
        }
        public bool ReadDeviceTcpPortNumber()
        {
            bool retVal = false;

            Msg msg = new TcpPortNumberGetMsg();
            if (SendReceiveMsg(ref msg))
            {
                retVal = msg.Success();
                _tcpPortNumber = ((TcpPortNumberGetMsg)msg).TcpPortNumber();
            }

            return retVal;
        }
        public bool ReadDeviceSupportMotorsFlag()
        {
            bool retVal = false;

            Msg msg = new SupportMotorsGetMsg();
            if (SendReceiveMsg(ref msg))
            {
                retVal = msg.Success();
                _supportMotors = ((SupportMotorsGetMsg)msg).SupportMotors();
            }

            return retVal;
        }
        /// <summary>
        /// Reads every cached setting in a fixed order. Each step updates its field only when its
        /// exchange completes, and otherwise leaves the previous value. The return value comes from
        /// the opening ping alone. This means true does not mean that every field was read, and a
        /// failed ping does not stop the later reads.
        /// </summary>
        public bool ReadDevice()
        {
            bool retVal = false;
            Msg msg = new StatusMsg(ControllerMessages.StatusMsg.StatusType.CONTROLLER_PING);

            if (SendReceiveMsg(ref msg))
            {
                retVal = ((StatusMsg)msg).ReceiveOk();
            }

            msg = new FirmwareVersionGetMsg();
            if (SendReceiveMsg(ref msg))
            {
                _firmwareVersion = ((FirmwareVersionGetMsg)msg).FirmwareVersion();
            }

            msg = new SNGetMsg();
            if (SendReceiveMsg(ref msg))
            {
                _sN = ((SNGetMsg)msg).SN();
            }

            msg = new MACGetMsg();
            if (SendReceiveMsg(ref msg))
            {
                _mac = ((MACGetMsg)msg).MAC();
            }

            msg = new EIDGetMsg();
            if (SendReceiveMsg(ref msg))
            {
                _eID = ((EIDGetMsg)msg).EID();
            }

            msg = new ScannerTypeGetMsg();
            if (SendReceiveMsg(ref msg))
            {
                _scanner.Id = (Scanner.ScannerType)((ScannerTypeGetMsg)msg).ScannerType();
            }

            msg = new BaudrateGetMsg();
            if (SendReceiveMsg(ref msg))
            {
                _usbSerialBaudRate = ((BaudrateGetMsg)msg).Baudrate();
            }

            msg = new StaticIPGetMsg();
            if (SendReceiveMsg(ref msg))
            {
                _staticIP = ((StaticIPGetMsg)msg).StaticIP();
                _staticIPMask = ((StaticIPGetMsg)msg).StaticIPMask();
            }

            msg = new UseStaticIPGetMsg();
            if (SendReceiveMsg(ref msg))
            {
                _useStaticIP = ((UseStaticIPGetMsg)msg).UseStaticIP();
            }

            msg = new TcpPortNumberGetMsg();
            if (SendReceiveMsg(ref msg))
            {
                _tcpPortNumber = ((TcpPortNumberGetMsg)msg).TcpPortNumber();
            }

            msg = new SupportMotorsGetMsg();
            if (SendReceiveMsg(ref msg))
            {
                _supportMotors = ((SupportMotorsGetMsg)msg).SupportMotors();
            }

            return retVal;
        }

        /// <summary>
        /// The EID is cast to ushort. Under default unchecked arithmetic a value outside 0–65535
        /// wraps, so 70000 would be sent as 4464.
        /// </summary>
        public bool WriteDeviceEID()
        {
            bool retVal = false;

            Msg msg = new EIDSetMsg((ushort)_eID);
            if (SendReceiveMsg(ref msg))
            {
                retVal = msg.Success();
            }

            return retVal;
        }
        public bool WriteDeviceBaudrate()
        {
            bool retVal = false;

            Msg msg = new BaudrateSetMsg(_usbSerialBaudRate);
            if (SendReceiveMsg(ref msg))
            {
                retVal = msg.Success();
            }

            return retVal;
        }
        /// <summary>
        /// Returns false without sending anything when static IP is off, so false here can mean
        /// either that it was not used or that it failed.
        /// </summary>
        public bool WriteDeviceStaticIP()
        {
            bool retVal = false;

            if (_useStaticIP)
            {
                Msg msg = new StaticIPSetMsg(_staticIP, _staticIPMask);
                if (SendReceiveMsg(ref msg))
                {
                    retVal = msg.Success();
                }
            }

            return retVal;
        }
        public bool WriteDeviceUseStaticIPFlag()
        {
            bool retVal = false;

            Msg msg = new UseStaticIPSetMsg(_useStaticIP);
            if (SendReceiveMsg(ref msg))
            {
                retVal = msg.Success();
            }

            return retVal;
        }
        /// <summary>
        /// Like the EID, the port is narrowed to ushort, so only 0–65535 goes out unchanged.
        /// </summary>
        public bool WriteDeviceTcpPortNumber()
        {
            bool retVal = false;

            Msg msg = new TcpPortNumberSetMsg((ushort)_tcpPortNumber);
            if (SendReceiveMsg(ref msg))
            {
                retVal = msg.Success();
            }

            return retVal;
        }
        public bool WriteDeviceSupportMotorsFlag()
        {
            bool retVal = false;

            Msg msg = new SupportMotorsSetMsg(_supportMotors);
            if (SendReceiveMsg(ref msg))
            {
                retVal = msg.Success();
            }

            return retVal;
        }
        /// <summary>
        /// Pushes the cached settings in a fixed order, with the use-static-IP flag sent before the
        /// address. The address is sent only when the flag is on. Every exchange that completes
        /// overwrites retVal, and a failed exchange leaves it alone. The result is therefore the
        /// outcome of the last exchange that completed, not a combined result. If only the EID
        /// write fails, the method can still return true.
        /// </summary>
        public bool WriteDevice()
        {
            bool retVal = false;

            Msg msg = new StatusMsg(ControllerMessages.StatusMsg.StatusType.CONTROLLER_PING);
            if (SendReceiveMsg(ref msg))
            {
                retVal = ((StatusMsg)msg).ReceiveOk();
            }

            msg = new EIDSetMsg((ushort)_eID);
            if (SendReceiveMsg(ref msg))
            {
                retVal = msg.Success();
            }

            msg = new BaudrateSetMsg(_usbSerialBaudRate);
            if (SendReceiveMsg(ref msg))
            {
                retVal = msg.Success();
            }

            msg = new UseStaticIPSetMsg(_useStaticIP);
            if (SendReceiveMsg(ref msg))
            {
                retVal = msg.Success();
            }

            if (_useStaticIP)
            {
                msg = new StaticIPSetMsg(_staticIP, _staticIPMask);
                if (SendReceiveMsg(ref msg))
                {
                    retVal = msg.Success();
                }
            }

            msg = new TcpPortNumberSetMsg((ushort)_tcpPortNumber);
            if (SendReceiveMsg(ref msg))
            {
                retVal = msg.Success();
            }

            msg = new SupportMotorsSetMsg(_supportMotors);
            if (SendReceiveMsg(ref msg))
            {
                retVal = msg.Success();
            }

            return retVal;
        }

        /// <summary>
        /// Programming can take long, so the read timeout is 60 s. The result needs both the
        /// message Success and the ProgramOk flag from the reply.
        /// </summary>
        internal bool ProgramMotors()
        {
            bool retVal = false;

            Msg msg = new ProgramMotorsMsg();
            if (SendReceiveMsg(ref msg, 500, 60000))
            {
                retVal = msg.Success() && ((ProgramMotorsMsg)msg).ProgramOk();
            }

            return retVal;
        }
        /// <summary>
        /// The verification reply is waited on for up to 30 s, and it counts as passed only when
        /// both Success and VerifyOk are set.
        /// </summary>
        internal bool VerifyMotors()
        {
            bool retVal = false;

            Msg msg = new VerifyMotorsProgramMsg();
            if (SendReceiveMsg(ref msg, 500, 30000))
            {
                retVal = msg.Success() && ((VerifyMotorsProgramMsg)msg).VerifyOk();
            }

            return retVal;
        }

        /// <summary>
        /// Passes the license bytes and CRC from the reply to SoftwareLicense.SetLicense. Its
        /// verdict is the result, and nothing is applied when the exchange fails.
        /// </summary>
        public bool ReadLicense()
        {
            bool retVal = false;

            Msg msg = new LicenseGetMsg();
            if (SendReceiveMsg(ref msg))
            {
                retVal = _license.SetLicense(((LicenseGetMsg)msg).License(), ((LicenseGetMsg)msg).LicenseCRC());
            }

            return retVal;
        }
        /// <summary>
        /// The one-byte buffer is only a starting value that GetLicense fills through ref. Nothing
        /// is sent unless GetLicense returns true, so the return is false both when no license is
        /// produced and when sending fails.
        /// </summary>
        public bool WriteLicense()
        {
            bool retVal = false;
            Msg msg;

            UInt32 crc = 0;
            byte[] buffer = new byte[1];

            if (_license.GetLicense(ref buffer, ref crc))
            {
                msg = new LicenseSetMsg(buffer, crc);
                if (SendReceiveMsg(ref msg))
                {
                    retVal = msg.Success();
                }
            }

            return retVal;
        }

        /// <summary>
        /// Allows up to 30 s for the device to answer the bootloader trigger, and reports only the
        /// reply's Success.
        /// </summary>
        internal bool TriggerBootloader()
        {
            bool retVal = false;
            Msg msg;

            msg = new TriggerBootloaderMsg();
            if (SendReceiveMsg(ref msg, 500, 30000))
            {
                retVal = msg.Success();
            }

            return retVal;
        }
        /// <summary>
        /// Builds a multi-line text summary of the controller. Both frequency ranges are looked up
        /// by index into FrequencyLimitsList. Any exception from that lookup, such as an unmatched
        /// limit, falls back to entry 0 rather than failing the whole report.
        /// </summary>
        public string GetInfo()
        {
            SoftwareLicense.FrequencyLimits licensedLimits;
            try
            {
                licensedLimits = SoftwareLicense.FrequencyLimitsList[SoftwareLicense.FrequencyLimitsIndex(_license.FrequencyLimit)];
            }
            catch
            {
                licensedLimits = SoftwareLicense.FrequencyLimitsList[0];
            }


            SoftwareLicense.FrequencyLimits limitsRange;
            try
            {
                limitsRange = SoftwareLicense.FrequencyLimitsList[SoftwareLicense.FrequencyLimitsIndex(_scanner.FrequencyLimit)];
            }
            catch
            {
                limitsRange = SoftwareLicense.FrequencyLimitsList[0];
            }

            // An empty IpAddress on the link is shown as a USB connection, and any other value is
            // printed as the address.
            string info;
            info = string.Format("Controller ID: {0} \n",ID)
            + "\tIM Support: " + (_license.SoftFunctionEnabled(SoftwareLicense.SoftFunction.FunctionGroup1_IM) ? "ON" : "OFF") + " \n"
            + "\tScanner Module: " + _scanner.Name + " \n"
            + string.Format("\tFrequency Range: {0}- {1} Mhz \n",  limitsRange.Min, limitsRange.Max)
            + "\tLicensed Scanner ID: " + _license.EID + "\n"
            + string.Format("\tLicensed Frequency Range: {0}- {1} Mhz \n", licensedLimits.Min, licensedLimits.Max)
            + "\tFirmware Version: " + _firmwareVersion + " \n"
            + "\tConnection: " + (_controllerConnection.IpAddress == "" ? "USB" : _controllerConnection.IpAddress);
            return info;
        }


        /// <summary>
        /// Packs one byte per cell, in row-major order, into a bitmap with the first cell in the
        /// most significant bit of byte 0. The array has (Rows*Columns)/8 + 1 bytes, so a 4x4
        /// scanner gets 3 bytes even though 2 would hold all 16 bits. Cells beyond the end of
        /// pattern, and zero cells, leave their bit clear.
        /// </summary>
        private byte[] CreatePackedPattern(byte[] pattern)
        {
            byte[] packedPattern = new byte[((_scanner.Rows * _scanner.Columns) / 8) + 1];
            byte mask = 0;
            for (int r = 0; r < _scanner.Rows; ++r)
            {
                for (int c = 0; c < _scanner.Columns; ++c)
                {
                    int n = (r * _scanner.Columns) + c;
                    if (n >= pattern.Length)
                        continue;
                    if (pattern[n] == 0)
                        continue;

                    // n is the cell's 1-based position, and i is its byte. For 4 columns, cell
                    // r=1, c=2 gives n=7 and i=0, and 7-0 is 7, which picks mask 0x02. With n=9,
                    // i=1 and 9-8 is 1, which picks 0x80 in byte 1.
                    n = (r * _scanner.Columns) + c + 1;
                    int i = (int)Math.Floor((double)(n - 1) / 8);
                    // n - i*8 always lands in 1–8, so one of the cases always sets mask before it
                    // is ORed in.
                    switch (n - (i * 8))
                    {
                        case 1: mask = 0x80; break;
                        case 2: mask = 0x40; break;
                        case 3: mask = 0x20; break;
                        case 4: mask = 0x10; break;
                        case 5: mask = 0x08; break;
                        case 6: mask = 0x04; break;
                        case 7: mask = 0x02; break;
                        case 8: mask = 0x01; break;
                    }
                    packedPattern[i] |= mask;
                }
            }
            return packedPattern;
        }
        /// <summary>
        /// Command ids are matched without regard to case. The parameter is cast to the type each
        /// command expects, so a wrong type throws, and the public Execute catches that. An unknown
        /// id sets resultValue to null and returns false. Any false result is logged at the end.
        /// </summary>
        private bool Execute(string commandId, object parameterValue, ref object resultValue)
        {
            bool retVal = false;
            Msg msg;

            switch (commandId.ToUpper())
            {
                case "SETSCANPATTERN":
                    if (parameterValue == null)
                        break;
                    // The raw per-cell pattern is packed into bits before sending, and the cell
                    // count comes from the current scanner's Rows and Columns.
                    msg = new ScanPatternSetMag(CreatePackedPattern((byte[])parameterValue));
                    if (!SendReceiveMsg(ref msg))
                        break;
                    retVal = ((ScanPatternSetMag)msg).Success();
                    break;
                case "SETCELLDURATION":
                    if (parameterValue == null)
                        break;
                    msg = new CellDurationSetMsg((int)parameterValue);
                    if (!SendReceiveMsg(ref msg))
                        break;
                    retVal = ((CellDurationSetMsg)msg).Success();
                    break;
                case "SELECTPROBE":
                    if (parameterValue == null)
                        break;
                    msg = new ProbeSetMsg((ProbeLocation)parameterValue);
                    if (!SendReceiveMsg(ref msg))
                        break;
                    retVal = ((ProbeSetMsg)msg).Success();
                    break;
                // Progress fields are zeroed before the run starts, so the owner never sees
                // figures left over from a previous scan.
                case "RUNIMMUNITY":
                    _progress = 0;
                    _currentRow = 0;
                    _currentColumn = 0;
                    msg = new ImmunityScanRunMsg();
                    try
                    {
                        if (SendReceiveMsg(ref msg))
                        {
                            retVal = ((ImmunityScanRunMsg)msg).Success();
                            if (retVal)
                            {// check scan status
                                // Waits 100 ms after a successful start before the first status
                                // poll, and the loop waits the same amount between later polls.
                                System.Threading.Thread.Sleep(100);
                                msg = new StatusMsg(StatusMsg.StatusType.IMMUNITY_SCAN_STATUS);
                                // Polling goes on only while each exchange succeeds and the owner,
                                // if one is set, still wants to run. A run started without an
                                // owner polls until the status reply ends it.
                                while (SendReceiveMsg(ref msg) && (_owner == null || _owner.KeepRunning))
                                {
                                    try
                                    {
                                        // A reply without ReceiveOk ends the polling through
                                        // break. A completed reply with ReceiveOk hands progress,
                                        // row and column to ScanStatus through ref and then
                                        // notifies the owner.
                                        if (((StatusMsg)msg).ReceiveOk())
                                        {
                                            ((StatusMsg)msg).ScanStatus(ref _progress, ref _currentRow, ref _currentColumn);
                                            if (_owner != null)
                                                _owner.ControllerUpdate();
                                            Trace.Log($"progress {_progress}, row {_currentRow}, column {_currentColumn}", Trace.TraceLevel.DEBUG, true);
                                        }
                                        else
                                        {
                                            break;
                                        }
                                        System.Threading.Thread.Sleep(100);
                                        // A fresh status request is built each round because
                                        // SendReceiveMsg replaced the previous one's buffer with
                                        // the reply.
                                        msg = new StatusMsg(StatusMsg.StatusType.IMMUNITY_SCAN_STATUS);
                                    }
                                    catch (Exception exce)
                                    {
                                        Trace.Log($"while ImmunityScanRunMsg Exception {exce}, {exce.Message}", Trace.TraceLevel.RELEASE, true);
                                    }
                                }
                                // Runs after every exit from the loop, including a stop requested
                                // by the owner, so that bytes left over from the scan are dropped
                                // before the next command.
                                ClearControllerComm();
                                // Row and column are set to -1 after the scan. The final
                                // ControllerUpdate tells the owner about these values, so it can
                                // tell a finished scan from one that is in progress.
                                _currentRow = -1;
                                _currentColumn = -1;
                                if (_owner != null)
                                    _owner.ControllerUpdate();
                            }
                        }
                    }
                    catch (Exception exce)
                    {
                        Trace.Log($"ImmunityScanRunMsg Exception {exce}, {exce.Message}", Trace.TraceLevel.RELEASE, true);
                    }
                    break;
                default:
                    resultValue = null;
                    break;
            }
            if (!retVal)
            {
                Trace.Log("Error executing controller command " + commandId + " ", Trace.TraceLevel.RELEASE, true);
            }
            return retVal;
        }

        /// <summary>
        /// The entry point for named commands. It logs the request, and it runs it only when the
        /// link is connected and CmdId is not empty. An exception from the inner Execute, such as a
        /// failed parameter cast, is logged and leaves the result false. A missing parameter is
        /// passed on as null, and the three parameter commands then return false without sending.
        /// </summary>
        public bool Execute(ControllerCommand controllerCommand, Parameter parameter, ref object resultValue)
        {
            bool retVal = false;

            if(parameter== null)
                Trace.Log("About to execute Controller command " + controllerCommand.CmdName + "," + controllerCommand.CmdId, Trace.TraceLevel.DEBUG, true);
            else
                Trace.Log(string.Format("About to execute Controller command {0},{1} : {2}", controllerCommand.CmdName, controllerCommand.CmdId, parameter.ParamValue), Trace.TraceLevel.DEBUG, true);

            if (Connected() && controllerCommand.CmdId.Length > 0)
            {
                try
                {
                    if (parameter != null)
                    {
                        retVal = Execute(controllerCommand.CmdId, parameter.ParamValue, ref resultValue);
                    }
                    else
                    {
                        retVal = Execute(controllerCommand.CmdId, null, ref resultValue);
                    }
                }
                catch (Exception e)
                {
                    Trace.Log($"Exception {e},{e.Message}", Trace.TraceLevel.DEBUG, true);
                }
                Trace.Log(string.Format("Command '{0}','{1}' executed: {2}", controllerCommand.CmdName, controllerCommand.CmdId, retVal),Trace.TraceLevel.DEBUG, true);

                // The inner Execute only ever sets resultValue to null, so a non-null value here
                // is whatever the caller passed in.
                if (resultValue != null)
                {
                    Trace.Log(string.Format("Command '{0}' return value is '{1}'", controllerCommand.CmdName, resultValue),Trace.TraceLevel.DEBUG, true);
                }
            }
            else
            {
                // Reached when the link is not connected or the command id is empty, and nothing
                // is sent in either case.
                Trace.Log("Error, invalid controller '" + controllerCommand.CmdName + "', '" + controllerCommand.CmdId + "'", Trace.TraceLevel.DEBUG, true);
            }

            return retVal;
        }
    }
}
