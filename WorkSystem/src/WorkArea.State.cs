using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using CommonLib;

namespace WorkSystem
{
    /// <summary>
    /// The work area's state: the constructor, the fields behind its properties, the events it
    /// raises to the host, and the view members (zoom, pan, painting, coordinates) that the rest
    /// of WorkArea and the tools use.
    /// </summary>
    public partial class WorkArea : UserControl
    {
        #region Constructor

        public WorkArea()
        {
            InitializeComponent();

            GraphicsData = new GraphicsList();
            BlockPaintUndoManager = new UndoManager();
            GraftParaData = new GraftPara();

            IndexFont = new Font("Arial", 8f, FontStyle.Regular);
            DataFont = new Font("Arial", 7f, FontStyle.Regular);

        }

        #endregion

        #region Events

        /// <summary>
        /// Raised after every repaint and after a tool finished on a double click: the host
        /// refreshes its tool bar and menu states.
        /// </summary>
        public event StatusChangedEventHandler StatusChangedEvent;

        /// <summary>
        /// Raised on every mouse action over the canvas and rulers: the host shows PointerXY,
        /// ZoomScale and the stitch counts.
        /// </summary>
        public event InformationChangedEventHandler InformationChangedEvent;

        /// <summary>
        /// Raised when a colour is picked in the work area (ColorSetting 1 = pen colour).
        /// </summary>
        public event ColorChangedEventHandler ColorChangedEvent;

        #endregion

        #region Data and tools

        /// <summary>All shapes, stitches and the undo buffer of the design.</summary>
        public GraphicsList GraphicsData;

        /// <summary>Undo buffer of the block designer's paint mode.</summary>
        internal UndoManager BlockPaintUndoManager;

        /// <summary>The tools, indexed by DrawToolType.</summary>
        private GraphicTool[] drawTools;

        private DrawToolType _activeTool = DrawToolType.Pointer;
        private DrawToolType _preActiveTool = DrawToolType.Pointer;
        private AppType _appName = AppType.EZDesign;

        /// <summary>Cursors built from the cursor image lists, indexed by CursorTypes.</summary>
        internal Cursor[] UDCursor;

        /// <summary>The language text of a colours dialog; none is opened by WorkArea itself.</summary>
        private CommonLib.ColorsControl ColorsCtrlDlg;

        internal frmPreviewAll PreviewAllDlg;
        internal frmMarkPreview formMarkPreview;
        internal frmMotifPreview formMotifPreview;

        internal GraftPara GraftParaData;

        #endregion

        #region View state

        private float _zoomScale = 1f;
        private float _realScaleX = 1f;
        private float _realScaleY = 1f;
        private float _unitScale = 1f;
        private float _dpiX = 96f;
        private float _dpiY = 96f;
        private float _canvasWidth;
        private float _canvasHeight;
        /// <summary>Grid spacing in mm.</summary>
        private float _gridSpace = 10f;
        /// <summary>Largest side, in pixels, an imported image is scaled down to.</summary>
        private float _imageMaxSize = 1024f;
        private float _fontStitchGauge = 0.4f;
        private float _fontStitchLength = 3f;
        private float _measureD;
        private float _measureDX;
        private float _measureDY;

        /// <summary>Screen position of the data origin inside picWorkArea.</summary>
        private PointF _pan = new PointF(0f, 0f);
        private PointF _IndicatorXY = new PointF(0f, 0f);
        private PointF _stitchPoint = new PointF(0f, 0f);
        private PointF _stitchStartPt = new PointF(0f, 0f);
        private PointF _stitchEndPt = new PointF(0f, 0f);
        internal PointF PointForAddIn = new PointF(0f, 0f);
        internal PointF MeasurePt1 = new PointF(0f, 0f);
        internal PointF MeasurePt2 = new PointF(0f, 0f);

        private RectangleF _hoopRectangle = new RectangleF(0f, 0f, 0f, 0f);
        private RectangleF _selectedRectangle = new RectangleF(0f, 0f, 0f, 0f);
        private GraphicShape _resizedObj;
        internal GraphicShape SelLibShape;

        private Bitmap _imageBuffer;
        private Bitmap _bmp3D;
        internal Bitmap FabricPattern;
        internal Bitmap BlockTempImage;

