/*
 * Runs a modal dialog that shows mark data as tiles of rendered thumbnails and returns the chosen
 * entry through SelectedIndex, SelectedMarkName and SelectedMarkType. The constructor records the
 * starting name and type and the screen DPI scale. Loading draws the thumbnails and preselects the
 * matching item, and each selection change updates the size and name labels from the chosen mark.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;

namespace CommonLib
{
    public class frmMarkSelector : Form
    {
        public int SelectedIndex = -1;
        public string SelectedMarkName = "";
        public short SelectedMarkType;

        private List<clsMarkData> _markDataList = new List<clsMarkData>();
        
        /// <summary>
        /// Pixels per tenth of a millimetre: DPI divided by 254, because an inch is 254 tenths of a
        /// millimetre. At 96 DPI this is about 0.378.
        /// </summary>
        private float _realScaleX;
        private float _realScaleY;

        private System.ComponentModel.IContainer components;
        private ListView listViewPattern;
        private ImageList imgList;
        private Button btnCancel;
        private Button btnOK;
        private Label lblName;
        private Label lblSize;

        public frmMarkSelector(List<clsMarkData> MarkDataList, string markName, short markType)
        {
            InitializeComponent();

            if (Settings.curLanguage != null)
            {
                Settings.curLanguage.ApplyControls(this);
            }

            SelectedMarkName = markName;
            SelectedMarkType = markType;
            _markDataList = MarkDataList;

            var g = this.CreateGraphics();
            _realScaleX = g.DpiX / 254f;
            _realScaleY = g.DpiY / 254f;
            g.Dispose();
        }

        /// <summary>
        /// Thumbnails are built at Load rather than in the constructor, which keeps the wait cursor
        /// and any error box tied to showing the dialog.
        /// </summary>
        private void frmMarkSelector_Load(object sender, EventArgs e)
        {
            InitMarkData();
        }

        private void listViewPattern_SelectedIndexChanged(object sender, EventArgs e)
        {
            if(listViewPattern.SelectedItems.Count > 0)
            {
                SelectedIndex = listViewPattern.SelectedItems[0].Index;
                listViewPattern.Items[SelectedIndex].Focused = true;

                SelectedMarkName = _markDataList[SelectedIndex].MarkName;                
                SelectedMarkType = _markDataList[SelectedIndex].FileType;

                // Dividing the pixel size by pixels per tenth of a millimetre gives tenths, and
                // multiplying by 0.1 gives millimetres. For example, 378 px at 96 DPI is about
                // 1000 tenths, shown as "100.0 mm".
                float w_mm = _markDataList[SelectedIndex].RectSize.Width / _realScaleX * 0.1f;
                float h_mm = _markDataList[SelectedIndex].RectSize.Height / _realScaleY * 0.1f;

                lblSize.Text = string.Concat(w_mm.ToString("F1"), " mm x ", h_mm.ToString("F1"), " mm");
                lblName.Text = SelectedMarkName;

                // FileType 1 is labelled as a user design.
                if (SelectedMarkType == 1)
                {
                    lblName.Text += " (UserDesign)";
                }
            }
        }

        private void listViewPattern_DoubleClick(object sender, EventArgs e)
        {
            if(listViewPattern.SelectedItems.Count > 0)
            {
                DialogResult = DialogResult.OK;
                Close();
            }
        }
        
        private void InitMarkData()
        {
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                //init GUI
                foreach (var markData in _markDataList)
                {
                    var bmp = markData.DrawMarkBitmap(
                        imgList.ImageSize.Width, 
                        imgList.ImageSize.Height, 
                        true, 
                        true, 
                        _realScaleX, 
                        _realScaleY);

                    if (bmp != null)
                    {
                        imgList.Images.Add(bmp);
                    }
                }

                int j = 0;
                for(int i = 0; i < _markDataList.Count; i++)
                {
                    var curMarkName = _markDataList[i].MarkName;
                    var curMarkType = _markDataList[i].FileType;

                    // Item i uses image index i, with the item order matching _markDataList. The
                    // name comparison ignores case, and the last match wins.
                    listViewPattern.Items.Add("", i);
                    if(curMarkType == SelectedMarkType && string.Compare(curMarkName, SelectedMarkName, true) == 0)
                    {
                        SelectedIndex = i;
                        j = i;
                    }
                }

                // If no entry matched, j stays 0 and the first item is selected. Selecting an item
                // fires SelectedIndexChanged, which fills the fields and labels. With an empty
                // list this line throws, and the catch reports it.
                listViewPattern.Items[j].Selected = true;
                listViewPattern.EnsureVisible(j);
            }
            catch(Exception ex)
            {
                MessageBox.Show("Exception：" + ex.Message, "Mark Data", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            Cursor.Current = Cursors.Arrow;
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
            listViewPattern = new ListView();
            imgList = new ImageList(components);
            btnCancel = new Button();
            btnOK = new Button();
            lblName = new Label();
            lblSize = new Label();
            this.SuspendLayout();
            // 
            // listViewPattern
            // 
            listViewPattern.Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            listViewPattern.HideSelection = false;
            listViewPattern.LargeImageList = imgList;
            listViewPattern.Location = new Point(12, 12);
            listViewPattern.MultiSelect = false;
            listViewPattern.Name = "listViewPattern";
            listViewPattern.Size = new Size(475, 365);
            listViewPattern.SmallImageList = imgList;
            listViewPattern.TabIndex = 2;
            listViewPattern.TileSize = new Size(90, 90);
            listViewPattern.UseCompatibleStateImageBehavior = false;
            listViewPattern.View = View.Tile;
            listViewPattern.SelectedIndexChanged += new EventHandler(listViewPattern_SelectedIndexChanged);
            listViewPattern.DoubleClick += new EventHandler(listViewPattern_DoubleClick);
            // 
            // imgList
            // 
            imgList.ColorDepth = ColorDepth.Depth32Bit;
            imgList.ImageSize = new Size(80, 80);
            imgList.TransparentColor = Color.Transparent;
            // 
            // btnCancel
            // 
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new Point(400, 384);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new Size(69, 36);
            btnCancel.TabIndex = 6;
            btnCancel.Text = "Cancel";
            btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            btnOK.DialogResult = DialogResult.OK;
            btnOK.Location = new Point(290, 384);
            btnOK.Name = "btnOK";
            btnOK.Size = new Size(69, 36);
            btnOK.TabIndex = 5;
            btnOK.Text = "OK";
            btnOK.UseVisualStyleBackColor = true;
            // 
            // lblName
            // 
            lblName.AutoSize = true;
            lblName.Location = new Point(22, 400);
            lblName.Name = "lblName";
            lblName.Size = new Size(38, 14);
            lblName.TabIndex = 7;
            lblName.Text = "Name";
            // 
            // lblSize
            // 
            lblSize.AutoSize = true;
            lblSize.Location = new Point(22, 380);
            lblSize.Name = "lblSize";
            lblSize.Size = new Size(28, 14);
            lblSize.TabIndex = 8;
            lblSize.Text = "Size";
            // 
            // frmMarkSelector
            // 
            this.AcceptButton = btnOK;
            this.AutoScaleDimensions = new SizeF(7F, 14F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = btnCancel;
            this.ClientSize = new Size(501, 431);
            this.Controls.Add(lblSize);
            this.Controls.Add(lblName);
            this.Controls.Add(btnCancel);
            this.Controls.Add(btnOK);
            this.Controls.Add(listViewPattern);
            this.Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.ForeColor = SystemColors.ControlText;
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmMarkSelector";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Mark List";
            this.Load += new EventHandler(frmMarkSelector_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
