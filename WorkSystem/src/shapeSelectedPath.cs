/*
 * Holds a list of selected points as a Bezier-based shape that is edited manually, stays open and
 * unfilled, and cannot select other objects.
 */
using CommonLib;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
namespace WorkSystem
{
    public class shapeSelectedPath : shapeBezier
    {
        public shapeSelectedPath() : base()
        {
            this.Initialize();
            // The size rectangle is computed once here; SetPathData does not recompute it.
            this.SizeRectangle = this.GetSizeRectangle(this.PointList);
        }

        public override void Initialize()
        {
            base.Initialize();
            this.CanEdit = true;
            this.EditMode = (short)EditModeType.Manual;
            this.CanClosePath = false;
            this.Filled = false;
            this.CanSelectOtherObj = false;
        }
        #region "設定路徑資料"
        public void SetPathData(List<PointF> SelectedPointsList)
        {
            // The existing points are discarded, so each call replaces the path rather than
            // extending it.
            this.PointList.Clear();
            for (int i = 0; i < SelectedPointsList.Count; i++)
            {
                PointF temp = new PointF(SelectedPointsList[i].X, SelectedPointsList[i].Y);
                this.PointList.Add(temp);
            }
        }
        #endregion
    }
}
