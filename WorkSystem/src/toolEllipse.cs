/*
 * Mouse tool for drawing ellipses: moving the mouse shows a box preview, and releasing the left
 * button adds a new ellipse to the work area and records it in the undo buffer. A drag shorter
 * than a small distance in either direction produces an ellipse from the click point alone. With
 * only Shift held, the box is forced square.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using CommonLib;
using static System.Math;

namespace WorkSystem
{
    /// <summary>
    /// Tool class for drawing an ellipse.
    /// </summary>
    internal class toolEllipse : toolRectangle
    {
        /// <summary>
        /// Constructor (setting the mouse cursor).
        /// </summary>
        public toolEllipse()
        {
            ToolCursor = Cursors.Cross;
        }

        /// <summary>
        /// Invokes when mouse is moved.
        /// </summary>
        /// <param name="WA">Work Area</param>
        /// <param name="e">Event Arguments</param>
        public override void OnMouseMove(WorkArea WA, MouseEventArgs e)
        {
            // Screen position converted to data coordinates, snapped to the grid when grid snap is
            // on.
            PointF newPt = WA.ScreenPtToDataPt(new PointF(e.X, e.Y), WA.GridSnap);

            List<PointF> tempPoints = new List<PointF>();

            if (bMouseDown == true)
            {
                // Shift alone (not with other modifiers) sets the height equal to the width,
                // taking its sign from the drag's vertical direction: from (0, 0), a mouse at (10,
                // -3) gives Y -10 and one at (10, 3) gives Y 10.
                if (Control.ModifierKeys == Keys.Shift)
                {
                    if ((newPt.X - MouseDownPt.X < 0) ^ (newPt.Y - MouseDownPt.Y < 0))
                    {
                        newPt.Y = MouseDownPt.Y - (newPt.X - MouseDownPt.X);
                    }
                    else
                    {
                        newPt.Y = MouseDownPt.Y + (newPt.X - MouseDownPt.X);
                    }
                }

                // The four box corners, starting at the press point, are handed over as an ellipse
                // preview.
                tempPoints.Add(new PointF(MouseDownPt.X, MouseDownPt.Y));
                tempPoints.Add(new PointF(newPt.X, MouseDownPt.Y));
                tempPoints.Add(new PointF(newPt.X, newPt.Y));
                tempPoints.Add(new PointF(MouseDownPt.X, newPt.Y));
            }
            else
            {
                // Before a press, a 60-unit preview box is shown with the cursor at the corner of
                // largest X and Y.
                tempPoints.Add(new PointF(newPt.X - 60, newPt.Y - 60));
                tempPoints.Add(new PointF(newPt.X, newPt.Y - 60));
                tempPoints.Add(new PointF(newPt.X, newPt.Y));
                tempPoints.Add(new PointF(newPt.X - 60, newPt.Y));
            }
            WA.SetActivePointList(tempPoints, ZH_StitchGlobal.VectorPathType.vpEllipse, false);
            WA.Refresh();
        }

        /// <summary>
        /// Invokes when mouse up.
        /// </summary>
        /// <param name="WA">Work Area</param>
        /// <param name="e">Event Arguments</param>
        public override void OnMouseUp(WorkArea WA, MouseEventArgs e)
        {
            // Only the left button creates a shape; other buttons leave bMouseDown unchanged.
            if (e.Button == MouseButtons.Left)
            {
                PointF newPt = WA.ScreenPtToDataPt(new PointF(e.X, e.Y), WA.GridSnap);

                //---Create Ellipse
                shapeEllipse newEllipse = new shapeEllipse(newPt.X, newPt.Y, WA.PenColor, WA.FillColor, WA.DrawFilled, WA.LineWidth);

                //---Check if dragging an ellipse
                float minDist = 5 / WA.RealScaleX;
                // A drag counts only when both X and Y moved more than 5 divided by RealScaleX;
                // with RealScaleX 2 that is 2.5 units. Otherwise the click-point ellipse made just
                // above is kept.
                if (bMouseDown && Abs(newPt.X - MouseDownPt.X) > minDist && Abs(newPt.Y - MouseDownPt.Y) > minDist)
                {
                    if (Control.ModifierKeys == Keys.Shift)
                    {
                        if ((newPt.X - MouseDownPt.X < 0) ^ (newPt.Y - MouseDownPt.Y < 0))
                        {
                            newPt.Y = MouseDownPt.Y - (newPt.X - MouseDownPt.X);
                        }
                        else
                        {
                            newPt.Y = MouseDownPt.Y + (newPt.X - MouseDownPt.X);
                        } 
                    }

                    // Width and height are signed offsets from the press point, so dragging left
                    // or up passes negative values.
                    newEllipse = new shapeEllipse(MouseDownPt.X, MouseDownPt.Y, newPt.X - MouseDownPt.X, newPt.Y - MouseDownPt.Y, WA.PenColor, WA.FillColor, WA.DrawFilled, WA.LineWidth);
                }

                // The new ellipse is added and then recorded as a New operation under a fresh undo
                // ID.
                AddNewObject(WA, newEllipse);
                int newUndoID = WA.GraphicsData.GetNewUndoID();
                WA.GraphicsData.AddToUndoBuffer(newEllipse, OPType.New, newUndoID, -1, 0);

                bMouseDown = false;
            }
        }
    }
}
