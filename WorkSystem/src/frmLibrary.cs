/*
 * Shows an import dialog with two tabs and tells the caller what was chosen. On load it builds a
 * category tree from each subfolder of the Stitches folder beside the executable, plus the user's
 * myStitch folder, and lists the user's .shape files. Picking a category reads its .zhs and .zhc
 * files into a thumbnail list, where items in the user's folder can be renamed on disk. Selecting
 * an item fills SelStitch or SelShape. "From File" instead parses an embroidery file chosen by its
 * extension. Each confirm path sets bImportStitch so the caller knows which of the two fields to
 * read, then sets DialogResult to OK.
 */
using System;
using System.IO;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Text;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using Microsoft.Win32;
using CommonLib;

namespace WorkSystem
{
    public class frmLibrary : Form
    {
        /// <summary>
        /// Set by a stitch list selection or by ImportEmbroideryFile, and read by the caller when
        /// bImportStitch is true.
        /// </summary>
        public FileManager SelStitch;
        /// <summary>
        /// Set from the shape list. The caller reads it when bImportStitch is false.
        /// </summary>
        public GraphicShape SelShape;
        /// <summary>
        /// True after a stitch confirm or a successful file import, false after a shape confirm.
        /// </summary>
        public bool bImportStitch;
        /// <summary>
        /// Supplies RealScaleX and RealScaleY, which are used when shape files are read.
        /// </summary>
        private WorkArea WA;

        private System.ComponentModel.IContainer components;
        private TabControl tabControl;
        private TabPage tabPage_Stitches;
        private SplitContainer splitContainer_Stitches;
        private Button btn_FromFile;
        private TreeView treeView_StitchClass;
        private ListView listView_Stitches;
        private ImageList imageList_Stitches;
        private Button btn_ConfrimStitch;
        private TabPage tabPage_Shapes;
        private ListView listView_Shapes;
        private ImageList imageList_Shapes;
        private Button btn_ConfirmShape;

        /// <summary>
        /// Folder names are resolved against Application.StartupPath with backslash separators.
        /// </summary>
        private string StitchFolder = "Stitches";
        // The user's own library, as WorkArea.AddToLibrary writes it.
        private string UserDesignFolder = "UserDesign";
        /// <summary>
        /// Subfolders of UserDesign: one holds stitch files and the other holds .shape files.
        /// </summary>
        private string myStitchFolder = "myStitch";
        private string myShapeFolder = "myShape";

        public frmLibrary(WorkArea tWA)
        {
            InitializeComponent();
            // Translates control texts when a language is loaded; with none, the designer texts
            // stay.
            if( Settings.curLanguage != null ) Settings.curLanguage.ApplyControls(this);

            WA = tWA;
        }
        /// <summary>
        /// The tree is built first so that selecting its first node can fill the stitch list.
        /// Shapes are read once, here, and not reloaded later.
        /// </summary>
        private void frmImport_Load(object sender, EventArgs e)
        {
            SetStitchClassTree();
            if (treeView_StitchClass.Nodes.Count > 0)
            {
                // Setting SelectedNode raises AfterSelect, so the first category's files show
                // without a click.
                treeView_StitchClass.SelectedNode = treeView_StitchClass.Nodes[0];
            }
            ReadShapeFiles(Application.StartupPath + @"\" + UserDesignFolder + @"\" + myShapeFolder);
        }

        //
        // Stitch : Import File Button 
        //
        private void btn_FromFile_Click(object sender, EventArgs e)
        {
            // A cancelled dialog, an unsupported extension or a parse error returns false, which
            // leaves this form open.
            if (ImportEmbroideryFile())
            {
                bImportStitch = true;
                this.DialogResult = DialogResult.OK;
            }
        }
        //
        // Stitch : Confirm Button
        //
        private void btn_ConfrimStitch_Click(object sender, EventArgs e)
        {
            // Confirms whatever SelStitch currently holds from the list.
            bImportStitch = true;
            this.DialogResult = DialogResult.OK;
        }
        //
        // Shape : Confirm Button
        //
        private void btn_ConfirmShape_Click(object sender, EventArgs e)
        {
            bImportStitch = false;
            this.DialogResult = DialogResult.OK;
        }

        #region Stitch Handler
        private void treeView_StitchClass_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // All categories are root nodes, so this allows renaming only in the user's own
            // folder, the last node when it is listed.
            if (e.Node.Index == treeView_StitchClass.Nodes.Count - 1 && e.Node.Name == "TreeNode_" + myStitchFolder)
                listView_Stitches.LabelEdit = true;
            else
                listView_Stitches.LabelEdit = false;

            // Tag holds the folder's full path, set in SetStitchClassTree.
            ReadStitchFiles(e.Node.Tag.ToString());
        }

