/*
 * A dialog for choosing where each stitch block starts and ends along its outline. The constructor
 * clones the caller's blocks into an editing list and computes one bounding box over all of them.
 * That box fits both the large preview and the list-view thumbnails. Selecting a thumbnail
 * rebuilds the outline in screen coordinates, samples needle points along it, and places the S and
 * E markers. Dragging a marker snaps it to the outline; releasing the mouse turns the move into a
 * run of needle points stored on the edited clone. OK copies each clone back into the caller's
 * list through CopyNewStitchList; Cancel closes without doing so.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using PicStitch;
using CommonLib;

namespace WorkSystem
{
    /// <summary>
    /// Modal form; its result is DialogResult.OK only when btnOK_Click succeeds, and
    /// DialogResult.Cancel through btnCancel.
    /// </summary>
    public class frmSetStartEnd : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Button btnOK;

        private System.Windows.Forms.Button btnCancel;

        private System.Windows.Forms.ImageList imgList;
        private System.Windows.Forms.GroupBox grpBlock;
        private System.Windows.Forms.ListView listViewStitch;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button btnDefault;
        private System.Windows.Forms.Button btnReset;
        private System.Windows.Forms.PictureBox picStitchBlock;
        private Label lblBackcolor;
        private Button btnBackcolor;
        private Label label1;
        
        /// <summary>
        /// Outline points of the selected block, already in screen coordinates, because SetEdgePath
        /// passes each point through Transform.
        /// </summary>
        private List<PointF> _edgeList = new List<PointF>();          // 外型
        /// <summary>
        /// Needle points sampled along _edgeList at spacing _pitch, in screen coordinates; the
        /// start and end runs are picked from these by index.
        /// </summary>
        private List<PointF> _needleList = new List<PointF>();        // Edge型針點(initial)
        /// <summary>
        /// Run of needle points from the dragged start marker back to the algorithm's start point,
        /// stored in pattern coordinates (ReTransform), so DrawNeedle converts them back to draw
        /// them.
        /// </summary>
        private List<PointF> _startPointList = new List<PointF>();    // 手工輸入的繡針路徑
        /// <summary>
        /// Same as _startPointList but for the end marker, ordered from the algorithm's end point
        /// towards the new one.
        /// </summary>
        private List<PointF> _endPointList = new List<PointF>();  // 手工輸入的繡針路徑

        /// <summary>
        /// Rebuilt on every list selection from _edgeList; it is null until a block has been
        /// selected.
        /// </summary>
        private OutlineInterpolation _outlineInter;
        /// <summary>
        /// Taken from the first edge of the selected block; decides whether DrawEdge joins points
        /// with lines or Beziers.
        /// </summary>
        private ZH_StitchGlobal.VectorPathType _pathType = ZH_StitchGlobal.VectorPathType.VectorPath_BSpline;

        /// <summary>
        /// The caller's list; this form writes to it only in btnOK_Click.
        /// </summary>
        private List<shapeStitch> _srcStitchShapeList;        // 檔案讀入的Stitch List
        private List<shapeStitch> _tempStitchShapeList = new List<shapeStitch>();        // 編輯用的Stitch List(從原來的複製)

        /// <summary>
        /// Union of all non-empty transfer rectangles across every block, so each block is drawn at
        /// the same scale and position in the preview and the thumbnails.
        /// </summary>
        private float _minX;    // 繡片的最大和最小位置
        private float _maxX;
        private float _minY;
        private float _maxY;

        /// <summary>
        /// Screen pixels per pattern unit for the preview, set in InitStitchShapeList.
        /// </summary>
        private float _zoomScale = 1.0f;
        
        /// <summary>
        /// Index of the selected block, -1 until the list view reports a selection; handlers that
        /// index lists check it first.
        /// </summary>
        private int _currentIdx = -1;

        /// <summary>
        /// Screen offset added after zooming so the bounding box is centred in picStitchBlock.
        /// </summary>
        private PointF _pan;     // pan垂直和水平的轉移(為了置中)

        /// <summary>
        /// Screen-space positions; the start and end markers are what DrawLabel draws and
        /// CheckLocation hit-tests.
        /// </summary>
        PointF _currentPt = new PointF(0.0f, 0.0f);            //　FocusMarker的目前位置
        private PointF _stitchStartPt = new PointF(0.0f, 0.0f);     // StitchStart的位置
        private PointF _stitchEndPt = new PointF(0.0f, 0.0f);       // StitchEnd的位置
        /// <summary>
        /// 0 when the start marker is being dragged, 1 for the end marker, -1 for none.
        /// </summary>
        private int _iMoveLabel;
        /// <summary>
        /// Needle spacing in screen pixels, either the block's line stitch length or 2, multiplied
        /// by _realScale.
        /// </summary>
        private float _pitch;           // 不讓繡針重疊在起迄點
        
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Pixels per millimetre, DpiX / 25.4; at 96 dpi this is about 3.78.
        /// </summary>
        private float _realScale = 1.0f;       // 實際圖型和畫面比例(畫面使用96dpi)
        /// <summary>
        /// InitializeComponent must run first so picStitchBlock and imgList have their sizes before
        /// the fit scale and thumbnails are computed.
        /// </summary>
        public frmSetStartEnd(List<shapeStitch> StitchShapeList)
        {
            InitializeComponent();

            // A reference, not a copy; it is only read here until OK writes the edits back.
            _srcStitchShapeList = StitchShapeList;
            InitStitchShapeList(StitchShapeList);
            ListStitchObject();

            // 實際圖型和畫面比例(畫面使用96dpi)
            Graphics g = this.CreateGraphics();            
            // 25.4 mm per inch turns dots per inch into dots per millimetre.
            _realScale = g.DpiX / 25.4f;
            g.Dispose();
        }
        // Stitch圖型置中
        private void InitStitchShapeList(List<shapeStitch> StitchShapeList)
        {
            // Clones every block, turns off jump drawing on the clone, and grows the shared
            // bounding box from each clone's transfer rectangle.
            try
            {
                bool bFirst = true;
                for (int z = 0; z < StitchShapeList.Count; z++)
                {
                    // Edits go to the clone, so the caller's block changes only when OK copies
                    // them back.
                    shapeStitch stitchShape = (shapeStitch)StitchShapeList[z].Clone();                    
                    stitchShape.bDrawJump = false;
                    _tempStitchShapeList.Add(stitchShape);

                    RectangleF RectPt = stitchShape.GetStitchTransferSizeRectangle();
                    // Blocks with an empty rectangle are skipped so they do not pull the box
                    // towards the origin.
                    if (!RectPt.Equals(new RectangleF(0, 0, 0, 0)))
                    {
                        // The first non-empty rectangle seeds all four limits; later ones only
                        // widen them.
                        if (bFirst)
                        {
                            _minX = RectPt.X;
                            _minY = RectPt.Y;
                            _maxX = RectPt.X + RectPt.Width;
                            _maxY = RectPt.Y + RectPt.Height;
                            bFirst = false;
                        }
                        else
                        {
                            if (_minX > RectPt.X) _minX = RectPt.X;
                            if (_minY > RectPt.Y) _minY = RectPt.Y;
                            if (_maxX < (RectPt.X + RectPt.Width)) _maxX = RectPt.X + RectPt.Width;
                            if (_maxY < (RectPt.Y + RectPt.Height)) _maxY = RectPt.Y + RectPt.Height;
                        }
                    }
                }

                // Fits the width with a 32-pixel margin on each side; e.g. width 582 and an extent
                // of 100 gives (582 - 64) / 100 = 5.18.
                _zoomScale = (float)(picStitchBlock.Width - 64) / (_maxX - _minX);
                float fScale = (float)(picStitchBlock.Height - 64)/ (_maxY - _minY);

                // The smaller of the two scales is kept so the box fits in both directions.
                if (fScale < _zoomScale)
                    _zoomScale = fScale;

                // Maps the box midpoint to the centre of the picture; e.g. min 10, max 110, scale
                // 5, width 582: pan = (582 - 600) / 2 = -9, and 60 * 5 - 9 = 291, half of 582.
                _pan = new PointF((picStitchBlock.Width - (_maxX + _minX) * _zoomScale) * 0.5f, (picStitchBlock.Height - (_maxY + _minY) * _zoomScale) * 0.5f);
            }
            catch (Exception ex)
            {
                // A failure is reported and construction carries on with whatever scale and pan
                // were reached.
                MessageBox.Show("Exception:" + ex.Message, "SetStartEnd.InitStitchShapeList Error");
            }
        }
        // 繡花監視畫面
        private void DrawStitch(Graphics g, int BlockIdx)
        {
            // Clears to the picture's back colour, draws the selected clone with the shared zoom
            // and pan, then draws the markers on top.
            try
            {
                shapeStitch stitchBlock = _tempStitchShapeList[BlockIdx];
                g.Clear(picStitchBlock.BackColor);
                stitchBlock.Draw(g, _zoomScale, _pan);

                DrawLabel(g);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Exception:" + ex.Message, "DrawStitch Error");
            }
        }
        // 繡針目前的位置
        private void DrawNeedle(Graphics g, int BlockIdx)
        {
            // Draws a 6-pixel red circle at each point of the start and end runs, converting them
            // from pattern back to screen coordinates.
            shapeStitch stitchBlock = _tempStitchShapeList[BlockIdx];
            Pen ellipsePen = new Pen(Color.Red, 1.0f);

            if (_startPointList.Count > 0)
            {
                for (int i = 0; i < _startPointList.Count; i++)
                {
                    PointF pf = this.Transform(BlockIdx, _startPointList[i]);
                    g.DrawEllipse(ellipsePen, pf.X - 3, pf.Y - 3, 6, 6);
                }
            }
            if (_endPointList.Count > 0)
            {
                for (int i = 0; i < _endPointList.Count; i++)
                {
                    PointF pf = this.Transform(BlockIdx, _endPointList[i]);
                    g.DrawEllipse(ellipsePen, pf.X - 3, pf.Y - 3, 6, 6);
                }
            }
            ellipsePen.Dispose();
        }
        // FocusMarker和繡針位置
        private void DrawLabel(Graphics g)
        {
            // Start marker is a blue 16-pixel square with "S" above-left; end marker is a purple
            // square with "E" below-right.
            Font fontSignal = new Font("Arial", 12, FontStyle.Bold);

            SolidBrush solidBrush = new SolidBrush(Color.Blue);
            // Square centred on the marker point: 8 pixels each way.
            Rectangle rc = new Rectangle((int)_stitchStartPt.X - 8, (int)_stitchStartPt.Y - 8, 16, 16);
            g.FillRectangle(solidBrush, rc);
            g.DrawRectangle(new Pen(Color.Black), rc);
            g.DrawString("S", fontSignal, solidBrush, _stitchStartPt.X - 24, _stitchStartPt.Y - 24);

            // The same brush is reused with a new colour for the end marker.
            solidBrush.Color = Color.Purple;
            rc = new Rectangle((int)_stitchEndPt.X - 8, (int)_stitchEndPt.Y - 8, 16, 16);
            g.FillRectangle(solidBrush, rc);
            g.DrawRectangle(new Pen(Color.Black), rc);
            g.DrawString("E", fontSignal, solidBrush, _stitchEndPt.X + 8, _stitchEndPt.Y + 8);
        }
        /// <summary>
        /// Draws the screen-space outline in light grey as a closed figure.
        /// </summary>
        private void DrawEdge(Graphics g)
        {
            if (_edgeList.Count > 0)
            {
                Pen pen = new Pen(Color.LightGray, 1);
                System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();

                // Any path type other than these two leaves the path empty; AddBeziers needs 1 +
                // 3n points.
                if (_pathType == ZH_StitchGlobal.VectorPathType.VectorPath_BLine)
                    path.AddLines(_edgeList.ToArray());
                else if (_pathType == ZH_StitchGlobal.VectorPathType.VectorPath_BSpline)
                    path.AddBeziers(_edgeList.ToArray());
                // Joins the last point back to the first.
                path.CloseFigure();
                g.DrawPath(pen, path);
                path.Dispose();
                pen.Dispose();
            }
        }
        // 畫edge的針點(Debug用)
        private void DrawEdgeNeedle(Graphics g)
        {
            // Draws every needle point except the last three as red circles.
            if (_needleList.Count > 0)
            {
                Pen ellipsePen = new Pen(Color.Red, 1.0f);
                PointF[] needles = new PointF[_needleList.Count-3];
                _needleList.CopyTo(0, needles, 0, _needleList.Count-3);
                for (int j = 0; j < needles.Length; j++)
                {
                    g.DrawEllipse(ellipsePen, needles[j].X - 3, needles[j].Y - 3, 6, 6);
                }
                ellipsePen.Dispose();
            }
        }
        // 繡花圖型(Bitmap)
        private Image DrawStitchBlock(shapeStitch StitchBlock, int Width, int Height)
        {
            // Renders one block into a new bitmap using the same shared bounding box, with a
            // 2-pixel margin on each side and a black border.
            try
            {
                // For the 33 x 32 thumbnail: scale = (33 - 4) / width of box, checked against the
                // height scale below.
                float fZoomScale = (float)(Width - 4) / (_maxX - _minX);
                float fScale = (float)(Height - 4) / (_maxY - _minY);

                if (fScale < fZoomScale)
                    fZoomScale = fScale;

                // Same centring formula as _pan, applied to the thumbnail size.
                PointF Pan = new PointF((Width - (_maxX + _minX) * fZoomScale) * 0.5f, (Height - (_maxY + _minY) * fZoomScale) * 0.5f);
                Bitmap image = new Bitmap(Width, Height); ;
                Graphics g = Graphics.FromImage(image);
                StitchBlock.Draw(g, fZoomScale, Pan);
                g.DrawRectangle(Pens.Black, 0, 0, Width - 1, Height - 1);

                return image;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Exception:" + ex.Message, "DrawStitchBlock Error");
                return null;
            }
        }
        // 把繡花圖型放到ListView中
        private void ListStitchObject()
        {
            try
            {
                // Thumbnails are made at the image list's size so the list view shows them
                // unscaled.
                int Width = imgList.ImageSize.Width;
                int Height = imgList.ImageSize.Height;
                imgList.Images.Clear();
                for (int Idx = 0; Idx < _tempStitchShapeList.Count; Idx++)
                {
                    shapeStitch StitchBlock = _tempStitchShapeList[Idx];
                    Image img = DrawStitchBlock(StitchBlock, Width, Height);
                    // Images are added in block order, so image index equals block index, which
                    // the items below rely on.
                    imgList.Images.Add(img);
                }

                // 建立listview
                listViewStitch.Items.Clear();

                for (int Idx = 0; Idx < _tempStitchShapeList.Count; Idx++)
                {
                    ListViewItem ListItem = new ListViewItem();
                    // Items are labelled 1-based while ImageIndex stays 0-based.
                    ListItem.Text = (Idx + 1).ToString();
                    ListItem.ImageIndex = Idx;
                    listViewStitch.Items.Add(ListItem);
                }

                // Selecting item 0 lets listViewStitch_SelectedIndexChanged load the first block
                // into the preview.
                if (listViewStitch.Items.Count > 0)
                    listViewStitch.Items[0].Selected = true;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Exception:" + ex.Message, "ListStitchObject Error");
            }
        }

        // 設定Edge路徑
        private void SetEdgePath(shapeStitch StitchBlock)
        {
            try
            {
                // Cleared first so a block with no edges leaves no outline from the previous one.
                _edgeList.Clear();
                if (StitchBlock.EdgeList.Count > 0)
                {                    
                    // Only the first edge of the block is used for the outline and needle points.
                    _pathType = StitchBlock.EdgeList[0].PathType;
                    List<PointF> edges = StitchBlock.EdgeList[0].PointList;
                    for (int i = 0; i < edges.Count; i++)
                    {
                        // Transforms with _currentIdx, so the block passed in must be the selected
                        // one.
                        PointF pf = this.Transform(_currentIdx, edges[i]);
                        _edgeList.Add(pf);
                    }
                    if (_currentIdx >= 0)
                    {
                        // Step-length blocks use their own stitch length; every other type uses 2
                        // before scaling.
                        if (StitchBlock.LSPara.LineStitchType == ZH_StitchGlobal.LineStitchOptionType.LSType_STEPLENGTH)
                            _pitch = (float)StitchBlock.LSPara.LineStitchLength * _realScale;
                        else
                            _pitch = 2 * _realScale;

                        _needleList.Clear();
                        // The needle list is replaced, not appended to; its points lie along the
                        // screen outline.
                        _needleList = clsFunction.funRunningPath(_pitch, _edgeList.ToArray());
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Exception:" + ex.Message, "SetEdgePath Error");
            }
        }
        // 設定StitchStart和StitchEnd點
        private void SetBlockStartEnd(int BlockIdx, PointF StartPt, PointF EndPt)
        {
            try
            {
                // Markers are in screen coordinates; they are compared in pattern coordinates with
                // the block's algorithm points.
                PointF pfStart = this.ReTransform(BlockIdx, StartPt);
                PointF pfEnd = this.ReTransform(BlockIdx, EndPt);

                PointF ptCurrStart = _tempStitchShapeList[BlockIdx].AlgStartPt;
                PointF ptCurrEnd = _tempStitchShapeList[BlockIdx].AlgEndPt;
                // A move of more than 0.001 pattern units on either axis counts as a change.
                bool bStartChange = (Math.Abs(ptCurrStart.X - pfStart.X) > 0.001) || (Math.Abs(ptCurrStart.Y - pfStart.Y) > 0.001);
                bool bEndChange = (Math.Abs(ptCurrEnd.X - pfEnd.X) > 0.001) || (Math.Abs(ptCurrEnd.Y - pfEnd.Y) > 0.001);

                // An unmoved marker clears its run so no run from an earlier drag stays on the
                // block.
                if (bStartChange)
                    this.SetStartEndPointList(BlockIdx, StartPt, true);
                else
                    _startPointList.Clear();
                if (bEndChange)
                    this.SetStartEndPointList(BlockIdx, EndPt, false);
                else
                    _endPointList.Clear();

                // Both runs are handed to the clone, with an empty list for any marker that did
                // not move.
                _tempStitchShapeList[BlockIdx].SetPointListWithStartEnd(_startPointList, _endPointList);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Exception:" + ex.Message, "SetBlockStartEnd Error");
            }
        }
        /// <summary>
        /// Builds the needle run between the algorithm's start (or end) point and the marker's new
        /// position, using indices into _needleList.
        /// </summary>
        private void SetStartEndPointList(int BlockIdx, PointF newPoint, bool bStartType)
        {
            try
            {
                shapeStitch StitchBlock = _tempStitchShapeList[BlockIdx];
                // The algorithm points are moved into screen space to match _needleList.
                PointF pftStart = this.Transform(BlockIdx, StitchBlock.AlgStartPt);
                PointF pftEnd = this.Transform(BlockIdx, StitchBlock.AlgEndPt);
                PointF pfFirst = _edgeList[0];
                PointF pfLast = _edgeList[_edgeList.Count-1];
                // Outline counts as closed when first and last points coincide within 0.001
                // pixels; only then may a run wrap past the end of the list.
                bool bSamePoint = Math.Abs(pfFirst.X - pfLast.X) < 0.001 && Math.Abs(pfFirst.Y - pfLast.Y) < 0.001;
                if (bStartType)
                {
                    // Both points are snapped to their nearest needle index; equal indices leave
                    // the run empty.
                    int StartIdx = GeoMath.GetNearestPointIndex(pftStart, _needleList, 0);
                    int NewIdx = GeoMath.GetNearestPointIndex(newPoint, _needleList, 0);
                    _startPointList.Clear();
                    if (StartIdx != NewIdx)
                    {
                        if (bSamePoint)
                        {
                            // On a closed outline the shorter way round is taken: Len1 steps
                            // forward, Len2 around the other way. E.g. Count 100, StartIdx 10,
                            // NewIdx 80: Len1 70, Len2 30, so the run wraps 80..99 then 1..9.
                            if (NewIdx > StartIdx)
                            {
                                int Len1 = NewIdx - StartIdx;
                                int Len2 = _needleList.Count - Len1;
                                if (Len1 < Len2)
                                {
                                    // Direct run, listed from the new point down to the old start,
                                    // both included.
                                    for (int i = NewIdx; i >= StartIdx; i--)
                                        _startPointList.Add(ReTransform(BlockIdx, _needleList[i]));
                                }
                                else
                                {
                                    for (int i = NewIdx; i < _needleList.Count; i++)
                                        _startPointList.Add(ReTransform(BlockIdx, _needleList[i]));
                                    // Index 0 is skipped when the run wraps.
                                    for (int i = 1; i < StartIdx; i++)
                                        _startPointList.Add(ReTransform(BlockIdx, _needleList[i]));
                                }
                            }
                            else
                            {
                                // New point before the old start; e.g. NewIdx 5, StartIdx 90,
                                // Count 100 gives Len1 85, Len2 15, so the run goes 5 down to 1
                                // then 99 down to 91.
                                int Len1 = StartIdx - NewIdx;
                                int Len2 = _needleList.Count - Len1;
                                if (Len1 < Len2)
                                {
                                    for (int i = NewIdx; i < StartIdx; i++)
                                        _startPointList.Add(ReTransform(BlockIdx, _needleList[i]));
                                }
                                else
                                {
                                    for (int i = NewIdx; i > 0; i--)
                                        _startPointList.Add(ReTransform(BlockIdx, _needleList[i]));
                                    for (int i = _needleList.Count - 1; i > StartIdx; i--)
                                        _startPointList.Add(ReTransform(BlockIdx, _needleList[i]));
                                }
                            }
                        }
                        else
                        {
                            // Open outline: no wrapping, always the direct index range, from the
                            // new point towards the old start.
                            if (NewIdx > StartIdx)
                            {
                                for (int i = NewIdx; i >= StartIdx; i--)
                                    _startPointList.Add(this.ReTransform(BlockIdx, _needleList[i]));
                            }
                            else
                            {
                                for (int i = NewIdx; i <= StartIdx; i++)
                                    _startPointList.Add(this.ReTransform(BlockIdx, _needleList[i]));
                            }
                        }
                    }
                }
                else
                {
                    // Mirror of the start case, but each run is listed from the old end point
                    // towards the new one.
                    int EndIdx = GeoMath.GetNearestPointIndex(pftEnd, _needleList, 0);
                    int NewIdx = GeoMath.GetNearestPointIndex(newPoint, _needleList, 0);
                    _endPointList.Clear();
                    if (EndIdx != NewIdx)
                    {
                        if (bSamePoint)
                        {
                            if (NewIdx > EndIdx)
                            {
                                // E.g. EndIdx 10, NewIdx 20, Count 100: Len1 10 < Len2 90, so
                                // indices 10..20 are used.
                                int Len1 = NewIdx - EndIdx;
                                int Len2 = _needleList.Count - Len1;
                                if (Len1 < Len2)
                                {
                                    for (int i = EndIdx; i <= NewIdx; i++)
                                        _endPointList.Add(this.ReTransform(BlockIdx, _needleList[i]));
                                }
                                else
                                {
                                    for (int i = EndIdx; i > 0; i--)
                                        _endPointList.Add(this.ReTransform(BlockIdx, _needleList[i]));
                                    for (int i = _needleList.Count - 1; i >= NewIdx; i--)
                                        _endPointList.Add(this.ReTransform(BlockIdx, _needleList[i]));
                                }
                            }
                            else
                            {
                                // E.g. EndIdx 90, NewIdx 5, Count 100: Len1 85, Len2 15, so the
                                // run wraps 90..99 then 1..5.
                                int Len1 = EndIdx - NewIdx;
                                int Len2 = _needleList.Count - Len1;
                                if (Len1 < Len2)
                                {
                                    for (int i = EndIdx; i >= NewIdx; i--)
                                        _endPointList.Add(this.ReTransform(BlockIdx, _needleList[i]));
                                }
                                else
                                {
                                    for (int i = EndIdx; i < _needleList.Count; i++)
                                        _endPointList.Add(this.ReTransform(BlockIdx, _needleList[i]));
                                    for (int i = 1; i <= NewIdx; i++)
                                        _endPointList.Add(this.ReTransform(BlockIdx, _needleList[i]));
                                }
                            }
                        }
                        else
                        {
                            if (NewIdx > EndIdx)
                            {
                                for (int i = EndIdx; i <= NewIdx; i++)
                                    _endPointList.Add(this.ReTransform(BlockIdx, _needleList[i]));
                            }
                            else
                            {
                                for (int i = EndIdx; i >= NewIdx; i--)
                                    _endPointList.Add(this.ReTransform(BlockIdx, _needleList[i]));
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Exception:" + ex.Message, "SetStartEndPointList Error");
            }
        }
        // 設定顏色
        private Color SetColor(Color currColor)
        {
            // Returns the current colour unchanged when the dialog is cancelled.
            Color inputColor = currColor;
            ColorDialog dlg = new ColorDialog();
            dlg.Color = inputColor;
            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                inputColor = dlg.Color;

            dlg.Dispose();
            return inputColor;
        }
        // 轉換為畫面座標
        private PointF Transform(int BlockIdx, PointF OrgPt)
        {
            // Block transform first, then zoom and pan into screen pixels.
            PointF NewPt = _tempStitchShapeList[BlockIdx].Transform(OrgPt);
            NewPt.X = NewPt.X * _zoomScale + _pan.X; 
            NewPt.Y = NewPt.Y * _zoomScale + _pan.Y;
            return NewPt;
        }
        // 轉換為Pattern座標
        private PointF ReTransform(int BlockIdx, PointF OrgPt)
        {
            // Inverse of Transform in reverse order: undo pan and zoom, then the block's own
            // ReTransform.
            OrgPt.X = (OrgPt.X - _pan.X) / _zoomScale;
            OrgPt.Y = (OrgPt.Y - _pan.Y) / _zoomScale;
            return _tempStitchShapeList[BlockIdx].ReTransform(OrgPt);
        }
        // 滑鼠是否點在FocusMarker或StitchEnd上
        private int CheckLocation(System.Drawing.PointF Pt)
        {
            // Start hit box is 32 x 32 from 24 pixels up-left, covering the square and its "S"
            // label; it is tested first, so where boxes overlap the start marker wins.
            RectangleF rc = new System.Drawing.RectangleF(_stitchStartPt.X - 24, _stitchStartPt.Y - 24, 32, 32);
            if (rc.Contains(Pt))
            {
                Cursor.Current = Cursors.Hand;
                return 0;
            }
            // End hit box starts 8 pixels up-left and extends down-right over the square and its
            // "E" label.
            rc = new System.Drawing.RectangleF(_stitchEndPt.X - 8, _stitchEndPt.Y - 8, 32, 32);
            if (rc.Contains(Pt))
            {
                Cursor.Current = Cursors.Hand;
                return 1;
            }
            return -1;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            try
            {
                // Clones are copied back by index; the two lists have the same order because the
                // clones were built from the source list.
                for (int i = 0; i < _tempStitchShapeList.Count; i++)
                {
                    _srcStitchShapeList[i].CopyNewStitchList(_tempStitchShapeList[i]);
                }
                _tempStitchShapeList.Clear();
                this.DialogResult = System.Windows.Forms.DialogResult.OK;
                this.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Exception:" + ex.Message, "Error");
            }
        }
        // 重設為使用者檔案設定值
        private void btnReset_Click(object sender, EventArgs e)
        {
            try
            {
                // Moves the markers back to the source block's algorithm points without touching
                // the clone's point lists; this button is hidden in the designer.
                PointF ptStart = _srcStitchShapeList[_currentIdx].AlgStartPt;
                PointF ptEnd = _srcStitchShapeList[_currentIdx].AlgEndPt;
                _stitchStartPt = this.Transform(_currentIdx, ptStart);
                _stitchEndPt = this.Transform(_currentIdx, ptEnd);
                picStitchBlock.Refresh();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Exception:" + ex.Message, "btnReset Error");
            }
        }
        // 重設為系統檔案設定值
        private void btnDefault_Click(object sender, EventArgs e)
        {
            try
            {
                PointF ptStart = _srcStitchShapeList[_currentIdx].AlgStartPt;
                PointF ptEnd = _srcStitchShapeList[_currentIdx].AlgEndPt;
                // Unlike Reset, this also restores the clone's point list before moving the
                // markers.
                _tempStitchShapeList[_currentIdx].ResetPointList();
                _stitchStartPt = this.Transform(_currentIdx, ptStart);
                _stitchEndPt = this.Transform(_currentIdx, ptEnd);
                picStitchBlock.Refresh();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Exception:" + ex.Message, "btnDefault Error");
            }
        }
        private void picStitch_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // Only a left press can start a drag; any other button cancels one.
                _iMoveLabel = this.CheckLocation(new PointF(e.X, e.Y));
            }
            else
            {
                _iMoveLabel = -1;
            }
        }

        private void picStitch_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && _iMoveLabel >= 0)
            {
                // The pointer is snapped onto the outline, so a marker can only sit on the edge.
                _currentPt = _outlineInter.GetOulinesPoint(new Point(e.X, e.Y));

                if (_iMoveLabel == 0)
                    _stitchStartPt = new PointF(_currentPt.X, _currentPt.Y);
                else
                    _stitchEndPt = new PointF(_currentPt.X, _currentPt.Y);

                picStitchBlock.Refresh();
            }
        }

        private void picStitch_MouseUp(object sender, MouseEventArgs e)
        {
            if (_currentIdx >= 0)
            {
                // Runs on every release, not only after a drag; SetBlockStartEnd uses the distance
                // from the algorithm points to decide which runs to rebuild.
                this.SetBlockStartEnd(_currentIdx, _stitchStartPt, _stitchEndPt);
                picStitchBlock.Refresh();
            }
            Cursor.Current = Cursors.Arrow;
        }

        private void listViewStitch_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (listViewStitch.SelectedIndices.Count > 0)
                {
                    // MultiSelect is off, so the first selected index is the only one.
                    _currentIdx = listViewStitch.SelectedIndices[0];

                    shapeStitch StitchBlock = _tempStitchShapeList[_currentIdx];
                    this.SetEdgePath(StitchBlock);

                    // Markers start at the block's first and last points, converted to screen
                    // coordinates.
                    _stitchStartPt = this.Transform(_currentIdx, StitchBlock.GetFirstPoint(false));
                    _stitchEndPt = this.Transform(_currentIdx, StitchBlock.GetLastPoint(false));
                    // Built after SetEdgePath because it needs the fresh screen-space outline.
                    _outlineInter = new OutlineInterpolation(_pathType, _edgeList.ToArray());
                    picStitchBlock.Refresh();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Exception:" + ex.Message, "SelectedIndex Error");
            }
        }

        private void picStitch_Paint(object sender, PaintEventArgs e)
        {
            // Nothing is painted until a block is selected.
            if (_currentIdx >= 0)
                DrawStitch(e.Graphics, _currentIdx);
        }

        private void lblBackcolor_Click(object sender, EventArgs e)
        {
            // Clicking the colour swatch behaves like the colour button.
            this.btnBackcolor_Click(sender, e);
        }

        private void btnBackcolor_Click(object sender, EventArgs e)
        {
            // The swatch holds the chosen colour, and DrawStitch clears the preview with the
            // picture's back colour.
            lblBackcolor.BackColor = this.SetColor(lblBackcolor.BackColor);
            picStitchBlock.BackColor = lblBackcolor.BackColor;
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
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmSetStartEnd));
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.imgList = new System.Windows.Forms.ImageList(this.components);
            this.grpBlock = new System.Windows.Forms.GroupBox();
            this.listViewStitch = new System.Windows.Forms.ListView();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.lblBackcolor = new System.Windows.Forms.Label();
            this.btnBackcolor = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.picStitchBlock = new System.Windows.Forms.PictureBox();
            this.btnDefault = new System.Windows.Forms.Button();
            this.btnReset = new System.Windows.Forms.Button();
            this.grpBlock.SuspendLayout();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picStitchBlock)).BeginInit();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnOK.Location = new System.Drawing.Point(620, 508);
            this.btnOK.Margin = new System.Windows.Forms.Padding(2);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(76, 49);
            this.btnOK.TabIndex = 8;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnCancel.Location = new System.Drawing.Point(712, 508);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(2);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(76, 49);
            this.btnCancel.TabIndex = 9;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // imgList
            // 
            this.imgList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imgList.ImageSize = new System.Drawing.Size(33, 32);
            this.imgList.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // grpBlock
            // 
            this.grpBlock.Controls.Add(this.listViewStitch);
            this.grpBlock.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.grpBlock.Location = new System.Drawing.Point(621, 4);
            this.grpBlock.Margin = new System.Windows.Forms.Padding(2);
            this.grpBlock.Name = "grpBlock";
            this.grpBlock.Padding = new System.Windows.Forms.Padding(2);
            this.grpBlock.Size = new System.Drawing.Size(167, 483);
            this.grpBlock.TabIndex = 24;
            this.grpBlock.TabStop = false;
            // 
            // listViewStitch
            // 
            this.listViewStitch.Font = new System.Drawing.Font("Tahoma", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.listViewStitch.ForeColor = System.Drawing.Color.Blue;
            this.listViewStitch.HideSelection = false;
            this.listViewStitch.LargeImageList = this.imgList;
            this.listViewStitch.Location = new System.Drawing.Point(6, 16);
            this.listViewStitch.Margin = new System.Windows.Forms.Padding(2);
            this.listViewStitch.MultiSelect = false;
            this.listViewStitch.Name = "listViewStitch";
            this.listViewStitch.Size = new System.Drawing.Size(154, 460);
            this.listViewStitch.TabIndex = 18;
            this.listViewStitch.TileSize = new System.Drawing.Size(228, 38);
            this.listViewStitch.UseCompatibleStateImageBehavior = false;
            this.listViewStitch.SelectedIndexChanged += new System.EventHandler(this.listViewStitch_SelectedIndexChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.BackColor = System.Drawing.SystemColors.Control;
            this.groupBox1.Controls.Add(this.lblBackcolor);
            this.groupBox1.Controls.Add(this.btnBackcolor);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.picStitchBlock);
            this.groupBox1.Controls.Add(this.btnDefault);
            this.groupBox1.Controls.Add(this.btnReset);
            this.groupBox1.Location = new System.Drawing.Point(12, 4);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(595, 549);
            this.groupBox1.TabIndex = 25;
            this.groupBox1.TabStop = false;
            // 
            // lblBackcolor
            // 
            this.lblBackcolor.BackColor = System.Drawing.Color.White;
            this.lblBackcolor.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblBackcolor.Location = new System.Drawing.Point(514, 500);
            this.lblBackcolor.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblBackcolor.Name = "lblBackcolor";
            this.lblBackcolor.Size = new System.Drawing.Size(43, 15);
            this.lblBackcolor.TabIndex = 14;
            this.lblBackcolor.Click += new System.EventHandler(this.lblBackcolor_Click);
            // 
            // btnBackcolor
            // 
            this.btnBackcolor.Image = ((System.Drawing.Image)(resources.GetObject("btnBackcolor.Image")));
            this.btnBackcolor.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnBackcolor.Location = new System.Drawing.Point(508, 494);
            this.btnBackcolor.Margin = new System.Windows.Forms.Padding(2);
            this.btnBackcolor.Name = "btnBackcolor";
            this.btnBackcolor.Size = new System.Drawing.Size(73, 26);
            this.btnBackcolor.TabIndex = 13;
            this.btnBackcolor.UseVisualStyleBackColor = true;
            this.btnBackcolor.Click += new System.EventHandler(this.btnBackcolor_Click);
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(403, 495);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(100, 23);
            this.label1.TabIndex = 12;
            this.label1.Text = "Backcolor：";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // picStitchBlock
            // 
            this.picStitchBlock.BackColor = System.Drawing.Color.White;
            this.picStitchBlock.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.picStitchBlock.Location = new System.Drawing.Point(6, 21);
            this.picStitchBlock.Name = "picStitchBlock";
            this.picStitchBlock.Size = new System.Drawing.Size(582, 463);
            this.picStitchBlock.TabIndex = 11;
            this.picStitchBlock.TabStop = false;
            this.picStitchBlock.MouseMove += new System.Windows.Forms.MouseEventHandler(this.picStitch_MouseMove);
            this.picStitchBlock.MouseDown += new System.Windows.Forms.MouseEventHandler(this.picStitch_MouseDown);
            this.picStitchBlock.Paint += new System.Windows.Forms.PaintEventHandler(this.picStitch_Paint);
            this.picStitchBlock.MouseUp += new System.Windows.Forms.MouseEventHandler(this.picStitch_MouseUp);
            // 
            // btnDefault
            // 
            this.btnDefault.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnDefault.ForeColor = System.Drawing.Color.Blue;
            this.btnDefault.Location = new System.Drawing.Point(27, 495);
            this.btnDefault.Margin = new System.Windows.Forms.Padding(2);
            this.btnDefault.Name = "btnDefault";
            this.btnDefault.Size = new System.Drawing.Size(94, 44);
            this.btnDefault.TabIndex = 10;
            this.btnDefault.Text = "System Setting";
            this.btnDefault.UseVisualStyleBackColor = true;
            this.btnDefault.Click += new System.EventHandler(this.btnDefault_Click);
            // 
            // btnReset
            // 
            this.btnReset.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnReset.ForeColor = System.Drawing.Color.Blue;
            this.btnReset.Location = new System.Drawing.Point(164, 495);
            this.btnReset.Margin = new System.Windows.Forms.Padding(2);
            this.btnReset.Name = "btnReset";
            this.btnReset.Size = new System.Drawing.Size(93, 44);
            this.btnReset.TabIndex = 9;
            this.btnReset.Text = "Reset\r\nUser Setting";
            this.btnReset.UseVisualStyleBackColor = true;
            this.btnReset.Visible = false;
            this.btnReset.Click += new System.EventHandler(this.btnReset_Click);
            // 
            // frmSetStartEnd
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(802, 568);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.grpBlock);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Margin = new System.Windows.Forms.Padding(2);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmSetStartEnd";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Set Stitch Start / End";
            this.grpBlock.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picStitchBlock)).EndInit();
            this.ResumeLayout(false);

		}
        #endregion
    }
}
