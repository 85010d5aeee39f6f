/*
 * A polyline shape that stays open and unfilled, and starts editable in edit mode 1 with
 * CanClosePath and CanSelectOtherObj turned off. SetPathData replaces its points from a list the
 * caller supplies.
 */
using System.Collections.Generic;
using System.Drawing;

namespace WorkSystem
{
    public class shapeFontSelectedPath : shapePolyline
    {
        public shapeFontSelectedPath() : base()
        {
            Initialize();
            SizeRectangle = GetSizeRectangle(PointList);
        }

        public override void
        Initialize()
        {
            base.Initialize();
            CanEdit = true;
            EditMode = 1;

            CanClosePath = false;
            Filled = false;
            CanSelectOtherObj = false;
        }

        public void SetPathData(List<PointF> SelectedPointsList)
        {
            // Clearing first means an empty input list leaves the path with no points. Each point
            // is copied into a new PointF.
            this.PointList.Clear();
            for (int i = 0; i < SelectedPointsList.Count; i++)
            {
                PointF FPt = new PointF(SelectedPointsList[i].X, SelectedPointsList[i].Y);
                this.PointList.Add(FPt);
            }
        }
    }
}
