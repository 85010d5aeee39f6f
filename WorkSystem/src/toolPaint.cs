/*
 * Paints block regions in the block designer: the left button uses PaintLeftColor and the right
 * button uses PaintRightColor, and other buttons are ignored. Clicking inside an existing fill
 * block recolors it after logging a BlockUpdate undo entry. Clicking anywhere else builds a new
 * BlockRegion at that point and adds it with a BlockAdd undo entry.
 */
namespace WorkSystem
{
    using CommonLib;
    using CommonLib.FloodFill;
    using System.Drawing;
    using System.Windows.Forms;

    internal class toolPaint : Tools
    {
        // Methods
        public toolPaint()
        {
            Cursor cur = new Cursor(WorkSystem.Properties.Resources.Paint.GetHicon());
            base.ToolCursor = cur;
        }

        public override void OnMouseDown(WorkArea WA, MouseEventArgs e)
        {
            //1. Either LeftButton or RightButton
            if (e.Button != MouseButtons.Left && e.Button != MouseButtons.Right) return;

            PointF tempPt = WA.ScreenPtToDataPt(new PointF(e.X, e.Y), false);

            Color paintColor = (e.Button == MouseButtons.Left) ? WA.PaintLeftColor : WA.PaintRightColor;

            //1. Find if we hit sth
            int undoId = WA.BlockPaintUndoManager.GetNewUndoID();
            // One undo ID is taken before the hit test, so it covers whichever branch runs.
            int idx = WA.BlockContains(tempPt);
            if (idx >= 0)
            {
                UndoObject undoObj = new UndoObject(WA.GraphicsData.BlockFillList[idx], OPType.BlockUpdate, undoId);
                WA.BlockPaintUndoManager.AddUndoObject(undoObj);

                WA.GraphicsData.BlockFillList[idx].PaintColor = paintColor;
            }
            else    //if not, we need create one
            {
                // The region is built from the hoop rectangle, the temporary block image, the
                // click point and the chosen color.
                BlockRegion blockRegion = new BlockRegion(WA.HoopRectangle, WA.BlockTempImage, tempPt, paintColor);
                //we only create a non-zero rects
                if (blockRegion.Rects.Count > 0)
                {
                    WA.GraphicsData.BlockFillList.Add(blockRegion);

                    UndoObject undoObj = new UndoObject(blockRegion, OPType.BlockAdd, undoId);
                    WA.BlockPaintUndoManager.AddUndoObject(undoObj);
                }
            }

            // The data is flagged as changed and the view refreshed even when an empty region was
            // discarded.
            WA.GraphicsData.DataIsChanged = true;
            WA.Refresh();

        }

        public override void OnMouseUp(WorkArea WA, MouseEventArgs e)
        {
            Cursor.Current = ToolCursor;
        }

    }
}
