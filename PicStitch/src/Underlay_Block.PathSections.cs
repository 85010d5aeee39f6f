/*
 * Builds underlay stitch rows for one fill block by cutting a chain of cubic Bezier segments with
 * parallel lines. funStitichPathSection_HalfCircle starts from the two knots of Block_TANLines. It
 * steps a line of slope S by L and cuts the chain CPs[Sidx] with it, first through
 * funStitchPathSection_CuttingLine and then through clsFunction.CubicEquationSolver. It keeps only
 * crossings whose chain position lies in the window from GetBezierSearchPOS and returns the rows
 * as ordered point pairs. GenLineSteps splits one pair into stitch points using Underlay_L,
 * Underlay_MinL and Underlay_MaxL. Chain positions from GetDrawPosition are read as segment start
 * index (integer part) plus curve parameter (fraction).
 */
using CommonLib;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using static CommonLib.ZH_StitchGlobal;

namespace PicStitch
{
    /// <summary>
    /// 填色分塊下線
    /// </summary>
    public partial class Underlay_Block : UnderlayStitch
    {
        #region ===基礎函數===
        /// <summary>
        /// 取得Bezier區段的索引及參數
        /// </summary>
        private void GetBezierSearchPOS(FillStitch.childblock BS, out int c_s, out int c_e, out float t_s, out float t_e, out bool c_loopback)
        {
            try
            {

                float draw_S, draw_E;

                // Start and end of Block_TANLines as chain positions; the integer part is read
                // below as a segment start index and the fraction as the curve parameter.
                draw_S = GetDrawPosition(BS.Block_TANLines.CP_Idx[0], BS.Block_TANLines.CP_t[0]);
                draw_E = GetDrawPosition(BS.Block_TANLines.CP_Idx[1], BS.Block_TANLines.CP_t[1]);

                //判斷是否反向繞線
                string checkData;
                string[] pos;
                int vSegment = BS.Block_Rel[0];
                checkData = draw_S.ToString("0.00000");
                string[] CP_S_T = checkData.Split(new char[] { '.' });
                checkData = draw_E.ToString("0.00000");
                string[] CP_E_T = checkData.Split(new char[] { '.' });
                // Block_Rel[0] is 1 for a forward walk and -1 for a backward one; the window wraps
                // past the chain's end when it runs against that direction, e.g. direction 1 with
                // start 14.2 and end 3.5 gives c_loopback true, and any other Block_Rel value
                // gives false.
                if (
                    (vSegment == 1 && draw_S > draw_E)
                    || (vSegment == -1 && draw_S < draw_E)
                    )
                    c_loopback = true;
                else
                    c_loopback = false;

                // Direction 1 searches from the start position to the end position; any other
                // value swaps them, so the end position supplies c_s/t_s and the start position
                // supplies c_e/t_e.
                if (vSegment == 1)
                {
                    // Five decimals with the invariant culture make '.' the separator, so the
                    // split gives index and parameter digits: 12.25 becomes "12.25000", c_s 12,
                    // t_s 0.25. Rounding can carry into the index: 3.999996 becomes "4.00000", c_s
                    // 4, t_s 0.
                    checkData = draw_S.ToString("0.00000", CultureInfo.InvariantCulture);
                    pos = checkData.Split(new char[] { '.' });
                    c_s = Convert.ToInt32(pos[0]);
                    if (pos.Length == 1)
                        t_s = 0;
                    else
                        t_s = Convert.ToSingle("0." + pos[1], CultureInfo.InvariantCulture);

                    checkData = draw_E.ToString("0.00000", CultureInfo.InvariantCulture);
                    pos = checkData.Split(new char[] { '.' });
                    c_e = Convert.ToInt32(pos[0]);
                    if (pos.Length == 1)
                        t_e = 0;
                    else
                        t_e = Convert.ToSingle("0." + pos[1], CultureInfo.InvariantCulture);

                }
                else
                {
                    // Same parsing as above, but the end position becomes the search start and the
                    // start position the search end.
                    checkData = draw_E.ToString("0.00000", CultureInfo.InvariantCulture);
                    pos = checkData.Split(new char[] { '.' });
                    c_s = Convert.ToInt32(pos[0]);
                    if (pos.Length == 1)
                        t_s = 0;
                    else
                        t_s = Convert.ToSingle("0." + pos[1], CultureInfo.InvariantCulture);

                    checkData = draw_S.ToString("0.00000", CultureInfo.InvariantCulture);
                    pos = checkData.Split(new char[] { '.' });
                    c_e = Convert.ToInt32(pos[0]);
                    if (pos.Length == 1)
                        t_e = 0;
                    else
                        t_e = Convert.ToSingle("0." + pos[1], CultureInfo.InvariantCulture);
                }
            }
            catch (Exception ex)
            {
                // Rethrown as a plain Exception carrying the method name and the inner message
                // only.
                throw new Exception("GetBezierSearchPOS:" + ex.Message);
            }

        }

