/*
 * Mouse tool that builds a curve skeleton point by point. The first left click creates a
 * shapeFontSkCurve at the snapped design point and adds it to the graphics data, later left clicks
 * append points, and mouse moves drag a handle to the cursor. A right click or a double click ends
 * the curve through CreateCompletely. That method either installs the curve as the font block
 * skeleton with an undo entry or removes the design list entry at index 0, then resets the tool
 * for a new curve.
 */
using System.Drawing;
using System.Windows.Forms;

namespace WorkSystem
{
    /// <summary>
    /// 创建曲线字型骨架
    /// </summary>
    class toolFontSkCurve : toolCurve
    {
        shapeFontSkCurve newFontSkCurve;

        bool _drawing = false;
        //是否已开始绘制曲线

        public toolFontSkCurve()
        {
            ToolCursor = Cursors.Cross; ;
        }

        public override void OnMouseDown(WorkArea WA, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right) //如果是右键
            {
                // A right click with no curve in progress does nothing.
                if (null != newFontSkCurve)     // 右键单击完成工作
                {
                    CreateCompletely(WA);
                }
                return;
            }

            //point in design space
            PointF PtInDesign = WA.ScreenPtToDataPt(new PointF(e.X, e.Y), WA.GridSnap);

            // The new curve is built from the snapped click point and a point one unit further in
            // X and Y, e.g. a click at (10,20) gives (10,20) and (11,21).
            if (false == _drawing)  //如果没有开始绘制
            {
                //draw first point
                newFontSkCurve = new shapeFontSkCurve(
                        PtInDesign.X, PtInDesign.Y,
                        PtInDesign.X + 1, PtInDesign.Y + 1);

                newFontSkCurve.ID = WA.GraphicsData.GetAvailableID();
                WA.GraphicsData.Add(newFontSkCurve);

                _drawing = true;
                // _drawing and WA.bMultiPointsTool are set here and cleared together in
                // CreateCompletely.
                WA.bMultiPointsTool = true;
            }
            else //如果已经开始绘制
                newFontSkCurve.AddPoint(PtInDesign);

            WA.Refresh();
        }

        public override void OnMouseMove(WorkArea WA,
                     MouseEventArgs e)
        {
            if (null == newFontSkCurve) { return; }

            //point in design space
            PointF PtInDesign = WA.ScreenPtToDataPt(new PointF(e.X, e.Y),
                                                         WA.GridSnap);

            // The handle index passed is the current PointCount, so that handle follows the
            // snapped cursor between clicks.
            newFontSkCurve.RelocateHandlePoint(PtInDesign,
                                              newFontSkCurve.PointCount);
            WA.Refresh();
        }

        public override void OnMouseDoubleClick(WorkArea WA, MouseEventArgs e)
        {
            if (null == newFontSkCurve) { return; }

            // Each of the two mouse-down events in a double click went through OnMouseDown and
            // appended a point, so the last two points are dropped before finishing.
            newFontSkCurve.RemovePointRange(newFontSkCurve.PointCount - 2, 2);

            CreateCompletely(WA);
        }

        private void CreateCompletely(WorkArea WA)
        {
            if (newFontSkCurve.IsPointsAvailable())
            {
                newFontSkCurve.NewSizeData();
                newFontSkCurve.Selected = true;
                WA.SetFontBlockSkeleton(newFontSkCurve);

                //Add to undo
                int iNewID = WA.GraphicsData.GetNewUndoID();
                WA.GraphicsData.AddToUndoBuffer(newFontSkCurve, OPType.New, iNewID, -1, 0);
            }
            else
            {
                // If IsPointsAvailable rejects the points, nothing is kept and no undo entry is
                // recorded; the removal is by index 0, not by reference.
                WA.GraphicsData.RemoveDesignListAt(0);
            }

            _drawing = false;
            // With the reference cleared, OnMouseMove and OnMouseDoubleClick return early, and the
            // next left click starts a new curve.
            newFontSkCurve = null;//单击退出工具工能
            WA.bMultiPointsTool = false;

            WA.Refresh();
        }
    }
}
