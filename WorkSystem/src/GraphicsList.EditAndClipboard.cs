/*
 * Applies editing, grouping, clipboard and delete operations to the shapes held in two lists,
 * _DesignLayerList and _StitchLayerList. Most operations that change shapes ask _UndoBuffer for
 * one undo ID and record every affected shape under it through the AddToUndoBuffer variants, so a
 * single user action is undone as one step. The Preset methods only pass pending values to
 * selected unlocked shapes, and ResizeObject and RotateObject later commit them through
 * NewSizeData and NewRotationData. When the stitch layer gains, loses or rotates shapes,
 * ReSetStitchesOrder or AddStitchToOrderList is called so the stitch order follows. Cut and Copy
 * fill _CopyList with clones and reset _pasteCount, which Paste and CopyRepeatedly increment.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using CommonLib;
using PicStitch;

#endregion

namespace  WorkSystem
{
    public partial class GraphicsList
    {
        /// <summary>
        /// Sets the pen width on every shape in both layers, ignoring selection and the Locked
        /// flag, and records nothing in the undo buffer.
        /// </summary>
        public void SetPenWidth(int penWidth)
        {
            foreach(GraphicShape shapeObj in _DesignLayerList)
            {
                shapeObj.PenWidth = penWidth;
            }
            foreach(GraphicShape shapeObj in _StitchLayerList)
            {
                shapeObj.PenWidth = penWidth;
            }
        }
        /// <summary>
        /// Only design-layer shapes are told to change needle visibility; shapes in the stitch
        /// layer are not touched, and no undo entry is made.
        /// </summary>
        internal void SetNeedleVisible(bool bVisible)
        {
            foreach(GraphicShape shapeObj in _DesignLayerList)
            {
                shapeObj.SetNeedleVisible(bVisible);
            }
        }
        /// <summary>
        /// Like SetNeedleVisible, this reaches only the design layer and records no undo entry.
        /// </summary>
        internal void SetOverlapVisible(bool bVisible)
        {
            foreach(GraphicShape shapeObj in _DesignLayerList)
            {
                shapeObj.SetOverlapVisible(bVisible);
            }
        }
        /// <summary>
        /// Hands the pending offset to each shape that is both selected and not locked, in both
        /// layers. No undo entry is written here; the undo record for a move is made by MoveObject.
        /// </summary>
        public void PresetMoveData(float dx, float dy)
        {
            foreach(GraphicShape shapeObj in _DesignLayerList)
            {
                if(shapeObj.Selected && shapeObj.Locked == false)
                {
                    shapeObj.PresetMoveData(dx, dy);
                }
            }
            foreach(GraphicShape shapeObj in _StitchLayerList)
            {
                if(shapeObj.Selected && shapeObj.Locked == false)
                {
                    shapeObj.PresetMoveData(dx, dy);
                }
            }
        }
        /// <summary>
        /// Passes the pending rotation to selected, unlocked shapes in both layers without
        /// recording undo; RotateObject later calls NewRotationData on the same set of shapes and
        /// records the old and new values.
        /// </summary>
        public void PresetRotateData(int Rotation)
        {
            foreach(GraphicShape shapeObj in _DesignLayerList)
            {
                if(shapeObj.Selected && shapeObj.Locked == false)
                {
                    shapeObj.PresetRotateData(Rotation);
                }
            }
            foreach(GraphicShape shapeObj in _StitchLayerList)
            {
                if(shapeObj.Selected && shapeObj.Locked == false)
                {
                    shapeObj.PresetRotateData(Rotation);
                }
            }
        }
        /// <summary>
        /// Scale factors and the index of the dragged handle are forwarded unchanged to each
        /// selected, unlocked shape; ResizeObject later commits them with NewSizeData and records
        /// the undo entry.
        /// </summary>
        public void PresetResizeRectangle(float ScaleX, float ScaleY, int ResizedHandle)
        {
            foreach(GraphicShape shapeObj in _DesignLayerList)
            {
                if(shapeObj.Selected && shapeObj.Locked == false)
                {
                    shapeObj.PresetResizeRectangle(ScaleX, ScaleY, ResizedHandle);
                }
            }
            foreach(GraphicShape shapeObj in _StitchLayerList)
            {
                if(shapeObj.Selected && shapeObj.Locked == false)
                {
                    shapeObj.PresetResizeRectangle(ScaleX, ScaleY, ResizedHandle);
                }
            }
        }
        /// <summary>
        /// Moves every selected, unlocked shape in both layers by the same offset and records each
        /// move under one shared undo ID. For example, moving three selected shapes by (5, -2)
        /// writes three move entries with the same ID, so a single undo reverts all three.
        /// </summary>
        public void MoveObject(float dx, float dy)
        {
            int NewUndoID = _UndoBuffer.GetNewUndoID();

            foreach(GraphicShape shapeObj in _DesignLayerList)
            {
                if(shapeObj.Selected && shapeObj.Locked == false)
                {
                    shapeObj.Move(dx, dy);
                    AddToUndoBuffer_Move(shapeObj, NewUndoID, dx, dy);
                }
            }
            foreach(GraphicShape shapeObj in _StitchLayerList)
            {
                if(shapeObj.Selected && shapeObj.Locked == false)
                {
                    shapeObj.Move(dx, dy);
                    AddToUndoBuffer_Move(shapeObj, NewUndoID, dx, dy);
                }
            }
        }
        /// <summary>
        /// Commits the pending resize on selected, unlocked shapes that report CanResize. A full
        /// clone is kept as the pre-change snapshot for each shape, and Bezier and polyline blocks
        /// also get their direction start and end recorded before and after the change.
        /// </summary>
        public void ResizeObject()
        {
            int NewUndoID = _UndoBuffer.GetNewUndoID();

            // The wait cursor is shown while shapes are rebuilt and is set back to the default
            // after both loops finish.
            Cursor.Current = Cursors.WaitCursor;

            foreach(GraphicShape shapeObj in _DesignLayerList)
            {
                if(shapeObj.Selected && shapeObj.CanResize && shapeObj.Locked == false)
                {
                    // Block type 0 is handled as shapeBezierBlock and type 4 as
                    // shapePolylineBlock; the cast only happens for those two values, so other
                    // block types never reach GetDirectionStartEnd.
                    int blockType = shapeObj.GetBlockType();

                    PointF ptStartCenter = new PointF();
                    PointF ptEndCenter = new PointF();
                    // These zero defaults are only read when the block type is 0 or 4, where
                    // GetDirectionStartEnd overwrites them before they are used.
                    int nStartID = 0, nEndID = 0;
                    float fStartAngle = 0, fEndAngle = 0;
                    if(blockType == 0)
                    {
                        ((shapeBezierBlock)shapeObj).GetDirectionStartEnd(out ptStartCenter, out ptEndCenter, out nStartID, out nEndID, out fStartAngle, out fEndAngle);
                    }
                    else if(blockType == 4)
                    {
                        ((shapePolylineBlock)shapeObj).GetDirectionStartEnd(out ptStartCenter, out ptEndCenter, out nStartID, out nEndID, out fStartAngle, out fEndAngle);
                    }

                    // UndoObj must be set before NewSizeData runs: AddToUndoBuffer clones UndoObj
                    // as the old state and clones the shape as the new state, and then disposes
                    // UndoObj.
                    shapeObj.UndoObj = shapeObj.Clone();
                    shapeObj.NewSizeData();
                    // Order indices of -1 mark an in-place update with no change of position in
                    // the list.
                    AddToUndoBuffer(shapeObj, OPType.Update, NewUndoID, -1, -1);

                    // The direction data is read a second time after the resize, and both the old
                    // and the new values are stored under the same undo ID as the update entry, so
                    // undo can restore the start and end markers together with the shape.
                    if(blockType == 0 || blockType == 4)
                    {
                        PointF ptNewStart = new PointF();
                        PointF ptNewEnd = new PointF();
                        int nNewStart = 0, nNewEnd = 0;
                        float fNewStart = 0, fNewEnd = 0;
                        if(blockType == 0)
                        {
                            ((shapeBezierBlock)shapeObj).GetDirectionStartEnd(out ptNewStart, out ptNewEnd, out nNewStart, out nNewEnd, out fNewStart, out fNewEnd);
                        }
                        else if(blockType == 4)
                        {
                            ((shapePolylineBlock)shapeObj).GetDirectionStartEnd(out ptNewStart, out ptNewEnd, out nNewStart, out nNewEnd, out fNewStart, out fNewEnd);
                        }
                        AddToUndoBuffer_BlockDirection(shapeObj, NewUndoID,
                            ptStartCenter, ptNewStart, nStartID, nNewStart, fStartAngle, fNewStart,
                            ptEndCenter, ptNewEnd, nEndID, nNewEnd, fEndAngle, fNewEnd);
                    }
                }
            }
            // Stitch-layer shapes get only the snapshot update entry; no direction data is
            // captured for them.
            foreach(GraphicShape shapeObj in _StitchLayerList)
            {
                if(shapeObj.Selected && shapeObj.CanResize && shapeObj.Locked == false)
                {
                    shapeObj.UndoObj = shapeObj.Clone();
                    shapeObj.NewSizeData();
                    AddToUndoBuffer(shapeObj, OPType.Update, NewUndoID, -1, -1);
                }
            }

            Cursor.Current = Cursors.Default;
        }
        /// <summary>
        /// Commits pending rotation for selected, unlocked shapes in both layers. Groups are stored
        /// as full before and after snapshots and their new rotation and center are passed to
        /// SetGroupData. Other shapes record only their old and new rotation values.
        /// </summary>
        public void RotateObject()
        {
            int NewUndoID = _UndoBuffer.GetNewUndoID();
            bool bExistStitch;

            foreach(GraphicShape shapeObj in _DesignLayerList)
            {
                if(shapeObj.Selected && shapeObj.Locked == false)
                {
                    // The type test compares the runtime class name exactly, so only objects whose
                    // runtime class is named shapeGroup take the snapshot path; any other class
                    // takes the rotation-only path.
                    if(shapeObj.GetType().Name == "shapeGroup")
                    {
                        shapeObj.UndoObj = shapeObj.Clone();
                        shapeObj.NewRotationData();
                        // The group's rotation and center are read after NewRotationData, so
                        // SetGroupData receives the committed values.
                        SetGroupData(shapeObj.ID, (shapeGroup)shapeObj, shapeObj.Rotation, shapeObj.Center);
                        AddToUndoBuffer(shapeObj, OPType.Update, NewUndoID, -1, -1);
                    }
                    else
                    {
                        // The rotation is read before NewRotationData overwrites it; otherwise the
                        // undo entry would hold the same value twice.
                        int oldRotation = shapeObj.Rotation;
                        shapeObj.NewRotationData();
                        AddToUndoBuffer_Rotate(shapeObj, NewUndoID, oldRotation, shapeObj.Rotation);
                    }
                }
            }

            // Set when at least one stitch-layer shape was rotated, so the stitch order is rebuilt
            // once after the loop instead of once per shape.
            bExistStitch = false;
            foreach(GraphicShape shapeObj in _StitchLayerList)
            {
                if(shapeObj.Selected && shapeObj.Locked == false)
                {
                    if(shapeObj.GetType().Name == "shapeGroup")
                    {
                        shapeObj.UndoObj = shapeObj.Clone();
                        shapeObj.NewRotationData();
                        SetGroupData(shapeObj.ID, (shapeGroup)shapeObj, shapeObj.Rotation, shapeObj.Center);
                        AddToUndoBuffer(shapeObj, OPType.Update, NewUndoID, -1, -1);
                    }
                    else
                    {
                        int oldRotation = shapeObj.Rotation;
                        shapeObj.NewRotationData();
                        AddToUndoBuffer_Rotate(shapeObj, NewUndoID, oldRotation, shapeObj.Rotation);
                    }
                    bExistStitch = true;
                }
            }
            if(bExistStitch)
            {
                ReSetStitchesOrder();
            }
        }
        /// <summary>
        /// Commits a point edit on one shape. GetEditPoints fills the old indices, points and
        /// control points; if it returns false nothing is changed or recorded, although an undo ID
        /// has already been requested. Rotation, center and, for block types 0 and 4, direction
        /// data are captured before NewEditPoint so they can be stored with the new values.
        /// </summary>
        public void EditObject(GraphicShape shapeObj)
        {
            int NewUndoID = _UndoBuffer.GetNewUndoID();

            List<int> OldIndex = new List<int>();
            List<clsStitchPoint> OldPoints = new List<clsStitchPoint>();
            List<clsStitchPoint> OldControlPoints = new List<clsStitchPoint>();
            if(shapeObj.GetEditPoints(OldIndex, OldPoints, OldControlPoints))
            {
                int blockType = shapeObj.GetBlockType();

                int oldRotation = shapeObj.Rotation;
                // The center is copied into a new PointF before the edit, so the undo entry keeps
                // the position the shape had before NewEditPoint ran.
                PointF oldCenter = new PointF(shapeObj.Center.X, shapeObj.Center.Y);

                PointF ptStartCenter = new PointF();
                PointF ptEndCenter = new PointF();
                int nStartID = 0, nEndID = 0;
                float fStartAngle = 0, fEndAngle = 0;
                if(blockType == 0)
                {
                    ((shapeBezierBlock)shapeObj).GetDirectionStartEnd(out ptStartCenter, out ptEndCenter, out nStartID, out nEndID, out fStartAngle, out fEndAngle);
                }
                else if(blockType == 4)
                {
                    ((shapePolylineBlock)shapeObj).GetDirectionStartEnd(out ptStartCenter, out ptEndCenter, out nStartID, out nEndID, out fStartAngle, out fEndAngle);
                }

                // The edit is applied for every shape that passed GetEditPoints, including
                // shapeFontSelectedPath, which is then excluded from all undo recording below.
                shapeObj.NewEditPoint();

                if(shapeObj.GetType().Name != "shapeFontSelectedPath")
                {
                    if(shapeObj.GetType().Name == "shapeStitch")
                    {
                        shapeStitch stitchObj = (shapeStitch)shapeObj;
                        // An edited stitch loses its CanMark flag. The change is recorded with the
                        // new value false, before the edit-point entry, under the same undo ID.
                        if(stitchObj.CanMark)
                        {
                            stitchObj.CanMark = false;
                            AddToUndoBuffer_Boolean(stitchObj, OPType.CanMark, NewUndoID, stitchObj.CanMark);
                        }
                    }

                    // The old points, rotation and center captured above are stored next to the
                    // shape, so undo can put back the points and the transform together.
                    AddToUndoBuffer_EditPoint(shapeObj, NewUndoID, OldIndex, OldPoints, OldControlPoints, oldRotation, oldCenter);

                    // The direction data is read again after the edit, and old and new values go
                    // into one block-direction entry, as in ResizeObject.
                    if(blockType == 0 || blockType == 4)
                    {
                        PointF ptNewStart = new PointF();
                        PointF ptNewEnd = new PointF();
                        int nNewStart = 0, nNewEnd = 0;
                        float fNewStart = 0, fNewEnd = 0;
                        if(blockType == 0)
                        {
                            ((shapeBezierBlock)shapeObj).GetDirectionStartEnd(out ptNewStart, out ptNewEnd, out nNewStart, out nNewEnd, out fNewStart, out fNewEnd);
                        }
                        else if(blockType == 4)
                        {
                            ((shapePolylineBlock)shapeObj).GetDirectionStartEnd(out ptNewStart, out ptNewEnd, out nNewStart, out nNewEnd, out fNewStart, out fNewEnd);
                        }
                        AddToUndoBuffer_BlockDirection(shapeObj, NewUndoID,
                            ptStartCenter, ptNewStart, nStartID, nNewStart, fStartAngle, fNewStart,
                            ptEndCenter, ptNewEnd, nEndID, nNewEnd, fEndAngle, fNewEnd);
                    }
                }
            }
        }
        /// <summary>
        /// Flips every selected shape in both layers; unlike the move, rotate and resize methods,
        /// only Selected is checked, not Locked. Returns true when at least one shape was flipped,
        /// so the caller can tell whether anything changed. bFlipType is passed to Flip unchanged.
        /// </summary>
        public bool FlipObject(byte bFlipType)
        {
            int nCount = 0;

            int NewUndoID = _UndoBuffer.GetNewUndoID();

            foreach(GraphicShape shapeObj in _DesignLayerList)
            {
                if(shapeObj.Selected)
                {
                    shapeObj.Flip(bFlipType);
                    AddToUndoBuffer_Flip(shapeObj, NewUndoID, bFlipType);
                    nCount++;
                }
            }
            foreach(GraphicShape shapeObj in _StitchLayerList)
            {
                if(shapeObj.Selected)
                {
                    shapeObj.Flip(bFlipType);
                    AddToUndoBuffer_Flip(shapeObj, NewUndoID, bFlipType);
                    nCount++;
                }
            }
            if(nCount > 0)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Only design-layer shapes are considered. An undo entry is written only for shapes whose
        /// own ReversePointList returns true, and the method returns true if any shape reported a
        /// change.
        /// </summary>
        internal bool ReversePointList()
        {
            bool bHaveGanged = false;
            int NewUndoID = _UndoBuffer.GetNewUndoID();

            foreach(GraphicShape shapeObj in _DesignLayerList)
            {
                if(shapeObj.Selected)
                {
                    if(shapeObj.ReversePointList())
                    {
                        AddToUndoBuffer_ReversePts(shapeObj, NewUndoID);
                        bHaveGanged = true;
                    }
                }
            }
            return bHaveGanged;
        }
        /// <summary>
        /// Groups every shape in the stitch layer, whether selected or not, into one new
        /// shapeGroup. Passing -1 asks for a fresh undo ID; any other value lets the caller join
        /// this change to an existing undo step. With fewer than two stitch shapes nothing is
        /// removed and null is returned.
        /// </summary>
        public shapeGroup GroupStitches(int NewUndoID)
        {
            if(NewUndoID == -1)
            {
                NewUndoID = _UndoBuffer.GetNewUndoID();
            }
            int index = 0;
            List<GraphicShape> objectList = new List<GraphicShape>();
            List<int> objectIndexList = new List<int>();

            // Walks from the end, so indices are collected in descending order; removing them in
            // that order keeps the indices still to be removed valid. The group holds clones with
            // CornerFixedRatio off, while the originals go into the Delete undo entries.
            for(int i = _StitchLayerList.Count - 1; i >= 0; i--)
            {
                GraphicShape shapeObj = _StitchLayerList[i].Clone();
                shapeObj.CornerFixedRatio = false;
                objectList.Add(shapeObj);
                objectIndexList.Add(i);
            }

            if(objectList.Count > 1)
            {
                for(int i = 0; i < objectIndexList.Count; i++)
                {
                    int xx = objectIndexList[i];

                    AddToUndoBuffer(_StitchLayerList[xx], OPType.Delete, NewUndoID, xx, -1);
                    _StitchLayerList.RemoveAt(xx);
                    // After the loop, index holds the last index removed, which is 0 here because
                    // every stitch is taken. The list is then empty, so the group is appended; for
                    // example, with three stitches the indices 2, 1, 0 are removed and the group
                    // becomes the only entry.
                    index = objectIndexList[i];
                }
                int availableID = GetAvailableID();
                shapeGroup groupObj = new shapeGroup(objectList, availableID, 0);
                groupObj.Selected = true;

                if(index < _StitchLayerList.Count)
                {
                    _StitchLayerList.Insert(index, groupObj);
                }
                else
                {
                    _StitchLayerList.Add(groupObj);
                }
                // A new order index of 0 with old index -1 records that the group was created,
                // after the Delete entries for its members under the same undo ID.
                AddToUndoBuffer(groupObj, OPType.New, NewUndoID, -1, 0);
                ReSetStitchesOrder();
                return groupObj;
            }
            return null;
        }
        /// <summary>
        /// Groups selected shapes within one layer only. The design layer is tried first; if it has
        /// more than one selected shape, those are grouped and the stitch layer is left alone.
        /// Otherwise the selected stitch-layer shapes are grouped. Returns null when neither layer
        /// has at least two selected shapes.
        /// </summary>
        public shapeGroup GroupSelection(int NewUndoID)
        {
            if(NewUndoID == -1)
            {
                NewUndoID = _UndoBuffer.GetNewUndoID();
            }
            List<GraphicShape> objectList = new List<GraphicShape>();
            List<int> objectIndexList = new List<int>();
            int index;

            // Indices are collected from high to low so that the removals below do not shift the
            // indices still waiting to be removed.
            for(int i = _DesignLayerList.Count - 1; i >= 0; i--)
            {
                GraphicShape shapeObj = _DesignLayerList[i];
                if(shapeObj.Selected == true)
                {
                    GraphicShape newShapeObj = shapeObj.Clone();
                    newShapeObj.CornerFixedRatio = false;
                    objectList.Add(newShapeObj);
                    objectIndexList.Add(i);
                }
            }
            index = 0;
            if(objectList.Count > 1)
            {
                for(int i = 0; i < objectIndexList.Count; i++)
                {
                    int xx = objectIndexList[i];

                    AddToUndoBuffer(_DesignLayerList[xx], OPType.Delete, NewUndoID, xx, -1);
                    _DesignLayerList.RemoveAt(xx);
                    // index ends as the lowest selected index. For example, with selected indices
                    // 7, 5 and 2 in a list of ten, the three shapes are removed and the group is
                    // inserted at 2 in the remaining list of seven; if that index is past the end,
                    // it is appended instead.
                    index = objectIndexList[i];
                }

                int availableID = GetAvailableID();
                shapeGroup groupObj = new shapeGroup(objectList, availableID, 0);
                groupObj.Selected = true;

                if(index < _DesignLayerList.Count)
                {
                    _DesignLayerList.Insert(index, groupObj);
                }
                else
                {
                    _DesignLayerList.Add(groupObj);
                }

                AddToUndoBuffer(groupObj, OPType.New, NewUndoID, -1, 0);
                return groupObj;
            }

            // The lists are reset so that a single selected design shape does not mix with the
            // stitch-layer selection gathered next.
            objectList.Clear();
            objectIndexList.Clear();
            for(int i = _StitchLayerList.Count - 1; i >= 0; i--)
            {
                GraphicShape shapeObj = _StitchLayerList[i];
                if(shapeObj.Selected == true)
                {
                    GraphicShape newShapeObj = shapeObj.Clone();
                    newShapeObj.CornerFixedRatio = false;
                    objectList.Add(newShapeObj);
                    objectIndexList.Add(i);
                }
            }

            if(objectList.Count > 1)
            {
                for(int i = 0; i < objectIndexList.Count; i++)
                {
                    int xx = objectIndexList[i];

                    AddToUndoBuffer(_StitchLayerList[xx], OPType.Delete, NewUndoID, xx, -1);
                    _StitchLayerList.RemoveAt(xx);
                    index = objectIndexList[i];
                }

                int availableID = GetAvailableID();
                shapeGroup groupObj = new shapeGroup(objectList, availableID, 0);
                groupObj.Selected = true;

                if(index < _StitchLayerList.Count)
                {
                    _StitchLayerList.Insert(index, groupObj);
                }
                else
                {
                    _StitchLayerList.Add(groupObj);
                }

                AddToUndoBuffer(groupObj, OPType.New, NewUndoID, -1, 0);
                // Unlike grouping in the design layer, a stitch group changes the stitch order, so
                // it is rebuilt after the group is inserted.
                ReSetStitchesOrder();
                return groupObj;
            }

            return null;
        }
        /// <summary>
        /// Breaks every selected shapeGroup in both layers back into its members. For each group: a
        /// Delete entry for the group, then for each member an Update entry (snapshot before, state
        /// after leaving the group) and a New entry, all under one undo ID. Returns true if any
        /// group was dissolved.
        /// </summary>
        public bool UnGroupSelection(int NewUndoID)
        {
            if(NewUndoID == -1)
            {
                NewUndoID = _UndoBuffer.GetNewUndoID();
            }
            bool bHaveGanged = false;

            // Iterating downward lets members be inserted at index i: they land at positions i and
            // after, which the loop has already passed, so they are not visited again.
            for(int i = _DesignLayerList.Count - 1; i >= 0; i--)
            {
                GraphicShape shapeObj = _DesignLayerList[i];
                if(shapeObj.Selected == true && shapeObj.GetType().Name == "shapeGroup")
                {
                    shapeGroup groupObj = (shapeGroup)shapeObj;
                    _DesignLayerList.RemoveAt(i);
                    AddToUndoBuffer(shapeObj, OPType.Delete, NewUndoID, i, -1);

                    // Members are taken in ascending order and each is inserted at i, so they end
                    // up in the reverse of ObjectsList order, with the last member at index i.
                    for(int j = 0; j < groupObj.ObjectsList.Count; j++)
                    {
                        GraphicShape shapeObj1 = groupObj.ObjectsList[j];
                        shapeObj1.UndoObj = shapeObj1.Clone();
                        if(groupObj.Rotation != 0)
                        {
                            // A rotated group stores its rotation on the group; each member's
                            // center is rotated about the group center, and the member is moved by
                            // the difference between that point and its current center. Only the
                            // position changes here, not the member's own rotation value.
                            PointF Pt = CommonLib.GeoMath.Rotate(shapeObj1.Center, groupObj.Center, groupObj.Rotation);
                            shapeObj1.Move(Pt.X - shapeObj1.Center.X, Pt.Y - shapeObj1.Center.Y);
                        }
                        // The member's UndoObj snapshot was taken before the move and
                        // RemoveLastGroup, so the Update entry covers both changes.
                        shapeObj1.RemoveLastGroup();
                        AddToUndoBuffer(shapeObj1, OPType.Update, NewUndoID, -1, -1);
                        shapeObj1.Selected = true;

                        _DesignLayerList.Insert(i, shapeObj1);
                        AddToUndoBuffer(shapeObj1, OPType.New, NewUndoID, -1, 0);
                    }
                    bHaveGanged = true;
                }
            }

            for(int i = _StitchLayerList.Count - 1; i >= 0; i--)
            {
                GraphicShape shapeObj = _StitchLayerList[i];
                if(shapeObj.Selected == true && shapeObj.GetType().Name == "shapeGroup")
                {
                    shapeGroup groupObj = (shapeGroup)shapeObj;
                    _StitchLayerList.RemoveAt(i);
                    AddToUndoBuffer(shapeObj, OPType.Delete, NewUndoID, i, -1);

                    // Here members are taken from last to first and each is inserted at i, so they
                    // end up in the same order as ObjectsList, unlike in the design layer loop.
                    for(int j = (groupObj.ObjectsList.Count - 1); j >= 0; j--)
                    {
                        GraphicShape shapeObj1 = groupObj.ObjectsList[j];
                        shapeObj1.UndoObj = shapeObj1.Clone();
                        if(groupObj.Rotation != 0)
                        {
                            PointF Pt = CommonLib.GeoMath.Rotate(shapeObj1.Center, groupObj.Center, groupObj.Rotation);
                            shapeObj1.Move(Pt.X - shapeObj1.Center.X, Pt.Y - shapeObj1.Center.Y);
                        }
                        shapeObj1.RemoveLastGroup();
                        AddToUndoBuffer(shapeObj1, OPType.Update, NewUndoID, -1, -1);
                        shapeObj1.Selected = true;

                        _StitchLayerList.Insert(i, shapeObj1);
                        AddToUndoBuffer(shapeObj1, OPType.New, NewUndoID, -1, 0);
                    }
                    bHaveGanged = true;
                }
            }

            return bHaveGanged;
        }

        /// <summary>
        /// Moves the selected shapes of both layers into _CopyList as clones and removes the
        /// originals with Delete undo entries under one ID. _CopyList and _pasteCount are reset
        /// even when nothing is selected. Any exception is swallowed, and false is returned unless
        /// the removal step was reached.
        /// </summary>
        public bool Cut()
        {
            bool bHaveObject = false;
            try
            {
                // When ImageHandler reports an image on the system clipboard, the clipboard is
                // cleared, so Paste's image path cannot pick up that earlier image instead of the
                // cut shapes.
                if(ImageHandler.ClipboardContainImage() == true)
                {
                    Clipboard.Clear();
                }

                List<int> DesignObjValidIndex = new List<int>();
                List<int> StitchObjValidIndex = new List<int>();
                _CopyList.Clear();
                _pasteCount = 0;

                // Indices are gathered in ascending order here, so the removal loops below walk
                // them backward to keep the remaining indices valid while removing.
                for(int i = 0; i < _DesignLayerList.Count; i++)
                {
                    GraphicShape shapeObj = _DesignLayerList[i];
                    if(shapeObj.Selected == true)
                    {
                        GraphicShape newShapeObj = shapeObj.Clone();
                        _CopyList.Add(newShapeObj);
                        DesignObjValidIndex.Add(i);
                    }
                }
                for(int i = 0; i < _StitchLayerList.Count; i++)
                {
                    GraphicShape shapeObj = _StitchLayerList[i];
                    if(shapeObj.Selected == true)
                    {
                        GraphicShape newShapeObj = shapeObj.Clone();
                        _CopyList.Add(newShapeObj);
                        StitchObjValidIndex.Add(i);
                    }
                }

                if(DesignObjValidIndex.Count > 0 || StitchObjValidIndex.Count > 0)
                {
                    // Selection is cleared on all shapes before the originals are removed and
                    // recorded, so the shapes stored in the Delete entries are unselected.
                    UnselectAll();
                    int NewUndoID = _UndoBuffer.GetNewUndoID();

                    for(int i = (DesignObjValidIndex.Count - 1); i >= 0; i--)
                    {
                        GraphicShape shapeObj = _DesignLayerList[DesignObjValidIndex[i]];
                        _DesignLayerList.RemoveAt(DesignObjValidIndex[i]);
                        // Cut records a new order index of 0 for its Delete entries, where
                        // DeleteSelection passes -1.
                        AddToUndoBuffer(shapeObj, OPType.Delete, NewUndoID, DesignObjValidIndex[i], 0);
                    }
                    bool bHaveStitch = false;
                    for(int i = (StitchObjValidIndex.Count - 1); i >= 0; i--)
                    {
                        GraphicShape shapeObj = _StitchLayerList[StitchObjValidIndex[i]];
                        _StitchLayerList.RemoveAt(StitchObjValidIndex[i]);
                        AddToUndoBuffer(shapeObj, OPType.Delete, NewUndoID, StitchObjValidIndex[i], 0);
                        bHaveStitch = true;
                    }
                    if(bHaveStitch)
                    {
                        ReSetStitchesOrder();
                    }
                    bHaveObject = true;
                }
            }
            catch
            {
            }

            return bHaveObject;
        }
        /// <summary>
        /// Fills _CopyList with clones of the selected shapes of both layers and resets _pasteCount
        /// so the next shifted paste starts again from a small offset. Unlike Cut and Paste, this
        /// method has no try block.
        /// </summary>
        public void Copy()
        {
            if(ImageHandler.ClipboardContainImage() == true)
            {
                Clipboard.Clear();
            }
            _CopyList.Clear();
            _pasteCount = 0;

            foreach(GraphicShape shapeObj in _DesignLayerList)
            {
                if(shapeObj.Selected == true)
                {
                    GraphicShape newShapeObj = shapeObj.Clone();
                    _CopyList.Add(newShapeObj);

                    // A selected image is also placed on the system clipboard as a processed clone
                    // of its EditImage, using its own brightness and contrast. The clipboard is
                    // cleared before each image, so with several selected images only the last one
                    // remains there.
                    if(shapeObj.GetType().Name == "shapeImage")
                    {
                        Clipboard.Clear();
                        shapeImage imageObj = (shapeImage)shapeObj;
                        Bitmap bmp = (Bitmap)imageObj.EditImage.Clone();
                        ImageHandler.SetImagePixel(bmp, ImageHandler.ImageProcessType.Transparency, 100, imageObj.Brightness, imageObj.Contrast);
                        Clipboard.SetImage(bmp);
                    }
                }
            }
            foreach(GraphicShape shapeObj in _StitchLayerList)
            {
                if(shapeObj.Selected == true)
                {
                    GraphicShape newShapeObj = shapeObj.Clone();
                    _CopyList.Add(newShapeObj);
                }
            }
        }
        /// <summary>
        /// Places CopyCount copies of each selected shape in each direction from cloneTypeList.
        /// Copy j is offset by (j + 1) times the shape's size plus Space. For example, with height
        /// 20, Space 5 and direction Bottom, copies land 25, 50 and 75 units down, and copies 0 and
        /// 2 are flipped. Only the new copies end up selected, and all are recorded under one undo
        /// ID.
        /// </summary>
        public bool CopyRepeatedly(List<CloneType> cloneTypeList, int CopyCount, float Space)
        {
            bool bCopyOK = false;

            // The selection is read before UnselectAll clears it; the copies are cloned from these
            // shapes, not from _CopyList.
            List<GraphicShape> objList = GetSelectedObjects();
            Cursor.Current = Cursors.WaitCursor;

            try
            {
                if(objList.Count > 0)
                {
                    UnselectAll();

                    // _pasteCount is incremented here but the offsets below do not use it.
                    _pasteCount++;

                    int NewUndoID = _UndoBuffer.GetNewUndoID();

                    for(int i = 0; i < objList.Count; i++)
                    {
                        string ClassName = objList[i].GetType().Name;
                        // A shapeMotifLines is skipped with a warning when
                        // GetExistMotifLines(false) finds one, and the other selected shapes are
                        // still copied.
                        if(ClassName == "shapeMotifLines" && GetExistMotifLines(false) != null)
                        {
                            MessageBox.Show("The Motif-Path already exists, can not copy another !!", "Paste", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            continue;
                        }
                        for(int j = 0; j < CopyCount; j++)
                        {
                            for(int k = 0; k < cloneTypeList.Count; k++)
                            {
                                GraphicShape shapeObj = objList[i].Clone();

                                // The size is read from the fresh clone before any move, so each
                                // offset uses the unmoved size of the source shape.
                                RectangleF sizeRectangle = shapeObj.SizeRectangle;

                                int availableID = GetAvailableID();
                                shapeObj.ID = availableID;
                                bool bAdd = false;
                                if(ClassName == "shapeGroup")
                                {
                                    shapeGroup tempGroupObj = (shapeGroup)shapeObj;
                                    List<int> idList = new List<int>();
                                    idList.Add(tempGroupObj.ID);
                                    // A group clone gets new IDs for the group and all of its
                                    // members; _availableID is then moved past the last ID handed
                                    // out, so later GetAvailableID calls do not reuse a member's
                                    // ID.
                                    tempGroupObj.SetGroupListWithNewID(ref availableID, idList);
                                    _availableID = availableID + 1;
                                    if(cloneTypeList[k] == 0)
                                    {
                                        //精確移動位置
                                        shapeObj.Move(0, -sizeRectangle.Height * (j + 1) - Space * (j + 1));
                                        // Only even j values flip, so copies alternate between
                                        // flipped and unflipped: Flip(1) for the vertical
                                        // directions and Flip(0) for the horizontal ones.
                                        if((j % 2) == 0)
                                        {
                                            shapeObj.Flip(1);
                                        }
                                    }
                                    else if(cloneTypeList[k] == CloneType.Bottom)
                                    {
                                        shapeObj.Move(0, sizeRectangle.Height * (j + 1) + Space * (j + 1));
                                        if((j % 2) == 0)
                                        {
                                            shapeObj.Flip(1);
                                        }
                                    }
                                    else if(cloneTypeList[k] == CloneType.Left)
                                    {
                                        shapeObj.Move(-sizeRectangle.Width * (j + 1) - Space * (j + 1), 0);
                                        if((j % 2) == 0)
                                        {
                                            shapeObj.Flip(0);
                                        }
                                    }
                                    else if(cloneTypeList[k] == CloneType.Right)
                                    {
                                        shapeObj.Move(sizeRectangle.Width * (j + 1) + Space * (j + 1), 0);
                                        if((j % 2) == 0)
                                        {
                                            shapeObj.Flip(0);
                                        }
                                    }
                                    SetGroupData(tempGroupObj.ID, tempGroupObj, tempGroupObj.Rotation, tempGroupObj.Center);
                                    // StitchInGroup(false) decides whether the copied group goes
                                    // into the stitch layer; for other shapes only the class
                                    // shapeStitch does.
                                    bAdd = shapeObj.StitchInGroup(false);
                                }
                                else
                                {
                                    // A clone type matching none of these branches is added
                                    // without a move or flip, on top of its source shape.
                                    if(cloneTypeList[k] == 0)
                                    {
                                        //精確移動位置
                                        shapeObj.Move(0, -sizeRectangle.Height * (j + 1) - Space * (j + 1));
                                        if((j % 2) == 0)
                                        {
                                            shapeObj.Flip(1);
                                        }
                                    }
                                    else if(cloneTypeList[k] == CloneType.Bottom)
                                    {
                                        shapeObj.Move(0, sizeRectangle.Height * (j + 1) + Space * (j + 1));
                                        if((j % 2) == 0)
                                        {
                                            shapeObj.Flip(1);
                                        }
                                    }
                                    else if(cloneTypeList[k] == CloneType.Left)
                                    {
                                        shapeObj.Move(-sizeRectangle.Width * (j + 1) - Space * (j + 1), 0);
                                        if((j % 2) == 0)
                                        {
                                            shapeObj.Flip(0);
                                        }
                                    }
                                    else if(cloneTypeList[k] == CloneType.Right)
                                    {
                                        shapeObj.Move(sizeRectangle.Width * (j + 1) + Space * (j + 1), 0);
                                        if((j % 2) == 0)
                                        {
                                            shapeObj.Flip(0);
                                        }
                                    }
                                }

                                shapeObj.Selected = true;
                                // New copies are inserted at the front of their layer; stitch
                                // copies are also added to the stitch order list so the order list
                                // matches the layer contents.
                                if(bAdd == true || ClassName == "shapeStitch")
                                {
                                    _StitchLayerList.Insert(0, shapeObj);
                                    AddStitchToOrderList(shapeObj);
                                }
                                else
                                {
                                    _DesignLayerList.Insert(0, shapeObj);
                                }
                                // The index of the source shape in objList is passed as the old
                                // order index of the New entry.
                                AddToUndoBuffer(shapeObj, OPType.New, NewUndoID, i, 0);

                                bCopyOK = true;
                            }
                        }
                    }
                }
            }
            catch(Exception exp)
            {
                MessageBox.Show("Exception : " + exp.Message, "CopyRepeatedly");
            }

            // The cursor is reset after both success and a caught exception, whose message has
            // already been shown.
            Cursor.Current = Cursors.Arrow;
            return bCopyOK;
        }
        /// <summary>
        /// Pastes either an image from the system clipboard or clones of _CopyList. The clipboard
        /// is tried only when every item in _CopyList is a shapeImage, which includes an empty
        /// _CopyList. If no bitmap is found there, the copy list is pasted. Returns true when at
        /// least one shape was added.
        /// </summary>
        public bool Paste(bool bShiftObject, bool bTransparence, bool bBlackWhite)
        {
            bool bPasteOK = false;

            Cursor.Current = Cursors.WaitCursor;
            try
            {
                bool bAllTypeImageShape = true;
                foreach(GraphicShape copyShapeObj in _CopyList)
                {
                    if(copyShapeObj.GetType().Name != "shapeImage")
                    {
                        bAllTypeImageShape = false;
                        break;      //跳出Foreach
                    }
                }

                if(bAllTypeImageShape)
                {
                    Bitmap bitmap = null;
                    IDataObject dataObject = Clipboard.GetDataObject();
                    // Sources are checked in order: a Bitmap format, then a MetafilePict whose
                    // "PNG" data is read as a stream, then exactly one dropped file with a .bmp,
                    // .jpg, .jpeg or .png extension; the extension is compared after ToLower, so
                    // ".PNG" also matches.
                    System.Collections.Specialized.StringCollection fileList = Clipboard.GetFileDropList();
                    if(dataObject.GetDataPresent(DataFormats.Bitmap))
                    {
                        bitmap = (Bitmap)Clipboard.GetDataObject().GetData(DataFormats.Bitmap);
                    }
                    else if(dataObject.GetDataPresent(DataFormats.MetafilePict))
                    {
                        System.IO.MemoryStream ms = (System.IO.MemoryStream)dataObject.GetData("PNG");
                        if(ms != null)
                        {
                            bitmap = (Bitmap)Bitmap.FromStream(ms);
                        }
                    }
                    else if(fileList.Count == 1)
                    {
                        System.IO.FileInfo fileInfo = new System.IO.FileInfo(fileList[0]);
                        string fileExt = fileInfo.Extension.ToLower();
                        if(fileExt == ".bmp" || fileExt == ".jpg" || fileExt == ".jpeg" || fileExt == ".png")
                        {
                            bitmap = (Bitmap)Bitmap.FromFile(fileInfo.FullName);
                        }
                    }
                    if(bitmap != null)
                    {
                        // Placing the corner at minus half the size centers the image on the
                        // origin; a 200 by 100 bitmap gets its corner at (-100, -50).
                        float xx = -bitmap.Width * 0.5f;
                        float yy = -bitmap.Height * 0.5f;
                        shapeImage imageObj = new shapeImage(xx, yy, bitmap);
                        if(bTransparence)
                        {
                            ImageHandler.ImageProcessType type = ImageHandler.ImageProcessType.Transparency;
                            if(bBlackWhite)
                            {
                                type = ImageHandler.ImageProcessType.BlackWhite;
                            }
                            // The fixed parameters 50, 20 and 50 are applied only when
                            // transparency was requested; black and white replaces the
                            // transparency type only together with it.
                            imageObj.SetDrawImageParameter(type, imageObj.EditRectangle, 50, 20, 50);
                        }
                        UnselectAll();

                        imageObj.Selected = true;
                        imageObj.ID = GetAvailableID();
                        Add(imageObj);
                        // This path gets its undo ID from GetNewUndoID on this class instead of
                        // _UndoBuffer directly, and clearing _CopyList afterwards makes the next
                        // Paste check the clipboard again.
                        int NewUndoID = GetNewUndoID();
                        AddToUndoBuffer(imageObj, OPType.New, NewUndoID, -1, 0);
                        _CopyList.Clear();

                        return true;    //直接結束Paste
                    }
                }

                if(_CopyList.Count > 0)
                {
                    UnselectAll();

                    _pasteCount++;

                    int NewUndoID = _UndoBuffer.GetNewUndoID();

                    // Walking _CopyList backward while inserting each clone at index 0 leaves the
                    // pasted shapes at the front of their layer in the same order they have in
                    // _CopyList.
                    for(int i = (_CopyList.Count - 1); i >= 0; i--)
                    {
                        string ClassName = _CopyList[i].GetType().Name;

                        if(ClassName == "shapeMotifLines" && GetExistMotifLines(false) != null)
                        {
                            MessageBox.Show("The Motif-Path already exists, can not copy another !!", "Paste", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            continue;
                        }

                        // Each paste clones _CopyList again, so the same copy can be pasted many
                        // times, each time with fresh IDs.
                        GraphicShape shapeObj = _CopyList[i].Clone();

                        int availableID = GetAvailableID();
                        shapeObj.ID = availableID;
                        bool bAdd = false;
                        if(ClassName == "shapeGroup")
                        {
                            shapeGroup tempGroupObj = (shapeGroup)shapeObj;
                            List<int> idList = new List<int>();
                            idList.Add(tempGroupObj.ID);
                            tempGroupObj.SetGroupListWithNewID(ref availableID, idList);
                            _availableID = availableID + 1;
                            if(bShiftObject)
                            {
                                // The shift grows with each paste of the same copy: the first
                                // paste after Copy moves by (10, 10), the second by (20, 20), so
                                // repeated pastes do not stack exactly.
                                shapeObj.Move(10 * _pasteCount, 10 * _pasteCount);
                            }
                            SetGroupData(tempGroupObj.ID, tempGroupObj, tempGroupObj.Rotation, tempGroupObj.Center);
                            bAdd = shapeObj.StitchInGroup(false);
                        }
                        else if(bShiftObject)
                        {
                            shapeObj.Move(10 * _pasteCount, 10 * _pasteCount);
                        }

                        shapeObj.Selected = true;
                        if(bAdd == true || ClassName == "shapeStitch")
                        {
                            _StitchLayerList.Insert(0, shapeObj);
                            AddStitchToOrderList(shapeObj);
                        }
                        else
                        {
                            _DesignLayerList.Insert(0, shapeObj);
                        }
                        AddToUndoBuffer(shapeObj, OPType.New, NewUndoID, i, 0);

                        bPasteOK = true;
                    }
                }
            }
            catch(Exception exp)
            {
                MessageBox.Show("Exception : " + exp.Message, "Paste");
            }

            Cursor.Current = Cursors.Arrow;
            return bPasteOK;
        }
        /// <summary>
        /// Reports true when _CopyList holds anything; otherwise it probes the system clipboard the
        /// same way Paste does. Any exception while probing is swallowed and the value found so far
        /// is returned.
        /// </summary>
        public bool IsPasteEnabled()
        {
            bool bPasteEnabled = _CopyList.Count > 0;
            try
            {
                if(bPasteEnabled == false)
                {
                    Bitmap bitmap = null;
                    IDataObject dataObject = Clipboard.GetDataObject();
                    System.Collections.Specialized.StringCollection fileList = Clipboard.GetFileDropList();
                    if(dataObject.GetDataPresent(DataFormats.Bitmap))
                    {
                        bitmap = (Bitmap)Clipboard.GetDataObject().GetData(DataFormats.Bitmap);
                    }
                    else if(dataObject.GetDataPresent(DataFormats.MetafilePict))
                    {
                        System.IO.MemoryStream ms = (System.IO.MemoryStream)dataObject.GetData("PNG");
                        if(ms != null)
                        {
                            bitmap = (Bitmap)Bitmap.FromStream(ms);
                        }
                    }
                    else if(fileList.Count == 1)
                    {
                        System.IO.FileInfo fileInfo = new System.IO.FileInfo(fileList[0]);
                        string fileExt = fileInfo.Extension.ToLower();
                        // A single dropped file is accepted by its extension alone; it is not
                        // opened here.
                        if(fileExt == ".bmp" || fileExt == ".jpg" || fileExt == ".jpeg" || fileExt == ".png")
                        {
                            bPasteEnabled = true;
                        }
                    }
                    if(bitmap != null)
                    {
                        // A bitmap loaded only to test the clipboard is disposed right away, since
                        // only its existence matters here.
                        bitmap.Dispose();
                        bPasteEnabled = true;
                    }
                }
            }
            catch
            {
            }

            return bPasteEnabled;
        }
        /// <summary>
        /// Removes every selected shape from both layers, going from high to low indices so the
        /// remaining indices stay valid. Each shape is unselected before its Delete entry is
        /// written. Pass -1 to get a fresh undo ID or an existing ID to join a larger undo step.
        /// Returns true if anything was deleted.
        /// </summary>
        public bool DeleteSelection(int NewUndoID)
        {
            bool bHaveGanged = false;
            if(NewUndoID == -1)
            {
                NewUndoID = _UndoBuffer.GetNewUndoID();
            }
            for(int i = _DesignLayerList.Count - 1; i >= 0; i--)
            {
                GraphicShape shapeObj = _DesignLayerList[i];
                if(shapeObj.Selected == true)
                {
                    shapeObj.Selected = false;
                    _DesignLayerList.RemoveAt(i);
                    AddToUndoBuffer(shapeObj, OPType.Delete, NewUndoID, i, -1);
                    bHaveGanged = true;
                }
            }
            bool bDeleteStitch = false;
            for(int i = _StitchLayerList.Count - 1; i >= 0; i--)
            {
                GraphicShape shapeObj = _StitchLayerList[i];
                if(shapeObj.Selected == true)
                {
                    shapeObj.Selected = false;
                    _StitchLayerList.RemoveAt(i);
                    AddToUndoBuffer(shapeObj, OPType.Delete, NewUndoID, i, -1);
                    bDeleteStitch = true;
                    bHaveGanged = true;
                }
            }

            // The stitch order is rebuilt once, only when at least one stitch-layer shape was
            // removed.
            if(bDeleteStitch)
            {
                ReSetStitchesOrder();
            }
            return bHaveGanged;
        }
        /// <summary>
        /// Both queries only delegate to _UndoBuffer.
        /// </summary>
        public bool IsUndoEnabled()
        {
            return _UndoBuffer.IsUndoEnabled();
        }
        public bool IsRedoEnabled()
        {
            return _UndoBuffer.IsRedoEnabled();
        }

        /// <summary>
        /// Builds one UndoObject and hands it to _UndoBuffer. Only Update entries carry state
        /// copies: a clone of the shape's UndoObj, taken by the caller before the change, and a
        /// clone of the shape as it is now. Other operations store only the shape reference and the
        /// order indices. Every call marks the data as changed.
        /// </summary>
        public void AddToUndoBuffer(GraphicShape shapeObj, OPType Op, int UndoID, int OldOrderIdx, int NewOrderIdx)
        {
            //shapeObj存物件, orgObj存UndoObj(修正前OLD物件), deletedObj存Clone後的shapeObj(修正後NEW物件)
            GraphicShape orgObj = null, deletedObj = null;
            // Without a prior UndoObj the old copy stays null, and the entry holds only the state
            // after the change.
            if(Op == OPType.Update)
            {
                if(shapeObj.UndoObj != null)
                {
                    orgObj = shapeObj.UndoObj.Clone();
                }
                deletedObj = (GraphicShape)shapeObj.Clone();
            }
            UndoObject ObjUndo = new UndoObject(shapeObj, orgObj, deletedObj, Op, UndoID, OldOrderIdx, NewOrderIdx);
            _UndoBuffer.AddUndoObject(ObjUndo); //使用UndoManage工具, 管理Undo
            // UndoObj is disposed for every operation type, so callers must assign a new snapshot
            // before each Update, as ResizeObject, RotateObject and UnGroupSelection do.
            if(shapeObj.UndoObj != null)
            {
                shapeObj.UndoObj.Dispose();
            }
            DataIsChanged = true;
        }
        /// <summary>
        /// Records only a change of a shape's position in its list, from OldOrderIdx to
        /// NewOrderIdx, with no state copy.
        /// </summary>
        public void AddToUndoBuffer_Order(GraphicShape shapeObj, int UndoID, int OldOrderIdx, int NewOrderIdx)
        {
            UndoObject ObjUndo = new UndoObject(shapeObj, OPType.Order, UndoID, OldOrderIdx, NewOrderIdx);
            _UndoBuffer.AddUndoObject(ObjUndo);
            DataIsChanged = true;
        }
        /// <summary>
        /// Stores the stitch order lists from before and after under one undo ID, so a reorder of
        /// the whole stitch sequence is undone as one step.
        /// </summary>
        public void AddToUndoBuffer_EMBOrder(int UndoID, List<shapeStitch> OldOrderList, List<shapeStitch> NewOrderList)
        {
            UndoObject ObjUndo = new UndoObject(OPType.EMBOrder, UndoID, OldOrderList, NewOrderList);
            _UndoBuffer.AddUndoObject(ObjUndo);
            DataIsChanged = true;
        }
    }
}
