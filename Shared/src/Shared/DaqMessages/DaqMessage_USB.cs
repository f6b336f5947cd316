/*
 * Defines 65-byte USB HID reports for the data-acquisition unit and its bootloader: byte 0 is the
 * report ID, byte 1 is the command, and the rest is payload. BaseDaqMsg allocates the zeroed
 * packet and writes both header bytes. Each subclass picks a code from DaqAndBootloaderCommand and
 * may add PASS_THROUGH_CMD (100), then exposes typed properties over fixed payload offsets.
 * Because Contents is a public array, a reply can be copied into it and read through the same
 * properties, with Success confirming the echoed command. Any subclass that changes the command
 * after the base constructor must write Command again, since the base already stored the first
 * code.
 */
using System;
using System.Linq;
using System.Text;

namespace Shared.DaqMessages
{
    //this is the format of the message for HID commands
    public class DaqMessage
    {
        /// <summary>
        /// Payload size of one HID report; Contents adds a byte for the report ID, giving 65.
        /// </summary>
        public const int USB_PACKET_SIZE = 64;
        /// <summary>
        /// Largest block that the Data ref accessors and SetData accept.
        /// </summary>
        public const int DATA_BLOCK_SIZE = 58;

        public class BaseDaqMsg
        {
            /// <summary>
            /// Public so a received report can be copied in and read through the subclass
            /// properties.
            /// </summary>
            public byte[] Contents;
            /// <summary>
            /// Expected command, including any pass-through offset, that Success compares with
            /// Contents[1].
            /// </summary>
            protected byte _command;

            public BaseDaqMsg(byte command)
            {
                Contents = new byte[USB_PACKET_SIZE + 1]; //1 byte for the report ID

                ReportIdentifier = 0;
                _command = command;
                Command = _command;
                Contents[0] = ReportIdentifier;
            }

            /// <summary>
            /// True when the command byte in Contents equals the expected command, which is
            /// meaningful once a reply has been copied in.
            /// </summary>
            public bool Success()
            {
                return (Contents[1] == _command);
            }

            public byte ReportIdentifier
            {
                get
                {
                    return (Contents[0]);
                }
                set
                {
                    Contents[0] = value;
                }
            }
            public byte Command
            {
                get
                {
                    return (Contents[1]);
                }
                // Protected, so only message classes change the command byte; they write _command
                // here after adjusting it.
                protected set
                {
                    Contents[1] = value;
                }
            }
        }

        //daq command codes
        public enum DaqAndBootloaderCommand
        {
            NOT_VALID_CMD = 0x00,

            PING_CMD = 0x0B,
            READ_INFO_CMD = 0x0C,
            SWITCH_TO_BOOTLOADER_CMD = 0x0D,
            START_READ_LICENSE_FILE_CMD = 0x0E,
            START_READ_CONFIGURATION_FILE_CMD = 0x0F,
            READ_FILE_CMD = 0x10,
            START_WRITE_LICENSE_FILE_CMD = 0x11,
            START_WRITE_CONFIGURATION_FILE_CMD = 0x12,
            WRITE_FILE_CMD = 0x13,
            READ_TEMPERATURE_CMD = 0x14,
            SCAN_CONFIGURATION_CMD = 0x15,
            SCAN_START_CMD = 0x16,
            SCAN_GET_PROBE_MEASUREMENTS_CMD = 0x17,
            SCAN_RESULT = 0x18,
            GET_PROBE_MEASUREMENTS_CMD = 0x19,
            START_READ_UNITINFO_FILE_CMD = 0x1A,
            START_WRITE_UNITINFO_FILE_CMD = 0x1B,

            UNLOCK_CONFIG_CMD = 0x32,
            ERASE_FLASH_CMD = 0x33,
            WRITE_FLASH_CMD = 0x34,
            WRITE_FLASH_COMPLETE_CMD = 0x35,
            READ_FLASH_CMD = 0x36,
            SIGN_FLASH_CMD = 0x37,
            RESET_CMD = 0x38,