        private void listView_Stitches_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Deselecting also raises this event with zero items selected, and that case keeps the
            // previous SelStitch.
            if (listView_Stitches.SelectedItems.Count != 1) return;
            SelStitch = (FileManager)listView_Stitches.SelectedItems[0].Tag;
        }

        /// <summary>
        /// Renames the backing file to match the edited label. The extension comes from ImageKey,
        /// which is the full file name; for example, "rose.zhs" gives ".zhs", so renaming "rose" to
        /// "tulip" moves folder\rose.zhs to folder\tulip.zhs.
        /// </summary>
        private void listView_Stitches_AfterLabelEdit(object sender, LabelEditEventArgs e)
        {
            try
            {
                int pos = listView_Stitches.Items[e.Item].ImageKey.LastIndexOf('.');
                string exename = listView_Stitches.Items[e.Item].ImageKey.Substring(pos, listView_Stitches.Items[e.Item].ImageKey.Length - pos);
                string srcName = listView_Stitches.Items[e.Item].Text;
                string srcFile = treeView_StitchClass.SelectedNode.Tag.ToString() + "\\" + srcName + exename;
                string dstFile = treeView_StitchClass.SelectedNode.Tag.ToString() + "\\" + e.Label + exename;
                // A null Label means the edit was cancelled. An unchanged name needs no file move.
                if (e.Label == null || srcName == e.Label)
                {
                    e.CancelEdit = true;
                    return;
                }
                // Refuses to overwrite an existing file of the target name.
                if (File.Exists(dstFile))
                {
                    MessageBox.Show("Already has the same name object.",
                        "Repeat Name", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    e.CancelEdit = true;
                    return;
                }
                // The file may have been removed since the list was read.
                if (!File.Exists(srcFile))
                {
                    MessageBox.Show("Lost library file.", "Lost", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    e.CancelEdit = true;
                    return;
                }
                File.Move(srcFile, dstFile);
            }
            catch
            {
            }
        }

        private void listView_Stitches_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // A left double-click on one item acts like the stitch OK button.
            if (e.Button == MouseButtons.Left && listView_Stitches.SelectedItems.Count == 1)
            {
                btn_ConfrimStitch_Click(sender, new EventArgs());
            }
        }
        #endregion 

        #region Shape Handler
        private void listView_Shapes_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (listView_Shapes.SelectedItems.Count != 1) return;
            // The Tag is the whole ShapeFile, but only its shape object is handed to the caller.
            SelShape = ((ShapeFile)listView_Shapes.SelectedItems[0].Tag).shapeObj;
        }

        /// <summary>
        /// Fills the list with a thumbnail and a name for every .shape file in the folder.
        /// </summary>
        private void ReadShapeFiles(string srcFolder)
        {
            // Unlike the Stitches folder, a missing shape folder is not created, so the Shapes tab
            // stays empty.
            if (!Directory.Exists(srcFolder)) return;

            listView_Shapes.BeginUpdate();
            listView_Shapes.Items.Clear();
            foreach (string fileName in Directory.GetFiles(srcFolder, "*.shape"))
            {
                ShapeFile file = new ShapeFile();
                // A negative result from ReadFile skips the file, so it gets neither a thumbnail
                // nor an item.
                if (file.ReadFile(fileName, WA.RealScaleX, WA.RealScaleY) < 0) continue;
                FileInfo fi = new FileInfo(fileName);
                // The thumbnail key is the file name with its extension, and the item's ImageKey
                // links to it.
                imageList_Shapes.Images.Add(fi.Name, file.DrawStitchBitmap(imageList_Shapes.ImageSize.Width, imageList_Shapes.ImageSize.Height));
                ListViewItem item = new ListViewItem(Path.GetFileNameWithoutExtension(fi.Name));
                item.ImageKey = fi.Name;
                item.Tag = file;
                listView_Shapes.Items.Add(item);
            }
            listView_Shapes.EndUpdate();
        }
        #endregion

