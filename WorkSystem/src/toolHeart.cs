/*
 * A drawing tool that places a heart outline. A template heart is built once in _pointList. Before
 * the mouse is pressed, moving just moves that template. While the mouse is held, the template is
 * scaled into the dragged box as PtList. Mouse-up creates a shapeHeart from whichever list applies
 * and records it for undo.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using CommonLib;

namespace WorkSystem
{
    class toolHeart : Tools
    {
        /// <summary>
        /// PtList is rebuilt on every move during a drag and is used at mouse-up only when the drag
        /// was large enough.
        /// </summary>
        protected List<PointF> PtList = new List<PointF>();


        public toolHeart()
        {
            ToolCursor = Cursors.Cross;
            // CreateHeart fills _pointList before GetPtsBound runs; PtsBound later supplies the
            // scaling ratios.
            CreateHeart();
            GetPtsBound();
        }

        public override void OnMouseMove(WorkArea WA, MouseEventArgs e)
        {
            PointF tmpPt = WA.ScreenPtToDataPt(new PointF(e.X, e.Y), WA.GridSnap);
            if (bMouseDown)
            {
                MovePoints(tmpPt);

                List<PointF> tmpList = GetInitPts();
                PointF formPt = new PointF(tmpPt.X, tmpPt.Y);
                if (formPt.X < MouseDownPt.X) formPt.X = MouseDownPt.X;
                if (formPt.Y < MouseDownPt.Y) formPt.Y = MouseDownPt.Y;
                // w and h are truncated to whole units before the ratios are taken.
                int w = (int)Math.Abs(tmpPt.X - MouseDownPt.X);
                int h = (int)Math.Abs(tmpPt.Y - MouseDownPt.Y);

                // With Shift held, the height follows the width in the template's proportions: h =
                // |dx|·Height/Width, and formPt.Y is set the same way when the drag goes downward.
                if (Control.ModifierKeys == Keys.Shift)
                {
                    if (tmpPt.X - MouseDownPt.X < 0 && tmpPt.Y - MouseDownPt.Y > 0)
                    {
                        formPt.Y = MouseDownPt.Y - (tmpPt.X - MouseDownPt.X) * PtsBound.Height / PtsBound.Width;
                    }
                    else if (tmpPt.X - MouseDownPt.X > 0 && tmpPt.Y - MouseDownPt.Y > 0)
                    {
                        formPt.Y = MouseDownPt.Y + (tmpPt.X - MouseDownPt.X) * PtsBound.Height / PtsBound.Width;
                    }
                    h = (int)(Math.Abs(tmpPt.X - MouseDownPt.X) * PtsBound.Height / PtsBound.Width);
                }
                // For example, a drag 120 wide with PtsBound.Width 60 doubles every template X.
                float ratioX = w / PtsBound.Width;
                float ratioY = h / PtsBound.Height;

                PtList.Clear();
                for (int i = 0; i < tmpList.Count; i++)
                {
                    PointF tmpNewPt = tmpList[i];
                    tmpNewPt.X = tmpNewPt.X * ratioX + formPt.X;
                    tmpNewPt.Y = tmpNewPt.Y * ratioY + formPt.Y;
                    PtList.Add(tmpNewPt);
                }
                WA.SetActivePointList(PtList, ZH_StitchGlobal.VectorPathType.COMMAND_CURVE, false);
            }
            else
            {
                MovePoints(tmpPt);
                WA.SetActivePointList(_pointList, ZH_StitchGlobal.VectorPathType.COMMAND_CURVE, false);
            }

            WA.Refresh();
        }
        public override void OnMouseUp(WorkArea WA, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                PointF tmpPt = WA.ScreenPtToDataPt(new PointF(e.X, e.Y), WA.GridSnap);


                List<PointF> tmpList = _pointList;
                // The threshold is 5 divided by RealScaleX. A drag must exceed it on both axes to
                // use the scaled PtList; otherwise the unscaled template is used.
                float SnapValue = 5.0f / WA.RealScaleX;
                if (bMouseDown && Math.Abs(tmpPt.X - MouseDownPt.X) > SnapValue && Math.Abs(tmpPt.Y - MouseDownPt.Y) > SnapValue) tmpList = PtList;
                shapeHeart newObj = new shapeHeart(tmpList, WA.PenColor, WA.FillColor, WA.DrawFilled, WA.LineWidth);
                AddNewObject(WA, newObj);

                // The new shape goes into the undo buffer as an OPType.New entry under a fresh
                // undo ID.
                int ID = WA.GraphicsData.GetNewUndoID();
                WA.GraphicsData.AddToUndoBuffer(newObj, OPType.New, ID, -1, 0);

                bMouseDown = false;
            }
        }
        /// <summary>
        /// Lists 13 points for one half of the heart, then mirrors them with x′ = centerX − x about
        /// x = −36.533, where the first and last listed points lie. The loop starts at Count − 2 so
        /// the end point is not duplicated, which adds 12 points for 25 in total, with the final
        /// point landing on the first.
        /// </summary>
        void CreateHeart()
        {
            float centerX = -73.066f;
            float centerY = -70.92725f;
            _pointList.Clear();
            _pointList.Add(new PointF(-36.533f, centerY + 11.16675f));

            _pointList.Add(new PointF(-33.5293f, centerY + 3.69922f));
            _pointList.Add(new PointF(-29.895f, centerY + 0.59155f));
            _pointList.Add(new PointF(-18.1665f, centerY + 0.33337f));
            _pointList.Add(new PointF(-8.47791f, centerY + 1.77307f));
            _pointList.Add(new PointF(-1.26208f, centerY + 5.199f));
            _pointList.Add(new PointF(0.0f, centerY + 21.0f));
            _pointList.Add(new PointF(-0.3894f, centerY + 32.33447f));
            _pointList.Add(new PointF(-5.16492f, centerY + 41.37061f));
            _pointList.Add(new PointF(-13.83325f, centerY + 52.166f));
            _pointList.Add(new PointF(-22.95959f, centerY + 63.76074f));
            _pointList.Add(new PointF(-30.21045f, centerY + 66.913f));
            _pointList.Add(new PointF(-36.533f, centerY + 70.92725f));

            for (int i = _pointList.Count - 2; i >= 0; i--)
            {
                _pointList.Add(new PointF(centerX - _pointList[i].X, _pointList[i].Y));
            }
        }
    }

}
