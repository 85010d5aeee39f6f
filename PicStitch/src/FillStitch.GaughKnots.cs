/*
 * Turns the row endpoints of fill child blocks into stitch point lists, and builds travel paths
 * that run through blocks along the row midpoints. Each generator works on a point list where each
 * pair of points is one row. It may swap each pair or reverse the whole list, so that sewing
 * starts near the previous block's last stitch or heads toward the next block. It then walks the
 * rows and turns each segment into points with funRunningPathForLine, using a length that cycles
 * through a table derived from SB_L and StitchFrequency. The two generators that build their own
 * rows can first lengthen them by SB_PC and feather patterns, but only for the first fill area.
 * Results go into the shared ChildBlocks, and when preBidx is given, the previous block needs
 * Stitch_Points already.
 */
using CommonLib;
using static CommonLib.ZH_StitchGlobal;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace PicStitch
{
    public partial class FillStitch : BlockStitch
    {
        #region TANFillStitch

        /// <summary>
        /// 子色塊填充路径
        /// </summary>
        /// <param name="Bidx"></param>
        /// <param name="S"></param>
        private List<PointF> GenAllGaughKnotsAndPoints_New(int Bidx, double S, int preBidx, int nexBidx)
        {
            // Works on the block's existing Stitch_Lines, read as row endpoint pairs. The result
            // is the block's Move_Points followed by its new Stitch_Points, and the same data is
            // also written into ChildBlocks.Blocks[Bidx].
            List<PointF> allPath = new List<PointF>();

            try
            {

                childblock cB = ChildBlocks.Blocks[Bidx];
                List<PointF> line = cB.Stitch_Lines;
                bool ReverseBlock = false;
                // ReverseBlock flips the direction of each row, while Invert reverses the whole
                // list. They are decided separately and can both apply.
                bool Invert = false;
                


                #region 填充色塊异常来源處理邏輯
                // With no previous block, orientation is judged against the first knot of the next
                // block's Block_TANLines. d1 is the distance to the last row point and d2 to the
                // point before it. Example for Horizontal: the last row is A, B with d1 5 and d2
                // 2; the swap turns it into B, A, so the nearer point A ends the list. Vertical
                // uses the opposite test.
                if (preBidx == -1)
                {
                    if (nexBidx != -1)
                    {
                        childblock to = ChildBlocks.Blocks[nexBidx];
                        PointF toP = to.Block_TANLines.knots[0];
                        PointF toPp = line[line.Count - 1];
                        PointF toPnxt = line[line.Count - 2];

                        double d1 = Math.Sqrt((toP.X - toPp.X) * (toP.X - toPp.X) + (toP.Y - toPp.Y) * (toP.Y - toPp.Y));
                        double d2 = Math.Sqrt((toP.X - toPnxt.X) * (toP.X - toPnxt.X) + (toP.Y - toPnxt.Y) * (toP.Y - toPnxt.Y));
                       
                        if (FillStitchType == BlockStitchDetailType.Horizontal
                           && d1 > d2)
                            ReverseBlock = true;
                        else if (FillStitchType == BlockStitchDetailType.Vertical
                          && d1 < d2)
                            ReverseBlock = true;
                    }
                }
                else
                {
                    // With a previous block, its last stitch point is compared with both ends of
                    // the first row. For Horizontal, a farther line[0] triggers the swap so the
                    // first row begins at the nearer end; Vertical uses the reverse test.
                    List<PointF> fromline = ChildBlocks.Blocks[preBidx].Stitch_Points;
                    PointF fromP = fromline[fromline.Count - 1];

                    PointF toPp = line[0];
                    PointF toPnxt = line[1];

                    double d1 = clsFunction.GetTwoPointDistance(fromP, toPp);
                    double d2 = clsFunction.GetTwoPointDistance(fromP, toPnxt);
                    if (FillStitchType == BlockStitchDetailType.Horizontal
                       && d1 > d2)
                        ReverseBlock = true;
                    else if (FillStitchType == BlockStitchDetailType.Vertical
                      && d1 < d2)
                        ReverseBlock = true;
                }
                #endregion


                // Swaps the pairs (0,1), (2,3) and so on, which flips every row while keeping the
                // row order; with an odd count the last point is left as is. IsInvert records this
                // on the block.
                if (ReverseBlock)
                {
                    for (int knot = 1; knot <= line.Count - 1; knot += 2)
                    {
                        PointF tmpKnot = line[knot - 1];
                        line[knot - 1] = line[knot];
                        line[knot] = tmpKnot;
                    }
                    cB.IsInvert = true;
                }
                // Whole-list reversal is decided by funCheckNextBlockToReverse through the ref
                // flag when there is a next block. Otherwise, for a last block, the list is
                // reversed when the previous block's last stitch point is nearer to the last row
                // point than to the first, using GetPointToLineDistance with Stitch_S.
                Invert = false;
                if (nexBidx != -1)
                    funCheckNextBlockToReverse(Bidx, nexBidx, ref Invert, ChildBlocks);
                else if (preBidx != -1)
                {
                    List<PointF> fromline = ChildBlocks.Blocks[preBidx].Stitch_Points;
                    PointF fromP = fromline[fromline.Count - 1];
                    PointF toP = line[0];
                    PointF toPp = line[line.Count - 1];

                    double d1 = clsFunction.GetPointToLineDistance(fromP, toP, Stitch_S);
                    double d2 = clsFunction.GetPointToLineDistance(fromP, toPp, Stitch_S);
                    if (d2 < d1)
                        Invert = true;
                }

                if (Invert)
                {
                    line.Reverse();
                    cB.IsReverse = true;
                }

                // 解決色块間距变大的問題
                float SB_LL = (float)(100 - StitchFrequency) / 100f;
                // SB_Ds becomes a table of lengths that fall from SB_L in steps of SB_L*SB_LL
                // while they stay positive, then climb back. Example: with SB_L 3 and
                // StitchFrequency 75 the step is 0.75, the falling part is 3, 2.25, 1.5, 0.75, and
                // a mirrored tail 1.5, 2.25 gives six entries. With StitchFrequency 50 the table
                // is only 3, 1.5 and gets no tail.
                float SB_l = Convert.ToSingle(SB_L, culture);
                List<float> SB_Ds = new List<float>();
                float temp = SB_l;
                SB_Ds.Add(temp);
                // With StitchFrequency 0 or below the table holds only SB_L and every row uses the
                // full length, and the same holds at 100 and above, where the gap is not positive.
                if (StitchFrequency > 0 && StitchFrequency < 100)
                {
                    float gap = SB_l * SB_LL;
                    while (true)
                    {
                        temp -= gap;
                        if (temp <= 0)
                            break;
                        SB_Ds.Add(temp);
                    }
                    List<float> tempSB_Ds = new List<float>(SB_Ds);
                    // The copy drops its first and last values before reversing, so the table does
                    // not repeat its maximum or minimum at the turn.
                    if (tempSB_Ds.Count > 2)
                    {
                        tempSB_Ds.RemoveAt(0);
                        tempSB_Ds.RemoveAt(tempSB_Ds.Count - 1);
                        tempSB_Ds.Reverse();
                        SB_Ds.AddRange(tempSB_Ds);
                    }
                }
                // SB_D_Datacounter walks SB_Ds back and forth. While footprint is true it moves up
                // until it reaches the last index; while false it moves down to 0. With the
                // six-entry table the rows use indices 0,1,2,3,4,5,4,3,2,1,0,1 and so on; with two
                // entries the lengths alternate 3, 1.5, 3, 1.5.
                int SB_D_Datacounter = 0;
                float SB_D = SB_l;
                List<PointF> LinePath = new List<PointF>();
                bool footprint = true;
                // Each step handles the segment from line[i-1] to line[i], and SB_D changes only
                // on odd i, which is the start of a row. For Horizontal, the extra i++ skips the
                // even segments that join one row's end to the next row's start, so only rows are
                // stitched. Vertical also stitches those joining segments, reusing the previous
                // row's SB_D.
                for (int i = 1; i < line.Count; i++)
                {
                    List<PointF> tmpLinePath = new List<PointF>();
                    ControlPoint[] LinePathCPs = new ControlPoint[2];
                    LinePathCPs[0] = new ControlPoint(line[i - 1].X, line[i - 1].Y);
                    LinePathCPs[1] = new ControlPoint(line[i].X, line[i].Y);
                    if (i % 2 == 1)
                    {
                        if (StitchFrequency > 0 && StitchFrequency < 100)
                        {
                            SB_D = SB_Ds[SB_D_Datacounter];
                            if (footprint)
                            {
                                SB_D_Datacounter++;
                                if (SB_D_Datacounter == SB_Ds.Count - 1)
                                    footprint = false;
                            }
                            else
                            {
                                SB_D_Datacounter--;
                                if (SB_D_Datacounter == 0)
                                    footprint = true;
                            }
                        }
                    }
                    // The current SB_D and the full SB_l are passed for this segment, and
                    // PointsAppend joins any returned points onto LinePath.
                    tmpLinePath = clsFunction.funRunningPathForLine(SB_D, SB_l, LinePathCPs, false);
                    if (tmpLinePath.Count > 0)
                        LinePath = clsFunction.PointsAppend(LinePath, tmpLinePath);

                    if (FillStitchType == BlockStitchDetailType.Horizontal)
                        i++;

                }

                // This is the list that a later call naming this block as preBidx reads for its
                // orientation and Move_Points checks.
                cB.Stitch_Points = new List<PointF>(LinePath);



                // Needs at least two Stitch_Points in the previous block. If the previous block's
                // last stitch segment (preP to curP) is farther from line[0] than from the last
                // row point, a midpoint path through this block is built, reversed and kept as
                // Move_Points; otherwise Move_Points is cleared.
                if (preBidx != -1 && line.Count > 2)
                {
                    List<PointF> fromline = ChildBlocks.Blocks[preBidx].Stitch_Points;
                    double d1, d2;
                    PointF preP = fromline[fromline.Count - 2];
                    PointF curP = fromline[fromline.Count - 1];
                    d1 = clsFunction.GetPointToLineDistance(line[0], preP, curP);
                    d2 = clsFunction.GetPointToLineDistance(line[line.Count - 1], preP, curP);
                    if (d1 > d2)
                    {
                        List<PointF> tPs = GenMiddlePath(line);
                        tPs.Reverse();
                        cB.Move_Points = new List<PointF>(tPs);
                    }
                    else
                        cB.Move_Points = new List<PointF>();
                }

                // Stores cB back at Bidx. When childblock is a value type, this is what makes the
                // changes above reach the list.
                ChildBlocks.Blocks[Bidx] = cB;
                allPath = new List<PointF>(cB.Move_Points);
                allPath = clsFunction.PointsAppend(allPath, cB.Stitch_Points);
                return allPath;
            }
            catch (Exception err)
            {
                // Rethrows with the method name prefixed to the message; the original exception is
                // not attached.
                throw new Exception("GenAllGaughKnotsAndPoints:" + err.Message);
            }
        }
        private List<PointF> GenMiddlePath(List<int> BidxList, PointF LastP)
        {
            // Builds one travel path across the blocks in BidxList, each block adding the midpoint
            // path of its Stitch_Lines. LastP sets the orientation of the first block. An empty
            // LastP stays empty through the whole loop, so then no block is turned. Any exception
            // returns the path built so far.
            List<PointF> Path = new List<PointF>();
            try
            {
                for (int i = 0; i < BidxList.Count; i++)
                {
                    List<PointF> line = ChildBlocks.Blocks[BidxList[i]].Stitch_Lines;
                    List<PointF> tmpPath = GenMiddlePath(line);
                    bool Reverse = false;

                    // After the first block, orientation is judged from where the path currently
                    // ends.
                    if (!LastP.IsEmpty && Path.Count > 0)
                        LastP = Path[Path.Count - 1];

                    if (!LastP.IsEmpty)
                    {
                        // If the path end is nearer to the last row point than to the first, using
                        // GetPointToLineDistance with Stitch_S, this block's midpoint path is
                        // walked backwards. Reverse then holds the opposite of the block's
                        // IsReverse flag.
                        double tmpDist1 = clsFunction.GetPointToLineDistance(LastP, line[0], Stitch_S);
                        double tmpDist2 = clsFunction.GetPointToLineDistance(LastP, line[line.Count - 1], Stitch_S);
                        if (tmpDist1 > tmpDist2)
                        {
                            tmpPath.Reverse();
                            Reverse = !ChildBlocks.Blocks[BidxList[i]].IsReverse;
                        }
                    }
                    // For every block except the last, the path goes through the block. It also
                    // comes back along the same midpoints, ending where it entered, when Connected
                    // for this block and the next is 1 or 2 without Reverse, or 3 or 4 with
                    // Reverse.
                    if (i + 1 < BidxList.Count)
                    {
                        Path = clsFunction.PointsAppend(Path, tmpPath);
                        int Connect = ChildBlocks.Connected[BidxList[i], BidxList[i + 1]];
                        if (!Reverse && (Connect == 1 || Connect == 2) ||
                            Reverse && (Connect == 3 || Connect == 4))
                        {
                            tmpPath.Reverse();
                            Path = clsFunction.PointsAppend(Path, tmpPath);
                        }
                    }
                    else
                        Path = clsFunction.PointsAppend(Path, tmpPath);
                }
                return Path;
            }
            catch { return Path; }
        }
        /// <summary>
        /// 中间线
        /// </summary>
        /// <param name="lines"></param>
        /// <returns></returns>
        private List<PointF> GenMiddlePath(List<PointF> lines)
        {
            // Takes the midpoint of each row and runs funRunningPathForLine through those
            // midpoints with step RunningStep*2. Horizontal uses only the pairs (0,1), (2,3) and
            // so on, so 6 points give 3 midpoints; Vertical uses every consecutive pair, so 6
            // points give 5. An exception returns an empty list.
            List<PointF> path = new List<PointF>();
            try
            {
                List<PointF> mpts = new List<PointF>();
                if (FillStitchType == BlockStitchDetailType.Horizontal)
                {
                    for (int i = 1; i < lines.Count; i += 2)
                        mpts.Add(clsFunction.GetMiddlePoint(lines[i - 1], lines[i]));
                }
                else
                {
                    for (int i = 1; i < lines.Count; i++)
                        mpts.Add(clsFunction.GetMiddlePoint(lines[i - 1], lines[i]));
                }
                path = clsFunction.funRunningPathForLine(clsFunction.RunningStep * 2, mpts.ToArray(), false, false);
                return path;
            }
            catch { return path; }
        }

        private void GenAllGaughKnotsAndPoints(int Bidx, double S, int preBidx, int nexBidx)
        {
            // Builds this block's rows itself with funCreateStitchPath1_new from S and SB_G. It
            // orients them like GenAllGaughKnotsAndPoints_New, may lengthen them, then stitches
            // them. Results stay on the block rather than being returned.
            try
            {
                // 解決色块間距变大的問題
                float SB_l = Convert.ToSingle(SB_G, culture);
                List<PointF> lines, tmpPoints = new List<PointF>();
                bool ReverseBlock, Invert;

                childblock cB = ChildBlocks.Blocks[Bidx];
                // A false result becomes an exception, which the catch below rewraps.
                if (!funCreateStitchPath1_new(S, SB_l, out lines, cB))
                    throw new Exception("填繡計算發生邏輯例外!");

                // With one point or none, the method returns and leaves the block untouched. The
                // logic below reads lines[1] and lines[Count - 2].
                if (lines.Count <= 1)
                    return;

                ReverseBlock = false;

                #region 填充色塊异常來源處理邏輯

                // Same orientation rules as in GenAllGaughKnotsAndPoints_New, applied to the newly
                // built lines.
                if (preBidx == -1)
                {
                    if (nexBidx != -1)
                    {
                        childblock to = ChildBlocks.Blocks[nexBidx];
                        PointF toP = to.Block_TANLines.knots[0];
                        PointF toPp = lines[lines.Count - 1];
                        PointF toPnxt = lines[lines.Count - 2];

                        double d1 = Math.Sqrt((toP.X - toPp.X) * (toP.X - toPp.X) + (toP.Y - toPp.Y) * (toP.Y - toPp.Y));
                        double d2 = Math.Sqrt((toP.X - toPnxt.X) * (toP.X - toPnxt.X) + (toP.Y - toPnxt.Y) * (toP.Y - toPnxt.Y));
                       
                        if (FillStitchType == BlockStitchDetailType.Horizontal && d1 > d2)
                            ReverseBlock = true;
                        else if (FillStitchType == BlockStitchDetailType.Vertical
                          && d1 < d2)
                            ReverseBlock = true;
                    }
                }
                else
                {
                    tmpPoints = ChildBlocks.Blocks[preBidx].Stitch_Points;
                    PointF fromP = tmpPoints[tmpPoints.Count - 1];
                    PointF toPp = lines[0];
                    PointF toPnxt = lines[1];

                    double d1 = clsFunction.GetTwoPointDistance(fromP, toPp);
                    double d2 = clsFunction.GetTwoPointDistance(fromP, toPnxt);
                    if (FillStitchType == BlockStitchDetailType.Horizontal && d1 > d2)
                        ReverseBlock = true;
                    else if (FillStitchType == BlockStitchDetailType.Vertical
                      && d1 < d2)
                        ReverseBlock = true;
                }
                #endregion


                if (ReverseBlock)
                {
                    for (int knot = 1; knot <= lines.Count - 1; knot += 2)
                    {
                        PointF tmpKnot = lines[knot - 1];
                        lines[knot - 1] = lines[knot];
                        lines[knot] = tmpKnot;
                    }
                    cB.IsInvert = true;
                }

                Invert = false;
                // Unlike GenAllGaughKnotsAndPoints_New, only the next block can cause a full
                // reversal here; a last block keeps its order.
                if (nexBidx != -1)
                    funCheckNextBlockToReverse(Bidx, nexBidx, ref Invert, ChildBlocks);

                if (Invert)
                {
                    // Copies lines, then refills it from back to front, which reverses it in
                    // place.
                    tmpPoints = new List<PointF>(lines);
                    lines.Clear();
                    for (int i = tmpPoints.Count - 1; i >= 0; i--)
                        lines.Add(tmpPoints[i]);
                    cB.IsReverse = true;
                }

                // The bounding box of all row points gives a reference corner, StitchDir, chosen
                // by StitchAngle. An angle in [0,90) takes (max X, max Y), [90,180) takes (min X,
                // max Y), [180,270) takes the min corner, and 270 or above takes (max X, min Y). A
                // negative angle keeps the min corner.
                GraphicsPath gPath = new GraphicsPath();
                gPath.AddLines(lines.ToArray());
                gPath.CloseFigure();

                RectangleF bounds = gPath.GetBounds();
                PointF StitchDir = new PointF(bounds.X, bounds.Y);
                if (StitchAngle >= 0 && StitchAngle < 90)
                    StitchDir = new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height);
                else if (StitchAngle >= 90 && StitchAngle < 180)
                    StitchDir = new PointF(bounds.X, bounds.Y + bounds.Height);
                else if (StitchAngle >= 180 && StitchAngle < 270)
                    StitchDir = new PointF(bounds.X, bounds.Y);
                else if (StitchAngle >= 270)
                    StitchDir = new PointF(bounds.X + bounds.Width, bounds.Y);

                // Lengthening and feathering below run only when some entry of the block's CPs_Idx
                // is 0.
                bool isFristFillAreaStitch = false;
                List<int> CPs_Idx = cB.Block_TANLines.CPs_Idx;
                for (int i = 0; i < CPs_Idx.Count; i++)
                {
                    if (CPs_Idx[i] == 0)
                    {
                        isFristFillAreaStitch = true;
                        break;
                    }
                }
                //設置內縮值
                float SB_PCsum = 0;
                //設置羽毛效果的方向
                //FeatherSideList[0]is True => 色塊向外延伸
                //FeatherSideList[1]is True => 色塊向內延伸
                int FeatherNum = 0, FeatherNum2 = 0;
                int FeatherNum_Max = 0, FeatherNum2_Max = 0;
                // A pattern is cycled only for a side that is switched on. An off side keeps a
                // maximum of 0, so its index resets to 0 every row and is never used.
                if (FeatherSide1)
                    FeatherNum_Max = FeatherPattern1.Length;
                if (FeatherSide2)
                    FeatherNum2_Max = FeatherPattern2.Length;
                if (isFristFillAreaStitch && ((FeatherSide1 || FeatherSide2) || SB_PC != 0))
                {
                    List<float> SB_PCs = new List<float>();
                    // SB_PCs holds a per-row extension only when the first or last row is shorter
                    // than 4. Example with 10 points (lineNum 5) and SB_PC 2: one short end gives
                    // unit 0.4 and values 0.4, 0.8, 1.2, 1.6, 2.0, reversed when the last row is
                    // the short one, so the short row always gets the least. If no end is short,
                    // the list stays empty.
                    if (SB_PC != 0 && lines.Count >= 4)
                    {
                        double d1 = clsFunction.GetTwoPointDistance(lines[0], lines[1]);
                        double d2 = clsFunction.GetTwoPointDistance(lines[lines.Count - 2], lines[lines.Count - 1]);
                        if (d1 < 4 || d2 < 4)
                        {
                            int lineNum = lines.Count / 2;
                            SB_PCsum = 0f;
                            // unit spreads SB_PC over the row count. It is doubled when both ends
                            // are short, because the ramp then rises over only half the rows and
                            // falls again. With the 10-point example this gives 0.8, 1.6, 0.8, 0,
                            // 0, the last one clamped at 0.
                            float unit = Convert.ToSingle(SB_PC, culture) / lineNum;
                            if (d1 < 4 && d2 < 4)
                                unit = unit * 2f;

                            for (int i = 0; i < lineNum; i++)
                            {
                                if (i >= lineNum / 2 && d1 < 4 && d2 < 4)
                                {
                                    SB_PCsum -= unit;
                                    if (SB_PCsum < 0)
                                        SB_PCsum = 0;
                                    SB_PCs.Add(SB_PCsum);
                                }
                                else
                                    SB_PCs.Add(SB_PCsum += unit);
                            }
                            if (d1 > d2)
                                SB_PCs.Reverse();
                        }
                    }

                    // For each row, CPs[0] is the endpoint with the smaller GetPointToLineDistance
                    // to StitchDir (with Stitch_NormalS), and dir is the unit vector from CPs[0]
                    // to CPs[1].
                    for (int line = 1; line < lines.Count; line += 2)
                    {
                        bool revDir = false;
                        double dist1 = clsFunction.GetPointToLineDistance(new PointF(lines[line - 1].X, lines[line - 1].Y), StitchDir, Stitch_NormalS),
                          dist2 = clsFunction.GetPointToLineDistance(new PointF(lines[line].X, lines[line].Y), StitchDir, Stitch_NormalS);
                        if (dist2 < dist1)
                            revDir = true;

                        PointF[] CPs = new PointF[2];
                        if (!revDir)
                        {
                            CPs[0] = lines[line - 1];
                            CPs[1] = lines[line];
                        }
                        else
                        {
                            CPs[1] = lines[line - 1];
                            CPs[0] = lines[line];
                        }
                        double dist = Math.Sqrt((CPs[1].X - CPs[0].X) * (CPs[1].X - CPs[0].X) + (CPs[1].Y - CPs[0].Y) * (CPs[1].Y - CPs[0].Y));
                        PointF dir = new PointF((CPs[1].X - CPs[0].X) / Convert.ToSingle(dist, culture), (CPs[1].Y - CPs[0].Y) / Convert.ToSingle(dist, culture));

                        // SB_PC1 moves CPs[0] back and CPs[1] forward along dir, so a row 10 long
                        // with SB_PC1 0.5 becomes 11 long. Without a ramp, every row uses SB_PC.
                        if (SB_PC != 0)
                        {
                            float SB_PC1 = Convert.ToSingle(SB_PC, culture);
                            if (SB_PCs.Count > 0)
                                SB_PC1 = SB_PCs[(line - 1) / 2];
                            CPs[0] = new PointF(CPs[0].X - SB_PC1 * dir.X, CPs[0].Y - SB_PC1 * dir.Y);
                            CPs[1] = new PointF(CPs[1].X + SB_PC1 * dir.X, CPs[1].Y + SB_PC1 * dir.Y);
                        }
                        // Feathering pushes the CPs[0] end out by SB_FeatherLength1 times the
                        // current FeatherPattern1 entry, read as a percentage. The CPs[1] end
                        // moves by SB_FeatherLength2 with FeatherPattern2; a length of 4 and an
                        // entry of 50 move the end by 2. Each pattern index advances once per row
                        // and wraps at its length.
                        if (FeatherSide1 || FeatherSide2)
                        {
                            if (FeatherSide1 && FeatherNum_Max > 0)
                                CPs[0] = new PointF(CPs[0].X - SB_FeatherLength1 * FeatherPattern1[FeatherNum] / 100 * dir.X, CPs[0].Y - SB_FeatherLength1 * FeatherPattern1[FeatherNum] / 100 * dir.Y);
                            if (FeatherSide2 && FeatherNum2_Max > 0)
                                CPs[1] = new PointF(CPs[1].X + SB_FeatherLength2 * FeatherPattern2[FeatherNum2] / 100 * dir.X, CPs[1].Y + SB_FeatherLength2 * FeatherPattern2[FeatherNum2] / 100 * dir.Y);
                            FeatherNum++;
                            FeatherNum2++;
                            if (FeatherNum >= FeatherNum_Max)
                                FeatherNum = 0;
                            if (FeatherNum2 >= FeatherNum2_Max)
                                FeatherNum2 = 0;
                        }

                        // Writes the ends back in the row's original order, so the direction
                        // chosen earlier is kept.
                        if (!revDir)
                        {
                            lines[line - 1] = new PointF(CPs[0].X, CPs[0].Y);
                            lines[line] = new PointF(CPs[1].X, CPs[1].Y);
                        }
                        else
                        {
                            lines[line - 1] = new PointF(CPs[1].X, CPs[1].Y);
                            lines[line] = new PointF(CPs[0].X, CPs[0].Y);
                        }
                    }
                }


                // 解決色块間距变大的問題
                float SB_LL = (float)(100 - StitchFrequency) / 100f;
                // Uses the same length table and back-and-forth indexing as
                // GenAllGaughKnotsAndPoints_New. SB_l switches here from SB_G, which was used to
                // build the rows, to SB_L for stitching.
                SB_l = Convert.ToSingle(SB_L, culture);
                List<float> SB_Ds = new List<float>();
                float temp = SB_l;
                SB_Ds.Add(temp);
                if (StitchFrequency > 0 && StitchFrequency < 100)
                {
                    float gap = SB_l * SB_LL;
                    while (true)
                    {
                        temp -= gap;
                        if (temp <= 0)
                            break;
                        SB_Ds.Add(temp);
                    }
                    List<float> tempSB_Ds = new List<float>(SB_Ds);
                    if (tempSB_Ds.Count > 2)
                    {
                        tempSB_Ds.RemoveAt(0);
                        tempSB_Ds.RemoveAt(tempSB_Ds.Count - 1);
                        tempSB_Ds.Reverse();
                        SB_Ds.AddRange(tempSB_Ds);
                    }
                }
                int SB_D_Datacounter = 0;
                float SB_D = SB_l;

                List<PointF> LinePath = new List<PointF>();
                bool footprint = true;
                // Same row walk as in GenAllGaughKnotsAndPoints_New, applied to the adjusted
                // lines.
                for (int i = 1; i < lines.Count; i++)
                {
                    List<PointF> tmpLinePath = new List<PointF>();
                    ControlPoint[] LinePathCPs = new ControlPoint[2];
                    LinePathCPs[0] = new ControlPoint(lines[i-1].X, lines[i-1].Y);
                    LinePathCPs[1] = new ControlPoint(lines[i].X, lines[i].Y);

                    if (i % 2 == 1)
                    {
                        if (StitchFrequency > 0 && StitchFrequency < 100)
                        {
                            SB_D = SB_Ds[SB_D_Datacounter];
                            if (footprint)
                            {
                                SB_D_Datacounter++;
                                if (SB_D_Datacounter == SB_Ds.Count - 1)
                                    footprint = false;
                            }
                            else
                            {
                                SB_D_Datacounter--;
                                if (SB_D_Datacounter == 0)
                                    footprint = true;
                            }
                        }
                    }

                    tmpLinePath = clsFunction.funRunningPathForLine(SB_D, SB_l, LinePathCPs, false);
                    if (tmpLinePath.Count > 0)
                        LinePath = clsFunction.PointsAppend(LinePath, tmpLinePath);

                    if (FillStitchType == BlockStitchDetailType.Horizontal)
                        i++;
                }

                cB.Stitch_Points = new List<PointF>(LinePath);
                // Stitch_Lines keeps the oriented and lengthened rows, which are what
                // GenAllGaughKnotsAndPoints_New and the block-list GenMiddlePath read from a
                // block.
                cB.Stitch_Lines = new List<PointF>(lines);

                // Same Move_Points test as in GenAllGaughKnotsAndPoints_New, but when the test
                // fails Move_Points is left as it was.
                if (preBidx != -1 && lines.Count > 2)
                {
                    tmpPoints = ChildBlocks.Blocks[preBidx].Stitch_Points;

                    double dist1, dist2;
                    PointF preP = tmpPoints[tmpPoints.Count - 2];
                    PointF curP = tmpPoints[tmpPoints.Count - 1];
                    dist1 = clsFunction.GetPointToLineDistance(lines[0], preP, curP);
                    dist2 = clsFunction.GetPointToLineDistance(lines[lines.Count - 1], preP, curP);
                    if (dist1 > dist2)
                    {
                        List<PointF> tPs = GenMiddlePath(lines);
                        tPs.Reverse();
                        cB.Move_Points = new List<PointF>(tPs);
                    }
                }
                ChildBlocks.Blocks[Bidx] = cB;
            }
            catch (Exception err)
            {
                throw new Exception("GenAllGaughKnotsAndPoints:" + err.Message);
            }
        }

        private void GenAllGaughKnotsAndPoints(int CPs_Idx, double S)
        {
            // Builds the rows for area CPs_Idx with funCreateStitchPath2 from S, SB_G and
            // StitchAngle, without orienting them against other blocks. It then applies the same
            // corner, lengthening and feathering steps only when CPs_Idx is 0, and stitches with
            // the same length table.
            try
            {
                // 解決色块間距变大的問題
                float SB_l = Convert.ToSingle(SB_G, culture);
                List<PointF> lines;
                if (!funCreateStitchPath2(S, CPs_Idx, SB_l, out lines, StitchAngle))
                    throw new Exception("填繡計算發生邏輯例外!");

                if (lines.Count <= 1)
                    return;

                // Same StitchDir corner choice by StitchAngle as in the Bidx overload.
                GraphicsPath gPath = new GraphicsPath();
                gPath.AddLines(lines.ToArray());
                gPath.CloseFigure();
                RectangleF bounds = gPath.GetBounds();
                PointF StitchDir = new PointF(bounds.X, bounds.Y);
                if (StitchAngle >= 0 && StitchAngle < 90)
                    StitchDir = new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height);
                else if (StitchAngle >= 90 && StitchAngle < 180)
                    StitchDir = new PointF(bounds.X, bounds.Y + bounds.Height);
                else if (StitchAngle >= 180 && StitchAngle < 270)
                    StitchDir = new PointF(bounds.X, bounds.Y);
                else if (StitchAngle >= 270)
                    StitchDir = new PointF(bounds.X + bounds.Width, bounds.Y);

                //設置內縮值
                float SB_PCsum = 0;
                //設置羽毛效果的方向
                //FeatherSideList[0]is True => 色塊向外延伸
                //FeatherSideList[1]is True => 色塊向內延伸
                    int FeatherNum = 0, FeatherNum2 = 0;
                int FeatherNum_Max = 0, FeatherNum2_Max = 0;
                if (FeatherSide1)
                    FeatherNum_Max = FeatherPattern1.Length;
                if (FeatherSide2)
                    FeatherNum2_Max = FeatherPattern2.Length;

                // Here the area index itself decides whether lengthening and feathering apply.
                if (CPs_Idx == 0 && ((FeatherSide1 || FeatherSide2) || SB_PC != 0))
                {
                    List<float> SB_PCs = new List<float>();
                    if (SB_PC != 0 && lines.Count >= 4)
                    {
                        double d1 = clsFunction.GetTwoPointDistance(lines[0], lines[1]);
                        double d2 = clsFunction.GetTwoPointDistance(lines[lines.Count - 2], lines[lines.Count - 1]);
                        if (d1 < 4 || d2 < 4)
                        {
                            int lineNum = lines.Count / 2;
                            SB_PCsum = 0f;
                            float unit = Convert.ToSingle(SB_PC, culture) / lineNum;
                            if (d1 < 4 && d2 < 4)
                                unit = unit * 2f;

                            for (int i = 0; i < lineNum; i++)
                            {
                                if (i >= lineNum / 2 && d1 < 4 && d2 < 4)
                                {
                                    SB_PCsum -= unit;
                                    if (SB_PCsum < 0)
                                        SB_PCsum = 0;
                                    SB_PCs.Add(SB_PCsum);
                                }
                                else
                                    SB_PCs.Add(SB_PCsum += unit);
                            }
                            if (d1 > d2)
                                SB_PCs.Reverse();
                        }
                    }

                    // Same per-row lengthening and feathering as in the Bidx overload, including
                    // the ramp and the pattern cycling.
                    for (int line = 1; line < lines.Count; line += 2)
                    {
                        bool revDir = false;
                        double dist1 = clsFunction.GetPointToLineDistance(new PointF(lines[line - 1].X, lines[line - 1].Y), StitchDir, Stitch_NormalS),
                          dist2 = clsFunction.GetPointToLineDistance(new PointF(lines[line].X, lines[line].Y), StitchDir, Stitch_NormalS);
                        if (dist2 < dist1)
                            revDir = true;

                        PointF[] CPs = new PointF[2];
                        if (!revDir)
                        {
                            CPs[0] = lines[line - 1];
                            CPs[1] = lines[line];
                        }
                        else
                        {
                            CPs[1] = lines[line - 1];
                            CPs[0] = lines[line];
                        }
                        double dist = Math.Sqrt((CPs[1].X - CPs[0].X) * (CPs[1].X - CPs[0].X) + (CPs[1].Y - CPs[0].Y) * (CPs[1].Y - CPs[0].Y));
                        PointF dir = new PointF((CPs[1].X - CPs[0].X) / Convert.ToSingle(dist, culture), (CPs[1].Y - CPs[0].Y) / Convert.ToSingle(dist, culture));
                        if (SB_PC != 0)
                        {
                            float SB_PC1 = Convert.ToSingle(SB_PC, culture);
                            if (SB_PCs.Count > 0)
                                SB_PC1 = SB_PCs[(line - 1) / 2];
                            CPs[0] = new PointF(CPs[0].X - SB_PC1 * dir.X, CPs[0].Y - SB_PC1 * dir.Y);
                            CPs[1] = new PointF(CPs[1].X + SB_PC1 * dir.X, CPs[1].Y + SB_PC1 * dir.Y);
                        }
                        if (FeatherSide1 || FeatherSide2)
                        {
                            if (FeatherSide1 && FeatherNum_Max > 0)
                                CPs[0] = new PointF(CPs[0].X - SB_FeatherLength1 * FeatherPattern1[FeatherNum] / 100 * dir.X, CPs[0].Y - SB_FeatherLength1 * FeatherPattern1[FeatherNum] / 100 * dir.Y);
                            if (FeatherSide2 && FeatherNum2_Max > 0)
                                CPs[1] = new PointF(CPs[1].X + SB_FeatherLength2 * FeatherPattern2[FeatherNum2] / 100 * dir.X, CPs[1].Y + SB_FeatherLength2 * FeatherPattern2[FeatherNum2] / 100 * dir.Y);
                            FeatherNum++;
                            FeatherNum2++;
                            if (FeatherNum >= FeatherNum_Max)
                                FeatherNum = 0;
                            if (FeatherNum2 >= FeatherNum2_Max)
                                FeatherNum2 = 0;
                        }

                        if (!revDir)
                        {
                            lines[line - 1] = new PointF(CPs[0].X, CPs[0].Y);
                            lines[line] = new PointF(CPs[1].X, CPs[1].Y);
                        }
                        else
                        {
                            lines[line - 1] = new PointF(CPs[1].X, CPs[1].Y);
                            lines[line] = new PointF(CPs[0].X, CPs[0].Y);
                        }
                    }
                }


                // 解決色块間距变大的問題
                float SB_LL = (float)(100 - StitchFrequency) / 100f;
                SB_l = Convert.ToSingle(SB_L, culture);
                List<float> SB_Ds = new List<float>();
                float temp = SB_l;
                SB_Ds.Add(temp);
                if (StitchFrequency > 0 && StitchFrequency < 100)
                {
                    float gap = SB_l * SB_LL;
                    while (true)
                    {
                        temp -= gap;
                        if (temp <= 0)
                            break;
                        SB_Ds.Add(temp);
                    }
                    List<float> tempSB_Ds = new List<float>(SB_Ds);
                    if (tempSB_Ds.Count > 2)
                    {
                        tempSB_Ds.RemoveAt(0);
                        tempSB_Ds.RemoveAt(tempSB_Ds.Count - 1);
                        tempSB_Ds.Reverse();
                        SB_Ds.AddRange(tempSB_Ds);
                    }
                }
                int SB_D_Datacounter = 0;
                float SB_D = SB_l;

                List<PointF> LinePath = new List<PointF>();
                bool footprint = true;
                for (int i = 1; i < lines.Count; i++)
                {
                    List<PointF> tmpLinePath = new List<PointF>();
                    ControlPoint[] LinePathCPs = new ControlPoint[2];
                    LinePathCPs[0] = new ControlPoint(lines[i - 1].X, lines[i - 1].Y);
                    LinePathCPs[1] = new ControlPoint(lines[i].X, lines[i].Y);
                    if (i % 2 == 1)
                    {
                        if (StitchFrequency > 0 && StitchFrequency < 100)
                        {
                            SB_D = SB_Ds[SB_D_Datacounter];
                            if (footprint)
                            {
                                SB_D_Datacounter++;
                                if (SB_D_Datacounter == SB_Ds.Count - 1)
                                    footprint = false;
                            }
                            else
                            {
                                SB_D_Datacounter--;
                                if (SB_D_Datacounter == 0)
                                    footprint = true;
                            }
                        }
                    }
                    tmpLinePath = clsFunction.funRunningPathForLine(SB_D, SB_l, LinePathCPs, false);
                    if (tmpLinePath.Count > 0)
                        LinePath = clsFunction.PointsAppend(LinePath, tmpLinePath);

                    if (FillStitchType == BlockStitchDetailType.Horizontal)
                        i++;
                }
                // With exactly one child block, the points go to that block. Otherwise they
                // replace the first entry of G_StitchPoints, or become that entry when the list is
                // empty; the Add branch stores LinePath itself rather than a copy.
                if (ChildBlocks.Blocks.Count == 1)
                {
                    childblock cB = ChildBlocks.Blocks[0];
                    cB.Stitch_Points = new List<PointF>(LinePath);
                    ChildBlocks.Blocks[0] = cB;
                }
                else
                {
                    if (ChildBlocks.G_StitchPoints.Count > 0)
                        ChildBlocks.G_StitchPoints[0] = new List<PointF>(LinePath);
                    else
                        ChildBlocks.G_StitchPoints.Add(LinePath);
                }
            }
            catch (Exception err)
            {
                throw new Exception("GenAllGaughKnotsAndPoints:" + err.Message);
            }
        }
        #endregion
    }
}
