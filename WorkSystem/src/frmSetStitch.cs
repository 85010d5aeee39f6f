/*
 * Edits the region, outline and feather stitch settings of a text or block shape in a modal
 * dialog, and previews the result live on the canvas. The caller fills the public fields and shows
 * the form, then reads the fields back after OK. Load pushes the fields into the controls, and
 * control handlers call UpdateStitchBySettings. That method writes the control values into the
 * source shape and replaces stitch layer 0 of the graphics list with newly built stitch shapes. A
 * clone taken in the constructor lets PreviewCancel restore the shape and drop the preview on any
 * close other than OK, while OK keeps the shape edits and only removes the preview. bFirstPreBuild
 * is the state shared by rebuilds, OK and cancel that says whether a preview is on the canvas to
 * remove.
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
    /// Dialog for region, outline and feather stitch settings. Public fields carry the settings in
    /// before Load and out after OK. With a shape supplied, every change also rewrites the shape's
    /// settings and rebuilds a preview on the canvas.
    /// </summary>
    public class frmSetStitch : Form
    {
        /// <summary>
        /// When false, the region section is hidden and disabled for the whole session.
        /// </summary>
        public bool bRegionEnabled = true;
        /// <summary>
        /// When false, Load unchecks, hides and disables the outline section. It is read only in
        /// non-block mode.
        /// </summary>
        public bool bOutlineEnabled = true;
        /// <summary>
        /// Region on or off. Load copies it into chkRegion, and EnableRegionControl rewrites it on
        /// every change of that box, so after OK it matches the box. Rebuilds read this field, not
        /// the box.
        /// </summary>
        public bool bRegion;
        /// <summary>
        /// Color.Empty means no thread. Load replaces it with black, and while the region is on OK
        /// refuses an empty colour and keeps the dialog open.
        /// </summary>
        public Color RegionColor = Color.Black;
        /// <summary>
        /// Catalogue details that travel with RegionColor. The thread picker returns them and the
        /// region stitch shapes receive them.
        /// </summary>
        public string RegionBrandName = "";
        public string RegionColorName = "";
        public string RegionColorNo = "";
        /// <summary>
        /// Millimetres. Written back only by OK while the region is on, and UpdateStitchBySettings
        /// scales it by 10 × UnitRealScale for the stitch builder.
        /// </summary>
        public float RegionGauge = 0.4f;
        /// <summary>
        /// Millimetres, handled like RegionGauge. The default 2.5 matches the spinner's designer
        /// value.
        /// </summary>
        public float RegionLength = 2.5f;
        /// <summary>
        /// 0 matches radRegionStitchType1, 1 matches radRegionStitchType2.
        /// </summary>
        public short RegionStitchType;
        /// <summary>
        /// Outline on or off, kept in step with chkOutline by EnableOutlineControl. In block mode
        /// it only affects whether OK is enabled.
        /// </summary>
        public bool bOutline;
        /// <summary>
        /// Same Color.Empty rule as RegionColor, checked by OK only in non-block mode with the
        /// outline on.
        /// </summary>
        public Color OutlineColor = Color.Black;
        public string OutlineBrandName = "";
        public string OutlineColorName = "";
        public string OutlineColorNo = "";
        /// <summary>
        /// In non-block mode with the outline on, OK sets this to LSO_SatinThree whatever value
        /// came in.
        /// </summary>
        public ZH_StitchGlobal.LineStitchOptionType OutlineStitchType = ZH_StitchGlobal.LineStitchOptionType.LSO_SatinThree;
        /// <summary>
        /// Millimetres. OK reads the spinner back through F1 formatting, so it keeps one decimal
        /// place, for example 2.5.
        /// </summary>
        public float OutlineLength = 2f;
        /// <summary>
        /// One of the combo choices 1, 3 or 5.
        /// </summary>
        public short OutlineStitchTimes = 1;
        public float OutlineGauge = 0.4f;
        public float OutlineWidth = 2f;
        /// <summary>
        /// Set to true by OK whenever the outline is on in non-block mode.
        /// </summary>
        public bool bOutlineUnderlay = true;

        public bool bLongStitch;
        /// <summary>
        /// Decides whether chkStitchPath is shown. When it is false, OK forces bStitchPath to
        /// false.
        /// </summary>
        public bool bAlignPath;
        /// <summary>
        /// In and out: Load copies it into chkStitchPath, and OK reads it back from the box.
        /// </summary>
        public bool bStitchPath;

        /// <summary>
        /// Loaded into chkFeatherSide1 in block mode. OK writes it back only when region stitch
        /// type 0 is selected.
        /// </summary>
        public bool FeatherSide1;
        public bool FeatherSide2;
        /// <summary>
        /// An empty array means no pattern has been picked.
        /// </summary>
        public int[] FeatherPattern1 = new int[0];
        /// <summary>
        /// Same rule as FeatherPattern1. InitFeatherData gives side 2 no default, so it stays empty
        /// until a pattern is picked.
        /// </summary>
        public int[] FeatherPattern2 = new int[0];
        /// <summary>
        /// Given to the pattern selector and replaced by its selection. It is also passed by ref to
        /// GetDefaultFeatherPattern when side 1 starts unticked.
        /// </summary>
        public string FeatherName1 = "";
        public string FeatherName2 = "";
        /// <summary>
        /// Passed to the pattern selector together with the name and replaced on OK there.
        /// </summary>
        public short FeatherType1;
        public short FeatherType2;
        /// <summary>
        /// Millimetres. OK reads it back for stitch type 0 only, rounded to one decimal.
        /// </summary>
        public float FeatherLength1 = 3f;
        public float FeatherLength2 = 3f;
        /// <summary>
        /// The shape being edited. Each rebuild writes settings into it directly, so the edits are
        /// live before OK. It is null with the settings-only constructor, which turns off both
        /// preview and restore.
        /// </summary>
        private GraphicShape SrcShapeObj;
        /// <summary>
        /// Read only by PreviewCancel, as the source of the values it copies back into SrcShapeObj.
        /// </summary>
        private GraphicShape InitShapeObj;
        /// <summary>
        /// The canvas shape list. Previews are added to it and removed from it as stitch layer 0.
        /// </summary>
        private GraphicsList GraphicsPath;
        /// <summary>
        /// Factor in the millimetre-to-canvas conversion 10 × UnitRealScale. It stays zero with the
        /// settings-only constructor, where rebuilds return before reading it.
        /// </summary>
        private float UnitRealScale;
        /// <summary>
        /// True while no preview is on the canvas. Once a rebuild adds a shape it turns false, and
        /// every later rebuild, OK and cancel then remove stitch layer 0 as that preview. A rebuild
        /// that yields nothing leaves it true, so the next one removes nothing.
        /// </summary>
        private bool bFirstPreBuild = true;
        /// <summary>
        /// Block mode: the feather panel replaces the outline section, Load loads feather data
        /// instead of outline data, and OK validates feathers instead of the outline.
        /// </summary>
        private bool _bBlockStitch;

        #region "Functions of designer"

        private IContainer components;

        private CheckBox chkOutline;

        private CheckBox chkRegion;

        /// <summary>
        /// In block mode its Location is reused for panelFeather. EnableOutlineControl toggles its
        /// children, not the panel itself.
        /// </summary>
        private Panel panelOutline;

        private Panel panelRegion;

        private Label label_OutlineThreadColor;

        private NumericUpDown numOutlineLength;

        /// <summary>
        /// Holds the items 1, 3 and 5. Its selected text is parsed with short.Parse as the outline
        /// repeat count, so the items must stay numeric.
        /// </summary>
        private ComboBox cboOutlineTimes;

        private Label label_OutlineLength;

        private Label label_OutlineTimes;

        private NumericUpDown numRegionLength;

        private Label label_RegionLength;

        private NumericUpDown numRegionGauge;

        private Label label_RegionThreadColor;

        private Label label_RegionGauge;

        private Label label7;

        private Label label9;

        private Label label8;

        /// <summary>
        /// Registered as the form's CancelButton with DialogResult Cancel. Closing through it
        /// reaches FormClosing, which undoes the preview.
        /// </summary>
        private Button btnCancel;

        /// <summary>
        /// Enabled only while chkOutline or chkRegion is checked. It has no DialogResult of its
        /// own; btnOK_Click sets the result before closing.
        /// </summary>
        private Button btnOK;

        private Button btnOutlineColor;

        private Button btnRegionColor;

        /// <summary>
        /// Has no change handler, so toggling it does not rebuild the preview at once. The next
        /// rebuild and OK read it.
        /// </summary>
        private CheckBox chkStitchPath;

        /// <summary>
        /// Maps to region stitch type 1. Checking it disables the feather panel.
        /// </summary>
        private RadioButton radRegionStitchType2;

        /// <summary>
        /// Maps to region stitch type 0, the designer default. Its CheckedChanged is the one that
        /// rebuilds the preview when the type switches.
        /// </summary>
        private RadioButton radRegionStitchType1;

        private Label lblFeather;

        /// <summary>
        /// Its Top is reused to line up lblFeather in block mode.
        /// </summary>
        private Label lblRegion;

        private CheckBox chkFeatherSide1;

        private Label label_FeatherLength1;

        private PictureBox picFeather1;

        private Button btnOpenFeatherType1;

        private Button btnOpenFeatherType2;

        private CheckBox chkFeatherSide2;

        private PictureBox picFeather2;

        private NumericUpDown numFeatherLength1;

        private Label label56;

        private Label label_FeatherLength2;

        private NumericUpDown numFeatherLength2;

        private Label label12;

        /// <summary>
        /// Settings-only form: without a shape or graphics list, no preview is built or undone.
        /// </summary>
        public frmSetStitch(bool bBlockStitch)
        {
            // Must run first, because the language pass and the layout changes below act on the
            // controls it creates.
            InitializeComponent();
            // Relabels the controls for the current language when one is loaded.
            if (Settings.curLanguage != null) Settings.curLanguage.ApplyControls(this);

            // Only the mode is stored. With no shape or graphics list, the SelectedIndexChanged
            // raised below returns from UpdateStitchBySettings at once.
            _bBlockStitch = bBlockStitch;
            // Block mode hides the outline section and shows the feather panel in its place.
            if (bBlockStitch)
            {
                // The region panel stays visible. Only its check box is hidden, so whether the
                // region is on still comes from bRegion through Load.
                chkRegion.Visible = false;
                chkOutline.Visible = false;
                panelOutline.Visible = false;
                lblFeather.Visible = true;
                // Puts the Feather caption over the slot that panelOutline occupies.
                lblFeather.Left = 245;
                lblFeather.Top = lblRegion.Top;
                panelFeather.Visible = true;
                panelFeather.Location = panelOutline.Location;
            }
            else
            {
                InitOutlineStitchType();
                // Selects "1" so that cboOutlineTimes.Text always parses. Load may pick another
                // item.
                cboOutlineTimes.SelectedIndex = 0;
            }
        }

        public frmSetStitch(bool bBlockStitch, GraphicsList srcGraphicsPath, GraphicShape srcShape, float srcUnitRealScale)
        {
            InitializeComponent();
            if (Settings.curLanguage != null) Settings.curLanguage.ApplyControls(this);

            // These are assigned before the branch below. In non-block mode, the
            // SelectedIndexChanged it raises therefore already runs a full rebuild before Load,
            // with the public fields still at their defaults, and writes those into the shape.
            GraphicsPath = srcGraphicsPath;
            SrcShapeObj = srcShape;
            // Snapshot of the settings before any preview edits, used by PreviewCancel to restore
            // them.
            InitShapeObj = srcShape.Clone();
            UnitRealScale = srcUnitRealScale;
            _bBlockStitch = bBlockStitch;
            if (bBlockStitch)
            {
                chkRegion.Visible = false;
                chkOutline.Visible = false;
                panelOutline.Visible = false;
                lblFeather.Visible = true;
                lblFeather.Left = 245;
                lblFeather.Top = lblRegion.Top;
                panelFeather.Visible = true;
                panelFeather.Location = panelOutline.Location;
            }
            else
            {
                InitOutlineStitchType();
                cboOutlineTimes.SelectedIndex = 0;
            }
        }

        private void frmSetStitch_Load(object sender, EventArgs e)
        {
            // Any exception shows a message and skips the rest of loading. The form still opens
            // with whatever was set up to that point.
            try
            {
                // The handler runs only when this differs from the designer's checked default, and
                // only then are bRegion and the panel state synced.
                chkRegion.Checked = bRegion;

                // Assigning a Value outside the spinner's range throws, and the catch then skips
                // the rest of loading. The ranges are gauge 0.1–10.0, lengths 1.0–10.0 and feather
                // lengths 0.3–100. Each assignment that changes a value also rebuilds the preview
                // through SettingsChanged.
                numRegionGauge.Value = (decimal) RegionGauge;
                numRegionLength.Value = (decimal) RegionLength;
                // Color.Empty means no thread was picked, so fall back to a black thread with its
                // catalogue details.
                if (RegionColor == Color.Empty)
                {
                    RegionColor = Color.Black;
                    RegionBrandName = "Embroidery Thread";
                    RegionColorName = "Black";
                    RegionColorNo = "PF901";
                }

                btnRegionColor.BackColor = RegionColor;
                // Any value other than 1 leaves the designer's type 0 selected. Unchecking type 1
                // first fires its rebuild, and checking type 2 then disables the feather panel.
                if (RegionStitchType == 1)
                {
                    radRegionStitchType1.Checked = false;
                    radRegionStitchType2.Checked = true;
                }

                // Unchecking fires the handler when the box was checked, which clears bRegion.
                if (!bRegionEnabled)
                {
                    chkRegion.Checked = false;
                    chkRegion.Visible = false;
                    btnRegionColor.Enabled = false;
                    // Only the button face is cleared. RegionColor itself keeps its value for the
                    // caller.
                    btnRegionColor.BackColor = Color.Empty;
                    panelRegion.Enabled = false;
                }

                // Like chkRegion, this reaches EnableOutlineControl and the OK button state only
                // when bOutline is false, because the box starts checked.
                chkOutline.Checked = bOutline;

                // In block mode only feather data is loaded, and the outline spinner and colour
                // are left alone. chkOutline was still set above even though it is hidden, and it
                // still counts when enabling OK.
                if (_bBlockStitch)
                {
                    InitFeatherData();
                }
                else
                {
                    numOutlineLength.Value = (decimal) OutlineLength;

                    // FindString matches by prefix among "1", "3" and "5". A count not in the list
                    // keeps the index chosen in the constructor.
                    int index = cboOutlineTimes.FindString(OutlineStitchTimes.ToString());
                    if (index >= 0) cboOutlineTimes.SelectedIndex = index;

                    if (OutlineColor == Color.Empty)
                    {
                        OutlineColor = Color.Black;
                        OutlineBrandName = "Embroidery Thread";
                        OutlineColorName = "Black";
                        OutlineColorNo = "PF901";
                    }

                    btnOutlineColor.BackColor = OutlineColor;
                    if (!bOutlineEnabled)
                    {
                        chkOutline.Checked = false;
                        chkOutline.Visible = false;
                        btnOutlineColor.Enabled = false;
                        // As with the region, the button face is emptied while OutlineColor keeps
                        // its loaded value.
                        btnOutlineColor.BackColor = Color.Empty;
                        panelOutline.Enabled = false;
                    }
                }

                chkStitchPath.Visible = bAlignPath;
                // Setting Checked triggers no rebuild because the box has no handler. The final
                // rebuild below picks the value up.
                chkStitchPath.Checked = bStitchPath;

                // Earlier handlers may have rebuilt the preview with values only partly loaded;
                // this final rebuild uses all of them.
                UpdateStitchBySettings();
            }
            catch (Exception exception)
            {
                MessageBox.Show("Exception : " + exception.Message, "Set Stitch", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        private void frmSetStitch_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Any close other than OK undoes the preview and puts the shape settings back. That
            // includes Esc through CancelButton and the title bar button.
            if (DialogResult != DialogResult.OK) PreviewCancel();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Each validation failure returns before DialogResult is set, so the dialog stays open
            // and FormClosing is not reached.
            try
            {
                if (bRegion)
                {
                    if (RegionColor == Color.Empty)
                    {
                        string sTitle = "Warning";
                        string sMessage = "Please pick thread color of region !";
                        if (Settings.curLanguage != null)
                        {
                            string str = Settings.curLanguage.ApplyMessage("MsgTip_Warning");
                            sTitle = ((str == "") ? sTitle : str);
                            str = Settings.curLanguage.ApplyMessage("Msg_PickColorOfRegion");
                            sMessage = ((str == "") ? sMessage : str);
                        }

                        MessageBox.Show(sMessage, sTitle, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        // Returning here keeps the dialog open with the preview still shown.
                        return;
                    }

                    // Gauge, length and type are copied back only while the region is on.
                    // Otherwise the public fields keep their incoming values.
                    RegionGauge = (float) numRegionGauge.Value;
                    RegionLength = (float) numRegionLength.Value;
                    if (radRegionStitchType1.Checked) RegionStitchType = 0;
                    else if (radRegionStitchType2.Checked) RegionStitchType = 1;
                }

                // In block mode the outline branch is skipped, so the outline fields keep their
                // incoming values even though chkOutline still counted for enabling OK.
                if (_bBlockStitch)
                {
                    // Feathers are validated and read only for region stitch type 0. This matches
                    // the preview and the greyed-out panel for type 1.
                    if (radRegionStitchType1.Checked)
                    {
                        FeatherSide1 = chkFeatherSide1.Checked;
                        if (FeatherSide1 && FeatherPattern1.Length == 0)
                        {
                            MessageBox.Show("Please pick pattern for Side-1 Feather !", "Feather", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            // Focus goes to the button that opens the pattern selector for the
                            // missing side.
                            btnOpenFeatherType1.Focus();
                            return;
                        }

                        FeatherSide2 = chkFeatherSide2.Checked;
                        if (FeatherSide2 && FeatherPattern2.Length == 0)
                        {
                            MessageBox.Show("Please pick pattern for Side-2 Feather !", "Feather", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            btnOpenFeatherType2.Focus();
                            return;
                        }

                        // Round-trips through text to keep one decimal place, and formatting and
                        // parsing both use the current culture. This is only read for stitch type
                        // 0; otherwise the feather fields keep their earlier values.
                        FeatherLength1 = float.Parse(numFeatherLength1.Value.ToString("0.0"));
                        FeatherLength2 = float.Parse(numFeatherLength2.Value.ToString("0.0"));
                    }
                }
                else if (bOutline)
                {
                    if (OutlineColor == Color.Empty)
                    {
                        string sTitle = "Warning";
                        string sMessage = "Please pick thread color of outline !";
                        if (Settings.curLanguage != null)
                        {
                            string str = Settings.curLanguage.ApplyMessage("MsgTip_Warning");
                            sTitle = ((str == "") ? sTitle : str);
                            str = Settings.curLanguage.ApplyMessage("Msg_PickColorOfOutline");
                            sMessage = ((str == "") ? sMessage : str);
                        }

                        MessageBox.Show(sMessage, sTitle, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return;
                    }

                    // Same fixed type and underlay the preview applies, so the result matches what
                    // was shown.
                    OutlineStitchType = ZH_StitchGlobal.LineStitchOptionType.LSO_SatinThree;
                    // F1 here and "0.0" for the feathers both keep one decimal place through a
                    // culture-dependent round trip.
                    OutlineLength = float.Parse(numOutlineLength.Value.ToString("F1"));
                    // Text is "1", "3" or "5" because the constructor selects index 0 in non-block
                    // mode.
                    OutlineStitchTimes = short.Parse(cboOutlineTimes.Text);
                    bOutlineUnderlay = true;
                }

                // The stitch path choice counts only when bAlignPath showed the box.
                if (chkStitchPath.Visible) bStitchPath = chkStitchPath.Checked;
                else bStitchPath = false;

                // The preview is taken off the canvas on OK as well. The chosen settings leave
                // through the public fields and the properties already written to SrcShapeObj.
                if (!bFirstPreBuild && GraphicsPath.GetStitchOrderList(true).Count > 0)
                {
                    // Layer 0 is taken as the preview, as in UpdateStitchBySettings, and
                    // ReSetStitchesOrder then renumbers what remains.
                    GraphicsPath.RemoveStitchListAt(0);
                    GraphicsPath.ReSetStitchesOrder();
                }

                // Set before Close so FormClosing sees OK and skips PreviewCancel. The settings
                // written to SrcShapeObj are therefore kept.
                DialogResult = DialogResult.OK;
                Close();
            }
            catch (Exception exception)
            {
                MessageBox.Show("Exception : " + exception.Message, "Set Stitch", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        private void chkOutline_CheckedChanged(object sender, EventArgs e)
        {
            // EnableOutlineControl must update bOutline before the rebuild, because the rebuild
            // reads the field, not the box.
            EnableOutlineControl(chkOutline.Checked);
            UpdateStitchBySettings();
        }

        private void chkRegion_CheckedChanged(object sender, EventArgs e)
        {
            // Same order as for the outline: bRegion is updated first, then the preview is rebuilt
            // from it.
            EnableRegionControl(chkRegion.Checked);
            UpdateStitchBySettings();
        }

        private void btnOutlineColor_Click(object sender, EventArgs e)
        {
            // The four ref fields change only when the picker returns OK. Cancelling leaves the
            // colour, the button face and the preview as they were.
            if (SetThreadColor(ref OutlineColor, ref OutlineBrandName, ref OutlineColorName, ref OutlineColorNo))
            {
                // Clears any image on the face so that the new BackColor shows.
                btnOutlineColor.BackgroundImage = null;
                btnOutlineColor.BackColor = OutlineColor;
                UpdateStitchBySettings();
            }

            // Focus moves on whether or not a colour was picked.
            numOutlineLength.Focus();
        }

        private void btnRegionColor_Click(object sender, EventArgs e)
        {
            if (SetThreadColor(ref RegionColor, ref RegionBrandName, ref RegionColorName, ref RegionColorNo))
            {
                btnRegionColor.BackgroundImage = null;
                btnRegionColor.BackColor = RegionColor;
                UpdateStitchBySettings();
            }

            numRegionGauge.Focus();
        }

        private void btnOpenFeatherType1_Click(object sender, EventArgs e)
        {
            // Both sides share GetFeatherPattern. The ref arguments let it replace this side's
            // pattern, name and type in place.
            GetFeatherPattern(ref FeatherPattern1, ref FeatherName1, ref FeatherType1, picFeather1);
        }

        private void btnOpenFeatherType2_Click(object sender, EventArgs e)
        {
            GetFeatherPattern(ref FeatherPattern2, ref FeatherName2, ref FeatherType2, picFeather2);
        }

        /// <summary>
        /// Checking either radio unchecks the other, so radRegionStitchType1's CheckedChanged
        /// already rebuilds the preview. This handler only greys out the feather panel for stitch
        /// type 1.
        /// </summary>
        private void radRegionStitchType2_CheckedChanged(object sender, EventArgs e)
        {
            panelFeather.Enabled = !radRegionStitchType2.Checked;
        }

        /// <summary>
        /// Shared handler for the five spinners, the outline count combo, radRegionStitchType1 and
        /// both feather boxes. It ignores its arguments.
        /// </summary>
        private void SettingsChanged(object sender, EventArgs e)
        {
            UpdateStitchBySettings();
        }
        #endregion

        private void InitOutlineStitchType()
        {
        }

        /// <summary>
        /// Shows the thread picker seeded with the current thread. The ref values change only on
        /// OK, and any exception is swallowed and reported as no change.
        /// </summary>
        private bool SetThreadColor(ref Color StitchColor, ref string BrandName, ref string ColorName, ref string ColorNo)
        {
            bool result = false;
            // Created before the try, so the Dispose after the catch runs whether or not
            // ShowDialog throws.
            frmThreadList frmThreadList = new frmThreadList();

            try
            {
                frmThreadList.StitchColor = StitchColor;
                frmThreadList.BrandName = BrandName;
                frmThreadList.ColorName = ColorName;
                frmThreadList.ColorNo = ColorNo;
                if (frmThreadList.ShowDialog() == DialogResult.OK)
                {
                    StitchColor = frmThreadList.StitchColor;
                    BrandName = frmThreadList.BrandName;
                    ColorName = frmThreadList.ColorName;
                    ColorNo = frmThreadList.ColorNo;

                    result = true;
                }
            }
            catch { }

            frmThreadList.Dispose();

            return result;
        }

        /// <summary>
        /// Apart from the panel, keeps bOutline in step with the box and recomputes whether OK is
        /// enabled.
        /// </summary>
        private void EnableOutlineControl(bool bEnabled)
        {
            bOutline = bEnabled;

            // Toggles each child rather than the panel, so a panel disabled by Load is not
            // re-enabled here.
            foreach (Control control in panelOutline.Controls)
                control.Enabled = bEnabled;
            // OK stays enabled while either box is checked, hidden ones included.
            if (!chkOutline.Checked && !chkRegion.Checked) btnOK.Enabled = false;
            else btnOK.Enabled = true;
        }

        private void EnableRegionControl(bool bEnabled)
        {
            // Mirrors EnableOutlineControl for the region: field, children and OK button state.
            bRegion = bEnabled;

            foreach (Control control in panelRegion.Controls)
                control.Enabled = bEnabled;
            if (!chkOutline.Checked && !chkRegion.Checked) btnOK.Enabled = false;
            else btnOK.Enabled = true;
        }

        /// <summary>
        /// Side 1 gets the default pattern when unticked, so ticking it later already has one. Side
        /// 2 gets none and must be picked before OK accepts it. An exception ends loading silently,
        /// leaving the remaining controls at their designer values.
        /// </summary>
        private void InitFeatherData()
        {
            try
            {
                // Setting these raises SettingsChanged while the feather spinners still hold their
                // designer values. Load's final rebuild corrects the preview afterwards.
                chkFeatherSide1.Checked = FeatherSide1;
                chkFeatherSide2.Checked = FeatherSide2;

                if (!chkFeatherSide1.Checked)
                    FeatherPattern1 = Functions.GetDefaultFeatherPattern(ref FeatherName1);
                picFeather1.Image = ZH_StitchGlobal.ConvertFeatherPatternToBMP(FeatherPattern1, picFeather1.Width, picFeather1.Height);
                // Side 2's thumbnail is drawn only when the side is ticked, so an unticked side 2
                // shows an empty box until a pattern is picked.
                if (chkFeatherSide2.Checked)
                    picFeather2.Image = ZH_StitchGlobal.ConvertFeatherPatternToBMP(FeatherPattern2, picFeather2.Width, picFeather2.Height);

                // A length outside the spinner range throws here, and the catch then leaves the
                // second spinner unset.
                numFeatherLength1.Value = (decimal) FeatherLength1;
                numFeatherLength2.Value = (decimal) FeatherLength2;
            }
            catch { }
        }

        /// <summary>
        /// The picked pattern, name and type replace the ref values only on OK, and then the
        /// thumbnail and preview are rebuilt. Exceptions are swallowed.
        /// </summary>
        private void GetFeatherPattern(ref int[] FeatherPattern, ref string FeatherName, ref short FeatherType, PictureBox picFeather)
        {
            try
            {
                // Receives the current name and type of this side as constructor arguments.
                frmFeatherPatternSelector frmFeatherPatternSelector = new frmFeatherPatternSelector(FeatherName, FeatherType);
                if (frmFeatherPatternSelector.ShowDialog() == DialogResult.OK)
                {
                    FeatherName = frmFeatherPatternSelector.SelectedName;
                    FeatherType = frmFeatherPatternSelector.SelectedType;
                    FeatherPattern = frmFeatherPatternSelector.featherpattern.ToArray();
                    picFeather.Image = ZH_StitchGlobal.ConvertFeatherPatternToBMP(FeatherPattern, picFeather.Width, picFeather.Height, false);
                    picFeather.Invalidate();
                    // Rebuilds only after a pick. Cancelling the selector changes neither the
                    // thumbnail nor the preview.
                    UpdateStitchBySettings();
                }

                frmFeatherPatternSelector.Dispose();
            }
            catch { }
        }

        /// <summary>
        /// Writes the current control values into SrcShapeObj and replaces the canvas preview with
        /// stitch shapes built from them. Returns at once when the form has no shape or graphics
        /// list.
        /// </summary>
        private void UpdateStitchBySettings()
        {
            if (SrcShapeObj == null || GraphicsPath == null) return;

            // Dispatches on the runtime type's simple name. A subclass or renamed type matches no
            // case and gets no preview.
            string shapeClass = this.SrcShapeObj.GetType().Name;
            switch (shapeClass)
            {
                case "shapeTextDesign":
                    #region "shapeTextDesign"  

                    // Builds one region and one outline per letter, chains the start points from
                    // stitch ends, optionally puts a stitch path first, and adds the result as one
                    // shape or group.
                    shapeTextDesign shapeText = (shapeTextDesign) SrcShapeObj;
                    List<List<clsLetterBlockData>> textBlockDataList = shapeText.GetTextBlockDataList();
                    List<List<List<PointF>>> textOutlineList = shapeText.GetTextOutlinesList();

                    // The shape's on/off flags always follow the form. Its colour and stitch
                    // values are overwritten only while that part is on, so a part that is off
                    // keeps its earlier values.
                    shapeText.bRegion = bRegion;
                    if (shapeText.bRegion)
                    {
                        shapeText.RegionColor = RegionColor;
                        shapeText.RegionBrandName = RegionBrandName;
                        shapeText.RegionColorName = RegionColorName;
                        shapeText.RegionColorNo = RegionColorNo;
                        // Reads the radio rather than RegionStitchType, so the preview follows the
                        // live choice before OK.
                        if (radRegionStitchType1.Checked)
                            shapeText.RegionStitchType = 0;
                        else
                            shapeText.RegionStitchType = 1;
                        shapeText.RegionGauge = (float) numRegionGauge.Value;
                        shapeText.RegionLength = (float) numRegionLength.Value;
                    }

                    shapeText.bOutline = bOutline;
                    // An outline that is on but has no colour keeps the shape's earlier outline
                    // values while still being switched on.
                    if (shapeText.bOutline && OutlineColor != Color.Empty)
                    {
                        shapeText.OutlineColor = OutlineColor;
                        shapeText.OutlineBrandName = OutlineBrandName;
                        shapeText.OutlineColorName = OutlineColorName;
                        shapeText.OutlineColorNo = OutlineColorNo;

                        shapeText.OutlineStitchType = ZH_StitchGlobal.LineStitchOptionType.LSO_SatinThree;
                        shapeText.OutlineLength = float.Parse(numOutlineLength.Value.ToString("F1"));
                        shapeText.OutlineStitchTimes = short.Parse(cboOutlineTimes.Text);
                        shapeText.bOutlineUnderLay = true;
                    }

                    if (chkStitchPath.Visible)
                        shapeText.bStitchPath = chkStitchPath.Checked;
                    else
                        shapeText.bStitchPath = false;

                    // Spinner values in mm become 10 × UnitRealScale units each. At a scale of 1,
                    // a 2.5 mm length gives 25 and a 0.4 mm gauge gives 4. The outline gauge and
                    // width are passed unscaled.
                    float regionGauge = shapeText.RegionGauge * 10f * UnitRealScale;
                    float regionLength = shapeText.RegionLength * 10f * UnitRealScale;
                    float outlineLength = shapeText.OutlineLength * 10f * UnitRealScale;
                    float outlineGauge = shapeText.OutlineGauge;
                    float outlineWidth = shapeText.OutlineWidth;
                    bool bOutlineUnderlay = shapeText.bOutlineUnderLay;
                    PointF dstPoint = new PointF();

                    List<GraphicShape> preShapes = new List<GraphicShape>();
                    // textOutlineList is indexed in step with textBlockDataList, one entry per
                    // letter.
                    for (int i = 0; i < textBlockDataList.Count; i++)
                    {
                        shapeStitch preRegionShape = null;
                        if (shapeText.bRegion)
                        {
                            // Per-letter region stitches use the scaled gauge and length.
                            // bLongStitch comes from the shape, because this form never sets it.
                            List<clsStitchPoint> _StitchPath = GraphicsPath.GetLetterStitchPath(textBlockDataList[i], shapeText.RegionStitchType, regionGauge, regionLength, shapeText.bLongStitch, UnitRealScale);
                            if (_StitchPath.Count > 0)
                            {
                                // Region stitches are built with brand, name and number and marked
                                // CanMark; outline stitches are not marked.
                                preRegionShape = new shapeStitch(_StitchPath, shapeText.RegionColor, shapeText.RegionBrandName, shapeText.RegionColorName, shapeText.RegionColorNo);
                                preRegionShape.NewSizeData();
                                preRegionShape.CanMark = true;
                                preRegionShape.ID = GraphicsPath.GetAvailableID();

                                // The region's last stitch becomes the start of this letter's
                                // outline. dstPoint is not reset between letters, so without a
                                // region the outline starts where the previous letter ended, or at
                                // the origin for the first letter.
                                dstPoint = new PointF(_StitchPath[_StitchPath.Count - 1].Pt.X, _StitchPath[_StitchPath.Count - 1].Pt.Y);
                            }
                        }

                        shapeStitch preOutlineShape = null;
                        // A letter with no outline points is skipped, and dstPoint carries over to
                        // the next letter unchanged.
                        if (shapeText.bOutline && textOutlineList[i].Count > 0)
                        {
                            // The 10 × UnitRealScale argument passes the conversion factor itself,
                            // alongside outlineLength, which has already been scaled by it.
                            List<clsStitchPoint> _StitchPath = GraphicsPath.CreateTextOutlineStitchPath(textOutlineList[i], shapeText.OutlineStitchType, shapeText.OutlineStitchTimes, dstPoint, outlineLength, 10f * UnitRealScale, outlineGauge, outlineWidth, bOutlineUnderlay);
                            if (_StitchPath.Count > 0)
                            {
                                preOutlineShape = new shapeStitch(_StitchPath, shapeText.OutlineColor, shapeText.OutlineBrandName, shapeText.OutlineColorName, shapeText.OutlineColorNo);
                                preOutlineShape.NewSizeData();
                                preOutlineShape.ID = GraphicsPath.GetAvailableID();

                                // This outline's end becomes the next letter's outline start when
                                // that letter builds no region.
                                dstPoint = new PointF(_StitchPath[_StitchPath.Count - 1].Pt.X, _StitchPath[_StitchPath.Count - 1].Pt.Y);
                            }
                        }

                        // Region and outline of one letter are grouped with no rotation. The
                        // shape's rotation is applied once, below, to the outer group or single
                        // shape.
                        if (preRegionShape != null && preOutlineShape != null)
                        {
                            List<GraphicShape> subShapes = new List<GraphicShape>();
                            subShapes.Add(preRegionShape);
                            subShapes.Add(preOutlineShape);

                            int layerId = GraphicsPath.GetAvailableID();
                            shapeGroup preGroupShape = new shapeGroup(subShapes, layerId, 0);
                            if (preGroupShape != null) preShapes.Add(preGroupShape);
                        }
                        else if (preRegionShape != null)
                        {
                            preShapes.Add(preRegionShape);
                        }
                        else if (preOutlineShape != null)
                        {
                            preShapes.Add(preOutlineShape);
                        }
                    }

                    // Reads the shape's flag, which was just set from the visible check box.
                    if (shapeText.bStitchPath)
                    {
                        Color pathColor = Color.Black;
                        bool isFill = true;
                        // The refs start as black and true and come back with the path's own
                        // values. pathColor becomes the thread of the path stitches.
                        List<PointF> pathPtList = shapeText.GetPathPointList(ref pathColor, ref isFill);

                        if (pathPtList.Count > 0)
                        {
                            // Create stitch path
                            float gauge = 1f;
                            float width = 2f;
                            bool bUnderLay = false;
                            // A fixed single-pass hand-stitch polygon starting at PointF.Empty,
                            // with gauge 1, width 2 and no underlay. Only its stitch length
                            // follows the shape's OutlineLength, which keeps its earlier value
                            // when the outline is off.
                            List<clsStitchPoint> _StitchPath = GraphicsPath.CreateOutlineStitchPath(pathPtList, ZH_StitchGlobal.VectorPathType.VT_Polygon, ZH_StitchGlobal.LineStitchOptionType.LSO_HandStitch, 1, PointF.Empty, outlineLength, 10 * UnitRealScale, gauge, width, bUnderLay);

                            if (_StitchPath.Count > 0)
                            {
                                // Built with colour only, so it carries no brand, name or number.
                                shapeStitch preOutlineShape = new shapeStitch(_StitchPath, pathColor);
                                preOutlineShape.NewSizeData();
                                preOutlineShape.ID = GraphicsPath.GetAvailableID();

                                // Put first so the path comes ahead of the letters in the list.
                                preShapes.Insert(0, preOutlineShape);
                            }
                        }
                    }

                    // Deselects everything first, so only the new preview ends up selected.
                    GraphicsPath.UnselectAll();
                    // Drops the previous preview before the new one is added. This relies on the
                    // preview being stitch layer 0.
                    if (!bFirstPreBuild)
                    {
                        // Checks StitchLayerCount here, while OK and PreviewCancel check
                        // GetStitchOrderList(true).Count before the same removal.
                        if (GraphicsPath.StitchLayerCount > 0)
                            GraphicsPath.RemoveStitchListAt(0);
                    }

                    GraphicsPath.GetNewUndoID();

                    // A single shape takes the rotation directly; several are wrapped in one group
                    // that carries it.
                    if (preShapes.Count == 1)
                    {
                        preShapes[0].Rotation = shapeText.Rotation;
                        GraphicsPath.Add(preShapes[0]);
                        preShapes[0].Selected = true;
                    }
                    else if (preShapes.Count > 1)
                    {
                        int layerId = GraphicsPath.GetAvailableID();
                        shapeGroup preGroupShape = new shapeGroup(preShapes, layerId, shapeText.Rotation);
                        GraphicsPath.Add(preGroupShape);
                        preGroupShape.Selected = true;
                    }

                    // Renumbers the stitch order once, after both the removal and the add.
                    GraphicsPath.ReSetStitchesOrder();
                    GraphicsPath.RefreshWA = true;

                    // The old preview is already gone at this point, so with no new shape there is
                    // nothing left for a later removal.
                    if (preShapes.Count > 0) bFirstPreBuild = false;
                    else bFirstPreBuild = true;
                    #endregion

                    break;
                case "shapeBlocks":
                    #region "shapeBlocks"

                    // Builds at most one region and one outline for the whole block, and the
                    // outline starts at the region's last stitch.
                    shapeBlocks shapeObj = (shapeBlocks) SrcShapeObj;

                    // Update configuration
                    shapeObj.bRegion = bRegion;
                    if (shapeObj.bRegion)
                    {
                        shapeObj.RegionColor = RegionColor;
                        shapeObj.RegionBrandName = RegionBrandName;
                        shapeObj.RegionColorName = RegionColorName;
                        shapeObj.RegionColorNo = RegionColorNo;
                        if (radRegionStitchType1.Checked)
                            shapeObj.RegionStitchType = 0;
                        else
                            shapeObj.RegionStitchType = 1;

                        shapeObj.RegionGauge = (float) numRegionGauge.Value;
                        shapeObj.RegionLength = (float) numRegionLength.Value;
                    }

                    // Feather settings apply only to stitch type 0. With the region off, the
                    // shape's previously stored stitch type decides.
                    if (shapeObj.RegionStitchType == 0)
                    {
                        // Feather side-1
                        if (chkFeatherSide1.Checked && FeatherPattern1.Length != 0)
                        {
                            // Reached only when the side is ticked and has a pattern. A ticked
                            // side without a pattern is previewed as off, while btnOK_Click
                            // refuses it.
                            shapeObj.FeatherSide1 = true;
                            if (shapeObj.FeatherSide1)
                            {
                                shapeObj.FeatherPattern1 = FeatherPattern1;
                                shapeObj.FeatherName1 = FeatherName1;
                                shapeObj.FeatherType1 = FeatherType1;
                            }
                        }
                        else shapeObj.FeatherSide1 = false;

                        // Feather side-2
                        if (chkFeatherSide2.Checked && FeatherPattern2.Length != 0)
                        {
                            shapeObj.FeatherSide2 = true;
                            if (shapeObj.FeatherSide2)
                            {
                                shapeObj.FeatherPattern2 = FeatherPattern2;
                                shapeObj.FeatherName2 = FeatherName2;
                                shapeObj.FeatherType2 = FeatherType2;
                            }
                        }
                        else shapeObj.FeatherSide2 = false;

                        // Feather length
                        shapeObj.FeatherLength1 = float.Parse(numFeatherLength1.Value.ToString("0.0"));
                        shapeObj.FeatherLength2 = float.Parse(numFeatherLength2.Value.ToString("0.0"));
                    }

                    List<GraphicShape> preShapes1 = new List<GraphicShape>();
                    PointF dstPoint1 = new PointF();
                    shapeStitch preRegionShape1 = null;
                    if (shapeObj.bRegion)
                    {
                        // Unlike the text branch, the block computes its own region path from the
                        // settings just stored on it.
                        List<clsStitchPoint> _StitchPath = shapeObj.GetRegionStitchPath();
                        if (_StitchPath.Count > 0)
                        {
                            preRegionShape1 = new shapeStitch(_StitchPath, shapeObj.RegionColor);
                            preRegionShape1.BrandName = shapeObj.RegionBrandName;
                            preRegionShape1.ColorName = shapeObj.RegionColorName;
                            preRegionShape1.ColorNo = shapeObj.RegionColorNo;
                            preRegionShape1.NewSizeData();
                            preRegionShape1.CanMark = true;
                            preRegionShape1.ID = GraphicsPath.GetAvailableID();

                            preShapes1.Add(preRegionShape1);

                            dstPoint1 = new PointF(_StitchPath[_StitchPath.Count - 1].Pt.X, _StitchPath[_StitchPath.Count - 1].Pt.Y);
                        }
                    }

                    shapeStitch preOutlineShape1 = null;
                    // shapeObj.bOutline is not written in this branch, so the block outline
                    // follows the shape's own flag and outline settings.
                    if (shapeObj.bOutline)
                    {
                        // Millimetres scaled like the region values. For example, an OutlineLength
                        // of 2 at scale 1 gives 20.
                        float blockOutlineLength = shapeObj.OutlineLength * 10f * UnitRealScale;
                        List<PointF> outlinePath = shapeObj.GetOutlinePath();
                        List<clsStitchPoint> _StitchPath;

                        // The block's outline starts at the last region stitch, or at the origin
                        // when there is no region.
                        _StitchPath = GraphicsPath.CreateOutlineStitchPath(outlinePath, ZH_StitchGlobal.VectorPathType.VT_Polygon, shapeObj.OutlineStitchType, shapeObj.OutlineStitchTimes, dstPoint1, blockOutlineLength, 10 * UnitRealScale, shapeObj.OutlineGauge, shapeObj.OutlineWidth, shapeObj.bOutlineUnderLay);
                        if (_StitchPath.Count > 0)
                        {
                            preOutlineShape1 = new shapeStitch(_StitchPath, shapeObj.OutlineColor);
                            preOutlineShape1.BrandName = shapeObj.OutlineBrandName;
                            preOutlineShape1.ColorName = shapeObj.OutlineColorName;
                            preOutlineShape1.ColorNo = shapeObj.OutlineColorNo;
                            preOutlineShape1.NewSizeData();

                            preShapes1.Add(preOutlineShape1);
                        }
                    }

                    GraphicsPath.UnselectAll();
                    // Same removal rule as the text branch: the previous preview is dropped only
                    // when a rebuild left one.
                    if (!bFirstPreBuild)
                    {
                        if (GraphicsPath.StitchLayerCount > 0)
                        {
                            GraphicsPath.RemoveStitchListAt(0);
                        }
                    }

                    if (preShapes1.Count == 1)
                    {
                        preShapes1[0].Rotation = shapeObj.Rotation;
                        GraphicsPath.Add(preShapes1[0]);
                        preShapes1[0].Selected = true;
                    }
                    else if (preShapes1.Count > 1)
                    {
                        int layerID = GraphicsPath.GetAvailableID();
                        shapeGroup preGroupShape = new shapeGroup(preShapes1, layerID, shapeObj.Rotation);
                        GraphicsPath.Add(preGroupShape);
                        preGroupShape.Selected = true;
                    }

                    GraphicsPath.ReSetStitchesOrder();
                    GraphicsPath.RefreshWA = true;

                    if (preShapes1.Count > 0) bFirstPreBuild = false;
                    else bFirstPreBuild = true;
                    #endregion
                    break;
            }
        }

        /// <summary>
        /// Restores SrcShapeObj from the snapshot and removes the preview.
        /// </summary>
        private void PreviewCancel()
        {
            // Errors are shown and swallowed, so the form still closes when the restore fails.
            try
            {
                // Restore the settings whenever a shape was supplied. With the first constructor
                // SrcShapeObj stays null, so this block is not reached.
                if (SrcShapeObj != null)
                {
                    string shapeClass = SrcShapeObj.GetType().Name;
                    // The fields below are also assigned one by one from the snapshot, so each of
                    // them ends up at its value from before the dialog opened.
                    SrcShapeObj.CopyProperty(InitShapeObj);
                    // Only text and block shapes get field-by-field restores. Any other type gets
                    // CopyProperty alone.
                    switch (shapeClass)
                    {
                        case "shapeTextDesign":
                            shapeTextDesign textDesign = (shapeTextDesign) SrcShapeObj;
                            shapeTextDesign srcShape = (shapeTextDesign) InitShapeObj;

                            textDesign.bRegion = srcShape.bRegion;
                            textDesign.RegionColor = srcShape.RegionColor;
                            textDesign.RegionBrandName = srcShape.RegionBrandName;
                            textDesign.RegionColorName = srcShape.RegionColorName;
                            textDesign.RegionStitchType = srcShape.RegionStitchType;
                            textDesign.RegionGauge = srcShape.RegionGauge;
                            textDesign.RegionLength = srcShape.RegionLength;
                            textDesign.bLongStitch = srcShape.bLongStitch;
                            textDesign.bOutline = srcShape.bOutline;
                            textDesign.OutlineColor = srcShape.OutlineColor;
                            textDesign.OutlineBrandName = srcShape.OutlineBrandName;
                            textDesign.OutlineColorName = srcShape.OutlineColorName;
                            textDesign.OutlineStitchType = srcShape.OutlineStitchType;
                            textDesign.OutlineLength = srcShape.OutlineLength;
                            textDesign.OutlineStitchTimes = srcShape.OutlineStitchTimes;
                            textDesign.OutlineGauge = srcShape.OutlineGauge;
                            textDesign.OutlineWidth = srcShape.OutlineWidth;
                            textDesign.bOutlineUnderLay = srcShape.bOutlineUnderLay;
                            if (srcShape.AlignType == 2)
                                textDesign.bStitchPath = srcShape.bStitchPath;
                            break;
                        case "shapeBlocks":
                        {
                            shapeBlocks tmpSrcShape = (shapeBlocks) SrcShapeObj;
                            shapeBlocks _srcShape = (shapeBlocks) InitShapeObj;

                            tmpSrcShape.bRegion = _srcShape.bRegion;
                            tmpSrcShape.RegionColor = _srcShape.RegionColor;
                            tmpSrcShape.RegionBrandName = _srcShape.RegionBrandName;
                            tmpSrcShape.RegionColorName = _srcShape.RegionColorName;
                            tmpSrcShape.RegionStitchType = _srcShape.RegionStitchType;
                            tmpSrcShape.RegionGauge = _srcShape.RegionGauge;
                            tmpSrcShape.RegionLength = _srcShape.RegionLength;
                            tmpSrcShape.bLongStitch = _srcShape.bLongStitch;
                            tmpSrcShape.bOutline = _srcShape.bOutline;
                            tmpSrcShape.FeatherSide1 = _srcShape.FeatherSide1;
                            tmpSrcShape.FeatherSide2 = _srcShape.FeatherSide2;
                            tmpSrcShape.FeatherPattern1 = _srcShape.FeatherPattern1;
                            tmpSrcShape.FeatherPattern2 = _srcShape.FeatherPattern2;
                            tmpSrcShape.FeatherName1 = _srcShape.FeatherName1;
                            tmpSrcShape.FeatherName2 = _srcShape.FeatherName2;
                            tmpSrcShape.FeatherType1 = _srcShape.FeatherType1;
                            tmpSrcShape.FeatherType2 = _srcShape.FeatherType2;
                            tmpSrcShape.FeatherLength1 = _srcShape.FeatherLength1;
                            tmpSrcShape.FeatherLength2 = _srcShape.FeatherLength2;
                            break;
                        }
                    }

                    // GraphicsPath comes from the same constructor as SrcShapeObj, so inside this
                    // check it has been assigned.
                    if (!bFirstPreBuild && GraphicsPath.GetStitchOrderList(true).Count > 0)
                    {
                        GraphicsPath.RemoveStitchListAt(0);
                        GraphicsPath.ReSetStitchesOrder();
                    }
                }
            }
            catch (Exception exception)
            {
                MessageBox.Show("Exception : " + exception.Message, "Set Stitch", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        /// <summary>
        /// Disposes the component container when called from code, then lets Form release its
        /// controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the controls and wires their handlers. The spinners, the count combo,
        /// radRegionStitchType1 and both feather boxes go to SettingsChanged. Both section boxes
        /// start checked, the feather panel and its caption start hidden, and btnCancel is the
        /// CancelButton.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources =
                new System.ComponentModel.ComponentResourceManager(typeof(frmSetStitch));
            this.chkOutline = new System.Windows.Forms.CheckBox();
            this.chkRegion = new System.Windows.Forms.CheckBox();
            this.panelOutline = new System.Windows.Forms.Panel();
            this.cboOutlineTimes = new System.Windows.Forms.ComboBox();
            this.label_OutlineTimes = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.label_OutlineStitchType = new System.Windows.Forms.Label();
            this.numOutlineLength = new System.Windows.Forms.NumericUpDown();
            this.radOutlineStitchType1 = new System.Windows.Forms.RadioButton();
            this.btnOutlineColor = new System.Windows.Forms.Button();
            this.label_OutlineLength = new System.Windows.Forms.Label();
            this.label_OutlineThreadColor = new System.Windows.Forms.Label();
            this.panelRegion = new System.Windows.Forms.Panel();
            this.label_RegionStitchType = new System.Windows.Forms.Label();
            this.radRegionStitchType2 = new System.Windows.Forms.RadioButton();
            this.radRegionStitchType1 = new System.Windows.Forms.RadioButton();
            this.btnRegionColor = new System.Windows.Forms.Button();
            this.label9 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.numRegionLength = new System.Windows.Forms.NumericUpDown();
            this.label_RegionLength = new System.Windows.Forms.Label();
            this.numRegionGauge = new System.Windows.Forms.NumericUpDown();
            this.label_RegionThreadColor = new System.Windows.Forms.Label();
            this.label_RegionGauge = new System.Windows.Forms.Label();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.chkStitchPath = new System.Windows.Forms.CheckBox();
            this.lblFeather = new System.Windows.Forms.Label();
            this.lblRegion = new System.Windows.Forms.Label();
            this.chkFeatherSide1 = new System.Windows.Forms.CheckBox();
            this.label_FeatherLength1 = new System.Windows.Forms.Label();
            this.picFeather1 = new System.Windows.Forms.PictureBox();
            this.btnOpenFeatherType1 = new System.Windows.Forms.Button();
            this.btnOpenFeatherType2 = new System.Windows.Forms.Button();
            this.chkFeatherSide2 = new System.Windows.Forms.CheckBox();
            this.picFeather2 = new System.Windows.Forms.PictureBox();
            this.numFeatherLength1 = new System.Windows.Forms.NumericUpDown();
            this.label56 = new System.Windows.Forms.Label();
            this.label_FeatherLength2 = new System.Windows.Forms.Label();
            this.numFeatherLength2 = new System.Windows.Forms.NumericUpDown();
            this.label12 = new System.Windows.Forms.Label();
            this.panelFeather = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize) (this.numOutlineLength)).BeginInit();
            this.panelOutline.SuspendLayout();
            this.panelRegion.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize) (this.numRegionLength)).BeginInit();
            ((System.ComponentModel.ISupportInitialize) (this.numRegionGauge)).BeginInit();
            ((System.ComponentModel.ISupportInitialize) (this.picFeather1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize) (this.picFeather2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize) (this.numFeatherLength1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize) (this.numFeatherLength2)).BeginInit();
            this.panelFeather.SuspendLayout();
            this.SuspendLayout();
            // 
            // chkOutline
            // 
            this.chkOutline.AutoSize = true;
            this.chkOutline.Checked = true;
            this.chkOutline.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkOutline.Location = new System.Drawing.Point(238, 15);
            this.chkOutline.Name = "chkOutline";
            this.chkOutline.Size = new System.Drawing.Size(66, 20);
            this.chkOutline.TabIndex = 0;
            this.chkOutline.Text = "Outline";
            this.chkOutline.UseVisualStyleBackColor = true;
            this.chkOutline.CheckedChanged += new System.EventHandler(this.chkOutline_CheckedChanged);
            // 
            // chkRegion
            // 
            this.chkRegion.AutoSize = true;
            this.chkRegion.Checked = true;
            this.chkRegion.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkRegion.Location = new System.Drawing.Point(22, 13);
            this.chkRegion.Name = "chkRegion";
            this.chkRegion.Size = new System.Drawing.Size(67, 20);
            this.chkRegion.TabIndex = 10;
            this.chkRegion.Text = "Region";
            this.chkRegion.UseVisualStyleBackColor = true;
            this.chkRegion.CheckedChanged += new System.EventHandler(this.chkRegion_CheckedChanged);
            // 
            // panelOutline
            // 
            this.panelOutline.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panelOutline.Controls.Add(this.cboOutlineTimes);
            this.panelOutline.Controls.Add(this.label_OutlineTimes);
            this.panelOutline.Controls.Add(this.label7);
            this.panelOutline.Controls.Add(this.label_OutlineStitchType);
            this.panelOutline.Controls.Add(this.numOutlineLength);
            this.panelOutline.Controls.Add(this.radOutlineStitchType1);
            this.panelOutline.Controls.Add(this.btnOutlineColor);
            this.panelOutline.Controls.Add(this.label_OutlineLength);
            this.panelOutline.Controls.Add(this.label_OutlineThreadColor);
            this.panelOutline.Location = new System.Drawing.Point(232, 23);
            this.panelOutline.Name = "panelOutline";
            this.panelOutline.Size = new System.Drawing.Size(203, 216);
            this.panelOutline.TabIndex = 2;
            // 
            // cboOutlineTimes
            // 
            this.cboOutlineTimes.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboOutlineTimes.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular,
                System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.cboOutlineTimes.FormattingEnabled = true;
            this.cboOutlineTimes.Items.AddRange(new object[]
            {
                "1",
                "3",
                "5"
            });
            this.cboOutlineTimes.Location = new System.Drawing.Point(45, 175);
            this.cboOutlineTimes.Name = "cboOutlineTimes";
            this.cboOutlineTimes.Size = new System.Drawing.Size(48, 23);
            this.cboOutlineTimes.TabIndex = 4;
            this.cboOutlineTimes.SelectedIndexChanged += new System.EventHandler(this.SettingsChanged);
            // 
            // label_OutlineTimes
            // 
            this.label_OutlineTimes.AutoSize = true;
            this.label_OutlineTimes.Location = new System.Drawing.Point(13, 157);
            this.label_OutlineTimes.Name = "label_OutlineTimes";
            this.label_OutlineTimes.Size = new System.Drawing.Size(54, 16);
            this.label_OutlineTimes.TabIndex = 85;
            this.label_OutlineTimes.Text = "Times：";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(105, 124);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(30, 16);
            this.label7.TabIndex = 94;
            this.label7.Text = "mm";
            // 
            // label_OutlineStitchType
            // 
            this.label_OutlineStitchType.AutoSize = true;
            this.label_OutlineStitchType.Location = new System.Drawing.Point(13, 47);
            this.label_OutlineStitchType.Name = "label_OutlineStitchType";
            this.label_OutlineStitchType.Size = new System.Drawing.Size(47, 16);
            this.label_OutlineStitchType.TabIndex = 100;
            this.label_OutlineStitchType.Text = "Type：";
            // 
            // numOutlineLength
            // 
            this.numOutlineLength.DecimalPlaces = 1;
            this.numOutlineLength.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular,
                System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.numOutlineLength.Increment = new decimal(new int[]
            {
                1,
                0,
                0,
                65536
            });
            this.numOutlineLength.Location = new System.Drawing.Point(45, 123);
            this.numOutlineLength.Maximum = new decimal(new int[]
            {
                100,
                0,
                0,
                65536
            });
            this.numOutlineLength.Minimum = new decimal(new int[]
            {
                10,
                0,
                0,
                65536
            });
            this.numOutlineLength.Name = "numOutlineLength";
            this.numOutlineLength.Size = new System.Drawing.Size(54, 21);
            this.numOutlineLength.TabIndex = 3;
            this.numOutlineLength.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.numOutlineLength.Value = new decimal(new int[]
            {
                2,
                0,
                0,
                0
            });
            this.numOutlineLength.ValueChanged += new System.EventHandler(this.SettingsChanged);
            // 
            // radOutlineStitchType1
            // 
            this.radOutlineStitchType1.Checked = true;
            this.radOutlineStitchType1.Image = ((System.Drawing.Image) (resources.GetObject("radOutlineStitchType1.Image"))
            );
            this.radOutlineStitchType1.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.radOutlineStitchType1.Location = new System.Drawing.Point(42, 66);
            this.radOutlineStitchType1.Name = "radOutlineStitchType1";
            this.radOutlineStitchType1.Size = new System.Drawing.Size(51, 33);
            this.radOutlineStitchType1.TabIndex = 96;
            this.radOutlineStitchType1.TabStop = true;
            this.radOutlineStitchType1.UseVisualStyleBackColor = true;
            // 
            // btnOutlineColor
            // 
            this.btnOutlineColor.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnOutlineColor.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnOutlineColor.Location = new System.Drawing.Point(108, 16);
            this.btnOutlineColor.Name = "btnOutlineColor";
            this.btnOutlineColor.Size = new System.Drawing.Size(42, 29);
            this.btnOutlineColor.TabIndex = 1;
            this.btnOutlineColor.UseVisualStyleBackColor = true;
            this.btnOutlineColor.Click += new System.EventHandler(this.btnOutlineColor_Click);
            // 
            // label_OutlineLength
            // 
            this.label_OutlineLength.AutoSize = true;
            this.label_OutlineLength.Location = new System.Drawing.Point(10, 102);
            this.label_OutlineLength.Name = "label_OutlineLength";
            this.label_OutlineLength.Size = new System.Drawing.Size(58, 16);
            this.label_OutlineLength.TabIndex = 87;
            this.label_OutlineLength.Text = "Length：";
            // 
            // label_OutlineThreadColor
            // 
            this.label_OutlineThreadColor.AutoSize = true;
            this.label_OutlineThreadColor.Location = new System.Drawing.Point(13, 21);
            this.label_OutlineThreadColor.Name = "label_OutlineThreadColor";
            this.label_OutlineThreadColor.Size = new System.Drawing.Size(92, 16);
            this.label_OutlineThreadColor.TabIndex = 0;
            this.label_OutlineThreadColor.Text = "Thread Color：";
            // 
            // panelRegion
            // 
            this.panelRegion.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panelRegion.Controls.Add(this.label_RegionStitchType);
            this.panelRegion.Controls.Add(this.radRegionStitchType2);
            this.panelRegion.Controls.Add(this.radRegionStitchType1);
            this.panelRegion.Controls.Add(this.btnRegionColor);
            this.panelRegion.Controls.Add(this.label9);
            this.panelRegion.Controls.Add(this.label8);
            this.panelRegion.Controls.Add(this.numRegionLength);
            this.panelRegion.Controls.Add(this.label_RegionLength);
            this.panelRegion.Controls.Add(this.numRegionGauge);
            this.panelRegion.Controls.Add(this.label_RegionThreadColor);
            this.panelRegion.Controls.Add(this.label_RegionGauge);
            this.panelRegion.Location = new System.Drawing.Point(16, 23);
            this.panelRegion.Name = "panelRegion";
            this.panelRegion.Size = new System.Drawing.Size(203, 216);
            this.panelRegion.TabIndex = 3;
            // 
            // label_RegionStitchType
            // 
            this.label_RegionStitchType.AutoSize = true;
            this.label_RegionStitchType.Location = new System.Drawing.Point(13, 47);
            this.label_RegionStitchType.Name = "label_RegionStitchType";
            this.label_RegionStitchType.Size = new System.Drawing.Size(47, 16);
            this.label_RegionStitchType.TabIndex = 99;
            this.label_RegionStitchType.Text = "Type：";
            // 
            // radRegionStitchType2
            // 
            this.radRegionStitchType2.Image = ((System.Drawing.Image) (resources.GetObject("radRegionStitchType2.Image"))
            );
            this.radRegionStitchType2.Location = new System.Drawing.Point(100, 66);
            this.radRegionStitchType2.Name = "radRegionStitchType2";
            this.radRegionStitchType2.Size = new System.Drawing.Size(51, 33);
            this.radRegionStitchType2.TabIndex = 12;
            this.radRegionStitchType2.UseVisualStyleBackColor = true;
            this.radRegionStitchType2.CheckedChanged += new System.EventHandler(this.radRegionStitchType2_CheckedChanged);
            // 
            // radRegionStitchType1
            // 
            this.radRegionStitchType1.Checked = true;
            this.radRegionStitchType1.Image = ((System.Drawing.Image) (resources.GetObject("radRegionStitchType1.Image"))
            );
            this.radRegionStitchType1.Location = new System.Drawing.Point(43, 66);
            this.radRegionStitchType1.Name = "radRegionStitchType1";
            this.radRegionStitchType1.Size = new System.Drawing.Size(51, 33);
            this.radRegionStitchType1.TabIndex = 11;
            this.radRegionStitchType1.TabStop = true;
            this.radRegionStitchType1.UseVisualStyleBackColor = true;
            this.radRegionStitchType1.CheckedChanged += new System.EventHandler(this.SettingsChanged);
            // 
            // btnRegionColor
            // 
            this.btnRegionColor.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnRegionColor.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnRegionColor.Location = new System.Drawing.Point(108, 16);
            this.btnRegionColor.Name = "btnRegionColor";
            this.btnRegionColor.Size = new System.Drawing.Size(42, 29);
            this.btnRegionColor.TabIndex = 16;
            this.btnRegionColor.UseVisualStyleBackColor = true;
            this.btnRegionColor.Click += new System.EventHandler(this.btnRegionColor_Click);
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(105, 178);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(30, 16);
            this.label9.TabIndex = 98;
            this.label9.Text = "mm";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(105, 124);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(30, 16);
            this.label8.TabIndex = 97;
            this.label8.Text = "mm";
            // 
            // numRegionLength
            // 
            this.numRegionLength.DecimalPlaces = 1;
            this.numRegionLength.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular,
                System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.numRegionLength.Increment = new decimal(new int[]
            {
                1,
                0,
                0,
                65536
            });
            this.numRegionLength.Location = new System.Drawing.Point(44, 177);
            this.numRegionLength.Maximum = new decimal(new int[]
            {
                100,
                0,
                0,
                65536
            });
            this.numRegionLength.Minimum = new decimal(new int[]
            {
                10,
                0,
                0,
                65536
            });
            this.numRegionLength.Name = "numRegionLength";
            this.numRegionLength.Size = new System.Drawing.Size(61, 21);
            this.numRegionLength.TabIndex = 14;
            this.numRegionLength.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.numRegionLength.Value = new decimal(new int[]
            {
                25,
                0,
                0,
                65536
            });
            this.numRegionLength.ValueChanged += new System.EventHandler(this.SettingsChanged);
            // 
            // label_RegionLength
            // 
            this.label_RegionLength.AutoSize = true;
            this.label_RegionLength.Location = new System.Drawing.Point(14, 157);
            this.label_RegionLength.Name = "label_RegionLength";
            this.label_RegionLength.Size = new System.Drawing.Size(58, 16);
            this.label_RegionLength.TabIndex = 95;
            this.label_RegionLength.Text = "Length：";
            // 
            // numRegionGauge
            // 
            this.numRegionGauge.DecimalPlaces = 1;
            this.numRegionGauge.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular,
                System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.numRegionGauge.Increment = new decimal(new int[]
            {
                1,
                0,
                0,
                65536
            });
            this.numRegionGauge.Location = new System.Drawing.Point(44, 123);
            this.numRegionGauge.Maximum = new decimal(new int[]
            {
                100,
                0,
                0,
                65536
            });
            this.numRegionGauge.Minimum = new decimal(new int[]
            {
                1,
                0,
                0,
                65536
            });
            this.numRegionGauge.Name = "numRegionGauge";
            this.numRegionGauge.Size = new System.Drawing.Size(61, 21);
            this.numRegionGauge.TabIndex = 13;
            this.numRegionGauge.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.numRegionGauge.Value = new decimal(new int[]
            {
                4,
                0,
                0,
                65536
            });
            this.numRegionGauge.ValueChanged += new System.EventHandler(this.SettingsChanged);
            // 
            // label_RegionThreadColor
            // 
            this.label_RegionThreadColor.AutoSize = true;
            this.label_RegionThreadColor.Location = new System.Drawing.Point(13, 22);
            this.label_RegionThreadColor.Name = "label_RegionThreadColor";
            this.label_RegionThreadColor.Size = new System.Drawing.Size(92, 16);
            this.label_RegionThreadColor.TabIndex = 91;
            this.label_RegionThreadColor.Text = "Thread Color：";
            // 
            // label_RegionGauge
            // 
            this.label_RegionGauge.AutoSize = true;
            this.label_RegionGauge.Location = new System.Drawing.Point(13, 102);
            this.label_RegionGauge.Name = "label_RegionGauge";
            this.label_RegionGauge.Size = new System.Drawing.Size(57, 16);
            this.label_RegionGauge.TabIndex = 93;
            this.label_RegionGauge.Text = "Gauge：";
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(352, 247);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(83, 46);
            this.btnCancel.TabIndex = 16;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(229, 247);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(83, 46);
            this.btnOK.TabIndex = 15;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // chkStitchPath
            // 
            this.chkStitchPath.AutoSize = true;
            this.chkStitchPath.Location = new System.Drawing.Point(22, 247);
            this.chkStitchPath.Name = "chkStitchPath";
            this.chkStitchPath.Size = new System.Drawing.Size(85, 20);
            this.chkStitchPath.TabIndex = 17;
            this.chkStitchPath.Text = "Stitch Path";
            this.chkStitchPath.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.chkStitchPath.UseVisualStyleBackColor = true;
            // 
            // lblFeather
            // 
            this.lblFeather.AutoSize = true;
            this.lblFeather.Location = new System.Drawing.Point(115, 262);
            this.lblFeather.Name = "lblFeather";
            this.lblFeather.Size = new System.Drawing.Size(50, 16);
            this.lblFeather.TabIndex = 115;
            this.lblFeather.Text = "Feather";
            this.lblFeather.Visible = false;
            // 
            // lblRegion
            // 
            this.lblRegion.AutoSize = true;
            this.lblRegion.Location = new System.Drawing.Point(30, 14);
            this.lblRegion.Name = "lblRegion";
            this.lblRegion.Size = new System.Drawing.Size(48, 16);
            this.lblRegion.TabIndex = 116;
            this.lblRegion.Text = "Region";
            // 
            // chkFeatherSide1
            // 
            this.chkFeatherSide1.AutoSize = true;
            this.chkFeatherSide1.Location = new System.Drawing.Point(21, 29);
            this.chkFeatherSide1.Name = "chkFeatherSide1";
            this.chkFeatherSide1.Size = new System.Drawing.Size(74, 20);
            this.chkFeatherSide1.TabIndex = 110;
            this.chkFeatherSide1.Text = "Side 1：";
            this.chkFeatherSide1.UseVisualStyleBackColor = true;
            this.chkFeatherSide1.CheckedChanged += new System.EventHandler(this.SettingsChanged);
            // 
            // label_FeatherLength1
            // 
            this.label_FeatherLength1.AutoSize = true;
            this.label_FeatherLength1.Location = new System.Drawing.Point(35, 77);
            this.label_FeatherLength1.Name = "label_FeatherLength1";
            this.label_FeatherLength1.Size = new System.Drawing.Size(58, 16);
            this.label_FeatherLength1.TabIndex = 119;
            this.label_FeatherLength1.Text = "Length：";
            // 
            // picFeather1
            // 
            this.picFeather1.BackColor = System.Drawing.Color.FromArgb(((int) (((byte) (192)))), ((int) (((byte) (255)))),
                ((int) (((byte) (192)))));
            this.picFeather1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.picFeather1.Location = new System.Drawing.Point(87, 29);
            this.picFeather1.Name = "picFeather1";
            this.picFeather1.Size = new System.Drawing.Size(70, 37);
            this.picFeather1.TabIndex = 116;
            this.picFeather1.TabStop = false;
            // 
            // btnOpenFeatherType1
            // 
            this.btnOpenFeatherType1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btnOpenFeatherType1.Image = ((System.Drawing.Image) (resources.GetObject("btnOpenFeatherType1.Image")));
            this.btnOpenFeatherType1.Location = new System.Drawing.Point(160, 29);
            this.btnOpenFeatherType1.Name = "btnOpenFeatherType1";
            this.btnOpenFeatherType1.Size = new System.Drawing.Size(31, 26);
            this.btnOpenFeatherType1.TabIndex = 111;
            this.btnOpenFeatherType1.UseVisualStyleBackColor = true;
            this.btnOpenFeatherType1.Click += new System.EventHandler(this.btnOpenFeatherType1_Click);
            // 
            // btnOpenFeatherType2
            // 
            this.btnOpenFeatherType2.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btnOpenFeatherType2.Image = ((System.Drawing.Image) (resources.GetObject("btnOpenFeatherType2.Image")));
            this.btnOpenFeatherType2.Location = new System.Drawing.Point(160, 123);
            this.btnOpenFeatherType2.Name = "btnOpenFeatherType2";
            this.btnOpenFeatherType2.Size = new System.Drawing.Size(31, 26);
            this.btnOpenFeatherType2.TabIndex = 113;
            this.btnOpenFeatherType2.UseVisualStyleBackColor = true;
            this.btnOpenFeatherType2.Click += new System.EventHandler(this.btnOpenFeatherType2_Click);
            // 
            // chkFeatherSide2
            // 
            this.chkFeatherSide2.AutoSize = true;
            this.chkFeatherSide2.Location = new System.Drawing.Point(21, 125);
            this.chkFeatherSide2.Name = "chkFeatherSide2";
            this.chkFeatherSide2.Size = new System.Drawing.Size(74, 20);
            this.chkFeatherSide2.TabIndex = 112;
            this.chkFeatherSide2.Text = "Side 2：";
            this.chkFeatherSide2.UseVisualStyleBackColor = true;
            this.chkFeatherSide2.CheckedChanged += new System.EventHandler(this.SettingsChanged);
            // 
            // picFeather2
            // 
            this.picFeather2.BackColor = System.Drawing.Color.FromArgb(((int) (((byte) (192)))), ((int) (((byte) (255)))),
                ((int) (((byte) (192)))));
            this.picFeather2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.picFeather2.Location = new System.Drawing.Point(87, 123);
            this.picFeather2.Name = "picFeather2";
            this.picFeather2.Size = new System.Drawing.Size(70, 37);
            this.picFeather2.TabIndex = 117;
            this.picFeather2.TabStop = false;
            // 
            // numFeatherLength1
            // 
            this.numFeatherLength1.DecimalPlaces = 1;
            this.numFeatherLength1.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular,
                System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.numFeatherLength1.Increment = new decimal(new int[]
            {
                1,
                0,
                0,
                65536
            });
            this.numFeatherLength1.Location = new System.Drawing.Point(94, 75);
            this.numFeatherLength1.Minimum = new decimal(new int[]
            {
                3,
                0,
                0,
                65536
            });
            this.numFeatherLength1.Name = "numFeatherLength1";
            this.numFeatherLength1.Size = new System.Drawing.Size(48, 21);
            this.numFeatherLength1.TabIndex = 114;
            this.numFeatherLength1.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.numFeatherLength1.Value = new decimal(new int[]
            {
                3,
                0,
                0,
                0
            });
            this.numFeatherLength1.ValueChanged += new System.EventHandler(this.SettingsChanged);
            // 
            // label56
            // 
            this.label56.AutoSize = true;
            this.label56.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular,
                System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.label56.Location = new System.Drawing.Point(149, 77);
            this.label56.Name = "label56";
            this.label56.Size = new System.Drawing.Size(27, 14);
            this.label56.TabIndex = 118;
            this.label56.Text = "mm";
            // 
            // label_FeatherLength2
            // 
            this.label_FeatherLength2.AutoSize = true;
            this.label_FeatherLength2.Location = new System.Drawing.Point(35, 171);
            this.label_FeatherLength2.Name = "label_FeatherLength2";
            this.label_FeatherLength2.Size = new System.Drawing.Size(58, 16);
            this.label_FeatherLength2.TabIndex = 122;
            this.label_FeatherLength2.Text = "Length：";
            // 
            // numFeatherLength2
            // 
            this.numFeatherLength2.DecimalPlaces = 1;
            this.numFeatherLength2.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular,
                System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.numFeatherLength2.Increment = new decimal(new int[]
            {
                1,
                0,
                0,
                65536
            });
            this.numFeatherLength2.Location = new System.Drawing.Point(94, 167);
            this.numFeatherLength2.Minimum = new decimal(new int[]
            {
                3,
                0,
                0,
                65536
            });
            this.numFeatherLength2.Name = "numFeatherLength2";
            this.numFeatherLength2.Size = new System.Drawing.Size(48, 21);
            this.numFeatherLength2.TabIndex = 120;
            this.numFeatherLength2.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.numFeatherLength2.Value = new decimal(new int[]
            {
                3,
                0,
                0,
                0
            });
            this.numFeatherLength2.ValueChanged += new System.EventHandler(this.SettingsChanged);
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular,
                System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.label12.Location = new System.Drawing.Point(149, 171);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(27, 14);
            this.label12.TabIndex = 121;
            this.label12.Text = "mm";
            // 
            // panelFeather
            // 
            this.panelFeather.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panelFeather.Controls.Add(this.label12);
            this.panelFeather.Controls.Add(this.numFeatherLength2);
            this.panelFeather.Controls.Add(this.label_FeatherLength2);
            this.panelFeather.Controls.Add(this.label56);
            this.panelFeather.Controls.Add(this.numFeatherLength1);
            this.panelFeather.Controls.Add(this.picFeather2);
            this.panelFeather.Controls.Add(this.chkFeatherSide2);
            this.panelFeather.Controls.Add(this.btnOpenFeatherType2);
            this.panelFeather.Controls.Add(this.btnOpenFeatherType1);
            this.panelFeather.Controls.Add(this.picFeather1);
            this.panelFeather.Controls.Add(this.label_FeatherLength1);
            this.panelFeather.Controls.Add(this.chkFeatherSide1);
            this.panelFeather.Location = new System.Drawing.Point(94, 275);
            this.panelFeather.Name = "panelFeather";
            this.panelFeather.Size = new System.Drawing.Size(203, 202);
            this.panelFeather.TabIndex = 18;
            this.panelFeather.Visible = false;
            // 
            // frmSetStitch
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(457, 306);
            this.Controls.Add(this.chkRegion);
            this.Controls.Add(this.lblRegion);
            this.Controls.Add(this.chkStitchPath);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.panelRegion);
            this.Controls.Add(this.chkOutline);
            this.Controls.Add(this.panelOutline);
            this.Controls.Add(this.lblFeather);
            this.Controls.Add(this.panelFeather);
            this.Font = new System.Drawing.Font("Arial Unicode MS", 9F, System.Drawing.FontStyle.Regular,
                System.Drawing.GraphicsUnit.Point, ((byte) (136)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmSetStitch";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Set Stitch";
            this.FormClosing +=
                new System.Windows.Forms.FormClosingEventHandler(this.frmSetStitch_FormClosing);
            this.Load += new System.EventHandler(this.frmSetStitch_Load);
            ((System.ComponentModel.ISupportInitialize) (this.numOutlineLength)).EndInit();
            this.panelOutline.ResumeLayout(false);
            this.panelOutline.PerformLayout();
            this.panelRegion.ResumeLayout(false);
            this.panelRegion.PerformLayout();
            ((System.ComponentModel.ISupportInitialize) (this.numRegionLength)).EndInit();
            ((System.ComponentModel.ISupportInitialize) (this.numRegionGauge)).EndInit();
            ((System.ComponentModel.ISupportInitialize) (this.picFeather1)).EndInit();
            ((System.ComponentModel.ISupportInitialize) (this.picFeather2)).EndInit();
            ((System.ComponentModel.ISupportInitialize) (this.numFeatherLength1)).EndInit();
            ((System.ComponentModel.ISupportInitialize) (this.numFeatherLength2)).EndInit();
            this.panelFeather.ResumeLayout(false);
            this.panelFeather.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private Label label_OutlineStitchType;
        /// <summary>
        /// The single outline type radio, checked in the designer. OK and the preview fix the
        /// outline type to LSO_SatinThree.
        /// </summary>
        private RadioButton radOutlineStitchType1;
        private Label label_RegionStitchType;
        /// <summary>
        /// Hidden by the designer. Block mode shows it in panelOutline's place, and region stitch
        /// type 1 disables it.
        /// </summary>
        private Panel panelFeather;
    }
}
