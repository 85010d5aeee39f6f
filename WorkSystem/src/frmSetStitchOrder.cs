/*
 * Lets the user rearrange the stitch blocks in a working copy of their order before committing it.
 * Each change of selection or of the Zoom Size box goes through UpdateSelection, which passes the
 * IDs of the selected blocks to the work area and, when zooming is on, the area around them. Moves
 * and Re-Group rewrite the working list and rebuild the rows with FillList, which restores the
 * selection and calls UpdateSelection again. Only OK hands the list to the work area; Cancel
 * closes and discards it.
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
    /// Changes the stitching order of the stitch blocks. The blocks selected in the list are
    /// marked in the work area (and, with "Zoom Size", zoomed to); Top/Up/Down/Bottom move them,
    /// Re-Group brings blocks of the same thread together in the order their threads first
    /// appear. OK hands the new order to the work area.
    /// </summary>
    public class frmSetStitchOrder : Form
    {
        /// <summary>
        /// Work area that marks the selected blocks, zooms to them and receives the final order;
        /// UpdateSelection skips its calls when this is null.
        /// </summary>
        private WorkArea WA;
        /// <summary>
        /// Working copy of the block order; row i of the list and its selected index always refer
        /// to position i here.
        /// </summary>
        private List<shapeStitch> _orderList;

        private IContainer components = null;
        private ListView listViewStitch;
        private ColumnHeader colIndex;
        private ColumnHeader colColor;
        private ColumnHeader colName;
        private ColumnHeader colPoints;
        private Button btnTop;
        private Button btnUp;
        private Button btnDown;
        private Button btnBottom;
        private Button btnReGroup;
        private CheckBox checkBox_ZoomSize;
        private Button btnOK;
        private Button btnCancel;

        public frmSetStitchOrder(List<shapeStitch> StitchList, WorkArea tWA)
        {
            InitializeComponent();
            if (Settings.curLanguage != null)
            {
                Settings.curLanguage.ApplyControls(this);
            }
            WA = tWA;
            // Copied so that moves do not touch the caller's list.
            _orderList = new List<shapeStitch>(StitchList);
            FillList(new List<int>());
        }

        /// <summary>
        /// Fills the list from _orderList and selects the rows at the given indices.
        /// </summary>
        private void FillList(List<int> selected)
        {
            listViewStitch.BeginUpdate();
            listViewStitch.Items.Clear();
            for (int i = 0; i < _orderList.Count; i++)
            {
                shapeStitch ss = _orderList[i];
                ListViewItem item = new ListViewItem((i + 1).ToString());
                // Without this the row style would cover the sub-item colour and the Color cell
                // would not show the thread.
                item.UseItemStyleForSubItems = false;
                item.SubItems.Add("").BackColor = ss.PenColor;
                // Shows the colour name, or the brand when the block has no colour name.
                item.SubItems.Add(string.IsNullOrEmpty(ss.ColorName) ? ss.BrandName : ss.ColorName);
                item.SubItems.Add(ss.GetPointCount().ToString());
                listViewStitch.Items.Add(item);
            }
            foreach (int idx in selected)
            {
                // Indices outside the rebuilt list are skipped.
                if (idx >= 0 && idx < listViewStitch.Items.Count)
                    listViewStitch.Items[idx].Selected = true;
            }
            listViewStitch.EndUpdate();
            // Called directly so the buttons and the work-area marks follow the rebuilt rows even
            // when nothing ends up selected.
            UpdateSelection();
        }

        private List<int> GetSelectedIndices()
        {
            List<int> list = new List<int>();
            foreach (int idx in listViewStitch.SelectedIndices)
                list.Add(idx);
            // MoveSelected needs ascending order: it removes from the back and uses the first
            // entry as the anchor for the new position.
            list.Sort();
            return list;
        }

        private void UpdateSelection()
        {
            List<int> selected = GetSelectedIndices();
            List<int> idList = new List<int>();
            foreach (int idx in selected)
                idList.Add(_orderList[idx].ID);

            bool bSel = selected.Count > 0;
            btnTop.Enabled = bSel;
            btnUp.Enabled = bSel;
            btnDown.Enabled = bSel;
            btnBottom.Enabled = bSel;

            if (WA == null) return;
            // An empty list is passed when nothing is selected.
            WA.SetOrderSelectedStitches(idList);

            if (checkBox_ZoomSize.Checked && bSel)
            {
                RectangleF rect = _orderList[selected[0]].PathBound;
                foreach (int idx in selected)
                    rect = RectangleF.Union(rect, _orderList[idx].PathBound);
                // A margin of a tenth keeps the blocks off the edge of the view.
                rect.Inflate(rect.Width * 0.1f + 1, rect.Height * 0.1f + 1);
                // Inflate widens every side, so a 100 by 50 union becomes 122 by 62 around the
                // same centre; the +1 gives a zero-size bound some area.
                WA.ZoomRect(rect);
            }
        }

        private void listViewStitch_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateSelection();
        }

        private void checkBox_ZoomSize_CheckedChanged(object sender, EventArgs e)
        {
            UpdateSelection();
        }

        /// <summary>
        /// Takes the selected blocks out and puts them back, in their order, at the position
        /// newStart computes from the remaining count.
        /// </summary>
        private void MoveSelected(Func<int, int, int> newStart)
        {
            List<int> selected = GetSelectedIndices();
            if (selected.Count == 0) return;

            List<shapeStitch> moving = new List<shapeStitch>();
            // Removing from the last index down keeps the lower indices valid, and inserting at 0
            // keeps the blocks in their original order.
            for (int i = selected.Count - 1; i >= 0; i--)
            {
                moving.Insert(0, _orderList[selected[i]]);
                _orderList.RemoveAt(selected[i]);
            }
            // The callback gets the first selected index and the count left after removal, and its
            // result is clamped to 0..count. For example, with rows 2 and 5 of 7 selected and Up
            // pressed, 5 rows remain and start is 1, so the two blocks become rows 1 and 2 side by
            // side.
            int start = Math.Max(0, Math.Min(_orderList.Count, newStart(selected[0], _orderList.Count)));
            _orderList.InsertRange(start, moving);

            List<int> newSel = new List<int>();
            for (int i = 0; i < moving.Count; i++)
                newSel.Add(start + i);
            FillList(newSel);
        }

        private void btnTop_Click(object sender, EventArgs e)
        {
            MoveSelected((first, count) => 0);
        }

        private void btnUp_Click(object sender, EventArgs e)
        {
            // On the first row first - 1 is -1, and the clamp keeps it at 0.
            MoveSelected((first, count) => first - 1);
        }

        private void btnDown_Click(object sender, EventArgs e)
        {
            MoveSelected((first, count) => first + 1);
        }

        private void btnBottom_Click(object sender, EventArgs e)
        {
            // The count is the end of the shortened list, so the blocks are appended.
            MoveSelected((first, count) => count);
        }

        /// <summary>
        /// Blocks sewn with the same thread colour are put one after another, threads in the
        /// order they first appear, so each thread is changed only once.
        /// </summary>
        private void btnReGroup_Click(object sender, EventArgs e)
        {
            // Colours are compared as ARGB values, so blocks whose threads share a colour are
            // grouped even if their names differ.
            List<int> colors = new List<int>();
            foreach (shapeStitch ss in _orderList)
            {
                if (!colors.Contains(ss.PenColor.ToArgb()))
                    colors.Add(ss.PenColor.ToArgb());
            }
            List<shapeStitch> newList = new List<shapeStitch>();
            foreach (int argb in colors)
            {
                // One pass per colour keeps the blocks of that colour in their current relative
                // order.
                foreach (shapeStitch ss in _orderList)
                {
                    if (ss.PenColor.ToArgb() == argb)
                        newList.Add(ss);
                }
            }
            _orderList = newList;
            FillList(new List<int>());
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // The work area gets the new order only here.
            WA.OrderStitches(_orderList);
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
        /// Builds a button with the shared font and a height of 30.
        /// </summary>
        private Button NewButton(string name, string text, int x, int y, int w, int tab)
        {
            Button btn = new Button();
            btn.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            btn.Location = new System.Drawing.Point(x, y);
            btn.Name = name;
            btn.Size = new System.Drawing.Size(w, 30);
            btn.TabIndex = tab;
            btn.Text = text;
            btn.UseVisualStyleBackColor = true;
            return btn;
        }

        /// <summary>
        /// Cancel is the form's CancelButton and has DialogResult Cancel, so it and Esc close the
        /// form without running btnOK_Click.
        /// </summary>
        private void InitializeComponent()
        {
            this.listViewStitch = new System.Windows.Forms.ListView();
            this.colIndex = new System.Windows.Forms.ColumnHeader();
            this.colColor = new System.Windows.Forms.ColumnHeader();
            this.colName = new System.Windows.Forms.ColumnHeader();
            this.colPoints = new System.Windows.Forms.ColumnHeader();
            this.btnTop = NewButton("btnTop", "Top", 380, 8, 110, 1);
            this.btnUp = NewButton("btnUp", "Up", 380, 44, 110, 2);
            this.btnDown = NewButton("btnDown", "Down", 380, 80, 110, 3);
            this.btnBottom = NewButton("btnBottom", "Bottom", 380, 116, 110, 4);
            this.btnReGroup = NewButton("btnReGroup", "Re-Group", 380, 164, 110, 5);
            this.checkBox_ZoomSize = new System.Windows.Forms.CheckBox();
            this.btnOK = NewButton("btnOK", "OK", 380, 300, 110, 7);
            this.btnCancel = NewButton("btnCancel", "Cancel", 380, 336, 110, 8);
            this.SuspendLayout();
            // 
            // listViewStitch
            // 
            this.listViewStitch.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colIndex,
            this.colColor,
            this.colName,
            this.colPoints});
            this.listViewStitch.FullRowSelect = true;
            this.listViewStitch.HideSelection = false;
            this.listViewStitch.Location = new System.Drawing.Point(8, 8);
            this.listViewStitch.Name = "listViewStitch";
            this.listViewStitch.Size = new System.Drawing.Size(360, 358);
            this.listViewStitch.TabIndex = 0;
            this.listViewStitch.UseCompatibleStateImageBehavior = false;
            this.listViewStitch.View = System.Windows.Forms.View.Details;
            this.listViewStitch.SelectedIndexChanged += new System.EventHandler(this.listViewStitch_SelectedIndexChanged);
            this.colIndex.Text = "No.";
            this.colIndex.Width = 44;
            this.colColor.Text = "Color";
            this.colColor.Width = 60;
            this.colName.Text = "Thread";
            this.colName.Width = 150;
            this.colPoints.Text = "Points";
            this.colPoints.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.colPoints.Width = 80;
            // 
            // buttons
            // 
            this.btnTop.Click += new System.EventHandler(this.btnTop_Click);
            this.btnUp.Click += new System.EventHandler(this.btnUp_Click);
            this.btnDown.Click += new System.EventHandler(this.btnDown_Click);
            this.btnBottom.Click += new System.EventHandler(this.btnBottom_Click);
            this.btnReGroup.Click += new System.EventHandler(this.btnReGroup_Click);
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            // 
            // checkBox_ZoomSize
            // 
            this.checkBox_ZoomSize.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.checkBox_ZoomSize.Location = new System.Drawing.Point(380, 206);
            this.checkBox_ZoomSize.Name = "checkBox_ZoomSize";
            this.checkBox_ZoomSize.Size = new System.Drawing.Size(120, 24);
            this.checkBox_ZoomSize.TabIndex = 6;
            this.checkBox_ZoomSize.Text = "Zoom Size";
            this.checkBox_ZoomSize.UseVisualStyleBackColor = true;
            this.checkBox_ZoomSize.CheckedChanged += new System.EventHandler(this.checkBox_ZoomSize_CheckedChanged);
            // 
            // frmSetStitchOrder
            // 
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(500, 376);
            this.Controls.Add(this.listViewStitch);
            this.Controls.Add(this.btnTop);
            this.Controls.Add(this.btnUp);
            this.Controls.Add(this.btnDown);
            this.Controls.Add(this.btnBottom);
            this.Controls.Add(this.btnReGroup);
            this.Controls.Add(this.checkBox_ZoomSize);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmSetStitchOrder";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Set Stitches Order";
            this.ResumeLayout(false);
        }

        #endregion
    }
}
