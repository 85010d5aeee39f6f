using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using CommonLib;

namespace WorkSystem
{
    /// <summary>
    /// Font designer. Every letter is a shapeFont kept at the back of the design layer (hidden
    /// unless it is the letter being edited). The letter being edited has its outlines
    /// (shapeFontOutline), blocks (shapeFontBlock, type 0 fill block, other types stitch/jump
    /// lines) and skeletons (shapeFontSkLine/SkCurve) in front of them in the design layer;
    /// _fontBlockList pairs each block with its skeleton. Edits are copied back to the letter's
    /// shapeFont (SetStitchBlockList/SetOutlineList, which mark it changed: DesignStatus 2).
    /// </summary>
    public partial class GraphicsList
    {
        /// <summary>Index in _fontBlockList of the block picked last, or −1.</summary>
        private int _currFontBlockIdx = -1;

        static bool IsFontEditObject(GraphicShape shapeObj)
        {
            string sName = shapeObj.GetType().Name;
            return sName == "shapeFontOutline" || sName == "shapeFontBlock" || sName == "shapeFontSkLine" ||
                sName == "shapeFontSkCurve";
        }

        static bool IsFontSkeleton(GraphicShape shapeObj)
        {
            string sName = shapeObj.GetType().Name;
            return sName == "shapeFontSkLine" || sName == "shapeFontSkCurve";
        }

        /// <summary>Number of points in the path picked from the outlines (FontMarkAreaPoints).</summary>
        public int SelectPathPoints
        {
            get
            {
                return _fontSelectedPath.PointCount;
            }
        }

        public shapeFont GetFontObject(int LetterID)
        {
            foreach (GraphicShape shapeObj in _DesignLayerList)
            {
                if (shapeObj.GetType().Name == "shapeFont" && ((shapeFont)shapeObj).LetterID == LetterID)
                {
                    return (shapeFont)shapeObj;
                }
            }
            return null;
        }

        /// <summary>Letters that have a design (read from file or edited).</summary>
        internal List<shapeFont> GetDesignedFontList()
        {
            List<shapeFont> fonts = new List<shapeFont>();
            foreach (GraphicShape shapeObj in _DesignLayerList)
            {
                if (shapeObj.GetType().Name == "shapeFont" && ((shapeFont)shapeObj).DesignStatus > 0)
                {
                    fonts.Add((shapeFont)shapeObj);
                }
            }
            return fonts;
        }

        /// <summary>
        /// IDs of the designed letters; with bAddSelected the SelectedID is in the list as well.
        /// </summary>
        public List<int> GetDesignLetterIDList(int SelectedID, bool bAddSelected)
        {
            List<int> IDList = new List<int>();
            foreach (shapeFont font in GetDesignedFontList())
            {
                if (!IDList.Contains(font.LetterID))
                {
                    IDList.Add(font.LetterID);
                }
            }
            if (bAddSelected && SelectedID >= 0 && !IDList.Contains(SelectedID))
            {
                IDList.Add(SelectedID);
            }
            IDList.Sort();
            return IDList;
        }

        public string GetFirstFontName()
        {
            foreach (GraphicShape shapeObj in _DesignLayerList)
            {
                if (shapeObj.GetType().Name == "shapeFont")
                {
                    return ((shapeFont)shapeObj).FontName;
                }
            }
            return "";
        }

        public bool CheckFontDesignStatus(int LetterID)
        {
            shapeFont font = GetFontObject(LetterID);
            return font != null && font.DesignStatus > 0;
        }

        public bool IsFontDesignChanged(int LetterID)
        {
            shapeFont font = GetFontObject(LetterID);
            return font != null && font.DesignStatus == 2;
        }

        /// <summary>Stores the letter's current design in its shapeFont and marks it as designed.</summary>
        public void SetFontBeenDesigned(int LetterID)
        {
            shapeFont font = GetFontObject(LetterID);
            if (font != null)
            {
                SetFontBlockData(LetterID);
                SetFontOutlineList(LetterID);
                font.DesignStatus = 1;
            }
        }

