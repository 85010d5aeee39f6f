/*
 * Three click tools that tag a mark region at the clicked spot as emboss, engrave or clear. They
 * differ only in the RegionTypes value passed to WorkArea.SetMarkRegion.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Media;
using System.Windows.Forms;
using CommonLib;

namespace WorkSystem
{
    class toolEmbossRegion : Tools
    {
        /// <summary>
        /// Uses the supplied cursor, and falls back to the cross cursor if setting it throws.
        /// </summary>
        public toolEmbossRegion(Cursor UDCursor)
        {
            try
            {
                this.ToolCursor = UDCursor;
            }
            catch
            {
                this.ToolCursor = Cursors.Cross;
            }
        }

        /// <summary>
        /// Acts on left-button release. The point is converted to data coordinates with the snap
        /// argument false, so grid snapping is not applied, and then the work area is redrawn.
        /// </summary>
        public override void OnMouseUp(WorkArea WA, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                PointF mouseDownPoint = WA.ScreenPtToDataPt(e.Location, false);

                WA.SetMarkRegion(mouseDownPoint, RegionTypes.Emboss);

                WA.Refresh();
            }
        }
    }

    class toolEngraveRegion : Tools
    {
        public toolEngraveRegion(Cursor UDCursor)
        {
            try
            {
                this.ToolCursor = UDCursor;
            }
            catch
            {
                this.ToolCursor = Cursors.Cross;
            }
        }

        /// <summary>
        /// Same flow as the emboss tool, with RegionTypes.Engrave.
        /// </summary>
        public override void OnMouseUp(WorkArea WA, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                PointF mouseDownPoint = WA.ScreenPtToDataPt(e.Location, false);

                WA.SetMarkRegion(mouseDownPoint, RegionTypes.Engrave);

                WA.Refresh();
            }
        }
    }

    class toolClearRegion : Tools
    {
        public toolClearRegion(Cursor UDCursor)
        {
            try
            {
                this.ToolCursor = UDCursor;
            }
            catch
            {
                this.ToolCursor = Cursors.Cross;
            }
        }

        /// <summary>
        /// Same flow as the emboss tool, with RegionTypes.Clear.
        /// </summary>
        public override void OnMouseUp(WorkArea WA, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                PointF mouseDownPoint = WA.ScreenPtToDataPt(e.Location, false);
                
                WA.SetMarkRegion(mouseDownPoint, RegionTypes.Clear);

                WA.Refresh();
            }
        }
    }
}