            /// <summary>
            /// Adding 100 to a base command gives its pass-through variant; the sums, 111 to 156,
            /// still fit in the byte the constructors cast to.
            /// </summary>
            PASS_THROUGH_CMD = 100,

            PASS_THROUGH_PING_CMD = (PASS_THROUGH_CMD + PING_CMD),                                      // 111
            PASS_THROUGH_READ_INFO_CMD = (PASS_THROUGH_CMD + READ_INFO_CMD),                            // 112
            PASS_THROUGH_SWITCH_TO_BOOTLOADER_CMD = (PASS_THROUGH_CMD + SWITCH_TO_BOOTLOADER_CMD),      // 113
            PASS_THROUGH_READ_TEMPERATURE_CMD = (PASS_THROUGH_CMD + READ_TEMPERATURE_CMD),              // 120

            PASS_THROUGH_UNLOCK_CONFIG_CMD = (PASS_THROUGH_CMD + UNLOCK_CONFIG_CMD),                    // 150
            PASS_THROUGH_ERASE_FLASH_CMD = (PASS_THROUGH_CMD + ERASE_FLASH_CMD),                        // 151
            PASS_THROUGH_WRITE_FLASH_CMD = (PASS_THROUGH_CMD + WRITE_FLASH_CMD),                        // 152
            PASS_THROUGH_WRITE_FLASH_COMPLETE_CMD = (PASS_THROUGH_CMD + WRITE_FLASH_COMPLETE_CMD),      // 153
            PASS_THROUGH_READ_FLASH_CMD = (PASS_THROUGH_CMD + READ_FLASH_CMD),                          // 154
            PASS_THROUGH_SIGN_FLASH_CMD = (PASS_THROUGH_CMD + SIGN_FLASH_CMD),                          // 155
            PASS_THROUGH_RESET_CMD = (PASS_THROUGH_CMD + RESET_CMD),                                    // 156
        }
    }

    // Ping command 
    //	If passThru is true, the command will send the message to the motor controller and echos the response back.
    public class PingMsg : DaqMessage.BaseDaqMsg
    {
        public PingMsg(bool passThrough) : base((byte)DaqMessage.DaqAndBootloaderCommand.PING_CMD)
        {
            if (passThrough)
            {
                // Byte addition gives 11 + 100 = 111, matching PASS_THROUGH_PING_CMD; Command is
                // written again because the base constructor already stored 11.
                _command += (byte)DaqMessage.DaqAndBootloaderCommand.PASS_THROUGH_CMD;
                Command = _command;
            }
        }

        /// <summary>
        /// Sink for out-of-range Data calls, so indices 58 and above touch no packet byte.
        /// </summary>
        private byte _dummy;

        /// <summary>
        /// Returns a reference to payload byte i at Contents[i + 2], so callers can read or assign
        /// it in place; i = 57 maps to Contents[59].
        /// </summary>
        public ref byte Data(byte i)
        {
            if (i < DaqMessage.DATA_BLOCK_SIZE)
                return ref Contents[i + 2];
            else
            {
                return ref _dummy;
            }
        }
    }

    public class FirmwareVersionMsg : DaqMessage.BaseDaqMsg
    {
        //If passThru is true, the command will send the message to the motor controller and echos the response back.
        public FirmwareVersionMsg(bool passThrough) : 
            base((byte)DaqMessage.DaqAndBootloaderCommand.READ_INFO_CMD)
        {
            if (passThrough) // if we are requesting this commend to be forwarded to the motor controller
            {
                _command += (byte)DaqMessage.DaqAndBootloaderCommand.PASS_THROUGH_CMD; // add the pass thru to the message
                Command = _command;
            }
            VersionFrom = 0x00; // default version from is DAQ
            ApplicationMajor = 0x00;
            ApplicationMinor = 0x00;
            BootloaderMajor = 0x00;
            BootloaderMinor = 0x00;
            SignatureValue = 0;
            ScannerType = 0;
            CPLDMajor = 0x00;
            CPLDMinor = 0x00;
        }

