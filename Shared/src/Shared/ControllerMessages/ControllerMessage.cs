/*
 * Builds and parses the framed serial messages exchanged with the motor controller. Every message
 * class calls Msg.Init with a frame size and a command code from ControllerMessageCode, writes its
 * parameters into the data bytes after the command, and then calls SetChecksum last, because the
 * sum covers whatever the data bytes hold at that moment. Getters in the subclasses read fixed
 * offsets of _msgBuffer, and several read past the end of their own request frame. They are
 * therefore meant for a reply frame assigned through Buffer, which CheckMsgChecksum and Success
 * can check first. Multi-byte numbers are written and read low byte first.
 */
using System;
using System.Text;

namespace Shared.ControllerMessages
{
    /// <summary>
    /// Command codes that Msg.Init places at frame index 3 and that Msg.Success expects echoed at
    /// the same index in a reply; each value here is distinct.
    /// </summary>
    public class ControllerMessageCode
    {
        public const byte SWITCH_PROBE_COMMAND = 0x30;
        public const byte READ_SCANNER_TYPE_COMMAND = 0x32;
        public const byte WRITE_LICENSE_COMMAND = 0x34;
        public const byte READ_LICENSE_COMMAND = 0x36;
        public const byte SET_SCAN_PATTERN_COMMAND = 0x37;
        public const byte CHECK_STATUS_COMMAND = 0x61;
        public const byte WRITE_CONTROLLER_EID_COMMAND = 0x62;
        public const byte READ_CONTROLLER_EID_COMMAND = 0x63;
        public const byte READ_CONTROLLER_FIRM_VERSION_COMMAND = 0x64;
        public const byte WRITE_BAUDRATE_COMMAND = 0x41;
        public const byte READ_BAUDRATE_COMMAND = 0x42;
        public const byte WRITE_STATIC_IP_COMMAND = 0x43;
        public const byte READ_STATIC_IP_COMMAND = 0x44;
        public const byte WRITE_USE_STATIC_IP_COMMAND = 0x45;
        public const byte READ_USE_STATIC_IP_COMMAND = 0x46;
        public const byte WRITE_NET_PORT_NUMBER_COMMAND = 0x47;
        public const byte READ_NET_PORT_NUMBER_COMMAND = 0x48;
        public const byte WRITE_SUPPORT_MOTORS_COMMAND = 0x49;
        public const byte READ_SUPPORT_MOTORS_COMMAND = 0x4A;
        public const byte VERIFY_MOTORS_PROGRAM_COMMAND = 0x4B;
        public const byte PROGRAM_MOTORS_COMMAND = 0x4C;
        public const byte READ_DEVSN_COMMAND = 0x4D;
        public const byte READ_MAC_COMMAND = 0x4E;
        public const byte SET_CELL_DURATION_COMMAND = 0x4F;
        public const byte RUN_IMMUNITY_SCAN_COMMAND = 0x50;
        public const byte SET_MOTOR_DEVICE_NAME_COMMAND = 0x57;
        public const byte MOVE_MOTOR_COMMAND = 0x58;
        public const byte TRIGGER_BOOTLOADER_COMMAND = 0x5A;
    }
    // each tx message has a header, some data and a footer
    public class Msg
    {
        /// <summary>
        /// Frame layout: index 0 is STX, index 1 is always 0, index 2 is the length byte, index 3
        /// is the command, then the data, then the checksum at Length-2 and ETX at Length-1. Header
        /// and footer take 5 bytes, so the length byte counts the command plus data; a 6-byte frame
        /// has length 1, the command alone.
        /// </summary>
        public const byte MessageHeaderSize = 3;
        public const byte MessageLengthPosition = 2;
        public const byte MessageFooterSize = 2;
        protected const byte MessageDataStartPosition = 3;
        protected const byte STX = 0x02;
        protected const byte ETX = 0x03;

        /// <summary>
        /// Holds the request frame after construction and the reply once Buffer is set; subclass
        /// getters read whichever one is present.
        /// </summary>
        protected byte[] _msgBuffer;
        /// <summary>
        /// Expected command code, kept apart from the buffer so Success can compare it with byte 3
        /// of a reply.
        /// </summary>
        protected byte _command;
        protected string _name;

