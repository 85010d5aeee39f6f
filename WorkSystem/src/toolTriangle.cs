/*
 * Creates triangle shapes on a left mouse release. The constructor fills the inherited point list
 * with a default triangle 60 units wide and computes its bounds. On release, PtList replaces the
 * default points if the mouse was pressed and then moved more than 5 screen pixels along both
 * axes. The new shape takes the work area's pen, fill and line settings and is recorded for undo.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace WorkSystem
{
    class toolTriangle : toolPolygon
    {
        #region Constructors

        public toolTriangle()
        {
            ToolCursor = Cursors.Cross;
            CreateTriangle(60);
            GetPtsBound();
        }

        #endregion

        #region Mouse and Keyboard Events

        public override void OnMouseUp(WorkArea WA, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                PointF MouseUpPt = WA.ScreenPtToDataPt(new PointF(e.X, e.Y), WA.GridSnap);
                List<PointF> ptList = _pointList;

                // Five screen pixels converted to data units; for example, at a scale of 2 the
                // threshold is 2.5 units.
                float length = 5.0f / WA.RealScaleX;
                if (bMouseDown &&
                   System.Math.Abs(MouseUpPt.X - MouseDownPt.X) > length &&
                   System.Math.Abs(MouseUpPt.Y - MouseDownPt.Y) > length)
                {
                    ptList = PtList;
                }

                shapeTriangle shape = new shapeTriangle(ptList, WA.PenColor,
                                            WA.FillColor, WA.DrawFilled, WA.LineWidth);
                AddNewObject(WA, shape);

                //adds to undo buffer
                var UndoID1 = WA.GraphicsData.GetNewUndoID();
                WA.GraphicsData.AddToUndoBuffer(shape, OPType.New, UndoID1, -1, 0);

                // Cleared so that a later release without a fresh press falls back to the default
                // points.
                bMouseDown = false;
            }
        }

        private void CreateTriangle(float width)
        {
            _pointList.Clear();
            // Local offsets put the apex at (-w/2, -w) and the base from (0,0) to (-w,0); with
            // width 60 the apex is (-30, -60).
            _pointList.Add(new PointF(-width * 0.5f, -width)); /*- Local Offset*/
            _pointList.Add(new PointF(0, 0));
            _pointList.Add(new PointF(-width, 0));
        }
        #endregion
    }
}
