/*
 * Keeps a linear undo/redo history for the drawing workspace: a list of UndoObject entries and a
 * cursor marking the last applied one. Entries are grouped by UndoID, so one action can record
 * several entries. Undo walks a group backward and Redo walks it forward, stopping at the first
 * entry whose ID differs. Callers take a group ID from GetNewUndoID, which drops any redo tail,
 * and then append entries with AddUndoObject. Undo and Redo switch on each entry's OPType and
 * apply its stored old or new values to the shape, the GraphicsList, the jigsaw board or the block
 * fill list, then reselect the shape.
 */
using System.Collections.Generic;
using CommonLib.FloodFill;

namespace WorkSystem
{
    /// <summary>
    /// Entries at indices 0.._currentIdx are applied and can be undone; entries after the cursor
    /// are undone and can be redone until new history is added.
    /// </summary>
    public class UndoManager
    {
        /// <summary>
        /// History in insertion order; entries of one group are contiguous because each group's ID
        /// is the list count when the group starts.
        /// </summary>
        List<UndoObject>  _undoList;
        /// <summary>
        /// Index of the last applied entry, or -1 when nothing can be undone; Redo reads the entry
        /// at _currentIdx + 1.
        /// </summary>
        int              _currentIdx;

        /********************************************************************/
        public UndoManager()
        {
            _undoList = new List<UndoObject>();
            // -1 means an empty history, which IsUndoEnabled and GetCurrentUndoID treat as having
            // nothing to undo.
            _currentIdx = -1;
        }
        /********************************************************************/
        public void Dispose()
        {
            // Any exception while disposing entries is swallowed, so disposal stops silently at
            // the failing entry.
            try
            {
                for (int i = 0; i < _undoList.Count; i++)
                    _undoList[i].Dispose();
                _undoList.Clear();
            }
            catch
            {
                return;
            }
        }
        /********************************************************************/
        internal void AddUndoObject(UndoObject UndoObj)
        {
            try
            {
                // Adding after one or more undos discards the undone entries, because history is
                // linear and they can no longer be redone.
                if (_currentIdx + 1 < _undoList.Count)
                {
                    for (int i = _currentIdx + 1; i < _undoList.Count; i++)
                        _undoList[i].Dispose();

                    // Removes every index after the cursor; for example, with Count 5 and cursor 2
                    // this removes 2 entries starting at index 3.
                    _undoList.RemoveRange(_currentIdx + 1, _undoList.Count - (_currentIdx + 1));
                    // Forces a collection after the disposed entries are dropped, to release what
                    // they held.
                    System.GC.Collect();
                }
                _undoList.Add(UndoObj);
                // After truncation the cursor equals Count - 2, so this increment leaves it on the
                // entry just appended.
                _currentIdx++;
            }
            catch
            {
                // Any failure is ignored, and the entry may then be missing from the history.
                return;
            }
        }
        /********************************************************************/
        internal void Clear()
        {
            // Disposes every entry before dropping it and resets the cursor, leaving the manager
            // in its just-constructed state.
            for (int i = 0; i < _undoList.Count; i++)
                _undoList[i].Dispose();

            _undoList.Clear();
            _currentIdx = -1;
        }
        /********************************************************************/
        internal bool Undo(WorkSystem.GraphicsList GraphicData, int ID_InEdit)
        {
            try
            {
                // The group to undo is the one owning the entry at the cursor; -1 means there is
                // nothing to undo and the method returns true without work.
                int UndoID = GetCurrentUndoID();

                if (UndoID >= 0)
                {
                    int Idx;
                    bool NotEndFlag = true;

                    // GetUndoObject returns entries with this ID one by one and moves the cursor
                    // down, so a group is undone newest entry first. Example: IDs [0,1,1] with
                    // cursor 2 undoes index 2, then index 1, then stops at index 0, leaving the
                    // cursor at 0.
                    while (NotEndFlag)
                    {
                        UndoObject UndoObj = GetUndoObject(UndoID);

                        if (UndoObj != null)
                        {
                            // The shape is marked selected before the change is applied and again
                            // after it; entries for the jigsaw board or block fill have no shape.
                            if (UndoObj.RefObject != null)
                                UndoObj.RefObject.Selected = true;

                            switch (UndoObj.Op)
                            {
                                case OPType.Update:
                                    // Restores the saved property snapshot to the live shape and
                                    // to the shape's own UndoObj copy, so both match the pre-edit
                                    // state.
                                    UndoObj.RefObject.CopyProperty(UndoObj.OldObject);
                                    UndoObj.RefObject.UndoObj.CopyProperty(UndoObj.OldObject);
                                    break;

                                case OPType.New:
                                    // Undoing a creation uses the same GraphicsList call that Redo
                                    // uses to repeat a deletion.
                                    GraphicData.UndoNew_RedoDelete(UndoObj.RefObject);
                                    break;

                                case OPType.Delete:
                                    // Reinserts the deleted shape at its former order index; the
                                    // Order case below calls the same method with true to move an
                                    // existing shape instead.
                                    GraphicData.UndoGraphicObject(UndoObj.RefObject, UndoObj.OldOrderIdx, false);
                                    break;

                                case OPType.Order:
                                    GraphicData.UndoGraphicObject(UndoObj.RefObject, UndoObj.OldOrderIdx, true);
                                    break;

                                case OPType.EMBOrder:
                                    GraphicData.SetStitchesOrder(UndoObj.OldOrderList); break;

                                case OPType.Move:
                                    // Moves back by the negated recorded offset; for example, a
                                    // move of (+10, -4) is undone by moving (-10, +4).
                                    UndoObj.RefObject.Move(-UndoObj.MoveDx, -UndoObj.MoveDy);
                                    break;

                                case OPType.Rotate:
                                    UndoObj.RefObject.SetRotationData(UndoObj.OldRotation);
                                    break;

                                case OPType.Flip:
                                    // Undo and Redo make the identical Flip call with the recorded
                                    // FlipType.
                                    UndoObj.RefObject.Flip(UndoObj.FlipType);
                                    break;

                                case OPType.EditPt:
                                    UndoObj.RefObject.UndoEditPoints(UndoObj.PointIdxList, UndoObj.OldPointList, UndoObj.OldRotation, UndoObj.OldCenter);
                                    break;

                                case OPType.DeletePt:
                                    UndoObj.RefObject.UndoDeletePoint(UndoObj.PointIdx, UndoObj.UndoPointList);
                                    break;

                                case OPType.AddPt:
                                    UndoObj.RefObject.UndoAddPoint(UndoObj.PointIdx, UndoObj.UndoPointList);
                                    break;

                                case OPType.ReversePts:
                                    // Undo and Redo make the identical ReversePointList call.
                                    UndoObj.RefObject.ReversePointList();
                                    break;

                                case OPType.ClosePath:
                                    // Undo applies the negation of OldBoolean and Redo applies
                                    // OldBoolean itself, so for ClosePath, Filled and CanMark the
                                    // field holds the state the operation set.
                                    UndoObj.RefObject.CloseObjectPath(!UndoObj.OldBoolean);
                                    break;

                                case OPType.Filled:
                                    UndoObj.RefObject.Filled = !UndoObj.OldBoolean;
                                    break;

                                case OPType.CanMark:
                                    ((shapeStitch)UndoObj.RefObject).CanMark = !UndoObj.OldBoolean;
                                    break;

                                case OPType.PenColor:
                                    UndoObj.RefObject.PenColor = UndoObj.OldColor;
                                    // Restores the line thread data together with the colour; Redo
                                    // sets the new colour and clears this data.
                                    UndoObj.RefObject.LSPara.BrandName = UndoObj.OldBrandName;
                                    UndoObj.RefObject.LSPara.ColorName = UndoObj.OldColorName;
                                    UndoObj.RefObject.LSPara.ColorNo = UndoObj.OldColorNo;
                                    break;

                                case OPType.FillColor:
                                    UndoObj.RefObject.FillColor = UndoObj.OldColor;
                                    UndoObj.RefObject.BSPara.BrandName = UndoObj.OldBrandName;
                                    UndoObj.RefObject.BSPara.ColorName = UndoObj.OldColorName;
                                    UndoObj.RefObject.BSPara.ColorNo = UndoObj.OldColorNo;
                                    // Unlike the Filled case, FillColor stores the earlier fill
                                    // flag in OldBoolean and the later one in NewBoolean.
                                    UndoObj.RefObject.Filled = UndoObj.OldBoolean;
                                    break;

                                case OPType.ImageParameter:
                                    shapeImage si = (shapeImage)UndoObj.RefObject;
                                    si.SizeRectangle = UndoObj.OldSizeRectangle;
                                    si.ImageType = UndoObj.OldImageType;
                                    si.Transparence = UndoObj.OldTransparence;
                                    si.Brightness = UndoObj.OldBrightness;
                                    si.Contrast = UndoObj.OldContrast;
                                    si.EditRectangle = UndoObj.OldEditRectangle;
                                    break;

                                case OPType.TextParameter:
                                    shapeTextDesign td = (shapeTextDesign)UndoObj.RefObject;
                                    td.Rotation = UndoObj.OldRotation;
                                    td.SetAlignType(UndoObj.OldAlignType, UndoObj.OldLetterAlign, UndoObj.OldHType,
                                                    UndoObj.OldVType, UndoObj.OldLetterRotated, UndoObj.OldOtherSide);
                                    td.SetSpace(UndoObj.OldSpace);
                                    // Font data is rebuilt after rotation, alignment and spacing
                                    // are restored so that the letters reflect all three.
                                    td.BuildLetterFontData();
                                    break;

                                case OPType.BlockDirection:
                                    // Only block types 0 and 4 are restored, each with its own
                                    // concrete shape class; any other type leaves the direction
                                    // unchanged.
                                    int structType = UndoObj.RefObject.GetBlockType();
                                    if (structType == 0)
                                    {
                                        shapeBezierBlock bb = (shapeBezierBlock)UndoObj.RefObject;
                                        // Start and end are set in separate calls, start first,
                                        // each with a factor of 1.
                                        bb.SetDirectionStartEnd(true, UndoObj.OldStartPt, UndoObj.OldStartIdx, UndoObj.OldStart_t, 1f);
                                        bb.SetDirectionStartEnd(false, UndoObj.OldEndPt, UndoObj.OldEndIdx, UndoObj.OldEnd_t, 1f);
                                    }
                                    else if (structType == 4)
                                    {
                                        shapePolylineBlock pb = (shapePolylineBlock)UndoObj.RefObject;
                                        pb.SetDirectionStartEnd(true, UndoObj.OldStartPt, UndoObj.OldStartIdx, UndoObj.OldStart_t, 1f);
                                        pb.SetDirectionStartEnd(false, UndoObj.OldEndPt, UndoObj.OldEndIdx, UndoObj.OldEnd_t, 1f);
                                    }
                                    break;

                                case OPType.QuiltUpdate:
                                    {

                                        // The current board state is captured during undo into
                                        // NewJigsawItemList, because Redo rebuilds the board only
                                        // from that list; a redo therefore depends on this undo
                                        // having run.
                                        UndoObj.NewJigsawItemList = new List<clsJigsawItem>();
                                        // An empty old list means the cell was empty before the
                                        // operation, so the current item is saved for Redo and the
                                        // cell is cleared.
                                        if (UndoObj.OldJigsawItemList.Count == 0)
                                        {
                                            UndoObj.NewJigsawItemList.Add( GraphicData.JigsawBoard.Board[UndoObj.BoardXIdx, UndoObj.BoardYIdx].Clone(true));

                                            GraphicData.JigsawBoard.Board[UndoObj.BoardXIdx, UndoObj.BoardYIdx] = null;

                                            GraphicData.JigsawBoard.IsChanged = true;
                                        }
                                        else
                                        {
                                            foreach (clsJigsawItem item in UndoObj.OldJigsawItemList)
                                            {
                                                // Each current item is cloned before the old item
                                                // overwrites its cell, which keeps the overwritten
                                                // state available to Redo.
                                                UndoObj.NewJigsawItemList.Add(GraphicData.JigsawBoard.Board[item.XIdx, item.YIdx].Clone(true));
                                                item.bSelect = true;
                                                GraphicData.JigsawBoard.Board[item.XIdx, item.YIdx] = item;
                                            }
                                            GraphicData.JigsawBoard.IsChanged = true;
                                        }
                                    }
                                    break;
                                case OPType.QuiltDelete:
                                    {
                                        UndoObj.NewJigsawItemList = new List<clsJigsawItem>();
                                        foreach (clsJigsawItem item in UndoObj.OldJigsawItemList)
                                        {
                                            // The restored items themselves, not clones, are kept
                                            // so that Redo can clear the same cells again.
                                            UndoObj.NewJigsawItemList.Add(item);
                                            item.bSelect = true;
                                            GraphicData.JigsawBoard.Board[item.XIdx, item.YIdx] = item;
                                        }
                                        GraphicData.JigsawBoard.IsChanged = true;

                                    }
                                    break;
                                case OPType.BlockAdd:
                                    {
                                        // The region is located by the click point that created
                                        // it, not by a stored index.
                                        Idx = GraphicData.BlockFillList.FindRegionIndex(UndoObj.OldBlockRegionData.ClickPt);

                                        if (Idx >= 0)
                                        {
                                            // Snapshots the region's current state so Redo can
                                            // reapply its colour, then makes the region
                                            // transparent to undo the fill.
                                            UndoObj.NewBlockRegionData = new CommonLib.FloodFill.BlockRegion(GraphicData.BlockFillList[Idx], false);
                                            GraphicData.BlockFillList[Idx].PaintColor = System.Drawing.Color.Transparent;
                                        }
                                    }
                                    break;

                                case OPType.BlockUpdate:
                                    {
                                        Idx = GraphicData.BlockFillList.FindRegionIndex(UndoObj.OldBlockRegionData.ClickPt);

                                        if (Idx >= 0)
                                        {
                                            UndoObj.NewBlockRegionData = new CommonLib.FloodFill.BlockRegion(GraphicData.BlockFillList[Idx], false);
                                            // Restores the colour the region had before the
                                            // update, after saving the current state for Redo.
                                            GraphicData.BlockFillList[Idx].PaintColor = UndoObj.OldBlockRegionData.PaintColor;
                                        }
                                    }
                                    break;
                            }

                            if (UndoObj.RefObject != null)
                                UndoObj.RefObject.Selected = true;

                            // The selection list is reset for every entry in the group, so after a
                            // multi-entry group it holds only the last processed entry's shape,
                            // which may be null.
                            WorkArea.SelectedOrderList.Clear();
                            WorkArea.SelectedOrderList.Add(UndoObj.RefObject);

                            // A shape that was in point-edit mode is put back into edit mode after
                            // its state has been replaced.
                            if (UndoObj.RefObject != null && UndoObj.RefObject.ID == ID_InEdit)
                                UndoObj.RefObject.SetEditMode(true);
                        }
                        else
                            NotEndFlag = false;
                    }
                }
                return true;
            }
            catch
            {
                // Any exception ends the loop with false; entries already processed stay undone
                // and the cursor stays where it reached.
                return false;
            }
        }
        /********************************************************************/
        internal bool Redo(WorkSystem.GraphicsList GraphicData, int ID_InEdit)
        {
            try
            {
                // The group to redo is the one owning the first entry after the cursor; -1 means
                // the redo tail is empty.
                int UndoID = GetNextUndoID();

                if (UndoID >= 0)
                {
                    int Idx;
                    bool NotEndFlag = true;

                    // GetRedoObject advances the cursor while the next entry has this ID, so a
                    // group is redone in its original order. Example: IDs [0,1,1] with cursor 0
                    // redoes index 1, then index 2, and stops when index 3 is past the end.
                    while (NotEndFlag)
                    {
                        UndoObject UndoObj = GetRedoObject(UndoID);

                        if (UndoObj != null)
                        {
                            if (UndoObj.RefObject != null)
                                UndoObj.RefObject.Selected = true;

                            switch (UndoObj.Op)
                            {
                                case OPType.Update:
                                    UndoObj.RefObject.CopyProperty(UndoObj.NewObject);
                                    UndoObj.RefObject.UndoObj.CopyProperty(UndoObj.NewObject);
                                    break;

                                case OPType.New:
                                    // Reinserts the created shape at the order index it had after
                                    // creation.
                                    GraphicData.RedoNew(UndoObj.RefObject, UndoObj.NewOrderIdx);
                                    break;

                                case OPType.Delete:
                                    GraphicData.UndoNew_RedoDelete(UndoObj.RefObject);
                                    break;

                                case OPType.Order:
                                    GraphicData.UndoGraphicObject(UndoObj.RefObject, UndoObj.NewOrderIdx, true);
                                    break;

                                case OPType.EMBOrder:
                                    GraphicData.SetStitchesOrder(UndoObj.NewOrderList);
                                    break;

                                case OPType.Move:
                                    UndoObj.RefObject.Move(UndoObj.MoveDx, UndoObj.MoveDy);
                                    break;

                                case OPType.Rotate:
                                    UndoObj.RefObject.SetRotationData(UndoObj.NewRotation);
                                    break;

                                case OPType.Flip:
                                    UndoObj.RefObject.Flip(UndoObj.FlipType);
                                    break;

                                case OPType.EditPt:
                                    // Passes the new point list but the old rotation and centre,
                                    // the same values Undo passes.
                                    UndoObj.RefObject.RedoEditPoints(UndoObj.PointIdxList, UndoObj.NewPointList, UndoObj.OldRotation, UndoObj.OldCenter);
                                    break;

                                case OPType.DeletePt:
                                    UndoObj.RefObject.RedoDeletePoint(UndoObj.PointIdx, UndoObj.UndoPointList);
                                    break;

                                case OPType.AddPt:
                                    UndoObj.RefObject.RedoAddPoint(UndoObj.PointIdx, UndoObj.UndoPointList);
                                    break;

                                case OPType.ReversePts:
                                    UndoObj.RefObject.ReversePointList();
                                    break;

                                case OPType.ClosePath:
                                    UndoObj.RefObject.CloseObjectPath(UndoObj.OldBoolean);
                                    break;

                                case OPType.Filled:
                                    UndoObj.RefObject.Filled = UndoObj.OldBoolean;
                                    break;

                                case OPType.CanMark:
                                    ((shapeStitch)UndoObj.RefObject).CanMark = UndoObj.OldBoolean;
                                    break;

                                case OPType.PenColor:
                                    UndoObj.RefObject.PenColor = UndoObj.NewColor;
                                    // The new colour is applied and the line thread data is
                                    // cleared rather than restored.
                                    UndoObj.RefObject.ClearLSData();
                                    break;

                                case OPType.FillColor:
                                    UndoObj.RefObject.FillColor = UndoObj.NewColor;
                                    UndoObj.RefObject.Filled = UndoObj.NewBoolean;
                                    UndoObj.RefObject.ClearBSData();
                                    break;

                                case OPType.ImageParameter:
                                    shapeImage si = (shapeImage)UndoObj.RefObject;
                                    si.SizeRectangle = UndoObj.NewSizeRectangle;
                                    si.ImageType = UndoObj.NewImageType;
                                    si.Transparence = UndoObj.NewTransparence;
                                    si.Brightness = UndoObj.NewBrightness;
                                    si.Contrast = UndoObj.NewContrast;
                                    si.EditRectangle = UndoObj.NewEditRectangle;
                                    break;

                                case OPType.TextParameter:
                                    shapeTextDesign td = (shapeTextDesign)UndoObj.RefObject;
                                    td.Rotation = UndoObj.NewRotation;
                                    td.SetAlignType(UndoObj.NewAlignType, UndoObj.NewLetterAlign, UndoObj.NewHType,
                                                    UndoObj.NewVType, UndoObj.NewLetterRotated, UndoObj.NewOtherSide);
                                    td.SetSpace(UndoObj.NewSpace);
                                    td.BuildLetterFontData();
                                    break;

                                case OPType.BlockDirection:
                                    int structType = UndoObj.RefObject.GetBlockType();
                                    if (structType == 0)
                                    {
                                        shapeBezierBlock bb = (shapeBezierBlock)UndoObj.RefObject;
                                        bb.SetDirectionStartEnd(true, UndoObj.NewStartPt, UndoObj.NewStartIdx, UndoObj.NewStart_t, 1f);
                                        bb.SetDirectionStartEnd(false, UndoObj.NewEndPt, UndoObj.NewEndIdx, UndoObj.NewEnd_t, 1f);
                                    }
                                    else if (structType == 4)
                                    {
                                        shapePolylineBlock pb = (shapePolylineBlock)UndoObj.RefObject;
                                        pb.SetDirectionStartEnd(true, UndoObj.NewStartPt, UndoObj.NewStartIdx, UndoObj.NewStart_t, 1f);
                                        pb.SetDirectionStartEnd(false, UndoObj.NewEndPt, UndoObj.NewEndIdx, UndoObj.NewEnd_t, 1f);
                                    }
                                    break;
                                case OPType.QuiltUpdate:
                                    {
                                        // Uses the list filled during the preceding undo; entries
                                        // whose board index is negative are skipped.
                                        for (int i = 0; i < UndoObj.NewJigsawItemList.Count; i++)
                                        {
                                            clsJigsawItem item = UndoObj.NewJigsawItemList[i];
                                            if (item.XIdx >= 0 && item.YIdx >= 0)
                                            {
                                                item.bSelect = true;
                                                GraphicData.JigsawBoard.Board[item.XIdx, item.YIdx] = item;
                                            }
                                        }
                                        // The board is flagged as changed only when there was at
                                        // least one item to place.
                                        if (UndoObj.NewJigsawItemList.Count > 0)
                                            GraphicData.JigsawBoard.IsChanged = true;
                                    }
                                    break;
                                case OPType.QuiltDelete:
                                    {
                                        for (int i = 0; i < UndoObj.NewJigsawItemList.Count; i++)
                                        {
                                            clsJigsawItem item = UndoObj.NewJigsawItemList[i];
                                            if (item.XIdx >= 0 && item.YIdx >= 0)
                                            {
                                                // Clears the cells of the items that the undo put
                                                // back, repeating the deletion.
                                                GraphicData.JigsawBoard.Board[item.XIdx, item.YIdx] = null;
                                            }
                                        }
                                        if (UndoObj.NewJigsawItemList.Count > 0)
                                            GraphicData.JigsawBoard.IsChanged = true;
                                    }
                                    break;
                                case OPType.BlockAdd:
                                case OPType.BlockUpdate:
                                    {
                                        // Add and Update share this path: the region found by the
                                        // new click point gets the painted colour saved during
                                        // undo.
                                        Idx = GraphicData.BlockFillList.FindRegionIndex(UndoObj.NewBlockRegionData.ClickPt);

                                        if (Idx >= 0)
                                            GraphicData.BlockFillList[Idx].PaintColor = UndoObj.NewBlockRegionData.PaintColor;
                                    }
                                    break;
                            }

                            if (UndoObj.RefObject != null)
                                UndoObj.RefObject.Selected = true;

                            // As in Undo, the selection ends up holding only the last entry's
                            // shape.
                            WorkArea.SelectedOrderList.Clear();
                            WorkArea.SelectedOrderList.Add(UndoObj.RefObject);

                            if (UndoObj.RefObject != null && UndoObj.RefObject.ID == ID_InEdit)
                                UndoObj.RefObject.SetEditMode(true);
                        }
                        else
                            NotEndFlag = false;
                    }
                }
                return true;
            }
            catch
            {
                // Failures are reported only as false; the cursor keeps any advance already made.
                return false;
            }
        }
        /********************************************************************/
        public UndoObject GetUndoObject(int UndoID)
        {
            // Returns the entry at the cursor and steps back only when its ID matches, which is
            // what ends a group in Undo; otherwise the cursor is left alone and null is returned.
            if (_currentIdx >= 0)
            {
                if (_undoList[_currentIdx].UndoID == UndoID)
                {
                    UndoObject UndoObj = _undoList[_currentIdx];
                    _currentIdx--;

                    return UndoObj;
                }
            }
            return null;
        }
        /********************************************************************/
        public UndoObject GetRedoObject(int UndoID)
        {
            // Mirror of GetUndoObject: the cursor moves forward only onto an entry with the
            // requested ID.
            if (_currentIdx + 1 < _undoList.Count)
            {
                if (_undoList[_currentIdx + 1].UndoID == UndoID)
                {
                    _currentIdx++;
                    return _undoList[_currentIdx];
                }
            }
            return null;
        }
        /********************************************************************/
        public bool IsUndoEnabled()
        {
            // True while at least one applied entry remains below or at the cursor.
            return (_currentIdx >= 0);
        }
        /********************************************************************/
        public bool IsRedoEnabled()
        {
            // True while undone entries remain after the cursor.
            return (_currentIdx + 1 < _undoList.Count);
        }
        /********************************************************************/
        public int GetNewUndoID()
        {
           // Drops the redo tail even if no entry is added afterwards, so asking for an ID already
           // discards redo history.
           if (_currentIdx + 1 < _undoList.Count)
            {
                for (int i = _currentIdx + 1; i < _undoList.Count; i++)
                    _undoList[i].Dispose();
                _undoList.RemoveRange(_currentIdx + 1, _undoList.Count - (_currentIdx + 1));

                System.GC.Collect();
            }
            // The new group's ID is the index its first entry will get; for example, with 4
            // entries kept the ID is 4, which stays distinct from every earlier group that started
            // at a lower index.
            return _undoList.Count;
        }
        /********************************************************************/
        public int GetCurrentUndoID()
        {
            // -1 when nothing has been applied, which Undo reads as "nothing to do".
            return (_currentIdx >= 0 ? _undoList[_currentIdx].UndoID : -1);
        }
        /********************************************************************/
        public int GetNextUndoID()
        {
            // -1 when the redo tail is empty, which Redo reads as "nothing to do".
            return (_currentIdx + 1 < _undoList.Count ? _undoList[_currentIdx + 1].UndoID : -1);
        }
        /********************************************************************/
        internal void RemoveLastUndoObject(int iCount)
        {
            // If the cursor points into the removed tail, it is pulled back to the new last entry.
            // Example: Count 5, cursor 4, iCount 2 moves the cursor to 2; a cursor of 1 is left
            // unchanged.
            if (_currentIdx >= (_undoList.Count - iCount))
                _currentIdx = _undoList.Count - iCount - 1;

            // The removed entries are not disposed here; an iCount greater than Count makes
            // RemoveRange throw.
            _undoList.RemoveRange(_undoList.Count - iCount, iCount);
        }
    }
}
