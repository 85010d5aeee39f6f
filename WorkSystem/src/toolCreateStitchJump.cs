/*
 * Builds one multi-point shape from clicks: a Bezier curve for block types 0 and 3, or a polyline
 * for types 1, 2 and 4. The first left click creates the shape with two points, and every later
 * click appends a point. The shape's last point is a trailing point that OnMouseMove keeps under
 * the cursor. A right click either steps back one point (when bUndoPt is set) or finishes the
 * shape, and a double click trims the trailing points before finishing. CreateCompletely finalizes
 * the shape, may swap it for a pattern block or a jump stitch depending on WA.AppName, and then
 * returns the tool to idle so the next click starts a new shape.
 */
namespace WorkSystem
{
    using CommonLib;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;

    internal class toolCreateStitchJump : Tools
    {
        // Fields
        private bool _drawing;
        private shapePolyline newPolyline;
        private shapeBezier newBezier;
        /// <summary>
        /// The last entry is always the cursor-tracking point, so placed knots are every entry but
        /// the last.
        /// </summary>
        private List<PointF> KnotList = new List<PointF>();   // can only be used for Bezier mode
        /// <summary>
        /// Selects the mode: 0 and 3 draw a Bezier, while 1, 2 and 4 draw a polyline; any other
        /// value creates nothing on left click.
        /// </summary>
        protected byte _blockType = 1;

        // Methods
        public toolCreateStitchJump(bool bUndoPt,int BlockType)
        {
            base.ToolCursor = Cursors.Cross;
            this.bUndoPt = bUndoPt;
            this._blockType = (byte)BlockType;
        }

        public override void OnMouseDown(WorkArea WA, MouseEventArgs e)
        {
            //clear up
            if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                // bUndoPt decides what a right click means: with it, the click removes the last
                // placed point, and without it, the click completes the shape.
                if (bUndoPt)
                {
                    //remove last selection point if have
                    if (_blockType == 0 || _blockType == 3)
                    {
                        if (this.newBezier != null)
                        {
                            if (this.KnotList.Count > 2)
                            {
                                // Removes the entry just before the trailing cursor point, that
                                // is, the last placed knot; e.g. [a, b, cursor] becomes [a,
                                // cursor].
                                this.KnotList.RemoveRange(KnotList.Count-2, 1);
                                this.newBezier.ResetKnotPoints(this.KnotList);
                            }
                            else
                            {
                                // With only the seed and cursor points left, the whole curve is
                                // dropped and the flags are reset, so the tool is idle again.
                                WA.GraphicsData.RemoveDesignListObject(newBezier);
                                KnotList.Clear();
                                this.newBezier.Dispose();
                                this.newBezier = null;
                                this._drawing = false;
                                WA.bMultiPointsTool = false;
                            }
                            WA.Refresh();
                        }
                    }
                    else if ((_blockType == 1 || _blockType == 2 || _blockType == 4) && (this.newPolyline != null))
                    {
                        if (this.newPolyline.PointCount > 2)
                        {
                            // Same step-back as the Bezier branch, by the same index arithmetic,
                            // applied to the polyline's points.
                            this.newPolyline.RemovePointRange((this.newPolyline.PointCount-2), 1);
                        }
                        else
                        {
                            // newPolyline is set to null here, so a later move or right click
                            // sees the tool as idle.
                            WA.GraphicsData.RemoveDesignListObject(this.newPolyline);
                            this.newPolyline.Dispose();
                            this.newPolyline = null;
                            this._drawing = false;
                            WA.bMultiPointsTool = false;
                        }
                        WA.Refresh();
                    }
                }
                else    //complete this tool
                {
                    if (_blockType == 0 || _blockType == 3)
                    {
                        // Completing with no shape started does nothing.
                        if (this.newBezier == null) return;
                    }
                    else if (_blockType == 1 || _blockType == 2 || _blockType == 4)
                    {
                        if (this.newPolyline == null) return;
                    }
                    this.CreateCompletely(WA);
                }
                return;
            }

            // Clicks are converted to data coordinates with grid snapping, so placed points land
            // on the grid when WA.GridSnap is on.
            PointF tempPt = WA.ScreenPtToDataPt(new PointF(e.X, e.Y), WA.GridSnap);

