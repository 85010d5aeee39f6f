/*
 * Holds a stitch design as coloured stitch blocks, plus optional filled regions and dots, and
 * draws it onto a bitmap. Subclasses override ReadFile to fill StitchBlockList, ColorList and the
 * region and dot lists. The base ReadFile and WriteFile(Stream) do nothing and return 0. After
 * loading, GetSizeRange computes the integer bounding box of the blocks into MinXY and MaxXY.
 * MoveToCenter then shifts blocks, regions and dots so that box is centred on the origin.
 * DrawStitchBitmap uses those bounds to scale and place the drawing, while ModifyEndJump and
 * Dispose change or empty the shared lists in place.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using CommonLib;

namespace WorkSystem
{
    public abstract class FileManager
    {
        /// <summary>
        /// Lower-case extensions accepted for import, in the same order as ImportFormatManu, so
        /// index i in one array matches index i in the other; both hold twelve entries.
        /// </summary>
        public static string[] ImportFormats = { "zhs", "dst", "pes", "pec", "exp",
            "jef", "sew", "pcs", "vp3", "xxx", "hus", "vip" };

        /// <summary>
        /// Each entry is a "label (*.ext)|*.ext" pair in the form Windows Forms file dialogs use
        /// for their Filter text; joining entries with '|' gives a filter with several choices.
        /// </summary>
        public static string[] ImportFormatManu = { "TelviVia (*.zhs)|*.zhs", "Tajima (*.dst)|*.dst", "Brother (*.pes)|*.pes", "Brother (*.pec)|*.pec", "Bernina (*.exp)|*.exp",
            "Janome (*.jef)|*.jef", "Janome (*.sew)|*.sew", "Pfaff (*.pcs)|*.pcs", "Pfaff (*.vp3)|*.vp3", "Singer (*.xxx)|*.xxx", "Husqvarna (*.hus)|*.hus", "Husqvarna (*.vip)|*.vip" };

        /// <summary>
        /// Statistics filled by the format readers. JEFFile resets StitchCount, JumpCount,
        /// JumpCountInFile and StopCount at the start of each read, while LongStitchCount,
        /// ContinueCount and UnknownCount keep their values between reads.
        /// </summary>
        public int StitchCount = 0;
        public int LongStitchCount = 0;
        public int JumpCount = 0;
        public int StopCount = 0;
        public int ContinueCount = 0;
        public int UnknownCount = 0;

        /// <summary>
        /// Counts raw move records as they appear in the file, before consecutive moves are merged;
        /// JumpCount counts the merged jumps and other implied moves instead.
        /// </summary>
        public int JumpCountInFile = 0;


        /// <summary>
        /// Integer bounding box of the design in stored coordinates. GetSizeRange or a reader
        /// writes it, and MoveToCenter and DrawStitchBitmap read it.
        /// </summary>
        public Point MinXY;
        public Point MaxXY;

        public List<clsStitchBlock> StitchBlockList;
        public List<clsColorData> ColorList;
        /// <summary>
        /// Points drawn as small circles. DotColorList gives each dot's fill colour by index and
        /// may be shorter than DotList.
        /// </summary>
        protected List<PointF> DotList;
        protected List<Color> DotColorList;
        /// <summary>
        /// One entry per filled region, each a list of closed rings. DrawStitchBitmap fills the
        /// first ring and cuts every later ring out of it as a hole, and RegionColorList holds the
        /// fill colour at the same index.
        /// </summary>
        protected List<List<List<PointF>>> RegionDataList;
        protected List<Color> RegionColorList;
        /// <summary>
        /// When false, DrawStitchBitmap draws only segments that end at Normal points and hides
        /// those ending at jump or change-location points.
        /// </summary>
        public bool ShowJump = true;

        public FileManager()
        {
            StitchBlockList = new List<clsStitchBlock>();
            ColorList = new List<clsColorData>();
            DotList = new List<PointF>();
            DotColorList = new List<Color>();
            RegionDataList = new List<List<List<PointF>>>();
            RegionColorList = new List<Color>();
        }

        /// <summary>
        /// Disposes every block, then empties all six lists, leaving them empty but still
        /// allocated.
        /// </summary>
        public void Dispose()
        {
            for (int i = 0; i < StitchBlockList.Count; i++)
            {
                StitchBlockList[i].Dispose();
            }
            StitchBlockList.Clear();
            ColorList.Clear();
            DotList.Clear();
            DotColorList.Clear();
            RegionDataList.Clear();
            RegionColorList.Clear();
        }

        /// <summary>
        /// Returns 0 without reading anything; JEFFile and MKFFile override it to fill the lists.
        /// </summary>
        public virtual int ReadFile(string FilePath)
        {
            return 0;
        }

        public virtual int WriteFile(string FilePath)
        {
            // FileMode.Create truncates an existing file. The stream is closed after the Stream
            // overload returns, and that overload's result is passed back unchanged.
            FileStream stream = new FileStream(FilePath, FileMode.Create);
            int iReturn = WriteFile(stream);
            stream.Close();
            return iReturn;
        }

        /// <summary>
        /// Returns 0 without writing anything unless a subclass overrides it.
        /// </summary>
        public virtual int WriteFile(Stream stream)
        {
            return 0;
        }

        /// <summary>
        /// Paints regions first, then stitch lines, then dots onto a white Width x Height bitmap,
        /// so stitches lie over region fills and dots lie over both. Any exception returns null
        /// instead of a partly drawn image.
        /// </summary>
        public virtual Bitmap DrawStitchBitmap(int Width, int Height)
        {
            try
            {
                float fScaleX = 1;
                float fScaleY = 1;
                // The design's extents come from MinXY and MaxXY, so those must already be set,
                // either by GetSizeRange or directly by a reader.
                float fWidth = MaxXY.X - MinXY.X;
                float fHeight = MaxXY.Y - MinXY.Y;
                if (fWidth > 0)
                {
                    fScaleX = (Width - 10) / fWidth;
                }
                if (fScaleY > 0)
                {
                    fScaleY = (Height - 10) / fHeight;
                }
                // Keeps the smaller of the two fits so the whole design fits both ways, with a
                // 10-pixel margin. For example, a 210x110 bitmap and a 100x40 design give 200/100
                // = 2 and 100/40 = 2.5, so both axes use 2.
                if (fScaleY < fScaleX)
                {
                    fScaleX = fScaleY;
                }
                // Offset that maps design coordinates to pixels. From here on fScaleX is the only
                // scale, used for both axes. Once MoveToCenter has centred the box on the origin,
                // the Max+Min sums are near zero and the offset is near the bitmap centre.
                PointF fStartPoint = new PointF((Width - (MaxXY.X + MinXY.X) * fScaleX) * 0.5f, (Height + (MaxXY.Y + MinXY.Y) * fScaleX) * 0.5f);

                Bitmap iRegionImage = new Bitmap(Width, Height);
                Graphics iRegionGraphics = Graphics.FromImage(iRegionImage);
                iRegionGraphics.SmoothingMode = SmoothingMode.AntiAlias;
                iRegionGraphics.Clear(Color.White);

                PointF StartPoint = new PointF(0, 0);
                PointF StitchPoint = new PointF(0, 0);
                Pen DrawPen = new Pen(Color.Black);
                SolidBrush iBrush = new SolidBrush(Color.White);
                // Builds one Region per entry: ring 0 starts the region and every later ring is
                // excluded from it, so inner rings become holes. The GraphicsPath is reset and
                // reused for each ring.
                for (int x = 0; x < RegionDataList.Count; x++)
                {
                    GraphicsPath p = new GraphicsPath();
                    Region r = new Region();
                    List<List<PointF>> dataList = RegionDataList[x];
                    for (int t = 0; t < dataList.Count; t++)
                    {
                        p.Reset();
                        List<PointF> subData = dataList[t];
                        PointF[] path = new PointF[subData.Count];
                        for (int y = 0; y < subData.Count; y++)
                        {
                            path[y].X = (subData[y].X * fScaleX + fStartPoint.X);
                            path[y].Y = (subData[y].Y * fScaleX + fStartPoint.Y);
                        }
                        p.AddLines(path);
                        p.CloseFigure();
                        if (t == 0)
                        {
                            r = new Region(p);
                        }
                        else
                        {
                            r.Exclude(p);
                        }
                    }
                    // Each region gets a new brush in its own colour. The brush from the last
                    // region stays in iBrush and later fills dots that have no colour of their
                    // own.
                    iBrush = new SolidBrush(RegionColorList[x]);
                    iRegionGraphics.FillRegion(iBrush, r);
                    r.Dispose();
                    p.Dispose();
                }
                for (int i = 0; i < StitchBlockList.Count; i++)
                {
                    clsStitchBlock StitchBlock = StitchBlockList[i];
                    // Each block draws in its own RGB colour at full opacity.
                    DrawPen.Color = Color.FromArgb(255, StitchBlock.colorR, StitchBlock.colorG, StitchBlock.colorB);
                    for (int j = 0; j < StitchBlock.StitchPath.Count; j++)
                    {
                        clsStitchPoint point = StitchBlock.StitchPath[j];
                        // The first path point only places the pen, and each later point draws a
                        // segment from the point before it.
                        if (j == 0)
                        {
                            StartPoint.X = (point.Pt.X * fScaleX + fStartPoint.X);
                            StartPoint.Y = (point.Pt.Y * fScaleX + fStartPoint.Y);
                        }
                        else
                        {
                            StitchPoint.X = (point.Pt.X * fScaleX + fStartPoint.X);
                            StitchPoint.Y = (point.Pt.Y * fScaleX + fStartPoint.Y);

                            // Segments ending at any other code, such as a stop, are never drawn.
                            if (point.Code == CodeTypes.Normal || (ShowJump && (point.Code == CodeTypes.JumpCode || point.Code == CodeTypes.ChangeLocation)))
                                iRegionGraphics.DrawLine(DrawPen, StartPoint, StitchPoint);
                            // The start point moves on even when the segment was not drawn, so
                            // hidden jumps still reposition the pen.
                            StartPoint = StitchPoint;
                        }
                    }
                }
                for (int i = 0; i < DotList.Count; i++)
                {
                    StartPoint.X = (DotList[i].X * fScaleX + fStartPoint.X);
                    StartPoint.Y = (DotList[i].Y * fScaleX + fStartPoint.Y);
                    // Dots past the end of DotColorList keep the colour of the previous dot. The
                    // first such dots use the brush left by the last region, or the initial white
                    // brush when there are no regions.
                    if (i < DotColorList.Count)
                    {
                        iBrush.Color = DotColorList[i];
                    }
                    // Draws a 4-pixel circle centred on the point, filled and then outlined with
                    // DrawPen, which still holds the last block's colour, or black when there are
                    // no blocks.
                    iRegionGraphics.FillEllipse(iBrush, StartPoint.X - 2, StartPoint.Y - 2, 4, 4);
                    iRegionGraphics.DrawEllipse(DrawPen, StartPoint.X - 2, StartPoint.Y - 2, 4, 4);
                }
                DrawPen.Dispose();
                iBrush.Dispose();
                iRegionGraphics.Dispose();

                return iRegionImage;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Maps an index to a fixed named colour, cycling every 26. Cases 1 to 25 pick a colour,
        /// and 0, multiples of 26 and negative remainders fall to black; for example, 27 % 26 = 1
        /// gives Blue. JEFFile declares its own GetColorData(int), which hides this one for calls
        /// made inside JEFFile.
        /// </summary>
        protected static clsColorData GetColorData(int ColorIndex)
        {
            clsColorData ColorData = new clsColorData();
            ColorIndex = ColorIndex % 26;
            Color curColor;
            switch (ColorIndex)
            {
                case 1:
                    curColor = Color.Blue;
                    break;
                case 2:
                    curColor = Color.Green;
                    break;
                case 3:
                    curColor = Color.Red;
                    break;
                case 4:
                    curColor = Color.Gray;
                    break;
                case 5:
                    curColor = Color.Yellow;
                    break;
                case 6:
                    curColor = Color.CornflowerBlue;
                    break;
                case 7:
                    curColor = Color.Orange;
                    break;
                case 8:
                    curColor = Color.Crimson;
                    break;
                case 9:
                    curColor = Color.Cyan;
                    break;
                case 10:
                    curColor = Color.DarkGreen;
                    break;
                case 11:
                    curColor = Color.Beige;
                    break;
                case 12:
                    curColor = Color.Brown;
                    break;
                case 13:
                    curColor = Color.DeepPink;
                    break;
                case 14:
                    curColor = Color.ForestGreen;
                    break;
                case 15:
                    curColor = Color.Fuchsia;
                    break;
                case 16:
                    curColor = Color.Gold;
                    break;
                case 17:
                    curColor = Color.Chocolate;
                    break;
                case 18:
                    curColor = Color.Magenta;
                    break;
                case 19:
                    curColor = Color.Khaki;
                    break;
                case 20:
                    curColor = Color.LightBlue;
                    break;
                case 21:
                    curColor = Color.LightSalmon;
                    break;
                case 22:
                    curColor = Color.Lime;
                    break;
                case 23:
                    curColor = Color.Pink;
                    break;
                case 24:
                    curColor = Color.Olive;
                    break;
                case 25:
                    curColor = Color.Orange;
                    break;
                default:
                    curColor = Color.Black;
                    break;
            }
            ColorData.R = curColor.R;
            ColorData.G = curColor.G;
            ColorData.B = curColor.B;
            // Color.Name gives the known-colour name, such as "Blue"; brand and number stay empty.
            ColorData.ColorName = curColor.Name;
            ColorData.BrandName = "";
            ColorData.ColorNo = "";
            return ColorData;
        }

        //获取特征尺寸
        public void GetSizeRange()
        {
            // The bounds start from the first block's StartCoord, not from the origin, so an empty
            // StitchBlockList sets both MinXY and MaxXY to (0,0).
            PointF MaxPoint = new PointF(0, 0);
            PointF MinPoint = new PointF(0, 0);
            PointF StartPoint = new PointF(0, 0);
            PointF CurPoint = new PointF(0, 0);
            try
            {
                for (int i = 0; i < StitchBlockList.Count; i++)
                {
                    clsStitchBlock stitchBlock = StitchBlockList[i];
                    if (i == 0)
                    {
                        CurPoint = stitchBlock.StartCoord;
                        MaxPoint.X = CurPoint.X;
                        MaxPoint.Y = CurPoint.Y;
                        MinPoint.X = CurPoint.X;
                        MinPoint.Y = CurPoint.Y;
                    }
                    else if (i > 0)
                    {
                        // StartPoint still holds the previous block's StartCoord from the end of
                        // the last iteration, so it is folded in again before this block's own
                        // StartCoord.
                        CurPoint = StartPoint;
                        // An else-if is enough here because a value above the maximum cannot also
                        // be below the minimum.
                        if (CurPoint.X > MaxPoint.X)
                        {
                            MaxPoint.X = CurPoint.X;
                        }
                        else if (CurPoint.X < MinPoint.X)
                        {
                            MinPoint.X = CurPoint.X;
                        }
                        if (CurPoint.Y > MaxPoint.Y)
                        {
                            MaxPoint.Y = CurPoint.Y;
                        }
                        else if (CurPoint.Y < MinPoint.Y)
                        {
                            MinPoint.Y = CurPoint.Y;
                        }
                        CurPoint = stitchBlock.StartCoord;
                        if (CurPoint.X > MaxPoint.X)
                        {
                            MaxPoint.X = CurPoint.X;
                        }
                        else if (CurPoint.X < MinPoint.X)
                        {
                            MinPoint.X = CurPoint.X;
                        }
                        if (CurPoint.Y > MaxPoint.Y)
                        {
                            MaxPoint.Y = CurPoint.Y;
                        }
                        else if (CurPoint.Y < MinPoint.Y)
                        {
                            MinPoint.Y = CurPoint.Y;
                        }
                    }
                    StartPoint = stitchBlock.StartCoord;
                    for (int j = 0; j < stitchBlock.StitchPath.Count; j++)
                    {
                        clsStitchPoint point = stitchBlock.StitchPath[j];
                        CodeTypes type = point.Code;
                        // Only Normal, jump and change-location points widen the bounds; stop, end
                        // and other codes are left out.
                        if (type == CodeTypes.Normal || type == CodeTypes.JumpCode || type == CodeTypes.ChangeLocation)
                        {
                            CurPoint = point.Pt;
                            if (CurPoint.X > MaxPoint.X)
                            {
                                MaxPoint.X = CurPoint.X;
                            }
                            else if (CurPoint.X < MinPoint.X)
                            {
                                MinPoint.X = CurPoint.X;
                            }
                            if (CurPoint.Y > MaxPoint.Y)
                            {
                                MaxPoint.Y = CurPoint.Y;
                            }
                            else if (CurPoint.Y < MinPoint.Y)
                            {
                                MinPoint.Y = CurPoint.Y;
                            }
                        }
                    }
                }
                // The cast truncates toward zero, so 12.7 becomes 12 and -3.4 becomes -3.
                this.MaxXY.X = (int)MaxPoint.X;
                this.MaxXY.Y = (int)MaxPoint.Y;
                this.MinXY.X = (int)MinPoint.X;
                this.MinXY.Y = (int)MinPoint.Y;
            }
            catch (Exception err)
            {
                // On failure a message box is shown and MinXY and MaxXY keep their earlier values.
                MessageBox.Show("Exception:" + err.Message, "GetSizeRange Error");
            }
        }

        public void MoveToCenter()
        {
            // Finds the integer centre of the current box, truncated toward zero: Min -3 and Max 8
            // give 5/2 = 2, so the box becomes -5 to 6. It must run after GetSizeRange, since it
            // uses MinXY and MaxXY as they stand.
            int centerX = (MaxXY.X + MinXY.X) / 2;
            int centerY = (MaxXY.Y + MinXY.Y) / 2;

            MaxXY.X -= centerX;
            MinXY.X -= centerX;
            MaxXY.Y -= centerY;
            MinXY.Y -= centerY;
            for (int i = 0; i < StitchBlockList.Count; i++)
            {
                clsStitchBlock StitchBlock = StitchBlockList[i];
                // Each block's start and end coordinates and every path point are shifted in place
                // by the same amount.
                StitchBlock.StartCoord.X -= centerX;
                StitchBlock.StartCoord.Y -= centerY;
                StitchBlock.EndCoord.X -= centerX;
                StitchBlock.EndCoord.Y -= centerY;
                for (int j = 0; j < StitchBlock.StitchPath.Count; j++)
                {
                    StitchBlock.StitchPath[j].Pt.X -= centerX;
                    StitchBlock.StitchPath[j].Pt.Y -= centerY;
                }
            }
            // Regions and dots are drawn with the blocks, so they move with them.
            for (int i = 0; i < RegionDataList.Count; i++)
            {
                foreach (List<PointF> ring in RegionDataList[i])
                {
                    for (int j = 0; j < ring.Count; j++)
                    {
                        // PointF is a struct, so each list element is replaced instead of changed
                        // in place.
                        ring[j] = new PointF(ring[j].X - centerX, ring[j].Y - centerY);
                    }
                }
            }
            for (int i = 0; i < DotList.Count; i++)
            {
                DotList[i] = new PointF(DotList[i].X - centerX, DotList[i].Y - centerY);
            }
        }

        public void ModifyEndJump()
        {
            // Walks each block's path from the end, removes change-location points at the tail and
            // lowers JumpCount once per removal. The walk stops at the first point of another
            // kind, so change-location points earlier in the path stay. Counting down keeps j
            // valid after a removal.
            for (int i = 0; i < StitchBlockList.Count; i++)
            {
                clsStitchPoint point;
                for (int j = StitchBlockList[i].StitchPath.Count - 1; j >= 0; j--)
                {
                    point = StitchBlockList[i].StitchPath[j];
                    if (point.Code != CodeTypes.ChangeLocation)
                        break;
                    else
                    {
                        StitchBlockList[i].StitchPath.Remove(point);
                        JumpCount--;
                    }
                }
            }
        }
    }
}
