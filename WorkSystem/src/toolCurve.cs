/*
 * Builds a shapeCurve point by point, keeping the points inside the shape itself. The first click
 * creates the curve with a start point and a second point 1 unit away, later clicks call AddPoint,
 * and mouse moves relocate a handle to the cursor. A right click either removes a point or
 * finishes the curve, depending on bUndoPt. A double click drops two points and finishes.
 * CreateCompletely either removes the design-list entry at index 0 or records the curve for undo,
 * then resets the drawing state.
 */
using static CommonLib.ZH_StitchGlobal;
using System.Drawing;


namespace WorkSystem
{
    class toolCurve:Tools
    {
        shapeCurve newCurve;

        bool _drawing = false;

        public toolCurve()
        {
            ToolCursor = System.Windows.Forms.Cursors.Cross;
        }

        public toolCurve(bool bUndoPt)
        {
            ToolCursor = System.Windows.Forms.Cursors.Cross;
            this.bUndoPt = bUndoPt;
        }

        public override void OnMouseDown(WorkArea WA, System.Windows.Forms.MouseEventArgs e)
        {
            if(e.Button== System.Windows.Forms.MouseButtons.Right)
            {
                if (bUndoPt)//每点操作
                {
                    if (newCurve != null)
                    {
                        if (newCurve.PointCount > 2)
                        {
                            // Drops the point before the one that tracks the mouse, which is the
                            // last clicked point.
                            newCurve.RemovePointRange(newCurve.PointCount - 2, 1);
                        }
                        else
                        {
                            // With two or fewer points left, the whole unfinished curve is removed
                            // instead.
                            WA.GraphicsData.RemoveDesignListObject(newCurve);
                            newCurve.Dispose();
                            newCurve = null;

                            _drawing = false;
                            WA.bMultiPointsTool = false;
                        }

                        WA.Refresh();
                    }
                }
                else//非每点操作
                {
                     if (newCurve != null)
                     {
                        CreateCompletely(WA);
                     }
                }
                return;
            }

            PointF scrPt = new PointF(e.X, e.Y);
            PointF PtF = WA.ScreenPtToDataPt(scrPt, WA.GridSnap);
            if (!_drawing)
            {
                // The curve closes according to WA.ClosePath at the moment it is created.
                newCurve = new shapeCurve(PtF.X, PtF.Y, PtF.X + 1, PtF.Y + 1, WA.PenColor, WA.LineWidth, WA.ClosePath);
                AddNewObject(WA, newCurve);
                _drawing = true;
                WA.bMultiPointsTool = true;
            }
            else
            {
                newCurve.AddPoint(PtF);
            }
        }

        public override void OnMouseMove(WorkArea WA, System.Windows.Forms.MouseEventArgs e)
        {
            if (newCurve == null)
                return;
            PointF tempPt = new PointF(e.X, e.Y);
            PointF pt = WA.ScreenPtToDataPt(tempPt, WA.GridSnap);
            // Passes PointCount as the handle index, so the handle at that index follows the
            // cursor on every move.
            newCurve.RelocateHandlePoint(pt, newCurve.PointCount);
            WA.Refresh();
        }

        public override void OnMouseDoubleClick(WorkArea WA, System.Windows.Forms.MouseEventArgs e)
        {
            if (newCurve == null)
                return;
            // The clicks of a double click also add points through OnMouseDown; the last two are
            // removed before finishing.
            newCurve.RemovePointRange(newCurve.PointCount - 2, 2);
            CreateCompletely(WA);
        }

        public override void OnMouseUp(WorkArea WA, System.Windows.Forms.MouseEventArgs e)
        {

        }

        void CreateCompletely(WorkArea WA)
        {
            // When IsPointsAvailable reports false, the entry at index 0 of the design list is
            // removed and nothing is recorded for undo.
            if (newCurve.IsPointsAvailable() == false)
            {
                WA.GraphicsData.RemoveDesignListAt(0);
            }
            else
            {
                // Size data is refreshed before the curve is selected and stored in the undo
                // buffer.
                newCurve.NewSizeData();

                newCurve.Selected = true;
                //end of object creation， add to buffer
                int newID = WA.GraphicsData.GetNewUndoID();
                WA.GraphicsData.AddToUndoBuffer(newCurve, OPType.New, newID, -1, 0);
            }
            // Reset runs on both branches, so the next click always starts a new curve.
            _drawing = false;
            newCurve = null;
            WA.bMultiPointsTool = false;
            WA.Refresh();

        }
    }
}
