/*
 * Holds one named, typed value whose source can be project settings, scan settings or scan
 * results, plus flags for whether results update it, which kind of result it carries, and an
 * optional linked parameter. Stored text becomes a parameter through CreateParameter. It turns a
 * type name into a ParamTypeDef, parses the text with the static Parse helpers and calls the
 * constructor; the ToString overloads write arrays back in the formats those helpers read. The
 * constructor derives the result kind from the name and type once. ValidateParameterValueType
 * later coerces a loosely typed value, such as the int that CreateParameter stores for a short,
 * into the CLR type the ParamType expects.
 */
namespace Shared
{
    using System;

    /// <summary>
    /// The value is held as an object, so nothing in the class itself ties its runtime type to
    /// ParamType; the helpers below and the callers keep the two in step. AddResult and
    /// ParamInternal can only be set by the constructors.
    /// </summary>
    public class Parameter
    {
        /// <summary>
        /// CreateParameter looks these members up by name with a case-sensitive match. Renaming one
        /// stops older text that uses the old name from matching, and that text then gives no
        /// parameter at all.
        /// </summary>
        public enum ParamTypeDef
        {
            /// <summary>
            /// CreateParameter returns null for None, and the copy constructor copies no value for
            /// it, because neither switch has a case for it.
            /// </summary>
            None,
            Enum,
            Bool,
            Byte,
            Short,
            Long,
            Integer,
            Float,
            Double,
            String,
            ByteArray,
            UShortArray,
            LongArray,
            FloatArray,
            DoubleArray,
            CellArray,
            TraceResults,
            ProbeLocation,
            ProbeLocationList
        };
        /// <summary>
        /// Chosen only by SetResultType during construction, from the parameter's name and type;
        /// there is no setter.
        /// </summary>
        public enum AddResultType
        {
            None,
            TraceResults,
            DaqScanResults,
            S11Results,
            PMResults
        };
        /// <summary>
        /// The first constructor starts every parameter at None and the copy constructor carries
        /// the source's choice over; otherwise only the ParamValueSource setter changes it.
        /// </summary>
        public enum ParamValueSourceType
        {
            None,
            ProjectSettings,
            ScanSttings,
            ScanResults
        }

        //DO NOT CHANGE THESE STRING - TO PREVENT PROBLEMS IN RESTORING THE PROJECT SETTINGS
        public const string InstrumentID                = @"InstrumentID";
        /// <summary>
        /// SetResultType compares names with the string == operator, which is an ordinal,
        /// case-sensitive comparison, so only the exact spelling of these values matches.
        /// </summary>
        public const string CellList                    = @"CellList";
        public const string CellPropertiesList          = @"CellPropertiesList";
        public const string OPCValue                    = @"OPCValue";
        public const string SignalFrequencyCW           = @"SignalFrequencyCW";
        public const string SignalAmplitude             = @"SignalAmplitude";
        public const string TimePerCell                 = @"TimePerCell";
        public const string PreamplifierState           = @"PreamplifierState";
        public const string AttenuationValue            = @"AttenuationValue";
        public const string CenterFrequency             = @"CenterFrequency";
        public const string ReferenceLevel              = @"ReferenceLevel";
        public const string Span                        = @"Span";
        public const string RBW                         = @"RBW";
        public const string IFBandwidth                 = @"IFBandwidth";
        public const string SweepPoints                 = @"SweepPoints";
        public const string SweepTime                   = @"SweepTime";
        public const string ProbesList                  = @"ProbesList";
        public const string ProbeLocation               = @"ProbeLocation";
        public const string TraceIndex                  = @"TraceIndex";
        public const string Data                        = @"Data";
        public const string ExcludeCellList             = @"ExcludeCellList";
        public const string SourcePowerEnable           = @"SourcePowerEnable";
        public const string SourcePowerIn               = @"SourcePowerIn";
        public const string SourcePowerReturnLoss       = @"SourcePowerReturnLoss";
        public const string SetFrequency                = @"SetFrequency";
        public const string SetRefAntenna               = @"SetRefAntenna";
        public const string StoreData                   = @"StoreData";
        public const string RepeatTimes                 = @"RepeatTimes";
        /// <summary>
        /// SetResultType maps this name to AddResultType.DaqScanResults, unless the type is
        /// TraceResults.
        /// </summary>
        public const string FullScanMeasurements        = @"FullScanMeasurements";
        public const string ScannerType                 = @"ScannerType";
        public const string SeparationUnit              = @"SeparationUnit";
        public const string SeparationValue             = @"SeparationValue";
        public const string FrequencyList               = @"FrequencyList";
        public const string VNABandWidth                = @"VNABandWidth";
        public const string VNAOutputPower              = @"VNAOutputPower";
        public const string PowerProfileValuesList      = @"PowerProfileValuesList";
        public const string UsePowerProfile             = @"UsePowerProfile";
        public const string MeasuredPower               = @"MeasuredPower";
        public const string PowerProfileApplyToDataList = @"PowerProfileApplyToDataList";
        public const string MaskSelection               = @"MaskSelection";
        public const string PRADFrequencyList           = @"PRADFrequencyList";
        public const string PRADApplyToDataList         = @"PRADApplyToDataList";
        public const string SweepS11Value               = @"SweepS11Value";
        /// <summary>
        /// SetResultType maps this name to AddResultType.S11Results, unless the type is
        /// TraceResults.
        /// </summary>
        public const string S11S11Value                 = @"S11S11Value";
        /// <summary>
        /// SetResultType maps this name to AddResultType.PMResults whatever the parameter's type.
        /// </summary>
        public const string PowerMeterMeasuredResult    = @"PowerMeterMeasuredResult";
        public const string PeakHold                    = @"PeakHold";
        public const string DCCoupledMode               = @"DCCoupledMode";
        public const string ReplaceData                 = @"ReplaceData";
        public const string ConterolLevel               = @"ConterolLevel";
        public const string StartFrequency              = @"StartFrequency";
        public const string EndFrequency                = @"EndFrequency";
        public const string MeasurePeaks                = @"MeasurePeaks";
        public const string NumberOfPeaks               = @"NumberOfPeaks";
        public const string TrackingGenerationOn        = @"TrackingGenerationOn";
        public const string AmplificationSetting        = @"AmplificationSetting";
        public const string AmplificationValue          = @"AmplificationValue";
        public const string AttenuatorSetting           = @"AttenuatorSetting";
        public const string AttenuatorValue             = @"AttenuatorValue";
        public const string InterleavedScan             = @"InterleavedScan";

