/*
 * A click-by-click polyline tool for shapeMotifLines. newMotifLines carries the shape in progress
 * across events. The first left click resumes an existing shape from GraphicsData or creates a new
 * one, and each later click records an undo entry and appends a point. The shape's last point
 * trails the cursor in OnMouseMove. A right click either drops the last fixed point, when bUndoPt
 * is set, or finishes the shape; a double click also finishes it. CreateCompletely ends drawing
 * and clears newMotifLines so the next click starts over.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Media;
using System.Windows.Forms;
using CommonLib;

namespace WorkSystem
{
    class toolMotifLines : Tools
    {
        /// <summary>
        /// The shape being drawn, or null when no drawing is in progress.
        /// </summary>
        private shapeMotifLines newMotifLines;

        public toolMotifLines()
        { this.ToolCursor = Cursors.Cross; }

        public override void OnMouseDown(WorkArea WA, MouseEventArgs e)
        {
            // Any exception during a click is swallowed, leaving the state as far as it got.
            try
            {
                // 마우스 우측버튼 클릭 : pts object: close
                if (e.Button == MouseButtons.Right)
                {
                    if (bUndoPt)
                    {
                        if (newMotifLines != null && newMotifLines.PointCount > 2)
                        {
                            // Removes the point just before the trailing cursor point, only while
                            // more than two points exist.
                            newMotifLines.RemovePointRange(newMotifLines.PointCount - 2, 1);

                            WA.BuildPointsData();

                            WA.UpdateMotifPreview();

                            WA.Refresh();
                        }
                    }
                    else
                    {
                        if (newMotifLines == null) return;

                        CreateCompletely(WA);
                    }
                }
                else
                {
                    PointF ptCurrent = WA.ScreenPtToDataPt(e.Location, WA.GridSnap);

                    // ctrl press............ horizontal, vertical line
                    if (newMotifLines != null && (Control.ModifierKeys == Keys.Control))
                    {
                        // Constrains the click to horizontal or vertical relative to the last
                        // fixed point, at index PointCount - 2.
                        newMotifLines.GetHVPoint(newMotifLines.PointCount - 2, ref ptCurrent);
                    }


                    #region New Line crated or New Point create
                    if (newMotifLines == null)
                    {
                        // 기존에 그려진 Figure가 있으면 else
                        newMotifLines = WA.GraphicsData.GetExistMotifLines(true);

                        if (newMotifLines == null)
                        {
                            // A new shape is created from the clicked point and a point one unit
                            // away, selected, given the work area's display flags, and added.
                            newMotifLines = new shapeMotifLines(ptCurrent.X, ptCurrent.Y, ptCurrent.X + 1, ptCurrent.Y + 1);
                            newMotifLines.Selected = true;

                            newMotifLines.bShowNeedle = WA.bShowNeedle;
                            newMotifLines.bShowIdx = WA.bShowIndex;
                            newMotifLines.bShowData = WA.bShowData;
                            newMotifLines.bShowOverlap = WA.bShowOverlap;

                            // Object의 Tag 에 Overlap Color Index 입력 
                            WA.SetObjectOverlapColor(newMotifLines);

                            AddNewObject(WA, newMotifLines);
                        }
                        else
                        { 
                            // When resuming, the shape's last point is duplicated so the copy can
                            // follow the cursor as the new trailing point.
                            PointF firstPt = new PointF();
                            newMotifLines.GetLastPoint(ref firstPt);
                            newMotifLines.AddPoint(firstPt);
                        }

                        WA.GraphicsData.SetIndexVisible(WA.bShowIndex);
                        WA.GraphicsData.SetDataVisible(WA.bShowData);

                        // pts tool -> basic tool changing Control Key
                        WA.bMultiPointsTool = true;
                    }
                    else
                    {
                        // Show Figure when multi-tool is drawing
                        newMotifLines.Selected = true;

                        int newID = WA.GraphicsData.GetNewUndoID();

                        // Above two points, the click is recorded as an added point at index
                        // PointCount - 1; otherwise the shape's creation is recorded. The undo
                        // entry and preview update happen before AddPoint.
                        if (newMotifLines.PointCount > 2)
                        {
                            clsStitchPoint pt = new clsStitchPoint(ptCurrent);
                            List<clsStitchPoint> points = new List<clsStitchPoint>();
                            points.Add(pt);


                            int ptIdx = newMotifLines.PointCount - 1;

                            WA.GraphicsData.AddToUndoBuffer_DeleteOrAddPoint(newMotifLines, OPType.AddPt, newID, ptIdx, points);
                        }
                        else
                        {
                            // Add to Undo history
                            WA.GraphicsData.AddToUndoBuffer(newMotifLines, OPType.New, newID, -1, 0);
                        }

                        WA.BuildPointsData();
                        WA.UpdateMotifPreview();
                        newMotifLines.AddPoint(ptCurrent);
                    }
                    #endregion
                }
            }
            catch
            { }
        }

        public override void OnMouseMove(WorkArea WA, MouseEventArgs e)
        {
            if (newMotifLines == null) return;

            PointF ptCurrent = WA.ScreenPtToDataPt(new PointF(e.X, e.Y), WA.GridSnap);
            if (Control.ModifierKeys == Keys.Control)
            {
                // ctrl press............ horizontal, vertical line

                newMotifLines.GetHVPoint(newMotifLines.PointCount - 2, ref ptCurrent);
            }

            // Moves the trailing point, addressed as PointCount, to the cursor.
            newMotifLines.RelocateHandlePoint(ptCurrent, newMotifLines.PointCount);

            WA.Refresh();
        }

        public override void OnMouseUp(WorkArea WA, MouseEventArgs e)
        { }

        /// <summary>
        /// The second click of a double click has already gone through OnMouseDown. The last two
        /// points and the most recent undo entry are removed before finishing.
        /// </summary>
        public override void OnMouseDoubleClick(WorkArea WA, MouseEventArgs e)
        {
            if (newMotifLines == null)
                return;

            // 마지막 포인트를 꼭지점에 만들지 않고 다시 시작합니다(pts lock 기능 사용시)
            newMotifLines.RemovePointRange(newMotifLines.PointCount - 2, 2);

            WA.GraphicsData.RemoveLastUndoObject(1);

            CreateCompletely(WA);
        }
        #region Utilities
        /// <summary>
        /// A shape with enough points is finished: its size data is recomputed, it stays selected
        /// and the point data is rebuilt. Otherwise the first entry of the design list is removed.
        /// newMotifLines is reset either way.
        /// </summary>
        private void CreateCompletely(WorkArea WA)
        { 
            // finish tool movement. add data
            if (newMotifLines.IsPointsAvailable())	// pts = 2 is okay!
            {
                WA.bMultiPointsTool = false;

                newMotifLines.NewSizeData();
                newMotifLines.Selected = true;
                WA.BuildPointsData();
            }
            else
            {
                WA.GraphicsData.RemoveDesignListAt(0);
            }

            newMotifLines = null;

            WA.Refresh();
        }
        #endregion
    }
}
