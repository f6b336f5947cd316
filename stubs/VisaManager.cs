// Stand-in for the VISA runtime behind Shared.VisaManager and the instruments on its bus: a small
// bench with a vector network analyzer and a power meter. Each instrument keeps its settings from
// the SCPI it is sent and computes its answers from them: the analyzer's S11 is the reflection of a
// series-resonant antenna at the set frequency, the power meter reads the analyzer's output power
// less a fixed cable loss. Commands the instruments do not know fail.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Numerics;
using System.Text;

namespace Shared
{
    /// <summary>
    /// Hands out session numbers counting up from 1 (0 for an unknown resource) and routes each
    /// formatted SCPI command to that session's instrument. A successful command stores its reply
    /// for the session: null for a setting, so nothing can be read after it. A failed command
    /// leaves the earlier stored reply in place. ExecuteScpiResult takes the stored reply once,
    /// removing it, and parses it as the type of the value passed in; an unknown type or unparsable
    /// text gives false.
    /// </summary>
    public class VisaManager
    {
        private readonly List<BenchInstrument> _bench;
        private readonly List<string> _connectionList = new List<string>();
        private readonly Dictionary<int, BenchInstrument> _sessions = new Dictionary<int, BenchInstrument>();
        private readonly Dictionary<int, string> _replies = new Dictionary<int, string>();
        private int _lastSession;

        public VisaManager()
        {
            BenchInstrument vna = new BenchInstrument("GPIB0::16::INSTR", "Bench Instruments,VNA-100,100101,1.0", null);
            BenchInstrument powerMeter = new BenchInstrument("GPIB0::13::INSTR", "Bench Instruments,PM-200,200201,1.0", vna);
            _bench = new List<BenchInstrument> { vna, powerMeter };
            RefreshInstrumentList();
        }

        public List<string> ConnectionList
        {
            get { return _connectionList; }
        }

        public void RefreshInstrumentList()
        {
            _connectionList.Clear();
            foreach (BenchInstrument instrument in _bench)
            {
                _connectionList.Add(instrument.Resource);
            }
        }

        public int ConnectToInstrument(string connectionString)
        {
            BenchInstrument instrument = _bench.Find(i => i.Resource == connectionString);
            if (instrument == null)
            {
                return 0;
            }
            lock (_sessions)
            {
                _sessions.Add(++_lastSession, instrument);
                return _lastSession;
            }
        }

        public bool DisconnectFromInstrument(int session, string connectionString)
        {
            lock (_sessions)
            {
                BenchInstrument instrument;
                if (!_sessions.TryGetValue(session, out instrument) || instrument.Resource != connectionString)
                {
                    return false;
                }
                _sessions.Remove(session);
                _replies.Remove(session);
                return true;
            }
        }

        /// <summary>
        /// Sends the command; a value is put into the command text at its "{0}".
        /// </summary>
        public bool ExecuteScpi(int session, string command, object value)
        {
            lock (_sessions)
            {
                BenchInstrument instrument;
                if (!_sessions.TryGetValue(session, out instrument))
                {
                    return false;
                }
                string text = value != null ? string.Format(CultureInfo.InvariantCulture, command, value) : command;
                string reply;
                if (!instrument.Execute(text, out reply))
                {
                    return false;
                }
                _replies[session] = reply;
                return true;
            }
        }

        public bool ExecuteScpi(int session, string command, object value, ref object result)
        {
            return ExecuteScpi(session, command, value) && ExecuteScpiResult(session, ref result);
        }

        /// <summary>
        /// Reads the answer to the last query of the session as the type of the value passed in.
        /// </summary>
        public bool ExecuteScpiResult(int session, ref object result)
        {
            string reply;
            lock (_sessions)
            {
                if (!_replies.TryGetValue(session, out reply) || reply == null)
                {
                    return false;
                }
                _replies.Remove(session);
            }
            string text = reply.TrimEnd('\n');
            try
            {
                switch (result)
                {
                    case bool _:
                        result = double.Parse(text, CultureInfo.InvariantCulture) != 0;
                        break;
                    case byte _:
                        result = (byte)double.Parse(text, CultureInfo.InvariantCulture);
                        break;
                    case int _:
                        result = (int)double.Parse(text, CultureInfo.InvariantCulture);
                        break;
                    case float _:
                        result = float.Parse(text, CultureInfo.InvariantCulture);
                        break;
                    case double _:
                        result = double.Parse(text, CultureInfo.InvariantCulture);
                        break;
                    case string _:
                        result = reply;
                        break;
                    case byte[] _:
                        result = Encoding.ASCII.GetBytes(reply);
                        break;
                    case ViTraceResults _:
                        result = new ViTraceResults(text);
                        break;
                    default:
                        return false;
                }
            }
            catch (FormatException)
            {
                return false;
            }
            return true;
        }

        private class BenchInstrument
        {
            private const double ResonanceHz = 2.45e9;
            private const double AntennaResistance = 40.0;
            private const double AntennaQ = 15.0;
            private const double CableLossDb = 1.5;

            private readonly string _idn;
            private readonly BenchInstrument _source;
            private double _frequency;
            private double _outputPower;

            public string Resource { get; }

            /// <summary>
            /// An instrument with a source is a power meter measuring that analyzer's output.
            /// </summary>
            public BenchInstrument(string resource, string idn, BenchInstrument source)
            {
                Resource = resource;
                _idn = idn;
                _source = source;
                Reset();
            }

            private void Reset()
            {
                _frequency = 1e9;
                _outputPower = 0;
            }

            public bool Execute(string text, out string reply)
            {
                reply = null;
                string[] parts = text.Trim().Split(new char[] { ' ' }, 2);
                string header = parts[0].ToUpper();
                double argument = 0;
                if (parts.Length > 1 && !double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out argument))
                {
                    return false;
                }

                switch (header)
                {
                    case "*IDN?":
                        reply = _idn + "\n";
                        return true;
                    case "*RST":
                        Reset();
                        return true;
                }

                if (_source == null)
                {
                    switch (header)
                    {
                        case "SENS:FREQ:CW":
                            _frequency = argument;
                            return parts.Length > 1;
                        case "SOUR:POW":
                            _outputPower = argument;
                            return parts.Length > 1;
                        case "CALC:MARK:Y?":
                            reply = S11() + "\n";
                            return true;
                    }
                }
                else
                {
                    switch (header)
                    {
                        case "SENS:FREQ":
                            _frequency = argument;
                            return parts.Length > 1;
                        case "MEAS:POW?":
                            reply = (_source._outputPower - CableLossDb).ToString("0.00", CultureInfo.InvariantCulture) + "\n";
                            return true;
                    }
                }
                return false;
            }

            /// <summary>
            /// Reflection of a series RLC antenna on 50 ohm: linear magnitude and phase in degrees.
            /// </summary>
            private string S11()
            {
                double detuning = _frequency / ResonanceHz - ResonanceHz / _frequency;
                Complex z = new Complex(AntennaResistance, AntennaResistance * AntennaQ * detuning);
                Complex gamma = (z - 50) / (z + 50);
                return gamma.Magnitude.ToString("0.000000", CultureInfo.InvariantCulture) + ","
                    + (gamma.Phase * 180 / Math.PI).ToString("0.00", CultureInfo.InvariantCulture);
            }
        }
    }
}
