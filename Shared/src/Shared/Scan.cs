// *********************************************************
// Used to store scan parameters and results.
// *********************************************************

using System;
using System.Collections.Generic;
using System.Xml;
using Shared.Utils;
using Shared.FarField;
using SharedControls.Forms ;

namespace Shared
{
    /// <summary>
    /// Scan keeps one scan's settings in a ParametersDictionary, its list of ScanResults, up to
    /// three sub-scans and references to the hardware that measures. Setup builds an InstrumentScan
    /// and pushes matching parameter values into it. Execute runs that InstrumentScan and copies
    /// flagged values back. The AddResult overloads append measurements and raise
    /// InstrumentUpdateEvent. FromXml and ToXml read and write the same element names, and recurse
    /// into SubScan elements.
    /// </summary>
    public class Scan : BaseThread
    {
        // these enumarations need to match the comboBox items in ScanResult.cs, defined for backward compatibility in Project.cs
        public enum ScanType : int
        {
            None = 0,               // None
            SweepFrequency = 1,		// Swept Frequency Scan
            FixedFrequency = 2,		// Fix Frequency Scan
            S11 = 3,                // S11 (Not Implemented)
            Aggregate = 4,          // Aggregate (not being used base on new design)
            Immunity = 5,
            Spatial = 6,
            Spectral = 7,
            SpectralSpatial = 8,
            VNAPowerProfile = 9,
            Golden = 10,
            OTACharacterisation = 11,
            OTASensitivity = 12,
            OTAMultinode = 13,
            /// <summary>
            /// NearField has the same value (2) as FixedFrequency, and FarField has the same value
            /// (1) as SweepFrequency. Every switch on the type therefore treats each pair as one
            /// case. Enum.Parse in FromXml accepts either name and gives the same number.
            /// </summary>
            NearField = FixedFrequency,
            FarField = SweepFrequency
        }

        // these enumarations need to match the index of comboBox.selected value in ScanView.cs, defined for backward compatibility in Project.cs
        public enum PowerMeterUsage : int
        {
            /// <summary>
            /// PowerMeterRequired casts the "UsePowerProfile" parameter to this enum, so these
            /// numbers are the values that parameter holds. Only UsePowerMeter (2) can make a power
            /// meter required.
            /// </summary>
            UseStoredProfile = 0,
            NoPowerMeter = 1,
            UsePowerMeter = 2,
            /// <summary>
            /// This alias has the value 0, the same as UseStoredProfile, so a parameter holding 0
            /// matches both names.
            /// </summary>
            UserVNAPowerProfile = UseStoredProfile
        }

        public enum SeparationUnit : int
        {
            Millimeters = 0,
            Inches = 1,
        }

        /// <summary>
        /// The type-and-name constructor and the copy constructor create this dictionary. The
        /// id-only constructor leaves it null, and FromXml creates it when it meets the first
        /// Parameter element. Code that enumerates or queries it needs it set first.
        /// </summary>
        private ParametersDictionary _parameters;

        private int _id;                        // zero means not associated with anything, > 0 identifies scan
        private ScanType _type;                 // type of scan
        private string _name;                   // name of scan
        private string _description;            // description of scan
        private bool _readOnly;                 // if the scan can be edited
        private bool _golden;                   // indicates this is the golden scan
        private bool _comparisonMode;           // indicates if this scan should be graphed and copied in a comparison mode
        
        /// <summary>
        /// Each ScanResults entry is itself a collection of ScanValues. Sweep and fixed-frequency
        /// scans add a new entry for every RF point. S11 and VNAPowerProfile scans put every value
        /// into the first entry.
        /// </summary>
        private List<ScanResults> _scanResults;	// this is a list of ScanResult for each scan within assigned to this scan

        /// <summary>
        /// FromXml fills these from SubScan elements. A sub-scan marked Golden goes to _goldenScan;
        /// the others fill slot 1 and then slot 2. The copy constructor does not carry any of the
        /// three over.
        /// </summary>
        private Scan _aggregateScan1;	        //first part of an aggregate scan
        private Scan _aggregateScan2;	        //second part of an aggregate scan
        private Scan _goldenScan;               //golden scan

        /// <summary>
        /// Setup creates this only while it is null, so calling Setup again reuses the same object.
        /// The copy constructor shares the reference, so a copied scan uses the source's
        /// InstrumentScan as well.
        /// </summary>
        private InstrumentScan _instrumentScan;	// class to ease control of the scan
        private Instrument _instrument;         // instrument we are using to make measurements
        private Instrument _powerMeter;         // power meter we are using to compensate measurements
        private Controller _controller;         // positional controller we are using to position engineering receptor
        private Daq _daq;                        // RFScanner, LunaController, or GantryController, we are using to take measurements

        //flag used to indicate Instruments, Daqs and/or Controllers used with a scan to help with compatiblity checking on scan load
        private Scanner.ScannerType _scannerType;   // type of scanner
        /// <summary>
        /// FromXml sets this from the RFS element. ToXml overwrites it with the current Daq's EID
        /// before writing. It has no public setter.
        /// </summary>
        private uint _rfsEID;                       // scanner endpoint identifer, used to associated a scan with an endpoint

        private Shared.FarField.FarField.TransformationType _farFieldTransformationType;  //near to far field transformation type
        private Utils.DisplayUnits.Units _displayUnits;                                    // units for X, Y, Z

        /// <summary>
        /// Setup stores this, and Execute passes it to RunScan. Every constructor resets it to
        /// false, including the copy constructor.
        /// </summary>
        private bool _continuance;              // if the scan continues an abandoned scan

        // temporarily added for ease configuring Luand Radiated Emissions, will be replaced with RF oriented parameters for RF scan
        private int _amplitudeFFTFilterFreq = FFT.TwoD_FFT.DefaultMaxFrequencyIndex;

        public int ID
        {
            get { return _id; }
            set { _id = value; }
        }

