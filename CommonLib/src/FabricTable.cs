using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Text;

namespace CommonLib
{
    /// <summary>
    /// All fabric data of the system: the fixed palette of fabric colours (ColorNum entries; the
    /// colour id of a fabric colour is its index here) and the fabric files (*.ftd) read from a folder.
    ///
    /// A fabric file is UTF-8 text, one entry a line; blank lines and lines starting with ';' are skipped:
    ///   FabricName=Heavy
    ///   Type=01,Terry Toweling,Terry.png     (type number, English name, optional pattern image)
    ///   Color=0                              (palette colour id; the palette RGB is used)
    ///   Color=3,200,200,200                  (colour id with its own RGB)
    /// Color lines belong to the Type line above them. The pattern image (a path relative to the
    /// .ftd file) is the grey weave of the type, tinted with each colour; without one a colour's
    /// pattern is a plain square of the colour.
    /// </summary>
    public class FabricTable : IDisposable
    {
        public const string FileExtension = ".ftd";
        /// <summary>Size in pixels of a pattern made without a weave image.</summary>
        public const int PatternSize = 32;

        public List<FabricFile> FabricFileList = new List<FabricFile>();

        /// <summary>
        /// Colour names of the palette; the dialog translates them by name (spaces as '_').
        /// </summary>
        public string[] arrayColorNames = new string[] {
            "White", "Black", "Light gray", "Dark gray",
            "Light Pink", "Pink", "Deep Pink",
            "Light Red", "Red", "Dark Red",
            "Light Orange", "Orange", "Deep Orange",
            "Light Yellow", "Yellow", "Brown",
            "Light Green", "Green", "Deep Green",
            "Light Blue", "Blue", "Dark Blue",
            "Light Purple", "Purple", "Deep Purple" };

        public Color[] arrayColors = new Color[] {
            Color.FromArgb(255, 255, 255), Color.FromArgb(0, 0, 0), Color.FromArgb(192, 192, 192), Color.FromArgb(96, 96, 96),
            Color.FromArgb(255, 204, 221), Color.FromArgb(255, 153, 187), Color.FromArgb(255, 20, 147),
            Color.FromArgb(255, 128, 128), Color.FromArgb(230, 0, 0), Color.FromArgb(139, 0, 0),
            Color.FromArgb(255, 200, 140), Color.FromArgb(255, 150, 0), Color.FromArgb(230, 100, 0),
            Color.FromArgb(255, 255, 160), Color.FromArgb(255, 230, 0), Color.FromArgb(140, 80, 30),
            Color.FromArgb(150, 230, 150), Color.FromArgb(0, 170, 0), Color.FromArgb(0, 100, 0),
            Color.FromArgb(160, 210, 255), Color.FromArgb(0, 80, 230), Color.FromArgb(0, 0, 139),
            Color.FromArgb(210, 170, 255), Color.FromArgb(140, 60, 200), Color.FromArgb(80, 0, 130) };

        public FabricTable()
        {
        }

        public int ColorNum
        {
            get { return arrayColors.Length; }
        }