        /// <summary>
        /// Decides which CLR type _value is expected to have, and which branch the copy
        /// constructor, CreateParameter and ValidateParameterValueType take.
        /// </summary>
        private ParamTypeDef _type;
        private string _name;

        /// <summary>
        /// Boxed value whose runtime type should match _type, for example a bool for Bool or a
        /// float[] for FloatArray; for the array types a mismatch makes the casts in the copy
        /// constructor throw.
        /// </summary>
        private object _value;
        private ParamValueSourceType _valueSource;
        private bool _updateWithResults;
        private AddResultType _addResultType;
        /// <summary>
        /// Readonly, so only the constructors can set it; the first constructor takes it from its
        /// optional argument, which defaults to false.
        /// </summary>
        private readonly bool _internal;

        /// <summary>
        /// The first constructor leaves it null; the copy constructor shares the same linked object
        /// rather than copying it.
        /// </summary>
        private Parameter _linkParameter;

        public string ParamName
        {
            get {return _name;}
            set {_name = value;}
        }
        public ParamTypeDef ParamType
        {
            get { return _type; }
            set { _type = value; }
        }
        /// <summary>
        /// The setter takes any object without checking it against ParamType;
        /// ValidateParameterValueType is the step that converts it.
        /// </summary>
        public object ParamValue
        {
            get { return _value; }
            set { _value = value; }
        }
        public ParamValueSourceType ParamValueSource 
        {
            get {return _valueSource;}
            set {_valueSource = value;}
        }
        public bool UpdateWithResults
        {
            get { return _updateWithResults; }
            set { _updateWithResults = value; }
        }
        /// <summary>
        /// Computed once in the constructor; setting ParamName or ParamType afterwards does not
        /// change it.
        /// </summary>
        public AddResultType AddResult
        {
            get { return _addResultType; }
        }
        public bool ParamInternal
        {
            get { return _internal; }
        }
        public Parameter LinkParameter
        {
            get { return _linkParameter; }
            set { _linkParameter = value; }
        }

        /// <summary>
        /// Stores the value exactly as given, with no copy and no check against the type.
        /// </summary>
        public Parameter(string name, ParamTypeDef type, object value, bool paramInternal = false)
        {
            _name                               = name;
            _type                               = type;
            _value                              = value;
            _valueSource                        = ParamValueSourceType.None;
            _updateWithResults                  = false;
            // Reset to None first because SetResultType only assigns on a match, so any name and
            // type it does not recognise keeps None.
            _addResultType                      = AddResultType.None;
            // Must run after the name and type are set, because the result type is chosen from
            // them.
            SetResultType();
            _internal                           = paramInternal;
            _linkParameter                      = null;
        }

