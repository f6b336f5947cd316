// Stand-in for UsbLibrary.UsbHidCommunication (the USB HID library, which cannot be had here) and,
// behind it, the RF scanner itself: one attached unit of scanner type 1000 (24 x 16 probes). It
// answers the program's 65-byte reports (byte 0 report id, byte 1 command, little-endian payload
// from byte 2); every reply is queued in order and fetched with ReadSingleReportFromDevice. The
// unit's files (unit info, licence, configuration) live in memory: it holds no licence until one is
// written, and its configuration ZIP is built in code with zero corrections. Scan words are computed
// from the configured frequency and each probe's position (the near field of a small loop above the
// board centre). UsbEvent is never raised. The unit starts plugged in unless the environment
// variable RFS_ATTACHED is 0 at start (RFS_ATTACHED=0: no scanner); a test may set Attached too.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Threading;

namespace UsbLibrary
{
    public class UsbHidCommunication : IDisposable
    {
        /// <summary>
        /// Whether the scanner is plugged in: false at start when RFS_ATTACHED is 0, else true. A test
        /// may change it; no UsbEvent follows.
        /// </summary>
        public static bool Attached = Environment.GetEnvironmentVariable("RFS_ATTACHED") != "0";

        private const int ReportSize = 65;
        private const int UnitVid = 0x04D8;
        private const int UnitPid = 0x003C;
        private const string UnitProduct = "RFScanner";
        private const ushort ScannerType = 1000;
        private const int Rows = 24;
        private const int Columns = 16;
        private const int RefAntennas = 5;
        private const double PitchMm = 10;
        private const double LoopHeightMm = 15;
        private const int FrequencyStartMhz = 300;
        private const int FrequencyEndMhz = 6100;
        private const int FrequencyStepMhz = 100;
        private const ushort PhaseMax = 3688;
        private const uint MaxFileLength = 0x100000;

        private const byte ReadInfo = 0x0C;
        private const byte PassThrough = 100;
        private const byte StartReadLicense = 0x0E;
        private const byte StartReadConfiguration = 0x0F;
        private const byte ReadFile = 0x10;
        private const byte StartWriteLicense = 0x11;
        private const byte StartWriteConfiguration = 0x12;
        private const byte WriteFile = 0x13;
        private const byte ScanConfiguration = 0x15;
        private const byte ScanStart = 0x16;
        private const byte ScanResult = 0x18;
        private const byte GetProbeMeasurements = 0x19;
        private const byte StartReadUnitInfo = 0x1A;
        private const byte StartWriteUnitInfo = 0x1B;

        // The one unit, shared by every handle opened on it. Files are keyed by their start-read code.
        private static readonly object _unit = new object();
        private static readonly Dictionary<byte, byte[]> _files = new Dictionary<byte, byte[]>
        {
            { StartReadUnitInfo, NewUnitInfo(1000421) }
        };
        private static long _frequencyHz = 300000000;
        private static byte _referenceAntenna;
        private static byte[] _readFile;
        private static int _readPosition;
        private static byte _writeFile;
        private static int _writeLength;
        private static MemoryStream _written;

        private readonly Queue<byte[]> _replies = new Queue<byte[]>();
        private readonly int _vid;
        private readonly int _pid;
        private readonly string _product;
        private readonly int _timeoutMs;
        private bool _found;

        public UsbHidCommunication(int vid, int pid, string manufacturer, string product, int timeoutMs)
        {
            _vid = vid;
            _pid = pid;
            _product = product;
            _timeoutMs = timeoutMs;
        }

        public event EventHandler UsbEvent
        {
            add { }
            remove { }
        }

        public bool IsDeviceAttached => _found && Attached;

        public void FindTargetDevice()
        {
            _found = Attached && _vid == UnitVid && _pid == UnitPid && _product == UnitProduct;
        }

        public bool RegisterForDeviceNotifications() => true;

        public void DetachUsbDevice()
        {
            _found = false;
            lock (_replies)
            {
                _replies.Clear();
            }
        }

        public void Dispose() => DetachUsbDevice();

        protected bool WriteRawReportToDevice(byte[] outputReportBuffer)
        {
            if (!IsDeviceAttached)
                return false;
            List<byte[]> replies;
            lock (_unit)
            {
                replies = Answer(outputReportBuffer);
            }
            lock (_replies)
            {
                replies.ForEach(_replies.Enqueue);
                Monitor.PulseAll(_replies);
            }
            return true;
        }

        /// <summary>
        /// Copies the next queued reply into the caller's buffer, or returns false after the time-out.
        /// </summary>
        protected bool ReadSingleReportFromDevice(ref byte[] inputReportBuffer)
        {
            lock (_replies)
            {
                if (_replies.Count == 0)
                    Monitor.Wait(_replies, _timeoutMs);
                if (_replies.Count == 0 || !IsDeviceAttached)
                    return false;
                var reply = _replies.Dequeue();
                Array.Copy(reply, inputReportBuffer, Math.Min(reply.Length, inputReportBuffer.Length));
                return true;
            }
        }

