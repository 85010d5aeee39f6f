/*
 * Edits one user-palette colour entry. The constructor fills the three text boxes and shows the
 * passed colour through SetColor. Pick Color opens the colour dialog on the current value. OK
 * checks that a colour name was typed, trims the three texts into the public fields and closes
 * with OK. Cancel closes through the button's DialogResult without copying the text boxes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CommonLib
{
    /// <summary>
    /// Edits one user-palette colour: brand, colour name, colour number and the RGB value (picked
    /// with the colour dialog). The results are BrandName, ColorName, ColorNo and ColorValue after OK.
    /// </summary>
    public class frmNewColor : Form
    {
        private System.ComponentModel.IContainer components = null;
        private Label label_BrandName;
        private Label label_ColorName;
        private Label label_ColorNo;
        private TextBox txtBrandName;
        private TextBox txtColorName;
        private TextBox txtColorNo;
        private Button btnColor;
        private Panel panelColor;
        private Label label_RedValue;
        private Label label_GreenValue;
        private Label label_BlueValue;
        private Label lblRed;
        private Label lblGreen;
        private Label lblBlue;
        private Button btnOK;
        private Button btnCancel;

        public string BrandName = "";
        public string ColorName = "";
        public string ColorNo = "";
        public Color ColorValue = Color.White;

        public frmNewColor(string brandName, string colorName, string colorNo, Color colorValue)
        {
            InitializeComponent();
            if (Settings.curLanguage != null)
            {
                Settings.curLanguage.ApplyControls(this);
            }

            BrandName = brandName;
            ColorName = colorName;
            ColorNo = colorNo;
            txtBrandName.Text = brandName;
            txtColorName.Text = colorName;
            txtColorNo.Text = colorNo;
            SetColor(colorValue);
        }

        /// <summary>
        /// Shows the colour in the swatch and its red, green and blue values.
        /// </summary>
        private void SetColor(Color color)
        {
            // Rebuilding from R, G and B alone drops any alpha and known-colour name, so
            // ColorValue is always fully opaque and unnamed.
            ColorValue = Color.FromArgb(color.R, color.G, color.B);
            panelColor.BackColor = ColorValue;
            lblRed.Text = ColorValue.R.ToString();
            lblGreen.Text = ColorValue.G.ToString();
            lblBlue.Text = ColorValue.B.ToString();
        }

        private void btnColor_Click(object sender, EventArgs e)
        {
            using (ColorDialog dlg = new ColorDialog())
            {
                dlg.FullOpen = true;
                // The dialog opens on the current colour. ColorValue changes as soon as a colour
                // is picked, before OK, and cancelling the form does not undo it.
                dlg.Color = ColorValue;
                if (dlg.ShowDialog() == DialogResult.OK)
                    SetColor(dlg.Color);
            }
        }

        /// <summary>
        /// A colour name is required; brand and number may stay empty.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            // A name of only spaces counts as empty.
            if (txtColorName.Text.Trim() == "")
            {
                string strTitle = "Error";
                string strMsg = "Please enter the Color Name !";
                // Each translated text replaces the English one only when the language table
                // returns a non-empty string.
                if (Settings.curLanguage != null)
                {
                    string text = Settings.curLanguage.ApplyMessage("MsgTip_Error");
                    strTitle = (text == "") ? strTitle : text;
                    text = Settings.curLanguage.ApplyMessage("Msg_NoColorName");
                    strMsg = (text == "") ? strMsg : text;
                }
                MessageBox.Show(strMsg, strTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                txtColorName.Focus();
                return;
            }

            // Values are trimmed only here; after Cancel the fields keep the untrimmed values
            // passed to the constructor.
            BrandName = txtBrandName.Text.Trim();
            ColorName = txtColorName.Text.Trim();
            ColorNo = txtColorNo.Text.Trim();
            // btnOK has no DialogResult of its own, so the form stays open when the check fails.
            // Enter runs the same check because btnOK is the AcceptButton.
            DialogResult = DialogResult.OK;
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            label_BrandName = new Label();
            label_ColorName = new Label();
            label_ColorNo = new Label();
            txtBrandName = new TextBox();
            txtColorName = new TextBox();
            txtColorNo = new TextBox();
            btnColor = new Button();
            panelColor = new Panel();
            label_RedValue = new Label();
            label_GreenValue = new Label();
            label_BlueValue = new Label();
            lblRed = new Label();
            lblGreen = new Label();
            lblBlue = new Label();
            btnOK = new Button();
            btnCancel = new Button();
            this.SuspendLayout();
            // 
            // label_BrandName
            // 
            label_BrandName.Location = new Point(12, 15);
            label_BrandName.Name = "label_BrandName";
            label_BrandName.Size = new Size(110, 20);
            label_BrandName.Text = "Brand Name :";
            label_BrandName.TextAlign = ContentAlignment.MiddleRight;
            // 
            // txtBrandName
            // 
            txtBrandName.Location = new Point(128, 14);
            txtBrandName.Name = "txtBrandName";
            txtBrandName.Size = new Size(200, 22);
            txtBrandName.TabIndex = 0;
            // 
            // label_ColorName
            // 
            label_ColorName.Location = new Point(12, 45);
            label_ColorName.Name = "label_ColorName";
            label_ColorName.Size = new Size(110, 20);
            label_ColorName.Text = "Color Name :";
            label_ColorName.TextAlign = ContentAlignment.MiddleRight;
            // 
            // txtColorName
            // 
            txtColorName.Location = new Point(128, 44);
            txtColorName.Name = "txtColorName";
            txtColorName.Size = new Size(200, 22);
            txtColorName.TabIndex = 1;
            // 
            // label_ColorNo
            // 
            label_ColorNo.Location = new Point(12, 75);
            label_ColorNo.Name = "label_ColorNo";
            label_ColorNo.Size = new Size(110, 20);
            label_ColorNo.Text = "Color No :";
            label_ColorNo.TextAlign = ContentAlignment.MiddleRight;
            // 
            // txtColorNo
            // 
            txtColorNo.Location = new Point(128, 74);
            txtColorNo.Name = "txtColorNo";
            txtColorNo.Size = new Size(200, 22);
            txtColorNo.TabIndex = 2;
            // 
            // panelColor
            // 
            panelColor.BorderStyle = BorderStyle.FixedSingle;
            panelColor.Location = new Point(128, 108);
            panelColor.Name = "panelColor";
            panelColor.Size = new Size(60, 60);
            // 
            // btnColor
            // 
            btnColor.Location = new Point(12, 120);
            btnColor.Name = "btnColor";
            btnColor.Size = new Size(110, 32);
            btnColor.TabIndex = 3;
            btnColor.Text = "Pick Color";
            btnColor.UseVisualStyleBackColor = true;
            btnColor.Click += new EventHandler(btnColor_Click);
            // 
            // label_RedValue / lblRed
            // 
            label_RedValue.Location = new Point(198, 108);
            label_RedValue.Name = "label_RedValue";
            label_RedValue.Size = new Size(70, 20);
            label_RedValue.Text = "Red :";
            label_RedValue.TextAlign = ContentAlignment.MiddleRight;
            lblRed.Location = new Point(272, 108);
            lblRed.Name = "lblRed";
            lblRed.Size = new Size(50, 20);
            lblRed.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // label_GreenValue / lblGreen
            // 
            label_GreenValue.Location = new Point(198, 128);
            label_GreenValue.Name = "label_GreenValue";
            label_GreenValue.Size = new Size(70, 20);
            label_GreenValue.Text = "Green :";
            label_GreenValue.TextAlign = ContentAlignment.MiddleRight;
            lblGreen.Location = new Point(272, 128);
            lblGreen.Name = "lblGreen";
            lblGreen.Size = new Size(50, 20);
            lblGreen.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // label_BlueValue / lblBlue
            // 
            label_BlueValue.Location = new Point(198, 148);
            label_BlueValue.Name = "label_BlueValue";
            label_BlueValue.Size = new Size(70, 20);
            label_BlueValue.Text = "Blue :";
            label_BlueValue.TextAlign = ContentAlignment.MiddleRight;
            lblBlue.Location = new Point(272, 148);
            lblBlue.Name = "lblBlue";
            lblBlue.Size = new Size(50, 20);
            lblBlue.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // btnOK
            // 
            btnOK.Location = new Point(168, 184);
            btnOK.Name = "btnOK";
            btnOK.Size = new Size(76, 32);
            btnOK.TabIndex = 4;
            btnOK.Text = "OK";
            btnOK.UseVisualStyleBackColor = true;
            btnOK.Click += new EventHandler(btnOK_Click);
            // 
            // btnCancel
            // 
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new Point(252, 184);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new Size(76, 32);
            btnCancel.TabIndex = 5;
            btnCancel.Text = "Cancel";
            btnCancel.UseVisualStyleBackColor = true;
            // 
            // frmNewColor
            // 
            this.AcceptButton = btnOK;
            this.CancelButton = btnCancel;
            this.ClientSize = new Size(342, 228);
            this.Controls.Add(label_BrandName);
            this.Controls.Add(txtBrandName);
            this.Controls.Add(label_ColorName);
            this.Controls.Add(txtColorName);
            this.Controls.Add(label_ColorNo);
            this.Controls.Add(txtColorNo);
            this.Controls.Add(btnColor);
            this.Controls.Add(panelColor);
            this.Controls.Add(label_RedValue);
            this.Controls.Add(lblRed);
            this.Controls.Add(label_GreenValue);
            this.Controls.Add(lblGreen);
            this.Controls.Add(label_BlueValue);
            this.Controls.Add(lblBlue);
            this.Controls.Add(btnOK);
            this.Controls.Add(btnCancel);
            this.Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmNewColor";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Edit Color";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
