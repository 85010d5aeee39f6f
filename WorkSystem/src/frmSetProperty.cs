/*
 * Edits the fill on/off, fill colour, line colour and rotation of a selection in one dialog.
 * SetValues must be called before showing: it records the starting values and loads them into the
 * controls, and it enables the fill and rotation parts only when the caller allows them. After OK,
 * each *Changed property compares the current control state with those recorded values, and
 * FillType, FillColor, PenColor and Rotation give the new values. The colours live only as the
 * BackColor of the two colour buttons, which PickColor updates from a ColorDialog.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CommonLib;

namespace WorkSystem
{
    /// <summary>
    /// Fill colour and fill on/off, line colour and rotation of the selection (WorkArea.SetProperty).
    /// The caller sets the current values before showing it and reads back, after OK, what was
    /// changed: FillType (-1 no fill choice, 0 unfilled, 1 filled), FillChanged, PenChanged and
    /// RotationChanged.
    /// </summary>
    public class frmSetProperty : Form
    {
        private IContainer components = null;
        private Label label_FillColor;
        private Button btnFillColor;
        private CheckBox chkFilled;
        private Label label_LineColor;
        private Button btnLineColor;
        private Label label_Rotation;
        private NumericUpDown numRotation;
        private Label label_Degree;
        private Button btnOK;
        private Button btnCancel;

        /// <summary>
        /// Starting values recorded by SetValues. The *Changed properties compare against them, so
        /// SetValues has to run first.
        /// </summary>
        private int _initRotation;
        private bool _initFilled;
        private Color _initFillColor;
        private Color _initPenColor;

        public frmSetProperty()
        {
            InitializeComponent();
            if (Settings.curLanguage != null)
            {
                Settings.curLanguage.ApplyControls(this);
            }
        }

        /// <summary>Sets the values the dialog opens with.</summary>
        public void SetValues(bool bCanFill, bool bFilled, Color fillColor, Color penColor, bool bCanRotate, int rotation)
        {
            _initFilled = bFilled;
            _initFillColor = fillColor;
            _initPenColor = penColor;
            // Reduced the same way the control will hold it, e.g. 400 becomes 40. This lets
            // RotationChanged compare like with like and keeps the assignment below within
            // -360..360.
            _initRotation = rotation % 360;

            chkFilled.Checked = bFilled;
            // chkFilled.Enabled doubles as the "can fill" flag that FillType and FillChanged read
            // later.
            chkFilled.Enabled = bCanFill;
            btnFillColor.Enabled = bCanFill;
            btnFillColor.BackColor = fillColor;
            btnLineColor.BackColor = penColor;
            numRotation.Value = _initRotation;
            // numRotation.Enabled is likewise the "can rotate" flag read by RotationChanged.
            numRotation.Enabled = bCanRotate;
        }

        public int FillType
        {
            get
            {
                // Returns -1 whenever filling is not allowed, whatever the check box shows.
                if (!chkFilled.Enabled)
                {
                    return -1;
                }
                return chkFilled.Checked ? 1 : 0;
            }
        }

        public bool FillChanged
        {
            // A fill change counts only when filling is allowed. Then either the check box or the
            // colour differing from its starting value is enough.
            get { return chkFilled.Enabled && (chkFilled.Checked != _initFilled || btnFillColor.BackColor != _initFillColor); }
        }

        public Color FillColor
        {
            get { return btnFillColor.BackColor; }
        }

        public bool PenChanged
        {
            // The line colour has no enable flag, so any colour that differs from the starting one
            // counts as a change.
            get { return btnLineColor.BackColor != _initPenColor; }
        }

        public Color PenColor
        {
            get { return btnLineColor.BackColor; }
        }

        public bool RotationChanged
        {
            // When rotation is disabled this is false, even if the value differs from the start.
            get { return numRotation.Enabled && (int)numRotation.Value != _initRotation; }
        }

        public int Rotation
        {
            get { return (int)numRotation.Value; }
        }

        private void PickColor(Button btn)
        {
            // The dialog opens on the button's current colour. On Cancel the button keeps that
            // colour, so nothing counts as changed.
            ColorDialog dlg = new ColorDialog();
            dlg.Color = btn.BackColor;
            dlg.FullOpen = true;
            if (dlg.ShowDialog(this) == DialogResult.OK)
            {
                btn.BackColor = dlg.Color;
            }
            // A new ColorDialog is created on each click, so it is disposed here after use.
            dlg.Dispose();
        }

        private void btnFillColor_Click(object sender, EventArgs e)
        {
            PickColor(btnFillColor);
        }

        private void btnLineColor_Click(object sender, EventArgs e)
        {
            PickColor(btnLineColor);
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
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

        /// <summary>
        /// The form font applies to all the controls. The colour buttons have
        /// UseVisualStyleBackColor false so that their BackColor shows the chosen colour.
        /// </summary>
        private void InitializeComponent()
        {
            this.label_FillColor = new System.Windows.Forms.Label();
            this.btnFillColor = new System.Windows.Forms.Button();
            this.chkFilled = new System.Windows.Forms.CheckBox();
            this.label_LineColor = new System.Windows.Forms.Label();
            this.btnLineColor = new System.Windows.Forms.Button();
            this.label_Rotation = new System.Windows.Forms.Label();
            this.numRotation = new System.Windows.Forms.NumericUpDown();
            this.label_Degree = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.numRotation)).BeginInit();
            this.SuspendLayout();
            // 
            // label_FillColor
            // 
            this.label_FillColor.Location = new System.Drawing.Point(12, 16);
            this.label_FillColor.Name = "label_FillColor";
            this.label_FillColor.Size = new System.Drawing.Size(90, 22);
            this.label_FillColor.Text = "Fill Color :";
            this.label_FillColor.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // btnFillColor
            // 
            this.btnFillColor.Location = new System.Drawing.Point(108, 14);
            this.btnFillColor.Name = "btnFillColor";
            this.btnFillColor.Size = new System.Drawing.Size(60, 26);
            this.btnFillColor.TabIndex = 0;
            this.btnFillColor.UseVisualStyleBackColor = false;
            this.btnFillColor.Click += new System.EventHandler(this.btnFillColor_Click);
            // 
            // chkFilled
            // 
            this.chkFilled.Location = new System.Drawing.Point(176, 16);
            this.chkFilled.Name = "chkFilled";
            this.chkFilled.Size = new System.Drawing.Size(80, 22);
            this.chkFilled.TabIndex = 1;
            this.chkFilled.Text = "Filled";
            // 
            // label_LineColor
            // 
            this.label_LineColor.Location = new System.Drawing.Point(12, 50);
            this.label_LineColor.Name = "label_LineColor";
            this.label_LineColor.Size = new System.Drawing.Size(90, 22);
            this.label_LineColor.Text = "Line Color :";
            this.label_LineColor.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // btnLineColor
            // 
            this.btnLineColor.Location = new System.Drawing.Point(108, 48);
            this.btnLineColor.Name = "btnLineColor";
            this.btnLineColor.Size = new System.Drawing.Size(60, 26);
            this.btnLineColor.TabIndex = 2;
            this.btnLineColor.UseVisualStyleBackColor = false;
            this.btnLineColor.Click += new System.EventHandler(this.btnLineColor_Click);
            // 
            // label_Rotation
            // 
            this.label_Rotation.Location = new System.Drawing.Point(12, 84);
            this.label_Rotation.Name = "label_Rotation";
            this.label_Rotation.Size = new System.Drawing.Size(90, 22);
            this.label_Rotation.Text = "Rotation :";
            this.label_Rotation.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // numRotation
            // 
            this.numRotation.Location = new System.Drawing.Point(108, 84);
            this.numRotation.Maximum = new decimal(new int[] { 360, 0, 0, 0 });
            this.numRotation.Minimum = new decimal(new int[] { 360, 0, 0, -2147483648 });
            this.numRotation.Name = "numRotation";
            this.numRotation.Size = new System.Drawing.Size(80, 22);
            this.numRotation.TabIndex = 3;
            this.numRotation.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label_Degree
            // 
            this.label_Degree.Location = new System.Drawing.Point(192, 84);
            this.label_Degree.Name = "label_Degree";
            this.label_Degree.Size = new System.Drawing.Size(60, 22);
            this.label_Degree.Text = "degree";
            this.label_Degree.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(62, 124);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(80, 30);
            this.btnOK.TabIndex = 4;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(152, 124);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(80, 30);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // frmSetProperty
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(280, 168);
            this.Controls.Add(this.label_FillColor);
            this.Controls.Add(this.btnFillColor);
            this.Controls.Add(this.chkFilled);
            this.Controls.Add(this.label_LineColor);
            this.Controls.Add(this.btnLineColor);
            this.Controls.Add(this.label_Rotation);
            this.Controls.Add(this.numRotation);
            this.Controls.Add(this.label_Degree);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmSetProperty";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Set Property";
            ((System.ComponentModel.ISupportInitialize)(this.numRotation)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