        /// <summary>
        /// Allocates a zeroed frame and fills every fixed position, so subclasses only write data
        /// bytes from index 4 on. The length byte is size minus 5 cast to a byte, so it is exact
        /// only for frames of up to 260 bytes.
        /// </summary>
        protected void Init(string name, int size, byte command)
        {
            _name = name;
            _command = command;
            _msgBuffer = new byte[size];

            _msgBuffer[0] = STX;
            _msgBuffer[1] = 0x00;
            _msgBuffer[2] = (byte)(_msgBuffer.Length - MessageHeaderSize - MessageFooterSize);
            _msgBuffer[3] = _command;
            _msgBuffer[_msgBuffer.Length - 1] = ETX;

        }

        /// <summary>
        /// Adds index 1, the length byte and that many bytes starting at the command, letting the
        /// byte total wrap modulo 256, and stores the sum just before ETX. Example: a 6-byte frame
        /// with command 0x4D gives 0x00 + 0x01 + 0x4D = 0x4E. Any data byte written after this call
        /// leaves a stale checksum.
        /// </summary>
        protected void SetChecksum()
        {
            byte sum = 0;
            sum += _msgBuffer[1];
            sum += _msgBuffer[2];
            for (byte i = 0; i < _msgBuffer[2]; i++)
            {
                sum += _msgBuffer[i + 3];
            }
            _msgBuffer[_msgBuffer.Length - 2] = sum;
        }

        /// <summary>
        /// Same sum as SetChecksum, but over any given frame and returned instead of stored. It
        /// trusts buffer[2] for how many bytes to add, so the array must really hold them.
        /// </summary>
        protected byte Checksum(byte[] buffer)
        {
            byte sum = 0;
            sum += buffer[1];
            sum += buffer[2];
            for (byte i = 0; i < buffer[2]; i++)
            {
                sum += buffer[i + 3];

            }
            return sum;
        }

        /// <summary>
        /// Creates a throwaway Msg only to reach the instance method Checksum; none of that
        /// object's state is used. Returns true when the byte before the last equals the recomputed
        /// sum.
        /// </summary>
        public static bool CheckMsgChecksum(byte[] buffer)
        {
            Msg msg = new Msg();
            return (buffer[buffer.Length - 2] == msg.Checksum(buffer));
        }

        /// <summary>
        /// Meaningful once Buffer holds a reply: true when the reply's command byte matches the
        /// command this message was built with.
        /// </summary>
        public bool Success()  // check command
        {
            return (_msgBuffer[3] == _command);
        }

        public byte[] Buffer
        {
            get { return _msgBuffer; }
            // The message keeps the given array itself, not a copy, so later changes to that array
            // show through Success and the getters.
            set
            {
                _msgBuffer = new byte[value.Length];
                _msgBuffer = value;
            }
        }
        public string Name { get { return _name; } }
    }

    public class StatusMsg : Msg
    {
        /// <summary>
        /// Status report being requested; written to index 4 of the request and expected echoed at
        /// the same index in the reply.
        /// </summary>
        private readonly StatusType _type;

        public enum StatusType : byte
        {
            CONTROLLER_PING = 0x00,
            CONTROLLER_STATUS = 0x01,
            SPATIAL_SCAN_STATUS = 0x02,
            IMMUNITY_SCAN_STATUS = 0x03,
        }

        /// <summary>
        /// Seven bytes give length 2: the command plus one data byte, the status type.
        /// </summary>
        public StatusMsg(StatusType type)
        {
            _type = type;
            Init("Get Status", 7, ControllerMessageCode.CHECK_STATUS_COMMAND);
            _msgBuffer[MessageDataStartPosition + 1] = (byte)_type;

            SetChecksum();
        }

        /// <summary>
        /// Checks both echoes, the command at index 3 and the status type at index 4, so a reply to
        /// a different status request is rejected.
        /// </summary>
        public bool ReceiveOk()
        {
            return (Success() && (_msgBuffer[MessageDataStartPosition + 1] == (byte)_type));
        }
        public enum CommandStatus : byte
        {
            COMMAND_WAIT = 0x00,
            COMMAND_SPATIAL_INPROGRESS = 0x01,
            COMMAND_SPATIAL_DONE = 0x02,
            COMMAND_IMMUNITY_INPROGRESS = 0x03,
            COMMAND_IMMUNITY_DONE = 0x04,
        }

