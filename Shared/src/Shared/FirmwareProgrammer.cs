/*
 * Drives a device bootloader to write an Intel HEX image into flash and then check it, reporting
 * each phase and progress through StatusEvent. The constructor picks the communication class by
 * processor. Load fills the HexFile, Connect opens the link and reads the bootloader version, and
 * ProgramFlash then runs ping, erase, program and verify in that order, stopping at the first
 * failed phase. PIC32MZ records are sent in batches and checked with one CRC, while NONE and
 * PIC18F8621 records go one at a time through ProgramOneRecord and are read back by
 * VerifyOneRecord, which share an address state struct. CancelProgramming clears the flag the
 * record loops poll.
 */
using System.Collections.Generic;
using Shared.Utils;

using System;
using System.Collections.Generic;
using System.Threading;

namespace Shared
{
    // ====================================================================
    public class FirmwareProgrammer
    {
        /// <summary>
        /// Phases come in triples of in-progress, failed and success values; ProgramFlash raises
        /// the in-progress value of a phase before its outcome, and a failure ends the run so later
        /// phases are never raised.
        /// </summary>
        public enum ProgrammingState : byte
        {
            PINGING         = 0,
            PING_FAILED     = 1,
            PING_SUCCESS    = 2,
            ERASING         = 3,
            ERASE_FAILED    = 4,
            ERASE_SUCCESS   = 5,
            PROGRAMMING     = 6,
            PROGRAM_FAILED  = 7,
            PROGRAM_SUCCESS = 8,
            VERIFYING       = 9,
            VERIFY_FAILED   = 10,
            VERIFY_SUCCESS  = 11
        }

        public enum ProgrammerEventType
        {
            State = 0,
            Progress = 1
        }

        /// <summary>
        /// Carries either a state or a progress report, chosen by the constructor used. Fields the
        /// chosen kind does not set keep their defaults, so a progress event reports State as
        /// PINGING (0) and a state event reports zero progress; handlers must branch on EventType
        /// first.
        /// </summary>
        public class ProgrammerEventArgs : EventArgs
        {
            public ProgrammerEventType EventType;

            public ProgrammingState State;
            
            /// <summary>
            /// ProgramFlash always passes MinValue 0, with MaxValue 5 for the erase wait, the
            /// record count for programming and PIC18 verification, and 1 with progress 0 as its
            /// final reset.
            /// </summary>
            public int MaxValue;
            public int MinValue;
            public int Progress;

            public ProgrammerEventArgs(ProgrammingState state)
            {
                EventType = ProgrammerEventType.State;
                State = state;
            }

            public ProgrammerEventArgs(int min, int max, int value)
            {
                EventType = ProgrammerEventType.Progress;
                MinValue = min;
                MaxValue = max;
                Progress = value;
            }
        }

        public delegate void ProgrammerEventsHandler(
            object sender,
            ProgrammerEventArgs e);

        public event ProgrammerEventsHandler StatusEvent;
        /// <summary>
        /// Handlers run synchronously on the thread that runs ProgramFlash, so a slow handler
        /// stretches the erase waits and record loops; with no subscribers the null-conditional
        /// call does nothing.
        /// </summary>
        protected virtual void OnStatusEvent(ProgrammerEventArgs e)
        {
            StatusEvent?.Invoke(this, e);
        }

        private readonly bool _found;
        /// <summary>
        /// Erase and CRC read get one try plus up to this many retries, while each PIC32MZ batch
        /// gets this many acknowledgement reads in all.
        /// </summary>
        private readonly int _retryCount = 5;
        /// <summary>
        /// Stays empty until Connect reads a version successfully.
        /// </summary>
        private string _bootloaderVersion = "";
        private readonly DeviceProcessor _processor;
        private readonly HexFile _hexFile;
        private readonly BootloaderCommunication _bootloaderCommunication;
        /// <summary>
        /// True only while a programming or PIC18 verification loop runs; the loops check it after
        /// each record, so clearing it from CancelProgramming stops them at the next record
        /// boundary and the run counts as failed.
        /// </summary>
        private bool _doProgramVerifyFlash = false;

