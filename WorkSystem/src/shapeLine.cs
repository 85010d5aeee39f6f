/*
 * Models a straight-line drawing shape stored as an ordered list of unrotated points, with its own
 * rotation and each group rotation applied on top when it is drawn, hit-tested or exported.
 * Changes go through a preview-then-commit cycle. The Preset methods fill PresetList with a
 * candidate copy of the points, DrawPreset renders that copy, and NewSizeData copies it into
 * PointList, recomputes the bounds, rebuilds the cached hit-test region and clears the preview
 * flags. Dragging single points follows the same pattern: PresetEditPoint fills the paired edit
 * lists, DrawEditPoint previews them, and NewEditPoint commits them. Undo and redo replay those
 * commits. Points are also serialized to a binary stream and emitted as stitch vectors.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;
using CommonLib;

namespace WorkSystem
{
    /// <summary>
    /// The constructors put exactly two points into PointList. Draw, DrawPreset and DrawEditPoint
    /// read only the first two entries of their lists.
    /// </summary>
    public class shapeLine : GraphicShape
    {

        #region ***** Variable Memory *****************************************
        /// <summary>
        /// Points are kept in the shape's unrotated frame. Rotation and every GroupData rotation
        /// are applied on top of them when drawing, hit-testing and measuring.
        /// </summary>
        protected List<PointF>        PointList;
        /// <summary>
        /// Holds the preview copy built by PresetMoveData, PresetResizeRectangle and
        /// PresetRotateData. NewSizeData copies it into PointList index by index and then empties
        /// it.
        /// </summary>
        protected List<PointF>        PresetList;
        /// <summary>
        /// Holds zero-based indexes into PointList of the points being dragged. It is paired entry
        /// for entry with _editPointList.
        /// </summary>
        protected List<int>           _editIdxList;
        /// <summary>
        /// Holds the new positions for the indexes in _editIdxList, expressed in the unrotated
        /// frame like PointList.
        /// </summary>
        protected List<PointF>        _editPointList;
        protected List<clsIndexData>  _indexData;
        protected class clsIndexData
        {
            public PointF Pt;
            public List<int> IdxList = new List<int>();
            public string IndexStr;
            public bool bAlarm;
        }
        #endregion ***********************************************************

        #region ***** Properties **********************************************
        public virtual int PointCount
        {
            // Returns the same value as GetPointCount.
            get { return PointList.Count; }
        }
        /// <summary>
        /// Always reports two handles. The getter has a side effect: for a shape in no group it
        /// forces EditMode to 1, so GetHandleXY and GetHandleCursor take their point-edit branch,
        /// where handles map straight to endpoints.
        /// </summary>
        public override int HandleCount
        {
            get
            {
                if (GroupData.Count == 0)
                {
                    EditMode = 1;
                }
                return 2;
            }
        }
        #endregion ***********************************************************

        #region ***** Constructor *********************************************
        /// <summary>
        /// Creates a placeholder line from (0,0) to (1,1), so SizeRectangle starts as (0,0,1,1).
        /// Clone relies on this and then overwrites the points through CopyProperty.
        /// </summary>
        public shapeLine()
        {
            // Must run first, because it creates the lists that the following Add calls fill.
            Initialize();
            PointList.Add(new PointF(0, 0));
            PointList.Add(new PointF(1, 1));
            SizeRectangle = GetSizeRectangle(PointList);
        }
        /// <summary>
        /// Builds an unfilled line between the two given points, using the given pen colour and
        /// width.
        /// </summary>
        public shapeLine(float x1, float y1, float x2, float y2, Color lineColor, int lineWidth)
        {
            Initialize();
            PointList.Add(new PointF(x1, y1));
            PointList.Add(new PointF(x2, y2));
            PenColor = lineColor;
            PenWidth = lineWidth;
            Filled = false;
            // Example: the points (10,5) and (10,20) share an X value, so GetSizeRectangle widens
            // that axis to 9..11 and returns (9,5,2,15).
            SizeRectangle = GetSizeRectangle(PointList);
        }
        #endregion ***********************************************************

        #region ***** Initialize/Dispose ****************************************
        /// <summary>
        /// Replaces every list with a fresh empty one after the base setup, so calling it again
        /// discards existing points and any pending preview or edit.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            PointList = new List<PointF>();
            PresetList = new List<PointF>();
            _editIdxList = new List<int>();
            _editPointList = new List<PointF>();
            _indexData = new List<clsIndexData>();
        }
        public override void Dispose()
        {
            // Empties the lists before the base class releases its own resources.
            PointList.Clear();
            PresetList.Clear();
            _editIdxList.Clear();
            _editPointList.Clear();
            _indexData.Clear();
            base.Dispose();
        }
        #endregion

        #region ***** Public Method **********************************************
        public void ClearPresetList()
        {
            PresetList.Clear();
        }
        /// <summary>
        /// Turns off the locked aspect ratio that PresetResizeRectangle applies to corner handles.
        /// </summary>
        public override void ResetCornerFixedRatio()
        {
            CornerFixedRatio = false;
        }
        /// <summary>
        /// Starts from the two-point placeholder and then takes the source's properties and points.
        /// Preview and edit lists are not carried over.
        /// </summary>
        public override GraphicShape Clone()
        {
            shapeLine newObj = new shapeLine();
            newObj.CopyProperty(this);
            return newObj;
        }
        public override void CopyProperty(GraphicShape shapeObj)
        {
            try
            {
                // The base properties are copied before the cast. If the source is not a
                // shapeLine, the cast throws, the error is shown in a message box, and the base
                // values already copied stay in place.
                base.CopyProperty(shapeObj);
                shapeLine sObj = (shapeLine)shapeObj;
                PointList.Clear();
                for (int i = 0; i < sObj.PointList.Count; i++)
                {
                    PointF p = new PointF(sObj.PointList[i].X, sObj.PointList[i].Y);
                    PointList.Add(p);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error : " + ex.Message, "CopyProperty");
            }

    }
        public override void Draw(Graphics g, float ZoomFactor, PointF Pan)
        {
            try
            {
                // Nothing is drawn for a hidden shape. Any exception below is swallowed, so a
                // failed frame is skipped silently.
                if (Visible)
                {
                    g.SmoothingMode = SmoothingMode.AntiAlias;
                    Pen pen = new Pen(PenColor, PenWidth);
                    // A custom dash pattern takes precedence over _lineStyle, which is otherwise
                    // cast directly to a DashStyle.
                    if (myDashPattern != null)
                    {
                        pen.DashPattern = myDashPattern;
                    }
                    else
                    {
                        pen.DashStyle = (DashStyle)_lineStyle;
                    }
                    GraphicsPath path = new GraphicsPath();
                    path.AddLine(PointList[0], PointList[1]);
                    // The pivot is the centre of the path's bounds, which for a single segment is
                    // its midpoint. For example, (0,0)-(10,4) rotates about (5,2).
                    if (Rotation != 0)
                    {
                        RectangleF r = path.GetBounds();
                        Matrix m = new Matrix();
                        PointF cp = new PointF(r.X + r.Width / (float)2.0, r.Y + r.Height / (float)2.0);
                        m.RotateAt(Rotation, cp, MatrixOrder.Append);
                        path.Transform(m);
                        m.Dispose();
                    }
                    // Group rotations are applied after the shape's own rotation, in list order,
                    // each about its group's stored centre. GetHandleXY and CreateAreaRegion use
                    // the same order.
                    for (int i = 0; i < GroupData.Count; i++)
                    {
                        if (GroupData[i].Rotation != 0)
                        {
                            using (Matrix m = new Matrix())
                            {
                                m.RotateAt(GroupData[i].Rotation, GroupData[i].Center, MatrixOrder.Append);
                                path.Transform(m);
                            }
                        }
                    }
                    // Converts world coordinates to screen coordinates only after every rotation,
                    // so the rotations use world pivots.
                    ZoomTranslate(path, ZoomFactor, Pan);
                    g.DrawPath(pen, path);
                    path.Dispose();

                    // The arrow head is drawn at the last point. The last two points are mapped to
                    // the screen with the same x*ZoomFactor+Pan rule, and GeoMath supplies the two
                    // wing ends that are stroked from p1.
                    if (bDrawArrow)
                    {
                        PointF p0 = PointList[PointList.Count - 2];
                        PointF p1 = PointList[PointList.Count - 1];
                        p0.X = p0.X * ZoomFactor + Pan.X;
                        p0.Y = p0.Y * ZoomFactor + Pan.Y;
                        p1.X = p1.X * ZoomFactor + Pan.X;
                        p1.Y = p1.Y * ZoomFactor + Pan.Y;
                        PointF p2 = new PointF();
                        PointF p3 = new PointF();
                        GeoMath.GetArrow2Points(p0, p1, 40, 12, ref p2, ref p3);
                        g.DrawLine(pen, p1, p2);
                        g.DrawLine(pen, p1, p3);
                    }

                    pen.Dispose();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Renders the PresetList preview with a gray dashed pen, and only while bPresetting is
        /// set. Rotation uses _presetRotation about the preview segment's midpoint. If PresetList
        /// holds fewer than two points, the index exception is swallowed and nothing is drawn.
        /// </summary>
        public override void DrawPreset(Graphics g, float ZoomFactor, PointF Pan)
        {
            try
            {
                if (!bPresetting)
                {
                    return;
                }
                g.SmoothingMode = SmoothingMode.AntiAlias;
                Pen pen = new Pen(Color.Gray);
                pen.DashPattern = WorkArea.DashPattern1;
                GraphicsPath path = new GraphicsPath();
                path.AddLine(PresetList[0], PresetList[1]);
                if (_presetRotation != 0)
                {
                    RectangleF r = path.GetBounds();
                    Matrix m = new Matrix();
                    PointF cp = new PointF(r.Left + r.Width / 2.0F, r.Top + r.Height / 2.0F);
                    m.RotateAt(_presetRotation, cp, MatrixOrder.Append);
                    path.Transform(m);
                }
                ZoomTranslate(path, ZoomFactor, Pan);
                g.DrawPath(pen, path);
                path.Dispose();

                pen.Dispose();
            }
            catch
            {
            }
        }
        /// <summary>
        /// Previews a dragged endpoint. Only the first pending edit is used: index 0 replaces the
        /// start point, and any other index replaces the end point. The preview is rotated about
        /// Center rather than about the path bounds.
        /// </summary>
        public override void DrawEditPoint(Graphics g, float ZoomFactor, PointF Pan)
        {
            try
            {
                if (!bEditPoint)
                {
                    return;
                }
                if (_editIdxList.Count == 0)
                {
                    return;
                }
                g.SmoothingMode = SmoothingMode.AntiAlias;
                Pen pen = new Pen(Color.Gray);
                pen.DashPattern = WorkArea.DashPattern1;
                PointF p1 = new PointF(0, 0);
                PointF p2 = new PointF(0, 0);
                GraphicsPath path = new GraphicsPath();
                int idx = _editIdxList[0];
                PointF p = _editPointList[0];
                if (idx == 0)
                {
                    p1 = p;
                    p2 = PointList[1];
                }
                else
                {
                    p1 = PointList[0];
                    p2 = p;
                }
                path.AddLine(p1, p2);
                if (Rotation != 0)
                {
                    Matrix m = new Matrix();
                    m.RotateAt(Rotation, Center, MatrixOrder.Append);
                    path.Transform(m);
                }
                ZoomTranslate(path, ZoomFactor, Pan);
                g.DrawPath(pen, path);
                path.Dispose();

                pen.Dispose();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Returns a handle's world position after all rotations, and passes the pre-rotation
        /// position back through UnRotateXY. In edit mode, handle numbers are one-based point
        /// indexes clamped to 1..Count, so handle 5 on a two-point line gives the end point.
        /// Otherwise 0 is Center, 1 through 8 run clockwise from the top-left corner of
        /// SizeRectangle, and 9 sits a quarter of the height above Center. Unknown numbers fall
        /// back to the top-left corner.
        /// </summary>
        internal override PointF GetHandleXY(int HandleNo, out PointF UnRotateXY)
        {
            PointF p = new PointF(SizeRectangle.X, SizeRectangle.Y);
            if (EditMode > 0)
            {
                if (HandleNo < 1)
                    HandleNo = 1;
                if (HandleNo > PointList.Count)
                    HandleNo = PointList.Count;
                p = PointList[HandleNo - 1];
            }
            else
            {
                switch (HandleNo)
                {
                    case 0: p = Center; break;
                    case 1: p.X = SizeRectangle.X; p.Y = SizeRectangle.Y;
                        break;
                    case 2: p.X = Center.X; p.Y = SizeRectangle.Y;
                        break;
                    case 3: p.X = SizeRectangle.Right; p.Y = SizeRectangle.Y;
                        break;
                    case 4: p.X = SizeRectangle.Right; p.Y = Center.Y;
                        break;
                    case 5: p.X = SizeRectangle.Right; p.Y = SizeRectangle.Bottom;
                        break;
                    case 6: p.X = Center.X; p.Y = SizeRectangle.Bottom;
                        break;
                    case 7: p.X = SizeRectangle.X; p.Y = SizeRectangle.Bottom;
                        break;
                    case 8: p.X = SizeRectangle.X; p.Y = Center.Y;
                        break;
                    case 9: p.X = Center.X; p.Y = Center.Y - SizeRectangle.Height * (float)0.25;
                        break;
                }
            }

            UnRotateXY = p;

            // Applies the shape's own rotation about Center first, then each group rotation,
            // matching the order Draw uses.
            if (Rotation != 0)
            {
                p = GeoMath.Rotate(UnRotateXY, Center, Rotation);
            }
            for (int i = 0; i < GroupData.Count; i++)
            {
                if (GroupData[i].Rotation != 0)
                {
                    p = GeoMath.Rotate(p, GroupData[i].Center, GroupData[i].Rotation);
                }
            }

            return p;
        }
        /// <summary>
        /// Uses the cached region, which CreateAreaRegion builds only when needed. A hidden shape
        /// never intersects anything.
        /// </summary>
        public override bool IntersectsWith(RectangleF rectangle)
        {
            if (_visible)
            {
                CreateAreaRegion();
                return AreaRegion.IsVisible(rectangle);
            }
            return false;
        }

        /// <summary>
        /// In edit mode every handle gets the second caller-supplied cursor. Otherwise handles 1
        /// and 2 get the diagonal resize cursor and all others get the default one.
        /// </summary>
        public override Cursor GetHandleCursor(int HandleNo, Cursor[] UDCursor)
        {
            if (EditMode > 0)
            {
                return UDCursor[1];
            }

            switch (HandleNo)
            {
                case 1:
                    return Cursors.SizeNWSE;
                case 2:
                    return Cursors.SizeNWSE;
                default: return Cursors.Default;
            }
        }
        /// <summary>
        /// Moves the point behind a one-based handle, clamped to the list range. ResetAreaRegion
        /// makes the next hit test rebuild the region from the new point.
        /// </summary>
        public override void RelocateHandlePoint(PointF Pt, int HandleNo)
        {
            if (PointList.Count <= 0)
                return;
            if (HandleNo < 1)
                HandleNo = 1;
            if (HandleNo > PointList.Count)
                HandleNo = PointList.Count;
            PointList[HandleNo - 1] = Pt;
            ResetAreaRegion();
        }
        /// <summary>
        /// Snaps Pt onto the horizontal or vertical line through PointList[PreIdx], along whichever
        /// axis moved more. For example, previous (0,0) and Pt (10,3) give dx 10 &gt; dy 3, so Pt
        /// becomes (10,0). A tie snaps to vertical. An out-of-range index throws before Pt changes,
        /// and the exception is swallowed.
        /// </summary>
        public override void GetHVPoint(int PreIdx, ref PointF Pt)
        {
            try
            {
                if (PreIdx < 0)
                {
                    return;
                }
                float dx = Math.Abs(Pt.X - PointList[PreIdx].X);
                float dy = Math.Abs(Pt.Y - PointList[PreIdx].Y);
                if (dx > dy)
                {
                    Pt.Y = PointList[PreIdx].Y;
                }
                else
                {
                    Pt.X = PointList[PreIdx].X;
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Group centres move with the points, so each group rotation keeps the same pivot relative
        /// to the line.
        /// </summary>
        public override void Move(float dx, float dy)
        {
            for (int i = 0; i < PointList.Count; i++)
            {
                PointF p = PointList[i];
                p.X += dx;
                p.Y += dy;
                PointList[i] = p;
            }
            for (int i = 0; i < GroupData.Count; i++)
            {
                PointF c = GroupData[i].Center;
                c.X += dx;
                c.Y += dy;
                GroupData[i].Center = c;
            }

            // Recomputes the bounds, rebuilds the region and clears preview state. Any entries
            // still in PresetList are first copied over the moved points.
            NewSizeData();
        }
        /// <summary>
        /// Mirrors about the centre's X when bFlipType is 0, or about its Y otherwise. A grouped
        /// shape uses the last group's centre. For example, with centre X 50, a point at X 30 moves
        /// to 70.
        /// </summary>
        public override void Flip(byte bFlipType)
        {
            float centerX = Center.X;
            float centerY = Center.Y;
            if (GroupData.Count > 0)
            {
                centerX = GroupData[GroupData.Count - 1].Center.X;
                centerY = GroupData[GroupData.Count - 1].Center.Y;
            }
            for (int i = 0; i < PointList.Count; i++)
            {
                PointF p = PointList[i];
                if (bFlipType == 0)
                {
                    p.X = 2 * centerX - p.X;
                }
                else
                {
                    p.Y = 2 * centerY - p.Y;
                }
                            PointList[i] = p;
                // Keeps PresetList mirrored too, so the NewSizeData call below copies the flipped
                // values back instead of stale ones.
                if (PresetList.Count > i)
                {
                    PresetList[i] = new PointF(p.X, p.Y);
                }
            }
            NewSizeData();
            // A mirror reverses the direction of rotation, so a positive angle becomes 360 minus
            // itself. For example, 30 becomes 330.
            if (Rotation > 0)
            {
                Rotation = 360 - Rotation;
                _presetRotation = Rotation;
            }
        }
        /// <summary>
        /// Builds the cached hit-test path and region. It returns early while AreaPath exists and
        /// has more than one point, so callers must call ResetAreaRegion to force a rebuild. An
        /// open shape gets one figure per segment, and a closed shape gets one closed figure.
        /// </summary>
        public override void CreateAreaRegion()
        {
            if (AreaPath != null)
            {
                if (AreaPath.PointCount > 1)
                {
                    return;
                }
            }

            AreaPath = new GraphicsPath();
            PointF p1 = new PointF(0, 0);
            PointF p2 = new PointF(0, 0);
            for (int i = 0; i < PointList.Count; i++)
            {
                PointF p = PointList[i];
                if (i == 0)
                {
                    p1 = p;
                }
                else
                {
                    p2 = p;
                    // Zero-length segments are skipped, so repeated consecutive points add
                    // nothing. If every point coincides, the path stays empty.
                    if (GeoMath.PointsDistance(p1, p2) > 0)
                    {
                        AreaPath.AddLine(p1, p2);
                        if (!ClosePath)
                        {
                            AreaPath.StartFigure();
                        }
                    }
                    p1 = p2;
                }
            }
            if (ClosePath)
            {
                AreaPath.CloseFigure();
            }
            if (Rotation != 0)
            {
                RectangleF r = AreaPath.GetBounds();
                Matrix m = new Matrix();
                m.RotateAt(Rotation, new PointF(r.Left + r.Width / 2.0F, r.Top + r.Height / 2.0F), MatrixOrder.Append);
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
            // PathBound records the rotated outline's bounds before any widening.
            PathBound = AreaPath.GetBounds();
            // An unfilled line is widened into a band at least 4 units thick, so thin lines can
            // still be hit. For example, PenWidth 1 widens with 4 and PenWidth 6 with 6.
            if (!Filled)
            {
                Pen pen = new Pen(Color.Black, (PenWidth < 4) ? 4 : PenWidth);
                GdiPlus.PathWiden.Widen(AreaPath, pen);
            }

            AreaRegion = new Region(AreaPath);
        }
        public override void Normalize()
        {
            // Recomputes only the bounds. The points and the region are untouched.
            SizeRectangle = GetSizeRectangle(PointList);
        }
        /// <summary>
        /// Builds the preview offset by dx,dy. PointList changes only when NewSizeData commits the
        /// preview.
        /// </summary>
        public override void PresetMoveData(float dx, float dy)
        {
            bPresetting = true;
            PresetList.Clear();
            for (int i = 0; i < PointList.Count; i++)
            {
                PointF p = new PointF(PointList[i].X, PointList[i].Y);
                p.X += dx;
                p.Y += dy;
                PresetList.Add(p);
            }
            PresetRectangle = GetSizeRectangle(PresetList);
        }
        /// <summary>
        /// Scales every point about the handle opposite the dragged one; handles 1 to 8 are
        /// numbered so the opposite one is four away, so dragging 1 anchors on 5. The unrotated
        /// anchor comes from the out parameter, and the rotated return value is discarded.
        /// </summary>
        public override void PresetResizeRectangle(float ScaleX, float ScaleY, int ResizedHandle)
        {
            if (!CanResize)
            {
                return;
            }
            PointF p = new PointF(0, 0);

            if (ResizedHandle < 5)
            {
                GetHandleXY(ResizedHandle + 4, out p);
            }
            else
            {
                GetHandleXY(ResizedHandle - 4, out p);
            }
            bPresettingResize = true;
            PresetList.Clear();
            // For corner handles, both scales become the larger of the two, so the aspect ratio
            // holds. For example, 1.2 and 0.8 both become 1.2. Edge handles are unaffected.
            if (CornerFixedRatio)
            {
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
            }
            for (int i = 0; i < PointList.Count; i++)
            {
                PointF tp = new PointF(PointList[i].X, PointList[i].Y);
                // Moves each point toward the anchor by (1 - scale) of the gap, which equals
                // anchor + (point - anchor) * scale. For example, anchor X 100, point X 60 and
                // ScaleX 0.5 give dx 20, so the new X is 80.
                float dx = (p.X - tp.X) * (1 - ScaleX);
                float dy = (p.Y - tp.Y) * (1 - ScaleY);
                tp.X += dx;
                tp.Y += dy;
                PresetList.Add(tp);
            }
            PresetRectangle = GetSizeRectangle(PresetList);
        }
        /// <summary>
        /// Commits the preview. Each PresetList entry overwrites the point at the same index, and
        /// extra entries are ignored. Afterwards every preview and edit flag is cleared and
        /// PresetList is emptied, so a second call only recomputes the bounds and region.
        /// </summary>
        public override void NewSizeData()
        {
            if (PresetList.Count > 0)
            {
                // Takes the centre of the preview rectangle, which is used as the new rotation
                // pivot below.
                PointF cp = new PointF(PresetRectangle.X + PresetRectangle.Width / 2.0F, PresetRectangle.Y + PresetRectangle.Height / 2.0F);
                for (int i = 0; i < PointList.Count; i++)
                {
                    if (PresetList.Count > i)
                    {
                        PointF p = new PointF(PresetList[i].X, PresetList[i].Y);
                        if (bPresettingResize || bEditPoint)
                        {
                            // For a rotated resize or point edit, the point is rotated forward
                            // about the old Center and then back about the preview centre rotated
                            // the same way. Two opposite rotations amount to a pure translation,
                            // so each point shifts by the offset that moving the pivot causes.
                            if (Rotation != 0)
                            {
                                p = GeoMath.Rotate(p, Center, Rotation);
                                PointF rcp = GeoMath.Rotate(cp, Center, Rotation);
                                p = GeoMath.Rotate(p, rcp, -Rotation);
                            }
                        }

                        PointF point = PointList[i];
                        point.X = p.X;
                        point.Y = p.Y;
                        PointList[i] = point;
                    }
                }
            }
            SizeRectangle = GetSizeRectangle(PointList);
            // The reset must come before CreateAreaRegion, because that method otherwise returns
            // the cached path unchanged.
            ResetAreaRegion();
            CreateAreaRegion();
            bPresetting = false;
            bPresettingResize = false;
            bEditPoint = false;
            PresetList.Clear();
        }
        public override void NewRotationData()
        {
            base.NewRotationData();
            // The rotation preview only copied the points unchanged, so the copy is discarded once
            // the base class has committed the angle.
            PresetList.Clear();
        }
        public override void PresetRotateData(int dRotation)
        {
            // A negative result is wrapped once by adding 360. For example, Rotation 10 and delta
            // -30 give -20, which becomes 340. Values of 360 or more are left as they are.
            _presetRotation = Rotation + dRotation;
            if (_presetRotation < 0)
            {
                _presetRotation += 360;
            }
            bPresetting = true;
            PresetList.Clear();
            for (int i = 0; i < PointList.Count; i++)
            {
                PointF p = new PointF(PointList[i].X, PointList[i].Y);
                PresetList.Add(p);
            }
            // The preview keeps the current bounds, because rotating does not change the unrotated
            // points.
            PresetRectangle = SizeRectangle;
        }

        /// <summary>
        /// EditIdxList holds zero-based point indexes. Each one is converted to a one-based handle
        /// number and clamped to the point range to find the position. _editIdx is set to the last
        /// index in the list.
        /// </summary>
        public override void PresetEditPoint(float dx, float dy, List<int> EditIdxList)
        {
            _editIdxList.Clear();
            _editPointList.Clear();
            if (EditIdxList.Count > 0)
            {
                _editIdx = EditIdxList[EditIdxList.Count - 1];
            }
            for (int i = 0; i < EditIdxList.Count; i++)
            {
                int k = EditIdxList[i] + 1;
                if (k < 1)
                    k = 1;
                if (k > PointList.Count)
                    k = PointList.Count;
                PointF ep = new PointF();
                // With rotation, dx,dy are added to the rotated handle position, and the result is
                // rotated back by -Rotation about Center. The stored edit point therefore ends up
                // in the same unrotated frame as PointList.
                if (Rotation != 0)
                {
                    PointF HP;
                    PointF p = GetHandleXY(k, out HP);
                    p.X += dx;
                    p.Y += dy;
                    ep = GeoMath.Rotate(p, Center, -Rotation);
                }
                else
                {
                    ep.X = PointList[k - 1].X + dx;
                    ep.Y = PointList[k - 1].Y + dy;
                }
                // Stores the caller's index as given, while the position above uses the clamped
                // one.
                _editIdxList.Add(EditIdxList[i]);
                _editPointList.Add(ep);
            }

            bEditPoint = true;
        }
        /// <summary>
        /// Writes the pending points into PointList by zero-based index. For a rotated shape it
        /// then rotates every point about Center and sets both angles to 0, which bakes the
        /// rotation into the coordinates without changing how the shape looks. NewSizeData then
        /// only recomputes the bounds and region, because PresetList is already empty.
        /// </summary>
        public override void NewEditPoint()
        {
            if (_editIdxList.Count == 0)
            {
                return;
            }
            for (int i = 0; i < _editIdxList.Count; i++)
            {
                int k = _editIdxList[i];
                PointF p = _editPointList[i];
                PointList[k] = new PointF(p.X, p.Y);
            }
            PresetList.Clear();
            if (Rotation != 0)
            {
                PointF[] pf = new PointF[PointList.Count];
                PointList.CopyTo(pf);
                Matrix m = new Matrix();
                m.RotateAt(Rotation, Center, MatrixOrder.Append);
                m.TransformPoints(pf);
                for (int i = 0; i < PointList.Count; i++)
                {
                    PointF p = PointList[i];
                    p.X = pf[i].X;
                    p.Y = pf[i].Y;
                    PointList[i] = p;
                }
                Rotation = 0;
                _presetRotation = 0;
            }
            NewSizeData();
        }
        /// <summary>
        /// Clears the caller's list first, then fills it with the pending indexes. It returns true
        /// only when _editIdx is non-negative and at least one edit is pending.
        /// </summary>
        public override bool GetEditPoints(List<int> EditIdxList)
        {
            bool b = false;
            try
            {
                EditIdxList.Clear();
                if (_editIdx >= 0)
                {
                    if (_editIdxList.Count > 0)
                    {
                        for (int i = 0; i < _editIdxList.Count; i++)
                        {
                            EditIdxList.Add(_editIdxList[i]);
                        }
                        b = true;
                    }
                }
            }
            catch
            {
            }
            return b;
        }
        /// <summary>
        /// Returns each pending index with its old and new positions, rotated into the displayed
        /// frame when Rotation is nonzero, so they can feed undo and redo. Old positions are read
        /// from PointList, so they differ from the new ones only before NewEditPoint commits. With
        /// nothing pending, it returns false and leaves the caller's lists untouched.
        /// </summary>
        public override bool GetEditPoints(List<int> EditIdxList, List<clsStitchPoint> OldEditPointList, List<clsStitchPoint> NewEditPointList)
        {
            bool b = false;
            try
            {
               if (_editIdxList.Count <= 0)
                    return false;
                EditIdxList.Clear();
                OldEditPointList.Clear();
                NewEditPointList.Clear();

                for (int i = 0; i < _editIdxList.Count; i++)
                {
                    int k = _editIdxList[i];
                    PointF p = new PointF(PointList[k].X, PointList[k].Y);
                    PointF ep = new PointF(_editPointList[i].X, _editPointList[i].Y);
                    if (Rotation != 0)
                    {
                        p = GeoMath.Rotate(p, Center, Rotation);
                        ep = GeoMath.Rotate(ep, Center, Rotation);
                    }
                    EditIdxList.Add(k);
                    clsStitchPoint sp = new clsStitchPoint(p);
                    OldEditPointList.Add(sp);
                    clsStitchPoint ssp = new clsStitchPoint(ep);
                    NewEditPointList.Add(ssp);
                }

                b = true;
            }
            catch
            {
            }
            return b;
        }
        /// <summary>
        /// Loads the given positions as the pending edit and runs NewEditPoint with Rotation set to
        /// -OldRotation and Center set to OldCenter. That call writes the points, rotates every
        /// point by -OldRotation about OldCenter and resets Rotation to 0; the last line restores
        /// OldRotation. For example, with OldRotation 30, displayed-frame points are turned back by
        /// 30 degrees and the shape is again shown at 30.
        /// </summary>
        public override void UndoEditPoints(List<int> EditIdxList, List<clsStitchPoint> EditPointList, int OldRotation, PointF OldCenter)
        {
            _editIdxList.Clear();
            _editPointList.Clear();
            for (int i = 0; i < EditIdxList.Count; i++)
            {
                _editIdxList.Add(EditIdxList[i]);
                PointF p = EditPointList[i].Pt;
                _editPointList.Add(p);
            }
            Rotation = -OldRotation;
            Center = new PointF(OldCenter.X, OldCenter.Y);
            NewEditPoint();
            Rotation = OldRotation;

        }
        /// <summary>
        /// Turns each displayed-frame position back into the unrotated frame by rotating it
        /// -OldRotation about OldCenter, then commits through NewEditPoint using the current
        /// Rotation.
        /// </summary>
        public override void RedoEditPoints(List<int> EditIdxList, List<clsStitchPoint> EditPointList, int OldRotation, PointF OldCenter)
        {
            _editIdxList.Clear();
            _editPointList.Clear();
            for (int i = 0; i < EditIdxList.Count; i++)
            {
                _editIdxList.Add(EditIdxList[i]);
                PointF p = EditPointList[i].Pt;
                if (OldRotation != 0)
                {
                    p = GeoMath.Rotate(p, OldCenter, -OldRotation);
                }
                _editPointList.Add(p);
            }
            NewEditPoint();
        }
        /// <summary>
        /// Enters edit mode only from mode 0: mode 2 for a Bezier block, otherwise mode 1. It
        /// returns true only when it switched.
        /// </summary>
        public override bool IsEditObject()
        {
            if (EditMode == 0)
            {
                if (BezierBlock)
                {
                    EditMode = 2;
                }
                else
                {
                    EditMode = 1;
                }
                return true;
            }
            return false;
        }
        /// <summary>
        /// Applies the request only when CanEdit is set. Turning edit mode on chooses mode 2 or 1
        /// as IsEditObject does, and turning it off sets 0. The result reports whether the request
        /// was applied.
        /// </summary>
        public override bool SetEditMode(bool bMode)
        {
            if (CanEdit)
            {
                if (bMode)
                {
                    if (BezierBlock)
                    {
                        EditMode = 2;
                    }
                    else
                    {
                        EditMode = 1;
                    }
                }
                else
                {
                    EditMode = 0;
                }
                return true;
            }
            return false;
        }
        /// <summary>
        /// Returns a new list, so callers can change it without affecting PointList. With
        /// bTransform, each point goes through the base Transform.
        /// </summary>
        public override List<PointF> GetPointList(bool bTransform)
        {
            List<PointF> p = new List<PointF>();
            for (int i = 0; i < PointList.Count; i++)
            {
                PointF pt = new PointF(PointList[i].X, PointList[i].Y);
                if (bTransform)
                {
                    pt = Transform(pt);
                }
                p.Add(pt);
            }
            return p;
        }

        public override int GetPointCount()
        {
            return PointList.Count;
        }
        public override PointF GetFirstPoint(bool bTransform)
        {
            // Returns (0,0) when there are no points.
            PointF pt = new PointF();
            if (PointList.Count > 0)
            {
                pt = new PointF(PointList[0].X, PointList[0].Y);
                if (bTransform)
                {
                    pt = Transform(pt);
                }
            }
            return pt;
        }
        public override PointF GetLastPoint(bool bTransform)
        {
            // Returns (0,0) when there are no points.
            PointF pt = new PointF();
            if (PointList.Count > 0)
            {
                pt = new PointF(PointList[PointList.Count - 1].X, PointList[PointList.Count - 1].Y);
                if (bTransform)
                {
                    pt = Transform(pt);
                }
            }
            return pt;
        }
        public override bool ReversePointList()
        {
            // Reverses the points in place and always returns true.
            PointList.Reverse();
            return true;
        }

        /// <summary>
        /// Builds a new region on every call, following the same outline and rotation steps as
        /// CreateAreaRegion. It does not widen the outline, does not cache it, and leaves AreaPath
        /// untouched. It returns null if anything throws.
        /// </summary>
        public override Region GetPathRegion()
        {
            Region r = null;
            try
            {
                GraphicsPath path = new GraphicsPath();
                PointF p1 = new PointF(0, 0);
                PointF p2 = new PointF(0, 0);
                for (int i = 0; i < PointList.Count; i++)
                {
                    PointF p = PointList[i];
                    if (i == 0)
                    {
                        p1 = p;
                    }
                    else
                    {
                        p2 = p;
                        if (GeoMath.PointsDistance(p1, p2) > 0)
                        {
                            path.AddLine(p1, p2);
                            if (!ClosePath)
                            {
                                path.StartFigure();
                            }
                        }
                        p1 = p2;
                    }
                }
                if (ClosePath)
                {
                    path.CloseFigure();
                }
                if (Rotation != 0)
                {
                    // The pivot comes from the unrotated path's own bounds, as in CreateAreaRegion.
                    RectangleF rr = path.GetBounds();
                    Matrix m = new Matrix();
                    m.RotateAt(Rotation, new PointF(rr.Left + rr.Width / 2.0F, rr.Top + rr.Height / 2.0F), MatrixOrder.Append);
                    path.Transform(m);
                    m.Dispose();
                }
                for (int i = 0; i < GroupData.Count; i++)
                {
                    if (GroupData[i].Rotation != 0)
                    {
                        Matrix m = new Matrix();
                        m.RotateAt(GroupData[i].Rotation, GroupData[i].Center, MatrixOrder.Append);
                        path.Transform(m);
                        m.Dispose();
                    }
                }
                r = new Region(path);
            }
            catch
            {
            }
            return r;
        }
        /// <summary>
        /// Each point is passed through Transform and tested against the selection polygon.
        /// Matching transformed points are returned, and their zero-based indexes go into
        /// PointIdxList. On an error, both lists are emptied after the message box is shown.
        /// </summary>
        internal override List<PointF> CheckPointsInArea(List<PointF> SelectedArea, List<int> PointIdxList)
        {
            List<PointF> list = new List<PointF>();
            PointIdxList.Clear();
            try
            {
                GraphicsPath path = new GraphicsPath();
                path.AddPolygon(SelectedArea.ToArray());
                for (int i = 0; i < PointList.Count; i++)
                {
                    PointF p = Transform(PointList[i]);
                    if (path.IsVisible(p))
                    {
                        list.Add(p);
                        PointIdxList.Add(i);
                    }
                }
                path.Dispose();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error : " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                list.Clear();
                PointIdxList.Clear();
            }
            return list;
        }
        /// <summary>
        /// Appends one vector of transformed points, typed OPEN even for a closed shape, which
        /// instead repeats its first point at the end. The shape itself is appended to ObjectList,
        /// so the two output lists grow in step.
        /// </summary>
        public override void GetStitchInfo(List<ZH_StitchGlobal.VectorPoints> AllShapePointList, ZH_StitchGlobal.StitchPara StitchPara, List<GraphicShape> ObjectList)
        {
            GetStitchParameter(StitchPara);
            ZH_StitchGlobal.VectorPoints vPts = new ZH_StitchGlobal.VectorPoints(true);
            vPts.VectorType = ZH_StitchGlobal.VectorPathType.OPEN;
            for (int i = 0; i < PointList.Count; i++)
            {
                vPts.VPoints.Add(Transform(PointList[i]));
            }
            if (ClosePath)
            {
                vPts.VPoints.Add(Transform(PointList[0]));
            }

            AllShapePointList.Add(vPts);
            ObjectList.Add(this);
        }

        /// <summary>
        /// Reads the base fields first, then a count followed by X,Y singles. Each value is
        /// multiplied by its scale and Y is negated, which reverses WriteFile. For example, stored
        /// (2,3) with both scales at 10 loads as (20,-30). A count of zero or less leaves PointList
        /// empty and SizeRectangle as it was. Any read error returns false.
        /// </summary>
        public override bool ReadFile(BinaryReader reader, float RealScaleX, float RealScaleY, string readFileVersion)
        {
            try
            {
                if (!base.ReadFile(reader, RealScaleX, RealScaleY, readFileVersion))
                {
                    return false;
                }

                PointList.Clear();
                int count = reader.ReadInt32();
                if (count > 0)
                {
                    for (int i = 0; i < count; i++)
                    {
                        float xv = reader.ReadSingle() * RealScaleX;
                        float yv = -reader.ReadSingle() * RealScaleY;
                        PointF p = new PointF(xv, yv);
                        PointList.Add(p);
                    }
                    SizeRectangle = GetSizeRectangle(PointList);
                }

                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Writes the base fields first, then the count, then each point divided by its scale with
        /// Y negated. For example, (20,-30) with both scales at 10 is written as (2,3).
        /// </summary>
        public override bool WriteFile(BinaryWriter writer, float RealScaleX, float RealScaleY)
        {
            try
            {
                if (!base.WriteFile(writer, RealScaleX, RealScaleY))
                {
                    return false;
                }

                writer.Write(PointList.Count);
                for (int i = 0; i < PointList.Count; i++)
                {
                    float xv = PointList[i].X / RealScaleX;
                    float yv = -PointList[i].Y / RealScaleY;
                    writer.Write(xv);
                    writer.Write(yv);
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Measures the bounds of the points after the shape's own rotation about Center and each
        /// group rotation. Unlike GetSizeRectangle, a zero-width or zero-height result is not
        /// widened. For an empty list, the sentinels produce (99999,99999) with a width and height
        /// of -199998.
        /// </summary>
        public override System.Drawing.RectangleF GetStitchTransferSizeRectangle()
        {
            PointF p = new PointF();
            float minx = 99999;
            float miny = 99999;
            float maxx = -99999;
            float maxy = -99999;

            for (int i = 0; i < PointList.Count; i++)
            {
                p = PointList[i];
                if (Rotation != 0)
                {
                    p = GeoMath.Rotate(p, Center, Rotation);
                }
                for (int j = 0; j < GroupData.Count; j++)
                {
                    if (GroupData[j].Rotation != 0)
                    {
                        p = GeoMath.Rotate(p, GroupData[j].Center, GroupData[j].Rotation);
                    }
                }
                if (i == 0)
                {
                    minx = p.X;
                    miny = p.Y;
                    maxx = p.X;
                    maxy = p.Y;
                }
                else
                {
                    if (p.X < minx) minx = p.X;
                    if (p.Y < miny) miny = p.Y;
                    if (p.X > maxx) maxx = p.X;
                    if (p.Y > maxy) maxy = p.Y;
                }
            }
            return new RectangleF(minx, miny, maxx - minx, maxy - miny);
        }
        #endregion ***********************************************************

        #region ***** Friend/Private Method *************************************

        /// <summary>
        /// Empties only the point and preview lists. The edit lists, bounds and cached region are
        /// untouched.
        /// </summary>
        public virtual void Clear()
        {
            PointList.Clear();
            PresetList.Clear();
        }
        /// <summary>
        /// Returns the axis-aligned bounds of Pts. A flat axis is widened by 1 on each side, so a
        /// non-empty list never yields a zero width or height. For example, (3,4) and (3,4) give
        /// (2,3,2,2). An empty list keeps the sentinels and gives (99999,99999,-199998,-199998).
        /// </summary>
        public virtual RectangleF GetSizeRectangle(List<PointF> Pts)
        {
            float left = 99999;
            float top = 99999;
            float right = -99999;
            float bottom = -99999;
            for (int i = 0; i < Pts.Count; i++)
            {
                if (i == 0)
                {
                    left = Pts[i].X;
                    top = Pts[i].Y;
                    right = Pts[i].X;
                    bottom = Pts[i].Y;
                }
                else
                {
                    if (Pts[i].X < left) { left = Pts[i].X; }
                    if (Pts[i].Y < top) { top = Pts[i].Y; }
                    if (Pts[i].X > right) { right = Pts[i].X; }
                    if (Pts[i].Y > bottom) { bottom = Pts[i].Y; }
                }
            }
            if (left == right)
            {
                left -= 1;
                right += 1;
            }
            if (top == bottom)
            {
                top -= 1;
                bottom += 1;
            }
            return new RectangleF(left, top, right - left, bottom - top);
        }
        #endregion ***********************************************************

    }
}
