/*
 * A rectangle shape stored as one axis-aligned SizeRectangle plus a Rotation, with the behaviour a
 * shape needs around it. That covers drawing with rotation, group rotations and zoom/pan applied
 * in that order, a dashed preview during moves and resizes, and a cached hit-test region. It also
 * covers eight resize handles (nine when CanRotate), flipping, stitch-path output and binary
 * persistence. PresetMoveData and PresetResizeRectangle set bPresetting or bPresettingResize and
 * fill PresetRectangle so DrawPreset can show the pending result, while Move commits the shift and
 * clears bPresetting. CreateAreaRegion builds AreaPath and AreaRegion once and reuses them; Move
 * and Flip call ResetAreaRegion after changing geometry. ReadFile and WriteFile mirror each other,
 * converting between data units and file units with the given scales.
 */
using System.IO;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using static CommonLib.ZH_StitchGlobal;

namespace WorkSystem
{
    public class shapeRectangle :GraphicShape
    {
        /// <summary>
        /// Handles 1 to 8 ring the rectangle (see RelocateHandlePoint). The ninth exists only when
        /// rotation is allowed, and GetHandleCursor gives it its own cursor.
        /// </summary>
        public override int HandleCount
        {
            get
            {
                if (CanRotate)
                    return 9;
                else
                    return 8;
            }
        }
    
        /// <summary>
        /// Used by Clone, which overwrites this placeholder 1x1 box through CopyProperty.
        /// </summary>
        public shapeRectangle() 
        {
            this.Initialize();
            this.SetRectangle(0, 0, 1, 1);
        }
        public shapeRectangle(float x, float y, float width, float height, Color lineColor, Color fillColor, bool filled, int lineWidth)
        {
            this.Initialize();
            this.SizeRectangle= new RectangleF(x, y, width, height);
            this.PenColor = lineColor;
            this.FillColor = fillColor;
            this.Filled = filled;
            this.PenWidth= lineWidth;
        }

        /// <summary>
        /// Default 60x60 box whose bottom-right corner is (x, y), matching the preview the
        /// rectangle tool draws before a press.
        /// </summary>
        public shapeRectangle(float x, float y, Color lineColor, Color fillColor, bool filled, int lineWidth)
        {
            this.Initialize();
            this.SizeRectangle = new RectangleF(x - 60, y - 60, 60, 60);
            this.PenColor = lineColor;
            this.FillColor = fillColor;
            this.Filled = filled;
            this.PenWidth = lineWidth;
        }

        /// <summary>
        /// ClosePath is set after base.Initialize so the base defaults do not replace it.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            this.ClosePath = true;
        }

        public override GraphicShape Clone()
        {
            shapeRectangle s = new shapeRectangle();
            s.CopyProperty(this);
            return s;
        }

        /// <summary>
        /// Builds the outline in data space and rotates it about Center. It then applies each
        /// group's rotation about that group's center in list order, and only then converts to
        /// screen with ZoomTranslate. Any exception is swallowed, so a failure only skips the rest
        /// of this shape's drawing.
        /// </summary>
        public override void Draw(Graphics g, float ZoomFactor, PointF Pan)
        {
            try
            {
                if (!Visible) return;

                g.SmoothingMode = SmoothingMode.AntiAlias;

                Pen p = new Pen(PenColor, PenWidth);
                p.DashStyle = (DashStyle)_lineStyle;
                // An empty pen color still gets a visible outline, dark gray and dashed,
                // overriding the line style.
                if (PenColor == Color.Empty)
                {
                    p.Color = Color.DarkGray;
                    p.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                }
                Brush b = new SolidBrush(FillColor);

                System.Drawing.Drawing2D.GraphicsPath Path = new System.Drawing.Drawing2D.GraphicsPath();

                Path.AddRectangle(this.SizeRectangle);
                if (this.Rotation != 0)
                {
                    Matrix m = new Matrix();
                    m.RotateAt(this.Rotation, this.Center, MatrixOrder.Append);
                    Path.Transform(m);
                }
                for (int i = 0; i < GroupData.Count; i++)
                {
                    if (GroupData[i].Rotation != 0)
                    {
                        Matrix m = new Matrix();
                        m.RotateAt(GroupData[i].Rotation, GroupData[i].Center, MatrixOrder.Append);
                        Path.Transform(m);
                    }
                }

                ZoomTranslate(Path, ZoomFactor, Pan);

                // Fill comes before the outline so the border is drawn on top.
                if (this.Filled)
                    g.FillPath(b, Path);
                g.DrawPath(p, Path);

                Path.Dispose();
                p.Dispose();
                b.Dispose();

            }
            catch
            {

            }
        }

