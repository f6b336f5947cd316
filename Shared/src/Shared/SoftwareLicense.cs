/*
 * Holds a license as a set of string fields and converts them to and from an encrypted,
 * CRC-checked comma-separated record. Loading runs SetLicenseFromFile, which splits off a trailing
 * four-byte CRC, then SetLicense, which checks the CRC of the encrypted bytes, decrypts them with
 * Crypt and lets ParseLicense refill the fields after Reset. Saving runs the reverse through
 * GetLicenseString, GetLicense and GetLicenseAsFile. Enabled soft functions live in a dictionary
 * and travel as one bitmask per function group, mapped through index arrays that each constructor
 * fills. Expiry checks read the scan-count and date fields.
 */
namespace Shared
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using System.Globalization;

    public class SoftwareLicense
    {
        /// <summary>
        /// One instrument's frequency range: ID is the short code matched by FrequencyLimitsIndex
        /// and stored as the license's frequency limit, and Min and Max bound the range.
        /// </summary>
        public struct FrequencyLimits
        {
            public string Name;
            public string ID;
            public float Min;
            public float Max;

            public FrequencyLimits(string name, string id, float min, float max)
            {
                Name = name;
                ID = id;
                Min = min;
                Max = max;
            }
        }

        /// <summary>
        /// The names after FarFieldCircular are aliases sharing the first thirteen values, so a
        /// switch on the base names also matches every alias, and a base name and its alias cannot
        /// both appear as case labels.
        /// </summary>
        public enum LicensedAction
        {
            AddFixedFrequencyScan = 0,
            AddSweepFrequencyScan,
            AddS11Scan,
            AddAggregateNode,
            ProjectExportToExcel,
            ProjectExportToCSV,
            ReportGenerator,
            RunContinuously,
            ScanExporttoExcel,
            ScanExporttoCSV,
            FarFieldTransformation,
            FarFieldLinear,
            FarFieldCircular,
            NewFixFrequencyEmissionScan = AddFixedFrequencyScan,
            FixedFrequencyScan = AddFixedFrequencyScan,
            NewSweepFrequencyEmissionScan = AddSweepFrequencyScan,
            SweepFrequencyScan = AddSweepFrequencyScan,
            NewFixFrequencyS11Scan = AddS11Scan,
            S11Scan = AddS11Scan,
            NewAggregateNodeScan = AddAggregateNode,
            AggregateScan = AddAggregateNode,
            ExportProjectToXLSX = ProjectExportToExcel,
            ExportToExcel = ProjectExportToExcel,
            ExportProjectToCSV = ProjectExportToCSV,
            ExportToCSV = ProjectExportToCSV,
            RunScanContinuously = RunContinuously,
            ExportScanToXLSX = ScanExporttoExcel,
            ExportScanToCSV = ScanExporttoCSV,
            SelectFarFieldTransform = FarFieldTransformation,
            SelectFarFieldLinear = FarFieldLinear,
            SelectFarFieldCircular = FarFieldCircular,
        }

        /// <summary>
        /// Header value written by New; it becomes the second field of the record, after the empty
        /// field produced by the leading comma.
        /// </summary>
        private const string LICENSE_VERSION_1 = "#001";
        /// <summary>
        /// Searched by ID in FrequencyLimitsIndex; New sets the limit to NJ, which matches the
        /// ISMNJ entry at index 24. The final Unknown entry has zero bounds.
        /// </summary>
        public static FrequencyLimits[] FrequencyLimitsList = new FrequencyLimits[]
        {
            // This must be in the same order as in the Instruments class
            new FrequencyLimits("SM1000", "1000", 10.0f, 1000.0f),
            new FrequencyLimits("SM1500", "1500", 10.0f, 1500.0f),
            new FrequencyLimits("SMLF100", "LF100", 0.05f, 50.0f),
            new FrequencyLimits("SM1200", "1200", 10.0f, 1200.0f),
            new FrequencyLimits("SM500", "500", 0.05f, 4000.0f),
            new FrequencyLimits("SM1700", "1700", 10.0f, 1700.0f),
            new FrequencyLimits("SM3000", "3000", 1700.0f, 3000.0f),
            new FrequencyLimits("ISMCA", "CA", 0.05f, 4000.0f),
            new FrequencyLimits("ISMCB", "CB", 0.05f, 1000.0f),
            new FrequencyLimits("ISMCC", "CC", 0.05f, 2000.0f),
            new FrequencyLimits("ISMCD", "CD", 10.0f, 1000.0f),
            new FrequencyLimits("ISMCE", "CE", 10.0f, 2000.0f),
            new FrequencyLimits("ISMCF", "CF", 10.0f, 4000.0f),
            new FrequencyLimits("ISMCG", "CG", 0.05f, 50.0f),
            new FrequencyLimits("ISMCH", "CH", 0.1f, 1000.0f),
            new FrequencyLimits("ISMNA", "NA", 0.05f, 4000.0f),
            new FrequencyLimits("ISMNB", "NB", 0.05f, 1000.0f),
            new FrequencyLimits("ISMNC", "NC", 0.05f, 2000.0f),
            new FrequencyLimits("ISMND", "ND", 10.0f, 1000.0f),
            new FrequencyLimits("ISMNE", "NE", 10.0f, 2000.0f),
            new FrequencyLimits("ISMNF", "NF", 10.0f, 4000.0f),
            new FrequencyLimits("ISMNG", "NG", 0.05f, 50.0f),
            new FrequencyLimits("ISMNH", "NH", 0.1f, 1000.0f),
            new FrequencyLimits("ISMNI", "NI", 0.15f, 4000.0f),
            new FrequencyLimits("ISMNJ", "NJ", 0.15f, 8000.0f),
            new FrequencyLimits("SCRRF1", "RF1", 300.0f, 6100.0f),
            new FrequencyLimits("Unknown", "Unknown", 0f, 0f)
        };

        // Enum used in combo box selection. Set order.
        public enum SoftFunction
        {
            /// <summary>
            /// Each group starts at a multiple of 32 (0, 32, 64, 96), so bit i of a group's license
            /// bitmask maps to start + i; e.g. bit 1 of group 3 is 65, FunctionGroup3_fun1.
            /// </summary>
            FunctionGroup1_Legacy = 0, 
            FunctionGroup1_IM,
            FunctionGroup1_fun2,

            FunctionGroup2_fun0 = 32,
            FunctionGroup2_fun1 = 33,

            FunctionGroup3_fun0 = 64,
            FunctionGroup3_fun1,
            FunctionGroup3_fun2,

            FunctionGroup4_fun0 = 96,
            FunctionGroup4_fun1,
            FunctionGroup4_fun2
        }

        /// <summary>
        /// Each MAX_INDEX value equals the highest enum value of its group; SetFunctionArray
        /// rejects a bit that maps above it, e.g. bit 3 of group 3 gives 67 &gt; 66.
        /// </summary>
        private const int MAX_FUNCTION_TYPE = 4;
        private const int MAX_INDEX_FUNCTION1 = 2;
        private const int MAX_INDEX_FUNCTION2 = 33; // Leaves room for growth. 
        private const int MAX_INDEX_FUNCTION3 = 66; // Leaves room for growth.
        private const int MAX_INDEX_FUNCTION4 = 98; // Leaves room for growth.

        /// <summary>
        /// Both arrays are indexed by function type minus one, so type 1 uses slot 0.
        /// </summary>
        private readonly int[] _arrayFunStartIndex = new int[MAX_FUNCTION_TYPE];
        private readonly int[] _arrayFunMaxIndex = new int[MAX_FUNCTION_TYPE];

        /// <summary>
        /// Holds only enabled functions: disabling removes the key, so Count &gt; 0 means at least
        /// one is enabled.
        /// </summary>
        private readonly Dictionary<SoftFunction, bool> _softFunctionList;

        /// <summary>
        /// Set by New or by a CRC-matching SetLicense, and required by GetLicense; it stays false
        /// after a CRC mismatch.
        /// </summary>
        bool _isValid;
        string _licenseString;

        /// <summary>
        /// The dictionary must exist before Reset, which clears it; the index arrays can be filled
        /// afterwards because Reset does not read them.
        /// </summary>
        public SoftwareLicense()
        {
            _softFunctionList = new Dictionary<SoftFunction, bool>();
            _licenseString = "";
            _isValid = false;
            Reset();

            _arrayFunStartIndex[0] = (int)SoftFunction.FunctionGroup1_Legacy; 
            _arrayFunStartIndex[1] = (int)SoftFunction.FunctionGroup2_fun0;
            _arrayFunStartIndex[2] = (int)SoftFunction.FunctionGroup3_fun0;
            _arrayFunStartIndex[3] = (int)SoftFunction.FunctionGroup4_fun0;
            _arrayFunMaxIndex[0] = MAX_INDEX_FUNCTION1;  // Enum, so we are setting the max index
            _arrayFunMaxIndex[1] = MAX_INDEX_FUNCTION2;  // Enum, so we are setting the max index
            _arrayFunMaxIndex[2] = MAX_INDEX_FUNCTION3;  // Enum, so we are setting the max index
            _arrayFunMaxIndex[3] = MAX_INDEX_FUNCTION4;  // Enum, so we are setting the max index
        }

        /// <summary>
        /// The index arrays are filled before SetLicense because ParseLicense reaches
        /// SetFunctionArray, which reads them. On a CRC mismatch Valid stays false.
        /// </summary>
        public SoftwareLicense(byte[] license, uint licenseCrc)
        {
            _softFunctionList = new Dictionary<SoftFunction, bool>();
            _arrayFunStartIndex[0] = (int)SoftFunction.FunctionGroup1_Legacy;
            _arrayFunStartIndex[1] = (int)SoftFunction.FunctionGroup2_fun0;
            _arrayFunStartIndex[2] = (int)SoftFunction.FunctionGroup3_fun0;
            _arrayFunStartIndex[3] = (int)SoftFunction.FunctionGroup4_fun0;
            _arrayFunMaxIndex[0] = MAX_INDEX_FUNCTION1;  // Enum, so we are setting the max index
            _arrayFunMaxIndex[1] = MAX_INDEX_FUNCTION2;  // Enum, so we are setting the max index
            _arrayFunMaxIndex[2] = MAX_INDEX_FUNCTION3;  // Enum, so we are setting the max index
            _arrayFunMaxIndex[3] = MAX_INDEX_FUNCTION4;  // Enum, so we are setting the max index

            SetLicense(license, licenseCrc);
        }

        // Look for expired license. We will do 5 days before expiration, or 5 remaining times, what ever comes first
        public bool CheckExpiredSoon()
        {
            // ret starts true, so a license with neither date nor scan-count control reports that
            // it expires soon.
            bool ret = true;

            if (PremiumLeaseholdSet() || PremiumTimesSet())
            {
                bool expiredByDate = false;
                bool expiredByTime;
                int maxTimes;
                int usedTimes;

                if (PremiumLeaseholdSet())
                {
                    // Date has been set, calculate the expiration date.
                    DateTime startDate = DateTime.ParseExact(_startDate, "M/d/yyyy", CultureInfo.CreateSpecificCulture("en-US"));
                    // Unlike VerifyLeasehold, this adds no extra day. A start date not in M/d/yyyy
                    // form, or non-numeric days, throws. Example: days 90 with 86 days and some
                    // hours elapsed leaves under 4 days, so leftDays < 5.
                    DateTime expirationDate = startDate.AddDays(Int32.Parse(_days));     // Let's say day zero, then expiration day is startDay + days

                    DateTime currentDate = DateTime.Now;

                    TimeSpan diff = expirationDate - currentDate;
                    double leftDays = diff.TotalDays;

                    expiredByDate = (leftDays < 5);
                }

                expiredByTime = false;
                if (PremiumTimesSet())
                {
                    // Look for 5 times from expiring.
                    if (Int32.TryParse(_maxTimes, out maxTimes) && Int32.TryParse(_usedTimes, out usedTimes))
                    {
                        expiredByTime = ((maxTimes - usedTimes) < 5);
                    }
                }

                ret = (expiredByDate || expiredByTime);
            }

            return ret;
        }

        // Verify if license is expired
        // Should not be called for Premium features.
        public bool Expired()
        {
            // Each check passes when its control flag is "0", so a license without controls never
            // reports expired here.
            return !VerifyTimes() || !VerifyLeasehold();
        }

        // Verify premium
        public bool PremiumExpired()
        {
            bool ret;

            // With both controls set, either one failing expires the license. With one set, the
            // other VerifyPremium call returns false because it also requires its control, so the
            // result reduces to whether the set control fails. E.g. only dates set and still in
            // date: !VerifyPremiumTimes() is true and !VerifyPremiumLeasehold() is false, giving
            // false. With neither set, both calls are false and the result is true.
            if (PremiumTimesSet() && PremiumLeaseholdSet())
            {
                ret = !VerifyPremiumTimes() || !VerifyPremiumLeasehold();
            }
            else
            {
                ret = !VerifyPremiumTimes() && !VerifyPremiumLeasehold();
            }

            return ret;
        }

        // Check for Premium features
        public static bool ActionEnabled(SoftwareLicense softwareLicense, LicensedAction licensedAction)
        {
            bool ret;


            if (softwareLicense != null)
            {
                softwareLicense.PremiumExpired();
            }

            // Every LicensedAction name, aliases included, shares a value with one of these
            // labels, so only a cast integer outside those values reaches default and returns
            // false.
            switch (licensedAction)
            {
                case LicensedAction.AddFixedFrequencyScan:
                case LicensedAction.AddSweepFrequencyScan:
                case LicensedAction.AddS11Scan:
                case LicensedAction.AddAggregateNode:
                case LicensedAction.ProjectExportToExcel:
                case LicensedAction.ProjectExportToCSV:
                case LicensedAction.ReportGenerator:
                case LicensedAction.RunContinuously:
                case LicensedAction.ScanExporttoExcel:
                case LicensedAction.ScanExporttoCSV:
                case LicensedAction.FarFieldTransformation:
                case LicensedAction.FarFieldLinear:
                case LicensedAction.FarFieldCircular:
                    ret = true;
                    break;
                default:
                    ret = false;
                    break;
            }

            return ret;
        }

        /// <summary>
        /// Starts from Reset, so the soft-function list is empty and function control stays "0".
        /// Example: New(42, 123) gives serial 0000123 and EID 42, with scan control off and date
        /// control on for 90 days from today.
        /// </summary>
        public void New(int eID, int serialNumber, int days = 90)
        {
            Reset();

            _version = LICENSE_VERSION_1;
            _serialNumber = serialNumber.ToString().PadLeft(7, '0');
            _eid = eID.ToString();
            _frequencyLimit = "NJ";

            // No Scans Control
            _scanControl_flag = "0";
            _maxTimes = "0";

            // Date control starting today
            _dateControl_flag = "1";
            // Builds the date without zero padding to match the M/d/yyyy format parsed in
            // VerifyLeasehold and CheckExpiredSoon.
            _startDate = (DateTime.Now.Date).Month.ToString() + "/" + DateTime.Now.Date.Day.ToString() + "/" + DateTime.Now.Date.Year.ToString();
            _days = days.ToString();

            // Marks the license valid so GetLicense will write it out.
            _isValid = true;
        }

        public bool Valid
        {
            get { return _isValid; }
        }

        public string SerialNumber
        {
            get { return _serialNumber; }
            // Pads to seven digits, e.g. 123 becomes 0000123, matching New.
            set { _serialNumber = value.ToString().PadLeft(7, '0'); }
        }

        public string EID
        {
            get { return _eid; }
            set { _eid = value; }
        }

        public string FrequencyLimit
        {
            get { return _frequencyLimit; }
            set { _frequencyLimit = value; }
        }

        public string ScanScontrol
        {
            get { return _scanControl_flag; }
            set { _scanControl_flag = value; }
        }

        public string MaxTimes
        {
            get { return _maxTimes; }
            set { _maxTimes = value; }
        }

        public string UsedTimes
        {
            get { return _usedTimes; }
            set { _usedTimes = value; }
        }

        public string DateControl
        {
            get { return _dateControl_flag; }
            set { _dateControl_flag = value; }
        }

        public string StartDate
        {
            get { return _startDate; }
            set { _startDate = value; }
        }

        public string Days
        {
            get {return _days; }
            set { _days = value; }
        }


        /// <summary>
        /// Enabling an entry already present just sets it true again; disabling an absent one
        /// changes nothing.
        /// </summary>
        public void SetSoftFunction(SoftFunction softFunction, bool enabled)
        {
            bool value;

            if (_softFunctionList.TryGetValue(softFunction, out value))
            {
                if (enabled)
                {
                    _softFunctionList[softFunction] = true;
                }else
                {
                    _softFunctionList.Remove(softFunction);
                }
            }
            else
            {
                if (enabled)
                {
                     _softFunctionList.Add(softFunction, true);
                }
            }

            // Recomputed on each call, so GetLicenseString writes the function section only while
            // some function is enabled.
            _funcControl_flag = _softFunctionList.Count > 0 ? "1" : "0";
        }

        /// <summary>
        /// A function never enabled, or disabled and removed, reports false.
        /// </summary>
        public bool SoftFunctionEnabled(SoftFunction softFunction)
        {
            bool enabled;
            
            if (_softFunctionList.TryGetValue(softFunction, out enabled))
            {
                return enabled;
            }

            return false;
        }

        public static string LICENSE_VERSION_11
        {
            get { return LICENSE_VERSION_1; }
        }

        /// <summary>
        /// Linear search with an exact, case-sensitive comparison that returns the first match;
        /// e.g. NJ gives 24, and an unknown ID gives -1.
        /// </summary>
        public static int FrequencyLimitsIndex(string id)
        {
            int index = -1;

            for (int i = 0; i < FrequencyLimitsList.Length; i++)
            {
                if (FrequencyLimitsList[i].ID == id)
                {
                    index = i;
                    break;
                }
            }

            return index;
        }

        // --- CRC Properties
        private static readonly uint POLYNOMIAL = 0x04C11DB7;
        private static readonly uint INITIAL_REMAINDER = 0xFFFFFFFF;
        private static readonly uint FINAL_XOR_VALUE = 0xFFFFFFFF;
        private static readonly int WIDTH = (8 * 4);
        /// <summary>
        /// 1 &lt;&lt; 31 overflows int to int.MinValue. In InitCRC's test, the uint remainder and
        /// this int both widen to long, where the sign-extended mask still selects only bit 31, so
        /// the result is positive exactly when that bit is set.
        /// </summary>
        private static readonly int TOPBIT = (1 << (WIDTH - 1)); // The top bit of the register.

        /// <summary>
        /// Rebuilt by InitCRC on every CalculateCRC call.
        /// </summary>
        private uint[] crcTable;

        /// <summary>
        /// Each entry is the remainder after placing the byte in the top 8 bits and running 8
        /// MSB-first steps of modulo-2 division by POLYNOMIAL. Example: dividend 1 starts as
        /// 0x01000000 and reaches bit 31 after seven shifts; the eighth step shifts it out and XORs
        /// in the polynomial, so crcTable[1] equals 0x04C11DB7.
        /// </summary>
        private void InitCRC()
        {
            // Initialize the CRC-lookup table.  This table is used by CalculateCRC
            // to determine the updated CRC value, given a remainder and a byte.
            crcTable = new uint[256];

            uint remainder;

            // Compute the remainder of each possible dividend.
            for (uint dividend = 0; dividend < 256; ++dividend)
            {
                // Start with the dividend followed by zeros.
                remainder = dividend << (WIDTH - 8);

                // Perform modulo-2 division, a bit at a time.
                for (int bit = 8; bit > 0; --bit)
                {
                    // Try to divide the current data bit.
                    if ((remainder & TOPBIT) > 0)
                    {
                        // The shift drops bit 31 out of the 32-bit value before the XOR.
                        remainder = (remainder << 1) ^ POLYNOMIAL;
                    }
                    else
                    {
                        remainder = (remainder << 1);
                    }
                }

                // Store the result into the table.
                crcTable[dividend] = remainder;
            }
        }

        /// <summary>
        /// Starts from all ones, feeds each byte through the table against the remainder's top
        /// byte, and XORs the result with all ones, so an empty array gives 0. SetLicense and
        /// GetLicense both run it over the encrypted bytes, so the stored and recomputed values
        /// agree.
        /// </summary>
        private uint CalculateCRC(byte[] license)
        {
            uint remainder = INITIAL_REMAINDER;
            byte data;

            InitCRC();

            // Divide the message, one byte at a time.
            for (uint byte1 = 0; byte1 < license.Length; ++byte1)
            {
                // The top byte of the running remainder, combined with the next input byte,
                // selects the table entry.
                data = (byte)((remainder >> (WIDTH - 8)) ^ license[byte1]);
                remainder = crcTable[data] ^ (remainder << 8);
            }

            // The final remainder is the CRC.
            return (remainder ^ FINAL_XOR_VALUE);
        }
        // --- CRC Properties

        public bool SetLicense(byte[] license, uint licenseCrc)
        {
            // The CRC covers the bytes as stored, so it is checked before decryption; on a
            // mismatch nothing is parsed and false is returned. The decrypted buffer has the
            // input's length and is read as ASCII.
            bool ret = false;

            _licenseString = "";
            uint crc = CalculateCRC(license);

            if (crc == licenseCrc)
            {
                byte[] decrypted = new byte[license.Length];
                // Set up the same way as in GetLicense.
                Crypt crypt = new Crypt();
                crypt.SetPasswd();
                crypt.DecryptBuffer(license, ref decrypted);
                _licenseString = System.Text.Encoding.ASCII.GetString(decrypted);
                ParseLicense();
                _isValid = true;
                ret = true;
            }

            return ret;
        }

        /// <summary>
        /// Rebuilds the record from the current fields, so edits made through the properties are
        /// included. The caller's buffer is passed by ref to EncryptBuffer, and the CRC is taken
        /// over whatever it holds afterwards. Unless the license is valid, returns false and leaves
        /// both outputs untouched.
        /// </summary>
        public bool GetLicense(ref byte[] encrypted, ref uint licenseCrc)
        {
            bool ret = false;

            if (_isValid)
            {
                Crypt crypt = new Crypt();
                crypt.SetPasswd();
                _licenseString = GetLicenseString();

                byte[] licenseBytes = System.Text.Encoding.ASCII.GetBytes(_licenseString);
                crypt.EncryptBuffer(licenseBytes, ref encrypted);
                licenseCrc = CalculateCRC(encrypted);
                ret = true;
            }

            return ret;
        }

        /// <summary>
        /// The file layout is the encrypted record followed by a four-byte CRC in BitConverter byte
        /// order. Example: a 100-byte file gives a 96-byte record, and the CRC is read from bytes
        /// 96 to 99. A file of fewer than four bytes makes the array size negative and throws.
        /// </summary>
        public bool SetLicenseFromFile(byte[] licenseFile, bool msgBox = false)
        {
            byte[] license = new byte[licenseFile.Length - 4];
            Array.Copy(licenseFile, 0, license, 0, license.Length);
            // Reads back, as the CRC, the four bytes GetLicenseAsFile appended.
            uint crc = (uint)BitConverter.ToInt32(licenseFile, licenseFile.Length - 4);

            bool ret;

            ret = SetLicense(license, crc);

            if (!ret & msgBox ) 
            {
                MessageBox.Show("CRC Error, file not loaded", "Error",
                                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }

            return ret;
        }

        /// <summary>
        /// Writes the layout SetLicenseFromFile reads: the encrypted record, then the BitConverter
        /// bytes of the CRC. The one-byte placeholder is handed through GetLicense to
        /// EncryptBuffer, and licenseFile is replaced only on success.
        /// </summary>
        public bool GetLicenseAsFile(ref byte[] licenseFile)
        {
            byte[] license=new byte[1];
            uint licenseCrc = 0;
            bool ret;

            ret = GetLicense(ref license, ref licenseCrc);

            if (ret)
            {
                int licenseLength = license.Length + 4;
                licenseFile = new byte[licenseLength];
                byte[] crcBytes = BitConverter.GetBytes(licenseCrc);
                Array.Copy(license, 0, licenseFile, 0, license.Length);
                Array.Copy(crcBytes, 0, licenseFile, licenseFile.Length - 4, 4);
            }

            return ret;
        }

        // Enable the soft functions of a function type for every bit set in value.
        
        private bool SetFunctionArray(int value, int functionType)
        {
            if (functionType <= 0 || functionType > MAX_FUNCTION_TYPE)
            {
                return false;
            }

            int bitsPerWord = 32;
            int i;

            // The loop runs while value > 0, so a negative value (bit 31 set) enables nothing and
            // still returns true.
            for (i = 0; i < bitsPerWord && value > 0; value >>= 1, i++)
            {
                if ((value & 0x01) > 0 )
                {
                    if (_arrayFunStartIndex[functionType-1] + i <= _arrayFunMaxIndex[functionType-1])
                    {
                        SoftFunction softFunction = (SoftFunction)(_arrayFunStartIndex[functionType - 1] + i);
                        SetSoftFunction(softFunction, true);
                    }
                    else
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Restores every field to its empty default, with all flags "0" and usedTimes "0". It
        /// clears _softFunctionList, which must already exist.
        /// </summary>
        private void Reset()
        {
            _version = "";

            _serialNumber_flag = "0";
            _fullSerialNumber = "";

            _scannerId_flag = "0";
            _fullScannerId = "";

            _scanControl_flag = "0";
            _maxTimes = "";
            _usedTimes = "0";

            _dateControl_flag = "0";
            _startDate = "";
            _days = "";

            _funcControl_flag = "0";
            _softFunctionList.Clear();

            _serialNumber = "";
            _eid = "";
            _frequencyLimit = "";       
        }       

        /// <summary>
        /// These fields mirror the record's text: each _flag field holds "0" or "1" and decides
        /// whether the values after it are present.
        /// </summary>
        string _version;

        string _serialNumber_flag;
        string _fullSerialNumber;

        string _scannerId_flag;
        string _fullScannerId;

        string _scanControl_flag;
        string _maxTimes;
        string _usedTimes;

        string _dateControl_flag;
        string _startDate;
        string _days;


        string _funcControl_flag;

        // Additional, No License fields
        string _serialNumber;
        string _eid;
        string _frequencyLimit;


        /// <summary>
        /// Builds the record with a leading and a trailing comma. Example after New(42, 123):
        /// ,#001,1,EMR-0000123-42,1,ISM-0000123-42-V8-NJ,0,1,&lt;start date&gt;,90,0, where the 0
        /// after the ISM field is scan control and the final 0 is function control.
        /// </summary>
        private string GetLicenseString()
        {
            // Header
            string licenseString = "," + _version + ",";

            // The scanner-ID section below is also written only when a serial number is set. It
            // ends with the frequency-limit ID, which ParseLicense takes from the last
            // dash-separated part.
            if (_serialNumber.Length > 0)
            {
                licenseString += "1,EMR-" + _serialNumber + "-" + _eid + ",";
            }else
            {
                licenseString += "0,";
            }

            if (_serialNumber.Length > 0)
            {
                licenseString += "1,ISM-" + _serialNumber + "-" + _eid + "-V8-" + _frequencyLimit + ",";
            }else
            {
                licenseString += "0,";
            }

            if (_scanControl_flag == "1")
            {
                licenseString += "1," + _maxTimes + "," + _usedTimes + ",";
            }else
            {
                licenseString += "0,";
            }

            if (_dateControl_flag == "1")
            {
                licenseString += "1," + _startDate + "," + _days + ",";
            }else
            {
                licenseString += "0,";
            }

            // When any function is enabled, all four groups are written as type,bitmask pairs; a
            // group with nothing enabled gets 0.
            if (_funcControl_flag == "1")
            {
                licenseString += "1,";
                // In this we only have 4 types of functions.
                for (int functionType = 1; functionType <= MAX_FUNCTION_TYPE; functionType++)
                {
                    licenseString += functionType.ToString() + ",";

                    int bits = 0;

                    // Walks from the group's max index down to its start, shifting left each time,
                    // so the start index ends up in bit 0. E.g. group 1 with Legacy and fun2
                    // enabled gives binary 1, then 10, then 101, written as 5, the form
                    // SetFunctionArray reads back.
                    for (int i = _arrayFunMaxIndex[functionType-1]; i >= _arrayFunStartIndex[functionType-1]; i--)
                    {
                        bits = bits << 1;
                        int k = (SoftFunctionEnabled((SoftFunction)i) ? 1 : 0);
                        bits = bits | k;
                    }

                    licenseString += bits.ToString() + ",";
                }
            }
            else
            {
                licenseString += "0,";
            }

            return licenseString;
        }

        /// <summary>
        /// Reads fields in the order GetLicenseString writes them, with i as the cursor. Each flag
        /// "1" consumes its value fields and "0" consumes none; any other flag returns false,
        /// keeping the fields parsed so far. A record with too few fields throws
        /// IndexOutOfRangeException.
        /// </summary>
        private bool ParseLicense()
        {
            Reset();
            
            string[] licenseFields = _licenseString.Split(',');
            // Starts at 1 because the leading comma makes field 0 empty.
            int i = 1;

            // Header
            _version = licenseFields[i++];

            _serialNumber_flag = licenseFields[i++];
            if (_serialNumber_flag == "1")
            {
                _fullSerialNumber = licenseFields[i++];
                string[] enterpriseData = _fullSerialNumber.Split('-');
                // e.g. EMR-0000123-42 splits into EMR, 0000123 and 42.
                _serialNumber = enterpriseData[1];
                _eid = enterpriseData[2];
            }else if (_serialNumber_flag != "0")
            {
                return false;
            }

            _scannerId_flag = licenseFields[i++];
            if (_scannerId_flag == "1")
            {
                _fullScannerId = licenseFields[i++];
                string[] fullScannerId = _fullScannerId.Split('-');
                // e.g. ISM-0000123-42-V8-NJ gives NJ.
                _frequencyLimit = fullScannerId[fullScannerId.Length-1];
            }else if (_scannerId_flag != "0")
            {
                return false;
            }

            _scanControl_flag = licenseFields[i++];
            if (_scanControl_flag == "1")
            {
                _maxTimes = licenseFields[i++];
                _usedTimes = licenseFields[i++];
            } else if (_scanControl_flag != "0")
            {
                return false;
            }

            _dateControl_flag = licenseFields[i++];
            if (_dateControl_flag == "1")
            {
                _startDate = licenseFields[i++];
                _days = licenseFields[i++];
            } else if (_dateControl_flag != "0")
            {
                return false;
            }

            _funcControl_flag = licenseFields[i++];
            if (_funcControl_flag == "1")
            {
                // The trailing comma leaves an empty last field, so the loop stops before it,
                // reading type,value pairs.
                while (i < licenseFields.Length-1)  // One more field for the validated licensed string (last one)
                {
                    int functionType;

                    if (!Int32.TryParse(licenseFields[i++], out functionType))
                    { 
                        return false;
                    }

                    if (functionType < 1 || functionType > 4)  // Check a function type.
                    {
                        return false;
                    }

                    int value;

                    if (!Int32.TryParse(licenseFields[i++], out value))
                    {
                        return false;
                    }

                    if (!SetFunctionArray(value, functionType))
                    {
                        return false;
                    }
                }
            } else if (_funcControl_flag != "0")
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Example: max 20 with 20 used passes, while 21 used fails. Counts that fail to parse
        /// leave the result true.
        /// </summary>
        private bool VerifyTimes()
        {
            bool ret = true;

            if (_scanControl_flag == "1")
            {
                int maxTimes;
                int usedTimes;

                if (Int32.TryParse(_maxTimes, out maxTimes) &&
                    Int32.TryParse(_usedTimes, out usedTimes))
                {
                    if (usedTimes <= maxTimes)
                    {
                        ret = true;
                    }
                    else
                    {
                        ret = false;
                    }
                }
            }
            else
            {
                ret = true;
            }

            return ret;
        }


        private bool VerifyLeasehold()
        {
            bool ret = true;

            if (_dateControl_flag == "1")
            {
                // Date has been set, verify with current date.
                DateTime startDate = DateTime.ParseExact(_startDate, "M/d/yyyy", CultureInfo.CreateSpecificCulture("en-US"));
                // The extra day keeps the license usable through its whole last day: with 90 days,
                // it is valid until midnight at the start plus 91 days. A malformed start date or
                // days value throws.
                DateTime expirationDate = startDate.AddDays(Int32.Parse(_days) + 1);     // Let's say day zero, then expiration day is startDay + days - but we will give up to last day.

                ret = (DateTime.Now.CompareTo(expirationDate) < 0); 
            }
            else
            {
                ret = true;
            }
            return ret;
        }

        private bool PremiumTimesSet()
        {
            return (_scanControl_flag == "1");
        }

        /// <summary>
        /// Unlike VerifyTimes, returns false when scan control is off; PremiumExpired relies on
        /// this.
        /// </summary>
        private bool VerifyPremiumTimes()
        {
            return (VerifyTimes() && PremiumTimesSet());
        }


        private bool PremiumLeaseholdSet()
        {
            return (_dateControl_flag == "1");
        }

        /// <summary>
        /// Likewise returns false when date control is off.
        /// </summary>
        private bool VerifyPremiumLeasehold()
        {
            return (VerifyLeasehold() && PremiumLeaseholdSet());
        }
    }       // SoftwareLicense
}