        /// <summary>
        /// Copy constructor: every field but the value is taken over as is, including the linked
        /// parameter, which stays shared by reference.
        /// </summary>
        public Parameter(Parameter p)
        {
            _name                   = p._name;
            _type                   = p._type;
            _internal               = p._internal;
            _valueSource            = p._valueSource;
            _updateWithResults      = p._updateWithResults;
            _addResultType          = p._addResultType;
            _linkParameter          = p._linkParameter;
            
            // Only a non-null source value is copied; when it is null the copy keeps the default
            // null for every type.
            if (p._value != null)
            {
                // A type with no case here, such as None, leaves the copy's value null even when
                // the source has one.
                switch (_type)
                {
                    // Values of these reference types are not copied at all, so the new parameter
                    // has a null value and does not share the source object.
                    case ParamTypeDef.CellArray:
                    case ParamTypeDef.TraceResults:
                    case ParamTypeDef.ProbeLocation:
                    case ParamTypeDef.ProbeLocationList:
                        return;
                    case ParamTypeDef.Enum:
                    case ParamTypeDef.Bool:
                    case ParamTypeDef.Byte:
                    case ParamTypeDef.Short:
                    case ParamTypeDef.Long:
                    case ParamTypeDef.Integer:
                    case ParamTypeDef.Float:
                    case ParamTypeDef.Double:
                    case ParamTypeDef.String:
                    {
                        // Boxed numbers, bools and strings cannot be changed in place, so sharing
                        // the same reference behaves like a copy.
                        _value = p._value;
                        return;
                    }
                    // Array types get a fresh array of the same length so that editing one
                    // parameter's array never shows up in the other.
                    case ParamTypeDef.ByteArray:
                    {
                        // The stored value must really be a byte[]; any other object makes this
                        // cast throw out of the constructor. The same holds for each array case
                        // below.
                        byte[] b                    = new byte[((byte[])p._value).Length];
                        Array.Copy((byte[])p._value, b, b.Length);
                        _value                      = b;
                        return;
                    }
                    case ParamTypeDef.UShortArray:
                    {
                        ushort[] b                 = new ushort[((ushort[])p._value).Length];
                        Array.Copy((ushort[])p._value, b, b.Length);
                        _value                      = b;
                        return;
                    }
                    case ParamTypeDef.LongArray:
                    {
                        long[] b                   = new long[((long[])p._value).Length];
                        Array.Copy((long[])p._value, b, b.Length);
                        _value                      = b;
                        return;
                    }
                    case ParamTypeDef.FloatArray:
                    {
                        float[] b                  = new float[((float[])p._value).Length];
                        Array.Copy((float[])p._value, b, b.Length);
                        _value                      = b;
                        return;
                    }
                    case ParamTypeDef.DoubleArray:
                    {
                        double[] b                 = new double[((double[])p._value).Length];
                        Array.Copy((double[])p._value, b, b.Length);
                        _value                      = b;
                        return;
                    }
                }
            }
        }

        //add all result types here!
        private void SetResultType()
        {
            // These tests are not exclusive, so a later match overwrites an earlier one. A
            // parameter named FullScanMeasurements or S11S11Value whose type is TraceResults ends
            // up with TraceResults, because the type test at the end runs after them.
            if (_name == FullScanMeasurements)
                _addResultType = AddResultType.DaqScanResults;

            if (_name == S11S11Value)
                _addResultType = AddResultType.S11Results;

            // The early return keeps this name as PMResults even when the type is also
            // TraceResults.
            if (_name == PowerMeterMeasuredResult)
            {
                _addResultType = AddResultType.PMResults;
                return;
            }

            // Any other name with type TraceResults gets TraceResults; every remaining combination
            // keeps the None set in the constructor.
            if(_type == ParamTypeDef.TraceResults)
                _addResultType = AddResultType.TraceResults;

        }

