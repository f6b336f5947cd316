/*
 * Builds a "Get License" request whose four size bytes at offsets 4–7 are zeroed before the
 * checksum is set. It reads those bytes back as a little-endian size that covers the license
 * payload starting at offset 8 plus a trailing four-byte CRC. License and LicenseCRC both check
 * the size through LicenseSize, so neither can read past the buffer.
 */
using System;
using System.IO;

namespace Shared.ControllerMessages
{
    public class LicenseGetMsg : Msg
    {
        public LicenseGetMsg()
        {
            Init("Get License", 10, 54);
            _msgBuffer[4] = (byte)0;
            _msgBuffer[5] = (byte)0;
            _msgBuffer[6] = (byte)0;
            _msgBuffer[7] = (byte)0;
            SetChecksum();
        }

        private int LicenseSize()
        {
            // Little-endian: bytes 0A 00 00 00 give 10. The size must be at least 4 to hold the
            // CRC and must fit after the 8 header bytes.
            int licenseSize = (_msgBuffer[4] | (_msgBuffer[5] << 8) | (_msgBuffer[6] << 16) | (_msgBuffer[7] << 24));
            if (licenseSize < 4 || licenseSize > _msgBuffer.Length - 8)
            {
                throw new InvalidDataException("License size does not match the message length.");
            }
            return licenseSize;
        }

        public byte[] License()
        {
            int licenseSize = LicenseSize();
            byte[] licenceBuffer = new byte[licenseSize - 4];
            // With size 10, the license is bytes 8–13 (six bytes) and the CRC is bytes 14–17.
            Array.Copy(_msgBuffer, 8, licenceBuffer, 0, licenseSize - 4);
            return licenceBuffer;
        }

        public UInt32 LicenseCRC()
        {
            int licenseSize = LicenseSize();
            return (UInt32)(_msgBuffer[8 + licenseSize - 4] | (_msgBuffer[8 + licenseSize - 3] << 8) | (_msgBuffer[8 + licenseSize - 2] << 16) | (_msgBuffer[8 + licenseSize - 1] << 24));
        }
    }
}