        /// <summary>
        /// Decodes only when this message asked for IMMUNITY_SCAN_STATUS. For any other type, or
        /// any state other than in-progress or done, it returns false and leaves the three ref
        /// arguments unchanged.
        /// </summary>
        public bool ScanStatus(ref int progress, ref int currentRow, ref int currentColumn)
        {
            bool result = false;
            if (_type == StatusType.IMMUNITY_SCAN_STATUS)
            {
                // The byte after the echoed status type holds the scan state.
                switch (_msgBuffer[MessageDataStartPosition + 2])
                {
                    case (byte)CommandStatus.COMMAND_IMMUNITY_INPROGRESS:
                        // Indices 6..8 are the three bytes after the state byte.
                        progress = _msgBuffer[6];
                        currentRow = _msgBuffer[7];
                        currentColumn = _msgBuffer[8];
                        result = true;
                        break;
                    case (byte)CommandStatus.COMMAND_IMMUNITY_DONE:
                        progress = 100; // max progress after done
                        // Row and column of -1 mark that no cell is current once the scan is done.
                        currentRow = -1;
                        currentColumn = -1;
                        result = true;
                        break;
                }
            }
            return result;
        }

        /// <summary>
        /// Joins reply bytes 4, 5 and 6 as decimal numbers with dots, so bytes 1, 2, 3 give
        /// "1.2.3"; index 4 is the same byte ReceiveOk treats as the echoed status type.
        /// </summary>
        public string Version()
        {
            return (_msgBuffer[MessageDataStartPosition + 1].ToString() + "." + _msgBuffer[MessageDataStartPosition + 2].ToString() + "." + _msgBuffer[MessageDataStartPosition + 3].ToString());
        }

        /// <summary>
        /// This getter and the ones below read indices up to 14, past the 7-byte request, so they
        /// need a longer reply frame set through Buffer. Reply byte 7 is read here, and values
        /// outside 0 to 3 return "Unknown".
        /// </summary>
        public string ScannerState()               // 0: INIT, 1:START_UP, 2:Operating, 3:error
        {
            string st = "Unknown";
            switch (_msgBuffer[MessageDataStartPosition + 4])
            {
                case 0: st = @"Init"; break;
                case 1: st = @"Starting up"; break;
                case 2: st = @"Ready"; break;
                case 3: st = @"Error"; break;
            }

            return st;
        }

        /// <summary>
        /// Reply byte 8; only the value 1 counts as ready.
        /// </summary>
        public string NetTaskReady()               // 0: false, 1:true
        {
            if (_msgBuffer[MessageDataStartPosition + 5] != 1)
                return @"Not ready";
            return @"Ready";
        }

        /// <summary>
        /// Reply byte 9; only the value 1 counts as connected.
        /// </summary>
        public string NetTaskConnected()               // 0: false, 1:true
        {
            if (_msgBuffer[MessageDataStartPosition + 6] != 1)
                return @"Not connected";

            return @"Connected";
        }


        /// <summary>
        /// Reply byte 10; only the value 1 counts as ready.
        /// </summary>
        public string MotorsTaskReady()                // 0: false, 1:true
        {
            if (_msgBuffer[MessageDataStartPosition + 7] != 1)
                return @"Not ready";
            return @"Ready";
        }

        /// <summary>
        /// Reply byte 11; any nonzero value reports an error, unlike the ready flags, which test
        /// for exactly 1.
        /// </summary>
        public string MotorsCommunicationError()   // 0: false, 1:true
        {
            if (_msgBuffer[MessageDataStartPosition + 8] != 0)
                return @"Comm. error";
            return @"No error";
        }

        /// <summary>
        /// When the communication-error byte 11 is exactly 1, the motor's own code is not shown and
        /// "?" is returned. Otherwise a nonzero byte 12 is reported as its error number.
        /// </summary>
        public string MotorALastError()
        {
            if (_msgBuffer[MessageDataStartPosition + 8] == (byte)1)
                return @"?";
            if (_msgBuffer[MessageDataStartPosition + 9] != 0)
                return @"Error No. " + _msgBuffer[MessageDataStartPosition + 9];
            return @"No error";
        }

