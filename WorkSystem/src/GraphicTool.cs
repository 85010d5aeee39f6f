/*
 * Holds the group rotation record, the abstract base for input tools, and shapeMarkLines.
 * shapeMarkLines is a shape whose geometry is a set of polylines plus point lists grouped into
 * regions, all kept in one clsMarkData. Drawing and hit testing both build a GraphicsPath from the
 * polylines, rotate it by the shape's own rotation and then by each group rotation in list order.
 * Resizing has two phases: PresetResizeRectangle writes scaled copies into _presetData, and
 * NewSizeData later moves them into _markData, recomputes the bounding rectangle and rebuilds the
 * hit region. Move also ends in NewSizeData.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Media;
using System.Windows.Forms;
using CommonLib;


namespace WorkSystem
{
    #region GraphicTool

    /// <summary>
    /// A rotation applied to a shape because of its group. Draw and CreateAreaRegion rotate by it
    /// about Center, one entry after another in list order.
    /// </summary>
    public class clsGroupData
    {
        public int GroupID;
        public int Rotation;
        public PointF Center;
        /// <summary>
        /// Defaults are GroupID -1, no rotation, and a center at the origin.
        /// </summary>
        public clsGroupData()
        {
            GroupID = -1;
            Rotation = 0;
            Center = new PointF(0, 0);
        }
    }

    /// <summary>
    /// Base for input tools. Every handler is an empty virtual, so a derived tool overrides only
    /// the mouse and key events it reacts to, and each handler receives the WorkArea it acts on.
    /// </summary>
    abstract class GraphicTool
    {
        // Members
        private Cursor _toolCursor;

        public bool bUndoPt;

        // Constructor
        protected GraphicTool()
        {
        }

        // Cursor Object
        public Cursor ToolCursor
        {
            get { return this._toolCursor; }
            set { this._toolCursor = value; }
        }

        // Methods
        public bool bDone = true;
        public virtual void OnMouseDown(WorkArea WA, MouseEventArgs e)
        {
        }
        public virtual void OnMouseMove(WorkArea WA, MouseEventArgs e)
        { }
        public virtual void OnMouseUp(WorkArea WA, MouseEventArgs e)
        { }
        public virtual void OnMouseDoubleClick(WorkArea WA, MouseEventArgs e)
        { }
        public virtual void OnKeyDown(WorkArea WA, KeyEventArgs e)
        { }
    }
    #endregion

    /// <summary>
    /// A shape drawn from the polylines in its clsMarkData. The regions' point lists are moved and
    /// scaled with it, but they are not part of the drawn path, the hit region or the size
    /// rectangle.
    /// </summary>
    public class shapeMarkLines : shapeRectangle
    {
        /// <summary>
        /// The current geometry. CopyProperty replaces it wholesale, and Move and NewSizeData
        /// rewrite it point by point.
        /// </summary>
        private clsMarkData _markData = new clsMarkData();
        /// <summary>
        /// A scaled copy built by PresetResizeRectangle. It is non-null only between that call and
        /// the next NewSizeData, which consumes and disposes it.
        /// </summary>
        private clsMarkData _presetData;

        #region Initialize, Constructor, Dispose

        public shapeMarkLines()
        {
            this.Initialize();
        }
        /// <summary>
        /// Keeps the passed clsMarkData object itself, not a copy, so disposing this shape also
        /// disposes it. The rotation comes from the mark data and the size rectangle from its
        /// polyline points.
        /// </summary>
        public shapeMarkLines(clsMarkData markData, Color lineColor, int lineWidth)
        {
            this.Initialize();
            _markData = markData;
            this.Rotation = markData.Rotation;
            this.PenColor = lineColor;
            this.PenWidth = lineWidth;
            Filled = false;
            SizeRectangle = GetSizeRectangle();
        }

        public override void Initialize()
        {
            base.Initialize();
        }

        /// <summary>
        /// Also disposes the pending preset copy when a resize was started but never applied.
        /// </summary>
        public override void Dispose()
        {
            _markData.Dispose();
            if (_presetData != null) _presetData.Dispose();
            base.Dispose();
        }
        #endregion

        #region Copy, Clone

        /// <summary>
        /// Builds a fresh shape and fills it through CopyProperty, so the new shape gets its own
        /// clone of the mark data.
        /// </summary>
        public override GraphicShape Clone()
        {
            shapeMarkLines D = new shapeMarkLines();

            D.CopyProperty(this);

            return D;
        }

        /// <summary>
        /// Base properties are copied first. If shapeObj is not a shapeMarkLines, the cast throws
        /// after those are already copied; the error is only shown in a message box and _markData
        /// stays unchanged.
        /// </summary>
        public override void CopyProperty(GraphicShape shapeObj)
        {
            try
            {
                base.CopyProperty(shapeObj);

                shapeMarkLines aShape = (shapeMarkLines)shapeObj;

                _markData = aShape._markData.Clone();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error : " + ex.Message, "CopyProperty");
            }
        }
        #endregion

        #region Drawing, Moving

        public override void Draw(Graphics g, float ZoomFactor, PointF Pan)
        {
            try
            {
                if (!Visible) return;

                g.SmoothingMode = SmoothingMode.AntiAlias;

                Pen locPen = new Pen(this.PenColor, (float)(this.PenWidth));
                // A custom dash pattern takes precedence over the numeric line style, which is
                // cast straight to DashStyle.
                if (this.myDashPattern != null)
                {
                    locPen.DashPattern = this.myDashPattern;
                }
                else
                {
                    locPen.DashStyle = (DashStyle)_lineStyle;
                }


                // StartFigure after each polyline keeps separate polylines from being joined by a
                // connecting segment. A polyline with fewer than two points adds no line.
                GraphicsPath GP = new GraphicsPath();
                foreach (List<PointF> ptsList in _markData.PolylineList)
                {
                    for (int i = 1; i < ptsList.Count; i++)
                    {
                        PointF p1 = ptsList[i - 1];
                        PointF p2 = ptsList[i];

                        GP.AddLine(p1, p2);
                    }
                    GP.StartFigure();
                }

                // The shape's own rotation is applied first, about Center. Then each nonzero group
                // rotation is applied about its own center, before zoom and pan. Any exception
                // while drawing is swallowed, so the shape is simply not drawn.
                if (this.Rotation != 0)
                {
                    Matrix RM = new Matrix();
                    RM.RotateAt((float)this.Rotation, this.Center, MatrixOrder.Append);
                    GP.Transform(RM);
                }

                for (int i = 0; i < this.GroupData.Count; i++)
                {
                    if (GroupData[i].Rotation != 0)
                    {
                        Matrix RM = new Matrix();
                        RM.RotateAt((float)GroupData[i].Rotation, GroupData[i].Center, MatrixOrder.Append);
                        GP.Transform(RM);
                    }
                }


                this.ZoomTranslate(GP, ZoomFactor, Pan);

                g.DrawPath(locPen, GP);

                GP.Dispose();
                locPen.Dispose();
            }
            catch { }
        }

        /// <summary>
        /// Points are PointF structs, so each one is copied, shifted and written back into its
        /// list. Every polyline point and region point moves by dx, dy. NewSizeData then recomputes
        /// the size rectangle and rebuilds the hit region.
        /// </summary>
        public override void Move(float dx, float dy)
        {
            foreach (List<PointF> ptsList in _markData.PolylineList)
            {
                for (int i = 0; i < ptsList.Count; i++)
                {
                    PointF pt = ptsList[i];
                    pt.X += dx;
                    pt.Y += dy;

                    ptsList[i] = pt;
                }
            }

            foreach (clsRegionData region in _markData.RegionsList)
            {
                foreach (List<PointF> ptsList in region.RegionPtsList)
                {
                    for (int i = 0; i < ptsList.Count; i++)
                    {
                        PointF pt = ptsList[i];
                        pt.X += dx;
                        pt.Y += dy;

                        ptsList[i] = pt;
                    }
                }
            }

            NewSizeData();
        }
        #endregion

        #region Region, Contain, Select

        /// <summary>
        /// Returns at once if a path with more than one point already exists. To rebuild, a caller
        /// must run ResetAreaRegion first, as NewSizeData does.
        /// </summary>
        public override void CreateAreaRegion()
        {
            if (this.AreaPath != null && this.AreaPath.PointCount > 1)
                return;

            this.AreaPath = new GraphicsPath();

            foreach (List<PointF> ptList in _markData.PolylineList)
            {
                for (int i = 1; i < ptList.Count; i++)
                {
                    PointF p1 = ptList[i - 1];
                    PointF p2 = ptList[i];

                    // Zero-length segments are left out of the hit path.
                    if (GeoMath.PointsDistance(p1, p2) > 0)
                    {
                        AreaPath.AddLine(p1, p2);
                    }
                }
                AreaPath.StartFigure();
            }


            // Rotates about the center of the unrotated path's bounds. For example, bounds at
            // (0,0) with size 10 by 4 pivot at (5,2).
            if (this.Rotation != 0)
            {
                RectangleF Rect = this.AreaPath.GetBounds();

                Matrix RM = new Matrix();
                RM.RotateAt((float)this.Rotation, new PointF(Rect.Left + Rect.Width / 2, Rect.Top + Rect.Height / 2), MatrixOrder.Append);
                this.AreaPath.Transform(RM);
                RM.Dispose();
            }

            for (int i = 0; i < this.GroupData.Count; i++)
            {
                if (GroupData[i].Rotation != 0)
                {
                    Matrix RM = new Matrix();
                    RM.RotateAt((float)GroupData[i].Rotation, GroupData[i].Center, MatrixOrder.Append);
                    this.AreaPath.Transform(RM);

                    RM.Dispose();
                }
            }

            // PathBound is taken before widening, so it covers the centerlines only, not the
            // stroke width.
            this.PathBound = this.AreaPath.GetBounds();


            // An unfilled shape is hit-tested as a band around its lines. The path is widened with
            // a pen at least 4 units wide, so a pen width of 1 still gives a 4-unit band.
            if (!this.Filled)
            {
                Pen NewPen = new Pen(Color.Black, (float)((this.PenWidth < 4) ? 4 : this.PenWidth));
                GdiPlus.PathWiden.Widen(this.AreaPath, NewPen);
            }

            this.AreaRegion = new Region(AreaPath);
        }

        #endregion

        #region Size Resizing

        /// <summary>
        /// Builds _presetData as a scaled copy of all points, anchored at the handle opposite the
        /// dragged one, without touching _markData. NewSizeData applies the copy later.
        /// </summary>
        public override void PresetResizeRectangle(float ScaleX, float ScaleY, int ResizedHandle)
        {
            try
            {
                PointF RefPt = new PointF(0, 0);    // RefPt(in Nomal Coordinate System)
                // Handles are paired four apart: dragging handle 1 anchors at handle 5, and
                // dragging handle 6 anchors at handle 2.
                if (ResizedHandle < 5)
                    this.GetHandleXY(ResizedHandle + 4, out RefPt);
                else
                    this.GetHandleXY(ResizedHandle - 4, out RefPt);


                // Adjust resizing factor if Resize corner preserving its aspect ratio
                if (this.CornerFixedRatio)
                {
                    // For corner handles with a fixed ratio, both axes take the larger factor.
                    // ScaleX 1.5 and ScaleY 1.2 both become 1.5.
                    if (ResizedHandle == 1 || ResizedHandle == 3 || ResizedHandle == 5 || ResizedHandle == 7)
                    {
                        if (ScaleX > ScaleY)
                            ScaleY = ScaleX;
                        else
                            ScaleX = ScaleY;
                    }
                }


                bPresettingResize = true;
                if (_presetData != null) _presetData.Dispose();

                _presetData = new clsMarkData();

                // _presetData 생성
                foreach (List<PointF> ptList in _markData.PolylineList)
                {
                    List<PointF> ps_list = new List<PointF>();

                    for (int i = 0; i < ptList.Count; i++)
                    {
                        PointF p1 = new PointF(ptList[i].X, ptList[i].Y);

                        // Moves the point so its offset from RefPt is multiplied by the scale.
                        // With RefPt.X 0, p1.X 10 and ScaleX 2, DistX is 10 and the new X is 20. A
                        // scale of 1 leaves the point in place.
                        float DistX = (RefPt.X - p1.X) * (1 - ScaleX);
                        float DistY = (RefPt.Y - p1.Y) * (1 - ScaleY);

                        p1.X += DistX;
                        p1.Y += DistY;

                        ps_list.Add(p1);
                    }

                    _presetData.PolylineList.Add(ps_list);
                }

                foreach (var region in _markData.RegionsList)
                {
                    clsRegionData rd = new clsRegionData();
                    // Each region copy keeps its mark type and is added in the same order, so
                    // regions in _presetData line up by index with those in _markData.
                    rd.MarkType = region.MarkType;

                    foreach (var ptList in region.RegionPtsList)
                    {
                        List<PointF> ps_list = new List<PointF>();

                        for (int i = 0; i < ptList.Count; i++)
                        {
                            PointF p1 = new PointF(ptList[i].X, ptList[i].Y);

                            float DistX = (RefPt.X - p1.X) * (1 - ScaleX);
                            float DistY = (RefPt.Y - p1.Y) * (1 - ScaleY);

                            p1.X += DistX;
                            p1.Y += DistY;

                            ps_list.Add(p1);
                        }

                        rd.RegionPtsList.Add(ps_list);
                    }


                    _presetData.RegionsList.Add(rd);
                }


                base.PresetResizeRectangle(ScaleX, ScaleY, ResizedHandle);
            }
            catch { }
        }

        /// <summary>
        /// Applies a pending preset. Polylines are rebuilt from _presetData, and each existing
        /// region gets the point lists of the preset region at the same index, or none if the
        /// preset has fewer regions. Without a preset, it only refreshes the size rectangle and the
        /// hit region. All presetting flags are cleared at the end.
        /// </summary>
        public override void NewSizeData()
        {
            if (_presetData != null)
            {
                // 기존 위치 정보, 연산용
                PointF pt = new PointF(this.PresetRectangle.X + this.PresetRectangle.Width / 2, this.PresetRectangle.Y + this.PresetRectangle.Height / 2);

                _markData.PolylineList.Clear();

                foreach (List<PointF> oldPts in _presetData.PolylineList)
                {
                    List<PointF> newPts = new List<PointF>();

                    foreach (var pt1 in oldPts)
                    {
                        PointF p1 = new PointF(pt1.X, pt1.Y);

                        // With a rotation, the three calls amount to a translation. The point is
                        // rotated by the angle about Center, then by the negative angle about the
                        // preset rectangle center rotated about Center. The net shift is how far
                        // that rectangle center moves under the rotation. With no rotation, the
                        // point is kept as is.
                        if (bPresettingResize || bEditPoint)
                        {
                            if (this.Rotation != 0)
                            {
                                p1 = GeoMath.Rotate(p1, this.Center, (float)this.Rotation);
                                PointF rp = GeoMath.Rotate(pt, this.Center, (float)this.Rotation);
                                p1 = GeoMath.Rotate(p1, rp, (float)(-this.Rotation));
                            }
                        }

                        newPts.Add(p1);
                    }

                    _markData.PolylineList.Add(newPts);
                }


                for (int r = 0; r < _markData.RegionsList.Count; r++)
                {
                    clsRegionData region = _markData.RegionsList[r];

                    // The region object is reused, so its MarkType stays while its points are
                    // replaced.
                    region.RegionPtsList.Clear();

                    if(r < _presetData.RegionsList.Count)
                    { 
                        foreach (var oldPts in _presetData.RegionsList[r].RegionPtsList)
                        {
                            List<PointF> newPts = new List<PointF>();

                            foreach (var pt1 in oldPts)
                            {
                                PointF p1 = new PointF(pt1.X, pt1.Y);

                                if (bPresettingResize || bEditPoint)
                                {
                                    if (this.Rotation != 0)
                                    {
                                        p1 = GeoMath.Rotate(p1, this.Center, (float)this.Rotation);
                                        PointF rp = GeoMath.Rotate(pt, this.Center, (float)this.Rotation);
                                        p1 = GeoMath.Rotate(p1, rp, (float)(-this.Rotation));
                                    }
                                }

                                newPts.Add(p1);
                            }

                            region.RegionPtsList.Add(newPts);
                        }
                    }
                }


                _presetData.Dispose();
                _presetData = null;
            }

            this.SizeRectangle = this.GetSizeRectangle();

            // ResetAreaRegion must run first; otherwise CreateAreaRegion would return early on the
            // old path.
            this.ResetAreaRegion();
            this.CreateAreaRegion();

            bPresetting = false;
            bPresettingResize = false;
            bEditPoint = false;
        }

        public override void NewRotationData()
        {
            base.NewRotationData();
            // Keeps the mark data's rotation in step with the shape after a rotation is applied.
            _markData.Rotation = this.Rotation;
        }

        public override void Normalize()
        {
            SizeRectangle = GetSizeRectangle();
        }

        /// <summary>
        /// Returns the axis-aligned bounds of the polyline points only, and also stores them in
        /// _markData.RectSize. A zero extent is padded to 3: a line from (0,5) to (10,5) gives the
        /// rectangle (0,5,10,3). With no points, the sentinel values are left in place.
        /// </summary>
        private RectangleF GetSizeRectangle()
        {
            float sx = 999999f;
            float sy = 999999f;
            float ex = -999999f;
            float ey = -999999f;

            foreach (var ptList in _markData.PolylineList)
            {
                for (int i = 0; i < ptList.Count; i++)
                {
                    if (ptList[i].X < sx) sx = ptList[i].X;
                    if (ptList[i].Y < sy) sy = ptList[i].Y;
                    if (ptList[i].X > ex) ex = ptList[i].X;
                    if (ptList[i].Y > ey) ey = ptList[i].Y;
                }
            }

            if (sx == ex) ex += 3;
            if (sy == ey) ey += 3;

            RectangleF newRect = new RectangleF(sx, sy, ex - sx, ey - sy);


            _markData.RectSize = newRect;


            return newRect;
        }
        #endregion

        #region Getter
        /// <summary>
        /// Syncs the rotation into the held data, then hands out its Clone result instead of the
        /// held object.
        /// </summary>
        public clsMarkData GetMarkData()
        {
            _markData.Rotation = this.Rotation;
            return _markData.Clone();
        }
        #endregion
    }
}
