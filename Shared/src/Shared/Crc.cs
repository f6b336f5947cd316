namespace Shared
{
    /// <summary>
    /// CRC-32 (polynomial 0x04C11DB7, MSB first, initial value and final XOR 0xFFFFFFFF) used by
    /// the bootloader messages and the firmware image.
    /// </summary>
    internal static class Crc
    {
        public const int CRC32_SIZE = 4;

        /// <summary>
        /// CRC of length bytes of data starting at start.
        /// </summary>
        public static uint CalculateCrc32(ref byte[] data, uint start, uint length)
        {
            uint crc = 0xFFFFFFFF;
            for (uint i = start; i < start + length; i++)
            {
                crc ^= (uint)data[i] << 24;
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 0x80000000) != 0 ? (crc << 1) ^ 0x04C11DB7 : crc << 1;
                }
            }
            return crc ^ 0xFFFFFFFF;
        }
    }
}