        // ===============================================================
        public FirmwareProgrammer(DeviceProcessor processor, bool doDiscovery)
        {
            _processor = processor;

            _hexFile = new HexFile(_processor);

            // PIC32MZ gets the controller protocol; every other processor value, NONE included,
            // gets the DAQ protocol.
            if (_processor == DeviceProcessor.PIC32MZ)
            {
                _bootloaderCommunication = new ControllerBootloaderCommunication();
            }
            else
            {
                _bootloaderCommunication = new DaqBootloaderCommunication(processor);
            }

            // Without discovery the programmer is taken as found, so Found reports true even if no
            // device answers.
            _found = true;
            if (doDiscovery)
            {
                _found = _bootloaderCommunication.DoDiscovery();
            }
        } // FirmwareProgrammer

        // ===============================================================
        public FirmwareProgrammer(DeviceProcessor processor)
        {
            _processor = processor;

            _hexFile = new HexFile(_processor);

            // Unlike the two-argument constructor, this one uses DaqBootloaderCommunication for
            // every processor, PIC32MZ included, and always runs discovery.
            _bootloaderCommunication = new DaqBootloaderCommunication(_processor);

            _found = _bootloaderCommunication.DoDiscovery();

        } // FirmwareProgrammer

        // ===============================================================
        public bool Found
        {
            get { return _found; }
        }

        // ===============================================================
        public string Version
        {
            get { return _bootloaderVersion; }
        }

        // ===============================================================
        public bool ProgrammingVerifying
        {
            // Reads false during the PIC32MZ CRC check, because the flag is cleared once
            // programming ends and only the PIC18 path sets it again.
            get { return _doProgramVerifyFlash; }
        }

        // ===============================================================
        public bool Load(string hexFileName)
        {
            // ProgramFlash takes every record, the record count and the PIC32MZ start address,
            // length and CRC from the file loaded here, so call this first.
            return _hexFile.Load(hexFileName);
        }

