using System;
using System.CodeDom;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Collections.Generic;

namespace PicStitch
{
    public partial class clsFunction
    {
        /// <summary>
        /// 計算Bezier曲線上，Running Stitch的每針位置[針距 = 起始針距]，Line2
        /// 不考慮起始套結的回針
        /// (前提為Bezier曲線上已知兩點)
        /// </summary>
        /// <param name="L">針距*刺繡倍率</param>
        /// <returns></returns>
        public static List<NodeInBC> funRunningPathDetail(float First_L, float L, PointF[] cps)
        {
            // cps must hold 1 + 3n points, because each pass reads four of them. A shorter tail
            // throws IndexOutOfRangeException, and the catch turns that, like any other failure,
            // into a null return rather than a partial list.
            try
            {
                //目前針距
                if (First_L == 0.0)
                    First_L = L;
                float L1 = First_L;

                // Each knot records the segment start index in cps, the t within that segment and
                // the stitch point. The first knot is the path start at t 0.
                List<NodeInBC> knots = new List<NodeInBC>();

                int ll1;
                float tt;
                PointF temp;
                // xxyys and ttarr receive CubicEquationSolver's outputs in the perpendicular-line
                // fallback further down.
                PointF[] xxyys = new PointF[3];
                float[] ttarr = new float[3];

                double tempslope, tempanswer;

                //起始點座標
                knots.Add(new NodeInBC(0, 0, 0, cps[0]));

                // l is the current segment's start index. The pre-increments leave l on the
                // segment's end, which is also the next segment's start, so l - 3 names the
                // segment in every knot added below.
                int l = 0;
                do
                {
                    List<PointF> dots_origin = new List<PointF>();

                    dots_origin.Add(cps[l]);
                    dots_origin.Add(cps[++l]);
                    dots_origin.Add(cps[++l]);
                    dots_origin.Add(cps[++l]);

                    PointF[] dots = new PointF[0];
                    // A curved segment is flattened by GraphicsPath into a polyline before it is
                    // measured. A segment that CheckBezierIsLine accepts at tolerance 0.5 uses its
                    // four control points directly. Both results go through PointsReduce.
                    if (!CheckBezierIsLine(dots_origin.ToArray(), 0.5))
                    {
                        GraphicsPath gp1 = new GraphicsPath();
                        gp1.AddBeziers(dots_origin.ToArray());
                        gp1.Flatten();
                        dots = PointsReduce(gp1.PathPoints).ToArray();
                    }
                    else
                        dots = PointsReduce(dots_origin.ToArray()).ToArray();

                    // fl holds the length of each polyline piece and lengthsum their total, which
                    // stands in for the segment's arc length in every comparison below.
                    List<double> fl = new List<double>();
                    double lengthsum = 0;

                    //計算每一段bezier曲線走了多長
                    for (int i = 1; i < dots.Length; i++)
                    {
                        double DD = GetTwoPointDistance(dots[i - 1], dots[i]);
                        fl.Add(DD);
                        lengthsum += DD;
                    }

                    //為了計算值不會差最後一針，將最後一個dots座標直接指向原本bezier的控制點3
                    dots[0] = dots_origin[0];
                    // The lengths in fl were measured before this snap, so only positions used
                    // later change here, not the distances.
                    dots[dots.Length - 1] = dots_origin[3];

                    // Both lengths are rounded to two decimals before the comparison. With L1 3, a
                    // segment 3.004 long rounds to 3.00 and ends in a stitch at t 1. A segment 1.2
                    // long fits inside the remaining distance and only lowers L1 to 1.8 for the
                    // next segment.
                    float sumlength = System.Convert.ToSingle(lengthsum.ToString("0.00"));
                    float L_new = System.Convert.ToSingle(L1.ToString("0.00"));
                    if (sumlength == L_new)
                    {
                        //剛好走完這一段
                        knots.Add(new NodeInBC(0, l - 3, 1, dots_origin[3]));
                        L1 = L;

                    }
                    else if (sumlength < L_new)
                    {
                        //沒有剛好，且剩餘距離大於這個bezier的長度
                        L1 -= System.Convert.ToSingle((lengthsum));
                    }
                    else
                    {
                        //長度大於剩餘距離
                        double tempsum = 0; //當下的累積長度
                        // tempsum is the length walked since the last stitch within this segment;
                        // each piece adds to it until it reaches L1.
                        for (int j = 0; j < fl.Count; j++)
                        {
                            tempsum += fl[j];

                            sumlength = System.Convert.ToSingle(tempsum.ToString("0.00"));
                            L_new = System.Convert.ToSingle(L1.ToString("0.00"));
                            //如果這次bezier & dots中的某條線，就好剛好=L
                            if (sumlength == L_new)
                            {
                                //取得刺繡座標
                                if (!GetLocationOnBC_Point(dots_origin, dots[j + 1], out ll1, out tt))
                                {
                                    // When GetLocationOnBC_Point returns false for the piece end,
                                    // t is estimated as the length of pieces 0..j over lengthsum
                                    // and clamped to 0..1. For example, pieces 2, 3 and 1 with j 1
                                    // give t = 5/6.
                                    double sum = 0;
                                    for (int cnt = 0; cnt <= j; cnt++)
                                        sum += fl[cnt];
                                    tt = System.Convert.ToSingle(sum / lengthsum); //這個控制點位於bezier的t
                                    if (tt >= 1) tt = 1;
                                    if (tt <= 0) tt = 0;
                                }

                                // A NaN t skips the knot, but tempsum and L1 are still reset
                                // below, so spacing continues as if the stitch had been placed.
                                if (!Single.IsNaN(tt))
                                {
                                    temp = PointOfFraction(tt, dots_origin.ToArray());
                                    knots.Add(new NodeInBC(0, l - 3, tt, temp));
                                }

                                // Resetting tempsum makes the next piece begin counting toward the
                                // following stitch.
                                tempsum = 0;
                                L1 = L;
                            }
                            else if (sumlength > L_new)
                            {
                                // L1 becomes the distance into piece j where the stitch falls.
                                // With L1 3 and pieces 2 and 3, at j 1 tempsum is 5, so L1 = 3 -
                                // (5 - 3) = 1, and the stitch sits 1 unit past dots[1].
                                L1 -= System.Convert.ToSingle(tempsum - fl[j]);
                                // diff is piece j's delta divided by its length, a unit direction,
                                // so temp lies L1 along the piece from dots[j].
                                PointF diff = new PointF((dots[j + 1].X - dots[j].X) / System.Convert.ToSingle(fl[j])
                                                                , (dots[j + 1].Y - dots[j].Y) / System.Convert.ToSingle(fl[j]));
                                temp = new PointF(dots[j].X + L1 * diff.X, dots[j].Y + L1 * diff.Y);
                                // The fallback t adds the pieces before j to L1, the part of piece
                                // j already walked, and divides by lengthsum.
                                if (!GetLocationOnBC_Point(dots_origin, temp, out ll1, out tt))
                                {
                                    double sum = 0;
                                    for (int cnt = 0; cnt < j; cnt++)
                                        sum += fl[cnt];
                                    sum += L1;
                                    tt = System.Convert.ToSingle(sum / lengthsum); //這個控制點位於bezier的t
                                    if (tt > 1) tt = 1;
                                    if (tt < 0) tt = 0;
                                }

                                if (!Single.IsNaN(tt))
                                {
                                    // PointOfFraction evaluates the original Bezier at t, so the
                                    // stored point lies on the curve rather than on the flattened
                                    // polyline.
                                    temp = PointOfFraction(tt, dots_origin.ToArray());
                                    knots.Add(new NodeInBC(0, l - 3, tt, temp));
                                }

                                // tempsum becomes what is left of piece j after this stitch, and
                                // L1 returns to the full length. The tests below use them to
                                // decide whether the rest of the piece needs more stitches.
                                tempsum = fl[j] - L1;
                                L1 = L;
                                // A leftover that exceeds L by less than 0.5 gets one extra knot
                                // at the piece end dots[j+1] instead of a full subdivision.
                                if (float.Parse(tempsum.ToString("0.00")) > L && tempsum - System.Convert.ToDouble(L) < 0.5)
                                {
                                    if (!GetLocationOnBC_Point(dots_origin, dots[j + 1], out ll1, out tt))
                                    {
                                        double sum = 0;
                                        for (int cnt = 0; cnt < j; cnt++)
                                            sum += fl[cnt];
                                        tt = System.Convert.ToSingle(sum / lengthsum); //這個控制點位於bezier的t
                                        if (tt > 1) tt = 1;
                                        if (tt < 0) tt = 0;
                                    }

                                    if (!Single.IsNaN(tt))
                                    {
                                        temp = PointOfFraction(tt, dots_origin.ToArray());
                                        knots.Add(new NodeInBC(0, l - 3, tt, temp));
                                    }

                                    // tempsum 0 means nothing is carried from this piece toward
                                    // the next stitch.
                                    tempsum = 0;
                                }
                                else if (Math.Floor(tempsum / Convert.ToDouble(L)) >= 1)
                                {
                                    // When the leftover holds at least one full L, the stretch
                                    // from the new stitch to dots[j+1] is cut into L-long steps by
                                    // funRunningPathForLine, without corner handling. Its last
                                    // step is usually shorter.
                                    List<PointF> templist = new List<PointF>();
                                    templist.Add(new PointF(temp.X, temp.Y));
                                    templist.Add(new PointF(dots[j + 1].X, dots[j + 1].Y));
                                    List<PointF> temparry = funRunningPathForLine(L, templist.ToArray(), false, false);

                                    // Only steps whose length equals L at two decimals become
                                    // knots. After the loop, tempsum holds the final step's length
                                    // when that step was short, and that length feeds L1 below.
                                    for (int a = 1; a < temparry.Count; a++)
                                    {
                                        tempsum = GetTwoPointDistance(temparry[a - 1], temparry[a]);
                                        sumlength = System.Convert.ToSingle(tempsum.ToString("0.00"));
                                        L_new = System.Convert.ToSingle(L.ToString("0.00"));

                                        if (sumlength == L_new)
                                        {
                                            //刺繡座標 Point
                                            //刺繡座標 Bezier.Control_Point_No
                                            if (!GetLocationOnBC_Point(dots_origin, temparry[a], out ll1, out tt))
                                            {
                                                // If the step end cannot be located, the curve is
                                                // intersected with the line through temparry[a]
                                                // whose slope is the negative reciprocal of the
                                                // step's slope, and the first root's t is used.
                                                tempslope = (temparry[a - 1].Y - temparry[a].Y) / (temparry[a - 1].X - temparry[a].X);
                                                tempanswer = (-1) * (1 / tempslope);
                                                if (CubicEquationSolver(dots_origin.ToArray(), tempanswer, temparry[a], out xxyys, out ttarr) > 0)
                                                    tt = ttarr[0];
                                            }

                                            if (!Single.IsNaN(tt))
                                            {
                                                temp = PointOfFraction(tt, dots_origin.ToArray());
                                                knots.Add(new NodeInBC(0, l - 3, tt, temp));
                                            }
                                            tempsum = 0;
                                        }
                                    }
                                }


                            }
                        } //長度大於剩餘距離 for (int j = 0; j < fl.Count; j++)
                        // After the pieces, L1 is the stitch length minus this segment's
                        // unstitched tail. For example, L 3 with a tail 2 long leaves 1 to walk on
                        // the next segment.
                        if (tempsum == 0)
                        {
                            L1 = L;
                        }
                        else
                        {
                            L1 = L - System.Convert.ToSingle(tempsum);
                        }
                        // Parsing the default ToString form trims L1 to the digits that form
                        // prints.
                        L1 = float.Parse(L1.ToString());
                    } //長度大於剩餘距離
                } while (l < cps.Length - 1);
                //小於剩餘距離
                PointF fff1 = knots[knots.Count - 1].P;
                // If the last knot is not already at the path's final point (compared at "0.00"),
                // a closing knot is added at t 1 of the last segment, which starts at cps.Length -
                // 4.
                PointF fff2 = cps[cps.Length - 1];
                if (!IsTheSamePoint(fff1, fff2, "0.00"))
                {
                    knots.Add(new NodeInBC(0, cps.Length - 4, 1, cps[cps.Length - 1]));
                }
                return knots;
            }
            catch
            {
                return null;
            }

        }

