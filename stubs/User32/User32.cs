// Stand-in for user32.dll's EnableScrollBar, which WorkArea calls to lock the canvas panel's scroll
// bars while a buffered picture of the view is shown (WorkArea.bImageBuffer). user32 is not there
// under Mono on Linux; this does the same job through WinForms: it finds the scrollable control
// behind the window handle and enables or disables its horizontal or vertical bar.
using System;
using System.Windows.Forms;

namespace WorkSystem.Win32
{
    public static class User32
    {
        private const int SB_HORZ = 0;
        private const int SB_VERT = 1;
        private const int SB_BOTH = 3;
        private const uint ESB_ENABLE_BOTH = 0;

        /// <summary>
        /// wSBflags: SB_HORZ 0, SB_VERT 1, SB_BOTH 3. wArrows: ESB_ENABLE_BOTH 0 enables the bar,
        /// any other value (ESB_DISABLE_BOTH 3, ...) disables it. Returns false when the handle
        /// belongs to no scrollable control.
        /// </summary>
        public static bool EnableScrollBar(IntPtr hWnd, int wSBflags, uint wArrows)
        {
            ScrollableControl ctrl = Control.FromHandle(hWnd) as ScrollableControl;
            if (ctrl == null)
            {
                return false;
            }

            bool enable = (wArrows == ESB_ENABLE_BOTH);
            if (wSBflags == SB_HORZ || wSBflags == SB_BOTH)
            {
                ctrl.HorizontalScroll.Enabled = enable;
            }
            if (wSBflags == SB_VERT || wSBflags == SB_BOTH)
            {
                ctrl.VerticalScroll.Enabled = enable;
            }
            return true;
        }
    }
}
