/*
 * Lets the user pick closed areas formed by overlapping two shapes and returns the picked outlines
 * as point lists. The constructor clones both shapes and calls InitData, which builds their union,
 * intersection and the two differences. It then splits these into selectable pieces, either by a
 * polyline split in WorkArea.GraphicsData or by tracing bitmap outlines into Bezier points.
 * _regionList and _regionPtsList are parallel lists that share one index: entries below UnionNum
 * belong to the union, and _selectedList holds indices into both. Clicks or Ctrl+A pick a piece,
 * Add queues it for previews, and OK copies the queued outlines into CombinePtsList.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections.Generic;
using System.Windows.Forms;


namespace WorkSystem
{
    public partial class frmShapeEditor : Form
    {
        /// <summary>
        /// Becomes true only when both shapes are polyline or rectangle types and the polyline
        /// split succeeds. It decides whether stored point lists are treated as line vertices or
        /// Bezier control points in Draw, CreateRegionBitmap and btnOK_Click.
        /// </summary>
        public bool bPolylineType = false;
        /// <summary>
        /// Output read by the caller after DialogResult.OK, with one reversed point list per queued
        /// piece in _selectedList order.
        /// </summary>
        public List<List<PointF>> CombinePtsList = new List<List<PointF>>();
        /// <summary>
        /// Set only in btnOK_Click, as the inverse of the "new objects" checkbox; Cancel leaves it
        /// true.
        /// </summary>
        public bool bDeleteSource = true;

        private WorkArea _WA;
        private GraphicShape _shapeObj1;
        private GraphicShape _shapeObj2;
        private string _shapeObjName1;
        private string _shapeObjName2;
        private GraphicsPath _gPath1 = new GraphicsPath();
        private GraphicsPath _gPath2 = new GraphicsPath();

        /// <summary>
        /// The piece currently highlighted in Draw; it always refers to an entry of _regionList,
        /// never a copy.
        /// </summary>
        private Region _editRegion;
        private Region _editRegion_Union;
        private Region _editRegion_Intersect;
        private Region _editRegion_Cut1;
        private Region _editRegion_Cut2;
        private Region _region1;
        private Region _region2;

        /// <summary>
        /// Number of leading _regionList entries that make up the union. Both builders set it to 1.
        /// If the Bezier union trace yields nothing, it keeps its prior value, 0 at first.
        /// </summary>
        private int UnionNum;

        /// <summary>
        /// Starts true so Activated does nothing until InitData records a failed CreateEditRegion
        /// here.
        /// </summary>
        private bool _bInitLoadOk = true;
        private List<Region> _regionList = new List<Region>();
        private List<List<PointF>> _regionPtsList = new List<List<PointF>>();
        private List<PointF> _editPtsList = new List<PointF>();

        /// <summary>
        /// Offset added in Draw and subtracted in picShapes_MouseUp, so both map between shape and
        /// picture-box coordinates the same way.
        /// </summary>
        private PointF _pan;
        private RectangleF _rectShape;
        /// <summary>
        /// Cycles 0..5, matching the 3-on/3-off dash pattern, so the marching-ants outline loops
        /// without a jump.
        /// </summary>
        private int _antOffset = 0;
        /// <summary>
        /// Stays -1 until a click or Ctrl+A selects a piece; btnAdd_Click ignores presses while it
        /// is negative.
        /// </summary>
        private int _selectedIdx = -1;
        private List<int> _selectedList = new List<int>();


        /// <summary>
        /// InitializeComponent must run first, because InitData sizes picShapes and reads panel1.
        /// The shapes are cloned so the edits below never touch the caller's objects. Filled and
        /// CreateAreaRegion are set before InitData reads AreaPath.
        /// </summary>
        public frmShapeEditor(GraphicShape shapeObj1, GraphicShape shapeObj2, WorkArea WA)
        {
            InitializeComponent();

            _shapeObj1 = shapeObj1.Clone();
            _shapeObj2 = shapeObj2.Clone();
            _shapeObj1.Filled = true;
            _shapeObj2.Filled = true;
            _shapeObj1.CreateAreaRegion();
            _shapeObj2.CreateAreaRegion();
            _shapeObj1.PenColor = Color.Black;
            _shapeObj2.PenColor = Color.Black;

            _WA = WA;
            InitData();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            try
            {
                // Each list is changed in place, so the same list object in _regionPtsList is
                // altered too. For a polyline piece [A,B,C,A], dropping the last point gives
                // [A,B,C], and reversing gives [C,B,A].
                foreach (int i in _selectedList)
                {
                    List<PointF> pts = _regionPtsList[i];
                    if (pts.Count > 0)
                    {
                        // 폴리라인 타입이면 시작점 제거
                        if (bPolylineType) pts.RemoveAt(pts.Count - 1);
                        // 글자모양정보를 만들기 위해 반전
                        pts.Reverse();

                        CombinePtsList.Add(pts);
                    }
                }

                AntTimer.Stop();
                _shapeObj1.Dispose();
                _shapeObj2.Dispose();
                // Ticking the checkbox keeps the source shapes, so the caller is told not to
                // delete them.
                bDeleteSource = !chkNewObject.Checked;
                DialogResult = DialogResult.OK;
                Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Exception : " + ex.Message);
            }
        }

        /// <summary>
        /// DialogResult is not set to OK here, so the caller sees a non-OK result and
        /// CombinePtsList stays empty.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            AntTimer.Stop();
            _shapeObj1.Dispose();
            _shapeObj2.Dispose();
            Close();
        }


        private void picShapes_Paint(object sender, PaintEventArgs e)
        {
            Draw(e.Graphics);
        }

        /// <summary>
        /// Runs every 25 ms while a piece is selected, and each repaint shifts the dash offset by
        /// one pixel.
        /// </summary>
        private void AntTimer_Tick(object sender, EventArgs e)
        {
            _antOffset++;
            _antOffset %= 6;
            picShapes.Refresh();
        }

        /// <summary>
        /// A failed init is reported here rather than in the constructor, since the form must be
        /// shown before it can close itself. Resetting the flag first keeps any later activation
        /// from showing the warning again.
        /// </summary>
        private void frmShapeEditor_Activated(object sender, EventArgs e)
        {
            if (!_bInitLoadOk)
            {
                _bInitLoadOk = true;
                btnAdd.Enabled = false;
                btnOK.Enabled = false;
                MessageBox.Show("Graphics contours did not intersect, These shapes can not to be combined !",
                                Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                Close();
            }
        }

        private void picShapes_MouseUp(object sender, MouseEventArgs e)
        {
            try
            {
                // Undoes the pan applied in Draw. With _pan=(100,50), a click at (300,200) is
                // tested at (200,150) in shape coordinates.
                float x = e.X - _pan.X;
                float y = e.Y - _pan.Y;

                // The search starts at UnionNum, so union pieces cannot be picked by clicking,
                // only by Ctrl+A. The first containing region in list order wins where pieces
                // overlap.
                for (int i = UnionNum; i < _regionList.Count; i++)
                {
                    if (_regionList[i].IsVisible(x, y))
                    {
                        _selectedIdx = i;
                        _editRegion = _regionList[i];
                        _editPtsList = _regionPtsList[i];

                        AntTimer.Start();
                        picShapes.Refresh();
                        break;
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// KeyPreview is on, so the form gets Ctrl+A even when a child control has focus. Index 0
        /// is the union's main outline whenever UnionNum is 1.
        /// </summary>
        private void frmShapeEditor_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Control && e.KeyCode == Keys.A)
            {
                if (_regionList.Count > 0)
                {
                    _selectedIdx = 0;
                    _editRegion = _regionList[0];
                    _editPtsList = _regionPtsList[0];

                    AntTimer.Start();
                    picShapes.Refresh();
                }
            }
        }

        /// <summary>
        /// Adds the selected piece to the queue once, skipping an index already present, and then
        /// rebuilds all previews.
        /// </summary>
        private void btnAdd_Click(object sender, EventArgs e)
        {
            if (_selectedIdx < 0) return;

            bool bAlreadyAdd = false;
            for (int i = 0; i < _selectedList.Count; i++)
            {
                if (_selectedIdx == _selectedList[i])
                {
                    bAlreadyAdd = true;
                    break;
                }
            }

            if(!bAlreadyAdd)
            {
                _selectedList.Add(_selectedIdx);
                // 합집합 도형 자동선택
                if (_selectedIdx == 0)
                {
                    for (int i = 1; i < UnionNum; i++)
                    {
                        _selectedList.Add(i);
                    }
                }
                SetListView();
            }
        }

        /// <summary>
        /// The list-view index is used as a position in _selectedList, which relies on SetListView
        /// adding one item per queued index in the same order.
        /// </summary>
        private void btnDelete_Click(object sender, EventArgs e)
        {
            if (listViewShape.SelectedItems.Count > 0)
            {
                int idx = listViewShape.SelectedItems[0].Index;
                _selectedList.RemoveAt(idx);
                SetListView();
            }
        }


        /// <summary>
        /// Shifts drawing by _pan, then fills the selected piece and outlines both source paths. It
        /// then strokes a white dashed copy of the selected outline, animated by _antOffset, and
        /// restores the caller's transform.
        /// </summary>
        private void Draw(Graphics g)
        {
            try
            {
                Matrix originalMatrix = g.Transform;
                Matrix pen_matrix = originalMatrix.Clone();
                pen_matrix.Scale(1, 1, MatrixOrder.Append);
                pen_matrix.Translate(_pan.X, _pan.Y, MatrixOrder.Append);
                g.Transform = pen_matrix;
                g.SmoothingMode = SmoothingMode.AntiAlias;

                // 원 도형 표시
                if (_editRegion != null)
                {
                    g.FillRegion(new SolidBrush(Color.FromArgb(128, 128, 255)), _editRegion);
                }
                if (_gPath1 != null) g.DrawPath(new Pen(_shapeObj1.PenColor), _gPath1);
                if (_gPath2 != null) g.DrawPath(new Pen(_shapeObj2.PenColor), _gPath2);
                // Ants 테두리 표시
                if (_editPtsList.Count > 0)
                {
                    GraphicsPath gPath = new GraphicsPath();
                    // Polyline pieces are joined as straight segments. Other pieces are Bezier
                    // control points, which AddBeziers expects as 3n+1 points.
                    if (bPolylineType) gPath.AddLines(_editPtsList.ToArray());
                    else gPath.AddBeziers(_editPtsList.ToArray());
                    Pen antsPen = new Pen(Color.White, 1);
                    antsPen.DashStyle = DashStyle.Dash;
                    antsPen.DashPattern = new float[] { 3, 3 };
                    antsPen.DashOffset = _antOffset;
                    g.DrawPath(antsPen, gPath);
                    antsPen.Dispose();
                    gPath.Dispose();
                }

                g.Transform = originalMatrix;
            }
            catch { }
        }

        /// <summary>
        /// Shape types outside the five listed names are mapped to their base type name, so derived
        /// shapes take the same path as their base. The polyline split is tried only when both
        /// shapes are polyline or rectangle types. If it is not tried or returns false, the Bezier
        /// split runs instead.
        /// </summary>
        private void InitData()
        {
            Cursor.Current = Cursors.WaitCursor;

            try
            {
                _shapeObjName1 = _shapeObj1.GetType().Name;
                _shapeObjName2 = _shapeObj2.GetType().Name;
                if (_shapeObjName1 != "shapePolyline" && _shapeObjName1 != "shapeBezier" && _shapeObjName1 != "shapeCurve" &&
                    _shapeObjName1 != "shapeRectangle" && _shapeObjName1 != "shapeEllipse")
                {
                    _shapeObjName1 = _shapeObj1.GetBaseTypeName();
                }
                if (_shapeObjName2 != "shapePolyline" && _shapeObjName2 != "shapeBezier" && _shapeObjName2 != "shapeCurve" &&
                    _shapeObjName2 != "shapeRectangle" && _shapeObjName2 != "shapeEllipse")
                {
                    _shapeObjName2 = _shapeObj2.GetBaseTypeName();
                }

                _bInitLoadOk = CreateEditRegion();
                if (_bInitLoadOk)
                {
                    // 폴리라인타입 분할
                    if (_shapeObjName1 == "shapePolyline" || _shapeObjName1 == "shapeRectangle")
                    {
                        if (_shapeObjName2 == "shapePolyline" || _shapeObjName2 == "shapeRectangle")
                        {
                            bPolylineType = CreatePolylineRegion();
                        }
                    }

                    if (!bPolylineType)
                    {
                        CreateBezierRegion();
                    }

                    GraphicsPath gPath = new GraphicsPath();
                    gPath.AddPath(_gPath1, false);
                    gPath.AddPath(_gPath2, false);
                    _rectShape = gPath.GetBounds();
                    gPath.Dispose();

                    // picShapes only grows beyond the scrolling panel, never shrinks. A 700-wide
                    // shape gives 720, which exceeds 640, so the picture becomes 720 wide.
                    int panelW = (int)_rectShape.Width + 20;
                    int panelH = (int)_rectShape.Height + 20;
                    if (panelW > panel1.Width) picShapes.Width = panelW;
                    if (panelH > panel1.Height) picShapes.Height = panelH;

                    // Centres the combined bounds in the picture box. For bounds X=10, Y=20,
                    // W=300, H=200 in a 636×496 box, pan = (318-160, 248-120) = (158,128).
                    float panX = (picShapes.Width * 0.5f) - (_rectShape.X + _rectShape.Width * 0.5f);
                    float panY = (picShapes.Height * 0.5f) - (_rectShape.Y + _rectShape.Height * 0.5f);
                    _pan = new PointF(panX, panY);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error : " + ex.Message, "Combine Shapes");
            }

            Cursor.Current = Cursors.Arrow;
        }

        /// <summary>
        /// Returns false when either region is missing, when an exception occurs, or when the
        /// shapes do not overlap. It also returns false when either difference is empty, meaning
        /// one shape lies wholly inside the other. Only when all four results are non-empty can the
        /// form go on.
        /// </summary>
        private bool CreateEditRegion()
        {
            try
            {
                if (_shapeObj1 != null)
                {
                    _gPath1 = _shapeObj1.AreaPath;
                    _region1 = new Region(_gPath1);
                }
                if (_shapeObj2 != null)
                {
                    _gPath2 = _shapeObj2.AreaPath;
                    _region2 = new Region(_gPath2);
                }

                if (_region1 != null && _region2 != null)
                {
                    // 합집합
                    _editRegion_Union = _region1.Clone();
                    _editRegion_Union.Union(_region2);
                    // 교집합
                    _editRegion_Intersect = _region1.Clone();
                    _editRegion_Intersect.Intersect(_region2);
                    // 차집합 (앞)
                    _editRegion_Cut1 = _region1.Clone();
                    _editRegion_Cut1.Exclude(_region2);
                    // 차집합 (뒤)
                    _editRegion_Cut2 = _region2.Clone();
                    _editRegion_Cut2.Exclude(_region1);

                    Graphics g = picShapes.CreateGraphics();
                    // 교집합 체크
                    if (_editRegion_Intersect.IsEmpty(g)) return false;
                    // 차집합 체크
                    if (_editRegion_Cut1.IsEmpty(g) || _editRegion_Cut2.IsEmpty(g)) return false;

                    return true;
                }
                else return false;
            }
            catch { return false; }
        }


        /// <summary>
        /// Closes each outline by appending a copy of its first point, then has GraphicsData split
        /// the pair into regions and reads them back from MarkRegionList. Only RegionPtsList[0] of
        /// each mark region is used. Returns false when no data is produced, the split fails or an
        /// exception occurs.
        /// </summary>
        private bool CreatePolylineRegion()
        {
            bool bOk = false;

            try
            {
                _regionList.Clear();
                _regionPtsList.Clear();

                List<PointF> ptsList1 = _shapeObj1.GetPointList(true);
                List<PointF> ptsList2 = _shapeObj2.GetPointList(true);
                ptsList1.Add(new PointF(ptsList1[0].X, ptsList1[0].Y));
                ptsList2.Add(new PointF(ptsList2[0].X, ptsList2[0].Y));
                List<List<PointF>> mgPtsList = new List<List<PointF>>();
                mgPtsList.Add(ptsList1);
                mgPtsList.Add(ptsList2);

                // 모든 글자외곽선 데이타 추출
                List<List<GraphicsList.clsPolyPoint>> charPolyData = _WA.GraphicsData.GetAllPolylineData(mgPtsList);
                if (charPolyData.Count > 0)
                {
                    // 교차점 영역 추출
                    bOk = _WA.GraphicsData.GetInterRegions(charPolyData);
                    if (bOk)
                    {
                        // 합집합 링리스트
                        Graphics g = CreateGraphics();
                        float rectMaxW = 0;
                        float rectMaxH = 0;
                        for (int i = 0; i < _WA.GraphicsData.MarkRegionList.Count; i++)
                        {
                            List<PointF> pts = _WA.GraphicsData.MarkRegionList[i].RegionPtsList[0];
                            GraphicsPath gPath = new GraphicsPath();
                            gPath.AddLines(pts.ToArray());
                            Region regionImg = new Region(gPath);

                            bool bMaxW = false;
                            bool bMaxH = false;
                            RectangleF rectF = gPath.GetBounds();
                            // A region is moved to the front only if its bounds are at least as
                            // wide and as tall as all earlier ones. For bounds 50×40, 100×80, then
                            // 30×90, the first two go to the front and the third is appended,
                            // giving the order 100×80, 50×40, 30×90.
                            if (rectF.Width >= rectMaxW)
                            {
                                rectMaxW = rectF.Width;
                                bMaxW = true;
                            }
                            if (rectF.Height >= rectMaxH)
                            {
                                rectMaxH = rectF.Height;
                                bMaxH = true;
                            }

                            if (bMaxW & bMaxH)
                            {
                                _regionPtsList.Insert(0, pts);
                                _regionList.Insert(0, regionImg);
                            }
                            else
                            {
                                _regionPtsList.Add(pts);
                                _regionList.Add(regionImg);
                            }
                            gPath.Dispose();
                        }
                        UnionNum = 1;
                        bOk = true;
                    }
                }
            }
            catch { }

            return bOk;
        }

        /// <summary>
        /// Stores one union outline, then the first intersection outline, then every outline of
        /// each difference. Existing pieces are cleared first.
        /// </summary>
        private void CreateBezierRegion()
        {
            try
            {
                _regionList.Clear();
                _regionPtsList.Clear();

                GraphicsPath gPath = new GraphicsPath();

                // 합집합
                List<List<PointF>> imgOutLines = GetRegionImageOutlines(_editRegion_Union);
                if (imgOutLines.Count > 0)
                {
                    int MaxIdx = 0;
                    double MaxArea = 0;
                    List<PointF> pts = new List<PointF>();
                    // Keeps the outline with the largest bounding-box area, and ties keep the
                    // earlier one. For boxes 100×50 (5000) and 80×80 (6400), MaxIdx becomes 1.
                    for (int j = 0; j < imgOutLines.Count; j++)
                    {
                        pts = imgOutLines[j];

                        gPath.Reset();
                        gPath.AddBeziers(pts.ToArray());
                        RectangleF rectF = gPath.GetBounds();
                        double area = rectF.Width * rectF.Height;
                        if (j == 0) MaxArea = area;
                        else if (MaxArea < area)
                        {
                            MaxIdx = j;
                            MaxArea = area;
                        }
                    }

                    // 글씨영역 안속 저장
                    pts = imgOutLines[MaxIdx];
                    _regionPtsList.Add(pts);
                    gPath.Reset();
                    gPath.AddBeziers(pts.ToArray());
                    Region regionImg = new Region(gPath);
                    _regionList.Add(regionImg);
                    UnionNum = 1;
                }

                // 교집합
                imgOutLines = GetRegionImageOutlines(_editRegion_Intersect);
                if (imgOutLines.Count > 0)
                {
                    // Only the first traced outline is kept, but the whole intersection region is
                    // used for hit tests and fills.
                    List<PointF> pts = imgOutLines[0];
                    _regionPtsList.Add(pts);
                    _regionList.Add(_editRegion_Intersect);
                }
                // 차집합(앞)
                imgOutLines = GetRegionImageOutlines(_editRegion_Cut1);
                for (int i = 0; i < imgOutLines.Count; i++)
                {
                    List<PointF> pts = imgOutLines[i];
                    _regionPtsList.Add(pts);

                    // A single outline reuses the whole difference region. With several, each
                    // outline gets its own region so the pieces can be picked separately.
                    if (imgOutLines.Count == 1) _regionList.Add(_editRegion_Cut1);
                    else
                    {
                        gPath.Reset();
                        gPath.AddBeziers(pts.ToArray());
                        Region regionImg = new Region(gPath);
                        _regionList.Add(regionImg);
                    }
                }
                // 차집합(뒤)
                imgOutLines = GetRegionImageOutlines(_editRegion_Cut2);
                for (int i = 0; i < imgOutLines.Count; i++)
                {
                    List<PointF> pts = imgOutLines[i];
                    _regionPtsList.Add(pts);

                    if (imgOutLines.Count == 1) _regionList.Add(_editRegion_Cut2);
                    else
                    {
                        gPath.Reset();
                        gPath.AddBeziers(pts.ToArray());
                        Region regionImg = new Region(gPath);
                        _regionList.Add(regionImg);
                    }
                }

                gPath.Dispose();
            }
            catch { }
        }

        /// <summary>
        /// Draws the region black on a white bitmap with a 15-pixel margin and traces it with
        /// GraphicsData.GetImageOutline. The bitmap's origin in shape coordinates is passed along
        /// so the outlines can be mapped back. For bounds X=40, Y=60, W=100.6, H=50, the bitmap is
        /// 130×80 and point (40,60) lands at pixel (15,15). A null region or any exception gives an
        /// empty list.
        /// </summary>
        private List<List<PointF>> GetRegionImageOutlines(Region regionImg)
        {
            List<List<PointF>> result = new List<List<PointF>>();
            Cursor.Current = Cursors.WaitCursor;

            try
            {
                if (regionImg != null)
                {
                    // 비트맵 크기/좌표
                    RectangleF rectRgn = regionImg.GetBounds(picShapes.CreateGraphics());
                    int edge  = 15;
                    int bmpWidth  = (int)rectRgn.Width  + edge*2;
                    int bmpHeight = (int)rectRgn.Height + edge*2;

                    // 비트맵 생성
                    Bitmap image = new Bitmap(bmpWidth, bmpHeight);
                    Graphics g = Graphics.FromImage(image);
                    Matrix originalMatrix = g.Transform;
                    Matrix newMatrix = originalMatrix.Clone();
                    newMatrix.Scale(1, 1, MatrixOrder.Append);
                    newMatrix.Translate(-rectRgn.X + edge, -rectRgn.Y + edge, MatrixOrder.Append);
                    g.Transform = newMatrix;

                    // 마스크 생성
                    g.Clear(Color.White);
                    g.FillRegion(new SolidBrush(Color.Black), regionImg);
                    g.Transform = originalMatrix;

                    // 글자모양 정보 추출
                    result = _WA.GraphicsData.GetImageOutline(image, rectRgn.X - edge, rectRgn.Y - edge, false);
                }
            }
            catch { }

            Cursor.Current = Cursors.Arrow;
            return result;
        }


        // 미리보기 이미지 리스트 생성
        private void SetListView()
        {
            try
            {
                listViewShape.Items.Clear();
                imgList.Images.Clear();

                // 미리보기 이미지 리스트
                foreach (int idx in _selectedList)
                {
                    Bitmap bmp = CreateRegionBitmap(idx);
                    if (bmp != null) imgList.Images.Add(bmp); 
                }
                for (int i = 0; i < imgList.Images.Count; i++)
                {
                    listViewShape.Items.Add("", i);
                }

                if (listViewShape.Items.Count > 0)
                {
                    btnDelete.Enabled = true;
                    btnOK.Enabled = true;
                }
                else 
                {
                    btnDelete.Enabled = false;
                    btnOK.Enabled = false;
                }
            }
            catch { }
        }

        // 미리보기 이미지
        private Bitmap CreateRegionBitmap(int RegionIdx)
        {
            Bitmap imgTmp = null;

            try
            {
                int imgWidth  = imgList.ImageSize.Width;
                int imgHeight = imgList.ImageSize.Height;

                // 진행비율 및 이동좌표 계산 (4는 테두리 여백)
                float zoom1 = 1;
                if (_rectShape.Width > 0) zoom1 = (imgWidth - 4) / _rectShape.Width;
                float zoom2 = 1;
                if (_rectShape.Height > 0) zoom2 = (imgHeight - 4) / _rectShape.Height;
                // The smaller factor keeps the aspect ratio. For bounds (0,0,330,132) in 70×70,
                // the zooms are 66/330=0.2 and 66/132=0.5, so 0.2 is used, and the pan is (35-33,
                // 35-13.2) = (2, 21.8).
                if (zoom2 < zoom1) zoom1 = zoom2; // zoom 작은값 저장

                PointF ptPan = new PointF(imgWidth * 0.5f - (_rectShape.X + _rectShape.Width * 0.5f) * zoom1,
                                          imgHeight * 0.5f - (_rectShape.Y + _rectShape.Height * 0.5f) * zoom1);

                imgTmp = new Bitmap(imgWidth, imgHeight);
                Graphics gt = Graphics.FromImage(imgTmp);

                Matrix originalMatrix = gt.Transform;
                Matrix pen_matrix = originalMatrix.Clone();
                pen_matrix.Scale(zoom1, zoom1, MatrixOrder.Append);
                pen_matrix.Translate(ptPan.X, ptPan.Y, MatrixOrder.Append);
                gt.Transform = pen_matrix;
                gt.SmoothingMode = SmoothingMode.AntiAlias;
                gt.Clear(Color.White);

                // 도형 그리기
                Pen maskPen = new Pen(Color.FromArgb(128, 128, 255));
                SolidBrush maskBrush = new SolidBrush(Color.FromArgb(128, 128, 255));

                // 영역 연장 처리
                if (_regionList[RegionIdx] != null)
                {
                    gt.FillRegion(maskBrush, _regionList[RegionIdx]);
                    if (bPolylineType) gt.DrawLines(maskPen, _regionPtsList[RegionIdx].ToArray());
                    else gt.DrawBeziers(maskPen, _regionPtsList[RegionIdx].ToArray());
                }
                // The frame is drawn after the transform is restored, so it sits on the bitmap's
                // pixel edges at any zoom.
                gt.Transform = originalMatrix;
                gt.DrawRectangle(Pens.Black, 0, 0, imgWidth - 1, imgHeight - 1);

                maskBrush.Dispose();
                gt.Dispose();
            }
            catch
            {
                imgTmp.Dispose();
                imgTmp = null;
            }

            return imgTmp;
        }
    }
}