        /// <summary>
        /// Same rule as MotorALastError, with motor B's code in byte 13.
        /// </summary>
        public string MotorBLastError()
        {
            if (_msgBuffer[MessageDataStartPosition + 8] == (byte)1)
                return @"?";
            if (_msgBuffer[MessageDataStartPosition + 10] != 0)
                return @"Error No. " + _msgBuffer[MessageDataStartPosition + 10];
            return @"No error";
        }

        /// <summary>
        /// Reply byte 14; only the value 1 counts as ready.
        /// </summary>
        public string FlashMemoryReady()   // 0: false, 1:true
        {
            if (_msgBuffer[MessageDataStartPosition + 11] != 1)
                return @"Not ready";
            return @"Ready";
        }
    }
 
    public class SNGetMsg : Msg
    {
        public SNGetMsg()
        {
            // The request is the command alone; the reply carries the serial number in bytes 4 to
            // 11.
            Init("Get SN", 6, ControllerMessageCode.READ_DEVSN_COMMAND);
            SetChecksum();
        }

        /// <summary>
        /// Assembles eight reply bytes low byte first. Each byte is widened to long before
        /// shifting, so shifts of 32 and more keep their bits. Example: bytes 4 and 5 of 0x01 and
        /// 0x02, with the rest zero, give 0x0201, which is 513. A top byte of 0x80 or more makes
        /// the result negative.
        /// </summary>
        public long SN()
        {
            return _msgBuffer[MessageDataStartPosition + 1] |
                (long)_msgBuffer[MessageDataStartPosition + 2] << 8 |
                (long)_msgBuffer[MessageDataStartPosition + 3] << 16 |
                (long)_msgBuffer[MessageDataStartPosition + 4] << 24 |
                (long)_msgBuffer[MessageDataStartPosition + 5] << 32 |
                (long)_msgBuffer[MessageDataStartPosition + 6] << 40 |
                (long)_msgBuffer[MessageDataStartPosition + 7] << 48 |
                (long)_msgBuffer[MessageDataStartPosition + 8] << 56;
        }

    }

    public class MACGetMsg : Msg
    {
        public MACGetMsg()
        {
            Init("Get MAC", 6, ControllerMessageCode.READ_MAC_COMMAND);
            SetChecksum();
        }

        /// <summary>
        /// Returns a new six-byte array copied from reply bytes 4 to 9 in wire order.
        /// </summary>
        public byte[] MAC()
        {
            return new byte[]{
                _msgBuffer[MessageDataStartPosition + 1],
                _msgBuffer[MessageDataStartPosition + 2],
                _msgBuffer[MessageDataStartPosition + 3],
                _msgBuffer[MessageDataStartPosition + 4],
                _msgBuffer[MessageDataStartPosition + 5],
                _msgBuffer[MessageDataStartPosition + 6],
            };
        }

    }

    public class EIDSetMsg : Msg
    {
        public EIDSetMsg(ushort eid)
        {
            // Eight bytes give length 3: the command plus two EID bytes, low first, so 0x1234 puts
            // 0x34 at index 4 and 0x12 at index 5.
            Init("Set EID", 8, ControllerMessageCode.WRITE_CONTROLLER_EID_COMMAND);
            _msgBuffer[MessageDataStartPosition + 1] = (byte)(eid & 0xFF);
            _msgBuffer[MessageDataStartPosition + 2] = (byte)((eid & 0xFF00) >> 8);

            SetChecksum();
        }
    }


    public class EIDGetMsg : Msg
    {
        public EIDGetMsg()
        {
            Init("Get EID", 6, ControllerMessageCode.READ_CONTROLLER_EID_COMMAND);
            SetChecksum();
        }

        /// <summary>
        /// Rebuilds the two reply bytes low first and casts the result to signed 16-bit, so values
        /// of 0x8000 and above come back negative; bytes 0xFF, 0xFF give -1.
        /// </summary>
        public Int16 EID()
        {
            return (Int16)(_msgBuffer[MessageDataStartPosition + 1] |
                _msgBuffer[MessageDataStartPosition + 2] << 8);
        }
    }

