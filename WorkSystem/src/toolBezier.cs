/*
 * Builds a Bezier curve from mouse clicks. The first left click creates the shape with two knots:
 * the fixed start and a trailing knot offset by 2 units. Each later click appends a knot, and
 * mouse moves drag the last knot, rebuilding the shape through ResetKnotPoints each time. A right
 * click either removes the last placed knot or finishes the shape, depending on bUndoPt; a double
 * click trims the knots and finishes. KnotList, newBezier and _drawing carry state between events,
 * and CreateCompletely resets them after recording the new shape for undo.
 */
using System.Collections.Generic;
using static CommonLib.ZH_StitchGlobal;
using System.Drawing;
using System;


namespace WorkSystem
{
    class toolBezier:Tools
    {
        shapeBezier newBezier;
        /// <summary>
        /// While drawing, the last entry is the floating knot that follows the mouse; the entries
        /// before it are clicked points.
        /// </summary>
        List<PointF> KnotList = new List<PointF>();

        bool _drawing = false;
        /// <summary>
        /// When set, the finished curve returns to its first knot and needs at least 3 knots.
        /// </summary>
        bool _bClose = false;

        public toolBezier()
        {
            ToolCursor = System.Windows.Forms.Cursors.Cross;
        }

        public toolBezier(bool bUndoPt)
        {
            ToolCursor = System.Windows.Forms.Cursors.Cross;
            this.bUndoPt=bUndoPt;
        }

        public toolBezier(bool bUndoPt, bool bClose)
        {
            ToolCursor = System.Windows.Forms.Cursors.Cross;
            this.bUndoPt = bUndoPt;
            _bClose = bClose;
        }

        public override void OnMouseDown(WorkArea WA, System.Windows.Forms.MouseEventArgs e)
        {
            if(e.Button== System.Windows.Forms.MouseButtons.Right)
            {
                if (bUndoPt)//每点操作
                {
                    if (newBezier != null)
                    {
                        if (KnotList.Count > 2)
                        {
                            // Removes the knot just before the floating one, which is the last
                            // clicked point; for example, knots A, B and the cursor become A and
                            // the cursor.
                            KnotList.RemoveRange(KnotList.Count - 2, 1);
                            newBezier.ResetKnotPoints(KnotList);
                        }
                        else
                        {
                            // With only the start knot and the floating knot left, undoing removes
                            // the whole unfinished shape and leaves multi-point mode.
                            WA.GraphicsData.RemoveDesignListObject(newBezier);
                            KnotList.Clear();
                            newBezier.Dispose();
                            newBezier = null;
                            _drawing = false;
                            WA.bMultiPointsTool = false;
                        }

                        WA.Refresh();
                    }
                }
                else//非每点操作
                {
                     if (newBezier != null)
                     {
                        // A closed curve needs at least 3 knots; clearing bDone keeps the tool in
                        // drawing mode.
                        if (_bClose && KnotList.Count < 3)
                        {
                            bDone = false;
                            return;
                        }
                        CreateCompletely(WA);
                     }
                }
                return;
            }

            PointF StartPoint = WA.ScreenPtToDataPt(new PointF(e.X, e.Y), WA.GridSnap);
            
            if (!_drawing)
            {
                KnotList.Clear();
                KnotList.Add(StartPoint);
                // The second knot starts 2 units away so the two points differ; the next mouse
                // move replaces it with the cursor position.
                KnotList.Add(new PointF(StartPoint.X+2, StartPoint.Y+2));

                newBezier = new shapeBezier();
                
                newBezier.PenColor = WA.PenColor;
                newBezier.ResetKnotPoints(KnotList);
                AddNewObject(WA, newBezier);
                _drawing = true;
                WA.bMultiPointsTool = true;
            }
            else
            {
                KnotList.Add(StartPoint);
                newBezier.ResetKnotPoints(KnotList);
            }
        }

        public override void OnMouseMove(WorkArea WA, System.Windows.Forms.MouseEventArgs e)
        {
            if (newBezier == null)
                return;
            PointF PtF = WA.ScreenPtToDataPt(new PointF(e.X, e.Y), WA.GridSnap);
            // Moving the mouse overwrites the floating knot rather than adding one, so the list
            // length changes only on clicks.
            KnotList[KnotList.Count-1] = PtF;

            newBezier.ResetKnotPoints(KnotList);
            WA.Refresh();
        }

        public override void OnMouseDoubleClick(WorkArea WA, System.Windows.Forms.MouseEventArgs e)
        {
            if (newBezier == null)
                return;

            KnotList.RemoveRange(KnotList.Count-2,2);  //删除最后2个端点(双击会发生一次鼠标按下,产生2个端点)

            // Walks backwards so that RemoveAt does not shift indices still to be checked; a knot
            // closer than 3 units to the one before it is dropped, so knots at (0,0) and (1,1)
            // leave only (0,0).
            for (int i = KnotList.Count - 1; i > 0; i--)
            {
                if (CommonLib.GeoMath.PointsDistance(KnotList[i - 1], KnotList[i]) < 3)
                    KnotList.RemoveAt(i);
            }

            if (_bClose && KnotList.Count < 3)
            {
                bDone = false;
                return;
            }

            // A single remaining knot cannot form a curve, so the unfinished shape is discarded.
            if (KnotList.Count == 1)
            {
                WA.GraphicsData.RemoveDesignListObject(newBezier);
                KnotList.Clear();
                newBezier.Dispose();
                newBezier = null;
                _drawing = false;
                WA.bMultiPointsTool = false;
                return;
            }

            CreateCompletely(WA);
        }

        public override void OnMouseUp(WorkArea WA, System.Windows.Forms.MouseEventArgs e)
        {

        }

        void CreateCompletely(WorkArea WA)
        {
            if (_bClose)
            {
                // Closing appends a copy of the first knot so the path ends where it began.
                KnotList.Add(new PointF(KnotList[0].X, KnotList[0].Y));
                newBezier.ClosePath = true;
            }

            newBezier.ResetKnotPoints(KnotList);
            newBezier.Selected = true;

            // Records the finished shape as a new object in the undo buffer, then clears the state
            // so the next click starts a new curve.
            int newID = WA.GraphicsData.GetNewUndoID();
            WA.GraphicsData.AddToUndoBuffer(newBezier, OPType.New, newID, -1, 0);
            _drawing = false;
            newBezier = null;
            WA.bMultiPointsTool = false;
            WA.Refresh();
        }
    }
}
