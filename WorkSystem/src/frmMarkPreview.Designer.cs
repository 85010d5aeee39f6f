namespace WorkSystem
{
    partial class frmMarkPreview
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.PictureBox picPath;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton toolBtn_ZoomOriginal;
        private System.Windows.Forms.ToolStripButton toolBtn_ZoomIn;
        private System.Windows.Forms.ToolStripButton toolBtn_ZoomOut;
        private System.Windows.Forms.ToolStripComboBox toolCbo_Zoom;
        private System.Windows.Forms.ToolStripLabel toolStripLabel1;
        private System.Windows.Forms.ToolStripLabel toolLabel2;
        private System.Windows.Forms.NumericUpDown numSpace;
        private System.Windows.Forms.ToolStripLabel toolStripLabel3;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMarkPreview));
            this.picPath = new System.Windows.Forms.PictureBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.toolBtn_ZoomOriginal = new System.Windows.Forms.ToolStripButton();
            this.toolBtn_ZoomIn = new System.Windows.Forms.ToolStripButton();
            this.toolBtn_ZoomOut = new System.Windows.Forms.ToolStripButton();
            this.toolCbo_Zoom = new System.Windows.Forms.ToolStripComboBox();
            this.toolStripLabel1 = new System.Windows.Forms.ToolStripLabel();
            this.toolLabel2 = new System.Windows.Forms.ToolStripLabel();
            this.toolStripLabel3 = new System.Windows.Forms.ToolStripLabel();
            this.numSpace = new System.Windows.Forms.NumericUpDown();
            ((System.ComponentModel.ISupportInitialize)(this.picPath)).BeginInit();
            this.panel1.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numSpace)).BeginInit();
            this.SuspendLayout();
            // 
            // picPath
            // 
            this.picPath.BackColor = System.Drawing.Color.White;
            this.picPath.Location = new System.Drawing.Point(0, 0);
            this.picPath.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.picPath.Name = "picPath";
            this.picPath.Size = new System.Drawing.Size(270, 330);
            this.picPath.TabIndex = 0;
            this.picPath.TabStop = false;
            // 
            // panel1
            // 
            this.panel1.AutoScroll = true;
            this.panel1.BackColor = System.Drawing.Color.White;
            this.panel1.Controls.Add(this.picPath);
            this.panel1.Location = new System.Drawing.Point(0, 42);
            this.panel1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(271, 271);
            this.panel1.TabIndex = 1;
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolBtn_ZoomOriginal,
            this.toolBtn_ZoomIn,
            this.toolBtn_ZoomOut,
            this.toolCbo_Zoom,
            this.toolStripLabel1,
            this.toolLabel2,
            this.toolStripLabel3});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(307, 31);
            this.toolStrip1.TabIndex = 2;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // toolBtn_ZoomOriginal
            // 
            this.toolBtn_ZoomOriginal.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolBtn_ZoomOriginal.Image = ((System.Drawing.Image)(resources.GetObject("toolBtn_ZoomOriginal.Image")));
            this.toolBtn_ZoomOriginal.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolBtn_ZoomOriginal.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolBtn_ZoomOriginal.Name = "toolBtn_ZoomOriginal";
            this.toolBtn_ZoomOriginal.Size = new System.Drawing.Size(28, 28);
            this.toolBtn_ZoomOriginal.Text = "Zoom Original";
            this.toolBtn_ZoomOriginal.Click += new System.EventHandler(this.toolBtn_ZoomOriginal_Click);
            // 
            // toolBtn_ZoomIn
            // 
            this.toolBtn_ZoomIn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolBtn_ZoomIn.Image = ((System.Drawing.Image)(resources.GetObject("toolBtn_ZoomIn.Image")));
            this.toolBtn_ZoomIn.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolBtn_ZoomIn.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolBtn_ZoomIn.Name = "toolBtn_ZoomIn";
            this.toolBtn_ZoomIn.Size = new System.Drawing.Size(28, 28);
            this.toolBtn_ZoomIn.Text = "Zoom In";
            this.toolBtn_ZoomIn.Click += new System.EventHandler(this.toolBtn_ZoomIn_Click);
            // 
            // toolBtn_ZoomOut
            // 
            this.toolBtn_ZoomOut.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolBtn_ZoomOut.Image = ((System.Drawing.Image)(resources.GetObject("toolBtn_ZoomOut.Image")));
            this.toolBtn_ZoomOut.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolBtn_ZoomOut.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolBtn_ZoomOut.Name = "toolBtn_ZoomOut";
            this.toolBtn_ZoomOut.Size = new System.Drawing.Size(28, 28);
            this.toolBtn_ZoomOut.Text = "Zoom Out";
            this.toolBtn_ZoomOut.Click += new System.EventHandler(this.toolBtn_ZoomOut_Click);
            // 
            // toolCbo_Zoom
            // 
            this.toolCbo_Zoom.AutoSize = false;
            this.toolCbo_Zoom.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
            this.toolCbo_Zoom.Items.AddRange(new object[] {
            "500%",
            "300%",
            "200%",
            "150%",
            "100%",
            "75%",
            "50%"});
            this.toolCbo_Zoom.Name = "toolCbo_Zoom";
            this.toolCbo_Zoom.Size = new System.Drawing.Size(61, 24);
            this.toolCbo_Zoom.ToolTipText = "Zoom Scale";
            this.toolCbo_Zoom.SelectedIndexChanged += new System.EventHandler(this.toolCbo_Zoom_SelectedIndexChanged);
            this.toolCbo_Zoom.Leave += new System.EventHandler(this.toolCbo_Zoom_Leave);
            this.toolCbo_Zoom.KeyDown += new System.Windows.Forms.KeyEventHandler(this.toolCbo_Zoom_KeyDown);
            // 
            // toolStripLabel1
            // 
            this.toolStripLabel1.AutoSize = false;
            this.toolStripLabel1.Name = "toolStripLabel1";
            this.toolStripLabel1.Size = new System.Drawing.Size(10, 28);
            // 
            // toolLabel2
            // 
            this.toolLabel2.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.toolLabel2.Name = "toolLabel2";
            this.toolLabel2.Size = new System.Drawing.Size(86, 28);
            this.toolLabel2.Text = "Space (mm)：";
            // 
            // toolStripLabel3
            // 
            this.toolStripLabel3.AutoSize = false;
            this.toolStripLabel3.Name = "toolStripLabel3";
            this.toolStripLabel3.Size = new System.Drawing.Size(40, 28);
            // 
            // numSpace
            // 
            this.numSpace.BackColor = System.Drawing.Color.White;
            this.numSpace.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.numSpace.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.numSpace.Location = new System.Drawing.Point(252, 8);
            this.numSpace.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.numSpace.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.numSpace.Name = "numSpace";
            this.numSpace.ReadOnly = true;
            this.numSpace.Size = new System.Drawing.Size(33, 20);
            this.numSpace.TabIndex = 20;
            this.numSpace.TabStop = false;
            this.numSpace.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.numSpace.ValueChanged += new System.EventHandler(this.numSpace_ValueChanged);
            // 
            // frmMarkPreview
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.ClientSize = new System.Drawing.Size(307, 326);
            this.Controls.Add(this.numSpace);
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.panel1);
            this.Font = new System.Drawing.Font("Arial Unicode MS", 8.25F);
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmMarkPreview";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Preview";
            this.Load += new System.EventHandler(this.frmMarkPreview_Load);
            this.Resize += new System.EventHandler(this.frmMarkPreview_Resize);
            ((System.ComponentModel.ISupportInitialize)(this.picPath)).EndInit();
            this.panel1.ResumeLayout(false);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numSpace)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
