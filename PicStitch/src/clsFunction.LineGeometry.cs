/*
 * Plane-geometry helpers on PointF for midpoints, line and segment intersections, point-on-segment
 * tests, point-to-line distance, polygon area and point spacing, plus GDI+ inside/outline
 * classification of points against closed Bezier outlines. A polyline is an array or list of
 * points where segment k runs from point k to point k+1. The polyline overloads of GetIntersection
 * run the four-point bool overload on each segment and fill three parallel lists: segment index,
 * crossing point and fractional position t. GetBeziersRegion builds paths and regions, once at
 * given size and once scaled by zoom_scale, and the GetValidLineNodes overloads test sample points
 * against both copies. Most methods catch exceptions and return an empty, false or partial result;
 * the distance and area methods rethrow with a prefixed message.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;


namespace PicStitch
{
    public partial class clsFunction
    {
        /// <summary>
        /// 取得P1~P2中點
        /// </summary>
        /// <param name="P1"> 輸入點座標 </param>
        /// <param name="P2"> 輸入點座標 </param>
        /// <returns> 中點座標 </returns>
        internal static PointF GetMiddlePoint(PointF P1, PointF P2)
        {
            // Averages each coordinate, e.g. (0,0) and (4,2) give (2,1).
            return new PointF((P1.X + P2.X) / 2, (P1.Y + P2.Y) / 2);
        }

        /// <summary>
        /// 取得兩線交點
        /// </summary>
        /// <param name="T1"> A線段端點一 </param>
        /// <param name="T2"> A線段端點二 </param>
        /// <param name="P1"> B線端點一 </param>
        /// <param name="S"> B線斜率 </param>
        /// <param name="I"> 交點 </param>
        /// <returns></returns>
        internal static bool GetIntersection(PointF T1, PointF T2, PointF P1, double S, out PointF I)
        {
            try
            {
                // Intersects the infinite line through T1,T2 with the line through P1 of slope S,
                // then returns whether that point lies on the T1..T2 segment.
                float posInf = float.PositiveInfinity, negInf = float.NegativeInfinity;

                float S1 = 0;
                // An infinite S stays infinite after conversion, which selects the vertical-line
                // branch below.
                float S2 = Convert.ToSingle(S);
                PointF II = new PointF();
                // Assigns the out parameter before any work, so it is set on every path.
                I = II;

                // 取得斜率
                if (T2.X.ToString("0.0000") == T1.X.ToString("0.0000"))
                {
                    // X values equal under four-decimal formatting count as vertical, so nearly
                    // vertical segments also take the infinite-slope branch.
                    S1 = posInf;
                }
                else if (T2.Y.ToString("0.0000") == T1.Y.ToString("0.0000"))
                {
                    // Y values equal under the same formatting give slope 0, so nearly flat
                    // segments are handled as exactly horizontal.
                    S1 = 0;
                }
                else
                {
                    // Ordinary slope, e.g. T1(0,0), T2(2,4) give 2.
                    S1 = (T2.Y - T1.Y) / (T2.X - T1.X);
                }

                // 計算兩直線交點
                if ((S1 == negInf || S1 == posInf) && S2 != negInf && S2 != posInf)
                {
                    // Segment line vertical: x is fixed by T1 and y comes from line B's
                    // point-slope form.
                    II.X = T1.X;
                    II.Y = P1.Y - S2 * P1.X + S2 * II.X;
                }
                else if (S2 == negInf || S2 == posInf)
                {
                    // Line B vertical: x is fixed by P1 and y comes from the segment line's
                    // equation.
                    II.X = P1.X;
                    II.Y = T1.Y - S1 * T1.X + S1 * II.X;
                }
                else if (S2 == 0)
                {
                    // Line B horizontal: y is fixed by P1 and the segment line is solved for x.
                    II.Y = P1.Y;
                    II.X = T1.X - (T1.Y - II.Y) / S1;
                }
                else
                {
                    // Solves S1(x−T1.X)+T1.Y = S2(x−P1.X)+P1.Y for x. E.g. T1(0,0), S1=2 and
                    // P1(0,3), S2=−1 give x=(0−0−(0−3))/3=1 and y=2.
                    II.X = (T1.X * S1 - T1.Y - (P1.X * S2 - P1.Y)) / (S1 - S2);
                    II.Y = S1 * (II.X - T1.X) + T1.Y;
                }
                I = II;

                // 因為第一個求出兩八卡線的交點
                // 但是線八卡線上兩點之間才有交點
                // 如果該點是在線八卡上兩點之外
                // 還是不算的
                // 隨著斜率不同 有五種狀況
                // 還有該線是一個斜率與Ｘ軸成九十度角
                // 兩個點所夾的角與斜率沒辦法直接判斷
                // 因此加上一些判斷式,可以直接用角度判斷
                if (IsTheSamePoint(I, T1, "") || IsTheSamePoint(I, T2, ""))
                    return true;
                bool T1_X_Equ_T2_X = false;
                bool T1_Y_Equ_T2_Y = false;

                if (T1.X == T2.X && T1.X == I.X)
                    T1_X_Equ_T2_X = true;
                else if (T1.X < T2.X && I.X >= T1.X && I.X <= T2.X)
                    T1_X_Equ_T2_X = true;
                else if (T1.X > T2.X && I.X >= T2.X && I.X <= T1.X)
                    T1_X_Equ_T2_X = true;


                // Same range test on Y. The worked example (1,2) lies within X 0..2 and Y 4..0
                // reversed order, so both flags become true.
                if (T1.Y == T2.Y && T1.Y == I.Y)
                    T1_Y_Equ_T2_Y = true;
                else if (T1.Y < T2.Y && I.Y >= T1.Y && I.Y <= T2.Y)
                    T1_Y_Equ_T2_Y = true;
                else if (T1.Y > T2.Y && I.Y >= T2.Y && I.Y <= T1.Y)
                    T1_Y_Equ_T2_Y = true;

                // Both axes in range means the intersection lies on the segment.
                if (T1_X_Equ_T2_X && T1_Y_Equ_T2_Y)
                    return true;

                return false;
            }
            catch
            {
                I = PointF.Empty;
                return false;
            }
        }

        /// <summary>
        /// 取得兩線交點
        /// </summary>
        /// <param name="P1"> A點 </param>
        /// <param name="S1"> A線斜率 </param>
        /// <param name="P2"> B點 </param>
        /// <param name="S2"> B線斜率 </param>
        /// <returns></returns>
        internal static PointF GetIntersection(PointF P1, double S1, PointF P2, double S2)
        {
            try
            {
                // Intersects two infinite lines, each given by a point and a slope. No segment
                // bounds are checked.
                PointF I = new PointF();

                // double.IsInfinity accepts either sign, so a slope of ±infinity means a vertical
                // line.
                if (double.IsInfinity(S1) && !double.IsInfinity(S2))
                {
                    // 如果A線的直線方程式是用X點表示
                    // 計算出X點的值,得出交點
                    I.X = P1.X;
                    // Line A vertical: x is P1.X and y comes from line B's point-slope form.
                    I.Y = P2.Y - Convert.ToSingle(S2) * P2.X + Convert.ToSingle(S2) * I.X;
                }
                else if (double.IsInfinity(S2))
                {
                    // 如果B線的直線方程式是用X點表示
                    // 計算出X點的值,得出交點
                    I.X = P2.X;
                    // Line B vertical: x is P2.X and y comes from line A's equation.
                    I.Y = Convert.ToSingle(P1.Y - Convert.ToSingle(S1) * P1.X + Convert.ToSingle(S1) * I.X);

                }
                else if (S2 == 0)
                {
                    // Line B horizontal: y is P2.Y and line A's equation is solved for x.
                    I.Y = P2.Y;
                    I.X = P1.X - (P1.Y - I.Y) / Convert.ToSingle(S1);
                }
                else
                {
                    // Same closed form as the segment overload, computed in double and then
                    // narrowed to float. Equal slopes divide by zero and give non-finite
                    // coordinates rather than an exception.
                    I.X = Convert.ToSingle((P1.X * S1 - P1.Y - (P2.X * S2 - P2.Y)) / (S1 - S2));
                    I.Y = Convert.ToSingle(S1 * (I.X - P1.X) + P1.Y);
                }

                // The caller cannot tell the catch result, PointF.Empty, from a real crossing at
                // (0,0).
                return I;

            }
            catch
            {
                // Reached only when an exception occurs, for example from a numeric conversion.
                return PointF.Empty;
            }
        }

        /// <summary>
        /// 取得兩線交點
        /// </summary>
        /// <param name="P1_1"> A線端點 </param>
        /// <param name="P1_2"> A線端點 </param>
        /// <param name="P2_1"> B線端點 </param>
        /// <param name="P2_2"> B線端點 </param>
        /// <returns>交點</returns>
        internal static PointF GetIntersection(PointF P1_1, PointF P1_2, PointF P2_1, PointF P2_2)
        {
            // PA stays PointF.Empty unless a finite intersection of the two infinite lines is
            // found.
            PointF PA = new PointF();
            PA = PointF.Empty;
            try
            {
                // 取得兩直線斜率, 如果為無限大則代表其為垂直線
                float AB_S = (P1_1.Y - P1_2.Y) / (P1_1.X - P1_2.X);
                // Float division by zero does not throw: a vertical segment gives ±infinity, and a
                // zero-length one gives NaN.
                float CD_S = (P2_1.Y - P2_2.Y) / (P2_1.X - P2_2.X);

                // The result is the crossing of the two infinite lines; points outside both
                // segments are still returned.
                float x, y;
                // 求取交點
                if (float.IsInfinity(AB_S) || float.IsInfinity(CD_S))
                {
                    // Only one line can be vertical here. If both are, y becomes NaN or infinite
                    // and is rejected by the check below.
                    if (float.IsInfinity(AB_S))
                    {
                        // Line A vertical: x is taken from it and y from line B's point-slope
                        // form.
                        x = P1_1.X;
                        y = CD_S * (x - P2_1.X) + P2_1.Y;
                    }
                    else
                    {
                        // Line B vertical: x is taken from it and y from line A's point-slope
                        // form.
                        x = P2_1.X;
                        y = AB_S * (x - P1_1.X) + P1_1.Y;
                    }
                }
                else
                {
                    // Solves AB_S(x−P1_1.X)+P1_1.Y = CD_S(x−P2_1.X)+P2_1.Y. E.g. (0,0)-(2,2) and
                    // (0,2)-(2,0) give x=(0+0+0−2)/(−1−1)=1 and y=1. Parallel lines make the
                    // denominator 0.
                    x = (-1 * AB_S * P1_1.X + CD_S * P2_1.X + P1_1.Y - P2_1.Y) / (CD_S - AB_S);
                    y = AB_S * (x - P1_1.X) + P1_1.Y;
                }

                // 如果交點不存在,拋出異常
                if (float.IsNaN(x) || float.IsNaN(y) || float.IsInfinity(x) || float.IsInfinity(y))
                    throw new Exception("GetIntersection邏輯有誤!");

                // Reached only with finite x and y. The throw above jumps to the empty catch, so
                // parallel or degenerate input yields PointF.Empty.
                PA = new PointF(x, y);
            }
            catch
            {
                // 如果有拋出異常
                // 可能是平行或重疊了
                // 空點表示兩直線並沒有相交在一起
            }

            // Returns (0,0) when no intersection exists, which also matches a genuine crossing at
            // the origin.
            return PA;
        }

        /// <summary>
        /// 取得兩線交點
        /// </summary>
        /// <param name="P1_1"> A線端點 </param>
        /// <param name="P1_2"> A線端點 </param>
        /// <param name="P2_1"> B線端點 </param>
        /// <param name="P2_2"> B線端點 </param>
        /// <returns> 是否有交點 </returns>
        internal static bool GetIntersection(PointF P1_1, PointF P1_2, PointF P2_1, PointF P2_2, out PointF I)
        {
            I = PointF.Empty;
            try
            {
                // Copies the coordinates into scalars so they can be shifted and rotated in place
                // below.
                float x = P1_1.X;
                float y = P1_1.Y;
                float v = P1_2.X;
                float w = P1_2.Y;
                float r = P2_1.X;
                float s = P2_1.Y;
                float q = P2_2.X;
                float t = P2_2.Y;

                // 如果兩線段起訖點都重疊之, 回傳false
                if ((x == v && y == w) || (r == q && s == t))
                    return false;

                // 如果兩線段的起始點重疊, 回傳以該點為交點, 線段畫筆寬度將遮住起始點, 回傳true
                // 如果兩線段的結束點重疊, 回傳以該點為交點, 線段畫筆寬度將遮住結束點, 回傳true
                if (x == r && y == s || x == q && y == t)
                {
                    // A shared endpoint, under exact float equality, is returned as the
                    // intersection without further tests.
                    I = new PointF(x, y);
                    return true;
                }
                else if (v == r && w == s || v == q && w == t)
                {
                    // Same for the end point of the first segment matching either end of the
                    // second.
                    I = new PointF(v, w);
                    return true;
                }
                // Move the origin to the first endpoint of the first line
                v -= x;
                // With P1_1 at the origin, segment A runs from (0,0) to (v,w).
                w -= y;
                r -= x;
                s -= y;
                q -= x;
                t -= y;

                // Length of segment A. It is 0 only for a zero-length segment, which was already
                // rejected above.
                double ab_length = Math.Sqrt(v * v + w * w);
                // sin and cos are the X and Y components of A's unit direction, used as a rotation
                // that lays A along the positive first axis.
                double sin = v / ab_length;
                double cos = w / ab_length;
                // rv is the distance of point (r,s) along A. It is kept aside because s must be
                // rotated using the old r.
                double rv = r * sin + s * cos;
                // New s is the signed perpendicular offset of (r,s) from A's line: (s·v −
                // r·w)/length.
                s = Convert.ToSingle(Convert.ToDouble(s) * sin - Convert.ToDouble(r) * cos);
                // r is replaced only after s has used its old value; swapping these lines would
                // corrupt the rotation.
                r = Convert.ToSingle(rv);
                // Rotates the second endpoint (q,t) the same way, again buffering the
                // along-distance in rv first.
                rv = Convert.ToSingle(Convert.ToDouble(q) * sin + Convert.ToDouble(t) * cos);
                t = Convert.ToSingle(Convert.ToDouble(t) * sin - Convert.ToDouble(q) * cos);
                q = Convert.ToSingle(rv);

                // 如果兩線起始於終點皆位於該線兩側, 則兩線有交點
                // 如果兩線起始於終點其中一個位於該線上, 則代表兩端點其中之一位於另一條線上, 回傳true
                // 否則兩線沒交點
                if (s < 0 && t < 0 || (s >= 0 && t >= 0))
                    return false;
                // Both endpoints of B are now on opposite sides of A's axis (an offset of exactly
                // 0 counts as the non-negative side). Linear interpolation finds where B crosses
                // that axis. E.g. A (0,0)-(4,0) and B (1,−1)-(3,1) give s=−1, t=1, and
                // line_xt=3+(1−3)·1/2=2.
                double line_xt = q + (r - q) * t / (t - s);

                // 如果線交點不位於該線段起始於終點之間, 回傳false
                if (line_xt < 0 || line_xt > ab_length)
                    return false;
                // Maps the along-distance back to original coordinates; in the example 0+2·1 and
                // 0+2·0 give (2,0).
                double x1 = x + line_xt * sin;
                double y1 = y + line_xt * cos;
                I = new PointF(Convert.ToSingle(x1), Convert.ToSingle(y1));
                return true;

            }
            catch
            {
                return false;
            }

        }

        /// <summary>
        /// 取得兩線交點
        /// </summary>
        /// <param name="lines"> A條線的集合 </param>
        /// <param name="P1"> B線端點 </param>
        /// <param name="P2"> B線端點 </param>
        /// <param name="I"> A與B的交點 </param>
        /// <param name="t"> 交點於A線段的比例 </param>
        /// <returns> 相交的A線段Index </returns>
        internal static List<int> GetIntersection(PointF[] lines, PointF P1, PointF P2, ref List<PointF> I, ref List<float> t)
        {
            List<int> index = new List<int>();
            try
            {
                // Tests each segment lines[i−1]→lines[i] of the polyline against segment P1→P2.
                for (int i = 1; i < lines.Length; i++)
                {
                    // 如果兩線有交點
                    if (GetIntersection(lines[i - 1], lines[i], P1, P2, out PointF inp))
                    {
                        // 如果交點為起訖點, 則交點為起訖點
                        if (IsTheSamePoint(inp, lines[i], "0.00"))
                        {
                            // A hit on a segment's end vertex is recorded as the start (t=0) of
                            // the following segment, index i.
                            index.Add(i);
                            t.Add(0);
                            // Together with the loop increment this skips segment i, whose start
                            // vertex would report the same hit again.
                            i++;   // 跳過這條線段，避免交點重複計算
                        }
                        else
                        {
                            // Otherwise the hit belongs to segment i−1.
                            index.Add(i - 1);
                            // t is the fraction of the segment length from its start, e.g. a hit
                            // at (1,0) on (0,0)-(4,0) gives 1/4 = 0.25.
                            t.Add(Convert.ToSingle(GetTwoPointDistance(lines[i - 1], inp) / GetTwoPointDistance(lines[i - 1], lines[i])));
                        }
                        // Stores a copy of the point, so I[k] pairs with index[k] and t[k].
                        I.Add(new PointF(inp.X, inp.Y));
                    }
                }

                return index;
            }
            catch
            {
                return index;
            }
        }

        /// <summary>
        /// 取得兩多條線交點
        /// </summary>
        /// <param name="Lines"> A條線的集合 </param>
        /// <param name="target_Lines"> B條線的集合 </param>
        /// <param name="target_I"> 交點 </param>
        /// <param name="target_t"> 交點於A線段的比例 </param>
        /// <returns> 相交的B線段Index </returns>
        internal static List<int> GetIntersection(PointF[] Lines, PointF[] target_Lines, ref List<PointF> target_I, ref List<float> target_t)
        {
            List<int> target_index = new List<int>();
            // Unlike the single-segment overload, the output lists are replaced, so each call
            // starts from empty results.
            target_I = new List<PointF>();
            target_t = new List<float>();
            try
            {
                // Indices and t refer to target_Lines segments; each target segment is tested
                // against every segment of Lines.
                for (int i = 1; i < target_Lines.Length; i++)
                {
                    PointF tP1 = target_Lines[i - 1];
                    PointF tP2 = target_Lines[i];

                    // Results come out grouped by target segment, then ordered along Lines.
                    for (int j = 1; j < Lines.Length; j++)
                    {
                        PointF P1 = Lines[j - 1];
                        PointF P2 = Lines[j];
                        PointF Inp = PointF.Empty;

                        // 如果兩線有交點
                        if (GetIntersection(tP1, tP2, P1, P2, out Inp))
                        {
                            // 如果交點為起訖點, 則交點為起訖點
                            if (!IsTheSamePoint(Inp, tP2, "0.00"))
                            {
                                // Hit inside the target segment: its index, and the fraction of
                                // the way from tP1 to tP2.
                                target_index.Add(i - 1);
                                target_t.Add(Convert.ToSingle(GetTwoPointDistance(tP1, Inp) / GetTwoPointDistance(tP1, tP2)));
                            }
                            else
                            {
                                // Hit at the target segment's end vertex: recorded as the start of
                                // the next target segment with t=0.
                                target_index.Add(i);
                                target_t.Add(0);
                            }
                            // The crossing point is added in the same order, keeping the three
                            // lists parallel.
                            target_I.Add(Inp);
                            // If the hit is at the end of the Lines segment, the next Lines
                            // segment (which starts there) is skipped so the vertex is not counted
                            // twice.
                            if (IsTheSamePoint(Inp, P2, "0.00"))
                                j++;   // 跳過這條線段，避免交點重複計算
                        }
                    }
                }
                return target_index;
            }
            catch
            {
                // Returns the partial index list on exception, with target_I and target_t holding
                // the matching partial data.
                return target_index;
            }
        }

        /// <summary>
        /// 計算兩件自已的交集
        /// </summary>
        /// <param name="target_Lines"> A條線的集合 </param>
        /// <param name="target_I"> 交點 </param>
        /// <param name="target_t"> 交點於A線段的比例 </param>
        /// <returns> 相交的target_Lines線段Index </returns>
        internal static List<int> GetIntersectionItself(PointF[] target_Lines, ref List<PointF> target_I, ref List<float> target_t)
        {
            List<int> target_index = new List<int>();
            // Output lists are replaced, as in the two-polyline overload.
            target_I = new List<PointF>();
            target_t = new List<float>();
            try
            {
                // plist is the same polyline as target_Lines, so every segment is compared with
                // every other segment of the same line.
                List<PointF> plist = new List<PointF>(target_Lines);
                for (int i = 1; i < target_Lines.Length; i++)
                {
                    PointF tP1 = target_Lines[i - 1];
                    PointF tP2 = target_Lines[i];

                    for (int j = 1; j < plist.Count; j++)
                    {
                        // Skips a segment paired with itself or a direct neighbour; those share an
                        // endpoint and would always report it. Both loops cover all segments, so a
                        // crossing pair is visited in both orders.
                        if (Math.Abs(j - i) > 1)
                        {
                            PointF P1 = plist[j - 1];
                            PointF P2 = plist[j];
                            PointF Inp = PointF.Empty;

                            // 如果兩線有交點
                            if (GetIntersection(tP1, tP2, P1, P2, out Inp))
                            {
                                // 如果交點為起訖點, 則交點為起訖點
                                if (!IsTheSamePoint(Inp, tP2, "0.00"))
                                {
                                    // Recording rules match the two-polyline overload: the index
                                    // is into target_Lines and t is the fraction along that
                                    // segment.
                                    target_index.Add(i - 1);
                                    target_t.Add(Convert.ToSingle(GetTwoPointDistance(tP1, Inp) / GetTwoPointDistance(tP1, tP2)));
                                }
                                else
                                {
                                    // An end-vertex hit counts as t=0 on the next segment.
                                    target_index.Add(i);
                                    target_t.Add(0);
                                }
                                target_I.Add(Inp);
                                // Skips the next inner segment when the hit is its shared start
                                // vertex.
                                if (IsTheSamePoint(Inp, P2, "0.00"))
                                    j++;   // 跳過這條線段，避免交點重複計算
                            }
                        }
                    }
                }
                return target_index;
            }
            catch
            {
                return target_index;
            }
        }

        /// <summary>
        /// 取得兩線交點(不包懊兩線端點)
        /// </summary>
        /// <param name="P1_1"> A線端點 </param>
        /// <param name="P1_2"> A線端點 </param>
        /// <param name="P2_1"> B線端點 </param>
        /// <param name="P2_2"> B線端點 </param>
        /// <param name="I"> 交點 </param>
        /// <returns> 是否有交點 </returns>
        internal static bool GetIntersectionWithoutNode(PointF P1_1, PointF P1_2, PointF P2_1, PointF P2_2, out PointF I)
        {
            I = PointF.Empty;
            try
            {
                // Same rotate-and-interpolate test as the bool GetIntersection, except that any
                // contact at a segment endpoint returns false.
                float x = P1_1.X;
                float y = P1_1.Y;
                float v = P1_2.X;
                float w = P1_2.Y;
                float r = P2_1.X;
                float s = P2_1.Y;
                float q = P2_2.X;
                float t = P2_2.Y;

                // 如果兩線段起訖點都重疊之, 回傳false
                if ((x == v && y == w) || (r == q && s == t))
                    return false;

                // 如果兩線段的起始點重疊, 回傳以該點為交點, 線段畫筆寬度將遮住起始點, 回傳true
                // 如果兩線段的結束點重疊, 回傳以該點為交點, 線段畫筆寬度將遮住結束點, 回傳true
                if (x == r && y == s || x == q && y == t)
                {
                    I = new PointF(x, y);
                    return false;
                }
                else if (v == r && w == s || v == q && w == t)
                {
                    I = new PointF(v, w);
                    return false;
                }
                // Move the origin to the first endpoint of the first line
                v -= x;
                w -= y;
                r -= x;
                s -= y;
                q -= x;
                t -= y;

                // Rotation into A's frame and the crossing computation below match the bool
                // GetIntersection step for step.
                double ab_length = Math.Sqrt(v * v + w * w);
                double sin = v / ab_length;
                double cos = w / ab_length;
                double rv = r * sin + s * cos;
                s = Convert.ToSingle(Convert.ToDouble(s) * sin - Convert.ToDouble(r) * cos);
                r = Convert.ToSingle(rv);
                rv = Convert.ToSingle(Convert.ToDouble(q) * sin + Convert.ToDouble(t) * cos);
                t = Convert.ToSingle(Convert.ToDouble(t) * sin - Convert.ToDouble(q) * cos);
                q = Convert.ToSingle(rv);

                // 如果兩線起始於終點皆位於該線兩側, 則兩線有交點
                // 如果兩線起始於終點其中一個位於該線上, 則代表兩端點其中之一位於另一條線上, 回傳true
                // 否則兩線沒交點
                if (s < 0 && t < 0 || (s >= 0 && t >= 0))
                    return false;
                // Where B crosses A's axis, by interpolation on the perpendicular offsets.
                double line_xt = q + (r - q) * t / (t - s);

                // 如果線交點不位於該線段起始於終點之間, 回傳false
                if (line_xt < 0 || line_xt > ab_length)
                    return false;
                double x1 = x + line_xt * sin;
                double y1 = y + line_xt * cos;
                I = new PointF(Convert.ToSingle(x1), Convert.ToSingle(y1));

                if (I.X.ToString("0.00") == P1_1.X.ToString("0.00") && I.Y.ToString("0.00") == P1_1.Y.ToString("0.00") ||
                    I.X.ToString("0.00") == P1_2.X.ToString("0.00") && I.Y.ToString("0.00") == P1_2.Y.ToString("0.00") ||
                    I.X.ToString("0.00") == P2_1.X.ToString("0.00") && I.Y.ToString("0.00") == P2_1.Y.ToString("0.00") ||
                    I.X.ToString("0.00") == P2_2.X.ToString("0.00") && I.Y.ToString("0.00") == P2_2.Y.ToString("0.00"))
                    return false;
                // True only for a crossing strictly inside both segments by this tolerance.
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 檢查點P是否在簡單多邊形或是曲線(可容許一點誤差)線上
        /// </summary>
        /// <param name="BC"> 線條座標集合 </param>
        /// <param name="P"> 要判斷的端點 </param>
        /// <param name="thres_d"> 判斷的距離 </param>
        /// <returns> 點線的index </returns>
        internal static int CheckPointIsOnLine(List<PointF> lines, PointF P, float thres_d = 1)
        {
            // Returns the index of a vertex equal to P, else the start index of the first segment
            // within thres_d of P, else −1. An empty list gives −1.
            try
            {
                // 如果線條包含該點
                int Index = lines.IndexOf(P);
                // An exact vertex match returns that vertex's index before any segment test.
                if (Index >= 0)
                    return Index;

                // 計算每條線段與端點之間的距離
                for (int i = 1; i < lines.Count; i++)
                {
                    // Segments whose ends are the same point under IsTheSamePoint with "" are
                    // skipped, since no segment direction exists.
                    PointF SP = lines[i - 1];
                    PointF EP = lines[i];

                    // 計算線的起訖點不同
                    if (!IsTheSamePoint(SP, EP, ""))
                    {
                        // 如果通過誤差內的所有線都不在允許誤差值之內
                        // 判斷該點不在線條上
                        if (CheckPointIsOnLine(SP, EP, P, thres_d))
                            return i - 1;
                    }
                }

                // No segment was close enough.
                return -1;
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// 判斷點是否於兩端點之線段上(誤差值允許)
        /// </summary>
        /// <param name="P1"> 線段結束點之一 </param>
        /// <param name="P2"> 線段結束點之一 </param>
        /// <param name="P"> 端點 </param>
        /// <param name="thres_d"> 容許距離 </param>
        internal static bool CheckPointIsOnLine(PointF P1, PointF P2, PointF P, float thres_d)
        {
            // Endpoints are rounded to two decimals by formatting and parsing, both in the current
            // culture, before the slope is taken. The perpendicular foot uses the unrounded
            // endpoints.
            try
            {
                // 將起始點的座標位數縮短 *四捨五入
                float p1_x = float.Parse(P1.X.ToString("0.00"));
                float p1_y = float.Parse(P1.Y.ToString("0.00"));
                float p2_x = float.Parse(P2.X.ToString("0.00"));
                float p2_y = float.Parse(P2.Y.ToString("0.00"));

                // 將線的斜率換算成方程式
                double Slope = ConvertToSlope(new PointF(p1_x, p1_y), new PointF(p2_x, p2_y));

                // 取得法線方程式的斜率
                double Normal_Slope = -1 / Slope;
                // Normal_Slope is −1/Slope: a slope of 0 gives an infinite normal and an infinite
                // slope gives 0, which selects the matching branches in GetIntersection.
                PointF Intersection_NSP = PointF.Empty;

                // 求兩線交點 NSP : 法線起訖點 P : 端點
                bool isIntersection = GetIntersection(P1, P2, P, Normal_Slope, out Intersection_NSP);

                // 如果法線那條線與端點所交於端點上, 則此端點在此線上
                if (isIntersection && IsTheSamePoint(Intersection_NSP, P, "0.0"))
                    return true;

                // 如果要判斷的端點正好在線條上
                float distance = float.Parse(GetPointToLineDistance(P, P1, P2).ToString("0.00"));
                // Needs both the foot of the perpendicular inside the segment and a distance,
                // rounded to two decimals, of at most thres_d. E.g. P1(0,0), P2(10,0), P(5,0.8),
                // thres_d 1 give foot (5,0) and distance 0.8, so the result is true.
                if (isIntersection && distance <= thres_d)
                    return true;

                // Either the foot of the perpendicular lies beyond the segment ends, or the point
                // is too far from the line.
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 判斷點是否於兩端點之線段上(誤差值不允許)
        /// </summary>
        /// <param name="P1"> 線段結束點之一 </param>
        /// <param name="P2"> 線段結束點之一 </param>
        /// <param name="P"> 端點 </param>
        /// <param name="sidevalue"> 點與線位置對應關係:0,正值ON or OUT </param>
        internal static bool CheckPointIsOnLine(PointF P1, PointF P2, PointF P, out float sidevalue)
        {
            // sidevalue stays 999 when P is not found collinear or an exception occurs; 0 means on
            // the segment and a positive value means beyond an end.
            sidevalue = 999;
            try
            {
                // 將線的斜率換算成方程式
                float Slope = (P1.Y - P2.Y) / (P1.X - P2.X);
                // Exact match with either endpoint is on the segment with no further test.
                if (P == P1 || P == P2)
                {
                    sidevalue = 0;
                    return true;
                }
                // Slopes from P to each endpoint. Float division makes vertical pairs ±infinity
                // instead of throwing.
                float slope_1 = (P1.Y - P.Y) / (P1.X - P.X);
                float slope_2 = (P2.Y - P.Y) / (P2.X - P.X);

                // Collinear if all three slopes match at two decimals, or if all three are
                // infinite, meaning a vertical line through P.
                if (slope_1.ToString("0.00") == slope_2.ToString("0.00") && slope_2.ToString("0.00") == Slope.ToString("0.00") || float.IsInfinity(slope_1) && float.IsInfinity(slope_2) && float.IsInfinity(Slope))
                {
                    // The normal slope through P splits the line; endpoints on opposite sides of
                    // it mean P lies between them. A vertical line gives 0 here, and a horizontal
                    // one gives −infinity.
                    float normal_Slope = -1 * (1 / Slope);

                    float p1_v, p2_v;

                    // 做以此資料處理
                    if (normal_Slope == 0)
                    {
                        // The segment is vertical, so comparing Y values places each endpoint
                        // above or below P.
                        p1_v = P.Y - P1.Y;
                        p2_v = P.Y - P2.Y;
                        sidevalue = p1_v;
                    }
                    else if (float.IsInfinity(normal_Slope))
                    {
                        // The segment is horizontal, so comparing X values places each endpoint
                        // left or right of P.
                        p1_v = P.X - P1.X;
                        p2_v = P.X - P2.X;
                        sidevalue = p1_v;

                    }
                    else
                    {
                        // Signed side of each endpoint relative to the normal through P. E.g.
                        // P1(0,0), P2(4,4), P(1,1) give normal −1, p1_v=2 and p2_v=−6.
                        p1_v = normal_Slope * (P1.X - P.X) - (P1.Y - P.Y);
                        p2_v = normal_Slope * (P2.X - P.X) - (P2.Y - P.Y);
                        // This value is replaced by the rounded product below before the method
                        // returns.
                        sidevalue = p1_v * p2_v;
                    }


                    // 如果法線那條線與端點所交於端點上, 則此端點在此線上
                    float p1p2 = float.Parse((p1_v * p2_v).ToString("0.0000"));

                    // A product of 0 or less means the endpoints straddle P, as in 2·(−6)=−12. For
                    // P(5,5) it is 10·2=20, so false is returned with sidevalue 20.
                    if (p1p2 <= 0)
                    {
                        sidevalue = 0;
                        return true;
                    }
                    else
                        sidevalue = p1p2;

                    return false;
                }
                // Not collinear: false, with sidevalue left at 999.
                return false;
            }
            catch
            {
                return false;
            }

        }

        /// <summary>
        /// 判斷P點是否位於線段範圍內
        /// </summary>
        /// <param name="normal_S"> 線段法線的斜率 </param>
        /// <param name="knot1"> 線段起訖點 </param>
        /// <param name="knot2"> 線段起訖點 </param>
        /// <param name="P"> 端點 </param>
        /// <returns></returns>
        internal static bool CheckPointIsInLineArea(double normal_S, PointF knot1, PointF knot2, PointF P)
        {
            try
            {
                // Tests whether P lies between the two parallel lines of slope normal_S through
                // knot1 and knot2. Distance from the segment itself is not checked.
                float p1_v, p2_v;

                // 做以此資料處理
                if (normal_S == 0)
                {
                    // A normal slope of 0 means horizontal boundary lines, so only Y is compared.
                    p1_v = P.Y - knot1.Y;
                    p2_v = P.Y - knot2.Y;
                }
                else if (double.IsInfinity(normal_S))
                {
                    // Infinite normal slope means vertical boundaries. E.g. knot1(0,0),
                    // knot2(4,0), P(2,7) give 2 and −2, so the result is true whatever P.Y is.
                    p1_v = P.X - knot1.X;
                    p2_v = P.X - knot2.X;
                }
                else
                {
                    // p1_v and p2_v are the signed offsets of P from each boundary line; opposite
                    // signs place P between them.
                    p1_v = Convert.ToSingle(normal_S) * (P.X - knot1.X) - (P.Y - knot1.Y);
                    p2_v = Convert.ToSingle(normal_S) * (P.X - knot2.X) - (P.Y - knot2.Y);
                }

                // A product of 0 or less includes P lying exactly on a boundary.
                if (p1_v * p2_v <= 0)
                    return true;

                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 取得點到線的距離
        /// </summary>
        /// <param name="P"> 該點 </param>
        /// <param name="P1"> 線條起訖點 </param>
        /// <param name="P2"> 線條起訖點 </param>
        /// <returns></returns>
        internal static double GetPointToLineDistance(PointF P, PointF P1, PointF P2)
        {
            // Distance from P to the infinite line through P1 and P2, not to the segment.
            try
            {
                // The slope is computed in float and then widened; equal endpoints give NaN, which
                // reaches the general formula and returns NaN.
                double r_v;

                // 取得P1~P2的斜率
                double Slope = (P1.Y - P2.Y) / (P1.X - P2.X);

                // A vertical line measures X difference only; a horizontal one measures Y
                // difference only.
                if (double.IsInfinity(Slope))
                    r_v = Math.Abs(P.X - P1.X);

                else if (Slope == 0)
                    r_v = Math.Abs(P.Y - P1.Y);

                else
                    r_v = Math.Abs(-1 * Slope * P.X + P.Y - (-1 * Slope * P1.X + P1.Y)) / Math.Sqrt(Slope * Slope + 1);

                // General case is |−m·x+y−c|/√(m²+1). E.g. line (0,0)-(2,2) and P(2,0) give 2/√2 ≈
                // 1.414.
                return r_v;
            }
            catch (Exception ex)
            {
                // Rethrows with the method name prefixed to the original message.
                throw new Exception("GetPointToLineDistance:" + ex.Message);
            }
        }

        /// <summary>
        /// 取得點到線的距離 (重載:需要的參數為不同類別,但為同一函式的強制轉換)
        /// </summary>
        /// <param name="P"> 該點 </param>
        /// <param name="S_P"> 線上一點 </param>
        /// <param name="S"> 線的斜率 </param>
        /// <returns></returns>
        internal static double GetPointToLineDistance(PointF P, PointF S_P, double S)
        {
            // Same distance formula as the two-point overload, with the line given directly by a
            // point and a slope.
            try
            {
                double r_v;

                // An infinite slope of either sign is treated as a vertical line through S_P.
                if (double.IsInfinity(S))
                    r_v = Math.Abs(P.X - S_P.X);

                else if (S == 0)
                    r_v = Math.Abs(P.Y - S_P.Y);

                else
                    r_v = Math.Abs(-1 * S * P.X + P.Y - (-1 * S * S_P.X + S_P.Y)) / Math.Sqrt(S * S + 1);

                return r_v;
            }
            catch (Exception ex)
            {
                throw new Exception("GetPointToLineDistance : " + ex.Message);
            }
        }

        /// <summary>
        /// 取得多邊形面積
        /// </summary>
        /// <param name="linepoints"> 多邊形端點集合(逆時針) </param>
        /// <returns></returns>
        internal static float GetPolygonArea(List<PointF> linepoints)
        {
            // Shoelace area: sums the signed triangle areas between a fixed reference point and
            // each edge, closing the polygon back to the first point.
            try
            {
                // The reference point is the origin, so each term reduces to (P1.X·P2.Y −
                // P2.X·P1.Y)/2.
                PointF num = new PointF(0, 0);
                PointF P1, P2;
                float R_v = 0;

                // Runs one step past the last index to add the closing edge; an empty list adds
                // nothing and returns 0.
                for (int i = 1; i <= linepoints.Count; i++)
                {
                    // The final step pairs the last point with the first.
                    if (i == linepoints.Count)
                    {
                        P1 = linepoints[linepoints.Count - 1];
                        P2 = linepoints[0];
                    }
                    else
                    {
                        P1 = linepoints[i - 1];
                        P2 = linepoints[i];
                    }

                    // E.g. the square (0,0),(2,0),(2,2),(0,2) gives terms 0, 2, 2, 0, for an area
                    // of 4.
                    R_v += (num.X * P1.Y - num.X * P2.Y - P1.X * num.Y + P1.X * P2.Y + P2.X * num.Y - P2.X * P1.Y) * 0.5f;
                }

                // The absolute value makes clockwise and counterclockwise input give the same
                // area.
                return Convert.ToSingle(Math.Abs(R_v));
            }
            catch (Exception ex)
            {
                throw new Exception("GetPolygonArea : " + ex.Message);
            }
        }

        /// <summary>
        /// 取得兩點之間的距離
        /// </summary>
        /// <param name="P1"> 點1 </param>
        /// <param name="P2"> 點2 </param>
        /// <returns></returns>
        internal static double GetTwoPointDistance(PointF P1, PointF P2)
        {
            try
            {
                // Euclidean distance, e.g. (0,0) and (3,4) give 5.
                return Math.Sqrt((P1.X - P2.X) * (P1.X - P2.X) + (P1.Y - P2.Y) * (P1.Y - P2.Y));
            }
            catch (Exception ex)
            {
                throw new Exception("GetTwoPointDistance : " + ex.Message);
            }
        }

        /// <summary>
        /// 取得兩點之間的距離
        /// </summary>
        /// <param name="P1"> 點1 </param>
        /// <param name="P2"> 點2 </param>
        /// <returns></returns>
        internal static double GetTwoPointDistance(ControlPoint P1, ControlPoint P2)
        {
            try
            {
                // Same distance using ControlPoint's x and y members.
                return Math.Sqrt((P1.x - P2.x) * (P1.x - P2.x) + (P1.y - P2.y) * (P1.y - P2.y));
            }
            catch (Exception ex)
            {
                throw new Exception("GetTwoPointDistance : " + ex.Message);
            }
        }

        /// <summary>
        ///  取得貝茲曲線路徑和整體貝茲曲線的區域
        /// </summary>
        /// <param name="BCs"> 貝茲曲線集合 </param>
        /// <param name="GP"> 貝茲曲線路徑 </param>
        /// <param name="reg"> 貝茲曲線或內的座標集合 </param>
        internal static void GetBeziersRegion(List<List<PointF>> BCs, int zoom_scale, 
            ref GraphicsPath GP, ref GraphicsPath big_GP, ref Region reg, ref Region big_reg)
        {
            // Only lists for which IsClosedLoop holds are used. Each list goes to
            // GraphicsPath.AddBeziers, which requires 3n+1 points, so other counts throw and end
            // the method in the empty catch.
            try
            {
                GP = new GraphicsPath();    // 貝茲曲線路徑的座標集合(1:等比例縮放 0) 
                big_GP = new GraphicsPath();    // 貝茲曲線路徑的座標集合(1:較大比例縮放)
                // The first closed curve forms the outer region and every later one is cut out of
                // it.
                bool init = true;

                // 計算每條貝茲曲線區域
                for (int i = 0; i < BCs.Count; i++)
                {
                    // 不是閉合曲線就跳過
                    if (!IsClosedLoop(BCs[i]))
                        continue;

                    // 取得貝茲曲線的路徑
                    GP.Reset();
                    // GP holds only the current curve while its region is built or excluded.
                    GP.AddBeziers(BCs[i].ToArray());
                    GP.CloseFigure();

                    // big_GP is the same curve scaled through ConvertToPointFListWithScale by
                    // zoom_scale, giving the second, larger copy.
                    big_GP.Reset();
                    big_GP.AddBeziers(ConvertToPointFListWithScale(BCs[i], zoom_scale).ToArray());
                    big_GP.CloseFigure();

                    // 初次進來為貝茲曲線路徑
                    if (init)
                    {
                        // If no list is closed, reg and big_reg keep whatever the caller passed
                        // in.
                        reg = new Region(GP);
                        big_reg = new Region(big_GP);
                        init = false;
                    }
                    // 之後進來的曲線路徑,表面其為內超線,所以該區域為凹洞,需從大曲線中扣除
                    else
                    {
                        // Later closed curves are subtracted as holes from both regions.
                        reg.Exclude(GP);
                        big_reg.Exclude(big_GP);
                    }
                }

                // 重設路徑
                GP.Reset();
                // The paths are rebuilt from scratch so that on return they hold every closed
                // outline together.
                big_GP.Reset();

                // 取得整個牆面面積
                // 包括內牆和外牆
                for (int i = 0; i < BCs.Count; i++)
                {
                    // 不是閉合曲線就跳過
                    if (!IsClosedLoop(BCs[i]))
                        continue;

                    // Each curve is added as its own closed figure, giving the outline tests in
                    // GetValidLineNodes every outer and inner boundary.
                    GP.AddBeziers(BCs[i].ToArray());
                    GP.CloseFigure();

                    big_GP.AddBeziers(ConvertToPointFListWithScale(BCs[i], zoom_scale).ToArray());
                    big_GP.CloseFigure();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// 依牆面切割線條(有無那個區段在牆面內)
        /// </summary>
        /// <param name="BP"> 牆面座標集合 </param>
        /// <param name="Node"> 線段起訖點 </param>
        /// <param name="returnState"> 回傳型態 </param>
        /// <param name="State"> 線段在牆面上的狀態 </param>
        /// <returns></returns>
        internal static List<List<NodeInBC>> GetValidLineNodes(List<List<PointF>> BCs, List<NodeInBC> Node, LineSectionState returnState, ref List<LineSectionState> State)
        {
            // Builds the regions from BCs with a scale of 2, then classifies each segment of Node
            // through the path-and-region overload.
            List<List<NodeInBC>> r_v = new List<List<NodeInBC>>();
            try
            {
                // 用於判斷線條是否在牆面上路徑
                GraphicsPath GP = new GraphicsPath();
                // GP and big_GP are replaced inside GetBeziersRegion.
                GraphicsPath big_GP = new GraphicsPath();


                // 大於 1 的目的在於： 增加圖片的細緻程度
                int zoom_scale = 2;
                // A new Region covers the whole plane, so MakeEmpty below ensures that with no
                // closed curve every point tests as outside.
                Region reg = new Region();
                Region big_reg = new Region();
                reg.MakeEmpty();
                big_reg.MakeEmpty();
                // Must run before classification, because the overload below only reads these
                // paths and regions.
                GetBeziersRegion(BCs, zoom_scale, ref GP, ref big_GP, ref reg, ref big_reg);
                // Results and State come back as parallel lists.
                r_v = GetValidLineNodes(GP, big_GP, reg, big_reg, zoom_scale, Node, returnState, ref State);
                return r_v;
            }
            catch
            {
                return r_v;
            }
        }

        /// <summary>
        /// 依牆面切割線條(有無那個區段在牆面內)
        /// </summary>
        /// <param name="BP"> 牆面座標集合 </param>
        /// <param name="Node"> 線段起訖點 </param>
        /// <param name="returnState"> 回傳型態 </param>
        /// <param name="State"> 線段在牆面上的狀態 </param>
        /// <returns></returns>
        internal static List<List<NodeInBC>> GetValidLineNodes(GraphicsPath GP, GraphicsPath big_GP, Region reg, Region big_reg, int zoom_scale, List<NodeInBC> Node, LineSectionState returnState, ref List<LineSectionState> State)
        {
            // Classifies each segment Node[i−1]→Node[i] as IN, ON or OUT, then returns the
            // segments allowed by returnState, each as a new two-node list.
            List<List<NodeInBC>> r_v = new List<List<NodeInBC>>();
            // State is replaced and stays parallel to the returned list.
            State = new List<LineSectionState>();
            try
            {
                // 線條拆成兩段
                // 判斷各線段是否有在牆面上
                List<string> S = new List<string>();
                // A 1-pixel pen sets the tolerance for the IsOutlineVisible tests.
                Pen P = new Pen(Color.Black, 1);
                // S[i−1] ends up holding the class of segment i−1.
                for (var i = 1; i < Node.Count; i++)
                {
                    bool TANPoint = false;
                    // A segment touching a node flagged IsTANPoint is treated specially when its
                    // midpoint sits on an outline.
                    if (Node[i - 1].IsTANPoint || Node[i].IsTANPoint)
                        TANPoint = true;


                    // The midpoint stands for the whole segment; the scaled copy is tested against
                    // the larger path.
                    PointF lineforeP = GetMiddlePoint(Node[i - 1].P, Node[i].P);
                    PointF lineforeP2 = new PointF(lineforeP.X * zoom_scale, lineforeP.Y * zoom_scale);

                    // 如果線段在路徑的外線或內線上
                    // 則該線段視為"ON"
                    if (GP.IsOutlineVisible(lineforeP, P) || big_GP.IsOutlineVisible(lineforeP2, P))
                    {
                        // 如果線段中含有切線的點
                        // 代表該線段是由於取切點而產生, 所以該線段視為"IN"
                        if (TANPoint)
                        {
                            // On an outline with an IsTANPoint node, the segment counts as IN.
                            S.Add("IN");
                        }
                        // 將中點換算成遞迴
                        // 判斷中點拆成兩線段上的兩中點
                        // 若有一個線段的兩個中點都不是"IN" 則視為"ON"
                        else
                        {
                            // Otherwise the quarter points on each side of the midpoint are
                            // classified separately.
                            PointF FMP = GetMiddlePoint(Node[i - 1].P, lineforeP);
                            PointF BMP = GetMiddlePoint(lineforeP, Node[i].P);

                            // Scaled quarter points for testing against big_reg and big_GP.
                            PointF FMP2 = new PointF(FMP.X * zoom_scale, FMP.Y * zoom_scale);
                            PointF BMP2 = new PointF(BMP.X * zoom_scale, BMP.Y * zoom_scale);

                            // Being inside either region wins over lying on the scaled outline.
                            string FMP_State = "", BMP_State = "";
                            // Front quarter point state.
                            if (reg.IsVisible(FMP) || big_reg.IsVisible(FMP2))
                                FMP_State = "IN";
                            else if (big_GP.IsOutlineVisible(FMP2, P))
                                FMP_State = "ON";
                            else
                                FMP_State = "OUT";

                            // Back quarter point state, using the same order of tests.
                            if (reg.IsVisible(BMP) || big_reg.IsVisible(BMP2))
                                BMP_State = "IN";
                            else if (big_GP.IsOutlineVisible(BMP2, P))
                                BMP_State = "ON";
                            else
                                BMP_State = "OUT";

                            // Both IN gives IN; any mix of IN and ON gives ON; any OUT gives OUT.
                            // E.g. IN with ON gives ON.
                            if (FMP_State == "IN" && BMP_State == "IN")
                                S.Add("IN");
                            else if ((FMP_State == "ON" || FMP_State == "IN") && (BMP_State == "ON" || BMP_State == "IN"))
                                S.Add("ON");
                            else
                                S.Add("OUT");
                        }
                    }
                    else
                    {
                        // When the midpoint is on neither outline, only the unscaled region
                        // decides between IN and OUT.
                        if (reg.IsVisible(lineforeP))
                            S.Add("IN");
                        else
                            S.Add("OUT");
                    }
                }

                // 加入線段都在牆面上的列表
                for (var i = 0; i < S.Count; i++)
                {
                    // S[i] describes Node[i]→Node[i+1]. In LineSection_IN mode only IN segments
                    // are returned.
                    if (returnState == LineSectionState.LineSection_IN && S[i] == "IN")
                    {
                        List<NodeInBC> l = new List<NodeInBC>();

                        // Adjacent kept segments are not merged; each result holds exactly two
                        // nodes.
                        l.Add(new NodeInBC(Node[i]));
                        l.Add(new NodeInBC(Node[i + 1]));
                        r_v.Add(l);
                        State.Add(LineSectionState.LineSection_IN);
                        continue;
                    }
                    // LineSection_INON mode keeps IN and ON segments and records which one in
                    // State. Any other returnState returns nothing.
                    if (returnState == LineSectionState.LineSection_INON)
                    {
                        if (S[i] == "IN" || S[i] == "ON")
                        {
                            List<NodeInBC> l = new List<NodeInBC>();
                            l.Add(new NodeInBC(Node[i]));
                            l.Add(new NodeInBC(Node[i + 1]));
                            r_v.Add(l);
                            if (S[i] == "IN")
                                State.Add(LineSectionState.LineSection_IN);
                            else
                                State.Add(LineSectionState.LineSection_ON);
                        }
                    }
                }
                // r_v[k] pairs with State[k].
                return r_v;
            }
            catch
            {
                return r_v;
            }
        }

        /// <summary>
        /// 取得合法的線段(多個線段版)
        /// </summary>
        /// <param name="GP"></param>
        /// <param name="big_GP"></param>
        /// <param name="reg"></param>
        /// <param name="big_reg"></param>
        /// <param name="zoom_scale"></param>
        /// <param name="thres_d"></param>
        /// <param name="NodePath"></param>
        /// <returns></returns>
        internal static List<LineSectionState> GetValidLineNodes(GraphicsPath GP, GraphicsPath big_GP, Region reg, Region big_reg, int zoom_scale, double thres_d, List<List<PointF>> NodePath)
        {
            // Gives one state per path in NodePath, judged by majority over sampled points.
            List<LineSectionState> State = new List<LineSectionState>();

            // Prefilling with None keeps State aligned with NodePath even if an exception stops
            // the loop.
            for (var i = 0; i < NodePath.Count; i++)
                State.Add(LineSectionState.LineSection_None);

            try
            {
                // The 1-pixel pen gives the outline tolerance.
                Pen P = new Pen(Color.Black, 1);
                // 檢查每條線段
                for (int n = 0; n < NodePath.Count; n++)
                {
                    // Each path is classified on its own; counters restart for every path.
                    List<PointF> Node = NodePath[n];

                    // A path of k points yields 2k−1 samples, counting each point and each
                    // midpoint between neighbours.
                    int TotalNum = 0;
                    int Num_In = 0, Num_On = 0, Num_Out = 0;

                    // 從此線段開始撈檢查線段起訖點是否又在牆面內、外...
                    PointF prePoint = PointF.Empty;
                    PointF prePoint2 = PointF.Empty;

                    // 是否要計算中點
                    bool nextMiddlePoint = false;
                    // Set to true here, so the midpoint between every pair of neighbours is always
                    // sampled.
                    nextMiddlePoint = true;

                    // 檢查此線段一共幾個分點
                    for (int i = 0; i < Node.Count; i++)
                    {
                        // Each sample tests ON first, then IN, then OUT, against both the given
                        // and the scaled shapes.
                        PointF curPoint = Node[i];
                        PointF curPoint2 = new PointF(curPoint.X * zoom_scale, curPoint.Y * zoom_scale);

                        // 計算前一點與此點之中點的狀態
                        if (i > 0 && nextMiddlePoint)
                        {
                            // Midpoint between the previous point and this one.
                            PointF lineforeP = GetMiddlePoint(prePoint, curPoint);
                            PointF lineforeP2 = new PointF(lineforeP.X * zoom_scale, lineforeP.Y * zoom_scale);

                            // Being on an outline takes priority over being inside a region.
                            if (GP.IsOutlineVisible(lineforeP, P) || big_GP.IsOutlineVisible(lineforeP2, P))
                                Num_On++;
                            else if (reg.IsVisible(lineforeP) || big_reg.IsVisible(lineforeP2))
                                Num_In++;
                            else
                                Num_Out++;

                            // Every midpoint sample adds one to the total.
                            TotalNum++;
                        }

                        // The point itself is classified the same way.
                        if (GP.IsOutlineVisible(curPoint, P) || big_GP.IsOutlineVisible(curPoint2, P))
                            Num_On++;
                        else if (reg.IsVisible(curPoint) || big_reg.IsVisible(curPoint2))
                            Num_In++;
                        else
                            Num_Out++;

                        // Every point sample adds one to the total.
                        TotalNum++;

                        prePoint = curPoint;
                        prePoint2 = curPoint2;  // 用來記錄放大的圖中的點
                    }

                    // An empty path takes no samples and stays None.
                    if (TotalNum > 0)
                    {
                        // 各狀態比率
                        float In_z = Convert.ToSingle(Num_In) / Convert.ToSingle(TotalNum);
                        float On_z = Convert.ToSingle(Num_On) / Convert.ToSingle(TotalNum);
                        float Out_z = Convert.ToSingle(Num_Out) / Convert.ToSingle(TotalNum);

                        // IN wins when it is at least ON and above OUT; a tie with ON gives INON.
                        // E.g. 2 IN, 2 ON and 1 OUT give INON.
                        if (In_z >= On_z && In_z > Out_z)
                        {
                            // Exactly equal IN and ON shares are reported as INON.
                            if (In_z == On_z)
                                State[n] = LineSectionState.LineSection_INON;
                            else
                                State[n] = LineSectionState.LineSection_IN;
                        }
                        else if (On_z > In_z && On_z > Out_z || (On_z + In_z > Out_z))
                            State[n] = LineSectionState.LineSection_ON;
                        else if (Out_z > On_z && Out_z > In_z)
                            State[n] = LineSectionState.LineSection_OUT;
                    }
                }
                return State;
            }
            catch
            {
                return State;
            }
        }

        /// <summary>
        /// 取得合法的線段(單一線段版)
        /// </summary>
        /// <param name="BP"> 牆面的座標集合 </param>
        /// <param name="Node"> 線段的端點 </param>
        /// <returns> 包在牆面上的線段 </returns>
        internal static List<LineSectionState> GetValidLineNodes(GraphicsPath GP, GraphicsPath big_GP, Region reg, Region big_reg, int zoom_scale, double thres_d, List<PointF> Node)
        {

            // One state per point in Node, classified ON, then IN, then OUT, like the samples of
            // the multi-path overload.
            List<LineSectionState> State = new List<LineSectionState>();

            try
            {
                Pen P = new Pen(Color.Black, 1);

                // 檢查每個端點是否在牆面內、外...
                for (var i = 0; i < Node.Count; i++)
                {
                    // Each point is also scaled by zoom_scale for the big_GP and big_reg tests.
                    PointF curPoint = Node[i];
                    PointF curPoint2 = new PointF(curPoint.X * zoom_scale, curPoint.Y * zoom_scale);
                    // An outline hit on either the given or the scaled path counts as ON.
                    if (GP.IsOutlineVisible(curPoint, P) || big_GP.IsOutlineVisible(curPoint2, P))
                        State.Add(LineSectionState.LineSection_ON);
                    else if (reg.IsVisible(curPoint) || big_reg.IsVisible(curPoint2))
                        State.Add(LineSectionState.LineSection_IN);
                    else
                        State.Add(LineSectionState.LineSection_OUT);
                }
                // On exception the states computed so far are returned.
                return State;
            }
            catch
            {
                return State;
            }
        }

        /// <summary>
        /// 取得P點於線條的位置
        /// </summary>
        /// <param name="BC"></param>
        /// <param name="Point"></param>
        /// <param name="Node"></param>
        /// <returns></returns>
        internal static bool GetLocationOnLine_Point(List<PointF> lines, PointF P, float thres_d, ref NodeInBC Node)
        {
            // Node is reset first, so a false result leaves a default NodeInBC.
            Node = new NodeInBC();
            try
            {
                // 計算每條線段與端點之間的距離
                for (int i = 1; i < lines.Count; i++)
                {
                    // 如果通過誤差內的所有線都不在允許誤差值之內
                    // 判斷該點不在線條上
                    if (CheckPointIsOnLine(lines[i - 1], lines[i], P, thres_d))
                    {
                        // 於那一線段
                        float Percent = Convert.ToSingle(GetTwoPointDistance(lines[i - 1], P) / GetTwoPointDistance(lines[i - 1], lines[i]));
                        // The first matching segment wins. Percent uses the straight distance to
                        // P, not to its perpendicular foot: segment (0,0)-(10,0) and P(2.5,0.5)
                        // give about 2.55/10 = 0.255. NodeInBC is built with −1, the segment
                        // index, that fraction and P.
                        Node = new NodeInBC(-1, i - 1, Percent, P);
                        return true;
                    }
                }

                // No segment lies within thres_d of P.
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 公分轉換為像素
        /// </summary>
        /// <param name="L"> 長度 </param>
        /// <returns></returns>
        internal static double ConvertToPixel(double L)
        {
            // Takes the horizontal resolution from a Graphics created over a new 1×1 Bitmap.
            System.Drawing.Bitmap b = new System.Drawing.Bitmap(1, 1);
            System.Drawing.Graphics g = Graphics.FromImage(b);
            // E.g. L=254 at 96 DPI gives 96.
            return L / 254 * Convert.ToDouble(g.DpiX);
        }
    }
}