        private bool _bImageBuff;
        private bool _showPopupMenu = true;
        private bool _bMultiPointsTool;
        private bool _gridEnabled;
        private bool _gridSnap;
        private bool _gridLine = true;
        private bool _hoopVisible = true;
        private bool _axisVisible = true;
        private bool _stitchVisible = true;
        private bool _imageVisible = true;
        private bool _showJump = true;
        private bool _showNeedle;
        private bool _showIndex;
        private bool _showData;
        private bool _showOverlap;
        private bool _runStitch;
        private bool _runAuto;
        private bool _allImageLocked;
        private bool _QuiltLocked;
        private bool _bBlockPaintMode;
        private bool _bXRemoveRef;
        private bool _bYRemoveRef;
        private bool _bLoadRealSize;
        private bool _bHiQuality;
        private bool _objectIsClosed;
        private bool _fontVisible = true;
        private bool _fontOutlineVisible = true;
        private bool _fontBlockVisible = true;
        private bool _fontSkeletonVisible = true;
        private bool _fontStitchJumpVisible = true;
        private bool _outlineVisible = true;
        private bool _patternVisible = true;
        private bool _patternTextVisible = true;

        /// <summary>Painting is skipped while false.</summary>
        internal bool bPaint = true;
        internal bool bWaiting;
        internal bool bBuildData = true;
        internal bool bDrawEditPoint;
        internal bool bDrawGroupSelect;
        internal bool bDrawMeasure;
        internal bool bDrawPresetObject;
        internal bool bDrawRegionSelect;
        internal bool bEditPoints;
        internal bool bMultiSelect = true;
        internal bool CanAddPoint;
        internal bool QuiltVisible = true;
        internal bool IsListInfo;
        internal bool ForceCloseApp;
        internal bool RefLineEnabled = true;
        internal bool CanAddRefLineX = true;
        internal bool CanAddRefLineY = true;
        internal bool CanMoveRefLineX = true;
        internal bool CanMoveRefLineY = true;
        internal bool CanDeleteRefLineX = true;
        internal bool CanDeleteRefLineY = true;
        internal bool bRotateHoop;
        internal bool LockFont;
        public bool DrawFilled;
        internal bool ClosePath;

        private int _currHoopIdx;
        private int _fabricColorIdx;
        private int _XRefIdx = -1;
        private int _YRefIdx = -1;
        /// <summary>0 simulator, 1 production, 2 sew.</summary>
        private int _runType;
        private int _stepNum = 1;
        /// <summary>0 none, 1 2D stitch preview, 2 3D.</summary>
        private int _previewType;
        private int _printDataIdx;
        private int _printColorCount;
        private int _CopyCount = 1;
        private int _CopySpace = 10;
        private int _selPointIdx = -1;
        private int _fontLetterID = -1;
        private int _lettersNum;
        internal int ImageColors = 16;
        public int LineWidth = 1;
        private int _sysDesignMode;

        private short _currMotifType;
        private string[] _letterArray;
        private int[] _unicodeArray;

        #endregion

        #region Files and folders

        private string _currFilePath = "";
        private string _currFileName = "";
        private string _zhsFilePath = "";
        private string _impFilePath = "";
        private string _impFileName = "";
        private string _impImagePath = "";
        private string _extName = "";
        private string _fabricName = "";
        private string _fabricTypeNo = "";
        private string _currMotifName = "";
        private string FODFontName = "";
        internal string CursorObject = "";
        internal string ImageFileName = "";

        // Folders, relative to the program folder until InitFolder prefixes it.
        private string FontFolder = "Font";
        private string MarkFolder = "Mark";
        private string MotifFolder = "Motif";
        private string FabricFolder = "Fabric";
        private string PatternFolder = "Pattern";
        private string UserFolder = "UserDesign";
        private string myFontFolder = "myFont";
        private string myMarkFolder = "myMark";
        private string myMotifFolder = "myMotif";

        // File heads: an ID string, then a version string.
        private string SEDFileID = "IXNORIO:sed";
        /// <summary>Version of the shape records (ReadSED/ReadBLK/ReadQTB accept 1.0, T1.0, T1.1, 1.1, 1.11).</summary>
        private string FileVersion = "1.11";
        private string BLKFileID = "IXNORIO:blk";
        private string BLKFileVersion = "1.0";
        private string FODFileID = "IXNORIO:udf";
        /// <summary>From 1.1 on, a font file carries the stitch gauge and length.</summary>
        private string FODFileVersion = "1.1";
        private string FPDFileID = "IXNORIO:fpd";
        /// <summary>1.1: the pattern blocks carry underlay and line length (WriteFPDFile writes them).</summary>
        private string FPDFileVersion = "1.1";
        private string IMFFileID = "IXNORIO:imf";
        private string IMFFileVersion = "1.0";
        private string MKFFileID = "IXNORIO:mkf";
        private string MKFFileVersion = "1.0";
        private string MTFFileID = "IXNORIO:mtf";
        private string MTFFileVersion = "1.0";
        private string QTBFileID = "IXNORIO:qtb";
        private string QTBFileVersion = "1.0";

