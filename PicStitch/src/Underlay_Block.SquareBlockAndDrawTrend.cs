/*
 * Builds four-cornered fill blocks between pairs of tangent cut lines and decides which way
 * stitching runs along the contours on each side of a block. funCB_GenSquareBlock steps along the
 * `from` and `to` TAN lines, refuses segments whose PassCount is used up, and checks that the
 * block's corners are neighbours in Edge_Cut_points. It then records the four corners and derives
 * one direction per side. For that it uses funGetDrawIdxTrend when both ends of `from` lie on one
 * contour, or else funCB_HalfCirclePosRel with funGetDrawIdxTrend_new and funGetDrawIdxTrend_byTAN
 * as fallbacks. Positions along a contour are a control-point index plus a fraction. Directions
 * are +1 or -1, with 0 meaning undecided.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Globalization;

namespace PicStitch
{
    /// <summary>
    /// Block Underlay class
    /// implement block type fillstitch
    /// </summary>
    public partial class Underlay_Block : UnderlayStitch
    {
        /// <summary>
        /// Picks the direction, +1 or -1, to walk along contour CPs_Idx from point 1 to point 2,
        /// choosing the side of the contour that holds no other cut points from
        /// Edge_Cut_points[CPs_Idx]. Returns 0 when both sides are empty or both are occupied.
        /// </summary>
        private int funCB_HalfCirclePosRel(int CPs_Idx,int p_idx1,int cp_idx1,float cp_t1,int p_idx2, int cp_idx2, float cp_t2, List<List<FillStitch.TAN_point>> TAN_points, List<FillStitch.relpeakline> Edge_Cut_points)
        {
            try
            {
                float pos1, pos2,temp;
                int p_idx, cp_idx, c_idx;
                FillStitch.TAN_point p;
                FillStitch.TAN_line l;
                bool Z_inverse = false;                

                bool point1_rel0 = true;
                bool point2_rel0 = true;

                // Converts each (control-point index, parameter) pair into one scalar position
                // along the contour, so the points can be ordered.
                pos1 = GetDrawPosition(cp_idx1, cp_t1);
                pos2 = GetDrawPosition(cp_idx2, cp_t2);

                // Sorting makes pos1 the lower position, so the between-test below is a plain
                // interval check; Z_inverse remembers the swap so the returned sign can still be
                // read from point 1's point of view.
                if (pos1 > pos2)
                {
                    Z_inverse = true;
                    temp = pos1;
                    pos1 = pos2;
                    pos2 = temp;
                }

                // First pass: point1_rel0 stays true only if no other cut point on this contour
                // lies strictly inside (pos1, pos2).
                for (int i = 0; i < Edge_Cut_points[CPs_Idx].CPs_Idx.Count; i++)
                {
                    p_idx = Edge_Cut_points[CPs_Idx].CPs_Idx[i];
                    cp_idx = Edge_Cut_points[CPs_Idx].p_Idx[i];
                    c_idx = Edge_Cut_points[CPs_Idx].c_Idx[i];
                    temp = Edge_Cut_points[CPs_Idx].pos[i];
                    p = TAN_points[p_idx][cp_idx];
                    l = p.TAN_line;

                    // Skips the two entries that are the endpoints themselves, matched by point
                    // index and exact position, so they do not count as blocking their own arc.
                    if ((cp_idx != p_idx1 || temp != pos1) &&
                       (cp_idx != p_idx2 || temp != pos2))
                    {
                       // Only cut entries whose TAN line records this same contour at that knot
                       // count; crossings that belong to other contours are ignored.
                       if(l.CPs_Idx[c_idx] == CPs_Idx &&
                          (temp>pos1 && temp<pos2))
                       {
                           point1_rel0 = false;
                           break;
                       }
                    }
                }
                // Second pass: point2_rel0 stays true only if no other cut point lies outside
                // [pos1, pos2], that is on the wrap-around side.
                for (int i = 0; i < Edge_Cut_points[CPs_Idx].CPs_Idx.Count; i++)
                {
                    p_idx = Edge_Cut_points[CPs_Idx].CPs_Idx[i];
                    cp_idx = Edge_Cut_points[CPs_Idx].p_Idx[i];
                    c_idx = Edge_Cut_points[CPs_Idx].c_Idx[i];
                    temp = Edge_Cut_points[CPs_Idx].pos[i];
                    p = TAN_points[p_idx][cp_idx];
                    l = p.TAN_line;

                    if ((cp_idx != p_idx1 || temp != pos1) &&
                       (cp_idx != p_idx2 || temp != pos2))
                    {
                        if (l.CPs_Idx[c_idx] == CPs_Idx &&
                           (temp < pos1 || temp>pos2))
                        {
                            point2_rel0 = false;
                            break;
                        }
                    }
                }
                // Exactly one side must be free. Example: pos1=2.5, pos2=5.0, and another cut at
                // 7.0 with no swap: the inner side is free, so the walk goes upward and the result
                // is 1. Had the points been swapped, the same walk would run downward from point
                // 1, giving -1.
                if ((!point1_rel0 && point2_rel0) || (point1_rel0 && !point2_rel0))
                {
                    if (point1_rel0)
                    {
                        if (Z_inverse == false)
                            return 1;
                        else
                            return -1;
                    }
                    else
                    {
                        if (Z_inverse == false)
                            return -1;
                        else
                            return 1;
                    }
                }
                // Both sides free, or both blocked, leaves the direction undecided; the caller
                // then falls back to geometric tests.
                return 0;
            }
            catch (Exception ec)
            {
                // Prefixes the method name so that nested failures read as a call chain in the
                // final message.
                throw new Exception("funCB_HalfCirclePosRel:" + ec.Message);
            }
        }

        /// <summary>
        /// Tries to form one square block between TAN line `from` (start knot cidx) and TAN line
        /// `to` (start knot to_cidx), filling BS on success. Returns false when no usable block
        /// exists in either stepping direction. On success it also raises PassCount along both
        /// stepped segments, which later calls read.
        /// </summary>
        private bool funCB_GenSquareBlock(int CPsIdx,
                                          int cpsidx, int pidx, int cidx, 
                                          int to_cpsidx, int to_pidx, int to_cidx,
                                          double S, double normal_S, 
                                          List<FillStitch.childblock> BSections,ref FillStitch.childblock BS,
                                          List<List<FillStitch.TAN_point>> TAN_points, List<FillStitch.relpeakline> Edge_Cut_points)
        {
            try
            {
                int drawidx_from, drawidx_to;
                int cidx_from, cidx_to;

                // Each candidate direction may be flipped once: idx_inverse marks that the flip is
                // spent, and degflag is the sign passed to funCB_GetStepDirect. A second rejection
                // ends the attempt with false.
                bool idx_inverse = false;
                double degflag = 1;
                bool Vibration = false;
                FillStitch.TAN_line from = TAN_points[cpsidx][pidx].TAN_line;
                FillStitch.TAN_line to = TAN_points[to_cpsidx][to_pidx].TAN_line;

                // Step values are passed by reference and set by funCB_GetStepDirect; the start
                // value only matters until that call writes them.
                drawidx_from = drawidx_to = 1;
           
                int temp, next;
                while (true)
                {
                    // Chooses how cidx and to_cidx step (drawidx_from, drawidx_to) toward the
                    // neighbouring knots for the current degflag.
                    if (funCB_GetStepDirect(from, to, cidx, to_cidx, normal_S, degflag, ref drawidx_from, ref drawidx_to) == false)
                        return false;
                    temp = cidx;
                    next = cidx + drawidx_from;
                    // The next knot on `from` is checked only when both knots are tangent points
                    // on the same contour, since only then does the segment between them lie along
                    // one contour.
                    if (from.IsTANPoint[temp] && 
                        from.IsTANPoint[next] &&
                        from.CPs_Idx[temp] == from.CPs_Idx[next])
                    {
                        Vibration = CheckVibration(0.3f, from.CPs_Idx[temp],
                                                         from.cut_knots[temp], 
                                                         from.CP_Idx[temp], from.CP_t[temp],
                                                         from.cut_knots[next],
                                                         from.CP_Idx[next], from.CP_t[next]);
                        // A segment can be passed twice, or three times when CheckVibration
                        // reports vibration between the two knots (threshold 0.3). Reaching that
                        // count means the segment is used up, so this direction is rejected.
                        if ((Vibration == false && from.PassCount[next] >= 2) ||
                            (Vibration == true && from.PassCount[next] >= 3))
                        {
                            if (idx_inverse == false)
                            {
                                idx_inverse = true;
                                degflag = -1 * degflag;
                                continue;
                            }
                            else   
                                return false;
                        }
                    }

                    // Same exhaustion test for the next knot on the `to` line.
                    temp = to_cidx;
                    next = to_cidx + drawidx_to;
                    if (to.IsTANPoint[temp] && 
                        to.IsTANPoint[next] &&
                        to.CPs_Idx[temp] == to.CPs_Idx[next])
                    {
                        Vibration = CheckVibration(0.3f, to.CPs_Idx[temp],
                                                         to.cut_knots[temp], 
                                                         to.CP_Idx[temp], to.CP_t[temp],
                                                         to.cut_knots[next],
                                                         to.CP_Idx[next], to.CP_t[next]);
                        if ((Vibration == false && to.PassCount[next] >= 2) ||
                            (Vibration == true && to.PassCount[next] >= 3))
                        {
                            if (idx_inverse == false)
                            {
                                idx_inverse = true;
                                degflag = -1 * degflag;
                                continue;
                            }
                            else
                                return false;
                        }
                    }
                    int drawidx_from1, drawidx_from2, 
                        drawidx_to1, drawidx_to2;

                    // Reset so that funCB_GetLineEndPointIdx must supply both far-end knot
                    // indices.
                    cidx_from = cidx_to = -1;

                    // Finds the far corners cidx_from and cidx_to reached from the start knots
                    // with the chosen steps; the block is bounded by these four knots.
                    if (funCB_GetLineEndPointIdx(CPsIdx, S,
                                                 from, to,
                                                 cidx, to_cidx,
                                                 drawidx_from, drawidx_to,
                                                 ref cidx_from, ref cidx_to) == false)
                        return false;

                   
                    // These four hold positions in Edge_Cut_points lists, not step values. -1
                    // marks an entry not yet found.
                    drawidx_from1 = drawidx_from2 = drawidx_to1 = drawidx_to2 = -1;

                    // Finds the two start corners in the cut list of contour CPsIdx.
                    for (int i = 0; i < Edge_Cut_points[CPsIdx].CPs_Idx.Count; i++)
                    {
                        if (Edge_Cut_points[CPsIdx].CPs_Idx[i] == cpsidx && 
                            Edge_Cut_points[CPsIdx].p_Idx[i] == pidx &&
                            Edge_Cut_points[CPsIdx].c_Idx[i] == cidx)
                            drawidx_from1 = i;

                        if (Edge_Cut_points[CPsIdx].CPs_Idx[i] == to_cpsidx && 
                            Edge_Cut_points[CPsIdx].p_Idx[i] == to_pidx && 
                            Edge_Cut_points[CPsIdx].c_Idx[i] == to_cidx)
                            drawidx_to1 = i;
                    }

                    // The far corners are looked up in the cut list of the contour that `from`
                    // reaches at cidx_from.
                    temp = from.CPs_Idx[cidx_from];
                    for (int i = 0; i < Edge_Cut_points[temp].CPs_Idx.Count; i++)
                    {
                        if (Edge_Cut_points[temp].CPs_Idx[i] == cpsidx && 
                            Edge_Cut_points[temp].p_Idx[i] == pidx && 
                            Edge_Cut_points[temp].c_Idx[i] == cidx_from)
                            drawidx_from2 = i;

                        if (Edge_Cut_points[temp].CPs_Idx[i] == to_cpsidx && 
                            Edge_Cut_points[temp].p_Idx[i] == to_pidx && 
                            Edge_Cut_points[temp].c_Idx[i] == cidx_to)
                            drawidx_to2 = i;

                    }

                    // Every corner must appear in its contour's cut list; a missing one is treated
                    // as a logic error and thrown rather than returned as false.
                    if (drawidx_from1 == -1 || drawidx_from2 == -1 || 
                        drawidx_to1 == -1 || drawidx_to2 == -1)
                        throw new Exception("funCB_GenSquareBlock發生邏輯例外，無法確認分割區塊合理性!");

                    // The two corners on a contour must be neighbours in its cut list, or the
                    // block would enclose another cut. The first and last entries also count as
                    // neighbours because the contour is closed: with 6 entries, indices 0 and 5
                    // pass but 1 and 4 fail.
                    if (Math.Abs(drawidx_from1 - drawidx_to1) > 1)
                    {
                        if (!((drawidx_from1 == 0 && drawidx_to1 == Edge_Cut_points[CPsIdx].CPs_Idx.Count - 1) || 
                              (drawidx_to1 == 0 && drawidx_from1 == Edge_Cut_points[CPsIdx].CPs_Idx.Count - 1)))
                            return false;
                    }

                    if (Math.Abs(drawidx_from2 - drawidx_to2) > 1)
                    {
                        if (!((drawidx_from2 == 0 && drawidx_to2 == Edge_Cut_points[temp].CPs_Idx.Count - 1) || 
                              (drawidx_to2 == 0 && drawidx_from2 == Edge_Cut_points[temp].CPs_Idx.Count - 1)))
                            return false;
                    }

                    // If BSections already holds a block with these corners, the other direction
                    // is tried once; a repeat after the flip gives up.
                    if (funCB_CheckBlockSetExist(BSections,
                                                 from.cut_knots[cidx], from.cut_knots[cidx_from],
                                                 to.cut_knots[to_cidx], to.cut_knots[cidx_to]) == true)
                    {
                        if (idx_inverse == true)
                            return false;
                        else
                        {
                            idx_inverse = true;
                            degflag = -1 * degflag;
                        }
                        continue;
                    }
                    break;
                }

                // A second existence check with the final corners, using the overload that takes
                // no section list.
                if (funCB_CheckBlockSetExist( from.cut_knots[cidx], from.cut_knots[cidx_from],
                                              to.cut_knots[to_cidx], to.cut_knots[cidx_to]) == true)
                    return false;
                
                PointF p;
                FillStitch.block_TANLines bs;
                // Corner order is fixed: 0 = `from` start, 1 = `from` far end, 2 = `to` start, 3 =
                // `to` far end. Later code indexes corners by these numbers.
                bs.knots = new List<PointF>();
                bs.CPs_Idx = new List<int>();
                bs.CP_Idx = new List<int>();
                bs.CP_t = new List<float>();
             
                p = from.cut_knots[cidx];
                bs.knots.Add(new PointF(p.X, p.Y));
                bs.CPs_Idx.Add(from.CPs_Idx[cidx]);
                bs.CP_Idx.Add(from.CP_Idx[cidx]);
                // Parameters are stored as absolute values, so any sign carried in CP_t is dropped
                // before positions are computed.
                bs.CP_t.Add(Math.Abs(from.CP_t[cidx]));

                p = from.cut_knots[cidx_from];
                bs.knots.Add(new PointF(p.X, p.Y));
                bs.CPs_Idx.Add(from.CPs_Idx[cidx_from]);
                bs.CP_Idx.Add(from.CP_Idx[cidx_from]);
                bs.CP_t.Add(Math.Abs(from.CP_t[cidx_from]));


                p = to.cut_knots[to_cidx];
                bs.knots.Add(new PointF(p.X, p.Y));
                bs.CPs_Idx.Add(to.CPs_Idx[to_cidx]);
                bs.CP_Idx.Add(to.CP_Idx[to_cidx]);
                bs.CP_t.Add(Math.Abs(to.CP_t[to_cidx]));

                p = to.cut_knots[cidx_to];
                bs.knots.Add(new PointF(p.X, p.Y));
                bs.CPs_Idx.Add(to.CPs_Idx[cidx_to]);
                bs.CP_Idx.Add(to.CP_Idx[cidx_to]);
                bs.CP_t.Add(Math.Abs(to.CP_t[cidx_to]));



                // rel gets one direction per side of the block: entry 0 for the side through
                // corners 0 and 2, entry 1 for the side through corners 1 and 3.
                List<int> rel = new List<int>();
                float pos1, pos2, pos3, pos4;
                int result = 0;
                int drawidx1, drawidx2;

                // When both ends of `from` lie on one contour, the order of all four corner
                // positions gives the answer, and the opposite side runs the opposite way.
                if (bs.CPs_Idx[0] == bs.CPs_Idx[1])
                {
                    pos1 = GetDrawPosition(bs.CP_Idx[0], bs.CP_t[0]);
                    pos2 = GetDrawPosition(bs.CP_Idx[1], bs.CP_t[1]);
                    pos3 = GetDrawPosition(bs.CP_Idx[2], bs.CP_t[2]);
                    pos4 = GetDrawPosition(bs.CP_Idx[3], bs.CP_t[3]);
                    result = funGetDrawIdxTrend(pos1, pos2, pos3, pos4);
                    rel.Add(result);
                    rel.Add(-1 * result);
                }
                else
                {
                    // Otherwise each side is decided on its own, first by which side of the
                    // contour is free of other cuts.
                    result = funCB_HalfCirclePosRel(bs.CPs_Idx[0], pidx, bs.CP_Idx[0], bs.CP_t[0],
                                                                   to_pidx, bs.CP_Idx[2], bs.CP_t[2], TAN_points, Edge_Cut_points);
                    // An undecided result falls back to the geometric test of
                    // funGetDrawIdxTrend_new; targetidx 0 names corner pair 0/2.
                    if (result == 0)
                    {
                        pos1 = GetDrawPosition(bs.CP_Idx[0], bs.CP_t[0]);
                        pos2 = GetDrawPosition(bs.CP_Idx[2], bs.CP_t[2]);
                        result = funGetDrawIdxTrend_new(bs.CPs_Idx[0], 0, pos1, pos2, S, bs.knots);
                    }
                    drawidx1 = result;

                    result = funCB_HalfCirclePosRel(bs.CPs_Idx[1], pidx, bs.CP_Idx[1], bs.CP_t[1],
                                                                   to_pidx, bs.CP_Idx[3], bs.CP_t[3], TAN_points, Edge_Cut_points);
                    if (result == 0)
                    {
                        pos1 = GetDrawPosition(bs.CP_Idx[1], bs.CP_t[1]);
                        pos2 = GetDrawPosition(bs.CP_Idx[3], bs.CP_t[3]);
                        result = funGetDrawIdxTrend_new(bs.CPs_Idx[1], 1, pos1, pos2, S, bs.knots);
                    }
                    drawidx2 = result;

                    // If neither side is known, the two-output overload decides both together. If
                    // one is known, the other is derived from it by the tangent-line test.
                    if (drawidx1 == 0 && drawidx2 == 0)
                        funGetDrawIdxTrend_byTAN(bs, S, ref drawidx1, ref drawidx2);
                    else
                    {
                        if (drawidx1 == 0)
                            drawidx1 = funGetDrawIdxTrend_byTAN(bs, 0, S, drawidx2);
                        else if (drawidx2 == 0)
                            drawidx2 = funGetDrawIdxTrend_byTAN(bs, 1, S, drawidx1);
                    }

                    // A side still at 0 means no direction could be settled, so no block is
                    // produced.
                    if (drawidx1 == 0 || drawidx2 == 0)
                        return false;
                    rel.Add(drawidx1);
                    rel.Add(drawidx2);
                }

                // Marks the `from` segment as used: both corners and every tangent point stepped
                // over between them get PassCount raised. The bounds test stops the walk if it
                // runs off the list before reaching cidx_from.
                temp = cidx;
                while (temp >= 0 && temp <= from.cut_knots.Count - 1)
                {
                    if ((temp == cidx || temp == cidx_from) ||
                        (from.IsTANPoint[temp] == true))
                        from.PassCount[temp]++;
                    
                    if (temp == cidx_from)
                        break;

                    temp = temp + drawidx_from;
                }

                // Same pass marking along the `to` line from to_cidx to cidx_to.
                temp = to_cidx;
                while (temp >= 0 && temp <= to.cut_knots.Count - 1)
                {
                    if ((temp == to_cidx || temp == cidx_to) ||
                        (to.IsTANPoint[temp] == true))
                        to.PassCount[temp]++;

                    if (temp == cidx_to)
                        break;

                    temp = temp + drawidx_to;
                }

                // BS is written only on success; shape 1 tags the block as the square type.
                BS.Block_TANLines = bs;
                BS.Block_Rel = rel;
                BS.Block_Shape = 1;
                return true;
            }
            catch (Exception ec)
            {
                throw new Exception("funCB_GenSquareBlock:" + ec.Message);
            }
        }

        /// <summary>
        /// Given four corner positions on one contour (corners 0..3 as in funCB_GenSquareBlock),
        /// returns 1 if, moving upward from corner 0, the next corner met is corner 2, and -1 if it
        /// is corner 1.
        /// </summary>
        private int funGetDrawIdxTrend(float pos1, float pos2, float pos3, float pos4)
        {
            int i, j, temp;
            float[] target = new float[4];
            int[] target_rel = new int[4];

            target[0] = pos1;
            target[1] = pos2;
            target[2] = pos3;
            target[3] = pos4;
            
            for (i=0;i < 4; i++)
                target_rel[i] = i;

            // Exchange sort on the positions that carries the original corner numbers along in
            // target_rel. Equal positions keep their input order.
            for (i = 0; i < 4; i++)
            {
                for (j = i + 1; j < 4; j++)
                {
                    if (target[i] > target[j])
                    {
                        float t;
                        t = target[i];
                        target[i] = target[j];
                        target[j] = t;

                        temp = target_rel[i];
                        target_rel[i] = target_rel[j];
                        target_rel[j] = temp;

                    }
                }
            }

            // Looks at the corner right after corner 0 in sorted order, wrapping to the first when
            // corner 0 is last. Example: positions 1.0, 4.0, 2.0, 3.0 sort to corners 0,2,3,1, so
            // corner 2 follows and the result is 1.
            for (i = 0; i < 4; i++)
            {
                if (target_rel[i] == 0)
                {
                    if (i + 1 < 4)
                        temp = i + 1;
                    else
                        temp = 0;

                    if (target_rel[temp] == 2)
                        return 1;
                    else if (target_rel[temp] == 1)
                        return -1;
                }
            }

            // Reached when corner 3 directly follows corner 0, which this method does not resolve.
            throw new Exception("funGetDrawIdxTrend發生邏輯例外!");

        }

        /// <summary>
        /// Decides one block side's direction geometrically. It takes two contour points derived
        /// from pos1 and pos2 and tests, for each, whether a line of slope S through it separates
        /// two corners on the opposite side of the block. Returns -1, 1, or 0 when undecided.
        /// </summary>
        private int funGetDrawIdxTrend_new(int CPs_Idx,int targetidx,
                                           float pos1,float pos2, double S, List<PointF> knot)
        {
            try
            {
                PointF[] target = CPs[CPs_Idx].ToArray();

                PointF[] p4 = new PointF[4];

                int c_length = target.Length;
                string str;
                string[] parse;

                int idx_s, idx_o;
                float cp_t;

                idx_s = idx_o = 0;

                // targetidx 0 (side through corners 0 and 2) is tested against corners 1 and 3;
                // targetidx 1 against corners 0 and 2.
                if (targetidx == 0)
                {
                    idx_s = 1;
                    idx_o = 3;
                }
                else if (targetidx == 1)
                {
                    idx_s = 0;
                    idx_o = 2;
                }
                else
                    throw new Exception("建立區塊過程中，分割線步進方向無法確認!");

                double totalL = 0;
                float d, d2;

                d = d2 = 0;

                // Gets two positions d and d2 lying between pos1 and pos2 on a contour of c_length
                // control points; failure is thrown.
                if (funBetweenTwoDrawPoint(c_length, pos1, pos2, ref totalL, ref d, ref d2) == false)
                    throw new Exception("funGetDrawIdxTrend_new:無法取得兩資料點間中間點資訊!");

                PointF cutp1, cutp2;

                cutp1 = cutp2 = new PointF();

                // A position is split at its decimal point: the integer part picks the four
                // control points starting at that index, and the fraction is the curve parameter.
                // For example, 3.25 formats as "3.25000", giving points 3..6 and t = 0.25.
                str = d2.ToString("0.00000", CultureInfo.InvariantCulture);
                parse = str.Split('.');
                int temp = Convert.ToInt32(parse[0]);
                p4[0] = target[temp];
                p4[1] = target[++temp];
                p4[2] = target[++temp];
                p4[3] = target[++temp];

                if (parse.Length == 1)
                {
                    cp_t = 0;
                    cutp1 = p4[0];
                }
                else
                {
                    str = "0." + parse[1];
                    cp_t = Convert.ToSingle(str, CultureInfo.InvariantCulture);
                    cutp1 = clsFunction.PointOfFraction(cp_t, p4);
                }


                str = d.ToString("0.00000", CultureInfo.InvariantCulture);
                parse = str.Split('.');
                temp = Convert.ToInt32(parse[0]);
                p4[0] = target[temp];
                p4[1] = target[++temp];
                p4[2] = target[++temp];
                p4[3] = target[++temp];

                if (parse.Length == 1)
                {
                    cp_t = 0;
                    cutp2 = p4[0];
                }
                else
                {
                    str = "0." + parse[1];
                    cp_t = Convert.ToSingle(str, CultureInfo.InvariantCulture);
                    cutp2 = clsFunction.PointOfFraction(cp_t, p4);
                }


                bool cal1, cal2;
                double s, t;
                int drawidx1, drawidx2;

                cal1 = cal2 = true;
                drawidx1 = drawidx2 = 0;
   

                // Absolute slopes from corner idx_s to each derived point.
                double s1 = Math.Abs((cutp1.Y - knot[idx_s].Y) / (cutp1.X - knot[idx_s].X));
                double s2 = Math.Abs((cutp2.Y - knot[idx_s].Y) / (cutp2.X - knot[idx_s].X));

                // Slopes equal to one decimal mean the two points give no distinct answer, so the
                // method stays undecided.
                if (s1.ToString("0.0") == s2.ToString("0.0"))
                {
                    return 0;
                }
                //// cutp1計算
              
                if ( s1.ToString("0.00") == S.ToString("0.00"))
                    cal1 = false;

                // A point lying along slope S from corner idx_s, to two decimals, cannot separate
                // the corners and is left out.
                if (s2.ToString("0.00") == S.ToString("0.00"))
                    cal2 = false;

                if (cal1 == false && cal2 == false)
                    return 0;

                

                // s and t are the signed sides of corners idx_s and idx_o relative to the slope-S
                // line through cutp1; S = 0 compares Y and infinite S compares X. Example: S=1,
                // corners (0,0) and (10,0), cutp1=(5,2): s = 3, t = -7, so the product is negative
                // and the line separates them.
                if (cal1 == true)
                {
                    if (S == 0)
                    {
                        s = (cutp1.Y - knot[idx_s].Y);
                        t = (cutp1.Y - knot[idx_o].Y);
                    }
                    else if (double.IsInfinity(S))
                    {
                        s = (cutp1.X - knot[idx_s].X);
                        t = (cutp1.X - knot[idx_o].X);
                    }
                    else
                    {
                        s = S * (cutp1.X - knot[idx_s].X) - (cutp1.Y - knot[idx_s].Y);
                        t = S * (cutp1.X - knot[idx_o].X) - (cutp1.Y - knot[idx_o].Y);
                    }

                    // Opposite sides give -1, same side gives 1, and a corner exactly on the line
                    // leaves the result undecided.
                    if (s * t < 0)
                        drawidx1 = -1;
                    else if (s * t > 0)
                        drawidx1 = 1;
                    else
                        return 0;
                }

                if (cal2 == true)
                {
                    if (S == 0)
                    {
                        s = (cutp2.Y - knot[idx_s].Y);
                        t = (cutp2.Y - knot[idx_o].Y);
                    }
                    else if (double.IsInfinity(S))
                    {
                        s = (cutp2.X - knot[idx_s].X);
                        t = (cutp2.X - knot[idx_o].X);
                    }
                    else
                    {
                        s = S * (cutp2.X - knot[idx_s].X) - (cutp2.Y - knot[idx_s].Y);
                        t = S * (cutp2.X - knot[idx_o].X) - (cutp2.Y - knot[idx_o].Y);
                    }

                    if (s * t < 0)
                        drawidx2 = -1;
                    else if (s * t>0)
                        drawidx2 = 1;
                    else
                        return 0;
                }

                int result= 0 ;
                // With both points tested, only a disagreement decides: cutp1 separating (−1) with
                // cutp2 not gives -1, the reverse gives 1, and agreement gives 0.
                if (cal1 == true && cal2 == true)
                {
                    if ((drawidx1 >= 0 && drawidx2 <= 0) || (drawidx1 <= 0 && drawidx2 >= 0))
                    {
                        if (drawidx1 < 0)
                            result = 1;
                        else
                            result = 2;
                    }
                    if (result == 1)
                        return -1;
                    else if (result == 2)
                        return 1;
                    else
                        return 0;
                }
                else if (cal1 == true)
                    return drawidx1;
                else if (cal2 == true)
                    return drawidx2;

                // Reached only when neither point was tested.
                return 0;
            }
            catch (Exception ec)
            {
                throw new Exception("funGenDrawIdxTrend:" + ec.Message);
            }
        }

        /// <summary>
        /// Derives one side's direction (idx 0: corners 0/2, idx 1: corners 1/3) from the other
        /// side's known direction other_rel. It casts a slope-S line from a point cut1 on this
        /// side, finds where it meets this contour again (cut2) and the other contour (cut3), then
        /// compares their order. Returns 1, -1 or 0.
        /// </summary>
        private int funGetDrawIdxTrend_byTAN(FillStitch.block_TANLines BS, int idx, double S, int other_rel)
        {
            try
            {
                int s_idx, s_idx_else, o_idx, o_idx_else;

                // s_ corners belong to the side being decided, o_ corners to the known side.
                if (idx == 0)
                {
                    s_idx = 0;
                    s_idx_else = 2;
                    o_idx = 1;
                    o_idx_else = 3;
                }
                else
                {
                    s_idx = 1;
                    s_idx_else = 3;
                    o_idx = 0;
                    o_idx_else = 2;
                }

                float s_pos = GetDrawPosition(BS.CP_Idx[s_idx], BS.CP_t[s_idx]);
                float s_pos2 = GetDrawPosition(BS.CP_Idx[s_idx_else], BS.CP_t[s_idx_else]);
                float o_pos = GetDrawPosition(BS.CP_Idx[o_idx], BS.CP_t[o_idx]);
                float o_pos2 = GetDrawPosition(BS.CP_Idx[o_idx_else], BS.CP_t[o_idx_else]);
                int cp_count = this.CPs[BS.CPs_Idx[s_idx]].Count;

                float temp, temp2;

                double totalL = 0;

                temp = temp2 = 0;

                // Gets a point between the two corners of this side. temp2 fills the slot that
                // funGetDrawIdxTrend_new names d, and cut1 is built from it.
                if (funBetweenTwoDrawPoint(cp_count, s_pos, s_pos2, ref totalL, ref temp2, ref temp) == false)
                    throw new Exception("funGetDrawIdxTrend_new:無法取得兩資料點間中間點資訊!");

                //一個點
                int cps_temp = BS.CPs_Idx[s_idx];
                PointF[] target = CPs[cps_temp].ToArray();
                PointF[] p4 = new PointF[4];

                string str, str2, str3;
                string[] parse, parse2, parse3;
                int temp_Int;
                
                PointF cut1;
                PointF cut2;
                PointF cut3;
                cut1 = new PointF();
                cut2 = new PointF();
                cut3 = new PointF();

                

                // Same integer/fraction split as in funGetDrawIdxTrend_new, turning the position
                // into the point cut1.
                str = temp2.ToString("0.00000", CultureInfo.InvariantCulture);
                parse = str.Split('.');
                temp_Int = Convert.ToInt32(parse[0]);
                p4[0] = target[temp_Int];
                p4[1] = target[++temp_Int];
                p4[2] = target[++temp_Int];
                p4[3] = target[++temp_Int];

                float cp_t;
                if (parse.Length == 1)
                {
                    cp_t = 0;
                    cut1 = p4[0];
                }
                else
                {
                    str = "0." + parse[1];
                    cp_t = Convert.ToSingle(str, CultureInfo.InvariantCulture);
                    cut1 = clsFunction.PointOfFraction(cp_t, p4);
                }

                PointF[] TanLine_Point = new PointF[3];
                float[] TanLine_cp_t = new float[3];
                int intersectionCount = 0;
                PointF intersectionPt;

                bool findintersection = false;

                // Walks every segment of this contour from the start; temp_Int advances by 3 per
                // segment, so neighbouring segments share an end point.
                temp_Int = 0;

                do
                {
                    p4[0] = target[temp_Int];
                    p4[1] = target[++temp_Int];
                    p4[2] = target[++temp_Int];
                    p4[3] = target[++temp_Int];

                    // CheckIntersection tests whether the slope-S line through cut1 meets this
                    // segment; CubicEquationSolver then returns the crossings with their
                    // parameters.
                    if (clsFunction.CheckIntersection(p4, cut1, S, out intersectionPt) == true)
                    {
                        intersectionCount = clsFunction.CubicEquationSolver(p4, S, cut1,
                                                                            out TanLine_Point,
                                                                            out TanLine_cp_t);
                        if (intersectionCount > 0)
                        {
                            for (int i = 0; i < intersectionCount; i++)
                            {
                                // Skips the crossing at cut1 itself and any within 1 unit of it.
                                if (TanLine_Point[i] != cut1 &&
                                    clsFunction.GetTwoPointDistance(TanLine_Point[i], cut1) > 1)
                                {
                                    float cp_t_s = (float)temp_Int - 3 + TanLine_cp_t[i];

                                    // The position of a crossing is segment start plus parameter.
                                    // Crossings inside this side's own stretch, from s_pos to
                                    // s_pos2 (wrapping when s_pos > s_pos2), are skipped, so cut2
                                    // lies elsewhere on the contour.
                                    if (!(s_pos < s_pos2 && cp_t_s > s_pos && cp_t_s < s_pos2) &&
                                        !(s_pos > s_pos2 && (cp_t_s > s_pos || cp_t_s < s_pos2)))
                                    {
                                        cut2 = new PointF(TanLine_Point[i].X, TanLine_Point[i].Y);
                                        findintersection = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    if (findintersection == true)
                        break;

                }
                while (temp_Int < target.Length-1);

                // Without cut2 there is nothing to compare.
                if (findintersection == false)
                    return 0;


                //////第二點
                findintersection = false;

                // Now searches the other side's contour for cut3, walking from o_pos toward o_pos2
                // in direction other_rel.
                cps_temp = BS.CPs_Idx[o_idx];
                target = CPs[cps_temp].ToArray();


                str2 = o_pos.ToString("0.00000", CultureInfo.InvariantCulture);
                parse2 = str2.Split('.');

                int temp_Int2 = Convert.ToInt32(parse2[0]);
                int target_p4_idx1;
                float minlimit,maxlimit;
                // minlimit is the start parameter within the first segment. For a backward walk
                // the index moves 3 ahead, because that walk reads a segment from its end index
                // downward.
                if (parse2.Length == 2)
                {
                    minlimit = Convert.ToSingle("0." + parse2[1], CultureInfo.InvariantCulture);
                    if (other_rel == -1)
                        temp_Int2 = temp_Int2 + 3;
                }
                else
                { 
                    if(other_rel==1)
                        minlimit = 0;
                    else
                        minlimit = 1;
                }

                // maxlimit is the end parameter within the last segment. For a forward walk
                // temp_Int3 moves 3 ahead, because the forward walk leaves its index at the
                // segment's end.
                str3 = o_pos2.ToString("0.00000", CultureInfo.InvariantCulture);
                parse3 = str3.Split('.');

                int temp_Int3 = Convert.ToInt32(parse3[0]);

                if (parse3.Length == 2)
                {
                    maxlimit = Convert.ToSingle("0." + parse3[1], CultureInfo.InvariantCulture);
                    if (other_rel == 1)
                        temp_Int3 = temp_Int3 + 3;
                }
                else
                {
                    if(other_rel==1)
                        maxlimit =1;
                    else
                        maxlimit = 0;
                }
                // An end at the contour's last point is taken as its first point (the two coincide),
                // so that the walk, which never lands on that index, can stop there.
                if (other_rel == 1 && temp_Int3 == target.Length + 2)
                    temp_Int3 = 3;
                else if (other_rel == -1 && temp_Int3 == target.Length - 1)
                    temp_Int3 = 0;

                target_p4_idx1 = temp_Int2;

                bool first = true; ;
                bool pt_deny=false;

                // Forward walks wrap to index 0 and backward walks to the last index, so the
                // search can pass the contour's start. The loop always reads at least one segment
                // and stops after the segment ending at temp_Int3.
                do
                {
                    if (other_rel == 1)
                    {
                        if (!(target_p4_idx1 < target.Length - 1))
                            target_p4_idx1 = 0;

                        p4[0] = target[target_p4_idx1];
                        p4[1] = target[++target_p4_idx1];
                        p4[2] = target[++target_p4_idx1];
                        p4[3] = target[++target_p4_idx1];
                    }
                    else
                    {
                        if (!(target_p4_idx1 > 0))
                            target_p4_idx1 = target.Length - 1;

                        p4[3] = target[target_p4_idx1];
                        p4[2] = target[--target_p4_idx1];
                        p4[1] = target[--target_p4_idx1];
                        p4[0] = target[--target_p4_idx1];
                    }

                    if (clsFunction.CheckIntersection(p4, cut1, S, out intersectionPt) == true)
                    {
                        intersectionCount = clsFunction.CubicEquationSolver(p4, S, cut1,
                                                                            out TanLine_Point,
                                                                            out TanLine_cp_t);
                        if (intersectionCount > 0)
                        {
                            for (int i = 0; i < intersectionCount; i++)
                            {
                                pt_deny = false;

                                // In the first segment a crossing counts only if it lies ahead of
                                // the start parameter in the walk direction.
                                if (first == true)
                                {
                                    if ((other_rel == -1 && Math.Abs(TanLine_cp_t[i]) <= minlimit) ||
                                        (other_rel == 1 && Math.Abs(TanLine_cp_t[i]) >= minlimit))
                                        pt_deny = true;
                                }
                                
                                // In the last segment a crossing counts only if it lies before the
                                // end parameter. This overrides the first-segment decision when
                                // both are the same segment; segments in between accept any
                                // crossing.
                                if (target_p4_idx1 == temp_Int3 )
                                {
                                    if ((other_rel == -1 && Math.Abs(TanLine_cp_t[i])>=maxlimit)||
                                        (other_rel==1 && Math.Abs(TanLine_cp_t[i])<=maxlimit))
                                        pt_deny = true;
                                    else
                                        pt_deny = false;
                                }
                                else if(first==false)
                                {
                                    pt_deny = true;
                                }
                                // pt_deny set to true here marks the crossing as accepted; the
                                // first accepted crossing becomes cut3.
                                if (pt_deny == true)
                                {
                                    
                                    cut3 = new PointF(TanLine_Point[i].X, TanLine_Point[i].Y);
                                    findintersection = true;
                                    break;
                                }
                            }
                        }
                    }
                    first = false;

                    if (findintersection == true)
                        break;
                }
                while (target_p4_idx1 != temp_Int3);

                // BL_s is the slope perpendicular to S, with 0 and infinity swapped for the
                // horizontal and vertical cases.
                double BL_s;
                if (S == 0)
                    BL_s = double.PositiveInfinity;
                else if (double.IsInfinity(S))
                    BL_s = 0;
                else
                    BL_s = (-1) * (1 / S);



                if (findintersection == false)
                    return 0;

                // c and d give the sides of cut2 and cut3 relative to the perpendicular line
                // through cut1. Since cut2 and cut3 are crossings of the slope-S line through
                // cut1, this compares their order along it.
                double c, d;
                if (BL_s == 0)
                {
                    c = (cut1.Y - cut2.Y);
                    d = (cut1.Y - cut3.Y);
                }
                else if (double.IsInfinity(BL_s))
                {
                    c = (cut1.X - cut2.X);
                    d = (cut1.X - cut3.X);
                }
                else
                {
                    c = BL_s * (cut1.X - cut2.X) - (cut1.Y - cut2.Y);
                    d = BL_s * (cut1.X - cut3.X) - (cut1.Y - cut3.Y);
                }

                // cut2 and cut3 on opposite sides means cut1 lies between them, giving 1. Example
                // with S = 0 (vertical BL_s): cut1.X=5, cut2.X=2, cut3.X=9 gives c = 3, d = -4, so
                // the result is 1.
                if (c * d < 0)
                    return 1;

                // Second test: the sides of cut1 and cut3 relative to the perpendicular through
                // cut2.
                if (BL_s == 0)
                {
                    c = (cut1.Y - cut2.Y);
                    d = (cut3.Y - cut2.Y);
                }
                else if (double.IsInfinity(BL_s))
                {
                    c = (cut1.X - cut2.X);
                    d = (cut3.X - cut2.X);
                }
                else
                {
                    c = BL_s * (cut1.X - cut2.X) - (cut1.Y - cut2.Y);
                    d = BL_s * (cut3.X - cut2.X) - (cut3.Y - cut2.Y);
                }

                // Opposite sides here mean cut2 lies between cut1 and cut3, giving -1.
                if (c * d < 0)
                    return -1;

                // Any other arrangement, or a point exactly on a perpendicular, leaves the side
                // undecided.
                return 0;
            }
            catch (Exception ec)
            {
                // Prefixes a method tag to the inner message, as the other methods here do.
                throw new Exception("funGenDrawIdxTrend_byTAN:" + ec.Message);
            }
        }
    }
}
