/*
 * Works on chains of cubic Bezier segments stored as flat point lists, where segment k uses points
 * 3k to 3k+3 and shares its end knot with the next segment, so a valid chain has 3n+1 points.
 * Segments are classified as S-shaped (an inflection inside) or big-arc, split at chosen
 * parameters, and rebuilt into ControlPoint lists that carry a CornerType per point. Lengths come
 * from flattening a GraphicsPath into a polyline. Points are located on a chain by pen hit-tests,
 * by Newton iteration on the cubic, or by walking the flattened polyline to a given arc length.
 * Almost every method catches all exceptions and returns an empty list, false, 0 or a default
 * NodeInBC instead of throwing.
 */
using CommonLib;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;

namespace PicStitch
{
    public partial class clsFunction
    {
        #region 貝斯相關
        /// <summary>
        /// Returns 0 to 2 curve parameters, one for each interior control point whose angle from
        /// GetAngle180 is at or below angle_thres. Each parameter is the dist_t that
        /// OutlineInterpolation reports for the outline point nearest that control point.
        /// CheckBezierCurveToSplit uses the result as split positions. If anything throws, the
        /// values gathered so far are returned.
        /// </summary>
        internal static List<double> GetBigCBezierCest(PointF[] CP, double angle_thres)
        //check Bezier Curve 曲線是否有大弧度, 有的話回傳其起始曲線 cycle 起始 曲線結尾 cycle 的 t
        //2015/9/8 加入判斷切點
        {
            List<double> t = new List<double>();
            try
            {
                PointF p = PointF.Empty;
                int idx = -1;
                float dist_t = float.NaN;
                double dist = double.NaN;

                OutlineInterpolation o_temp = new OutlineInterpolation(ZH_StitchGlobal.VectorPathType.TroughStitchSensor, CP);

                double angle;
                // Pass 0 tests the angle at CP[1] formed with CP[0] and CP[2], and pass 1 tests
                // the angle at CP[2] formed with CP[1] and CP[3], so CP must hold at least four
                // points.
                for (int i = 0; i < 2; i++)
                {
                    int st = i;
                    int end = i + 1;

                    angle = GetAngle180(CP[st], CP[end], CP[end + 1]);
                    if (angle <= angle_thres)
                    {
                        // Only the ref output dist_t is kept; the returned point, idx and dist are
                        // discarded. Values are added in control-point order, so a parameter from
                        // CP[1] comes before one from CP[2].
                        p = o_temp.GetOulinesPointbyNearest(CP[end], ref idx, ref dist_t, ref dist);
                        t.Add(dist_t);
                    }
                }

                o_temp.Dispose();
                return t;
            }
            catch
            { return t; }
        }

