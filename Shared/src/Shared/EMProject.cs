/*
 * Keeps a measurement project as an ordered list of scans, reads and writes it as XML, and creates
 * new scans of each kind once the parameters that kind needs are present. Every scan made, loaded
 * or added through the project takes its ID from one running counter. A static clipboard holds a
 * single scan copy and can rebuild scans from it, including their results. The value classes each
 * hold one measurement of one kind. ScanResults is an ordered list of them plus metadata, lazily
 * built S11 chart series and, for RF results, an optional comparison against the owner's golden
 * scan.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Xml;
using Shared.FarField;
using Shared.Utils;
using static SharedControls.Controls.ChartView;

namespace Shared
{
    /// <summary>
    /// Array of doubles with a running minimum and maximum and a unit tag. UpdateMinMax widens the
    /// range one value at a time and ResetValues starts a new array.
    /// </summary>
    public class ValuesArray
    {
        /// <summary>
        /// Subtracts element by element over the shorter length and tracks the range of the
        /// differences. For a = {5, 3, 9} and b = {1, 4} the result is {4, -1} with MaxValue 4 and
        /// MinValue -1. Units are not taken from either operand, so the result keeps the default
        /// dBuV.
        /// </summary>
        public static ValuesArray operator -(ValuesArray a, ValuesArray b)
        {
            // The inverted seeds let the first difference set both ends of the range. With two
            // empty inputs no element is visited and the seeds come back unchanged.
            ValuesArray newValuesArray = new ValuesArray { MaxValue = -10000, MinValue = 10000, Values = new double[Math.Min(a.Values.Length, b.Values.Length)] };
            for (int i = 0; i < newValuesArray.Values.Length; i++)
            {
                newValuesArray.Values[i] = a.Values[i] - b.Values[i];
                if (newValuesArray.MaxValue < newValuesArray.Values[i])
                {
                    newValuesArray.MaxValue = newValuesArray.Values[i];
                }
                if (newValuesArray.MinValue > newValuesArray.Values[i])
                {
                    newValuesArray.MinValue = newValuesArray.Values[i];
                }
            }
            return newValuesArray; 
        }

        /// <summary>
        /// Starts empty so Length reads are valid before ResetValues is called.
        /// </summary>
        public double[] Values = new double[0];
        public double MaxValue = -10000;
        public double MinValue = 10000;
        public Unit Units = Unit.dBuV;

        public enum Unit { A_m, dBuA_m, dBuV };

        /// <summary>
        /// Allocates a fresh zeroed array of the given size and reseeds the range inverted, so the
        /// first UpdateMinMax call sets both ends; after a reset, UpdateMinMax(5) gives MinValue 5
        /// and MaxValue 5. Returns false instead of throwing when the allocation fails, such as for
        /// a negative size, and then the previous Values array is kept.
        /// </summary>
        public bool ResetValues(long size)
        {
            try
            {
                Values = new double[size];
                MinValue = 1000;
                MaxValue = -1000;

                return true;
            }
            catch
            {
                return false;
            }
        }

        //UpdateMinMax
        public void UpdateMinMax(double value)
        {
            // Each bound moves on its own, so the range only ever grows until the next reset.
            if (MinValue > value)
            {
                MinValue = value;
            }
            if (MaxValue < value)
            {
                MaxValue = value;
            }
        }
    }

    /// <summary>
    /// Owns the scan list of one project and the display settings that are pushed into scans as
    /// they are loaded from XML. Scans created through AddNewScan do not receive those settings
    /// here.
    /// </summary>
    public class EMProject
    {
        /// <summary>
        /// Forwarded to each scan as it is loaded, using the handlers subscribed at that moment.
        /// </summary>
        public event EventHandler LoadingUpdateEvent;

        private Utils.DisplayUnits.Units _displayUnits;
        private int _amplitudeFFTFilterFreq;
        private FarField.FarField.TransformationType _farFieldTransformationType;

        /// <summary>
        /// Shared by loading and every add path. It only counts up, so IDs of deleted scans are not
        /// reused within one project instance.
        /// </summary>
        private int _scanIdCounter;
        private string _projectFileName;

        private string _projectName;
        private EMNodeType _projectType;

        /// <summary>
        /// Readonly reference, so the Scans property hands out this same list and callers' changes
        /// to it are what Save writes.
        /// </summary>
        private readonly List<Scan> _scans;

        /// <summary>
        /// Starts with no file name, which makes Save and LoadFromFile return false until a path is
        /// passed to them or set through ProjectFileName.
        /// </summary>
        public EMProject(string name, EMNodeType projectType, Utils.DisplayUnits.Units displayUnits, int amplitudeFFTFilterFreq, FarField.FarField.TransformationType farFieldTransformationType)
        {
            _scanIdCounter = 0;
            _projectName = name;
            _projectType = projectType;
            _projectFileName = "";
            _displayUnits = displayUnits;
            _amplitudeFFTFilterFreq = amplitudeFFTFilterFreq;
            _farFieldTransformationType = farFieldTransformationType;
            _scans = new List<Scan>();
        }

        ~EMProject()

        {
        }

        #region Loading Saving

        /// <summary>
        /// An empty fileName reuses the stored path. Without a stored path this returns false
        /// before anything is read. A file that is not XML fails the load.
        /// </summary>
        public bool LoadFromFile(string fileName = "")
        {
            bool success = false;

            // A given name replaces the stored path even when the load later fails, so a following
            // Save targets it.
            if (fileName != "")
            {
                _projectFileName = fileName;
            }

            if (_projectFileName == "")
            {
                return success;
            }

            // From here the result is only cleared by a rejected scan or an exception. Unknown or
            // comment nodes are logged or skipped without failing the load.
            success = true;
            XmlDocument doc = new XmlDocument();
            try
            {
                doc.Load(_projectFileName);
            }
            catch (Exception ex)
            {
                Trace.Log("Error parsing " + _projectFileName + ": " + ex.Message, Trace.TraceLevel.RELEASE, true);
                return false;
            }

            // Scans are appended to the existing list and the counter keeps running, so loading
            // into a project that already has scans adds to them rather than replacing them.
            foreach (XmlNode childNode in doc.DocumentElement.ChildNodes)
            {
                try
                {
                    // Element names are compared upper-cased, so "Project", as Save writes it, and
                    // "PROJECT" both match.
                    switch (childNode.Name.ToUpper())
                    {
                        case "PROJECT":

                            foreach (XmlNode node in childNode.ChildNodes)
                            {
                                switch (node.Name.ToUpper())
                                {
                                    case "NAME":
                                        _projectName = node.InnerText;
                                        break;

                                    case "TYPE":
                                        // An unknown type name makes Enum.Parse throw; the catch
                                        // below turns that into a failed load.
                                        _projectType = (EMNodeType)Enum.Parse(typeof(EMNodeType), node.InnerText);
                                        break;

                                    case "SCAN":
                                        // The ID is consumed even if FromXml then rejects the
                                        // node, so IDs of loaded scans can have gaps.
                                        Scan newScan = new Scan(_scanIdCounter++);
                                        // Adds the project's current handler list to the scan.
                                        // Handlers subscribed to the project later are not
                                        // forwarded to scans already loaded.
                                        newScan.LoadingUpdateEvent += LoadingUpdateEvent;
                                        newScan.FarFieldTransformationType = _farFieldTransformationType;
                                        newScan.DisplayUnits = _displayUnits;
                                        newScan.AmplitudeFFTFilterFreq = _amplitudeFFTFilterFreq;
                                        // A rejected scan is not added and marks the load failed,
                                        // but the remaining children of this PROJECT node are
                                        // still read. Only the top-level loop stops.
                                        if (newScan.FromXml(node))
                                        {
                                            _scans.Add(newScan);
                                        }
                                        else
                                        {
                                            success = false;
                                        }

                                        break;

                                    case "#COMMENT":
                                        break;

                                    default:
                                        Trace.Log(node.InnerText, Trace.TraceLevel.RELEASE, true);
                                        Trace.Log("Unknown PROJECT property " + node.InnerText, Trace.TraceLevel.RELEASE, true);
                                        break;
                                }
                            }

                            break;

                        case "#COMMENT":

                            break;

                        default:
                            Trace.Log("Unknown xml node: " + childNode.Name, Trace.TraceLevel.RELEASE, true);
                            break;
                    }
                }
                catch (Exception ex)
                {
                    // Any exception while handling one top-level node, including one thrown by a
                    // scan's parser, fails the load. Scans added before the exception stay in the
                    // list.
                    Trace.Log("Error parsing " + _projectFileName + ": " + ex.Message, Trace.TraceLevel.RELEASE, true);
                    success = false;
                }

                // Stops reading further top-level nodes after the first failure, leaving the
                // partly loaded state in place.
                if (success == false)
                {
                    break;
                }
            }

            return success;
        }

        /// <summary>
        /// Writes the project under a root element named xml with one Project child holding Name,
        /// Type and then the scans in list order. Returns false without writing when no path is
        /// known. Exceptions from XmlDocument.Save are not caught and reach the caller.
        /// </summary>
        public bool Save(string fileName = "")
        {
            bool success = false;

            if (fileName != "")
            {
                _projectFileName = fileName;
            }

            if (_projectFileName == "")
            {
                return success;
            }

            // The project name always follows the file name, so saving as "scans/board.xml"
            // renames the project to "board" whatever ProjectName held before.
            _projectName = Path.GetFileNameWithoutExtension(_projectFileName);

            var doc = new XmlDocument();
            XmlNode xmlNode = doc.CreateElement("xml");
            doc.AppendChild(xmlNode);
            XmlNode projectNode = doc.CreateElement("Project");
            XmlNode nameNode = doc.CreateElement("Name");
            nameNode.InnerText = _projectName;
            projectNode.AppendChild(nameNode);
            XmlNode typeNode = doc.CreateElement("Type");
            typeNode.InnerText = _projectType.ToString();
            projectNode.AppendChild(typeNode);

            foreach (Scan scan in _scans)
            {
                // Every scan writes through the same document and Project node, with the same
                // false flag, in list order.
                scan.ToXml(ref doc, ref projectNode, false);
            }

            // The Project node joins the root only after all scans were written into it.
            xmlNode.AppendChild(projectNode);

            doc.Save(_projectFileName);
            success = true;

            return success;
        }

        #endregion Loading Saving

        #region Public Properties

        public string ProjectFileName
        {
            get { return _projectFileName; }
            set { _projectFileName = value; }
        }

        public string ProjectName
        {
            get { return _projectName; }
            set { _projectName = value; }
        }

        public EMNodeType ProjectType
        {
            get { return _projectType; }
        }

        public List<Scan> Scans
        {
            get { return _scans; }
        }

        #endregion

        #region Public Functions

        #region ADD

        /// <summary>
        /// Creates a spectrum-analyzer scan of the requested kind only when every parameter that
        /// kind needs is present. It then merges the given parameters into the scan's own
        /// dictionary, attaches the instrument and controller and appends the scan. Returns null
        /// without using an ID when a parameter is missing or the kind is not handled here, and
        /// that includes SpatialScan and SpectralSpatialScan.
        /// </summary>
        public Scan AddNewScan(EMNodeType nodeType, string name, string description, ParametersDictionary parameters,
            Instrument saInstrument, Controller controller, Scanner.ScannerType scannerType)
        {
            Scan newScan = null;

            switch (nodeType)
            {
                case EMNodeType.ImmunityScan:
                    // All four immunity parameters are required; lacking any one yields null.
                    if (parameters.GetParameter("SignalFrequencyCW") != null
                        && parameters.GetParameter("SignalAmplitude") != null
                        && parameters.GetParameter("TimePerCell") != null
                        && parameters.GetParameter("CellList") != null)
                    {
                        Scan scan = new Scan(Scan.ScanType.Immunity, _scanIdCounter++, name, description, scannerType);
                        scan.Parameters.Merge(parameters);
                        scan.Controller = controller;
                        scan.Instrument = saInstrument;
                        _scans.Add(scan);
                        newScan = scan;
                    }

                    break;

                case EMNodeType.SpectralScan:
                    // All eight spectral parameters must be present.
                    if (parameters.GetParameter("PreamplifierState") != null
                        && parameters.GetParameter("CenterFrequency") != null
                        && parameters.GetParameter("ReferenceLevel") != null
                        && parameters.GetParameter("Span") != null
                        && parameters.GetParameter("RBW") != null
                        && parameters.GetParameter("SweepPoints") != null
                        && parameters.GetParameter("SweepTime") != null
                        && parameters.GetParameter("ProbesList") != null)
                    {
                        Scan scan = new Scan(Scan.ScanType.Spectral, _scanIdCounter++, name, description, scannerType);
                        scan.Parameters.Merge(parameters);
                        scan.Controller = controller;
                        scan.Instrument = saInstrument;
                        _scans.Add(scan);
                        newScan = scan;
                    }

                    break;

                case EMNodeType.SpatialScan:
                    break;

                case EMNodeType.SpectralSpatialScan:
                    break;

                default:
                    newScan = null;
                    break;
            }

            return newScan;
        }

        /// <summary>
        /// Counterpart for VNA, power-meter and DAQ based scans. FixedFrequency needs SetFrequency,
        /// and SweepFrequency needs at least one of FrequencyList and VNAOutputPower. S11 and
        /// Aggregate scans are created without checking parameters. Kinds not listed return null
        /// and leave the counter unchanged.
        /// </summary>
        public Scan AddNewScan(EMNodeType nodeType, string name, string description, ParametersDictionary parameters,
            Instrument vnaInstrument, Instrument powerMeterInstrument, Daq daq, Scanner.ScannerType scannerType)
        {
            Scan newScan = null;

            switch (nodeType)
            {
                case EMNodeType.FixedFrequencyScan:

                    if (parameters.GetParameter("SetFrequency") != null)
                    {
                        Scan scan = new Scan(Scan.ScanType.FixedFrequency, _scanIdCounter++, name, description, scannerType);
                        scan.Daq = daq;
                        scan.Instrument = vnaInstrument;
                        scan.PowerMeter = powerMeterInstrument;
                        scan.Parameters.Merge(parameters);
                        _scans.Add(scan);
                        newScan = scan;
                    }

                    break;

                case EMNodeType.SweepFrequencyScan:
                    if (parameters.GetParameter("FrequencyList") != null ||
                        parameters.GetParameter("VNAOutputPower") != null)
                    {
                        Scan scan = new Scan(Scan.ScanType.SweepFrequency, _scanIdCounter++, name, description, scannerType);
                        scan.Daq = daq;
                        scan.Instrument = vnaInstrument;
                        scan.PowerMeter = powerMeterInstrument;
                        scan.Parameters.Merge(parameters);
                        _scans.Add(scan);
                        newScan = scan;
                    }

                    break;

                // S11 uses only the VNA; Daq and PowerMeter are cleared even though both were
                // passed in.
                case EMNodeType.S11Scan:
                    {
                        Scan scan = new Scan(Scan.ScanType.S11, _scanIdCounter++, name, description, scannerType);
                        scan.Parameters.Merge(parameters);
                        scan.Daq = null;
                        scan.Instrument = vnaInstrument;
                        scan.PowerMeter = null;
                        _scans.Add(scan);
                        newScan = scan;
                        break;
                    }

                case EMNodeType.Aggregate:
                    {
                        // Aggregate scans get no instruments and receive null instead of the
                        // passed parameters.
                        Scan scan = new Scan(Scan.ScanType.Aggregate, _scanIdCounter++, name, description, scannerType);
                        scan.Parameters.Merge(null);
                        scan.Daq = null;
                        scan.Instrument = null;
                        scan.PowerMeter = null;
                        _scans.Add(scan);
                        newScan = scan;
                        break;
                    }

                default:
                    newScan = null;
                    break;
            }

            return newScan;
        }

        /// <summary>
        /// Renumbers the scan from the project counter, overwriting any ID it had, such as the -1
        /// that ScanClipboard.Get assigns. Always returns true.
        /// </summary>
        public bool AddScan(ref Scan scan)
        {
            scan.ID = _scanIdCounter++;
            _scans.Add(scan);
            return true;
        }

        #endregion ADD

        #region DELETE

        /// <summary>
        /// List.Remove takes out only the first entry equal to the scan. Its result is ignored, so
        /// true comes back even when the scan was not in the list. The ID counter is not rolled
        /// back.
        /// </summary>
        public bool DeleteScan(Scan scan)
        {
            _scans.Remove(scan);
            return true;
        }

        #endregion DELETE

        #endregion  //Public Functions
    }

    /// <summary>
    /// Static single-slot clipboard. Set replaces whatever was held, and Get can be called any
    /// number of times to build fresh scans from the same stored copy.
    /// </summary>
    public class ScanClipboard
    {
        private static Scan _clipboardScan;
        public static bool IsEmpty
        {
            get { return _clipboardScan == null; }
        }

        /// <summary>
        /// True only when a scan is held and it has no results. An empty clipboard reports false
        /// here and true in IsEmpty.
        /// </summary>
        public static bool IsScanEmpty
        {
            get { return _clipboardScan != null && _clipboardScan.ScanResults.Count == 0; }
        }
        public static bool Set(Scan sourceScan)
        {
            // Holds an object built by the Scan copy constructor rather than the source reference
            // itself.
            _clipboardScan = new Scan(sourceScan, true);
            return true;
        }

        /// <summary>
        /// Overwrites the target's fields from the held scan instead of returning a new object, so
        /// the caller supplies the instance. The copy gets ID -1 and the name "Copy of " plus the
        /// original name, e.g. "Copy of Board A". It also gets a new parameter dictionary named
        /// after that new name and merged from the held one. Set must have been called first, since
        /// the held scan is read directly.
        /// </summary>
        public static bool Get(ref Scan targetScan, bool includeResults = true)
        {
            targetScan.TypeOfScan = _clipboardScan.TypeOfScan;
            targetScan.ID = -1;
            targetScan.Name = "Copy of " + _clipboardScan.Name;
            targetScan.Description = _clipboardScan.Description;
            targetScan.Golden = _clipboardScan.Golden;
            targetScan.ScanResults = new List<ScanResults>();
            targetScan.Parameters = new ParametersDictionary("Scan " + targetScan.Name);
            targetScan.Parameters.Merge(_clipboardScan.Parameters);
            // These three are assigned as they are, unlike the results below, which are rebuilt
            // through copy constructors.
            targetScan.Daq = _clipboardScan.Daq;
            targetScan.Instrument = _clipboardScan.Instrument;
            targetScan.PowerMeter = _clipboardScan.PowerMeter;
            // Each result set is rebuilt for the target with its ID, description and time kept.
            // Only single-probe and RF values are copied; entries of any other type, such as S11
            // or power-profile values, are left out of the copy.
            if (includeResults)
            {
                foreach (ScanResults results in _clipboardScan.ScanResults)
                {
                    ScanResults newResults = new ScanResults(results, targetScan);
                    foreach (ScanValues values in results)
                    {
                        {
                            SingleProbeValues scanValues = values as SingleProbeValues;
                            if (scanValues != null)
                            {
                                newResults.Add(new SingleProbeValues(scanValues));
                            }
                            else
                            {
                                // The RF copy is built against the new result set as owner and
                                // takes the source's parameters.
                                RFSScanValues rfsScanValues = values as RFSScanValues;
                                if (rfsScanValues != null)
                                {
                                    newResults.Add(new RFSScanValues(newResults, rfsScanValues));
                                }
                            }
                        }
                    }
                    targetScan.ScanResults.Add(newResults);

                }
            }

            return true;
        }
    }

    /// <summary>
    /// Base of every entry kept in a ScanResults list; the subclasses are told apart with type
    /// tests.
    /// </summary>
    public class ScanValues
    {
        public const float NO_VALUE = -1000.0f;
        public int ID;
    }

    /// <summary>
    /// One probe's trace together with the position where it was taken. The location is fixed after
    /// construction, while the trace can be replaced.
    /// </summary>
    public class SingleProbeValues : ScanValues
    {
        private ViTraceResults _traceResults;
        private readonly ProbeLocation _probeLocation;
        public SingleProbeValues(ViTraceResults traceResults, ProbeLocation probeLocation)
        {
            _traceResults = traceResults;
            _probeLocation = probeLocation;
        }

        /// <summary>
        /// Builds new trace and location objects from the source's, so the copy holds its own
        /// instances of both.
        /// </summary>
        public SingleProbeValues(SingleProbeValues values)
        {
            _traceResults = new ViTraceResults(values._traceResults);
            _probeLocation = new ProbeLocation(values._probeLocation);
        }

        public ViTraceResults Results
        {
            get { return _traceResults; }
            set { _traceResults = value; }
        }

        public ProbeLocation Location
        {
            get { return _probeLocation; }
        }
    }
    /// <summary>
    /// Thin view over a DaqScanResults: each figure is read from it and each Aggregate call is
    /// forwarded to it.
    /// </summary>
    public class RFSScanValues : ScanValues
    {
        private readonly DaqScanResults _daqScanResults;
        public DaqScanResults ScanResults => _daqScanResults;

        public long Frequency
        {
            get { return _daqScanResults.Frequency; }
        }

        public double TRP
        {
            get { return _daqScanResults.TRP; }
        }

        public double EIRP
        {
            get { return _daqScanResults.EIRP; }
        }

        public double Gain
        {
            get { return _daqScanResults.Gain; }
        }

        public double RealizedGain
        {
            get { return _daqScanResults.RealizedGain; }
        }

        /// <summary>
        /// Exposed as a percentage, so a stored 0.42 reads as 42; RadiationEfficiency below does
        /// the same.
        /// </summary>
        public double AntennaEfficiency
        {
            get { return _daqScanResults.AntennaEfficiency * 100; }
        }

        public double RadiationEfficiency
        {
            get { return _daqScanResults.RadiationEfficiency * 100; }
        }

        public void AggregateTRP(double trp)
        {
            _daqScanResults.AggregateTRP(trp);
        }

        public void AggregateEIRP(double eirp)
        {
            _daqScanResults.AggregateEIRP(eirp);
        }

        public void AggregateGain(double gain)
        {
            _daqScanResults.AggregateGain(gain);
        }

        public void AggregateRealizedGain(double realizedGai)
        {
            _daqScanResults.AggregateRealizedGain(realizedGai);
        }

        public void AggregateAntennaEfficiency(double antennaEfficiency)
        {
            _daqScanResults.AggregateAntennaEfficiency(antennaEfficiency);
        }

        public void AggregateRadiationEfficiency(double radiationEfficiency)
        {
            _daqScanResults.AggregateRadiationEfficiency(radiationEfficiency);
        }

        public bool ApplyPRADAdjustment
        {
            get { return _daqScanResults.ApplyPRADAdjustment; }
            set { _daqScanResults.ApplyPRADAdjustment = value; }
        }
        public RFSScanValues(ScanResults owner, ParametersDictionary parameters)
        {
            _daqScanResults = new DaqScanResults(owner, parameters);
        }
        /// <summary>
        /// Builds a new DaqScanResults for the given owner from the source's parameters.
        /// </summary>
        public RFSScanValues(ScanResults owner, RFSScanValues values)
        {
            _daqScanResults = new DaqScanResults(owner, values._daqScanResults.Parameters);
        }

        /// <summary>
        /// Wraps an existing results object without copying it; the comparison view in ScanResults
        /// is built this way.
        /// </summary>
        public RFSScanValues(DaqScanResults daqScanResults)
        {
            _daqScanResults = daqScanResults;
        }

    }

    /// <summary>
    /// Holds one frequency and measured-power pair taken from a parameter set. A parameter that is
    /// absent leaves its field at zero.
    /// </summary>
    public class VNAPowerProfileScanValues : ScanValues
    {
        private long _frequency;
        private float _power;

        public long Frequency
        {
            get { return _frequency; }
        }

        public float Power
        {
            get { return _power; }
        }

        public VNAPowerProfileScanValues(ScanResults owner, ParametersDictionary parameters)
        {
            foreach (var data in parameters)
            {
                string paramName = data.Value.ParamName.ToUpper();
                // Names are matched case-insensitively by upper-casing both sides; other
                // parameters are ignored.
                if (paramName == "SetFrequency".ToUpper())
                {
                    _frequency = Convert.ToInt64(data.Value.ParamValue);
                }
                else if (paramName == "PowerMeterMeasuredResult".ToUpper())
                {
                    _power = (float) data.Value.ParamValue;
                }
            }
        }
    }

    /// <summary>
    /// One S11 point: its frequency, magnitude in dB, VSWR and phase, plus a private copy of the
    /// parameters it was built from. Fields not found in the parameters stay at zero.
    /// </summary>
    public class S11ScanValues : ScanValues
    {
        private ParametersDictionary _parameters;
        private long _frequency;
        private decimal _vswr;
        private decimal _dBMagnitude;
        private decimal _phase;

        public long Frequency
        {
            get { return _frequency; }
        }
        public double DBAmplitude
        {
            get { return (double) _dBMagnitude; }
        }
        public double VSWR
        {
            get { return (double) _vswr; }
        }
        public double Phase
        {
            get { return (double) _phase; }
        }

        public ParametersDictionary Parameters
        {
            get { return _parameters; }
        }

        public S11ScanValues(ScanResults owner, ParametersDictionary parameters)
        {
            // The copy's dictionary is named from the owner's description followed by its
            // timestamp, so the owner must not be null.
            _parameters = new ParametersDictionary(owner.Description + owner.DateTime.ToString());
            foreach (var data in parameters)
            {
                // Each parameter is cloned through the Parameter copy constructor and kept under
                // its original key.
                Parameter param = new Parameter(data.Value);
                _parameters.Add(data.Key, param);

                string paramName = param.ParamName.ToUpper();
                if (paramName == "SetFrequency".ToUpper())
                {
                    _frequency = Convert.ToInt64(data.Value.ParamValue);
                }

                if (paramName == "S11S11Value".ToUpper())
                {
                    var rawData = param.ParamValue.ToString();
                    // The last character of the raw text is dropped before the rest is split on
                    // commas. The first field is read as the linear magnitude and the second as
                    // the phase.
                    rawData = rawData.Substring(0, rawData.Length - 1);
                    string[] dataArray = rawData.Split(',');

                    decimal ampFromMagnitude = 0;
                    // With a null format provider the current culture's number format applies. A
                    // field that does not parse leaves the value at 0 rather than throwing.
                    decimal.TryParse(dataArray[0], System.Globalization.NumberStyles.Float, null, out ampFromMagnitude);
                    decimal.TryParse(dataArray[1], System.Globalization.NumberStyles.Float, null, out _phase);

                    // Converts the linear magnitude to dB as 20·log10, so a magnitude of 0.1 gives
                    // -20 dB and 0.5 gives about -6.02 dB.
                    double dBMagnitude = 20 * Math.Log10((double) ampFromMagnitude);
                    // A magnitude of 0, including an unparsed field, gives negative infinity, and
                    // a negative one gives NaN. Either leaves the dB value as it was, which is
                    // zero for a new object.
                    if (!double.IsNaN(dBMagnitude) && !double.IsInfinity(dBMagnitude))
                    {
                        _dBMagnitude = (decimal) dBMagnitude;
                    }
                    // VSWR is (1+|G|)/(1-|G|) on the same linear magnitude, so 0.5 gives 1.5/0.5 =
                    // 3 and 0.1 gives about 1.22. A full reflection (|G| = 1) has no finite VSWR
                    // and, like an infinite dB value, leaves it unset.
                    if (Math.Abs(ampFromMagnitude) != 1)
                    {
                        _vswr = (1 + Math.Abs(ampFromMagnitude)) / (1 - Math.Abs(ampFromMagnitude));
                    }
                }
            }
        }
    }

    /// <summary>
    /// One run of a scan: an ordered list of measurement entries with its time, description and
    /// note. Chart series for S11 data are built lazily from the entries and cached.
    /// </summary>
    public class ScanResults : List<ScanValues>
    {
        public Scan Owner;
        public int ID;
        public DateTime DateTime;
        public string Description, Note;

        /// <summary>
        /// Set both for a result that combines two others; IsAggregated needs both to be non-null.
        /// </summary>
        public ScanResults Aggregate1, Aggregate2;

        /// <summary>
        /// Cache for the golden comparison built by RFScanValues. It is cleared whenever comparison
        /// no longer applies.
        /// </summary>
        private RFSScanValues _comparisonRFScanValues;
        private ChartInfo _vswrChartInfo;
        private ChartInfo _s11AmplitudeChartInfo;
        private ChartInfo _s11PhaseChartInfo;
        /// <summary>
        /// Nothing in this class sets these three golden series.
        /// </summary>
        public ChartInfo S11GoldenAmplitudeChartInfo;
        public ChartInfo VSWRGoldenChartInfo;
        public ChartInfo S11GoldenPhaseChartInfo;
        public bool IsAggregated  => Aggregate1 != null && Aggregate2 != null;

        public ScanResults(int id, Scan owner)
        {
            Owner = owner;
            ID = id;
            Description = "";
            Note = "";
            DateTime = DateTime.Now;
            _vswrChartInfo = null;
            _s11AmplitudeChartInfo = null;
            _s11PhaseChartInfo = null;
        }

        /// <summary>
        /// Copies only the identity and metadata, not the entries, and starts with an empty note
        /// and no cached charts. ScanClipboard.Get adds the copied entries afterwards.
        /// </summary>
        public ScanResults(ScanResults scanResults, Scan owner)
        {
            Owner = owner;
            ID = scanResults.ID;
            Description = scanResults.Description;
            Note = "";
            DateTime = scanResults.DateTime;
            _vswrChartInfo = null;
            _s11AmplitudeChartInfo = null;
            _s11PhaseChartInfo = null;
        }

        public RFSScanValues RFScanValues
        {
            get
            {
                // Only the first entry is used, and only when it is an RF entry; otherwise the
                // result is null.
                if (Count > 0 && this[0] is RFSScanValues)
                {
                    // Comparison needs the owner in comparison mode and a golden scan whose first
                    // result set starts with an RF entry.
                    if (Owner.GoldenScan != null && Owner.GoldenScan.ScanResults.Count > 0 && Owner.GoldenScan.ScanResults[0].Count > 0
                        && Owner.GoldenScan.ScanResults[0][0] is RFSScanValues && Owner.ComparisonMode)
                    {
                        // Built once from this run's first entry and the golden one, then reused
                        // on later reads while comparison stays on.
                        if (_comparisonRFScanValues == null)
                        {
                            var actual = (RFSScanValues) this[0];
                            var golden = (RFSScanValues) Owner.GoldenScan.ScanResults[0][0];
                            _comparisonRFScanValues = new RFSScanValues(new DaqScanResults(actual.ScanResults, golden.ScanResults));
                        }

                        return _comparisonRFScanValues;
                    }

                    // Clearing the cache here means that switching comparison back on later builds
                    // a fresh comparison.
                    _comparisonRFScanValues = null;
                    return (RFSScanValues) this[0];
                }

                return null;
            }
        }

        public ChartInfo S11AmplitudeChartInfo
        {
            get
            {
                if (_s11AmplitudeChartInfo == null)
                {
                    _s11AmplitudeChartInfo = new ChartInfo("Amplitude", Color.Yellow, 0, new List<ChartInfo.ChartPoint>());
                }

                // Cached points are compared with the entries only by count; for example, three
                // S11 entries and three cached points skip the rebuild. Entries of other types add
                // no point, so when any are present the counts differ and the series is rebuilt on
                // each read.
                if (_s11AmplitudeChartInfo.Count != Count)  // if count is not same, rebuild chart info points
                {
                    _s11AmplitudeChartInfo.Reset();
                    for (int i = 0; i < Count; i++)
                    {
                        if (this[i] is S11ScanValues values)
                        {
                            // Frequency in Hz is plotted in MHz, so 2,450,000,000 Hz becomes a
                            // point at x = 2450.
                            float freq = values.Frequency / 1000000f;
                            float amplitude = (float)values.DBAmplitude;

                            ChartInfo.ChartPoint point1 = new ChartInfo.ChartPoint(freq, amplitude, LineCap.RoundAnchor);
                            _s11AmplitudeChartInfo.Add(point1);
                        }
                    }
                }

                return _s11AmplitudeChartInfo;
            }
        }

        public ChartInfo VSWRChartInfo
        {
            get
            {
                if (_vswrChartInfo == null)
                {
                    _vswrChartInfo = new ChartInfo("VSWR", Color.Yellow, 0, new List<ChartInfo.ChartPoint>());
                }

                // Same count check and rebuild as the amplitude series, plotting VSWR against MHz.
                // Entries whose VSWR was never set plot at 0.
                if (_vswrChartInfo.Count != Count)  // if count is not same, rebuild chart info points
                {
                    _vswrChartInfo.Reset();
                    for (int i = 0; i < Count; i++)
                    {
                        if (this[i] is S11ScanValues values)
                        {
                            float freq = values.Frequency / 1000000f;
                            float vswr = (float)values.VSWR;

                            ChartInfo.ChartPoint point = new ChartInfo.ChartPoint(freq, vswr, LineCap.RoundAnchor);
                            _vswrChartInfo.Add(point);
                        }
                    }
                }

                return _vswrChartInfo;
            }
        }

        public ChartInfo S11PhaseChartInfo
        {
            get
            {
                if (_s11PhaseChartInfo == null)
                {
                    _s11PhaseChartInfo = new ChartInfo("Phase", Color.Yellow, 0, new List<ChartInfo.ChartPoint>());
                }

                // Same rebuild rule, plotting the phase as parsed from the S11 value against MHz.
                if (_s11PhaseChartInfo.Count != Count)  // if count is not same, rebuild chart info points
                {
                    _s11PhaseChartInfo.Reset();
                    for (int i = 0; i < Count; i++)
                    {
                        if (this[i] is S11ScanValues values)
                        {
                            float freq = values.Frequency / 1000000f;
                            float phase = (float)values.Phase;

                            ChartInfo.ChartPoint point1 = new ChartInfo.ChartPoint(freq, phase, LineCap.RoundAnchor);
                            _s11PhaseChartInfo.Add(point1);
                        }
                    }
                }

                return _s11PhaseChartInfo;
            }
        }
    }
}
