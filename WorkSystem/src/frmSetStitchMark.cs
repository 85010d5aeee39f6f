/*
 * Lets the user place marks over one stitch block and builds the marked stitch list from them. The
 * constructor takes the block's original stitches, its present marks and its mark length. The mark
 * list box, the rotation box and the preview all index into MarkDataList. Adding, deleting,
 * turning or dragging a mark edits MarkDataList and clears _bShowResult, so the preview returns to
 * the original stitches with the marks drawn over them. Preview and OK both call
 * BuildNewStitchList, which passes rotated copies of the marks, the running length and the
 * stitches to clsMarkingGenerator; OK then closes with DialogResult.OK. The _bLoading flag stops
 * control events raised by code from acting as user edits.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using CommonLib;
using PicStitch;

namespace WorkSystem
{
    /// <summary>
    /// Puts marks on one stitch block. The marks (chosen from the mark folders through
    /// WA.SelectMark) are laid over the block's original stitches in the preview, where they can
    /// be dragged and turned. Preview and OK run the stitches through the marking generator; the
    /// caller then reads NewStitchList (the marked stitches), MarkDataList (the marks, each with
    /// its own rotation) and MarkLength (mm, the running stitch length inside the marks).
    /// </summary>
    public class frmSetStitchMark : Form
    {
        /// <summary>
        /// Holds the result of the last BuildNewStitchList. It is empty until Preview or OK, and
        /// empty again if the generator throws.
        /// </summary>
        public List<clsStitchPoint> NewStitchList = new List<clsStitchPoint>();
        /// <summary>
        /// The constructor replaces this with the block's own marks. Entries are then added, moved,
        /// turned and disposed here, and the caller reads them after OK.
        /// </summary>
        public List<clsMarkData> MarkDataList = new List<clsMarkData>();
        /// <summary>
        /// Stays at 2 mm when the block has no positive length. After BuildNewStitchList it holds
        /// the numLength value.
        /// </summary>
        public float MarkLength = 2.0f;

        private WorkArea WA;
        private shapeStitch _stitch;
        // original stitches of the block, in design coordinates
        private List<clsStitchPoint> _orgStitchList;
        /// <summary>
        /// Set only by Preview, and every mark or length edit clears it, so a result built from
        /// older marks is not drawn after an edit.
        /// </summary>
        private bool _bShowResult = false;
        /// <summary>
        /// True while code fills or reselects controls, so the SelectedIndexChanged and
        /// ValueChanged handlers ignore those changes. It stays true until the constructor has
        /// finished.
        /// </summary>
        private bool _bLoading = true;

        // preview mapping: screen = (data - _dataOrigin) * _viewScale + margin
        private float _viewScale = 1;
        private PointF _dataOrigin = new PointF(0, 0);
        private const float ViewMargin = 10;
        /// <summary>
        /// Index of the mark being dragged, or -1 when no drag is in progress.
        /// </summary>
        private int _dragIdx = -1;
        // "Mark Count :" as the language left it
        private string _countText;
        /// <summary>
        /// Last mouse position in data coordinates during a drag. Each MouseMove moves the mark by
        /// the difference from this point and then updates it.
        /// </summary>
        private PointF _dragPt;

        private IContainer components = null;
        private PictureBox picPreview;
        private Label label_Length;
        private NumericUpDown numLength;
        private Label label_mm;
        private GroupBox GroupBox_MarkProperty;
        private ListBox listMarks;
        private Button btnAddMark;
        private Button btnDeleteMark;
        private Label label_MarkRotation;
        private NumericUpDown numMarkRotation;
        private Label lblCount;
        private Button btnPreview;
        private Button btnOK;
        private Button btnCancel;

        public frmSetStitchMark(WorkArea tWA, shapeStitch stitchObj)
        {
            InitializeComponent();
            if (Settings.curLanguage != null)
            {
                Settings.curLanguage.ApplyControls(this);
            }
            // Read after ApplyControls, so the translated label text is the base that FillMarkList
            // appends the count to.
            _countText = lblCount.Text;
            WA = tWA;
            _stitch = stitchObj;
            _orgStitchList = stitchObj.GetOriginalStitchData(true);

            // The block's present marks are the starting point.
            MarkDataList = stitchObj.GetMarkData();
            if (stitchObj.MarkLength > 0)
                MarkLength = stitchObj.MarkLength;
            // Clamped to the control's 0.5..10 range, e.g. a stored 12 becomes 10 and 0.3 becomes
            // 0.5, because setting Value outside that range throws. _bLoading is still true here,
            // so numLength_ValueChanged returns at once.
            numLength.Value = Math.Max(numLength.Minimum, Math.Min(numLength.Maximum, (decimal)MarkLength));

            // Selects the first mark when there is one, and nothing otherwise.
            FillMarkList(MarkDataList.Count > 0 ? 0 : -1);
            _bLoading = false;
        }

        #region Marks

        private void FillMarkList(int selIdx)
        {
            // Clearing and refilling the list raises SelectedIndexChanged, and this flag makes the
            // handler ignore it. The flag is set back to false at the end, whatever the caller
            // had.
            _bLoading = true;
            listMarks.Items.Clear();
            for (int i = 0; i < MarkDataList.Count; i++)
                listMarks.Items.Add((i + 1).ToString() + ". " + MarkDataList[i].MarkName);
            // An out-of-range selIdx, such as -1 after the last mark is deleted, leaves nothing
            // selected.
            if (selIdx >= 0 && selIdx < listMarks.Items.Count)
                listMarks.SelectedIndex = selIdx;
            lblCount.Text = _countText + " " + MarkDataList.Count.ToString();
            UpdateMarkControls();
            _bLoading = false;
        }

        private void UpdateMarkControls()
        {
            int idx = listMarks.SelectedIndex;
            btnDeleteMark.Enabled = idx >= 0;
            numMarkRotation.Enabled = idx >= 0;
            if (idx >= 0)
            {
                bool bLoading = _bLoading;
                _bLoading = true;
                // The box shows Rotation % 360, e.g. 370 shows as 10. _bLoading is forced true
                // around the assignment so numMarkRotation_ValueChanged does not write the reduced
                // value back into the mark.
                numMarkRotation.Value = MarkDataList[idx].Rotation % 360;
                _bLoading = bLoading;
            }
        }

        private void btnAddMark_Click(object sender, EventArgs e)
        {
            clsMarkData mark = WA.SelectMark("", 0);
            // Nothing is added when the selection returns null or the mark has neither polylines
            // nor regions.
            if (mark == null || (mark.PolylineList.Count == 0 && mark.RegionsList.Count == 0))
                return;

            // A new mark is put in the middle of the block.
            RectangleF rcStitch = GetStitchBound();
            // This shift puts the centre of the mark's box on the centre of the block's box, e.g.
            // a block box 0..100 and a mark box 10..30 give dx = 50 - 20 = 30.
            float dx = rcStitch.X + rcStitch.Width / 2 - (mark.RectSize.X + mark.RectSize.Width / 2);
            float dy = rcStitch.Y + rcStitch.Height / 2 - (mark.RectSize.Y + mark.RectSize.Height / 2);
            MoveMark(mark, dx, dy);

            MarkDataList.Add(mark);
            _bShowResult = false;
            // Selects the new last entry so its rotation can be edited straight away.
            FillMarkList(MarkDataList.Count - 1);
            picPreview.Invalidate();
        }

        private void btnDeleteMark_Click(object sender, EventArgs e)
        {
            int idx = listMarks.SelectedIndex;
            if (idx < 0) return;
            // The mark is disposed before it leaves the list, since nothing here uses it again.
            MarkDataList[idx].Dispose();
            MarkDataList.RemoveAt(idx);
            _bShowResult = false;
            // Keeps the same position, or moves to the new last entry when the last one was
            // deleted. With no marks left this is -1 and nothing is selected.
            FillMarkList(Math.Min(idx, MarkDataList.Count - 1));
            picPreview.Invalidate();
        }

        private void listMarks_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Skipped while FillMarkList runs, because FillMarkList calls UpdateMarkControls
            // itself.
            if (_bLoading) return;
            UpdateMarkControls();
            picPreview.Invalidate();
        }

        private void numMarkRotation_ValueChanged(object sender, EventArgs e)
        {
            int idx = listMarks.SelectedIndex;
            if (_bLoading || idx < 0) return;
            // Only the angle is stored. The shape is turned when it is drawn or built, through
            // GetMarkTransformData.
            MarkDataList[idx].Rotation = (int)numMarkRotation.Value;
            _bShowResult = false;
            picPreview.Invalidate();
        }

        private void numLength_ValueChanged(object sender, EventArgs e)
        {
            if (_bLoading) return;
            _bShowResult = false;
            picPreview.Invalidate();
        }

        private static void MoveMark(clsMarkData mark, float dx, float dy)
        {
            // clsMarkData.Move leaves RectSize where it was.
            mark.Move(dx, dy);
            RectangleF rc = mark.RectSize;
            rc.Offset(dx, dy);
            mark.RectSize = rc;
        }

        #endregion

        #region Marking

        /// <summary>
        /// Runs the original stitches through the marking generator with the marks turned by
        /// their rotations; MarkLength (mm) becomes the running length in design units.
        /// </summary>
        private void BuildNewStitchList()
        {
            // Copying the box value here is what makes MarkLength hold the user's choice after OK.
            MarkLength = (float)numLength.Value;
            // Converts mm to design units by multiplying by 10 and then by RealScaleX, e.g. 2.0 mm
            // with RealScaleX 1 gives 20.
            float L = MarkLength * 10 * WA.RealScaleX;

            List<clsMarkData> marks = new List<clsMarkData>();
            foreach (clsMarkData md in MarkDataList)
                marks.Add(md.GetMarkTransformData());

            try
            {
                NewStitchList = clsMarkingGenerator.GenMarkingStitch(marks, _orgStitchList, L, _stitch.UnderlayPointsCount);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Exception:" + ex.Message, "Marking Error");
                // On failure the result is an empty list, so an older result is not kept.
                NewStitchList = new List<clsStitchPoint>();
            }
            // This runs after the try/catch, so the copies are disposed whether or not generation
            // succeeded.
            foreach (clsMarkData md in marks)
                md.Dispose();
        }

        private void btnPreview_Click(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            // Fills NewStitchList, then switches the preview to draw it in place of the original
            // stitches.
            BuildNewStitchList();
            _bShowResult = true;
            picPreview.Invalidate();
            Cursor.Current = Cursors.Arrow;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            // Rebuilds even after a Preview, so the returned stitches always match the current
            // marks and length.
            BuildNewStitchList();
            Cursor.Current = Cursors.Arrow;
            DialogResult = DialogResult.OK;
            Close();
        }

        #endregion

        #region Preview

        private RectangleF GetStitchBound()
        {
            // A block with no stitches gives a 1×1 box at the origin, so the later divisions by
            // width and height stay finite.
            if (_orgStitchList.Count == 0) return new RectangleF(0, 0, 1, 1);
            float minX = _orgStitchList[0].Pt.X, maxX = minX, minY = _orgStitchList[0].Pt.Y, maxY = minY;
            foreach (clsStitchPoint sp in _orgStitchList)
            {
                minX = Math.Min(minX, sp.Pt.X); maxX = Math.Max(maxX, sp.Pt.X);
                minY = Math.Min(minY, sp.Pt.Y); maxY = Math.Max(maxY, sp.Pt.Y);
            }
            // Width and height are at least 1, e.g. stitches all on one vertical line still give
            // width 1, which keeps SetViewScale from dividing by zero.
            return new RectangleF(minX, minY, Math.Max(maxX - minX, 1), Math.Max(maxY - minY, 1));
        }

        private void SetViewScale()
        {
            RectangleF rc = GetStitchBound();
            foreach (clsMarkData md in MarkDataList)
                rc = RectangleF.Union(rc, md.RectSize);
            float sx = (picPreview.ClientSize.Width - 2 * ViewMargin) / rc.Width;
            float sy = (picPreview.ClientSize.Height - 2 * ViewMargin) / rc.Height;
            // Using one scale for both axes keeps proportions, and the smaller fit wins, e.g.
            // about 400 px of room and a 200×100 box give min(2, 4) = 2. The 0.0001 floor keeps
            // ToData from dividing by zero or by a negative scale.
            _viewScale = Math.Max(0.0001f, Math.Min(sx, sy));
            _dataOrigin = rc.Location;
        }

        private PointF ToScreen(PointF pt)
        {
            return new PointF((pt.X - _dataOrigin.X) * _viewScale + ViewMargin, (pt.Y - _dataOrigin.Y) * _viewScale + ViewMargin);
        }

        private PointF ToData(PointF pt)
        {
            // Inverse of ToScreen. It turns mouse positions into design coordinates for
            // hit-testing and dragging.
            return new PointF((pt.X - ViewMargin) / _viewScale + _dataOrigin.X, (pt.Y - ViewMargin) / _viewScale + _dataOrigin.Y);
        }

        private void DrawStitchList(Graphics g, List<clsStitchPoint> list, Color color)
        {
            if (list.Count < 2) return;
            Pen pen = new Pen(color, 1f);
            Pen jumpPen = new Pen(Color.LightGray, 1f);
            jumpPen.DashStyle = DashStyle.Dash;
            for (int i = 1; i < list.Count; i++)
            {
                // Each segment takes the style of its end point, so a jump into a point is drawn
                // as a dashed grey line.
                bool bJump = list[i].Code == CodeTypes.Jump;
                g.DrawLine(bJump ? jumpPen : pen, ToScreen(list[i - 1].Pt), ToScreen(list[i].Pt));
            }
            pen.Dispose();
            jumpPen.Dispose();
        }

        private void DrawMark(Graphics g, clsMarkData md, bool bSelected)
        {
            // Drawn from a rotated copy so the preview matches what the generator receives. The
            // copy is disposed at the end.
            clsMarkData tmd = md.GetMarkTransformData();
            if (tmd == null) return;
            Pen pen = new Pen(bSelected ? Color.Red : Color.DarkOrange, bSelected ? 2f : 1f);
            foreach (List<PointF> pts in tmd.PolylineList)
            {
                // A line needs at least two points, and a polygon further down needs three, so
                // shorter lists are skipped.
                if (pts.Count < 2) continue;
                PointF[] sp = new PointF[pts.Count];
                for (int i = 0; i < pts.Count; i++) sp[i] = ToScreen(pts[i]);
                g.DrawLines(pen, sp);
            }
            foreach (clsRegionData rgn in tmd.RegionsList)
            {
                foreach (List<PointF> pts in rgn.RegionPtsList)
                {
                    if (pts.Count < 3) continue;
                    PointF[] sp = new PointF[pts.Count];
                    for (int i = 0; i < pts.Count; i++) sp[i] = ToScreen(pts[i]);
                    g.DrawPolygon(pen, sp);
                }
            }
            pen.Dispose();
            tmd.Dispose();
        }

        private void picPreview_Paint(object sender, PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            // Recomputed on every paint, so the scale follows moved marks. The mouse handlers use
            // the mapping from the last paint.
            SetViewScale();

            if (_bShowResult)
                DrawStitchList(g, NewStitchList, _stitch.PenColor);
            else
                DrawStitchList(g, _orgStitchList, _stitch.PenColor);

            for (int i = 0; i < MarkDataList.Count; i++)
                DrawMark(g, MarkDataList[i], i == listMarks.SelectedIndex);
        }

        private void picPreview_MouseDown(object sender, MouseEventArgs e)
        {
            _dragIdx = -1;
            if (e.Button != MouseButtons.Left) return;

            PointF pt = ToData(e.Location);
            // The top-most (last) mark whose box holds the point is picked.
            for (int i = MarkDataList.Count - 1; i >= 0; i--)
            {
                // The hit test uses the mark's box RectSize, not its drawn outline.
                if (MarkDataList[i].RectSize.Contains(pt))
                {
                    _dragIdx = i;
                    _dragPt = pt;
                    // Setting the selection fires listMarks_SelectedIndexChanged, which updates
                    // the rotation box and repaints the preview.
                    listMarks.SelectedIndex = i;
                    break;
                }
            }
        }

        private void picPreview_MouseMove(object sender, MouseEventArgs e)
        {
            if (_dragIdx < 0 || e.Button != MouseButtons.Left) return;

            PointF pt = ToData(e.Location);
            // Moves the mark by the mouse delta since the last event, e.g. going from (10,10) to
            // (12,15) shifts it by (2,5) in data units.
            MoveMark(MarkDataList[_dragIdx], pt.X - _dragPt.X, pt.Y - _dragPt.Y);
            _dragPt = pt;
            _bShowResult = false;
            picPreview.Invalidate();
        }

        private void picPreview_MouseUp(object sender, MouseEventArgs e)
        {
            // Ends any drag. Later moves change nothing until a new MouseDown hits a mark.
            _dragIdx = -1;
        }

        #endregion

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
        /// numLength steps by 0.1 between 0.5 and 10 mm and starts at 2, and both rotation boxes
        /// span -360..360. The form sets only a CancelButton.
        /// </summary>
        private void InitializeComponent()
        {
            System.Drawing.Font font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.picPreview = new System.Windows.Forms.PictureBox();
            this.label_Length = new System.Windows.Forms.Label();
            this.numLength = new System.Windows.Forms.NumericUpDown();
            this.label_mm = new System.Windows.Forms.Label();
            this.GroupBox_MarkProperty = new System.Windows.Forms.GroupBox();
            this.listMarks = new System.Windows.Forms.ListBox();
            this.btnAddMark = new System.Windows.Forms.Button();
            this.btnDeleteMark = new System.Windows.Forms.Button();
            this.label_MarkRotation = new System.Windows.Forms.Label();
            this.numMarkRotation = new System.Windows.Forms.NumericUpDown();
            this.lblCount = new System.Windows.Forms.Label();
            this.btnPreview = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.picPreview)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numLength)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numMarkRotation)).BeginInit();
            this.GroupBox_MarkProperty.SuspendLayout();
            this.SuspendLayout();
            // 
            // picPreview
            // 
            this.picPreview.BackColor = System.Drawing.Color.White;
            this.picPreview.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.picPreview.Location = new System.Drawing.Point(8, 8);
            this.picPreview.Name = "picPreview";
            this.picPreview.Size = new System.Drawing.Size(420, 420);
            this.picPreview.TabIndex = 0;
            this.picPreview.TabStop = false;
            this.picPreview.Paint += new System.Windows.Forms.PaintEventHandler(this.picPreview_Paint);
            this.picPreview.MouseDown += new System.Windows.Forms.MouseEventHandler(this.picPreview_MouseDown);
            this.picPreview.MouseMove += new System.Windows.Forms.MouseEventHandler(this.picPreview_MouseMove);
            this.picPreview.MouseUp += new System.Windows.Forms.MouseEventHandler(this.picPreview_MouseUp);
            // 
            // label_Length
            // 
            this.label_Length.Font = font;
            this.label_Length.Location = new System.Drawing.Point(436, 12);
            this.label_Length.Name = "label_Length";
            this.label_Length.Size = new System.Drawing.Size(80, 22);
            this.label_Length.TabIndex = 1;
            this.label_Length.Text = "Length :";
            this.label_Length.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // numLength
            // 
            this.numLength.DecimalPlaces = 1;
            this.numLength.Font = font;
            this.numLength.Increment = new decimal(new int[] { 1, 0, 0, 65536 });
            this.numLength.Location = new System.Drawing.Point(520, 12);
            this.numLength.Maximum = new decimal(new int[] { 10, 0, 0, 0 });
            this.numLength.Minimum = new decimal(new int[] { 5, 0, 0, 65536 });
            this.numLength.Name = "numLength";
            this.numLength.Size = new System.Drawing.Size(70, 22);
            this.numLength.TabIndex = 2;
            this.numLength.Value = new decimal(new int[] { 2, 0, 0, 0 });
            this.numLength.ValueChanged += new System.EventHandler(this.numLength_ValueChanged);
            // 
            // label_mm
            // 
            this.label_mm.Font = font;
            this.label_mm.Location = new System.Drawing.Point(594, 12);
            this.label_mm.Name = "label_mm";
            this.label_mm.Size = new System.Drawing.Size(36, 22);
            this.label_mm.TabIndex = 3;
            this.label_mm.Text = "mm";
            this.label_mm.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // GroupBox_MarkProperty
            // 
            this.GroupBox_MarkProperty.Controls.Add(this.listMarks);
            this.GroupBox_MarkProperty.Controls.Add(this.btnAddMark);
            this.GroupBox_MarkProperty.Controls.Add(this.btnDeleteMark);
            this.GroupBox_MarkProperty.Controls.Add(this.label_MarkRotation);
            this.GroupBox_MarkProperty.Controls.Add(this.numMarkRotation);
            this.GroupBox_MarkProperty.Controls.Add(this.lblCount);
            this.GroupBox_MarkProperty.Font = font;
            this.GroupBox_MarkProperty.Location = new System.Drawing.Point(436, 44);
            this.GroupBox_MarkProperty.Name = "GroupBox_MarkProperty";
            this.GroupBox_MarkProperty.Size = new System.Drawing.Size(200, 290);
            this.GroupBox_MarkProperty.TabIndex = 4;
            this.GroupBox_MarkProperty.TabStop = false;
            this.GroupBox_MarkProperty.Text = "Mark Property";
            // 
            // listMarks
            // 
            this.listMarks.IntegralHeight = false;
            this.listMarks.Location = new System.Drawing.Point(8, 22);
            this.listMarks.Name = "listMarks";
            this.listMarks.Size = new System.Drawing.Size(184, 140);
            this.listMarks.TabIndex = 0;
            this.listMarks.SelectedIndexChanged += new System.EventHandler(this.listMarks_SelectedIndexChanged);
            // 
            // btnAddMark
            // 
            this.btnAddMark.Location = new System.Drawing.Point(8, 168);
            this.btnAddMark.Name = "btnAddMark";
            this.btnAddMark.Size = new System.Drawing.Size(88, 28);
            this.btnAddMark.TabIndex = 1;
            this.btnAddMark.Text = "Add ...";
            this.btnAddMark.UseVisualStyleBackColor = true;
            this.btnAddMark.Click += new System.EventHandler(this.btnAddMark_Click);
            // 
            // btnDeleteMark
            // 
            this.btnDeleteMark.Location = new System.Drawing.Point(104, 168);
            this.btnDeleteMark.Name = "btnDeleteMark";
            this.btnDeleteMark.Size = new System.Drawing.Size(88, 28);
            this.btnDeleteMark.TabIndex = 2;
            this.btnDeleteMark.Text = "Delete";
            this.btnDeleteMark.UseVisualStyleBackColor = true;
            this.btnDeleteMark.Click += new System.EventHandler(this.btnDeleteMark_Click);
            // 
            // label_MarkRotation
            // 
            this.label_MarkRotation.Location = new System.Drawing.Point(8, 206);
            this.label_MarkRotation.Name = "label_MarkRotation";
            this.label_MarkRotation.Size = new System.Drawing.Size(80, 22);
            this.label_MarkRotation.TabIndex = 3;
            this.label_MarkRotation.Text = "Rotation :";
            this.label_MarkRotation.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // numMarkRotation
            // 
            this.numMarkRotation.Location = new System.Drawing.Point(92, 206);
            this.numMarkRotation.Maximum = new decimal(new int[] { 360, 0, 0, 0 });
            this.numMarkRotation.Minimum = new decimal(new int[] { 360, 0, 0, -2147483648 });
            this.numMarkRotation.Name = "numMarkRotation";
            this.numMarkRotation.Size = new System.Drawing.Size(70, 22);
            this.numMarkRotation.TabIndex = 4;
            this.numMarkRotation.ValueChanged += new System.EventHandler(this.numMarkRotation_ValueChanged);
            // 
            // lblCount
            // 
            this.lblCount.Location = new System.Drawing.Point(8, 250);
            this.lblCount.Name = "lblCount";
            this.lblCount.Size = new System.Drawing.Size(184, 22);
            this.lblCount.TabIndex = 5;
            this.lblCount.Text = "Mark Count :";
            this.lblCount.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // btnPreview
            // 
            this.btnPreview.Font = font;
            this.btnPreview.Location = new System.Drawing.Point(436, 344);
            this.btnPreview.Name = "btnPreview";
            this.btnPreview.Size = new System.Drawing.Size(200, 30);
            this.btnPreview.TabIndex = 5;
            this.btnPreview.Text = "Preview";
            this.btnPreview.UseVisualStyleBackColor = true;
            this.btnPreview.Click += new System.EventHandler(this.btnPreview_Click);
            // 
            // btnOK
            // 
            this.btnOK.Font = font;
            this.btnOK.Location = new System.Drawing.Point(436, 396);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(96, 32);
            this.btnOK.TabIndex = 6;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Font = font;
            this.btnCancel.Location = new System.Drawing.Point(540, 396);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(96, 32);
            this.btnCancel.TabIndex = 7;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // frmSetStitchMark
            // 
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(644, 436);
            this.Controls.Add(this.picPreview);
            this.Controls.Add(this.label_Length);
            this.Controls.Add(this.numLength);
            this.Controls.Add(this.label_mm);
            this.Controls.Add(this.GroupBox_MarkProperty);
            this.Controls.Add(this.btnPreview);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmSetStitchMark";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Set Stitch Mark";
            ((System.ComponentModel.ISupportInitialize)(this.picPreview)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numLength)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numMarkRotation)).EndInit();
            this.GroupBox_MarkProperty.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