        /// <summary>
        /// Rebuilds the chain in cpoints by walking ppoints one segment at a time. Each segment
        /// that is curved, longer than 20 units and accepted by CheckBezierCurveToSplit is replaced
        /// by its split points; other segments are copied unchanged. ppoints and cpoints must be
        /// parallel with 3n+1 entries, because each segment's start and end corner types are read
        /// from cpoints at the same indices. New interior points get CornerType 0, and when
        /// CornerCheck is set, knots are re-examined for corners afterwards.
        /// </summary>
        internal static void AdjustBezierCurves(ref List<ControlPoint> cpoints, PointF[] ppoints, bool CornerCheck)
        //調整曲線(把參數加入判斷是不是要切割)
        {
            try
            {
                List<ControlPoint> plist = new List<ControlPoint>();

                PointF[] CP = new PointF[4];
                ControlPoint P;
                int i;
                int k;
                List<int> CornerIdxs = new List<int>();
                k = 0;
                // k ends each pass on the segment's last knot, so the next pass starts there: with
                // 7 points the passes read indices 0..3 then 3..6, and the loop stops once k
                // reaches the final index.
                do
                {
                    CP[0] = ppoints[k];
                    CP[1] = ppoints[++k];
                    CP[2] = ppoints[++k];
                    CP[3] = ppoints[++k];
                    int TypeOf_oriCP0 = cpoints[k - 3].CornerType;
                    int TypeOf_oriCP3 = cpoints[k].CornerType;

                    List<PointF> cts = new List<PointF>();

                    // The tests short-circuit left to right, so the split attempt, which appends
                    // to cts, only runs for segments that are not nearly straight (tolerance 0.5)
                    // and are longer than 20.
                    if (!CheckBezierIsLine(CP, 0.5) && (GetBeziersLength(CP) > 20f) && CheckBezierCurveToSplit(CP, ref cts))
                    {
                        for (i = 0; i < cts.Count; i++)
                        {
                            P = new ControlPoint(cts[i].X, cts[i].Y);
                            if (i == 0)
                            {
                                // Only the very first segment keeps its start point. For every
                                // later segment the start equals the knot already appended as the
                                // previous segment's end, so adding it again would duplicate a
                                // point and shift every following index.
                                if (plist.Count == 0) //起點ㄉ第一個點不處理
                                    P.CornerType = TypeOf_oriCP0;
                                else
                                    continue;
                            }
                            else if (i == cts.Count - 1)
                                P.CornerType = TypeOf_oriCP3;
                            else
                            {
                                P.CornerType = 0;

                                // Only new interior knots (every third point of the split output)
                                // are candidates. cts.Count > 4 means at least two segments, so
                                // cts[i - 3] and cts[i + 3] exist; for seven split points, i = 3
                                // tests cts[0], cts[3] and cts[6].
                                if (i % 3 == 0 & CornerCheck && cts.Count > 4)
                                {
                                    // plist.Count is the index P receives when it is added below,
                                    // so the recorded position refers to this knot in the rebuilt
                                    // chain.
                                    if (FunCheckControlPointIsACorner(cts[i - 3], cts[i], cts[i + 3], Corner_thres))
                                        CornerIdxs.Add(plist.Count);
                                }
                            }

                            plist.Add(P);
                        }
                    }
                    else
                    {
                        // Unsplit segments copy their four points with their original corner
                        // types, again skipping the shared start point after the first segment.
                        for (i = 0; i < CP.Length; i++)// 0 ~ 3
                        {
                            if (i == 0 && plist.Count != 0)
                                continue;
                            int type = cpoints[(k - 3) + i].CornerType;
                            P = new ControlPoint(CP[i].X, CP[i].Y);
                            P.CornerType = type;
                            plist.Add(P);
                        }

                    }

                }
                while (k < ppoints.Length - 1);

                //取代
                cpoints = new List<ControlPoint>(plist);

                // cpoints has just been replaced by the rebuilt chain, so from here on indices
                // refer to the new points. An exception earlier in the loop leaves cpoints as it
                // was.
                if (CornerCheck)
                {
                    var ps = ConvertToPointFList(cpoints);
                    var cp = clsFunction.CornerCheck(ps.ToArray(), Corner_thres);

                    // Stepping by 3 visits knots only. A positive type from CornerCheck overwrites
                    // the knot's type, while zero leaves the inherited one; cp is read at the same
                    // positions as cpoints.
                    for (i = 0; i < cp.Count; i += 3)
                    {
                        if (cp[i].CornerType > 0)
                            cpoints[i].CornerType = cp[i].CornerType;
                    }

                    // This runs last, so knots found at split time are marked 3 even if the pass
                    // above gave them another type.
                    for (i = 0; i < CornerIdxs.Count; i++)
                        cpoints[CornerIdxs[i]].CornerType = 3;
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Returns true and appends the split control points to multiCP when CheckBezierCurveType
        /// reports an S or big-arc segment with its t strictly between 0 and 1. The split positions
        /// come from GetBigCBezierCest, not from that t: two parameters give a three-piece split,
        /// otherwise the first one gives a two-piece split. multiCP is appended to, not cleared. If
        /// no interior control point passes the angle test, indexing the empty list throws and the
        /// method returns false with multiCP unchanged.
        /// </summary>
        internal static bool CheckBezierCurveToSplit(PointF[] CP, ref List<PointF> multiCP)
        {
            try
            {
                double t = double.NaN;

                int i = CheckBezierCurveType(CP, ref t);
                if (i > 0 && t > 0 && t < 1)
                {
                    List<double> TheIntersections = GetBigCBezierCest(CP, Corner_thres);

                    PointF[] CPs;

                    if (TheIntersections.Count == 2)
                        CPs = GenSplitBezierCurves(CP, (float)TheIntersections[0], (float)TheIntersections[1]);
                    else
                        CPs = GenSplitBezierCurves(CP, (float)TheIntersections[0]).ToArray();
                    for (i = 0; i < CPs.Length; i++)
                        multiCP.Add(CPs[i]);

                    return true;
                }
                else
                    return false;
            }
            catch
            { return false; }
        }

        /// <summary>
        /// Returns 1 when IsASTypeBezier finds an inflection, with t set to its parameter.
        /// Otherwise it returns 2 with t = 0.5 when IsABigCTypeBezier holds, or -1 with t left NaN.
        /// The S test runs first, so a segment that is both reports 1.
        /// </summary>
        internal static int CheckBezierCurveType(PointF[] CP, ref double t)
        {
            t = double.NaN;
            try
            {
                if (IsASTypeBezier(CP, ref t) && (t != double.NaN && t > 0 & t < 1)) return 1;
                else if (IsABigCTypeBezier(CP))
                {
                    t = 0.5;
                    return 2;
                }
                else return -1;

            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// Writes the curve in power form, x(t) = ax t³ + bx t² + cx t + dx (same for y), and looks
        /// for parameters where the cross product x′y″ − y′x″ changes sign, which are the
        /// inflection points that make an S shape. With x′ = tmpx t² + fx t + ddx and x″ = tx t +
        /// fx, A, B, C and D are that product's coefficients from t³ down. A always cancels to
        /// zero, so only B t² + C t + D = 0 is solved.
        /// </summary>
        internal static bool IsASTypeBezier(PointF[] CP, ref double t)//檢查Bezier是不是S行, 有的話把S的挑出
        {
            t = double.NaN;
            try
            {
                double ax = -CP[0].X + 3.0f * CP[1].X - 3.0f * CP[2].X + CP[3].X;
                double bx = 3.0f * CP[0].X - 6.0f * CP[1].X + 3.0f * CP[2].X;
                double cx = -3.0f * CP[0].X + 3.0f * CP[1].X;
                double dx = CP[0].X;

                double ay = -CP[0].Y + 3.0f * CP[1].Y - 3.0f * CP[2].Y + CP[3].Y;
                double by = 3.0f * CP[0].Y - 6.0f * CP[1].Y + 3.0f * CP[2].Y;
                double cy = -3.0f * CP[0].Y + 3.0f * CP[1].Y;
                double dy = CP[0].Y;

                double tmpx, fx, ddx, tx, tmpy, fy, ddy, ty, A, B, C, D;
                tmpx = fx = ddx = tx = tmpy = fy = ddy = ty = A = B = C = D = 0;

                tmpx = 3.0 * ax;
                fx = 2.0 * bx;
                ddx = cx;

                tmpy = 3.0 * ay;
                fy = 2.0 * by;
                ddy = cy;

                tx = 6.0 * ax;
                ty = 6.0 * ay;

                A = tmpx * ty - tmpy * tx;
                B = fx * ty + tmpx * fy - (fy * tx + tmpy * fx);
                C = ddx * ty + fx * fy - (ddy * tx + fy * fx);
                D = ddx * fy - ddy * fx;


                // Flipping all signs keeps the roots and makes B non-negative.
                if (B < 0.0) { B *= -1; C *= -1; D *= -1; }

                double Discriminant;
                Discriminant = C * C - 4.0 * B * D;

                var t_list = new List<double>();
                if (Discriminant >= 0.0)
                {
                    double t1 = (-C + Math.Sqrt(Discriminant)) / (2.0 * B);
                    // Roots are rounded to two decimals through a string and rejected if they
                    // round to 0 or 1, so inflections at the very ends do not count. For example,
                    // 0.996 becomes 1.00 and is dropped, while 0.994 becomes 0.99 and is kept if
                    // it lies in (0, 1).
                    if (Convert.ToSingle(t1.ToString("0.00")) != 0f && Convert.ToSingle(t1.ToString("0.00")) != 1f)
                        if (t1 > 0 && t1 < 1) t_list.Add(t1);

                    double t2 = (-C - Math.Sqrt(Discriminant)) / (2.0 * B);
                    if (Convert.ToSingle(t2.ToString("0.00")) != 0f && Convert.ToSingle(t2.ToString("0.00")) != 1f)
                        if (t2 > 0 && t2 < 1) t_list.Add(t2);
                }
                // When both roots qualify, the larger is kept. The method returns true exactly
                // when a root survived, leaving it in t.
                if (t_list.Count > 0)
                {
                    if (t_list.Count == 1)
                        t = t_list[0];
                    else
                    {
                        if (t_list[0] > t_list[1]) t = t_list[0];
                        else t = t_list[1];
                    }
                }
                if (double.IsNaN(t)) return false;
                else return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Treats the segment as a big arc when the angles GetAngle180 reports at CP[1] and CP[2]
        /// add up to more than 180. For example, 100 and 90 give 190 and return true, while 80 and
        /// 90 give 170 and return false.
        /// </summary>
        internal static bool IsABigCTypeBezier(PointF[] CP)//檢查Bezier是不是大弧度曲線, 有的話把大的挑出(Control point所成 4邊型 內角和大於180度)
        {
            try
            {
                double[] angle = new double[2];

                angle[0] = GetAngle180(CP[0], CP[1], CP[2]);
                angle[1] = GetAngle180(CP[1], CP[2], CP[3]);

                if (angle[0] + angle[1] > 180)
                    return true;
                else
                    return false;
            }
            catch
            { return false; }
        }

        /// <summary>
        /// Knots of a flat chain sit at multiples of 3, so index 6 is a knot while 7 and 8 are the
        /// two inner control points of the segment starting at 6.
        /// </summary>
        internal static bool IsABezierKnot(int CPIdx)//檢查是不是端點
        {
            int step = 0;
            Math.DivRem(CPIdx, 3, out step);
            if (step == 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Same test, also returning the remainder in step: 0 for a knot, 1 or 2 for the first or
        /// second inner control point of its segment.
        /// </summary>
        internal static bool IsABezierKnot(int CPIdx, ref int step)//檢查是不是端點
        {
            Math.DivRem(CPIdx, 3, out step);
            if (step == 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// AddBeziers needs 3n+1 points and throws otherwise, which this method turns into a length
        /// of 0. Flatten replaces the curves with short line segments, and their summed lengths
        /// give the result. A polyline inscribed in a curve is never longer than the curve, so the
        /// value can be slightly under the exact arc length.
        /// </summary>
        internal static double GetBeziersLength(List<PointF> cps)
        {
            try
            {
                GraphicsPath gp = new GraphicsPath();
                gp.AddBeziers(cps.ToArray());

                gp.Flatten();//打平為直線(分割較小)
                PointF[] temp = gp.PathPoints;

                double distance = 0;
                for (int i = 1; i < temp.Length; i++)
                    distance += GetTwoPointDistance(temp[i - 1], temp[i]);

                return distance;
            }
            catch
            { return 0; }
        }

        /// <summary>
        /// Array form of the same measurement. AdjustBezierCurves compares its result with 20 to
        /// decide whether a segment is worth splitting.
        /// </summary>
        internal static double GetBeziersLength(PointF[] cps)
        {
            try
            {
                GraphicsPath gp = new GraphicsPath();
                gp.AddBeziers(cps);

                gp.Flatten();//打平為直線(分割較小)
                PointF[] temp = gp.PathPoints;

                double distance = 0;
                for (int i = 1; i < temp.Length; i++)
                    distance += GetTwoPointDistance(temp[i - 1], temp[i]);

                return distance;
            }
            catch
            { return 0; }
        }

        /// <summary>
        /// Uses CP[1] as the corner vertex and returns two points at distance L from it, on the
        /// line bisecting the directions CP[2]→CP[1] and CP[0]→CP[1]. Each direction is turned into
        /// an angle in [0, 360) measured from the +x axis, and the two angles are averaged after
        /// making the second one larger.
        /// </summary>
        internal static List<PointF> GetOffsetPointbyHalfAngle(List<PointF> CP, double L)
        {
            //依據2個線的角度切分角落
            //return 2 points
            List<PointF> Points = new List<PointF>();
            try
            {
                double x1 = 1, y1 = 0;
                // x2/y2 points from CP[2] to CP[1], and x3/y3 from CP[0] to CP[1]. (x1, y1) is the
                // unit +x axis, so each inner product is the cosine of that vector's direction.
                double x2 = Convert.ToDouble(CP[1].X - CP[2].X), y2 = Convert.ToDouble(CP[1].Y - CP[2].Y);
                double x3 = Convert.ToDouble(CP[1].X - CP[0].X), y3 = Convert.ToDouble(CP[1].Y - CP[0].Y);

                double d1 = Math.Sqrt(x1 * x1 + y1 * y1);
                double d2 = Math.Sqrt(x2 * x2 + y2 * y2);
                double d3 = Math.Sqrt(x3 * x3 + y3 * y3);

                double inner_pro1 = (x1 * x2 + y1 * y2) / (d1 * d2);
                double inner_pro2 = (x1 * x3 + y1 * y3) / (d1 * d3);

                // Rounding can push a cosine just outside [-1, 1], where Math.Acos returns NaN;
                // clamping avoids that. If CP[1] equals a neighbour the cosine is NaN, which these
                // comparisons leave as is; the average angle is then NaN, no branch below matches
                // and the list comes back empty.
                if (inner_pro1 < -1)
                {
                    inner_pro1 = -1;
                }
                else if (inner_pro1 > 1)
                {
                    inner_pro1 = 1;
                }

                if (inner_pro2 < -1)
                {
                    inner_pro2 = -1;
                }
                else if (inner_pro2 > 1)
                {
                    inner_pro2 = 1;
                }


                double angle_a = double.NaN;
                // Acos only gives 0–180, so vectors with negative y get 360 minus it. The first
                // two branches and the last two use the same formula, giving a full-circle angle.
                if (x2 >= 0 && y2 >= 0)
                    angle_a = Math.Acos(inner_pro1) * 180.0 / Math.PI;
                else if (x2 <= 0 && y2 >= 0)
                    angle_a = Math.Acos(inner_pro1) * 180.0 / Math.PI;
                else if (x2 <= 0 && y2 <= 0)
                    angle_a = 360.0 - Math.Acos(inner_pro1) * 180.0 / Math.PI;
                else
                    angle_a = 360.0 - Math.Acos(inner_pro1) * 180.0 / Math.PI;

                double angle_b = double.NaN;
                if (x3 >= 0 && y3 >= 0)
                    angle_b = Math.Acos(inner_pro2) * 180.0 / Math.PI;
                else if (x3 <= 0 && y3 >= 0)
                    angle_b = Math.Acos(inner_pro2) * 180.0 / Math.PI;
                else if (x3 <= 0 && y3 <= 0)
                    angle_b = 360.0 - Math.Acos(inner_pro2) * 180.0 / Math.PI;
                else
                    angle_b = 360.0 - Math.Acos(inner_pro2) * 180.0 / Math.PI;

                // Forcing angle_b above angle_a makes the average the bisector of the turn from a
                // to b. ave_angle can then go past 360, which the last branch still handles
                // because it only uses the cos and sin of the reduced angle.
                if (angle_a >= angle_b)
                    angle_b += 360f;


                double ave_angle = (angle_a + angle_b) / 2;

                Points.Clear();

                float dx, dy;
                // All four branches reduce the angle to a quadrant and choose signs so that the
                // first point is always CP[1] + L·(cos ave, sin ave) and the second is its mirror
                // CP[1] − L·(cos ave, sin ave). Example: CP = (0,0), (10,0), (10,10) gives angle_a
                // = 270 and angle_b = 0 raised to 360, so ave = 315. With L = 10 the points are
                // (17.07, −7.07) and (2.93, 7.07).
                if (ave_angle >= 0f && ave_angle < 90f)
                {
                    dx = CP[1].X + Convert.ToSingle(Math.Cos(ave_angle * (Math.PI / 180)) * L);
                    dy = CP[1].Y + Convert.ToSingle(Math.Sin(ave_angle * (Math.PI / 180)) * L);
                    Points.Add(new PointF(dx, dy));

                    dx = CP[1].X - Convert.ToSingle(Math.Cos(ave_angle * (Math.PI / 180)) * L);
                    dy = CP[1].Y - Convert.ToSingle(Math.Sin(ave_angle * (Math.PI / 180)) * L);
                    Points.Add(new PointF(dx, dy));
                }
                else if (ave_angle >= 90f && ave_angle < 180f)
                {
                    ave_angle = 180f - ave_angle;
                    dx = CP[1].X - Convert.ToSingle(Math.Cos(ave_angle * (Math.PI / 180)) * L);
                    dy = CP[1].Y + Convert.ToSingle(Math.Sin(ave_angle * (Math.PI / 180)) * L);
                    Points.Add(new PointF(dx, dy));

                    dx = CP[1].X + Convert.ToSingle(Math.Cos(ave_angle * (Math.PI / 180)) * L);
                    dy = CP[1].Y - Convert.ToSingle(Math.Sin(ave_angle * (Math.PI / 180)) * L);
                    Points.Add(new PointF(dx, dy));
                }
                else if (ave_angle >= 180f && ave_angle < 270f)
                {
                    ave_angle -= 180;
                    dx = CP[1].X - Convert.ToSingle(Math.Cos(ave_angle * (Math.PI / 180)) * L);
                    dy = CP[1].Y - Convert.ToSingle(Math.Sin(ave_angle * (Math.PI / 180)) * L);
                    Points.Add(new PointF(dx, dy));

                    dx = CP[1].X + Convert.ToSingle(Math.Cos(ave_angle * (Math.PI / 180)) * L);
                    dy = CP[1].Y + Convert.ToSingle(Math.Sin(ave_angle * (Math.PI / 180)) * L);
                    Points.Add(new PointF(dx, dy));
                }
                else if (ave_angle >= 270f)
                {
                    ave_angle = 360f - ave_angle;
                    dx = CP[1].X + Convert.ToSingle(Math.Cos(ave_angle * (Math.PI / 180)) * L);
                    dy = CP[1].Y - Convert.ToSingle(Math.Sin(ave_angle * (Math.PI / 180)) * L);
                    Points.Add(new PointF(dx, dy));

                    dx = CP[1].X - Convert.ToSingle(Math.Cos(ave_angle * (Math.PI / 180)) * L);
                    dy = CP[1].Y + Convert.ToSingle(Math.Sin(ave_angle * (Math.PI / 180)) * L);
                    Points.Add(new PointF(dx, dy));
                }
                return Points;
            }
            catch
            { return Points; }
        }

        /// <summary>
        /// Packs P1, P2, P3 into a list, with P2 as the vertex, and defers to the list overload.
        /// </summary>
        internal static List<PointF> GetOffsetPointbyHalfAngle(PointF P1, PointF P2, PointF P3, double L)
        {//依據2個線的角度切分角落
         //return 2 points

            List<PointF> Points = new List<PointF>();
            try
            {
                List<PointF> CP = new List<PointF>();
                CP.Add(P1);
                CP.Add(P2);
                CP.Add(P3);

                Points = GetOffsetPointbyHalfAngle(CP, L);
                return Points;
            }
            catch
            { return Points; }
        }

        /// <summary>
        /// Returns the two points at distance L on either side of the curve point at t, along the
        /// curve's normal there. dx and dy are the derivative with its sign reversed (P0−P1 style
        /// differences instead of P1−P0). This flips the normal but only swaps the order of the two
        /// points.
        /// </summary>
        internal static List<PointF> GetOffsetPointbyNormal(List<PointF> CP, float t, double L)
        {//由Bezier微分算法
         //return 2 points

            List<PointF> Points = new List<PointF>();
            try
            {
                double dx = 3 * (1 - t) * (1 - t) * CP[0].X + 6 * (1 - t) * t * CP[1].X - 3 * (1 - t) * (1 - t) * CP[1].X + 3 * t * t * CP[2].X - 6 * (1 - t) * t * CP[2].X - 3 * t * t * CP[3].X;
                double dy = 3 * (1 - t) * (1 - t) * CP[0].Y + 6 * (1 - t) * t * CP[1].Y - 3 * (1 - t) * (1 - t) * CP[1].Y + 3 * t * t * CP[2].Y - 6 * (1 - t) * t * CP[2].Y - 3 * t * t * CP[3].Y;

                // These exceptions land in the catch below, so a NaN or infinite derivative yields
                // an empty list.
                if (double.IsNaN(dx) || double.IsInfinity(dx)) throw new Exception("GetOffsetPointbyNormal Error!");
                if (double.IsNaN(dy) || double.IsInfinity(dy)) throw new Exception("GetOffsetPointbyNormal Error!");

                // (−dy, dx) divided by its length is the unit normal. A zero derivative makes this
                // 0/0, so both returned points get NaN coordinates.
                double n_x = -1 * dy / Math.Sqrt(dx * dx + dy * dy);//当前点到圆心的单位向量
                double n_y = dx / Math.Sqrt(dx * dx + dy * dy);

                PointF Pi = PointOfFraction(t, CP.ToArray());
                float px = Pi.X + Convert.ToSingle(L * n_x);
                float py = Pi.Y + Convert.ToSingle(L * n_y);
                Points.Add(new PointF(px, py));

                px = Pi.X - Convert.ToSingle(L * n_x);
                py = Pi.Y - Convert.ToSingle(L * n_y);
                Points.Add(new PointF(px, py));

                return Points;
            }
            catch
            { return Points; }
        }

        /// <summary>
        /// Finds the point halfway along a chain. A single segment returns t = 0.5, the parameter
        /// midpoint, which on an uneven curve need not be the length midpoint. Longer chains walk
        /// the segment lengths until half the total length is reached.
        /// </summary>
        internal static NodeInBC GetMiddlePoint(List<PointF> points)
        {
            var n = new NodeInBC();
            try
            {
                if (points.Count == 4)
                {
                    n = new NodeInBC(0, 0, 0.5f, PointOfFraction(0.5f, points.ToArray()));
                    return n;
                }

                double length = GetBeziersLength(points);
                // Half the total length, rounded to two decimals; each segment length below is
                // rounded the same way before comparison.
                length = double.Parse((length / 2).ToString("0.00"));

                double l_length = 0;
                for (int i = 0; i < points.Count - 1; i += 3)
                {
                    var cps = points.GetRange(i, 4);
                    double B_length = GetBeziersLength(cps);
                    B_length = double.Parse(B_length.ToString("0.00"));
                    // If the running total lands within 1 unit of the half length, the end knot of
                    // this segment is returned with t = 0 and index i + 3.
                    if (l_length + B_length == length || Math.Abs(length - (l_length + B_length)) <= 1)
                    {
                        n = new NodeInBC(0, i + 3, 0, cps[3]);
                        break;
                    }
                    else if (l_length + B_length > length)
                    {
                        // Otherwise the leftover length is turned into t by simple proportion,
                        // which treats length as growing evenly with t. Example: segment lengths
                        // 30 and 50 give a half length of 40. The first segment brings the total
                        // to 30, and the second gives t = (40 − 30) / 50 = 0.2 for the segment
                        // starting at index 3.
                        float t = Convert.ToSingle((length - l_length) / B_length);
                        PointF p = PointOfFraction(t, cps.ToArray());
                        n = new NodeInBC(0, i, t, p);
                        break;
                    }
                    else { l_length += B_length; continue; }
                }
                // With one to three points GetRange throws, and with no points the loop never
                // runs; both cases return the default NodeInBC.
                return n;
            }
            catch
            { return n; }
        }
        #endregion

        #region Check Point is or not in or on the location or outline
        /// <summary>
        /// Tests P against the bounding rectangle of the curves, not the curves themselves. It
        /// returns true when P lies inside the rectangle or on the border stroke that a pen of
        /// pen_width would draw.
        /// </summary>
        internal static bool CheckPointInOutlineRegion(PointF[] cps, PointF P, float pen_width)//Zoom_Scale 2015/9/7 修改為原尺寸
        {
            try
            {
                GraphicsPath path = new GraphicsPath();
                path.AddBeziers(cps);

                RectangleF rect = path.GetBounds();

                // Reset clears the curve, so the path holds only the rectangle for the tests
                // below.
                path.Reset();
                path.AddRectangle(rect);
                if (path.IsOutlineVisible(P, new Pen(Color.Black, pen_width)) || path.IsVisible(P))
                    return true;
                else
                    return false;
            }
            catch
            { return false; }
        }

        /// <summary>
        /// Builds a PSize rectangle centred on org_P and applies the same inside-or-on-border test.
        /// For org_P = (100, 100) and PSize 10×10 the rectangle runs from (95, 95) to (105, 105).
        /// </summary>
        internal static bool CheckPointInPointRegion(PointF org_P, PointF P, float pen_width, SizeF PSize)//Zoom_Scale 2015/9/7 修改為原尺寸
        {
            try
            {
                GraphicsPath path = new GraphicsPath();
                path.AddRectangle(new RectangleF(new PointF(org_P.X - PSize.Width / 2, org_P.Y - PSize.Height / 2), PSize));

                if (path.IsOutlineVisible(P, new Pen(Color.Black, pen_width)) || path.IsVisible(P)) return true;
                else return false;
            }
            catch
            { return false; }
        }

        /// <summary>
        /// True when P falls on the stroke that a pen of pen_width would draw along the curves.
        /// When zoom_scale is not 1 only the control points are scaled, so P must already be in the
        /// scaled coordinates.
        /// </summary>
        internal static bool CheckPointOnBC(List<PointF> cps, PointF P, float pen_width, float zoom_scale)
        {
            try
            {
                GraphicsPath path = new GraphicsPath();
                if (zoom_scale != 1)//zoom_scaleㄉ時候使用
                    path.AddBeziers(ConvertToPointFListWithScale(cps, zoom_scale).ToArray());
                else
                    path.AddBeziers(cps.ToArray());

                Pen p = new Pen(Color.Black, pen_width);
                if (path.IsOutlineVisible(P.X, P.Y, p)) return true;
                else return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Tries each chain in order and returns the first hit, setting CPs_Idx to that chain's
        /// position in BCs. An empty BCs throws on BCs[0], so the method returns false.
        /// </summary>
        internal static bool GetLocationOnBC_Point(List<List<PointF>> BCs, PointF P, out NodeInBC Knot)
        {
            Knot = new NodeInBC();
            try
            {
                int i = 0;
                do
                {
                    if (GetLocationOnBC_Point(BCs[i], P, out Knot))
                    {
                        Knot.CPs_Idx = i;
                        return true;
                    }
                    i++;

                } while (i < BCs.Count);

                return false;
            }
            catch
            { return false; }
        }

        /// <summary>
        /// Locates P on one chain and reports the segment start index, t and curve point. A pen
        /// test on the whole chain comes first. Each segment that passes its own test is then
        /// solved with CubicEquationSolver_Point, and the first exact solution is returned.
        /// Otherwise the nearest flattened chord drives GetIntersection: a result within 1 unit
        /// returns at once, and farther ones are kept so the nearest can win at the end. idx stays
        /// -1 throughout, so the chain index in the result is -1 unless a caller sets it.
        /// </summary>
        internal static bool GetLocationOnBC_Point(List<PointF> CPs, PointF P, out NodeInBC Knot)
        {
            Knot = new NodeInBC();
            try
            {
                int idx = -1;
                int tempidx = -1;
                double Dist = double.NaN;
                float pen_width = 5;

                if (CheckPointOnBC(CPs, P, pen_width, 1))
                {
                    List<NodeInBC> tempKnots = new List<NodeInBC>();
                    List<double> Distances = new List<double>();

                    int i = 0;
                    do
                    {
                        int BC_idx = i;
                        float t = float.NaN;
                        List<PointF> tempcps = new List<PointF>();
                        // Each pass reads four points and leaves i on the segment's end knot,
                        // which the next pass reuses as its start. The loop stops when i reaches
                        // the last index.
                        tempcps.Add(CPs[i]); tempcps.Add(CPs[++i]); tempcps.Add(CPs[++i]); tempcps.Add(CPs[++i]);
                        bool bCheck = false;

                        // A straight segment is first tested with CheckPointIsOnLine at zero
                        // tolerance; if that fails, the pen test with width 5 still gets a chance.
                        if (CheckBezierIsLine(tempcps.ToArray(), 0) && CheckPointIsOnLine(tempcps[0], tempcps[3], P, 0f)) bCheck = true;
                        else if (CheckPointOnBC(tempcps, P, pen_width, 1)) bCheck = true;

                        if (bCheck)
                        {//判斷是offline 還是 本來精確度就不夠可能無法判斷, 需截線處理
                            if (CubicEquationSolver_Point(tempcps.ToArray(), P, out t))
                            {//精確
                                Knot = new NodeInBC(idx, BC_idx, t, PointOfFraction(t, tempcps.ToArray()));
                                return true;
                            }
                            else
                            {//不精確

                                GraphicsPath gp = new GraphicsPath();
                                gp.AddBeziers(tempcps.ToArray());
                                gp.Flatten();//打平為直線(分割較小)
                                PointF[] temp = gp.PathPoints;
                                List<double> slope = new List<double>();
                                List<float> slope_angle = new List<float>();
                                // Index 0 holds placeholders so that slope[j] and slope_angle[j]
                                // describe the chord from temp[j - 1] to temp[j]. slope actually
                                // holds P's distance to each chord.
                                slope.Add(0); slope_angle.Add(float.NaN);
                                for (int j = 1; j < temp.Length; j++)
                                {
                                    slope.Add(GetPointToLineDistance(P, temp[j - 1], temp[j]));
                                    slope_angle.Add((ConvertToSlope(temp[j - 1], temp[j])));
                                }

                                tempidx = -1;
                                Dist = double.NaN;
                                // Minimum search over the chords; j == 1 seeds Dist because
                                // comparisons with NaN are always false.
                                for (int j = 1; j < slope.Count; j++)
                                {
                                    if (j == 1 || Dist > slope[j])
                                    {
                                        Dist = slope[j];
                                        tempidx = j;
                                    }
                                }

                                if (tempidx > 0)
                                {

                                    List<NodeInBC> Knots = new List<NodeInBC>();
                                    // A line through P, using the negative reciprocal of
                                    // ConvertToSlope's value for that chord, is intersected with
                                    // the segment, and only the first intersection is used.
                                    if (GetIntersection(tempcps.ToArray(), P, -1d / slope_angle[tempidx], out Knots))
                                    {
                                        // A chord within 1 unit of P counts as a hit right away.
                                        // Otherwise the candidate and its distance are stored so
                                        // the closest across all segments can be chosen.
                                        if (slope[tempidx] < 1)
                                        {
                                            Knot = new NodeInBC(idx, BC_idx, Knots[0].CP_t, Knots[0].P);
                                            return true;
                                        }
                                        else
                                        {
                                            Knots[0].CP_Idx = BC_idx;
                                            Knots[0].CPs_Idx = idx;
                                            tempKnots.Add(Knots[0]);
                                            Distances.Add(slope[tempidx]);
                                        }
                                    }
                                }

                            }

                        }

                    } while (i < CPs.Count - 1);

                    // Picks the smallest stored distance. With no candidates tempidx stays -1 and
                    // the method returns false.
                    tempidx = -1;
                    Dist = double.NaN;
                    for (i = 0; i < Distances.Count; i++)
                    {
                        if (i == 0 || Dist > Distances[i])
                        {
                            Dist = Distances[i];
                            tempidx = i;
                        }
                    }

                    if (tempidx >= 0)
                    {
                        Knot = new NodeInBC(tempKnots[tempidx]);

                        return true;

                    }
                }
                return false;
            }
            catch
            { return false; }
        }

        /// <summary>
        /// Solves each segment of the chain with CubicEquationSolver_Point and returns the start
        /// index and t of the first segment that succeeds, without any pen test. The chain must
        /// have 3n+1 points; otherwise reading past the end throws and false is returned.
        /// </summary>
        internal static bool GetLocationOnBC_Point(List<PointF> ppoints, PointF P, out int cpidx, out float t)
        {
            cpidx = -1;
            t = float.NaN;

            try
            {
                PointF[] CP = new PointF[4];

                int k = 0;
                do
                {
                    CP[0] = ppoints[k];
                    CP[1] = ppoints[++k];
                    CP[2] = ppoints[++k];
                    CP[3] = ppoints[++k];

                    float tempt;

                    if (CubicEquationSolver_Point(CP, P, out tempt))
                    {
                        cpidx = k - 3;
                        t = tempt;
                        return true;
                    }

                } while (k < ppoints.Count - 1);
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Finds the point at arc length L from the chain's start. Each segment is flattened,
        /// passed through PointsReduce, and its chord lengths are summed. If the remaining length
        /// equals the segment length, the end knot is returned with t = 1. If it is longer, the
        /// segment length is subtracted and the walk continues; if shorter, the crossing chord is
        /// located. A length beyond the whole chain returns the default NodeInBC.
        /// </summary>
        internal static NodeInBC GetLocationOnBC_Distance(List<PointF> cps, double L)
        {
            NodeInBC n = new NodeInBC();
            try
            {
                PointF[] temp = new PointF[3];
                PointF P;
                float[] temp_t = new float[3];
                int idx;
                float t;
                double a, b;

                float len = Convert.ToSingle(L);

                int i = 0;
                do
                {
                    List<PointF> CP = new List<PointF>();
                    CP.Add(cps[i]); CP.Add(cps[++i]); CP.Add(cps[++i]); CP.Add(cps[++i]);

                    GraphicsPath gp = new GraphicsPath();
                    gp.AddBeziers(CP.ToArray());
                    gp.Flatten();//打平為直線(分割較小)
                    PointF[] temp2 = PointsReduce(gp.PathPoints).ToArray();

                    List<double> distance_list = new List<double>();
                    double distance = 0;
                    double test_d;
                    float distance2, len2;
                    for (int j = 1; j < temp2.Length; j++)
                    {
                        test_d = GetTwoPointDistance(temp2[j - 1], temp2[j]);
                        distance_list.Add(test_d);
                        distance += test_d;
                    }

                    // Both totals are rounded to two decimals before comparing, so equality is
                    // judged on the rounded values.
                    distance2 = Convert.ToSingle(distance.ToString("0.00"));
                    len2 = Convert.ToSingle(len.ToString("0.00"));
                    if (distance2 == len2)
                    {
                        n = new NodeInBC(0, i - 3, 1, CP[3]);
                        break;
                    }
                    else if (distance2 < len2)
                        len -= Convert.ToSingle(distance);
                    else
                    {
                        test_d = 0;
                        // distance_list[j] is the chord from temp2[j] to temp2[j + 1], so the
                        // first j whose running total reaches len marks the chord that contains
                        // the target.
                        for (int j = 0; j < distance_list.Count; j++)
                        {
                            test_d += distance_list[j];
                            distance2 = Convert.ToSingle(test_d.ToString("0.00"));
                            len2 = Convert.ToSingle(len.ToString("0.00"));
                            if (distance2 >= len2)
                            {//在之間
                                // a is that chord's slope and b the slope perpendicular to it; b
                                // is used only by the CubicEquationSolver fallback.
                                a = (temp2[j].Y - temp2[j + 1].Y) / (temp2[j].X - temp2[j + 1].X);//兩點斜率
                                b = -1 * (1 / a);//過交點斜率
                                if (distance2 == len2)
                                {//剛好
                                    // An exact match lands on the chord's end point, which is then
                                    // converted to a curve parameter.
                                    P = temp2[j + 1];
                                    if (!GetLocationOnBC_Point(CP, P, out idx, out t))
                                    {
                                        if (CubicEquationSolver(CP.ToArray(), b, P, out temp, out temp_t) > 0)
                                            t = temp_t[0];
                                    }
                                    if (!float.IsNaN(t))
                                    {
                                        P = PointOfFraction(t, CP.ToArray());
                                        n = new NodeInBC(0, i - 3, t, P);
                                    }
                                }
                                else
                                {
                                    // len becomes the distance still needed past temp2[j], and D
                                    // is the chord's unit direction. Example: with len 25 and
                                    // chords of 10, the third chord (j = 2) is reached at a total
                                    // of 30. len becomes 5, and P sits 5 units from temp2[2] along
                                    // D.
                                    len -= Convert.ToSingle(test_d - distance_list[j]);

                                    PointF D = new PointF((temp2[j + 1].X - temp2[j].X) / Convert.ToSingle(distance_list[j]), (temp2[j + 1].Y - temp2[j].Y) / Convert.ToSingle(distance_list[j]));

                                    P = new PointF(temp2[j].X + len * D.X, temp2[j].Y + len * D.Y);
                                    // The polyline point is converted to t first by the exact
                                    // solver and, if that fails, by the first result of
                                    // CubicEquationSolver. The returned point is then recomputed
                                    // on the curve itself with PointOfFraction.
                                    if (!GetLocationOnBC_Point(CP, P, out idx, out t))
                                    {
                                        if (CubicEquationSolver(CP.ToArray(), b, P, out temp, out temp_t) > 0)
                                            t = temp_t[0];
                                    }
                                    if (!float.IsNaN(t))
                                    {
                                        P = PointOfFraction(t, CP.ToArray());
                                        n = new NodeInBC(0, i - 3, t, P);
                                    }
                                }
                                break;

                            }
                        }
                        // Once the target falls inside this segment the method returns, whether or
                        // not a t was found.
                        return n;
                    }

                } while (i < cps.Count - 1);

                return n;
            }
            catch
            { return n; }
        }

        /// <summary>
        /// Finds t with B(t) = P. End knots are checked first with IsTheSamePoint and give t = 0 or
        /// 1. Otherwise x(t) − P.X and y(t) − P.Y are written as cubics and each is solved by
        /// Newton's method. Any candidate in [0, 1] whose curve point lies within 1 unit of P is
        /// accepted. An exception leaves t at -1 and returns false.
        /// </summary>
        internal static bool CubicEquationSolver_Point(PointF[] CP, PointF P, out float t)
        {
            t = float.NaN;
            if (IsTheSamePoint(CP[0], P, ""))
            {//精確
                P = CP[0];
                t = 0;
                return true;
            }
            else if (IsTheSamePoint(CP[3], P, ""))
            {//精確
                P = CP[3];
                t = 1f;
                return true;
            }
            else
            {
                try
                {
                    double ax, bx, cx, dx, ex, ay, by, cy, dy, ey, tmp;
                    int type = 0;

                    ax = -CP[0].X + 3.0f * CP[1].X - 3.0f * CP[2].X + CP[3].X;
                    bx = 3.0f * CP[0].X - 6.0f * CP[1].X + 3.0f * CP[2].X;
                    cx = -3.0f * CP[0].X + 3.0f * CP[1].X;
                    dx = CP[0].X - P.X;
                    // Flipping every coefficient keeps the roots and makes the leading one
                    // non-negative.
                    if (ax < 0)
                    {//保持ax*一樣, bx,cx...皆同樣乘以*-1
                        ax *= -1;
                        bx *= -1;
                        cx *= -1;
                        dx *= -1;
                    }
                    // type 1 means x(t) − P.X is zero for all t, so only the y cubic is solved.
                    if (ax == 0 && bx == 0 && cx == 0 && dx == 0)
                        type = 1;

                    ay = -CP[0].Y + 3.0f * CP[1].Y - 3.0f * CP[2].Y + CP[3].Y;
                    by = 3.0f * CP[0].Y - 6.0f * CP[1].Y + 3.0f * CP[2].Y;
                    cy = -3.0f * CP[0].Y + 3.0f * CP[1].Y;
                    dy = CP[0].Y - P.Y;
                    if (ay < 0)
                    {//保持ay*一樣, by,cy...皆同樣乘以*-1
                        ay *= -1;
                        by *= -1;
                        cy *= -1;
                        dy *= -1;
                    }

                    // With type 0, dx == 0 (P shares CP[0]'s X while the x cubic is not zero
                    // everywhere) returns false without iterating; type 1 with dy == 0 does the
                    // same. type 2 solves both cubics when neither constant term is zero;
                    // otherwise type 0 solves only x.
                    if ((type == 0 && dx == 0d) || (type == 1 && dy == 0d)) return false;

                    if (dx != 0 & dy != 0)
                        type = 2;

                    // Newton's method is started from t = 1, 0.5 and 0 to reach different roots,
                    // with each run capped at 101 steps.
                    double[] Es = { 1.0, 0.5, 0.0 };
                    List<double> tS = new List<double>();
                    for (int k = 0; k < 3; k++)
                    {
                        ex = Es[k];
                        ey = Es[k];
                        for (int i = 0; ; i++)
                        {
                            if (i > 100) break;

                            if (type == 0 || type == 2)
                            {
                                // Each step does t ← t − f(t)/f′(t), with f′ = 3a t² + 2b t + c. A
                                // 0/0 step gives NaN and ends the run; in type 2 a NaN in x also
                                // stops the y iteration for that start.
                                tmp = ex - ((ax * ex * ex * ex + bx * ex * ex + cx * ex + dx) / (3.0 * ax * ex * ex + 2.0 * bx * ex + cx));// 求解公式  E=E-((a*E*E*E+b*E*E+c*E+d  (3*a*E+2b)+c
                                if (double.IsNaN(tmp)) break;
                                ex = tmp;
                            }

                            if (type == 1 || type == 2)
                            {
                                tmp = ey - ((ay * ey * ey * ey + by * ey * ey + cy * ey + dy) / (3.0 * ay * ey * ey + 2.0 * by * ey + cy));// 求解公式  E=E-((a*E*E*E+b*E*E+c*E+d  (3*a*E+2b)+c
                                if (double.IsNaN(tmp)) break;
                                ey = tmp;
                            }
                        }
                        // Infinite results, which come from a step where f′ was zero, are dropped,
                        // and duplicates are skipped.
                        if (!double.IsInfinity(ex) && !tS.Contains(ex)) tS.Add(ex);
                        if (!double.IsInfinity(ey) && !tS.Contains(ey)) tS.Add(ey);
                    }


                    // Candidates are checked in the order found, and the first one in [0, 1] whose
                    // curve point is within 1 unit of P is returned, not necessarily the closest.
                    // Because x and y roots are gathered separately, this distance check is what
                    // confirms that a candidate fits both coordinates.
                    double distance = 1;
                    for (int k = 0; k < tS.Count; k++)
                    {
                        double tt = tS[k];
                        if (tt >= 0 && tt <= 1)
                        {
                            PointF iA = PointOfFraction(Convert.ToSingle(tt), CP);
                            double ddd = GetTwoPointDistance(iA, P);
                            if (ddd <= distance)
                            {
                                t = Convert.ToSingle(tt);
                                return true;
                            }
                        }
                    }
                    t = float.NaN;
                    return false;
                }
                catch
                {
                    t = -1;
                    return false;
                }
            }
        }
        #endregion
    }
}
