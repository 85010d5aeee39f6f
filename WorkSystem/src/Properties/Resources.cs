namespace WorkSystem.Properties
{
    using System.Drawing;
    using System.Resources;

    /// <summary>
    /// Strongly typed access to Properties/Resources.resx: the cursor images of the pointer and
    /// the quilt/block tools (each is turned into a cursor with GetHicon).
    /// </summary>
    internal class Resources
    {
        private static ResourceManager resourceMan;

        internal Resources()
        {
        }

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("WorkSystem.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static Bitmap Target
        {
            get { return (Bitmap)ResourceManager.GetObject("Target"); }
        }

        internal static Bitmap Delete
        {
            get { return (Bitmap)ResourceManager.GetObject("Delete"); }
        }

        internal static Bitmap Fabric
        {
            get { return (Bitmap)ResourceManager.GetObject("Fabric"); }
        }

        internal static Bitmap Paint
        {
            get { return (Bitmap)ResourceManager.GetObject("Paint"); }
        }

        internal static Bitmap Picker
        {
            get { return (Bitmap)ResourceManager.GetObject("Picker"); }
        }
    }
}
