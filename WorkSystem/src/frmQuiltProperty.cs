/*
 * Dialog that rescales the selected shape, either by whole percentages or by sizes in millimetres,
 * and can also set its rotation. The constructor reads the selected object's size rectangle once
 * and turns it into the millimetre units used by the real-size fields. Load copies that size and
 * the caller's Rotation into the controls. After that, the two ValueChanged handlers keep the
 * percent and millimetre fields in step. They share LastEdit and the bAllowMaintain guard with
 * MaintainRatio, so values set from code do not loop back through the handlers. OK turns the
 * checked mode into ratioWidth and ratioHeight and folds Rotation into a non-negative angle.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CommonLib;

namespace WorkSystem
{
    /// <summary>
    /// Resize and rotate dialog for the selected shape. Callers read ratioWidth, ratioHeight and
    /// Rotation after it returns DialogResult.OK.
    /// </summary>
    public class frmQuiltProperty : System.Windows.Forms.Form
    {
        #region Variable

        /// <summary>
        /// Scale factors relative to the shape's size when the dialog opened. 1 means unchanged;
        /// 1.5 means 150%.
        /// </summary>
        public float ratioWidth = 1;
        public float ratioHeight = 1;

        //record last state for set width or height
        private enum LastEditState
        {
            None,
            Width,
            Height
        };
        /// <summary>
        /// Which side the user changed last. None until the first edit, and again after Default, so
        /// MaintainRatio has nothing to copy.
        /// </summary>
        private LastEditState LastEdit;

        /// <summary>
        /// While false, the ValueChanged handlers return at once. Code that sets a field clears it
        /// so the change is not echoed back into the other fields.
        /// </summary>
        private bool bAllowMaintain = true;

        /// <summary>
        /// Both must be set before the form loads, because Load reads them.
        /// </summary>
        public bool bCanRotate;
        /// <summary>
        /// Holds the starting angle on input. After OK it holds the folded angle, and only while
        /// bCanRotate is true; otherwise it keeps whatever the caller set.
        /// </summary>
        public int Rotation;

        #endregion
        #region Function
        //*******************
        //construct function
        //*******************
        private WorkArea WA;
        /// <summary>
        /// Original size of the selection, in the units of the real-size fields. Every percent and
        /// millimetre conversion in the dialog is measured against it, and only the constructor
        /// assigns it.
        /// </summary>
        private SizeF sizeShape;
        /// <summary>
        /// The size is captured here once. A selection change after construction therefore does not
        /// reach the dialog.
        /// </summary>
        public frmQuiltProperty(WorkArea tWA)
        {
            InitializeComponent();
            WA = tWA;
            var gd = WA.GraphicsData;
            var aobj = gd.GetSelectedObject();
            // With nothing selected, sizeShape stays 0 x 0.
            if (aobj == null)
                return;
            // sizeShape is in the units of the mm fields. For example, a width of 2000 at
            // RealScaleX 4 gives 2000 / 4 / 10 = 50.0.
            var rc = aobj.SizeRectangle;

            //size
            sizeShape = new SizeF(rc.Width / (float)WA.RealScaleX / (float)10, rc.Height / (float)WA.RealScaleY / (float)10);
        }

        //**************
        //load function
        //**************

        private void frmQuiltProperty_Load(object sender, System.EventArgs e)
        {
            // Ratio mode is chosen on every load. Both radio buttons sit in groupBox1, so checking
            // this one unchecks radioButton_RealSize. Neither has a handler, so the code reads the
            // mode from Checked whenever it needs it.
            radioButton_SizeRatio.Checked = true;

            //real size
            bAllowMaintain = false;


            // Rounded to one decimal to match DecimalPlaces = 1. The Value setter throws outside
            // the designer range of 5.0 to 10000.
            numUpDown_WReal.Value = Math.Min(numUpDown_WReal.Maximum, Math.Max(numUpDown_WReal.Minimum, decimal.Parse(sizeShape.Width.ToString("0.0"))));
            numUpDown_HReal.Value = Math.Min(numUpDown_HReal.Maximum, Math.Max(numUpDown_HReal.Minimum, decimal.Parse(sizeShape.Height.ToString("0.0"))));
            bAllowMaintain = true;
            //args
            LastEdit = LastEditState.None;


            // Rotation must lie within numRotation's range of -360 to 360, because the
            // NumericUpDown Value setter throws outside Minimum and Maximum.
            if (bCanRotate)
            {
                numRotation.Value = Rotation;
            }
            else
            {
                // The control keeps its default and is never read, because btnOK_Click also checks
                // bCanRotate.
                numRotation.Enabled = false;
            }
        }

        //**************
        //button event function
        //**************
        private void btnDefault_Click(object sender, System.EventArgs e)
        {
            //ratio size
            bAllowMaintain = false;
            // The chained assignment sets the width percent first, then the height. Because the
            // guard was cleared above, neither assignment runs numUpDown_Ratio_ValueChanged. 100%
            // stands for the original size.
            numUpDown_HRatio.Value = numUpDown_WRatio.Value = 100;

            //real size
            numUpDown_WReal.Value = Math.Min(numUpDown_WReal.Maximum, Math.Max(numUpDown_WReal.Minimum, decimal.Parse(sizeShape.Width.ToString("0.0"))));
            numUpDown_HReal.Value = Math.Min(numUpDown_HReal.Maximum, Math.Max(numUpDown_HReal.Minimum, decimal.Parse(sizeShape.Height.ToString("0.0"))));
            bAllowMaintain = true;
            //args 
            LastEdit = LastEditState.None;
        }

        /// <summary>
        /// Setting DialogResult closes the modal dialog.
        /// </summary>
        private void btnOK_Click(object sender, System.EventArgs e)
        {
            // Only the checked mode's fields are read; the other mode's values play no part in the
            // result.
            if (radioButton_SizeRatio.Checked)
            {
                // Whole percent only, so 150 becomes 1.5.
                ratioWidth = ((int)numUpDown_WRatio.Value) / (float)100.0;
                ratioHeight = ((int)numUpDown_HRatio.Value) / (float)100.0;
            }
            else
            {
                // Ratio against the original size, so 75.0 mm on a 50.0 mm shape becomes 1.5.
                ratioWidth = (float)numUpDown_WReal.Value / sizeShape.Width;
                // These are float divisions. With nothing selected, sizeShape is 0 x 0 and the
                // ratio comes out as infinity instead of throwing.
                ratioHeight = (float)numUpDown_HReal.Value / sizeShape.Height;
            }

            // When rotation is off, Rotation is not touched, so the caller's value comes back
            // unchanged.
            if (bCanRotate)
            {
                Rotation = (int)numRotation.Value;
                // Examples: 360 becomes 0 and -90 becomes 270. numRotation allows -360 to 360.
                if (Rotation > 0)
                {
                    Rotation = (Rotation) % 360;
                }
                else if (Rotation < 0)
                {
                    // For -360 the remainder is 0, so the result here is 360.
                    Rotation = 360 + (Rotation % 360);
                }
            }

            this.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Turning this on first copies the last-edited side across, then refreshes the fields of
        /// the inactive mode. With LastEdit None and the box unchecked, nothing is refreshed.
        /// </summary>
        private void checkBox_MaintainRatio_CheckedChanged(object sender, System.EventArgs e)
        {
            // MaintainRatio runs before the refresh, so the side it copies is included in the
            // fields updated below.
            if (checkBox_MaintainRatio.Checked)
            {
                MaintainRatio();
            }

            // In ratio mode the millimetre fields are rebuilt from the percentages; the else
            // branch does the reverse.
            if (radioButton_SizeRatio.Checked)
            {
                bAllowMaintain = false;
                // With the box checked, both sides are refreshed. With it unchecked, only the side
                // in LastEdit is refreshed.
                if (LastEdit == LastEditState.Width || checkBox_MaintainRatio.Checked)
                {
                    // Percent to mm: 50.0 mm at 150% is 75.0. The result is clamped because the
                    // Value setter throws outside Minimum/Maximum.
                    decimal tmpV = decimal.Parse((sizeShape.Width * ((float)numUpDown_WRatio.Value / (float)100)).ToString("0.0"));
                    if (tmpV < numUpDown_WReal.Minimum) tmpV = numUpDown_WReal.Minimum;
                    if (tmpV > numUpDown_WReal.Maximum) tmpV = numUpDown_WReal.Maximum;

                    numUpDown_WReal.Value = tmpV;
                }
                if (LastEdit == LastEditState.Height || checkBox_MaintainRatio.Checked)
                {
                    // Same step for height, for example 25.0 mm at 80% gives 20.0.
                    decimal tmpV = decimal.Parse((sizeShape.Height * ((float)numUpDown_HRatio.Value / (float)100)).ToString("0.0"));
                    if (tmpV < numUpDown_HReal.Minimum) tmpV = numUpDown_HReal.Minimum;
                    if (tmpV > numUpDown_HReal.Maximum) tmpV = numUpDown_HReal.Maximum;

                    numUpDown_HReal.Value = tmpV;
                }
                bAllowMaintain = true;
            }
            else
            {
                bAllowMaintain = false;
                if (LastEdit == LastEditState.Width || checkBox_MaintainRatio.Checked)
                {
                    // Mm to a whole percent: 75.0 / 50.0 * 100 is 150.
                    decimal tmpV = decimal.Parse((((float)numUpDown_WReal.Value / sizeShape.Width) * ((float)100)).ToString("0"));
                    if (tmpV < numUpDown_WRatio.Minimum) tmpV = numUpDown_WRatio.Minimum;
                    if (tmpV > numUpDown_WRatio.Maximum) tmpV = numUpDown_WRatio.Maximum;

                    numUpDown_WRatio.Value = tmpV;
                }
                if (LastEdit == LastEditState.Height || checkBox_MaintainRatio.Checked)
                {
                    // Rounded by the "0" format, so 37.4 / 25.0 * 100 = 149.6 shows as 150.
                    decimal tmpV = decimal.Parse((((float)numUpDown_HReal.Value / sizeShape.Height) * ((float)100)).ToString("0"));
                    if (tmpV < numUpDown_HRatio.Minimum) tmpV = numUpDown_HRatio.Minimum;
                    if (tmpV > numUpDown_HRatio.Maximum) tmpV = numUpDown_HRatio.Maximum;

                    numUpDown_HRatio.Value = tmpV;
                }
                bAllowMaintain = true;
            }
        }

        /// <summary>
        /// Shared handler for both percent fields. It records which side changed and mirrors it
        /// when the aspect box is checked. It then rewrites the matching millimetre field, or both
        /// fields when the box is checked.
        /// </summary>
        private void numUpDown_Ratio_ValueChanged(object sender, System.EventArgs e)
        {
            try
            {
                // Assignments made below raise ValueChanged on the other controls. This check
                // stops them from re-entering.
                if (!bAllowMaintain) return;

                // Width and height are told apart by control name, so renaming the designer
                // control changes this branch.
                if (((NumericUpDown)sender).Name == "numUpDown_WRatio")
                    LastEdit = LastEditState.Width;
                else
                    LastEdit = LastEditState.Height;

                if (checkBox_MaintainRatio.Checked)
                {
                    MaintainRatio();
                }

                // MaintainRatio sets the flag back to true, so it is cleared again before the
                // other mode's fields are updated.
                bAllowMaintain = false;
                // Example: width 120% on a 50.0 mm shape writes 60.0 into numUpDown_WReal.
                if (LastEdit == LastEditState.Width || checkBox_MaintainRatio.Checked)
                {
                    decimal tmpV = decimal.Parse((sizeShape.Width * ((float)numUpDown_WRatio.Value / (float)100)).ToString("0.0"));
                    if (tmpV < numUpDown_WReal.Minimum) tmpV = numUpDown_WReal.Minimum;
                    if (tmpV > numUpDown_WReal.Maximum) tmpV = numUpDown_WReal.Maximum;

                    numUpDown_WReal.Value = tmpV;
                }
                if (LastEdit == LastEditState.Height || checkBox_MaintainRatio.Checked)
                {
                    decimal tmpV = decimal.Parse((sizeShape.Height * ((float)numUpDown_HRatio.Value / (float)100)).ToString("0.0"));
                    if (tmpV < numUpDown_HReal.Minimum) tmpV = numUpDown_HReal.Minimum;
                    if (tmpV > numUpDown_HReal.Maximum) tmpV = numUpDown_HReal.Maximum;

                    numUpDown_HReal.Value = tmpV;
                }
                bAllowMaintain = true;
            }
            catch
            {
                // Any exception would otherwise leave the flag false and silence every later edit.
                bAllowMaintain = true;
            }
        }
        //***********************
        //value change function
        //***********************
        private void numUpDown_Real_ValueChanged(object sender, System.EventArgs e)
        {
            // Mirror of the ratio handler for the millimetre fields. The edited side is recorded,
            // copied with the shape's aspect if the box is checked, then turned back into whole
            // percentages.
            try
            {
                if (!bAllowMaintain) return;

                if (((NumericUpDown)sender).Name == "numUpDown_WReal")
                    LastEdit = LastEditState.Width;
                else
                    LastEdit = LastEditState.Height;

                if (checkBox_MaintainRatio.Checked)
                {
                    MaintainRatio();
                }

                bAllowMaintain = false;
                if (LastEdit == LastEditState.Width || checkBox_MaintainRatio.Checked)
                {
                    // Example: 60.0 mm on a 50.0 mm width gives 120. Results below 10 or above
                    // 1000 are pulled into the percent range.
                    decimal tmpV = decimal.Parse((((float)numUpDown_WReal.Value / sizeShape.Width) * ((float)100)).ToString("0"));
                    if (tmpV < numUpDown_WRatio.Minimum) tmpV = numUpDown_WRatio.Minimum;
                    if (tmpV > numUpDown_WRatio.Maximum) tmpV = numUpDown_WRatio.Maximum;

                    numUpDown_WRatio.Value = tmpV;
                }
                if (LastEdit == LastEditState.Height || checkBox_MaintainRatio.Checked)
                {
                    decimal tmpV = decimal.Parse((((float)numUpDown_HReal.Value / sizeShape.Height) * ((float)100)).ToString("0"));
                    if (tmpV < numUpDown_HRatio.Minimum) tmpV = numUpDown_HRatio.Minimum;
                    if (tmpV > numUpDown_HRatio.Maximum) tmpV = numUpDown_HRatio.Maximum;

                    numUpDown_HRatio.Value = tmpV;
                }
                bAllowMaintain = true;
            }
            catch
            {
                // The exception is swallowed. Any fields set before the throw keep their new
                // values and the others keep their old ones.
                bAllowMaintain = true;
            }
        }

        /// <summary>
        /// Copies the last-edited side to the other one. In ratio mode the two percentages are made
        /// equal. In real-size mode the other side keeps the original aspect: on a 50 x 25 shape, a
        /// width of 80 gives a height of 40.
        /// </summary>
        private void MaintainRatio()
        {
            // Returns at once while another update holds the guard.
            if (!bAllowMaintain) return;
            // Nothing has been edited yet, so there is no side to copy from.
            if (LastEdit == LastEditState.None) return;

            // Cleared so that setting the opposite field does not run the handlers, which would
            // call back into this method.
            bAllowMaintain = false;
            if (radioButton_SizeRatio.Checked)
            {
                if (LastEdit == LastEditState.Width)
                {
                    // A factor of 1 copies the percent unchanged, so width 150% sets height 150%.
                    float ratio = 1;
                    this.numUpDown_HRatio.Value = (decimal)((int)(numUpDown_WRatio.Value) * ratio);
                }
                else if (LastEdit == LastEditState.Height)
                {
                    float ratio = 1;
                    this.numUpDown_WRatio.Value = (decimal)((int)(numUpDown_HRatio.Value) * ratio);
                }
            }
            else
            {
                if (LastEdit == LastEditState.Width)
                {
                    // Height over width of the original shape; on a 50 x 25 shape this is 0.5.
                    float ratio = sizeShape.Height / sizeShape.Width;
                    // The entered value is cut to whole millimetres before scaling, so 80.7 is
                    // treated as 80.
                    this.numUpDown_HReal.Value = Math.Min(numUpDown_HReal.Maximum, Math.Max(numUpDown_HReal.Minimum, (decimal)((int)(numUpDown_WReal.Value) * ratio)));
                }
                else if (LastEdit == LastEditState.Height)
                {
                    // The inverse factor for a height edit. On a 50 x 25 shape a height of 40
                    // gives a width of 80, clamped to 5.0 to 10000.
                    float ratio = sizeShape.Width / sizeShape.Height;
                    this.numUpDown_WReal.Value = Math.Min(numUpDown_WReal.Maximum, Math.Max(numUpDown_WReal.Minimum, (decimal)((int)(numUpDown_HReal.Value) * ratio)));
                }
            }
            bAllowMaintain = true;
        }

	    #endregion

	    #region Windows Form Designer generated code
	    //*********************
	    //Windows Form Designer
	    //*********************
	    private System.Windows.Forms.Label label8;
	    private System.Windows.Forms.Label label7;
	    private System.Windows.Forms.Panel panel_Ratio;
	    private System.Windows.Forms.Label label4;
	    /// <summary>
	    /// Percent fields, whole numbers from 10 to 1000, starting at 100. Both are wired to
	    /// numUpDown_Ratio_ValueChanged.
	    /// </summary>
	    private System.Windows.Forms.NumericUpDown numUpDown_WRatio;
	    private System.Windows.Forms.NumericUpDown numUpDown_HRatio;
	    private System.Windows.Forms.Label label3;
	    private System.Windows.Forms.Panel panel_RealSize;
	    /// <summary>
	    /// Millimetre fields, one decimal place, 5.0 to 10000 in steps of 0.1. Both are wired to
	    /// numUpDown_Real_ValueChanged.
	    /// </summary>
	    private System.Windows.Forms.NumericUpDown numUpDown_WReal;
	    private System.Windows.Forms.Label label6;
	    private System.Windows.Forms.NumericUpDown numUpDown_HReal;
	    private System.Windows.Forms.Label label5;
	    private System.Windows.Forms.RadioButton radioButton_SizeRatio;
	    private System.Windows.Forms.RadioButton radioButton_RealSize;
	    private System.Windows.Forms.Label label_Height;
	    private System.Windows.Forms.Label label_Width;
	    private System.Windows.Forms.Button btnDefault;
	    /// <summary>
	    /// Wired to checkBox_MaintainRatio_CheckedChanged, which runs on both checking and
	    /// unchecking.
	    /// </summary>
	    private System.Windows.Forms.CheckBox checkBox_MaintainRatio;
	    /// <summary>
	    /// Whole degrees from -360 to 360. It has no ValueChanged handler; only Load and
	    /// btnOK_Click use it.
	    /// </summary>
	    private System.Windows.Forms.NumericUpDown numRotation;
	    private System.Windows.Forms.Label label_Rotation;
	    private System.Windows.Forms.GroupBox groupBox1;
	    private System.Windows.Forms.GroupBox groupBox2;
	    /// <summary>
	    /// Its DialogResult is Cancel and the form's CancelButton points to it. Clicking it or
	    /// pressing Escape closes the form without reaching btnOK_Click, so ratioWidth, ratioHeight
	    /// and Rotation keep their earlier values.
	    /// </summary>
	    private System.Windows.Forms.Button btnCancel;
	    /// <summary>
	    /// Has no DialogResult of its own. btnOK_Click sets the form's result after it has filled
	    /// in the public values.
	    /// </summary>
	    private System.Windows.Forms.Button btnOK;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

	    /// <summary>
	    /// Clean up any resources being used.
	    /// </summary>
	    protected override void Dispose( bool disposing )
	    {
		    // Components are released only when Dispose is called explicitly, not on the finalizer
		    // path.
		    if( disposing )
		    {
			    if (components != null) 
			    {
				    components.Dispose();
			    }
		    }
		    base.Dispose( disposing );
	    }

	    #region Windows Form Designer generated code
	    /// <summary>
	    /// Required method for Designer support - do not modify
	    /// the contents of this method with the code editor.
	    /// </summary>
	    private void InitializeComponent()
	    {
            this.label8 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.panel_Ratio = new System.Windows.Forms.Panel();
            this.label4 = new System.Windows.Forms.Label();
            this.numUpDown_WRatio = new System.Windows.Forms.NumericUpDown();
            this.numUpDown_HRatio = new System.Windows.Forms.NumericUpDown();
            this.label3 = new System.Windows.Forms.Label();
            this.panel_RealSize = new System.Windows.Forms.Panel();
            this.numUpDown_WReal = new System.Windows.Forms.NumericUpDown();
            this.label6 = new System.Windows.Forms.Label();
            this.numUpDown_HReal = new System.Windows.Forms.NumericUpDown();
            this.label5 = new System.Windows.Forms.Label();
            this.radioButton_SizeRatio = new System.Windows.Forms.RadioButton();
            this.radioButton_RealSize = new System.Windows.Forms.RadioButton();
            this.label_Height = new System.Windows.Forms.Label();
            this.label_Width = new System.Windows.Forms.Label();
            this.btnDefault = new System.Windows.Forms.Button();
            this.checkBox_MaintainRatio = new System.Windows.Forms.CheckBox();
            this.numRotation = new System.Windows.Forms.NumericUpDown();
            this.label_Rotation = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.panel_Ratio.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numUpDown_WRatio)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numUpDown_HRatio)).BeginInit();
            this.panel_RealSize.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numUpDown_WReal)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numUpDown_HReal)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numRotation)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // label8
            // 
            this.label8.Location = new System.Drawing.Point(35, 94);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(96, 19);
            this.label8.TabIndex = 26;
            this.label8.Text = "(5.0 ~ 10000)";
            this.label8.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label7
            // 
            this.label7.Location = new System.Drawing.Point(35, 45);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(81, 19);
            this.label7.TabIndex = 25;
            this.label7.Text = "(10 ~ 100)";
            this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // panel_Ratio
            // 
            this.panel_Ratio.Controls.Add(this.label4);
            this.panel_Ratio.Controls.Add(this.numUpDown_WRatio);
            this.panel_Ratio.Controls.Add(this.numUpDown_HRatio);
            this.panel_Ratio.Controls.Add(this.label3);
            this.panel_Ratio.Location = new System.Drawing.Point(37, 22);
            this.panel_Ratio.Name = "panel_Ratio";
            this.panel_Ratio.Size = new System.Drawing.Size(160, 24);
            this.panel_Ratio.TabIndex = 19;
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(125, 0);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(32, 24);
            this.label4.TabIndex = 16;
            this.label4.Text = "%";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // numUpDown_WRatio
            // 
            this.numUpDown_WRatio.Location = new System.Drawing.Point(1, 1);
            this.numUpDown_WRatio.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.numUpDown_WRatio.Minimum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.numUpDown_WRatio.Name = "numUpDown_WRatio";
            this.numUpDown_WRatio.Size = new System.Drawing.Size(53, 22);
            this.numUpDown_WRatio.TabIndex = 9;
            this.numUpDown_WRatio.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.numUpDown_WRatio.ValueChanged += new System.EventHandler(this.numUpDown_Ratio_ValueChanged);
            // 
            // numUpDown_HRatio
            // 
            this.numUpDown_HRatio.Location = new System.Drawing.Point(71, 1);
            this.numUpDown_HRatio.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.numUpDown_HRatio.Minimum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.numUpDown_HRatio.Name = "numUpDown_HRatio";
            this.numUpDown_HRatio.Size = new System.Drawing.Size(53, 22);
            this.numUpDown_HRatio.TabIndex = 10;
            this.numUpDown_HRatio.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.numUpDown_HRatio.ValueChanged += new System.EventHandler(this.numUpDown_Ratio_ValueChanged);
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(56, 1);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(14, 22);
            this.label3.TabIndex = 15;
            this.label3.Text = "x";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // panel_RealSize
            // 
            this.panel_RealSize.Controls.Add(this.numUpDown_WReal);
            this.panel_RealSize.Controls.Add(this.label6);
            this.panel_RealSize.Controls.Add(this.numUpDown_HReal);
            this.panel_RealSize.Controls.Add(this.label5);
            this.panel_RealSize.Location = new System.Drawing.Point(37, 70);
            this.panel_RealSize.Name = "panel_RealSize";
            this.panel_RealSize.Size = new System.Drawing.Size(160, 24);
            this.panel_RealSize.TabIndex = 20;
            // 
            // numUpDown_WReal
            // 
            this.numUpDown_WReal.DecimalPlaces = 1;
            this.numUpDown_WReal.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.numUpDown_WReal.Location = new System.Drawing.Point(1, 0);
            this.numUpDown_WReal.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.numUpDown_WReal.Minimum = new decimal(new int[] {
            50,
            0,
            0,
            65536});
            this.numUpDown_WReal.Name = "numUpDown_WReal";
            this.numUpDown_WReal.Size = new System.Drawing.Size(53, 22);
            this.numUpDown_WReal.TabIndex = 11;
            this.numUpDown_WReal.Value = new decimal(new int[] {
            50,
            0,
            0,
            65536});
            this.numUpDown_WReal.ValueChanged += new System.EventHandler(this.numUpDown_Real_ValueChanged);
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(125, -1);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(28, 24);
            this.label6.TabIndex = 18;
            this.label6.Text = "mm";
            this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // numUpDown_HReal
            // 
            this.numUpDown_HReal.DecimalPlaces = 1;
            this.numUpDown_HReal.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.numUpDown_HReal.Location = new System.Drawing.Point(71, 0);
            this.numUpDown_HReal.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.numUpDown_HReal.Minimum = new decimal(new int[] {
            50,
            0,
            0,
            65536});
            this.numUpDown_HReal.Name = "numUpDown_HReal";
            this.numUpDown_HReal.Size = new System.Drawing.Size(53, 22);
            this.numUpDown_HReal.TabIndex = 12;
            this.numUpDown_HReal.Value = new decimal(new int[] {
            50,
            0,
            0,
            65536});
            this.numUpDown_HReal.ValueChanged += new System.EventHandler(this.numUpDown_Real_ValueChanged);
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(56, 0);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(14, 22);
            this.label5.TabIndex = 17;
            this.label5.Text = "x";
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // radioButton_SizeRatio
            // 
            this.radioButton_SizeRatio.AutoSize = true;
            this.radioButton_SizeRatio.Location = new System.Drawing.Point(12, 29);
            this.radioButton_SizeRatio.Name = "radioButton_SizeRatio";
            this.radioButton_SizeRatio.Size = new System.Drawing.Size(14, 13);
            this.radioButton_SizeRatio.TabIndex = 24;
            this.radioButton_SizeRatio.UseVisualStyleBackColor = true;
            // 
            // radioButton_RealSize
            // 
            this.radioButton_RealSize.AutoSize = true;
            this.radioButton_RealSize.Location = new System.Drawing.Point(12, 73);
            this.radioButton_RealSize.Name = "radioButton_RealSize";
            this.radioButton_RealSize.Size = new System.Drawing.Size(14, 13);
            this.radioButton_RealSize.TabIndex = 23;
            this.radioButton_RealSize.UseVisualStyleBackColor = true;
            // 
            // label_Height
            // 
            this.label_Height.Location = new System.Drawing.Point(129, 9);
            this.label_Height.Name = "label_Height";
            this.label_Height.Size = new System.Drawing.Size(48, 21);
            this.label_Height.TabIndex = 22;
            this.label_Height.Text = "Height";
            this.label_Height.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label_Width
            // 
            this.label_Width.Location = new System.Drawing.Point(45, 9);
            this.label_Width.Name = "label_Width";
            this.label_Width.Size = new System.Drawing.Size(48, 21);
            this.label_Width.TabIndex = 21;
            this.label_Width.Text = "Width";
            this.label_Width.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // btnDefault
            // 
            this.btnDefault.Location = new System.Drawing.Point(138, 108);
            this.btnDefault.Name = "btnDefault";
            this.btnDefault.Size = new System.Drawing.Size(63, 30);
            this.btnDefault.TabIndex = 27;
            this.btnDefault.Text = "Default";
            this.btnDefault.UseVisualStyleBackColor = true;
            this.btnDefault.Click += new System.EventHandler(this.btnDefault_Click);
            // 
            // checkBox_MaintainRatio
            // 
            this.checkBox_MaintainRatio.AutoSize = true;
            this.checkBox_MaintainRatio.Location = new System.Drawing.Point(12, 116);
            this.checkBox_MaintainRatio.Name = "checkBox_MaintainRatio";
            this.checkBox_MaintainRatio.Size = new System.Drawing.Size(120, 16);
            this.checkBox_MaintainRatio.TabIndex = 28;
            this.checkBox_MaintainRatio.Text = "Maintain aspect ratio";
            this.checkBox_MaintainRatio.UseVisualStyleBackColor = true;
            this.checkBox_MaintainRatio.CheckedChanged += new System.EventHandler(this.checkBox_MaintainRatio_CheckedChanged);
            // 
            // numRotation
            // 
            this.numRotation.Location = new System.Drawing.Point(87, 21);
            this.numRotation.Maximum = new decimal(new int[] {
            360,
            0,
            0,
            0});
            this.numRotation.Minimum = new decimal(new int[] {
            360,
            0,
            0,
            -2147483648});
            this.numRotation.Name = "numRotation";
            this.numRotation.Size = new System.Drawing.Size(74, 22);
            this.numRotation.TabIndex = 29;
            // 
            // label_Rotation
            // 
            this.label_Rotation.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label_Rotation.Location = new System.Drawing.Point(23, 21);
            this.label_Rotation.Name = "label_Rotation";
            this.label_Rotation.Size = new System.Drawing.Size(61, 22);
            this.label_Rotation.TabIndex = 30;
            this.label_Rotation.Text = "Rotation :";
            this.label_Rotation.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.checkBox_MaintainRatio);
            this.groupBox1.Controls.Add(this.btnDefault);
            this.groupBox1.Controls.Add(this.label8);
            this.groupBox1.Controls.Add(this.label7);
            this.groupBox1.Controls.Add(this.panel_Ratio);
            this.groupBox1.Controls.Add(this.panel_RealSize);
            this.groupBox1.Controls.Add(this.radioButton_SizeRatio);
            this.groupBox1.Controls.Add(this.radioButton_RealSize);
            this.groupBox1.Location = new System.Drawing.Point(12, 9);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(214, 149);
            this.groupBox1.TabIndex = 31;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Set size";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.numRotation);
            this.groupBox2.Controls.Add(this.label_Rotation);
            this.groupBox2.Location = new System.Drawing.Point(12, 164);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(214, 59);
            this.groupBox2.TabIndex = 32;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Set transformation";
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(131, 229);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(95, 30);
            this.btnCancel.TabIndex = 34;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(12, 229);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(95, 30);
            this.btnOK.TabIndex = 33;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // frmQuiltProperty
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(238, 268);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.label_Height);
            this.Controls.Add(this.label_Width);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmQuiltProperty";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "frmQuiltProperty";
            this.Load += new System.EventHandler(this.frmQuiltProperty_Load);
            this.panel_Ratio.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numUpDown_WRatio)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numUpDown_HRatio)).EndInit();
            this.panel_RealSize.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numUpDown_WReal)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numUpDown_HReal)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numRotation)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.ResumeLayout(false);

	    }
	    #endregion

    }
    #endregion
}
