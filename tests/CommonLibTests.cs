/*
 * Exercises CommonLib's dialogs and data classes by building their inputs on disk or in memory,
 * opening each form without a modal loop, and driving it through reflection on private handlers
 * and fields. StartupFolder owns the files a test places beside the program and removes them
 * afterwards. Call, OnClick and Field reach private members by name. WhenShown answers a dialog
 * that another handler opens with ShowDialog. Some tests also run a timer that closes or answers
 * message boxes, found by their form type name, so a save or a delete never waits on a prompt.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CommonLib;
using Xunit;

namespace Tests
{
    /// <summary>
    /// CommonLib's dialogs and data: thread palettes, user palettes, fabric data, feather patterns,
    /// marks, language texts, block flood fill and image processing. The dialogs read their data
    /// from folders beside Application.StartupPath (CPF, Feather), so the tests put their own files
    /// there and remove them afterwards. Paths are built the way the dialogs build them.
    /// </summary>
    public class CommonLibTests
    {
        #region helpers
        /// <summary>
        /// A data folder beside the program (e.g. CPF); files named by the test are removed on
        /// Dispose, and the folder too when the test made it.
        /// </summary>
        private sealed class StartupFolder : IDisposable
        {
            /// <summary>
            /// Full folder path: Application.StartupPath, a backslash, then the folder name.
            /// </summary>
            public readonly string Path;
            private readonly bool _created;
            private readonly List<string> _files = new List<string>();

            public StartupFolder(string name)
            {
                Path = Application.StartupPath + "\\" + name;
                // Checked before CreateDirectory, because after that call the folder always
                // exists; Dispose uses it so that a folder which was already there is never
                // deleted.
                _created = !Directory.Exists(Path);
                // CreateDirectory does nothing when the folder already exists, so the constructor
                // works whether or not the folder is there.
                Directory.CreateDirectory(Path);
            }

            /// <summary>
            /// Records the name for cleanup before any file is written, so a file a dialog creates
            /// under this name is removed as well; a name that was never written is skipped on
            /// Dispose.
            /// </summary>
            public string File(string fileName)
            {
                string f = Path + "\\" + fileName;
                _files.Add(f);
                return f;
            }

            public void Dispose()
            {
                // Only registered names are deleted; other files already in the folder, such as
                // shipped palettes, are left alone.
                foreach (string f in _files)
                    if (System.IO.File.Exists(f)) System.IO.File.Delete(f);
                // The folder goes only when this instance made it and nothing is left in it, so a
                // folder that holds files the test did not register survives.
                if (_created && Directory.GetFileSystemEntries(Path).Length == 0)
                    Directory.Delete(Path);
            }
        }

        /// <summary>
        /// Finds the method by name alone among public and non-public instance methods; an
        /// overloaded name makes GetMethod throw AmbiguousMatchException, and an unknown name
        /// leaves mi null. An exception thrown inside the method arrives wrapped in
        /// TargetInvocationException.
        /// </summary>
        private static object Call(object target, string method, params object[] args)
        {
            MethodInfo mi = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            return mi.Invoke(target, args);
        }

        /// <summary>
        /// Calls a handler the way WinForms would, but with the form itself as sender and
        /// EventArgs.Empty, so a handler that inspects its sender sees the form rather than a
        /// button.
        /// </summary>
        private static void OnClick(object target, string handler)
        {
            Call(target, handler, target, EventArgs.Empty);
        }

        /// <summary>
        /// Reads a public or private instance field by name; the cast throws when the field holds
        /// another type.
        /// </summary>
        private static T Field<T>(object target, string name)
        {
            return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
        }

        /// <summary>
        /// Runs act on the dialog of type T as soon as it is shown modally (ShowDialog keeps
        /// pumping messages, so the timer fires inside it).
        /// </summary>
        private static void WhenShown<T>(Action<T> act) where T : Form
        {
            // A WinForms timer ticks on the UI thread through the message loop, so it also fires
            // while ShowDialog runs its nested loop.
            Timer timer = new Timer();
            timer.Interval = 50;
            timer.Tick += (s, e) =>
            {
                // Ticks before the dialog is visible find nothing and return; the timer keeps
                // polling every 50 ms until it appears.
                T dlg = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                if (dlg == null) return;
                // Stopped and disposed before act runs, so act runs once even when it opens a
                // further modal loop in which the timer could tick again.
                timer.Stop();
                timer.Dispose();
                act(dlg);
            };
            timer.Start();
        }

        private static clsColorData Thread(string brand, string name, string no, Color c)
        {
            // The colour goes to the constructor; brand, name and number are then set on the new
            // object.
            clsColorData d = new clsColorData(c);
            d.BrandName = brand;
            d.ColorName = name;
            d.ColorNo = no;
            return d;
        }

        private static string ShortId()
        {
            // Eight hex digits of a new GUID, so each run uses palette and pattern names that do
            // not clash with shipped files or with leftovers of an earlier run.
            return Guid.NewGuid().ToString("N").Substring(0, 8);
        }
        #endregion

        /// <summary>
        /// Palette of red, blue and green; the start colour (20,30,230) differs from blue by 20, 30
        /// and -25, the smallest difference, so OK must swap it for the Blue thread and its exact
        /// colour.
        /// </summary>
        [Fact]
        public void ThreadList_OK_ReturnsPaletteThreadNearestToStartColor()
        {
            using (StartupFolder cpf = new StartupFolder("CPF"))
            {
                string brand = "T" + ShortId();
                clsColorTable tbl = new clsColorTable(cpf.File(brand + ".cpf"));
                tbl.BrandName = brand;
                tbl.ColorList.Add(Thread(brand, "Red", "100", Color.FromArgb(255, 0, 0)));
                tbl.ColorList.Add(Thread(brand, "Blue", "200", Color.FromArgb(0, 0, 255)));
                tbl.ColorList.Add(Thread(brand, "Green", "300", Color.FromArgb(0, 160, 0)));
                // WriteColorFile returns 1 after a successful write, as this assertion requires.
                Assert.Equal(1, tbl.WriteColorFile());

                using (frmThreadList frm = new frmThreadList())
                {
                    frm.BrandName = brand;
                    frm.StitchColor = Color.FromArgb(20, 30, 230);
                    // Shown without a modal loop so the test keeps control; DoEvents lets Load
                    // fill the list from the CPF folder before the handler runs.
                    frm.Show();
                    Application.DoEvents();
                    OnClick(frm, "btnOK_Click");

                    Assert.Equal(DialogResult.OK, frm.DialogResult);
                    Assert.Equal(brand, frm.BrandName);
                    Assert.Equal("Blue", frm.ColorName);
                    Assert.Equal("200", frm.ColorNo);
                    Assert.Equal(Color.FromArgb(0, 0, 255).ToArgb(), frm.StitchColor.ToArgb());
                }
            }
        }

        [Fact]
        public void UserThread_NewPaletteAndColor_AreSavedAndReadBack()
        {
            using (StartupFolder cpf = new StartupFolder("CPF"))
            {
                string name = "U" + ShortId();
                string fileName = cpf.File(name + ".cpf");
                using (frmUserThread frm = new frmUserThread())
                {
                    frm.Show();
                    Application.DoEvents();

                    // Registered before the click, because btnNewUser_Click shows frmNewUserThread
                    // with ShowDialog and does not return until the timer's action has pressed OK.
                    WhenShown<frmNewUserThread>(dlg =>
                    {
                        Field<TextBox>(dlg, "txtThreadName").Text = name;
                        OnClick(dlg, "btnOK_Click");
                    });
                    OnClick(frm, "btnNewUser_Click");

                    // Same pattern for the colour dialog: SetColor is private and is called
                    // directly instead of going through a colour picker.
                    WhenShown<frmNewColor>(dlg =>
                    {
                        Field<TextBox>(dlg, "txtBrandName").Text = "Mine";
                        Field<TextBox>(dlg, "txtColorName").Text = "Sky";
                        Field<TextBox>(dlg, "txtColorNo").Text = "42";
                        Call(dlg, "SetColor", Color.FromArgb(10, 120, 230));
                        OnClick(dlg, "btnOK_Click");
                    });
                    OnClick(frm, "btnNewColor_Click");

                    OnClick(frm, "btnOK_Click");
                    Assert.Equal(DialogResult.OK, frm.DialogResult);
                }

                // The palette the dialog saved is read back from disk.
                clsColorTable tbl = new clsColorTable(fileName);
                Assert.Equal(1, tbl.ReadColorFile());
                // FileType 2 marks a user palette; the brand palette written in the last test
                // reads back as 1.
                Assert.Equal(2, tbl.FileType);
                Assert.Equal(name, tbl.BrandName);
                clsColorData c = tbl.ColorList[0];
                // The byte channels are cast to int so that the boxed values compare equal to the
                // int literals in the expected array.
                Assert.Equal(new object[] { "Mine", "Sky", "42", 10, 120, 230 },
                             new object[] { c.BrandName, c.ColorName, c.ColorNo, (int)c.R, (int)c.G, (int)c.B });
            }
        }

        /// <summary>
        /// A .tmp left beside the palette by an earlier run does not stop a save, and is not
        /// copied back over the palette.
        /// </summary>
        [Fact]
        public void ColorTable_SaveWithLeftoverTmp_KeepsNewColors()
        {
            // A save may show a message box; the answer timer closes every form whose type name is
            // MessageBoxForm, every 100 ms, so WriteColorFile is never left waiting.
            using (StartupFolder cpf = new StartupFolder("CPF"))
            using (Timer answer = new Timer())
            {
                answer.Interval = 100;
                answer.Tick += (s, e) => Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList().ForEach(f => f.Close());
                answer.Start();
                string brand = "T" + ShortId();
                string fileName = cpf.File(brand + ".cpf");
                string tmpName = cpf.File(brand + ".tmp");
                clsColorTable tbl = new clsColorTable(fileName);
                tbl.BrandName = brand;
                tbl.ColorList.Add(Thread(brand, "Green", "300", Color.FromArgb(0, 160, 0)));
                Assert.Equal(1, tbl.WriteColorFile());
                // Moving the first save to .tmp leaves an old Green palette beside a missing .cpf,
                // the state the test is about.
                File.Move(fileName, tmpName);
                tbl.ColorList[0] = Thread(brand, "Red", "100", Color.FromArgb(255, 0, 0));
                // This save must succeed with the leftover .tmp present.
                Assert.Equal(1, tbl.WriteColorFile());

                tbl.ColorList.Add(Thread(brand, "Blue", "200", Color.FromArgb(0, 0, 255)));
                // A third save adds Blue; if the old .tmp had been copied back over the palette,
                // Green would show up when it is read.
                Assert.Equal(1, tbl.WriteColorFile());

                clsColorTable read = new clsColorTable(fileName);
                // ReadColorFile here returns the number of colours read, two.
                Assert.Equal(2, read.ReadColorFile());
                Assert.Equal(new[] { "Red", "Blue" }, read.ColorList.Select(c => c.ColorName).ToArray());
                // The leftover .tmp does not survive the saves.
                Assert.False(File.Exists(tmpName));
            }
        }

        [Fact]
        public void ColorTable_FindClosestThread_TakesSmallestRgbDistanceAndFirstOnTie()
        {
            // The file name is only stored; the table is never read or written, so no file is
            // needed.
            clsColorTable tbl = new clsColorTable("none.cpf");
            tbl.ColorList.Add(Thread("B", "Dark", "1", Color.FromArgb(0, 0, 0)));
            tbl.ColorList.Add(Thread("B", "Grey A", "2", Color.FromArgb(100, 100, 100)));
            tbl.ColorList.Add(Thread("B", "Grey B", "3", Color.FromArgb(100, 100, 100)));
            tbl.ColorList.Add(Thread("B", "Light", "4", Color.FromArgb(255, 255, 255)));

            // (120,90,110) differs from both greys by 20, -10 and 10, squared sum 600, against
            // 34600 for Dark; the two greys tie, and Grey A, added first, must win.
            Assert.Equal("Grey A", tbl.FindClosestThread(Color.FromArgb(120, 90, 110)).ColorName);
            // (200,220,210) against Light gives 55, 35, 45, squared sum 6275, against 36500 for
            // either grey, so Light wins.
            Assert.Equal("Light", tbl.FindClosestThread(Color.FromArgb(200, 220, 210)).ColorName);
            // A table with no colours returns null rather than throwing.
            Assert.Null(new clsColorTable("none.cpf").FindClosestThread(Color.Red));
        }

        [Fact]
        public void FabricData_ReadsFtdFolder_AndDialogReturnsChosenTypeAndColor()
        {
            // A fresh temporary folder, so the read sees only the two files written here.
            string dir = Path.Combine(Path.GetTempPath(), "ftd" + ShortId());
            Directory.CreateDirectory(dir);
            try
            {
                // Comment line, fabric name, then Type lines, each followed by its Color lines:
                // Color=3 gives only an id, Color=7,1,2,3 gives an id and its own red, green and
                // blue.
                File.WriteAllLines(Path.Combine(dir, "Heavy.ftd"), new[] {
                    "; test fabric", "FabricName=Heavy",
                    "Type=01,Terry Toweling", "Color=3", "Color=7,1,2,3",
                    "Type=02,Tweed", "Color=0" });
                // A file without the .ftd extension, which the read must skip.
                File.WriteAllText(Path.Combine(dir, "notes.txt"), "FabricName=Ignored");

                FabricTable table = new FabricTable();
                table.ReadFabricData(dir);
                Assert.Single(table.FabricFileList);
                FabricFile heavy = table.FabricFileList[0];
                // Type ids are matched as text; "02" is the second type, index 1.
                Assert.Equal(1, heavy.FindTypeIndex("02"));
                clsFabricType terry = heavy.FabricTypeList[0];
                Assert.Equal("Terry Toweling", terry.TypeEnglishName);
                Assert.Equal(new[] { 3, 7 }, terry.FabricColorList.Select(c => c.ColorId).ToArray());
                // A colour given by id alone takes its RGB from the table's arrayColors entry for
                // that id, here 3.
                Assert.Equal(table.arrayColors[3].ToArgb(), Color.FromArgb(terry.FabricColorList[0].R, terry.FabricColorList[0].G, terry.FabricColorList[0].B).ToArgb());
                // A colour with explicit values keeps them as bytes, and the assertion after this
                // one requires a pattern image for it.
                Assert.Equal(new byte[] { 1, 2, 3 }, new[] { terry.FabricColorList[1].R, terry.FabricColorList[1].G, terry.FabricColorList[1].B });
                Assert.NotNull(terry.FabricColorList[1].imgPattern);

                // Opened on file 0, type 0, colour id 7; the assertions below show Heavy's Terry
                // Toweling node selected at start.
                using (frmFabricData frm = new frmFabricData(table, 0, 0, 7, false))
                {
                    frm.Show();
                    Application.DoEvents();
                    TreeView tree = Field<TreeView>(frm, "treeFabricType");
                    // The root nodes are the Heavy file followed by an entry tagged Empty.
                    Assert.Equal(new[] { "Heavy", "Empty" }, tree.Nodes.Cast<TreeNode>().Select(n => n.Tag.ToString()).ToArray());
                    Assert.Equal("01 : Terry Toweling", tree.SelectedNode.Tag.ToString());

                    // choose Tweed, then its only colour (id 0)
                    tree.SelectedNode = tree.Nodes[0].Nodes[1];
                    Button[] buttons = Field<Button[]>(frm, "_buttonArray");
                    // Button 7 belongs to a colour only Terry Toweling has, so with Tweed selected
                    // it is disabled.
                    Assert.False(buttons[7].Enabled);
                    // The private button handler is called with colour button 0 as sender, which
                    // chooses Tweed's colour 0.
                    Call(frm, "OnButtonClick", buttons[0], EventArgs.Empty);
                    OnClick(frm, "btnOK_Click");

                    Assert.Equal(DialogResult.OK, frm.DialogResult);
                    // File index, type index and colour id of the choice: Heavy, Tweed, colour 0.
                    Assert.Equal(new[] { 0, 1, 0 }, new[] { frm.FileIdx, frm.TypeIdx, frm.ColorId });
                }
                // Disposing twice must not throw, and the file list is emptied.
                table.Dispose();
                table.Dispose();
                Assert.Empty(table.FabricFileList);
            }
            finally
            {
                // Deleted recursively in finally, so the temporary folder goes even when an
                // assertion fails.
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void FeatherPatternSelector_PreselectsByNameAndReturnsPatternOnOK()
        {
            using (StartupFolder feather = new StartupFolder("Feather"))
            {
                // Pattern files are named with the .FPF extension; each line of the file holds one
                // number.
                string name = "F" + ShortId() + ".FPF";
                File.WriteAllLines(feather.File(name), new[] { "10", "50", "90" });

                using (frmFeatherPatternSelector frm = new frmFeatherPatternSelector(name, 0))
                {
                    frm.Show();
                    Application.DoEvents();
                    // The name passed to the constructor must preselect an entry on load.
                    Assert.True(frm.SelectedIndex >= 0);
                    OnClick(frm, "btnOK_Click");

                    Assert.Equal(DialogResult.OK, frm.DialogResult);
                    Assert.Equal(name, frm.SelectedName);
                    Assert.Equal(0, frm.SelectedType);
                    // The chosen pattern comes back as the three numbers of the file, in order.
                    Assert.Equal(new[] { 10, 50, 90 }, frm.featherpattern.ToArray());
                }
            }
        }

        [Fact]
        public void MarkSelector_PreselectsNamedMark_AndSelectionGivesNameAndType()
        {
            List<clsMarkData> marks = new List<clsMarkData>();
            // Two marks, each a closed triangle in a 40 by 30 box, with FileType equal to its list
            // position: Star 0, Heart 1.
            foreach (string n in new[] { "Star.mkf", "Heart.mkf" })
            {
                clsMarkData m = new clsMarkData();
                m.MarkName = n;
                m.FileType = (short)marks.Count;
                m.PolylineList.Add(new List<PointF> { new PointF(0, 0), new PointF(40, 0), new PointF(20, 30), new PointF(0, 0) });
                m.RectSize = new RectangleF(0, 0, 40, 30);
                marks.Add(m);
            }

            // "HEART.mkf" differs from "Heart.mkf" only in case, yet index 1 must be preselected,
            // so the name match ignores case.
            using (frmMarkSelector frm = new frmMarkSelector(marks, "HEART.mkf", 1))
            {
                frm.Show();
                Application.DoEvents();
                Assert.Equal(1, frm.SelectedIndex);

                // Selecting the first list item updates SelectedIndex, SelectedMarkName and
                // SelectedMarkType at once, without an OK click.
                Field<ListView>(frm, "listViewPattern").Items[0].Selected = true;
                Assert.Equal(0, frm.SelectedIndex);
                Assert.Equal("Star.mkf", frm.SelectedMarkName);
                Assert.Equal(0, frm.SelectedMarkType);
            }
        }

        [Fact]
        public void Language_AppliesFormTextsSharedButtonsAndMessages()
        {
            // Only four texts are set; every other member keeps its default.
            CommonLib.Language.clsLangMembers members = new CommonLib.Language.clsLangMembers();
            members.Common_frmNewUserThread_Body_8_0_frmNewUserThread = "Neuer Faden";
            members.Common_frmNewUserThread_Body_8_0_label_ThreadName = "Fadenname :";
            members.Common_FORM_Body_0_0_btnCancel = "Abbrechen";
            members.Common_MAIN_Body_11_0_Msg_CPFMissing = "CPF fehlt";
            CommonLib.Language.Language lang = new CommonLib.Language.Language("Deutsch", members);

            Assert.Equal("CPF fehlt", lang.ApplyMessage("Msg_CPFMissing"));
            // No text was set for Fabric_TerryToweling, and its English wording comes back.
            Assert.Equal("Terry Toweling", lang.ApplyMessage("Fabric_TerryToweling"));
            // A key with no matching member gives an empty string, not null.
            Assert.Equal("", lang.ApplyMessage("Msg_NoSuchText"));

            // curLanguage is global, read by every form when it is built, so it is restored in
            // finally for the tests that follow.
            CommonLib.Language.Language old = Settings.curLanguage;
            Settings.curLanguage = lang;
            try
            {
                using (frmNewUserThread frm = new frmNewUserThread())
                {
                    // The constructor applies the texts: form title and label from form-specific
                    // members, the Cancel button from the text shared by all forms.
                    Assert.Equal("Neuer Faden", frm.Text);
                    Assert.Equal("Fadenname :", Field<Label>(frm, "label_ThreadName").Text);
                    Assert.Equal("Abbrechen", Field<Button>(frm, "btnCancel").Text);
                    // No text was given for btnOK, and it keeps "OK".
                    Assert.Equal("OK", Field<Button>(frm, "btnOK").Text);
                }
            }
            finally
            {
                Settings.curLanguage = old;
            }
        }

        [Fact]
        public void BlockRegion_FloodFillStopsAtOutline_AndRegionsFindByPoint()
        {
            // 20 x 20 block image over the hoop (-10,-10)-(10,10); a black line at column 10
            using (Bitmap img = new Bitmap(20, 20))
            {
                using (Graphics g = Graphics.FromImage(img))
                    g.Clear(Color.White);
                for (int y = 0; y < 20; y++) img.SetPixel(10, y, Color.Black);
                // The 20 by 20 pixel image spans a 20 by 20 hoop, one pixel per design unit, so
                // the black column covers design x 0 to 1.
                RectangleF hoop = new RectangleF(-10, -10, 20, 20);

                // Filling from (-5,0) covers pixel columns 0 to 9, ten columns of twenty rows:
                // area 200, and nothing at or right of the line.
                CommonLib.FloodFill.BlockRegion left = new CommonLib.FloodFill.BlockRegion(hoop, img, new PointF(-5, 0), Color.Red);
                Assert.True(left.Contain(new PointF(-9.5f, 9.5f)));
                Assert.False(left.Contain(new PointF(0.5f, 0)));
                Assert.False(left.Contain(new PointF(5, 0)));
                Assert.Equal(200f, left.Rects.Sum(r => r.Width * r.Height), 3);

                CommonLib.FloodFill.BlockRegions regions = new CommonLib.FloodFill.BlockRegions();
                regions.Add(left);
                // The second region is filled from (5,0), the right side of the line.
                regions.Add(new CommonLib.FloodFill.BlockRegion(hoop, img, new PointF(5, 0), Color.Blue));
                // (9,-9) lies in the right-hand fill, the region added second, index 1; a point
                // outside the hoop gives -1.
                Assert.Equal(1, regions.FindRegionIndex(new PointF(9, -9)));
                Assert.Equal(-1, regions.FindRegionIndex(new PointF(30, 0)));

                // The copy made with false keeps the click point and paint colour.
                CommonLib.FloodFill.BlockRegion copy = new CommonLib.FloodFill.BlockRegion(left, false);
                Assert.Equal(left.ClickPt, copy.ClickPt);
                Assert.Equal(Color.Red, copy.PaintColor);
            }
        }

        [Fact]
        public void ImageHandler_BlackWhiteAndMaskedProcessing()
        {
            using (Bitmap bmp = new Bitmap(3, 1))
            {
                bmp.SetPixel(0, 0, Color.FromArgb(90, 90, 90));
                bmp.SetPixel(1, 0, Color.FromArgb(210, 210, 210));
                bmp.SetPixel(2, 0, Color.White);
                // With threshold 200, grey 90 turns black and grey 210 turns white.
                ImageHandler.SetBlackWhite(bmp, 200);
                Assert.Equal(Color.Black.ToArgb(), bmp.GetPixel(0, 0).ToArgb());
                Assert.Equal(Color.White.ToArgb(), bmp.GetPixel(1, 0).ToArgb());

                // neutral brightness/contrast and full opacity keep the colours; Masked clears white
                bmp.SetPixel(0, 0, Color.FromArgb(40, 80, 120));
                ImageHandler.SetImagePixel(bmp, ImageHandler.ImageProcessType.Masked, 100, 50, 50);
                Assert.Equal(Color.FromArgb(40, 80, 120).ToArgb(), bmp.GetPixel(0, 0).ToArgb());
                // The Masked pass turns the white pixel fully transparent: alpha 0.
                Assert.Equal(0, bmp.GetPixel(2, 0).A);

                // Converting to bytes and back keeps the pixel's colour.
                using (Bitmap back = ImageHandler.byteArrayToImage(ImageHandler.imageToByteArray(bmp)))
                    Assert.Equal(Color.FromArgb(40, 80, 120).ToArgb(), back.GetPixel(0, 0).ToArgb());
            }
        }

        /// <summary>
        /// A new user palette may not take the file of a brand palette, and a user palette deleted
        /// and made again under the same name in one session keeps its new colors on OK.
        /// </summary>
        [Fact]
        public void UserThread_NewPaletteOnTakenFileName_KeepsBrandAndRemadeFiles()
        {
            using (StartupFolder cpf = new StartupFolder("CPF"))
            using (Timer answer = new Timer())
            {
                // Every 100 ms each visible message box gets its Yes button pressed, or is closed
                // when it has none, so the overwrite and delete prompts are answered without a
                // user.
                answer.Interval = 100;
                answer.Tick += (s, e) => Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.GetType().Name == "MessageBoxForm").ToList()
                    .ForEach(f => { Button yes = f.Controls.OfType<Button>().FirstOrDefault(b => b.Text == "Yes"); if (yes != null) yes.PerformClick(); else f.Close(); });
                answer.Start();
                // One palette written as a brand palette (default FileType) and one as a user
                // palette (FileType 2).
                string brand = "B" + ShortId(), user = "U" + ShortId();
                clsColorTable brandTbl = new clsColorTable(cpf.File(brand + ".cpf"));
                brandTbl.BrandName = brand;
                brandTbl.ColorList.Add(Thread(brand, "Red", "100", Color.FromArgb(255, 0, 0)));
                Assert.Equal(1, brandTbl.WriteColorFile());
                clsColorTable userTbl = new clsColorTable(cpf.File(user + ".cpf"));
                userTbl.FileType = 2;
                userTbl.BrandName = user;
                userTbl.ColorList.Add(Thread("Old", "Green", "300", Color.FromArgb(0, 160, 0)));
                Assert.Equal(1, userTbl.WriteColorFile());

                using (frmUserThread frm = new frmUserThread())
                {
                    frm.Show();
                    Application.DoEvents();
                    ComboBox users = Field<ComboBox>(frm, "cboUserList");
                    // Count of user palettes before trying a new palette under the brand palette's
                    // name.
                    int count = users.Items.Count;
                    WhenShown<frmNewUserThread>(dlg =>
                    {
                        Field<TextBox>(dlg, "txtThreadName").Text = brand;
                        OnClick(dlg, "btnOK_Click");
                    });
                    OnClick(frm, "btnNewUser_Click");
                    // The count is unchanged: no user palette was added under the taken name.
                    Assert.Equal(count, users.Items.Count);

                    users.SelectedIndex = users.Items.IndexOf(user);
                    // Deleting the selected user palette removes it from the list; it is then made
                    // again under the same name.
                    OnClick(frm, "btnDeleteUser_Click");
                    Assert.Equal(-1, users.Items.IndexOf(user));
                    WhenShown<frmNewUserThread>(dlg =>
                    {
                        Field<TextBox>(dlg, "txtThreadName").Text = user;
                        OnClick(dlg, "btnOK_Click");
                    });
                    OnClick(frm, "btnNewUser_Click");
                    WhenShown<frmNewColor>(dlg =>
                    {
                        Field<TextBox>(dlg, "txtBrandName").Text = "New";
                        Field<TextBox>(dlg, "txtColorName").Text = "Sky";
                        Field<TextBox>(dlg, "txtColorNo").Text = "42";
                        Call(dlg, "SetColor", Color.FromArgb(10, 120, 230));
                        OnClick(dlg, "btnOK_Click");
                    });
                    OnClick(frm, "btnNewColor_Click");
                    OnClick(frm, "btnOK_Click");
                    Assert.Equal(DialogResult.OK, frm.DialogResult);
                }

                // The brand file still holds its one Red thread and reads back as FileType 1.
                clsColorTable readBrand = new clsColorTable(brandTbl.FileName);
                Assert.Equal(1, readBrand.ReadColorFile());
                // The 1 is boxed as a byte so it compares equal to the boxed FileType in the
                // object arrays.
                Assert.Equal(new object[] { (byte)1, "Red" }, new object[] { readBrand.FileType, readBrand.ColorList[0].ColorName });
                clsColorTable readUser = new clsColorTable(userTbl.FileName);
                Assert.Equal(1, readUser.ReadColorFile());
                // The remade user palette holds the colour added after the delete, not the old
                // Green.
                Assert.Equal("Sky", readUser.ColorList[0].ColorName);
            }
        }

        /// <summary>
        /// A cell background gets the same colour value as a range background (red and blue
        /// swapped for the spreadsheet), and Dispose lets go of the workbook's sheets.
        /// </summary>
        [Fact]
        public void ExcelHandler_CellBackColorLikeRange_AndDisposeReleasesSheets()
        {
            // Each call below returns an empty string on success.
            ExcelHandler xls = new ExcelHandler();
            Assert.Equal("", xls.SetCellBackColor(1, "A1", Color.Red));
            Assert.Equal("", xls.SetRangeBackColor(1, "B1", "B1", Color.Red));
            Assert.Equal("", xls.SetCellBackColor(1, "A2", Color.Blue));
            Assert.Equal("", xls.SetRangeBackColor(1, "B2", "B2", Color.Blue));
            // The workbook's private sheet collection; Excel sheet indices start at 1.
            Microsoft.Office.Interop.Excel._Worksheet sheet = (Microsoft.Office.Interop.Excel._Worksheet)Field<Microsoft.Office.Interop.Excel.Sheets>(xls, "excelSheets")[1];
            // The colour a cell gets must equal the colour the one-cell range with the same
            // requested colour gets.
            Assert.Equal(sheet.get_Range("B1", "B1").Interior.Color, sheet.get_Range("A1", Type.Missing).Interior.Color);
            Assert.Equal(sheet.get_Range("B2", "B2").Interior.Color, sheet.get_Range("A2", Type.Missing).Interior.Color);

            // One sheet before Dispose, none after.
            Assert.Equal(1, xls.GetSheetCount());
            xls.Dispose();
            Assert.Equal(0, xls.GetSheetCount());
        }
    }
}
