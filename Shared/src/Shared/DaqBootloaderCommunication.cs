/*
 * Sends bootloader commands over USB HID to one processor of the scanner and checks the replies.
 * The processor and its HID product string are fixed in the constructor. DoDiscovery or Open must
 * find the device before any request can reach it. Each operation is a pair: a Send method writes
 * one report, and its Receive method reads one report into a fresh message of the same kind, which
 * is accepted only if its Success check passes. Ping, SignFlash and GetBootloaderVersion wrap
 * these pairs and skip the read when the write fails.
 */
using System;
using Shared.DaqMessages;
using Shared.Utils;

namespace Shared
{
    /// <summary>
    /// HID bootloader transport for one processor. The product string picks the 4550 bootloader
    /// device or the 8621 device. Every message is built with the flag for the 8621 layout.
    /// </summary>
    internal class DaqBootloaderCommunication:BootloaderCommunication
    {
        private const string MANUFACTURER = "TALTARIA Technologies";
        private const string PRODUCT_4550 = "RFScanner Bootloader";
        private const string PRODUCT_8621 = "RFScanner";

        /// <summary>
        /// Packed bootloader version, exposed through Version. It stays 0 until a version read
        /// succeeds.
        /// </summary>
        private ushort _version;
        private readonly DeviceProcessor _processor;
        private readonly DaqUsbHidCommunication _usbHidCommunication;

        public ushort Version { get => _version;}

        public DaqBootloaderCommunication(DeviceProcessor processor)
        {
            _processor = processor;
            _version = 0;
            // Only PIC18F4550 gets the bootloader product string. Any other processor value, not
            // just PIC18F8621, is looked up under the other product string.
            if (_processor == DeviceProcessor.PIC18F4550)
                _usbHidCommunication = new DaqUsbHidCommunication(MANUFACTURER, PRODUCT_4550);
            else
                _usbHidCommunication = new DaqUsbHidCommunication(MANUFACTURER, PRODUCT_8621);
        }

        public override bool DoDiscovery()
        {
            // Each call searches for the device again, so calling Open after Close looks the
            // device up afresh.
            _usbHidCommunication.FindTargetDevice();
            return _usbHidCommunication.IsDeviceAttached;
        }

        public override bool Connected()
        {
            // Only reports the last attach state and never searches. It stays false until
            // DoDiscovery or Open has found the device.
            return _usbHidCommunication.IsDeviceAttached;
        }

        public override bool Open()
        {
            return DoDiscovery();
        }

        public override void Close()
        {
            // Only detaches. A later Open has to find the device again before requests can be
            // sent.
            _usbHidCommunication.DetachDevice();
        }


        public override bool Ping()
        {
            var result = SendPingRequest();

            if (result)
            {
                // The reply is read only when the request was written. A failed write returns
                // false without attempting a read.
                result = ReceivePingRequest();
            }

            return result;
        }

        public override bool SendProgramFlashRequest(byte[] hexRecord, uint address)
        {
            // Address, size and data go into one report, so each flash record is sent as a single
            // HID write.
            var outputReport = new ProgramDeviceMsg(_processor == DeviceProcessor.PIC18F8621);
            outputReport.Address = address;
            // Size is cast to a byte, so each record must fit in BufferSize (58 bytes). Anything
            // longer would wrap.
            outputReport.Size = (byte)hexRecord.Length;
            outputReport.SetData(hexRecord);

            return _usbHidCommunication.WriteToDevice(outputReport.Contents);
        }

        public override bool ReceiveProgramFlashRequest()
        {
            var inputReport = new ProgramDeviceMsg(_processor == DeviceProcessor.PIC18F8621);

            // The && short-circuits, so Success is checked only on a report that was actually
            // read. A read failure returns false without inspecting the message.
            return _usbHidCommunication.ReadFromDevice(ref inputReport.Contents) && inputReport.Success();

        }

        public override bool SendReadFlashRequest(uint address, byte size)
        {
            var outputReport = new ReadDataMsg(_processor == DeviceProcessor.PIC18F8621);
            outputReport.Address = address;
            // Size is the number of flash bytes the bootloader is asked to return, starting at
            // address.
            outputReport.Size = size;

            return _usbHidCommunication.WriteToDevice(outputReport.Contents);

        }

        public override bool ReceiveReadFlashRequest(ref byte[] flashData)
        {
            var inputReport = new ReadDataMsg(_processor == DeviceProcessor.PIC18F8621);
            var success = _usbHidCommunication.ReadFromDevice(ref inputReport.Contents) && inputReport.Success();
            if (success)
            {
                // On failure flashData is left exactly as the caller passed it, so callers must
                // check the return value before using it.
                inputReport.GetData(ref flashData);
            }
            return success;
        }

        public override bool SendProgramCompleteRequest()
        {
            var outputReport = new ProgramCompleteMsg(_processor == DeviceProcessor.PIC18F8621);

            return _usbHidCommunication.WriteToDevice(outputReport.Contents);
        }

