/*
 * Gives the picture-to-stitch dialogs their images. ResourceManager is created on first use for
 * the base name ImageStitchery.Properties.Resources in this assembly, and each image property
 * fetches its entry by name and casts it to Bitmap.
 */
using System.Drawing;
using System.Resources;

namespace ImageStitchery.Properties
{
    /// <summary>
    /// Images of the picture-to-stitch dialogs, read from Resources.resx.
    /// </summary>
    internal class Resources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new ResourceManager("ImageStitchery.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static Bitmap Cursor_Angle
        {
            get { return (Bitmap)ResourceManager.GetObject("Cursor_Angle"); }
        }
    }
}
