/*
 * Builds a curve shape whose points are joined by a cardinal spline, or by straight segments when
 * there are two points or fewer. CreateAreaRegion and Draw build the path from PointList the same
 * way. They then apply the shape's own rotation about the path's bounds centre, followed by each
 * group rotation about that group's centre. CreateAreaRegion keeps the result as AreaPath,
 * PathBound and AreaRegion, while Draw zooms and pans a temporary copy for the screen. DrawPreset
 * and DrawEditPoint draw previews from preset or edited points instead, and GetStitchInfo flattens
 * the curve into stitch points.
 */
using CommonLib;
using static CommonLib.ZH_StitchGlobal;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace WorkSystem
{
    /// <summary>
    /// 線條設計的Class
    /// </summary>
    public class shapeCurve : shapePolyline
    {
        #region 建構
        /// <summary>
        /// Leaves the point list empty; Clone uses this form and fills it through CopyProperty.
        /// </summary>
        public shapeCurve()
        {
            Initialize();
        }

        /// <summary>
        /// ClosePath must be set before SizeRectangle is computed, because GetSizeRectangle reads
        /// it to choose a closed or open curve; with only these two points it measures the straight
        /// segment between them.
        /// </summary>
        public shapeCurve(float x1, float y1, float x2, float y2, Color lineColor, int lineWidth, bool bClosePath)
        {
            Initialize();
            PointList.Add(new PointF(x1, y1));
            PointList.Add(new PointF(x2, y2));
            PenColor = lineColor;
            PenWidth = lineWidth;
            ClosePath = bClosePath;
            SizeRectangle = GetSizeRectangle(PointList);
        }
        #endregion

        #region 複製
        public override GraphicShape Clone()
        {
            // Copying into a fresh empty curve keeps the shapeCurve type, so the copy draws with
            // splines rather than plain polyline segments.
            shapeCurve shape = new shapeCurve();
            shape.CopyProperty(this);
            return shape;
        }
        #endregion

        public override void CreateAreaRegion()
        {
            // An existing path with more than one point is reused as is, so changes to points,
            // rotation or pen width only reach the region once AreaPath has been cleared or
            // emptied.
            if (AreaPath != null && AreaPath.PointCount > 1) { return; }

            AreaPath = new GraphicsPath();
            // More than two points give a cardinal spline through every point, closed back to the
            // first when ClosePath is set; with two points or fewer a spline adds nothing, so
            // straight segments are used.
            if (PointCount > 2)
            {
                if (ClosePath) { AreaPath.AddClosedCurve(PointList.ToArray()); }
                else { AreaPath.AddCurve(PointList.ToArray()); }
            }
            else
            {
                AreaPath.AddLines(PointList.ToArray());
            }

            float MinLength = 1;
            // Each step overwrites MinLength with one consecutive pair's distance, stopping at the
            // first pair closer than 0.000001 with 0; it ends as 0 if any neighbours coincide,
            // otherwise as the last segment's length, or stays 1 with fewer than two points, e.g.
            // (0,0),(0,0),(5,0) gives 0.
            for (int i = 1; i < PointList.Count; i++)
            {
                MinLength = GeoMath.PointsDistance(PointList[i - 1], PointList[i]);
                if (MinLength < 0.000001)
                {
                    MinLength = 0;
                    break;
                }
            }

            //有轉動先轉回來
            if (Rotation != 0)
            {
                // Rotates about the centre of the unrotated path's bounding box, the same centre
                // Draw uses, so the stored outline matches what is painted.
                RectangleF rect = AreaPath.GetBounds();
                Matrix matrix = new Matrix();
                matrix.RotateAt(Rotation, new PointF(rect.Left + rect.Width / 2, rect.Top + rect.Height / 2), MatrixOrder.Append);
                AreaPath.Transform(matrix);
                matrix.Dispose();
            }

            //有轉動先轉回來
            for (int i = 0; i < GroupData.Count; i++)
            {
                // Group rotations follow the shape's own rotation, applied one after another in
                // list order, each about that group's stored centre.
                if (GroupData[i].Rotation != 0)
                {
                    Matrix matrix = new Matrix();
                    matrix.RotateAt(GroupData[i].Rotation, GroupData[i].Center, MatrixOrder.Append);
                    AreaPath.Transform(matrix);
                    matrix.Dispose();
                }
            }

            // PathBound is taken before any widening, so it covers the rotated centreline and not
            // the stroke's thickness.
            PathBound = AreaPath.GetBounds();
            
            //其他形狀
            if (!Filled && MinLength > 0) { GdiPlus.PathWiden.Widen(AreaPath, new Pen(Color.Black, (PenWidth < 4 ? 4 : PenWidth))); }

            // By now an unfilled curve with no coincident neighbours has been widened into a
            // stroke outline at least 4 wide (a 2-wide pen widens as 4, an 8-wide pen as 8), so a
            // thin line still gives an area; a filled curve keeps its own outline.
            AreaRegion = new Region(AreaPath);
        }

        /// <summary>
        /// Nothing is drawn when Visible is false, and any exception thrown while drawing is
        /// swallowed rather than passed to the caller.
        /// </summary>
        public override void Draw(Graphics g, float ZoomFactor, PointF Pan)
        {
            try
            {
                if (Visible)
                {
                    g.SmoothingMode = SmoothingMode.AntiAlias;
                    Pen pen = new Pen(PenColor, PenWidth);
                    // A custom dash pattern takes precedence; otherwise the stored line style
                    // value is cast straight to a DashStyle.
                    if (myDashPattern != null)
                    {
                        pen.DashPattern = myDashPattern;
                    }
                    else
                    {
                        pen.DashStyle = (DashStyle)_lineStyle;
                    }

                    // A shape with no pen colour is still shown, as a dark grey dashed line,
                    // replacing any dash set above.
                    if (PenColor.Equals(Color.Empty))
                    {
                        pen.Color = Color.DarkGray;
                        pen.DashStyle = DashStyle.Dash;
                    }
                    Brush brush = new SolidBrush(FillColor);
                    GraphicsPath gPath = new GraphicsPath();

                    if (PointCount > 2)
                    {
                        if (ClosePath) { gPath.AddClosedCurve(PointList.ToArray()); }
                        else { gPath.AddCurve(PointList.ToArray()); }
                    }
                    else
                    {
                        gPath.AddLines(PointList.ToArray());
                    }

                    // Same rotation and group rotation order as CreateAreaRegion, done before
                    // ZoomTranslate so both happen in shape coordinates.
                    if (Rotation != 0)
                    {
                        RectangleF rec = gPath.GetBounds();
                        Matrix matrix = new Matrix();
                        PointF centerRotate = new PointF(rec.X + rec.Width / 2, rec.Y + rec.Height / 2);
                        matrix.RotateAt((float)Rotation, centerRotate, MatrixOrder.Append);
                        gPath.Transform(matrix);
                        matrix.Dispose();
                    }

                    //有轉動先轉回來
                    for (int i = 0; i < GroupData.Count; i++)
                    {
                        if (GroupData[i].Rotation != 0)
                        {
                            Matrix matrix = new Matrix();
                            matrix.RotateAt(GroupData[i].Rotation, GroupData[i].Center, MatrixOrder.Append);
                            gPath.Transform(matrix);
                            matrix.Dispose();
                        }
                    }

                    ZoomTranslate(gPath, ZoomFactor, Pan);
                    // The fill is painted first so the outline stays on top of it.
                    if (Filled) { g.FillPath(brush, gPath); }
                    g.DrawPath(pen, gPath);
                    gPath.Dispose();
                    pen.Dispose();
                }
            }
            catch { }
        }

        /// <summary>
        /// Draws the grey dashed preview only while a preset or a preset resize is in progress,
        /// built from PresetList rather than the committed points.
        /// </summary>
        public override void DrawPreset(Graphics g, float ZoomFactor, PointF Pan)
        {
            try
            {
                if (!bPresetting && !bPresettingResize) { return; }

                g.SmoothingMode = SmoothingMode.AntiAlias;
                Pen pen = new Pen(Color.Gray);
                pen.DashPattern = WorkArea.DashPattern1;

                GraphicsPath gPath = new GraphicsPath();
                if (PresetList.Count > 2)
                {
                    if (ClosePath) { gPath.AddClosedCurve(PresetList.ToArray()); }
                    else { gPath.AddCurve(PresetList.ToArray()); }
                }
                else
                {
                    gPath.AddLines(PresetList.ToArray());
                }

                // While presetting, the preview turns by the preset angle about its own bounds
                // centre; during a resize it uses the committed Rotation about Center, though this
                // branch is entered only when the preset angle is non-zero.
                if (_presetRotation != 0)
                {
                    Matrix matrix = new Matrix();
                    if (bPresetting)
                    {
                        RectangleF rec = gPath.GetBounds();
                        PointF centerRotate = new PointF(rec.Left + rec.Width / 2, rec.Top + rec.Height / 2);
                        matrix.RotateAt((float)_presetRotation, centerRotate, MatrixOrder.Append);
                    }
                    else
                    {
                        matrix.RotateAt((float)Rotation, Center, MatrixOrder.Append);
                    }
                    gPath.Transform(matrix);
                }

                ZoomTranslate(gPath, ZoomFactor, Pan);

                g.DrawPath(pen, gPath);
                gPath.Dispose();
                pen.Dispose();
            }
            catch { }
        }

        /// <summary>
        /// Draws a red dashed preview of the curve near each moved point; each entry of
        /// _editIdxList is paired by position with the new location in _editPointList.
        /// </summary>
        public override void DrawEditPoint(Graphics g, float ZoomFactor, PointF Pan)
        {
            try
            {
                if (!bEditPoint || _editIdxList.Count == 0) { return; }

                g.SmoothingMode = SmoothingMode.AntiAlias;

                Pen pen = new Pen(Color.Red);
                pen.DashPattern = WorkArea.DashPattern1;

                GraphicsPath gPath = new GraphicsPath();

                int EditPointIdx = 0;   //編集點索引
                int PointListCnt = PointList.Count;
                PointF pointF = new PointF(0, 0);
                List<PointF> CurvePoints = new List<PointF>();
                for (int i = 0; i < _editIdxList.Count; i++)
                {
                    int EditIdx = _editIdxList[i];
                    PointF EditPoint = _editPointList[i];
                    CurvePoints.Clear();

                    // A closed curve always gets three neighbours on each side, wrapping around
                    // the list; with five points and EditIdx 1 the window is points 3, 4, 0, the
                    // moved point, then 2, 3, 4.
                    if (ClosePath)  //封裡畫法
                    {
                        //曲線從編集點前三點畫到後三點,所以取一圈的PointF
                        for (int j = 3; j > 0; j--)     //到編集點之前三點   
                        {
                            if (EditIdx - j < 0)
                            {
                                pointF = PointList[PointListCnt + (EditIdx - j)];
                                CurvePoints.Add(pointF);
                            }
                            else
                            {
                                pointF = PointList[EditIdx - j];
                                CurvePoints.Add(pointF);
                            }
                        }

                        pointF = EditPoint;
                        CurvePoints.Add(pointF);

                        //編被編集點的index
                        EditPointIdx = CurvePoints.Count - 1;

                        for (int j = 1; j <= 3; j++)    //到編集點之後三點
                        {
                            if (EditIdx + j < PointListCnt)
                            {
                                pointF = PointList[EditIdx + j];
                                CurvePoints.Add(pointF);
                            }
                            else
                            {
                                pointF = PointList[EditIdx + j - PointListCnt];
                                CurvePoints.Add(pointF);
                            }
                        }
                    }
                    else    //一般畫法
                    {
                        // An open curve drops neighbours past either end, so the window can be
                        // shorter and the moved point's position in it equals the number of
                        // neighbours kept before it.
                        for (int j = -3; j <= 3; j++)     //到編集點前、後三點  
                        {
                            if (j == 0)
                            {
                                pointF = EditPoint;
                                CurvePoints.Add(pointF);
                                EditPointIdx = CurvePoints.Count - 1;
                            }
                            else if (EditIdx + j >= 0 && EditIdx + j < PointListCnt)
                            {
                                pointF = PointList[EditIdx + j];
                                CurvePoints.Add(pointF);
                            }
                        }
                    }

                    // AddCurve takes a start offset and a segment count: drawing starts at most
                    // two points before the moved point and spans up to two segments on each side,
                    // while outer neighbours only shape the tangents; e.g. index 3 in seven points
                    // gives start 1 and 4 segments, and open index 0 gives start 0 and 2 segments.
                    int offsetStart = EditPointIdx < 3 ? 0 : EditPointIdx - 2;
                    int offsetEnd = EditPointIdx;
                    if (EditPointIdx > 2)
                    {
                        offsetEnd = 2;
                    }

                    if (EditPointIdx <= CurvePoints.Count - 3)
                    {
                        offsetEnd = offsetEnd + 2;

                    }else
                    {
                        offsetEnd = offsetEnd + CurvePoints.Count - 1 - EditPointIdx;
                    }

                    gPath.AddCurve(CurvePoints.ToArray(), offsetStart, offsetEnd, 0.5f);
                    // Starts a new figure so the next edited piece is not joined to this one by a
                    // connecting line.
                    gPath.StartFigure();

                }

                //有轉動先轉回來
                if (Rotation != 0)
                {                    
                    // Rotates about Center, because the bounds of these fragments would give a
                    // different centre than the whole curve's.
                    Matrix matrix = new Matrix();
                    matrix.RotateAt(Rotation, Center, MatrixOrder.Append);
                    gPath.Transform(matrix);                   
                }

                ZoomTranslate(gPath, ZoomFactor, Pan);

                g.DrawPath(pen, gPath);
                gPath.Dispose();
                pen.Dispose();
            }
            catch { }
        }

        /// <summary>
        /// Returns the unrotated bounds of the spline, or of the straight segments for two points
        /// or fewer, built from the given points with the current ClosePath setting.
        /// </summary>
        public override System.Drawing.RectangleF GetSizeRectangle(List<PointF> Pts)
        {
            GraphicsPath gPath = new GraphicsPath();

            if (Pts.Count > 2)
            {
                if (ClosePath) { gPath.AddClosedCurve(Pts.ToArray()); }
                else { gPath.AddCurve(Pts.ToArray()); }
            }
            else
            {
                gPath.AddLines(Pts.ToArray());
            }
            RectangleF rect = gPath.GetBounds();
            gPath.Dispose();
            return rect;
        }

        /// <summary>
        /// Stitch parameters are read first, then the shape yields one main-line VectorPoints and
        /// appends itself to ObjectList, one entry to each list per call.
        /// </summary>
        public override void GetStitchInfo(List<VectorPoints> AllShapePointList, StitchPara StitchPara, List<GraphicShape> ObjectList)
        {
            GetStitchParameter(StitchPara);
            //繪製主線
            VectorPoints MainLine = new VectorPoints(true);
            MainLine.VectorType = VectorPathType.Shape;

            GraphicsPath gPath = new GraphicsPath();
            if (PointList.Count > 2)
            {
                if (ClosePath) { gPath.AddClosedCurve(PointList.ToArray()); }
                else { gPath.AddCurve(PointList.ToArray()); }

                //曲線一定要進行壓平,針跡點才會正確
                gPath.Flatten();
            }
            else
            {
                // Two points or fewer are already straight, so no flattening is needed.
                gPath.AddLines(PointList.ToArray());
            }

            for (int j = 0; j < gPath.PathPoints.Length; j++)
            {
                // Each path point, after any flattening, passes through Transform before becoming
                // a stitch vector point.
                MainLine.VPoints.Add(Transform(gPath.PathPoints[j].X, gPath.PathPoints[j].Y));
            }
            gPath.Dispose();
            AllShapePointList.Add(MainLine);
            ObjectList.Add(this);
        }
    }
}
