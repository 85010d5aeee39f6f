using System.Linq;
using System.Windows.Forms;
using Designer;
using WorkSystem;
using Xunit;

namespace Tests
{
    public class DesignerTests
    {
        [Theory]
        [InlineData(AppType.EZDesign)]
        [InlineData(AppType.FontDesigner)]
        [InlineData(AppType.MotifDesigner)]
        [InlineData(AppType.MarkDesigner)]
        [InlineData(AppType.FontPatternDesigner)]
        [InlineData(AppType.QuiltTool)]
        [InlineData(AppType.GraftTool)]
        [InlineData(AppType.BlockDesigner)]
        public void MainWindowStartsEachAppTypeWithRulersAndHoop(AppType app)
        {
            using (MainForm form = new MainForm(app))
            {
                form.Show();
                Application.DoEvents();
                Assert.Equal(app, form.Work.AppName);
                Assert.True(form.Work.HoopRectangle.Width > 0 && form.Work.HoopRectangle.Height > 0);
                Assert.True(form.Work.Controls.Find("picRulerX", true).Single().Visible);
                Assert.True(form.Work.Controls.Find("picRulerY", true).Single().Visible);
                Assert.Contains(form.MainMenu.Items.Cast<ToolStripMenuItem>(), m => m.Text == "&Tools" && m.DropDownItems.Count > 0);
                // Every tool the menu offers has a tool object behind it.
                foreach (ToolStripItem tool in form.MainMenu.Items.Cast<ToolStripMenuItem>().First(m => m.Text == "&Tools").DropDownItems)
                {
                    tool.PerformClick();
                    Assert.Equal(tool.Text, form.Work.ActiveTool.ToString());
                }
            }
        }
    }
}
