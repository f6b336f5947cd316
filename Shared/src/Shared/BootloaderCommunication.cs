/*
 * Sets out the transport-independent operations a host uses with a device bootloader: discovery,
 * opening and closing a link, ping, erase, programming, flash and CRC read-back, signing, starting
 * the application and reading the bootloader version. Most operations are split into a Send member
 * and a matching Receive member. Abstract members must be implemented by every subclass. The
 * virtual ones throw NotSupportedException unless overridden, so a caller may use them only on a
 * subclass that overrides them.
 */
using System.Collections.Generic;

namespace Shared
{
    public abstract class BootloaderCommunication
    {
        public abstract bool DoDiscovery();
        public abstract bool Open();
        public abstract void Close();
        public abstract bool Connected();
        public abstract bool Ping();

        // Program Flash Area
        public virtual void SendProgramFlashRequest(List<byte[]> data) => throw new System.NotSupportedException();
        /// <summary>
        /// Unlike the list overload, this one takes a single record with its target address and
        /// reports success.
        /// </summary>
        public virtual bool SendProgramFlashRequest(byte[] hexRecord, uint address) => throw new System.NotSupportedException();
        public abstract bool ReceiveProgramFlashRequest();

        // Read Flash Area
        public virtual bool SendReadFlashRequest(uint address, byte size) => throw new System.NotSupportedException();
        /// <summary>
        /// flashData is passed by ref, so an override can replace the caller's array rather than
        /// only fill it.
        /// </summary>
        public virtual bool ReceiveReadFlashRequest(ref byte[] flashData) => throw new System.NotSupportedException();

        // Program Complete
        public virtual bool SendProgramCompleteRequest() => throw new System.NotSupportedException();
        public virtual bool ReceiveProgramCompleteRequest() => throw new System.NotSupportedException();

        // Read CRC
        public virtual void SendReadCrcRequest(uint startAddress, uint lebngth, uint crc) => throw new System.NotSupportedException();
        public virtual bool ReceiveReadCrcRequest(ref byte[] data) => throw new System.NotSupportedException();

        public abstract bool SendEraseFlashRequest();
        public abstract bool ReceiveEraseFlashRequest();
        public virtual bool SignFlash() => throw new System.NotSupportedException();
        public abstract bool StartApplication();
        /// <summary>
        /// The version bytes come back through the ref array, while the bool carries the outcome.
        /// </summary>
        public abstract bool GetBootloaderVersion(ref byte[] response);
        public abstract int BufferSize();
    }
}
