/*
 * Creates, merges, splits, previews and saves the stitch-pattern blocks of a GraphicsList, and
 * reads pattern files. Blocks live in two collections: _DesignLayerList is the drawn layer, which
 * also holds outlines, images, text and stitch shapes, and _patternOrderList is the order in which
 * blocks are stitched, saved and previewed. Block type codes 0 and 3 map to shapeBezierBlock and
 * 1, 2 and 4 to shapePolylineBlock. The editing methods share one sequence: take one undo ID, drop
 * the selected blocks from the order list, remove each from the layer with an OPType.Delete entry
 * holding its former index, then add the replacements through AddPatternBlock under that same undo
 * ID. WriteFPD and ReadFPD_1_0 share one layout: blocks, then outlines, then images.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using CommonLib;

namespace WorkSystem
{
    public partial class GraphicsList
    {
        /// <summary>
        /// Turns either the Bezier path being drawn or one selected type-3 block into a type-0
        /// block. A path is used whenever it has any points, and then the selected blocks are not
        /// looked at. Either source needs at least 4 points; with fewer the method returns false
        /// and changes nothing. It returns true only when a block was created; an exception shows a
        /// message box and returns false.
        /// </summary>
        private bool ConvertBezierToClosedBlock()
        {
            bool bConvert = false;
            try
            {
                if (_selectedBezierPath.PointCount > 0)
                {
                    List<PointF> ptsList = _selectedBezierPath.GetPointList(false);
                    if (ptsList.Count >= 4)
                    {
                        // The path case builds the block here and inserts it at the front of the
                        // layer itself instead of calling AddPatternBlock, so it also calls
                        // NewSizeData and clears the drawn path afterwards.
                        shapeBezierBlock newBlock = new shapeBezierBlock(ptsList, 0);
                        newBlock.ID = GetAvailableID();
                        newBlock.Selected = true;
                        newBlock.NewSizeData();

                        int NewUndoID = GetNewUndoID();
                        AddToUndoBuffer(newBlock, OPType.New, NewUndoID, -1, 0);

                        _DesignLayerList.Insert(0, newBlock);
                        _patternOrderList.Add(newBlock);                        
                        ClearSelectedBezierPath();
                        bConvert = true;
                    }
                }
                else
                {
                    // Non-null only when exactly one block is selected in the order list and that
                    // block has type 3.
                    GraphicShape gObj = IsOnePatternBlockObject(3);
                    if (gObj != null)
                    {
                        List<PointF> ptsList = gObj.GetPointList(false);

                        if (ptsList.Count >= 4)
                        {
                            // One undo ID covers both the Delete entry for the old block and the
                            // New entry AddPatternBlock records, so they share the same ID.
                            int NewUndoID = GetNewUndoID();

                            // Only one block is selected, as checked above, so this removes just
                            // gObj from the order list.
                            DeletePatternObject();
                            // The layer index is found before Remove so the Delete undo entry can
                            // record where the block stood; it stays 0 if no ID matches.
                            int idx = 0;
                            for (int i = 0; i < _DesignLayerList.Count; i++)
                            {
                                if (_DesignLayerList[i].ID == gObj.ID)
                                {
                                    idx = i;
                                    break;
                                }
                            }
                            gObj.Selected = false;
                            _DesignLayerList.Remove(gObj);
                            AddToUndoBuffer(gObj, OPType.Delete, NewUndoID, idx, -1);
                            // The new block reuses the old block's points with type code 0 and
                            // joins the end of the pattern order, not the old position.
                            AddPatternBlock(ptsList, 0, NewUndoID);
                            bConvert = true;

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error : " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            return bConvert;
        }

        /// <summary>
        /// Makes a closed Bezier block (type 3) from each selected outline. The outlines are
        /// gathered first and the selection is then cleared, because each new block comes out
        /// selected; after the loop only the new blocks are selected. Outlines with 3 or fewer
        /// points are skipped. Each block gets its own undo ID, because -1 is passed. Returns true
        /// if at least one block was added.
        /// </summary>
        internal bool AddBezierStitch()
        {
            bool bAdd = false;
            List<shapeOutline> outlineList = new List<shapeOutline>();
            foreach (GraphicShape gObj in _DesignLayerList)
            {
                // The match is on the exact runtime type name, so a subclass of shapeOutline is
                // not collected.
                if (gObj.Selected && gObj.GetType().Name == "shapeOutline")
                {
                    outlineList.Add((shapeOutline)gObj);
                }
            }
            if (outlineList.Count > 0)
            {
                UnselectAll();
            }
            foreach (shapeOutline outline in outlineList)
            {
                List<PointF> ptsList = outline.GetPointList(true);
                if (ptsList.Count > 3)
                {
                    AddPatternBlock(ptsList, 3, -1);
                    bAdd = true;
                }
            }

            return bAdd;
        }

        /// <summary>
        /// Creates the block class for BlockType, gives it a fresh ID, selects it, adds it with
        /// Add, records an OPType.New undo entry and appends it to the end of the pattern order. A
        /// negative NewUndoID asks for a new one; callers that replace blocks pass theirs so all
        /// entries share it. An empty point list or any type code outside 0 to 4 adds nothing.
        /// Exceptions are swallowed.
        /// </summary>
        internal void AddPatternBlock(List<PointF> PointList, byte BlockType, int NewUndoID)
        {
            try
            {
                if (PointList.Count > 0)
                {
                    if (NewUndoID < 0)
                    {
                        NewUndoID = GetNewUndoID();
                    }
                    if (BlockType == 0 || BlockType == 3)
                    {
                        shapeBezierBlock newBlock = new shapeBezierBlock(PointList, BlockType);
                        newBlock.ID = GetAvailableID();
                        newBlock.Selected = true;

                        Add(newBlock);
                        AddToUndoBuffer(newBlock, OPType.New, NewUndoID, -1, 0);
                        _patternOrderList.Add(newBlock);                       

                    }
                    else if (BlockType == 1 || BlockType == 2 || BlockType == 4)
                    {
                        shapePolylineBlock newBlock = new shapePolylineBlock(PointList, BlockType);
                        newBlock.ID = GetAvailableID();
                        newBlock.Selected = true;

                        Add(newBlock);
                        AddToUndoBuffer(newBlock, OPType.New, NewUndoID, -1, 0);
                        _patternOrderList.Add(newBlock);                        
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Reports whether MergeStitchBlocks has work: at least two blocks are selected in the
        /// order list, the first selected one has type 1 or 3, and every other selected block has
        /// that same type. Examples: selected types [3, 3] give true, [3, 1] give false, [0, 0]
        /// fail on the first block, and a single [1] gives false because the count stays at 1.
        /// </summary>
        public bool CanMergeStitchBlock()
        {
            int iCount = 0;
            int iType = -1;
            foreach (GraphicShape gObj in _patternOrderList)
            {
                if (gObj.Selected)
                {
                    //0: Bezier (fill stitch), 1:Polyline (fill stitch), 2:Open Polyline (outline stitch), 3:Bezier Closed (outline stitch), 4:Polyline Closed (outline stitch)

                    if (iCount == 0)
                    {
                        iType = gObj.GetBlockType();
                        if (!(iType == 1 || iType == 3))
                        {
                            return false;
                        }
                    }
                    else
                    {
                        if (iType != gObj.GetBlockType())
                        {
                            return false;
                        }
                    }
                    iCount++;
                }
            }
            if (iCount > 1)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Chains all selected blocks that share the first selected block's type (1 or 3) into one
        /// block of that type. Unlike CanMergeStitchBlock, later selected blocks of another type
        /// are skipped, not rejected. Starting from the first block in pattern order, it appends
        /// the nearest remaining block again and again until none are left. It then removes the
        /// originals and adds the merged block under one undo ID. Returns false when fewer than two
        /// blocks qualify or an exception occurs.
        /// </summary>
        internal bool MergeStitchBlocks()
        {
            bool bMerged = false;
            try
            {
                List<GraphicShape> gObjList = new List<GraphicShape>();
                // gObjList is used up while chaining, while gObjList2 keeps every merged block so
                // each can be removed from the layer afterwards.
                List<GraphicShape> gObjList2 = new List<GraphicShape>();
                int iBlockType = -1;
                foreach (GraphicShape gObj in _patternOrderList)
                {
                    if (gObj.Selected)
                    {
                        //0: Bezier (fill stitch), 1:Polyline (fill stitch), 2:Open Polyline (outline stitch), 3:Bezier Closed (outline stitch), 4:Polyline Closed (outline stitch)

                        if (iBlockType == -1)
                        {
                            iBlockType = gObj.GetBlockType();
                            if (iBlockType == 1 || iBlockType == 3)
                            {
                                gObjList.Add(gObj);
                                gObjList2.Add(gObj);
                            }
                            else
                            {
                                return false;
                            }
                        }
                        else
                        {
                            if (iBlockType == gObj.GetBlockType())
                            {
                                gObjList.Add(gObj);
                                gObjList2.Add(gObj);
                            }
                        }
                    }
                }
                if (gObjList.Count > 1)
                {
                    // The chain starts with the first qualifying block in pattern order, and that
                    // block is taken out of the candidates.
                    List<PointF> mergePtsList = gObjList[0].GetPointList(true);

                    gObjList.RemoveAt(0);

                    bool bEnd = true;
                    while (bEnd)
                    {
                        PointF firstPt = mergePtsList[0];
                        PointF lastPt = mergePtsList[mergePtsList.Count - 1];

                        int bestIdx = 0;
                        bool bBestReverse = false, bBestGetLast = false;

                        // 999999 is the starting best distance. Because the comparisons are
                        // strict, a tie keeps the earlier candidate and the earlier of the four
                        // checks.
                        float BestDist = 999999;
                        float dist;

                        List<PointF> ptsList2;
                        for (int b = 0; b < gObjList.Count; b++)
                        {
                            List<PointF> ptsList = gObjList[b].GetPointList(true);

                            PointF curFirstPt = ptsList[0];
                            PointF curLastPt = ptsList[ptsList.Count - 1];
                            // Four pairings are tried: chain end to candidate start (append as
                            // is), chain start to candidate start (reverse the chain), chain end
                            // to candidate end (reverse the candidate), and chain start to
                            // candidate end (reverse both). Example: chain (0,0)→(10,0) and
                            // candidate (12,0)→(20,0) give 2, 12, 10 and 20, so the candidate is
                            // appended unreversed.
                            dist = GeoMath.PointsDistance(lastPt, curFirstPt);
                            if (dist < BestDist)
                            {
                                BestDist = dist;
                                bestIdx = b;
                                bBestReverse = false;
                                bBestGetLast = false;
                            }
                            dist = GeoMath.PointsDistance(firstPt, curFirstPt);
                            if (dist < BestDist)
                            {
                                BestDist = dist;
                                bestIdx = b;
                                bBestReverse = true;
                                bBestGetLast = false;
                            }
                            dist = GeoMath.PointsDistance(lastPt, curLastPt);
                            if (dist < BestDist)
                            {
                                BestDist = dist;
                                bestIdx = b;
                                bBestReverse = false;
                                bBestGetLast = true;
                            }
                            dist = GeoMath.PointsDistance(firstPt, curLastPt);
                            if (dist < BestDist)
                            {
                                BestDist = dist;
                                bestIdx = b;
                                bBestReverse = true;
                                bBestGetLast = true;
                            }
                        }
                        if (bBestReverse)
                        {
                            // Reversing the chain moves its nearer start to the end, so the
                            // candidate can always be appended after the last point.
                            mergePtsList.Reverse();
                        }
                        ptsList2 = gObjList[bestIdx].GetPointList(true);

                        if (bBestGetLast)
                        {
                            ptsList2.Reverse();
                        }

                        // For closed Bezier chains, a gap over 3 gets two extra points at a third
                        // of the gap from each end, and a smaller gap drops the candidate's first
                        // point. Example: a gap of 9 gives cDist 2.97. If the lists have 3n+1 and
                        // 3m+1 points, the first case gives 3(n+m+1)+1 points and the second
                        // 3(n+m)+1, so the merged count keeps the 3k+1 form. Type 1 chains are
                        // joined with nothing added or dropped.
                        if (iBlockType == 3)
                        {
                            //closed Bezier
                            if (BestDist > 3)
                            {
                                //minimum distance..3 pixels
                                float cDist = (float)BestDist * (0.33f);
                                // Each extra point lies on the segment between the chain's last
                                // point and the candidate's first point, cDist from its own end.
                                PointF cPt1 = GeoMath.PointOnLine(mergePtsList[mergePtsList.Count - 1], (PointF)ptsList2[0], cDist, false);
                                PointF cPt2 = GeoMath.PointOnLine((PointF)ptsList2[0], mergePtsList[mergePtsList.Count - 1], cDist, false);
                                mergePtsList.Add(cPt1);
                                mergePtsList.Add(cPt2);
                            }
                            else
                            {
                                ptsList2.RemoveAt(0);
                            }
                        }
                      
                        mergePtsList.AddRange(ptsList2);
                        gObjList.RemoveAt(bestIdx);
                        if (gObjList.Count == 0)
                        {
                            bEnd = false;
                        }
                    }

                    //Delete Pattern
                    DeletePatternObject();

                    // Each original block is removed from the layer after its index is recorded;
                    // the Delete entries and the merged block's New entry share this undo ID.
                    int NewUndoID = GetNewUndoID();
                    foreach (GraphicShape gObj in gObjList2)
                    {
                        int idx = 0;
                        for (int i = 0; i < _DesignLayerList.Count; i++)
                        {
                            if (_DesignLayerList[i].ID == gObj.ID)
                            {
                                idx = i;
                                break;
                            }
                        }
                        gObj.Selected = false;
                        _DesignLayerList.Remove(gObj);
                        AddToUndoBuffer(gObj, OPType.Delete, NewUndoID, idx, -1);
                    }
                    AddPatternBlock(mergePtsList, (byte)iBlockType, NewUndoID);
                    bMerged = true;
                }
            }
            catch
            {
            }
            return bMerged;
        }

        /// <summary>
        /// Returns the single selected block in edit mode whose first edit point is a valid split
        /// index, or null. The index must fall between 1 and count-2. A block of type other than 1
        /// or 3 fails. Type 3 also needs a multiple of 3 between 6 and count-6. Example: a 13-point
        /// type-3 block allows only index 6, since 6 ≤ idx ≤ 7. Any failing candidate, or a second
        /// qualifying one, returns null. Blocks whose GetEditPoints returns false are ignored.
        /// </summary>
        public GraphicShape IsOneSplitStitchBlock()
        {
            GraphicShape gObj = null;
            int iCount = 0;
            foreach (GraphicShape gObj1 in _patternOrderList)
            {
                if (gObj1.Selected && gObj1.EditMode > 0)
                {
                    int iType = gObj1.GetBlockType();

                    List<int> editptList = new List<int>();
                    
                    if (gObj1.GetEditPoints(editptList))
                    {
                        int spliptPtIdx = editptList[0];
                        int Total_Pts = gObj1.GetPointCount();
                        if (!(iType == 1 || iType == 3) || spliptPtIdx < 1 || spliptPtIdx > Total_Pts - 2 || (iType == 3 && (spliptPtIdx % 3 != 0 || spliptPtIdx < 6 || spliptPtIdx > Total_Pts - 6)))
                        {
                            return null;
                        }

                        gObj = gObj1;
                        iCount++;
                        if (iCount > 1)
                        {
                            return null;
                        }
                    }

                }
            }

            return gObj;
        }

        /// <summary>
        /// Splits the block chosen by IsOneSplitStitchBlock at its first edit point into two blocks
        /// of the same type. The split point goes into both halves. Example: 7 points split at 3
        /// give points 0–3 and 3–6, and a 13-point type-3 block split at 6 gives two 7-point
        /// halves. The old block is removed from the layer with a Delete entry, and the halves are
        /// added under the same undo ID.
        /// </summary>
        internal bool SplitStitchBlock()
        {
            bool bSplit = false;
            try
            {
                GraphicShape gObj = IsOneSplitStitchBlock();

                if (gObj!= null)
                {

                    List<int> editptList = new List<int>();
                    if (gObj.GetEditPoints(editptList))
                    {
                        int iType = gObj.GetBlockType();
                        int spliptPtIdx = editptList[0];

                        List<PointF> ptsList1 = new List<PointF>();
                        List<PointF> ptsList2 = new List<PointF>();

                        List<PointF> oldptsList = gObj.GetPointList(true);

                        ptsList1 = oldptsList.GetRange(0, spliptPtIdx + 1);
                        ptsList2 = oldptsList.GetRange(spliptPtIdx, oldptsList.Count - spliptPtIdx);
                        // The second half's copy of the split point is moved by (-5, -5), so the
                        // two new blocks do not start and end on exactly the same spot.
                        ptsList2[0] = new PointF((ptsList2[0].X - 5), (ptsList2[0].Y - 5));
                        //Delete Pattern
                        int idx = -1;
                        int NewUndoID = GetNewUndoID();
                        for (int i = 0; i < _DesignLayerList.Count; i++)
                        {
                            if (_DesignLayerList[i].ID == gObj.ID)
                            {
                                idx = i;
                                break;
                            }
                        }
                        gObj.Selected = false;
                        _DesignLayerList.Remove(gObj);
                        AddToUndoBuffer(gObj, OPType.Delete, NewUndoID, idx, -1);
                        // A half is created only if it has more than 1 point (type 1) or more than
                        // 3 points (type 3).
                        if (iType == 1 && ptsList1.Count > 1 || iType == 3 && ptsList1.Count > 3)
                        {
                            AddPatternBlock(ptsList1, (byte)iType, NewUndoID);
                        }
                        if (iType == 1 && ptsList2.Count > 1 || iType == 3 && ptsList2.Count > 3)
                        {
                            AddPatternBlock(ptsList2, (byte)iType, NewUndoID);
                        }
                        bSplit = true;
                    }
                }
            }
            catch
            {
            }
            return bSplit;
        }

        /// <summary>
        /// Classifies the selected blocks into one group code: 2 for types 0 and 4, 1 for types 1
        /// and 3, 0 for type 2. Nothing selected, a mix of groups, or a first selected block of
        /// another type gives -1. Examples: [1, 3] gives 1, [0, 4] gives 2, [0, 2] gives -1.
        /// Exceptions are swallowed and the code reached so far is returned.
        /// </summary>
        public int AreSameKindPatternsSelected()
        {
            int iResult = -1;
            try
            {
                foreach (GraphicShape gObj in _patternOrderList)
                {
                    if (gObj.Selected)
                    {
                        int iType = gObj.GetBlockType();
                        if (iResult == -1)
                        {
                            if (iType == 0 || iType == 4)
                            {
                                iResult = 2;
                            }
                            else if (iType == 1 || iType == 3)
                            {
                                iResult = 1;
                            }
                            else if (iType == 2)
                            {
                                iResult = 0;
                            }
                            else
                            {
                                return -1;
                            }
                        }
                        else
                        {
                            if (iResult != 2 && (iType == 0 || iType == 4))
                            {
                                return -1;
                            }
                            if (iResult != 1 && (iType == 1 || iType == 3))
                            {
                                return -1;
                            }
                            if (iResult != 0 && iType == 2)
                            {
                                return -1;
                            }
                            if (iType == -1)
                            {
                                return -1;
                            }
                        }
                    }
                }
            }
            catch
            {
            }
            return iResult;
        }

        /// <summary>
        /// Returns the only selected block in the order list, or null. With BlockType 0 or more,
        /// the block must have that type. A selected block of another type still counts and clears
        /// the result, so [3] with BlockType 3 returns the block while [1] or [3, 1] return null. A
        /// negative BlockType accepts any type. Two or more selections always give null.
        /// </summary>
        public GraphicShape IsOnePatternBlockObject(int BlockType)
        {
            int iCount = 0;
            GraphicShape gObj = null;
            try
            {
                foreach (GraphicShape gObj1 in _patternOrderList)
                {
                    if (gObj1.Selected)
                    {
                        if (BlockType >= 0)
                        {
                            if (gObj1.GetBlockType() == BlockType)
                            {
                                gObj = gObj1;
                                iCount++;
                            }
                            else
                            {
                                gObj = null;
                                iCount++;
                            }
                        }
                        else
                        {
                            gObj = gObj1;
                            iCount++;
                        }
                        if (iCount > 1)
                        {
                            return null;
                        }
                    }
                }
            }
            catch
            {
                gObj = null;
            }
            return gObj;
        }

        /// <summary>
        /// Rebuilds the stitch preview layer. After clearing it, and only when bShowStitch is set,
        /// it computes a stitch path for each selected block, or for every block if none is
        /// selected, in pattern order. Neighbouring paths are joined, and each path is added as a
        /// locked, unselectable shapeStitch. The selection is cleared in every case. Returns true
        /// only when showing and the stitch order list is not empty; an exception shows a message
        /// box and returns false.
        /// </summary>
        internal bool ViewBezierBlockStitch(bool bShowStitch, float UnitRealScale)
        {
            try
            {
                ClearStitchLayer();
                if (bShowStitch)
                {
                    PointF Sewing_CP;
                    Sewing_CP = new PointF();

                    List<List<clsStitchPoint>> StitchPointList = new List<List<clsStitchPoint>>();
                    List<GraphicShape> gObjList = new List<GraphicShape>();

                    bool HaveSelection = false;
                    foreach (GraphicShape gObj in _patternOrderList)
                    {
                        if (gObj.Selected)
                        {
                            HaveSelection = true;
                            break;
                        }
                    }

                    foreach (GraphicShape gObj in _patternOrderList)
                    {
                        if (!HaveSelection || (HaveSelection && gObj.Selected))
                        {
                            //Absolute stitch for this pattern 
                            List<clsStitchPoint> pts = gObj.GetStitchPath(UnitRealScale, Sewing_CP);

                            // Paths with fewer than 2 points are dropped and do not move
                            // Sewing_CP. The join logic below reads the last two and first two
                            // points of each kept path.
                            if (pts.Count > 1)
                            {
                                StitchPointList.Add(pts);
                                gObjList.Add(gObj);
                                Sewing_CP = new PointF(pts[pts.Count - 1].Pt.X, pts[pts.Count - 1].Pt.Y);
                            }
                        }
                    }

                    //check distance between stitch position of one pattern and start position of next patern
                    for (int i = 0; i < StitchPointList.Count; i++)
                    {
                        List<clsStitchPoint> ptList = StitchPointList[i];
                        GraphicShape blkObj = gObjList[i];

                        // The last path has no successor, so it is added without any join points.
                        if (i < StitchPointList.Count - 1)
                        {
                            PointF lastPt = ptList[ptList.Count - 2].Pt;
                            PointF lastPt1 = ptList[ptList.Count - 1].Pt;

                            List<clsStitchPoint> ptList1 = StitchPointList[i + 1];
                            PointF firstPt2 = ptList1[0].Pt;
                            PointF firstPt3 = ptList1[1].Pt;

                            bool bDeleteStop = false;
                            // The distances are divided by UnitRealScale, so the 0.3 threshold is
                            // measured in scaled units and not in drawing coordinates.
                            float dist1 = GeoMath.PointsDistance(lastPt, firstPt2) / UnitRealScale;
                            float dist2 = GeoMath.PointsDistance(lastPt1, firstPt3) / UnitRealScale;
                            float dist3 = GeoMath.PointsDistance(lastPt, firstPt3) / UnitRealScale;
                            float dist4 = GeoMath.PointsDistance(lastPt1, firstPt2) / UnitRealScale;
                            // If the last two points of this path match the first two of the next
                            // within 0.3, in the same or in swapped order, the next path loses its
                            // first point and no join point is added.
                            if ((dist1 < 0.3 && dist2 < 0.3) || (dist3 < 0.3 && dist4 < 0.3))
                            {
                                StitchPointList[i + 1].RemoveAt(0);
                                firstPt2 = ptList1[0].Pt;
                                firstPt3 = ptList1[1].Pt;
                                dist4 = GeoMath.PointsDistance(lastPt1, firstPt2) / UnitRealScale;
                                dist2 = GeoMath.PointsDistance(lastPt1, firstPt3) / UnitRealScale;
                                bDeleteStop = true;
                            }
                            if (!bDeleteStop)
                            {
                                // For a type-0 block whose last step is longer than 2 drawing
                                // units, the second-to-last point is appended again when the next
                                // start lies nearer to it than to the last point.
                                if (blkObj.GetBlockType() == 0 && GeoMath.PointsDistance(lastPt, lastPt1) > 2)
                                {
                                    if (dist1 < dist4)
                                    {
                                        clsStitchPoint newStopPt = new clsStitchPoint(lastPt);
                                        ptList.Add(newStopPt);
                                    }
                                }
                                // Otherwise the next path's first point is appended, so this
                                // stitch path runs up to where the next one begins.
                                clsStitchPoint new2Pt = new clsStitchPoint(0, firstPt2);
                                ptList.Add(new2Pt);
                            }

                        }

                        // Type-0 blocks use their block colour and all other types use their line
                        // colour, as ReadPatternFileData does for PenColor.
                        Color stitchColor = blkObj.LSPara.LineColor;
                        if (blkObj.GetBlockType() == 0)
                        {
                            stitchColor = blkObj.BSPara.BlockColor;
                        }
                        shapeStitch shpStitch = new shapeStitch(ptList, stitchColor);
                        shpStitch.NewSizeData();
                        shpStitch.ID = GetAvailableID();

                        shpStitch.Locked = true;
                        shpStitch.CanSelect = false;
                        Add(shpStitch);
                        AddStitchToOrderList(shpStitch);
                    }

                }
                UnselectAll();
                if (bShowStitch && _StitchOrderList.Count > 0)
                {
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "ViewStitch", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        /// <summary>
        /// Returns a new list holding the block objects in pattern order: all of them, or only the
        /// selected ones when bSelected is true.
        /// </summary>
        public List<GraphicShape> GetPatternBlockList(bool bSelected)
        {
            List<GraphicShape> blkList = new List<GraphicShape>();
            foreach (GraphicShape gObj in _patternOrderList)
            {
                if (!bSelected || (bSelected && gObj.Selected))
                {
                    blkList.Add(gObj);
                }
            }
            return blkList;
        }

        /// <summary>
        /// Replaces the pattern order with the given list in its order. An empty list leaves the
        /// order unchanged. The entries are not checked against the layer; RegenPatternOrderList
        /// does that matching by ID.
        /// </summary>
        public void ReorderPatternBlockData(List<GraphicShape> newPatternBlockList)
        {
            try
            {
                if (newPatternBlockList.Count > 0)
                {
                    _patternOrderList.Clear();
                    for (int i = 0; i < newPatternBlockList.Count; i++)
                    {
                        _patternOrderList.Add(newPatternBlockList[i]);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Removes the selected blocks from the pattern order only. Callers remove them from the
        /// layer themselves. The loop runs backwards so RemoveAt does not shift entries not yet
        /// visited.
        /// </summary>
        internal void DeletePatternObject()
        {
            for (int p = _patternOrderList.Count - 1; p >= 0; p--)
            {
                if (_patternOrderList[p].Selected)
                {
                    _patternOrderList.RemoveAt(p);
                }
            }
        }

        /// <summary>
        /// Brings the pattern order back in line with the layer, matching blocks by ID rather than
        /// by reference. The first pass drops order entries whose ID belongs to no block in the
        /// layer. The second pass appends blocks that are in the layer but missing from the order,
        /// in layer order. Entries that survive keep their relative order.
        /// </summary>
        internal void RegenPatternOrderList()
        {
            try
            {
                for (int p = _patternOrderList.Count - 1; p >= 0; p--)
                {
                    bool bFound = false;
                    foreach (GraphicShape gObj in _DesignLayerList)
                    {
                        string strType = gObj.GetType().Name;
                        // Only exact shapeBezierBlock and shapePolylineBlock type names count as
                        // blocks here.
                        if (strType == "shapeBezierBlock" || strType == "shapePolylineBlock")
                        {
                            if (gObj.ID == _patternOrderList[p].ID)
                            {
                                bFound = true;
                                break;
                            }
                        }
                    }
                    if (!bFound)
                    {
                        _patternOrderList.RemoveAt(p);
                    }
                }

                foreach (GraphicShape gObj in _DesignLayerList)
                {
                    string strType = gObj.GetType().Name;
                    if (strType == "shapeBezierBlock" || strType == "shapePolylineBlock")
                    {
                        bool bFound = false;
                        foreach (GraphicShape gObj1 in _patternOrderList)
                        {
                            if (gObj.ID == gObj1.ID)
                            {
                                bFound = true;
                                break;
                            }
                        }
                        if (!bFound)
                        {
                            _patternOrderList.Add(gObj);
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Shows or hides every object in the layer whose type name is exactly shapeOutline.
        /// </summary>
        internal void SetOutlineVisible(bool bVisible)
        {
            try
            {
                for (int i = 0; i < _DesignLayerList.Count; i++)
                {
                    if (_DesignLayerList[i].GetType().Name == "shapeOutline")
                    {
                        _DesignLayerList[i].Visible = bVisible;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Shows or hides every block in the pattern order, the same set that WriteFPD saves.
        /// </summary>
        internal void SetPatternVisible(bool bVisible)
        {
            try
            {
                foreach (GraphicShape gObj in _patternOrderList)
                {
                    gObj.Visible = bVisible;
                }
            }
            catch
            {
            }
        }

        internal void SetPatternTextVisible(bool bVisible)
        {
            try
            {
                //For Toggling PatternText visible
                for (int i = _DesignLayerList.Count - 1; i >= 0; i--)
                {
                    // The search runs from the end of the layer and stops at the first hit, so
                    // only the last shapeTextDesign is toggled.
                    if (_DesignLayerList[i].GetType().Name == "shapeTextDesign")
                    {
                        _DesignLayerList[i].Visible = bVisible;
                        break;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Records a block's old and new start and end points, indices and t values as one
        /// OPType.BlockDirection entry, then marks the data as changed.
        /// </summary>
        public void AddToUndoBuffer_BlockDirection(GraphicShape shapeObj, int UndoID, PointF OldStartPt, PointF NewStartPt, int OldStartIdx, int NewStartIdx, float OldStart_t, float NewStart_t, PointF OldEndPt, PointF NewEndPt, int OldEndIdx, int NewEndIdx, float OldEnd_t, float NewEnd_t)
        {
            UndoObject undoObj = new UndoObject(shapeObj, OPType.BlockDirection, UndoID, OldStartPt, NewStartPt,
                OldStartIdx, NewStartIdx, OldStart_t, NewStart_t, OldEndPt, NewEndPt, OldEndIdx, NewEndIdx, OldEnd_t, NewEnd_t);
            _UndoBuffer.AddUndoObject(undoObj);
            DataIsChanged = true;
        }

        /********* pattern use ***************/
        internal List<shapeTextPattern> GetPatternDataFromFolder(string PatternFolder, float UnitRealScaleX, float UnitRealScaleY)
        {
            // Loads every *.fpd file in the top level of PatternFolder through GetPatternFileData,
            // skipping files that return null, while the wait cursor is shown. A missing folder
            // shows a message and returns an empty list. An exception keeps whatever was loaded so
            // far.
            Cursor.Current = Cursors.WaitCursor;
            List<shapeTextPattern> patternList = new List<shapeTextPattern>();
            try
            {
                if (Directory.Exists(PatternFolder))
                {
                    string[] sFiles = Directory.GetFiles(PatternFolder, "*.fpd");

                    for (int i = 0; i < sFiles.Length; i++)
                    {
                        if (File.Exists(sFiles[i]))
                        {
                            shapeTextPattern patternObj = GetPatternFileData(sFiles[i], UnitRealScaleX, UnitRealScaleY);

                            if (patternObj != null)
                            {
                                patternList.Add(patternObj);
                            }

                        }
                    }
                }
                else
                {
                    MessageBox.Show("The Folder : \"" + PatternFolder + "\" does not exist !!");
                }
            }
            catch
            {
            }
            Cursor.Current = Cursors.Arrow;
            return patternList;
        }

        /// <summary>
        /// Reads one pattern file into a shapeTextPattern, or returns null. The lowercased
        /// extension, prefixed with "IXNORIO:", is checked by WorkArea.ReadFontPatternFileHead,
        /// which returns the file's version string, and an empty string rejects the file. A name
        /// without a '.' returns null before any file is opened. A file with no readable blocks
        /// shows an error and returns null. An exception shows a message, closes the stream and
        /// returns null.
        /// </summary>
        public shapeTextPattern GetPatternFileData(string FileName, float UnitRealScaleX, float UnitRealScaleY)
        {
            shapeTextPattern FPObj = null;
            FileStream stream = null;
            try
            {
                string EXTName;
                int i1 = FileName.LastIndexOf('.');
                if (i1 >= 0)
                {
                    EXTName = FileName.Substring(i1 + 1, FileName.Length - i1 - 1);
                }
                else
                {
                    return null;
                }
                string strPatternType = "IXNORIO:" + EXTName.ToLower();

                stream = File.OpenRead(FileName);
                BinaryReader reader = new BinaryReader(stream);

                string sVersion = WorkArea.ReadFontPatternFileHead(reader, strPatternType);

                if (sVersion == "")
                {
                    reader.Close();
                    return null;
                }

                // Only the block section of the file is read; outlines and images after it are
                // not.
                List<clsPatternBlockData> blockDataList = ReadPatternFileData(reader, UnitRealScaleX, UnitRealScaleY, sVersion);
                if (blockDataList.Count > 0)
                {
                    FPObj = new shapeTextPattern(1, 1, blockDataList);
                }
                else
                {
                    MessageBox.Show("This file format is incorrect !", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                reader.Close();
                stream.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Exception:" + ex.Message, "GetPatternFileData Error");
                if (stream != null)
                    stream.Close();
            }
            return FPObj;
        }

        /// <summary>
        /// Reads an Int32 block count, then for each block a type byte and its data, and turns each
        /// block that reads successfully into a clsPatternBlockData. The blocks are only used to
        /// fill those records; nothing is added to the layer or the pattern order. A block that
        /// fails ReadFPDFile is disposed and left out. An exception ends the loop, and the records
        /// read so far are returned.
        /// </summary>
        internal List<clsPatternBlockData> ReadPatternFileData(BinaryReader reader, float RealScaleX, float RealScaleY, string sVersion)
        {
            List<clsPatternBlockData> blkDataList = new List<clsPatternBlockData>();
            try
            {
                int iBlockCount = reader.ReadInt32();
                for (int i = 0; i < iBlockCount; i++)
                {
                    byte blockType = reader.ReadByte();
                    if (blockType == 0 || blockType == 3)
                    {
                        shapeBezierBlock blkObj = new shapeBezierBlock(blockType);
                        if (blkObj.ReadFPDFile(reader, RealScaleX, RealScaleY, sVersion))
                        {
                            if (blockType == 0)
                            {
                                blkObj.PenColor = blkObj.BSPara.BlockColor;
                            }
                            else if (blockType == 3)
                            {
                                blkObj.PenColor = blkObj.LSPara.LineColor;
                            }
                            List<PointF> ptsList = blkObj.GetPointList(false);


                            PointF fdPt, fcPt;
                            int fdPtType, fcPtType;
                            float fdPt_t, fcPt_t;
                            // The direction start and end types and t values go into the record,
                            // while the points fdPt and fcPt are not stored.
                            blkObj.GetDirectionStartEnd(out fdPt, out fcPt, out fdPtType, out fcPtType, out fdPt_t, out fcPt_t);
                            clsPatternBlockData blkData = new clsPatternBlockData((byte)blockType, ptsList, fdPtType, fcPtType, fdPt_t, fcPt_t, blkObj.bLongStitch, blkObj.bStitchOutline, blkObj.BSPara, blkObj.LSPara);
                            blkDataList.Add(blkData);
                        }
                        else
                        {
                            blkObj.Dispose();
                        }

                    }
                    else if (blockType == 1 || blockType == 2 || blockType == 4)
                    {
                        shapePolylineBlock blkObj = new shapePolylineBlock(blockType);
                        if (blkObj.ReadFPDFile(reader, RealScaleX, RealScaleY, sVersion))
                        {
                            blkObj.ID = GetAvailableID();
                            blkObj.PenColor = blkObj.LSPara.LineColor;

                            List<PointF> ptsList = blkObj.GetPointList(false);

                            PointF fdPt, fcPt;
                            int fdPtType, fcPtType;
                            float fdPt_t, fcPt_t;
                            blkObj.GetDirectionStartEnd(out fdPt, out fcPt, out fdPtType, out fcPtType, out fdPt_t, out fcPt_t);
                            clsPatternBlockData blkData = new clsPatternBlockData((byte)blockType, ptsList, fdPtType, fcPtType, fdPt_t, fcPt_t, blkObj.bLongStitch, blkObj.bStitchOutline, blkObj.BSPara, blkObj.LSPara);

                            blkDataList.Add(blkData);
                        }
                        else
                        {
                            blkObj.Dispose();
                        }
                    }
                }

            }
            catch
            {
            }
            return blkDataList;
        }

        /// <summary>
        /// Writes blocks in pattern order, then outlines, then images, matching the layout
        /// ReadFPD_1_0 expects. An exception is passed on to the caller, which reports the
        /// failed save.
        /// </summary>
        internal void WriteFPD(BinaryWriter writer, float RealScaleX, float RealScaleY)
        {
            try
            {
                //Pattern blocks
                writer.Write(_patternOrderList.Count);
                // The block count covers the whole pattern order, and each block then writes its
                // own data in order.
                foreach (GraphicShape gObj in _patternOrderList)
                {
                    int k = gObj.GetBlockType();
                    if (k == 0 || k == 3)
                    {
                        shapeBezierBlock blkObj = (shapeBezierBlock)gObj;
                        blkObj.WriteFPDFile(writer, RealScaleX, RealScaleY);
                    }
                    else if (k == 1 || k == 2 || k == 4)
                    {
                        shapePolylineBlock blkObj = (shapePolylineBlock)gObj;
                        blkObj.WriteFPDFile(writer, RealScaleX, RealScaleY);
                    }
                }

                // Outlines and images are gathered by exact type name in layer order, because
                // unlike blocks they have no order list.
                List<shapeOutline> outlineList = new List<shapeOutline>();
                List<shapeImage> imgList = new List<shapeImage>();
                foreach (GraphicShape gObj in _DesignLayerList)
                {
                    string strType = gObj.GetType().Name;
                    if (strType == "shapeOutline")
                    {
                        outlineList.Add((shapeOutline)gObj);
                    }
                    else if (strType == "shapeImage")
                    {
                        imgList.Add((shapeImage)gObj);
                    }
                }

                //Pattern Outline
                writer.Write(outlineList.Count);
                // Each outline is written as an Int32 point count followed by X/scale and -Y/scale
                // floats. Example: (30, -20) with both scales 10 writes 3 and 2, and ReadFPD_1_0
                // turns these back into (30, -20).
                foreach (shapeOutline baseline in outlineList)
                {
                    List<PointF> ptsList = baseline.GetPointList(true);
                    if (ptsList.Count > 0)
                    {
                        writer.Write(ptsList.Count);
                        for (int i = 0; i < ptsList.Count; i++)
                        {
                            float ptx = (ptsList[i].X) / RealScaleX;
                            float pty = (-ptsList[i].Y) / RealScaleY; //Invert Y-axle
                            writer.Write(ptx);
                            writer.Write(pty);
                        }
                    }
                }

                //Pattern Image
                writer.Write(imgList.Count);
                // Each image writes its own record, which ReadFPD_1_0 reads as a string followed
                // by the image's ReadFPDFile data.
                foreach (shapeImage imgObj in imgList)
                {
                    imgObj.WriteFPDFile(writer, RealScaleX, RealScaleY);
                }
            }
            catch
            {
                throw;
            }
        }

        internal bool ReadFPD(BinaryReader reader, float RealScaleX, float RealScaleY, string sVersion)
        {
            // Versions "1.0" and "1.1" share one layout, and any other version returns false
            // before anything is read.
            if (sVersion == "1.0" || sVersion == "1.1")
            {
                return ReadFPD_1_0(reader, RealScaleX, RealScaleY, sVersion);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Loads blocks, outlines and images into the current layer. The pattern order is cleared
        /// first, but the layer is not, so loaded shapes join whatever is already there. Each block
        /// is inserted at the front of the layer, so the layer ends up in reverse file order, while
        /// the pattern order keeps file order. An unknown block type byte or any exception returns
        /// false, and shapes already loaded stay in place.
        /// </summary>
        internal bool ReadFPD_1_0(BinaryReader reader, float RealScaleX, float RealScaleY, string sVersion)
        {
            try
            {
                _patternOrderList.Clear();
                //Pattern blocks
                int iLayers = reader.ReadInt32();
                for (int i = 0; i < iLayers; i++)
                {
                    byte blockType = reader.ReadByte();
                    if (blockType == 0 || blockType == 3)
                    {
                        shapeBezierBlock blkObj = new shapeBezierBlock(blockType);
                        if (blkObj.ReadFPDFile(reader, RealScaleX, RealScaleY, sVersion))
                        {
                            // The block is selected only while it is sized, given an ID and
                            // inserted into both lists, and is left unselected.
                            blkObj.Selected = true;
                            blkObj.NewSizeData();
                            blkObj.ID = GetAvailableID();
                            if (blockType == 0)
                            {
                                blkObj.PenColor = blkObj.BSPara.BlockColor;
                            }
                            else if (blockType == 3)
                            {
                                blkObj.PenColor = blkObj.LSPara.LineColor;
                            }
                            _DesignLayerList.Insert(0, blkObj);
                            _patternOrderList.Add(blkObj);
                            blkObj.Selected = false;
                        }
                        else
                        {
                            blkObj.Dispose();
                        }
                    }
                    else if (blockType == 1 || blockType == 2 || blockType == 4)
                    {
                        shapePolylineBlock blkObj = new shapePolylineBlock(blockType);
                        if (blkObj.ReadFPDFile(reader, RealScaleX, RealScaleY, sVersion))
                        {
                            blkObj.Selected = true;
                            blkObj.NewSizeData();
                            blkObj.ID = GetAvailableID();
                            blkObj.PenColor = blkObj.LSPara.LineColor;
                            _DesignLayerList.Insert(0, blkObj);
                            _patternOrderList.Add(blkObj);
                            blkObj.Selected = false;
                        }
                        else
                        {
                            blkObj.Dispose();
                        }
                    }
                    else
                    {
                        return false;
                    }
                }

                //Pattern Outline
                int iPolyCount = reader.ReadInt32();
                for (int i = 0; i < iPolyCount; i++)
                {
                    int iPointCount = reader.ReadInt32();
                    // Outlines with a count of 0 have no point data and are skipped; the rest are
                    // drawn in blue and appended to the end of the layer.
                    if (iPointCount > 0)
                    {
                        List<PointF> ptsList = new List<PointF>();
                        for (int j = 0; j < iPointCount; j++)
                        {
                            float ptx = reader.ReadSingle() * RealScaleX;
                            // The Y value is negated back while scaling, which reverses the
                            // inversion done in WriteFPD.
                            float pty = -reader.ReadSingle() * RealScaleY;
                            PointF pt = new PointF(ptx, pty);
                            ptsList.Add(pt);
                        }
                        shapeOutline baseline = new shapeOutline(ptsList, Color.Blue);
                        baseline.ID = GetAvailableID();
                        _DesignLayerList.Add(baseline);
                    }
                }

                {
                    //Pattern Images
                    int ImgCount = reader.ReadInt32();
                    for (int i = 0; i < ImgCount; i++)
                    {
                        // The format string is read so the reader sits at the image data; the
                        // value is not used further here.
                        string ImgFormat = reader.ReadString();
                        shapeImage imgObj = new shapeImage();
                        // Images that read successfully are added with Add, and failed ones are
                        // disposed.
                        if (imgObj.ReadFPDFile(reader, RealScaleX, RealScaleY, sVersion))
                        {
                            Add(imgObj);
                        }
                        else
                        {
                            imgObj.Dispose();
                        }
                    }
                }
                return true;
            }
            catch
            {
                return false;
            }

        }
    }
}
