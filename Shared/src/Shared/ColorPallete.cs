/*
 * Holds color palettes and maps numeric values onto them. The static constructor of
 * ColorPalettesManager builds one 200-color rainbow palette with ID DEFAULT_PALETTE, and
 * GetPalette returns the palette with a matching ID, or null when none matches. ColorPalette keeps
 * its colors in insertion order. GetColor returns Color.Empty for an out-of-range index, while
 * ColorForValue scales a value between a threshold and a maximum onto an index, clamped to the
 * first and last color.
 */
using System.Collections.Generic;
using System.Drawing;

namespace Shared
{
    public static class ColorPalettesManager
    {
        /// <summary>
        /// The rainbow palette takes this value as its ID when the type is initialized. Assigning a
        /// new value later leaves that palette at -10, so GetPalette(DEFAULT_PALETTE) would then
        /// return null.
        /// </summary>
        public static int DEFAULT_PALETTE = -10;

        private static readonly List<ColorPalette> _palettes;


        public static ColorPalette GetPalette(int id)
        {
            foreach (var o in _palettes)
            {
                var p = (ColorPalette)o;
                if (p.ID == id)
                {
                    return p;
                }
            }

            return null;
        }

        static ColorPalettesManager()
        {
            var rainbowColorPalette = new ColorPalette(ColorPalettesManager.DEFAULT_PALETTE);
            const byte alpha = 0xFF;

            for (var i = 0; i < 200; i++)
            {
                // bandStep runs from 1 to 246 within each 50-entry band (i=0 gives 1, i=49 gives
                // 246). The four bands fade blue to cyan, cyan to green, green to yellow and
                // yellow to red.
                var bandStep = i % 50 * 5 + 1;
                byte r, g, b;

                if (i < 50)
                {
                    r = 1;
                    g = (byte)bandStep;
                    b = 0xFE;
                }
                else if (i < 100)
                {
                    r = 1;
                    g = 0xFE;
                    b = (byte)(0xFE - bandStep);
                }
                else if (i < 150)
                {
                    r = (byte)bandStep;
                    g = 0xFE;
                    b = 1;
                }
                else
                {
                    r = 0xFE;
                    g = (byte)(0xFE - bandStep);
                    b = 1;
                }

                rainbowColorPalette.AddColor(alpha, r, g, b);
            }

            _palettes = new List<ColorPalette>
            {
                rainbowColorPalette
            };
        }
    }


    public class ColorPalette
    {
        private readonly int _id;
        private readonly List<Color> _colors;


        public ColorPalette(int id)
        {
            _id = id;
            _colors = new List<Color>();
        }

        public int ID => _id;

        public int ColorCount()
        {
            return _colors.Count;
        }

        public Color GetColor(uint index)
        {
            // index is unsigned, so only the upper bound needs checking.
            if (index < _colors.Count)
            {
                return _colors[(int)index];
            }
            return Color.Empty;
        }

        public void AddColor(byte alpha, byte red, byte green, byte blue)
        {
            _colors.Add(Color.FromArgb(alpha, red, green, blue));
        }

        public Color ColorForValue(float value, float maxValue, float thresholdValue)
        {
            // The index is count / (max - threshold + 0.1) × (value - threshold), truncated toward
            // zero. The 0.1 keeps the divisor nonzero when max equals threshold. With 200 colors,
            // max 100 and threshold 0, a value of 50 gives about 99.9, so index 99, and a value of
            // 100 gives index 199.
            var colorIndex = (int)((float)(_colors.Count / ((maxValue - thresholdValue) + 0.1)) * (value - thresholdValue));
            
            // Values below the threshold produce a negative index and map to the first color.
            if (colorIndex < 0)
            {
                colorIndex = 0;
            }
            // Values above the maximum map to the last color. On an empty palette this clamp
            // yields -1, and the indexer below throws.
            if (colorIndex >= _colors.Count)
            {
                colorIndex = _colors.Count - 1;
            }

            return _colors[colorIndex];
        }
    }
}