        /// <summary>
        /// Removes the edit objects of the letter being edited from the design layer. Their undo
        /// entries go too: they cannot be undone into another letter.
        /// </summary>
        private void ClearFontEditObjects()
        {
            _UndoBuffer.Clear();
            ClearSelectedPath();
            for (int i = _DesignLayerList.Count - 1; i >= 0; i--)
            {
                if (IsFontEditObject(_DesignLayerList[i]))
                {
                    GraphicShape shapeObj = _DesignLayerList[i];
                    _DesignLayerList.RemoveAt(i);
                    shapeObj.Dispose();
                }
            }
            _fontBlockList.Clear();
            _currFontBlockIdx = -1;
            ClearStitchLayer();
        }

        /// <summary>
        /// Starts a new letter: its outlines come from the font glyph, centred on x = 0 with the
        /// base line at StartY. A letter with the same ID is replaced.
        /// </summary>
        public shapeFont AddFontObject(Graphics g, int LetterID, string sText, string fontName, int fontStyle, int textSize,
            float InitScale, float StartY, float Flatness)
        {
            try
            {
                ClearFontEditObjects();
                shapeFont oldFont = GetFontObject(LetterID);
                if (oldFont != null)
                {
                    _DesignLayerList.Remove(oldFont);
                    oldFont.Dispose();
                }
                foreach (GraphicShape shapeObj in _DesignLayerList)
                {
                    if (shapeObj.GetType().Name == "shapeFont")
                    {
                        shapeObj.Visible = false;
                    }
                }
                shapeFont font = new shapeFont(0, StartY, LetterID, sText, fontName, fontStyle, textSize);
                font.GetFontSizeRectangle(g, InitScale);
                font.Alignment(StartY);
                font.ID = GetAvailableID();
                font.Visible = true;
                _DesignLayerList.Add(font);
                List<shapeFontOutline> outlines = font.GetNewOulines(Flatness);
                for (int i = 0; i < outlines.Count; i++)
                {
                    shapeFontOutline outline = (shapeFontOutline)outlines[i].Clone();
                    outline.ID = GetAvailableID();
                    Add(outline);
                }
                DataIsChanged = true;
                return font;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error : " + ex.Message, "AddFontObject", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return null;
            }
        }

        /// <summary>
        /// Makes the letter the one being edited: its stored outlines, blocks and skeletons are put
        /// into the design layer.
        /// </summary>
        public shapeFont LoadFontObject(int LetterID)
        {
            shapeFont font = GetFontObject(LetterID);
            if (font == null)
            {
                return null;
            }
            ClearFontEditObjects();
            foreach (GraphicShape shapeObj in _DesignLayerList)
            {
                if (shapeObj.GetType().Name == "shapeFont")
                {
                    shapeObj.Visible = (shapeObj == font);
                }
            }
            List<shapeFontOutline> outlines = font.GetOutlineList();
            for (int i = 0; i < outlines.Count; i++)
            {
                shapeFontOutline outline = (shapeFontOutline)outlines[i].Clone();
                outline.ID = GetAvailableID();
                Add(outline);
            }
            List<clsFontDesignerData> blocks = font.GetStitchBlockList();
            for (int i = 0; i < blocks.Count; i++)
            {
                blocks[i].DesignData.ID = GetAvailableID();
                Add(blocks[i].DesignData);
                if (blocks[i].Skeleton != null && !blocks[i].IsSkeletonDeleted)
                {
                    blocks[i].Skeleton.ID = GetAvailableID();
                    Add(blocks[i].Skeleton);
                }
                _fontBlockList.Add(blocks[i]);
            }
            return font;
        }

