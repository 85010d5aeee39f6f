/*
 * Places a fixed dart outline, extending the polygon tool. The constructor loads nine preset
 * points and computes their bounds. On a left mouse up, it builds a shapeDart from this preset or,
 * after a drag, from the base class's PtList. It then adds the shape to the drawing and records it
 * for undo.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using static CommonLib.ZH_StitchGlobal;
using System.Collections.Generic;
using System;

namespace WorkSystem
{
    class toolDart : toolPolygon
    {
        public toolDart()
        {
            ToolCursor = System.Windows.Forms.Cursors.Cross;
            CreateDart();
            GetPtsBound();
        }

        public override void OnMouseUp(WorkArea WA, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                PointF PtF = WA.ScreenPtToDataPt(new PointF(e.X, e.Y), WA.GridSnap);

                List<PointF> PList = _pointList;

                // d is 5 screen units converted to data units; at RealScaleX 2 it is 2.5. A drag
                // counts only when it exceeds d on both axes, so a purely horizontal drag still
                // uses the preset.
                float d = (float)5.0 / WA.RealScaleX;

                if ( bMouseDown && (Math.Abs(PtF.X - MouseDownPt.X) > d && Math.Abs(PtF.Y - MouseDownPt.Y) > d))
                    PList = PtList;
                //create a new shape
                shapeDart newPolygon = new shapeDart(PList, WA.PenColor, WA.FillColor, WA.DrawFilled,WA.LineWidth);

                AddNewObject(WA,newPolygon);

                int newID = WA.GraphicsData.GetNewUndoID();
                WA.GraphicsData.AddToUndoBuffer(newPolygon, OPType.New, newID, -1, 0);
                bMouseDown = false;
            }
        }

        void CreateDart()
        {
            // The ninth point repeats the first, so the outline is closed.
            _pointList.Clear();
            _pointList.Add(new PointF(-37.79527f, -75.59055f));
            _pointList.Add(new PointF(-31.49607f, -44.09449f));
            _pointList.Add(new PointF(0.0f, -37.79527f));
            _pointList.Add(new PointF(-31.49607f, -31.49607f));
            _pointList.Add(new PointF(-37.79527f, 0.0f));
            _pointList.Add(new PointF(-44.09449f, -31.49607f));
            _pointList.Add(new PointF(-75.59055f, -37.79527f));
            _pointList.Add(new PointF(-44.09449f, -44.09449f));
            _pointList.Add(new PointF(-37.79527f, -75.59055f));

        }
    }
}
