/*
 * Holds one frequency's near-field probe measurements and turns them into adjusted near-field
 * amplitude and phase maps, a far-field pattern and chart series. A root object is built from an
 * owner ScanResults and a parameter set. It decodes the raw ADC arrays through a
 * DaqConfigurationFile, splits the probe grid into Hx and Hy with a checkerboard and neighbour
 * averaging, and low-pass filters the amplitude. Far-field work is lazy: RefreshFarField opens a
 * FarField session and starts a BackgroundWorker that fills the pattern arrays, and the chart
 * properties build cached ChartInfo lists only once those results are ready. The two-argument
 * constructor instead links two objects into a difference node whose values are a minus b, and it
 * passes refreshes, cut changes and parameter recalculation down to both children. Listeners
 * registered through RegisterResultsUpdateEvent are told when far-field work begins and ends.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Numerics;
using System.ComponentModel;
using System.Windows.Forms;
using System.Globalization;
using System.Drawing;
using static SharedControls.Controls.ChartView;
using Shared.Utils;
using Shared.FarField;
using Shared.FFT;
using Shared.NfToFf;

namespace Shared
{
    /// <summary>
    /// Daq Scan Results per frequency measurements.
    /// </summary>
    public class DaqScanResults
    {
        // If _a and/or _b are not null, this object is part of a subtraction and contain pointers to the a and b DaqScanResults objects.
        // If _a and _b are null, this object is at the root of the tree of DaqScanResults and contain the actual measurements.

        private readonly DaqScanResults _a = null;
        private readonly DaqScanResults _b = null;

        /// <summary>
        /// Free slot for callers to attach their own object; nothing in this class reads or writes
        /// it.
        /// </summary>
        public Object Tag = null;

        /// <summary>
        /// Carries a single event kind per notification. Within this class, InformResultsUpdate is
        /// only ever called with FarFieldBegin and FarFieldUpdated.
        /// </summary>
        public class ResultsEventArgs : EventArgs
        {
            /// <summary>
            /// Numbering runs NearFieldProgress = 0 through FarFieldUpdated = 7. The named aliases
            /// reuse those values, so ScanStarted, TakingNearFieldMeasurement and NearFieldBegin
            /// are all 1 and cannot be told apart by a listener. DaqProbePulsesReadCommand restarts
            /// the count at 8, so the remaining members run 9 to 14.
            /// </summary>
            public enum ResultsEventType { NearFieldProgress, NearFieldBegin, NearFieldCompleted, NearFieldUpdated, FarFieldProgress, FarFieldBegin, FarFieldCompleted, FarFieldUpdated,
                TakingMeasurement = FarFieldBegin, UpdatedFarFieldResult = FarFieldUpdated, FarFieldTransformationUpdated = FarFieldUpdated,
                UpdatedNearFieldResult = NearFieldUpdated, RecalculateScanResults = NearFieldUpdated, TakingNearFieldMeasurement = NearFieldBegin, ScanStarted = NearFieldBegin,
                DaqProbePulsesReadCommand = 8, DaqProbePulsesUpdateCommand, DaqTriggerConfigureCommand, DaqProbePulsesConfigureCommand, UpdatedS11Result, TakingFarFieldMeasurement, TakingS11Measurement }
            public ResultsEventType EventType { get; set; }
        };

        /// <summary>
        /// Set by the worker's completion handler and cleared when DoWork starts. Every chart
        /// property and RefreshFarField check it before using the pattern arrays.
        /// </summary>
        private bool _farFieldResultsReady = false;
        /// <summary>
        /// Starts false so that the first RefreshNearField runs the full amplitude recalculation.
        /// AdjustedNearFieldData sets it to true at its end, even when that run threw.
        /// </summary>
        private bool _nearFieldResultsReady = false;
        /// <summary>
        /// Holds the single far-field worker. It is replaced on each run and disposed either when
        /// FarFieldUpdated is raised or in the finalizer.
        /// </summary>
        private BackgroundWorker _farFieldThreadBackgroundWorker = null;
        /// <summary>
        /// Cached chart series, one list per chart. Each is rebuilt on read when it is null or when
        /// its matching *Changed flag below is set.
        /// </summary>
        private List<ChartInfo> _linearCombinedAmplitudeChartInfo = null;
        private List<ChartInfo> _thetaAmplitudeChartInfo = null;
        private List<ChartInfo> _phiAmplitudeChartInfo = null;
        private List<ChartInfo> _linearBiSCut1ChartInfo = null;
        private List<ChartInfo> _linearBiSCut2ChartInfo = null;
        private List<ChartInfo> _rHCPChartInfo = null;
        private List<ChartInfo> _lHCPChartInfo = null;
        private List<ChartInfo> _axialRatioChartInfo = null;
        private List<ChartInfo> _circularBiSCut1ChartInfo = null;
        private List<ChartInfo> _circularBiSCut2ChartInfo = null;
        /// <summary>
        /// These flags start true so that the first read after results are ready builds each chart.
        /// SetCut1Modified and SetCut2Modified set them again.
        /// </summary>
        private bool _linearCombinedAmplitudeCutChanged = true;
        private bool _thetaAmplitudeCutChanged = true;
        private bool _phiAmplitudeCutChanged = true;
        private bool _linearBiSCut1Changed = true;
        private bool _linearBiSCut2Changed = true;
        private bool _lHCPCCutChanged = true;
        private bool _rHCPCCutChanged = true;
        private bool _axialRatioCutChanged = true;
        private bool _circularBiSCut1Changed = true;
        private bool _circularBiSCut2Changed = true;
        /// <summary>
        /// Provides every ADC-to-unit conversion and phase adjustment for the probe given by _eid.
        /// It is chosen in the constructor and may fall back to EID 0.
        /// </summary>
        private readonly DaqConfigurationFile _daqConfigurationFile;
        /// <summary>
        /// Requests AdjustedNearFieldData to rebuild the amplitude maps; it is cleared once that
        /// work completes. RefreshNearField sets it again when the filter frequency changes.
        /// </summary>
        private bool _recalculateNearFieldAmplitude = false;
        /// <summary>
        /// Requests the phase maps to be rebuilt. Only the root constructor sets it, so the phase
        /// is computed once per object.
        /// </summary>
        private bool _recalculateNearFieldPhase = false;

        private readonly Scanner.ScannerType _scannerType = Scanner.ScannerType.RFScanner;
        private readonly Scanner _scanner = null;
        private readonly uint _eid = 0;
        private readonly Scan.SeparationUnit _separationUnit;
        private readonly float _separationValue;
        /// <summary>
        /// Flat probe indices, each row * Columns + column, excluded from min/max scans and from
        /// unit conversion, and set to NO_VALUE in the dBuV maps.
        /// </summary>
        private readonly List<int> _maskedOutProbeIndex = new List<int>();
        /// <summary>
        /// Maps a frequency key to an adjustment that TRP adds to _TRP_dBm while
        /// _pRADApplyToDataList is true. Keys are built from the parameter triples as in the
        /// constructor.
        /// </summary>
        private readonly Dictionary<long, float> _pRADFrequencyList = new Dictionary<long, float>();
        private bool _pRADApplyToDataList = false;
        /// <summary>
        /// Maps a frequency key to an input power. In a sweep with the user VNA profile, the entry
        /// matching _frequency becomes _Pin_dBm.
        /// </summary>
        private readonly Dictionary<long, float> _vNAPowerProfile = new Dictionary<long, float>();
        private bool _vNAPowerProfileApplyToDataList = false;

        // Settings from settings (on the fly changing)
        private ScanResults _owner = null;
        /// <summary>
        /// Cut-off passed to TwoD_FFT for the amplitude low-pass. A change on the owner forces the
        /// amplitude maps to be rebuilt.
        /// </summary>
        private int _amplitudeFFTFilterFreq = TwoD_FFT.DefaultMaxFrequencyIndex;
        private FarField.FarField.TransformationType _farFieldTransformationType;
        private NfToFf.ViewerFarField.TransformationType _viewerFarFieldTransformationType;
        private DisplayUnits.Units _units;

        // Setting to individual scans
        private readonly long _frequency;
        /// <summary>
        /// Filled by GetFrequencyIndex for _frequency and _refAntenna. It is passed to every dBuV,
        /// A/m and phase-adjustment conversion, so it must be set before AdjustedNearFieldData
        /// runs.
        /// </summary>
        private DaqConfigurationFile.FrequencyIndex _frequencyIndex;
        private readonly Daq.ReferenceAntenna _refAntenna;

        // Far field open session handle
        private long _farFieldHandle = 0;
        /// <summary>
        /// Index into _phi.Values that selects the first cut. It also serves as the column offset
        /// into the pattern arrays, which store phi fastest.
        /// </summary>
        private int _cut1Index = 0;
        /// <summary>
        /// The default second cut is phi index 30. It has to stay below _Nphi (91) for the chart
        /// indexing to stay in range.
        /// </summary>
        private int _cut2Index = 30;
        private double _phi_cut = 0;
        /// <summary>
        /// Filled by GetFarField. The Aggregate* methods also add to it and the neighbouring
        /// totals.
        /// </summary>
        private double _TRP_dBm = 0;
        private double _Pin_dBm = 0;
        /// <summary>
        /// Starts at -100 dB and is overwritten from the source-power or SweepS11Value parameters,
        /// depending on the scan type.
        /// </summary>
        private double _S11_dB = -100;
        private double _gain_dB = 0;
        private double _realized_gain_dB = 0;
        private double _eirp_dBm = 0;
        private double _antenna_efficiency = 0;
        private double _radiation_efficiency = 0;

        /// <summary>
        /// Inputs handed to SetNearField: amplitudes in A/m and phases in radians.
        /// PrepareForFarField rebuilds them before each transformation.
        /// </summary>
        private readonly ValuesArray _hx_amplitude = new ValuesArray();
        private readonly ValuesArray _hy_amplitude = new ValuesArray();
        private readonly ValuesArray _hx_phase = new ValuesArray();
        private readonly ValuesArray _hy_phase = new ValuesArray();

        /// <summary>
        /// Far-field grid sizes, giving 81 * 91 = 7371 pattern values. A value for theta row i and
        /// phi column k sits at k + _Nphi * i.
        /// </summary>
        private readonly ushort _Ntheta = 81;
        private readonly ushort _Nphi = 91;

        /// <summary>
        /// Full far-field pattern arrays filled by GetFarField, or computed as the children's
        /// difference in a subtraction node.
        /// </summary>
        private ValuesArray _Di_dB = new ValuesArray();
        private ValuesArray _Di_theta_dB = new ValuesArray();
        private ValuesArray _Di_phi_dB = new ValuesArray();
        private ValuesArray _Di_rhcp_dB = new ValuesArray();
        private ValuesArray _Di_lhcp_dB = new ValuesArray();
        private ValuesArray _AR = new ValuesArray();
        private ValuesArray _gamma = new ValuesArray();
        private ValuesArray _handness = new ValuesArray();
        private ValuesArray _theta = new ValuesArray();
        private ValuesArray _phi = new ValuesArray();

        /// <summary>
        /// Single-cut arrays filled by GetCutValues. Both cuts share these arrays, so they hold
        /// whichever cut was computed last.
        /// </summary>
        private ValuesArray _theta_cut = new ValuesArray();
        private ValuesArray _Di_dB_cut = new ValuesArray();
        private ValuesArray _Di_theta_dB_cut = new ValuesArray();
        private ValuesArray _Di_phi_dB_cut = new ValuesArray();
        private ValuesArray _Di_rhcp_dB_cut = new ValuesArray();
        private ValuesArray _Di_lhcp_dB_cut = new ValuesArray();
        private ValuesArray _AR_cut = new ValuesArray();
        private ValuesArray _gamma_cut = new ValuesArray();
        private ValuesArray _handness_cut = new ValuesArray();

        /// <summary>
        /// The dBuV arrays are the master near-field amplitude maps. The _Units arrays are display
        /// copies that ConvertUnits rewrites from them, so repeated conversions never compound.
        /// </summary>
        private readonly ValuesArray _adjustedAmplitudeDataHx_dBuV = new ValuesArray();
        private readonly ValuesArray _adjustedAmplitudeDataHy_dBuV = new ValuesArray();
        private readonly ValuesArray _adjustedAmplitudeDataHx_Units = new ValuesArray();
        private readonly ValuesArray _adjustedAmplitudeDataHy_Units = new ValuesArray();
        private readonly ValuesArray _adjustedPhaseDataHx_Degrees = new ValuesArray();
        private readonly ValuesArray _adjustedPhaseDataHy_Degrees = new ValuesArray();
        /// <summary>
        /// Overall range across Hx and Hy together, in dBuV and in the display unit. The phase
        /// ranges are fixed at ±180 once computed.
        /// </summary>
        private double _maxAdjustedAmplitudeDataValue_dBuV = 0;
        private double _minAdjustedAmplitudeDataValue_dBuV = 0;
        private double _maxAdjustedAmplitudeDataValue_Units = 0;
        private double _minAdjustedAmplitudeDataValue_Units = 0;
        private double _maxAdjustedPhaseDataValueHx_Degrees = 0;
        private double _minAdjustedPhaseDataValueHx_Degrees = 0;
        private double _maxAdjustedPhaseDataValueHy_Degrees = 0;
        private double _minAdjustedPhaseDataValueHy_Degrees = 0;

        // Internal representation of the near field measurements
        // actual conversion of the data to dBv or Am is done using the _daqConfigurationFile data.
        private ushort[] _amplitudeData = null;
        private ushort[] _rMSData = null;
        private ushort[] _phase90Data = null;
        private ushort[] _phase00Data = null;
        private ushort[] _referenceAmplitudeData = null;

        /// <summary>
        /// This object's own parameter set: the owner's parameters overlaid with the per-scan ones.
        /// The constructor builds it.
        /// </summary>
        private readonly ParametersDictionary _parameters;

        /// <summary>
        /// Builds a difference node. Settings, frequency, cuts, S11, Pin and the configuration file
        /// all come from a, while b only supplies values to subtract. Both arguments must already
        /// be populated, because their arrays are read straight away.
        /// </summary>
        public DaqScanResults(DaqScanResults a, DaqScanResults b)
        {
            _a = a;
            _b = b;

            _owner = _a._owner;
            _eid = _a._eid;
            _farFieldTransformationType = _a._farFieldTransformationType;
            _viewerFarFieldTransformationType = _a._viewerFarFieldTransformationType;
            _units = _a._units;
            _amplitudeFFTFilterFreq = _a._amplitudeFFTFilterFreq;
            _Pin_dBm = _a._Pin_dBm;
            _S11_dB = _a._S11_dB;

            // The frequency index is looked up again from a's configuration file, so conversion
            // helpers on this node match a.
            _frequency = _a.Frequency;
            _refAntenna = _a._refAntenna;

            _daqConfigurationFile = _a._daqConfigurationFile;
            _frequencyIndex = new DaqConfigurationFile.FrequencyIndex();
            _daqConfigurationFile.GetFrequencyIndex(_frequency, _refAntenna, ref _frequencyIndex);

            _cut1Index = _a._cut1Index;
            _cut2Index = _a._cut2Index;

            // Reading a's ThetaCoordinate and PhiCoordinate properties calls a.RefreshFarField,
            // which may start a's background far-field work. The coordinates returned are whatever
            // a holds at that moment.
            _theta = a.ThetaCoordinate;
            _phi = a.PhiCoordinate;

            // Near-field differences are taken in dBuV and degrees using ValuesArray subtraction.
            // The range is then taken from the resulting arrays.
            _adjustedAmplitudeDataHx_dBuV = a._adjustedAmplitudeDataHx_dBuV - b._adjustedAmplitudeDataHx_dBuV;
            _adjustedAmplitudeDataHy_dBuV = a._adjustedAmplitudeDataHy_dBuV - b._adjustedAmplitudeDataHy_dBuV;
            _adjustedPhaseDataHx_Degrees = a._adjustedPhaseDataHx_Degrees - b._adjustedPhaseDataHx_Degrees;
            _adjustedPhaseDataHy_Degrees = a._adjustedPhaseDataHy_Degrees - b._adjustedPhaseDataHy_Degrees;

            _maxAdjustedAmplitudeDataValue_dBuV = Math.Max(_adjustedAmplitudeDataHx_dBuV.MaxValue, _adjustedAmplitudeDataHy_dBuV.MaxValue);
            _minAdjustedAmplitudeDataValue_dBuV = Math.Min(_adjustedAmplitudeDataHx_dBuV.MinValue, _adjustedAmplitudeDataHy_dBuV.MinValue);

            // The display arrays are the difference of the inputs' display arrays, in their unit.
            _adjustedAmplitudeDataHx_Units = a.AdjustedAmplitudeDataHx_Units - b.AdjustedAmplitudeDataHx_Units;
            _adjustedAmplitudeDataHy_Units = a.AdjustedAmplitudeDataHy_Units - b.AdjustedAmplitudeDataHy_Units;
            _adjustedAmplitudeDataHx_Units.Units = _adjustedAmplitudeDataHy_Units.Units = a.AdjustedAmplitudeDataHx_Units.Units;
            _maxAdjustedAmplitudeDataValue_Units = Math.Max(_adjustedAmplitudeDataHx_Units.MaxValue, _adjustedAmplitudeDataHy_Units.MaxValue);
            _minAdjustedAmplitudeDataValue_Units = Math.Min(_adjustedAmplitudeDataHx_Units.MinValue, _adjustedAmplitudeDataHy_Units.MinValue);

            // A phase difference is shown on the same fixed ±180 degree scale as a single
            // measurement.
            _maxAdjustedPhaseDataValueHx_Degrees = 180;
            _minAdjustedPhaseDataValueHx_Degrees = -180;
            _maxAdjustedPhaseDataValueHy_Degrees = 180;
            _minAdjustedPhaseDataValueHy_Degrees = -180;

            _adjustedPhaseDataHx_Degrees.MaxValue = _maxAdjustedPhaseDataValueHx_Degrees;
            _adjustedPhaseDataHx_Degrees.MinValue = _minAdjustedPhaseDataValueHx_Degrees;
            _adjustedPhaseDataHy_Degrees.MaxValue = _maxAdjustedPhaseDataValueHy_Degrees;
            _adjustedPhaseDataHy_Degrees.MinValue = _minAdjustedPhaseDataValueHy_Degrees;

            // Each raw array is the element-wise difference over the shorter input length. For
            // example, inputs of 256 and 250 probes give 250 entries.
            _amplitudeData = new ushort[Math.Min(a._amplitudeData.Length, b._amplitudeData.Length)];

            for (int i = 0; i < _amplitudeData.Length; i++)
            {
                _amplitudeData[i] = (ushort)(a._amplitudeData[i] - b._amplitudeData[i]);
            }

            _rMSData = new ushort[Math.Min(a._rMSData.Length, b._rMSData.Length)];

            for (int i = 0; i < _rMSData.Length; i++)
            {
                _rMSData[i] = (ushort)(a._rMSData[i] - b._rMSData[i]);
            }

            _phase90Data = new ushort[Math.Min(a._phase90Data.Length, b._phase90Data.Length)];

            for (int i = 0; i < _phase90Data.Length; i++)
            {
                _phase90Data[i] = (ushort)(a._phase90Data[i] - b._phase90Data[i]);
            }

            _phase00Data = new ushort[Math.Min(a._phase00Data.Length, b._phase00Data.Length)];

            for (int i = 0; i < _phase00Data.Length; i++)
            {
                _phase00Data[i] = (ushort)(a._phase00Data[i] - b._phase00Data[i]);
            }

            _referenceAmplitudeData = new ushort[Math.Min(a._referenceAmplitudeData.Length, b._referenceAmplitudeData.Length)];

            for (int i = 0; i < _referenceAmplitudeData.Length; i++)
            {
                _referenceAmplitudeData[i] = (ushort)(a._referenceAmplitudeData[i] - b._referenceAmplitudeData[i]);
            }
        }
        
        /// <summary>
        /// A DaqScanResults object needs to be added to a ScanResult's list of DaqScanResults before any further operation is made
        /// on it, so that it can be updated by the OnNewValue dispatch function from ScanResults.
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="parameters"></param>
        public DaqScanResults(ScanResults owner, ParametersDictionary parameters)
        {
            _a = null;
            _b = null;

            // Defaults used unless the source-power or sweep parameters below replace them.
            _Pin_dBm = 0;
            _S11_dB = -100;

            _owner = owner;
            // The viewer transformation type is a numeric cast of the far-field one, so both enums
            // are relied on to share numbering.
            _farFieldTransformationType = _owner.Owner.FarFieldTransformationType;
            _viewerFarFieldTransformationType = (NfToFf.ViewerFarField.TransformationType)_owner.Owner.FarFieldTransformationType;
            _units = _owner.Owner.DisplayUnits;
            _amplitudeFFTFilterFreq = _owner.Owner.AmplitudeFFTFilterFreq;
            // A non-zero RFSEID from the owner wins. Otherwise the attached Daq's EID is used, and
            // with no Daq it stays 0.
            _eid = _owner.Owner.RFSEID;
            if (_eid == 0 && _owner.Owner.Daq != null)
            {
                _eid = _owner.Owner.Daq.EID;
            }
            _scannerType = _owner.Owner.ScannerType;
            // This scanner supplies Rows, Columns and Separation for mask indices, the separation
            // value and the grid loops.
            _scanner = new Scanner(_scannerType);

            // The dictionary name is the owner's description followed by its date and time as
            // text.
            _parameters = new ParametersDictionary(_owner.Description + _owner.DateTime.ToString());

            bool SPenable = false;
            float SPpowerIn = 0;
            float SPreturnLoss = 0;
            decimal S11Value = 0;
            Scan.PowerMeterUsage PowerMeterUsageValue = Scan.PowerMeterUsage.NoPowerMeter;
            float measuredPower = 0;

            // First pass: copy every owner parameter and read the settings it carries. The
            // per-scan loop below runs afterwards, so its values override these.
            if (_owner.Owner.Parameters != null)
            {
                foreach (KeyValuePair<string, Parameter> kvp in _owner.Owner.Parameters)
                {
                    Parameter param = new Parameter(kvp.Value);
                    _parameters.Add(kvp.Key, param);

                    // Names are compared in upper case, so "setfrequency" and "SetFrequency" both
                    // match.
                    string pName = param.ParamName.ToUpper();
                    if (pName == ("SetFrequency").ToUpper())
                    {
                        _frequency = Convert.ToInt64(param.ParamValue);
                    }
                    else if (pName == ("SetRefAntenna").ToUpper())
                    {
                        _refAntenna = (Daq.ReferenceAntenna)param.ParamValue;
                    }
                    else if (pName == ("SeparationUnit").ToUpper())
                    {
                        _separationUnit = (Scan.SeparationUnit)param.ParamValue;
                    }
                    else if (pName == ("SeparationValue").ToUpper())
                    {
                        // The stored separation is the scanner's built-in separation plus the
                        // parameter. For example, 5 plus 10 gives 15, which GetFarFieldData may
                        // scale by unit.
                        _separationValue = _scanner.Separation + (float)param.ParamValue;
                    }
                    else if (pName == ("MaskSelection").ToUpper())
                    {
                        // The mask is a byte array of (row, column) pairs. With 10 columns, the
                        // pair (2, 3) masks flat index 23. An odd-length array throws when the
                        // last row byte has no column byte after it.
                        for (int i = 0; i < ((byte[])param.ParamValue).Length; i += 2)
                        {
                            byte row = ((byte[])param.ParamValue)[i];
                            int column = ((byte[])param.ParamValue)[i + 1];
                            int index = row * _scanner.Columns + column;
                            _maskedOutProbeIndex.Add(index);
                        }
                    }
                    else if (pName == ("PRADFrequencyList").ToUpper())
                    {
                        // fill in the pRAD adj/frequency dictionary.
                        for (int i = 0; i < ((float[])param.ParamValue).Length; i += 3)
                        {
                            // Each triple's first element is not read. The second becomes the key:
                            // it is multiplied by 10, truncated to long, then multiplied by
                            // 100000. For example, 2.4 gives 24 and then 2400000000, and 2.45 also
                            // truncates to that key. A repeated key makes Dictionary.Add throw.
                            long freq = (long)(((float[])param.ParamValue)[i + 1] * 10);
                            freq *= 100000;
                            float adj = ((float[])param.ParamValue)[i + 2];
                            _pRADFrequencyList.Add(freq, adj);
                        }
                    }
                    else if (pName == ("PRADApplyToDataList").ToUpper())
                    {
                        _pRADApplyToDataList = (bool)param.ParamValue;
                    }
                    else if (pName == ("SourcePowerEnable").ToUpper())
                    {
                        SPenable = (bool)param.ParamValue;
                    }
                    else if (pName == ("SourcePowerIn").ToUpper())
                    {
                        SPpowerIn = (float)param.ParamValue;
                    }
                    else if (pName == ("SourcePowerReturnLoss").ToUpper())
                    {
                        SPreturnLoss = (float)param.ParamValue;
                    }
                    else if (pName == ("UsePowerProfile").ToUpper())
                    {
                        // Converting through Convert.ToSingle before the enum cast accepts any
                        // numeric stored type for this setting.
                        PowerMeterUsageValue = (Scan.PowerMeterUsage)(Convert.ToSingle(param.ParamValue));
                    }
                    else if (pName == ("PowerProfileValuesList").ToUpper())
                    {
                       // fill in the vnaPowerProfile dictionary.
                        float[] powerProfileList = (float[])param.ParamValue;
                        for (int i = 0; i < powerProfileList.Length; i += 3)
                        {
                            // Same key derivation as the PRAD list: the second element times 10,
                            // truncated, times 100000. The third element is the power.
                            long freq = ((long)(powerProfileList[i + 1] * 10)) * 100000;
                            float power = powerProfileList[i + 2];
                            _vNAPowerProfile.Add(freq, power);
                        }
                    }
                    else if (pName == ("PowerProfileApplyToDataList").ToUpper())
                    {
                        _vNAPowerProfileApplyToDataList = (bool)param.ParamValue;
                    }
                }
            }

            // Second pass over the per-scan parameters. A key already present has its value
            // replaced in place, and a new key is added. The settings read here override those
            // from the owner.
            foreach (KeyValuePair<string, Parameter> kvp in parameters)
            {
                Parameter param;
                if (_parameters.ContainsKey(kvp.Key))
                {
                    param = _parameters.GetParameter(kvp.Key, false);
                    param.ParamValue = kvp.Value.ParamValue;
                }
                else
                {
                    param = new Parameter(kvp.Value);
                    _parameters.Add(kvp.Key, param);
                }

                string pName = param.ParamName.ToUpper();
                if (pName == "SetFrequency".ToUpper())
                {
                    _frequency = Convert.ToInt64(param.ParamValue);
                }
                else if (pName == "SeparationUnit".ToUpper())
                {
                    _separationUnit = (Scan.SeparationUnit)param.ParamValue;
                }
                else if (pName == "SeparationValue".ToUpper())
                {
                    _separationValue = _scanner.Separation + (float)param.ParamValue;
                }
                else if (pName == "SetRefAntenna".ToUpper())
                {
                    _refAntenna = (Daq.ReferenceAntenna)param.ParamValue;
                }
                else if (pName == "SourcePowerEnable".ToUpper())
                {
                    SPenable = (bool)param.ParamValue;
                }
                else if (pName == "SourcePowerIn".ToUpper())
                {
                    SPpowerIn = (float)param.ParamValue;
                }
                else if (pName == "SourcePowerReturnLoss".ToUpper())
                {
                    SPreturnLoss = (float)param.ParamValue;
                }
                else if (pName == "SweepS11Value".ToUpper())
                {
                    // "-65.6234130859375,"
                    string valueStr = param.ParamValue.ToString();
                    // Drops the final character and splits on commas. At least two fields must
                    // remain, because both index 0 and index 1 are read.
                    valueStr = valueStr.Substring(0, valueStr.Length - 1);
                    string[] valueSplitStr = valueStr.Split(',');

                    decimal valueIn;
                    // TryParse leaves 0 on a parse failure. Only the first field feeds the S11
                    // calculation below.
                    decimal.TryParse(valueSplitStr[0], NumberStyles.Float, null, out valueIn);
                    decimal valueOut;
                    decimal.TryParse(valueSplitStr[1], NumberStyles.Float, null, out valueOut);
                    // The first field is treated as a linear magnitude: 0.1 gives 20 * log10(0.1)
                    // = -20 dB. A zero gives -Infinity and a negative gives NaN; both are
                    // rejected, and S11Value keeps its previous value, which starts at 0.
                    double s11 = 20 * Math.Log10((double)valueIn);
                    if (!double.IsNaN(s11) && !double.IsInfinity(s11))
                    {
                        S11Value = (decimal)s11;
                    }
                }
                else if (pName == "UsePowerProfile".ToUpper())
                {
                    PowerMeterUsageValue = (Scan.PowerMeterUsage)(Convert.ToSingle(param.ParamValue));
                }
                else if (pName == "PowerProfileValuesList".ToUpper())
                {
                }
                else if (pName == "PowerProfileApplyToDataList".ToUpper())
                {
                }
                else if (pName == "MeasuredPower".ToUpper())
                {
                    // Used as the input power only in a sweep whose power-meter usage is
                    // UsePowerMeter.
                    measuredPower = (float)param.ParamValue;
                }
                else if (pName == ("FullScanMeasurements").ToUpper())
                {
                    // For the time, try to allocate with the maximum number of probes possible
                    ushort[] values = (ushort[])param.ParamValue;
                    // Five values per probe, in the order amplitude, RMS, phase 90, phase 0 and
                    // reference. For example, 15 values give 3 probes, and 17 values also give 3,
                    // with the last two ignored by the loop guard.
                    int numOfProbes = values.Length / 5;

                    _amplitudeData = new ushort[numOfProbes];
                    _rMSData = new ushort[numOfProbes];
                    _phase90Data = new ushort[numOfProbes];
                    _phase00Data = new ushort[numOfProbes];
                    _referenceAmplitudeData = new ushort[numOfProbes];

                    int j = 0;
                    for (int i = 0; i + 5 <= values.Length; i += 5)
                    {
                        _amplitudeData[j] = values[i];
                        _rMSData[j] = values[i + 1];
                        _phase90Data[j] = values[i + 2];
                        _phase00Data[j] = values[i + 3];
                        _referenceAmplitudeData[j] = values[i + 4];
                        j++;
                    }
                }
            }

            // In a fixed-frequency scan the source power and return loss are used only when source
            // power is enabled. Otherwise Pin stays 0 and S11 stays -100.
            if (_owner.Owner.TypeOfScan == Scan.ScanType.FixedFrequency)
            {
                if (SPenable == true)
                {
                    _Pin_dBm = SPpowerIn;
                    _S11_dB = SPreturnLoss;
                }
            }

            // In a sweep, S11 always comes from SweepS11Value, so it is 0 when that parameter is
            // missing or rejected. Pin depends on the power-meter setting.
            if (_owner.Owner.TypeOfScan == Scan.ScanType.SweepFrequency)
            {
                // Set the power profile for frequency sweeps here
                if (PowerMeterUsageValue == Scan.PowerMeterUsage.UsePowerMeter)
                {
                    _Pin_dBm = measuredPower;
                }
                else if (PowerMeterUsageValue == Scan.PowerMeterUsage.UserVNAPowerProfile)
                {
                    if (_vNAPowerProfile != null)
                    {
                        float power;
                        // Only an exact key match on _frequency sets Pin. For example, a
                        // 2450000000 Hz scan finds nothing when the key was truncated to
                        // 2400000000, so Pin stays 0.
                        if (_vNAPowerProfile.TryGetValue(_frequency, out power))
                        {
                            _Pin_dBm = power;
                        }
                    }
                }
                _S11_dB = (double)S11Value;
            }

            // The configuration file is fetched per EID and loaded on first use. When the file for
            // this EID does not exist, EID 0 is used instead.
            _daqConfigurationFile = DaqConfigurationFile.GetDaqConfigurationFile(_eid);
            if (!_daqConfigurationFile.IsLoaded())
            {
                if (File.Exists(_daqConfigurationFile.ConfigurationAFullName(_eid)))
                {
                    _daqConfigurationFile.LoadConfigurations();
                }
                else
                {
                    // Temporary fix to cope with errors in scan files - meaning a zero EID should be used
                    _eid = 0;
                    _daqConfigurationFile = DaqConfigurationFile.GetDaqConfigurationFile(_eid);
                    if (!_daqConfigurationFile.IsLoaded())
                    {
                        _daqConfigurationFile.LoadConfigurations();
                    }
                }
            }

            // Must run after the configuration file and _frequency are final, since every
            // conversion inside AdjustedNearFieldData depends on it.
            _frequencyIndex = new DaqConfigurationFile.FrequencyIndex();
            _daqConfigurationFile.GetFrequencyIndex(_frequency, _refAntenna, ref _frequencyIndex);

            // Forces both the amplitude and phase maps to be built now, so the near field is ready
            // as soon as construction ends.
            _recalculateNearFieldAmplitude = true;
            _recalculateNearFieldPhase = true;
            _farFieldResultsReady = false;
            _nearFieldResultsReady = false;

            AdjustedNearFieldData();
        }

        /// <summary>
        /// DaqScanResult object destructor. Needed for some resource handling.
        /// </summary>
        ~DaqScanResults()
        {
            // Needed to release the farField handle
            FarField.FarField.CloseSession(_farFieldTransformationType, ref _farFieldHandle);
            // Runs on the finalizer thread. Any worker still attached is detached and disposed
            // there.
            DisposeFarFieldThreadBackgroundWorker();
        }

        public ScanResults Owner => _owner;

        private event EventHandler ResultsUpdateEvent;
        /// <summary>
        /// Removing before adding means registering the same handler twice still leaves exactly one
        /// subscription.
        /// </summary>
        public void RegisterResultsUpdateEvent(EventHandler eventHandler)
        {
            ResultsUpdateEvent -= eventHandler;
            ResultsUpdateEvent += eventHandler;
        }

        /// <summary>
        /// When the last handler is removed and a far-field run is in progress, cancellation is
        /// requested on the worker.
        /// </summary>
        public void UnregisterResultsUpdateEvent(EventHandler eventHandler)
        {
            ResultsUpdateEvent -= eventHandler;
            if (ResultsUpdateEvent == null)
            {
                if (_farFieldThreadBackgroundWorker != null && _farFieldThreadBackgroundWorker.IsBusy == true)
                {
                    _farFieldThreadBackgroundWorker.CancelAsync();
                }
            }
        }

        /// <summary>
        /// Updates the local copies of the pRADAdjustment list and the applyAdjToDataList
        /// from the higher level input list.
        /// </summary>
        /// <param name="parameters">The input list of parameters for this data instance.</param>
        /// <returns>true if any parameters have changed that impact calculations that follow.</returns>
        public bool UpdateParameters(ParametersDictionary parameters)
        {
            // One change flag per tracked setting. Their OR is the return value, telling the
            // caller that results depending on these settings need recalculating.
            bool newPRAD_FrequencyList = false;
            bool newPRAD_ApplyToDataList = false;
            bool newVNAPowerProfile = false;
            bool newVNAPowerProfile_ApplyToDataList = false;

            foreach (KeyValuePair<string, Parameter> kvp in parameters)
            {
                if (kvp.Value.ParamName.ToUpper() == ("PRADFrequencyList").ToUpper())
                {
                    // make a local copy.
                    float[] PRAD_FrequencyList = (float[])kvp.Value.ParamValue;
                    // Search for any values that have changed.
                    for (int i = 0; i < PRAD_FrequencyList.Length; i += 3)
                    {
                        // Each incoming triple is checked against the stored dictionary with the
                        // same key derivation and an exact float comparison. Only incoming entries
                        // are checked, so a list that only drops entries counts as unchanged.
                        long key = ((long)(PRAD_FrequencyList[i + 1] * 10)) * 100000;
                        float value = PRAD_FrequencyList[i + 2];
                        if (_pRADFrequencyList.TryGetValue(key, out float localValue))
                        {
                            // if found, compare
                            if(localValue == value)
                            {
                                // the frequencies didn't change, continue the search.
                                continue;
                            }
                            else
                            {
                                // we found a change, no need to check any further.
                                newPRAD_FrequencyList = true;
                                break;
                            }
                        }
                        else
                        {
                            // if not found, there is a change... can't search any further.
                            newPRAD_FrequencyList = true;
                            break;
                        }
                    }
                    // if something changed, copy the entire list (don't try to track exactly what changed).
                    if(newPRAD_FrequencyList)
                    {
                        // On any difference the whole dictionary is rebuilt from the incoming
                        // triples. A repeated frequency key makes Dictionary.Add throw.
                        _pRADFrequencyList.Clear();                              
                        float[] powerProfileList = (float[])kvp.Value.ParamValue;
                        for (int i = 0; i < powerProfileList.Length; i += 3)
                        {
                            long freq = ((long)(powerProfileList[i + 1] * 10)) * 100000;
                            float power = powerProfileList[i + 2];
                            _pRADFrequencyList.Add(freq, power);
                        }
                    }
                }
                else if (kvp.Value.ParamName.ToUpper() == ("PRADApplyToDataList").ToUpper())
                {
                    // Reports a change only when the incoming flag differs from the stored one,
                    // and then stores it.
                    newPRAD_ApplyToDataList = ((_pRADApplyToDataList == (bool)kvp.Value.ParamValue) ? false : true);
                    if (newPRAD_ApplyToDataList)
                    {
                        _pRADApplyToDataList = (bool)kvp.Value.ParamValue;
                    }
                }
                else if (kvp.Value.ParamName.ToUpper() == ("PowerProfileValuesList").ToUpper())
                {
                    // make a local copy.
                    float[] VNAPowerProfile = (float[])kvp.Value.ParamValue;
                    // Search for any values that have changed.
                    for (int i = 0; i < VNAPowerProfile.Length; i += 3)
                    {
                        // Same change detection as the PRAD list, applied to the power profile
                        // dictionary.
                        long key = ((long)(VNAPowerProfile[i + 1] * 10)) * 100000;
                        float value = VNAPowerProfile[i + 2];

                        if (_vNAPowerProfile.TryGetValue(key, out float localValue))
                        {
                            // if found, compare
                            if (localValue == value)
                            {
                                // the frequencies didn't change, continue the search.
                                continue;
                            }
                            else
                            {
                                // we found a change, no need to check any further.
                                newVNAPowerProfile = true;
                                break;
                            }
                        }
                        else
                        {
                            // if not found, there is a change... can't search any further.
                            newVNAPowerProfile = true;
                            break;
                        }
                    }
                    // if something changed, copy the entire list (don't try to track exactly what changed).
                    if (newVNAPowerProfile)
                    {
                        _vNAPowerProfile.Clear();                              
                        float[] powerProfileList = (float[])kvp.Value.ParamValue;
                        for (int i = 0; i < powerProfileList.Length; i += 3)
                        {
                            long freq = ((long)(powerProfileList[i + 1] * 10)) * 100000;
                            float power = powerProfileList[i + 2];
                            _vNAPowerProfile.Add(freq, power);
                        }
                    }
                }
                else if (kvp.Value.ParamName.ToUpper() == ("PowerProfileApplyToDataList").ToUpper())
                {
                    // The Pin recalculation below happens only while this entry is being
                    // processed. A profile-only change therefore takes effect only if
                    // PowerProfileValuesList was enumerated before this entry.
                    newVNAPowerProfile_ApplyToDataList = ((_vNAPowerProfileApplyToDataList == (bool)kvp.Value.ParamValue) ? false : true);
                    if (newVNAPowerProfile_ApplyToDataList)
                    {
                        _vNAPowerProfileApplyToDataList = (bool)kvp.Value.ParamValue;
                    }
                    if (newVNAPowerProfile_ApplyToDataList || newVNAPowerProfile)
                    {
                        // if the PowerProfileApplyToDataList changed *OR* the VNAPowerProfile changed
                        // perform the frequency lookup and GetFarFieldParameters
                        _Pin_dBm = 0;
                        float power;
                        if (_vNAPowerProfileApplyToDataList && _vNAPowerProfile != null &&
                            _vNAPowerProfile.TryGetValue(_frequency, out power))
                        {
                            _Pin_dBm = power;
                        }
                        // regenerate far field parameters at the same time if the power profile changes,
                        // there is no need to restream the entire NF to FF conversion.
                        GetFarFieldParameters();
                        // Forced true so that the return value reports a change whenever Pin was
                        // recalculated.
                        newVNAPowerProfile_ApplyToDataList = true;
                    }
                }
            }

            return newPRAD_FrequencyList || newPRAD_ApplyToDataList || newVNAPowerProfile || newVNAPowerProfile_ApplyToDataList;
        }

        /// <summary>
        /// Each getter first calls RefreshNearField, so a read reflects the owner's current display
        /// units and filter frequency.
        /// </summary>
        public ValuesArray AdjustedAmplitudeDataHx_Units { get { RefreshNearField(); return _adjustedAmplitudeDataHx_Units; } }
        public ValuesArray AdjustedAmplitudeDataHy_Units { get { RefreshNearField(); return _adjustedAmplitudeDataHy_Units; } }
        public double MaxAdjustedAmplitudeDataValue_Units { get { RefreshNearField(); return _maxAdjustedAmplitudeDataValue_Units; } }
        public double MinAdjustedAmplitudeDataValue_Units { get { RefreshNearField(); return _minAdjustedAmplitudeDataValue_Units; } }
        public ValuesArray AdjustedPhaseDataHx_Degrees { get { RefreshNearField(); return _adjustedPhaseDataHx_Degrees; } }
        public ValuesArray AdjustedPhaseDataHy_Degrees { get { RefreshNearField(); return _adjustedPhaseDataHy_Degrees; } }
        public double MaxAdjustedPhaseDataValueHx_Degrees { get { RefreshNearField(); return _maxAdjustedPhaseDataValueHx_Degrees; } }
        public double MinAdjustedPhaseDataValueHx_Degrees { get { RefreshNearField(); return _minAdjustedPhaseDataValueHx_Degrees; } }
        public double MaxAdjustedPhaseDataValueHy_Degrees { get { RefreshNearField(); return _maxAdjustedPhaseDataValueHy_Degrees; } }
        public double MinAdjustedPhaseDataValueHy_Degrees { get { RefreshNearField(); return _minAdjustedPhaseDataValueHy_Degrees; } }

        /// <summary>
        /// Brings the near-field maps in line with the owner's settings. A filter change, or
        /// results not yet ready, rebuilds the amplitude; a change in display unit alone only
        /// reconverts the display copies.
        /// </summary>
        public void RefreshNearField()
        {
            // A difference node refreshes only its children. Its own near-field arrays keep the
            // values computed in its constructor.
            if (_a != null && _b != null)
            {
                // If this object is part of a subtraction, refresh the a and b objects and return
                _a.RefreshNearField();
                _b.RefreshNearField();
            }
            else if (_units != _owner.Owner.DisplayUnits ||
                    _amplitudeFFTFilterFreq != _owner.Owner.AmplitudeFFTFilterFreq ||
                    _nearFieldResultsReady == false)
            {
                _units = _owner.Owner.DisplayUnits;
                // Units are stored first. When the amplitude is rebuilt, AdjustedNearFieldData
                // calls ConvertUnits itself, so the else branch is needed only for a change in
                // unit alone.
                if (_amplitudeFFTFilterFreq != _owner.Owner.AmplitudeFFTFilterFreq ||
                    _nearFieldResultsReady == false)
                {
                    _amplitudeFFTFilterFreq = _owner.Owner.AmplitudeFFTFilterFreq;
                    _recalculateNearFieldAmplitude = true;
                    AdjustedNearFieldData();
                }
                else
                {
                    ConvertUnits();
                }
            }
        }

        /// <summary>
        /// Setting this does not report a change. TRP reads the flag directly on each call.
        /// </summary>
        public bool ApplyPRADAdjustment { get { return _pRADApplyToDataList; } set { _pRADApplyToDataList = value; } }

        public bool ApplyVNAPowerProfile { get { return _vNAPowerProfileApplyToDataList; } set { _vNAPowerProfileApplyToDataList = value; } }

        /// <summary>
        /// Raises ResultsUpdateEvent with the given kind. For FarFieldUpdated the worker is
        /// disposed first, so a listener may call RefreshFarField at once and start a new worker.
        /// </summary>
        private void InformResultsUpdate(ResultsEventArgs.ResultsEventType eventType)
        {
            ResultsEventArgs e = new ResultsEventArgs
            {
                EventType = eventType,
            };
            if (eventType == ResultsEventArgs.ResultsEventType.NearFieldUpdated)
            {
            }
            else if (eventType == ResultsEventArgs.ResultsEventType.FarFieldUpdated)
            {
                DisposeFarFieldThreadBackgroundWorker();
            }

            ResultsUpdateEvent?.Invoke(this, e);
        }

        /// <summary>
        /// BackgroundWorker raises this after DoWork finishes, even if DoWork threw. Results are
        /// therefore marked ready whether or not the transformation succeeded.
        /// </summary>
        private void FarFieldBackgroundWorkerRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            _farFieldResultsReady = true;
            InformResultsUpdate(ResultsEventArgs.ResultsEventType.FarFieldUpdated);
        }

        private void FarFieldBackgroundWorkerProgressChanged(object sender, ProgressChangedEventArgs e)
        {
        }

        /// <summary>
        /// Runs on a thread-pool thread, so FarFieldBegin listeners are invoked on that thread. It
        /// refreshes the near field before transforming, so the transformation uses the current
        /// filter.
        /// </summary>
        private void FarFieldBackgroundWorkerDoWork(object sender, DoWorkEventArgs e)
        {
            _farFieldResultsReady = false;
            InformResultsUpdate(ResultsEventArgs.ResultsEventType.FarFieldBegin);
            RefreshNearField();
            GetFarFieldData();
        }

        /// <summary>
        /// Each run gets a fresh worker with progress and cancellation enabled. Any previous worker
        /// is disposed first.
        /// </summary>
        private void CreateAndRunFarFieldThreadBackgroundWorker()
        {
            DisposeFarFieldThreadBackgroundWorker();
            _farFieldThreadBackgroundWorker = new BackgroundWorker();
            _farFieldThreadBackgroundWorker.DoWork += new DoWorkEventHandler(FarFieldBackgroundWorkerDoWork);
            _farFieldThreadBackgroundWorker.ProgressChanged += new ProgressChangedEventHandler(FarFieldBackgroundWorkerProgressChanged);
            _farFieldThreadBackgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(FarFieldBackgroundWorkerRunWorkerCompleted);
            _farFieldThreadBackgroundWorker.WorkerReportsProgress = true;
            _farFieldThreadBackgroundWorker.WorkerSupportsCancellation = true;
            _farFieldThreadBackgroundWorker.RunWorkerAsync();
        }

        private void DisposeFarFieldThreadBackgroundWorker()
        {
            if (_farFieldThreadBackgroundWorker != null)
            {
                // Delegates are compared by target and method, so these new delegate instances
                // remove the handlers attached at creation.
                _farFieldThreadBackgroundWorker.DoWork -= new DoWorkEventHandler(FarFieldBackgroundWorkerDoWork);
                _farFieldThreadBackgroundWorker.ProgressChanged -= new ProgressChangedEventHandler(FarFieldBackgroundWorkerProgressChanged);
                _farFieldThreadBackgroundWorker.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(FarFieldBackgroundWorkerRunWorkerCompleted);
                _farFieldThreadBackgroundWorker.Dispose();
                _farFieldThreadBackgroundWorker = null;
            }
        }

        /// <summary>
        /// Starts a background far-field run when the owner's transformation type changed, results
        /// are not ready, or forceRefresh is set. It returns true whenever one of those holds, even
        /// if a busy worker meant no new run began.
        /// </summary>
        public bool RefreshFarField(bool forceRefresh = false)
        {
            if ((_farFieldTransformationType != _owner.Owner.FarFieldTransformationType || !_farFieldResultsReady) || forceRefresh)
            {
                if (_farFieldThreadBackgroundWorker == null || (_farFieldThreadBackgroundWorker != null && _farFieldThreadBackgroundWorker.IsBusy == false))
                {
                    // The old session is closed with the old type before
                    // _farFieldTransformationType is replaced, so the close matches the type the
                    // session was opened with.
                    FarField.FarField.CloseSession(_farFieldTransformationType, ref _farFieldHandle);

                    _farFieldTransformationType = _owner.Owner.FarFieldTransformationType;
                    // Update the viewer one for compatibility
                    _viewerFarFieldTransformationType = (NfToFf.ViewerFarField.TransformationType)_owner.Owner.FarFieldTransformationType;

                    // Every cut chart is marked stale, so all charts rebuild from the new pattern
                    // once it is ready.
                    SetCut1Modified();
                    SetCut2Modified();
                    FarField.FarField.OpenSession(_farFieldTransformationType, ref _farFieldHandle);

                    CreateAndRunFarFieldThreadBackgroundWorker();
                }

                return true;
            }
            return false;
        }

        public bool FarFieldResultsReady()
        {
            return _farFieldResultsReady;
        }

        public ushort[] AmplitudeDataArray { get { return _amplitudeData; } }
        public ushort[] RMSDataArray { get { return _rMSData; } }
        public ushort[] Phase90DataArray { get { return _phase90Data; } }
        public ushort[] Phase00DataArray { get { return _phase00Data; } }
        public ushort[] ReferenceAmplitudeDataArray { get { return _referenceAmplitudeData; } }

        /// <summary>
        /// The same test as RefreshFarField without forceRefresh, and without starting any work.
        /// </summary>
        public bool RefreshNeeded()
        {
            return _farFieldTransformationType != _owner.Owner.FarFieldTransformationType || !_farFieldResultsReady;
        }

        public Daq.ReferenceAntenna GetRefAntenna()
        {
            return _refAntenna;
        }

        public long Frequency { get { return _frequency; } }

        /// <summary>
        /// Adds to the running far-field totals; nothing in this class resets them. GetFarField and
        /// GetFarFieldParameters write the same fields by reference on the next run.
        /// </summary>
        public void AggregateTRP(double trp)
        {
            _TRP_dBm += trp;
        }

        public void AggregateEIRP(double eirp_dBm)
        {
            _eirp_dBm += eirp_dBm;
        }

        public void AggregateGain(double gain_dB)
        {
            _gain_dB += gain_dB;
        }

        public void AggregateRealizedGain(double realized_gain_dB)
        {
            _realized_gain_dB += realized_gain_dB;
        }

        public void AggregateAntennaEfficiency(double antenna_efficiency)
        {
            _antenna_efficiency += antenna_efficiency;
        }

        public void AggregateRadiationEfficiency(double radiation_efficiency)
        {
            _radiation_efficiency += radiation_efficiency;
        }

        /// <summary>
        /// A change is pushed down to both children of a difference node and marks the cut-1 charts
        /// stale. Setting the same value does nothing.
        /// </summary>
        public int Cut1Index
        {
            get { return _cut1Index; }
            set 
            {
                if (value != _cut1Index)
                {
                    _cut1Index = value;
                    if (_a != null && _b != null)
                    {
                        _a.Cut1Index = _cut1Index;
                        _b.Cut1Index = _cut1Index;
                    }
                    SetCut1Modified();
                }
            }
        }

        public int Cut2Index
        {
            get { return _cut2Index; }
            set
            {
                if (value != _cut2Index)
                {
                    _cut2Index = value;
                    if (_a != null && _b != null)
                    {
                        _a.Cut2Index = _cut2Index;
                        _b.Cut2Index = _cut2Index;
                    }
                    SetCut2Modified();
                }
            }
        }

        /// <summary>
        /// Marks stale every chart that shows cut 1: the six two-cut charts plus both cut-1
        /// bisection charts. The cut-2 bisection charts keep their caches. The marks recurse into
        /// the children.
        /// </summary>
        private void SetCut1Modified()
        {
            _linearCombinedAmplitudeCutChanged = true;
            _thetaAmplitudeCutChanged = true;
            _phiAmplitudeCutChanged = true;
            _linearBiSCut1Changed = true;
            _lHCPCCutChanged = true;
            _rHCPCCutChanged = true;
            _axialRatioCutChanged = true;
            _circularBiSCut1Changed = true;
            if (_a != null && _b != null)
            {
                _a.SetCut1Modified();
                _b.SetCut1Modified();
            }
        }

        private void SetCut2Modified()
        {
            _linearCombinedAmplitudeCutChanged = true;
            _thetaAmplitudeCutChanged = true;
            _phiAmplitudeCutChanged = true;
            _linearBiSCut2Changed = true;
            _lHCPCCutChanged = true;
            _rHCPCCutChanged = true;
            _axialRatioCutChanged = true;
            _circularBiSCut2Changed = true;
            if (_a != null && _b != null)
            {
                _a.SetCut2Modified();
                _b.SetCut2Modified();
            }
        }

        /// <summary>
        /// Fills the shared *_cut arrays for one phi index. A difference node computes both
        /// children's cuts and subtracts them, taking theta from a. The return value is ignored by
        /// every caller here.
        /// </summary>
        private bool GetCutValues(int cutIndex)
        {
            if (_a != null && _b != null)
            {
                _a.GetCutValues(cutIndex);
                _b.GetCutValues(cutIndex);

                _Di_dB_cut = _a._Di_dB_cut - _b._Di_dB_cut;
                _Di_theta_dB_cut = _a._Di_theta_dB_cut - _b._Di_theta_dB_cut;
                _Di_phi_dB_cut = _a._Di_phi_dB_cut - _b._Di_phi_dB_cut;
                _Di_rhcp_dB_cut = _a._Di_rhcp_dB_cut - _b._Di_rhcp_dB_cut;
                _Di_lhcp_dB_cut = _a._Di_lhcp_dB_cut - _b._Di_lhcp_dB_cut;
                _AR_cut = _a._AR_cut - _b._AR_cut;
                _gamma_cut = _a._gamma_cut - _b._gamma_cut;
                _handness_cut = _a._handness_cut - _b._handness_cut;
                _theta_cut = _a._theta_cut;
                return true;
            }

            // The cut's phi angle comes from the far-field coordinates, so _phi must already be
            // filled. An index outside its range throws.
            _phi_cut = _phi.Values[cutIndex];

            return Shared.FarField.FarField.GetFarFieldLinearPolarizationBiSection(_farFieldTransformationType, _farFieldHandle, _Ntheta, _phi_cut, _TRP_dBm, ref _Di_dB_cut, ref _Di_theta_dB_cut, ref _Di_phi_dB_cut, ref _Di_rhcp_dB_cut, ref _Di_lhcp_dB_cut, ref _AR_cut, ref _gamma_cut, ref _handness_cut, ref _theta_cut);
        }

        /// <summary>
        /// Two series over theta, yellow for cut 1 and red for cut 2, each labelled with its phi
        /// value to two decimals. Before results are ready it returns whatever was cached, which
        /// may be null.
        /// </summary>
        public List<ChartInfo> LinearCombinedAmplitudeChartInfo
        {
            get
            {
                if (_farFieldResultsReady)
                {
                    if (_linearCombinedAmplitudeChartInfo == null || _linearCombinedAmplitudeCutChanged)
                    {
                        // The flag is cleared before building, so a cut change during the build is
                        // picked up on the next read.
                        _linearCombinedAmplitudeCutChanged = false;
                        _linearCombinedAmplitudeChartInfo = new List<ChartInfo>();
                        ChartInfo ci0 = new ChartInfo(_phi.Values[_cut1Index].ToString("0.00"), Color.Yellow, 0, new List<ChartInfo.ChartPoint>());
                        ChartInfo ci1 = new ChartInfo(_phi.Values[_cut2Index].ToString("0.00"), Color.Red, 1, new List<ChartInfo.ChartPoint>());
                        for (int i = 0; i < _theta.Values.Length; i++)
                        {
                            float theta = (float)_theta.Values[i];
                            // Reads column _cut1Index of theta row i. For example, with cut 30 and
                            // i = 2 the index is 30 + 91 * 2 = 212.
                            float gain0 = (float)(_Di_dB.Values[_cut1Index + _Nphi * i]);
                            float gain1 = (float)(_Di_dB.Values[_cut2Index + _Nphi * i]);
                            // In a difference node each point is recomputed from the children's
                            // full patterns at the same indices, overwriting the values read from
                            // this node's own arrays.
                            if (_a != null && _b != null)
                            {
                                gain0 = (float)_a._Di_dB.Values[_cut1Index + _a._Nphi * i] - (float)_b._Di_dB.Values[_cut1Index + _b._Nphi * i];
                                gain1 = (float)_a._Di_dB.Values[_cut2Index + _a._Nphi * i] - (float)_b._Di_dB.Values[_cut2Index + _b._Nphi * i];
                            }
                            ci0.Add(new ChartInfo.ChartPoint(theta, gain0));
                            ci1.Add(new ChartInfo.ChartPoint(theta, gain1));

                        }
                        ci0.RoundPolarMinMax();
                        ci1.RoundPolarMinMax();
                        _linearCombinedAmplitudeChartInfo.Add(ci0);
                        _linearCombinedAmplitudeChartInfo.Add(ci1);
                    }
                }
                return _linearCombinedAmplitudeChartInfo;
            }
        }
        /// <summary>
        /// Same construction as the combined chart, using the theta-component pattern.
        /// </summary>
        public List<ChartInfo> ThetaAmplitudeChartInfo
        {
            get
            {
                if (_farFieldResultsReady)
                {
                    if (_thetaAmplitudeChartInfo == null || _thetaAmplitudeCutChanged)
                    {
                        _thetaAmplitudeCutChanged = false;
                        _thetaAmplitudeChartInfo = new List<ChartInfo>();
                        ChartInfo ci0 = new ChartInfo(_phi.Values[_cut1Index].ToString("0.00"), Color.Yellow, 0, new List<ChartInfo.ChartPoint>());
                        ChartInfo ci1 = new ChartInfo(_phi.Values[_cut2Index].ToString("0.00"), Color.Red, 1, new List<ChartInfo.ChartPoint>());
                        for (int i = 0; i < _theta.Values.Length; i++)
                        {
                            float theta = (float)_theta.Values[i];
                            float gain0 = (float)(_Di_theta_dB.Values[_cut1Index + _Nphi * i]);
                            float gain1 = (float)(_Di_theta_dB.Values[_cut2Index + _Nphi * i]);
                            if (_a != null && _b != null)
                            {
                                gain0 = (float)_a._Di_theta_dB.Values[_cut1Index + _a._Nphi * i] - (float)_b._Di_theta_dB.Values[_cut1Index + _b._Nphi * i];
                                gain1 = (float)_a._Di_theta_dB.Values[_cut2Index + _a._Nphi * i] - (float)_b._Di_theta_dB.Values[_cut2Index + _b._Nphi * i];
                            }
                            ci0.Add(new ChartInfo.ChartPoint(theta, gain0));
                            ci1.Add(new ChartInfo.ChartPoint(theta, gain1));

                        }
                        ci0.RoundPolarMinMax();
                        ci1.RoundPolarMinMax();
                        _thetaAmplitudeChartInfo.Add(ci0);
                        _thetaAmplitudeChartInfo.Add(ci1);
                    }
                }
                return _thetaAmplitudeChartInfo;
            }
        }
        /// <summary>
        /// Same construction, using the phi-component pattern.
        /// </summary>
        public List<ChartInfo> PhiAmplitudeChartInfo
        {
            get
            {
                if (_farFieldResultsReady)
                {
                    if (_phiAmplitudeChartInfo == null || _phiAmplitudeCutChanged)
                    {
                        _phiAmplitudeCutChanged = false;
                        _phiAmplitudeChartInfo = new List<ChartInfo>();
                        ChartInfo ci0 = new ChartInfo(_phi.Values[_cut1Index].ToString("0.00"), Color.Yellow, 0, new List<ChartInfo.ChartPoint>());
                        ChartInfo ci1 = new ChartInfo(_phi.Values[_cut2Index].ToString("0.00"), Color.Red, 1, new List<ChartInfo.ChartPoint>());
                        for (int i = 0; i < _theta.Values.Length; i++)
                        {
                            float theta = (float)_theta.Values[i];
                            float gain0 = (float)(_Di_phi_dB.Values[_cut1Index + _Nphi * i]);
                            float gain1 = (float)(_Di_phi_dB.Values[_cut2Index + _Nphi * i]);
                            if (_a != null && _b != null)
                            {
                                gain0 = (float)_a._Di_phi_dB.Values[_cut1Index + _a._Nphi * i] - (float)_b._Di_phi_dB.Values[_cut1Index + _b._Nphi * i];
                                gain1 = (float)_a._Di_phi_dB.Values[_cut2Index + _a._Nphi * i] - (float)_b._Di_phi_dB.Values[_cut2Index + _b._Nphi * i];
                            }
                            ci0.Add(new ChartInfo.ChartPoint(theta, gain0));
                            ci1.Add(new ChartInfo.ChartPoint(theta, gain1));

                        }
                        ci0.RoundPolarMinMax();
                        ci1.RoundPolarMinMax();
                        _phiAmplitudeChartInfo.Add(ci0);
                        _phiAmplitudeChartInfo.Add(ci1);
                    }
                }
                return _phiAmplitudeChartInfo;
            }
        }

        /// <summary>
        /// Computes cut 1 into the shared *_cut arrays and then plots three series over that cut's
        /// theta: combined, theta and phi components. Reading a cut-2 chart afterwards overwrites
        /// those shared arrays.
        /// </summary>
        public List<ChartInfo> LinearBiSCut1ChartInfo
        {
            get
            {
                if (_farFieldResultsReady)
                {
                    if (_linearBiSCut1ChartInfo == null || _linearBiSCut1Changed)
                    {
                        GetCutValues(_cut1Index);
                        _linearBiSCut1Changed = false;
                        _linearBiSCut1ChartInfo = new List<ChartInfo>();
                        ChartInfo ci0 = new ChartInfo("Combined", Color.Yellow, 0, new List<ChartInfo.ChartPoint>());
                        ChartInfo ci1 = new ChartInfo("Theta", Color.Red, 1, new List<ChartInfo.ChartPoint>());
                        ChartInfo ci2 = new ChartInfo("Phi", Color.Green, 2, new List<ChartInfo.ChartPoint>());
                        for (int i = 0; i < _theta_cut.Values.Length; i++)
                        {
                            float theta = (float)(_theta_cut.Values[i]);
                            float gain0 = (float)(_Di_dB_cut.Values[i]);
                            float gain1 = (float)(_Di_theta_dB_cut.Values[i]);
                            float gain2 = (float)(_Di_phi_dB_cut.Values[i]);
                            if (_a != null && _b != null)
                            {
                                gain0 = (float)_a._Di_dB_cut.Values[i] - (float)_b._Di_dB_cut.Values[i];
                                gain1 = (float)_a._Di_theta_dB_cut.Values[i] - (float)_b._Di_theta_dB_cut.Values[i];
                                gain2 = (float)_a._Di_phi_dB_cut.Values[i] - (float)_b._Di_phi_dB_cut.Values[i];
                            }
                            ci0.Add(new ChartInfo.ChartPoint(theta, gain0));
                            ci1.Add(new ChartInfo.ChartPoint(theta, gain1));
                            ci2.Add(new ChartInfo.ChartPoint(theta, gain2));
                        }
                        ci0.RoundPolarMinMax();
                        ci1.RoundPolarMinMax();
                        ci2.RoundPolarMinMax();
                        _linearBiSCut1ChartInfo.Add(ci0);
                        _linearBiSCut1ChartInfo.Add(ci1);
                        _linearBiSCut1ChartInfo.Add(ci2);
                    }
                }
                return _linearBiSCut1ChartInfo;
            }
        }

        /// <summary>
        /// Same as the cut-1 bisection chart but for _cut2Index; it also leaves the shared *_cut
        /// arrays holding cut 2.
        /// </summary>
        public List<ChartInfo> LinearBiSCut2ChartInfo
        {
            get
            {
                if (_farFieldResultsReady)
                {
                    if (_linearBiSCut2ChartInfo == null || _linearBiSCut2Changed)
                    {
                        GetCutValues(_cut2Index);
                        _linearBiSCut2Changed = false;
                        _linearBiSCut2ChartInfo = new List<ChartInfo>();
                        ChartInfo ci0 = new ChartInfo("Combined", Color.Yellow, 0, new List<ChartInfo.ChartPoint>());
                        ChartInfo ci1 = new ChartInfo("Theta", Color.Red, 1, new List<ChartInfo.ChartPoint>());
                        ChartInfo ci2 = new ChartInfo("Phi", Color.Green, 2, new List<ChartInfo.ChartPoint>());
                        for (int i = 0; i < _theta_cut.Values.Length; i++)
                        {
                            float theta = (float)(_theta_cut.Values[i]);
                            float gain0 = (float)(_Di_dB_cut.Values[i]);
                            float gain1 = (float)(_Di_theta_dB_cut.Values[i]);
                            float gain2 = (float)(_Di_phi_dB_cut.Values[i]);
                            if (_a != null && _b != null)
                            {
                                gain0 = (float)_a._Di_dB_cut.Values[i] - (float)_b._Di_dB_cut.Values[i];
                                gain1 = (float)_a._Di_theta_dB_cut.Values[i] - (float)_b._Di_theta_dB_cut.Values[i];
                                gain2 = (float)_a._Di_phi_dB_cut.Values[i] - (float)_b._Di_phi_dB_cut.Values[i];
                            }
                            ci0.Add(new ChartInfo.ChartPoint(theta, gain0));
                            ci1.Add(new ChartInfo.ChartPoint(theta, gain1));
                            ci2.Add(new ChartInfo.ChartPoint(theta, gain2));
                        }
                        ci0.RoundPolarMinMax();
                        ci1.RoundPolarMinMax();
                        ci2.RoundPolarMinMax();
                        _linearBiSCut2ChartInfo.Add(ci0);
                        _linearBiSCut2ChartInfo.Add(ci1);
                        _linearBiSCut2ChartInfo.Add(ci2);
                    }
                }
                return _linearBiSCut2ChartInfo;
            }
        }
        /// <summary>
        /// Returns the very same list object as the linear combined chart, so its cache and stale
        /// flag are shared with it.
        /// </summary>
        public List<ChartInfo> CircularCombinedAmplitudeChartInfo
        {
            get
            {
                return LinearCombinedAmplitudeChartInfo;
            }
        }

        /// <summary>
        /// Same two-cut construction, using the left-hand circular pattern.
        /// </summary>
        public List<ChartInfo> LHCPChartInfo
        {
            get
            {
                if (_farFieldResultsReady)
                {
                    if (_lHCPChartInfo == null || _lHCPCCutChanged)
                    {
                        _lHCPCCutChanged = false;
                        _lHCPChartInfo = new List<ChartInfo>();
                        ChartInfo ci0 = new ChartInfo(_phi.Values[_cut1Index].ToString("0.00"), Color.Yellow, 0, new List<ChartInfo.ChartPoint>());
                        ChartInfo ci1 = new ChartInfo(_phi.Values[_cut2Index].ToString("0.00"), Color.Red, 1, new List<ChartInfo.ChartPoint>());
                        for (int i = 0; i < _theta.Values.Length; i++)
                        {
                            float theta = (float)_theta.Values[i];
                            float gain0 = (float)(_Di_lhcp_dB.Values[_cut1Index + _Nphi * i]);
                            float gain1 = (float)(_Di_lhcp_dB.Values[_cut2Index + _Nphi * i]);
                            if (_a != null && _b != null)
                            {
                                gain0 = (float)_a._Di_lhcp_dB.Values[_cut1Index + _a._Nphi * i] - (float)_b._Di_lhcp_dB.Values[_cut1Index + _b._Nphi * i];
                                gain1 = (float)_a._Di_lhcp_dB.Values[_cut2Index + _a._Nphi * i] - (float)_b._Di_lhcp_dB.Values[_cut2Index + _b._Nphi * i];
                            }
                            ci0.Add(new ChartInfo.ChartPoint(theta, gain0));
                            ci1.Add(new ChartInfo.ChartPoint(theta, gain1));

                        }
                        ci0.RoundPolarMinMax();
                        ci1.RoundPolarMinMax();
                        _lHCPChartInfo.Add(ci0);
                        _lHCPChartInfo.Add(ci1);
                    }
                }
                return _lHCPChartInfo;
            }
        }
        /// <summary>
        /// Same two-cut construction, using the right-hand circular pattern.
        /// </summary>
        public List<ChartInfo> RHCPChartInfo
        {
            get
            {
                if (_farFieldResultsReady)
                {
                    if (_rHCPChartInfo == null || _rHCPCCutChanged)
                    {
                        _rHCPCCutChanged = false;
                        _rHCPChartInfo = new List<ChartInfo>();
                        ChartInfo ci0 = new ChartInfo(_phi.Values[_cut1Index].ToString("0.00"), Color.Yellow, 0, new List<ChartInfo.ChartPoint>());
                        ChartInfo ci1 = new ChartInfo(_phi.Values[_cut2Index].ToString("0.00"), Color.Red, 1, new List<ChartInfo.ChartPoint>());
                        for (int i = 0; i < _theta.Values.Length; i++)
                        {
                            float theta = (float)_theta.Values[i];
                            float gain0 = (float)(_Di_rhcp_dB.Values[_cut1Index + _Nphi * i]);
                            float gain1 = (float)(_Di_rhcp_dB.Values[_cut2Index + _Nphi * i]);
                            if (_a != null && _b != null)
                            {
                                gain0 = (float)_a._Di_rhcp_dB.Values[_cut1Index + _a._Nphi * i] - (float)_b._Di_rhcp_dB.Values[_cut1Index + _b._Nphi * i];
                                gain1 = (float)_a._Di_rhcp_dB.Values[_cut2Index + _a._Nphi * i] - (float)_b._Di_rhcp_dB.Values[_cut2Index + _b._Nphi * i];
                            }
                            ci0.Add(new ChartInfo.ChartPoint(theta, gain0));
                            ci1.Add(new ChartInfo.ChartPoint(theta, gain1));

                        }
                        ci0.RoundPolarMinMax();
                        ci1.RoundPolarMinMax();
                        _rHCPChartInfo.Add(ci0);
                        _rHCPChartInfo.Add(ci1);
                    }
                }
                return _rHCPChartInfo;
            }
        }
        /// <summary>
        /// Same two-cut construction, but the plotted values are axial ratio even though the locals
        /// are named gain.
        /// </summary>
        public List<ChartInfo> AxialRatioChartInfo
        {
            get
            {
                if (_farFieldResultsReady)
                {
                    if (_axialRatioChartInfo == null || _axialRatioCutChanged)
                    {
                        _axialRatioCutChanged = false;
                        _axialRatioChartInfo = new List<ChartInfo>();
                        ChartInfo ci0 = new ChartInfo(_phi.Values[_cut1Index].ToString("0.00"), Color.Yellow, 0, new List<ChartInfo.ChartPoint>());
                        ChartInfo ci1 = new ChartInfo(_phi.Values[_cut2Index].ToString("0.00"), Color.Red, 1, new List<ChartInfo.ChartPoint>());
                        for (int i = 0; i < _theta.Values.Length; i++)
                        {
                            float theta = (float)_theta.Values[i];
                            float gain0 = (float)(_AR.Values[_cut1Index + _Nphi * i]);
                            float gain1 = (float)(_AR.Values[_cut2Index + _Nphi * i]);
                            if (_a != null && _b != null)
                            {
                                gain0 = (float)_a._AR.Values[_cut1Index + _a._Nphi * i] - (float)_b._AR.Values[_cut1Index + _b._Nphi * i];
                                gain1 = (float)_a._AR.Values[_cut2Index + _a._Nphi * i] - (float)_b._AR.Values[_cut2Index + _b._Nphi * i];
                            }
                            ci0.Add(new ChartInfo.ChartPoint(theta, gain0));
                            ci1.Add(new ChartInfo.ChartPoint(theta, gain1));

                        }
                        ci0.RoundPolarMinMax();
                        ci1.RoundPolarMinMax();
                        _axialRatioChartInfo.Add(ci0);
                        _axialRatioChartInfo.Add(ci1);
                    }
                }
                return _axialRatioChartInfo;
            }
        }

        /// <summary>
        /// Recomputes cut 1 on its own flag, even if the linear cut-1 chart just did so. It plots
        /// combined, RHCP and LHCP over that cut's theta.
        /// </summary>
        public List<ChartInfo> CircularBiSCut1ChartInfo
        {
            get
            {
                if (_farFieldResultsReady)
                {
                    if (_circularBiSCut1ChartInfo == null || _circularBiSCut1Changed)
                    {
                        GetCutValues(_cut1Index);
                        _circularBiSCut1Changed = false;
                        _circularBiSCut1ChartInfo = new List<ChartInfo>();
                        ChartInfo ci0 = new ChartInfo("Combined", Color.Yellow, 0, new List<ChartInfo.ChartPoint>());
                        ChartInfo ci1 = new ChartInfo("RHCP", Color.Red, 1, new List<ChartInfo.ChartPoint>());
                        ChartInfo ci2 = new ChartInfo("LHCP", Color.Green, 2, new List<ChartInfo.ChartPoint>());
                        for (int i = 0; i < _theta_cut.Values.Length; i++)
                        {
                            float theta = (float)(_theta_cut.Values[i]);
                            float gain0 = (float)(_Di_dB_cut.Values[i]);
                            float gain1 = (float)(_Di_rhcp_dB_cut.Values[i]);
                            float gain2 = (float)(_Di_lhcp_dB_cut.Values[i]);
                            if (_a != null && _b != null)
                            {
                                gain0 = (float)_a._Di_dB_cut.Values[i] - (float)_b._Di_dB_cut.Values[i];
                                gain1 = (float)_a._Di_rhcp_dB_cut.Values[i] - (float)_b._Di_rhcp_dB_cut.Values[i];
                                gain2 = (float)_a._Di_lhcp_dB_cut.Values[i] - (float)_b._Di_lhcp_dB_cut.Values[i];
                            }
                            ci0.Add(new ChartInfo.ChartPoint(theta, gain0));
                            ci1.Add(new ChartInfo.ChartPoint(theta, gain1));
                            ci2.Add(new ChartInfo.ChartPoint(theta, gain2));
                        }
                        ci0.RoundPolarMinMax();
                        ci1.RoundPolarMinMax();
                        ci2.RoundPolarMinMax();
                        _circularBiSCut1ChartInfo.Add(ci0);
                        _circularBiSCut1ChartInfo.Add(ci1);
                        _circularBiSCut1ChartInfo.Add(ci2);
                    }
                }
                return _circularBiSCut1ChartInfo;
            }
        }
        /// <summary>
        /// Cut-2 counterpart of the circular bisection chart; it leaves the shared *_cut arrays
        /// holding cut 2.
        /// </summary>
        public List<ChartInfo> CircularBiSCut2ChartInfo
        {
            get
            {
                if (_farFieldResultsReady)
                {
                    if (_circularBiSCut2ChartInfo == null || _circularBiSCut2Changed)
                    {
                        GetCutValues(_cut2Index);
                        _circularBiSCut2Changed = false;
                        _circularBiSCut2ChartInfo = new List<ChartInfo>();
                        ChartInfo ci0 = new ChartInfo("Combined", Color.Yellow, 0, new List<ChartInfo.ChartPoint>());
                        ChartInfo ci1 = new ChartInfo("RHCP", Color.Red, 1, new List<ChartInfo.ChartPoint>());
                        ChartInfo ci2 = new ChartInfo("LHCP", Color.Green, 2, new List<ChartInfo.ChartPoint>());
                        for (int i = 0; i < _theta_cut.Values.Length; i++)
                        {
                            float theta = (float)(_theta_cut.Values[i]);
                            float gain0 = (float)(_Di_dB_cut.Values[i]);
                            float gain1 = (float)(_Di_rhcp_dB_cut.Values[i]);
                            float gain2 = (float)(_Di_lhcp_dB_cut.Values[i]);
                            if (_a != null && _b != null)
                            {
                                gain0 = (float)_a._Di_dB_cut.Values[i] - (float)_b._Di_dB_cut.Values[i];
                                gain1 = (float)_a._Di_rhcp_dB_cut.Values[i] - (float)_b._Di_rhcp_dB_cut.Values[i];
                                gain2 = (float)_a._Di_lhcp_dB_cut.Values[i] - (float)_b._Di_lhcp_dB_cut.Values[i];
                            }
                            ci0.Add(new ChartInfo.ChartPoint(theta, gain0));
                            ci1.Add(new ChartInfo.ChartPoint(theta, gain1));
                            ci2.Add(new ChartInfo.ChartPoint(theta, gain2));
                        }
                        ci0.RoundPolarMinMax();
                        ci1.RoundPolarMinMax();
                        ci2.RoundPolarMinMax();
                        _circularBiSCut2ChartInfo.Add(ci0);
                        _circularBiSCut2ChartInfo.Add(ci1);
                        _circularBiSCut2ChartInfo.Add(ci2);
                    }
                }
                return _circularBiSCut2ChartInfo;
            }
        }

        /// <summary>
        /// A difference node returns a.TRP minus b.TRP, so each child applies its own PRAD
        /// adjustment. A root adds the PRAD value for an exact frequency match while the adjustment
        /// is enabled. For example, -3 dBm plus 1.5 gives -1.5 dBm.
        /// </summary>
        public double TRP
        {
            get
            {
                if (_a != null && _b != null)
                {
                    return _a.TRP - _b.TRP;
                }
                else
                {
                    if (_pRADApplyToDataList == true && _pRADFrequencyList.TryGetValue(_frequency, out float pRAD))
                    {
                        return _TRP_dBm + pRAD;
                    }
                    else
                    {
                        return _TRP_dBm;
                    }
                }
            }
        }

        /// <summary>
        /// A difference node subtracts the children's stored values directly. No PRAD adjustment
        /// applies to this or to the gain and efficiency properties below.
        /// </summary>
        public double EIRP
        {
            get
            {
                if (_a != null && _b != null)
                {
                    return _a._eirp_dBm - _b._eirp_dBm;
                }
                return _eirp_dBm;
            }
        }

        public double Gain
        {
            get
            {
                if (_a != null && _b != null)
                {
                    return _a._gain_dB - _b._gain_dB;
                }
                return _gain_dB;
            }
        }

        public double RealizedGain
        {
            get
            {
                if (_a != null && _b != null)
                {
                    return _a._realized_gain_dB - _b._realized_gain_dB;
                }
                return _realized_gain_dB;
            }
        }

        public double AntennaEfficiency
        {
            get
            {
                if (_a != null && _b != null)
                {
                    return _a._antenna_efficiency - _b._antenna_efficiency;
                }
                return _antenna_efficiency;
            }
        }

        public double RadiationEfficiency
        {
            get
            {
                if (_a != null && _b != null)
                {
                    return _a._radiation_efficiency - _b._radiation_efficiency;
                }
                return _radiation_efficiency;
            }
        }

        /// <summary>
        /// Each getter calls RefreshFarField first, which may start a background run. It then
        /// returns the current array at once, before that run finishes.
        /// </summary>
        public ValuesArray ThetaCoordinate { get { RefreshFarField(); return _theta; } }
        public ValuesArray PhiCoordinate { get { RefreshFarField(); return _phi; } }
        public ValuesArray CombinedLinear { get { RefreshFarField(); return _Di_dB; } }
        public ValuesArray ThetaAmplitude { get { RefreshFarField(); return _Di_theta_dB; } }
        public ValuesArray PhiAmplitude { get { RefreshFarField(); return _Di_phi_dB; } }
        /// <summary>
        /// The bisection arrays hold whichever cut GetCutValues computed last.
        /// </summary>
        public ValuesArray BiSCombinedLinear { get { RefreshFarField(); return _Di_dB_cut; } }
        public ValuesArray BiSThetaAmplitude { get { RefreshFarField(); return _Di_theta_dB_cut; } }
        public ValuesArray BiSPhiAmplitude { get { RefreshFarField(); return _Di_phi_dB_cut; } }
        public ValuesArray RHCP { get { RefreshFarField(); return _Di_rhcp_dB; } }
        public ValuesArray LHCP { get { RefreshFarField(); return _Di_lhcp_dB; } }
        public ValuesArray AxialRatio { get { RefreshFarField(); return _AR; } }
        public ValuesArray Gamma { get { RefreshFarField(); return _gamma; } }
        public ValuesArray Handness { get { RefreshFarField(); return _handness; } }
        public ValuesArray BiSRHCP { get { RefreshFarField(); return _Di_rhcp_dB_cut; } }
        public ValuesArray BiSLHCP { get { RefreshFarField(); return _Di_lhcp_dB_cut; } }
        public ValuesArray BiAxialRatio { get { RefreshFarField(); return _AR_cut; } }
        public ValuesArray BiGamma { get { RefreshFarField(); return _gamma_cut; } }
        public ValuesArray BiHandness { get { RefreshFarField(); return _handness_cut; } }

        public ParametersDictionary Parameters { get { return _parameters; } }

        /// <summary>
        /// Rebuilds the five raw arrays from text written by ToString: a tag, a count, then that
        /// many values. For example, "AmplitudeData,2,10,20" gives [10, 20]. Arrays not named in
        /// the text stay empty. A non-numeric count or value makes int.Parse or ushort.Parse throw.
        /// </summary>
        public void FromString(string str)
        {
            _amplitudeData = new ushort[0];
            _rMSData = new ushort[0];
            _phase90Data = new ushort[0];
            _phase00Data = new ushort[0];
            _referenceAmplitudeData = new ushort[0];

            string[] stringArray = str.Split(new char[] { ',' });
            int index = 0;
            while (index < stringArray.Length)
            {
                int arraySize;
                string tag = stringArray[index++];
                switch (tag)
                {
                    case "AmplitudeData":
                        arraySize = int.Parse(stringArray[index++]);
                        // When fewer values remain than the count, the error is logged and the
                        // loop moves on. The following numbers are then read as tags, fall into
                        // the default case and are skipped one at a time.
                        if (stringArray.Length - index < arraySize)
                        {
                            Trace.Log("Error parsing DaqScanResult AmplitudeData string", Trace.TraceLevel.DEBUG, true);
                            continue;
                        }
                        _amplitudeData = new ushort[arraySize];
                        for (int i = 0; i < arraySize; i++)
                        {
                            _amplitudeData[i] = ushort.Parse(stringArray[index++]);
                        }
                        break;
                    case "RMSData":
                        arraySize = int.Parse(stringArray[index++]);
                        if (stringArray.Length - index < arraySize)
                        {
                            Trace.Log("Error parsing DaqScanResult RMSData string", Trace.TraceLevel.DEBUG, true);
                            continue;
                        }
                        _rMSData = new ushort[arraySize];
                        for (int i = 0; i < arraySize; i++)
                        {
                            _rMSData[i] = ushort.Parse(stringArray[index++]);
                        }
                        break;
                    case "Phase90Data":
                        arraySize = int.Parse(stringArray[index++]);
                        if (stringArray.Length - index < arraySize)
                        {
                            Trace.Log("Error parsing DaqScanResult Phase90Data string", Trace.TraceLevel.DEBUG, true);
                            continue;
                        }
                        _phase90Data = new ushort[arraySize];
                        for (int i = 0; i < arraySize; i++)
                        {
                            _phase90Data[i] = ushort.Parse(stringArray[index++]);
                        }
                        break;
                    case "Phase0Data":
                        arraySize = int.Parse(stringArray[index++]);
                        if (stringArray.Length - index < arraySize)
                        {
                            Trace.Log("Error parsing DaqScanResult Phase0Data string", Trace.TraceLevel.DEBUG, true);
                            continue;
                        }
                        _phase00Data = new ushort[arraySize];
                        for (int i = 0; i < arraySize; i++)
                        {
                            _phase00Data[i] = ushort.Parse(stringArray[index++]);
                        }
                        break;
                    case "ReferenceAmplitudeData":
                        arraySize = int.Parse(stringArray[index++]);
                        if (stringArray.Length - index < arraySize)
                        {
                            Trace.Log("Error parsing DaqScanResult ReferenceAmplitudeData string", Trace.TraceLevel.DEBUG, true);
                            continue;
                        }
                        _referenceAmplitudeData = new ushort[arraySize];
                        for (int i = 0; i < arraySize; i++)
                        {
                            _referenceAmplitudeData[i] = ushort.Parse(stringArray[index++]);
                        }
                        break;
                    // Parameter tags and any unknown token are skipped one token at a time.
                    case "Parameter":
                        break;
                    default:
                        break;
                }
            }
        }
        /// <summary>
        /// Writes each non-empty raw array as a tag, a count and its values, in the order
        /// FromString reads them. Arrays [10, 20] and [1, 2] give
        /// "AmplitudeData,2,10,20,RMSData,2,1,2".
        /// </summary>
        public override string ToString()
        {
            string str = string.Empty;
            if (_amplitudeData.Length != 0)
            {
                str += ",AmplitudeData," + _amplitudeData.Length + ",";
                foreach (ushort value in _amplitudeData)
                {
                    str += value.ToString();
                    str += ",";
                }
                // Trim strips commas from both ends of the whole accumulated string, which also
                // removes the leading comma written before the first tag.
                str = str.Trim(new char[] { ',' });
            }
            if (_rMSData.Length != 0)
            {
                str += ",RMSData," + _rMSData.Length + ",";
                foreach (ushort value in _rMSData)
                {
                    str += value.ToString();
                    str += ",";
                }
                str = str.Trim(new char[] { ',' });
            }
            if (_phase90Data.Length != 0)
            {
                str += ",Phase90Data," + _phase90Data.Length + ",";
                foreach (ushort value in _phase90Data)
                {
                    str += value.ToString();
                    str += ",";
                }
                str = str.Trim(new char[] { ',' });
            }
            if (_phase00Data.Length != 0)
            {
                str += ",Phase0Data," + _phase00Data.Length + ",";
                foreach (ushort value in _phase00Data)
                {
                    str += value.ToString();
                    str += ",";
                }
                str = str.Trim(new char[] { ',' });
            }
            if (_referenceAmplitudeData.Length != 0)
            {
                str += ",ReferenceAmplitudeData," + _referenceAmplitudeData.Length + ",";
                foreach (ushort value in _referenceAmplitudeData)
                {
                    str += value.ToString();
                    str += ",";
                }
                str = str.Trim(new char[] { ',' });
            }
            return str;
        }

        /// <summary>
        /// Raw amplitude ADC counts to dBuV for one probe, using that probe's index and the
        /// frequency index.
        /// </summary>
        private double ConvertMeasToInternalUnits(ushort value, int probeIndex)
        {
            return _daqConfigurationFile.Adc2dBuVWithAdjustmentMeas(value, probeIndex, _frequencyIndex);
        }

        /// <summary>
        /// Raw reference ADC counts to dBuV for one probe. The phase code uses the result as a
        /// weight.
        /// </summary>
        private double ConvertRefToInternalUnits(ushort value, int probeIndex)
        {
            return _daqConfigurationFile.Adc2dBuVWithAdjustmentRef(value, probeIndex, _frequencyIndex);
        }

        /// <summary>
        /// Turns a probe's phase-0 reading into degrees. The phase-90 reading decides the sign, a
        /// per-probe adjustment chosen by the reference's attenuation state is added, the sum is
        /// wrapped once, and the result is negated. For example, 120 with a 90-reading of 100
        /// becomes -120, plus 30 gives -90, and the result is 90.
        /// </summary>
        private double ConvertToDegrees(ushort value00, ushort value90, ushort refValue, int probeIndex)
        {
            ushort refAtt = _daqConfigurationFile.AttenuationOn(refValue);

            double phaseAdjustment = _daqConfigurationFile.GetAdjustment00(refAtt, probeIndex, _frequencyIndex);

            double deg00 = _daqConfigurationFile.Adc2Degrees00(value00);
            double deg90 = _daqConfigurationFile.Adc2Degrees90(value90);
            if (deg90 > 90.0)
            {
                deg00 *= -1;
            }

            deg00 += phaseAdjustment;
            // A single wrap step. For example, 170 plus 30 gives 200, which wraps to -160, and the
            // final negation gives 160.
            if (deg00 > 180.0)
            {
                deg00 -= 360.0;
            }
            if (deg00 < -180.0)
            {
                deg00 += 360.0;
            }

            deg00 *= -1;
            return deg00;
        }

        public double DegreesToRadians(double angle)
        {
            return (Math.PI / 180.0) * angle;
        }

        public double RadiansToDegrees(double radians)
        {
            return (180.0 / Math.PI) * radians;
        }

        /// <summary>
        /// dBuV to A/m through the configuration file at this object's frequency index.
        /// PrepareForFarField and ConvertToAm depend on it.
        /// </summary>
        public double DBuV2Am(double dbm)
        {
            return _daqConfigurationFile.dBuV2Am(dbm, _frequencyIndex);
        }

        public double DBuV2dBuAm(double dbm)
        {
            return _daqConfigurationFile.dBuV2dBuAm(dbm, _frequencyIndex);
        }

        /// <summary>
        /// Rewrites the display arrays for _units only when either array carries a different unit
        /// tag. Any unrecognised unit is treated as dBuV.
        /// </summary>
        private void ConvertUnits()
        {
            switch (_units)
            {
                case DisplayUnits.Units.dBuV:
                default:
                    if (_adjustedAmplitudeDataHx_Units.Units != ValuesArray.Unit.dBuV ||
                        _adjustedAmplitudeDataHy_Units.Units != ValuesArray.Unit.dBuV)
                    {
                        ConvertTodBuV();
                    }
                    break;
                case DisplayUnits.Units.dBuA_m:
                    if (_adjustedAmplitudeDataHx_Units.Units != ValuesArray.Unit.dBuA_m ||
                        _adjustedAmplitudeDataHy_Units.Units != ValuesArray.Unit.dBuA_m)
                    {
                        ConvertTodBuAm();
                    }
                    break;
                case DisplayUnits.Units.A_m:
                    if (_adjustedAmplitudeDataHx_Units.Units != ValuesArray.Unit.A_m ||
                        _adjustedAmplitudeDataHy_Units.Units != ValuesArray.Unit.A_m)
                    {
                        ConvertToAm();
                    }
                    break;
            }
        }

        /// <summary>
        /// Converts from the master dBuV arrays, never from the display arrays, so switching units
        /// back and forth loses nothing. Masked probes are skipped and keep the NO_VALUE copied
        /// from the dBuV map. Each array's range is converted through the same function.
        /// </summary>
        private void ConvertToAm()
        {
            bool didx = false;
            bool didy = false;
            if (_adjustedAmplitudeDataHx_Units.Units != ValuesArray.Unit.A_m)
            {
                for (int i = 0; i < _adjustedAmplitudeDataHx_Units.Values.Length; i++)
                {
                    if (!_maskedOutProbeIndex.Contains(i))
                    {
                        _adjustedAmplitudeDataHx_Units.Values[i] = DBuV2Am(_adjustedAmplitudeDataHx_dBuV.Values[i]);
                    }
                }
                _adjustedAmplitudeDataHx_Units.MaxValue = DBuV2Am(_adjustedAmplitudeDataHx_dBuV.MaxValue);
                _adjustedAmplitudeDataHx_Units.MinValue = DBuV2Am(_adjustedAmplitudeDataHx_dBuV.MinValue);
                _adjustedAmplitudeDataHx_Units.Units = ValuesArray.Unit.A_m;
                didx = true;
            }

            if (_adjustedAmplitudeDataHy_Units.Units != ValuesArray.Unit.A_m)
            {
                for (int i = 0; i < _adjustedAmplitudeDataHy_Units.Values.Length; i++)
                {
                    if (!_maskedOutProbeIndex.Contains(i))
                    {
                        _adjustedAmplitudeDataHy_Units.Values[i] = DBuV2Am(_adjustedAmplitudeDataHy_dBuV.Values[i]);
                    }
                }
                _adjustedAmplitudeDataHy_Units.MaxValue = DBuV2Am(_adjustedAmplitudeDataHy_dBuV.MaxValue);
                _adjustedAmplitudeDataHy_Units.MinValue = DBuV2Am(_adjustedAmplitudeDataHy_dBuV.MinValue);
                _adjustedAmplitudeDataHy_Units.Units = ValuesArray.Unit.A_m;
                didy = true;
            }

            if (didx || didy)
            {
                // The overall display range is converted from the shared dBuV range and updated
                // when either axis was converted.
                _maxAdjustedAmplitudeDataValue_Units = DBuV2Am(_maxAdjustedAmplitudeDataValue_dBuV);
                _minAdjustedAmplitudeDataValue_Units = DBuV2Am(_minAdjustedAmplitudeDataValue_dBuV);
            }
        }

        /// <summary>
        /// Same pattern as ConvertToAm, converting each value to dBuA/m.
        /// </summary>
        private void ConvertTodBuAm()
        {
            bool didx = false;
            bool didy = false;
            if (_adjustedAmplitudeDataHx_Units.Units != ValuesArray.Unit.dBuA_m)
            {
                for (int i = 0; i < _adjustedAmplitudeDataHx_Units.Values.Length; i++)
                {
                    if (!_maskedOutProbeIndex.Contains(i))
                    {
                        _adjustedAmplitudeDataHx_Units.Values[i] = DBuV2dBuAm(_adjustedAmplitudeDataHx_dBuV.Values[i]);
                    }
                }
                _adjustedAmplitudeDataHx_Units.MaxValue = DBuV2dBuAm(_adjustedAmplitudeDataHx_dBuV.MaxValue);
                _adjustedAmplitudeDataHx_Units.MinValue = DBuV2dBuAm(_adjustedAmplitudeDataHx_dBuV.MinValue);
                _adjustedAmplitudeDataHx_Units.Units = ValuesArray.Unit.dBuA_m;
                didx = true;
            }

            if (_adjustedAmplitudeDataHy_Units.Units != ValuesArray.Unit.dBuA_m)
            {
                for (int i = 0; i < _adjustedAmplitudeDataHy_Units.Values.Length; i++)
                {
                    if (!_maskedOutProbeIndex.Contains(i))
                    {
                        _adjustedAmplitudeDataHy_Units.Values[i] = DBuV2dBuAm(_adjustedAmplitudeDataHy_dBuV.Values[i]);
                    }
                }
                _adjustedAmplitudeDataHy_Units.MaxValue = DBuV2dBuAm(_adjustedAmplitudeDataHy_dBuV.MaxValue);
                _adjustedAmplitudeDataHy_Units.MinValue = DBuV2dBuAm(_adjustedAmplitudeDataHy_dBuV.MinValue);
                _adjustedAmplitudeDataHy_Units.Units = ValuesArray.Unit.dBuA_m;
                didy = true;
            }

            if (didx || didy)
            {
                _maxAdjustedAmplitudeDataValue_Units = DBuV2dBuAm(_maxAdjustedAmplitudeDataValue_dBuV);
                _minAdjustedAmplitudeDataValue_Units = DBuV2dBuAm(_minAdjustedAmplitudeDataValue_dBuV);
            }
        }

        /// <summary>
        /// Same pattern again; dBuV needs no conversion, so values and ranges are copied straight
        /// across.
        /// </summary>
        private void ConvertTodBuV()
        {
            bool didx = false;
            bool didy = false;
            if (_adjustedAmplitudeDataHx_Units.Units != ValuesArray.Unit.dBuV)
            {
                for (int i = 0; i < _adjustedAmplitudeDataHx_Units.Values.Length; i++)
                {
                    if (!_maskedOutProbeIndex.Contains(i))
                    {
                        _adjustedAmplitudeDataHx_Units.Values[i] = _adjustedAmplitudeDataHx_dBuV.Values[i];
                    }
                }
                _adjustedAmplitudeDataHx_Units.MaxValue = _adjustedAmplitudeDataHx_dBuV.MaxValue;
                _adjustedAmplitudeDataHx_Units.MinValue = _adjustedAmplitudeDataHx_dBuV.MinValue;
                _adjustedAmplitudeDataHx_Units.Units = ValuesArray.Unit.dBuV;
                didx = true;
            }

            if (_adjustedAmplitudeDataHy_Units.Units != ValuesArray.Unit.dBuV)
            {
                for (int i = 0; i < _adjustedAmplitudeDataHy_Units.Values.Length; i++)
                {
                    if (!_maskedOutProbeIndex.Contains(i))
                    {
                        _adjustedAmplitudeDataHy_Units.Values[i] = _adjustedAmplitudeDataHy_dBuV.Values[i];
                    }
                }
                _adjustedAmplitudeDataHy_Units.MaxValue = _adjustedAmplitudeDataHy_dBuV.MaxValue;
                _adjustedAmplitudeDataHy_Units.MinValue = _adjustedAmplitudeDataHy_dBuV.MinValue;
                _adjustedAmplitudeDataHy_Units.Units = ValuesArray.Unit.dBuV;
                didy = true;
            }

            if (didx || didy)
            {
                _maxAdjustedAmplitudeDataValue_Units = _maxAdjustedAmplitudeDataValue_dBuV;
                _minAdjustedAmplitudeDataValue_Units = _minAdjustedAmplitudeDataValue_dBuV;
            }
        }

        /// <summary>
        /// Builds the near-field maps from the raw arrays. It assumes at least Rows * Columns
        /// entries per array. Any exception is logged and ends the step being run, and the results
        /// are still marked ready.
        /// </summary>
        private void AdjustedNearFieldData()
        {
            try
            {
                if (_recalculateNearFieldAmplitude)
                {
                    int rows = _scanner.Rows;
                    int columns = _scanner.Columns;
                    // LPF for amplitude data
                    _adjustedAmplitudeDataHx_dBuV.Values = new double[_amplitudeData.Length];
                    _adjustedAmplitudeDataHy_dBuV.Values = new double[_amplitudeData.Length];

                    for (int i = 0; i < rows; i++)
                    {
                        for (int j = 0; j < columns; j++)
                        {
                            int probes = 0;
                            double left = 0;
                            double right = 0;
                            double verUp = 0;
                            double verDown = 0;
                            double neighbour;

                            int index = (i * columns) + j;

                            // Averages the available direct neighbours in dBuV. A corner such as
                            // (0, 0) has only right and down, so probes is 2; an interior cell
                            // uses all 4.
                            if (j != 0)
                            {
                                left = ConvertMeasToInternalUnits(_amplitudeData[(index - 1)], index - 1);
                                probes++;
                            }
                            if (j != (columns - 1))
                            {
                                right = ConvertMeasToInternalUnits(_amplitudeData[(index + 1)], index + 1);
                                probes++;
                            }
                            if (i != 0)
                            {
                                verUp = ConvertMeasToInternalUnits(_amplitudeData[(index - columns)], index - columns);
                                probes++;
                            }
                            if (i != (rows - 1))
                            {
                                verDown = ConvertMeasToInternalUnits(_amplitudeData[(index + columns)], index + columns);
                                probes++;
                            }

                            neighbour = (left + right + verUp + verDown) / probes;

                            double value = ConvertMeasToInternalUnits(_amplitudeData[index], index);

                            // Checkerboard split: at (0,0) and (1,1) the probe's own value is Hx
                            // and the neighbour average fills Hy, while at (0,1) and (1,0) the
                            // roles swap. Each cell therefore has one measured and one
                            // interpolated component.
                            if (i % 2 == 0)  // even row
                            {
                                if (j % 2 == 0) // even column
                                {
                                    _adjustedAmplitudeDataHx_dBuV.Values[index] = value;
                                    _adjustedAmplitudeDataHy_dBuV.Values[index] = neighbour;
                                }
                                else // odd column
                                {
                                    _adjustedAmplitudeDataHx_dBuV.Values[index] = neighbour;
                                    _adjustedAmplitudeDataHy_dBuV.Values[index] = value;
                                }
                            }
                            else // odd row
                            {
                                if (j % 2 == 0) // even column
                                {
                                    _adjustedAmplitudeDataHx_dBuV.Values[index] = neighbour;
                                    _adjustedAmplitudeDataHy_dBuV.Values[index] = value;
                                }
                                else // odd column
                                {
                                    _adjustedAmplitudeDataHx_dBuV.Values[index] = value;
                                    _adjustedAmplitudeDataHy_dBuV.Values[index] = neighbour;
                                }
                            }
                        }
                    }

                    // Both maps are low-pass filtered over the full grid, masked cells included,
                    // before masking replaces those cells.
                    TwoD_FFT fft = new TwoD_FFT(_amplitudeFFTFilterFreq);
                    fft.LowPassFilter(ref _adjustedAmplitudeDataHx_dBuV.Values, rows, columns);
                    fft.LowPassFilter(ref _adjustedAmplitudeDataHy_dBuV.Values, rows, columns);

                    // Sentinels that any real value replaces. If every probe is masked they remain
                    // as the range.
                    _maxAdjustedAmplitudeDataValue_dBuV = -10000;
                    _minAdjustedAmplitudeDataValue_dBuV = 10000;
                    _adjustedAmplitudeDataHx_dBuV.MaxValue = -10000;
                    _adjustedAmplitudeDataHx_dBuV.MinValue = 10000;
                    _adjustedAmplitudeDataHy_dBuV.MaxValue = -10000;
                    _adjustedAmplitudeDataHy_dBuV.MinValue = 10000;
                    for (int i = 0; i < rows; i++)
                    {
                        for (int j = 0; j < columns; j++)
                        {
                            int index = (i * columns) + j;
                            if (!_maskedOutProbeIndex.Contains(index))
                            {
                                if (_minAdjustedAmplitudeDataValue_dBuV > _adjustedAmplitudeDataHx_dBuV.Values[index])
                                {
                                    _minAdjustedAmplitudeDataValue_dBuV = _adjustedAmplitudeDataHx_dBuV.Values[index];
                                }
                                if (_maxAdjustedAmplitudeDataValue_dBuV < _adjustedAmplitudeDataHx_dBuV.Values[index])
                                {
                                    _maxAdjustedAmplitudeDataValue_dBuV = _adjustedAmplitudeDataHx_dBuV.Values[index];
                                }
                                if (_minAdjustedAmplitudeDataValue_dBuV > _adjustedAmplitudeDataHy_dBuV.Values[index])
                                {
                                    _minAdjustedAmplitudeDataValue_dBuV = _adjustedAmplitudeDataHy_dBuV.Values[index];
                                }
                                if (_maxAdjustedAmplitudeDataValue_dBuV < _adjustedAmplitudeDataHy_dBuV.Values[index])
                                {
                                    _maxAdjustedAmplitudeDataValue_dBuV = _adjustedAmplitudeDataHy_dBuV.Values[index];
                                }
                            }
                        }
                    }

                    // Hx and Hy share one combined range, so both maps are plotted on the same
                    // scale.
                    _adjustedAmplitudeDataHx_dBuV.MaxValue = _maxAdjustedAmplitudeDataValue_dBuV;
                    _adjustedAmplitudeDataHx_dBuV.MinValue = _minAdjustedAmplitudeDataValue_dBuV;
                    _adjustedAmplitudeDataHy_dBuV.MaxValue = _maxAdjustedAmplitudeDataValue_dBuV;
                    _adjustedAmplitudeDataHy_dBuV.MinValue = _minAdjustedAmplitudeDataValue_dBuV;

                    // Masking happens after the filter and range scan, so masked cells neither
                    // distort the range nor reach the far field. PrepareForFarField turns NO_VALUE
                    // into zero amplitude.
                    for (int i = 0; i < rows; i++)
                    {
                        for (int j = 0; j < columns; j++)
                        {
                            int index = (i * columns) + j;
                            if (_maskedOutProbeIndex.Contains(index))
                            {
                                _adjustedAmplitudeDataHx_dBuV.Values[index] = ScanValues.NO_VALUE;
                                _adjustedAmplitudeDataHy_dBuV.Values[index] = ScanValues.NO_VALUE;
                            }
                        }
                    }

                    //  Now duplicate the dBuV data into the Units data
                    _adjustedAmplitudeDataHx_Units.Values = new double[_adjustedAmplitudeDataHx_dBuV.Values.Length];
                    for (int i = 0; i < _adjustedAmplitudeDataHx_Units.Values.Length; i++)
                    {
                        _adjustedAmplitudeDataHx_Units.Values[i] = _adjustedAmplitudeDataHx_dBuV.Values[i];
                    }
                    // The display copy inherits the dBuV unit tag, so the following ConvertUnits
                    // call rewrites it whenever the display unit is not dBuV.
                    _adjustedAmplitudeDataHx_Units.Units = _adjustedAmplitudeDataHx_dBuV.Units;
                    _adjustedAmplitudeDataHx_Units.MinValue = _adjustedAmplitudeDataHx_dBuV.MinValue;
                    _adjustedAmplitudeDataHx_Units.MaxValue = _adjustedAmplitudeDataHx_dBuV.MaxValue;

                    _adjustedAmplitudeDataHy_Units.Values = new double[_adjustedAmplitudeDataHy_dBuV.Values.Length];
                    for (int i = 0; i < _adjustedAmplitudeDataHy_Units.Values.Length; i++)
                    {
                        _adjustedAmplitudeDataHy_Units.Values[i] = _adjustedAmplitudeDataHy_dBuV.Values[i];
                    }
                    _adjustedAmplitudeDataHy_Units.Units = _adjustedAmplitudeDataHy_dBuV.Units;
                    _adjustedAmplitudeDataHy_Units.MinValue = _adjustedAmplitudeDataHy_dBuV.MinValue;
                    _adjustedAmplitudeDataHy_Units.MaxValue = _adjustedAmplitudeDataHy_dBuV.MaxValue;

                    ConvertUnits();

                    _recalculateNearFieldAmplitude = false;
                }


                // The phase maps use the same checkerboard as the amplitude, but the neighbour
                // phase is a vector average weighted by each neighbour's reference level.
                if (_recalculateNearFieldPhase)
                {
                    int rows = _scanner.Rows;
                    int columns = _scanner.Columns;

                    _maxAdjustedPhaseDataValueHx_Degrees = -10000;
                    _minAdjustedPhaseDataValueHx_Degrees = 10000;
                    _maxAdjustedPhaseDataValueHy_Degrees = -10000;
                    _minAdjustedPhaseDataValueHy_Degrees = 10000;
                    _adjustedPhaseDataHx_Degrees.MaxValue = -10000;
                    _adjustedPhaseDataHx_Degrees.MinValue = 10000;
                    _adjustedPhaseDataHy_Degrees.MaxValue = -10000;
                    _adjustedPhaseDataHy_Degrees.MinValue = 10000;

                    // Calculate Reference in dBm
                    double[] reference_dBm = new double[_phase90Data.Length];

                    // calculate phase in degrees
                    double[] phase_deg = new double[_phase00Data.Length];

                    // Plain copies of the raw phase readings, used only to fill phase_deg below.
                    ushort[] adjusted00Measurements = new ushort[_phase00Data.Length];
                    ushort[] adjusted90Measurements = new ushort[_phase90Data.Length];
                    for (int i = 0; i < rows; i++)
                    {
                        for (int j = 0; j < columns; j++)
                        {
                            adjusted00Measurements[i * columns + j] = _phase00Data[i * columns + j];
                            adjusted90Measurements[i * columns + j] = _phase90Data[i * columns + j];
                        }
                    }

                    for (int i = 0; i < rows; i++)
                    {
                        for (int j = 0; j < columns; j++)
                        {
                            int index = (i * columns) + j;

                            // Per-probe reference level and phase for the whole grid are computed
                            // first, because each cell's interpolation needs its neighbours'
                            // values.
                            reference_dBm[index] = ConvertRefToInternalUnits(_referenceAmplitudeData[index], index);
                            phase_deg[index] = ConvertToDegrees(adjusted00Measurements[index], adjusted90Measurements[index], _referenceAmplitudeData[index], index);
                        }
                    }

                    _adjustedPhaseDataHx_Degrees.Values = new double[_phase90Data.Length];
                    _adjustedPhaseDataHy_Degrees.Values = new double[_phase00Data.Length];

                    for (int i = 0; i < rows; i++)
                    {
                        for (int j = 0; j < columns; j++)
                        {
                            int index = (i * columns) + j;

                            // A missing neighbour at the grid edge gets angle 0 and level 0, so it
                            // adds nothing to the vector sum.
                            double leftDegree = (j == 0) ? 0 : phase_deg[index - 1];
                            double rightDegree = (j == (columns - 1)) ? 0 : phase_deg[index + 1];
                            double upDegree = (i == 0) ? 0 : phase_deg[index - columns];
                            double downDegree = (i == (rows - 1)) ? 0 : phase_deg[index + columns];

                            double leftPower = (j == 0) ? 0 : reference_dBm[index - 1];
                            double rightPower = (j == (columns - 1)) ? 0 : reference_dBm[index + 1];
                            double upPower = (i == 0) ? 0 : reference_dBm[index - columns];
                            double downPower = (i == (rows - 1)) ? 0 : reference_dBm[index + columns];

                            double leftAngleRadians = DegreesToRadians(leftDegree);
                            double rightAngleRadians = DegreesToRadians(rightDegree);
                            double upAngleRadians = DegreesToRadians(upDegree);
                            double downAngleRadians = DegreesToRadians(downDegree);

                            //assume adequate signal level
                            Complex vh1 = Complex.FromPolarCoordinates(Math.Abs(leftPower), leftAngleRadians);
                            Complex vh2 = Complex.FromPolarCoordinates(Math.Abs(rightPower), rightAngleRadians);
                            Complex vv1 = Complex.FromPolarCoordinates(Math.Abs(upPower), upAngleRadians);
                            Complex vv2 = Complex.FromPolarCoordinates(Math.Abs(downPower), downAngleRadians);

                            // Neighbours whose level is exactly 0 are not counted, whether at an
                            // edge or measured as 0. Dividing by the count rescales the sum
                            // without changing its phase.
                            int neighboursNum = 4;
                            if (leftPower == 0) --neighboursNum;
                            if (rightPower == 0) --neighboursNum;
                            if (upPower == 0) --neighboursNum;
                            if (downPower == 0) --neighboursNum;

                            // Vector averaging keeps a wrapped phase intact. Neighbours at 170 and
                            // -170 degrees with equal level average to ±180 degrees, while a plain
                            // arithmetic mean would give 0.
                            Complex total = (vh1 + vh2 + vv1 + vv2) / neighboursNum;

                            double neighbour = RadiansToDegrees(total.Phase);
                            // The same conversion as phase_deg[index], applied to the raw readings
                            // again.
                            double value = ConvertToDegrees(_phase00Data[index], _phase90Data[index], _referenceAmplitudeData[index], index);

                            if (i % 2 == 0)  // even row
                            {
                                if (j % 2 == 0) // even column
                                {
                                    _adjustedPhaseDataHx_Degrees.Values[index] = value;
                                    _adjustedPhaseDataHy_Degrees.Values[index] = neighbour;
                                }
                                else // odd column
                                {
                                    _adjustedPhaseDataHx_Degrees.Values[index] = neighbour;
                                    _adjustedPhaseDataHy_Degrees.Values[index] = value;
                                }
                            }
                            else // odd row
                            {
                                if (j % 2 == 0) // even column
                                {
                                    _adjustedPhaseDataHx_Degrees.Values[index] = neighbour;
                                    _adjustedPhaseDataHy_Degrees.Values[index] = value;
                                }
                                else // odd column
                                {
                                    _adjustedPhaseDataHx_Degrees.Values[index] = value;
                                    _adjustedPhaseDataHy_Degrees.Values[index] = neighbour;
                                }
                            }
                        }
                    }

                    // Sign-smoothing pass over each map. A cell's sign is flipped when it
                    // disagrees with every neighbour present. The pass works in place in row
                    // order, so up and left already hold this pass's results.
                    for (int i = 0; i < rows; i++)
                    {
                        for (int j = 0; j < columns; j++)
                        {
                            int index = (i * columns) + j;

                            // NaN marks a neighbour beyond the grid edge; the IsNaN checks treat
                            // it as agreeing with the flip.
                            double up = (i == 0) ? Double.NaN : _adjustedPhaseDataHx_Degrees.Values[index - columns];
                            double left = (j == 0) ? Double.NaN : _adjustedPhaseDataHx_Degrees.Values[index - 1];
                            double curr = (j == 0) ? Double.NaN : _adjustedPhaseDataHx_Degrees.Values[index];
                            double right = (j == (columns - 1)) ? Double.NaN : _adjustedPhaseDataHx_Degrees.Values[index + 1];
                            double down = (i == (rows - 1)) ? Double.NaN : _adjustedPhaseDataHx_Degrees.Values[index + columns];

                            // Example: a cell at 120 whose neighbours are all negative becomes
                            // -120. A cell at -120 whose neighbours are all positive becomes 120.
                            if ((Double.IsNaN(up) || up < 0) && (Double.IsNaN(left) || left < 0) && (Double.IsNaN(right) || right < 0) && (Double.IsNaN(down) || down < 0) && curr > 0)
                            {
                                _adjustedPhaseDataHx_Degrees.Values[index] *= -1;
                            }

                            if ((Double.IsNaN(up) || up > 0) && (Double.IsNaN(left) || left > 0) && (Double.IsNaN(right) || right > 0) && (Double.IsNaN(down) || down > 0) && curr < 0)
                            {
                                _adjustedPhaseDataHx_Degrees.Values[index] *= -1;
                            }

                            up = (i == 0) ? Double.NaN : _adjustedPhaseDataHy_Degrees.Values[index - columns];
                            left = (j == 0) ? Double.NaN : _adjustedPhaseDataHy_Degrees.Values[index - 1];
                            curr = (j == 0) ? Double.NaN : _adjustedPhaseDataHy_Degrees.Values[index];
                            right = (j == (columns - 1)) ? Double.NaN : _adjustedPhaseDataHy_Degrees.Values[index + 1];
                            down = (i == (rows - 1)) ? Double.NaN : _adjustedPhaseDataHy_Degrees.Values[index + columns];

                            if ((Double.IsNaN(up) || up < 0) && (Double.IsNaN(left) || left < 0) && (Double.IsNaN(right) || right < 0) && (Double.IsNaN(down) || down < 0) && curr > 0)
                            {
                                _adjustedPhaseDataHy_Degrees.Values[index] *= -1;
                            }

                            if ((Double.IsNaN(up) || up > 0) && (Double.IsNaN(left) || left > 0) && (Double.IsNaN(right) || right > 0) && (Double.IsNaN(down) || down > 0) && curr < 0)
                            {
                                _adjustedPhaseDataHy_Degrees.Values[index] *= -1;
                            }
                        }
                    }

                    // Displayed phase always uses a fixed ±180 degree scale instead of the
                    // measured extremes.
                    _maxAdjustedPhaseDataValueHx_Degrees = 180;
                    _minAdjustedPhaseDataValueHx_Degrees = -180;
                    _maxAdjustedPhaseDataValueHy_Degrees = 180;
                    _minAdjustedPhaseDataValueHy_Degrees = -180;

                    _adjustedPhaseDataHx_Degrees.MaxValue = _maxAdjustedPhaseDataValueHx_Degrees;
                    _adjustedPhaseDataHx_Degrees.MinValue = _minAdjustedPhaseDataValueHx_Degrees;
                    _adjustedPhaseDataHy_Degrees.MaxValue = _maxAdjustedPhaseDataValueHy_Degrees;
                    _adjustedPhaseDataHy_Degrees.MinValue = _minAdjustedPhaseDataValueHy_Degrees;

                    _recalculateNearFieldPhase = false;
                }
            }
            catch (Exception ex)
            {
                Trace.Log("DaqScanRsults AdjustedNearFieldData - " + ex.Message, Trace.TraceLevel.RELEASE, true);
            }
            // Set after the try block, so a run that threw still counts as ready and is not
            // retried until the filter frequency changes.
            _nearFieldResultsReady = true;
        }

        /// <summary>
        /// Runs on the worker thread. A difference node computes both children and subtracts their
        /// patterns. A root with an open session transforms its own near field; with a zero handle
        /// nothing is computed, though the completion handler still marks results ready.
        /// </summary>
        private void GetFarFieldData()
        {
            if (_a != null && _b != null)
            {
                _a.GetFarFieldData();
                _b.GetFarFieldData();

                // These child properties call each child's RefreshFarField, which may start that
                // child's own background run while its arrays are read here.
                _theta = _a.ThetaCoordinate;
                _phi = _a.PhiCoordinate;
                _Di_dB = _a.CombinedLinear - _b.CombinedLinear;
                _Di_theta_dB = _a.ThetaAmplitude - _b.ThetaAmplitude;
                _Di_phi_dB = _a.PhiAmplitude - _b.PhiAmplitude;
                _Di_rhcp_dB = _a.RHCP - _b.RHCP;
                _Di_lhcp_dB = _a.LHCP - _b.LHCP;
                _AR = _a.AxialRatio - _b.AxialRatio;
                _gamma = _a.Gamma - _b.Gamma;
                _handness = _a.Handness - _b.Handness;
            }
            else if (_farFieldHandle != 0)
            {
                try
                {
                    // Refreshes the A/m and radian inputs from the current dBuV and degree maps
                    // before the session is configured.
                    PrepareForFarField();

                    // Set the scan configuration
                    Scanner scanner = new Scanner(_scannerType);
                    ushort columns = (ushort)scanner.Columns;
                    ushort rows = (ushort)scanner.Rows;
                    float xspace = scanner.XSpacing;
                    float yspace = scanner.YSpacing;
                    // With the separation-unit enum at 0 the value is used as is. Otherwise it is
                    // multiplied by 25.4, so 10 becomes 254.
                    float separation = (Int32)(_separationUnit) == 0 ? _separationValue : _separationValue * 25.4f;
                    // Session geometry must be set before SetNearField and GetFarField use the
                    // same handle.
                    FarField.FarField.SetSessionInfo(_farFieldTransformationType, _farFieldHandle, columns, rows, xspace, yspace, separation);

                    // Set the desired frequency for measurement.
                    FarField.FarField.SetNearField(_farFieldTransformationType, _farFieldHandle, _frequency, in _hx_amplitude, in _hy_amplitude, in _hx_phase, in _hy_phase);

                    // Calculate the far-field from the near-field data
                    FarField.FarField.GetFarField(_farFieldTransformationType, _farFieldHandle, _Ntheta, _Nphi,
                        ref _Di_dB, ref _Di_theta_dB, ref _Di_phi_dB,
                        ref _Di_rhcp_dB, ref _Di_lhcp_dB, ref _AR, ref _gamma,
                        ref _handness, ref _theta, ref _phi, ref _TRP_dBm);

                    // Gain, realized gain, EIRP and the efficiencies are derived from the pattern
                    // and TRP just computed, together with the current Pin and S11.
                    GetFarFieldParameters();
                }
                catch (Exception ex)
                {
                    Trace.Log("DaqScanRsults GetFarFieldData - " + ex.Message, Trace.TraceLevel.RELEASE, true);
                }
            }
        }

        /// <summary>
        /// Recomputes gain, EIRP and efficiency from the stored pattern, TRP, Pin and S11 without
        /// repeating the transformation. A difference node recurses into its children; a root with
        /// a zero handle does nothing.
        /// </summary>
        private void GetFarFieldParameters()
        {
            if (_a != null && _b != null)
            {
                _a.GetFarFieldParameters();
                _b.GetFarFieldParameters();
            }
            else if (_farFieldHandle != 0)
            {
                FarField.FarField.GetFarFieldParameters(_farFieldTransformationType, _farFieldHandle, _Ntheta, _Nphi, _Pin_dBm, _S11_dB, _TRP_dBm,
                        in _Di_dB, ref _gain_dB, ref _realized_gain_dB, ref _eirp_dBm, ref _antenna_efficiency, ref _radiation_efficiency);
            }
        }

        /// <summary>
        /// Builds the transformation inputs from the master dBuV maps, so the display unit never
        /// affects the far field. Masked cells become zero amplitude, and every phase is converted
        /// to radians.
        /// </summary>
        private void PrepareForFarField()
        {
            _hx_amplitude.Values = new double[_adjustedAmplitudeDataHx_dBuV.Values.Length];
            _hy_amplitude.Values = new double[_adjustedAmplitudeDataHy_dBuV.Values.Length];
            for (int i = 0; i < _adjustedAmplitudeDataHx_dBuV.Values.Length; i++)
            {
                // NO_VALUE marks a masked probe; passing 0 leaves it out of the transformation
                // instead of converting the marker value.
                if (_adjustedAmplitudeDataHx_dBuV.Values[i] == ScanValues.NO_VALUE)
                {
                    _hx_amplitude.Values[i] = 0;
                }
                else
                {
                    _hx_amplitude.Values[i] = DBuV2Am(_adjustedAmplitudeDataHx_dBuV.Values[i]);
                }
            }
            for (int i = 0; i < _adjustedAmplitudeDataHy_dBuV.Values.Length; i++)
            {
                if (_adjustedAmplitudeDataHy_dBuV.Values[i] == ScanValues.NO_VALUE)
                {
                    _hy_amplitude.Values[i] = 0;
                }
                else
                {
                    _hy_amplitude.Values[i] = DBuV2Am(_adjustedAmplitudeDataHy_dBuV.Values[i]);
                }

            }
            _hx_phase.Values = new double[_adjustedPhaseDataHx_Degrees.Values.Length];
            _hy_phase.Values = new double[_adjustedPhaseDataHy_Degrees.Values.Length];
            for (int i = 0; i < _adjustedPhaseDataHx_Degrees.Values.Length; i++)
            {
                _hx_phase.Values[i] = DegreesToRadians(_adjustedPhaseDataHx_Degrees.Values[i]);
            }
            for (int i = 0; i < _adjustedPhaseDataHy_Degrees.Values.Length; i++)
            {
                _hy_phase.Values[i] = DegreesToRadians(_adjustedPhaseDataHy_Degrees.Values[i]);
            }
        }
    }
}
