/*
 * Keeps the shapes of one drawing in two ordered layers, a design layer and a stitch layer, and
 * answers questions about the current selection: what kind it is, how many shapes it has, whether
 * it can be edited, closed or rotated, and which colour or rotation it carries. In both lists
 * index 0 is the top shape. Add inserts at the front, and painting walks from the end so that
 * earlier entries cover later ones. Most queries test the runtime type name as a string and look
 * only at top-level entries, so shapes inside a group are reached only through the group.
 * GetAvailableID shares a counter with Clear, which resets it, and CloseObjectPath and FillObject
 * record into the shared undo buffer. Dispose releases everything the object owns, while Clear
 * empties the design for reuse.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows.Forms;
using CommonLib;
using PicStitch;
using System.Drawing;
using System.Drawing.Drawing2D;
using TextProcess;
using System.Xml.Serialization;
using System.CodeDom.Compiler;

namespace WorkSystem
{
    public partial class GraphicsList
    {
        /// <summary>
        /// 1000 units per point.
        /// </summary>
        const float _PtUnit = 1000f;
        /// <summary>
        /// Index 0 is the top shape. Add inserts most shapes at index 0 and images at the end, so
        /// images sit under everything else, and Draw walks from the last index back to 0.
        /// </summary>
        private List<GraphicShape> _DesignLayerList;   // 圖繪製物件 GraphicShape
        /// <summary>
        /// Holds stitch shapes and groups that contain stitches. Add inserts them at index 0.
        /// GetSelectedObject and GetObjectByID search this list before the design layer.
        /// </summary>
        private List<GraphicShape> _StitchLayerList;   // 自動繪線物件列表
        /// <summary>
        /// The PenWidth overload of Draw walks this list from index 0 to paint shapes and join jump
        /// lines. Clear empties it without disposing its entries, while Dispose disposes each one.
        /// </summary>
        private List<GraphicShape> _StitchOrderList;   // 繪線順序列表
        /// <summary>
        /// CloseObjectPath and FillObject take an undo ID from this buffer and record their entries
        /// in it. Clear empties it and Dispose releases it.
        /// </summary>
        private UndoManager _UndoBuffer;
        /// <summary>
        /// Dispose disposes and empties this list, but Clear leaves it alone, so copied shapes
        /// outlive a Clear.
        /// </summary>
        private List<GraphicShape> _CopyList;
        private int _pasteCount;
        /// <summary>
        /// Next ID that GetAvailableID will hand out. A value of 0 means the counter must be seeded
        /// again from the shapes in both layers.
        /// </summary>
        private int _availableID;
        public bool bWriteZHSBmp = true;
        /// <summary>
        /// Created in the constructor. Clear calls its Clear and Dispose calls its Dispose.
        /// </summary>
        public clsStitchesData StitchesData;
        public clsSewData SewData;
        /// <summary>
        /// Filled only by SetDataRectangle with the bounds of every shape in both layers. Adding,
        /// removing or moving shapes does not update it.
        /// </summary>
        public RectangleF DataRectangle;
        /// <summary>
        /// Clear sets this back to false.
        /// </summary>
        public bool DataIsChanged;
        /// <summary>
        /// When true, both Draw overloads paint _stitchesBound as a red dashed frame after the
        /// stitches.
        /// </summary>
        private bool _bShowStitchesBound;
        /// <summary>
        /// Stored in model coordinates. Draw scales and pans it the same way as the shapes.
        /// </summary>
        private RectangleF _stitchesBound;
        /// <summary>
        /// Created with a black pen 2 wide. Clear calls its Clear, and Dispose disposes it.
        /// </summary>
        private shapeFontSelectedPath _fontSelectedPath;
        /// <summary>
        /// GetAvailableID reads the highest ID of each entry's DesignData and Skeleton on every
        /// call. Clear empties this list without disposing those parts, while Dispose disposes them
        /// first.
        /// </summary>
        private List<clsFontDesignerData> _fontBlockList;
        /// <summary>
        /// Created with a black pen 2 wide. Only Dispose releases it; Clear does not touch it.
        /// </summary>
        private shapeSelectedPath _selectedBezierPath;
        /// <summary>
        /// Clear empties this list without disposing its shapes, while Dispose disposes each one.
        /// </summary>
        private List<GraphicShape> _patternOrderList;
        /// <summary>
        /// Clear and Dispose empty each entry's RegionPtsList before they empty this list.
        /// </summary>
        internal List<clsMarkRegionData> MarkRegionList;
        internal List<clsMarkPoint> MarkPointList;
        private int tmpRegionIdx;
        /// <summary>
        /// Created with the object. Neither Clear nor Dispose empties this list or the branch-point
        /// list below.
        /// </summary>
        private List<clsInterSegment> _tmpInterSegmentList = new List<clsInterSegment>();
        private List<clsBranchPoint> _tmpBranchPointList = new List<clsBranchPoint>();
        private int tmpSegIdx = -1;

        /// <summary>
        /// Created with the object and not reset by Clear or Dispose, so its contents stay across a
        /// Clear.
        /// </summary>
        public clsJigsawBoard JigsawBoard = new clsJigsawBoard();
        /// <summary>
        /// Also created with the object and left alone by Clear and Dispose.
        /// </summary>
        public CommonLib.FloodFill.BlockRegions BlockFillList = new CommonLib.FloodFill.BlockRegions();

        /// <summary>
        /// Raised when RefreshWA is set to true.
        /// </summary>
        public event EventHandler RefreshWAHandler;
        /// <summary>
        /// Write-only. Assigning true raises RefreshWAHandler once per assignment, and reading the
        /// property is not possible.
        /// </summary>
        public bool RefreshWA
        {
            set
            {
                // Setting false, or having no subscribers, does nothing. The value itself is not
                // stored.
                if (value && RefreshWAHandler != null)
                {
                    // The sender is this list, and no event data is passed.
                    RefreshWAHandler(this, EventArgs.Empty);
                }
            }
        }
        /// <summary>
        /// Every list and helper object is created here, so the other members can use them without
        /// null checks. The ID counter starts at 0, so the first GetAvailableID call seeds itself
        /// from the shapes.
        /// </summary>
        public GraphicsList()
        {
            // Starts at 0 so that GetAvailableID scans the layers on its first call.
            _availableID = 0;
            _DesignLayerList = new List<GraphicShape>();
            _StitchLayerList = new List<GraphicShape>();
            _CopyList = new List<GraphicShape>();
            _UndoBuffer = new UndoManager();
            StitchesData = new clsStitchesData();
            _StitchOrderList = new List<GraphicShape>();
            SewData = new clsSewData();
            _fontBlockList = new List<clsFontDesignerData>();
            _fontSelectedPath = new shapeFontSelectedPath();
            _fontSelectedPath.PenColor = Color.Black;
            _fontSelectedPath.PenWidth = 2;
            MarkRegionList = new List<clsMarkRegionData>();
            MarkPointList = new List<clsMarkPoint>();
            _patternOrderList = new List<GraphicShape>();
            _selectedBezierPath = new shapeSelectedPath();
            _selectedBezierPath.PenColor = Color.Black;
            _selectedBezierPath.PenWidth = 2;
        }
        /// <summary>
        /// Counts top-level entries, so a group counts as one, however many shapes it holds.
        /// </summary>
        public int DesignLayerCount
        {
            get
            {
                return _DesignLayerList.Count;
            }
        }
        /// <summary>
        /// Top-level entries only, so a group in this layer counts as one.
        /// </summary>
        public int StitchLayerCount
        {
            get
            {
                return _StitchLayerList.Count;
            }
        }
        /// <summary>
        /// Counts selected top-level entries in both layers, with a group counting once.
        /// AreSameKindObjects uses this count to reject selections of fewer than two.
        /// </summary>
        public int SelectionCount
        {
            get
            {
                int count = 0;
                foreach (GraphicShape shapeObj in _DesignLayerList)
                {
                    if (shapeObj.Selected)
                    {
                        count++;
                    }
                }
                foreach (GraphicShape shapeObj in _StitchLayerList)
                {
                    if (shapeObj.Selected)
                    {
                        count++;
                    }
                }
                return count;
            }
        }
        /// <summary>
        /// Counts locked top-level entries in both layers, whether selected or not.
        /// </summary>
        public int LockedCount
        {
            get
            {
                int count = 0;
                foreach (GraphicShape shapeObj in _DesignLayerList)
                {
                    if (shapeObj.Locked)
                    {
                        count++;
                    }
                }
                foreach (GraphicShape shapeObj in _StitchLayerList)
                {
                    if (shapeObj.Locked)
                    {
                        count++;
                    }
                }
                return count;
            }
        }
        /// <summary>
        /// Frees every owned shape and resource. Any exception is swallowed, so the items after a
        /// failure are not released.
        /// </summary>
        public void Dispose()
        {
            try
            {
                for (int i = 0; i < _DesignLayerList.Count; i++)
                {
                    _DesignLayerList[i].Dispose();
                }
                _DesignLayerList.Clear();
                for (int i = 0; i < _StitchLayerList.Count; i++)
                {
                    _StitchLayerList[i].Dispose();
                }
                _StitchLayerList.Clear();
                for (int i = 0; i < _CopyList.Count; i++)
                {
                    _CopyList[i].Dispose();
                }
                _CopyList.Clear();
                for (int i = 0; i < _StitchOrderList.Count; i++)
                {
                    _StitchOrderList[i].Dispose();
                }
                _StitchOrderList.Clear();
                // DesignData is disposed without a null check, but Skeleton may be null and is
                // checked first.
                for (int i = 0; i < _fontBlockList.Count; i++)
                {
                    _fontBlockList[i].DesignData.Dispose();
                    if (_fontBlockList[i].Skeleton != null)
                    {
                        _fontBlockList[i].Skeleton.Dispose();
                    }
                }
                _fontBlockList.Clear();
                _fontSelectedPath.Dispose();
                // The region point lists are only emptied. Their entries are not disposed.
                for (int i = 0; i < MarkRegionList.Count; i++)
                {
                    MarkRegionList[i].RegionPtsList.Clear();
                }
                MarkRegionList.Clear();
                MarkPointList.Clear();
                _selectedBezierPath.Dispose();
                for (int i = 0; i < _patternOrderList.Count; i++)
                {
                    _patternOrderList[i].Dispose();
                }
                _patternOrderList.Clear();
                // The undo buffer and the stitch data are released last, after all shape lists are
                // empty.
                _UndoBuffer.Dispose();
                StitchesData.Dispose();
            }
            catch
            {

            }
        }
        /// <summary>
        /// Resets the ID counter to 0 so the next GetAvailableID call seeds itself again.
        /// Stitch-order and pattern-order entries are cleared but not disposed here. Any exception
        /// is swallowed, so the clear may stop partway through.
        /// </summary>
        public void Clear()
        {
            try
            {
                // The counter is reset first, so the next GetAvailableID scans the layers again
                // even if a later step throws.
                _availableID = 0;
                DataIsChanged = false;
                // Design and stitch shapes are disposed before their lists are emptied, so the
                // layers own their shapes.
                for (int i = 0; i < _DesignLayerList.Count; i++)
                {
                    _DesignLayerList[i].Dispose();
                }
                _DesignLayerList.Clear();
                for (int i = 0; i < _StitchLayerList.Count; i++)
                {
                    _StitchLayerList[i].Dispose();
                }
                _StitchLayerList.Clear();
                // The undo history is emptied together with the shapes.
                _UndoBuffer.Clear();
                _StitchOrderList.Clear();
                StitchesData.Clear();
                // The font blocks are dropped without disposing DesignData or Skeleton, unlike in
                // Dispose.
                _fontBlockList.Clear();
                _fontBlockList.Clear();
                // The font selection path is cleared and kept for reuse, not disposed.
                _fontSelectedPath.Clear();
                for (int i = 0; i < MarkRegionList.Count; i++)
                {
                    MarkRegionList[i].RegionPtsList.Clear();
                }
                MarkRegionList.Clear();
                MarkPointList.Clear();
                _patternOrderList.Clear();
                // Forces a garbage collection of all generations, so memory held by the released
                // shapes is reclaimed at once.
                GC.Collect();
            }
            catch
            {

            }
        }
        /// <summary>
        /// Returns null instead of throwing when the index is out of range. Index 0 is the top
        /// shape.
        /// </summary>
        public GraphicShape GetDesignObject(int index)
        {
            if (index < 0 || index >= _DesignLayerList.Count)
                return null;
            return _DesignLayerList[index];
        }
        /// <summary>
        /// When bBeSelected is false, every shape except groups is returned. The shapes inside a
        /// group are not expanded either.
        /// </summary>
        public List<GraphicShape> GetDesignShapeList(bool bBeSelected)
        {
            List<GraphicShape> ShapeList = new List<GraphicShape>();
            // Walks from the last index down, so the returned list starts at the bottom shape.
            // Groups are always left out.
            for (int i = _DesignLayerList.Count - 1; i >= 0; i--)   // 由下往上取
            {
                GraphicShape shapeObj = _DesignLayerList[i];
                if (bBeSelected)
                {
                    if (!shapeObj.Selected)
                    {
                        continue;
                    }
                }
                // The test compares the exact runtime type name, so a type derived from shapeGroup
                // under another name would be included.
                if (shapeObj.GetType().Name == "shapeGroup")
                {
                    continue;
                }
                ShapeList.Add(shapeObj);
            }
            return ShapeList;
        }
        /// <summary>
        /// Returns null for an out-of-range index, the same as GetDesignObject.
        /// </summary>
        public GraphicShape GetStitchObject(int index)
        {
            if (index < 0 || index >= _StitchLayerList.Count)
            {
                return null;
            }
            return _StitchLayerList[index];
        }
        /// <summary>
        /// Linear search over top-level entries. It returns the first match or -1, and shapes
        /// inside groups are not found.
        /// </summary>
        public int GetIndexInDesignLayer(int ID)
        {
            int index = -1;
            for (int i = 0; i < _DesignLayerList.Count; i++)
            {
                if (_DesignLayerList[i].ID == ID)
                {
                    index = i;
                    break;
                }
            }
            return index;
        }
        /// <summary>
        /// Same linear search over the stitch layer, returning -1 when no top-level entry has the
        /// ID.
        /// </summary>
        public int GetIndexInStitchLayer(int ID)
        {
            int index = -1;
            for (int i = 0; i < _StitchLayerList.Count; i++)
            {
                if (_StitchLayerList[i].ID == ID)
                {
                    index = i;
                    break;
                }
            }
            return index;
        }
        /// <summary>
        /// Returns a new ID and moves the counter past it. When the counter is 0 (new or cleared
        /// design), it is seeded from the highest ID found in both layers. Font blocks are checked
        /// on every call. For example, with a highest existing ID of 41, this returns 42 and the
        /// next call returns 43.
        /// </summary>
        public int GetAvailableID()
        {
            // -1 means no ID has been found yet. The check against -1 further down relies on this.
            int iID = -1;
            // A counter of 0 is taken to mean "not yet seeded". After an ID 0 has been handed out,
            // the counter is 1 and the scan is skipped from then on.
            if (_availableID == 0)
            {
                // Takes the largest value that any shape reports through GetObjectMaxID.
                for (int i = 0; i < _DesignLayerList.Count; i++)
                {
                    int id = _DesignLayerList[i].GetObjectMaxID();
                    if (iID < id)
                    {
                        iID = id;
                    }
                }
                for (int i = 0; i < _StitchLayerList.Count; i++)
                {
                    int id = _StitchLayerList[i].GetObjectMaxID();
                    if (iID < id)
                    {
                        iID = id;
                    }
                }
            }
            else
            {
                // Once the counter has been seeded, it is the starting value, and a font block can
                // only raise it.
                iID = _availableID;
            }
            // Font blocks are checked on every call, because they can hold IDs above the counter.
            // With a counter of 10 and a font block at 15, iID becomes 15, 16 is returned and the
            // counter ends at 17.
            for (int i = 0; i < _fontBlockList.Count; i++)
            {
                int id = _fontBlockList[i].DesignData.GetObjectMaxID();
                if (iID < id)
                {
                    iID = id;
                }
                if (_fontBlockList[i].Skeleton != null)
                {
                    id = _fontBlockList[i].Skeleton.GetObjectMaxID();
                    if (iID < id)
                    {
                        iID = id;
                    }
                }
            }
            // If nothing holds an ID, iID stays -1 and the counter is left as it is, so an empty
            // design hands out 0 first.
            if (iID > -1)
            {
                // With a seeded counter of 43 and no higher font-block ID, iID is 43, the counter
                // is set to 44, 44 is returned and the counter ends at 45.
                _availableID = iID + 1;
            }
            // The value returned is the counter before the increment, and each call moves the
            // counter on by at least one.
            int iRet = _availableID;
            _availableID++;
            return iRet;
        }
        /// <summary>
        /// The stitch layer is searched first, so a selected stitch shape takes priority over
        /// design shapes.
        /// </summary>
        public GraphicShape GetSelectedObject()
        {
            // Returns the first selected shape in list order, which is the topmost selected one in
            // its layer.
            foreach (GraphicShape shapeObj in _StitchLayerList)
            {
                if (shapeObj.Selected)
                    return shapeObj;
            }
            foreach (GraphicShape shapeObj in _DesignLayerList)
            {
                if (shapeObj.Selected)
                    return shapeObj;
            }
            return null;
        }
        /// <summary>
        /// Stitch shapes come first, then design shapes, each in top-to-bottom order. An empty list
        /// means nothing is selected.
        /// </summary>
        public List<GraphicShape> GetSelectedObjects()
        {
            List<GraphicShape> SelectList = new List<GraphicShape>();
            foreach (GraphicShape shapeObj in _StitchLayerList)
            {
                if (shapeObj.Selected)
                {
                    SelectList.Add(shapeObj);
                }
            }
            foreach (GraphicShape shapeObj in _DesignLayerList)
            {
                if (shapeObj.Selected)
                {
                    SelectList.Add(shapeObj);
                }
            }
            return SelectList;
        }
        /// <summary>
        /// Includes only selected closed shapes of types that can be combined. For other types, the
        /// base type is checked, except for shapeBlocks, which is always left out.
        /// </summary>
        public List<GraphicShape> GetSelectedObjectsForCombine()
        {
            List<GraphicShape> SelectList = new List<GraphicShape>();
            foreach (GraphicShape shapeObj in _DesignLayerList)
            {
                if (shapeObj.Selected && shapeObj.ClosePath)
                {
                    // The exact runtime type name is compared. Subclasses are handled by the
                    // base-type check below.
                    string strType = shapeObj.GetType().Name;
                    if (strType == "shapePolyline" || strType == "shapeBezier" ||
                        strType == "shapeCurve" || strType == "shapeRectangle" ||
                        strType == "shapeEllipse")
                    {
                        SelectList.Add(shapeObj);
                    }
                    else
                    {
                        // shapeBlocks is rejected here, before its base type is asked for.
                        if (strType != "shapeBlocks")
                        {
                            // Only polyline or bezier base names are accepted here. Curve,
                            // rectangle and ellipse base names do not qualify through this path.
                            strType = shapeObj.GetBaseTypeName();
                            if (strType == "shapePolyline" || strType == "shapeBezier")
                            {
                                SelectList.Add(shapeObj);
                            }
                        }
                    }
                }
            }
            return SelectList;
        }
        /// <summary>
        /// Only plain polylines with at least one point are returned. A failure returns the lists
        /// gathered so far.
        /// </summary>
        public List<List<PointF>> GetPolylineList()
        {
            List<List<PointF>> PolylineList = new List<List<PointF>>();
            try
            {
                for (int i = 0; i < _DesignLayerList.Count; i++)
                {
                    GraphicShape shapeObj = _DesignLayerList[i];
                    if (shapeObj.GetType().Name == "shapePolyline")
                    {
                        // Each polyline's points are gathered into a list of their own, in layer
                        // order from top to bottom.
                        List<PointF> PtsList = shapeObj.GetPointList(true);
                        if (PtsList.Count > 0)
                        {
                            PolylineList.Add(PtsList);
                        }
                    }
                }
            }
            catch
            {

            }
            return PolylineList;
        }
        /// <summary>
        /// Compares top-level IDs only, stitch layer first. Returns null when nothing matches.
        /// </summary>
        public GraphicShape GetObjectByID(int ID)
        {
            foreach (GraphicShape shapeObj in _StitchLayerList)
            {
                if (shapeObj.ID == ID)
                    return shapeObj;
            }
            foreach (GraphicShape shapeObj in _DesignLayerList)
            {
                if (shapeObj.ID == ID)
                    return shapeObj;
            }
            return null;
        }
        /// <summary>
        /// Returns 1 for a filled closed shape, 0 for an unfilled one or one with an empty fill
        /// colour, and -1 when no selected closed shape is found. Only the first selected closed
        /// shape found is read, design layer first.
        /// </summary>
        public int GetObjectFillColor(out Color ObjColor)
        {
            // White is the value reported when the method returns -1.
            ObjColor = Color.White;
            foreach (GraphicShape shapeObj in _DesignLayerList)
            {
                if (shapeObj.Selected)
                {
                    if (shapeObj.ClosePath)
                    {
                        ObjColor = shapeObj.FillColor;
                        // A fill colour of Color.Empty counts as unfilled, even when Filled is
                        // set.
                        if (ObjColor == Color.Empty)
                        {
                            return 0;
                        }
                        if (shapeObj.Filled)
                        {
                            return 1;
                        }
                        return 0;
                    }
                }
            }
            // The stitch layer is reached only when no selected closed shape exists in the design
            // layer.
            foreach (GraphicShape shapeObj in _StitchLayerList)
            {
                if (shapeObj.Selected)
                {
                    if (shapeObj.ClosePath)
                    {
                        ObjColor = shapeObj.FillColor;
                        if (ObjColor == Color.Empty)
                        {
                            return 0;
                        }
                        if (shapeObj.Filled)
                        {
                            return 1;
                        }
                        return 0;
                    }
                }
            }
            return -1;
        }
        /// <summary>
        /// Reads the first selected shape of any kind, design layer first, and returns 0. When
        /// nothing is selected it returns -1 and leaves the colour black.
        /// </summary>
        public int GetObjectPenColor(out Color ObjColor)
        {
            ObjColor = Color.Black;
            foreach (GraphicShape shapeObj in _DesignLayerList)
            {
                if (shapeObj.Selected)
                {
                    ObjColor = shapeObj.PenColor;
                    return 0;
                }
            }
            foreach (GraphicShape shapeObj in _StitchLayerList)
            {
                if (shapeObj.Selected)
                {
                    ObjColor = shapeObj.PenColor;
                    return 0;
                }
            }
            return -1;
        }
        /// <summary>
        /// Selected design-layer lines are skipped because their rotation is not reported. Stitch
        /// shapes are checked after design shapes.
        /// </summary>
        public bool GetObjectRotation(out int Rotation)
        {
            // 0 is the value reported when the method returns false.
            Rotation = 0;
            foreach (GraphicShape shapeObj in _DesignLayerList)
            {
                if (shapeObj.Selected)
                {
                    // When only lines are selected in the design layer, the search moves on to the
                    // stitch layer.
                    if (shapeObj.GetType().Name == "shapeLine")
                        continue;
                    Rotation = shapeObj.Rotation;
                    return true;
                }
            }
            foreach (GraphicShape shapeObj in _StitchLayerList)
            {
                if (shapeObj.Selected)
                {
                    Rotation = shapeObj.Rotation;
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// This is the only place that updates DataRectangle. It covers every shape in both layers,
        /// selected or not.
        /// </summary>
        public void SetDataRectangle()
        {
            DataRectangle = GetDataRectangle(false);
        }
        /// <summary>
        /// When bSelected is true, only selected shapes from both layers count. Any failure gives
        /// an empty rectangle.
        /// </summary>
        internal RectangleF GetDataRectangle(bool bSelected)
        {
            // Stays empty when nothing matches or when collecting the shapes throws.
            RectangleF rect = new RectangleF();
            List<GraphicShape> shapeList = new List<GraphicShape>();
            try
            {
                foreach (GraphicShape shapeObj in _DesignLayerList)
                {
                    if (bSelected)
                    {
                        if (!shapeObj.Selected)
                            continue;
                    }
                    shapeList.Add(shapeObj);
                }
                foreach (GraphicShape shapeObj in _StitchLayerList)
                {
                    if (bSelected)
                    {
                        if (!shapeObj.Selected)
                            continue;
                    }
                    shapeList.Add(shapeObj);
                }
                rect = GetObjectsBound(shapeList);
            }
            catch
            {

            }
            return rect;
        }
        /// <summary>
        /// Returns an empty rectangle for an empty list. Any shape that has no area path gets one
        /// built first, because PathBound depends on it. If a shape throws, the method returns the
        /// rectangle built so far, which is empty unless the union had already been completed.
        /// </summary>
        internal RectangleF GetObjectsBound(List<GraphicShape> ObjectList)
        {
            RectangleF rect = new RectangleF();
            if (ObjectList.Count == 0)
                return rect;
            try
            {
                // The edges start at the extreme values, so the first shape sets all four of them.
                float left = float.MaxValue, top = float.MaxValue;
                float right = float.MinValue, bottom = float.MinValue;
                foreach (GraphicShape shapeObj in ObjectList)
                {
                    if (shapeObj.AreaPath == null)
                        shapeObj.CreateAreaRegion();
                    RectangleF ObjRect = shapeObj.PathBound;
                    if (left > ObjRect.X)
                    {
                        left = ObjRect.X;
                    }
                    if (top > ObjRect.Y)
                    {
                        top = ObjRect.Y;
                    }
                    if (right < ObjRect.X + ObjRect.Width)
                    {
                        right = ObjRect.X + ObjRect.Width;
                    }
                    if (bottom < ObjRect.Y + ObjRect.Height)
                    {
                        bottom = ObjRect.Y + ObjRect.Height;
                    }
                }
                // Width and height come from the outer edges. For example, boxes (0,0,10,10) and
                // (5,5,10,10) give (0,0,15,15).
                rect = new RectangleF(left, top, right - left, bottom - top);
            }
            catch
            {

            }
            return rect;
        }
        /// <summary>
        /// A List&lt;shapeStitch&gt; cannot be passed as a List&lt;GraphicShape&gt;, so the shapes
        /// are copied into a new list and the other overload does the work.
        /// </summary>
        internal RectangleF GetObjectsBound(List<shapeStitch> ObjectList)
        {
            List<GraphicShape> ShapeList = new List<GraphicShape>();
            foreach (shapeStitch shapeObj in ObjectList)
            {
                ShapeList.Add(shapeObj);
            }
            return GetObjectsBound(ShapeList);
        }
        /// <summary>
        /// Stitch shapes, and groups that hold stitches, go to the front of the stitch layer.
        /// Images go to the back of the design layer and all other shapes to its front, so index 0
        /// is the top of each list.
        /// </summary>
        public void Add(GraphicShape shapeObj)
        {
            // The choice depends on the exact runtime type name, not on the inheritance chain.
            string strType = shapeObj.GetType().Name;
            bool bInStitch = false;
            if (strType == "shapeGroup")
            {
                // Only groups ask StitchInGroup. For any other type, bInStitch stays false.
                bInStitch = shapeObj.StitchInGroup(false);
            }
            if (bInStitch || strType == "shapeStitch")
            {
                // A new stitch shape becomes the top of the stitch layer.
                _StitchLayerList.Insert(0, shapeObj);
            }
            else if (strType == "shapeImage")
            {
                _DesignLayerList.Add(shapeObj);
            }
            else
            {
                _DesignLayerList.Insert(0, shapeObj);
            }
        }
        /// <summary>
        /// The shape is not disposed, and a shape that is not in the list is ignored.
        /// </summary>
        internal void RemoveDesignListObject(GraphicShape shapeObj)
        {
            try
            {
                _DesignLayerList.Remove(shapeObj);
            }
            catch
            {

            }
        }
        /// <summary>
        /// An out-of-range index is ignored silently. The removed shape is not disposed.
        /// </summary>
        public void RemoveDesignListAt(int index)
        {
            try
            {
                _DesignLayerList.RemoveAt(index);
            }
            catch
            {

            }
        }
        /// <summary>
        /// Unlike RemoveDesignListAt, an index out of range throws here.
        /// </summary>
        public void RemoveStitchListAt(int index)
        {
            // The removed shape is not disposed, so the caller keeps it.
            _StitchLayerList.RemoveAt(index);
        }
        /// <summary>
        /// All changes share one undo ID so they can be undone together. When a path is opened, a
        /// fill-off entry is also recorded under the same ID.
        /// </summary>
        public bool CloseObjectPath(bool bClosed)
        {
            bool bRet = false;
            // A new undo ID is taken even when no shape ends up changing.
            int UndoID = _UndoBuffer.GetNewUndoID();
            foreach (GraphicShape shapeObj in _DesignLayerList)
            {
                if (shapeObj.Selected)
                {
                    // Only design-layer shapes are considered, and Locked is not checked here.
                    if (shapeObj.CanClosePath)
                    {
                        // An undo entry is recorded only when the shape reports that its path
                        // actually changed.
                        if (shapeObj.CloseObjectPath(bClosed))
                        {
                            AddToUndoBuffer_Boolean(shapeObj, OPType.ClosePath, UndoID, bClosed);
                            if (!bClosed)
                            {
                                AddToUndoBuffer_Boolean(shapeObj, OPType.Filled, UndoID, false);
                            }
                            bRet = true;
                        }
                    }
                }
            }
            return bRet;
        }
        /// <summary>
        /// When bUndo is false, no undo entries are recorded and the undo ID stays -1.
        /// </summary>
        public bool FillObject(bool bFilled, bool bUndo)
        {
            // -1 marks the no-undo case. Shapes are still changed.
            bool bRet = false;
            int UndoID = -1;
            if (bUndo)
            {
                UndoID = _UndoBuffer.GetNewUndoID();
            }
            foreach (GraphicShape shapeObj in _DesignLayerList)
            {
                if (shapeObj.Selected)
                {
                    // Every selected design shape is asked, and Locked is not checked. Stitch
                    // shapes are not touched.
                    if (shapeObj.FillObject(bFilled))
                    {
                        if (bUndo)
                        {
                            AddToUndoBuffer_Boolean(shapeObj, OPType.Filled, UndoID, bFilled);
                        }
                        bRet = true;
                    }
                }
            }
            return bRet;
        }
        /// <summary>
        /// An edit is allowed only when exactly one unlocked shape is selected, or when a skeleton
        /// is selected. bEditMode and SelPointIdx come from the last editable shape found, with
        /// stitch shapes scanned after design shapes. On refusal, SelPointIdx is reset to -1.
        /// </summary>
        public bool CanEditObject(ref bool bEditMode, ref int SelPointIdx)
        {
            // Holds the last editable shape found. Stitch shapes are scanned after design shapes,
            // so a stitch shape wins.
            GraphicShape shapeSelObj = null;
            int SelCount = 0;
            foreach (GraphicShape shapeObj in _DesignLayerList)
            {
                if (shapeObj.Selected && !shapeObj.Locked)
                {
                    if (shapeObj.CanEdit)
                    {
                        shapeSelObj = shapeObj;
                        // An EditMode above 0 is reported as being in edit mode.
                        bEditMode = (shapeObj.EditMode > 0) ? true : false;
                        SelPointIdx = shapeObj.SelPointIdx;
                    }
                    // Every selected unlocked shape is counted, editable or not. For example, one
                    // editable and one non-editable selected shape give a count of 2, and the
                    // result is false unless IsSkeletonBeSelected is true.
                    SelCount++;
                }
            }
            foreach (GraphicShape shapeObj in _StitchLayerList)
            {
                if (shapeObj.Selected && !shapeObj.Locked)
                {
                    if (shapeObj.CanEdit)
                    {
                        shapeSelObj = shapeObj;
                        bEditMode = (shapeObj.EditMode > 0) ? true : false;
                        SelPointIdx = shapeObj.SelPointIdx;
                    }
                    SelCount++;
                }
            }
            if (shapeSelObj != null)
            {
                // When IsSkeletonBeSelected is true, any number of selected shapes is allowed, as
                // long as one is editable.
                if (SelCount == 1 || IsSkeletonBeSelected())
                {
                    return true;
                }
            }
            // bEditMode is not reset on refusal, so it may still hold the value from a shape found
            // in the scan.
            SelPointIdx = -1;
            return false;
        }
        /// <summary>
        /// Design layer only. It is true when exactly one unlocked shape is selected and that shape
        /// can close its path, and bClosed then reports its current state.
        /// </summary>
        public bool CanCloseObject(out bool bClosed)
        {
            GraphicShape shapeCanCloseObj = null;
            int SelCount = 0;
            bClosed = false;
            foreach (GraphicShape shapeObj in _DesignLayerList)
            {
                if (shapeObj.Selected && !shapeObj.Locked)
                {
                    if (shapeObj.CanClosePath)
                    {
                        shapeCanCloseObj = shapeObj;
                    }
                    SelCount++;
                }
            }
            if (shapeCanCloseObj != null)
            {
                if (SelCount == 1)
                {
                    bClosed = shapeCanCloseObj.ClosePath;
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// True as soon as any selected closable shape is open. Locked shapes are included.
        /// </summary>
        public bool CanClosePath()
        {
            foreach (GraphicShape shapeObj in _DesignLayerList)
            {
                if (shapeObj.Selected && shapeObj.CanClosePath && !shapeObj.ClosePath)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// The opposite test: true when any selected closable shape is already closed.
        /// </summary>
        public bool CanOpenPath()
        {
            foreach (GraphicShape shapeObj in _DesignLayerList)
            {
                if (shapeObj.Selected && shapeObj.CanClosePath && shapeObj.ClosePath)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// One selected shape that cannot rotate makes the whole selection false. With nothing
        /// selected, bRet stays false.
        /// </summary>
        public bool CanRotateObject()
        {
            bool bRet = false;
            foreach (GraphicShape shapeObj in _DesignLayerList)
            {
                if (shapeObj.Selected)
                {
                    if (!shapeObj.CanRotate)
                    {
                        return false;
                    }
                    bRet = true;
                }
            }
            foreach (GraphicShape shapeObj in _StitchLayerList)
            {
                if (shapeObj.Selected)
                {
                    if (!shapeObj.CanRotate)
                    {
                        return false;
                    }
                    bRet = true;
                }
            }
            return bRet;
        }
        /// <summary>
        /// Only design-layer shapes that are selected, editable and have EditMode 2 are counted.
        /// </summary>
        public bool CanStraightBezier()
        {
            GraphicShape shapeSelObj = null;
            int SelCount = 0;
            foreach (GraphicShape shapeObj in _DesignLayerList)
            {
                if (shapeObj.Selected && shapeObj.CanEdit && shapeObj.EditMode == 2)
                {
                    // For example, an open path with 7 points has anchors at 0, 3 and 6. Index 3
                    // passes, but index 6 fails the check of being below 6.
                    int PtCount = shapeObj.GetPointCount();
                    // Bezier anchor points sit at every third index, so only an anchor can be
                    // straightened. On an open path the last anchor has no following segment, so
                    // it is excluded.
                    if (shapeObj.SelPointIdx % 3 == 0)
                    {
                        // On a closed path every anchor, including the last, has a following
                        // segment.
                        if ((!shapeObj.ClosePath && shapeObj.SelPointIdx < PtCount - 1) ||   // 開放線
                            shapeObj.ClosePath)   // 封閉線
                        {
                            shapeSelObj = shapeObj;
                        }
                    }
                    SelCount++;
                    // Stops counting once a second candidate is found, because with two or more
                    // the result is always false.
                    if (SelCount > 1)  // 用兩個以上選取點編輯圖繪物件時不處理
                        break;
                }
            }
            if (shapeSelObj != null)
            {
                if (SelCount == 1)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Every top-level shape in both layers is reset, selected or not.
        /// </summary>
        public void DisableEditMode()
        {
            foreach (GraphicShape shapeObj in _DesignLayerList)
            {
                shapeObj.EditMode = 0;
            }
            foreach (GraphicShape shapeObj in _StitchLayerList)
            {
                shapeObj.EditMode = 0;
            }
        }
        /// <summary>
        /// Considers only unlocked selected shapes in the design layer. The stitch layer is not
        /// looked at.
        /// </summary>
        public bool SetEditMode(bool bMode)
        {
            GraphicShape shapeSelObj = null;
            int SelCount = 0;
            foreach (GraphicShape shapeObj in _DesignLayerList)
            {
                if (shapeObj.Selected && !shapeObj.Locked)
                {
                    if (shapeObj.CanEdit)
                    {
                        shapeSelObj = shapeObj;
                    }
                    SelCount++;
                }
            }
            if (shapeSelObj != null)
            {
                // Two or more selected shapes in the design layer always give false, even when
                // only one of them is editable. The check runs before SetEditMode on the shape.
                if (SelCount > 1) // SelCount != 1 時會將前一個物件的EditMode設為1，
                                  // 以保留前一個SelBezierPath，以便要選擇兩個物件時不需重新產生SelBezierPath。
                                  // 如果這兒產生兩個shape物件被選時，則EditMode不會為 2或 3
                {
                    return false;
                }
                // The shape's own SetEditMode decides the result.
                return shapeSelObj.SetEditMode(bMode);
            }
            return false;
        }
        /// <summary>
        /// Unlike SetEditMode, locked shapes are counted and both layers are scanned.
        /// </summary>
        public bool IsEditObject()
        {
            GraphicShape ShapeSelObj = null;
            int SelCount = 0;
            foreach (GraphicShape shapeObj in _DesignLayerList)
            {
                if (shapeObj.Selected)
                {
                    if (shapeObj.CanEdit)
                    {
                        ShapeSelObj = shapeObj;
                    }
                    SelCount++;
                }
            }
            foreach (GraphicShape shapeObj in _StitchLayerList)
            {
                if (shapeObj.Selected)
                {
                    if (shapeObj.CanEdit)
                    {
                        ShapeSelObj = shapeObj;
                    }
                    SelCount++;
                }
            }
            if (ShapeSelObj != null)
            {
                if (SelCount > 1)
                {
                    return false;
                }
                // Exactly one shape is selected and it is editable, so that shape decides the
                // result.
                return ShapeSelObj.IsEditObject();
            }
            return false;
        }
        /// <summary>
        /// True when any selected shape in either layer has an EditMode above 0.
        /// </summary>
        public bool IsObjectEditing()
        {
            foreach (GraphicShape shapeObj in _DesignLayerList)
            {
                if (shapeObj.Selected)
                {
                    if (shapeObj.EditMode > 0)
                    {
                        return true;
                    }
                }
            }
            foreach (GraphicShape shapeObj in _StitchLayerList)
            {
                if (shapeObj.Selected)
                {
                    if (shapeObj.EditMode > 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Returns null when more than one closed shape is selected, or when the single one is not
        /// of a combinable type.
        /// </summary>
        public GraphicShape IsOneClosedShapeObject()
        {
            // Open selected shapes are ignored. Only closed ones are counted.
            GraphicShape shapeSelObj = null;
            int iSelCount = 0;
            try
            {
                foreach (GraphicShape shapeObj in _DesignLayerList)
                {
                    if (shapeObj.Selected)
                    {
                        if (shapeObj.ClosePath)
                        {
                            shapeSelObj = shapeObj;
                            iSelCount++;
                            // Returns as soon as a second closed shape is found, without checking
                            // its type.
                            if (iSelCount > 1)
                            {
                                return null;
                            }
                        }
                    }
                }
                if (shapeSelObj != null)
                {
                    string strType = shapeSelObj.GetType().Name;
                    if (strType != "shapePolyline" && strType != "shapeBezier" &&
                        strType != "shapeCurve" && strType != "shapeRectangle" &&
                        strType != "shapeEllipse")
                    {
                        strType = shapeSelObj.GetBaseTypeName();
                        if (strType != "shapePolyline" && strType != "shapeBezier")
                        {
                            shapeSelObj = null;
                        }
                    }
                }
            }
            catch
            {
                // Any exception is reported as no suitable shape.
                shapeSelObj = null;
            }
            return shapeSelObj;
        }
        /// <summary>
        /// Returns the single selected text design. PathObj receives the single selected path-like
        /// shape, and either one being selected twice gives null. PathObj can be set even when the
        /// method returns null.
        /// </summary>
        public shapeTextDesign IsOneTextDesignObject(out GraphicShape PathObj)
        {
            shapeTextDesign TextObj = null;
            PathObj = null;
            int iSelCount = 0, iCount = 0;
            foreach (GraphicShape shapeObj in _DesignLayerList)
            {
                if (shapeObj.Selected)
                {
                    string strType = shapeObj.GetType().Name;
                    if (strType == "shapeTextDesign")
                    {
                        TextObj = (shapeTextDesign)shapeObj;
                        iSelCount++;
                        if (iSelCount > 1)
                        {
                            return null;
                        }
                        continue;
                    }
                    // Selected groups are neither text designs nor path shapes, so they are
                    // skipped.
                    if (strType != "shapeGroup")
                    {
                        bool bIs = false;
                        // A line is accepted by its own type name. The base-type check below
                        // accepts only polyline, bezier or rectangle.
                        if (strType == "shapeLine" || strType == "shapePolyline" ||
                            strType == "shapeRectangle" || strType == "shapeBezier")
                        {
                            bIs = true;
                        }
                        else
                        {
                            strType = shapeObj.GetBaseTypeName();
                            if (strType == "shapePolyline" || strType == "shapeBezier" ||
                                strType == "shapeRectangle")
                            {
                                bIs = true;
                            }
                        }
                        if (bIs)
                        {
                            PathObj = shapeObj;
                            iCount++;
                            if (iCount > 1)
                            {
                                return null;
                            }
                        }
                    }
                }
            }
            // A text design with AlignType 2 is not returned while a path shape is also selected.
            if (TextObj != null && TextObj.AlignType == 2 &&
                iCount != 0)
            {
                TextObj = null;
            }
            return TextObj;
        }
        /// <summary>
        /// True when any selected shape in either layer is unlocked.
        /// </summary>
        public bool IsSelectObjectNotLocked()
        {
            foreach (GraphicShape shapeObj in _DesignLayerList)
            {
                if (shapeObj.Selected)
                {
                    if (!shapeObj.Locked)
                    {
                        return true;
                    }
                }
            }
            foreach (GraphicShape shapeObj in _StitchLayerList)
            {
                if (shapeObj.Selected)
                {
                    if (!shapeObj.Locked)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Looks only at selected design-layer shapes.
        /// </summary>
        public bool IsTextObject()
        {
            foreach (GraphicShape shapeObj in _DesignLayerList)
            {
                if (shapeObj.Selected)
                {
                    string strType = shapeObj.GetType().Name;
                    if (strType == "shapeText" ||
                        strType == "shapeTextDesign")   // 含一般文字及造型文字
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Checks every design-layer shape, selected or not.
        /// </summary>
        public bool IsExistTextObject()
        {
            foreach (GraphicShape shapeObj in _DesignLayerList)
            {
                string strType = shapeObj.GetType().Name;
                if (strType == "shapeText" ||
                    strType == "shapeTextDesign")    // 一般文字及造型文字
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Other selected types are ignored. Two selected images give null.
        /// </summary>
        public shapeImage IsOneImageObject()
        {
            int iSelCount = 0;
            shapeImage shapeImageObj = null;
            foreach (GraphicShape shapeObj in _DesignLayerList)
            {
                if (shapeObj.Selected)
                {
                    if (shapeObj.GetType().Name == "shapeImage")
                    {
                        shapeImageObj = (shapeImage)shapeObj;
                        iSelCount++;
                        if (iSelCount > 1)
                        {
                            return null;
                        }
                    }
                }
            }
            return shapeImageObj;
        }
        /// <summary>
        /// True when any selected design-layer shape is an image.
        /// </summary>
        public bool IsImageObject()
        {
            foreach (GraphicShape shapeObj in _DesignLayerList)
            {
                if (shapeObj.Selected)
                {
                    if (shapeObj.GetType().Name == "shapeImage")
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Add puts groups that hold stitches into this layer, so a selected group of that kind
        /// also makes this true.
        /// </summary>
        public bool IsStitchObject()
        {
            foreach (GraphicShape shapeObj in _StitchLayerList)
            {
                if (shapeObj.Selected)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Design layer only. With bSelected false, any group present counts, selected or not.
        /// </summary>
        public bool ContainGroupObject(bool bSelected)
        {
            bool bIs = false;
            foreach (GraphicShape shapeObj in _DesignLayerList)
            {
                if (bSelected)
                {
                    if (!shapeObj.Selected)
                        continue;
                }
                if (shapeObj.GetType().Name == "shapeGroup")
                {
                    bIs = true;
                    break;
                }
            }
            return bIs;
        }
        /// <summary>
        /// Returns the first selected top-level group, design layer first, or null.
        /// </summary>
        public shapeGroup IsGroupObject()
        {
            foreach (GraphicShape shapeObj in _DesignLayerList)
            {
                if (shapeObj.Selected)
                {
                    if (shapeObj.GetType().Name == "shapeGroup")
                    {
                        return (shapeGroup)shapeObj;
                    }
                }
            }
            foreach (GraphicShape shapeObj in _StitchLayerList)
            {
                if (shapeObj.Selected)
                {
                    if (shapeObj.GetType().Name == "shapeGroup")
                    {
                        return (shapeGroup)shapeObj;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Design layer only, matched on the exact type name.
        /// </summary>
        public bool IsOutlineObject()
        {
            foreach (GraphicShape shapeObj in _DesignLayerList)
            {
                if (shapeObj.Selected)
                {
                    if (shapeObj.GetType().Name == "shapeOutline")
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Builds a bit set of kinds: 1 stitch, 2 plain shape, 4 image, 8 text, 16 blocks. Groups
        /// add their own flags. The selection counts as one kind only when exactly one of bits 1,
        /// 2, 4 or 8 is set, so a selection of blocks alone still gives false. Fewer than two
        /// selected shapes also gives false.
        /// </summary>
        public bool AreSameKindObjects()
        {
            // SelectionCount counts top-level entries, so a single selected group gives false here
            // even if it holds several shapes.
            if (SelectionCount < 2)
                return false;
            int iFlag = 0;
            foreach (GraphicShape shapeObj in _DesignLayerList)
            {
                if (shapeObj.Selected)
                {
                    string strType = shapeObj.GetType().Name;
                    if (strType == "shapeGroup")
                    {
                        shapeGroup groupObj = (shapeGroup)shapeObj;
                        // The group adds whatever value GetObjectFlag returns, combined by bitwise
                        // OR.
                        iFlag |= groupObj.GetObjectFlag();
                    }
                    else
                    {
                        if (strType == "shapeImage")
                        {
                            iFlag |= 4;
                        }
                        else if (strType == "shapeText" || strType == "shapeTextDesign")
                        {
                            iFlag |= 8;
                        }
                        else if (strType == "shapeBlocks")
                        {
                            iFlag |= 16;
                        }
                        else
                        {
                            iFlag |= 2;
                        }
                    }
                }
            }
            foreach (GraphicShape shapeObj in _StitchLayerList)
            {
                if (shapeObj.Selected)
                {
                    if (shapeObj.GetType().Name == "shapeGroup")
                    {
                        shapeGroup groupObj = (shapeGroup)shapeObj;
                        iFlag |= groupObj.GetObjectFlag();
                    }
                    else
                    {
                        iFlag |= 1;
                    }
                }
            }
            // For example, two stitches give 1 (true), an image with a text gives 12 (false), and
            // a plain shape with blocks gives 18 (false).
            if (iFlag == 1 || iFlag == 2 || iFlag == 4 || iFlag == 8)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Paints in three passes: design shapes bottom-up, then stitch shapes in stitch order with
        /// optional needle points and jump lines, then the optional stitch-area frame. Image shapes
        /// are skipped here and drawn only by DrawImageObject.
        /// </summary>
        public void Draw(Graphics g, float ZoomFactor, PointF Pan, bool bShowNeedle, bool bShowJump)
        {
            // Walking from the last index down paints the top shape last, so it ends up on top.
            for (int i = _DesignLayerList.Count - 1; i >= 0; i--)
            {
                GraphicShape shapeObj = _DesignLayerList[i];
                if (shapeObj.GetType().Name != "shapeImage")    // 圖繪物件
                {
                    shapeObj.Draw(g, ZoomFactor, Pan);
                }
            }

            PointF PtEnd = new PointF();
            // Stitch shapes are painted in the order this call returns. The index i below refers
            // to that order.
            List<shapeStitch> ShapeList = GetStitchOrderList(false);
            clsColorData ColorData = null;
            for (int i = 0; i < ShapeList.Count; i++)   // 依號碼順序繪圖
            {
                shapeStitch shapeObj = ShapeList[i];
                // The colour record holds brand, number and name as well as the pen colour. The
                // jump-line test compares whole records with Equals.
                clsColorData ColorData1 = new clsColorData(shapeObj.PenColor);
                ColorData1.BrandName = shapeObj.BrandName;
                ColorData1.ColorNo = shapeObj.ColorNo;
                ColorData1.ColorName = shapeObj.ColorName;
                shapeObj.Draw(g, ZoomFactor, Pan);

                if (bShowNeedle)
                {
                    // Needle points are drawn for every shape in the order, whether it is Visible
                    // or not.
                    DrawNeedle(shapeObj, g, ZoomFactor, Pan);
                }
                if (shapeObj.Visible & bShowJump)
                {
                    // PtEnd stays PointF.Empty until a visible stitch shape has set it, so no jump
                    // line is drawn from the origin. A shape whose last point lies exactly at
                    // (0,0) after zoom and pan is treated the same way and gets no jump line after
                    // it.
                    if (i > 0 && !PtEnd.Equals(PointF.Empty))
                    {
                        // 同顏色的額線才畫跳針線
                        if (ColorData != null && ColorData1.Equals(ColorData))
                        {
                            PointF PtStart = shapeObj.GetFirstPoint(true);
                            // Model coordinates map to screen as value * ZoomFactor + Pan. For
                            // example, x = 10 at zoom 2 with Pan.X = 5 lands at 25.
                            PtStart.X = PtStart.X * ZoomFactor + Pan.X;
                            PtStart.Y = PtStart.Y * ZoomFactor + Pan.Y;
                            Pen p1 = new Pen(shapeObj.PenColor);
                            p1.DashPattern = WorkArea.DashPattern2;
                            g.DrawLine(p1, PtEnd, PtStart);
                        }
                    }
                    // The end point is updated only for visible shapes, so a hidden shape in
                    // between lets the jump line reach back to the last visible shape's end.
                    PtEnd = shapeObj.GetLastPoint(true);
                    PtEnd.X = PtEnd.X * ZoomFactor + Pan.X;
                    PtEnd.Y = PtEnd.Y * ZoomFactor + Pan.Y;
                }
                // The colour is recorded for every shape, visible or not, so the colour comparison
                // is always against the shape just before in stitch order.
                ColorData = ColorData1;
            }

            if (_bShowStitchesBound)
            {
                // The frame is painted last, so it appears over the stitches.
                Pen p = new Pen(Color.Red, 1.5f);
                p.DashStyle = DashStyle.Dash;
                // The frame uses the same model-to-screen mapping as the shapes, and its width and
                // height are only scaled because Pan shifts position, not size.
                float x = _stitchesBound.X * ZoomFactor + Pan.X;
                float y = _stitchesBound.Y * ZoomFactor + Pan.Y;
                g.DrawRectangle(p, x, y, _stitchesBound.Width * ZoomFactor,
                    _stitchesBound.Height * ZoomFactor);
                p.Dispose();
            }
        }
        /// <summary>
        /// Applies PenWidth to every design and stitch-order shape before drawing it, and keeps
        /// that width on the shapes after the call. Jump lines here join every consecutive visible
        /// pair in _StitchOrderList, with no colour check.
        /// </summary>
        public void Draw(Graphics g, float ZoomFactor, PointF Pan,
            bool bShowNeedle, bool bShowJump, int PenWidth)
        {
            // Every design shape receives PenWidth, images included, even though images are not
            // painted here.
            for (int i = _DesignLayerList.Count - 1; i >= 0; i--)
            {
                GraphicShape shapeObj = _DesignLayerList[i];
                shapeObj.PenWidth = PenWidth;
                if (shapeObj.GetType().Name != "shapeImage")    // 圖繪物件
                {
                    shapeObj.Draw(g, ZoomFactor, Pan);
                }
            }
            PointF PtEnd = new PointF();
            // Walks _StitchOrderList directly instead of the list the other overload gets from
            // GetStitchOrderList.
            for (int i = 0; i < _StitchOrderList.Count; i++)   // 依號碼順序繪圖
            {
                GraphicShape shapeObj = _StitchOrderList[i];
                shapeObj.PenWidth = PenWidth;
                shapeObj.Draw(g, ZoomFactor, Pan);

                if (bShowNeedle)
                {
                    DrawNeedle(shapeObj, g, ZoomFactor, Pan);
                }
                if (shapeObj.Visible & bShowJump)
                {
                    // The same rule applies as in the other overload: the start of the order, or
                    // an end point at the screen origin, draws no jump line.
                    if (i > 0 && !PtEnd.Equals(PointF.Empty))
                    {
                        PointF PtStart = shapeObj.GetFirstPoint(true);
                        PtStart.X = PtStart.X * ZoomFactor + Pan.X;
                        PtStart.Y = PtStart.Y * ZoomFactor + Pan.Y;
                        Pen p = new Pen(shapeObj.PenColor);
                        p.DashPattern = WorkArea.DashPattern2;
                        g.DrawLine(p, PtEnd, PtStart);
                    }
                    PtEnd = shapeObj.GetLastPoint(true);
                    PtEnd.X = PtEnd.X * ZoomFactor + Pan.X;
                    PtEnd.Y = PtEnd.Y * ZoomFactor + Pan.Y;
                }
            }

            if (_bShowStitchesBound)
            {
                // Painted with the same scaling and panning as in the first overload.
                Pen p = new Pen(Color.Red, 1.5f);
                p.DashStyle = DashStyle.Dash;
                float x = _stitchesBound.X * ZoomFactor + Pan.X;
                float y = _stitchesBound.Y * ZoomFactor + Pan.Y;
                g.DrawRectangle(p, x, y, _stitchesBound.Width * ZoomFactor,
                    _stitchesBound.Height * ZoomFactor);
                p.Dispose();
            }
        }
        /// <summary>
        /// Paints only image shapes, bottom-up, with the same zoom and pan mapping as Draw.
        /// </summary>
        public void DrawImageObject(Graphics g, float ZoomFactor, PointF Pan)
        {
            for (int i = _DesignLayerList.Count - 1; i >= 0; i--)
            {
                GraphicShape shapeObj = _DesignLayerList[i];
                if (shapeObj.GetType().Name == "shapeImage")    // 圖繪物件
                {
                    shapeObj.Draw(g, ZoomFactor, Pan);
                }
            }
        }
        /// <summary>
        /// Only stitch shapes and groups have needle points. Other shapes are ignored.
        /// </summary>
        public void DrawNeedle(GraphicShape shapeObj, Graphics g, float ZoomFactor, PointF Pan)
        {
            // The check uses the exact type name, so types derived from shapeStitch or shapeGroup
            // under other names draw no needles.
            if (shapeObj.GetType().Name == "shapeStitch")
            {
                ((shapeStitch)shapeObj).DrawNeedle(g, ZoomFactor, Pan);
            }
            else if (shapeObj.GetType().Name == "shapeGroup")
            {
                ((shapeGroup)shapeObj).DrawNeedle(g, ZoomFactor, Pan);
            }
        }
    }
}