        /// <summary>
        /// 封裝套結路線
        /// </summary>
        /// <param name="L">L為第一針到第二針的距離</param>
        /// <param name="ppoints"></param>
        /// <param name="knot1"></param>
        /// <param name="knot2"></param>
        /// <returns></returns>
        public static List<PointF> funRunningPathShortCut(float L, PointF[] ppoints, NodeInBC knot1, NodeInBC knot2)
        {
            // Two knots on the same segment whose t values are equal to four decimals give an
            // empty path.
            List<PointF> sp3 = new List<PointF>();
            if (knot1.CP_Idx == knot2.CP_Idx && knot1.CP_t.ToString("0.0000") == knot2.CP_t.ToString("0.0000"))
                return sp3;
            else
            {
                // Any exception from either walk makes the method return the empty list.
                try
                {
                    //不考慮起始套結的Running Stitch針跡點
                    List<PointF> sp1 = funRunningPath(L, ppoints, knot1, knot2);
                    //不考慮起始套結的回針的Running Stitch針跡點
                    List<PointF> sp2 = funRunningPath(L, ppoints, knot2, knot1);
                    // Reversing sp2, which was walked from knot2 to knot1, makes it run from knot1
                    // to knot2 like sp1.
                    if (sp2.Count > 0) sp2.Reverse();
                    if (sp1.Count > 0 && sp2.Count > 0)
                    {
                        // At the same spacing, fewer stitch points means the shorter route; on
                        // equal counts sp1 is kept.
                        if (sp1.Count > sp2.Count)
                            return sp2;
                        else
                            return sp1;
                    }
                    else
                    {
                        // One direction can come back empty, for example an open path walked
                        // backwards, and then the other direction is used.
                        if (sp1.Count > 0)
                            return sp1;
                        else if (sp2.Count > 0)
                            return sp2;
                        else
                            return sp3;
                    }
                }
                catch
                {
                    return sp3;
                }
            }
        }

