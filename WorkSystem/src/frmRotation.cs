/*
 * Modal dialog with a single NumericUpDown limited to -360..360 degrees. Rotation writes a reduced
 * value into that control and reads it back as an int. OK sets DialogResult.OK, and Cancel closes
 * through its own DialogResult.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CommonLib;

namespace WorkSystem
{
    /// <summary>
    /// Asks for the rotation of the selection in whole degrees. The caller sets Rotation before
    /// showing the dialog and reads it back after OK.
    /// </summary>
    public class frmRotation : Form
    {
        private IContainer components = null;
        private Label label_Rotation;
        private NumericUpDown numRotation;
        private Label label_Degree;
        private Button btnOK;
        private Button btnCancel;

        public frmRotation()
        {
            InitializeComponent();
            if (Settings.curLanguage != null)
            {
                Settings.curLanguage.ApplyControls(this);
            }
        }

        /// <summary>
        /// Rotation in degrees. A value outside -360..360 is brought into that range.
        /// </summary>
        public int Rotation
        {
            get { return (int)numRotation.Value; }
            set
            {
                // C# remainder keeps the sign of the dividend, e.g. 450 gives 90 and -450 gives
                // -90. The result lies in -359..359, inside the control's limits, so assigning
                // Value cannot throw.
                int rotation = value % 360;
                numRotation.Value = rotation;
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Nothing is checked here because the control already holds its value inside
            // -360..360.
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
            this.label_Rotation = new System.Windows.Forms.Label();
            this.numRotation = new System.Windows.Forms.NumericUpDown();
            this.label_Degree = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.numRotation)).BeginInit();
            this.SuspendLayout();
            // 
            // label_Rotation
            // 
            this.label_Rotation.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label_Rotation.Location = new System.Drawing.Point(12, 20);
            this.label_Rotation.Name = "label_Rotation";
            this.label_Rotation.Size = new System.Drawing.Size(90, 22);
            this.label_Rotation.TabIndex = 0;
            this.label_Rotation.Text = "Rotation :";
            this.label_Rotation.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // numRotation
            // 
            this.numRotation.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.numRotation.Location = new System.Drawing.Point(108, 20);
            this.numRotation.Maximum = new decimal(new int[] { 360, 0, 0, 0 });
            this.numRotation.Minimum = new decimal(new int[] { 360, 0, 0, -2147483648 });
            this.numRotation.Name = "numRotation";
            this.numRotation.Size = new System.Drawing.Size(80, 22);
            this.numRotation.TabIndex = 1;
            this.numRotation.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label_Degree
            // 
            this.label_Degree.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label_Degree.Location = new System.Drawing.Point(192, 20);
            this.label_Degree.Name = "label_Degree";
            this.label_Degree.Size = new System.Drawing.Size(50, 22);
            this.label_Degree.TabIndex = 2;
            this.label_Degree.Text = "degree";
            this.label_Degree.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // btnOK
            // 
            this.btnOK.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnOK.Location = new System.Drawing.Point(62, 62);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(80, 30);
            this.btnOK.TabIndex = 3;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnCancel.Location = new System.Drawing.Point(152, 62);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(80, 30);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // frmRotation
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(256, 106);
            this.Controls.Add(this.label_Rotation);
            this.Controls.Add(this.numRotation);
            this.Controls.Add(this.label_Degree);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmRotation";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Rotate";
            ((System.ComponentModel.ISupportInitialize)(this.numRotation)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