        // ===============================================================
        public void ProgramFlash()
        {
            // When the link reports not connected, no state event is raised and only the final
            // progress reset at the end runs.
            if (_bootloaderCommunication.Connected())
            {
                OnStatusEvent(new ProgrammerEventArgs(ProgrammingState.PINGING));

                // Do ping once.
                bool status = _bootloaderCommunication.Ping();
                if (status)
                {
                    // Have a connection - do some stuff
                    OnStatusEvent(new ProgrammerEventArgs(ProgrammingState.PING_SUCCESS));
                    OnStatusEvent(new ProgrammerEventArgs(ProgrammingState.ERASING));

                    // The request is sent, then a fixed five-second wait with one progress tick
                    // per second runs before any reply is read, so each attempt takes at least
                    // five seconds.
                    _bootloaderCommunication.SendEraseFlashRequest();

                    OnStatusEvent(new ProgrammerEventArgs(0, 5, 0));
                    for (int i = 0; i < 5; i++)
                    {
                        // Wait for a while for the erase to finish.
                        Thread.Sleep(1000);
                        OnStatusEvent(new ProgrammerEventArgs(0, 5, i));
                    }

                    status = _bootloaderCommunication.ReceiveEraseFlashRequest();

                    // Keep trying unti we get a response. 
                    int tryCount = _retryCount;
                    // Each retry resends the erase request and waits another five seconds; with
                    // _retryCount 5 that is at most 6 requests and about 30 seconds of waiting
                    // before ERASE_FAILED.
                    while (!status && (tryCount > 0))
                    {
                        _bootloaderCommunication.SendEraseFlashRequest();
                        OnStatusEvent(new ProgrammerEventArgs(0, 5, 0));
                        for (int i = 0; i < 5; i++)
                        {
                            // Wait for a while for the erase to finish.
                            Thread.Sleep(1000);
                            OnStatusEvent(new ProgrammerEventArgs(0, 5, i));
                        }

                        status = _bootloaderCommunication.ReceiveEraseFlashRequest();

                        tryCount--;
                    }

                    if (status)
                    {
                        // Erase success - do stuff
                        OnStatusEvent(new ProgrammerEventArgs(ProgrammingState.ERASE_SUCCESS));
                        OnStatusEvent(new ProgrammerEventArgs(ProgrammingState.PROGRAMMING));
                        OnStatusEvent(new ProgrammerEventArgs(0, _hexFile.RecordCount, 0));

                        // Marks the record loop as running; clearing it from CancelProgramming
                        // ends the loop after the current record.
                        _doProgramVerifyFlash = true;
                        // Carries the extended base and the next expected address from one
                        // ProgramOneRecord call to the next; all fields start at zero, so records
                        // before any extended-address record land in the low 64 KiB.
                        ProgrammingAddress srecAddress;
                        srecAddress.Address = 0;
                        srecAddress.NextAddress = 0;
                        srecAddress.ExtLinAddress = 0;
                        srecAddress.ExtSegAddress = 0;

                        byte[] hexRecord = new byte[0];

                        List<byte[]> programList = new List<byte[]>();
                        // PIC32MZ records are queued and sent together once their combined length
                        // reaches half this size; with a buffer size of 1024, for example, the
                        // queue is sent as soon as 512 or more bytes are held.
                        int programBufferSize = _bootloaderCommunication.BufferSize();
                        int programDataLength = 0;

                        // The loop also ends as soon as status turns false, from a failed record
                        // read, record send or batch acknowledgement.
                        for (int i = 0; i < _hexFile.RecordCount && status; i++)
                        {
                            // Get a record from the hex file.
                            status = _hexFile.GetHexRecord(ref hexRecord, i);
                            if (!status)
                            {
                                break;
                            }

                            if (_processor == DeviceProcessor.PIC32MZ)
                            {
                                // The whole record as returned by GetHexRecord is queued, and its
                                // full length counts toward the batch size.
                                programList.Add(hexRecord);
                                programDataLength += hexRecord.Length;
                                if (programDataLength >= (programBufferSize / 2))
                                {
                                    // The batch is sent once, then up to _retryCount reads wait
                                    // for its acknowledgement without resending; if none arrives
                                    // status stays false and the run ends with PROGRAM_FAILED.
                                    _bootloaderCommunication.SendProgramFlashRequest(programList);

                                    status = false;
                                    tryCount = _retryCount;
                                    while (!status && (tryCount > 0))
                                    {
                                        status = _bootloaderCommunication.ReceiveProgramFlashRequest();
                                        tryCount--;
                                    }

                                    // The counters reset only after a send, so a batch can pass
                                    // half the buffer by less than one record's length.
                                    programDataLength = 0;
                                    programList.Clear();
                                }
                            }
                            else  if ((_processor == DeviceProcessor.NONE) ||
                                      (_processor == DeviceProcessor.PIC18F8621))
                            {
                                 // Data goes straight to the device here, with the address state
                                 // carried in srecAddress between calls.
                                 status = ProgramOneRecord(hexRecord, ref srecAddress);
                                // Stops once the extended base reaches 2 MiB (2,097,152), before
                                // any record above it is written.
                                if ((srecAddress.ExtLinAddress + srecAddress.ExtSegAddress) >= (1024 * 1024 * 2))
                                {
                                    // End of the upgradeable part of the maintag partition.
                                    // Don't want to carry on after this!
                                    _bootloaderCommunication.SendProgramCompleteRequest();
                                    // The completion reply is read but its result is not checked,
                                    // and status keeps the value ProgramOneRecord returned.
                                    _bootloaderCommunication.ReceiveProgramCompleteRequest();
                                    // Leaving here skips this record's progress event; a true
                                    // status still leads on to verification.
                                    break;
                                }
                            }

                            // Checked after each record is handled, so a cancel takes effect only
                            // once the current record or batch send has finished, and it is
                            // reported as PROGRAM_FAILED.
                            if (!_doProgramVerifyFlash)
                            {
                                status = false;
                                break;
                            }

                            // Reports i, the index just handled, so the last tick shows
                            // RecordCount - 1 of RecordCount.
                            OnStatusEvent(new ProgrammerEventArgs(0, _hexFile.RecordCount, i));
                        }

                        // Only the PIC32MZ path fills programList, so this sends the final partial
                        // batch that never reached the half-buffer threshold; it is skipped after
                        // a cancel or failure.
                        if (status && _doProgramVerifyFlash && (programList.Count > 0))
                        {
                            if (_processor == DeviceProcessor.PIC32MZ)
                            {
                                _bootloaderCommunication.SendProgramFlashRequest(programList);

                                status = false;
                                tryCount = _retryCount;
                                while (!status && (tryCount > 0))
                                {
                                    status = _bootloaderCommunication.ReceiveProgramFlashRequest();
                                    tryCount--;
                                }
                            }
                            programList.Clear();
                        }

                        // Cleared before verification, so ProgrammingVerifying reads false during
                        // the PIC32MZ CRC check.
                        _doProgramVerifyFlash = false;

                        if (status)
                        {
                            // Program finished.
                            OnStatusEvent(new ProgrammerEventArgs(ProgrammingState.PROGRAM_SUCCESS));

                            // Now run a Verify against what is in the file. 
                            if (_processor == DeviceProcessor.PIC32MZ)
                            {
                                // PIC32MZ
                                byte[] crcResult = new byte[0];

                                OnStatusEvent(new ProgrammerEventArgs(ProgrammingState.VERIFYING));

                                // The device is asked for a CRC over the program region the hex
                                // file describes, with the expected CRC sent along.
                                _bootloaderCommunication.SendReadCrcRequest(_hexFile.ProgramStartAddress, _hexFile.ProgramLength, _hexFile.ProgramCrc);

                                status = _bootloaderCommunication.ReceiveReadCrcRequest(ref crcResult);

                                // Keep trying until we get a response. 
                                tryCount = _retryCount;
                                // Unlike the batch acknowledgement loop, each retry sends the
                                // request again before reading: one attempt plus up to 5 retries.
                                while (!status && (tryCount > 0))
                                {
                                    _bootloaderCommunication.SendReadCrcRequest(_hexFile.ProgramStartAddress, _hexFile.ProgramLength, _hexFile.ProgramCrc);
                                    status = _bootloaderCommunication.ReceiveReadCrcRequest(ref crcResult);
                                    tryCount--;
                                }

                                if (status)
                                {
                                    // The reply is read little-endian from bytes 1 to 4, with byte
                                    // 0 not part of the value; for example bytes 1 to 4 of 0x78,
                                    // 0x56, 0x34, 0x12 give 0x12345678. The reply needs at least
                                    // five bytes.
                                    var receivedCRC = (UInt32)((crcResult[1])
                                                               | (crcResult[2] << 8)
                                                               | ((UInt32)crcResult[3] << 16)
                                                               | ((UInt32)crcResult[4] << 24));
                                    // Only a mismatch raises VERIFY_FAILED; a CRC reply that never
                                    // arrived leaves status false, with no verify state raised
                                    // after VERIFYING.
                                    if (_hexFile.ProgramCrc != receivedCRC)
                                    {
                                        OnStatusEvent(new ProgrammerEventArgs(ProgrammingState.VERIFY_FAILED));
                                        status = false;
                                    }
                                }
                            }
                            else if ((_processor == DeviceProcessor.NONE) ||
                                     (_processor == DeviceProcessor.PIC18F8621))
                            {
                                OnStatusEvent(new ProgrammerEventArgs(ProgrammingState.VERIFYING));
                                OnStatusEvent(new ProgrammerEventArgs(0, _hexFile.RecordCount, 0));

                                // Set again so the verify loop can be cancelled the same way as
                                // the programming loop.
                                _doProgramVerifyFlash = true;

                                // Fresh address state, because verification replays every record
                                // from the start and must rebuild the same extended bases the
                                // programming pass built.
                                ProgrammingAddress srecVerifyAddress;
                                srecVerifyAddress.Address = 0;
                                srecVerifyAddress.NextAddress = 0;
                                srecVerifyAddress.ExtLinAddress = 0;
                                srecVerifyAddress.ExtSegAddress = 0;

                                byte[] hexVerifyRecord = new byte[0];

                                for (int i = 0; i < _hexFile.RecordCount && status; i++)
                                {
                                    // Get a record from the hex file.
                                    status = _hexFile.GetHexRecord(ref hexVerifyRecord, i);
                                    if (!status)
                                    {
                                        break;
                                    }

                                    status = VerifyOneRecord(hexVerifyRecord, ref srecVerifyAddress);
                                    // Stops at the same 2 MiB base as programming, so records that
                                    // were never written are not read back; unlike programming, no
                                    // completion request is sent.
                                    if ((srecVerifyAddress.ExtLinAddress + srecVerifyAddress.ExtSegAddress) >= (1024 * 1024 * 2))
                                    {
                                        break;
                                    }

                                    // A cancel sets status false here, so neither VERIFY_SUCCESS
                                    // nor VERIFY_FAILED is raised.
                                    if (!_doProgramVerifyFlash)
                                    {
                                        status = false;
                                        break;
                                    }

                                    OnStatusEvent(new ProgrammerEventArgs(0, _hexFile.RecordCount, i));
                                }

                                _doProgramVerifyFlash = false;
                            }

                            if (status)
                            {
                                if ((_processor == DeviceProcessor.NONE) ||
                                    (_processor == DeviceProcessor.PIC18F8621))
                                {
                                    // Only NONE and PIC18F8621 sign the flash, and only after
                                    // every record read back equal; a failed sign withholds
                                    // VERIFY_SUCCESS without raising a failure state.
                                    status = _bootloaderCommunication.SignFlash();
                                }

                                if (status)
                                {
                                    OnStatusEvent(new ProgrammerEventArgs(ProgrammingState.VERIFY_SUCCESS));
                                }
                            }
                        }
                        else
                        {
                            // Program failed.
                            OnStatusEvent(new ProgrammerEventArgs(ProgrammingState.PROGRAM_FAILED));
                        }
                    }
                    else
                    {
                        // Erase failed.
                        OnStatusEvent(new ProgrammerEventArgs(ProgrammingState.ERASE_FAILED));
                    }
                }
                else
                {
                    // Ping failed.
                    OnStatusEvent(new ProgrammerEventArgs(ProgrammingState.PING_FAILED));
                }
            }

            // Runs on every path, including when not connected or after a failure, and resets the
            // progress display to 0 of 1.
            OnStatusEvent(new ProgrammerEventArgs(0, 1, 0));

        } // ProgramFlash

