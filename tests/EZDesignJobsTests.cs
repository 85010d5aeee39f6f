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
    public class EZDesignJobsTests
    {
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