        #endregion

        #region Colours and lists

        private Color _gridColor = Color.LightGray;
        private Color _fabricColor = Color.White;
        private Color _XRefColor = Color.Blue;
        private Color _YRefColor = Color.Blue;
        public Color PenColor = Color.Black;
        public Color FillColor = Color.White;
        private Color _paintLeftColor = Color.Black;
        private Color _paintRightColor = Color.White;
        internal Color IndexColor = Color.Black;
        internal Color DataColor = Color.DarkGreen;
        private Color[] _OverlapColor = new Color[6];
        internal Font IndexFont;
        internal Font DataFont;

        private List<float> _XReferenceList = new List<float>();
        private List<float> _YReferenceList = new List<float>();
        private List<clsHoopData> _hoopData = new List<clsHoopData>();
        internal List<int> EditIdxList = new List<int>();
        private List<int> DeleteIdxList = new List<int>();
        private List<PointF> _activePointList = new List<PointF>();
        private List<PointF> _edgeList = new List<PointF>();
        private List<PointF> _needleList = new List<PointF>();
        private List<PointF> _startPointList = new List<PointF>();
        private List<PointF> _endPointList = new List<PointF>();
        internal List<PointF> SelectedRegion = new List<PointF>();
        internal List<PointF> BlockLeftPts = new List<PointF>();
        internal List<PointF> BlockRightPts = new List<PointF>();

        private ZH_StitchGlobal.VectorPathType _activeLineType = ZH_StitchGlobal.VectorPathType.UnDefined;
        private ZH_StitchGlobal.VectorPathType _pathType = ZH_StitchGlobal.VectorPathType.Polyline;
        private PicStitch.OutlineInterpolation _outlineInter;
        private shapeStitch _selectedStitch;

        /// <summary>Block types of GetBlockType that carry start/end direction data.</summary>
        private enum shapeType
        {
            BezierBlock = 0,
            PolylineBlock = 4
        }

        #endregion

        #region Properties

        /// <summary>
        /// The tool the mouse drives. Setting it ends any pending multi-point drawing, tool
        /// preview or region drag and shows the tool's cursor.
        /// </summary>
        public DrawToolType ActiveTool
        {
            get
            {
                return _activeTool;
            }
            set
            {
                _activeTool = value;
                bMultiPointsTool = false;
                bDrawRegionSelect = false;
                _activePointList.Clear();
                _activeLineType = ZH_StitchGlobal.VectorPathType.UnDefined;

                if (drawTools != null && drawTools[(int)_activeTool] != null)
                {
                    Cursor toolCursor = drawTools[(int)_activeTool].ToolCursor;
                    panelWorkArea.Cursor = toolCursor != null ? toolCursor : Cursors.Default;
                }

                if (StatusChangedEvent != null)
                {
                    StatusChangedEvent(this, new EventArgs());
                }
                Refresh();
            }
        }

        /// <summary>The application the work area was initialised for.</summary>
        public AppType AppName
        {
            get
            {
                return _appName;
            }
        }

        /// <summary>Screen pixels per data unit. Setting it resizes the draw area.</summary>
        public float ZoomScale
        {
            get
            {
                return _zoomScale;
            }
            set
            {
                if (value <= 0)
                {
                    return;
                }
                _zoomScale = value;
                ResizeDrawArea();
                if (_previewType == 1)
                {
                    DrawStitchPreview();
                }
                else if (_runStitch)
                {
                    DrawStitches();
                }
                Refresh();
            }
        }

        /// <summary>Screen position of the data origin inside the canvas.</summary>
        public PointF Pan
        {
            get
            {
                return _pan;
            }
        }

        #endregion

        #region Win32

        /// <summary>
        /// user32's EnableScrollBar; the stand-in in stubs/User32 does its job through WinForms.
        /// </summary>
        private static bool EnableScrollBar(IntPtr hWnd, int wSBflags, uint wArrows)
        {
            return WorkSystem.Win32.User32.EnableScrollBar(hWnd, wSBflags, wArrows);
        }

        #endregion
    }
}