        /// <summary>
        /// Info reply map: 2 is the source, 3/4 are application minor/major, 5/6 are bootloader
        /// minor/major, 7-10 are the signature, 11-12 are the scanner type, and 13/14 are CPLD
        /// minor/major. In each pair, minor comes before major.
        /// </summary>
        public byte VersionFrom
        {
            get
            {
                return (Contents[2]);
            }
            set
            {
                Contents[2] = value;
            }
        }

        public byte ApplicationMinor
        {
            get
            {
                return (Contents[3]);
            }
            set
            {
                Contents[3] = value;
            }

        }

        public byte ApplicationMajor
        {
            get
            {
                return (Contents[4]);
            }
            set
            {
                Contents[4] = value;
            }

        }

        public byte BootloaderMinor
        {
            get
            {
                return (Contents[5]);
            }
            set
            {
                Contents[5] = value;
            }

        }

        public byte BootloaderMajor
        {
            get
            {
                return (Contents[6]);
            }
            set
            {
                Contents[6] = value;
            }

        }

        /// <summary>
        /// Four bytes at 7 to 10, in the machine's byte order through BitConverter, unlike the
        /// explicit low-first shifts used for Address and Temperature.
        /// </summary>
        public uint SignatureValue
        {
            get
            {
                return (BitConverter.ToUInt32(Contents, 7));
            }
            set
            {
                Array.Copy(BitConverter.GetBytes(value), 0, Contents, 7, 4);
            }
        }

        /// <summary>
        /// Two bytes at 11 and 12, also through BitConverter in machine byte order.
        /// </summary>
        public ushort ScannerType
        {
            get
            {
                return BitConverter.ToUInt16(Contents, 11);
            }
            set
            {
                Array.Copy(BitConverter.GetBytes(value), 0, Contents, 11, 2);
            }
        }

        public byte CPLDMinor
        {
            get
            {
                return (Contents[13]);
            }
            set
            {
                Contents[13] = value;
            }

        }

        public byte CPLDMajor
        {
            get
            {
                return (Contents[14]);
            }
            set
            {
                Contents[14] = value;
            }

        }

    }

    public class SwitchToBootloaderMsg : DaqMessage.BaseDaqMsg
    {
        //If passThru is true, the command will send the message to the motor controller and echos the response back.
        public SwitchToBootloaderMsg(bool passThrough)
            : base((byte)DaqMessage.DaqAndBootloaderCommand.SWITCH_TO_BOOTLOADER_CMD)
        {
            if (passThrough)
            {
                _command += (byte)DaqMessage.DaqAndBootloaderCommand.PASS_THROUGH_CMD;
                Command = _command;
            }
        }
    }

    public class UnlockConfigMsg : DaqMessage.BaseDaqMsg
    {
        public UnlockConfigMsg(bool passThrough) :
            base((byte)DaqMessage.DaqAndBootloaderCommand.UNLOCK_CONFIG_CMD)
        {
            if( passThrough )
            {
                _command += (byte)DaqMessage.DaqAndBootloaderCommand.PASS_THROUGH_CMD;
                Command = _command;
            }
            // The lock value lives in payload byte 2 and starts at 0.
            LockValue = 0x00;
        }
        public byte LockValue
        {
            get
            {
                return (Contents[2]);
            }
            set
            {
                Contents[2] = value;
            }
        }
    }

    public class EraseFlashMsg : DaqMessage.BaseDaqMsg
    {
        public EraseFlashMsg(bool passThrough) : base( (byte)DaqMessage.DaqAndBootloaderCommand.ERASE_FLASH_CMD )
        {
            if (passThrough)
            {
                _command += (byte)DaqMessage.DaqAndBootloaderCommand.PASS_THROUGH_CMD;
                Command = _command;
            }
        }
    }

    public class ProgramDeviceMsg : DaqMessage.BaseDaqMsg
    {
        private byte _dummy;

