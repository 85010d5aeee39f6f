/*
 * Shows and edits the embroidery stitch parameters of either one filled region (block) or one
 * outline (line). Callers pick the part with one of the two ShowParaInfo overloads: each hides
 * both editor panels, resets the controls to the ZH_StitchGlobal defaults, shows the matching
 * panel and, when IsSet is true, loads the given parameters. While the panel is open, the stitch
 * type combo shows its sub-panel, the swatch panels open frmThreadList to pick a thread, and the
 * angle dial and nudAngle2 keep each other in step through the dial's slope S. Apply works out
 * which part was being edited from the panels' Enabled flags, checks the colour, builds
 * BlockStitchPara and/or LineStitchPara and raises SetParaInfo. Cancel only raises
 * ParaInfoRefresh.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using CommonLib;
using System.Drawing;
using System.Collections.Generic;

namespace PicStitch
{
    internal class frmParaSetting : System.Windows.Forms.Form
    {
        /// <summary>
        /// Outer panel holding both editors and the Apply/Cancel buttons; while it is disabled
        /// every child reads as disabled too.
        /// </summary>
        private System.Windows.Forms.Panel pnlStitchPara;
        /// <summary>
        /// Block editor. ShowParaInfo(BlockStitchPara, ...) enables it, and Apply treats an enabled
        /// block editor as the part being edited.
        /// </summary>
        private System.Windows.Forms.Panel pnlStitchType;
        /// <summary>
        /// Block thread swatch. Its BackColor is the chosen colour; Color.Empty, or the inherited
        /// colour named "Control", means no colour is set.
        /// </summary>
        private System.Windows.Forms.Panel pnlFillPicker;
        private System.Windows.Forms.ComboBox cboBlockStitchType;
        private System.Windows.Forms.Label label_RegionType;
        /// <summary>
        /// Outline editor. It sits at the same location as pnlStitchType, so only the one that is
        /// visible and brought to front shows.
        /// </summary>
        private System.Windows.Forms.Panel pnlLineStitchType;
        private System.Windows.Forms.Panel pnlRunningStitch;
        /// <summary>
        /// Outline run pitch in mm, 1.0 to 10.0 in 0.1 steps, starting at 3.
        /// </summary>
        private System.Windows.Forms.NumericUpDown numLineStitchLength;
        /// <summary>
        /// Editable list of run counts "1", "2" and "3"; Apply reads its SelectedIndex, not its
        /// text.
        /// </summary>
        private System.Windows.Forms.ComboBox cboLineStitchTimes;
        private System.Windows.Forms.Label label_Outline_RunPitch;
        private System.Windows.Forms.Label label_Outline_RunTimes;
        private System.Windows.Forms.Label label_OutlineType;
        /// <summary>
        /// Outline thread swatch, with the same unset rule as pnlFillPicker.
        /// </summary>
        private System.Windows.Forms.Panel pnlLinePicker;
        private System.Windows.Forms.ComboBox cboLineStitchType;
        private System.Windows.Forms.Button btnStitchPara_Apply;
        private System.Windows.Forms.ImageList FillStitchDetailMode;
        private System.Windows.Forms.Button btnStitchPara_Cancel;
        private System.Windows.Forms.Label label61;
        private System.Windows.Forms.Panel pnlSatinStitch;
        /// <summary>
        /// Angle dial. Its S value is the slope that nudAngle2_ValueChanged writes and
        /// angle3_MouseUp turns back into degrees.
        /// </summary>
        private PicStitch.Angle angle;
        private System.Windows.Forms.Label label_Degree;
        private System.Windows.Forms.CheckBox chkUnderlay_Satin;
        /// <summary>
        /// Stitch angle in degrees, 0 to 360 in steps of 10.
        /// </summary>
        private System.Windows.Forms.NumericUpDown nudAngle2;
        private System.Windows.Forms.Label label_Satin_Angle;
        /// <summary>
        /// Gauge in mm, 0.1 to 5.0 in 0.1 steps, starting at 3.
        /// </summary>
        private System.Windows.Forms.NumericUpDown numSatinStitchGaugh;
        private System.Windows.Forms.Label label84;
        private System.Windows.Forms.Label label_Satin_Gauge;
        /// <summary>
        /// Run pitch in mm, 1.0 to 10 in 0.1 steps, starting at 2.
        /// </summary>
        private System.Windows.Forms.NumericUpDown numSatinStitchLength;
        private System.Windows.Forms.Label label_Satin_RunPitch;
        private System.Windows.Forms.Label label76;
        private System.Windows.Forms.Label label40;
        /// <summary>
        /// Compensation in mm, 0 to 2.0 in 0.1 steps.
        /// </summary>
        private System.Windows.Forms.NumericUpDown numSatinPull;
        private System.Windows.Forms.Label label_Satin_Compensation;
        private System.Windows.Forms.Label label19;
        /// <summary>
        /// Offset as a whole percent, 0 to 99, starting at 70.
        /// </summary>
        private System.Windows.Forms.NumericUpDown numSatinFrequency;
        private System.Windows.Forms.Label label_Satin_Offset;
        private System.Windows.Forms.Label label_Times;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Disposes the designer container, which owns the image list, before the base form
        /// releases its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

		#region  —— Component Designer 

		/// <summary>
		/// Builds the control tree and wires every event handler used below. Decimal limits are
		/// given as four ints, and the fourth holds the scale, so {1,0,0,65536} is 0.1 and
		/// {50,0,0,65536} is 5.0. The satin panel starts hidden, and both editor panels share the
		/// point (10,50).
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmParaSetting));
			this.pnlStitchPara = new System.Windows.Forms.Panel();
			this.btnStitchPara_Cancel = new System.Windows.Forms.Button();
			this.btnStitchPara_Apply = new System.Windows.Forms.Button();
			this.pnlStitchType = new System.Windows.Forms.Panel();
			this.pnlFillPicker = new System.Windows.Forms.Panel();
			this.cboBlockStitchType = new System.Windows.Forms.ComboBox();
			this.label_RegionType = new System.Windows.Forms.Label();
			this.pnlSatinStitch = new System.Windows.Forms.Panel();
			this.numSatinPull = new System.Windows.Forms.NumericUpDown();
			this.label_Satin_Compensation = new System.Windows.Forms.Label();
			this.label19 = new System.Windows.Forms.Label();
			this.numSatinFrequency = new System.Windows.Forms.NumericUpDown();
			this.label_Satin_Offset = new System.Windows.Forms.Label();
			this.chkUnderlay_Satin = new System.Windows.Forms.CheckBox();
			this.numSatinStitchLength = new System.Windows.Forms.NumericUpDown();
			this.label_Satin_RunPitch = new System.Windows.Forms.Label();
			this.label76 = new System.Windows.Forms.Label();
			this.angle = new PicStitch.Angle();
			this.label_Degree = new System.Windows.Forms.Label();
			this.numSatinStitchGaugh = new System.Windows.Forms.NumericUpDown();
			this.label84 = new System.Windows.Forms.Label();
			this.nudAngle2 = new System.Windows.Forms.NumericUpDown();
			this.label_Satin_Gauge = new System.Windows.Forms.Label();
			this.label_Satin_Angle = new System.Windows.Forms.Label();
			this.label40 = new System.Windows.Forms.Label();
			this.pnlLineStitchType = new System.Windows.Forms.Panel();
			this.cboLineStitchType = new System.Windows.Forms.ComboBox();
			this.label_OutlineType = new System.Windows.Forms.Label();
			this.pnlLinePicker = new System.Windows.Forms.Panel();
			this.pnlRunningStitch = new System.Windows.Forms.Panel();
			this.label_Times = new System.Windows.Forms.Label();
			this.label61 = new System.Windows.Forms.Label();
			this.numLineStitchLength = new System.Windows.Forms.NumericUpDown();
			this.cboLineStitchTimes = new System.Windows.Forms.ComboBox();
			this.label_Outline_RunPitch = new System.Windows.Forms.Label();
			this.label_Outline_RunTimes = new System.Windows.Forms.Label();
			this.FillStitchDetailMode = new System.Windows.Forms.ImageList(this.components);
			this.pnlStitchPara.SuspendLayout();
			this.pnlStitchType.SuspendLayout();
			this.pnlSatinStitch.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numSatinPull)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numSatinFrequency)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numSatinStitchLength)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numSatinStitchGaugh)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nudAngle2)).BeginInit();
			this.pnlLineStitchType.SuspendLayout();
			this.pnlRunningStitch.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numLineStitchLength)).BeginInit();
			this.SuspendLayout();
			// 
			// pnlStitchPara
			// 
			this.pnlStitchPara.BackColor = System.Drawing.SystemColors.Control;
			this.pnlStitchPara.Controls.Add(this.btnStitchPara_Cancel);
			this.pnlStitchPara.Controls.Add(this.btnStitchPara_Apply);
			this.pnlStitchPara.Controls.Add(this.pnlStitchType);
			this.pnlStitchPara.Controls.Add(this.pnlLineStitchType);
			this.pnlStitchPara.Location = new System.Drawing.Point(-1, 0);
			this.pnlStitchPara.Name = "pnlStitchPara";
			this.pnlStitchPara.Size = new System.Drawing.Size(250, 531);
			this.pnlStitchPara.TabIndex = 94;
			// 
			// btnStitchPara_Cancel
			// 
			this.btnStitchPara_Cancel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.btnStitchPara_Cancel.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btnStitchPara_Cancel.Location = new System.Drawing.Point(136, 8);
			this.btnStitchPara_Cancel.Name = "btnStitchPara_Cancel";
			this.btnStitchPara_Cancel.Size = new System.Drawing.Size(102, 36);
			this.btnStitchPara_Cancel.TabIndex = 3;
			this.btnStitchPara_Cancel.Text = "Cancel";
			this.btnStitchPara_Cancel.UseVisualStyleBackColor = true;
			this.btnStitchPara_Cancel.Click += new System.EventHandler(this.btnStitchPara_Cancel_Click);
			// 
			// btnStitchPara_Apply
			// 
			this.btnStitchPara_Apply.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.btnStitchPara_Apply.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btnStitchPara_Apply.Location = new System.Drawing.Point(11, 8);
			this.btnStitchPara_Apply.Name = "btnStitchPara_Apply";
			this.btnStitchPara_Apply.Size = new System.Drawing.Size(102, 36);
			this.btnStitchPara_Apply.TabIndex = 2;
			this.btnStitchPara_Apply.Text = "Apply";
			this.btnStitchPara_Apply.UseVisualStyleBackColor = true;
			this.btnStitchPara_Apply.Click += new System.EventHandler(this.btnStitchPara_Apply_Click);
			// 
			// pnlStitchType
			// 
			this.pnlStitchType.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.pnlStitchType.Controls.Add(this.pnlFillPicker);
			this.pnlStitchType.Controls.Add(this.cboBlockStitchType);
			this.pnlStitchType.Controls.Add(this.label_RegionType);
			this.pnlStitchType.Controls.Add(this.pnlSatinStitch);
			this.pnlStitchType.Location = new System.Drawing.Point(10, 50);
			this.pnlStitchType.Name = "pnlStitchType";
			this.pnlStitchType.Size = new System.Drawing.Size(230, 478);
			this.pnlStitchType.TabIndex = 0;
			// 
			// pnlFillPicker
			// 
			this.pnlFillPicker.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pnlFillPicker.Location = new System.Drawing.Point(192, 5);
			this.pnlFillPicker.Name = "pnlFillPicker";
			this.pnlFillPicker.Size = new System.Drawing.Size(25, 22);
			this.pnlFillPicker.TabIndex = 1;
			this.pnlFillPicker.Click += new System.EventHandler(this.pnlFillPicker_Click);
			this.pnlFillPicker.Paint += new System.Windows.Forms.PaintEventHandler(this.pnlFillPicker_Paint);
			// 
			// cboBlockStitchType
			// 
			this.cboBlockStitchType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboBlockStitchType.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.cboBlockStitchType.FormattingEnabled = true;
			this.cboBlockStitchType.Location = new System.Drawing.Point(6, 32);
			this.cboBlockStitchType.Name = "cboBlockStitchType";
			this.cboBlockStitchType.Size = new System.Drawing.Size(220, 23);
			this.cboBlockStitchType.TabIndex = 0;
			this.cboBlockStitchType.SelectedIndexChanged += new System.EventHandler(this.cboBlockStitchType_SelectedIndexChanged);
			this.cboBlockStitchType.SelectionChangeCommitted += new System.EventHandler(this.cboBlockStitchType_SelectionChangeCommitted);
			// 
			// label_RegionType
			// 
			this.label_RegionType.AutoSize = true;
			this.label_RegionType.Location = new System.Drawing.Point(10, 15);
			this.label_RegionType.Name = "label_RegionType";
			this.label_RegionType.Size = new System.Drawing.Size(41, 15);
			this.label_RegionType.TabIndex = 77;
			this.label_RegionType.Text = "Region";
			// 
			// pnlSatinStitch
			// 
			this.pnlSatinStitch.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pnlSatinStitch.Controls.Add(this.numSatinPull);
			this.pnlSatinStitch.Controls.Add(this.label_Satin_Compensation);
			this.pnlSatinStitch.Controls.Add(this.label19);
			this.pnlSatinStitch.Controls.Add(this.numSatinFrequency);
			this.pnlSatinStitch.Controls.Add(this.label_Satin_Offset);
			this.pnlSatinStitch.Controls.Add(this.chkUnderlay_Satin);
			this.pnlSatinStitch.Controls.Add(this.numSatinStitchLength);
			this.pnlSatinStitch.Controls.Add(this.label_Satin_RunPitch);
			this.pnlSatinStitch.Controls.Add(this.label76);
			this.pnlSatinStitch.Controls.Add(this.angle);
			this.pnlSatinStitch.Controls.Add(this.label_Degree);
			this.pnlSatinStitch.Controls.Add(this.numSatinStitchGaugh);
			this.pnlSatinStitch.Controls.Add(this.label84);
			this.pnlSatinStitch.Controls.Add(this.nudAngle2);
			this.pnlSatinStitch.Controls.Add(this.label_Satin_Gauge);
			this.pnlSatinStitch.Controls.Add(this.label_Satin_Angle);
			this.pnlSatinStitch.Controls.Add(this.label40);
			this.pnlSatinStitch.Location = new System.Drawing.Point(8, 65);
			this.pnlSatinStitch.Name = "pnlSatinStitch";
			this.pnlSatinStitch.Size = new System.Drawing.Size(218, 270);
			this.pnlSatinStitch.TabIndex = 100;
			this.pnlSatinStitch.Visible = false;
			// 
			// numSatinPull
			// 
			this.numSatinPull.DecimalPlaces = 1;
			this.numSatinPull.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.numSatinPull.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
			this.numSatinPull.Location = new System.Drawing.Point(35, 207);
			this.numSatinPull.Maximum = new decimal(new int[] {
            2,
            0,
            0,
            0});
			this.numSatinPull.Name = "numSatinPull";
			this.numSatinPull.Size = new System.Drawing.Size(63, 21);
			this.numSatinPull.TabIndex = 145;
			this.numSatinPull.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.numSatinPull.ValueChanged += new System.EventHandler(this.numSatinPull_ValueChanged);
			this.numSatinPull.MouseClick += new System.Windows.Forms.MouseEventHandler(this.numSatinPull_MouseClick);
			// 
			// label_Satin_Compensation
			// 
			this.label_Satin_Compensation.AutoSize = true;
			this.label_Satin_Compensation.Location = new System.Drawing.Point(7, 190);
			this.label_Satin_Compensation.Name = "label_Satin_Compensation";
			this.label_Satin_Compensation.Size = new System.Drawing.Size(76, 15);
			this.label_Satin_Compensation.TabIndex = 148;
			this.label_Satin_Compensation.Text = "Compensation";
			// 
			// label19
			// 
			this.label19.AutoSize = true;
			this.label19.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label19.Location = new System.Drawing.Point(111, 167);
			this.label19.Name = "label19";
			this.label19.Size = new System.Drawing.Size(17, 14);
			this.label19.TabIndex = 147;
			this.label19.Text = "%";
			// 
			// numSatinFrequency
			// 
			this.numSatinFrequency.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.numSatinFrequency.Location = new System.Drawing.Point(33, 164);
			this.numSatinFrequency.Maximum = new decimal(new int[] {
            99,
            0,
            0,
            0});
			this.numSatinFrequency.Name = "numSatinFrequency";
			this.numSatinFrequency.Size = new System.Drawing.Size(66, 21);
			this.numSatinFrequency.TabIndex = 144;
			this.numSatinFrequency.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.numSatinFrequency.Value = new decimal(new int[] {
            70,
            0,
            0,
            0});
			this.numSatinFrequency.ValueChanged += new System.EventHandler(this.numSatinFrequency_ValueChanged);
			this.numSatinFrequency.MouseClick += new System.Windows.Forms.MouseEventHandler(this.numSatinFrequency_MouseClick);
			// 
			// label_Satin_Offset
			// 
			this.label_Satin_Offset.AutoSize = true;
			this.label_Satin_Offset.Location = new System.Drawing.Point(7, 147);
			this.label_Satin_Offset.Name = "label_Satin_Offset";
			this.label_Satin_Offset.Size = new System.Drawing.Size(37, 15);
			this.label_Satin_Offset.TabIndex = 146;
			this.label_Satin_Offset.Text = "Offset";
			// 
			// chkUnderlay_Satin
			// 
			this.chkUnderlay_Satin.AutoSize = true;
			this.chkUnderlay_Satin.Location = new System.Drawing.Point(10, 241);
			this.chkUnderlay_Satin.Name = "chkUnderlay_Satin";
			this.chkUnderlay_Satin.Size = new System.Drawing.Size(70, 19);
			this.chkUnderlay_Satin.TabIndex = 0;
			this.chkUnderlay_Satin.Text = "Underlay";
			this.chkUnderlay_Satin.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.chkUnderlay_Satin.UseVisualStyleBackColor = true;
			// 
			// numSatinStitchLength
			// 
			this.numSatinStitchLength.DecimalPlaces = 1;
			this.numSatinStitchLength.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.numSatinStitchLength.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
			this.numSatinStitchLength.Location = new System.Drawing.Point(33, 77);
			this.numSatinStitchLength.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
			this.numSatinStitchLength.Minimum = new decimal(new int[] {
            10,
            0,
            0,
            65536});
			this.numSatinStitchLength.Name = "numSatinStitchLength";
			this.numSatinStitchLength.Size = new System.Drawing.Size(65, 21);
			this.numSatinStitchLength.TabIndex = 128;
			this.numSatinStitchLength.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.numSatinStitchLength.Value = new decimal(new int[] {
            2,
            0,
            0,
            0});
			this.numSatinStitchLength.ValueChanged += new System.EventHandler(this.numSatinStitchLength_ValueChanged);
			this.numSatinStitchLength.MouseClick += new System.Windows.Forms.MouseEventHandler(this.numSatinStitchLength_MouseClick);
			// 
			// label_Satin_RunPitch
			// 
			this.label_Satin_RunPitch.AutoSize = true;
			this.label_Satin_RunPitch.Location = new System.Drawing.Point(7, 60);
			this.label_Satin_RunPitch.Name = "label_Satin_RunPitch";
			this.label_Satin_RunPitch.Size = new System.Drawing.Size(54, 15);
			this.label_Satin_RunPitch.TabIndex = 143;
			this.label_Satin_RunPitch.Text = "Run Pitch";
			// 
			// label76
			// 
			this.label76.AutoSize = true;
			this.label76.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label76.Location = new System.Drawing.Point(104, 80);
			this.label76.Name = "label76";
			this.label76.Size = new System.Drawing.Size(33, 14);
			this.label76.TabIndex = 142;
			this.label76.Text = "(mm)";
			this.label76.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// angle
			// 
			this.angle.Location = new System.Drawing.Point(180, 26);
			this.angle.Name = "angle";
			this.angle.S = 0F;
			this.angle.Size = new System.Drawing.Size(28, 26);
			this.angle.TabIndex = 87;
			this.angle.MouseEnter += new System.EventHandler(this.angle_MouseEnter);
			this.angle.MouseLeave += new System.EventHandler(this.angle_MouseLeave);
			this.angle.MouseUp += new System.Windows.Forms.MouseEventHandler(this.angle3_MouseUp);
			// 
			// label_Degree
			// 
			this.label_Degree.AutoSize = true;
			this.label_Degree.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label_Degree.Location = new System.Drawing.Point(104, 34);
			this.label_Degree.Name = "label_Degree";
			this.label_Degree.Size = new System.Drawing.Size(55, 14);
			this.label_Degree.TabIndex = 124;
			this.label_Degree.Text = "(degrees)";
			this.label_Degree.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// numSatinStitchGaugh
			// 
			this.numSatinStitchGaugh.DecimalPlaces = 1;
			this.numSatinStitchGaugh.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.numSatinStitchGaugh.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
			this.numSatinStitchGaugh.Location = new System.Drawing.Point(33, 121);
			this.numSatinStitchGaugh.Maximum = new decimal(new int[] {
            50,
            0,
            0,
            65536});
			this.numSatinStitchGaugh.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            65536});
			this.numSatinStitchGaugh.Name = "numSatinStitchGaugh";
			this.numSatinStitchGaugh.Size = new System.Drawing.Size(65, 21);
			this.numSatinStitchGaugh.TabIndex = 2;
			this.numSatinStitchGaugh.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.numSatinStitchGaugh.Value = new decimal(new int[] {
            3,
            0,
            0,
            0});
			this.numSatinStitchGaugh.ValueChanged += new System.EventHandler(this.numSatinStitchGaugh_ValueChanged);
			this.numSatinStitchGaugh.MouseClick += new System.Windows.Forms.MouseEventHandler(this.numSatinStitchGaugh_MouseClick);
			// 
			// label84
			// 
			this.label84.AutoSize = true;
			this.label84.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label84.Location = new System.Drawing.Point(104, 125);
			this.label84.Name = "label84";
			this.label84.Size = new System.Drawing.Size(33, 14);
			this.label84.TabIndex = 88;
			this.label84.Text = "(mm)";
			this.label84.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// nudAngle2
			// 
			this.nudAngle2.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.nudAngle2.Increment = new decimal(new int[] {
            10,
            0,
            0,
            0});
			this.nudAngle2.Location = new System.Drawing.Point(33, 31);
			this.nudAngle2.Maximum = new decimal(new int[] {
            360,
            0,
            0,
            0});
			this.nudAngle2.Name = "nudAngle2";
			this.nudAngle2.Size = new System.Drawing.Size(65, 21);
			this.nudAngle2.TabIndex = 0;
			this.nudAngle2.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.nudAngle2.ValueChanged += new System.EventHandler(this.nudAngle2_ValueChanged);
			this.nudAngle2.MouseClick += new System.Windows.Forms.MouseEventHandler(this.nudAngle2_MouseClick);
			// 
			// label_Satin_Gauge
			// 
			this.label_Satin_Gauge.AutoSize = true;
			this.label_Satin_Gauge.Location = new System.Drawing.Point(7, 104);
			this.label_Satin_Gauge.Name = "label_Satin_Gauge";
			this.label_Satin_Gauge.Size = new System.Drawing.Size(40, 15);
			this.label_Satin_Gauge.TabIndex = 72;
			this.label_Satin_Gauge.Text = "Gauge";
			// 
			// label_Satin_Angle
			// 
			this.label_Satin_Angle.AutoSize = true;
			this.label_Satin_Angle.Location = new System.Drawing.Point(7, 9);
			this.label_Satin_Angle.Name = "label_Satin_Angle";
			this.label_Satin_Angle.Size = new System.Drawing.Size(34, 15);
			this.label_Satin_Angle.TabIndex = 71;
			this.label_Satin_Angle.Text = "Angle";
			// 
			// label40
			// 
			this.label40.AutoSize = true;
			this.label40.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label40.Location = new System.Drawing.Point(104, 210);
			this.label40.Name = "label40";
			this.label40.Size = new System.Drawing.Size(33, 14);
			this.label40.TabIndex = 149;
			this.label40.Text = "(mm)";
			// 
			// pnlLineStitchType
			// 
			this.pnlLineStitchType.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.pnlLineStitchType.Controls.Add(this.cboLineStitchType);
			this.pnlLineStitchType.Controls.Add(this.label_OutlineType);
			this.pnlLineStitchType.Controls.Add(this.pnlLinePicker);
			this.pnlLineStitchType.Controls.Add(this.pnlRunningStitch);
			this.pnlLineStitchType.Location = new System.Drawing.Point(10, 50);
			this.pnlLineStitchType.Name = "pnlLineStitchType";
			this.pnlLineStitchType.Size = new System.Drawing.Size(230, 277);
			this.pnlLineStitchType.TabIndex = 1;
			// 
			// cboLineStitchType
			// 
			this.cboLineStitchType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboLineStitchType.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.cboLineStitchType.FormattingEnabled = true;
			this.cboLineStitchType.Location = new System.Drawing.Point(6, 32);
			this.cboLineStitchType.Name = "cboLineStitchType";
			this.cboLineStitchType.Size = new System.Drawing.Size(214, 23);
			this.cboLineStitchType.TabIndex = 0;
			this.cboLineStitchType.SelectedIndexChanged += new System.EventHandler(this.cboLineStitchType_SelectedIndexChanged);
			this.cboLineStitchType.SelectionChangeCommitted += new System.EventHandler(this.cboLineStitchType_SelectionChangeCommitted);
			// 
			// label_OutlineType
			// 
			this.label_OutlineType.AutoSize = true;
			this.label_OutlineType.Location = new System.Drawing.Point(10, 15);
			this.label_OutlineType.Name = "label_OutlineType";
			this.label_OutlineType.Size = new System.Drawing.Size(41, 15);
			this.label_OutlineType.TabIndex = 79;
			this.label_OutlineType.Text = "Outline";
			// 
			// pnlLinePicker
			// 
			this.pnlLinePicker.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pnlLinePicker.Location = new System.Drawing.Point(196, 4);
			this.pnlLinePicker.Name = "pnlLinePicker";
			this.pnlLinePicker.Size = new System.Drawing.Size(25, 22);
			this.pnlLinePicker.TabIndex = 1;
			this.pnlLinePicker.Click += new System.EventHandler(this.pnlLinePicker_Click);
			this.pnlLinePicker.Paint += new System.Windows.Forms.PaintEventHandler(this.pnlLinePicker_Paint);
			// 
			// pnlRunningStitch
			// 
			this.pnlRunningStitch.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pnlRunningStitch.Controls.Add(this.label_Times);
			this.pnlRunningStitch.Controls.Add(this.label61);
			this.pnlRunningStitch.Controls.Add(this.numLineStitchLength);
			this.pnlRunningStitch.Controls.Add(this.cboLineStitchTimes);
			this.pnlRunningStitch.Controls.Add(this.label_Outline_RunPitch);
			this.pnlRunningStitch.Controls.Add(this.label_Outline_RunTimes);
			this.pnlRunningStitch.Location = new System.Drawing.Point(6, 61);
			this.pnlRunningStitch.Name = "pnlRunningStitch";
			this.pnlRunningStitch.Size = new System.Drawing.Size(214, 120);
			this.pnlRunningStitch.TabIndex = 91;
			// 
			// label_Times
			// 
			this.label_Times.AutoSize = true;
			this.label_Times.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label_Times.Location = new System.Drawing.Point(78, 83);
			this.label_Times.Name = "label_Times";
			this.label_Times.Size = new System.Drawing.Size(34, 14);
			this.label_Times.TabIndex = 101;
			this.label_Times.Text = "times";
			// 
			// label61
			// 
			this.label61.AutoSize = true;
			this.label61.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label61.Location = new System.Drawing.Point(100, 28);
			this.label61.Name = "label61";
			this.label61.Size = new System.Drawing.Size(33, 14);
			this.label61.TabIndex = 100;
			this.label61.Text = "(mm)";
			// 
			// numLineStitchLength
			// 
			this.numLineStitchLength.DecimalPlaces = 1;
			this.numLineStitchLength.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.numLineStitchLength.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
			this.numLineStitchLength.Location = new System.Drawing.Point(35, 26);
			this.numLineStitchLength.Maximum = new decimal(new int[] {
            100,
            0,
            0,
            65536});
			this.numLineStitchLength.Minimum = new decimal(new int[] {
            10,
            0,
            0,
            65536});
			this.numLineStitchLength.Name = "numLineStitchLength";
			this.numLineStitchLength.Size = new System.Drawing.Size(59, 21);
			this.numLineStitchLength.TabIndex = 0;
			this.numLineStitchLength.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.numLineStitchLength.Value = new decimal(new int[] {
            3,
            0,
            0,
            0});
			this.numLineStitchLength.ValueChanged += new System.EventHandler(this.numLineStitchLength_ValueChanged);
			this.numLineStitchLength.MouseClick += new System.Windows.Forms.MouseEventHandler(this.numLineStitchLength_MouseClick);
			// 
			// cboLineStitchTimes
			// 
			this.cboLineStitchTimes.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.cboLineStitchTimes.FormattingEnabled = true;
			this.cboLineStitchTimes.Items.AddRange(new object[] {
            "1",
            "2",
            "3"});
			this.cboLineStitchTimes.Location = new System.Drawing.Point(35, 79);
			this.cboLineStitchTimes.Name = "cboLineStitchTimes";
			this.cboLineStitchTimes.Size = new System.Drawing.Size(37, 23);
			this.cboLineStitchTimes.TabIndex = 1;
			// 
			// label_Outline_RunPitch
			// 
			this.label_Outline_RunPitch.AutoSize = true;
			this.label_Outline_RunPitch.Location = new System.Drawing.Point(11, 9);
			this.label_Outline_RunPitch.Name = "label_Outline_RunPitch";
			this.label_Outline_RunPitch.Size = new System.Drawing.Size(54, 15);
			this.label_Outline_RunPitch.TabIndex = 87;
			this.label_Outline_RunPitch.Text = "Run Pitch";
			// 
			// label_Outline_RunTimes
			// 
			this.label_Outline_RunTimes.AutoSize = true;
			this.label_Outline_RunTimes.Location = new System.Drawing.Point(11, 56);
			this.label_Outline_RunTimes.Name = "label_Outline_RunTimes";
			this.label_Outline_RunTimes.Size = new System.Drawing.Size(59, 15);
			this.label_Outline_RunTimes.TabIndex = 85;
			this.label_Outline_RunTimes.Text = "Run Times";
			// 
			// FillStitchDetailMode
			// 
			this.FillStitchDetailMode.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("FillStitchDetailMode.ImageStream")));
			this.FillStitchDetailMode.TransparentColor = System.Drawing.Color.Transparent;
			this.FillStitchDetailMode.Images.SetKeyName(0, "弓型.bmp");
			this.FillStitchDetailMode.Images.SetKeyName(1, "Z型.bmp");
			// 
			// frmParaSetting
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.BackColor = System.Drawing.SystemColors.Control;
			this.ClientSize = new System.Drawing.Size(249, 531);
			this.Controls.Add(this.pnlStitchPara);
			this.Font = new System.Drawing.Font("Arial Unicode MS", 8.25F);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmParaSetting";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.pnlStitchPara.ResumeLayout(false);
			this.pnlStitchType.ResumeLayout(false);
			this.pnlStitchType.PerformLayout();
			this.pnlSatinStitch.ResumeLayout(false);
			this.pnlSatinStitch.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.numSatinPull)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numSatinFrequency)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numSatinStitchLength)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numSatinStitchGaugh)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nudAngle2)).EndInit();
			this.pnlLineStitchType.ResumeLayout(false);
			this.pnlLineStitchType.PerformLayout();
			this.pnlRunningStitch.ResumeLayout(false);
			this.pnlRunningStitch.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.numLineStitchLength)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion

        #region 参数与事件定义

        /// <summary>
        /// Thread brand, colour name and colour number for the block. They are handed to
        /// frmThreadList and copied into BlockStitchPara on Apply.
        /// </summary>
        private string BrandName_block, ColorName_block, ColorNo_block;
        /// <summary>
        /// The same three thread fields for the outline.
        /// </summary>
        private string BrandName_line, ColorName_line, ColorNo_line;

        /// <summary>
        /// Feather settings copied into a complex fill on Apply. Nothing in this form changes them,
        /// so they always go out as empty patterns, empty names and type 0.
        /// </summary>
        private int[] FeatherPattern1 = new int[0];
        private int[] FeatherPattern2 = new int[0];
        private string FeatherName1 = "";
        private string FeatherName2 = "";
        private short FeatherType1 = 0;
        private short FeatherType2 = 0;

        public delegate void ParaInfoEventHandler(object sender, ParaInfoEventArgs e);
        /// <summary>
        /// Raised by Apply with block parameters, line parameters or both, depending on which
        /// editor was active and had a type chosen.
        /// </summary>
        public event ParaInfoEventHandler SetParaInfo;

        public delegate void ParaInfoRefreshEventHandler();
        /// <summary>
        /// Raised by Cancel with no data; the handler decides what to restore.
        /// </summary>
        public event ParaInfoRefreshEventHandler ParaInfoRefresh;

        public delegate void SetBlockHoleFillEventHandler(object sender, BlockHoleFillEventArgs e);
        #endregion
        /// <summary>
        /// The thread strings must be set before any Apply or picker call reads them. The language
        /// is applied after InitializeComponent, because the controls must exist. The form then
        /// starts with every panel hidden and disabled until a ShowParaInfo call.
        /// </summary>
        public frmParaSetting()
        {
            BrandName_block = ""; ColorName_block = ""; ColorNo_block = "";
            BrandName_line = ""; ColorName_line = ""; ColorNo_line = "";

            InitializeComponent();

            if (Settings.curLanguage != null)
                Settings.curLanguage.ApplyControls(this);

            funStitchTypeInitial();

            DisableParaSettingMode();
        }

        // 针法类型列表初始化
        private void funStitchTypeInitial()
        {
            // Each list gets at most two entries. A localized name that comes back empty is
            // skipped, and the later entries move up. For example, with an empty
            // "MethodName_NoStitch" the complex fill entry becomes index 0, and Apply then maps it
            // to FillStitch.
            if (Settings.curLanguage != null)
            {
                cboBlockStitchType.Items.Clear();
                // Clears any text left from an earlier list, since the item list is rebuilt from
                // scratch.
                cboBlockStitchType.Text = "";
                string sName = Settings.curLanguage.ApplyMessage("MethodName_NoStitch");
                if (!string.IsNullOrEmpty(sName)) cboBlockStitchType.Items.Add(sName);
                sName = Settings.curLanguage.ApplyMessage("MethodName_ComplexFillStitch"); 
                if (!string.IsNullOrEmpty(sName)) cboBlockStitchType.Items.Add(sName);

                cboLineStitchType.Items.Clear();
                cboLineStitchType.Text = "";
                sName = Settings.curLanguage.ApplyMessage("MethodName_NoStitch");
                if (!string.IsNullOrEmpty(sName)) cboLineStitchType.Items.Add(sName);
                sName = Settings.curLanguage.ApplyMessage("MethodName_RunningStitch");
                if (!string.IsNullOrEmpty(sName)) cboLineStitchType.Items.Add(sName);
            }
            else
            {
                // Without a language the fixed English names are used in the same order: index 0
                // is no stitch, index 1 is the stitch with parameters.
                cboBlockStitchType.Items.Clear();
                cboBlockStitchType.Text = "";
                cboBlockStitchType.Items.Add("No Stitch");
                cboBlockStitchType.Items.Add("Complex Fill Stitch");

                cboLineStitchType.Items.Clear();
                cboLineStitchType.Text = "";
                cboLineStitchType.Items.Add("No Stitch");
                cboLineStitchType.Items.Add("Running Stitch");
            }
        }

        // 初始化轮廓线参数设置
        public void InitOutlineParaInfo()
        {
            // Clear first, then load defaults. Defaults that fail part way leave the cleared
            // values in place.
            InitOutLineParaControl();

            SetDefaultOutlineControlValue();
        }

        // 初始化填充块参数设置
        public void InitBlockParaInfo()
        {
            // Same clear-then-default order as the outline version.
            InitBlockParaControl();

            SetDefaultBlockControlValue();
        }

        // 初始化填充块参数
        private void InitBlockParaControl()
        {
            // An Empty colour makes pnlFillPicker_Paint draw the crossed "no colour" box.
            pnlFillPicker.BackColor = System.Drawing.Color.Empty;
            // Hidden so that the satin controls show again only when a type at index 1 is
            // selected.
            pnlSatinStitch.Visible = false;
            BrandName_block = "";
            ColorName_block = "";
            ColorNo_block = "";
            chkUnderlay_Satin.Checked = false;
        }

        // 初始化轮廓线参数
        private void InitOutLineParaControl()
        {
            pnlLinePicker.BackColor = System.Drawing.Color.Empty;
            pnlRunningStitch.Visible = false;
            BrandName_line = "";
            ColorName_line = "";
            ColorNo_line = "";
        }

        // 全局控制
        public void DisableParaSettingMode()
        {
            // Enabled is cleared as well as Visible, because Apply decides what to send from the
            // Enabled flags alone.
            pnlStitchType.Enabled = false;
            pnlStitchType.Visible = false;
            pnlLineStitchType.Enabled = false;
            pnlLineStitchType.Visible = false;
            // Also disables Apply and Cancel, since they are children of this panel.
            pnlStitchPara.Enabled = false;
        }

        // 设置填充区域控件默认值
        private void SetDefaultBlockControlValue()
        {
            try
            {
                // Each call builds a fresh default record; nothing is cached between calls.
                ZH_StitchGlobal.BlockStitchParaDefault DefaultBPInfo = new ZH_StitchGlobal.BlockStitchParaDefault(true);

                pnlFillPicker.BackColor = DefaultBPInfo.BlockColor;
                pnlFillPicker.Invalidate();
                BrandName_block = DefaultBPInfo.BrandName;
                ColorName_block = DefaultBPInfo.ColorName;
                ColorNo_block = DefaultBPInfo.ColorNo;

                // The default underlay is kept only when the default type is complex fill;
                // otherwise the box is cleared.
                if (DefaultBPInfo.BlockStitchType == ZH_StitchGlobal.BlockStitchOptionType.ComplexFillStitch && DefaultBPInfo.blnUnderlay)
                    chkUnderlay_Satin.Checked = DefaultBPInfo.blnUnderlay;
                else
                    chkUnderlay_Satin.Checked = false;

                nudAngle2.Value = Convert.ToDecimal(DefaultBPInfo.StitchAngle);
                double dValue = (DefaultBPInfo.StitchLength);
                // Rounds to one decimal to match DecimalPlaces, for example 2.46 becomes "2.5" and
                // then 2.5. A value outside the control's Minimum–Maximum makes the Value setter
                // throw; the empty catch then ends the method, and later controls keep their
                // earlier values.
                numSatinStitchLength.Value = Convert.ToDecimal(dValue.ToString("0.0"));

                dValue = (DefaultBPInfo.StitchGauge);
                numSatinStitchGaugh.Value = Convert.ToDecimal(dValue.ToString("0.0"));

                dValue = (DefaultBPInfo.StitchFrequency);
                // The offset control shows no decimals, so a default of 70 is set as 70.0 and
                // shown as 70.
                numSatinFrequency.Value = Convert.ToDecimal(dValue.ToString("0.0"));

                dValue = (DefaultBPInfo.StitchPullcompensation);
                numSatinPull.Value = Convert.ToDecimal(dValue.ToString("0.0"));
            }
            catch { }
        }

        // 依据内容设置填充区域参数
        private void SetBlockControlValue(ZH_StitchGlobal.BlockStitchPara BPInfo)
        {
            try
            {
                pnlFillPicker.BackColor = BPInfo.BlockColor;
                pnlFillPicker.Invalidate();
                BrandName_block = BPInfo.BrandName;
                ColorName_block = BPInfo.ColorName;
                ColorNo_block = BPInfo.ColorNo;

                // Only complex fill carries numeric values. For any other type the controls keep
                // the defaults loaded just before by InitBlockParaInfo.
                switch (BPInfo.BlockStitchType)
                {
                    case ZH_StitchGlobal.BlockStitchOptionType.ComplexFillStitch:
                        {
                            if (BPInfo.blnUnderlay)
                                chkUnderlay_Satin.Checked = BPInfo.blnUnderlay;
                            else
                                chkUnderlay_Satin.Checked = false;

                            nudAngle2.Value = Convert.ToDecimal(BPInfo.StitchAngle);
                            double dValue = (BPInfo.StitchGauge);
                            numSatinStitchGaugh.Value = Convert.ToDecimal(dValue.ToString("0.0"));
                            dValue = (BPInfo.StitchLength);
                            numSatinStitchLength.Value = Convert.ToDecimal(dValue.ToString("0.0"));
                            dValue = (BPInfo.StitchFrequency);
                            numSatinFrequency.Value = Convert.ToDecimal(dValue.ToString("0.0"));
                            dValue = (BPInfo.StitchPullcompensation);
                            numSatinPull.Value = Convert.ToDecimal(dValue.ToString("0.0"));
                        }
                        break;
                    default:
                        break;
                }
            }
            catch { }
        }

        // 设置轮廓线默认参数
        private void SetDefaultOutlineControlValue()
        {

            try
            {
                ZH_StitchGlobal.LineStitchParaDefault DefaultLPInfo = new ZH_StitchGlobal.LineStitchParaDefault(true);

                pnlLinePicker.BackColor = DefaultLPInfo.LineColor;
                pnlLinePicker.Invalidate();
                BrandName_line = DefaultLPInfo.BrandName;
                ColorName_line = DefaultLPInfo.ColorName;
                ColorNo_line = DefaultLPInfo.ColorNo;

                // Written as text, so a count of 2 shows "2" whether or not it matches a list
                // entry.
                cboLineStitchTimes.Text = DefaultLPInfo.LineStitchTimes.ToString();

                double dValue = (DefaultLPInfo.LineStitchLength);
                // One decimal, as in the block defaults; the 1.0–10.0 range is enforced by the
                // Value setter and ends the method with the catch.
                numLineStitchLength.Value = Convert.ToDecimal(dValue.ToString("0.0"));

            }
            catch { }
        }

        // 依据内容设置轮廓线参数
        private void SetOutlineControlValue(ZH_StitchGlobal.LineStitchPara LPInfo)
        {
            try
            {
                pnlLinePicker.BackColor = LPInfo.LineColor;
                pnlLinePicker.Invalidate();
                BrandName_line = LPInfo.BrandName;
                ColorName_line = LPInfo.ColorName;
                ColorNo_line = LPInfo.ColorNo;

                // Only running stitch loads its run count and pitch; other types keep the
                // defaults.
                switch (LPInfo.LineStitchType)
                {

                    case ZH_StitchGlobal.LineStitchOptionType.RunningStitch:
                        {
                            cboLineStitchTimes.Text = LPInfo.LineStitchTimes.ToString();

                            double dValue = (LPInfo.LineStitchLength);
                            numLineStitchLength.Value = Convert.ToDecimal(dValue.ToString("0.0"));
                        }
                        break;
                    default:
                        break;
                }
            }
            catch { }
        }

        /// <summary>
        /// ShowCenterPoint true leaves pnlStitchPara disabled. The block panel is then shown
        /// read-only, Apply and Cancel cannot be pressed, and Apply would treat the block editor as
        /// disabled anyway.
        /// </summary>
        public void ShowParaInfo(ZH_StitchGlobal.BlockStitchPara BPInfo, bool IsSet, bool ShowCenterPoint)
        {
            try
            {
                DisableParaSettingMode();
                // Mono's modal loop disables this embedded form when the dialog opens (Apply reads Enabled).
                this.Enabled = true;
                InitBlockParaInfo();
                // Setting SelectedIndex in code raises SelectedIndexChanged but not
                // SelectionChangeCommitted. The sub-panel is shown without resetting the values
                // that SetBlockControlValue loads next.
                cboBlockStitchType.SelectedIndex = -1;

                if (ShowCenterPoint == false)
                    pnlStitchPara.Enabled = true;
                pnlStitchType.Enabled = true;
                pnlStitchType.Visible = true;
                pnlStitchType.BringToFront();

                // With IsSet false the editor opens on defaults with no type selected.
                if (IsSet == false) return;

                // None leaves no selection, FillStitch maps to index 0 and ComplexFillStitch to
                // index 1. The other types ask for indexes 2 to 6, which the two-entry list does
                // not have, so they also end with no selection.
                if (BPInfo.BlockStitchType == ZH_StitchGlobal.BlockStitchOptionType.None)
                    cboBlockStitchType.SelectedIndex = -1;
                else if (BPInfo.BlockStitchType == ZH_StitchGlobal.BlockStitchOptionType.FillStitch)
                    cboBlockStitchType.SelectedIndex = 0;
                else
                {
                    if (BPInfo.BlockStitchType == ZH_StitchGlobal.BlockStitchOptionType.ComplexFillStitch)
                        cboBlockStitchType.SelectedIndex = 1;
                    else if (BPInfo.BlockStitchType == ZH_StitchGlobal.BlockStitchOptionType.ShiftStitch)
                        SelectStitchIndex(cboBlockStitchType, 2);
                    else if (BPInfo.BlockStitchType == ZH_StitchGlobal.BlockStitchOptionType.SatinStitch)
                        SelectStitchIndex(cboBlockStitchType, 3);
                    else if (BPInfo.BlockStitchType == ZH_StitchGlobal.BlockStitchOptionType.RandomStitch)
                        SelectStitchIndex(cboBlockStitchType, 4);
                    else if (BPInfo.BlockStitchType == ZH_StitchGlobal.BlockStitchOptionType.ZigzagStitch)
                        SelectStitchIndex(cboBlockStitchType, 5);
                    else if (BPInfo.BlockStitchType == ZH_StitchGlobal.BlockStitchOptionType.RunningEmbroidery)
                        SelectStitchIndex(cboBlockStitchType, 6);

                }

                // Runs after the type is selected, so the given values replace the defaults while
                // the type's panel is already showing.
                SetBlockControlValue(BPInfo);
            }
            catch (Exception ex) { throw new Exception(ex.Message, ex); }
        }

        /// <summary>
        /// Unlike the block overload, this always enables pnlStitchPara, so outline editing can
        /// always be applied.
        /// </summary>
        public void ShowParaInfo(ZH_StitchGlobal.LineStitchPara LPInfo, bool IsSet)
        {
            try
            {
                DisableParaSettingMode();
                this.Enabled = true;
                InitOutlineParaInfo();
                cboLineStitchType.SelectedIndex = -1;

                pnlStitchPara.Enabled = true;
                pnlLineStitchType.Enabled = true;
                pnlLineStitchType.Visible = true;
                pnlLineStitchType.BringToFront();

                if (IsSet == false) return;

                // Uses the same mapping as the block list: None gives no selection, OutLine gives
                // 0 and RunningStitch gives 1. Higher indexes fall back to no selection through
                // SelectStitchIndex.
                if (LPInfo.LineStitchType == ZH_StitchGlobal.LineStitchOptionType.None)
                    cboLineStitchType.SelectedIndex = -1;
                else if (LPInfo.LineStitchType == ZH_StitchGlobal.LineStitchOptionType.OutLine)
                    cboLineStitchType.SelectedIndex = 0;
                else
                {
                    if (LPInfo.LineStitchType == ZH_StitchGlobal.LineStitchOptionType.RunningStitch)
                        cboLineStitchType.SelectedIndex = 1;
                    else if (LPInfo.LineStitchType == ZH_StitchGlobal.LineStitchOptionType.TripleStitch)
                        SelectStitchIndex(cboLineStitchType, 2);
                    else if (LPInfo.LineStitchType == ZH_StitchGlobal.LineStitchOptionType.BeanStitch)
                        SelectStitchIndex(cboLineStitchType, 3);
                    else if (LPInfo.LineStitchType == ZH_StitchGlobal.LineStitchOptionType.ZigzagStitch)
                        SelectStitchIndex(cboLineStitchType, 4);
                    else if (LPInfo.LineStitchType == ZH_StitchGlobal.LineStitchOptionType.WaveStitch)
                        SelectStitchIndex(cboLineStitchType, 5);
                }

                // Values are loaded after the type is selected, as in the block overload.
                SetOutlineControlValue(LPInfo);
            }
            catch (Exception ex) { throw new Exception(ex.Message, ex); }
        }

        // A type the list does not offer is shown with no type selected.
        private static void SelectStitchIndex(ComboBox cbo, int index)
        {
            // For example, index 3 in a two-item list gives -1.
            cbo.SelectedIndex = index < cbo.Items.Count ? index : -1;
        }

        /// <summary>
        /// Validates first and sends nothing if any message was set. Otherwise it builds fresh
        /// parameter records, starting at None, fills in the parts being edited and raises
        /// SetParaInfo once.
        /// </summary>
        private void btnStitchPara_Apply_Click(object sender, EventArgs e)
        {
            try
            {
                bool IsBlockStitchSet, IsLineStitchSet;
                IsBlockStitchSet = IsLineStitchSet = false;
                // Enabled also reads false when pnlStitchPara is disabled, so a read-only block
                // view never counts as set.
                if (pnlStitchType.Enabled)
                    IsBlockStitchSet = true;
                else
                    IsBlockStitchSet = false;
                if (pnlLineStitchType.Enabled)
                    IsLineStitchSet = true;
                else
                    IsLineStitchSet = false;

                string strmsg = "";
                if (IsBlockStitchSet)
                {
                    // No type selected means the part is treated as not edited and is left out of
                    // the event.
                    if (cboBlockStitchType.SelectedIndex < 0)
                        IsBlockStitchSet = false;
                    else if (cboBlockStitchType.SelectedIndex > 0)
                    {
                        // SystemColors.Control is a known colour named "Control", which the swatch
                        // inherits from its parent, so it counts as unset just like Color.Empty.
                        if (pnlFillPicker.BackColor == System.Drawing.Color.Empty || pnlFillPicker.BackColor.Name == "Control")
                            strmsg = "Please Set Stitch Color!\r\n";
                        switch (cboBlockStitchType.SelectedIndex)
                        {
                            case 1:
                                // Each check assigns rather than appends, so when several fail
                                // only the last message is shown.
                                if (numSatinStitchGaugh.Value.ToString().Trim() == "") strmsg = "Please Set Gaugh Parameter!\r\n";
                                if (numSatinStitchLength.Value.ToString().Trim() == "") strmsg = "Please Set Run Pitch Parameter!\r\n";
                                if (numSatinFrequency.Value.ToString().Trim() == "") strmsg = "Please Set Frequency Parameter!\r\n";
                                break;
                        }
                    }
                }
                if (IsLineStitchSet)
                {
                    if (cboLineStitchType.SelectedIndex < 0)
                        IsLineStitchSet = false;
                    else if (cboLineStitchType.SelectedIndex > 0)
                    {
                        if (pnlLinePicker.BackColor == System.Drawing.Color.Empty || pnlLinePicker.BackColor.Name == "Control")
                            strmsg = "Please Set Stitch Color!\r\n";
                    }
                }

                // Any message stops here, and no event is raised for either part.
                if (strmsg != "")
                {
                    MessageBox.Show(strmsg, "Information", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                // Both records start at None; only the parts filled below are passed to the event.
                ZH_StitchGlobal.BlockStitchPara BPInfo = new ZH_StitchGlobal.BlockStitchPara(true);
                BPInfo.BlockStitchType = ZH_StitchGlobal.BlockStitchOptionType.None;
                ZH_StitchGlobal.LineStitchPara LPInfo = new ZH_StitchGlobal.LineStitchPara(true);
                LPInfo.LineStitchType = ZH_StitchGlobal.LineStitchOptionType.None;

                if (IsBlockStitchSet)
                {
                    // The first list entry is sent as FillStitch, with no numeric parameters.
                    if (cboBlockStitchType.SelectedIndex == 0)
                        BPInfo.BlockStitchType = ZH_StitchGlobal.BlockStitchOptionType.FillStitch;
                    else if (cboBlockStitchType.SelectedIndex > 0)
                    {
                        switch (cboBlockStitchType.SelectedIndex)
                        {
                            case 1:

                                BPInfo.BlockStitchType = ZH_StitchGlobal.BlockStitchOptionType.ComplexFillStitch;
                                BPInfo.StitchAngle = Convert.ToDouble(nudAngle2.Value);
                                BPInfo.StitchLength = Convert.ToDouble(numSatinStitchLength.Value);
                                BPInfo.StitchGauge = Convert.ToDouble(numSatinStitchGaugh.Value);
                                // The offset control has no decimals, so the int conversion only
                                // drops the ".0".
                                BPInfo.StitchFrequency = Convert.ToInt32(numSatinFrequency.Value);
                                BPInfo.StitchPullcompensation = Convert.ToDouble(numSatinPull.Value);
                                BPInfo.blnUnderlay = chkUnderlay_Satin.Checked;
                                // Underlay style and density are fixed here; only the on/off box
                                // comes from the form.
                                BPInfo.UnderlayType = ZH_StitchGlobal.FillStitchUnderlayType.Normal;
                                BPInfo.UnderlayDense = ZH_StitchGlobal.FillStitchUnderlayDense.Medium;
                                BPInfo.FeatherSide1 = false;
                                BPInfo.FeatherSide2 = false;
                                BPInfo.FeatherPattern1 = FeatherPattern1;
                                BPInfo.FeatherPattern2 = FeatherPattern2;
                                BPInfo.FeatherName1 = FeatherName1;
                                BPInfo.FeatherName2 = FeatherName2;
                                BPInfo.FeatherType1 = FeatherType1;
                                BPInfo.FeatherType2 = FeatherType2;

                                break;
                        }
                    }
                    // Thread data and colour are copied for every selected block type, including
                    // index 0.
                    BPInfo.BrandName = BrandName_block.ToString();
                    BPInfo.ColorName = ColorName_block.ToString();
                    BPInfo.ColorNo = ColorNo_block.ToString();
                    BPInfo.BlockColor = pnlFillPicker.BackColor;
                }
                if (IsLineStitchSet)
                {
                    if (cboLineStitchType.SelectedIndex == 0)
                        LPInfo.LineStitchType = ZH_StitchGlobal.LineStitchOptionType.OutLine;
                    else if (cboLineStitchType.SelectedIndex > 0)
                    {
                        switch (cboLineStitchType.SelectedIndex)
                        {
                            case 1:
                                LPInfo.LineStitchType = ZH_StitchGlobal.LineStitchOptionType.RunningStitch;
                                // Index 0 gives 1 run and index 1 gives 2. Anything else,
                                // including -1 when the text was typed rather than picked, gives
                                // 3.
                                if (cboLineStitchTimes.SelectedIndex == 0)
                                    LPInfo.LineStitchTimes = 1;
                                else if (cboLineStitchTimes.SelectedIndex == 1)
                                    LPInfo.LineStitchTimes = 2;
                                else
                                    LPInfo.LineStitchTimes = 3;

                                LPInfo.LineStitchLength = Convert.ToDouble(numLineStitchLength.Value);
                                break;
                        }
                    }

                    // As for blocks, the thread data goes with every selected outline type.
                    LPInfo.BrandName = BrandName_line.ToString();
                    LPInfo.ColorName = ColorName_line.ToString();
                    LPInfo.ColorNo = ColorNo_line.ToString();
                    LPInfo.LineColor = pnlLinePicker.BackColor;
                }

                if (IsBlockStitchSet || IsLineStitchSet)
                {
                    if (SetParaInfo != null)
                    {
                        // Picks the ParaInfoEventArgs constructor that matches the parts being
                        // sent: both, block only, or line only.
                        if (IsBlockStitchSet && IsLineStitchSet)
                            SetParaInfo(this, new ParaInfoEventArgs(BPInfo, LPInfo));
                        else if (IsBlockStitchSet)
                            SetParaInfo(this, new ParaInfoEventArgs(BPInfo));
                        else if (IsLineStitchSet)
                            SetParaInfo(this, new ParaInfoEventArgs(LPInfo));
                    }
                }
            }
            catch (Exception ex) { throw new Exception(ex.Message, ex); }
        }

        /// <summary>
        /// Does not reset the controls itself; any restore is left to the ParaInfoRefresh handler.
        /// </summary>
        private void btnStitchPara_Cancel_Click(object sender, EventArgs e)
        {
            if (ParaInfoRefresh != null)
                ParaInfoRefresh();
        }

        private void angle_MouseEnter(object sender, EventArgs e)
        {
            // Builds the dial cursor from a bitmap resource each time the pointer enters the dial.
            Bitmap bmp = ImageStitchery.Properties.Resources.Cursor_Angle;
            Cursor c = new Cursor(bmp.GetHicon());
            Cursor = c;
        }

        private void angle_MouseLeave(object sender, EventArgs e)
        {
            // Restores the arrow when the pointer leaves the dial.
            Cursor = Cursors.Default;
        }

        #region            轮廓线控制
        /// <summary>
        /// Raised only for changes made by the user. It resets the outline values to defaults but
        /// keeps the colour already chosen. An inherited colour is not IsEmpty, so the "Control"
        /// colour is written back and still counts as unset. Then it shows the type's panel, as
        /// SelectedIndexChanged may have come before (Mono) or come after (Windows).
        /// </summary>
        private void cboLineStitchType_SelectionChangeCommitted(object sender, EventArgs e)
        {
            Color tmpPenColor = pnlLinePicker.BackColor;
            InitOutlineParaInfo();
            if (!tmpPenColor.IsEmpty)
                pnlLinePicker.BackColor = tmpPenColor;
            cboLineStitchType_SelectedIndexChanged(sender, e);
        }

        /// <summary>
        /// Index 0 or no selection does nothing, so the running-stitch panel stays as the last
        /// reset left it, which is hidden.
        /// </summary>
        private void cboLineStitchType_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (cboLineStitchType.SelectedIndex <= 0) return;

                // The outline gets black when no colour is set yet, so the swatch always shows a
                // colour once a stitched type is chosen.
                if (pnlLinePicker.BackColor == System.Drawing.Color.Empty || pnlLinePicker.BackColor.Name == "Control")
                    pnlLinePicker.BackColor = System.Drawing.Color.Black;

                switch (cboLineStitchType.SelectedIndex)
                {
                    case 1:
                        pnlRunningStitch.BringToFront();
                        pnlRunningStitch.Visible = true;
                        break;
                }
            }
            catch (Exception ex) { throw new Exception(ex.Message, ex); }
        }

        /// <summary>
        /// The modal thread list starts from the current thread. Only OK copies the brand, name,
        /// number and colour back; Cancel leaves them unchanged.
        /// </summary>
        private void pnlLinePicker_Click(object sender, EventArgs e)
        {
            frmThreadList frm = new frmThreadList();
            frm.BrandName = BrandName_line.ToString();
            frm.ColorName = ColorName_line.ToString();
            frm.ColorNo = ColorNo_line.ToString();
            frm.StitchColor = pnlLinePicker.BackColor;

            if (frm.ShowDialog() == DialogResult.OK)
            {
                BrandName_line = frm.BrandName;
                ColorName_line = frm.ColorName;
                ColorNo_line = frm.ColorNo;
                pnlLinePicker.BackColor = frm.StitchColor;
            }
        }

        /// <summary>
        /// Draws a black border and both diagonals, only while no colour is set. The corners use
        /// Width-1 and Height-1 so the lines stay inside the client area.
        /// </summary>
        private void pnlLinePicker_Paint(object sender, PaintEventArgs e)
        {
            if (pnlLinePicker.BackColor == System.Drawing.Color.Empty || pnlLinePicker.BackColor.Name == "Control")
            {

                e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;

                Rectangle rect = pnlLinePicker.ClientRectangle;
                Point[] fourpts = new Point[4];
                fourpts[0] = new Point(rect.X, rect.Y);
                fourpts[1] = new Point(rect.X + rect.Width - 1, rect.Y);
                fourpts[2] = new Point(rect.X + rect.Width - 1, rect.Y + rect.Height - 1);
                fourpts[3] = new Point(rect.X, rect.Y + rect.Height - 1);
                e.Graphics.DrawRectangle(new Pen(Color.Black, 2), rect.X, rect.Y, rect.Width - 1, rect.Height - 1);
                e.Graphics.DrawLine(new Pen(Color.Black, 2), fourpts[0], fourpts[2]);
                e.Graphics.DrawLine(new Pen(Color.Black, 2), fourpts[1], fourpts[3]);
            }
        }

        /// <summary>
        /// Selects the whole number on click so typing replaces it.
        /// </summary>
        private void numLineStitchLength_MouseClick(object sender, MouseEventArgs e)
        {
            numLineStitchLength.Select(0, numLineStitchLength.Value.ToString().Length);
        }

        private void numLineStitchLength_ValueChanged(object sender, EventArgs e)
        {
            // Selects the one-decimal text, for example the three characters of "3.0", after each
            // change.
            numLineStitchLength.Select(0, numLineStitchLength.Value.ToString("0.0").Length);
        }
        #endregion

        #region            填充块控制

        /// <summary>
        /// Same pattern as the outline version: defaults are reset but a non-Empty swatch colour is
        /// kept, then the type's panel is shown.
        /// </summary>
        private void cboBlockStitchType_SelectionChangeCommitted(object sender, EventArgs e)
        {
            Color tmpPenColor = pnlFillPicker.BackColor;
            InitBlockParaInfo();
            if (!tmpPenColor.IsEmpty)
                pnlFillPicker.BackColor = tmpPenColor;
            cboBlockStitchType_SelectedIndexChanged(sender, e);
        }
        private void cboBlockStitchType_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Unlike the outline handler, this does not give a default colour, so a block
                // stays unset until a thread is picked.
                if (cboBlockStitchType.SelectedIndex <= 0) return;

                switch (cboBlockStitchType.SelectedIndex)
                {
                    case 1:
                        pnlSatinStitch.BringToFront();
                        pnlSatinStitch.Visible = true;
                        break;
                }
            }
            catch (Exception ex) { throw new Exception(ex.Message, ex); }

        }

        /// <summary>
        /// Seeds the thread dialog with the current block thread and copies the result back only on
        /// OK.
        /// </summary>
        private void pnlFillPicker_Click(object sender, EventArgs e)
        {
            frmThreadList frm = new frmThreadList();                    
            frm.BrandName = BrandName_block.ToString();
            frm.ColorName = ColorName_block.ToString();
            frm.ColorNo = ColorNo_block.ToString();
            frm.StitchColor = pnlFillPicker.BackColor;

            if (frm.ShowDialog() == DialogResult.OK)
            {
                BrandName_block = frm.BrandName;
                ColorName_block = frm.ColorName;
                ColorNo_block = frm.ColorNo;

                // An empty brand from the dialog clears the colour to Empty, so the swatch shows
                // the crossed box and Apply asks for a colour.
                if (BrandName_block == "")
                    pnlFillPicker.BackColor = System.Drawing.Color.Empty;
                else
                    pnlFillPicker.BackColor = frm.StitchColor;
            }
        }

        /// <summary>
        /// Same crossed-box drawing as pnlLinePicker_Paint, used while no block colour is set.
        /// </summary>
        private void pnlFillPicker_Paint(object sender, PaintEventArgs e)
        {
            if (pnlFillPicker.BackColor == System.Drawing.Color.Empty || pnlFillPicker.BackColor.Name == "Control")
            {
                e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;

                Rectangle rect = pnlFillPicker.ClientRectangle;
                Point[] fourpts = new Point[4];
                fourpts[0] = new Point(rect.X, rect.Y);
                fourpts[1] = new Point(rect.X + rect.Width - 1, rect.Y);
                fourpts[2] = new Point(rect.X + rect.Width - 1, rect.Y + rect.Height - 1);
                fourpts[3] = new Point(rect.X, rect.Y + rect.Height - 1);
                e.Graphics.DrawRectangle(new Pen(Color.Black, 2), rect.X, rect.Y, rect.Width - 1, rect.Height - 1);
                e.Graphics.DrawLine(new Pen(Color.Black, 2), fourpts[0], fourpts[2]);
                e.Graphics.DrawLine(new Pen(Color.Black, 2), fourpts[1], fourpts[3]);

            }
        }

        /// <summary>
        /// Turns the dial's slope back into degrees in the range 0 to 180 and rounds it to the
        /// nearest 5. Writing nudAngle2.Value then recomputes S through nudAngle2_ValueChanged, so
        /// the dial also snaps to that angle.
        /// </summary>
        private void angle3_MouseUp(object sender, MouseEventArgs e)
        {
            try
            {
                // Math.Atan gives -90 to 90 degrees; a positive infinite slope gives 90.
                float angle3 = Convert.ToSingle(Math.Atan(angle.S));
                angle3 = angle3 * 180f / Convert.ToSingle(Math.PI);

                // Undoes the sign flip from nudAngle2_ValueChanged. S = -1 gives -45, which
                // becomes 45; S = 1 gives 45, which becomes 135.
                if (angle3 > 0)
                    angle3 = 180 - angle3;
                else if (angle3 < 0)
                    angle3 = Math.Abs(angle3);

                int MOD = 0;
                // The cast truncates first and a remainder of 3 or more rounds up. For example,
                // 47.8 becomes 47 and then 45, while 48.2 becomes 48 and then 50.
                int QUO = Math.DivRem((int)angle3, 5, out MOD);
                if (MOD >= 3)
                    angle3 = 5 * (QUO + 1);
                else
                    angle3 = 5 * QUO;

                // Formats as three digits, for example "045", which parses back to 45.
                nudAngle2.Value = Convert.ToDecimal(angle3.ToString("000"));
            }
            catch { }
        }

        private void nudAngle2_MouseClick(object sender, MouseEventArgs e)
        {
            nudAngle2.Select(0, nudAngle2.Value.ToString().Length);
        }

        /// <summary>
        /// The slope is the negated tangent, with 0/180 and 90/270 set directly to avoid tan's
        /// rounding and its infinities. For example, 45 gives -1, and 225 also gives -1, which the
        /// dial maps back to 45, so angles above 180 come back folded into 0–180.
        /// </summary>
        private void nudAngle2_ValueChanged(object sender, EventArgs e)
        {
            if (nudAngle2.Value == 0 || nudAngle2.Value == 180)
                angle.S = 0;
            else if (nudAngle2.Value == 90 || nudAngle2.Value == 270)
                angle.S = float.PositiveInfinity;
            else
                angle.S = (-1) * Convert.ToSingle(Math.Tan(Math.PI / 180.0 * Convert.ToDouble(nudAngle2.Value)));

        }

        /// <summary>
        /// Selects the one-decimal text on click so typing replaces the whole value.
        /// </summary>
        private void numSatinStitchLength_MouseClick(object sender, MouseEventArgs e)
        {
            numSatinStitchLength.Select(0, numSatinStitchLength.Value.ToString("0.0").Length);
        }

        /// <summary>
        /// Keeps the whole value selected after each change, for example "2.0".
        /// </summary>
        private void numSatinStitchLength_ValueChanged(object sender, EventArgs e)
        {
            numSatinStitchLength.Select(0, numSatinStitchLength.Value.ToString("0.0").Length);
        }

        /// <summary>
        /// Same whole-value selection for the gauge.
        /// </summary>
        private void numSatinStitchGaugh_MouseClick(object sender, MouseEventArgs e)
        {
            numSatinStitchGaugh.Select(0, numSatinStitchGaugh.Value.ToString("0.0").Length);
        }

        private void numSatinStitchGaugh_ValueChanged(object sender, EventArgs e)
        {
            numSatinStitchGaugh.Select(0, numSatinStitchGaugh.Value.ToString("0.0").Length);
        }

        /// <summary>
        /// The offset has no decimals, so the plain decimal text is selected.
        /// </summary>
        private void numSatinFrequency_MouseClick(object sender, MouseEventArgs e)
        {
            numSatinFrequency.Select(0, numSatinFrequency.Value.ToString().Length);
        }

        private void numSatinFrequency_ValueChanged(object sender, EventArgs e)
        {
            numSatinFrequency.Select(0, numSatinFrequency.Value.ToString().Length);
        }

        /// <summary>
        /// Same one-decimal selection for compensation, for example "0.5".
        /// </summary>
        private void numSatinPull_MouseClick(object sender, MouseEventArgs e)
        {
            numSatinPull.Select(0, numSatinPull.Value.ToString("0.0").Length);
        }

        private void numSatinPull_ValueChanged(object sender, EventArgs e)
        {
            numSatinPull.Select(0, numSatinPull.Value.ToString("0.0").Length);
        }



        #endregion
    }
}
