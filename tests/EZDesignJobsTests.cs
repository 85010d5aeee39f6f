using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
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
        private static readonly string UserDesign = Path.Combine(Application.StartupPath, "UserDesign");
        private readonly string[] before = Directory.Exists(UserDesign) ? Directory.GetFileSystemEntries(UserDesign, "*", SearchOption.AllDirectories) : new string[0];

        // What a test wrote under UserDesign is removed again, deepest first.
        public void Dispose()
        {
            if (!Directory.Exists(UserDesign)) return;
            foreach (string path in Directory.GetFileSystemEntries(UserDesign, "*", SearchOption.AllDirectories).Except(before).OrderByDescending(p => p.Length))
            {
                if (Directory.Exists(path)) Directory.Delete(path); else File.Delete(path);
            }
            if (before.Length == 0) Directory.Delete(UserDesign);
        }

        private static void Click(MainForm form, string menu, string item)
        {
            ToolStripMenuItem top = form.MainMenu.Items.Cast<ToolStripMenuItem>().First(m => m.Text.Replace("&", "") == menu);
            top.DropDownItems.Cast<ToolStripItem>().First(m => m.Text.Replace("&", "") == item).PerformClick();
        }

        private static void Mouse(WorkArea wa, string what, int x, int y)
        {
            Control canvas = wa.Controls.Find("picWorkArea", true).Single();
            MethodInfo raise = typeof(Control).GetMethod("On" + what, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(MouseEventArgs) }, null);
            raise.Invoke(canvas, new object[] { new MouseEventArgs(MouseButtons.Left, 1, x, y, 0) });
        }

        // Draws a star, selects it and adds it to the library; Add To Library's report is closed.
        private static string AddStarToLibrary(MainForm form)
        {
            Click(form, "Tools", "Star");
            Mouse(form.Work, "MouseDown", 100, 100);
            Mouse(form.Work, "MouseMove", 200, 180);
            Mouse(form.Work, "MouseUp", 200, 180);
            Click(form, "Edit", "Select All");
            string folder = Path.Combine(UserDesign, "myShape");
            string[] old = Directory.Exists(folder) ? Directory.GetFiles(folder) : new string[0];
            using (Timer timer = new Timer { Interval = 100 })
            {
                timer.Tick += (s, e) => Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.GetType().Name == "MessageBoxForm").ToList().ForEach(f => f.Close());
                timer.Start();
                Click(form, "Edit", "Add To Library");
            }
            return Directory.GetFiles(folder, "*.shape").Except(old).Single();
        }

        [Fact]
        public void AddToLibraryWritesTheSelectedShapeIntoTheUsersFolder()
        {
            using (MainForm form = new MainForm(AppType.EZDesign))
            {
                form.Show();
                Application.DoEvents();
                ShapeFile file = new ShapeFile();
                Assert.True(file.ReadFile(AddStarToLibrary(form)) > 0);
                Assert.IsType<shapeStar>(file.shapeObj);
            }
        }

        [Fact]
        public void LibraryShapesPageGivesTheShapeToolItsShape()
        {
            using (MainForm form = new MainForm(AppType.EZDesign))
            using (frmLibrary lib = new frmLibrary(form.Work))
            {
                form.Show();
                Application.DoEvents();
                string name = Path.GetFileNameWithoutExtension(AddStarToLibrary(form));
                // Shown as ImportFromLibrary shows it, but not modally.
                lib.Show();
                Application.DoEvents();
                TreeView tree = (TreeView)lib.Controls.Find("treeView_StitchClass", true).Single();
                Assert.Equal(Path.Combine(UserDesign, "myStitch"), tree.Nodes[tree.Nodes.Count - 1].Tag);

                TabControl tabs = (TabControl)lib.Controls.Find("tabControl", true).Single();
                tabs.SelectedTab = (TabPage)lib.Controls.Find("tabPage_Shapes", true).Single();
                ListView shapes = (ListView)lib.Controls.Find("listView_Shapes", true).Single();
                shapes.Items.Cast<ListViewItem>().Single(i => i.Text == name).Selected = true;
                ((Button)lib.Controls.Find("btn_ConfirmShape", true).Single()).PerformClick();
                Assert.Equal(DialogResult.OK, lib.DialogResult);
                Assert.False(lib.bImportStitch);
                Assert.IsType<shapeStar>(lib.SelShape);

                // The result is handed on as ImportFromLibrary does, and a click places the shape.
                typeof(WorkArea).GetField("SelLibShape", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(form.Work, lib.SelShape);
                form.Work.ActiveTool = DrawToolType.Shape;
                Mouse(form.Work, "MouseDown", 300, 200);
                Assert.Equal(2, form.Work.GraphicsData.DesignLayerCount);
                // A new shape goes in at the front of the design layer.
                GraphicShape placed = form.Work.GraphicsData.GetDesignObject(0);
                Assert.IsType<shapeStar>(placed);
                Assert.Equal(form.Work.ScreenPtToDataPt(new PointF(300, 200), form.Work.GridSnap), placed.SizeRectangle.Location);
            }
        }

        [Fact]
        public void BuildStitchesWithNothingSelectedLeavesTheDesignAlone()
        {
            using (MainForm form = new MainForm(AppType.EZDesign))
            {
                form.Show();
                Application.DoEvents();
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
                    paints = 0;
                    Mouse(form.Work, "MouseDown", 100, 100);
                    Mouse(form.Work, "MouseMove", 200, 180);
                    Mouse(form.Work, "MouseUp", 200, 180);
                    // The tools repaint through WorkArea.Refresh, which must reach the canvas.
                    Assert.True(paints > 0, tool + " was not painted");
                }
                Assert.Equal(2, form.Work.GraphicsData.DesignLayerCount);
            }
        }
    }
}
