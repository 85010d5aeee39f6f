using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.ComponentModel;
using System;
using System.Collections.Generic;
using System.Diagnostics;
namespace PicStitch
{
    public class PicStitchMain : Form
    {
        [DllImport("user32.dll", SetLastError = false)]
        public static extern int GetSystemMenu(int hWnd, int bRevert);
        [DllImport("ntdll.dll", EntryPoint = "memcpy", SetLastError = false)]
        public static extern IntPtr memcpy(IntPtr dst, IntPtr src, int count);
        [DllImport(@"user32.dll")]
        public static extern IntPtr LoadCursorFromFile(String fileName);

        private CommonLib.ZH_StitchGlobal.StitchPara StitchPara;
        private CommonLib.ZH_StitchGlobal.StitchPoints StitchPoints;
        private int EnterFrom = 0;

        private bool SizeOK = false;
        private bool LoadOK = false;
        private int FramePW;
        private int FramePH;
        private int ScrollX = 0;
        private int ScrollY = 0;
        private Bitmap srcImage = null;
        private float zoom_scale = 1.0F;
        private float Zoom
        {
            get { return zoom_scale * 100.0F; }
            set
            {
                float new_scale = value / 100.0F;
                if (zoom_scale != new_scale) CheckZoom(new_scale);
                zoom_scale = new_scale;
            }
        }
        private List<CommonLib.clsMotifData> MotifDataList = new List<CommonLib.clsMotifData>();


        private List<Color> CR;
        private ColorBlocks CBs;
        private BezierEditor BCEditor;
        private StitchUnit SBs;

        private frmParaSetting ParaInfo = null;
        private int Stage = 0;// 1,2,3,4

        private System.ComponentModel.IContainer components = null;
        private SaveFileDialog saveFileDialog1;
        private StatusStrip statusStrip1;
        private ToolStripStatusLabel toolStripStatusLabel1;
        private ToolStripStatusLabel tsPosition;
        private ToolStripStatusLabel toolStripStatusLabel2;
        private ColorDialog colorDialog1;
        private PictureBox pictureBox;
        private Panel pnlCR;
        private Button btnCR_Apply;
        private Cursor dropperCursor = new Cursor(Cursor.Current.Handle);
        private bool blnLog = true;
        private Panel pnlColorBlock;
        private PictureBox picBlock6;
        private PictureBox picBlock5;
        private PictureBox picBlock4;
        private PictureBox picBlock3;
        private PictureBox picBlock2;
        private PictureBox picBlock1;
        private ToolStrip tsMain;
        private ToolStripButton btnSave;
        private ToolStripSeparator tsMenuDebug2;
        private ToolStripButton btnRecover;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripButton btnColorBlock;
        private ToolStripButton btnCurveFitting;
        private ToolStripButton btnStitchSet;
        private ToolStripButton btnStitchPath;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripDropDownButton btnDebug;
        private ToolStripMenuItem btnCorner;
        private ToolStripMenuItem btnCutLine;
        private ToolStripMenuItem btnBlockSet;
        private ToolStripSeparator tsMenuDebug1;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripSeparator toolStripSeparator5;
        private ToolStripDropDownButton btnWindows;
        private ToolStripMenuItem btnCBSet;
        private ToolStripMenuItem btnSBSet;
        private ToolStripSeparator tsDebug2;
        private ToolStripMenuItem btnWBlockSet;
        private ToolStripMenuItem btnCrossStitchSteps;
        private ToolStripButton toolBtn_ZoomOriginal;
        private ToolStripStatusLabel tsPixelColor;
        private ToolStripProgressBar tsProgressBar;
        private ToolStripMenuItem btnCrossPoints;
        private Button btnReturn;
        private ToolStripMenuItem btnZLineOffset_I;
        private ToolStripMenuItem btnZLineOffset_II;
        private CheckBox chkthinning;
        private ImageList imageList1;
        private Panel pnlParaTools;
        private ToolStripMenuItem btnStitchPara;
        private ToolStripStatusLabel tsMultiSelect;
        private Panel pnlBCTools;
        private Button btnBCRemoved;
        private Button btnBCAdd;
        private Button btnBCClose;
        private Button btnBCConnect;
        private ToolStripStatusLabel tsCPCloseCount;
        private ToolStripStatusLabel tsCPClosedState;
        private ToolStripMenuItem tsADD;
        private ToolStripMenuItem tsDelete;
        private ToolStripMenuItem tsSplit;
        private ToolStripMenuItem tsConnect;
        private ToolStripMenuItem tsDisconnect;
        private ContextMenuStrip tsCPAction;
        private ToolStripMenuItem tsClosed;
        private Button btnOrgEdge;
        private ImageList imglstCPTools;
        private Button btnBCDisconnect;
        private ToolStripButton btnUnderlay;
        private ToolStripButton btnStitchPoints;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripMenuItem tsToStraight;
        private ToolStripMenuItem tsToSmooth;
        private Button btnBCMerge;
        private ImageList cursor32List;
        private SplitContainer splitContainer1;
        private SplitContainer splitContainer2;
        private Label labelbtnOutlinePara;
        private Label labelRegionPara;
        private ToolStripMenuItem tsMove;
        private ToolStripButton toolBtn_ZoomIn;
        private ToolStripButton toolBtn_ZoomOut;
        private ToolStripComboBox toolCbo_Zoom;
        private Panel pnlColorPicker;
        private CheckBox chkColor1;
        private Button btnColor1;
        private Panel pnlLeftTools;
        private Panel pnlRegionTools;
        private Button btnRegionStartEndPointSet;
        private Button btnRegionCenterSet;
        private Button btnRegionClearAll;
        private Button btnRegionClear;
        private Button btnRegionSelectAll;
        private Button btnRegionSelect;
        private Panel pnlOutlineTools;
        private Button btnOLClearAll;
        private Button btnOLStartEndPointSet;
        private Button btnOLClear;
        private Button btnOLSelectAll;
        private Button btnOLSelect;
        private List<CheckBox> Array_checkbox = new List<CheckBox>();
        private List<Button> Array_button = new List<Button>();
        private int ColorNum = 6;
        private int RoleType = 0; //1=Region, 2=Outline
        private ToolSelectOptionType selTool = ToolSelectOptionType.NONE;
        private ToolActionOptionType actionTool = ToolActionOptionType.NONE;
        private List<Bitmap> CB_bmp = new List<Bitmap>();
        private List<Bitmap> GB_bmp = new List<Bitmap>();
        private List<Bitmap> SB_bmp = new List<Bitmap>();
        private enum ToolSelectOptionType
        {
            NONE = 0,
            Region_Select,
            Outline_Select,
            Outline_SelectLink,
            Outline_SelectRegionBoundary,
            Outline_SelectSeriesConnection
        }
        private enum ToolActionOptionType
        {
            NONE = 0,
            Region_SelectAll,
            Region_Clear,
            Region_ClearAll,
            Outline_SelectAll,
            Outline_Clear,
            Outline_ClearAll,
            Region_SetCenterPoint,
            Region_SetStartEndPoint,
            Outline_SetStartEndPoint
        }

