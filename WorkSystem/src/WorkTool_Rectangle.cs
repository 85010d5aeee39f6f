/*
 * Drawing tools that turn a mouse press and release on a WorkArea into new shapes: a rectangle, a
 * rhombus, two shield outlines and a five-pointed star. The rectangle tool redraws its own preview
 * outline on every mouse move through SetActivePointList. The other tools start from a fixed
 * template point list built once in their constructors. On a left-button release, each tool makes
 * either a default-sized shape or the dragged one, depending on whether the drag passed a minimum
 * length. It then adds the shape through AddNewObject and records it in the undo buffer under a
 * fresh undo ID. bMouseDown and MouseDownPt carry the press state between events; they are read
 * and cleared here but never set true in this file.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using static CommonLib.ZH_StitchGlobal;

namespace WorkSystem
{

    /// <summary>
    /// Rectangle tool; unlike the template tools below, it builds its preview corners from the
    /// press point and the cursor.
    /// </summary>
    class toolRectangle : Tools
    {
        //自動繪製矩形
        public toolRectangle()
        {
            ToolCursor = Cursors.Cross;
        }

        /// <summary>
        /// While the button is down, the four preview corners span MouseDownPt and the snapped
        /// cursor. Otherwise the preview is a 60x60 square whose bottom-right corner sits at the
        /// cursor, the same box the six-argument shapeRectangle constructor creates.
        /// </summary>
        public override void OnMouseMove(WorkArea WA, MouseEventArgs e)
        {
            PointF MousePoint = WA.ScreenPtToDataPt(new PointF(e.X, e.Y), WA.GridSnap);
            List<PointF> ptlist = new List<PointF>();
            if (bMouseDown)
            {
                // Shift forces a square. The XOR is true when the X and Y offsets have opposite
                // signs, so Y keeps its own direction but takes the X offset's length. Example:
                // press at (0,0) and cursor at (10,-4) have opposite signs, so Y becomes 0 - 10 =
                // -10.
                if (Control.ModifierKeys == Keys.Shift)
                {
                    if (MousePoint.X - MouseDownPt.X < 0 ^ MousePoint.Y - MouseDownPt.Y < 0)
                        MousePoint.Y = MouseDownPt.Y - (MousePoint.X - MouseDownPt.X);
                    else
                        MousePoint.Y = MouseDownPt.Y + (MousePoint.X - MouseDownPt.X);
                }
                // The corners go press point, then along the press X, then the cursor, then along
                // the press Y, so the list walks the rectangle edge by edge.
                ptlist.Add(new PointF(MouseDownPt.X, MouseDownPt.Y));
                ptlist.Add(new PointF(MouseDownPt.X, MousePoint.Y));
                ptlist.Add(new PointF(MousePoint.X, MousePoint.Y));
                ptlist.Add(new PointF(MousePoint.X, MouseDownPt.Y));
            }
            else
            {
                ptlist.Add(new PointF(MousePoint.X - 60, MousePoint.Y - 60));
                ptlist.Add(new PointF(MousePoint.X, MousePoint.Y - 60));
                ptlist.Add(new PointF(MousePoint.X, MousePoint.Y));
                ptlist.Add(new PointF(MousePoint.X - 60, MousePoint.Y));
            }
            // The preview is passed as one ENDPATH path and only appears after the refresh.
            WA.SetActivePointList(ptlist, VectorPathType.ENDPATH, false);
            WA.Refresh();
        }

        public override void OnMouseUp(WorkArea WA, MouseEventArgs e)
        {
            // Only the left button creates a shape; other buttons leave bMouseDown as it is.
            if (e.Button == MouseButtons.Left)
            {
                PointF MousePoint = WA.ScreenPtToDataPt(new PointF(e.X, e.Y),WA.GridSnap);
                // Starts as the 60x60 default ending at the release point. This is kept when no
                // press was recorded or the drag is too short.
                shapeRectangle shapeRectangle = new shapeRectangle(MousePoint.X, MousePoint.Y, WA.PenColor, WA.FillColor, WA.DrawFilled, WA.LineWidth);
                // Five screen units converted to data units with the current X scale. Both the X
                // and the Y drag must exceed it, so a thin drag along one axis still yields the
                // default box.
                float MinLength = 5 / WA.RealScaleX;
                if (this.bMouseDown && (System.Math.Abs(MousePoint.X - MouseDownPt.X) > MinLength && System.Math.Abs(MousePoint.Y - MouseDownPt.Y) > MinLength))
                {
                    // PT becomes the top-left corner, taking the smaller of each press and release
                    // coordinate, since the drag can go in any direction.
                    PointF PT = MouseDownPt;
                    if (MousePoint.X < MouseDownPt.X)
                        PT.X = MousePoint.X;
                    if (MousePoint.Y < MouseDownPt.Y)
                        PT.Y = MousePoint.Y;
                    // Same square rule as the preview; PT.Y is taken again because Y changed after
                    // PT.Y was chosen above. Example: press (10,10), release (4,20): dx = -6 and
                    // dy > 0 give Y = 10 + 6 = 16, PT = (4,10), size 6x6.
                    if (Control.ModifierKeys == Keys.Shift)
                    {
                        if (MousePoint.X - MouseDownPt.X < 0 ^ MousePoint.Y - MouseDownPt.Y < 0)
                            MousePoint.Y = MouseDownPt.Y - (MousePoint.X - MouseDownPt.X);
                        else
                            MousePoint.Y = MouseDownPt.Y + (MousePoint.X - MouseDownPt.X);
                        PT.Y = System.Math.Min(MousePoint.Y, MouseDownPt.Y);
                    }
                    shapeRectangle = new shapeRectangle(PT.X, PT.Y, System.Math.Abs(MousePoint.X - MouseDownPt.X), System.Math.Abs(MousePoint.Y - MouseDownPt.Y), WA.PenColor, WA.FillColor, WA.DrawFilled, WA.LineWidth);
                }
                AddNewObject(WA, shapeRectangle);
                // Each created shape gets a new undo ID and is recorded with OPType.New under it.
                int iNewUndoID = WA.GraphicsData.GetNewUndoID();
                WA.GraphicsData.AddToUndoBuffer(shapeRectangle, OPType.New, iNewUndoID, -1, 0);

                // Clears the press state so the next move shows the cursor-anchored preview again.
                this.bMouseDown = false;
            }
        }
    }


   /// <summary>
   /// Rhombus tool on toolPolygon; its template comes from CreateRhombus(80).
   /// </summary>
   class toolRhombus : toolPolygon
    {
        //自動繪製菱形
        public toolRhombus()
        {
            ToolCursor = Cursors.Cross;
            CreateRhombus(80);
            this.GetPtsBound();
        }
        /// <summary>
        /// Uses the untouched template (_pointList) unless a press was recorded and both drag axes
        /// exceed five screen units; in that case PtList supplies the points. It then creates, adds
        /// and records the rhombus the same way the rectangle tool does.
        /// </summary>
        public override void OnMouseUp(WorkArea WA, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                PointF MousePoint = WA.ScreenPtToDataPt(new PointF(e.X, e.Y), WA.GridSnap);

                List<PointF> PTList = this._pointList;
                float MinLength = 5 / WA.RealScaleX;
                if (this.bMouseDown && (System.Math.Abs(MousePoint.X - MouseDownPt.X) > MinLength && System.Math.Abs(MousePoint.Y - MouseDownPt.Y) > MinLength))
                {
                    PTList = this.PtList;
                }

                shapeRhombus shapeRHOMBUS = new shapeRhombus(PTList, WA.PenColor, WA.FillColor, WA.DrawFilled, WA.LineWidth);
                AddNewObject(WA, shapeRHOMBUS);
                int iNewUndoID = WA.GraphicsData.GetNewUndoID();
                WA.GraphicsData.AddToUndoBuffer(shapeRHOMBUS, OPType.New, iNewUndoID, -1, 0);

                this.bMouseDown = false;
            }
        }

        /// <summary>
        /// Template corners for width 80 are (-20,-80), (0,-40), (-20,0) and (-40,-40). The rhombus
        /// is half as wide as it is tall, and its bounds end at (0,0), so it lies up and left of
        /// the origin.
        /// </summary>
        private void CreateRhombus(float width)
        {
            _pointList.Clear();
            _pointList.Add(new PointF(-width * 0.25f, -width * 1));
            _pointList.Add(new PointF(0, -width * 0.5f));
            _pointList.Add(new PointF(-width * 0.25f, 0));
            _pointList.Add(new PointF(-width * 0.5f, -width * 0.5f));
        }

    }

     /// <summary>
     /// Shield tool deriving from toolHeart; it differs from toolShield2 only in its template and
     /// the shape type it creates.
     /// </summary>
     class toolShield1 : toolHeart
    {
        //自動繪製盾牌(圓弧較上面)
        public toolShield1()
        {
            ToolCursor = Cursors.Cross;
            this.CreateShield1();
            this.GetPtsBound();
        }

        /// <summary>
        /// Same choice between the template and PtList as the rhombus tool, with the same
        /// five-screen-unit threshold on both axes.
        /// </summary>
        public override void OnMouseUp(WorkArea WA, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                PointF MousePoint = WA.ScreenPtToDataPt(new PointF(e.X, e.Y), WA.GridSnap);

                List<PointF> PTList = this._pointList;
                float MinLength = 5 / WA.RealScaleX;
                if (this.bMouseDown && (System.Math.Abs(MousePoint.X - MouseDownPt.X) > MinLength && System.Math.Abs(MousePoint.Y - MouseDownPt.Y) > MinLength))
                {
                    PTList = this.PtList;
                }

                shapeShield1 shapeSHIELD1 = new shapeShield1(PTList, WA.PenColor, WA.FillColor, WA.DrawFilled, WA.LineWidth);
                AddNewObject(WA, shapeSHIELD1);
                int iNewUndoID = WA.GraphicsData.GetNewUndoID();
                WA.GraphicsData.AddToUndoBuffer(shapeSHIELD1, OPType.New, iNewUndoID, -1, 0);

                this.bMouseDown = false;
            }
        }

        /// <summary>
        /// Builds one half, then mirrors it. X - x reflects about x = X/2 = -33.1505, the X of the
        /// first and tenth points, so the halves meet there.
        /// </summary>
        private void CreateShield1()
        {
            float X = -66.301f;
            float Y = -65.72258f;//起始點
            _pointList.Clear();
            _pointList.Add(new PointF(-33.1505f, Y));
            _pointList.Add(new PointF(-21.10895f, Y + 1.059653f));
            _pointList.Add(new PointF(-8.929102f, Y + 3.6001f));
            _pointList.Add(new PointF(0f, Y + 6.766641f));
            _pointList.Add(new PointF(0, Y + 19.36664f));
            _pointList.Add(new PointF(-1.866641f, Y + 31.966724f));
            _pointList.Add(new PointF(-8.399916f, Y + 45.966724f));
            _pointList.Add(new PointF(-15.166725f, Y + 56.54961f));
            _pointList.Add(new PointF(-24.851112f, Y + 61.3102f));
            _pointList.Add(new PointF(-33.1505f, Y + 65.72258f));
            // Reverse copy of first part.
            for (int i = _pointList.Count - 2; i >= 0; i--)
            {
                _pointList.Add(new PointF(X - _pointList[i].X, _pointList[i].Y));
            }
        }
    }

    class toolShield2 : toolHeart
    {
        //自動繪製盾牌(圓弧較下面)
        public toolShield2()
        {
            ToolCursor = Cursors.Cross;
            this.CreateShield2();
            this.GetPtsBound();
        }

        /// <summary>
        /// Same release logic as toolShield1, producing a shapeShield2.
        /// </summary>
        public override void OnMouseUp(WorkArea WA, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                PointF MousePoint = WA.ScreenPtToDataPt(new PointF(e.X, e.Y), WA.GridSnap);

                List<PointF> PTList = this._pointList;
                float MinLength = 5 / WA.RealScaleX;
                if (this.bMouseDown && (System.Math.Abs(MousePoint.X - MouseDownPt.X) > MinLength && System.Math.Abs(MousePoint.Y - MouseDownPt.Y) > MinLength))
                {
                    PTList = this.PtList;
                }

                shapeShield2 shapeSHIELD2 = new shapeShield2(PTList, WA.PenColor, WA.FillColor, WA.DrawFilled, WA.LineWidth);
                AddNewObject(WA, shapeSHIELD2);
                int iNewUndoID = WA.GraphicsData.GetNewUndoID();
                WA.GraphicsData.AddToUndoBuffer(shapeSHIELD2, OPType.New, iNewUndoID, -1, 0);

                this.bMouseDown = false;
            }
        }

        /// <summary>
        /// Same mirroring scheme with a deeper half of 13 points. The axis X/2 = -33.150495 matches
        /// the first point's X to within float rounding, and 12 mirrored points give 25 in total.
        /// </summary>
        private void CreateShield2()
        {
            float X = -66.30099f;
            float Y = -82.7856f;//起始點
            _pointList.Clear();
            _pointList.Add(new PointF(-33.150494f, Y));
            _pointList.Add(new PointF(-22.97559f, Y + 8.759744f));
            _pointList.Add(new PointF(-9.162377f, Y + 8.733424f));
            _pointList.Add(new PointF(0f, Y + 9.333359f));
            _pointList.Add(new PointF(0, Y + 21.93336f));
            _pointList.Add(new PointF(0, Y + 33.83345f));
            _pointList.Add(new PointF(0, Y + 45.73345f));
            _pointList.Add(new PointF(0, Y + 56.783054f));
            _pointList.Add(new PointF(-7.117747f, Y + 63.4102f));
            _pointList.Add(new PointF(-15.05f, Y + 70.647026f));
            _pointList.Add(new PointF(-21.265238f, Y + 75.5013f));
            _pointList.Add(new PointF(-26.592482f, Y + 79.2393f));
            _pointList.Add(new PointF(-33.150494f, Y + 82.7856f));
            // Reverse copy of first part.
            for (int i = _pointList.Count - 2; i >= 0; i--)
            {
                _pointList.Add(new PointF(X - _pointList[i].X, _pointList[i].Y));
            }
        }
    }

    /// <summary>
    /// Star tool on toolPolygon; its template comes from CreateStar(66).
    /// </summary>
    class toolStar : toolPolygon
    {
        //自動繪製星型
        public toolStar()
        {
            ToolCursor = Cursors.Cross;
            CreateStar(66);
            this.GetPtsBound();
        }

        /// <summary>
        /// Uses the template or PtList on the same terms as the other template tools, then creates,
        /// adds and records a shapeStar.
        /// </summary>
        public override void OnMouseUp(WorkArea WA, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                PointF MousePoint = WA.ScreenPtToDataPt(new PointF(e.X, e.Y), WA.GridSnap);

                List<PointF> PTList = this._pointList;
                float MinLength = 5 / WA.RealScaleX;
                if (this.bMouseDown && (System.Math.Abs(MousePoint.X - MouseDownPt.X) > MinLength && System.Math.Abs(MousePoint.Y - MouseDownPt.Y) > MinLength))
                {
                    PTList = this.PtList;
                }
                shapeStar shapeSTAR = new shapeStar(PTList, WA.PenColor, WA.FillColor, WA.DrawFilled, WA.LineWidth);
                AddNewObject(WA, shapeSTAR);
                int iNewUndoID = WA.GraphicsData.GetNewUndoID();
                WA.GraphicsData.AddToUndoBuffer(shapeSTAR, OPType.New, iNewUndoID, -1, 0);

                this.bMouseDown = false;
            }
        }

        /// <summary>
        /// Builds a five-pointed star of radius width/2, alternating outer points at radius and
        /// inner points at pr_inner = radius·cos72°/cos36°, stepping 36° clockwise from the top.
        /// sin_1/cos_1 are for 36° and sin_2/cos_2 for 72°. The center (-radius, -radius·cos36°)
        /// puts the two lower outer points on y = 0. For width 66, radius is 33 and pr_inner ≈
        /// 33·0.309/0.809 ≈ 12.6.
        /// </summary>
        private void CreateStar(float width)
        {
            float radius = width / 2;
            float sin_1 = (float)System.Math.Sin(2 * System.Math.PI * 0.1);
            float sin_2 = (float)System.Math.Sin(2 * System.Math.PI * 0.2);
            float cos_1 = (float)System.Math.Cos(2 * System.Math.PI * 0.1);
            float cos_2 = (float)System.Math.Cos(2 * System.Math.PI * 0.2);

            float pr_inner = radius * cos_2 / cos_1;
            float cx = -radius;
            float cy = -radius * cos_1;
            _pointList.Clear();
            _pointList.Add(new PointF(cx, cy - radius));
            _pointList.Add(new PointF(cx + pr_inner * sin_1, cy - pr_inner * cos_1));
            _pointList.Add(new PointF(cx + radius * sin_2, cy - radius * cos_2));
            _pointList.Add(new PointF(cx + pr_inner * sin_2, cy + pr_inner * cos_2));
            _pointList.Add(new PointF(cx + radius * sin_1, cy + radius * cos_1));
            _pointList.Add(new PointF(cx, cy + pr_inner));
            _pointList.Add(new PointF(cx - radius * sin_1, cy + radius * cos_1));
            _pointList.Add(new PointF(cx - pr_inner * sin_2, cy + pr_inner * cos_2));
            _pointList.Add(new PointF(cx - radius * sin_2, cy - radius * cos_2));
            _pointList.Add(new PointF(cx - pr_inner * sin_1, cy - pr_inner * cos_1));
        }
    }


}
