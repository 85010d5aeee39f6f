/*
 * Acts as an eyedropper. In QuiltTool, clicking a filled board cell makes its jigsaw item the
 * board's PickJigsawItem, while empty cells and off-board clicks are ignored. In BlockDesigner,
 * clicking a fill block copies its PaintColor into the left or right paint color, by mouse button,
 * and then calls SetControlStatus. In other apps, a click only sets the cursor.
 */
namespace WorkSystem
{
    using CommonLib;
    using System.Drawing;
    using System.Windows.Forms;

    internal class toolPicker : Tools
    {
        // Methods
        public toolPicker()
        {
            Cursor cur = new Cursor(WorkSystem.Properties.Resources.Picker.GetHicon());
            base.ToolCursor = cur;
        }

        public override void OnMouseDown(WorkArea WA, MouseEventArgs e)
        {
            Cursor.Current = ToolCursor;

            PointF tPt = WA.ScreenPtToDataPt(new PointF(e.X, e.Y), false);

            if (WA.AppName == AppType.QuiltTool)
            {
                Point pt = WA.GetBoardLocation(tPt);
                // Negative cell coordinates mean the click is off the board.
                if (pt.X < 0 || pt.Y < 0) return;
                clsJigsawItem jItem = WA.GraphicsData.JigsawBoard.Board[pt.X, pt.Y];
                if (jItem != null)
                {
                    WA.GraphicsData.JigsawBoard.PickJigsawItem = jItem;
                }
            }
            else if (WA.AppName == AppType.BlockDesigner)
            {
                int idx = WA.BlockContains(tPt);
                if (idx >= 0)
                {
                    Color tColor = WA.GraphicsData.BlockFillList[idx].PaintColor;
                    if (e.Button == MouseButtons.Left)
                    {
                        WA.PaintLeftColor = tColor;
                    }
                    else if (e.Button == MouseButtons.Right)
                    {
                        WA.PaintRightColor = tColor;
                    }

                    // Runs whenever a block is hit, even for a button that changed neither color.
                    WA.SetControlStatus();
                }
            }
        }

        public override void OnMouseUp(WorkArea WA, MouseEventArgs e)
        {
            Cursor.Current = ToolCursor;
        }

    }
}
