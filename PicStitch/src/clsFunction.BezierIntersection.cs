/*
 * Finds where cubic Bezier segments meet lines, other Bezier paths or themselves, and trims
 * self-crossing polylines. CubicEquationSolver turns one segment and a line through a point into a
 * cubic in t. It finds that cubic's roots in [0,1] by Newton iteration from three starts plus
 * deflation through solvequad, and returns up to three parameters with their curve points. The
 * GetIntersection overloads and TwoBezierExtend feed it segment by segment, while
 * TwoBezierIntersect flattens both curves with GraphicsPath and maps a crossing back to
 * parameters. The polyline helpers run as a fixed chain: point reduction, near-duplicate removal,
 * then repeated cutting of small loops at crossings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing; //PointF variable
using System.Drawing.Drawing2D;
using System.Windows;
using System.Windows.Forms;
using CommonLib;

namespace PicStitch
{
    public partial class clsFunction
    {
        /// <summary>
        /// Reads only CP[0] to CP[3] as one cubic segment; S is the slope of the line through P,
        /// with 0 meaning horizontal and infinity meaning vertical. The return value is the number
        /// of roots kept, at most three, and x and t hold that many valid entries at the front of
        /// three-slot arrays. Any exception gives 0 with both outputs null, so callers must check
        /// the count before indexing.
        /// </summary>
        internal static int CubicEquationSolver(PointF[] CP, double S, PointF P, out PointF[] x, out float[] t)
        {
            try
            {
                float a, b, c, d, e, h, p, q;
                PointF tmpP = new PointF();
                int rs = 0;
                PointF[] rx = new PointF[3];
                float[] rt = new float[3];
                Stack<float> stack_t = new Stack<float>();
                Stack<float> stack_f = new Stack<float>();
                int i, j;

                // A candidate root is accepted only when the cubic evaluated there, rounded to one
                // decimal, is within this distance of zero.
                float thresold = 0.2F;

                p = h = q = 0F;
                // Each branch fills a, b, c, d with power-basis coefficients of the curve
                // coordinate minus the point, so a root t in [0,1] puts B(t) on the line. For
                // control Y values 0, 3, 3, 0 and P.Y = 2: a = 0 + 9 - 9 + 0 = 0, b = 0 - 18 + 9 =
                // -9, c = 0 + 9 = 9, d = -2.
                if (S == 0)
                {
                    a = (-CP[0].Y + 3F * CP[1].Y - 3F * CP[2].Y + CP[3].Y);
                    b = (3F * CP[0].Y - 6F * CP[1].Y + 3F * CP[2].Y);
                    c = (-3F * CP[0].Y + 3F * CP[1].Y);
                    d = (CP[0].Y - P.Y);
                    // Negating all four coefficients leaves the roots unchanged; only the
                    // horizontal case makes the leading coefficient non-negative.
                    if (a < 0)
                    {
                        a = a * -1;
                        b = b * -1;
                        c = c * -1;
                        d = d * -1;
                    }
                }
                else if (double.IsInfinity(S))
                {
                    a = (-CP[0].X + 3F * CP[1].X - 3F * CP[2].X + CP[3].X);
                    b = (3F * CP[0].X - 6F * CP[1].X + 3F * CP[2].X);
                    c = (-3F * CP[0].X + 3F * CP[1].X);
                    d = (CP[0].X - P.X);
                }
                else
                {
                    // For the line y - P.Y = S(x - P.X) the equation is S(X(t) - P.X) - (Y(t) -
                    // P.Y) = 0, so each coefficient is S times the X coefficient minus the Y
                    // coefficient.
                    a = (System.Convert.ToSingle(S) * (-CP[0].X + 3F * CP[1].X - 3F * CP[2].X + CP[3].X)) - (-CP[0].Y + 3F * CP[1].Y - 3F * CP[2].Y + CP[3].Y);
                    b = (System.Convert.ToSingle(S) * (3F * CP[0].X - 6F * CP[1].X + 3F * CP[2].X)) - (3F * CP[0].Y - 6F * CP[1].Y + 3F * CP[2].Y);
                    c = (System.Convert.ToSingle(S) * (-3F * CP[0].X + 3F * CP[1].X)) - (-3F * CP[0].Y + 3F * CP[1].Y);
                    d = (System.Convert.ToSingle(S) * (CP[0].X - P.X)) - (CP[0].Y - P.Y);
                }

                // Newton iteration starts from both ends and the middle of the parameter range, so
                // separate roots can be reached from different starts.
                float[] ftried = { 1F, 0.5F, 0F };
                float[] fr = new float[3];

                for (i = 0; i < 3; i++)
                {
                    bool isexecond = false;
                    h = ftried[i];
                    // When d is zero, t = 0 is already an exact root because the segment's first
                    // point lies on the line; no iteration runs and the start value is kept as is.
                    if (d != 0)
                    {
                        for (int k = 0; k < 100; k++)
                        {
                            // Newton step h - f(h)/f'(h); the loop runs all 100 steps unless a
                            // step gives NaN, as 0/0 does.
                            p = h - ((a * h * h * h) + (b * h * h) + (c * h) + d) / ((3F * a * h * h) + (2F * b * h) + c);
                            if (!double.IsNaN(p))
                            {
                                h = p;
                                isexecond = true;
                            }
                            else
                                break;
                        }
                    }
                    // For the middle start a value is stored only when at least one step ran,
                    // otherwise fr keeps 0; the end starts 1 and 0 are stored even without
                    // iteration.
                    if (isexecond || (!isexecond && (ftried[i] == 1F || ftried[i] == 0F)))
                    {
                        fr[i] = System.Convert.ToSingle(h);
                        // Values within rounding of the range ends are snapped: h = 0.9996 formats
                        // as "1.000" and becomes 1, and h = -0.0004 gives 0.0004, formats as
                        // "0.000" and becomes 0, so near-end roots compare equal to the exact
                        // ends.
                        if (!double.IsInfinity(h) && (Math.Abs(h) >= 0F && Math.Abs(h) <= 1F))
                        {
                            //這邊為了高精度的判斷，所以先這樣強制解決
                            p = Math.Abs(h);
                            if (float.Parse(p.ToString("0.000")) == 0F)
                                fr[i] = 0F;
                            else if (float.Parse(p.ToString("0.000")) == 1F)
                                fr[i] = 1F;
                        }
                    }
                }

                // Exact duplicates among the three Newton results are collapsed, keeping the order
                // first seen.
                List<float> LSTDUPLICATEFLOAT = new List<float>();
                for (i = 0; i < 3; i++)
                {
                    if (!LSTDUPLICATEFLOAT.Contains(fr[i]))
                        LSTDUPLICATEFLOAT.Add(fr[i]);
                }

                h = float.NaN;
               

                // Each candidate in [0,1] is tested, then used to deflate the cubic, so the other
                // two roots come from the remaining quadratic even when Newton missed them.
                for (i = 0; i < LSTDUPLICATEFLOAT.Count; i++)
                {
                    h = (float)LSTDUPLICATEFLOAT[i];
                    if ((h >= 0 && h <= 1))
                    {
                        bool isExisted = false;
                        if (stack_t.Count > 0)
                        {
                            foreach (float OneT in stack_t)
                            {
                                // A root closer than 0.00001 to one already kept counts as the
                                // same root.
                                if (h == OneT || Math.Abs(h - OneT) < 0.00001f)
                                {
                                    isExisted = true;
                                    break;
                                }
                            }
                        }
                        if (!isExisted)
                        {
                            // The residual is rounded to one decimal before the threshold test, so
                            // 0.24 becomes 0.2 and passes while 0.26 becomes 0.3 and fails.
                            e = ((a * h * h * h) + (b * h * h) + (c * h) + d);
                            e = float.Parse(e.ToString("0.0"));
                            if (Math.Abs(e) <= thresold)
                            {
                                stack_t.Push((float)h);
                                stack_f.Push((float)e);
                            }
                        }
                        // Deflation happens whenever h is in range, whether or not h itself passed
                        // the residual test. For x^3 - 6x^2 + 11x - 6 and h = 1 the quotient is
                        // x^2 - 5x + 6, giving p = 3 and q = 2.
                        complx tmpcl = solvequad(a, b, c, d, h);
                        // Complex quotient roots are ignored, since only real parameters lie on
                        // the curve. When a is zero the divisions in solvequad give infinite or
                        // NaN values, which the range tests below reject.
                        if (tmpcl.iscomplex == 0)
                        {
                            p = tmpcl.real + tmpcl.img;
                            q = tmpcl.real - tmpcl.img;

                            if ((p >= 0 && p <= 1))
                            {
                                isExisted = false;
                                foreach (float OneT in stack_t)
                                {
                                    if (p == OneT || Math.Abs(p - OneT) < 0.00001f)
                                    {
                                        isExisted = true;
                                        break;
                                    }
                                }
                                if (!isExisted)
                                {
                                    e = ((a * p * p * p) + (b * p * p) + (c * p) + d);
                                    e = float.Parse(e.ToString("0.0"));
                                    if (Math.Abs(e) <= thresold)
                                    {
                                        stack_t.Push((float)p);
                                        stack_f.Push((float)e);
                                    }
                                }
                            }
                            if ((q >= 0 && q <= 1))
                            {
                                isExisted = false;
                                foreach (float OneT in stack_t)
                                {
                                    if (q == OneT || Math.Abs(q - OneT) < 0.00001f)
                                    {
                                        isExisted = true;
                                        break;
                                    }
                                }
                                if (!isExisted)
                                {
                                    e = ((a * q * q * q) + (b * q * q) + (c * q) + d);
                                    e = float.Parse(e.ToString("0.0"));
                                    if (Math.Abs(e) <= thresold)
                                    {
                                        stack_t.Push((float)q);
                                        stack_f.Push((float)e);
                                    }
                                }
                            }
                        }
                    }
                }
                // Popping reverses push order, so rt1 and rt2 list the last accepted roots first
                // and stay paired by index.
                rs = stack_t.Count;
                if (rs > 0)
                {
                    List<float> rt1 = new List<float>();
                    List<float> rt2 = new List<float>();
                    for (i = 0; i < rs; i++)
                    {
                        rt1.Add(stack_t.Pop());
                        rt2.Add(stack_f.Pop());
                    }
                    // With more than three accepted roots, both lists are sorted together by
                    // ascending rounded residual (the signed value, not its magnitude), and only
                    // the first three are kept to fit the three-slot outputs.
                    if (rs > 3)
                    {
                        for (i = 0; i < rs - 1; i++)
                        {
                            for (j = i + 1; j < rs; j++)
                            {
                                if (rt2[i] > rt2[j])
                                {
                                    float t23 = rt2[i];
                                    rt2[i] = rt2[j];
                                    rt2[j] = t23;
                                    t23 = rt1[i];
                                    rt1[i] = rt1[j];
                                    rt1[j] = t23;
                                }
                            }
                        }

                        for (i = rs - 1; i >= 3; i--)
                            rt1.RemoveAt(i);
                    }

                    rs = rt1.Count;
                    for (i = 0; i < rs; i++)
                    {
                        rt[i] = rt1[i];

                        // Each point is the Bezier in power-basis form, X(t) = a t^3 + b t^2 + c t
                        // + P0 per axis, using the curve coefficients without the line terms.
                        tmpP.X = ((-CP[0].X + 3F * CP[1].X - 3F * CP[2].X + CP[3].X) * rt[i] * rt[i] * rt[i]) +
                         ((3F * CP[0].X - 6F * CP[1].X + 3F * CP[2].X) * rt[i] * rt[i]) +
                         ((-3F * CP[0].X + 3F * CP[1].X) * rt[i]) + CP[0].X;

                        tmpP.Y = ((-CP[0].Y + 3F * CP[1].Y - 3F * CP[2].Y + CP[3].Y) * rt[i] * rt[i] * rt[i]) +
                        ((3F * CP[0].Y - 6F * CP[1].Y + 3F * CP[2].Y) * rt[i] * rt[i]) +
                        ((-3F * CP[0].Y + 3F * CP[1].Y) * rt[i]) + CP[0].Y;

                        rx[i] = new PointF(tmpP.X, tmpP.Y);
                    }
                }
                x = rx;
                t = rt;
                return rs;
            }
            catch
            {
                x = null;
                t = null;
                return 0;
            }
        }

        /// <summary>
        /// Runs up to 101 Newton steps on a x^3 + b x^2 + c x + d from x, writing each step into t.
        /// It returns true only when a step yields NaN, with t then NaN. It returns false after all
        /// steps, when d is zero (t stays NaN) or on an exception.
        /// </summary>
        static bool Newton(double a, double b, double c, double d, double x, ref double t)
        {
            try
            {
                t = double.NaN;
                if (d != 0)
                {//原方程式不需要修正
                    for (int i = 0; i <= 100; i++)
                    {
                        t = x - ((a * x * x * x) + (b * x * x) + (c * x) + d) / ((3 * a * x * x) + (2 * b * x) + c);
                        if (!double.IsNaN(t))
                            x = t;
                        else
                            return true;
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
        /// Divides the cubic p x^3 + q x^2 + r x + s by (x - t) and solves the quotient quadratic.
        /// real holds -b/2a and img holds sqrt(|disc|)/2a, so the real roots are real ± img when
        /// iscomplex is 0; iscomplex is 1 for a negative discriminant. s doesn't enter the
        /// quotient, because t is taken to be a root.
        /// </summary>
        internal static complx solvequad(double p, double q, double r, double s, double t)
        {
            double a, b, c, d;
            complx res = new complx();
            try
            {
                a = p;
                // Synthetic division gives the quotient a = p, b = q + t·a, c = r + t·b. For p =
                // 1, q = -6, r = 11, t = 1: b = -5, c = 6, disc = 1, real = 2.5, img = 0.5.
                b = q + t * p;
                c = r + b * t;
                res.real = System.Convert.ToSingle((System.Convert.ToDouble((-(b))) / (double)(2 * a)));
                d = b * b - 4.0 * a * c;
                if (d >= 0)
                {
                    res.img = System.Convert.ToSingle(Math.Sqrt(d) / (double)(2 * a));
                    res.iscomplex = 0;
                }
                else
                {
                    res.img =  System.Convert.ToSingle(Math.Sqrt(-d) / (double)(2 * a));
                    res.iscomplex = 1;
                }
                return res;
            }
            catch
            {
                return res;
            }
        }


        /// <summary>
        /// A path counts as closed only when its first and last points are exactly equal; an empty
        /// array returns false.
        /// </summary>
        internal static bool IsClosedLoop(PointF[] BC)
        {
            if (BC.Length == 0) return false;
            try
            {
                PointF S = BC[0];
                PointF E = BC[BC.Length - 1];

                if (S.X == E.X && S.Y == E.Y)
                    return true;
                else
                    return false;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        internal static bool IsClosedLoop(List<PointF> BC)
        {
            if (!(BC.Count > 0)) return false;
            try
            {
                PointF S = BC[0];
                PointF E = BC[BC.Count - 1];

                if (S.X == E.X && S.Y == E.Y)
                    return true;
                else
                    return false;
            }
            catch (Exception ex){ return false; }

        }

        /// <summary>
        /// Besides exact equality, ends no farther apart than thres_hold also count as closed, so a
        /// small gap still closes the loop.
        /// </summary>
        internal static bool IsClosedLoop(List<PointF> BC,double thres_hold)
        {
            if (!(BC.Count > 0)) return false;
            try
            {
                PointF S = BC[0];
                PointF E = BC[BC.Count - 1];

                if (S.X == E.X && S.Y == E.Y)
                    return true;
                else if (GetTwoPointDistance(S, E) <= thres_hold)
                    return true;
                else
                    return false;
            }
            catch (Exception ex) { return false; }

        }

        /// <summary>
        /// Same exact end-point test as the PointF overloads, read through the ControlPoint x and y
        /// members.
        /// </summary>
        internal static bool IsClosedLoop(List<ControlPoint> BC)
        {
            if (!(BC.Count > 0)) return false;
            try
            {
                ControlPoint S = BC[0];
                ControlPoint E = BC[BC.Count - 1];

                if (S.x == E.x && S.y == E.y)
                    return true;
                else
                    return false;
            }
            catch (Exception ex) { return false; }

        }


        /// <summary>
        /// 依點陣列的左右上下極值點出現順序判斷方向，若是順時針則回傳 true 反之為 false
        /// </summary>
        /// <param name="cps">點陣列</param>
        /// <returns>true：cw  false：ccw</returns>
        internal static bool IsCWLoop(List<PointF> cps)
        {
            try
            {
                // Each index records the first point to reach its extreme, since later ties fail
                // the strict comparisons; starting at index 0 means an extreme first point keeps
                // index 0.
                List<PointF> zcps = new List<PointF>();
                int pLT = 0, pRT = 0, pDN = 0, pUP = 0;
                float x_min = cps[0].X, x_max = x_min, y_min = cps[0].Y, y_max = y_min;
                for (int i = 0; i < cps.Count; i++)
                {
                    if (cps[i].X < x_min)
                    {
                        x_min = cps[i].X;
                        pLT = i;
                    }
                    if (cps[i].X > x_max)
                    {
                        x_max = cps[i].X;
                        pRT = i;
                    }
                    if (cps[i].Y < y_min)
                    {
                        y_min = cps[i].Y;
                        pDN = i;
                    }
                    if (cps[i].Y > y_max)
                    {
                        y_max = cps[i].Y;
                        pUP = i;
                    }
                }

                // The first four tests are the cyclic rotations of the order UP, RT, DN, LT along
                // the list and return false; the next four are the reversed rotations and return
                // true. Ties can satisfy several tests, and the earliest one wins. For
                // (0,0),(1,0),(1,1),(0,1) the indices are LT 0, RT 1, DN 0, UP 2, which matches
                // UP>=RT>=DN>=LT, so the result is true.
                if (pUP <= pRT && pRT <= pDN && pDN <= pLT)
                    return false;
                else if (pRT <= pDN && pDN <= pLT && pLT <= pUP)
                    return false;
                else if (pDN <= pLT && pLT <= pUP && pUP <= pRT)
                    return false;
                else if (pLT <= pUP && pUP <= pRT && pRT <= pDN)
                    return false;
                else if (pUP >= pRT && pRT >= pDN && pDN >= pLT)
                    return true;
                else if (pRT >= pDN && pDN >= pLT && pLT >= pUP)
                    return true;
                else if (pDN >= pLT && pLT >= pUP && pUP >= pRT)
                    return true;
                else if (pLT >= pUP && pUP >= pRT && pRT >= pDN)
                    return true;
                else
                    throw new Exception("Can't analysis outline point direction!");
            }
            catch (Exception ex)
            {
                // Any failure, including an empty list at cps[0], is rethrown as a plain Exception
                // prefixed with the method name, so the original exception type is lost.
                throw new Exception("IsCWLoop:" + ex.Message);
            }
        }

        /// <summary>
        /// Use bezier line_flatten (GetPath) to get the two lines' intersetion & set line parameter
        /// </summary>
        internal static bool TwoBezierIntersect(List<PointF> CP1,
                                                  List<PointF> CP2,
                                                   ref float t1,
                                                   ref float t2)
        {

            // The t1, t2 are the return value you want
            t1 = float.NaN;
            // Both parameters start as NaN, so a search that finds no crossing returns false and
            // leaves NaN.
            t2 = float.NaN;

            try
            {

                GraphicsPath pth = new GraphicsPath();

                // AddBeziers takes 3n+1 points per list and Flatten replaces the curves with line
                // segments; Reset clears the path before the second curve is added.
                pth.AddBeziers(CP1.ToArray());
                pth.Flatten();
                PointF[] points1 = pth.PathPoints;
                pth.Reset();

                pth.AddBeziers(CP2.ToArray());
                pth.Flatten();
                PointF[] points2 = pth.PathPoints;

                // Every pair of flattened segments is tested and the loop doesn't stop at the
                // first hit, so t1 and t2 end up describing the last crossing found in this order.
                for (int p1 = 1; p1 < points1.Length; p1++)
                {
                    for (int p2 = 1; p2 < points2.Length; p2++)
                    {
                        /*這邊為何使用 line_flatten (GetPath) 的兩線段互交點，
                         做為兩線段的互交點結果？
                         (原 Bezier Intersection公式結果與實際兩線段互交位置不同，
                        所以呼叫 line_flatten 才能確保定義出互交點，
                        以下兩線段互交點，回推兩 bezier 的半比例線點位置，
                        如此才能真的建立出兩 bezier 的互交點)*/
                        PointF PS1 = points1[p1 - 1];
                        PointF PE1 = points1[p1];
                        PointF PS2 = points2[p2 - 1];
                        PointF PE2 = points2[p2];

                        PointF I = PointF.Empty;
                        if (GetIntersection(PS1, PE1, PS2, PE2, out I))
                        {
                            int resideIndex = -1;
                            double minDis = 0;
                            PointF pt = new PointF();
                            // The crossing point is first mapped back to a parameter on each
                            // curve. If that fails, the nearest point on the curve gives t, which
                            // goes back to NaN when that point is more than 1 unit from the
                            // crossing.
                            if (!CubicEquationSolver_Point(CP1.ToArray(), I, out t1))
                            {
                                OutlineInterpolation lineMsure1 = new OutlineInterpolation(ZH_StitchGlobal.VectorPathType.VectorPath_Bezier, CP1.ToArray());
                                pt = lineMsure1.GetOulinesPointbyNearest(I, ref resideIndex, ref t1, ref minDis);
                                if (GetTwoPointDistance(pt, I) > 1)
                                { t1 = float.NaN; }
                                lineMsure1.Dispose();
                            }
                            if (!CubicEquationSolver_Point(CP2.ToArray(), I, out t2))
                            {
                                OutlineInterpolation lineMsure2 = new OutlineInterpolation(ZH_StitchGlobal.VectorPathType.VectorPath_Bezier, CP2.ToArray());
                                pt = lineMsure2.GetOulinesPointbyNearest(I, ref resideIndex, ref t2, ref minDis);
                                if (GetTwoPointDistance(pt, I) > 1)
                                { t2 = float.NaN; }
                                lineMsure2.Dispose();
                            }
                        }
                    }
                }

                // Succeeds only when both curves yielded a parameter for the crossing.
                if (!float.IsNaN(t1) && !float.IsNaN(t2))
                    return true;
                else
                    return false;


            }
            catch (Exception ex)
            {
                throw new Exception("TwoBezierIntersect:" + ex.Message);
            }
        }

        internal static bool TwoBezierExtend(List<PointF> From_CP,
                                                  List<PointF> To_CP,
                                                   ref float From_t,
                                                   ref float To_t,
                                                   ref PointF I)
        {
            /*
             * 配合切線方向延伸的兩 Curves 互交點拆解模式
             */

            // The t1, t2 are the return value you want
            From_t = float.NaN;
            To_t = float.NaN;

            try
            {
                int ENDIndex = From_CP.Count - 1;
                PointF[] tmpP = new PointF[3];
                float[] fT = new float[3];

                //from 終點往延伸方向搜尋(如為直線則一定有交於終點 相反的則不會有正的解)
                int rs = 0;
                // The last two points of From_CP give the end tangent; the line through PE with
                // this slope is solved against the first four points of To_CP.
                PointF PS = From_CP[ENDIndex - 1];
                PointF PE = From_CP[ENDIndex];
                double d1;
                d1 = ConvertToSlope(PS, PE);//check 先測試是否為斜率
                rs = CubicEquationSolver(To_CP.ToArray(), d1, PE,
                                                          out tmpP,
                                                              out fT);
                if (rs > 0)
                {
                    // A single root is accepted only when CheckPointIsOnLine passes for PS, the
                    // root and PE with zero tolerance; otherwise the next stage runs.
                    if (rs == 1)
                    {
                        if (CheckPointIsOnLine(PS, tmpP[0], PE, 0f))
                        {
                            To_t = fT[0];
                            I = tmpP[0];
                            return true;
                        }
                    }
                    else
                    {
                        //如果超過一個交點的話，則需要將交點之間的距離做計算後
                        //取最近的一點做為交點(通常是最近的是正確的)
                        List<PointF> LST_p = new List<PointF>();
                        for (int z = 0; z < rs; z++)
                            LST_p.Add(tmpP[z]);

                        // The direction from PE back to PS orders the candidates, and the one
                        // nearest PE is then chosen; on equal distances the first in that order
                        // wins.
                        float fx = PS.X - PE.X;
                        float fy = PS.Y - PE.Y;
                        List<PointF> LST_o
                            = LinePonitsSorted(fx, fy, LST_p);
                        int index = -1;

                        if (LST_o.Count == 1)
                            index = 0;
                        else
                        {
                            double mi = 0;
                            int choose_index = 0;
                            for (int k = 0; k < LST_o.Count; k++)
                            {
                                double td = GetTwoPointDistance(LST_o[k], PE);
                                if (k == 0 || (td < mi))
                                {
                                    choose_index = k;
                                    mi = td;
                                }
                            }
                            index = choose_index;
                        }
                        if (index >= 0)
                        {
                            // The chosen point is matched back to the solver output by exact
                            // coordinates to recover its parameter; if nothing matches, this stage
                            // returns nothing.
                            for (int z = 0; z < rs; z++)
                            {
                                if (tmpP[z].X == LST_o[index].X &&
                                    tmpP[z].Y == LST_o[index].Y)
                                {
                                    To_t = fT[z];
                                    I = tmpP[z];
                                    return true;
                                }
                            }
                        }

                    }
                }


                //to 終點往延伸方向搜尋
                PS = To_CP[1];
                PE = To_CP[0];
                d1 = ConvertToSlope(PS, PE);
                rs = CubicEquationSolver(From_CP.ToArray(), d1, PE,
                                                           out tmpP,
                                                               out fT);
                if (rs > 0)
                {
                    if (rs == 1)
                    {
                        if (CheckPointIsOnLine(PS, tmpP[0], PE, 0f))
                        {
                            From_t = fT[0];
                            I = tmpP[0];
                            return true;
                        }
                    }
                    else if (rs > 1)
                    {
                        //如果超過一個交點的話，則需要將交點之間的距離做計算後
                        //取最近的一點做為交點(通常是最近的是正確的)
                        List<PointF> LST_p = new List<PointF>();
                        for (int z = 0; z < rs; z++)
                            LST_p.Add(tmpP[z]);

                        float fx = PS.X - PE.X;
                        float fy = PS.Y - PE.Y;
                        List<PointF> LST_o
                            = LinePonitsSorted(fx, fy, LST_p);
                        int index = -1;

                        if (LST_o.Count == 1)
                            index = 0;
                        else
                        {
                            double mi = 0;
                            int choose_index = 0;
                            for (int k = 0; k < LST_o.Count; k++)
                            {
                                double td = GetTwoPointDistance(LST_o[k], PE);
                                if (k == 0 || (td < mi))
                                {
                                    choose_index = k;
                                    mi = td;
                                }
                            }
                            index = choose_index;
                        }

                        if (index >= 0)
                        {
                            for (int z = 0; z < rs; z++)
                            {
                                if (tmpP[z].X == LST_o[index].X &&
                                    tmpP[z].Y == LST_o[index].Y)
                                {
                                    From_t = fT[z];
                                    I = tmpP[z];
                                    return true;
                                }
                            }
                        }

                    }
                }

                //單純線段互交
                PS = From_CP[ENDIndex - 1];
                PE = From_CP[ENDIndex]; ;


                PointF AS = To_CP[1];
                PointF AE = To_CP[0];

                PointF ind = GetIntersection(PS, PE, AS, AE);
                if (!ind.IsEmpty)
                {
                    if (CheckPointIsOnLine(PS, ind, PE, 0f) &&
                       CheckPointIsOnLine(AS, ind, AE, 0f))
                    {
                        I = ind;
                        return true;
                    }

                }




                return false;
            }
            catch (Exception ex)
            {
                throw new Exception("TwoBezierExtend:" + ex.Message);
            }
        }

        /// <summary>
        /// Beziers 互交點
        /// </summary>
        internal static bool GetIntersection(PointF[] ppoints, PointF P1, PointF P2, out List<NodeInBC> I)
        {
            // Treats ppoints as consecutive cubic segments that share end points (3n+1 points),
            // and P1-P2 as the line. Each node records type -1, the index of its segment's first
            // point and the parameter on that segment.
            I = new List<NodeInBC>();
            try
            {
                // The slope of P1-P2 is computed once and reused for every segment, with the
                // solver's line passing through P1.
                double S = System.Convert.ToDouble(ConvertToSlope(P1, P2));
                PointF[] q = new PointF[4];
                PointF points;
                int j = 0;
                // j advances three places per pass, so with 7 points the segments are 0..3 and
                // 3..6 and the loop ends at j = 6. A count not of the form 3n+1 reads past the
                // end, and the error is rethrown.
                do
                {
                    q[0] = ppoints[j];
                    q[1] = ppoints[++j];
                    q[2] = ppoints[++j];
                    q[3] = ppoints[++j];

                    // CheckIntersection filters segments before the cubic is solved, and only
                    // roots that also pass CheckPointIsOnLine for P1-P2 are kept.
                    if (CheckIntersection(q, P1, P2, out points))
                    {
                        PointF[] cpx = new PointF[3];
                        float[] t = new float[3];

                        int rs = CubicEquationSolver(q, S, P1,
                                                          out cpx,
                                                            out t);

                        for (int i = 0; i < rs; i++)
                        {
                            if (CheckPointIsOnLine(P1, P2, cpx[i], 0f) == true)
                            {
                                // After the four reads j points at the segment's last point, so j
                                // - 3 is the index of its first point.
                                NodeInBC p = new NodeInBC(-1, j - 3, t[i], cpx[i]);
                                I.Add(p);
                            }
                        }
                    }

                } while (j < ppoints.Length - 1);

                if (I.Count > 0)
                    return true;
                else
                    return false;
            }
            catch (Exception ex)
            {
                throw new Exception("GetIntersection:" + ex.Message);
            }
        }

        internal static bool GetIntersection(PointF[] ppoints, List<PointF> lines, out List<NodeInBC> I)
        {
            I = new List<NodeInBC>();
            try
            {
                // Each consecutive pair of points in lines is one segment, and the nodes from all
                // pairs are concatenated in order.
                for (int i = 1; i < lines.Count; i++)
                {
                    List<NodeInBC> IO = new List<NodeInBC>();
                    if (GetIntersection(ppoints, lines[i - 1], lines[i], out IO))
                    {
                        I.AddRange(IO);
                    }
                }
                if (I.Count > 0)
                    return true;
                else
                    return false;
            }
            catch (Exception ex)
            {
                throw new Exception("GetIntersection:" + ex.Message);
            }
        }

        /// <summary>
        /// 與直線互交時，I 的 Node_Type = -1
        /// </summary>
        internal static bool GetIntersection(PointF[] ppoints, PointF P, double S, out List<NodeInBC> I)
        {
            I = new List<NodeInBC>();
            try
            {
                // Same walk as the P1-P2 overload, but the line through P with slope S is
                // unbounded, so every root the solver returns is recorded without an on-segment
                // check.
                PointF[] q = new PointF[4];
                PointF points;
                int j = 0;
                do
                {
                    q[0] = ppoints[j];
                    q[1] = ppoints[++j];
                    q[2] = ppoints[++j];
                    q[3] = ppoints[++j];

                    if (CheckIntersection(q, P, S, out points))
                    {
                        PointF[] cpx = new PointF[3];
                        float[] t = new float[3];

                        int rs = CubicEquationSolver(q, S, P,
                                                          out cpx,
                                                            out t);

                        for (int i = 0; i < rs; i++)
                        {
                            NodeInBC p = new NodeInBC(-1, j - 3, t[i], cpx[i]);
                            I.Add(p);
                        }
                    }

                } while (j < ppoints.Length - 1);

                if (I.Count > 0)
                    return true;
                else
                    return false;
            }
            catch (Exception ex)
            {
                throw new Exception("GetIntersection:" + ex.Message);
            }
        }


        /// <summary>
        /// 自身互交點拆分
        /// </summary>
        /// <param name="points"></param>
        /// <returns></returns>
        internal static List<PointF> GetIntersectionItself(List<PointF> points)
        {
            //對點集全部互交測試
            List<PointF> Retn_LST = new List<PointF>(points);
            // Retn_LST is a working copy that grows as crossing points are inserted into later
            // segments; Final_LST is built segment by segment, with each crossing placed on both
            // segments it lies on.
            List<PointF> Final_LST = new List<PointF>();
            try
            {
                // The bound is re-read every pass, so segments split by inserted points are
                // visited as separate segments.
                for (int i1 = 1; i1 < Retn_LST.Count; i1++)
                {
                    PointF PS = Retn_LST[i1 - 1];//a - b
                    PointF PE = Retn_LST[i1];//b - c
                    List<PointF> boudanarypoint = new List<PointF>();
                    List<PointF> ncp = new List<PointF>();
                    List<int> sp_Index = new List<int>();



                    // Comparison starts two segments ahead, because the next segment shares PE.
                    for (int i2 = i1 + 2; i2 < Retn_LST.Count; i2++)
                    {//c-d,d-e
                        PointF AS = Retn_LST[i2 - 1];
                        PointF AE = Retn_LST[i2];


                        //若是有接合在一起的線段，則這段就不要測試 c-d,d-e 不要判斷
                        if (IsTheSamePoint(PS, AS, "") ||
                            IsTheSamePoint(PS, AE, "") ||
                            IsTheSamePoint(PE, AS, "") ||
                            IsTheSamePoint(PE, AE, ""))
                        { continue; }

                        PointF ind = PointF.Empty;
                        if (GetIntersection(PS, PE, AS, AE, out ind))
                        {
                            // A crossing is added to the current segment unless it matches one of
                            // its ends at four decimals. It is queued for insertion into the other
                            // segment unless it matches that segment's ends.
                            if (!IsTheSamePoint(ind, PS, "0.0000") && !IsTheSamePoint(ind, PE, "0.0000"))
                                boudanarypoint.Add(ind);
                            if (!IsTheSamePoint(ind, AS, "0.0000") && !IsTheSamePoint(ind, AE, "0.0000"))
                            {
                                ncp.Add(ind);
                                sp_Index.Add(i2);
                            }
                            // When the crossing sits on AE, the next segment starts there and
                            // would report the same point, so it is skipped.
                            if (IsTheSamePoint(ind, AE, "0.00"))
                                i2++;
                        }

                    }

                    // Only the very first segment contributes its start point; each later one
                    // starts at the previous PE.
                    if (Final_LST.Count == 0)
                        Final_LST.Add(PS);

                    if (boudanarypoint.Count > 0)
                    {
                        // Several crossings on one segment are ordered along the PS-to-PE
                        // direction, so the output follows the path.
                        if (boudanarypoint.Count > 1)
                        {
                            List<PointF> SLST =
                                LinePonitsSorted((PE.X - PS.X), (PE.Y - PS.Y), boudanarypoint);
                            Final_LST.AddRange(SLST);
                        }
                        else
                            Final_LST.AddRange(boudanarypoint);
                    }
                    //在 c - d 之間補上兩線段互交點
                    for (int i = sp_Index.Count - 1; i >= 0; i--)
                    {
                        // Inserting at i2 places the point between AS and AE. Going from the
                        // highest recorded index down keeps the lower indices valid: with indices
                        // 5 and 8, inserting at 8 first leaves position 5 unchanged.
                        if (sp_Index[i] != -1)
                            Retn_LST.Insert(sp_Index[i], ncp[i]);
                    }
                    // PE closes the current segment and is the start point of the next one.
                    Final_LST.Add(PE);
                    //PE 為 bc 的結束 將繼續判斷 ab
                }

                return Final_LST;
            }
            catch (Exception ex)
            {
                throw new Exception("GetIntersectionItsself:" + ex.Message);
            }
        }

        /// <summary>
        /// Trims each polyline separately. Only the last polyline of a set with more than one can
        /// get GetInsideLoop set: its end must lie within 1 unit of the first polyline's start, and
        /// its start within 1 unit of the first polyline's end.
        /// </summary>
        internal static List<List<PointF>> Lines_TrimProcess(List<List<PointF>> lines_set)
        {
            List<List<PointF>> cal_lines_set = new List<List<PointF>>();
            for (int p = 0; p < lines_set.Count; p++)
            {
                bool GetInsideLoop = false;
                if (p > 0 && p == lines_set.Count - 1)
                {
                    double distance1 = GetTwoPointDistance(lines_set[0][0], lines_set[p][lines_set[p].Count - 1]);
                    double distance2 = GetTwoPointDistance(lines_set[0][lines_set[0].Count - 1], lines_set[p][0]);
                    if (distance1 < 1 && distance2 < 1)
                        GetInsideLoop = true;
                }
                cal_lines_set.Add(Lines_TrimProcess(lines_set[p], GetInsideLoop));
            }
            return cal_lines_set;
        }

        internal static List<PointF> Lines_TrimProcess(List<PointF> lines, bool GetInsideLoop)
        {
            try
            {
                // Runs PointsReduce, then removal of points within 1 unit of their neighbour, then
                // loop trimming. If any step throws, the input list itself is returned.
                List<PointF> cal_lines = new List<PointF>(lines);
                cal_lines = PointsReduce(cal_lines.ToArray());
                cal_lines = Lines_EraseDuplicatePoint(cal_lines);
                cal_lines = Lines_TrimIntersection2(cal_lines, GetInsideLoop);
                return cal_lines;
            }
            catch 
            {
                return lines;
            }
        }

        internal static List<PointF> Lines_EraseDuplicatePoint(List<PointF> lines)
        {
            // Works on a copy, so the caller's list isn't changed.
            List<PointF> cal_lines = new List<PointF>(lines);



            bool delete_status = false;

            do
            {
                // Walking backwards keeps removals from shifting points not yet visited. A point
                // within 1 unit of its predecessor causes the earlier one to be removed, except
                // that the first point is always kept. Example: (0,0),(0.5,0),(5,0),(5.8,0)
                // becomes (0,0),(0.5,0),(5.8,0) at i = 3, then (0,0),(5.8,0) at i = 1.
                for (int i = cal_lines.Count - 1; i >= 0; i--)
                {
                    if (i - 1 < 0) //第一個點不管它 (必會保留第一個點)
                        continue;
                    PointF L1 = cal_lines[i];//current
                    PointF L2 = cal_lines[i - 1];//prev
                    if (GetTwoPointDistance(L1, L2) <= (1))
                    {
                        //注意：刪除點意通常多2的是前面的點 除了第一個點要刪除才刪除後面的點 
                        if (i - 1 == 0)
                            cal_lines.RemoveAt(i);
                        else
                            cal_lines.RemoveAt(i - 1);

                        delete_status = true;
                    }
                }
                delete_status = false;
            } while (delete_status);

            return cal_lines;
        }

        internal static List<PointF> Lines_TrimIntersection2(List<PointF> lines, bool GetInsideLoop)
        {
            try
            {
                // Closedness is decided once from the input, before any point changes. On the
                // first pass the writes to lines[k + 1] go into the caller's list.
                bool this_is_closed_curve = IsClosedLoop(lines);
                bool xrepeat = false;
                List<PointF> cal_lines = new List<PointF>();

                // Each pass rebuilds cal_lines from lines, cutting out a small loop wherever a
                // segment crosses the segment two places after it. Passes repeat on the result
                // until one finds no such crossing; a seam cut on a closed curve ends the pass
                // without forcing another.
                do
                {
                    xrepeat = false;
                    cal_lines.Add(lines[0]);
                    for (int k = 1; k < lines.Count; k++) //bc,cd
                    {
                        PointF C1 = lines[k - 1];//b c
                        PointF C2 = lines[k];


                        // Segment k-1..k is compared with k+1..k+2, and pairs that share a point
                        // are passed over.
                        if (k + 2 < lines.Count)
                        {
                            PointF N1 = lines[k + 1];//c d
                            PointF N2 = lines[k + 2];
                            if (IsTheSamePoint(C1, N1, "") ||
                                IsTheSamePoint(C1, N2, "") ||
                                IsTheSamePoint(C2, N1, "") ||
                                IsTheSamePoint(C2, N2, ""))
                            { cal_lines.Add(new PointF(C2.X, C2.Y)); continue; }

                            PointF I = PointF.Empty;
                            if (GetIntersection(C1, C2, N1, N2, out I))
                            {
                                xrepeat = true;
                                //補在 c到d的線段之間
                                cal_lines.Add(new PointF(I.X, I.Y));
                                lines[k + 1] = new PointF(I.X, I.Y);
                                k++;
                                continue;
                            }
                        }
                        else if (this_is_closed_curve && lines.Count > 4 && k >= lines.Count - 2)//讀取至最後一個，結束前做補強動作
                        {
                            // Near the end of a closed curve with more than 4 points, the last
                            // segments are checked across the seam. At k = Count-2, lines[k-1..k]
                            // is tested against lines[0..1]; at k = Count-1, the segment ending at
                            // the repeated first point is tested against lines[1..2].
                            PointF W1, W2;
                            if (k == lines.Count - 2) //bc,ca
                            {
                                W1 = lines[0];
                                W2 = lines[1];
                            }
                            else                      //bc,cd
                            {
                                W1 = lines[1];//a d
                                W2 = lines[2];
                            }

                            if (IsTheSamePoint(C1, W1, "") ||
                                IsTheSamePoint(C1, W2, "") ||
                                IsTheSamePoint(C2, W1, "") ||
                                IsTheSamePoint(C2, W2, ""))
                            { cal_lines.Add(new PointF(C2.X, C2.Y)); continue; }

                            PointF I = PointF.Empty;
                            if (GetIntersection(C1, C2, W1, W2, out I))
                            {
                                cal_lines.Add(new PointF(I.X, I.Y));
                                if (k == lines.Count - 2)
                                    cal_lines[0] = new PointF(I.X, I.Y);//補在初始的 a 點
                                else
                                {
                                    cal_lines.RemoveAt(0);
                                    cal_lines[0] = new PointF(I.X, I.Y);//補在初始的 a 點
                                }
                                break;
                            }

                        }
                        // A segment with no crossing keeps its end point.
                        cal_lines.Add(new PointF(C2.X, C2.Y));
                    }
                    if (xrepeat)
                    {
                        // The trimmed result becomes the input of the next pass, and cal_lines
                        // starts empty again.
                        lines = new List<PointF>(cal_lines);
                        cal_lines = new List<PointF>();
                        continue;
                    }
                    else
                    { break; }
                } while (xrepeat);

                return cal_lines;


            }
            catch (Exception ex)
            {
                // Errors are rethrown as a plain Exception with a name prefix, so the original
                // type is lost.
                throw new Exception("Lines_TrimIntersection:" + ex.Message);
            }
        }
    }
}
