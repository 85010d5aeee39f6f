/*
 * Handles selection, locking, stacking order, stitch order, rotation, color, point editing and
 * visibility for the shapes held in `_DesignLayerList` and `_StitchLayerList`. Most methods scan
 * the design layer first and then the stitch layer, and act only on objects whose `Selected` flag
 * is set, so selection must be settled before they run. `_StitchOrderList` is a separate sequence
 * holding the stitch objects, with groups flattened into their members. Editing methods record
 * their changes in `_UndoBuffer`, tagging every record of one operation with a single undo ID so
 * the operation undoes as one step. Groups are recognised by comparing the runtime type name with
 * "shapeGroup", not by a type test.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using PicStitch;
using CommonLib;
using System.Windows.Forms;

namespace WorkSystem
{
    public partial class GraphicsList
    {
        /// <summary>
        /// 繪製物件編輯點(數據點)
        /// </summary>
        public void DrawHandle(Graphics g, float ZoomFactor, PointF Pan)
        {
            // Edit handles are drawn only for selected objects. The design layer is painted first,
            // so handles of the stitch layer land on top of it.
            foreach (GraphicShape shapeObj in _DesignLayerList)
            {
                if (shapeObj.Selected)
                {
                    shapeObj.DrawHandle(g, ZoomFactor, Pan);
                }
            }

            //2021/4 增加修改成型繡縫
            foreach (GraphicShape stitchObj in _StitchLayerList)
            {
                if (stitchObj.Selected)
                {
                    stitchObj.DrawHandle(g, ZoomFactor, Pan);
                }
            }

        }

        /// <summary>
        /// Unlike `DrawHandle`, this method does not filter by `Selected`. Every object in both
        /// layers receives the call with the same zoom, pan, real and DPI scales, fonts and colors.
        /// </summary>
        public void DrawPoints(Graphics g, float ZoomFactor, PointF Pan, float RealScaleX, float RealScaleY, float DpiScaleX, float DpiScaleY, Font IndexFont, Color IndexColor, Font DataFont, Color DataColor)
        {
            foreach (GraphicShape shapeObj in _DesignLayerList)
            {
                shapeObj.DrawPoints(g, ZoomFactor, Pan, RealScaleX, RealScaleY, DpiScaleX, DpiScaleY, IndexFont, IndexColor, DataFont, DataColor);
            }

            foreach (GraphicShape StitchObj in _StitchLayerList)
            {
                StitchObj.DrawPoints(g, ZoomFactor, Pan, RealScaleX, RealScaleY, DpiScaleX, DpiScaleY, IndexFont, IndexColor, DataFont, DataColor);
            }
        }

        /// <summary>
        /// 繪製物件的預設用尺寸大小
        /// </summary>
        public void DrawPreset(Graphics g, float ZoomFactor, PointF Pan)
        {
            // Uses the same selected-only, design-then-stitch pattern as `DrawHandle`.
            foreach (GraphicShape shapeObj in _DesignLayerList)
            {
                if (shapeObj.Selected)
                {
                    shapeObj.DrawPreset(g, ZoomFactor, Pan);
                }
            }

            //2021/4 增加繪製成型繡縫尺寸
            foreach (GraphicShape stitchObj in _StitchLayerList)
            {
                if (stitchObj.Selected)
                {
                    stitchObj.DrawPreset(g, ZoomFactor, Pan);
                }
            }
        }

        /// <summary>
        /// 繪製物件編輯狀態的數據點(編輯點)
        /// </summary>
        public void DrawEditPoint(Graphics g, float ZoomFactor, PointF Pan)
        {
            // Again only selected objects in both layers draw their edit points, in the same layer
            // order as the other draw methods.
            foreach (GraphicShape shapeObj in _DesignLayerList)
            {
                if (shapeObj.Selected)
                {
                    shapeObj.DrawEditPoint(g, ZoomFactor, Pan);
                }
            }

            //2021/4 繪製成型繡縫編輯點
            foreach (GraphicShape stitchObj in _StitchLayerList)
            {
                if (stitchObj.Selected)
                {
                    stitchObj.DrawEditPoint(g, ZoomFactor, Pan);
                }
            }
        }

        /// <summary>
        /// 產生繡花(縫紉)機要用的Stitch點資料
        /// </summary>
        public bool BuildPointsData(bool bMultiPointsTool)
        {
            // Only selected objects in the design layer build point data; the stitch layer is not
            // touched. The method returns true whether or not anything was built, so the result
            // cannot signal failure.
            for (int i = 0; i < _DesignLayerList.Count; i++)
            {
                GraphicShape shapeObj = _DesignLayerList[i];
                if (shapeObj.Selected)
                {
                    shapeObj.BulidPointsData(bMultiPointsTool);
                }
            }
            return true;
        }

        /// <summary>
        /// 執行矩形選取
        /// </summary>
        public void SelectInRectangle(RectangleF rectIntersect, bool bMultiSelect)
        {
            // Clearing first makes a rectangle pick replace the earlier selection instead of
            // adding to it. `UnselectAll` also resets every `EditMode` and the selected paths.
            UnselectAll();
            foreach (GraphicShape obj in _DesignLayerList)
            {
                // Hidden objects and objects that cannot be selected are skipped. `LockAll` turns
                // `CanSelect` off, so locked-all objects never get picked here.
                if (obj.CanSelect && obj.Visible)
                {
                    // A group takes the result of its own containment test directly, so it can end
                    // up with `Selected` false. Other shapes only ever switch to true.
                    if (obj.GetType().Name == "shapeGroup")
                    {
                        shapeGroup g = (shapeGroup)obj;
                        obj.Selected = g.CheckObjectInGroup(rectIntersect);
                    }
                    else if (obj.IntersectsWith(rectIntersect))
                    {
                        obj.Selected = true;
                    }

                    // Everything was cleared above, so `Selected` is true here only if this pass
                    // picked the object. In single-select mode the first hit ends the method, and
                    // the stitch order list is then never scanned.
                    if (!bMultiSelect && obj.Selected == true)
                    {
                        return;
                    }
                }
            }

            // The second pass walks the flattened stitch order, not the stitch layer. This lets
            // individual members of grouped stitches be hit-tested.
            foreach (GraphicShape obj in _StitchOrderList)
            {
                // Only `CanSelect` is checked in this loop; `Visible` is not.
                if (obj.CanSelect == true)
                {
                    if (obj.IntersectsWith(rectIntersect))
                    {
                        // A stitch that belongs to a group selects the group named by its last
                        // `GroupData` entry, looked up with `GetObjectByID`. If no object has that
                        // ID, nothing is selected for this hit.
                        if (obj.GroupData.Count > 0)
                        {
                            int gid = obj.GroupData[obj.GroupData.Count - 1].GroupID;
                            GraphicShape groupObj = GetObjectByID(gid);
                            if (groupObj != null)
                                groupObj.Selected = true;
                        }
                        else
                        {
                            obj.Selected = true;
                        }
                    }

                    // For a grouped stitch the group was marked, not `obj`, so `obj.Selected`
                    // stays false. Single-select mode therefore keeps scanning after such a hit.
                    if (bMultiSelect == false && obj.Selected == true)
                    {
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the ID of an object that was in edit mode (`EditMode` &gt; 0), or -1 if there
        /// was none. If several were in edit mode, the last one found wins, and stitch-layer
        /// objects come after design-layer ones.
        /// </summary>
        public int UnselectAll()
        {
            int EditID = -1;
            foreach (GraphicShape objpls in _DesignLayerList)
            {
                if (objpls.EditMode > 0)
                    EditID = objpls.ID;
                objpls.Selected = false;
                objpls.EditMode = 0;
            }

            foreach (GraphicShape objpls in _StitchLayerList)
            {
                if (objpls.EditMode > 0)
                    EditID = objpls.ID;
                objpls.Selected = false;
                objpls.EditMode = 0;
            }

            // The selected-path state kept by these helpers is reset together with the object
            // flags.
            ClearSelectedPath();
            ClearSelectedBezierPath();
            return EditID;
        }

        /// <summary>
        /// `EditMode` is reset on every object, but only visible objects become selected. Hidden
        /// objects keep whatever `Selected` value they had.
        /// </summary>
        public void SelectAll()
        {
            foreach (GraphicShape objpls in _DesignLayerList)
            {
                objpls.EditMode = 0;
                if (objpls.Visible == true)
                    objpls.Selected = true;
            }

            foreach (GraphicShape objpls in _StitchLayerList)
            {
                objpls.EditMode = 0;
                if (objpls.Visible == true)
                    objpls.Selected = true;
            }
        }

        /// <summary>
        /// Only visible objects are deselected, so a hidden object stays selected. `UnselectAll`
        /// instead clears every object and also the selected paths.
        /// </summary>
        public void SelectNone()
        {
            foreach (GraphicShape objpls in _DesignLayerList)
            {
                objpls.EditMode = 0;
                if (objpls.Visible == true)
                    objpls.Selected = false;
            }

            foreach (GraphicShape objpls in _StitchLayerList)
            {
                objpls.EditMode = 0;
                if (objpls.Visible == true)
                    objpls.Selected = false;
            }
        }

        /// <summary>
        /// Sets or clears `Locked` on the selected objects and leaves them selected.
        /// </summary>
        internal void LockObject(bool bLock)
        {
            foreach (GraphicShape objpls in _DesignLayerList)
            {
                if (objpls.Selected)
                {
                    objpls.Locked = bLock;
                }
            }

            foreach (GraphicShape objpls in _StitchLayerList)
            {
                if (objpls.Selected)
                {
                    objpls.Locked = bLock;
                }
            }
        }


        /// <summary>
        /// Locks the selected objects and also deselects them, so the next selection-based
        /// operation skips them.
        /// </summary>
        internal void LockObject()
        {
            foreach (GraphicShape objpls in _DesignLayerList)
            {
                if (objpls.Selected)
                {
                    objpls.Locked = true;
                    objpls.Selected = false;
                }
            }

            foreach (GraphicShape objpls in _StitchLayerList)
            {
                if (objpls.Selected)
                {
                    objpls.Locked = true;
                    objpls.Selected = false;
                }
            }
        }

        /// <summary>
        /// Besides locking, this disables `CanSelect`, which keeps `SelectInRectangle` from picking
        /// these objects. `SelectAll` does not check `CanSelect`.
        /// </summary>
        internal void LockAll()
        {
            foreach (GraphicShape objpls in _DesignLayerList)
            {
                objpls.Locked = true;
                objpls.CanSelect = false;
            }

            foreach (GraphicShape objpls in _StitchLayerList)
            {
                objpls.Locked = true;
                objpls.CanSelect = false;
            }
        }

        /// <summary>
        /// Sets `CanSelect` to true on every object, whatever value it had before `LockAll`.
        /// </summary>
        internal void UnlockAll()
        {
            foreach (GraphicShape objpls in _DesignLayerList)
            {
                objpls.Locked = false;
                objpls.CanSelect = true;
            }

            foreach (GraphicShape objpls in _StitchLayerList)
            {
                objpls.Locked = false;
                objpls.CanSelect = true;
            }
        }

        /// <summary>
        /// Returns true as soon as any selected object is locked, in either layer.
        /// </summary>
        public bool IsLockedObject()
        {
            foreach (GraphicShape objpls in _DesignLayerList)
            {
                if (objpls.Selected && objpls.Locked)
                    return true;

            }

            foreach (GraphicShape objpls in _StitchLayerList)
            {
                if (objpls.Selected && objpls.Locked)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Moves the selected design objects to index 0, keeping their relative order. For example,
        /// with [A,B,C,D] and B and D selected, the backward scan removes D (index 3) and then B
        /// (index 1), leaving [A,C]. Inserting D at 0 and then B at 0 gives [B,D,A,C].
        /// </summary>
        public bool SetObjectToTop()
        {
            List<GraphicShape> listObj = new List<GraphicShape>();
            List<int> listIndex = new List<int>();
            // Scanning from the end means each `RemoveAt` only shifts entries that have already
            // been visited. The recorded indices therefore stay the original positions.
            for (int i = (_DesignLayerList.Count - 1); i >= 0; i--)
            {
                GraphicShape shapeObj = _DesignLayerList[i];
                if (shapeObj.Selected == true)
                {
                    listObj.Add(shapeObj);
                    listIndex.Add(i);
                    _DesignLayerList.RemoveAt(i);
                }
            }
            // All moves share this undo ID. The ID is taken even when nothing is selected.
            int UndoID = _UndoBuffer.GetNewUndoID();
            for (int i = 0; i < listObj.Count; i++)
            {
                _DesignLayerList.Insert(0, listObj[i]);
                AddToUndoBuffer_Order(listObj[i], UndoID, listIndex[i], 0);
            }

            if (listObj.Count > 0)
                return true;
            return false;
        }

        /// <summary>
        /// Moves the selected design objects to the end, keeping their relative order. With
        /// [A,B,C,D] and B and D selected, the scan leaves [A,C] with `listObj` = [D,B] and indices
        /// [3,1].
        /// </summary>
        public bool SetObjectToBottom()
        {
            List<GraphicShape> listObj = new List<GraphicShape>();
            List<int> listIndex = new List<int>();
            for (int i = (_DesignLayerList.Count - 1); i >= 0; i--)
            {
                GraphicShape shapeObj = _DesignLayerList[i];
                if (shapeObj.Selected == true)
                {
                    listObj.Add(shapeObj);
                    listIndex.Add(i);
                    _DesignLayerList.RemoveAt(i);
                }
            }
            int UndoID = _UndoBuffer.GetNewUndoID();
            // Walking `listObj` backwards appends B and then D, giving [A,C,B,D]. The undo records
            // are B 1→2 and D 3→3.
            for (int i = listObj.Count - 1; i >= 0; i--)
            {
                _DesignLayerList.Add(listObj[i]);
                AddToUndoBuffer_Order(listObj[i], UndoID, listIndex[i], _DesignLayerList.Count - 1);
            }

            if (listObj.Count > 0)
                return true;

            return false;
        }

        /// <summary>
        /// Moves each selected design object one step toward index 0. Indices are collected in
        /// ascending order, so for [A,B,C,D] with B and C selected: B goes 1→0 giving [B,A,C,D],
        /// then C goes 2→1 giving [B,C,A,D].
        /// </summary>
        public bool SetObjectToFront()
        {
            bool bSuccess = false;
            List<GraphicShape> listObj = new List<GraphicShape>();
            List<int> listIndex = new List<int>();
            for (int i = 0; i < _DesignLayerList.Count; i++)
            {
                GraphicShape shapeObj = _DesignLayerList[i];
                if (shapeObj.Selected == true)
                {
                    listObj.Add(shapeObj);
                    listIndex.Add(i);
                }
            }
            int UndoID = _UndoBuffer.GetNewUndoID();
            for (int i = 0; i < listObj.Count; i++)
            {
                // An object already at index 0 is left in place, and no undo record is written for
                // it.
                if (listIndex[i] - 1 >= 0)
                {
                    _DesignLayerList.RemoveAt(listIndex[i]);
                    _DesignLayerList.Insert(listIndex[i] - 1, listObj[i]);
                    bSuccess = true;
                    AddToUndoBuffer_Order(listObj[i], UndoID, listIndex[i], listIndex[i] - 1);
                }
            }

            return bSuccess;
        }

        /// <summary>
        /// Moves each selected design object one step toward the end, processing from the last
        /// selected object backwards.
        /// </summary>
        public bool SetObjectToBack()
        {
            bool bSuccess = false;
            List<GraphicShape> listObj = new List<GraphicShape>();
            List<int> listIndex = new List<int>();
            for (int i = 0; i < _DesignLayerList.Count; i++)
            {
                GraphicShape shapeObj = _DesignLayerList[i];
                if (shapeObj.Selected == true)
                {
                    listObj.Add(shapeObj);
                    listIndex.Add(i);
                }
            }
            int UndoID = _UndoBuffer.GetNewUndoID();
            // `BackLimit` is the last index a selected object may not move past. An object at or
            // beyond it stays put and pulls the limit to just before itself. So with [A,B,C,D] and
            // C and D selected, D stops at 3, C stops at 2, nothing moves, and the method returns
            // false.
            int BackLimit = _DesignLayerList.Count - 1;
            for (int i = listObj.Count - 1; i >= 0; i--)
            {
                if (listIndex[i] >= BackLimit)
                {
                    BackLimit = listIndex[i] - 1;
                    continue;
                }
                // The object is inserted two places ahead while its old copy is still at
                // `listIndex[i]`. Removing the old copy then leaves it one step further back. With
                // [A,B,C,D] and B at 1: insert at 3 gives [A,B,C,B,D], and removing index 1 gives
                // [A,C,B,D].
                if (listIndex[i] + 2 < _DesignLayerList.Count)
                {
                    _DesignLayerList.Insert(listIndex[i] + 2, listObj[i]);
                }
                else
                {
                    // If the object is second to last, index+2 equals `Count`, so it is appended
                    // instead. For example, [A,B,C] with B selected becomes [A,B,C,B] and then
                    // [A,C,B].
                    _DesignLayerList.Add(listObj[i]);
                }
                _DesignLayerList.RemoveAt(listIndex[i]);
                bSuccess = true;
                AddToUndoBuffer_Order(listObj[i], UndoID, listIndex[i], listIndex[i] + 1);
            }

            return bSuccess;
        }

        /// <summary>
        /// A group is flattened into its stitch objects. Those with `AppliqueStep` 1 are put at the
        /// front of the order and the rest at the end. Each step-1 stitch is inserted at 0, so
        /// several of them end up reversed: P and then Q become [Q,P,…].
        /// </summary>
        public void AddStitchToOrderList(GraphicShape newStitch)
        {
            List<shapeStitch> StitchList;
            try
            {
                if (newStitch.GetType().Name == "shapeGroup")
                {
                    StitchList = new List<shapeStitch>();
                    ((shapeGroup)newStitch).GetStitchObjectList(StitchList);
                    for (int i = 0; i < StitchList.Count; i++)
                    {
                        if (StitchList[i].AppliqueStep == 1)
                            _StitchOrderList.Insert(0, StitchList[i]);
                        else
                            _StitchOrderList.Add(StitchList[i]);
                    }
                }
                else
                {
                    // A non-group object is appended as it is, with no type check.
                    _StitchOrderList.Add(newStitch);
                }
            }
            catch { }
        }

        public void ReSetStitchesOrder()
        {
            List<shapeStitch> StitchList;
            // The list from `GetStitchShapeList(false)` supplies the IDs in the order they should
            // take.
            StitchList = GetStitchShapeList(false);

            SetStitchesOrder(StitchList);
        }

        /// <summary>
        /// Rebuilds `_StitchOrderList` in the order of the given list's IDs. Each ID is looked up
        /// in the stitch layer, so the entries are the layer's own instances. IDs that match
        /// nothing are dropped.
        /// </summary>
        public void SetStitchesOrder(List<shapeStitch> StitchList)
        {
            _StitchOrderList.Clear();
            for (int i = 0; i < StitchList.Count; i++)
            {
                int ID = StitchList[i].ID;
                for (int j = 0; j < _StitchLayerList.Count; j++)
                {
                    GraphicShape stitchObj = _StitchLayerList[j];
                    // A group is searched for the ID. If it is not inside this group, the scan
                    // moves to the next layer entry. If it is found, the member is added and the
                    // scan stops.
                    if (stitchObj.GetType().Name == "shapeGroup")
                    {
                       GraphicShape findObj = ((shapeGroup)stitchObj).GetObjectInGroup(ID);
                        if (findObj == null)
                            continue;
                        else
                            _StitchOrderList.Add(findObj);
                        break;
                    }
                    else
                    {
                        if (stitchObj.ID == ID)
                        {
                            _StitchOrderList.Add(stitchObj);
                            break;
                        }
                    }
                }
            }

            // Marks the document as modified so the new order counts as a change.
            DataIsChanged = true;
        }

        /// <summary>
        /// 建立成型繡縫順序
        /// </summary>
        void CreateStitchesOrder(List<int> OrderIDList)
        {
            List<int> FindedList = new List<int>();
            for (int i = 0; i < OrderIDList.Count; i++)
            {
                for (int j = 0; j < _StitchLayerList.Count; j++)
                {
                    GraphicShape graObj = _StitchLayerList[j];
                    if (graObj.GetType().Name == "shapeGroup")
                    {
                        GraphicShape findedObj = ((shapeGroup)graObj).GetObjectInGroup(OrderIDList[i]);
                        if (findedObj == null)
                            continue;
                        _StitchOrderList.Add(findedObj);
                        // `FindedList` records the stitch-layer index of the matched entry. For a
                        // group, this marks the whole group as handled.
                        FindedList.Add(j);
                        break;
                    }
                    else
                    {
                        if (graObj.ID == OrderIDList[i])
                        {
                            _StitchOrderList.Add(graObj);
                            FindedList.Add(j);
                            break;
                        }
                    }
                }
            }

            // Unmatched layer entries are appended in layer order, with groups expanded to all of
            // their stitch objects. For example, with a layer [G(5,6), S7] and `OrderIDList` [6],
            // the first pass gives [6] and marks G. The second pass then appends S7, so member 5
            // is not added.
            for (int j = 0; j < _StitchLayerList.Count; j++)
            {
                bool bFinded = false;
                for (int i = 0; i < FindedList.Count; i++)
                {
                    if (j == FindedList[i])
                    {
                        bFinded = true;
                        break;
                    }
                }
                if (bFinded == false)
                {
                    GraphicShape graObj = _StitchLayerList[j];
                    if (graObj.GetType().Name == "shapeGroup")
                    {
                        List<shapeStitch> list = new List<shapeStitch>();
                        ((shapeGroup)graObj).GetStitchObjectList(list);
                        for (int i = 0; i < list.Count; i++)
                        {
                            _StitchOrderList.Add(list[i]);
                        }
                    }
                    else
                    {
                        _StitchOrderList.Add(graObj);
                    }
                }
            }
        }

        /// <summary>
        /// 設定被選取的成型繡路徑，粗細線分色預覽，與選取的邊界
        /// </summary>
        internal void SetOrderSelectedStitches(List<int> StitchIDList)
        {
            // Every stitch in the order list is first reset to `bLargeNeedle` false. Those whose
            // ID appears in `StitchIDList` are then set back to true and collected. The `foreach`
            // casts each entry to `shapeStitch`, and any exception is swallowed by the catch,
            // leaving the flags partly updated.
            try
            {
                List<shapeStitch> SelectedList = new List<shapeStitch>();
                foreach (shapeStitch ssObj in _StitchOrderList)
                {
                    ssObj.bLargeNeedle = false;
                    foreach (int id in StitchIDList)
                    {
                        if (ssObj.ID == id)
                        {
                            ssObj.bLargeNeedle = true;
                            SelectedList.Add(ssObj);
                        }
                    }
                }

                // `_stitchesBound` becomes the union of the selected stitches' `PathBound`s. For
                // example, (0,0,10,10) and (5,-2,10,4) give L=0, T=-2, R=15, B=10, which is the
                // rectangle (0,-2,15,12).
                if (SelectedList.Count > 0)
                {
                    RectangleF rect = SelectedList[0].PathBound;
                    float L = rect.X;
                    float T = rect.Y;
                    float R = rect.X + rect.Width;
                    float B = rect.Y + rect.Height;
                    for (int i = 1; i < SelectedList.Count; i++)
                    {
                        rect = SelectedList[i].PathBound;
                        if (L > rect.X)
                            L = rect.X;
                        if (R < rect.X + rect.Width)
                            R = rect.X + rect.Width;
                        if (T > rect.Y)
                            T = rect.Y;
                        if (B < rect.Y + rect.Height)
                            B = rect.Y + rect.Height;
                    }
                    _stitchesBound = new RectangleF(L, T, R - L, B - T);
                    _bShowStitchesBound = true;
                }
                else
                {
                    // When no ID matched, the bound is hidden but `_stitchesBound` keeps its old
                    // value.
                    _bShowStitchesBound = false;
                }
            }
            catch { }
        }

        /// <summary>
        /// Rotates every selected object in both layers under one new undo ID. Returns true if at
        /// least one object was selected.
        /// </summary>
        public bool SetRotation(int rotation)
        {
            int cnt = 0;
            int UndoID = _UndoBuffer.GetNewUndoID();
            foreach (GraphicShape objpls in _DesignLayerList)
            {
                if (objpls.Selected)
                {
                    // A group is cloned into `UndoObj` before rotating, and its members' stored
                    // group rotation and center are refreshed by `SetGroupData`. It is then
                    // recorded as a whole-object update. Other shapes record only their old and
                    // new rotation.
                    if (objpls.GetType().Name == "shapeGroup")
                    {
                        objpls.UndoObj = objpls.Clone();
                        objpls.SetRotationData(rotation);
                        SetGroupData(objpls.ID, (shapeGroup)objpls, objpls.Rotation, objpls.Center);
                        AddToUndoBuffer(objpls, OPType.Update, UndoID, -1, -1);
                    }
                    else
                    {
                        int OldRotation = objpls.Rotation;
                        objpls.SetRotationData(rotation);
                        AddToUndoBuffer_Rotate(objpls, UndoID, OldRotation, objpls.Rotation);
                    }
                    cnt++;
                }
            }

            foreach (GraphicShape stitchObj in _StitchLayerList)
            {
                if (stitchObj.Selected)
                {
                    if (stitchObj.GetType().Name == "shapeGroup")
                    {
                        stitchObj.UndoObj = stitchObj.Clone();
                        stitchObj.SetRotationData(rotation);
                        SetGroupData(stitchObj.ID, (shapeGroup)stitchObj, stitchObj.Rotation, stitchObj.Center);
                        AddToUndoBuffer(stitchObj, OPType.Update, UndoID, -1, -1);
                    }
                    else
                    {
                        int OldRotation = stitchObj.Rotation;
                        stitchObj.SetRotationData(rotation);
                        AddToUndoBuffer_Rotate(stitchObj, UndoID, OldRotation, stitchObj.Rotation);
                    }
                    cnt++;
                }
            }

            if (cnt > 0)
                return true;

            return false;
        }

        /// <summary>
        /// Same as `SetRotation(int)`, but uses the caller's undo ID. This lets the rotation undo
        /// together with other changes recorded under that ID.
        /// </summary>
        public bool SetRotation(int NewUndoID, int rotation)
        {
            int cnt = 0;
      
            foreach (GraphicShape objpls in _DesignLayerList)
            {
                if (objpls.Selected)
                {
                    if (objpls.GetType().Name == "shapeGroup")
                    {
                        objpls.UndoObj = objpls.Clone();
                        objpls.SetRotationData(rotation);
                        SetGroupData(objpls.ID, (shapeGroup)objpls, objpls.Rotation, objpls.Center);
                        AddToUndoBuffer(objpls, OPType.Update, NewUndoID, -1, -1);
                    }
                    else
                    {
                        int OldRotation = objpls.Rotation;
                        objpls.SetRotationData(rotation);
                        AddToUndoBuffer_Rotate(objpls, NewUndoID, OldRotation, objpls.Rotation);
                    }
                    cnt++;
                }
            }

            foreach (GraphicShape objpls in _StitchLayerList)
            {
                if (objpls.Selected)
                {
                    if (objpls.GetType().Name == "shapeGroup")
                    {
                        objpls.UndoObj = objpls.Clone();
                        objpls.SetRotationData(rotation);
                        SetGroupData(objpls.ID, (shapeGroup)objpls, objpls.Rotation, objpls.Center);
                        AddToUndoBuffer(objpls, OPType.Update, NewUndoID, -1, -1);
                    }
                    else
                    {
                        int OldRotation = objpls.Rotation;
                        objpls.SetRotationData(rotation);
                        AddToUndoBuffer_Rotate(objpls, NewUndoID, OldRotation, objpls.Rotation);
                    }
                    cnt++;
                }
            }

            if (cnt > 0)
                return true;

            return false;
        }

        /// <summary>
        /// Changes the line color of selected design objects only, all under the caller's undo ID.
        /// </summary>
        public bool SetPenColor(int NewUndoID, Color penColor)
        {
            int cnt = 0;

            foreach (GraphicShape shapeObj in _DesignLayerList)
            {
                if (shapeObj.Selected)
                {
                    if (shapeObj.GetType().Name == "shapeGroup")
                    {
                        // Groups are snapshotted whole before the change, so undo restores them
                        // from `UndoObj`.
                        shapeObj.UndoObj = shapeObj.Clone();
                        shapeObj.PenColor = penColor;
                        shapeObj.ClearLSData();
                        AddToUndoBuffer(shapeObj, OPType.Update, NewUndoID, -1, -1);
                    }
                    else
                    {
                        // The old `LSPara` brand, name, number and pen color are read before
                        // `ClearLSData` runs. This way the undo record holds the values as they
                        // were before the change.
                        string OldBrand = shapeObj.LSPara.BrandName;
                        string OldColorName = shapeObj.LSPara.ColorName;
                        string OldColorNo = shapeObj.LSPara.ColorNo;
                        Color OldColor = shapeObj.PenColor;
                        shapeObj.PenColor = penColor;
                        shapeObj.ClearLSData();
                        AddToUndoBuffer_Color(shapeObj, OPType.PenColor, NewUndoID, shapeObj.PenColor, OldColor, OldBrand, OldColorName, OldColorNo, false, false);
                    }
                    cnt++;
                }
            }
            if (cnt > 0)
                return true;

            return false;
        }

        /// <summary>
        /// Works like `SetPenColor` but uses `BSPara` and `FillColor`. `bFilled` is applied through
        /// `FillObject` only to non-group objects.
        /// </summary>
        public bool SetFillColor(int NewUndoID, Color fillColor, bool bFilled)
        {
            int cnt = 0;

            foreach (GraphicShape shapeObj in _DesignLayerList)
            {
                if (shapeObj.Selected)
                {
                    if (shapeObj.GetType().Name == "shapeGroup")
                    {
                        shapeObj.UndoObj = shapeObj.Clone();
                        shapeObj.FillColor = fillColor;
                        shapeObj.ClearBSData();
                        AddToUndoBuffer(shapeObj, OPType.Update, NewUndoID, -1, -1);
                    }
                    else
                    {
                        string OldBrand = shapeObj.BSPara.BrandName;
                        string OldColorName = shapeObj.BSPara.ColorName;
                        string OldColorNo = shapeObj.BSPara.ColorNo;
                        Color OldColor = shapeObj.FillColor;
                        // The previous `Filled` state is saved so undo can restore whether the
                        // shape was filled, not only its color.
                        bool OldFilled = shapeObj.Filled;
                        shapeObj.FillColor = fillColor;
                        shapeObj.ClearBSData();
                        shapeObj.FillObject(bFilled);
                        AddToUndoBuffer_Color(shapeObj, OPType.FillColor, NewUndoID, shapeObj.FillColor, OldColor, OldBrand, OldColorName, OldColorNo, bFilled, OldFilled);
                    }
                    cnt++;
                }
            }
            if (cnt > 0)
                return true;

            return false;
        }

        /// <summary>
        /// Writes a group's rotation and center into each member's `GroupData` entry for that group
        /// ID. Only the first matching entry in each member is updated.
        /// </summary>
        private void SetGroupData(int groupID, shapeGroup groupObj, int Rotation, PointF Center)
        {
            for (int i = 0; i < groupObj.ObjectsList.Count; i++)
            {
                GraphicShape currObj = groupObj.ObjectsList[i];
                for (int j = 0; j < currObj.GroupData.Count; j++)
                {
                    if (currObj.GroupData[j].GroupID == groupID)
                    {
                        currObj.GroupData[j].Rotation = Rotation;
                        currObj.GroupData[j].Center.X = Center.X;
                        currObj.GroupData[j].Center.Y = Center.Y;
                        break;
                    }
                }

                // A nested group's members also carry an entry for the outer group, so the first
                // call pushes the outer values down into them. The second call refreshes their
                // entry for the nested group with its own current rotation and center. For
                // example, with G1 ⊃ G2 ⊃ S, rotating G1 updates S's G1 entry and then its G2
                // entry.
                if (currObj.GetType().Name == "shapeGroup")
                {
                    SetGroupData(groupID, (shapeGroup)currObj, Rotation, Center);
                    SetGroupData(currObj.ID, (shapeGroup)currObj, currObj.Rotation, currObj.Center);
                }
            }
        }

        /// <summary>
        /// 新點插入製圖物件的點陣列內
        /// </summary>
        public bool NewPoint(PointF Pt)
        {
            int UndoID = -1;
            UndoID = _UndoBuffer.GetNewUndoID();
            foreach (GraphicShape shapeObj in _DesignLayerList)
            {
                if (shapeObj.Selected == true)
                {
                    // Block types 0 and 4 are handled as Bezier and polyline blocks. Their start
                    // and end direction points, indices and rotations are captured before the edit
                    // so an undo record can restore them.
                    int BlockType = shapeObj.GetBlockType();
                    PointF beforeStartDirPt = new PointF(),
                    beforeEndDirPt = new PointF();
                    float start_rotate = 0,
                    end_rotate = 0;
                    int start_index = 0,
                        end_index = 0;
                    if (BlockType == 0)
                    {
                        ((shapeBezierBlock)shapeObj).GetDirectionStartEnd(out beforeStartDirPt, out beforeEndDirPt, out start_index, out end_index, out start_rotate, out end_rotate);
                    }
                    else if (BlockType == 4)
                    {
                        ((shapePolylineBlock)shapeObj).GetDirectionStartEnd(out beforeStartDirPt, out beforeEndDirPt, out start_index, out end_index, out start_rotate, out end_rotate);
                    }

                    string shapeType = shapeObj.GetType().Name;
                    string baseType = shapeObj.GetBaseTypeName();
                    // For Bezier-based shapes, the whole object is cloned and recorded before the
                    // insert, and recorded again after it, both under the same undo ID.
                    if (shapeType == "shapeBezier" || 
                        baseType == "shapeBezier")
                    {
                        shapeObj.UndoObj = shapeObj.Clone();
                        AddToUndoBuffer(shapeObj, OPType.Update, UndoID, -1, -1);
                    }
                    int NewPointIndex = -1;
                    List<clsStitchPoint> outPts = shapeObj.NewPoint(Pt, ref NewPointIndex);
                    // Point records are skipped for `shapeFontSelectedPath` and when no point was
                    // produced. The result is still returned from `outPts`.
                    if (outPts.Count > 0 &&
                        shapeType != "shapeFontSelectedPath")
                    {
                        if (shapeType == "shapeBezier" ||
                            baseType == "shapeBezier")
                        {
                            AddToUndoBuffer(shapeObj, OPType.Update, UndoID, -1, -1);     
                        }
                        else
                        {
                            AddToUndoBuffer_DeleteOrAddPoint(shapeObj, OPType.AddPt, UndoID, NewPointIndex, outPts);
                        }

                        // `shapeBlocks` also gets a matching point on its other side, with its own
                        // record. `outPts` is reassigned here, so the return value then reflects
                        // only that second insert.
                        if (shapeObj.GetType().Name == "shapeBlocks")
                        {
                            shapeBlocks newShapeBlocks = (shapeBlocks)shapeObj;
                            outPts.Clear();
                            outPts = newShapeBlocks.NewPointInOtherSide(ref NewPointIndex);
                            if (outPts.Count > 0)
                                AddToUndoBuffer_DeleteOrAddPoint(shapeObj, OPType.AddPt, UndoID, NewPointIndex, outPts);
                        }
                        // The direction values are read again after the insert. Both the before
                        // and after sets are stored, so undo can reverse any change the new point
                        // made.
                        if (BlockType == 0 ||
                            BlockType == 4)
                        {
                            PointF afterStartDirPt = new PointF(),
                            afterEndDirPt = new PointF();
                            float new_start_rotate = 0,
                            new_end_rotate = 0;
                            int new_start_index = 0,
                                new_end_index = 0;
                            if (BlockType == 0)
                            {
                                ((shapeBezierBlock)shapeObj).GetDirectionStartEnd(out afterStartDirPt, out afterEndDirPt, out new_start_index, out new_end_index, out new_start_rotate, out new_end_rotate);
                            }
                            else if (BlockType == 4)
                            {
                                ((shapePolylineBlock)shapeObj).GetDirectionStartEnd(out afterStartDirPt, out afterEndDirPt, out new_start_index, out new_end_index, out new_start_rotate, out new_end_rotate);
                            }

                            AddToUndoBuffer_BlockDirection(shapeObj, UndoID, beforeStartDirPt, afterStartDirPt, start_index, new_start_index, start_rotate, new_start_rotate,
                                beforeEndDirPt, afterEndDirPt, end_index, new_end_index, end_rotate, new_end_rotate);
                        }
                    }

                    return (outPts.Count > 0);
                }
            }

            //2021/10 座標紀錄
            foreach (GraphicShape shapeObj in _StitchLayerList)
            {
                if (shapeObj.Selected == true)
                {
                    int NewPointIndex = -1;
                    List<clsStitchPoint> outPts = shapeObj.NewPoint(Pt, ref NewPointIndex);
                    // For a `shapeStitch`, `CanMark` is turned off and recorded whether or not the
                    // point was actually added.
                    if (shapeObj.GetType().Name == "shapeStitch")
                    {
                        shapeStitch ssObj = (shapeStitch)shapeObj;
                        if (ssObj.CanMark)
                        {
                            ssObj.CanMark = false;
                            AddToUndoBuffer_Boolean(ssObj, OPType.CanMark, UndoID, ssObj.CanMark);
                        }
                    }

                    if (outPts.Count > 0)
                    {
                        AddToUndoBuffer_DeleteOrAddPoint(shapeObj, OPType.AddPt, UndoID, NewPointIndex, outPts);
                    }

                    return (outPts.Count > 0);
                }
            }

            return false;
        }

        /// <summary>
        /// 刪除線、色或市塊的端點，若連接兩線者，則會將線合而為一
        /// </summary>
        public bool DeletePoint(int PointIndex)
        {
            if (PointIndex < 0)
                return false;

            int UndoID = -1;
            UndoID = _UndoBuffer.GetNewUndoID();
            foreach (GraphicShape obj in _DesignLayerList)
            {
                if (obj.Selected == true)
                {
                    string shapeType = obj.GetType().Name;
                    if (shapeType == "shapeBlocks")
                    {
                        bool bChanged = false;
                        // For `shapeBlocks`, the object supplies the list of indices to delete.
                        // Each deletion is recorded under the shared undo ID, and the result is
                        // true if any of them removed something.
                        List<int> NewPointIndexList = ((shapeBlocks)obj).DeletePointList(PointIndex);
                        if (NewPointIndexList.Count > 0)
                        {
                            for (int i = 0; i < NewPointIndexList.Count; i++)
                            {
                                int newIndex = NewPointIndexList[i];
                                List<clsStitchPoint> outPts;
                                outPts = obj.DeletePoint(ref newIndex);
                                if (outPts.Count > 0)
                                {
                                    AddToUndoBuffer_DeleteOrAddPoint(obj, OPType.DeletePt, UndoID, newIndex, outPts);
                                    bChanged = true;
                                }
                            }
                        }
                        return bChanged;
                    }

                    int BlockType = obj.GetBlockType();
                    PointF beforeStartDirPt = new PointF(),
                    beforeEndDirPt = new PointF();
                    float start_rotate = 0,
                    end_rotate = 0;
                    int start_index = 0,
                        end_index = 0;
                    if (BlockType == 0)
                    {
                        ((shapeBezierBlock)obj).GetDirectionStartEnd(out beforeStartDirPt, out beforeEndDirPt, out start_index, out end_index, out start_rotate, out end_rotate);
                    }
                    else if (BlockType == 4)
                    {
                        ((shapePolylineBlock)obj).GetDirectionStartEnd(out beforeStartDirPt, out beforeEndDirPt, out start_index, out end_index, out start_rotate, out end_rotate);
                    }

                    // `DeletePoint` takes the index by reference. Whatever value the callee leaves
                    // in it is the one stored in the undo record.
                    List<clsStitchPoint> Outpt = obj.DeletePoint(ref PointIndex);
                    if (Outpt.Count > 0 
                       && shapeType != "shapeFontSelectedPath")
                    {
                        AddToUndoBuffer_DeleteOrAddPoint(obj, OPType.DeletePt, UndoID, PointIndex, Outpt);
                    }
                    // For block types 0 and 4, the direction values are recorded before and after
                    // the deletion, even when no point was removed.
                    if (BlockType == 0 ||
                        BlockType == 4)
                    {
                        PointF afterStartDirPt = new PointF(),
                        afterEndDirPt = new PointF();
                        float new_start_rotate = 0,
                        new_end_rotate = 0;
                        int new_start_index = 0,
                            new_end_index = 0;
                        if (BlockType == 0)
                        {
                            ((shapeBezierBlock)obj).GetDirectionStartEnd(out afterStartDirPt, out afterEndDirPt, out new_start_index, out new_end_index, out new_start_rotate, out new_end_rotate);
                        }
                        else if (BlockType == 4)
                        {
                            ((shapePolylineBlock)obj).GetDirectionStartEnd(out afterStartDirPt, out afterEndDirPt, out new_start_index, out new_end_index, out new_start_rotate, out new_end_rotate);
                        }

                        AddToUndoBuffer_BlockDirection(obj, UndoID, beforeStartDirPt, afterStartDirPt, start_index, new_start_index, start_rotate, new_start_rotate,
                            beforeEndDirPt, afterEndDirPt, end_index, new_end_index, end_rotate, new_end_rotate);
                    }
                    return (Outpt.Count > 0);
                }
            }

            //2021/4 增加成型繡縫編輯點刪除
            foreach (GraphicShape stitchObj in _StitchLayerList)
            {
                // This point is reached only if no design object is selected. For a stitch object,
                // `PointIndex` is ignored and its current edit points are deleted through
                // `DeletePointList`, which takes its own undo ID.
                if (stitchObj.Selected == true)
                {
                    List<int> editIndexList = new List<int>();
                    stitchObj.GetEditPoints(editIndexList);
                    return DeletePointList(editIndexList);
                }
            }

            return false;
        }

        /// <summary>
        /// Deletes the listed indices from the first selected object, all under one undo ID. An
        /// empty list returns false.
        /// </summary>
        public bool DeletePointList(List<int> IndexList)
        {
            if (IndexList.Count == 0)
                return false;

            int UndoID = -1;
            UndoID = _UndoBuffer.GetNewUndoID();
            foreach (GraphicShape objpls in _DesignLayerList)
            {
                if (objpls.Selected == true)
                {
                    // If the first two indices are ascending, the list is reversed so deletion
                    // runs from the highest index down. This keeps the lower indices valid:
                    // [2,5,7] becomes [7,5,2]. Only the first pair is checked, so the list must
                    // already be sorted, and the caller's list is reversed in place.
                    if (IndexList.Count > 1 && IndexList[0] < IndexList[1])
                    {
                        IndexList.Reverse();
                    }
                    bool bChanged = false;
                    for (int i = 0; i < IndexList.Count; i++)
                    {
                        int newIndex = IndexList[i];
                        List<clsStitchPoint> Outpt = objpls.DeletePoint(ref newIndex);
                        if (Outpt.Count > 0)
                        {
                            AddToUndoBuffer_DeleteOrAddPoint(objpls, OPType.DeletePt, UndoID, newIndex, Outpt);
                            bChanged = true;
                        }
                    }
                    return bChanged;
                }
            }

            //2021/4 增加成型繡縫編輯點刪除
            foreach (GraphicShape stitchObj in _StitchLayerList)
            {
                if (stitchObj.Selected == true)
                {
                    if (IndexList.Count > 1 && IndexList[0] < IndexList[1])
                    {
                        IndexList.Reverse();
                    }
                    bool bChanged = false;
                    for (int i = 0; i < IndexList.Count; i++)
                    {
                        int newIndex = IndexList[i];
                        List<clsStitchPoint> Outpt = stitchObj.DeletePoint(ref newIndex);
                        if (Outpt.Count > 0)
                        {
                            AddToUndoBuffer_DeleteOrAddPoint(stitchObj, OPType.DeletePt, UndoID, newIndex, Outpt);
                            bChanged = true;
                        }
                    }
                    return bChanged;
                }
            }

            return false;
        }



        /// <summary>
        /// 多點刪除
        /// </summary>
        internal void DeleteMultiPoints(List<PointF> SelectedRegion)
        {
            try
            {
                for (int i = _DesignLayerList.Count - 1; i >= 0; i--)
                {
                    GraphicShape objpls = _DesignLayerList[i];
                    if (objpls.Selected)
                    {
                        List<int> IndexList = new List<int>();
                        objpls.CheckPointsInArea(SelectedRegion, IndexList);
                        if (IndexList.Count > 0)
                        {
                            int UndoID = _UndoBuffer.GetNewUndoID();
                            // The same descending-order rule as in `DeletePointList` keeps the
                            // remaining indices correct while points are removed.
                            if (IndexList.Count > 1 && IndexList[0] < IndexList[1])
                            {
                                IndexList.Reverse();
                            }
                            for (int j = 0; j < IndexList.Count; j++)
                            {
                                int newIndex = IndexList[j];
                                List<clsStitchPoint> Outpt = objpls.DeletePoint(ref newIndex);
                                if (Outpt.Count > 0)
                                {
                                    AddToUndoBuffer_DeleteOrAddPoint(objpls, OPType.DeletePt, UndoID, newIndex, Outpt);
                                }
                            }
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// 曲線直線化
        /// </summary>
        public bool StraightBezier()
        {
            GraphicShape testObj = null;
            foreach (GraphicShape obj in _DesignLayerList)
            {
                if (obj.Selected && obj.CanEdit && obj.EditMode == 2)
                {
                    int pointCount = obj.GetPointCount();
                    // Only a selected index that is a multiple of 3 can start a segment. On an
                    // open path the last point starts none; for example, with 7 points, index 6 is
                    // rejected and index 3 is accepted. The loop stops at the first object with
                    // such an index even if that check fails, leaving `testObj` null.
                    if ((obj.SelPointIdx % 3) == 0)
                    {
                        if (((obj.ClosePath == false) && (obj.SelPointIdx < (pointCount - 1))) || obj.ClosePath == true)
                        {
                            testObj = obj;
                        }
                        break;
                    }

                }
            }
            // The `>= 0` check excludes negative indices such as -3, which also pass the modulo
            // test.
            if (testObj != null && testObj.SelPointIdx >= 0)
            {
                List<int> IndexList = new List<int>();
                List<clsStitchPoint> NewStitchPoint = new List<clsStitchPoint>();
                List<clsStitchPoint> OldStitchPoint = new List<clsStitchPoint>();
                // Rotation and center are captured before the edit so the undo record can restore
                // them together with the changed points.
                int OldRotation = testObj.Rotation;
                PointF OldCenter = new PointF(testObj.Center.X, testObj.Center.Y);
                if (testObj.StraightBezier(testObj.SelPointIdx, ref IndexList, ref NewStitchPoint, ref OldStitchPoint))
                {
                    // An undo ID is taken only when the straightening succeeded.
                    int UndoID = GetNewUndoID();
                    AddToUndoBuffer_EditPoint(testObj, UndoID, IndexList, NewStitchPoint, OldStitchPoint,
                        OldRotation, OldCenter);
                    return true;
                }
            }
            return false;
        }

        public void ShowAll()
        {
            foreach (GraphicShape objpls in _DesignLayerList)
            {
                objpls.Visible = true;
            }

            foreach (GraphicShape objpls in _StitchLayerList)
            {
                objpls.Visible = true;
            }
        }

        /// <summary>
        /// Objects that are not selected are hidden, so only the current selection stays on screen.
        /// </summary>
        public void ShowSelected()
        {
            foreach (GraphicShape objpls in _DesignLayerList)
            {
                if (objpls.Selected) { objpls.Visible = true; }
                else { objpls.Visible = false; }
            }

            foreach (GraphicShape objpls in _StitchLayerList)
            {
                if (objpls.Selected) { objpls.Visible = true; }
                else { objpls.Visible = false; }
            }
        }
        /// <summary>
        /// Hides every design object and shows every stitch object.
        /// </summary>
        public void ShowStitchOnly()
        {
            foreach (GraphicShape objpls in _DesignLayerList)
            {
                objpls.Visible = false;
            }
            foreach (GraphicShape objpls in _StitchLayerList)
            {
                objpls.Visible = true;
            }
        }

        public void SetStitchVisible(bool bVisible)
        {
            foreach (GraphicShape objpls in _StitchLayerList)
            {
                objpls.Visible = bVisible;
            }
        }

        public void SetShapeVisible(bool bVisible)
        {
            foreach (GraphicShape objpls in _DesignLayerList)
            {
                objpls.Visible = bVisible;
            }
        }

        /// <summary>
        /// Groups pass the flag to their stitches. Any other stitch-layer entry is cast directly to
        /// `shapeStitch`, so the stitch layer must hold only groups and `shapeStitch` objects.
        /// </summary>
        public void SetStitchNeedleVisible(bool bShowNeedle)
        {
            foreach (GraphicShape objpls in _StitchLayerList)
            {
                if (objpls.GetType().Name == "shapeGroup")
                    ((shapeGroup)objpls).SetStitchNeedleVisible(bShowNeedle);
                else
                    ((shapeStitch)objpls).bDrawNeedle = bShowNeedle;
            }
        }

        /// <summary>
        /// Only `shapeImage` objects in the design layer are affected.
        /// </summary>
        public void SetImageVisible(bool bVisible)
        {
            foreach (GraphicShape objpls in _DesignLayerList)
            {
                if (objpls.GetType().Name == "shapeImage")
                    objpls.Visible = bVisible;
            }
        }

        /// <summary>
        /// Passes the flag to every design object, whether selected or not. Stitch objects are not
        /// affected.
        /// </summary>
        internal void SetIndexVisible(bool bVisible)
        {
            foreach (GraphicShape objpls in _DesignLayerList)
            {
                objpls.SetIndexVisible(bVisible);
            }
        }

        /// <summary>
        /// Like `SetIndexVisible`, this reaches every design object and none of the stitch layer.
        /// </summary>
        internal void SetDataVisible(bool bVisible)
        {
            foreach (GraphicShape objpls in _DesignLayerList)
            {
                objpls.SetDataVisible(bVisible);
            }
        }
    }
}
