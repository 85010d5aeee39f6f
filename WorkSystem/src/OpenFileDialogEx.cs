/*
 * Shows a preview panel beside a file dialog. When the selected file changes, it picks a
 * stitch-file reader by extension, loads the data, draws it into the picture box and fills in the
 * size, stitch-count and colour-count labels. The base FileDialogExControl drives the three
 * override hooks. Each hook disposes the previous preview bitmap before replacing or dropping it,
 * so only one preview image is held at a time. A folder change clears the whole panel, and closing
 * the dialog releases the last bitmap.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using CommonLib;

namespace WorkSystem
{
    public class OpenFileDialogEx : FileDialogExControl
    {
        public OpenFileDialogEx()
        {
            InitializeComponent();
        }

        private IContainer components;
        private GroupBox groupBox1;
        private PictureBox picPreview;
        private Label lblStitches;
        private Label lblSize;
        private Label lblColors;
        private Label Label1;
        private Label Label2;
        private Label Lable3;


        /// <summary>
        /// Runs on each file selection. It returns at once when StartLocation is None, and in that
        /// case nothing is cleared. Otherwise the old image is disposed first, so a missing file,
        /// an unknown extension or a read error all leave an empty picture. In those cases the
        /// labels keep showing the values of the previously previewed file.
        /// </summary>
        public override void OnFileNameChanged(string FilePath)
        {
            if (StartLocation == AddonWindowLocation.None) return;
            if (picPreview.Image != null)
            {
                picPreview.Image.Dispose();
                picPreview.Image = null;
            }
            try
            {
                if (File.Exists(FilePath) == false)
                {
                    return;
                }
                
                //Read File to stitch
                FileInfo UploadFile = new FileInfo(FilePath);
                FileManager StitchFile;
                // The extension is upper-cased, so ".pes" and ".PES" both match. Each case builds
                // the matching FileManager subclass and reads the file through it. Any other
                // extension clears the background image and returns without a preview.
                switch (UploadFile.Extension.ToUpper())
                {
                    case ".ZHS":
                        StitchFile = new ZHSFile();
                        StitchFile.ReadFile(FilePath);
                        break;
                    case ".PES":
                        StitchFile = new PESFile();
                        StitchFile.ReadFile(FilePath);
                        break;
                    case ".DST":
                        StitchFile = new DSTFile();
                        StitchFile.ReadFile(FilePath);
                        break;
                    case ".EXP":
                        StitchFile = new EXPFile();
                        StitchFile.ReadFile(FilePath);
                        break;
                    case ".JEF":
                        StitchFile = new JEFFile();
                        StitchFile.ReadFile(FilePath);
                        break;
                    case ".SEW":
                        StitchFile = new SEWFile();
                        StitchFile.ReadFile(FilePath);
                        break;
                    case ".MTF":
                        StitchFile = new MTFFile();
                        StitchFile.ReadFile(FilePath);
                        break;
                    case ".MKF":
                        StitchFile = new MKFFile();
                        StitchFile.ReadFile(FilePath);
                        break;
                    case ".PCS":
                        StitchFile = new PCSFile();
                        StitchFile.ReadFile(FilePath);
                        break;
                    case ".VP3":
                        StitchFile = new VP3File();
                        StitchFile.ReadFile(FilePath);
                        break;
                    case ".XXX":
                        StitchFile = new XXXFile();
                        StitchFile.ReadFile(FilePath);
                        break;
                    case ".HUS":
                        StitchFile = new HUSFile();
                        StitchFile.ReadFile(FilePath);
                        break;
                    default:
                        picPreview.BackgroundImage = null;
                        return;
                }

                // A file with no stitch blocks gets no picture and leaves the labels unchanged.
                // Otherwise GetSizeRange runs first, then MoveToCenter, and then the bitmap is
                // drawn at the picture box's current pixel size.
                if ((StitchFile.StitchBlockList.Count > 0))
                {
                    //get Stitch range
                    StitchFile.GetSizeRange();

                    //Move stitches to center
                    StitchFile.MoveToCenter();

                    //draw stitch pattern
                    int Width = picPreview.Width;
                    int Height = picPreview.Height;
                    picPreview.Image = StitchFile.DrawStitchBitmap(Width, Height);

                    //draw stitch size
                    float Width_mm = (StitchFile.MaxXY.X - StitchFile.MinXY.X) * 0.1f;
                    float Height_mm = (StitchFile.MaxXY.Y - StitchFile.MinXY.Y) * 0.1f;
                    lblSize.Text = Width_mm.ToString("F1") + " x " + Height_mm.ToString("F1") + " mm";

                    lblStitches.Text = StitchFile.StitchCount.ToString();
                    int colorNum = StitchFile.ColorList.Count;
                    // For .MTF files the colour label always shows 1, whatever ColorList holds.
                    if ((UploadFile.Extension.ToUpper().Equals(".MTF")))
                    {
                        colorNum = 1;
                    }
                    lblColors.Text = colorNum.ToString();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Disposes and drops the preview image and blanks all three value labels when the dialog
        /// moves to another folder.
        /// </summary>
        public override void OnFolderNameChanged(string folderName)
        {
            if (picPreview.Image != null) picPreview.Image.Dispose();
            picPreview.Image = null;
            lblStitches.Text = string.Empty;
            lblColors.Text = string.Empty;
            lblSize.Text = string.Empty;
        }

        /// <summary>
        /// Disposes the current preview bitmap but leaves it assigned to picPreview.Image.
        /// </summary>
        public override void OnClosingDialog()
        {
            if (picPreview.Image != null) picPreview.Image.Dispose();
        }

        /// <summary>
        /// Disposes the component container when called from Dispose(), then lets the base control
        /// release its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.lblStitches = new System.Windows.Forms.Label();
            this.lblSize = new System.Windows.Forms.Label();
            this.lblColors = new System.Windows.Forms.Label();
            this.Label1 = new System.Windows.Forms.Label();
            this.Label2 = new System.Windows.Forms.Label();
            this.Lable3 = new System.Windows.Forms.Label();
            this.picPreview = new System.Windows.Forms.PictureBox();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picPreview)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.lblStitches);
            this.groupBox1.Controls.Add(this.lblSize);
            this.groupBox1.Controls.Add(this.lblColors);
            this.groupBox1.Controls.Add(this.Label1);
            this.groupBox1.Controls.Add(this.Label2);
            this.groupBox1.Controls.Add(this.Lable3);
            this.groupBox1.Controls.Add(this.picPreview);
            this.groupBox1.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox1.Location = new System.Drawing.Point(5, 4);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(222, 342);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Preview";
            // 
            // lblStitches
            // 
            this.lblStitches.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblStitches.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblStitches.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblStitches.ForeColor = System.Drawing.Color.Blue;
            this.lblStitches.Location = new System.Drawing.Point(66, 280);
            this.lblStitches.Name = "lblStitches";
            this.lblStitches.Size = new System.Drawing.Size(150, 25);
            this.lblStitches.TabIndex = 14;
            this.lblStitches.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblSize
            // 
            this.lblSize.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblSize.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblSize.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSize.ForeColor = System.Drawing.Color.Blue;
            this.lblSize.Location = new System.Drawing.Point(66, 248);
            this.lblSize.Name = "lblSize";
            this.lblSize.Size = new System.Drawing.Size(150, 25);
            this.lblSize.TabIndex = 13;
            this.lblSize.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblColors
            // 
            this.lblColors.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblColors.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblColors.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblColors.ForeColor = System.Drawing.Color.Blue;
            this.lblColors.Location = new System.Drawing.Point(66, 312);
            this.lblColors.Name = "lblColors";
            this.lblColors.Size = new System.Drawing.Size(150, 25);
            this.lblColors.TabIndex = 12;
            this.lblColors.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // Label1
            // 
            this.Label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.Label1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.Label1.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Label1.Location = new System.Drawing.Point(2, 248);
            this.Label1.Name = "Label1";
            this.Label1.Size = new System.Drawing.Size(65, 25);
            this.Label1.TabIndex = 11;
            this.Label1.Text = "Size：";
            this.Label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // Label2
            // 
            this.Label2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.Label2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.Label2.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Label2.Location = new System.Drawing.Point(2, 280);
            this.Label2.Name = "Label2";
            this.Label2.Size = new System.Drawing.Size(65, 25);
            this.Label2.TabIndex = 10;
            this.Label2.Text = "Stitches：";
            this.Label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // Lable3
            // 
            this.Lable3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.Lable3.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.Lable3.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Lable3.Location = new System.Drawing.Point(2, 312);
            this.Lable3.Name = "Lable3";
            this.Lable3.Size = new System.Drawing.Size(65, 25);
            this.Lable3.TabIndex = 9;
            this.Lable3.Text = "Colors：";
            this.Lable3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // picPreview
            // 
            this.picPreview.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.picPreview.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.picPreview.Location = new System.Drawing.Point(3, 18);
            this.picPreview.Name = "picPreview";
            this.picPreview.Size = new System.Drawing.Size(216, 221);
            this.picPreview.TabIndex = 4;
            this.picPreview.TabStop = false;
            // 
            // OpenFileDialogEx
            // 
            this.BorderStyle = BorderStyle.Fixed3D;
            this.Controls.Add(this.groupBox1);
            this.Name = "OpenFileDialogEx";
            this.Size = new System.Drawing.Size(233, 349);
            this.groupBox1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picPreview)).EndInit();
            this.ResumeLayout(false);


        }

        #endregion
    }
}