        /// <summary>
        /// Starts with WRITE_FLASH_CMD; ReadDataMsg reuses this constructor and then replaces the
        /// command.
        /// </summary>
        public ProgramDeviceMsg(bool passThrough) : base( (byte)DaqMessage.DaqAndBootloaderCommand.WRITE_FLASH_CMD )
        {
            if (passThrough)
            {
                _command += (byte)DaqMessage.DaqAndBootloaderCommand.PASS_THROUGH_CMD;
                Command = _command;
            }

            Size = 0;
            Address = 0;
        }

        /// <summary>
        /// Flash address at indices 2 to 5, built and split with explicit shifts, low byte first;
        /// 0x08004000 is stored as 00 40 00 08.
        /// </summary>
        public uint Address
        {
            get
            {
                return (uint)(Contents[2] | (Contents[3]<<8) | (Contents[4]<<16) | (Contents[5]<<24) ); 
            }
            set
            {
                Contents[2] = (byte)(value & 0xFF);
                Contents[3] = (byte)((value&0xFF00) >> 8);
                Contents[4] = (byte)((value&0xFF0000) >> 16);
                Contents[5] = (byte)((value&0xFF000000) >> 24);
            }
        }

        /// <summary>
        /// Number of data bytes in this block, at index 6; ReadDataMsg.GetData uses it to find
        /// where the data starts.
        /// </summary>
        public byte Size
        {
            get
            {
                return (Contents[6]);
            }
            set
            {
                Contents[6] = value;
            }
        }

        /// <summary>
        /// Right-aligns the data so its last byte lands at Contents[64]; 10 bytes go to indices 55
        /// to 64. Only a full 58-byte block starts at index 7, where Data(0) points. Longer input
        /// throws and copies nothing.
        /// </summary>
        public void SetData(byte[] data)
        {
            if (data.Length <= DaqMessage.DATA_BLOCK_SIZE)
            {
                Array.Copy(data, 0, Contents, 65 - data.Length, Math.Min(data.Length, DaqMessage.DATA_BLOCK_SIZE));
            }
            else
            {
                throw new Exception(@"data lenght too long");
            }
        }

        /// <summary>
        /// Left-aligned view: Data(i) maps to Contents[i + 7], up to Contents[64] for i = 57, with
        /// larger i sent to _dummy. It agrees with SetData's placement only for 58-byte blocks.
        /// </summary>
        public ref byte Data(byte i)
        {
            if (i < DaqMessage.DATA_BLOCK_SIZE)
                return ref Contents[i + 7];
            else
            {
                return ref _dummy;
            }
        }
    }

    public class ProgramCompleteMsg : DaqMessage.BaseDaqMsg
    {
        public ProgramCompleteMsg(bool passThrough) :
            base((byte)DaqMessage.DaqAndBootloaderCommand.WRITE_FLASH_COMPLETE_CMD)
        {
            if (passThrough)
            {
                _command += (byte)DaqMessage.DaqAndBootloaderCommand.PASS_THROUGH_CMD;
                Command = _command;
            }
        }
    }

    public class ReadDataMsg : ProgramDeviceMsg
    {
        public ReadDataMsg(bool passThrough)
            : base(passThrough)
        {
            // The base constructor already stored WRITE_FLASH_CMD, possibly plus the offset.
            // Rebuilding from READ_FLASH_CMD turns 52 into 54 or 152 into 154, and Command is then
            // written again.
            _command = (byte)DaqMessage.DaqAndBootloaderCommand.READ_FLASH_CMD;
            if (passThrough)
                _command += (byte)DaqMessage.DaqAndBootloaderCommand.PASS_THROUGH_CMD;

            Command = _command;
        }

        /// <summary>
        /// Copies Size bytes from the right-aligned tail of the packet, Contents[65 - Size] to
        /// Contents[64], matching SetData's placement; Size 10 reads indices 55 to 64. data must
        /// hold at least Size elements.
        /// </summary>
        public void GetData(ref byte[] data)
        {
            for (int i = 0; i < Size; i++)
            {
                data[i] = Contents[i + 1 + (64 - Size)];
            }
        }
    }

