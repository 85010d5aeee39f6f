/*
 * An octagon-stamping tool: the constructor builds a fixed eight-point template and its bounds,
 * hovering moves that template with the cursor as a preview, and a left drag scales the template
 * into the box spanned from the press point. Release turns either the scaled points or the
 * unscaled template into a shapePolygon with the WorkArea's current pen, fill and line width, adds
 * it and records an undo entry.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CommonLib;
using static CommonLib.ZH_StitchGlobal;
using static WorkSystem.WorkArea;

namespace WorkSystem
{
    class toolPolygon:Tools
    {
        /// <summary>
        /// Scaled copy of the template built during a drag; it is rebuilt on every move and used on
        /// release only if the drag was large enough.
        /// </summary>
        protected List<PointF> PtList = new List<PointF>();

        public toolPolygon():base()
        {
            ToolCursor = Cursors.Cross;
            CreateOctagon();  // create a octagon
            GetPtsBound();
        }
        public override void OnMouseMove(WorkArea WA, MouseEventArgs e)
        {
            PointF pt = WA.ScreenPtToDataPt(new PointF(e.X, e.Y), WA.GridSnap);
            if (bMouseDown)
            {
                MovePoints(pt);

                List<PointF> pInit = GetInitPts();
                PointF NewDownPt = new PointF(pt.X, pt.Y); 
                // NewDownPt takes, on each axis, the larger of the cursor and the press point,
                // e.g. press (10,10) and cursor (4,30) give (10,30); the sizes use the absolute
                // distances, truncated to int.
                if(NewDownPt.X < MouseDownPt.X)
                {
                    NewDownPt.X = MouseDownPt.X;
                }
                if(NewDownPt.Y< MouseDownPt.Y)
                {
                    NewDownPt.Y = MouseDownPt.Y;
                }

                int iWidth = (int)Math.Abs(pt.X - MouseDownPt.X);
                int iHeight = (int)Math.Abs(pt.Y - MouseDownPt.Y);
                if (Control.ModifierKeys == Keys.Shift)
                {
                    // Shift ties height to width by the template's aspect ratio; e.g. press
                    // (10,10), cursor (40,30) and a 70 by 70 bound give iHeight 30 and NewDownPt.Y
                    // 40.
                    if(pt.X-MouseDownPt.X<0 &&  pt.Y - MouseDownPt.Y > 0)
                    {
                        NewDownPt.Y = MouseDownPt.Y - (pt.X - MouseDownPt.X) * PtsBound.Height / PtsBound.Width;
                    }else if (pt.X - MouseDownPt.X > 0 && pt.Y - MouseDownPt.Y >0)
                    {
                        NewDownPt.Y = MouseDownPt.Y + (pt.X - MouseDownPt.X) * PtsBound.Height / PtsBound.Width;
                    }
                    iHeight = (int)(Math.Abs(pt.X - MouseDownPt.X) * PtsBound.Height / PtsBound.Width);
                }
                float ScaleX = iWidth / PtsBound.Width, ScaleY = iHeight / PtsBound.Height;

                PtList.Clear();
                for (int iPos = 0; iPos < pInit.Count; iPos++)
                {
                    PointF tmpPt = pInit[iPos];
                    tmpPt.X = tmpPt.X* ScaleX + NewDownPt.X;
                    tmpPt.Y = tmpPt.Y  * ScaleY + NewDownPt.Y;
                    PtList.Add(tmpPt);
                }

                WA.SetActivePointList(PtList, VectorPathType.Shape, false);
            }
            else
            {
                MovePoints(pt);
                WA.SetActivePointList( _pointList, VectorPathType.Shape, false);
            }
            WA.Refresh();
        }
        public override void OnMouseUp(WorkArea WA, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                PointF pt = WA.ScreenPtToDataPt(new PointF(e.X, e.Y), WA.GridSnap);

                List<PointF> PtListToUse = _pointList;
                // LimitUnit is 5 divided by the view scale, e.g. 2.5 data units at RealScaleX 2;
                // the drag must exceed it on both axes, otherwise a plain click or a thin drag
                // places the unscaled template.
                float LimitUnit = 5 / WA.RealScaleX;
                if ( bMouseDown && Math.Abs(pt.X- MouseDownPt.X)> LimitUnit && Math.Abs(pt.Y - MouseDownPt.Y) >LimitUnit)
                {
                    PtListToUse = PtList;
                }


                shapePolygon NewObj = new shapePolygon(PtListToUse, WA.PenColor, WA.FillColor, WA.DrawFilled, WA.LineWidth);


                AddNewObject(WA, NewObj);

                int iGroupID = WA.GraphicsData.GetNewUndoID();
                WA.GraphicsData.AddToUndoBuffer( NewObj, OPType.New, iGroupID,-1, 0);

                bMouseDown = false;
            }
        }

        private void CreateOctagon()
        {
            // Eight fixed vertices, all with negative coordinates, replace whatever the list held.
            _pointList.Clear();

            _pointList.Add(new PointF(-50.644783f, -70.86614f));


            _pointList.Add(new PointF(-21.518257f, -70.86614f));

            _pointList.Add(new PointF(-0.278118f, -50.553535f));

            _pointList.Add(new PointF(-0.278118f, -21.513603f));

            _pointList.Add(new PointF(-21.518257f, -0.2856445f));

            _pointList.Add(new PointF(-50.644783f, -0.22908f));

            _pointList.Add(new PointF(-70.80956f, -21.513603f));
            _pointList.Add(new PointF(-70.80956f, -50.63819f));

        }

    }
}
