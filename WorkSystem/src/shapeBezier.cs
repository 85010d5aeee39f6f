/*
 * Implements an editable cubic Bézier curve on top of the polyline shape. PointList holds an
 * anchor at every index divisible by 3, with two control points between each pair of anchors, and
 * a closed curve repeats its first anchor as its last point. Draw and CreateAreaRegion rebuild a
 * GDI+ path from PointList, apply the shape's rotation and then each group rotation, and map it to
 * the screen with ZoomTranslate. Point editing runs PresetEditPoint (choose an anchor, attach its
 * control points), then DrawEditPoint (preview), then NewEditPoint (commit), while _bezierEditIdx
 * remembers which anchor shows its control handles. Splitting, deleting, undoing, redoing and
 * straightening all keep the three-points-per-segment layout and clear AreaPath so the hit region
 * is rebuilt.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using CommonLib;
using static CommonLib.ZH_StitchGlobal;

using Drawing2D = System.Drawing.Drawing2D;

namespace WorkSystem
{
    /// <summary>
    /// A curve of n segments has 3n + 1 points; segment k uses indices 3k to 3k + 3, so the anchors
    /// sit at 0, 3, 6 and so on.
    /// </summary>
    public class shapeBezier : shapePolyline
    {
        /// <summary>
        /// PointList index of the anchor whose control handles are shown and dragged with it, or -1
        /// when none. PresetEditPoint sets it. Deselecting, Move, NewPoint and DeletePoint reset
        /// it, and so does DrawHandle outside edit mode.
        /// </summary>
        protected int _bezierEditIdx = -1;

        /// <summary>
        /// Reports only anchor selections. A selected control point reads as -1, so a selection at
        /// index 4 gives -1 while one at index 6 gives 6. A negative value passes through
        /// unchanged.
        /// </summary>
        public override int SelPointIdx
        {
            get
            {
                if (_selPointIdx >= 0)
                {
                    if (_selPointIdx % 3 == 0)
                        return _selPointIdx;
                    else return -1;
                }
                else
                    return _selPointIdx;
            }
        }

        public override Boolean Selected
        {
            get
            {
                return _selected;
            }
            set
            {
                // On selection, the current bounds and rotation are copied into the preset fields,
                // so DrawPreset starts from the shape as it stands. On deselection, point editing
                // ends and the edited anchor is forgotten.
                _selected = value;
                if (_selected)
                {
                    PresetRectangle = SizeRectangle;
                    _presetRotation = Rotation;
                }
                else
                {
                    EditMode = 0;
                    _bezierEditIdx = -1;
                }
            }
        }

        public shapeBezier() { Initialize(); }

        /// <summary>
        /// The points are taken as a finished control-point list in the 3n + 1 layout; they are not
        /// knots. Initialize must run first because it resets the base state that PointList and the
        /// flags live in.
        /// </summary>
        public shapeBezier(List<PointF> CtrlPointList, Color lineColor)
        {
            Initialize();
            for (int i = 0; i < CtrlPointList.Count; i++)
            {
                PointList.Add(new PointF(CtrlPointList[i].X, CtrlPointList[i].Y));
            }
            PenColor = lineColor;
            // The bounds come from the curve path built by GetSizeRectangle, not from the raw
            // point list.
            SizeRectangle = GetSizeRectangle(PointList);
        }

        /// <summary>
        /// Edit mode 2 is the point-editing mode that SetEditMode and IsEditObject switch on. A new
        /// curve starts open and unfilled and allows only one selected point at a time.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            CanEdit = true;
            EditMode = 2;
            ClosePath = false;
            Filled = false;
            CanSelectMultiPoints = false;
        }

        public override GraphicShape Clone()
        {
            shapeBezier tempShape = new shapeBezier();
            // CopyProperty fills the new instance from this one, so the copy carries this shape's
            // state rather than the defaults set by its constructor.
            tempShape.CopyProperty(this);
            return tempShape;
        }

        /// <summary>
        /// Builds the hit-test region in model coordinates with the shape's rotations applied. The
        /// result is cached: when AreaPath already holds more than one point the method returns at
        /// once, which is why NewPoint, DeletePoint and the undo and redo methods set AreaPath to
        /// null.
        /// </summary>
        public override void CreateAreaRegion()
        {
            if (AreaPath != null && AreaPath.PointCount > 1)
                return;

            if (PointCount > 0)
            {
                AreaPath = new Drawing2D.GraphicsPath();
                // GDI+ AddBeziers needs 1 + 3n points. That is why a list of three or fewer points
                // is drawn as straight lines instead.
                if (PointCount > 3)
                    AreaPath.AddBeziers(PointList.ToArray());
                else AreaPath.AddLines(PointList.ToArray());

                // TotalDis starts at 1, so a curve with no full segment still gets widened below.
                // Otherwise it ends up holding the chord length of the last segment checked.
                float TotalDis = 1;
                for (int i = 3; i < PointList.Count; i += 3)
                {
                    // Each pass measures the distance between the two anchors of one segment. When
                    // a segment's end anchor lies on its start anchor, the end anchor is nudged
                    // 0.3 units left in PointList itself. AreaPath has already been built by then,
                    // so the nudge shows up only when the path is built again.
                    TotalDis = GeoMath.PointsDistance(PointList[i - 3], PointList[i]);
                    if (TotalDis < 0.000001)
                    {
                        PointF pt = PointList[i];
                        pt.X -= (float)0.3;
                        PointList[i] = pt;
                    }
                }

                if (Rotation != 0)
                {
                    // The rotation pivot is the centre of the unrotated path's bounds, and not the
                    // stored Center used by the edit methods.
                    RectangleF rect = AreaPath.GetBounds();
                    Drawing2D.Matrix rotateMatrix = new Drawing2D.Matrix();
                    rotateMatrix.RotateAt(Rotation,
                                    new PointF(rect.Left + rect.Width / 2,
                                               rect.Top + rect.Height / 2),
                                    Drawing2D.MatrixOrder.Append);
                    AreaPath.Transform(rotateMatrix);
                    rotateMatrix.Dispose();
                }

                // Group rotations are applied after the shape's own rotation, in list order, each
                // about its own group centre. Changing this order moves the result.
                for (int i = 0; i < GroupData.Count; i++)
                {
                    if (GroupData[i].Rotation != 0)
                    {
                        Drawing2D.Matrix rotateMatrix = new Drawing2D.Matrix();
                        rotateMatrix.RotateAt(GroupData[i].Rotation, GroupData[i].Center, Drawing2D.MatrixOrder.Append);
                        AreaPath.Transform(rotateMatrix);
                        rotateMatrix.Dispose();
                    }
                }

                // PathBound is taken before widening, so it covers the curve itself and not the
                // stroke band around it.
                PathBound = AreaPath.GetBounds();
                // An unfilled curve is widened with a pen at least 4 wide, so a thin line still
                // gives a region that can be clicked. A width of 1 becomes 4 and a width of 6
                // stays 6. Widening is skipped when the last measured segment has zero length.
                if (!Filled && TotalDis > 0)
                {
                    Pen myPen = new Pen(Color.Black, (PenWidth < 4 ? 4 : PenWidth));
                    GdiPlus.PathWiden.Widen(AreaPath, myPen);
                }

                AreaRegion = new Region(AreaPath);
            }
        }

        /// <summary>
        /// Renders the curve in screen space. The path is built in model coordinates and rotated
        /// the same way as in CreateAreaRegion before ZoomTranslate maps it to the screen. Any
        /// exception is swallowed, so a failed draw leaves nothing on screen for this shape.
        /// </summary>
        public override void Draw(Graphics g, float ZoomFactor, PointF Pan)
        {
            try
            {
                if (Visible)
                {

                    g.SmoothingMode = Drawing2D.SmoothingMode.AntiAlias;
                    Pen pen = new Pen(PenColor, PenWidth)
                    {
                        StartCap = Drawing2D.LineCap.Round,
                        EndCap = Drawing2D.LineCap.Round
                    };

                    // A custom dash pattern takes precedence. Otherwise the stored line style
                    // value is cast directly to a GDI+ DashStyle.
                    if (myDashPattern != null)
                        pen.DashPattern = myDashPattern;
                    else pen.DashStyle = (Drawing2D.DashStyle)_lineStyle;

                    // A curve without a pen colour is still shown, as a dark grey dashed line.
                    if (PenColor.Equals(Color.Empty))
                    {
                        pen.Color = Color.DarkGray;
                        pen.DashStyle = Drawing2D.DashStyle.Dash;
                    }

                    Brush brush = new SolidBrush(FillColor);
                    Drawing2D.GraphicsPath path = new Drawing2D.GraphicsPath();

                    if (PointCount > 3)
                    {
                        path.AddBeziers(PointList.ToArray());
                        if (ClosePath)
                            path.CloseFigure();
                    }
                    else path.AddLines(PointList.ToArray());

                    if (Rotation != 0)
                    {
                        RectangleF rect = path.GetBounds();
                        Drawing2D.Matrix rotateMatrix = new Drawing2D.Matrix();
                        PointF Center = new PointF(rect.X + rect.Width / 2, rect.Y + rect.Height / 2);
                        rotateMatrix.RotateAt(Rotation, Center, Drawing2D.MatrixOrder.Append);
                        path.Transform(rotateMatrix);
                    }

                    for (int i = 0; i < GroupData.Count; i++)
                    {
                        if (GroupData[i].Rotation != 0)
                        {
                            Drawing2D.Matrix rotateMatrix = new Drawing2D.Matrix();
                            rotateMatrix.RotateAt(GroupData[i].Rotation, GroupData[i].Center, Drawing2D.MatrixOrder.Append);
                            path.Transform(rotateMatrix);
                        }
                    }

                    ZoomTranslate(path, ZoomFactor, Pan);
                    // The fill is painted before the outline so that the outline stays on top.
                    if (Filled)
                        g.FillPath(brush, path);
                    g.DrawPath(pen, path);
                    path.Dispose();
                    // The arrowhead runs from the last control point to the end anchor, which is
                    // the tangent direction at the end of the curve. These two points are mapped
                    // by zoom and pan only, by hand, because they are not part of the transformed
                    // path.
                    if (bDrawArrow)
                    {
                        PointF pt1 = PointList[PointList.Count - 2];
                        PointF pt2 = PointList[PointList.Count - 1];
                        pt1.X = pt1.X * ZoomFactor + Pan.X;
                        pt1.Y = pt1.Y * ZoomFactor + Pan.Y;
                        pt2.X = pt2.X * ZoomFactor + Pan.X;
                        pt2.Y = pt2.Y * ZoomFactor + Pan.Y;
                        PointF ptL, ptR;
                        ptL = new PointF();
                        ptR = new PointF();
                        GeoMath.GetArrow2Points(pt1, pt2, 40f, 12f, ref ptL, ref ptR);
                        g.DrawLine(pen, pt2, ptL);
                        g.DrawLine(pen, pt2, ptR);
                    }
                    pen.Dispose();
                }
            }
            catch { }
        }

        /// <summary>
        /// Draws the grey dashed preview outline from PresetList while a move or resize is being
        /// set up. Outside those two states it draws nothing.
        /// </summary>
        public override void DrawPreset(Graphics g, float ZoomFactor, PointF Pan)
        {
            try
            {
                if (!((bPresetting) || (bPresettingResize)))
                    return;
                g.SmoothingMode = Drawing2D.SmoothingMode.AntiAlias;

                Pen selPen = new Pen(Color.Gray);
                selPen.DashPattern = WorkArea.DashPattern1;

                Drawing2D.GraphicsPath path = new Drawing2D.GraphicsPath();
                // Here more than two preset points already select the Bézier form, unlike the
                // greater-than-three test used in the other methods.
                if (PresetList.Count > 2)
                    path.AddBeziers(PresetList.ToArray());
                else path.AddLines(PresetList.ToArray());

                if (_presetRotation != 0)
                {
                    Drawing2D.Matrix rotateMatrix = new Drawing2D.Matrix();
                    // While presetting, the preview turns by the preset rotation about the centre
                    // of its own bounds. During a resize only, it turns by the committed rotation
                    // about the stored Center.
                    if (bPresetting)
                    {
                        RectangleF rect = path.GetBounds();
                        PointF presetCenter = new PointF(rect.Left + rect.Width / 2, rect.Top + rect.Height / 2);
                        rotateMatrix.RotateAt(_presetRotation, presetCenter, Drawing2D.MatrixOrder.Append);
                    }
                    else
                        rotateMatrix.RotateAt(Rotation, Center, Drawing2D.MatrixOrder.Append);
                    path.Transform(rotateMatrix);
                }

                for (int i = 0; i < GroupData.Count; i++)
                {
                    if (GroupData[i].Rotation != 0)
                    {
                        Drawing2D.Matrix rotateMatrix = new Drawing2D.Matrix();
                        rotateMatrix.RotateAt(GroupData[i].Rotation, GroupData[i].Center, Drawing2D.MatrixOrder.Append);
                        path.Transform(rotateMatrix);
                    }
                }

                ZoomTranslate(path, ZoomFactor, Pan);
                g.DrawPath(selPen, path);
                path.Dispose();

                selPen.Dispose();
            }
            catch { }
        }

        /// <summary>
        /// Previews the curve segments touched by dragging the first point in _editIdxList to its
        /// pending position in _editPointList. dx and dy give the drag offset. When an anchor
        /// moves, its neighbouring control points move by the same offset, as PresetEditPoint
        /// arranged. When a control point moves, only that point changes. The preview is red and
        /// dashed.
        /// </summary>
        public override void DrawEditPoint(Graphics g, float ZoomFactor, PointF Pan)
        {
            try
            {
                if (!bEditPoint || _editIdxList.Count == 0)
                    return;
                bool bPtEqua = false;
                // bPtEqua marks a closed curve whose last point sits on its first, so the end
                // anchor and start anchor behave as one point.
                if (ClosePath)
                {
                    if (PointList[PointList.Count - 1].Equals(PointList[0]))
                        bPtEqua = true;
                }

                g.SmoothingMode = Drawing2D.SmoothingMode.AntiAlias;
                Pen selPen = new Pen(Color.Red);
                selPen.DashPattern = WorkArea.DashPattern1;

                Drawing2D.GraphicsPath path = new Drawing2D.GraphicsPath();

                int PointCount = PointList.Count;
                List<PointF> editPts = new List<PointF>();
                int EditIdx = _editIdxList[0];
                PointF lastEdit = _editPointList[0];
                float dx = lastEdit.X - PointList[EditIdx].X;
                float dy = lastEdit.Y - PointList[EditIdx].Y;
                // An anchor is being dragged: only the segments that end at it need redrawing.
                if (EditIdx % 3 == 0)
                {
                    // For the first anchor, the preview is segment 0 with the anchor at its
                    // pending position and point 1 shifted by the offset.
                    if (EditIdx == 0)
                    {
                        editPts.Add(lastEdit);
                        editPts.Add(new PointF(PointList[EditIdx + 1].X + dx, PointList[EditIdx + 1].Y + dy));
                        for (int i = 2; i < 4; i++)
                            editPts.Add(PointList[EditIdx + i]);
                        path.AddBeziers(editPts.ToArray());
                        if (ClosePath)
                        {
                            path.StartFigure();
                            if (bPtEqua)
                            {
                                editPts.Clear();
                                // The last segment of a closed curve is rebuilt from points
                                // Count-4 to Count-2. Only Count-2, the control point beside the
                                // shared end anchor, is shifted. The pending position then closes
                                // the segment. For 10 points this gives 6, 7, 8 shifted, and the
                                // drag point.
                                for (int i = PointList.Count - 4; i < PointList.Count - 1; i++)
                                {
                                    if (i > PointList.Count - 3)
                                        editPts.Add(new PointF(PointList[i].X + dx, PointList[i].Y + dy));
                                    else  editPts.Add(PointList[i]);
                                }
                                editPts.Add(lastEdit);
                                path.StartFigure();
                                path.AddBeziers(editPts.ToArray());
                            }
                            else
                                path.AddLine(lastEdit, PointList[PointList.Count - 1]);
                        }
                    }
                    else if (EditIdx == PointCount - 1)
                    {
                        // For the last anchor, the final segment is listed backwards: the drag
                        // point, Count-2 shifted, then Count-3 and Count-4. The reversed point
                        // order traces the same curve.
                        editPts.Add(lastEdit);
                        editPts.Add(new PointF(PointList[EditIdx - 1].X + dx, PointList[EditIdx - 1].Y + dy));
                        for (int i = 2; i < 4; i++)
                            editPts.Add(PointList[EditIdx - i]);
                        path.AddBeziers(editPts.ToArray());
                        if (ClosePath)
                        {
                            path.StartFigure();
                            if (bPtEqua)
                            {
                                editPts.Clear();
                                editPts.Add(lastEdit);
                                // On a closed curve the first segment is rebuilt from the drag
                                // point, points 1 and 2 shifted by the offset, and point 3.
                                for (int i = 1; i < 4; i++)
                                {
                                    if (i < 3)
                                        editPts.Add(new PointF(PointList[i].X + dx, PointList[i].Y + dy));
                                    else editPts.Add(PointList[i]);
                                }
                                path.StartFigure();
                                path.AddBeziers(editPts.ToArray());
                            }
                            else
                                path.AddLine(lastEdit, PointList[PointList.Count - 1]);
                        }
                    }
                    else
                    {
                        // For an interior anchor, seven points from EditIdx-3 to EditIdx+3 form
                        // the two segments on either side. The anchor and its two control points
                        // are shifted. For EditIdx 6 that is points 3 to 9, with 5, 6 and 7 moved.
                        for (int i = -3; i <= 3; i++)
                        {
                            if (i >= -1 && i <= 1)
                                editPts.Add(new PointF(PointList[EditIdx + i].X + dx, PointList[EditIdx + i].Y + dy));
                            else editPts.Add(PointList[EditIdx + i]);
                        }
                        path.AddBeziers(editPts.ToArray());
                    }
                }
                else
                {
                    // A control point belongs to the segment that starts at the anchor below it.
                    // EditIdx 5 gives startIdx 3, so the preview is points 3, 4, the drag point
                    // and 6.
                    int startIdx = (EditIdx / 3) * 3;
                    for (int i = startIdx; i < startIdx + 4; i++)
                    {
                        if (i == EditIdx)
                            editPts.Add(lastEdit);
                        else editPts.Add(PointList[i]);
                    }
                    path.AddBeziers(editPts.ToArray());
                }

                // Only the shape's own rotation, about Center, is applied to this preview.
                if (Rotation != 0)
                {
                    Drawing2D.Matrix rotateMatrix = new Drawing2D.Matrix();
                    rotateMatrix.RotateAt(Rotation, Center, Drawing2D.MatrixOrder.Append);
                    path.Transform(rotateMatrix);
                }

                ZoomTranslate(path, ZoomFactor, Pan);
                g.DrawPath(selPen, path);
                path.Dispose();
                selPen.Dispose();
            }
            catch { }
        }

        /// <summary>
        /// Draws the selection handles. Outside edit mode it draws the eight frame handles, plus
        /// the extra handle 0 and the rotate handle 9 joined by a pink dashed line. In edit mode,
        /// handle number idx stands for PointList index idx - 1, and only the anchors are drawn as
        /// circles. The anchor being edited is drawn afterwards in blue with its control points as
        /// light-blue squares.
        /// </summary>
        public override void DrawHandle(Graphics g, float ZoomFactor, PointF Pan)
        {
            try
            {
                if (!Selected)
                    return;
                SolidBrush pointBrush = new SolidBrush(Color.White);
                if (Locked)
                    pointBrush = new SolidBrush(Color.LightGray);
                for (int idx = 1; idx <= HandleCount; idx++)
                {
                    if ((idx < 9) || (EditMode > 0))
                    {
                        RectangleF rect = GetHandleRectangle(idx, ZoomFactor, Pan);
                        if (EditMode > 0)
                        {
                            // The edited anchor is left out here because the block after the loop
                            // draws it in blue.
                            if ((idx - 1) % 3 == 0 && (idx - 1) != _bezierEditIdx)
                            { 
                                g.FillEllipse(pointBrush, rect);
                                g.DrawEllipse(Pens.Black, rect);
                            }
                        }
                        else
                        {
                            g.FillEllipse(pointBrush, rect);
                            g.DrawEllipse(Pens.Black, rect);
                            // Outside edit mode no anchor is under edit, so the stored index is
                            // cleared while drawing.
                            _bezierEditIdx = -1;
                        }
                        // A locked shape gets a cross over each handle, on top of the grey brush
                        // chosen above.
                        if (Locked)
                        {
                            g.DrawLine(Pens.Black, rect.Left + 3, rect.Top + 3, rect.Right - 3, rect.Bottom - 3);
                            g.DrawLine(Pens.Black, rect.Right - 3, rect.Top + 3, rect.Left + 3, rect.Bottom - 3);
                        }
                    }
                    else
                    {
                        RectangleF newRect = GetHandleRectangle(0, ZoomFactor, Pan);//new point
                        PointF newPt = new PointF(newRect.X + newRect.Width / 2, newRect.Y + newRect.Height / 2);

                        RectangleF rotateRect = GetHandleRectangle(9, ZoomFactor, Pan);//rotate point
                        PointF rotatePt = new PointF(rotateRect.X + rotateRect.Width / 2,
                                                  rotateRect.Y + rotateRect.Height / 2);
                        Pen rotatePen = new Pen(Color.LightPink);
                        rotatePen.DashStyle = Drawing2D.DashStyle.Dash;
                        g.DrawLine(rotatePen, newPt, rotatePt);

                        g.FillEllipse(pointBrush, newRect);
                        g.DrawEllipse(Pens.Black, newRect);

                        // The shared brush is recoloured pink for the rotate handle.
                        pointBrush.Color = Color.LightPink;
                        g.FillEllipse(pointBrush, rotateRect);
                        g.DrawEllipse(Pens.Black, rotateRect);
                        if (Locked)
                        {
                            g.DrawLine(Pens.Black, newRect.Left + 3, newRect.Top + 3, newRect.Right - 3, newRect.Bottom - 3);
                            g.DrawLine(Pens.Black, newRect.Right - 3, newRect.Top + 3, newRect.Left + 3, newRect.Bottom - 3);

                            g.DrawLine(Pens.Black, rotateRect.Left + 3, rotateRect.Top + 3, rotateRect.Right - 3, rotateRect.Bottom - 3);
                            g.DrawLine(Pens.Black, rotateRect.Right - 3, rotateRect.Top + 3, rotateRect.Left + 3, rotateRect.Bottom - 3);
                        }
                        rotatePen.Dispose();
                    }
                }

                // Each GetHandleRectangle call takes the point index plus one. The offsets below
                // therefore pick PointList indices: +2 is the next control point and +0 is the
                // previous one.
                if (_bezierEditIdx >= 0)
                {
                    int bezierR = 4;
                    int bezierR2 = bezierR * 2;
                    PointF TargetCenterPoint;
                    RectangleF rectBez = GetHandleRectangle(_bezierEditIdx + 1, ZoomFactor, Pan);
                    TargetCenterPoint = new PointF(rectBez.X + rectBez.Width * 0.5F, rectBez.Y + rectBez.Height * 0.5F);

                    g.FillEllipse(Brushes.Blue, TargetCenterPoint.X - bezierR, TargetCenterPoint.Y - bezierR, bezierR2, bezierR2);
                    g.DrawEllipse(Pens.Red, TargetCenterPoint.X - bezierR, TargetCenterPoint.Y - bezierR, bezierR2, bezierR2);
                    // The first anchor has a control point only after it, at index 1. On a closed
                    // curve with coincident ends it also shows the control point at Count-2, which
                    // comes before the repeated end anchor.
                    if (_bezierEditIdx == 0)
                    {
                        rectBez = GetHandleRectangle(_bezierEditIdx + 2, ZoomFactor, Pan);
                        PointF bezire2CenterPoint = new PointF(rectBez.X + rectBez.Width * 0.5F, rectBez.Y + rectBez.Height * 0.5F);

                        g.FillRectangle(Brushes.LightBlue, bezire2CenterPoint.X - bezierR, bezire2CenterPoint.Y - bezierR, bezierR2, bezierR2);
                        g.DrawRectangle(Pens.Black, bezire2CenterPoint.X - bezierR, bezire2CenterPoint.Y - bezierR, bezierR2, bezierR2);

                        g.DrawLine(Pens.Blue, TargetCenterPoint, bezire2CenterPoint);
                        if (ClosePath)
                        {
                            if (PointList[PointList.Count - 1].Equals(PointList[0]))
                            {
                                rectBez = GetHandleRectangle(PointCount - 1, ZoomFactor, Pan);
                                PointF bezirepvCenterPoint = new PointF(rectBez.X + rectBez.Width * 0.5F, rectBez.Y + rectBez.Height * 0.5F);

                                g.FillRectangle(Brushes.LightBlue, bezirepvCenterPoint.X - bezierR, bezirepvCenterPoint.Y - bezierR, bezierR2, bezierR2);
                                g.DrawRectangle(Pens.Black, bezirepvCenterPoint.X - bezierR, bezirepvCenterPoint.Y - bezierR, bezierR2, bezierR2);

                                g.DrawLine(Pens.Blue, TargetCenterPoint, bezirepvCenterPoint);
                            }
                        }
                    }
                    else if (_bezierEditIdx == PointCount - 1)
                    {
                        rectBez = GetHandleRectangle(_bezierEditIdx, ZoomFactor, Pan);
                        PointF bezire2CenterPoint = new PointF(rectBez.X + rectBez.Width * 0.5F, rectBez.Y + rectBez.Height * 0.5F);

                        g.FillRectangle(Brushes.LightBlue, bezire2CenterPoint.X - bezierR, bezire2CenterPoint.Y - bezierR, bezierR2, bezierR2);
                        g.DrawRectangle(Pens.Black, bezire2CenterPoint.X - bezierR, bezire2CenterPoint.Y - bezierR, bezierR2, bezierR2);

                        g.DrawLine(Pens.Blue, TargetCenterPoint, bezire2CenterPoint);
                        if (ClosePath)
                        {
                            if (PointList[PointList.Count - 1].Equals(PointList[0]))
                            {
                                rectBez = GetHandleRectangle(2, ZoomFactor, Pan);
                                PointF bezirepvCenterPoint = new PointF(rectBez.X + rectBez.Width * 0.5F, rectBez.Y + rectBez.Height * 0.5F);

                                g.FillRectangle(Brushes.LightBlue, bezirepvCenterPoint.X - bezierR, bezirepvCenterPoint.Y - bezierR, bezierR2, bezierR2);
                                g.DrawRectangle(Pens.Black, bezirepvCenterPoint.X - bezierR, bezirepvCenterPoint.Y - bezierR, bezierR2, bezierR2);

                                g.DrawLine(Pens.Blue, TargetCenterPoint, bezirepvCenterPoint);
                            }
                        }
                    }
                    else
                    {
                        // An interior anchor shows both its control points, at index + 1 and index
                        // - 1, each linked to it by a blue line.
                        rectBez = GetHandleRectangle(_bezierEditIdx + 2, ZoomFactor, Pan);
                        PointF bezire2CenterPoint = new PointF(rectBez.X + rectBez.Width * 0.5F, rectBez.Y + rectBez.Height * 0.5F);

                        g.FillRectangle(Brushes.LightBlue, bezire2CenterPoint.X - bezierR, bezire2CenterPoint.Y - bezierR, bezierR2, bezierR2);
                        g.DrawRectangle(Pens.Black, bezire2CenterPoint.X - bezierR, bezire2CenterPoint.Y - bezierR, bezierR2, bezierR2);

                        rectBez = GetHandleRectangle(_bezierEditIdx, ZoomFactor, Pan);
                        PointF bezire3CenterPoint = new PointF(rectBez.X + rectBez.Width * 0.5F, rectBez.Y + rectBez.Height * 0.5F);

                        g.FillRectangle(Brushes.LightBlue, bezire3CenterPoint.X - bezierR, bezire3CenterPoint.Y - bezierR, bezierR2, bezierR2);
                        g.DrawRectangle(Pens.Black, bezire3CenterPoint.X - bezierR, bezire3CenterPoint.Y - bezierR, bezierR2, bezierR2);

                        g.DrawLine(Pens.Blue, TargetCenterPoint, bezire2CenterPoint);
                        g.DrawLine(Pens.Blue, TargetCenterPoint, bezire3CenterPoint);
                    }
                }
                pointBrush.Dispose();
            }
            catch { }
        }

        /// <summary>
        /// Narrows a base hit to a point that may be dragged in edit mode. The base result is a
        /// 1-based handle number, so idxPt - 1 is the PointList index, and the method returns -1
        /// when nothing may be taken. When several points overlap under the cursor, SelectedIdxList
        /// is reduced to the one that was chosen.
        /// </summary>
        public override int CursorPointCheck(PointF mousePt, PointF Pt, float ZoomFactor, PointF Pan, List<int> SelectedIdxList)
        {
            int idxPt = base.CursorPointCheck(mousePt, Pt, ZoomFactor, Pan, SelectedIdxList);
            if (EditMode > 0 && idxPt > 0)
            {
                if (SelectedIdxList.Count > 1)
                {
                    // The first choice is a point exactly one index away from the edited anchor,
                    // which is one of its control points. Because offset can only drop to 1, the
                    // first such entry in the list wins.
                    int idxOfEditPts = -1;
                    if(_bezierEditIdx >= 0)
                    {
                        int offset = 999999;
                        for (int i = 0;i<SelectedIdxList.Count;i++)
                        {
                            int abset = Math.Abs(SelectedIdxList[i] - _bezierEditIdx);
                            if (abset == 1 && abset < offset)
                            {
                                idxOfEditPts = i;
                                offset = abset;
                            }
                        }
                        if (idxOfEditPts >= 0)
                        {
                            idxPt = SelectedIdxList[idxOfEditPts] + 1;
                            SelectedIdxList.Clear();
                            SelectedIdxList.Add(idxPt - 1);
                        }
                    }

                    // Next choice is the first anchor in the list. When neither kind is present,
                    // the hit is dropped.
                    if (idxOfEditPts == -1)
                    {                        
                        for (int i = 0; i < SelectedIdxList.Count; i++)
                        {
                            if ((SelectedIdxList[i] % 3)==0)
                            {
                                idxOfEditPts = i;
                                idxPt = SelectedIdxList[i] + 1;
                                SelectedIdxList.Clear();
                                SelectedIdxList.Add(idxPt - 1);
                                break;
                            }
                        }
                    }

                    if (idxOfEditPts == -1)
                        idxPt = -1;
                }

                int idx = idxPt - 1;
                // A control point may be picked only while its own anchor is under edit. With
                // anchor 6 under edit, index 7 or 5 is accepted and index 4 returns -1. With no
                // anchor under edit, every control point is refused.
                if ((idx % 3) != 0)
                {
                    bool bPtEqua = false;
                    if (ClosePath)
                    {
                        if (PointList[PointList.Count - 1].Equals(PointList[0]))
                            bPtEqua = true;
                    }

                    if (_bezierEditIdx >= 0)
                    {
                        if (_bezierEditIdx == 0)
                        {
                            // Around a closed seam the first anchor also owns index Count-2, and
                            // the last anchor also owns index 1. This matches the handles that
                            // DrawHandle shows.
                            if ((idx != (_bezierEditIdx + 1)) && (!bPtEqua || (idx != (PointList.Count - 2))))
                                idxPt = -1;
                        }
                        else if (_bezierEditIdx == PointCount - 1)
                        {
                            if ((idx != (_bezierEditIdx - 1)) && (!bPtEqua || idx != 1))
                                idxPt = -1;
                        }
                        else if ((idx == (_bezierEditIdx + 1)) || (idx == (_bezierEditIdx - 1)))
                            ;
                        else idxPt = -1;
                    }
                    else idxPt = -1;
                }
            }

            return idxPt;
        }

        /// <summary>
        /// Sets up a drag before the base class stores the pending positions. When the first index
        /// is an anchor, it becomes _bezierEditIdx, the list is cut to just that anchor, and its
        /// control points are added so they move with it. [6, 9] becomes [6, 7, 5], and [0] on a
        /// seamed closed curve of 10 points becomes [0, 1, 8]. A control point at the head leaves
        /// the list as given.
        /// </summary>
        public override void PresetEditPoint(float dx, float dy, List<int> EditIdxList)
        {
            if (EditIdxList.Count > 0)
            {
                if (EditIdxList[0] % 3 == 0)
                {
                    _bezierEditIdx = EditIdxList[0];
                    EditIdxList.RemoveRange(1, EditIdxList.Count - 1);
                    if (_bezierEditIdx == 0)
                    {
                        EditIdxList.Add(_bezierEditIdx + 1);
                        if (ClosePath)
                        {
                            if (PointList[PointList.Count - 1].Equals(PointList[0]))
                                EditIdxList.Add(PointCount - 2);
                        }
                    }
                    else if (_bezierEditIdx == PointCount - 1)
                    {
                        EditIdxList.Add(_bezierEditIdx - 1);
                        if (ClosePath)
                        {
                            if (PointList[PointList.Count - 1].Equals(PointList[0]))
                                EditIdxList.Add(1);
                        }
                    }
                    else
                    {
                        EditIdxList.Add(_bezierEditIdx + 1);
                        EditIdxList.Add(_bezierEditIdx - 1);
                    }
                }
                base.PresetEditPoint(dx, dy, EditIdxList);
            }
        }

        public override void Move(float dx, float dy)
        {
            base.Move(dx, dy);
            _bezierEditIdx = -1;
        }

        /// <summary>
        /// Commits the pending drag. Each stored position is written into PointList, then the curve
        /// is kept closed and any rotation is baked into the points. bPtEqua is checked before the
        /// writes; after the first anchor moves, the ends would no longer match and the seam would
        /// not be restored.
        /// </summary>
        public override void NewEditPoint()
        {
            if (_editIdxList.Count == 0)
                return;
            bool bPtEqua = false;
            if (ClosePath)
            {
                if (PointList[PointList.Count - 1].Equals(PointList[0]))
                    bPtEqua = true;
            }

            for (int i = 0; i < _editIdxList.Count; i++)
            {
                int idx = _editIdxList[i];
                PointF pt = _editPointList[i];
                PointList[idx] = new PointF(pt.X, pt.Y);
            }

            int EditIdx = _editIdxList[0];
            PointF lastEdit = _editPointList[0];

            // Whichever end anchor was dragged, the other end gets the same position so the closed
            // curve stays sealed.
            if (bPtEqua)
            {
                if (EditIdx == 0)
                {
                    PointF ptLast = PointList[PointList.Count - 1];
                    ptLast.X = lastEdit.X;
                    ptLast.Y = lastEdit.Y;
                    PointList[PointList.Count - 1] = ptLast;
                }
                else if(EditIdx == PointList.Count - 1)
                {
                    PointF pt0 = PointList[0];
                    pt0.X = lastEdit.X;
                    pt0.Y = lastEdit.Y;
                    PointList[0] = pt0;
                }
            }

            PresetList.Clear();
            // Rotation is applied to the points themselves and then reset to 0, together with the
            // preset rotation. Later edits and hit tests therefore work in an unrotated frame. The
            // turn uses the stored Center, from before NewSizeData recomputes the size data.
            if (Rotation != 0)
            {
                PointF[] rotatePts = new PointF[PointList.Count];
                PointList.CopyTo(rotatePts);
                Drawing2D.Matrix rotateMatrix = new Drawing2D.Matrix();
                rotateMatrix.RotateAt(Rotation, Center, Drawing2D.MatrixOrder.Append);
                rotateMatrix.TransformPoints(rotatePts);
                for (int i = 0; i < PointList.Count; i++)
                {
                    PointF pt = PointList[i];
                    pt.X = rotatePts[i].X;
                    pt.Y = rotatePts[i].Y;
                    PointList[i] = pt;
                }
                Rotation = 0;
                _presetRotation = 0;
            }

            NewSizeData();
        }

        /// <summary>
        /// Measures the bounds of the path built from the points, using the same Bézier-or-lines
        /// rule as drawing. An empty list gives the bounds of an empty path. No rotation is
        /// applied.
        /// </summary>
        public override RectangleF GetSizeRectangle(List<PointF> Pts)
        {
            RectangleF resultRect = new RectangleF();
            Drawing2D.GraphicsPath tempPath = new Drawing2D.GraphicsPath();
            if (Pts.Count > 0)
            {
                if (Pts.Count > 3)
                    tempPath.AddBeziers(Pts.ToArray());
                else tempPath.AddLines(Pts.ToArray());
            }
            resultRect = tempPath.GetBounds();
            tempPath.Dispose();
            return resultRect;
        }

        /// <summary>
        /// Opens or closes the curve and returns true only when the state changed. A curve with
        /// fewer than 7 points, meaning fewer than two segments, is forced open and unfilled
        /// instead.
        /// </summary>
        public override bool CloseObjectPath(bool bClosed)
        {
            if (ClosePath == bClosed)
                return false;

            if (PointList.Count < 7)
            {
                ClosePath = false;
                Filled = false;
                ResetAreaRegion();
                return false;
            }

            PointF ptS = PointList[0];
            PointF ptE = PointList[PointList.Count - 1];

            if (bClosed)
            {
                // When the ends are apart, closing adds one segment back to the start. Two control
                // points are placed with GeoMath.PointOnLine a third of the chord length from the
                // ends, so a 30-unit gap uses 9.9. A copy of the first anchor follows. Ends that
                // already meet get nothing added.
                if (!ptS.Equals(ptE))
                {
                    float dis = GeoMath.PointsDistance(ptS, ptE) * 0.33f;
                    PointF ptsTmp = GeoMath.PointOnLine(ptE, ptS, dis, false);
                    PointF pteTmp = GeoMath.PointOnLine(ptS, ptE, dis, false);
                    PointList.Add(ptsTmp);
                    PointList.Add(pteTmp);
                    PointList.Add(new PointF(ptS.X, ptS.Y));
                }
            }
            else
            {
                // Opening removes the last three points when they form the closing segment back
                // onto the start, so 10 points become 7. An open curve is always left unfilled.
                if (ptS.Equals(ptE))
                {
                    PointList.RemoveRange(PointList.Count - 3, 3);
                }
                Filled = false;
            }
            ClosePath = bClosed;
            SizeRectangle = GetSizeRectangle(PointList);
            ResetAreaRegion();
            return true;
        }

        /// <summary>
        /// Finds the first segment whose 4-unit-wide stroke contains Pt, then splits it there. On
        /// success PointIdx is that segment's start anchor, and the result holds seven points: two
        /// segments that share the split point. On failure the list is empty.
        /// </summary>
        internal List<PointF> GetBezierSegmentByPoint(PointF Pt, ref int PointIdx)
        {
            List<PointF> result = new List<PointF>();
            try
            {
                PointF[] newPt = new PointF[4];
                List<PointF> getResult = new List<PointF>();
                int startIdx = -1;
                Drawing2D.GraphicsPath path = new Drawing2D.GraphicsPath();
                for (int i = 3; i < PointList.Count; i += 3)
                {
                    if (i % 3 == 0)
                    {
                        path.Reset();
                        path.AddBezier(PointList[i - 3], PointList[i - 2], PointList[i - 1], PointList[i]);
                        Pen bezierpen = new Pen(Color.Black, 4);
                        GdiPlus.PathWiden.Widen(path, bezierpen);
                        if (path.IsVisible(Pt))
                        {
                            startIdx = i - 3;

                            newPt[0] = PointList[startIdx];
                            newPt[1] = PointList[startIdx + 1];
                            newPt[2] = PointList[startIdx + 2];
                            newPt[3] = PointList[startIdx + 3];
                            getResult.Add(newPt[0]);
                            getResult.Add(newPt[1]);
                            getResult.Add(newPt[2]);
                            getResult.Add(newPt[3]);
                            PointIdx = startIdx;
                            // The interpolator is given the hit segment plus one neighbour. The
                            // next segment is used when it exists and the previous one otherwise.
                            // With 7 points, segment 0 takes the next one because 0 + 6 < 7, while
                            // segment 3 prepends points 0 to 2. A lone segment has neither
                            // neighbour and gets PointIdx -1.
                            if (startIdx + 6 < PointCount)
                            {
                                getResult.Add(PointList[startIdx + 4]);
                                getResult.Add(PointList[startIdx + 5]);
                                getResult.Add(PointList[startIdx + 6]);
                            }
                            else if (startIdx - 3 >= 0)
                            {
                                getResult.Insert(0, PointList[startIdx - 1]);
                                getResult.Insert(0, PointList[startIdx - 2]);
                                getResult.Insert(0, PointList[startIdx - 3]);
                            }
                            else PointIdx = -1;
                            if (PointIdx >= 0)
                                break;
                        }
                    }
                }
                path.Dispose();
                if (PointIdx >= 0)
                {

                    float factor = 0;
                    PointF LastEdit;
                    LastEdit = new PointF();
                    // GetOulinesPoint finds where Pt falls along the path as a fraction.
                    // GenSplitBezierCurves then cuts the four points of the hit segment at that
                    // fraction.
                    PicStitch.OutlineInterpolation vpath = new PicStitch.OutlineInterpolation(VectorPathType.BEZIER, getResult.ToArray());
                    if(vpath.GetOulinesPoint(Pt, ref startIdx, ref factor, ref LastEdit))
                        result = PicStitch.clsFunction.GenSplitBezierCurves(newPt, factor);
                }
            }
            catch
            {
                result.Clear();
            }
            return result;
        }

        /// <summary>
        /// Inserts a new anchor on the curve where Pt lies, by splitting the segment under it into
        /// two segments of the same shape. The net gain is three points, and PointIndex ends on the
        /// new anchor. Returns the three added points, or an empty list when Pt is not on the
        /// curve.
        /// </summary>
        public override List<clsStitchPoint> NewPoint(PointF Pt, ref int PointIndex)
        {
            List<clsStitchPoint> result = new List<clsStitchPoint>();
            try
            {
                // Pt is turned back by the rotation so it lines up with the unrotated PointList.
                if (Rotation != 0)
                    Pt = GeoMath.Rotate(Pt, Center, -Rotation);

                List<PointF> newPt = GetBezierSegmentByPoint(Pt, ref PointIndex);
                if (newPt.Count == 7)
                {
                    // The segment's two control points and its end anchor are replaced by split
                    // points 1 to 6. Inserting them at one position in reverse order leaves them
                    // in forward order. With PointIndex 3, indices 4 to 9 hold the new points, the
                    // new anchor sits at 6, and later points shift by 3.
                    PointList.RemoveRange(PointIndex + 1, 3);
                    PointList.Insert(PointIndex + 1, newPt[6]);
                    PointList.Insert(PointIndex + 1, newPt[5]);
                    PointList.Insert(PointIndex + 1, newPt[4]);
                    PointList.Insert(PointIndex + 1, newPt[3]);
                    PointList.Insert(PointIndex + 1, newPt[2]);
                    PointList.Insert(PointIndex + 1, newPt[1]);

                    result.Add(new clsStitchPoint(newPt[4]));
                    result.Add(new clsStitchPoint(newPt[3]));
                    result.Add(new clsStitchPoint(newPt[2]));

                    PointIndex = PointIndex + 3;
                }
                AreaPath = null;
            }
            catch
            {
                result.Clear();
            }
            _bezierEditIdx = -1;
            return result;
        }

        /// <summary>
        /// Removes an anchor together with its two control points and returns the removed points in
        /// the order UndoDeletePoint re-inserts them. On return, PointIndex records which case ran:
        /// 0 for the start, -1 for the end, and unchanged for an interior anchor. A closed curve
        /// must keep more than 10 points and an open curve more than 7, so that at least two
        /// segments remain. Any other case removes nothing.
        /// </summary>
        public override List<clsStitchPoint> DeletePoint(ref int PointIndex)
        {
            List<clsStitchPoint> result = new List<clsStitchPoint>();
            try
            {
                if (ClosePath)
                {
                    if (PointCount <= 10)
                        return result;
                }
                else
                {
                    if (PointCount <= 7)
                        return result;
                }

                if (PointCount <= PointIndex)
                    return result;

                bool bPtEqua = false;
                if (ClosePath)
                {
                    if (PointList[PointList.Count - 1].Equals(PointList[0]))
                        bPtEqua = true;
                }

                // Deleting at the start removes points 0 to 2, so old anchor 3 becomes the first
                // anchor. A sealed closed curve then copies the new start onto its last point.
                if (PointIndex == 0 || PointIndex == 1)
                {
                    for (int i = 2; i >= 0; i--)
                    {
                        clsStitchPoint deleteItem = new clsStitchPoint(PointList[i]);
                        result.Add(deleteItem);
                    }
                    PointList.RemoveRange(0, 3);
                    PointIndex = 0;

                    if (bPtEqua)
                    {
                        PointF pt = PointList[0];
                        PointList[PointList.Count - 1] = new PointF(pt.X, pt.Y);
                    }
                }
                else if (PointIndex == PointList.Count - 1 || PointIndex == PointList.Count - 2)
                {
                    for (int i = PointList.Count - 3; i < PointList.Count; i++)
                    {
                        clsStitchPoint deleteItem = new clsStitchPoint(PointList[i]);
                        result.Add(deleteItem);
                    }
                    PointList.RemoveRange(PointIndex - 2, 3);

                    PointIndex = -1;

                    if (bPtEqua)
                    {
                        PointF ptEnd = PointList[PointList.Count - 1];
                        PointList[0] = new PointF(ptEnd.X, ptEnd.Y);
                    }
                }
                else
                {
                    // For an interior anchor, the anchor and its two control points are removed;
                    // PointIndex 6 removes 5, 6 and 7. They are reported as 7, 6, 5.
                    for (int i = PointIndex + 1; i >= PointIndex - 1; i--)
                    {
                        clsStitchPoint deleteItem = new clsStitchPoint(PointList[i]);
                        result.Add(deleteItem);
                    }
                    PointList.RemoveRange(PointIndex - 1, 3);
                }

                _bezierEditIdx = -1;
                NewSizeData();
                AreaPath = null;
            }
            catch
            {
                result.Clear();
            }
            return result;
        }

        /// <summary>
        /// Puts back the points removed by DeletePoint, using the index that DeletePoint returned.
        /// With fewer than two saved points nothing happens.
        /// </summary>
        public override void UndoDeletePoint(int PtIdx, List<clsStitchPoint> DeleteList)
        {
            if (DeleteList.Count <= 1)
                return;
            // Each saved point is inserted at PtIdx - 1, so the reversed list from an interior
            // delete lands back in order. With PtIdx 6, the points 7, 6, 5 are inserted at index 5
            // and end up at 5, 6, 7.
            if (PtIdx > 1)
            {
                PtIdx--;
                for (int i = 0; i < DeleteList.Count; i++)
                {
                    PointF pt = new PointF(DeleteList[i].Pt.X, DeleteList[i].Pt.Y);
                    PointList.Insert(PtIdx, pt);
                }
            }
            else if (PtIdx == 0 && DeleteList.Count >= 3)
            {
                // Inserting the saved points 2, 1, 0 one by one at the front puts them back as 0,
                // 1, 2. A closed curve then copies the start onto the end.
                for (int i = 0; i < 3; i++)
                {
                    PointF pt = new PointF(DeleteList[i].Pt.X, DeleteList[i].Pt.Y);
                    PointList.Insert(0, pt);
                }
                if (ClosePath)
                {
                    PointF ptStart = PointList[0];
                    PointList[PointList.Count - 1] = new PointF(ptStart.X, ptStart.Y);
                }
            }
            else if (PtIdx == -1 && DeleteList.Count >= 3)
            {
                for (int i = 0; i < 3; i++)
                {
                    PointF pt = new PointF(DeleteList[i].Pt.X, DeleteList[i].Pt.Y);
                    PointList.Add(pt);
                }
                if (ClosePath)
                {
                    PointF ptEnd = PointList[PointList.Count - 1];
                    PointList[0] = new PointF(ptEnd.X, ptEnd.Y);
                }
            }

            NewSizeData();
            AreaPath = null;
        }

        /// <summary>
        /// Removes again the points that UndoDeletePoint restored, using the same PtIdx cases, and
        /// re-seals a closed curve in the same way.
        /// </summary>
        public override void RedoDeletePoint(int PtIdx, List<clsStitchPoint> DeleteList)
        {
            if (DeleteList.Count <= 1)
                return;
            if (PtIdx > 1)
            {
                PointList.RemoveRange(PtIdx - 1, 3);
            }
            else if (PtIdx == 0 && DeleteList.Count >= 3)
            {
                PointList.RemoveRange(0, 3);
                if (ClosePath)
                {
                    PointF ptStart = PointList[0];
                    PointList[PointList.Count - 1] = new PointF(ptStart.X, ptStart.Y);
                }
            }
            else if (PtIdx == -1 && DeleteList.Count >= 3)
            {
                PointList.RemoveRange(PointList.Count - 3, 3);
                if (ClosePath)
                {
                    PointF ptEnd = PointList[PointList.Count - 1];
                    PointList[0] = new PointF(ptEnd.X, ptEnd.Y);
                }
            }
            NewSizeData();
            AreaPath = null;
        }

        /// <summary>
        /// Switches point editing on and returns true only when it was off before.
        /// </summary>
        public override bool IsEditObject()
        {
            if (EditMode == 0)
            {
                EditMode = 2;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Makes the segment that starts at anchor PointIdx straight by moving its two control
        /// points onto the chord, each a third of the chord length from its end. An end-to-end
        /// distance of 30 gives 9.9. Old and new positions are returned for undo. A control point
        /// index, or the last anchor of an open curve, changes nothing and returns false.
        /// </summary>
        public override bool StraightBezier(int PointIdx, ref List<int> EditIdxList, ref List<clsStitchPoint> OldEditPointList, ref List<clsStitchPoint> NewEditPointList)
        {
            try
            {
                if ((PointIdx % 3) == 0)
                {
                    if (ClosePath)
                    {
                        // On a closed curve the last anchor is the same point as the first, so
                        // index 0 is used, since segment 0 is the one that follows it.
                        if (PointIdx == PointCount - 1)
                            PointIdx = 0;
                    }
                    if (PointIdx < (PointCount - 1))
                    {
                        EditIdxList.Add(PointIdx + 1);
                        EditIdxList.Add(PointIdx + 2);

                        clsStitchPoint tmpPt = new clsStitchPoint(PointList[PointIdx + 1]);
                        OldEditPointList.Add(tmpPt);
                        tmpPt = new clsStitchPoint(PointList[PointIdx + 2]);
                        OldEditPointList.Add(tmpPt);

                        PointF pts = PointList[PointIdx];
                        PointF pte = PointList[PointIdx + 3];
                        float dis = GeoMath.PointsDistance(pts, pte) * 0.33f;
                        PointF ptsTmp = GeoMath.PointOnLine(pts, pte, dis, false);
                        PointF pteTmp = GeoMath.PointOnLine(pte, pts, dis, false);
                        PointList[PointIdx + 1] = ptsTmp;
                        PointList[PointIdx + 2] = pteTmp;

                        tmpPt = new clsStitchPoint(PointList[PointIdx + 1]);
                        NewEditPointList.Add(tmpPt);
                        tmpPt = new clsStitchPoint(PointList[PointIdx + 2]);
                        NewEditPointList.Add(tmpPt);

                        NewSizeData();
                        return true;
                    }
                }
            }
            catch { }
            return false;
        }

        public override bool SetEditMode(bool bMode)
        {
            if (CanEdit)
            {
                if (bMode)
                    EditMode = 2;// Normal EDIT point
                else EditMode = 0;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Exports the curve for stitch generation as a BEZIER vector of every control point, each
        /// passed through Transform. This shape is added to ObjectList at the same time, so the two
        /// lists stay paired by position.
        /// </summary>
        public override void GetStitchInfo(List<VectorPoints> AllShapePointList, StitchPara StitchPara, List<GraphicShape> ObjectList)
        {
            GetStitchParameter(StitchPara);
            VectorPoints vPts = new VectorPoints(true);
            vPts.VectorType = VectorPathType.BEZIER;
            for (int i = 0; i < PointList.Count; i++)
                vPts.VPoints.Add(Transform(PointList[i]));
            AllShapePointList.Add(vPts);
            ObjectList.Add(this);
        }

        public override bool ReadFile(BinaryReader reader, float RealScaleX, float RealScaleY, string readFileVersion)
        {
            try
            {
                if (!base.ReadFile(reader, RealScaleX, RealScaleY, readFileVersion))
                    return false;
                // Removes segments whose anchors are less than 0.1 apart by taking out the end
                // anchor and the two control points before it. The walk runs from the end so that
                // removals do not shift indices still to be checked. With points 0 to 6 and anchor
                // 6 on top of anchor 3, points 6, 5 and 4 go.
                for (int i = PointList.Count - 1; i >= 3; i -= 3)
                {
                    if (GeoMath.PointsDistance(PointList[i - 3], PointList[i]) < 0.1)
                    {
                        PointList.RemoveAt(i);
                        PointList.RemoveAt(i - 1);
                        PointList.RemoveAt(i - 2);
                    }
                }
                // ClosePath is cleared first because CloseObjectPath does nothing when asked for
                // the state it already has. That call then appends a closing segment if the ends
                // were apart, or leaves a sealed curve as it is.
                if (ClosePath)
                {
                    ClosePath = false;
                    CloseObjectPath(true);
                }
                return true;
            }
            catch { return false; }
        }

        /// <summary>
        /// Rebuilds the whole curve from a list of anchor points through
        /// GeoMath.GetBezierCurvePoints. At least two knots are needed, and the result replaces
        /// PointList only when it holds more than three points, which means at least one segment.
        /// </summary>
        internal void ResetKnotPoints(List<PointF> KnotList)
        {
            if (KnotList.Count > 1)
            {
                List<PointF> newCtrl = GeoMath.GetBezierCurvePoints(KnotList);
                if (newCtrl.Count > 3)
                {
                    PointList.Clear();
                    PointList = newCtrl;
                    NewSizeData();
                }
            }
        }

        /// <summary>
        /// Flattens the Bézier into a polyline so the base overload can measure how close mousePt
        /// is to the outline. AddBeziers needs the 3n + 1 point layout here.
        /// </summary>
        public override bool IsPtCloseOutline(PointF mousePt)
        {
            Drawing2D.GraphicsPath path = new Drawing2D.GraphicsPath();
            path.AddBeziers(PointList.ToArray());
            path.Flatten();
            return IsPtCloseOutline(path.PathPoints, mousePt);
        }
    }
}