        /// <summary>
        /// 封裝套結路線
        /// </summary>
        /// <param name="L">L為第一針到第二針的距離</param>
        /// <param name="ppoints"></param>
        /// <param name="knot1"></param>
        /// <param name="knot2"></param>
        /// <returns></returns>
        public static List<PointF> funRunningPath(float L, PointF[] ppoints, NodeInBC knot1, NodeInBC knot2)
        {
            // The catch also returns sp1, so a failure mid-walk yields the stitches found so far.
            List<PointF> sp1 = new List<PointF>();
            try
            {
                PointF[] sppoints = new PointF[4];
                PointF tempp;

                // CornerCheck gives each control point a CornerType; a positive type at a
                // segment's end forces a stitch there.
                List<ControlPoint> cps = CornerCheck(ppoints, clsFunction.Corner_thres);

                //檢查是否為一個封閉線段
                bool IsClose = IsClosedLoop(ppoints);

                // The walk works on copies of the knots. oriPF1 and oriPF2 keep the knot positions
                // for the endpoint tests below.
                NodeInBC temp1 = new NodeInBC(knot1.CPs_Idx, knot1.CP_Idx, knot1.CP_t, knot1.P);
                NodeInBC temp2 = new NodeInBC(knot2.CPs_Idx, knot2.CP_Idx, knot2.CP_t, knot2.P);
                PointF oriPF1 = new PointF(temp1.P.X, temp1.P.Y);
                PointF oriPF2 = new PointF(temp2.P.X, temp2.P.Y);
                // On an open path the walk only goes forward. If knot1 lies after knot2, on a
                // later segment or on the same segment with a larger t, the method returns an
                // empty list.
                if (!IsClose)
                {
                    if (temp1.CP_Idx == temp2.CP_Idx && temp1.CP_t > temp2.CP_t || temp1.CP_Idx > temp2.CP_Idx)
                        return sp1;
                }
                // Coincident knots call for a full circuit from knot1, which the single-knot
                // overload walks.
                if (clsFunction.IsTheSamePoint(knot1.P, knot2.P, ""))
                    return funRunningPath(L, ppoints, knot1);

                PointF pp1 = ppoints[0];
                PointF pp2 = ppoints[ppoints.Length - 1];

                /*
                 knot1 <- A[0], knot2 <- A[5], dots_no <- 5
                       A[0]<  A[1] <- A[2] -> A[3] <- A[4] <- A[5]
                        |-----------------------------------|
                    * knot1 <-- A[5], knot2 <- A[0], dots_no <- 3
                    * A[0] -> A[1] -> A[2] <- A[3]< -A[4]< -A[5]
                    *              |<-----------------|
                    * knot1 <- A[4], knot2 <- A[1], dots_no <- 8
                    * A[0]> A[1] -> A[2] <- A[3] <- A[4] <- A[5]< A[6] A[7] -> A[8] -> A[9] A[10]> knot1.cpid <- D[7] | knot2.cpid <- D[3] dots_no <- 12
                   *                |<-----------------------------------------|
                    * knot1 <- A[1] , knot2 <- A[8], dots_no <- 11
                    * A[0], A[1] <- A[2] <- A[3] <- A[4] <- A[5], A[6] A[7] -> A[8] -> A[9] -> A[10] ->A[11]     D[7]     D[3]
                    *       |<--------------------------------|                 |-------|

                */

                bool IsBack = false;
                // A false IsBack means the walk must first run to the end of ppoints and wrap to
                // index 0 before it may stop at knot2. IsBack stays false only on a closed loop
                // where the knots are not the path's two endpoints in either order, do not share a
                // segment with knot1 earlier, and knot1's segment index is not below knot2's, for
                // example knot1 on segment 9 and knot2 on segment 3.
                if (!((oriPF1.X != pp1.X || oriPF1.Y != pp1.Y || oriPF2.X != pp2.X || oriPF2.Y != pp2.Y) &&
                    (oriPF1.X != pp2.X || oriPF1.Y != pp2.Y || oriPF2.X != pp1.X || oriPF2.Y != pp1.Y) &&
                    IsClose != false && !(temp1.CP_Idx == temp2.CP_Idx && temp1.CP_t < temp2.CP_t)) ||
                    temp1.CP_Idx < temp2.CP_Idx)
                    IsBack = true;



                // tempstichL is the distance still needed before the next stitch. no is the
                // current segment start, and no_t is the searched parameter within it, starting at
                // knot1.
                float tempstichL = L;
                int no = temp1.CP_Idx;
                float no_t = temp1.CP_t;
                float no_t_range = 0.1f;
                // The search advances t by no_t_range, which starts at 0.1. When both knots share
                // a segment and are at most 0.1 apart, the step becomes a tenth of the gap; t 0.40
                // to 0.46, for example, gives steps of 0.006. A gap so small that the step is 0 at
                // eight decimals returns just the two knot points.
                if (temp1.CP_Idx == temp2.CP_Idx && temp1.CP_t < temp2.CP_t && Math.Abs(temp1.CP_t - temp2.CP_t) <= no_t_range)
                {
                    no_t_range = Math.Abs(temp1.CP_t - temp2.CP_t) / 10;
                    if (float.Parse(no_t_range.ToString("0.00000000")) == 0)
                    {
                        sp1.Add(temp1.P);
                        sp1.Add(temp2.P);
                        return sp1;
                    }
                }

                PointF oriP = temp1.P;
                sp1.Add(new PointF(oriP.X, oriP.Y));

                double AB_Dis = 0;

                do
                {
                    // These lines load the four control points of the segment starting at no. The
                    // decrement leaves no on the segment's end, which the next segment shares.
                    for (int i = 0; i < 4; i++)
                        sppoints[i] = ppoints[no++];
                    no--; //回到此段終點(下一段起點)

                    bool IsReachToEnd = false;
                    // no is now the segment's end point, the start of the next segment, so no - 3
                    // is the index of the segment just loaded; the end knot is only targeted once
                    // the walk is on the correct pass.
                    if (no - 3 == temp2.CP_Idx && IsBack) IsReachToEnd = true;

                    double ddd = GetBeziersLength(sppoints);
                    float f1 = Convert.ToSingle(ddd.ToString("0.00"));
                    float f2 = Convert.ToSingle(tempstichL.ToString("0.00"));
                    // If the whole segment is shorter than the remaining distance at two decimals,
                    // no stitch fits. The remainder shrinks by the segment length, and the next
                    // segment measures from this segment's end. On knot2's segment, the segment
                    // end is appended and the walk stops.
                    if (f1 < f2)
                    {
                        if (!IsReachToEnd)
                        {
                            tempstichL = Convert.ToSingle((Convert.ToSingle(tempstichL.ToString("0.00")) - Convert.ToSingle(ddd.ToString("0.00"))));
                            tempstichL = float.Parse(tempstichL.ToString());
                            // A remainder of zero or less restarts at the full stitch length.
                            if (tempstichL <= 0) tempstichL = L;
                            oriP = new PointF(sppoints[3].X, sppoints[3].Y);
                        }
                        else
                        {
                            sp1.Add(new PointF(sppoints[3].X, sppoints[3].Y));
                            return sp1;
                        }
                    }
                    else
                    {
                        int kk1 = 0;
                        do
                        {
                            // Each pass moves t forward by the step. The step is clamped at 1, or
                            // at knot2's t on the end segment, where the limit point itself is
                            // used. The final else leaves once t already sits on that limit.
                            if ((!IsReachToEnd && no_t + no_t_range <= 1) || (IsReachToEnd && no_t + no_t_range <= temp2.CP_t))
                            {
                                no_t = no_t + no_t_range;
                                no_t = float.Parse(no_t.ToString());
                                tempp = PointOfFraction(no_t, sppoints);
                            }
                            else if (!IsReachToEnd && no_t + no_t_range > 1)
                            {
                                tempp = sppoints[3];
                                no_t_range = 1 - no_t;
                                no_t = 1;
                            }
                            else if (IsReachToEnd && no_t + no_t_range > temp2.CP_t)
                            {
                                tempp = temp2.P;
                                no_t_range = temp2.CP_t - no_t;
                                no_t = temp2.CP_t;
                            }
                            else
                                break;

                            // AB_Dis is the straight-line distance from the last stitch oriP to
                            // the curve point, not the arc length, so stitches are spaced by chord
                            // length.
                            AB_Dis = GetTwoPointDistance(oriP, tempp);
                            // A distance equal at two decimals places a stitch and restarts with
                            // the full length and a 0.1 step. With L 3 from a stitch at t 0: t 0.2
                            // at 2.4 is short, and t 0.3 at 3.4 overshoots. So t goes back to 0.2
                            // with a 0.05 step, and the search narrows until a distance rounds to
                            // 3.00.
                            if (Convert.ToSingle(AB_Dis.ToString("0.00")) == Convert.ToSingle(tempstichL.ToString("0.00")))
                            {
                                //套在這條線上，不會變動no
                                sp1.Add(new PointF(tempp.X, tempp.Y));
                                oriP = tempp;
                                tempstichL = L;
                                no_t_range = 0.1f;
                                kk1 = 0;
                            }
                            else if (Convert.ToSingle(AB_Dis.ToString("0.00")) > Convert.ToSingle(tempstichL.ToString("0.00")))
                            {   //距離變長，倒退回去
                                // An overshoot steps back and halves the step, a bisection on
                                // distance. A step that vanishes at eight decimals throws, and the
                                // catch returns the stitches found so far.
                                no_t = no_t - no_t_range;
                                no_t_range = no_t_range / 2;
                                if (float.Parse(no_t_range.ToString("0.00000000")) == 0)
                                    throw new Exception("計算Running Stitch針跡有誤!");
                                kk1++;
                            }
                            else
                            {
                                //求得到最終一點
                                if (IsReachToEnd && no_t.ToString("0.0000") == temp2.CP_t.ToString("0.0000"))
                                {
                                    // Reaching knot2's t, compared at four decimals, while still
                                    // short of the stitch length adds the end point and ends the
                                    // search.
                                    sp1.Add(new PointF(tempp.X, tempp.Y));
                                    break;
                                }
                                else if (!IsReachToEnd && no_t == 1)
                                {
                                    // At a segment end with distance to spare, the shortfall
                                    // carries over and is measured from this end point. A
                                    // remaining 3 and a last chord of 1.25 leave 1.75 for the next
                                    // segment. A shortfall of zero or less ends the walk after
                                    // this segment through IsReachToEnd.
                                    oriP = tempp;
                                    tempstichL = Convert.ToSingle(tempstichL.ToString("0.00")) - Convert.ToSingle(AB_Dis.ToString("0.00"));
                                    tempstichL = float.Parse(tempstichL.ToString());
                                    if (tempstichL <= 0)
                                        IsReachToEnd = true;
                                    break;
                                }
                                else
                                    kk1++;
                            }

                            // kk1 counts consecutive passes without a stitch. After more than 50,
                            // the search on this segment stops.
                            if (kk1 > 50)
                            {
                                break;
                            }
                        } while ((!IsReachToEnd && no_t < 1) || (IsReachToEnd && no_t < temp2.CP_t));


                    }

                    // t and the step are reset because every segment is searched from its own t 0.
                    no_t = 0;
                    no_t_range = 0.1f;
                    // Reaching the last control point before the pass that may end at knot2 wraps
                    // the walk to index 0 and starts that pass.
                    if (no == ppoints.Length - 1 && !IsBack)
                    {
                        IsBack = true;
                        no = 0;
                    }
                    // On the end segment the walk stops, appending knot2's point unless it is
                    // already the last stitch.
                    if (IsReachToEnd)
                    {
                        if (sp1[sp1.Count - 1].X != temp2.P.X || sp1[sp1.Count - 1].Y != temp2.P.Y)
                            sp1.Add(new PointF(temp2.P.X, temp2.P.Y));
                        break;
                    }
                    // cps[no] is the control point that ends this segment. At a corner, a last
                    // stitch closer than 1 unit is dropped, the corner itself becomes a stitch,
                    // and the remaining length resets to L.
                    if (cps[no].CornerType > 0)
                    {
                        if (sp1.Count > 0 && GetTwoPointDistance(sp1[sp1.Count - 1], sppoints[3]) < 1)
                            sp1.RemoveAt(sp1.Count - 1);
                        sp1.Add(new PointF(sppoints[3].X, sppoints[3].Y));
                        tempstichL = L;
                    }
                } while (no < ppoints.Length - 1);

                return sp1;
            }
            catch
            {
                return sp1;
            }
        }