        /// <summary>
        /// 取得單線與塊區交點
        /// </summary>
        private PointF funStitchPathSection_GetIntersection
           (double S, PointF stepP, PointF[] ppoints, int si, int ei, float pos_s, float pos_e,
            bool blnCircle, ref int Intersect_I, ref float Intersect_T)
        {
            try
            {
                // j is a segment start index; a segment uses points j..j+3 and the next starts at
                // j+3, so neighbouring segments share an end point.
                int j = si;
                int i;
                double diff;
                bool circleflag = false;
                bool blnExit = false;
                PointF[] fourpoints = new PointF[4];
                PointF[] ary_ip = new PointF[3];
                float[] ary_t = new float[3];
                int num = 0;
                while (true)
                {
                    // Past the last usable start index the walk wraps to 0 and circleflag records
                    // that the chain has been passed once; with blnCircle set, the end segment
                    // only stops the walk after this wrap.
                    if (j >= (ppoints.Length - 1))
                    {
                        j = 0;
                        circleflag = true;
                    }
                    fourpoints[0] = ppoints[j];
                    fourpoints[1] = ppoints[++j];
                    fourpoints[2] = ppoints[++j];
                    fourpoints[3] = ppoints[++j];
                    // Crossings of the line with slope S through stepP with this cubic: num is
                    // their count, ary_ip the points and ary_t their curve parameters.
                    num = clsFunction.CubicEquationSolver(fourpoints, S, stepP, out ary_ip, out ary_t);
                    if (num > 0)
                    {
                        // After three increments j - 3 is the start of the segment just solved. On
                        // the start segment a root counts if its parameter is within 0.001 of
                        // pos_s or beyond it, and not beyond pos_e when that segment is also the
                        // active end. Example: pos_s 0.4, pos_e 0.9, roots 0.2 and 0.6 on a
                        // one-segment window: 0.2 is skipped and 0.6 is returned.
                        if ((j - 3) == si)
                        {
                            blnExit = false;
                            for (i = 0; i < num; i++)
                            {
                                diff = Math.Abs(Math.Abs(ary_t[i]) - pos_s);
                                if (diff <= 0.001)
                                    blnExit = true;
                                else
                                {
                                    if (Math.Abs(ary_t[i]) >= pos_s)
                                    {
                                        if ((j - 3) == ei && (!blnCircle || (blnCircle & circleflag)))
                                        {
                                            if (Math.Abs(ary_t[i]) <= pos_e) blnExit = true;
                                        }
                                        else
                                            blnExit = true;
                                    }
                                }
                                if (blnExit)
                                {
                                    Intersect_I = j - 3;
                                    Intersect_T = ary_t[i];
                                    return ary_ip[i];
                                }
                            }
                        }
                        else if ((j - 3) == ei)
                        {
                            blnExit = false;
                            for (i = 0; i < num; i++)
                            {
                                diff = Math.Abs(Math.Abs(ary_t[i]) - pos_e);
                                if (diff <= 0.001)
                                    blnExit = true;
                                else
                                {
                                    if (Math.Abs(ary_t[i]) <= pos_e) blnExit = true;
                                }
                                if (blnExit)
                                {
                                    Intersect_I = j - 3;
                                    Intersect_T = ary_t[i];
                                    return ary_ip[i];
                                }
                            }
                        }
                        else
                        {
                            Intersect_I = j - 3;
                            Intersect_T = ary_t[0];
                            return ary_ip[0];
                        }
                    }
                    // Without blnCircle the walk ends right after the end segment; with it, only
                    // after the wrap, so a window running past the chain's end is covered in full.
                    if (!blnCircle || (blnCircle & circleflag))
                    {
                        if ((j - 3) == ei)
                        {
                            break;
                        }
                    }

                }
                // No crossing in the window: index and parameter are set to -1 and PointF.Empty is
                // returned, which callers must test for.
                Intersect_I = -1;
                Intersect_T = -1;
                return PointF.Empty;
            }
            catch (Exception ex)
            {
                throw new Exception("funStitchPathSection_GetIntersection:" + ex.Message);
            }
        }

