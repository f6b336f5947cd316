using System;
using System.Numerics;

namespace Shared.Utils
{
    public class DisplayUnits
    {
        public DisplayUnits()
        {
        }

        [Serializable]
        public enum Units
        {
        	/// <summary>
        	/// Each value indexes UnitStr, so the enum and the string array must keep the same
        	/// order.
        	/// </summary>
        	dBuA_m,
            A_m,
            Degrees,
            dBuV,
            dB,
            dBm,
            uSperM,
            dBuAm = dBuA_m,
            Deg = Degrees
        }

        private static readonly string[] UnitStr =
        {
            "dBuA/m",
            "A/m",
            "          °",
            "dBuV",
            "dB",
            "dBm",
            "uS/m"
        };

        public static string UnitString(Units units)
        {
            return UnitStr[(int)units];
        }

        /// <summary>
        /// Convert const integer (in range of 0 - 51) to a column label string such as
        /// A for 0, B for 1, Z for 25, AA for 26, AB for 27, AZ foe 51
        /// </summary>
        /// <param name="column">Integer to convert to a string</param>
        /// <returns>String representing the number as column label</returns>
        public static string ColumnLabel(int column)
        {
            // Example: 27 gives '@'+1 = 'A' and 'A'+1 = 'B', so "AB". Two letters reach up to 701,
            // which gives "ZZ".
            char c = (char)('A' + column);

            if (c > 'Z')
            {
                c = (char)('@' + (column / 26));
                char c2 = (char)('A' + (column % 26));
                return c.ToString() + c2;
            }

            return c.ToString();
        }
    }


    public class RFUnitsConverter
    {
    }
}
