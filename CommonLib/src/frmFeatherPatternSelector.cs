/*
 * Shows a dialog that lists every *.FPF feather pattern file from a system folder and a user
 * folder under the application's startup path, draws each one as a large and a small bitmap icon,
 * and lets the user pick one. On load it sets tooltips, fills the image lists and both list views,
 * reselects any preset pattern, then switches to Tile view. SelectedIndex, SelectedName and
 * SelectedType (0 for the system list, 1 for the user list) hold the selection shared by all
 * handlers. Selecting in one list clears the other, so at most one pattern stays chosen. After
 * DialogResult.OK the caller reads featherpattern together with SelectedName and SelectedType.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace CommonLib
{
    public partial class frmFeatherPatternSelector : Form
    {
        /// <summary>
        /// Icon sizes for the two image lists; the tile size is derived from the large size plus
        /// 10, so 80x80 gives 90x90 tiles.
        /// </summary>
        private Size LargeSizeBmp = new Size(80, 80);
        private Size SmallSizeBmp = new Size(48, 48);
        /// <summary>
        /// Folder names joined onto Application.StartupPath with backslashes, both when loading
        /// icons and when reading the chosen file on OK.
        /// </summary>
        private string FeatherFolder = "Feather";
        private string UserFolder = "UserDesign";
        private string myFeatherFolder = "myFeather";

        /// <summary>
        /// Position of the selected item within the list that SelectedType names; -1 until a name
        /// matches or the user clicks.
        /// </summary>
        public int SelectedIndex = -1;
        public short SelectedType;
        public string SelectedName = "";
        /// <summary>
        /// Holds the values read from the chosen .FPF file; it is filled only when OK closes the
        /// dialog with an item selected.
        /// </summary>
        public List<int> featherpattern = new List<int>();

        public frmFeatherPatternSelector()
        {
            InitializeComponent();
            if (Settings.curLanguage != null)
                Settings.curLanguage.ApplyControls(this);
        }
        /// <summary>
        /// Presets the name and list type so that loading can highlight the matching item. The name
        /// is compared case-insensitively with the file name, extension included.
        /// </summary>
        public frmFeatherPatternSelector(string SelectedName, short SelectedType)
        {
            InitializeComponent();
            if (Settings.curLanguage != null)
                Settings.curLanguage.ApplyControls(this);
            this.SelectedName = SelectedName;
            this.SelectedType = SelectedType;
        }

        /// <summary>
        /// Icons and items must exist before the Tile view switch, because InconSizeChange searches
        /// the items for SelectedName.
        /// </summary>
        private void frmFeatherPattern_Load(object sender, EventArgs e)
        {
            try
            {
                InitToolTip();
                InitFeatherPatternIconFromFolder();
                btnIconSizeTile_Click(sender, e);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        /// <summary>
        /// The ToolTip is held only in a local variable; it is not kept in a field.
        /// </summary>
        private void InitToolTip()
        {
            ToolTip tip = new ToolTip();
            tip.SetToolTip(btnIconSizeTile, "Tile");
            tip.SetToolTip(btnIconSizeLarge, "Large");
            tip.SetToolTip(btnIconSizeSmall, "Small");
            tip.SetToolTip(btnIconSizeList, "List");
        }

        /// <summary>
        /// Clears both image lists and both list views first, so loading again rebuilds them rather
        /// than appending. Each ImageSize is set before any image is added.
        /// </summary>
        private void InitFeatherPatternIconFromFolder()
        {
            try
            {
                ImgList_Sys_Large.Images.Clear();
                ImgList_Sys_Small.Images.Clear();
                ImgList_User_Large.Images.Clear();
                ImgList_User_Small.Images.Clear();
                lvSystemFeatherPattern.Clear();
                lvUserFeatherPattern.Clear();

                ImgList_Sys_Large.ImageSize = LargeSizeBmp;
                ImgList_Sys_Small.ImageSize = SmallSizeBmp;
                ImgList_User_Large.ImageSize = LargeSizeBmp;
                ImgList_User_Small.ImageSize = SmallSizeBmp;

                // The designer assigns these ImgList fields as the views' image lists, so these
                // lines set the same sizes on the same objects again.
                lvSystemFeatherPattern.LargeImageList.ImageSize = LargeSizeBmp;
                lvSystemFeatherPattern.SmallImageList.ImageSize = SmallSizeBmp;
                lvSystemFeatherPattern.TileSize = new Size(LargeSizeBmp.Width + 10, LargeSizeBmp.Height + 10);
                lvUserFeatherPattern.LargeImageList.ImageSize = LargeSizeBmp;
                lvUserFeatherPattern.SmallImageList.ImageSize = SmallSizeBmp;
                lvUserFeatherPattern.TileSize = new Size(LargeSizeBmp.Width + 10, LargeSizeBmp.Height + 10);

                string FolderPath = Application.StartupPath + "\\" + FeatherFolder;
                string UserFolderPath = Application.StartupPath + "\\" + UserFolder + "\\" + myFeatherFolder;
                string[] fList;
                // A missing system folder shows a message. A missing user folder is skipped
                // without notice.
                if (Directory.Exists(FolderPath))
                {
                    fList = Directory.GetFiles(FolderPath, "*.FPF");
                    // Large and small icons are paired with fList by position, which relies on one
                    // bitmap per path.
                    List<Bitmap> il = GenFeatherPatternIcon(fList, LargeSizeBmp);
                    List<Bitmap> is1 = GenFeatherPatternIcon(fList, SmallSizeBmp);
                    for (int i = 0; i < fList.Length; i++)
                    {
                        ImgList_Sys_Large.Images.Add(il[i]);
                        ImgList_Sys_Small.Images.Add(is1[i]);

                        // Splitting on both slash kinds leaves the bare file name as the item
                        // text, for example "Wave.FPF".
                        string[] s = fList[i].Split('\\', '/');
                        ListViewItem item = new ListViewItem();
                        item.ImageIndex = i;
                        item.Text = s[s.Length - 1];
                        lvSystemFeatherPattern.Items.Add(item);
                        // A match is looked for only in the list that SelectedType names. If
                        // several names match, the last index wins.
                        if (SelectedType == 0)
                        {
                            if (string.Compare(SelectedName, item.Text, true) == 0)
                                SelectedIndex = i;
                        }
                    }
                }
                else
                    MessageBox.Show("The Folder : \"" + FolderPath + "\" does not exist !!");

                if (Directory.Exists(UserFolderPath))
                {
                    fList = Directory.GetFiles(UserFolderPath, "*.FPF");
                    List<Bitmap> il = GenFeatherPatternIcon(fList, LargeSizeBmp);
                    List<Bitmap> is1 = GenFeatherPatternIcon(fList, SmallSizeBmp);
                    for (int i = 0; i < fList.Length; i++)
                    {
                        ImgList_User_Large.Images.Add(il[i]);
                        ImgList_User_Small.Images.Add(is1[i]);

                        string[] s = fList[i].Split('\\', '/');
                        ListViewItem item = new ListViewItem();
                        item.ImageIndex = i;
                        item.Text = s[s.Length - 1];
                        lvUserFeatherPattern.Items.Add(item);
                        if (SelectedType == 1)
                        {
                            if (string.Compare(SelectedName, item.Text, true) == 0)
                                SelectedIndex = i;
                        }
                    }
                }
                // Setting Selected raises SelectedIndexChanged, which writes back the same name
                // and type and clears the other list.
                if (SelectedIndex >= 0)
                {
                    if (SelectedType == 0)
                    {
                        lvSystemFeatherPattern.Items[SelectedIndex].Selected = true;
                        lvSystemFeatherPattern.EnsureVisible(SelectedIndex);
                        lvSystemFeatherPattern.Focus();
                    }
                    else
                    {
                        lvUserFeatherPattern.Items[SelectedIndex].Selected = true;
                        lvUserFeatherPattern.EnsureVisible(SelectedIndex);
                        lvUserFeatherPattern.Focus();
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Reads each file's integer list with Functions.ReadFPF and renders it at the requested
        /// size. Bitmaps come back in file order, and paths that fail File.Exists are skipped,
        /// which makes the result shorter than FileList.
        /// </summary>
        private List<Bitmap> GenFeatherPatternIcon(string[] FileList, Size iconsize)
        {
            List<Bitmap> bmp = new List<Bitmap>();
            try
            {
                for (int i = 0; i < FileList.Length; i++)
                {
                    if (File.Exists(FileList[i]))
                    {
                        List<int> fp = Functions.ReadFPF(FileList[i]);
                        bmp.Add(ZH_StitchGlobal.ConvertFeatherPatternToBMP(fp.ToArray(), iconsize.Width, iconsize.Height, true));
                    }
                }
                return bmp;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// A double-click acts as OK for the item under the current selection.
        /// </summary>
        private void lvSystemFeatherPattern_DoubleClick(object sender, EventArgs e)
        {
            btnOK_Click(sender, e);
        }
        private void lvUserFeatherPattern_DoubleClick(object sender, EventArgs e)
        {
            btnOK_Click(sender, e);
        }

        /// <summary>
        /// The Count check matters because this event also fires on deselection. Clearing the other
        /// list raises its handler with no selection, which does nothing, so the two handlers never
        /// bounce. Example: clicking user item 3 sets SelectedType to 1 and SelectedIndex to 3,
        /// then empties the system selection.
        /// </summary>
        private void lvSystemFeatherPattern_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (lvSystemFeatherPattern.SelectedItems.Count > 0)
            {
                SelectedIndex = lvSystemFeatherPattern.SelectedItems[0].Index;
                lvSystemFeatherPattern.Items[SelectedIndex].Focused = true;
                SelectedName = lvSystemFeatherPattern.SelectedItems[0].Text;
                SelectedType = 0;
                lvUserFeatherPattern.SelectedItems.Clear();
                lvUserFeatherPattern.Invalidate();
            }
        }
        private void lvUserFeatherPattern_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (lvUserFeatherPattern.SelectedItems.Count > 0)
            {
                SelectedIndex = lvUserFeatherPattern.SelectedItems[0].Index;
                lvUserFeatherPattern.Items[SelectedIndex].Focused = true;
                SelectedName = lvUserFeatherPattern.SelectedItems[0].Text;
                SelectedType = 1;
                lvSystemFeatherPattern.SelectedItems.Clear();
                lvSystemFeatherPattern.Invalidate();
            }
        }

        private void btnIconSizeLarge_Click(object sender, EventArgs e)
        {
            InconSizeChange(View.LargeIcon);
        }
        private void btnIconSizeSmall_Click(object sender, EventArgs e)
        {
            InconSizeChange(View.SmallIcon);
        }
        private void btnIconSizeList_Click(object sender, EventArgs e)
        {
            InconSizeChange(View.List);
        }
        private void btnIconSizeTile_Click(object sender, EventArgs e)
        {
            InconSizeChange(View.Tile);
        }

        /// <summary>
        /// Applies one view mode to both lists, then finds the first case-insensitive match for
        /// SelectedName in the list chosen by SelectedType. It reselects that item and scrolls it
        /// into view, so the choice survives a change of view mode.
        /// </summary>
        private void InconSizeChange(View ViewState)
        {
            try
            {
                lvSystemFeatherPattern.View = ViewState;
                lvUserFeatherPattern.View = ViewState;

                if (SelectedName != "")
                {
                    ListView lv = lvSystemFeatherPattern;
                    if (SelectedType == 1)
                        lv = lvUserFeatherPattern;

                    for (int i = 0; i < lv.Items.Count; i++)
                    {
                        if (string.Compare(lv.Items[i].Text, SelectedName, true) == 0)
                        {
                            SelectedIndex = i;
                            break;
                        }
                    }
                    if (SelectedIndex >= 0)
                    {
                        lv.Items[SelectedIndex].Selected = true;
                        lv.EnsureVisible(SelectedIndex);
                    }
                }

                // Forces both lists to repaint under the new view.
                lvSystemFeatherPattern.Invalidate();
                lvUserFeatherPattern.Invalidate();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Setting DialogResult on a modal form already ends ShowDialog, and Close also ends a
        /// modeless one.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }
        /// <summary>
        /// The system list is checked first and the user list second, so the user list wins if both
        /// have a selection. The file path is rebuilt from the folder and the item text. OK with
        /// nothing selected ends as Cancel, which overrides the button's designer DialogResult of
        /// OK.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            try
            {
                string fFrontPatternFile = "";
                if (lvSystemFeatherPattern.SelectedItems.Count > 0)
                {
                    SelectedType = 0;
                    SelectedName = lvSystemFeatherPattern.SelectedItems[0].Text;
                    fFrontPatternFile = Application.StartupPath + "\\" + FeatherFolder + "\\" + SelectedName;
                }
                if (lvUserFeatherPattern.SelectedItems.Count > 0)
                {
                    SelectedType = 1;
                    SelectedName = lvUserFeatherPattern.SelectedItems[0].Text;
                    fFrontPatternFile = Application.StartupPath + "\\" + UserFolder + "\\" + myFeatherFolder + "\\" + SelectedName;
                }

                // An empty path means neither list had a selection, so featherpattern keeps its
                // earlier contents.
                if (fFrontPatternFile != "")
                {
                    featherpattern = Functions.ReadFPF(fFrontPatternFile);
                    DialogResult = DialogResult.OK;
                }
                else
                    DialogResult = DialogResult.Cancel;
                Close();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

    }
}
