/*
 * Builds tangent ("TAN") data for contour pieces made of chained cubic Bezier segments, then
 * groups cut points into child blocks. GenTANPoints collects the points on one piece where the
 * slope solver reports slope S, plus every segment end, and drops any point within 1.0 of one
 * already kept. GenTANLines casts a line of slope S through every stored TAN point and records
 * where it crosses one piece's segments. CheckVibration, with GetDrawPosition ordering curve
 * positions, rejects crossings that merely hug the curve near their own TAN point. GenBlockObjects
 * pairs the recorded cut points of each edge line into blocks, with shared state in CPs and in
 * TAN_points, which is indexed by piece and then by point.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Drawing;
using CommonLib;

namespace PicStitch
{
    public partial class Underlay_Block : UnderlayStitch
    {
        /// <summary>
        /// Each Edge_Cut_points entry yields at most one group of child blocks, which is appended
        /// to ChildBlocks only if it ends up non-empty.
        /// </summary>
        private void GenBlockObjects(double S, double normal_S, List<FillStitch.relpeakline> Edge_Cut_points, List<List<FillStitch.TAN_point>> TAN_points, ref FillStitch.childblocks ChildBlocks)
        {
            try
            {
                for (int k = 0; k < Edge_Cut_points.Count; k++)
                {
                    if (Edge_Cut_points[k].CPs_Idx.Count > 0)
                    {
                        // chs collects the blocks for this edge line; it is handed to both block
                        // builders, so later candidates can be judged against blocks already made.
                        List<FillStitch.childblock> chs = new List<FillStitch.childblock>(1);

                        // The half-circle pre-check runs before any pairing, so blocks it adds are
                        // already in chs when the square blocks are tried.
                        funCB_PreCheckHalfCircleBlock(ref chs, Edge_Cut_points[k], TAN_points, Edge_Cut_points);

                        FillStitch.childblock ch;
                        bool bol_GenBlock;
                        int i1, j1, c_Idx1;
                        int i2, j2, c_Idx2;
                        FillStitch.TAN_point tan_point1, tan_point2;
                        FillStitch.TAN_line tan_line1, tan_line2;

                        for (int l = 0; l < Edge_Cut_points[k].CPs_Idx.Count; l++)
                        {
                            // CPs_Idx, p_Idx and c_Idx are parallel lists indexed by l; the first
                            // two address TAN_points[i][j], and c_Idx is checked together with
                            // that point's TAN line.
                            i1 = Edge_Cut_points[k].CPs_Idx[l];
                            j1 = Edge_Cut_points[k].p_Idx[l];
                            c_Idx1 = Edge_Cut_points[k].c_Idx[l];
                            tan_point1 = TAN_points[i1][j1];
                            tan_line1 = tan_point1.TAN_line;

                            if (funValidCutNodeAndLine(tan_line1, c_Idx1))
                            {
                                // Pairs are ordered, so both (l, m) and (m, l) are offered to
                                // funCB_GenSquareBlock; three cut points give up to six attempts.
                                for (int m = 0; m < Edge_Cut_points[k].CPs_Idx.Count; m++)
                                {
                                    if (l != m)
                                    {
                                        i2 = Edge_Cut_points[k].CPs_Idx[m];
                                        j2 = Edge_Cut_points[k].p_Idx[m];
                                        c_Idx2 = Edge_Cut_points[k].c_Idx[m];
                                        tan_point2 = TAN_points[i2][j2];
                                        tan_line2 = tan_point2.TAN_line;

                                        if (funValidCutNodeAndLine(tan_line2, c_Idx2))
                                        {
                                            ch = new FillStitch.childblock(1);
                                            // Two cut points on the same TAN point are never
                                            // paired, even when their c_Idx values differ.
                                            if (!((i1 == i2) && (j1 == j2)))
                                            {
                                                bol_GenBlock = funCB_GenSquareBlock(k, i1, j1, c_Idx1, i2, j2, c_Idx2, S, normal_S, chs, ref ch, TAN_points, Edge_Cut_points);
                                                if (bol_GenBlock) chs.Add(ch);
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        if (chs.Count > 0) ChildBlocks.Add(chs);
                    }
                }
            }
            catch (Exception ex)
            {
                // The rethrow puts the method name in front of the inner message, so a failure
                // deep in a call chain reads as a chain of names; the original exception type is
                // not kept.
                throw new Exception("GenBlockObjects:" + ex.Message);
            }
        }

        private List<FillStitch.TAN_point> GenTANPoints(double S, int CPs_Idx)
        {
            try
            {
                List<FillStitch.TAN_point> list_tan = new List<FillStitch.TAN_point>();
                FillStitch.TAN_point tan_point = new FillStitch.TAN_point(1);

                // The piece is a chain of cubic segments that share ends: points 0–3 form the
                // first segment and 3–6 the second, so segment j-3..j ends where the next begins.
                PointF[] CP_array = CPs[CPs_Idx].ToArray();
                PointF[] CT = new PointF[4];
                PointF p = new PointF();
                // The loop starts at j = 3, so an array with fewer than four points produces no
                // segment and an empty list.
                if (CP_array.Length > 1)
                {
                    bool has_p1, has_p4, bol;
                    double dis;
                    for (int j = 3; j < CP_array.Length; j = j + 3)
                    {
                        CT[0] = CP_array[j - 3];
                        CT[1] = CP_array[j - 2];
                        CT[2] = CP_array[j - 1];
                        CT[3] = CP_array[j];

                        double[] t = null;
                        has_p1 = has_p4 = false;

                        // Only solver parameters inside [0, 1] are used; the rest lie outside this
                        // segment.
                        clsFunction.BezierSlopeSolver(CT, (float)S, out t);
                        if (t != null)
                        {
                            if (t.Length > 0)
                            {
                                for (int i = 0; i < t.Length; i++)
                                {
                                    if (t[i] != double.NaN && t[i] >= 0 && t[i] <= 1)
                                    {
                                        // Parameters of exactly 0 or 1 take the control point
                                        // itself and set a flag, so the endpoint checks further
                                        // down do not add that end again.
                                        if (t[i] == 0)
                                        {
                                            p = new PointF(CT[0].X, CT[0].Y);
                                            has_p1 = true;
                                        }
                                        else if (t[i] == 1)
                                        {
                                            p = new PointF(CT[3].X, CT[3].Y);
                                            has_p4 = true;
                                        }
                                        else p = clsFunction.PointOfFraction((float)t[i], CT);
                                        bol = false;
                                        // A candidate is dropped if it lies within 1.0 of any
                                        // point already kept, from this or an earlier segment.
                                        for (int k = list_tan.Count - 1; k >= 0; k--)
                                        {
                                            dis = clsFunction.GetTwoPointDistance(list_tan[k].P, p);
                                            if (dis <= 1.0)
                                            {
                                                bol = true;
                                                break;
                                            }
                                        }

                                        if (bol == false)
                                        {
                                            tan_point = new FillStitch.TAN_point(1);

                                            tan_point.P = new PointF(p.X, p.Y);
                                            tan_point.CPs_Idx = CPs_Idx;
                                            // CP_Idx holds the index of the segment's first
                                            // control point, so (CP_Idx, CP_t) locates the point
                                            // on the piece; CheckVibration and GetDrawPosition
                                            // read positions in this form.
                                            tan_point.CP_Idx = j - 3;
                                            tan_point.CP_t = (float)t[i];

                                            list_tan.Add(tan_point);
                                        }

                                    }
                                }
                            }
                        }

                        // The segment start is added even when the solver found no slope match
                        // there, unless a kept point is within 1.0 of it.
                        if (has_p1 == false)
                        {
                            p = new PointF(CT[0].X, CT[0].Y);

                            bol = false;
                            for (int k = list_tan.Count - 1; k >= 0; k--)
                            {
                                dis = clsFunction.GetTwoPointDistance(list_tan[k].P, p);
                                if (list_tan[k].P == p || dis <= 1.0)
                                {
                                    bol = true;
                                    break;
                                }
                            }

                            if (bol == false)
                            {
                                tan_point = new FillStitch.TAN_point(1);

                                tan_point.P = new PointF(p.X, p.Y);
                                tan_point.CPs_Idx = CPs_Idx;
                                tan_point.CP_Idx = j - 3;
                                tan_point.CP_t = 0f;

                                list_tan.Add(tan_point);
                            }
                        }

                        if (has_p4 == false)
                        {
                            // Because the end of one segment is kept before the next segment's
                            // start is tested, a shared end is stored as (previous segment, t 1),
                            // and the matching (next segment, t 0) is dropped as a duplicate.
                            p = new PointF(CT[3].X, CT[3].Y);
                            bol = false;
                            for (int k = list_tan.Count - 1; k >= 0; k--)
                            {
                                dis = clsFunction.GetTwoPointDistance(list_tan[k].P, p);
                                if (dis <= 1.0)
                                {
                                    bol = true;
                                    break;
                                }
                            }

                            if (bol == false)
                            {
                                tan_point = new FillStitch.TAN_point(1);

                                tan_point.P = new PointF(p.X, p.Y);
                                tan_point.CPs_Idx = CPs_Idx;
                                tan_point.CP_Idx = j - 3;
                                tan_point.CP_t = 1f;

                                list_tan.Add(tan_point);
                            }
                        }
                    }
                }
                return list_tan;
            }
            catch (Exception ex)
            {
                throw new Exception("GenTANPoints:" + ex.Message);
            }
        }

        private bool CheckSameSideKnots(PointF P, double S, PointF knot1, PointF knot2)
        {
            try
            {
                float a, b = 0;
                a = b = 0;
                // a and b are the signed offsets of the two knots from the line through P with
                // slope S. For P (0,0), S 1, knot1 (2,0) and knot2 (0,2), a is 2 and b is -2, so
                // they are on opposite sides.
                a = (float)S * (knot1.X - P.X) - (knot1.Y - P.Y);
                b = (float)S * (knot2.X - P.X) - (knot2.Y - P.Y);

                // The product is positive only when both knots are strictly on the same side; a
                // knot lying on the line gives zero and returns false.
                if (a * b > 0) return true;

                return false;
            }
            catch (Exception ex)
            {
                throw new Exception("CheckSameSideKnots:" + ex.Message);
            }
        }

        /// <summary>
        /// 檢查是否有震盪的TAN線
        /// 確認提綱線是震盪的方式是，找該TAN線和此Contour Piece的距離，是否有超過thres的距離
        /// 起始點不能包含，因為這樣會每條TAN線都震盪
        /// </summary>
        private bool CheckVibration(float thres, int CPs_Idx, PointF P1, int idx1, float idx_t1, PointF P2, int idx2, float idx_t2)
        {
            // Samples the piece at steps of 0.1 in t along one arc between the two positions and
            // measures each sample's distance to the line P1–P2. If some sample reaches thres, it
            // sweeps the other arc around the closed contour and returns whether that arc reaches
            // thres too.
            try
            {
                PointF[] CP_array = CPs[CPs_Idx].ToArray();
                PointF[] CT = new PointF[4];

                PointF p = new PointF();
                double dis, mindis;
                bool has_other_side = false;
                bool has_vib = false;
                mindis = -1;

                float draw_idx1, draw_idx2, increment, small_t, big_t; int small_idx, big_idx;
                // GetDrawPosition turns (segment index, t) into one number, so the two ends can be
                // ordered along the piece.
                draw_idx1 = GetDrawPosition(idx1, idx_t1);
                draw_idx2 = GetDrawPosition(idx2, idx_t2);

                increment = 0.1f;
                // Equal positions fall to the else branch, which makes position 2 the small end.
                if (draw_idx1 < draw_idx2)
                {
                    small_idx = idx1;
                    big_idx = idx2;
                    small_t = idx_t1;
                    big_t = idx_t2;
                }
                else
                {
                    small_idx = idx2;
                    big_idx = idx1;
                    small_t = idx_t2;
                    big_t = idx_t1;
                }

                //調整掃描起始點:假使是t==1
                if (small_t == 1)
                {
                    // A t of 1 is the same point as t 0 on the next segment, which GetDrawPosition
                    // also gives as idx + 3, so the sweep start is moved there.
                    small_idx += 3;
                    small_t = 0;
                }

                int i = small_idx;
                float t = small_t;

                has_other_side = false;

                Boolean bol_check_other_side_check_completed;

                while (true)
                {
                    // A segment starting at i needs points i..i+3, so once that runs past the
                    // array the sweep wraps to segment 0, treating the piece as closed. With 7
                    // points, segments start at 0 and 3, and i = 6 wraps to 0.
                    if (i + 3 >= CP_array.Length)
                        i = 0;

                    // Reaching the far end's segment ends the sweep at big_t instead of at t 1.
                    if (i == big_idx)
                        has_other_side = true;

                    // The three pre-increments leave i on the next segment's start, ready for the
                    // next pass.
                    CT[0] = CP_array[i];
                    CT[1] = CP_array[++i];
                    CT[2] = CP_array[++i];
                    CT[3] = CP_array[++i];
                    // The first sample is taken one step past small_t, so the start point itself
                    // is never measured; the far end is measured because the test is t <= big_t.
                    t += increment;
                    t = float.Parse(t.ToString());
                    while ((!has_other_side && t <= 1) || (has_other_side && t <= big_t))
                    {
                        p = clsFunction.PointOfFraction(t, CT);

                        // Distance from the sample to the straight line through the two positions;
                        // reaching thres counts as the curve swinging away from that line.
                        dis = clsFunction.GetPointToLineDistance(p, P1, P2);
                        if (mindis == -1 || dis < mindis)
                            mindis = dis;

                        if (dis >= thres)
                        {
                            has_vib = true;
                            break;
                        }

                        t += increment;
                        t = float.Parse(t.ToString());
                    }
                    // Starting at -0.1 makes the next segment's first sample, after the increment,
                    // land on t 0.
                    t = -0.1f;
                    if (has_vib == true)
                    {
                        break;
                    }
                    if (has_other_side)
                    {
                        break;
                    }
                }

                // When both ends share a segment, the reverse sweep must not stop on its first
                // segment, which it would otherwise reach at once. Leaving the flag true for that
                // first check sends the sweep all the way around the piece.
                bol_check_other_side_check_completed = true;
                if (small_idx != big_idx) bol_check_other_side_check_completed = false;

                if (has_vib == true)//檢查是那個面
                {
                    // Second sweep covers the other arc, from the far end forward through the wrap
                    // back to the near end.
                    has_vib = false;
                    has_other_side = false;
                    i = big_idx;
                    t = big_t;
                    mindis = -1;
                    while (true)
                    {
                        if (i + 3 >= CP_array.Length)
                            i = 0;

                        if (bol_check_other_side_check_completed == false)
                        {
                            if (i == small_idx)
                                has_other_side = true;
                        }
                        // Cleared after the first segment, so on later segments reaching small_idx
                        // does end the sweep.
                        bol_check_other_side_check_completed = false;

                        CT[0] = CP_array[i];
                        CT[1] = CP_array[++i];
                        CT[2] = CP_array[++i];
                        CT[3] = CP_array[++i];
                        t += increment;
                        t = float.Parse(t.ToString());
                        while ((!has_other_side && t <= 1) || (has_other_side && t <= small_t))
                        {
                            p = clsFunction.PointOfFraction(t, CT);

                            dis = clsFunction.GetPointToLineDistance(p, P1, P2);
                            if (mindis == -1 || dis < mindis)
                                mindis = dis;
                            if (dis >= thres)
                            {
                                has_vib = true;
                                break;
                            }

                            t += increment;
                            t = float.Parse(t.ToString());
                        }
                        t = -0.1f;
                        if (has_vib == true)
                        {
                            break;
                        }
                        if (has_other_side)
                        {
                            break;
                        }
                    }
                    // True only when both arcs have a sample at least thres from the line; a first
                    // arc that stays within thres returns false below without the second sweep.
                    return has_vib;
                }

                return has_vib;
            }
            catch (Exception ex)
            {
                throw new Exception("CheckVibration:" + ex.Message);
            }
        }

        private float GetDrawPosition(int drawIdx, float drawT)
        {
            // Example: segment 3 at t 0.5 gives 3.5, and segment 3 at t 1 gives 6, the same value
            // as segment 6 at t 0. A negative t adds its absolute value.
            float tmpRet = drawIdx;

            if (drawT == 1)
                tmpRet = tmpRet + 3;
            else if (drawT >= 0)
                tmpRet = tmpRet + drawT;
            else if (drawT < 0)
                tmpRet = tmpRet + -1 * drawT;

            return tmpRet;
        }

        /// <summary>
        /// 找出TAN線的直線和CP曲線是否相交，較將相交點紀錄至TAN線相交點的Collection內。
        /// </summary>
        private void GenTANLines(double S, int CPs_Idx, ref List<List<FillStitch.TAN_point>> TAN_points)
        {
            try
            {
                int i, j, k, knot_count, n;
                // Only segments of piece CPs_Idx are crossed, but TAN points from every piece are
                // tested against them, and the results are written into those points' TAN lines.
                PointF[] CP_array = CPs[CPs_Idx].ToArray();
                PointF[] CT = new PointF[4];
                PointF p = new PointF();
                FillStitch.TAN_point tan;
                tan = new FillStitch.TAN_point();
                // At least four points are needed for one cubic segment.
                if (CP_array.Length > 3)
                {
                    //j is control points Idx
                    for (j = 3; j < CP_array.Length; j = j + 3)
                    {
                        CT[0] = CP_array[j - 3];
                        CT[1] = CP_array[j - 2];
                        CT[2] = CP_array[j - 1];
                        CT[3] = CP_array[j];

                        double Line_K;
                        bool CT_line = false;

                        if (clsFunction.CheckBezierIsLine(CT, 0.5, out Line_K))
                        {
                            // A segment that is straight with slope S, within about 1e-4 or
                            // vertical on both sides, lies along the TAN direction and is skipped
                            // entirely.
                            if (Math.Abs(Line_K - S) < 0.00009999999747378752 || (double.IsInfinity(Line_K) && double.IsInfinity(S)))
                            {
                                CT_line = true;
                            }
                        }
                        if (CT_line == false)
                        { //檢查是否為直線的三分型必須要先做，
                          //不然會節點橫生、雜亂無章。
                            for (i = 0; i < TAN_points.Count; i++)
                            {
                                if (TAN_points[i].Count > 0)
                                {
                                    for (k = 0; k < TAN_points[i].Count; k++)
                                    {
                                        tan = TAN_points[i][k];

                                        // CheckIntersection screens the segment first; only then
                                        // does the cubic solver compute the crossings.
                                        if (clsFunction.CheckIntersection(CT, tan.P, S, out p))
                                        {
                                            PointF[] tanKnots = new PointF[3];
                                            float[] tanParms = new float[3];
                                            int knot_cnt = 0;
                                            // The solver returns up to three crossings;
                                            // tanKnots[n] and tanParms[n] describe the same
                                            // crossing.
                                            knot_cnt = clsFunction.CubicEquationSolver(CT, S, tan.P, out tanKnots, out tanParms);
                                            if (knot_cnt > 0)
                                            {
                                                for (n = 0; n < knot_cnt; n++)
                                                {
                                                    bool bol_chkIsTANpoint = true;
                                                    bool bol_CheckTANVibration = true;
                                                    double minVibDist = 0;
                                                    //檢查是否來處同一個cp 如果是需要做震盪距離檢查
                                                    if (tan.CPs_Idx == CPs_Idx)
                                                    {
                                                        // A crossing equal to the TAN point after rounding
                                                        // to two decimals is the tangency point itself, not
                                                        // a cut, and is rejected.
                                                        if (tan.P.X.ToString("0.00") == tanKnots[n].X.ToString("0.00")
                                                            && tan.P.Y.ToString("0.00") == tanKnots[n].Y.ToString("0.00"))
                                                            bol_chkIsTANpoint = false;
                                                        else
                                                        {
                                                            // A threshold of 1 and a cutoff of 5 apply: a
                                                            // crossing 3 units from its TAN point, with no curve
                                                            // sample reaching 1 unit from the line, is dropped.
                                                            // A crossing 8 units away is kept either way.
                                                            bol_CheckTANVibration = CheckVibration(1f, CPs_Idx, tan.P, tan.CP_Idx, tan.CP_t, tanKnots[n], j - 3, tanParms[n]);
                                                            minVibDist = clsFunction.GetTwoPointDistance(tan.P, tanKnots[n]);
                                                            if (!bol_CheckTANVibration && minVibDist < 5)
                                                                bol_chkIsTANpoint = false;
                                                        }
                                                    }
                                                    if (bol_chkIsTANpoint)
                                                    {
                                                        //紀錄目前待處理TAN線是否有含其他相交點
                                                        bool bol_test_tan_line_cut_knots = false;
                                                        //檢查該TAN線的紀錄內是否有重複
                                                        List<PointF> test_cut_knots = tan.TAN_line.cut_knots;
                                                        // Duplicate check uses exact PointF equality, so
                                                        // crossings that differ by tiny float amounts are
                                                        // both recorded.
                                                        if (test_cut_knots.Count > 0)
                                                        {
                                                            foreach (PointF cutPoint in test_cut_knots)
                                                            {
                                                                if (tanKnots[n] == cutPoint)
                                                                {
                                                                    bol_test_tan_line_cut_knots = true;
                                                                    break;
                                                                }
                                                            }
                                                        }
                                                        bool bol_is_TanPoint = false;

                                                        // IsTANPoint marks a crossing that exactly equals a
                                                        // TAN point of this piece; TAN_points must already
                                                        // hold a list at index CPs_Idx.
                                                        for (knot_count = 0; knot_count < TAN_points[CPs_Idx].Count; knot_count++)
                                                        {
                                                            //檢查目前處理的線是否在過往為相交線
                                                            FillStitch.TAN_point knot_tan = TAN_points[CPs_Idx][knot_count];
                                                            if (knot_tan.P.X == tanKnots[n].X && knot_tan.P.Y == tanKnots[n].Y)
                                                            {
                                                                bol_is_TanPoint = true;
                                                                break;
                                                            }
                                                        }

                                                        // The seven lists on the TAN line are parallel and
                                                        // are appended together, so index c in cut_knots
                                                        // matches index c in each of the others.
                                                        // illegal_count and PassCount start at 0.
                                                        if (bol_test_tan_line_cut_knots == false)
                                                        {
                                                            TAN_points[i][k].TAN_line.cut_knots.Add(tanKnots[n]);
                                                            TAN_points[i][k].TAN_line.CPs_Idx.Add(CPs_Idx);
                                                            TAN_points[i][k].TAN_line.CP_Idx.Add(j - 3);
                                                            TAN_points[i][k].TAN_line.CP_t.Add(tanParms[n]);
                                                            TAN_points[i][k].TAN_line.IsTANPoint.Add(bol_is_TanPoint);
                                                            TAN_points[i][k].TAN_line.illegal_count.Add(0);
                                                            TAN_points[i][k].TAN_line.PassCount.Add(0);
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The method name is put in front of the inner message, so a failure inside
                // CheckVibration reads "GenTANLines : CheckVibration:...".
                throw new Exception("GenTANLines : " + ex.Message);
            }
        }

    }
}