    public class ScannerTypeGetMsg : Msg
    {
        public ScannerTypeGetMsg()
        {
            Init("Get ScannerType", 6, ControllerMessageCode.READ_SCANNER_TYPE_COMMAND);
            SetChecksum();
        }

        /// <summary>
        /// Four reply bytes, low first, form an int; a top byte of 0x80 or more gives a negative
        /// result.
        /// </summary>
        public int ScannerType()
        {
            return _msgBuffer[MessageDataStartPosition + 1] |
                _msgBuffer[MessageDataStartPosition + 2] << 8 |
                _msgBuffer[MessageDataStartPosition + 3] << 16 |
                _msgBuffer[MessageDataStartPosition + 4] << 24;
        }

    }

    public class ProbeSetMsg : Msg
    {
        public ProbeSetMsg(ProbeLocation probeLocation)
        {
            // Fourteen bytes give length 9. The command, row, column, two ResolutionPoint bytes,
            // two TotalResolutionPoints bytes and the interleave flag fill indices 3 to 10. Index
            // 11 stays zero but is still counted in the length and summed into the checksum.
            Init("Select Scanner probe", 10 + 4, ControllerMessageCode.SWITCH_PROBE_COMMAND);
            _msgBuffer[MessageDataStartPosition + 1] = probeLocation.Row;
            _msgBuffer[MessageDataStartPosition + 2] = probeLocation.Col;
            // Only the low 16 bits of each count are sent, low byte first.
            _msgBuffer[MessageDataStartPosition + 3] = (byte)(probeLocation.ResolutionPoint & 0xFF);
            _msgBuffer[MessageDataStartPosition + 4] = (byte)((probeLocation.ResolutionPoint & 0xFF00)>>8);
            _msgBuffer[MessageDataStartPosition + 5] = (byte)(probeLocation.TotalResolutionPoints & 0xFF);
            _msgBuffer[MessageDataStartPosition + 6] = (byte)((probeLocation.TotalResolutionPoints & 0xFF00) >> 8);
            _msgBuffer[MessageDataStartPosition + 7] = (byte)(probeLocation.InterleavedScan ? 1 : 0);
            SetChecksum();
        }
    }

    public class ScanPatternSetMag : Msg
    {
        public ScanPatternSetMag(byte[] pattern)
        {
            // Frame length is the pattern length plus 2, for the command and the count byte; a
            // 3-byte pattern gives a 10-byte frame with length 5. The count and length bytes are
            // casts, so both hold true values only for patterns of up to 253 bytes.
            Init("Set Scan pattern", 7 + pattern.Length, ControllerMessageCode.SET_SCAN_PATTERN_COMMAND);
            _msgBuffer[MessageDataStartPosition + 1] = (byte)pattern.Length;
            for (int i = 0; i < pattern.Length; i++)
            {
                // Pattern bytes start at index 5, right after the count byte at index 4.
                _msgBuffer[MessageDataStartPosition + 2 + i] = pattern[i];
            }

            SetChecksum();
        }
    }


    public class CellDurationSetMsg : Msg
    {
        public CellDurationSetMsg(int duration)
        {
            // Ten bytes give length 5: the command plus the duration as four bytes low first, so
            // 1000 (0x3E8) is sent as E8 03 00 00.
            Init("Set Scan's cell duration", 10, ControllerMessageCode.SET_CELL_DURATION_COMMAND);
            _msgBuffer[MessageDataStartPosition + 1] = (byte)(duration & 0xFF);
            _msgBuffer[MessageDataStartPosition + 2] = (byte)((duration & 0xFF00) >> 8);
            _msgBuffer[MessageDataStartPosition + 3] = (byte)((duration & 0xFF0000) >> 16);
            // The 0xFF000000 mask is an unsigned literal, so the expression is done in long and
            // the shift yields the top byte even for negative durations.
            _msgBuffer[MessageDataStartPosition + 4] = (byte)((duration & 0xFF000000) >> 24);

            SetChecksum();
        }
    }

    public class ImmunityScanRunMsg : Msg
    {
        public ImmunityScanRunMsg()
        {
            // Command alone, with no parameters.
            Init("Run Scan", 6, ControllerMessageCode.RUN_IMMUNITY_SCAN_COMMAND);
            SetChecksum();
        }
    }

