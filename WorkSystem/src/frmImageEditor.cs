/*
 * Holds the choices only and changes no image: each property reads or writes its control directly,
 * so a caller can set the current values before showing the dialog and read them back after it
 * closes with OK. The three track bars share one 0..100 setup from NewTrackBar, and the setters
 * clamp to that range.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CommonLib;

namespace WorkSystem
{
    /// <summary>
    /// The colour processing of a picture (WorkArea.EditImage, text region 314): how it is drawn
    /// (original, black and white, white masked out) and its transparence, brightness and
    /// contrast, each 0..100 (brightness and contrast 50 = unchanged).
    /// </summary>
    public class frmImageEditor : Form
    {
        private IContainer components = null;
        private RadioButton radOriginal;
        private RadioButton radBlackWhite;
        private RadioButton radMasked;
        private Label label_Transparence;
        private TrackBar trkTransparence;
        private Label label_Brightness;
        private TrackBar trkBrightness;
        private Label label_Contrast;
        private TrackBar trkContrast;
        private Button btnOK;
        private Button btnCancel;

        public frmImageEditor()
        {
            InitializeComponent();
            if (Settings.curLanguage != null)
            {
                Settings.curLanguage.ApplyControls(this);
            }
        }

        public ImageHandler.ImageProcessType ImageType
        {
            get
            {
                if (radBlackWhite.Checked)
                {
                    return ImageHandler.ImageProcessType.BlackWhite;
                }
                if (radMasked.Checked)
                {
                    return ImageHandler.ImageProcessType.Masked;
                }
                // The Original button maps to Transparency, and so does any state with neither B/W
                // nor Masked checked.
                return ImageHandler.ImageProcessType.Transparency;
            }
            set
            {
                // A value other than these three leaves all three buttons unchecked; the getter
                // then reports Transparency.
                radBlackWhite.Checked = (value == ImageHandler.ImageProcessType.BlackWhite);
                radMasked.Checked = (value == ImageHandler.ImageProcessType.Masked);
                radOriginal.Checked = (value == ImageHandler.ImageProcessType.Transparency);
            }
        }

        public int Transparence
        {
            get { return trkTransparence.Value; }
            // TrackBar.Value throws outside Minimum..Maximum, so the value is clamped first: 130
            // is stored as 100 and -5 as 0.
            set { trkTransparence.Value = Math.Max(0, Math.Min(100, value)); }
        }

        public int Brightness
        {
            get { return trkBrightness.Value; }
            set { trkBrightness.Value = Math.Max(0, Math.Min(100, value)); }
        }

        public int Contrast
        {
            get { return trkContrast.Value; }
            set { trkContrast.Value = Math.Max(0, Math.Min(100, value)); }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Enter also reaches here because btnOK is the AcceptButton; Cancel closes through its
            // DialogResult without a handler.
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

        private static TrackBar NewTrackBar(string name, int y, int tabIndex)
        {
            TrackBar trk = new TrackBar();
            trk.Location = new Point(120, y);
            trk.Maximum = 100;
            trk.Minimum = 0;
            trk.Name = name;
            trk.Size = new Size(200, 40);
            trk.TabIndex = tabIndex;
            // With the 0..100 range this draws 11 ticks, one every 10 steps.
            trk.TickFrequency = 10;
            return trk;
        }

        private static Label NewLabel(string name, string text, int y)
        {
            Label lbl = new Label();
            lbl.Location = new Point(8, y);
            lbl.Name = name;
            lbl.Size = new Size(108, 22);
            lbl.Text = text;
            lbl.TextAlign = ContentAlignment.MiddleRight;
            return lbl;
        }

        /// <summary>
        /// Original starts checked, so ImageType reads Transparency until the caller sets it; each
        /// label is placed 4 pixels below the top of its track bar, for example 50 against 46.
        /// </summary>
        private void InitializeComponent()
        {
            this.radOriginal = new System.Windows.Forms.RadioButton();
            this.radBlackWhite = new System.Windows.Forms.RadioButton();
            this.radMasked = new System.Windows.Forms.RadioButton();
            this.label_Transparence = NewLabel("label_Transparence", "Transparence :", 50);
            this.trkTransparence = NewTrackBar("trkTransparence", 46, 3);
            this.label_Brightness = NewLabel("label_Brightness", "Brightness :", 96);
            this.trkBrightness = NewTrackBar("trkBrightness", 92, 4);
            this.label_Contrast = NewLabel("label_Contrast", "Contrast :", 142);
            this.trkContrast = NewTrackBar("trkContrast", 138, 5);
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // radOriginal
            // 
            this.radOriginal.Checked = true;
            this.radOriginal.Location = new System.Drawing.Point(16, 12);
            this.radOriginal.Name = "radOriginal";
            this.radOriginal.Size = new System.Drawing.Size(90, 24);
            this.radOriginal.TabIndex = 0;
            this.radOriginal.Text = "Original";
            // 
            // radBlackWhite
            // 
            this.radBlackWhite.Location = new System.Drawing.Point(112, 12);
            this.radBlackWhite.Name = "radBlackWhite";
            this.radBlackWhite.Size = new System.Drawing.Size(90, 24);
            this.radBlackWhite.TabIndex = 1;
            this.radBlackWhite.Text = "B/W";
            // 
            // radMasked
            // 
            this.radMasked.Location = new System.Drawing.Point(208, 12);
            this.radMasked.Name = "radMasked";
            this.radMasked.Size = new System.Drawing.Size(110, 24);
            this.radMasked.TabIndex = 2;
            this.radMasked.Text = "Masked";
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(140, 190);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(80, 30);
            this.btnOK.TabIndex = 6;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(230, 190);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(80, 30);
            this.btnCancel.TabIndex = 7;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // frmImageEditor
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(330, 232);
            this.Controls.Add(this.radOriginal);
            this.Controls.Add(this.radBlackWhite);
            this.Controls.Add(this.radMasked);
            this.Controls.Add(this.label_Transparence);
            this.Controls.Add(this.trkTransparence);
            this.Controls.Add(this.label_Brightness);
            this.Controls.Add(this.trkBrightness);
            this.Controls.Add(this.label_Contrast);
            this.Controls.Add(this.trkContrast);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmImageEditor";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Edit Image";
            this.ResumeLayout(false);
        }

        #endregion
    }
}
