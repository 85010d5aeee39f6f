/*
 * Mouse tool that draws a polyline font block of a chosen block type, point by point. Left clicks
 * create and extend a shapeFontBlock, with an optional Ctrl horizontal/vertical constraint, and
 * mouse moves drag a handle to the cursor. Two right-click modes exist, chosen by bUndoPt. In undo
 * mode a right click takes back one point, or discards the whole shape once two or fewer points
 * remain. Otherwise a right click finishes the shape. A double click always finishes through
 * CreateCompletely, which hands the block to WA.AddFontStitchJump with an undo entry, or removes
 * the design list entry at index 0.
 */
using System.Drawing;
using System.Windows.Forms;

namespace WorkSystem
{
    /// <summary>
    /// 创建折线字型block
    /// </summary>
    class toolFontStitchJump : toolPolyLine
    {
        shapeFontBlock newFontStitch;

        bool _drawing = false;
        //是否已开始绘制曲线
        protected byte _blockType = 1;

        public toolFontStitchJump(bool bUndoPt, int BlockType)
        {
            ToolCursor = Cursors.Cross;
            this.bUndoPt = bUndoPt;
            // The block type is narrowed to a byte, so values above 255 wrap, e.g. 257 becomes 1.
            _blockType = (byte)BlockType;
        }

        public override void OnMouseDown(WorkArea WA, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right) //如果是右键
            {
                // In undo mode a right click never finishes the shape; only a double click does.
                if (bUndoPt) //如果是单节点撤消
                {
                    if (null != newFontStitch)
                    {
                        if (newFontStitch.PointCount > 2)
                        {
                            // One point is removed at index PointCount-2, leaving the last point
                            // in place; e.g. with 5 points, index 3 is removed.
                            newFontStitch.RemovePointRange(newFontStitch.PointCount - 2, 1);
                        }
                        else
                        {
                            // With two or fewer points left, the whole shape is taken out of the
                            // design list by reference and disposed.
                            WA.GraphicsData.RemoveDesignListObject(newFontStitch);
                            newFontStitch.Dispose();
                            // newFontStitch is set to null here, so later moves and double
                            // clicks see the tool as idle.
                            newFontStitch = null;
                            _drawing = false;
                            WA.bMultiPointsTool = false;
                        }

                        WA.Refresh();

                        return;
                    }
                    // A right click in undo mode with no shape in progress does nothing.
                    return;
                }
                else
                {
                    if (null != newFontStitch)     // 右键单击完成工作
                    {
                        CreateCompletely(WA);
                    }
                    return;
                }
            }

            //point in design space
            PointF PtInDesign = WA.ScreenPtToDataPt(new PointF(e.X, e.Y), WA.GridSnap);

            // A new block is created from the click point plus a point one unit further in X and
            // Y, tagged with _blockType.
            if (false == _drawing)  //如果没有开始绘制
            {
                //draw first point
                newFontStitch = new shapeFontBlock(
                        PtInDesign.X, PtInDesign.Y,
                        PtInDesign.X + 1, PtInDesign.Y + 1, _blockType);

                newFontStitch.ID = WA.GraphicsData.GetAvailableID();
                WA.GraphicsData.Add(newFontStitch);

                _drawing = true;
                WA.bMultiPointsTool = true;
            }
            else //如果已经开始绘制
            {
                // Only Ctrl alone triggers the constraint; GetHVPoint adjusts PtInDesign through
                // ref against the point at index PointCount-2.
                if (Control.ModifierKeys == Keys.Control)//Ctrl 按下时,水平垂直限定
                {
                    newFontStitch.GetHVPoint(newFontStitch.PointCount - 2, ref PtInDesign);
                }
                newFontStitch.AddPoint(PtInDesign);
            }

            WA.Refresh();
        }

        public override void OnMouseMove(WorkArea WA,
                     MouseEventArgs e)
        {
            if (null == newFontStitch) { return; }

            //point in design space
            PointF PtInDesign = WA.ScreenPtToDataPt(new PointF(e.X, e.Y),
                                                         WA.GridSnap);

            // Dragging uses the same constraint as clicking, so the preview matches where the next
            // point would land.
            if (Control.ModifierKeys == Keys.Control)//Ctrl 按下时 水平或垂直限定
            {
                newFontStitch.GetHVPoint(newFontStitch.PointCount - 2,
                                         ref PtInDesign);
            }
            newFontStitch.RelocateHandlePoint(PtInDesign,
                                              newFontStitch.PointCount);
            WA.Refresh();
        }

        public override void OnMouseDoubleClick(WorkArea WA, MouseEventArgs e)
        {
            if (null == newFontStitch) { return; }

            // Both mouse-down events of the double click appended a point, so the last two are
            // dropped before finishing.
            newFontStitch.RemovePointRange(newFontStitch.PointCount - 2, 2);

            CreateCompletely(WA);
        }

        private void CreateCompletely(WorkArea WA)
        {
            // Any exception from the finishing steps is swallowed, so the reset below still runs
            // and the tool returns to idle.
            try
            {
                if (newFontStitch.IsPointsAvailable())
                {
                    newFontStitch.NewSizeData();
                    newFontStitch.Selected = true;
                    // Unlike the skeleton tools, an accepted block is passed to AddFontStitchJump
                    // rather than set as the skeleton.
                    WA.AddFontStitchJump(newFontStitch);

                    //Add to undo
                    int iNewID = WA.GraphicsData.GetNewUndoID();
                    WA.GraphicsData.AddToUndoBuffer(newFontStitch, OPType.New, iNewID, -1, 0);
                }
                else
                {
                    // If IsPointsAvailable rejects the points, the design list entry at index 0 is
                    // removed by position and no undo entry is made.
                    WA.GraphicsData.RemoveDesignListAt(0);
                }
            }
            catch
            {
            }

            _drawing = false;
            newFontStitch = null;//单击退出工具工能
            // Clearing the flag and the reference lets the next left click start a new block.
            WA.bMultiPointsTool = false;

            WA.Refresh();
        }
    }
}