    public class FirmwareVersionGetMsg : Msg
    {
        public FirmwareVersionGetMsg()
        {
            Init("Get Firmware", 6, ControllerMessageCode.READ_CONTROLLER_FIRM_VERSION_COMMAND);
            SetChecksum();
        }

        /// <summary>
        /// Formats reply bytes 4, 5 and 6 as decimal numbers joined by dots, with no zero padding,
        /// so bytes 1, 2, 3 give "1.2.3".
        /// </summary>
        public string FirmwareVersion()
        {
            int year = _msgBuffer[MessageDataStartPosition + 1];
            int month = _msgBuffer[MessageDataStartPosition + 2];
            int day = _msgBuffer[MessageDataStartPosition + 3];

            return (year.ToString() + '.' + month.ToString() + '.' + day.ToString());
        }

    }

    public class BaudrateSetMsg : Msg
    {
        public BaudrateSetMsg(int baudrate)
        {
            // Same four-byte, low-first layout as CellDurationSetMsg; 115200 (0x1C200) goes out as
            // 00 C2 01 00.
            Init("Baud rate", 10, ControllerMessageCode.WRITE_BAUDRATE_COMMAND);

            _msgBuffer[MessageDataStartPosition + 1] = (byte)(baudrate & 0xFF);
            _msgBuffer[MessageDataStartPosition + 2] = (byte)((baudrate & 0xFF00) >> 8);
            _msgBuffer[MessageDataStartPosition + 3] = (byte)((baudrate & 0xFF0000) >> 16);
            _msgBuffer[MessageDataStartPosition + 4] = (byte)((baudrate & 0xFF000000) >> 24);

            SetChecksum();
        }
    }

    public class BaudrateGetMsg : Msg
    {
        public BaudrateGetMsg()
        {
            Init("Baud rate", 6, ControllerMessageCode.READ_BAUDRATE_COMMAND);

            SetChecksum();
        }

        /// <summary>
        /// Reverses BaudrateSetMsg's encoding from reply bytes 4 to 7; a top byte of 0x80 or more
        /// would read as negative.
        /// </summary>
        public int Baudrate()
        {
            return (_msgBuffer[MessageDataStartPosition + 1] |
                _msgBuffer[MessageDataStartPosition + 2] << 8 |
                _msgBuffer[MessageDataStartPosition + 3] << 16 |
                _msgBuffer[MessageDataStartPosition + 4] << 24);
        }
    }
    public class StaticIPSetMsg : Msg
    {
        public StaticIPSetMsg(string staticIP, string staticSubnet)
        {

            // Appending the NUL before encoding lets each ASCII byte array carry its own
            // terminator when it fits.
            staticIP += '\x00'; //add NULL terminator
            staticSubnet += '\x00';

            byte[] staticIPBytes = Encoding.ASCII.GetBytes(staticIP);
            byte[] subnetBytes = Encoding.ASCII.GetBytes(staticSubnet);
            // Thirty-eight bytes give length 33: the command plus two 16-byte fields, the IP at
            // indices 4 to 19 and the subnet mask at 20 to 35.
            Init("Set IP + Subnet mask", 38, ControllerMessageCode.WRITE_STATIC_IP_COMMAND);

            const int AddrRuleLength = 16;
            // Copies at most 16 bytes of each string, and shorter strings leave the rest of their
            // field zero. A string of 16 characters or more loses its terminator and any
            // characters beyond the sixteenth. For example, a 12-character address plus its NUL
            // fills 13 bytes, and the last 3 stay zero.
            for (int i = 0; i < AddrRuleLength; i++)
            {
                if (i < staticIPBytes.Length)
                    _msgBuffer[MessageDataStartPosition + 1 + i] = staticIPBytes[i];
                if (i < subnetBytes.Length)
                    _msgBuffer[MessageDataStartPosition + 1 + AddrRuleLength + i] = subnetBytes[i];
            }
            SetChecksum();
        }
    }

    public class StaticIPGetMsg : Msg
    {
        public StaticIPGetMsg()
        {
            Init("Get IP + Subnet mask", 6, ControllerMessageCode.READ_STATIC_IP_COMMAND);

            SetChecksum();
        }