    public class ResetMsg : DaqMessage.BaseDaqMsg
    {
        public ResetMsg(bool passThrough) :
            base((byte)DaqMessage.DaqAndBootloaderCommand.RESET_CMD)
        {
            if (passThrough)
            {
                _command += (byte)DaqMessage.DaqAndBootloaderCommand.PASS_THROUGH_CMD;
                Command = _command;
            }
        }
    }

    public class SignMsg : DaqMessage.BaseDaqMsg
    {
        public SignMsg(bool passThrough) :
            base((byte)DaqMessage.DaqAndBootloaderCommand.SIGN_FLASH_CMD)
        {
            if (passThrough)
            {
                _command += (byte)DaqMessage.DaqAndBootloaderCommand.PASS_THROUGH_CMD;
                Command = _command;
            }
        }
    }

    public class ReadFileMsg : DaqMessage.BaseDaqMsg
    {
        /// <summary>
        /// The parameterless constructor lets subclasses run it first and then overwrite the
        /// command.
        /// </summary>
        public ReadFileMsg() :
            base((byte)DaqMessage.DaqAndBootloaderCommand.READ_FILE_CMD)
        {
        }
        /// <summary>
        /// File length at indices 2 to 5 and maximum length at 6 to 9, both read through
        /// BitConverter in machine byte order.
        /// </summary>
        public uint FileLength
        {
            get
            {
                return (BitConverter.ToUInt32(Contents, 2));
            }
        }

        public uint FileMaxLength
        {
            get
            {
                return (BitConverter.ToUInt32(Contents, 6));
            }
        }

        /// <summary>
        /// Shares Contents[2] with the low byte of FileLength, so only one of the two readings can
        /// hold for a given packet; a chunk's bytes then start at index 3, StartOfDataLocation.
        /// </summary>
        public byte DataLength
        {
            get
            {
                return (Contents[2]);
            }
        }

        public byte StartOfDataLocation
        {
            get
            {
                return (byte)3;
            }
        }
    }

    public class ReadUnitInfoFileMsg : ReadFileMsg
    {
        public ReadUnitInfoFileMsg()
        {
            // The base constructor stored READ_FILE_CMD first; this replaces it with the start
            // command and writes Command again.
            _command = (byte)DaqMessage.DaqAndBootloaderCommand.START_READ_UNITINFO_FILE_CMD;
            Command = _command;
        }
    }

    public class ReadLicenseFileMsg : ReadFileMsg
    {
        public ReadLicenseFileMsg()
        {
            _command = (byte)DaqMessage.DaqAndBootloaderCommand.START_READ_LICENSE_FILE_CMD;
            Command = _command;
        }
    }

    public class ReadConfigurationFileMsg : ReadLicenseFileMsg
    {
        /// <summary>
        /// Derives from ReadLicenseFileMsg, so construction stores READ_FILE_CMD, then
        /// START_READ_LICENSE_FILE_CMD, then this code; the last write wins.
        /// </summary>
        public ReadConfigurationFileMsg()
        {
            _command = (byte)DaqMessage.DaqAndBootloaderCommand.START_READ_CONFIGURATION_FILE_CMD;
            Command = _command;
        }
    }

    public class WriteFileMsg : DaqMessage.BaseDaqMsg
    {
        public WriteFileMsg() :
            base((byte)DaqMessage.DaqAndBootloaderCommand.WRITE_FILE_CMD)
        {
        }

        /// <summary>
        /// Write-only four-byte length at indices 2 to 5; a later DataLength set overwrites its low
        /// byte at index 2.
        /// </summary>
        public uint FileLength
        {
            set
            {
                Array.Copy(BitConverter.GetBytes(value), 0, Contents, 2, 4);
            }
        }

        public byte DataLength
        {
            get
            {
                return (Contents[2]);
            }
            set
            {
                Contents[2] = value;
            }
        }