        public PicStitchMain(Bitmap bmp, ref CommonLib.ZH_StitchGlobal.StitchPara SPara, ref CommonLib.ZH_StitchGlobal.StitchPoints SPoints, List<CommonLib.clsMotifData> MotifDataList)
        {
            try
            {
                SizeOK = true;
                InitializeComponent();
                InitToolTip();
                if (CommonLib.Settings.curLanguage != null) CommonLib.Settings.curLanguage.ApplyControls(this);
                if (CBs != null) CBs.Dispose(); CBs = null;
                if (BCEditor != null) BCEditor.Dispose(); BCEditor = null;
                if (SBs != null) SBs.Dispose(); SBs = null;


                EnterFrom = 1;
                btnCurveFitting.Visible = true;
                this.StitchPara = SPara;
                this.StitchPoints = SPoints;
                this.MotifDataList = MotifDataList;

                srcImage = new Bitmap((Bitmap)bmp.Clone());
                this.pictureBox.Image = (Bitmap)srcImage.Clone();

                FramePW = this.pictureBox.Image.Width;
                FramePH = this.pictureBox.Image.Height;
                Stage = 1;
                clsFunction.Pan = new PointF(clsFunction.Pan_def.X, clsFunction.Pan_def.Y);

                funMenuStatebyChangeStage();
            }
            catch (Exception EX_0)
            {
                MessageBox.Show(EX_0.Message, "EZDesign", MessageBoxButtons.OK, MessageBoxIcon.Error);
                throw EX_0;
            }
        }
        public PicStitchMain(List<CommonLib.ZH_StitchGlobal.VectorPoints> VectorPath, ref CommonLib.ZH_StitchGlobal.StitchPara SPara, ref CommonLib.ZH_StitchGlobal.StitchPoints SPoints, List<CommonLib.clsMotifData> MotifDataList, List<int> ShapeIDList)
        {
            try
            {
                SizeOK = true;
                InitializeComponent();
                InitToolTip();
                if (CommonLib.Settings.curLanguage != null) CommonLib.Settings.curLanguage.ApplyControls(this);

                this.EnterFrom = 2;
                this.StitchPara = SPara;
                this.StitchPoints = SPoints;
                this.MotifDataList = MotifDataList;

                InitStageIIIFromVectorData(SPara, VectorPath, ShapeIDList);

                Stage = 3;
                SBs.Stage = 3;

                funMenuStatebyChangeStage();
            }
            catch (Exception EX_0)
            {
                if (blnLog)
                {
                    funExportLogData(VectorPath, SPara, "VectorData Import!!" + "\r\n" + EX_0.Message);
                    MessageBox.Show(EX_0.Message, "EZDesign", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                throw EX_0;
            }
        }
        public PicStitchMain(ref CommonLib.ZH_StitchGlobal.StitchPara SPara, ref CommonLib.ZH_StitchGlobal.StitchPoints SPoints, List<CommonLib.clsMotifData> MotifDataList)
        {
            try
            {
                SizeOK = true;
                InitializeComponent();
                InitToolTip();
                if (CommonLib.Settings.curLanguage != null) CommonLib.Settings.curLanguage.ApplyControls(this);
                this.EnterFrom = 2;
                this.StitchPara = SPara;
                this.StitchPoints = SPoints;
                this.MotifDataList = MotifDataList;


                InitStageIIIFromVectorData(SPara, SPoints);

                Stage = 3;
                SBs.Stage = 3;
                funMenuStatebyChangeStage();

            }
            catch (Exception EX_0)
            {
                MessageBox.Show(EX_0.Message, "EZDesign", MessageBoxButtons.OK, MessageBoxIcon.Error);
                throw EX_0;
            }
        }
        private void InitToolTip()
        {
            ToolTip FunImageToolTip = new ToolTip();

            //# 控制ToolTip的行為
            FunImageToolTip.AutoPopDelay = 6000;
            FunImageToolTip.InitialDelay = 0;
            FunImageToolTip.ReshowDelay = 0; //設置何時顯示ToolTip視窗的時間間隔。
            FunImageToolTip.ShowAlways = true; //決定指針不在與ToolTip相關聯的控制項上時，ToolTip視窗是否可見。//當鼠標離開該控制項後，是否顯示ToolTip。

            FunImageToolTip.SetToolTip(this.btnBCAdd, "Add a cubic bezier curve"); //控制項的綁定
            FunImageToolTip.SetToolTip(this.btnBCRemoved, "Remove outlines"); //控制項的綁定
            FunImageToolTip.SetToolTip(this.btnBCConnect, "Connect outlines"); //控制項的綁定
            FunImageToolTip.SetToolTip(this.btnBCDisconnect, "Disconnect outlines"); //控制項的綁定
            FunImageToolTip.SetToolTip(this.btnBCClose, "Close outlines"); //控制項的綁定
            FunImageToolTip.SetToolTip(this.btnBCMerge, "Multi-Outlines merge to one"); //控制項的綁定
            FunImageToolTip.SetToolTip(this.btnOrgEdge, "Show original image pixel contour"); //控制項的綁定
            FunImageToolTip.SetToolTip(this.btnRegionSelect, "Select region"); //控制項的綁定
            FunImageToolTip.SetToolTip(this.btnRegionSelectAll, "Select all regions"); //控制項的綁定
            FunImageToolTip.SetToolTip(this.btnRegionClear, "Delete region sew settings"); //控制項的綁定
            FunImageToolTip.SetToolTip(this.btnRegionClearAll, "Delete all regions sew settings"); //控制項的綁定
            FunImageToolTip.SetToolTip(this.btnOLSelect, "Select outline"); //控制項的綁定
            FunImageToolTip.SetToolTip(this.btnOLSelectAll, "Select all outlines"); //控制項的綁定
            FunImageToolTip.SetToolTip(this.btnOLClear, "Delete outline sew settings"); //控制項的綁定
            FunImageToolTip.SetToolTip(this.btnOLClearAll, "Delete all outlines sew settings"); //控制項的綁定
            if (CommonLib.Settings.curLanguage != null)
            {
                string ApplyMsg;
                ApplyMsg = CommonLib.Settings.curLanguage.ApplyMessage("Tooltip_btnRegionSelect"); if (!string.IsNullOrEmpty(ApplyMsg)) FunImageToolTip.SetToolTip(this.btnRegionSelect, ApplyMsg);
                ApplyMsg = CommonLib.Settings.curLanguage.ApplyMessage("Tooltip_btnRegionSelectAll"); if (!string.IsNullOrEmpty(ApplyMsg)) FunImageToolTip.SetToolTip(this.btnRegionSelectAll, ApplyMsg);
                ApplyMsg = CommonLib.Settings.curLanguage.ApplyMessage("Tooltip_btnRegionClear"); if (!string.IsNullOrEmpty(ApplyMsg)) FunImageToolTip.SetToolTip(this.btnRegionClear, ApplyMsg);
                ApplyMsg = CommonLib.Settings.curLanguage.ApplyMessage("Tooltip_btnRegionClearAll"); if (!string.IsNullOrEmpty(ApplyMsg)) FunImageToolTip.SetToolTip(this.btnRegionClearAll, ApplyMsg);
                ApplyMsg = CommonLib.Settings.curLanguage.ApplyMessage("Tooltip_btnOLSelect"); if (!string.IsNullOrEmpty(ApplyMsg)) FunImageToolTip.SetToolTip(this.btnOLSelect, ApplyMsg);
                ApplyMsg = CommonLib.Settings.curLanguage.ApplyMessage("Tooltip_btnOLSelectAll"); if (!string.IsNullOrEmpty(ApplyMsg)) FunImageToolTip.SetToolTip(this.btnOLSelectAll, ApplyMsg);
                ApplyMsg = CommonLib.Settings.curLanguage.ApplyMessage("Tooltip_btnOLClear"); if (!string.IsNullOrEmpty(ApplyMsg)) FunImageToolTip.SetToolTip(this.btnOLClear, ApplyMsg);
                ApplyMsg = CommonLib.Settings.curLanguage.ApplyMessage("Tooltip_btnOLClearAll"); if (!string.IsNullOrEmpty(ApplyMsg)) FunImageToolTip.SetToolTip(this.btnOLClearAll, ApplyMsg);
            }
        }
        private void InitStageIIIFromVectorData(CommonLib.ZH_StitchGlobal.StitchPara SPara, List<CommonLib.ZH_StitchGlobal.VectorPoints> VectorPath, List<int> ShapeIDList)
        {
            try
            {
                if (CBs != null) CBs.Dispose(); CBs = null;
                if (BCEditor != null) BCEditor.Dispose(); BCEditor = null;
                if (SBs != null) SBs.Dispose(); SBs = null;
                CB_bmp.Clear();
                GB_bmp.Clear();

                Zoom = 100F;

                List<List<PointF>> BCPaths = clsFunction.ConvertToBezierCurves(VectorPath);
                RectangleF PathBound = GetVectorPathBound(VectorPath);
                Size new_size = new Size(500, 500);
                if (!PathBound.IsEmpty) new_size = ResetPictureSize(PathBound);

                this.pictureBox.Image = new Bitmap(new_size.Width, new_size.Height);
                FramePH = pictureBox.Image.Height;
                FramePW = pictureBox.Image.Width;
                ZoomSizeOptimized(FramePW, FramePH);

                if (SBs == null)
                {
                    for (int i = 0; i < SPara.BlockSPara.Count; i++)
                    {
                        CommonLib.ZH_StitchGlobal.BlockStitchPara SG = SPara.BlockSPara[i];
                        SG.StartP = PointF.Empty;
                        SG.EndP = PointF.Empty;
                        SPara.BlockSPara[i] = SG;
                    }
                    for (int i = 0; i < SPara.LineSPara.Count; i++)
                    {
                        CommonLib.ZH_StitchGlobal.LineStitchPara LG = SPara.LineSPara[i];
                        LG.StartP = PointF.Empty;
                        LG.EndP = PointF.Empty;
                        SPara.LineSPara[i] = LG;
                    }
                    SBs = new StitchUnit(SPara, BCPaths, this, this.pictureBox);
                    SBs.ShapeIDList = ShapeIDList;
                }
            }
            catch (Exception ex) { throw new Exception("EZDesign:" + ex.Message); }
        }
        private void InitStageIIIFromVectorData(CommonLib.ZH_StitchGlobal.StitchPara SPara, CommonLib.ZH_StitchGlobal.StitchPoints SPoints)
        {
            try
            {
                if (CBs != null) CBs.Dispose(); CBs = null;
                if (BCEditor != null) BCEditor.Dispose(); BCEditor = null;
                if (SBs != null) SBs.Dispose(); SBs = null;
                CB_bmp.Clear();
                GB_bmp.Clear();

                Zoom = 100F;

                if (SBs == null)
                {
                    RectangleF PathBound = GetVectorPathBound(SPoints);
                    Size new_size = new Size(500, 500);
                    if (!PathBound.IsEmpty) new_size = ResetPictureSize(PathBound);

                    this.pictureBox.Image = new Bitmap(new_size.Width, new_size.Height);
                    FramePH = pictureBox.Image.Height;
                    FramePW = pictureBox.Image.Width;
                    ZoomSizeOptimized(FramePW, FramePH);

                    SBs = new StitchUnit(SPara, SPoints, this, this.pictureBox);
                }
            }
            catch (Exception ex) { throw new Exception("EZDesign:" + ex.Message); }
        }
        private void funDrawBlockAndOutlineEffect()
        {
            try
            {
                if (SBs == null) return;

                int i, j, k;
                Bitmap rstBmp, bmp;
                if (Stage > 1) bmp = new Bitmap((int)(Convert.ToInt16(Convert.ToSingle(FramePW) * zoom_scale)), (int)(Convert.ToInt16(Convert.ToSingle(FramePH) * zoom_scale)));
                else bmp = new Bitmap(srcImage.Width, srcImage.Height);

                Graphics g = Graphics.FromImage(bmp);
                g.SmoothingMode = SmoothingMode.HighQuality;

                for (i = 0; i < SBs.Blocks.Count; i++)//區塊
                {
                    GraphicsPath InBlockPath = new GraphicsPath(), I_OutBlockPath = new GraphicsPath();
                    Region bipath = new Region();
                    for (j = 0; j < SBs.Blocks[i].CPs.Count; j++)//外框,內部為一個LIST
                    {
                        List<PointF> CP = SBs.Blocks[i].CPs[j];
                        if (CP.Count > 0)
                        {
                            PointF[] PointMap = new PointF[CP.Count];
                            for (k = 0; k < CP.Count; k++) PointMap[k] = new PointF(CP[k].X * zoom_scale, CP[k].Y * zoom_scale);
                            InBlockPath.AddBeziers(PointMap);

                            I_OutBlockPath.Reset();
                            I_OutBlockPath.AddBeziers(PointMap);
                            if ((CP[0].X == CP[CP.Count - 1].X) && (CP[0].Y == CP[CP.Count - 1].Y))
                            {
                                InBlockPath.CloseFigure();
                                I_OutBlockPath.CloseFigure();

                                if (j == 0) bipath = new Region(I_OutBlockPath);
                                else bipath.Exclude(I_OutBlockPath);
                            }
                        }
                    }
                    Color BkColor = Color.Empty;
                    switch (SBs.Blocks[i].StitchType)
                    {
                        case CommonLib.ZH_StitchGlobal.BlockStitchOptionType.NONE:
                            break;
                        case CommonLib.ZH_StitchGlobal.BlockStitchOptionType.ExcludeAllRegion:
                            break;
                        default:
                            BkColor = SBs.Blocks[i].BlockColor;
                            break;
                    }
                    if (BkColor != Color.Empty)
                    {
                        SolidBrush SB_Block = new SolidBrush(BkColor);
                        g.FillRegion(SB_Block, bipath);
                        SB_Block.Dispose();
                    }


                    InBlockPath.Dispose();
                }
                for (i = 0; i < SBs.OutLines.Count; i++)
                {
                    GraphicsPath InLinePath = new GraphicsPath();
                    List<PointF> CP = SBs.OutLines[i].CPs;
                    Pen PenLine;
                    switch (SBs.OutLines[i].StitchType)
                    {
                        case CommonLib.ZH_StitchGlobal.LineStitchOptionType.NONE:
                            PenLine = new Pen(Color.Gray);
                            break;
                        case CommonLib.ZH_StitchGlobal.LineStitchOptionType.UnSelected:
                            PenLine = new Pen(Color.Gray);
                            break;
                        default:
                            PenLine = new Pen(SBs.OutLines[i].LineColor, 2.0F);
                            break;
                    }
                    if (CP.Count > 0)
                    {
                        PointF[] PointMap = new PointF[CP.Count];
                        for (k = 0; k < CP.Count; k++) PointMap[k] = new PointF(CP[k].X * zoom_scale, CP[k].Y * zoom_scale);
                        if ((CP[0].X == CP[CP.Count - 1].X) && (CP[0].Y == CP[CP.Count - 1].Y))
                        {
                            InLinePath.AddBeziers(PointMap);
                            InLinePath.CloseFigure();
                        }
                        else InLinePath.AddBeziers(PointMap);
                        g.DrawPath(PenLine, InLinePath);
                    }
                    InLinePath.Dispose();
                    PenLine.Dispose();
                }
                pictureBox.Image = bmp;
                g.Dispose();
            }
            catch (Exception ex) { throw new Exception("funDrawBlockAndOutlineEffect:" + ex.Message); }
        }
        private RectangleF GetVectorPathBound(List<CommonLib.ZH_StitchGlobal.VectorPoints> VectorPath)
        {
            try
            {
                GraphicsPath path = new GraphicsPath();
                for (int i = 0; i < VectorPath.Count; i++)
                {
                    if (VectorPath[i].VectorType == CommonLib.ZH_StitchGlobal.VectorPathType.VP_Line)
                    {
                        path.AddLines(VectorPath[i].VPoints.ToArray());
                    }
                    else if (VectorPath[i].VectorType == CommonLib.ZH_StitchGlobal.VectorPathType.VP_BC)
                    {
                        path.AddBeziers(VectorPath[i].VPoints.ToArray());
                    }
                }
                if (path.PointCount > 0) return path.GetBounds();

                return RectangleF.Empty;
            }
            catch { return RectangleF.Empty; }
        }
        private RectangleF GetVectorPathBound(CommonLib.ZH_StitchGlobal.StitchPoints SPoints)
        {
            try
            {
                GraphicsPath path = new GraphicsPath();
                for (int i = 0; i < SPoints.StitchPoints_Block.Count; i++)
                {
                    for (int j = 0; j < SPoints.StitchPoints_Block[i].BC.Count; j++)
                        path.AddBeziers(SPoints.StitchPoints_Block[i].BC[j].ToArray());
                }
                for (int i = 0; i < SPoints.StitchPoints_Outline.Count; i++)
                {
                    for (int j = 0; j < SPoints.StitchPoints_Outline[i].BC.Count; j++)
                        path.AddBeziers(SPoints.StitchPoints_Outline[i].BC[j].ToArray());
                }
                if (path.PointCount > 0) return path.GetBounds();

                return RectangleF.Empty;
            }
            catch { return RectangleF.Empty; }
        }

        private void PicStitchMain_Load(object sender, EventArgs e)
        {
            if (!SizeOK)
                throw new System.ArgumentException("The image or vector size is too large!");

            ColorArrayControlInit();

            Bitmap CS = (Bitmap)cursor32List.Images["colorPicker"];
            if (CS != null)
            {
                IntPtr ptr = CS.GetHicon();
                CommonLib.ImageHandler.IconInfo tmp = new CommonLib.ImageHandler.IconInfo();
                CommonLib.ImageHandler.GetIconInfo(ptr, ref tmp);
                tmp.xHotspot = 4;
                tmp.yHotspot = 29;
                tmp.fIcon = false;
                ptr = CommonLib.ImageHandler.CreateIconIndirect(ref tmp);
                dropperCursor = new Cursor(ptr);
            }

            if (Stage <= 1)
            {
                funMenuStatebyChangeStage();
            }

            funCloseDebugMenu();
            pictureBox.SizeChanged += new System.EventHandler(this.pictureBox_SizeChanged);
            ResetPictureLocation();
            ZoomSizeOptimized(FramePW, FramePH);
            LoadOK = true;
        }
        private void PicStitchMain_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Control == true && e.KeyCode == Keys.C && pictureBox.Image != null)
            {
                if (Stage == 1) Clipboard.SetImage((Bitmap)pictureBox.Image.Clone());
                else if (Stage == 2 && BCEditor != null && BCEditor.cp_image != null)
                {
                    Bitmap newBmp = new Bitmap(BCEditor.cp_image.Width, BCEditor.cp_image.Height);
                    Graphics g = Graphics.FromImage(newBmp);
                    g.DrawImage(BCEditor.cp_image, -clsFunction.Pan.X, -clsFunction.Pan.Y);
                    g.Dispose();
                    Clipboard.SetImage(newBmp);
                }
                else if (SBs != null && SBs.sp_image != null)
                {
                    Bitmap newBmp = new Bitmap(SBs.sp_image.Width, SBs.sp_image.Height);
                    Graphics g = Graphics.FromImage(newBmp);
                    g.DrawImage(SBs.sp_image, -clsFunction.Pan.X, -clsFunction.Pan.Y);
                    g.Dispose();
                    Clipboard.SetImage(newBmp);
                }
            }
            else if (e.Control || e.Shift)
            {
                if ((Stage == 2 && BCEditor != null && BCEditor.MultiBCSelect) || (Stage == 3 && SBs != null && !clsCheckFocusControl.IsFocused(this.ActiveControl, "frmParaSetting"))) tsMultiSelect.Visible = true;
                else tsMultiSelect.Visible = false;
            }

            if (Stage == 4)
            {
                if (e.KeyCode == Keys.ShiftKey) SBs.counter++;
                else if (e.KeyCode == Keys.ControlKey) SBs.counter--;
                else if (e.KeyCode == Keys.Home) SBs.counter = 0;
                else if (e.KeyCode == Keys.End) SBs.counter = 32767;
                pictureBox.Invalidate();
            }
        }
        private void PicStitchMain_KeyUp(object sender, KeyEventArgs e)
        {
            if (tsMultiSelect.Visible && (e.KeyCode == Keys.ShiftKey || e.KeyCode == Keys.ControlKey))
                tsMultiSelect.Visible = false;


        }
        private void PicStitchMain_SizeChanged(object sender, EventArgs e)
        {

        }
        private void PicStitchMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (!CloseForm()) e.Cancel = true;
            else GC.Collect();
        }
        private void ParaInfo_Closing(object sender, FormClosingEventArgs e)
        {
            if (Stage == 3 && btnStitchPara.Checked)
            {
                mnuStitchPara_Click(sender, e);
                e.Cancel = true;
            }
            else
            {
                ParaInfo.FormClosing -= new FormClosingEventHandler(ParaInfo_Closing);
                ParaInfo.SizeChanged -= new EventHandler(ParaInfo_SizeChanged);
                ParaInfo.ParaInfoRefresh -= new frmParaSetting.ParaInfoRefreshEventHandler(InitParaSetting);
                ParaInfo.SetParaInfo -= new frmParaSetting.ParaInfoEventHandler(SetParaInfo);
                if (SBs != null)
                {
                    SBs.ShowBlockParaInfo -= new StitchUnit.BlockParaInfoEventHandler(ShowBlockParaInfo);
                    SBs.ShowOutlineParaInfo -= new StitchUnit.OutlineParaInfoEventHandler(ShowOutlineParaInfo);
                    SBs.UnShowParaInfo -= new EventHandler(UnShowParaInfo);
                }
            }
        }
        private void ParaInfo_SizeChanged(object sender, EventArgs e)
        {
        }
        private void funCloseDebugMenu()
        {
            btnDebug.Visible = false;
            btnSave.Visible = false;
            tsMenuDebug1.Visible = false;
            tsMenuDebug2.Visible = false;
            btnCorner.Visible = false;
            btnCutLine.Visible = false;
            btnBlockSet.Visible = false;
            btnCrossPoints.Visible = false;
            btnZLineOffset_I.Visible = false;
            btnZLineOffset_II.Visible = false;
            tsDebug2.Visible = false;
            btnWBlockSet.Visible = false;
            btnCrossStitchSteps.Visible = false;
        }
        private void funInitWindows()
        {
            btnCBSet.Enabled = false;
            btnStitchPara.Enabled = false;
            btnSBSet.Enabled = false;
            btnStitchPoints.Visible = false;
            btnUnderlay.Visible = false;
            btnWindows.Visible = false;

            CollapsedPanel(true, this.splitContainer1);
        }
        private void funCloseWindows(object sender, EventArgs e)
        {
            try
            {
                if (btnCorner.Checked) mnuCorner_Click(sender, e);
                if (btnCutLine.Checked) mnuCutLine_Click(sender, e);
                if (btnBlockSet.Checked) mnuBlockSet_Click(sender, e);
                if (btnWBlockSet.Checked) mnuWBlockSet_Click(sender, e);
                if (btnStitchPoints.Checked) btnStitchPoints_Click(sender, e);
                if (btnUnderlay.Checked) btnUnderlay_Click(sender, e);
                if (btnCBSet.Checked) mnuCBSet_Click(sender, e);
                if (btnStitchPara.Checked) mnuStitchPara_Click(sender, e);
                if (btnSBSet.Checked) mnuSBSet_Click(sender, e);
                this.Zoom = 100.0F;
            }
            catch (Exception EX_0)
            {
                throw new Exception("funCloseWindows:" + EX_0.Message);
            }
        }
        private bool CloseForm()
        {
            if (LoadOK)
            {
                string ApplyMsg;
                string Msg_Title = "Question";
                string Msg_String = "";
                if (CommonLib.Settings.curLanguage != null)
                {
                    ApplyMsg = CommonLib.Settings.curLanguage.ApplyMessage("MsgTip_Question"); Msg_Title = (ApplyMsg == "" ? Msg_Title : ApplyMsg);
                }
                if (this.DialogResult == System.Windows.Forms.DialogResult.Cancel)
                {
                    Msg_String = "Function Cancel! Will you want to return to main window ?";
                    if (CommonLib.Settings.curLanguage != null)
                    {
                        ApplyMsg = CommonLib.Settings.curLanguage.ApplyMessage("Msg_CancelAndExit"); Msg_String = (ApplyMsg == "" ? Msg_String : ApplyMsg);
                    }
                }
                else if (this.DialogResult == System.Windows.Forms.DialogResult.OK)
                {
                    Msg_String = "Function Finish! Will you want to return to main window ?";
                    if (CommonLib.Settings.curLanguage != null)
                    {
                        ApplyMsg = CommonLib.Settings.curLanguage.ApplyMessage("Msg_FinishAndExit"); Msg_String = (ApplyMsg == "" ? Msg_String : ApplyMsg);
                    }
                }

                if (MessageBox.Show(Msg_String, Msg_Title, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == System.Windows.Forms.DialogResult.Yes)
                {
                    if (CBs != null) CBs.Dispose(); CBs = null;
                    if (BCEditor != null) BCEditor.Dispose(); BCEditor = null;
                    if (SBs != null) SBs.Dispose(); SBs = null;
                    return true;
                }
                else
                {
                    this.DialogResult = System.Windows.Forms.DialogResult.None;
                    return false;
                }
            }
            else
            {
                this.DialogResult = System.Windows.Forms.DialogResult.No;
                return true;
            }
        }

        private void pictureBox_SizeChanged(object sender, System.EventArgs e)
        {
            ResetPictureLocation();
        }
        private void splitContainer1_Panel1_Scroll(object sender, ScrollEventArgs e)
        {
            ScrollX = splitContainer1.Panel1.HorizontalScroll.Value;
            ScrollY = splitContainer1.Panel1.VerticalScroll.Value;
            float xsfX = Convert.ToSingle(ScrollX) / this.zoom_scale;
            float xsfY = Convert.ToSingle(ScrollY) / this.zoom_scale;
            ScrollX = Convert.ToInt16(xsfX);
            ScrollY = Convert.ToInt16(xsfY);
        }
        private void CollapsedPanel(bool Collapsed, SplitContainer obj)
        {
            if (obj.Panel2Collapsed != Collapsed)
            {
                obj.Panel2Collapsed = Collapsed;
                ResetPictureLocation();
            }
        }
        private void splitContainer1_SplitterMoved(object sender, SplitterEventArgs e)
        {
            ResetPictureLocation();
        }
        private void ResetPictureLocation()
        {
            try
            {

                this.splitContainer1.Panel1.HorizontalScroll.Value = 0;
                this.splitContainer1.Panel1.VerticalScroll.Value = 0;

                    int panelW = this.splitContainer1.Panel1.ClientSize.Width;
                    int panelH = this.splitContainer1.Panel1.ClientSize.Height;
                    int PicW = this.pictureBox.Width;
                    int PicH = this.pictureBox.Height;
                    if (PicW > panelW)
                        panelW -= System.Windows.Forms.SystemInformation.VerticalScrollBarWidth;
                    if (PicH > panelH)
                        panelH -= System.Windows.Forms.SystemInformation.HorizontalScrollBarHeight;
                    int PicPX = (panelW - PicW) / 2;
                    int PicPY = (panelH - PicH) / 2;
                    if (PicPX < 0) PicPX = 0;
                    if (PicPY < 0) PicPY = 0;
                    this.pictureBox.Location = new Point(PicPX, PicPY);

                    if (PicW <= panelW)
                    {
                        if (this.splitContainer1.Panel1.HorizontalScroll.Value != 0) this.splitContainer1.Panel1.HorizontalScroll.Value = 0;
                        ScrollX = 0;
                    }
                    if (PicH <= panelH)
                    {
                        if (this.splitContainer1.Panel1.VerticalScroll.Value != 0) this.splitContainer1.Panel1.VerticalScroll.Value = 0;
                        ScrollY = 0;
                    }

                    if (ScrollX != 0 || ScrollY != 0)
                    {
                        int scrollX = Convert.ToInt16(Math.Abs(Convert.ToSingle(ScrollX) * this.zoom_scale));
                        int scrollY = Convert.ToInt16(Math.Abs(Convert.ToSingle(ScrollY) * this.zoom_scale));
                        if (this.splitContainer1.Panel1.HorizontalScroll.Value != scrollX && scrollX >= this.splitContainer1.Panel1.HorizontalScroll.Minimum && scrollX <= this.splitContainer1.Panel1.HorizontalScroll.Maximum)
                            this.splitContainer1.Panel1.HorizontalScroll.Value = scrollX;
                        if (this.splitContainer1.Panel1.VerticalScroll.Value != scrollY && scrollY >= this.splitContainer1.Panel1.VerticalScroll.Minimum && scrollY <= this.splitContainer1.Panel1.VerticalScroll.Maximum)
                            this.splitContainer1.Panel1.VerticalScroll.Value = scrollY;
                    }
            }
            catch { }
        }

        private Size ResetPictureSize(float scale, Size OrgSize, ref PointF Pan)
        {
            Pan = new PointF(Pan.X * scale, Pan.Y * scale);
            return new Size((int)Convert.ToInt16(Convert.ToSingle(OrgSize.Width) * scale), (int)Convert.ToInt16(Convert.ToSingle(OrgSize.Height) * scale));
        }
        private Size ResetPictureSize(RectangleF rect)
        {
            Size sz = new Size(Convert.ToInt16(rect.Size.Width + 2 * clsFunction.Pan_def.X), Convert.ToInt16(rect.Size.Height + 2 * clsFunction.Pan_def.Y));
            int NewSZW = Convert.ToInt16(sz.Width), NewSZH = Convert.ToInt16(sz.Height);
            int P_X = (NewSZW - Convert.ToInt16(rect.Size.Width)) / 2 - Convert.ToInt16(rect.X);
            int P_Y = (NewSZH - Convert.ToInt16(rect.Size.Height)) / 2 - Convert.ToInt16(rect.Y);
            clsFunction.Pan = new PointF(P_X, P_Y);
            return new Size(NewSZW, NewSZH);
        }
        private void btnZoom11_Click(object sender, EventArgs e)
        {
            this.toolCbo_Zoom.Text = "100%";
            this.toolCbo_Zoom.SelectionLength = 0;
            Zoom = 100;
        }
        private void toolBtn_ZoomIn_Click(object sender, EventArgs e)
        {
            string strZoomOrg = "";
            float fZoomOrg, fZoomNext;
            fZoomOrg = fZoomNext = float.NaN;
            for (int i = 1; i < toolCbo_Zoom.Items.Count; i++)
            {
                strZoomOrg = toolCbo_Zoom.Items[i - 1].ToString();
                fZoomOrg = float.Parse(strZoomOrg.Substring(0, strZoomOrg.Length - 1));
                strZoomOrg = toolCbo_Zoom.Items[i].ToString();
                fZoomNext = float.Parse(strZoomOrg.Substring(0, strZoomOrg.Length - 1));
                if (i < toolCbo_Zoom.Items.Count && (fZoomNext == Zoom || (Zoom < fZoomOrg && Zoom > fZoomNext)))
                {
                    toolCbo_Zoom.Text = fZoomOrg.ToString() + "%";
                    toolCbo_Zoom.SelectionLength = 0;
                    Zoom = fZoomOrg;
                    return;
                }
                if ((i + 1) == toolCbo_Zoom.Items.Count && (fZoomNext > Zoom))
                {
                    toolCbo_Zoom.Text = fZoomNext.ToString() + "%";
                    toolCbo_Zoom.SelectionLength = 0;
                    Zoom = fZoomNext;
                    return;
                }
            }
        }
        private void toolBtn_ZoomOut_Click(object sender, EventArgs e)
        {
            string strZoomOrg = "";
            float fZoomOrg, fZoomNext;
            fZoomOrg = fZoomNext = float.NaN;
            for (int i = 0; i < toolCbo_Zoom.Items.Count; i++)
            {
                strZoomOrg = toolCbo_Zoom.Items[i].ToString();
                fZoomOrg = float.Parse(strZoomOrg.Substring(0, strZoomOrg.Length - 1));
                if ((i + 1) < toolCbo_Zoom.Items.Count)
                {
                    strZoomOrg = toolCbo_Zoom.Items[i + 1].ToString();
                    fZoomNext = float.Parse(strZoomOrg.Substring(0, strZoomOrg.Length - 1));
                }
                if ((i + 1) < toolCbo_Zoom.Items.Count && (fZoomOrg == Zoom || (Zoom < fZoomOrg && Zoom > fZoomNext)))
                {
                    toolCbo_Zoom.Text = fZoomNext.ToString() + "%";
                    toolCbo_Zoom.SelectionLength = 0;
                    Zoom = fZoomNext;
                    return;
                }
                if ((i == 0) && (fZoomOrg < Zoom))
                {
                    toolCbo_Zoom.Text = fZoomOrg.ToString() + "%";
                    toolCbo_Zoom.SelectionLength = 0;
                    Zoom = fZoomOrg;
                    return;
                }
            }
        }
        private void toolCbo_Zoom_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            string tmpTtxt = toolCbo_Zoom.Text.Substring(0, toolCbo_Zoom.Text.Length - 1);
            Zoom = float.Parse(tmpTtxt);
        }
        private void toolCbo_Zoom_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                string tmpTtxt = toolCbo_Zoom.Text;
                if (tmpTtxt.Length > 0 && tmpTtxt[tmpTtxt.Length - 1] == '%') tmpTtxt = tmpTtxt.Substring(0, tmpTtxt.Length - 1).Trim();
                int intZoom;
                if (!Int32.TryParse(tmpTtxt, out intZoom))
                {
                    string ApplyMsg;
                    string Msg_Title = "Error";
                    string Msg_String = "This is not a integer !!";
                    if (CommonLib.Settings.curLanguage != null)
                    {
                        ApplyMsg = CommonLib.Settings.curLanguage.ApplyMessage("MsgTip_Error"); Msg_Title = (ApplyMsg == "" ? Msg_Title : ApplyMsg);
                        ApplyMsg = CommonLib.Settings.curLanguage.ApplyMessage("Msg_NotValue"); Msg_String = (ApplyMsg == "" ? Msg_String : ApplyMsg);
                    }
                    MessageBox.Show(Msg_String, Msg_Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    tmpTtxt = "100";
                    intZoom = 100;
                }
                if (intZoom < 50 || intZoom > 1000)
                {
                    string ApplyMsg;
                    string Msg_Title = "Error";
                    string Msg_String = "The Zoom Scale is out of range.";
                    if (CommonLib.Settings.curLanguage != null)
                    {
                        ApplyMsg = CommonLib.Settings.curLanguage.ApplyMessage("MsgTip_Error"); Msg_Title = (ApplyMsg == "" ? Msg_Title : ApplyMsg);
                        ApplyMsg = CommonLib.Settings.curLanguage.ApplyMessage("Msg_OutOfRange"); Msg_String = (ApplyMsg == "" ? Msg_String : ApplyMsg);
                    }
                    Msg_String += "(50 ~ 1000)";
                    MessageBox.Show(Msg_String, Msg_Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    if (Math.Abs(intZoom - 1000) > Math.Abs(intZoom - 50)) tmpTtxt = "50";
                    else tmpTtxt = "1000";
                }
                toolCbo_Zoom.Text = tmpTtxt + "%";
                toolCbo_Zoom.SelectionLength = 0;
                Zoom = float.Parse(tmpTtxt);
            }
        }
        private void CheckZoom(float new_scale)
        {
            try
            {
                splitContainer1.Refresh();
                clsFunction.Pan = new PointF(clsFunction.Pan.X / this.zoom_scale, clsFunction.Pan.Y / this.zoom_scale);
                if (this.pictureBox.Image != null)
                {
                    Size new_size = ResetPictureSize(new_scale, new Size(FramePW, FramePH), ref clsFunction.Pan);
                    Bitmap tmpBmp = new Bitmap(new_size.Width, new_size.Height);
                    this.pictureBox.Image = tmpBmp;
                    this.pictureBox.Invalidate();
                }
                if (Stage == 1 && pictureBox.Image != null)
                {
                    Rectangle srcRect = new Rectangle(new Point(0, 0), this.pictureBox.Image.Size);
                    Graphics g = Graphics.FromImage(this.pictureBox.Image);
                    g.SmoothingMode = SmoothingMode.HighQuality;
                    g.InterpolationMode = InterpolationMode.NearestNeighbor;
                    if (CBs != null && CBs.Blocks.Count > 0)
                    {
                        CBs.Zoom = new_scale;
                        g.DrawImage(CBs.GreyBmp,srcRect);
                    }
                    else
                    {
                        g.DrawImage((Bitmap)srcImage.Clone(), srcRect);
                    }
                    g.Dispose();
                }
                if (SBs != null) SBs.Zoom = new_scale;
                if (BCEditor != null) BCEditor.Zoom = new_scale;

            }
            catch (Exception) { }
        }

