/*
 * Animates a dashed "marching ants" outline of one or more Bezier paths on a PictureBox's image.
 * Each constructor copies the points, stores the control and starts a WinForms timer. Every tick
 * shifts the dash offset, redraws the paths straight into the control's Image through a
 * translation by the captured pan offset, and invalidates the control so it repaints. The
 * multi-path mode can also fill the area enclosed by closed paths. An empty path stops the
 * animation and disposes the object.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace PicStitch
{
    class MarchingAnts : IDisposable
    {
        public List<List<PointF>> MAPath { get { return MA_points; } }
        /// <summary>
        /// The outer list is copied in the constructor, but the inner point lists are still shared
        /// with the caller.
        /// </summary>
        private List<List<PointF>> MA_points;
        public List<PointF> MAPath2 { get { return MA_points2; } }
        private List<PointF> MA_points2;
        public Timer AntsTimer { get { return MA_timer; } }
        private Timer MA_timer;
        public int AntsTimerInterval { get { return MA_ati; } }
        private int MA_ati = 250;
        public PictureBox AntsImageControl { get { return MA_aic; } }
        private PictureBox MA_aic;
        public int AntsWidth { get { return MA_aw; } set { MA_aw = value; } }
        private int MA_aw = 2;
        /// <summary>
        /// Dash offset, advanced on every tick so the dashes appear to move along the path.
        /// </summary>
        private int blockpos = 1;
        private bool blnFilled = false;
        private Color FillColor = Color.Empty;
        private int drawtype = 0;  //0: no init, 1: multiple paths, 2: one path
        /// <summary>
        /// PointF is a struct, so the pan value is copied once when the object is created and later
        /// changes to clsFunction.Pan are not seen.
        /// </summary>
        private PointF Pan = clsFunction.Pan;

        public MarchingAnts(List<List<PointF>> arr_points, PictureBox AntsImageControl)
        {
            drawtype = 1;
            MA_points = new List<List<PointF>>(arr_points);
            MA_aic = AntsImageControl;
            blnFilled = false;

            MA_timer = new Timer();
            // The interval is 250 ms, so the ants step four times a second.
            AntsTimer.Interval = AntsTimerInterval;
            AntsTimer.Tick += new EventHandler(AntsTimer_Tick);
            AntsTimer.Enabled = true;
        }

        public MarchingAnts(List<List<PointF>> arr_points, PictureBox AntsImageControl, Color FC)
        {
            drawtype = 1;
            MA_points = new List<List<PointF>>(arr_points);
            MA_aic = AntsImageControl;
            blnFilled = true;
            FillColor = FC;

            MA_timer = new Timer();
            AntsTimer.Interval = AntsTimerInterval;
            AntsTimer.Tick += new EventHandler(AntsTimer_Tick);
            AntsTimer.Enabled = true;
        }

        /// <summary>
        /// Single-path mode: the one path is outlined and never filled.
        /// </summary>
        public MarchingAnts(List<PointF> arr_points, Image AntsImage, PictureBox AntsImageControl)
        {
            drawtype = 2;
            MA_points2 = new List<PointF>(arr_points);
            MA_aic = AntsImageControl;
            blnFilled = false;

            MA_timer = new Timer();
            AntsTimer.Interval = AntsTimerInterval;
            AntsTimer.Tick += new EventHandler(AntsTimer_Tick);
            AntsTimer.Enabled = true;
        }

        public void DrawAnts()
        {
            int i;
            // Three units on and three off, scaled by the pen width, so the white dashes leave
            // gaps where the black line shows through.
            float[] dash = { 3, 3 };
            Pen p = new Pen(Color.White, AntsWidth);
            p.DashStyle = DashStyle.Dash;
            p.DashPattern = dash;
            p.DashOffset = blockpos;
            // A solid black line is drawn under the white dashes, giving the alternating black and
            // white look.
            Pen bp = new Pen(Color.Black, AntsWidth);
            GraphicsPath gpPath = new GraphicsPath();
            GraphicsPath gpPath2 = new GraphicsPath();
            Region region = new Region();

            // Drawing goes into the image itself, so each tick paints over the previous frame.
            Graphics g = Graphics.FromImage(AntsImageControl.Image);
            System.Drawing.Drawing2D.Matrix mtx = new System.Drawing.Drawing2D.Matrix();
            mtx.Translate(Pan.X, Pan.Y);
            g.Transform = mtx;

            for (i = 0; i < MA_points.Count; i++)
            {
                // An empty sub-path stops the timer, clears the point lists and frees every GDI
                // object before returning, which ends the animation for good.
                if (MA_points[i].Count <= 0)
                {
                    AntsTimer.Enabled = false;
                    this.Dispose();
                    g.Dispose();
                    mtx.Dispose();
                    gpPath.Dispose();
                    gpPath2.Dispose();
                    region.Dispose();
                    bp.Dispose();
                    p.Dispose();
                    return;
                }
                // AddBeziers needs one start point plus three points per curve segment, for
                // example 4, 7 or 10 points.
                gpPath.AddBeziers(MA_points[i].ToArray());
                gpPath2.Reset();
                gpPath2.AddBeziers(MA_points[i].ToArray());

                PointF beginP = MA_points[i][0];
                PointF endP = MA_points[i][MA_points[i].Count - 1];
                // A path counts as closed only when its first and last points match exactly.
                if (beginP.X == endP.X && beginP.Y == endP.Y)
                {
                    gpPath.CloseFigure();
                    gpPath2.CloseFigure();
                    // The first path, if closed, becomes the fill region, and every later closed
                    // path is cut out of it as a hole.
                    if (i == 0) { region.Dispose(); region = new Region(gpPath2); }
                    else
                        region.Exclude(gpPath2);
                }
                // The black pen must draw before the dashed white pen, or the white dashes would
                // be covered.
                g.DrawPath(bp, gpPath2);
                g.DrawPath(p, gpPath2);
            }
            // Only the constructor that takes a colour turns filling on.
            if (blnFilled)
            {
                SolidBrush br = new SolidBrush(FillColor);
                g.FillRegion(br, region);
                br.Dispose();
            }

            bp.Dispose();
            p.Dispose(); //must
            g.Dispose();
            mtx.Dispose();
            gpPath.Dispose();
            gpPath2.Dispose();
            region.Dispose();
        }

        public void DrawAnts2()
        {
            // With no points nothing is drawn, and the timer keeps running.
            if (this.MA_points2.Count <= 0)
            {
                return;
            }
            float[] dash = { 3, 3 };
            Pen p = new Pen(Color.White, AntsWidth);
            p.DashStyle = DashStyle.Dash;
            p.DashPattern = dash;
            p.DashOffset = blockpos;
            Pen bp = new Pen(Color.Black, AntsWidth);
            GraphicsPath gpPath = new GraphicsPath();

            Graphics g = Graphics.FromImage(AntsImageControl.Image);
            System.Drawing.Drawing2D.Matrix mtx = new System.Drawing.Drawing2D.Matrix();
            mtx.Translate(Pan.X, Pan.Y);
            g.Transform = mtx;

            if (this.MA_points2.Count <= 0)
            {
                AntsTimer.Enabled = false;
                this.Dispose();
            }
            else
            {
                gpPath.AddBeziers(MA_points2.ToArray());

                PointF beginP = MA_points2[0];
                PointF endP = MA_points2[MA_points2.Count - 1];
                if (beginP.X == endP.X && beginP.Y == endP.Y)
                {
                    gpPath.CloseFigure();
                }
                g.DrawPath(bp, gpPath);
                g.DrawPath(p, gpPath);
                bp.Dispose();
                p.Dispose(); //must
            }
            g.Dispose();
            mtx.Dispose();
            gpPath.Dispose();
        }

        private void AntsTimer_Tick(object sender, EventArgs e)
        {
            // Starting from 1 the offset goes 3, 5, 7, 9, then 11 resets it to 2, after which it
            // cycles through 2, 4, 6, 8 and 10.
            this.blockpos += 2;
            if (this.blockpos > 10) this.blockpos = 2;
            if(drawtype == 1)
                DrawAnts();
            else
                DrawAnts2();
            // Invalidating the control makes it repaint with the changed image.
            AntsImageControl.Invalidate();
        }

        /// <summary>
        /// Stops the timer and empties the outer point lists, and the object must not be drawn
        /// again afterwards.
        /// </summary>
        public void Dispose()
        {
            MA_timer.Dispose();
            if (MA_points != null) MA_points.Clear();
            if (MA_points2 != null) MA_points2.Clear();
            GC.SuppressFinalize(this);
        }
    }
}
