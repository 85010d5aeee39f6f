using System.Drawing;
using System.Windows.Forms;

namespace WorkSystem
{
    /// <summary>
    /// Encloses points with a polygon drawn into WA.SelectedRegion (data coordinates). Each left
    /// click fixes a corner, the last corner follows the mouse, and a right click or a double
    /// click closes the polygon and hands it to WA.SelectPointsAreaEnabler, which tailors the
    /// stitches, deletes the points or marks the font area, by the active tool. The work area
    /// finds this tool by its type name, and keeps the popup menu closed while
    /// bDrawRegionSelect is set.
    /// </summary>
    class toolSelectPoints : Tools
    {
        public toolSelectPoints()
        {
            ToolCursor = Cursors.Cross;
        }

        public toolSelectPoints(Cursor UDCursor)
        {
            try
            {
                ToolCursor = UDCursor;
            }
            catch
            {
                ToolCursor = Cursors.Cross;
            }
        }

        public override void OnMouseDown(WorkArea WA, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
                return;

            PointF pt = WA.ScreenPtToDataPt(new PointF(e.X, e.Y), false);

            if (!WA.bDrawRegionSelect)
            {
                // The second point is the one that follows the mouse.
                WA.SelectedRegion.Clear();
                WA.SelectedRegion.Add(pt);
                WA.SelectedRegion.Add(pt);
                WA.bDrawRegionSelect = true;
            }
            else
            {
                WA.SelectedRegion[WA.SelectedRegion.Count - 1] = pt;
                WA.SelectedRegion.Add(pt);
            }
            WA.Refresh();
        }

        public override void OnMouseMove(WorkArea WA, MouseEventArgs e)
        {
            if (!WA.bDrawRegionSelect || WA.SelectedRegion.Count == 0)
                return;

            PointF pt = WA.ScreenPtToDataPt(new PointF(e.X, e.Y), false);
            WA.SelectedRegion[WA.SelectedRegion.Count - 1] = pt;
            WA.Refresh();
        }

        public override void OnMouseUp(WorkArea WA, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right && WA.bDrawRegionSelect)
            {
                CreateCompletely(WA);
            }
        }

        public override void OnMouseDoubleClick(WorkArea WA, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && WA.bDrawRegionSelect)
            {
                CreateCompletely(WA);
            }
        }

        private void CreateCompletely(WorkArea WA)
        {
            // The point under the mouse is not a corner. Corners closer than one screen pixel to
            // the one before (the double click places two) are merged.
            if (WA.SelectedRegion.Count > 0)
                WA.SelectedRegion.RemoveAt(WA.SelectedRegion.Count - 1);

            float minDist = 1 / WA.ZoomScale;
            for (int i = WA.SelectedRegion.Count - 1; i > 0; i--)
            {
                if (CommonLib.GeoMath.PointsDistance(WA.SelectedRegion[i - 1], WA.SelectedRegion[i]) < minDist)
                    WA.SelectedRegion.RemoveAt(i);
            }

            WA.bDrawRegionSelect = false;

            // A polygon needs three corners; fewer select nothing.
            if (WA.SelectedRegion.Count >= 3)
            {
                WA.SelectPointsAreaEnabler();
            }

            WA.SelectedRegion.Clear();
            WA.Refresh();
        }
    }
}