        private void btnHome_Click(object sender, EventArgs e)
        {
            try
            {
                if (EnterFrom == 2) SBs.GenEZDesignInfo(ref StitchPara, ref StitchPoints);
                else
                {
                    SBs.GenStitchSteps(ref StitchPoints);
                    SBs.GenStitchPara(ref StitchPara);
                }
                bool blnExistBlockPoints, blnExistOutlinePoints;
                blnExistBlockPoints = blnExistOutlinePoints = false;
                for (int i = 0; i < StitchPoints.StitchPoints_Block.Count; i++)
                {
                    if (StitchPoints.StitchPoints_Block[i].StitchPoints.Count > 0)
                    {
                        blnExistBlockPoints = true; break;
                    }
                    if (blnExistBlockPoints) break;
                }
                for (int i = 0; i < StitchPoints.StitchPoints_Outline.Count; i++)
                {
                    if (StitchPoints.StitchPoints_Outline[i].StitchPoints.Count > 0)
                    {
                        blnExistOutlinePoints = true; break;
                    }
                    if (blnExistOutlinePoints) break;
                }

                this.DialogResult = System.Windows.Forms.DialogResult.OK;
                this.Close();

            }
            catch (Exception EX_0) { throw new Exception(EX_0.Message, EX_0); }
        }
        private void mnuSave_Click(object sender, EventArgs e)
        {
            saveFileDialog1.Filter = "BMP files (*.bmp)|*.bmp|JPG files (*.jpg)|*.jpg";
            saveFileDialog1.FilterIndex = 1;
            saveFileDialog1.RestoreDirectory = true;
            if (saveFileDialog1.ShowDialog() == DialogResult.OK)
            {
                this.pictureBox.Image.Save(saveFileDialog1.FileName);
            }
        }
        private void funMenuStatebyChangeStage()
        {
            funInitWindows();
            funCloseWindows(new object(), new EventArgs());

            btnReturn.Visible = false;
            toolBtn_ZoomOriginal.Enabled = true;
            toolCbo_Zoom.Text = this.Zoom.ToString() + "%";
            toolCbo_Zoom.SelectionLength = 0;
            pnlCR.Visible = false;
            pnlBCTools.Visible = false;
            pnlParaTools.Visible = false;
            tsCPCloseCount.Visible = false;
            tsCPCloseCount.Text = "";
            tsCPClosedState.Visible = false;
            tsCPClosedState.Text = "";
            toolStripStatusLabel2.Visible = false;
            tsPixelColor.Text = "";
            tsPixelColor.Visible = false;
            if (splitContainer1.Panel2.Controls.Contains(ParaInfo))
            {
                ParaInfo.Close();
                splitContainer1.Panel2.Controls.Remove(ParaInfo);
            }

            if (Stage == 1)
            {
                pnlCR.Visible = true;
                pnlCR.BringToFront();
                toolStripStatusLabel2.Visible = true;
                tsPixelColor.Visible = true;
                ApplyMenuStage(btnColorBlock);
                splitContainer2.SplitterDistance = 80;
            }
            else if (Stage == 2)
            {
                btnCBSet.Enabled = true;
                tsCPCloseCount.Visible = true;
                tsCPClosedState.Visible = true;
                pnlBCTools.Visible = true;
                pnlBCTools.BringToFront();
                ApplyMenuStage(btnCurveFitting);
                splitContainer2.SplitterDistance = 80;
            }
            else if (Stage == 3)
            {
                btnStitchPara.Enabled = true;
                if (!btnStitchPara.Checked)
                {
                    mnuStitchPara_Click(new object(), new EventArgs());
                    InitParaSetting();
                }
                if (EnterFrom == 1) btnCBSet.Enabled = true;
                else if (EnterFrom == 2)
                {
                    btnRecover.Visible = false;
                    btnColorBlock.Enabled = false;
                    btnCurveFitting.Enabled = false;
                }
                pnlParaTools.Visible = true;
                ApplyMenuStage(btnStitchSet);
                splitContainer2.SplitterDistance = 128;
            }
            else if (Stage == 4)
            {
                if (SBs != null) SBs.UnSelectedAll(0);

                btnStitchPoints.Visible = false;
                btnUnderlay.Visible = false;

                if (EnterFrom == 1) btnCBSet.Enabled = true;
                btnSBSet.Enabled = true;
                btnReturn.Visible = true;
                if (!btnStitchPoints.Checked) btnStitchPoints_Click(new object(), new EventArgs());
                if (!btnUnderlay.Checked) btnUnderlay_Click(new object(), new EventArgs());
                ApplyMenuStage(btnStitchPath);
            }
            if (Stage >= 3) tsProgressBar.Visible = true;
            else tsProgressBar.Visible = false;
        }
        private void ApplyMenuStage(ToolStripButton MenuObject)
        {
            btnColorBlock.Checked = false;
            btnCurveFitting.Checked = false;
            btnStitchSet.Checked = false;
            btnStitchPath.Checked = false;
            MenuObject.Checked = true;
        }
        private void mnuColorBlock_Click(object sender, EventArgs e)
        {
            try
            {
                bool blnSkip = false;
                if (Stage > 1)
                {
                    if (Stage == 2)
                    {
                        if (MessageBox.Show("Bezier Curves Will Be Deleted!", "EZDesign", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) == DialogResult.No) blnSkip = true;
                    }
                    else if (Stage == 3)
                    {
                        if (MessageBox.Show("Bezier Curves And Stitch Parameter Will Be Deleted!", "EZDesign", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) == DialogResult.No) blnSkip = true;
                    }
                    else if (Stage == 4)
                    {
                        if (MessageBox.Show("Bezier Curves , Stitch Parameter And Stitches Will Be Deleted!", "EZDesign", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) == DialogResult.No) blnSkip = true;
                    }
                    if (blnSkip)
                    {
                        btnColorBlock.Checked = false;
                        return;
                    }
                }

                if (CBs != null) CBs.Dispose(); CBs = null;
                if (BCEditor != null) BCEditor.Dispose(); BCEditor = null;
                if (SBs != null) SBs.Dispose(); SBs = null;

                this.Stage = 1;
                clsFunction.Pan = new PointF(clsFunction.Pan_def.X, clsFunction.Pan_def.Y);
                funMenuStatebyChangeStage();
                pictureBox.Image = (Bitmap)srcImage.Clone();
                FramePW = pictureBox.Image.Width;
                FramePH = pictureBox.Image.Height;
                ZoomSizeOptimized(FramePW, FramePH);
            }
            catch (Exception EX_0) { throw new Exception(EX_0.Message, EX_0); }
        }
        private void mnuRecover_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("Restore original bitmap to restart?", "EZDesign", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
            {
                if (CBs != null) CBs.Dispose(); CBs = null;
                if (BCEditor != null) BCEditor.Dispose(); BCEditor = null;
                if (SBs != null) SBs.Dispose(); SBs = null;

                this.Stage = 1;
                clsFunction.Pan = new PointF(clsFunction.Pan_def.X, clsFunction.Pan_def.Y);
                funMenuStatebyChangeStage();
                pictureBox.Image = (Bitmap)srcImage.Clone();
                FramePW = pictureBox.Image.Width;
                FramePH = pictureBox.Image.Height;
                ZoomSizeOptimized(FramePW, FramePH);
            }
        }

