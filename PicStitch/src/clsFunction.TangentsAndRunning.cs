/*
 * Geometric helpers for a stitch program whose outlines are chains of cubic Bezier segments: each
 * segment is four consecutive points, and neighbouring segments share an end point, so the chain
 * steps by 3. One group decides whether a line of slope S through a point only touches an outline
 * rather than crossing it. They do this either by sampling which side of the line the curve lies
 * on, or by probing midpoints and offset points against a GraphicsPath outline and a filled
 * Region. Other helpers find where a line meets a segment's control polygon, solve for parameters
 * where a segment's tangent has slope S, and test whether a run of segments forms one straight
 * line. The rest build running-stitch point lists: resizing, extending and mirroring a motif path,
 * and walking control points at a fixed stitch length, carrying leftover length across segments
 * and forcing stitches at corner knots.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace PicStitch
{
    /// <summary>
    /// 提供演算法與運算的 Function
    /// </summary>
    public partial class clsFunction
    {
        /// <summary>
        /// 在 Bezier 內，描述 3 個 control point 的 Function
        /// </summary>
        internal static bool CheckKnotIsTANPoint(double S, PointF[] ppoints, bool blnClosed, int Idx, float Idx_t, PointF P)
        {
            // Decides whether the outline only touches the line of slope S through P at the knot
            // near ppoints[Idx] with parameter Idx_t. It gathers signed side values of curve
            // samples walking backward from the knot into CrossPositive and forward into
            // CrossNegative. It returns true when at least four leading samples stay on one side
            // of the line. Any exception is rethrown as a new Exception whose message starts with
            // the method name.
            try
            {
                PointF[] Bezier = new PointF[4];
                PointF B;
                // CrossPositive holds side values sampled backward along earlier segments and
                // CrossNegative those sampled forward along later ones; a sample exactly on the
                // line (value 0) is never stored.
                List<double> CrossPositive = new List<double>();
                List<double> CrossNegative = new List<double>();
                double Check;
                float t;
                int i;
                bool Fwd, Bwd;
                double P_slope = double.NaN, N_slope = double.NaN;

                Fwd = Bwd = false;

                //判斷 Fwd
                i = Idx;
                bool fst = true;
                // The first pass uses the segment starting at Idx; each later pass takes the
                // segment ending at the current index, so i drops by 3 and the walk moves to
                // earlier segments. On a closed outline index 0 wraps to the last point; on an
                // open one the walk stops. The loop runs until 10 values are gathered.
                do
                {
                    if (fst)
                    {
                        Bezier[0] = ppoints[i];
                        Bezier[1] = ppoints[i + 1];
                        Bezier[2] = ppoints[i + 2];
                        Bezier[3] = ppoints[i + 3];
                    }
                    else
                    {
                        if (i == 0)
                        {
                            if (blnClosed)
                                i = ppoints.Length - 1;
                            else
                                break;
                        }
                        Bezier[3] = ppoints[i];
                        Bezier[2] = ppoints[--i];
                        Bezier[1] = ppoints[--i];
                        Bezier[0] = ppoints[--i];

                    }
                    Fwd = false;
                    // A straight segment with the same slope as S (within 1e-4, or both vertical)
                    // lies along the line and carries no side information, so it sets Fwd and
                    // contributes no samples. Fwd is reset each pass, so it reflects only the last
                    // segment examined.
                    if (CheckBezierIsLine(Bezier, 0.5, out P_slope))
                    {
                        if (Math.Abs(P_slope - S) < 0.000099999997f || double.IsInfinity(P_slope) && double.IsInfinity(S))
                        {
                            Fwd = true;
                        }
                    }
                    if (!Fwd)
                    {
                        // In the first segment sampling starts 0.1 before the knot's parameter and
                        // runs toward t = 0; in later reversed segments it starts at 0.9, skipping
                        // t = 1, which is the knot shared with the segment already sampled.
                        if (fst)
                            t = Idx_t - 0.1f;
                        else
                            t = 0.9f;
                        // The body subtracts 0.1 and the increment rounds t to one decimal, so
                        // float drift cannot build up: with Idx_t = 0.5 the samples are 0.4, 0.3,
                        // 0.2, 0.1, 0.0, after which t becomes -0.1 and the loop ends.
                        for (; t >= 0; t = Convert.ToSingle(t.ToString("0.0")))
                        {
                            B = PointOfFraction(t, Bezier);
                            // Check is the signed offset of the sample from the line through P:
                            // the x difference for a vertical line, the y difference for a
                            // horizontal one, otherwise S*(Bx-Px) - (By-Py). For S = 1, P = (0,0)
                            // and B = (2,1) it is 2 - 1 = 1, and its sign tells which side the
                            // sample is on.
                            if (double.IsInfinity(S))
                                Check = B.X - P.X;
                            else if (S == 0)
                                Check = B.Y - P.Y;
                            else
                                Check = S * (B.X - P.X) - (B.Y - P.Y);
                            if (Check != 0)
                                CrossPositive.Add(Check);
                            t -= 0.1f;
                        }
                    }
                    fst = false;
                }
                while (CrossPositive.Count < 10);


                //判斷 Bwd
                i = Idx;
                fst = true;
                Bezier[0] = ppoints[i];
                Bezier[1] = ppoints[++i];
                Bezier[2] = ppoints[++i];
                Bezier[3] = ppoints[++i];

                do
                {
                    if (!fst)
                    {
                        if (i == ppoints.Length - 1)
                        {
                            if (blnClosed)
                                i = 0;
                            else
                                break;
                        }
                        Bezier[0] = ppoints[i];
                        Bezier[1] = ppoints[++i];
                        Bezier[2] = ppoints[++i];
                        Bezier[3] = ppoints[++i];
                    }
                    Bwd = false;
                    if (CheckBezierIsLine(Bezier, 0.5, out N_slope))
                    {
                        if (Math.Abs(N_slope - S) < 0.000099999997f || double.IsInfinity(N_slope) && double.IsInfinity(S))
                        {
                            Bwd = true;
                        }
                    }
                    if (!Bwd)
                    {
                        // The first segment is sampled from 0.1 past the knot's parameter up to t
                        // = 1; later segments start at 0.1, skipping t = 0, the shared knot. The
                        // body adds 0.1 and the increment rounds to one decimal, so t = 1.0 is the
                        // last sample taken.
                        if (fst)
                            t = Idx_t + 0.1f;
                        else
                            t = 0.1f;
                        for (; t <= 1; t = float.Parse(t.ToString("0.0")))
                        {
                            B = PointOfFraction(t, Bezier);
                            if (double.IsInfinity(S))
                                Check = B.X - P.X;
                            else if (S == 0)
                                Check = B.Y - P.Y;
                            else
                                Check =  S * (B.X - P.X )- (B.Y - P.Y);
                            if (Check != 0)
                                CrossNegative.Add(Check);
                            t += 0.1f;
                        }
                    }
                    fst = false;
                }
                while (CrossNegative.Count < 10);


                // Fewer than four values on either side can only happen when an open outline ended
                // before 10 samples were gathered; that is too little to judge, so false is
                // returned.
                int JudgmentAmount = 4;
                if (CrossPositive.Count < JudgmentAmount || CrossNegative.Count < JudgmentAmount)
                    return false;
                // Samples are compared pairwise by index, so only the first Smaller pairs exist on
                // both sides.
                int Smaller;
                if (CrossPositive.Count > CrossNegative.Count)
                    Smaller = CrossNegative.Count;
                else
                    Smaller = CrossPositive.Count;
                int num = 0;
                // state 0 waits for the first usable sample, state 1 tracks a run of positive
                // values and state 2 a run of negative ones. When neither flag is set both lists
                // must agree in sign. When only Bwd is set, only CrossPositive is read. When Fwd
                // is set, alone or with Bwd, only CrossNegative is read.
                int state = 0;
                for (i = 0; i < Smaller; i++)
                {
                    // In state 0 a pair with mixed signs is skipped without counting, so the run
                    // may begin after index 0.
                    if (state == 0)
                    {
                        if (!Fwd && !Bwd)
                        {
                            if (CrossPositive[i] > 0 && CrossNegative[i] > 0)
                            {
                                state = 1;
                                num += 1;
                            }
                            else if (CrossPositive[i] < 0 && CrossNegative[i] < 0)
                            {
                                state = 2;
                                num += 1;
                            }
                        }
                        else if (!Fwd)
                        {

                            if (CrossPositive[i] > 0)
                            {
                                state = 1;
                                num += 1;
                            }
                            else if (CrossPositive[i] < 0)
                            {
                                state = 2;
                                num += 1;
                            }
                        }
                        else
                        {
                            if (CrossNegative[i] > 0)
                            {
                                state = 1;
                                num += 1;
                            }
                            else if (CrossNegative[i] < 0)
                            {
                                state = 2;
                                num += 1;
                            }
                        }
                    }
                    else if (state == 1)
                    {
                        if (!Fwd && !Bwd)
                        {
                            // A sign change on a tracked side ends the run, leaving num as its
                            // length. Example: pairs (+,+), (+,+), (+,+), (-,+) stop with num = 3,
                            // below four, so the result is false.
                            if (CrossPositive[i] < 0 || CrossNegative[i] < 0)
                            {
                                break;
                            }
                            else if (CrossPositive[i] > 0 && CrossNegative[i] > 0)
                            {
                                num += 1;
                            }
                        }
                        else if (!Fwd)
                        {
                            if (CrossPositive[i] < 0)
                            {
                                break;
                            }
                            if (CrossPositive[i] > 0)
                                num += 1;
                        }
                        else
                        {
                            if (CrossNegative[i] < 0)
                            {
                                break;
                            }
                            if (CrossNegative[i] > 0)
                                num += 1;
                        }
                    }
                    else if (state == 2)
                    {
                        // Same rule with the signs swapped: any positive value ends a negative
                        // run.
                        if (!Fwd && !Bwd)
                        {
                            if (CrossPositive[i] > 0 || CrossNegative[i] > 0)
                            {
                                break;
                            }
                            else if (CrossPositive[i] < 0 && CrossNegative[i] < 0)
                            {
                                num += 1;
                            }
                        }
                        else if (!Fwd)
                        {
                            if (CrossPositive[i] > 0)
                            {
                                break;
                            }
                            if (CrossPositive[i] < 0)
                                num += 1;
                        }
                        else
                        {
                            if (CrossNegative[i] > 0)
                            {
                                break;
                            }
                            if (CrossNegative[i] < 0)
                                num += 1;
                        }
                    }
                }
                // Four same-side pairs in a row, such as (+,+) four times, are enough for true.
                if (num >= JudgmentAmount)
                    return true;
                else
                    return false;
            }
            catch (Exception ex)
            {
                throw new Exception("CheckKnotIsTANPoint:" + ex.Message);
            }
        }

        /// <summary>
        /// 判斷斜率為 S 的線與這個 path 有無Tangent的點，若有則刪除線，反之回傳線段
        /// </summary>
        /// <param name="CandidateP">Crop 點</param>
        /// <param name="S">斜率</param>
        /// <param name="beziers">這個物件的輪廓點集合</param>
        /// <param name="GP">這個物件的輪廓</param>
        /// <param name="reg">物件的記號筆的填滿區域</param>
        internal static bool CheckKnotIsTANPoint(PointF CandidateP, double S, List<PointF> beziers, System.Drawing.Drawing2D.GraphicsPath GP, Region reg)
        {
            // This overload judges the knot at CandidateP with region tests instead of sampling.
            // It gathers the points where the line of slope S through CandidateP meets each
            // segment of beziers. Depending on how many there are, it checks whether the space
            // beside CandidateP along the line is on the outline or inside reg. Any exception
            // yields false.
            try
            {
                // One-pixel black pen that sets the hit width for IsOutlineVisible.
                Pen P = new Pen(Color.Black, 1);
                List<PointF> P_Cross = new List<PointF>();
                PointF Pp;

                #region 求出交點集合P_Cross
                // Segments are four points starting at multiples of 3, so neighbours share their
                // end point; the loop stops once fewer than four points remain.
                for (int i = 0; i < beziers.Count - 3; i += 3)
                {
                    List<PointF> BC_candidate = beziers.GetRange(i, 4);
                    List<NodeInBC> NodeInBC;
                    if (GetIntersection(BC_candidate.ToArray(), CandidateP, S, out NodeInBC))
                    {
                        for (int c = 0; c < NodeInBC.Count; c++)
                        {
                            // Contains compares exact coordinates, so a crossing reported by two
                            // neighbouring segments is kept once only when both give identical
                            // values. Crossings that IsTheSamePoint, called with the "0.000"
                            // format, matches to CandidateP are left out, because CandidateP is
                            // the point being judged.
                            if (!P_Cross.Contains(NodeInBC[c].P) && !IsTheSamePoint(CandidateP, NodeInBC[c].P, "0.000"))
                                P_Cross.Add(NodeInBC[c].P);
                        }
                    }
                }
                #endregion
                Pp = PointF.Empty;

                #region
                // With no other crossing, points 3 units either way along the line are probed, and
                // the result is true only when both labels exist and neither is OUT. The probe
                // helper returns fewer than two labels on failure, which gives false.
                if (P_Cross.Count <= 0)
                {
                    List<string> Status = CheckOffsetPointInOutState(CandidateP, S, 3, GP, reg);
                    if (Status.Count == 2 && Status[0] != "OUT" && Status[1] != "OUT")
                    {
                        return true;
                    }
                }
                else if (P_Cross.Count == 1)
                {
                    //S只會與輪廓線交於一點
                    //取 S 與 輪廓線交點 和 原 Crop 點 的中點 確認是不是在輪廓線外
                    Pp = GetMiddlePoint(P_Cross[0], CandidateP);
                    // With one crossing, the midpoint between it and CandidateP must lie on the
                    // outline or in the fill. So must the point GetOffsetPoint places 3 units from
                    // CandidateP using the direction CandidateP minus the midpoint. When both
                    // hold, the method returns true.
                    if (GP.IsOutlineVisible(Pp, P) || reg.IsVisible(Pp))
                    {
                        PointF Pp_Offset_p = GetOffsetPoint(3, CandidateP, CandidateP.X - Pp.X, CandidateP.Y - Pp.Y); //內側
                        if (GP.IsOutlineVisible(Pp_Offset_p, P) || reg.IsVisible(Pp_Offset_p))
                        {
                            //說明此點是TAN點
                            return true;
                        }
                    }
                    //非輪廓線 左右兩邊都不是空白
                }
                else if (P_Cross.Count > 1)
                {
                    // CandidateP is sorted in among the crossings so its neighbours along the line
                    // can be found. If IndexOf finds no exact match, an IsTheSamePoint search with
                    // an empty format, starting at index 1, supplies the position.
                    P_Cross.Add(CandidateP);
                    P_Cross = LinePonitsSorted(1, 1, P_Cross);
                    int SortedNum = P_Cross.IndexOf(CandidateP); //在集合中的排序
                    if (SortedNum < 0)
                    {
                        for (int i = 1; i < P_Cross.Count; i++)
                        {
                            if (IsTheSamePoint(P_Cross[i], CandidateP, ""))
                            {
                                SortedNum = i;
                                break;
                            }
                        }
                    }
                    // A neighbour index outside the list becomes -1. The midpoint toward each
                    // existing neighbour is labelled ON, IN or OUT, testing the outline before the
                    // fill. Any OUT returns false; otherwise the result is true.
                    int BeforeNum = SortedNum - 1;
                    int AfterNum = SortedNum + 1;

                    if (BeforeNum < 0)
                        BeforeNum = -1;
                    if (AfterNum > P_Cross.Count - 1)
                        AfterNum = -1;
                    if (BeforeNum >= 0 || AfterNum >= 0)
                    {
                        string SPrevious = "", SNext = "";
                        if (BeforeNum >= 0)
                        {
                            Pp = GetMiddlePoint(P_Cross[BeforeNum], CandidateP);
                            if (GP.IsOutlineVisible(Pp, P))
                                SPrevious = "ON";
                            else if (reg.IsVisible(Pp))
                                SPrevious = "IN";
                            else SPrevious = "OUT";
                        }
                        if (AfterNum >= 0)
                        {
                            Pp = GetMiddlePoint(P_Cross[AfterNum], CandidateP);
                            if (GP.IsOutlineVisible(Pp, P))
                                SNext = "ON";
                            else if (reg.IsVisible(Pp))
                                SNext = "IN";
                            else SNext = "OUT";
                        }
                        if (SPrevious == "OUT" || SNext == "OUT")
                            return false;
                        else
                            return true;
                    }
                    //非輪廓線 左右兩邊都不是空白
                }
                #endregion
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 用 OffsetPoint 判斷 左右兩邊 是在 Path 的對內還是對外
        /// </summary>
        internal static List<string> CheckOffsetPointInOutState(PointF P, double S, float offset, System.Drawing.Drawing2D.GraphicsPath GP, Region reg)
        {
            // Returns two labels, one for a point offset forward along slope S and one offset
            // backward. A label is IN when the Region contains the point, ON when it lies on the
            // outline drawn with a black pen, otherwise OUT; unlike the midpoint tests, the fill
            // is checked first here. On an exception the labels gathered so far are returned,
            // which is why callers check the count.
            List<string> DIN_Status = new List<string>();
            try
            {
                PointF PF1, PF2;
                // A vertical line has no finite slope, so the directions are (0, 1) and (0, -1);
                // otherwise (1, S) and (-1, -S) are passed to GetOffsetPoint together with offset.
                if (double.IsInfinity(S))
                {
                    PF1 = GetOffsetPoint(offset, P, 0, 1);
                    PF2 = GetOffsetPoint(offset, P, 0, -1);
                }
                else
                {
                    PF1 = GetOffsetPoint(offset, P, 1, Convert.ToSingle(S));
                    PF2 = GetOffsetPoint(offset, P, -1, Convert.ToSingle(-S));
                }
                string Add_DIN;
                if (reg.IsVisible(PF1))
                    Add_DIN = "IN";
                else if (GP.IsOutlineVisible(PF1, Pens.Black))
                    Add_DIN = "ON";
                else
                    Add_DIN = "OUT";
                string Sub_DIN;
                if (reg.IsVisible(PF2))
                    Sub_DIN = "IN";
                else if (GP.IsOutlineVisible(PF2, Pens.Black))
                    Sub_DIN = "ON";
                else
                    Sub_DIN = "OUT";
                DIN_Status.Add(Add_DIN);
                DIN_Status.Add(Sub_DIN);
                return DIN_Status;
            }
            catch
            {
                return DIN_Status;
            }
        }

        /// <summary>
        /// 求 點 CP[0]~CP[3] 與 斜率 S 交點關係
        /// </summary>
        internal static bool CheckIntersection(PointF[] CP, PointF P1, double S, out PointF I)
        {
            try
            {
                double T1, T2, T3, T4;
                PointF CP_Return = new PointF();
                // For S = 0 the value is the negated y difference; for a vertical line it is the x
                // difference; otherwise S*dx - dy. For a finite S, the dx == 0 branch gives the
                // same -dy the formula would.
                if (S == 0) //X Hbar
                {
                    T1 = -(CP[0].Y - P1.Y);
                    T2 = -(CP[1].Y - P1.Y);
                    T3 = -(CP[2].Y - P1.Y);
                    T4 = -(CP[3].Y - P1.Y);
                }
                else if (double.IsInfinity(S)) //Y Vbar
                {
                    T1 = (CP[0].X - P1.X);
                    T2 = (CP[1].X - P1.X);
                    T3 = (CP[2].X - P1.X);
                    T4 = (CP[3].X - P1.X);
                }
                else
                {
                    if (CP[0].X - P1.X != 0)
                        T1 = S * (CP[0].X - P1.X) - (CP[0].Y - P1.Y);
                    else
                        T1 = -(CP[0].Y - P1.Y);

                    if (CP[1].X - P1.X != 0)
                        T2 = S * (CP[1].X - P1.X) - (CP[1].Y - P1.Y);
                    else
                        T2 = -(CP[1].Y - P1.Y);

                    if (CP[2].X - P1.X != 0)
                        T3 = S * (CP[2].X - P1.X) - (CP[2].Y - P1.Y);
                    else
                        T3 = -(CP[2].Y - P1.Y);

                    if (CP[3].X - P1.X != 0)
                        T4 = S * (CP[3].X - P1.X) - (CP[3].Y - P1.Y);
                    else
                        T4 = -(CP[3].Y - P1.Y);
                }

                if (T1 == 0)
                {
                    I = CP[0];
                    return true;
                }
                if (T2 == 0)
                {
                    I = CP[1];
                    return true;
                }
                if (T3 == 0)
                {
                    I = CP[2];
                    return true;
                }
                if (T4 == 0)
                {
                    I = CP[3];
                    return true;
                }
                // The product of two side values is rounded to four decimals before the test, so a
                // product smaller in size than about 0.00005 counts as a touch. Example: T1 = 2,
                // T2 = -1 gives -2, so edge CP[0]-CP[1] is intersected. Only polygon edges are
                // tested, not the curve itself.
                if (Single.Parse((T1 * T2).ToString("0.0000")) <= 0)
                {
                    GetIntersection(CP[0], CP[1], P1, S, out CP_Return);
                    I = CP_Return;
                    return true;
                }
                if (Single.Parse((T2 * T3).ToString("0.0000")) <= 0)
                {
                    GetIntersection(CP[1], CP[2], P1, S, out CP_Return);
                    I = CP_Return;
                    return true;
                }
                if (Single.Parse((T3 * T4).ToString("0.0000")) <= 0)
                {
                    GetIntersection(CP[2], CP[3], P1, S, out CP_Return);
                    I = CP_Return;
                    return true;
                }

                I = CP_Return;
                return false;
            }
            catch
            {
                I = PointF.Empty;
                return false;
            }
        }

        /// <summary>
        /// 判斷線 {P1, P2}與Beizer和x切線
        /// </summary>
        internal static bool CheckIntersection(PointF[] CP, PointF P1, PointF P2, out PointF I)
        {
            try
            {
                if (GetIntersection(P1, P2, CP[0], CP[1], out I))
                    return true;
                if (CP[1] != CP[2])
                    if (GetIntersection(P1, P2, CP[1], CP[2], out I))
                        return true;
                if (GetIntersection(P1, P2, CP[2], CP[3], out I))
                    return true;
                if (GetIntersection(P1, P2, CP[0], CP[3], out I))
                    return true;


                // AddLines builds the polygon from the control points; CloseFigure joins CP[3]
                // back to CP[0] so that IsVisible tests the enclosed area.
                System.Drawing.Drawing2D.GraphicsPath newGP = new System.Drawing.Drawing2D.GraphicsPath();
                newGP.AddLines(CP);
                newGP.CloseFigure();
                if (newGP.IsVisible(P1) || newGP.IsVisible(P2))
                    return true;

                I = PointF.Empty;
                return false;
            }
            catch
            {
                I = PointF.Empty;
                return false;
            }
        }

        /// <summary>
        /// 求 Beizer 與 斜率 S 交點的參數
        /// </summary>
        internal static bool BezierSlopeSolver(PointF[] CP, double S, out double[] T)
        {
            // Finds parameters t in [0, 1] where the segment's tangent has slope S and returns
            // them in T. The result is false when none is found; an exception yields an empty
            // array and false.
            try
            {
                double t = double.NaN;
                Stack<double> tStacks = new Stack<double>();

                #region S = +-Inf
                // For a vertical slope, 11 samples at steps of 0.1 are scanned for the smallest
                // and largest x, and their parameters are pushed. If both stay at 0, as when every
                // sample has the same x, only one value is pushed.
                if (double.IsInfinity(S)) //Vbar
                {
                    PointF p;
                    float maxT, minT, min, max;
                    min = max = -1;
                    minT = maxT = 0;
                    for (float _t = 0; _t <= 1; _t = Convert.ToSingle(_t.ToString("0.0")))
                    {
                        p = PointOfFraction(_t, CP);
                        if (_t == 0)
                            max = min = p.X;
                        else
                        {
                            if (p.X < min)
                            {
                                min = p.X;
                                minT = _t;
                            }
                            if (p.X > max)
                            {
                                max = p.X;
                                maxT = _t;
                            }
                        }
                        _t = _t + 0.1f;
                    }
                    if (minT == maxT)
                        tStacks.Push(minT);
                    else
                    {
                        tStacks.Push(minT);
                        tStacks.Push(maxT);
                    }
                }
                #endregion
                else
                {
                    #region S != +-Inf   最左 最右 判別
                    // a + b*t + c*t^2 is the derivative of y(t) - S*x(t) for the cubic Bezier, so
                    // its roots are where dy/dt = S*dx/dt, that is where the tangent slope equals
                    // S. With c = 0 it is linear, t = -a/b; with a negative discriminant there is
                    // no root and nothing is pushed.
                    double a;
                    double b;
                    double c;
                    a = -3 * CP[0].Y + 3 * CP[1].Y + 3 * S * CP[0].X - 3 * S * CP[1].X;
                    b = 6 * CP[0].Y - 12 * CP[1].Y + 6 * CP[2].Y - 6 * S * CP[0].X + 12 * S * CP[1].X - 6 * S * CP[2].X;
                    c = -3 * CP[0].Y + 9 * CP[1].Y - 9 * CP[2].Y + 3 * CP[3].Y + 3 * S * CP[0].X - 9 * S * CP[1].X + 9 * S * CP[2].X - 3 * S * CP[3].X;

                    double det = b * b - 4 * c * a;
                    if (c == 0)
                    {
                        if (b != 0)
                        {
                            t = (-a) / b;
                            if (t >= 0 && t <= 1)
                            {
                                tStacks.Push(t);
                            }
                            else
                            {
                                // A root just outside [0, 1] that formats to "0.0" or "1.0" is
                                // snapped to that end, so t = 1.03 becomes 1.0; other out-of-range
                                // roots are dropped.
                                if (t.ToString("0.0") == "0.0" || t.ToString("0.0") == "1.0")
                                    tStacks.Push(Convert.ToDouble(t.ToString("0.0")));
                            }
                        }
                    }
                    else if (det >= 0)
                    {
                        // Both quadratic roots are pushed when in range, so a double root (det =
                        // 0) appears twice.
                        t = (-b + Math.Sqrt(det)) / (2 * c);
                        if (t >= 0 && t <= 1)
                        {
                            tStacks.Push(t);
                        }
                        else
                        {
                            if (t.ToString("0.0") == "0.0" || t.ToString("0.0") == "1.0")
                                tStacks.Push(Convert.ToDouble(t.ToString("0.0")));
                        }
                        t = (-b - Math.Sqrt(det)) / (2 * c);
                        if (t >= 0 && t <= 1)
                        {
                            tStacks.Push(t);
                        }
                        else
                        {
                            if (t.ToString("0.0") == "0.0" || t.ToString("0.0") == "1.0")
                                tStacks.Push(Convert.ToDouble(t.ToString("0.0")));
                        }
                    }
                    #endregion
                }

                // Popping the stack fills T in reverse push order, e.g. the max-x parameter before
                // the min-x one in the vertical case.
                T = new double[tStacks.Count];
                if (tStacks.Count > 0)
                {
                    int i = 0;
                    do
                    {
                        T[i] = tStacks.Pop();
                        i++;
                    } while (tStacks.Count > 0);
                    return true;
                }
                return false;
            }
            catch
            {
                T = new double[0];
                return false;
            }
        }

        /// <summary>
        /// 解決3次 bezier Tangent的問題
        /// </summary>
        /// <param name="t">要計算Tangent的參數</param>
        internal static float BezierSlopeSolver(PointF[] CP, float t)
        {
            // Returns dy/dx at parameter t: p1_num1 and p2_num1 are dx/dt and dy/dt of the cubic
            // Bezier, written out term by term. Double division does not throw, so a zero dx/dt
            // gives an infinite value, or NaN when dy/dt is also zero, rather than reaching the
            // catch. Example: control points (0,0), (1,1), (2,2), (3,3) give equal derivatives and
            // a tangent of 1.
            float Tangent = float.NaN;
            try
            {
                double p1_num1 = -3 * (1 - t) * (1 - t) * CP[0].X - 6 * (1 - t) * t * CP[1].X + 3 * (1 - t) * (1 - t) * CP[1].X - 3 * t * t * CP[2].X + 6 * (1 - t) * t * CP[2].X + 3 * t * t * CP[3].X;
                double p2_num1 = -3 * (1 - t) * (1 - t) * CP[0].Y - 6 * (1 - t) * t * CP[1].Y + 3 * (1 - t) * (1 - t) * CP[1].Y - 3 * t * t * CP[2].Y + 6 * (1 - t) * t * CP[2].Y + 3 * t * t * CP[3].Y;

                Tangent = Convert.ToSingle(p2_num1 / p1_num1);
                return Tangent;
            }
            catch
            {
                return Tangent;
            }
        }

        /// <summary>
        /// 判斷ppoints這個有M決定的一Slope連續。
        /// </summary>
        internal static bool FunOutlineIsContLine(PointF[] ppoints, int idx1, int idx2, double S)
        {
            // Reports whether the segments starting at idx1, idx1 + 3, and so on are all straight
            // lines with slope S (within 1e-4, or both vertical). The indices are swapped if
            // reversed. Segment starts stay below idx2 - 1, so idx1 = 3, idx2 = 9 tests the
            // segments at 3 and 6. If no segment start fits, the result is false. Failures are
            // rethrown with a message prefix.
            try
            {
                bool blnSameLine = false;

                int i, k;
                double t;
                if (idx1 > idx2)
                {
                    k = idx1;
                    idx1 = idx2;
                    idx2 = k;
                }
                PointF[] CP = new PointF[4];
                for (i = idx1; i < idx2 - 1; i += 3)
                {
                    CP[0] = ppoints[i];
                    CP[1] = ppoints[i + 1];
                    CP[2] = ppoints[i + 2];
                    CP[3] = ppoints[i + 3];
                    if (CheckBezierIsLine(CP, 0.5, out t))
                    {
                        if (Math.Abs(t - S) < 0.000099999997f || double.IsInfinity(t) && double.IsInfinity(S))
                        {
                            blnSameLine = true;
                        }
                        else
                        {
                            blnSameLine = false;
                            break;
                        }
                    }
                    else
                    {
                        blnSameLine = false;
                        break;
                    }
                }
                return blnSameLine;
            }
            catch (Exception ex)
            {
                throw new Exception("FunOnlineIsContLine : " + ex.Message);
            }
        }

        /// <summary>
        /// 去除不在線段上的點
        /// </summary>
        /// <param name="P1">線段起點</param>
        /// <param name="P2">線段終點</param>
        /// <param name="check_P">點集合</param>
        public static int FilterInLineNode(PointF P1, PointF P2, ref PointF[] check_P)
        {
            // Keeps only points inside the axis-aligned box spanned by P1 and P2, edges included;
            // it does not test that a point lies on the line itself. On an axis where P1 and P2
            // are equal, the point's coordinate must equal P1's exactly. check_P is replaced only
            // when a point survives; otherwise it keeps its old contents and 0 is returned, as it
            // is on an exception.
            try
            {
                List<PointF> In_LineNode = new List<PointF>();
                for (int i = 0; i < check_P.Length; i++)
                {
                    bool XIn, YIn;
                    XIn = YIn = false;
                    if (P1.X < P2.X)
                    {
                        if (P1.X <= check_P[i].X && P2.X >= check_P[i].X)
                            XIn = true;
                    }
                    else if (P1.X > P2.X)
                    {
                        if (P1.X >= check_P[i].X && P2.X <= check_P[i].X)
                            XIn = true;
                    }
                    else if (P1.X == check_P[i].X)
                        XIn = true;
                    if (P1.Y < P2.Y)
                    {
                        if (P1.Y <= check_P[i].Y && P2.Y >= check_P[i].Y)
                            YIn = true;
                    }
                    else if (P1.Y > P2.Y)
                    {
                        if (P1.Y >= check_P[i].Y && P2.Y <= check_P[i].Y)
                            YIn = true;
                    }
                    else if (P1.Y == check_P[i].Y)
                        YIn = true;
                    if (XIn & YIn)
                        In_LineNode.Add(new PointF(check_P[i].X, check_P[i].Y));
                }
                if (In_LineNode.Count > 0)
                    check_P = In_LineNode.ToArray();
                return In_LineNode.Count;
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// 重新製作調整內外點順序用
        /// </summary>
        public static void MotifPathResizeAndFlip(
            double L, double w, double h,
            List<PointF> MotifPath,
            int FlipTypeH, int FlipTypeV,
            double n_w, double n_h,
            ref List<PointF> TurnedMotifPath,
            ref List<PointF> TurnedMotifPath_Odd, 
            ref List<PointF> TurnedMotifPath_Even)
        {
            // The outputs are cleared first, so after an exception, which the catch swallows, they
            // hold only what was built before it.
            TurnedMotifPath.Clear();
            TurnedMotifPath_Odd.Clear();
            TurnedMotifPath_Even.Clear();
            try
            {
                List<PointF> NewMotifPath = new List<PointF>();
                float newLpixel;

                #region 若比例改變則更改線條寬度等
                // When the target size n_w by n_h differs from w by h, x is scaled by n_w/w and y
                // by n_h/h; otherwise a copy of MotifPath is used.
                if (h != n_h || w != n_w)
                {
                    float ScaleW = Convert.ToSingle(n_w / w);
                    float ScaleH = Convert.ToSingle(n_h / h);
                    for (int pi = 0; pi < MotifPath.Count; pi++)
                        NewMotifPath.Add(new PointF(MotifPath[pi].X * ScaleW, MotifPath[pi].Y * ScaleH));
                }
                else
                    NewMotifPath = new List<PointF>(MotifPath);
                
                #endregion

                newLpixel = Convert.ToSingle(ConvertToPixel(n_w));

                #region 補充Motif比Tape寬的部分
                // The motif is stretched to span x = -newLpixel/2 to +newLpixel/2. An end whose x
                // does not already match at three decimals is extended along slope NewSlope, taken
                // from the last point to a point newLpixel right of the first, until it meets the
                // vertical line at that x. An empty intersection adds nothing.
                PointF Ps = NewMotifPath[0];
                PointF Pe = NewMotifPath[NewMotifPath.Count - 1];
                PointF PBC = new PointF(Ps.X + newLpixel, Ps.Y);

                double NewSlope = ConvertToSlope(Pe, PBC); //取得斜率s
                if (Ps.X.ToString("0.000") != (-newLpixel / 2).ToString("0.000"))
                {
                    PointF ExtendP1 = GetIntersection(Ps, NewSlope, new PointF(-newLpixel / 2, 0), double.PositiveInfinity); //與Path交點
                    if (!ExtendP1.IsEmpty)
                        NewMotifPath.Insert(0, ExtendP1);
                }
                if (Pe.X.ToString("0.000") != (newLpixel / 2).ToString("0.000"))
                {
                    PointF ExtendP2 = GetIntersection(Pe, NewSlope, new PointF(newLpixel / 2, 0), double.PositiveInfinity); //與Path交點
                    if (!ExtendP2.IsEmpty)
                        NewMotifPath.Add(ExtendP2);
                }

                #endregion

                // Each edge longer than L is cut into equal steps: a 25-unit edge with L = 10
                // gives ceil(2.5) = 3 steps of 8.3333, laid out by funRunningPathForLine. If the
                // last two points come out under 3 units apart, the second-to-last is dropped. A
                // short edge adds only its start point, plus its end point for the final edge.
                for (int i = 1; i < NewMotifPath.Count; i++)
                {
                    double dis = GetTwoPointDistance(NewMotifPath[i - 1],
                           NewMotifPath[i]);
                    double tempC = Math.Ceiling(dis / L);
                    if (tempC > 1)
                    {
                        double tempNewStichL = double.Parse((dis / tempC).ToString("0.0000"));
                        List<PointF> motif = new List<PointF>();
                        motif.Add(NewMotifPath[i - 1]);
                        motif.Add(NewMotifPath[i]);

                        List<PointF> CloseRunning = funRunningPathForLine(Convert.ToSingle(tempNewStichL), motif.ToArray(), false, false);

                        if (CloseRunning.Count > 2 &&
                            GetTwoPointDistance(CloseRunning[CloseRunning.Count - 2], CloseRunning[CloseRunning.Count - 1]) < 3)
                            CloseRunning.RemoveAt(CloseRunning.Count - 2);
                        TurnedMotifPath = PointsAppend(TurnedMotifPath, CloseRunning);
                    }
                    else
                    {
                        TurnedMotifPath.Add(NewMotifPath[i - 1]);
                        if (i == NewMotifPath.Count - 1)
                            TurnedMotifPath.Add(NewMotifPath[i]);
                    }
                }

                //翻轉
                float newX, newX2, newY, newY2;
                // Two mirrored copies are built: FlipTypeH 1 negates y in both lists and 2 only in
                // the Even list, and FlipTypeV does the same for x.
                for (int i = 0; i < TurnedMotifPath.Count; i++)
                {
                    newX = TurnedMotifPath[i].X;
                    newX2 = TurnedMotifPath[i].X;
                    newY = TurnedMotifPath[i].Y;
                    newY2 = TurnedMotifPath[i].Y;
                    if (FlipTypeH == 1)
                    {
                        newY *= -1;
                        newY2 *= -1;
                    }
                    else if (FlipTypeH == 2)
                    {
                        newY2 *= -1;
                    }
                    if (FlipTypeV == 1)
                    {
                        newX *= -1;
                        newX2 *= -1;
                    }
                    else if (FlipTypeV == 2)
                    {
                        newX2 *= -1;
                    }
                    TurnedMotifPath_Odd.Add(new PointF(newX, newY));
                    TurnedMotifPath_Even.Add(new PointF(newX2, newY2));
                }
                // Negating x turns the traversal around, so each list whose x was negated is
                // reversed, making it start at the mirror of the last point.
                if (FlipTypeV == 1)
                {
                    TurnedMotifPath_Odd.Reverse();
                    TurnedMotifPath_Even.Reverse();
                }
                else if (FlipTypeV == 2)
                    TurnedMotifPath_Even.Reverse();
            }
            catch
            {
            }
        }

        /// <summary>
        /// 依照L尺寸兩點行走兩點之間輪廓路線
        /// </summary>
        /// <param name="P1">起点(有斜率的那條線)</param>
        /// <param name="P2">终点(有斜率的那條線)</param>
        /// <param name="L">Running stitch length</param>
        /// <param name="CPs">輪廓的所有曲線和直線</param>
        /// <returns>兩點之間的輪廓線跡點(不包刮P1,P2端點)</returns>
        public static List<PointF> OutlineRunning(PointF P1, PointF P2, float L, List<PointF> CPs)
        {
            // Returns running-stitch points along the outline CPs from P1 to P2. The result is
            // just the non-empty end points when either end is PointF.Empty, the ends are equal,
            // or GetLocationOnBC_Point cannot place either end on a segment. Otherwise both ends
            // are wrapped as NodeInBC with segment index and parameter for funRunningPath. An
            // exception returns null.
            try
            {
                List<PointF> NP = new List<PointF>();
                if (P1 != PointF.Empty)
                    NP.Add(new PointF(P1.X, P1.Y));
                if (P2 != PointF.Empty)
                    NP.Add(new PointF(P2.X, P2.Y));
                if (P1 == PointF.Empty || P2 == PointF.Empty || (P1.X == P2.X && P1.Y == P2.Y))
                    return NP;
                int idx1, idx2;
                float t1, t2;
                NodeInBC Np1, Np2;
                if (GetLocationOnBC_Point(CPs, P1, out idx1, out t1))
                    Np1 = new NodeInBC(0, idx1, t1, P1);
                else
                    return NP;
                if (GetLocationOnBC_Point(CPs, P2, out idx2, out t2))
                    Np2 = new NodeInBC(0, idx2, t2, P2);
                else
                    return NP;
                return funRunningPath(L, CPs.ToArray(), Np1, Np2);
            }
            catch
            {

                return null;
            }
        }
        /// <summary>
        /// 依照L尺寸兩點行走兩點之間輪廓路線，若兩點間不繞行短路徑
        /// </summary>
        /// <param name="P1">起点(有斜率的那條線)</param>
        /// <param name="P2">终点(有斜率的那條線)</param>
        /// <param name="L">Running stitch length</param>
        /// <param name="CPs">輪廓的所有曲線和直線</param>
        /// <returns>兩點之間的輪廓線跡點(不包刮P1,P2端點)</returns>
        public static List<PointF> OutlineRunningShortCut(PointF P1, PointF P2, float L, List<PointF> CPs)
        {
            // Same as OutlineRunning but uses funRunningPathShortCut. It returns an empty list at
            // once when P1 equals P2, and the bare end points when both locate to the same segment
            // and parameter.
            try
            {
                List<PointF> NP = new List<PointF>();
                if (P1 == P2)
                    return NP;
                if (P1 != PointF.Empty)
                    NP.Add(new PointF(P1.X, P1.Y));
                if (P2 != PointF.Empty)
                    NP.Add(new PointF(P2.X, P2.Y));
                if (P1 == PointF.Empty || P2 == PointF.Empty || (P1.X == P2.X && P1.Y == P2.Y))
                    return NP;
                int idx1, idx2;
                float t1, t2;
                NodeInBC Np1, Np2;
                if (GetLocationOnBC_Point(CPs, P1, out idx1, out t1))
                    Np1 = new NodeInBC(0, idx1, t1, P1);
                else
                    return NP;
                if (GetLocationOnBC_Point(CPs, P2, out idx2, out t2))
                    Np2 = new NodeInBC(0, idx2, t2, P2);
                else
                    return NP;
                if (t1 == t2 && idx1 == idx2)
                    return NP;
                return funRunningPathShortCut(L, CPs.ToArray(), Np1, Np2);
            }
            catch
            {

                return null;
            }
        }

        /// <summary>
        /// 已知開頭與結尾點，求出內部走線軌跡
        /// </summary>
        public static List<PointF> funRunningPath(float L, PointF[] ppoints)
        {
            // Classifies the corners of ppoints with CornerCheck and Corner_thres, then walks the
            // resulting control points; any failure returns null.
            try
            {
                //讀取角落情況 判斷走線方式
                List<ControlPoint> RP = CornerCheck(ppoints, Corner_thres);
                return funRunningPath(L, RP.ToArray());
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 依照 L 針距沿控制點行走，遇角落點則落針
        /// </summary>
        public static List<PointF> funRunningPath(float L, ControlPoint[] cpoints)
        {
            // Walks the segment chain in cpoints, placing a stitch whenever the straight distance
            // from the previous stitch reaches L. It reads four points per segment and steps by 3,
            // so cpoints must hold 3n + 1 points; otherwise the index runs past the end and the
            // catch returns null. On success the list starts with the first point and ends with
            // the last.
            try
            {
                // L1 keeps the requested stitch length. L shrinks to carry leftover length across
                // segment ends and is reset to L1 after each stitch.
                float L1 = float.Parse(L.ToString());
                int i;
                PointF[] bp = new PointF[4];
                double d;
                float k, t;
                PointF pBefore, pNow;
                List<PointF> carDotNP = new List<PointF>();

                carDotNP.Add(new PointF(cpoints[0].x, cpoints[0].y));
                i = 0;
                do
                {
                    bp[0] = new PointF(cpoints[i].x, cpoints[i].y);
                    i += 1;
                    bp[1] = new PointF(cpoints[i].x, cpoints[i].y);
                    i += 1;
                    bp[2] = new PointF(cpoints[i].x, cpoints[i].y);
                    i += 1;
                    bp[3] = new PointF(cpoints[i].x, cpoints[i].y);
                    bool isLastOfPs = false;
                    if (i == cpoints.Length - 1)
                        isLastOfPs = true;
                    double Blength = GetBeziersLength(bp);
                    float newBlength = Convert.ToSingle(Blength.ToString("0.00"));
                    float newL = Convert.ToSingle(L.ToString("0.00"));
                    #region 與Running length的比較 與 起終點判斷
                    // A segment shorter than the remaining length gets no stitch: L drops by its
                    // length, so L = 10 over a 4-unit segment leaves 6 for the next. On the last
                    // segment its end point is added and the list returned. A non-positive or NaN
                    // remainder restarts at L1.
                    if (newBlength < newL)
                    {
                        if (!isLastOfPs)
                        {
                            L = Convert.ToSingle(L.ToString("0.00")) - Convert.ToSingle(Blength.ToString("0.00"));
                            L = float.Parse(L.ToString());
                            if (L <= 0 || float.IsNaN(L))
                                L = L1;
                        }
                        else
                        {
                            carDotNP.Add(new PointF(bp[3].X, bp[3].Y));
                            return carDotNP;
                        }
                    }
                    else
                    {
                        // k is the current parameter and t the step, starting at 0.1. The final
                        // else below is reached only when k + t is NaN.
                        int j = 0;
                        pBefore = bp[0];
                        k = 0;
                        t = 0.1f;
                        do
                        {
                            if (k + t <= 1)
                            {
                                k = k + t;
                                k = float.Parse(k.ToString());
                                pNow = PointOfFraction(k, bp);
                            }
                            else if (k + t > 1)
                            {
                                pNow = bp[3];
                                t = 1 - k;
                                k = 1;
                            }
                            else
                            {
                                break;
                            }

                            // The distance is the chord from the last stitch, not the arc length,
                            // and it is compared with L at two decimals.
                            d = Convert.ToSingle(GetTwoPointDistance(pBefore, pNow)); //兩點直線長度

                            // Equal: stitch here, then reset the length and step. Longer: step
                            // back and halve t, bisecting toward the point at distance L; if t
                            // reaches zero at eight decimals an exception is thrown and the catch
                            // returns null. Shorter: keep advancing.
                            if (Convert.ToSingle(d.ToString("0.00")) == Convert.ToSingle(L.ToString("0.00")))
                            {//與Running stitch length 一樣長
                                carDotNP.Add(new PointF(pNow.X, pNow.Y));
                                pBefore = pNow;
                                L = L1;
                                t = 0.1f;
                                j = 0;
                            }
                            else if (Convert.ToSingle(d.ToString("0.00")) > Convert.ToSingle(L.ToString("0.00")))
                            {//>Running stitch length
                                k = k - t;
                                t = t / 2;
                                if (float.Parse(t.ToString("0.00000000")) == 0)
                                    throw new Exception("計算Running Stitch針跡有誤!");
                                j = j + 1;
                            }
                            else
                            {
                                // At the segment end the remaining gap becomes leftover: L loses d
                                // and the walk moves on. On the last segment the end point is
                                // added and the list returned.
                                if (k >= 1)
                                {
                                    if (isLastOfPs)
                                    {
                                        carDotNP.Add(new PointF(pNow.X, pNow.Y));
                                        return carDotNP;
                                    }
                                    pBefore = pNow;
                                    L = Convert.ToSingle(L.ToString("0.00")) - Convert.ToSingle(d.ToString("0.00"));
                                    L = float.Parse(L.ToString());
                                    if (L <= 0 || float.IsNaN(L))
                                        L = L1;
                                    break;
                                }
                                j = j + 1;
                            }

                            // j counts steps since the last stitch; after more than 50 the segment
                            // is left as it stands, keeping the current L.
                            if (j > 50)
                            {
                                break;
                            }
                        }
                        while (k < 1);
                    }
                    #endregion

                    // At a corner knot a stitch is forced on the segment end and the length
                    // restarts. A previous stitch closer than 1 unit is dropped first so the two
                    // do not nearly coincide.
                    if (cpoints[i].CornerType > 0)
                    {
                        if (carDotNP.Count > 0 && GetTwoPointDistance(carDotNP[carDotNP.Count - 1], bp[3]) < 1)
                            carDotNP.RemoveAt(carDotNP.Count - 1);
                        carDotNP.Add(new PointF(bp[3].X, bp[3].Y));
                        L = L1;
                    }
                }
                while (i < cpoints.Length - 1);
                // Appends the final control point unless the walk already ended exactly on it.
                if (carDotNP[carDotNP.Count - 1].X != cpoints[cpoints.Length - 1].x || carDotNP[carDotNP.Count - 1].Y != cpoints[cpoints.Length - 1].y)
                    carDotNP.Add(new PointF(cpoints[cpoints.Length - 1].x, cpoints[cpoints.Length - 1].y));
                return carDotNP;
            }
            catch
            {
                return null;
            }
        }
    }
}