        /// <summary>
        /// Draws the pending move or resize as a gray dashed outline, and returns at once when
        /// neither preset flag is set.
        /// </summary>
        public override void DrawPreset(Graphics g, float ZoomFactor, PointF Pan)
        {
            try
            {
                if (!this.bPresetting && !this.bPresettingResize) return;

                g.SmoothingMode = SmoothingMode.AntiAlias;

                Pen p = new Pen(Color.Gray);
                p.DashPattern = WorkArea.DashPattern1;

                GraphicsPath Path = new GraphicsPath();
                Path.AddRectangle(this.PresetRectangle);
                // A move preview rotates about the shifted preset box's own center. A resize
                // preview rotates about the shape's current Center by its current Rotation.
                if (this._presetRotation != 0)
                {
                    Matrix m = new Matrix();
                    if (this.bPresetting)
                    {
                        PointF ptCenter = new System.Drawing.PointF(PresetRectangle.Left + PresetRectangle.Width / 2, PresetRectangle.Top + PresetRectangle.Height / 2);
                        m.RotateAt(_presetRotation, ptCenter, MatrixOrder.Append);
                    }
                    else
                        m.RotateAt(this.Rotation, this.Center, MatrixOrder.Append);
                    Path.Transform(m);
                    m.Dispose();
                }
                for (int i = 0; i < this.GroupData.Count; i++)
                {
                    if (this.GroupData[i].Rotation != 0)
                    {
                        Matrix m = new Matrix();
                        m.RotateAt(GroupData[i].Rotation, GroupData[i].Center, MatrixOrder.Append);
                        Path.Transform(m);
                    }
                }

                ZoomTranslate(Path, ZoomFactor, Pan);

                g.DrawPath(p, Path);

                Path.Dispose();
                p.Dispose();
            }
            catch
            {

            }
        }

        /// <summary>
        /// Cached hit-test geometry: returns at once when AreaPath already holds more than one
        /// point. PathBound takes the bounds after rotations but before widening, so it does not
        /// include the pen width.
        /// </summary>
        public override void CreateAreaRegion()
        {
            if (AreaPath != null && AreaPath.PointCount > 1)
                return;
            AreaPath = new GraphicsPath();
            AreaPath.AddRectangle(this.SizeRectangle);

            if (this.Rotation != 0)
            {
                // The bounds center of the unrotated box is its middle, so this rotates about the
                // box center.
                RectangleF rect =  AreaPath.GetBounds();
                
                Matrix m = new Matrix();
                m.RotateAt(this.Rotation, new PointF(rect.Left + rect.Width / 2, rect.Top + rect.Height / 2), MatrixOrder.Append);
                AreaPath.Transform(m);
                m.Dispose();
            }
            for (int i = 0; i < GroupData.Count; i++)
            {
                if (GroupData[i].Rotation != 0)
                {
                    Matrix m = new Matrix();
                    m.RotateAt(GroupData[i].Rotation, GroupData[i].Center, MatrixOrder.Append);
                    AreaPath.Transform(m);
                    m.Dispose();
                }
            }

            this.PathBound = AreaPath.GetBounds();

            // Only an unfilled rectangle is widened, with a pen of width PenWidth but at least 4.
            // A filled one keeps the plain rotated box as its region.
            if (!this.Filled)
            {
                if (this.SizeRectangle.Width > 0 || this.SizeRectangle.Height > 0)
                {
                    Pen p = new Pen(Color.Black, (this.PenWidth < 4) ? 4 : this.PenWidth);
                    GdiPlus.PathWiden.Widen(AreaPath, p);
                }
            }
            AreaRegion = new Region(AreaPath);
        }

