/*
 * Holds one colour block of an embroidery stitch path as a polyline shape. The inherited PointList
 * holds the needle positions, and CodeList says, index for index, whether the move into each point
 * is a stitch, jump or tie. The overrides that insert, delete, undo and redo points change both
 * lists together so their indices stay paired, and resize presets scale the edge paths around the
 * handle opposite the dragged one. Drawing renders either flat lines or shaded strips per segment,
 * with an applique texture and needle dots as options. ReadFile and WriteFile stream the same
 * fields in the same order, scaling coordinates by the real scale and flipping the sign of Y.
 * _algStartIdx and _algEndIdx mark the main body inside PointList, so lead-in and lead-out points
 * added by SetPointListWithStartEnd can later be stripped by ResetPointList.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.IO;

using CommonLib;

namespace WorkSystem
{
    /// <summary>
    /// Extends shapePolyline: PointList and the base transform, handle and size logic come from the
    /// base, while everything keyed to stitch codes, edge paths and marks lives here.
    /// </summary>
    public class shapeStitch : shapePolyline
    {
        /// <summary>
        /// When true, Draw hands the whole frame to Draw3D and returns at once, so shaded strips
        /// replace the flat line rendering and jump moves are left out.
        /// </summary>
        public bool bPreviewStitch = false;
        public bool bDrawNeedle = false;

        /// <summary>
        /// When true, Draw finishes by filling a small dot at every point of the path, on top of
        /// the already drawn lines.
        /// </summary>
        public bool bLargeNeedle = false;

        //線段 點Code
        public List<CommonLib.CodeTypes> CodeList = new List<CommonLib.CodeTypes>();
        //存放起點.Edge種類
        public List<clsPathData> EdgeList = new List<clsPathData>();
        //存放高密底線的點數
        public int UnderlayPointsCount = 0;

        /// <summary>
        /// Draw and Draw3D fill the shape's outline with a texture of AppliqueImg only when this is
        /// 2 and an image is set; it is stored as one byte in files that carry the applique and
        /// mark block.
        /// </summary>
        public byte AppliqueStep = 0;
        /// <summary>
        /// Drawing works on a 100 by 100 thumbnail made from this image and disposes that thumbnail
        /// only when it is a different object, so this image itself stays usable between frames.
        /// </summary>
        public Image AppliqueImg = null;

        /// <summary>
        /// Resize state saved by PresetResizeRectangle: the two scale factors after the corner
        /// ratio rule, the dragged handle and the fixed anchor point. NewSizeData reads them back
        /// to scale the EdgeList points the same way the preset scaled PointList.
        /// </summary>
        float _scaleX = 1.0F;
        float _scaleY = 1.0F;
        int _resizedHandle = 0;
        PointF _rectifyPt = new PointF(0, 0);

        /// <summary>
        /// After SetPointListWithStartEnd this equals the number of lead-in points placed in front
        /// of the body; ResetPointList and the list setters put it back to 0.
        /// </summary>
        int _algStartIdx = 0; //主體資料起始Index
        /// <summary>
        /// Points after this index are lead-out points; ReadFile also turns every Jump code from
        /// this index to the end of CodeList into Stitch.
        /// </summary>
        int _algEndIdx = 0; //主體資料終點Index

        //mark
        public bool CanMark = false;
        /// <summary>
        /// Serialized as a single float right after CanMark, both inside the applique and mark
        /// block of the file.
        /// </summary>
        public float MarkLength = 0;
        /// <summary>
        /// Mark objects owned by this shape: Dispose and SetMarkData dispose them, CopyProperty
        /// builds deep copies, and GetMarkData hands out clones, so no getter gives callers these
        /// instances.
        /// </summary>
        List<clsMarkData> _markDataList = new List<clsMarkData>();

        /// <summary>
        /// Snapshot of the stitches kept apart from PointList and CodeList. GetOriginalStitchData
        /// fills it from the current lists the first time it finds it empty, Move shifts it with
        /// the shape and SetNewStitchList bakes the rotation into it. WriteFile writes Stitch for
        /// any snapshot point without a matching code.
        /// </summary>
        List<PointF> _orgPointList = new List<PointF>();
        List<CommonLib.CodeTypes> _orgCodeList = new List<CommonLib.CodeTypes>();

        /// <summary>
        /// 螢幕上顯示/Preview 真正主體資料起始Index
        /// </summary>
        public int AlgStartIdx
        {
            get { return _algStartIdx; }
        }

        /// <summary>
        /// 螢幕上顯示/Preview 真正主體資料終點Index
        /// </summary>
        public int AlgEndIdx
        {
            get { return _algEndIdx; }
        }

        /// <summary>
        /// 螢幕上顯示/Preview 真正主體資料起點
        /// </summary>
        public PointF AlgStartPt
        {
            get
            {
                // The index is checked against the current point count, so an empty path or a
                // stale index gives (0,0); the point returned is the stored one, not passed
                // through Transform.
                if (PointList.Count > _algStartIdx)
                {
                    return new PointF(PointList[_algStartIdx].X, PointList[_algStartIdx].Y);
                }
                return new PointF(0, 0);
            }
        }

        /// <summary>
        /// 螢幕上顯示/Preview 真正主體資料終點
        /// </summary>
        public PointF AlgEndPt
        {
            get
            {
                // Same guard as AlgStartPt: with 3 points and _algEndIdx 5 this gives (0,0).
                if (PointList.Count > _algEndIdx)
                {
                    return new PointF(PointList[_algEndIdx].X, PointList[_algEndIdx].Y);
                }
                return new PointF(0, 0);
            }
        }
        //---------------
        /// <summary>
        /// 燒字商標
        /// </summary>
        public string BrandName = "";

        /// <summary>
        /// 燒字: 色號名
        /// </summary>
        public string ColorName = "";

        /// <summary>
        /// 燒字: 色號
        /// </summary>
        public string ColorNo = "";

        /// <summary>
        /// Only Draw reads this: a segment whose end point has a Jump code is drawn solid when true
        /// and skipped when false. Draw3D skips jump segments either way.
        /// </summary>
        public bool bDrawJump = true;

#region "initialization"

        /// <summary>
        /// Used by Clone, which then fills the new instance through CopyProperty.
        /// </summary>
        public shapeStitch() : base() { Initialize(); }

        public shapeStitch(List<CommonLib.clsStitchPoint> stitchList, Color lineColor) : base()
        {
            // Copies each stitch's point and code into the paired lists and marks the whole list
            // as body; with an empty list both body indices stay 0.
            Initialize();

            if (stitchList.Count > 0)
            {

                for (int i = 0; i < stitchList.Count; i++)
                {
                    PointList.Add(stitchList[i].Pt);
                    CodeList.Add(stitchList[i].Code);
                }

                _algStartIdx = 0;
                _algEndIdx = stitchList.Count - 1;
            }

            PenColor = lineColor;

            // Colours built from a stitch list without brand data are tagged with this brand name.
            BrandName = "SystemColors";

            // System.Drawing reports an unnamed colour's Name as its ARGB hex, so an opaque custom
            // colour starts with ff and leaves ColorName empty, while a known colour such as Red
            // keeps "Red" as its colour name.
            if (_penColor.Name.Length > 1 && lineColor.Name.Substring(0, 2).ToUpper() != "FF")
            {
                ColorName = lineColor.Name;
            }

            //更新參數及matrix
            NewSizeData();
        }

        public shapeStitch(List<CommonLib.clsStitchPoint> stitchList, Color lineColor, string brandName, string colorName, string colorNo) : base()
        {
            // Same as the two-argument constructor, but brand, colour name and colour number come
            // from the caller instead of being derived from the colour.
            Initialize();

            if (stitchList.Count > 0)
            {

                for (int i = 0; i < stitchList.Count; i++)
                {
                    PointList.Add(stitchList[i].Pt);
                    CodeList.Add(stitchList[i].Code);
                }

                _algStartIdx = 0;
                _algEndIdx = stitchList.Count - 1;
            }

            PenColor = lineColor;

            BrandName = brandName;
            ColorName = colorName;
            ColorNo = colorNo;

            //更新參數及matrix
            NewSizeData();
        }


        public override void Initialize()
        {
            // Runs the base reset first, then replaces every stitch list with a new empty one and
            // sets the stitch defaults: editable, never a closed path, corner handles that keep
            // aspect ratio and a 1 pixel pen.
            base.Initialize();

            CodeList = new List<CommonLib.CodeTypes>();
            EdgeList = new List<clsPathData>();

            CanEdit = true;
            CanClosePath = false;
            //fixed ratio
            CornerFixedRatio = true;

            PenWidth = 1;
            _markDataList = new List<clsMarkData>();
            _orgCodeList = new List<CommonLib.CodeTypes>();
            _orgPointList = new List<PointF>();
        }


        public override void Dispose()
        {
            // Clears the code, edge and original lists and disposes each mark before the base
            // dispose; any exception raised on the way is swallowed.
            try
            {
                CodeList.Clear();
                for (int i = 0; i < EdgeList.Count; i++)
                {
                    EdgeList[i].PointList.Clear();
                }
                EdgeList.Clear();

                for (int i = 0; i < _markDataList.Count; i++)
                {
                    _markDataList[i].Dispose();
                }
                _markDataList.Clear();

                _orgCodeList.Clear();
                _orgPointList.Clear();

                base.Dispose();
            }
            catch { }
        }

        public override void ResetCornerFixedRatio()
        {
            // Overrides the base so a reset leaves the ratio lock on: corner drags on a stitch
            // shape stay proportional.
            CornerFixedRatio = true;
        }

        public override GraphicShape Clone()
        {
            shapeStitch obj = new shapeStitch();
            obj.CopyProperty(this);
            return obj;
        }

        //對於收到的資料，先進行初始化，再複製給obj
        public override void CopyProperty(GraphicShape shapeObj)
        {
            try
            {
                // Base fields are copied first and the cast to shapeStitch comes after, so passing
                // another shape type leaves only the base fields copied and ends in the message
                // box.
                base.CopyProperty(shapeObj);

                shapeStitch obj = (shapeStitch)shapeObj;

                //線段 點Code
                CodeList.Clear();
                for (int i = 0; i < obj.CodeList.Count; i++)
                {
                    CodeList.Add(obj.CodeList[i]);
                }


                //沿著Edge路徑起點
                EdgeList.Clear();
                // Edge paths, marks and the original snapshot are rebuilt point by point so the
                // copy shares no list with the source; codes are enum values and can be added
                // directly.
                for (int i = 0; i < obj.EdgeList.Count; i++)
                {
                    clsPathData ed = new clsPathData();
                    ed.PathType = obj.EdgeList[i].PathType;

                    List<PointF> points = obj.EdgeList[i].PointList;
                    for (int j = 0; j < points.Count; j++)
                    {
                        ed.PointList.Add(new PointF(points[j].X, points[j].Y));
                    }

                    EdgeList.Add(ed);
                }


                BrandName = obj.BrandName;
                ColorName = obj.ColorName;
                ColorNo = obj.ColorNo;

                this.UnderlayPointsCount = obj.UnderlayPointsCount;

                _algStartIdx = obj._algStartIdx;
                _algEndIdx = obj._algEndIdx;

                CanMark = obj.CanMark;
                MarkLength = obj.MarkLength;
                _markDataList.Clear();
                if (obj._markDataList.Count > 0)
                {
                    foreach (CommonLib.clsMarkData data in obj._markDataList)
                    {
                        CommonLib.clsMarkData newData = new CommonLib.clsMarkData();
                        newData.MarkName = data.MarkName;
                        newData.FileType = data.FileType;
                        // RectSize is copied here, but WriteFile and ReadFile do not carry it, so
                        // it survives cloning and not a save and reload.
                        newData.RectSize = data.RectSize;
                        newData.Rotation = data.Rotation;

                        foreach (List<PointF> points in data.PolylineList)
                        {
                            List<PointF> newPoints = new List<PointF>();
                            foreach (PointF p in points)
                            {
                                newPoints.Add(new PointF(p.X, p.Y));
                            }
                            newData.PolylineList.Add(newPoints);
                        }

                        foreach (clsRegionData region in data.RegionsList)
                        {
                            clsRegionData newRegion = new clsRegionData();
                            newRegion.MarkType = region.MarkType;
                            foreach (List<PointF> points in region.RegionPtsList)
                            {
                                List<PointF> newPoints = new List<PointF>();
                                foreach (PointF p in points)
                                {
                                    newPoints.Add(new PointF(p.X, p.Y));
                                }
                                newRegion.RegionPtsList.Add(newPoints);
                            }
                            newData.RegionsList.Add(newRegion);
                        }

                        _markDataList.Add(newData);
                    }
                }

                _orgPointList.Clear();
                foreach (PointF p in obj._orgPointList)
                {
                    _orgPointList.Add(new PointF(p.X, p.Y));
                }

                _orgCodeList.Clear();
                foreach (CommonLib.CodeTypes code in obj._orgCodeList)
                {
                    _orgCodeList.Add(code);
                }


                AppliqueStep = obj.AppliqueStep;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error : " + ex.Message, "CopyProperty");
            }
        }

#endregion

        /// <summary>
        /// Each point goes through the shape's Transform, then is scaled by ZoomFactor and shifted
        /// by Pan. The segment from point i-1 to point i uses CodeList[i], so the code at index 0
        /// never decides a segment: with codes Stitch, Jump, Stitch the first segment is a jump and
        /// the second a normal stitch.
        /// </summary>
        public override void Draw(Graphics g, float ZoomFactor, PointF Pan)
        {
            if (Visible)
            {
                if (bPreviewStitch)
                {
                    Draw3D(g, ZoomFactor, Pan);
                    return;
                }


                g.SmoothingMode = SmoothingMode.AntiAlias;
                Pen pen = new Pen(PenColor, (float)this.PenWidth);

                //一般Image可以直接畫出來
                if (AppliqueImg != null && AppliqueStep == 2)
                {
                    // The outline from GetPointList(true) is closed into a figure and moved into
                    // screen space with a scale-then-translate matrix, matching the per-point zoom
                    // and pan used for the lines.
                    Image image = Functions.GetThumbnailImage(AppliqueImg, 100, 100);
                    GraphicsPath path = new GraphicsPath();
                    List<PointF> points = this.GetPointList(true);
                    path.AddLines(points.ToArray());
                    path.CloseFigure();

                    Matrix matrix2 = new Matrix();
                    matrix2.Scale(ZoomFactor, ZoomFactor, MatrixOrder.Append);
                    matrix2.Translate(Pan.X, Pan.Y, MatrixOrder.Append);
                    path.Transform(matrix2);

                    // The texture brush keeps an identity scale while the path is transformed, so
                    // the thumbnail tiles in screen pixels and does not grow with zoom.
                    TextureBrush brush = new TextureBrush(image);
                    brush.ScaleTransform(1f, 1f);
                    g.FillPath(brush, path);
                    brush.Dispose();
                    matrix2.Dispose();
                    path.Dispose();
                    // The reference check keeps AppliqueImg alive when the thumbnail call returns
                    // that same object.
                    if (!ReferenceEquals(image, AppliqueImg))
                    {
                        image.Dispose();
                    }
                }


                if (bPreviewStitch)
                {
                    if (ZoomFactor > 0.5 && ZoomFactor < 1.5)
                    {
                        pen.Width = 1.7f;
                    }
                    else if (ZoomFactor >= 1.5)
                    {
                        pen.Width = ZoomFactor * 1.3f;
                    }
                }

                PointF pt1 = new PointF(0.0F, 0.0F);
                PointF pt2 = new PointF(0.0F, 0.0F);
                for (int i = 0; i < PointList.Count; i++)
                {
                    //ZoomFactor,Pan
                    PointF tempPt = this.Transform(PointList[i]);
                    tempPt.X = (tempPt.X) * ZoomFactor + Pan.X;
                    tempPt.Y = (tempPt.Y) * ZoomFactor + Pan.Y;

                    if (i == 0)
                    {
                        pt1 = tempPt;
                    }
                    else
                    {
                        pt2 = tempPt;
                        // pt1 only moves forward while CodeList has an entry for i; if CodeList is
                        // shorter than PointList, drawing stops at the last coded point.
                        if (CodeList.Count > i)
                        {
                            if (CodeList[i] == CommonLib.CodeTypes.Jump) //Jump
                            {
                                if (bDrawJump)
                                {
                                    pen.DashStyle = DashStyle.Solid;
                                    g.DrawLine(pen, pt1, pt2);
                                }
                            }
                            else //Normal
                            {
                                pen.DashStyle = DashStyle.Solid;
                                g.DrawLine(pen, pt1, pt2);
                            }
                            pt1 = pt2; //transfer
                        }
                    }
                }

                if (bLargeNeedle)
                {
                    SolidBrush brush = new SolidBrush(PenColor);
                    for (int i = 0; i < PointList.Count; i++)
                    {
                        PointF tmpPt = this.Transform(PointList[i]);

                        //ZoomFactor,Pan
                        float x = tmpPt.X * ZoomFactor + Pan.X;
                        float y = tmpPt.Y * ZoomFactor + Pan.Y;
                        // The 4 by 4 box is offset by 2 on each axis so the dot is centred on the
                        // point.
                        RectangleF rect = new RectangleF(x - 2, y - 2, 4, 4);

                        g.FillEllipse(brush, rect);
                    }
                }

                pen.Dispose();
            }
        }

        /// <summary>
        /// Same point pipeline as Draw, but jump segments are left out and every other segment
        /// becomes a shaded strip from DrawLine3D; a segment whose two screen points are equal is
        /// skipped before the call.
        /// </summary>
        public void Draw3D(Graphics g, float ZoomFactor, PointF Pan)
        {
            if (Visible)
            {
                g.SmoothingMode = SmoothingMode.AntiAlias;
                Pen pen = new Pen(PenColor, (float)this.PenWidth);

                //一般Image可以直接畫出來
                if (AppliqueImg != null && AppliqueStep == 2)
                {
                    Image image = Functions.GetThumbnailImage(AppliqueImg, 100, 100);
                    GraphicsPath path = new GraphicsPath();
                    List<PointF> points = this.GetPointList(true);
                    path.AddLines(points.ToArray());
                    path.CloseFigure();

                    Matrix matrix2 = new Matrix();
                    matrix2.Scale(ZoomFactor, ZoomFactor, MatrixOrder.Append);
                    matrix2.Translate(Pan.X, Pan.Y, MatrixOrder.Append);
                    path.Transform(matrix2);

                    TextureBrush brush = new TextureBrush(image);
                    brush.ScaleTransform(1f, 1f);
                    g.FillPath(brush, path);
                    brush.Dispose();
                    matrix2.Dispose();
                    path.Dispose();
                    if (!ReferenceEquals(image, AppliqueImg))
                    {
                        image.Dispose();
                    }
                }


                PointF pt1 = new PointF(0.0F, 0.0F);
                PointF pt2 = new PointF(0.0F, 0.0F);
                for (int i = 0; i < PointList.Count; i++)
                {
                    //ZoomFactor,Pan
                    PointF tempPt = this.Transform(PointList[i]);
                    tempPt.X = (tempPt.X) * ZoomFactor + Pan.X;
                    tempPt.Y = (tempPt.Y) * ZoomFactor + Pan.Y;

                    if (i == 0)
                    {
                        pt1 = tempPt;
                    }
                    else
                    {
                        pt2 = tempPt;
                        if (CodeList.Count > i)
                        {
                            if (CodeList[i] == CommonLib.CodeTypes.Jump) //Jump
                            {
                                //不畫
                            }
                            else //Normal
                            {
                                if (pt1 != pt2)
                                {
                                    DrawLine3D(g, pt1, pt2, ZoomFactor);
                                }
                            }
                            pt1 = pt2; //transfer
                        }
                    }
                }

                pen.Dispose();
            }
        }


        /// <summary>
        /// Builds a rectangle around the segment whose half-width is ZoomFactor, using the segment
        /// direction turned by 90 degrees and resized to that length. For p1 (0,0), p2 (10,0) and
        /// ZoomFactor 2 the corners sit 2 units either side of the line, giving a 10 by 4 strip.
        /// </summary>
        private void DrawLine3D(Graphics g, PointF p1, PointF p2, float ZoomFactor)
        {
            // Segments shorter than 0.1 in summed X and Y distance are dropped before a near-zero
            // direction would be normalized.
            if (Math.Abs(p1.X - p2.X) + Math.Abs(p1.Y - p2.Y) < 0.1)
            {
                return;
            }

            Vector vector1 = new Vector(p2.X - p1.X, p2.Y - p1.Y).Rotate(90);
            vector1.Normalize();
            vector1.Length = 1 * ZoomFactor;
            PointF pLeftTop = new PointF(p1.X - vector1.X, p1.Y - vector1.Y); ;
            PointF pRightTop = new PointF(p2.X - vector1.X, p2.Y - vector1.Y);
            PointF pRightBottom = new PointF(p2.X + vector1.X, p2.Y + vector1.Y);
            PointF pLeftBottom = new PointF(p1.X + vector1.X, p1.Y + vector1.Y);

            GraphicsPath path = new GraphicsPath();
            path.AddLine(pLeftTop, pRightTop);
            path.AddLine(pRightTop, pRightBottom);
            path.AddLine(pRightBottom, pLeftBottom);
            path.AddLine(pLeftBottom, pLeftTop);
            path.CloseFigure();

            double h, s, v;
            ImageLib.RGBtoHSV(PenColor, out h, out s, out v);

            // Three shades of the pen colour form a blend along the segment from p1 to p2: the -86
            // shade at both ends, -46 at the quarter points and -13 in the middle.
            Color nColor = CommonLib.Functions.GetColorByBrightness(this.PenColor, -86);
            Color nColor1 = CommonLib.Functions.GetColorByBrightness(this.PenColor, -46);
            Color nColor2 = CommonLib.Functions.GetColorByBrightness(this.PenColor, -13);

            // The start and end colours given to the constructor are replaced by
            // InterpolationColors, which spreads the five colours over positions 0, 1/4, 1/2, 3/4
            // and 1.
            LinearGradientBrush brush = new LinearGradientBrush(p1, p2, nColor, nColor);
            ColorBlend cb = new ColorBlend();
            cb.Positions = new[] { 0, 1 / 4f, 1 / 2f, 3 / 4f, 1 };
            cb.Colors = new Color[] { nColor, nColor1, nColor2, nColor1, nColor, };
            brush.InterpolationColors = cb;

            g.FillPath(brush, path);
            brush.Dispose();
            path.Dispose();
        }


        public override void DrawHandle(Graphics g, float ZoomFactor, PointF Pan)
        {
            // Only a selected shape gets handles. Handles 1 to 8 are always drawn; higher numbered
            // handles are drawn as point handles only in edit mode, and outside edit mode they
            // instead draw handle 0 and handle 9 joined by a pink dashed line. A locked shape gets
            // grey fills with a black cross on each handle.
            if (!this.Selected)
                return;

            SolidBrush brush = new SolidBrush(Color.White);

            if (Locked)
                brush = new SolidBrush(Color.LightGray);
            

            for (int i = 1; i <= this.HandleCount; i++)
            {
                if (i < 9 || EditMode > 0)
                {
                    RectangleF drawHandle = this.GetHandleRectangle(i, ZoomFactor, Pan);

                    if (EditMode > 0)
                    {
                        // In edit mode the brush turns to the pen colour and each handle shrinks
                        // to a 6 by 6 circle around its own centre.
                        brush.Color = PenColor;
                        float x = drawHandle.X + drawHandle.Width / 2;
                        float y = drawHandle.Y + drawHandle.Height / 2;
                        drawHandle = new RectangleF(x - 3, y - 3, 6, 6);
                        g.FillEllipse(brush, drawHandle);
                    }
                    else
                    {
                        g.FillEllipse(brush, drawHandle);
                    }
                    {
                        //Outside
                        g.DrawEllipse(System.Drawing.Pens.Black, drawHandle);
                    }

                    if (Locked)
                    {
                        g.DrawLine(System.Drawing.Pens.Black, drawHandle.Left + 3, drawHandle.Top + 3, drawHandle.Right - 3, drawHandle.Bottom - 3);
                        g.DrawLine(System.Drawing.Pens.Black, drawHandle.Right - 3, drawHandle.Top + 3, drawHandle.Left + 3, drawHandle.Bottom - 3);
                    }
                }
                else
                {
                    //CenterPt / AdjPt
                    RectangleF rect0 = GetHandleRectangle(0, ZoomFactor, Pan);
                    PointF pt0 = new PointF(rect0.X + rect0.Width / 2, rect0.Y + rect0.Height / 2);
                    RectangleF rect1 = GetHandleRectangle(9, ZoomFactor, Pan);
                    PointF pt1 = new PointF(rect1.X + rect1.Width / 2, rect1.Y + rect1.Height / 2);

                    Pen pen = new Pen(Color.LightPink);
                    pen.DashStyle = DashStyle.Dash;
                    g.DrawLine(pen, pt0, pt1);

                    g.FillEllipse(brush, rect0);
                    {
                        //Outside
                        g.DrawEllipse(System.Drawing.Pens.Black, rect0);
                    }
                    brush.Color = Color.LightPink;
                    g.FillEllipse(brush, rect1);
                    {
                        //Outside
                        g.DrawEllipse(System.Drawing.Pens.Black, rect1);
                    }

                    if (Locked)
                    {
                        g.DrawLine(System.Drawing.Pens.Black, rect0.Left + 3, rect0.Top + 3, rect0.Right - 3, rect0.Bottom - 3);
                        g.DrawLine(System.Drawing.Pens.Black, rect0.Right - 3, rect0.Top + 3, rect0.Left + 3, rect0.Bottom - 3);
                        g.DrawLine(System.Drawing.Pens.Black, rect1.Left + 3, rect1.Top + 3, rect1.Right - 3, rect1.Bottom - 3);
                        g.DrawLine(System.Drawing.Pens.Black, rect1.Right - 3, rect1.Top + 3, rect1.Left + 3, rect1.Bottom - 3);
                    }

                    pen.Dispose();
                }
            }

            brush.Dispose();

            if (EditMode > 0 && _editIdx >= 0)
            {
                // Handles are numbered from 1 while _editIdx counts points from 0, hence the +1;
                // the active point is painted blue with a red rim over the others.
                RectangleF drawHandle = this.GetHandleRectangle(_editIdx + 1, ZoomFactor, Pan);
                g.FillEllipse(Brushes.Blue, drawHandle);
                //Outside
                g.DrawEllipse(System.Drawing.Pens.Red, drawHandle);
            }
        }

        /// <summary>
        /// 畫針
        /// </summary>
        /// <param name="g"></param>
        /// <param name="ZoomFactor"></param>
        /// <param name="Pan"></param>
        public override void DrawNeedle(Graphics g, float ZoomFactor, PointF Pan)
        {
            // Marks every needle position with a 2 by 2 outlined circle at the same transformed,
            // zoomed and panned position Draw uses; a hidden shape draws nothing.
            if (!Visible)
            {
                return;
            }

            Pen pen = new Pen(PenColor);

            for (int i = 0; i < PointList.Count; i++)
            {
                PointF tmpPt = this.Transform(PointList[i]);

                //ZoomFactor,Pan
                float x = tmpPt.X * ZoomFactor + Pan.X;
                float y = tmpPt.Y * ZoomFactor + Pan.Y;
                RectangleF rect = new RectangleF(x - 1, y - 1, 2, 2);

                g.DrawEllipse(pen, rect);
            }

            pen.Dispose();
        }
        //----------------



        public override void Move(float dx, float dy)
        {
            // The base moves the main point data; the stitch-only coordinates follow here. PointF
            // is a struct, so each moved value must be written back into its list slot, since
            // changing the local copy alone leaves the list untouched.
            base.Move(dx, dy);

            for (int i = 0; i < EdgeList.Count; i++)
            {
                List<PointF> points = EdgeList[i].PointList;
                for (int j = 0; j < points.Count; j++)
                {
                    PointF p = points[j];
                    p.X = p.X + dx;
                    p.Y = p.Y + dy;
                    points[j] = p;
                }
            }

            for (int i = 0; i < _orgPointList.Count; i++)
            {
                PointF p = _orgPointList[i];
                p.X = p.X + dx;
                p.Y = p.Y + dy;
                _orgPointList[i] = p;
            }

            for (int i = 0; i < _markDataList.Count; i++)
            {
                _markDataList[i].Move(dx, dy);
            }
        }

        public override void PresetEditPoint(float dx, float dy, List<int> EditIdxList)
        {
            // Widens EditIdxList so a jump point and the point right after it move together. For a
            // Jump entry the next point is added after it when that point is a Stitch or Tie; for
            // any other entry the previous point is inserted before it when that one is a Jump.
            // The list must hold at least one index, and the neighbour checks assume ascending
            // order.
            int i = 0;
            while (i != -1)
            {
                int idx = EditIdxList[i];
                if (CodeList[idx] == CommonLib.CodeTypes.Jump)
                {
                    int idx2 = idx + 1;
                    if (idx2 < PointList.Count)
                    {
                        bool bAdd = true;
                        if (i + 1 < EditIdxList.Count)
                        {
                            if (idx2 == EditIdxList[i + 1])
                            {
                                bAdd = false;
                                i++;
                            }
                        }

                        if (bAdd)
                        {
                            if (CodeList[idx2] == CommonLib.CodeTypes.Stitch || CodeList[idx2] == CommonLib.CodeTypes.Tie)
                            {
                                if (i == EditIdxList.Count - 1)
                                {
                                    EditIdxList.Add(idx2);
                                }
                                else
                                {
                                    EditIdxList.Insert(i + 1, idx2);
                                }
                                // i is advanced past the added index so it is not expanded again.
                                // Example: codes Stitch, Jump, Stitch, Stitch and EditIdxList [1]
                                // become [1, 2].
                                i++;
                            }
                        }

                    }
                }
                else
                {
                    //多加前一個Jump Point重設
                    int newidx = idx - 1;
                    if (newidx >= 0 && newidx < PointList.Count)
                    {
                        bool bAdd = true;
                        if (i - 1 > 0)
                        {
                            if (newidx == EditIdxList[i - 1])
                            {
                                bAdd = false;
                            }
                        }

                        if (bAdd)
                        {
                            if (CodeList[newidx] == CommonLib.CodeTypes.Jump)
                            {
                                // Inserting at i shifts the current entry to i+1, so i is bumped
                                // to keep pointing at it. Example: codes Stitch, Jump, Stitch,
                                // Stitch and EditIdxList [2] become [1, 2].
                                EditIdxList.Insert(i, newidx);
                                i++;
                            }
                        }
                    }
                }

                i++;
                // i = -1 ends the loop once the index has walked past the end of the list, which
                // can grow while it is scanned.
                if (i >= EditIdxList.Count)
                {
                    i = -1;
                }
            }

            // The widened list is then passed on to the base preset.
            base.PresetEditPoint(dx, dy, EditIdxList);
        }



        /// <summary>
        /// ResizeRectangle
        /// </summary>
        /// <param name="ScaleX"></param>
        /// <param name="ScaleY"></param>
        /// <param name="ResizedHandle"></param>
        public override void PresetResizeRectangle(float ScaleX, float ScaleY, int ResizedHandle)
        {
            if (!this.CanResize)
                return;

            // Points are scaled about the handle opposite the dragged one, taken as ResizedHandle
            // plus or minus 4, so 1 pairs with 5 and 3 with 7.
            PointF tmpPt = new PointF(0, 0);
            //1 -> 5
            if (ResizedHandle < 5)
                this.GetHandleXY(ResizedHandle + 4, out tmpPt);
            else
                this.GetHandleXY(ResizedHandle - 4, out tmpPt);

            bPresettingResize = true;
            PresetList.Clear();

            //Corner is Fixed for Ratio
            if (CornerFixedRatio)
            {
                // With the ratio lock, a corner drag (handles 1, 3, 5, 7) uses the larger of the
                // two factors on both axes: ScaleX 1.2 and ScaleY 0.9 both become 1.2.
                if (ResizedHandle == 1 || ResizedHandle == 3 ||
                    ResizedHandle == 5 || ResizedHandle == 7)
                {
                    if (ScaleX > ScaleY)
                    {
                        ScaleY = ScaleX;
                    }
                    else
                    {
                        ScaleX = ScaleY;
                    }
                }
            }

            for (int i = 0; i < PointList.Count; i++)
            {
                PointF tmpPoint = new PointF(PointList[i].X, PointList[i].Y);

                //修正Point
                float deltaX = (tmpPt.X - tmpPoint.X) * (1 - ScaleX);
                float deltaY = (tmpPt.Y - tmpPoint.Y) * (1 - ScaleY);

                tmpPoint.X = tmpPoint.X + deltaX;
                tmpPoint.Y = tmpPoint.Y + deltaY;

                PresetList.Add(tmpPoint);
            }

            // Results go to PresetList and PresetRectangle only; PointList is untouched, and the
            // factors and anchor are kept for NewSizeData.
            PresetRectangle = GetSizeRectangle(PresetList);

            _scaleX = ScaleX;
            _scaleY = ScaleY;
            _resizedHandle = ResizedHandle;
            _rectifyPt = new PointF(tmpPt.X, tmpPt.Y);
        }



        public override void NewSizeData()
        {
            // During a resize preset, applies the saved scale and anchor to every EdgeList point
            // with the same formula as PresetResizeRectangle; the base call runs in every case.
            if (bPresettingResize)
            {
                //Corner is Fixed for Ratio
                if (CornerFixedRatio)
                {
                    if (_resizedHandle == 1 || _resizedHandle == 3 ||
                        _resizedHandle == 5 || _resizedHandle == 7)
                    {
                        if (_scaleX > _scaleY)
                        {
                            _scaleY = _scaleX;
                        }
                        else
                        {
                            _scaleX = _scaleY;
                        }
                    }
                }

                for (int k = 0; k < EdgeList.Count; k++)
                {
                    clsPathData BPN = EdgeList[k];

                    for (int i = 0; i < BPN.PointList.Count; i++)
                    {
                        PointF temppt = BPN.PointList[i];

                        //修正Point
                        float deltaX = (_rectifyPt.X - temppt.X) * (1 - _scaleX);
                        float deltaY = (_rectifyPt.Y - temppt.Y) * (1 - _scaleY);

                        temppt.X = temppt.X + deltaX;
                        temppt.Y = temppt.Y + deltaY;


                        if (this.bPresettingResize || this.bEditPoint)
                        {
                            // For a rotated shape the scaled point is turned about the current
                            // Center, then turned back about where the preset rectangle's centre
                            // lands after that same turn, so the edge points follow the shift of
                            // the rotation centre that the resize causes.
                            if (Rotation != 0)
                            {
                                PointF oldCenter = new PointF(PresetRectangle.X + PresetRectangle.Width / 2, PresetRectangle.Y + PresetRectangle.Height / 2);

                                //check center
                                PointF tmpPt = new PointF(temppt.X, temppt.Y);
                                tmpPt = GeoMath.Rotate(tmpPt, this.Center, (float)this.Rotation);
                                PointF newCenter = GeoMath.Rotate(oldCenter, this.Center, (float)this.Rotation);
                                tmpPt = GeoMath.Rotate(tmpPt, newCenter, (float)(-this.Rotation));
                                temppt.X = tmpPt.X;
                                temppt.Y = tmpPt.Y;
                            }
                        }


                        //Update
                        BPN.PointList[i] = temppt;
                    }
                }
            }

            base.NewSizeData();
        }



        public override List<clsStitchPoint> NewPoint(PointF Pt, ref int PointIndex)
        {
            // The base adds the point and one Stitch code is added here to keep CodeList paired.
            // The point is already in PointList, so an index below the last one means an insert:
            // with 5 points, a new point at index 2 leaves Count 6 and inserts the code at 2,
            // while a new point at index 5 appends it.
            List<clsStitchPoint> ret = base.NewPoint(Pt, ref PointIndex);

            //code
            if (ret.Count > 0)
            {
                if (PointIndex < PointList.Count - 1)
                {
                    CodeList.Insert(PointIndex, CommonLib.CodeTypes.Stitch);
                }
                else
                {
                    CodeList.Add(CommonLib.CodeTypes.Stitch);
                }
            }

            return ret;
        }


        public override void UndoAddPoint(int PtIdx, List<clsStitchPoint> AddList)
        {
            if (AddList.Count > 0)
            {
                // Each RemoveAt at the same PtIdx pulls the next entry into that slot, so
                // AddList.Count consecutive points and codes starting at PtIdx are removed before
                // the size data is refreshed and AreaPath cleared.
                for (int i = 0; i < AddList.Count; i++)
                {
                    PointList.RemoveAt(PtIdx);
                    CodeList.RemoveAt(PtIdx);
                }

                NewSizeData();
                this.AreaPath = null;
            }
        }

        public override void RedoAddPoint(int PtIdx, List<clsStitchPoint> AddList)
        {
            if (AddList.Count > 0)
            {
                //insert
                bool bInsert;
                // An index inside the list means the points go back at that index; otherwise
                // they are appended at the tail.
                if (PtIdx < PointList.Count)
                {
                    bInsert = true;
                }
                else //add to tail
                {
                    bInsert = false;
                }

                // Points and codes come from the saved stitch entries, so each restored point gets
                // back its own code rather than a default.
                for (int i = 0; i < AddList.Count; i++)
                {
                    if (bInsert)
                    {
                        PointList.Insert(PtIdx, AddList[i].Pt);
                        CodeList.Insert(PtIdx, AddList[i].Code);
                    }
                    else
                    {
                        PointList.Add(AddList[i].Pt);
                        CodeList.Add(AddList[i].Code);
                    }
                }

                NewSizeData();
                this.AreaPath = null;
            }
        }

        /// <summary>
        /// 刪除指定Idx, Return DeletePoint
        /// </summary>
        /// <param name="PointIndex"></param>
        /// <returns></returns>
        public override List<clsStitchPoint> DeletePoint(ref int PointIndex)
        {
            // Refuses to delete when two or fewer points remain or the index is past the end,
            // returning an empty list. Deleting a jump point hands its Jump code to the next point
            // so the following segment stays a jump, and records that point's old code second so
            // undo can restore it.
            List<clsStitchPoint> DeleteList = new List<clsStitchPoint>();
            try
            {
                if (PointList.Count > 2)
                {
                    if (PointList.Count > PointIndex)
                    {
                        clsStitchPoint sp = new clsStitchPoint(CodeList[PointIndex], PointList[PointIndex]);
                        DeleteList.Add(sp);
                        if (sp.Code == CommonLib.CodeTypes.Jump && (PointIndex + 1 < CodeList.Count))
                        {
                            clsStitchPoint sp2 = new clsStitchPoint(CodeList[PointIndex + 1], PointList[PointIndex + 1]);
                            DeleteList.Add(sp2);

                            // Example: codes Stitch, Jump, Stitch, Stitch and index 1 record
                            // (Jump, P1) and (Stitch, P2), then end as Stitch, Jump, Stitch.
                            CodeList[PointIndex + 1] = CommonLib.CodeTypes.Jump;
                        }

                        PointList.RemoveAt(PointIndex);
                        CodeList.RemoveAt(PointIndex);

                        NewSizeData();
                        this.AreaPath = null;
                    }
                }
                // The edit selection is cleared whether or not a point was removed.
                _editIdx = -1;
            }
            catch
            {
                // On an exception the caller receives an empty list, the same as a refused delete.
                DeleteList.Clear();
            }

            return DeleteList;
        }

        /// <summary>
        /// UndoDeletePoint
        /// </summary>
        /// <param name="PtIdx"></param>
        /// <param name="DeleteList"></param>
        public override void UndoDeletePoint(int PtIdx, List<clsStitchPoint> DeleteList)
        {
            // Reverses DeletePoint: PtIdx -1 means the point came from the tail and is appended.
            // Otherwise it goes back at PtIdx and, if a second entry exists, the following point's
            // code is restored: Stitch, Jump, Stitch becomes Stitch, Jump, Jump, Stitch after the
            // insert and Stitch, Jump, Stitch, Stitch after the reset.
            if (DeleteList.Count > 0)
            {
                PointF Pt = new PointF(DeleteList[0].Pt.X, DeleteList[0].Pt.Y);
                if (PtIdx == -1) //表示刪除的Point在原來的尾端
                {
                    PointList.Add(Pt);
                    CodeList.Add(DeleteList[0].Code);
                }
                else //表示刪除的Point在原來的中間
                {
                    PointList.Insert(PtIdx, Pt);
                    CodeList.Insert(PtIdx, DeleteList[0].Code);
                    if (DeleteList.Count > 1)
                    {
                        CodeList[PtIdx + 1] = DeleteList[1].Code;
                    }
                }

                NewSizeData();
                this.AreaPath = null;
            }
        }


        /// <summary>
        /// RedoDeletePoint
        /// </summary>
        /// <param name="PtIdx"></param>
        /// <param name="DeleteList"></param>
        public override void RedoDeletePoint(int PtIdx, List<clsStitchPoint> DeleteList)
        {
            // Replays DeletePoint from the saved entries: removes the point at PtIdx and, when the
            // deleted point had passed on its jump, makes the point that slides into PtIdx a Jump
            // again; PtIdx -1 removes the last point.
            if (DeleteList.Count > 0)
            {
                if (PtIdx >= 0)
                {
                    PointList.RemoveAt(PtIdx);
                    CodeList.RemoveAt(PtIdx);
                    if (DeleteList.Count > 1)
                    {
                        CodeList[PtIdx] = CommonLib.CodeTypes.Jump;
                    }
                }
                else
                {
                    PointList.RemoveAt(PointList.Count - 1);
                    CodeList.RemoveAt(CodeList.Count - 1);
                }

                NewSizeData();
                this.AreaPath = null;
            }
        }

        public override bool ReadFile(BinaryReader reader, float RealScaleX, float RealScaleY, string readFileVersion)
        {
            try
            {
                // Reads the stitch fields in exactly the order WriteFile writes them, right after
                // the base data. One Int32 code is read per point the base has loaded, so the code
                // count matches the point count after a successful read.
                if (!base.ReadFile(reader, RealScaleX, RealScaleY, readFileVersion))
                    return false;

                //------
                this.BrandName = reader.ReadString();
                this.ColorName = reader.ReadString();
                this.ColorNo = reader.ReadString();

                this.CodeList.Clear();
                for (int i = 0; i < PointList.Count; i++)
                {
                    CommonLib.CodeTypes code = (CommonLib.CodeTypes)reader.ReadInt32();
                    this.CodeList.Add(code);
                }

                //PathCount
                this.EdgeList.Clear();
                // Edge paths follow as a count, then per path an Int16 type and an Int32 point
                // count before the point pairs.
                int PathCount = reader.ReadInt32();
                for (int i = 0; i < PathCount; i++)
                {
                    clsPathData path = new clsPathData();
                    path.PathType = (CommonLib.ZH_StitchGlobal.VectorPathType)reader.ReadInt16(); ;

                    //Edge的Point數
                    int ptCount = reader.ReadInt32();
                    for (int j = 0; j < ptCount; j++)
                    {
                        // Stored coordinates are divided by the real scale with Y negated, so
                        // reading multiplies back and negates again: a stored (2.5, 1.0) with both
                        // scales 10 becomes (25, -10).
                        float x = reader.ReadSingle() * RealScaleX;
                        float y = -reader.ReadSingle() * RealScaleY;
                        path.PointList.Add(new PointF(x, y));
                    }
                    EdgeList.Add(path);
                }


                //高密底線的點數
                this.UnderlayPointsCount = reader.ReadInt32();

                //主體資料起始Index
                _algStartIdx = reader.ReadInt32();
                //主體資料終點Index
                _algEndIdx = reader.ReadInt32();

                // Any Jump code from the body end onward becomes Stitch after loading.
                for (int i = _algEndIdx; i < CodeList.Count; i++)
                {
                    if (CodeList[i] == CommonLib.CodeTypes.Jump)
                    {
                        CodeList[i] = CommonLib.CodeTypes.Stitch;
                    }
                }
                // The size rectangle is rebuilt from the stored points, not the transformed ones.
                this.SizeRectangle = GetSizeRectangle(PointList);
                // 標籤刺繡資料
                if (readFileVersion != "1.0" && readFileVersion != "T1.0")
                {
                    // Files of version 1.0 or T1.0 stop before this block, so applique, marks and
                    // the original snapshot keep the values they had before the read.
                    AppliqueStep = reader.ReadByte();
                    CanMark = reader.ReadBoolean();
                    MarkLength = reader.ReadSingle();

                    _markDataList.Clear();
                    // Each mark is read as name, Int16 file type and Int32 rotation, then its
                    // polylines and regions, each as a count followed by scaled point pairs;
                    // RectSize is not part of the record.
                    int markDataCount = reader.ReadInt32();
                    for (int i = 0; i < markDataCount; i++)
                    {
                        CommonLib.clsMarkData data = new CommonLib.clsMarkData();
                        data.MarkName = reader.ReadString();
                        data.FileType = reader.ReadInt16();
                        data.Rotation = reader.ReadInt32();

                        int pline_count = reader.ReadInt32();
                        for (int j = 0; j < pline_count; j++)
                        {
                            List<PointF> ptList = new List<PointF>();

                            //PointListCount
                            int ptCount = reader.ReadInt32();
                            for (int k = 0; k < ptCount; k++)
                            {
                                float x = reader.ReadSingle() * RealScaleX;
                                float y = -reader.ReadSingle() * RealScaleY;
                                ptList.Add(new PointF(x, y));
                            }

                            data.PolylineList.Add(ptList);
                        }

                        int region_count = reader.ReadInt32();
                        for (int j = 0; j < region_count; j++)
                        {
                            clsRegionData rgnData = new clsRegionData();
                            rgnData.MarkType = (CommonLib.RegionTypes)reader.ReadInt32();

                            //RegionsCount
                            int pt_list_count = reader.ReadInt32();
                            for (int k = 0; k < pt_list_count; k++)
                            {
                                List<PointF> ptList = new List<PointF>();

                                //PointListCount
                                int ptCount = reader.ReadInt32();
                                for (int l = 0; l < ptCount; l++)
                                {
                                    float x = reader.ReadSingle() * RealScaleX;
                                    float y = -reader.ReadSingle() * RealScaleY;
                                    ptList.Add(new PointF(x, y));
                                }

                                rgnData.RegionPtsList.Add(ptList);
                            }

                            data.RegionsList.Add(rgnData);
                        }

                        _markDataList.Add(data);
                    }

                    _orgPointList.Clear();
                    _orgCodeList.Clear();
                    {
                        // The original snapshot stores x, y and code per point interleaved, unlike
                        // the main path whose codes come in a separate run.
                        int count = reader.ReadInt32();
                        for (int i = 0; i < count; i++)
                        {
                            float x = reader.ReadSingle() * RealScaleX;
                            float y = -reader.ReadSingle() * RealScaleY;
                            _orgPointList.Add(new PointF(x, y));
                            _orgCodeList.Add((CommonLib.CodeTypes)reader.ReadInt32()); //Code
                        }
                    }
                }
                return true;
            }
            catch
            {
                // Any read failure, including a truncated stream, returns false; fields already
                // read keep their new values.
                return false;
            }
        }

        public override bool WriteFile(BinaryWriter writer, float RealScaleX, float RealScaleY)
        {
            try
            {
                // Mirrors ReadFile field for field. The applique and mark block is written
                // unconditionally, while ReadFile only expects it when the file version is not 1.0
                // or T1.0.
                if (!base.WriteFile(writer, RealScaleX, RealScaleY))
                    return false;

                //-----------
                writer.Write(this.BrandName);
                writer.Write(this.ColorName);
                writer.Write(this.ColorNo);

                for (int i = 0; i < PointList.Count; i++)
                {
                    // A point with no matching code is written as Stitch, so exactly one code per
                    // point is stored and ReadFile, which reads one per point, stays aligned.
                    int code = (int)CommonLib.CodeTypes.Stitch;
                    if (i < CodeList.Count)
                    {
                        code = (int)CodeList[i];
                    }
                    writer.Write(code);

                }

                //PathCount
                writer.Write(EdgeList.Count);
                for (int i = 0; i < EdgeList.Count; i++)
                {
                    clsPathData path = EdgeList[i];
                    writer.Write((short)path.PathType); //pathType

                    //Edge的Point數
                    writer.Write(path.PointList.Count);
                    for (int j = 0; j < path.PointList.Count; j++)
                    {
                        // Coordinates are stored divided by the real scale with Y negated: a point
                        // (25, -10) with both scales 10 is written as (2.5, 1.0).
                        float x = path.PointList[j].X / RealScaleX;
                        float y = -path.PointList[j].Y / RealScaleY;
                        writer.Write(x);
                        writer.Write(y);
                    }
                }

                //高密底線的點數
                writer.Write(this.UnderlayPointsCount);

                //主體資料起始Index
                writer.Write(this._algStartIdx);
                //主體資料終點Index
                writer.Write(this._algEndIdx);

                writer.Write(AppliqueStep);
                writer.Write(CanMark);
                writer.Write(MarkLength);

                writer.Write(_markDataList.Count);
                foreach (CommonLib.clsMarkData data in _markDataList)
                {
                    writer.Write(data.MarkName);
                    writer.Write(data.FileType);
                    writer.Write(data.Rotation);
                    writer.Write(data.PolylineList.Count);
                    foreach (List<PointF> points in data.PolylineList)
                    {
                        writer.Write(points.Count);
                        foreach (PointF p in points)
                        {
                            float x = p.X / RealScaleX;
                            float y = -p.Y / RealScaleY;
                            writer.Write(x);
                            writer.Write(y);
                        }
                    }

                    //region
                    writer.Write(data.RegionsList.Count);
                    foreach (clsRegionData region in data.RegionsList)
                    {
                        writer.Write((int)region.MarkType);
                        writer.Write(region.RegionPtsList.Count);
                        foreach (List<PointF> points in region.RegionPtsList)
                        {
                            writer.Write(points.Count);
                            foreach (PointF p in points)
                            {
                                float x = p.X / RealScaleX;
                                float y = -p.Y / RealScaleY;
                                writer.Write(x);
                                writer.Write(y);
                            }
                        }
                    }
                }

                //non-invert
                writer.Write(_orgPointList.Count);
                for (int i = 0; i < _orgPointList.Count; i++)
                {
                    float x = _orgPointList[i].X / RealScaleX;
                    float y = -_orgPointList[i].Y / RealScaleY;
                    writer.Write(x);
                    writer.Write(y);

                    // Snapshot points lacking a code get Stitch for the same reason as the main
                    // code list.
                    int code = (int)CommonLib.CodeTypes.Stitch;
                    if (i < _orgCodeList.Count)
                    {
                        code = (int)_orgCodeList[i];
                    }
                    writer.Write(code); //Code
                }

                return true;
            }
            catch
            {
                // Returns false on any write error; bytes already written stay in the stream.
                return false;
            }

        }

        public CommonLib.clsStitchBlock GetZHSStitchRecordData(float RealScaleX, float RealScaleY, float UnitScale, ref PointF MaxXY, ref PointF MinXY, bool bWriteFile)
        {
            // Builds an export block: the pen colour's RGB, then every transformed point divided
            // by the real scale and paired with its code. When bWriteFile is set, points are also
            // divided by UnitScale and Y is negated, so a transformed (100, 50) with scale 10 and
            // UnitScale 2 becomes (5, -2.5).
            CommonLib.clsStitchBlock sampleData = new CommonLib.clsStitchBlock();

            sampleData.colorR = PenColor.R;
            sampleData.colorG = PenColor.G;
            sampleData.colorB = PenColor.B;

            PointF startPoint = new PointF(0, 0);
            PointF endPoint = new PointF(0, 0);
            try
            {
                for (int i = 0; i < PointList.Count; i++)
                {
                    PointF tmpPt = this.Transform(PointList[i]);

                    //ZoomFactor,Pan
                    float x = tmpPt.X / RealScaleX;
                    float y = tmpPt.Y / RealScaleY;

                    if (bWriteFile)
                    {
                        if (UnitScale != 1)
                        {
                            x = x / UnitScale;
                            y = y / UnitScale;
                        }

                        //y值要變號
                        y = -y;
                    }
                    PointF p = new PointF(x, y);

                    // CodeList[i] is read without a length check; if it throws, the catch below
                    // returns the block with the points added so far.
                    clsStitchPoint sp = new clsStitchPoint(CodeList[i], p);
                    sampleData.StitchPath.Add(sp);


                    // MaxXY and MinXY are reset to the first point and widened by each later one;
                    // with no points they keep the caller's values.
                    if (i == 0)
                    {
                        MaxXY = p;
                        MinXY = p;
                    }
                    else
                    {
                        if (p.X > MaxXY.X)
                        {
                            MaxXY.X = p.X;
                        }
                        if (p.Y > MaxXY.Y)
                        {
                            MaxXY.Y = p.Y;
                        }
                        if (p.X < MinXY.X)
                        {
                            MinXY.X = p.X;
                        }
                        if (p.Y < MinXY.Y)
                        {
                            MinXY.Y = p.Y;
                        }
                    }
                }

                if (sampleData.StitchPath.Count > 0)
                {
                    // Start and end coordinates are the first and last exported points, set before
                    // the block goes to ZHSFile.GetZHSRecord with the same UnitScale and
                    // bWriteFile.
                    sampleData.StartCoord = sampleData.StitchPath[0].Pt;
                    sampleData.EndCoord = sampleData.StitchPath[sampleData.StitchPath.Count - 1].Pt;

                    ZHSFile.GetZHSRecord(sampleData, UnitScale, bWriteFile);
                }
            }
            catch { }

            return sampleData;
        }

        internal List<CommonLib.clsStitchPoint> GetOriginalStitchData(bool bTransform)
        {
            // Returns the original snapshot, first capturing the current points and codes into it
            // if it is empty, so the first call fixes what later calls return until Move,
            // ReadFile, CopyProperty or SetNewStitchList change it. With bTransform each point
            // goes through Transform.
            List<CommonLib.clsStitchPoint> spList = new List<CommonLib.clsStitchPoint>();
            try
            {
                if (_orgPointList.Count == 0)
                {
                    foreach (PointF pt in PointList)
                    {
                        _orgPointList.Add(new PointF(pt.X, pt.Y));
                    }
                    _orgCodeList.Clear();
                    foreach (CommonLib.CodeTypes code in CodeList)
                    {
                        _orgCodeList.Add(code);
                    }
                }

                for (int i = 0; i < _orgPointList.Count; i++)
                {
                    //ZoomFactor,Pan
                    PointF pt = new PointF(_orgPointList[i].X, _orgPointList[i].Y);

                    if (bTransform)
                    {
                        pt = Transform(pt); //Rotation
                    }

                    CommonLib.clsStitchPoint sp = new CommonLib.clsStitchPoint(pt);
                    if (i < _orgCodeList.Count)
                    {
                        sp.Code = _orgCodeList[i];
                    }
                    spList.Add(sp);
                }
            }
            catch { }

            return spList;
        }

        /// <summary>
        /// 取得目前線段
        /// </summary>
        /// <param name="bTransform">是否轉正</param>
        /// <returns></returns>
        internal List<clsStitchPoint> GetStitchData(bool bTransform)
        {
            // Same output as GetOriginalStitchData but read from the current lists; a point
            // without a code keeps whatever code the clsStitchPoint constructor sets.
            List<clsStitchPoint> spList = new List<clsStitchPoint>();
            try
            {
                for (int i = 0; i < PointList.Count; i++)
                {
                    //ZoomFactor,Pan
                    PointF pt = new PointF(PointList[i].X, PointList[i].Y);

                    if (bTransform)
                    {
                        pt = Transform(pt); //Rotation
                    }

                    clsStitchPoint sp = new clsStitchPoint(pt);
                    if (i < CodeList.Count)
                    {
                        sp.Code = CodeList[i];
                    }
                    spList.Add(sp);
                }
            }
            catch { }

            return spList;
        }

        public void GetDataSize(out float MinX, out float MaxX, out float MinY, out float MaxY)
        {
            // Bounding box of the transformed points, all zero for an empty path. The else-if is
            // enough because the first point seeds both bounds, so a value below the minimum
            // cannot also be above the maximum.
            MinX = 0; MaxX = 0; MinY = 0; MaxY = 0;

            for (int i = 0; i < PointList.Count; i++)
            {
                //ZoomFactor,Pan
                PointF pt = this.Transform(PointList[i]); //Rotation

                if (i == 0)
                {
                    MinX = pt.X;
                    MaxX = pt.X;
                    MinY = pt.Y;
                    MaxY = pt.Y;
                }
                else
                {
                    if (MinX > pt.X)
                    {
                        MinX = pt.X;
                    }
                    else if (MaxX < pt.X)
                    {
                        MaxX = pt.X;
                    }


                    if (MinY > pt.Y)
                    {
                        MinY = pt.Y;
                    }
                    else if (MaxY < pt.Y)
                    {
                        MaxY = pt.Y;
                    }
                }

            }
        }



        public void SetPointListWithStartEnd(List<PointF> StartPointList, List<PointF> EndPointList)
        {

            // Replaces the lead-in and lead-out around the body. Points after _algEndIdx and
            // before _algStartIdx are removed first, then StartPointList goes in front in its own
            // order and EndPointList after, all as Stitch. Example: 10 points with body 2 to 7, 3
            // start and 2 end points give 6 body points, then 9, then 11, with _algStartIdx 3 and
            // _algEndIdx 8.
            int EndIndex = _algEndIdx + 1;
            if (EndIndex < PointList.Count)
            {
                PointList.RemoveRange(EndIndex, PointList.Count - EndIndex);
                CodeList.RemoveRange(EndIndex, CodeList.Count - EndIndex);
            }

            if (_algStartIdx > 0)
            {
                PointList.RemoveRange(0, _algStartIdx);
                CodeList.RemoveRange(0, _algStartIdx);
            }

            //插在前面
            _algStartIdx = StartPointList.Count;
            if (StartPointList.Count > 0)
            {
                // The former first body point now follows a lead-in point, which is why it is
                // reset here; CodeList must not be empty at this step.
                CodeList[0] = CommonLib.CodeTypes.Stitch; //第一個不會是Jump Point
                // Inserting from the last start point back to the first at index 0 leaves them in
                // their original order.
                for (int i = StartPointList.Count - 1; i >= 0; i--)
                {
                    PointF p = new PointF(StartPointList[i].X, StartPointList[i].Y);
                    PointList.Insert(0, p);            //Line
                    CodeList.Insert(0, CommonLib.CodeTypes.Stitch); //Code
                }
            }

            //insert at tail
            _algEndIdx = PointList.Count - 1;
            // _algEndIdx was fixed before the tail is added, so it still names the last body
            // point.
            for (int i = 0; i < EndPointList.Count; i++)
            {
                PointF p = new PointF(EndPointList[i].X, EndPointList[i].Y);
                PointList.Add(p);            //Line
                CodeList.Add(CommonLib.CodeTypes.Stitch); //Code
            }
        }

        public void ResetPointList()
        {
            // Strips the lead-in and lead-out the same way as SetPointListWithStartEnd, marks the
            // first body point as Jump and sets the indices to cover the whole remaining list;
            // CodeList must not be empty after trimming.
            int EndIndex = _algEndIdx + 1;
            if (EndIndex < PointList.Count)
            {
                PointList.RemoveRange(EndIndex, PointList.Count - EndIndex);
                CodeList.RemoveRange(EndIndex, CodeList.Count - EndIndex);
            }

            if (_algStartIdx > 0)
            {
                PointList.RemoveRange(0, _algStartIdx);
                CodeList.RemoveRange(0, _algStartIdx);
            }

            CodeList[0] = CommonLib.CodeTypes.Jump;
            _algStartIdx = 0;
            _algEndIdx = PointList.Count - 1;
        }

        public void CopyNewStitchList(shapeStitch srcStitch)
        {
            // Replaces points, codes and body indices with copies from srcStitch, then refreshes
            // size data; edge paths, marks and the original snapshot are left as they are.
            PointList.Clear();
            for (int i = 0; i < srcStitch.PointList.Count; i++)
            {
                PointF p = new PointF(srcStitch.PointList[i].X, srcStitch.PointList[i].Y);
                PointList.Add(p);            //Line
            }
            CodeList.Clear();
            for (int i = 0; i < srcStitch.CodeList.Count; i++)
            {
                CodeList.Add(srcStitch.CodeList[i]); //Code
            }

            _algStartIdx = srcStitch._algStartIdx;
            _algEndIdx = srcStitch._algEndIdx;

            //更新參數及matrix
            NewSizeData();
        }

        internal void SetMarkData(List<clsMarkData> MarkDataList)
        {
            // Disposes the current marks, then keeps the given objects themselves rather than
            // copies, so this shape disposes them later through Dispose or the next SetMarkData.
            foreach (clsMarkData data in _markDataList)
            {
                data.Dispose();
            }
            _markDataList.Clear();

            foreach (clsMarkData data in MarkDataList)
            {
                _markDataList.Add(data);
            }
        }

        internal List<CommonLib.clsMarkData> GetMarkData()
        {
            // Returns clones, so the caller can change or dispose them without touching the
            // shape's own marks.
            List<CommonLib.clsMarkData> list = new List<CommonLib.clsMarkData>();

            foreach (CommonLib.clsMarkData data in _markDataList)
            {
                list.Add(data.Clone());
            }
            return list;
        }

        internal void SetNewStitchList(List<clsStitchPoint> StitchList)
        {
            // Takes the new stitches as given and treats them all as body. When the shape is
            // rotated, the original snapshot is passed through Transform before Rotation is
            // cleared, so those points keep the rotated position Transform gave them.
            PointList.Clear();
            CodeList.Clear();

            for (int i = 0; i < StitchList.Count; i++)
            {
                PointF p = StitchList[i].Pt;
                PointList.Add(p);            //Line
                CodeList.Add(StitchList[i].Code); //Code
            }

            if (Rotation != 0)
            {
                for (int i = 0; i < _orgPointList.Count; i++)
                {
                    PointF p = Transform(_orgPointList[i]);
                    _orgPointList[i] = p;
                }
                Rotation = 0; //清掉
            }

            _algStartIdx = 0;
            _algEndIdx = PointList.Count - 1;

            NewSizeData();
        }

        internal void SetPreviewStitchList(List<CommonLib.clsStitchPoint> StitchList)
        {
            // Unlike SetNewStitchList, keeps Rotation, maps each incoming point through
            // ReTransform before storing it and does not call NewSizeData; the original snapshot
            // is untouched.
            PointList.Clear();
            CodeList.Clear();

            for (int i = 0; i < StitchList.Count; i++)
            {
                PointF p = ReTransform(StitchList[i].Pt.X, StitchList[i].Pt.Y);
                PointList.Add(p);            //Line
                CodeList.Add(StitchList[i].Code); //Code
            }

            _algStartIdx = 0;
            _algEndIdx = PointList.Count - 1;
        }
    }
}
