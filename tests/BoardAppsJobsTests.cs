/*
 * Drives the quilt tool, the graft tool and the block designer end to end through a shown
 * MainForm, with the real canvas handlers and menu items. Helpers turn design points into canvas
 * pixels and raise protected mouse events, and timer-based answerers close the modal dialogs that
 * the menu clicks open. Each answerer timer must be started before its menu click, because the
 * click blocks inside the dialog's modal loop and the timer's ticks run within that loop. The
 * tests then check the board, shapes, paint regions, saved files or printed bitmaps. Files go to a
 * temporary folder made for each test and deleted after it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CommonLib;
using Designer;
using WorkSystem;
using Xunit;
using static Tests.DesignerAppsJobsTests;

namespace Tests
{
    /// <summary>
    /// The jobs of the quilt tool, the graft tool and the block designer, from the main window:
    /// its menus, the tools and mouse on the canvas, and the dialogs answered as a person would.
    /// Where the host offers no menu item yet (a quilt piece to set, the block paint mode, the
    /// block outline tools), the test does what the host would.
    /// </summary>
    public class BoardAppsJobsTests : IDisposable
    {
        /// <summary>
        /// A fresh folder name per instance; xUnit builds a new instance for every test, so saved
        /// files never collide between tests.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "boards_" + Guid.NewGuid().ToString("N"));

        public BoardAppsJobsTests()
        {
            // Every test that saves or imports writes here, so the folder must exist before any
            // menu opens a file dialog.
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            // Recursive delete removes the saved boards, blocks, images and graft sections along
            // with the folder.
            Directory.Delete(dir, true);
        }

        private static MainForm Start(AppType app)
        {
            // The form must be shown before its menus and canvas take events; DoEvents lets it
            // handle the messages that showing queues.
            MainForm form = new MainForm(app);
            form.Show();
            Application.DoEvents();
            // A dialog that nothing answers is closed after half a minute, so a broken job fails
            // its test instead of holding up the run.
            Dictionary<Form, int> open = new Dictionary<Form, int>();
            // The count is per form and rises by one on each one-second tick while that form stays
            // visible and modal, so a form is closed on its 31st tick.
            Timer watchdog = new Timer { Interval = 1000 };
            watchdog.Tick += (s, e) =>
            {
                foreach (Form dlg in Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.Modal).ToList())
                {
                    open[dlg] = open.ContainsKey(dlg) ? open[dlg] + 1 : 1;
                    if (open[dlg] > 30) dlg.Close();
                }
            };
            watchdog.Start();
            // The watchdog is stopped with the form, so it never keeps ticking into the next test.
            form.Disposed += (s, e) => watchdog.Dispose();
            return form;
        }

        private static void Menu(MainForm form, params string[] path)
        {
            // PerformClick runs the item's handler synchronously, so a menu that opens a modal
            // dialog returns only after that dialog closes.
            Find(form, path).PerformClick();
        }

        // Raises a mouse event on the canvas at a design point.
        private static void Mouse(WorkArea wa, string what, MouseButtons button, PointF pt)
        {
            // Single throws unless exactly one control named picWorkArea sits anywhere under the
            // work area.
            Control canvas = wa.Controls.Find("picWorkArea", true).Single();
            // The protected OnMouseDown, OnMouseMove or OnMouseUp is called by reflection, which
            // runs the canvas's handlers as a real mouse event would.
            MethodInfo raise = typeof(Control).GetMethod("On" + what, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(MouseEventArgs) }, null);
            // Design units map to canvas pixels by zoom then pan: a point at (10, 20) with
            // ZoomScale 2 and Pan (5, 7) becomes pixel (25, 47).
            int x = (int)Math.Round(pt.X * wa.ZoomScale + wa.Pan.X), y = (int)Math.Round(pt.Y * wa.ZoomScale + wa.Pan.Y);
            raise.Invoke(canvas, new object[] { new MouseEventArgs(button, 1, x, y, 0) });
        }

        private static void Click(WorkArea wa, MouseButtons button, PointF pt)
        {
            // Down and up at the same point, with no move between, so tools treat it as a click
            // and not as a drag.
            Mouse(wa, "MouseDown", button, pt);
            Mouse(wa, "MouseUp", button, pt);
        }

        private static void Drag(WorkArea wa, PointF from, PointF to)
        {
            // The drag passes through the midpoint before the end point, so tools that act on
            // movement see at least two moves.
            Mouse(wa, "MouseDown", MouseButtons.Left, from);
            Mouse(wa, "MouseMove", MouseButtons.Left, new PointF((from.X + to.X) / 2, (from.Y + to.Y) / 2));
            Mouse(wa, "MouseMove", MouseButtons.Left, to);
            Mouse(wa, "MouseUp", MouseButtons.Left, to);
        }

        // Answers the next modal form whose type name ends with name, once it has been shown for a
        // moment (Mono's file dialog must finish filling its list before it is closed).
        private static Timer Answer(string name, Action<Form> answer)
        {
            // The timer ticks every 100 ms and is returned so the caller can dispose it with using
            // once the menu click returns.
            Timer timer = new Timer { Interval = 100 };
            int seen = 0;
            timer.Tick += (s, e) =>
            {
                Form dlg = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.GetType().FullName.EndsWith(name));
                // seen counts only the ticks that found the form, so the answer comes on the
                // fourth sighting, about 0.4 s after it appears.
                if (dlg == null || ++seen < 4) return;
                // Stopping before answering keeps a later tick from answering a second form of the
                // same name.
                timer.Stop();
                answer(dlg);
            };
            timer.Start();
            return timer;
        }

        // Types the file name into the open/save dialog and confirms it. Mono's dialog opens in the
        // folder it last used, which may be gone (then it refuses any name): it is first sent to
        // the home folder.
        private static Timer AnswerFile(string path)
        {
            Timer timer = new Timer { Interval = 100 };
            int seen = 0;
            timer.Tick += (s, e) =>
            {
                // The file dialog is matched by its type name DialogForm, whether it is opening or
                // saving.
                Form dlg = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.GetType().Name == "DialogForm");
                if (dlg == null) return;
                IEnumerable<Control> all = All(dlg);
                // On the second sighting the Personal entry is clicked, through its protected
                // OnClick, to move the dialog to the home folder.
                if (++seen == 2)
                {
                    typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic)
                        .Invoke(all.First(c => c.Text == "Personal"), new object[] { EventArgs.Empty });
                }
                // Three more sightings give the dialog time to load the home folder before the
                // name is typed.
                if (seen < 5) return;
                timer.Stop();
                // The file name goes into the editable combo box, which is the dialog's name
                // field, and the first button labelled Save or Open confirms it.
                all.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
                all.OfType<Button>().First(b => b.Text == "Save" || b.Text == "Open").PerformClick();
            };
            timer.Start();
            return timer;
        }

        private static IEnumerable<Control> All(Control c)
        {
            // Walks the tree depth first, yielding each control before its descendants, lazily;
            // every enumeration walks it again.
            foreach (Control child in c.Controls)
            {
                yield return child;
                foreach (Control grandChild in All(child))
                    yield return grandChild;
            }
        }

        private static Button Button(Form dlg, string name)
        {
            // Single throws unless exactly one control of that name sits anywhere in the dialog.
            return (Button)dlg.Controls.Find(name, true).Single();
        }

        // File > Print Preview: the preview's document prints its pages onto bitmaps, raising the
        // events a print controller raises. Mono here has no printer, so the preview itself only
        // reports that, again on each repaint: those reports are closed until the preview is.
        private static List<Bitmap> PrintPages(MainForm form)
        {
            // Stays null if the preview never appears, so a caller that indexes the result fails
            // there.
            List<Bitmap> pages = null;
            BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;
            using (Timer timer = new Timer { Interval = 100 })
            {
                timer.Tick += (s, e) =>
                {
                    // Printer message boxes are closed on every tick, before the preview check, so
                    // they are cleared even once the pages are done.
                    foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.GetType().Name == "MessageBoxForm").ToList())
                        box.Close();
                    PrintPreviewDialog dlg = Application.OpenForms.OfType<PrintPreviewDialog>().FirstOrDefault(f => f.Visible);
                    // Pages are rendered only once; later ticks just close message boxes until the
                    // preview is gone.
                    if (dlg == null || pages != null) return;
                    pages = new List<Bitmap>();
                    PrintDocument doc = dlg.Document;
                    // OnBeginPrint is raised first so the document can set up its page count and
                    // state before any page is drawn.
                    typeof(PrintDocument).GetMethod("OnBeginPrint", flags).Invoke(doc, new object[] { new PrintEventArgs() });
                    bool more = true;
                    // The 20-page cap ends the loop even if the document keeps asking for more
                    // pages.
                    while (more && pages.Count < 20)
                    {
                        // Print units are hundredths of an inch, so 850 by 1100 is a letter sheet
                        // and the margin bounds at (100, 100, 650, 900) leave one inch on every
                        // side.
                        Bitmap page = new Bitmap(850, 1100);
                        using (Graphics g = Graphics.FromImage(page))
                        {
                            g.Clear(Color.White);
                            PrintPageEventArgs args = new PrintPageEventArgs(g, new Rectangle(100, 100, 650, 900), new Rectangle(0, 0, 850, 1100), null);
                            typeof(PrintDocument).GetMethod("OnPrintPage", flags).Invoke(doc, new object[] { args });
                            // HasMorePages, as the document's handler leaves it, decides whether
                            // another page is drawn.
                            more = args.HasMorePages;
                        }
                        pages.Add(page);
                    }
                    // Closing the preview ends its modal loop, so the Menu call below returns and
                    // the pages can be returned.
                    dlg.Close();
                };
                timer.Start();
                Menu(form, "File", "Print Preview...");
            }
            return pages;
        }

        private static PointF CellCenter(WorkArea wa, int col, int row)
        {
            // Cell sizes are scaled from grid units to design units by ten times the real scale:
            // with GridWidth 5 and RealScaleX 1, a cell is 50 wide, so column 1's centre sits 75
            // right of the hoop's left edge.
            float w = wa.GraphicsData.JigsawBoard.GridWidth * 10f * wa.RealScaleX, h = wa.GraphicsData.JigsawBoard.GridHeight * 10f * wa.RealScaleY;
            return new PointF(wa.HoopRectangle.X + (col + 0.5f) * w, wa.HoopRectangle.Y + (row + 0.5f) * h);
        }

        [Fact]
        public void QuiltPieceSetOnTheBoardUndoesAndSurvivesQtbSaveAndOpen()
        {
            using (MainForm form = StartQuiltWithRedPiece(1, 2))
            {
                WorkArea wa = form.Work;
                clsJigsawBoard board = wa.GraphicsData.JigsawBoard;
                // The board is indexed column first, so [1, 2] is column 1, row 2.
                Assert.Equal(Color.Red, board.Board[1, 2].ItemObj);
                // An image piece, as Piece Image... adds it to the library, in the board's last
                // cell (the hoop holds the whole board).
                string png = Path.Combine(dir, "fabric.png");
                using (Bitmap bmp = new Bitmap(8, 8))
                    bmp.Save(png);
                // The new item becomes both the pick and a library entry, so the next click with
                // the image setter places it.
                board.ImgLibList.Add(board.PickJigsawItem = new clsJigsawItem(Image.FromFile(png), "fabric.png", png, true));
                // Column 7, row 3 is the bottom-right cell of the 8 by 4 board.
                Click(wa, MouseButtons.Left, CellCenter(wa, 7, 3));
                Menu(form, "Edit", "Undo");
                // Two undos take back both placements, the image piece and then the red piece.
                Menu(form, "Edit", "Undo");
                Assert.Null(board.Board[1, 2]);
                Menu(form, "Edit", "Redo");
                // Two redos put both pieces back in order.
                Menu(form, "Edit", "Redo");
                Assert.NotNull(board.Board[1, 2]);

                string path = Path.Combine(dir, "quilt.qtb");
                using (AnswerFile(path))
                    Menu(form, "File", "Save As...");
                // Rebuilding the board empties it, so the asserts after Open can only pass if the
                // file restored the pieces.
                Menu(form, "Quilt", "Build Quilt Board");
                Assert.Null(board.Board[1, 2]);
                using (AnswerFile(path))
                    Menu(form, "File", "Open...");
                Assert.Equal(Color.Red, board.Board[1, 2].ItemObj);
                Assert.NotNull(board.Board[7, 3].ItemImg);
                // Exactly the two placed pieces come back from the file, the red colour and the
                // image.
                Assert.Equal(2, board.GetItemCount());
            }
        }

        // A built quilt board with a red piece on one cell: the host's fabric list picks a piece;
        // the image setter puts it where it is clicked.
        private static MainForm StartQuiltWithRedPiece(int col, int row)
        {
            MainForm form = Start(AppType.QuiltTool);
            WorkArea wa = form.Work;
            Menu(form, "Quilt", "Build Quilt Board");
            // A colour piece with no image; the red item is what the image setter puts down.
            wa.GraphicsData.JigsawBoard.PickJigsawItem = new clsJigsawItem(null, clsJigsawItem.JigsawType.Color, Color.Red, "Red", "Red");
            wa.ActiveTool = DrawToolType.ImgSetter;
            Click(wa, MouseButtons.Left, CellCenter(wa, col, row));
            return form;
        }

        [Fact]
        public void QuiltNewEmptiesTheBoard()
        {
            using (MainForm form = StartQuiltWithRedPiece(1, 2))
            {
                WorkArea wa = form.Work;
                // The board is non-empty first, so the later check shows that New cleared it.
                Assert.True(wa.GraphicsData.JigsawBoard.hasItem());
                // "Do you want to save current data?" No.
                using (Answer("MessageBoxForm", box => box.Controls.OfType<Button>().First(b => b.Text == "No").PerformClick()))
                    Menu(form, "File", "New");
                Assert.False(wa.GraphicsData.JigsawBoard.hasItem());
            }
        }

        [Fact]
        public void QuiltPieceDeleteFlipAndRotateUndo()
        {
            using (MainForm form = Start(AppType.QuiltTool))
            {
                WorkArea wa = form.Work;
                Menu(form, "Quilt", "Build Quilt Board");
                // The same array is read throughout, so the checks rely on the board keeping its
                // cell array across rotate, flip, delete, undo and redo.
                clsJigsawItem[,] cells = wa.GraphicsData.JigsawBoard.Board;
                wa.GraphicsData.JigsawBoard.PickJigsawItem = new clsJigsawItem(null, clsJigsawItem.JigsawType.Color, Color.Red, "Red", "Red");
                wa.ActiveTool = DrawToolType.ImgSetter;
                Click(wa, MouseButtons.Left, CellCenter(wa, 2, 1));
                Menu(form, "Quilt", "Rotate Piece");
                Menu(form, "Quilt", "Flip Piece");
                // One Rotate Piece leaves RotateDegree at 1.
                Assert.Equal(1, cells[2, 1].RotateDegree);
                Assert.True(cells[2, 1].bHFlip);
                Menu(form, "Quilt", "Delete Piece");
                Assert.Null(cells[2, 1]);

                // Undo runs in reverse order: the first brings the deleted piece back still
                // flipped, the second removes the flip, the third removes the rotation.
                Menu(form, "Edit", "Undo");
                Assert.True(cells[2, 1].bHFlip);
                Menu(form, "Edit", "Undo");
                Assert.False(cells[2, 1].bHFlip);
                Menu(form, "Edit", "Undo");
                Assert.Equal(0, cells[2, 1].RotateDegree);
                Menu(form, "Edit", "Redo");
                // Redo reapplies only the rotation, the step undone last.
                Assert.Equal(1, cells[2, 1].RotateDegree);
            }
        }

        [Fact]
        public void QuiltPropertyResizesAndTurnsTheShapeAboutItsCenter()
        {
            using (MainForm form = Start(AppType.QuiltTool))
            {
                WorkArea wa = form.Work;
                RectangleF hoop = wa.HoopRectangle;
                Menu(form, "Tools", "Rectangle");
                // The rectangle spans 60 by 40 design units from 20 units inside the hoop's
                // corner.
                Drag(wa, new PointF(hoop.X + 20, hoop.Y + 20), new PointF(hoop.X + 80, hoop.Y + 60));
                // The click lands on the rectangle's left edge, halfway down, to select it.
                Click(wa, MouseButtons.Left, new PointF(hoop.X + 20, hoop.Y + 40));
                GraphicShape shape = wa.GraphicsData.GetSelectedObject();
                // SizeRectangle is copied before the dialog so it can be compared with the size
                // after.
                RectangleF before = shape.SizeRectangle;

                using (Answer("frmQuiltProperty", dlg =>
                {
                    ((NumericUpDown)dlg.Controls.Find("numUpDown_WRatio", true).Single()).Value = 200;
                    ((NumericUpDown)dlg.Controls.Find("numRotation", true).Single()).Value = 90;
                    Button(dlg, "btnOK").PerformClick();
                }))
                {
                    Menu(form, "Quilt", "Property...");
                }

                RectangleF after = shape.SizeRectangle;
                // A width ratio of 200 doubles the width, and the centre's X stays put, so the
                // shape grows equally both ways.
                Assert.Equal(before.Width * 2, after.Width, 0);
                Assert.Equal(before.X + before.Width / 2, after.X + after.Width / 2, 0);
                Assert.Equal(90, shape.Rotation);
            }
        }

        [Fact]
        public void QuiltPropertyOpensForAShapeUnderFiveMillimetres()
        {
            using (MainForm form = Start(AppType.QuiltTool))
            {
                WorkArea wa = form.Work;
                // With snapping off, the drag ends exactly 4 mm from where it started instead of
                // at a grid point.
                wa.GridSnap = false;
                RectangleF hoop = wa.HoopRectangle;
                // 4 x 4 mm: below the 5 mm the dialog's real-size fields start at
                float mm = 10 * wa.RealScaleX;
                Menu(form, "Tools", "Rectangle");
                Drag(wa, new PointF(hoop.X + 20, hoop.Y + 20), new PointF(hoop.X + 20 + 4 * mm, hoop.Y + 20 + 4 * mm));
                // Select All picks the small square without having to click on its thin outline.
                Menu(form, "Edit", "Select All");
                GraphicShape shape = wa.GraphicsData.GetSelectedObject();
                RectangleF before = shape.SizeRectangle;
                Assert.True(before.Width < 5 * mm);

                using (Answer("frmQuiltProperty", dlg =>
                {
                    ((NumericUpDown)dlg.Controls.Find("numUpDown_WRatio", true).Single()).Value = 200;
                    Button(dlg, "btnOK").PerformClick();
                }))
                {
                    Menu(form, "Quilt", "Property...");
                }

                // The 200 ratio must still double the width even though the shape is smaller than
                // the dialog's fields allow.
                Assert.Equal(before.Width * 2, shape.SizeRectangle.Width, 0);
            }
        }

        [Fact]
        public void QuiltCombineShapesReplacesTwoOverlappingShapesWithTheirUnion()
        {
            using (MainForm form = Start(AppType.QuiltTool))
            {
                WorkArea wa = form.Work;
                RectangleF hoop = wa.HoopRectangle;
                Menu(form, "Tools", "Rectangle");
                Drag(wa, new PointF(hoop.X + 20, hoop.Y + 20), new PointF(hoop.X + 80, hoop.Y + 60));
                Menu(form, "Tools", "Rectangle");
                // The second rectangle overlaps the first: 20 to 80 by 20 to 60 and 50 to 110 by
                // 40 to 100.
                Drag(wa, new PointF(hoop.X + 50, hoop.Y + 40), new PointF(hoop.X + 110, hoop.Y + 100));
                Menu(form, "Edit", "Select All");

                // Ctrl+A picks the union in the shape editor; Add and OK hand it back.
                using (Answer("frmShapeEditor", dlg =>
                {
                    // The form's KeyDown handler is called by reflection with Ctrl+A, as the key
                    // press would call it.
                    typeof(frmShapeEditor).GetMethod("frmShapeEditor_KeyDown", BindingFlags.Instance | BindingFlags.NonPublic)
                        .Invoke(dlg, new object[] { dlg, new KeyEventArgs(Keys.Control | Keys.A) });
                    Button(dlg, "btnAdd").PerformClick();
                    Button(dlg, "btnOK").PerformClick();
                }))
                {
                    Menu(form, "Quilt", "Combine Shapes");
                }

                // The two rectangles are replaced by one design object.
                Assert.Equal(1, wa.GraphicsData.DesignLayerCount);
                RectangleF union = wa.GraphicsData.GetDesignObject(0).SizeRectangle;
                // The union's bounds run from 20 to 110 across and 20 to 100 down, giving 90 by
                // 80.
                Assert.Equal(90, union.Width, 0);
                Assert.Equal(80, union.Height, 0);
                Menu(form, "Edit", "Undo");
                // One undo brings back both original rectangles.
                Assert.Equal(2, wa.GraphicsData.DesignLayerCount);
            }
        }

        [Fact]
        public void QuiltPopupOffersCutAndCopyOnlyForASelection()
        {
            using (MainForm form = Start(AppType.QuiltTool))
            {
                WorkArea wa = form.Work;
                RectangleF hoop = wa.HoopRectangle;
                Menu(form, "Tools", "Rectangle");
                Drag(wa, new PointF(hoop.X + 20, hoop.Y + 20), new PointF(hoop.X + 80, hoop.Y + 60));
                Menu(form, "Edit", "Select None");
                // The right click at +100, +100 hits empty canvas while nothing is selected.
                Click(wa, MouseButtons.Right, new PointF(hoop.X + 100, hoop.Y + 100));
                ContextMenuStrip popup = wa.ContextMenuStrip;
                Assert.False(popup.Items["PopupMenu_QuiltTool_Cut"].Enabled);
                Assert.False(popup.Items["PopupMenu_QuiltTool_Copy"].Enabled);
                // The popup is closed before the next right click so it opens again with fresh
                // item states.
                popup.Close();

                Menu(form, "Edit", "Select All");
                // This right click lands on the rectangle's left edge while it is selected.
                Click(wa, MouseButtons.Right, new PointF(hoop.X + 20, hoop.Y + 40));
                Assert.True(popup.Items["PopupMenu_QuiltTool_Cut"].Enabled);
                popup.Close();
            }
        }

        // Imports a two-colour zigzag 100 mm wide and 30 mm high (wider than the 40 mm hoop) and
        // splits it into hoop-sized sections.
        private MainForm StartGraftOfWideDesign()
        {
            DSTFile dst = new DSTFile();
            for (int b = 0; b < 2; b++)
            {
                clsStitchBlock block = new clsStitchBlock();
                // Units are tenths of a millimetre: block 0 starts at x = -500 and block 1 at x =
                // 0, both at y = -150.
                block.StartCoord = new PointF(-500 + b * 500, -150);
                for (int i = 0; i <= 50; i++)
                    block.StitchPath.Add(new clsStitchPoint(CodeTypes.STITCH, -500 + b * 500 + i * 10, -150 + (i % 2) * 300));
                dst.StitchBlockList.Add(block);
            }
            // GetSizeRange is called before writing, so the extent is measured from the finished
            // blocks.
            dst.GetSizeRange();
            string path = Path.Combine(dir, "wide.dst");
            // WriteFile gives a positive result on success.
            Assert.True(dst.WriteFile(path) > 0);

            MainForm form = Start(AppType.GraftTool);
            using (AnswerFile(path))
                Menu(form, "Graft", "Import Embroidery File...");
            Assert.Equal(1, form.Work.GraphicsData.StitchLayerCount);
            Menu(form, "Graft", "Build Graft Data");
            // GraftParaData is private, so it is read through reflection.
            GraftPara graft = (GraftPara)typeof(WorkArea).GetField("GraftParaData", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form.Work);
            // The build runs on its own thread; Join waits for it so the section list is complete.
            graft.Thread_BuildGraft.Join();
            // 1000 units wide over a 400-unit hoop needs three sections.
            Assert.Equal(3, graft.HoopRangeList.Count);
            return form;
        }

        [Fact]
        public void GraftSavesOneReadableHoopSizedFilePerSection()
        {
            using (MainForm form = StartGraftOfWideDesign())
            {
                // The base name wide gives sections named wide_ followed by their part.
                using (AnswerFile(Path.Combine(dir, "wide")))
                using (Answer("MessageBoxForm", box => box.Close()))
                {
                    Menu(form, "Graft", "Save Graft...");
                }

                // One file per section is expected, matching the three hoop ranges.
                string[] files = Directory.GetFiles(dir, "wide_*.zhs");
                Assert.Equal(3, files.Length);
                foreach (string file in files)
                {
                    // The section files carry jump marks along the shared edges; the header must
                    // count them, or the reader refuses the file.
                    ZHSFile zhs = new ZHSFile();
                    Assert.True(zhs.ReadFile(file) > 0, file);
                    List<clsStitchPoint> pts = zhs.StitchBlockList.SelectMany(b => b.StitchPath).ToList();
                    // Each section's stitches must fit the 400-unit hoop width, with a 5-unit
                    // margin.
                    Assert.True(pts.Max(p => p.Pt.X) - pts.Min(p => p.Pt.X) <= 405, file);
                }
            }
        }

        [Fact]
        public void GraftPrintsTheWholeDesignOnTheFirstPage()
        {
            using (MainForm form = StartGraftOfWideDesign())
            {
                List<Bitmap> pages = PrintPages(form);
                // The first page holds the stitches across its width; the section sheets follow
                // (WorkSystemToolsTests.GraftPrintsASheetOfEachSectionsOwnStitches).
                Assert.True(Enumerable.Range(0, 850).Count(x => pages[0].GetPixel(x, 310).GetBrightness() < 0.9f) > 50);
            }
        }

        // New block with a square outline in the middle of its hoop, in paint mode: the square's inside and the ring around it are the two areas to paint.
        private static MainForm StartBlockWithSquare(out PointF inside, out PointF outside)
        {
            MainForm form = Start(AppType.BlockDesigner);
            WorkArea wa = form.Work;
            Menu(form, "File", "New");
            RectangleF hoop = wa.HoopRectangle;
            wa.ActiveTool = DrawToolType.Rectangle;
            // The square covers the middle half of the hoop, from 25% to 75% on each side.
            Drag(wa, new PointF(hoop.X + hoop.Width * 0.25f, hoop.Y + hoop.Height * 0.25f), new PointF(hoop.X + hoop.Width * 0.75f, hoop.Y + hoop.Height * 0.75f));
            Menu(form, "Block", "Paint Mode");
            // The inside point is the hoop's centre and the outside point lies at 10%, in the ring
            // between square and hoop edge.
            inside = new PointF(hoop.X + hoop.Width * 0.5f, hoop.Y + hoop.Height * 0.5f);
            outside = new PointF(hoop.X + hoop.Width * 0.1f, hoop.Y + hoop.Height * 0.1f);
            return form;
        }

        private static Color PaintAt(WorkArea wa, PointF pt)
        {
            // FindRegionIndex gives -1 when no region holds the point, and indexing the list with
            // it throws.
            return wa.GraphicsData.BlockFillList[wa.GraphicsData.BlockFillList.FindRegionIndex(pt)].PaintColor;
        }

        [Fact]
        public void BlockPaintPickerDeleteAndUndoRedoOfPaint()
        {
            PointF inside, outside;
            using (MainForm form = StartBlockWithSquare(out inside, out outside))
            {
                WorkArea wa = form.Work;
                // Block > Paint Color > Left Button... sets the left button's colour.
                wa.PaintLeftColor = Color.Red;
                Menu(form, "Tools", "Paint");
                Click(wa, MouseButtons.Left, inside);
                // The right click paints with the right button's colour, which starts white, as
                // asserted below.
                Click(wa, MouseButtons.Right, outside);
                // Each painted area becomes one fill entry, so two clicks give two regions.
                Assert.Equal(2, wa.GraphicsData.BlockFillList.Count);
                Assert.Equal(Color.Red.ToArgb(), PaintAt(wa, inside).ToArgb());
                Assert.Equal(Color.White.ToArgb(), PaintAt(wa, outside).ToArgb());

                // The picker takes the inside's colour for the right button.
                Menu(form, "Tools", "Picker");
                // A right click with the picker copies the inside's red into the right button's
                // colour.
                Click(wa, MouseButtons.Right, inside);
                Menu(form, "Tools", "Paint");
                Click(wa, MouseButtons.Right, outside);
                Assert.Equal(Color.Red.ToArgb(), PaintAt(wa, outside).ToArgb());

                Menu(form, "Tools", "Delete");
                Click(wa, MouseButtons.Left, inside);
                // Delete leaves the region in the list with a transparent colour instead of
                // removing it.
                Assert.Equal(Color.Transparent, PaintAt(wa, inside));

                Menu(form, "Block", "Undo Paint");
                // Two undos take back the delete and the picker-driven repaint of the outside.
                Menu(form, "Block", "Undo Paint");
                Assert.Equal(Color.Red.ToArgb(), PaintAt(wa, inside).ToArgb());
                Assert.Equal(Color.White.ToArgb(), PaintAt(wa, outside).ToArgb());
                // One redo brings back only the outside repaint, the step undone last.
                Menu(form, "Block", "Redo Paint");
                Assert.Equal(Color.Red.ToArgb(), PaintAt(wa, outside).ToArgb());
            }
        }

        [Fact]
        public void BlockPaintSurvivesBlkSaveAndOpen()
        {
            PointF inside, outside;
            using (MainForm form = StartBlockWithSquare(out inside, out outside))
            {
                WorkArea wa = form.Work;
                Menu(form, "Tools", "Paint");
                // Only the inside is painted, with the default left colour, which the checks after
                // Open expect to be black.
                Click(wa, MouseButtons.Left, inside);
                string path = Path.Combine(dir, "block.blk");
                using (AnswerFile(path))
                    Menu(form, "File", "Save As...");
                Menu(form, "File", "New");
                Assert.Empty(wa.GraphicsData.BlockFillList);
                // New also leaves paint mode, so the checked state after Open must come from the
                // file.
                Assert.False(Find(form, "Block", "Paint Mode").Checked);

                using (AnswerFile(path))
                    Menu(form, "File", "Open...");
                Assert.Equal(1, wa.GraphicsData.DesignLayerCount);
                Assert.True(Find(form, "Block", "Paint Mode").Checked);
                Assert.Equal(Color.Black.ToArgb(), PaintAt(wa, inside).ToArgb());
                // The unpainted ring has no region after Open, so only painted areas come back
                // from the file.
                Assert.Equal(-1, wa.GraphicsData.BlockFillList.FindRegionIndex(outside));
            }
        }

        [Fact]
        public void BlockPrintShowsThePaintedArea()
        {
            PointF inside, outside;
            using (MainForm form = StartBlockWithSquare(out inside, out outside))
            {
                Menu(form, "Tools", "Paint");
                Click(form.Work, MouseButtons.Left, inside);
                // The square sits in the middle of the printed hoop.
                Assert.True(PrintPages(form)[0].GetPixel(425, 550).GetBrightness() < 0.2f);
            }
        }

        [Fact]
        public void QuiltPrintShowsThePiecesOnTheBoard()
        {
            using (MainForm form = StartQuiltWithRedPiece(0, 0))
            {
                // The 8x4 board fills the 650-wide margins, so its top-left cell starts at (100, 387).
                Color px = PrintPages(form)[0].GetPixel(140, 428);
                // Pixel (140, 428) lies 40 right of and 41 below the top-left cell's corner, so it
                // is within the red piece.
                Assert.Equal(Color.Red.ToArgb(), px.ToArgb());
            }
        }
    }
}