        /// <summary>
        /// 取得單線與塊區交點
        /// </summary>
        private PointF funStitchPathSection_GetIntersection
           (double Step_S, PointF stepP, double S, PointF[] ppoints, int si, int ei, float pos_s, float pos_e,
            bool blnCircle, PointF[] Exclude_P)
        {
            try
            {
                int j = si;
                int i;
                double diff;
                bool circleflag = false;
                bool blnExit = false;
                PointF[] fourpoints = new PointF[4];
                PointF[] ary_ip = new PointF[3];
                float[] ary_t = new float[3];
                int num = 0;
                // Unlike the other overload, every accepted root is gathered here, with blnExit
                // reset per root, and the choice is made after the walk.
                List<PointF> List_ip = new List<PointF>();
                double distance;
                while (true)
                {
                    if (j >= (ppoints.Length - 1))
                    {
                        j = 0;
                        circleflag = true;
                    }
                    fourpoints[0] = ppoints[j];
                    fourpoints[1] = ppoints[++j];
                    fourpoints[2] = ppoints[++j];
                    fourpoints[3] = ppoints[++j];
                    // The search line has slope Step_S through stepP, while the distance test
                    // below uses S with the same stepP.
                    num = clsFunction.CubicEquationSolver(fourpoints, Step_S, stepP, out ary_ip, out ary_t);
                    if (num > 0)
                    {
                        if ((j - 3) == si)
                        {
                            for (i = 0; i < num; i++)
                            {
                                blnExit = false;
                                diff = Math.Abs(Math.Abs(ary_t[i]) - pos_s);
                                if (diff <= 0.001)
                                    blnExit = true;
                                else
                                {
                                    if (Math.Abs(ary_t[i]) >= pos_s)
                                    {
                                        if ((j - 3) == ei && (!blnCircle || (blnCircle & circleflag)))
                                        {
                                            if (Math.Abs(ary_t[i]) <= pos_e) blnExit = true;
                                        }
                                        else
                                            blnExit = true;
                                    }
                                }
                                if (blnExit)
                                {
                                    List_ip.Add(ary_ip[i]);
                                }
                            }
                        }
                        else if ((j - 3) == ei)
                        {
                            for (i = 0; i < num; i++)
                            {
                                blnExit = false;
                                diff = Math.Abs(Math.Abs(ary_t[i]) - pos_e);
                                if (diff <= 0.001)
                                    blnExit = true;
                                else
                                {
                                    if (Math.Abs(ary_t[i]) <= pos_e) blnExit = true;
                                }
                                if (blnExit)
                                {
                                    List_ip.Add(ary_ip[i]);
                                }
                            }
                        }
                        else
                        {
                            for (i = 0; i < num; i++)
                            {
                                List_ip.Add(ary_ip[i]);
                            }
                        }
                    }
                    if (!blnCircle || (blnCircle & circleflag))
                    {
                        if ((j - 3) == ei)
                        {
                            break;
                        }
                    }
                }
                // A candidate must be more than 2 units from that line; closer ones are never
                // returned.
                distance = 2;
                if (List_ip.Count > 0)
                {
                    List<PointF> List_nip = new List<PointF>();

                    for (i = 0; i < List_ip.Count; i++)
                    {
                        bool PTF = false;
                        for (j = 0; j < Exclude_P.Length; j++)
                        {
                            // Points listed in Exclude_P are dropped when both coordinates match
                            // at two decimals, compared as formatted strings.
                            if (List_ip[i].X.ToString("0.00") == Exclude_P[j].X.ToString("0.00") &&
                                List_ip[i].Y.ToString("0.00") == Exclude_P[j].Y.ToString("0.00"))
                            {
                                PTF = true;
                                break;
                            }
                        }
                        if (!PTF)
                            List_nip.Add(List_ip[i]);
                    }

                    if (List_nip.Count == 1)
                    {
                        // A single survivor is returned only if its distance exceeds 2.
                        if (clsFunction.GetPointToLineDistance(List_nip[0], stepP, S) > distance)
                            return List_nip[0];
                    }
                    else if (List_nip.Count > 1)
                    {
                        // Several survivors are ordered by distance with a pairwise swap sort that
                        // keeps L_idx in step with L_d, and the nearest one beyond 2 wins.
                        // Example: distances 1.5, 3.2 and 2.7 sort to 1.5, 2.7, 3.2, so the point
                        // at 2.7 is returned.
                        List<double> L_d = new List<double>();
                        List<int> L_idx = new List<int>();
                        for (i = 0; i < List_nip.Count; i++)
                        {
                            L_d.Add(clsFunction.GetPointToLineDistance(List_nip[i], stepP, S));
                            L_idx.Add(i);
                        }
                        for (i = 0; i < L_d.Count; i++)
                        {
                            for (j = (i + 1); j < L_d.Count; j++)
                            {
                                if (L_d[i] > L_d[j])
                                {
                                    double temp = L_d[i];
                                    L_d[i] = L_d[j];
                                    L_d[j] = temp;

                                    int tempi = L_idx[i];
                                    L_idx[i] = L_idx[j];
                                    L_idx[j] = tempi;
                                }
                            }
                        }
                        for (i = 0; i < L_d.Count; i++)
                        {
                            if (L_d[i] > distance)
                                return List_nip[L_idx[i]];
                        }
                    }
                }
                // Nothing gathered, or every candidate within 2: PointF.Empty.
                return PointF.Empty;
            }
            catch (Exception ex)
            {
                throw new Exception("funStitchPathSection_GetIntersection:" + ex.Message);
            }
        }
        #endregion


