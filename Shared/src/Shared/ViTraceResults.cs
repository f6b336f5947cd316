using System;
using System.Globalization;

namespace Shared
{
    /// <summary>
    /// One trace read from an instrument: a value per sweep point. ToString writes the values
    /// comma-separated in the invariant culture, and the string constructor reads that text back.
    /// </summary>
    public class ViTraceResults
    {
        private float[] _data;

        public ViTraceResults(int points)
        {
            _data = new float[points];
        }

        public ViTraceResults(ViTraceResults other)
        {
            _data = (float[])other._data.Clone();
        }

        public ViTraceResults(string values)
        {
            string[] items = values.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            _data = new float[items.Length];
            for (int i = 0; i < items.Length; i++)
            {
                _data[i] = float.Parse(items[i].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture);
            }
        }

        public float[] Data
        {
            get { return _data; }
        }

        public override string ToString()
        {
            string[] items = new string[_data.Length];
            for (int i = 0; i < _data.Length; i++)
            {
                items[i] = _data[i].ToString("R", CultureInfo.InvariantCulture);
            }
            return string.Join(",", items);
        }
    }
}