        #region General Function
        /// <summary>
        /// Builds one root node per subfolder of the Stitches folder beside the executable, then
        /// the user's own folder, when it exists, as the last node.
        /// </summary>
        private void SetStitchClassTree()
        {
            // Process the list of folders found in the directory.
            string srcFolder = Application.StartupPath + @"\" + StitchFolder;
            // Created on first use so that GetDirectories has a folder to list.
            if (!Directory.Exists(srcFolder)) Directory.CreateDirectory(srcFolder);
            string[] fileEntries = Directory.GetDirectories(srcFolder);

            // Patterns
            int i;
            DirectoryInfo di;
            TreeNode node;

            // Pattern Tree View
            treeView_StitchClass.Nodes.Clear();
            treeView_StitchClass.BeginUpdate();
            for (i = 0; i < fileEntries.Length; i++)
            {
                di = new DirectoryInfo(fileEntries[i]);
                // This is an exact comparison: only folders whose attributes are Hidden plus
                // Directory and nothing else are skipped. For example, Hidden|Directory|Archive is
                // still listed.
                if (di.Attributes != ( FileAttributes.Hidden | FileAttributes.Directory))
                {
                    node = new TreeNode();
                    // AfterSelect compares this Name with the user's folder. A Stitches subfolder
                    // also named myStitch gets the same Name, which is why the index is checked as
                    // well.
                    node.Name = "TreeNode_" + di.Name;
                    node.Text = di.Name;
                    // The full path is read back when the category is selected and when a file is
                    // renamed.
                    node.Tag = di.FullName;
                    treeView_StitchClass.Nodes.Add(node);
                }
            }
            // The user's folder is made by WorkArea.AddToLibrary, and is listed once it is there.
            di = new DirectoryInfo(Application.StartupPath + @"\" + UserDesignFolder + @"\" + myStitchFolder);
            // This node is appended after the category nodes, so it is always last.
            if (di.Exists)
            {
                node = new TreeNode();
                node.Name = "TreeNode_" + di.Name;
                node.Text = di.Name;
                node.Tag = di.FullName;
                treeView_StitchClass.Nodes.Add(node);
            }
            treeView_StitchClass.EndUpdate();
        }

        /// <summary>
        /// Replaces the list and its thumbnails with one item for each file in the folder whose
        /// name ends in zhs or zhc, compared case-insensitively.
        /// </summary>
        private void ReadStitchFiles(string srcFolder)
        {
            if (!Directory.Exists(srcFolder)) return;

            string[] fileNames = Directory.GetFiles(srcFolder).Where(file => file.ToLower().EndsWith("zhs") || file.ToLower().EndsWith("zhc")).ToArray();

            listView_Stitches.BeginUpdate();
            listView_Stitches.Items.Clear();
            // Thumbnails are keyed by file name, so the previous folder's images are dropped
            // before the new folder's are added.
            imageList_Stitches.Images.Clear();
            for (int i = 0; i < fileNames.Length; i++)
            {
                ListViewItem item = new ListViewItem();
                FileInfo fi = new FileInfo(fileNames[i]);
                int pos = fi.Name.LastIndexOf('.');

                //Add  new Stitch to List
                FileManager file = null;
                if (fi.Extension.ToLower() == ".zhs")
                    file = new ZHSFile();
                else if (fi.Extension.ToLower() == ".zhc")
                    file = new ZHCFile();
                file.ReadFile(fileNames[i]);
                // Set before DrawStitchBitmap so that the thumbnail is drawn with it off.
                file.ShowJump = false;

                Image img = file.DrawStitchBitmap(imageList_Stitches.ImageSize.Width, imageList_Stitches.ImageSize.Height);
                imageList_Stitches.Images.Add(fi.Name, img);

                item.Name = "ListViewItem_" + fi.Name;
                // The text drops the extension, e.g. "rose.zhs" becomes "rose". The rename handler
                // rebuilds the path from this text plus the extension taken from ImageKey.
                item.Text = fi.Name.Substring(0, pos);
                item.ImageKey = fi.Name;
                // The parsed file object becomes SelStitch when the item is selected.
                item.Tag = file;
                listView_Stitches.Items.Add(item);
            }
            listView_Stitches.EndUpdate();
        }


        //
        // Import File Sub-Function
        //
        public bool ImportEmbroideryFile()
        {
            // Lets the user pick an embroidery file, parses it by extension into SelStitch, and
            // returns true only when a supported file was read without an exception.
            string strPath = "";
            string strExt = "";

            try
            {
                // The first filter entry joins every ImportFormats extension with ';'. For
                // example, {"dst","pes"} gives "Embroidery File|*.dst;*.pes". Each
                // ImportFormatManu string is then appended after a '|', so each must be a complete
                // "description|pattern" pair for the Filter syntax.
                string strFilter = "Embroidery File|";
                for (int i = 0; i < FileManager.ImportFormats.Length; i++)
                {
                    strFilter += "*." + FileManager.ImportFormats[i];
                    if (i != FileManager.ImportFormats.Length - 1) strFilter += ";";
                }   //end of Add all format credits
                for (int i = 0; i < FileManager.ImportFormatManu.Length; i++)
                {
                    strFilter += "|" + FileManager.ImportFormatManu[i];
                }
                strFilter += "|All files (*.*)|*.*";

                // In a 64-bit process the standard OpenFileDialog is used and its title is
                // translated. Otherwise OpenFileDialogEx is used, and its title is left
                // untranslated.
                if (VersionInfo.Is64bit())
                {
                    OpenFileDialog dlg = new OpenFileDialog();
                    dlg.Title = "Import File";
                    dlg.Filter = strFilter;
                    if (Settings.curLanguage != null)
                    {
                        string strMessage = Settings.curLanguage.ApplyMessage("Title_ImportFile");
                        if (!string.IsNullOrEmpty(strMessage)) dlg.Title = strMessage;
                    }
                    if (dlg.ShowDialog(this) != DialogResult.OK)
                    {
                        dlg.Dispose();
                        return (false);
                    }
                    strPath = dlg.FileName;
                    dlg.Dispose();
                }
                else
                {
                    OpenFileDialogEx dlg = new OpenFileDialogEx();
                    dlg.OpenDialog.Title = "Import File";
                    dlg.OpenDialog.Filter = strFilter;

                    if (dlg.ShowDialog(this) != DialogResult.OK)
                    {
                        dlg.Dispose();
                        return (false);
                    }
                    strPath = dlg.OpenDialog.FileName;
                    dlg.Dispose();
                }

                // Takes the text after the last dot and lower-cases it, e.g. "rose.DST" gives
                // "dst". With no dot, or a dot only at index 0, strExt stays empty and falls to
                // the default case.
                int pos = strPath.LastIndexOf('.');
                if (pos > 0) strExt = strPath.Substring(pos + 1).ToLower();
                // Twelve extensions are handled. Note that .zhc is listed in the library but is
                // not handled here.
                switch (strExt)
                {
                    case "zhs":
                        SelStitch = new ZHSFile();
                        SelStitch.ReadFile(strPath);
                        break;
                    case "dst":
                        SelStitch = new DSTFile();
                        SelStitch.ReadFile(strPath);
                        break;
                    case "pes":
                        SelStitch = new PESFile();
                        SelStitch.ReadFile(strPath);
                        break;
                    case "pec":
                        SelStitch = new PECFile();
                        SelStitch.ReadFile(strPath);
                        break;
                    case "exp":
                        SelStitch = new EXPFile();
                        SelStitch.ReadFile(strPath);
                        break;
                    case "jef":
                        SelStitch = new JEFFile();
                        SelStitch.ReadFile(strPath);
                        break;
                    case "sew":
                        SelStitch = new SEWFile();
                        SelStitch.ReadFile(strPath);
                        break;
                    case "pcs":
                        SelStitch = new PCSFile();
                        SelStitch.ReadFile(strPath);
                        break;
                    case "vp3":
                        SelStitch = new VP3File();
                        SelStitch.ReadFile(strPath);
                        break;
                    case "xxx":
                        SelStitch = new XXXFile();
                        SelStitch.ReadFile(strPath);
                        break;
                    case "hus":
                        SelStitch = new HUSFile();
                        SelStitch.ReadFile(strPath);
                        break;
                    case "vip":
                        SelStitch = new VIPFile();
                        SelStitch.ReadFile(strPath);
                        break;
                    default:
                        MessageBox.Show("Can't import this file !!", "Import File", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return (false);
                }
                return (true);
            }
            catch (Exception ex)
            {
                // Errors from the dialog or from parsing are reported, and the method returns
                // false.
                MessageBox.Show("Exception:" + ex.Message, "Import Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            return (false);
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// LabelEdit is set to true here but is reset on every AfterSelect. Event handlers are
        /// wired at the end of each control's block.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabPage_Stitches = new System.Windows.Forms.TabPage();
            this.btn_ConfrimStitch = new System.Windows.Forms.Button();
            this.btn_FromFile = new System.Windows.Forms.Button();
            this.splitContainer_Stitches = new System.Windows.Forms.SplitContainer();
            this.treeView_StitchClass = new System.Windows.Forms.TreeView();
            this.listView_Stitches = new System.Windows.Forms.ListView();
            this.imageList_Stitches = new System.Windows.Forms.ImageList(this.components);
            this.tabPage_Shapes = new System.Windows.Forms.TabPage();
            this.btn_ConfirmShape = new System.Windows.Forms.Button();
            this.listView_Shapes = new System.Windows.Forms.ListView();
            this.imageList_Shapes = new System.Windows.Forms.ImageList(this.components);
            this.tabControl.SuspendLayout();
            this.tabPage_Stitches.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer_Stitches)).BeginInit();
            this.splitContainer_Stitches.Panel1.SuspendLayout();
            this.splitContainer_Stitches.Panel2.SuspendLayout();
            this.splitContainer_Stitches.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.tabPage_Stitches);
            this.tabControl.Controls.Add(this.tabPage_Shapes);
            this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl.Location = new System.Drawing.Point(0, 0);
            this.tabControl.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(489, 409);
            this.tabControl.TabIndex = 1;
            // 
            // tabPage_Stitches
            // 
            this.tabPage_Stitches.Controls.Add(this.btn_ConfrimStitch);
            this.tabPage_Stitches.Controls.Add(this.btn_FromFile);
            this.tabPage_Stitches.Controls.Add(this.splitContainer_Stitches);
            this.tabPage_Stitches.Location = new System.Drawing.Point(4, 24);
            this.tabPage_Stitches.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.tabPage_Stitches.Name = "tabPage_Stitches";
            this.tabPage_Stitches.Padding = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.tabPage_Stitches.Size = new System.Drawing.Size(481, 381);
            this.tabPage_Stitches.TabIndex = 0;
            this.tabPage_Stitches.Text = "Stitches";
            this.tabPage_Stitches.UseVisualStyleBackColor = true;
            // 
            // btn_ConfrimStitch
            // 
            this.btn_ConfrimStitch.Location = new System.Drawing.Point(384, 8);
            this.btn_ConfrimStitch.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btn_ConfrimStitch.Name = "btn_ConfrimStitch";
            this.btn_ConfrimStitch.Size = new System.Drawing.Size(75, 30);
            this.btn_ConfrimStitch.TabIndex = 2;
            this.btn_ConfrimStitch.Text = "OK";
            this.btn_ConfrimStitch.UseVisualStyleBackColor = true;
            this.btn_ConfrimStitch.Click += new System.EventHandler(this.btn_ConfrimStitch_Click);
            // 
            // btn_FromFile
            // 
            this.btn_FromFile.Location = new System.Drawing.Point(268, 8);
            this.btn_FromFile.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btn_FromFile.Name = "btn_FromFile";
            this.btn_FromFile.Size = new System.Drawing.Size(110, 30);
            this.btn_FromFile.TabIndex = 0;
            this.btn_FromFile.Text = "From File";
            this.btn_FromFile.UseVisualStyleBackColor = true;
            this.btn_FromFile.Click += new System.EventHandler(this.btn_FromFile_Click);
            // 
            // splitContainer_Stitches
            // 
            this.splitContainer_Stitches.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.splitContainer_Stitches.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer_Stitches.Location = new System.Drawing.Point(3, 46);
            this.splitContainer_Stitches.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.splitContainer_Stitches.Name = "splitContainer_Stitches";
            // 
            // splitContainer_Stitches.Panel1
            // 
            this.splitContainer_Stitches.Panel1.Controls.Add(this.treeView_StitchClass);
            // 
            // splitContainer_Stitches.Panel2
            // 
            this.splitContainer_Stitches.Panel2.Controls.Add(this.listView_Stitches);
            this.splitContainer_Stitches.Size = new System.Drawing.Size(475, 331);
            this.splitContainer_Stitches.SplitterDistance = 180;
            this.splitContainer_Stitches.TabIndex = 1;
            // 
            // treeView_StitchClass
            // 
            this.treeView_StitchClass.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeView_StitchClass.Font = new System.Drawing.Font("新細明體", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(136)));
            this.treeView_StitchClass.HideSelection = false;
            this.treeView_StitchClass.Location = new System.Drawing.Point(0, 0);
            this.treeView_StitchClass.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.treeView_StitchClass.Name = "treeView_StitchClass";
            this.treeView_StitchClass.ShowRootLines = false;
            this.treeView_StitchClass.Size = new System.Drawing.Size(180, 331);
            this.treeView_StitchClass.TabIndex = 0;
            this.treeView_StitchClass.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView_StitchClass_AfterSelect);
            // 
            // listView_Stitches
            // 
            this.listView_Stitches.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listView_Stitches.LabelEdit = true;
            this.listView_Stitches.LargeImageList = this.imageList_Stitches;
            this.listView_Stitches.Location = new System.Drawing.Point(0, 0);
            this.listView_Stitches.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.listView_Stitches.MultiSelect = false;
            this.listView_Stitches.Name = "listView_Stitches";
            this.listView_Stitches.Size = new System.Drawing.Size(291, 331);
            this.listView_Stitches.TabIndex = 0;
            this.listView_Stitches.UseCompatibleStateImageBehavior = false;
            this.listView_Stitches.AfterLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this.listView_Stitches_AfterLabelEdit);
            this.listView_Stitches.SelectedIndexChanged += new System.EventHandler(this.listView_Stitches_SelectedIndexChanged);
            this.listView_Stitches.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.listView_Stitches_MouseDoubleClick);
            // 
            // imageList_Stitches
            // 
            this.imageList_Stitches.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imageList_Stitches.ImageSize = new System.Drawing.Size(80, 80);
            this.imageList_Stitches.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // tabPage_Shapes
            // 
            this.tabPage_Shapes.Controls.Add(this.btn_ConfirmShape);
            this.tabPage_Shapes.Controls.Add(this.listView_Shapes);
            this.tabPage_Shapes.Location = new System.Drawing.Point(4, 24);
            this.tabPage_Shapes.Name = "tabPage_Shapes";
            this.tabPage_Shapes.Padding = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.tabPage_Shapes.Size = new System.Drawing.Size(481, 381);
            this.tabPage_Shapes.TabIndex = 1;
            this.tabPage_Shapes.Text = "Shapes";
            this.tabPage_Shapes.UseVisualStyleBackColor = true;
            // 
            // btn_ConfirmShape
            // 
            this.btn_ConfirmShape.Location = new System.Drawing.Point(384, 8);
            this.btn_ConfirmShape.Name = "btn_ConfirmShape";
            this.btn_ConfirmShape.Size = new System.Drawing.Size(75, 30);
            this.btn_ConfirmShape.TabIndex = 1;
            this.btn_ConfirmShape.Text = "OK";
            this.btn_ConfirmShape.UseVisualStyleBackColor = true;
            this.btn_ConfirmShape.Click += new System.EventHandler(this.btn_ConfirmShape_Click);
            // 
            // listView_Shapes
            // 
            this.listView_Shapes.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.listView_Shapes.LargeImageList = this.imageList_Shapes;
            this.listView_Shapes.Location = new System.Drawing.Point(3, 46);
            this.listView_Shapes.MultiSelect = false;
            this.listView_Shapes.Name = "listView_Shapes";
            this.listView_Shapes.Size = new System.Drawing.Size(475, 331);
            this.listView_Shapes.TabIndex = 0;
            this.listView_Shapes.UseCompatibleStateImageBehavior = false;
            this.listView_Shapes.SelectedIndexChanged += new System.EventHandler(this.listView_Shapes_SelectedIndexChanged);
            // 
            // imageList_Shapes
            // 
            this.imageList_Shapes.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imageList_Shapes.ImageSize = new System.Drawing.Size(80, 80);
            this.imageList_Shapes.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // frmLibrary
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(489, 409);
            this.Controls.Add(this.tabControl);
            this.Font = new System.Drawing.Font("Arial Unicode MS", 8.25F);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmLibrary";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Import";
            this.Load += new System.EventHandler(this.frmImport_Load);
            this.tabControl.ResumeLayout(false);
            this.tabPage_Stitches.ResumeLayout(false);
            this.splitContainer_Stitches.Panel1.ResumeLayout(false);
            this.splitContainer_Stitches.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer_Stitches)).EndInit();
            this.splitContainer_Stitches.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
