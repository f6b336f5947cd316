/*
 * Describes the geometry and frequency range of a scanner model chosen by its type id. Every
 * property recomputes its value from the current id through a switch, so changing Id immediately
 * changes the rows, columns, separation limits, name and frequency limits. Types other than the
 * two RF scanners share one default geometry and report no reference grid. For frequency limits,
 * the model maps to a limit key, SoftwareLicense maps that key to an index in its list, and the
 * stored Min and Max are scaled by one million into hertz.
 */
using System;

namespace Shared
{
    public class Scanner
    {
        /// <summary>
        /// None is 0, so it is the value of an uninitialized ScannerType; it has no case of its own
        /// in the switches below and takes every default.
        /// </summary>
        public enum ScannerType
        {
            EMScannerEX = 1,
            EMScanner = 45,
            EMProbe = 200, 
            EMScannerIM = 500,
            RFScanner = 1000,
            RFScannerX = 1001,
            None = 0
        }

        ScannerType _id;

        // Scanner params list

        public float XSpacing = 10f;          // X spacing in millimeters from one cell to another
        /// <summary>
        /// The spacings are plain fields defaulting to 10 mm, and unlike the other values they are
        /// not derived from the scanner type.
        /// </summary>
        public float YSpacing = 10f;          // Y spacing in millimeters from one cell to another

        // Constructor.
        public Scanner(ScannerType id)
        {
            _id = id;
        }

        public ScannerType Id { get { return _id; } set { _id = value; } }

        public int Separation { get { return SeparationValue(); } }

        public int Rows { get { return RowCount(); } }

        public int Columns { get { return ColumnCount(); } }

        public int LabelsSpread { get { return LabelsSpreadSize(); } }

        public float MaxSeparation { get { return MaxSeparationvalue(); } }

        public int ReferenceRows { get { return ReferenceRowCount(); } }

        public int ReferenceColumns { get { return ReferenceColumnCount(); } }

        public string Name { get { return ScannerName(); } }

        public string FrequencyLimit { get { return ScannerFrequencyLimit(); } }

        /// <summary>
        /// Integer division truncates, so a limit of 2,500,500,000 Hz reads as 2500 MHz.
        /// </summary>
        public Int64 FrequencyLimitMaxMhz { get { return ScannerFrequencyLimitMax()/1000000; } }

        public Int64 FrequencyLimitMinMhz { get { return ScannerFrequencyLimitMin()/1000000; } }

        public Int64 FrequencyLimitMaxHz { get { return ScannerFrequencyLimitMax(); } }

        public Int64 FrequencyLimitMinHz { get { return ScannerFrequencyLimitMin(); } }

        /// <summary>
        /// Gives 25 for both RF scanners and 0 for every other type.
        /// </summary>
        int SeparationValue()
        {
            int separation;
            switch (_id)
            {
                case ScannerType.RFScanner:
                    separation = 25;
                    break;
                case ScannerType.RFScannerX:
                    separation = 25;
                    break;
                default:
                    separation = 0;
                    break;
            }
            return separation;
        }

        /// <summary>
        /// RFScanner has 24 rows and RFScannerX 40; all other types, including None, fall back to
        /// 29.
        /// </summary>
        private int RowCount()
        {
            int rows;
            switch (_id)
            {
                case ScannerType.RFScanner:
                    rows = 24;
                    break;
                case ScannerType.RFScannerX:
                    rows = 40;
                    break;
                default:
                    rows = 29;
                    break;
            }
            return rows;
        }

        /// <summary>
        /// Gives 16, 40 and a default of 42 columns; together with RowCount this yields 24 x 16 =
        /// 384 cells for RFScanner and 40 x 40 = 1600 for RFScannerX.
        /// </summary>
        private int ColumnCount()
        {
            int columns;
            switch (_id)
            {
                case ScannerType.RFScanner:
                    columns = 16;
                    break;
                case ScannerType.RFScannerX:
                    columns = 40;
                    break;
                default:
                    columns = 42;
                    break;
            }
            return columns;
        }

