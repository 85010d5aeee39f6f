/*
 * Turns letter designs into embroidery stitch paths and manages the font objects kept in the
 * design layer list. GetLetterBlockStitch stitches one letter block at a time and picks fill,
 * line, Bezier or jump stitching by block type. Callers pass each block's last stitch as the start
 * point of the next block, and a shared rule decides whether to drop or add joining points between
 * blocks. Outlines traced from an image, or taken from font objects, become outline stitches that
 * follow the blocks. Font data is stored as an Int32 count followed by each font's own record. The
 * later regions gather outline points inside a drawn polygon into one selected Bezier path, and
 * turn a selected pattern block into a closed block with undo records.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using CommonLib;


namespace WorkSystem
{
    public partial class GraphicsList
    {

        #region 文字繡圖

        /// <summary>
        /// Traces the outlines of the single selected image object and adds them as
        /// shapeFontOutline objects. Traced points are offset by the top-left of the image
        /// rectangle and flattened. They are rotated around the image center only when Rotation is
        /// positive. Nothing is added if there is no single image or no outline is found, and any
        /// exception is swallowed.
        /// </summary>
        public void GetFontImageOutline()
        {
            try
            {
                shapeImage imgShape = IsOneImageObject();
                if (imgShape != null)
                {
                    Bitmap bmpImage = imgShape.GetEditImage();
                    List<List<PointF>> lineList = GetImageOutline(bmpImage, imgShape.SizeRectangle.X, imgShape.SizeRectangle.Y, false);
                    if (lineList.Count > 0)
                    {
                        List<shapeFontOutline> addObjList = new List<shapeFontOutline>();
                        for (int i = 0; i < lineList.Count; i++)
                        {
                            List<PointF> endPts = GeoMath.FlattenCurve(lineList[i], ZH_StitchGlobal.VectorPathType.Curve, false, 1f);
                            if (imgShape.Rotation > 0)
                            {
                                for (int j = 0; j < endPts.Count; j++)
                                {
                                    // Rotation is applied to the flattened polyline points, so
                                    // each stored outline already carries the image's rotation.
                                    PointF rotatePt = GeoMath.Rotate(endPts[j], imgShape.Center, imgShape.Rotation);
                                    endPts[j] = rotatePt;
                                }
                            }

                            shapeFontOutline obj = new shapeFontOutline(endPts);
                            obj.ID = GetAvailableID();
                            addObjList.Add(obj);
                        }
                        // Adds the outlines in order of increasing left edge by repeatedly taking
                        // the one with the smallest SizeRectangle.X. The strict comparison keeps
                        // the earlier one on ties. Example: left edges 30, 10, 20 are added as 10,
                        // 20, 30.
                        while (addObjList.Count > 0)
                        {
                            int idx1 = 0;
                            float minX = addObjList[0].SizeRectangle.X;
                            for (int i = 1; i < addObjList.Count; i++)
                            {
                                if (addObjList[i].SizeRectangle.X < minX)
                                {
                                    idx1 = i;
                                    minX = addObjList[i].SizeRectangle.X;
                                }
                            }
                            Add(addObjList[idx1]);
                            addObjList.RemoveAt(idx1);
                        }
                    }
                }
            }
            catch { }
        }

        #region 文字繡圖
        /// <summary>
        /// Draws a preview of a font's stitches straight onto the given Graphics without adding any
        /// object to the list. Each block that is not deleted is stitched starting where the
        /// previous drawn block ended. When bOutline is set, the outlines are then stitched from
        /// that same point. Errors are swallowed.
        /// </summary>
        internal void DrawFontStitches(shapeFont FontObj, short RegionStitchType, float StitchGauge, float StitchLength, bool bOutline, float UnitRealScale, Graphics g, float ZoomFactor, PointF Pan)
        {
            try
            {
                PointF sp = new PointF();
                bool bDesignError = false;
                List<clsFontDesignerData> blockList = FontObj.GetStitchBlockList();
                for (int i = 0; i < blockList.Count; i++)
                {
                    if (blockList[i].IsBlockDeleted == false)
                    {
                        clsLetterBlockData BlockData = new clsLetterBlockData();
                        BlockData.BlockType = blockList[i].DesignData.BlockType;
                        BlockData.BlockPts = blockList[i].DesignData.GetPointList(false);
                        if (blockList[i].Skeleton != null)
                            BlockData.SkeletonPts = blockList[i].Skeleton.GetPointList(false);

                        // Passes true for bLongStitch, so fill blocks come back with every stitch
                        // coded LongJump by GetBlockFillStitchList.
                        List<clsStitchPoint> calcSts = GetLetterBlockStitch(BlockData, RegionStitchType, StitchGauge, StitchLength, true, UnitRealScale, sp);
                        if (calcSts.Count > 1)
                        {
                            shapeStitch blockStitch = new shapeStitch(calcSts, Color.Black);
                            blockStitch.NewSizeData();
                            blockStitch.Draw(g, ZoomFactor, Pan);
                            // sp carries the last stitch forward as the start point of the next
                            // block and, after the loop, of the outline path.
                            sp = new PointF(calcSts[calcSts.Count - 1].Pt.X, calcSts[calcSts.Count - 1].Pt.Y);
                        }
                        else
                        {
                            // A block that yields fewer than two stitches sets the error flag. The
                            // loop still continues, and the warning is shown once after all
                            // blocks.
                            bDesignError = true;
                        }
                    }
                }

                if (bDesignError)
                {
                    MessageBox.Show("「" + FontObj.Text + "」design error !",
                      "Design Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }

                List<List<PointF>> lineList = new List<List<PointF>>();
                List<shapeFontOutline> outlineList = FontObj.GetOutlineList();
                // Outlines are collected from the last entry to the first, so the outline path
                // receives them in reverse list order.
                for (int i = outlineList.Count - 1; i >= 0; i--)
                {
                    shapeFontOutline outline = outlineList[i];
                    lineList.Add(outline.GetPointList(false));
                }
                if (bOutline && lineList.Count > 0)
                {
                    List<clsStitchPoint> stsList = CreateTextOutlineStitchPath(lineList, CommonLib.ZH_StitchGlobal.LineStitchOptionType.Natural,
                                      1, sp, StitchLength, UnitRealScale, 0, 0, false);
                    if (stsList.Count > 0)
                    {
                        shapeStitch outlineStitch = new shapeStitch(stsList, Color.Black);
                        outlineStitch.NewSizeData();
                        outlineStitch.Draw(g, ZoomFactor, Pan);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Rebuilds the stitch layer for the current font, clearing it first. When bShowStitch is
        /// set, all entries of _fontBlockList that are not deleted are joined into one locked,
        /// unselectable stitch shape. With bOutline, the shapeFontOutline objects in the design
        /// list become a second shape that starts where the blocks end. Returns true only when
        /// stitches were requested and the stitch order list is not empty. An exception shows a
        /// message and returns false.
        /// </summary>
        internal bool ViewFontStitch(short RegionStitchType, float StitchGauge, float StitchLength, 
            bool bShowStitch, bool bOutline, float UnitRealScale)
        {
            try
            {
                ClearStitchLayer();
                if (bShowStitch)
                {
                    PointF lastPos = new PointF(), currPos = new PointF(), sp = new PointF();
                    List<clsStitchPoint> calcSts = new List<clsStitchPoint>();
                    for (int i = 0; i < _fontBlockList.Count; i++)
                    {
                        if (_fontBlockList[i].IsBlockDeleted == false)
                        {
                            clsLetterBlockData BlockData = new clsLetterBlockData();
                            BlockData.BlockType = _fontBlockList[i].DesignData.BlockType;
                            BlockData.BlockPts = _fontBlockList[i].DesignData.GetPointList(false);
                            // Unlike DrawFontStitches, this passes no skeleton when the block's
                            // skeleton is flagged as deleted.
                            if ((_fontBlockList[i].IsSkeletonDeleted == false) && (_fontBlockList[i].Skeleton != null))
                                BlockData.SkeletonPts = _fontBlockList[i].Skeleton.GetPointList(false);

                            List<clsStitchPoint> sts = GetLetterBlockStitch(BlockData, RegionStitchType, StitchGauge, StitchLength, 
                                                            false, UnitRealScale, sp);
                            // Blocks with two or fewer stitches are skipped. This keeps at least
                            // two stitches in the block even after the joining step drops one.
                            if (sts.Count > 2)
                            {
                                PointF startPt = sts[0].Pt;
                                PointF endPt = sts[1].Pt;
                                bool bRemoveFirstPoints = false;
                                // Compares the last two stitches of the path so far (lastPos,
                                // currPos) with the first two of the new block. Distances are
                                // divided by UnitRealScale before being checked against 0.3. If
                                // both pairs are within 0.3, in the same or crossed order, the
                                // block repeats the path's final stitch pair. Its first stitch is
                                // then dropped and no joining point is added.
                                if (i > 0 && calcSts.Count > 1)
                                {
                                    lastPos = calcSts[calcSts.Count - 2].Pt;
                                    currPos = calcSts[calcSts.Count - 1].Pt;
                                    float length1 = GeoMath.PointsDistance(lastPos, startPt) / UnitRealScale;
                                    float length2 = GeoMath.PointsDistance(currPos, endPt) / UnitRealScale;
                                    float length3 = GeoMath.PointsDistance(lastPos, endPt) / UnitRealScale;
                                    float length4 = GeoMath.PointsDistance(currPos, startPt) / UnitRealScale;
                                    if ((length1 < 0.3f && length2 < 0.3f) ||
                                        ((length3 < 0.3f && length4 < 0.3f)))
                                    {
                                        sts.RemoveAt(0);
                                        startPt = sts[0].Pt;
                                        endPt = sts[1].Pt;
                                        length4 = GeoMath.PointsDistance(currPos, startPt) / UnitRealScale;
                                        length2 = GeoMath.PointsDistance(currPos, endPt) / UnitRealScale;
                                        bRemoveFirstPoints = true;
                                    }
                                    // When the block's start is closer to the second-last stitch
                                    // than to the last one, a copy of lastPos is appended so the
                                    // path steps back first. Example: lastPos (0,0), currPos
                                    // (10,0) and startPt (1,0) at scale 1 give length1 1 and
                                    // length4 9, so (0,0) is appended.
                                    if (bRemoveFirstPoints == false && (length1 < length4))
                                    {
                                        clsStitchPoint newLastSt = new clsStitchPoint(lastPos);
                                        calcSts.Add(newLastSt);
                                    }
                                }
                                // Every block after the first that kept its first stitch is
                                // reached through an explicit StitchLine point at its start,
                                // however short the gap.
                                if (i > 0 && bRemoveFirstPoints == false)
                                {
                                    clsStitchPoint newSt = new clsStitchPoint(CodeTypes.StitchLine, startPt);
                                    calcSts.Add(newSt);
                                }

                                for (int j = 0; j < sts.Count; j++)
                                {
                                    calcSts.Add(sts[j]);
                                }
                                sp = new PointF(calcSts[calcSts.Count - 1].Pt.X, calcSts[calcSts.Count - 1].Pt.Y);
                            }
                        }
                    }
                    // Only a path of at least two points becomes a shape. sp moves to its last
                    // stitch so the outline path starts there.
                    if (calcSts.Count > 1)
                    {
                        shapeStitch blockStitch = new shapeStitch(calcSts, Color.Black);
                        blockStitch.NewSizeData();
                        blockStitch.ID = GetAvailableID();
                        blockStitch.Locked = true;
                        blockStitch.CanSelect = false;
                        // The shape goes into both the object list and the stitch order list, and
                        // the return value tests the order list.
                        this.Add(blockStitch);
                        this.AddStitchToOrderList(blockStitch);
                        sp = new PointF(calcSts[calcSts.Count - 1].Pt.X, calcSts[calcSts.Count - 1].Pt.Y);
                    }

                    if (bOutline)
                    {
                        List<List<PointF>> lineList = new List<List<PointF>>();
                        // Scans the design list from back to front by exact type name, so only
                        // objects whose runtime type is exactly shapeFontOutline are collected.
                        for (int i = _DesignLayerList.Count - 1; i >= 0; i--)
                        {
                            string objName = _DesignLayerList[i].GetType().Name;
                            if (objName == "shapeFontOutline")
                            {
                                shapeFontOutline outline = (shapeFontOutline)_DesignLayerList[i];
                                lineList.Add(outline.GetPointList(false));
                            }
                        }
                        if (lineList.Count > 0)
                        {
                            List<clsStitchPoint> stsList = CreateTextOutlineStitchPath(lineList, CommonLib.ZH_StitchGlobal.LineStitchOptionType.Natural, 
                                                        1, sp, StitchLength, UnitRealScale, 0, 0, false);
                            if (stsList.Count > 0)
                            {
                                shapeStitch outlineStitch = new shapeStitch(stsList, Color.Black);
                                outlineStitch.NewSizeData();
                                outlineStitch.ID = GetAvailableID();
                                outlineStitch.Locked = true;
                                outlineStitch.CanSelect = false;
                                this.Add(outlineStitch);
                                this.AddStitchToOrderList(outlineStitch);
                            }
                        }
                    }
                }
                // Selection is cleared whether or not any stitches were built.
                this.UnselectAll();
                if (bShowStitch && _StitchOrderList.Count > 0)
                    return true;
                else
                    return false;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "ViewStitch",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        /// <summary>
        /// Builds one continuous stitch path for a list of letter blocks with the same joining rule
        /// as ViewFontStitch. The difference is that a joining StitchLine point is added only when
        /// the gap to the next block exceeds 120 scaled units. An exception shows a message and
        /// returns the path built up to that point.
        /// </summary>
        internal List<clsStitchPoint> GetLetterStitchPath(List<clsLetterBlockData> BlockDataList, short RegionStitchType,
                float StitchGauge, float StitchLength, bool bLongStitch, float UnitRealScale)
        {
            List<clsStitchPoint> stitchPath = new List<clsStitchPoint>();
            try
            {
                PointF sp = new PointF();
                PointF lastPoint = new PointF(), currPoint = new PointF();
                for (int i = 0; i < BlockDataList.Count; i++)
                {
                    List<clsStitchPoint> calcSts = GetLetterBlockStitch(BlockDataList[i], RegionStitchType, StitchGauge, StitchLength,
                                                                            bLongStitch, UnitRealScale, sp);
                    if (calcSts.Count > 2)
                    {
                        PointF startPt = calcSts[0].Pt;
                        PointF endPt = calcSts[1].Pt;
                        bool bRemoveFirstPoints = false;
                        if (i > 0 && stitchPath.Count > 1)
                        {
                            lastPoint = stitchPath[stitchPath.Count - 2].Pt;
                            currPoint = stitchPath[stitchPath.Count - 1].Pt;
                            float length1 = GeoMath.PointsDistance(lastPoint, startPt) / UnitRealScale;
                            float length2 = GeoMath.PointsDistance(currPoint, endPt) / UnitRealScale;
                            float length3 = GeoMath.PointsDistance(lastPoint, endPt) / UnitRealScale;
                            float length4 = GeoMath.PointsDistance(currPoint, startPt) / UnitRealScale;
                            if ((length1 < 0.3f && length2 < 0.3f) ||
                                ((length3 < 0.3f && length4 < 0.3f)))
                            {
                                calcSts.RemoveAt(0);
                                startPt = calcSts[0].Pt;
                                endPt = calcSts[1].Pt;
                                length4 = GeoMath.PointsDistance(currPoint, startPt) / UnitRealScale;
                                length2 = GeoMath.PointsDistance(currPoint, endPt) / UnitRealScale;
                                bRemoveFirstPoints = true;
                            }
                            if (bRemoveFirstPoints == false && (length1 < length4))
                            {
                                clsStitchPoint newLastSt = new clsStitchPoint(lastPoint);
                                stitchPath.Add(newLastSt);
                                // After stepping back to lastPoint, currPoint is moved there too,
                                // so the gap test below measures from the point the path now ends
                                // on.
                                currPoint = lastPoint;
                            }
                            if (bRemoveFirstPoints == false)
                            {
                                // Example: at UnitRealScale 1, a path ending at (0,0) and a block
                                // starting at (200,0) are 200 apart, which is over 120, so a
                                // StitchLine point is added at (200,0). A block starting at
                                // (100,0) would follow directly with no extra point.
                                if ((GeoMath.PointsDistance(currPoint, startPt) / UnitRealScale) > 120)
                                {
                                    clsStitchPoint newSt = new clsStitchPoint(CodeTypes.StitchLine, startPt);
                                    stitchPath.Add(newSt);
                                }
                            }
                        }
                        for (int j = 0; j < calcSts.Count; j++)
                        {
                            stitchPath.Add(calcSts[j]);
                        }
                        // sp follows the new path end, so the next block is stitched starting from
                        // here.
                        sp = new PointF(stitchPath[stitchPath.Count - 1].Pt.X, stitchPath[stitchPath.Count - 1].Pt.Y);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "GetLetterStitchPath",
                   MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            return stitchPath;
        }

        /// <summary>
        /// Picks the stitching by BlockType. Type 0 is a fill between the block outline and its
        /// skeleton and needs at least three block points and one skeleton point. Types 1 and 3 are
        /// stitched along the points as linear or Bezier paths, and type 2 becomes a jump line
        /// list. Any other type, a point count too small, or an exception gives an empty list.
        /// prePt is used only by the fill.
        /// </summary>
        internal List<clsStitchPoint> GetLetterBlockStitch(clsLetterBlockData BlockData, short RegionStitchType,
            float StitchGauge, float StitchLength, bool bLongStitch, float UnitRealScale, PointF prePt)
        {
            List<clsStitchPoint> StitchPath = new List<clsStitchPoint>();
            try
            {
                List<PointF> BlockPts = BlockData.BlockPts;
                List<PointF> SkLinePts = BlockData.SkeletonPts;
                if (BlockData.BlockType == 0)
                {
                    if (BlockPts.Count > 2 && SkLinePts.Count > 0)
                    {
                        StitchPath = GetBlockFillStitchList(BlockPts, SkLinePts, RegionStitchType, StitchGauge, 
                                        StitchLength, bLongStitch, UnitRealScale, prePt);
                    }
                }
                else if (BlockData.BlockType == 1 || BlockData.BlockType == 3)
                {
                    CommonLib.ZH_StitchGlobal.VectorPathType pathType = ZH_StitchGlobal.VectorPathType.Linear;
                    if (BlockData.BlockType == 3)
                        pathType = ZH_StitchGlobal.VectorPathType.Bezier;

                    // The interpolation limit scales with the unit: at UnitRealScale 10 it is 200.
                    float maxInterpolateDist = 20f * UnitRealScale;
                    StitchPath = Functions.GetStitchLineList(BlockPts, pathType, 1, 
                                        false, true, maxInterpolateDist, bLongStitch, UnitRealScale);
                }
                else if (BlockData.BlockType == 2)
                {
                    StitchPath = Functions.GetJumpLineList(BlockPts);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "GetLetterBlockStitch",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            return StitchPath;
        }

        /// <summary>
        /// Checks a fill block against its skeleton. On success it trims the skeleton in place and
        /// records on ShapeData the block edges where the skeleton enters and leaves. The caller's
        /// SkLine list is modified. Too few points returns false with no message, while wrong
        /// crossings show a warning and return false.
        /// </summary>
        internal bool IsFontBlockDataCorrect(List<PointF> BlockData, List<PointF> SkLine, TextProcess.clsShapeData ShapeData)
        {
            try
            {
                if (BlockData.Count < 3 || SkLine.Count < 2)
                    return false;

                List<PointF> intersectPointsList = new List<PointF>();
                List<int> intersectSegmentIdx = new List<int>();
                List<int> SkLinePointsIdx = new List<int>();

                PointF endPt = SkLine[0];
                PointF startPt = new PointF(0.0f, 0.0f);
                // Walks each skeleton segment and gathers its crossings with the block polygon
                // into intersectPointsList and intersectSegmentIdx. It also records the index of
                // every skeleton segment that crosses at all.
                for (int i = 1; i < SkLine.Count; i++)
                {
                    startPt = SkLine[i];
                    if (GeoMath.IsIntersectWithLineList(endPt, startPt, BlockData, intersectPointsList, intersectSegmentIdx))
                        SkLinePointsIdx.Add(i - 1);
                    endPt = startPt;
                }
                // Counted over the whole skeleton, there must be exactly two crossings with the
                // block edge.
                if (intersectPointsList.Count != 2)
                {
                    MessageBox.Show("Midline must intersect at two points with the Block !",
                        "Midline", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }

                // Two crossings on the same block edge are rejected.
                if (intersectSegmentIdx[0] == intersectSegmentIdx[1])
                {
                    MessageBox.Show("Midline must intersect in two different side of the Block !",
                       "Midline", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }

                float distance1 = GeoMath.PointsDistance(SkLine[0], intersectPointsList[0]);
                float distance2 = GeoMath.PointsDistance(SkLine[0], intersectPointsList[1]);
                // Orders the crossings so the first is nearer the skeleton's start. Their edge
                // indexes are reversed as well so each stays paired with its point.
                if (distance1 > distance2)
                {
                    intersectPointsList.Reverse();
                    intersectSegmentIdx.Reverse();
                }

                // With only one crossing segment, both crossings lie on it and replace the first
                // two skeleton points.
                if (SkLinePointsIdx.Count == 1)
                {
                    SkLine[0] = intersectPointsList[0];
                    SkLine[1] = intersectPointsList[1];
                }
                else
                {
                    // Otherwise the end point of the second crossing segment becomes the second
                    // crossing and all later points are removed. Then the start point of the first
                    // crossing segment becomes the first crossing and all earlier points are
                    // removed. Example: points P0 to P4 crossing on segments 0 and 3 become I1,
                    // P1, P2, P3, I2.
                    for (int i = SkLine.Count - 1; i >= 0; i--)
                    {
                        if (i == SkLinePointsIdx[1] + 1)
                        {
                            SkLine[i] = intersectPointsList[1];
                            SkLine.RemoveRange(i + 1, SkLine.Count - (i + 1));
                            break;
                        }
                    }
                    for (int i = 0; i < SkLine.Count; i++)
                    {
                        if (i == SkLinePointsIdx[0])
                        {
                            SkLine[i] = intersectPointsList[0];
                            SkLine.RemoveRange(0, i);
                            break;
                        }
                    }
                }

                // The head edge runs from BlockData[idx1] to the next point and wraps to index 0
                // after the last point. Example: with six block points and idx1 5, the head pair
                // is points 5 and 0.
                int idx1 = intersectSegmentIdx[0];
                ShapeData.HeadSKLP1 = BlockData[idx1];
                ShapeData.HeadSKLPidx1 = idx1;
                if (idx1 == BlockData.Count - 1)
                {
                    ShapeData.HeadSKLP2 = BlockData[0];
                    ShapeData.HeadSKLPidx2 = 0;
                }
                else
                {
                    ShapeData.HeadSKLP2 = BlockData[idx1 + 1];
                    ShapeData.HeadSKLPidx2 = idx1 + 1;
                }

                // The tail edge is stored in reverse: TailSKLP2 is the edge's first point and
                // TailSKLP1 the point after it, again wrapping to 0.
                int idx2 = intersectSegmentIdx[1];
                ShapeData.TailSKLP2 = BlockData[idx2];
                ShapeData.TailSKLPidx2 = idx2;
                if (idx2 == BlockData.Count - 1)
                {
                    ShapeData.TailSKLP1 = BlockData[0];
                    ShapeData.TailSKLPidx1 = 0;
                }
                else
                {
                    ShapeData.TailSKLP1 = BlockData[idx2 + 1];
                    ShapeData.TailSKLPidx1 = idx2 + 1;
                }

                // The block outline is appended to ShapeData.SDList before SKLPPointsMatching runs
                // on the head and tail data set above.
                ShapeData.SDList.Add(BlockData);
                ShapeData.SKLPPointsMatching();
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "IsFontBlockDataCorrect",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            return false;
        }

        /// <summary>
        /// Builds fill stitches for one block. IsFontBlockDataCorrect first checks the block and
        /// trims the skeleton. The trimmed points are then copied into ShapeData.SKData with no
        /// breaks, and TextProcess.clsStitchPath.StitchPath is run from prePt. A block that fails
        /// the check gives an empty list.
        /// </summary>
        internal List<clsStitchPoint> GetBlockFillStitchList(List<PointF> BlockData, List<PointF> SkLine, short RegionStitchType,
            float StitchGauge, float StitchLength, bool bLongStitch, float UnitRealScale, PointF prePt)
        {
            List<clsStitchPoint> StitchPath = new List<clsStitchPoint>();
            try
            {
                TextProcess.clsShapeData ShapeData = new TextProcess.clsShapeData();
                if (IsFontBlockDataCorrect(BlockData, SkLine, ShapeData))
                {
                    ShapeData.SDList.Add(BlockData);
                    for (int i = 0; i < SkLine.Count; i++)
                    {
                        TextProcess.clsSKData sldata = new TextProcess.clsSKData();
                        sldata.Pt = SkLine[i];
                        sldata.bBreak = false;
                        ShapeData.SKData.Add(sldata);
                    }
                    TextProcess.clsStitchPath sp = new TextProcess.clsStitchPath();
                    if (sp.StitchPath(ShapeData, RegionStitchType, StitchGauge, StitchLength, bLongStitch, UnitRealScale, prePt) == false)
                    {
                        ShapeData.StitchList.Clear();
                        ShapeData.StitchList.Add(ShapeData.HeadSKLP1);
                        ShapeData.StitchList.Add(ShapeData.HeadSKLP2);
                        ShapeData.StitchList.Add(ShapeData.TailSKLP1);
                        ShapeData.StitchList.Add(ShapeData.TailSKLP2);
                    }
                    for (int i = 0; i < ShapeData.StitchList.Count; i++)
                    {
                        clsStitchPoint newSp = new clsStitchPoint(ShapeData.StitchList[i]);
                        // With bLongStitch set, every stitch of the fill is coded LongJump.
                        if (bLongStitch)
                            newSp.Code = CodeTypes.LongJump;
                        StitchPath.Add(newSp);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "GetBlockFillStitchList",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            return StitchPath;
        }

        /// <summary>
        /// Sets Visible on the first shapeFont in the design list whose LetterID matches. Other
        /// fonts with the same ID are left alone.
        /// </summary>
        public void SetFontVisible(int LetterID, bool bVisible)
        {
            try
            {
                for (int i = 0; i < _DesignLayerList.Count; i++)
                {
                    string objName = _DesignLayerList[i].GetType().Name;
                    if (objName == "shapeFont")
                    {
                        shapeFont obj = (shapeFont)_DesignLayerList[i];
                        if (obj.LetterID == LetterID)
                        {
                            obj.Visible = bVisible;
                            break;
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Scans from the front of the design list and stops at the first shapeFont, so only
        /// outline objects placed before any font object are affected.
        /// </summary>
        public void SetFontOutlineVisible(bool bVisible)
        {
            try
            {
                for (int i = 0; i < _DesignLayerList.Count; i++)
                {
                    string objName = _DesignLayerList[i].GetType().Name;
                    if (objName == "shapeFontOutline")
                    {
                        _DesignLayerList[i].Visible = bVisible;
                    }
                    else if (objName == "shapeFont")
                        break;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Uses the same front-to-first-font scan but touches only shapeFontBlock objects of
        /// BlockType 0, the type GetLetterBlockStitch fills. SetFontStitchJumpVisible handles the
        /// other types.
        /// </summary>
        public void SetFontBlockVisible(bool bVisible)
        {
            try
            {
                for (int i = 0; i < _DesignLayerList.Count; i++)
                {
                    string objName = _DesignLayerList[i].GetType().Name;
                    if (objName == "shapeFontBlock")
                    {
                        if (((shapeFontBlock)_DesignLayerList[i]).BlockType == 0)
                            _DesignLayerList[i].Visible = bVisible;
                    }
                    else if (objName == "shapeFont")
                        break;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Same scan, applied to both skeleton shape types, line and curve.
        /// </summary>
        public void SetFontSkeletonVisible(bool bVisible)
        {
            try
            {
                for (int i = 0; i < _DesignLayerList.Count; i++)
                {
                    string objName = _DesignLayerList[i].GetType().Name;
                    if (objName == "shapeFontSkLine" || objName == "shapeFontSkCurve")
                    {
                        _DesignLayerList[i].Visible = bVisible;
                    }
                    else if (objName == "shapeFont")
                        break;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Counterpart of SetFontBlockVisible for blocks of every type except 0.
        /// </summary>
        public void SetFontStitchJumpVisible(bool bVisible)
        {
            try
            {
                for (int i = 0; i < _DesignLayerList.Count; i++)
                {
                    string objName = _DesignLayerList[i].GetType().Name;
                    if (objName == "shapeFontBlock")
                    {
                        if (((shapeFontBlock)_DesignLayerList[i]).BlockType != 0)
                            _DesignLayerList[i].Visible = bVisible;
                    }
                    else if (objName == "shapeFont")
                        break;
                }
            }
            catch
            {
            }
        }
        #endregion

        #region 文字檔案讀寫
        /// <summary>
        /// Writes an Int32 count followed by each designed font's record. ReadFOD_1_0 reads this
        /// same layout back.
        /// </summary>
        public void WriteFOD(BinaryWriter writer, float RealScaleX, float RealScaleY)
        {
            List<shapeFont> fonts = this.GetDesignedFontList();
            int ObjCount = fonts.Count;
            writer.Write(ObjCount);
            for (int i = 0; i < fonts.Count; i++)
            {
                fonts[i].WriteFile(writer, RealScaleX, RealScaleY);
            }
        }

        /// <summary>
        /// Only versions "1.0" and "1.1" are read, both by the same reader. Any other version
        /// returns false without reading anything.
        /// </summary>
        public bool ReadFOD(BinaryReader reader, float RealScaleX, float RealScaleY, string sVersion)
        {
            if ((sVersion == "1.0") || (sVersion == "1.1"))
            {
                return ReadFOD_1_0(reader, RealScaleX, RealScaleY, sVersion);
            }
            else
                return false;
        }

        /// <summary>
        /// Each font gets a fresh ID and starts hidden before being read. On success it is appended
        /// to the design list and _availableID moves past the highest ID it holds. Reading stops
        /// with false at the first failed record, and fonts already added stay in the list.
        /// </summary>
        private bool ReadFOD_1_0(BinaryReader reader, float RealScaleX, float RealScaleY, string sVersion)
        {
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                shapeFont newObj = new shapeFont();
                newObj.ID = GetAvailableID();
                newObj.Visible = false;
                if (newObj.ReadFile(reader, RealScaleX, RealScaleY, sVersion))
                {
                    _DesignLayerList.Add(newObj);
                    _availableID = newObj.GetObjectMaxID() + 1;
                }
                else
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Returns one entry per requested LetterID, in request order, and reads the file's font
        /// block only when the request list is not empty. ID 0 becomes a blank font: a square 40 *
        /// RealScaleX wide, centered on the origin, so at scale 2 it spans -40 to 40. Other IDs
        /// stay null unless a font with that LetterID is read. Each matching slot gets its own
        /// clone, a later match replaces an earlier one, and every read font is disposed after
        /// cloning.
        /// </summary>
        internal List<shapeFont> ReadFontFileDataList(BinaryReader reader, float RealScaleX, float RealScaleY, string sVersion, List<int> LetterIDList)
        {
            List<shapeFont> fontDataList = new List<shapeFont>();
            if (LetterIDList.Count > 0)
            {
                for (int i = 0; i < LetterIDList.Count; i++)
                {
                    if (LetterIDList[i] == 0)
                    {
                        shapeFont objBlank = new shapeFont();
                        float width = 40f * RealScaleX;
                        objBlank.SizeRectangle = new RectangleF(-width / 2, -width / 2, width, width);
                        fontDataList.Add(objBlank);
                    }
                    else
                    {
                        shapeFont obj = null;
                        fontDataList.Add(obj);
                    }
                }
                int count = reader.ReadInt32();
                for (int i = 0; i < count; i++)
                {
                    shapeFont newObj = new shapeFont();
                    if (newObj.ReadFile(reader, RealScaleX, RealScaleY, sVersion))
                    {
                        for (int j = 0; j < LetterIDList.Count; j++)
                        {
                            if (newObj.LetterID == LetterIDList[j])
                            {
                                fontDataList[j] = (shapeFont)newObj.Clone();
                            }
                        }
                    }
                    newObj.Dispose();
                }
            }
            return fontDataList;
        }

        /// <summary>
        /// Reads a font block and returns the LetterIDs of the fonts that read successfully, in
        /// file order. Failed records are skipped, and every read font is disposed.
        /// </summary>
        public List<int> ReadFonFileIDList(BinaryReader reader, float RealScaleX, float RealScaleY, string sVersion)
        {
            List<int> IDList = new List<int>();
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                shapeFont newObj = new shapeFont();
                if (newObj.ReadFile(reader, RealScaleX, RealScaleY, sVersion))
                {
                    IDList.Add(newObj.LetterID);
                }
                newObj.Dispose();
            }
            return IDList;
        }
        #endregion


        #endregion

        /// <summary>
        /// Despite its name, this returns the number of points in the selected Bezier path.
        /// CanConvertToBlock and ConvertToPatternBlock test that count against 0.
        /// </summary>
        public int SelectedBezierPath
        {
            get
            {
                return _selectedBezierPath.PointCount;
            }
        }


        #region 控制點平滑

        #region 貝茲曲線平滑

        #region 選取座標點內物件
       

        /// <summary>
        /// Collects the points of selectable shapeOutline objects that lie inside the drawn
        /// polygon. If any are found, they are joined into one path that replaces the selected
        /// Bezier path. That path is put in edit mode 2 and inserted at the front of the design
        /// list. Exceptions are swallowed.
        /// </summary>
        internal void BezierMarkAreaPoints(List<PointF> SelectedRegion)
        {
            try
            {
                List<List<PointF>> pointsList = new List<List<PointF>>();

                GraphicsPath path = new GraphicsPath();
                PointF[] apts = SelectedRegion.ToArray();
                path.AddPolygon(apts);
                Region reg = new Region(path);

                // Objects are visited from the end of the list toward the front. Each run of
                // points an object returns is kept as its own list for joining.
                for (int i = _DesignLayerList.Count - 1; i >= 0; i--)
                {
                    GraphicShape shape = _DesignLayerList[i];
                    if (shape.CanSelect)
                    {
                        if (shape.GetType().Name == "shapeOutline")
                        {
                            //將選取到的物件點座標保存起來
                            List<List<PointF>> points = ((shapeOutline)shape).CheckPointsInRegion(reg);
                            if (points.Count > 0)
                            {
                                for (int j = 0; j < points.Count; j++)
                                {
                                    pointsList.Add(points[j]);
                                }
                            }
                        }

                    }
                }
                path.Dispose();

                if (pointsList.Count > 0)
                {
                    // The old path is removed before the new one is inserted, so the list keeps a
                    // single shapeSelectedPath.
                    ClearSelectedBezierPath();
                    //整理為跳針的順序
                    List<PointF> SelectedBezierPoints = ArrangeBezierPointsList(pointsList);
                    _selectedBezierPath.SetPathData(SelectedBezierPoints);
                    _selectedBezierPath.Selected = true;
                    _selectedBezierPath.EditMode = 2;
                    _DesignLayerList.Insert(0, _selectedBezierPath);
                }
            }
            catch { }
        }

        /// <summary>
        /// Empties and deselects the shared selected path object. It then removes the last
        /// shapeSelectedPath entry found in the design list, searching from the back.
        /// </summary>
        internal void ClearSelectedBezierPath()
        {
            _selectedBezierPath.Clear();
            _selectedBezierPath.Selected = false;
            for (int i = _DesignLayerList.Count - 1; i >= 0; i--)
            {
                 if (_DesignLayerList[i].GetType().Name == "shapeSelectedPath")
                {
                    _DesignLayerList.RemoveAt(i);
                    break;
                }
            }
        }

        /// <summary>
        /// Joins point runs greedily, starting with the first run. It repeatedly takes the
        /// remaining run with an end closest to the current path end, reversing that run when its
        /// last point is the closer one. The input must hold at least one run, and its lists are
        /// consumed and may be reversed in place. An exception empties the result.
        /// </summary>
        private List<PointF> ArrangeBezierPointsList(List<List<PointF>> SelectedLinesList)
        {
            List<PointF> bezierPath1 = SelectedLinesList[0];
            SelectedLinesList.RemoveAt(0);

            try
            {
                PointF lastEdges = new PointF();
                while (SelectedLinesList.Count > 0)
                {
                    int idx = -1;
                    bool bReverse = false;
                    float minGap = 9999999;
                    lastEdges = bezierPath1[bezierPath1.Count - 1];
                    for (int i = 0; i < SelectedLinesList.Count; i++)
                    {
                        PointF endPts1 = SelectedLinesList[i][0];
                        PointF endPts2 = SelectedLinesList[i][SelectedLinesList[i].Count - 1];
                        float length = GeoMath.PointsDistance(lastEdges, endPts1);
                        if (length < minGap)
                        {
                            minGap = length;
                            idx = i;
                            bReverse = false;
                        }
                        length = GeoMath.PointsDistance(lastEdges, endPts2);
                        if (length < minGap)
                        {
                            minGap = length;
                            idx = i;
                            bReverse = true;
                        }
                    }
                    if (idx > -1)
                    {
                        List<PointF> line = SelectedLinesList[idx];
                        if (bReverse)
                            line.Reverse();
                        // Between two runs, the midpoint of the gap is added twice as a joining
                        // point. Example: a path ending at (0,0) and a run starting at (4,2) get
                        // (2,1) twice before the run's points.
                        PointF lastPt = new PointF((lastEdges.X + line[0].X) * 0.5f, (lastEdges.Y + line[0].Y) * 0.5f);
                        bezierPath1.Add(lastPt);
                        bezierPath1.Add(lastPt);
                        for (int i = 0; i < line.Count; i++)
                        {
                            bezierPath1.Add(line[i]);
                        }
                        SelectedLinesList.RemoveAt(idx);
                    }
                }
            }
            catch
            {
                bezierPath1.Clear();
            }
            return bezierPath1;
        }


        #endregion 選取座標點內物件
        #endregion 貝茲曲線平滑

        #region 選取點內物件

        /// <summary>
        /// Returns true when the selected Bezier path has points. It also returns true when the
        /// single selected pattern block is a line block with at least three points or a Bezier
        /// block with at least seven.
        /// </summary>
        public bool CanConvertToBlock()
        {
            bool bCan = false;
            if (_selectedBezierPath.PointCount > 0)
            {
                bCan = true;
            }
            else
            {
                GraphicShape blockObj = IsOnePatternBlockObject();
                if (blockObj != null)
                {
                    int iBlockType = blockObj.GetBlockType();
                    int iPointCount = blockObj.GetPointCount();
                    if (( iBlockType == (int)shapePattern.PatternBlockType.lineBlock && iPointCount >= 3 )
                        || ( iBlockType == (int)shapePattern.PatternBlockType.bezierBlock && iPointCount >= 7 ))
                    {
                        bCan = true;
                    }
                }
            }
                return bCan;
        }

       /// <summary>
       /// A selected line block is handled first. A Bezier block, or any selected Bezier path, goes
       /// to ConvertBezierToClosedBlock. Returns false when neither case applies.
       /// </summary>
       internal bool ConvertToPatternBlock()
        {
            bool bSucceed = false;
            int iBlockType = -1;
            GraphicShape blockObj = IsOnePatternBlockObject();
            if (blockObj != null)
            {
                iBlockType = blockObj.GetBlockType();
            }
            if (iBlockType == (int)shapePattern.PatternBlockType.lineBlock)
            {
                bSucceed = ConvertLinesToClosedBlock();
            }
            else if (iBlockType == (int)shapePattern.PatternBlockType.bezierBlock || _selectedBezierPath.PointCount > 0)
            {
                bSucceed = ConvertBezierToClosedBlock();
            }
            return bSucceed;
        }



        /// <summary>
        /// Replaces the selected line block with a closed line block of the same points and needs
        /// at least three points. The removal is recorded in the undo buffer, and the new block is
        /// added under the same undo ID. Exceptions show a message and return false.
        /// </summary>
        private bool ConvertLinesToClosedBlock()
        {
            bool bSucceed = false;
            try
            {
                GraphicShape patternObj = IsOnePatternBlockObject((int)shapePattern.PatternBlockType.lineBlock);
                if (patternObj != null)
                {
                    List<PointF> linePoints = patternObj.GetPointList(false);
                    if (linePoints.Count >= 3)
                    {
                        int newUndoID = GetNewUndoID();
                        DeletePatternObject();
                        int layerIdx = 0;
                        // The layer index is looked up after DeletePatternObject runs and before
                        // the object is removed. It stays 0 if the ID is not found, and is passed
                        // to AddToUndoBuffer with the delete record.
                        for (int i = 0; i < _DesignLayerList.Count; i++)
                        {
                            if (_DesignLayerList[i].ID == patternObj.ID)
                            {
                                layerIdx = i;
                                break;
                            }
                        }
                        patternObj.Selected = false;
                        _DesignLayerList.Remove(patternObj);
                        AddToUndoBuffer(patternObj, OPType.Delete, newUndoID, layerIdx, -1);


                        AddPatternBlock(linePoints, (int)shapePattern.PatternBlockType.closedLineBlock, newUndoID);
                        bSucceed = true;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error : " + ex.Message, "Error",
                   MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            return bSucceed;
        }

        #endregion 選取點內物件
        #endregion 控制點平滑


    }
}
