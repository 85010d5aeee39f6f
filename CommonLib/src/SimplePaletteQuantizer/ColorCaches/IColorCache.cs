using System.Collections.Generic;
using System.Drawing;

namespace SimplePaletteQuantizer.ColorCaches
{
    /// <summary>
    /// Finds the palette index for a colour, after the palette has been cached.
    /// </summary>
    public interface IColorCache
    {
        void Prepare();
        void CachePalette(IList<Color> palette);
        void GetColorPaletteIndex(Color color, out int paletteIndex);
    }
}