        /// <summary>
        /// 封裝套結路線
        /// </summary>
        /// <param name="L">L為第一針到第二針的距離</param>
        /// <param name="ppoints"></param>
        /// <param name="startknot"></param>
        /// <returns></returns>
        public static List<PointF> funRunningPath(float L, PointF[] ppoints, NodeInBC startknot)
        {
            List<PointF> sp1 = new List<PointF>();
            try
            {
                PointF[] sppoints = new PointF[4];
                PointF tempp;

                List<ControlPoint> cps = CornerCheck(ppoints, clsFunction.Corner_thres);

                //檢查是否為一個封閉線段
                bool IsClose = IsClosedLoop(ppoints);

                //當封閉線段穿越兩次時，即回到頭尾點，臨時修正
                //若此針跡封閉，且模式2，則該點將額外執行兩次封閉針跡路段。
                //所以針對第二次
                bool ClosedLoopFix = false;


                // temp2 is the stopping knot and by default equals startknot, so a closed loop is
                // walked all the way round. On an open path, or when startknot is segment 0 at t
                // 0, temp2 becomes the end of the last segment (index ppoints.Length - 4, t 1).
                // For a closed loop starting at 0, that end is already a full circuit, so
                // ClosedLoopFix is set and no wrap is needed.
                NodeInBC temp2 = new NodeInBC(startknot.CPs_Idx, startknot.CP_Idx, startknot.CP_t, startknot.P);
                if (!IsClose || (startknot.CP_Idx == 0 && startknot.CP_t == 0))
                {
                    temp2 = new NodeInBC(startknot.CPs_Idx, ppoints.Length - 4, 1, ppoints[ppoints.Length - 1]);
                    if (IsClose && (startknot.CP_Idx == 0 && startknot.CP_t == 0))
                        ClosedLoopFix = true;
                }



                float tempstichL = L;
                int no = startknot.CP_Idx;
                float no_t = startknot.CP_t;
                float no_t_range = 0.1f;
                // This case needs an open path, where temp2 is the last segment's end, and a
                // startknot on that last segment within 0.1 of t 1. The step then shrinks as in
                // the two-knot overload.
                if (!IsClose && startknot.CP_Idx == temp2.CP_Idx && startknot.CP_t < temp2.CP_t && Math.Abs(temp2.CP_t - startknot.CP_t) <= no_t_range)
                {
                    no_t_range = Math.Abs(temp2.CP_t - startknot.CP_t) / 10;
                    if (float.Parse(no_t_range.ToString("0.00000000")) == 0)
                    {
                        sp1.Add(startknot.P);
                        sp1.Add(temp2.P);
                        return sp1;
                    }
                }

                PointF oriP = startknot.P;
                sp1.Add(new PointF(oriP.X, oriP.Y));

                double AB_Dis = 0;

                do
                {
                    for (int i = 0; i < 4; i++)
                        sppoints[i] = ppoints[no++];
                    no--; //回到此段終點(下一段起點)

                    bool IsReachToEnd = false;
                    // The end segment only counts on an open path, or on a closed loop once
                    // ClosedLoopFix is set. On a closed loop's first pass, the start segment is
                    // also temp2's segment and must not end the walk.
                    if (no - 3 == temp2.CP_Idx && (!IsClose || (IsClose & ClosedLoopFix)))
                        IsReachToEnd = true;

                    double ddd = GetBeziersLength(sppoints);
                    float f1 = Convert.ToSingle(ddd.ToString("0.00"));
                    float f2 = Convert.ToSingle(tempstichL.ToString("0.00"));
                    // The same carry-over as in the two-knot walk applies. On the end segment, the
                    // segment end becomes the final stitch.
                    if (f1 < f2)
                    {
                        if (!IsReachToEnd)
                        {
                            tempstichL = Convert.ToSingle((Convert.ToSingle(tempstichL.ToString("0.00")) - Convert.ToSingle(ddd.ToString("0.00"))));
                            tempstichL = float.Parse(tempstichL.ToString());
                            if (tempstichL <= 0) tempstichL = L;
                            oriP = new PointF(sppoints[3].X, sppoints[3].Y);
                        }
                        else
                        {
                            sp1.Add(new PointF(sppoints[3].X, sppoints[3].Y));
                            return sp1;
                        }
                    }
                    else
                    {
                        int kk1 = 0;
                        do
                        {
                            if ((!IsReachToEnd && no_t + no_t_range <= 1) || (IsReachToEnd && no_t + no_t_range <= temp2.CP_t))
                            {
                                no_t = no_t + no_t_range;
                                no_t = float.Parse(no_t.ToString());
                                tempp = PointOfFraction(no_t, sppoints);
                            }
                            else if (!IsReachToEnd && no_t + no_t_range > 1)
                            {
                                tempp = sppoints[3];
                                no_t_range = 1 - no_t;
                                no_t = 1;
                            }
                            else if (IsReachToEnd && no_t + no_t_range > temp2.CP_t)
                            {
                                tempp = temp2.P;
                                no_t_range = temp2.CP_t - no_t;
                                no_t = temp2.CP_t;
                            }
                            else
                                break;

                            // AB_Dis is converted to float before it is stored, so the comparisons
                            // use float precision.
                            AB_Dis = Convert.ToSingle(GetTwoPointDistance(oriP, tempp));
                            if (Convert.ToSingle(AB_Dis.ToString("0.00")) == Convert.ToSingle(tempstichL.ToString("0.00")))
                            {
                                //套在這條線上，不會變動no
                                sp1.Add(new PointF(tempp.X, tempp.Y));
                                oriP = tempp;
                                tempstichL = L;
                                no_t_range = 0.1f;
                                kk1 = 0;
                            }
                            else if (Convert.ToSingle(AB_Dis.ToString("0.00")) > Convert.ToSingle(tempstichL.ToString("0.00")))
                            {   //距離變長，倒退回去
                                no_t = no_t - no_t_range;
                                no_t_range = no_t_range / 2;
                                if (float.Parse(no_t_range.ToString("0.00000000")) == 0)
                                    throw new Exception("計算Running Stitch針跡有誤!");
                                kk1++;
                            }
                            else
                            {
                                //求得到最終一點
                                if (IsReachToEnd && no_t.ToString("0.0000") == temp2.CP_t.ToString("0.0000"))
                                {
                                    // Reaching the end t returns at once, so no corner check or
                                    // end-point append follows, unlike the two-knot overload.
                                    sp1.Add(new PointF(tempp.X, tempp.Y));
                                    return sp1;
                                }
                                else if (!IsReachToEnd && no_t == 1)
                                {
                                    oriP = tempp;
                                    tempstichL = Convert.ToSingle(tempstichL.ToString("0.00")) - Convert.ToSingle(AB_Dis.ToString("0.00"));
                                    tempstichL = float.Parse(tempstichL.ToString());
                                    // A carry-over of zero or less ends the walk with the stitches
                                    // so far, without adding the end point.
                                    if (tempstichL <= 0)
                                        return sp1;
                                    break;
                                }
                                else
                                    kk1++;
                            }

                            if (kk1 > 50)
                            {
                                break;
                            }
                        } while ((!IsReachToEnd && no_t < 1) || (IsReachToEnd && no_t < temp2.CP_t));


                    }

                    no_t = 0;
                    no_t_range = 0.1f;
                    // A closed loop whose start knot is not segment 0 at t 0 wraps to index 0
                    // once. ClosedLoopFix then lets the start knot's own segment end the walk.
                    if (no == ppoints.Length - 1 && IsClose == true && !ClosedLoopFix && (startknot.CP_Idx != 0 || startknot.CP_t != 0 || startknot.CP_Idx == ppoints.Length - 4 && startknot.CP_t != 1))
                    {
                        ClosedLoopFix = true;
                        no = 0;
                    }
                    // Corner handling is the same as in the two-knot walk: a nearby last stitch is
                    // dropped, the corner becomes a stitch, and the length resets to L.
                    if (cps[no].CornerType > 0)
                    {
                        if (sp1.Count > 0 && GetTwoPointDistance(sp1[sp1.Count - 1], sppoints[3]) < 1)
                            sp1.RemoveAt(sp1.Count - 1);
                        sp1.Add(new PointF(sppoints[3].X, sppoints[3].Y));
                        tempstichL = L;
                    }
                } while (no < ppoints.Length - 1);

                return sp1;
            }
            catch
            {
                return sp1;
            }
        }