        public byte StartOfDataLocation
        {
            get
            {
                return (byte)3;
            }
        }

        /// <summary>
        /// 62 bytes starting at StartOfDataLocation 3 reach exactly the 65-byte end of Contents.
        /// </summary>
        public byte DataBufferSize
        {
            get
            {
                return DaqMessage.DATA_BLOCK_SIZE + 4;
            }
        }
    }

    public class WriteUnitInfoFileMsg : WriteFileMsg
    {
        public WriteUnitInfoFileMsg()
        {
            _command = (byte)DaqMessage.DaqAndBootloaderCommand.START_WRITE_UNITINFO_FILE_CMD;
            Command = _command;
        }
    }

    public class WriteLicenseFileMsg : WriteFileMsg
    {
        public WriteLicenseFileMsg()
        {
            _command = (byte)DaqMessage.DaqAndBootloaderCommand.START_WRITE_LICENSE_FILE_CMD;
            Command = _command;
        }
    }

    public class WriteConfigurationFileMsg : WriteLicenseFileMsg
    {
        /// <summary>
        /// Three constructors run in turn, storing WRITE_FILE_CMD, then
        /// START_WRITE_LICENSE_FILE_CMD, then this code, which is the one that remains.
        /// </summary>
        public WriteConfigurationFileMsg()
        {
            _command = (byte)DaqMessage.DaqAndBootloaderCommand.START_WRITE_CONFIGURATION_FILE_CMD;
            Command = _command;
        }
    }

    // temperature
    public class Temperature8621Msg : DaqMessage.BaseDaqMsg
    {
        /// <summary>
        /// Always uses the pass-through code 120; unlike the other messages, there is no flag to
        /// choose.
        /// </summary>
        public Temperature8621Msg() :
            base((byte)DaqMessage.DaqAndBootloaderCommand.PASS_THROUGH_READ_TEMPERATURE_CMD)
        {
            Temperature = 0;
        }

        /// <summary>
        /// Signed 16-bit value at indices 2 and 3, low byte first; -5 (0xFFFB) is stored as FB FF
        /// and reads back as -5.
        /// </summary>
        public Int16 Temperature
        {
            get
            {
                return (Int16)(Contents[2] | (Contents[3] << 8));
            }
            set
            {
                Contents[2] = (byte)(value & 255);
                Contents[3] = (byte)((value & 0xFF00) >> 8);
            }
        }
    }

    public class ScanConfigurationMsg : DaqMessage.BaseDaqMsg
    {
        private const int REFERENCE_REQUENCY = 40000000;
        private const int R_VALUE = 400;
        private const int FREQUENCY_SPACING = 100000;

        public ScanConfigurationMsg() : base( (byte)DaqMessage.DaqAndBootloaderCommand.SCAN_CONFIGURATION_CMD )
        {
            Frequency = 0;
            FrequencySpacing = ScanConfigurationMsg.FREQUENCY_SPACING;
            ReferenceAntenna = Daq.ReferenceAntenna.RF1Antenna385;
        }

        /// <summary>
        /// Stored as a whole number of 100000 units in a 4-byte int at indices 2 to 5. The setter
        /// divides and truncates, so 385,050,000 is sent as 3850 and reads back as 385,000,000.
        /// </summary>
        public long Frequency
        {
            get
            {
                return BitConverter.ToInt32(Contents, 2) * 100000L;
            }
            set
            {
                Array.Copy(BitConverter.GetBytes((int)(value / 100000L)), 0, Contents, 2, 4);
            }
        }

        /// <summary>
        /// Int at indices 6 to 9, which the constructor sets to FREQUENCY_SPACING, 100000.
        /// </summary>
        public int FrequencySpacing
        {
            get
            {
                return BitConverter.ToInt32(Contents, 6);
            }
            set
            {
                Array.Copy(BitConverter.GetBytes(value), 0, Contents, 6, 4);
            }
        }

