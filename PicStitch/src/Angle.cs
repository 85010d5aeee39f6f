using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace PicStitch
{
    /// <summary>
    /// 角度盤: shows the stitch direction as a line through its centre and sets it with the mouse.
    /// S is the slope of that line in screen coordinates (Y down): 0 is horizontal, +∞ vertical,
    /// and an angle a counted up from the X axis gives −tan(a), so 45° is S = −1.
    /// </summary>
    public class Angle : UserControl
    {
        private float _S = 0F;

        public Angle()
        {
            this.DoubleBuffered = true;
            this.SetStyle(ControlStyles.ResizeRedraw, true);
        }

        public float S
        {
            get { return _S; }
            set
            {
                _S = value;
                Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            float cx = (ClientSize.Width - 1) / 2f, cy = (ClientSize.Height - 1) / 2f;
            float r = Math.Min(cx, cy) - 1;
            if (r <= 0) return;
            g.DrawEllipse(Pens.Gray, cx - r, cy - r, 2 * r, 2 * r);

            float dx, dy;
            if (float.IsInfinity(_S)) { dx = 0; dy = r; }
            else
            {
                double len = Math.Sqrt(1 + (double)_S * _S);
                dx = Convert.ToSingle(r / len);
                dy = Convert.ToSingle(r * _S / len);
            }
            using (Pen p = new Pen(Color.Black, 2))
                g.DrawLine(p, cx - dx, cy - dy, cx + dx, cy + dy);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button == MouseButtons.Left) SetSlope(e.Location);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (e.Button == MouseButtons.Left) SetSlope(e.Location);
        }

        //依滑鼠位置與中心點的連線設定斜率
        private void SetSlope(Point P)
        {
            float dx = P.X - (ClientSize.Width - 1) / 2f;
            float dy = P.Y - (ClientSize.Height - 1) / 2f;
            if (dx == 0 && dy == 0) return;
            if (dx == 0)
                S = float.PositiveInfinity;
            else
                S = dy / dx;
        }
    }
}
