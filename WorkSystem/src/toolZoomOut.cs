using System.Windows.Forms;

namespace WorkSystem
{
    /// <summary>
    /// Zoom-out tool: each click halves the scale around the clicked point. A drag is taken as a
    /// click at the release point.
    /// </summary>
    class toolZoomOut : toolZoomIn
    {
        public toolZoomOut()
        {
            ToolCursor = Cursors.Cross;
            _zoomFactor = 0.5f;
        }
    }
}