        /// <summary>
        /// Parses a delimited list of bytes into a new array; an entry that does not parse becomes
        /// 0 and is logged, so the array length always equals the number of pieces.
        /// </summary>
        public static void ParseByteArray(string str, ref byte[] result)
        {
            // Comma, period and colon all separate entries, so "1,2:3.4" gives four bytes, 1, 2, 3
            // and 4.
            char[] delimiterChars = { ',', '.', ':' };

            //eleminate some comon delimiters  **************
            str = str.Replace('\n', ' ');
            str = str.Replace('\t', ' ');
            str = str.Replace('\r', ' ');

            // An empty string leaves the caller's array untouched instead of producing an array
            // with one failed entry.
            if (str.Length > 0)
            {
                //break the string into small ones
                string[] stringArray = str.Split(delimiterChars);
                // The caller's array is replaced, not filled, so its old contents and length are
                // dropped. Every piece gets an entry, empty pieces included, so "1,,2" gives 1, 0,
                // 2 and "1,2," gives 1, 2, 0.
                result = new byte[stringArray.Length];
                int count = 0;

                foreach (string item in stringArray)
                {
                    // Trimming only spaces is enough because newlines, tabs and carriage returns
                    // were turned into spaces above. Spaces inside a piece remain, so "1 2" is one
                    // piece that fails and becomes 0.
                    string strItem = item.Trim(new char[] { ' ' });
                    try
                    {
                        // A number outside 0 to 255, such as 300 or -1, throws from byte.Parse and
                        // is stored as 0 like any other failure.
                        byte byteValue = byte.Parse(strItem);
                        result[count] = byteValue;
                    }
                    catch (Exception e)
                    {
                        result[count] = 0;
                        // The logged text is the piece as it was before trimming.
                        Trace.Log(@"Error parsing byte-array value " + item + ", " + e.Message, Trace.TraceLevel.RELEASE, true);
                    }
                    count++;
                }
            }
        }
        /// <summary>
        /// Same rules as ParseByteArray, for ushort values.
        /// </summary>
        public static void ParseUShortArray(string str, ref ushort[] result)
        {
            // Same delimiters and replacements as ParseByteArray: comma, period and colon all
            // split, so "7.8" gives 7 and 8.
            char[] delimiterChars = { ',', '.', ':' };

            //eleminate some comon delimiters  **************
            str = str.Replace('\n', ' ');
            str = str.Replace('\t', ' ');
            str = str.Replace('\r', ' ');

            if (str.Length > 0)
            {
                //break the string into small ones
                string[] stringArray = str.Split(delimiterChars);
                result = new ushort[stringArray.Length];
                int count = 0;

                foreach (string item in stringArray)
                {
                    string strItem = item.Trim(new char[] { ' ' });
                    try
                    {
                        // Accepts 0 to 65535; a negative number or 70000 throws and is stored as
                        // 0.
                        ushort ushortValue = ushort.Parse(strItem);
                        result[count] = ushortValue;
                    }
                    catch (Exception e)
                    {
                        result[count] = 0;
                        Trace.Log(@"Error parsing ushort-array value " + item + ", " + e.Message, Trace.TraceLevel.RELEASE, true);
                    }
                    count++;
                }
            }
        }
        /// <summary>
        /// Same rules as ParseByteArray, for long values; the period is also a delimiter, so "1.5"
        /// gives two entries, 1 and 5.
        /// </summary>
        public static void ParseLongArray(string str, ref long[] result)
        {
            char[] delimiterChars = { ',', '.', ':' };

            //eleminate some comon delimiters  **************
            str = str.Replace('\n', ' ');
            str = str.Replace('\t', ' ');
            str = str.Replace('\r', ' ');

            if (str.Length > 0)
            {
                //break the string into small ones
                string[] stringArray = str.Split(delimiterChars);
                result = new long[stringArray.Length];
                int count = 0;

                foreach (string item in stringArray)
                {
                    string strItem = item.Trim(new char[] { ' ' });
                    try
                    {
                        // Only whole numbers within the long range parse; anything else, such as
                        // "2e3", is stored as 0L below.
                        long longValue = long.Parse(strItem);
                        result[count] = longValue;
                    }
                    catch (Exception e)
                    {
                        result[count] = 0L;
                        Trace.Log(@"Error parsing ushort-array value " + item + ", " + e.Message, Trace.TraceLevel.RELEASE, true);
                    }
                    count++;
                }
            }
        }
        /// <summary>
        /// The period is not a delimiter here because it can be the decimal point; "1.5,2" gives
        /// 1.5 and 2.
        /// </summary>
        public static void ParseFloatArray(string str, ref float[] result)
        {
            // With only comma and colon splitting, "1.5:2, 3" gives 1.5, 2 and 3 under a culture
            // whose decimal point is a period.
            char[] delimiterChars = { ',', ':' };

            //eleminate some comon delimiters  **************
            str = str.Replace('\n', ' ');
            str = str.Replace('\t', ' ');
            str = str.Replace('\r', ' ');

            if (str.Length > 0)
            {
                //break the string into small ones
                string[] stringArray = str.Split(delimiterChars);
                // As in the other parsers, the array is new and has one entry per piece; an empty
                // piece, from "1,,2" for example, becomes 0.0f.
                result = new float[stringArray.Length];
                int count = 0;

                foreach (string item in stringArray)
                {
                    string strItem = item.Trim(new char[] { ' ' });
                    try
                    {
                        // Parsing follows the current culture, so a decimal comma would be taken
                        // as a delimiter instead.
                        float floatValue = float.Parse(strItem);
                        result[count] = floatValue;
                    }
                    catch (Exception e)
                    {
                        result[count] = 0.0f;
                        Trace.Log(@"Error parsing float-array value " + item + ", " + e.Message, Trace.TraceLevel.RELEASE, true);
                    }
                    count++;
                }
            }
        }
        /// <summary>
        /// Same rules as ParseFloatArray, for double values.
        /// </summary>
        public static void ParseDoubleArray(string str, ref double[] result)
        {
            // Same splitting as ParseFloatArray, so "0.25,1e3" gives 0.25 and 1000.
            char[] delimiterChars = { ',', ':' };

            //eleminate some comon delimiters  **************
            str = str.Replace('\n', ' ');
            str = str.Replace('\t', ' ');
            str = str.Replace('\r', ' ');

            if (str.Length > 0)
            {
                //break the string into small ones
                string[] stringArray = str.Split(delimiterChars);
                result = new double[stringArray.Length];
                int count = 0;

                foreach (string item in stringArray)
                {
                    string strItem = item.Trim(new char[] { ' ' });
                    try
                    {
                        // double.Parse follows the current culture, just as float.Parse does in
                        // ParseFloatArray.
                        double doubleValue = double.Parse(strItem);
                        result[count] = doubleValue;
                    }
                    catch (Exception e)
                    {
                        result[count] = 0.0;
                        Trace.Log(@"Error parsing double-array value " + item + ", " + e.Message, Trace.TraceLevel.RELEASE, true);
                    }
                    count++;
                }
            }
        }
        /// <summary>
        /// Cells are separated by '@' and each cell is "row,col,value,selected"; the value is
        /// checked for being a number but not kept.
        /// </summary>
        public static void ParseCellArray(string str, ref CellProperties[] result)
        {
            // Only '@' separates cells; the commas inside each cell are split later, one cell at a
            // time.
            char[] delimiterChars = { '@' };

            // There is no empty-string check here, so an empty string still gives one cell, which
            // fails to parse and becomes (0, 0, false).
            str = str.Replace('\n', ' ');
            str = str.Replace('\t', ' ');
            str = str.Replace('\r', ' ');

            //break the string into small ones
            string[] stringArray = str.Split(delimiterChars);
            // Array.Resize puts an array of the piece count into the caller's variable; every slot
            // is then overwritten below, so nothing from the caller's old contents survives.
            Array.Resize(ref result, stringArray.Length);

            int count = 0;
            foreach (string item in stringArray)
            {
                // The trailing comma that ToString writes after each cell is removed before
                // splitting.
                string[] itemValues = item.TrimEnd(new char[] { ',' }).Split(',');
                try
                {
                    // Fewer than four comma pieces makes an index throw, which the catch turns
                    // into the default cell; pieces after the fourth are ignored. For
                    // "1,2,3.5,True@4,5,0,False" the result is cell (1, 2, selected) and cell (4,
                    // 5, not selected).
                    int row = int.Parse(itemValues[0]);
                    int col = int.Parse(itemValues[1]);
                    double.Parse(itemValues[2]);
                    // bool.Parse ignores case and surrounding whitespace, so "true" and "True"
                    // both parse; "1" or "yes" does not.
                    bool selected = bool.Parse(itemValues[3]);
                    result[count] = new CellProperties(row, col, selected);
                }
                catch (Exception e)
                {
                    // A cell that cannot be read keeps its place as an unselected cell at row 0,
                    // column 0, so the count matches the input.
                    result[count] = new CellProperties(0, 0, false);
                    Trace.Log(@"Error parssing propertiesarray value " + item + ", " + e.Message, Trace.TraceLevel.RELEASE, true);
                }
                count++;
            }
        }
        
