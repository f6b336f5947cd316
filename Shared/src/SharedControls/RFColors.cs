using System.Drawing;
using System.Linq;
using Shared;

namespace SharedControls
{
    /// <summary>
    /// Colours of the scan views: the default palette of ColorPalettesManager, low to high, its
    /// reverse with evenly spaced positions for legend gradients, and the panel colours.
    /// </summary>
    internal static class RFColors
    {
        public static readonly Color[] ColorPalette;
        public static readonly Color[] ColorPaletteReverse;
        public static readonly float[] ColourPalettePositions;

        public static readonly Color ScanResultPanel = Color.Black;
        public static readonly Color ScanResultGridLine = Color.DimGray;
        public static readonly Color ScanResultSpaceLine = Color.White;

        static RFColors()
        {
            ColorPalette palette = ColorPalettesManager.GetPalette(ColorPalettesManager.DEFAULT_PALETTE);
            ColorPalette = Enumerable.Range(0, palette.ColorCount()).Select(i => palette.GetColor((uint)i)).ToArray();
            ColorPaletteReverse = ColorPalette.Reverse().ToArray();
            ColourPalettePositions = Enumerable.Range(0, ColorPalette.Length).Select(i => (float)i / (ColorPalette.Length - 1)).ToArray();
        }
    }
}