        /// <summary>
        /// Only RFScannerX uses 4; every other type uses 3.
        /// </summary>
        private int LabelsSpreadSize()
        {
            int ls;
            switch (_id)
            {
                case ScannerType.RFScanner:
                    ls = 3;
                    break;
                case ScannerType.RFScannerX:
                    ls = 4;
                    break;
                default:
                    ls = 3;
                    break;
            }
            return ls;
        }

        /// <summary>
        /// Gives 115 for RFScannerX and 45 for RFScanner and every other type.
        /// </summary>
        private float MaxSeparationvalue()
        {
            float ms;
            switch (_id)
            {
                case ScannerType.RFScanner:
                    ms = 45f;
                    break;
                case ScannerType.RFScannerX:
                    ms = 115f;
                    break;
                default:
                    ms = 45f;
                    break;
            }
            return ms;
        }

        /// <summary>
        /// Only the two RF scanners have a 4 x 4 reference grid; other types report 0 reference
        /// rows and columns.
        /// </summary>
        private int ReferenceRowCount()
        {
            int rows;
            switch (_id)
            {
                case ScannerType.RFScanner:
                    rows = 4;
                    break;
                case ScannerType.RFScannerX:
                    rows = 4;
                    break;
                default:
                    rows = 0;
                    break;
            }
            return rows;
        }

        private int ReferenceColumnCount()
        {
            int columns;
            switch (_id)
            {
                case ScannerType.RFScanner:
                    columns = 4;
                    break;
                case ScannerType.RFScannerX:
                    columns = 4;
                    break;
                default:
                    columns = 0;
                    break;
            }
            return columns;
        }

        /// <summary>
        /// Unlike the geometry switches, every defined type except None has its own name here; None
        /// and any undefined value give "Unknown".
        /// </summary>
        private string ScannerName()
        {
            string name;
            switch (_id)
            {
                case ScannerType.RFScanner:
                    name = "RFScanner 24X16";
                    break;
                case ScannerType.RFScannerX:
                    name = "RFScannerX 40X40";
                    break;
                case ScannerType.EMScannerEX:
                    name = "EMScannerEX";
                    break;
                case ScannerType.EMScanner:
                    name = "EMScanner";
                    break;
                case ScannerType.EMScannerIM:
                    name = "EMScannerIM";
                    break;
                case ScannerType.EMProbe:
                    name = "EMProbe";
                    break;
                default:
                    name = "Unknown";
                    break;
            }
            return name;
        }

        /// <summary>
        /// Returns the key used to look up limits in SoftwareLicense: "RF1" for both RF scanners,
        /// "NJ" for the other named types and "Unknown" otherwise.
        /// </summary>
        private string ScannerFrequencyLimit()
        {
            string limit;
            switch (_id)
            {
                case ScannerType.RFScanner:
                    limit = "RF1";
                    break;
                case ScannerType.RFScannerX:
                    limit = "RF1";
                    break;
                case ScannerType.EMScannerEX:
                    limit = "NJ";
                    break;
                case ScannerType.EMScanner:
                    limit = "NJ";
                    break;
                case ScannerType.EMScannerIM:
                    limit = "NJ";
                    break;
                case ScannerType.EMProbe:
                    limit = "NJ";
                    break;
                default:
                    limit = "Unknown";
                    break;
            }
            return limit;
        }

        /// <summary>
        /// Looks up the entry for this scanner's key, scales its Max by 1,000,000 and truncates to
        /// Int64; for example, a Max of 6000 gives 6,000,000,000 Hz.
        /// </summary>
        private Int64 ScannerFrequencyLimitMax()
        {
            int index = SoftwareLicense.FrequencyLimitsIndex(ScannerFrequencyLimit());
            return (Int64)(SoftwareLicense.FrequencyLimitsList[index].Max * 1000000f);
        }

        /// <summary>
        /// Same lookup as the maximum but scaling Min; the key and index are resolved again on
        /// every call.
        /// </summary>
        private Int64 ScannerFrequencyLimitMin()
        {
            int index = SoftwareLicense.FrequencyLimitsIndex(ScannerFrequencyLimit());
            return (Int64)(SoftwareLicense.FrequencyLimitsList[index].Min * 1000000f);
        }
    }
}
