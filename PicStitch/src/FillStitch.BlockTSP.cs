/*
 * Orders a fill region's child blocks into stitch schedules, then turns those schedules into
 * stitch point lists. GenBlockTSP works on a copy of the block adjacency matrix and repeats one
 * cycle until every block sits in some schedule: funGetFirstBlockToStart picks a start block, the
 * depth-first GetConnectedPath search runs from it, a full path or the longest partial one is
 * stored, and ClearRelation isolates the blocks it used. Schedules are stored in stack order, with
 * the last-visited block first, so the point builders reverse them or walk them backwards.
 * GenStitchPoints expects schedule 0 to exist: GenStitchPointsMain starts from it, and
 * GenStitchPointsLoop calls itself to splice adjacent one-block schedules into a path and records
 * which schedule indices it consumed. Stitch_Schedule and G_StitchPoints are kept index-parallel,
 * and every add or removal in the code here touches both.
 */
using CommonLib;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace PicStitch
{
    public partial class FillStitch : BlockStitch
    {
        #region 產生區塊繡的相關函數
        //產生TSP算法中，每個塊之間的關係
        private void GenBlockTSP(int FirstBSidx, ref childblocks ChildBlocks, ref List<int> longest_Stitch_Path)
        {
            // Any failure inside, including the explicit one raised when no start block can be
            // found, is rethrown as a new Exception whose message is prefixed with "GenBlockTSP:".
            // The original exception type and stack trace are not carried over.
            try
            {
                #region 計算所有塊與塊之間的關係
                // tmpCheck holds every block index 0..n-1 and is only used in the single-block
                // case below.
                List<int> tmpCheck = new List<int>();
                int i, j;
                //新建一個所有塊都未被訪問過的集合。在這個集合中，所有的塊都被標記為未訪問過
                for (i = 0; i < ChildBlocks.Blocks.Count; i++) tmpCheck.Add(i);
                // With exactly one block there is nothing to order, so that block becomes the
                // whole schedule. It is paired with an empty point list so G_StitchPoints stays
                // the same length as Stitch_Schedule.
                if (tmpCheck.Count == 1)
                {
                    ChildBlocks.Stitch_Schedule.Add(tmpCheck);
                    ChildBlocks.G_StitchPoints.Add(new List<PointF>());
                    return;
                }
                // The search works on a copy because ClearRelation zeroes links as paths are
                // taken; the matrix in ChildBlocks.Connected itself is not changed by this method.
                int[,] connected = new int[ChildBlocks.Blocks.Count, ChildBlocks.Blocks.Count];
                for (i = 0; i < ChildBlocks.Blocks.Count; i++)
                    for (j = 0; j < ChildBlocks.Blocks.Count; j++)
                        connected[i, j] = ChildBlocks.Connected[i, j];

                //判斷要用哪一個區塊當起始塊
                if (FirstBSidx == -1) { FirstBSidx = funGetFirstBlockToStart(connected); if (FirstBSidx == -1) throw new Exception("GenBlockTSP無法設定起始區塊"); }
                //紀錄總計畫塊的數量
                int blockCount = ChildBlocks.Blocks.Count;
                // Each pass builds one path from FirstBSidx, records it, cuts the links of its
                // blocks and picks a new start from the links that remain. The loop ends when the
                // scheduled indices add up to the block count, or when no block has a link left,
                // in which case the leftover blocks become one-block schedules.
                do
                {
                    //用來追蹤路徑的堆棧。這個堆棧中保存從起始點開始到當前訪問的塊的路徑。 
                    Stack<int> to_track = new Stack<int>();
                    //將起始畫塊放入堆棧
                    to_track.Push(FirstBSidx);
                    //初使化存路徑的集合
                    longest_Stitch_Path = new List<int>();
                    //找尋所有畫塊的組合與走訪路徑線
                    if (!GetConnectedPath(blockCount, connected, FirstBSidx, to_track, ref ChildBlocks, ref longest_Stitch_Path) && longest_Stitch_Path.Count > 0)
                    {
                        // Reached when the search found no path through every block but did reach
                        // at least one neighbour, so the longest partial path is stored as a
                        // schedule. When a full path exists, GetConnectedPath has already added it
                        // and returns true, so it goes to the else branch and is not added twice.
                        ChildBlocks.Stitch_Schedule.Add(longest_Stitch_Path);
                        ChildBlocks.G_StitchPoints.Add(new List<PointF>());
                        // After this, the path's blocks have no positive links, so
                        // funGetFirstBlockToStart will not pick them again and GetConnectedPath
                        // cannot step into them.
                        ClearRelation(longest_Stitch_Path, ref connected);
                        #region 檢查是否都有加入了
                        // count sums the lengths of all schedules, and tmpSeedBlocks marks each
                        // scheduled index. Example: 5 blocks with schedules [2,1,0] and [4,3]
                        // gives count 5, so the loop stops.
                        int count = 0;
                        int[] tmpSeedBlocks = new int[ChildBlocks.Blocks.Count];
                        for (i = 0; i < ChildBlocks.Stitch_Schedule.Count; i++)
                        {
                            count += ChildBlocks.Stitch_Schedule[i].Count;
                            for (j = 0; j < ChildBlocks.Stitch_Schedule[i].Count; j++)
                                tmpSeedBlocks[ChildBlocks.Stitch_Schedule[i][j]] = 1;
                        }
                        if (count == ChildBlocks.Blocks.Count) break;
                        #endregion
                        // The next start is the block with the fewest remaining links; -1 means no
                        // block has a positive link left.
                        FirstBSidx = -1;
                        FirstBSidx = funGetFirstBlockToStart(connected);


                        // No linked block is left, so every block not marked in tmpSeedBlocks gets
                        // its own one-element schedule and matching empty point list. Example:
                        // with blocks 3 and 4 unmarked, schedules [3] and [4] are appended in
                        // index order.
                        if (FirstBSidx == -1)
                        {
                            //找還未被加入到路徑中的得滿足有相關的其它區塊的塊
                            for (i = 0; i < tmpSeedBlocks.Length; i++)
                            {
                                if (tmpSeedBlocks[i] == 0) //尚未被加入
                                {
                                    //放入單獨路徑
                                    List<int> tmpidx = new List<int>();
                                    tmpidx.Add(i);
                                    ChildBlocks.Stitch_Schedule.Add(tmpidx);
                                    ChildBlocks.G_StitchPoints.Add(new List<PointF>());
                                }
                            }
                            break;
                        }
                    }
                    else
                    {
                        #region 檢查是否都有加入了
                        // Here either GetConnectedPath already appended a full path as the last
                        // schedule, or the search found nothing and longest_Stitch_Path is empty.
                        // Clearing the links of the last schedule isolates the newly added full
                        // path; in the other case it clears a schedule whose links were already
                        // cleared on an earlier pass.
                        if (ChildBlocks.Stitch_Schedule.Count > 0)
                        {
                            // The schedule is copied, so ClearRelation receives its own list
                            // rather than the stored schedule.
                            List<int> tmpStitch_Schedule = new List<int>(ChildBlocks.Stitch_Schedule[ChildBlocks.Stitch_Schedule.Count - 1]);
                            ClearRelation(tmpStitch_Schedule, ref connected);
                        }

                        // Same coverage test as in the other branch: when the summed schedule
                        // lengths equal the block count, the loop stops.
                        int count = 0;
                        int[] tmpSeedBlocks = new int[ChildBlocks.Blocks.Count];
                        for (i = 0; i < ChildBlocks.Stitch_Schedule.Count; i++)
                        {
                            count += ChildBlocks.Stitch_Schedule[i].Count;
                            for (j = 0; j < ChildBlocks.Stitch_Schedule[i].Count; j++)
                                tmpSeedBlocks[ChildBlocks.Stitch_Schedule[i][j]] = 1;
                        }
                        if (count == ChildBlocks.Blocks.Count) break;
                        #endregion
                        FirstBSidx = -1;
                        // Picks the next start from the remaining links; -1 sends the leftover
                        // blocks into one-block schedules below.
                        FirstBSidx = funGetFirstBlockToStart(connected);


                        if (FirstBSidx == -1)
                        {
                            //找還未被加入到路徑中的得滿足有相關的其它區塊的塊
                            for (i = 0; i < tmpSeedBlocks.Length; i++)
                            {
                                if (tmpSeedBlocks[i] == 0) //尚未被加入
                                {
                                    //放入單獨路徑
                                    List<int> tmpidx = new List<int>();
                                    tmpidx.Add(i);
                                    ChildBlocks.Stitch_Schedule.Add(tmpidx);
                                    ChildBlocks.G_StitchPoints.Add(new List<PointF>());
                                }
                            }
                            break;
                        }
                    }
                    
                } while (FirstBSidx != -1);
                #endregion
            }
            catch(Exception e)
            {
                throw new Exception("GenBlockTSP:" + e.Message);
            }
        }

        //清除關聯
        private void ClearRelation(List<int> BidxList, ref int[,] connected)
        {
            // For each listed block, ClearRelation first collects its neighbours (the positive
            // entries in its row). It then zeroes the links between every pair of those
            // neighbours, and finally zeroes the links between the block and each neighbour in
            // both directions. Example: block 2 linked to 1 and 5 ends with links 1–5, 1–2 and 2–5
            // all set to 0. The loop width comes from the class-level ChildBlocks, and any
            // exception is swallowed, which leaves the matrix partly cleared.
            try
            {
                for (int i = 0; i < BidxList.Count; i++)
                {
                    int tmpIdx = BidxList[i];
                    List<int> tmpRel = new List<int>();
                    for (int j = 0; j < ChildBlocks.Blocks.Count; j++)
                    {
                        // Neighbours are gathered before anything is zeroed, because zeroing the
                        // row first would lose them.
                        if (connected[tmpIdx, j] > 0) tmpRel.Add(j);
                    }
                    for(int j = 0; j < tmpRel.Count; j++)
                        for (int k = j + 1; k < tmpRel.Count; k++)
                        {
                            // Both [a,b] and [b,a] are written, so the matrix stays symmetric.
                            connected[tmpRel[k], tmpRel[j]] = connected[tmpRel[j], tmpRel[k]] = 0;
                        }
                    for (int j = 0; j < tmpRel.Count; j++)
                    {
                        connected[tmpRel[j], tmpIdx] = connected[tmpIdx, tmpRel[j]] = 0;
                    }
                }
            }
            catch { }
        }
        /// <summary>
        /// Returns the index of the first child block whose span on contour 0 contains BeginKnot's
        /// position as given by GetDrawPosition. A span runs between two tangent-line ends that
        /// both lie on contour 0. It is read forward when Block_Rel is 1 and backward otherwise,
        /// wrapping through 0 when needed. The result is -1 when no block matches or when any
        /// exception occurs.
        /// </summary>
        private int funGetChildBlock(NodeInBC BeginKnot)
        {
            try
            {
                for (int i = 0; i < ChildBlocks.Blocks.Count; i++)
                {
                    childblock ctmpblock = ChildBlocks.Blocks[i];
                    block_TANLines bline = ctmpblock.Block_TANLines;

                    float p1, p2;
                    // The knot position and the span ends all come from GetDrawPosition, so they
                    // are compared on the same scale.
                    float ttmpCP = GetDrawPosition(BeginKnot.CP_Idx, BeginKnot.CP_t);
                    p1 = p2 = 0;
                    // secondend, one less than the number of entries in CPs[0], is the upper bound
                    // used when a span wraps past the end of contour 0 back to 0.
                    float secondend = (float)CPs[0].Count - 1;
                    // Blocks with Block_Shape 1 have two candidate spans, from tangent-line ends
                    // 0–2 and 1–3. Every other shape has a single span, from ends 0–1.
                    if (ctmpblock.Block_Shape == 1)
                    {
                        int startrel = 0;
                        // A span is only tested when both of its ends lie on contour index 0;
                        // otherwise this pair is skipped.
                        if (bline.CPs_Idx[0] == 0 && bline.CPs_Idx[2] == 0)
                        {
                            p1 = GetDrawPosition(bline.CP_Idx[0], bline.CP_t[0]);
                            p2 = GetDrawPosition(bline.CP_Idx[2], bline.CP_t[2]);
                            startrel = ctmpblock.Block_Rel[0];
                            // Forward span: when p1 <= p2 it is the plain range [p1, p2];
                            // otherwise it wraps and covers [p1, secondend] and [0, p2]. Example:
                            // p1 = 8, p2 = 2, secondend = 10: positions 9 and 1 match, 5 does not.
                            if (startrel == 1)//順
                            {
                                if (p1 <= p2)
                                {
                                    if (ttmpCP >= p1 && ttmpCP <= p2) return i;
                                }
                                else
                                {
                                    if ((ttmpCP >= p1 && ttmpCP <= secondend) ||
                                        (ttmpCP >= 0 && ttmpCP <= p2))
                                        return i;
                                }
                            }
                            else if (startrel == -1)//逆
                            {
                                // The backward span mirrors the forward case: when p1 >= p2 it is
                                // [p2, p1]; otherwise it wraps and covers [0, p1] and [p2,
                                // secondend]. Example: p1 = 2, p2 = 8, secondend = 10: positions 1
                                // and 9 match, 5 does not.
                                if (p1 >= p2)
                                {
                                    if (ttmpCP <= p1 && ttmpCP >= p2) return i;
                                }
                                else
                                {
                                    if ((ttmpCP <= p1 && ttmpCP >= 0) ||
                                        (ttmpCP <= secondend && ttmpCP >= p2))
                                        return i;
                                }
                            }
                        }

                        // Second span of a shape-1 block, from tangent-line ends 1 and 3 with
                        // direction Block_Rel[1]. It is reached only when the first span did not
                        // return.
                        if (bline.CPs_Idx[1] == 0 && bline.CPs_Idx[3] == 0)
                        {
                            p1 = GetDrawPosition(bline.CP_Idx[1], bline.CP_t[1]);
                            p2 = GetDrawPosition(bline.CP_Idx[3], bline.CP_t[3]);
                            startrel = ctmpblock.Block_Rel[1];
                            if (startrel == 1)//順
                            {
                                if (p1 <= p2)
                                {
                                    if (ttmpCP >= p1 && ttmpCP <= p2) return i;
                                }
                                else
                                {
                                    if ((ttmpCP >= p1 && ttmpCP <= secondend) ||
                                        (ttmpCP >= 0 && ttmpCP <= p2))
                                        return i;
                                }
                            }
                            else if (startrel == -1)//逆
                            {
                                if (p1 >= p2)
                                {
                                    if (ttmpCP <= p1 && ttmpCP >= p2) return i;
                                }
                                else
                                {
                                    if ((ttmpCP <= p1 && ttmpCP >= 0) ||
                                        (ttmpCP <= secondend && ttmpCP >= p2))
                                        return i;
                                }
                            }
                        }
                    }
                    else
                    {
                        if (bline.CPs_Idx[0] == 0 && bline.CPs_Idx[1] == 0)
                        {
                            p1 = GetDrawPosition(bline.CP_Idx[0], bline.CP_t[0]);
                            p2 = GetDrawPosition(bline.CP_Idx[1], bline.CP_t[1]);
                            // For shapes other than 1, any Block_Rel[0] other than 1 is read as
                            // backward. Shape 1 instead tests only 1 and -1 and ignores other
                            // values.
                            if (ctmpblock.Block_Rel[0] == 1)//順
                            {
                                if (p1 <= p2)
                                {
                                    if (ttmpCP >= p1 && ttmpCP <= p2) return i;
                                }
                                else
                                {
                                    if ((ttmpCP >= p1 && ttmpCP <= secondend) ||
                                        (ttmpCP >= 0 && ttmpCP <= p2))
                                        return i;
                                }
                            }
                            else//逆
                            {
                                if (p1 >= p2)
                                {
                                    if (ttmpCP <= p1 && ttmpCP >= p2) return i;
                                }
                                else
                                {
                                    if ((ttmpCP <= p1 && ttmpCP >= 0) ||
                                        (ttmpCP <= secondend && ttmpCP >= p2))
                                        return i;
                                }
                            }
                        }
                    }
                   
                }
                // No block's span contained the knot.
                return -1;
            }
            catch
            {
                return -1;
            }
        }
        /// <summary>
        /// Picks as start the block with the fewest positive links, ignoring blocks that have none.
        /// Ties go to the lowest index, because a later block replaces the result only when its
        /// count is strictly smaller. Example: link counts [0, 3, 1, 1] give 2. Returns -1 when no
        /// block has any link. The loop size comes from the class-level ChildBlocks.Blocks.Count.
        /// </summary>
        private int funGetFirstBlockToStart(int[,] connected)
        {
            try
            {
                #region 計算
                int result = -1;
                List<int> tmpList = new List<int>();
                int mincount = -1;
                int BlockCount = ChildBlocks.Blocks.Count;
                for (int i = 0; i < BlockCount; i++)
                {
                    int sum = 0;
                    for (int j = 0; j < BlockCount; j++)
                    {
                        if (connected[i, j] > 0) sum++;
                    }
                    if (sum > 0)
                    {
                        if (mincount == -1)
                        {
                            result = i;
                            mincount = sum;
                        }
                        else if (sum < mincount)
                        {
                            tmpList.Clear();
                            result = i;
                            mincount = sum;
                        }
                        tmpList.Add(i);
                    }
                }
                return result;
                #endregion
            }
            catch (Exception e)
            {
                throw new Exception("funGetFirstBlockToStart:" + e.Message);
            }
        }

        /// <summary>
        /// Runs a depth-first search from preB over positive links, skipping blocks already on
        /// to_track. When the stack reaches blockcount entries, it copies the stack into a new
        /// schedule, appends it with an empty point list, pops and returns true, and each caller
        /// then breaks out. Otherwise every dead end offers the current stack as a candidate for
        /// longest_Stitch_Path. This overload is the entry point; deeper levels use the overload
        /// that counts calls.
        /// </summary>
        private bool GetConnectedPath(int blockcount, int[,] connected, int preB, Stack<int> to_track, ref childblocks ChildBlocks, ref List<int> longest_Stitch_Path)
        {
            try
            {
                #region 遞迴列出所有路徑
                int foundB;
                bool found = false;
                List<int> tmpStitch_Schedule;
                int Blockcount = ChildBlocks.Blocks.Count;
                int Count2 = 0;
                for (int j = 0; j < Blockcount; j++)
                {
                    //尋找未訪問過的塊
                    if (connected[preB, j] > 0 && !CheckInStack(to_track, j))
                    {
                        to_track.Push(j);//將塊放入路徑追蹤堆棧      
                        //如果路徑追蹤堆棧的長度等於塊的總數
                        if (to_track.Count == blockcount)
                        {
                            // Stack<int> enumerates from the most recently pushed item, so the
                            // schedule is stored with the last-visited block first. Example:
                            // visiting 0, 3, 1 stores [1, 3, 0]; GenStitchPointsMain,
                            // GenStitchPointsLoop and GenStitchPoints reverse it or walk it
                            // backwards to get 0, 3, 1 again.
                            tmpStitch_Schedule = new List<int>();
                            foreach (int value in to_track)
                                tmpStitch_Schedule.Add(value);
                            ChildBlocks.Stitch_Schedule.Add(tmpStitch_Schedule);
                            ChildBlocks.G_StitchPoints.Add(new List<PointF>());
                            // Popping the block pushed at this level leaves the stack as the
                            // caller handed it over.
                            foundB = to_track.Pop();
                            return true;
                        }
                        // Count2 starts at 0 for this search and is passed by ref, so every deeper
                        // call adds to one shared counter.
                        found = GetConnectedPath(blockcount, connected, j, to_track, ref Count2, ref ChildBlocks, ref longest_Stitch_Path);
                        if (!found)
                        {
                            tmpStitch_Schedule = new List<int>();
                            foreach (int value in to_track)
                                tmpStitch_Schedule.Add(value);
                            // The candidate replaces the stored path only when it is strictly
                            // longer, so among equally long paths the first one found is kept. The
                            // copy is taken before the pop, so it includes block j.
                            if (longest_Stitch_Path.Count <= 0 || longest_Stitch_Path.Count < tmpStitch_Schedule.Count)
                                longest_Stitch_Path = new List<int>(tmpStitch_Schedule);
                            foundB = to_track.Pop();
                        }
                        else
                        {
                            break;
                        }
                    }
                }
                return found;
                #endregion
            }
            catch (Exception e)
            {
                throw new Exception("GetConnectedPath:" + e.Message);
            }
        }
        /// <summary>
        /// Performs the same search as the entry overload, but increments Count once per call so
        /// the search can be cut short.
        /// </summary>
        private bool GetConnectedPath(int blockcount, int[,] connected, int preB, Stack<int> to_track, ref int Count, ref childblocks ChildBlocks, ref List<int> longest_Stitch_Path)
        {
            try
            {
                #region 遞迴列出所有路徑
                int foundB;
                bool found = false;
                List<int> tmpStitch_Schedule;
                Count = Count + 1;
                int Blockcount = ChildBlocks.Blocks.Count;
                for (int j = 0; j < Blockcount; j++)
                {
                    //尋找未訪問過的塊
                    if (connected[preB, j] > 0 && !CheckInStack(to_track, j))
                    {
                        to_track.Push(j);//將塊放入路徑追蹤堆棧      
                        //如果路徑追蹤堆棧的長度等於塊的總數
                        if (to_track.Count == blockcount)
                        {
                            tmpStitch_Schedule = new List<int>();
                            foreach (int value in to_track)
                                tmpStitch_Schedule.Add(value);
                            ChildBlocks.Stitch_Schedule.Add(tmpStitch_Schedule);
                            ChildBlocks.G_StitchPoints.Add(new List<PointF>());
                            foundB = to_track.Pop();
                            return true;
                        }
                        found = GetConnectedPath(blockcount, connected, j, to_track, ref Count, ref ChildBlocks, ref longest_Stitch_Path);
                        if (!found)
                        {
                            tmpStitch_Schedule = new List<int>();
                            foreach (int value in to_track)
                                tmpStitch_Schedule.Add(value);
                            if (longest_Stitch_Path.Count <= 0 || longest_Stitch_Path.Count < tmpStitch_Schedule.Count)
                                longest_Stitch_Path = new List<int>(tmpStitch_Schedule); 
                            foundB = to_track.Pop();
                            // After a dead end, once more than 100 calls have been made in this
                            // search, this level stops trying further neighbours and returns
                            // false. Its callers at this overload also see Count above 100 and
                            // stop after their own dead end. The entry overload has no such test
                            // and keeps trying its remaining neighbours.
                            if (Count > 100) break;
                        }
                        else
                        {
                            break;
                        }
                    }
                }
                return found;
                #endregion
            }
            catch (Exception e)
            {
                throw new Exception("GetConnectedPath:" + e.Message);
            }
        }
        //檢查某個 索引是否在堆疊內
        private bool CheckInStack(Stack<int> to_track, int Idx)
        {
            // Scans the stack linearly, so each check costs time proportional to the current path
            // length.
            foreach (int value in to_track)
            {
                if (value == Idx) return true;
            }
            return false;
        }
        /// <summary>
        /// With more than one block, it builds the main path's points first and rewrites schedule 0
        /// with the regenerated block order and its points. It then drops the schedules the main
        /// path absorbed and builds points for each remaining schedule. With a single block it
        /// calls GenAllGaughKnotsAndPoints once per entry in CPs. CollectAllBlocksStitchPoints runs
        /// last in both cases, and any exception is rethrown with a "GenStitchPoints:" prefix.
        /// </summary>
        private void GenStitchPoints()
        {
            try
            {
                if (ChildBlocks.Blocks.Count > 1)
                {
                    // GenFillLineSection(Stitch_S) runs before any point generation in the
                    // multi-block case.
                    GenFillLineSection(Stitch_S);
                    int idx, prevIdx, nextIdx;
                    List<int> tmpReGenSchedule = new List<int>() ;
                    List<int> tmpReGenMainPath = new List<int>();
                    //計算
                    List<PointF> mPointStitch = GenStitchPointsMain(ref tmpReGenSchedule, ref tmpReGenMainPath);
                    // Schedule 0 is replaced by the order GenStitchPointsMain reported: each main
                    // block followed by the blocks spliced in after it, now in visiting order
                    // rather than stack order. Its point list is replaced by the combined points.
                    ChildBlocks.Stitch_Schedule[0] = new List<int>(tmpReGenMainPath);
                    ChildBlocks.G_StitchPoints[0] = new List<PointF>(mPointStitch);
                    #region 清除不需要的
                    // The loop walks from the end, so each RemoveAt does not shift indices still
                    // to be checked. It stops before 0, so schedule 0 survives even though
                    // GenStitchPointsMain lists it as processed. Example: processed [0, 2, 3] with
                    // schedules 0 to 4 removes 3 then 2, leaving the old 0, 1 and 4.
                    for (int i = ChildBlocks.Stitch_Schedule.Count - 1; i > 0; i--)
                    {
                        if (tmpReGenSchedule.Contains(i))
                        {
                            ChildBlocks.Stitch_Schedule.RemoveAt(i);
                            ChildBlocks.G_StitchPoints.RemoveAt(i);
                        }
                    }
                    #endregion
                    #region 補上區段繡的的燙針區段
                    // Each remaining schedule after 0 gets its points built here, replacing the
                    // empty list added when the schedule was created.
                    for (int i = ChildBlocks.Stitch_Schedule.Count - 1; i > 0; i--)
                    {
                        prevIdx = -1;
                        List<PointF> tmpr2 = new List<PointF>();
                        // The schedule is in stack order, so walking j from last to first visits
                        // the blocks in path order. prevIdx is -1 for the first block and nextIdx
                        // is -1 for the last. Example: schedule [1, 3, 0] is walked 0, 3, 1, and
                        // block 3 gets prev 0 and next 1.
                        for (int j = ChildBlocks.Stitch_Schedule[i].Count - 1; j >= 0; j--)
                        {
                            idx = ChildBlocks.Stitch_Schedule[i][j];
                            if (j != 0) nextIdx = ChildBlocks.Stitch_Schedule[i][j - 1];
                            else nextIdx = -1;
                            List<PointF> tmppoints = GenAllGaughKnotsAndPoints_New(idx, Stitch_S, prevIdx, nextIdx);
                            tmpr2 = clsFunction.PointsAppend(tmpr2, tmppoints);
                            prevIdx = idx;
                        }
                        ChildBlocks.G_StitchPoints[i] = tmpr2;
                    }
                    #endregion
                }
                else
                {
                    for (int i = 0; i < CPs.Count; i++) GenAllGaughKnotsAndPoints(i, Stitch_S);
                }
                // Runs in both branches, after the per-schedule point lists are set.
                CollectAllBlocksStitchPoints();
            }
            catch(Exception e)
            {
                throw new Exception("GenStitchPoints:" + e.Message);
            }
        }
        /// <summary>
        /// Builds the point sequence for MainPath block by block, recursively splicing in each
        /// unprocessed one-block schedule that is linked to a main-path block in
        /// ChildBlocks.Connected. ProcessSchedualeIdx and ReGenMainPath are shared by ref across
        /// the recursion. A schedule is marked before it is expanded, so it is spliced at most
        /// once. ReGenMainPath records each main block followed by the blocks spliced in after it.
        /// On any exception, the points gathered so far are returned.
        /// </summary>
        private List<PointF> GenStitchPointsLoop(List<int> MainPath, PointF StartP, PointF EndP, ref List<int> ProcessSchedualeIdx, ref List<int> ReGenMainPath)
        {
            List<PointF> ret = new List<PointF>();
            try
            {
                #region 設定相鄰塊鏈的起始塊與結束塊
                // Every schedule is copied, reversed into path order, and paired through tmpIdx
                // with its original index, so later checks use the index it has in
                // Stitch_Schedule.
                List<List<int>> StitchScheduleArray = new List<List<int>>();
                List<int> tmpIdx = new List<int>();
                for (int i = 0; i < ChildBlocks.Stitch_Schedule.Count; i++)
                {
                    List<int> tmpEvery = new List<int>(ChildBlocks.Stitch_Schedule[i]);
                    tmpEvery.Reverse();
                    StitchScheduleArray.Add(tmpEvery);
                    tmpIdx.Add(i);
                }
                // Processed schedules are dropped from both lists together, which keeps
                // StitchScheduleArray[j] and tmpIdx[j] aligned.
                for (int i = StitchScheduleArray.Count - 1; i >= 0; i--)
                {
                    if (ProcessSchedualeIdx.Contains(i))
                    {
                        StitchScheduleArray.RemoveAt(i);
                        tmpIdx.RemoveAt(i);
                    }
                }
                #endregion
                // This is the full matrix, not the copy GenBlockTSP cleared, so links between
                // already-scheduled blocks are still visible here. It is only read.
                int[,] connected = ChildBlocks.Connected;

                int beginB, nextB;
                beginB = nextB = -1;
                List<PointF> mStitchPoints;
                for (int i = 0; i < MainPath.Count; i++)
                {
                    int idx = MainPath[i];
                    if (i < MainPath.Count - 1)
                        nextB = MainPath[i + 1];
                    else nextB = -1;
                    // Fixed endpoints are used only for a single-block path with both StartP and
                    // EndP set, as in the recursive call for a one-block chain. Otherwise the
                    // block is generated from its previous and next blocks in the path, with -1 at
                    // either end.
                    if (MainPath.Count > 1 || StartP.IsEmpty || EndP.IsEmpty)
                        mStitchPoints = GenAllGaughKnotsAndPoints_New(idx, Stitch_S, beginB, nextB);
                    else
                        mStitchPoints = GenAllGaughKnotsAndPoints(idx, Stitch_S, StartP, EndP);
                    // The main block is recorded before any blocks spliced in after it.
                    ReGenMainPath.Add(idx);
                    if (mStitchPoints.Count > 0)
                    {
                        bool hasAdded = false;
                        for (int j = 0; j < StitchScheduleArray.Count; j++)//鏈內區塊
                        {
                            // tmpIdx[j] is checked again because a recursive call earlier in this
                            // loop may already have claimed the schedule.
                            if (ProcessSchedualeIdx.Contains(tmpIdx[j])) continue;
                            List<int> evchain = new List<int>(StitchScheduleArray[j]);
                            int chainBeginB = evchain[0];
                            int chainEndB = evchain[evchain.Count - 1];
                            int begin_here_end_chain = 0;
                            int begin_here;
                            int end_here;
                            // The link values from this block to the chain's first and last blocks
                            // decide whether and how the chain is spliced. When both are positive,
                            // the first-block link is used.
                            begin_here = connected[idx, chainBeginB];
                            end_here = connected[idx, chainEndB];
                            List<PointF> P1 = new List<PointF>();
                            List<PointF> P2 = new List<PointF>();
                            if ((begin_here > 0 || end_here > 0))
                            {
                                // A linked chain of more than one block is skipped here and stays
                                // unprocessed, so only a linked single-block chain gets a nonzero
                                // begin_here_end_chain.
                                if (evchain.Count > 1) continue;
                                if (begin_here > 0) begin_here_end_chain = begin_here;
                                else if (end_here > 0) begin_here_end_chain = end_here;
                            }

                            // The chain is marked processed before recursing, which keeps the
                            // recursive call from splicing it again.
                            if (begin_here_end_chain > 0)
                            {
                                //1.等產完這層輸出的線段，用此線段的頭尾連接後層的輸出線的頭尾
                                ProcessSchedualeIdx.Add(tmpIdx[j]);
                                PointF pStart = PointF.Empty;
                                List<PointF> tmpKnots = ChildBlocks.Blocks[idx].Block_TANLines.knots;
                                // Link values 1 and 2 attach the chain at this block's first knot,
                                // and 3 and 4 at its last knot. pStart is passed as both the start
                                // and end point when the chain's points are generated.
                                if (begin_here_end_chain == 1 || begin_here_end_chain == 2) pStart = tmpKnots[0];
                                else pStart = tmpKnots[tmpKnots.Count - 1];
                                List<int> tmpRegenS = new List<int>();
                                if (evchain.Count == 1) P1 = GenStitchPointsLoop(evchain, pStart, pStart, ref ProcessSchedualeIdx, ref tmpRegenS);
                                else P1 = GenStitchPointsLoop(evchain, PointF.Empty, PointF.Empty, ref ProcessSchedualeIdx, ref tmpRegenS);
                                // Blocks placed while generating the chain follow this block in
                                // the regenerated order.
                                ReGenMainPath.AddRange(tmpRegenS);

                                switch (begin_here_end_chain)
                                {
                                    // Link value 1, one-block chain. A reversed block with
                                    // Move_Points emits Move_Points, then the chain, then its
                                    // stored Stitch_Points. A reversed block without Move_Points
                                    // emits its Stitch_Points, then the chain. An unreversed block
                                    // emits the chain, then the points generated above.
                                    case 1:
                                        {
                                            // 從begin_chain進入，所以方向對調
                                            if (evchain.Count > 1)
                                            {
                                                if (ChildBlocks.Blocks[idx].IsReverse)
                                                {
                                                    P2 = new List<PointF>(ChildBlocks.Blocks[idx].Move_Points);
                                                    if (P2.Count > 0)
                                                    {
                                                        ret = clsFunction.PointsAppend(ret, P2);
                                                        P2 = GenMiddlePath(evchain, pStart);
                                                        ret = clsFunction.PointsAppend(ret, P2);
                                                        P1.Reverse();
                                                        ret = clsFunction.PointsAppend(ret, P1);
                                                        mStitchPoints = new List<PointF>(ChildBlocks.Blocks[idx].Stitch_Points);
                                                        ret = clsFunction.PointsAppend(ret, mStitchPoints);
                                                    }
                                                    else
                                                    {
                                                        mStitchPoints = new List<PointF>(ChildBlocks.Blocks[idx].Stitch_Points);
                                                        ret = clsFunction.PointsAppend(ret, mStitchPoints);
                                                        P2 = GenMiddlePath(evchain, pStart);
                                                        ret = clsFunction.PointsAppend(ret, P2);
                                                        P1.Reverse();
                                                        ret = clsFunction.PointsAppend(ret, P1);
                                                    }
                                                }
                                                else
                                                {
                                                    P2 = GenMiddlePath(evchain, pStart);
                                                    ret = clsFunction.PointsAppend(ret, P2);
                                                    P1.Reverse();
                                                    ret = clsFunction.PointsAppend(ret, P1);
                                                    ret = clsFunction.PointsAppend(ret, mStitchPoints);
                                                }
                                            }
                                            else
                                            {
                                                if (ChildBlocks.Blocks[idx].IsReverse)
                                                {
                                                    P2 = new List<PointF>(ChildBlocks.Blocks[idx].Move_Points);
                                                    if (P2.Count > 0)
                                                    {
                                                        ret = clsFunction.PointsAppend(ret, P2);
                                                        ret = clsFunction.PointsAppend(ret, P1);
                                                        mStitchPoints = new List<PointF>(ChildBlocks.Blocks[idx].Stitch_Points);
                                                        ret = clsFunction.PointsAppend(ret, mStitchPoints);
                                                    }
                                                    else
                                                    {
                                                        mStitchPoints = new List<PointF>(ChildBlocks.Blocks[idx].Stitch_Points);
                                                        ret = clsFunction.PointsAppend(ret, mStitchPoints);
                                                        ret = clsFunction.PointsAppend(ret, P1);
                                                    }
                                                }
                                                else
                                                {
                                                    ret = clsFunction.PointsAppend(ret, P1);
                                                    ret = clsFunction.PointsAppend(ret, mStitchPoints);
                                                }
                                            }
                                            break;
                                        }
                                    // Link value 2 orders a one-block chain the same way as value
                                    // 1. In the longer-chain branches, the middle path is reversed
                                    // and P1 is appended as is.
                                    case 2:
                                        {
                                            // 從end_chain進入，方向便明確
                                            if (evchain.Count > 1)
                                            {
                                                if (ChildBlocks.Blocks[idx].IsReverse)
                                                {
                                                    P2 = new List<PointF>(ChildBlocks.Blocks[idx].Move_Points);
                                                    if (P2.Count > 0)
                                                    {
                                                        ret = clsFunction.PointsAppend(ret, P2);

                                                        P2 = GenMiddlePath(evchain, pStart);
                                                        P2.Reverse();
                                                        ret = clsFunction.PointsAppend(ret, P2);
                                                        ret = clsFunction.PointsAppend(ret, P1);
                                                        mStitchPoints = new List<PointF>(ChildBlocks.Blocks[idx].Stitch_Points);
                                                        ret = clsFunction.PointsAppend(ret, mStitchPoints);
                                                    }
                                                    else
                                                    {
                                                        mStitchPoints = new List<PointF>(ChildBlocks.Blocks[idx].Stitch_Points);
                                                        ret = clsFunction.PointsAppend(ret, mStitchPoints);
                                                        P2 = GenMiddlePath(evchain, pStart);
                                                        P2.Reverse();
                                                        ret = clsFunction.PointsAppend(ret, P2);
                                                        ret = clsFunction.PointsAppend(ret, P1);
                                                    }
                                                }
                                                else
                                                {
                                                    P2 = GenMiddlePath(evchain, pStart);
                                                    P2.Reverse();
                                                    ret = clsFunction.PointsAppend(ret, P2);
                                                    ret = clsFunction.PointsAppend(ret, P1);
                                                    ret = clsFunction.PointsAppend(ret, mStitchPoints);
                                                }
                                            }
                                            else
                                            {
                                                if (ChildBlocks.Blocks[idx].IsReverse)
                                                {
                                                    P2 = new List<PointF>(ChildBlocks.Blocks[idx].Move_Points);
                                                    if (P2.Count > 0)
                                                    {
                                                        ret = clsFunction.PointsAppend(ret, P2);
                                                        ret = clsFunction.PointsAppend(ret, P1);
                                                        mStitchPoints = new List<PointF>(ChildBlocks.Blocks[idx].Stitch_Points);
                                                        ret = clsFunction.PointsAppend(ret, mStitchPoints);
                                                    }
                                                    else
                                                    {
                                                        mStitchPoints = new List<PointF>(ChildBlocks.Blocks[idx].Stitch_Points);
                                                        ret = clsFunction.PointsAppend(ret, mStitchPoints);
                                                        ret = clsFunction.PointsAppend(ret, P1);
                                                    }
                                                }
                                                else
                                                {
                                                    ret = clsFunction.PointsAppend(ret, P1);
                                                    ret = clsFunction.PointsAppend(ret, mStitchPoints);
                                                }
                                            }
                                            break;
                                        }
                                    // Link value 3, one-block chain: the block's points come
                                    // before the chain. The exception is a reversed block with
                                    // Move_Points, which emits Move_Points, then the chain, then
                                    // its stored Stitch_Points.
                                    case 3:
                                        {
                                            if (evchain.Count > 1)
                                            {
                                                ret = clsFunction.PointsAppend(ret, mStitchPoints);

                                                P2 = GenMiddlePath(evchain, pStart);

                                                ret = clsFunction.PointsAppend(ret, P2);

                                                P1.Reverse();
                                                // In this branch, the IsReverse flag of every chain
                                                // block is toggled and written back into Blocks, so
                                                // later readers of IsReverse see the flipped
                                                // direction. Example: a chain of blocks 4 and 6,
                                                // both unreversed, ends with both reversed.
                                                for (int t = 0; t < evchain.Count; t++)
                                                {
                                                    int tmpb = evchain[t];
                                                    childblock cB = ChildBlocks.Blocks[tmpb];
                                                    cB.IsReverse = !cB.IsReverse;
                                                    ChildBlocks.Blocks[tmpb] = cB;
                                                }
                                                ret = clsFunction.PointsAppend(ret, P1);
                                            }
                                            else
                                            {
                                                if (ChildBlocks.Blocks[idx].IsReverse)
                                                {
                                                    P2 = new List<PointF>(ChildBlocks.Blocks[idx].Move_Points);
                                                    if (P2.Count > 0)
                                                    {
                                                        ret = clsFunction.PointsAppend(ret, P2);
                                                        ret = clsFunction.PointsAppend(ret, P1);
                                                        mStitchPoints = new List<PointF>(ChildBlocks.Blocks[idx].Stitch_Points);
                                                        ret = clsFunction.PointsAppend(ret, mStitchPoints);
                                                    }
                                                    else
                                                    {
                                                        ret = clsFunction.PointsAppend(ret, mStitchPoints);
                                                        ret = clsFunction.PointsAppend(ret, P1);
                                                    }
                                                }
                                                else
                                                {
                                                    ret = clsFunction.PointsAppend(ret, mStitchPoints);
                                                    ret = clsFunction.PointsAppend(ret, P1);
                                                }
                                            }
                                            break;
                                        }
                                    // Link value 4 orders a one-block chain the same way as value
                                    // 3. The longer-chain branch emits the block's points, then
                                    // the reversed middle path, then P1.
                                    case 4:
                                        {
                                            if (evchain.Count > 1)
                                            {
                                                ret = clsFunction.PointsAppend(ret, mStitchPoints);
                                                // 從end_chain進入，方向相同
                                                P2 = GenMiddlePath(evchain, pStart);
                                                P2.Reverse();
                                                ret = clsFunction.PointsAppend(ret, P2);
                                                ret = clsFunction.PointsAppend(ret, P1);
                                            }
                                            else
                                            {
                                                if (ChildBlocks.Blocks[idx].IsReverse)
                                                {
                                                    P2 = new List<PointF>(ChildBlocks.Blocks[idx].Move_Points);
                                                    if (P2.Count > 0)
                                                    {
                                                        ret = clsFunction.PointsAppend(ret, P2);
                                                        ret = clsFunction.PointsAppend(ret, P1);
                                                        mStitchPoints = new List<PointF>(ChildBlocks.Blocks[idx].Stitch_Points);
                                                        ret = clsFunction.PointsAppend(ret, mStitchPoints);
                                                    }
                                                    else
                                                    {
                                                        ret = clsFunction.PointsAppend(ret, mStitchPoints);
                                                        ret = clsFunction.PointsAppend(ret, P1);
                                                    }
                                                }
                                                else
                                                {
                                                    ret = clsFunction.PointsAppend(ret, mStitchPoints);
                                                    ret = clsFunction.PointsAppend(ret, P1);
                                                }
                                            }
                                            break;
                                        }
                                }
                                // mStitchPoints is emptied after a splice. If another one-block
                                // chain links to the same block, the branches that append
                                // mStitchPoints then pass an empty list instead of the block's
                                // generated points again.
                                mStitchPoints.Clear();
                                mStitchPoints = new List<PointF>();
                                hasAdded = true;
                            }
                        }
                        // A block with no linked one-block chain contributes its generated points
                        // unchanged.
                        if (!hasAdded)
                            ret = clsFunction.PointsAppend(ret, mStitchPoints);
                    }
                    // The current block becomes the previous block for the next generation call.
                    beginB = idx;
                }
                return ret;
            }
            catch
            {
                return ret;
            }
        }

        /// <summary>
        /// Starts point generation from schedule 0. It reverses that schedule from stack order into
        /// path order and marks index 0 as processed in the shared list. It then hands the path to
        /// GenStitchPointsII with BeginP. The result is the points left in tmparr1 followed by the
        /// points GenStitchPointsII returns. If schedule 0 is missing or anything throws, the
        /// exception is swallowed and whatever ret holds at that point is returned.
        /// </summary>
        private List<PointF> GenStitchPointsMain(ref List<int> ProcessSchedualeIdx, ref List<int> ReGenMainPath)
        {
            List<PointF> ret = new List<PointF>();
            try
            {
                int FirstMainPathIdx = 0;
                List<int> tmpIdx = new List<int>(ChildBlocks.Stitch_Schedule[FirstMainPathIdx]);
                tmpIdx.Reverse();
                ProcessSchedualeIdx.Add(FirstMainPathIdx);
                List<PointF> tmparr1 = new List<PointF>();

                List<PointF> mPointFillStitch = GenStitchPointsII(tmpIdx, BeginP, false, ref tmparr1, ref ProcessSchedualeIdx, ref ReGenMainPath);
                ret = new List<PointF>(tmparr1);
                ret = clsFunction.PointsAppend(ret, mPointFillStitch);
                return ret;
            }
            catch
            {
                return ret;
            }
        }

        #endregion
    }
}
