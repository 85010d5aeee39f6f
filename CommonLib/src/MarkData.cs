/*
 * Holds a mark as outline polylines plus filled regions and produces copies, moves, rotations and
 * a preview image of it. clsRegionData groups polygons of one RegionTypes value. In the preview,
 * the first polygon of a group is the outer shape and the later ones are cut out of it. Clone
 * builds fully separate point lists, which lets GetMarkTransformData rotate the copy without
 * touching the original. Move shifts points in place, while DrawMarkBitmap only reads the data and
 * maps it into pixels, using RectSize as the bounds.
 */
using System.Collections.Generic;
using System.Drawing;

namespace CommonLib
{
    public class clsRegionData
    {
        public RegionTypes MarkType;
        public List<List<PointF>> RegionPtsList;
        public clsRegionData()
        {
            RegionPtsList = new List<List<PointF>>();
        }

        /// <summary>
        /// Empties each polygon list and then the outer list. Nothing unmanaged is released, so the
        /// object stays usable with no polygons.
        /// </summary>
        public void Dispose()
        {
            for (int i = 0 ; i < RegionPtsList.Count ; i++)
            {
                RegionPtsList[i].Clear();
            }
            RegionPtsList.Clear();
        }
    }

    public class clsMarkData
    {
        public string MarkName;
        public short FileType; // 0 : *.pes , 1 : *.mit
        public RectangleF RectSize;
        public int Rotation; // Unit : degree
        public List<List<PointF>> PolylineList;
        public List<clsRegionData> RegionsList;
        public clsMarkData()
        {
            MarkName = "";
            FileType = 0;
            Rotation = 0;
            PolylineList = new List<List<PointF>>();
            RegionsList = new List<clsRegionData>();
        }

        public void Dispose()
        {
            for (int i = 0 ; i < PolylineList.Count ; i++)
            {
                PolylineList[i].Clear();
            }
            PolylineList.Clear();

            for (int i = 0 ; i < RegionsList.Count ; i++)
            {
                RegionsList[i].Dispose();
            }
            RegionsList.Clear();
        }

