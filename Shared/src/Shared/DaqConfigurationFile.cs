/*
 * Loads per-unit calibration tables from four binary files: a DAQ table (A), a board table (B), K
 * values and absorbing-factor (AF) values. It uses them to turn raw 16-bit ADC words into dBµV
 * amplitudes, phase degrees and phase offsets. Instances come from a per-unit cache and start
 * empty. LoadConfigurations or the single loaders fill each table and set its loaded flag, and the
 * A, B and AF tables can also be exported to and imported from XML files named after the binary
 * path plus a suffix. A caller first builds a FrequencyIndex with GetFrequencyIndex, whose grid
 * comes from the A header, then passes it to the amplitude, phase, K and AF lookups, each of which
 * averages the entries at two neighbouring grid points. The A header object is shared state: the
 * phase-limit overloads of the degree conversions write into it, and most lookups read its record
 * size.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace Shared
{
    /// <summary>
    /// Instances are built only through GetDaqConfigurationFile, because the constructor is
    /// private. One instance holds the header, flat value array and loaded flag for each of the
    /// four tables of a single unit ID.
    /// </summary>
    public class DaqConfigurationFile
    {
        /// <summary>
        /// AttenuationOn returns this when the top four bits are clear or hold a combination it
        /// does not recognise. Every attenuation switch in the class maps it to table index 0.
        /// </summary>
        public const ushort NO_ATTENUATION = 0;
        /// <summary>
        /// Each attenuation code is a single bit tested as a whole masked value: 0x1000 is bit 12,
        /// 0x2000 bit 13 and 0x4000 bit 14. They map to table indices 1, 2 and 3.
        /// </summary>
        public const ushort ATTENUATION_LEVEL_10db = 0x1000;
        public const ushort ATTENUATION_LEVEL_20db = 0x2000;
        public const ushort ATTENUATION_LEVEL_30db = 0x4000;
        /// <summary>
        /// Bit 15 marks an out-of-range reading, and bits 12-14 carry the attenuation codes.
        /// </summary>
        public const ushort VALUE_OUT_OF_RANGE = 32768;
        /// <summary>
        /// 4095 is 0x0FFF, the low 12 bits that hold the reading itself.
        /// </summary>
        private const ushort MEASUREMENT_MASK = 4095;
        /// <summary>
        /// 61440 is 0xF000, the top four bits, so the masked value includes the out-of-range bit 15
        /// along with the three attenuation bits.
        /// </summary>
        private const ushort ATTENUATION_MASK = 61440;
        public static readonly string ConfigurationFileName = "Configuration.dat";
        /// <summary>
        /// The FullName helpers join the four table names below to the unit's configuration folder.
        /// The XML import and export paths then append their own suffix to that full binary path,
        /// for example ConfigurationAF.data plus ".exported.xml".
        /// </summary>
        public static readonly string ConfigurationFileNameA = "ConfigurationA.data";
        public static readonly string ConfigurationFileNameB = "ConfigurationB.data";
        public static readonly string ConfigurationFileNameBK = "ConfigurationBK.data";
        public static readonly string ConfigurationFileNameAF = "ConfigurationAF.data";

        /// <summary>
        /// Keyed by unit ID. Entries are added but never removed, so every caller asking for the
        /// same ID shares the same tables, flags and adjustment switches.
        /// </summary>
        private static readonly Dictionary<uint, DaqConfigurationFile> ConfigurationFiles = new Dictionary<uint, DaqConfigurationFile>();

        /// <summary>
        /// Filled by GetFrequencyIndex and passed into every lookup. A new instance has both grid
        /// indices and the antenna slot at 0, so if it is used without being filled it selects the
        /// first frequency entry and antenna slot 0.
        /// </summary>
        public class FrequencyIndex
        {
            public int UpperFrequencyIndex;
            public int LowerFrequencyIndex;
            public int RefAntennaIndex;

            public FrequencyIndex()
            {
                UpperFrequencyIndex = 0;
                LowerFrequencyIndex = 0;
                RefAntennaIndex = 0;
            }
        }

        /// <summary>
        /// Header of one binary table. All four loaders read it in the same order: Version as
        /// int32, EID as uint32, eight int32 fields from FrequencyStart to Columns, then the four
        /// uint16 phase limits. That is 4 + 4 + 32 + 8 = 48 bytes before the values start.
        /// </summary>
        class ConfigInfo
        {
            /// <summary>
            /// Path the table was last loaded from. The XML helpers append their suffix to it, so
            /// it must be set before any import or export.
            /// </summary>
            public string FileName;
            public int Version;
            public uint EID;
            public int FrequencyStart;
            public int FrequencyEnd;
            public int FrequencyStep;
            /// <summary>
            /// Multiplied with MeasuremntsCount, it gives the record size of the A and B tables.
            /// The K and AF loaders use it alone as the number of values per frequency.
            /// </summary>
            public int MeasuremntTypeaCount;
            public int MeasuremntsCount;
            public int RefAntennaCount;
            public int Rows;
            public int Columns;
            /// <summary>
            /// 3688 is the full-scale phase span also used in the Adc2Degrees scaling. Files and
            /// XML overwrite it.
            /// </summary>
            public ushort Phase00Max = 3688;
            /// <summary>
            /// The minimum limits default to 0. An info object never filled from a file or XML
            /// therefore has a span of 0..3688, which gives an adcMul of exactly 1 in the degree
            /// conversions.
            /// </summary>
            public ushort Phase00Min;
            public ushort Phase90Max = 3688;
            public ushort Phase90Min;
            /// <summary>
            /// Floats per record in the board table, and per frequency in the DAQ table.
            /// </summary>
            public int RecordSize => MeasuremntTypeaCount * MeasuremntsCount;
        }

        /// <summary>
        /// The default eid 0 is an ordinary key like any other. The cache creates the instance
        /// without loading anything, so the tables stay empty until a loader runs.
        /// </summary>
        public static DaqConfigurationFile GetDaqConfigurationFile(uint eid = 0)
        {
            DaqConfigurationFile configurationFile;
            // One instance per unit ID, created on first request and kept for the life of the
            // process. The dictionary has no locking.
            if (ConfigurationFiles.TryGetValue(eid, out configurationFile))
                return configurationFile;
            configurationFile = new Shared.DaqConfigurationFile(eid);
            // Add throws on a duplicate key, which the TryGetValue above prevents as long as calls
            // do not overlap.
            ConfigurationFiles.Add(eid, configurationFile);
            return configurationFile;
        }

        /// <summary>
        /// Switch for amplitude corrections. When true, the three Adc2dBuVWithAdjustment methods
        /// add 0 from both the A and B tables but still do the base conversion. The cached instance
        /// keeps the setting for every later caller.
        /// </summary>
        bool _noAmplitudeAdjustment;
        public bool NoAmplitudeAdjustment
        {
            get => _noAmplitudeAdjustment;
            set => _noAmplitudeAdjustment = value;
        }

        /// <summary>
        /// Switch for phase corrections. Inside this class only GetAdjustment00 and GetAdjustment90
        /// read it, and when it is true both return 0 no matter which tables are loaded.
        /// </summary>
        bool _noPhaseAdjustment;
        public bool NoPhaseAdjustment
        {
            get => _noPhaseAdjustment;
            set => _noPhaseAdjustment = value;
        }

        bool _ConfigurationALoaded; // Config A (Daq trasfer function and phases) ?
        bool _ConfigurationBLoaded; // Config B (Board trasfer function and phases) ?
        bool _ConfigurationBKValuesLoaded; // Config Board K values
        bool _ConfigurationAFValuesLoaded; // Config Absorbing factor
        /// <summary>
        /// Each loader replaces its header object with a new one before opening the file. After a
        /// failed load the header therefore holds the defaults plus whatever fields were read
        /// before the failure.
        /// </summary>
        ConfigInfo _configDaqInfo;
        ConfigInfo _configBoardInfo;
        ConfigInfo _configBoardKValuesInfo;
        ConfigInfo _configBoardAFValuesInfo;
        /// <summary>
        /// Flat float arrays. A holds one record per frequency, and B holds one record per
        /// frequency, reference antenna and probe position. Both are set to null at the start of
        /// their load.
        /// </summary>
        float[] _daqConfiguration;
        float[] _boardConfiguration;
        /// <summary>
        /// Double arrays for the K and AF values. GetK and GetAF index them by frequency grid index
        /// only.
        /// </summary>
        double[] _boardKValuesConfiguration;
        double[] _boardAFValuesConfiguration;
        /// <summary>
        /// Set once in the constructor. It is used to build the four file paths, and the A and B
        /// loaders compare it with the EID stored in the file header.
        /// </summary>
        readonly uint _eid;

        /// <summary>
        /// Builds the full path of one binary table by passing the unit ID and the table's file
        /// name to EMPaths.ApplicationDataConfigFolder. The loaders pass this instance's own ID.
        /// </summary>
        public string ConfigurationAFullName(uint eid) => EMPaths.ApplicationDataConfigFolder(eid, DaqConfigurationFile.ConfigurationFileNameA, true);
        public string ConfigurationBFullName(uint eid) => EMPaths.ApplicationDataConfigFolder(eid, DaqConfigurationFile.ConfigurationFileNameB, true);
        public string ConfigurationBKValuesFullName(uint eid) => EMPaths.ApplicationDataConfigFolder(eid, DaqConfigurationFile.ConfigurationFileNameBK, true);
        public string ConfigurationAFValuesFullName(uint eid) => EMPaths.ApplicationDataConfigFolder(eid, DaqConfigurationFile.ConfigurationFileNameAF, true);
        /// <summary>
        /// True only when all four flags are set. An XML import can also set a flag, so true does
        /// not prove that every binary file was read.
        /// </summary>
        public bool IsLoaded() => _ConfigurationALoaded && _ConfigurationBLoaded && _ConfigurationAFValuesLoaded && _ConfigurationBKValuesLoaded;

        /// <summary>
        /// Each loader clears its own flag and table before reading, so calling this again reloads
        /// every table from disk.
        /// </summary>
        public bool LoadConfigurations()
        {
            // Stops at the first failure, so the later tables are not even attempted. IsLoaded
            // needs all four.
            return LoadDaqConfiguration() && LoadBoardConfiguration() && LoadBoardAFValuesConfiguration() && LoadBoardKValuesConfiguration();
        }

        /// <summary>
        /// Returns the A loaded flag. Errors inside the read are caught and shown in message boxes.
        /// A non-empty fileName reads another file in the same format, and that path is kept as
        /// FileName for later XML import and export.
        /// </summary>
        public bool LoadDaqConfiguration(bool checkEID = true, string fileName = "")
        {
            // The flag is cleared before any I/O, so a failure at any later point leaves A
            // reported as not loaded.
            _configDaqInfo = new ConfigInfo {Version = 0};
            _ConfigurationALoaded = false;
            try
            {
                // Dropping the old array first means a failed load leaves it null, and every A
                // lookup tests for null before reading it.
                _daqConfiguration = null;
                // An empty fileName means the unit's default ConfigA path.
                _configDaqInfo.FileName = fileName == "" ? ConfigurationAFullName(_eid) : fileName;
                // FileMode.Open requires the file to exist, so a missing file throws into the
                // catch below. FileShare.Read lets other readers open the same file while it is
                // read here.
                using(var reader = new BinaryReader(File.Open(_configDaqInfo.FileName, FileMode.Open, FileAccess.Read, FileShare.Read)))
                {
                    // Only format version 1 is read. Any other version shows an error and leaves
                    // the flag false.
                    _configDaqInfo.Version = reader.ReadInt32();
                    if (_configDaqInfo.Version == 1)
                    {
                        _configDaqInfo.EID = reader.ReadUInt32();
                        // With checkEID false, a file from another unit is accepted.
                        if (_configDaqInfo.EID == _eid || checkEID == false)
                        {
                            // The header fields are read in fixed order, and BinaryReader reads
                            // each one little-endian.
                            _configDaqInfo.FrequencyStart = reader.ReadInt32();
                            _configDaqInfo.FrequencyEnd = reader.ReadInt32();
                            _configDaqInfo.FrequencyStep = reader.ReadInt32();
                            _configDaqInfo.MeasuremntTypeaCount = reader.ReadInt32();
                            _configDaqInfo.MeasuremntsCount = reader.ReadInt32();
                            _configDaqInfo.RefAntennaCount = reader.ReadInt32();
                            _configDaqInfo.Rows = reader.ReadInt32();
                            _configDaqInfo.Columns = reader.ReadInt32();
                            _configDaqInfo.Phase00Max = reader.ReadUInt16();
                            _configDaqInfo.Phase00Min = reader.ReadUInt16();
                            _configDaqInfo.Phase90Max = reader.ReadUInt16();
                            _configDaqInfo.Phase90Min = reader.ReadUInt16();
                            // Number of frequency points, inclusive of both ends. Example:
                            // 100..1000 step 10 gives 91. A zero step throws and is reported
                            // through the catch below.
                            int frecuencies = (_configDaqInfo.FrequencyEnd - _configDaqInfo.FrequencyStart) / _configDaqInfo.FrequencyStep + 1;
                            // This equals ConfigInfo.RecordSize. The amplitude and phase lookups
                            // read up to slot 16 + 3 = 19 of each record, so they need a record
                            // size of at least 20.
                            int measurementTypes = (_configDaqInfo.MeasuremntTypeaCount * _configDaqInfo.MeasuremntsCount);
                            // One flat record of RecordSize floats per frequency, with no antenna
                            // or probe dimensions.
                            int size = frecuencies * measurementTypes; // amplitude + adjustment+phases
                            // Example: 91 frequencies with a record size of 20 give 1820 floats,
                            // or 7280 bytes after the 48-byte header. A shorter file throws at the
                            // first missing float, and the flag stays false.
                            _daqConfiguration = new float[size];
                            for (int i = 0; i < size; i++)
                                _daqConfiguration[i] = reader.ReadSingle();
                            // Set only after every float has been read.
                            _ConfigurationALoaded = true;
                        }
                        else
                            MessageBox.Show("Configuration file dose not match to RFS unit.\n No configuration loaded.", "Config Error");
                    }
                    else
                        MessageBox.Show("Error loading ConfigA file.", "Config Error");
                    // The using block disposes the reader as well, so this Close is redundant.
                    reader.Close();
                }
            } catch(Exception e) {
                // A missing, locked or short file ends here with the flag still false, so the
                // method returns false.
                MessageBox.Show("Error loading ConfigA file.\n" + e.Message, "Config Error");
            }
            return _ConfigurationALoaded;
        }

        /// <summary>
        /// Writes the loaded A table to the binary path plus fileNameEx. Nothing happens when A is
        /// not loaded or the target already exists. The output is an xml root with an A element
        /// holding one element per header field and a VALUES element with one child per frequency.
        /// </summary>
        public void DaqConfigurationToXML(string fileNameEx)
        {
            if (_ConfigurationALoaded)
            {
                // The export path is the binary file path plus a suffix, and an existing export is
                // never overwritten.
                var fileName = _configDaqInfo.FileName + fileNameEx;
                if (File.Exists(fileName) == false)
                {
                    var xmlDoc = new XmlDocument();
                    var node = xmlDoc.CreateElement("xml");
                    xmlDoc.AppendChild(node);
                    var nodeA = xmlDoc.CreateElement("A");
                    // <A>
                    var nodeVersion = xmlDoc.CreateElement("Version");
                    // Header numbers use the default ToString, while the float values below use
                    // the invariant culture, which matches how DaqConfigurationFromXML parses each
                    // of them.
                    nodeVersion.InnerText = _configDaqInfo.Version.ToString();
                    nodeA.AppendChild(nodeVersion);
                    var nodeEID = xmlDoc.CreateElement("EID");
                    nodeEID.InnerText = _configDaqInfo.EID.ToString();
                    nodeA.AppendChild(nodeEID);
                    var nodeFrequencyStart = xmlDoc.CreateElement("FrequencyStart");
                    nodeFrequencyStart.InnerText = _configDaqInfo.FrequencyStart.ToString();
                    nodeA.AppendChild(nodeFrequencyStart);
                    var nodeFrequencyEnd = xmlDoc.CreateElement("FrequencyEnd");
                    nodeFrequencyEnd.InnerText = _configDaqInfo.FrequencyEnd.ToString();
                    nodeA.AppendChild(nodeFrequencyEnd);
                    var nodeFrequencyStep = xmlDoc.CreateElement("FrequencyStep");
                    nodeFrequencyStep.InnerText = _configDaqInfo.FrequencyStep.ToString();
                    nodeA.AppendChild(nodeFrequencyStep);
                    var nodeMeasuremntTypeaCount = xmlDoc.CreateElement("MeasuremntTypeaCount");
                    nodeMeasuremntTypeaCount.InnerText = _configDaqInfo.MeasuremntTypeaCount.ToString();
                    nodeA.AppendChild(nodeMeasuremntTypeaCount);
                    var nodeMeasuremntsCount = xmlDoc.CreateElement("MeasuremntsCount");
                    nodeMeasuremntsCount.InnerText = _configDaqInfo.MeasuremntsCount.ToString();
                    nodeA.AppendChild(nodeMeasuremntsCount);
                    var nodeRefAntennaCount = xmlDoc.CreateElement("RefAntennaCount");
                    nodeRefAntennaCount.InnerText = _configDaqInfo.RefAntennaCount.ToString();
                    nodeA.AppendChild(nodeRefAntennaCount);
                    var nodeRows = xmlDoc.CreateElement("Rows");
                    nodeRows.InnerText = _configDaqInfo.Rows.ToString();
                    nodeA.AppendChild(nodeRows);
                    var nodeColumns = xmlDoc.CreateElement("Columns");
                    nodeColumns.InnerText = _configDaqInfo.Columns.ToString();
                    nodeA.AppendChild(nodeColumns);
                    var nodePhase00Max = xmlDoc.CreateElement("Phase00Max");
                    nodePhase00Max.InnerText = _configDaqInfo.Phase00Max.ToString();
                    nodeA.AppendChild(nodePhase00Max);
                    var nodePhase00Min = xmlDoc.CreateElement("Phase00Min");
                    nodePhase00Min.InnerText = _configDaqInfo.Phase00Min.ToString();
                    nodeA.AppendChild(nodePhase00Min);
                    var nodePhase90Max = xmlDoc.CreateElement("Phase90Max");
                    nodePhase90Max.InnerText = _configDaqInfo.Phase90Max.ToString();
                    nodeA.AppendChild(nodePhase90Max);
                    var nodePhase90Min = xmlDoc.CreateElement("Phase90Min");
                    nodePhase90Min.InnerText = _configDaqInfo.Phase90Min.ToString();
                    nodeA.AppendChild(nodePhase90Min);
                    //<VALUES>
                    int frecuencies = (_configDaqInfo.FrequencyEnd - _configDaqInfo.FrequencyStart) / _configDaqInfo.FrequencyStep + 1;
                    int measurementsPerFrecuency = _configDaqInfo.MeasuremntTypeaCount * _configDaqInfo.MeasuremntsCount;
                    var nodeVALUES = xmlDoc.CreateElement("VALUES");
                    for (int i = 0; i < frecuencies; i++)
                    {
                        int frequency = _configDaqInfo.FrequencyStart + _configDaqInfo.FrequencyStep * i;
                        // Element names carry the frequency, for example F_100Mhz, but the
                        // importer ignores the names and takes the values in document order.
                        var nodeF = xmlDoc.CreateElement($"F_{frequency}Mhz");
                        string measurementsValue = "";
                        for (int j = 0; j < measurementsPerFrecuency; j++)
                            measurementsValue += _daqConfiguration[measurementsPerFrecuency * i + j].ToString(CultureInfo.InvariantCulture) + ",";
                        // Removing the trailing comma makes the importer's Split give exactly one
                        // item per value.
                        measurementsValue = measurementsValue.TrimEnd(',');
                        nodeF.InnerText = measurementsValue;
                        nodeVALUES.AppendChild(nodeF);
                    }
                    nodeA.AppendChild(nodeVALUES);
                    node.AppendChild(nodeA);
                    xmlDoc.Save(fileName);
                }
            }
        }

        /// <summary>
        /// Reads an A element from the binary path plus fileNameEx, so _configDaqInfo must already
        /// exist from a load or InitConfigDaqInfo. Header elements overwrite the current header
        /// field by field, and a VALUES element fills the array and sets the A flag.
        /// </summary>
        public void DaqConfigurationFromXML(string fileNameEx)
        {
            var fileName = _configDaqInfo.FileName + fileNameEx;
            var xmlDoc = new XmlDocument();
            // Load sits outside the per-node try, so a missing file or malformed XML throws to the
            // caller.
            xmlDoc.Load(fileName);
            foreach (XmlNode nodeA in xmlDoc.DocumentElement.ChildNodes)
            {
                // A parse error stops only the current top-level node. Fields already set stay
                // changed, and the loaded flag may stay as it was.
                try
                {
                    // ToUpper makes element names case-insensitive, and comments are skipped at
                    // both levels.
                    switch (nodeA.Name.ToUpper())
                    {
                        case "#COMMENT": break;
                        case "A":
                            foreach (XmlNode node in nodeA.ChildNodes)
                            {
                                switch (node.Name.ToUpper())
                                {
                                    // Version and EID are stored as read and are not checked,
                                    // unlike in the binary loader.
                                    case "VERSION": _configDaqInfo.Version = int.Parse(node.InnerText); break;
                                    case "EID": _configDaqInfo.EID = uint.Parse(node.InnerText); break;
                                    case "FREQUENCYSTART": _configDaqInfo.FrequencyStart = int.Parse(node.InnerText); break;
                                    case "FREQUENCYEND": _configDaqInfo.FrequencyEnd = int.Parse(node.InnerText); break;
                                    case "FREQUENCYSTEP": _configDaqInfo.FrequencyStep = int.Parse(node.InnerText); break;
                                    case "MEASUREMNTTYPEACOUNT": _configDaqInfo.MeasuremntTypeaCount = int.Parse(node.InnerText); break;
                                    case "MEASUREMNTSCOUNT": _configDaqInfo.MeasuremntsCount = int.Parse(node.InnerText); break;
                                    case "REFANTENNACOUNT": _configDaqInfo.RefAntennaCount = int.Parse(node.InnerText); break;
                                    case "ROWS": _configDaqInfo.Rows = int.Parse(node.InnerText); break;
                                    case "COLUMNS": _configDaqInfo.Columns = int.Parse(node.InnerText); break;
                                    case "PHASE00MAX": _configDaqInfo.Phase00Max = ushort.Parse(node.InnerText); break;
                                    case "PHASE00MIN": _configDaqInfo.Phase00Min = ushort.Parse(node.InnerText); break;
                                    case "PHASE90MAX": _configDaqInfo.Phase90Max = ushort.Parse(node.InnerText); break;
                                    case "PHASE90MIN": _configDaqInfo.Phase90Min = ushort.Parse(node.InnerText); break;
                                    case "VALUES":
                                        {
                                            // The size uses the header fields parsed so far, so
                                            // VALUES must come after the header elements it
                                            // depends on. Otherwise the older header values decide
                                            // the size.
                                            int frecuencies = (_configDaqInfo.FrequencyEnd - _configDaqInfo.FrequencyStart) / _configDaqInfo.FrequencyStep + 1;
                                            int measurementsPerFrecuency = _configDaqInfo.MeasuremntTypeaCount * _configDaqInfo.MeasuremntsCount;
                                            int size = frecuencies * measurementsPerFrecuency;
                                            // An existing array is reused and not resized. More
                                            // values than its length throw, and fewer leave the
                                            // old values in the tail.
                                            if (_daqConfiguration == null)
                                            {
                                                _daqConfiguration = new float[size];
                                            }
                                            int index = 0;
                                            // Element names are ignored. The values of all
                                            // frequency elements are appended in document order
                                            // through one running index.
                                            foreach (XmlNode nodeF in node.ChildNodes)
                                            {
                                                var measurementsValue = nodeF.InnerText;
                                                var values = measurementsValue.Split(',');
                                                // Values are parsed with the invariant culture,
                                                // so the decimal separator is always a dot and
                                                // never clashes with the comma list separator.
                                                foreach (var stringValue in values)
                                                    _daqConfiguration[index++] = float.Parse(stringValue, CultureInfo.InvariantCulture); 
                                            }
                                            // Set once the values are in, whatever their count.
                                            _ConfigurationALoaded = true;
                                            break;
                                        }
                                    case "#COMMENT": break;
                                    default:
                                        // Both log lines carry the element's text rather than its
                                        // name.
                                        Trace.Log(node.InnerText, Trace.TraceLevel.RELEASE, true);
                                        Trace.Log("Unknown CONFIG property " + node.InnerText, Trace.TraceLevel.RELEASE, true);
                                        break;
                                }
                            }
                            break;
                        default:
                            Trace.Log("Unknown xml node: " + nodeA.Name, Trace.TraceLevel.RELEASE, true);
                            break;
                    }
                }
                catch(Exception e)
                {
                    // The error is logged and the loop moves on to the next top-level node.
                    Trace.Log("Error parsing " + fileName + ": " + e.Message, Trace.TraceLevel.RELEASE, true);
                }
            }
        }

        /// <summary>
        /// Uses the same binary format and checks as LoadDaqConfiguration, but always reads the
        /// unit's default ConfigB path. The values are sized by antennas, rows and columns as well
        /// as by frequency and record size.
        /// </summary>
        public bool LoadBoardConfiguration(bool checkEID = true)
        {
            _configBoardInfo = new ConfigInfo { FileName = "", Version = 0 };
            _ConfigurationBLoaded = false;
            try
            {
                _boardConfiguration = null;
                _configBoardInfo.FileName = ConfigurationBFullName(_eid);


                using (var reader = new BinaryReader(File.Open(_configBoardInfo.FileName, FileMode.Open, FileAccess.Read, FileShare.Read)))
                {
                    _configBoardInfo.Version = reader.ReadInt32();
                    if (_configBoardInfo.Version == 1)
                    {
                        _configBoardInfo.EID = reader.ReadUInt32();
                        if (_configBoardInfo.EID == _eid || checkEID == false)
                        {
                            _configBoardInfo.FrequencyStart = reader.ReadInt32();
                            _configBoardInfo.FrequencyEnd = reader.ReadInt32();
                            _configBoardInfo.FrequencyStep = reader.ReadInt32();
                            _configBoardInfo.MeasuremntTypeaCount = reader.ReadInt32();
                            _configBoardInfo.MeasuremntsCount = reader.ReadInt32();
                            _configBoardInfo.RefAntennaCount = reader.ReadInt32();
                            _configBoardInfo.Rows = reader.ReadInt32();
                            _configBoardInfo.Columns = reader.ReadInt32();
                            _configBoardInfo.Phase00Max = reader.ReadUInt16();
                            _configBoardInfo.Phase00Min = reader.ReadUInt16();
                            _configBoardInfo.Phase90Max = reader.ReadUInt16();
                            _configBoardInfo.Phase90Min = reader.ReadUInt16();
                            int frecuencies = (_configBoardInfo.FrequencyEnd - _configBoardInfo.FrequencyStart) / _configBoardInfo.FrequencyStep + 1;
                            int measurementTypes = (_configBoardInfo.MeasuremntTypeaCount * _configBoardInfo.MeasuremntsCount);
                            // The file stores floats for every frequency, antenna and probe
                            // position as declared in its header. The lookups assume 5 antennas
                            // and 24*16 positions.
                            int size = frecuencies * measurementTypes * _configBoardInfo.RefAntennaCount * _configBoardInfo.Rows * _configBoardInfo.Columns; // amplitude + adjustment+phases
                            // Example: 91 frequencies, record size 5, 5 antennas, 24 rows and 16
                            // columns give 91 × 5 × 5 × 384 = 873,600 floats, about 3.5 MB. The
                            // lookups read slots 0 to 4 of each board record, so the record size
                            // must be at least 5.
                            _boardConfiguration = new float[size];
                            for (int i = 0; i < size; i++)
                                _boardConfiguration[i] = reader.ReadSingle();
                            _ConfigurationBLoaded = true;
                        }
                        else
                            MessageBox.Show("Configuration file dose not match to RFS unit.\n No configuration loaded.", "Config Error");
                    }
                    else
                        MessageBox.Show("Error loading ConfigB file.", "Config Error");
                    reader.Close();
                }
            }
            catch (Exception e)
            {
                MessageBox.Show("Error loading ConfigB file.\n" + e.Message, "Config Error");
            }
            return _ConfigurationBLoaded;
        }


        /// <summary>
        /// Writes the loaded B table to the binary path plus fileNameEx, but only when B is loaded
        /// and the target does not exist yet. VALUES holds nested F_{freq}Mhz, REF_n and Probe_n
        /// elements, and each probe holds one comma list of RecordSize values.
        /// </summary>
        public void BoardConfigurationToXML(string fileNameEx)
        {
            if (_ConfigurationBLoaded)
            {
                var fileName = _configBoardInfo.FileName + fileNameEx;
                if (File.Exists(fileName) == false)
                {
                    var xmlDoc = new XmlDocument();
                    var node = xmlDoc.CreateElement("xml");
                    xmlDoc.AppendChild(node);
                    var nodeA = xmlDoc.CreateElement("A");
                    // <A>
                    var nodeVersion = xmlDoc.CreateElement("Version");
                    nodeVersion.InnerText = _configBoardInfo.Version.ToString();
                    nodeA.AppendChild(nodeVersion);
                    var nodeEID = xmlDoc.CreateElement("EID");
                    nodeEID.InnerText = _configBoardInfo.EID.ToString();
                    nodeA.AppendChild(nodeEID);
                    var nodeFrequencyStart = xmlDoc.CreateElement("FrequencyStart");
                    nodeFrequencyStart.InnerText = _configBoardInfo.FrequencyStart.ToString();
                    nodeA.AppendChild(nodeFrequencyStart);
                    var nodeFrequencyEnd = xmlDoc.CreateElement("FrequencyEnd");
                    nodeFrequencyEnd.InnerText = _configBoardInfo.FrequencyEnd.ToString();
                    nodeA.AppendChild(nodeFrequencyEnd);
                    var nodeFrequencyStep = xmlDoc.CreateElement("FrequencyStep");
                    nodeFrequencyStep.InnerText = _configBoardInfo.FrequencyStep.ToString();
                    nodeA.AppendChild(nodeFrequencyStep);
                    var nodeMeasuremntTypeaCount = xmlDoc.CreateElement("MeasuremntTypeaCount");
                    nodeMeasuremntTypeaCount.InnerText = _configBoardInfo.MeasuremntTypeaCount.ToString();
                    nodeA.AppendChild(nodeMeasuremntTypeaCount);
                    var nodeMeasuremntsCount = xmlDoc.CreateElement("MeasuremntsCount");
                    nodeMeasuremntsCount.InnerText = _configBoardInfo.MeasuremntsCount.ToString();
                    nodeA.AppendChild(nodeMeasuremntsCount);
                    var nodeRefAntennaCount = xmlDoc.CreateElement("RefAntennaCount");
                    nodeRefAntennaCount.InnerText = _configBoardInfo.RefAntennaCount.ToString();
                    nodeA.AppendChild(nodeRefAntennaCount);
                    var nodeRows = xmlDoc.CreateElement("Rows");
                    nodeRows.InnerText = _configBoardInfo.Rows.ToString();
                    nodeA.AppendChild(nodeRows);
                    var nodeColumns = xmlDoc.CreateElement("Columns");
                    nodeColumns.InnerText = _configBoardInfo.Columns.ToString();
                    nodeA.AppendChild(nodeColumns);
                    var nodePhase00Max = xmlDoc.CreateElement("Phase00Max");
                    nodePhase00Max.InnerText = _configBoardInfo.Phase00Max.ToString();
                    nodeA.AppendChild(nodePhase00Max);
                    var nodePhase00Min = xmlDoc.CreateElement("Phase00Min");
                    nodePhase00Min.InnerText = _configBoardInfo.Phase00Min.ToString();
                    nodeA.AppendChild(nodePhase00Min);
                    var nodePhase90Max = xmlDoc.CreateElement("Phase90Max");
                    nodePhase90Max.InnerText = _configBoardInfo.Phase90Max.ToString();
                    nodeA.AppendChild(nodePhase90Max);
                    var nodePhase90Min = xmlDoc.CreateElement("Phase90Min");
                    nodePhase90Min.InnerText = _configBoardInfo.Phase90Min.ToString();
                    nodeA.AppendChild(nodePhase90Min);
                    //<VALUES>
                    int frecuencies = (_configBoardInfo.FrequencyEnd - _configBoardInfo.FrequencyStart) / _configBoardInfo.FrequencyStep + 1;
                    int measurementsPerFrecuency = _configBoardInfo.MeasuremntTypeaCount * _configBoardInfo.MeasuremntsCount;
                    var nodeVALUES = xmlDoc.CreateElement("VALUES");



                    // Frequencies form the outer loop, then antennas, then probes, which is the
                    // same nesting the importer flattens back in order.
                    for (int f = 0; f < frecuencies; f++)
                    {
                        int frequency = _configBoardInfo.FrequencyStart + _configBoardInfo.FrequencyStep * f;
                        var nodeF = xmlDoc.CreateElement($"F_{frequency}Mhz");
                        for (int refAntenna = 0; refAntenna < _configBoardInfo.RefAntennaCount; refAntenna++)
                        {
                            var nodeRef = xmlDoc.CreateElement($"REF_{refAntenna}");
                            for (int probe = 0; probe < _configBoardInfo.Rows*_configBoardInfo.Columns; probe++)
                            {
                                var nodeProbe = xmlDoc.CreateElement($"Probe_{probe}");
                                string measurementsValue = "";
                                for (int m = 0; m < measurementsPerFrecuency; m++)
                                {
                                    // Same fixed 5*24*16 stride as the amplitude and phase
                                    // lookups, so the exported probe order matches the order the
                                    // lookups read, whatever Rows and Columns say.
                                    int index = _configBoardInfo.RecordSize * (f * 5 * 24 * 16 + refAntenna * 24 * 16 + probe) + m;
                                    measurementsValue += _boardConfiguration[index].ToString(CultureInfo.InvariantCulture) + ",";
                                }
                                measurementsValue = measurementsValue.TrimEnd(',');
                                nodeProbe.InnerText = measurementsValue;
                                nodeRef.AppendChild(nodeProbe);
                            }
                            nodeF.AppendChild(nodeRef);
                        }
                        nodeVALUES.AppendChild(nodeF);
                    }
                    nodeA.AppendChild(nodeVALUES);
                    node.AppendChild(nodeA);
                    xmlDoc.Save(fileName);
                }
            }
        }

        /// <summary>
        /// Reads the nested F, REF and Probe elements back into the B array with one running index
        /// in document order. That order matches the fixed-stride layout the lookups read only when
        /// the file has 5 REF elements per frequency and 384 Probe elements per REF. Header
        /// elements and errors are handled as in DaqConfigurationFromXML.
        /// </summary>
        public void BoardConfigurationFromXML(string fileNameEx)
        {
            var fileName = _configBoardInfo.FileName + fileNameEx;
            var xmlDoc = new XmlDocument();
            xmlDoc.Load(fileName);
            foreach (XmlNode nodeA in xmlDoc.DocumentElement.ChildNodes)
            {
                try
                {
                    switch (nodeA.Name.ToUpper())
                    {
                        case "#COMMENT": break;
                        case "A":
                            foreach (XmlNode node in nodeA.ChildNodes)
                            {
                                switch (node.Name.ToUpper())
                                {
                                    case "VERSION": _configBoardInfo.Version = int.Parse(node.InnerText); break;
                                    case "EID": _configBoardInfo.EID = uint.Parse(node.InnerText); break;
                                    case "FREQUENCYSTART": _configBoardInfo.FrequencyStart = int.Parse(node.InnerText); break;
                                    case "FREQUENCYEND": _configBoardInfo.FrequencyEnd = int.Parse(node.InnerText); break;
                                    case "FREQUENCYSTEP": _configBoardInfo.FrequencyStep = int.Parse(node.InnerText); break;
                                    case "MEASUREMNTTYPEACOUNT": _configBoardInfo.MeasuremntTypeaCount = int.Parse(node.InnerText); break;
                                    case "MEASUREMNTSCOUNT": _configBoardInfo.MeasuremntsCount = int.Parse(node.InnerText); break;
                                    case "REFANTENNACOUNT": _configBoardInfo.RefAntennaCount = int.Parse(node.InnerText); break;
                                    case "ROWS": _configBoardInfo.Rows = int.Parse(node.InnerText); break;
                                    case "COLUMNS": _configBoardInfo.Columns = int.Parse(node.InnerText); break;
                                    case "PHASE00MAX": _configBoardInfo.Phase00Max = ushort.Parse(node.InnerText); break;
                                    case "PHASE00MIN": _configBoardInfo.Phase00Min = ushort.Parse(node.InnerText); break;
                                    case "PHASE90MAX": _configBoardInfo.Phase90Max = ushort.Parse(node.InnerText); break;
                                    case "PHASE90MIN": _configBoardInfo.Phase90Min = ushort.Parse(node.InnerText); break;
                                    case "VALUES":
                                        {
                                            int frecuencies = (_configBoardInfo.FrequencyEnd - _configBoardInfo.FrequencyStart) / _configBoardInfo.FrequencyStep + 1;
                                            int measurementsPerFrecuency = _configBoardInfo.MeasuremntTypeaCount * _configBoardInfo.MeasuremntsCount;
                                            // Same size formula as the binary loader. It is used
                                            // only when no array exists yet.
                                            int size = frecuencies * measurementsPerFrecuency * _configBoardInfo.RefAntennaCount * _configBoardInfo.Rows * _configBoardInfo.Columns;
                                            if (_boardConfiguration == null)
                                            {
                                                _boardConfiguration = new float[size];
                                            }
                                            int index = 0;
                                            foreach (XmlNode nodeF in node.ChildNodes)
                                            {
                                                foreach (XmlNode nodeRef in nodeF.ChildNodes)
                                                {
                                                    foreach (XmlNode nodeProbe in nodeRef.ChildNodes)
                                                    {
                                                        var measurementsValue = nodeProbe.InnerText;
                                                        var values = measurementsValue.Split(',');
                                                        foreach (var stringValue in values)
                                                            _boardConfiguration[index++] = float.Parse(stringValue, CultureInfo.InvariantCulture);
                                                    }
                                                }
                                            }
                                            // Set after all nested values have been read, whatever
                                            // their count.
                                            _ConfigurationBLoaded = true;
                                            break;
                                        }
                                    case "#COMMENT": break;
                                    default:
                                        Trace.Log(node.InnerText, Trace.TraceLevel.RELEASE, true);
                                        Trace.Log("Unknown CONFIG property " + node.InnerText, Trace.TraceLevel.RELEASE, true);
                                        break;
                                }
                            }
                            break;
                        default:
                            Trace.Log("Unknown xml node: " + nodeA.Name, Trace.TraceLevel.RELEASE, true);
                            break;
                    }
                }
                catch (Exception e)
                {
                    Trace.Log("Error parsing " + fileName + ": " + e.Message, Trace.TraceLevel.RELEASE, true);
                }
            }
        }

        /// <summary>
        /// Reads the K table, which has the same 48-byte header as the other tables but stores
        /// doubles instead of floats.
        /// </summary>
        public bool LoadBoardKValuesConfiguration(bool checkEID = true)
        {
            _configBoardKValuesInfo = new ConfigInfo { Version = 0 };
            _ConfigurationBKValuesLoaded = false;
            try
            {
                // Cleared first, so a failed read leaves K null with its flag false, and GetK then
                // returns its fallback.
                _boardKValuesConfiguration = null;
                _configBoardKValuesInfo.FileName = ConfigurationBKValuesFullName(_eid);
                using (var reader = new BinaryReader(File.Open(_configBoardKValuesInfo.FileName, FileMode.Open, FileAccess.Read, FileShare.Read)))
                {
                    _configBoardKValuesInfo.Version = reader.ReadInt32();
                    if (_configBoardKValuesInfo.Version == 1)
                    {
                        // The EID is read but not compared, even though checkEID is a parameter.
                        _configBoardKValuesInfo.EID = reader.ReadUInt32();
                        _configBoardKValuesInfo.FrequencyStart = reader.ReadInt32();
                        _configBoardKValuesInfo.FrequencyEnd = reader.ReadInt32();
                        _configBoardKValuesInfo.FrequencyStep = reader.ReadInt32();
                        _configBoardKValuesInfo.MeasuremntTypeaCount = reader.ReadInt32();
                        _configBoardKValuesInfo.MeasuremntsCount = reader.ReadInt32();
                        _configBoardKValuesInfo.RefAntennaCount = reader.ReadInt32();
                        _configBoardKValuesInfo.Rows = reader.ReadInt32();
                        _configBoardKValuesInfo.Columns = reader.ReadInt32();
                        _configBoardKValuesInfo.Phase00Max = reader.ReadUInt16();
                        _configBoardKValuesInfo.Phase00Min = reader.ReadUInt16();
                        _configBoardKValuesInfo.Phase90Max = reader.ReadUInt16();
                        _configBoardKValuesInfo.Phase90Min = reader.ReadUInt16();
                        int frecuencies = (_configBoardKValuesInfo.FrequencyEnd - _configBoardKValuesInfo.FrequencyStart) / _configBoardKValuesInfo.FrequencyStep + 1;
                        // K and AF tables hold one double per measurement type per frequency. The
                        // lookups index them by frequency only, which fits a count of 1.
                        var measurementsPerFrecuency = _configBoardKValuesInfo.MeasuremntTypeaCount;
                        // Example: 91 frequencies with a count of 1 give 91 doubles, or 728 bytes
                        // after the header.
                        var size = frecuencies * measurementsPerFrecuency;
                        _boardKValuesConfiguration = new double[size];
                        for (int i = 0; i < size; i++)
                            _boardKValuesConfiguration[i] = reader.ReadDouble();
                        // Set only after every double has been read.
                        _ConfigurationBKValuesLoaded = true;
                    }
                    else
                        MessageBox.Show("Error loading ConfigB K file.", "Config Error");
                    reader.Close();
                }
            }
            catch (Exception e)
            {
                MessageBox.Show("Error loading ConfigB K file.\n" + e.Message, "Config Error");
            }
            return _ConfigurationBKValuesLoaded;
        }

        /// <summary>
        /// Configuration files for absorbing factor values. They don't have attenuations.
        /// </summary>
        /// <param name="checkEID"></param>
        /// <returns></returns>
        public bool LoadBoardAFValuesConfiguration(bool checkEID = true)
        {
            // Uses the same header layout as the K loader. The binary file must still exist and
            // carry version 1 for the AF table to be allocated at all.
            _configBoardAFValuesInfo = new ConfigInfo { Version = 0 };
            _ConfigurationAFValuesLoaded = false;
            try
            {
                _boardAFValuesConfiguration = null;
                _configBoardAFValuesInfo.FileName = ConfigurationAFValuesFullName(_eid); 
                using (var reader = new BinaryReader(File.Open(_configBoardAFValuesInfo.FileName, FileMode.Open, FileAccess.Read, FileShare.Read)))
                {
                    _configBoardAFValuesInfo.Version = reader.ReadInt32();
                    if (_configBoardAFValuesInfo.Version == 1)
                    {
                        _configBoardAFValuesInfo.EID = reader.ReadUInt32();
                        _configBoardAFValuesInfo.FrequencyStart = reader.ReadInt32();
                        _configBoardAFValuesInfo.FrequencyEnd = reader.ReadInt32();
                        _configBoardAFValuesInfo.FrequencyStep = reader.ReadInt32();
                        _configBoardAFValuesInfo.MeasuremntTypeaCount = reader.ReadInt32();
                        _configBoardAFValuesInfo.MeasuremntsCount = reader.ReadInt32();
                        _configBoardAFValuesInfo.RefAntennaCount = reader.ReadInt32();
                        _configBoardAFValuesInfo.Rows = reader.ReadInt32();
                        _configBoardAFValuesInfo.Columns = reader.ReadInt32();
                        _configBoardAFValuesInfo.Phase00Max = reader.ReadUInt16();
                        _configBoardAFValuesInfo.Phase00Min = reader.ReadUInt16();
                        _configBoardAFValuesInfo.Phase90Max = reader.ReadUInt16();
                        _configBoardAFValuesInfo.Phase90Min = reader.ReadUInt16();
                        int frecuencies = (_configBoardAFValuesInfo.FrequencyEnd - _configBoardAFValuesInfo.FrequencyStart) / _configBoardAFValuesInfo.FrequencyStep + 1;
                        var measurementsPerFrecuency = _configBoardAFValuesInfo.MeasuremntTypeaCount;
                        var size = frecuencies * measurementsPerFrecuency;
                        // Holds one double per measurement type per frequency. GetAF and the
                        // exporter index it by frequency only.
                        _boardAFValuesConfiguration = new double[size];
                        // The binary AF values are not read. Every entry starts at 0.0, and only
                        // the ".xml" file read below can give real values.
                        for (int i = 0; i < size; i++)
                            _boardAFValuesConfiguration[i] = 0.0;
                        // The AF flag is true here with every value at 0, so GetAF gives 62 unless
                        // the XML import supplies other values.
                        _ConfigurationAFValuesLoaded = true;
                    }
                    else
                        MessageBox.Show("Error loading ConfigB K file.", "Config Error");
                    reader.Close();
                }

                // The export runs before the import, so ".exported.xml" shows the zero-filled
                // state. It is written only if that file does not exist yet.
                if (_ConfigurationAFValuesLoaded)
                {
                    AFConfigurationToXML(".exported.xml");
                }

                // This file is optional. When it exists it overwrites the zeros, and it can set
                // the loaded flag even after a failed binary read.
                var fileNameXml = _configBoardAFValuesInfo.FileName + ".xml";
                // An import error from Load is caught by the outer catch below, which shows a
                // message box. The method then returns whatever flag the binary part had set.
                if (File.Exists(fileNameXml))
                    AFConfigurationFromXML(".xml");
            }
            catch (Exception e)
            {
                MessageBox.Show("Error loading Config AF file.\n" + e.Message, "Config Error");
            }
            return _ConfigurationAFValuesLoaded;
        }

        /// <summary>
        /// Writes one AF value per frequency under an AF element, at the AF binary path plus
        /// fileNameEx, only if that file does not exist yet.
        /// </summary>
        public void AFConfigurationToXML(string fileNameEx)
        {
            // The export is gated on the board (B) flag, not the AF flag. LoadConfigurations loads
            // B before AF, so in that order B is already set.
            if (_ConfigurationBLoaded)
            {
                var fileName = _configBoardAFValuesInfo.FileName + fileNameEx;
                if (File.Exists(fileName) == false)
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    var node = xmlDoc.CreateElement("xml");
                    xmlDoc.AppendChild(node);
                    // The element is named AF rather than A, which is the name
                    // AFConfigurationFromXML looks for.
                    var nodeA = xmlDoc.CreateElement("AF");
                    // <AF>
                    var nodeVersion = xmlDoc.CreateElement("Version");
                    nodeVersion.InnerText = _configBoardAFValuesInfo.Version.ToString();
                    nodeA.AppendChild(nodeVersion);
                    var nodeEID = xmlDoc.CreateElement("EID");
                    nodeEID.InnerText = _configBoardAFValuesInfo.EID.ToString();
                    nodeA.AppendChild(nodeEID);
                    var nodeFrequencyStart = xmlDoc.CreateElement("FrequencyStart");
                    nodeFrequencyStart.InnerText = _configBoardAFValuesInfo.FrequencyStart.ToString();
                    nodeA.AppendChild(nodeFrequencyStart);
                    var nodeFrequencyEnd = xmlDoc.CreateElement("FrequencyEnd");
                    nodeFrequencyEnd.InnerText = _configBoardAFValuesInfo.FrequencyEnd.ToString();
                    nodeA.AppendChild(nodeFrequencyEnd);
                    var nodeFrequencyStep = xmlDoc.CreateElement("FrequencyStep");
                    nodeFrequencyStep.InnerText = _configBoardAFValuesInfo.FrequencyStep.ToString();
                    nodeA.AppendChild(nodeFrequencyStep);
                    var nodeMeasuremntTypeaCount = xmlDoc.CreateElement("MeasuremntTypeaCount");
                    nodeMeasuremntTypeaCount.InnerText = _configBoardAFValuesInfo.MeasuremntTypeaCount.ToString();
                    nodeA.AppendChild(nodeMeasuremntTypeaCount);
                    var nodeMeasuremntsCount = xmlDoc.CreateElement("MeasuremntsCount");
                    nodeMeasuremntsCount.InnerText = _configBoardAFValuesInfo.MeasuremntsCount.ToString();
                    nodeA.AppendChild(nodeMeasuremntsCount);
                    var nodeRefAntennaCount = xmlDoc.CreateElement("RefAntennaCount");
                    nodeRefAntennaCount.InnerText = _configBoardAFValuesInfo.RefAntennaCount.ToString();
                    nodeA.AppendChild(nodeRefAntennaCount);
                    var nodeRows = xmlDoc.CreateElement("Rows");
                    nodeRows.InnerText = _configBoardAFValuesInfo.Rows.ToString();
                    nodeA.AppendChild(nodeRows);
                    var nodeColumns = xmlDoc.CreateElement("Columns");
                    nodeColumns.InnerText = _configBoardAFValuesInfo.Columns.ToString();
                    nodeA.AppendChild(nodeColumns);
                    var nodePhase00Max = xmlDoc.CreateElement("Phase00Max");
                    nodePhase00Max.InnerText = _configBoardAFValuesInfo.Phase00Max.ToString();
                    nodeA.AppendChild(nodePhase00Max);
                    var nodePhase00Min = xmlDoc.CreateElement("Phase00Min");
                    nodePhase00Min.InnerText = _configBoardAFValuesInfo.Phase00Min.ToString();
                    nodeA.AppendChild(nodePhase00Min);
                    var nodePhase90Max = xmlDoc.CreateElement("Phase90Max");
                    nodePhase90Max.InnerText = _configBoardAFValuesInfo.Phase90Max.ToString();
                    nodeA.AppendChild(nodePhase90Max);
                    var nodePhase90Min = xmlDoc.CreateElement("Phase90Min");
                    nodePhase90Min.InnerText = _configBoardAFValuesInfo.Phase90Min.ToString();
                    nodeA.AppendChild(nodePhase90Min);
                    //<VALUES>
                    int frecuencies = (_configBoardAFValuesInfo.FrequencyEnd - _configBoardAFValuesInfo.FrequencyStart) / _configBoardAFValuesInfo.FrequencyStep + 1;
                    var nodeVALUES = xmlDoc.CreateElement("VALUES");
                    // One element per grid frequency, so the element count equals the frequency
                    // count from the header.
                    for (int f = 0; f < frecuencies; f++)
                    {
                        int frequency = _configBoardAFValuesInfo.FrequencyStart + _configBoardAFValuesInfo.FrequencyStep * f;
                        var nodeF = xmlDoc.CreateElement($"F_{frequency}Mhz");
                        // Takes entry f, which matches the array layout when MeasuremntTypeaCount
                        // is 1.
                        var value = _boardAFValuesConfiguration[f];

                        // Written with the current culture's number format. AFConfigurationFromXML
                        // also parses in the current culture, so export and import agree as long
                        // as both run under the same culture.
                        nodeF.InnerText = value.ToString();
                        nodeVALUES.AppendChild(nodeF);
                    }
                    nodeA.AppendChild(nodeVALUES);
                    node.AppendChild(nodeA);
                    xmlDoc.Save(fileName);
                }
            }
        }

        /// <summary>
        /// Reads the AF element back. Each frequency element holds a single number, stored in order
        /// through a running index, and the header elements are handled as in the other importers.
        /// </summary>
        public void AFConfigurationFromXML(string fileNameEx)
        {
            var fileName = _configBoardAFValuesInfo.FileName + fileNameEx;
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(fileName);
            foreach (XmlNode nodeA in xmlDoc.DocumentElement.ChildNodes)
            {
                try
                {
                    switch (nodeA.Name.ToUpper())
                    {
                        case "#COMMENT": break;
                        case "AF":
                            foreach (XmlNode node in nodeA.ChildNodes)
                            {
                                switch (node.Name.ToUpper())
                                {
                                    case "VERSION": _configBoardAFValuesInfo.Version = int.Parse(node.InnerText); break;
                                    case "EID": _configBoardAFValuesInfo.EID = uint.Parse(node.InnerText); break;
                                    case "FREQUENCYSTART": _configBoardAFValuesInfo.FrequencyStart = int.Parse(node.InnerText); break;
                                    case "FREQUENCYEND": _configBoardAFValuesInfo.FrequencyEnd = int.Parse(node.InnerText); break;
                                    case "FREQUENCYSTEP": _configBoardAFValuesInfo.FrequencyStep = int.Parse(node.InnerText); break;
                                    case "MEASUREMNTTYPEACOUNT": _configBoardAFValuesInfo.MeasuremntTypeaCount = int.Parse(node.InnerText); break;
                                    case "MEASUREMNTSCOUNT": _configBoardAFValuesInfo.MeasuremntsCount = int.Parse(node.InnerText); break;
                                    case "REFANTENNACOUNT": _configBoardAFValuesInfo.RefAntennaCount = int.Parse(node.InnerText); break;
                                    case "ROWS": _configBoardAFValuesInfo.Rows = int.Parse(node.InnerText); break;
                                    case "COLUMNS": _configBoardAFValuesInfo.Columns = int.Parse(node.InnerText); break;
                                    case "PHASE00MAX": _configBoardAFValuesInfo.Phase00Max = ushort.Parse(node.InnerText); break;
                                    case "PHASE00MIN": _configBoardAFValuesInfo.Phase00Min = ushort.Parse(node.InnerText); break;
                                    case "PHASE90MAX": _configBoardAFValuesInfo.Phase90Max = ushort.Parse(node.InnerText); break;
                                    case "PHASE90MIN": _configBoardAFValuesInfo.Phase90Min = ushort.Parse(node.InnerText); break;
                                    case "VALUES":
                                        {
                                            int frecuencies = (_configBoardAFValuesInfo.FrequencyEnd - _configBoardAFValuesInfo.FrequencyStart) / _configBoardAFValuesInfo.FrequencyStep + 1;
                                            // There is one value per frequency, so an array
                                            // created here holds just the frequency count.
                                            int size = frecuencies;
                                            if (_boardAFValuesConfiguration == null)
                                            {
                                                _boardAFValuesConfiguration = new double[size];
                                            }
                                            int index = 0;
                                            foreach (XmlNode nodeF in node.ChildNodes)
                                            {
                                                string measurementsValue = nodeF.InnerText;
                                                // Unlike the A and B importers, this parses with the
                                                // current culture, which matches
                                                // AFConfigurationToXML.
                                                _boardAFValuesConfiguration[index++] = double.Parse(measurementsValue);
                                            }
                                            _ConfigurationAFValuesLoaded = true;
                                            break;
                                        }
                                    case "#COMMENT": break;
                                    default:
                                        Trace.Log(node.InnerText, Trace.TraceLevel.RELEASE, true);
                                        Trace.Log("Unknown CONFIG property " + node.InnerText, Trace.TraceLevel.RELEASE, true);
                                        break;
                                }
                            }
                            break;
                        default:
                            Trace.Log("Unknown xml node: " + nodeA.Name, Trace.TraceLevel.RELEASE, true);
                            break;
                    }
                }
                catch (Exception e)
                {
                    Trace.Log("Error parsing " + fileName + ": " + e.Message, Trace.TraceLevel.RELEASE, true);
                }
            }
        }

        /// <summary>
        /// Converts a frequency in Hz into the two grid indices and the antenna slot that every
        /// lookup uses. The grid comes from the A header for all tables, so B, K and AF are read as
        /// if they share A's start and step, and _configDaqInfo must not be null.
        /// </summary>
        public void GetFrequencyIndex(long frequency, Daq.ReferenceAntenna refAntenna, ref FrequencyIndex frequencyIndex)
        {
            // Both indices are reset first, so a value left from an earlier call never survives an
            // out-of-range frequency.
            frequencyIndex.UpperFrequencyIndex = frequencyIndex.LowerFrequencyIndex = 0;
            // The frequency comes in Hz and is cut to whole MHz by integer division, so 125.9 MHz
            // is looked up as 125. Outside the DAQ range both indices stay 0, so the first table
            // entry is used.
            frequency /= 1000000;
            // Both ends are inclusive. With start 100, end 1000 and step 10, 1000 MHz gives index
            // 90 for both.
            if (frequency >= _configDaqInfo.FrequencyStart && frequency <= _configDaqInfo.FrequencyEnd)
            {
                var continousIndex = (double)(frequency - _configDaqInfo.FrequencyStart) / _configDaqInfo.FrequencyStep;
                // Floor goes to "Upper" and Ceiling to "Lower". Example: start 100, step 10, 125
                // MHz gives 2.5, so Upper = 2 and Lower = 3. On an exact grid point both are equal
                // and the average returns that entry unchanged.
                frequencyIndex.UpperFrequencyIndex = (int)Math.Floor(continousIndex);
                frequencyIndex.LowerFrequencyIndex = (int)Math.Ceiling(continousIndex);
            }
            // The antenna slot is set whether or not the frequency is in range.
            frequencyIndex.RefAntennaIndex = GetRefAntennaIndex(refAntenna);
        }

        public int GetRefAntennaIndex(Daq.ReferenceAntenna refAntenna)
        {
            switch(refAntenna)
            {
                // Fixed mapping to the 5 antenna slots used in the board offsets. Unknown antennas
                // share slot 0.
                case Daq.ReferenceAntenna.RF1Antenna385: return 0;
                case Daq.ReferenceAntenna.RF1Antenna386: return 1;
                case Daq.ReferenceAntenna.RF1Antenna387: return 2;
                case Daq.ReferenceAntenna.RF1Antenna389: return 3;
                case Daq.ReferenceAntenna.RF1Antenna390: return 4;
                default: return 0;
            }
        }

        /// <summary>
        /// Returns the mean of the K values at the two grid indices, or 0.001 when the K table is
        /// not loaded or fails the index check.
        /// </summary>
        public double GetK(FrequencyIndex frequencyIndex)
        {
            // Only Upper is checked against the length and only Lower against zero.
            // GetFrequencyIndex always sets Upper <= Lower, so Lower could still be past the end
            // if the K table is shorter than the DAQ range.
            if (_ConfigurationBKValuesLoaded && frequencyIndex.UpperFrequencyIndex < _boardKValuesConfiguration.Length && frequencyIndex.LowerFrequencyIndex >= 0)
            {
                var upper = _boardKValuesConfiguration[frequencyIndex.UpperFrequencyIndex];
                var lower = _boardKValuesConfiguration[frequencyIndex.LowerFrequencyIndex];
                // This is the plain mean of the two neighbouring entries, not a weighted
                // interpolation by distance. Every correction lookup in this class averages the
                // same way.
                return (upper + lower) / 2;
            }
            return 0.001;
        }

        /// <summary>
        /// Returns 62 plus the mean AF value at the two grid indices. dBuV2dBuAm adds this result
        /// to a dBµV reading.
        /// </summary>
        public double GetAF(FrequencyIndex frequencyIndex)
        {
            if (_ConfigurationAFValuesLoaded && frequencyIndex.UpperFrequencyIndex < _boardAFValuesConfiguration.Length && frequencyIndex.LowerFrequencyIndex >= 0)
            {
                var upper = _boardAFValuesConfiguration[frequencyIndex.UpperFrequencyIndex];
                var lower = _boardAFValuesConfiguration[frequencyIndex.LowerFrequencyIndex];
                // Adds a fixed 62 to the averaged table value. The AF table is zero-filled by the
                // binary loader, so without the XML override the result is always 62.
                return (62 + (upper + lower) / 2);
            }
            // Used when the AF table is not loaded or the index is out of range.
            return 50; // avg
        }

        /// <summary>
        /// Masks off the top four bits, leaving the 12-bit reading 0..4095. Example: 0x1800 gives
        /// 0x0800, which is 2048.
        /// </summary>
        public ushort AdcMeasurement(ushort adcMeasurement)
        {
            //AD8309:
            //VOUT = 488 mV + 20 mV/dB × LOG10 (VMAG/ 150 μV)
            //RMS Detector
            //VOUT = 721.2 mV + 50 mV/dB × LOG10 (VRMS/ 150 μV)
            return (ushort)(adcMeasurement & MEASUREMENT_MASK);
        }
        /// <summary>
        /// Extracts the top four bits and returns them only when they match one known code.
        /// Example: 0x2ABC gives 0x2000, and 0x8000 gives VALUE_OUT_OF_RANGE.
        /// </summary>
        public ushort AttenuationOn(ushort adcValue)
        {
            // Only one bit pattern is recognised at a time. Combined bits, such as 10 dB and 20 dB
            // together, fall to NO_ATTENUATION.
            var att = (ushort)(adcValue & ATTENUATION_MASK);
            switch (att)
            {
                case ATTENUATION_LEVEL_10db: return ATTENUATION_LEVEL_10db;
                case ATTENUATION_LEVEL_20db: return ATTENUATION_LEVEL_20db;
                case ATTENUATION_LEVEL_30db: return ATTENUATION_LEVEL_30db;
                // Only a word whose top four bits are exactly 0x8000 reaches this case. A word
                // with 0x9000 in the top bits falls to the default.
                case VALUE_OUT_OF_RANGE: return VALUE_OUT_OF_RANGE;
                default: return NO_ATTENUATION;
            }
        }

        /// <summary>
        /// Measurement amplitude in dBµV: Adc2dBuV of the word, plus the A table correction for its
        /// attenuation index, plus the B table correction for the probe. Passing probeIndex -1
        /// skips the board part. An out-of-range word can still have both corrections added to
        /// 32768.
        /// </summary>
        public float Adc2dBuVWithAdjustmentMeas(ushort adcValue, int probeIndex, FrequencyIndex frequencyIndex)
        {
            // The attenuation index comes from the top bits of the raw word. Out-of-range and
            // unknown bit patterns fall back to index 0.
            var attenuationLevel = AttenuationLevelIndex(adcValue);
            // Reads the A header even when A is not loaded, so _configDaqInfo must exist. The
            // record size is 0 after InitConfigDaqInfo.
            int recordSize = _configDaqInfo.MeasuremntTypeaCount * _configDaqInfo.MeasuremntsCount;
            float amplitude = Adc2dBuV(adcValue);
            // An array left from an XML import is ignored here unless that import also set the
            // flag.
            if (_daqConfiguration != null && _ConfigurationALoaded)
            {
                float adjustment;
                if (_noAmplitudeAdjustment)
                    adjustment = 0;
                else
                {
                    // DAQ record per frequency: slots 0-3 are the measurement amplitude for
                    // attenuation index 0-3, 4-7 reference amplitude, 8-11 RMS amplitude, 12-15
                    // phase 00, 16-19 phase 90. Only this first group is read here.
                    var upper = _daqConfiguration[recordSize * frequencyIndex.UpperFrequencyIndex + attenuationLevel];
                    var lower = _daqConfiguration[recordSize * frequencyIndex.LowerFrequencyIndex + attenuationLevel];
                    adjustment = (upper + lower) / 2;
                }
                // The averaged A offset is added in dB, so a positive table value raises the
                // reading.
                amplitude += adjustment;
            }
            // The board check reads NoAmplitudeAdjustment through the property, which is the same
            // switch as the DAQ branch.
            if (_boardConfiguration != null && _ConfigurationBLoaded && probeIndex != -1)
            {
                float adjustment;
                if (NoAmplitudeAdjustment)
                    adjustment = 0;
                else
                {
                    // Board table offset: each probe record is RecordSize floats, laid out
                    // frequency-major, then 5 reference antennas, then 24*16 probe slots. Example:
                    // RecordSize 5, upper index 2, antenna 1, probe 10 gives 5*(2*1920 + 384 + 10)
                    // = 21170. The 5, 24 and 16 are fixed here, not taken from RefAntennaCount,
                    // Rows or Columns read from the file.
                    int upperOffset = _configBoardInfo.RecordSize * (frequencyIndex.UpperFrequencyIndex * 5 * 24 * 16 + frequencyIndex.RefAntennaIndex * 24 * 16 + probeIndex);
                    int lowerOffset = _configBoardInfo.RecordSize * (frequencyIndex.LowerFrequencyIndex * 5 * 24 * 16 + frequencyIndex.RefAntennaIndex * 24 * 16 + probeIndex);
                    // These offsets are not range-checked here, so an offset past the array end
                    // throws IndexOutOfRangeException to the caller.
                    var upper = _boardConfiguration[upperOffset];
                    var lower = _boardConfiguration[lowerOffset];
                    adjustment = (upper + lower) / 2;
                }
                amplitude += adjustment;
            }
            return amplitude;
        }

        /// <summary>
        /// Reference amplitude in dBµV. It is built like Adc2dBuVWithAdjustmentMeas, with the same
        /// probeIndex -1 rule, but from different table slots.
        /// </summary>
        public float Adc2dBuVWithAdjustmentRef(ushort adcValue, int probeIndex, FrequencyIndex frequencyIndex)
        {
            int recordSize = _configDaqInfo.MeasuremntTypeaCount * _configDaqInfo.MeasuremntsCount;
            float amplitude = Adc2dBuV(adcValue);
            if (_daqConfiguration != null && _ConfigurationALoaded)
            {
                float adjustment;
                if (_noAmplitudeAdjustment)
                    adjustment = 0;
                else
                {
                    // Here the attenuation index is computed only when the A correction is
                    // applied.
                    var attenuationLevel = AttenuationLevelIndex(adcValue);
                    var upper = _daqConfiguration[recordSize * frequencyIndex.UpperFrequencyIndex + 4 + attenuationLevel];
                    // Reference amplitude uses DAQ slots 4-7 and board slot 1.
                    var lower = _daqConfiguration[recordSize * frequencyIndex.LowerFrequencyIndex + 4 + attenuationLevel];
                    adjustment = (upper + lower) / 2;
                }
                amplitude += adjustment;
            }
            if (_boardConfiguration != null && _ConfigurationBLoaded && probeIndex != -1)
            {
                float adjustment;
                if (NoAmplitudeAdjustment)
                    adjustment = 0;
                else
                {
                    // Example: with record size 5, the reference entry sits one float after the
                    // measurement entry, at 21171 in the measurement example.
                    int upperOffset = _configBoardInfo.RecordSize * (frequencyIndex.UpperFrequencyIndex * 5 * 24 * 16 + frequencyIndex.RefAntennaIndex * 24 * 16 + probeIndex) + 1;
                    int lowerOffset = _configBoardInfo.RecordSize * (frequencyIndex.LowerFrequencyIndex * 5 * 24 * 16 + frequencyIndex.RefAntennaIndex * 24 * 16 + probeIndex) + 1;
                    var upper = _boardConfiguration[upperOffset];
                    var lower = _boardConfiguration[lowerOffset];
                    adjustment = (upper + lower) / 2;
                }
                amplitude += adjustment;
            }
            return amplitude;
        }

        /// <summary>
        /// RMS amplitude in dBµV. It starts from Adc2RMSdBuV instead of Adc2dBuV, then adds the A
        /// and B corrections in the same way as the other two amplitude methods.
        /// </summary>
        public float Adc2dBuVWithAdjustmentRms(ushort adcValue, int probeIndex, FrequencyIndex frequencyIndex)
        {
            int recordSize = _configDaqInfo.MeasuremntTypeaCount * _configDaqInfo.MeasuremntsCount;
            float amplitude = Adc2RMSdBuV(adcValue);
            if (_daqConfiguration != null && _ConfigurationALoaded)
            {
                float adjustment;
                if (_noAmplitudeAdjustment)
                    adjustment = 0;
                else
                {
                    var attenuationLevel = AttenuationLevelIndex(adcValue);
                    // RMS uses DAQ slots 8-11 and board slot 2.
                    var upper = _daqConfiguration[recordSize * frequencyIndex.UpperFrequencyIndex + 8 + attenuationLevel];
                    var lower = _daqConfiguration[recordSize * frequencyIndex.LowerFrequencyIndex + 8 + attenuationLevel];
                    adjustment = (upper + lower) / 2;
                }
                amplitude += adjustment;
            }
            if (_boardConfiguration != null && _ConfigurationBLoaded && probeIndex != -1)
            {
                float adjustment;
                if (NoAmplitudeAdjustment)
                    adjustment = 0;
                else
                {
                    int upperOffset = _configBoardInfo.RecordSize * (frequencyIndex.UpperFrequencyIndex * 5 * 24 * 16 + frequencyIndex.RefAntennaIndex * 24 * 16 + probeIndex) + 2;
                    int lowerOffset = _configBoardInfo.RecordSize * (frequencyIndex.LowerFrequencyIndex * 5 * 24 * 16 + frequencyIndex.RefAntennaIndex * 24 * 16 + probeIndex) + 2;
                    var upper = _boardConfiguration[upperOffset];
                    var lower = _boardConfiguration[lowerOffset];
                    adjustment = (upper + lower) / 2;
                }

                amplitude += adjustment;
            }
            return amplitude;
        }

        /// <summary>
        /// Uses the limits of the board (B) file, which must be loaded first, or its info is null.
        /// </summary>
        public float Adc2Degrees00(ushort adcValue)
        {
            return Adc2Degrees00(adcValue, _configBoardInfo.Phase00Min, _configBoardInfo.Phase00Max);
        }

        /// <summary>
        /// Converts a phase-00 ADC word to degrees after stretching the Min..Max span onto 3688
        /// counts.
        /// </summary>
        public float Adc2Degrees00(ushort adcValue, ushort phase00Min, ushort phase00Max)
        {
            // Writes the given limits into the DAQ info, so this call changes the limits that
            // later phase-00 conversions read.
            _configDaqInfo.Phase00Min = phase00Min; _configDaqInfo.Phase00Max = phase00Max;
            // 0.000488 V per count is about 2.0 V over 4096 counts.
            var measurementSlope = 0.000488f; // 4096 2.0V ref
            var kValue = 0.01f; // V/deg
            // A ushort subtraction. If Max <= Min, the range wraps or is zero, and a zero range
            // makes adcMul infinite.
            ushort range = (ushort)(_configDaqInfo.Phase00Max - _configDaqInfo.Phase00Min);
            // Stretches the Min..Max span onto 0..3688 counts. Example: Min 200, Max 3000 gives
            // adcMul of about 1.317.
            var adcMul = 3688f / range;

            // Gives the offset from Min. Words below Min clamp to 0 counts, which gives 180
            // degrees.
            if (adcValue < _configDaqInfo.Phase00Min)
                adcValue = 0;
            else
                adcValue -= _configDaqInfo.Phase00Min;

            // This clamp compares the offset value against Max, not against Max - Min.
            if (adcValue > _configDaqInfo.Phase00Max)
                adcValue = _configDaqInfo.Phase00Max;

            // The cast truncates toward zero. Example: with Min 200, Max 3000 and ADC 1600, the
            // offset 1400 is stretched to 1844.
            adcValue = (ushort)(adcValue * adcMul);

            var voltage = (float)adcValue * measurementSlope;

            // At 0.000488 V per count and 10 mV per degree, 3688 counts is 1.8 V, or 180 degrees.
            // Example: 3688 counts gives 0 degrees and 0 counts gives 180 degrees.
            var ret = (float)Math.Round(180f - (voltage / kValue), 4);
            // Continuing the example, 1844 counts give 0.8999 V and about 90.01 degrees.
            return ret;
        }

        public float Adc2Degrees90(ushort adcValue)
        {
            return Adc2Degrees90(adcValue, _configBoardInfo.Phase90Min, _configBoardInfo.Phase90Max);
        }

        /// <summary>
        /// Same conversion as Adc2Degrees00 with the phase-90 limits. Like that overload, it writes
        /// the given limits into the A header.
        /// </summary>
        public float Adc2Degrees90(ushort adcValue, ushort phase90Min, ushort phase90Max)
        {
            _configDaqInfo.Phase90Min = phase90Min; _configDaqInfo.Phase90Max = phase90Max;
            var measurementSlope = 0.000488f; // 4096 2.0V ref
            var kValue = 0.01f; // V/deg
            ushort range = (ushort)(_configDaqInfo.Phase90Max - _configDaqInfo.Phase90Min);
            var adcMul = 3688f / range;

            if (adcValue < _configDaqInfo.Phase90Min)
                adcValue = 0;
            else
                adcValue -= _configDaqInfo.Phase90Min;

            if (adcValue > _configDaqInfo.Phase90Max)
                adcValue = _configDaqInfo.Phase90Max;

            // The cast truncates the stretched value toward zero, as in the phase-00 conversion.
            adcValue = (ushort)(adcValue * adcMul);

            var voltage = (float)adcValue * measurementSlope;

            var ret = (float)Math.Round(180f - (voltage / kValue), 4);
            return ret;
        }


        /// <summary>
        /// Returns a phase offset in degrees. It sums the A table entry for the attenuation index
        /// and the board entry for the probe, each averaged between the two grid indices, then
        /// wraps the sum. It does not apply the offset to a reading.
        /// </summary>
        public float GetAdjustment00(ushort attenuationLevel, int probeIndex, FrequencyIndex frequencyIndex)
        {
            int recordSize = _configDaqInfo.MeasuremntTypeaCount * _configDaqInfo.MeasuremntsCount;
            // Index 0 is kept for NO_ATTENUATION, VALUE_OUT_OF_RANGE and any other code.
            int attenuationLevelIndex = 0;
            // Takes an attenuation code (0x0000/0x1000/0x2000/0x4000), not a raw ADC word. Any
            // other code uses index 0.
            switch (attenuationLevel)
            {
                case NO_ATTENUATION: attenuationLevelIndex = 0; break;
                case ATTENUATION_LEVEL_10db: attenuationLevelIndex = 1; break;
                case ATTENUATION_LEVEL_20db: attenuationLevelIndex = 2; break;
                case ATTENUATION_LEVEL_30db: attenuationLevelIndex = 3; break;
                case VALUE_OUT_OF_RANGE: break;
                default: break;
            }
            // The A part is assigned and the board part added, so with only B loaded the result is
            // the board offset alone.
            float adjustment = 0;
            if (_daqConfiguration != null && _ConfigurationALoaded)
            {
                if (_noPhaseAdjustment)
                    adjustment += 0;
                else
                {
                    var upper = _daqConfiguration[recordSize * frequencyIndex.UpperFrequencyIndex + 12 + attenuationLevelIndex];
                    var lower = _daqConfiguration[recordSize * frequencyIndex.LowerFrequencyIndex + 12 + attenuationLevelIndex];
                    adjustment = (upper + lower) / 2;
                }
            }
            // probeIndex -1 skips the board part and leaves the A offset alone.
            if (_boardConfiguration != null && _ConfigurationBLoaded && probeIndex != -1)
            {
                if (_noPhaseAdjustment)
                    adjustment += 0;
                else
                {
                    // Example: record size 5, indices 2 and 3, antenna 1 and probe 10 give offsets
                    // 21173 and 30773.
                    int upperOffset = _configBoardInfo.RecordSize * (frequencyIndex.UpperFrequencyIndex * 5 * 24 * 16 + frequencyIndex.RefAntennaIndex * 24 * 16 + probeIndex) + 3;
                    int lowerOffset = _configBoardInfo.RecordSize * (frequencyIndex.LowerFrequencyIndex * 5 * 24 * 16 + frequencyIndex.RefAntennaIndex * 24 * 16 + probeIndex) + 3;
                    var upper = _boardConfiguration[upperOffset];
                    var lower = _boardConfiguration[lowerOffset];
                    // The board phase offset is added to the DAQ offset, but the DAQ part is used
                    // only while A is flagged as loaded.
                    adjustment += (upper + lower) / 2;
                }
            }
            // One wrap of 360 degrees, which brings sums into -180..180. Sums beyond ±540 stay out
            // of range.
            if (adjustment > 180)
                adjustment -= 360;
            if (adjustment < -180)
                adjustment += 360;
            // Example: 170 from A and 30 from the board sum to 200 and return -160, while a sum of
            // -200 returns 160.
            return adjustment;
        }

        /// <summary>
        /// Phase-90 counterpart of GetAdjustment00. It uses DAQ slots 16 plus the attenuation
        /// index, with the same averaging, sum and wrap.
        /// </summary>
        public float GetAdjustment90(ushort attenuationLevel, int probeIndex, FrequencyIndex frequencyIndex)
        {
            int recordSize = _configDaqInfo.MeasuremntTypeaCount * _configDaqInfo.MeasuremntsCount;
            int attenuationLevelIndex = 0;
            switch (attenuationLevel)
            {
                case NO_ATTENUATION: attenuationLevelIndex = 0; break;
                case ATTENUATION_LEVEL_10db: attenuationLevelIndex = 1; break;
                case ATTENUATION_LEVEL_20db: attenuationLevelIndex = 2; break;
                case ATTENUATION_LEVEL_30db: attenuationLevelIndex = 3; break;
                case VALUE_OUT_OF_RANGE: break;
                default: break;
            }
            float adjustment = 0;
            // Unlike GetAdjustment00, this branch does not check the A loaded flag. An array left
            // over from an earlier XML import is still used.
            if (_daqConfiguration != null)
            {
                if (_noPhaseAdjustment)
                    adjustment += 0;
                else
                {
                    var upper = _daqConfiguration[recordSize * frequencyIndex.UpperFrequencyIndex + 16 + attenuationLevelIndex];
                    var lower = _daqConfiguration[recordSize * frequencyIndex.LowerFrequencyIndex + 16 + attenuationLevelIndex];
                    adjustment = (upper + lower) / 2;
                }
            }
            if (_boardConfiguration != null && _ConfigurationBLoaded && probeIndex != -1)
            {
                if (_noPhaseAdjustment)
                    adjustment += 0;
                else
                {
                    // Phase 90 uses board slot 4, and phase 00 uses slot 3.
                    int upperOffset = _configBoardInfo.RecordSize * (frequencyIndex.UpperFrequencyIndex * 5 * 24 * 16 + frequencyIndex.RefAntennaIndex * 24 * 16 + probeIndex) + 4;
                    int lowerOffset = _configBoardInfo.RecordSize * (frequencyIndex.LowerFrequencyIndex * 5 * 24 * 16 + frequencyIndex.RefAntennaIndex * 24 * 16 + probeIndex) + 4;
                    var upper = _boardConfiguration[upperOffset];
                    var lower = _boardConfiguration[lowerOffset];
                    adjustment += (upper + lower) / 2;
                }
            }
            if (adjustment > 180)
                adjustment -= 360;
            if (adjustment < -180)
                adjustment += 360;
            return adjustment;
        }

        /*Private definitions*/
        private DaqConfigurationFile(uint eid)
        {
            _eid = eid;
            // These flags are all false from the start. The info objects stay null until a load or
            // InitConfigDaqInfo, and the conversions dereference them.
            _ConfigurationALoaded = _ConfigurationBLoaded = _ConfigurationBKValuesLoaded = _ConfigurationAFValuesLoaded = false;
        }

        /// <summary>
        /// Turns the attenuation bits of a raw word into a table index. Example: 0x1ABC gives 1,
        /// 0x2ABC gives 2, 0x4ABC gives 3 and 0x0ABC gives 0.
        /// </summary>
        private int AttenuationLevelIndex(ushort adcValue)
        {
            var attenuation = AttenuationOn(adcValue);
            var attenuationLevelIndex = 0;
            switch (attenuation)
            {
                case NO_ATTENUATION: attenuationLevelIndex = 0; break;
                case ATTENUATION_LEVEL_10db: attenuationLevelIndex = 1; break;
                case ATTENUATION_LEVEL_20db: attenuationLevelIndex = 2; break;
                case ATTENUATION_LEVEL_30db: attenuationLevelIndex = 3; break;
                case VALUE_OUT_OF_RANGE: break;
                default: break;
            }
            return attenuationLevelIndex;
        }

        /// <summary>
        /// Replaces the A header with an empty one and clears the A flag without touching the
        /// array. With FileName empty, a later DaqConfigurationFromXML loads from the suffix alone
        /// as a path.
        /// </summary>
        public void InitConfigDaqInfo()
        {
            _configDaqInfo = new ConfigInfo { FileName = "", Version = 0};
            _ConfigurationALoaded = false;
        }
        /// <summary>
        /// Uses the full word without masking, so attenuation bits change the result. Example:
        /// 0x1000 alone gives 4096 counts, about 2.0 V, and about -19.9 degrees.
        /// </summary>
        public float Adc2Degrees(ushort adcValue)
        {
            var measurementSlope = 0.000488f; // 4096 2.0V ref

            var voltage = (float)adcValue * measurementSlope;

            // No min/max scaling here. Example: ADC 1844 gives 0.9 V and 90 degrees.
            var ret = (float)Math.Round(180f - (voltage / 0.01f), 4);
            return ret;
        }
        public float dBm2dBuV(float dbm)
        {
            // Converts dBm to dBµV with a fixed 13 dB offset plus 120. Example: -50 dBm gives 57
            // dBµV.
            return dbm - 13 + 120;
        }
        /// <summary>
        /// Base measurement conversion used by the Meas and Ref variants. It does not look at any
        /// table.
        /// </summary>
        public float Adc2dBuV(ushort adcValue)
        {
            // Any value with bit 15 set means out of range. The sentinel 32768 is returned as if
            // it were a dBµV value, and callers have to recognise it.
            if (adcValue >= VALUE_OUT_OF_RANGE) return VALUE_OUT_OF_RANGE;
            float measurementSlope = 0.000488f; // 4096, 2.0V ref
            var measurementOut = 0.02f; // 20 mV/dB
            // The attenuation bits only choose the DAQ slot in the adjusted variants, and this
            // conversion ignores them. Example: 0x1800 gives the same 61.97 dBµV as 0x0800.
            var voltage = (adcValue & MEASUREMENT_MASK) * measurementSlope;

            // 0.000488 V per count is about 2.0 V / 4096, and at 20 mV/dB the counts become dB.
            // Example: ADC 2048 gives 0.999 V, 49.97 dB, minus 108 and plus 120 gives about 61.97
            // dBµV.
            var ret = voltage / measurementOut - 108 + 120;
            
            return ret;
        }

        /// <summary>
        /// RMS counterpart of Adc2dBuV, used by Adc2dBuVWithAdjustmentRms. Words with bit 15 set
        /// return 32768 in the same way.
        /// </summary>
        public float Adc2RMSdBuV(ushort adcValue)
        {
            if (adcValue >= VALUE_OUT_OF_RANGE) return VALUE_OUT_OF_RANGE;

            float measurementSlope = 0.000732f; // 4096, 3.0V ref
            var measurementOut = 0.05f; // 50 mV/dB
            // The mask drops the attenuation bits 12-15 before scaling, so only the 12-bit reading
            // counts.
            var voltage = (adcValue & MEASUREMENT_MASK) * measurementSlope;

            // Same offset as Adc2dBuV, but with a 3.0 V ref and 50 mV/dB. Example: ADC 2048 gives
            // 1.499 V, 29.98 dB, which comes to about 41.98 dBµV.
            var ret = voltage / measurementOut - 108 + 120;
            
            return ret;
        }

        /// <summary>
        /// Adds GetAF and subtracts 51.5. With no AF table GetAF gives 50, so 40 dBµV becomes 38.5
        /// dBµA/m. With the zero-filled table it gives 62, as in the example below.
        /// </summary>
        public double dBuV2dBuAm(double dBuV, FrequencyIndex frequencyIndex)
        {
            var af = GetAF(frequencyIndex);
            // Example: 40 dBµV with AF 62 gives 50.5 dBµA/m.
            var dBuAm = dBuV + af - 51.5;

            return dBuAm;
        }
        /// <summary>
        /// Subtracting 120 dB turns µA/m into A/m, and dividing by 20 undoes the 20·log10 used for
        /// amplitude quantities.
        /// </summary>
        public double dBuV2Am(double dBuV, FrequencyIndex frequencyIndex)
        {
            var dBuAM = dBuV2dBuAm(dBuV, frequencyIndex);

            // Converts dBµA/m to A/m. Example: 50.5 gives 10^(-69.5/20), about 3.35e-4 A/m.
            return Math.Pow(10.0, (dBuAM - 120) / 20.0);
        }
    }
}
