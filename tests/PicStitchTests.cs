using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CommonLib;
using PicStitch;
using Xunit;

namespace Tests
{
    /// <summary>
    /// PicStitchMain turns a picture into stitches as WorkSystem opens it (Canvas.Create): colour
    /// blocks from a picked colour, curve fitting, stitch settings for the region or its outline,
    /// generation as btnStitchPath_Click does it (StitchUnit.GenStitches), and Finish, which hands
    /// the points back through the ref arguments. One run per stitch type the settings offer.
    /// </summary>
    public class PicStitchTests
    {
        // The picture: a red ellipse on white.
        private const float CX = 100, CY = 75, RX = 70, RY = 55;

        private static readonly List<PointF> Motif = new List<PointF>
        {
            new PointF(-9, 0), new PointF(-4.5f, -6), new PointF(0, 0), new PointF(4.5f, 6), new PointF(9, 0)
        };

        private static object Field(object o, string name)
        {
            return o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);
        }

        private static void Call(object o, string name, params object[] args)
        {
            try
            {
                o.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(o, args);
            }
            catch (TargetInvocationException ex) { throw ex.InnerException; }
        }

        /// <summary>
        /// Goes through the dialog's four stages on the picture; setStitch gives the stitch
        /// settings in stage 3. Message boxes (the question on closing) are answered by closing them.
        /// </summary>
        private static ZH_StitchGlobal.StitchPoints Run(Action<PicStitchMain> setStitch)
        {
            Bitmap bmp = new Bitmap(200, 160);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.Clear(Color.White);
                g.FillEllipse(Brushes.Red, CX - RX, CY - RY, 2 * RX, 2 * RY);
            }
            ZH_StitchGlobal.StitchPara para = new ZH_StitchGlobal.StitchPara(true);
            ZH_StitchGlobal.StitchPoints points = new ZH_StitchGlobal.StitchPoints(true);

