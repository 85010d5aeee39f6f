/*
 * Dialog that asks for a new size for the work area's selected shape and hands back width and
 * height scale factors. The constructor captures the shape's size once; the user then works in
 * either percent mode or real-size mode, chosen by the radio buttons, and only that mode's panel
 * is enabled. Editing any box records which side changed, optionally mirrors it onto the other
 * side, and recomputes the other mode's boxes, with bAllowMaintain cleared around every
 * programmatic write so the ValueChanged handlers don't loop. OK turns the active mode's boxes
 * into ratioWidth and ratioHeight and closes with DialogResult.OK.
 */
using CommonLib;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace WorkSystem
{
	public class frmSetSize : System.Windows.Forms.Form
	{
		/// <summary>
		/// Set by the two ValueChanged handlers from whichever box fired, and reset to None by Load
		/// and Default.
		/// </summary>
		private frmSetSize.LastEditState LastEdit;
		/// <summary>
		/// Scale factors returned to the caller. 1 means unchanged.
		/// </summary>
		public float ratioWidth = 1f;
		public float ratioHeight = 1f;
		private WorkArea WA;
		/// <summary>
		/// The 100 % reference for every percent and real-size conversion and the value Default
		/// restores; it is written only in the constructor.
		/// </summary>
		private SizeF sizeShape;
		/// <summary>
		/// Cleared while the code sets box values itself. Setting NumericUpDown.Value raises
		/// ValueChanged, so without this guard each handler would re-enter the others and sync them
		/// back and forth.
		/// </summary>
		private bool bAllowMaintain = true;
		private IContainer components;
		private Button btnOK;
		private Button btnCancel;
		private Label label_Width;
		private Label label_Height;
		private RadioButton radioButton_RealSize;
		private RadioButton radioButton_SizeRatio;
		private NumericUpDown numUpDown_WRatio;
		private NumericUpDown numUpDown_HRatio;
		private NumericUpDown numUpDown_WReal;
		private NumericUpDown numUpDown_HReal;
		private CheckBox checkBox_MaintainRatio;
		private Button btnDefault;
		private Label label3;
		private Label label4;
		private Label label5;
		private Label label6;
		private Panel panel_RealSize;
		private Panel panel_Ratio;
		private Label label7;
		private Label label8;
		/// <summary>
		/// Runs before Load, so sizeShape is ready when Load fills the real-size boxes.
		/// </summary>
		public frmSetSize(WorkArea tWA)
		{
			this.InitializeComponent();
			if (CommonLib.Settings.curLanguage != null)
			{
				CommonLib.Settings.curLanguage.ApplyControls(this);
			}
			this.WA = tWA;
			GraphicShape selectedObject = this.WA.GraphicsData.GetSelectedObject();
			if (selectedObject == null)
			{
				return;
			}
			// Shape size for the real-size boxes: the selected shape's rectangle divided by the
			// work area's real scale, then by 10. For example, a width of 2000 at RealScaleX 2
			// gives 100.0. With no selection this stays 0 x 0.
			this.sizeShape = new SizeF(selectedObject.SizeRectangle.Width / this.WA.RealScaleX / 10f, selectedObject.SizeRectangle.Height / this.WA.RealScaleY / 10f);
		}
		private void frmSetSize_Load(object sender, System.EventArgs e)
		{
			// Raises CheckedChanged, which enables the percent panel and disables the real-size
			// one, so the dialog always opens in percent mode.
			this.radioButton_SizeRatio.Checked = true;
			// Without clearing the guard, these writes would count as user edits, set LastEdit and
			// rewrite the percent boxes.
			this.bAllowMaintain = false;
			// Formatting to one decimal and parsing back rounds the float to the box's precision;
			// for example, 33.36 becomes 33.4.
			this.numUpDown_WReal.Value = decimal.Parse(this.sizeShape.Width.ToString("0.0"));
			this.numUpDown_HReal.Value = decimal.Parse(this.sizeShape.Height.ToString("0.0"));
			this.bAllowMaintain = true;
			// With None, MaintainRatio leaves the boxes alone until the user edits one.
			this.LastEdit = frmSetSize.LastEditState.None;
		}
		/// <summary>
		/// Puts every box back to the state Load produces: 100 % on both sides and the original
		/// size.
		/// </summary>
		private void btnDefault_Click(object sender, System.EventArgs e)
		{
			this.bAllowMaintain = false;
			// The guard is off, so the ValueChanged handlers raised here do no syncing.
			this.numUpDown_WRatio.Value = (this.numUpDown_HRatio.Value = 100m);
			this.numUpDown_WReal.Value = decimal.Parse(this.sizeShape.Width.ToString("0.0"));
			this.numUpDown_HReal.Value = decimal.Parse(this.sizeShape.Height.ToString("0.0"));
			this.bAllowMaintain = true;
			this.LastEdit = frmSetSize.LastEditState.None;
		}
		private void btnOK_Click(object sender, System.EventArgs e)
		{
			// Only the active mode's boxes are read; the other pair is ignored even if it was
			// synced.
			if (this.radioButton_SizeRatio.Checked)
			{
				// The int cast drops any fraction before converting percent to factor. For
				// example, 150 gives 1.5.
				this.ratioWidth = (int)this.numUpDown_WRatio.Value / 100f;
				this.ratioHeight = (int)this.numUpDown_HRatio.Value / 100f;
			}
			else
			{
				// Factor = requested size / original size, not below the percent boxes' 10 %. For
				// example, 75.0 / 50.0 gives 1.5.
				this.ratioWidth = Math.Max((float)this.numUpDown_WReal.Value / this.sizeShape.Width, 0.1f);
				this.ratioHeight = Math.Max((float)this.numUpDown_HReal.Value / this.sizeShape.Height, 0.1f);
			}
			// Closes the modal dialog. The caller reads ratioWidth and ratioHeight afterwards.
			this.DialogResult = DialogResult.OK;
		}
		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			// Esc reaches this too, since the form's CancelButton is this button.
			this.DialogResult = DialogResult.Cancel;
		}
		private void radioButton_Size_CheckedChanged(object sender, System.EventArgs e)
		{
			// Both radio buttons raise this, so both panels are reset and then only the active
			// mode's panel is enabled.
			this.panel_Ratio.Enabled = false;
			this.panel_RealSize.Enabled = false;
			if (this.radioButton_SizeRatio.Checked)
			{
				this.panel_Ratio.Enabled = true;
				return;
			}
			this.panel_RealSize.Enabled = true;
		}
		/// <summary>
		/// Ticking the box first mirrors the last-edited side, then recomputes the other mode's
		/// boxes from the active ones, so both pairs agree. For example, in percent mode with width
		/// last set to 150, height becomes 150 and both real sizes follow. Unticking recomputes
		/// only the last-edited side, and after Load or Default nothing.
		/// </summary>
		private void checkBox_MaintainRatio_CheckedChanged(object sender, System.EventArgs e)
		{
			if (this.checkBox_MaintainRatio.Checked)
			{
				this.MaintainRatio();
			}
			// In percent mode the percent boxes are the source and the real-size boxes are
			// derived; the path below runs the other way.
			if (this.radioButton_SizeRatio.Checked)
			{
				// Keeps the real-size writes from firing numUpDown_Real_ValueChanged into another
				// sync.
				this.bAllowMaintain = false;
				// Only the side the user last edited is recomputed, unless the aspect ratio is
				// kept, in which case both are.
				if (this.LastEdit == frmSetSize.LastEditState.Width || this.checkBox_MaintainRatio.Checked)
				{
					// Real width = original width × percent / 100, rounded to one decimal to match
					// the box's DecimalPlaces. For example, 50.0 at 150 % gives 75.0. It is
					// clamped because a Value outside Minimum..Maximum throws.
					decimal d = decimal.Parse((this.sizeShape.Width * (float)this.numUpDown_WRatio.Value / 100f).ToString("0.0"));
					if (d < this.numUpDown_WReal.Minimum)
					{
						d = this.numUpDown_WReal.Minimum;
					}
					if (d > this.numUpDown_WReal.Maximum)
					{
						d = this.numUpDown_WReal.Maximum;
					}
					this.numUpDown_WReal.Value = d;
				}
				if (this.LastEdit == frmSetSize.LastEditState.Height || this.checkBox_MaintainRatio.Checked)
				{
					decimal d = decimal.Parse((this.sizeShape.Height * (float)this.numUpDown_HRatio.Value / 100f).ToString("0.0"));
					if (d < this.numUpDown_HReal.Minimum)
					{
						d = this.numUpDown_HReal.Minimum;
					}
					if (d > this.numUpDown_HReal.Maximum)
					{
						d = this.numUpDown_HReal.Maximum;
					}
					this.numUpDown_HReal.Value = d;
				}
				this.bAllowMaintain = true;
				return;
			}
			// Real-size mode: the real boxes drive the percent boxes.
			this.bAllowMaintain = false;
			if (this.LastEdit == frmSetSize.LastEditState.Width || this.checkBox_MaintainRatio.Checked)
			{
				// Percent = real / original × 100, rounded to a whole number and clamped to the
				// ratio box's 10..1000 range. For example, 75.0 of 50.0 gives 150.
				decimal d = decimal.Parse(((float)this.numUpDown_WReal.Value / this.sizeShape.Width * 100f).ToString("0"));
				if (d < this.numUpDown_WRatio.Minimum)
				{
					d = this.numUpDown_WRatio.Minimum;
				}
				if (d > this.numUpDown_WRatio.Maximum)
				{
					d = this.numUpDown_WRatio.Maximum;
				}
				this.numUpDown_WRatio.Value = d;
			}
			if (this.LastEdit == frmSetSize.LastEditState.Height || this.checkBox_MaintainRatio.Checked)
			{
				// For example, 20.0 of 30.0 gives 66.67, which rounds to 67.
				decimal d = decimal.Parse(((float)this.numUpDown_HReal.Value / this.sizeShape.Height * 100f).ToString("0"));
				if (d < this.numUpDown_HRatio.Minimum)
				{
					d = this.numUpDown_HRatio.Minimum;
				}
				if (d > this.numUpDown_HRatio.Maximum)
				{
					d = this.numUpDown_HRatio.Maximum;
				}
				this.numUpDown_HRatio.Value = d;
			}
			this.bAllowMaintain = true;
		}
		/// <summary>
		/// Runs when a percent box changes. A user edit records the side, mirrors it when the
		/// aspect ratio is kept, then writes the matching real size or sizes; writes made while the
		/// guard is cleared fall straight through.
		/// </summary>
		private void numUpDown_Ratio_ValueChanged(object sender, System.EventArgs e)
		{
			try
			{
				if (this.bAllowMaintain)
				{
					// One handler serves both boxes, so the sender's Name decides which side was
					// edited.
					if (((NumericUpDown)sender).Name == "numUpDown_WRatio")
					{
						this.LastEdit = frmSetSize.LastEditState.Width;
					}
					else
					{
						this.LastEdit = frmSetSize.LastEditState.Height;
					}
					if (this.checkBox_MaintainRatio.Checked)
					{
						// MaintainRatio clears the guard itself while writing the other percent
						// box, so that box's own ValueChanged does nothing.
						this.MaintainRatio();
					}
					this.bAllowMaintain = false;
					// With the aspect ratio kept, both real sizes are refreshed, since
					// MaintainRatio changed the other percent box too.
					if (this.LastEdit == frmSetSize.LastEditState.Width || this.checkBox_MaintainRatio.Checked)
					{
						decimal d = decimal.Parse((this.sizeShape.Width * (float)this.numUpDown_WRatio.Value / 100f).ToString("0.0"));
						if (d < this.numUpDown_WReal.Minimum)
						{
							d = this.numUpDown_WReal.Minimum;
						}
						if (d > this.numUpDown_WReal.Maximum)
						{
							d = this.numUpDown_WReal.Maximum;
						}
						this.numUpDown_WReal.Value = d;
					}
					if (this.LastEdit == frmSetSize.LastEditState.Height || this.checkBox_MaintainRatio.Checked)
					{
						decimal d = decimal.Parse((this.sizeShape.Height * (float)this.numUpDown_HRatio.Value / 100f).ToString("0.0"));
						if (d < this.numUpDown_HReal.Minimum)
						{
							d = this.numUpDown_HReal.Minimum;
						}
						if (d > this.numUpDown_HReal.Maximum)
						{
							d = this.numUpDown_HReal.Maximum;
						}
						this.numUpDown_HReal.Value = d;
					}
					this.bAllowMaintain = true;
				}
			}
			catch
			{
				// Restores the guard if a sync step throws. Otherwise every later edit would be
				// ignored and the boxes would stop syncing.
				this.bAllowMaintain = true;
			}
		}
		/// <summary>
		/// Mirror of numUpDown_Ratio_ValueChanged for the real-size boxes: the real sizes are the
		/// source and whole percentages are derived from them.
		/// </summary>
		private void numUpDown_Real_ValueChanged(object sender, System.EventArgs e)
		{
			try
			{
				if (this.bAllowMaintain)
				{
					if (((NumericUpDown)sender).Name == "numUpDown_WReal")
					{
						this.LastEdit = frmSetSize.LastEditState.Width;
					}
					else
					{
						this.LastEdit = frmSetSize.LastEditState.Height;
					}
					if (this.checkBox_MaintainRatio.Checked)
					{
						// In real-size mode this scales the other side by the shape's own
						// proportions rather than by the same number.
						this.MaintainRatio();
					}
					this.bAllowMaintain = false;
					if (this.LastEdit == frmSetSize.LastEditState.Width || this.checkBox_MaintainRatio.Checked)
					{
						decimal d = decimal.Parse(((float)this.numUpDown_WReal.Value / this.sizeShape.Width * 100f).ToString("0"));
						if (d < this.numUpDown_WRatio.Minimum)
						{
							d = this.numUpDown_WRatio.Minimum;
						}
						if (d > this.numUpDown_WRatio.Maximum)
						{
							d = this.numUpDown_WRatio.Maximum;
						}
						this.numUpDown_WRatio.Value = d;
					}
					if (this.LastEdit == frmSetSize.LastEditState.Height || this.checkBox_MaintainRatio.Checked)
					{
						decimal d = decimal.Parse(((float)this.numUpDown_HReal.Value / this.sizeShape.Height * 100f).ToString("0"));
						if (d < this.numUpDown_HRatio.Minimum)
						{
							d = this.numUpDown_HRatio.Minimum;
						}
						if (d > this.numUpDown_HRatio.Maximum)
						{
							d = this.numUpDown_HRatio.Maximum;
						}
						this.numUpDown_HRatio.Value = d;
					}
					this.bAllowMaintain = true;
				}
			}
			catch
			{
				// Same guard recovery as in numUpDown_Ratio_ValueChanged.
				this.bAllowMaintain = true;
			}
		}
		/// <summary>
		/// Copies the last-edited side onto the other one. In percent mode the same percentage is
		/// used. In real-size mode the shape's own proportions are used: an 80 x 40 shape edited to
		/// width 100 gets height 50. This does nothing while the guard is cleared or before any
		/// edit.
		/// </summary>
		private void MaintainRatio()
		{
			if (!this.bAllowMaintain)
			{
				return;
			}
			if (this.LastEdit == frmSetSize.LastEditState.None)
			{
				return;
			}
			this.bAllowMaintain = false;
			// The mode matches the box that was edited, because only the active mode's panel
			// accepts input.
			if (this.radioButton_SizeRatio.Checked)
			{
				if (this.LastEdit == frmSetSize.LastEditState.Width)
				{
					float ratio = (float)1;
					this.numUpDown_HRatio.Value = (decimal)((int)this.numUpDown_WRatio.Value * ratio);
				}
				else if (this.LastEdit == frmSetSize.LastEditState.Height)
				{
					float ratio = (float)1;
					this.numUpDown_WRatio.Value = (decimal)((int)this.numUpDown_HRatio.Value * ratio);
				}
			}
			else if (this.LastEdit == frmSetSize.LastEditState.Width)
			{
				float ratio = this.sizeShape.Height / this.sizeShape.Width;
				decimal d = (decimal)((float)this.numUpDown_WReal.Value * ratio);
				// Clamped like the sync steps, so a lopsided shape cannot push the other side
				// outside the box's Minimum..Maximum.
				if (d < this.numUpDown_HReal.Minimum)
				{
					d = this.numUpDown_HReal.Minimum;
				}
				if (d > this.numUpDown_HReal.Maximum)
				{
					d = this.numUpDown_HReal.Maximum;
				}
				this.numUpDown_HReal.Value = d;
			}
			else if (this.LastEdit == frmSetSize.LastEditState.Height)
			{
				float ratio = this.sizeShape.Width / this.sizeShape.Height;
				decimal d = (decimal)((float)this.numUpDown_HReal.Value * ratio);
				if (d < this.numUpDown_WReal.Minimum)
				{
					d = this.numUpDown_WReal.Minimum;
				}
				if (d > this.numUpDown_WReal.Maximum)
				{
					d = this.numUpDown_WReal.Maximum;
				}
				this.numUpDown_WReal.Value = d;
			}
			this.bAllowMaintain = true;
		}
		/// <summary>
		/// Releases the designer's components container before the base form is disposed.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}
		/// <summary>
		/// Designer layout. Both percent boxes share numUpDown_Ratio_ValueChanged, both real-size
		/// boxes share numUpDown_Real_ValueChanged, and both radio buttons share
		/// radioButton_Size_CheckedChanged, which is why those handlers look at the sender or the
		/// radio state. Percent boxes take 10 to 1000; real-size boxes show one decimal and go up
		/// to 10000.
		/// </summary>
		private void InitializeComponent()
		{
			this.btnOK = new Button();
			this.btnCancel = new Button();
			this.label_Width = new Label();
			this.label_Height = new Label();
			this.radioButton_RealSize = new RadioButton();
			this.radioButton_SizeRatio = new RadioButton();
			this.numUpDown_WRatio = new NumericUpDown();
			this.numUpDown_HRatio = new NumericUpDown();
			this.numUpDown_WReal = new NumericUpDown();
			this.numUpDown_HReal = new NumericUpDown();
			this.checkBox_MaintainRatio = new CheckBox();
			this.btnDefault = new Button();
			this.label3 = new Label();
			this.label4 = new Label();
			this.label5 = new Label();
			this.label6 = new Label();
			this.panel_RealSize = new Panel();
			this.panel_Ratio = new Panel();
			this.label7 = new Label();
			this.label8 = new Label();
			this.numUpDown_WRatio.BeginInit();
			this.numUpDown_HRatio.BeginInit();
			this.numUpDown_WReal.BeginInit();
			this.numUpDown_HReal.BeginInit();
			this.panel_RealSize.SuspendLayout();
			this.panel_Ratio.SuspendLayout();
			base.SuspendLayout();
			this.btnOK.Location = new System.Drawing.Point(12, 208);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(94, 34);
			this.btnOK.TabIndex = 0;
			this.btnOK.Text = "OK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(128, 208);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(94, 34);
			this.btnCancel.TabIndex = 4;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			this.label_Width.Location = new System.Drawing.Point(29, 5);
			this.label_Width.Name = "label_Width";
			this.label_Width.Size = new System.Drawing.Size(62, 23);
			this.label_Width.TabIndex = 5;
			this.label_Width.Text = "Width";
			this.label_Width.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.label_Height.Location = new System.Drawing.Point(97, 5);
			this.label_Height.Name = "label_Height";
			this.label_Height.Size = new System.Drawing.Size(68, 23);
			this.label_Height.TabIndex = 6;
			this.label_Height.Text = "Height";
			this.label_Height.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.radioButton_RealSize.AutoSize = true;
			this.radioButton_RealSize.Location = new System.Drawing.Point(12, 92);
			this.radioButton_RealSize.Name = "radioButton_RealSize";
			this.radioButton_RealSize.Size = new System.Drawing.Size(14, 13);
			this.radioButton_RealSize.TabIndex = 7;
			this.radioButton_RealSize.UseVisualStyleBackColor = true;
			this.radioButton_RealSize.CheckedChanged += new System.EventHandler(this.radioButton_Size_CheckedChanged);
			this.radioButton_SizeRatio.AutoSize = true;
			this.radioButton_SizeRatio.Location = new System.Drawing.Point(12, 42);
			this.radioButton_SizeRatio.Name = "radioButton_SizeRatio";
			this.radioButton_SizeRatio.Size = new System.Drawing.Size(14, 13);
			this.radioButton_SizeRatio.TabIndex = 8;
			this.radioButton_SizeRatio.UseVisualStyleBackColor = true;
			this.radioButton_SizeRatio.CheckedChanged += new System.EventHandler(this.radioButton_Size_CheckedChanged);
			this.numUpDown_WRatio.Location = new System.Drawing.Point(1, 1);
			this.numUpDown_WRatio.Maximum = new decimal(new int[]
			{
				1000,
				0,
				0,
				0
			});
			this.numUpDown_WRatio.Minimum = new decimal(new int[]
			{
				10,
				0,
				0,
				0
			});
			this.numUpDown_WRatio.Name = "numUpDown_WRatio";
			this.numUpDown_WRatio.Size = new System.Drawing.Size(52, 24);
			this.numUpDown_WRatio.TabIndex = 9;
			this.numUpDown_WRatio.Value = new decimal(new int[]
			{
				100,
				0,
				0,
				0
			});
			this.numUpDown_WRatio.ValueChanged += new System.EventHandler(this.numUpDown_Ratio_ValueChanged);
			this.numUpDown_HRatio.Location = new System.Drawing.Point(71, 1);
			this.numUpDown_HRatio.Maximum = new decimal(new int[]
			{
				1000,
				0,
				0,
				0
			});
			this.numUpDown_HRatio.Minimum = new decimal(new int[]
			{
				10,
				0,
				0,
				0
			});
			this.numUpDown_HRatio.Name = "numUpDown_HRatio";
			this.numUpDown_HRatio.Size = new System.Drawing.Size(52, 24);
			this.numUpDown_HRatio.TabIndex = 10;
			this.numUpDown_HRatio.Value = new decimal(new int[]
			{
				100,
				0,
				0,
				0
			});
			this.numUpDown_HRatio.ValueChanged += new System.EventHandler(this.numUpDown_Ratio_ValueChanged);
			this.numUpDown_WReal.DecimalPlaces = 1;
			this.numUpDown_WReal.Increment = new decimal(new int[]
			{
				1,
				0,
				0,
				65536
			});
			this.numUpDown_WReal.Location = new System.Drawing.Point(1, 0);
			this.numUpDown_WReal.Maximum = new decimal(new int[]
			{
				10000,
				0,
				0,
				0
			});
			this.numUpDown_WReal.Name = "numUpDown_WReal";
			this.numUpDown_WReal.Size = new System.Drawing.Size(52, 24);
			this.numUpDown_WReal.TabIndex = 11;
			this.numUpDown_WReal.Value = new decimal(new int[]
			{
				50,
				0,
				0,
				65536
			});
			this.numUpDown_WReal.ValueChanged += new System.EventHandler(this.numUpDown_Real_ValueChanged);
			this.numUpDown_HReal.DecimalPlaces = 1;
			this.numUpDown_HReal.Increment = new decimal(new int[]
			{
				1,
				0,
				0,
				65536
			});
			this.numUpDown_HReal.Location = new System.Drawing.Point(71, 0);
			this.numUpDown_HReal.Maximum = new decimal(new int[]
			{
				10000,
				0,
				0,
				0
			});
			this.numUpDown_HReal.Name = "numUpDown_HReal";
			this.numUpDown_HReal.Size = new System.Drawing.Size(52, 24);
			this.numUpDown_HReal.TabIndex = 12;
			this.numUpDown_HReal.Value = new decimal(new int[]
			{
				50,
				0,
				0,
				65536
			});
			this.numUpDown_HReal.ValueChanged += new System.EventHandler(this.numUpDown_Real_ValueChanged);
			this.checkBox_MaintainRatio.AutoSize = true;
			this.checkBox_MaintainRatio.Location = new System.Drawing.Point(12, 144);
			this.checkBox_MaintainRatio.Name = "checkBox_MaintainRatio";
			this.checkBox_MaintainRatio.Size = new System.Drawing.Size(140, 20);
			this.checkBox_MaintainRatio.TabIndex = 13;
			this.checkBox_MaintainRatio.Text = "Maintain aspect ratio";
			this.checkBox_MaintainRatio.UseVisualStyleBackColor = true;
			this.checkBox_MaintainRatio.CheckedChanged += new System.EventHandler(this.checkBox_MaintainRatio_CheckedChanged);
			this.btnDefault.Location = new System.Drawing.Point(12, 172);
			this.btnDefault.Name = "btnDefault";
			this.btnDefault.Size = new System.Drawing.Size(211, 30);
			this.btnDefault.TabIndex = 14;
			this.btnDefault.Text = "Default";
			this.btnDefault.UseVisualStyleBackColor = true;
			this.btnDefault.Click += new System.EventHandler(this.btnDefault_Click);
			this.label3.Location = new System.Drawing.Point(56, 1);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(14, 26);
			this.label3.TabIndex = 15;
			this.label3.Text = "x";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.label4.Location = new System.Drawing.Point(125, 0);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(31, 28);
			this.label4.TabIndex = 16;
			this.label4.Text = "%";
			this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.label5.Location = new System.Drawing.Point(56, 0);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(14, 26);
			this.label5.TabIndex = 17;
			this.label5.Text = "x";
			this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.label6.Location = new System.Drawing.Point(125, -1);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(28, 28);
			this.label6.TabIndex = 18;
			this.label6.Text = "mm";
			this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.panel_RealSize.Controls.Add(this.numUpDown_WReal);
			this.panel_RealSize.Controls.Add(this.label6);
			this.panel_RealSize.Controls.Add(this.numUpDown_HReal);
			this.panel_RealSize.Controls.Add(this.label5);
			this.panel_RealSize.Location = new System.Drawing.Point(37, 87);
			this.panel_RealSize.Name = "panel_RealSize";
			this.panel_RealSize.Size = new System.Drawing.Size(160, 28);
			this.panel_RealSize.TabIndex = 1;
			this.panel_Ratio.Controls.Add(this.label4);
			this.panel_Ratio.Controls.Add(this.numUpDown_WRatio);
			this.panel_Ratio.Controls.Add(this.numUpDown_HRatio);
			this.panel_Ratio.Controls.Add(this.label3);
			this.panel_Ratio.Location = new System.Drawing.Point(37, 33);
			this.panel_Ratio.Name = "panel_Ratio";
			this.panel_Ratio.Size = new System.Drawing.Size(160, 28);
			this.panel_Ratio.TabIndex = 0;
			this.label7.Location = new System.Drawing.Point(35, 60);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(80, 21);
			this.label7.TabIndex = 17;
			this.label7.Text = "(10 ~ 100)";
			this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.label8.Location = new System.Drawing.Point(35, 115);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(96, 21);
			this.label8.TabIndex = 18;
			this.label8.Text = "(5.0 ~ 10000)";
			this.label8.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			base.AutoScaleDimensions = new System.Drawing.SizeF(7f, 16f);
			base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			base.ClientSize = new System.Drawing.Size(234, 254);
			base.Controls.Add(this.label8);
			base.Controls.Add(this.label7);
			base.Controls.Add(this.panel_Ratio);
			base.Controls.Add(this.panel_RealSize);
			base.Controls.Add(this.btnDefault);
			base.Controls.Add(this.checkBox_MaintainRatio);
			base.Controls.Add(this.radioButton_SizeRatio);
			base.Controls.Add(this.radioButton_RealSize);
			base.Controls.Add(this.label_Height);
			base.Controls.Add(this.label_Width);
			base.Controls.Add(this.btnCancel);
			base.Controls.Add(this.btnOK);
			this.Font = new System.Drawing.Font("Arial Unicode MS", 9f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 136);
			base.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			base.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.Name = "frmSetSize";
			base.ShowIcon = false;
			base.ShowInTaskbar = false;
			base.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Set Size";
			base.Load += new System.EventHandler(this.frmSetSize_Load);
			this.numUpDown_WRatio.EndInit();
			this.numUpDown_HRatio.EndInit();
			this.numUpDown_WReal.EndInit();
			this.numUpDown_HReal.EndInit();
			this.panel_RealSize.ResumeLayout(false);
			this.panel_Ratio.ResumeLayout(false);
			base.ResumeLayout(false);
			base.PerformLayout();
		}
		/// <summary>
		/// Which side the user changed most recently. It decides which box drives the other.
		/// </summary>
		private enum LastEditState
		{
			/// <summary>
			/// No edit since Load or Default. MaintainRatio then returns at once, and unless the
			/// aspect ratio is kept, the sync steps skip both sides.
			/// </summary>
			None,
			Width,
			Height
		}
	}
}
