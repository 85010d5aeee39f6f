using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace CommonLib
{
    /// <summary>
    /// Image helpers shared by the design parts: clipboard test, scaling, the see-through /
    /// black-and-white processing of image objects, byte-array conversion and the icon calls that
    /// build a cursor with its own hot spot.
    /// </summary>
    public class ImageHandler
    {
        /// <summary>
        /// How an image object is shown (stored as Int16 in design files).
        /// </summary>
        public enum ImageProcessType
        {
            Transparency = 0,
            BlackWhite = 1,
            Masked = 2
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct IconInfo
        {
            public bool fIcon;
            public int xHotspot;
            public int yHotspot;
            public IntPtr hbmMask;
            public IntPtr hbmColor;
        }

        [DllImport("user32.dll", EntryPoint = "GetIconInfo")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool Win32GetIconInfo(IntPtr hIcon, ref IconInfo pIconInfo);

        [DllImport("user32.dll", EntryPoint = "CreateIconIndirect")]
        private static extern IntPtr Win32CreateIconIndirect(ref IconInfo icon);

        private static bool IsWindows
        {
            get { return Environment.OSVersion.Platform == PlatformID.Win32NT; }
        }

        // Cursors made by CreateIconIndirect off Windows; kept so their handles stay valid.
        private static readonly List<Cursor> _madeCursors = new List<Cursor>();

        /// <summary>
        /// Fills pIconInfo from an icon handle (e.g. Bitmap.GetHicon()).
        /// Off Windows (Mono) the icon handle is itself the image, so it is kept as the colour and
        /// mask bitmap.
        /// </summary>
        public static bool GetIconInfo(IntPtr hIcon, ref IconInfo pIconInfo)
        {
            if (IsWindows)
                return Win32GetIconInfo(hIcon, ref pIconInfo);

            if (hIcon == IntPtr.Zero) return false;
            pIconInfo.fIcon = true;
            pIconInfo.xHotspot = 0;
            pIconInfo.yHotspot = 0;
            pIconInfo.hbmColor = hIcon;
            pIconInfo.hbmMask = hIcon;
            return true;
        }

        /// <summary>
        /// Makes an icon or cursor (fIcon false) with the hot spot given in icon and returns its handle.
        /// Off Windows the image is written as a cursor file and loaded as a Cursor, whose handle is returned.
        /// </summary>
        public static IntPtr CreateIconIndirect(ref IconInfo icon)
        {
            if (IsWindows)
                return Win32CreateIconIndirect(ref icon);

            try
            {
                using (Icon ico = Icon.FromHandle(icon.hbmColor))
                using (Bitmap bmp = ico.ToBitmap())
                {
                    Cursor cur = new Cursor(new MemoryStream(MakeCursorFile(bmp, icon.xHotspot, icon.yHotspot)));
                    _madeCursors.Add(cur);
                    return cur.Handle;
                }
            }
            catch
            {
                return icon.hbmColor;
            }
        }

        /// <summary>
        /// A .cur file of one 32-bit image with its hot spot.
        /// </summary>
        private static byte[] MakeCursorFile(Bitmap bmp, int xHot, int yHot)
        {
            int w = Math.Min(bmp.Width, 256), h = Math.Min(bmp.Height, 256);
            int maskStride = ((w + 31) / 32) * 4;
            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);
            int imageSize = 40 + w * h * 4 + maskStride * h;
            // ICONDIR
            bw.Write((short)0); bw.Write((short)2); bw.Write((short)1);
            // ICONDIRENTRY
            bw.Write((byte)(w == 256 ? 0 : w)); bw.Write((byte)(h == 256 ? 0 : h));
            bw.Write((byte)0); bw.Write((byte)0);
            bw.Write((short)xHot); bw.Write((short)yHot);
            bw.Write(imageSize); bw.Write(6 + 16);
            // BITMAPINFOHEADER (height counts the XOR and AND images)
            bw.Write(40); bw.Write(w); bw.Write(h * 2); bw.Write((short)1); bw.Write((short)32);
            bw.Write(0); bw.Write(w * h * 4 + maskStride * h); bw.Write(0); bw.Write(0); bw.Write(0); bw.Write(0);
            // XOR image, bottom-up BGRA
            for (int y = h - 1; y >= 0; y--)
                for (int x = 0; x < w; x++)
                {
                    Color c = bmp.GetPixel(x, y);
                    bw.Write(c.B); bw.Write(c.G); bw.Write(c.R); bw.Write(c.A);
                }
            // AND mask, bottom-up: 1 = transparent
            for (int y = h - 1; y >= 0; y--)
            {
                byte[] row = new byte[maskStride];
                for (int x = 0; x < w; x++)
                    if (bmp.GetPixel(x, y).A < 128) row[x / 8] |= (byte)(0x80 >> (x % 8));
                bw.Write(row);
            }
            bw.Flush();
            return ms.ToArray();
        }

        /// <summary>
        /// True when the clipboard holds an image that can be pasted.
        /// </summary>
        public static bool ClipboardContainImage()
        {
            try
            {
                return Clipboard.ContainsImage();
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Returns a new Width x Height bitmap of src, drawn over BackColor (so transparent parts
        /// become that colour). ScaleMode is the InterpolationMode used (0 = Default, 3 = Bilinear ...);
        /// bHiQuality uses high-quality bicubic instead.
        /// </summary>
        public static Bitmap ScaleBitmap(Bitmap src, int Width, int Height, int ScaleMode, Color BackColor, bool bHiQuality)
        {
            if (Width < 1) Width = 1;
            if (Height < 1) Height = 1;
            Bitmap newBitmap = new Bitmap(Width, Height, PixelFormat.Format32bppArgb);
            if (src.HorizontalResolution > 0 && src.VerticalResolution > 0)
                newBitmap.SetResolution(src.HorizontalResolution, src.VerticalResolution);
            using (Graphics g = Graphics.FromImage(newBitmap))
            {
                g.Clear(BackColor);
                InterpolationMode mode = InterpolationMode.Default;
                if (bHiQuality)
                    mode = InterpolationMode.HighQualityBicubic;
                else if (Enum.IsDefined(typeof(InterpolationMode), ScaleMode) && ScaleMode >= 0)
                    mode = (InterpolationMode)ScaleMode;
                g.InterpolationMode = mode;
                if (bHiQuality)
                {
                    g.SmoothingMode = SmoothingMode.HighQuality;
                    g.PixelOffsetMode = PixelOffsetMode.HighQuality;
                }
                g.DrawImage(src, new Rectangle(0, 0, Width, Height), 0, 0, src.Width, src.Height, GraphicsUnit.Pixel);
            }
            return newBitmap;
        }

        /// <summary>
        /// Processes the bitmap in place. Transparence 0..100 is the opacity in percent (100 =
        /// opaque); Brightness and Contrast 0..100 with 50 as "unchanged".
        /// Transparency: brightness, contrast and opacity. BlackWhite: the same, then each pixel
        /// becomes black or white. Masked: the same, and white pixels become fully transparent.
        /// </summary>
        public static void SetImagePixel(Bitmap bmp, ImageProcessType ImageType, int Transparence, int Brightness, int Contrast)
        {
            if (bmp == null) return;
            int alpha = Clamp(Transparence * 255 / 100);
            float contrast = Contrast / 50f;          // 0 .. 2
            float brightness = (Brightness - 50) * 255f / 50f; // -255 .. 255

            byte[] table = new byte[256];
            for (int i = 0; i < 256; i++)
                table[i] = (byte)Clamp((int)Math.Round((i - 128) * contrast + 128 + brightness));

            int[] pixels = LockPixels(bmp);
            for (int i = 0; i < pixels.Length; i++)
            {
                Color c = Color.FromArgb(pixels[i]);
                int a = c.A * alpha / 255;
                int r = table[c.R], g = table[c.G], b = table[c.B];
                switch (ImageType)
                {
                    case ImageProcessType.BlackWhite:
                        {
                            int v = (GrayOf(r, g, b) < 128) ? 0 : 255;
                            r = g = b = v;
                        }
                        break;
                    case ImageProcessType.Masked:
                        if (c.R == 255 && c.G == 255 && c.B == 255) a = 0;
                        break;
                }
                pixels[i] = Color.FromArgb(a, r, g, b).ToArgb();
            }
            UnlockPixels(bmp, pixels);
        }

        /// <summary>
        /// Turns the bitmap black and white in place: grey level below Threshold (0..255) is black,
        /// the rest white. Alpha is kept, but a fully transparent pixel (a masked background, which
        /// Mono keeps as transparent black) becomes opaque white.
        /// </summary>
        public static void SetBlackWhite(Bitmap bmp, int Threshold)
        {
            if (bmp == null) return;
            int[] pixels = LockPixels(bmp);
            for (int i = 0; i < pixels.Length; i++)
            {
                Color c = Color.FromArgb(pixels[i]);
                int v = (c.A > 0 && GrayOf(c.R, c.G, c.B) < Threshold) ? 0 : 255;
                pixels[i] = Color.FromArgb(c.A > 0 ? c.A : 255, v, v, v).ToArgb();
            }
            UnlockPixels(bmp, pixels);
        }

        /// <summary>
        /// The image as PNG bytes.
        /// </summary>
        public static byte[] imageToByteArray(Image imageIn)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                imageIn.Save(ms, ImageFormat.Png);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// A bitmap made from image file bytes (any format GDI+ reads); it does not depend on the array.
        /// </summary>
        public static Bitmap byteArrayToImage(byte[] byteArrayIn)
        {
            using (MemoryStream ms = new MemoryStream(byteArrayIn))
            using (Image img = Image.FromStream(ms))
            {
                return new Bitmap(img);
            }
        }

        /// <summary>
        /// The bitmap's pixels as 32-bit ARGB values, row by row.
        /// </summary>
        private static int[] LockPixels(Bitmap bmp)
        {
            int w = bmp.Width, h = bmp.Height;
            int[] pixels = new int[w * h];
            BitmapData data = bmp.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            try
            {
                for (int y = 0; y < h; y++)
                    Marshal.Copy(IntPtr.Add(data.Scan0, y * data.Stride), pixels, y * w, w);
            }
            finally
            {
                bmp.UnlockBits(data);
            }
            return pixels;
        }

        /// <summary>
        /// Writes the pixels from LockPixels back into the bitmap.
        /// </summary>
        private static void UnlockPixels(Bitmap bmp, int[] pixels)
        {
            int w = bmp.Width, h = bmp.Height;
            BitmapData data = bmp.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
            try
            {
                for (int y = 0; y < h; y++)
                    Marshal.Copy(pixels, y * w, IntPtr.Add(data.Scan0, y * data.Stride), w);
            }
            finally
            {
                bmp.UnlockBits(data);
            }
        }

        private static int GrayOf(int r, int g, int b)
        {
            return (r * 299 + g * 587 + b * 114) / 1000;
        }

        private static int Clamp(int v)
        {
            return v < 0 ? 0 : (v > 255 ? 255 : v);
        }
    }
}