        /// <summary>
        /// Decodes all 16 bytes of the field with Encoding.Default, so zero padding after the
        /// address appears as NUL characters in the returned string.
        /// </summary>
        public string StaticIP()
        {
            byte[] staticIPBytes = new byte[16];
            Array.Copy(_msgBuffer, MessageDataStartPosition + 1, staticIPBytes, 0, 16);
            return Encoding.Default.GetString(staticIPBytes);
        }

        /// <summary>
        /// Same decoding for the mask field at reply indices 20 to 35.
        /// </summary>
        public string StaticIPMask()
        {
            byte[] subnetBytes = new byte[16];
            Array.Copy(_msgBuffer, MessageDataStartPosition + 1 + 16, subnetBytes, 0, 16);
            return Encoding.Default.GetString(subnetBytes);
        }
    }

    public class UseStaticIPSetMsg : Msg
    {
        public UseStaticIPSetMsg(bool use)
        {
            Init("Set Use Static IP", 7, ControllerMessageCode.WRITE_USE_STATIC_IP_COMMAND);
            // Flag byte at index 4 is 1 for true and 0 for false.
            _msgBuffer[MessageDataStartPosition + 1] = (byte)(use ? 1 : 0);

            SetChecksum();
        }
    }

    public class UseStaticIPGetMsg : Msg
    {
        public UseStaticIPGetMsg()
        {
            Init("Get Use Static IP", 6, ControllerMessageCode.READ_USE_STATIC_IP_COMMAND);

            SetChecksum();
        }

        public bool UseStaticIP()
        {
            // Any nonzero reply byte counts as true.
            return _msgBuffer[MessageDataStartPosition + 1] != 0;
        }
    }

    public class TcpPortNumberSetMsg : Msg
    {
        public TcpPortNumberSetMsg(UInt16 portNumber)
        {
            // The port goes out low byte first, so 8080 (0x1F90) is sent as 90 1F.
            Init("Set TCP port", 8, ControllerMessageCode.WRITE_NET_PORT_NUMBER_COMMAND);
            _msgBuffer[MessageDataStartPosition + 1] = (byte)(portNumber & 0xFF);
            _msgBuffer[MessageDataStartPosition + 2] = (byte)((portNumber & 0xFF00) >> 8);

            SetChecksum();
        }
    }

    public class TcpPortNumberGetMsg : Msg
    {
        public TcpPortNumberGetMsg()
        {
            Init("Get TCP port", 6, ControllerMessageCode.READ_NET_PORT_NUMBER_COMMAND);

            SetChecksum();
        }

        /// <summary>
        /// Read back as signed 16-bit, so ports above 32767 come back negative.
        /// </summary>
        public Int16 TcpPortNumber()
        {
            return (Int16)(_msgBuffer[MessageDataStartPosition + 1] |
                _msgBuffer[MessageDataStartPosition + 2] << 8);
        }
    }

    public class SupportMotorsSetMsg : Msg
    {
        public SupportMotorsSetMsg(bool emr)
        {
            Init("Set Is EMR", 7, ControllerMessageCode.WRITE_SUPPORT_MOTORS_COMMAND);
            // Same one-byte flag layout as UseStaticIPSetMsg.
            _msgBuffer[MessageDataStartPosition + 1] = (byte)(emr ? 1 : 0);

            SetChecksum();
        }
    }

    public class SupportMotorsGetMsg : Msg
    {
        public SupportMotorsGetMsg()
        {
            Init("Get Is EMR", 6, ControllerMessageCode.READ_SUPPORT_MOTORS_COMMAND);

            SetChecksum();
        }

        public bool SupportMotors()
        {
            // Any nonzero reply byte counts as true.
            return _msgBuffer[MessageDataStartPosition + 1] != 0;
        }
    }

    public class VerifyMotorsProgramMsg : Msg
    {
        public VerifyMotorsProgramMsg()
        {
            Init("Verify Motors Program", 6, ControllerMessageCode.VERIFY_MOTORS_PROGRAM_COMMAND);
            SetChecksum();
        }

