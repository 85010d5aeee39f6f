/*
 * Runs designer jobs through the main window: drawing shapes with mouse events raised by
 * reflection on the canvas, adding them to the user's library under UserDesign, picking them back
 * from frmLibrary, previewing marks in the open dialog, and checking repaints. Windows that would
 * block a menu click are handled by WinForms timers whose Tick handlers close message boxes or
 * drive the library form, because Tick still fires while such a window is up. Each test instance
 * records UserDesign's entries when it is built, and Dispose deletes anything added since, so each
 * test leaves the folder as it found it.
 */
using System;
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
    /// EZDesign jobs from the program's start: the main window's menus drive its WorkArea.
    /// </summary>
    public class EZDesignJobsTests : IDisposable
    {
        /// <summary>
        /// The user's library folder sits beside the program's executable.
        /// </summary>
        private static readonly string UserDesign = Path.Combine(Application.StartupPath, "UserDesign");
        /// <summary>
        /// xUnit builds a new instance of the class for each test, so this snapshot is taken per
        /// test; it is an empty array when the folder does not exist yet.
        /// </summary>
        private readonly string[] before = Directory.Exists(UserDesign) ? Directory.GetFileSystemEntries(UserDesign, "*", SearchOption.AllDirectories) : new string[0];

        // What a test wrote under UserDesign is removed again, deepest first.
        public void Dispose()
        {
            if (!Directory.Exists(UserDesign)) return;
            // Longer paths come first, so a file or subfolder is removed before the folder that
            // holds it, because Directory.Delete without recursion needs the folder to be empty.
            foreach (string path in Directory.GetFileSystemEntries(UserDesign, "*", SearchOption.AllDirectories).Except(before).OrderByDescending(p => p.Length))
            {
                if (Directory.Exists(path)) Directory.Delete(path); else File.Delete(path);
            }
            // If the folder held nothing before the test, the test created it, and the folder
            // itself is removed too.
            if (before.Length == 0) Directory.Delete(UserDesign);
        }

        private static void Click(MainForm form, string menu, string item)
        {
            // Menu texts are compared with '&' stripped, so 'Tools' matches '&Tools'; First throws
            // if no item matches.
            ToolStripMenuItem top = form.MainMenu.Items.Cast<ToolStripMenuItem>().First(m => m.Text.Replace("&", "") == menu);
            top.DropDownItems.Cast<ToolStripItem>().First(m => m.Text.Replace("&", "") == item).PerformClick();
        }

        private static void Mouse(WorkArea wa, string what, int x, int y)
        {
            Control canvas = wa.Controls.Find("picWorkArea", true).Single();
            // Control's protected On<what>(MouseEventArgs) method, such as OnMouseDown, is found
            // by name and invoked on picWorkArea. This raises the event as real mouse input would,
            // without moving the pointer.
            MethodInfo raise = typeof(Control).GetMethod("On" + what, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(MouseEventArgs) }, null);
            // The event uses the left button, one click, the canvas pixel (x, y) and a wheel delta
            // of 0.
            raise.Invoke(canvas, new object[] { new MouseEventArgs(MouseButtons.Left, 1, x, y, 0) });
        }

        // Draws a star, selects it and adds it to the library; Add To Library's report is closed.
        private static string AddStarToLibrary(MainForm form)
        {
            // Pressing at (100, 100), dragging to (200, 180) and releasing draws a star across
            // that box.
            Click(form, "Tools", "Star");
            Mouse(form.Work, "MouseDown", 100, 100);
            Mouse(form.Work, "MouseMove", 200, 180);
            Mouse(form.Work, "MouseUp", 200, 180);
            Click(form, "Edit", "Select All");
            string folder = Path.Combine(UserDesign, "myShape");
            // Files already in myShape are noted so that the new .shape file can be picked out
            // afterwards.
            string[] old = Directory.Exists(folder) ? Directory.GetFiles(folder) : new string[0];
            using (Timer timer = new Timer { Interval = 100 })
            {
                // Add To Library shows a report box that would block the click; the timer ticks
                // while the box is up and closes every visible form of that type name.
                timer.Tick += (s, e) => Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.GetType().Name == "MessageBoxForm").ToList().ForEach(f => f.Close());
                timer.Start();
                Click(form, "Edit", "Add To Library");
            }
            // Single fails unless exactly one new .shape file has appeared.
            return Directory.GetFiles(folder, "*.shape").Except(old).Single();
        }

        // File > Import From Library...: the library, once shown, is handed to the job, then
        // closed unless the job closed it.
        private static void OpenLibrary(MainForm form, Action<frmLibrary> job)
        {
            using (Timer timer = new Timer { Interval = 100 })
            {
                timer.Tick += (s, e) =>
                {
                    frmLibrary lib = Application.OpenForms.OfType<frmLibrary>().FirstOrDefault(f => f.Visible);
                    if (lib == null) return;
                    // The timer stops as soon as a visible library is found, so the job runs once
                    // only.
                    timer.Stop();
                    job(lib);
                    // The form is closed only if the job has not already closed it.
                    if (lib.Visible) lib.Close();
                };
                timer.Start();
                // The timer is started before the click, so the Tick handler is already waiting
                // when the library appears.
                Click(form, "File", "Import From Library...");
            }
        }

        [Fact]
        public void AddToLibraryWritesTheSelectedShapeIntoTheUsersFolder()
        {
            using (MainForm form = new MainForm(AppType.EZDesign))
            {
                form.Show();
                Application.DoEvents();
                ShapeFile file = new ShapeFile();
                // A ReadFile result above zero counts as a successful read, and the stored object
                // must be a shapeStar.
                Assert.True(file.ReadFile(AddStarToLibrary(form)) > 0);
                Assert.IsType<shapeStar>(file.shapeObj);
            }
        }

        [Fact]
        public void LibraryShapesPageGivesTheShapeToolItsShape()
        {
            using (MainForm form = new MainForm(AppType.EZDesign))
            {
                form.Show();
                Application.DoEvents();
                // The library lists shapes by their file name without the extension.
                string name = Path.GetFileNameWithoutExtension(AddStarToLibrary(form));
                OpenLibrary(form, lib =>
                {
                    TabControl tabs = (TabControl)lib.Controls.Find("tabControl", true).Single();
                    tabs.SelectedTab = (TabPage)lib.Controls.Find("tabPage_Shapes", true).Single();
                    ListView shapes = (ListView)lib.Controls.Find("listView_Shapes", true).Single();
                    shapes.Items.Cast<ListViewItem>().Single(i => i.Text == name).Selected = true;
                    ((Button)lib.Controls.Find("btn_ConfirmShape", true).Single()).PerformClick();
                });

                // The Shape tool is taken up, and a click places the shape.
                Assert.Equal(DrawToolType.Shape, form.Work.ActiveTool);
                // One click with the Shape tool places the shape. The count is 2 because the star
                // drawn for the library is still in the design.
                Mouse(form.Work, "MouseDown", 300, 200);
                Assert.Equal(2, form.Work.GraphicsData.DesignLayerCount);
                // A new shape goes in at the front of the design layer.
                GraphicShape placed = form.Work.GraphicsData.GetDesignObject(0);
                Assert.IsType<shapeStar>(placed);
                // The shape's top-left corner is the click point turned into data coordinates with
                // the current grid snap applied.
                Assert.Equal(form.Work.ScreenPtToDataPt(new PointF(300, 200), form.Work.GridSnap), placed.SizeRectangle.Location);
            }
        }

        [Fact]
        public void LibraryListsTheUsersStitchFolderOnceItHoldsDesigns()
        {
            string folder = Path.Combine(UserDesign, "myStitch");
            using (MainForm form = new MainForm(AppType.EZDesign))
            {
                form.Show();
                Application.DoEvents();
                // Both arrays are filled inside the Tick callback and read after the menu click
                // returns.
                string[] nodes = null;
                string[] listed = null;
                // Before anything is added, the user's folder is neither made nor listed.
                OpenLibrary(form, lib => nodes = ((TreeView)lib.Controls.Find("treeView_StitchClass", true).Single()).Nodes.Cast<TreeNode>().Select(n => n.Tag.ToString()).ToArray());
                Assert.DoesNotContain(folder, nodes);

                // A stitch block added to the library makes the folder, and its node lists that
                // design alone.
                shapeStitch stitch = new shapeStitch(Enumerable.Range(0, 10).Select(i => new clsStitchPoint(new PointF(i * 10, (i % 2) * 50))).ToList(), Color.Red);
                form.Work.GraphicsData.Add(stitch);
                form.Work.GraphicsData.AddStitchToOrderList(stitch);
                // The block is marked selected directly, so Add To Library has something to store.
                stitch.Selected = true;
                using (Timer timer = new Timer { Interval = 100 })
                {
                    timer.Tick += (s, e) => Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.GetType().Name == "MessageBoxForm").ToList().ForEach(f => f.Close());
                    timer.Start();
                    Click(form, "Edit", "Add To Library");
                }
                OpenLibrary(form, lib =>
                {
                    TreeView tree = (TreeView)lib.Controls.Find("treeView_StitchClass", true).Single();
                    tree.SelectedNode = tree.Nodes.Cast<TreeNode>().Single(n => n.Tag.ToString() == folder);
                    listed = ((ListView)lib.Controls.Find("listView_Stitches", true).Single()).Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();
                });
                // Both sides are sorted before comparing, so list order does not matter; every
                // .zhs file in the folder must be listed and nothing else.
                Assert.Equal(Directory.GetFiles(folder, "*.zhs").Select(Path.GetFileNameWithoutExtension).OrderBy(n => n), listed.OrderBy(n => n));
                Assert.NotEmpty(listed);
            }
        }

        [Fact]
        public void OpenDialogPreviewsMarksFilledWithinTheirOutlines()
        {
            using (MainForm form = new MainForm(AppType.MarkDesigner))
            using (Timer timer = new Timer { Interval = 100 })
            {
                form.Show();
                Application.DoEvents();
                Bitmap square = null;
                Bitmap heart = null;
                timer.Tick += (s, e) =>
                {
                    // The open dialog is found as the visible form that holds an OpenFileDialogEx
                    // control.
                    Form dlg = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.Controls.OfType<OpenFileDialogEx>().Any());
                    if (dlg == null) return;
                    timer.Stop();
                    // The shipped marks' folder is typed in and opened, and its marks picked.
                    Button open = dlg.Controls.OfType<Panel>().SelectMany(p => p.Controls.OfType<Button>()).Single(b => b.Text == "Open");
                    // Typing the shipped Mark folder into the panel's text box and pressing Open
                    // moves the listing there.
                    open.Parent.Controls.OfType<TextBox>().Single().Text = Path.Combine(Application.StartupPath, "Mark");
                    open.PerformClick();
                    ListView files = dlg.Controls.OfType<ListView>().Single();
                    PictureBox preview = (PictureBox)dlg.Controls.Find("picPreview", true).Single();
                    files.Items.Cast<ListViewItem>().Single(i => i.Text == "Square.mkf").Selected = true;
                    // new Bitmap copies the preview, so selecting the next file cannot change this
                    // snapshot.
                    square = new Bitmap(preview.Image);
                    files.Items.Cast<ListViewItem>().Single(i => i.Text == "Heart.mkf").Selected = true;
                    heart = new Bitmap(preview.Image);
                    dlg.Close();
                };
                timer.Start();
                Click(form, "File", "Open...");
                // The square is embossed round a square hole: filled in the ring, white in the hole.
                Assert.NotEqual(Color.White.ToArgb(), square.GetPixel(square.Width / 10, square.Height / 2).ToArgb());
                Assert.Equal(Color.White.ToArgb(), square.GetPixel(square.Width / 2, square.Height / 2).ToArgb());
                // The heart lies off the origin; centred, its fill keeps to its outline, clear of
                // the margin below its tip.
                Assert.NotEqual(Color.White.ToArgb(), heart.GetPixel(heart.Width / 2, heart.Height / 2).ToArgb());
                // This sample is two pixels above the bottom edge, in the margin under the heart's
                // tip.
                Assert.Equal(Color.White.ToArgb(), heart.GetPixel(heart.Width / 2, heart.Height - 2).ToArgb());
            }
        }

        [Fact]
        public void BuildStitchesWithNothingSelectedLeavesTheDesignAlone()
        {
            using (MainForm form = new MainForm(AppType.EZDesign))
            {
                form.Show();
                Application.DoEvents();
                // With nothing selected, Build Stitches must leave the stitch layer empty.
                Click(form, "Stitch", "Build Stitches");
                Assert.Equal(0, form.Work.GraphicsData.StitchLayerCount);
            }
        }

        [Fact]
        public void EachDrawnShapeIsPaintedOnTheCanvas()
        {
            using (MainForm form = new MainForm(AppType.EZDesign))
            {
                form.Show();
                Application.DoEvents();
                Control canvas = form.Work.Controls.Find("picWorkArea", true).Single();
                int paints = 0;
                canvas.Paint += (s, e) => paints++;
                foreach (string tool in new[] { "Rectangle", "Star" })
                {
                    Click(form, "Tools", tool);
                    // The count is reset after the tool is chosen, so only repaints caused by
                    // drawing are counted.
                    paints = 0;
                    Mouse(form.Work, "MouseDown", 100, 100);
                    Mouse(form.Work, "MouseMove", 200, 180);
                    Mouse(form.Work, "MouseUp", 200, 180);
                    // The tools repaint through WorkArea.Refresh, which must reach the canvas.
                    Assert.True(paints > 0, tool + " was not painted");
                }
                // One rectangle and one star, one object per tool.
                Assert.Equal(2, form.Work.GraphicsData.DesignLayerCount);
            }
        }
    }
}