            if (this._drawing == false)   // first drawing point
            {
                if (_blockType == 0 || _blockType == 3)
                {
                    // KnotList is not cleared when a shape finishes, so it is reset here when the
                    // next one starts.
                    this.KnotList.Clear();
                    this.KnotList.Add(tempPt);
                    // The second knot is offset by 2 so the curve starts with two distinct points;
                    // OnMouseMove then drags this one.
                    this.KnotList.Add(new PointF(tempPt.X + 2, tempPt.Y+2));  //add a second point
                    this.newBezier = new shapeBezier();
                    this.newBezier.PenColor = WA.PenColor;
                    this.newBezier.ResetKnotPoints(KnotList);
                    AddNewObject(WA, this.newBezier);
                }
                else  if (_blockType == 1 || _blockType == 2 || _blockType == 4)
                {
                    // The polyline likewise starts with a seed point and a trailing point offset
                    // by 1 that follows the cursor.
                    this.newPolyline = new shapePolyline(tempPt.X, tempPt.Y, tempPt.X + 1, tempPt.Y + 1, System.Drawing.Color.Black, 1,false);
                    if (_blockType == 2)
                    {
                        // Only type 2 is drawn dashed, with LineStyle 3 and WorkArea.DashPattern2;
                        // in the Cross app, CreateCompletely turns this type into a jump stitch.
                        this.newPolyline.LineStyle = 3;
                        this.newPolyline.myDashPattern = WorkArea.DashPattern2; 
                    }
                    else
                    {
                        this.newPolyline.LineStyle = 0;
                    }
                    AddNewObject(WA, this.newPolyline);
                }
                this._drawing = true;
                WA.bMultiPointsTool = true;
            }
            else    // second and connectiong drawing points
            {
                if (_blockType == 0 || _blockType == 3)
                {
                    KnotList.Add(tempPt);
                    this.newBezier.ResetKnotPoints(KnotList);
                }
                else  if (_blockType == 1 || _blockType == 2 || _blockType == 4)
                {
                    //Ground Line -horizontal
                    if (Control.ModifierKeys == Keys.Control)
                    {
                        // Only when Ctrl is the sole modifier (exact equality), GetHVPoint adjusts
                        // tempPt by ref against the point at PointCount - 2 before it is added.
                        this.newPolyline.GetHVPoint((this.newPolyline.PointCount - 2), ref tempPt);
                    }
                    this.newPolyline.AddPoint(tempPt);
                }
                WA.Refresh();
            }

        }

        public override void OnMouseMove(WorkArea WA, MouseEventArgs e)
        {
            if (_blockType == 0 || _blockType == 3)
            {
                if (this.newBezier == null) return;
            }
            else if (_blockType == 1 || _blockType == 2 || _blockType == 4)
            {
                if (this.newPolyline == null) return;
            }

            PointF tempPt = WA.ScreenPtToDataPt(new PointF(e.X, e.Y), WA.GridSnap);

            if (_blockType == 0 || _blockType == 3)
            {
                // Overwriting the last knot moves the trailing point without growing the list.
                KnotList[KnotList.Count - 1] = tempPt;
                this.newBezier.ResetKnotPoints(KnotList);
            }
            else if (_blockType == 1 || _blockType == 2 || _blockType == 4)
            {
                //Ground Line (Horizontal)
                if (Control.ModifierKeys == Keys.Control)
                {
                    this.newPolyline.GetHVPoint((this.newPolyline.PointCount - 2), ref tempPt);
                }
                // Moves the trailing point to the cursor through handle index PointCount, after
                // the same Ctrl adjustment used on click.
                this.newPolyline.RelocateHandlePoint(tempPt, (this.newPolyline.PointCount));
            }
            WA.Refresh();
        }

