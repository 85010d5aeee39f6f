/*
 * Turns a list of stitch shapes into stitch blocks with connecting jump records, running totals, a
 * deduplicated thread color table and a bounding box, then draws that data on screen or across
 * printed pages. GetZHSStitchesData must run first: it fills BlockList, BlockJumpList and
 * ColorList with matching indexes and keeps the caller's shape list, and every drawing method
 * reads those lists back. Draw replays the blocks on a view and stops at the stitch selected by
 * StitchIdx. The print methods measure the design with setParameter, fit it with
 * getZoomFactor_fitSize, write the blocks to a ZHSFile in memory, read them back and draw the
 * reread blocks. The PrintHandler overloads keep PrintOrderIdx and bHasTruncatedData in the
 * handler, so a list cut off by a page break resumes on the next call.
 */
using CommonLib;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace WorkSystem
{
    public class clsStitchesData
    {
        /// <summary>
        /// Sum of StitchNum over all blocks. GetZHSStitchesData copies it in only after its loop
        /// over the shapes has finished.
        /// </summary>
        public int StitchCount;
        /// <summary>
        /// Sum of JumpNum over all blocks plus the record counts of the connecting jump lists. The
        /// first block's connecting list counts only when bWriteFile was set.
        /// </summary>
        public int JumpCount;
        /// <summary>
        /// Sum of LongStitchNum over all blocks. It is kept apart from StitchCount and added back
        /// in TotalStitchCount and in the ZHS stitch number.
        /// </summary>
        public int LongStitchCount;
        /// <summary>
        /// Incremented once for each block after the first, so three shapes give 2. The print code
        /// adds it into the ZHS record total.
        /// </summary>
        public int StopCount;
        public int TotalStitchCount { get { return StitchCount + LongStitchCount; } }

        /// <summary>
        /// Largest StartPos coordinates reported by the blocks, taken per axis; MinXY holds the
        /// smallest EndPos coordinates. Both stay at the origin when no shapes were given.
        /// </summary>
        public PointF MaxXY;
        public PointF MinXY;

        /// <summary>
        /// Target stitch number for Draw. Once Draw's running count of drawn stitches reaches this
        /// value, Draw marks that point and stops.
        /// </summary>
        public int StitchIdx;

        /// <summary>
        /// GetZHSStitchesData sets this to the caller's own list, so index i here matches
        /// BlockList[i] and BlockJumpList[i]. Draw reads its pen colors from this list.
        /// </summary>
        public List<shapeStitch> StitchShapeList;
        public List<clsStitchBlock> BlockList;
        /// <summary>
        /// For each block, the jump records that lead from the previous block's end to that block's
        /// start. For the first block they lead from the origin.
        /// </summary>
        public List<List<clsStitchPoint>> BlockJumpList;
        /// <summary>
        /// Distinct thread colors in first-seen order; each block's ColorId is an index into this
        /// list.
        /// </summary>
        public List<clsColorData> ColorList;

        /// <summary>
        /// The lists are created here, so the other methods can add to them and loop over them
        /// without null checks.
        /// </summary>
        public clsStitchesData()
        {
            StitchCount = 0;
            JumpCount = 0;
            LongStitchCount = 0;
            StopCount = 0;
            StitchIdx = 0;

            MaxXY = new PointF(0, 0);
            MinXY = new PointF(0, 0);

            StitchShapeList = new List<shapeStitch>();
            BlockList = new List<clsStitchBlock>();
            BlockJumpList = new List<List<clsStitchPoint>>();
            ColorList = new List<clsColorData>();
        }
        /// <summary>
        /// Disposes every shape and block it holds, then empties all four lists. An exception from
        /// any Dispose call is swallowed; the loop then stops, and the remaining entries stay
        /// undisposed and the lists are not cleared.
        /// </summary>
        public void Dispose()
        {
            try
            {
                for (int i = 0; i < StitchShapeList.Count; i++)
                {
                    StitchShapeList[i].Dispose();
                }
                StitchShapeList.Clear();

                for (int i = 0; i < BlockList.Count; i++)
                {
                    BlockList[i].Dispose();
                }
                BlockList.Clear();
                BlockJumpList.Clear();
                ColorList.Clear();
            }
            catch (Exception e)
            {
            }
        }
        /// <summary>
        /// Resets totals, bounds and StitchIdx and disposes the blocks. StitchShapeList is replaced
        /// with a new list rather than cleared or disposed, so a list that GetZHSStitchesData took
        /// from a caller stays intact.
        /// </summary>
        public void Clear()
        {
            StitchCount = 0;
            JumpCount = 0;
            LongStitchCount = 0;
            StopCount = 0;
            StitchIdx = 0;

            MaxXY = new PointF(0, 0);
            MinXY = new PointF(0, 0);

            StitchShapeList = new List<shapeStitch>();

            for (int i = 0; i < BlockList.Count; i++)
            {
                BlockList[i].Dispose();
            }
            BlockList.Clear();
            // Each inner jump list is emptied before the outer list is dropped.
            for (int i = 0; i < BlockJumpList.Count; i++)
            {
                BlockJumpList[i].Clear();
            }
            BlockJumpList.Clear();
            ColorList.Clear();
        }
        /// <summary>
        /// Rebuilds all data from the given shapes: each shape yields one block, one connecting
        /// jump list and possibly a new color. Totals and bounds are written to the fields only
        /// after the loop. Any exception is swallowed; the totals then remain at the zeros set by
        /// Clear, while BlockList may already hold the blocks built before the failure.
        /// </summary>
        public void GetZHSStitchesData(List<shapeStitch> StitchShapeList, float RealScaleX, float RealScaleY, float UnitScale, bool bWriteFile)
        {
            try
            {
                // Clear runs first, so repeated calls start from empty lists instead of appending
                // to the blocks of an earlier call.
                this.Clear();
                // With an empty list the object stays in its cleared state, with zero totals and
                // origin bounds.
                if (StitchShapeList.Count > 0)
                {
                    this.StitchShapeList = StitchShapeList;
                    int StitchCount = 0;
                    int JumpCount = 0;
                    int LongStitchCount = 0;
                    int StopCount = 0;
                    // Index into ColorList of the color given to the most recent block.
                    int iBlockColorId = 0;

                    // When the list is not empty, the first shape's color becomes ColorList[0].
                    // Later shapes are compared against it and against any entries added after it.
                    clsColorData nowColor = new clsColorData();
                    nowColor.BrandName = StitchShapeList[0].BrandName;
                    nowColor.ColorName = StitchShapeList[0].ColorName;
                    nowColor.ColorNo = StitchShapeList[0].ColorNo;
                    nowColor.R = StitchShapeList[0].PenColor.R;
                    nowColor.G = StitchShapeList[0].PenColor.G;
                    nowColor.B = StitchShapeList[0].PenColor.B;
                    this.ColorList.Add(nowColor);

                    PointF minPoint = new PointF(0, 0);
                    PointF maxPoint = new PointF(0, 0);
                    // StartPos and EndPos are filled through ref by each GetZHSStitchRecordData
                    // call. StartPos then feeds the upper bounds and EndPos the lower bounds.
                    PointF StartPos = new PointF(0, 0);
                    PointF EndPos = new PointF(0, 0);
                    // End of the previous block in block coordinates. It starts at the origin, so
                    // the first jump list runs from (0,0) to the first block's start.
                    PointF LastEndPos = new PointF(0, 0);

                    for (int i = 0; i < StitchShapeList.Count; i++)
                    {
                        clsStitchBlock SBlock = StitchShapeList[i].GetZHSStitchRecordData(RealScaleX, RealScaleY, UnitScale, ref StartPos, ref EndPos, bWriteFile);
                        this.BlockList.Add(SBlock);

                        StitchCount += SBlock.StitchNum;
                        JumpCount += SBlock.JumpNum;
                        LongStitchCount += SBlock.LongStitchNum;

                        PointF Block1StartCoord = SBlock.StartCoord;
                        // The jump records between blocks are built here from the two endpoints,
                        // one list per block, which keeps BlockJumpList in step with BlockList.
                        List<clsStitchPoint> JumpList = ZHSFile.GetJumpRecord(LastEndPos, Block1StartCoord);
                        BlockJumpList.Add(JumpList);

                        // The first block's jump list is always stored, but its records are
                        // counted only when bWriteFile is set. Example: with jump lists of 2, 1
                        // and 3 records, JumpCount gains 6 when writing a file and 4 otherwise.
                        if (bWriteFile || i > 0)
                        {
                            JumpCount += JumpList.Count;
                        }

                        LastEndPos = SBlock.EndCoord;
                        // The first block seeds the bounds and later blocks only widen them.
                        // Example: a seeded max of (50,40) and a later StartPos of (70,30) give a
                        // max of (70,40).
                        if (i == 0)
                        {
                            maxPoint = StartPos;
                            minPoint = EndPos;
                        }
                        else
                        {
                            //計算繡圖範圍
                            #region "計算繡圖範圍"
                            if (StartPos.X > maxPoint.X)
                                maxPoint.X = StartPos.X;
                            if (StartPos.Y > maxPoint.Y)
                                maxPoint.Y = StartPos.Y;
                            if (EndPos.X < minPoint.X)
                                minPoint.X = EndPos.X;
                            if (EndPos.Y < minPoint.Y)
                                minPoint.Y = EndPos.Y;
                            #endregion "計算繡圖範圍"

                            //計算繡圖顏色數
                            clsColorData StitchColor = new clsColorData();
                            StitchColor.BrandName = StitchShapeList[i].BrandName;
                            StitchColor.ColorName = StitchShapeList[i].ColorName;
                            StitchColor.ColorNo = StitchShapeList[i].ColorNo;
                            StitchColor.R = StitchShapeList[i].PenColor.R;
                            StitchColor.G = StitchShapeList[i].PenColor.G;
                            StitchColor.B = StitchShapeList[i].PenColor.B;

                            bool bIsNew = true;
                            for (int j = 0; j < ColorList.Count; j++)
                            {
                                // Two colors match only when brand, name, number and all three RGB
                                // components are equal. The same RGB under another brand or name
                                // therefore becomes a separate entry.
                                if (StitchColor.BrandName == ColorList[j].BrandName && StitchColor.ColorName == ColorList[j].ColorName && StitchColor.ColorNo == ColorList[j].ColorNo && StitchColor.R == ColorList[j].R && StitchColor.G == ColorList[j].G && StitchColor.B == ColorList[j].B)
                                {
                                    // A repeated color reuses its existing index, and the list
                                    // gains no duplicate entry.
                                    SBlock.ColorId = j;
                                    bIsNew = false;
                                    if (iBlockColorId == j)
                                        break;
                                    else
                                    {
                                        iBlockColorId = j;
                                        break;
                                    }
                                }
                            }
                            // A new color is appended, and its index, which equals the old count,
                            // becomes the block's ColorId.
                            if (bIsNew)
                            {
                                this.ColorList.Add(StitchColor);
                                iBlockColorId = ColorList.Count - 1;
                                SBlock.ColorId = iBlockColorId;
                            }

                            //計算顏色數
                            StopCount++;
                        }
                    }
                    this.StitchCount = StitchCount;
                    this.JumpCount = JumpCount;
                    this.LongStitchCount = LongStitchCount;
                    this.StopCount = StopCount;
                    this.MaxXY = maxPoint;
                    this.MinXY = minPoint;
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Replays the blocks onto g. Each point is scaled by RealScaleX and RealScaleY, then by
        /// ZoomFactor, and then offset by Pan. Returns true after drawing the position marker when
        /// the running stitch count reaches StitchIdx. Returns false when all blocks are drawn
        /// first or an exception is swallowed. StitchPoint is left at the last point visited, with
        /// its Y sign flipped.
        /// </summary>
        public bool Draw(Graphics g, float ZoomFactor, PointF Pan, float RealScaleX, float RealScaleY, bool bShowNeedle, ref PointF StitchPoint)
        {
            try
            {
                g.SmoothingMode = SmoothingMode.AntiAlias;

                // One pen is reused for every segment. Its color, dash pattern and width are
                // changed in place as blocks and record types change.
                Pen pen = new Pen(System.Drawing.Color.White);
                PointF PrePoint = new PointF(0F, 0F);
                PointF NowPoint = new PointF(0F, 0F);
                PointF p1 = new PointF(0F, 0F);
                PointF p2 = new PointF(0F, 0F);
                // Running count of drawn stitches, compared with the StitchIdx field. It counts
                // each non-jump record after a block's first record, plus the first record itself
                // when that is a color change or a stop.
                int StitchIdx = 0;

                PointF prevBlockEnd = new PointF(0, 0);
                clsColorData prevColor = null;
                for (int i = 0; i < this.BlockList.Count; i++)
                {
                    #region 繪製Stitch
                    clsStitchBlock Block = this.BlockList[i];
                    clsColorData BlockColor = this.ColorList[Block.ColorId];
                    // The pen color comes from the shape at the same index, so StitchShapeList and
                    // BlockList must have the same order and length.
                    pen.Color = StitchShapeList[i].PenColor;

                    //繪製停車線
                    if (i > 0 && prevColor != null && BlockColor.Equals(prevColor))
                    {
                        pen.DashPattern = WorkArea.DashPattern2;
                        List<clsStitchPoint> BlockJumpList = this.BlockJumpList[i];
                        for (int j = 0; j < BlockJumpList.Count; j++)
                        {
                            clsStitchPoint JumpPathNode = BlockJumpList[j];
                            if (j == 0)
                            {
                                PrePoint.X = prevBlockEnd.X * RealScaleX;
                                PrePoint.Y = prevBlockEnd.Y * RealScaleY;
                            }
                            else
                            {
                                // Jump records after the first are relative offsets, so each point
                                // is built from the previous one before zoom and pan are applied.
                                NowPoint.X = PrePoint.X + JumpPathNode.Pt.X * RealScaleX;
                                NowPoint.Y = PrePoint.Y + JumpPathNode.Pt.Y * RealScaleY;

                                p1 = new PointF(PrePoint.X * ZoomFactor + Pan.X, PrePoint.Y * ZoomFactor + Pan.Y);
                                p2 = new PointF(NowPoint.X * ZoomFactor + Pan.X, NowPoint.Y * ZoomFactor + Pan.Y);
                                g.DrawLine(pen, p1, p2);
                            }
                            PrePoint = NowPoint;
                        }

                        // A final segment joins the end of the jump path to the block's scaled
                        // start point.
                        NowPoint.X = Block.StartCoord.X * RealScaleX;
                        NowPoint.Y = Block.StartCoord.Y * RealScaleY;
                        p1 = new PointF(PrePoint.X * ZoomFactor + Pan.X, PrePoint.Y * ZoomFactor + Pan.Y);
                        p2 = new PointF(NowPoint.X * ZoomFactor + Pan.X, NowPoint.Y * ZoomFactor + Pan.Y);
                        g.DrawLine(pen, p1, p2);
                    }

                    // This block's end is kept for the next block's connecting path.
                    prevBlockEnd = Block.EndCoord;
                    for (int j = 0; j < Block.StitchPath.Count; j++)
                    {
                        clsStitchPoint PathNode = Block.StitchPath[j];
                        // The first record draws no line. It places the start at StartCoord and
                        // sets p2 there, so a needle mark or the position marker can appear at the
                        // start.
                        if (j == 0)
                        {
                            PrePoint.X = Block.StartCoord.X * RealScaleX;
                            PrePoint.Y = Block.StartCoord.Y * RealScaleY;
                            StitchPoint = new PointF(PrePoint.X, -PrePoint.Y);

                            p2 = new PointF(PrePoint.X * ZoomFactor + Pan.X, PrePoint.Y * ZoomFactor + Pan.Y);
                            if (PathNode.Code == CodeTypes.COLOR || PathNode.Code == CodeTypes.STOP)
                                StitchIdx++;
                        }
                        else
                        {
                            // Every later record is an offset from the previous point. Example: a
                            // previous point of (100,50), an offset of (4,-2) and scale 1 give
                            // (104,48).
                            NowPoint.X = PrePoint.X + PathNode.Pt.X * RealScaleX;
                            NowPoint.Y = PrePoint.Y + PathNode.Pt.Y * RealScaleY;
                            StitchPoint = new PointF(NowPoint.X, -NowPoint.Y);

                            p1 = new PointF(PrePoint.X * ZoomFactor + Pan.X, PrePoint.Y * ZoomFactor + Pan.Y);
                            p2 = new PointF(NowPoint.X * ZoomFactor + Pan.X, NowPoint.Y * ZoomFactor + Pan.Y);
                            // Jump records get the dashed pattern and do not count as stitches.
                            // Every other record switches back to a solid line and advances the
                            // count.
                            if (PathNode.Code == CodeTypes.JUMP)
                            {
                                pen.DashPattern = WorkArea.DashPattern2;
                            }
                            else
                            {
                                pen.DashStyle = DashStyle.Solid;
                                StitchIdx++;
                            }

                            g.DrawLine(pen, p1, p2);
                            PrePoint = NowPoint;
                        }
                        //繪出彈針位置
                        if (bShowNeedle && PathNode.Code != CodeTypes.JUMP)
                        {
                            RectangleF rect = new RectangleF(p2.X - 1, p2.Y - 1, 2, 2);
                            g.DrawEllipse(pen, rect);
                        }
                        //"繪出目前繡出的位置
                        if (StitchIdx >= this.StitchIdx)
                        {
                            pen.Width = 2;
                            pen.Color = Color.White;
                            g.DrawLine(pen, new PointF(p2.X - 3, p2.Y - 5), new PointF(p2.X + 7, p2.Y + 5));
                            g.DrawLine(pen, new PointF(p2.X + 7, p2.Y - 5), new PointF(p2.X - 3, p2.Y + 5));
                            pen.Color = Color.DarkRed;
                            g.DrawLine(pen, new PointF(p2.X - 5, p2.Y - 5), new PointF(p2.X + 5, p2.Y + 5));
                            g.DrawLine(pen, new PointF(p2.X + 5, p2.Y - 5), new PointF(p2.X - 5, p2.Y + 5));
                            pen.Dispose();

                            return true;
                        }

                    }
                    #endregion
                    // The color is remembered so the next block can decide whether it gets a
                    // connecting path.
                    prevColor = BlockColor;
                }
                pen.Dispose();

                return false;
            }
            catch (Exception E)
            {
            }
            return false;
        }

        
        /// <summary>
        /// Widens the running box to include both endpoints of a segment. Example: with minX 10 and
        /// maxX 20, a segment from x 4 to x 12 lowers minX to 4 and leaves maxX at 20.
        /// </summary>
        private void setMinMax(PointF Start, PointF End, ref float minX, ref float maxX, ref float minY, ref float maxY)
        {
            if (minX > Math.Min(Start.X, End.X)) minX = Math.Min(Start.X, End.X);
            if (maxX < Math.Max(Start.X, End.X)) maxX = Math.Max(Start.X, End.X);
            if (minY > Math.Min(Start.Y, End.Y)) minY = Math.Min(Start.Y, End.Y);
            if (maxY < Math.Max(Start.Y, End.Y)) maxY = Math.Max(Start.Y, End.Y);
        }
        /// <summary>
        /// Measures the design at a given zoom by walking the segments without drawing them, with Y
        /// negated, and folds each segment into the box passed by ref. Callers start the box at
        /// 99999 and -99999, so the first segment sets it. The incoming i is overwritten as the
        /// block loop counter, so the value passed has no effect.
        /// </summary>
        private void setParameter(int i, ref float minX, ref float maxX, ref float minY, ref float maxY, float ZoomFactor, clsStitchesData StitchesData)
        {
            PointF LastEndPos = new PointF(0, 0);
            PointF NowEndPos = new PointF(0, 0);
            PointF p1, p2;
            PointF prevBlockEnd = new PointF(0, 0);
            // Pan stays zero, so the box is in zoomed coordinates relative to the origin, and each
            // caller can pick its own offset from it.
            PointF Pan = new PointF(0, 0);
            for (i = 0; i < StitchesData.BlockList.Count; i++)
            {
                #region 繪製Stitch
                clsStitchBlock Block = this.BlockList[i];
                //繪製停車線

                if (i > 0)
                {
                    List<clsStitchPoint> BlockJumpList = this.BlockJumpList[i];
                    for (int j = 0; j < BlockJumpList.Count; j++)
                    {
                        clsStitchPoint JumpPathNode = BlockJumpList[j];
                        if (j == 0)
                        {
                            LastEndPos.X = prevBlockEnd.X;
                            LastEndPos.Y = -prevBlockEnd.Y;
                        }
                        else
                        {
                            NowEndPos.X = LastEndPos.X + JumpPathNode.Pt.X;
                            NowEndPos.Y = LastEndPos.Y - JumpPathNode.Pt.Y;

                            p1 = new PointF(LastEndPos.X * ZoomFactor + Pan.X, LastEndPos.Y * ZoomFactor + Pan.Y);
                            p2 = new PointF(NowEndPos.X * ZoomFactor + Pan.X, NowEndPos.Y * ZoomFactor + Pan.Y);
                            setMinMax(p1, p2, ref minX, ref maxX, ref minY, ref maxY);
                        }
                        LastEndPos = NowEndPos;
                    }

                    NowEndPos.X = Block.StartCoord.X;
                    NowEndPos.Y = -Block.StartCoord.Y;

                    p1 = new PointF(LastEndPos.X * ZoomFactor + Pan.X, LastEndPos.Y * ZoomFactor + Pan.Y);
                    p2 = new PointF(NowEndPos.X * ZoomFactor + Pan.X, NowEndPos.Y * ZoomFactor + Pan.Y);
                    setMinMax(p1, p2, ref minX, ref maxX, ref minY, ref maxY);

                }
                prevBlockEnd = Block.EndCoord;
                for (int j = 0; j < Block.StitchPath.Count; j++)
                {
                    clsStitchPoint PathNode = Block.StitchPath[j];
                    if (j == 0)
                    {
                        // Here the first record's offset is added to StartCoord, and that point
                        // starts the chain. The first record on its own adds no segment to the
                        // box.
                        LastEndPos.X = Block.StartCoord.X + PathNode.Pt.X;
                        LastEndPos.Y = -Block.StartCoord.Y - PathNode.Pt.Y;

                        PointF StitchPoint = new PointF(LastEndPos.X, -LastEndPos.Y);
                        p2 = new PointF(LastEndPos.X * ZoomFactor + Pan.X, LastEndPos.Y * ZoomFactor + Pan.Y);
                    }
                    else
                    {
                        // Later records are relative offsets with their Y subtracted, which keeps
                        // the negated Y orientation used for the box.
                        NowEndPos.X = LastEndPos.X + PathNode.Pt.X;
                        NowEndPos.Y = LastEndPos.Y - PathNode.Pt.Y;

                        PointF StitchPoint = new PointF(NowEndPos.X, -NowEndPos.Y);
                        p1 = new PointF(LastEndPos.X * ZoomFactor + Pan.X, LastEndPos.Y * ZoomFactor + Pan.Y);
                        p2 = new PointF(NowEndPos.X * ZoomFactor + Pan.X, NowEndPos.Y * ZoomFactor + Pan.Y);

                        setMinMax(p1, p2, ref minX, ref maxX, ref minY, ref maxY);

                        LastEndPos = NowEndPos;
                    }
                }
                #endregion
            }
        }
        /// <summary>
        /// Returns the largest scale at which a wOrg by hOrg box fits inside wNew by hNew, which is
        /// the smaller of the two ratios. Example: fitting a 200 by 100 design into 400 by 400
        /// gives min(2, 4) = 2. A zero wOrg leaves the result at 0 unless the height ratio is
        /// negative, and callers treat 0 as "keep zoom 1".
        /// </summary>
        private float getZoomFactor_fitSize(float wNew, float hNew, float wOrg, float hOrg)
        {
            float fZoomFactorNew = 0;
            if (wOrg != 0)
                fZoomFactorNew = wNew / wOrg;
            if (hOrg != 0)
            {
                float test = hNew / hOrg;
                if (test < fZoomFactorNew)
                    fZoomFactorNew = test;
            }
            return fZoomFactorNew;
        }
        /// <summary>
        /// Prints the whole design scaled to fit a square half the page width wide, centered
        /// horizontally below a 2.5 cm top margin. On return, CurY points just under the design.
        /// The blocks are drawn from a ZHSFile rebuilt in memory, not from BlockList directly.
        /// </summary>
        public void DrawGraft(ref int CurY, Graphics g, int pageWidth, int pageHeight, clsStitchesData StitchesData)
        {
            // 2.5 cm in device units, computed as 2.5 / 2.54 inches times the vertical DPI; at 100
            // DPI this is 98.
            int intDpi = (int)(2.5 * g.DpiY / 2.54);
            CurY = intDpi;

            int printWidth = pageWidth / 2;
            int printHeight = printWidth;
            float ZoomFactor = 1;
            float minX = 99999, maxX = -99999, minY = 99999, maxY = -99999;
            // The first pass measures at zoom 1 to get the design's size. The second pass measures
            // again at the fitted zoom, so Pan can be derived from the scaled box.
            setParameter(1, ref minX, ref maxX, ref minY, ref maxY, 1, StitchesData);

            if (getZoomFactor_fitSize(printWidth, printHeight, maxX - minX, maxY - minY) != 0)
                ZoomFactor = getZoomFactor_fitSize(printWidth, printHeight, maxX - minX, maxY - minY);

            minX = 99999; maxX = -99999; minY = 99999; maxY = -99999;
            setParameter(1, ref minX, ref maxX, ref minY, ref maxY, ZoomFactor, StitchesData);

            // The horizontal offset centers the scaled width on the page and moves minX to that
            // spot; the vertical offset puts the top edge minY at the margin. Example: pageWidth
            // 800 with a box from x -150 to x 250 gives (800 - 400) / 2 + 150 = 350.
            PointF Pan = new PointF((pageWidth - (maxX - minX)) / 2 - minX, intDpi - minY);

            if (StitchesData == null) return;
            #region 預設置中
            ZHSFile ZHSData = new ZHSFile();

            // The record total, the stitch total and the rounded bounds fill the ZHSFile header
            // before the blocks are written.
            int RecordNum = StitchesData.StitchCount + StitchesData.JumpCount + StitchesData.LongStitchCount + StitchesData.StopCount + 1;
            ZHSData.RecordNum = RecordNum;
            ZHSData.StitchNum = StitchesData.StitchCount + StitchesData.LongStitchCount;
            // Bounds are rounded to whole units by formatting with F0 and parsing back, so 12.6
            // becomes 13.
            ZHSData.MaxXY = new Point(int.Parse(StitchesData.MaxXY.X.ToString("F0")), int.Parse(StitchesData.MaxXY.Y.ToString("F0")));
            ZHSData.MinXY = new Point(int.Parse(StitchesData.MinXY.X.ToString("F0")), int.Parse(StitchesData.MinXY.Y.ToString("F0")));
            ZHSData.ColorList = StitchesData.ColorList;

            // The blocks are written to a memory stream and read back from position 0. The drawing
            // below therefore uses ZHSData.StitchBlockList and the colors stored in it.
            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);
            ZHSData.WriteFile(bw, StitchesData.BlockList, StitchesData.BlockJumpList, new List<clsAppliqueData>());

            ZHSData.Dispose();

            ms.Position = 0;
            ZHSData.ReadFile(ms);

            ms.Dispose();
            ms.Close();
            #endregion
            #region 繪圖
            // Each reread block becomes a temporary shapeStitch in its stored RGB color and is
            // drawn with the fitted zoom and the centering offset.
            for (int i = 0; i < ZHSData.StitchBlockList.Count; i++)
            {
                #region 繪製Stitch
                clsStitchBlock block = ZHSData.StitchBlockList[i];
                Color FillColor = Color.FromArgb(255, block.colorR, block.colorG, block.colorB);

                for (int j = 0; j < block.StitchPath.Count; j++)
                {
                    clsStitchPoint PathNode = block.StitchPath[j];
                    PathNode.Pt = new PointF(PathNode.Pt.X * 1, PathNode.Pt.Y * 1);
                    block.StitchPath[j] = PathNode;
                }

                shapeStitch ss = new shapeStitch(block.StitchPath, FillColor, block.BrandName, block.ColorName, block.ColorNo);
                ss.Draw(g, ZoomFactor, Pan);
                #endregion
            }
            #endregion

            // CurY moves down by the scaled design height below the margin.
            CurY = intDpi + (int)(maxY - minY);
        }
        /// <summary>
        /// Prints the file name, the design size and the stitch count on consecutive lines starting
        /// at CurY, and leaves CurY one line below the last.
        /// </summary>
        public void DrawGraftText(ref int CurY, Graphics g, int pageWidth, int pageHeight, clsStitchesData StitchesData, int PrintDataIdx, string FileNo)
        {
            int intDpi = (int)(2.5 * g.DpiY / 2.54);
            int x = intDpi;

            Font font = new Font("Arial", 12, FontStyle.Regular);
            Font UnderlineFont = new Font("Arial", 12, FontStyle.Underline);
            Brush blackBrush = new SolidBrush(Color.Black);
            int h = (int)font.GetHeight(g.DpiY);

            g.DrawString("File name:" + FileNo, font, blackBrush, intDpi, CurY);

            // The bounds are multiplied by 0.1 for the millimetre figure, so one unit counts as
            // 0.1 mm. Example: a 1234 by 800 box prints as 123.4 x 80.0 mm.
            float w1 = (StitchesData.MaxXY.X - StitchesData.MinXY.X) * 0.1F;
            float h1 = (StitchesData.MaxXY.Y - StitchesData.MinXY.Y) * 0.1F;
            // CurY is advanced inside the call, so each line is drawn one font height below the
            // one before.
            g.DrawString("Size (wxh) : " + w1.ToString("F1") + " x " + h1.ToString("F1") + " mm", font, blackBrush, x, CurY += h);
            // Only StitchCount is shown here; LongStitchCount is not added.
            g.DrawString("Stitches : " + StitchesData.StitchCount, font, blackBrush, x, CurY += h);

            CurY += h;
        }
        
        /// <summary>
        /// Prints one row per block with its order number, color swatch, name, code and brand. It
        /// starts at phd.PrintOrderIdx, so a list split by a page break continues where it stopped.
        /// Each call draws the heading again at the handler's current position.
        /// </summary>
        public void DrawGraftColorList(ref PrintHandler phd, Graphics g, clsStitchesData StitchesData, int PrintDataIdx)
        {
            int intDpi = phd.ptStartPosition.Y;
            int x = phd.ptStartPosition.X;
            int y = phd.ptCurrentPosition.Y;
            int intWidth = phd.pageWidth;
            
            Font font = new Font("Arial", 10, FontStyle.Regular);
            Font UnderlineFont = new Font("Arial", 10, FontStyle.Underline);
            Brush blackBrush = phd.brush;
            int h = (int)font.GetHeight(g.DpiY);

            g.DrawString("Color List : ", font, blackBrush, x, y);
            y += (int)(h * 1.5);
            // Rows are indented 200 units. The name column sits a further 250 in, and the code and
            // brand columns sit at 40% and 50% of the page width from that indent.
            x += 200;

            string str = "Name";
            g.DrawString(str, UnderlineFont, blackBrush, x + 250, y);
            str = "Code";
            g.DrawString(str, UnderlineFont, blackBrush, x + (int)(intWidth * 0.4), y);
            str = "Brand";
            g.DrawString(str, UnderlineFont, blackBrush, x + (int)(intWidth * 0.5), y);

            StringFormat StrFormat = new StringFormat(StringFormatFlags.NoClip);
            // Far alignment right-aligns the order number so that it ends at x, just left of the
            // swatch.
            StrFormat.Alignment = StringAlignment.Far;

            for (int i = phd.PrintOrderIdx; i < StitchesData.BlockList.Count; i++)
            {
                y += (int)(h * 1.5);
                // When the next row would cross the page bottom, the position is reset to the page
                // start and i is saved. The row is not drawn, so the next call begins with it
                // after the heading.
                if (phd.getIsChangePage(y))
                {
                    phd.ptCurrentPosition = phd.ptStartPosition;
                    phd.PrintOrderIdx = i;
                    return;
                }
                str = (i + 1) + " : ";
                g.DrawString(str, font, blackBrush, x, y, StrFormat);

                int intColorId = StitchesData.BlockList[i].ColorId;
                clsColorData ColorData = StitchesData.ColorList[intColorId];
                int ColorNumber = StitchesData.ColorList[intColorId].color.ToArgb();
                Color myColor = Color.FromArgb(255, ColorData.R, ColorData.G, ColorData.B);
                // The swatch is 200 units wide and one line high, filled with the color's RGB at
                // full opacity and given a black border.
                g.FillRectangle(new SolidBrush(myColor), x + 20, y, 200, h);
                g.DrawRectangle(new Pen(Color.Black), x + 20, y, 200, h);
                g.DrawString(ColorData.ColorName, font, blackBrush, x + 250, y);
                g.DrawString(ColorData.ColorNo, font, blackBrush, x + (int)(intWidth * 0.4), y);
                g.DrawString(ColorData.BrandName, font, blackBrush, x + (int)(intWidth * 0.5), y);
            }
            // The final row position is kept so that following output continues below the list.
            phd.ptCurrentPosition.Y = y;
            // When the loop finishes, the truncation flag and resume index are cleared so that the
            // next section starts with its usual heading gap from its first block.
            phd.bHasTruncatedData = false;
            phd.PrintOrderIdx = 0;
        }
        /// <summary>
        /// Same table without paging: every block is printed starting from the first, beginning at
        /// CurY, and CurY ends on the last row. The 2.5 cm margin sets the left edge instead of a
        /// PrintHandler position.
        /// </summary>
        public void DrawGraftColorList(ref int CurY, Graphics g, int pageWidth, int pageHeight, clsStitchesData StitchesData, int PrintDataIdx)
        {
            int intDpi = (int)(2.5 * g.DpiY / 2.54);

            Font font = new Font("Arial", 10, FontStyle.Regular);
            Font UnderlineFont = new Font("Arial", 10, FontStyle.Underline);
            Brush blackBrush = new SolidBrush(Color.Black);
            int x = intDpi;
            int h = (int)font.GetHeight(g.DpiY);

            g.DrawString("Color List : ", font, blackBrush, x, CurY);
            CurY += (int)(h * 1.5);
            x = x + 200;

            string str = "Name";
            g.DrawString(str, UnderlineFont, blackBrush, x + 250, CurY);
            str = "Code";
            g.DrawString(str, UnderlineFont, blackBrush, x + (int)(pageWidth * 0.4), CurY);
            str = "Brand";
            g.DrawString(str, UnderlineFont, blackBrush, x + (int)(pageWidth * 0.5), CurY);

            StringFormat StrFormat = new StringFormat(StringFormatFlags.NoClip);
            StrFormat.Alignment = StringAlignment.Far;

            for (int i = 0; i < StitchesData.BlockList.Count; i++)
            {
                CurY += (int)(h * 1.5);
                str = (i + 1) + " : ";
                g.DrawString(str, font, blackBrush, x, CurY, StrFormat);

                int intColorId = StitchesData.BlockList[i].ColorId;
                clsColorData ColorData = StitchesData.ColorList[intColorId];
                int ColorNumber = StitchesData.ColorList[intColorId].color.ToArgb();
                Color myColor = Color.FromArgb(255, ColorData.R, ColorData.G, ColorData.B);
                g.FillRectangle(new SolidBrush(myColor), x + 20, CurY, 200, h);
                g.DrawRectangle(new Pen(Color.Black), x + 20, CurY, 200, h);
                g.DrawString(ColorData.ColorName, font, blackBrush, x + 250, CurY);
                g.DrawString(ColorData.ColorNo, font, blackBrush, x + (int)(pageWidth * 0.4), CurY);
                g.DrawString(ColorData.BrandName, font, blackBrush, x + (int)(pageWidth * 0.5), CurY);
            }
        }

        /// <summary>
        /// Prints a grid of thumbnails, one per block and five per row, each in a framed square
        /// with its order number and stitch count beneath. All blocks share one zoom, fitted to a
        /// single cell from the whole design's size, so the thumbnails keep their relative sizes.
        /// </summary>
        private void DrawGraftImg(ref int CurY, Graphics g, int pageWidth, int pageHeight, clsStitchesData StitchesData)
        {
            int intDpi = (int)(2.5 * g.DpiY / 2.54);

            float columnCount = 5;

            float ImgWidth = 100;
            // Cell size is the width left after both margins and four gaps of ImgWidth, shared by
            // five columns. At pageWidth 850 with a margin of 98 this is (850 - 196 - 400) / 5 =
            // 50.8. The cell is square because textHeight equals it.
            float space = (pageWidth - intDpi * 2 - ImgWidth * (columnCount - 1)) / columnCount;
            float textHeight = space;

            float ZoomFactor = 1;
            float minX = 99999, maxX = -99999, minY = 99999, maxY = -99999;
            setParameter(1, ref minX, ref maxX, ref minY, ref maxY, 1, StitchesData);

            if (getZoomFactor_fitSize(space, textHeight, maxX - minX, maxY - minY) != 0)
                ZoomFactor = getZoomFactor_fitSize(space, textHeight, maxX - minX, maxY - minY);

            minX = 99999; maxX = -99999; minY = 99999; maxY = -99999;
            setParameter(1, ref minX, ref maxX, ref minY, ref maxY, ZoomFactor, StitchesData);

            PointF Topleft = new PointF();

            if (StitchesData == null) return;
            #region 預設置中
            ZHSFile ZHSData = new ZHSFile();

            int RecordNum = StitchesData.StitchCount + StitchesData.JumpCount + StitchesData.LongStitchCount + StitchesData.StopCount + 1;
            ZHSData.RecordNum = RecordNum;
            ZHSData.StitchNum = StitchesData.StitchCount + StitchesData.LongStitchCount;
            ZHSData.MaxXY = new Point(int.Parse(StitchesData.MaxXY.X.ToString("F0")), int.Parse(StitchesData.MaxXY.Y.ToString("F0")));
            ZHSData.MinXY = new Point(int.Parse(StitchesData.MinXY.X.ToString("F0")), int.Parse(StitchesData.MinXY.Y.ToString("F0")));
            ZHSData.ColorList = StitchesData.ColorList;

            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);
            ZHSData.WriteFile(bw, StitchesData.BlockList, StitchesData.BlockJumpList, new List<clsAppliqueData>());

            ZHSData.Dispose();

            ms.Position = 0;
            ZHSData.ReadFile(ms);

            ms.Dispose();
            ms.Close();
            #endregion
            #region 繪圖
            for (int i = 0; i < ZHSData.StitchBlockList.Count; i++)
            {
                Font font = new Font("Arial", 10, FontStyle.Regular);
                float hNow = i % columnCount;
                int h = (int)font.GetHeight(g.DpiY);

                #region Calc Pos
                
                // The first cell sits at the margin on the current CurY. Every fifth block starts
                // a new row, lower by the cell height plus 4.5 lines for the caption, and CurY
                // moves with it. Other blocks step right by one gap plus one cell.
                if (i == 0)
                {
                    Topleft.X = intDpi;
                    Topleft.Y = CurY;
                }
                else if (i % columnCount == 0)
                {
                    Topleft.X = intDpi;
                    Topleft.Y = CurY + textHeight + (int)(h * 4.5);
                    CurY = (int)Topleft.Y;
                }
                else
                {
                    Topleft.X += ImgWidth + space;
                    Topleft.Y = CurY;
                }
                #endregion 
                #region 繪製Stitch
                clsStitchBlock block = ZHSData.StitchBlockList[i];
                Color FillColor = Color.FromArgb(255, block.colorR, block.colorG, block.colorB);

                for (int j = 0; j < block.StitchPath.Count; j++)
                {
                    clsStitchPoint PathNode = block.StitchPath[j];
                    PathNode.Pt = new PointF(PathNode.Pt.X * 1, PathNode.Pt.Y * 1);
                    block.StitchPath[j] = PathNode;
                }

                shapeStitch ss = new shapeStitch(block.StitchPath, FillColor, block.BrandName, block.ColorName, block.ColorNo);

                int wTextSpot = 10;
                int XX = (int)Topleft.X - wTextSpot;
                int YY = (int)Topleft.Y - wTextSpot;
                // The frame extends 10 units past the cell on every side.
                int GroupWidth = (int)space + wTextSpot * 2;
                int GroupHeight = (int)textHeight + wTextSpot * 2;
                g.DrawRectangle(new Pen(Color.Black), XX, YY, GroupWidth, GroupHeight);
                Rectangle rect = Rectangle.Round(ss.SizeRectangle);

                // The cell's center is passed to shapeStitch.Draw as the offset, together with the
                // shared zoom.
                PointF ImgCenter = new PointF(Topleft.X + space / 2, Topleft.Y + space / 2);
                ss.Draw(g, ZoomFactor, ImgCenter);

                string strColorOrd = "Color " + (i + 1) + " (" + block.StitchNum + ")";
                Brush blackBrush = new SolidBrush(Color.Black);

                StringFormat StrFormat = new StringFormat(StringFormatFlags.NoClip);
                StrFormat.Alignment = StringAlignment.Center;
                // The caption is centered in a box under the frame that is one cell wide and 4.5
                // lines high.
                g.DrawString(strColorOrd, font, blackBrush, new RectangleF(XX, YY + GroupHeight, space, (int)(h * 4.5)), StrFormat);
                #endregion
            }
            #endregion
        }
        
        /// <summary>
        /// Paged version of the thumbnail grid, laid out from the handler's start X and current Y
        /// using its font and brush. It starts at phd.PrintOrderIdx. When the next cell would not
        /// fit, it stores that index and returns, so the next call resumes there.
        /// </summary>
        public void DrawGraftColorListImg(ref PrintHandler phd, Graphics g, clsStitchesData StitchesData, int PrintDataIdx)
        {
            int intDpi = phd.ptCurrentPosition.Y;
            Font font = phd.font;
            float intWidth = phd.pageWidth;
            float intHeight = phd.pageHeight;
            Brush blackBrush = phd.brush;
            StringFormat StrFormat = new StringFormat(StringFormatFlags.NoClip);
            StrFormat.Alignment = StringAlignment.Center;

            int h = phd.FontHeight;

            int hh = (int)(h * 4.5);
            int x = phd.ptStartPosition.X;

            float columnCount = 5;
            float ImgWidth = 100;
            // Cell size is computed as in DrawGraftImg, but the handler's start X serves as both
            // margins.
            float space = (intWidth - x * 2 - ImgWidth * (columnCount - 1)) / columnCount;
            float textHeight = space;

            //判斷新頁後且重decode後是否該繼續印
            if (!phd.bHasTruncatedData)
            {
                // A fresh section gets a gap of 1.5 lines plus 10 units below the previous
                // content. A resumed section starts right at the current position.
                intDpi += (int)(h * 1.5);
                intDpi += 10;
            }

            float ZoomFactor = 1;
            float minX = 99999, maxX = -99999, minY = 99999, maxY = -99999;
            setParameter(1, ref minX, ref maxX, ref minY, ref maxY, 1, StitchesData);

            if (getZoomFactor_fitSize(space, textHeight, maxX - minX, maxY - minY) != 0)
                ZoomFactor = getZoomFactor_fitSize(space, textHeight, maxX - minX, maxY - minY);

            minX = 99999; maxX = -99999; minY = 99999; maxY = -99999;
            setParameter(1, ref minX, ref maxX, ref minY, ref maxY, ZoomFactor, StitchesData);

            PointF Topleft = new PointF();

            if (StitchesData == null) return;
            #region 預設置中
            ZHSFile ZHSData = new ZHSFile();

            int RecordNum = StitchesData.StitchCount + StitchesData.JumpCount + StitchesData.LongStitchCount + StitchesData.StopCount + 1;
            ZHSData.RecordNum = RecordNum;
            ZHSData.StitchNum = StitchesData.StitchCount + StitchesData.LongStitchCount;
            ZHSData.MaxXY = new Point(int.Parse(StitchesData.MaxXY.X.ToString("F0")), int.Parse(StitchesData.MaxXY.Y.ToString("F0")));
            ZHSData.MinXY = new Point(int.Parse(StitchesData.MinXY.X.ToString("F0")), int.Parse(StitchesData.MinXY.Y.ToString("F0")));
            ZHSData.ColorList = StitchesData.ColorList;

            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);
            ZHSData.WriteFile(bw, StitchesData.BlockList, StitchesData.BlockJumpList, new List<clsAppliqueData>());

            ZHSData.Dispose();

            ms.Position = 0;
            ZHSData.ReadFile(ms);

            ms.Dispose();
            ms.Close();
            #endregion
            #region 繪圖
            for (int i = phd.PrintOrderIdx; i < ZHSData.StitchBlockList.Count; i++)
            {
                int hNow = i % (int)columnCount;
                #region Calc Pos
                // Each cell is placed at the running column x and row y.
                Topleft.X = x;
                Topleft.Y = intDpi;

                //判斷換頁
                if (phd.getIsChangePage(intDpi + (int)textHeight + hh))
                {
                    // The page test uses the bottom of the cell including its caption area. When
                    // it fails, the index is saved without drawing, so the next call starts with
                    // this block.
                    phd.PrintOrderIdx = i;
                    return;
                }
                #endregion 
                #region 繪製Stitch
                clsStitchBlock block = ZHSData.StitchBlockList[i];
                Color FillColor = Color.FromArgb(255, block.colorR, block.colorG, block.colorB);

                for (int j = 0; j < block.StitchPath.Count; j++)
                {
                    clsStitchPoint PathNode = block.StitchPath[j];
                    PathNode.Pt = new PointF(PathNode.Pt.X * 1, PathNode.Pt.Y * 1);
                    block.StitchPath[j] = PathNode;
                }

                shapeStitch ss = new shapeStitch(block.StitchPath, FillColor, block.BrandName, block.ColorName, block.ColorNo);

                int wTextSpot = 10;
                int XX = (int)Topleft.X - wTextSpot;
                int YY = (int)Topleft.Y - wTextSpot;
                int GroupWidth = (int)space + wTextSpot * 2;
                int GroupHeight = (int)textHeight + wTextSpot * 2;
                g.DrawRectangle(new Pen(Color.Black), XX, YY, GroupWidth, GroupHeight);
                Rectangle rect = Rectangle.Round(ss.SizeRectangle);

                PointF ImgCenter = new PointF(Topleft.X + space / 2, Topleft.Y + space / 2);
                ss.Draw(g, ZoomFactor, ImgCenter);

                string strColorOrd = "Color " + (i + 1) + " (" + block.StitchNum + ")";
                g.DrawString(strColorOrd, font, blackBrush, new RectangleF(XX, YY + GroupHeight, space, hh), StrFormat);
                #endregion

                // The column advance follows the absolute index: cells with index 4, 9, 14 and so
                // on end a row. After resuming at index 7, the first row therefore holds indexes 7
                // to 9 before wrapping.
                if (i == 0)
                {
                    x += (int)(ImgWidth + space);
                }
                else if (i % columnCount == 4)
                {
                    x = phd.ptStartPosition.X;
                    // A new row starts lower by one cell height plus the 4.5-line caption height.
                    intDpi = intDpi + (int)textHeight + hh;
                }
                else
                {
                    x += (int)(ImgWidth + space);
                }

                // After the last block the resume state is cleared, so the next section starts
                // from its first block with its heading gap.
                if (i == ZHSData.StitchBlockList.Count - 1)
                {
                    phd.bHasTruncatedData = false;
                    phd.PrintOrderIdx = 0;
                }
            }
            #endregion

        }
    }
}