        public ScanType TypeOfScan
        {
            get { return _type; }
            set { _type = value; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        public bool ReadOnly
        {
            get { return _readOnly; }
            set { _readOnly = value; }
        }

        public bool Golden
        {
            get { return _golden; }
            set { _golden = value; }
        }

        public bool ComparisonMode
        {
            get { return _comparisonMode; }
            set { _comparisonMode = value; }
        }

        /// <summary>
        /// The setter replaces the list reference without copying, so the caller and the scan then
        /// share one list.
        /// </summary>
        public List<ScanResults> ScanResults
        {
            get { return _scanResults; }
            set { _scanResults = value; }
        }

        public Scan AggregateScan1
        {
            get { return _aggregateScan1; }
            set { _aggregateScan1 = value; }
        }

        public Scan AggregateScan2
        {
            get { return _aggregateScan2; }
            set { _aggregateScan2 = value; }
        }

        /// <summary>
        /// Aggregate rebuilds the results from the two aggregate sub-scans, and both of them must
        /// be set. For each index i of scan 1's results, it makes a new entry that copies scan 1's
        /// RFSScanValues and links the matching entries of both sub-scans. It then folds scan 2's
        /// figures into each linked entry. For example, if scan 1 has 3 results and scan 2 has 2,
        /// the third entry gets a null Aggregate2 and keeps only scan 1's values.
        /// </summary>
        public void Aggregate()
        {
            // The previous results are dropped, so calling Aggregate twice does not double the
            // entries.
            _scanResults = new List<ScanResults>();

            for (int i = 0; i < _aggregateScan1.ScanResults.Count; ++i)
            {
                // The loop runs over scan 1's count only. Extra results in scan 2 beyond that
                // count are never linked.
                ScanResults scanResults = new ScanResults(_aggregateScan1.ScanResults[i], this);

                // generate From2ToTwo-From1ToTwo
                foreach( var results in _aggregateScan1.ScanResults[i] )
                {
                    // The pattern matches only RFSScanValues entries. Other value types in scan 1,
                    // such as SingleProbeValues, are not carried into the aggregate entry.
                    if( results as RFSScanValues is RFSScanValues rfsResults )
                    {
                        // Passing scanResults as the first argument makes the new values belong to
                        // the aggregate entry, not to scan 1's entry.
                        var rfsValues = new RFSScanValues(scanResults, rfsResults);
                        scanResults.Add( (ScanValues) rfsValues);
                    }
                }

                // set aggregates
                scanResults.Aggregate1 = (_aggregateScan1.ScanResults.Count > i ? _aggregateScan1.ScanResults[i] : null);
                // The count test leaves Aggregate2 null when scan 2 has fewer results. The second
                // loop uses that null to skip the entry.
                scanResults.Aggregate2 = (_aggregateScan2.ScanResults.Count > i ? _aggregateScan2.ScanResults[i] : null);

                _scanResults.Add(scanResults);
            }

            // This second pass runs only after every entry is built. Each entry that has both
            // parts passes scan 2's TRP, EIRP, gain, realized gain, antenna efficiency and
            // radiation efficiency to the matching Aggregate methods on its own RFScanValues.
            foreach (ScanResults results in _scanResults)
            {
                if (results.Aggregate1 != null && results.Aggregate2 != null)
                {
                    // The six calls read results.Aggregate2.RFScanValues, so that property must be
                    // non-null for every linked scan 2 entry.
                    results.RFScanValues.AggregateTRP(results.Aggregate2.RFScanValues.TRP);
                    results.RFScanValues.AggregateEIRP(results.Aggregate2.RFScanValues.EIRP);
                    results.RFScanValues.AggregateGain(results.Aggregate2.RFScanValues.Gain);
                    results.RFScanValues.AggregateRealizedGain(results.Aggregate2.RFScanValues.RealizedGain);
                    results.RFScanValues.AggregateAntennaEfficiency(results.Aggregate2.RFScanValues.AntennaEfficiency);
                    results.RFScanValues.AggregateRadiationEfficiency(results.Aggregate2.RFScanValues.RadiationEfficiency);
                }
            }
        }

        public Scan GoldenScan
        {
            get { return _goldenScan; }
            set { _goldenScan = value; }
        }

        public Scanner.ScannerType ScannerType
        {
            get { return _scannerType; }
            set { _scannerType = value; }
        }

        public ParametersDictionary Parameters 
        {
            get { return _parameters; }
            set { _parameters = value; }
        }

        // instance of the instrument for the scan
        
        public bool InstrumentRequired
        {
            // Instrument for time/freq scans and S11 scans.
            get { return (_type == ScanType.SweepFrequency || _type == ScanType.S11); }
        }
        /// <summary>
        /// The setter makes this scan the instrument's Owner when the value is non-null. Assigning
        /// null leaves the previous instrument's Owner as it was.
        /// </summary>
        public Instrument Instrument
        {
            get { return _instrument; }
            set
            {
                _instrument = value;
                if (_instrument != null)
                    _instrument.Owner = this;
            }
        }

        /// <summary>
        /// The power meter is required only for a SweepFrequency scan whose "UsePowerProfile"
        /// parameter converts to UsePowerMeter. For example, a stored 2 becomes 2.0f, which casts
        /// to UsePowerMeter and returns true. A missing parameter leaves the default NoPowerMeter,
        /// so the result is false.
        /// </summary>
        public bool PowerMeterRequired
        {
            get {
                PowerMeterUsage pmUse = PowerMeterUsage.NoPowerMeter;
                Parameter p;
                // The lookup passes logError: true. When it returns null, pmUse keeps its
                // NoPowerMeter default.
                if ((p = _parameters.GetParameter ("UsePowerProfile", logError: true)) != null)
                {
                    pmUse = (PowerMeterUsage)Convert.ToSingle(p.ParamValue);
                }
                // The float-to-enum cast truncates, so a stored 2.7 also counts as UsePowerMeter,
                // while 1.9 becomes NoPowerMeter.
                return (_type == ScanType.SweepFrequency && pmUse == PowerMeterUsage.UsePowerMeter);
            }
        }
        public Instrument PowerMeter
        {
            get { return _powerMeter; }
            set
            {
                _powerMeter = value;
                if (_powerMeter != null)
                    _powerMeter.Owner = this;
            }
        }
        /// <summary>
        /// Besides taking ownership, the setter copies the controller's scanner type into
        /// _scannerType. Whichever of Controller or Daq was assigned last therefore decides the
        /// scanner type.
        /// </summary>
        public Controller Controller
        {
            get { return _controller; }
            set
            {
                _controller = value;
                if (_controller != null)
                {
                    _controller.Owner = this;
                    // This overwrites any scanner type passed to the constructor or read from XML.
                    _scannerType = _controller.ScannerType;
                }
            }
        }
        /// <summary>
        /// The Daq setter, like the Controller setter, claims ownership and takes the scanner type
        /// from the Daq's ScannerBoard.Id. A non-null Daq must therefore have a ScannerBoard.
        /// </summary>
        public Daq Daq
        {
            get { return _daq; }
            set
            {
                _daq = value;
                if (_daq != null)
                {
                    _daq.Owner = this;
                    // This assignment follows the Owner assignment, so the scanner type changes
                    // only for a non-null Daq.
                    _scannerType = _daq.ScannerBoard.Id;
                }
            }
        }

        /// <summary>
        /// This value is read-only from outside. It changes only in FromXml and in ToXml, which
        /// refreshes it from the Daq.
        /// </summary>
        public uint RFSEID
        {
            get { return _rfsEID; }
        }

        public FarField.FarField.TransformationType FarFieldTransformationType
        {
            get { return _farFieldTransformationType; }
            set { _farFieldTransformationType = value; }
        }

        public Utils.DisplayUnits.Units DisplayUnits
        {
            get { return _displayUnits; }
            set { _displayUnits = value; }
        }

        /// <summary>
        /// This value starts at FFT.TwoD_FFT.DefaultMaxFrequencyIndex. ToXml does not write it, and
        /// the copy constructor does not copy it, so a reloaded or copied scan starts from the
        /// default again.
        /// </summary>
        public int AmplitudeFFTFilterFreq
        {
            get { return _amplitudeFFTFilterFreq; }
            set { _amplitudeFFTFilterFreq = value; }
        }

        /// <summary>
        /// This reads the controller's current row and column, so _controller must be set. The
        /// event value is always 1.
        /// </summary>
        public void ControllerUpdate()
        {
            ScanEventArgs args = new ScanEventArgs
            {
                Row = _controller.CurrentRow,
                Column = _controller.CurrentColumn,
                Value = 1f,
            };

            // The args go out through OnControllerUpdateEvent, so handlers of
            // ControllerUpdateEvent receive this scan as the sender.
            OnControllerUpdateEvent(args);
        }

        /// <summary>
        /// The empty delegate means the event always has at least one handler, so it can be invoked
        /// without a null check.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged = delegate { };

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="id">visual identifier for this scan</param>
        /// <param name="scannerType">scanner type to associate scan with</param>
        public Scan(ScanType type, int id, string name, string description, Scanner.ScannerType scannerType)
        {
            // The scanner type given here only holds until a Controller or Daq is assigned,
            // because both setters overwrite it.
            _type = type;
            _id = id;                                       // 0 invalid, > 0 identifies scan
            _name = name;
            _description = description;
            _readOnly = false;
            _golden = false;
            _comparisonMode = false;
            _scanResults = new List<ScanResults>();         // creates instance of result structure
            // The dictionary name is "Scan " plus the scan name. FromXml, when it has to create
            // the dictionary, uses the bare name instead.
            _parameters = new ParametersDictionary("Scan " + _name);

            _aggregateScan1 = null;
            _aggregateScan2 = null;
            _goldenScan = null;

            _instrumentScan = null;                                         // instrument scan control structure
            _instrument = null;                                             // instance of the instrument for the scan
            _powerMeter = null;                                             // instance of the power meter (if present)
            _controller = null;                                             // instance of the controller
            _daq = null;                                                    // instance of the RFS, Gantry or Luna
            // The hardware fields were set to null directly above, so no setter has run yet and
            // nothing has overwritten the given scanner type.
            _scannerType = scannerType;
            _continuance = false;
        }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="id">visual identifier for this scan</param>
        public Scan(int id = 0)
        {
            // FromXml uses this constructor for sub-scans and then fills the fields in from XML.
            _type = ScanType.None;
            _id = id;		                                        // 0 invalid, > 0 identifies scan
            _name = "";
            _description = "";
            _readOnly = false;
            _golden = false;
            _comparisonMode = false;                                // default to false
            _scanResults = new List<ScanResults>();         // creates instance of result structure
            _aggregateScan1 = null;
            _aggregateScan2 = null;
            _goldenScan = null;
            // This stays null until FromXml reads a Parameter element. A Scan built only with this
            // constructor has no dictionary.
            _parameters = null;
            _instrumentScan = null;                                         // instrument scan control structure
            _instrument = null;                                             // instance of the instrument for the scan
            _powerMeter = null;                                             // instance of the power meter (if present)
            _controller = null;                                             // instance of the controller
            _daq = null;                                                    // instance of the RFS, Gantry or Luna
            // EMScanner is the default here, while FromXml falls back to RFScanner for ScanResult
            // elements when the XML holds no scan-level ScannerType.
            _scannerType = Scanner.ScannerType.EMScanner;
            _continuance = false;
        }

        /// <summary>
        /// copy constructor
        /// </summary>
        /// <param name="scan">object to copy</param>
        /// <param name="full">if true, will copy scan results</param>
        public Scan(Scan scan, bool full = true)
        {
            // The copy assigns fields directly and does not go through the property setters. The
            // shared Instrument, PowerMeter, Controller and Daq objects therefore keep the source
            // scan as their Owner.
            _type = scan._type;
            _id = scan._id;                                         // 0 invalid, > 0 identifies scan
            _name = scan._name;                                 // name for scan
            _description = scan._description;                       // description for the scan
            _readOnly = scan._readOnly;                             // is scan read only
            _golden = scan._golden;                                 // indicates this is the golden scan
            _comparisonMode = scan._comparisonMode;                 // indicates whether the scan data should be compared
            _scannerType = scan._scannerType;                       // type of scanner
            // The InstrumentScan is shared, not rebuilt, so Setup on the copy reuses the source's
            // object and its parameter dictionary.
            _instrumentScan = scan._instrumentScan;                 // instrument scan control structure
            _instrument = scan._instrument;                         // instance of the instrument for the scan
            _powerMeter = scan._powerMeter;                         // instance of the powermeter for the scan (may be null)
            _controller = scan._controller;                         // instance of the controller for the scan (may be null)
            _daq = scan._daq;                                       // instance of the RFS, Gantry or Luna (may be null)
            _farFieldTransformationType = scan._farFieldTransformationType;     // far field transformation type
            // _rfsEID, _displayUnits and _amplitudeFFTFilterFreq are not copied and stay at their
            // defaults. _continuance is also left at its default until it is set to false below.
            _scanResults = new List<ScanResults>();	        // creates instance of result structure

            _aggregateScan1 = null;                                 // first part of an aggregate scan
            _aggregateScan2 = null;                                 // second part of an aggregate scan
            _goldenScan = null;                                     // golden scan

            // For a full copy, each ScanResults is rebuilt with this scan as owner. Only
            // SingleProbeValues and RFSScanValues are recreated. A value of any other type is not
            // added to the copy.
            if (full) // copy scan results if full copy selected
            {
                // Make a copy of all the ScanResults objecs.
                foreach (ScanResults results in scan.ScanResults)
                {
                    // The ScanResults constructor receives the source entry and the new owner. The
                    // values themselves are added one by one in the loop below.
                    ScanResults newResults = new ScanResults(results, this);

                    foreach (var values in results)
                    {
                        // Each continue ensures a value is added at most once, even if it matched
                        // both type tests.
                        if (values is SingleProbeValues)
                        {
                            newResults.Add (new SingleProbeValues(values as SingleProbeValues));
                            continue;
                        }
                        if (values is RFSScanValues)
                        {
                            newResults.Add (new RFSScanValues(newResults, values as RFSScanValues));
                            continue;
                        }
                    }
                    _scanResults.Add (newResults);
                }
            }
            // The new dictionary is built after the results and then merged from the source. Its
            // name uses the already copied _name.
            _parameters = new ParametersDictionary("Scan " + _name);
            _parameters.Merge(scan.Parameters);
            _continuance = false;
        }

        ~Scan()
        {
        }

        /// <summary>
        /// NodeType maps the scan type to a node type. NearField and FarField reach the
        /// FixedFrequency and SweepFrequency cases through their shared values.
        /// </summary>
        public EMNodeType NodeType()
        {
            EMNodeType result;
            switch (_type)
            {
                case ScanType.FixedFrequency: result = EMNodeType.FixedFrequencyScan; break;
                case ScanType.SweepFrequency: result = EMNodeType.SweepFrequencyScan; break;
                case ScanType.S11: result = EMNodeType.S11Scan; break;
                case ScanType.Aggregate: result = EMNodeType.Aggregate; break;
                case ScanType.Immunity: result = EMNodeType.ImmunityScan; break;
                case ScanType.Spatial: result = EMNodeType.SpatialScan; break;
                case ScanType.Spectral: result = EMNodeType.SpectralScan; break;
                case ScanType.SpectralSpatial: result = EMNodeType.SpectralSpatialScan; break;

                // VNAPowerProfile, Golden, the OTA types and None all fall through to
                // EMNodeType.None.
                default: result = EMNodeType.None; break;
            }
            return result;
        }

        /// <summary>
        /// Creates and initializes a new Scan object from the given XmlNode
        /// </summary>
        /// <param name="projectNode">XmlNode holding the data used to initialize the Scan object</param>
        public bool FromXml(XmlNode projectNode)
        {
            //count all the scan result nodes
            var scanResultNodes = 0;
            // A first pass counts ScanResult children, matched case-insensitively, to give the
            // progress range. For example, four ScanResult elements give Max = 4.
            foreach (XmlNode node in projectNode.ChildNodes)
            {
                if (node.Name.ToUpper() == "SCANRESULT")
                    ++scanResultNodes;
            }

            // The counter i advances only when a Traces child is met. A ScanResult without Traces
            // therefore does not move the progress value.
            var i = 1;
            var scannerTypeLoaded = false;
            var e = new LoadingProgressForm.UpdateEventArgs
            {
                Min = 0,
                Max = scanResultNodes
            };

            // Elements are handled in document order, and some results depend on that order. Name
            // must come before the first Parameter to name a dictionary that FromXml creates.
            // ScannerType must come before a ScanResult to become that result's default scanner
            // type.
            foreach (XmlNode node in projectNode.ChildNodes)
            {
                switch (node.Name.ToUpper())
                {
                    case "NAME":
                        _name = node.InnerText;
                        break;
                    case "DESCRIPTION":
                        _description = node.InnerText;
                        break;
                    case "READONLY":
                        // Only the exact text "1" gives true. Text such as "true" or "0" gives
                        // false.
                        _readOnly = (node.InnerText == "1" ? true : false);
                        break;
                    case "GOLDEN":
                        _golden = (node.InnerText == "1" ? true : false);
                        break;
                    case "TYPE":
                        // Enum.Parse accepts a member name or a number written as text. An unknown
                        // name throws, and FromXml does not catch the exception, so it reaches the
                        // caller.
                        _type = (ScanType)Enum.Parse (typeof (ScanType), node.InnerText);
                        break;
                    case "INSTRUMENT":
                        // "None" is skipped regardless of case. Any other name is looked up
                        // exactly, and an unknown name leaves the field null. These assignments
                        // bypass the property setters, so no Owner is set and the scanner type is
                        // not changed.
                        if (node.InnerText.ToUpper() != "NONE")
                            _instrument = InstrumentFromString(node.InnerText);
                        break;
                    case "POWERMETER":
                        if (node.InnerText.ToUpper() != "NONE")
                            _powerMeter = InstrumentFromString(node.InnerText);
                        break;
                    case "CONTROLLER":
                        if (node.InnerText.ToUpper() != "NONE")
                            _controller = ControllerFromString (node.InnerText);
                        break;
                    case "DAQ":
                        if (node.InnerText.ToUpper() != "NONE")
                            _daq = DaqFromString (node.InnerText);
                        break;
                    case "SCANNERTYPE":
                        // The scan-level ScannerType is parsed by name with Enum.Parse, matching
                        // what ToXml writes.
                        _scannerType = (Scanner.ScannerType) Enum.Parse (typeof (Scanner.ScannerType), node.InnerText);
                        scannerTypeLoaded = true;
                        break;
                    case "RFS":
                        // UInt32.Parse throws on empty, negative or non-numeric text.
                        _rfsEID = UInt32.Parse (node.InnerText);
                        break;
                    case "PARAMETER":
                        // The dictionary is created lazily, on the first Parameter element of a
                        // scan built with the id-only constructor.
                        if( _parameters == null ) _parameters = new ParametersDictionary (_name);
                        string pname = "";
                        string ptypename = "";
                        string pvalue = "";
                        foreach (XmlNode childNode in node.ChildNodes)
                        {
                            switch (childNode.Name.ToUpper())
                            {
                                case "#COMMENT": break;
                                case "NAME": pname = childNode.InnerText; break;
                                case "TYPE": ptypename = childNode.InnerText; break;
                                // The two-character sequence of a backslash followed by n is
                                // turned into a real newline.
                                case "VALUE": pvalue = childNode.InnerText.Replace("\\n", "\n"); break;
                                // The log message includes the unknown child's text, not its
                                // element name.
                                default: Trace.Log ("Unkown PROJECT SCAN property: " + childNode.InnerText, Trace.TraceLevel.RELEASE); break;
                            }
                        }
                        // A parameter is added only when it has both a name and a type. A
                        // parameter without a value still gets created, with an empty value
                        // string.
                        if (pname.Length > 0 && ptypename.Length > 0)
                        {
                            Parameter param = Parameter.CreateParameter (pname, ptypename, pvalue);
                            _parameters.Add (pname, param);
                        }
                        break;
                    case "SCANRESULT":
                        // Each ScanResult node sets the scan's scanner type when it is read.
                        // Without a ScannerType child, the scan-level ScannerType is kept, or
                        // RFScanner is used if none was read, so the last ScanResult decides the
                        // final value.
                        var scannerType = scannerTypeLoaded ? _scannerType : Scanner.ScannerType.RFScanner;
                        // The ScanResults starts with ID 0. Its real ID, date, description and
                        // note are applied only after all of its children have been read.
                        var scanResults = new ScanResults(0, this);
                        var scanResultId = 0;
                        var dateTime = default(DateTime);
                        var scanResultDescription = String.Empty;
                        var scannResultNote = String.Empty;
                        foreach (XmlNode childNode in node.ChildNodes)
                        {
                            switch (childNode.Name.ToUpper())
                            {
                                case "#COMMENT":
                                    break;
                                case "ID":
                                    // The ID is parsed with Int32.Parse, which throws on text that
                                    // is not an integer.
                                    scanResultId = Int32.Parse (childNode.InnerText);
                                    break;
                                case "DATE":
                                    // DateTime.Parse uses the current culture, as does the
                                    // DateTime.ToString call in ToXml. A project saved under one
                                    // culture's date format may therefore not parse under another.
                                    dateTime = DateTime.Parse (childNode.InnerText);
                                    break;
                                case "DESCRIPTION":
                                    scanResultDescription = childNode.InnerText;
                                    break;
                                case "NOTE":
                                    scannResultNote = childNode.InnerText;
                                    break;
                                case "SCANNERTYPE":
                                    // The per-result ScannerType is parsed as an integer and cast,
                                    // unlike the scan-level ScannerType, which is parsed by name.
                                    scannerType = (Scanner.ScannerType) Int32.Parse (childNode.InnerText);
                                    break;
                                case "TRACES":
                                    // For example, the second of four results gives "name -
                                    // Loading scan results:2 of 4". A handler may set e.Cancel,
                                    // which is checked only after the current top-level element
                                    // has been fully read.
                                    e.MessageText = _name + " - Loading scan results:" + i + " of " + scanResultNodes;
                                    e.Value = i++;
                                    LoadingUpdateEvent?.Invoke (this, e);

                                    foreach (XmlNode trace in childNode.ChildNodes)
                                    {
                                        switch (trace.Name.ToUpper())
                                        {
                                            case "#COMMENT":
                                                break;

                                            //PARAMETER SET
                                            case "NFSCAN":
                                                {
                                                    // Each NFScan element collects its Parameter
                                                    // children into a temporary dictionary. That
                                                    // dictionary becomes one RFSScanValues owned by the
                                                    // current ScanResults.
                                                    var p = new ParametersDictionary("temp");
                                                    foreach (XmlNode p1 in trace.ChildNodes)
                                                    {
                                                        switch (p1.Name.ToUpper())
                                                        {
                                                            case "#COMMENT":
                                                                break;

                                                            case "PARAMETER":
                                                                {
                                                                    string n = "";
                                                                    string t = "";
                                                                    string v = "";
                                                                    foreach (XmlNode p2 in p1.ChildNodes)
                                                                    {
                                                                        switch (p2.Name.ToUpper())
                                                                        {
                                                                            case "#COMMENT":
                                                                                continue;
                                                                            case "NAME":
                                                                                n = p2.InnerText;
                                                                                continue;
                                                                            case "TYPE":
                                                                                t = p2.InnerText;
                                                                                continue;
                                                                            case "VALUE":
                                                                                v = p2.InnerText.Replace ("\\n", "\n");
                                                                                continue;
                                                                            default:
                                                                                Trace.Log ("Unkown PROJECT SCAN property: " + p2.InnerText,
                                                                                           Trace.TraceLevel.RELEASE);
                                                                                continue;
                                                                        }
                                                                    }
                                                                    if (n.Length > 0 && t.Length > 0)
                                                                    {
                                                                        Parameter p3 = Parameter.CreateParameter(n, t, v);
                                                                        p.Add(n, p3);
                                                                    }
                                                                    break;
                                                                }

                                                            default:
                                                                //error
                                                                Trace.Log("Unkown PROJECT SCAN property: " + p1.InnerText,
                                                                       Trace.TraceLevel.RELEASE);
                                                                break;
                                                        }
                                                    }

                                                    // The RFSScanValues receives the parameter
                                                    // dictionary that was just built from this NFScan
                                                    // element.
                                                    RFSScanValues iscanResults = new RFSScanValues(scanResults, p);
                                                    scanResults.Add(iscanResults);
                                                }
                                                break;

                                            //PARAMETER SET
                                            case "S11SCAN":
                                                {
                                                    var p = new ParametersDictionary("temp");
                                                    foreach (XmlNode p1 in trace.ChildNodes)
                                                    {
                                                        switch (p1.Name.ToUpper())
                                                        {
                                                            case "#COMMENT":
                                                                break;

                                                            case "PARAMETER":
                                                                {
                                                                    string n = "";
                                                                    string t = "";
                                                                    string v = "";
                                                                    foreach (XmlNode p2 in p1.ChildNodes)
                                                                    {
                                                                        switch (p2.Name.ToUpper())
                                                                        {
                                                                            case "#COMMENT":
                                                                                continue;
                                                                            case "NAME":
                                                                                n = p2.InnerText;
                                                                                continue;
                                                                            case "TYPE":
                                                                                t = p2.InnerText;
                                                                                continue;
                                                                            case "VALUE":
                                                                                v = p2.InnerText.Replace("\\n", "\n");
                                                                                continue;
                                                                            default:
                                                                                //error
                                                                                Trace.Log("Unkown PROJECT SCAN property: " + p2.InnerText,
                                                                                    Trace.TraceLevel.RELEASE);
                                                                                continue;
                                                                        }
                                                                    }
                                                                    if (n.Length > 0 && t.Length > 0)
                                                                    {
                                                                        Parameter p3 = Parameter.CreateParameter(n, t, v);
                                                                        p.Add(n, p3);
                                                                    }
                                                                    break;
                                                                }

                                                            default:
                                                                //error
                                                                Trace.Log("Unkown PROJECT SCAN property: " + p1.InnerText,
                                                                    Trace.TraceLevel.RELEASE);
                                                                break;
                                                        }
                                                    }

                                                    // The ID is the entry's count before the add, plus
                                                    // one. The third S11Scan element in a result
                                                    // therefore gets ID 3.
                                                    S11ScanValues iscanResults = new S11ScanValues(scanResults, p) { ID = scanResults.Count + 1 };
                                                    scanResults.Add(iscanResults);
                                                }
                                                break;

                                            //SINGLEPROBELOCATION SET
                                            case "TRACE":
                                                {
                                                    // Row and column are bytes, so Byte.Parse throws on
                                                    // values outside 0 to 255 and on non-numeric text.
                                                    byte row = 0;
                                                    byte col = 0;
                                                    var values = "";
                                                    foreach (XmlNode p1 in trace.ChildNodes)
                                                    {
                                                        switch (p1.Name.ToUpper())
                                                        {
                                                            case "#COMMENT":
                                                                break;
                                                            case "ROW":
                                                                row = Byte.Parse (p1.InnerText);
                                                                break;
                                                            case "COLUMN":
                                                                col = Byte.Parse (p1.InnerText);
                                                                break;
                                                            case "VALUES":
                                                                values = p1.InnerText;
                                                                break;
                                                            default:
                                                                //error
                                                                Trace.Log ("Unkown PROJECT SCAN property: " + p1.InnerText,
                                                                           Trace.TraceLevel.RELEASE);
                                                                break;
                                                        }
                                                    }
                                                    // The Values text is handed unchanged to
                                                    // ViTraceResults. It is the same text that ToXml
                                                    // writes from Results.ToString().
                                                    ViTraceResults results = new ViTraceResults (values);
                                                    ProbeLocation pl = new ProbeLocation
                                                    {
                                                        Row = row,
                                                        Col = col
                                                    };
                                                    // The trace and its probe location become one
                                                    // SingleProbeValues in the current result.
                                                    scanResults.Add (new SingleProbeValues (results, pl));
                                                }
                                                break;

                                            default:
                                                //error
                                                Trace.Log ("Unkown PROJECT SCAN property: " + trace.InnerText, Trace.TraceLevel.RELEASE);
                                                break;
                                        }
                                    }
                                    break;

                                default:
                                    //error
                                    Trace.Log ("Unkown PROJECT SCAN property: " + childNode.InnerText, Trace.TraceLevel.RELEASE);
                                    break;
                            }
                        }
                        // The header fields are applied here, after the Traces child, so their
                        // order within ScanResult does not matter.
                        scanResults.ID = scanResultId;
                        scanResults.DateTime = dateTime;
                        scanResults.Description = scanResultDescription;
                        scanResults.Note = scannResultNote;
                        _scannerType = scannerType;
                        _scanResults.Add (scanResults);
                        break;

                    case "SUBSCAN":
                        // Each sub-scan is loaded recursively as a fresh Scan. No handler is
                        // attached to its LoadingUpdateEvent, so its progress is not reported
                        // through this scan.
                        Scan subScan = new Scan (0);
                        subScan.FromXml (node);
                        // A golden sub-scan always takes the golden slot and replaces any earlier
                        // one. Non-golden sub-scans fill slot 1 and then slot 2, and any further
                        // ones are not kept.
                        if (subScan.Golden)
                        {
                            _goldenScan = subScan;
                        }
                        else if (AggregateScan1 == null)
                        {
                            AggregateScan1 = subScan;
                        }
                        else if (AggregateScan2 == null)
                        {
                            AggregateScan2 = subScan;
                        }
                        break;

                    default:
                        //error
                        Trace.Log ("Unknown SCAN property: " + projectNode.InnerText, Trace.TraceLevel.RELEASE);
                        break;
                }

                // When cancelled, FromXml returns false at once. The fields read so far stay on
                // the scan.
                if (e.Cancel) return false;
            }

            return true;
        }
        
        /// <summary>
        /// Serializes this instance of the Scan object to the given XmlNode
        /// </summary>
        /// <param name="xmlDoc">xml document</param>
        /// <param name="projectNode">xml node to attach this objects properties</param>
        /// <param name="subScan">is this a subScan</param>
        public void ToXml(ref XmlDocument xmlDoc, ref XmlNode projectNode, bool subScan = false)
        {
            // A top-level scan writes a "Scan" element and a nested one writes "SubScan". FromXml
            // recognises SubScan children when loading.
            XmlNode scanNode = xmlDoc.CreateElement(subScan == false ? "Scan" : "SubScan");

            XmlNode nameNode = xmlDoc.CreateElement("Name");
            nameNode.InnerText = _name;
            scanNode.AppendChild(nameNode);

            XmlNode descriptionNode = xmlDoc.CreateElement("Description");
            descriptionNode.InnerText = _description;
            scanNode.AppendChild(descriptionNode);

            XmlNode readOnlyNode = xmlDoc.CreateElement("ReadOnly");
            readOnlyNode.InnerText = (_readOnly == true ? "1" : "0");
            scanNode.AppendChild(readOnlyNode);

            XmlNode goldenNode = xmlDoc.CreateElement("Golden");
            goldenNode.InnerText = (_golden == true ? "1" : "0");
            scanNode.AppendChild(goldenNode);

            XmlNode typeNode = xmlDoc.CreateElement("Type");
            // For a value with two names, such as 2 (FixedFrequency or NearField), ToString writes
            // one of them. Enum.Parse turns either name back into the same value.
            typeNode.InnerText = _type.ToString();
            scanNode.AppendChild(typeNode);

            XmlNode instrumentNode = xmlDoc.CreateElement("Instrument");
            // Hardware is saved by Name and found again by exact name match when loading. "None"
            // marks an empty slot.
            instrumentNode.InnerText = (_instrument != null ? _instrument.Name : "None");
            scanNode.AppendChild(instrumentNode);

            XmlNode powerMeterNode = xmlDoc.CreateElement("PowerMeter");
            powerMeterNode.InnerText = (_powerMeter != null ? _powerMeter.Name : "None");
            scanNode.AppendChild(powerMeterNode);

            XmlNode controllerNode = xmlDoc.CreateElement("Controller");
            controllerNode.InnerText = (_controller != null ? _controller.Name : "None");
            scanNode.AppendChild(controllerNode);

            XmlNode daqNode = xmlDoc.CreateElement("Daq");
            daqNode.InnerText = (_daq != null ? _daq.Name : "None");
            scanNode.AppendChild(daqNode);

            XmlNode scannerTypeNode = xmlDoc.CreateElement("ScannerType");
            scannerTypeNode.InnerText = _scannerType.ToString();
            scanNode.AppendChild(scannerTypeNode);

            XmlNode rfsNode = xmlDoc.CreateElement("RFS");
            // Writing also updates the field: if a Daq is attached, _rfsEID takes its EID before
            // being written.
            if( _daq != null && _rfsEID != _daq.EID )
            {
                _rfsEID = _daq.EID;
            }
            rfsNode.InnerText = _rfsEID.ToString();
            scanNode.AppendChild(rfsNode);

            // Only parameters not marked internal are written. Arrays go through the
            // Parameter.ToString overloads, and Enum values are written as their integer, so a
            // value of 2 is saved as "2".
            foreach( KeyValuePair<string, Parameter> item in _parameters )
            {
                if( !item.Value.ParamInternal )
                {
                    XmlNode paramNode = xmlDoc.CreateElement("Parameter");

                    XmlNode paramNameNode = xmlDoc.CreateElement("Name");
                    paramNameNode.InnerText = item.Value.ParamName;

                    XmlNode paramTypeNode = xmlDoc.CreateElement("Type");
                    paramTypeNode.InnerText = item.Value.ParamType.ToString();

                    XmlNode paramValueNode = xmlDoc.CreateElement("Value");
                    // A null value is written as an empty Value element. The trace-level loops
                    // below instead skip such parameters entirely.
                    if( item.Value.ParamValue != null )
                    {
                        switch( item.Value.ParamType )
                        {
                            case Parameter.ParamTypeDef.ByteArray:
                                paramValueNode.InnerText = Parameter.ToString((byte[]) item.Value.ParamValue);
                                break;
                            case Parameter.ParamTypeDef.UShortArray:
                                paramValueNode.InnerText = Parameter.ToString((UInt16[])item.Value.ParamValue);
                                break;
                            case Parameter.ParamTypeDef.LongArray:
                                paramValueNode.InnerText = Parameter.ToString((Int64[])item.Value.ParamValue);
                                break;
                            case Parameter.ParamTypeDef.FloatArray:
                                paramValueNode.InnerText = Parameter.ToString((float[]) item.Value.ParamValue);
                                break;
                            case Parameter.ParamTypeDef.DoubleArray:
                                paramValueNode.InnerText = Parameter.ToString((double[]) item.Value.ParamValue);
                                break;
                            // The value is unboxed to int before formatting. This needs the stored
                            // object to be an int.
                            case Parameter.ParamTypeDef.Enum:
                                var value = (int)item.Value.ParamValue;
                                paramValueNode.InnerText = value.ToString();
                                break;
                            default:
                                paramValueNode.InnerText = item.Value.ParamValue.ToString();
                                break;
                        }
                    }
                    else
                    {
                        paramValueNode.InnerText = "";
                    }

                    paramNode.AppendChild(paramNameNode);
                    paramNode.AppendChild(paramTypeNode);
                    paramNode.AppendChild(paramValueNode);

                    scanNode.AppendChild(paramNode);
                }
            }

            // Each ScanResults becomes a ScanResult element with Id, Date, Description, Note and
            // Traces children, appended in that order. No per-result ScannerType is written.
            foreach (ScanResults result in _scanResults)
            {
                XmlNode scanResultNode = xmlDoc.CreateElement("ScanResult");

                XmlNode idNode = xmlDoc.CreateElement("Id");
                idNode.InnerText = result.ID.ToString();
                XmlNode dateNode = xmlDoc.CreateElement("Date");
                // DateTime.ToString uses the current culture's format, which FromXml later parses
                // with DateTime.Parse.
                dateNode.InnerText = result.DateTime.ToString();
                XmlNode descriptionNode2 = xmlDoc.CreateElement("Description");
                descriptionNode2.InnerText = result.Description;
                XmlNode noteNode = xmlDoc.CreateElement("Note");
                noteNode.InnerText = result.Note;
                
                XmlNode traces = xmlDoc.CreateElement("Traces");

                // Values are tested as RFSScanValues, then S11ScanValues, then SingleProbeValues.
                // A value matching none of the three writes nothing.
                foreach (ScanValues traceResults in result)
                {
                    if (traceResults is RFSScanValues)
                    {
                        XmlNode trace = xmlDoc.CreateElement("NFScan");

                        // An RF value's parameters come from its ScanResults.Parameters. Internal
                        // parameters and those with a null value are left out.
                        foreach (KeyValuePair<string, Parameter> item in (traceResults as RFSScanValues).ScanResults.Parameters)
                        {
                            if (!item.Value.ParamInternal && item.Value.ParamValue != null)
                            {
                                XmlNode paramNode = xmlDoc.CreateElement("Parameter");

                                XmlNode paramNameNode = xmlDoc.CreateElement("Name");
                                paramNameNode.InnerText = item.Value.ParamName;

                                XmlNode paramTypeNode = xmlDoc.CreateElement("Type");
                                paramTypeNode.InnerText = item.Value.ParamType.ToString();

                                XmlNode paramValueNode = xmlDoc.CreateElement("Value");
                                switch (item.Value.ParamType)
                                {
                                    case Parameter.ParamTypeDef.ByteArray:
                                        paramValueNode.InnerText = Parameter.ToString((byte[]) item.Value.ParamValue);
                                        break;
                                    case Parameter.ParamTypeDef.UShortArray:
                                        paramValueNode.InnerText = Parameter.ToString((UInt16[])item.Value.ParamValue);
                                        break;
                                    case Parameter.ParamTypeDef.LongArray:
                                        paramValueNode.InnerText = Parameter.ToString((Int64[])item.Value.ParamValue);
                                        break;
                                    case Parameter.ParamTypeDef.FloatArray:
                                        paramValueNode.InnerText = Parameter.ToString((float[])item.Value.ParamValue);
                                        break;
                                    case Parameter.ParamTypeDef.DoubleArray:
                                        paramValueNode.InnerText = Parameter.ToString((double[])item.Value.ParamValue);
                                        break;
                                    case Parameter.ParamTypeDef.Enum:
                                        var value = (int)item.Value.ParamValue;
                                        paramValueNode.InnerText = value.ToString();
                                        break;
                                    default:
                                        paramValueNode.InnerText = item.Value.ParamValue.ToString();
                                        break;
                                }

                                paramNode.AppendChild(paramNameNode);
                                paramNode.AppendChild(paramTypeNode);
                                paramNode.AppendChild(paramValueNode);

                                trace.AppendChild(paramNode);
                            }
                        }

                        traces.AppendChild(trace);
                    }
                    else if (traceResults is S11ScanValues)
                    {
                        XmlNode trace = xmlDoc.CreateElement("S11Scan");

                        foreach (KeyValuePair<string, Parameter> item in (traceResults as S11ScanValues).Parameters)
                        {
                            if (!item.Value.ParamInternal && item.Value.ParamValue != null)
                            {
                                XmlNode paramNode = xmlDoc.CreateElement("Parameter");

                                XmlNode paramNameNode = xmlDoc.CreateElement("Name");
                                paramNameNode.InnerText = item.Value.ParamName;

                                XmlNode paramTypeNode = xmlDoc.CreateElement("Type");
                                paramTypeNode.InnerText = item.Value.ParamType.ToString();

                                XmlNode paramValueNode = xmlDoc.CreateElement("Value");
                                switch (item.Value.ParamType)
                                {
                                    case Parameter.ParamTypeDef.ByteArray:
                                        paramValueNode.InnerText = Parameter.ToString((byte[]) item.Value.ParamValue);
                                        break;
                                    case Parameter.ParamTypeDef.UShortArray:
                                        paramValueNode.InnerText = Parameter.ToString((UInt16[])item.Value.ParamValue);
                                        break;
                                    case Parameter.ParamTypeDef.LongArray:
                                        paramValueNode.InnerText = Parameter.ToString((Int64[])item.Value.ParamValue);
                                        break;
                                    case Parameter.ParamTypeDef.FloatArray:
                                        paramValueNode.InnerText = Parameter.ToString((float[])item.Value.ParamValue);
                                        break;
                                    case Parameter.ParamTypeDef.DoubleArray:
                                        paramValueNode.InnerText = Parameter.ToString((double[])item.Value.ParamValue);
                                        break;
                                    case Parameter.ParamTypeDef.Enum:
                                        var value = (int)item.Value.ParamValue;
                                        paramValueNode.InnerText = value.ToString();
                                        break;
                                    default:
                                        paramValueNode.InnerText = item.Value.ParamValue.ToString();
                                        break;
                                }

                                paramNode.AppendChild(paramNameNode);
                                paramNode.AppendChild(paramTypeNode);
                                paramNode.AppendChild(paramValueNode);

                                trace.AppendChild(paramNode);
                            }
                        }

                        traces.AppendChild(trace);
                    }
                    else if (traceResults is SingleProbeValues)
                    {
                        // A single-probe trace is saved as Row, Column and the text of its
                        // Results. These are the three children FromXml reads back.
                        XmlNode trace = xmlDoc.CreateElement("Trace");

                        XmlNode rowNode = xmlDoc.CreateElement("Row");
                        rowNode.InnerText = (traceResults as SingleProbeValues).Location.Row.ToString();
                        XmlNode columnNode = xmlDoc.CreateElement("Column");
                        columnNode.InnerText = (traceResults as SingleProbeValues).Location.Col.ToString();
                        XmlNode valuesNode = xmlDoc.CreateElement("Values");
                        // Results.ToString() gives the text that ViTraceResults is later built
                        // from when loading.
                        valuesNode.InnerText = (traceResults as SingleProbeValues).Results.ToString();

                        trace.AppendChild(rowNode);
                        trace.AppendChild(columnNode);
                        trace.AppendChild(valuesNode);

                        traces.AppendChild(trace);
                    }
                }

                scanResultNode.AppendChild(idNode);
                scanResultNode.AppendChild(dateNode);
                scanResultNode.AppendChild(descriptionNode2);
                scanResultNode.AppendChild(noteNode);
                scanResultNode.AppendChild(traces);

                scanNode.AppendChild(scanResultNode);
            }

            // subscans
            if (_aggregateScan1 != null)
                _aggregateScan1.ToXml(ref xmlDoc, ref scanNode, true);
            // Sub-scans are written after the results, in the order aggregate 1, aggregate 2,
            // golden. FromXml fills the aggregate slots by that order and puts the golden one by
            // its flag.
            if (_aggregateScan2 != null)
                _aggregateScan2.ToXml(ref xmlDoc, ref scanNode, true);
            if (_goldenScan != null)
                _goldenScan.ToXml(ref xmlDoc, ref scanNode, true);

            // The scan element is attached only after all of its children have been built.
            projectNode.AppendChild(scanNode);
        }

        /// <summary>
        /// Sets up InstrumentScan object for the scan
        /// </summary>
        /// <param name="continuance">if the instrument was abandoned and you wish to continue it, pass true</param>
        public bool Setup(bool continuance)
        {
            // Setup returns true only when an InstrumentScan exists after the switch. Types
            // without a case (None, Aggregate, Golden and the OTA types) return false unless an
            // InstrumentScan already existed. Any exception is logged and also returns false.
            bool value = false;
            _continuance = continuance;
            try
            {
                // An existing InstrumentScan is kept, but its parameters are refreshed from the
                // scan below on every call.
                if (_instrumentScan == null)
                {
                    switch (_type)
                    {
                        // FixedFrequency keeps its earlier results. SweepFrequency and S11 clear
                        // them, so rerunning those types starts from an empty list.
                        case ScanType.FixedFrequency:
                             _instrumentScan = new InstrumentScan(_type, _instrument, _powerMeter, _daq, this);
                            break;
                        case ScanType.SweepFrequency:
                            _instrumentScan = new InstrumentScan(_type, _instrument, _powerMeter, _daq, this);
                            _scanResults.Clear();
                            break;
                        // The S11 InstrumentScan is built without a power meter or a Daq.
                        case ScanType.S11:
                            _instrumentScan = new InstrumentScan(_type, _instrument, this);
                            _scanResults.Clear();
                            break;
                        case ScanType.VNAPowerProfile:
                            _instrumentScan = new InstrumentScan(_type, _instrument, _powerMeter, _daq, this);
                            break;

                        // These four types pass the positional controller where the RF types pass
                        // the Daq.
                        case ScanType.Immunity:
                        case ScanType.Spatial:
                        case ScanType.Spectral:
                        case ScanType.SpectralSpatial:
                            _instrumentScan = new InstrumentScan(_type, _instrument, _powerMeter, _controller, this);
                            break;
                    }
                }

                //now update the return
                if (_instrumentScan != null)
                {
                    //the map we send contains references to parameters in the scan so updating the 
                    //map will cause the scan parameter to change
                    foreach (KeyValuePair<string, Parameter> item in _instrumentScan.Parameters)
                    {
                        // Each instrument parameter is matched by key in the scan's dictionary.
                        // The scan's value is converted to the instrument parameter's declared
                        // type.
                        Parameter param = _parameters.GetParameter(item.Key, true);
                        if (param != null)
                        {
                            Parameter instrumentParam = item.Value;

                            //these values should be the same
                            switch (instrumentParam.ParamType)
                            {
                                case Parameter.ParamTypeDef.Bool:
                                    // This cast needs a boxed bool. Any other stored type throws,
                                    // and the catch below ends Setup with false after the earlier
                                    // parameters have already been updated.
                                    instrumentParam.ParamValue = (bool)param.ParamValue;
                                    break;

                                case Parameter.ParamTypeDef.Byte:
                                    {
                                        // Byte, Short and Integer values go through
                                        // Convert.ToSingle and a cast, which truncates. For
                                        // example, 12.9 becomes 12.
                                        byte pValue = (byte)Convert.ToSingle(param.ParamValue);
                                        instrumentParam.ParamValue = pValue;
                                    }
                                    break;
                                    
                                case Parameter.ParamTypeDef.Short:
                                    {
                                        short pValue = (short)Convert.ToSingle(param.ParamValue);
                                        instrumentParam.ParamValue = pValue;
                                    }
                                    break;
                                    
                                case Parameter.ParamTypeDef.Long:
                                    {
                                        // Long uses Convert.ToInt64, which rounds numeric values
                                        // to the nearest even integer. For example, 2.5 becomes 2
                                        // and 3.5 becomes 4, whereas the Integer path turns 3.5
                                        // into 3.
                                        long pValue = Convert.ToInt64(param.ParamValue);
                                        instrumentParam.ParamValue = pValue;
                                    }
                                    break;
                                    
                                case Parameter.ParamTypeDef.Enum:
                                case Parameter.ParamTypeDef.Integer:
                                    {
                                        // Enum and Integer share this conversion, so an enum
                                        // parameter reaches the instrument as a plain int.
                                        int pValue = (int)Convert.ToSingle(param.ParamValue);
                                        instrumentParam.ParamValue = pValue;
                                    }
                                    break;
                                    
                                case Parameter.ParamTypeDef.Float:
                                    {
                                        float pValue = Convert.ToSingle(param.ParamValue);
                                        instrumentParam.ParamValue = pValue;
                                    }
                                    break;
                                    
                                case Parameter.ParamTypeDef.Double:
                                    {
                                        double pValue = Convert.ToDouble(param.ParamValue);
                                        instrumentParam.ParamValue = pValue;
                                    }
                                    break;
                                    
                                case Parameter.ParamTypeDef.String:
                                    instrumentParam.ParamValue = (string)param.ParamValue;
                                    break;

                                // Array, cell, trace and location values are assigned by
                                // reference. The scan and the InstrumentScan then hold the same
                                // objects, and a change through either side is visible to both.
                                case Parameter.ParamTypeDef.ByteArray:
                                    instrumentParam.ParamValue = param.ParamValue;
                                    break;
                                case Parameter.ParamTypeDef.UShortArray:
                                    instrumentParam.ParamValue = param.ParamValue;
                                    break;
                                case Parameter.ParamTypeDef.LongArray:
                                    instrumentParam.ParamValue = param.ParamValue;
                                    break;
                                case Parameter.ParamTypeDef.FloatArray:
                                    instrumentParam.ParamValue = param.ParamValue;
                                    break;
                                case Parameter.ParamTypeDef.DoubleArray:
                                    instrumentParam.ParamValue = param.ParamValue;
                                    break;
                                case Parameter.ParamTypeDef.CellArray:
                                    instrumentParam.ParamValue = param.ParamValue;
                                    break;

                                case Parameter.ParamTypeDef.TraceResults:
                                    instrumentParam.ParamValue = param.ParamValue;
                                    break;

                                case Parameter.ParamTypeDef.ProbeLocation:
                                    instrumentParam.ParamValue = param.ParamValue;
                                    break;

                                case Parameter.ParamTypeDef.ProbeLocationList:
                                    // The scan's ProbeLocationList is Reset before being shared,
                                    // so each Setup hands the instrument the list in its reset
                                    // state.
                                    ProbeLocationList probeLocationList = (ProbeLocationList)param.ParamValue;
                                    probeLocationList.Reset();
                                    instrumentParam.ParamValue = probeLocationList;
                                    break;

                                default:
                                    Trace.Log("Parameter type error, " + instrumentParam.GetType().FullName + ", " + item.Key + " for scan " + _instrumentScan.ScanTypeName, Trace.TraceLevel.RELEASE);
                                    break;
                            }

                            //get link if any
                            if( param.LinkParameter != null )
                            {
                                // A scan parameter's link is redirected to the InstrumentScan's
                                // parameter of the same name. Links then stay inside the
                                // instrument dictionary.
                                param = _instrumentScan.Parameters.GetParameter(param.LinkParameter.ParamName, true);
                                instrumentParam.LinkParameter = param;
                            }
                        }
                        else
                        {
                            // A parameter missing from the scan is logged but does not fail Setup.
                            Trace.Log("Missing value for parameter " + item.Key + " for scan " + _instrumentScan.ScanTypeName, Trace.TraceLevel.RELEASE);
                        }
                    }

                    // Success is set only after every parameter has been processed without
                    // throwing.
                    value = true;
                }
            }
            catch (Exception e)
            {
                // Only the exception message is logged. The partly updated InstrumentScan remains
                // in place for the next call.
                Trace.Log("Error setting up instrument scan... '" + e.Message + "'", Trace.TraceLevel.RELEASE);
            }
            return value;
        }

        /// <summary>
        /// Execute scan
        /// </summary>
        public override void Execute()
        {
            // Execute raises ScanBegin, runs the scan, copies results back, clears KeepRunning and
            // raises ScanCompleted. Without an InstrumentScan, only the two events are raised.
            InformScanBegin();
            if (_instrumentScan != null)
            {
                // The continuance flag comes from the most recent Setup call.
                _instrumentScan.RunScan(_continuance);

                //now update the return
                //the map we send contains references to parameters in the scan so updating the 
                //map will cause the scan parameter to change
                foreach (KeyValuePair<string, Parameter> item in _instrumentScan.Parameters)
                {
                    // Values the run left null are skipped, with a debug log.
                    if (item.Value.ParamValue != null)
                    {
                        Parameter param = _parameters.GetParameter(item.Key, true);
                        
                        if( param != null )
                        {
                            // Only scan parameters flagged UpdateWithResults take the run's value.
                            // They are then marked as coming from scan results.
                            if( param.UpdateWithResults )
                            {
                                param.ParamValue = item.Value.ParamValue;
                                param.ParamValueSource = Parameter.ParamValueSourceType.ScanResults;
                            }
                        }
                        else
                        {
                            Trace.Log("Missing result value for parameter " + item.Key + " for scan " + _instrumentScan.ScanTypeName, Trace.TraceLevel.RELEASE);
                        }
                    }
                    else
                    {
                        Trace.Log("Run return null value for parameter " + item.Key + " for scan " + _instrumentScan.ScanTypeName, Trace.TraceLevel.DEBUG);
                    }
                }
            }

            // KeepRunning is cleared before ScanCompleted is raised. AddResult(bool) checks
            // KeepRunning for RF scans.
            KeepRunning = false;
            InformScanCompleted();
        }

        // a ScanEvent gets sent when any of the following conditions occur
        // (1) a scan begins
        // (2) a scan completes or is stopped in the middle of the scan
        // (3) every time we update the display of the scan
        // (4) every time we update the results of the scan
        public void InformScanBegin()
        {
            // InstrumentUpdateEvent is a plain EventHandler, so handlers must cast its EventArgs
            // to ScanEventArgs to read EventType.
            ScanEventArgs args = new ScanEventArgs
            {
                EventType = ScanEventArgs.ScanEventType.ScanBegin,
            };

            // The null-conditional invoke skips raising the event when no handler is attached.
            InstrumentUpdateEvent?.Invoke(this, args);
        }

        public void InformScanCompleted()
        {
            ScanEventArgs args = new ScanEventArgs
            {
                EventType = ScanEventArgs.ScanEventType.ScanCompleted,
            };

            InstrumentUpdateEvent?.Invoke(this, args);
        }

        public void InformScanResultsUpdated()
        {
            ScanEventArgs args = new ScanEventArgs
            {
                EventType = ScanEventArgs.ScanEventType.ScanResultsUpdated,
            };

            InstrumentUpdateEvent?.Invoke(this, args);
        }

        public void InformScanResultsCleared()
        {
            ScanEventArgs args = new ScanEventArgs
            {
                EventType = ScanEventArgs.ScanEventType.ScanResultsCleared,
            };

            InstrumentUpdateEvent?.Invoke(this, args);
        }

        /// <summary>
        /// Each call appends a new ScanResults holding one SingleProbeValues, with ID equal to the
        /// count plus one. With three existing entries, the new one gets ID 4.
        /// </summary>
        public void AddResult(ProbeLocation probeLocation, ViTraceResults traceResults) 
        {
            // The entry is added to the list first and then reached again by index. The Count - 1
            // below refers to it.
            ScanResults results = new ScanResults(_scanResults.Count + 1, this);
            _scanResults.Add(results);

            SingleProbeValues spv = new SingleProbeValues(traceResults, probeLocation);
            _scanResults[_scanResults.Count - 1].Add(spv);

            // The starting bounds mean empty trace data reports a maximum of -1000.
            float maxSum = -1000;
            float minSum = +1000;

            //get min and max from results
            foreach (float f in traceResults.Data)
            {
                // Every sample is offset by 107 before the comparison. For example, a sample of
                // -60 becomes 47.
                float dBuV = f + 107.0f;

                if (maxSum < dBuV) { maxSum = dBuV; }
                if (minSum > dBuV) { minSum = dBuV; }
            }

            ScanEventArgs args = new ScanEventArgs
            {
                EventType = ScanEventArgs.ScanEventType.ScanProgress,
                Row = probeLocation.Row,
                Column = probeLocation.Col,
                Value = maxSum,
                State = CellProperties.CellState.ON,
            };

            // The progress event carries the probe's row and column, the largest offset sample and
            // the ON cell state.
            InstrumentUpdateEvent?.Invoke(this, args);
        }

        public void AddResult(bool newScan)
        {
            // Scan types without a case add nothing and raise no event.
            switch (_type)
            {
                case ScanType.FixedFrequency:
                case ScanType.SweepFrequency:
                    //new RF scan point
                    if (_daq != null && _daq.Connected() && KeepRunning)
                    {
                        // For RF scans, each call adds a new ScanResults, but only while the Daq
                        // is connected and KeepRunning is true. The entry holds one RFSScanValues
                        // built from the InstrumentScan's parameters, so Setup must have run
                        // first.
                        ScanResults newResult = new ScanResults(_scanResults.Count + 1, this) {Description = _description};
                        _scanResults.Add(newResult);
                        RFSScanValues rfScanResult = new RFSScanValues(_scanResults[_scanResults.Count - 1], _instrumentScan.Parameters);
                        _scanResults[_scanResults.Count - 1].Add(rfScanResult);
                        // The ID is set after the value is added, from the entry's count at that
                        // point plus one.
                        rfScanResult.ID = _scanResults[_scanResults.Count - 1].Count + 1;
                        InformScanResultsUpdated();
                    }
                    break;
                case ScanType.S11:
                    // S11 results all go into one entry with ID 1, which the first call creates.
                    if (_scanResults.Count == 0)
                    {
                        ScanResults newResult = new ScanResults(1, this) {Description = _description};
                        _scanResults.Add(newResult);
                    }
                    S11ScanValues s11ScanResult = new S11ScanValues(_scanResults[_scanResults.Count - 1], _instrumentScan.Parameters);
                    // Values are added to entry 0 and numbered by its count after the add: 1, 2, 3
                    // and so on.
                    _scanResults[0].Add(s11ScanResult);
                    s11ScanResult.ID = _scanResults[0].Count ;
                    InformScanResultsUpdated();
                    break;
                case ScanType.VNAPowerProfile:
                    if (_scanResults.Count == 0)
                    {
                        ScanResults newResult = new ScanResults(1, this) {Description = _description};
                        _scanResults.Add(newResult);
                    }
                    // VNA power profile values follow the same pattern: one entry with ID 1, and
                    // each value's ID equal to the entry's count after the add.
                    VNAPowerProfileScanValues vNAPowerProfileScanResult = new VNAPowerProfileScanValues(_scanResults[0], _instrumentScan.Parameters);
                    _scanResults[0].Add(vNAPowerProfileScanResult);
                    vNAPowerProfileScanResult.ID = _scanResults[0].Count;
                    InformScanResultsUpdated();
                    break;
                
            }
        }

        public void ClearResults()
        {
            // Only SweepFrequency, S11 and VNAPowerProfile are cleared and raise
            // ScanResultsCleared. FixedFrequency and the other types keep their results and raise
            // nothing.
            switch (_type)
            {
                case ScanType.SweepFrequency:
                    _scanResults.Clear();
                    InformScanResultsCleared();
                    break;
                case ScanType.S11:
                case ScanType.VNAPowerProfile:
                    // For S11 and VNAPowerProfile, each entry is emptied before the list itself is
                    // cleared.
                    foreach (ScanResults results in _scanResults)
                        results.Clear();
                    _scanResults.Clear();
                    InformScanResultsCleared();
                    break;
            }
        }

        public void RemoveResult(int id)
        {
            bool removed = false;
            // RemoveResult removes at most one item. If something was removed, it then renumbers
            // the ScanResults entries from 1.
            switch (_type)
            {
                case ScanType.FixedFrequency:
                case ScanType.SweepFrequency:
                    // The loop breaks right after Remove, so enumeration does not continue over
                    // the changed list.
                    foreach (ScanResults results in _scanResults)
                    {
                        if (results.ID == id)
                        {
                            _scanResults.Remove(results);
                            removed = true;
                            break;
                        }
                    }
                    break;
                case ScanType.S11:
                case ScanType.VNAPowerProfile:
                {
                        // S11 and VNAPowerProfile remove a value from entry 0 by its own ID. The
                        // list must therefore have at least one entry.
                        foreach (ScanValues results in _scanResults[0])
                        {
                            if (results.ID == id)
                            {
                                _scanResults[0].Remove(results);
                                removed = true;
                                break;
                            }
                        }

                        // When the last value is removed, the now empty entry is dropped as well.
                        if (_scanResults[0].Count == 0)
                            _scanResults.Clear();
                    }
                    break;
            }

            //reid results
            if (removed)
            {
                // Renumbering applies to the ScanResults entries. For example, IDs 1, 2, 3 with 2
                // removed become 1, 2. For S11 and VNAPowerProfile, the values inside entry 0 keep
                // their IDs.
                id = 1;
                foreach (ScanResults results in _scanResults)
                    results.ID = id++;
            }
        }
        
        /// <summary>
        /// ControllerUpdate raises this event through OnControllerUpdateEvent with a ScanEventArgs.
        /// </summary>
        public event EventHandler ControllerUpdateEvent;
        /// <summary>
        /// Send controller update event message
        /// </summary>
        /// <param name="args"></param>
        public void OnControllerUpdateEvent(ScanEventArgs args)
        {
            ControllerUpdateEvent?.Invoke (this, args);
        }

        public event EventHandler InstrumentUpdateEvent;

        /// <summary>
        /// FromXml raises this event with LoadingProgressForm.UpdateEventArgs. A handler can set
        /// Cancel to stop the load after the current element.
        /// </summary>
        public event EventHandler LoadingUpdateEvent;

        /// <summary>
        /// private method
        /// </summary>
        /// <param name="instrumentName">string name to look up</param>
        /// <returns>Instrument or null is not found</returns>
        private Instrument InstrumentFromString(string instrumentName)
        {
            // InstrumentFromString returns the first instrument whose Name matches exactly,
            // case-sensitively, or null when none matches.
            foreach (Instrument item in InstrumentManager.GetInstrumentManager().InstrumentList)
            {
                if (item.Name == instrumentName)
                    return item;
            }
            return null;
        }

        /// <summary>
        /// private method
        /// </summary>
        /// <param name="controllerName">string name to look up</param>
        /// <returns>Controller or null is not found</returns>
        private Controller ControllerFromString(string controllerName)
        {
            // ControllerFromString returns the first controller with an exactly matching name, or
            // null.
            foreach (Controller item in ControllerManager.GetControllerManager().ControllerList)
            {
                if (item.Name == controllerName)
                    return item;
            }
            return null;
        }

        /// <summary>
        /// private method
        /// </summary>
        /// <param name="daqName">string name to look up</param>
        /// <returns>Daq or null is not found</returns>
        private Daq DaqFromString(string daqName)
        {
            // DaqFromString returns the first Daq with an exactly matching name, or null.
            foreach (Daq item in DaqManager.GetDaqManager().DaqList)
            {
                if (item.Name == daqName)
                    return item;
            }
            return null;
        }
    }
}