        /// <summary>Left and right end of the letter's box.</summary>
        public bool GetFontRange(shapeFont FontObj, ref float MinX, ref float MaxX)
        {
            if (FontObj == null)
            {
                return false;
            }
            MinX = FontObj.SizeRectangle.Left;
            MaxX = FontObj.SizeRectangle.Right;
            return true;
        }

        /// <summary>
        /// Sets the letter's left and right end (the X reference lines); the glyph keeps its place.
        /// </summary>
        public void ChangeFontRange(int LetterID, float X1, float X2)
        {
            shapeFont font = GetFontObject(LetterID);
            if (font == null)
            {
                return;
            }
            float left = Math.Min(X1, X2);
            float right = Math.Max(X1, X2);
            RectangleF rect = font.SizeRectangle;
            font.ShiftX += rect.X - left;
            font.SizeRectangle = new RectangleF(left, rect.Y, right - left, rect.Height);
            font.PresetRectangle = font.SizeRectangle;
            font.DesignStatus = 2;
            DataIsChanged = true;
        }

        /// <summary>Draws the edit objects of the letter (preview of its design).</summary>
        public void DrawFontBlock(Graphics g, float ZoomFactor, PointF Pan, int LetterID)
        {
            bool bHaveObject = false;
            for (int i = _DesignLayerList.Count - 1; i >= 0; i--)
            {
                GraphicShape shapeObj = _DesignLayerList[i];
                string sName = shapeObj.GetType().Name;
                if ((sName == "shapeFontOutline" || sName == "shapeFontBlock") && shapeObj.Visible)
                {
                    shapeObj.Draw(g, ZoomFactor, Pan);
                    bHaveObject = true;
                }
            }
            if (!bHaveObject)
            {
                shapeFont font = GetFontObject(LetterID);
                if (font != null)
                {
                    font.DrawOutlines(g, ZoomFactor, Pan);
                }
            }
        }

        /// <summary>Removes all blocks and skeletons of the letter.</summary>
        public void ClearFontDesign(int LetterID)
        {
            ClearSelectedPath();
            for (int i = _DesignLayerList.Count - 1; i >= 0; i--)
            {
                string sName = _DesignLayerList[i].GetType().Name;
                if (sName == "shapeFontBlock" || IsFontSkeleton(_DesignLayerList[i]))
                {
                    GraphicShape shapeObj = _DesignLayerList[i];
                    _DesignLayerList.RemoveAt(i);
                    shapeObj.Dispose();
                }
            }
            _fontBlockList.Clear();
            _currFontBlockIdx = -1;
            ClearStitchLayer();
            SetFontBlockData(LetterID);
        }

        /// <summary>
        /// Makes a block of the given type from the path picked on the outlines.
        /// </summary>
        public bool AddFontBlock(int LetterID, byte BlockType)
        {
            if (_fontSelectedPath.PointCount < 3)
            {
                return false;
            }
            List<PointF> points = _fontSelectedPath.GetPointList(false);
            ClearSelectedPath();
            UnselectAll();
            shapeFontBlock block = new shapeFontBlock(points, BlockType);
            block.ID = GetAvailableID();
            block.NewSizeData();
            Add(block);
            AddToUndoBuffer(block, OPType.New, GetNewUndoID());
            AddFontStitchOrJump(LetterID, block);
            return true;
        }

        /// <summary>Registers a block that is already in the design layer as a block of the letter.</summary>
        public void AddFontStitchOrJump(int LetterID, shapeFontBlock FontBlock)
        {
            clsFontDesignerData data = new clsFontDesignerData();
            data.DesignData = FontBlock;
            data.IsBlockDeleted = false;
            _fontBlockList.Add(data);
            _currFontBlockIdx = _fontBlockList.Count - 1;
            SetFontBlockData(LetterID);
        }

