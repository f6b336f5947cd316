// Stand-in for the licence cipher, which can't be had: it refuses, so no licence is ever read
// or made.
using System;

namespace Shared
{
    internal class Crypt
    {
        public void SetPasswd()
        {
        }

        public void DecryptBuffer(byte[] source, ref byte[] dest)
        {
            throw new NotSupportedException("The licence cipher is not available.");
        }

        public void EncryptBuffer(byte[] source, ref byte[] dest)
        {
            throw new NotSupportedException("The licence cipher is not available.");
        }
    }
}
