/*
 * Constants shared by discovery and bootloader code: the discovery code as an integer and as four
 * bytes, the expected reply code, a version byte, and default ports and address.
 */
namespace Shared
{
    public class Comm
    {
        public static readonly int DISCOVERY_CODE = 1497973553;                 // "1CIY" 
        public static readonly byte[] DISCOVERY_CODE_ARRAY = new byte[] { (byte)'1', (byte)'C', (byte)'I', (byte)'Y' };
        public static readonly int DISCOVERY_CODE_RESPONSE = 826493273;         // "YIC1" 
        public static readonly byte DISCOVERY_VERSION = 0x01;
        public const int DefaultTcpPort = 9760;
        public const string DefaultIPAddress = "192.168.1.19";
        public const int DefaultUdpPort = 9761;
    }
}