        // ===============================================================
        public bool Reset()
        {
            // Reports true without checking the outcome of StartApplication.
            _bootloaderCommunication.StartApplication();

            return true;
        } // Reset

        // ===============================================================
        public bool Connect()
        {
            bool status = false;

            // If Open fails, the version is not requested and false is returned.
            if (_bootloaderCommunication.Open())
            {
                // We want to get the version from the bootloader.
                byte[] version = new byte[0];

                status = _bootloaderCommunication.GetBootloaderVersion(ref version);
                if (status)
                {
                    // Builds major.minor from bytes 1 and 2, with byte 0 not used; for example
                    // bytes 1 and 2 of 3 and 7 give "3.7". A failed read leaves the previous
                    // version string in place.
                    _bootloaderVersion = $"{version[1]}.{version[2]}";
                }
            }

            return status;
        } // Connect

        // ===============================================================
        public void Disconnect()
        {
            _bootloaderCommunication.Close();
        } // Disconnect
        

        // ===============================================================
        public void CancelProgramming()
        {
            // Only clears the flag, so this returns before programming has actually stopped; the
            // running loop notices it after its current record.
            _doProgramVerifyFlash = false;
        } // CancelProgramming

        // ===============================================================
        private struct ProgrammingAddress
        {
            /// <summary>
            /// Absolute address of the current data record: its 16-bit offset plus whichever base
            /// is set.
            /// </summary>
            public UInt32 Address;
            /// <summary>
            /// The address that continues the current contiguous run; a data record anywhere else
            /// starts a new batch.
            /// </summary>
            public UInt32 NextAddress;
            /// <summary>
            /// At most one of the two bases is non-zero, since setting one clears the other, so
            /// their sum in the 2 MiB checks is just the active base.
            /// </summary>
            public UInt32 ExtSegAddress;
            public UInt32 ExtLinAddress;
        } // ProgrammingAddress

