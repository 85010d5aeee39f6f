/*
 * Draws, marks and splits an outline made of cubic Bezier segments that share endpoints, so
 * segment endpoints sit at indices 0, 3, 6 and so on. The list constructor copies the control
 * points and closes the path when its first and last points coincide, after Initialize has set
 * locked, unfilled, dashed defaults. Draw strokes the path after ZoomTranslate, then calls
 * DrawOutlinePoints to ring each endpoint. The Selected setter either stores the edit state or
 * resets _bezierEditIdx, which DrawOutlinePoints reads. CheckPointsInRegion groups consecutive
 * endpoints inside a region and returns each group's points as its own list.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using CommonLib;

namespace WorkSystem
{
    public class shapeOutline : shapeBezier
    {
        /// <summary>
        /// Selecting stores the current size rectangle and rotation as presets and sets EditMode 2;
        /// deselecting only clears the edited point index.
        /// </summary>
        public override bool Selected
        {
            get => _selected;
            set
            {
                _selected = value;
                if (_selected == true)
                {
                    PresetRectangle = SizeRectangle;
                    _presetRotation = Rotation;
                    EditMode = 2;
                }
                else
                {
                    // -1 matches no index, so DrawOutlinePoints again rings every endpoint.
                    _bezierEditIdx = -1;
                }
            }
        }

        public shapeOutline()
        {
            Initialize();
        }
        /// <summary>
        /// CtrlPointList needs at least one point, because its first and last entries are compared
        /// to decide ClosePath.
        /// </summary>
        public shapeOutline(List<PointF> CtrlPointList, Color lineColor)
        {
            Initialize();
            for (int i = 0; i < CtrlPointList.Count; i++)
            {
                PointList.Add(new PointF(CtrlPointList[i].X, CtrlPointList[i].Y));
            }
            PenColor = lineColor;
            SizeRectangle = GetSizeRectangle(PointList);

            if (PointList[0].Equals(PointList[PointList.Count - 1]))
            {
                ClosePath = true;
            }

        }
        /// <summary>
        /// 初始化
        /// </summary>
        public override void Initialize()
        {
            // The base defaults are set first so the values below replace them.
            base.Initialize();
            ClosePath = false;
            CanResize = false;
            Locked = true;
            FillColor = Color.White;
            Filled = false;
            PenWidth = 2;
            // Draw casts this to DashStyle, where 1 is Dash.
            _lineStyle = 1;
        }

        /// <summary>
        /// 拷贝(修改用)
        /// </summary>
        /// <returns>拷贝结果</returns>
        public override GraphicShape Clone()
        {
            // The constructor runs Initialize, and CopyProperty then overwrites those defaults
            // with this shape's values.
            shapeOutline Result = new shapeOutline
            {
            };
            Result.CopyProperty(this);
            return Result;
        }
        /// <summary>
        /// 绘制控制点(留迹用)
        /// </summary>
        /// <param name="g"></param>绘制画板
        /// <param name="ZoomFactor"></param>放大倍数
        /// <param name="Pan"></param>画板坐标
        public override void Draw(
            Graphics g,
            float ZoomFactor,
            PointF Pan)
        {
            // Any drawing exception is swallowed, so a bad point list just leaves the shape
            // undrawn.
            try
            {
                if (Visible)
                {
                    g.SmoothingMode = SmoothingMode.AntiAlias;
                    Pen P = new Pen(PenColor, PenWidth);
                    P.DashStyle = (DashStyle)_lineStyle;
                    P.LineJoin = LineJoin.MiterClipped;

                    GraphicsPath _GraphicsPath = new GraphicsPath();
                    // An unselected outline is drawn as a green dotted line whatever its own color
                    // and style.
                    if (!Selected)
                    {
                        P.DashStyle = DashStyle.Dot;
                        P.Color = Color.Green;
                    }
                    // AddBeziers reads the list as cubic segments 0–3, 3–6 and so on; at three
                    // points or fewer the points are joined with straight lines.
                    if (PointCount > 3)
                    {
                        _GraphicsPath.AddBeziers(PointList.ToArray());

                        if (ClosePath)
                        {
                            _GraphicsPath.CloseFigure();
                        }
                    }
                    else
                    {
                        _GraphicsPath.AddLines(PointList.ToArray());
                    }

                    // The path is built in shape coordinates and only then scaled and shifted to
                    // screen coordinates.
                    ZoomTranslate(_GraphicsPath, ZoomFactor, Pan);

                    g.DrawPath(P, _GraphicsPath);
                    // Endpoint markers are drawn after the path so they sit on top of the line.
                    DrawOutlinePoints(g, ZoomFactor, Pan);

                    _GraphicsPath.Dispose();
                    P.Dispose();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// 绘制状态点
        /// </summary>
        /// <param name="g"></param>绘制画板
        /// <param name="ZoomFactor"></param>放大倍数
        /// <param name="Pan"></param>画板坐标
        public override void DrawHandle(
            Graphics g,
            float ZoomFactor,
            PointF Pan)
        {
            base.DrawHandle(g, ZoomFactor, Pan);

            if (PointCount > 0 && Selected)
            {
                // Handle 1 is filled red with a black ring only while the shape is selected and
                // has points.
                RectangleF rc = GetHandleRectangle(1, ZoomFactor, Pan);
                g.FillEllipse(Brushes.Red, rc);
                g.DrawEllipse(Pens.Black, rc);
            }
        }

        /// <summary>
        /// 绘制轮廓
        /// </summary>
        private void DrawOutlinePoints(
            Graphics g,
            float ZoomFactor,
            PointF Pan
            )
        {
            try
            {
                g.SmoothingMode = SmoothingMode.AntiAlias;
                Pen HandlePen = new Pen(PenColor, PenWidth);

                GraphicsPath RectPath = new GraphicsPath();
                PointF pt = new PointF();
                RectangleF rc = new RectangleF();
                HandlePen.Width = 1;
                if (Selected)
                {
                    HandlePen.Color = Color.Black;
                }
                else
                {
                    HandlePen.Color = Color.Red;
                }
                // Only indices divisible by 3, the segment endpoints, get a ring; the point being
                // edited is skipped.
                for (Int32 i = 0; i < PointList.Count; i++)
                {
                    if (i % 3 == 0 && i != _bezierEditIdx)
                    {
                        // Screen position is point times zoom plus pan; (10,20) at zoom 2 and pan
                        // (5,5) gives (25,45) and, when selected, the ring rectangle (22,42,6,6).
                        pt.X = PointList[i].X * ZoomFactor + Pan.X;
                        pt.Y = PointList[i].Y * ZoomFactor + Pan.Y;
                        rc = new RectangleF(pt.X - 2, pt.Y - 2, 4, 4);
                        if (Selected)
                        {
                            rc = new RectangleF(pt.X - 3, pt.Y - 3, 6, 6);
                        }
                        g.DrawEllipse(HandlePen, rc);
                    }
                }

                // The start point is always drawn last as a filled red circle with a black ring,
                // marking where the outline begins.
                pt.X = PointList[0].X * ZoomFactor + Pan.X;
                pt.Y = PointList[0].Y * ZoomFactor + Pan.Y;
                rc = new RectangleF(pt.X - 3, pt.Y - 3, 6, 6);
                SolidBrush MySolidBrush = new SolidBrush(Color.Red);
                g.FillEllipse(MySolidBrush, rc);
                HandlePen.Color = Color.Black;
                g.DrawEllipse(HandlePen, rc);

                HandlePen.Dispose();
                MySolidBrush.Dispose();

            }
            catch
            {

            }
        }

        /// <summary>
        /// 檢查區域內點
        /// </summary>
        public List<List<PointF>> CheckPointsInRegion(Region IntersectRegion)
        {
            List<List<PointF>> ResultList = new List<List<PointF>>();
            try
            {
                List<List<Int32>> allPtIdx = new List<List<int>>();
                List<Int32> ptIdx = new List<int>();

                // Only endpoints are tested; the control points between them follow whichever
                // group their endpoints fall into.
                for (Int32 i = 0; i < PointList.Count; i++)
                {
                    if (i % 3 == 0)
                    {
                        if (IntersectRegion.IsVisible(PointList[i]))
                        {
                            if (ptIdx.Count > 0)
                            {
                                if (i == ptIdx[ptIdx.Count - 1] + 3)
                                {
                                    ptIdx.Add(i);
                                }
                                else
                                {
                                    if (ptIdx.Count > 0)
                                    {
                                        allPtIdx.Add(ptIdx);
                                        ptIdx = new List<int>();
                                    }
                                }
                            }
                            else
                            {
                                ptIdx.Add(i);
                            }
                        }
                        else
                        {
                            // An endpoint outside the region ends the current group, so each group
                            // holds consecutive endpoints 3 apart.
                            if (ptIdx.Count > 0)
                            {
                                allPtIdx.Add(ptIdx);
                                ptIdx = new List<int>();
                            }
                        }
                    }
                }

                // A group still open when the loop ends reaches the last endpoint.
                if (ptIdx.Count > 0)
                {
                    //接割圖形若剛好為幾何圖形的貝茲曲線回傳段數 只產生一塊
                    if (PointList.Count == 7 && ptIdx.Count == 3)
                    {
                        List<PointF> lp = new List<PointF>();//紀錄第一段貝茲曲線
                        lp.Add(new PointF(PointList[0].X, PointList[0].Y));
                        lp.Add(new PointF(PointList[1].X, PointList[1].Y));
                        lp.Add(new PointF(PointList[2].X, PointList[2].Y));
                        lp.Add(new PointF(PointList[3].X, PointList[3].Y));

                        Boolean p1 = GeoMath.IsBezierInRegion(lp, IntersectRegion);

                        List<PointF> lp2 = new List<PointF>();//紀錄第二段貝茲曲線
                        lp2.Add(new PointF(PointList[3].X, PointList[3].Y));
                        lp2.Add(new PointF(PointList[4].X, PointList[4].Y));
                        lp2.Add(new PointF(PointList[5].X, PointList[5].Y));
                        lp2.Add(new PointF(PointList[6].X, PointList[6].Y));

                        Boolean p2 = GeoMath.IsBezierInRegion(lp2, IntersectRegion);
                        
                        if (p1 == true && p2 == false)
                        {
                            ResultList.Add(lp); //若第一段貝茲曲線在區域內加入，則回傳時退出回圈。
                            return ResultList;
                        }
                        else if (p1 == false && p2 == true)
                        {
                            ResultList.Add(lp2); //若第二段貝茲曲線
                            return ResultList;
                        }
                        else
                        {
                            // When both curves or neither pass the test, the full group of
                            // endpoints 0, 3 and 6 is kept.
                            allPtIdx.Add(ptIdx);
                        }
                    }
                    else
                    {
                        allPtIdx.Add(ptIdx);

                    }
                }

                if (allPtIdx.Count > 0)
                {
                    if (allPtIdx.Count > 1)
                    {
                        List<Int32> fIdx = allPtIdx[0];
                        List<Int32> eIdx = allPtIdx[allPtIdx.Count - 1];
                        // On a closed path, a group starting at the first point and a group ending
                        // at the last point are one stretch across the seam and are joined.
                        if (ClosePath && fIdx[0] == 0 && eIdx[eIdx.Count - 1] == PointList.Count - 1)
                        {
                            List<PointF> lp = new List<PointF>();
                            for (Int32 i = eIdx[0]; i <= eIdx[eIdx.Count - 1]; i++)
                            {
                                lp.Add(new PointF(PointList[i].X, PointList[i].Y));
                            }
                            // The joined list runs last group, then the midpoint of the last and
                            // first points twice as control points of a connecting segment, then
                            // first group. With ten points, endpoints 0, 3 and 9 inside gives
                            // points 9, mid, mid, 0, 1, 2, 3.
                            PointF midPt = new PointF((PointList[0].X + PointList[PointList.Count - 1].X) * 0.5f,
                                (PointList[0].Y + PointList[PointList.Count - 1].Y) * 0.5f);
                            lp.Add(midPt);
                            lp.Add(midPt);
                            for (Int32 i = fIdx[0]; i <= fIdx[fIdx.Count - 1]; i++)
                            {
                                lp.Add(new PointF(PointList[i].X, PointList[i].Y));
                            }
                            ResultList.Add(lp);
                            // The last group is removed before the first so that index 0 still
                            // names the first group.
                            allPtIdx.RemoveAt(allPtIdx.Count - 1);
                            allPtIdx.RemoveAt(0);
                        }
                    }
                    foreach (List<Int32> l in allPtIdx)
                    {
                        List<PointF> lp = new List<PointF>();
                        // Each group yields every point from its first to last endpoint, control
                        // points included; a single-endpoint group gives one point.
                        for (Int32 i = l[0]; i <= l[l.Count - 1]; i++)
                        {
                            lp.Add(new PointF(PointList[i].X, PointList[i].Y));
                        }
                        ResultList.Add(lp);
                    }
                }
            }
            catch (Exception ex)
            {
                // On any error the user sees a message box and the caller receives an empty list
                // rather than partial groups.
                System.Windows.Forms.MessageBox.Show("Error : " + ex.Message, "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                ResultList.Clear();
            }
            return ResultList;
        }
    }
}
