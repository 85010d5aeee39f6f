using System;
using System.Drawing;
using System.Windows.Forms;

namespace WorkSystem
{
    /// <summary>
    /// Zoom tool. A click zooms by _zoomFactor around the clicked point; a left drag draws a box
    /// (the work area's group-selection rectangle) and zooms so that box fills the view.
    /// toolZoomOut is the same tool with a factor below one.
    /// </summary>
    class toolZoomIn : Tools
    {
        /// <summary>
        /// Zoom change of one click: 2 doubles the scale, 0.5 halves it.
        /// </summary>
        protected float _zoomFactor = 2f;

        public toolZoomIn()
        {
            ToolCursor = Cursors.Cross;
        }

        public override void OnMouseDown(WorkArea WA, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // The box is not snapped to the grid; it only marks a view.
                bMouseDown = true;
                MouseDownPt = WA.ScreenPtToDataPt(new PointF(e.X, e.Y), false);
                WA.SelectedRectangle = new RectangleF(0, 0, 0, 0);
            }
        }

        public override void OnMouseMove(WorkArea WA, MouseEventArgs e)
        {
            if (bMouseDown && e.Button == MouseButtons.Left && _zoomFactor > 1)
            {
                PointF pt = WA.ScreenPtToDataPt(new PointF(e.X, e.Y), false);
                WA.bDrawGroupSelect = true;
                WA.SelectedRectangle = GetNormalizedRectangle(MouseDownPt, pt);
                WA.Refresh();
            }
        }

        public override void OnMouseUp(WorkArea WA, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left || !bMouseDown)
                return;

            bMouseDown = false;
            PointF pt = WA.ScreenPtToDataPt(new PointF(e.X, e.Y), false);
            RectangleF rect = GetNormalizedRectangle(MouseDownPt, pt);

            WA.bDrawGroupSelect = false;
            WA.SelectedRectangle = new RectangleF(0, 0, 0, 0);

            // A box counts only when both sides pass 5 screen pixels; anything smaller is a click.
            float minLength = 5 / WA.ZoomScale;
            if (_zoomFactor > 1 && rect.Width > minLength && rect.Height > minLength)
                WA.ZoomRect(rect);
            else
                ZoomAtPoint(WA, pt);

            WA.Refresh();
        }

        /// <summary>
        /// Zooms by _zoomFactor and keeps pt in the middle of the view: the rect handed to
        /// ZoomRect is the size of the visible canvas at the new scale, centred on pt.
        /// </summary>
        protected void ZoomAtPoint(WorkArea WA, PointF pt)
        {
            float newZoom = WA.ZoomScale * _zoomFactor;
            if (newZoom <= 0)
                return;

            RectangleF view = WA.GetScreenRect();
            float w = view.Width / newZoom;
            float h = view.Height / newZoom;
            WA.ZoomRect(new RectangleF(pt.X - w / 2, pt.Y - h / 2, w, h));
        }

        /// <summary>
        /// Rectangle between two corners, with width and height never negative.
        /// </summary>
        protected RectangleF GetNormalizedRectangle(PointF P1, PointF P2)
        {
            return new RectangleF(Math.Min(P1.X, P2.X), Math.Min(P1.Y, P2.Y),
                                  Math.Abs(P2.X - P1.X), Math.Abs(P2.Y - P1.Y));
        }
    }
}
