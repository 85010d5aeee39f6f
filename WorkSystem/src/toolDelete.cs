/*
 * In the block designer, a click on a fill block clears its paint by setting PaintColor to
 * Color.Transparent and marks the data changed. The block is first recorded in the block paint
 * undo manager. In other apps, the click only sets the cursor.
 */
namespace WorkSystem
{
    using CommonLib;
    using System.Drawing;
    using System.Windows.Forms;

    internal class toolDelete : Tools
    {
        // Methods
        public toolDelete()
        {
            Cursor cur = new Cursor(WorkSystem.Properties.Resources.Delete.GetHicon());
            base.ToolCursor = cur;
            
        }

        public override void OnMouseDown(WorkArea WA, MouseEventArgs e)
        {
            Cursor.Current = ToolCursor;

            // No grid snap here, so the hit test uses the exact clicked point.
            PointF tempPt = WA.ScreenPtToDataPt(new PointF(e.X, e.Y), false);

            if (WA.AppName == AppType.BlockDesigner)
            {
                //1. Remove it in Fill color list
                int idx = WA.BlockContains(tempPt);

                int undoId = WA.BlockPaintUndoManager.GetNewUndoID();

                if (idx >= 0)
                {
                    // The undo entry is recorded before the color is overwritten; an undo ID is
                    // drawn even when the click hits no block.
                    UndoObject undoObj = new UndoObject(WA.GraphicsData.BlockFillList[idx], OPType.BlockUpdate, undoId);
                    WA.BlockPaintUndoManager.AddUndoObject(undoObj);

                    WA.GraphicsData.BlockFillList[idx].PaintColor = Color.Transparent;
                    WA.Refresh();
                    WA.GraphicsData.DataIsChanged = true;
                }
            }
        }

        public override void OnMouseUp(WorkArea WA, MouseEventArgs e)
        {
            Cursor.Current = ToolCursor;
        }
    }
}
