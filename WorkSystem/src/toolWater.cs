using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace WorkSystem
{
    /// <summary>
    /// Tool that places a water drop (pointed top, round bottom) made of Bezier segments. Only the
    /// right half is listed; the left half is mirrored from it.
    /// </summary>
    class toolWater : toolHeart
    {
        public toolWater()
        {
            ToolCursor = Cursors.Cross;
            this.CreateWater();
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

                shapeWater shapeWATER = new shapeWater(PTList, WA.PenColor, WA.FillColor, WA.DrawFilled, WA.LineWidth);
                AddNewObject(WA, shapeWATER);
                int iNewUndoID = WA.GraphicsData.GetNewUndoID();
                WA.GraphicsData.AddToUndoBuffer(shapeWATER, OPType.New, iNewUndoID, -1, 0);

                this.bMouseDown = false;
            }
        }

        private void CreateWater()
        {
            // 50 wide and 70 high; the round bottom is a circle of radius 25 centred at (-25, -25),
            // its quarter arcs drawn with the usual 0.5523 control distance.
            float X = -50f;
            float k = 25f * 0.5523f;
            _pointList.Clear();
            _pointList.Add(new PointF(-25f, -70f));        // tip
            _pointList.Add(new PointF(-18f, -56f));
            _pointList.Add(new PointF(0f, -25f - k));
            _pointList.Add(new PointF(0f, -25f));          // right
            _pointList.Add(new PointF(0f, -25f + k));
            _pointList.Add(new PointF(-25f + k, 0f));
            _pointList.Add(new PointF(-25f, 0f));          // bottom
            // Reverse copy of first part.
            for (int i = _pointList.Count - 2; i >= 0; i--)
            {
                _pointList.Add(new PointF(X - _pointList[i].X, _pointList[i].Y));
            }
        }
    }
}