        /// <summary>
        /// Writes the array as comma-separated text that ParseByteArray can read back; an empty
        /// array gives an empty string.
        /// </summary>
        public static string ToString(byte[] value)
        {
            string strResult = @"";
            foreach (byte b in value)
                strResult = strResult + b.ToString() + ",";

            // Each value is followed by a comma and Trim drops the last one: [1, 20] builds
            // "1,20," and returns "1,20".
            strResult = strResult.Trim(new char[] { ',' });

            return strResult;
        }
        /// <summary>
        /// A null array gives an empty string here, unlike the other array overloads.
        /// </summary>
        public static string ToString(ushort[] value)
        {
            string strResult = @"";
            if (value != null)
            {
                foreach (ushort us in value)
                {
                    strResult = strResult + us.ToString() + ",";
                }
                strResult = strResult.Trim(new char[] { ',' });
            }
            return strResult;
        }
        public static string ToString(long[] value)
        {
            string strResult = @"";
            // Same pattern as the byte overload, so [-5, 7] gives "-5,7", and ParseLongArray reads
            // the minus sign back.
            foreach (long lg in value)
                strResult = strResult + lg.ToString() + ",";

            strResult = strResult.Trim(new char[] { ',' });

            return strResult;
        }
        /// <summary>
        /// Uses the current culture, so the text is read back by ParseFloatArray only under a
        /// culture with a period decimal point.
        /// </summary>
        public static string ToString(float[] value)
        {
            string strResult = @"";
            foreach (float f in value)
                strResult = strResult + f.ToString() + ",";

            strResult = strResult.Trim(new char[] { ',' });

            return strResult;
        }
        public static string ToString(double[] value)
        {
            string strResult = @"";
            // As with the float overload, the current culture picks the decimal separator, and
            // only a period survives ParseDoubleArray's comma split.
            foreach (double d in value)
                strResult = strResult + d.ToString() + ",";

            strResult = strResult.Trim(new char[] { ',' });

            return strResult;
        }
        /// <summary>
        /// Writes cells as "row,col,value,selected" joined by '@', the format ParseCellArray reads;
        /// a null value is written as 0.
        /// </summary>
        public static string ToString(CellProperties[] value)
        {
            string strResult = @"";
            // Each element must be non-null, because its Row, Col and Selected are read directly.
            foreach (CellProperties c in value)
            {
                strResult = strResult + c.Row.ToString() + ",";
                strResult = strResult + c.Col.ToString() + ",";
                // The value is written only as text; ParseCellArray checks that it parses as a
                // double and then discards it.
                if(c.Value != null)
                    strResult = strResult + c.Value.ToString() + ",";
                else
                    strResult = strResult + "0,";
                // bool.ToString writes "True" or "False", which ParseCellArray reads back with
                // bool.Parse.
                strResult = strResult + c.Selected.ToString() + ",";
                strResult = strResult + "@";
            }
            // The '@' is removed first so that the comma left before it is at the end and can be
            // trimmed as well.
            strResult = strResult.Trim(new char[] { '@' });
            // For example, cells (1, 2, value null, selected) and (3, 4, value 7, not selected)
            // build "1,2,0,True,@3,4,7,False,@" and return "1,2,0,True,@3,4,7,False".
            // ParseCellArray's TrimEnd drops the comma left before the inner '@'. An empty array
            // gives an empty string.
            strResult = strResult.Trim(new char[] { ',' });

            return strResult;
        }