        public override void OnMouseDoubleClick(WorkArea WA, MouseEventArgs e)
        {
            if (_blockType == 0 || _blockType == 3)
            {
                if (this.newBezier == null) return;
            }
            else if (_blockType == 1 || _blockType == 2 || _blockType == 4)
            {
                if (this.newPolyline == null) return;
            }

            //First to clear those points by sinking
            if (_blockType == 0 || _blockType == 3)
            {
                // Drops the last two entries, the trailing cursor point and the one before it; the
                // curve always holds at least two knots, so this index is valid.
                this.KnotList.RemoveRange(this.KnotList.Count-2, 2);

                //remove two points that are too close
                for (int i = KnotList.Count-1; i > 0; i--)
                {
                    if (GeoMath.PointsDistance(KnotList[i - 1], KnotList[i]) < 3) KnotList.RemoveAt(i);
                }

                // A curve needs at least 3 knots; otherwise the shape stays open and drawing
                // continues.
                if (KnotList.Count < 3)
                {
                    this.bDone = false;
                    return;
                }
            }
            else if (_blockType == 1 || _blockType == 2 || _blockType == 4)
            {
                this.newPolyline.RemovePointRange(this.newPolyline.PointCount - 2, 2);

                // Only type 4 requires 3 points here; the other polyline types go on to the
                // IsPointsAvailable check in CreateCompletely.
                if (_blockType == 4 && this.newPolyline.PointCount < 3)
                {
                    this.bDone = false;
                    return;
                }
            }

            this.CreateCompletely(WA);
        }

        public override void OnMouseUp(WorkArea WA, MouseEventArgs e)
        {
        }

        /// <summary>
        /// Finalizes the current shape. Any exception inside the try is swallowed, and the state
        /// reset after it always runs.
        /// </summary>
        private void CreateCompletely(WorkArea WA)
        {
            try
            {
                if (_blockType == 0 || _blockType == 3)
                {
                    this.newBezier.ResetKnotPoints(this.KnotList);
                    this.newBezier.Selected = true;

                    //Remove Bezier curve if in PatternDesign level so that you can continue to add other blocks
                    if (WA.AppName == AppType.FontPatternDesigner)
                    {
                        // In the pattern designer, the drawn curve is replaced by a pattern block
                        // of the same block type, built from its point list.
                        List<PointF> pList = newBezier.GetPointList(true);
                        WA.GraphicsData.RemoveDesignListObject(newBezier);
                        WA.GraphicsData.UnselectAll();
                        WA.GraphicsData.AddPatternBlock(pList, _blockType, -1);
                    }
                }
                else if (_blockType == 1 || _blockType == 2 || _blockType == 4)
                {
                    if (this.newPolyline.IsPointsAvailable())
                    {
                        this.newPolyline.NewSizeData();
                        this.newPolyline.Selected = true;

                        //Remove Polyline if in PatternDesign level so that you can continue to add other blocks
                        if (WA.AppName == AppType.FontPatternDesigner)
                        {
                            List<PointF> pList = newPolyline.GetPointList(true);
                            WA.GraphicsData.RemoveDesignListObject(newPolyline);
                            WA.GraphicsData.UnselectAll();
                            WA.GraphicsData.AddPatternBlock(pList, _blockType, -1);
                        }
                        else if (WA.AppName == AppType.Cross && _blockType == 2)
                        {
                            // In the Cross app, a type 2 polyline becomes a shapeStitch built from
                            // Functions.GetJumpLineList of its points. The stitch gets a fresh ID,
                            // is added to the graphics data and the stitch order list, and is
                            // logged as OPType.New in the undo buffer.
                            List<PointF> pList = newPolyline.GetPointList(true);
                            WA.GraphicsData.RemoveDesignListObject(newPolyline);
                            WA.GraphicsData.UnselectAll();
                            shapeStitch jump = new shapeStitch(Functions.GetJumpLineList(pList), Color.Black);
                            jump.ID = WA.GraphicsData.GetAvailableID();
                            jump.EditMode = 1;
                            jump.Selected = true;

                            WA.GraphicsData.Add(jump);

                            //Add to Stitch DMS order List as well(2_25_2019)
                            WA.GraphicsData.AddStitchToOrderList(jump);

                            int undoId = WA.GraphicsData.GetNewUndoID();
                            WA.GraphicsData.AddToUndoBuffer(jump, OPType.New, undoId, -1, 0);
                        }
                    }
                    else
                    {
                        // When the polyline has no usable points, nothing is built and the design
                        // list entry at index 0 is removed instead.
                        WA.GraphicsData.RemoveDesignListAt(0);
                    }
                }
            }
            catch
            {
            }
            // Clearing the references leaves any finished shape in the design list but out of this
            // tool's hands; the next left click starts a new shape.
            this._drawing = false;
            this.newPolyline = null;
            this.newBezier = null;
            WA.bMultiPointsTool = false;
            WA.Refresh();
        }
    }
}
