/*
 * Edits the thread (colour, brand, name and number) of each stitch block in lists that run
 * parallel to the block list, so the blocks stay unchanged while the dialog is open. FillList
 * builds one row per block from those lists and the stitch counts. Set Thread, or a double-click,
 * opens the thread list, and SetThread writes the choice into both the lists and the selected
 * rows. OK copies the thread of every row back onto the block objects; Cancel leaves them as they
 * were.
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
    /// Lists the stitch blocks in stitching order with their thread and stitch count, and lets
    /// the user give the selected blocks another thread from the thread list. The new threads are
    /// written to the stitch objects only on OK.
    /// </summary>
    public class frmSetStitchThread : Form
    {
        /// <summary>
        /// This is the caller's list, not a copy; its blocks are changed in btnOK_Click.
        /// </summary>
        private List<shapeStitch> _stitchList;
        /// <summary>
        /// Holds the stitch count of each block by position; it may be shorter than the block list,
        /// and any missing count shows as empty.
        /// </summary>
        private List<int> _countList;

        // threads being edited, one per block
        private List<Color> _colors = new List<Color>();
        /// <summary>
        /// These lists are filled in block order in the constructor, so index i in each of them is
        /// block i and row i.
        /// </summary>
        private List<string> _brands = new List<string>();
        private List<string> _names = new List<string>();
        private List<string> _numbers = new List<string>();

        private IContainer components = null;
        private GroupBox GroupBox_StitchBlock;
        private ListView listViewStitch;
        private ColumnHeader colIndex;
        private ColumnHeader colColor;
        private ColumnHeader colBrand;
        private ColumnHeader colName;
        private ColumnHeader colNo;
        private ColumnHeader colStitches;
        private Button btnSetThread;
        private Button btnOK;
        private Button btnCancel;

        public frmSetStitchThread(List<shapeStitch> StitchList, List<int> StitchCountList)
        {
            InitializeComponent();
            if (Settings.curLanguage != null)
            {
                Settings.curLanguage.ApplyControls(this);
            }
            _stitchList = StitchList;
            _countList = StitchCountList;

            foreach (shapeStitch ss in _stitchList)
            {
                _colors.Add(ss.PenColor);
                _brands.Add(ss.BrandName);
                _names.Add(ss.ColorName);
                _numbers.Add(ss.ColorNo);
            }
            FillList();
        }

        private void FillList()
        {
            listViewStitch.BeginUpdate();
            listViewStitch.Items.Clear();
            for (int i = 0; i < _stitchList.Count; i++)
            {
                ListViewItem item = new ListViewItem((i + 1).ToString());
                // Needed for the BackColor of the Color cell to show over the row style.
                item.UseItemStyleForSubItems = false;
                ListViewItem.ListViewSubItem colorItem = item.SubItems.Add("");
                colorItem.BackColor = _colors[i];
                item.SubItems.Add(_brands[i]);
                item.SubItems.Add(_names[i]);
                item.SubItems.Add(_numbers[i]);
                item.SubItems.Add((i < _countList.Count) ? _countList[i].ToString() : "");
                listViewStitch.Items.Add(item);
            }
            listViewStitch.EndUpdate();
            // Clearing the rows drops the selection, so the button stays disabled until a row is
            // chosen.
            btnSetThread.Enabled = false;
        }

        private void listViewStitch_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnSetThread.Enabled = listViewStitch.SelectedIndices.Count > 0;
        }

        private void listViewStitch_DoubleClick(object sender, EventArgs e)
        {
            // Reuses the button handler, which returns at once when no row is selected.
            btnSetThread_Click(sender, e);
        }

        /// <summary>
        /// The thread list opens on the thread of the first selected block; the thread chosen
        /// there goes to every selected block.
        /// </summary>
        private void btnSetThread_Click(object sender, EventArgs e)
        {
            if (listViewStitch.SelectedIndices.Count == 0) return;

            int first = listViewStitch.SelectedIndices[0];
            frmThreadList frmThread = new frmThreadList();
            try
            {
                frmThread.StitchColor = _colors[first];
                frmThread.BrandName = _brands[first];
                frmThread.ColorName = _names[first];
                frmThread.ColorNo = _numbers[first];
                if (frmThread.ShowDialog(this) == DialogResult.OK)
                {
                    // The same thread goes to every selected row, the first one included.
                    foreach (int idx in listViewStitch.SelectedIndices)
                    {
                        SetThread(idx, frmThread.StitchColor, frmThread.BrandName, frmThread.ColorName, frmThread.ColorNo);
                    }
                }
            }
            catch (Exception ex)
            {
                // An error during the loop leaves the rows changed before it as they are.
                MessageBox.Show("Exception:" + ex.Message, "Set Thread Error");
            }
            frmThread.Dispose();
        }

        private void SetThread(int idx, Color color, string brand, string name, string number)
        {
            _colors[idx] = color;
            _brands[idx] = brand;
            _names[idx] = name;
            _numbers[idx] = number;

            // Sub-items 1 to 4 are the Color, Brand, Name and Color No. columns; the row is
            // updated in place, so the selection is kept.
            ListViewItem item = listViewStitch.Items[idx];
            item.SubItems[1].BackColor = color;
            item.SubItems[2].Text = brand;
            item.SubItems[3].Text = name;
            item.SubItems[4].Text = number;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Writes every block, whether its thread changed or not.
            for (int i = 0; i < _stitchList.Count; i++)
            {
                shapeStitch ss = _stitchList[i];
                ss.PenColor = _colors[i];
                ss.BrandName = _brands[i];
                ss.ColorName = _names[i];
                ss.ColorNo = _numbers[i];
            }
            DialogResult = DialogResult.OK;
            Close();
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
        /// Cancel is the form's CancelButton and has DialogResult Cancel, so it and Esc close the
        /// form without writing any thread back.
        /// </summary>
        private void InitializeComponent()
        {
            this.GroupBox_StitchBlock = new System.Windows.Forms.GroupBox();
            this.listViewStitch = new System.Windows.Forms.ListView();
            this.colIndex = new System.Windows.Forms.ColumnHeader();
            this.colColor = new System.Windows.Forms.ColumnHeader();
            this.colBrand = new System.Windows.Forms.ColumnHeader();
            this.colName = new System.Windows.Forms.ColumnHeader();
            this.colNo = new System.Windows.Forms.ColumnHeader();
            this.colStitches = new System.Windows.Forms.ColumnHeader();
            this.btnSetThread = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.GroupBox_StitchBlock.SuspendLayout();
            this.SuspendLayout();
            // 
            // GroupBox_StitchBlock
            // 
            this.GroupBox_StitchBlock.Controls.Add(this.listViewStitch);
            this.GroupBox_StitchBlock.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.GroupBox_StitchBlock.Location = new System.Drawing.Point(8, 6);
            this.GroupBox_StitchBlock.Name = "GroupBox_StitchBlock";
            this.GroupBox_StitchBlock.Size = new System.Drawing.Size(560, 360);
            this.GroupBox_StitchBlock.TabIndex = 0;
            this.GroupBox_StitchBlock.TabStop = false;
            this.GroupBox_StitchBlock.Text = "Stitch Block";
            // 
            // listViewStitch
            // 
            this.listViewStitch.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colIndex,
            this.colColor,
            this.colBrand,
            this.colName,
            this.colNo,
            this.colStitches});
            this.listViewStitch.FullRowSelect = true;
            this.listViewStitch.HideSelection = false;
            this.listViewStitch.Location = new System.Drawing.Point(8, 20);
            this.listViewStitch.Name = "listViewStitch";
            this.listViewStitch.Size = new System.Drawing.Size(544, 332);
            this.listViewStitch.TabIndex = 0;
            this.listViewStitch.UseCompatibleStateImageBehavior = false;
            this.listViewStitch.View = System.Windows.Forms.View.Details;
            this.listViewStitch.SelectedIndexChanged += new System.EventHandler(this.listViewStitch_SelectedIndexChanged);
            this.listViewStitch.DoubleClick += new System.EventHandler(this.listViewStitch_DoubleClick);
            // 
            // columns
            // 
            this.colIndex.Text = "No.";
            this.colIndex.Width = 44;
            this.colColor.Text = "Color";
            this.colColor.Width = 60;
            this.colBrand.Text = "Brand";
            this.colBrand.Width = 120;
            this.colName.Text = "Name";
            this.colName.Width = 130;
            this.colNo.Text = "Color No.";
            this.colNo.Width = 90;
            this.colStitches.Text = "Stitches";
            this.colStitches.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.colStitches.Width = 80;
            // 
            // btnSetThread
            // 
            this.btnSetThread.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnSetThread.Location = new System.Drawing.Point(8, 376);
            this.btnSetThread.Name = "btnSetThread";
            this.btnSetThread.Size = new System.Drawing.Size(120, 32);
            this.btnSetThread.TabIndex = 1;
            this.btnSetThread.Text = "Set Thread";
            this.btnSetThread.UseVisualStyleBackColor = true;
            this.btnSetThread.Click += new System.EventHandler(this.btnSetThread_Click);
            // 
            // btnOK
            // 
            this.btnOK.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnOK.Location = new System.Drawing.Point(396, 376);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(80, 32);
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnCancel.Location = new System.Drawing.Point(488, 376);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(80, 32);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // frmSetStitchThread
            // 
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(576, 418);
            this.Controls.Add(this.GroupBox_StitchBlock);
            this.Controls.Add(this.btnSetThread);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmSetStitchThread";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Set Stitches Thread";
            this.GroupBox_StitchBlock.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