        /// <summary>
        /// Picks a resize cursor that matches how each handle sits after rotation. Handle 9 always
        /// gets UDCursor[2]; higher numbers, or any handle when CanResize is false, get the default
        /// arrow. Rotation falls into sectors around 0/180, 45/225, 135/315, with the rest going to
        /// 90/270. Opposite handles share a cursor, and each sector shifts the mapping by one
        /// handle. Example: at 45°, top-left handle 1, normally SizeNWSE, shows SizeNS.
        /// </summary>
        public override Cursor GetHandleCursor(int HandleNo, Cursor[] UDCursor)
        {
            if (HandleNo == 9)
                return UDCursor[2];
            else if (HandleNo > 9 || !CanResize)
                return Cursors.Default;


            if ((this.Rotation > 337.5 || this.Rotation < 22.5) || (this.Rotation > 167.5 && this.Rotation < 202.5))
            {
                switch (HandleNo)
                {
                    case 1:
                    case 5:
                        return Cursors.SizeNWSE;
                    case 2:
                    case 6:
                        return Cursors.SizeNS;
                    case 3:
                    case 7:
                        return Cursors.SizeNESW;
                    case 4:
                    case 8:
                        return Cursors.SizeWE;
                }
            }
            else if ((this.Rotation > 22.5 && this.Rotation < 67.5) || (this.Rotation > 202.5 && this.Rotation < 247.5))
            {
                switch (HandleNo)
                {
                    case 1:
                    case 5:
                        return Cursors.SizeNS;
                    case 2:
                    case 6:
                        return Cursors.SizeNESW;
                    case 3:
                    case 7:
                        return Cursors.SizeWE;
                    case 4:
                    case 8:
                        return Cursors.SizeNWSE;
                }
            }
            else if ((this.Rotation > 292.5 && this.Rotation < 337.5) || (this.Rotation > 112.5 && this.Rotation < 167.5))
            {
                switch (HandleNo)
                {
                    case 1:
                    case 5:
                        return Cursors.SizeWE;
                    case 2:
                    case 6:
                        return Cursors.SizeNWSE;
                    case 3:
                    case 7:
                        return Cursors.SizeNS;
                    case 4:
                    case 8:
                        return Cursors.SizeNESW;
                }
            }
            else
            {
                switch (HandleNo)
                {
                    case 1:
                    case 5:
                        return Cursors.SizeNESW;
                    case 2:
                    case 6:
                        return Cursors.SizeWE;
                    case 3:
                    case 7:
                        return Cursors.SizeNWSE;
                    case 4:
                    case 8:
                        return Cursors.SizeNS;
                }
            }
            return Cursors.Default;
        }

        /// <summary>
        /// Moves only the edges tied to the dragged handle: 1 top-left, 2 top, 3 top-right, 4
        /// right, 5 bottom-right, 6 bottom, 7 bottom-left, 8 left. Example: box (0,0,10,10) with
        /// handle 5 dragged to (15,20) becomes (0,0,15,20). Any other number passes the unchanged
        /// box to SetRectangle.
        /// </summary>
        public override void RelocateHandlePoint(PointF Pt, int HandleNo)
        {
            float x1 = this.SizeRectangle.Left;
            float y1 = SizeRectangle.Top;
            float x2 = SizeRectangle.Right;
            float y2 = SizeRectangle.Bottom;

            switch (HandleNo)
            {
                case 1:
                    x1 = Pt.X;
                    y1 = Pt.Y;
                    break;
                case 2:
                    y1 = Pt.Y;
                    break;
                case 3:
                    x2 = Pt.X;
                    y1 = Pt.Y;
                    break;
                case 4:
                    x2 = Pt.X;
                    break;
                case 5:
                    x2 = Pt.X;
                    y2 = Pt.Y;
                    break;
                case 6:
                    y2 = Pt.Y;
                    break;
                case 7:
                    x1 = Pt.X;
                    y2 = Pt.Y;
                    break;
                case 8:
                    x1 = Pt.X;
                    break;
            }


            this.SetRectangle(x1, y1, x2 - x1, y2 - y1);
        }

        /// <summary>
        /// A hidden shape never intersects. Otherwise the region is built if needed and checked for
        /// any overlap with the rectangle.
        /// </summary>
        public override bool IntersectsWith(RectangleF rectangle)
        {
            if (!_visible) return false;

            CreateAreaRegion();

            return AreaRegion.IsVisible(rectangle);

        }

