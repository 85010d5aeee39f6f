using System.Drawing;
using System.Windows.Forms;

namespace WorkSystem
{
    /// <summary>
    /// Drags the start (S) and end (E) markers of the selected stitch or pattern block along its
    /// outline, as frmSetStartEnd does in its preview. The markers are the squares that
    /// WorkArea.DrawStartEndLabel draws, and their hit boxes are the same as the dialog's: the
    /// start box reaches up-left over the "S", the end box down-right over the "E".
    /// </summary>
    class toolStartEnd : Tools
    {
        /// <summary>
        /// 0 start, 1 end, -1 none.
        /// </summary>
        private int _iMoveLabel = -1;
        private PointF _startPt, _endPt;
        private int _startIdx = -1, _endIdx = -1;
        private float _t = 0;

        public toolStartEnd()
        {
            ToolCursor = Cursors.Hand;
        }

        public override void OnMouseDown(WorkArea WA, MouseEventArgs e)
        {
            _iMoveLabel = -1;
            if (e.Button != MouseButtons.Left)
                return;

            WA.GetStartEnd(ref _startPt, ref _endPt);
            _startIdx = -1;
            _endIdx = -1;
            _iMoveLabel = CheckLocation(WA, new PointF(e.X, e.Y));
        }

        public override void OnMouseMove(WorkArea WA, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left || _iMoveLabel < 0)
                return;

            // Snaps the dragged marker onto the outline.
            MoveMarker(WA, e);
            WA.SetStartEnd(_startPt, _endPt, _startIdx, _endIdx, _t);
            WA.Refresh();
        }

        public override void OnMouseUp(WorkArea WA, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && _iMoveLabel >= 0)
            {
                MoveMarker(WA, e);
                WA.SetStartEnd(_startPt, _endPt, _startIdx, _endIdx, _t);
                WA.GraphicsData.DataIsChanged = true;
                WA.Refresh();
            }
            _iMoveLabel = -1;
            Cursor.Current = ToolCursor;
        }

        private void MoveMarker(WorkArea WA, MouseEventArgs e)
        {
            PointF pt = WA.ScreenPtToDataPt(new PointF(e.X, e.Y), false);
            int idx = -1;
            float t = 0;
            PointF outlinePt = WA.GetOulinesPoint(pt, ref idx, ref t);

            // The end that is not dragged keeps index -1, which tells the pattern blocks to leave
            // it as it is.
            if (_iMoveLabel == 0)
            {
                _startPt = outlinePt;
                _startIdx = idx;
                _endIdx = -1;
            }
            else
            {
                _endPt = outlinePt;
                _endIdx = idx;
                _startIdx = -1;
            }
            _t = t;
        }

        private int CheckLocation(WorkArea WA, PointF Pt)
        {
            PointF s = new PointF(_startPt.X * WA.ZoomScale + WA.Pan.X, _startPt.Y * WA.ZoomScale + WA.Pan.Y);
            PointF en = new PointF(_endPt.X * WA.ZoomScale + WA.Pan.X, _endPt.Y * WA.ZoomScale + WA.Pan.Y);

            // Start is tested first, so it wins where the two boxes overlap.
            RectangleF rc = new RectangleF(s.X - 24, s.Y - 24, 32, 32);
            if (rc.Contains(Pt))
            {
                Cursor.Current = Cursors.Hand;
                return 0;
            }
            rc = new RectangleF(en.X - 8, en.Y - 8, 32, 32);
            if (rc.Contains(Pt))
            {
                Cursor.Current = Cursors.Hand;
                return 1;
            }
            return -1;
        }
    }
}
