/*
 * A line-drawing tool for a WorkArea: a left press at the snapped data point adds a short
 * shapeLine, a left drag moves its SE handle to follow the cursor, and release finalizes its size
 * data and records it in the undo buffer as a new object. Move and release act on the design
 * object at position 0, so they rely on the press having placed the line there.
 */
using System.Drawing;
using System.Windows.Forms;

namespace WorkSystem
{
    class toolLine:Tools
    {
        public toolLine(): base()
        {
            ToolCursor = Cursors.Cross;
        }
        public override void OnMouseDown(WorkArea WA, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                PointF pt = WA.ScreenPtToDataPt(new PointF(e.X, e.Y), WA.GridSnap);
                // The line starts 3 data units right of and below the press point, e.g. (10,10) to
                // (13,13), until the first move relocates that end.
                shapeLine NewObj = new shapeLine(pt.X, pt.Y, pt.X + 3, pt.Y + 3, WA.PenColor, WA.LineWidth);

                AddNewObject(WA, NewObj);
            }
            
        }
        public override void OnMouseMove (WorkArea WA, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                PointF pt = WA.ScreenPtToDataPt(new PointF(e.X, e.Y), WA.GridSnap);
                GraphicShape CurObj = WA.GraphicsData.GetDesignObject(0);  //current drawing object is always at the position 0
                if (CurObj is null == false)
                {
                    if (Control.ModifierKeys == Keys.Control)
                    {
                        // With Control held, the cursor point is passed by ref to GetHVPoint
                        // relative to handle 0 and may be adjusted before the handle moves.
                        CurObj.GetHVPoint(0, ref pt);
                    }

                    CurObj.RelocateHandlePoint(pt, ResizeHandle.handleSE);
                    WA.Refresh();
                }
            }
        }
        public override void OnMouseUp(WorkArea WA, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // The stretched line gets its final size box, then its undo entry.
                GraphicShape CurObj = WA.GraphicsData.GetDesignObject(0);
                if (CurObj is null == false)
                {
                    CurObj.NewSizeData();
                    int iNewUndoID = WA.GraphicsData.GetNewUndoID();
                    WA.GraphicsData.AddToUndoBuffer(CurObj, OPType.New, iNewUndoID, -1, 0);
                }
            }
        }
    }
}