        /// <summary>
        /// 計算線段上，Running Stitch的每針位置[針距 = L]
        /// </summary>
        /// <param name="L">針距*刺繡倍率</param>
        /// <returns></returns>
        internal static List<PointF> funRunningPathForLine(float L, PointF[] lines, bool CheckCorner, bool AddCornerPoint)
        {
            try
            {
                List<ControlPoint> ControlPoints;
                // With CheckCorner, CornerCheckForLine marks corner vertices using Corner_thres.
                // Otherwise the points are converted without corner detection.
                if (CheckCorner)
                    ControlPoints = CornerCheckForLine(lines, clsFunction.Corner_thres);
                else
                    ControlPoints = ConvertToControlPoint(ConvertToPointFList(lines));

                return funRunningPathForLine(L, ControlPoints.ToArray(), AddCornerPoint);
            }
            catch
            {
                // On failure this returns null, whereas the ControlPoint overload falls back to
                // the two end vertices.
                return null;
            }

        }

        internal static List<PointF> funRunningPathForLine(float L, ControlPoint[] lines, bool AddCornerPoint)
        {
            // The first stitch uses L as well.
            return funRunningPathForLine(L, L, lines, AddCornerPoint);
        }

        internal static List<PointF> funRunningPathForLine(float First_L, float L, ControlPoint[] lines, bool AddCornerPoint)
        {
            // temp1 collects stitch points, starting with the first vertex. The catch and the
            // degenerate case below both fall back to just the first and last vertices.
            List<PointF> temp1 = new List<PointF>();
            try
            {
                PointF[] l = new PointF[2];
                double TD;
                int no;
                PointF TP;
                if (First_L == 0.0)
                    First_L = L;
                float L1 = First_L;

                temp1.Add(new PointF(lines[0].x, lines[0].y));

                no = 0;
                // l holds the current edge: l[0] is its start and l[1] its end, and no advances
                // l[1] along the vertices.
                l[0] = new PointF(lines[no].x, lines[no].y);

                do
                {
                    no++;
                    l[1] = new PointF(lines[no].x, lines[no].y);
                    double length = GetTwoPointDistance(l[0], l[1]);

                    // Lengths compare at four decimals here, finer than the two decimals the
                    // Bezier walkers use.
                    float length1 = Convert.ToSingle(length.ToString("0.0000"));
                    float L2 = Convert.ToSingle(L1.ToString("0.0000"));
                    if (length1 == L2)
                    {
                        temp1.Add(new PointF(l[1].X, l[1].Y));
                        L1 = L;
                    }
                    else if (length1 < L2)
                    {
                        // A short edge carries the remainder on; with L1 3, an edge 1.2 long
                        // leaves 1.8 for the next edge.
                        L1 = float.Parse(Convert.ToDouble(L1 - length).ToString());
                        if (L1 <= 0) L1 = L;
                    }
                    else
                    {
                        // TX, TY is the edge's direction vector. Stitches are laid from s using L1
                        // and this direction until CheckPointIsOnLine rejects a candidate TP.
                        float TX = l[1].X - l[0].X;
                        float TY = l[1].Y - l[0].Y;
                        PointF s = l[0];

                        while (true)
                        {
                            TP = GetOffsetPoint(L1, s, TX, TY);
                            if (CheckPointIsOnLine(l[0], l[1], TP, 0) == false)
                            {
                                // Off the edge, the remainder is L1 minus the distance from the
                                // last stitch to the edge end. With L 3 and a 7-long edge entered
                                // with L1 3, stitches fall at 3 and 6, the next candidate misses,
                                // and L1 becomes 3 - 1 = 2.
                                TD = GetTwoPointDistance(temp1[temp1.Count - 1], l[1]);
                                L1 = float.Parse(Convert.ToDouble(L1 - TD).ToString("0.0000"));
                                // A NaN or non-positive remainder resets to L.
                                if (L1 <= 0 || Single.IsNaN(L1)) L1 = L;
                                break;
                            }
                            temp1.Add(TP);
                            L1 = L;
                            s = TP;

                        }
                    }

                    //找Corner
                    if (lines[no].CornerType > 0 && AddCornerPoint)
                    {
                        // At a corner vertex with AddCornerPoint set, a stitch already on the
                        // corner (at "0.00") is replaced by the corner itself, and counting
                        // restarts from First_L.
                        if (temp1.Count > 0 && IsTheSamePoint(l[1], temp1[temp1.Count - 1], "0.00"))
                        {
                            temp1.RemoveAt(temp1.Count - 1);
                        }
                        temp1.Add(new PointF(l[1].X, l[1].Y));
                        L1 = First_L;
                    }
                    // The edge's end becomes the next edge's start.
                    l[0] = new PointF(l[1].X, l[1].Y);

                } while (no < lines.Length - 1);

                //最後一針
                PointF lastPointF = new PointF(lines[lines.Length - 1].x, lines[lines.Length - 1].y);

                if (temp1.Count > 0)
                {
                    // The final vertex is always the last stitch, and a stitch already on it is
                    // removed first so the point is not doubled.
                    if (IsTheSamePoint(lastPointF, temp1[temp1.Count - 1], "")) temp1.RemoveAt(temp1.Count - 1);
                }

                temp1.Add(new PointF(lastPointF.X, lastPointF.Y));

                // A single point remains when the path ends where it began and no stitch was
                // placed, because the end-point check removes the first vertex. The result is then
                // the first and last vertices.
                if (!(temp1.Count > 1))
                {
                    temp1.Clear();
                    temp1.Add(new PointF(lines[0].x, lines[0].y));
                    temp1.Add(new PointF(lines[lines.Length - 1].x, lines[lines.Length - 1].y));
                }

                return temp1;
            }
            catch
            {
                temp1.Clear();
                temp1.Add(new PointF(lines[0].x, lines[0].y));
                temp1.Add(new PointF(lines[lines.Length - 1].x, lines[lines.Length - 1].y));
                return temp1;
            }
        }