        public bool VerifyOk()
        {
            // Only a reply byte of exactly 1 counts as success; in the 6-byte request, index 4 is
            // the checksum, so the result means something only after a reply is assigned.
            return _msgBuffer[MessageDataStartPosition + 1] == 0x01;
        }
    }

    public class ProgramMotorsMsg : Msg
    {
        public ProgramMotorsMsg()
        {
            Init("Program Motors", 6, ControllerMessageCode.PROGRAM_MOTORS_COMMAND);
            SetChecksum();
        }

        public bool ProgramOk()
        {
            // Same rule as VerifyOk: reply byte 4 must be exactly 1.
            return _msgBuffer[MessageDataStartPosition + 1] == 0x01;
        }
    }

    public class SetMotorDeviceNameMsg : Msg
    {
        public SetMotorDeviceNameMsg(byte motor)
        {
            // Nine bytes give length 4: the command, the motor number and two bytes left at zero.
            Init("Set Motor Name ", 9, ControllerMessageCode.SET_MOTOR_DEVICE_NAME_COMMAND);
            _msgBuffer[MessageDataStartPosition + 1] = motor;
            SetChecksum();
        }
        public bool SetDeviceNameOK()
        {
            // Index 4 holds the motor number in the request, so this reports success only once
            // Buffer holds the reply.
            return _msgBuffer[MessageDataStartPosition + 1] == 0x01;
        }
    }
    public class MoveMotorsMsg : Msg
    {
        public MoveMotorsMsg(byte motor, byte steps, byte direction)
        {
            // Nine bytes give length 4: the command, then motor, steps and direction as single
            // bytes, so steps range from 0 to 255.
            Init("Move Motors ", 9, ControllerMessageCode.MOVE_MOTOR_COMMAND);
            _msgBuffer[MessageDataStartPosition + 1] = motor;
            _msgBuffer[MessageDataStartPosition + 2] = steps;
            _msgBuffer[MessageDataStartPosition + 3] = direction;

            SetChecksum();
        }
    }

    public class TriggerBootloaderMsg : Msg
    {
        public TriggerBootloaderMsg()
        {
            Init("Trigger Bootloadr", 6, ControllerMessageCode.TRIGGER_BOOTLOADER_COMMAND );
            SetChecksum();
        }
    }


    public class LicenseSetMsg : Msg
    {
        public LicenseSetMsg(byte[] license, uint crc)
        {
            // len counts the license plus the 4-byte CRC and is also sent as a 4-byte field. The
            // frame is len + 10 bytes, so the length byte is len + 5. Example: a 100-byte license
            // gives len 104 and a 114-byte frame whose length byte is 109. The field sits at 4 to
            // 7, the license at 8 to 107, the CRC at 108 to 111, the checksum at 112 and ETX at
            // 113. The length byte is exact only for licenses of up to 246 bytes.
            UInt32 len = (uint)(license.Length + 4);
            Init("Set License", (int)len + 10, ControllerMessageCode.WRITE_LICENSE_COMMAND );
            _msgBuffer[MessageDataStartPosition + 1] = (byte)(len & 0xFF);
            _msgBuffer[MessageDataStartPosition + 2] = (byte)((len & 0xFF00) >> 8);
            _msgBuffer[MessageDataStartPosition + 3] = (byte)((len & 0xFF0000) >> 16);
            _msgBuffer[MessageDataStartPosition + 4] = (byte)((len & 0xFF000000) >> 24);
            for (int i = 0; i < len-4; i++)
            {
                _msgBuffer[MessageDataStartPosition + 5 + i] = license[i];
            }
            // The offset (len - 4) + 4 reduces to len, which places the CRC right after the last
            // license byte, low byte first.
            _msgBuffer[MessageDataStartPosition + ((int)len - 4) + 4 + 1 ] = (byte)(crc & 0xFF);
            _msgBuffer[MessageDataStartPosition + ((int)len - 4) + 4 + 2 ] = (byte)((crc & 0xFF00) >> 8);
            _msgBuffer[MessageDataStartPosition + ((int)len - 4) + 4 + 3 ] = (byte)((crc & 0xFF0000) >> 16);
            _msgBuffer[MessageDataStartPosition + ((int)len - 4) + 4 + 4 ] = (byte)((crc & 0xFF000000) >> 24);
            SetChecksum();
        }
    }
}