        private void butColor1_Click(object sender, EventArgs e)
        {
            Button btn = (Button)Convert.ChangeType(sender, typeof(Button));
            int Idx = Array_button.IndexOf(btn);
            if (Idx < 0) return;

            CheckBox cb = Array_checkbox[Idx];

            Color addColor = pnlColorPicker.BackColor;
            if (addColor == Color.FromName("Control")) return;

            int BuildedNum = 1;
            for (int i = 0; i < ColorNum; i++)
            {
                Color ctlColor = Array_button[i].BackColor;
                if (i != Idx && ctlColor != Color.FromName("Control"))
                {
                    BuildedNum++;
                    if (ctlColor.R == addColor.R && ctlColor.G == addColor.G && ctlColor.B == addColor.B)
                    {
                        MessageBox.Show("Color Exist!", "EZDesign", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                }
            }

            btn.BackColor = addColor;
            btn.Text = "";

            cb.Checked = true;

            if (BuildedNum == ColorNum) ColorArrayControlExtend();
        }
        private void chkColor1_Click(object sender, EventArgs e)
        {
            CheckBox cb = (CheckBox)Convert.ChangeType(sender, typeof(CheckBox));
            int Idx = Array_checkbox.IndexOf(cb);
            if (Idx < 0) return;
            Button btn = Array_button[Idx];
            if (btn.Text == "x")
            {
                cb.Checked = false;
            }
        }

        private void ColorArrayControlExtend()
        {
            try
            {
                string oCheckObjName = "", oButtonObjName = "";
                Size oCheckObjSize = Size.Empty, oButtonObjSize = Size.Empty;
                Point oCheckObjP = Point.Empty, oButtonObjP = Point.Empty;

                GetColorControlInfo(ref oCheckObjName, ref oCheckObjSize, ref oCheckObjP, ref oButtonObjName, ref oButtonObjSize, ref oButtonObjP);

                int inc_v = 37;
                int CheckObj_X = oCheckObjP.X;
                int CheckObj_Y = oCheckObjP.Y + (inc_v * (ColorNum - 1));
                int ButtonObj_X = oButtonObjP.X;
                int ButtonObj_Y = oButtonObjP.Y + (inc_v * (ColorNum - 1));
                int ColorIndex = ColorNum;

                int ExtendColorNum = 3;

                ColorNum = ColorNum + ExtendColorNum;

                for (int j = 0; j < ExtendColorNum; j++)
                {
                    GenNewColorControl(oCheckObjName + (ColorIndex + 1).ToString(), oCheckObjSize, new Point(CheckObj_X, CheckObj_Y = CheckObj_Y + inc_v), oButtonObjName + (ColorIndex + 1).ToString(), oButtonObjSize, new Point(ButtonObj_X, ButtonObj_Y = ButtonObj_Y + inc_v));
                }

                int NewPanelH = ButtonObj_Y + 100;
                if (this.pnlCR.Height < NewPanelH)
                {
                    this.pnlCR.Dock = DockStyle.None;
                    Size TmpSize = this.pnlCR.Size;
                    TmpSize.Height = NewPanelH;
                    this.pnlCR.Size = TmpSize;
                }
            }
            catch { }
        }
        private void ColorArrayControlInit()
        {
            try
            {
                string oCheckObjName = "", oButtonObjName = "";
                Size oCheckObjSize = Size.Empty, oButtonObjSize = Size.Empty;
                Point oCheckObjP = Point.Empty, oButtonObjP = Point.Empty;
                GetColorControlInfo(ref oCheckObjName, ref oCheckObjSize, ref oCheckObjP, ref oButtonObjName, ref oButtonObjSize, ref oButtonObjP);
                //First Default
                btnColor1.Text = "x";
                btnColor1.BackColor = Color.FromName("Control");
                Array_button = new List<Button>();
                Array_button.Add(btnColor1);

                chkColor1.Checked = false;
                Array_checkbox = new List<CheckBox>();
                Array_checkbox.Add(chkColor1);

                int inc_v = 37;
                int CheckObj_X = oCheckObjP.X;
                int CheckObj_Y = oCheckObjP.Y;
                int ButtonObj_X = oButtonObjP.X;
                int ButtonObj_Y = oButtonObjP.Y;

                for (int i = 1; i < ColorNum; i++)
                {
                    GenNewColorControl(oCheckObjName + (i + 1).ToString(), oCheckObjSize, new Point(CheckObj_X, CheckObj_Y = CheckObj_Y + inc_v), oButtonObjName + (i + 1).ToString(), oButtonObjSize, new Point(ButtonObj_X, ButtonObj_Y = ButtonObj_Y + inc_v));
                }
                int NewPanelH = ButtonObj_Y + 100;
                if (this.pnlCR.Height < NewPanelH)
                    this.pnlCR.Height = NewPanelH;
            }
            catch
            {
            }
        }
        private void GenNewColorControl(string checkobj_name, Size checkobj_Size, Point checkobj_P, string btnobj_name, Size btnobj_Size, Point btnobj_P)
        {
            try
            {
                CheckBox umpCheckObj = new CheckBox();

                umpCheckObj.Name = checkobj_name;
                umpCheckObj.Size = checkobj_Size;
                umpCheckObj.Location = checkobj_P;
                umpCheckObj.Checked = false;
                umpCheckObj.Click += new EventHandler(this.chkColor1_Click);
                pnlCR.Controls.Add(umpCheckObj);
                Array_checkbox.Add(umpCheckObj);

                Button umpButtonObj = new Button();
                umpButtonObj.Name = btnobj_name;
                umpButtonObj.Size = btnobj_Size;
                umpButtonObj.Text = "x";
                umpButtonObj.BackColor = Color.FromName("Control");
                umpButtonObj.Location = btnobj_P;
                umpButtonObj.Click += new EventHandler(this.butColor1_Click);
                pnlCR.Controls.Add(umpButtonObj);
                Array_button.Add(umpButtonObj);
            }
            catch
            {
            }
        }
        private void GetColorControlInfo(ref string checkobj_name, ref Size checkobj_Size, ref Point checkobj_P, ref string btnobj_name, ref Size btnobj_Size, ref Point btnobj_P)
        {
            checkobj_name = chkColor1.Name;
            checkobj_name = checkobj_name.Substring(0, checkobj_name.Length - 1);
            checkobj_Size = chkColor1.Size;
            checkobj_P = chkColor1.Location;
            btnobj_name = btnColor1.Name;
            btnobj_name = btnobj_name.Substring(0, btnobj_name.Length - 1);
            btnobj_Size = btnColor1.Size;
            btnobj_P = btnColor1.Location;
        }

        private List<Color> GetPickedColors()
        {
            List<Color> Color_array = new List<Color>();
            for (int i = 0; i < ColorNum; i++)
            {
                if ((Array_checkbox[i].Checked == true) && (Array_button[i].BackColor != Color.FromName("Control")))
                    Color_array.Add(Array_button[i].BackColor);
            }
            return Color_array;
        }
        private void btnCR_Apply_Click(object sender, EventArgs e)
        {
            try
            {
                if (pictureBox.Image != null)
                {
                    CR = GetPickedColors();
                    if (!(CR.Count > 0))
                    {
                        MessageBox.Show("Please pick colors!", "EZDesign", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                    this.Cursor = Cursors.WaitCursor;

                    Zoom = 100F;

                    if (CBs != null) CBs.Dispose(); CBs = null;
                    CB_bmp.Clear();
                    GB_bmp.Clear();

                    CBs = new ColorBlocks((Bitmap)this.pictureBox.Image, CR, chkthinning.Checked);
                    if (CBs.Blocks.Count > 0)
                    {
                        for (int i = 0; i < CBs.Blocks.Count; i++)
                        {
                            CB_bmp.Add(CBs.Blocks[i].ColorBmp);
                            GB_bmp.Add(CBs.Blocks[i].GreyBmp);
                        }
                        this.pictureBox.Image = (Bitmap)CBs.GreyBmp.Clone();
                        FramePH = pictureBox.Image.Height;
                        FramePW = pictureBox.Image.Width;
                    }
                    else
                    {
                        this.Cursor = Cursors.Default;
                        MessageBox.Show("Color region extraction failed, please try other color and do again!", "EZDesign", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return;
                    }
                    pnlCR.Visible = false;
                    btnCBSet.Enabled = true;
                    if (!btnCBSet.Checked) mnuCBSet_Click(sender, e);
                    ZoomSizeOptimized(FramePW, FramePH);
                    this.Cursor = Cursors.Default;
                }
            }
            catch (Exception EX_0)
            {
                this.Cursor = Cursors.Default;
                throw new Exception(EX_0.Message, EX_0);
            }
        }

        private void mnuCurveFitting_Click(object sender, EventArgs e)
        {
            try
            {
                if (Stage == 2)
                {
                    funMenuStatebyChangeStage();
                    return;
                }
                bool blnSkip = false;
                if (pnlCR.Visible)
                {
                    MessageBox.Show("Please Finish Step 1 First!", "EZDesign", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    blnSkip = true;
                }
                if (Stage == 3)
                {
                    if (MessageBox.Show("Regions and outlines stitch parameter will be deleted!", "EZDesign", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) == DialogResult.No) blnSkip = true;
                }
                else if (Stage == 4)
                {
                    if (MessageBox.Show("Regions/outlines stitch parameter and stitches will be deleted!", "EZDesign", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) == DialogResult.No) blnSkip = true;
                }
                if (blnSkip)
                {
                    btnCurveFitting.Checked = false;
                    return;
                }

                if (Stage == 1)
                {
                    Zoom = 100F;
                    CBs.Vectorized();
                    bool blnExistError = false;
                    for (int i = 0; i < CBs.Blocks.Count; i++)
                    {
                        if (!(CBs.Blocks[i].CPs.Count > 0))
                        {
                            blnExistError = true;
                            break;
                        }
                    }
                    if (CBs.Blocks.Count <= 0 || blnExistError)
                    {
                        MessageBox.Show("Contour convert to bezier curves failed, please try other color and do again!", "EZDesign", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        btnCurveFitting.Checked = false;
                        mnuColorBlock_Click(sender, e);
                        return;
                    }
                    if (BCEditor != null) BCEditor.Dispose();
                    BCEditor = null;
                }

                if (BCEditor == null) BCEditor = new BezierEditor(this, this.pictureBox, srcImage, CBs);
                else BCEditor.StartEvents();

                Stage = 2;
                funMenuStatebyChangeStage();
                ShowBeziersStateInfo();

                if (CBs != null) { CBs.Dispose(); CBs = null; }
                if (SBs != null) { SBs.Dispose(); SBs = null; }
                ChangeActiveBCTools();

                Size new_size = new Size(500, 500);
                if (BCEditor != null && BCEditor.CPsF.Count > 0)
                {
                    GraphicsPath path = new GraphicsPath();
                    for (int i = 0; i < BCEditor.CPsF.Count; i++) path.AddPolygon(BCEditor.CPsF[i].ToArray());
                    new_size = ResetPictureSize(path.GetBounds());
                }

                pictureBox.Image = new Bitmap(new_size.Width, new_size.Height);
                FramePH = pictureBox.Image.Height;
                FramePW = pictureBox.Image.Width;
                ZoomSizeOptimized(FramePW, FramePH);
            }
            catch (Exception EX_0)
            {
                if (blnLog)
                {
                    funExportLogData(CBs, "Stage2 Initial!!" + "\r\n" + EX_0.Message);
                    MessageBox.Show("ERROR!", "EZDesign", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }
        internal void ChangeActiveCPTools(int X, int Y)
        {
            try
            {
                if (BCEditor != null)
                {
                    tsADD.Enabled = BCEditor.CPAddEnabled;
                    tsDelete.Enabled = BCEditor.CPDelEnabled;
                    tsSplit.Enabled = BCEditor.SplitEnabled;
                    tsClosed.Enabled = BCEditor.ClosedEnabled;
                    tsConnect.Enabled = BCEditor.ConnectEnabled;
                    tsDisconnect.Enabled = BCEditor.DisconnectEnabled;
                    tsToSmooth.Enabled = BCEditor.ToSmoothEnabled;
                    tsToStraight.Enabled = BCEditor.ToStraightEnabled;
                    if (BCEditor.BCMoveEnalbed)
                    {
                        tsMove.Visible = true;
                        tsMove.Enabled = BCEditor.BCMoveEnalbed;
                    }
                    else  tsMove.Visible = false;

                    Point modPoint = pictureBox.PointToScreen(new Point(X, Y));
                    pictureBox.ContextMenuStrip = this.tsCPAction;
                    this.tsCPAction.Show(modPoint.X, modPoint.Y);
                }
            }
            catch { }
        }
        internal void ChangeActiveBCTools()
        {
            try
            {
                if (BCEditor != null)
                {
                    btnBCAdd.Enabled = BCEditor.BCAddEnabled;
                    btnBCRemoved.Enabled = BCEditor.BCRemovedEnabled;
                    btnBCClose.Enabled = BCEditor.ClosedEnabled;
                    btnBCDisconnect.Enabled = BCEditor.DisconnectEnabled;
                    btnBCConnect.Enabled = BCEditor.ConnectEnabled;
                    btnBCMerge.Enabled = BCEditor.BCMergeEnabled;
                    if (BCEditor.BCMoveEnalbed)
                    {
                        tsMove.Visible = true;
                        tsMove.Enabled = BCEditor.BCMoveEnalbed;
                    }
                    else tsMove.Visible = false;

                    ShowBeziersStateInfo();
                }
            }
            catch { }
        }
        private void funCountEdgeCloseState(ref int intClose, ref int intOpen)
        {
            try
            {
                if (BCEditor != null && BCEditor.CP_closestate.Count > 0)
                {
                    for (int i = 0; i < BCEditor.CP_closestate.Count; i++)
                    {
                        if (BCEditor.CP_closestate[i]) intClose = intClose + 1;
                        else intOpen = intOpen + 1;
                    }
                }
            }
            catch (Exception ex) { throw new Exception("funCountEdgeCloseState:" + ex.Message); }
        }
        internal void ShowBeziersStateInfo()
        {
            if (Stage != 2 || BCEditor == null)
                return;

            try
            {
                int intClosedNum = 0, intOpenNum = 0;
                funCountEdgeCloseState(ref intClosedNum, ref intOpenNum);
                tsCPCloseCount.Text = "  TOTAL : " + intOpenNum + " [O] / " + intClosedNum + " [C]";

                tsCPClosedState.Text = "";
                if (BCEditor.Selector.Exist())
                {
                    intClosedNum = intOpenNum = 0;
                    int sel = BCEditor.Selector.SelectedObj.Count;
                    for (int i = 0; i < sel; i++)
                    {
                        if (BCEditor.Selector.SelectedObj[i].CP_closestate) intClosedNum++;
                        else intOpenNum++;
                    }
                    if (intClosedNum == sel)
                    {
                        tsCPClosedState.BackColor = Color.LightGreen;
                        tsCPClosedState.Text = "  ( " + intClosedNum + " [C] )";
                    }
                    else if (intOpenNum == sel)
                    {
                        tsCPClosedState.BackColor = Color.Pink;

                        tsCPClosedState.Text = "  ( " + intOpenNum + " [O] )";
                    }
                    else
                    {
                        tsCPClosedState.BackColor = Color.DarkGoldenrod;
                        tsCPClosedState.Text = "  ( " + intOpenNum + " [O] / " + intClosedNum + " [C] )";
                    }
                }
            }
            catch (Exception ex) { throw new Exception("ShowBeziersStateInfo:" + ex.Message); }
        }
        private void tsMove_Click(object sender, EventArgs e)
        {
            BCEditor.BCMoveStart = true;
        }
        private void tsADD_Click(object sender, System.EventArgs e)
        {
            try
            {
                BCEditor.InsertCP();
            }
            catch (Exception ex) { throw new Exception(ex.Message, ex); }
        }
        private void tsDelete_Click(object sender, System.EventArgs e)
        {
            try
            {
                if (MessageBox.Show("Remove Point?", "EZDesign", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                {
                    string Msg = "";
                    if (!BCEditor.DeleteCP(ref Msg)) MessageBox.Show(Msg, "EZDesign", MessageBoxButtons.OK, MessageBoxIcon.Information);

                }
            }
            catch (Exception ex) { throw new Exception(ex.Message, ex); }
        }
        private void tsSplit_Click(object sender, System.EventArgs e)
        {
            try
            {
                BCEditor.BCSplit();
            }
            catch (Exception ex) { throw new Exception(ex.Message, ex); }
        }
        private void tsClosed_Click(object sender, System.EventArgs e)
        {
            try
            {
                string Msg;
                BCEditor.BCClosed(out Msg);
            }
            catch (Exception ex) { throw new Exception(ex.Message, ex); }
        }

        private void tsConnect_Click(object sender, System.EventArgs e)
        {
            try
            {
                string Msg = "";
                BCEditor.BCConnect(out Msg);
            }
            catch (Exception ex) { throw new Exception(ex.Message, ex); }
        }
        private void tsDisconnect_Click(object sender, System.EventArgs e)
        {
            try
            {
                BCEditor.BCDisconnect();
            }
            catch (Exception ex) { throw new Exception(ex.Message, ex); }
        }
        private void tsToStraight_Click(object sender, System.EventArgs e)
        {
            try
            {
                BCEditor.BCToStraight();
            }
            catch (Exception ex) { throw new Exception(ex.Message, ex); }
        }
        private void tsToSmooth_Click(object sender, System.EventArgs e)
        {
            try
            {
                BCEditor.BCToCurve();
            }
            catch (Exception ex) { throw new Exception(ex.Message, ex); }
        }

        private void btnBCAdd_Click(object sender, EventArgs e)
        {
            try
            {
                BCEditor.BCAdd();
                ChangeActiveBCTools();
            }
            catch (Exception ex) { throw new Exception(ex.Message, ex); }
        }
        private void btnBCRemoved_Click(object sender, EventArgs e)
        {
            try
            {
                if (MessageBox.Show("Remove Outline?", "EZDesign", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                {
                    BCEditor.BCRemoved();
                    ChangeActiveBCTools();
                }
            }
            catch (Exception ex) { throw new Exception(ex.Message, ex); }
        }
        private void btnBCConnect_Click(object sender, EventArgs e)
        {
            try
            {
                string Msg;
                if (BCEditor.BCConnect(out Msg)) ChangeActiveBCTools();
                else MessageBox.Show(Msg, "EZDesign", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (Exception ex) { throw new Exception(ex.Message, ex); }
        }
        private void btnBCDisconnect_Click(object sender, EventArgs e)
        {
            try
            {
                BCEditor.BCDisconnect();
                ChangeActiveBCTools();
            }
            catch (Exception ex) { throw new Exception(ex.Message, ex); }
        }
        private void btnBCClose_Click(object sender, EventArgs e)
        {
            try
            {
                string Msg;
                BCEditor.BCClosed(out Msg);
                ChangeActiveBCTools();
            }
            catch (Exception ex) { throw new Exception(ex.Message, ex); }
        }
        private void btnBCMerge_Click(object sender, EventArgs e)
        {
            try
            {
                BCEditor.BCMerge();
                ChangeActiveBCTools();
            }
            catch (Exception ex) { throw new Exception(ex.Message, ex); }
        }
        private void btnOrgEdge_Click(object sender, EventArgs e)
        {
            try
            {
                BCEditor.ShowOrgOutline = !BCEditor.ShowOrgOutline;
                pictureBox.Invalidate();
            }
            catch (Exception ex) { throw new Exception(ex.Message, ex); }
        }

        private void mnuStitchSet_Click(object sender, EventArgs e)
        {
            try
            {
                if (Stage == 3)
                {
                    funMenuStatebyChangeStage();
                    return;
                }
                bool blnSkip = false;
                if (Stage != 2 && Stage != 4)
                {
                    if (EnterFrom == 1) MessageBox.Show("Please Finish Step1,Step 2 First!", "EZDesign", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    blnSkip = true;
                }
                if (blnSkip)
                {
                    btnStitchSet.Checked = false;
                    return;
                }

                Zoom = 100F;

                int org_Stage = Stage;
                if (org_Stage == 2 && BCEditor != null)
                {
                    BCEditor.StopEvents();
                    if (SBs != null) SBs.Dispose();
                    SBs = null;
                }
                if (BCEditor != null)
                {
                    if (SBs == null) SBs = new StitchUnit(BCEditor.CPs, BCEditor.connect, this, this.pictureBox);
                }

                Stage = 3;
                SBs.Stage = 3;
                funMenuStatebyChangeStage();

                if (org_Stage != 4)
                {
                    btnOLSelect.BackColor = Color.Empty;
                    btnOLSelectAll.BackColor = Color.Empty;
                    btnOLClear.BackColor = Color.Empty;
                    btnOLClearAll.BackColor = Color.Empty;
                    btnOLStartEndPointSet.BackColor = Color.Empty;
                    btnRegionSelect.BackColor = Color.Empty;
                    btnRegionSelectAll.BackColor = Color.Empty;
                    btnRegionClear.BackColor = Color.Empty;
                    btnRegionClearAll.BackColor = Color.Empty;
                    btnRegionCenterSet.BackColor = Color.Empty;
                    btnRegionStartEndPointSet.BackColor = Color.Empty;
                }


                Size new_size = new Size(500, 500);
                if (SBs != null && SBs.CPsF.Count > 0)
                {
                    GraphicsPath path = new GraphicsPath();
                    for (int i = 0; i < SBs.CPsF.Count; i++) path.AddPolygon(SBs.CPsF[i].ToArray());
                    new_size = ResetPictureSize(path.GetBounds());
                }

                this.pictureBox.Image = new Bitmap(new_size.Width, new_size.Height);
                FramePH = pictureBox.Image.Height;
                FramePW = pictureBox.Image.Width;

                ZoomSizeOptimized(FramePW, FramePH);

                SBs.Refresh();
            }
            catch (Exception EX_0) { throw new Exception(EX_0.Message, EX_0); }
        }
        private void ZoomSizeOptimized(int W, int H)
        {
            try
            {
                Size p = splitContainer1.Panel1.ClientSize;
                float xScale = Convert.ToSingle(W) / Convert.ToSingle(p.Width - SystemInformation.VerticalScrollBarWidth);
                float yScale = Convert.ToSingle(H) / Convert.ToSingle(p.Height - SystemInformation.HorizontalScrollBarHeight);
                if (xScale > 1.00 || yScale > 1.00)
                {
                    string intZoom = "";
                    if (xScale >= yScale) intZoom = ((1.0F / xScale) * 100.0F).ToString("00");
                    else intZoom = ((1.0F / yScale) * 100.0F).ToString("00");
                    toolCbo_Zoom.Text = intZoom + "%";
                    toolCbo_Zoom.SelectionLength = 0;
                    Zoom = float.Parse(intZoom.ToString());
                }
            }
            catch { }
        }
        private void InitParaSetting()
        {
            if (SBs != null) SBs.UnSelectedAll(0);
            if (ParaInfo != null)
            {
                ParaInfo.InitBlockParaInfo();
                ParaInfo.InitOutlineParaInfo();
            }

        }
        private void ShowBlockParaInfo(object sender, ShowBlockParaInfoEventArgs e)
        {
            try
            {
                ParaInfo.ShowParaInfo(e.BlockParaInfo, e.ShowBlockInfo, e.ShowCenterPoint);
            }
            catch (Exception ex) { throw new Exception(ex.Message, ex); }
        }
        private void ShowOutlineParaInfo(object sender, ShowOutlineParaInfoEventArgs e)
        {
            try
            {
                ParaInfo.ShowParaInfo(e.OutlineParaInfo, e.ShowOutlineInfo);
            }
            catch (Exception ex) { throw new Exception(ex.Message, ex); }
        }
        private void UnShowParaInfo(object sender, EventArgs e)
        {
            try
            {
                ParaInfo.DisableParaSettingMode();
            }
            catch (Exception ex) { throw new Exception(ex.Message, ex); }
        }
        private void SetBlockHoleFill(object sender, CommonLib.BlockHoleFillEventArgs e)
        {
            try
            {
            }
            catch (Exception ex) { throw new Exception(ex.Message, ex); }
        }
        private void SetParaInfo(object sener, CommonLib.ParaInfoEventArgs e)
        {
            string Msg = "";
            if (e != null)
            {
                Msg = SBs.SetBlockStitchParameter(e.BlockParaInfo);
                Msg = (Msg != "" ? Msg + "\r\n" : "") + SBs.SetOutlineStitchParameter(e.OutlineParaInfo);
                if (Msg != "") MessageBox.Show(Msg, "Information", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

        }

        private void btnRegionSelect_MouseClick(object sender, MouseEventArgs e)
        {
            ChangeActiveParaTool(1, ToolSelectOptionType.Region_Select, ToolActionOptionType.NONE);
        }
        private void btnRegionSelectAll_MouseClick(object sender, MouseEventArgs e)
        {
            ChangeActiveParaTool(1, ToolSelectOptionType.Region_Select, ToolActionOptionType.Region_SelectAll);
        }
        private void btnRegionClear_MouseClick(object sender, MouseEventArgs e)
        {
            ChangeActiveParaTool(1, selTool, ToolActionOptionType.Region_Clear);
        }
        private void btnRegionClearAll_MouseClick(object sender, MouseEventArgs e)
        {
            ChangeActiveParaTool(1, ToolSelectOptionType.Region_Select, ToolActionOptionType.Region_ClearAll);
        }
        private void btnRegionCenterSet_MouseClick(object sender, MouseEventArgs e)
        {
            ChangeActiveParaTool(1, ToolSelectOptionType.Region_Select, ToolActionOptionType.Region_SetCenterPoint);
        }
        private void btnRegionStartEndPointSet_MouseClick(object sender, MouseEventArgs e)
        {
            ChangeActiveParaTool(1, ToolSelectOptionType.Region_Select, ToolActionOptionType.Region_SetStartEndPoint);
        }

        private void btnOLSelect_MouseClick(object sender, MouseEventArgs e)
        {
            ChangeActiveParaTool(2, ToolSelectOptionType.Outline_Select, ToolActionOptionType.NONE);
        }
        private void btnOLLinkSelect_MouseClick(object sender, MouseEventArgs e)
        {
            ChangeActiveParaTool(2, ToolSelectOptionType.Outline_SelectLink, ToolActionOptionType.NONE);
        }
        private void btnOLSelectAll_MouseClick(object sender, MouseEventArgs e)
        {
            ChangeActiveParaTool(2, ToolSelectOptionType.Outline_Select, ToolActionOptionType.Outline_SelectAll);
        }
        private void btnOLSelectRegion_MouseClick(object sender, MouseEventArgs e)
        {
            ChangeActiveParaTool(2, ToolSelectOptionType.Outline_SelectRegionBoundary, ToolActionOptionType.NONE);
        }
        private void btnOLSelectFreeLink_MouseClick(object sender, MouseEventArgs e)
        {
            ChangeActiveParaTool(2, ToolSelectOptionType.Outline_SelectSeriesConnection, ToolActionOptionType.NONE);
        }
        private void btnOLClear_MouseClick(object sender, MouseEventArgs e)
        {
            ChangeActiveParaTool(2, selTool, ToolActionOptionType.Outline_Clear);
        }
        private void btnOLClearAll_MouseClick(object sender, MouseEventArgs e)
        {
            ChangeActiveParaTool(2, ToolSelectOptionType.Outline_Select, ToolActionOptionType.Outline_ClearAll);
        }
        private void btnOLStartEndPointSet_MouseClick(object sender, MouseEventArgs e)
        {
            ChangeActiveParaTool(2, ToolSelectOptionType.Outline_Select, ToolActionOptionType.Outline_SetStartEndPoint);
        }
        private void ChangeActiveParaTool(int roletype, ToolSelectOptionType activeSelTool, ToolActionOptionType activeActionTool)
        {
            if (RoleType != roletype ||
               (selTool != ToolSelectOptionType.NONE && activeActionTool != ToolActionOptionType.Region_Clear && activeActionTool != ToolActionOptionType.Outline_Clear && (selTool != activeSelTool || actionTool != activeActionTool || activeActionTool == ToolActionOptionType.Outline_SetStartEndPoint || activeActionTool == ToolActionOptionType.Region_SetCenterPoint || activeActionTool == ToolActionOptionType.Region_SetStartEndPoint)))
            {
                InitParaSetting();
            }
            btnOLSelect.BackColor = Color.Empty;
            btnOLSelectAll.BackColor = Color.Empty;
            if (actionTool != activeActionTool || activeActionTool != ToolActionOptionType.Outline_Clear) btnOLClear.BackColor = Color.Empty;
            btnOLClearAll.BackColor = Color.Empty;
            btnOLStartEndPointSet.BackColor = Color.Empty;

            btnRegionSelect.BackColor = Color.Empty;
            btnRegionSelectAll.BackColor = Color.Empty;
            if (actionTool != activeActionTool || activeActionTool != ToolActionOptionType.Region_Clear) btnRegionClear.BackColor = Color.Empty;
            btnRegionClearAll.BackColor = Color.Empty;
            btnRegionCenterSet.BackColor = Color.Empty;
            btnRegionStartEndPointSet.BackColor = Color.Empty;


            RoleType = roletype;
            selTool = activeSelTool;
            actionTool = activeActionTool;
            SBs.ParaRoleType = RoleType;
            Array TmpAry = Enum.GetValues(typeof(ToolActionOptionType));
            int Idx = Array.IndexOf(TmpAry, actionTool);
            SBs.ParaActionTool = Idx;
            TmpAry = Enum.GetValues(typeof(ToolSelectOptionType));
            Idx = Array.IndexOf(TmpAry, selTool);
            SBs.ParaSelectTool = Idx;
            switch (actionTool)
            {
                case ToolActionOptionType.Outline_SetStartEndPoint:
                    btnOLStartEndPointSet.BackColor = Color.Yellow;
                    break;
                case ToolActionOptionType.Outline_Clear:
                    btnOLClear.BackColor = Color.Yellow;
                    break;
                case ToolActionOptionType.Region_SetCenterPoint:
                    btnRegionCenterSet.BackColor = Color.Yellow;
                    break;
                case ToolActionOptionType.Region_SetStartEndPoint:
                    btnRegionStartEndPointSet.BackColor = Color.Yellow;
                    break;
                case ToolActionOptionType.Region_Clear:
                    btnRegionClear.BackColor = Color.Yellow;
                    break;
                default:
                    switch (selTool)
                    {
                        case ToolSelectOptionType.Outline_Select:
                            btnOLSelect.BackColor = Color.Yellow;
                            break;
                        case ToolSelectOptionType.Region_Select:
                            btnRegionSelect.BackColor = Color.Yellow;
                            break;
                    }
                    break;
            }

        }
        private void btnStitchPath_Click(object sender, EventArgs e)
        {
            try
            {
                if (Stage == 4)
                {
                    funMenuStatebyChangeStage();
                    return;
                }

                bool blnSkip = false;
                if (Stage != 3)
                {
                    if (EnterFrom == 1) MessageBox.Show("Please Finish Step1~3 First!", "EZDesign", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    blnSkip = true;
                }
                if (blnSkip)
                {
                    btnStitchPath.Checked = false;
                    return;
                }

                bool blnExistStitch = false;
                List<StitchUnit.OutlinePara> ApplyOutline = SBs.GetApplyOutlinePara();
                for (int i = 0; i < ApplyOutline.Count && !blnExistStitch; i++)
                {
                    if (ApplyOutline[i].StitchPara.LineStitchType != CommonLib.ZH_StitchGlobal.LineStitchOptionType.NONE) blnExistStitch = true;
                }
                List<StitchUnit.BlockPara> ApplyBlock = SBs.GetApplyBlockPara();
                for (int i = 0; i < ApplyBlock.Count && !blnExistStitch; i++)
                {
                    if (ApplyBlock[i].StitchPara.BlockStitchType != CommonLib.ZH_StitchGlobal.BlockStitchOptionType.NONE) blnExistStitch = true;
                }
                if (!blnExistStitch)
                {
                    btnStitchPath.Checked = false;
                    string ApplyMsg;
                    string Msg_Title = "Information";
                    string Msg_String = "No stitch method apply !";
                    if (CommonLib.Settings.curLanguage != null)
                    {
                        ApplyMsg = CommonLib.Settings.curLanguage.ApplyMessage("MsgTip_Information"); Msg_Title = (ApplyMsg == "" ? Msg_Title : ApplyMsg);
                        ApplyMsg = CommonLib.Settings.curLanguage.ApplyMessage("Msg_NoStitchToApply"); Msg_String = (ApplyMsg == "" ? Msg_String : ApplyMsg);
                    }
                    MessageBox.Show(Msg_String, Msg_Title, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                this.Cursor = Cursors.WaitCursor;

                Stage = 4;
                funMenuStatebyChangeStage();

                Application.DoEvents();
                string ErrorMsg = "";
                tsProgressBar.Value = 0;

                ErrorMsg = SBs.GenStitches(ref tsProgressBar);

                pictureBox.Invalidate();

                SBs.Stage = 4;

                this.Cursor = Cursors.Default;

                bool blnExistStitchBlock, blnExistStitchLine;
                blnExistStitchBlock = blnExistStitchLine = false;
                for (int i = 0; i < SBs.Blocks.Count; i++)
                {
                    if (SBs.Blocks[i].StitchType != CommonLib.ZH_StitchGlobal.BlockStitchOptionType.NONE && SBs.Blocks[i].StitchType != CommonLib.ZH_StitchGlobal.BlockStitchOptionType.ExcludeAllRegion)
                    {
                        blnExistStitchBlock = true;
                        break;
                    }
                }
                for (int i = 0; i < SBs.OutLines.Count; i++)
                {
                    OutlineStitch OUT = SBs.OutLines[i];
                    if (OUT.StitchType != CommonLib.ZH_StitchGlobal.LineStitchOptionType.NONE && OUT.StitchType != CommonLib.ZH_StitchGlobal.LineStitchOptionType.UnSelected)
                    {
                        blnExistStitchLine = true;
                        break;
                    }
                }
                if (!blnExistStitchBlock && !blnExistStitchLine)
                {
                    string ApplyMsg;
                    string Msg_Title = "Information";
                    string Msg_String = "No stitch point be generated !";
                    if (CommonLib.Settings.curLanguage != null)
                    {
                        ApplyMsg = CommonLib.Settings.curLanguage.ApplyMessage("MsgTip_Information"); Msg_Title = (ApplyMsg == "" ? Msg_Title : ApplyMsg);
                        ApplyMsg = CommonLib.Settings.curLanguage.ApplyMessage("Msg_NoStitchGenerated"); Msg_String = (ApplyMsg == "" ? Msg_String : ApplyMsg);
                    }
                    MessageBox.Show(Msg_String, Msg_Title, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    ZoomSizeOptimized(FramePW, FramePH);

                }
                tsProgressBar.Value = 0;
                tsProgressBar.Visible = false;
                if (ErrorMsg != "") throw new Exception(ErrorMsg);
            }
            catch (Exception EX_0)
            {
                this.Cursor = Cursors.Default;
                tsProgressBar.Value = 0;

                if (blnLog)
                {
                    funExportLogData(SBs, "Stage4!!" + "\r\n" + EX_0.Message);
                }
                MessageBox.Show(EX_0.Message, "EZDesign", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        private void btnStitchPoints_Click(object sender, EventArgs e)
        {
            btnStitchPoints.Checked = (btnStitchPoints.Checked == false);
            if (SBs != null) SBs.ShowStitchPoints = btnStitchPoints.Checked;
        }
        private void btnUnderlay_Click(object sender, EventArgs e)
        {
            btnUnderlay.Checked = (btnUnderlay.Checked == false);
            if (SBs != null) SBs.ShowUnderlayPoints = btnUnderlay.Checked;
        }
        private void mnuCorner_Click(object sender, EventArgs e)
        {
        }
        private void mnuCutLine_Click(object sender, EventArgs e)
        {
        }
        private void mnuBlockSet_Click(object sender, EventArgs e)
        {
        }
        private void btnCrossPoints_Click(object sender, EventArgs e)
        {

        }
        private void btnZLineOffset_I_Click(object sender, EventArgs e)
        {

        }
        private void btnZLineOffset_II_Click(object sender, EventArgs e)
        {

        }

        private void mnuWBlockSet_Click(object sender, EventArgs e)
        {
        }
        private void mnuCrossStitchSteps_Click(object sender, EventArgs e)
        {
        }
        private void cboSBIdx_SelectedIndexChanged(object sender, EventArgs e)
        {
        }
        private void cboBlockNo_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
            }
            catch (Exception ex) { throw new Exception(ex.Message, ex); }
        }
        private void cboCSSteps_SelectedIndexChanged(object sender, EventArgs e)
        {
        }
        private void cboCSSteps_KeyPress(object sender, KeyPressEventArgs e)
        {
        }
        private void cboCSBlocks_SelectedIndexChanged(object sender, EventArgs e)
        {
        }
        private void mnuCBSet_Click(object sender, EventArgs e)
        {
            btnCBSet.Checked = (btnCBSet.Checked == false);
            picBlock1.Image = null;
            picBlock2.Image = null;
            picBlock3.Image = null;
            picBlock4.Image = null;
            picBlock5.Image = null;
            picBlock6.Image = null;
            picBlock1.BorderStyle = BorderStyle.None;
            picBlock2.BorderStyle = BorderStyle.None;
            picBlock3.BorderStyle = BorderStyle.None;
            picBlock4.BorderStyle = BorderStyle.None;
            picBlock5.BorderStyle = BorderStyle.None;
            picBlock6.BorderStyle = BorderStyle.None;
            CollapsedPanel(true, splitContainer1);
            pnlColorBlock.Visible = false;
            if (btnCBSet.Checked)
            {
                CollapsedPanel(false, splitContainer1);
                pnlColorBlock.Visible = true;
                pnlColorBlock.BringToFront();

                for (int i = 0; i < CB_bmp.Count; i++)
                {
                    switch (i)
                    {
                        case 0:
                            picBlock1.Image = CB_bmp[i];
                            picBlock1.BorderStyle = BorderStyle.FixedSingle;
                            break;
                        case 1:
                            picBlock2.Image = CB_bmp[i];
                            picBlock2.BorderStyle = BorderStyle.FixedSingle;
                            break;
                        case 2:
                            picBlock3.Image = CB_bmp[i];
                            picBlock3.BorderStyle = BorderStyle.FixedSingle;
                            break;
                        case 3:
                            picBlock4.Image = CB_bmp[i];
                            picBlock4.BorderStyle = BorderStyle.FixedSingle;
                            break;
                        case 4:
                            picBlock5.Image = CB_bmp[i];
                            picBlock5.BorderStyle = BorderStyle.FixedSingle;
                            break;
                        case 5:
                            picBlock6.Image = CB_bmp[i];
                            picBlock6.BorderStyle = BorderStyle.FixedSingle;
                            break;
                    }
                }
            }
        }
        private void mnuStitchPara_Click(object sender, EventArgs e)
        {
            btnStitchPara.Checked = (btnStitchPara.Checked == false);
            if (btnStitchPara.Checked) ShowParaSettingForm();
            else
            {
                CollapsedPanel(true, splitContainer1);
                ParaInfo.Hide();
            }
        }
        private void ShowParaSettingForm()
        {
            try
            {
                if (!splitContainer1.Panel2.Controls.Contains(ParaInfo))
                {

                    ParaInfo = new frmParaSetting();
                    ParaInfo.Dock = System.Windows.Forms.DockStyle.Fill;
                    ParaInfo.TopLevel = false;
                    ParaInfo.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
                    ParaInfo.AutoScroll = true;
                    splitContainer1.Panel2.Controls.Add(ParaInfo);
                    ParaInfo.BringToFront();
                    ParaInfo.FormClosing += new FormClosingEventHandler(ParaInfo_Closing);
                    ParaInfo.SizeChanged += new EventHandler(ParaInfo_SizeChanged);
                    ParaInfo.ParaInfoRefresh += new frmParaSetting.ParaInfoRefreshEventHandler(InitParaSetting);
                    ParaInfo.SetParaInfo += new frmParaSetting.ParaInfoEventHandler(SetParaInfo);
                    if (SBs != null)
                    {
                        SBs.ShowBlockParaInfo += new StitchUnit.BlockParaInfoEventHandler(ShowBlockParaInfo);
                        SBs.ShowOutlineParaInfo += new StitchUnit.OutlineParaInfoEventHandler(ShowOutlineParaInfo);
                        SBs.UnShowParaInfo += new EventHandler(UnShowParaInfo);
                    }

                }
                ParaInfo.Show();
                CollapsedPanel(false, splitContainer1);
            }
            catch (Exception ex) { throw new Exception(ex.Message, ex); }
        }
        private void mnuSBSet_Click(object sender, EventArgs e)
        {
            try
            {
                btnSBSet.Checked = (btnSBSet.Checked == false);
                picBlock1.Image = null;
                picBlock2.Image = null;
                picBlock3.Image = null;
                picBlock4.Image = null;
                picBlock5.Image = null;
                picBlock6.Image = null;
                picBlock1.BorderStyle = BorderStyle.None;
                picBlock2.BorderStyle = BorderStyle.None;
                picBlock3.BorderStyle = BorderStyle.None;
                picBlock4.BorderStyle = BorderStyle.None;
                picBlock5.BorderStyle = BorderStyle.None;
                picBlock6.BorderStyle = BorderStyle.None;
                CollapsedPanel(true, splitContainer1);
                pnlColorBlock.Visible = false;
                if (btnSBSet.Checked)
                {
                    funStitchSet_GenStitchBlockBmp();
                    CollapsedPanel(false, splitContainer1);
                    pnlColorBlock.Visible = true;
                    pnlColorBlock.BringToFront();

                    for (int i = 0; i < SB_bmp.Count; i++)
                    {
                        switch (i)
                        {
                            case 0:
                                picBlock1.Image = SB_bmp[i];
                                picBlock1.BorderStyle = BorderStyle.FixedSingle;
                                break;
                            case 1:
                                picBlock2.Image = SB_bmp[i];
                                picBlock2.BorderStyle = BorderStyle.FixedSingle;
                                break;
                            case 2:
                                picBlock3.Image = SB_bmp[i];
                                picBlock3.BorderStyle = BorderStyle.FixedSingle;
                                break;
                            case 3:
                                picBlock4.Image = SB_bmp[i];
                                picBlock4.BorderStyle = BorderStyle.FixedSingle;
                                break;
                            case 4:
                                picBlock5.Image = SB_bmp[i];
                                picBlock5.BorderStyle = BorderStyle.FixedSingle;
                                break;
                            case 5:
                                picBlock6.Image = SB_bmp[i];
                                picBlock6.BorderStyle = BorderStyle.FixedSingle;
                                break;
                        }
                    }
                }
            }
            catch (Exception ex) { throw new Exception(ex.Message, ex); }
        }
        private void funStitchSet_GenStitchBlockBmp()
        {
            try
            {
                SB_bmp.Clear();
                int i, j;
                Pen P;
                Bitmap BKBmp;
                Graphics BKGraphics;
                P = new Pen(Color.Black, 1);
                BKBmp = new Bitmap(FramePW, FramePH);
                BKGraphics = Graphics.FromImage(BKBmp);
                GraphicsPath BKPath = new GraphicsPath();
                for (i = 0; i < SBs.Blocks.Count; i++)
                {
                    if (SBs.Blocks[i].StitchType != CommonLib.ZH_StitchGlobal.BlockStitchOptionType.NONE && SBs.Blocks[i].StitchType != CommonLib.ZH_StitchGlobal.BlockStitchOptionType.ExcludeAllRegion)
                    {
                        BKBmp = new Bitmap(FramePW, FramePH);
                        BKGraphics = Graphics.FromImage(BKBmp);
                        BKGraphics.SmoothingMode = SmoothingMode.HighQuality;
                        BKPath = new GraphicsPath();
                        for (j = 0; j < SBs.Blocks[i].CPs.Count; j++)
                        {
                            List<PointF> CP = SBs.Blocks[i].CPs[j];

                            if (CP.Count > 0)
                            {
                                if ((CP[0].X == CP[CP.Count - 1].X) && (CP[0].Y == CP[CP.Count - 1].Y))
                                {
                                    BKPath.AddBeziers(CP.ToArray());
                                    BKPath.CloseFigure();
                                }
                                else BKPath.AddBeziers(CP.ToArray());

                            }

                        }

                        SolidBrush SB = new SolidBrush(SBs.Blocks[i].BlockColor);
                        BKGraphics.FillPath(SB, BKPath);
                        SB.Dispose();
                        SB_bmp.Add(BKBmp);
                    }
                }
                P.Width = 3;
                for (i = 0; i < SBs.OutLines.Count; i++)
                {
                    if (SBs.OutLines[i].StitchType != CommonLib.ZH_StitchGlobal.LineStitchOptionType.NONE && SBs.OutLines[i].StitchType != CommonLib.ZH_StitchGlobal.LineStitchOptionType.UnSelected)
                    {
                        BKBmp = new Bitmap(FramePW, FramePH);
                        BKGraphics = Graphics.FromImage(BKBmp);
                        BKGraphics.SmoothingMode = SmoothingMode.HighQuality;
                        BKPath = new GraphicsPath();
                        List<PointF> CP = SBs.OutLines[i].CPs;
                        BKPath.AddBeziers(CP.ToArray());
                        if (SBs.OutLines[i].CP_closestate) BKPath.CloseFigure();

                        P.Color = SBs.OutLines[i].LineColor;
                        BKGraphics.DrawPath(P, BKPath);
                        SB_bmp.Add(BKBmp);
                    }
                }
                P.Dispose();
                BKGraphics.Dispose();
                BKPath.Dispose();
            }
            catch (Exception ex) { throw new Exception("funStitchSet_GenStitchBlockBmp:" + ex.Message); }
        }
        private void picBlock1_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
        {
        }
        private void picBlock1_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (Stage == 3 && e.Button == MouseButtons.Left) picBlock1.DoDragDrop(picBlock1, DragDropEffects.Move);
        }

        private void pictureBox_MouseEnter(object sender, System.EventArgs e)
        {
            if (Stage == 1 && pnlCR.Visible) this.Cursor = dropperCursor;
        }
        private void pictureBox_MouseLeave(object sender, System.EventArgs e)
        {
            if (Stage == 1 && this.Cursor == dropperCursor) this.Cursor = Cursors.Default;
        }
        private void pictureBox_MouseDown(object sender, MouseEventArgs e)
        {
            int X = System.Convert.ToInt16(System.Convert.ToSingle(e.X) / zoom_scale);
            int Y = System.Convert.ToInt16(System.Convert.ToSingle(e.Y) / zoom_scale);

            pictureBox.ContextMenuStrip = null;
            if (Stage == 1)
            {
                Bitmap Bmp = new Bitmap(pictureBox.Image);
                if (e.X >= 0 && e.X < Bmp.Width && e.Y >= 0 && e.Y < Bmp.Height)
                {
                    Color TargP = Bmp.GetPixel(e.X, e.Y);
                    pnlColorPicker.BackColor = TargP;
                }
            }
            if (Stage == 3) this.ActiveControl = pictureBox;
        }
        private void pictureBox_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                if (e.X < 0 || e.Y < 0) return;

                int X = System.Convert.ToInt16(System.Convert.ToSingle(e.X) / zoom_scale);
                int Y = System.Convert.ToInt16(System.Convert.ToSingle(e.Y) / zoom_scale);
                string LocationText = "= (" + X.ToString() + " , " + Y.ToString() + ")";

                tsPosition.Text = LocationText;

                if (Stage == 1 && pictureBox.Image != null)
                {
                    Bitmap BMP = (Bitmap)pictureBox.Image;
                    if (e.X >= 0 && e.X < BMP.Width && e.Y >= 0 && e.Y < BMP.Height)
                    {
                        Color Pixel = BMP.GetPixel(e.X, e.Y);
                        tsPixelColor.Text = "= (" + Pixel.R + "," + Pixel.G + "," + Pixel.B + ")";
                        if (Stage == 1 && e.Button == MouseButtons.Left) pnlColorPicker.BackColor = Pixel;
                    }
                }
            }
            catch (Exception ex) { throw new Exception(ex.Message, ex); }

        }

        private void pictureBox_Paint(object sender, PaintEventArgs e)
        {
        }

        private void ThreadTask()
        {

        }
        private void SetValue()
        {

        }
        private void funExportLogData(List<CommonLib.ZH_StitchGlobal.VectorPoints> AllPath, CommonLib.ZH_StitchGlobal.StitchPara SPara, string ErrorMessage)
        {
            try
            {
                string strExport = ErrorMessage;
                strExport += "\r\n\r\n";
                strExport += "[VectorPoints]" + "\r\n";
                for (int i = 0; i < AllPath.Count; i++)
                {
                    List<PointF> VectoriPath = AllPath[i].VPoints;
                    strExport += VectoriPath.ToString() + "\r\n";
                }
                strExport += "\r\n\r\n";

                strExport += "[LineStitchPara]" + "\r\n";
                for (int i = 0; i < SPara.LineSPara.Count; i++)
                {
                    CommonLib.ZH_StitchGlobal.LineStitchPara LG = SPara.LineSPara[i];
                    strExport += LG.BrandName.ToString() + " ";
                    strExport += LG.ColorName.ToString() + " ";
                    strExport += LG.ColorNo.ToString() + " ";
                    strExport += LG.LineColor.R.ToString() + "," + LG.LineColor.B.ToString() + "," + LG.LineColor.G.ToString() + " ";
                    strExport += Convert.ToString(LG.LineStitchLength * 10) + " ";
                    strExport += LG.LineStitchTimes.ToString() + " ";
                    strExport += LG.LineStitchType.ToString() + " ";
                    strExport += Convert.ToString(LG.LineZigDensity * 10) + " ";
                    strExport += Convert.ToString(LG.LineZigWidth * 10) + " ";
                    strExport += Convert.ToString(LG.LineTripleStitchLength * 10) + "\r\n";
                }
                strExport += "\r\n\r\n";

                strExport += "[BlockStitchPara]" + "\r\n";
                for (int i = 0; i < SPara.BlockSPara.Count; i++)
                {
                    CommonLib.ZH_StitchGlobal.BlockStitchPara SG = SPara.BlockSPara[i];
                    strExport += SG.BrandName.ToString() + " ";
                    strExport += SG.ColorName.ToString() + " ";
                    strExport += SG.ColorNo.ToString() + " ";
                    strExport += SG.BlockColor.R.ToString() + "," + SG.BlockColor.G.ToString() + "," + SG.BlockColor.B.ToString() + " ";
                    strExport += SG.BlockStitchType.ToString() + " ";
                    strExport += SG.CrossStitchGauge.ToString() + " ";
                    strExport += SG.StartP.X.ToString() + "," + SG.StartP.Y.ToString() + " ";
                    strExport += SG.StitchAngle.ToString() + " ";
                    strExport += SG.StitchDetailType.ToString() + " ";
                    strExport += Convert.ToString(SG.StitchGauge * 10) + " ";
                    strExport += Convert.ToString(SG.StitchLength * 10) + " ";
                    strExport += Convert.ToString(SG.StitchLengthMax * 10) + " ";
                    strExport += Convert.ToString(SG.StitchLengthMin * 10) + " ";
                    strExport += Convert.ToString(SG.CrossStitchGauge * 10) + "\r\n";
                }

                string path = System.Windows.Forms.Application.StartupPath;
                System.IO.StreamWriter sw;
                sw = new System.IO.StreamWriter(System.Windows.Forms.Application.StartupPath.ToString() + "/Err_" + DateTime.Now.ToString("yyyyMMddhhmmss") + ".log", true, System.Text.Encoding.UTF8);
                sw.WriteLine(strExport);
                sw.Close();
                sw.Dispose();
            }
            catch (Exception EX_0) { MessageBox.Show("Log Error:" + EX_0.Message); }
        }
        private void funExportLogData(ColorBlocks CBs, string ErrorMessage)
        {
            try
            {
                string strExport = ErrorMessage;
                strExport += "\r\n\r\n";
                strExport += "[FrameSize]" + "\r\n";
                strExport += "\r\n\r\n";
                strExport += "[ColorExtract]" + "\r\n";
                for (int i = 0; i < CR.Count; i++) strExport += CR[i].R.ToString() + "," + CR[i].G.ToString() + "," + CR[i].B.ToString() + " ";
                if (chkthinning.Checked) strExport += "T" + "\r\n"; else strExport += "F" + "\r\n";

                strExport += "\r\n\r\n";
                strExport += "[EdgePixel]" + "\r\n";
                for (int i = 0; i < CBs.Blocks.Count; i++)
                {
                    for (int j = 0; j < CBs.Blocks[i].PEdges.Count; j++)
                    {
                        List<Point> CP = CBs.Blocks[i].PEdges[j];
                        for (int k = 0; k < CP.Count; k++) strExport += CP[k].X.ToString() + "," + CP[k].Y.ToString() + " ";
                        strExport += "\r\n\r\n";
                    }
                }
                string path = System.Windows.Forms.Application.StartupPath;
                System.IO.StreamWriter sw;
                sw = new System.IO.StreamWriter(path + "/Err_" + DateTime.Now.ToString("yyyyMMddhhmmss") + ".log", true, System.Text.Encoding.UTF8);
                sw.WriteLine(strExport);
                sw.Close();
                sw.Dispose();
            }
            catch (Exception EX_0) { MessageBox.Show("Log Error:" + EX_0.Message); }
        }
        private void funExportLogData(StitchUnit SBs, string ErrorMessage)
        {
            try
            {
                string strExport = ErrorMessage;
                if (EnterFrom == 1)
                {
                    strExport += "\r\n\r\n";
                    strExport += "[FrameSize]" + "\r\n";
                    strExport += "\r\n\r\n";
                    strExport += "[ColorExtract]" + "\r\n";
                    for (int i = 0; i < CR.Count; i++) strExport += CR[i].R.ToString() + "," + CR[i].G.ToString() + "," + CR[i].B.ToString() + " ";
                    if (chkthinning.Checked) strExport += "T" + "\r\n"; else strExport += "F" + "\r\n";
                    strExport += "\r\n\r\n";
                    strExport += "[EdgePixel]" + "\r\n";
                    for (int i = 0; i < CBs.Blocks.Count; i++)
                    {
                        for (int j = 0; j < CBs.Blocks[i].PEdges.Count; j++)
                        {
                            List<Point> CP = CBs.Blocks[i].PEdges[j];
                            for (int k = 0; k < CP.Count; k++) strExport += CP[k].X.ToString() + "," + CP[k].Y.ToString() + " ";
                            strExport += "\r\n\r\n";
                        }
                    }
                }
                strExport += "\r\n\r\n";
                strExport += "[LineSets]" + "\r\n";
                for (int i = 0; i < SBs.OutLines.Count; i++)
                {
                    strExport += "[LinePara]" + "\r\n";
                    OutlineStitch LG = SBs.OutLines[i];
                    if (LG.StitchType != CommonLib.ZH_StitchGlobal.LineStitchOptionType.NONE && LG.StitchType != CommonLib.ZH_StitchGlobal.LineStitchOptionType.UnSelected)
                    {
                        strExport += LG.BrandName.ToString() + " ";
                        strExport += LG.ColorName.ToString() + " ";
                        strExport += LG.ColorNo.ToString() + " ";
                        strExport += LG.LineColor.R.ToString() + "," + LG.LineColor.B.ToString() + "," + LG.LineColor.G.ToString() + " ";
                        if (LG.StitchType == CommonLib.ZH_StitchGlobal.LineStitchOptionType.RunningStitch)
                        {
                            strExport += "RunningStitch" + " ";
                            RunningStitch xsgLG = (RunningStitch)Convert.ChangeType(LG, typeof(RunningStitch));
                            strExport += Convert.ToString(xsgLG.LineStitchLength * 10) + " ";
                            strExport += xsgLG.LineStitchTimes.ToString() + "\r\n";
                        }
                        else if (LG.StitchType == CommonLib.ZH_StitchGlobal.LineStitchOptionType.ZigzagStitch)
                        {
                            strExport += "ZigzagStitch" + " ";
                            ZigzagStitch xsgLG = (ZigzagStitch)Convert.ChangeType(LG, typeof(ZigzagStitch));
                            strExport += Convert.ToString(xsgLG.LineZigDensity * 10) + " ";
                            strExport += Convert.ToString(xsgLG.LineZigWidth * 10) + "\r\n";
                        }
                        else if (LG.StitchType == CommonLib.ZH_StitchGlobal.LineStitchOptionType.TripleStitch)
                        {
                            strExport += "TripleStitch" + " ";
                            TripleStitch xsgLG = (TripleStitch)Convert.ChangeType(LG, typeof(TripleStitch));
                            strExport += Convert.ToString(xsgLG.LineTripleStitchLength * 10) + "\r\n";
                        }
                    }
                    strExport += "[LinePoints]" + "\r\n";
                    List<PointF> CP = LG.CPs;
                    for (int j = 0; j < CP.Count; j++) strExport += CP[j].X.ToString() + "," + CP[j].Y.ToString();
                    strExport += "\r\n";
                }
                strExport += "\r\n\r\n";
                strExport += "[BlockSets]" + "\r\n";
                for (int i = 0; i < SBs.Blocks.Count; i++)
                {
                    strExport += "[LineSetIdx]" + "\r\n";
                    BlockStitch SG = SBs.Blocks[i];
                    strExport += "\r\n";
                    if (SG.StitchType != CommonLib.ZH_StitchGlobal.BlockStitchOptionType.NONE && SG.StitchType != CommonLib.ZH_StitchGlobal.BlockStitchOptionType.ExcludeAllRegion)
                    {
                        strExport += "[BlockPara]" + "\r\n";
                        strExport += SG.BrandName.ToString() + " ";
                        strExport += SG.ColorName.ToString() + " ";
                        strExport += SG.ColorNo.ToString() + " ";
                        strExport += SG.BlockColor.R.ToString() + "," + SG.BlockColor.G.ToString() + "," + SG.BlockColor.B.ToString() + " ";
                        if (SG.StitchType == CommonLib.ZH_StitchGlobal.BlockStitchOptionType.FillStitch)
                        {
                            strExport += "FillStitch" + " ";
                            FillStitch xsgSG = (FillStitch)Convert.ChangeType(SG, typeof(FillStitch));
                            strExport += xsgSG.StitchAngle.ToString() + " ";
                            strExport += xsgSG.FillStitchType.ToString() + " ";
                            strExport += Convert.ToString(xsgSG.StitchGauge * 10) + " ";
                            strExport += Convert.ToString(xsgSG.StitchLength * 10) + " ";
                            strExport += Convert.ToString(xsgSG.StitchLengthMax * 10) + " ";
                            strExport += Convert.ToString(xsgSG.StitchLengthMin * 10) + "\r\n";
                        }
                        else if (SG.StitchType == CommonLib.ZH_StitchGlobal.BlockStitchOptionType.CrossStitch)
                        {
                            strExport += "CrossStitch" + " ";
                            CrossStitch xsgSG = (CrossStitch)Convert.ChangeType(SG, typeof(CrossStitch));
                            strExport += xsgSG.CrossStitchType.ToString() + " ";
                            strExport += xsgSG.CrossStitchGauge.ToString() + " ";
                            strExport += Convert.ToString(xsgSG.CrossStitchGauge * 10) + "\r\n";
                        }
                    }
                }
                string path = System.Windows.Forms.Application.StartupPath;
                System.IO.StreamWriter sw;
                sw = new System.IO.StreamWriter(path + "/Err_" + DateTime.Now.ToString("yyyyMMddhhmmss") + ".log", true, System.Text.Encoding.UTF8);
                sw.WriteLine(strExport);
                sw.Close();
                sw.Dispose();
            }
            catch (Exception EX_0) { MessageBox.Show("Log Error:" + EX_0.Message); }
        }



        #region "工具區代碼"


        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PicStitchMain));
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.tsPosition = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel2 = new System.Windows.Forms.ToolStripStatusLabel();
            this.tsPixelColor = new System.Windows.Forms.ToolStripStatusLabel();
            this.tsMultiSelect = new System.Windows.Forms.ToolStripStatusLabel();
            this.tsCPCloseCount = new System.Windows.Forms.ToolStripStatusLabel();
            this.tsCPClosedState = new System.Windows.Forms.ToolStripStatusLabel();
            this.tsProgressBar = new System.Windows.Forms.ToolStripProgressBar();
            this.colorDialog1 = new System.Windows.Forms.ColorDialog();
            this.pictureBox = new System.Windows.Forms.PictureBox();
            this.pnlCR = new System.Windows.Forms.Panel();
            this.chkthinning = new System.Windows.Forms.CheckBox();
            this.chkColor1 = new System.Windows.Forms.CheckBox();
            this.pnlColorPicker = new System.Windows.Forms.Panel();
            this.btnCR_Apply = new System.Windows.Forms.Button();
            this.btnColor1 = new System.Windows.Forms.Button();
            this.pnlColorBlock = new System.Windows.Forms.Panel();
            this.picBlock6 = new System.Windows.Forms.PictureBox();
            this.picBlock5 = new System.Windows.Forms.PictureBox();
            this.picBlock4 = new System.Windows.Forms.PictureBox();
            this.picBlock3 = new System.Windows.Forms.PictureBox();
            this.picBlock2 = new System.Windows.Forms.PictureBox();
            this.picBlock1 = new System.Windows.Forms.PictureBox();
            this.tsMain = new System.Windows.Forms.ToolStrip();
            this.btnSave = new System.Windows.Forms.ToolStripButton();
            this.tsMenuDebug1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsMenuDebug2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolBtn_ZoomOriginal = new System.Windows.Forms.ToolStripButton();
            this.toolBtn_ZoomIn = new System.Windows.Forms.ToolStripButton();
            this.toolBtn_ZoomOut = new System.Windows.Forms.ToolStripButton();
            this.toolCbo_Zoom = new System.Windows.Forms.ToolStripComboBox();
            this.btnRecover = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.btnStitchSet = new System.Windows.Forms.ToolStripButton();
            this.btnColorBlock = new System.Windows.Forms.ToolStripButton();
            this.btnCurveFitting = new System.Windows.Forms.ToolStripButton();
            this.btnStitchPath = new System.Windows.Forms.ToolStripButton();
            this.btnDebug = new System.Windows.Forms.ToolStripDropDownButton();
            this.btnCorner = new System.Windows.Forms.ToolStripMenuItem();
            this.btnCutLine = new System.Windows.Forms.ToolStripMenuItem();
            this.btnBlockSet = new System.Windows.Forms.ToolStripMenuItem();
            this.btnCrossPoints = new System.Windows.Forms.ToolStripMenuItem();
            this.btnZLineOffset_I = new System.Windows.Forms.ToolStripMenuItem();
            this.btnZLineOffset_II = new System.Windows.Forms.ToolStripMenuItem();
            this.btnWindows = new System.Windows.Forms.ToolStripDropDownButton();
            this.btnCBSet = new System.Windows.Forms.ToolStripMenuItem();
            this.btnStitchPara = new System.Windows.Forms.ToolStripMenuItem();
            this.btnSBSet = new System.Windows.Forms.ToolStripMenuItem();
            this.tsDebug2 = new System.Windows.Forms.ToolStripSeparator();
            this.btnWBlockSet = new System.Windows.Forms.ToolStripMenuItem();
            this.btnCrossStitchSteps = new System.Windows.Forms.ToolStripMenuItem();
            this.btnUnderlay = new System.Windows.Forms.ToolStripButton();
            this.btnStitchPoints = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.btnReturn = new System.Windows.Forms.Button();
            this.pnlParaTools = new System.Windows.Forms.Panel();
            this.labelbtnOutlinePara = new System.Windows.Forms.Label();
            this.labelRegionPara = new System.Windows.Forms.Label();
            this.pnlOutlineTools = new System.Windows.Forms.Panel();
            this.btnOLClearAll = new System.Windows.Forms.Button();
            this.btnOLStartEndPointSet = new System.Windows.Forms.Button();
            this.btnOLClear = new System.Windows.Forms.Button();
            this.btnOLSelectAll = new System.Windows.Forms.Button();
            this.btnOLSelect = new System.Windows.Forms.Button();
            this.pnlRegionTools = new System.Windows.Forms.Panel();
            this.btnRegionStartEndPointSet = new System.Windows.Forms.Button();
            this.btnRegionCenterSet = new System.Windows.Forms.Button();
            this.btnRegionClearAll = new System.Windows.Forms.Button();
            this.btnRegionClear = new System.Windows.Forms.Button();
            this.btnRegionSelectAll = new System.Windows.Forms.Button();
            this.btnRegionSelect = new System.Windows.Forms.Button();
            this.pnlBCTools = new System.Windows.Forms.Panel();
            this.btnBCMerge = new System.Windows.Forms.Button();
            this.btnOrgEdge = new System.Windows.Forms.Button();
            this.btnBCDisconnect = new System.Windows.Forms.Button();
            this.btnBCClose = new System.Windows.Forms.Button();
            this.btnBCConnect = new System.Windows.Forms.Button();
            this.btnBCRemoved = new System.Windows.Forms.Button();
            this.btnBCAdd = new System.Windows.Forms.Button();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.tsADD = new System.Windows.Forms.ToolStripMenuItem();
            this.tsDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.tsSplit = new System.Windows.Forms.ToolStripMenuItem();
            this.tsConnect = new System.Windows.Forms.ToolStripMenuItem();
            this.tsDisconnect = new System.Windows.Forms.ToolStripMenuItem();
            this.tsCPAction = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsMove = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.tsClosed = new System.Windows.Forms.ToolStripMenuItem();
            this.tsToStraight = new System.Windows.Forms.ToolStripMenuItem();
            this.tsToSmooth = new System.Windows.Forms.ToolStripMenuItem();
            this.imglstCPTools = new System.Windows.Forms.ImageList(this.components);
            this.cursor32List = new System.Windows.Forms.ImageList(this.components);
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.pnlLeftTools = new System.Windows.Forms.Panel();
            this.statusStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
            this.pnlCR.SuspendLayout();
            this.pnlColorBlock.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picBlock6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picBlock5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picBlock4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picBlock3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picBlock2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picBlock1)).BeginInit();
            this.tsMain.SuspendLayout();
            this.pnlParaTools.SuspendLayout();
            this.pnlOutlineTools.SuspendLayout();
            this.pnlRegionTools.SuspendLayout();
            this.pnlBCTools.SuspendLayout();
            this.tsCPAction.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).BeginInit();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            this.pnlLeftTools.SuspendLayout();
            this.SuspendLayout();
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel1,
            this.tsPosition,
            this.toolStripStatusLabel2,
            this.tsPixelColor,
            this.tsMultiSelect,
            this.tsCPCloseCount,
            this.tsCPClosedState,
            this.tsProgressBar});
            this.statusStrip1.Location = new System.Drawing.Point(0, 768);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(932, 34);
            this.statusStrip1.TabIndex = 3;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // toolStripStatusLabel1
            // 
            this.toolStripStatusLabel1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripStatusLabel1.Font = new System.Drawing.Font("Tahoma", 9F);
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            this.toolStripStatusLabel1.Size = new System.Drawing.Size(36, 29);
            this.toolStripStatusLabel1.Text = "(X,Y)";
            // 
            // tsPosition
            // 
            this.tsPosition.AutoSize = false;
            this.tsPosition.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
            this.tsPosition.BorderStyle = System.Windows.Forms.Border3DStyle.SunkenOuter;
            this.tsPosition.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsPosition.Font = new System.Drawing.Font("Tahoma", 9F);
            this.tsPosition.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.tsPosition.Name = "tsPosition";
            this.tsPosition.Size = new System.Drawing.Size(80, 29);
            this.tsPosition.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // toolStripStatusLabel2
            // 
            this.toolStripStatusLabel2.Font = new System.Drawing.Font("Tahoma", 9F);
            this.toolStripStatusLabel2.Name = "toolStripStatusLabel2";
            this.toolStripStatusLabel2.Size = new System.Drawing.Size(47, 29);
            this.toolStripStatusLabel2.Text = "(R,G,B)";
            // 
            // tsPixelColor
            // 
            this.tsPixelColor.AutoSize = false;
            this.tsPixelColor.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
            this.tsPixelColor.BorderStyle = System.Windows.Forms.Border3DStyle.SunkenOuter;
            this.tsPixelColor.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsPixelColor.Font = new System.Drawing.Font("Tahoma", 9F);
            this.tsPixelColor.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.tsPixelColor.Name = "tsPixelColor";
            this.tsPixelColor.Size = new System.Drawing.Size(100, 29);
            this.tsPixelColor.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tsMultiSelect
            // 
            this.tsMultiSelect.Font = new System.Drawing.Font("Tahoma", 9F);
            this.tsMultiSelect.Name = "tsMultiSelect";
            this.tsMultiSelect.Size = new System.Drawing.Size(76, 29);
            this.tsMultiSelect.Text = "[MultiSelect]";
            this.tsMultiSelect.Visible = false;
            // 
            // tsCPCloseCount
            // 
            this.tsCPCloseCount.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tsCPCloseCount.Name = "tsCPCloseCount";
            this.tsCPCloseCount.Size = new System.Drawing.Size(0, 29);
            // 
            // tsCPClosedState
            // 
            this.tsCPClosedState.BorderStyle = System.Windows.Forms.Border3DStyle.SunkenInner;
            this.tsCPClosedState.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tsCPClosedState.Name = "tsCPClosedState";
            this.tsCPClosedState.Size = new System.Drawing.Size(0, 29);
            // 
            // tsProgressBar
            // 
            this.tsProgressBar.AutoSize = false;
            this.tsProgressBar.Name = "tsProgressBar";
            this.tsProgressBar.Size = new System.Drawing.Size(200, 28);
            // 
            // pictureBox
            // 
            this.pictureBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pictureBox.InitialImage = null;
            this.pictureBox.Location = new System.Drawing.Point(0, 0);
            this.pictureBox.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pictureBox.Name = "pictureBox";
            this.pictureBox.Size = new System.Drawing.Size(199, 132);
            this.pictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox.TabIndex = 2;
            this.pictureBox.TabStop = false;
            this.pictureBox.Paint += new System.Windows.Forms.PaintEventHandler(this.pictureBox_Paint);
            this.pictureBox.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBox_MouseDown);
            this.pictureBox.MouseEnter += new System.EventHandler(this.pictureBox_MouseEnter);
            this.pictureBox.MouseLeave += new System.EventHandler(this.pictureBox_MouseLeave);
            this.pictureBox.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pictureBox_MouseMove);
            // 
            // pnlCR
            // 
            this.pnlCR.BackColor = System.Drawing.Color.Transparent;
            this.pnlCR.Controls.Add(this.chkthinning);
            this.pnlCR.Controls.Add(this.chkColor1);
            this.pnlCR.Controls.Add(this.pnlColorPicker);
            this.pnlCR.Controls.Add(this.btnCR_Apply);
            this.pnlCR.Controls.Add(this.btnColor1);
            this.pnlCR.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlCR.Location = new System.Drawing.Point(0, 0);
            this.pnlCR.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pnlCR.Name = "pnlCR";
            this.pnlCR.Size = new System.Drawing.Size(124, 610);
            this.pnlCR.TabIndex = 46;
            this.pnlCR.Visible = false;
            // 
            // chkthinning
            // 
            this.chkthinning.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.chkthinning.AutoSize = true;
            this.chkthinning.FlatAppearance.BorderColor = System.Drawing.Color.Brown;
            this.chkthinning.FlatAppearance.BorderSize = 5;
            this.chkthinning.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.chkthinning.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkthinning.Location = new System.Drawing.Point(10, 531);
            this.chkthinning.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.chkthinning.Name = "chkthinning";
            this.chkthinning.Size = new System.Drawing.Size(68, 19);
            this.chkthinning.TabIndex = 54;
            this.chkthinning.Text = "thinning";
            this.chkthinning.UseVisualStyleBackColor = true;
            // 
            // chkColor1
            // 
            this.chkColor1.AutoSize = true;
            this.chkColor1.Location = new System.Drawing.Point(8, 88);
            this.chkColor1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.chkColor1.Name = "chkColor1";
            this.chkColor1.Size = new System.Drawing.Size(15, 14);
            this.chkColor1.TabIndex = 56;
            this.chkColor1.UseVisualStyleBackColor = true;
            this.chkColor1.Click += new System.EventHandler(this.chkColor1_Click);
            // 
            // pnlColorPicker
            // 
            this.pnlColorPicker.BackColor = System.Drawing.SystemColors.Control;
            this.pnlColorPicker.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlColorPicker.Location = new System.Drawing.Point(15, 6);
            this.pnlColorPicker.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pnlColorPicker.Name = "pnlColorPicker";
            this.pnlColorPicker.Size = new System.Drawing.Size(57, 62);
            this.pnlColorPicker.TabIndex = 57;
            // 
            // btnCR_Apply
            // 
            this.btnCR_Apply.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCR_Apply.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnCR_Apply.Location = new System.Drawing.Point(7, 558);
            this.btnCR_Apply.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnCR_Apply.Name = "btnCR_Apply";
            this.btnCR_Apply.Size = new System.Drawing.Size(109, 42);
            this.btnCR_Apply.TabIndex = 47;
            this.btnCR_Apply.Text = "Apply";
            this.btnCR_Apply.UseVisualStyleBackColor = true;
            this.btnCR_Apply.Click += new System.EventHandler(this.btnCR_Apply_Click);
            // 
            // btnColor1
            // 
            this.btnColor1.Font = new System.Drawing.Font("Arial", 9F);
            this.btnColor1.Location = new System.Drawing.Point(27, 76);
            this.btnColor1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnColor1.Name = "btnColor1";
            this.btnColor1.Size = new System.Drawing.Size(39, 41);
            this.btnColor1.TabIndex = 55;
            this.btnColor1.Text = "x";
            this.btnColor1.UseVisualStyleBackColor = true;
            this.btnColor1.Click += new System.EventHandler(this.butColor1_Click);
            // 
            // pnlColorBlock
            // 
            this.pnlColorBlock.AutoScroll = true;
            this.pnlColorBlock.BackColor = System.Drawing.SystemColors.Control;
            this.pnlColorBlock.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlColorBlock.Controls.Add(this.picBlock6);
            this.pnlColorBlock.Controls.Add(this.picBlock5);
            this.pnlColorBlock.Controls.Add(this.picBlock4);
            this.pnlColorBlock.Controls.Add(this.picBlock3);
            this.pnlColorBlock.Controls.Add(this.picBlock2);
            this.pnlColorBlock.Controls.Add(this.picBlock1);
            this.pnlColorBlock.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlColorBlock.Location = new System.Drawing.Point(0, 0);
            this.pnlColorBlock.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pnlColorBlock.Name = "pnlColorBlock";
            this.pnlColorBlock.Size = new System.Drawing.Size(250, 729);
            this.pnlColorBlock.TabIndex = 91;
            this.pnlColorBlock.Visible = false;
            // 
            // picBlock6
            // 
            this.picBlock6.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.picBlock6.Location = new System.Drawing.Point(3, 698);
            this.picBlock6.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.picBlock6.Name = "picBlock6";
            this.picBlock6.Size = new System.Drawing.Size(208, 132);
            this.picBlock6.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.picBlock6.TabIndex = 7;
            this.picBlock6.TabStop = false;
            // 
            // picBlock5
            // 
            this.picBlock5.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.picBlock5.Location = new System.Drawing.Point(3, 559);
            this.picBlock5.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.picBlock5.Name = "picBlock5";
            this.picBlock5.Size = new System.Drawing.Size(208, 132);
            this.picBlock5.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.picBlock5.TabIndex = 6;
            this.picBlock5.TabStop = false;
            // 
            // picBlock4
            // 
            this.picBlock4.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.picBlock4.Location = new System.Drawing.Point(3, 420);
            this.picBlock4.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.picBlock4.Name = "picBlock4";
            this.picBlock4.Size = new System.Drawing.Size(208, 132);
            this.picBlock4.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.picBlock4.TabIndex = 5;
            this.picBlock4.TabStop = false;
            // 
            // picBlock3
            // 
            this.picBlock3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.picBlock3.Location = new System.Drawing.Point(3, 282);
            this.picBlock3.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.picBlock3.Name = "picBlock3";
            this.picBlock3.Size = new System.Drawing.Size(208, 132);
            this.picBlock3.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.picBlock3.TabIndex = 4;
            this.picBlock3.TabStop = false;
            // 
            // picBlock2
            // 
            this.picBlock2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.picBlock2.Location = new System.Drawing.Point(3, 142);
            this.picBlock2.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.picBlock2.Name = "picBlock2";
            this.picBlock2.Size = new System.Drawing.Size(208, 132);
            this.picBlock2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.picBlock2.TabIndex = 3;
            this.picBlock2.TabStop = false;
            // 
            // picBlock1
            // 
            this.picBlock1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.picBlock1.Location = new System.Drawing.Point(3, 4);
            this.picBlock1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.picBlock1.Name = "picBlock1";
            this.picBlock1.Size = new System.Drawing.Size(208, 132);
            this.picBlock1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.picBlock1.TabIndex = 2;
            this.picBlock1.TabStop = false;
            this.picBlock1.DragDrop += new System.Windows.Forms.DragEventHandler(this.picBlock1_DragDrop);
            this.picBlock1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.picBlock1_MouseMove);
            // 
            // tsMain
            // 
            this.tsMain.AllowDrop = true;
            this.tsMain.Font = new System.Drawing.Font("Arial Unicode MS", 8.25F);
            this.tsMain.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.tsMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnSave,
            this.tsMenuDebug1,
            this.tsMenuDebug2,
            this.toolBtn_ZoomOriginal,
            this.toolBtn_ZoomIn,
            this.toolBtn_ZoomOut,
            this.toolCbo_Zoom,
            this.btnRecover,
            this.toolStripSeparator4,
            this.toolStripSeparator1,
            this.btnStitchSet,
            this.btnColorBlock,
            this.btnCurveFitting,
            this.btnStitchPath,
            this.btnDebug,
            this.btnWindows,
            this.btnUnderlay,
            this.btnStitchPoints,
            this.toolStripSeparator5,
            this.toolStripSeparator2});
            this.tsMain.Location = new System.Drawing.Point(0, 0);
            this.tsMain.Name = "tsMain";
            this.tsMain.Size = new System.Drawing.Size(932, 31);
            this.tsMain.TabIndex = 96;
            // 
            // btnSave
            // 
            this.btnSave.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnSave.Image = ((System.Drawing.Image)(resources.GetObject("btnSave.Image")));
            this.btnSave.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(28, 28);
            this.btnSave.Text = "儲存";
            this.btnSave.Click += new System.EventHandler(this.mnuSave_Click);
            // 
            // tsMenuDebug1
            // 
            this.tsMenuDebug1.Name = "tsMenuDebug1";
            this.tsMenuDebug1.Size = new System.Drawing.Size(6, 31);
            // 
            // tsMenuDebug2
            // 
            this.tsMenuDebug2.Name = "tsMenuDebug2";
            this.tsMenuDebug2.Size = new System.Drawing.Size(6, 31);
            // 
            // toolBtn_ZoomOriginal
            // 
            this.toolBtn_ZoomOriginal.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolBtn_ZoomOriginal.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.toolBtn_ZoomOriginal.Image = ((System.Drawing.Image)(resources.GetObject("toolBtn_ZoomOriginal.Image")));
            this.toolBtn_ZoomOriginal.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolBtn_ZoomOriginal.Name = "toolBtn_ZoomOriginal";
            this.toolBtn_ZoomOriginal.Size = new System.Drawing.Size(28, 28);
            this.toolBtn_ZoomOriginal.Text = "1:1";
            this.toolBtn_ZoomOriginal.Click += new System.EventHandler(this.btnZoom11_Click);
            // 
            // toolBtn_ZoomIn
            // 
            this.toolBtn_ZoomIn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolBtn_ZoomIn.Image = ((System.Drawing.Image)(resources.GetObject("toolBtn_ZoomIn.Image")));
            this.toolBtn_ZoomIn.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolBtn_ZoomIn.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolBtn_ZoomIn.Name = "toolBtn_ZoomIn";
            this.toolBtn_ZoomIn.Size = new System.Drawing.Size(28, 28);
            this.toolBtn_ZoomIn.Text = "Zoom In";
            this.toolBtn_ZoomIn.Click += new System.EventHandler(this.toolBtn_ZoomIn_Click);
            // 
            // toolBtn_ZoomOut
            // 
            this.toolBtn_ZoomOut.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolBtn_ZoomOut.Image = ((System.Drawing.Image)(resources.GetObject("toolBtn_ZoomOut.Image")));
            this.toolBtn_ZoomOut.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolBtn_ZoomOut.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolBtn_ZoomOut.Name = "toolBtn_ZoomOut";
            this.toolBtn_ZoomOut.Size = new System.Drawing.Size(28, 28);
            this.toolBtn_ZoomOut.Text = "Zoom Out";
            this.toolBtn_ZoomOut.Click += new System.EventHandler(this.toolBtn_ZoomOut_Click);
            // 
            // toolCbo_Zoom
            // 
            this.toolCbo_Zoom.AutoSize = false;
            this.toolCbo_Zoom.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
            this.toolCbo_Zoom.Items.AddRange(new object[] {
            "600%",
            "500%",
            "300%",
            "200%",
            "150%",
            "100%",
            "75%",
            "50%"});
            this.toolCbo_Zoom.Name = "toolCbo_Zoom";
            this.toolCbo_Zoom.Size = new System.Drawing.Size(60, 24);
            this.toolCbo_Zoom.ToolTipText = "Zoom Scale";
            this.toolCbo_Zoom.SelectedIndexChanged += new System.EventHandler(this.toolCbo_Zoom_SelectedIndexChanged);
            this.toolCbo_Zoom.KeyDown += new System.Windows.Forms.KeyEventHandler(this.toolCbo_Zoom_KeyDown);
            // 
            // btnRecover
            // 
            this.btnRecover.Image = ((System.Drawing.Image)(resources.GetObject("btnRecover.Image")));
            this.btnRecover.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnRecover.Name = "btnRecover";
            this.btnRecover.Size = new System.Drawing.Size(68, 28);
            this.btnRecover.Text = "Revert";
            this.btnRecover.Click += new System.EventHandler(this.mnuRecover_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(6, 31);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 31);
            // 
            // btnStitchSet
            // 
            this.btnStitchSet.CheckOnClick = true;
            this.btnStitchSet.Image = ((System.Drawing.Image)(resources.GetObject("btnStitchSet.Image")));
            this.btnStitchSet.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnStitchSet.Name = "btnStitchSet";
            this.btnStitchSet.Size = new System.Drawing.Size(92, 28);
            this.btnStitchSet.Text = "Sew Setting";
            this.btnStitchSet.Click += new System.EventHandler(this.mnuStitchSet_Click);
            // 
            // btnColorBlock
            // 
            this.btnColorBlock.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.btnColorBlock.CheckOnClick = true;
            this.btnColorBlock.Image = ((System.Drawing.Image)(resources.GetObject("btnColorBlock.Image")));
            this.btnColorBlock.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnColorBlock.Name = "btnColorBlock";
            this.btnColorBlock.Size = new System.Drawing.Size(69, 28);
            this.btnColorBlock.Text = "Outline";
            this.btnColorBlock.Visible = false;
            this.btnColorBlock.Click += new System.EventHandler(this.mnuColorBlock_Click);
            // 
            // btnCurveFitting
            // 
            this.btnCurveFitting.CheckOnClick = true;
            this.btnCurveFitting.Image = ((System.Drawing.Image)(resources.GetObject("btnCurveFitting.Image")));
            this.btnCurveFitting.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnCurveFitting.Name = "btnCurveFitting";
            this.btnCurveFitting.Size = new System.Drawing.Size(81, 28);
            this.btnCurveFitting.Text = "Vectorize";
            this.btnCurveFitting.Visible = false;
            this.btnCurveFitting.Click += new System.EventHandler(this.mnuCurveFitting_Click);
            // 
            // btnStitchPath
            // 
            this.btnStitchPath.CheckOnClick = true;
            this.btnStitchPath.Image = ((System.Drawing.Image)(resources.GetObject("btnStitchPath.Image")));
            this.btnStitchPath.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnStitchPath.Name = "btnStitchPath";
            this.btnStitchPath.Size = new System.Drawing.Size(68, 28);
            this.btnStitchPath.Text = "Layout";
            this.btnStitchPath.Click += new System.EventHandler(this.btnStitchPath_Click);
            // 
            // btnDebug
            // 
            this.btnDebug.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.btnDebug.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnCorner,
            this.btnCutLine,
            this.btnBlockSet,
            this.btnCrossPoints,
            this.btnZLineOffset_I,
            this.btnZLineOffset_II});
            this.btnDebug.Name = "btnDebug";
            this.btnDebug.Size = new System.Drawing.Size(52, 28);
            this.btnDebug.Text = "Debug";
            // 
            // btnCorner
            // 
            this.btnCorner.Name = "btnCorner";
            this.btnCorner.Size = new System.Drawing.Size(154, 22);
            this.btnCorner.Text = "角點";
            this.btnCorner.Click += new System.EventHandler(this.mnuCorner_Click);
            // 
            // btnCutLine
            // 
            this.btnCutLine.Name = "btnCutLine";
            this.btnCutLine.Size = new System.Drawing.Size(154, 22);
            this.btnCutLine.Text = "切點切線";
            this.btnCutLine.Click += new System.EventHandler(this.mnuCutLine_Click);
            // 
            // btnBlockSet
            // 
            this.btnBlockSet.Name = "btnBlockSet";
            this.btnBlockSet.Size = new System.Drawing.Size(154, 22);
            this.btnBlockSet.Text = "分割區塊";
            this.btnBlockSet.Click += new System.EventHandler(this.mnuBlockSet_Click);
            // 
            // btnCrossPoints
            // 
            this.btnCrossPoints.Name = "btnCrossPoints";
            this.btnCrossPoints.Size = new System.Drawing.Size(154, 22);
            this.btnCrossPoints.Text = "交叉繡有效點";
            this.btnCrossPoints.Click += new System.EventHandler(this.btnCrossPoints_Click);
            // 
            // btnZLineOffset_I
            // 
            this.btnZLineOffset_I.Name = "btnZLineOffset_I";
            this.btnZLineOffset_I.Size = new System.Drawing.Size(154, 22);
            this.btnZLineOffset_I.Text = "Z型邊繡Offset-I";
            this.btnZLineOffset_I.Click += new System.EventHandler(this.btnZLineOffset_I_Click);
            // 
            // btnZLineOffset_II
            // 
            this.btnZLineOffset_II.Name = "btnZLineOffset_II";
            this.btnZLineOffset_II.Size = new System.Drawing.Size(154, 22);
            this.btnZLineOffset_II.Text = "Z型邊繡Offset-II";
            this.btnZLineOffset_II.Click += new System.EventHandler(this.btnZLineOffset_II_Click);
            // 
            // btnWindows
            // 
            this.btnWindows.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.btnWindows.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.btnWindows.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnCBSet,
            this.btnStitchPara,
            this.btnSBSet,
            this.tsDebug2,
            this.btnWBlockSet,
            this.btnCrossStitchSteps});
            this.btnWindows.Image = ((System.Drawing.Image)(resources.GetObject("btnWindows.Image")));
            this.btnWindows.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnWindows.Name = "btnWindows";
            this.btnWindows.Size = new System.Drawing.Size(64, 28);
            this.btnWindows.Text = "Windows";
            // 
            // btnCBSet
            // 
            this.btnCBSet.Name = "btnCBSet";
            this.btnCBSet.Size = new System.Drawing.Size(197, 22);
            this.btnCBSet.Text = "Color Objects";
            this.btnCBSet.Click += new System.EventHandler(this.mnuCBSet_Click);
            // 
            // btnStitchPara
            // 
            this.btnStitchPara.Name = "btnStitchPara";
            this.btnStitchPara.Size = new System.Drawing.Size(197, 22);
            this.btnStitchPara.Text = "Sewing Attribute Setting...";
            this.btnStitchPara.Click += new System.EventHandler(this.mnuStitchPara_Click);
            // 
            // btnSBSet
            // 
            this.btnSBSet.Name = "btnSBSet";
            this.btnSBSet.Size = new System.Drawing.Size(197, 22);
            this.btnSBSet.Text = "Stitch Objects";
            this.btnSBSet.Click += new System.EventHandler(this.mnuSBSet_Click);
            // 
            // tsDebug2
            // 
            this.tsDebug2.Name = "tsDebug2";
            this.tsDebug2.Size = new System.Drawing.Size(194, 6);
            // 
            // btnWBlockSet
            // 
            this.btnWBlockSet.Name = "btnWBlockSet";
            this.btnWBlockSet.Size = new System.Drawing.Size(197, 22);
            this.btnWBlockSet.Text = "分割區塊視窗";
            this.btnWBlockSet.Click += new System.EventHandler(this.mnuWBlockSet_Click);
            // 
            // btnCrossStitchSteps
            // 
            this.btnCrossStitchSteps.Name = "btnCrossStitchSteps";
            this.btnCrossStitchSteps.Size = new System.Drawing.Size(197, 22);
            this.btnCrossStitchSteps.Text = "交叉繡針跡追蹤視窗";
            this.btnCrossStitchSteps.Click += new System.EventHandler(this.mnuCrossStitchSteps_Click);
            // 
            // btnUnderlay
            // 
            this.btnUnderlay.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.btnUnderlay.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.btnUnderlay.Image = ((System.Drawing.Image)(resources.GetObject("btnUnderlay.Image")));
            this.btnUnderlay.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnUnderlay.Name = "btnUnderlay";
            this.btnUnderlay.Size = new System.Drawing.Size(55, 28);
            this.btnUnderlay.Text = "Underlay";
            this.btnUnderlay.Click += new System.EventHandler(this.btnUnderlay_Click);
            // 
            // btnStitchPoints
            // 
            this.btnStitchPoints.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.btnStitchPoints.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.btnStitchPoints.Image = ((System.Drawing.Image)(resources.GetObject("btnStitchPoints.Image")));
            this.btnStitchPoints.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnStitchPoints.Name = "btnStitchPoints";
            this.btnStitchPoints.Size = new System.Drawing.Size(68, 28);
            this.btnStitchPoints.Text = "StitchPoints";
            this.btnStitchPoints.Click += new System.EventHandler(this.btnStitchPoints_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(6, 31);
            this.toolStripSeparator5.Visible = false;
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 31);
            this.toolStripSeparator2.Visible = false;
            // 
            // btnReturn
            // 
            this.btnReturn.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnReturn.BackColor = System.Drawing.Color.White;
            this.btnReturn.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnReturn.Location = new System.Drawing.Point(11, 674);
            this.btnReturn.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnReturn.Name = "btnReturn";
            this.btnReturn.Size = new System.Drawing.Size(108, 41);
            this.btnReturn.TabIndex = 97;
            this.btnReturn.Text = "Finish";
            this.btnReturn.UseVisualStyleBackColor = false;
            this.btnReturn.Click += new System.EventHandler(this.btnHome_Click);
            // 
            // pnlParaTools
            // 
            this.pnlParaTools.BackColor = System.Drawing.Color.Transparent;
            this.pnlParaTools.Controls.Add(this.labelbtnOutlinePara);
            this.pnlParaTools.Controls.Add(this.labelRegionPara);
            this.pnlParaTools.Controls.Add(this.pnlOutlineTools);
            this.pnlParaTools.Controls.Add(this.pnlRegionTools);
            this.pnlParaTools.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlParaTools.ForeColor = System.Drawing.SystemColors.ControlText;
            this.pnlParaTools.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.pnlParaTools.Location = new System.Drawing.Point(0, 0);
            this.pnlParaTools.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pnlParaTools.Name = "pnlParaTools";
            this.pnlParaTools.Size = new System.Drawing.Size(124, 610);
            this.pnlParaTools.TabIndex = 100;
            this.pnlParaTools.Visible = false;
            // 
            // labelbtnOutlinePara
            // 
            this.labelbtnOutlinePara.Image = ((System.Drawing.Image)(resources.GetObject("labelbtnOutlinePara.Image")));
            this.labelbtnOutlinePara.Location = new System.Drawing.Point(66, 15);
            this.labelbtnOutlinePara.Name = "labelbtnOutlinePara";
            this.labelbtnOutlinePara.Size = new System.Drawing.Size(50, 50);
            this.labelbtnOutlinePara.TabIndex = 106;
            this.labelbtnOutlinePara.Text = "Outline";
            this.labelbtnOutlinePara.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            // 
            // labelRegionPara
            // 
            this.labelRegionPara.Image = ((System.Drawing.Image)(resources.GetObject("labelRegionPara.Image")));
            this.labelRegionPara.Location = new System.Drawing.Point(9, 15);
            this.labelRegionPara.Name = "labelRegionPara";
            this.labelRegionPara.Size = new System.Drawing.Size(50, 50);
            this.labelRegionPara.TabIndex = 105;
            this.labelRegionPara.Text = "Region";
            this.labelRegionPara.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            // 
            // pnlOutlineTools
            // 
            this.pnlOutlineTools.Controls.Add(this.btnOLClearAll);
            this.pnlOutlineTools.Controls.Add(this.btnOLStartEndPointSet);
            this.pnlOutlineTools.Controls.Add(this.btnOLClear);
            this.pnlOutlineTools.Controls.Add(this.btnOLSelectAll);
            this.pnlOutlineTools.Controls.Add(this.btnOLSelect);
            this.pnlOutlineTools.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.pnlOutlineTools.Location = new System.Drawing.Point(65, 88);
            this.pnlOutlineTools.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pnlOutlineTools.Name = "pnlOutlineTools";
            this.pnlOutlineTools.Size = new System.Drawing.Size(53, 374);
            this.pnlOutlineTools.TabIndex = 104;
            // 
            // btnOLClearAll
            // 
            this.btnOLClearAll.BackColor = System.Drawing.SystemColors.Control;
            this.btnOLClearAll.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnOLClearAll.BackgroundImage")));
            this.btnOLClearAll.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btnOLClearAll.Location = new System.Drawing.Point(1, 188);
            this.btnOLClearAll.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnOLClearAll.Name = "btnOLClearAll";
            this.btnOLClearAll.Size = new System.Drawing.Size(50, 50);
            this.btnOLClearAll.TabIndex = 6;
            this.btnOLClearAll.UseVisualStyleBackColor = false;
            this.btnOLClearAll.MouseClick += new System.Windows.Forms.MouseEventHandler(this.btnOLClearAll_MouseClick);
            // 
            // btnOLStartEndPointSet
            // 
            this.btnOLStartEndPointSet.BackColor = System.Drawing.SystemColors.Control;
            this.btnOLStartEndPointSet.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btnOLStartEndPointSet.Font = new System.Drawing.Font("Arial Unicode MS", 8.25F);
            this.btnOLStartEndPointSet.Location = new System.Drawing.Point(1, 250);
            this.btnOLStartEndPointSet.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnOLStartEndPointSet.Name = "btnOLStartEndPointSet";
            this.btnOLStartEndPointSet.Size = new System.Drawing.Size(50, 50);
            this.btnOLStartEndPointSet.TabIndex = 104;
            this.btnOLStartEndPointSet.Text = "S/E Point";
            this.btnOLStartEndPointSet.UseVisualStyleBackColor = false;
            this.btnOLStartEndPointSet.Visible = false;
            this.btnOLStartEndPointSet.MouseClick += new System.Windows.Forms.MouseEventHandler(this.btnOLStartEndPointSet_MouseClick);
            // 
            // btnOLClear
            // 
            this.btnOLClear.BackColor = System.Drawing.SystemColors.Control;
            this.btnOLClear.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnOLClear.BackgroundImage")));
            this.btnOLClear.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btnOLClear.Location = new System.Drawing.Point(1, 125);
            this.btnOLClear.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnOLClear.Name = "btnOLClear";
            this.btnOLClear.Size = new System.Drawing.Size(50, 50);
            this.btnOLClear.TabIndex = 5;
            this.btnOLClear.UseVisualStyleBackColor = false;
            this.btnOLClear.MouseClick += new System.Windows.Forms.MouseEventHandler(this.btnOLClear_MouseClick);
            // 
            // btnOLSelectAll
            // 
            this.btnOLSelectAll.BackColor = System.Drawing.SystemColors.Control;
            this.btnOLSelectAll.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnOLSelectAll.BackgroundImage")));
            this.btnOLSelectAll.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btnOLSelectAll.Location = new System.Drawing.Point(1, 62);
            this.btnOLSelectAll.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnOLSelectAll.Name = "btnOLSelectAll";
            this.btnOLSelectAll.Size = new System.Drawing.Size(50, 50);
            this.btnOLSelectAll.TabIndex = 2;
            this.btnOLSelectAll.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.btnOLSelectAll.UseVisualStyleBackColor = false;
            this.btnOLSelectAll.MouseClick += new System.Windows.Forms.MouseEventHandler(this.btnOLSelectAll_MouseClick);
            // 
            // btnOLSelect
            // 
            this.btnOLSelect.BackColor = System.Drawing.SystemColors.Control;
            this.btnOLSelect.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnOLSelect.BackgroundImage")));
            this.btnOLSelect.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btnOLSelect.Location = new System.Drawing.Point(1, 0);
            this.btnOLSelect.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnOLSelect.Name = "btnOLSelect";
            this.btnOLSelect.Size = new System.Drawing.Size(50, 50);
            this.btnOLSelect.TabIndex = 1;
            this.btnOLSelect.UseVisualStyleBackColor = false;
            this.btnOLSelect.MouseClick += new System.Windows.Forms.MouseEventHandler(this.btnOLSelect_MouseClick);
            // 
            // pnlRegionTools
            // 
            this.pnlRegionTools.Controls.Add(this.btnRegionStartEndPointSet);
            this.pnlRegionTools.Controls.Add(this.btnRegionCenterSet);
            this.pnlRegionTools.Controls.Add(this.btnRegionClearAll);
            this.pnlRegionTools.Controls.Add(this.btnRegionClear);
            this.pnlRegionTools.Controls.Add(this.btnRegionSelectAll);
            this.pnlRegionTools.Controls.Add(this.btnRegionSelect);
            this.pnlRegionTools.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.pnlRegionTools.Location = new System.Drawing.Point(8, 88);
            this.pnlRegionTools.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pnlRegionTools.Name = "pnlRegionTools";
            this.pnlRegionTools.Size = new System.Drawing.Size(52, 374);
            this.pnlRegionTools.TabIndex = 103;
            // 
            // btnRegionStartEndPointSet
            // 
            this.btnRegionStartEndPointSet.BackColor = System.Drawing.SystemColors.Control;
            this.btnRegionStartEndPointSet.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btnRegionStartEndPointSet.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnRegionStartEndPointSet.Location = new System.Drawing.Point(1, 312);
            this.btnRegionStartEndPointSet.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnRegionStartEndPointSet.Name = "btnRegionStartEndPointSet";
            this.btnRegionStartEndPointSet.Size = new System.Drawing.Size(50, 50);
            this.btnRegionStartEndPointSet.TabIndex = 6;
            this.btnRegionStartEndPointSet.Text = "S/E Point";
            this.btnRegionStartEndPointSet.UseVisualStyleBackColor = false;
            this.btnRegionStartEndPointSet.Visible = false;
            this.btnRegionStartEndPointSet.MouseClick += new System.Windows.Forms.MouseEventHandler(this.btnRegionStartEndPointSet_MouseClick);
            // 
            // btnRegionCenterSet
            // 
            this.btnRegionCenterSet.BackColor = System.Drawing.SystemColors.Control;
            this.btnRegionCenterSet.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btnRegionCenterSet.Font = new System.Drawing.Font("Arial Unicode MS", 8.25F);
            this.btnRegionCenterSet.Location = new System.Drawing.Point(1, 250);
            this.btnRegionCenterSet.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnRegionCenterSet.Name = "btnRegionCenterSet";
            this.btnRegionCenterSet.Size = new System.Drawing.Size(50, 50);
            this.btnRegionCenterSet.TabIndex = 5;
            this.btnRegionCenterSet.Text = "Center Point";
            this.btnRegionCenterSet.UseVisualStyleBackColor = false;
            this.btnRegionCenterSet.Visible = false;
            this.btnRegionCenterSet.MouseClick += new System.Windows.Forms.MouseEventHandler(this.btnRegionCenterSet_MouseClick);
            // 
            // btnRegionClearAll
            // 
            this.btnRegionClearAll.BackColor = System.Drawing.SystemColors.Control;
            this.btnRegionClearAll.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnRegionClearAll.BackgroundImage")));
            this.btnRegionClearAll.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btnRegionClearAll.Location = new System.Drawing.Point(1, 188);
            this.btnRegionClearAll.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnRegionClearAll.Name = "btnRegionClearAll";
            this.btnRegionClearAll.Size = new System.Drawing.Size(50, 50);
            this.btnRegionClearAll.TabIndex = 3;
            this.btnRegionClearAll.UseVisualStyleBackColor = false;
            this.btnRegionClearAll.MouseClick += new System.Windows.Forms.MouseEventHandler(this.btnRegionClearAll_MouseClick);
            // 
            // btnRegionClear
            // 
            this.btnRegionClear.BackColor = System.Drawing.SystemColors.Control;
            this.btnRegionClear.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnRegionClear.BackgroundImage")));
            this.btnRegionClear.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btnRegionClear.Location = new System.Drawing.Point(1, 125);
            this.btnRegionClear.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnRegionClear.Name = "btnRegionClear";
            this.btnRegionClear.Size = new System.Drawing.Size(50, 50);
            this.btnRegionClear.TabIndex = 2;
            this.btnRegionClear.UseVisualStyleBackColor = false;
            this.btnRegionClear.MouseClick += new System.Windows.Forms.MouseEventHandler(this.btnRegionClear_MouseClick);
            // 
            // btnRegionSelectAll
            // 
            this.btnRegionSelectAll.BackColor = System.Drawing.SystemColors.Control;
            this.btnRegionSelectAll.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnRegionSelectAll.BackgroundImage")));
            this.btnRegionSelectAll.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btnRegionSelectAll.Location = new System.Drawing.Point(1, 62);
            this.btnRegionSelectAll.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnRegionSelectAll.Name = "btnRegionSelectAll";
            this.btnRegionSelectAll.Size = new System.Drawing.Size(50, 50);
            this.btnRegionSelectAll.TabIndex = 4;
            this.btnRegionSelectAll.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.btnRegionSelectAll.UseVisualStyleBackColor = false;
            this.btnRegionSelectAll.MouseClick += new System.Windows.Forms.MouseEventHandler(this.btnRegionSelectAll_MouseClick);
            // 
            // btnRegionSelect
            // 
            this.btnRegionSelect.BackColor = System.Drawing.SystemColors.Control;
            this.btnRegionSelect.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnRegionSelect.BackgroundImage")));
            this.btnRegionSelect.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btnRegionSelect.Location = new System.Drawing.Point(1, 0);
            this.btnRegionSelect.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnRegionSelect.Name = "btnRegionSelect";
            this.btnRegionSelect.Size = new System.Drawing.Size(50, 50);
            this.btnRegionSelect.TabIndex = 1;
            this.btnRegionSelect.UseVisualStyleBackColor = false;
            this.btnRegionSelect.MouseClick += new System.Windows.Forms.MouseEventHandler(this.btnRegionSelect_MouseClick);
            // 
            // pnlBCTools
            // 
            this.pnlBCTools.BackColor = System.Drawing.Color.Transparent;
            this.pnlBCTools.Controls.Add(this.btnBCMerge);
            this.pnlBCTools.Controls.Add(this.btnOrgEdge);
            this.pnlBCTools.Controls.Add(this.btnBCDisconnect);
            this.pnlBCTools.Controls.Add(this.btnBCClose);
            this.pnlBCTools.Controls.Add(this.btnBCConnect);
            this.pnlBCTools.Controls.Add(this.btnBCRemoved);
            this.pnlBCTools.Controls.Add(this.btnBCAdd);
            this.pnlBCTools.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlBCTools.ForeColor = System.Drawing.SystemColors.ControlText;
            this.pnlBCTools.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.pnlBCTools.Location = new System.Drawing.Point(0, 0);
            this.pnlBCTools.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pnlBCTools.Name = "pnlBCTools";
            this.pnlBCTools.Size = new System.Drawing.Size(124, 610);
            this.pnlBCTools.TabIndex = 102;
            this.pnlBCTools.Visible = false;
            // 
            // btnBCMerge
            // 
            this.btnBCMerge.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btnBCMerge.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnBCMerge.Location = new System.Drawing.Point(11, 358);
            this.btnBCMerge.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnBCMerge.Name = "btnBCMerge";
            this.btnBCMerge.Size = new System.Drawing.Size(55, 69);
            this.btnBCMerge.TabIndex = 88;
            this.btnBCMerge.Text = "Merge";
            this.btnBCMerge.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.btnBCMerge.UseVisualStyleBackColor = true;
            this.btnBCMerge.Click += new System.EventHandler(this.btnBCMerge_Click);
            // 
            // btnOrgEdge
            // 
            this.btnOrgEdge.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btnOrgEdge.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnOrgEdge.Image = ((System.Drawing.Image)(resources.GetObject("btnOrgEdge.Image")));
            this.btnOrgEdge.Location = new System.Drawing.Point(11, 475);
            this.btnOrgEdge.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnOrgEdge.Name = "btnOrgEdge";
            this.btnOrgEdge.Size = new System.Drawing.Size(55, 69);
            this.btnOrgEdge.TabIndex = 87;
            this.btnOrgEdge.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.btnOrgEdge.UseVisualStyleBackColor = true;
            this.btnOrgEdge.Click += new System.EventHandler(this.btnOrgEdge_Click);
            // 
            // btnBCDisconnect
            // 
            this.btnBCDisconnect.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btnBCDisconnect.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnBCDisconnect.Image = ((System.Drawing.Image)(resources.GetObject("btnBCDisconnect.Image")));
            this.btnBCDisconnect.Location = new System.Drawing.Point(11, 219);
            this.btnBCDisconnect.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnBCDisconnect.Name = "btnBCDisconnect";
            this.btnBCDisconnect.Size = new System.Drawing.Size(55, 69);
            this.btnBCDisconnect.TabIndex = 6;
            this.btnBCDisconnect.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.btnBCDisconnect.UseVisualStyleBackColor = true;
            this.btnBCDisconnect.Click += new System.EventHandler(this.btnBCDisconnect_Click);
            // 
            // btnBCClose
            // 
            this.btnBCClose.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btnBCClose.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnBCClose.Image = ((System.Drawing.Image)(resources.GetObject("btnBCClose.Image")));
            this.btnBCClose.Location = new System.Drawing.Point(11, 288);
            this.btnBCClose.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnBCClose.Name = "btnBCClose";
            this.btnBCClose.Size = new System.Drawing.Size(55, 69);
            this.btnBCClose.TabIndex = 4;
            this.btnBCClose.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.btnBCClose.UseVisualStyleBackColor = true;
            this.btnBCClose.Click += new System.EventHandler(this.btnBCClose_Click);
            // 
            // btnBCConnect
            // 
            this.btnBCConnect.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btnBCConnect.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnBCConnect.Image = ((System.Drawing.Image)(resources.GetObject("btnBCConnect.Image")));
            this.btnBCConnect.Location = new System.Drawing.Point(11, 150);
            this.btnBCConnect.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnBCConnect.Name = "btnBCConnect";
            this.btnBCConnect.Size = new System.Drawing.Size(55, 69);
            this.btnBCConnect.TabIndex = 3;
            this.btnBCConnect.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.btnBCConnect.UseVisualStyleBackColor = true;
            this.btnBCConnect.Click += new System.EventHandler(this.btnBCConnect_Click);
            // 
            // btnBCRemoved
            // 
            this.btnBCRemoved.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btnBCRemoved.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnBCRemoved.Image = ((System.Drawing.Image)(resources.GetObject("btnBCRemoved.Image")));
            this.btnBCRemoved.Location = new System.Drawing.Point(11, 81);
            this.btnBCRemoved.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnBCRemoved.Name = "btnBCRemoved";
            this.btnBCRemoved.Size = new System.Drawing.Size(55, 69);
            this.btnBCRemoved.TabIndex = 1;
            this.btnBCRemoved.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.btnBCRemoved.UseVisualStyleBackColor = true;
            this.btnBCRemoved.Click += new System.EventHandler(this.btnBCRemoved_Click);
            // 
            // btnBCAdd
            // 
            this.btnBCAdd.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btnBCAdd.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnBCAdd.Image = ((System.Drawing.Image)(resources.GetObject("btnBCAdd.Image")));
            this.btnBCAdd.Location = new System.Drawing.Point(11, 12);
            this.btnBCAdd.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnBCAdd.Name = "btnBCAdd";
            this.btnBCAdd.Size = new System.Drawing.Size(55, 69);
            this.btnBCAdd.TabIndex = 0;
            this.btnBCAdd.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.btnBCAdd.UseVisualStyleBackColor = true;
            this.btnBCAdd.Click += new System.EventHandler(this.btnBCAdd_Click);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "弓型.bmp");
            this.imageList1.Images.SetKeyName(1, "Z型.bmp");
            // 
            // tsADD
            // 
            this.tsADD.Name = "tsADD";
            this.tsADD.Size = new System.Drawing.Size(155, 22);
            this.tsADD.Text = "ADD";
            this.tsADD.Click += new System.EventHandler(this.tsADD_Click);
            // 
            // tsDelete
            // 
            this.tsDelete.Name = "tsDelete";
            this.tsDelete.Size = new System.Drawing.Size(155, 22);
            this.tsDelete.Text = "DELETE";
            this.tsDelete.Click += new System.EventHandler(this.tsDelete_Click);
            // 
            // tsSplit
            // 
            this.tsSplit.Name = "tsSplit";
            this.tsSplit.Size = new System.Drawing.Size(155, 22);
            this.tsSplit.Text = "SPLIT";
            this.tsSplit.Click += new System.EventHandler(this.tsSplit_Click);
            // 
            // tsConnect
            // 
            this.tsConnect.Name = "tsConnect";
            this.tsConnect.Size = new System.Drawing.Size(155, 22);
            this.tsConnect.Text = "CONNECT";
            this.tsConnect.Click += new System.EventHandler(this.tsConnect_Click);
            // 
            // tsDisconnect
            // 
            this.tsDisconnect.Name = "tsDisconnect";
            this.tsDisconnect.Size = new System.Drawing.Size(155, 22);
            this.tsDisconnect.Text = "DISCONNECT";
            this.tsDisconnect.Click += new System.EventHandler(this.tsDisconnect_Click);
            // 
            // tsCPAction
            // 
            this.tsCPAction.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsMove,
            this.tsADD,
            this.tsDelete,
            this.toolStripSeparator3,
            this.tsSplit,
            this.tsConnect,
            this.tsDisconnect,
            this.tsClosed,
            this.tsToStraight,
            this.tsToSmooth});
            this.tsCPAction.Name = "tsStitchParaPOPMenu";
            this.tsCPAction.Size = new System.Drawing.Size(156, 208);
            // 
            // tsMove
            // 
            this.tsMove.Name = "tsMove";
            this.tsMove.Size = new System.Drawing.Size(155, 22);
            this.tsMove.Text = "MOVE";
            this.tsMove.Click += new System.EventHandler(this.tsMove_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(152, 6);
            // 
            // tsClosed
            // 
            this.tsClosed.Name = "tsClosed";
            this.tsClosed.Size = new System.Drawing.Size(155, 22);
            this.tsClosed.Text = "CLOSED";
            this.tsClosed.Click += new System.EventHandler(this.tsClosed_Click);
            // 
            // tsToStraight
            // 
            this.tsToStraight.Name = "tsToStraight";
            this.tsToStraight.Size = new System.Drawing.Size(155, 22);
            this.tsToStraight.Text = "STRAIGHT";
            this.tsToStraight.Click += new System.EventHandler(this.tsToStraight_Click);
            // 
            // tsToSmooth
            // 
            this.tsToSmooth.Name = "tsToSmooth";
            this.tsToSmooth.Size = new System.Drawing.Size(155, 22);
            this.tsToSmooth.Text = "SMOOTH";
            this.tsToSmooth.Click += new System.EventHandler(this.tsToSmooth_Click);
            // 
            // imglstCPTools
            // 
            this.imglstCPTools.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imglstCPTools.ImageStream")));
            this.imglstCPTools.TransparentColor = System.Drawing.Color.Transparent;
            this.imglstCPTools.Images.SetKeyName(0, "Outline_On.png");
            this.imglstCPTools.Images.SetKeyName(1, "BC_Add.png");
            this.imglstCPTools.Images.SetKeyName(2, "BC_Add_Off.png");
            this.imglstCPTools.Images.SetKeyName(3, "BC_Closed.png");
            this.imglstCPTools.Images.SetKeyName(4, "BC_Closed_Off.png");
            this.imglstCPTools.Images.SetKeyName(5, "BC_Connect.png");
            this.imglstCPTools.Images.SetKeyName(6, "BC_Connect_Off.png");
            this.imglstCPTools.Images.SetKeyName(7, "BC_Disconnect.png");
            this.imglstCPTools.Images.SetKeyName(8, "BC_Disconnect_Off.png");
            this.imglstCPTools.Images.SetKeyName(9, "BC_Removed.png");
            this.imglstCPTools.Images.SetKeyName(10, "BC_Removed_Off.png");
            this.imglstCPTools.Images.SetKeyName(11, "Outline_Off.png");
            // 
            // cursor32List
            // 
            this.cursor32List.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("cursor32List.ImageStream")));
            this.cursor32List.TransparentColor = System.Drawing.Color.Transparent;
            this.cursor32List.Images.SetKeyName(0, "colorPicker");
            // 
            // splitContainer1
            // 
            this.splitContainer1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.splitContainer1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.AutoScroll = true;
            this.splitContainer1.Panel1.Controls.Add(this.pictureBox);
            this.splitContainer1.Panel1.Scroll += new System.Windows.Forms.ScrollEventHandler(this.splitContainer1_Panel1_Scroll);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.pnlColorBlock);
            this.splitContainer1.Size = new System.Drawing.Size(799, 733);
            this.splitContainer1.SplitterDistance = 541;
            this.splitContainer1.TabIndex = 100;
            this.splitContainer1.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.splitContainer1_SplitterMoved);
            // 
            // splitContainer2
            // 
            this.splitContainer2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.splitContainer2.Location = new System.Drawing.Point(0, 38);
            this.splitContainer2.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.splitContainer2.Name = "splitContainer2";
            // 
            // splitContainer2.Panel1
            // 
            this.splitContainer2.Panel1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("splitContainer2.Panel1.BackgroundImage")));
            this.splitContainer2.Panel1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.splitContainer2.Panel1.Controls.Add(this.btnReturn);
            this.splitContainer2.Panel1.Controls.Add(this.pnlLeftTools);
            // 
            // splitContainer2.Panel2
            // 
            this.splitContainer2.Panel2.Controls.Add(this.splitContainer1);
            this.splitContainer2.Size = new System.Drawing.Size(932, 733);
            this.splitContainer2.SplitterDistance = 129;
            this.splitContainer2.TabIndex = 101;
            // 
            // pnlLeftTools
            // 
            this.pnlLeftTools.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlLeftTools.AutoScroll = true;
            this.pnlLeftTools.BackColor = System.Drawing.Color.Transparent;
            this.pnlLeftTools.Controls.Add(this.pnlParaTools);
            this.pnlLeftTools.Controls.Add(this.pnlCR);
            this.pnlLeftTools.Controls.Add(this.pnlBCTools);
            this.pnlLeftTools.Location = new System.Drawing.Point(2, 0);
            this.pnlLeftTools.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pnlLeftTools.Name = "pnlLeftTools";
            this.pnlLeftTools.Size = new System.Drawing.Size(124, 610);
            this.pnlLeftTools.TabIndex = 103;
            // 
            // PicStitchMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.ClientSize = new System.Drawing.Size(932, 802);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.tsMain);
            this.Controls.Add(this.splitContainer2);
            this.Font = new System.Drawing.Font("Arial Unicode MS", 8.25F);
            this.ForeColor = System.Drawing.SystemColors.ControlText;
            this.KeyPreview = true;
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(940, 840);
            this.Name = "PicStitchMain";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Build Stitch";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.PicStitchMain_FormClosing);
            this.Load += new System.EventHandler(this.PicStitchMain_Load);
            this.SizeChanged += new System.EventHandler(this.PicStitchMain_SizeChanged);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.PicStitchMain_KeyDown);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.PicStitchMain_KeyUp);
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
            this.pnlCR.ResumeLayout(false);
            this.pnlCR.PerformLayout();
            this.pnlColorBlock.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picBlock6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picBlock5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picBlock4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picBlock3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picBlock2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picBlock1)).EndInit();
            this.tsMain.ResumeLayout(false);
            this.tsMain.PerformLayout();
            this.pnlParaTools.ResumeLayout(false);
            this.pnlOutlineTools.ResumeLayout(false);
            this.pnlRegionTools.ResumeLayout(false);
            this.pnlBCTools.ResumeLayout(false);
            this.tsCPAction.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).EndInit();
            this.splitContainer2.ResumeLayout(false);
            this.pnlLeftTools.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

    }
}
