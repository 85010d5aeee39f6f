/*
 * Holds one text string drawn from an installed font, plus the flattened glyph outlines and the
 * stitch blocks (each with an optional skeleton line or curve) built on top of it. Size and scale
 * are linked: the integer size divided by 10 gives the scale, and the text is drawn at 50 points
 * times that scale, offset from the size rectangle's corner by the shift values.
 * GetFontSizeRectangle measures the first character to set the rectangle, shift and descent,
 * Alignment places the rectangle on a baseline, and GetNewOulines flattens the first character
 * into point lists. Resizing is two-step: PresetResizeRectangle records a pending scale and
 * NewSizeData applies it. ReadFile and WriteFile use one matching binary layout, with Y negated
 * and coordinates divided by the real scales on write and multiplied on read.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.IO;
using CommonLib;
using Math = System.Math;

namespace WorkSystem
{
    /// <summary>
    /// Shape Type(Font) class.
    /// </summary>
    public class shapeFont : shapeRectangle
    {
        #region ***Internal Field***
        /// <summary>
        /// Base em size in points; every font built here uses this times _scaleSize, so scale 1
        /// gives 50 pt and Size 25 (scale 2.5) gives 125 pt.
        /// </summary>
        private int _sizeInPoints = 50;
        /// <summary>
        /// Set to 1 by ReadFile and to 2 by SetStitchBlockList and SetOutlineList; nothing else
        /// here assigns it.
        /// </summary>
        public byte DesignStatus;

        private string _text;
        private string _fontName;
        private int _fontStyle;
        private int _size;
        /// <summary>
        /// Multiplier on _sizeInPoints; the Size setter and the full constructor set it to _size /
        /// 10, and NewSizeData derives _size back from it.
        /// </summary>
        private float _scaleSize = 1;
        /// <summary>
        /// Offset from the SizeRectangle corner to the point where the text path starts; Draw,
        /// GetStartPoint and GetNewOulines all add it to the rectangle's corner.
        /// </summary>
        private float _shiftX;
        private float _shiftY;

        private int _letterID;
        /// <summary>
        /// Set by GetNewOulines from the font support check; while true Draw paints nothing.
        /// </summary>
        private bool _unSupportInFont;
        /// <summary>
        /// Pending uniform scale from PresetResizeRectangle; NewSizeData multiplies it into
        /// _scaleSize and puts it back to 1.
        /// </summary>
        private float _presetScale = 1;

        /// <summary>
        /// Cell descent converted to font size units by GetFontSizeRectangle; Alignment adds it,
        /// and it stays 0 until GetFontSizeRectangle runs.
        /// </summary>
        private float _fontDescent = 0;

        /// <summary>
        /// Designed stitch blocks; this shape disposes each entry's DesignData and Skeleton in
        /// Dispose and SetStitchBlockList.
        /// </summary>
        List<clsFontDesignerData> _stitchBlockList;
        /// <summary>
        /// Flattened glyph outlines, rebuilt by GetNewOulines, replaced by SetOutlineList and
        /// appended to by ReadFile.
        /// </summary>
        List<shapeFontOutline> _outlineList;
        #endregion ***Internal Field***

        #region ***Properity***
        /// <summary>
        /// PresetResizeRectangle reads these eight handles in pairs, one pair per corner of the
        /// rectangle.
        /// </summary>
        public override int HandleCount { get { return 8; } }
        public string Text { get { return _text; } set { _text = value; } }
        public string FontName { get { return _fontName; } set { _fontName = value; } }
        public int FontStyle { get { return _fontStyle; } set { _fontStyle = value; } }
        /// <summary>
        /// Unlike the constructor, setting Size also runs NewSizeData, which multiplies in any
        /// pending preset scale and moves the rectangle to PresetRectangle; Size = 25 gives scale
        /// 2.5 before that step.
        /// </summary>
        public int Size 
        { 
            get { return _size; }
            set 
            {
                _size = value;
                _scaleSize = (float)_size/10;
                NewSizeData();
            }
        }
        /// <summary>
        /// Sets only the scale; _size is recalculated from it the next time NewSizeData runs.
        /// </summary>
        public float ScaleSize { get { return _scaleSize; } set { _scaleSize = value; } }
        public float ShiftX { get { return _shiftX; } set { _shiftX = value; } }
        public int LetterID { get { return _letterID; } }
        #endregion ***Properity***

        #region ***Initial Functions***
        /// <summary>
        /// Set initial value.
        /// </summary>
        public shapeFont()
        {
            // With empty text GetNewOulines returns an empty outline list.
            _text = "";
            _letterID = 0;
            Initialize();
        }

        /// <summary>
        /// Construst and set value.
        /// </summary>
        /// <param name="x">X of leftside picture box</param>
        /// <param name="y">Y of leftside picture box</param>
        /// <param name="sFontName">Font name</param>
        public shapeFont(float x, float y, int iLetterID, string sText, string sFontName, int iFontStyle, int iTextSize)
        {
            // Initialize runs first so both lists exist and the shape defaults are set before the
            // rectangle and text values are assigned.
            Initialize();
            // One-unit placeholder rectangles; GetFontSizeRectangle later sets the measured size.
            SizeRectangle = new RectangleF(x, y, 1, 1);
            PresetRectangle = new RectangleF(x, y, 1, 1);
            _letterID = iLetterID;
            _text = sText;
            _fontName = sFontName;
            _fontStyle = iFontStyle;
            _size = iTextSize;
            // iTextSize 10 gives scale 1, i.e. a 50 pt font; NewSizeData is not called here.
            _scaleSize = (float)_size/10;
        }

        /// <summary>
        /// Initialize customed shape object.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            _stitchBlockList = new List<clsFontDesignerData>();
            _outlineList = new List<shapeFontOutline>();
            // Font shapes start neither resizable nor selectable.
            CanResize = false;
            CanSelect = false;
            PenColor = Color.Green;
            FillColor = Color.LightGray;
            LineStyle = 1;
        }
     
        /// <summary>
        /// Destroy.
        /// </summary>
        public override void Dispose()
        {
            // Each block's DesignData is disposed directly, while a Skeleton is disposed only when
            // one is present.
            for (int i = 0; i < _stitchBlockList.Count; i++)
            {
                _stitchBlockList[i].DesignData.Dispose();
                if (_stitchBlockList[i].Skeleton != null)
                {
                    _stitchBlockList[i].Skeleton.Dispose();
                }
            }
            _stitchBlockList.Clear();

            for (int i = 0; i < _outlineList.Count; i++)
            {
                _outlineList[i].Dispose();
            }
            _outlineList.Clear();
            base.Dispose();
        }
        #endregion ***Initial Functions***

        #region ***Generic Functions***

        /// <summary>
        /// Outlines and stitch blocks are cloned one by one through CopyProperty, so the copy does
        /// not share them with this shape.
        /// </summary>
        public override GraphicShape Clone()
        {
            shapeFont newObj = new shapeFont();
            newObj.CopyProperty(this);
            return newObj;
        }

        /// <summary>
        /// Copy properity to target object.
        /// </summary>
        public override void CopyProperty(GraphicShape shapeObj)
        {
            // Any exception, including a cast failure when the source is not a shapeFont, is shown
            // in a message box instead of being thrown.
            try
            {
                base.CopyProperty(shapeObj);

                //---Copy Text Properties
                shapeFont target = (shapeFont)shapeObj;

                _text = target._text;
                _fontName = target._fontName;
                _fontStyle = target._fontStyle;
                _size = target._size;
                _scaleSize = target._scaleSize;
                _shiftX = target._shiftX;
                _shiftY = target._shiftY;
                _letterID = target._letterID;

                // Each outline is cloned, so disposing either shape leaves the other's outlines
                // intact.
                _outlineList.Clear();
                for (int i = 0; i < target._outlineList.Count; i++)
                {
                    shapeFontOutline newOL = (shapeFontOutline)target._outlineList[i].Clone();
                    _outlineList.Add(newOL);
                }

                _stitchBlockList.Clear();
                for (int i = 0; i < target._stitchBlockList.Count; i++)
                {
                    // A block whose DesignData or Skeleton is null keeps that part null in the
                    // copy; both deletion flags are copied unchanged.
                    clsFontDesignerData newSB = new clsFontDesignerData();
                    if (target._stitchBlockList[i].DesignData != null)
                    {
                        newSB.DesignData = (shapeFontBlock)target._stitchBlockList[i].DesignData.Clone();
                    }
                    if (target._stitchBlockList[i].Skeleton != null)
                    {
                        newSB.Skeleton = target._stitchBlockList[i].Skeleton.Clone();
                    }
                    newSB.IsBlockDeleted = target._stitchBlockList[i].IsBlockDeleted;
                    newSB.IsSkeletonDeleted = target._stitchBlockList[i].IsSkeletonDeleted;
                    _stitchBlockList.Add(newSB);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error : " + ex.Message, "CopyProperty");
            }
        }

        /// <summary>
        /// Draw itself.
        /// </summary>
        /// <param name="g">Graphic context</param>
        /// <param name="ZoomFactor">Zoom factor</param>
        /// <param name="Pan">Pan state</param>
        public override void Draw(Graphics g, float ZoomFactor, PointF Pan)
        {
            // Exceptions while drawing, such as a font family name that cannot be found, are
            // swallowed so this shape just does not appear.
            try
            {
                if (Visible && !_unSupportInFont)
                {
                    g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                    Pen myPen = new Pen(PenColor, (float)PenWidth);
                    myPen.DashStyle = (DashStyle)_lineStyle;
                    Brush fillBrush = new SolidBrush(FillColor);

                    // The path is built in data coordinates at the shifted start point, then
                    // ZoomTranslate applies the zoom and pan before it is filled.
                    GraphicsPath pathObj = new GraphicsPath();
                    StringFormat drawFormat = StringFormat.GenericDefault;
                    PointF newStartPoint = new PointF((SizeRectangle.X + _shiftX), (SizeRectangle.Y + _shiftY));
                    // The whole text is laid out here at 50 pt times the scale, while
                    // GetNewOulines and GetFontSizeRectangle use only the first character.
                    pathObj.AddString(_text, new FontFamily(_fontName), (int)_fontStyle, _sizeInPoints * _scaleSize, newStartPoint, drawFormat);
                    ZoomTranslate(pathObj, ZoomFactor, Pan);
                    if (Filled)
                    {
                        g.FillPath(fillBrush, pathObj);
                    }
                    pathObj.Dispose();
                    myPen.Dispose();
                    fillBrush.Dispose();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Creat area rgion.
        /// </summary>
        public override void CreateAreaRegion()
        {
            // An existing area path with more than one point is kept as is, so callers clear it
            // first (NewSizeData calls ResetAreaRegion) to get a rebuild.
            if (AreaPath != null && AreaPath.PointCount > 1) return;
            AreaPath = new GraphicsPath();
            AreaPath.AddRectangle(SizeRectangle);

            // The shape's own rotation turns the rectangle about its centre, then each group
            // rotation is applied in list order about that group's centre.
            if (Rotation != 0)
            {
                RectangleF r = AreaPath.GetBounds();
                Matrix mtxRt = new Matrix();
                mtxRt.RotateAt(Rotation, new PointF(r.Left + r.Width / 2, r.Top + r.Height / 2), MatrixOrder.Append);
                AreaPath.Transform(mtxRt);
                mtxRt.Dispose();
            }
            for (int i = 0; i < GroupData.Count; i++)
            {
                if (GroupData[i].Rotation != 0)
                {
                    Matrix mtxRt = new Matrix();
                    mtxRt.RotateAt(GroupData[i].Rotation, GroupData[i].Center,MatrixOrder.Append);
                    AreaPath.Transform(mtxRt);
                    mtxRt.Dispose();
                }
            }

            // The bounds and hit region both come from the path after all rotations.
            PathBound = AreaPath.GetBounds();
            AreaRegion = new Region(AreaPath);
        }

        /// <summary>
        ///  Preset the resizing rectangle for mouse moving event.
        /// </summary>
        /// <param name="ScaleX">Horizontal scale</param>
        /// <param name="ScaleY">Vertical scale</param>
        /// <param name="ResizedHandle">Resized handle</param>
        public override void PresetResizeRectangle(float ScaleX, float ScaleY, int ResizedHandle)
        {
            // Only uniform scaling: handles 1, 2, 5 and 6 take ScaleY and handles 3, 4, 7 and 8
            // take ScaleX, and width and height grow by the same factor. For a 100 x 40 rectangle
            // with ScaleY 1.5, extendX is 50 and extendY is 20.
            PointF ulPt = new PointF(0, 0);
            PointF lrPt = new PointF(0, 0);

            //Only support resize font by scale Y
            _presetScale = ScaleY;
            float extendX = SizeRectangle.Width * (_presetScale - 1);
            float extendY = SizeRectangle.Height * (_presetScale - 1);

            // Marks a resize preview in progress; NewSizeData clears it.
            bPresettingResize = true;
            switch (ResizedHandle)
            {
                // Handles 1 and 2 keep handle 5's point fixed and push handle 1's point out by
                // both extents.
                case 1:
                case 2: //top left
                    GetHandleXY(1, out ulPt);
                    ulPt.X -= extendX;
                    ulPt.Y -= extendY;
                    GetHandleXY(5, out lrPt);
                    break;
                // Handles 3 and 4 recompute the extents from ScaleX, keep handle 7's point, and
                // move handle 3's point right by extendX and up by extendY.
                case 3:
                case 4: //top right
                    _presetScale = ScaleX;
                    extendX = SizeRectangle.Width * (_presetScale - 1);
                    extendY = SizeRectangle.Height * (_presetScale - 1);
                    GetHandleXY(7, out ulPt);
                    GetHandleXY(3, out lrPt);
                    lrPt.X += extendX;
                    lrPt.Y -= extendY;
                    break;
                // Handles 5 and 6 keep handle 1's point and push handle 5's point out by both
                // extents.
                case 5:
                case 6: //lower right
                    GetHandleXY(1, out ulPt);
                    GetHandleXY(5, out lrPt);
                    lrPt.X += extendX;
                    lrPt.Y += extendY;
                    break;
                // Handles 7 and 8 recompute the extents from ScaleX, keep handle 3's point, and
                // move handle 7's point left by extendX and down by extendY.
                case 7:
                case 8: //lower left
                    _presetScale = ScaleX;
                    extendX = SizeRectangle.Width * (_presetScale - 1);
                    extendY = SizeRectangle.Height * (_presetScale - 1);
                    GetHandleXY(3, out ulPt);
                    GetHandleXY(7, out lrPt);
                    lrPt.X -= extendX;
                    lrPt.Y += extendY;
                    break;
            }
            // The two corners become PresetRectangle, which NewSizeData later turns into the real
            // position.
            PresetRectangle = GeoMath.GetNormalizedRectangle(ulPt, lrPt);
        }

        /// <summary>
        /// Set new size data to object.
        /// </summary>
        public override void NewSizeData()
        {
            // Applies the pending preview: the rectangle moves to PresetRectangle's corner and the
            // scale takes in _presetScale. With scale 2.5 and a preset of 1.2, the scale becomes
            // 3.0 and _size becomes 30.
            float newX;
            float newY;

            // The preset corner and centre are turned about the shape centre by Rotation, then the
            // corner is turned back about that new centre by -Rotation, so the axis-aligned
            // rectangle is positioned around its rotated centre.
            if (Rotation != 0)
            {
                //遮罩轉正
                PointF ul = new PointF(PresetRectangle.X, PresetRectangle.Y);
                PointF c = new PointF(PresetRectangle.X + PresetRectangle.Width / 2, PresetRectangle.Y + PresetRectangle.Height / 2);
                ul = GeoMath.Rotate(ul, new PointF(Center.X, Center.Y), Rotation);
                c = GeoMath.Rotate(c, new PointF(Center.X, Center.Y), Rotation);
                ul = GeoMath.Rotate(ul, c, -Rotation);
                PresetRectangle = new RectangleF(ul.X, ul.Y, PresetRectangle.Width, PresetRectangle.Height);
            }
            newX = PresetRectangle.X;
            newY = PresetRectangle.Y;

            _scaleSize = _scaleSize * _presetScale;
            // Resetting to 1 keeps later calls, including the Size setter, from applying the same
            // preview twice.
            _presetScale = 1;
            _size = (int)Math.Round(_scaleSize * 10);

            // ResetAreaRegion clears the area so CreateAreaRegion does not take its early return
            // and really rebuilds it.
            ResetAreaRegion();
            CreateAreaRegion();
            //---Set status
            bPresetting = false;
            bPresettingResize = false;
            bEditPoint = false;

            // The shift becomes the distance from the old rectangle corner to the new one,
            // computed before SizeRectangle is replaced; old X 10 and new X 14 give a shift of 4,
            // replacing the earlier shift value.
            _shiftX = newX - SizeRectangle.X;
            _shiftY = newY - SizeRectangle.Y;
            SizeRectangle = new RectangleF(newX, newY, SizeRectangle.Width, SizeRectangle.Height);

        }
        #endregion ***Generic Functions***

        #region ***FontDesigner Functions***

        /// <summary>
        /// Highest ID among this shape, its outlines, its blocks and their skeletons; ReadFile
        /// numbers those children upward from this shape's ID. Every block must have DesignData
        /// here.
        /// </summary>
        public override int GetObjectMaxID()
        {
            int nMaxID = ID;

            for (int i = 0; i < _outlineList.Count; i++)
            {
                int MaxID = _outlineList[i].GetObjectMaxID();
                if (nMaxID < MaxID)
                {
                    nMaxID = MaxID;
                }
            }

            for (int i = 0; i < _stitchBlockList.Count; i++)
            {
                int MaxID = _stitchBlockList[i].DesignData.GetObjectMaxID();
                if (nMaxID < MaxID)
                {
                    nMaxID = MaxID;
                }

                if (_stitchBlockList[i].Skeleton != null)
                {
                    MaxID = _stitchBlockList[i].Skeleton.GetObjectMaxID();
                    if (nMaxID < MaxID)
                    {
                        nMaxID = MaxID;
                    }
                }
            }
            return nMaxID;
        }

        /// <summary>
        /// Get the prefer size of the font.
        /// </summary>
        /// <param name="g">Graphic context</param>
        /// <param name="InitScale">Initial scale</param>
        public void GetFontSizeRectangle(Graphics g, float InitScale)
        {
            // Measures only the first character (CharacterRange 0,1) inside a layout box three em
            // sizes square; at scale 1 the font is 50 pt and the box 150 x 150. Text must hold at
            // least one character.
            FontStyle style = (FontStyle)_fontStyle;
            float nTextSize = _sizeInPoints * _scaleSize;
            var _font = new Font(_fontName, nTextSize, style);
            RectangleF layoutRect = new RectangleF(0, 0, nTextSize * 3, nTextSize * 3);
            StringFormat stringFormat = StringFormat.GenericDefault;
            CharacterRange[] cr = { new CharacterRange(0, 1) };
            stringFormat.SetMeasurableCharacterRanges(cr);
            Region[] region = g.MeasureCharacterRanges(_text, _font, layoutRect, stringFormat);
            RectangleF charRect = region[0].GetBounds(g);

            var fontFam = _font.FontFamily;
            // Descent in font size units is size times cell descent over em height; an em height
            // of 2048 with descent 434 at 50 pt gives about 10.6.
            int emHeight = fontFam.GetEmHeight(_font.Style);
            int desc = fontFam.GetCellDescent(_font.Style);
            _fontDescent = (_font.Size * desc) / emHeight;
            // The shift cancels the left offset reported by the measurement, so drawing at the
            // rectangle's X plus the shift puts the glyph at the left edge; rectangle size and
            // shift are both multiplied by InitScale.
            _shiftX = -charRect.X * InitScale;
            _shiftY = 0;
            SizeRectangle = new RectangleF(0, 0, charRect.Width * InitScale, charRect.Height * InitScale);
        }

        /// <summary>
        /// Get start point
        /// </summary>
        public PointF GetStartPoint()
        {
            // Same point Draw and GetNewOulines pass to AddString as the text origin.
            return new PointF(SizeRectangle.X + _shiftX, SizeRectangle.Y + _shiftY);
        }

        /// <summary>
        /// Centres the rectangle on X = 0 and sets its bottom at Baseline plus the descent: height
        /// 60, baseline 100 and descent 10 give Y 50, bottom 110.
        /// </summary>
        public void Alignment(float Baseline)
        {
            //---Adjust to center
            SizeRectangle = new RectangleF(0 - SizeRectangle.Width / 2, Baseline - SizeRectangle.Height + _fontDescent, SizeRectangle.Width, SizeRectangle.Height);
        }

        /// <summary>
        /// Get the infomation of the outline curves.
        /// </summary>
        /// <param name="Flatness">Flatness</param>
        public List<shapeFontOutline> GetNewOulines(float Flatness)
        {
            // Previous outlines are disposed and the list cleared first; the list returned is this
            // shape's own list, not a copy.
            PointF lastPt = new PointF(0, 0);

            for (int i = 0; i < _outlineList.Count; i++)
            {
                _outlineList[i].Dispose();
            }
            _outlineList.Clear();

            // Empty text or an empty font name yields an empty list without touching the font.
            if (Text == "" || _fontName == "")
            {
                return _outlineList;
            }

            try
            {
                //---load the path of the font
                string sText = Text[0].ToString();
                StringFormat drawFormat = StringFormat.GenericDefault;
                PointF newStartPoint = new PointF((SizeRectangle.X + _shiftX), (SizeRectangle.Y + _shiftY));
                //GeoMath.CheckNoFontFallback函式檢查是否有字型提示字(Hints)
                _unSupportInFont = GeoMath.CheckNoFontFallback(sText, new Font(_fontName, (_sizeInPoints * _scaleSize)));
                // When the check reports the character as unsupported, no outlines are built and
                // Draw also stops painting this shape.
                if (_unSupportInFont)
                {
                    return _outlineList;
                }

                //---load the path of the font
                GraphicsPath pathObj = new GraphicsPath();
                pathObj.AddString(sText, new FontFamily(_fontName), (int)_fontStyle, _sizeInPoints * _scaleSize, newStartPoint, drawFormat);

                // Flattening with an identity matrix turns curves into line segments within the
                // Flatness tolerance, so a smaller Flatness gives more points per outline.
                Matrix mat = new Matrix();
                pathObj.Flatten(mat, Flatness);

                List<PointF> newPointList = new List<PointF>();
                // A Start point begins a new subpath and is remembered in lastPt for the duplicate
                // check below.
                for (int i = 0; i < pathObj.PointCount; i++)
                {
                    if (pathObj.PathTypes[i] == (byte)PathPointType.Start)
                    {
                        newPointList.Add(pathObj.PathPoints[i]);
                        lastPt = pathObj.PathPoints[i];
                    }
                    else
                    {
                        // Points whose type byte equals 163 are not added to the current outline.
                        if (pathObj.PathTypes[i] != (byte)163)
                        {
                            newPointList.Add(pathObj.PathPoints[i]);
                        }
                    }

                    // The closing point of each subpath ends one outline. A closing point equal to
                    // the subpath start is dropped, so no outline repeats its first point. Mono's
                    // Flatten drops the close flags, so the point before the next start (or the
                    // last point) ends an outline as well.
                    if ((pathObj.PathTypes[i] & (byte)PathPointType.CloseSubpath) == (byte)PathPointType.CloseSubpath
                        || i == pathObj.PointCount - 1 || pathObj.PathTypes[i + 1] == (byte)PathPointType.Start)
                    {
                        if (lastPt.Equals(pathObj.PathPoints[i]))
                        {
                            newPointList.RemoveAt(newPointList.Count - 1);
                        }

                        // The finished point list becomes one outline and a fresh list is started
                        // for the next subpath.
                        shapeFontOutline newOutline = new shapeFontOutline(newPointList);
                        _outlineList.Add(newOutline);
                        newPointList = new List<PointF>();
                    }
                }

                // On any exception the outlines completed so far stay in the list and are
                // returned.
                pathObj.Dispose();
            }
            catch
            {
            }
            return _outlineList;
        }

        /// <summary>
        /// Get the list of the infomation of the new designed stitch.
        /// </summary>
        internal List<clsFontDesignerData> GetStitchBlockList()
        {
            // Returns copies of every block with Selected cleared, so edits to the returned list
            // do not reach this shape; a skeleton's deleted flag is copied only when a skeleton
            // exists.
            List<clsFontDesignerData> DesignerData = new List<clsFontDesignerData>();
            try
            {
                for (int i = 0; i < _stitchBlockList.Count; i++)
                {
                    clsFontDesignerData newBlock = new clsFontDesignerData();
                    newBlock.DesignData = (shapeFontBlock)_stitchBlockList[i].DesignData.Clone();
                    newBlock.DesignData.Selected = false;
                    if (_stitchBlockList[i].Skeleton != null)
                    {
                        newBlock.Skeleton = _stitchBlockList[i].Skeleton.Clone();
                        newBlock.Skeleton.Selected = false;
                        newBlock.IsSkeletonDeleted = _stitchBlockList[i].IsSkeletonDeleted;
                    }
                    DesignerData.Add(newBlock);
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show("Error : " + ex.Message, "GetStitchBlockList", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            return DesignerData;
        }

        /// <summary>
        /// Set the list of the infomation of the new designed stitch.
        /// </summary>
        /// <param name="FontBlockList">Font Designer Data List</param>
        internal void SetStitchBlockList(List<clsFontDesignerData> FontBlockList)
        {
            // Existing blocks are disposed before replacement; the caller's list is only read, and
            // each kept entry is cloned from it.
            try
            {
                for (int i = 0; i < _stitchBlockList.Count; i++)
                {
                    _stitchBlockList[i].DesignData.Dispose();
                    if (_stitchBlockList[i].Skeleton != null)
                    {
                        _stitchBlockList[i].Skeleton.Dispose();
                    }
                }
                _stitchBlockList.Clear();

                for (int m = 0; m < FontBlockList.Count; m++)
                {
                    // Entries flagged IsBlockDeleted are dropped here, so the stored list never
                    // holds them.
                    if (!FontBlockList[m].IsBlockDeleted)
                    {
                        clsFontDesignerData newBlock = new clsFontDesignerData();
                        newBlock.DesignData = (shapeFontBlock)FontBlockList[m].DesignData.Clone();
                        if (FontBlockList[m].Skeleton != null)
                        {
                            newBlock.Skeleton = FontBlockList[m].Skeleton.Clone();
                            newBlock.IsSkeletonDeleted = FontBlockList[m].IsSkeletonDeleted;
                        }

                        _stitchBlockList.Add(newBlock);
                    }
                }
                DesignStatus = 2;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error : " + ex.Message, "SetStitchBlockList", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Get the list of the infomation of the font outlines.
        /// </summary>
        internal List<shapeFontOutline> GetOutlineList()
        {
            // The returned list is new but holds this shape's own outline objects, so changing
            // them changes this shape, and a later GetNewOulines disposes them.
            List<shapeFontOutline> OutlineList = new List<shapeFontOutline>();
            try
            {
                for (int i = 0; i < _outlineList.Count; i++)
                {
                    OutlineList.Add(_outlineList[i]);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error : " + ex.Message, "GetOutlineList", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            return OutlineList;
        }

        /// <summary>
        /// Set the list of the infomation of the font outlines.
        /// </summary>
        /// <param name="OutlineList">Font Ourline　List</param>
        internal void SetOutlineList(List<shapeFontOutline> OutlineList)
        {
            try
            {
                // Stores clones, so the caller's outlines stay separate from this shape's.
                _outlineList.Clear();

                for (int j = 0; j < OutlineList.Count; j++)
                {
                    _outlineList.Add((shapeFontOutline)OutlineList[j].Clone());
                }
                DesignStatus = 2;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error : " + ex.Message, "SetOutlineList", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Draw the outlines of the font.
        /// </summary>
        /// <param name="g">Graphic Context</param>
        /// <param name="ZoomFactor">Zoom factor</param>
        /// <param name="Pan">Pan state</param>
        internal void DrawOutlines(Graphics g, float ZoomFactor, PointF Pan)
        {
            // All outlines go into one path as closed figures and are stroked with a 1-pixel light
            // gray pen after zoom and pan; errors are swallowed.
            try
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                Pen myPen = new Pen(Color.LightGray, 1);

                GraphicsPath pathObj = new GraphicsPath();
                for (int j = 0; j < _outlineList.Count; j++)
                {
                    List<PointF> newPointList = _outlineList[j].GetPointList(false);
                    pathObj.AddLines(newPointList.ToArray());
                    pathObj.CloseFigure();
                }

                ZoomTranslate(pathObj, ZoomFactor, Pan);
                g.DrawPath(myPen, pathObj);
                pathObj.Dispose();
                myPen.Dispose();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Read Font Desinger data from file.
        /// </summary>
        /// <param name="reader">File Reader</param>
        /// <param name="RealScaleX">Real scale of Horizontal</param>
        /// <param name="RealScaleY">Real scale of Vertical</param>
        /// <param name="readFileVersion">設計檔案的版本</param>
        public override bool ReadFile(BinaryReader reader, float RealScaleX, float RealScaleY, string readFileVersion)
        {
            // Reads fields in exactly the order WriteFile writes them; coordinates are multiplied
            // by the real scales and Y is negated, so a stored point (2, 3) with both scales 10
            // becomes (20, -30). Width and height are scaled but not negated.
            try
            {
                float newX = reader.ReadSingle() * RealScaleX;
                float newY = -reader.ReadSingle() * RealScaleY;
                float newWidth = reader.ReadSingle() * RealScaleX;
                float newHeight = reader.ReadSingle() * RealScaleY;
                SizeRectangle = new RectangleF(newX, newY, newWidth, newHeight);

                _text = reader.ReadString();
                _fontName = reader.ReadString();
                _fontStyle = reader.ReadInt32();
                _size = reader.ReadInt32();
                _scaleSize = reader.ReadSingle();

                _shiftX = reader.ReadSingle() * RealScaleX;
                _shiftY = reader.ReadSingle() * RealScaleY;

                _letterID = reader.ReadInt32();

                // Child IDs count up from this shape's ID: outlines first, then each block
                // followed by its skeleton. With ID 5 and two outlines these get 6 and 7, the
                // first block 8 and its skeleton 9.
                int iBaseID = ID;
                // Outlines read here are added to whatever the list already holds.
                int nOutlines = reader.ReadInt32();
                for (int i = 0; i < nOutlines; i++)
                {
                    int nPoints = reader.ReadInt32();

                    List<PointF> newPointList = new List<PointF>();
                    for (int j = 0; j < nPoints; j++)
                    {
                        //---Recalculate X, Y
                        newX = reader.ReadSingle() * RealScaleX;
                        newY = -reader.ReadSingle() * RealScaleY;
                        PointF newPt = new PointF(newX, newY);
                        newPointList.Add(newPt);
                    }

                    //---load the ourline information
                    iBaseID++;
                    shapeFontOutline newOutline = new shapeFontOutline(newPointList);
                    newOutline.ID = iBaseID;
                    _outlineList.Add(newOutline);
                }

                int nBlocks = reader.ReadInt32();
                for (int i = 0; i < nBlocks; i++)
                {
                    clsFontDesignerData newSB = new clsFontDesignerData();

                    int nPoints = reader.ReadInt32();

                    List<PointF> newPointList = new List<PointF>();
                    for (int j = 0; j < nPoints; j++)
                    {
                        //---Recalculate X, Y
                        newX = reader.ReadSingle() * RealScaleX;
                        newY = -reader.ReadSingle() * RealScaleY;
                        PointF newPt = new PointF(newX, newY);
                        newPointList.Add(newPt);
                    }

                    byte blockType = reader.ReadByte();

                    //---load the stich block design information
                    iBaseID++;
                    newSB.DesignData = new shapeFontBlock(newPointList, blockType);
                    newSB.DesignData.ID = iBaseID;

                    // A count of -1 means no skeleton, which WriteFile writes for deleted
                    // skeletons; an unknown type byte leaves Skeleton unset but still uses up an
                    // ID.
                    nPoints = reader.ReadInt32();
                    if (nPoints > -1)
                    {
                        List<PointF> newPointSkList = new List<PointF>();
                        for (int j = 0; j < nPoints; j++)
                        {
                            //---Recalculate X, Y
                            newX = reader.ReadSingle() * RealScaleX;
                            newY = -reader.ReadSingle() * RealScaleY;
                            PointF newPt = new PointF(newX, newY);
                            newPointSkList.Add(newPt);
                        }

                        //---Get ShapType
                        byte shapeType = reader.ReadByte();
                        iBaseID++;
                        if (shapeType == (byte)ShapeType.stichSkLine)
                        {
                            newSB.Skeleton = new shapeFontSkLine(newPointSkList);
                            newSB.Skeleton.ID = iBaseID;
                            newSB.IsSkeletonDeleted = false;
                        }
                        else if (shapeType == (byte)ShapeType.stichSkCurve)
                        {
                            newSB.Skeleton = new shapeFontSkCurve(newPointSkList);
                            newSB.Skeleton.ID = iBaseID;
                            newSB.IsSkeletonDeleted = false;
                        }
                    }

                    //all one or two lines of stitch-block are to be deleted.
                    if ((blockType == 0) && (nPoints < 2))
                    {
                        //do nothing, it's a one or two lines of block, needs to be deleted.
                    }
                    else
                    {
                        // Reached unless the block type is 0 and nPoints, now holding the skeleton
                        // count (-1 when absent), is below 2; skipped blocks still used up their
                        // IDs.
                        _stitchBlockList.Add(newSB);
                    }
                }
                // Status 1 marks data that came from a file.
                DesignStatus = 1;
                return true;
            }
            catch
            {
                // Any read error returns false; fields and lists already filled before the failure
                // keep their values.
                return false;
            }
        }

        /// <summary>
        /// Write Font Desinger data from file.
        /// </summary>
        /// <param name="writer">File Writer</param>
        /// <param name="RealScaleX">Real scale of Horizontal</param>
        /// <param name="RealScaleY">Real scale of Vertical</param>
        public override bool WriteFile(BinaryWriter writer, float RealScaleX, float RealScaleY)
        {
            // Mirror of ReadFile: coordinates are divided by the real scales and Y is negated, so
            // (20, -30) with scales 10 is written as (2, 3).
            try
            {
                float newX = SizeRectangle.X / RealScaleX;
                float newY = -SizeRectangle.Y / RealScaleY;
                float newWidth = SizeRectangle.Width / RealScaleX;
                float newHeight = SizeRectangle.Height / RealScaleY;

                writer.Write(newX);
                writer.Write(newY);
                writer.Write(newWidth);
                writer.Write(newHeight);

                writer.Write(_text);
                writer.Write(_fontName);
                writer.Write(_fontStyle);
                writer.Write(_size);
                writer.Write(_scaleSize);

                float newShiftX = _shiftX / RealScaleX;
                float newShiftY = _shiftY / RealScaleY;
                writer.Write(newShiftX);
                writer.Write(newShiftY);

                writer.Write(_letterID);

                // Each outline is written as its point count followed by X, Y pairs.
                writer.Write(_outlineList.Count);
                for (int j = 0; j < _outlineList.Count; j++)
                {
                    List<PointF> newPointList = _outlineList[j].GetPointList(false);
                    writer.Write(newPointList.Count);
                    for (int k = 0; k < newPointList.Count; k++)
                    {
                        //---Recalculate X, Y
                        newX = newPointList[k].X / RealScaleX;
                        newY = -newPointList[k].Y / RealScaleY;

                        writer.Write(newX);
                        writer.Write(newY);
                    }

                }

                writer.Write(_stitchBlockList.Count);
                for (int i = 0; i < _stitchBlockList.Count; i++)
                {
                    clsFontDesignerData newSB = _stitchBlockList[i];

                    List<PointF> newPointList = newSB.DesignData.GetPointList(false);
                    writer.Write(newPointList.Count);
                    for (int j = 0; j < newPointList.Count; j++)
                    {
                        //---Recalculate X, Y
                        newX = newPointList[j].X / RealScaleX;
                        newY = -newPointList[j].Y / RealScaleY;

                        writer.Write(newX);
                        writer.Write(newY);
                    }

                    writer.Write(newSB.DesignData.BlockType);

                    // A deleted skeleton is written as count -1 with no points and no type byte;
                    // otherwise Skeleton must be non-null.
                    if (newSB.IsSkeletonDeleted == true)
                    {
                        int iNullSkeleton = -1;
                        writer.Write(iNullSkeleton);
                    }
                    else
                    {
                        List<PointF> newPointSkList = newSB.Skeleton.GetPointList(false);
                        writer.Write(newPointSkList.Count);
                        for (int k = 0; k < newPointSkList.Count; k++)
                        {
                            //---Recalculate X, Y
                            newX = newPointSkList[k].X / RealScaleX;
                            newY = -newPointSkList[k].Y / RealScaleY;

                            writer.Write(newX);
                            writer.Write(newY);
                        }

                        // The type byte is picked from the skeleton's runtime class name, matching
                        // the two skeleton types ReadFile recognizes.
                        if (newSB.Skeleton.GetType().Name == "shapeFontSkLine")
                        {
                            byte shapeType = (byte)ShapeType.stichSkLine; //it is stich line
                            writer.Write(shapeType);
                        }
                        else if (newSB.Skeleton.GetType().Name == "shapeFontSkCurve")
                        {
                            byte shapeType = (byte)ShapeType.stichSkCurve; //it is stich curve
                            writer.Write(shapeType);
                        }
                    }
                }
                return true;
            }
            catch
            {
                // Any write error returns false, and whatever was written before it stays in the
                // stream.
                return false;
            }
        }
        #endregion ***FontDesigner Functions***
    }
}
