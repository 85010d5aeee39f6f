namespace WorkSystem
{
    partial class frmShapeEditor
    {
        /// <summary>
        ///  Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        ///  Clean up any resources being used.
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
        ///  Required method for Designer support - do not modify
        ///  the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmShapeEditor));
            this.btnOK = new System.Windows.Forms.Button();
            this.AntTimer = new System.Windows.Forms.Timer(this.components);
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnZoomOriginal = new System.Windows.Forms.Button();
            this.btnZoomIn = new System.Windows.Forms.Button();
            this.btnZoomOut = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.picShapes = new System.Windows.Forms.PictureBox();
            this.label1 = new System.Windows.Forms.Label();
            this.imgList = new System.Windows.Forms.ImageList(this.components);
            this.btnAdd = new System.Windows.Forms.Button();
            this.btnDelete = new System.Windows.Forms.Button();
            this.listViewShape = new System.Windows.Forms.ListView();
            this.chkNewObject = new System.Windows.Forms.CheckBox();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picShapes)).BeginInit();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.Enabled = false;
            this.btnOK.Location = new System.Drawing.Point(586, 522);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(66, 43);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // AntTimer
            // 
            this.AntTimer.Interval = 25;
            this.AntTimer.Tick += new System.EventHandler(this.AntTimer_Tick);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(670, 522);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(66, 43);
            this.btnCancel.TabIndex = 10;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnZoomOriginal
            // 
            this.btnZoomOriginal.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnZoomOriginal.BackgroundImage")));
            this.btnZoomOriginal.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.btnZoomOriginal.Location = new System.Drawing.Point(12, 1);
            this.btnZoomOriginal.Name = "btnZoomOriginal";
            this.btnZoomOriginal.Size = new System.Drawing.Size(30, 30);
            this.btnZoomOriginal.TabIndex = 11;
            this.btnZoomOriginal.UseVisualStyleBackColor = true;
            this.btnZoomOriginal.Visible = false;
            // 
            // btnZoomIn
            // 
            this.btnZoomIn.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnZoomIn.BackgroundImage")));
            this.btnZoomIn.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.btnZoomIn.Location = new System.Drawing.Point(41, 1);
            this.btnZoomIn.Name = "btnZoomIn";
            this.btnZoomIn.Size = new System.Drawing.Size(30, 30);
            this.btnZoomIn.TabIndex = 12;
            this.btnZoomIn.UseVisualStyleBackColor = true;
            this.btnZoomIn.Visible = false;
            // 
            // btnZoomOut
            // 
            this.btnZoomOut.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnZoomOut.BackgroundImage")));
            this.btnZoomOut.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.btnZoomOut.Location = new System.Drawing.Point(70, 1);
            this.btnZoomOut.Name = "btnZoomOut";
            this.btnZoomOut.Size = new System.Drawing.Size(30, 30);
            this.btnZoomOut.TabIndex = 13;
            this.btnZoomOut.UseVisualStyleBackColor = true;
            this.btnZoomOut.Visible = false;
            // 
            // panel1
            // 
            this.panel1.AutoScroll = true;
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panel1.Controls.Add(this.picShapes);
            this.panel1.Location = new System.Drawing.Point(12, 12);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(640, 500);
            this.panel1.TabIndex = 14;
            // 
            // picShapes
            // 
            this.picShapes.BackColor = System.Drawing.Color.White;
            this.picShapes.Cursor = System.Windows.Forms.Cursors.Cross;
            this.picShapes.Location = new System.Drawing.Point(0, 0);
            this.picShapes.Name = "picShapes";
            this.picShapes.Size = new System.Drawing.Size(636, 496);
            this.picShapes.TabIndex = 1;
            this.picShapes.TabStop = false;
            this.picShapes.Paint += new System.Windows.Forms.PaintEventHandler(this.picShapes_Paint);
            this.picShapes.MouseUp += new System.Windows.Forms.MouseEventHandler(this.picShapes_MouseUp);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.ForeColor = System.Drawing.Color.Blue;
            this.label1.Location = new System.Drawing.Point(18, 522);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(315, 19);
            this.label1.TabIndex = 18;
            this.label1.Text = "Select the closed area.   (Union：Ctrl + \'A\')";
            // 
            // imgList
            // 
            this.imgList.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            this.imgList.ImageSize = new System.Drawing.Size(70, 70);
            this.imgList.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // btnAdd
            // 
            this.btnAdd.Location = new System.Drawing.Point(670, 406);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(66, 33);
            this.btnAdd.TabIndex = 20;
            this.btnAdd.Text = "Add";
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // btnDelete
            // 
            this.btnDelete.Enabled = false;
            this.btnDelete.Location = new System.Drawing.Point(670, 453);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(66, 33);
            this.btnDelete.TabIndex = 21;
            this.btnDelete.Text = "Remove";
            this.btnDelete.UseVisualStyleBackColor = true;
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // listViewShape
            // 
            this.listViewShape.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.listViewShape.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.listViewShape.HideSelection = false;
            this.listViewShape.LargeImageList = this.imgList;
            this.listViewShape.Location = new System.Drawing.Point(658, 12);
            this.listViewShape.MultiSelect = false;
            this.listViewShape.Name = "listViewShape";
            this.listViewShape.Size = new System.Drawing.Size(100, 384);
            this.listViewShape.SmallImageList = this.imgList;
            this.listViewShape.TabIndex = 22;
            this.listViewShape.TileSize = new System.Drawing.Size(76, 76);
            this.listViewShape.UseCompatibleStateImageBehavior = false;
            this.listViewShape.View = System.Windows.Forms.View.Tile;
            // 
            // chkNewObject
            // 
            this.chkNewObject.AutoSize = true;
            this.chkNewObject.Location = new System.Drawing.Point(405, 547);
            this.chkNewObject.Name = "chkNewObject";
            this.chkNewObject.Size = new System.Drawing.Size(154, 18);
            this.chkNewObject.TabIndex = 23;
            this.chkNewObject.Text = "Applied to new objects";
            this.chkNewObject.UseVisualStyleBackColor = true;
            // 
            // frmShapeEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(767, 577);
            this.Controls.Add(this.chkNewObject);
            this.Controls.Add(this.listViewShape);
            this.Controls.Add(this.btnDelete);
            this.Controls.Add(this.btnAdd);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.btnZoomOut);
            this.Controls.Add(this.btnZoomIn);
            this.Controls.Add(this.btnZoomOriginal);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmShapeEditor";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Combine Shapes";
            this.Activated += new System.EventHandler(this.frmShapeEditor_Activated);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmShapeEditor_KeyDown);
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picShapes)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Timer AntTimer;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnZoomOriginal;
        private System.Windows.Forms.Button btnZoomIn;
        private System.Windows.Forms.Button btnZoomOut;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.PictureBox picShapes;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ImageList imgList;
        private System.Windows.Forms.Button btnAdd;
        private System.Windows.Forms.Button btnDelete;
        private System.Windows.Forms.ListView listViewShape;
        private System.Windows.Forms.CheckBox chkNewObject;
    }
}