        /// <summary>
        /// Commits a move by shifting the box and ending the move preview. It then calls
        /// ResetAreaRegion, since the cached region still describes the old position.
        /// </summary>
        public override void Move(float dx, float dy)
        {
            SizeRectangle = new RectangleF(SizeRectangle.X + dx, SizeRectangle.Y + dy, SizeRectangle.Width, SizeRectangle.Height);
            this.bPresetting = false;
            this.ResetAreaRegion();
        }
        /// <summary>
        /// Mirrors the shape. When it has group data, the box is reflected about the last GroupData
        /// entry's center: x' = 2·cx − x − width, or the same in Y when bFlipType is not 0.
        /// Example: cx = 50, x = 10, width 20 gives x' = 70, so 10..30 maps to 70..90. Without
        /// group data the box stays where it is, since an axis-aligned box mirrored about its own
        /// center is unchanged.
        /// </summary>
        public override void Flip(byte bFlipType)
        {
            float cx = Center.X;
            float cy = Center.Y;

            if (GroupData.Count > 0)
            {
                cx = GroupData[GroupData.Count - 1].Center.X;
                cy = GroupData[GroupData.Count - 1].Center.Y;

                float x = SizeRectangle.X;
                float y = SizeRectangle.Y;

                if (bFlipType == 0)
                {
                    x = 2 * cx - x - SizeRectangle.Width;
                }
                else
                {
                    y = 2 * cy - y - SizeRectangle.Height;
                }
                SizeRectangle = new System.Drawing.RectangleF(x, y, SizeRectangle.Width, SizeRectangle.Height);
            }

            // Either flip reverses a positive rotation to 360 − Rotation, e.g. 30 becomes 330, and
            // the preset rotation follows so previews match.
            if (this.Rotation > 0)
            {
                this.Rotation = 360 - this.Rotation;
                this._presetRotation = this.Rotation;
            }

            this.ResetAreaRegion();
        }

        /// <summary>
        /// Move preview: offsets a copy of the box and copies the rotation for DrawPreset.
        /// SizeRectangle stays untouched until Move.
        /// </summary>
        public override void PresetMoveData(float dx, float dy)
        {
            bPresetting = true;
            _presetRotation = this.Rotation;
            PresetRectangle = new RectangleF(SizeRectangle.X + dx, SizeRectangle.Y + dy, SizeRectangle.Width, SizeRectangle.Height);
        }

        /// <summary>
        /// Resize preview. The fixed point is the handle opposite the dragged one (handle ±4, so
        /// 1↔5 and 3↔7), and with CornerFixedRatio the corner handles use the larger scale on both
        /// axes. Each unrotated corner moves to ref + (pt − ref)·scale. Example: ref.X 0, pt.X 10
        /// and ScaleX 2 give dx = (0−10)(1−2) = 10, so X becomes 20.
        /// </summary>
        public override void PresetResizeRectangle(float ScaleX, float ScaleY, int ResizedHandle)
        {
            PointF ptReference = new PointF(0, 0);
            if (ResizedHandle < 5)
                GetHandleXY(ResizedHandle + 4, out ptReference);
            else
                GetHandleXY(ResizedHandle - 4, out ptReference);

            if (this.CornerFixedRatio)
                switch (ResizedHandle)
                {
                    case 1:
                    case 3:
                    case 5:
                    case 7:
                        if (ScaleX > ScaleY)
                        {
                            ScaleY = ScaleX;
                        }
                        else
                        {
                            ScaleX = ScaleY;
                        }
                        break;
                }

            bPresettingResize = true;

            List<PointF> ptList = GetPointList(false);

            float minX = float.MaxValue;
            float minY = float.MaxValue;
            float maxX = float.MinValue;
            float maxY = float.MinValue;

            for (int i = 0; i < ptList.Count; i++)
            {
                PointF pt = new PointF(ptList[i].X, ptList[i].Y);
                float dx = (ptReference.X - pt.X) * (1f - ScaleX);
                float dy = (ptReference.Y - pt.Y) * (1 - ScaleY);
                pt.X += dx;
                pt.Y += dy;

                if (pt.X < minX) minX = pt.X;
                if (pt.Y < minY) minY = pt.Y;
                if (pt.X > maxX) maxX = pt.X;
                if (pt.Y > maxY) maxY = pt.Y;


            }
            // A zero width or height is bumped to 3 so the preview box never collapses to a line.
            if (minX == maxX) maxX += 3;
            if (minY == maxY) maxY += 3;

            this.PresetRectangle = new RectangleF(minX, minY, maxX - minX, maxY - minY);
        }
        /// <summary>
        /// Corners in the order top-left, top-right, bottom-right, bottom-left for a box with
        /// positive size; with bTransform, each one goes through Transform first.
        /// </summary>
        public override List<PointF> GetPointList(bool bTransform)
        {
            List<PointF> ptList = new List<PointF>();
            PointF pt = new PointF(SizeRectangle.X, SizeRectangle.Y);

            PointF pt1 = new PointF(SizeRectangle.X + SizeRectangle.Width, SizeRectangle.Y);
            PointF pt2 = new PointF(SizeRectangle.X + SizeRectangle.Width, SizeRectangle.Y + SizeRectangle.Height);
            PointF pt3 = new PointF(SizeRectangle.X, SizeRectangle.Y + SizeRectangle.Height);

            if (bTransform)
            {
                pt = Transform(pt);
                pt1 = Transform(pt1);
                pt2 = Transform(pt2);
                pt3 = Transform(pt3);
            }
            ptList.Add(pt);
            ptList.Add(pt1);
            ptList.Add(pt2);
            ptList.Add(pt3);

            return ptList;
        }

