using SimplePaletteQuantizer.ColorCaches;
using System.Collections.Generic;
using System.Drawing;

namespace SimplePaletteQuantizer.Quantizers
{
    /// <summary>
    /// Reduces the colours of an image to a palette: colours are added, a palette of the wanted
    /// size is taken, and colours are then mapped to palette indexes.
    /// </summary>
    public interface IColorQuantizer
    {
        void Prepare(Image image);
        void AddColor(Color color);
        int GetColorCount();
        List<Color> GetPalette(int colorCount);
        int GetPaletteIndex(Color color);
        void CachePalette(IList<Color> palette);
        void ChangeCacheProvider(IColorCache colorCache);
    }
}