        // ===============================================================
        private bool ProgramOneRecord(byte[] hexRecord, ref ProgrammingAddress hexInfo)
        {
            byte[] programData;
            bool status;

            // Five bytes is the minimum record: length, two address bytes, type and checksum. The
            // record must also hold dataLen + 5 bytes, since the copy and the checksum loop index
            // that far.
            if (hexRecord.Length >= 5)
            {
                // Byte layout: 0 is the data length, 1 and 2 the big-endian address offset, 3 the
                // record type, then the data and a trailing checksum.
                byte dataLen = hexRecord[0];
                byte dataType = hexRecord[3];

                programData = new byte[dataLen];

                Array.Copy(hexRecord, 4, programData, 0, dataLen);

                byte checkSum = 0;
                // Sums every byte including the checksum, wrapping at 256, and a valid record
                // totals zero; for example 02 00 00 04 00 20 DA sums to 0x100, which wraps to 0.
                for (int i = 0; i < (dataLen + 5); i++)
                {
                    checkSum += hexRecord[i];
                }

                if (checkSum != 0)
                {
                    return false; // Checksum failure
                }

                // Intel HEX record types; type 3, start segment address, has no constant here and
                // is rejected by the second switch.
                const int hexDataRecord = 0;
                const int hexEndRecord = 1;
                const int hexExtSegRecord = 2;
                const int hexExtLinRecord = 4;
                const int hexStartLinRecord = 5;

                switch (dataType)
                {
                    case hexDataRecord:
                        // Flash data.
                        hexInfo.Address = ((UInt32)(hexRecord[1] << 8)) + hexRecord[2];
                        // Example: offset 0x1234 under a linear base of 0x00010000 gives
                        // 0x00011234.
                        hexInfo.Address += hexInfo.ExtLinAddress + hexInfo.ExtSegAddress;

                        // A data record that does not follow on from the previous one first closes
                        // the current batch with a completion request, whose reply is read but not
                        // checked. A first record at address 0 matches the zero NextAddress and
                        // does not trigger it.
                        if (hexInfo.Address != hexInfo.NextAddress)
                        {
                            // End of this batch.
                            _bootloaderCommunication.SendProgramCompleteRequest();
                            _bootloaderCommunication.ReceiveProgramCompleteRequest();
                            hexInfo.NextAddress = hexInfo.Address;
                        }

                        _bootloaderCommunication.SendProgramFlashRequest(programData, hexInfo.Address);
                        status = _bootloaderCommunication.ReceiveProgramFlashRequest();
                        if (!status)
                        {
                            // Failed to receive acknowledgement.
                            return false;
                        }

                        // Example: 16 bytes at 0x100 leave NextAddress at 0x110, so a following
                        // record at 0x110 joins the same batch.
                        hexInfo.NextAddress += (UInt32)(programData.Length);
                        break;

                    // The segment value is big-endian in the two data bytes and scaled by 16; for
                    // example 0x12, 0x34 give 0x1234 * 16 = 0x12340. At least two data bytes are
                    // needed.
                    case hexExtSegRecord:
                        // Segment address selection.
                        hexInfo.ExtSegAddress = (UInt32)((programData[0] << 12) + (programData[1] << 4));
                        hexInfo.ExtLinAddress = 0;
                        break;

                    // The two data bytes give the upper 16 bits; for example 0x00, 0x20 give
                    // 0x00200000, which is 2 MiB and makes ProgramFlash stop before any later
                    // record is written.
                    case hexExtLinRecord:
                        // Linear address selection.
                        hexInfo.ExtLinAddress = (UInt32)((programData[0] << 24) + (programData[1] << 16));
                        hexInfo.ExtSegAddress = 0;
                        break;

                    // End records normally carry no data, so the send is skipped; both bases are
                    // reset so any later record starts from zero again.
                    case hexEndRecord:
                        // Send any remaining data - have to do this because we don't know when we are logically at an
                        // end.
                        if (programData.Length > 0)
                        {
                            _bootloaderCommunication.SendProgramFlashRequest(programData, hexInfo.Address);
                            status = _bootloaderCommunication.ReceiveProgramFlashRequest();
                            if (!status)
                            {
                                // Failed to receive acknowledgement.
                                return false;
                            }
                        }
                        hexInfo.ExtSegAddress = 0;
                        hexInfo.ExtLinAddress = 0;
                        break;

                    // Unknown types, and type 5 start linear address, land here and reset both
                    // bases, so a following data record is placed without a base.
                    default:
                        hexInfo.ExtSegAddress = 0;
                        hexInfo.ExtLinAddress = 0;
                        // Unknown - ignore it.
                        break;
                }

                // The result is decided apart from the handling above: the listed types, type 5
                // included, succeed, while any other type returns false and ends ProgramFlash's
                // loop with PROGRAM_FAILED.
                switch (dataType)
                {
                    case hexDataRecord:
                    case hexExtSegRecord:
                    case hexExtLinRecord:
                    case hexEndRecord:
                    case hexStartLinRecord:
                        return true;
                    default:
                        return false;
                }
            }

            // A too-short record fails without changing the address state.
            return false;
        } // ProgramOneRecord

