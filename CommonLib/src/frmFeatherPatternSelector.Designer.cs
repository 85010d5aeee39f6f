namespace CommonLib
{
    partial class frmFeatherPatternSelector
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmFeatherPatternSelector));
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.btnSystemPattern = new System.Windows.Forms.Button();
            this.lvSystemFeatherPattern = new System.Windows.Forms.ListView();
            this.ImgList_Sys_Large = new System.Windows.Forms.ImageList(this.components);
            this.ImgList_Sys_Small = new System.Windows.Forms.ImageList(this.components);
            this.btnUserPattern = new System.Windows.Forms.Button();
            this.lvUserFeatherPattern = new System.Windows.Forms.ListView();
            this.ImgList_User_Large = new System.Windows.Forms.ImageList(this.components);
            this.ImgList_User_Small = new System.Windows.Forms.ImageList(this.components);
            this.btnIconSizeLarge = new System.Windows.Forms.Button();
            this.btnIconSizeSmall = new System.Windows.Forms.Button();
            this.btnIconSizeList = new System.Windows.Forms.Button();
            this.btnIconSizeTile = new System.Windows.Forms.Button();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(449, 448);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(80, 42);
            this.btnCancel.TabIndex = 9;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(351, 448);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(80, 42);
            this.btnOK.TabIndex = 8;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // splitContainer1
            // 
            this.splitContainer1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.splitContainer1.Location = new System.Drawing.Point(3, 1);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.btnSystemPattern);
            this.splitContainer1.Panel1.Controls.Add(this.lvSystemFeatherPattern);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.btnUserPattern);
            this.splitContainer1.Panel2.Controls.Add(this.lvUserFeatherPattern);
            this.splitContainer1.Size = new System.Drawing.Size(539, 441);
            this.splitContainer1.SplitterDistance = 266;
            this.splitContainer1.SplitterWidth = 3;
            this.splitContainer1.TabIndex = 10;
            // 
            // btnSystemPattern
            // 
            this.btnSystemPattern.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSystemPattern.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnSystemPattern.Location = new System.Drawing.Point(0, 0);
            this.btnSystemPattern.Name = "btnSystemPattern";
            this.btnSystemPattern.Size = new System.Drawing.Size(267, 23);
            this.btnSystemPattern.TabIndex = 3;
            this.btnSystemPattern.Text = "System Pattern";
            this.btnSystemPattern.UseVisualStyleBackColor = true;
            // 
            // lvSystemFeatherPattern
            // 
            this.lvSystemFeatherPattern.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lvSystemFeatherPattern.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lvSystemFeatherPattern.HideSelection = false;
            this.lvSystemFeatherPattern.LargeImageList = this.ImgList_Sys_Large;
            this.lvSystemFeatherPattern.Location = new System.Drawing.Point(0, 22);
            this.lvSystemFeatherPattern.MultiSelect = false;
            this.lvSystemFeatherPattern.Name = "lvSystemFeatherPattern";
            this.lvSystemFeatherPattern.Size = new System.Drawing.Size(267, 416);
            this.lvSystemFeatherPattern.SmallImageList = this.ImgList_Sys_Small;
            this.lvSystemFeatherPattern.TabIndex = 2;
            this.lvSystemFeatherPattern.TileSize = new System.Drawing.Size(90, 90);
            this.lvSystemFeatherPattern.UseCompatibleStateImageBehavior = false;
            this.lvSystemFeatherPattern.View = System.Windows.Forms.View.Tile;
            this.lvSystemFeatherPattern.SelectedIndexChanged += new System.EventHandler(this.lvSystemFeatherPattern_SelectedIndexChanged);
            this.lvSystemFeatherPattern.DoubleClick += new System.EventHandler(this.lvSystemFeatherPattern_DoubleClick);
            // 
            // ImgList_Sys_Large
            // 
            this.ImgList_Sys_Large.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            this.ImgList_Sys_Large.ImageSize = new System.Drawing.Size(16, 16);
            this.ImgList_Sys_Large.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // ImgList_Sys_Small
            // 
            this.ImgList_Sys_Small.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            this.ImgList_Sys_Small.ImageSize = new System.Drawing.Size(16, 16);
            this.ImgList_Sys_Small.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // btnUserPattern
            // 
            this.btnUserPattern.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnUserPattern.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnUserPattern.Location = new System.Drawing.Point(0, 0);
            this.btnUserPattern.Name = "btnUserPattern";
            this.btnUserPattern.Size = new System.Drawing.Size(270, 23);
            this.btnUserPattern.TabIndex = 4;
            this.btnUserPattern.Text = "User Pattern";
            this.btnUserPattern.UseVisualStyleBackColor = true;
            // 
            // lvUserFeatherPattern
            // 
            this.lvUserFeatherPattern.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lvUserFeatherPattern.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lvUserFeatherPattern.HideSelection = false;
            this.lvUserFeatherPattern.LargeImageList = this.ImgList_User_Large;
            this.lvUserFeatherPattern.Location = new System.Drawing.Point(0, 22);
            this.lvUserFeatherPattern.MultiSelect = false;
            this.lvUserFeatherPattern.Name = "lvUserFeatherPattern";
            this.lvUserFeatherPattern.Size = new System.Drawing.Size(270, 416);
            this.lvUserFeatherPattern.SmallImageList = this.ImgList_User_Small;
            this.lvUserFeatherPattern.TabIndex = 3;
            this.lvUserFeatherPattern.TileSize = new System.Drawing.Size(90, 90);
            this.lvUserFeatherPattern.UseCompatibleStateImageBehavior = false;
            this.lvUserFeatherPattern.View = System.Windows.Forms.View.Tile;
            this.lvUserFeatherPattern.SelectedIndexChanged += new System.EventHandler(this.lvUserFeatherPattern_SelectedIndexChanged);
            this.lvUserFeatherPattern.DoubleClick += new System.EventHandler(this.lvUserFeatherPattern_DoubleClick);
            // 
            // ImgList_User_Large
            // 
            this.ImgList_User_Large.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            this.ImgList_User_Large.ImageSize = new System.Drawing.Size(16, 16);
            this.ImgList_User_Large.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // ImgList_User_Small
            // 
            this.ImgList_User_Small.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            this.ImgList_User_Small.ImageSize = new System.Drawing.Size(16, 16);
            this.ImgList_User_Small.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // btnIconSizeLarge
            // 
            this.btnIconSizeLarge.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnIconSizeLarge.Image = ((System.Drawing.Image)(resources.GetObject("btnIconSizeLarge.Image")));
            this.btnIconSizeLarge.Location = new System.Drawing.Point(55, 448);
            this.btnIconSizeLarge.Name = "btnIconSizeLarge";
            this.btnIconSizeLarge.Size = new System.Drawing.Size(36, 36);
            this.btnIconSizeLarge.TabIndex = 11;
            this.btnIconSizeLarge.UseVisualStyleBackColor = true;
            this.btnIconSizeLarge.Click += new System.EventHandler(this.btnIconSizeLarge_Click);
            // 
            // btnIconSizeSmall
            // 
            this.btnIconSizeSmall.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnIconSizeSmall.Image = ((System.Drawing.Image)(resources.GetObject("btnIconSizeSmall.Image")));
            this.btnIconSizeSmall.Location = new System.Drawing.Point(96, 448);
            this.btnIconSizeSmall.Name = "btnIconSizeSmall";
            this.btnIconSizeSmall.Size = new System.Drawing.Size(36, 36);
            this.btnIconSizeSmall.TabIndex = 12;
            this.btnIconSizeSmall.UseVisualStyleBackColor = true;
            this.btnIconSizeSmall.Click += new System.EventHandler(this.btnIconSizeSmall_Click);
            // 
            // btnIconSizeList
            // 
            this.btnIconSizeList.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnIconSizeList.Image = ((System.Drawing.Image)(resources.GetObject("btnIconSizeList.Image")));
            this.btnIconSizeList.Location = new System.Drawing.Point(137, 448);
            this.btnIconSizeList.Name = "btnIconSizeList";
            this.btnIconSizeList.Size = new System.Drawing.Size(36, 36);
            this.btnIconSizeList.TabIndex = 13;
            this.btnIconSizeList.UseVisualStyleBackColor = true;
            this.btnIconSizeList.Click += new System.EventHandler(this.btnIconSizeList_Click);
            // 
            // btnIconSizeTile
            // 
            this.btnIconSizeTile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnIconSizeTile.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btnIconSizeTile.Image = ((System.Drawing.Image)(resources.GetObject("btnIconSizeTile.Image")));
            this.btnIconSizeTile.Location = new System.Drawing.Point(14, 448);
            this.btnIconSizeTile.Name = "btnIconSizeTile";
            this.btnIconSizeTile.Size = new System.Drawing.Size(36, 36);
            this.btnIconSizeTile.TabIndex = 14;
            this.btnIconSizeTile.UseVisualStyleBackColor = true;
            this.btnIconSizeTile.Click += new System.EventHandler(this.btnIconSizeTile_Click);
            // 
            // frmFeatherPatternSelector
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(545, 497);
            this.Controls.Add(this.btnIconSizeTile);
            this.Controls.Add(this.btnIconSizeList);
            this.Controls.Add(this.btnIconSizeSmall);
            this.Controls.Add(this.btnIconSizeLarge);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "frmFeatherPatternSelector";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "FeatherPattern";
            this.Load += new System.EventHandler(this.frmFeatherPattern_Load);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.Button btnSystemPattern;
        private System.Windows.Forms.ListView lvSystemFeatherPattern;
        private System.Windows.Forms.ListView lvUserFeatherPattern;
        private System.Windows.Forms.Button btnUserPattern;
        private System.Windows.Forms.ImageList ImgList_Sys_Large;
        private System.Windows.Forms.ImageList ImgList_Sys_Small;
        private System.Windows.Forms.ImageList ImgList_User_Small;
        private System.Windows.Forms.ImageList ImgList_User_Large;
        private System.Windows.Forms.Button btnIconSizeLarge;
        private System.Windows.Forms.Button btnIconSizeSmall;
        private System.Windows.Forms.Button btnIconSizeList;
        private System.Windows.Forms.Button btnIconSizeTile;
    }
}
