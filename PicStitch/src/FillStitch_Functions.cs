/*
 * Works out how the child blocks of a fill stitch touch each other and where a stitch path running
 * between two TAN lines should stop. GenStitchRelation drives the block level. It calls
 * GenBlockRelation to fill the shared ChildBlocks.Connected matrix with codes saying which ends of
 * two blocks meet. GenBlockTSP then orders the blocks, starting at the block that holds BeginP
 * when one is found. At the line level, funCB_GetStepDirect picks +1 or -1 steps for walking each
 * line, and funCB_GetLineEndPointIdx walks both lines to pick end knots by testing Bezier curves
 * from CPs against the strip built by funCB_GetBlockPolygonPath, falling back to
 * funGetNearestUpDownPoint.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;


namespace PicStitch
{
    public partial class FillStitch : BlockStitch
    {
        /// <summary> 檢查BC是否已存在 </summary>
        /// <param name="knot1"> 節點一 </param>
        /// <param name="knot2"> 節點二 </param>
        /// <param name="knot3"> 節點三 </param>
        /// <param name="knot4"> 節點四 </param>
        private bool funCB_CheckBlockSetExist(PointF knot1, PointF knot2, PointF knot3, PointF knot4)
        {
            // A block matches when its Block_TANLines has exactly four knots and each of those
            // knots equals one of the four given points under clsFunction.IsTheSamePoint.
            // Membership is all that is tested, so the order of knot1..knot4 does not matter.
            // Blocks with any other knot count are skipped.
            try
            {
                // A null or empty Blocks list gives false without looking further.
                if (ChildBlocks.Blocks != null && ChildBlocks.Blocks.Count > 0)
                {
                    for (int i = 0 ; i < ChildBlocks.Blocks.Count ; i++)
                    {
                        List<PointF> BTL = ChildBlocks.Blocks[i].Block_TANLines.knots;
                        int CircleCount = 0;

                        if (BTL.Count == 4)
                        {
                            foreach (PointF P in BTL)
                            {
                                // Each block knot adds at most one to CircleCount, however many
                                // given points it matches, so the count reaches 4 only when all
                                // four knots matched.
                                if (clsFunction.IsTheSamePoint(P, knot1, "") || clsFunction.IsTheSamePoint(P, knot2, "")
                                    || clsFunction.IsTheSamePoint(P, knot3, "") || clsFunction.IsTheSamePoint(P, knot4, ""))
                                    CircleCount++;
                            }

                            if (CircleCount == 4)
                                return true;
                        }
                    }
                }

                return false;
            }
            catch (Exception Err)
            {
                // Failures are rethrown with the method name prefixed, so the message chain shows
                // the call path, e.g. "funCB_CheckBlockSetExist:" followed by the inner message.
                throw new Exception("funCB_CheckBlockSetExist:" + Err.Message);
            }
        }

        /// <summary> 檢查BC是否已存在 </summary>
        /// <param name="BSections"> BlockSection子區塊 </param>
        /// <param name="knot1"> 節點一 </param>
        /// <param name="knot2"> 節點二 </param>
        /// <param name="knot3"> 節點三 </param>
        /// <param name="knot4"> 節點四 </param>
        private bool funCB_CheckBlockSetExist(List<childblock> BSections, PointF knot1, PointF knot2, PointF knot3, PointF knot4)
        {
            // Same test as the overload above, but run over the given list instead of ChildBlocks.
            // Points are compared with exact PointF equality, so knots that differ by any rounding
            // do not match here.
            try
            {
                if (BSections.Count > 0)
                {
                    for (int i = 0 ; i < BSections.Count ; i++)
                    {
                        List<PointF> BTL = BSections[i].Block_TANLines.knots;
                        int CircleCount = 0;

                        if (BTL.Count == 4)
                        {
                            foreach (PointF P in BTL)
                            {
                                if (P == knot1 || P == knot2 || P == knot3 || P == knot4)
                                    CircleCount++;
                            }

                            if (CircleCount == 4)
                                return true;
                        }
                    }
                }

                return false;
            }
            catch (Exception Err)
            {
                throw new Exception("funCB_CheckBlockSetExist:" + Err.Message);
            }
        }

        /// <summary> 取得點在路徑上的下標點位置 </summary>
        /// <param name="cpsidx"> 控制點下標位置 </param>
        /// <param name="S"> 斜率 </param>
        /// <param name="F_TANL"> 開始點 </param>
        /// <param name="T_TANL"> 結束點 </param>
        /// <param name="cidx"> cut_knots的下標 </param>
        /// <param name="to_cidx"> to_cut_knots的下標 </param>
        /// <param name="from_step"> cut_knots的步進值 </param>
        /// <param name="to_step"> to_cut_knots的步進值 </param>
        /// <param name="fe_idx"> 起始路徑終點端下標 </param>
        /// <param name="te_idx"> 終止路徑終點端下標 </param>
        /// <returns> bool </returns>
        private bool funCB_GetLineEndPointIdx(int cpsidx, double S, TAN_line F_TANL, TAN_line T_TANL, int cidx, int to_cidx,
            int from_step, int to_step, ref int fe_idx, ref int te_idx)
        {
            // Walks each line from its start knot (cidx, to_cidx) by its step and groups the
            // visited knots by the curve index each was cut from. It then chooses a curve reached
            // by both lines (detec_cpsidx) and trims that curve's knots with side tests against
            // lines of slope S through the two start knots. fe_idx and te_idx receive cut_knots
            // indexes on F_TANL and T_TANL, and the return value tells whether a location was
            // found.
            try
            {
                bool locationok = false;
                // f_peepidx gets knots still on curve cpsidx. f_cpsidx lists other curve indexes
                // in first-seen order, with f_peepinfo_fidxchate holding the first knot index of
                // each. f_peepinfo_tseq and f_peepinfo_cpsidx log every other knot as parallel
                // (curve, knot) pairs in walk order. The t_ lists do the same for T_TANL.
                List<int> f_peepidx = new List<int>(), t_peepidx = new List<int>();
                List<int> f_peepinfo_cpsidx = new List<int>(), t_peepinfo_cpsidx = new List<int>();
                List<int> f_cp_idx = new List<int>(), t_cp_idx = new List<int>();
                List<int> f_cpsidx = new List<int>(), t_cpsidx = new List<int>();
                List<int> f_peepinfo_tseq = new List<int>(), t_peepinfo_tseq = new List<int>();
                List<List<int>> f_peepinfo_fidxchate = new List<List<int>>(), t_peepinfo_fidxchate = new List<List<int>>();

                int fidx, tidx;
                // detec_cpsidx starts as the walk's own curve and is replaced by the chosen shared
                // curve once one is found.
                int detec_cpsidx = cpsidx;
                int fe_pidx, te_pidx;
                bool duplicate = false;
                fe_idx = te_idx = -1;
                // endnode_fidx ends as the last valid knot visited on F_TANL, or stays cidx if
                // none is valid.
                int temp_fromidx = -1, endnode_fidx = cidx;

                // The do-while handles cidx first and continues until the index leaves
                // 0..cut_knots.Count-1. Example: cidx 2 with from_step -1 visits 2, 1, 0.
                fidx = cidx;
                do
                {
                    if (funValidCutNode(F_TANL, fidx))
                    {
                        temp_fromidx = F_TANL.CPs_Idx[fidx];

                        // Knots on the starting curve are kept apart. They are what the fallback
                        // funGetNearestUpDownPoint works with.
                        if (temp_fromidx == detec_cpsidx)
                            f_peepidx.Add(fidx);
                        else
                        {
                            duplicate = false;

                            for (fe_pidx = 0 ; fe_pidx < f_cpsidx.Count ; fe_pidx++)
                            {
                                if (f_cpsidx[fe_pidx] == temp_fromidx)
                                {
                                    duplicate = true;
                                    break;
                                }
                            }

                            if (!duplicate)
                            {
                                f_cpsidx.Add(temp_fromidx);
                                f_peepinfo_fidxchate.Add(new List<int>());
                                f_peepinfo_fidxchate[f_peepinfo_fidxchate.Count - 1].Add(fidx);
                            }

                            // Every knot on another curve is logged, repeats included, so the run
                            // extraction further down can see where each curve's knots begin and
                            // end.
                            f_peepinfo_tseq.Add(temp_fromidx);
                            f_peepinfo_cpsidx.Add(fidx);
                        }
                        endnode_fidx = fidx;
                    }

                    fidx += from_step;
                }
                while (fidx >= 0 && fidx < F_TANL.cut_knots.Count);

                // Mirror of the F_TANL walk for T_TANL, starting at to_cidx with to_step.
                // to_endnode_fidx becomes its last valid knot.
                int to_endnode_fidx = to_cidx;
                tidx = to_cidx;
                do
                {
                    if (funValidCutNode(T_TANL, tidx))
                    {
                        temp_fromidx = T_TANL.CPs_Idx[tidx];

                        if (temp_fromidx == detec_cpsidx)
                            t_peepidx.Add(tidx);
                        else
                        {
                            duplicate = false;

                            for (te_pidx = 0 ; te_pidx < t_cpsidx.Count ; te_pidx++)
                            {
                                if (t_cpsidx[te_pidx] == T_TANL.CPs_Idx[tidx])
                                {
                                    duplicate = true;
                                    break;
                                }
                            }

                            if (!duplicate)
                            {
                                t_cpsidx.Add(temp_fromidx);
                                t_peepinfo_fidxchate.Add(new List<int>());
                                t_peepinfo_fidxchate[t_peepinfo_fidxchate.Count - 1].Add(tidx);
                            }

                            t_peepinfo_tseq.Add(temp_fromidx);
                            t_peepinfo_cpsidx.Add(tidx);
                        }

                        to_endnode_fidx = tidx;
                    }

                    tidx += to_step;
                }
                while (tidx >= 0 && tidx < T_TANL.cut_knots.Count);


                // Looks for the first curve index, in F_TANL walk order, that also appears on
                // T_TANL. The search stops as soon as one is added.
                List<int> common_peepinfo = new List<int>();
                if (f_cpsidx.Count > 0 && t_cpsidx.Count > 0)
                {
                    for (fidx = 0 ; fidx < f_cpsidx.Count ; fidx++)
                    {
                        for (tidx = 0 ; tidx < t_cpsidx.Count ; tidx++)
                        {
                            if (f_cpsidx[fidx] == t_cpsidx[tidx])
                            {
                                common_peepinfo.Add(f_cpsidx[fidx]);
                                break;
                            }
                        }

                        // fidx and tidx are reused from here on to hold the first knot of the
                        // shared curve on each line.
                        if (common_peepinfo.Count > 0)
                        {
                            fidx = f_peepinfo_fidxchate[fidx][0];
                            tidx = t_peepinfo_fidxchate[tidx][0];
                            break;
                        }
                    }
                }

                // Set when both lines have more than one knot on cpsidx, the shared curve's first
                // knots are not the end knots, and each line starts and ends on the same curve,
                // which is also the same curve for both lines.
                bool same_start_end_peepinfo = false;
                if (f_peepidx.Count > 1 && t_peepidx.Count > 1 && fidx != endnode_fidx && tidx != to_endnode_fidx)
                {
                    if (F_TANL.CPs_Idx[cidx] == F_TANL.CPs_Idx[endnode_fidx] && T_TANL.CPs_Idx[to_cidx] == T_TANL.CPs_Idx[to_endnode_fidx]
                        && F_TANL.CPs_Idx[cidx] == T_TANL.CPs_Idx[to_cidx])
                        same_start_end_peepinfo = true;
                }

                bool peepinfo_detecok = false;
                if (common_peepinfo.Count > 0)
                {
                    //1.先判斷此區塊是否與凸分歧區相交
                    Bitmap Drawing_layer = new Bitmap(2000, 2000);
                    // The bitmap only provides a Graphics for Region.IsEmpty and GetBounds. Its
                    // 2000 by 2000 size matches the canvas that funCB_GetBlockPolygonPath clips
                    // to.
                    Graphics G = Graphics.FromImage(Drawing_layer);

                    GraphicsPath TGP = new GraphicsPath();
                    TGP.Reset();

                    // TR is the strip between the two lines of slope S through the start knots of
                    // both walks.
                    List<PointF> BFP_PF =
                        funCB_GetBlockPolygonPath(F_TANL.cut_knots[cidx], T_TANL.cut_knots[to_cidx], S);
                    TGP.AddPolygon(BFP_PF.ToArray());
                    TGP.CloseFigure();

                    Region TR = new Region(TGP);
                    Region tR = null;

                    if (same_start_end_peepinfo)
                    {
                        // Each candidate curve is closed into a figure, and the strip is cut away
                        // from its region. Whatever remains lies outside the strip.
                        for (int idx = 0 ; idx < common_peepinfo.Count ; idx++)
                        {
                            TGP.Reset();
                            TGP.AddBeziers(CPs[common_peepinfo[idx]].ToArray());
                            TGP.CloseFigure();
                            if (tR != null)
                                tR.Dispose();
                            tR = new Region(TGP);
                            tR.Exclude(TR);

                            // A remainder that is empty, or at most 5 pixels wide or high, means
                            // the curve lies inside the strip, and that curve is chosen.
                            if (tR.IsEmpty(G) || tR.GetBounds(G).Width <= 5f ||
                                tR.GetBounds(G).Height <= 5f)
                            {
                                detec_cpsidx = common_peepinfo[idx];
                                peepinfo_detecok = true;
                                break;
                            }
                        }

                        // No shared curve fits inside the strip, so both paths run to the last
                        // valid knots of their walks, and this counts as success.
                        if (!peepinfo_detecok)
                        {
                            fe_idx = endnode_fidx;
                            te_idx = to_endnode_fidx;
                            funCB_DisposeAll(tR, TR, TGP, G, Drawing_layer);
                            return true;
                        }
                    }
                    else
                    {
                        // When both lines stay on their start curve for one more step, that start
                        // curve itself is tested. If it lies inside the strip, no location is
                        // reported. cidx + from_step and to_cidx + to_step must be valid indexes
                        // here.
                        if (F_TANL.CPs_Idx[cidx] == F_TANL.CPs_Idx[cidx + from_step] && T_TANL.CPs_Idx[to_cidx] == T_TANL.CPs_Idx[to_cidx + to_step])
                        {
                            TGP.Reset();
                            TGP.AddBeziers(CPs[cpsidx].ToArray());
                            TGP.CloseFigure();
                            if (tR != null)
                                tR.Dispose();
                            tR = new Region(TGP);
                            tR.Exclude(TR);

                            if (tR.IsEmpty(G) || tR.GetBounds(G).Width <= 5f ||
                            tR.GetBounds(G).Height <= 5f)
                            {
                                funCB_DisposeAll(tR, TR, TGP, G, Drawing_layer);
                                return false;
                            }
                        }

                        if (common_peepinfo.Count == 1)
                        {
                            // A single shared curve is taken without any region test.
                            detec_cpsidx = common_peepinfo[0];
                            peepinfo_detecok = true;
                        }
                        else
                        {
                            // With several candidates, the first that lies inside the strip is
                            // chosen, otherwise the last one.
                            for (int idx = 0 ; idx < common_peepinfo.Count ; idx++)
                            {
                                TGP.Reset();
                                TGP.AddBeziers(CPs[common_peepinfo[idx]].ToArray());
                                TGP.CloseFigure();
                                if (tR != null)
                                    tR.Dispose();
                                tR = new Region(TGP);
                                tR.Exclude(TR);

                                if (tR.IsEmpty(G) || tR.GetBounds(G).Width <= 5f ||
                                    tR.GetBounds(G).Height <= 5f)
                                {
                                    detec_cpsidx = common_peepinfo[idx];
                                    peepinfo_detecok = true;
                                    break;
                                }
                            }

                            if (!peepinfo_detecok)
                            {
                                detec_cpsidx = common_peepinfo[common_peepinfo.Count - 1];
                                peepinfo_detecok = true;
                            }
                        }

                    }
                    // Releases the graphics objects on this path. tR may still be null, which
                    // funCB_DisposeAll skips.
                    funCB_DisposeAll(tR, TR, TGP, G, Drawing_layer);
                    //2.判斷屬於此區塊的分歧資訊有哪些
                    //3.取得分歧資訊的CP控制點資訊
                    //4.判斷是否為可生成路徑控制點資訊
                    if (peepinfo_detecok)
                    {
                        //將點由特殊符號DrawPosition轉成CP與t資訊
                        //增加CP區間與t區間比較以判斷同一支控制點容錯問題處理
                        List<float> f_dps = new List<float>();
                        List<float> t_dps = new List<float>();
                        int f_pidx = 0, t_pidx = 0;

                        f_pidx = t_pidx = 0;
                        // Takes only the first unbroken run of knots on detec_cpsidx in walk
                        // order: once one is taken, the first knot from another curve ends the
                        // loop. f_dps holds their positions from GetDrawPosition(CP_Idx, CP_t),
                        // and f_cp_idx their knot indexes.
                        for (int i = 0 ; i < f_peepinfo_tseq.Count ; i++)
                        {
                            if (f_peepinfo_tseq[i] == detec_cpsidx)
                            {
                                fidx = f_peepinfo_cpsidx[i];
                                f_dps.Add(GetDrawPosition(F_TANL.CP_Idx[fidx], F_TANL.CP_t[fidx]));
                                f_cp_idx.Add(fidx);
                                f_pidx++;
                            }
                            else if (f_pidx > 0)
                                break;
                        }

                        // Same run extraction for T_TANL into t_dps and t_cp_idx.
                        for (int i = 0 ; i < t_peepinfo_tseq.Count ; i++)
                        {
                            if (t_peepinfo_tseq[i] == detec_cpsidx)
                            {
                                tidx = t_peepinfo_cpsidx[i];
                                t_dps.Add(GetDrawPosition(T_TANL.CP_Idx[tidx], T_TANL.CP_t[tidx]));
                                t_cp_idx.Add(tidx);
                                t_pidx++;
                            }
                            else if (t_pidx > 0)
                                break;
                        }

                        double temp_m, temp_m2, drawidx = 0d;
                        PointF temp_p, temp_f, temp_t;
                        float drawvalue, idxchate;
                        string temp_str;
                        string[] temp_str_array;
                        int temp_i;
                        float t;
                        // A_CPs are the control points of the chosen curve. BS is refilled with
                        // one four-point cubic segment of it for each midpoint.
                        PointF[] A_CPs = CPs[detec_cpsidx].ToArray();
                        PointF[] BS = new PointF[4];
                        int CPs_ArrayCount = A_CPs.Length;

                        drawvalue = idxchate = 0f;
                        // temp_f and temp_t are the start knots of the two walks, and all side
                        // tests below are measured from lines of slope S through them.
                        temp_f = F_TANL.cut_knots[cidx];
                        temp_t = T_TANL.cut_knots[to_cidx];

                        // temp_m is the signed offset of the T start knot from the F start line:
                        // dy when S is 0, dx when S is infinite, otherwise S·dx − dy. Only its
                        // sign is used. A run of one knot makes that knot fe_idx directly.
                        if (f_pidx > 1)
                        {
                            if (S == 0d)
                                temp_m = temp_t.Y - temp_f.Y;
                            else if (double.IsInfinity(S))
                                temp_m = temp_t.X - temp_f.X;
                            else
                                temp_m = S * (temp_t.X - temp_f.X) - (temp_t.Y - temp_f.Y);

                            // fe_idx advances to the current knot while the curve between it and
                            // the previous knot bulges away from T_TANL. It stops at the previous
                            // knot once CheckVibration with tolerance 0.3 rejects the pair, or the
                            // midpoint reaches T_TANL's side.
                            for (fidx = 1 ; fidx < f_pidx ; fidx++)
                            {
                                tidx = f_cp_idx[fidx];
                                int temp_pidx = f_cp_idx[fidx - 1];

                                if (!CheckVibration(0.3f, detec_cpsidx,
                                    F_TANL.cut_knots[tidx], F_TANL.CP_Idx[tidx], F_TANL.CP_t[tidx],
                                    F_TANL.cut_knots[temp_pidx], F_TANL.CP_Idx[temp_pidx], F_TANL.CP_t[temp_pidx]))
                                {
                                    fe_idx = temp_pidx;
                                    break;
                                }

                                // funBetweenTwoDrawPoint puts into drawvalue a position between
                                // the two knots' draw positions. If it cannot, the whole method
                                // fails.
                                if (!clsFunction.funBetweenTwoDrawPoint(CPs_ArrayCount,
                                    f_dps[fidx - 1], f_dps[fidx], ref drawidx, ref drawvalue, ref idxchate))
                                    throw new Exception("funGetDrawIdxTrend_new:無法取得兩資料點間中間點資訊!");

                                // The integer part of drawvalue indexes the first of four
                                // consecutive control points in A_CPs, and its fraction is the
                                // Bezier parameter t. Example: 3.25 formats as "3.25000", giving
                                // BS = A_CPs[3..6] and t = 0.25.
                                temp_str = drawvalue.ToString("0.00000", culture);
                                temp_str_array = temp_str.Split(new char[] { '.' });
                                temp_i = Convert.ToInt32(temp_str_array[0], culture);
                                BS[0] = A_CPs[temp_i];
                                BS[1] = A_CPs[++temp_i];
                                BS[2] = A_CPs[++temp_i];
                                BS[3] = A_CPs[++temp_i];

                                // When the split yields no fractional part, the segment's first
                                // control point is used as the midpoint.
                                if (temp_str_array.Length == 1)
                                {
                                    t = 0f;
                                    temp_p = BS[0];
                                }
                                else
                                {
                                    temp_str = "0." + temp_str_array[1];
                                    t = Convert.ToSingle(temp_str, culture);
                                    temp_p = clsFunction.PointOfFraction(t, BS);
                                }

                                // temp_m2 is the same signed offset for the midpoint temp_p,
                                // measured from the same F start line.
                                if (S == 0d)
                                    temp_m2 = temp_p.Y - temp_f.Y;
                                else if (double.IsInfinity(S))
                                    temp_m2 = temp_p.X - temp_f.X;
                                else
                                    temp_m2 = S * (temp_p.X - temp_f.X) - (temp_p.Y - temp_f.Y);

                                // Same sign as temp_m, or zero, means the curve has reached
                                // T_TANL's side (or the line itself), so the run ends at the
                                // previous knot.
                                if (temp_m * temp_m2 >= 0d)
                                {
                                    fe_idx = temp_pidx;
                                    break;
                                }
                                else
                                {
                                    fe_idx = tidx;
                                }
                            }
                        }
                        else
                            fe_idx = f_cp_idx[0];

                        // Mirror for T_TANL: offsets are measured from the T start line with the F
                        // start knot as the reference side, and te_idx advances the same way.
                        if (t_pidx > 1)
                        {
                            if (S == 0d)
                                temp_m = temp_f.Y - temp_t.Y;
                            else if (double.IsInfinity(S))
                                temp_m = temp_f.X - temp_t.X;
                            else
                                temp_m = S * (temp_f.X - temp_t.X) - (temp_f.Y - temp_t.Y);

                            // In this loop tidx counts through the run and fidx holds the knot
                            // index, the reverse of the loop above.
                            for (tidx = 1 ; tidx < t_pidx ; tidx++)
                            {
                                fidx = t_cp_idx[tidx];
                                int temp_pidx = t_cp_idx[tidx - 1];

                                if (!CheckVibration(0.3f, detec_cpsidx,
                                    T_TANL.cut_knots[fidx], T_TANL.CP_Idx[fidx], T_TANL.CP_t[fidx],
                                    T_TANL.cut_knots[temp_pidx], T_TANL.CP_Idx[temp_pidx], T_TANL.CP_t[temp_pidx]))
                                {
                                    te_idx = temp_pidx;
                                    break;
                                }

                                if (!clsFunction.funBetweenTwoDrawPoint(CPs_ArrayCount,
                                    t_dps[tidx - 1], t_dps[tidx], ref drawidx, ref drawvalue, ref idxchate))
                                    throw new Exception("funGetDrawIdxTrend_new:無法取得兩資料點間中間點資訊!");


                                temp_str = drawvalue.ToString("0.00000", culture);
                                temp_str_array = temp_str.Split(new char[] { '.' });
                                temp_i = Convert.ToInt32(temp_str_array[0], culture);
                                BS[0] = A_CPs[temp_i];
                                BS[1] = A_CPs[++temp_i];
                                BS[2] = A_CPs[++temp_i];
                                BS[3] = A_CPs[++temp_i];

                                if (temp_str_array.Length == 1)
                                {
                                    t = 0f;
                                    temp_p = BS[0];
                                }
                                else
                                {
                                    temp_str = "0." + temp_str_array[1];
                                    t = Convert.ToSingle(temp_str, culture);
                                    temp_p = clsFunction.PointOfFraction(t, BS);
                                }

                                if (S == 0d)
                                    temp_m2 = temp_p.Y - temp_t.Y;
                                else if (double.IsInfinity(S))
                                    temp_m2 = temp_p.X - temp_t.X;
                                else
                                    temp_m2 = S * (temp_p.X - temp_t.X) - (temp_p.Y - temp_t.Y);

                                if (temp_m * temp_m2 >= 0d)
                                {
                                    te_idx = temp_pidx;
                                    break;
                                }
                                else
                                    te_idx = fidx;

                            }
                        }
                        else
                            te_idx = t_cp_idx[0];
                    }
                }

                // Without a chosen curve, the fallback needs more than one knot on cpsidx on each
                // line. Otherwise the result is false with fe_idx and te_idx left at -1.
                if (!peepinfo_detecok)
                {
                    if (f_peepidx.Count > 1 && t_peepidx.Count > 1)
                    {
                        if (funGetNearestUpDownPoint(F_TANL, T_TANL, f_peepidx, t_peepidx, ref fe_idx, ref te_idx))
                            locationok = true;
                        else
                            locationok = false;
                    }
                    else
                        locationok = false;
                }
                else
                    locationok = true;

                return locationok;
            }
            catch (Exception Err)
            {
                throw new Exception("funCB_GetLineEndPointIdx:" + Err.Message);
            }
        }

        /// <summary> Disposes each given object that is not null. </summary>
        private static void funCB_DisposeAll(params IDisposable[] items)
        {
            foreach (IDisposable item in items)
                if (item != null)
                    item.Dispose();
        }

        /// <summary>
        /// Builds a four-point strip between two parallel lines of slope S, one through PF and one
        /// through PT. The lines are cut where they meet the canvas edges y = 0 and y = 2000, or x
        /// = 0 and x = 2000 when horizontal. Vertices run along the PF line and back along the PT
        /// line, so AddPolygon gets a single quadrilateral outline.
        /// </summary>
        private List<PointF> funCB_GetBlockPolygonPath(PointF PF, PointF PT, double S)
        {
            try
            {
                List<PointF> BFP_Path = new List<PointF>();
                int Width = 2000, Height = 2000;

                if (S == 0d)
                {
                    //水平線
                    BFP_Path.Add(new PointF(0f, PF.Y));
                    // Horizontal lines give a strip across the full canvas width between heights
                    // PF.Y and PT.Y. The vertical case below mirrors this with the X values.
                    BFP_Path.Add(new PointF(Width, PF.Y));
                    BFP_Path.Add(new PointF(Width, PT.Y));
                    BFP_Path.Add(new PointF(0f, PT.Y));
                }
                else if (double.IsInfinity(S))
                {
                    //垂直線
                    BFP_Path.Add(new PointF(PF.X, 0f));
                    BFP_Path.Add(new PointF(PF.X, Height));
                    BFP_Path.Add(new PointF(PT.X, Height));
                    BFP_Path.Add(new PointF(PT.X, 0f));
                }
                else
                {
                    float temp_x, temp_y;

                    // For a rising slope, an end at y = 0 that would fall left of x = 0 is
                    // replaced by the line's crossing of x = 0, at y = P.Y − S·P.X. Example: S =
                    // 1, PF = (100, 300) gives (1800, 2000) at the top, and x = −200 at y = 0, so
                    // (0, 200) is used there instead.
                    if (S > 0d)
                    {
                        temp_x = PF.X - (PF.Y - Height) / (float)S;
                        temp_y = Height;
                        BFP_Path.Add(new PointF(temp_x, temp_y));

                        temp_x = PF.X - PF.Y / (float)S;
                        temp_y = 0f;

                        if (temp_x >= 0f)
                            BFP_Path.Add(new PointF(temp_x, temp_y));
                        else
                        {
                            temp_x = 0f;
                            temp_y = PF.Y - (float)S * (PF.X - temp_x);

                            BFP_Path.Add(new PointF(temp_x, temp_y));
                        }

                        temp_x = PT.X - PT.Y / (float)S;
                        temp_y = 0f;

                        if (temp_x >= 0f)
                            BFP_Path.Add(new PointF(temp_x, temp_y));
                        else
                        {
                            temp_x = 0f;
                            temp_y = PT.Y - (float)S * (PT.X - temp_x);

                            BFP_Path.Add(new PointF(temp_x, temp_y));
                        }

                        temp_x = PT.X - (PT.Y - Height) / (float)S;
                        temp_y = Height;
                        BFP_Path.Add(new PointF(temp_x, temp_y));
                    }
                    else
                    {
                        // For a falling slope the same clamp applies at the y = 2000 end. Example:
                        // S = −1, PF = (100, 300) gives x = 100 − 1700 = −1600 there, so (0, 400)
                        // is used, while the y = 0 end is (400, 0).
                        temp_x = PF.X - (PF.Y - Height) / (float)S;
                        temp_y = Height;

                        if (temp_x >= 0f)
                            BFP_Path.Add(new PointF(temp_x, temp_y));
                        else
                        {
                            temp_x = 0f;
                            temp_y = PF.Y - (float)S * (PF.X - temp_x);

                            BFP_Path.Add(new PointF(temp_x, temp_y));
                        }

                        temp_x = PF.X - PF.Y / (float)S;
                        temp_y = 0f;
                        BFP_Path.Add(new PointF(temp_x, temp_y));

                        temp_x = PT.X - PT.Y / (float)S;
                        temp_y = 0f;
                        BFP_Path.Add(new PointF(temp_x, temp_y));

                        temp_x = PT.X - (PT.Y - Height) / (float)S;
                        temp_y = Height;

                        if (temp_x >= 0f)
                            BFP_Path.Add(new PointF(temp_x, temp_y));
                        else
                        {
                            temp_x = 0f;
                            temp_y = PT.Y - (float)S * (PT.X - temp_x);

                            BFP_Path.Add(new PointF(temp_x, temp_y));
                        }
                    }
                }

                return BFP_Path;
            }
            catch (Exception Err)
            {
                throw new Exception("funCB_GetBlockPolygonPath:" + Err.Message);
            }
        }

        /// <summary>依據點在骨架線上的位置決定路徑生成的起始與終止位置</summary>
        /// <param name="F_TANL">起始路徑下標</param>
        /// <param name="T_TANL">終止路徑下標</param>
        /// <param name="f_cidx">起始點骨架線上的TANL的Knot下標</param>
        /// <param name="t_cidx">終止點骨架線上的TANL的Knot下標</param>
        /// <param name="fromidx">取得起始路徑終點端下標</param>
        /// <param name="toidx">取得終止路徑終點端下標</param>
        /// <returns>bool</returns>
        private bool funGetNearestUpDownPoint(TAN_line F_TANL, TAN_line T_TANL, List<int> f_cidx, List<int> t_cidx, ref int fromidx, ref int toidx)
        {
            // Merges the knots of both lists, tagged 1 for F_TANL and 2 for T_TANL, sorts them by
            // draw position, and pairs neighbours where the tag changes, F knot first. Example:
            // sorted tags 1,1,2,2,1 over knots a,b,c,d,e give DC = b,c,e,d. If one pair is exactly
            // (f_cidx[0], t_cidx[0]), the other pair is returned.
            try
            {
                int i, k, ti;
                List<float> DPvalue = new List<float>();
                List<int> cidx = new List<int>();
                List<int> f_t_count = new List<int>();

                //取得兩點兩點在骨架線上的點位置
                for (i = 0 ; i < f_cidx.Count ; i++)
                {
                    // GetDrawPosition turns each knot's CP_Idx and CP_t into a single position
                    // value that can be compared and sorted.
                    int CPs_Idx = F_TANL.CP_Idx[f_cidx[i]];
                    float CP_t = F_TANL.CP_t[f_cidx[i]];
                    DPvalue.Add(GetDrawPosition(CPs_Idx, CP_t));
                    cidx.Add(f_cidx[i]);
                    f_t_count.Add(1);
                }

                for (i = 0 ; i < t_cidx.Count ; i++)
                {
                    int CPs_Idx = T_TANL.CP_Idx[t_cidx[i]];
                    float CP_t = T_TANL.CP_t[t_cidx[i]];
                    DPvalue.Add(GetDrawPosition(CPs_Idx, CP_t));
                    cidx.Add(t_cidx[i]);
                    f_t_count.Add(2);
                }

                //依點的大小順序排列
                for (i = 0 ; i < DPvalue.Count ; i++)
                {
                    // Exchange sort ascending by position. Every swap moves cidx and f_t_count
                    // along with DPvalue, so the three lists stay aligned.
                    for (k = (i + 1) ; k < DPvalue.Count ; k++)
                    {
                        if (DPvalue[i] > DPvalue[k])
                        {
                            float TempDP;
                            TempDP = DPvalue[i];
                            DPvalue[i] = DPvalue[k];
                            DPvalue[k] = TempDP;

                            ti = cidx[i];
                            cidx[i] = cidx[k];
                            cidx[k] = ti;

                            ti = f_t_count[i];
                            f_t_count[i] = f_t_count[k];
                            f_t_count[k] = ti;
                        }
                    }
                }

                // DC entries that no pair fills stay 0.
                int[] DC = new int[4];
                int prevalue = f_t_count[0];

                k = 0;
                // prevalue tracks the tag of the previous sorted entry. At each tag change, the
                // two neighbours are stored with the F_TANL knot first.
                for (i = 1 ; i < DPvalue.Count ; i++)
                {
                    if (f_t_count[i] != prevalue)
                    {
                        if (prevalue == 1)
                        {
                            DC[k++] = cidx[i - 1];
                            DC[k++] = cidx[i];
                        }
                        else
                        {
                            DC[k++] = cidx[i];
                            DC[k++] = cidx[i - 1];
                        }

                        // Two pairs fill DC, and any further tag change is ignored.
                        if (k == 4)
                            break;
                        else
                            prevalue = f_t_count[i];
                    }
                    else
                    {
                        // When the last entry has the same tag as the one before it and a
                        // different tag from the first entry, the last and first entries are
                        // paired too, treating the order as a ring.
                        if (i == (DPvalue.Count - 1) && f_t_count[0] != prevalue)
                        {
                            if (prevalue == 1)
                            {
                                DC[k++] = cidx[i];
                                DC[k++] = cidx[0];
                            }
                            else
                            {
                                DC[k++] = cidx[0];
                                DC[k++] = cidx[i];
                            }
                        }
                    }
                }

                // If neither stored pair starts from the first entries of both lists, there is no
                // result and the outputs are left untouched.
                for (i = 0 ; i <= 3 ; i++)
                {
                    if (DC[0] == f_cidx[0] && DC[1] == t_cidx[0])
                    {
                        fromidx = DC[2];
                        toidx = DC[3];
                        return true;
                    }
                    else if (DC[2] == f_cidx[0] && DC[3] == t_cidx[0])
                    {
                        fromidx = DC[0];
                        toidx = DC[1];
                        return true;
                    }
                }

                return false;
            }
            catch (Exception Err)
            {
                // The outputs are reset to -1 before rethrowing, so callers never see a partial
                // result.
                fromidx = toidx = -1;
                throw new Exception("funGetNearestUpDownPoint:" + Err.Message);
            }
        }

        /// <summary> 正確訂定與骨架線的交點，取得C-S的方向資訊 </summary>
        /// <param name="F_TANL"> 起始路徑下標 </param>
        /// <param name="T_TANL"> 終止路徑下標 </param>
        /// <param name="cidx"> 骨架線上的TANL的Knot下標 </param>
        /// <param name="direct"> 骨架線上向量左右方向(1>右方、-1>左方) </param>
        /// <param name="from_step"> 起始step向量 </param>
        /// <param name="to_step"> 終止step向量 </param>
        private bool funCB_GetStepDirect(TAN_line F_TANL, TAN_line T_TANL, int cidx, int to_cidx, double normal_S, double direct, ref int from_step, ref int to_step)
        {
            // Tries the given direct on both lines, then once more with its sign flipped. Success
            // needs funCheckPointSearchDirect to succeed on both lines under the same sign. The
            // flipped sign is not passed back, since direct is a value parameter.
            try
            {
                bool detecok = false;
                bool fspok, tspok;
                fspok = tspok = false;
                // Steps start at 1 and change only when a search succeeds, so after a failure
                // from_step may still hold a value found in the first attempt.
                from_step = to_step = 1;
                for (int i = 0 ; i < 2 ; i++)
                {
                    fspok = funCheckPointSearchDirect(F_TANL, cidx, ref from_step, direct, normal_S);
                    tspok = funCheckPointSearchDirect(T_TANL, to_cidx, ref to_step, direct, normal_S);

                    if (!fspok || !tspok)
                    {
                        if (i == 0)
                            direct *= -1d;
                        else
                            break;
                    }
                    else
                    {
                        detecok = true;
                        break;
                    }
                }

                return detecok;
            }
            catch (Exception Err)
            {
                throw new Exception("funCB_GetStepDirect:" + Err.Message);
            }
        }

        /// <summary>
        /// Searches outward from cidx for the first knot on the direct side of the line of slope
        /// normal_S through the start knot, which must also have been passed few enough times. The
        /// step (+1 or -1) that reached that knot is returned through step.
        /// </summary>
        private bool funCheckPointSearchDirect(TAN_line TANL, int cidx, ref int step, double direct, double normal_S)
        {
            try
            {
                bool tanlinelocal = false;
                int _step = 1;
                int knotidx = cidx;
                double temp_m;
                PointF before_p = TANL.cut_knots[knotidx];

                // From an end knot only the inward direction is possible, so the single allowed
                // reversal is marked as used. Example: cidx 0 of 5 knots visits 1 to 4 and then
                // gives up.
                if (knotidx == 0 || knotidx == TANL.cut_knots.Count - 1)
                {
                    tanlinelocal = true;
                    if (knotidx == 0)
                        _step = 1;
                    else
                        _step = -1;
                }
                else
                    tanlinelocal = false;

                do
                {
                    knotidx += _step;

                    // From an interior knot the search goes forward first, and on leaving the
                    // range restarts backward from cidx, once.
                    if (knotidx < 0 || knotidx >= TANL.cut_knots.Count)
                    {
                        if (!tanlinelocal)
                        {
                            tanlinelocal = !tanlinelocal;
                            _step *= -1;
                            knotidx = cidx;
                        }
                        else
                            break;
                    }
                    else
                    {
                        PointF p = TANL.cut_knots[knotidx];

                        // before_p stays the start knot, so every offset is measured from cidx and
                        // not from the previous knot.
                        if (normal_S == 0d)
                            temp_m = p.Y - before_p.Y;
                        else if (double.IsInfinity(normal_S))
                            temp_m = p.X - before_p.X;
                        else
                            temp_m = (float)normal_S * (p.X - before_p.X) - (p.Y - before_p.Y);

                        // A zero offset never qualifies. TAN points are usable while PassCount is
                        // below 3, other knots while it is below 2.
                        if (temp_m * direct > 0d && (((TANL.IsTANPoint[knotidx]) && TANL.PassCount[knotidx] < 3)
                            || (!TANL.IsTANPoint[knotidx] && TANL.PassCount[knotidx] < 2)))
                        {
                            step = _step;
                            return true;
                        }
                    }
                }
                while (knotidx >= 0 && knotidx < TANL.cut_knots.Count);

                // No knot qualified in any allowed direction, and step is left unchanged.
                return false;
            }
            catch (Exception Err)
            {
                throw new Exception("funCheckPointSearchDirect:" + Err.Message);
            }
        }
        /// <summary> 建立CB分割線的關係 </summary>
        private void GenStitchRelation()
        {
            try
            {
                // With more than one child block, relations are computed and the blocks are
                // ordered. Otherwise a schedule holding only block 0 and an empty stitch point
                // list is added.
                if (ChildBlocks.Blocks.Count > 1)
                {
                    GenBlockRelation(ref ChildBlocks);

                    int spacingpoint_idx = -1;
                    // BeginP equal to PointF.Empty means no start point was given. A given point
                    // is located only on the first curve, CPs[0].
                    if (BeginP != PointF.Empty)
                    {
                        NodeInBC cl;

                        if (clsFunction.GetLocationOnBC_Point(CPs[0], BeginP, out cl))
                        {
                            // The located point is tied to curve 0 because CPs[0] is the curve it
                            // was found on.
                            cl.CPs_Idx = 0;
                            spacingpoint_idx = funGetChildBlock(cl);
                        }
                        else
                            BeginP = PointF.Empty;
                    }

                    // The start block index is -1 when BeginP was not given or not found on the
                    // curve. The ordering is written into ChildBlocks and longest_Stitch_Path.
                    GenBlockTSP(spacingpoint_idx, ref ChildBlocks, ref longest_Stitch_Path);
                }
                else
                {
                    // A single block needs no relation or ordering work.
                    List<int> TBS = new List<int>();
                    TBS.Add(0);

                    ChildBlocks.Stitch_Schedule.Add(TBS);
                    ChildBlocks.G_StitchPoints.Add(new List<PointF>());
                }
            }
            catch (Exception Err)
            {
                throw new Exception("GenStitchRelation:" + Err.Message);
            }
        }

        /// <summary> 說明子區塊串接關係 </summary>
        private void GenBlockRelation(ref childblocks ChildBlocks)
        {
            // For each pair i < j of blocks whose end knots are near each other, writes a code
            // into Connected[i, j] and its counterpart into Connected[j, i]. Pairs that are not
            // near keep whatever Connected held. The ChildBlocks parameter shadows the field of
            // the same name and is updated through ref.
            try
            {
                int i, j, k, l;
                block_TANLines BlockLines1, BlockLines2;
                List<PointF> Knots1, Knots2;

                // Two ends count as near when clsFunction.GetPointToLineDistance with Stitch_S
                // gives less than 1.
                double MinDist = 1d;
                for (i = 0 ; i < ChildBlocks.Blocks.Count ; i++)
                {
                    BlockLines1 = ChildBlocks.Blocks[i].Block_TANLines;
                    Knots1 = BlockLines1.knots;
                    PointF L_Up = Knots1[0], L_Down = Knots1[Knots1.Count - 1];

                    for (j = (i + 1) ; j < ChildBlocks.Blocks.Count ; j++)
                    {
                        BlockLines2 = ChildBlocks.Blocks[j].Block_TANLines;
                        Knots2 = BlockLines2.knots;
                        PointF D_Up = Knots2[0], D_Down = Knots2[Knots2.Count - 1];

                        // Up is a block's first knot and Down its last. All four Up/Down pairings
                        // between the two blocks are measured.
                        double L_Up_D_Up = clsFunction.GetPointToLineDistance(L_Up, D_Up, Stitch_S);
                        double L_Up_D_Down = clsFunction.GetPointToLineDistance(L_Up, D_Down, Stitch_S);
                        double L_Down_D_Up = clsFunction.GetPointToLineDistance(L_Down, D_Up, Stitch_S);
                        double L_Down_D_Down = clsFunction.GetPointToLineDistance(L_Down, D_Down, Stitch_S);

                        if (L_Up_D_Up < MinDist || L_Up_D_Down < MinDist || L_Down_D_Up < MinDist || L_Down_D_Down < MinDist)
                        {
                            int Base1Inx, Base2Inx;
                            Base1Inx = Base2Inx = 0;
                            bool IntersectionOK = false;

                            //狀況一、骨架線有認取相符的點位置後，直接生成路徑
                            for (k = 0 ; k < Knots1.Count ; k++)
                            {
                                for (l = 0 ; l < Knots2.Count ; l++)
                                {
                                    // Case one looks for a knot that is the same point, under
                                    // format "0.000", and on the same curve in both blocks. The
                                    // break leaves only the inner loop, so a match at a later k
                                    // overwrites the codes.
                                    if (BlockLines1.CPs_Idx[k] == BlockLines2.CPs_Idx[l])
                                    {
                                        if (clsFunction.IsTheSamePoint(Knots1[k], Knots2[l], "0.000") && BlockLines1.CPs_Idx[k] == BlockLines2.CPs_Idx[l])
                                        {
                                            // Knot indexes 0 and 1 count as the Up end, later
                                            // knots as the Down end. The codes are 1 for Up–Up and
                                            // 4 for Down–Down, while Up–Down stores 2 for block i
                                            // and 3 for block j, and Down–Up the reverse.
                                            if (k <= 1)
                                            {
                                                if (l <= 1)
                                                    Base1Inx = Base2Inx = 1;
                                                else
                                                {
                                                    Base1Inx = 2;
                                                    Base2Inx = 3;
                                                }
                                            }
                                            else
                                            {
                                                if (l <= 1)
                                                {
                                                    Base1Inx = 3;
                                                    Base2Inx = 2;
                                                }
                                                else
                                                    Base1Inx = Base2Inx = 4;
                                            }

                                            IntersectionOK = true;
                                            break;
                                        }
                                    }
                                }
                            }

                            //狀況二、骨架線有認取相近點，用求出交點之方式訂定骨架線之控制點
                            if (!IntersectionOK)
                            {
                                // Case two takes the first near pairing in the order Up–Up,
                                // Up–Down, Down–Up, Down–Down whose curve indexes match, where a
                                // Down end reads CPs_Idx[Count − 2]. It then needs
                                // clsFunction.GetIntersection with Stitch_NormalS to succeed for
                                // one block's end segment and the other's end point. If that
                                // fails, later pairings are not tried.
                                PointF inter_pf = PointF.Empty;

                                if (L_Up_D_Up < MinDist && BlockLines1.CPs_Idx[0] == BlockLines2.CPs_Idx[0])
                                {
                                    if (clsFunction.GetIntersection(Knots2[0], Knots2[1], L_Up, Stitch_NormalS, out inter_pf) ||
                                        clsFunction.GetIntersection(Knots1[0], Knots1[1], D_Up, Stitch_NormalS, out inter_pf))
                                        Base1Inx = Base2Inx = 1;
                                }
                                else if (L_Up_D_Down < MinDist && BlockLines1.CPs_Idx[0] == BlockLines2.CPs_Idx[BlockLines2.CPs_Idx.Count - 2])
                                {
                                    if (clsFunction.GetIntersection(Knots2[Knots2.Count - 2], Knots2[Knots2.Count - 1], L_Up, Stitch_NormalS, out inter_pf) ||
                                        clsFunction.GetIntersection(Knots1[0], Knots1[1], D_Down, Stitch_NormalS, out inter_pf))
                                    {
                                        Base1Inx = 2;
                                        Base2Inx = 3;
                                    }
                                }
                                else if (L_Down_D_Up < MinDist && BlockLines1.CPs_Idx[BlockLines1.CPs_Idx.Count - 2] == BlockLines2.CPs_Idx[0])
                                {
                                    if (clsFunction.GetIntersection(Knots2[0], Knots2[1], L_Down, Stitch_NormalS, out inter_pf) ||
                                        clsFunction.GetIntersection(Knots1[Knots1.Count - 2], Knots1[Knots1.Count - 1], D_Up, Stitch_NormalS, out inter_pf))
                                    {
                                        Base1Inx = 3;
                                        Base2Inx = 2;
                                    }
                                }
                                else if (L_Down_D_Down < MinDist && BlockLines1.CPs_Idx[BlockLines1.CPs_Idx.Count - 2] == BlockLines2.CPs_Idx[BlockLines2.CPs_Idx.Count - 2])
                                {
                                    if (clsFunction.GetIntersection(Knots2[Knots2.Count - 2], Knots2[Knots2.Count - 1], L_Down, Stitch_NormalS, out inter_pf) ||
                                        clsFunction.GetIntersection(Knots1[Knots1.Count - 2], Knots1[Knots1.Count - 1], D_Down, Stitch_NormalS, out inter_pf))
                                        Base1Inx = Base2Inx = 4;
                                }
                            }

                            // Written for every near pair, so a near pair that matched neither
                            // case is stored as 0 in both directions.
                            ChildBlocks.Connected[i, j] = Base1Inx;
                            ChildBlocks.Connected[j, i] = Base2Inx;
                        }
                    }
                }
            }
            catch (Exception Err)
            {
                throw new Exception("GenBlockRelation:" + Err.Message);
            }
        }

    }
}
