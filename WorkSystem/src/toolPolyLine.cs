/*
 * Builds a shapePolyline from mouse input. The first left click creates a two-point shape whose
 * last point then follows the mouse as a rubber-band point, and each later left click appends a
 * new trailing point. A right click either drops the last fixed vertex (bUndoPt) or finishes
 * drawing, and a double click trims the tail and finishes. CreateCompletely checks the points,
 * closes the shape if requested, records undo or discards the shape, and resets the tool.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using CommonLib;

namespace WorkSystem
{
    internal class toolPolyLine : Tools
    {
        private shapePolyline newPolyline;
        /// <summary>
        /// _drawing is true between the first click and finishing; _bClose asks for a closed shape
        /// that needs at least three points.
        /// </summary>
        private bool _drawing, _bClose;

        public toolPolyLine()
        {
            ToolCursor = Cursors.Cross;
        }
        public toolPolyLine(bool bUndoPt)
        {
            ToolCursor = Cursors.Cross;
            this.bUndoPt = bUndoPt;
        }
        public toolPolyLine(bool bUndoPt, bool bClose)
        {
            ToolCursor = Cursors.Cross;
            this.bUndoPt = bUndoPt;
            _bClose = bClose;
        }

        public override void OnMouseDown(WorkArea WA, MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                if (bUndoPt)
                {
                    if (newPolyline != null)
                    {
                        // Removes the vertex just before the rubber-band point. With two or fewer
                        // points, the whole shape is removed and drawing ends.
                        if (newPolyline.PointCount > 2)
                            newPolyline.RemovePointRange((newPolyline.PointCount - 2), 1);
                        else
                        {
                            WA.GraphicsData.RemoveDesignListObject(newPolyline);
                            newPolyline.Dispose();
                            newPolyline = null;
                            _drawing = false;
                            WA.bMultiPointsTool = false;
                        }
                        WA.Refresh();
                    }
                }
                else
                {
					if (newPolyline == null)
						return;
					// A closed shape needs three points; leaving bDone false keeps the tool
					// active.
					if (_bClose && newPolyline.PointCount < 3)
					{
						bDone = false;
						return;
					}
					CreateCompletely(WA);
                }
            }
            else
            {
                PointF Pt = WA.ScreenPtToDataPt(new PointF((float)e.X, (float)e.Y), WA.GridSnap);

                if (_drawing == false)
                {
                    // The second point, one unit away, becomes the rubber-band point that
                    // OnMouseMove drags.
                    newPolyline = new shapePolyline(Pt.X, Pt.Y, (Pt.X + 1), (Pt.Y + 1), WA.PenColor, WA.LineWidth, WA.ClosePath);
                    AddNewObject(WA, newPolyline);
                    _drawing = true;
                    WA.bMultiPointsTool = true;
                }
                else
                {
                    // With Ctrl held, GetHVPoint adjusts the point relative to the last fixed
                    // vertex.
                    if (Control.ModifierKeys == Keys.Control)
                        newPolyline.GetHVPoint((newPolyline.PointCount - 2), ref Pt);
                    newPolyline.AddPoint(Pt);
                }
            }
        }

        public override void OnMouseMove(WorkArea WA, MouseEventArgs e)
        {
            if (newPolyline == null)
                return;
            PointF Pt = WA.ScreenPtToDataPt(new PointF((float)e.X, (float)e.Y), WA.GridSnap);
            if (Control.ModifierKeys == Keys.Control)
                newPolyline.GetHVPoint((newPolyline.PointCount - 2), ref Pt);
            // Handles are 1-based, so handle PointCount is the trailing rubber-band point.
            newPolyline.RelocateHandlePoint(Pt, newPolyline.PointCount);
            WA.Refresh();
        }

        public override void OnMouseDoubleClick(WorkArea WA, MouseEventArgs e)
        {
            if (newPolyline == null)
                return;
            // Each left click appends at the rubber-band position, so the tail holds coincident
            // points. Dropping two removes the rubber-band point and the extra one left by the
            // double click.
            newPolyline.RemovePointRange((newPolyline.PointCount - 2), 2);
			if (_bClose && newPolyline.PointCount < 3)
			{
				bDone = false;
				return;
			}
			CreateCompletely(WA);
        }

        public override void OnMouseUp(WorkArea WA, MouseEventArgs e)
        {
        }

        private void CreateCompletely(WorkArea WA)
        {
			if (newPolyline.IsPointsAvailable())
			{
				if (_bClose)
				{
					newPolyline.ClosePath = true;
					// On a closed shape, MarkDesigner also appends a copy of the first point, so
					// the stored points end where they began.
					if (WA.AppName == AppType.MarkDesigner)
					{
						List<PointF> PtList = newPolyline.GetPointList(false);
						newPolyline.AddPoint(new PointF(PtList[0].X, PtList[0].Y));
					}
				}
				newPolyline.NewSizeData();
				newPolyline.Selected = true;
				if (WA.AppName == AppType.MarkDesigner)
					newPolyline.CanRotate = false;
				int NewID = WA.GraphicsData.GetNewUndoID();
				// Only a valid shape is recorded in the undo buffer, as a New operation under a
				// fresh ID.
				WA.GraphicsData.AddToUndoBuffer(newPolyline, OPType.New, NewID, -1, 0);
			}
			else
			{
				// For points that fail IsPointsAvailable, the design-list entry at index 0 is
				// removed.
				WA.GraphicsData.RemoveDesignListAt(0);
			}
			// The tool is reset in every case, so the next left click starts a new polyline.
			_drawing = false;
			newPolyline = null;
			bDone = true;
			WA.bMultiPointsTool = false;
			WA.UpdateRelatedData();
			WA.Refresh();
        }
    }
}
