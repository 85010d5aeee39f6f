using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CommonLib
{
	public partial class frmThreadList : Form
	{
		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.dgvColor = new DataGridView();
			this.panelColor = new Panel();
			this.btnUserThread = new Button();
			this.txtColorNo = new TextBox();
			this.lblNo = new Label();
			this.btnFind = new Button();
			this.cboBrandList = new ComboBox();
			this.label_BrandList = new Label();
			this.lblRGBValue = new Label();
			this.btnOK = new Button();
			this.btnCancel = new Button();
			this.Column_ColorIdx = new DataGridViewTextBoxColumn();
			this.Column_ColorValue = new DataGridViewTextBoxColumn();
			this.Column_ColorName = new DataGridViewTextBoxColumn();
			this.Column_BrandName = new DataGridViewTextBoxColumn();
			this.Column_ColorNo = new DataGridViewTextBoxColumn();
			((ISupportInitialize)this.dgvColor).BeginInit();
			this.panelColor.SuspendLayout();
			base.SuspendLayout();
			this.dgvColor.AllowUserToAddRows = false;
			this.dgvColor.AllowUserToDeleteRows = false;
			this.dgvColor.AllowUserToResizeRows = false;
			this.dgvColor.BackgroundColor = System.Drawing.Color.White;
			this.dgvColor.BorderStyle = BorderStyle.Fixed3D;
			this.dgvColor.CellBorderStyle = DataGridViewCellBorderStyle.Raised;
			this.dgvColor.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dgvColor.Columns.AddRange(new DataGridViewColumn[]
			{
				this.Column_ColorIdx,
				this.Column_ColorValue,
				this.Column_ColorName,
				this.Column_BrandName,
				this.Column_ColorNo
			});
			this.dgvColor.Location = new Point(13, 55);
			this.dgvColor.Margin = new Padding(2);
			this.dgvColor.MultiSelect = false;
			this.dgvColor.Name = "dgvColor";
			this.dgvColor.ReadOnly = true;
			this.dgvColor.RowHeadersVisible = false;
			this.dgvColor.RowTemplate.Height = 24;
			this.dgvColor.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			this.dgvColor.Size = new Size(374, 360);
			this.dgvColor.StandardTab = true;
			this.dgvColor.TabIndex = 1;
			this.dgvColor.CellMouseDoubleClick += this.dgvColor_CellMouseDoubleClick;
			this.dgvColor.SelectionChanged += this.dgvColor_SelectionChanged;
			this.panelColor.BackColor = System.Drawing.Color.FromArgb(byte.MaxValue, byte.MaxValue, 192);
			this.panelColor.BorderStyle = BorderStyle.FixedSingle;
			this.panelColor.Controls.Add(this.btnUserThread);
			this.panelColor.Controls.Add(this.txtColorNo);
			this.panelColor.Controls.Add(this.lblNo);
			this.panelColor.Controls.Add(this.btnFind);
			this.panelColor.Controls.Add(this.cboBrandList);
			this.panelColor.Controls.Add(this.label_BrandList);
			this.panelColor.Controls.Add(this.lblRGBValue);
			this.panelColor.Controls.Add(this.dgvColor);
			this.panelColor.Location = new Point(9, 10);
			this.panelColor.Margin = new Padding(2);
			this.panelColor.Name = "panelColor";
			this.panelColor.Size = new Size(404, 465);
			this.panelColor.TabIndex = 7;
			this.btnUserThread.Font = new Font("Arial Unicode MS", 9f);
			this.btnUserThread.Location = new Point(294, 6);
			this.btnUserThread.Margin = new Padding(2);
			this.btnUserThread.Name = "btnUserThread";
			this.btnUserThread.Size = new Size(93, 37);
			this.btnUserThread.TabIndex = 12;
			this.btnUserThread.Text = "User Thread";
			this.btnUserThread.UseVisualStyleBackColor = true;
			this.btnUserThread.Click += this.btnUserThread_Click;
			this.txtColorNo.Font = new Font("Arial Unicode MS", 9f);
			this.txtColorNo.Location = new Point(173, 438);
			this.txtColorNo.Margin = new Padding(2);
			this.txtColorNo.Name = "txtColorNo";
			this.txtColorNo.Size = new Size(72, 24);
			this.txtColorNo.TabIndex = 11;
			this.lblNo.AutoSize = true;
			this.lblNo.Font = new Font("Arial Unicode MS", 9f);
			this.lblNo.Location = new Point(170, 422);
			this.lblNo.Name = "lblNo";
			this.lblNo.Size = new Size(30, 16);
			this.lblNo.TabIndex = 10;
			this.lblNo.Text = "No :";
			this.btnFind.Location = new Point(310, 422);
			this.btnFind.Margin = new Padding(2);
			this.btnFind.Name = "btnFind";
			this.btnFind.Size = new Size(78, 34);
			this.btnFind.TabIndex = 9;
			this.btnFind.Text = "Find";
			this.btnFind.UseVisualStyleBackColor = true;
			this.btnFind.Click += this.btnFind_Click;
			this.cboBrandList.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cboBrandList.Font = new Font("Arial Unicode MS", 9f);
			this.cboBrandList.FormattingEnabled = true;
			this.cboBrandList.Location = new Point(13, 22);
			this.cboBrandList.Margin = new Padding(2);
			this.cboBrandList.Name = "cboBrandList";
			this.cboBrandList.Size = new Size(187, 24);
			this.cboBrandList.TabIndex = 0;
			this.cboBrandList.SelectedIndexChanged += this.cboBrandList_SelectedIndexChanged;
			this.label_BrandList.AutoSize = true;
			this.label_BrandList.Font = new Font("Arial Unicode MS", 9f);
			this.label_BrandList.Location = new Point(10, 6);
			this.label_BrandList.Margin = new Padding(2, 0, 2, 0);
			this.label_BrandList.Name = "label_BrandList";
			this.label_BrandList.Size = new Size(75, 16);
			this.label_BrandList.TabIndex = 3;
			this.label_BrandList.Text = "Brand List：";
			this.lblRGBValue.AutoSize = true;
			this.lblRGBValue.BackColor = System.Drawing.Color.Transparent;
			this.lblRGBValue.Font = new Font("Arial Unicode MS", 9f);
			this.lblRGBValue.Location = new Point(11, 435);
			this.lblRGBValue.Margin = new Padding(2, 0, 2, 0);
			this.lblRGBValue.Name = "lblRGBValue";
			this.lblRGBValue.Size = new Size(118, 16);
			this.lblRGBValue.TabIndex = 1;
			this.lblRGBValue.Text = "RGB : 255, 255, 255";
			this.btnOK.Location = new Point(71, 481);
			this.btnOK.Margin = new Padding(2);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new Size(76, 45);
			this.btnOK.TabIndex = 4;
			this.btnOK.Text = "OK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += this.btnOK_Click;
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Location = new Point(276, 481);
			this.btnCancel.Margin = new Padding(2);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new Size(76, 45);
			this.btnCancel.TabIndex = 5;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.Column_ColorIdx.HeaderText = "Index";
			this.Column_ColorIdx.Name = "Column_ColorIdx";
			this.Column_ColorIdx.ReadOnly = true;
			this.Column_ColorIdx.Width = 60;
			this.Column_ColorValue.HeaderText = "Color";
			this.Column_ColorValue.Name = "Column_ColorValue";
			this.Column_ColorValue.ReadOnly = true;
			this.Column_ColorValue.SortMode = DataGridViewColumnSortMode.NotSortable;
			this.Column_ColorValue.Width = 40;
			this.Column_ColorName.HeaderText = "Name";
			this.Column_ColorName.Name = "Column_ColorName";
			this.Column_ColorName.ReadOnly = true;
			this.Column_ColorName.Width = 160;
			this.Column_BrandName.HeaderText = "Brand";
			this.Column_BrandName.Name = "Column_BrandName";
			this.Column_BrandName.ReadOnly = true;
			this.Column_BrandName.Visible = false;
			this.Column_BrandName.Width = 60;
			this.Column_ColorNo.HeaderText = "No";
			this.Column_ColorNo.Name = "Column_ColorNo";
			this.Column_ColorNo.ReadOnly = true;
			this.Column_ColorNo.Width = 65;
			base.AutoScaleDimensions = new SizeF(96f, 96f);
			base.AutoScaleMode = AutoScaleMode.Dpi;
			base.CancelButton = this.btnCancel;
			base.ClientSize = new Size(426, 534);
			base.Controls.Add(this.btnCancel);
			base.Controls.Add(this.btnOK);
			base.Controls.Add(this.panelColor);
			base.Font = new Font("Arial Unicode MS", 9f);
			base.FormBorderStyle = FormBorderStyle.FixedDialog;
			base.Margin = new Padding(2);
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.Name = "frmThreadList";
			base.ShowInTaskbar = false;
			base.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Thread List";
			base.Load += this.frmThreadList_Load;
			((ISupportInitialize)this.dgvColor).EndInit();
			this.panelColor.ResumeLayout(false);
			this.panelColor.PerformLayout();
			base.ResumeLayout(false);
		}

		private IContainer components;

		private DataGridView dgvColor;

		private Panel panelColor;

		private Label lblRGBValue;

		private Button btnOK;

		private Button btnCancel;

		private Label label_BrandList;

		private ComboBox cboBrandList;

		private TextBox txtColorNo;

		private Label lblNo;

		private Button btnFind;

		private Button btnUserThread;

		private DataGridViewTextBoxColumn Column_ColorIdx;

		private DataGridViewTextBoxColumn Column_ColorValue;

		private DataGridViewTextBoxColumn Column_ColorName;

		private DataGridViewTextBoxColumn Column_BrandName;

		private DataGridViewTextBoxColumn Column_ColorNo;
	}
}