        #region===塊區函數===
        /// <summary>
        /// 線與塊區交點下線
        /// </summary>
        private List<PointF> funStitichPathSection_HalfCircle
            (double S, float L, FillStitch.childblock BS)
        {
            try
            {
                // Index into CPs of the curve chain that Block_TANLines refers to; every sweep
                // cuts only this chain.
                int Sidx = BS.Block_TANLines.CPs_Idx[0];
                // Direction is 1 for a horizontal cut (S 0), 2 for a vertical one (infinite S) and
                // 0 otherwise; it picks which coordinate of TmpCP is stepped by L.
                int Direction = 0;
                if (S == 0)
                    Direction = 1;
                else if (double.IsInfinity(S))
                    Direction = 2;
                int ei, si;
                float pos_s, pos_e;
                bool blnChkPos;

                // si/ei and pos_s/pos_e bound the run of segments to search, and blnChkPos says
                // whether that run wraps past the chain's end.
                GetBezierSearchPOS(BS, out si, out ei, out pos_s, out pos_e, out blnChkPos);

                // The two knots of Block_TANLines give the first row and the point the sweep
                // starts from.
                PointF SP = BS.Block_TANLines.knots[0];
                PointF LP = BS.Block_TANLines.knots[1];
                PointF STP = new PointF(SP.X, SP.Y);

                double S_Line;
                PointF[] Intersect_Points = new PointF[3];
                float[] Intersect_T = new float[3];
                int iNum = 0, i, j;

                List<PointF> tempList_IPs;
                List<int> tempList_Idx;
                List<float> tempList_T;

                List<PointF> List_IPs = new List<PointF>();
                List<int> List_Idx = new List<int>();
                List<float> List_T = new List<float>();

                PointF[] locCP = CPs[Sidx].ToArray();
                PointF[] locfourpoints = new PointF[4];
                int TmpCPs_Idx;
                float TmpCPs_t, Removed_pos;
                bool AlternateFlag = false;
                PointF TmpCP = new PointF(STP.X, STP.Y);
                bool circleflag = true;
                // JumpStep is the slope perpendicular to S; for S 0 it is negative infinity and
                // for infinite S it is -0. The sign of JumpStep*dx - dy tells on which side of the
                // perpendicular through a row's midpoint the row's first point lies.
                double JumpStep = -1 / S;
                double TriPoint;
                PointF MiddleP;
                List<double> List_TriPoint = new List<double>();
                bool StyleUnderlayFlag = false;
                bool BridgeFlag = false;
                // loopback is declared outside the sweep loop and never cleared, so once a
                // wrapping sweep has set it, later sweeps stop at their first reach of ei.
                bool loopback = false;
                bool blnDuplicate;
                // Window ends as chain positions, truncated (not rounded) to three decimals, e.g.
                // 5.12789 becomes 5.127, to match the truncated crossing positions tested below.
                float BSPOS_S = GetDrawPosition(BS.Block_TANLines.CP_Idx[0], BS.Block_TANLines.CP_t[0]);
                float BSPOS_E = GetDrawPosition(BS.Block_TANLines.CP_Idx[1], BS.Block_TANLines.CP_t[1]);

                BSPOS_S =
                    Convert.ToSingle(((int)(BSPOS_S * 1000)) / 1000.0);

                BSPOS_E =
                    Convert.ToSingle(((int)(BSPOS_E * 1000)) / 1000.0);

                // Align 1 walks the chain forward; any other value walks it backward.
                int Align = BS.Block_Rel[0];

                #region lineflag
                tempList_IPs = new List<PointF>();

                // Slope of the SP-LP line, rounded to four decimals through its string form so it
                // can be compared with S formatted the same way.
                S_Line = (SP.Y - LP.Y) / (SP.X - LP.X);

                S_Line = Convert.ToDouble(S_Line.ToString("0.0000"));

                // When the cut slope differs from the SP-LP slope, the first row is the cut
                // through SP, else the cut through LP. funStitchPathSection_CuttingLine returns
                // either no points or exactly two, so a count other than 2 means no cut, and SP
                // and LP themselves are used when both fail.
                if ((double.IsInfinity(S) &&
                    !double.IsInfinity(S_Line)) ||
                    (!double.IsInfinity(S) &&
                    double.IsInfinity(S_Line)) ||
                    (!double.IsInfinity(S) && Convert.ToDouble(S.ToString("0.0000")) != S_Line))
                {

                    tempList_IPs = funStitchPathSection_CuttingLine(Sidx, si, ei, SP, S, Align, pos_s, pos_e, blnChkPos);

                    if (tempList_IPs.Count != 2)
                    {
                        tempList_IPs = funStitchPathSection_CuttingLine(Sidx, si, ei, LP, S, Align, pos_s, pos_e, blnChkPos);
                        if (tempList_IPs.Count != 2)
                        {
                            tempList_IPs.Add(new PointF(SP.X, SP.Y));
                            tempList_IPs.Add(new PointF(LP.X, LP.Y));
                        }
                    }
                }
                else
                {
                    // An SP-LP line already parallel to the cut is itself the first row.
                    tempList_IPs.Add(new PointF(SP.X, SP.Y));
                    tempList_IPs.Add(new PointF(LP.X, LP.Y));
                }

                // The pair is ordered by the side of the perpendicular through its midpoint.
                // Example: S 1 gives JumpStep -1; points (0,0) and (2,2) have midpoint (1,1) and
                // TriPoint -1*(0-1)-(0-1) = 2 > 0, so (0,0) goes first.
                MiddleP = new PointF((tempList_IPs[0].X + tempList_IPs[1].X) / 2, (tempList_IPs[0].Y + tempList_IPs[1].Y) / 2);
                TriPoint = Convert.ToSingle(JumpStep * (tempList_IPs[0].X - MiddleP.X) - (tempList_IPs[0].Y - MiddleP.Y));
                if (TriPoint > 0)
                {
                    List_IPs.Add(tempList_IPs[0]);
                    List_IPs.Add(tempList_IPs[1]);
                }
                else
                {
                    List_IPs.Add(tempList_IPs[1]);
                    List_IPs.Add(tempList_IPs[0]);
                }

                // The first row counts as already placed, so in the alternating styles the next
                // row takes the reversed order.
                AlternateFlag = true;

                List_Idx.Add(BS.Block_TANLines.CP_Idx[0]);
                List_T.Add(BS.Block_TANLines.CP_t[0]);
                List_Idx.Add(BS.Block_TANLines.CP_Idx[1]);
                List_T.Add(BS.Block_TANLines.CP_t[1]);

                // The sweep line leaves SP by L before the first search: along X for vertical
                // cuts, along Y otherwise. Example: S 0 and L 2 put later rows at SP.Y+2, SP.Y+4
                // and so on.
                if (Direction == 1)
                    TmpCP.Y += L;
                else if (Direction == 2)
                    TmpCP.X += L;
                else
                    TmpCP.Y += L;
                #endregion

                while (true)
                {
                    // Each pass cuts the chain with one line of slope S through TmpCP and gathers
                    // the crossings inside the window.
                    tempList_IPs = new List<PointF>();
                    tempList_Idx = new List<int>();
                    tempList_T = new List<float>();
                    i = si;
                    // circleflag is true only for the first segment of a sweep, so the ei test
                    // cannot stop the walk before it has read anything.
                    circleflag = true;
                    while (true)
                    {
                        // Forward walk: points i..i+3, wrapping to 0 at the last start index;
                        // TmpCPs_Idx is the segment's start.
                        if (Align == 1)
                        {
                            if (i >= locCP.Length - 1)
                                i = 0;

                            if (!circleflag && (i - 3) == ei)
                            {
                                break;
                            }

                            TmpCPs_Idx = i;
                            locfourpoints[0] = locCP[i];
                            locfourpoints[1] = locCP[++i];
                            locfourpoints[2] = locCP[++i];
                            locfourpoints[3] = locCP[++i];
                        }
                        else
                        {
                            // Backward walk: reads points i down to i-3 and wraps to the last
                            // point at 0. They are stored in forward order, so TmpCPs_Idx (i after
                            // the decrements) and the solver's parameter describe the segment as
                            // it runs forward.
                            if (i <= 0)
                                i = locCP.Length - 1;
                            if (!circleflag && (i - 3) == ei)
                            {
                                break;
                            }
                            locfourpoints[3] = locCP[i];
                            locfourpoints[2] = locCP[--i];
                            locfourpoints[1] = locCP[--i];
                            locfourpoints[0] = locCP[--i];
                            TmpCPs_Idx = i;
                        }
                        circleflag = false;
                        iNum = clsFunction.CubicEquationSolver(locfourpoints, S, TmpCP, out Intersect_Points, out Intersect_T);
                        if (iNum > 0)
                        {


                            for (j = 0; j < iNum; j++)
                            {
                                // A crossing equal at three decimals to one already gathered in
                                // this sweep, such as a hit on a shared end point, is skipped.
                                blnDuplicate = false;
                                if (tempList_IPs.Count > 0)
                                {
                                    foreach (PointF tmpp in tempList_IPs)
                                    {
                                        if (Intersect_Points[j].X.ToString("0.000") == tmpp.X.ToString("0.000") &&
                                            Intersect_Points[j].Y.ToString("0.000") == tmpp.Y.ToString("0.000"))
                                        {
                                            blnDuplicate = true;
                                            break;
                                        }
                                    }
                                }
                                if (!blnDuplicate)
                                {
                                    // The crossing's chain position, truncated to three decimals,
                                    // is tested against the window. Forward: inside [BSPOS_S,
                                    // BSPOS_E], or, when the window wraps (start > end), at or
                                    // above the start or at or below the end; e.g. start 2.5, end
                                    // 0.75 takes 3.1 and rejects 1.2. Backward uses the mirrored
                                    // tests. Equal ends accept nothing.
                                    TmpCPs_t = GetDrawPosition(TmpCPs_Idx, Intersect_T[j]);
                                    Removed_pos = (int)(TmpCPs_t * 1000) / 1000f;
                                    if (Align == 1)
                                    {
                                        if ((BSPOS_S < BSPOS_E && Removed_pos >= BSPOS_S && Removed_pos <= BSPOS_E) ||
                                            (BSPOS_S > BSPOS_E && (Removed_pos >= BSPOS_S || Removed_pos <= BSPOS_E)))
                                        {
                                            tempList_IPs.Add(Intersect_Points[j]);
                                            tempList_Idx.Add(TmpCPs_Idx);
                                            tempList_T.Add(Intersect_T[j]);

                                        }

                                    }
                                    else
                                    {
                                        if ((BSPOS_S > BSPOS_E && Removed_pos <= BSPOS_S && Removed_pos >= BSPOS_E) ||
                                            (BSPOS_S < BSPOS_E && (Removed_pos <= BSPOS_S || Removed_pos >= BSPOS_E)))
                                        {
                                            tempList_IPs.Add(Intersect_Points[j]);
                                            tempList_Idx.Add(TmpCPs_Idx);
                                            tempList_T.Add(Intersect_T[j]);
                                        }

                                    }
                                }
                            }
                        }

                        // A non-wrapping sweep ends at ei. A wrapping one goes round again after
                        // its first reach of ei, which sets loopback, and ends at the next.
                        if (!blnChkPos)
                        {
                            if ((i - 3) == ei)
                            {
                                break;
                            }
                        }
                        else
                        {
                            if (loopback)
                            {
                                if ((i - 3) == ei)
                                {
                                    break;
                                }
                            }
                        }

                        if ((i - 3) == ei && blnChkPos)
                        {
                            if (!loopback)
                                loopback = true;
                            else
                                break;
                        }

                    }

                    // A row needs at least two crossings; with one it is dropped but the sweep
                    // still advances.
                    if (tempList_IPs.Count > 1)
                    {
                        // With more than two crossings only the first and last found are kept as
                        // the row's ends, together with their segment indices and parameters.
                        if (tempList_IPs.Count > 2)
                        {
                            List<PointF> endList_IPs = new List<PointF>();
                            endList_IPs.Add(new PointF(tempList_IPs[0].X, tempList_IPs[0].Y));
                            endList_IPs.Add(new PointF(tempList_IPs[tempList_IPs.Count - 1].X, tempList_IPs[tempList_IPs.Count - 1].Y));
                            tempList_IPs = new List<PointF>(endList_IPs);

                            List<int> endList_Idx = new List<int>();
                            endList_Idx.Add(tempList_Idx[0]);
                            endList_Idx.Add(tempList_Idx[tempList_Idx.Count - 1]);
                            tempList_Idx = new List<int>(endList_Idx);

                            List<float> endList_T = new List<float>();
                            endList_T.Add(tempList_T[0]);
                            endList_T.Add(tempList_T[tempList_T.Count - 1]);
                            tempList_T = new List<float>(endList_T);
                        }

                        List_Idx.Add(tempList_Idx[0]);
                        List_T.Add(tempList_T[0]);
                        List_Idx.Add(tempList_Idx[1]);
                        List_T.Add(tempList_T[1]);

                        // Same midpoint side test as for the first row, now on this row's pair.
                        MiddleP = new PointF((tempList_IPs[0].X + tempList_IPs[1].X) / 2, (tempList_IPs[0].Y + tempList_IPs[1].Y) / 2);
                        TriPoint = Convert.ToSingle(JumpStep * (tempList_IPs[0].X - MiddleP.X) - (tempList_IPs[0].Y - MiddleP.Y));

                        // In styles 紋柱, 芽 and 傘狀 the end order alternates row by row. A row uses
                        // the TriPoint > 0 order when AlternateFlag is false and the opposite
                        // order when it is true, then the flag flips. Other underlay types add no
                        // points for the row.
                        if (Underlay_Type == FillStitchUnderlayType.紋柱 ||
                            Underlay_Type == FillStitchUnderlayType.芽 ||
                            Underlay_Type == FillStitchUnderlayType.傘狀)
                        {
                            if (!AlternateFlag)
                            {
                                if (TriPoint > 0)
                                {
                                    List_IPs.Add(tempList_IPs[0]);
                                    List_IPs.Add(tempList_IPs[1]);
                                }
                                else
                                {
                                    List_IPs.Add(tempList_IPs[1]);
                                    List_IPs.Add(tempList_IPs[0]);
                                }
                                AlternateFlag = true;
                            }
                            else
                            {

                                if (TriPoint < 0)
                                {
                                    List_IPs.Add(tempList_IPs[0]);
                                    List_IPs.Add(tempList_IPs[1]);
                                }
                                else
                                {
                                    List_IPs.Add(tempList_IPs[1]);
                                    List_IPs.Add(tempList_IPs[0]);
                                }
                                AlternateFlag = false;
                            }
                        }
                        else if (Underlay_Type == FillStitchUnderlayType.柵狀 ||
                                 Underlay_Type == FillStitchUnderlayType.蜈蚣)
                        {
                            if (StyleUnderlayFlag && !BridgeFlag)
                            {

                                var JumpPoints = new PointF[4];
                                JumpPoints[0] = List_IPs[List_IPs.Count - 2];
                                JumpPoints[1] = List_IPs[List_IPs.Count - 1];
                                if (TriPoint > 0)
                                {
                                    JumpPoints[2] = new PointF(tempList_IPs[0].X, tempList_IPs[0].Y);
                                    JumpPoints[3] = new PointF(tempList_IPs[1].X, tempList_IPs[1].Y);
                                }
                                else
                                {
                                    JumpPoints[3] = new PointF(tempList_IPs[0].X, tempList_IPs[0].Y);
                                    JumpPoints[2] = new PointF(tempList_IPs[1].X, tempList_IPs[1].Y);
                                }

                                double s_l1 = (JumpPoints[0].Y - JumpPoints[3].Y) / (JumpPoints[0].X - JumpPoints[3].X);
                                double s_l2 = (JumpPoints[1].Y - JumpPoints[2].Y) / (JumpPoints[1].X - JumpPoints[2].X);

                                bool Jump_loopback = false;
                                int jump_idx_s = List_Idx[List_Idx.Count - 2];
                                int jump_idx_e = List_Idx[List_Idx.Count - 1];
                                float jump_t_s = List_T[List_T.Count - 2];
                                float jump_t_e = List_T[List_T.Count - 1];
                                int Jump_Ctrl_S, Jump_Ctrl_E;
                                float Jump_t_S, Jump_t_E;

                                GetBezierSearchPOS(Align, jump_idx_s, jump_t_s, jump_idx_e, jump_t_e, out Jump_Ctrl_S, out Jump_Ctrl_E, out Jump_t_S, out Jump_t_E, out Jump_loopback);

                                PointF res = funStitchPathSection_GetIntersection(
                                    s_l1, JumpPoints[0], S,
                                    CPs[Sidx].ToArray(),
                                    Jump_Ctrl_S, Jump_Ctrl_E, Jump_t_S, Jump_t_E, Jump_loopback, JumpPoints
                                    );

                                if (res != PointF.Empty)
                                {
                                    TmpCP = new PointF(res.X, res.Y);
                                    BridgeFlag = true;
                                    continue;
                                }

                                res = funStitchPathSection_GetIntersection(
                                    s_l2, JumpPoints[1], S,
                                    CPs[Sidx].ToArray(),
                                    Jump_Ctrl_S, Jump_Ctrl_E, Jump_t_S, Jump_t_E, Jump_loopback, JumpPoints
                                    );

                                if (res != PointF.Empty)
                                {
                                    TmpCP = new PointF(res.X, res.Y);
                                    BridgeFlag = true;
                                    continue;
                                }
                            }
                            // Styles 柵狀 and 蜈蚣 always use the TriPoint > 0 order, so every row
                            // runs the same way.
                            if (TriPoint > 0)
                            {
                                List_IPs.Add(tempList_IPs[0]);
                                List_IPs.Add(tempList_IPs[1]);
                            }
                            else
                            {
                                List_IPs.Add(tempList_IPs[1]);
                                List_IPs.Add(tempList_IPs[0]);
                            }
                        }
                    }
                    else if (tempList_IPs.Count == 0)
                    {
                        // Every break of the inner loop happens with i - 3 equal to ei. So this is
                        // the sweep loop's only exit: the first line that meets no crossing inside
                        // the window ends the rows.
                        if ((i - 3) == ei)
                            break;
                    }
                    // Advance the sweep line by L on the same axis as before the loop.
                    if (Direction == 1)
                        TmpCP.Y += L;
                    else if (Direction == 2)
                        TmpCP.X += L;
                    else
                        TmpCP.Y += L;

                    // BridgeFlag is cleared after each row.
                    BridgeFlag = false;

                }
                // Rows come out as consecutive point pairs, the SP-LP row first.
                return List_IPs;

            }
            catch (Exception ex)
            {
                throw new Exception("funStitchPathSection_HalfCircle:" + ex.Message);
            }
        }

