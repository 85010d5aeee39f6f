/*
 * Mouse tool that builds a straight-line skeleton point by point, the same way as the curve
 * skeleton tool but with an optional Ctrl constraint. The first left click creates a
 * shapeFontSkLine and adds it to the graphics data. Later left clicks append points, and mouse
 * moves drag a handle to the cursor. While Ctrl is held, both clicks and moves pass the point
 * through GetHVPoint against the point at index PointCount-2 before using it. A right click or
 * double click finishes through CreateCompletely, which either installs the line as the font block
 * skeleton with an undo entry or removes the design list entry at index 0.
 */
using System.Drawing;
using System.Windows.Forms;

namespace WorkSystem
{
    /// <summary>
    /// 创建直线字型骨架
    /// </summary>
    class toolFontSkLine : toolPolyLine
    {
        shapeFontSkLine newFontSkLine;

        bool _drawing = false;
        //是否已开始绘制曲线

        public toolFontSkLine()
        {
            ToolCursor = Cursors.Cross; ;
        }

        public override void OnMouseDown(WorkArea WA, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right) //如果是右键
            {
                // A right click with no line in progress does nothing.
                if (null != newFontSkLine)     // 右键单击完成工作
                {
                    CreateCompletely(WA);
                }
                return;
            }

            //point in design space
            PointF PtInDesign = WA.ScreenPtToDataPt(new PointF(e.X, e.Y), WA.GridSnap);

            // The new line is built from the click point and a point offset by one unit in X and
            // Y, e.g. (5,5) and (6,6).
            if (false == _drawing)  //如果没有开始绘制
            {
                //draw first point
                newFontSkLine = new shapeFontSkLine(
                        PtInDesign.X, PtInDesign.Y,
                        PtInDesign.X + 1, PtInDesign.Y + 1);

                newFontSkLine.ID = WA.GraphicsData.GetAvailableID();
                WA.GraphicsData.Add(newFontSkLine);

                _drawing = true;
                WA.bMultiPointsTool = true;
            }
            else //如果已经开始绘制
            {
                // The equality test matches Ctrl alone, so Ctrl+Shift or Ctrl+Alt applies no
                // constraint.
                if (Control.ModifierKeys == Keys.Control)//Ctrl 按下时,水平垂直限定
                {
                    // GetHVPoint rewrites PtInDesign in place through ref, measured against the
                    // point at index PointCount-2, before it is appended.
                    newFontSkLine.GetHVPoint(newFontSkLine.PointCount - 2, ref PtInDesign);
                }
                newFontSkLine.AddPoint(PtInDesign);
            }

            WA.Refresh();
        }

        public override void OnMouseMove(WorkArea WA,
                     MouseEventArgs e)
        {
            if (null == newFontSkLine) { return; }

            //point in design space
            PointF PtInDesign = WA.ScreenPtToDataPt(new PointF(e.X, e.Y),
                                                         WA.GridSnap);

            // The same constraint applies while dragging, so the previewed handle matches where
            // the next click would put the point.
            if (Control.ModifierKeys == Keys.Control)//Ctrl 按下时 水平或垂直限定
            {
                newFontSkLine.GetHVPoint(newFontSkLine.PointCount - 2,
                                         ref PtInDesign);
            }
            newFontSkLine.RelocateHandlePoint(PtInDesign,
                                              newFontSkLine.PointCount);
            WA.Refresh();
        }

        public override void OnMouseDoubleClick(WorkArea WA, MouseEventArgs e)
        {
            if (null == newFontSkLine) { return; }

            // Both mouse-down events of the double click appended a point, so the last two are
            // removed before finishing.
            newFontSkLine.RemovePointRange(newFontSkLine.PointCount - 2, 2);

            CreateCompletely(WA);
        }

        private void CreateCompletely(WorkArea WA)
        {
            // Only a point set that IsPointsAvailable accepts becomes the skeleton and gets an
            // undo entry of type OPType.New.
            if (newFontSkLine.IsPointsAvailable())
            {
                newFontSkLine.NewSizeData();
                newFontSkLine.Selected = true;
                WA.SetFontBlockSkeleton(newFontSkLine);

                //Add to undo
                int iNewID = WA.GraphicsData.GetNewUndoID();
                WA.GraphicsData.AddToUndoBuffer(newFontSkLine, OPType.New, iNewID, -1, 0);
            }
            else
            {
                // Otherwise the design list entry at index 0 is removed by position.
                WA.GraphicsData.RemoveDesignListAt(0);
            }

            _drawing = false;
            // Clearing the reference makes OnMouseMove and OnMouseDoubleClick return early until
            // the next left click.
            newFontSkLine = null;//单击退出工具工能

            WA.bMultiPointsTool = false;

            WA.Refresh();
        }
    }
}
