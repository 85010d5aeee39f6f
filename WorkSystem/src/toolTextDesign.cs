/*
 * Places a text design shape where the mouse is released. The click point is converted to
 * grid-snapped data coordinates. A shape is built with position code 3 in monogram mode or 1
 * otherwise. It is kept and recorded for undo only if its design data is created; otherwise it is
 * disposed.
 */
using System.Drawing;
using System.Windows.Forms;

namespace WorkSystem
{
    class toolTextDesign  : Tools
    {
        bool _bMonogram;

        public toolTextDesign(bool bMonogram, Cursor UDCursor)
        {
            _bMonogram = bMonogram;
            try
            {
                // If assigning the supplied cursor throws, the tool falls back to the I-beam
                // cursor.
                ToolCursor = UDCursor;
            }
            catch
            {
                ToolCursor = Cursors.IBeam;
            }
        }

        public override void OnMouseUp(WorkArea WA, MouseEventArgs e)
        {
            PointF ptEnd = WA.ScreenPtToDataPt(new PointF(e.X, e.Y), WA.GridSnap);
            shapeTextDesign tm;
            short textPosition = 1;
            bool bCreated = false;

            if (_bMonogram)
            {
                textPosition = 3;
                bCreated = WA.BuildTextManagerObject(ptEnd, textPosition, out tm);
            }
            else
            {
                bCreated = WA.BuildTextManagerObject(ptEnd, textPosition, out tm);
            }

            if (bCreated && textPosition > 0)
            {
                if( WA.CreateTextDesignData(tm))
                {
                    // The shape is added to the work area before its size data is computed and it
                    // is selected, then recorded as a new object under a fresh undo ID.
                    AddNewObject(WA, tm);
                    tm.NewSizeData();
                    tm.Selected = true;

                    //adds to undo buffer
                    var UndoID1 = WA.GraphicsData.GetNewUndoID();
                    WA.GraphicsData.AddToUndoBuffer(tm, OPType.New, UndoID1, -1, 0);
                    WA.Refresh();
                }
                else
                {
                    // When design data creation fails, the built shape is released here instead of
                    // being added.
                    tm.Dispose();
                }
            }
        }
    }
}
