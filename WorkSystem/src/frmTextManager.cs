/*
 * Modal dialog that collects a text, a font, a size, a rotation and a spacing value. The
 * constructor fills the font combo from the font list in the same order, so a combo index
 * addresses the same entry in _fontList, and FontFileName and FontName read back through that
 * index. Callers set the properties, show the dialog and read them back after an OK result. The
 * dialog closes with OK only when the text is not blank and a font is selected; Cancel closes
 * through the button's own DialogResult.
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
    /// Text of a text design (WorkArea.BuildTextManagerObject / EditTextDesignObject): the text,
    /// one of the font files the work area found, the size, and on the property page the rotation
    /// and the widened spacing. Each font is given as its name and its file path.
    /// </summary>
    public class frmTextManager : Form
    {
        private IContainer components = null;
        private TabControl tabText;
        private TabPage tabPage_EditText;
        private TabPage tabPage_TextProperty;
        private Label label_NormalText;
        private TextBox txtText;
        private Label label_NormalFont;
        private ComboBox cboFont;
        private Label label_NormalSize;
        private NumericUpDown numSize;
        private Label label_Rotate;
        private NumericUpDown numRotate;
        private Label label_Space;
        private NumericUpDown numSpace;
        private Button btnOK;
        private Button btnCancel;

        /// <summary>
        /// Kept in the same order as the cboFont items. Key is the name shown in the combo, Value
        /// is the font file path.
        /// </summary>
        private List<KeyValuePair<string, string>> _fontList;

        /// <param name="FontList">Font name and font file path of each font offered.</param>
        public frmTextManager(List<KeyValuePair<string, string>> FontList)
        {
            InitializeComponent();
            _fontList = FontList;
            for (int i = 0; i < _fontList.Count; i++)
            {
                cboFont.Items.Add(_fontList[i].Key);
            }
            if (cboFont.Items.Count > 0)
            {
                // With an empty list nothing is selected, so the OK button cannot close the
                // dialog.
                cboFont.SelectedIndex = 0;
            }
            if (Settings.curLanguage != null)
            {
                Settings.curLanguage.ApplyControls(this);
            }
        }

        /// <summary>Opens on the text property page instead of the text page.</summary>
        public bool ShowPropertyPage
        {
            set { tabText.SelectedTab = value ? tabPage_TextProperty : tabPage_EditText; }
        }

        public string TextValue
        {
            get { return txtText.Text; }
            set { txtText.Text = value; }
        }

        /// <summary>Selects the font whose file path ends with the given file name.</summary>
        public string FontFileName
        {
            get
            {
                int idx = cboFont.SelectedIndex;
                // With no selection the result is "", not a path.
                return idx >= 0 ? _fontList[idx].Value : "";
            }
            set
            {
                for (int i = 0; i < _fontList.Count; i++)
                {
                    // Matches the end of the path, ignoring case, and the first match wins. For
                    // example, "arial.ttf" matches "C:\Fonts\ARIAL.TTF". If nothing matches, the
                    // current selection stays as it is.
                    if (_fontList[i].Value.EndsWith(value, StringComparison.OrdinalIgnoreCase))
                    {
                        cboFont.SelectedIndex = i;
                        break;
                    }
                }
            }
        }

        public string FontName
        {
            get
            {
                int idx = cboFont.SelectedIndex;
                return idx >= 0 ? _fontList[idx].Key : "";
            }
        }

        public int TextSize
        {
            get { return (int)numSize.Value; }
            // Clamped to the spin box range of 1 to 500, so 600 becomes 500 and 0 becomes 1.
            set { numSize.Value = Math.Max(numSize.Minimum, Math.Min(numSize.Maximum, value)); }
        }

        public int Rotation
        {
            get { return (int)numRotate.Value; }
            // The remainder keeps the sign of the value, so 450 becomes 90 and -450 becomes -90.
            // Both stay inside the -360 to 360 range.
            set { numRotate.Value = value % 360; }
        }

        public int Space
        {
            get { return (int)numSpace.Value; }
            // Clamped to the -100 to 100 range of the spin box.
            set { numSpace.Value = Math.Max(numSpace.Minimum, Math.Min(numSpace.Maximum, value)); }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // A text needs some letters and a font to be built from.
            if (txtText.Text.Trim() == "" || cboFont.SelectedIndex < 0)
            {
                // Returns without setting DialogResult, so the dialog stays open and shows no
                // message.
                return;
            }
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

        private void InitializeComponent()
        {
            this.tabText = new System.Windows.Forms.TabControl();
            this.tabPage_EditText = new System.Windows.Forms.TabPage();
            this.tabPage_TextProperty = new System.Windows.Forms.TabPage();
            this.label_NormalText = new System.Windows.Forms.Label();
            this.txtText = new System.Windows.Forms.TextBox();
            this.label_NormalFont = new System.Windows.Forms.Label();
            this.cboFont = new System.Windows.Forms.ComboBox();
            this.label_NormalSize = new System.Windows.Forms.Label();
            this.numSize = new System.Windows.Forms.NumericUpDown();
            this.label_Rotate = new System.Windows.Forms.Label();
            this.numRotate = new System.Windows.Forms.NumericUpDown();
            this.label_Space = new System.Windows.Forms.Label();
            this.numSpace = new System.Windows.Forms.NumericUpDown();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.numSize)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numRotate)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numSpace)).BeginInit();
            this.tabText.SuspendLayout();
            this.tabPage_EditText.SuspendLayout();
            this.tabPage_TextProperty.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabText
            // 
            this.tabText.Controls.Add(this.tabPage_EditText);
            this.tabText.Controls.Add(this.tabPage_TextProperty);
            this.tabText.Location = new System.Drawing.Point(8, 8);
            this.tabText.Name = "tabText";
            this.tabText.SelectedIndex = 0;
            this.tabText.Size = new System.Drawing.Size(344, 150);
            this.tabText.TabIndex = 0;
            // 
            // tabPage_EditText
            // 
            this.tabPage_EditText.Controls.Add(this.label_NormalText);
            this.tabPage_EditText.Controls.Add(this.txtText);
            this.tabPage_EditText.Controls.Add(this.label_NormalFont);
            this.tabPage_EditText.Controls.Add(this.cboFont);
            this.tabPage_EditText.Controls.Add(this.label_NormalSize);
            this.tabPage_EditText.Controls.Add(this.numSize);
            this.tabPage_EditText.Name = "tabPage_EditText";
            this.tabPage_EditText.Text = "Edit Text";
            // 
            // label_NormalText
            // 
            this.label_NormalText.Location = new System.Drawing.Point(8, 12);
            this.label_NormalText.Name = "label_NormalText";
            this.label_NormalText.Size = new System.Drawing.Size(70, 22);
            this.label_NormalText.Text = "Text：";
            this.label_NormalText.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // txtText
            // 
            this.txtText.Location = new System.Drawing.Point(84, 12);
            this.txtText.Name = "txtText";
            this.txtText.Size = new System.Drawing.Size(240, 22);
            this.txtText.TabIndex = 0;
            // 
            // label_NormalFont
            // 
            this.label_NormalFont.Location = new System.Drawing.Point(8, 46);
            this.label_NormalFont.Name = "label_NormalFont";
            this.label_NormalFont.Size = new System.Drawing.Size(70, 22);
            this.label_NormalFont.Text = "Font：";
            this.label_NormalFont.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // cboFont
            // 
            this.cboFont.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboFont.Location = new System.Drawing.Point(84, 46);
            this.cboFont.Name = "cboFont";
            this.cboFont.Size = new System.Drawing.Size(240, 22);
            this.cboFont.TabIndex = 1;
            // 
            // label_NormalSize
            // 
            this.label_NormalSize.Location = new System.Drawing.Point(8, 80);
            this.label_NormalSize.Name = "label_NormalSize";
            this.label_NormalSize.Size = new System.Drawing.Size(70, 22);
            this.label_NormalSize.Text = "Size：";
            this.label_NormalSize.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // numSize
            // 
            this.numSize.Location = new System.Drawing.Point(84, 80);
            this.numSize.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numSize.Maximum = new decimal(new int[] { 500, 0, 0, 0 });
            this.numSize.Value = new decimal(new int[] { 15, 0, 0, 0 });
            this.numSize.Name = "numSize";
            this.numSize.Size = new System.Drawing.Size(80, 22);
            this.numSize.TabIndex = 2;
            // 
            // tabPage_TextProperty
            // 
            this.tabPage_TextProperty.Controls.Add(this.label_Rotate);
            this.tabPage_TextProperty.Controls.Add(this.numRotate);
            this.tabPage_TextProperty.Controls.Add(this.label_Space);
            this.tabPage_TextProperty.Controls.Add(this.numSpace);
            this.tabPage_TextProperty.Name = "tabPage_TextProperty";
            this.tabPage_TextProperty.Text = "Set Text Property";
            // 
            // label_Rotate
            // 
            this.label_Rotate.Location = new System.Drawing.Point(8, 12);
            this.label_Rotate.Name = "label_Rotate";
            this.label_Rotate.Size = new System.Drawing.Size(110, 22);
            this.label_Rotate.Text = "Rotation：";
            this.label_Rotate.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // numRotate
            // 
            this.numRotate.Location = new System.Drawing.Point(124, 12);
            this.numRotate.Minimum = new decimal(new int[] { 360, 0, 0, -2147483648 });
            this.numRotate.Maximum = new decimal(new int[] { 360, 0, 0, 0 });
            this.numRotate.Name = "numRotate";
            this.numRotate.Size = new System.Drawing.Size(80, 22);
            this.numRotate.TabIndex = 0;
            // 
            // label_Space
            // 
            this.label_Space.Location = new System.Drawing.Point(8, 46);
            this.label_Space.Name = "label_Space";
            this.label_Space.Size = new System.Drawing.Size(110, 22);
            this.label_Space.Text = "Widen Spacing：";
            this.label_Space.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // numSpace
            // 
            this.numSpace.Location = new System.Drawing.Point(124, 46);
            this.numSpace.Minimum = new decimal(new int[] { 100, 0, 0, -2147483648 });
            this.numSpace.Maximum = new decimal(new int[] { 100, 0, 0, 0 });
            this.numSpace.Name = "numSpace";
            this.numSpace.Size = new System.Drawing.Size(80, 22);
            this.numSpace.TabIndex = 1;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(180, 166);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(80, 30);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(270, 166);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(80, 30);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // frmTextManager
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(360, 206);
            this.Controls.Add(this.tabText);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmTextManager";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Text Manager";
            ((System.ComponentModel.ISupportInitialize)(this.numSize)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numRotate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numSpace)).EndInit();
            this.tabPage_EditText.ResumeLayout(false);
            this.tabPage_EditText.PerformLayout();
            this.tabPage_TextProperty.ResumeLayout(false);
            this.tabText.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