        /// <summary>
        /// 平行線產生器
        /// </summary>
        private List<PointF> GenLineSteps(double S, List<PointF> arr_sp)
        {
            List<PointF> lst_Stitch = new List<PointF>();
            PointF LP, CP;
            float LTL, TL;
            //Position Distance
            PointF[] POS = new PointF[2];
            #region//Dot align
            // Stitch length and the limits for the last stitch come from the underlay settings.
            double Stitch_L = Underlay_L;
            double MaxL = Underlay_MaxL;
            double MinL = Underlay_MinL;
            //判斷水平方向
            bool blnHorizontal = false;
            //判斷垂直方向
            bool blnVertical = false;
            //是否加入結尾針目判斷
            bool blnAddEndstich = true;
            #endregion
            try
            {
                // Only the first two points of arr_sp are used: stitches run from POS[0] to
                // POS[1].
                POS[0] = arr_sp[0];
                POS[1] = arr_sp[1];
                // The flags record whether the end lies at larger X or larger Y than the start and
                // so set each step's sign; for S 0 or infinite S only the moving axis is checked.
                if (S == 0)
                {
                    if (POS[0].X < POS[1].X)
                        blnHorizontal = true;
                }
                else if (double.IsInfinity(S))
                {
                    if (POS[0].Y < POS[1].Y)
                        blnVertical = true;
                }
                else
                {
                    if (POS[0].Y < POS[1].Y)
                        blnVertical = true;
                    if (POS[0].X < POS[1].X)
                        blnHorizontal = true;
                }
                // S1 is the line's angle folded into 0..90 degrees, so cosine and sine give step
                // sizes and the flags give signs. Example: S -1 gives atan -45, plus 180 is 135,
                // folded to 45.
                double S1 = Math.Atan(S) * (180 / Math.PI);
                if (S1 < 0)
                    S1 = 180 + S1;
                S1 = Math.IEEERemainder(S1, 360);
                if (S1 > 90 && S1 <= 180)
                    S1 = 180 - S1;
                else if (S1 > 180)
                    S1 -= 180;

                //AB 線x,y step
                float stepx = 0f, stepy = 0f;
                // Per-step offset of length Stitch_L toward POS[1]; e.g. S 1 and length 3 give
                // about 2.12 on each axis, signed by the flags.
                if (S == 0)
                    if (blnHorizontal)
                        stepx = (float)Stitch_L;
                    else
                        stepx = -(float)Stitch_L;
                else if (double.IsInfinity(S))
                    if (blnVertical)
                        stepy = (float)Stitch_L;
                    else
                        stepy = -(float)Stitch_L;
                else
                {
                    if (blnHorizontal)
                        stepx = (float)Math.Cos(S1 * (Math.PI / 180)) * (float)Stitch_L;
                    else
                        stepx = -(float)Math.Cos(S1 * (Math.PI / 180)) * (float)Stitch_L;
                    if (blnVertical)
                        stepy = (float)Math.Sin(S1 * (Math.PI / 180)) * (float)Stitch_L;
                    else
                        stepy = -(float)Math.Sin(S1 * (Math.PI / 180)) * (float)Stitch_L;
                }

                // TriPoint is the perpendicular slope. TriResult's sign tells which side of the
                // perpendicular through POS[1] the start lies on, and a step point is still short
                // of the end while its own value has the same sign.
                double TriPoint = -1 / S;
                double TriResult = TriPoint * (POS[0].X - POS[1].X) - (POS[0].Y - POS[1].Y);

                // The start is always the first stitch; TL and LTL begin as the full length.
                lst_Stitch.Add(POS[0]);
                TL = LTL = Convert.ToSingle(clsFunction.GetTwoPointDistance(POS[0], POS[1]));

                LP = CP = POS[0];

                do
                {
                    if (S == 0) CP.X += stepx;
                    else if (double.IsInfinity(S)) CP.Y += stepy;
                    else
                    {
                        CP.X += stepx;
                        CP.Y += stepy;
                    }

                    // A point exactly on the perpendicular gives 0, and for S 0 a point level with
                    // POS[1] in X gives NaN (infinity times zero). Either way the product is not
                    // above 0, so the loop stops and POS[1] is added.
                    double RegPoint = TriPoint * (CP.X - POS[1].X) - (CP.Y - POS[1].Y);
                    if (RegPoint * TriResult > 0)
                    {
                        TL = Convert.ToSingle(clsFunction.GetTwoPointDistance(CP, POS[1]));

                        // The axis checks stop the walk once the step point has passed POS[1] in X
                        // or Y.
                        bool blnHL = true, blnVL = true;
                        if (stepx != 0)
                            blnHL = (POS[0].X < POS[1].X && CP.X <= POS[1].X) ||
                                (POS[0].X > POS[1].X && CP.X >= POS[1].X);
                        if (stepy != 0)
                            blnVL = (POS[0].Y < POS[1].Y && CP.Y <= POS[1].Y) ||
                                (POS[0].Y > POS[1].Y && CP.Y >= POS[1].Y);

                        if (blnHL && blnVL)
                        {
                            // A point is placed while at least MinL remains to the end.
                            if (TL >= MinL)
                            {
                                lst_Stitch.Add(CP);
                                blnAddEndstich = true;
                            }
                            else
                            {
                                // With less than MinL left, a gap of at most MaxL from the last
                                // placed point closes with the end. Example: length 9.5, step 3,
                                // MinL 1, MaxL 4: points 0, 3, 6; the next step leaves 0.5 and the
                                // gap 3.5 is within 4, giving 0, 3, 6, 9.5.
                                if (LTL <= MaxL)
                                {
                                    blnAddEndstich = true;
                                    break;
                                }
                                else if (LTL > MaxL)
                                {
                                    // A longer gap gets one point MaxL past the last placed point,
                                    // along the same signed direction, and the end point is left
                                    // off.
                                    if (S == 0)
                                    {
                                        if (blnHorizontal)
                                            CP.X = LP.X + (float)MaxL;
                                        else
                                            CP.X = LP.X - (float)MaxL;
                                    }
                                    else if (double.IsInfinity(S))
                                        if (blnVertical)
                                            CP.Y = LP.Y + (float)MaxL;
                                        else
                                            CP.Y = LP.Y - (float)MaxL;
                                    else
                                    {
                                        if (blnHorizontal)
                                            CP.X = LP.X + (float)Math.Cos(S1 * (Math.PI / 180)) * (float)MaxL;
                                        else
                                            CP.X = LP.X - (float)Math.Cos(S1 * (Math.PI / 180)) * (float)MaxL;

                                        if (blnVertical)
                                            CP.Y = LP.Y + (float)Math.Sin(S1 * (Math.PI / 180)) * (float)MaxL;
                                        else
                                            CP.Y = LP.Y - (float)Math.Sin(S1 * (Math.PI / 180)) * (float)MaxL;
                                    }
                                    lst_Stitch.Add(CP);
                                    blnAddEndstich = false;
                                    break;
                                }
                                break;

                            }
                        }
                        else
                        {
                            break;
                        }

                    }
                    else
                    {
                        // Step point already past the end: stop and let the end stitch close the
                        // line.
                        break;
                    }
                    LTL = TL;
                    LP = CP;
                }
                while (TL >= MinL);

                // POS[1] is appended unless the MaxL branch placed the last point instead.
                if (blnAddEndstich)
                    lst_Stitch.Add(POS[1]);
                return lst_Stitch;

            }
            catch (Exception ex)
            { throw new Exception("GenLineSteps : " + ex.Message); }
        }
        /// <summary>
        /// 尋找線與塊區的交點
        /// </summary>
        private List<PointF> funStitchPathSection_CuttingLine(
            int Sidx, int si, int ei, PointF P, double S, int rel, float pos1, float pos2, bool blnCircle)
        {
            try
            {
                // tmp gathers accepted crossings; rst, the result, is either empty or P followed
                // by one crossing.
                List<PointF> tmp = new List<PointF>();
                List<PointF> rst = new List<PointF>();
                PointF[] fourpoints = new PointF[4];
                PointF[] locCP = CPs[Sidx].ToArray();
                PointF[] IP = new PointF[3];
                float[] pos = new float[3];
                int pn, i, j, tmpnum;
                bool circleflag = false;

                // Segments are walked from si as in funStitchPathSection_GetIntersection: points
                // i..i+3, wrapping to 0 past the last start index. With blnCircle the end test
                // only applies after the wrap.
                i = si;
                while (true)
                {
                    if (i >= (locCP.Length - 1))
                    {
                        i = 0;
                        circleflag = true;
                    }
                    tmpnum = i;
                    fourpoints[0] = locCP[i];
                    fourpoints[1] = locCP[++i];
                    fourpoints[2] = locCP[++i];
                    fourpoints[3] = locCP[++i];

                    // Crossings of the line of slope S through P with this segment.
                    pn = clsFunction.CubicEquationSolver(fourpoints, S, P, out IP, out pos);

                    if (pn > 0)
                    {
                        for (j = 0; j < pn; j++)
                        {
                            bool blnChkPos = false;
                            if (tmp.Count > 0)
                            {
                                foreach (PointF item in tmp)
                                {
                                    // Exact duplicates of a gathered point are skipped.
                                    if (IP[j] == item)
                                    {
                                        blnChkPos = true;
                                        break;
                                    }
                                }
                            }
                            if (!blnChkPos)
                            {
                                bool bln = false;

                                // Parameter window: on the start segment a root needs |t| at least
                                // pos1, and at most pos2 when that segment is also the active end.
                                // On the end segment it needs at most pos2, and other segments
                                // take every root. A start-segment root below pos1 is still taken
                                // when that segment is also ei and the root is at most pos2.
                                if (i - 3 == si && Math.Abs(pos[j]) >= pos1)
                                {
                                    if (i - 3 == ei)
                                    {
                                        if (!blnCircle || (blnCircle & circleflag))
                                        {
                                            if (Math.Abs(pos[j]) <= pos2)
                                                bln = true;
                                        }
                                    }
                                    else
                                        bln = true;
                                }
                                else if (i - 3 == ei)
                                {
                                    if (Math.Abs(pos[j]) <= pos2)
                                        bln = true;
                                }
                                else if (i - 3 != si)
                                    bln = true;

                                if (bln)
                                    tmp.Add(IP[j]);
                            }
                        }
                    }
                    if (!blnCircle || (blnCircle & circleflag))
                    {
                        if ((i - 3) == ei)
                        {
                            break;
                        }
                    }
                }
                if (tmp.Count > 0)
                {
                    if (tmp.Count > 0)
                    {
                        for (i = 0; i < tmp.Count; i++)
                        {
                            // P itself is removed from the candidates by exact equality.
                            if (tmp[i] == P)
                                tmp.RemoveAt(i);
                        }
                    }

                    // One crossing: the row runs from P to it.
                    if (tmp.Count == 1)
                    {
                        rst.Add(P);
                        rst.Add(tmp[0]);
                    }
                    else if (tmp.Count > 1)
                    {
                        // Several crossings: P is paired with the farthest one; e.g. distances 4,
                        // 9 and 6 pick the second.
                        double[] ary_d = new double[tmp.Count];
                        double maxd = 0;
                        int ary_i = -1;
                        for (i = 0; i < tmp.Count; i++)
                            ary_d[i] = clsFunction.GetTwoPointDistance(P, tmp[i]);
                        for (i = 0; i < tmp.Count; i++)
                        {
                            if (i == 0 || maxd < ary_d[i])
                            {
                                ary_i = i;
                                maxd = ary_d[i];
                            }
                        }

                        rst.Add(P);
                        rst.Add(tmp[ary_i]);

                    }
                }
                // Empty when nothing remains, which is why callers test for a count of 2.
                return rst;
            }
            catch (Exception ex)
            {
                throw new Exception("funStitchPathSection_CuttingLine:" + ex.Message);
            }
        }

        #endregion
    }
}
