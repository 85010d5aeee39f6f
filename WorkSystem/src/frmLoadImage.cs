/*
 * A dialog that shows a loaded bitmap's size in millimetres and in pixels, its resolution and a
 * preview. The user chooses between mm scaling and original pixel size, and turns high quality on
 * or off; the caller reads bLoadRealSize and bHiQuality once the dialog closes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using CommonLib;

namespace WorkSystem
{
	public class frmLoadImage : Form
	{
        private Bitmap bmpSample;
        private int _scaleWidth;
        private int _scaleHeight;

		private IContainer components;
		private Label label1;
		private RadioButton radMM;
		private RadioButton radPixel;
		private Button btnOK;
        private Label lblMM;
        private Label lblPixel;
        private Label lblResolution;
        private CheckBox chkHiQuality;
        private GroupBox groupBox1;
        private PictureBox pictureBox1;
        private ImageList imageList1;

        public bool bLoadRealSize
        {
            get { return this.radMM.Checked; }
            set
            {
                if (value) this.radMM.Checked = true;
                else this.radPixel.Checked = true;
            }
        }
        public bool bHiQuality
        {
            get { return this.chkHiQuality.Checked; }
            set { this.chkHiQuality.Checked = value; }
        }
        public frmLoadImage( Bitmap bmpLoad,float realWidth,float realHeight)
		{
			InitializeComponent();

            // Multiplying by 0.1 treats the real size as tenths of a millimetre; for example, 1234
            // is shown as "123 mm".
            lblMM.Text = (realWidth * 0.1f).ToString("F0") + " mm x " + (realHeight * 0.1f).ToString("F0") + " mm";
            lblResolution.Text = "(Resolution : " + bmpLoad.HorizontalResolution.ToString("F0") + " dpi)";
            lblPixel.Text = bmpLoad.Width.ToString("F0") + " x " + bmpLoad.Height.ToString("F0") + " pixels";

            // The preview works on its own copy of the bitmap.
            bmpSample = new System.Drawing.Bitmap(bmpLoad);
            // Fits the preview inside pictureBox1 while keeping the aspect ratio. For example, a
            // 300x150 bitmap in a 90x90 box gives scales 0.3 and 0.6, so the width stays 90 and
            // the height becomes 90*0.3/0.6 = 45.
            float scaleWidth = 1f * this.pictureBox1.Width / bmpSample.Width;
            float scaleHeight = 1f * this.pictureBox1.Height / bmpSample.Height;
            if (scaleWidth < scaleHeight)
            {
                _scaleHeight = (int)(this.pictureBox1.Height * scaleWidth / scaleHeight);
                _scaleWidth = this.pictureBox1.Width;
            }
            else
            {
                _scaleWidth = (int)(this.pictureBox1.Width * scaleHeight / scaleWidth);
                _scaleHeight = this.pictureBox1.Height;
            }
            pictureBox1.BackgroundImage = ImageHandler.ScaleBitmap(bmpSample, _scaleWidth, _scaleHeight, 0, Color.White, bHiQuality);
		}

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Closes without setting DialogResult, so the choice is read only from the properties.
            this.Close();
        }

        private void chkHiQuality_CheckedChanged(object sender, EventArgs e)
        {
            // The old preview is released before a new one replaces it.
            if (this.pictureBox1.BackgroundImage != null)
            {
                this.pictureBox1.BackgroundImage.Dispose();
            }
            pictureBox1.BackgroundImage = ImageHandler.ScaleBitmap(bmpSample, _scaleWidth, _scaleHeight, 0, Color.White, bHiQuality);
        }

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form ???????????
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmLoadImage));
            this.label1 = new System.Windows.Forms.Label();
            this.radMM = new System.Windows.Forms.RadioButton();
            this.radPixel = new System.Windows.Forms.RadioButton();
            this.btnOK = new System.Windows.Forms.Button();
            this.lblMM = new System.Windows.Forms.Label();
            this.lblPixel = new System.Windows.Forms.Label();
            this.lblResolution = new System.Windows.Forms.Label();
            this.chkHiQuality = new System.Windows.Forms.CheckBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(11, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(131, 14);
            this.label1.TabIndex = 0;
            this.label1.Text = "Image Loading Type：";
            // 
            // radMM
            // 
            this.radMM.AutoSize = true;
            this.radMM.Checked = true;
            this.radMM.ForeColor = System.Drawing.Color.Blue;
            this.radMM.Location = new System.Drawing.Point(15, 21);
            this.radMM.Name = "radMM";
            this.radMM.Size = new System.Drawing.Size(116, 18);
            this.radMM.TabIndex = 1;
            this.radMM.TabStop = true;
            this.radMM.Text = "Scale to mm size";
            this.radMM.UseVisualStyleBackColor = true;
            // 
            // radPixel
            // 
            this.radPixel.AutoSize = true;
            this.radPixel.ForeColor = System.Drawing.Color.Blue;
            this.radPixel.Location = new System.Drawing.Point(15, 87);
            this.radPixel.Name = "radPixel";
            this.radPixel.Size = new System.Drawing.Size(115, 18);
            this.radPixel.TabIndex = 2;
            this.radPixel.TabStop = true;
            this.radPixel.Text = "Original pixel size";
            this.radPixel.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(249, 203);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(60, 38);
            this.btnOK.TabIndex = 3;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // lblMM
            // 
            this.lblMM.AutoSize = true;
            this.lblMM.ForeColor = System.Drawing.Color.Black;
            this.lblMM.Location = new System.Drawing.Point(161, 25);
            this.lblMM.Name = "lblMM";
            this.lblMM.Size = new System.Drawing.Size(61, 14);
            this.lblMM.TabIndex = 4;
            this.lblMM.Text = "mm x mm";
            // 
            // lblPixel
            // 
            this.lblPixel.AutoSize = true;
            this.lblPixel.ForeColor = System.Drawing.Color.Black;
            this.lblPixel.Location = new System.Drawing.Point(161, 89);
            this.lblPixel.Name = "lblPixel";
            this.lblPixel.Size = new System.Drawing.Size(36, 14);
            this.lblPixel.TabIndex = 5;
            this.lblPixel.Text = "pixels";
            // 
            // lblResolution
            // 
            this.lblResolution.AutoSize = true;
            this.lblResolution.ForeColor = System.Drawing.Color.Black;
            this.lblResolution.Location = new System.Drawing.Point(161, 49);
            this.lblResolution.Name = "lblResolution";
            this.lblResolution.Size = new System.Drawing.Size(73, 14);
            this.lblResolution.TabIndex = 6;
            this.lblResolution.Text = "(Resolution)";
            // 
            // chkHiQuality
            // 
            this.chkHiQuality.AutoSize = true;
            this.chkHiQuality.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(0)))), ((int)(((byte)(0))))) ;
            this.chkHiQuality.Location = new System.Drawing.Point(161, 160);
            this.chkHiQuality.Name = "chkHiQuality";
            this.chkHiQuality.Size = new System.Drawing.Size(154, 18);
            this.chkHiQuality.TabIndex = 7;
            this.chkHiQuality.Text = "Hi-Quality (more colors)";
            this.chkHiQuality.UseVisualStyleBackColor = true;
            this.chkHiQuality.CheckedChanged += new System.EventHandler(this.chkHiQuality_CheckedChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.radMM);
            this.groupBox1.Controls.Add(this.radPixel);
            this.groupBox1.Controls.Add(this.lblMM);
            this.groupBox1.Controls.Add(this.lblResolution);
            this.groupBox1.Controls.Add(this.lblPixel);
            this.groupBox1.Location = new System.Drawing.Point(12, 26);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(297, 116);
            this.groupBox1.TabIndex = 9;
            this.groupBox1.TabStop = false;
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = System.Drawing.Color.White;
            this.pictureBox1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.pictureBox1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pictureBox1.Location = new System.Drawing.Point(40, 151);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(90, 90);
            this.pictureBox1.TabIndex = 10;
            this.pictureBox1.TabStop = false;
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "tree");
            // 
            // frmLoadImage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(326, 253);
            this.ControlBox = false;
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.chkHiQuality);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.label1);
            this.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Name = "frmLoadImage";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Load Image";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
		#endregion
	}
}