        /// <summary>
        /// 計算Running Stitch針的座標點
        /// </summary>
        /// <param name="arr_sp"></param>
        /// <param name="SL_max">針距最大長度(最常再這邊修改)</param>
        /// <param name="SL_min">針距最小長度</param>
        /// <param name="L"></param>
        /// <returns></returns>
        public static List<PointF> funRunningPathForLine1(List<PointF> arr_sp, double SL_max, double SL_min, double L)
        {

            return new List<PointF>();

        }


        /// <summary>
        /// bezier曲線轉offset曲線
        /// </summary>
        /// <param name="CP">bezier的所有控制點</param>
        /// <param name="L">兩條offset curve間的距離</param>
        /// <param name="CP1">offset curve</param>
        /// <param name="CP2">offset curve</param>
        internal static void funStitchPath_GenOffsetCurves(List<ControlPoint> CP, float L, ref List<List<ControlPoint>> CP1, ref List<List<ControlPoint>> CP2)
        {
            // Exceptions are swallowed, leaving in CP1 and CP2 whatever segments were added before
            // the failure.
            try
            {
                int i, j;
                double[] t = new double[] { 0, 1 };
                double[] cos_v = new double[2];
                double[] sin_v = new double[2];
                ControlPoint[] c = new ControlPoint[4];


                // CP is walked one cubic segment at a time, i through i+3. Each segment adds one
                // four-point offset segment to CP1 and one to CP2.
                for (i = 0; i < CP.Count - 1; i += 3)
                {
                    Boolean IS = false;
                    //判斷是否為左轉角
                    float AA = (CP[i + 1].x - CP[i].x) * (CP[i + 2].y - CP[i + 1].y) - (CP[i + 1].y - CP[i].y) * (CP[i + 2].x - CP[i + 1].x);
                    // AA is the z component of the cross product of the first two control-polygon
                    // legs, and its sign gives the turn direction. When AA rounds to 0 at three
                    // decimals, the second and third legs decide instead. A negative value sets
                    // IS.
                    if (Convert.ToSingle(AA.ToString("0.000")) == 0)
                    {
                        AA = (CP[i + 2].x - CP[i + 1].x) * (CP[i + 3].y - CP[i + 2].y) - (CP[i + 2].y - CP[i + 1].y) * (CP[i + 3].x - CP[i + 2].x);
                        if (AA < 0) IS = true;
                    }
                    else if (AA < 0) IS = true;

                    // When IS is set, the segment is processed with its control points reversed;
                    // the results are reversed back and their sides swapped below.
                    if (IS)
                    {

                        c[3] = CP[i];
                        c[2] = CP[i + 1];
                        c[1] = CP[i + 2];
                        c[0] = CP[i + 3];
                    }
                    else
                    {
                        c[0] = CP[i];
                        c[1] = CP[i + 1];
                        c[2] = CP[i + 2];
                        c[3] = CP[i + 3];
                    }
                    //計算Bezier上 T(0)跟T(1) cos sin值
                    for (j = 0; j < 2; j++)
                    {
                        // This is the cubic's derivative, 3[(P1-P0)(1-t)^2 + 2(P2-P1)t(1-t) +
                        // (P3-P2)t^2], evaluated at t 0 and t 1.
                        double X_dxdt = 3 * ((c[1].x - c[0].x) * (1 - t[j]) * (1 - t[j]) + (c[2].x - c[1].x) * 2 * t[j] * (1 - t[j]) + (c[3].x - c[2].x) * t[j] * t[j]);
                        double Y_dydt = 3 * ((c[1].y - c[0].y) * (1 - t[j]) * (1 - t[j]) + (c[2].y - c[1].y) * 2 * t[j] * (1 - t[j]) + (c[3].y - c[2].y) * t[j] * t[j]);

                        // (cos_v, sin_v) is the tangent turned 90 degrees and normalised, a unit
                        // normal. A tangent of (1, 0) gives (0, 1).
                        cos_v[j] = -Y_dydt / Math.Sqrt(X_dxdt * X_dxdt + Y_dydt * Y_dydt);
                        sin_v[j] = X_dxdt / Math.Sqrt(X_dxdt * X_dxdt + Y_dydt * Y_dydt);
                    }

                    //為防止cos超出範圍，讓cos在 -1 ~ 1
                    if (cos_v[0] < -1) cos_v[0] = -1;
                    else if (cos_v[0] > 1) cos_v[0] = 1;

                    ///計算兩個向量之間的夾角 acos,分別算出Bezier上 T0 dydt1 連接T1 dydt2的夾角 來 算出 Control Point dydt
                    double t1 = Math.Acos(cos_v[0]), theta_c, dot_product = cos_v[0] * cos_v[1] + sin_v[0] * sin_v[1];
                    // theta_c is the angle between the two end normals, taken from their dot
                    // product clamped to [-1, 1] so Acos stays defined.
                    if (dot_product >= 1) theta_c = 0;
                    else if (dot_product <= -1) theta_c = Math.PI;
                    else theta_c = Math.Acos(dot_product);

                    // t1 is the start normal's angle in [0, 2π). It is Acos when sin is
                    // non-negative, 2π + Asin in the fourth quadrant and 2π - Acos in the third.
                    if (sin_v[0] >= 0) t1 = Math.Acos(cos_v[0]);
                    else if (cos_v[0] >= 0) t1 = 2 * Math.PI + Math.Asin(sin_v[0]);
                    else t1 = 2 * Math.PI - Math.Acos(cos_v[0]);

                    // theta_d and theta_f hold the offset direction for each control point. The
                    // end points use the end normals. Point 1 is the start normal plus theta_c / 3
                    // times that normal turned 90 degrees. Point 2 is the unit vector at angle t1
                    // + theta_c plus theta_c / 3 times that vector turned 90 degrees the other
                    // way.
                    double[] theta_d = new double[4];
                    double[] theta_f = new double[4];
                    //計算Bezier上T0和Control Point的cos 與 sin
                    for (j = 0; j < 4; j++)
                    {
                        if (j == 0)
                        {
                            theta_d[j] = cos_v[0];
                            theta_f[j] = sin_v[0];
                        }
                        else if (j == 1)
                        {
                            theta_d[j] = Math.Cos(t1) - theta_c * Math.Sin(t1) / 3;
                            theta_f[j] = Math.Sin(t1) + theta_c * Math.Cos(t1) / 3;
                        }
                        else if (j == 2)
                        {
                            theta_d[j] = Math.Cos(t1 + theta_c) + theta_c * Math.Sin(theta_c + t1) / 3;
                            theta_f[j] = Math.Sin(t1 + theta_c) - theta_c * Math.Cos(theta_c + t1) / 3;
                        }
                        else if (j == 3)
                        {
                            theta_d[j] = cos_v[1];
                            theta_f[j] = sin_v[1];
                        }
                    }

                    //宣告單獨的CP1,CP2
                    List<ControlPoint> L1 = new List<ControlPoint>();
                    List<ControlPoint> L2 = new List<ControlPoint>();

                    ControlPoint AP;
                    //依照Bezier控制點算出offset曲線控制點
                    for (j = 0; j < 4; j++)
                    {
                        // Each control point moves by +L along its direction into L1 and by -L
                        // into L2, keeping its CornerType. The inner directions are at least 1
                        // long, so inner points move at least L.
                        float tempX = c[j].x + L * Convert.ToSingle(theta_d[j]);
                        float tempY = c[j].y + L * Convert.ToSingle(theta_f[j]);
                        AP = new ControlPoint(tempX, tempY);
                        AP.CornerType = c[j].CornerType;
                        L1.Add(AP);

                        tempX = c[j].x - L * Convert.ToSingle(theta_d[j]);
                        tempY = c[j].y - L * Convert.ToSingle(theta_f[j]);
                        AP = new ControlPoint(tempX, tempY);
                        AP.CornerType = c[j].CornerType;
                        L2.Add(AP);
                    }

                    // For a reversed segment, both lists are reversed back to CP's point order and
                    // swapped. The +L side of the reversed curve lands in CP2 and the -L side in
                    // CP1.
                    if (IS)
                    {
                        List<ControlPoint> lL = new List<ControlPoint>();

                        for (j = 3; j >= 0; j--)
                            lL.Add(L1[j]);
                        CP2.Add(lL);

                        lL = new List<ControlPoint>();
                        for (j = 3; j >= 0; j--)
                            lL.Add(L2[j]);

                        CP1.Add(lL);
                    }
                    else
                    {
                        //offset curve
                        CP1.Add(L1);
                        CP2.Add(L2);
                    }
                }
            }
            catch { }

        }


    }
}