            using (Timer answer = new Timer())
            {
                answer.Interval = 100;
                answer.Tick += (s, e) =>
                {
                    Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm");
                    if (box != null) box.Close();
                };
                answer.Start();
                using (PicStitchMain dlg = new PicStitchMain(bmp, ref para, ref points, new List<clsMotifData>()))
                {
                    dlg.Show();
                    ((Panel)Field(dlg, "pnlColorPicker")).BackColor = Color.FromArgb(255, 0, 0);
                    Call(dlg, "butColor1_Click", Field(dlg, "btnColor1"), EventArgs.Empty);
                    Call(dlg, "btnCR_Apply_Click", null, EventArgs.Empty);
                    Call(dlg, "mnuCurveFitting_Click", null, EventArgs.Empty);
                    Call(dlg, "mnuStitchSet_Click", null, EventArgs.Empty);
                    setStitch(dlg);
                    Call(dlg, "btnStitchPath_Click", null, EventArgs.Empty);
                    Call(dlg, "btnHome_Click", null, EventArgs.Empty);
                }
            }
            return points;
        }

        private static readonly MouseEventArgs Click = new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0);

        // Selects the region (or every outline) and applies the settings, as the settings form does.
        private static void Apply(PicStitchMain dlg, ZH_StitchGlobal.BlockStitchPara BP, ZH_StitchGlobal.LineStitchPara LP)
        {
            if (BP != null)
            {
                Call(dlg, "btnRegionSelectAll_MouseClick", null, Click);
                Call(dlg, "SetParaInfo", dlg, new ParaInfoEventArgs(BP));
            }
            else
            {
                Call(dlg, "btnOLSelectAll_MouseClick", null, Click);
                Call(dlg, "SetParaInfo", dlg, new ParaInfoEventArgs(LP));
            }
        }

        private static double Ellipse(PointF p, float grow)
        {
            double dx = (p.X - CX) / (RX + grow), dy = (p.Y - CY) / (RY + grow);
            return dx * dx + dy * dy;
        }

        private static void AssertRegionStitches(ZH_StitchGlobal.StitchPoints points)
        {
            List<clsStitchPoint> stitches = points.StitchPoints_Block.SelectMany(b => b.StitchPoints).ToList();
            Assert.True(stitches.Count > 20, "stitch points: " + stitches.Count);
            Assert.All(stitches, s => Assert.True(Ellipse(s.Pt, 2) <= 1, "outside the shape: " + s.Pt));
            Assert.Empty(points.StitchPoints_Outline.SelectMany(o => o.StitchPoints));
        }

        private static void AssertOutlineStitches(ZH_StitchGlobal.StitchPoints points)
        {
            List<clsStitchPoint> stitches = points.StitchPoints_Outline.SelectMany(o => o.StitchPoints).ToList();
            Assert.True(stitches.Count > 20, "stitch points: " + stitches.Count);
            // Along the outline: within the width of the widest line (the motif) on either side.
            Assert.All(stitches, s => Assert.True(Ellipse(s.Pt, 20) <= 1 && Ellipse(s.Pt, -20) >= 1, "off the outline: " + s.Pt));
            Assert.Empty(points.StitchPoints_Block.SelectMany(b => b.StitchPoints));
        }

        /// <summary>
        /// The fill the settings form offers: the region is selected, the form's second stitch
        /// item, a thread colour and the underlay are chosen, and Apply stores it (as
        /// ComplexFillStitch). The underlay (an outline run inside the shape, then rows across)
        /// comes back apart from the fill.
        /// </summary>
        [Fact]
        public void FillWithUnderlayFromTheSettingsFormStitchesTheRegion()
        {
            ZH_StitchGlobal.StitchPoints points = Run(dlg =>
            {
                Call(dlg, "btnRegionSelectAll_MouseClick", null, Click);
                object form = Field(dlg, "ParaInfo");
                ((ComboBox)Field(form, "cboBlockStitchType")).SelectedIndex = 1;
                ((Panel)Field(form, "pnlFillPicker")).BackColor = Color.Red;
                ((CheckBox)Field(form, "chkUnderlay_Satin")).Checked = true;
                Call(form, "btnStitchPara_Apply_Click", null, EventArgs.Empty);
            });
            AssertRegionStitches(points);
            List<clsStitchPoint> underlay = points.StitchPoints_Block.SelectMany(b => b.UnderlayPoints).ToList();
            Assert.True(underlay.Count > 20, "underlay points: " + underlay.Count);
            Assert.All(underlay, s => Assert.True(Ellipse(s.Pt, 2) <= 1, "outside the shape: " + s.Pt));
        }

        /// <summary>The running line the settings form offers, applied to every outline.</summary>
        [Fact]
        public void RunningLineFromTheSettingsFormStitchesTheOutline()
        {
            ZH_StitchGlobal.StitchPoints points = Run(dlg =>
            {
                Call(dlg, "btnOLSelectAll_MouseClick", null, Click);
                object form = Field(dlg, "ParaInfo");
                ((ComboBox)Field(form, "cboLineStitchType")).SelectedIndex = 1;
                ((Panel)Field(form, "pnlLinePicker")).BackColor = Color.Blue;
                Call(form, "btnStitchPara_Apply_Click", null, EventArgs.Empty);
            });
            AssertOutlineStitches(points);
        }

        [Theory]
        [InlineData(ZH_StitchGlobal.BlockStitchOptionType.FixedPath)]
        [InlineData(ZH_StitchGlobal.BlockStitchOptionType.Cross)]
        [InlineData(ZH_StitchGlobal.BlockStitchOptionType.Radial)]
        [InlineData(ZH_StitchGlobal.BlockStitchOptionType.Circle)]
        [InlineData(ZH_StitchGlobal.BlockStitchOptionType.Motif)]
        public void RegionStitchTypeStitchesInsideTheShape(ZH_StitchGlobal.BlockStitchOptionType type)
        {
            ZH_StitchGlobal.BlockStitchPara BP = new ZH_StitchGlobal.BlockStitchPara(true);
            BP.BlockStitchType = type;
            BP.BlockColor = Color.Red;
            BP.Motif_w = BP.n_Motif_w = BP.Motif_h = BP.n_Motif_h = 5;
            BP.MotifPath = new List<PointF>(Motif);

            AssertRegionStitches(Run(dlg => Apply(dlg, BP, null)));
        }

        /// <summary>
        /// A radial fill given a begin point on the outline starts there: the join from the begin
        /// point along the outline comes before the fill, not after it.
        /// </summary>
        [Fact]
        public void RadialFillStartsAtTheBeginPoint()
        {
            GraphicsPathEllipse(out List<PointF> cps);
            RadialStitch rs = new RadialStitch(new List<List<PointF>> { cps }, new List<List<List<PointF>>> { new List<List<PointF>>() },
                new List<bool> { true }, ZH_StitchGlobal.BlockStitchOptionType.Radial);
            rs.CenterP = new PointF(CX, CY);
            rs.BeginP = cps[6];

            Assert.Equal("", rs.GenStitches());

            Assert.True(rs.Stitch_Points.Count > 20);
            Assert.Equal(rs.BeginP, rs.Stitch_Points[0]);
        }

        /// <summary>
        /// A fill at stitch frequency 100 leaves no length to vary, so it stitches at the full
        /// length as at 0; the table of row lengths must not grow without end.
        /// </summary>
        [Fact]
        public void FillAtFrequency100StitchesAsAt0()
        {
            ZH_StitchGlobal.BlockStitchPara BP = new ZH_StitchGlobal.BlockStitchPara(true);
            BP.BlockStitchType = ZH_StitchGlobal.BlockStitchOptionType.FixedPath;
            List<PointF> square = new List<PointF> { new PointF(0, 0), new PointF(80, 0), new PointF(80, 60), new PointF(0, 60), new PointF(0, 0) };
            Func<int, List<PointF>> fill = frequency =>
            {
                ZH_StitchGlobal.BlockStitchPara para = BP;
                para.StitchFrequency = frequency;
                return clsStitchGenerator.GenStitches(para, ZH_StitchGlobal.VectorPathType.LINE, square).StitchPoints.Select(s => s.Pt).ToList();
            };

            System.Threading.Tasks.Task<List<PointF>> full = System.Threading.Tasks.Task.Run(() => fill(100));
            Assert.True(full.Wait(TimeSpan.FromSeconds(20)), "the fill at frequency 100 does not end");
            Assert.True(full.Result.Count > 20);
            Assert.Equal(fill(0), full.Result);
        }

        /// <summary>
        /// A fill around a hole is cut into several blocks. Each block after the first starts at
        /// the row end next to where the one before stopped, so no stitch runs across the hole.
        /// </summary>
        [Theory]
        [InlineData(0)]
        [InlineData(30)]
        public void FillAroundAHoleNeverStitchesAcrossIt(double angle)
        {
            List<List<PointF>> cps = new List<List<PointF>>();
            foreach (RectangleF r in new[] { new RectangleF(30, 20, 140, 110), new RectangleF(70, 50, 60, 50) })
                using (System.Drawing.Drawing2D.GraphicsPath gp = new System.Drawing.Drawing2D.GraphicsPath())
                {
                    gp.AddEllipse(r);
                    cps.Add(new List<PointF>(gp.PathPoints));
                    if (cps.Last()[0] != cps.Last().Last()) cps.Last().Add(cps.Last()[0]);
                }
            FillStitch fs = new FillStitch(cps, new List<List<List<PointF>>> { new List<List<PointF>>(), new List<List<PointF>>() },
                new List<bool> { true, true }, ZH_StitchGlobal.BlockStitchOptionType.FixedPath);
            fs.StitchAngle = angle;

            Assert.Equal("", fs.GenStitches());

            Assert.True(fs.ChildBlocks.Blocks.Count > 1);
            List<PointF> stitches = fs.ChildBlocks.G_StitchPoints.SelectMany(g => g).ToList();
            Assert.True(stitches.Count > 100, "stitch points: " + stitches.Count);
            // The hole, 2 units smaller all round: no point of any stitch may lie inside it.
            Func<PointF, PointF, bool> acrossHole = (a, b) => Enumerable.Range(0, 21).Any(k =>
                Math.Pow((a.X + k / 20f * (b.X - a.X) - 100) / 28, 2) + Math.Pow((a.Y + k / 20f * (b.Y - a.Y) - 75) / 23, 2) < 1);
            int across = Enumerable.Range(1, stitches.Count - 1).FirstOrDefault(i => acrossHole(stitches[i - 1], stitches[i]));
            Assert.True(across == 0, "across the hole: " + stitches[Math.Max(across - 1, 0)] + " to " + stitches[across]);
        }

        [Theory]
        [InlineData(ZH_StitchGlobal.LineStitchOptionType.Zigzag)]
        [InlineData(ZH_StitchGlobal.LineStitchOptionType.Triple)]
        [InlineData(ZH_StitchGlobal.LineStitchOptionType.Motif)]
        [InlineData(ZH_StitchGlobal.LineStitchOptionType.EV)]
        public void OutlineStitchTypeStitchesAlongTheOutline(ZH_StitchGlobal.LineStitchOptionType type)
        {
            ZH_StitchGlobal.LineStitchPara LP = new ZH_StitchGlobal.LineStitchPara(true);
            LP.LineStitchType = type;
            LP.LineColor = Color.Blue;
            LP.Motif_w = LP.n_Motif_w = LP.Motif_h = LP.n_Motif_h = 5;
            LP.MotifPath = new List<PointF>(Motif);

            AssertOutlineStitches(Run(dlg => Apply(dlg, null, LP)));
        }

        /// <summary>
        /// An open line with a start point set begins its stitches there, also where the point
        /// shares one coordinate with the line's first stitch.
        /// </summary>
        [Theory]
        [InlineData(ZH_StitchGlobal.LineStitchOptionType.Running)]
        [InlineData(ZH_StitchGlobal.LineStitchOptionType.Triple)]
        public void OpenLineStitchesFromTheStartPoint(ZH_StitchGlobal.LineStitchOptionType type)
        {
            ZH_StitchGlobal.LineStitchPara LP = new ZH_StitchGlobal.LineStitchPara(true);
            LP.LineStitchType = type;
            LP.StartP = new PointF(30, 0);
            List<PointF> polyline = new List<PointF> { new PointF(0, 0), new PointF(100, 0), new PointF(100, 60) };

            List<clsStitchPoint> stitches = clsStitchGenerator.GenStitches(LP, ZH_StitchGlobal.VectorPathType.lineSimple, polyline).StitchPoints;

            Assert.Equal(LP.StartP, stitches[0].Pt);
        }

        /// <summary>
        /// Picture mode from Build Stitches: red and blue are picked from the picture, Apply makes
        /// their regions, the Vectorize button (shown in picture mode) fits the curves, and Sew
        /// Setting, Layout and Finish give one fill block over the rectangle and one over the disc,
        /// which Layout already shows.
        /// The dialog is never shown, so Finish's closing question (a modal box) is not asked.
        /// </summary>
        [Fact]
        public void PictureGoesThroughVectorizeToABlockPerColor()
        {
            Bitmap bmp = new Bitmap(120, 80);
            RectangleF rect = new RectangleF(10, 15, 40, 50);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.Clear(Color.White);
                g.FillRectangle(Brushes.Red, rect);
                g.FillEllipse(Brushes.Blue, 60, 15, 50, 50);
            }
            ZH_StitchGlobal.StitchPara para = new ZH_StitchGlobal.StitchPara(true);
            ZH_StitchGlobal.StitchPoints points = new ZH_StitchGlobal.StitchPoints(true);
            using (PicStitchMain dlg = new PicStitchMain(bmp, ref para, ref points, new List<clsMotifData>()))
            {
                Call(dlg, "OnLoad", EventArgs.Empty);
                PictureBox picture = (PictureBox)Field(dlg, "pictureBox");
                float zoom = picture.Image.Width / 120f;
                List<Button> colours = (List<Button>)Field(dlg, "Array_button");
                foreach (Point at in new[] { new Point(20, 30), new Point(85, 40) })
                {
                    Call(dlg, "pictureBox_MouseDown", picture, new MouseEventArgs(MouseButtons.Left, 1, (int)(at.X * zoom), (int)(at.Y * zoom), 0));
                    Button free = colours.First(b => b.Text == "x");
                    Call(dlg, "butColor1_Click", free, EventArgs.Empty);
                }
                Call(dlg, "btnCR_Apply_Click", null, EventArgs.Empty);

                ToolStripButton vectorize = (ToolStripButton)Field(dlg, "btnCurveFitting");
                Assert.True(vectorize.Available);
                vectorize.PerformClick();
                ((ToolStripButton)Field(dlg, "btnStitchSet")).PerformClick();
                Call(dlg, "btnRegionSelectAll_MouseClick", null, Click);
                object form = Field(dlg, "ParaInfo");
                ((ComboBox)Field(form, "cboBlockStitchType")).SelectedIndex = 1;
                ((NumericUpDown)Field(form, "nudAngle2")).Value = 30;
                ((Panel)Field(form, "pnlFillPicker")).BackColor = Color.Green;
                Call(form, "btnStitchPara_Apply_Click", null, EventArgs.Empty);
                ((ToolStripButton)Field(dlg, "btnStitchPath")).PerformClick();
                Bitmap layout = new Bitmap(picture.Width, picture.Height);   // Layout shows both blocks' stitches, drawn at the canvas's pan
                picture.DrawToBitmap(layout, new Rectangle(Point.Empty, picture.Size));
                foreach (Point at in new[] { new Point(30, 40), new Point(85, 40) })
                    Assert.Contains(Enumerable.Range(-8, 17), d => layout.GetPixel((int)((at.X + d) * zoom + clsFunction.Pan.X), (int)(at.Y * zoom + clsFunction.Pan.Y)).ToArgb() != Color.FromArgb(240, 250, 255).ToArgb());
                Call(dlg, "btnHome_Click", Field(dlg, "btnReturn"), EventArgs.Empty);   // Finish
                Assert.Equal(DialogResult.OK, dlg.DialogResult);
            }
            List<List<PointF>> blocks = points.StitchPoints_Block.Select(b => b.StitchPoints.Select(s => s.Pt).ToList()).Where(b => b.Count > 20).ToList();
            Assert.Equal(2, blocks.Count);
            rect.Inflate(2, 2);   // traced along the pixels, the outlines lie within a pixel or two
            Assert.Single(blocks, b => b.All(rect.Contains));
            Assert.Single(blocks, b => b.All(p => Math.Pow(p.X - 85, 2) + Math.Pow(p.Y - 40, 2) <= 27 * 27));
            Assert.All(para.BlockSPara, b => Assert.Equal(30, b.StitchAngle));
        }

        /// <summary>
        /// A stitch type chosen with the mouse shows its settings panel; Mono raises
        /// SelectionChangeCommitted after SelectedIndexChanged (Windows before), for either combo.
        /// </summary>
        [Fact]
        public void ChosenStitchTypeShowsItsSettingsPanelInMonosEventOrder()
        {
            Type formType = typeof(PicStitchMain).Assembly.GetType("PicStitch.frmParaSetting");
            using (Form form = (Form)Activator.CreateInstance(formType, true))
            {
                form.Show();
                MethodInfo commit = typeof(ComboBox).GetMethod("OnSelectionChangeCommitted", BindingFlags.Instance | BindingFlags.NonPublic);
                foreach (string part in new[] { "Block", "Line" })
                {
                    object[] show = part == "Block" ? new object[] { new ZH_StitchGlobal.BlockStitchPara(true), false, false } : new object[] { new ZH_StitchGlobal.LineStitchPara(true), false };
                    formType.GetMethod("ShowParaInfo", show.Select(a => a.GetType()).ToArray()).Invoke(form, show);
                    ComboBox type = (ComboBox)Field(form, "cbo" + part + "StitchType");
                    type.SelectedIndex = 1;
                    commit.Invoke(type, new object[] { EventArgs.Empty });
                    Assert.True(((Panel)Field(form, part == "Block" ? "pnlSatinStitch" : "pnlRunningStitch")).Visible, part);
                }
            }
        }

        /// <summary>
        /// A region or outline whose stored stitch type the form's list does not offer (satin,
        /// triple) is shown with no type chosen instead of failing.
        /// </summary>
        [Fact]
        public void StoredTypeTheListDoesNotOfferIsShownUnchosen()
        {
            Type formType = typeof(PicStitchMain).Assembly.GetType("PicStitch.frmParaSetting");
            using (Form form = (Form)Activator.CreateInstance(formType, true))
            {
                form.Show();
                ZH_StitchGlobal.BlockStitchPara BP = new ZH_StitchGlobal.BlockStitchPara(true);
                BP.BlockStitchType = ZH_StitchGlobal.BlockStitchOptionType.SatinStitch;
                ZH_StitchGlobal.LineStitchPara LP = new ZH_StitchGlobal.LineStitchPara(true);
                LP.LineStitchType = ZH_StitchGlobal.LineStitchOptionType.TripleStitch;
                foreach (object[] show in new[] { new object[] { BP, true, false }, new object[] { LP, true } })
                {
                    try { formType.GetMethod("ShowParaInfo", show.Select(a => a.GetType()).ToArray()).Invoke(form, show); }
                    catch (TargetInvocationException ex) { throw ex.InnerException; }
                    ComboBox type = (ComboBox)Field(form, show.Length == 3 ? "cboBlockStitchType" : "cboLineStitchType");
                    Assert.Equal(-1, type.SelectedIndex);
                }
            }
        }

        /// <summary>
        /// The settings form's angle dial: dragging towards the upper right (slope S = -1) and
        /// letting go sets the fill angle to 45; typing 90 turns the dial upright.
        /// </summary>
        [Fact]
        public void AngleDialSetsTheFillAngle()
        {
            Type formType = typeof(PicStitchMain).Assembly.GetType("PicStitch.frmParaSetting");
            using (Form form = (Form)Activator.CreateInstance(formType, true))
            {
                Angle dial = (Angle)Field(form, "angle");
                MethodInfo down = typeof(Control).GetMethod("OnMouseDown", BindingFlags.Instance | BindingFlags.NonPublic);
                MethodInfo up = typeof(Control).GetMethod("OnMouseUp", BindingFlags.Instance | BindingFlags.NonPublic);
                Assert.Equal(new Size(28, 26), dial.Size);
                Point upRight = new Point(24, 2);   // 10.5 right of and above the centre (13.5, 12.5)
                down.Invoke(dial, new object[] { new MouseEventArgs(MouseButtons.Left, 1, upRight.X, upRight.Y, 0) });
                up.Invoke(dial, new object[] { new MouseEventArgs(MouseButtons.Left, 1, upRight.X, upRight.Y, 0) });

                NumericUpDown angleBox = (NumericUpDown)Field(form, "nudAngle2");
                Assert.Equal(45m, angleBox.Value);

                angleBox.Value = 90;
                Assert.True(float.IsPositiveInfinity(dial.S));
            }
        }

        /// <summary>
        /// The cross fill lays two sets of lines that cross at right angles, each kept to the
        /// stretches inside the region (pairs of cut knots), and sews them into Stitch_Points2.
        /// </summary>
        [Fact]
        public void CrossStitchCutsBothLineSetsToTheRegion()
        {
            GraphicsPathEllipse(out List<PointF> cps);
            CrossStitch cs = new CrossStitch(new List<List<PointF>> { cps }, new List<List<List<PointF>>> { new List<List<PointF>>() },
                new List<bool> { true }, ZH_StitchGlobal.BlockStitchOptionType.Cross);
            cs.CrossStitchGauge = 50;   // 5 mm, in tenths
            cs.CrossStitchType = ZH_StitchGlobal.BlockStitchDetailType.CrossStitchType2;

            Assert.Equal("", cs.GenStitches());

            // Upright cross: the first set runs horizontally, the second vertically.
            Assert.True(cs.CrossLine1.Count > 3 && cs.CrossLine2.Count > 3);
            List<List<PointF>> set1 = cs.CrossLine1.Select(l => (List<PointF>)Field(l, "cut_knots")).ToList();
            List<List<PointF>> set2 = cs.CrossLine2.Select(l => (List<PointF>)Field(l, "cut_knots")).ToList();
            Assert.All(set1, k => Assert.True(k.Count % 2 == 0 && k.All(p => Math.Abs(p.Y - k[0].Y) < 0.01)));
            Assert.All(set2, k => Assert.True(k.Count % 2 == 0 && k.All(p => Math.Abs(p.X - k[0].X) < 0.01)));
            Assert.All(set1.Concat(set2).SelectMany(k => k), p => Assert.InRange(Ellipse(p, 0), 0.97, 1.03));
            Assert.All(cs.Stitch_Points2, s => Assert.True(Ellipse(s.Pt, 1) <= 1));
            Assert.True(cs.Stitch_Points2.Count > 20);
        }

        private static void GraphicsPathEllipse(out List<PointF> cps)
        {
            using (System.Drawing.Drawing2D.GraphicsPath gp = new System.Drawing.Drawing2D.GraphicsPath())
            {
                gp.AddEllipse(CX - RX, CY - RY, 2 * RX, 2 * RY);
                cps = new List<PointF>(gp.PathPoints);
            }
            if (cps[0] != cps[cps.Count - 1]) cps.Add(cps[0]);
        }

        /// <summary>
        /// WorkSystem hands lines to the stitch generator either as Bezier points (lineBezier) or
        /// as plain polylines (lineSimple); a polyline is turned into Bezier points first, Bezier
        /// points are used as they are. Both give the same running stitches along the line.
        /// </summary>
        [Fact]
        public void StitchGeneratorTakesLinesAsBezierOrAsPolyline()
        {
            ZH_StitchGlobal.LineStitchPara LP = new ZH_StitchGlobal.LineStitchPara(true);
            LP.LineStitchType = ZH_StitchGlobal.LineStitchOptionType.Running;
            List<PointF> polyline = new List<PointF> { new PointF(0, 0), new PointF(100, 0), new PointF(100, 60) };
            List<PointF> bezier = new List<PointF> { new PointF(0, 0), new PointF(50, 0), new PointF(50, 0), new PointF(100, 0), new PointF(100, 30), new PointF(100, 30), new PointF(100, 60) };

            List<clsStitchPoint> fromLine = clsStitchGenerator.GenStitches(LP, ZH_StitchGlobal.VectorPathType.lineSimple, polyline).StitchPoints;
            List<clsStitchPoint> fromBezier = clsStitchGenerator.GenStitches(LP, ZH_StitchGlobal.VectorPathType.lineBezier, bezier).StitchPoints;

            Assert.True(fromLine.Count > 5);
            Assert.Equal(fromBezier.Select(s => s.Pt), fromLine.Select(s => s.Pt));
            Assert.All(fromLine, s => Assert.True((Math.Abs(s.Pt.Y) < 0.5 && s.Pt.X <= 100.5) || Math.Abs(s.Pt.X - 100) < 0.5));
        }
    }
}