        private static List<byte[]> Answer(byte[] report)
        {
            var replies = new List<byte[]>();
            byte command = report[1];
            switch (command)
            {
                case ReadInfo:
                case ReadInfo + PassThrough:
                    {
                        // [2] from (0 = this processor, 1 = the one behind it), [3..4] application minor/major,
                        // [5..6] bootloader minor/major, [7..10] signature, [11..12] type, [13..14] CPLD minor/major.
                        var reply = NewReport(command);
                        bool second = command != ReadInfo;
                        reply[2] = (byte)(second ? 1 : 0);
                        reply[3] = (byte)(second ? 3 : 2);
                        reply[4] = 1;
                        reply[5] = 0;
                        reply[6] = 1;
                        PutU32(reply, 7, 0x5AA5C33C);
                        PutU16(reply, 11, ScannerType);
                        reply[13] = (byte)(second ? 2 : 0);
                        reply[14] = (byte)(second ? 1 : 0);
                        replies.Add(reply);
                        break;
                    }
                case StartReadUnitInfo:
                case StartReadLicense:
                case StartReadConfiguration:
                    {
                        if (command == StartReadConfiguration && !_files.ContainsKey(command))
                            _files[command] = NewConfiguration(BitConverter.ToUInt32(_files[StartReadUnitInfo], 4));
                        _files.TryGetValue(command, out _readFile);
                        _readPosition = 0;
                        // A file the unit does not hold is a failed read: the reply does not echo the command.
                        var reply = NewReport(_readFile == null ? (byte)0 : command);
                        if (_readFile != null)
                        {
                            PutU32(reply, 2, (uint)_readFile.Length);
                            PutU32(reply, 6, MaxFileLength);
                        }
                        replies.Add(reply);
                        break;
                    }
                case ReadFile:
                    if (_readFile != null && _readPosition < _readFile.Length)
                    {
                        var reply = NewReport(command);
                        int length = Math.Min(62, _readFile.Length - _readPosition);
                        reply[2] = (byte)length;
                        Array.Copy(_readFile, _readPosition, reply, 3, length);
                        _readPosition += length;
                        replies.Add(reply);
                    }
                    break;
                case StartWriteUnitInfo:
                case StartWriteLicense:
                case StartWriteConfiguration:
                    _writeFile = command == StartWriteUnitInfo ? StartReadUnitInfo : (byte)(command - 3);
                    _writeLength = BitConverter.ToInt32(report, 2);
                    _written = new MemoryStream();
                    replies.Add(Echo(report));
                    break;
                case WriteFile:
                    if (_written != null)
                    {
                        _written.Write(report, 3, report[2]);
                        if (_written.Length >= _writeLength)
                        {
                            // The host sends a 4-byte length before the data and reads the data back bare.
                            var data = _written.ToArray();
                            _files[_writeFile] = new byte[data.Length - 4];
                            Array.Copy(data, 4, _files[_writeFile], 0, data.Length - 4);
                            _written = null;
                        }
                        replies.Add(Echo(report));
                    }
                    break;
                case ScanConfiguration:
                    {
                        // [2..5] frequency / 100 kHz, [10] reference antenna (100 = automatic: the first one).
                        _frequencyHz = BitConverter.ToInt32(report, 2) * 100000L;
                        _referenceAntenna = report[10] == 100 ? (byte)0 : report[10];
                        var reply = Echo(report);
                        reply[10] = _referenceAntenna;
                        replies.Add(reply);
                        break;
                    }
                case ScanStart:
                    // Probes in row-major order, at most six to a packet: [2] count, then 10 bytes each.
                    for (int first = 0; first < Rows * Columns; first += 6)
                    {
                        var packet = NewReport(ScanResult);
                        int count = Math.Min(6, Rows * Columns - first);
                        packet[2] = (byte)count;
                        for (int k = 0; k < count; k++)
                            PutProbe(packet, 3 + 10 * k, (first + k) / Columns, (first + k) % Columns);
                        replies.Add(packet);
                    }
                    break;
                case GetProbeMeasurements:
                    {
                        var reply = Echo(report);
                        PutProbe(reply, 4, report[2], report[3]);
                        replies.Add(reply);
                        break;
                    }
            }
            return replies;
        }

