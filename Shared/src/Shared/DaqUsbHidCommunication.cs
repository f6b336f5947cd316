/*
 * Binds the USB HID transport to one fixed vendor and product ID pair, passing the manufacturer
 * and product strings and 1000 to the base constructor. It exposes the base class's raw report
 * write, single report read and detach as public methods.
 */
using Shared.Utils;
using UsbLibrary;

namespace Shared
{
    public class DaqUsbHidCommunication:UsbHidCommunication
    {
        private const int VID = 0x04D8;
        private const int PID = 0x003C;

        public DaqUsbHidCommunication(string manufacturere, string product) : base(VID, PID, manufacturere, product, 1000)
        {
        }
        ~DaqUsbHidCommunication()
        {
        }

        public bool WriteToDevice(byte[] outputReportBuffer)
        {
            return WriteRawReportToDevice(outputReportBuffer);
        }
        public bool ReadFromDevice(ref byte[] inputReportBuffer)
        {
            return ReadSingleReportFromDevice(ref inputReportBuffer);
        }

        public void DetachDevice()
        {
            DetachUsbDevice();
        }
    }
}