        /// <summary>
        /// One byte at index 10, right after the spacing field; the enum is cast to and from that
        /// byte.
        /// </summary>
        public Daq.ReferenceAntenna ReferenceAntenna
        {
            get
            {
                return (Daq.ReferenceAntenna)Contents[8+2];
            }
            set
            {
                Contents[8+2] = (byte)value;
            }
        }
    }

    public class ScanStartMsg : DaqMessage.BaseDaqMsg
    {
        public ScanStartMsg() : base( (byte)DaqMessage.DaqAndBootloaderCommand.SCAN_START_CMD )
        {
        }
    }

    // msg packet for scan result message
    public class ScanResult : DaqMessage.BaseDaqMsg
    {
        public ScanResult() : base( (byte)DaqMessage.DaqAndBootloaderCommand.SCAN_RESULT )
        {
            // Zeroes the whole payload, so the properties read 0 until a reply is copied in.
            Array.Clear(Contents, 2, Contents.Length - 2);
        }

        /// <summary>
        /// Index byte at 2; measurement records follow from index 3.
        /// </summary>
        public byte MeasurementIndex
        {
            get
            {
                return Contents[2];
            }
        }

        /// <summary>
        /// Each record is 10 bytes: amplitude, RMS, 90-degree phase, 0-degree phase and reference
        /// amplitude, two bytes each through BitConverter. Record k starts at 3 + 10k, so k = 2
        /// reads amplitude at 23 and reference amplitude at 31. Indices 0 to 5 hold complete
        /// records; from 6 on, some fields lie past the end and BitConverter throws.
        /// </summary>
        public UInt16 AmplitudeMeasurements(int index)
        {
            return BitConverter.ToUInt16(Contents, index * 10 + 3);
        }

        public UInt16 RMSMeasurements(int index)
        {
            return BitConverter.ToUInt16(Contents, index * 10 + 5);
        }

        public UInt16 PhaseOut90(int index)
        {
            return BitConverter.ToUInt16(Contents, index * 10 + 7);
        }

        public UInt16 PhaseOut0(int index)
        {
            return BitConverter.ToUInt16(Contents, index * 10 + 9);
        }

        public UInt16 ReferenceAmplitudeMeasurements(int index)
        {
            return BitConverter.ToUInt16(Contents, index * 10 + 11);
        }

    }

    // msg packet for probe measurements message
    public class GetProbeMeasurementsMsg : DaqMessage.BaseDaqMsg
    {
        public GetProbeMeasurementsMsg() : base( (byte)DaqMessage.DaqAndBootloaderCommand.GET_PROBE_MEASUREMENTS_CMD )
        {
            // Clears 24 bytes, Contents[2] to Contents[25], before the row and column are set.
            Array.Clear(Contents, 2, 24);
        }

        /// <summary>
        /// Row and column are written into the request and read back from the reply at the same
        /// indices, 2 and 3.
        /// </summary>
        public byte MeasurementRow
        {
            get
            {
                return Contents[2];
            }
            set 
            {
                Contents[2] = value;
            }
        }

        public byte MeasurementColumn
        {
            get
            {
                return Contents[3];
            }
            set
            {
                Contents[3] = value;
            }
        }

        /// <summary>
        /// Result fields follow at 4-5, 6-7, 8-9, 10-11 and 12-13, each two bytes through
        /// BitConverter.
        /// </summary>
        public UInt16 AmplitudeMeasurement
        {
            get
            {
                return BitConverter.ToUInt16(Contents, 4);
            }
        }

        public UInt16 RMSMeasurement
        {
            get
            {
                return BitConverter.ToUInt16(Contents, 6);
            }
        }

        public UInt16 PhaseOut90
        {
            get
            {
                return BitConverter.ToUInt16(Contents, 8);
            }
        }

        public UInt16 PhaseOut0
        {
            get
            {
                return BitConverter.ToUInt16(Contents, 10);
            }
        }

        public UInt16 ReferenceAmplitudeMeasurements
        {
            get
            {
                return BitConverter.ToUInt16(Contents, 12);
            }
        }

    }

}