        /// <summary>
        /// Reads every fabric file (*.ftd) of the folder, in name order, into FabricFileList
        /// (replacing what was there). Files that cannot be read, or hold no fabric name, are skipped.
        /// </summary>
        public void ReadFabricData(string FolderName)
        {
            Dispose();
            if (!Directory.Exists(FolderName)) return;

            string[] files = Directory.GetFiles(FolderName, "*" + FileExtension);
            Array.Sort(files, StringComparer.OrdinalIgnoreCase);
            foreach (string fileName in files)
            {
                try
                {
                    FabricFile fabric = FabricFile.Read(fileName, arrayColors);
                    if (fabric != null) FabricFileList.Add(fabric);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Index of the fabric file with this name, or -1.
        /// </summary>
        public int FindFileIndex(string FabricName)
        {
            for (int i = 0; i < FabricFileList.Count; i++)
            {
                if (FabricFileList[i].FabricName == FabricName) return i;
            }
            return -1;
        }

        /// <summary>
        /// Frees the pattern images and empties the list; may be called more than once.
        /// </summary>
        public void Dispose()
        {
            foreach (FabricFile fabric in FabricFileList)
                fabric.Dispose();
            FabricFileList.Clear();
        }
    }

    /// <summary>
    /// One fabric file: a fabric (e.g. "Heavy") and its types.
    /// </summary>
    public class FabricFile : IDisposable
    {
        public string FabricName = "";
        public string FileName = "";
        public List<clsFabricType> FabricTypeList = new List<clsFabricType>();

        /// <summary>
        /// Index of the type with this type number, or -1.
        /// </summary>
        public int FindTypeIndex(string TypeNo)
        {
            for (int i = 0; i < FabricTypeList.Count; i++)
            {
                if (FabricTypeList[i].TypeNo == TypeNo) return i;
            }
            return -1;
        }

        /// <summary>
        /// Reads one .ftd file (format in FabricTable); palette gives the RGB of colours listed by
        /// id only. Returns null when the file names no fabric.
        /// </summary>
        public static FabricFile Read(string FileName, Color[] palette)
        {
            FabricFile fabric = new FabricFile();
            fabric.FileName = FileName;
            string folder = Path.GetDirectoryName(FileName);
            clsFabricType curType = null;
            Bitmap weave = null;

            foreach (string rawLine in File.ReadAllLines(FileName, Encoding.UTF8))
            {
                string line = rawLine.Trim();
                if (line == "" || line.StartsWith(";")) continue;
                int pos = line.IndexOf('=');
                if (pos <= 0) continue;
                string name = line.Substring(0, pos).Trim();
                string value = line.Substring(pos + 1).Trim();
                string[] parts = value.Split(',');

                switch (name.ToUpperInvariant())
                {
                    case "FABRICNAME":
                        fabric.FabricName = value;
                        break;
                    case "TYPE":
                        if (weave != null) { weave.Dispose(); weave = null; }
                        curType = new clsFabricType();
                        curType.TypeNo = parts[0].Trim();
                        curType.TypeEnglishName = parts.Length > 1 ? parts[1].Trim() : "";
                        if (parts.Length > 2 && parts[2].Trim() != "")
                        {
                            string imgFile = Path.Combine(folder, parts[2].Trim());
                            if (File.Exists(imgFile))
                            {
                                using (Image img = Image.FromFile(imgFile))
                                    weave = new Bitmap(img);
                            }
                        }
                        fabric.FabricTypeList.Add(curType);
                        break;
                    case "COLOR":
                        if (curType == null) break;
                        clsFabricColor fc = new clsFabricColor();
                        fc.ColorId = int.Parse(parts[0].Trim());
                        Color c;
                        if (parts.Length >= 4)
                            c = Color.FromArgb(int.Parse(parts[1].Trim()), int.Parse(parts[2].Trim()), int.Parse(parts[3].Trim()));
                        else if (fc.ColorId >= 0 && fc.ColorId < palette.Length)
                            c = palette[fc.ColorId];
                        else
                            break;
                        fc.R = c.R;
                        fc.G = c.G;
                        fc.B = c.B;
                        fc.imgPattern = MakePattern(weave, c);
                        curType.FabricColorList.Add(fc);
                        break;
                }
            }
            if (weave != null) weave.Dispose();

            if (fabric.FabricName == "")
            {
                fabric.Dispose();
                return null;
            }
            return fabric;
        }

        /// <summary>
        /// The weave image tinted with the colour (each pixel's grey level scales the colour), or a
        /// plain square of the colour when there is no weave.
        /// </summary>
        private static Bitmap MakePattern(Bitmap weave, Color color)
        {
            if (weave == null)
            {
                Bitmap plain = new Bitmap(FabricTable.PatternSize, FabricTable.PatternSize);
                using (Graphics g = Graphics.FromImage(plain))
                    g.Clear(color);
                return plain;
            }
            Bitmap bmp = new Bitmap(weave.Width, weave.Height);
            for (int y = 0; y < weave.Height; y++)
            {
                for (int x = 0; x < weave.Width; x++)
                {
                    Color w = weave.GetPixel(x, y);
                    int level = (w.R + w.G + w.B) / 3;
                    bmp.SetPixel(x, y, Color.FromArgb(color.R * level / 255, color.G * level / 255, color.B * level / 255));
                }
            }
            return bmp;
        }

        public void Dispose()
        {
            foreach (clsFabricType t in FabricTypeList)
            {
                foreach (clsFabricColor c in t.FabricColorList)
                {
                    if (c.imgPattern != null)
                    {
                        c.imgPattern.Dispose();
                        c.imgPattern = null;
                    }
                }
            }
        }
    }

    /// <summary>
    /// One type of a fabric (e.g. "01 : Terry Toweling") and the colours it comes in.
    /// </summary>
    public class clsFabricType
    {
        public string TypeNo = "";
        public string TypeEnglishName = "";
        public List<clsFabricColor> FabricColorList = new List<clsFabricColor>();
    }

    /// <summary>
    /// One colour of a fabric type: the palette colour id (not the list position), its RGB and
    /// the pattern image drawn for the fabric.
    /// </summary>
    public class clsFabricColor
    {
        public int ColorId;
        public byte R;
        public byte G;
        public byte B;
        public Image imgPattern;
    }
}
