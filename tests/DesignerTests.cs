/*
 * Drives the Designer's MainForm through its menus and checks the WorkArea state behind them:
 * polyline display flags, the stitch and motif sewing runs, the font letter menu, and the start-up
 * of each AppType. Start, Menu and Find are not declared in this class and come in from
 * DesignerAppsJobsTests through the static using. Automatic runs advance on a timer, so tests pump
 * the message loop with WaitForRunEnd before they read the final indices. Reflection reads private
 * shapePolyline fields where the state has no public member.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using CommonLib;
using Designer;
using WorkSystem;
using Xunit;
using static Tests.DesignerAppsJobsTests;

namespace Tests
{
    public class DesignerTests
    {
        // The host's timer runs in the message loop until WorkArea ends the automatic run.
        private static void WaitForRunEnd(WorkArea wa)
        {
            // The 20-second limit means a run that never clears bRunAuto ends the wait instead of
            // hanging the test; the asserts after it then report the state.
            DateTime end = DateTime.Now.AddSeconds(20);
            while (wa.bRunAuto && DateTime.Now < end)
            {
                // DoEvents lets the WorkArea timer's Tick handlers run on this thread, and
                // Sleep(1) keeps the loop from spinning at full CPU.
                Application.DoEvents();
                Thread.Sleep(1);
            }
        }

        // A stitch object of n short stitches inside the hoop, in the stitch order.
        private static void AddStitches(WorkArea wa, int n)
        {
            // Point i sits at (2i, 0) for even i and at (2i, 4) for odd i, a zigzag of short
            // stitches; with n = 30 the last point is at x = 58.
            List<clsStitchPoint> pts = Enumerable.Range(0, n).Select(i => new clsStitchPoint(CodeTypes.Stitch, i * 2, (i % 2) * 4)).ToList();
            shapeStitch s = new shapeStitch(pts, Color.Red);
            // Each object gets its size data, a free ID, a place in the object list and an entry
            // in the stitch order list, in that order.
            s.NewSizeData();
            s.ID = wa.GraphicsData.GetAvailableID();
            wa.GraphicsData.Add(s);
            wa.GraphicsData.AddStitchToOrderList(s);
        }

        // Each View toggle switches what the motif line (a polyline) draws, and back.
        [Fact]
        public void ViewTogglesSwitchWhatTheMotifLineShows()
        {
            using (MainForm form = Start(AppType.MotifDesigner))
            {
                WorkArea wa = form.Work;
                Assert.True(wa.ReadMTF(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Motif", "Zigzag.mtf")));
                // The first shapeMotifLines among the design objects is the line whose flags are
                // checked.
                shapeMotifLines line = Enumerable.Range(0, wa.GraphicsData.DesignLayerCount).Select(i => wa.GraphicsData.GetDesignObject(i)).OfType<shapeMotifLines>().First();
                // Each pair holds a View menu item's text and the private shapePolyline field that
                // the item should flip.
                foreach (string[] toggle in new[] { new[] { "Data", "bShowData" }, new[] { "Needles", "bShowNeedle" }, new[] { "Index", "bShowIdx" }, new[] { "Overlap", "bShowOverlap" } })
                {
                    // The field is looked up on shapePolyline rather than on the line's own type,
                    // because reflection does not return a base class's private fields through a
                    // derived type.
                    FieldInfo shown = typeof(shapePolyline).GetField(toggle[1], BindingFlags.Instance | BindingFlags.NonPublic);
                    ToolStripMenuItem item = Find(form, "View", toggle[0]);
                    // The starting check state is read rather than assumed, so the test holds for
                    // any default: the first click must flip the field and the second must put it
                    // back.
                    bool before = item.Checked;
                    item.PerformClick();
                    Assert.Equal(!before, (bool)shown.GetValue(line));
                    item.PerformClick();
                    Assert.Equal(before, (bool)shown.GetValue(line));
                }
            }
        }

        [Fact]
        public void RunStitchesRunsToTheLastStitchAndStops()
        {
            using (MainForm form = Start(AppType.EZDesign))
            {
                WorkArea wa = form.Work;
                AddStitches(wa, 30);
                Menu(form, "Stitch", "Run Stitches");
                WaitForRunEnd(wa);
                // A count above one shows the added stitches reached the run, and StitchIdx equal
                // to StitchNum shows the run stopped on the last stitch.
                Assert.True(wa.StitchNum > 1);
                Assert.Equal(wa.StitchNum, wa.StitchIdx);
                // Choosing Run Stitches again after the run has ended must leave bRunStitch false.
                Menu(form, "Stitch", "Run Stitches");
                Assert.False(wa.bRunStitch);
            }
        }

        [Fact]
        public void MotifSewRunsAndSteps()
        {
            using (MainForm form = Start(AppType.MotifDesigner))
            {
                WorkArea wa = form.Work;
                Assert.True(wa.ReadMTF(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Motif", "Zigzag.mtf")));
                Menu(form, "Motif", "Run Sew");
                WaitForRunEnd(wa);
                Assert.True(wa.SewNum > 2);
                Assert.Equal(wa.SewNum, wa.SewIdx);
                // the status bar counts the sewing run
                Assert.EndsWith(wa.SewNum + " / " + wa.SewNum, form.Controls.OfType<StatusStrip>().Single().Items[1].Text);
                Menu(form, "Motif", "Sew First");
                Menu(form, "Motif", "Sew Next");
                // Sew First followed by Sew Next lands on index 2, so the first step is index 1;
                // Sew Previous then goes back to 1.
                Assert.Equal(2, wa.SewIdx);
                Menu(form, "Motif", "Sew Previous");
                Assert.Equal(1, wa.SewIdx);
                Menu(form, "Motif", "Sew Last");
                Assert.Equal(wa.SewNum, wa.SewIdx);
            }
        }

        [Fact]
        public void FontLetterMenuListsTheDesignedLetters()
        {
            using (MainForm form = Start(AppType.FontDesigner))
            {
                WorkArea wa = form.Work;
                // FOD is picked in the File Type menu before the .fod file is read.
                Menu(form, "Font", "File Type", "FOD");
                Assert.True(wa.ReadFOD(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Font", "Simple.fod")));
                ToolStripMenuItem menu = Find(form, "Font", "Letter");
                // The drop-down is opened before its items are read, as a user would open it.
                menu.ShowDropDown();
                List<ToolStripItem> items = menu.DropDownItems.Cast<ToolStripItem>().ToList();
                Assert.Equal("New Letter...", items.Last().Text.Replace("&", ""));
                Assert.True(items.Count > 1);
                items[0].PerformClick();
                // Each item's text starts with its letter, and LetterID is that character code
                // minus 32, so 'A' (65) gives 33.
                Assert.Equal(items[0].Text[0] - 32, wa.GetFontObject().LetterID);
                // The menu is closed and opened again so that the check mark reflects the letter
                // just chosen.
                menu.HideDropDown();
                menu.ShowDropDown();
                Assert.True(((ToolStripMenuItem)menu.DropDownItems[0]).Checked);
            }
        }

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
            // Built directly rather than through Start, then shown, with one DoEvents so load and
            // layout can run before the checks.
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
                    // After each click, the tool item's text must equal ActiveTool's ToString,
                    // which ties every menu entry to a tool value.
                    Assert.Equal(tool.Text, form.Work.ActiveTool.ToString());
                }
            }
        }
    }
}
