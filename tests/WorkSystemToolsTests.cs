/*
 * Tests that drive a WorkArea hosted on a shown form the way a user would, and then check what its
 * graphics data, zoom, selection, undo and printed pages hold. CreateWorkArea builds the area, and
 * Mouse raises the canvas's protected mouse handlers by reflection, so the active tool sees real
 * events. Drag joins those events into a press, move and release. Modal calls such as
 * SetStitchMark block in their own message loop, so each test starts an Answer timer first, and
 * that timer fills in and closes the dialog from inside that loop. PrintPage calls the private
 * print handler onto a bitmap, and the pixel helpers then search the bitmap for swatches, stitch
 * colours and rows of text.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CommonLib;
using WorkSystem;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The drawing and zoom tools and the rotation dialog, driven through a WorkArea on a form, as
    /// the user drives them: mouse events go to the work area's canvas.
    /// </summary>
    public class WorkSystemToolsTests
    {
        /// <summary>
        /// The form gets its 800 x 600 client size and is shown before Initialize runs, so the
        /// docked work area already has its size. DoEvents then lets pending layout and paint
        /// messages run before a test sends its first mouse event.
        /// </summary>
        private static WorkArea CreateWorkArea(Form form)
        {
            WorkArea wa = new WorkArea();
            wa.Dock = DockStyle.Fill;
            form.ClientSize = new Size(800, 600);
            form.Controls.Add(wa);
            form.Show();
            wa.Initialize(AppType.EZDesign, 1f);
            // Sizes are checked in exact screen pixels, so points are not snapped to the grid.
            wa.GridSnap = false;
            Application.DoEvents();
            return wa;
        }

        // Raises a mouse event on the canvas (picWorkArea), which hands it to the active tool.
        private static void Mouse(WorkArea wa, string what, MouseButtons button, int x, int y)
        {
            // Find searches the whole control tree, and Single throws unless exactly one control
            // has this name.
            Control canvas = wa.Controls.Find("picWorkArea", true).Single();
            // OnMouseDown, OnMouseMove, OnMouseUp and OnMouseDoubleClick are protected on Control,
            // so they are looked up as non-public. Invoke dispatches virtually to any override and
            // raises the event's handlers. Any other name gives a null MethodInfo, and the next
            // line then throws.
            MethodInfo raise = typeof(Control).GetMethod("On" + what, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(MouseEventArgs) }, null);
            // Each event reports one click and zero wheel delta, whatever the name of the event.
            raise.Invoke(canvas, new object[] { new MouseEventArgs(button, 1, x, y, 0) });
        }

        /// <summary>
        /// Only one move comes between press and release, so the tool sees just the end point. For
        /// example, Drag(100, 100, 200, 180) gives a box of 100 x 80 screen pixels.
        /// </summary>
        private static void Drag(WorkArea wa, int x1, int y1, int x2, int y2)
        {
            Mouse(wa, "MouseDown", MouseButtons.Left, x1, y1);
            Mouse(wa, "MouseMove", MouseButtons.Left, x2, y2);
            Mouse(wa, "MouseUp", MouseButtons.Left, x2, y2);
        }

        // A stitch block zigzagging across 0..200 x 0..100 (design units), put in the stitch
        // layer and the stitch order, after any lead points.
        private static shapeStitch AddZigzagStitch(WorkArea wa, int id, Color color, params clsStitchPoint[] lead)
        {
            // Lead points come first, so a jump passed in starts the block before the zigzag.
            List<clsStitchPoint> pts = new List<clsStitchPoint>(lead);
            // Twenty-one points: i = 0 gives (0, 0), i = 1 gives (10, 100), and so on up to i = 20
            // at (200, 0). That makes twenty strokes that each cross y = 50.
            for (int i = 0; i <= 20; i++)
                pts.Add(new clsStitchPoint(new PointF(i * 10, (i % 2) * 100)));
            shapeStitch ss = new shapeStitch(pts, color);
            ss.ID = id;
            wa.GraphicsData.Add(ss);
            // The order list is kept apart from the layer, and the order and print tests read it,
            // so a block added only to the layer would not show up there.
            wa.GraphicsData.AddStitchToOrderList(ss);
            return ss;
        }

        // Answers the next modal dialog of type T from a timer running in its message loop.
        private static Timer Answer<T>(Action<T> answer) where T : Form
        {
            // The ticks run on the UI thread, and they keep firing while the modal dialog pumps
            // its own messages, so the answer runs inside that loop. The caller disposes the timer
            // once the blocking call returns.
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                T dlg = Application.OpenForms.OfType<T>().FirstOrDefault();
                // The dialog may not be open yet on a given tick, so the timer waits for the next
                // one.
                if (dlg == null) return;
                // The timer stops before the answer runs, so the dialog is answered only once even
                // if answering takes longer than a tick.
                timer.Stop();
                answer(dlg);
            };
            timer.Start();
            return timer;
        }

        private static void Click(Form dlg, string button)
        {
            ((Button)dlg.Controls.Find(button, true).Single()).PerformClick();
        }

        [Fact]
        public void StitchMarkDialogMarksTheSelectedStitch()
        {
            using (Form form = new Form())
            {
                WorkArea wa = CreateWorkArea(form);
                shapeStitch ss = AddZigzagStitch(wa, 1, Color.Red);
                ss.Selected = true;

                // A mark line across the zigzag splits every stitch it crosses.
                using (Timer timer = Answer<frmSetStitchMark>(dlg =>
                {
                    clsMarkData mark = new clsMarkData();
                    mark.PolylineList.Add(new List<PointF> { new PointF(-5, 50), new PointF(205, 50) });
                    mark.RectSize = new RectangleF(-5, 49, 210, 2);
                    dlg.MarkDataList.Add(mark);
                    Click(dlg, "btnOK");
                }))
                {
                    // This call returns only after the timer has clicked OK.
                    wa.SetStitchMark();
                }

                Assert.True(ss.CanMark);
                // The block started with 21 points, so any split adds to that count.
                Assert.True(ss.GetPointCount() > 21);
            }
        }

        [Fact]
        public void StitchOrderDialogMovesBlockUpAndWorkAreaTakesTheOrder()
        {
            using (Form form = new Form())
            {
                WorkArea wa = CreateWorkArea(form);
                AddZigzagStitch(wa, 1, Color.Red);
                AddZigzagStitch(wa, 2, Color.Blue);
                // With two blocks the order starts as [1, 2]. Moving row 1 up swaps them, so the
                // reversed list [2, 1] is the order expected afterwards.
                List<int> before = wa.GraphicsData.GetStitchOrderList(false).Select(s => s.ID).ToList();

                using (Timer timer = Answer<frmSetStitchOrder>(dlg =>
                {
                    ((ListView)dlg.Controls.Find("listViewStitch", true).Single()).Items[1].Selected = true;
                    Click(dlg, "btnUp");
                    Click(dlg, "btnOK");
                }))
                {
                    wa.SetStitchOrder();
                }

                before.Reverse();
                Assert.Equal(before, wa.GraphicsData.GetStitchOrderList(false).Select(s => s.ID).ToList());
            }
        }

        [Fact]
        public void RectangleToolDragAddsRectangleOfTheDraggedSize()
        {
            using (Form form = new Form())
            {
                WorkArea wa = CreateWorkArea(form);
                int before = wa.GraphicsData.DesignLayerCount;

                wa.ActiveTool = DrawToolType.Rectangle;
                // The drag spans 100 x 80 screen pixels. Dividing by ZoomScale gives design units,
                // so at a zoom of 2 the expected size is 50 x 40, checked to one decimal place.
                Drag(wa, 100, 100, 200, 180);

                Assert.Equal(before + 1, wa.GraphicsData.DesignLayerCount);
                GraphicShape shape = wa.GraphicsData.GetDesignObject(0);
                Assert.IsType<shapeRectangle>(shape);
                Assert.Equal(100 / wa.ZoomScale, shape.SizeRectangle.Width, 1);
                Assert.Equal(80 / wa.ZoomScale, shape.SizeRectangle.Height, 1);
                // A one-shot tool hands back to the pointer.
                Assert.Equal(DrawToolType.Pointer, wa.ActiveTool);
            }
        }

        [Fact]
        public void RotationDialogValueReachesSelectedShape()
        {
            using (Form form = new Form())
            {
                WorkArea wa = CreateWorkArea(form);
                wa.ActiveTool = DrawToolType.Rectangle;
                Drag(wa, 100, 100, 200, 180);
                GraphicShape shape = wa.GraphicsData.GetDesignObject(0);
                shape.Selected = true;

                using (Timer timer = Answer<frmRotation>(dlg =>
                {
                    // The value is set on the dialog before OK, so the work area reads it only
                    // when the dialog has closed.
                    dlg.Rotation = 30;
                    Click(dlg, "btnOK");
                }))
                {
                    wa.RotateObjectDialog();
                }

                Assert.Equal(30, shape.Rotation);
            }
        }

        [Fact]
        public void TailorLassoCutsSelectedStitchInTwo()
        {
            using (Form form = new Form())
            {
                WorkArea wa = CreateWorkArea(form);
                shapeStitch ss = AddZigzagStitch(wa, 1, Color.Red);
                ss.Selected = true;
                // Design to screen mapping is design * ZoomScale + Pan, truncated to int. For
                // example, with a zoom of 2 and a pan of (10, 20), (95, -20) maps to (200, -20).
                Func<float, float, Point> screen = (x, y) => new Point((int)(x * wa.ZoomScale + wa.Pan.X), (int)(y * wa.ZoomScale + wa.Pan.Y));

                // Left clicks place the corners around the left half of the zigzag; the right
                // button closes the lasso.
                wa.ActiveTool = DrawToolType.Tailor;
                // The lasso from x = -20 to 95 holds the zigzag points x = 0..90 and leaves out
                // 100..200, so its edge crosses the stroke between x = 90 and 100.
                foreach (Point p in new[] { screen(-20, -20), screen(95, -20), screen(95, 120), screen(-20, 120) })
                {
                    Mouse(wa, "MouseDown", MouseButtons.Left, p.X, p.Y);
                    Mouse(wa, "MouseUp", MouseButtons.Left, p.X, p.Y);
                }
                // The lasso closes on a right-button release alone, with no press before it.
                Mouse(wa, "MouseUp", MouseButtons.Right, screen(-20, 120).X, screen(-20, 120).Y);

                // The stitch layer holds the two parts that result from the cut, in place of the
                // single original block.
                Assert.Equal(2, wa.GraphicsData.StitchLayerCount);
                Assert.Equal(DrawToolType.Tailor, wa.ActiveTool);
            }
        }

        [Fact]
        public void ZoomToolsClickDoubleAndHalveZoomScale()
        {
            using (Form form = new Form())
            {
                WorkArea wa = CreateWorkArea(form);
                float zoom = wa.ZoomScale;

                wa.ActiveTool = DrawToolType.ZoomIn;
                Mouse(wa, "MouseDown", MouseButtons.Left, 150, 150);
                Mouse(wa, "MouseUp", MouseButtons.Left, 150, 150);
                // Zoom is compared to two decimal places. ZoomIn then ZoomOut must return it to
                // the starting value.
                Assert.Equal(zoom * 2, wa.ZoomScale, 2);
                // The zoom tools stay active for the next click.
                Assert.Equal(DrawToolType.ZoomIn, wa.ActiveTool);

                wa.ActiveTool = DrawToolType.ZoomOut;
                Mouse(wa, "MouseDown", MouseButtons.Left, 150, 150);
                Mouse(wa, "MouseUp", MouseButtons.Left, 150, 150);
                Assert.Equal(zoom, wa.ZoomScale, 2);
            }
        }

        [Fact]
        public void ZoomInDragZoomsToTheBox()
        {
            using (Form form = new Form())
            {
                WorkArea wa = CreateWorkArea(form);
                float zoom = wa.ZoomScale;

                wa.ActiveTool = DrawToolType.ZoomIn;
                // The box is 50 x 30 screen pixels on the 800 x 600 form.
                Drag(wa, 100, 100, 150, 130);

                // A box a tenth of the view or less zooms in by far more than a click does.
                Assert.True(wa.ZoomScale > zoom * 4);
            }
        }

        [Fact]
        public void AppliqueOnADrawnRectangleGivesItsStitches()
        {
            using (Form form = new Form())
            {
                WorkArea wa = CreateWorkArea(form);
                wa.ActiveTool = DrawToolType.Rectangle;
                Drag(wa, 100, 100, 300, 250);
                wa.GraphicsData.GetDesignObject(0).Selected = true;

                // Applique acts on the selected rectangle, which is 200 x 150 screen pixels.
                wa.Applique();

                // Tack, stay and cover stitches, grouped in the stitch layer.
                shapeGroup group = Assert.IsType<shapeGroup>(wa.GraphicsData.GetStitchObject(0));
                List<shapeStitch> parts = new List<shapeStitch>();
                // GetStitchObjectList fills the list passed in rather than returning one.
                group.GetStitchObjectList(parts);
                // The sequences are compared element by element, so there must be exactly three
                // parts, with steps 1, 2 and 3 in that order.
                Assert.Equal(new byte[] { 1, 2, 3 }, parts.Select(p => p.AppliqueStep));
            }
        }

        [Fact]
        public void RubberBandSelectsBothShapesInIt()
        {
            using (Form form = new Form())
            {
                WorkArea wa = CreateWorkArea(form);
                foreach (int x in new[] { 100, 300 })
                {
                    wa.ActiveTool = DrawToolType.Rectangle;
                    // The rectangles span x 100..200 and 300..400 at y 100..180, and both lie
                    // inside the later 50..450 by 50..250 box.
                    Drag(wa, x, 100, x + 100, 180);
                }

                // The tool is set to Pointer explicitly, so the rubber band does not depend on the
                // rectangle tool handing control back.
                wa.ActiveTool = DrawToolType.Pointer;
                Drag(wa, 50, 50, 450, 250);

                Assert.Equal(2, wa.GraphicsData.GetSelectedObjects().Count);
            }
        }

        [Fact]
        public void DrawnLineIsUndoneByTheNextUndo()
        {
            using (Form form = new Form())
            {
                WorkArea wa = CreateWorkArea(form);
                wa.ActiveTool = DrawToolType.Line;
                Drag(wa, 100, 100, 200, 180);
                Assert.Equal(100 / wa.ZoomScale, wa.GraphicsData.GetDesignObject(0).SizeRectangle.Width, 1);

                wa.Undo();

                // A count of zero after Undo assumes that the new work area starts with no design
                // objects.
                Assert.Equal(0, wa.GraphicsData.DesignLayerCount);
            }
        }

        // Prints the next page through the work area's print handler onto a 17 x 22 inch page at
        // 96 dpi, roomy enough for a section map drawn at the screen's zoom.
        private static Bitmap PrintPage(WorkArea wa, out bool more)
        {
            Bitmap page = new Bitmap(1700, 2200);
            using (Graphics g = Graphics.FromImage(page))
            {
                g.Clear(Color.White);
                // The arguments are the Graphics, the margin bounds (100 pixels in on each side),
                // the page bounds and a null PageSettings.
                System.Drawing.Printing.PrintPageEventArgs args = new System.Drawing.Printing.PrintPageEventArgs(g, new Rectangle(100, 100, 1500, 2000), new Rectangle(0, 0, 1700, 2200), null);
                // The private handler is called with a null sender. HasMorePages, read after the
                // call, tells the caller whether another page follows.
                typeof(WorkArea).GetMethod("PrintDocument_PrintPage", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(wa, new object[] { null, args });
                more = args.HasMorePages;
            }
            return page;
        }

        // A colour list row shows the thread colour as a swatch, 314 to 514 pixels from the left
        // of a 96 dpi page.
        private static bool HasSwatch(Bitmap page, Color color)
        {
            // A row counts only when all three sample columns exactly match the colour's ARGB.
            // ToArgb is used because Color equality also compares names, so Color.Red would not
            // equal the same value made by FromArgb.
            return Enumerable.Range(0, page.Height).Any(y => new[] { 320, 410, 500 }.All(x => page.GetPixel(x, y).ToArgb() == color.ToArgb()));
        }

        // The rows of a page holding a pixel that matches between columns x0 and x1.
        private static List<int> Rows(Bitmap page, int x0, int x1, Func<Color, bool> match)
        {
            // x1 is exclusive: passing page.Width scans up to the last column.
            return Enumerable.Range(0, page.Height).Where(y => Enumerable.Range(x0, x1 - x0).Any(x => match(page.GetPixel(x, y)))).ToList();
        }

        [Fact]
        public void PrintedPageOfADesignAwayFromTheOriginHoldsItsStitchesTextAndColorList()
        {
            using (Form form = new Form())
            {
                WorkArea wa = CreateWorkArea(form);
                // The red block begins with a jump from far left, so the file form's first record
                // moves away from the block's start.
                AddZigzagStitch(wa, 1, Color.Red, new clsStitchPoint(CodeTypes.JumpCode, -100, 0)).Move(300, 200);
                AddZigzagStitch(wa, 2, Color.Blue).Move(300, 400);

                // GetStitchesData has to succeed before the handler prints.
                Assert.True(wa.GetStitchesData());
                bool more;
                Bitmap page = PrintPage(wa, out more);

                Assert.False(more);
                // The stitches lie right of the colour list's swatches, the red block above the blue.
                List<int> red = Rows(page, 600, page.Width, c => c.R > 200 && c.G < 100 && c.B < 100);
                List<int> blue = Rows(page, 600, page.Width, c => c.B > 200 && c.R < 100 && c.G < 100);
                Assert.True(red.Count > 0 && blue.Count > 0 && red.Max() < blue.Min());
                // The stitches are centred across the 17 inch page, 1632 pixels wide at 96 dpi.
                Func<Color, bool> stitch = c => c.G < 100 && Math.Abs(c.R - c.B) > 150;
                // The predicate matches both strong reds and strong blues, so the columns cover
                // the whole design.
                List<int> columns = Enumerable.Range(0, page.Width).Where(x => red.Concat(blue).Any(y => stitch(page.GetPixel(x, y)))).ToList();
                // Min + Max equals twice the centre, so a design centred at 816 gives a sum of
                // 1632, and the check allows 4 pixels either way.
                Assert.InRange(columns.Min() + columns.Max() - 1632, -4, 4);
                // Between the stitches and the list's first swatch: the name, size and stitch count
                // lines, then the list's heading.
                int firstSwatch = Enumerable.Range(0, page.Height).First(y => page.GetPixel(320, y).ToArgb() == Color.Red.ToArgb());
                // These are dark pixels in columns 90..299, taken only from rows below the blue
                // stitches and above the first swatch.
                List<int> text = Rows(page, 90, 300, c => c.R < 100 && c.G < 100 && c.B < 100).Where(y => y > blue.Max() && y < firstSwatch).ToList();
                // A row whose previous row is not in the list starts a new run. For example, rows
                // 900..910 and 930..941 make two runs. Four runs are expected, one per text line
                // and heading.
                Assert.Equal(4, text.Count(y => !text.Contains(y - 1)));
                Assert.True(HasSwatch(page, Color.Red) && HasSwatch(page, Color.Blue));
            }
        }

        [Fact]
        public void GraftPrintsASheetOfEachSectionsOwnStitches()
        {
            using (Designer.MainForm form = new Designer.MainForm(AppType.GraftTool))
            {
                form.Show();
                WorkArea wa = form.Work;
                // Red is the section edge marks' colour, so the design is green and blue.
                AddZigzagStitch(wa, 1, Color.Green).Move(-wa.HoopRectangle.Width - 200, 0);
                AddZigzagStitch(wa, 2, Color.Blue).Move(wa.HoopRectangle.Width, 0);
                wa.BuildGraftData(0);
                // The private field is read so that the test can wait on the build thread and
                // count the sections afterwards.
                GraftPara graft = (GraftPara)typeof(WorkArea).GetField("GraftParaData", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(wa);
                // Join waits for the build to finish, so HoopRangeList is complete before printing
                // starts.
                graft.Thread_BuildGraft.Join();

                // As the print starts: the whole design, then a sheet per section.
                wa.GetStitchesData();
                List<Bitmap> pages = new List<Bitmap>();
                bool more = true;
                // The 20-page cap ends the loop if HasMorePages never turns false.
                while (more && pages.Count < 20)
                    pages.Add(PrintPage(wa, out more));

                Assert.Equal(1 + graft.HoopRangeList.Count, pages.Count);
                // Page 0 is the whole design, so page 1 and the last page are section sheets, each
                // with only its own block's colour.
                Assert.True(HasSwatch(pages[1], Color.Green) && !HasSwatch(pages[1], Color.Blue));
                Assert.True(HasSwatch(pages.Last(), Color.Blue) && !HasSwatch(pages.Last(), Color.Green));
            }
        }

        [Theory]
        [InlineData(0, 0.1)]
        [InlineData(75, 0.75)]
        public void SetSizeDialogRealSizeGivesTheRatioAndKeepsTheTenPercentFloor(int width, double ratio)
        {
            using (Form form = new Form())
            {
                WorkArea wa = CreateWorkArea(form);
                wa.ActiveTool = DrawToolType.Rectangle;
                Drag(wa, 100, 100, 200, 180);
                wa.GraphicsData.GetDesignObject(0).Selected = true;

                // The dialog is built and shown directly. The timer answers it while ShowDialog
                // blocks.
                using (frmSetSize dlg = new frmSetSize(wa))
                using (Timer timer = Answer<frmSetSize>(d =>
                {
                    ((RadioButton)d.Controls.Find("radioButton_RealSize", true).Single()).Checked = true;
                    NumericUpDown real = (NumericUpDown)d.Controls.Find("numUpDown_WReal", true).Single();
                    // The new real width is the given percentage of the current one. For example,
                    // 100 becomes 75 for the 75 case and 0 for the 0 case, where the test expects
                    // the ratio to be held at 0.1.
                    real.Value = width * real.Value / 100;
                    Click(d, "btnOK");
                }))
                {
                    Assert.Equal(DialogResult.OK, dlg.ShowDialog());
                    Assert.Equal(ratio, dlg.ratioWidth, 2);
                    // Only the width changes, so the height ratio stays at 1.
                    Assert.Equal(1, dlg.ratioHeight, 2);
                }
            }
        }

        [Fact]
        public void PatternFileWithABezierBlockGivesItsStitchPath()
        {
            // The file goes into the temp folder and is deleted in the finally block even when an
            // assertion fails.
            string path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "worksystem_tools_test.fpd");
            using (Designer.MainForm form = DesignerAppsJobsTests.Start(AppType.FontPatternDesigner))
            {
                WorkArea wa = form.Work;
                wa.GridSnap = false;
                DesignerAppsJobsTests.Menu(form, "Tools", "ClosedBezier");
                Point[] clicks = { new Point(300, 200), new Point(400, 150), new Point(500, 200), new Point(400, 250) };
                foreach (Point p in clicks)
                {
                    // A move with no button comes before each press, so the tool sees the pointer
                    // at the new position before the click.
                    Mouse(wa, "MouseMove", MouseButtons.None, p.X, p.Y);
                    Mouse(wa, "MouseDown", MouseButtons.Left, p.X, p.Y);
                    Mouse(wa, "MouseUp", MouseButtons.Left, p.X, p.Y);
                }
                // The press, double click and release come in the order Windows reports a second
                // click. They fall on the last point placed.
                Mouse(wa, "MouseDown", MouseButtons.Left, 400, 250);
                Mouse(wa, "MouseDoubleClick", MouseButtons.Left, 400, 250);
                Mouse(wa, "MouseUp", MouseButtons.Left, 400, 250);
                try
                {
                    Assert.True(wa.WriteFPD(path));
                    // Read back in file units, as the stitch path is built at unit scale 1.
                    shapeTextPattern pattern = wa.GraphicsData.GetPatternFileData(path, 1, 1);

                    // Assert.Single fails unless the path holds exactly one stitch block, and it
                    // returns that block.
                    shapeStitch stitch = Assert.Single(pattern.GetStitchPath());
                    Assert.True(stitch.GetPointCount() > 10);
                }
                finally
                {
                    System.IO.File.Delete(path);
                }
            }
        }
    }
}
