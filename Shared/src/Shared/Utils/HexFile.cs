/*
 * Parses an Intel HEX file into byte records and rebuilds the application image in a 0xFF-filled
 * buffer to get the program start address, length and CRC-32 for the chosen processor. The
 * constructor sets the boot sector bounds, application start and base address for that processor.
 * Load reads the lines, turns each ':' line into a byte record and then calls
 * GetProgramAddressInfo. The three program properties therefore stay zero until Load has run.
 * RecordCount and GetHexRecord expose the parsed records.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Shared.Utils
{
    public class HexFile
    {
        /// <summary>
        /// Values follow the Intel HEX record type byte; type 3 has no member here and so falls to
        /// the default branch, which clears the extended address.
        /// </summary>
        public enum HexRecordType
        {
            DATA_RECORD = 0,
            END_OF_FILE_RECORD = 1,
            EXTENDED_SEGMENT_ADDRESS_RECORD = 2,
            EXTENDED_LINEAR_ADDRESS_RECORD = 4,
            START_LINEAR_ADDRESS_RECORD = 5
        }

        private readonly DeviceProcessor _processor;
        private readonly UInt32 _bootSectorStrart;
        private readonly UInt32 _bootSectorEnd;
        private readonly UInt32 _applicationStartAddress;
        private readonly UInt32 _baseAddress;
        private readonly List<Byte[]> _hexRecords = new List<byte[]>();

        private UInt32 _programStartAddress;
        private UInt32 _programLength;
        private UInt32 _programCrc;

        public HexFile(DeviceProcessor processor)
        {
            _programStartAddress = 0;
            _programLength = 0;
            _programCrc = 0;
            _processor = processor;

            // Unlisted processors get the same values as PIC32MZ.
            switch (_processor)
            {
                case DeviceProcessor.PIC18F4550:
                case DeviceProcessor.PIC18F8621:
                {
                    // On PIC18 parts the base is zero, so PA_TO_KVA0 leaves addresses unchanged;
                    // the boot area is 0x0000 to 0x0FFF and the image buffer starts at 0x1000.
                    _bootSectorStrart = 0x00000000;
                    _bootSectorEnd = 0x00000FFF;
                    _applicationStartAddress = 0x00001000;
                    _baseAddress = 0x00000000;
                    break;
                }
                case DeviceProcessor.PIC32MZ:
                {
                    // OR-ing 0x80000000 maps a physical address into this range; for example
                    // 0x1D000000 becomes 0x9D000000, the application start and offset 0 of the
                    // image buffer.
                    _bootSectorStrart = 0x9FC00000;
                    _bootSectorEnd = 0x9FC73FFF;
                    _applicationStartAddress = 0x9D000000;
                    _baseAddress = 0x80000000;
                    break;
                }
                default:
                {
                    _bootSectorStrart = 0x9FC00000;
                    _bootSectorEnd = 0x9FC73FFF;
                    _applicationStartAddress = 0x9D000000;
                    _baseAddress = 0x80000000;
                    break;
                }
            }
        }

        public bool Load(string hexFileName)
        {
            bool ret = true;

            string[] lines = File.ReadAllLines(hexFileName);
            // Cleared so that calling Load again does not append to records from an earlier file.
            _hexRecords.Clear();

            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i];
                // The first line not starting with ':' stops parsing and makes Load return false;
                // records read before it are kept. An empty line throws IndexOutOfRangeException
                // here.
                if (line[0] == ':')
                {
                    line = line.Remove(0, 1);
                    // Each pair of hex digits becomes one byte: count, two offset bytes, type,
                    // data bytes and the trailing checksum byte.
                    byte[] hexRec = new byte[line.Length / 2];
                    ConvertAsciiToHex(line, ref hexRec);

                    _hexRecords.Add(hexRec);
                }
                else
                {
                    ret = false;
                    break;
                }
            }

            // Runs even after a failed parse, so the program info reflects whatever records were
            // read.
            GetProgramAddressInfo();

            return ret;
        }

        /// <summary>
        /// Hands out the stored array itself rather than a copy; for an index at or past
        /// RecordCount it returns false and leaves hexRecord unchanged.
        /// </summary>
        public bool GetHexRecord(ref Byte[] hexRecord, int index)
        {
            bool ret = false;

            if (index < _hexRecords.Count)
            {
                hexRecord = _hexRecords[index];
                ret = true;
            }

            return ret;
        }

        public int RecordCount => _hexRecords.Count;

        public UInt32 ProgramStartAddress => _programStartAddress;

        public UInt32 ProgramLength => _programLength;

        public UInt32 ProgramCrc => _programCrc;

        /// <summary>
        /// Turns an address into an offset in the image buffer; on PIC32MZ, 0x9D000100 - 0x9D000000
        /// gives 0x100.
        /// </summary>
        private UInt32 PA_TO_VFA(UInt32 x)
        {
            return x - _applicationStartAddress;
        }

        private UInt32 PA_TO_KVA0(UInt32 x)
        {
            return x | _baseAddress;
        }

        private void ConvertAsciiToHex(string line, ref Byte[] hexRec)
        {
            for (int i = 0; i < line.Length; i += 2)
            {
                string hex = line.Substring(i, 2);
                hexRec[i / 2] = (Byte)Convert.ToInt32(hex, 16);
            }
        }

        private void GetProgramAddressInfo()
        {
            // lowestAddr starts at the maximum value so the first data record kept always lowers
            // it.
            UInt32 low16Addr = 0, high16Addr = 0, highestAddr = 0, lowestAddr = uint.MaxValue;

            // Gaps between records stay 0xFF in the buffer and are included in the CRC that way.
            Byte[] tempImage = new Byte[5 * 1024 * 1024];
            for (int i = 0; i < tempImage.Length; i++)
                tempImage[i] = 0xFF;

            foreach (Byte[] hexRecord in _hexRecords)
            {
                Byte len = hexRecord[0];
                // The offset is stored big-endian: bytes 0x01, 0x20 give 0x0120.
                UInt16 offset = (UInt16)((hexRecord[1] << 8) & 0xFF00 | (hexRecord[2] & 0xFF));
                HexRecordType type = (HexRecordType)hexRecord[3];
                Byte[] dataRec = new Byte[len];
                Array.Copy(hexRecord, 4, dataRec, 0, len); // First 4 bytes are: length[1] + offset[2] + type[1]

                switch (type)
                {
                    case HexRecordType.DATA_RECORD:
                    {
                        UInt32 addressPA;
                        UInt32 addressKVA0;

                        // Each address record clears the other base, so at most one of high16Addr
                        // and low16Addr is non-zero. Example: after a linear record of 0x1D,0x00,
                        // offset 0x0010 gives 0x1D000010, mapped to 0x9D000010.
                        addressPA = ((UInt32)offset & 0x0000FFFF) + high16Addr + low16Addr;
                        addressKVA0 = PA_TO_KVA0(addressPA);

                        // PIC32MZ keeps records below the boot sector start, and PIC18 parts keep
                        // records above the boot sector end. Other processors keep no records, so
                        // the image stays all 0xFF.
                        if (
                            (_processor == DeviceProcessor.PIC32MZ && (addressKVA0 < _bootSectorStrart)) ||
                            ((_processor == DeviceProcessor.PIC18F4550 || _processor == DeviceProcessor.PIC18F8621) && (addressKVA0 > _bootSectorEnd))
                        )
                        {
                            // highestAddr ends up one past the last data byte kept.
                            if (highestAddr < addressKVA0 + len)
                                highestAddr = addressKVA0 + len;

                            if (lowestAddr > addressKVA0)
                                lowestAddr = addressKVA0;

                            UInt32 addressVFA = PA_TO_VFA(addressKVA0);
                            Array.Copy(dataRec, 0, tempImage, addressVFA, len);
                        }

                        break;
                    }

                    case HexRecordType.EXTENDED_SEGMENT_ADDRESS_RECORD:
                        // The two data bytes fill bits 16-23 and 8-15; bytes 0x12,0x34 give
                        // 0x00123400.
                        low16Addr = (((UInt32)dataRec[0] << 16) & 0x00FF0000 | ((UInt32)dataRec[1] << 8) & 0x0000FF00);
                        high16Addr = 0;
                        break;
                    case HexRecordType.EXTENDED_LINEAR_ADDRESS_RECORD:
                        // The two data bytes become the top 16 address bits; bytes 0x1D,0x00 give
                        // 0x1D000000.
                        high16Addr = (((UInt32)dataRec[0] << 24) & 0xFF000000 | ((UInt32)dataRec[1] << 16) & 0x00FF0000);
                        low16Addr = 0;
                        break;
                    default:
                        // End-of-file, start-address and any other record types reset both bases
                        // to zero.
                        low16Addr = 0;
                        high16Addr = 0;
                        break;
                }
            }

            // Adjust the lowest and highest addresses to 32-bit boundaries. 
            lowestAddr = lowestAddr - (lowestAddr % 4);
            highestAddr = highestAddr + (highestAddr % 4);

            // Calculate the program stats - program stast vfa, program length and CRC.
            UInt32 vfa = PA_TO_VFA(lowestAddr);
            // Example: lowest 0x9D000000 and highest 0x9D000400 give a length of 0x400 bytes
            // starting at buffer offset 0.
            _programLength = highestAddr - lowestAddr;
            _programStartAddress = lowestAddr;
            // The CRC covers the rebuilt buffer from the lowest address's offset for the program
            // length, so 0xFF gaps count too.
            _programCrc = Crc.CalculateCrc32(ref tempImage, vfa, _programLength);
        }
    }
}
