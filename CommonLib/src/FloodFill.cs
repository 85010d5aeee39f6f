using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;

namespace CommonLib.FloodFill
{
    /// <summary>
    /// One painted area of the block designer: the connected pixels of the block image that have
    /// the colour of the clicked pixel, kept as rectangles in design (hoop) coordinates.
    /// The block image covers the hoop rectangle, one pixel per design unit.
    /// </summary>
    public class BlockRegion : IDisposable
    {
        private PointF _clickPt;
        private Color _paintColor;
        private List<RectangleF> _rects = new List<RectangleF>();

        /// <summary>
        /// Flood-fills BlockImage from the pixel under ClickPt (design coordinates inside Hoop).
        /// A click outside the image gives an empty region.
        /// </summary>
        public BlockRegion(RectangleF Hoop, Bitmap BlockImage, PointF ClickPt, Color PaintColor)
        {
            _clickPt = ClickPt;
            _paintColor = PaintColor;
            if (BlockImage != null && Hoop.Width > 0 && Hoop.Height > 0)
                Fill(Hoop, BlockImage);
        }

        /// <summary>
        /// Copy of a region: click point and colour always, the rectangles only when bCopyRects.
        /// </summary>
        public BlockRegion(BlockRegion Source, bool bCopyRects)
        {
            _clickPt = Source.ClickPt;
            _paintColor = Source.PaintColor;
            if (bCopyRects)
                _rects.AddRange(Source.Rects);
        }

        public PointF ClickPt
        {
            get { return _clickPt; }
        }

        public Color PaintColor
        {
            get { return _paintColor; }
            set { _paintColor = value; }
        }

        public List<RectangleF> Rects
        {
            get { return _rects; }
        }

        public bool Contain(PointF pt)
        {
            for (int i = 0; i < _rects.Count; i++)
            {
                if (_rects[i].Contains(pt)) return true;
            }
            return false;
        }

        public void Dispose()
        {
            _rects.Clear();
        }

        /// <summary>
        /// Scan-line flood fill (4-connected) over the pixels equal to the seed colour; each run of
        /// pixels becomes one rectangle, and runs with the same columns on following rows are merged.
        /// </summary>
        private void Fill(RectangleF hoop, Bitmap img)
        {
            int w = img.Width, h = img.Height;
            float sx = hoop.Width / w, sy = hoop.Height / h;
            int px = (int)Math.Floor((_clickPt.X - hoop.X) / sx);
            int py = (int)Math.Floor((_clickPt.Y - hoop.Y) / sy);
            if (px < 0 || py < 0 || px >= w || py >= h) return;

            int[] pixels = new int[w * h];
            BitmapData data = img.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            try
            {
                for (int y = 0; y < h; y++)
                    System.Runtime.InteropServices.Marshal.Copy(IntPtr.Add(data.Scan0, y * data.Stride), pixels, y * w, w);
            }
            finally
            {
                img.UnlockBits(data);
            }

            int seed = pixels[py * w + px];
            bool[] done = new bool[w * h];
            // runs found on each row: start and end column (inclusive)
            List<int>[] runs = new List<int>[h];
            Stack<Point> stack = new Stack<Point>();
            stack.Push(new Point(px, py));
            while (stack.Count > 0)
            {
                Point p = stack.Pop();
                int y = p.Y;
                int row = y * w;
                if (done[row + p.X] || pixels[row + p.X] != seed) continue;
                int x0 = p.X, x1 = p.X;
                while (x0 > 0 && !done[row + x0 - 1] && pixels[row + x0 - 1] == seed) x0--;
                while (x1 < w - 1 && !done[row + x1 + 1] && pixels[row + x1 + 1] == seed) x1++;
                for (int x = x0; x <= x1; x++) done[row + x] = true;
                if (runs[y] == null) runs[y] = new List<int>();
                runs[y].Add(x0);
                runs[y].Add(x1);

                for (int ny = y - 1; ny <= y + 1; ny += 2)
                {
                    if (ny < 0 || ny >= h) continue;
                    int nrow = ny * w;
                    for (int x = x0; x <= x1; x++)
                    {
                        if (!done[nrow + x] && pixels[nrow + x] == seed)
                        {
                            stack.Push(new Point(x, ny));
                            // skip the rest of this run on the neighbour row
                            while (x < x1 && !done[nrow + x + 1] && pixels[nrow + x + 1] == seed) x++;
                        }
                    }
                }
            }

            // merge runs with the same columns on consecutive rows into one rectangle
            Dictionary<long, int> open = new Dictionary<long, int>();   // (x0,x1) -> start row
            Dictionary<long, int> openPrev = new Dictionary<long, int>();
            for (int y = 0; y <= h; y++)
            {
                open = new Dictionary<long, int>();
                if (y < h && runs[y] != null)
                {
                    for (int i = 0; i < runs[y].Count; i += 2)
                    {
                        long k = ((long)runs[y][i] << 32) | (uint)runs[y][i + 1];
                        int startRow;
                        if (openPrev.TryGetValue(k, out startRow))
                            openPrev.Remove(k);
                        else
                            startRow = y;
                        open[k] = startRow;
                    }
                }
                foreach (KeyValuePair<long, int> kv in openPrev)
                {
                    int x0 = (int)(kv.Key >> 32), x1 = (int)(kv.Key & 0xffffffff);
                    _rects.Add(new RectangleF(hoop.X + x0 * sx, hoop.Y + kv.Value * sy, (x1 - x0 + 1) * sx, (y - kv.Value) * sy));
                }
                openPrev = open;
            }
        }
    }

    /// <summary>
    /// The painted areas of a block design.
    /// </summary>
    public class BlockRegions : List<BlockRegion>
    {
        /// <summary>
        /// Index of the first region that holds the point, or -1.
        /// </summary>
        public int FindRegionIndex(PointF pt)
        {
            for (int i = 0; i < Count; i++)
            {
                if (this[i].Contain(pt)) return i;
            }
            return -1;
        }
    }
}
