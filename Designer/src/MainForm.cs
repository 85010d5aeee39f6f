/*
 * Hosts one WorkArea set up for a single AppType and turns its methods into menus. The constructor
 * initialises the WorkArea with the AppType's unit scale, fills and selects the hoop list, and
 * wires the status and information labels to WorkArea events. It then builds the menus: File,
 * Edit, Tools, View and Stitch for every AppType, followed by the AppType's own menu. Menu items
 * are closures over Work, so the form keeps little state of its own: the letter font, the
 * stitch-view flag and the paint-mode item. Automatic stitch or sew runs are stepped by a 10 ms
 * timer that RunAuto starts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using WorkSystem;

namespace Designer
{
    /// <summary>
    /// The main window. It hosts one WorkArea for one AppType, and each menu item calls one WorkArea
    /// method: the jobs themselves are WorkArea's.
    /// </summary>
    public class MainForm : Form
    {
        /// <summary>
        /// The same WorkArea serves the whole life of the form, and every menu closure refers to
        /// it.
        /// </summary>
        public readonly WorkArea Work = new WorkArea();
        public readonly MenuStrip MainMenu = new MenuStrip();
        private readonly ToolStrip toolBar = new ToolStrip();
        private readonly ToolStripComboBox cboHoop = new ToolStripComboBox();
        private readonly StatusStrip statusBar = new StatusStrip();
        private readonly ToolStripStatusLabel lblStatus = new ToolStripStatusLabel();
        private readonly ToolStripStatusLabel lblInformation = new ToolStripStatusLabel();
        /// <summary>
        /// Steps an automatic run every 10 ms while it lasts; RunAuto starts it and the Tick
        /// handler stops it.
        /// </summary>
        private readonly Timer runTimer = new Timer { Interval = 10 };
        /// <summary>
        /// The step of the current run, set by RunAuto before the timer starts; a false return
        /// stops the timer.
        /// </summary>
        private Func<bool> runStep;

        public MainForm(AppType app)
        {
            // EZDesign gets its own title; every other AppType shows its enum name.
            Text = app == AppType.EZDesign ? "EZDesign" : app.ToString();
            Size = new Size(1024, 768);

            Work.Dock = DockStyle.Fill;
            statusBar.Items.AddRange(new ToolStripItem[] { lblStatus, lblInformation });
            cboHoop.DropDownStyle = ComboBoxStyle.DropDownList;
            cboHoop.Size = new Size(160, 23);
            toolBar.Items.Add(cboHoop);
            Controls.Add(Work);
            Controls.Add(toolBar);
            Controls.Add(MainMenu);
            Controls.Add(statusBar);
            MainMenuStrip = MainMenu;

            // The mode and unit scale go to WorkArea first, before the hoop list is filled and
            // HoopRectangle is tested below.
            Work.Initialize(app, UnitScaleOf(app));
            Work.InitHoopList(cboHoop);
            // A mode that sets up its own board keeps it and shows no hoop list; the others start in
            // the listed hoop.
            if (!Work.HoopRectangle.IsEmpty)
            {
                toolBar.Visible = false;
            }
            else if (cboHoop.Items.Count > 0)
            {
                // CurrHoopIdx is clamped into the list: -1 becomes 0, and 7 with five hoops
                // becomes 4.
                cboHoop.SelectedIndex = Math.Min(Math.Max(Work.CurrHoopIdx, 0), cboHoop.Items.Count - 1);
                // The SelectedIndexChanged handler is attached only below, so the first hoop size
                // is set here by hand.
                Work.SetHoopSize(cboHoop.SelectedIndex);
            }
            cboHoop.SelectedIndexChanged += (s, e) => Work.SetHoopSize(cboHoop.SelectedIndex);
            // ZoomScale is a factor shown as a percentage, so 1.25 shows as "125%"; coordinates
            // show one decimal.
            Work.StatusChangedEvent += (s, e) => lblStatus.Text = string.Format("X {0:0.0}  Y {1:0.0}  {2:0%}", Work.PointerXY.X, Work.PointerXY.Y, Work.ZoomScale);
            Work.InformationChangedEvent += (s, e) => ShowInformation();
            runTimer.Tick += (s, e) =>
            {
                // When bRunAuto is already false, the step is not called. Either way the timer
                // stops, and the labels are updated once more so the last position is shown.
                if (!Work.bRunAuto || !runStep())
                {
                    runTimer.Stop();
                }
                ShowInformation();
            };
            // The timer belongs to no components container, so it is disposed here together with
            // the form.
            Disposed += (s, e) => runTimer.Dispose();

            // For the block designer, BuildMenus sets paintModeItem, which New and Open use
            // afterwards.
            BuildMenus(app);
            if (app == AppType.QuiltTool)
            {
                // Lets the quilt board resolve the pieces named in a QTB file to library items;
                // see LibItemOf.
                Work.GraphicsData.JigsawBoard.RefToLibItem += LibItemOf;
            }
            else if (app == AppType.BlockDesigner)
            {
                // The pen colour of the block outlines: WorkArea fills the drop-down with its
                // palette each time it opens, on the selected outline's colour.
                ToolStripSplitButton pen = new ToolStripSplitButton("Pen Color");
                pen.DropDownOpening += (s, e) => Work.SetBlockPenColor(Work.PenColor, pen);
                pen.ButtonClick += (s, e) => pen.ShowDropDown();
                // Fills the drop-down once now, so the button has its colours before the first
                // opening.
                Work.SetBlockPenColor(Work.PenColor, pen);
                toolBar.Items.Add(pen);
                // The block designer hides the hoop list but shows the tool bar for the pen
                // button, even when a board hid it above.
                cboHoop.Visible = false;
                toolBar.Visible = true;
            }
        }

        /// <summary>
        /// Menus are added in the order File, Edit, Tools, View, Stitch, then the AppType's own
        /// menu when AppMenu returns one.
        /// </summary>
        private void BuildMenus(AppType app)
        {
            ToolStripMenuItem file = Menu("&File",
                Item("&New", () => New(app)),
                Item("&Open...", () => Open(app)),
                Item("&Save", () => Save(app, false)),
                Item("Save &As...", () => Save(app, true)));
            // Only EZDesign gets the stitch, embroidery and export items. Other AppTypes get
            // Import Image only when their tool list holds the Image tool, which leaves it off the
            // quilt, block and graft tools.
            if (app == AppType.EZDesign)
            {
                file.DropDownItems.AddRange(new ToolStripItem[] {
                    Item("Save Stitches (ZHS)...", () => Work.SaveAsZHS()),
                    Item("Save As Embroidery File...", () => Work.SaveAs()),
                    Item("Import Embroidery File...", () => Work.ImportEmbroideryFile()),
                    Item("Import Image...", () => Work.ImportImageTool()),
                    Item("Import From Library...", () => Work.ImportFromLibrary()),
                    Item("Import Image At Center...", ImportImageAtCenter),
                    Item("Export Image...", () => Work.SaveObjectToImageFile()),
                    Item("Export EXP...", ExportEXP) });
            }
            else if (Array.IndexOf(ToolsOf(app), DrawToolType.Image) >= 0)
            {
                // The Image tool places the picture chosen here.
                file.DropDownItems.Add(Item("Import Image...", () => Work.ImportImageTool()));
            }
            // Print, Print Preview and Exit end every File menu, after any AppType items.
            file.DropDownItems.AddRange(new ToolStripItem[] {
                Item("&Print...", () => Work.PrintDesign(false)),
                Item("Print Pre&view...", () => Work.PrintDesign(true)),
                Item("E&xit", Close) });

            MainMenu.Items.Add(file);
            // The Edit items call WorkArea directly. FlipObject takes 0 for horizontal and 1 for
            // vertical, and MoveObject takes a step of -1 or 1 on one axis. OrderObject takes 0 to
            // 3 for Top, Bottom, Front and Back, as the item texts name them. Align gets one item
            // per listed AlignType, titled with the enum name.
            MainMenu.Items.Add(Menu("&Edit",
                Item("&Undo", Work.Undo),
                Item("&Redo", Work.Redo),
                Item("Cu&t", Work.Cut),
                Item("&Copy", Work.Copy),
                Item("&Paste", Work.Paste),
                Item("&Delete", Work.DeleteSelection),
                Item("Select &All", Work.SelectAll),
                Item("Select &None", Work.SelectNone),
                Item("&Group", Work.GroupSelection),
                Item("&Ungroup", Work.UnGroupSelection),
                Item("Add To &Library", Work.AddToLibrary),
                Item("R&otate...", Work.RotateObjectDialog),
                Item("Flip &Horizontal", () => Work.FlipObject(0)),
                Item("Flip &Vertical", () => Work.FlipObject(1)),
                Menu("&Move", Item("Left", () => Work.MoveObject(-1, 0)), Item("Right", () => Work.MoveObject(1, 0)),
                    Item("Up", () => Work.MoveObject(0, -1)), Item("Down", () => Work.MoveObject(0, 1))),
                Menu("A&lign", Array.ConvertAll(new[] { AlignType.Left, AlignType.HCenter, AlignType.Right, AlignType.Top, AlignType.VCenter, AlignType.Bottom },
                    a => (ToolStripItem)Item(a.ToString(), () => Work.AlignObject(a)))),
                Menu("O&rder", Item("Top", () => Work.OrderObject(0)), Item("Bottom", () => Work.OrderObject(1)),
                    Item("Front", () => Work.OrderObject(2)), Item("Back", () => Work.OrderObject(3))),
                Item("Propert&y...", Work.SetProperty),
                Item("Edit Te&xt...", () => Work.EditTextDesignObject(false)),
                Item("Edit &Image...", Work.EditImage)));

            // One item per tool from ToolsOf, in its order and titled with the enum name; clicking
            // one sets Work.ActiveTool.
            MainMenu.Items.Add(Menu("&Tools", Array.ConvertAll(ToolsOf(app),
                t => (ToolStripItem)Item(t.ToString(), () => Work.ActiveTool = t))));

            // Each zoom step multiplies or divides by 1.25, so two steps in go from 1 to 1.5625,
            // and Actual Size resets to 1. Every Toggle refreshes the view after it changes a
            // flag.
            MainMenu.Items.Add(Menu("&View",
                Item("Zoom &In", () => Work.ZoomScale *= 1.25f),
                Item("Zoom &Out", () => Work.ZoomScale /= 1.25f),
                Item("&Actual Size", () => Work.ZoomScale = 1f),
                Toggle("&Grid", () => Work.GridEnabled, v => Work.GridEnabled = v),
                Toggle("Grid &Snap", () => Work.GridSnap, v => Work.GridSnap = v),
                Toggle("&Hoop", () => Work.HoopVisible, v => Work.HoopVisible = v),
                Toggle("A&xis", () => Work.AxisVisible, v => Work.AxisVisible = v),
                Toggle("&Images", () => Work.ImageVisible, v => Work.ImageVisible = v),
                Toggle("&Stitches", () => Work.StitchVisible, v => Work.StitchVisible = v),
                Toggle("&Jumps", () => Work.bShowJump, v => Work.bShowJump = v),
                Toggle("Dat&a", () => Work.bShowData, v => Work.bShowData = v),
                // Motif lines take their needles from bShowNeedle, stitch objects from SwitchStitchNeedle.
                app == AppType.MotifDesigner ? Toggle("&Needles", () => Work.bShowNeedle, v => Work.bShowNeedle = v)
                    : Toggle("&Needles", () => Work.bShowNeedle, v => Work.SwitchStitchNeedle()),
                Toggle("In&dex", () => Work.bShowIndex, v => Work.bShowIndex = v),
                Toggle("O&verlap", () => Work.bShowOverlap, v => Work.bShowOverlap = v),
                Item("Hoop &Color...", PickHoopColor),
                Item("&Preview All...", Work.ShowPreviewAll),
                Item("Show All", Work.ShowAll),
                Item("Show Selected", Work.ShowSelected),
                Item("Show Stitches Only", Work.ShowStitchOnly)));

            // Run Stitches starts or ends an automatic run through RunAuto; the Run items below
            // step by hand.
            MainMenu.Items.Add(Menu("&Stitch",
                Item("&Build Stitches", Work.BuildStitch),
                Item("Build Stitches &Directly", Work.BuildStitchDirectly),
                Item("&Run Stitches", () => RunAuto(Work.RunStitches, Work.RunNextStitch)),
                Item("Run First", () => Work.RunFirstStitch()),
                Item("Run Next", () => Work.RunNextStitch()),
                Item("Run Previous", () => Work.RunPreviousStitch()),
                Item("Run Last", () => Work.RunLastStitch()),
                Item("Run Next Block", () => Work.RunNextBlockStitch()),
                Item("Run Previous Block", () => Work.RunPreviousBlockStitch()),
                Item("Pre&view Stitches", () => Work.StitchPreview()),
                Item("&Thread...", Work.SetStitchThread),
                Item("User Thread...", Work.SetUserThread),
                Item("&Order...", Work.SetStitchOrder),
                Item("&Mark...", Work.SetStitchMark),
                Item("&Start / End", () => Work.SetStitchStartEnd()),
                Item("Applique", Work.Applique)));

            // AppTypes without a menu of their own, such as EZDesign, get null and no extra menu.
            ToolStripMenuItem own = AppMenu(app);
            if (own != null)
            {
                MainMenu.Items.Add(own);
            }
        }

        /// <summary>
        /// The menu of the jobs that only one AppType has.
        /// </summary>
        private ToolStripMenuItem AppMenu(AppType app)
        {
            // Each case builds the menu of one AppType; any other AppType falls through to null.
            switch (app)
            {
                case AppType.FontDesigner:
                    // File Type passes 0, 1 or 2 to SetFontDesignerSystemMode, in the order UDF,
                    // FOD, CFD. Both stitch values are asked for through FontStitchValue.
                    return Menu("F&ont",
                        LetterMenu(),
                        Item("Letter &Font...", ChooseLetterFont),
                        Item("Design &Name...", AskDesignName),
                        Menu("File &Type", Item("UDF", () => Work.SetFontDesignerSystemMode(0)), Item("FOD", () => Work.SetFontDesignerSystemMode(1)),
                            Item("CFD", () => Work.SetFontDesignerSystemMode(2))),
                        Item("Stitch &Gauge...", () => FontStitchValue(true)),
                        Item("Stitch Lengt&h...", () => FontStitchValue(false)),
                        Item("Save Letter Design", Work.SetFontBeenDesigned),
                        Item("Outline From Image", Work.GetFontImageOutline),
                        Item("Convert To Block", Work.ConvertToBlock),
                        Item("Reverse Points", Work.ReversePoints),
                        Item("Reverse Skeleton", Work.ReverseSkeleton),
                        Toggle("View Stitches", () => stitchesShown, ViewFontStitches),
                        Item("Save Font Image", Work.SaveFontImage),
                        Item("Clear Design", Work.ClearFontDesign));
                case AppType.FontPatternDesigner:
                    // Outline From Image goes through this form's OutlineFromImage. View Block
                    // Stitches shares stitchesShown with the font designer's View Stitches.
                    return Menu("&Pattern",
                        Item("Convert To Pattern Block", Work.ConvertToPatternBlock),
                        Item("Convert To Bezier Stitch", Work.ConvertToBezierStitch),
                        Item("Outline From Image", OutlineFromImage),
                        Item("Straight Bezier", Work.StraightBezier),
                        Toggle("View Block Stitches", () => stitchesShown, ViewBlockStitches),
                        Item("Select Pattern...", Work.SelectPattern),
                        Item("Start / End", Work.ActivatePatternStartEndSetting),
                        Item("Merge Blocks", Work.MergeStitchBlocks),
                        Item("Split Block", Work.SplitStitchBlock));
                case AppType.MotifDesigner:
                    // Colors gets one item per entry of MotifColorNames, each passing its index to
                    // PickMotifColor. Run Sew steps the sewing run through RunAuto, as Run
                    // Stitches does.
                    return Menu("&Motif",
                        Item("Edit Motif Lines", Work.EditMotifLines),
                        Item("Select Motif...", Work.SelectMotif),
                        Item("Preview", Work.MotifPreview),
                        Item("Output ZHS", Work.MotifOutputZHS),
                        Item("Run Sew", () => RunAuto(Work.RunSew, Work.RunNextSew)),
                        Item("Sew First", () => Work.RunFirstSew()),
                        Item("Sew Next", () => Work.RunNextSew()),
                        Item("Sew Previous", () => Work.RunPreviousSew()),
                        Item("Sew Last", () => Work.RunLastSew()),
                        Menu("Colors", Enumerable.Range(0, MotifColorNames.Length).Select(i => (ToolStripItem)Item(MotifColorNames[i] + "...", () => PickMotifColor(i))).ToArray()),
                        Item("Size...", ShowMotifSize));
                case AppType.MarkDesigner:
                    return Menu("M&ark",
                        Item("Preview", Work.MarkPreview));
                case AppType.QuiltTool:
                    // Piece edits go through EditPieces: Delete makes a delete undo entry, while
                    // Flip and Rotate make an update entry.
                    return Menu("&Quilt",
                        Item("Build Quilt Board", BuildQuiltBoard),
                        Item("Piece Color...", PickPieceColor),
                        Item("Piece Image...", PickPieceImage),
                        Item("Delete Piece", () => EditPieces(b => b.DeleteSelection(), true)),
                        Item("Flip Piece", () => EditPieces(b => b.FlipSelections(true, false), false)),
                        Item("Rotate Piece", () => EditPieces(b => b.RotateSelections(), false)),
                        Toggle("Lock Quilt", () => Work.QuiltLocked, v => Work.QuiltLocked = v),
                        Item("Property...", Work.SetQuiltProperty),
                        Item("Combine Shapes", Work.CombineShapes),
                        Item("Lock All", () => Work.LockAllObjects(true)),
                        Item("Unlock All", () => Work.LockAllObjects(false)));
                case AppType.GraftTool:
                    return Menu("&Graft",
                        Item("Import Embroidery File...", () => Work.ImportEmbroideryFile(true)),
                        Item("Build Graft Data", () => Work.BuildGraftData(0)),
                        Item("Save Graft...", Work.SaveAsGraft));
                case AppType.BlockDesigner:
                    // paintModeItem is kept so that New and Open can reset its check from
                    // Work.bBlockPaintMode.
                    return Menu("&Block",
                        paintModeItem = Toggle("Paint Mode", () => Work.bBlockPaintMode, v => Work.bBlockPaintMode = v),
                        Menu("Paint Color", Item("Left Button...", () => PickPaintColor(true)), Item("Right Button...", () => PickPaintColor(false))),
                        Item("Undo Paint", Work.UndoBlockPaint),
                        Item("Redo Paint", Work.RedoBlockPaint));
            }
            return null;
        }

        /// <summary>
        /// The drawing tools that the AppType offers, as WorkArea's InitDesignTool fills its slots.
        /// </summary>
        private static DrawToolType[] ToolsOf(AppType app)
        {
            // The default list serves EZDesign and any AppType not listed here. Its Image entry
            // also decides whether File gets Import Image.
            switch (app)
            {
                case AppType.FontDesigner:
                    return new[] { DrawToolType.Pointer, DrawToolType.SelectPoints, DrawToolType.FontMarkArea, DrawToolType.LineBlock, DrawToolType.BezierBlock,
                        DrawToolType.FontSKLine, DrawToolType.FontSKCurve, DrawToolType.FontStitch, DrawToolType.FontStitchCurve, DrawToolType.FontJump, DrawToolType.Image, DrawToolType.ZoomIn, DrawToolType.ZoomOut };
                case AppType.FontPatternDesigner:
                    return new[] { DrawToolType.Pointer, DrawToolType.SelectPoints, DrawToolType.FontMarkArea, DrawToolType.ClosedPolyline, DrawToolType.ClosedBezier, DrawToolType.StitchLine,
                        DrawToolType.StitchBezier, DrawToolType.Text, DrawToolType.Image, DrawToolType.ZoomIn, DrawToolType.ZoomOut };
                case AppType.MotifDesigner:
                    return new[] { DrawToolType.Pointer, DrawToolType.MotifLines, DrawToolType.Image, DrawToolType.ZoomIn, DrawToolType.ZoomOut };
                case AppType.MarkDesigner:
                    return new[] { DrawToolType.Pointer, DrawToolType.Polyline, DrawToolType.EmbossRegion, DrawToolType.EngraveRegion, DrawToolType.ClearRegion, DrawToolType.Image, DrawToolType.ZoomIn, DrawToolType.ZoomOut };
                case AppType.BlockDesigner:
                    return new[] { DrawToolType.Pointer, DrawToolType.Rectangle, DrawToolType.Ellipse, DrawToolType.Line, DrawToolType.Polyline, DrawToolType.Curve,
                        DrawToolType.Bezier, DrawToolType.ClosedPolyline, DrawToolType.Paint, DrawToolType.Picker, DrawToolType.Delete, DrawToolType.ZoomIn, DrawToolType.ZoomOut };
                case AppType.QuiltTool:
                    return new[] { DrawToolType.Pointer, DrawToolType.ImgSetter, DrawToolType.Picker, DrawToolType.Stitch, DrawToolType.Rectangle, DrawToolType.Ellipse,
                        DrawToolType.Line, DrawToolType.Polyline, DrawToolType.Curve, DrawToolType.Bezier, DrawToolType.ClosedPolyline, DrawToolType.ZoomIn, DrawToolType.ZoomOut };
                case AppType.GraftTool:
                    return new[] { DrawToolType.Pointer, DrawToolType.ZoomIn, DrawToolType.ZoomOut };
            }
            return new[] { DrawToolType.Pointer, DrawToolType.Shape, DrawToolType.SelectPoints, DrawToolType.Tailor, DrawToolType.DeleteMultiPoints, DrawToolType.Ruler,
                DrawToolType.ZoomIn, DrawToolType.ZoomOut, DrawToolType.StartEnd, DrawToolType.Rectangle, DrawToolType.Ellipse, DrawToolType.Line, DrawToolType.Polyline,
                DrawToolType.Curve, DrawToolType.Bezier, DrawToolType.ClosedPolyline, DrawToolType.ClosedBezier, DrawToolType.Text, DrawToolType.TextMonogram,
                DrawToolType.Image, DrawToolType.Star, DrawToolType.Heart, DrawToolType.Octagon, DrawToolType.Triangle, DrawToolType.Rhombus, DrawToolType.Shield1,
                DrawToolType.Shield2, DrawToolType.Pentagon, DrawToolType.Dart, DrawToolType.Water, DrawToolType.LineBlock, DrawToolType.BezierBlock, DrawToolType.JumpStitch };
        }

        /// <summary>
        /// The unit scale that the readers of the AppType's files expect. A text design lays its
        /// letters in a band of 100 font units; the font designer's band is ±500 pixels per 0.1 mm
        /// and its files divide by the unit scale, so 10. Marks are read by EZDesign (Stitch >
        /// Mark...) at its scale of 1 and shown in 25 mm thumbnails, so the MarkDesigner draws them
        /// ten times larger than they are used. The motif selector shows the motif designer's files
        /// in mm and the pattern designer builds its guide monogram at 1, as EZDesign and the boards
        /// work.
        /// </summary>
        private static float UnitScaleOf(AppType app)
        {
            switch (app)
            {
                case AppType.FontDesigner:
                case AppType.MarkDesigner:
                    return 10f;
            }
            return 1f;
        }

        /// <summary>
        /// For QuiltTool see NewQuilt. Afterwards the paint-mode check is read back from Work, so
        /// the menu shows the mode of the new document.
        /// </summary>
        private void New(AppType app)
        {
            switch (app)
            {
                case AppType.FontDesigner: Work.NewFODFile(); break;
                case AppType.FontPatternDesigner: Work.NewFPDFile(); break;
                case AppType.MotifDesigner: Work.NewMTFFile(); break;
                case AppType.MarkDesigner: Work.NewMKFFile(); break;
                case AppType.BlockDesigner: Work.NewBLKFile(); break;
                case AppType.QuiltTool: NewQuilt(); break;
                default: Work.NewFile(); break;
            }
            if (paintModeItem != null)
            {
                paintModeItem.Checked = Work.bBlockPaintMode;
            }
        }

        /// <summary>
        /// Set only when AppMenu builds the block designer's menu; null for every other AppType.
        /// </summary>
        private ToolStripMenuItem paintModeItem;

        /// <summary>
        /// GraphicsData.Clear leaves the quilt board: it is emptied as OpenQTB empties it before
        /// it reads one.
        /// </summary>
        private void NewQuilt()
        {
            // The board is emptied only when NewFile returns true; otherwise it is left as it was.
            if (Work.NewFile())
            {
                Work.GraphicsData.JigsawBoard.Dispose();
                Work.Refresh();
            }
        }

        /// <summary>
        /// Each reader asks for the file itself when it is handed an empty name.
        /// </summary>
        private void Open(AppType app)
        {
            switch (app)
            {
                // GetFirstFontNameInFile is called twice: once to test for an empty name and once
                // for the new Font.
                case AppType.FontDesigner:
                    // New letters start from the font that the file's letters come from.
                    if (Work.ReadFOD("") && Work.GetFirstFontNameInFile() != "")
                    {
                        letterFont = new Font(Work.GetFirstFontNameInFile(), 10f);
                    }
                    break;
                case AppType.FontPatternDesigner: Work.ReadFPD(""); break;
                case AppType.MotifDesigner: Work.ReadMTF(""); break;
                case AppType.MarkDesigner: Work.ReadMKF(""); break;
                case AppType.QuiltTool: Work.OpenQTB(""); break;
                case AppType.BlockDesigner: Work.OpenBLK(""); break;
                // The graft tool has no file of its own to open; it imports an embroidery file
                // instead.
                case AppType.GraftTool: Work.ImportEmbroideryFile(true); break;
                default: Work.ReadSED(""); break;
            }
            if (paintModeItem != null)
            {
                paintModeItem.Checked = Work.bBlockPaintMode;
            }
        }

        /// <summary>
        /// bNewFile is true for Save As and false for Save; the graft tool's save is not passed it.
        /// </summary>
        private void Save(AppType app, bool bNewFile)
        {
            switch (app)
            {
                case AppType.FontDesigner: Work.SaveAsFOD(bNewFile); break;
                case AppType.FontPatternDesigner: Work.SaveAsFPD(bNewFile); break;
                case AppType.MotifDesigner: Work.SaveAsMTF(bNewFile); break;
                case AppType.MarkDesigner: Work.SaveAsMKF(bNewFile); break;
                case AppType.QuiltTool: Work.SaveAsQTB(bNewFile); break;
                case AppType.BlockDesigner: Work.SaveAsBLK(bNewFile); break;
                case AppType.GraftTool: Work.SaveAsGraft(); break;
                default: Work.SaveAsSED(bNewFile); break;
            }
        }

        /// <summary>
        /// The font designer's letter: a letter that the file holds is loaded, another one starts
        /// from the letter font's glyph. Letter IDs are the character code less 32, as the text
        /// designs read them.
        /// </summary>
        private void SelectFontLetter()
        {
            // Both Cancel (null) and an empty reply ("") are skipped.
            string letter = Ask("Letter", "");
            if (!string.IsNullOrEmpty(letter))
            {
                ShowLetter(letter);
            }
        }

        private void ShowLetter(string letter)
        {
            // Only the first character counts: 'A' (65) gives ID 33, and a space or any control
            // character gives 0.
            int id = Math.Max(letter[0] - 32, 0);
            string text = "", fontName = "";
            int fontStyle = 0;
            // The text, font name and style that LoadFontObject returns are not used here. A
            // letter the file lacks is added with the current letterFont's name and style.
            if (!Work.LoadFontObject(id, ref text, ref fontName, ref fontStyle))
            {
                Work.AddFontObject(id, letter.Substring(0, 1), letterFont.Name, (int)letterFont.Style, 100, 1f);
            }
        }

        /// <summary>
        /// Font / Letter: the letters already designed, filled each time it opens (the current one
        /// checked), then New Letter... for any other.
        /// </summary>
        private ToolStripMenuItem LetterMenu()
        {
            ToolStripMenuItem other = Item("&New Letter...", SelectFontLetter);
            ToolStripMenuItem menu = Menu("&Letter", other);
            menu.DropDownOpening += (s, e) =>
            {
                string[] letters;
                int[] codes;
                int count = Work.GetFontLetters(out letters, out codes);
                // Nothing is checked when no letter is being designed.
                shapeFont current = Work.IsFontDesigned() ? Work.GetFontObject() : null;
                // Clear also removes the New Letter item, which is added back last.
                menu.DropDownItems.Clear();
                for (int i = 0; i < count; i++)
                {
                    // A copy per iteration, so each item's closure shows its own letter.
                    string letter = letters[i];
                    ToolStripMenuItem item = Item(letter, () => ShowLetter(letter));
                    // Letter IDs are the character code less 32, as in ShowLetter.
                    item.Checked = current != null && current.LetterID == codes[i] - 32;
                    menu.DropDownItems.Add(item);
                }
                menu.DropDownItems.Add(other);
            };
            return menu;
        }

        /// <summary>
        /// The font designer's stitch gauge or length, asked with its current value.
        /// </summary>
        private void FontStitchValue(bool gauge)
        {
            float stitchGauge, stitchLength, value;
            Work.GetFontStitchGaugeAndLength(out stitchGauge, out stitchLength);
            string text = Ask(gauge ? "Stitch Gauge" : "Stitch Length", (gauge ? stitchGauge : stitchLength).ToString());
            // Cancel, text that does not parse in the current culture, zero and negative values
            // leave both values unchanged, for example "0" or "abc".
            if (text != null && float.TryParse(text, out value) && value > 0)
            {
                if (gauge)
                    Work.SetFontStitchGauge(value);
                else
                    Work.SetFontStitchLength(value);
                // Stitches already shown are rebuilt with the new value.
                if (stitchesShown)
                {
                    Work.ViewFontStitch(true, false);
                }
            }
        }

        private void AskDesignName()
        {
            // Cancel keeps the old name; an empty reply is accepted.
            string name = Ask("Design Name", Work.FontDesignName);
            if (name != null)
            {
                Work.FontDesignName = name;
            }
        }

        private void ViewFontStitches(bool show)
        {
            // stitchesShown is shared with ViewBlockStitches. Each AppType has only one of the two
            // menus, so one flag serves both Toggle items.
            stitchesShown = show;
            Work.ViewFontStitch(show, false);
        }

        private void ViewBlockStitches(bool show)
        {
            stitchesShown = show;
            Work.ViewBezierBlockStitch(show);
        }

        /// <summary>
        /// WorkArea leaves the automatic run to its host: once the run starts, the timer steps it
        /// while bRunAuto holds. Calling it again ends the run.
        /// </summary>
        private void RunAuto(Func<bool> toggle, Func<bool> step)
        {
            // Stopping first keeps the timer from stepping while toggle runs. toggle returns true
            // when a run has started; false means the run ended, and the timer stays stopped.
            runTimer.Stop();
            if (toggle())
            {
                runStep = step;
                runTimer.Start();
            }
        }

        /// <summary>
        /// The run's place: the motif designer's sewing run has its own index and count.
        /// </summary>
        private void ShowInformation()
        {
            // For example "Pointer  12 / 340": the active tool, then the position and count of the
            // stitch run or, in the motif designer, of the sewing run.
            bool sew = Work.AppName == AppType.MotifDesigner;
            lblInformation.Text = string.Format("{0}  {1} / {2}", Work.ActiveTool, sew ? Work.SewIdx : Work.StitchIdx, sew ? Work.SewNum : Work.StitchNum);
        }

        /// <summary>
        /// Ten entries: the first four are the pen, lead, fabric and grid colours of
        /// GetMotifColors, and the other six are its overlap colours.
        /// </summary>
        private static readonly string[] MotifColorNames = { "Pen", "Lead", "Fabric", "Grid", "Overlap 1", "Overlap 2", "Overlap 3", "Overlap 4", "Overlap 5", "Overlap 6" };

        /// <summary>
        /// One of the motif designer's colours (in the order of MotifColorNames).
        /// </summary>
        private void PickMotifColor(int which)
        {
            // All ten colours are read and written back together, so the ones not picked keep
            // their values. For example, which 6 ("Overlap 3") edits overlap[2].
            Color[] colors = new Color[4], overlap = new Color[6];
            Work.GetMotifColors(out colors[0], out colors[1], out colors[2], out colors[3], overlap);
            Color[] list = which < 4 ? colors : overlap;
            int idx = which < 4 ? which : which - 4;
            if (PickColor(ref list[idx]))
            {
                Work.SetMotifColors(colors[0], colors[1], colors[2], colors[3], overlap);
            }
        }

        private void PickHoopColor()
        {
            // The dialog starts on the fabric colour; SetHoopColor sets the new one.
            Color c = Work.FabricColor;
            if (PickColor(ref c))
            {
                Work.SetHoopColor(c);
                Work.Refresh();
            }
        }

        /// <summary>
        /// The block designer's paint colour of the left or the right mouse button.
        /// </summary>
        private void PickPaintColor(bool left)
        {
            Color c = left ? Work.PaintLeftColor : Work.PaintRightColor;
            // Cancel leaves both button colours unchanged.
            if (!PickColor(ref c))
            {
                return;
            }
            if (left)
                Work.PaintLeftColor = c;
            else
                Work.PaintRightColor = c;
        }

        private void ShowMotifSize()
        {
            float width = 0, height = 0;
            // GetMotifSize returns false when there is no motif path, and then no size is shown.
            MessageBox.Show(this, Work.GetMotifSize(ref width, ref height) ? string.Format("{0:0.0} x {1:0.0} mm", width, height) : "There is no motif path.", "Motif Size");
        }

        /// <summary>
        /// The color argument changes only on OK, and the return value tells whether it did.
        /// </summary>
        private bool PickColor(ref Color color)
        {
            using (ColorDialog dlg = new ColorDialog { Color = color })
            {
                if (dlg.ShowDialog(this) != DialogResult.OK)
                {
                    return false;
                }
                color = dlg.Color;
                return true;
            }
        }

        /// <summary>
        /// The picture goes to the centre with a picture's own defaults (EZDesign applies no image
        /// settings at import; Edit Image sets them later); WorkArea asks for the file.
        /// </summary>
        private void ImportImageAtCenter()
        {
            // The view refreshes only when the import returns true.
            if (Work.ImportImageAtCenter(CommonLib.ImageHandler.ImageProcessType.Transparency, 50, 100, 50))
            {
                Work.Refresh();
            }
        }

        private void ExportEXP()
        {
            // The dialog starts in the current file's folder and defaults to the .exp extension.
            using (SaveFileDialog dlg = new SaveFileDialog { InitialDirectory = Work.CurrFilePath, DefaultExt = "exp", Title = "Export EXP", Filter = "exp (*.exp)|*.exp" })
            {
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    Work.WriteEXP(dlg.FileName);
                }
            }
        }

        /// <summary>
        /// The pattern designer traces the one selected image; its outlines, taken relative to the
        /// image, become outline shapes.
        /// </summary>
        private void OutlineFromImage()
        {
            // Nothing happens when IsOneImageObject returns null.
            shapeImage image = Work.GraphicsData.IsOneImageObject();
            if (image != null)
            {
                // The bitmap is drawn at the shape's size, not the source image's, so the traced
                // outline matches the image as placed. It is disposed once traced.
                Bitmap bmp = new Bitmap(image.EditImage, (int)image.SizeRectangle.Width, (int)image.SizeRectangle.Height);
                Work.AddImageOutline(Work.GraphicsData.GetImageOutline(bmp, 0, 0, false), image);
                bmp.Dispose();
                Work.Refresh();
            }
        }

        /// <summary>
        /// The font that new letters take. The letter font dialog replaces it, and so does the
        /// first font named in an opened FOD file.
        /// </summary>
        private Font letterFont = new Font(FontFamily.GenericSansSerif, 10f);
        private bool stitchesShown;

        private void ChooseLetterFont()
        {
            using (FontDialog dlg = new FontDialog())
            {
                dlg.Font = letterFont;
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    letterFont = dlg.Font;
                }
            }
        }

        /// <summary>
        /// Asks for one line of text; null when cancelled.
        /// </summary>
        private string Ask(string title, string value)
        {
            // Enter and Esc work through AcceptButton and CancelButton. The text is returned as
            // typed, not trimmed.
            using (Form dlg = new Form())
            {
                TextBox box = new TextBox { Text = value, Dock = DockStyle.Top };
                Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(76, 28) };
                Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(158, 28) };
                dlg.Text = title;
                dlg.ClientSize = new Size(240, 56);
                dlg.FormBorderStyle = FormBorderStyle.FixedDialog;
                dlg.StartPosition = FormStartPosition.CenterParent;
                dlg.Controls.AddRange(new Control[] { box, ok, cancel });
                dlg.AcceptButton = ok;
                dlg.CancelButton = cancel;
                return dlg.ShowDialog(this) == DialogResult.OK ? box.Text : null;
            }
        }

        /// <summary>
        /// The quilt tool sets the picked piece on the board cells it is clicked on.
        /// </summary>
        private void PickPieceColor()
        {
            // The picked colour becomes the board's current piece, stored with c.Name and its HTML
            // form. LibItemOf rebuilds colour pieces from that HTML form when a board is read.
            Color c = Color.Empty;
            if (PickColor(ref c))
            {
                Work.GraphicsData.JigsawBoard.PickJigsawItem = new clsJigsawItem(null, clsJigsawItem.JigsawType.Color, c, c.Name, ColorTranslator.ToHtml(c));
            }
        }

        /// <summary>
        /// The board fills the hoop, as when a board is opened.
        /// </summary>
        private void BuildQuiltBoard()
        {
            clsJigsawBoard board = Work.GraphicsData.JigsawBoard;
            // The column and row counts and grid sizes are read after BuildQuiltBoard. For
            // example, 4 columns of 50 and 3 rows of 60 give a 200 by 180 hoop.
            Work.BuildQuiltBoard();
            Work.SetQuiltHoopSize(board.ColumnCount * board.GridWidth, board.RowCount * board.GridHeight);
            Work.Refresh();
        }

        /// <summary>
        /// A QTB file names its pieces: an image piece is the library item read with the file, a
        /// colour piece is made again from its colour name.
        /// </summary>
        private void LibItemOf(clsJigsawBoard board, clsJigsawItem item, ref clsJigsawItem lib)
        {
            // A non-empty path looks the piece up by file; otherwise ItemFileName is matched as a
            // fabric ID.
            lib = item.ItemFilePath != "" ? board.FindItem(item.ItemFilePath) : board.FindItemByFabricID(item.ItemFileName);
            // An image piece that is not found stays null; only a colour piece is rebuilt.
            if (lib == null && item.ItemType == clsJigsawItem.JigsawType.Color)
            {
                lib = new clsJigsawItem(null, clsJigsawItem.JigsawType.Color, ColorTranslator.FromHtml(item.WebColorName), item.ItemFileName, item.WebColorName);
            }
        }

        /// <summary>
        /// Deletes, flips or turns the selected board pieces; the pieces as they were are the undo
        /// entry.
        /// </summary>
        private void EditPieces(Func<clsJigsawBoard, List<clsJigsawItem>> edit, bool delete)
        {
            // An empty board is left as it is, without a refresh.
            if (!Work.GraphicsData.JigsawBoard.hasItem())
            {
                return;
            }
            // edit returns the pieces as they were before the change. An empty list adds no undo
            // entry, though the view still refreshes.
            List<clsJigsawItem> before = edit(Work.GraphicsData.JigsawBoard);
            if (before.Count > 0)
            {
                // All pieces of one edit go into the undo buffer under one new undo ID.
                int undoId = Work.GraphicsData.GetNewUndoID();
                if (delete)
                    Work.GraphicsData.AddToUndoBuffer_DeleteJisawItem(before, undoId);
                else
                    Work.GraphicsData.AddToUndoBuffer_UpdateJisawItem(before, undoId);
            }
            Work.Refresh();
        }

        private void PickPieceImage()
        {
            // An empty name, meaning no file was chosen, changes nothing.
            string fileName = Work.OpenImageFile();
            if (fileName != "")
            {
                clsJigsawItem item = new clsJigsawItem(Image.FromFile(fileName), Path.GetFileName(fileName), fileName, true);
                // The image is added to the board's library list and also made the current piece.
                Work.GraphicsData.JigsawBoard.ImgLibList.Add(item);
                Work.GraphicsData.JigsawBoard.PickJigsawItem = item;
            }
        }

        private static ToolStripMenuItem Menu(string text, params ToolStripItem[] items)
        {
            ToolStripMenuItem menu = new ToolStripMenuItem(text);
            menu.DropDownItems.AddRange(items);
            return menu;
        }

        private static ToolStripMenuItem Item(string text, Action action)
        {
            // The handler ignores the sender and event arguments and just runs the action.
            return new ToolStripMenuItem(text, null, (s, e) => action());
        }

        private ToolStripMenuItem Toggle(string text, Func<bool> get, Action<bool> set)
        {
            ToolStripMenuItem item = new ToolStripMenuItem(text);
            // After set, the check is read back through get, so it shows the state that resulted
            // rather than a plain flip. This matters for Needles outside the motif designer, whose
            // set ignores its argument.
            item.Click += (s, e) =>
            {
                set(!get());
                item.Checked = get();
                Work.Refresh();
            };
            // The first check comes from the state at the time the menu is built.
            item.Checked = get();
            return item;
        }
    }
}
