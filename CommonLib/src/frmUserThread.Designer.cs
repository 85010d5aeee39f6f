namespace CommonLib
{
	partial class frmUserThread
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose( bool disposing )
		{
			if( disposing && ( components != null ) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( frmUserThread ) );
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle7 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle8 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle9 = new System.Windows.Forms.DataGridViewCellStyle();
			this.groupBox_UserThread = new System.Windows.Forms.GroupBox();
			this.btnDeleteUser = new System.Windows.Forms.Button();
			this.btnNewUser = new System.Windows.Forms.Button();
			this.lblUserRGB = new System.Windows.Forms.Label();
			this.btnOrderForward = new System.Windows.Forms.Button();
			this.btnOrderBackward = new System.Windows.Forms.Button();
			this.btnDeleteColor = new System.Windows.Forms.Button();
			this.btnEditColor = new System.Windows.Forms.Button();
			this.btnNewColor = new System.Windows.Forms.Button();
			this.label_UserThreadList = new System.Windows.Forms.Label();
			this.dgvUserColor = new System.Windows.Forms.DataGridView();
			this.cboUserList = new System.Windows.Forms.ComboBox();
			this.groupBox_BrandThread = new System.Windows.Forms.GroupBox();
			this.lblBrandRGB = new System.Windows.Forms.Label();
			this.cboBrandList = new System.Windows.Forms.ComboBox();
			this.label_BrandList = new System.Windows.Forms.Label();
			this.dgvBrandColor = new System.Windows.Forms.DataGridView();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnImport = new System.Windows.Forms.Button();
			this.Column_User_ColorIdx = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.Column_User_ColorValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.Column_User_BrandName = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.Column_User_ColorName = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.Column_User_ColorNo = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.Column_Brand_ColorIdx = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.Column_Brand_ColorValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.Column_Brand_ColorName = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.Column_Brand_ColorNo = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.groupBox_UserThread.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dgvUserColor)).BeginInit();
			this.groupBox_BrandThread.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dgvBrandColor)).BeginInit();
			this.SuspendLayout();
			// 
			// groupBox_UserThread
			// 
			this.groupBox_UserThread.Controls.Add( this.btnDeleteUser );
			this.groupBox_UserThread.Controls.Add( this.btnNewUser );
			this.groupBox_UserThread.Controls.Add( this.lblUserRGB );
			this.groupBox_UserThread.Controls.Add( this.btnOrderForward );
			this.groupBox_UserThread.Controls.Add( this.btnOrderBackward );
			this.groupBox_UserThread.Controls.Add( this.btnDeleteColor );
			this.groupBox_UserThread.Controls.Add( this.btnEditColor );
			this.groupBox_UserThread.Controls.Add( this.btnNewColor );
			this.groupBox_UserThread.Controls.Add( this.label_UserThreadList );
			this.groupBox_UserThread.Controls.Add( this.dgvUserColor );
			this.groupBox_UserThread.Controls.Add( this.cboUserList );
			this.groupBox_UserThread.Font = new System.Drawing.Font( "Arial Unicode MS", 9F );
			this.groupBox_UserThread.ForeColor = System.Drawing.Color.Gray;
			this.groupBox_UserThread.Location = new System.Drawing.Point( 14, 16 );
			this.groupBox_UserThread.Margin = new System.Windows.Forms.Padding( 3, 4, 3, 4 );
			this.groupBox_UserThread.Name = "groupBox_UserThread";
			this.groupBox_UserThread.Padding = new System.Windows.Forms.Padding( 3, 4, 3, 4 );
			this.groupBox_UserThread.Size = new System.Drawing.Size( 507, 708 );
			this.groupBox_UserThread.TabIndex = 0;
			this.groupBox_UserThread.TabStop = false;
			this.groupBox_UserThread.Text = "User Thread";
			// 
			// btnDeleteUser
			// 
			this.btnDeleteUser.Font = new System.Drawing.Font( "Arial Unicode MS", 9F );
			this.btnDeleteUser.ForeColor = System.Drawing.SystemColors.ControlText;
			this.btnDeleteUser.Location = new System.Drawing.Point( 42, 20 );
			this.btnDeleteUser.Margin = new System.Windows.Forms.Padding( 2, 3, 2, 3 );
			this.btnDeleteUser.Name = "btnDeleteUser";
			this.btnDeleteUser.Size = new System.Drawing.Size( 224, 51 );
			this.btnDeleteUser.TabIndex = 26;
			this.btnDeleteUser.Text = "Delete User Thread";
			this.btnDeleteUser.UseVisualStyleBackColor = true;
			this.btnDeleteUser.Click += new System.EventHandler( this.btnDeleteUser_Click );
			// 
			// btnNewUser
			// 
			this.btnNewUser.Font = new System.Drawing.Font( "Arial Unicode MS", 9F );
			this.btnNewUser.ForeColor = System.Drawing.SystemColors.ControlText;
			this.btnNewUser.Location = new System.Drawing.Point( 271, 20 );
			this.btnNewUser.Margin = new System.Windows.Forms.Padding( 2, 3, 2, 3 );
			this.btnNewUser.Name = "btnNewUser";
			this.btnNewUser.Size = new System.Drawing.Size( 220, 51 );
			this.btnNewUser.TabIndex = 25;
			this.btnNewUser.Text = "New User Thread";
			this.btnNewUser.UseVisualStyleBackColor = true;
			this.btnNewUser.Click += new System.EventHandler( this.btnNewUser_Click );
			// 
			// lblUserRGB
			// 
			this.lblUserRGB.AutoSize = true;
			this.lblUserRGB.BackColor = System.Drawing.Color.Transparent;
			this.lblUserRGB.Font = new System.Drawing.Font( "Arial Unicode MS", 9F );
			this.lblUserRGB.ForeColor = System.Drawing.SystemColors.WindowText;
			this.lblUserRGB.Location = new System.Drawing.Point( 47, 601 );
			this.lblUserRGB.Margin = new System.Windows.Forms.Padding( 2, 0, 2, 0 );
			this.lblUserRGB.Name = "lblUserRGB";
			this.lblUserRGB.Size = new System.Drawing.Size( 118, 16 );
			this.lblUserRGB.TabIndex = 24;
			this.lblUserRGB.Text = "RGB : 255, 255, 255";
			// 
			// btnOrderForward
			// 
			this.btnOrderForward.Enabled = false;
			this.btnOrderForward.Image = ((System.Drawing.Image)(resources.GetObject( "btnOrderForward.Image" )));
			this.btnOrderForward.Location = new System.Drawing.Point( 6, 236 );
			this.btnOrderForward.Margin = new System.Windows.Forms.Padding( 2, 3, 2, 3 );
			this.btnOrderForward.Name = "btnOrderForward";
			this.btnOrderForward.Size = new System.Drawing.Size( 30, 69 );
			this.btnOrderForward.TabIndex = 22;
			this.btnOrderForward.UseVisualStyleBackColor = true;
			this.btnOrderForward.Click += new System.EventHandler( this.btnOrderForward_Click );
			// 
			// btnOrderBackward
			// 
			this.btnOrderBackward.Enabled = false;
			this.btnOrderBackward.Image = ((System.Drawing.Image)(resources.GetObject( "btnOrderBackward.Image" )));
			this.btnOrderBackward.Location = new System.Drawing.Point( 6, 352 );
			this.btnOrderBackward.Margin = new System.Windows.Forms.Padding( 2, 3, 2, 3 );
			this.btnOrderBackward.Name = "btnOrderBackward";
			this.btnOrderBackward.Size = new System.Drawing.Size( 30, 69 );
			this.btnOrderBackward.TabIndex = 23;
			this.btnOrderBackward.UseVisualStyleBackColor = true;
			this.btnOrderBackward.Click += new System.EventHandler( this.btnOrderBackward_Click );
			// 
			// btnDeleteColor
			// 
			this.btnDeleteColor.Enabled = false;
			this.btnDeleteColor.Font = new System.Drawing.Font( "Arial Unicode MS", 9F );
			this.btnDeleteColor.ForeColor = System.Drawing.SystemColors.ControlText;
			this.btnDeleteColor.Location = new System.Drawing.Point( 42, 639 );
			this.btnDeleteColor.Margin = new System.Windows.Forms.Padding( 2, 3, 2, 3 );
			this.btnDeleteColor.Name = "btnDeleteColor";
			this.btnDeleteColor.Size = new System.Drawing.Size( 104, 49 );
			this.btnDeleteColor.TabIndex = 10;
			this.btnDeleteColor.Text = "Delete Color";
			this.btnDeleteColor.UseVisualStyleBackColor = true;
			this.btnDeleteColor.Click += new System.EventHandler( this.btnDeleteColor_Click );
			// 
			// btnEditColor
			// 
			this.btnEditColor.Enabled = false;
			this.btnEditColor.Font = new System.Drawing.Font( "Arial Unicode MS", 9F );
			this.btnEditColor.ForeColor = System.Drawing.SystemColors.ControlText;
			this.btnEditColor.Location = new System.Drawing.Point( 215, 639 );
			this.btnEditColor.Margin = new System.Windows.Forms.Padding( 2, 3, 2, 3 );
			this.btnEditColor.Name = "btnEditColor";
			this.btnEditColor.Size = new System.Drawing.Size( 104, 49 );
			this.btnEditColor.TabIndex = 9;
			this.btnEditColor.Text = "Edit Color";
			this.btnEditColor.UseVisualStyleBackColor = true;
			this.btnEditColor.Click += new System.EventHandler( this.btnEditColor_Click );
			// 
			// btnNewColor
			// 
			this.btnNewColor.Font = new System.Drawing.Font( "Arial Unicode MS", 9F );
			this.btnNewColor.ForeColor = System.Drawing.SystemColors.ControlText;
			this.btnNewColor.Location = new System.Drawing.Point( 387, 639 );
			this.btnNewColor.Margin = new System.Windows.Forms.Padding( 2, 3, 2, 3 );
			this.btnNewColor.Name = "btnNewColor";
			this.btnNewColor.Size = new System.Drawing.Size( 104, 49 );
			this.btnNewColor.TabIndex = 8;
			this.btnNewColor.Text = "New Color";
			this.btnNewColor.UseVisualStyleBackColor = true;
			this.btnNewColor.Click += new System.EventHandler( this.btnNewColor_Click );
			// 
			// label_UserThreadList
			// 
			this.label_UserThreadList.Font = new System.Drawing.Font( "Arial Unicode MS", 9F );
			this.label_UserThreadList.ForeColor = System.Drawing.Color.Black;
			this.label_UserThreadList.Location = new System.Drawing.Point( 38, 73 );
			this.label_UserThreadList.Margin = new System.Windows.Forms.Padding( 2, 0, 2, 0 );
			this.label_UserThreadList.Name = "label_UserThreadList";
			this.label_UserThreadList.Size = new System.Drawing.Size( 453, 19 );
			this.label_UserThreadList.TabIndex = 5;
			this.label_UserThreadList.Text = "User Thread List：";
			this.label_UserThreadList.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// dgvUserColor
			// 
			this.dgvUserColor.AllowUserToAddRows = false;
			this.dgvUserColor.AllowUserToDeleteRows = false;
			this.dgvUserColor.AllowUserToResizeRows = false;
			this.dgvUserColor.BackgroundColor = System.Drawing.Color.White;
			this.dgvUserColor.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.dgvUserColor.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.Raised;
			dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
			dataGridViewCellStyle1.Font = new System.Drawing.Font( "Arial Unicode MS", 9F );
			dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
			dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
			this.dgvUserColor.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
			this.dgvUserColor.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dgvUserColor.Columns.AddRange( new System.Windows.Forms.DataGridViewColumn[] {
            this.Column_User_ColorIdx,
            this.Column_User_ColorValue,
            this.Column_User_BrandName,
            this.Column_User_ColorName,
            this.Column_User_ColorNo} );
			dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
			dataGridViewCellStyle2.Font = new System.Drawing.Font( "Arial Unicode MS", 9F );
			dataGridViewCellStyle2.ForeColor = System.Drawing.Color.Gray;
			dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
			this.dgvUserColor.DefaultCellStyle = dataGridViewCellStyle2;
			this.dgvUserColor.Location = new System.Drawing.Point( 42, 129 );
			this.dgvUserColor.Margin = new System.Windows.Forms.Padding( 2, 3, 2, 3 );
			this.dgvUserColor.MultiSelect = false;
			this.dgvUserColor.Name = "dgvUserColor";
			this.dgvUserColor.ReadOnly = true;
			this.dgvUserColor.RowHeadersVisible = false;
			this.dgvUserColor.RowTemplate.Height = 24;
			this.dgvUserColor.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.dgvUserColor.Size = new System.Drawing.Size( 449, 459 );
			this.dgvUserColor.StandardTab = true;
			this.dgvUserColor.TabIndex = 2;
			this.dgvUserColor.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler( this.dgvUserColor_CellDoubleClick );
			this.dgvUserColor.SelectionChanged += new System.EventHandler( this.dgvUserColor_SelectionChanged );
			// 
			// cboUserList
			// 
			this.cboUserList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboUserList.Font = new System.Drawing.Font( "Arial Unicode MS", 9F );
			this.cboUserList.FormattingEnabled = true;
			this.cboUserList.Location = new System.Drawing.Point( 42, 95 );
			this.cboUserList.Margin = new System.Windows.Forms.Padding( 2, 3, 2, 3 );
			this.cboUserList.Name = "cboUserList";
			this.cboUserList.Size = new System.Drawing.Size( 262, 24 );
			this.cboUserList.TabIndex = 4;
			this.cboUserList.SelectedIndexChanged += new System.EventHandler( this.cboUserList_SelectedIndexChanged );
			// 
			// groupBox_BrandThread
			// 
			this.groupBox_BrandThread.Controls.Add( this.lblBrandRGB );
			this.groupBox_BrandThread.Controls.Add( this.cboBrandList );
			this.groupBox_BrandThread.Controls.Add( this.label_BrandList );
			this.groupBox_BrandThread.Controls.Add( this.dgvBrandColor );
			this.groupBox_BrandThread.Font = new System.Drawing.Font( "Arial Unicode MS", 9F );
			this.groupBox_BrandThread.ForeColor = System.Drawing.Color.Gray;
			this.groupBox_BrandThread.Location = new System.Drawing.Point( 581, 16 );
			this.groupBox_BrandThread.Margin = new System.Windows.Forms.Padding( 3, 4, 3, 4 );
			this.groupBox_BrandThread.Name = "groupBox_BrandThread";
			this.groupBox_BrandThread.Padding = new System.Windows.Forms.Padding( 3, 4, 3, 4 );
			this.groupBox_BrandThread.Size = new System.Drawing.Size( 381, 633 );
			this.groupBox_BrandThread.TabIndex = 1;
			this.groupBox_BrandThread.TabStop = false;
			this.groupBox_BrandThread.Text = "Brand Thread";
			// 
			// lblBrandRGB
			// 
			this.lblBrandRGB.AutoSize = true;
			this.lblBrandRGB.BackColor = System.Drawing.Color.Transparent;
			this.lblBrandRGB.Font = new System.Drawing.Font( "Arial Unicode MS", 9F );
			this.lblBrandRGB.ForeColor = System.Drawing.SystemColors.WindowText;
			this.lblBrandRGB.Location = new System.Drawing.Point( 19, 601 );
			this.lblBrandRGB.Margin = new System.Windows.Forms.Padding( 2, 0, 2, 0 );
			this.lblBrandRGB.Name = "lblBrandRGB";
			this.lblBrandRGB.Size = new System.Drawing.Size( 118, 16 );
			this.lblBrandRGB.TabIndex = 6;
			this.lblBrandRGB.Text = "RGB : 255, 255, 255";
			// 
			// cboBrandList
			// 
			this.cboBrandList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboBrandList.Font = new System.Drawing.Font( "Arial Unicode MS", 9F );
			this.cboBrandList.FormattingEnabled = true;
			this.cboBrandList.Location = new System.Drawing.Point( 14, 45 );
			this.cboBrandList.Margin = new System.Windows.Forms.Padding( 2, 3, 2, 3 );
			this.cboBrandList.Name = "cboBrandList";
			this.cboBrandList.Size = new System.Drawing.Size( 247, 24 );
			this.cboBrandList.TabIndex = 4;
			this.cboBrandList.SelectedIndexChanged += new System.EventHandler( this.cboBrandList_SelectedIndexChanged );
			// 
			// label_BrandList
			// 
			this.label_BrandList.AutoSize = true;
			this.label_BrandList.Font = new System.Drawing.Font( "Arial Unicode MS", 9F );
			this.label_BrandList.ForeColor = System.Drawing.SystemColors.ControlText;
			this.label_BrandList.Location = new System.Drawing.Point( 10, 24 );
			this.label_BrandList.Margin = new System.Windows.Forms.Padding( 2, 0, 2, 0 );
			this.label_BrandList.Name = "label_BrandList";
			this.label_BrandList.Size = new System.Drawing.Size( 78, 16 );
			this.label_BrandList.TabIndex = 5;
			this.label_BrandList.Text = "Brand  List：";
			// 
			// dgvBrandColor
			// 
			this.dgvBrandColor.AllowUserToAddRows = false;
			this.dgvBrandColor.AllowUserToDeleteRows = false;
			this.dgvBrandColor.AllowUserToResizeRows = false;
			this.dgvBrandColor.BackgroundColor = System.Drawing.Color.White;
			this.dgvBrandColor.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.dgvBrandColor.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.Raised;
			dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Control;
			dataGridViewCellStyle3.Font = new System.Drawing.Font( "Arial Unicode MS", 9F );
			dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.WindowText;
			dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
			this.dgvBrandColor.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle3;
			this.dgvBrandColor.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dgvBrandColor.Columns.AddRange( new System.Windows.Forms.DataGridViewColumn[] {
            this.Column_Brand_ColorIdx,
            this.Column_Brand_ColorValue,
            this.Column_Brand_ColorName,
            this.Column_Brand_ColorNo} );
			dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle4.BackColor = System.Drawing.SystemColors.Window;
			dataGridViewCellStyle4.Font = new System.Drawing.Font( "Arial Unicode MS", 9F );
			dataGridViewCellStyle4.ForeColor = System.Drawing.Color.Gray;
			dataGridViewCellStyle4.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle4.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle4.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
			this.dgvBrandColor.DefaultCellStyle = dataGridViewCellStyle4;
			this.dgvBrandColor.Location = new System.Drawing.Point( 14, 80 );
			this.dgvBrandColor.Margin = new System.Windows.Forms.Padding( 2, 3, 2, 3 );
			this.dgvBrandColor.MultiSelect = false;
			this.dgvBrandColor.Name = "dgvBrandColor";
			this.dgvBrandColor.ReadOnly = true;
			this.dgvBrandColor.RowHeadersVisible = false;
			this.dgvBrandColor.RowTemplate.Height = 24;
			this.dgvBrandColor.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.dgvBrandColor.Size = new System.Drawing.Size( 348, 508 );
			this.dgvBrandColor.StandardTab = true;
			this.dgvBrandColor.TabIndex = 2;
			this.dgvBrandColor.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler( this.dgvBrandColor_CellDoubleClick );
			this.dgvBrandColor.SelectionChanged += new System.EventHandler( this.dgvBrandColor_SelectionChanged );
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Font = new System.Drawing.Font( "Arial Unicode MS", 9F );
			this.btnCancel.Location = new System.Drawing.Point( 819, 663 );
			this.btnCancel.Margin = new System.Windows.Forms.Padding( 2, 3, 2, 3 );
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size( 96, 61 );
			this.btnCancel.TabIndex = 7;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			// 
			// btnOK
			// 
			this.btnOK.Font = new System.Drawing.Font( "Arial Unicode MS", 9F );
			this.btnOK.Location = new System.Drawing.Point( 638, 663 );
			this.btnOK.Margin = new System.Windows.Forms.Padding( 2, 3, 2, 3 );
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size( 96, 61 );
			this.btnOK.TabIndex = 6;
			this.btnOK.Text = "OK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler( this.btnOK_Click );
			// 
			// btnImport
			// 
			this.btnImport.Font = new System.Drawing.Font( "Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( (byte)( 0 ) ) );
			this.btnImport.ForeColor = System.Drawing.SystemColors.ControlText;
			this.btnImport.Image = ((System.Drawing.Image)(resources.GetObject( "btnImport.Image" )));
			this.btnImport.Location = new System.Drawing.Point( 528, 305 );
			this.btnImport.Margin = new System.Windows.Forms.Padding( 2, 3, 2, 3 );
			this.btnImport.Name = "btnImport";
			this.btnImport.Size = new System.Drawing.Size( 45, 64 );
			this.btnImport.TabIndex = 9;
			this.btnImport.UseVisualStyleBackColor = true;
			this.btnImport.Click += new System.EventHandler( this.btnImport_Click );
			// 
			// Column_User_ColorIdx
			// 
			dataGridViewCellStyle5.ForeColor = System.Drawing.Color.Black;
			this.Column_User_ColorIdx.DefaultCellStyle = dataGridViewCellStyle5;
			this.Column_User_ColorIdx.HeaderText = "Index";
			this.Column_User_ColorIdx.Name = "Column_User_ColorIdx";
			this.Column_User_ColorIdx.ReadOnly = true;
			this.Column_User_ColorIdx.Width = 60;
			// 
			// Column_User_ColorValue
			// 
			dataGridViewCellStyle6.ForeColor = System.Drawing.Color.Black;
			this.Column_User_ColorValue.DefaultCellStyle = dataGridViewCellStyle6;
			this.Column_User_ColorValue.HeaderText = "Color";
			this.Column_User_ColorValue.Name = "Column_User_ColorValue";
			this.Column_User_ColorValue.ReadOnly = true;
			this.Column_User_ColorValue.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			this.Column_User_ColorValue.Width = 44;
			// 
			// Column_User_BrandName
			// 
			dataGridViewCellStyle7.ForeColor = System.Drawing.Color.Black;
			this.Column_User_BrandName.DefaultCellStyle = dataGridViewCellStyle7;
			this.Column_User_BrandName.HeaderText = "Brand";
			this.Column_User_BrandName.Name = "Column_User_BrandName";
			this.Column_User_BrandName.ReadOnly = true;
			// 
			// Column_User_ColorName
			// 
			dataGridViewCellStyle8.ForeColor = System.Drawing.Color.Black;
			this.Column_User_ColorName.DefaultCellStyle = dataGridViewCellStyle8;
			this.Column_User_ColorName.HeaderText = "Name";
			this.Column_User_ColorName.Name = "Column_User_ColorName";
			this.Column_User_ColorName.ReadOnly = true;
			this.Column_User_ColorName.Width = 140;
			// 
			// Column_User_ColorNo
			// 
			dataGridViewCellStyle9.ForeColor = System.Drawing.Color.Black;
			this.Column_User_ColorNo.DefaultCellStyle = dataGridViewCellStyle9;
			this.Column_User_ColorNo.HeaderText = "No";
			this.Column_User_ColorNo.Name = "Column_User_ColorNo";
			this.Column_User_ColorNo.ReadOnly = true;
			this.Column_User_ColorNo.Width = 50;
			// 
			// Column_Brand_ColorIdx
			// 
			this.Column_Brand_ColorIdx.DataPropertyName = "ColorIdx";
			this.Column_Brand_ColorIdx.HeaderText = "Index";
			this.Column_Brand_ColorIdx.Name = "Column_Brand_ColorIdx";
			this.Column_Brand_ColorIdx.ReadOnly = true;
			this.Column_Brand_ColorIdx.Width = 63;
			// 
			// Column_Brand_ColorValue
			// 
			this.Column_Brand_ColorValue.HeaderText = "Color";
			this.Column_Brand_ColorValue.Name = "Column_Brand_ColorValue";
			this.Column_Brand_ColorValue.ReadOnly = true;
			this.Column_Brand_ColorValue.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			this.Column_Brand_ColorValue.Width = 50;
			// 
			// Column_Brand_ColorName
			// 
			this.Column_Brand_ColorName.HeaderText = "ColorName";
			this.Column_Brand_ColorName.Name = "Column_Brand_ColorName";
			this.Column_Brand_ColorName.ReadOnly = true;
			this.Column_Brand_ColorName.Width = 140;
			// 
			// Column_Brand_ColorNo
			// 
			this.Column_Brand_ColorNo.HeaderText = "No";
			this.Column_Brand_ColorNo.Name = "Column_Brand_ColorNo";
			this.Column_Brand_ColorNo.ReadOnly = true;
			this.Column_Brand_ColorNo.Width = 60;
			// 
			// frmUserThread
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF( 7F, 16F );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size( 982, 739 );
			this.Controls.Add( this.btnImport );
			this.Controls.Add( this.btnCancel );
			this.Controls.Add( this.btnOK );
			this.Controls.Add( this.groupBox_BrandThread );
			this.Controls.Add( this.groupBox_UserThread );
			this.Font = new System.Drawing.Font( "Arial Unicode MS", 9F );
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Margin = new System.Windows.Forms.Padding( 3, 4, 3, 4 );
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmUserThread";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "User Thread";
			this.Load += new System.EventHandler( this.frmUserThread_Load );
			this.groupBox_UserThread.ResumeLayout( false );
			this.groupBox_UserThread.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.dgvUserColor)).EndInit();
			this.groupBox_BrandThread.ResumeLayout( false );
			this.groupBox_BrandThread.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.dgvBrandColor)).EndInit();
			this.ResumeLayout( false );

		}

		#endregion

		private System.Windows.Forms.GroupBox groupBox_UserThread;
		private System.Windows.Forms.DataGridView dgvUserColor;
		private System.Windows.Forms.GroupBox groupBox_BrandThread;
		private System.Windows.Forms.DataGridView dgvBrandColor;
		private System.Windows.Forms.ComboBox cboUserList;
		private System.Windows.Forms.Label label_UserThreadList;
		private System.Windows.Forms.ComboBox cboBrandList;
		private System.Windows.Forms.Label label_BrandList;
		private System.Windows.Forms.Button btnEditColor;
		private System.Windows.Forms.Button btnNewColor;
		private System.Windows.Forms.Button btnDeleteColor;
		private System.Windows.Forms.Button btnOrderForward;
		private System.Windows.Forms.Button btnOrderBackward;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Label lblUserRGB;
		private System.Windows.Forms.Label lblBrandRGB;
		private System.Windows.Forms.Button btnImport;
		private System.Windows.Forms.Button btnNewUser;
		private System.Windows.Forms.Button btnDeleteUser;
		private System.Windows.Forms.DataGridViewTextBoxColumn Column_User_ColorIdx;
		private System.Windows.Forms.DataGridViewTextBoxColumn Column_User_ColorValue;
		private System.Windows.Forms.DataGridViewTextBoxColumn Column_User_BrandName;
		private System.Windows.Forms.DataGridViewTextBoxColumn Column_User_ColorName;
		private System.Windows.Forms.DataGridViewTextBoxColumn Column_User_ColorNo;
		private System.Windows.Forms.DataGridViewTextBoxColumn Column_Brand_ColorIdx;
		private System.Windows.Forms.DataGridViewTextBoxColumn Column_Brand_ColorValue;
		private System.Windows.Forms.DataGridViewTextBoxColumn Column_Brand_ColorName;
		private System.Windows.Forms.DataGridViewTextBoxColumn Column_Brand_ColorNo;
	}
}
