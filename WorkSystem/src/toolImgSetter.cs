/*
 * Places the selected jigsaw item, a fabric or sashing, into the board cell under a click. The
 * clone is given the cell's indices, selected, cleared of flips and rotation, stored in the board,
 * and the board is marked changed. The cell's previous item is logged to the undo buffer first.
 * Nothing changes when no item is selected, when the click falls off the board (negative cell
 * coordinates), when the quilt is locked (a warning is shown), or when the cell already holds an
 * item that EqualsToName the new one.
 */
namespace WorkSystem
{
    using CommonLib;
    using System.Drawing;
    using System.Windows.Forms;

    internal class toolImgSetter : Tools
    {
        // Methods
        public toolImgSetter()
        {
            Cursor cur = new Cursor(WorkSystem.Properties.Resources.Fabric.GetHicon());
            base.ToolCursor = cur;
        }

        public override void OnMouseDown(WorkArea WA, MouseEventArgs e)
        {
            Cursor.Current = ToolCursor;

            PointF tPt = WA.ScreenPtToDataPt(new PointF(e.X, e.Y), false);

            Point pt = WA.GetBoardLocation(tPt);

            //Jigsaw board for Fabric or Sashing
            if (WA.GraphicsData.JigsawBoard.SelJigsawItem != null)
            {
                clsJigsawItem jigsawItem = WA.GraphicsData.JigsawBoard.SelJigsawItem.Clone();
                clsJigsawItem origItem = null;
                if (pt.X >= 0 && pt.Y >= 0)
                {
                    // Negative cell coordinates are treated as off the board, so the array is read
                    // only for a valid cell.
                    origItem = WA.GraphicsData.JigsawBoard.Board[pt.X, pt.Y];
                }
                //If Quilt is locked, stop here!
                if (WA.QuiltLocked)
                {
                    // The lock check runs before any change to the board or the undo buffer.
                    MessageBox.Show("Quilt Locked", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                //Setup Fabric or Sahsing
                if (pt.X >= 0 && pt.Y >= 0 && (origItem == null || origItem.EqualsToName(jigsawItem) == false))
                {
                    int undoId = WA.GraphicsData.GetNewUndoID();

                    // The old item, which is null for an empty cell, is logged with its cell
                    // position under a new undo ID before the cell is overwritten.
                    WA.GraphicsData.AddToUndoBuffer_UpdateJisawItem(origItem, undoId, pt.X, pt.Y);

                    // Deselects every other item so the newly placed one is the only selection.
                    WA.GraphicsData.JigsawBoard.SelectNone();
                    jigsawItem.XIdx = pt.X;
                    jigsawItem.YIdx = pt.Y;
                    //Select this new item
                    jigsawItem.bSelect = true;
                    //No flip and rotate
                    jigsawItem.bHFlip = false; jigsawItem.bVFlip = false; jigsawItem.RotateDegree = 0;

                    WA.GraphicsData.JigsawBoard.Board[pt.X, pt.Y] = jigsawItem;
                    WA.GraphicsData.JigsawBoard.IsChanged = true;

                    WA.Refresh();
                }
            }

        }

        public override void OnMouseUp(WorkArea WA, MouseEventArgs e)
        {
            Cursor.Current = ToolCursor;
        }

    }
}
