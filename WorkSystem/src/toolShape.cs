/*
 * Places the library shape held in WA.SelLibShape. While the mouse moves, a preview rectangle of
 * the shape's size follows the snapped cursor. A left click moves the shape to that point, adds it
 * as a selected object logged as OPType.New for undo, and switches back to the Pointer tool, so
 * each use places exactly one shape. Errors on click are shown in a message box, and errors on
 * move are ignored.
 */
namespace WorkSystem
{
    using CommonLib;
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    internal class toolShape : Tools
    {
        public toolShape(Cursor UDCursor)
        {
            try
            {
                // The try/catch falls back to the cross cursor if the assignment throws.
                base.ToolCursor = UDCursor;
            }
            catch
            {
                base.ToolCursor = Cursors.Cross;
            }
        }

        public override void OnMouseDown(WorkArea WA, MouseEventArgs e)
        {
            try
            {
                if (e.Button == MouseButtons.Left)      //for any graphic Library object
                {
                    // Clearing the selection first leaves the new shape as the only selected
                    // object.
                    WA.GraphicsData.UnselectAll();
                    System.Drawing.PointF tempPt = WA.ScreenPtToDataPt(new System.Drawing.PointF(e.X, e.Y), WA.GridSnap);    //snap

                    //begin to track the selection window
                    WA.bDrawGroupSelect = false;

                    // Turning off bDrawGroupSelect just above hides the move preview before the
                    // shape is placed.
                    WA.SelLibShape.Move(tempPt.X, tempPt.Y);

                    // newShape refers to the same object as WA.SelLibShape, so the library
                    // selection object itself is what gets added and selected.
                    GraphicShape newShape = WA.SelLibShape;
                    // The check matches only the exact runtime type name shapeGroup.
                    if (newShape.GetType().Name == "shapeGroup")    //for a group at 2/21/2018
                    {
                        shapeGroup shapeGrp = (shapeGroup)WA.SelLibShape;
                        // The group's ID is saved before AddNewObject, so UpdateGroupDataID
                        // receives both the ID before and the ID after adding.
                        int oldGroupId = shapeGrp.ID;

                        AddNewObject(WA, shapeGrp);

                        shapeGrp.UpdateGroupDataID(oldGroupId, shapeGrp.ID, shapeGrp);  //3/7/2018
                    }
                    else
                    {
                        AddNewObject(WA, WA.SelLibShape);
                    }

                    newShape.Selected = true;

                    int undoId = WA.GraphicsData.GetNewUndoID();
                    WA.GraphicsData.AddToUndoBuffer(newShape, OPType.New, undoId, -1, 0);

                    // Switching to Pointer ends this tool after a single placement.
                    WA.ActiveTool = DrawToolType.Pointer;
                    WA.Refresh();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error : " + ex.Message.ToString(), "Import Image");
            }
        }

        public override void OnMouseMove(WorkArea WA, MouseEventArgs e)
        {
            try
            {
                //begin to track the selection window
                PointF tempPt = WA.ScreenPtToDataPt((PointF)e.Location, WA.GridSnap);

                WA.bDrawGroupSelect = true;

                // The preview rectangle starts at the snapped cursor and takes the library shape's
                // size, drawn while bDrawGroupSelect is true.
                WA.SelectedRectangle = new RectangleF(tempPt, WA.SelLibShape.SizeRectangle.Size);
                WA.Refresh();
            }
            catch
            {
            }
        }

        public override void OnMouseUp(WorkArea WA, MouseEventArgs e)
        {
        }
    }
}