        private int GetFontBlockIndex(GraphicShape BlockObj)
        {
            for (int i = 0; i < _fontBlockList.Count; i++)
            {
                if (!_fontBlockList[i].IsBlockDeleted && _fontBlockList[i].DesignData == BlockObj)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Makes SkObject the skeleton of the selected block (or the block picked last); an old
        /// skeleton of that block is removed.
        /// </summary>
        public void SetFontBlockSkeleton(int LetterID, GraphicShape SkObject)
        {
            int idx = -1;
            for (int i = 0; i < _fontBlockList.Count; i++)
            {
                if (!_fontBlockList[i].IsBlockDeleted && _fontBlockList[i].DesignData.Selected)
                {
                    idx = i;
                    break;
                }
            }
            if (idx < 0 && _currFontBlockIdx >= 0 && _currFontBlockIdx < _fontBlockList.Count && !_fontBlockList[_currFontBlockIdx].IsBlockDeleted)
            {
                idx = _currFontBlockIdx;
            }
            if (idx < 0)
            {
                return;
            }
            clsFontDesignerData data = _fontBlockList[idx];
            if (data.Skeleton != null && data.Skeleton != SkObject)
            {
                _DesignLayerList.Remove(data.Skeleton);
            }
            data.Skeleton = SkObject;
            data.IsSkeletonDeleted = false;
            SetFontBlockData(LetterID);
        }

        public bool IsSkeletonBeSelected()
        {
            foreach (GraphicShape shapeObj in _DesignLayerList)
            {
                if (shapeObj.Selected && IsFontSkeleton(shapeObj))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>Reverses the direction of the selected skeletons.</summary>
        public void ReverseSkeleton(int LetterID)
        {
            int UndoID = -1;
            foreach (GraphicShape shapeObj in _DesignLayerList)
            {
                if (shapeObj.Selected && IsFontSkeleton(shapeObj))
                {
                    shapeObj.UndoObj = shapeObj.Clone();
                    if (shapeObj.ReversePointList())
                    {
                        if (UndoID < 0)
                        {
                            UndoID = GetNewUndoID();
                        }
                        AddToUndoBuffer(shapeObj, OPType.Update, UndoID);
                    }
                }
            }
            if (UndoID >= 0)
            {
                SetFontBlockData(LetterID);
            }
        }

        public shapeFontBlock GetBlockBySelectedSk(GraphicShape SkObject)
        {
            foreach (clsFontDesignerData data in _fontBlockList)
            {
                if (!data.IsBlockDeleted && data.Skeleton == SkObject && SkObject != null)
                {
                    return data.DesignData;
                }
            }
            return null;
        }

        public GraphicShape GetSkeletonBySelectedBlock(shapeFontBlock BlockObj)
        {
            int idx = GetFontBlockIndex(BlockObj);
            if (idx >= 0 && !_fontBlockList[idx].IsSkeletonDeleted)
            {
                return _fontBlockList[idx].Skeleton;
            }
            return null;
        }

        /// <summary>
        /// A picked block selects its skeleton too (they move together); with null (rubber band)
        /// the first selected block is taken.
        /// </summary>
        public void CheckFontBlockSelected(GraphicShape SelectObj)
        {
            int idx = -1;
            if (SelectObj == null)
            {
                for (int i = 0; i < _fontBlockList.Count; i++)
                {
                    if (!_fontBlockList[i].IsBlockDeleted && _fontBlockList[i].DesignData.Selected)
                    {
                        idx = i;
                        break;
                    }
                }
            }
            else if (SelectObj.GetType().Name == "shapeFontBlock")
            {
                idx = GetFontBlockIndex(SelectObj);
            }
            else if (IsFontSkeleton(SelectObj))
            {
                shapeFontBlock block = GetBlockBySelectedSk(SelectObj);
                idx = (block != null) ? GetFontBlockIndex(block) : -1;
                _currFontBlockIdx = idx;
                return;
            }
            _currFontBlockIdx = idx;
            if (idx >= 0 && _fontBlockList[idx].DesignData.Selected)
            {
                GraphicShape sk = GetSkeletonBySelectedBlock(_fontBlockList[idx].DesignData);
                if (sk != null && sk.Visible)
                {
                    sk.Selected = true;
                }
            }
        }

        /// <summary>The skeleton was deleted from the design layer: its block has none now.</summary>
        public void DeleteFontSkeleton(GraphicShape SkObject)
        {
            foreach (clsFontDesignerData data in _fontBlockList)
            {
                if (data.Skeleton == SkObject && SkObject != null)
                {
                    data.Skeleton = null;
                    data.IsSkeletonDeleted = true;
                }
            }
        }

        /// <summary>The block was deleted from the design layer.</summary>
        public void DeleteFontBlock(shapeFontBlock BlockObj)
        {
            int idx = GetFontBlockIndex(BlockObj);
            if (idx >= 0)
            {
                _fontBlockList[idx].IsBlockDeleted = true;
                if (_currFontBlockIdx == idx)
                {
                    _currFontBlockIdx = -1;
                }
            }
        }

        /// <summary>Copies the letter's blocks (with their skeletons) to its shapeFont.</summary>
        public void SetFontBlockData(int LetterID)
        {
            shapeFont font = GetFontObject(LetterID);
            if (font != null)
            {
                font.SetStitchBlockList(_fontBlockList);
                DataIsChanged = true;
            }
        }

        /// <summary>Copies the outlines in the design layer to the letter's shapeFont.</summary>
        public void SetFontOutlineList(int LetterID)
        {
            shapeFont font = GetFontObject(LetterID);
            if (font == null)
            {
                return;
            }
            List<shapeFontOutline> outlines = new List<shapeFontOutline>();
            for (int i = _DesignLayerList.Count - 1; i >= 0; i--)
            {
                if (_DesignLayerList[i].GetType().Name == "shapeFontOutline")
                {
                    outlines.Add((shapeFontOutline)_DesignLayerList[i]);
                }
            }
            font.SetOutlineList(outlines);
            DataIsChanged = true;
        }

        /// <summary>After points were added or deleted: outlines and blocks to the shapeFont.</summary>
        public void UpdateFontLinesData(int LetterID)
        {
            SetFontOutlineList(LetterID);
            SetFontBlockData(LetterID);
        }

        /// <summary>
        /// Rebuilds the block list from the design layer (after paste or undo): blocks still in the
        /// layer keep their skeleton if it is in the layer too; new blocks are added.
        /// </summary>
        public void RegenFontBlockList()
        {
            List<clsFontDesignerData> newList = new List<clsFontDesignerData>();
            for (int i = _DesignLayerList.Count - 1; i >= 0; i--)
            {
                GraphicShape shapeObj = _DesignLayerList[i];
                if (shapeObj.GetType().Name != "shapeFontBlock")
                {
                    continue;
                }
                clsFontDesignerData data = null;
                foreach (clsFontDesignerData old in _fontBlockList)
                {
                    if (old.DesignData == shapeObj)
                    {
                        data = old;
                        break;
                    }
                }
                if (data == null)
                {
                    data = new clsFontDesignerData();
                    data.DesignData = (shapeFontBlock)shapeObj;
                }
                data.IsBlockDeleted = false;
                if (data.Skeleton != null && !_DesignLayerList.Contains(data.Skeleton))
                {
                    data.Skeleton = null;
                    data.IsSkeletonDeleted = true;
                }
                newList.Add(data);
            }
            // keep the order the blocks had
            newList.Sort((a, b) =>
            {
                int ia = _fontBlockList.IndexOf(a), ib = _fontBlockList.IndexOf(b);
                if (ia < 0) ia = int.MaxValue;
                if (ib < 0) ib = int.MaxValue;
                return ia.CompareTo(ib);
            });
            _fontBlockList.Clear();
            _fontBlockList.AddRange(newList);
            _currFontBlockIdx = -1;
        }

        /// <summary>The blocks of the letter being edited, in stitch order.</summary>
        public List<clsFontDesignerData> GetFontBlockList()
        {
            List<clsFontDesignerData> list = new List<clsFontDesignerData>();
            foreach (clsFontDesignerData data in _fontBlockList)
            {
                if (!data.IsBlockDeleted)
                {
                    list.Add(data);
                }
            }
            return list;
        }

        /// <summary>Takes the block order of newFontBlockList (entries of GetFontBlockList).</summary>
        public void ReorderFontBlockData(int LetterID, List<clsFontDesignerData> newFontBlockList)
        {
            List<clsFontDesignerData> list = new List<clsFontDesignerData>(newFontBlockList);
            _fontBlockList.Clear();
            _fontBlockList.AddRange(list);
            _currFontBlockIdx = -1;
            SetFontBlockData(LetterID);
        }

        /// <summary>Removes the outlines of the letter (before they are traced anew).</summary>
        public bool ClearFontOutlines(int LetterID)
        {
            if (GetFontObject(LetterID) == null)
            {
                return false;
            }
            for (int i = _DesignLayerList.Count - 1; i >= 0; i--)
            {
                if (_DesignLayerList[i].GetType().Name == "shapeFontOutline")
                {
                    GraphicShape shapeObj = _DesignLayerList[i];
                    _DesignLayerList.RemoveAt(i);
                    shapeObj.Dispose();
                }
            }
            return true;
        }

        /// <summary>The one selected object, when it is an outline.</summary>
        public shapeFontOutline GetSelectedOneFontOutline()
        {
            GraphicShape shapeObj = null;
            foreach (GraphicShape obj in _DesignLayerList)
            {
                if (obj.Selected)
                {
                    if (shapeObj != null)
                    {
                        return null;
                    }
                    shapeObj = obj;
                }
            }
            if (shapeObj != null && shapeObj.GetType().Name == "shapeFontOutline")
            {
                return (shapeFontOutline)shapeObj;
            }
            return null;
        }

        /// <summary>
        /// Picks the outline points inside the area as one path (joined by nearest ends), shown as
        /// the selected path that AddFontBlock turns into a block.
        /// </summary>
        public void FontMarkAreaPoints(List<PointF> SelectedRegion)
        {
            try
            {
                if (SelectedRegion.Count < 3)
                {
                    return;
                }
                List<List<PointF>> pointsList = new List<List<PointF>>();
                using (GraphicsPath path = new GraphicsPath())
                {
                    path.AddPolygon(SelectedRegion.ToArray());
                    using (Region reg = new Region(path))
                    {
                        for (int i = _DesignLayerList.Count - 1; i >= 0; i--)
                        {
                            GraphicShape shape = _DesignLayerList[i];
                            if (shape.Visible && shape.GetType().Name == "shapeFontOutline")
                            {
                                pointsList.AddRange(((shapeFontOutline)shape).CheckPointsInRegion(reg));
                            }
                        }
                    }
                }
                if (pointsList.Count > 0)
                {
                    ClearSelectedPath();
                    List<PointF> SelectedPoints = ArrangeBezierPointsList(pointsList);
                    _fontSelectedPath.SetPathData(SelectedPoints);
                    _fontSelectedPath.SizeRectangle = _fontSelectedPath.GetSizeRectangle(SelectedPoints);
                    _fontSelectedPath.Selected = true;
                    _fontSelectedPath.EditMode = 1;
                    _DesignLayerList.Insert(0, _fontSelectedPath);
                }
            }
            catch { }
        }

        /// <summary>Clears the path picked on the outlines and takes it out of the design layer.</summary>
        internal void ClearSelectedPath()
        {
            _fontSelectedPath.Clear();
            _fontSelectedPath.Selected = false;
            _DesignLayerList.Remove(_fontSelectedPath);
        }
    }
}
