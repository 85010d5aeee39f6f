using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace WorkSystem
{
    /// <summary>
    /// Tool that places a regular pentagon, point up. A click places the 70-unit template; a long
    /// enough drag uses the scaled points in PtList.
    /// </summary>
    class toolPentagon : toolPolygon
    {
        public toolPentagon()
        {
            ToolCursor = Cursors.Cross;
            CreatePentagon(70);
            this.GetPtsBound();
        }

        public override void OnMouseUp(WorkArea WA, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                PointF MousePoint = WA.ScreenPtToDataPt(new PointF(e.X, e.Y), WA.GridSnap);

                List<PointF> PTList = this._pointList;
                float MinLength = 5 / WA.RealScaleX;
                if (this.bMouseDown && (System.Math.Abs(MousePoint.X - MouseDownPt.X) > MinLength && System.Math.Abs(MousePoint.Y - MouseDownPt.Y) > MinLength))
                {
                    PTList = this.PtList;
                }

                shapePentagon shapePENTAGON = new shapePentagon(PTList, WA.PenColor, WA.FillColor, WA.DrawFilled, WA.LineWidth);
                AddNewObject(WA, shapePENTAGON);
                int iNewUndoID = WA.GraphicsData.GetNewUndoID();
                WA.GraphicsData.AddToUndoBuffer(shapePENTAGON, OPType.New, iNewUndoID, -1, 0);

                this.bMouseDown = false;
            }
        }

        private void CreatePentagon(float width)
        {
            // Circumradius from the width (2R·sin72°). The centre is placed so the right-most
            // corner and the bottom edge touch zero, like the other templates.
            float radius = width / (2 * (float)System.Math.Sin(0.4 * System.Math.PI));
            float cx = -width / 2;
            float cy = -radius * (float)System.Math.Cos(0.2 * System.Math.PI);
            _pointList.Clear();
            // Corners clockwise from the top one.
            for (int i = 0; i < 5; i++)
            {
                double angle = -System.Math.PI / 2 + i * 2 * System.Math.PI / 5;
                _pointList.Add(new PointF(cx + radius * (float)System.Math.Cos(angle), cy + radius * (float)System.Math.Sin(angle)));
            }
        }
    }
}
