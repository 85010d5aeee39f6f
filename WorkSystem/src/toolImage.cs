/*
 * Previews and places an imported image. Each mouse move converts the cursor to a grid-snapped
 * data point and moves the work area's selected rectangle there. A left click loads the image file
 * the work area names at the same kind of snapped point. It then ends the preview and switches
 * back to the pointer tool.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace WorkSystem
{
    class toolImage : Tools
    {
        public toolImage(Cursor UDCursor) : base()
        {
            try
            {
                ToolCursor = UDCursor;
            }
            catch
            {
                // Reached only if assigning the given cursor throws; the cross cursor is used
                // instead.
                ToolCursor = Cursors.Cross;
            }
        }

        // draw selected shape
        public override void OnMouseDown(WorkArea WA, MouseEventArgs e)
        {
            try
            {
                if (e.Button == MouseButtons.Left)
                {
                    var mousePoint = WA.ScreenPtToDataPt(new PointF(e.X, e.Y), WA.GridSnap);
                    // Uses the same snapped conversion that OnMouseMove gives the preview
                    // rectangle's corner.
                    WA.LoadImage(WA.ImageFileName, CommonLib.ImageHandler.ImageProcessType.Masked, 50, 100, 50, true, mousePoint);
                        
                    // Clearing the preview flags and returning to the pointer tool ends placement
                    // after a single click.
                    WA.bDrawGroupSelect = false;
                    WA.bImageBuffer = false;
                    WA.ActiveTool = DrawToolType.Pointer;
                    WA.Refresh();
                }
            }
            catch (Exception e1)
            {
                MessageBox.Show("Error : " + e1.Message.ToString(), "Import Image");
            }
        }

        // draw selected shape
        public override void OnMouseMove(WorkArea WA, MouseEventArgs e)
        {
            try
            {
                // update group
                PointF point = WA.ScreenPtToDataPt(e.Location, WA.GridSnap);
                WA.bDrawGroupSelect = true;
                // Only the location follows the mouse; the preview keeps whatever size the
                // rectangle already had.
                WA.SelectedRectangle = new RectangleF(point, WA.SelectedRectangle.Size);
                WA.Refresh();
            }
            catch { }
        }      
    }
}
