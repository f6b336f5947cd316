/*
 * Plain mutable field holder that Daq passes by ref to the version queries, then reads for status,
 * scanner type and display text.
 */
using System;

namespace Shared
{
    public class VersionInfo
    {
        public byte VersionFrom;
        public byte ApplicationMajor;
        public byte ApplicationMinor;
        public byte BootloaderMajor;
        public byte BootloaderMinor;
        public UInt32 SignatureValue;
        public UInt16 ScannerType;
        public byte CPLDMajor;
        public byte CPLDMinor;
    }
}
