using System.Collections.Generic;

namespace Shared
{
    /// <summary>
    /// Firmware-update link to a device bootloader; Send methods issue a request and the matching
    /// Receive methods read its reply.
    /// </summary>
    public abstract class BootloaderCommunication
    {
        public abstract bool DoDiscovery();
        public abstract bool Open();
        public abstract void Close();
        public abstract bool Connected();
        public abstract bool Ping();

        // Program Flash Area
        public abstract void SendProgramFlashRequest(List<byte[]> data);
        /// <summary>
        /// Sends one hex record to be written at the given address; the result reports whether
        /// sending succeeded.
        /// </summary>
        public abstract bool SendProgramFlashRequest(byte[] hexRecord, uint address);
        public abstract bool ReceiveProgramFlashRequest();

        // Read Flash Area
        public abstract bool SendReadFlashRequest(uint address, byte size);
        /// <summary>
        /// Fills flashData through the ref parameter with the data read back after
        /// SendReadFlashRequest.
        /// </summary>
        public abstract bool ReceiveReadFlashRequest(ref byte[] flashData);

        // Program Complete
        public abstract bool SendProgramCompleteRequest();
        public abstract bool ReceiveProgramCompleteRequest();

        // Read CRC
        public abstract void SendReadCrcRequest(uint startAddress, uint lebngth, uint crc);
        /// <summary>
        /// Reply to SendReadCrcRequest is returned through the ref array.
        /// </summary>
        public abstract bool ReceiveReadCrcRequest(ref byte[] data);

        public abstract bool SendEraseFlashRequest();
        public abstract bool ReceiveEraseFlashRequest();
        public abstract bool SignFlash();
        public abstract bool StartApplication();
        public abstract bool GetBootloaderVersion(ref byte[] response);
        /// <summary>
        /// Size of the transfer buffer the implementation works with.
        /// </summary>
        public abstract int BufferSize();
    }
}
