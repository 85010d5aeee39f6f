/*
 * Orders the underlay's child blocks into stitching chains and turns each block into stitch
 * points. GenBlockRelation records in ChildBlocks.Connected how each pair of blocks shares a TAN
 * line knot. GenBlockTSP copies that matrix and runs the depth-first search in GetConnectedPath
 * again and again, starting from the block with the fewest links; it adds each full or longest
 * partial path to Stitch_Schedule and erases its blocks from the copy until no links are left.
 * GenStitchPoints reads Underlay_ChildBlocks.Stitch_Schedule, so it must run after the schedule is
 * built; for each block it builds a base path, orients it against its chain neighbours and splits
 * it into running stitches in Stitch_Points, adding travel points to Move_Points where needed.
 * funCB_GetStepDirect and funCheckPointSearchDirect search for cut knots on one side of a line,
 * and funGetChildBlock maps a contour position to the block that covers it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using CommonLib;
using System.Windows.Forms;

namespace PicStitch
{
    public partial class Underlay_Block : UnderlayStitch
    {

        /// <summary>
        /// Looks for a usable neighbour knot on both the from and the to TAN line, on the side
        /// given by direct. If either search fails, the pair is retried once with the opposite
        /// side. Returns true only when both searches succeed in the same pass; from_step and
        /// to_step then hold each search's walking direction, +1 or -1. direct is a value
        /// parameter, so the flip is never seen by the caller.
        /// </summary>
        private bool funCB_GetStepDirect(FillStitch.TAN_line F_TANL, FillStitch.TAN_line T_TANL, int cidx, int to_cidx, double normal_S, double direct, ref int from_step, ref int to_step)
        {
            try
            {
                bool funCB_GetStepDirect = false;
                bool _F_CBool, _T_CBool;
                _F_CBool = _T_CBool = false;
                // Both steps default to 1 so they hold a value even when false is returned. A
                // search writes its step only on success, so after a failed pass one step may keep
                // the value found in that pass.
                from_step = to_step = 1;
                for (int i = 0; i < 2; i++)
                {
                    _F_CBool = funCheckPointSearchDirect(F_TANL, cidx, ref from_step, direct, normal_S);
                    _T_CBool = funCheckPointSearchDirect(T_TANL, to_cidx, ref to_step, direct, normal_S);
                    if (!_F_CBool || !_T_CBool)
                    {
                        // Only the first failure flips the side; a second failure ends the loop
                        // and the method returns false.
                        if (i == 0)
                            direct *= -1;
                        else
                            break;
                    }
                    else
                    {
                        funCB_GetStepDirect = true;
                        break;
                    }
                }
                return funCB_GetStepDirect;
            }
            catch (Exception ex)
            {
                // Failures are rethrown as a new Exception whose message starts with the method
                // name, so a nested failure reads as a chain of names such as
                // "GenBlockTSP:GetConnectedPath:...".
                throw new Exception("funCB_GetStepDirect:" + ex.Message);
            }
        }
        /// <summary>
        /// Walks along TANL.cut_knots from index cidx and returns true at the first knot that lies
        /// strictly on the direct side of the line through the starting knot with slope normal_S
        /// and still has passes left; step receives the direction, +1 or -1, that reached it. An
        /// interior start walks forward first and, on running off the end, restarts at cidx going
        /// backward. A start at either end walks only inward. With a single knot, the first move
        /// leaves the list and the method returns false.
        /// </summary>
        private bool funCheckPointSearchDirect(FillStitch.TAN_line TANL, int cidx, ref int step, double direct, double normal_S)
        {
            try
            {

                bool IsEndPoint = false;
                int _step = 1;
                int _cidx = cidx;
                double _nowToLastCP;

                // The starting knot is the reference point: every candidate is measured against
                // the line through it.
                PointF _selPoint = TANL.cut_knots[_cidx];
                // Marking an end start as already reversed blocks the turn-around below, because
                // walking outward from index 0 or the last index would leave the list at once.
                if (_cidx == 0 || _cidx == TANL.cut_knots.Count - 1)
                {
                    IsEndPoint = true;
                    if (_cidx == 0)
                        _step = +1;
                    else
                        _step = -1;
                }
                else
                    IsEndPoint = false;

                do
                {
                    _cidx += _step;
                    // The first time an interior start leaves the list, the walk reverses once
                    // from cidx. The second time, or for an end start, the search stops.
                    if (_cidx < 0 || _cidx >= TANL.cut_knots.Count)
                    {
                        if (!IsEndPoint)
                        {
                            IsEndPoint = !IsEndPoint;
                            _step *= -1;
                            _cidx = cidx;
                        }
                        else
                        {
                            break;
                        }
                    }
                    else
                    {
                        PointF _NowPoint = TANL.cut_knots[_cidx];
                        // The signed offset is dy for a horizontal slope, dx for a vertical one,
                        // and otherwise normal_S*dx - dy, which is zero on the line and changes
                        // sign across it. Example: normal_S = 1, start (0,0), candidate (2,1)
                        // gives 1*2 - 1 = 1, so the candidate qualifies for direct > 0 but not for
                        // direct < 0.
                        if (normal_S == 0) /*如果是水平軸的話*/
                            _nowToLastCP = _NowPoint.Y - _selPoint.Y;
                        else if (Double.IsInfinity(normal_S)) /*如果是垂平軸的話*/
                            _nowToLastCP = _NowPoint.X - _selPoint.X;
                        else
                            _nowToLastCP = (float)normal_S * (_NowPoint.X - _selPoint.X) - (_NowPoint.Y - _selPoint.Y);
                        // The product must be strictly positive, so knots on the line itself never
                        // qualify. TAN points stay usable while PassCount is below 3, other knots
                        // while it is below 2; a knot that is used up is skipped and the walk goes
                        // on past it.
                        if (_nowToLastCP * direct > 0 && ((TANL.IsTANPoint[_cidx] && TANL.PassCount[_cidx] < 3) || (!TANL.IsTANPoint[_cidx] && TANL.PassCount[_cidx] < 2)))
                        {
                            step = _step;
                            return true;
                        }
                    }
                    if (_cidx < 0 || _cidx >= TANL.cut_knots.Count) break;
                } while (true);
                return false;
            }
            catch (Exception ex)
            {
                throw new Exception("funCheckPointSearchDirect:" + ex.Message);
            }
        }
        /// <summary>
        /// Fills ChildBlocks.Connected for every unordered pair of blocks (i &lt; j) by looking for
        /// a knot that both blocks' TAN lines share: same position to three decimals and same
        /// CPs_Idx. Knots 0 and 1 count as the first segment and later knots as the second. The two
        /// sides' segments decide the codes in the legend below: Connected[i,j] holds block i's
        /// view and Connected[j,i] block j's. Pairs with no shared knot get 0 on both sides, and
        /// the diagonal is never written here.
        /// </summary>
        private void GenBlockRelation(ref FillStitch.childblocks ChildBlocks)
        {
            try
            {
                //Δ                 0: 當前區塊
                //ChildBlock0       1：沒有關聯
                //ChildBlock1       2：第一端點接觸
                //ChildBlock2       3：第二端點接觸
                //0.0 Start         4：中間端點接觸
                //0.0 | |
                //0.1 End
                //建立關聯矩導
                for (int i = 0; i < ChildBlocks.Blocks.Count; i++)
                {
                    FillStitch.block_TANLines _nowTL = ChildBlocks.Blocks[i].Block_TANLines;
                    for (int j = i + 1; j < ChildBlocks.Blocks.Count; j++)
                    {
                        FillStitch.block_TANLines _comTL = ChildBlocks.Blocks[j].Block_TANLines;

                        PointF[] NowTL_knots = _nowTL.knots.ToArray();
                        PointF[] ComTL_knots = _comTL.knots.ToArray();
                        int _now_index, _com_index;
                        _now_index = _com_index = 0;
                        for (int nowknot = 0; nowknot < NowTL_knots.Length; nowknot++)
                        {
                            for (int comknot = 0; comknot < ComTL_knots.Length; comknot++)
                            {
                                // The break leaves only the inner loop, so the scan goes on over
                                // block i's later knots, and the last knot of block i that finds a
                                // match decides the codes. Example: if knot 2 of block i equals
                                // knot 0 of block j, Connected[i,j] = 3 and Connected[j,i] = 2.
                                if (clsFunction.IsTheSamePoint(NowTL_knots[nowknot], ComTL_knots[comknot], "0.000") && _nowTL.CPs_Idx[nowknot] == _comTL.CPs_Idx[comknot])
                                {
                                    if (nowknot <= 1)
                                    { /*如果這是第一個線段*/
                                        if (comknot <= 1)
                                        { /*如果對方一樣是第一個線段*/
                                            // Code 1 is still above 0, so GenBlockTSP and
                                            // GetConnectedPath treat such a pair as linked, just
                                            // like codes 2 to 4.
                                            _now_index = _com_index = 1; /*1 : 沒有關聯*/
                                        }
                                        else
                                        { /*如果這是第二個線段*/
                                            _now_index = 2;/*2 : 第一端點接觸*/
                                            _com_index = 3; /*3 : 第二端點接觸*/
                                        }
                                    }
                                    else
                                    { /*如果這是第二個線段*/
                                        if (comknot <= 1)
                                        { /*如果對方是第一個線段*/
                                            _now_index = 3; /*3 : 第二端點接觸*/
                                            _com_index = 2; /*2 : 第一端點接觸*/
                                        }
                                        else
                                        {  /*如果對方一樣是第二個線段*/
                                            _now_index = _com_index = 4; /*4 : 中間端點接觸*/
                                        }
                                    }
                                    break;
                                }
                            }
                        }

                        ChildBlocks.Connected[i, j] = _now_index;
                        ChildBlocks.Connected[j, i] = _com_index;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("GenBlockRelation:" + ex.Message);
            }
        }
        /// <summary>
        /// Splits the blocks into one or more chains and appends each chain to
        /// ChildBlocks.Stitch_Schedule; longest_Stitch_Path is left holding the result of the last
        /// search. Each round searches depth-first from a start block over a working copy of the
        /// link matrix and stores either the complete path or the longest partial one. It then
        /// erases the scheduled blocks from the matrix and picks a new start among blocks that
        /// still have links. When no links remain, each block not yet scheduled becomes a chain of
        /// its own. A FirstBSidx of -1 lets the method choose the first start itself.
        /// </summary>
        private void GenBlockTSP(int FirstBSidx, ref FillStitch.childblocks ChildBlocks, ref List<int> longest_Stitch_Path)
        {
            try
            {
                int i, j;
                List<int> _list = new List<int>();
                for (i = 0; i < ChildBlocks.Blocks.Count; i++)
                    _list.Add(i);
                // A single block needs no search: it becomes the only chain.
                if (_list.Count == 1)
                {
                    ChildBlocks.Stitch_Schedule.Add(_list);
                    return;
                }
                Stack<int> _ChildB;
                int _B_count;
                // The search works on a copy, so zeroing rows and columns below leaves
                // ChildBlocks.Connected unchanged.
                int[,] _Connected = new int[ChildBlocks.Blocks.Count, ChildBlocks.Blocks.Count];
                for (i = 0; i < ChildBlocks.Blocks.Count; i++)
                {
                    for (j = 0; j < ChildBlocks.Blocks.Count; j++)
                        _Connected[i, j] = ChildBlocks.Connected[i, j];
                }
                if (FirstBSidx == -1)
                {
                    FirstBSidx = funGetFirstBlockToStart(_Connected, ChildBlocks.Blocks.Count, out _B_count);
                    if (FirstBSidx == -1)
                        throw new Exception("GenBlockTSP無法設定起始區塊");
                }
                // In the first round the target path length is the full block count, overriding
                // the count just returned. Later rounds use the number of blocks that still have
                // links, as set by funGetFirstBlockToStart at the end of each round.
                _B_count = ChildBlocks.Blocks.Count;
                List<int> _ScheduleB;
                int _Count = 0;
                int[] r_Check;
                do
                {
                    _ChildB = new Stack<int>();
                    // The start block is pushed before the search, so every path found contains
                    // it.
                    _ChildB.Push(FirstBSidx);
                    longest_Stitch_Path = new List<int>();
                    // False with a non-empty longest path means no path reached the target length,
                    // so the longest partial path is scheduled instead. On true, GetConnectedPath
                    // has already appended the full path itself, and the else branch takes that
                    // path as the last schedule entry.
                    if (!GetConnectedPath(_B_count, _Connected, FirstBSidx, _ChildB, ref ChildBlocks, ref longest_Stitch_Path) && longest_Stitch_Path.Count > 0)
                    {
                        ChildBlocks.Stitch_Schedule.Add(longest_Stitch_Path);
                        _ScheduleB = new List<int>(longest_Stitch_Path);
                        // Zeroing a block's row and column removes every link to it, so later
                        // start picks and searches can't reach blocks that are already scheduled.
                        for (i = 0; i < _ScheduleB.Count; i++)
                        {
                            for (j = 0; j < ChildBlocks.Blocks.Count; j++)
                                _Connected[j, _ScheduleB[i]] = _Connected[_ScheduleB[i], j] = 0;
                        }
                        _Count = 0;
                        r_Check = new int[ChildBlocks.Blocks.Count];
                        // _Count sums the chain lengths and r_Check marks each scheduled block.
                        // The loop ends once the chains hold as many entries as there are blocks.
                        for (i = 0; i < ChildBlocks.Stitch_Schedule.Count; i++)
                        {
                            _Count += ChildBlocks.Stitch_Schedule[i].Count;
                            for (j = 0; j < ChildBlocks.Stitch_Schedule[i].Count; j++)
                                r_Check[ChildBlocks.Stitch_Schedule[i][j]] = 1;
                        }
                        if (_Count == ChildBlocks.Blocks.Count)
                        {
                            break;
                        }
                        // Any link left in the copy means another search round can run. Otherwise
                        // the leftover blocks have no links and are scheduled one by one below.
                        bool hasConnection = false;
                        for (i = 0; i < ChildBlocks.Blocks.Count; i++)
                        {
                            for (j = 0; j < ChildBlocks.Blocks.Count; j++)
                            {
                                if (_Connected[i, j] > 0)
                                {
                                    hasConnection = true;
                                    break;
                                }
                            }
                        }
                        if (!hasConnection)
                        {
                            for (i = 0; i < r_Check.Length; i++)
                            {
                                if (r_Check[i] == 0)
                                {
                                    List<int> _tmp = new List<int>();
                                    _tmp.Add(i);
                                    ChildBlocks.Stitch_Schedule.Add(_tmp);
                                }
                            }
                            break;
                        }
                        // The next start is the remaining block with the fewest links. _B_count
                        // becomes the number of blocks that still have links, which is the target
                        // length for the next search.
                        FirstBSidx = funGetFirstBlockToStart(_Connected, ChildBlocks.Blocks.Count, out _B_count);
                        if (FirstBSidx == -1)
                            throw new Exception("GenBlockTSP無法設定起始區塊");
                    }
                    else
                    {
                        //重新設定連結矩陣
                        _ScheduleB = new List<int>(ChildBlocks.Stitch_Schedule[ChildBlocks.Stitch_Schedule.Count - 1]);
                        // The newest schedule entry is the path GetConnectedPath just appended.
                        // Its blocks are erased, and the same completion checks as in the branch
                        // above follow.
                        for (i = 0; i < _ScheduleB.Count; i++)
                        {
                            for (j = 0; j < ChildBlocks.Blocks.Count; j++)
                                _Connected[j, _ScheduleB[i]] = _Connected[_ScheduleB[i], j] = 0;
                        }
                        _Count = 0;
                        r_Check = new int[ChildBlocks.Blocks.Count];
                        for (i = 0; i < ChildBlocks.Stitch_Schedule.Count; i++)
                        {
                            _Count += ChildBlocks.Stitch_Schedule[i].Count;
                            for (j = 0; j < ChildBlocks.Stitch_Schedule[i].Count; j++)
                                r_Check[ChildBlocks.Stitch_Schedule[i][j]] = 1;
                        }
                        if (_Count == ChildBlocks.Blocks.Count)
                        {
                            break;
                        }
                        bool hasConnection = false;
                        for (i = 0; i < ChildBlocks.Blocks.Count; i++)
                        {
                            for (j = 0; j < ChildBlocks.Blocks.Count; j++)
                            {
                                if (_Connected[i, j] > 0)
                                {
                                    hasConnection = true;
                                    break;
                                }
                            }
                        }
                        if (!hasConnection)
                        {
                            for (i = 0; i < r_Check.Length; i++)
                            {
                                if (r_Check[i] == 0)
                                {
                                    List<int> _tmp = new List<int>();
                                    _tmp.Add(i);
                                    ChildBlocks.Stitch_Schedule.Add(_tmp);
                                }
                            }
                            break;
                        }
                        FirstBSidx = funGetFirstBlockToStart(_Connected, ChildBlocks.Blocks.Count, out _B_count);
                        if (FirstBSidx == -1)
                            throw new Exception("GenBlockTSP無法設定起始區塊");
                    }
                    if (FirstBSidx == -1)
                        break;
                } while (true);
            }
            catch (Exception ex)
            {
                throw new Exception("GenBlockTSP:" + ex.Message);
            }
        }
        /// <summary>
        /// Returns the index of the first child block whose stretch of contour 0 contains
        /// BeginKnot's drawing position, or -1 when none does. A block's stretch runs between two
        /// of its TAN line knots that both lie on contour 0. For a square block that is knots 0 and
        /// 2 or knots 1 and 3, and the second pair wins when both qualify; for other shapes it is
        /// knots 0 and 1. Block_Rel gives the walking direction along the contour.
        /// </summary>
        private int funGetChildBlock(NodeInBC BeginKnot)
        {
            try
            {
                for (int i = 0; i < Underlay_ChildBlocks.Blocks.Count; i++)
                {
                    FillStitch.childblock _childB = Underlay_ChildBlocks.Blocks[i];
                    FillStitch.block_TANLines _tl = _childB.Block_TANLines;
                    float _sPos, _endPos;
                    float _nowPos = GetDrawPosition(BeginKnot.CP_Idx, BeginKnot.CP_t);
                    _sPos = _endPos = 0;
                    // GTotalCP is the highest position on contour 0. A range whose end lies past
                    // this point in its walking direction wraps through GTotalCP and 0.
                    float GTotalCP = CPs[0].Count - 1;

                    if (_childB.Block_Shape == 1)
                    { /*如果是方形*/

                        int _TargetDir = 0;
                        if (_tl.CPs_Idx[0] == 0 && _tl.CPs_Idx[2] == 0)
                        {
                            _sPos = GetDrawPosition(_tl.CP_Idx[0], _tl.CP_t[0]);
                            _endPos = GetDrawPosition(_tl.CP_Idx[2], _tl.CP_t[2]);
                            _TargetDir = _childB.Block_Rel[0];
                        }
                        if (_tl.CPs_Idx[1] == 0 && _tl.CPs_Idx[3] == 0)
                        {
                            _sPos = GetDrawPosition(_tl.CP_Idx[1], _tl.CP_t[1]);
                            _endPos = GetDrawPosition(_tl.CP_Idx[3], _tl.CP_t[3]);
                            _TargetDir = _childB.Block_Rel[1];
                        }

                        // For a square block, 1 means forward and -1 means backward. _TargetDir
                        // stays 0 when neither knot pair lies on contour 0, and then the block
                        // can't match.
                        if (_TargetDir == 1)
                        { /*起始點 => 終止點*/
                            // Example: with GTotalCP = 10, a forward range from 8 to 2 wraps, so
                            // positions 9 and 1 lie in the block and 5 does not.
                            if (_sPos <= _endPos)
                            {
                                if (_nowPos >= _sPos && _nowPos <= _endPos)
                                    return i;
                            }
                            else
                            {
                                if ((_nowPos >= _sPos && _nowPos <= GTotalCP) || (_nowPos >= 0 && _nowPos <= _endPos))
                                    return i;
                            }
                        }
                        else if (_TargetDir == -1)
                        { /*終止點 => 起始點*/
                            // Backward ranges mirror the forward case. A start at or above the end
                            // is a plain interval; otherwise the range runs down to 0 and wraps
                            // from GTotalCP down to the end.
                            if (_sPos >= _endPos)
                            {
                                if (_nowPos <= _sPos && _nowPos >= _endPos)
                                    return i;
                            }
                            else
                            {
                                if ((_nowPos <= _sPos && _nowPos >= 0) || (_nowPos <= GTotalCP && _nowPos >= _endPos))
                                    return i;
                            }
                        }
                    }
                    else
                    {/*如果是橢圓形*/
                        // Only knots 0 and 1 are checked here, and any Block_Rel[0] other than 1
                        // is taken as the backward direction.
                        if (_tl.CPs_Idx[0] == 0 && _tl.CPs_Idx[1] == 0)
                        {
                            _sPos = GetDrawPosition(_tl.CP_Idx[0], _tl.CP_t[0]);
                            _endPos = GetDrawPosition(_tl.CP_Idx[1], _tl.CP_t[1]);
                            if (_childB.Block_Rel[0] == 1)
                            { /*起始點 => 終止點*/
                                if (_sPos <= _endPos)
                                {
                                    if (_nowPos >= _sPos && _nowPos <= _endPos)
                                        return i;
                                }
                                else
                                {
                                    if ((_nowPos >= _sPos && _nowPos <= GTotalCP) || (_nowPos >= 0 && _nowPos <= _endPos))
                                        return i;
                                }
                            }
                            else
                            {
                                if (_sPos >= _endPos)
                                {
                                    if (_nowPos <= _sPos && _nowPos >= _endPos)
                                        return i;
                                }
                                else
                                {
                                    if ((_nowPos <= _sPos && _nowPos >= 0) || (_nowPos <= GTotalCP && _nowPos >= _endPos))
                                        return i;
                                }
                            }
                        }
                    }
                }
                return -1;
            }
            catch (Exception ex)
            {
                // Any exception is reported as -1, the same result as finding no block.
                return -1;
            }
        }
        /// <summary>
        /// Picks the row of connected with the fewest positive entries among the rows that have at
        /// least one, so a search starts from a block with the fewest links. Ties go to the lowest
        /// index, because only a strictly smaller count replaces the current pick. blockcount
        /// returns how many rows have any link, and -1 is returned when none do. Example: row
        /// counts 2, 1, 0, 1 pick index 1 and give blockcount 3.
        /// </summary>
        private int funGetFirstBlockToStart(int[,] connected, int BCount, out int blockcount)
        {
            try
            {
                int RetBIdx = -1;
                blockcount = 0;
                List<int> _listB = new List<int>();
                int _MinCont = -1;
                for (int i = 0; i < BCount; i++)
                {
                    int _nowCont = 0;
                    for (int j = 0; j < BCount; j++)
                    {
                        if (connected[i, j] > 0)
                            _nowCont++;
                    }
                    if (_nowCont > 0)
                    {
                        _listB.Add(i);
                        if (_MinCont == -1)
                        {
                            RetBIdx = i;
                            _MinCont = _nowCont;
                        }
                        else
                        {
                            if (_nowCont < _MinCont)
                            {
                                RetBIdx = i;
                                _MinCont = _nowCont;
                            }
                        }

                    }
                }
                blockcount = _listB.Count;
                return RetBIdx;
            }
            catch (Exception ex)
            {
                throw new Exception("funGetFirstBlockToStart:" + ex.Message);
            }
        }
        /// <summary>
        /// Searches depth-first from preB for a path of blockcount distinct blocks, extending the
        /// path in to_track through any positive link. When the stack reaches blockcount, its
        /// contents are appended to Stitch_Schedule and true is returned. That copy enumerates the
        /// Stack, so the list runs from the last block visited back to the start. Each failed
        /// branch is copied before its block is popped, and longest_Stitch_Path keeps the first of
        /// the longest copies. Deeper levels use the overload that counts calls.
        /// </summary>
        private bool GetConnectedPath(int blockcount, int[,] connected, int preB, Stack<int> to_track, ref FillStitch.childblocks ChildBlocks, ref List<int> longest_Stitch_Path)
        {
            try
            {
                int i, j;
                bool _CorrectPath = false;
                List<int> _thisPath;
                int counter = ChildBlocks.Blocks.Count;
                int _countback = 0;
                for (j = 0; j < counter; j++)
                {
                    if (connected[preB, j] > 0 && !CheckInStack(to_track, j))
                    {
                        to_track.Push(j);
                        // The length is checked right after the push, so a path counts as complete
                        // as soon as it holds blockcount blocks.
                        if (to_track.Count == blockcount)
                        {
                            _thisPath = new List<int>();
                            foreach (int s in to_track)
                                _thisPath.Add(s);
                            ChildBlocks.Stitch_Schedule.Add(_thisPath);
                            i = to_track.Pop();
                            return true;
                        }
                        // _countback starts at 0 for each top-level search and is shared by ref
                        // with every nested call.
                        _CorrectPath = GetConnectedPath(blockcount, connected, j, to_track, ref _countback, ref ChildBlocks, ref longest_Stitch_Path);
                        if (!_CorrectPath)
                        {
                            _thisPath = new List<int>();
                            foreach (int s in to_track)
                                _thisPath.Add(s);
                            // Only a strictly longer snapshot replaces the stored one; an empty
                            // store takes any snapshot.
                            if (longest_Stitch_Path.Count <= 0 || longest_Stitch_Path.Count < _thisPath.Count)
                                longest_Stitch_Path = new List<int>(_thisPath);
                            i = to_track.Pop();
                        }
                        else
                        {
                            break;
                        }
                    }
                }
                // The result is that of the last branch tried, so it is true only when a complete
                // path was found. A preB with no unvisited linked block returns false without
                // touching longest_Stitch_Path.
                return _CorrectPath;
            }
            catch (Exception ex)
            {
                throw new Exception("GetConnectedPath:" + ex.Message);
            }
        }
        /// <summary>
        /// Does the same search step as the entry overload, plus a call counter shared through
        /// _countback that bounds the search. Each call adds one. Once more than 100 calls have
        /// been made, a level stops trying further neighbours after its first failing branch, so
        /// the rest of the search follows one branch per level. Example: blocks 0-1-2 linked in a
        /// line, start 0, blockcount 3: the entry call pushes 1, this call skips 0 because it is
        /// already on the stack and pushes 2, the stack reaches 3, and the schedule gets [2, 1, 0].
        /// </summary>
        private bool GetConnectedPath(int blockcount, int[,] connected, int preB, Stack<int> to_track, ref int _countback, ref FillStitch.childblocks ChildBlocks, ref List<int> longest_Stitch_Path)
        {
            try
            {
                int i, j;
                bool _CorrectPath = false;
                List<int> _thisPath;
                int counter = ChildBlocks.Blocks.Count;
                _countback++;
                for (j = 0; j < counter; j++)
                {
                    if (connected[preB, j] > 0 && !CheckInStack(to_track, j))
                    {
                        to_track.Push(j);
                        if (to_track.Count == blockcount)
                        {
                            _thisPath = new List<int>();
                            foreach (int s in to_track)
                                _thisPath.Add(s);
                            ChildBlocks.Stitch_Schedule.Add(_thisPath);
                            i = to_track.Pop();
                            return true;
                        }
                        _CorrectPath = GetConnectedPath(blockcount, connected, j, to_track, ref _countback, ref ChildBlocks, ref longest_Stitch_Path);

                        if (!_CorrectPath)
                        {
                            _thisPath = new List<int>();
                            foreach (int s in to_track)
                                _thisPath.Add(s);
                            if (longest_Stitch_Path.Count <= 0 || longest_Stitch_Path.Count < _thisPath.Count)
                                longest_Stitch_Path = new List<int>(_thisPath);
                            i = to_track.Pop();

                            if (_countback > 100)
                            {
                                break;
                            }
                        }
                        else
                        {
                            break;
                        }
                    }
                }
                return _CorrectPath;
            }
            catch (Exception ex)
            {
                throw new Exception("GetConnectedPath:" + ex.Message);
            }
        }
        /// <summary>
        /// Scans the whole stack linearly; the searches use it to keep each block at most once on a
        /// path.
        /// </summary>
        private bool CheckInStack(Stack<int> to_track, int Idx)
        {
            foreach (int _id in to_track)
            {
                if (_id == Idx)
                    return true;
            }
            return false;
        }
        /// <summary>
        /// With several blocks, each schedule list is walked from its last entry to its first. For
        /// lists copied top-first from the search stack, that is the order in which the search
        /// visited the blocks. With one block, each contour index of CPs is filled into block 0 by
        /// the single-block overload.
        /// </summary>
        private void GenStitchPoints(double S)
        {
            try
            {
                if (Underlay_ChildBlocks.Blocks.Count > 1)
                {
                    int _nowOne, _nowPreOne, _nowNextOne;
                    for (int i = 0; i < Underlay_ChildBlocks.Stitch_Schedule.Count; i++)
                    {
                        _nowNextOne = -1;
                        for (int j = Underlay_ChildBlocks.Stitch_Schedule[i].Count - 1; j >= 0; j--)
                        {
                            _nowOne = Underlay_ChildBlocks.Stitch_Schedule[i][j];
                            if (j != 0)
                                _nowPreOne = Underlay_ChildBlocks.Stitch_Schedule[i][j - 1];
                            else
                                _nowPreOne = -1;
                            // The third argument is the block generated in the previous step, or
                            // -1 at a chain start. The fourth is the entry at j - 1, generated in
                            // the next step, or -1 at the chain end. They arrive as the callee's
                            // preBidx and nexBidx.
                            GenAllGaughKnotsAndPoints(_nowOne, S, _nowNextOne, _nowPreOne);

                            _nowNextOne = _nowOne;
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < CPs.Count; i++)
                        GenAllGaughKnotsAndPoints(i, S);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("GenStitchPoints:" + ex.Message);
            }
        }
        /// <summary>
        /// Builds the base path for block Bidx and turns it so it joins the blocks before and after
        /// it. It then splits the path into running stitches of length Underlay_L, appended to the
        /// block's Stitch_Points. When the path starts away from the previous block's last stitch
        /// line, it also adds a travel path to Move_Points. preBidx must already have its
        /// Stitch_Points, which the order in GenStitchPoints provides. An empty base path leaves
        /// the block untouched.
        /// </summary>
        private void GenAllGaughKnotsAndPoints(int Bidx, double S, int preBidx, int nexBidx)
        {
            try
            {
                // Underlay_G is passed as L to the path builder, which rescales it for the stitch
                // angle.
                float L = Convert.ToSingle(Underlay_G);
                List<PointF> StitchP;

                if (!funCreateStitchPath1_new(S, Bidx, L, out StitchP, Underlay_ChildBlocks, Underlay_Angle))
                    throw new Exception("填繡計算發生邏輯例外!");
                if (StitchP.Count <= 0) return;
                bool _F_reverse, _P_reverse;
                _F_reverse = _P_reverse = false;
                FillStitch.childblock _thisBlock;
                double _thisS;

                // At a chain start the only neighbour is the next block, so orientation is judged
                // by the distance from that block's first TAN knot to the path's last two points.
                if (preBidx == -1)
                { /*如果是第一個點*/
                    if (nexBidx != -1)
                    {
                        FillStitch.childblock _chB = Underlay_ChildBlocks.Blocks[nexBidx];
                        PointF _nextCP = _chB.Block_TANLines.knots[0];
                        PointF _nextFirstCP = StitchP[StitchP.Count - 1];
                        PointF _nextFirstCP2 = StitchP[StitchP.Count - 2];
                        double _oneDis = clsFunction.GetTwoPointDistance(_nextCP, _nextFirstCP);
                        double _twoDis = clsFunction.GetTwoPointDistance(_nextCP, _nextFirstCP2);
                        //因為我用的點是反方向所以選大的
                        if ((Underlay_Type == ZH_StitchGlobal.FillStitchUnderlayType.cross || Underlay_Type == ZH_StitchGlobal.FillStitchUnderlayType.contour || Underlay_Type == ZH_StitchGlobal.FillStitchUnderlayType.SimulatedContour) && _oneDis > _twoDis || ((Underlay_Type == ZH_StitchGlobal.FillStitchUnderlayType.grid_h || Underlay_Type == ZH_StitchGlobal.FillStitchUnderlayType.grid_v) && _oneDis < _twoDis))
                            _P_reverse = true;
                        // Swapping within each pair (0,1), (2,3), ... flips each pair's direction
                        // but keeps the pairs in order; with an odd count the last point stays
                        // put.
                        if (_P_reverse)
                        {
                            for (int i = 1; i <= StitchP.Count - 1; i += 2)
                            {
                                _nextCP = StitchP[i - 1];
                                StitchP[i - 1] = StitchP[i];
                                StitchP[i] = _nextCP;
                            }
                        }
                    }
                }
                else
                {
                    // prePoints are the previous block's finished stitches; their last point is
                    // where stitching stands when this block begins.
                    List<PointF> prePoints = Underlay_ChildBlocks.Blocks[preBidx].Stitch_Points;
                    if (prePoints.Count > 0)
                    {
                        PointF _lastCP = prePoints[prePoints.Count - 1];
                        PointF _nextFirstCP = StitchP[0];
                        PointF _nextFirstCP2 = StitchP[1];
                        double _oneDis = clsFunction.GetTwoPointDistance(_lastCP, _nextFirstCP);
                        double _twoDis = clsFunction.GetTwoPointDistance(_lastCP, _nextFirstCP2);

                        // The pairs are swapped when StitchP[0] is nearer to that point than
                        // StitchP[1].
                        if (_oneDis < _twoDis)
                            _P_reverse = true;
                        if (_P_reverse)
                        {
                            for (int i = 1; i <= StitchP.Count - 1; i += 2)
                            {
                                _lastCP = StitchP[i - 1];
                                StitchP[i - 1] = StitchP[i];
                                StitchP[i] = _lastCP;
                            }
                        }
                    }
                }

                if (nexBidx != -1)
                {
                    // funCheckNextBlockToReverse decides, from this block and the next, whether
                    // the whole path must run backwards.
                    funCheckNextBlockToReverse(Bidx, nexBidx, ref _F_reverse, ref _P_reverse, Underlay_ChildBlocks);
                    if (_F_reverse)
                    {
                        // A whole reversal, unlike the pair swap above, also reverses the order of
                        // the pairs.
                        List<PointF> _tmp = new List<PointF>(StitchP);
                        StitchP.Clear();
                        for (int i = _tmp.Count - 1; i >= 0; i--)
                            StitchP.Add(_tmp[i]);
                    }
                }

                _thisBlock = Underlay_ChildBlocks.Blocks[Bidx];
                // Each step splits segment StitchP[i-1] to StitchP[i] into running stitches.
                for (int i = 1; i < StitchP.Count; i++)
                {
                    List<PointF> _tmppfs = new List<PointF>();
                    List<PointF> _ret_pfs = new List<PointF>();

                       _tmppfs.Add(StitchP[i - 1]);
                    _tmppfs.Add(StitchP[i]);

                    int rem = 0;
                    System.Math.DivRem(i + 1, 2, out rem);

                    if ((Underlay_Type == ZH_StitchGlobal.FillStitchUnderlayType.grid_h || Underlay_Type == ZH_StitchGlobal.FillStitchUnderlayType.grid_v) && rem != 0)
                    {
                        _thisS = (_tmppfs[0].Y - _tmppfs[1].Y) / (_tmppfs[0].X - _tmppfs[1].X);
                    }
                    else
                        _thisS = S;
                    if (rem != 0)
                    {
                        _thisS = (_tmppfs[0].Y - _tmppfs[1].Y) / (_tmppfs[0].X - _tmppfs[1].X);
                    }
                    else
                        _thisS = S;

                    // funRunningPathForLine splits the two-point segment into points spaced by
                    // Underlay_L.
                    _ret_pfs = clsFunction.funRunningPathForLine(Convert.ToSingle(Underlay_L), _tmppfs.ToArray(), false, false);
                    if (_ret_pfs.Count > 0)
                    {
                        // The first point is dropped when it equals the block's current last
                        // stitch, because consecutive segments share an end point and would
                        // otherwise leave a zero-length stitch.
                        if (_thisBlock.Stitch_Points.Count == 0 || (_thisBlock.Stitch_Points.Count > 0 && _thisBlock.Stitch_Points[_thisBlock.Stitch_Points.Count - 1] != _ret_pfs[0]))
                            _thisBlock.Stitch_Points.Add(_ret_pfs[0]);
                        for (int j = 1; j < _ret_pfs.Count; j++)
                        {
                            _thisBlock.Stitch_Points.Add(_ret_pfs[j]);
                        }
                    }

                    // For cross, contour and simulated contour, the extra increment makes i run 1,
                    // 3, 5, ..., so running stitches go only inside each pair and none between
                    // pairs; grid types stitch every segment. Example: with 4 points a cross path
                    // stitches 0-1 and 2-3, a grid path 0-1, 1-2 and 2-3.
                    if (Underlay_Type == ZH_StitchGlobal.FillStitchUnderlayType.cross || Underlay_Type == ZH_StitchGlobal.FillStitchUnderlayType.contour || Underlay_Type == ZH_StitchGlobal.FillStitchUnderlayType.SimulatedContour)
                        i++;
                }

                // Travel points are built only when there is a previous block and the path has
                // more than two points.
                if (preBidx != -1 && StitchP.Count > 2)
                {
                    double Line2P1Dis, Line2P2Dis;
                    PointF TheLine1, TheLine2;
                    List<PointF> preStitchPoints = Underlay_ChildBlocks.Blocks[preBidx].Stitch_Points;
                    if (preStitchPoints.Count > 1)
                    {
                        // The previous block's last two stitches define a line. A travel path is
                        // built only if this path's first point lies farther from that line than
                        // its last point.
                        TheLine1 = preStitchPoints[preStitchPoints.Count - 2];
                        TheLine2 = preStitchPoints[preStitchPoints.Count - 1];
                        Line2P1Dis = clsFunction.GetPointToLineDistance(StitchP[0], TheLine1, TheLine2);
                        Line2P2Dis = clsFunction.GetPointToLineDistance(StitchP[StitchP.Count - 1], TheLine1, TheLine2);
                        if (Line2P1Dis > Line2P2Dis)
                        {
                            List<PointF> _tmp_P = new List<PointF>();
                            // Cross types take the midpoint of each pair from the last pair back;
                            // grid types take the midpoint of every segment from the end. Example
                            // with 4 points: cross uses (2,3) then (0,1); grid uses (2,3), (1,2),
                            // (0,1).
                            if (Underlay_Type == ZH_StitchGlobal.FillStitchUnderlayType.cross || Underlay_Type == ZH_StitchGlobal.FillStitchUnderlayType.contour || Underlay_Type == ZH_StitchGlobal.FillStitchUnderlayType.SimulatedContour)
                            {
                                for (int i = StitchP.Count - 1; i > 0; i -= 2)
                                    _tmp_P.Add(clsFunction.GetMiddlePoint(StitchP[i - 1], StitchP[i]));
                            }
                            else if (Underlay_Type == ZH_StitchGlobal.FillStitchUnderlayType.grid_h || Underlay_Type == ZH_StitchGlobal.FillStitchUnderlayType.grid_v)
                            {
                                for (int i = StitchP.Count - 1; i > 0; i--)
                                    _tmp_P.Add(clsFunction.GetMiddlePoint(StitchP[i - 1], StitchP[i]));
                            }

                            // The midpoints are joined into a running path spaced by
                            // clsFunction.RunningStep, and the result is appended to this block's
                            // Move_Points.
                            StitchP = clsFunction.funRunningPathForLine(clsFunction.RunningStep, _tmp_P.ToArray(), false, false);
                            Underlay_ChildBlocks.Blocks[Bidx].Move_Points.AddRange(StitchP);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("GenAllGaughKnotsAndPoints:" + ex.Message);
            }
        }
        /// <summary>
        /// Builds the path for contour CPs_Idx with funCreateStitchPath2 and appends its running
        /// stitches to block 0, so one call per contour index gathers all contours in block 0 in
        /// call order. Every segment between consecutive path points is stitched, without the
        /// orientation steps of the chain overload.
        /// </summary>
        private void GenAllGaughKnotsAndPoints(int CPs_Idx, double S)
        {
            try
            {

                float L = Convert.ToSingle(Underlay_G);
                List<PointF> StitchP;

                if (!funCreateStitchPath2(S, CPs_Idx, L, out StitchP, 0))
                    throw new Exception("填繡計算發生邏輯例外!");
                if (StitchP.Count <= 0) return;

                FillStitch.childblock _thisBlock;
                _thisBlock = Underlay_ChildBlocks.Blocks[0];
                float point_L = Convert.ToSingle(Underlay_L);
                for (int i = 1; i < StitchP.Count; i++)
                {
                    PointF[] _x;
                    _x = new PointF[2];
                    _x[0] = StitchP[i - 1];
                    _x[1] = StitchP[i];
                    List<PointF> pfs = clsFunction.funRunningPathForLine(point_L, _x, false, false);
                    // PointsAppend joins the new points to the existing list, and its result
                    // replaces Stitch_Points.
                    _thisBlock.Stitch_Points = clsFunction.PointsAppend(_thisBlock.Stitch_Points, pfs);
                }
                // The updated block is written back into Blocks so that the collection holds the
                // new Stitch_Points.
                Underlay_ChildBlocks.Blocks[0] = _thisBlock;
            }
            catch (Exception ex)
            {
                throw new Exception("GenAllGaughKnotsAndPoints:" + ex.Message);
            }
        }
        /// <summary>
        /// Produces the base path for block Bidx. L is scaled for the stitch angle and tried with
        /// funGetAxisStepDirect; if that fails, it shrinks by 0.7 and is tried once more. When both
        /// tries fail, the path is just the block's first two TAN knots, a single straight stitch.
        /// Otherwise square blocks (Block_Shape 1) use funStitichPathSection_Square_new and other
        /// shapes use funStitichPathSection_HalfCircle. Returns true whenever it finishes.
        /// </summary>
        private bool funCreateStitchPath1_new(double S, int Bidx, float L, out List<PointF> StitchP, FillStitch.childblocks ChildBlocks, double StitchAngle)
        {
            try
            {
                StitchP = new List<PointF>();
                PointF _midP;
                FillStitch.childblock _childB = ChildBlocks.Blocks[Bidx];

                // Slopes 0 and infinity are axis-aligned and keep L as given. Otherwise L is
                // divided by sin(90° - StitchAngle); example: StitchAngle 30 and L 2 give 2 / sin
                // 60° ≈ 2.31.
                if (S != 0 && !Double.IsInfinity(S))
                {
                    L /= (float)Math.Sin((90 - StitchAngle) * Math.PI / 180);
                    L = Math.Abs(L);
                }

                if (_childB.Block_Shape == 1)
                { /*如果是方形*/
                    int counter = 2;
                    bool _nChange = false;

                    // counter = 2 allows exactly two tries, first with L and then with 0.7·L.
                    do
                    {
                        // funGetAxisStepDirect gets L by ref, so the value the section builder
                        // receives is whatever this call leaves.
                        _nChange = funGetAxisStepDirect(S, _childB, ref L);
                        if (_nChange) { break; }
                        L *= 0.7f;
                        counter--;
                    } while (counter > 0);
                    if (!_nChange)
                    {
                        StitchP.Add(new PointF(_childB.Block_TANLines.knots[0].X, _childB.Block_TANLines.knots[0].Y));
                        StitchP.Add(new PointF(_childB.Block_TANLines.knots[1].X, _childB.Block_TANLines.knots[1].Y));
                        return true;
                    }
                    StitchP = funStitichPathSection_Square_new(S, L, _childB);
                }
                else
                {  /*如果是橢圓形*/
                    int _nowRel = _childB.Block_Rel[0];
                    _midP = _childB.Block_TANLines.knots[0];
                    PointF _Target = _childB.Block_TANLines.knots[1];

                    // Taking the absolute value here also covers the horizontal and vertical
                    // cases, which skip the scaling above.
                    L = Math.Abs(L);
                    int counter = 2;
                    bool _nChange = false;
                    do
                    {
                        _nChange = funGetAxisStepDirect(S, _childB, ref L);
                        if (_nChange) { break; }
                        L *= 0.7f;
                        counter--;
                    } while (counter > 0);
                    if (!_nChange)
                    {
                        StitchP.Add(new PointF(_childB.Block_TANLines.knots[0].X, _childB.Block_TANLines.knots[0].Y));
                        StitchP.Add(new PointF(_childB.Block_TANLines.knots[1].X, _childB.Block_TANLines.knots[1].Y));
                        return true;
                    }

                    StitchP = funStitichPathSection_HalfCircle(S, L, _childB);
                }

                return true;
            }
            catch (Exception ex)
            {
                // StitchP is an out parameter and must be assigned before the method leaves, even
                // when it throws.
                StitchP = null;
                throw new Exception("funCreateStitchPath:" + ex.Message);
            }
        }
    }
}