        /// <summary>
        /// Deep copy: new outer and inner lists with copied points, so edits to the result do not
        /// reach this mark's lists. An exception yields null rather than a partial copy.
        /// </summary>
        public clsMarkData Clone()
        {
            try
            {
                clsMarkData ret = new clsMarkData();
                ret.MarkName = MarkName;
                ret.FileType = FileType;
                ret.RectSize = RectSize;
                ret.Rotation = Rotation;
                foreach (List<PointF> pts in PolylineList)
                {
                    List<PointF> poly = new List<PointF>();
                    foreach (PointF pt in pts)
                    {
                        poly.Add(new PointF(pt.X, pt.Y));
                    }
                    ret.PolylineList.Add(poly);
                }
                foreach (clsRegionData region in RegionsList)
                {
                    clsRegionData rgn = new clsRegionData();
                    rgn.MarkType = region.MarkType;
                    foreach (List<PointF> pts in region.RegionPtsList)
                    {
                        List<PointF> poly = new List<PointF>();
                        foreach (PointF pt in pts)
                        {
                            poly.Add(new PointF(pt.X, pt.Y));
                        }
                        rgn.RegionPtsList.Add(poly);
                    }
                    ret.RegionsList.Add(rgn);
                }
                return ret;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Offsets every polyline and region point in place. RectSize is left unchanged.
        /// </summary>
        public void Move( float dx, float dy )
        {
            try
            {
                foreach (List<PointF> pts in PolylineList)
                {
                    for (int i = 0 ; i < pts.Count ; i++)
                    {
                        // PointF is a struct, so the indexer returns a copy. The modified copy has
                        // to be stored back, or the list would not change.
                        PointF pt = pts[i];
                        pt.X += dx;
                        pt.Y += dy;
                        pts[i] = pt;
                    }
                }
                foreach (clsRegionData region in RegionsList)
                {
                    foreach (List<PointF> pts in region.RegionPtsList)
                    {
                        for (int i = 0 ; i < pts.Count ; i++)
                        {
                            PointF pt = pts[i];
                            pt.X += dx;
                            pt.Y += dy;
                            pts[i] = pt;
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Returns a copy with the rotation applied to its points and Rotation reset to 0, so the
        /// result can be drawn without further rotation. This mark is unchanged, and with Rotation
        /// 0 the result is a plain copy.
        /// </summary>
        public clsMarkData GetMarkTransformData()
        {
            clsMarkData ret = this.Clone();
            try
            {
                if (Rotation != 0)
                {
                    // Points turn about the center of RectSize; a rect at (10,20) sized 40x60
                    // gives the pivot (30,50).
                    PointF ptRef = new PointF(this.RectSize.X + this.RectSize.Width * 0.5f, this.RectSize.Y + this.RectSize.Height * 0.5f);
                    foreach (List<PointF> pts in ret.PolylineList)
                    {
                        for (int i = 0 ; i < pts.Count ; i++)
                        {
                            PointF pt = GeoMath.Rotate(pts[i], ptRef, this.Rotation);
                            pts[i] = pt;
                        }
                    }
                    foreach (clsRegionData region in ret.RegionsList)
                    {
                        foreach (List<PointF> pts in region.RegionPtsList)
                        {
                            for (int i = 0 ; i < pts.Count ; i++)
                            {
                                PointF pt = GeoMath.Rotate(pts[i], ptRef, this.Rotation);
                                pts[i] = pt;
                            }
                        }
                    }
                    // Reached only after every point has been rotated. An exception earlier leaves
                    // the copy's Rotation at the original value.
                    ret.Rotation = 0;
                }
            }
            catch { }
            return ret;
        }

        /// <summary>
        /// Renders the mark into a new white bitmap, filling regions first and then drawing
        /// polylines over them in black. With bRealScale the scale does not depend on the mark's
        /// size; otherwise the mark is fitted inside a 5-pixel margin. If anything in the try
        /// fails, a white bitmap of the requested size with a red X is returned instead.
        /// </summary>
        public Bitmap DrawMarkBitmap( int bmpWidth, int bmpHeight, bool bDrawBound, bool bRealScale, float RealScaleX, float RealScaleY )
        {
            Bitmap bmp = null;
            try
            {
                RectangleF rcSize = this.RectSize;
                float rate = 1;
                if (bRealScale)
                {
                    if (rcSize.Width > 0)
                    {
                        rate = ((bmpWidth - 10) / rcSize.Width);
                        // The rect size cancels out, so rate becomes
                        // (bmpWidth-10)/(RealScaleX*250) and every mark drawn into the same bitmap
                        // size shares one scale. A 260-pixel bitmap with RealScaleX 1 gives
                        // 250/250 = 1 pixel per unit. A zero width falls back to the height with
                        // RealScaleY.
                        rate = rate * (rcSize.Width / RealScaleX) / 250.0f;
                    }
                    else
                    {
                        rate = ((bmpHeight - 10) / rcSize.Height);
                        rate = rate * (rcSize.Height / RealScaleY) / 250.0f;
                    }
                }
                else
                {
                    // Fit mode takes the smaller of the width and height ratios so both dimensions
                    // fit. A 210x110 bitmap with a 100x50 rect gives 2 and 2; with a 100x20 rect
                    // it gives 2 and 5, so 2 is used. A zero dimension leaves its ratio at 1.
                    if (rcSize.Width > 0) rate = ((bmpWidth - 10) / rcSize.Width);
                    float rate1 = 1;
                    if (rcSize.Height > 0) rate1 = ((bmpHeight - 10) / rcSize.Height);
                    if (rate1 < rate) rate = rate1;
                }
                // The X offset places the horizontal center of RectSize at the bitmap's middle
                // column.
                PointF ptOfs = new PointF(bmpWidth * 0.5f - (rcSize.X + rcSize.Width * 0.5f) * rate, bmpHeight * 0.5f + (rcSize.Y + rcSize.Height * 0.5f) * rate);
                bmp = new Bitmap(bmpWidth, bmpHeight);
                Graphics g = Graphics.FromImage(bmp);
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.Clear(Color.White);
                PointF ptFrom = new PointF(0, 0);
                PointF ptTo = new PointF(0, 0);
                Pen pen = new Pen(Color.Black);
                Brush br = new SolidBrush(Color.White);
                Color engrColor = Color.FromArgb(187, 164, 255);
                Color rawEdgeColor = Color.FromArgb(102, 102, 255);
                foreach (clsRegionData rgn in this.RegionsList)
                {
                    System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
                    // A group with no polygons keeps this default region, which is infinite, so
                    // its fill covers the whole bitmap.
                    Region reg = new Region();
                    bool bFirst = true;
                    foreach (List<PointF> pts in rgn.RegionPtsList)
                    {
                        // One path is reused: each polygon is taken into the region or excluded
                        // from it before the next Reset.
                        path.Reset();
                        PointF[] points = new PointF[pts.Count];
                        int ni = 0;
                        foreach (PointF pt in pts)
                        {
                            points[ni].X = pt.X * rate + ptOfs.X;
                            points[ni].Y = pt.Y * rate + ptOfs.Y;
                            ni++;
                        }
                        path.AddLines(points);
                        path.CloseFigure();
                        // The first polygon is the outer outline, and every later one is cut out
                        // of it, so inner polygons appear as holes.
                        if (bFirst)
                        {
                            reg = new Region(path);
                            bFirst = false;
                        }
                        else reg.Exclude(path);
                    }
                    // Only these two types switch the brush. Other types use the brush left by the
                    // previous region, which is white for the first region.
                    if (rgn.MarkType == RegionTypes.Emboss)
                    {
                        br = new SolidBrush(engrColor);
                    }
                    else if (rgn.MarkType == RegionTypes.Engrave)
                    {
                        br = new SolidBrush(rawEdgeColor);
                    }
                    g.FillRegion(br, reg);
                    reg.Dispose();
                    path.Dispose();
                }
                // Each polyline is drawn as joined segments starting from its first point, so a
                // one-point polyline draws nothing.
                foreach (List<PointF> pts in this.PolylineList)
                {
                    bool bFirst = true;
                    foreach (PointF pt in pts)
                    {
                        if (bFirst)
                        {
                            ptFrom.X = pt.X * rate + ptOfs.X;
                            ptFrom.Y = pt.Y * rate + ptOfs.Y;
                            bFirst = false;
                        }
                        else
                        {
                            ptTo.X = pt.X * rate + ptOfs.X;
                            ptTo.Y = pt.Y * rate + ptOfs.Y;
                            g.DrawLine(pen, ptFrom, ptTo);
                            ptFrom = ptTo;
                        }
                    }
                }
                if (bDrawBound) g.DrawRectangle(new Pen(Color.LightGray), 0, 0, bmpWidth - 1, bmpHeight - 1);
                pen.Dispose();
                br.Dispose();
                g.Dispose();
            }
            catch
            {
                // The bitmap may not have been created yet.
                if (bmp != null) bmp.Dispose();
                bmp = null;
            }
            // Fallback image for any failure above: white, with a centered red X and a gray border
            // drawn whether or not bDrawBound was set. This block is outside the try, so an error
            // here reaches the caller.
            if (bmp == null)
            {
                bmp = new Bitmap(bmpWidth, bmpHeight);
                Graphics g = Graphics.FromImage(bmp);
                g.Clear(Color.White);
                Brush br = new SolidBrush(Color.Red);
                Font fn = new Font("Tohoma", 36);
                StringFormat sf = StringFormat.GenericDefault;
                sf.Alignment = StringAlignment.Center;
                sf.LineAlignment = StringAlignment.Center;
                g.DrawString("X", fn, br, new Rectangle(0, 0, bmpWidth, bmpHeight), sf);
                g.DrawRectangle(new Pen(Color.LightGray), 0, 0, bmpWidth - 1, bmpHeight - 1);
                br.Dispose();
                g.Dispose();
            }
            return bmp;
        }
    }
}
