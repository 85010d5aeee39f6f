/*
 * Runs a modal dialog for choosing a fabric, one of its types and a colour from a FabricTable, and
 * hands the choice back through the public FileIdx, TypeIdx and ColorId fields. A tree lists each
 * fabric with its types beneath it, plus a final "Empty" node, next to a grid of colour buttons
 * and a preview picture. Selecting a tree node turns the node tags back into file and type
 * indexes, enables only the buttons for colours that type defines, and refreshes the preview.
 * Clicking a colour button sets ColorId, and a tick image marks the chosen button. In image-button
 * mode the buttons show tiled pattern images instead of solid colours.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;

namespace CommonLib
{
    public class frmFabricData : Form
    {
        /// <summary>
        /// Source of the fabric names, type lists, colour names and patterns. Every index field
        /// below points into this table.
        /// </summary>
        private FabricTable _fabricData;
        /// <summary>
        /// One button per colour, and each button's position in the array equals its colour id.
        /// CheckColorEnabled and SetFabricView index this array directly with ColorId values, so
        /// every ColorId in the table must be below ColorNum.
        /// </summary>
        private Button[] _buttonArray;
        /// <summary>
        /// When true, the colour buttons show tiled pattern images of the current type instead of
        /// plain back colours.
        /// </summary>
        private bool bImgBtn;
        private System.ComponentModel.IContainer components;
        private TreeView treeFabricType;
        private PictureBox picFabricView;
        private ImageList imageList1;
        private Button btnOK;
        private Button btnCancel;
        /// <summary>
        /// The caller reads FileIdx, TypeIdx and ColorId after the dialog closes. A value of -1
        /// means nothing is chosen.
        /// </summary>
        public int FileIdx = -1;
        public int TypeIdx = -1;
        public int ColorId = -1;
        /// <summary>
        /// The colour that was selected before the latest button click, so SetFabricView can remove
        /// its tick.
        /// </summary>
        private int _preColorId = -1;
        private readonly ToolTip toolTip = new ToolTip();

        public frmFabricData(FabricTable FabricData, int fileIdx, int typeIdx, int colorId, bool ViewOnly)
        {
            InitializeComponent();
            Initialize(FabricData, fileIdx, typeIdx, colorId, ViewOnly, false);
        }

        public frmFabricData(FabricTable FabricData, int fileIdx, int typeIdx, int colorId, bool ViewOnly, bool bImgBtn)
        {
            InitializeComponent();
            Initialize(FabricData, fileIdx, typeIdx, colorId, ViewOnly, bImgBtn);
        }

        private void OnButtonClick(object sender, System.EventArgs e)
        {
            Button btn = (Button)sender;
            // A disabled button raises no Click, so only colours available in the current type
            // reach this point. The Tag holds the index that InitFabricColor stored.
            _preColorId = ColorId;
            ColorId = (int)btn.Tag;
            SetFabricView();
        }

        private void treeFabricType_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Top-level fabric nodes have no parent, so for them fabricName stays "" and typeNo
            // receives the fabric name.
            string fabricName = "";
            string typeNo = "";
            if (treeFabricType.SelectedNode.Parent != null)
            {
                fabricName = treeFabricType.SelectedNode.Parent.Tag.ToString();
            }            

            typeNo = treeFabricType.SelectedNode.Tag.ToString();
            GetCurrentSelectedIndex(fabricName, typeNo);

            //only type changed / with FabricButton
            if (bImgBtn)
            {
                UpdateButtonArray();
            }
        }

        private void btnOK_Click(object sender, System.EventArgs e)
        {
            // The "Empty" node is accepted without any index check. On a modal form, setting
            // DialogResult is enough to close it.
            if (treeFabricType.SelectedNode != null && treeFabricType.SelectedNode.Tag.ToString() == "Empty")
            {
                DialogResult = DialogResult.OK;
                return;
            }

            // All three indexes must be set. The title and message come from the current language
            // when the lookup returns text, and the English defaults are used otherwise.
            if(FileIdx < 0 || TypeIdx < 0 || ColorId < 0)
            {
                string strTitle = "Error";
                string strMsg = "Please select a Fabric Data !";

                if(Settings.curLanguage != null)
                {
                    strTitle = Settings.curLanguage.ApplyMessage("MsgTip_Error");
                    if (strTitle == "") strTitle = "Error";

                    strMsg = Settings.curLanguage.ApplyMessage("Msg_NoFabricData");
                    if (strMsg == "") strMsg = "Please select a Fabric Data !";
                }

                MessageBox.Show(strMsg, strTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // The chosen colour must also be enabled, meaning it belongs to the type that is
            // currently selected.
            if (!_buttonArray[ColorId].Enabled)
            {
                string strTitle = "Error";
                string strMsg = "Please select an avaliable Fabric Data !";

                if (Settings.curLanguage != null)
                {
                    strTitle = Settings.curLanguage.ApplyMessage("MsgTip_Error");
                    if (strTitle == "") strTitle = "Error";

                    strMsg = Settings.curLanguage.ApplyMessage("Msg_NoAvaliableFabric");
                    if (strMsg == "") strMsg = "Please select an avaliable Fabric Data !";
                }

                MessageBox.Show(strMsg, strTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Stores the arguments and builds the buttons and then the tree. That order is needed:
        /// InitFabricData selects the "Empty" node, which fires AfterSelect and then
        /// CheckColorEnabled, and that code indexes _buttonArray. If initial indexes are given, the
        /// matching type node is then selected. Any exception ends setup quietly.
        /// </summary>
        private void Initialize(FabricTable FabricData, int fileIdx, int typeIdx, int colorId, bool ViewOnly, bool bImgBtn)
        {
            try
            {
                if(Settings.curLanguage != null)
                {
                    Settings.curLanguage.ApplyControls(this);
                }

                _fabricData = FabricData;
                FileIdx = fileIdx;
                TypeIdx = typeIdx;
                ColorId = colorId;
                this.bImgBtn = bImgBtn;

                InitFabricColor();
                InitFabricData();

                // The arguments are used here, because selecting the "Empty" node in
                // InitFabricData may already have reset FileIdx and TypeIdx.
                if(fileIdx >= 0 && typeIdx >= 0 && colorId >= 0)
                {
                    string fabricName = FabricData.FabricFileList[fileIdx].FabricName;
                    clsFabricType fabricType = FabricData.FabricFileList[fileIdx].FabricTypeList[typeIdx];
                    // This has the same "TypeNo : TypeEnglishName" form as the child node tags
                    // built in InitFabricData, so the match ignores localised display text.
                    string typeNo = fabricType.TypeNo + " : " + fabricType.TypeEnglishName;

                    for(int i = 0; i < treeFabricType.Nodes.Count; i++)
                    {
                        TreeNode tn = treeFabricType.Nodes[i];
                        if(tn.Tag.ToString() == fabricName)
                        {
                            for(int j = 0; j < tn.Nodes.Count; j++)
                            {
                                if(tn.Nodes[j].Tag.ToString() == typeNo)
                                {
                                    // Selecting the node fires AfterSelect, which recomputes
                                    // FileIdx and TypeIdx and the button states. Because ColorId
                                    // already holds the argument, the preview and tick then show
                                    // it. The break leaves only the inner loop.
                                    treeFabricType.SelectedNode = tn.Nodes[j];
                                    break;
                                }
                            }
                        }
                    }
                }

                if(ViewOnly)
                {
                    btnOK.Visible = false;
                    // Cancel keeps its DialogResult.Cancel, so in view-only mode the dialog always
                    // closes without a selection.
                    btnCancel.Text = "Close";
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Places the buttons in rows of three, starting 20 px right of the tree at its top edge,
        /// with 40 px squares 5 px apart. For example, if the tree spans x 12..261, then x0 = 281
        /// and the rows step by 45 px. Button 1 sits at x0+45 and button 2 at x0+90, and button 3
        /// wraps to (x0, top+45).
        /// </summary>
        private void InitFabricColor()
        {
            try
            {
                toolTip.AutoPopDelay = 32000;
                toolTip.InitialDelay = 100;
                toolTip.ReshowDelay = 100;
                toolTip.ShowAlways = true;

                int x = treeFabricType.Left + treeFabricType.Width + 20;
                int x0 = x;
                int y = treeFabricType.Top;

                int bWidth = 40;
                int distance = 5;
                int colorNumPerLine = 3;

                _buttonArray = new Button[_fabricData.ColorNum];
                for(int i = 0; i < _fabricData.ColorNum; i++)
                {
                    if(i > 0)
                    {
                        if(i % colorNumPerLine == 0)
                        {
                            x = x0;
                            y = y + bWidth + distance;
                        }
                        else
                        {
                            x = x + bWidth + distance;
                        }
                    }

                    _buttonArray[i] = new Button();
                    _buttonArray[i].Width = bWidth;
                    _buttonArray[i].Height = bWidth;

                    if (bImgBtn)
                    {
                        _buttonArray[i].BackgroundImageLayout = ImageLayout.Tile;
                        // Patterns can be set here only when the indexes passed in are already
                        // valid. Otherwise they appear once a type is selected and
                        // UpdateButtonArray runs.
                        if (FileIdx >= 0 && TypeIdx >= 0)
                        {
                            _buttonArray[i].BackgroundImage = FindPattern(_fabricData.FabricFileList[FileIdx].FabricTypeList[TypeIdx].FabricColorList, i);
                        }
                    }
                    else
                    {
                        _buttonArray[i].BackColor = _fabricData.arrayColors[i];
                    }

                    // The Tag holds the colour id, which OnButtonClick reads back.
                    _buttonArray[i].Tag = i;

                    _buttonArray[i].Location = new Point(x, y);
                    this.Controls.Add(_buttonArray[i]);

                    _buttonArray[i].Click += new EventHandler(OnButtonClick);

                    string tip = _fabricData.arrayColorNames[i];
                    if(Settings.curLanguage != null)
                    {
                        // The lookup key is the trimmed colour name with spaces replaced by
                        // underscores, so "Dark Blue" becomes "Dark_Blue". The untranslated name
                        // is kept when the lookup returns nothing.
                        string localMsg = Settings.curLanguage.ApplyMessage(_fabricData.arrayColorNames[i].Trim().Replace(" ", "_"));
                        if(!string.IsNullOrEmpty(localMsg))
                        {
                            tip = localMsg;
                        }
                    }
                    toolTip.SetToolTip(_buttonArray[i], tip);
                }
            }
            catch 
            {
            }
        }

        /// <summary>
        /// Builds one root node per fabric file, in table order, so root i matches
        /// FabricFileList[i], with one child per type. The display text is localised through
        /// "Fabric_" keys with spaces removed, while each Tag keeps the raw name that AfterSelect
        /// and Initialize match against.
        /// </summary>
        private void InitFabricData()
        {
            string localMsg;

            for(int i = 0; i < _fabricData.FabricFileList.Count; i++)
            {
                string tmpName = _fabricData.FabricFileList[i].FabricName;
                if (Settings.curLanguage != null)
                {
                    localMsg = Settings.curLanguage.ApplyMessage("Fabric_" + _fabricData.FabricFileList[i].FabricName.Replace(" ", ""));
                    if (!string.IsNullOrEmpty(localMsg))
                    {
                        tmpName = localMsg;
                    }
                }

                TreeNode tn = new TreeNode(tmpName);
                tn.Tag = _fabricData.FabricFileList[i].FabricName;
                treeFabricType.Nodes.Add(tn);

                List<clsFabricType> typeList = _fabricData.FabricFileList[i].FabricTypeList;
                for(int j = 0; j < typeList.Count; j++)
                {
                    clsFabricType curType = typeList[j];
                    string tmpTypeName = curType.TypeNo + " : " + curType.TypeEnglishName;
                    if (Settings.curLanguage != null)
                    {
                        localMsg = Settings.curLanguage.ApplyMessage("Fabric_" + curType.TypeEnglishName.Replace(" ", ""));
                        if (!string.IsNullOrEmpty(localMsg))
                        {
                            // Only the type name is translated. The TypeNo prefix stays, so the
                            // number is visible whatever the language.
                            tmpTypeName = curType.TypeNo + " : " + localMsg;
                        }
                    }

                    TreeNode child = new TreeNode(tmpTypeName);
                    child.Tag = curType.TypeNo + " : " + curType.TypeEnglishName;
                    treeFabricType.Nodes[i].Nodes.Add(child);
                }
                treeFabricType.Nodes[i].Expand();
            }

            TreeNode tn1 = new TreeNode("Empty");
            tn1.Tag = "Empty";
            if (Settings.curLanguage != null)
            {
                localMsg = Settings.curLanguage.ApplyMessage("Fabric_Empty");
                if (!string.IsNullOrEmpty(localMsg))
                {
                    tn1.Text = localMsg;
                }
            }
            treeFabricType.Nodes.Add(tn1);
            // Adds "Empty" last and selects it, which fires AfterSelect. This is the default
            // selection until Initialize picks a real type.
            treeFabricType.SelectedNode = tn1;
        }

        /// <summary>
        /// Called from AfterSelect only in image-button mode, so that the buttons show the patterns
        /// of the newly selected type. A button whose colour the type lacks gets a null image.
        /// </summary>
        private void UpdateButtonArray()
        {
            try
            {
                for (int i = 0; i < _buttonArray.Length; i++)
                {
                    Button btn = _buttonArray[i];
                    // The pattern whose colour id is i goes to button i. An exception, such as no
                    // type being selected, stops the loop and leaves the remaining buttons
                    // unchanged.
                    btn.BackgroundImage = FindPattern(_fabricData.FabricFileList[FileIdx].FabricTypeList[TypeIdx].FabricColorList, i);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Linear search that returns the pattern of the first entry with the given colour id, or
        /// null when there is none.
        /// </summary>
        private static Image FindPattern(List<clsFabricColor> colorList, int colorId)
        {
            foreach (clsFabricColor c in colorList)
            {
                if (c.ColorId == colorId) return c.imgPattern;
            }
            return null;
        }

        /// <summary>
        /// Turns node tags back into indexes. The type tag "TypeNo : Name" is cut at the first ':'
        /// and trimmed, so "12 : Twill" becomes "12". The file index comes from the fabric name,
        /// and a negative file index forces TypeIdx to -1.
        /// </summary>
        private void GetCurrentSelectedIndex(string FabricName, string TypeNo)
        {
            if(TypeNo != "")
            {
                string[] tmp = TypeNo.Split(':');
                TypeNo = tmp[0].Trim();
            }

            FileIdx = _fabricData.FindFileIndex(FabricName);
            if(FileIdx >= 0)
            {
                TypeIdx = _fabricData.FabricFileList[FileIdx].FindTypeIndex(TypeNo);
            }
            else
            {
                TypeIdx = -1;
            }

            CheckColorEnabled();
        }

        private void CheckColorEnabled()
        {
            // With a file found, every button is shown and disabled and its tick is cleared. Then
            // only the colour ids listed for the selected type are enabled, and every button still
            // disabled is marked "X". With no file, for example on the "Empty" node, all buttons
            // are hidden.
            if(FileIdx >= 0)
            {
                for(int i = 0; i < _buttonArray.Length; i++)
                {
                    _buttonArray[i].Visible = true;
                    _buttonArray[i].Enabled = false;
                    _buttonArray[i].Image = null;
                }

                if(FileIdx >= 0 && TypeIdx >= 0)
                {
                    List<clsFabricColor> colorList1 = _fabricData.FabricFileList[FileIdx].FabricTypeList[TypeIdx].FabricColorList;

                    for (int i = 0; i < colorList1.Count; i++)
                    {
                        int tmpId = colorList1[i].ColorId;
                        _buttonArray[tmpId].Enabled = true;
                        _buttonArray[tmpId].Text = "";
                    }
                }
                
                for (int i = 0; i < _buttonArray.Length; i++)
                {
                    if (!_buttonArray[i].Enabled)
                    {
                        _buttonArray[i].Text = "X";
                    }
                }
            }
            else
            {
                for(int i = 0; i < _buttonArray.Length; i++)
                {
                    _buttonArray[i].Visible = false;
                }
            }

            // Refreshes the preview, because the current ColorId may no longer exist in the new
            // type.
            SetFabricView();
        }
        
        /// <summary>
        /// Removes the tick from the previous colour. If ColorId exists in the selected type's
        /// colour list, it shows that pattern in the preview and puts image 0 of imageList1 (keyed
        /// "Tick") on the button. Otherwise it clears the preview.
        /// </summary>
        private void SetFabricView()
        {
            try
            {
                if(_preColorId >= 0)
                {
                    _buttonArray[_preColorId].Image = null;  
                }

                if(FileIdx >= 0 && TypeIdx >= 0 && ColorId >= 0)
                {
                    List<clsFabricColor> colorList2 = _fabricData.FabricFileList[FileIdx].FabricTypeList[TypeIdx].FabricColorList;
                    for (int i = 0; i < colorList2.Count; i++)
                    {
                        if (ColorId == colorList2[i].ColorId)
                        {
                            picFabricView.BackgroundImage = _fabricData.FabricFileList[FileIdx].FabricTypeList[TypeIdx].FabricColorList[i].imgPattern;
                            _buttonArray[ColorId].Image = imageList1.Images[0];
                            return;
                        }
                    }
                }            
                picFabricView.BackgroundImage = null;
            }
            catch 
            {
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmFabricData));
            treeFabricType = new TreeView();
            picFabricView = new PictureBox();
            imageList1 = new ImageList(components);
            btnOK = new Button();
            btnCancel = new Button();
            ((System.ComponentModel.ISupportInitialize)picFabricView).BeginInit();
            this.SuspendLayout();
            // 
            // treeFabricType
            // 
            treeFabricType.Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            treeFabricType.HideSelection = false;
            treeFabricType.HotTracking = true;
            treeFabricType.Location = new Point(12, 14);
            treeFabricType.Name = "treeFabricType";
            treeFabricType.Size = new Size(249, 570);
            treeFabricType.TabIndex = 0;
            treeFabricType.AfterSelect += new TreeViewEventHandler(treeFabricType_AfterSelect);
            // 
            // picFabricView
            // 
            picFabricView.BackColor = SystemColors.Control;
            picFabricView.BorderStyle = BorderStyle.FixedSingle;
            picFabricView.Location = new Point(435, 14);
            picFabricView.Name = "picFabricView";
            picFabricView.Size = new Size(248, 572);
            picFabricView.TabIndex = 16;
            picFabricView.TabStop = false;
            // 
            // imageList1
            // 
            imageList1.ImageStream = (ImageListStreamer)resources.GetObject("imageList1.ImageStream");
            imageList1.TransparentColor = Color.Transparent;
            imageList1.Images.SetKeyName(0, "Tick");
            // 
            // btnOK
            // 
            btnOK.Location = new Point(276, 540);
            btnOK.Name = "btnOK";
            btnOK.Size = new Size(64, 46);
            btnOK.TabIndex = 17;
            btnOK.Text = "OK";
            btnOK.UseVisualStyleBackColor = true;
            btnOK.Click += new EventHandler(btnOK_Click);
            // 
            // btnCancel
            // 
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new Point(357, 540);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new Size(64, 46);
            btnCancel.TabIndex = 18;
            btnCancel.Text = "Cancel";
            btnCancel.UseVisualStyleBackColor = true;
            // 
            // frmFabricData
            // 
            this.AutoScaleDimensions = new SizeF(7F, 16F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = btnCancel;
            this.ClientSize = new Size(699, 606);
            this.Controls.Add(btnCancel);
            this.Controls.Add(btnOK);
            this.Controls.Add(picFabricView);
            this.Controls.Add(treeFabricType);
            this.Font = new Font("Arial Unicode MS", 9F, FontStyle.Regular, GraphicsUnit.Point, 136);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmFabricData";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Fabric Data";
            ((System.ComponentModel.ISupportInitialize)picFabricView).EndInit();
            this.ResumeLayout(false);
        }
    }
}
