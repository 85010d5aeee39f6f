using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;

namespace PicStitch
{
    public partial class FillStitch : BlockStitch
    {
        /// <summary>
        /// Returns true only after a block has been written into BS. It returns false for each
        /// rejected layout, and throws a wrapped exception when a corner cannot be found in the
        /// edge lists. cidx and to_cidx are knot indices on the TAN lines at
        /// TAN_points[cpsidx][pidx] and TAN_points[to_cpsidx][to_pidx].
        /// </summary>
        private bool funCB_GenSquareBlock(int CPsIdx, int cpsidx, int pidx, int cidx, int to_cpsidx, int to_pidx, int to_cidx, double S,
            double normal_S, List<childblock> BSections, ref childblock BS, List<List<TAN_point>> TAN_points, List<relpeakline> Edge_Cut_points)
        {
            try
            {
                //根區塊斷點index
                int stepidx, normal_stepidx;
                //該區塊步進方法是否已翻轉過
                bool flip = false;

                //方案有調整，要評估該斜率是否能和兩條邏輯上平行的曲線組成區塊
                double cur_S = 1;
                // Set by CheckVibration with tolerance 0.3; when true, a next knot may already
                // have been passed twice before it is refused, instead of once.
                bool vail_Vibration = false;
                // Both lines come from the TAN_points parameter, which hides the class member of
                // the same name inside this method.
                TAN_line cp1_tan_line = TAN_points[cpsidx][pidx].TAN_line;
                TAN_line cp2_tan_line = TAN_points[to_cpsidx][to_pidx].TAN_line;
                int cp1_step, cp2_step;
                // Start values only; funCB_GetStepDirect overwrites both through ref, and if it
                // fails the whole method returns false.
                cp1_step = cp2_step = 1;
                int cidx_end, to_cidx_end;
                // Each pass either breaks with an accepted block, returns, or sets flip and
                // retries with cur_S negated; flip is shared by all three checks, so a second
                // trigger after one flip ends in false.
                while (true)
                {
                    //取得斷點步進方向
                    if (!funCB_GetStepDirect(cp1_tan_line, cp2_tan_line, cidx, to_cidx, normal_S, cur_S, 
                        ref cp1_step, ref cp2_step)) return false;

                    //確認右邊區塊斷點是否合理
                    stepidx = cidx;
                    normal_stepidx = stepidx + cp1_step;
                    if(cp1_tan_line.IsTANPoint[stepidx] && cp1_tan_line.IsTANPoint[normal_stepidx] && 
                        cp1_tan_line.CPs_Idx[stepidx] == cp1_tan_line.CPs_Idx[normal_stepidx])
                    {
                        vail_Vibration = CheckVibration(0.3f, cp1_tan_line.CPs_Idx[stepidx], cp1_tan_line.cut_knots[stepidx],
                            cp1_tan_line.CP_Idx[stepidx], cp1_tan_line.CP_t[stepidx], cp1_tan_line.cut_knots[normal_stepidx],
                            cp1_tan_line.CP_Idx[normal_stepidx], cp1_tan_line.CP_t[normal_stepidx]);
                        // A next knot with PassCount 2 is refused unless vibration was found, in
                        // which case the limit rises to 3.
                        if((!vail_Vibration && cp1_tan_line.PassCount[normal_stepidx] >= 2) || 
                            (vail_Vibration && cp1_tan_line.PassCount[normal_stepidx] >= 3))
                        {
                            if(!flip)
                            {
                                flip = true;
                                // Negating cur_S makes funCB_GetStepDirect pick the other stepping
                                // for both lines on the next pass.
                                cur_S *= -1;
                                continue;
                            }
                            else
                            {
                                return false; //翻轉檢查仍失敗
                            }
                        }
                    }
                        
                    //確認左邊區塊斷點是否合理
                    stepidx = to_cidx;
                    normal_stepidx = stepidx + cp2_step;
                    if (cp2_tan_line.IsTANPoint[stepidx] && cp2_tan_line.IsTANPoint[normal_stepidx] &&
                        cp2_tan_line.CPs_Idx[stepidx] == cp2_tan_line.CPs_Idx[normal_stepidx])
                    {
                        vail_Vibration = CheckVibration(0.3f, cp2_tan_line.CPs_Idx[stepidx], cp2_tan_line.cut_knots[stepidx],
                            cp2_tan_line.CP_Idx[stepidx], cp2_tan_line.CP_t[stepidx], cp2_tan_line.cut_knots[normal_stepidx],
                            cp2_tan_line.CP_Idx[normal_stepidx], cp2_tan_line.CP_t[normal_stepidx]);
                        if ((!vail_Vibration && cp2_tan_line.PassCount[normal_stepidx] >= 2) ||
                            (vail_Vibration && cp2_tan_line.PassCount[normal_stepidx] >= 3))
                        {
                            if(!flip)
                            {
                                flip = true;
                                cur_S *= -1;
                                continue;
                            }
                            else
                            {
                                return false; //翻轉檢查仍失敗
                            }
                        }
                    }
                        
                    //取得斷點步進後對應的點
                    cidx_end = to_cidx_end = -1;
                    // Fills cidx_end and to_cidx_end, the knots reached after stepping from cidx
                    // and to_cidx; both are reset to -1 first, so a stale value cannot carry into
                    // this pass.
                    if (!funCB_GetLineEndPointIdx(CPsIdx, S, cp1_tan_line, cp2_tan_line, cidx, to_cidx, cp1_step,
                        cp2_step, ref cidx_end, ref to_cidx_end)) return false;

                    //取得該區塊排序的邊緣點對應index
                    int cp1_start_node, cp1_end_node;
                    int cp2_start_sortidx, cp2_end_sortidx;
                    cp1_start_node = cp1_end_node = -1;
                    cp2_start_sortidx = cp2_end_sortidx = -1;
                    //routine cp1
                    for (int i = 0, Cnt = Edge_Cut_points[CPsIdx].CPs_Idx.Count; i < Cnt; i++)
                    {
                        //尋找cpline1 start node對應的邊緣點索
                        funCB_FindSortedEdgeNodeIdx(CPsIdx, cpsidx, pidx, cidx, ref cp1_start_node);
                        funCB_FindSortedEdgeNodeIdx(CPsIdx, to_cpsidx, to_pidx, to_cidx, ref cp1_end_node);
                    }
                    int cp1_lastpoint = cp1_tan_line.CPs_Idx[cidx_end];
                    for (int i = 0, Cnt = Edge_Cut_points[cp1_lastpoint].CPs_Idx.Count; i < Cnt; i++)
                    {
                        //尋找cpline1 end node對應的邊緣點索引
                        funCB_FindSortedEdgeNodeIdx(cp1_lastpoint, cpsidx, pidx, cidx_end, ref cp2_start_sortidx);
                        funCB_FindSortedEdgeNodeIdx(cp1_lastpoint, to_cpsidx, to_pidx, to_cidx_end, ref cp2_end_sortidx);
                    }
                  
                    //判斷點與點的關聯是否正確
                    if (!(cp1_start_node != -1 && cp1_end_node != -1 && cp2_start_sortidx != -1 && cp2_end_sortidx != -1))
                    {
                        // The catch at the bottom rewraps this with the method name, so callers
                        // see a nested prefix.
                        throw new Exception("funCB_GenSquareBlock發生邏輯例外，無法確認分割區塊合理性!");
                    }
                        
                    //確認兩條線的兩個點是否合理
                    if(Math.Abs(cp1_start_node - cp1_end_node) > 1)
                    {
                        //如果不是剛好落在陣列頭尾的話就不合理，應該是方向取錯了
                        if(!((cp1_start_node == 0 && cp1_end_node == (Edge_Cut_points[CPsIdx].CPs_Idx.Count - 1))
                            || (cp1_end_node == 0 && cp1_start_node == (Edge_Cut_points[CPsIdx].CPs_Idx.Count - 1))))
                        {
                            // Start corners must be neighbours in the sorted list, or its first
                            // and last entries. Example: with 10 entries, 0 and 9 count as
                            // neighbours across the wrap, while 3 and 5 reach this return.
                            return false;
                        }
                    }
                    // Same neighbour rule for the two end corners, measured against the list of
                    // cp1_lastpoint.
                    if(Math.Abs(cp2_start_sortidx - cp2_end_sortidx) > 1)
                    {
                        //如果不是剛好落在陣列頭尾的話就不合理，應該是方向取錯了
                        if(!((cp2_start_sortidx == 0 && cp2_end_sortidx == (Edge_Cut_points[cp1_lastpoint].CPs_Idx.Count - 1)) 
                            || (cp2_end_sortidx == 0 && cp2_start_sortidx == (Edge_Cut_points[cp1_lastpoint].CPs_Idx.Count - 1))))
                        {
                            return false;
                        }
                    }  
                    // A false result means the four cut knots are not yet a block in BSections, so
                    // the candidate is kept and the loop ends.
                    if (!funCB_CheckBlockSetExist(BSections, cp1_tan_line.cut_knots[cidx], cp1_tan_line.cut_knots[cidx_end],
                        cp2_tan_line.cut_knots[to_cidx], cp2_tan_line.cut_knots[to_cidx_end]))
                    {
                        break;
                    }
                    else
                    {
                        // The block already exists; if the one flip has been used up there is
                        // nothing left to try.
                        if(flip)
                        {
                            //翻轉檢查之實區塊集仍失敗
                            return false;
                        }
                        else
                        {
                            //翻轉區塊檢查
                            flip = true;
                            // No continue is needed: the loop end leads straight back to
                            // funCB_GetStepDirect with the negated sign.
                            cur_S *= -1;
                        }
                    }
                }

                // A second existence check, without the section list, against block data the class
                // holds; a match still rejects the candidate after the loop.
                if (funCB_CheckBlockSetExist(cp1_tan_line.cut_knots[cidx], cp1_tan_line.cut_knots[cidx_end], 
                    cp2_tan_line.cut_knots[to_cidx], cp2_tan_line.cut_knots[to_cidx_end]))
                    return false;
                
                //可割區塊經檢查通過，為區塊集歸入新區塊
                List<NodeInBC> cp_knot = new List<NodeInBC>();
                // Corner order matters: funCB_AddBlock pairs entries 0 and 2 (the starts) and 1
                // and 3 (the ends) when it sets step directions.
                cp_knot.Add(new NodeInBC(cp1_tan_line.CPs_Idx[cidx], cp1_tan_line.CP_Idx[cidx], cp1_tan_line.CP_t[cidx], 
                    cp1_tan_line.cut_knots[cidx], cp1_tan_line.IsTANPoint[cidx]));
                cp_knot.Add(new NodeInBC(cp1_tan_line.CPs_Idx[cidx_end], cp1_tan_line.CP_Idx[cidx_end], cp1_tan_line.CP_t[cidx_end], 
                    cp1_tan_line.cut_knots[cidx_end], cp1_tan_line.IsTANPoint[cidx_end]));
                cp_knot.Add(new NodeInBC(cp2_tan_line.CPs_Idx[to_cidx], cp2_tan_line.CP_Idx[to_cidx], cp2_tan_line.CP_t[to_cidx], 
                    cp2_tan_line.cut_knots[to_cidx], cp2_tan_line.IsTANPoint[to_cidx]));
                cp_knot.Add(new NodeInBC(cp2_tan_line.CPs_Idx[to_cidx_end], cp2_tan_line.CP_Idx[to_cidx_end], cp2_tan_line.CP_t[to_cidx_end], 
                    cp2_tan_line.cut_knots[to_cidx_end], cp2_tan_line.IsTANPoint[to_cidx_end]));
                
                // PassCount is changed only once funCB_AddBlock succeeds, so a rejected block
                // leaves the lines untouched.
                if (funCB_AddBlock(cp_knot, S, pidx, to_pidx, ref BS))
                {
                    //該TAN線已構成可區塊，將切點段經點數設為無效
                    for(int i = cidx; i >= 0 && i <= cp1_tan_line.cut_knots.Count - 1; i += cp1_step)
                    {
                        // Only the two ends and the TAN points between them are counted; plain
                        // knots on the way keep their count.
                        if(i == cidx || i == cidx_end || cp1_tan_line.IsTANPoint[i]) cp1_tan_line.PassCount[i]++;
                        // Stops at the end knot; if stepping never meets it, the bounds in the for
                        // condition end the walk at either end of the list.
                        if (i == cidx_end) break;
                    }
                    for (int i = to_cidx; i >= 0 && i <= cp2_tan_line.cut_knots.Count - 1; i += cp2_step)
                    {
                        if (i == to_cidx || i == to_cidx_end || cp2_tan_line.IsTANPoint[i]) cp2_tan_line.PassCount[i]++;
                        if (i == to_cidx_end) break;
                    }
                    // The raised counts are what the PassCount checks above compare with 2 or 3 on
                    // later calls, so knots used here become harder to reuse.
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                // Only the message is carried into the new exception, prefixed with the method
                // name.
                throw new Exception("funCB_GenSquareBlock:" + ex.Message);
            }
        }
        /// <summary>
        /// Turns four corner knots into a childblock with Block_Shape 1 and two step signs in
        /// Block_Rel, one per curve side. It returns false when either sign stays 0 or anything
        /// throws.
        /// </summary>
        private bool funCB_AddBlock(List<NodeInBC> knot, double S, int pidx, int to_pidx, ref childblock BS)
        {
            //宣告區塊結構
            BS = new childblock(1);
            // BS was replaced before the try, so even a false return leaves the caller holding a
            // fresh childblock(1) rather than its earlier value.
            try
            {
                block_TANLines CPs;
                CPs.knots = new List<PointF>();
                CPs.CPs_Idx = new List<int>();
                CPs.CP_Idx = new List<int>();
                CPs.CP_t = new List<float>();
                //整理出TAN_Lines結構
                for (int i = 0; i < 4; i++)
                {
                    // knot needs at least four entries; fewer makes this indexing throw, and the
                    // catch turns that into false.
                    CPs.knots.Add(new PointF(knot[i].P.X, knot[i].P.Y));
                    CPs.CPs_Idx.Add(knot[i].CPs_Idx);
                    CPs.CP_Idx.Add(knot[i].CP_Idx);
                    // The curve parameter is stored as an absolute value, so a sign carried in
                    // CP_t does not reach the block.
                    CPs.CP_t.Add(Math.Abs(knot[i].CP_t));
                }
                //該區塊最終狀態
                List<int> finalRel = new List<int>();
                int final;
                final = 0;
                //如果該斜率區塊是由內外圍構成，則內外圍步進方向為同向
                if(CPs.CPs_Idx[0] == CPs.CPs_Idx[1])
                {
                    final = funGetDrawIdxTrend(knot[0].POS, knot[1].POS, knot[2].POS, knot[3].POS);
                    finalRel.Add(final);
                    finalRel.Add(-1 * final);
                }
                else
                {
                    //區別為設定為0，判斷後>0表示塊設定為正向步進，<0表示為負項步進
                    final = funCB_HalfCirclePosRel(CPs.CPs_Idx[0], pidx, CPs.CP_Idx[0], CPs.CP_t[0], to_pidx, CPs.CP_Idx[2],
                        CPs.CP_t[2], TAN_points, Edge_Cut_points);
                    // funCB_HalfCirclePosRel passes TAN_points and Edge_Cut_points, the class
                    // members, since this method has no such parameters. A 0 from it means
                    // undecided, and the geometric test along curve CPs_Idx[0] between the two
                    // start corners is tried next.
                    if (final == 0) final = funGetDrawIdxTrend_new(CPs.CPs_Idx[0], 0, knot[0].POS, knot[2].POS, S, CPs.knots);
                    int stepCP1 = final;

                    // Same pair of tests for the second side, using the end corners 1 and 3 on
                    // curve CPs_Idx[1].
                    final = funCB_HalfCirclePosRel(CPs.CPs_Idx[1], pidx, CPs.CP_Idx[1], CPs.CP_t[1], to_pidx, CPs.CP_Idx[3],
                        CPs.CP_t[3], TAN_points, Edge_Cut_points);
                    if (final == 0) final = funGetDrawIdxTrend_new(CPs.CPs_Idx[1], 1, knot[1].POS, knot[3].POS, S, CPs.knots);
                    int stepCP2 = final;

                    if(stepCP1 == 0 && stepCP2 == 0)
                    {
                        // With both sides undecided, the ref overload works out both signs from
                        // crossings of the line of slope S.
                        funGetDrawIdxTrend_byTAN(CPs, S, ref stepCP1, ref stepCP2); //以兩切線方向決定臨近線段步進
                    }
                    else
                    {
                        if(stepCP1 == 0)
                        {
                            // A known side is passed as other_rel, which sets the walk direction
                            // used to decide the unknown one.
                            stepCP1 = funGetDrawIdxTrend_byTAN(CPs, 0, S, stepCP2); //以兩切線方向決定臨近線段步進
                        }
                        else if(stepCP2 == 0)
                        {
                            stepCP2 = funGetDrawIdxTrend_byTAN(CPs, 1, S, stepCP1); //以兩切線方向決定臨近線段步進
                        }
                    }      
                    // A block is stored only when both sides have a non-zero step sign.
                    if(stepCP1 == 0 || stepCP2 == 0) return false;
                    finalRel.Add(stepCP1);
                    finalRel.Add(stepCP2);
                }
                BS.Block_TANLines = CPs;
                BS.Block_Rel = finalRel;
                BS.Block_Shape = 1;
                return true;
            }
            catch
            {
                // Exceptions from the trend helpers, including their logic exceptions, end here as
                // a plain false.
                return false;
            }
        }
        /// <summary>
        /// Linear scan of one edge list for the entry whose curve, point and cut indices all match;
        /// the first match wins. idx is -1 on a miss.
        /// </summary>
        private bool funCB_FindSortedEdgeNodeIdx(int CPsIdx, int cpsidx, int pidx, int cidx, ref int idx)
        {
            try
            {
                idx = -1;
                // Any negative index fails at once with idx -1, before the list is touched.
                if (!(CPsIdx >= 0 && cpsidx >= 0 && pidx >= 0) || cidx < 0) return false;
                int cnt = Edge_Cut_points[CPsIdx].CPs_Idx.Count;
                for (int i = 0; i < cnt; i++)
                {
                    if (Edge_Cut_points[CPsIdx].CPs_Idx[i] == cpsidx && Edge_Cut_points[CPsIdx].p_Idx[i] == pidx && Edge_Cut_points[CPsIdx].c_Idx[i] == cidx)
                    {
                        idx = i;
                        return true;
                    }
                }
                return false;
            }
            catch
            {
                // An out-of-range CPsIdx also lands here, returning false with idx still -1.
                return false;
            }

        }
        /// <summary>
        /// Same match as the overload above, but over every edge list in order; it returns the
        /// first list and position where the triple appears.
        /// </summary>
        private bool funCB_FindSortedEdgeNodeIdx(int cpsidx, int pidx, int cidx, ref int CPsIdx, ref int idx)
        {
            int cnt;
            try
            {
                CPsIdx = -1;
                idx = -1;
                if (!(cpsidx >= 0 && pidx >= 0) || cidx < 0) return false;
                for (int j = 0; j < Edge_Cut_points.Count; j++)
                {
                    cnt = Edge_Cut_points[j].CPs_Idx.Count;
                    for (int i = 0; i < cnt; i++)
                    {
                        if (Edge_Cut_points[j].CPs_Idx[i] == cpsidx && Edge_Cut_points[j].p_Idx[i] == pidx && Edge_Cut_points[j].c_Idx[i] == cidx)
                        {
                            CPsIdx = j;
                            idx = i;
                            return true;
                        }
                    }
                }
                return false;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Orders four positions and returns 1 when, going upward and wrapping from the largest to
        /// the smallest, label 0 is followed by label 2, or -1 when it is followed by label 1.
        /// Example (5,9,6,1) sorts to 1,5,6,9 with labels 3,0,2,1, so label 0 is followed by 2 and
        /// the result is 1.
        /// </summary>
        private int funGetDrawIdxTrend(float pos1, float pos2, float pos3, float pos4)
        {
            int i, j, t;
            float[] pos = new float[4];
            int[] rel = new int[4];

            pos[0] = pos1;
            pos[1] = pos2;
            pos[2] = pos3;
            pos[3] = pos4;

            //初始化個顫係數(0:外左, 1:內左, 2:內右, 3:外右)
            for (i = 0; i < 4; i++) rel[i] = i;
            // Exchange sort that moves each label with its position; the strict > keeps equal
            // positions in input order.
            for (i = 0; i < 4; i++)
            {
                for (j = i + 1; j < 4; j++)
                {
                    if(pos[i] > pos[j])
                    {
                        float k = pos[i];
                        pos[i] = pos[j];
                        pos[j] = k;
                        t = rel[i];
                        rel[i] = rel[j];
                        rel[j] = t;
                    }
                }
            }
            //步進方向設定
            for(i = 0; i < 4; i++)
            {
                if(rel[i] == 0)
                {
                    // Treats the sorted positions as a ring, so when label 0 is largest its
                    // neighbour is the smallest entry.
                    if (i + 1 < 4) t = i + 1;
                    else t = 0;
                    if (rel[t] == 2) return 1;
                    else if (rel[t] == 1) return -1;
                }
            }
            // Reached when label 0 is followed by label 3; no direction fits, so the caller's
            // catch sees this as a failure.
            throw new Exception("funGetDrawIdxTrend發生邏輯例外!");
        }
        /// <summary>
        /// Decides the step sign for one block side by sampling two points on curve CPs_Idx between
        /// pos1 and pos2. It tests on which side of lines of slope S through them the opposite
        /// corners lie, and returns 1, -1, or 0 when undecided.
        /// </summary>
        private int funGetDrawIdxTrend_new(int CPs_Idx, int targetidx, float pos1, float pos2, double S, List<PointF> knot)
        {
            try
            {
                // Control points of the curve; each sample is built from four consecutive entries
                // starting at the integer part of a position.
                PointF[] pf = CPs[CPs_Idx].ToArray();
                PointF[] CP = new PointF[4];
                int Ptotal = pf.Length;
                string strRightRotate;
                string[] strRightrotates;
                int rel1, rel2;
                rel1 = rel2 = 0;
                float right_decFraction;
                int right_intValue;
                double b, newS;
                PointF newP1, newP2; 
                double Dval;
                int result1, result2;

                float Initial_P1 = pos1;
                float Initial_P2 = pos2;
                if (S == 0d) Dval = double.PositiveInfinity;
                else if (double.IsInfinity(S)) Dval = 0d;
                else Dval = -1 / S;
                result1 = result2 = 0; newP1 = new PointF(); newP2 = new PointF();

                //以外圍線與內圍線分別查詢區塊在該切線方向上是否為最高位
                if (targetidx == 0)
                {
                    // targetidx 0 looks at corners 1 and 3, targetidx 1 at corners 0 and 2, so
                    // each side is judged by the other line's corners.
                    rel1 = 1;
                    rel2 = 3;
                }
                else if (targetidx == 1)
                {
                    rel1 = 0;
                    rel2 = 2;
                }
                else throw new Exception("建立區塊過程中，分割線步進方向無法確認!");

                b = 0d; 
                float t1 = 0f, t2 = 0f;
                // Fills t1 and t2, the two sample positions between pos1 and pos2; failure is
                // fatal and rethrown with this method's prefix.
                if (!clsFunction.funBetweenTwoDrawPoint(Ptotal, pos1, pos2, ref b, ref t1, ref t2))
                    throw new Exception("funGetDrawIdxTrend_new:無法取得兩資料點間中間點資訊!");
                // The position is split into whole and fractional parts through its five-decimal
                // text. Example: 6.25 becomes "6.25000", so pf[6] to pf[9] with fraction 0.25.
                strRightRotate = t1.ToString("0.00000", culture);
                strRightrotates = strRightRotate.Split(new char[] { '.' });
                right_intValue = Convert.ToInt32(strRightrotates[0], culture);

                // Reads right_intValue through right_intValue+3, so the integer part must leave
                // three more control points in pf.
                CP[0] = pf[right_intValue];
                CP[1] = pf[++right_intValue];
                CP[2] = pf[++right_intValue];
                CP[3] = pf[++right_intValue];
                
                if (strRightrotates.Length == 1)
                {
                    right_decFraction = 0;
                    // A whole position uses the segment's first control point directly.
                    newP2 = CP[0];
                }
                else
                {
                    strRightRotate = "0." + strRightrotates[1];
                    right_decFraction = Convert.ToSingle(strRightRotate, culture);
                    newP2 = clsFunction.PointOfFraction(right_decFraction, CP);
                }

                // The second sample, from t2, is stored as newP1 and the first, from t1, as newP2.
                strRightRotate = t2.ToString("0.00000", culture);
                strRightrotates = strRightRotate.Split(new char[] { '.' });
                right_intValue = Convert.ToInt32(strRightrotates[0], culture);
                CP[0] = pf[right_intValue];
                CP[1] = pf[++right_intValue];
                CP[2] = pf[++right_intValue];
                CP[3] = pf[++right_intValue];
                if (strRightrotates.Length == 1)
                {
                    right_decFraction = 0;
                    newP1 = CP[0];
                }
                else
                {
                    strRightRotate = "0." + strRightrotates[1];
                    right_decFraction = Convert.ToSingle(strRightRotate, culture);
                    newP1 = clsFunction.PointOfFraction(right_decFraction, CP);
                }

                //測試區塊最高點(3)相對直線所切出區塊的關係
                bool ck1, ck2;
                ck1 = ck2 = true;
                double val1, val2;
                // Absolute slopes from corner rel1 to each sample; a zero X difference gives an
                // infinite slope instead of an exception.
                val1 = Math.Abs((newP1.Y - knot[rel1].Y) / (newP1.X - knot[rel1].X));
                val2 = Math.Abs((newP2.Y - knot[rel1].Y) / (newP2.X - knot[rel1].X));
                // When both samples give the same slope to one decimal, the test cannot tell them
                // apart and returns 0.
                if(val1.ToString("0.0", culture) == val2.ToString("0.0", culture))
                {
                    return 0;
                }
                // A sample whose slope already matches S to two decimals is left out of the side
                // test.
                if (val1.ToString("0.00", culture) == S.ToString("0.00", culture)) ck1 = false;
                if (val2.ToString("0.00", culture) == S.ToString("0.00", culture)) ck2 = false;

                //兩個切線方向中都找到目標區塊，則放棄
                if (!ck1 && !ck2) return 0;

                //判斷最高點(3)是否在新直線上方
                if(ck1)
                {
                    if (S == 0d)
                    {
                        b = newP1.Y - knot[rel1].Y;
                        newS = newP1.Y - knot[rel2].Y;
                    }
                    else if (double.IsInfinity(S))
                    {
                        b = newP1.X - knot[rel1].X;
                        newS = newP1.X - knot[rel2].X;
                    }
                    else
                    {
                        // Signed offsets of corners rel1 and rel2 from the line of slope S through
                        // newP1. Example: S 1, newP1 (0,0), corners (2,1) and (1,3) give -1 and 2.
                        b = (S * (newP1.X - knot[rel1].X)) - (newP1.Y - knot[rel1].Y);
                        newS = (S * (newP1.X - knot[rel2].X)) - (newP1.Y - knot[rel2].Y);
                    }
                    // In the example the product is -2, so the corners lie on opposite sides and
                    // result1 is -1; a product of exactly 0 abandons the test.
                    if (b * newS < 0) result1 = -1; //表示兩邊最高點位在線段兩側(最高點為離段點最遠侧的那個點)
                    else if (b * newS > 0) result1 = 1;//表示兩邊最高點位在線段同側
                    else return 0; //其中一個落在線段上，但與線條兩端區線任何一端高低無關，放棄區塊
                }
                if(ck2)
                {
                    //測試區塊最高點(3)相對直線所切出區塊的關係
                    if (S == 0d)
                    {
                        b = newP2.Y - knot[rel1].Y;
                        newS = newP2.Y - knot[rel2].Y;
                    }
                    else if (double.IsInfinity(S))
                    {
                        b = newP2.X - knot[rel1].X;
                        newS = newP2.X - knot[rel2].X;
                    }
                    else
                    {
                        b = (S * (newP2.X - knot[rel1].X)) - (newP2.Y - knot[rel1].Y);
                        newS = (S * (newP2.X - knot[rel2].X)) - (newP2.Y - knot[rel2].Y);
                    }
                    // Same side rule for the second sample, newP2.
                    if (b * newS < 0) result2 = -1; //表示兩邊最高點位在線段兩側(最高點為離段點最遠侧的那個點)
                    else if (b * newS > 0) result2 = 1;//表示兩邊最高點位在線段同側
                    else return 0; //其中一個落在線段上，但與線條兩端區線任何一端高低無關，放棄區塊
                }

                int finalResult = 0;

                //查詢TAN線趨勢偏對照
                if (ck1 && ck2)
                {
                    //如果兩個條件作用點之間的差別顛倒過來與線段方向的旋轉走勢相同
                    //1:Newpoint1步進偏優 -1:Newpoint2步進偏優
                    if ((result1 < 0 && result2 > 0) || (result1 > 0 && result2 < 0))
                    {
                        // A -1 from newP1 with a 1 from newP2 gives finalResult 1, which is
                        // returned as -1; the reverse pair returns 1.
                        if (result1 < 0) finalResult = 1;
                        else finalResult = 2;
                    }
                    else
                    {
                        // Both samples agreeing, on the same or on opposite sides, gives no
                        // direction.
                        return 0;
                    }
                    if (finalResult == 1) return -1;
                    else if (finalResult == 2) return 1;
                    else return 0;
                }
                else //其中一個驗證沒通過，就以另外一個方向為主
                {
                    // With only one sample usable, its side result is the answer.
                    if (ck1) return result1;
                    else if (ck2) return result2;
                    return 0;
                }
            }
            catch(Exception ex)
            {
                // Any failure inside, including bad control-point indexing, is rewrapped with this
                // prefix.
                throw new Exception("funGenDrawIdxTrend:" + ex.Message);
            }
        }
        /// <summary>
        /// Finds the step sign of one block side when the other side's sign other_rel is known. It
        /// crosses a line of slope S from a sample on the side's own curve with that curve and with
        /// the other curve, then compares sides across the normal line.
        /// </summary>
        private int funGetDrawIdxTrend_byTAN(block_TANLines BS, int idx, double S, int other_rel)
        {
            try
            {
                int tideIdx, dryIdx, tan_posIdx, normal_posIdx;
                // idx 0 judges corner 0's curve from corners 0 and 2 and walks the other curve
                // from corner 1 to corner 3; idx 1 swaps the roles.
                if(idx == 0)
                {
                    tideIdx = 0;
                    dryIdx = 2;

                    tan_posIdx = 1;
                    normal_posIdx = 3;
                }
                else
                {
                    tideIdx = 1;
                    dryIdx = 3;

                    tan_posIdx = 0;
                    normal_posIdx = 2;
                }
                //取出對應的兩條線的基礎index
                float pos_tide, pos_dry, pos_tan, pos_normal;
                // Turns each corner's segment index and parameter into one draw position on its
                // curve.
                pos_tide = GetDrawPosition(BS.CP_Idx[tideIdx], BS.CP_t[tideIdx]);
                pos_dry = GetDrawPosition(BS.CP_Idx[dryIdx], BS.CP_t[dryIdx]);
                pos_tan = GetDrawPosition(BS.CP_Idx[tan_posIdx], BS.CP_t[tan_posIdx]);
                pos_normal = GetDrawPosition(BS.CP_Idx[normal_posIdx], BS.CP_t[normal_posIdx]);
                int CP_Total = CPs[BS.CPs_Idx[tideIdx]].Count;
                float dec1, dec2;
                double k = 0d;
                dec1 = dec2 = 0f;
                // The first output position lands in dec2 and the second in dec1; only dec2 is
                // used to place the sample.
                if (!clsFunction.funBetweenTwoDrawPoint(CP_Total, pos_tide, pos_dry, ref k, ref dec2, ref dec1))
                    throw new Exception("funGetDrawIdxTrend_new:無法取得兩資料點間中間點資訊!");

                //取出TAN線對應的偏線
                int CPs_Idx = BS.CPs_Idx[tideIdx];
                PointF[] pf = CPs[CPs_Idx].ToArray();
                PointF[] CP = new PointF[4];
                string strRightRotate;
                string[] strRightrotates;
                int right_intValue;
                PointF newP1 = new PointF();
                PointF tide_cross = new PointF();
                PointF tan_cross = new PointF();
                float right_decFraction;

                // Same whole-and-fraction split as in funGetDrawIdxTrend_new, giving newP1 on the
                // tide curve.
                strRightRotate = dec2.ToString("0.00000", culture);
                strRightrotates = strRightRotate.Split(new char[] { '.' });
                right_intValue = Convert.ToInt32(strRightrotates[0], culture);
                CP[0] = pf[right_intValue];
                CP[1] = pf[++right_intValue];
                CP[2] = pf[++right_intValue];
                CP[3] = pf[++right_intValue];
                if (strRightrotates.Length == 1)
                {
                    right_decFraction = 0;
                    newP1 = CP[0];
                }
                else
                {
                    strRightRotate = "0." + strRightrotates[1];
                    right_decFraction = Convert.ToSingle(strRightRotate, culture);
                    newP1 = clsFunction.PointOfFraction(right_decFraction, CP);
                }

                //在同一條線上找出中間點沿斜率方向的另一個交點
                PointF[] cross_point = new PointF[3];
                float[] t = new float[3];
                int res_cnt = 0;
                PointF inter_p;
                bool found = false;
                right_intValue = 0;
                // Walks the tide curve from its first control point in runs of four; each run
                // starts at the previous run's last point.
                do
                {
                    CP[0] = pf[right_intValue];
                    CP[1] = pf[++right_intValue];
                    CP[2] = pf[++right_intValue];
                    CP[3] = pf[++right_intValue];
                    if (clsFunction.CheckIntersection(CP, newP1, S, out inter_p))
                    {
                        // Up to three crossings of this run with the line of slope S through
                        // newP1, each with its parameter in t.
                        res_cnt = clsFunction.CubicEquationSolver(CP, S, newP1, out cross_point, out t);
                        if (res_cnt > 0)
                        {
                            for (int cnt = 0; cnt < res_cnt; cnt++)
                            {
                                if (cross_point[cnt] != newP1)
                                {
                                    //距離1個工作單位之上
                                    double Dist = Math.Sqrt((double)(((cross_point[cnt].X - newP1.X) * (cross_point[cnt].X - newP1.X)) +
                                        ((cross_point[cnt].Y - newP1.Y) * (cross_point[cnt].Y - newP1.Y))));
                                    // Crossings within one unit of newP1 count as newP1 itself and
                                    // are skipped.
                                    if (Dist > 1d)
                                    {
                                        // After building the run, right_intValue has moved three
                                        // past its start, so subtracting 3 gives the crossing's
                                        // curve position.
                                        float decRot = right_intValue - 3 + t[cnt];
                                        // Keeps only crossings outside the span from pos_tide to
                                        // pos_dry. When pos_tide is above pos_dry the span wraps,
                                        // so for example with 20 and 4 a position of 10 is kept.
                                        if (!(pos_tide < pos_dry && decRot > pos_tide && decRot < pos_dry)
                                            && !(pos_tide > pos_dry && (decRot > pos_tide || decRot < pos_dry)))
                                        {
                                            tide_cross = new PointF(cross_point[cnt].X, cross_point[cnt].Y);
                                            found = true;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    if (found) break;
                } while (right_intValue < pf.Length - 1);

                // Without a second crossing on its own curve the side cannot be judged.
                if (!found) return 0;

                //在TAN線上pos_tan至pos_normal之間找出交點
                int start_intValue, end_intValue;
                float start_decFraction, end_decFraction;
                bool first_seg = true;
                // The search now moves to the curve of the other line, between its two corners.
                CPs_Idx = BS.CPs_Idx[tan_posIdx];
                pf = CPs[CPs_Idx].ToArray();
                found = false;

                strRightRotate = pos_tan.ToString("0.00000", culture);
                strRightrotates = strRightRotate.Split(new char[] { '.' });
                start_intValue = Convert.ToInt32(strRightrotates[0], culture);
                if (strRightrotates.Length == 2)
                {
                    start_decFraction = Convert.ToSingle("0." + strRightrotates[1], culture);
                    // A backward walk builds each run from its last point downward, so it starts
                    // three past the run holding pos_tan.
                    if (other_rel == -1) start_intValue += 3;
                }
                else
                {
                    // A whole start position counts as the very start of a run going forward and
                    // its very end going backward.
                    if (other_rel == 1) start_decFraction = 0f;
                    else start_decFraction = 1f;
                }

                strRightRotate = pos_normal.ToString("0.00000", culture);
                strRightrotates = strRightRotate.Split(new char[] { '.' });
                end_intValue = Convert.ToInt32(strRightrotates[0], culture);
                if (strRightrotates.Length == 2)
                {
                    end_decFraction = Convert.ToSingle("0." + strRightrotates[1], culture);
                    // A forward walk leaves right_intValue three past each run's start, so the end
                    // run is matched at its start plus 3.
                    if (other_rel == 1) end_intValue += 3;
                }
                else
                {
                    if (other_rel == 1) end_decFraction = 1f;
                    else end_decFraction = 0f;
                }
                // An end at the curve's last point is taken as its first point (the two coincide),
                // so that the walk, which never lands on that index, can stop there.
                if (other_rel == 1 && end_intValue == pf.Length + 2) end_intValue = 3;
                else if (other_rel == -1 && end_intValue == pf.Length - 1) end_intValue = 0;

                right_intValue = start_intValue;
                do
                {
                    if (other_rel == 1)
                    {
                        // Past the last run the walk wraps to index 0, treating the curve as
                        // closed.
                        if (right_intValue >= pf.Length - 1) right_intValue = 0;
                        CP[0] = pf[right_intValue];
                        CP[1] = pf[++right_intValue];
                        CP[2] = pf[++right_intValue];
                        CP[3] = pf[++right_intValue];
                    }
                    else
                    {
                        // Going backward, reaching index 0 wraps to the last control point.
                        if (right_intValue <= 0) right_intValue = pf.Length - 1;
                        CP[3] = pf[right_intValue];
                        CP[2] = pf[--right_intValue];
                        CP[1] = pf[--right_intValue];
                        CP[0] = pf[--right_intValue];
                    }
                    if (clsFunction.CheckIntersection(CP, newP1, S, out inter_p))
                    {
                        res_cnt = clsFunction.CubicEquationSolver(CP, S, newP1, out cross_point, out t);
                        if (res_cnt > 0)
                        {
                            for (int cnt = 0; cnt < res_cnt; cnt++)
                            {
                                bool valid = false;
                                if (first_seg)
                                {
                                    // On the first run only crossings beyond the start fraction in
                                    // the walk direction count.
                                    if ((other_rel == -1 && Math.Abs(t[cnt]) <= start_decFraction) ||
                                        (other_rel == 1 && Math.Abs(t[cnt]) >= start_decFraction)) valid = true;
                                }
                                // On the end run only crossings before the end fraction count;
                                // this overrides the first-run result when both runs are the same.
                                if (right_intValue == end_intValue)
                                {
                                    if ((other_rel == -1 && Math.Abs(t[cnt]) >= end_decFraction) ||
                                        (other_rel == 1 && Math.Abs(t[cnt]) <= end_decFraction)) valid = true;
                                    else valid = false;
                                }
                                else if (!first_seg) valid = true;
                                if (valid)
                                {
                                    tan_cross = new PointF(cross_point[cnt].X, cross_point[cnt].Y);
                                    found = true;
                                    break;
                                }
                            }
                        }
                    }
                    // Every later run accepts any crossing, until the end run.
                    first_seg = false;
                    if (found) break;
                } while (right_intValue != end_intValue);

                double Dval;
                // Dval is the slope of the normal to the line of slope S; horizontal S gives an
                // infinite normal and vertical S gives 0.
                if (S == 0d) Dval = double.PositiveInfinity;
                else if (double.IsInfinity(S)) Dval = 0d;
                else Dval = -1d * (1d / S);
                if (!found) return 0;

                //判斷兩交點位於法線的哪一側
                double side1, side2;
                // A horizontal normal splits points by Y, a vertical one by X.
                if (Dval == 0d)
                {
                    side1 = tide_cross.Y - newP1.Y;
                    side2 = tan_cross.Y - newP1.Y;
                }
                else if (double.IsInfinity(Dval))
                {
                    side1 = tide_cross.X - newP1.X;
                    side2 = tan_cross.X - newP1.X;
                }
                else
                {
                    side1 = (Dval * (tide_cross.X - newP1.X)) - (tide_cross.Y - newP1.Y);
                    side2 = (Dval * (tan_cross.X - newP1.X)) - (tan_cross.Y - newP1.Y);
                }
                // Example: S 0, newP1 (5,0), tide crossing (1,0), other-curve crossing (8,3) give
                // X offsets -4 and 3, so the crossings straddle the normal and the result is 1.
                if (side1 * side2 < 0d) return 1;

                if (Dval == 0d)
                {
                    side1 = newP1.Y - tide_cross.Y;
                    side2 = tan_cross.Y - tide_cross.Y;
                }
                else if (double.IsInfinity(Dval))
                {
                    side1 = newP1.X - tide_cross.X;
                    side2 = tan_cross.X - tide_cross.X;
                }
                else
                {
                    side1 = (Dval * (newP1.X - tide_cross.X)) - (newP1.Y - tide_cross.Y);
                    side2 = (Dval * (tan_cross.X - tide_cross.X)) - (tan_cross.Y - tide_cross.Y);
                }
                // Otherwise, if newP1 and the other-curve crossing straddle the normal through the
                // tide crossing, the side steps the other way; neither case gives 0.
                if (side1 * side2 < 0d) return -1;
                return 0;
            }
            catch(Exception ex)
            {
                throw new Exception("funGenDrawIdxTrend_byTAN:" + ex.Message);
            }
        }
        /// <summary>
        /// Sets both step signs when neither side is known: rel1 from where the crossings lie along
        /// the line of slope S, and rel2 from where the chosen other-curve crossing lies between
        /// corners 1 and 3.
        /// </summary>
        private void funGetDrawIdxTrend_byTAN(block_TANLines BS, double S, ref int rel1, ref int rel2)
        {
            try
            {
                int tideIdx = 0;
                int dryIdx = 2;
                int tan_posIdx = 1;
                int normal_posIdx = 3;
                float pos_tide = GetDrawPosition(BS.CP_Idx[tideIdx], BS.CP_t[tideIdx]);
                float pos_dry = GetDrawPosition(BS.CP_Idx[dryIdx], BS.CP_t[dryIdx]);
                float pos_tan = GetDrawPosition(BS.CP_Idx[tan_posIdx], BS.CP_t[tan_posIdx]);
                float pos_normal = GetDrawPosition(BS.CP_Idx[normal_posIdx], BS.CP_t[normal_posIdx]);

                int CP_Total = CPs[BS.CPs_Idx[tideIdx]].Count;
                float dec1, dec2;
                double k = 0d;
                dec1 = dec2 = 0f;
                // Same sampling as the single-side overload; corner 0's curve between corners 0
                // and 2 gives newP1[0].
                if (!clsFunction.funBetweenTwoDrawPoint(CP_Total, pos_tide, pos_dry, ref k, ref dec2, ref dec1))
                    throw new Exception("funGetDrawIdxTrend_new:無法取得兩資料點間中間點資訊!");
                //取出TAN線對應的偏線
                int CPs_Idx = BS.CPs_Idx[tideIdx];
                PointF[] pf = CPs[BS.CPs_Idx[tideIdx]].ToArray();
                PointF[] CP = new PointF[4];
                string strRightRotate;
                string[] strRightrotates;
                int right_intValue;
                List<PointF> newP1 = new List<PointF>();
                List<PointF> newP2 = new List<PointF>();
                float right_decFraction;

                strRightRotate = dec2.ToString("0.00000", culture);
                strRightrotates = strRightRotate.Split(new char[] { '.' });
                right_intValue = Convert.ToInt32(strRightrotates[0], culture);
                CP[0] = pf[right_intValue];
                CP[1] = pf[++right_intValue];
                CP[2] = pf[++right_intValue];
                CP[3] = pf[++right_intValue];
                if (strRightrotates.Length == 1)
                {
                    right_decFraction = 0;
                    newP1.Add(new PointF(CP[0].X, CP[0].Y));
                }
                else
                {
                    strRightRotate = "0." + strRightrotates[1];
                    right_decFraction = Convert.ToSingle(strRightRotate, culture);
                    newP1.Add(clsFunction.PointOfFraction(right_decFraction, CP));
                }

                int targetIdx = 0;
                List<float> T_set1 = new List<float>();
                // Pass 0 scans corner 0's curve and stops at its first valid crossing, stored as
                // newP1[1]. Pass 1 scans corner 1's curve and keeps every crossing in newP2.
                do
                {
                    PointF[] cross_point = new PointF[3];
                    float[] t = new float[3];
                    int res_cnt = 0;
                    PointF inter_p;
                    // Reset on each pass; only pass 0 ever sets it, so pass 1 always walks the
                    // whole curve.
                    bool flip = false;
                    right_intValue = 0;
                    if (targetIdx == 0)
                    {
                        CPs_Idx = BS.CPs_Idx[tideIdx];
                        pf = CPs[CPs_Idx].ToArray();
                    }
                    else
                    {
                        CPs_Idx = BS.CPs_Idx[tan_posIdx];
                        pf = CPs[CPs_Idx].ToArray();
                    }
                    do
                    {
                        CP[0] = pf[right_intValue];
                        CP[1] = pf[++right_intValue];
                        CP[2] = pf[++right_intValue];
                        CP[3] = pf[++right_intValue];
                        if (clsFunction.CheckIntersection(CP, newP1[0], S, out inter_p))
                        {
                            res_cnt = clsFunction.CubicEquationSolver(CP, S, newP1[0], out cross_point, out t);
                            if (res_cnt > 0)
                            {
                                for (int cnt = 0; cnt < res_cnt; cnt++)
                                {
                                    if (targetIdx == 0)
                                    {
                                        if (cross_point[cnt] != newP1[0])
                                        {
                                            //距離1個工作單位之上
                                            double Dist = Math.Sqrt((double)(((cross_point[cnt].X - newP1[0].X) * (cross_point[cnt].X - newP1[0].X)) +
                                                ((cross_point[cnt].Y - newP1[0].Y) * (cross_point[cnt].Y - newP1[0].Y))));
                                            if (Dist > 1d)
                                            {
                                                float decRot = right_intValue - 3 + t[cnt];
                                                if (!(pos_tide < pos_dry && decRot > pos_tide && decRot < pos_dry)
                                                    && !(pos_tide > pos_dry && (decRot > pos_tide || decRot < pos_dry)))
                                                {
                                                    // Same distance and outside-span filters as the
                                                    // single-side overload before a crossing is kept.
                                                    newP1.Add(new PointF(cross_point[cnt].X, cross_point[cnt].Y));
                                                    flip = true;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        newP2.Add(new PointF(cross_point[cnt].X, cross_point[cnt].Y));
                                        // T_set1 stays aligned with newP2, holding each crossing's
                                        // curve position for later use as pos_dry.
                                        T_set1.Add(right_intValue - 3 + t[cnt]);
                                    }
                                }
                            }
                        }
                        if (flip) break;
                    } while (right_intValue < pf.Length - 1);
                    targetIdx++;
                } while (targetIdx < 2); //rotate for tide and dry

                List<double> R_set1 = new List<double>();
                List<double> R_set2 = new List<double>();
                // Signed positions along the line with slope S from newP1[0]. They are used both
                // for the side test and as a sort key along the crossings.
                if (S == 0d)
                {
                    for (right_intValue = 0; right_intValue < newP1.Count; right_intValue++) R_set1.Add(newP1[right_intValue].X - newP1[0].X);
                    for (right_intValue = 0; right_intValue < newP2.Count; right_intValue++) R_set2.Add(newP2[right_intValue].X - newP1[0].X);
                }
                else if (double.IsInfinity(S))
                {
                    for (right_intValue = 0; right_intValue < newP1.Count; right_intValue++) R_set1.Add(newP1[right_intValue].Y - newP1[0].Y);
                    for (right_intValue = 0; right_intValue < newP2.Count; right_intValue++) R_set2.Add(newP2[right_intValue].Y - newP1[0].Y);
                }
                else
                {
                    for (right_intValue = 0; right_intValue < newP1.Count; right_intValue++)
                        R_set1.Add((newP1[right_intValue].X - newP1[0].X) + (S * (newP1[right_intValue].Y - newP1[0].Y)));
                    for (right_intValue = 0; right_intValue < newP2.Count; right_intValue++)
                        R_set2.Add((newP2[right_intValue].X - newP1[0].X) + (S * (newP2[right_intValue].Y - newP1[0].Y)));
                }

                List<int> idx1_index = new List<int>();
                for (right_intValue = 0; right_intValue < newP1.Count; right_intValue++) idx1_index.Add(right_intValue);
                List<int> idx2_index = new List<int>();
                for (right_intValue = 0; right_intValue < newP2.Count; right_intValue++) idx2_index.Add(right_intValue);

                bool rel_is_postive = true;
                // Needs at least one crossing on each curve; otherwise the indexing throws and the
                // catch rewraps it. Same sign for the own-curve crossing and the first other-curve
                // crossing found means rel1 is -1.
                if (R_set1[1] * R_set2[0] > 0)
                {
                    //TAN_line步進方向與直線方向同步
                    rel1 = -1;
                    // Records which end of the sorted other-curve crossings to pick, from the sign
                    // of the own-curve crossing.
                    if (R_set1[1] > 0) rel_is_postive = true;
                    else rel_is_postive = false;
                }
                else
                {
                    //TAN_line步進方向與直線方向不同步
                    rel1 = 1;
                    // Opposite signs give rel1 1 and reverse the choice of end.
                    if (R_set1[1] > 0) rel_is_postive = false;
                    else rel_is_postive = true;
                }
                //由小至大排序
                for (right_intValue = 0; right_intValue < newP1.Count; right_intValue++)
                {
                    // Ascending exchange sort that carries the original index along; tideIdx and
                    // normal_posIdx are reused only as temporaries from here on.
                    for (normal_posIdx = right_intValue + 1; normal_posIdx < newP1.Count; normal_posIdx++)
                    {
                        if (R_set1[right_intValue] > R_set1[normal_posIdx])
                        {
                            k = R_set1[right_intValue];
                            R_set1[right_intValue] = R_set1[normal_posIdx];
                            R_set1[normal_posIdx] = k;

                            tideIdx = idx1_index[right_intValue];
                            idx1_index[right_intValue] = idx1_index[normal_posIdx];
                            idx1_index[normal_posIdx] = tideIdx;
                        }
                    }
                }

                for (right_intValue = 0; right_intValue < newP2.Count; right_intValue++)
                {
                    for (normal_posIdx = right_intValue + 1; normal_posIdx < newP2.Count; normal_posIdx++)
                    {
                        if (R_set2[right_intValue] > R_set2[normal_posIdx])
                        {
                            k = R_set2[right_intValue];
                            R_set2[right_intValue] = R_set2[normal_posIdx];
                            R_set2[normal_posIdx] = k;

                            tideIdx = idx2_index[right_intValue];
                            idx2_index[right_intValue] = idx2_index[normal_posIdx];
                            idx2_index[normal_posIdx] = tideIdx;
                        }
                    }
                }

                PointF final_p;
                if (!rel_is_postive)
                {
                    // Takes the other-curve crossing farthest along the positive direction of the
                    // line.
                    final_p = newP2[idx2_index[idx2_index.Count - 1]];
                    // pos_dry is reused to hold that crossing's curve position.
                    pos_dry = T_set1[idx2_index[idx2_index.Count - 1]];
                }
                else
                {
                    // Otherwise takes the crossing farthest along the negative direction.
                    final_p = newP2[idx2_index[0]];
                    pos_dry = T_set1[idx2_index[0]];
                }
                //當dry線段尾段對應之tan線後方
                if (pos_tan < pos_normal)
                {
                    // rel2 is 1 when the chosen crossing lies strictly between corner 1 and corner
                    // 3 on that curve.
                    if (pos_dry > pos_tan && pos_dry < pos_normal) rel2 = 1;
                    else rel2 = -1;
                }
                else
                {
                    // When pos_tan is above pos_normal the span wraps; for example with 18 and 3,
                    // a position of 20 or 1 gives 1.
                    if (pos_dry > pos_normal || pos_dry < pos_tan) rel2 = 1;
                    else rel2 = -1;
                }
            }
            catch(Exception ex)
            {
                // Includes the index failures when either curve gave no crossing; funCB_AddBlock's
                // catch turns them into false.
                throw new Exception("funGetDrawIdxTrend_byTAN:" + ex.Message);
            }
        }
    }
}
