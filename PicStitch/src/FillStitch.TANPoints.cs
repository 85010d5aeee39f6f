/*
 * Finds points where the Bezier outlines in CPs touch a line of slope S, then joins matching pairs
 * of cut positions into four-corner child blocks for fill stitching. GenTANPoints and
 * GenTANPoints_II each scan one contour: the first solves a slope equation per segment, and the
 * second runs a side test along a flattened polyline, then thins close pairs with CheckVibration,
 * which orders positions through GetDrawPosition. GenBlockObjects_II walks each peak line's
 * consecutive TAN point pairs and asks FindTANLineNeighbor for the same pair on other lines. It
 * validates a block for each surviving match and raises PassCount on the TAN line spans that block
 * uses. Shared state is CPs, CP_closestate, culture, SB_G and the class-level TAN_points.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;


namespace PicStitch
{
    /// <summary>
    /// xml 檔所沒有紀錄的記憶體內容 - 填充繡
    /// </summary>
    public partial class FillStitch : BlockStitch
    {
        #region 填充區塊繡相關變數

        /// <summary>
        /// Builds child blocks from Edge_Cut_points and TAN_points. When at least one block passes
        /// every check, it appends all of them as one group to ChildBlocks. S is handed to the
        /// direction and stitch path helpers. Each accepted block increases PassCount on the TAN
        /// lines it uses, and the changed lines are written back into TAN_points.
        /// </summary>
        private void GenBlockObjects_II(double S, double normal_S,  List<FillStitch.relpeakline>  Edge_Cut_points,  List<List<FillStitch.TAN_point>> TAN_points,  ref FillStitch.childblocks ChildBlocks)
        {
            try
            {

                // Blocks built in this call, including those from the half-circle pre-pass; they
                // are checked against one another for repeats and only reach ChildBlocks at the
                // end.
                List<childblock> TempChildBlocks = new List<childblock>(1);

                GraphicsPath gp = new GraphicsPath();
                // rgn ends up as the first closed contour in CPs minus every later closed contour.
                // A point inside it lies in the fill area and outside those later contours. With
                // no closed contour it stays a parameterless Region, which GDI+ makes infinite.
                Region rgn = new Region();
                bool new_rgn = true;
                for (int cp_i = 0; cp_i < CPs.Count; cp_i++)
                {
                    if (CP_closestate[cp_i])
                    {
                        gp.Reset();
                        gp.AddBeziers(CPs[cp_i].ToArray());
                        gp.CloseFigure();
                        if (new_rgn)
                        {
                            rgn = new Region(gp);
                            new_rgn = false;
                        }
                        else
                            rgn.Exclude(gp);
                    }
                }

                // gp gets the closed contours appended for the outline hit test on a block's
                // midpoint, so a midpoint lying on a contour line is accepted even when the region
                // test rejects it.
                for (int cp_i = 0; cp_i < CPs.Count; cp_i++)
                {
                    if (CP_closestate[cp_i])
                    {
                        gp.AddBeziers(CPs[cp_i].ToArray());
                        gp.CloseFigure();
                    }
                }


                //先預處理半圓容易出問題的地方
                for (int tLi = 0; tLi < Edge_Cut_points.Count; tLi++)
                {
                    relpeakline TPs = Edge_Cut_points[tLi];
                    // Peak lines with no entries are skipped in both passes.
                    if (TPs.CPs_Idx.Count <= 0)
                        continue;
                    // Half-circle blocks go into TempChildBlocks first, so the existence check on
                    // four corners in the pair loop below already sees them.
                    funCB_PreCheckHalfCircleBlock(ref TempChildBlocks, TPs, TAN_points, Edge_Cut_points);
                }

                // Second pass: each entry of a peak line is paired with the next one, and the last
                // entry wraps to the first; each pair is then matched against other peak lines to
                // form blocks.
                for (int tLi = 0; tLi < Edge_Cut_points.Count; tLi++)
                {
                    relpeakline TPs = Edge_Cut_points[tLi];
                    if (TPs.CPs_Idx.Count <= 0)
                        continue;

                    TAN_point from_tp;
                    TAN_point to_tp;

                    TAN_line from_tl;
                    TAN_line to_tl;

                    int fc_cpsidx, fc_pidx, fc_cidx; //形成塊的其中一條TAN線的資訊
                    int tc_cpsidx, tc_pidx, tc_cidx; //形成塊的其中一條TAN線的資訊
                    for (int p_i = 0; p_i < TPs.CPs_Idx.Count; p_i++)
                    {
                        // Example: with 3 entries the pairs are (0,1), (1,2) and (2,0); with 1
                        // entry the only pair is (0,0).
                        int n_i = (p_i + 1);
                        if (p_i == TPs.CPs_Idx.Count - 1) n_i = 0;

                        //左邊
                        fc_cpsidx = TPs.CPs_Idx[p_i];
                        // CPs_Idx and p_Idx select the TAN point in TAN_points; c_Idx selects a
                        // cut knot on that point's TAN_line.
                        fc_pidx = TPs.p_Idx[p_i];
                        fc_cidx = TPs.c_Idx[p_i];
                        from_tp = TAN_points[fc_cpsidx][fc_pidx];
                        from_tl = from_tp.TAN_line;

                        // A pair is dropped when either end fails funValidCutNodeAndLine for its
                        // own line and cut index.
                        if (!funValidCutNodeAndLine(from_tl, fc_cidx))
                            continue;
                        //右邊
                        tc_cpsidx = TPs.CPs_Idx[n_i];
                        tc_pidx = TPs.p_Idx[n_i];
                        tc_cidx = TPs.c_Idx[n_i];
                        to_tp = TAN_points[tc_cpsidx][tc_pidx];
                        to_tl = to_tp.TAN_line;

                        if (!funValidCutNodeAndLine(to_tl, tc_cidx))
                            continue;
                        else
                        {
                            bool ValidTANline = false;
                            // When both ends are the same TAN point, ValidTANline becomes true and
                            // all of the matching and block building below is skipped for this
                            // pair.
                            if (fc_cpsidx == tc_cpsidx && fc_pidx == tc_pidx)
                                ValidTANline = true;



                            if (!ValidTANline)
                            {
                                #region 找看看是否有TAN線軌跡 - 從兩側搜尋
                                //TAN線都是以由左至右的順序產生
                                //這邊的找法也是盡量找到同方向的 
                                List<int> CandidateTANLineIdx = new List<int>();
                                // Candidates are the distinct values in from_tl.CPs_Idx, used
                                // below as indexes into Edge_Cut_points; repeats are dropped so
                                // each peak line is searched once.
                                for (int d_n = 0; d_n < from_tl.CPs_Idx.Count; d_n++)
                                {
                                    if (CandidateTANLineIdx.Contains(from_tl.CPs_Idx[d_n]))
                                        continue;
                                    CandidateTANLineIdx.Add(from_tl.CPs_Idx[d_n]);
                                }
                                // These four lists run parallel to CandidateTANLineIdx. For each
                                // surviving candidate they hold the chosen cut index on from_tl,
                                // the chosen cut index on to_tl, whether the match ran opposite to
                                // this pair, and whether repeats matched on both sides.
                                List<int> cannext_set_fc_list = new List<int>();
                                List<int> cannext_set_tc_list = new List<int>();
                                List<bool> reverse_set_type_list = new List<bool>(); // 0 : 本指標依循方向與 起始點一模一樣, 1 : 反之
                                List<bool> twoside_same_list = new List<bool>();

                                // Candidates are walked from last to first so RemoveAt does not
                                // shift the ones still to visit. Insert(0, …) then leaves the
                                // result lists in the same order as CandidateTANLineIdx.
                                for (int t_i = CandidateTANLineIdx.Count - 1; t_i >= 0; t_i--)
                                {
                                    List<int> temp_cannect_set_fc_list = new List<int>();
                                    List<int> temp_cannect_set_tc_list = new List<int>();
                                    List<bool> temp_reverse_set_type_list = new List<bool>(); // 0 : 本指標依循方向與 起始點一模一樣, 1 : 反之

                                    // A candidate line with no pair linking the same two TAN
                                    // points is removed, along with one whose match list comes
                                    // back empty.
                                    if (!FindTANLineNeighbor(Edge_Cut_points[CandidateTANLineIdx[t_i]], fc_cpsidx, fc_pidx, fc_cidx, tc_cpsidx, tc_pidx, tc_cidx, ref temp_cannect_set_fc_list, ref temp_cannect_set_tc_list, ref temp_reverse_set_type_list))
                                    {
                                        CandidateTANLineIdx.RemoveAt(t_i);
                                        continue;
                                    }
                                    if (temp_cannect_set_fc_list.Count <= 0)
                                    {
                                        CandidateTANLineIdx.RemoveAt(t_i);
                                        continue;
                                    }

                                    // A single match is taken as it is and marked as not repeated
                                    // on both sides.
                                    if (temp_cannect_set_fc_list.Count == 1)
                                    {
                                        cannext_set_fc_list.Insert(0, temp_cannect_set_fc_list[0]);
                                        cannext_set_tc_list.Insert(0, temp_cannect_set_tc_list[0]);
                                        reverse_set_type_list.Insert(0, temp_reverse_set_type_list[0]);
                                        twoside_same_list.Insert(0, false);
                                    }
                                    else
                                    {
                                        #region 多點 要扣除完全重複的
                                        // Repeat removal: working from the bottom up, each entry
                                        // is compared with the earliest entry having the same from
                                        // cut index and with the earliest having the same to cut
                                        // index.
                                        bool TwoSidebseSame = false;
                                        //由下而上 與當前點比較
                                        for (int h_i = temp_cannect_set_fc_list.Count - 1; (h_i >= 0 && temp_cannect_set_fc_list.Count > 0); h_i--)
                                        {
                                            //由左邊 原始node開始找 重複的Point
                                            int orig_idx = temp_cannect_set_fc_list.IndexOf(temp_cannect_set_fc_list[h_i], (0));
                                            int to_idx = temp_cannect_set_tc_list.IndexOf(temp_cannect_set_tc_list[h_i], (0));
                                            // IndexOf searches from 0, so it returns h_i itself
                                            // when no earlier copy exists, and that case becomes
                                            // -1.
                                            if (orig_idx >= h_i) orig_idx = -1;
                                            if (to_idx >= h_i) to_idx = -1;
                                          

                                            int removeIdx = -1;
                                            // When both cut indexes repeat an earlier entry, the
                                            // earlier copy is dropped and the candidate is flagged
                                            // as matched on both sides.
                                            if (orig_idx >= 0 && to_idx >= 0)
                                            {
                                                TwoSidebseSame = true;
                                                removeIdx = orig_idx;
                                            }
                                            else
                                            {
                                                if (orig_idx >= 0)
                                                {//與左邊原始線一樣
                                                    // Same from cut index only: keep whichever entry has
                                                    // its to cut index nearer tc_cidx, and remove h_i on
                                                    // a tie. Example: tc_cidx 4, earlier to 7, current
                                                    // to 5 gives 1 < 3, so the earlier entry is removed.
                                                    if (Math.Abs(temp_cannect_set_tc_list[h_i] - tc_cidx) < Math.Abs(temp_cannect_set_tc_list[orig_idx] - tc_cidx))
                                                        removeIdx = orig_idx;
                                                    else
                                                        removeIdx = h_i;
                                                }
                                                else if (to_idx >= 0)
                                                {
                                                    // Same to cut index only: keep whichever entry has
                                                    // its from cut index nearer fc_cidx; on a tie the
                                                    // current entry h_i is removed.
                                                    if (Math.Abs(temp_cannect_set_fc_list[h_i] - fc_cidx) < Math.Abs(temp_cannect_set_fc_list[to_idx] - fc_cidx))
                                                        removeIdx = to_idx;
                                                    else
                                                        removeIdx = h_i;

                                                }
                                            }

                                            if (removeIdx >= 0)
                                            {
                                                temp_cannect_set_fc_list.RemoveAt(removeIdx);
                                                temp_cannect_set_tc_list.RemoveAt(removeIdx);
                                                temp_reverse_set_type_list.RemoveAt(removeIdx);
                                            }

                                        }
                                        #endregion
                                        // Position of the match to keep in the reduced lists; it
                                        // stays 0 when only one match remains.
                                        int RealSelNextIdx = 0;

                                        #region 判斷是否有 正反2方向都指向同一個點 ,多點選擇其中比較距離近的那個
                                        if (temp_cannect_set_fc_list.Count > 1)
                                        {
                                            // If from cut indexes still repeat they cannot tell
                                            // the matches apart. In that case distances are
                                            // measured on to_tl from the knot at tc_cidx, using
                                            // the to cut indexes.
                                            int duplicate = 0;
                                            for (int t1 = 0; t1 < temp_cannect_set_fc_list.Count; t1++)
                                            {
                                                int idx = temp_cannect_set_fc_list.IndexOf(temp_cannect_set_fc_list[t1], (t1 + 1));
                                                if (idx >= 0)
                                                {
                                                    duplicate = 1;
                                                    break;
                                                }
                                            }
                                            // Without repeats, distances run on from_tl from the
                                            // knot at fc_cidx to each match's from cut knot.
                                            PointF basePoint = from_tl.cut_knots[fc_cidx];
                                            List<PointF> secondLine = from_tl.cut_knots;

                                            List<int> temp_set_next_idx = new List<int>(temp_cannect_set_fc_list);
                                            if (duplicate == 1)
                                            {
                                                temp_set_next_idx = new List<int>(temp_cannect_set_tc_list);
                                                basePoint = to_tl.cut_knots[tc_cidx];
                                                secondLine = to_tl.cut_knots;
                                            }

                                            double ShortDistance = double.NaN;
                                            int ShortIdx = 0;
                                            // The nearest match wins; only a strictly smaller
                                            // distance replaces the current best, so the first of
                                            // equal distances is kept.
                                            for (int t1 = 0; t1 < temp_set_next_idx.Count; t1++)
                                            {
                                                PointF point = secondLine[temp_set_next_idx[t1]];
                                                double dis = clsFunction.GetTwoPointDistance(basePoint, point);
                                                if (t1 == 0 || dis < ShortDistance)
                                                {
                                                    ShortIdx = t1;
                                                    ShortDistance = dis;
                                                }
                                            }

                                            RealSelNextIdx = ShortIdx;
                                        }

                                        #endregion

                                        // The chosen match goes to the front, which keeps the
                                        // result lists lined up with the backward candidate walk.
                                        cannext_set_fc_list.Insert(0, temp_cannect_set_fc_list[RealSelNextIdx]);
                                        cannext_set_tc_list.Insert(0, temp_cannect_set_tc_list[RealSelNextIdx]);
                                        reverse_set_type_list.Insert(0, temp_reverse_set_type_list[RealSelNextIdx]);
                                        twoside_same_list.Insert(0, TwoSidebseSame);
                                    }
                                }

                                #region 用近到遠 試圖將歪掉的TANLine 導回正軌
                                // With several candidate lines, adjacent matches on the same side
                                // of a reference cut index are cut down to the one nearer it,
                                // working from the end of the lists toward the front.
                                if (cannext_set_fc_list.Count > 1)
                                {//同樣的就可以再第一次出現的時候 留下就好 因為是擊中最近的 其他據需要再找
                                    int duplicate = 0;
                                    for (int t1 = 0; t1 < cannext_set_fc_list.Count; t1++)
                                    {
                                        int idx = cannext_set_fc_list.IndexOf(cannext_set_fc_list[t1], (t1 + 1));
                                        if (idx >= 0)
                                        {
                                            duplicate = 1;
                                            break;
                                        }
                                    }
                                    // The reference is fc_cidx on the from cut list, or tc_cidx on
                                    // the to cut list when from cut indexes repeat.
                                    int refavil = fc_cidx;
                                    List<int> recannext_set_list = new List<int>(cannext_set_fc_list);
                                    if (duplicate == 1)
                                    {
                                        recannext_set_list = new List<int>(cannext_set_tc_list);
                                        refavil = tc_cidx;
                                    }
                                    for (int t_a = recannext_set_list.Count - 1; t_a >= 1; t_a--)
                                    {
                                        int gap1 = recannext_set_list[t_a - 1] - refavil;
                                        int gap2 = recannext_set_list[t_a] - refavil;
                                        // Same side means both gaps have one sign, and a gap of 0
                                        // gives a product of 0, so it never deletes. Example:
                                        // reference 5 with entries 7 and 9 gives gaps 2 and 4, so
                                        // the entry 9 at t_a is deleted.
                                        if (gap1 * gap2 > 0)
                                        {//同次方向 對path上的 ref作比較    
                                            int DeleteItem = -1;
                                            if (Math.Abs(gap1) < Math.Abs(gap2))
                                                DeleteItem = (t_a);
                                            else
                                                DeleteItem = (t_a - 1);

                                            // Every parallel list loses the same position,
                                            // CandidateTANLineIdx included, so index jj below
                                            // still lines up across all of them.
                                            cannext_set_fc_list.RemoveAt(DeleteItem);
                                            cannext_set_tc_list.RemoveAt(DeleteItem);
                                            reverse_set_type_list.RemoveAt(DeleteItem);
                                            twoside_same_list.RemoveAt(DeleteItem);
                                            recannext_set_list.RemoveAt(DeleteItem);
                                            CandidateTANLineIdx.RemoveAt(DeleteItem);
                                        }
                                    }

                                }
                                #endregion

                                #region 串接每2個TANLine 開成 block

                                // Each surviving match becomes one block; its corners are the
                                // current and matched cuts on from_tl and on to_tl.
                                for (int jj = 0; jj < CandidateTANLineIdx.Count; jj++)
                                {
                                    int new_fc_idx = cannext_set_fc_list[jj];
                                    int new_tc_idx = cannext_set_tc_list[jj];
                                    bool reverse = reverse_set_type_list[jj];
                                    bool isSingleside = twoside_same_list[jj];
                                    // Peak lines with at most two entries always take the
                                    // single-side direction path.
                                    if (TPs.CPs_Idx.Count <= 2)
                                        isSingleside = true;

                                    //先拜訪過
                                    List<NodeInBC> BC_Rel_SingleSideCPs = new List<NodeInBC>();
                                    // Corner order is fixed: 0 is the from cut, 1 the matched from
                                    // cut, 2 the to cut and 3 the matched to cut. The direction
                                    // lookups below pair corner 0 with 2 and corner 1 with 3.
                                    BC_Rel_SingleSideCPs.Add(new NodeInBC(from_tl.CPs_Idx[fc_cidx], from_tl.CP_Idx[fc_cidx], from_tl.CP_t[fc_cidx], from_tl.cut_knots[fc_cidx], from_tl.IsTANPoint[fc_cidx]));
                                    BC_Rel_SingleSideCPs.Add(new NodeInBC(from_tl.CPs_Idx[new_fc_idx], from_tl.CP_Idx[new_fc_idx], from_tl.CP_t[new_fc_idx], from_tl.cut_knots[new_fc_idx], from_tl.IsTANPoint[new_fc_idx]));
                                    BC_Rel_SingleSideCPs.Add(new NodeInBC(to_tl.CPs_Idx[tc_cidx], to_tl.CP_Idx[tc_cidx], to_tl.CP_t[tc_cidx], to_tl.cut_knots[tc_cidx], to_tl.IsTANPoint[tc_cidx]));
                                    BC_Rel_SingleSideCPs.Add(new NodeInBC(to_tl.CPs_Idx[new_tc_idx], to_tl.CP_Idx[new_tc_idx], to_tl.CP_t[new_tc_idx], to_tl.cut_knots[new_tc_idx], to_tl.IsTANPoint[new_tc_idx]));

                                    // A block whose four corner points are already recorded in
                                    // TempChildBlocks, from the half-circle pass or an earlier
                                    // pair, is not built again.
                                    if (funCB_CheckBlockSetExist(TempChildBlocks, BC_Rel_SingleSideCPs[0].P, BC_Rel_SingleSideCPs[1].P, BC_Rel_SingleSideCPs[2].P, BC_Rel_SingleSideCPs[3].P))
                                        continue;

                                    block_TANLines block_TANL = new block_TANLines(true);
                                    for (int ddd = 0; ddd < 4; ddd++)
                                    {
                                        block_TANL.knots.Add(new PointF(BC_Rel_SingleSideCPs[ddd].P.X, BC_Rel_SingleSideCPs[ddd].P.Y));
                                        block_TANL.CPs_Idx.Add(BC_Rel_SingleSideCPs[ddd].CPs_Idx);
                                        block_TANL.CP_Idx.Add(BC_Rel_SingleSideCPs[ddd].CP_Idx);
                                        // CP_t is stored as an absolute value, so a negative t on
                                        // a node becomes positive here; GetDrawPosition also reads
                                        // a negative t by its size.
                                        block_TANL.CP_t.Add(Math.Abs(BC_Rel_SingleSideCPs[ddd].CP_t));
                                    }

                                    List<int> block_rel = new List<int>();

                                    // Block_Rel holds one direction per side. Two-sided matches
                                    // use 1 for the first side and, for the second side, 1 or -1
                                    // depending on whether the match ran reversed.
                                    if (!isSingleside)
                                    {
                                        block_rel.Add(1);
                                        if (!reverse)
                                            block_rel.Add(1);
                                        else
                                            block_rel.Add(-1);
                                    }
                                    else
                                    {
                                        int p1_dir = 0;
                                        int p2_dir = 0;

                                        // Single side: each side's direction comes from
                                        // funCB_HalfCirclePosRel first, and from
                                        // funGetDrawIdxTrend_new when that returns 0.
                                        int ret = funCB_HalfCirclePosRel(
                                      block_TANL.CPs_Idx[0], fc_pidx,
                                      block_TANL.CP_Idx[0], block_TANL.CP_t[0],
                                      tc_pidx,
                                      block_TANL.CP_Idx[2], block_TANL.CP_t[2],
                                      TAN_points, Edge_Cut_points);
                                        if (ret == 0)
                                            ret = funGetDrawIdxTrend_new(block_TANL.CPs_Idx[0], 0, BC_Rel_SingleSideCPs[0].POS, BC_Rel_SingleSideCPs[2].POS, S, block_TANL.knots);
                                        p1_dir = ret;
                                        ret = funCB_HalfCirclePosRel(
                                            block_TANL.CPs_Idx[1], fc_pidx,
                                            block_TANL.CP_Idx[1], block_TANL.CP_t[1],
                                            tc_pidx,
                                            block_TANL.CP_Idx[3], block_TANL.CP_t[3],
                                            TAN_points, Edge_Cut_points);
                                        if (ret == 0)
                                            ret = funGetDrawIdxTrend_new(block_TANL.CPs_Idx[1], 1, BC_Rel_SingleSideCPs[1].POS, BC_Rel_SingleSideCPs[3].POS, S, block_TANL.knots);
                                        p2_dir = ret;

                                        // When both directions are still 0,
                                        // funGetDrawIdxTrend_byTAN sets both. When only one is 0,
                                        // it is derived from the other side's value.
                                        if (p1_dir == 0 && p2_dir == 0)
                                        {
                                            funGetDrawIdxTrend_byTAN(block_TANL, S, ref p1_dir, ref p2_dir);
                                        }
                                        else
                                        {
                                            if (p1_dir == 0)
                                                p1_dir = funGetDrawIdxTrend_byTAN(block_TANL, 0, S, p2_dir);
                                            else if (p2_dir == 0)
                                                p2_dir = funGetDrawIdxTrend_byTAN(block_TANL, 1, S, p1_dir);
                                        }

                                        // A block without a nonzero direction on both sides is
                                        // dropped before any path is built.
                                        if ((p1_dir == 0 || p2_dir == 0))
                                            continue;

                                        block_rel.Add(p1_dir);
                                        block_rel.Add(p2_dir);

                                    }


                                    childblock cb_temp = new childblock(1);
                                    cb_temp.Block_TANLines = block_TANL;
                                    cb_temp.Block_Rel = block_rel;
                                    cb_temp.Block_Shape = 1;
                                    bool Validflag = true;
                                    List<PointF> BC_CPs_Points = new List<PointF>();
                                    // The block is kept only when funCreateStitchPath1_new
                                    // succeeds and gives at least one point. It is called with S
                                    // and with SB_G converted to float through culture.
                                    if (!funCreateStitchPath1_new(S, Convert.ToSingle(SB_G, culture), out BC_CPs_Points, cb_temp))
                                        Validflag = false;
                                    else if (BC_CPs_Points.Count <= 0)
                                        Validflag = false;
                                    else if (BC_CPs_Points.Count > 4)
                                    {//2個點 相連線的中心位置 = cp 區間內
                                        // For paths of more than four points, the midpoint of
                                        // points 2 and 3 must lie on a contour outline in gp or
                                        // inside rgn; otherwise the block is rejected.
                                        PointF p1 = BC_CPs_Points[2];
                                        PointF p2 = BC_CPs_Points[3];
                                        PointF mp = clsFunction.GetMiddlePoint(p1, p2);
                                        if (!gp.IsOutlineVisible(mp, Pens.Black) && !rgn.IsVisible(mp))
                                            Validflag = false;
                                    }

                                    if (Validflag)
                                    {
                                        //通過檢查 可以加入塊列
                                        TempChildBlocks.Add(cb_temp);
                                        #region 流程記錄 可拜訪的路徑寫入
                                        // PassCount rises on each from_tl cut knot from fc_cidx to
                                        // new_fc_idx inclusive, stepping up or down toward
                                        // new_fc_idx. Example: fc_cidx 4 and new_fc_idx 2 mark
                                        // knots 4, 3 and 2.
                                        int chg1a = 1;
                                        if (fc_cidx > new_fc_idx)
                                            chg1a = -1;
                                        // The i >= 0 test and the upper bound check end the walk
                                        // at either end of cut_knots.
                                        for (int i = fc_cidx; i >= 0; i += chg1a)
                                        {
                                            if (i > from_tl.cut_knots.Count - 1)
                                                break;
                                            from_tl.PassCount[i]++;
                                            if (i == new_fc_idx)
                                                break;
                                        }
                                        int chg1b = 1;
                                        if (tc_cidx > new_tc_idx)
                                            chg1b = -1;

                                        // The same walk runs on to_tl, from tc_cidx to new_tc_idx
                                        // inclusive.
                                        for (int i = tc_cidx; i >= 0; i += chg1b)
                                        {
                                            if (i > to_tl.cut_knots.Count - 1)
                                                break;
                                            to_tl.PassCount[i]++;
                                            if (i == new_tc_idx)
                                                break;
                                        }
                                        #endregion

                                        // The updated lines are put back through their points, and
                                        // the points back into TAN_points, so later pairs that
                                        // read these entries get the lines with the new PassCount
                                        // values.
                                        from_tp.TAN_line = from_tl;
                                        TAN_points[fc_cpsidx][fc_pidx] = from_tp;
                                        to_tp.TAN_line = to_tl;
                                        TAN_points[tc_cpsidx][tc_pidx] = to_tp;
                                    }
                                }
                                #endregion
                                #endregion
                            }
                        }
                    }
                }

   
                // An empty result adds nothing, so ChildBlocks only receives groups that hold
                // blocks.
                if (TempChildBlocks.Count > 0)
                    ChildBlocks.Add(TempChildBlocks);


            }
            catch (Exception err)
            {
                // The failure is rethrown as a new Exception carrying only the method name and the
                // original message; the original exception is not attached.
                throw new Exception("GenBlockObjects:" + err.Message);
            }
        }

        /// <summary>
        /// 橫向邊界線路外圈檢查  依cpsidx 找 tan point 找到到達目的 tan point  回傳 from_cidx ，to_cidx
        /// </summary>
        private bool FindTANLineNeighbor(
            relpeakline SortedTANPointsIdxInfo,
            int cpsidx, int pidx, int cidx,
            int to_cpsidx, int to_pidx, int to_cidx,
            ref List<int> fc_list, ref List<int> tc_list,
            ref List<bool> ReverseType)

        {
            // Reads the class-level TAN_points, not a parameter, and only the entries of the one
            // peak line it is given.
            try
            {
                // The output lists are replaced rather than appended to, so anything the caller
                // passed in is discarded.
                fc_list = new List<int>();
                tc_list = new List<int>();
                ReverseType = new List<bool>();

                // Each consecutive pair of entries, with the last wrapping to the first, is
                // compared with the query pair running from (cpsidx, pidx) to (to_cpsidx,
                // to_pidx).
                for (int vi = 0; vi < SortedTANPointsIdxInfo.CPs_Idx.Count; vi++)
                {
                    int n_i = (vi + 1);
                    if (vi == SortedTANPointsIdxInfo.CPs_Idx.Count - 1) n_i = 0;

                    //左邊
                    int fc_cpsidx = SortedTANPointsIdxInfo.CPs_Idx[vi];
                    int fc_pidx = SortedTANPointsIdxInfo.p_Idx[vi];
                    int fc_cidx = SortedTANPointsIdxInfo.c_Idx[vi];
                    TAN_point from_tp = TAN_points[fc_cpsidx][fc_pidx];

                    //右邊
                    int tc_cpsidx = SortedTANPointsIdxInfo.CPs_Idx[n_i];
                    int tc_pidx = SortedTANPointsIdxInfo.p_Idx[n_i];
                    int tc_cidx = SortedTANPointsIdxInfo.c_Idx[n_i];
                    TAN_point to_tp = TAN_points[tc_cpsidx][tc_pidx];

                    int direction = 0; //是否同方向  同方向 - 1   反方向 - 2

                    // A forward match needs the same TAN point indexes in the same order, and
                    // equal point coordinates at both ends.
                    if (fc_cpsidx == cpsidx && fc_pidx == pidx &&
                        tc_cpsidx == to_cpsidx && tc_pidx == to_pidx //兩邊塊相同
                        && to_tp.P == TAN_points[to_cpsidx][to_pidx].P  //指標相同的前提下，兩個點相同
                        && from_tp.P == TAN_points[cpsidx][pidx].P)
                    {//方向同向
                        // The query pair itself, with both cut indexes equal, is not reported as
                        // its own neighbour.
                        if (fc_cidx == cidx && tc_cidx == to_cidx)
                            continue;
                        direction = 1;
                    }
                    else if (fc_cpsidx == to_cpsidx && fc_pidx == to_pidx &&
                       tc_cpsidx == cpsidx && tc_pidx == pidx //兩邊塊相同
                       && from_tp.P == TAN_points[to_cpsidx][to_pidx].P
                       && to_tp.P == TAN_points[cpsidx][pidx].P)
                    {//方向反向
                        // Likewise the exact reverse of the query's cut indexes is skipped.
                        if (tc_cidx == cidx && fc_cidx == to_cidx)
                            continue;
                        direction = 2;
                    }
                    else
                        continue;

                    // Both cut nodes must pass funValidCutNodeAndLine on their own TAN lines.
                    if (!funValidCutNodeAndLine(from_tp.TAN_line, fc_cidx))
                        continue;

                    if (!funValidCutNodeAndLine(to_tp.TAN_line, tc_cidx))
                        continue;

                    if (direction == 1)
                    {//方向正向沿續
                        fc_list.Add(fc_cidx);
                        tc_list.Add(tc_cidx);
                        ReverseType.Add(false);
                    }
                    else if (direction == 2)
                    {//方向反向沿續
                        // A reversed match is stored swapped, so fc_list always holds the cut on
                        // the query's from point and tc_list the cut on its to point. Example:
                        // entry cuts 3 then 8 matching in reverse give fc 8 and tc 3.
                        fc_list.Add(tc_cidx);
                        tc_list.Add(fc_cidx);
                        ReverseType.Add(true);
                    }
                }

                // Returns true exactly when at least one match was recorded.
                if (fc_list.Count > 0)
                    return true;
                return false;
            }
            catch (Exception err)
            {
                throw new Exception("FindTANLineNeighbor:" + err.Message);
            }
        }

   


        /// <summary>
        /// 找出所有  TAN_point 與 其原始cp 位置
        /// </summary>
        private List<TAN_point> GenTANPoints(double S, int CPs_Idx)
        {
            try
            {
                // Collects the TAN points of contour CPs_Idx, each with its point, contour index,
                // segment start index and t, then drops those whose in/out check reports OUT.
                List<TAN_point> MySet = new List<TAN_point>();
                TAN_point wTP = new TAN_point(1);
                bool cp_state = CP_closestate[CPs_Idx];
                List<PointF> CPs_List = CPs[CPs_Idx];
                PointF[] wCPs = new PointF[4];
                PointF wP;
                wP = new PointF();

                GraphicsPath gp = new GraphicsPath();
                // rgn is the first closed contour minus all later ones. gp is then reset and
                // refilled with every closed contour, and both are passed to the in/out check.
                Region rgn = new Region();
                bool new_rgn = true;
                for (int cp_i = 0; cp_i < CPs.Count; cp_i++)
                {
                    if (CP_closestate[cp_i])
                    {
                        gp.Reset();
                        gp.AddBeziers(CPs[cp_i].ToArray());
                        gp.CloseFigure();
                        if (new_rgn)
                        {
                            rgn = new Region(gp);
                            new_rgn = false;
                        }
                        else
                            rgn.Exclude(gp);
                    }
                }

                gp.Reset();
                for (int cp_i = 0; cp_i < CPs.Count; cp_i++)
                {
                    if (CP_closestate[cp_i])
                    {
                        gp.AddBeziers(CPs[cp_i].ToArray());
                        gp.CloseFigure();
                    }
                }

                // corners is read by control point index below, as corners[cp_i - 3] for a
                // segment's start point.
                List<ControlPoint> corners = clsFunction.CornerCheck(CPs[CPs_Idx].ToArray(), clsFunction.Corner_thres);
                List<PointF> cons = new List<PointF>();

                for (int i = 0; i < corners.Count; i++)
                {
                    if (corners[i].CornerType > 0 && i > 0)
                        cons.Add(new PointF(corners[i].x, corners[i].y));
                }

                // Each cubic segment takes four points starting at every third point (0 to 3, 3 to
                // 6 and so on), so neighbouring segments share an end point.
                for (int cp_i = 3; cp_i < CPs_List.Count; cp_i += 3)
                {
                    //由左向右畫
                    wCPs[0] = CPs_List[cp_i - 3];
                    wCPs[1] = CPs_List[cp_i - 2];
                    wCPs[2] = CPs_List[cp_i - 1];
                    wCPs[3] = CPs_List[cp_i];
                    double[] ratios = null;
                    // BezierSlopeSolver gives the t values where the segment's slope equals S; NaN
                    // entries are discarded.
                    clsFunction.BezierSlopeSolver(wCPs, (float)S, out ratios);
                    List<float> validRatio = new List<float>();
                    if (ratios != null && ratios.Length > 0)
                    {
                        for (int i = 0; i < ratios.Length; i++)
                        {
                            if (!double.IsNaN(ratios[i]))
                                validRatio.Add(Convert.ToSingle(ratios[i], culture));
                        }
                    }
                    for (int i = 0; i < validRatio.Count; i++)
                    {
                        // A t of 1 is skipped; where a following segment exists, its t 0 gives the
                        // same point.
                        if (validRatio[i] == 1)
                            continue;
                        // A t of exactly 0 takes the start point directly instead of evaluating
                        // the curve.
                        if (validRatio[i] == 0)
                            wP = new PointF(wCPs[0].X, wCPs[0].Y);
                        else
                            wP = clsFunction.PointOfFraction(validRatio[i], wCPs);
                        wTP = new TAN_point(1);
                        wTP.P = new PointF(wP.X, wP.Y);
                        wTP.CPs_Idx = CPs_Idx;
                        // CP_Idx is the index of the segment's first control point, so it is
                        // always a multiple of 3.
                        wTP.CP_Idx = (cp_i - 3);
                        wTP.CP_t = validRatio[i];//0~1
                        MySet.Add(wTP);
                    }

                    //開放的起點 如果沒有判到切線 故意補上
                    if (!validRatio.Contains(0))
                    {
                        // The fallback point needs a segment start marked as a corner (CornerType
                        // > 0) and is added at t 0.
                        if (corners[cp_i - 3].CornerType > 0)
                        {
                            wTP = new TAN_point(1);
                            wTP.P = new PointF(wCPs[0].X, wCPs[0].Y);
                            wTP.CPs_Idx = CPs_Idx;
                            wTP.CP_Idx = (cp_i - 3);
                            wTP.CP_t = 0;//0~1
                            MySet.Add(wTP);
                        }
                    }
                }

                List<string> sIO = new List<string>();
                List<string> eIO = new List<string>();
                List<PointF> touches = new List<PointF>();

                //判斷 tp是否位於 有效的區間
                for (int i = 0; i < MySet.Count; i++)
                {
                    // The check gets the point, S, 1, gp and rgn and returns IN/OUT states; only
                    // two-entry results are recorded.
                    List<string> cas = clsFunction.CheckOffsetPointInOutState(MySet[i].P, S, 1, gp, rgn);
                    if (cas.Count == 2)
                    {
                        sIO.Add(cas[0]);
                        eIO.Add(cas[1]);


                        if (cas[0] == "IN" && cas[1] == "IN")
                            touches.Add(wP);
                    }

                }
                // Walks backward so RemoveAt keeps earlier indexes valid, and removes a point with
                // OUT on either side. sIO and eIO line up with MySet by index only when every
                // check returned two entries.
                for (int i = MySet.Count - 1; i >= 0; i--)
                {
                    if (sIO[i] == "OUT" || eIO[i] == "OUT")
                    {
                        MySet.RemoveAt(i);
                        sIO.RemoveAt(i);
                        eIO.RemoveAt(i);
                    }
                }
                return MySet;
            }
            catch (Exception err)
            {
                throw new Exception("GenTANPoints:" + err.Message);
            }
        }

        /// <summary>
        /// 找出所有 與 斜率線相交的點位與切割區間
        /// </summary>
        private List<TAN_point> GenTANPoints_II(double S, int CPs_Idx)
        {
            try
            {
                // Collects points of contour CPs_Idx where both neighbours on its flattened
                // polyline lie on one side of the line of slope S through it. Each such point is
                // moved onto the Bezier, and close pairs are then thinned.
                List<TAN_point> MySet = new List<TAN_point>();

                TAN_point wTP = new TAN_point(1);
                bool CP_ClosedState = CP_closestate[CPs_Idx];
                List<PointF> CPs_List = CPs[CPs_Idx];
                PointF[] BC_CPs = new PointF[4];

                PointF last_Point = PointF.Empty;
                PointF next_Point = PointF.Empty;

                List<PointF> wCPs = new List<PointF>();

                // CP_gp is this contour alone, closed when the contour is, and confirms that a
                // located point lies on its outline.
                GraphicsPath CP_gp = new GraphicsPath();
                Pen OS_arw = new Pen(System.Drawing.Color.Black);
                CP_gp.AddBeziers(CPs_List.ToArray());
                if (CP_ClosedState)
                    CP_gp.CloseAllFigures();
                GraphicsPath BC_gp = new GraphicsPath();
                for (int cp_i = 3; cp_i < CPs_List.Count; cp_i += 3)
                {
                    BC_CPs[0] = CPs_List[cp_i - 3];
                    BC_CPs[1] = CPs_List[cp_i - 2];
                    BC_CPs[2] = CPs_List[cp_i - 1];
                    BC_CPs[3] = CPs_List[cp_i];
                    BC_gp.Reset();
                    BC_gp.AddBezier(BC_CPs[0], BC_CPs[1], BC_CPs[2], BC_CPs[3]);
                    // Flatten turns the segment into a polyline whose points are then tested one
                    // by one against their neighbours.
                    BC_gp.Flatten();
                    List<PointF> BC_ctpoints = new List<PointF>(BC_gp.PathPoints);
                    for (int i = 0; i < BC_ctpoints.Count; i++)
                    {
                        PointF cur_point = BC_ctpoints[i];
                        // The contour's very first polyline point has no predecessor and only
                        // seeds last_Point.
                        if (i == 0 && last_Point.IsEmpty)
                        {
                            last_Point = cur_point;
                            continue;
                        }
                        // The successor is normally the next polyline point. At the end of the
                        // last segment of a closed contour it wraps to the second accumulated
                        // point, or to this polyline's second point when there is only one
                        // segment. Otherwise it is empty and no test is made.
                        if (i + 1 < BC_ctpoints.Count)
                            next_Point = BC_ctpoints[i + 1];
                        else if (cp_i == CPs_List.Count - 1 & CP_ClosedState)
                        {
                            if (wCPs.Count > 0)
                                next_Point = wCPs[1];
                            else if (CPs_List.Count == 4)
                                next_Point = BC_ctpoints[1];
                            else
                                next_Point = PointF.Empty;
                        }
                        else
                            next_Point = PointF.Empty;

                        if (!last_Point.IsEmpty && !cur_point.IsEmpty && !next_Point.IsEmpty)
                        {
                            float diffT1 = 0, diffT2 = 0;
                            diffT1 = diffT2 = 0;
                            // The diffT values give the side of last_Point and next_Point relative
                            // to the line of slope S through cur_point: the Y difference for S 0,
                            // the X difference for infinite S, and otherwise S·dx − dy.
                            if (S == 0)
                            {
                                diffT1 = cur_point.Y - last_Point.Y;
                                diffT2 = cur_point.Y - next_Point.Y;
                            }
                            else if (double.IsInfinity(S))
                            {
                                diffT1 = cur_point.X - last_Point.X;
                                diffT2 = cur_point.X - next_Point.X;
                            }
                            else
                            {
                                diffT1 = Convert.ToSingle(S, culture) * (last_Point.X - cur_point.X) - (last_Point.Y - cur_point.Y);
                                diffT2 = Convert.ToSingle(S, culture) * (next_Point.X - cur_point.X) - (next_Point.Y - cur_point.Y);
                            }


                            // Same signs, not both zero, mean both neighbours lie on one side, so
                            // the curve touches a line of slope S at cur_point. Example: S 1, cur
                            // (0,0), last (-1,0), next (1,2) give -1 and -1, product 1, so a point
                            // is added.
                            if ((diffT1 != 0 || diffT2 != 0) && (diffT1 * diffT2 >= 0))
                            {
                                int Drag_Idx = -1;
                                float idx_fraction = float.NaN;
                                PointF idx_point = PointF.Empty;
                                OutlineInterpolation CP_OLI = new OutlineInterpolation(CommonLib.ZH_StitchGlobal.VectorPathType.LongStitch, BC_CPs);
                                // The polyline point is moved to the nearest place on the Bezier
                                // segment, which gives its t and exact position.
                                if (CP_OLI.GetOulinesPointbyNearest(cur_point, ref Drag_Idx, ref idx_fraction, ref idx_point))
                                {
                                    // If that place is off CP_gp's outline, GetLocationOnBC_Point
                                    // is tried, and its result replaces the first one only when it
                                    // lies on the outline.
                                    if (!CP_gp.IsOutlineVisible(idx_point, OS_arw))
                                    {//定位跳掉  改用 高斯牛頓法
                                        NodeInBC newNode = new NodeInBC();
                                        if (clsFunction.GetLocationOnBC_Point(BC_CPs.ToList(), cur_point, out newNode))
                                        {
                                            if (CP_gp.IsOutlineVisible(newNode.P, OS_arw))
                                            {
                                                idx_point = new PointF(newNode.P.X, newNode.P.Y);
                                                idx_fraction = newNode.CP_t;
                                            }
                                        }
                                    }

                                    // A TAN point is added whenever the nearest lookup succeeds,
                                    // whether the retry result replaced it or not.
                                    wTP = new TAN_point(1);
                                    wTP.P = idx_point;
                                    wTP.CPs_Idx = CPs_Idx;
                                    wTP.CP_Idx = (cp_i - 3);
                                    wTP.CP_t = idx_fraction;//0~1
                                    MySet.Add(wTP);
                                }
                            }
                        }
                        last_Point = new PointF(cur_point.X, cur_point.Y);
                    }

                    wCPs = clsFunction.PointsAppend(wCPs, BC_ctpoints);
                    // The segment's polyline is appended to wCPs, and last_Point becomes the
                    // second-to-last accumulated point, which serves as predecessor for the next
                    // segment's first point.
                    last_Point = wCPs[wCPs.Count - 2];
                }


                // Close pairs are measured against clsFunction.ConvertToPixel(3).
                float Thres_Of_AfterCarPt = clsFunction.ConvertToPixel(3);
                // Walks backward comparing each point with the one before it. Point 0 is compared
                // with the last point only when there are more than two points; otherwise the walk
                // ends there.
                for (int j = MySet.Count - 1; j >= 0; j--)
                {
                    int jj = j - 1;
                    if (j == 0)
                    {
                        if (MySet.Count > 2)
                            jj = MySet.Count - 1;
                        else
                            break;
                    }

                    double dis = clsFunction.GetTwoPointDistance(MySet[jj].P, MySet[j].P);
                    // For a pair closer than the threshold, the earlier point jj is removed unless
                    // CheckVibration finds both contour arcs between them straying at least the
                    // threshold from their joining line.
                    if (dis < Thres_Of_AfterCarPt)
                    {
                        bool isVaribation = CheckVibration(Thres_Of_AfterCarPt,
                        CPs_Idx, MySet[jj].P, MySet[jj].CP_Idx, MySet[jj].CP_t,
                        MySet[j].P, MySet[j].CP_Idx, MySet[j].CP_t);
                        if (!isVaribation)
                            MySet.RemoveAt(jj);
                    }
                }
                return MySet;
            }
            catch (Exception err)
            {
                throw new Exception("GenTANPoints:" + err.Message);
            }
        }


        /// <summary>
        /// 判斷 P 與 兩個 knot 位於 ref 線的同側
        /// </summary>
        private bool CheckSameSideKnots(PointF P, double S, PointF knot1, PointF knot2)
        {
            // Same side test as GenTANPoints_II: true when knot1 and knot2 lie on one side of the
            // line of slope S through P, or either lies on it (product 0). Example: S 0, P.Y 5,
            // knots at Y 2 and 3 give 3 and 2, so true.
            try
            {

                float diffT1, diffT2;
                diffT1 = diffT2 = 0;
                if (S == 0)
                {
                    diffT1 = P.Y - knot1.Y;
                    diffT2 = P.Y - knot2.Y;
                }
                else if (double.IsInfinity(S))
                {
                    diffT1 = P.X - knot1.X;
                    diffT2 = P.X - knot2.X;
                }
                else
                {
                    diffT1 = Convert.ToSingle(S, culture) * (knot1.X - P.X) - (knot1.Y - P.Y);
                    diffT2 = Convert.ToSingle(S, culture) * (knot2.X - P.X) - (knot2.Y - P.Y);
                }
                if (diffT1 * diffT2 >= 0)
                    return true;
                else
                    return false;
            }
            catch (Exception err)
            {
                throw new Exception("CheckSameSideKnots:" + err.Message);
            }
        }


        /// <summary>
        /// 檢查
        /// P1
        /// P2 之間是否變化過大
        /// true : 符合長度使用
        /// false : 不符合 需要移除
        /// </summary>
        private bool CheckVibration(float thres, int CPs_Idx, PointF P1, int idx1, float idx_t1, PointF P2, int idx2, float idx_t2)
        {
            // Samples contour CPs_Idx between the two positions and measures each sample's
            // distance to the line through P1 and P2. Returns true only when both arcs between the
            // positions reach at least thres.
            try
            {
                PointF[] zone = CPs[CPs_Idx].ToArray();
                PointF[] cur_bc = new PointF[4];
                PointF newP;

                double MinDis, dis;
                bool lastBC = false;
                bool find = false;
                MinDis = -1;

                // Positions are compared as segment index plus t, so the earlier one becomes the
                // start of the first walk.
                float sa_1 = GetDrawPosition(idx1, idx_t1);
                float sa_2 = GetDrawPosition(idx2, idx_t2);

                float gap = 0.1f;
                int s_idx, e_idx;
                float s_t, e_t;
                if (sa_1 < sa_2)
                {
                    s_idx = idx1;
                    e_idx = idx2;
                    s_t = idx_t1;
                    e_t = idx_t2;
                }
                else
                {
                    s_idx = idx2;
                    e_idx = idx1;
                    s_t = idx_t2;
                    e_t = idx_t1;
                }


                // A start at t 1 moves to t 0 of the next segment, which is the same point.
                if (s_t == 1)
                {
                    s_idx += 3;
                    s_t = 0;
                 
                }



                int cur_idx = s_idx;
                float cur_rel_t = s_t;
              
                lastBC = false;
                // First walk: forward from the start to the end position, sampling every 0.1 of t
                // and beginning 0.1 after s_t. Example: start 3 at t 0.5 and end 6 at t 0.2 sample
                // t 0.6 to 1.0 on segment 3, then 0 to 0.2 on segment 6.
                while (true)
                {
                    // Reaching the last control point wraps to segment 0, so a walk can pass the
                    // contour's closing point.
                    if (!(cur_idx < zone.Length - 1))
                        cur_idx = 0;

                    if (cur_idx == e_idx)
                        lastBC = true;

                    // The pre-increments leave cur_idx at the next segment's start for the
                    // following pass.
                    cur_bc[0] = zone[cur_idx];
                    cur_bc[1] = zone[++cur_idx];
                    cur_bc[2] = zone[++cur_idx];
                    cur_bc[3] = zone[++cur_idx];
                    cur_rel_t += gap;
                    cur_rel_t = float.Parse(cur_rel_t.ToString(culture), culture);
                    while ((!lastBC && cur_rel_t <= 1) || (lastBC && cur_rel_t <= e_t))
                    {
                        newP = clsFunction.PointOfFraction(cur_rel_t, cur_bc);
                        dis = clsFunction.GetPointToLineDistance(newP, P1, P2);
                        if (MinDis == -1 || dis < MinDis)
                            MinDis = dis;

                        if (dis >= thres)
                        { find = true; break; }
                        cur_rel_t += gap;
                        cur_rel_t = float.Parse(cur_rel_t.ToString(culture), culture);
                    }
                    // Setting -0.1 makes the next segment's first sample t 0 once the step is
                    // added.
                    cur_rel_t = -0.1f;
                    if (find)
                        break;

                    
                    if (lastBC)
                        break;
                }
                // When both positions are on one segment, firstBC keeps the second walk from
                // stopping on its first segment, so it goes all the way around.
                bool firstBC = true;
                if (s_idx != e_idx)
                    firstBC = false;

                if (find)
                {
                    find = false;
                    lastBC = false;
                    // Second walk: from the end position forward around to the start position,
                    // which is the other arc, using the same sampling and threshold; its result is
                    // returned.
                    cur_idx = e_idx;
                    cur_rel_t = e_t;
                    MinDis = -1;


                    while (true)
                    {
                        if (!(cur_idx < zone.Length - 1))
                            cur_idx = 0;

                        if (!firstBC)
                        {
                            if (cur_idx == s_idx)
                                lastBC = true;
                        }
                        firstBC = false;

                        cur_bc[0] = zone[cur_idx];
                        cur_bc[1] = zone[++cur_idx];
                        cur_bc[2] = zone[++cur_idx];
                        cur_bc[3] = zone[++cur_idx];
                        cur_rel_t += gap;
                        cur_rel_t = float.Parse(cur_rel_t.ToString(culture), culture);
                        while ((!lastBC && cur_rel_t <= 1) || (lastBC && cur_rel_t <= s_t))
                        {
                            newP = clsFunction.PointOfFraction(cur_rel_t, cur_bc);
                            dis = clsFunction.GetPointToLineDistance(newP, P1, P2);
                            if (MinDis == -1 || dis < MinDis)
                                MinDis = dis;

                            if (dis >= thres)
                            { find = true; break; }
                            cur_rel_t += gap;
                            cur_rel_t = float.Parse(cur_rel_t.ToString(culture), culture);
                        }
                        cur_rel_t = -0.1f;
                        if (find)
                            break;                     
                        if (lastBC)
                            break;
                    }

                    return find;
                }
                // No sample on the first arc reached thres, so false is returned without the
                // second walk.
                return find;
            }
            catch (Exception err)
            {
                throw new Exception("CheckVibration:" + err.Message);
            }
        }

        /// <summary>
        /// Turns a segment start index and t into one comparable number. The result is index plus
        /// t, index plus 3 for t 1 (the next segment's start), or index plus |t| for negative t; a
        /// NaN t adds nothing. Example: 6 with t 0.25 gives 6.25, and 3 with t 1 gives 6.
        /// </summary>
        private float GetDrawPosition(int drawIdx, float drawT)
        {
            float rsa = drawIdx;
            if (drawT == 1.0f)
                rsa += (3f);
            else if (drawT >= 0f)
                rsa += (drawT);
            else if (drawT < 0f)
                rsa += (-1.0f * drawT);
            return rsa;
        }

        #endregion
    }
}