        /// <summary>
        /// Builds a parameter from a type name and stored text. A type name that does not match
        /// returns null; text that does not parse gives the type's default value.
        /// </summary>
        public static Parameter CreateParameter(string name, string type, string defaultValue)
        {
            // Stays null unless a case below matches, and is returned as it is.
            Parameter result = null;

            ParamTypeDef ptype;
            // Enum.Parse also accepts a number, so "2" selects Bool by position. A number that
            // names no member, such as "99", parses without error but matches no case, and a null
            // type name throws and becomes None; both end with a null result.
            try
            {
                // The type name must match exactly, case included, because ignoreCase is false.
                ptype = (ParamTypeDef)Enum.Parse(typeof(ParamTypeDef), type, false);
            }
            catch
            {
                // None has no case in the switch below, so an unknown type name makes the method
                // return null.
                ptype = ParamTypeDef.None;
            }

            switch (ptype)
            {
                case ParamTypeDef.Bool:
                    {
                        bool value = false;
                        try
                        {
                            // Anything that is not "true" or "false" in some letter case, null
                            // included, leaves false.
                            value = bool.Parse(defaultValue);
                        }
                        catch
                        {
                        }
                        result = new Parameter(name, ptype, value);
                        break;
                    }
                case ParamTypeDef.Byte:
                    {
                        byte value = 0;
                        try
                        {
                            // Null, empty or out-of-range text such as "256" leaves 0.
                            value = byte.Parse(defaultValue);
                        }
                        catch
                        {
                        }
                        result = new Parameter(name, ptype, value);
                        break;
                    }
                case ParamTypeDef.Short:
                    {
                        // The short is stored boxed as an int; ValidateParameterValueType turns it
                        // into a short.
                        int value = 0;
                        try
                        {
                            // short.Parse limits the range before the widening to int: "40000"
                            // fails and gives 0, although it would fit an int.
                            value = short.Parse(defaultValue);
                        }
                        catch
                        {
                        }
                        result = new Parameter(name, ptype, value);
                        break;
                    }
                // Enum values are stored as their int numbers.
                case ParamTypeDef.Enum:
                case ParamTypeDef.Integer:
                    {
                        int value = 0;
                        try
                        {
                            // Enum values must be given as numbers here; text such as a member
                            // name fails and gives 0.
                            value = int.Parse(defaultValue);
                        }
                        catch
                        {
                        }
                        result = new Parameter(name, ptype, value);
                        break;
                    }
                case ParamTypeDef.Long:
                    {
                        long value = 0L;
                        try
                        {
                            value = long.Parse(defaultValue);
                        }
                        catch
                        {
                        }
                        result = new Parameter(name, ptype, value);
                        break;
                    }
                case ParamTypeDef.Float:
                    {
                        float value = 0.0f;
                        try
                        {
                            // float.Parse follows the current culture, as the float array parser
                            // does.
                            value = float.Parse(defaultValue);
                        }
                        catch
                        {
                        }
                        result = new Parameter(name, ptype, value);
                        break;
                    }
                case ParamTypeDef.Double:
                    {
                        double value = 0;
                        try
                        {
                            value = double.Parse(defaultValue);
                        }
                        catch
                        {
                        }
                        result = new Parameter(name, ptype, value);
                        break;
                    }
                case ParamTypeDef.String:
                    {
                        // A null defaultValue is kept, so the value can be null rather than the
                        // empty string.
                        string value = @"";
                        try
                        {
                            value = defaultValue;
                        }
                        catch
                        {
                        }
                        result = new Parameter(name, ptype, value);
                        break;
                    }
                case ParamTypeDef.ByteArray:
                    {
                        // Empty text leaves this empty array because the parser skips empty input.
                        // Null text makes the parser throw before it assigns, and the catch
                        // absorbs that, so the array also stays empty. A partly bad list still
                        // gives one entry per piece, with 0 for the failures.
                        byte[] bArray = new byte[0];
                        try
                        {
                            ParseByteArray(defaultValue, ref bArray);
                        }
                        catch
                        {
                        }
                        result = new Parameter(name, ptype, bArray);
                        break;
                    }
                case ParamTypeDef.UShortArray:
                    {
                        ushort[] usArray = new ushort[0];
                        try
                        {
                            ParseUShortArray(defaultValue, ref usArray);
                        }
                        catch
                        {
                        }
                        result = new Parameter(name, ptype, usArray);
                        break;
                    }
                case ParamTypeDef.LongArray:
                    {
                        long[] lArray = new long[0];
                        try
                        {
                            ParseLongArray(defaultValue, ref lArray);
                        }
                        catch
                        {
                        }
                        result = new Parameter(name, ptype, lArray);
                        break;
                    }
                case ParamTypeDef.FloatArray:
                    {
                        float[] fArray = new float[0];
                        try
                        {
                            ParseFloatArray(defaultValue, ref fArray);
                        }
                        catch
                        {
                        }
                        result = new Parameter(name, ptype, fArray);
                        break;
                    }
                case ParamTypeDef.DoubleArray:
                    {
                        double[] dArray = new double[0];
                        try
                        {
                            ParseDoubleArray(defaultValue, ref dArray);
                        }
                        catch
                        {
                        }
                        result = new Parameter(name, ptype, dArray);
                        break;
                    }
                case ParamTypeDef.CellArray:
                    {
                        // Null text is absorbed the same way and leaves an empty array, while
                        // empty text goes through ParseCellArray and gives one default cell.
                        CellProperties[] pArray = new CellProperties[0];
                        try
                        {
                            ParseCellArray(defaultValue, ref pArray);
                        }
                        catch
                        {
                        }
                        result = new Parameter(name, ptype, pArray);
                        break;
                    }
                // Results and probe types ignore the stored text and start with new empty objects.
                case ParamTypeDef.TraceResults:
                    {
                        ViTraceResults tr = new ViTraceResults(0);
                        result = new Parameter(name, ptype, tr);
                        break;
                    }
                case ParamTypeDef.ProbeLocation:
                    {
                        ProbeLocation ps = new ProbeLocation();
                        result = new Parameter(name, ptype, ps);
                        break;
                    }
                case ParamTypeDef.ProbeLocationList:
                    {
                        ProbeLocationList ps = new ProbeLocationList();
                        result = new Parameter(name, ptype, ps);
                        break;
                    }

            }
            // Callers get null for any type name that matched no case.
            return result;
        }


