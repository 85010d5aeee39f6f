/*
 * Shows the given text patterns as 96×96 thumbnails in a list view and lets the user pick one. The
 * constructor only stores the list. The Load handler draws each pattern into the image list, adds
 * a numbered item that uses the image at the same index, and preselects the first item. Selection
 * changes copy the item index into SelectedIndex, which the caller reads after DialogResult.OK
 * from a double-click or the OK button; Cancel closes through the button's own DialogResult.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CommonLib;

namespace WorkSystem
{
    /// <summary>
    /// Pattern picker: one thumbnail per font pattern, drawn by the pattern itself. After OK,
    /// SelectedIndex is the index of the chosen pattern in the list that was handed in (-1 when
    /// none).
    /// </summary>
    public class frmPatternSelector : Form
    {
        /// <summary>
        /// Stays -1 when the list is empty, and Load sets it to 0 when there is an item.
        /// Deselecting in the list view leaves it unchanged, so it keeps the last chosen index.
        /// </summary>
        public int SelectedIndex = -1;

        /// <summary>
        /// Item i of the list view stands for entry i here, which is what makes SelectedIndex
        /// usable by the caller.
        /// </summary>
        private List<shapeTextPattern> _patternList;

        private IContainer components;
        private ListView listViewPattern;
        private ImageList imgList;
        private Button btnOK;
        private Button btnCancel;

        public frmPatternSelector(List<shapeTextPattern> PatternList)
        {
            InitializeComponent();
            if (Settings.curLanguage != null)
            {
                Settings.curLanguage.ApplyControls(this);
            }
            _patternList = PatternList;
        }

        private void frmPatternSelector_Load(object sender, EventArgs e)
        {
            // The cursor is reset after the try/catch, so it returns to the arrow even when an
            // exception is reported.
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                for (int i = 0; i < _patternList.Count; i++)
                {
                    // A pattern that cannot be drawn gets a blank image, so image i stays with
                    // item i.
                    Bitmap bmp = _patternList[i].DrawPatternBitmap(imgList.ImageSize.Width, imgList.ImageSize.Height, true, false, 1, 1);
                    if (bmp == null)
                        bmp = new Bitmap(imgList.ImageSize.Width, imgList.ImageSize.Height);
                    imgList.Images.Add(bmp);
                    // Item text is 1-based while the image index is i, e.g. the third pattern
                    // shows as "3" with image 2.
                    listViewPattern.Items.Add((i + 1).ToString(), i);
                }

                if (listViewPattern.Items.Count > 0)
                {
                    listViewPattern.Items[0].Selected = true;
                    SelectedIndex = 0;
                }
            }
            catch (Exception ex)
            {
                // Any exception ends the loop, but the items added before it stay, so the list can
                // show only some of the patterns.
                MessageBox.Show("Exception:" + ex.Message, "Pattern Selector");
            }
            Cursor.Current = Cursors.Arrow;
        }

        private void listViewPattern_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (listViewPattern.SelectedItems.Count > 0)
            {
                SelectedIndex = listViewPattern.SelectedItems[0].Index;
            }
        }

        private void listViewPattern_DoubleClick(object sender, EventArgs e)
        {
            if (listViewPattern.SelectedItems.Count > 0)
            {
                // SelectedIndex was already set by the selection event, so closing is all that is
                // needed here.
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // OK needs a choice; with nothing selected the dialog stays open.
            if (SelectedIndex >= 0 && SelectedIndex < _patternList.Count)
            {
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// imgList is the list view's large image list at 96×96 and 32-bit colour. OK is the accept
        /// button, and Cancel, through its DialogResult, is the cancel button.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.listViewPattern = new System.Windows.Forms.ListView();
            this.imgList = new System.Windows.Forms.ImageList(this.components);
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // listViewPattern
            // 
            this.listViewPattern.HideSelection = false;
            this.listViewPattern.LargeImageList = this.imgList;
            this.listViewPattern.Location = new System.Drawing.Point(8, 8);
            this.listViewPattern.MultiSelect = false;
            this.listViewPattern.Name = "listViewPattern";
            this.listViewPattern.Size = new System.Drawing.Size(520, 360);
            this.listViewPattern.TabIndex = 0;
            this.listViewPattern.UseCompatibleStateImageBehavior = false;
            this.listViewPattern.SelectedIndexChanged += new System.EventHandler(this.listViewPattern_SelectedIndexChanged);
            this.listViewPattern.DoubleClick += new System.EventHandler(this.listViewPattern_DoubleClick);
            // 
            // imgList
            // 
            this.imgList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imgList.ImageSize = new System.Drawing.Size(96, 96);
            this.imgList.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // btnOK
            // 
            this.btnOK.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnOK.Location = new System.Drawing.Point(356, 378);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(80, 32);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnCancel.Location = new System.Drawing.Point(448, 378);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(80, 32);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // frmPatternSelector
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(536, 420);
            this.Controls.Add(this.listViewPattern);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmPatternSelector";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Pattern";
            this.Load += new System.EventHandler(this.frmPatternSelector_Load);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