        /// <summary>
        /// Writes one probe's five words: amplitude, RMS, phase 90, phase 00 and reference amplitude.
        /// </summary>
        private static void PutProbe(byte[] packet, int offset, int row, int column)
        {
            double gigahertz = _frequencyHz / 1e9;
            double x = (column - (Columns - 1) / 2.0) * PitchMm;
            double y = (row - (Rows - 1) / 2.0) * PitchMm;
            double r2 = x * x + y * y + LoopHeightMm * LoopHeightMm;
            // Horizontal field of a small loop (a vertical magnetic dipole) above the board centre,
            // relative to its height: Hx on probes with (row + column) even, Hy on the others.
            double field = 3 * Math.Pow(LoopHeightMm, 4) * ((row + column) % 2 == 0 ? x : y) / Math.Pow(r2, 2.5);
            // The probe's voltage grows with frequency; 1e-3 is the noise floor.
            double dBuV = 85 + 20 * Math.Log10(gigahertz * Math.Sqrt(field * field + 1e-6));
            // The lobe's sign, delayed by the travel from the loop (c in mm/s).
            double phase = Wrap((field < 0 ? 180 : 0) - 360 * Math.Sqrt(r2) * _frequencyHz / 299792458e3);
            double reference = 70 + 20 * Math.Log10(gigahertz) - 2 * _referenceAntenna;

            PutU16(packet, offset, Adc(dBuV, 0.0244));
            PutU16(packet, offset + 2, Adc(dBuV - 3, 0.01464));
            PutU16(packet, offset + 4, PhaseAdc(Wrap(phase + 90)));
            PutU16(packet, offset + 6, PhaseAdc(phase));
            PutU16(packet, offset + 8, Adc(reference, 0.0244));
        }

        // 12-bit detector word, no attenuation: dBuV = 12 + slope x ADC.
        private static ushort Adc(double dBuV, double slope) => (ushort)Math.Max(0, Math.Min(4095, Math.Round((dBuV - 12) / slope)));

        // Phase detector word: degrees = 180 - 0.0488 x ADC for |angle|; the 90 channel gives the sign.
        private static ushort PhaseAdc(double degrees) => (ushort)Math.Min(PhaseMax, Math.Round((180 - Math.Abs(degrees)) / 0.0488));

        private static double Wrap(double degrees) => degrees - 360 * Math.Round(degrees / 360);

        private static byte[] NewUnitInfo(uint eid)
        {
            var text = System.Text.Encoding.ASCII.GetBytes($"Scanner type {ScannerType}, {Rows} x {Columns} probes, unit {eid}");
            var info = new byte[8 + text.Length];
            PutU32(info, 0, 1380340481);
            PutU32(info, 4, eid);
            text.CopyTo(info, 8);
            return info;
        }

        /// <summary>
        /// The calibration ZIP: four tables sharing one frequency grid (MHz), all corrections zero.
        /// </summary>
        private static byte[] NewConfiguration(uint eid)
        {
            int frequencies = (FrequencyEndMhz - FrequencyStartMhz) / FrequencyStepMhz + 1;
            using (var stream = new MemoryStream())
            {
                using (var zip = new ZipArchive(stream, ZipArchiveMode.Create, true))
                {
                    // DAQ: 5 x 4 floats a frequency (amplitude, reference, RMS, phase 00, phase 90 for 4 attenuations).
                    AddTable(zip, "ConfigurationA.data", eid, 5, 4, frequencies * 20 * sizeof(float));
                    // Board: 5 floats a frequency, antenna and probe.
                    AddTable(zip, "ConfigurationB.data", eid, 5, 1, frequencies * 5 * RefAntennas * Rows * Columns * sizeof(float));
                    AddTable(zip, "ConfigurationBK.data", eid, 1, 1, frequencies * sizeof(double));
                    AddTable(zip, "ConfigurationAF.data", eid, 1, 1, 0);
                }
                return stream.ToArray();
            }
        }

        private static void AddTable(ZipArchive zip, string name, uint eid, int types, int count, int valueBytes)
        {
            using (var writer = new BinaryWriter(zip.CreateEntry(name).Open()))
            {
                writer.Write(1);
                writer.Write(eid);
                writer.Write(FrequencyStartMhz);
                writer.Write(FrequencyEndMhz);
                writer.Write(FrequencyStepMhz);
                writer.Write(types);
                writer.Write(count);
                writer.Write(RefAntennas);
                writer.Write(Rows);
                writer.Write(Columns);
                writer.Write(PhaseMax);
                writer.Write((ushort)0);
                writer.Write(PhaseMax);
                writer.Write((ushort)0);
                writer.Write(new byte[valueBytes]);
            }
        }

        private static byte[] NewReport(byte command)
        {
            var report = new byte[ReportSize];
            report[1] = command;
            return report;
        }

        private static byte[] Echo(byte[] report)
        {
            var reply = new byte[ReportSize];
            Array.Copy(report, reply, Math.Min(report.Length, ReportSize));
            return reply;
        }

        private static void PutU16(byte[] buffer, int offset, ushort value) => BitConverter.GetBytes(value).CopyTo(buffer, offset);

        private static void PutU32(byte[] buffer, int offset, uint value) => BitConverter.GetBytes(value).CopyTo(buffer, offset);
    }
}