        /// <summary>
        /// Converts the stored value to the CLR type its ParamType expects; a failure is logged and
        /// leaves the value as it was.
        /// </summary>
        public static void ValidateParameterValueType(Parameter parameter)
        {
            // The whole switch sits inside this try, so a failure during conversion, including a
            // null parameter, is logged rather than thrown.
            try
            {
                switch (parameter.ParamType)
                {
                    case Parameter.ParamTypeDef.Bool:
                        // Unboxing succeeds only for a boxed bool; a string such as "true" throws,
                        // and the catch keeps the old value.
                        parameter.ParamValue = (bool)parameter.ParamValue;
                        break;
                    // The value is converted to float first, so a number with a fraction is
                    // truncated, for example 3.7 becomes 3.
                    case Parameter.ParamTypeDef.Byte:
                        // Going through Convert.ToSingle accepts any value it can convert,
                        // including numeric text such as "12", before the cast.
                        byte bv = (byte)Convert.ToSingle(parameter.ParamValue);
                        parameter.ParamValue = bv;
                        break;
                    case Parameter.ParamTypeDef.Short:
                        // This is where the int that CreateParameter stores for Short becomes a
                        // real short.
                        short sv = (short)Convert.ToSingle(parameter.ParamValue);
                        parameter.ParamValue = sv;
                        break;
                    case Parameter.ParamTypeDef.Long:
                        // Convert.ToInt64 rounds to the nearest whole number instead of
                        // truncating, with halves going to the even neighbour: 3.7 gives 4 and 2.5
                        // gives 2, unlike the Byte, Short and Integer cases.
                        long lv = Convert.ToInt64(parameter.ParamValue);
                        parameter.ParamValue = lv;
                        break;
                    case Parameter.ParamTypeDef.Enum:
                    case Parameter.ParamTypeDef.Integer:
                        // Enum parameters end up as plain ints, the same form CreateParameter
                        // gives them.
                        int iv = (int)Convert.ToSingle(parameter.ParamValue);
                        parameter.ParamValue = iv;
                        break;
                    case Parameter.ParamTypeDef.Float:
                        // Numeric text is parsed with the current culture by Convert.ToSingle.
                        float fv = Convert.ToSingle(parameter.ParamValue);
                        parameter.ParamValue = fv;
                        break;
                    case Parameter.ParamTypeDef.Double:
                        double dv = Convert.ToDouble(parameter.ParamValue);
                        parameter.ParamValue = dv;
                        break;
                    case Parameter.ParamTypeDef.String:
                        // A non-string value makes the cast throw and is kept as it was; null
                        // passes and stays null.
                        parameter.ParamValue = (string)parameter.ParamValue;
                        break;
                    case Parameter.ParamTypeDef.ByteArray:
                        parameter.ParamValue = parameter.ParamValue;
                        break;
                    // Array and object types are left as they are; only their type is assumed.
                    case Parameter.ParamTypeDef.UShortArray:
                        parameter.ParamValue = parameter.ParamValue;
                        break;
                    case Parameter.ParamTypeDef.LongArray:
                        parameter.ParamValue = parameter.ParamValue;
                        break;
                    case Parameter.ParamTypeDef.FloatArray:
                        parameter.ParamValue = parameter.ParamValue;
                        break;
                    case Parameter.ParamTypeDef.DoubleArray:
                        parameter.ParamValue = parameter.ParamValue;
                        break;
                    case Parameter.ParamTypeDef.CellArray:
                        parameter.ParamValue = parameter.ParamValue;
                        break;
                    case Parameter.ParamTypeDef.TraceResults:
                        parameter.ParamValue = parameter.ParamValue;
                        break;
                    case Parameter.ParamTypeDef.ProbeLocation:
                        parameter.ParamValue = parameter.ParamValue;
                        break;
                    case Parameter.ParamTypeDef.ProbeLocationList:
                        // A probe location list is reset as part of the check, so its state
                        // changes as well as its type.
                        ProbeLocationList pl = (ProbeLocationList)parameter.ParamValue;
                        pl.Reset();
                        parameter.ParamValue = pl;
                        break;


                }
            }
            catch (Exception ex)
            {
                // Logged at DEBUG level, while the parse helpers log their failures at RELEASE
                // level.
                Trace.Log(@"Error, ValidateParameterValueType Exception" + ex.Message + @".", Trace.TraceLevel.DEBUG, true);
            }
        }
    }
}