        /// <summary>
        /// Loads the stitch parameters, then emits one ENDPATH loop of five transformed points,
        /// repeating the first corner at the end to close it. This shape is appended to ObjectList
        /// right after its points, so the two lists grow together.
        /// </summary>
        public override void GetStitchInfo(List<VectorPoints> AllShapePointList, StitchPara StitchPara, List<GraphicShape> ObjectList)
        {
            GetStitchParameter(StitchPara);

            float x1 = SizeRectangle.X;
            float y1 = SizeRectangle.Y;

            VectorPoints VectorPointList = new VectorPoints(true);
            VectorPointList.VectorType = VectorPathType.ENDPATH;
            VectorPointList.VPoints.Add(Transform(x1, y1));
            VectorPointList.VPoints.Add(Transform(x1 + SizeRectangle.Width, y1));
            VectorPointList.VPoints.Add(Transform(x1 + SizeRectangle.Width, y1 + SizeRectangle.Height));
            VectorPointList.VPoints.Add(Transform(x1, y1 + SizeRectangle.Height));
            VectorPointList.VPoints.Add(Transform(x1, y1));

            AllShapePointList.Add(VectorPointList);
            ObjectList.Add(this);
        }

        /// <summary>
        /// Reads after the base fields, in the order WriteFile writes them: x, y, width, height as
        /// single floats scaled to data units. Only y is negated; height is not. Any exception
        /// returns false, possibly leaving the stream part-read.
        /// </summary>
        public override bool ReadFile(BinaryReader reader, float RealScaleX, float RealScaleY, string readFileVersion)
        {
            try
            {
                if (!base.ReadFile(reader, RealScaleX, RealScaleY, readFileVersion))
                    return false;

                float x = reader.ReadSingle() * RealScaleX;
                float y = -reader.ReadSingle() * RealScaleY;
                float width = reader.ReadSingle() * RealScaleX;
                float height = reader.ReadSingle() * RealScaleY;
                SizeRectangle = new RectangleF(x, y, width, height);

                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Inverse of ReadFile: divides by the scales and negates y. Data y −20 at RealScaleY 2 is
        /// written as 10 and read back as −20.
        /// </summary>
        public override bool WriteFile(BinaryWriter writer, float RealScaleX, float RealScaleY)
        {
            try
            {
                if (!base.WriteFile(writer, RealScaleX, RealScaleY))
                    return false;

                float x = SizeRectangle.X / RealScaleX;
                float y = -SizeRectangle.Y / RealScaleY;
                float width = SizeRectangle.Width / RealScaleX;
                float height = SizeRectangle.Height / RealScaleY;

                writer.Write(x);
                writer.Write(y);
                writer.Write(width);
                writer.Write(height);

                return true;
            }
            catch
            {
                return false;
            }
        }

    }
}
