/*
 * Runs the font, font pattern, motif and mark designers end to end: Start opens the main window
 * for an AppType, Menu clicks items by their text path, and Mouse and Clicks raise mouse events on
 * the canvas at pixel points computed from design points through the zoom and pan. Timers answer
 * prompts, dialogs and message boxes from inside their modal loops. Assertions read the work
 * area's GraphicsList, some of it through reflection on private fields. The Build Stitches helper
 * posts a job into the picture-to-stitch dialog, records what it sees and rethrows any failure
 * only after the dialog has closed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CommonLib;
using Designer;
using WorkSystem;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The font, font pattern, motif and mark designers, started as the program starts them (the
    /// main window for that AppType) and driven through its menus and mouse events on the canvas.
    /// </summary>
    public class DesignerAppsJobsTests
    {
        internal static MainForm Start(AppType app)
        {
            // The constructor takes the AppType that picks which designer the window becomes.
            MainForm form = new MainForm(app);
            form.Show();
            // DoEvents lets load handlers run before a test touches form.Work.
            Application.DoEvents();
            return form;
        }

        /// <summary>
        /// Each step matches a menu item's text with '&amp;' mnemonics removed, then descends into
        /// that item's drop-down; First throws when a step finds no item, and an empty path returns
        /// null.
        /// </summary>
        internal static ToolStripMenuItem Find(MainForm form, params string[] path)
        {
            ToolStripItemCollection items = form.MainMenu.Items;
            ToolStripMenuItem item = null;
            foreach (string text in path)
            {
                item = items.OfType<ToolStripMenuItem>().First(m => m.Text.Replace("&", "") == text);
                items = item.DropDownItems;
            }
            return item;
        }

        internal static void Menu(MainForm form, params string[] path)
        {
            // DoEvents after the click handles messages the command queued before the test looks
            // at the result.
            Find(form, path).PerformClick();
            Application.DoEvents();
        }

        // Mouse events at a design point go to the canvas, which hands them to the active tool.
        private static void Mouse(WorkArea wa, string what, MouseButtons button, PointF pt, int clicks = 1)
        {
            // The canvas is found by name anywhere below the work area; Single throws unless
            // exactly one control has that name.
            Control canvas = wa.Controls.Find("picWorkArea", true).Single();
            // Design point to canvas pixel: x * ZoomScale + Pan.X, rounded; with ZoomScale 2 and
            // Pan.X 300, x = -100 lands on pixel 100.
            Point p = new Point((int)Math.Round(pt.X * wa.ZoomScale + wa.Pan.X), (int)Math.Round(pt.Y * wa.ZoomScale + wa.Pan.Y));
            // Control's protected OnMouseDown, OnMouseMove and similar methods, taking a
            // MouseEventArgs, raise the event directly, without real input or a visible cursor.
            MethodInfo raise = typeof(Control).GetMethod("On" + what, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(MouseEventArgs) }, null);
            raise.Invoke(canvas, new object[] { new MouseEventArgs(button, clicks, p.X, p.Y, 0) });
        }

        // Clicks the points; the last one is a double click, which ends a multi-point tool.
        private static void Clicks(WorkArea wa, params PointF[] pts)
        {
            foreach (PointF pt in pts)
            {
                // A move first, so tools that follow the pointer see it over the point before the
                // press.
                Mouse(wa, "MouseMove", MouseButtons.None, pt);
                Mouse(wa, "MouseDown", MouseButtons.Left, pt);
                Mouse(wa, "MouseUp", MouseButtons.Left, pt);
            }
            PointF last = pts[pts.Length - 1];
            // A second press with a click count of 2 and a double-click event on the last point
            // end the tool.
            Mouse(wa, "MouseDown", MouseButtons.Left, last, 2);
            Mouse(wa, "MouseDoubleClick", MouseButtons.Left, last, 2);
            Mouse(wa, "MouseUp", MouseButtons.Left, last);
        }

        private static GraphicShape[] Layer(WorkArea wa)
        {
            // Every design object, in layer order from index 0.
            return Enumerable.Range(0, wa.GraphicsData.DesignLayerCount).Select(i => wa.GraphicsData.GetDesignObject(i)).ToArray();
        }

        private static object Call(WorkArea wa, string method, params object[] args)
        {
            // Looks only at non-public instance methods; an exception inside comes wrapped in
            // TargetInvocationException.
            return typeof(WorkArea).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(wa, args);
        }

        // Answers the host's one-line prompt (Font / Letter...) from a timer in its message loop.
        private static void Letter(MainForm form, string letter)
        {
            // Polls every 50 ms for a visible form titled Letter, types the letter into its only
            // text box and presses its accept button.
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                Form dlg = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == "Letter" && f.Visible);
                if (dlg == null) return;
                timer.Stop();
                dlg.Controls.OfType<TextBox>().Single().Text = letter;
                ((Button)dlg.AcceptButton).PerformClick();
            };
            timer.Start();
            // The menu command shows the prompt modally, so the timer is started before it and
            // does its work inside that modal loop.
            Menu(form, "Font", "Letter", "New Letter...");
        }

        [Fact]
        public void FontDesignerLetterGetsBlockSkeletonAndStitches()
        {
            using (MainForm form = Start(AppType.FontDesigner))
            {
                WorkArea wa = form.Work;
                Letter(form, "I");
                shapeFont font = wa.GetFontObject();
                // The letter id is the character code minus 32: 'I' is 73, id 41.
                Assert.Equal('I' - 32, font.LetterID);
                RectangleF r = font.SizeRectangle;

                // lasso round the letter's outline, make a block of it, draw its skeleton
                wa.GridSnap = false;
                Menu(form, "Tools", "FontMarkArea");
                PointF[] box = { new PointF(r.Left, r.Top), new PointF(r.Right, r.Top), new PointF(r.Right, r.Bottom), new PointF(r.Left, r.Bottom) };
                // The four corners of the letter's bounding box, clicked in turn, the last one
                // double-clicked to close the lasso.
                Clicks(wa, box);
                // The lasso holds exactly the four clicked points.
                Assert.Equal(4, wa.GraphicsData.SelectPathPoints);
                Menu(form, "Font", "Convert To Block");
                Menu(form, "Tools", "FontSKLine");
                float x = r.Left + r.Width / 2;
                // A vertical skeleton line down the middle of the letter, from its top to its
                // bottom.
                Clicks(wa, new PointF(x, r.Top), new PointF(x, r.Bottom));
                Assert.NotNull(wa.GetFontBlockList().Single().Skeleton);

                // View Stitches toggles: the first use adds one stitch layer, the second removes
                // it.
                Menu(form, "Font", "View Stitches");
                Assert.Equal(1, wa.GraphicsData.StitchLayerCount);
                Menu(form, "Font", "View Stitches");
                Assert.Equal(0, wa.GraphicsData.StitchLayerCount);
            }
        }

        [Fact]
        public void FontDesignerLetterWithCurvesGetsItsOutlines()
        {
            using (MainForm form = Start(AppType.FontDesigner))
            {
                Letter(form, "O");
                int outlines = Enumerable.Range(0, form.Work.GraphicsData.DesignLayerCount)
                    .Count(i => form.Work.GraphicsData.GetDesignObject(i) is shapeFontOutline);
                // The O yields two outlines, the outer ring and the inner one.
                Assert.Equal(2, outlines);
            }
        }

        [Fact]
        public void FontDesignerTracesTheLetterOfAnImportedImage()
        {
            // A 200 by 200 white picture with a large bold black O, saved as PNG for the import.
            string path = Path.Combine(Path.GetTempPath(), "designers_test_o.png");
            using (Bitmap bmp = new Bitmap(200, 200))
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.Clear(Color.White);
                g.DrawString("O", new Font(FontFamily.GenericSansSerif, 110, FontStyle.Bold), Brushes.Black, 10, 10);
                bmp.Save(path);
            }
            try
            {
                using (MainForm form = Start(AppType.FontDesigner))
                {
                    WorkArea wa = form.Work;
                    Letter(form, "O");
                    // the Image tool places the imported picture (its white becomes transparent)
                    wa.ImportImage(path);
                    // A press on the canvas places the imported picture at (-100,-150).
                    Mouse(wa, "MouseDown", MouseButtons.Left, new PointF(-100, -150));
                    Menu(form, "Edit", "Select All");
                    Menu(form, "Font", "Outline From Image");
                    RectangleF image = Enumerable.Range(0, wa.GraphicsData.DesignLayerCount).Select(i => wa.GraphicsData.GetDesignObject(i))
                        .OfType<shapeImage>().Single().SizeRectangle;
                    var outlines = Enumerable.Range(0, wa.GraphicsData.DesignLayerCount).Select(i => wa.GraphicsData.GetDesignObject(i))
                        .OfType<shapeFontOutline>().ToList();
                    // the ring of the O, not the picture's border
                    Assert.Equal(2, outlines.Count);
                    // Each outline is narrower than 90% of the picture's width, so none of them
                    // follows the picture's edge.
                    Assert.All(outlines, o => Assert.True(o.SizeRectangle.Width < image.Width * 0.9f));
                }
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void PatternBlocksStitchAndAreSavedAndOpened()
        {
            // A diamond drawn as a closed polyline on the left and one drawn as a closed Bezier on
            // the right, both filled blocks.
            string path = Path.Combine(Path.GetTempPath(), "designers_test.fpd");
            using (MainForm form = Start(AppType.FontPatternDesigner))
            {
                WorkArea wa = form.Work;
                wa.GridSnap = false;
                Menu(form, "Tools", "ClosedPolyline");
                Clicks(wa, new PointF(-150, 0), new PointF(-100, -50), new PointF(-50, 0), new PointF(-100, 50));
                Menu(form, "Tools", "ClosedBezier");
                Clicks(wa, new PointF(50, 0), new PointF(100, -50), new PointF(150, 0), new PointF(100, 50));
                // Deselecting first makes the stitch view cover every block, not only a selection.
                Menu(form, "Edit", "Select None");

                // both fill blocks stitch
                Menu(form, "Pattern", "View Block Stitches");
                Assert.Equal(2, wa.GraphicsData.StitchLayerCount);
                // The second click switches the stitch view off again before saving.
                Menu(form, "Pattern", "View Block Stitches");

                try
                {
                    // Saved and read back into the same work area; both calls return true on
                    // success.
                    Assert.True(wa.WriteFPD(path));
                    Assert.True(wa.ReadFPD(path));
                    // the two blocks and the guide monogram
                    Assert.Equal(3, wa.GraphicsData.DesignLayerCount);
                }
                finally
                {
                    File.Delete(path);
                }
            }
        }

        // The designer's marked regions: each region's mark type with the bounds of its rings (the
        // outer one first, then its holes).
        private static List<Tuple<RegionTypes, RectangleF[]>> MarkedRegions(WorkArea wa)
        {
            BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
            IList marks = (IList)typeof(GraphicsList).GetField("MarkPointList", flags).GetValue(wa.GraphicsData);
            var list = new List<Tuple<RegionTypes, RectangleF[]>>();
            foreach (object region in (IList)typeof(GraphicsList).GetField("MarkRegionList", flags).GetValue(wa.GraphicsData))
            {
                int idx = (int)region.GetType().GetField("MarkPtIdx").GetValue(region);
                // Regions with a negative MarkPtIdx carry no mark and are left out.
                if (idx < 0) continue;
                var rings = (List<List<PointF>>)region.GetType().GetField("RegionPtsList").GetValue(region);
                // The mark type comes from the mark point the region refers to; each ring's points
                // become their bounding box.
                list.Add(Tuple.Create((RegionTypes)marks[idx].GetType().GetField("MarkType").GetValue(marks[idx]), rings.Select(r =>
                    RectangleF.FromLTRB(r.Min(p => p.X), r.Min(p => p.Y), r.Max(p => p.X), r.Max(p => p.Y))).ToArray()));
            }
            return list;
        }

        [Fact]
        public void FontDesignerLetterBandIsTenMillimetresInTextOfSizeTen()
        {
            // The letter design is written to a FOD file and then used by the EZDesign Text tool
            // in a second window.
            string path = Path.Combine(Path.GetTempPath(), "designers_test_band.fod");
            float bandShare;
            using (MainForm form = Start(AppType.FontDesigner))
            {
                WorkArea wa = form.Work;
                wa.GridSnap = false;
                // what Font > Letter... does with the answer "I"
                wa.AddFontObject('I' - 32, "I", FontFamily.GenericSansSerif.Name, 0, 100, 1f);
                RectangleF r = wa.GetFontObject().SizeRectangle;
                Menu(form, "Tools", "FontMarkArea");
                Clicks(wa, new PointF(r.Left, r.Top), new PointF(r.Right, r.Top), new PointF(r.Right, r.Bottom), new PointF(r.Left, r.Bottom));
                Menu(form, "Font", "Convert To Block");
                Menu(form, "Tools", "FontSKLine");
                Clicks(wa, new PointF(r.Left + r.Width / 2, r.Top), new PointF(r.Left + r.Width / 2, r.Bottom));
                Menu(form, "Font", "Save Letter Design");
                // The FOD file type is chosen before WriteFOD.
                Menu(form, "Font", "File Type", "FOD");
                wa.FontDesignName = "Band";
                Assert.True(wa.WriteFOD(path));
                // the letter's share of the designer's band, ±500 pixels per 0.1 mm
                bandShare = wa.GetFontBlockList().Single().DesignData.SizeRectangle.Height / (1000 * wa.RealScaleY);
            }
            try
            {
                using (MainForm form = Start(AppType.EZDesign))
                {
                    WorkArea wa = form.Work;
                    // what the Text tool builds from its text manager's answer: "I" at size 10
                    shapeTextDesign text = new shapeTextDesign(0, 0, "I", "Band", 10, 1, path, new List<int> { 'I' - 32 }, wa.RealScaleX, wa.RealScaleY);
                    // CreateTextDesignData is private; it returns true when it has built the
                    // text's stitch design.
                    Assert.True((bool)Call(wa, "CreateTextDesignData", text));
                    // The height divided by RealScaleY and multiplied by 0.1 gives millimetres,
                    // checked against ten times the letter's share of the band.
                    Assert.InRange(text.SizeRectangle.Height / wa.RealScaleY * 0.1f, bandShare * 10 - 0.1f, bandShare * 10 + 0.1f);
                }
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void TextMonogramIsMadeFromTheShippedPatternFont()
        {
            using (MainForm form = Start(AppType.EZDesign))
            {
                WorkArea wa = form.Work;
                // the one font the monogram's text manager offers, then "ABC" at size 10 in it
                var font = ((List<KeyValuePair<string, string>>)Call(wa, "GetTextFontList", (short)3)).Single();
                // Letter ids 33, 34 and 35 are 'A', 'B' and 'C' minus 32; only the file name part
                // of the path is passed.
                shapeTextDesign text = new shapeTextDesign(0, 0, "ABC", font.Key, 10, 3, Path.GetFileName(font.Value), new List<int> { 33, 34, 35 }, wa.RealScaleX, wa.RealScaleY);
                Assert.True((bool)Call(wa, "CreateTextDesignData", text));
                // The built text's height must come to between 9 and 10.5 mm.
                Assert.InRange(text.SizeRectangle.Height / wa.RealScaleY * 0.1f, 9f, 10.5f);
            }
        }

        [Fact]
        public void StitchLineTriangleConvertsToAPatternBlockWhoseStitchesShow()
        {
            using (MainForm form = Start(AppType.FontPatternDesigner))
            {
                WorkArea wa = form.Work;
                wa.GridSnap = false;
                Menu(form, "Tools", "StitchLine");
                // Three points with the last one double-clicked draw an open stitch line, a
                // triangle's three corners.
                Clicks(wa, new PointF(-100, -50), new PointF(100, -30), new PointF(0, 50));
                Menu(form, "Pattern", "Convert To Pattern Block");
                // Conversion makes a single polyline block of the closed-line kind.
                Assert.Equal((int)shapePattern.PatternBlockType.closedLineBlock, Layer(wa).OfType<shapePolylineBlock>().Single().GetBlockType());
                Menu(form, "Pattern", "View Block Stitches");
                // The converted block stitches: one stitch layer appears.
                Assert.Equal(1, wa.GraphicsData.StitchLayerCount);
            }
        }

        [Fact]
        public void ImportedPictureOutlineConvertsToABezierStitch()
        {
            // A solid black ellipse on white, the picture whose outline is traced.
            string path = Path.Combine(Path.GetTempPath(), "designers_test_ellipse.png");
            using (Bitmap bmp = new Bitmap(200, 200))
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.Clear(Color.White);
                g.FillEllipse(Brushes.Black, 40, 60, 120, 80);
                bmp.Save(path);
            }
            try
            {
                using (MainForm form = Start(AppType.FontPatternDesigner))
                {
                    WorkArea wa = form.Work;
                    wa.ImportImage(path);
                    // Places the imported picture at (-100,-100).
                    Mouse(wa, "MouseDown", MouseButtons.Left, new PointF(-100, -100));
                    Menu(form, "Edit", "Select All");
                    Menu(form, "Pattern", "Outline From Image");
                    // Select All again, so the traced outline is selected for conversion.
                    Menu(form, "Edit", "Select All");
                    Menu(form, "Pattern", "Convert To Bezier Stitch");
                    // Exactly one Bezier block results, and its block type is bezierBlock.
                    Assert.Equal((int)shapePattern.PatternBlockType.bezierBlock, Layer(wa).OfType<shapeBezierBlock>().Single().GetBlockType());
                }
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void MarkDesignerMarksTheInnermostRegion()
        {
            using (MainForm form = Start(AppType.MarkDesigner))
            {
                WorkArea wa = form.Work;
                wa.GridSnap = false;
                // a square cut in two by a line: two regions inside the square
                Menu(form, "Tools", "Polyline");
                // Five points with the first repeated at the end close the square.
                Clicks(wa, new PointF(-100, -100), new PointF(100, -100), new PointF(100, 100), new PointF(-100, 100), new PointF(-100, -100));
                Menu(form, "Tools", "Polyline");
                // The line runs from x -120 to 120, past both sides of the square.
                Clicks(wa, new PointF(-120, 0), new PointF(120, 0));

                Menu(form, "Tools", "EmbossRegion");
                // A single double-clicked point per region tool marks the region under it: emboss
                // in the upper half, engrave in the lower.
                Clicks(wa, new PointF(0, -50));
                Menu(form, "Tools", "EngraveRegion");
                Clicks(wa, new PointF(0, 50));

                // each mark holds the half it was put in, not the whole square
                var marked = MarkedRegions(wa);
                Assert.Equal(2, marked.Count);
                // The emboss region is the upper half alone: one ring whose bottom lies on the
                // cutting line, within ±2.
                Assert.InRange(marked.Single(m => m.Item1 == RegionTypes.Emboss).Item2.Single().Bottom, -2f, 2f);
                // The engrave region is the lower half alone: one ring whose top lies on the line.
                Assert.InRange(marked.Single(m => m.Item1 == RegionTypes.Engrave).Item2.Single().Top, -2f, 2f);
            }
        }

        [Fact]
        public void MarkDesignerRingRegionKeepsItsHole()
        {
            using (MainForm form = Start(AppType.MarkDesigner))
            {
                WorkArea wa = form.Work;
                wa.GridSnap = false;
                Menu(form, "Tools", "Polyline");
                // An outer square 200 wide and an inner one 100 wide, both centred on the origin.
                Clicks(wa, new PointF(-100, -100), new PointF(100, -100), new PointF(100, 100), new PointF(-100, 100), new PointF(-100, -100));
                Menu(form, "Tools", "Polyline");
                Clicks(wa, new PointF(-50, -50), new PointF(50, -50), new PointF(50, 50), new PointF(-50, 50), new PointF(-50, -50));

                Menu(form, "Tools", "EmbossRegion");
                // (-75,0) lies between the squares and (0,0) inside the inner one.
                Clicks(wa, new PointF(-75, 0));
                Menu(form, "Tools", "EngraveRegion");
                Clicks(wa, new PointF(0, 0));

                // the ring is the outer square less the inner one, which is a region of its own
                var marked = MarkedRegions(wa);
                RectangleF[] ring = marked.Single(m => m.Item1 == RegionTypes.Emboss).Item2;
                // Widths are rounded to tens, so 199.6 becomes 200; the ring lists the outer
                // square first, then its hole.
                Assert.Equal(new[] { 200f, 100f }, ring.Select(r => (float)Math.Round(r.Width / 10) * 10));
                // The inner square is a region of its own, with one ring 100 wide.
                Assert.Equal(100f, (float)Math.Round(marked.Single(m => m.Item1 == RegionTypes.Engrave).Item2.Single().Width / 10) * 10);
            }
        }

        [Fact]
        public void ShippedMarksOpenWithTheirRegions()
        {
            using (MainForm form = Start(AppType.MarkDesigner))
            using (Timer timer = new Timer { Interval = 100 })
            {
                // a read error is reported in a message box: it is closed, and the read fails
                timer.Tick += (s, e) => Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.GetType().Name == "MessageBoxForm").ToList().ForEach(f => f.Close());
                timer.Start();
                WorkArea wa = form.Work;
                foreach (string name in new[] { "Cross", "Heart", "Star", "Square" })
                {
                    // The shipped marks are read from the Mark folder beside the program; the name
                    // is the message shown when a read fails.
                    Assert.True(wa.ReadMKF(Path.Combine(Application.StartupPath, "Mark", name + ".mkf")), name);
                    // Each shipped mark has at least one marked region after reading.
                    Assert.NotEmpty(MarkedRegions(wa));
                }
                // the square is embossed round a square hole
                Assert.Equal(2, MarkedRegions(wa).Single(m => m.Item1 == RegionTypes.Emboss).Item2.Length);
            }
        }

        [Fact]
        public void ShippedMotifAndPatternAreOffered()
        {
            // One motif and one pattern job, each with its menu command and the dialog type the
            // command must open.
            foreach (var job in new[] { new { App = AppType.MotifDesigner, Menu = "Motif", Item = "Select Motif...", Dialog = "frmMotifSelector" },
                                        new { App = AppType.FontPatternDesigner, Menu = "Pattern", Item = "Select Pattern...", Dialog = "frmPatternSelector" } })
            {
                using (MainForm form = Start(job.App))
                {
                    string shown = null;
                    Timer timer = new Timer { Interval = 50 };
                    timer.Tick += (s, e) =>
                    {
                        // The first visible modal form other than the main window is taken as the
                        // dialog the command opened.
                        Form dlg = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f != form && f.Visible && f.Modal);
                        if (dlg == null) return;
                        timer.Stop();
                        // Its type name is recorded and it is closed, so the menu call returns; if
                        // no dialog appears, shown stays null and the assertion fails.
                        shown = dlg.GetType().Name;
                        dlg.Close();
                    };
                    timer.Start();
                    Menu(form, job.Menu, job.Item);
                    Assert.Equal(job.Dialog, shown);
                }
            }
        }

        /// <summary>
        /// Without arguments it reads a field; with arguments it calls a method of that name, and
        /// an exception from inside is thrown again without its TargetInvocationException wrapper.
        /// </summary>
        private static object Member(object o, string name, params object[] args)
        {
            BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
            if (args.Length == 0) return o.GetType().GetField(name, flags).GetValue(o);
            try { return o.GetType().GetMethod(name, flags).Invoke(o, args); }
            catch (TargetInvocationException ex) { throw ex.InnerException; }
        }

        /// <summary>
        /// A left-button single press at the control's pixel point, rounded to whole pixels.
        /// </summary>
        private static void Press(Control c, PointF at)
        {
            typeof(Control).GetMethod("OnMouseDown", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(c, new object[] { new MouseEventArgs(MouseButtons.Left, 1, (int)Math.Round(at.X), (int)Math.Round(at.Y), 0) });
        }

        /// <summary>
        /// Stitch > Build Stitches on an imported line drawing (a rectangle cut in two by a line): in
        /// the picture-to-stitch dialog its black is picked, thinned and vectorized, which gives a
        /// left, a middle and a right outline, and in Sew Setting the left region's boundary (the
        /// left and middle outline, linked) gets a running line. The job then works on the outlines
        /// (left, middle, right) and the dialog is cancelled; its questions are answered Yes.
        /// Returns the outlines that keep a stitch setting after the job.
        /// </summary>
        private static List<int> SewSettingOfTheLeftRegion(Action<Action<string>, Action<int>, int[]> job, out int[] outlines)
        {
            // A 120 by 90 picture: a rectangle from (10,10) to (110,80) with a vertical line at x
            // 60, giving two enclosed regions.
            string path = Path.Combine(Path.GetTempPath(), "designers_test_drawing.png");
            using (Bitmap bmp = new Bitmap(120, 90))
            using (Graphics g = Graphics.FromImage(bmp))
            using (Pen pen = new Pen(Color.Black, 3))
            {
                g.Clear(Color.White);
                g.DrawRectangle(pen, 10, 10, 100, 70);
                g.DrawLine(pen, 60, 10, 60, 80);
                bmp.Save(path);
            }
            // Filled in by the job that runs inside the dialog, read after the dialog closes.
            List<int> set = null, before = null;
            int[] lmr = null;
            Exception failed = null;
            try
            {
                using (MainForm form = Start(AppType.EZDesign))
                using (Timer timer = new Timer { Interval = 100 })
                {
                    form.Work.ImportImage(path);
                    Mouse(form.Work, "MouseDown", MouseButtons.Left, new PointF(-60, -45));
                    Menu(form, "Edit", "Select All");
                    timer.Tick += (s, e) =>
                    {
                        // Every tick first presses Yes on a visible message box, so the job's
                        // questions are answered while it runs.
                        Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.GetType().Name == "MessageBoxForm");
                        if (box != null) box.Controls.OfType<Button>().First(b => b.Text.Replace("&", "") == "Yes").PerformClick();
                        PicStitch.PicStitchMain dlg = Application.OpenForms.OfType<PicStitch.PicStitchMain>().FirstOrDefault(f => f.Visible);
                        // Before the dialog appears there is nothing to do; once lmr is set, the
                        // job has been started and is never started twice.
                        if (dlg == null || lmr != null) return;
                        // Set before posting the job, so that later ticks see it started.
                        lmr = new int[0];
                        // BeginInvoke posts the job to the dialog's message loop, so it runs after
                        // this tick returns, inside the dialog's modal loop.
                        dlg.BeginInvoke((Action)(() =>
                        {
                            try
                            {
                                PictureBox picture = (PictureBox)Member(dlg, "pictureBox");
                                // The picture point (10, 40) lies on the rectangle's left edge,
                                // scaled by the shown image's width over 120; it picks the
                                // drawing's black.
                                Press(picture, new PointF(10 * picture.Image.Width / 120f, 40 * picture.Image.Width / 120f));
                                ((List<Button>)Member(dlg, "Array_button")).First(b => b.Text == "x").PerformClick();
                                ((CheckBox)Member(dlg, "chkthinning")).Checked = true;
                                ((Button)Member(dlg, "btnCR_Apply")).PerformClick();
                                ((ToolStripButton)Member(dlg, "btnCurveFitting")).PerformClick();
                                ((ToolStripButton)Member(dlg, "btnStitchSet")).PerformClick();

                                PicStitch.StitchUnit su = (PicStitch.StitchUnit)Member(dlg, "SBs");
                                // The single outline group of the first block and of the second;
                                // the one index they share is the middle outline.
                                List<int> left = su.Block_Outline[0].Region_Outline.Single().OutlineIdx, right = su.Block_Outline[1].Region_Outline.Single().OutlineIdx;
                                int middle = left.Intersect(right).Single();
                                lmr = new[] { left.Single(i => i != middle), middle, right.Single(i => i != middle) };
                                // a tool button of the outline column, and a click on the middle of an outline's first curve
                                Action<string> tool = name => Member(dlg, name, null, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
                                Action<int> click = i =>
                                {
                                    List<PointF> c = su.CPsF[i];
                                    // The cubic Bezier midpoint (P0 + 3P1 + 3P2 + P3) / 8; with P0
                                    // (0,0), P1 (0,8), P2 (8,8) and P3 (8,0) it gives (4,6).
                                    PointF p = new PointF((c[0].X + 3 * c[1].X + 3 * c[2].X + c[3].X) / 8, (c[0].Y + 3 * c[1].Y + 3 * c[2].Y + c[3].Y) / 8);
                                    // Outline coordinates to picture pixels: times zoom_scale,
                                    // plus the shared pan.
                                    Press(picture, new PointF(p.X * su.zoom_scale + PicStitch.clsFunction.Pan.X, p.Y * su.zoom_scale + PicStitch.clsFunction.Pan.Y));
                                };

                                // Region selection, then a press at the mean of the left outline's
                                // control points, scaled and panned the same way.
                                tool("btnOLSelectRegion_MouseClick");
                                Press(picture, new PointF(su.CPsF[lmr[0]].Average(p => p.X) * su.zoom_scale + PicStitch.clsFunction.Pan.X,
                                    su.CPsF[lmr[0]].Average(p => p.Y) * su.zoom_scale + PicStitch.clsFunction.Pan.Y));
                                // In the settings panel, line stitch type index 1 and a blue line
                                // colour are chosen, then applied.
                                object settings = Member(dlg, "ParaInfo");
                                ((ComboBox)Member(settings, "cboLineStitchType")).SelectedIndex = 1;
                                ((Panel)Member(settings, "pnlLinePicker")).BackColor = Color.Blue;
                                Member(settings, "btnStitchPara_Apply_Click", null, EventArgs.Empty);

                                // Outlines whose line stitch type is not NONE; a setting on one
                                // outline gives its index, a linked setting (OutlineIdx -1) gives
                                // all linked indices, sorted.
                                Func<List<int>> kept = () => su.GetApplyOutlinePara().Where(o => o.StitchPara.LineStitchType != ZH_StitchGlobal.LineStitchOptionType.NONE)
                                    .SelectMany(o => o.OutlineIdx != -1 ? new List<int> { o.OutlineIdx } : o.Linked_Outline.OutlineIdx).OrderBy(i => i).ToList();
                                // Recorded after applying the setting and before the job, to check
                                // where the setting started.
                                before = kept();
                                job(tool, click, lmr);
                                set = kept();
                            }
                            catch (Exception ex) { failed = ex; }
                            // Closing runs even after a failure, so ShowDialog returns and the
                            // Build Stitches command finishes.
                            dlg.Close();
                        }));
                    };
                    timer.Start();
                    // Opens the picture-to-stitch dialog modally; the timer drives it and this
                    // call returns once the job closes it.
                    Menu(form, "Stitch", "Build Stitches");
                }
            }
            finally
            {
                File.Delete(path);
            }
            // ExceptionDispatchInfo rethrows the job's exception with its original stack trace,
            // now that the forms are closed.
            if (failed != null) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(failed).Throw();
            // The region setting must have covered exactly the left and middle outlines.
            Assert.Equal(new[] { lmr[0], lmr[1] }.OrderBy(i => i), before);
            outlines = lmr;
            return set;
        }

        /// <summary>
        /// Clearing the left outline's setting, picked on its own with the outline tool (after a
        /// first click on the middle one) or linked with the right one, leaves the middle outline
        /// the running line it had with the left one.
        /// </summary>
        [Theory]
        [InlineData("btnOLSelect_MouseClick")]
        [InlineData("btnOLSelectFreeLink_MouseClick")]
        public void ClearingPartOfALinkedOutlineKeepsTheOthersSetting(string tool)
        {
            int[] lmr;
            // The job picks the tool, clicks outlines by index into the left, middle, right array,
            // then clears the selection's setting.
            List<int> set = SewSettingOfTheLeftRegion((pick, click, outlines) =>
            {
                pick(tool);
                // The outline tool clicks the middle and then the left outline; the free-link tool
                // clicks the left and then the right.
                if (tool == "btnOLSelect_MouseClick") { click(outlines[1]); click(outlines[0]); }
                else { click(outlines[0]); click(outlines[2]); }
                pick("btnOLClear_MouseClick");
            }, out lmr);
            // Only the middle outline keeps a stitch setting after the clear.
            Assert.Equal(new[] { lmr[1] }, set);
        }
    }
}
