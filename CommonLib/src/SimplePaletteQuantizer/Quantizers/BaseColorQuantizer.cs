/*
 * An abstract base for palette quantizers. Subclasses collect colors through AddColor and build
 * the palette in OnGetPalette. The base hands each palette to a color cache and looks up palette
 * indices through it. The cache is either supplied through ChangeCacheProvider or created lazily
 * by OnCreateDefaultCache. Prepare and GetPalette both create that cache, so GetPalette should run
 * before GetPaletteIndex for the cache to hold the palette.
 */
using SimplePaletteQuantizer.ColorCaches;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace SimplePaletteQuantizer.Quantizers
{
    public abstract class BaseColorQuantizer : IColorQuantizer
    {
        /// <summary>
        /// This marks "no index found yet", and is what the default OnGetPaletteIndex reports.
        /// </summary>
        private const int InvalidPaletteIndex = -1;

        private IColorCache cache;

        // didn't use "class BaseColorQuantizer<T>" since we need support for multiple color cache providers.
        //     -> creates unnessesary complexity 

        protected BaseColorQuantizer()
        {
            this.cache = null;
        }

        public void ChangeCacheProvider(IColorCache colorCache)
        {
            this.cache = colorCache;
        }

        public void CachePalette(IList<Color> palette)
        {
            GetColorCache().CachePalette(palette);
        }

        private IColorCache GetColorCache()
        {
            // The default cache is created only on first use and then reused until
            // ChangeCacheProvider replaces it.
            return (this.cache ?? (this.cache = this.OnCreateDefaultCache()));
        }

        protected virtual void OnGetPaletteIndex(Color color, out int paletteIndex)
        {
            paletteIndex = InvalidPaletteIndex;
        }

        public abstract void AddColor(Color color);
        public abstract int GetColorCount();

        protected abstract List<Color> OnGetPalette(int colorCount);
        protected abstract IColorCache OnCreateDefaultCache();
        
        public virtual void Prepare(Image image)
        {
            var colorCache = this.GetColorCache();
            colorCache.Prepare();
        }

        public List<Color> GetPalette(int colorCount)
        {
            var palette = this.OnGetPalette(colorCount);

            var colorCache = this.GetColorCache();
            // Caching the returned palette is what lets later GetPaletteIndex calls resolve colors
            // against it.
            colorCache?.CachePalette(palette);

            return palette;
        }

        public int GetPaletteIndex(Color color)
        {
            var paletteIndex = InvalidPaletteIndex;

            // The custom lookup is tried only while no cache exists; once Prepare or GetPalette
            // has created one, lookups go straight to the cache.
            if (this.cache == null)
            {
                // get the index via a custom approach.
                this.OnGetPaletteIndex(color, out paletteIndex);
            }

            // get the index via the cache.
            if (paletteIndex == InvalidPaletteIndex)
            {
                var colorCache = this.GetColorCache();
                if (colorCache != null)
                {
                    colorCache.GetColorPaletteIndex(color, out paletteIndex);
                }
                else
                {
                    // This is reached only when OnCreateDefaultCache returns null.
                    throw new ArgumentNullException(
                        string.Format(
                            "The color cache is not initialized! Please use SetColorCache() method on quantizer."));
                }
            }

            return paletteIndex;
        }
    }
}