        // ===============================================================
        private bool VerifyOneRecord(byte[] hexRecord, ref ProgrammingAddress hexInfo)
        {
            byte[] programData;

            // Parses and checks each record exactly as ProgramOneRecord does, so both passes see
            // the same addresses; only the data handling differs.
            if (hexRecord.Length >= 5)
            {
                byte dataLen = hexRecord[0];
                byte dataType = hexRecord[3];

                programData = new byte[dataLen];

                Array.Copy(hexRecord, 4, programData, 0, dataLen);

                byte checkSum = 0;
                for (int i = 0; i < (dataLen + 5); i++)
                {
                    checkSum += hexRecord[i];
                }

                if (checkSum != 0)
                {
                    return false; // Checksum failure
                }

                const int hexDataRecord = 0;
                const int hexEndRecord = 1;
                const int hexExtSegRecord = 2;
                const int hexExtLinRecord = 4;
                const int hexStartLinRecord = 5;

                switch (dataType)
                {
                    case hexDataRecord:
                        // Flash data.
                        hexInfo.Address = ((UInt32)(hexRecord[1] << 8)) + hexRecord[2];
                        hexInfo.Address += hexInfo.ExtLinAddress + hexInfo.ExtSegAddress;
                        // Each data record is read back on its own at its own address, so
                        // NextAddress only tracks this record and no batching happens.
                        hexInfo.NextAddress = hexInfo.Address;

                        // Sized to the record's data; ReceiveReadFlashRequest fills it by
                        // reference and the bytes are compared one to one with the file.
                        byte[] readData = new byte[programData.Length];

                        // The length is cast to a byte, which matches the record's one-byte length
                        // field. A failed read request or reply fails the record.
                        if (_bootloaderCommunication.SendReadFlashRequest(hexInfo.Address, (byte)programData.Length))
                        {
                            if (_bootloaderCommunication.ReceiveReadFlashRequest(ref readData))
                            {
                                // Verify the data.
                                for (int i = 0; i < programData.Length; i++)
                                {
                                    if (programData[i] != readData[i])
                                    {
                                        // The data doesn't match what was programmed.
                                        // The fact that this came back at all is a good sign though.
                                        return false;
                                    }
                                }
                            }
                            else
                            {
                                return false;
                            }
                        }
                        else
                        {
                            return false;
                        }

                        hexInfo.NextAddress += (UInt32)(programData.Length);
                        break;

                    case hexExtSegRecord:
                        // Segment address selection.
                        hexInfo.ExtSegAddress = (UInt32)((programData[0] << 12) + (programData[1] << 4));
                        hexInfo.ExtLinAddress = 0;
                        break;

                    case hexExtLinRecord:
                        // Linear address selection.
                        hexInfo.ExtLinAddress = (UInt32)((programData[0] << 24) + (programData[1] << 16));
                        hexInfo.ExtSegAddress = 0;
                        break;

                    // A non-empty end record is read back at the current Address and compared like
                    // data; both bases are then reset.
                    case hexEndRecord:
                        // Send any remaining data - have to do this because we don't know when we are logically at an
                        // end.
                        if (programData.Length > 0)
                        {
                            byte[] readEndData = new byte[programData.Length];

                            if (_bootloaderCommunication.SendReadFlashRequest(hexInfo.Address, (byte)programData.Length))
                            {
                                if (_bootloaderCommunication.ReceiveReadFlashRequest(ref readEndData))
                                {
                                    // Verify the data.
                                    for (int i = 0; i < programData.Length; i++)
                                    {
                                        if (programData[i] != readEndData[i])
                                        {
                                            // The data doesn't match what was programmed.
                                            // The fact that this came back at all is a good sign though.
                                            return false;
                                        }
                                    }
                                }
                            }
                        }

                        hexInfo.ExtSegAddress = 0;
                        hexInfo.ExtLinAddress = 0;
                        break;

                    default:
                        hexInfo.ExtSegAddress = 0;
                        hexInfo.ExtLinAddress = 0;
                        // Unknown - ignore it.
                        break;
                }

                // Same result rule as ProgramOneRecord: the listed types pass and any other type
                // fails verification.
                switch (dataType)
                {
                    case hexDataRecord:
                    case hexExtSegRecord:
                    case hexExtLinRecord:
                    case hexEndRecord:
                    case hexStartLinRecord:
                        return true;
                    default:
                        return false;
                }
            }

            return false;
        } // VerifyOneRecord

    } // FirmwareProgrammer
}