        public override bool ReceiveProgramCompleteRequest()
        {
            var inputReport = new ProgramCompleteMsg(_processor == DeviceProcessor.PIC18F8621);

            return _usbHidCommunication.ReadFromDevice(ref inputReport.Contents) && inputReport.Success();
        }

        public override bool SendEraseFlashRequest()
        {
            var outputReport = new EraseFlashMsg(_processor == DeviceProcessor.PIC18F8621);

            return _usbHidCommunication.WriteToDevice(outputReport.Contents);
        }

        public override bool ReceiveEraseFlashRequest()
        {
            var inputReport = new EraseFlashMsg(_processor == DeviceProcessor.PIC18F8621);

            return _usbHidCommunication.ReadFromDevice(ref inputReport.Contents) && inputReport.Success();
        }

        /// <summary>
        /// Sends the reset only and does not wait for a reply, since the device restarts into the
        /// application.
        /// </summary>
        public override bool StartApplication()
        {
            var outputReport = new ResetMsg(_processor == DeviceProcessor.PIC18F8621);

            return _usbHidCommunication.WriteToDevice(outputReport.Contents);
        }

        public override bool SignFlash()
        {
            var result = SendSignRequest();

            if (result)
            {
                // Uses the same send-then-read pattern as Ping. The sign reply is read only after
                // the request was written.
                result = ReceiveSingnRequest();
            }

            return result;
        }

        public override int BufferSize()
        {
            // All messages built here share this data block size. It is also the largest record
            // that one SendProgramFlashRequest report can carry.
            return DaqMessage.DATA_BLOCK_SIZE;
        }
        #region Private Methods

        /// <summary>
        /// The response has 3 bytes. Index 0 stays 0, and indexes 1 and 2 hold major and minor.
        /// Version packs them as major in the high byte and minor in the low byte, so 2.5 gives
        /// 0x0205.
        /// </summary>
        public override bool GetBootloaderVersion(ref byte[] response)
        {
            var result = SendReadBootloaderVersionRequest();

            if (result)
            {
                result = ReceiveBootloaderVersionRequest(ref response);
            }

            return result;
        }

        private bool SendReadBootloaderVersionRequest()
        {
            var output = new FirmwareVersionMsg(_processor == DeviceProcessor.PIC18F8621);

            return _usbHidCommunication.WriteToDevice(output.Contents);
        }
        private bool ReceiveBootloaderVersionRequest(ref byte[] response)
        {
            // Version is cleared first, so a failed read leaves it at 0 and not at a stale value.
            _version = 0;
            var input = new FirmwareVersionMsg(_processor == DeviceProcessor.PIC18F8621);

            var success = _usbHidCommunication.ReadFromDevice(ref input.Contents) && input.Success();
            if (success)
            {
                // A new 3-byte array replaces whatever buffer the caller passed in, but only on
                // success. On failure response is left untouched.
                response = new byte[3];
                response[1] = input.BootloaderMajor;
                response[2] = input.BootloaderMinor;
                // The masks keep minor in bits 0 to 7 and major in bits 8 to 15 of the packed
                // value.
                _version = (ushort)(response[2] & 0xFF);
                _version |= (ushort)((response[1] << 8) & 0xFF00);
            }

            return success;
        }

        private bool SendPingRequest()
        {
            var outputReport = new PingMsg(_processor == DeviceProcessor.PIC18F8621);

            // The four discovery code bytes go in data positions 0 to 3 and the protocol version
            // goes in position 4. The reply is checked against the same version.
            outputReport.Data(0) = Comm.DISCOVERY_CODE_ARRAY[0];
            outputReport.Data(1) = Comm.DISCOVERY_CODE_ARRAY[1];
            outputReport.Data(2) = Comm.DISCOVERY_CODE_ARRAY[2];
            outputReport.Data(3) = Comm.DISCOVERY_CODE_ARRAY[3];
            outputReport.Data(4) = Comm.DISCOVERY_VERSION;

            return _usbHidCommunication.WriteToDevice(outputReport.Contents);
        }

        private bool ReceivePingRequest()
        {
            var inputReport = new PingMsg(_processor == DeviceProcessor.PIC18F8621);

            // The reply must pass Success, echo the discovery version at data index 4, and carry
            // the expected response code. That code is read as a 32-bit value at Contents offset 2
            // in machine byte order. Any mismatch makes Ping return false.
            return (_usbHidCommunication.ReadFromDevice(ref inputReport.Contents) && inputReport.Success() &&
                (inputReport.Data(4) == Comm.DISCOVERY_VERSION) &&
                (BitConverter.ToUInt32(inputReport.Contents, 2) == Comm.DISCOVERY_CODE_RESPONSE));
        }

        private bool SendSignRequest()
        {
            var outputReport = new SignMsg(_processor == DeviceProcessor.PIC18F8621);

            return _usbHidCommunication.WriteToDevice(outputReport.Contents);
        }

        private bool ReceiveSingnRequest()
        {
            var inputReport = new SignMsg(_processor == DeviceProcessor.PIC18F8621);

            // Only the Success check matters for the sign reply. No data is read from it.
            return _usbHidCommunication.ReadFromDevice(ref inputReport.Contents) && inputReport.Success();
        }

        #endregion
    }
}
