/*
 * Converts between length units, point-list types and path forms, converts angles and slopes, and
 * finds where a sweeping line of a given slope first meets a Bezier outline. The list converters
 * each build a new list and leave their input as it is. ConvertToBezierCurves turns each polyline
 * segment into a cubic whose two control points sit at the segment midpoint. That gives the 3k+1
 * point layout that GraphicsPath.AddBeziers and funGetStitchStartPoint expect.
 * funGetStitchStartPoint steps a line of slope S across the outline's bounds, and relies on
 * CheckKnotIsTANPoint to accept knots where the line touches the outline without crossing it.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Drawing;
using System.Windows.Forms;
using CommonLib;

namespace PicStitch
{
    public partial class clsFunction
    {

        #region 位移
        #region ConvertToPixel_公分單位

        /// <summary>
        /// Divides L by 254 and multiplies by the horizontal resolution, which makes it the inverse
        /// of ConvertToMM; for example, with a DpiX of 96, L = 254 gives 96.
        /// </summary>
        internal static float ConvertToPixel(float L)
        {
            // The 1×1 bitmap is created only to obtain a Graphics object whose DpiX supplies the
            // resolution; its pixels are never used.
            Bitmap bt = new Bitmap(1, 1);
            Graphics gb = Graphics.FromImage(bt);
            return L / 254 * gb.DpiX;
        }
        #endregion

        #region ConvertToMM_公分單位
        /// <summary>
        /// Inverse of ConvertToPixel: divides by DpiX and multiplies by 254, so with a DpiX of 96,
        /// 96 pixels gives 254. DpiX is widened to double first so the whole calculation stays in
        /// double.
        /// </summary>
        internal static double ConvertToMM(double L)
        {
            Bitmap bt = new Bitmap(1, 1);
            Graphics gb = Graphics.FromImage(bt);
            return L / Convert.ToDouble(gb.DpiX) * 254;
        }

        /// <summary>
        /// Float twin of the double overload, with the same formula and the same result up to float
        /// precision.
        /// </summary>
        internal static float ConvertToMM(float L)
        {
            Bitmap bt = new Bitmap(1, 1);
            Graphics gb = Graphics.FromImage(bt);
            return L / gb.DpiX * 254;
        }

        #endregion

        /// <summary>
        /// Returns a new list with every point shifted by (off_x, off_y), for example (1,2) with
        /// offset (10,-5) becomes (11,-3); the input list is not changed, and an empty input gives
        /// an empty list.
        /// </summary>
        internal static List<PointF > PointListOffset(float off_x, float off_y, List<PointF> cps)
        {
            List<PointF> listCPs = new List<PointF>();
            for (int i = 0; i < cps.Count; i++)
                listCPs.Add(new PointF(cps[i].X + off_x, cps[i].Y + off_y));
            return listCPs;
        }
        #endregion

        /// <summary>
        /// Unlike the other converters, a null or empty array returns null rather than an empty
        /// list, so callers must check for null.
        /// </summary>
        internal static List<PointF> ConvertToPointFList(PointF[] array)
        {
            if (array == null || array.Length == 0) return null;
            try
            {
                List<PointF> list = new List<PointF>();
                for (int i = 0; i < array.Length; i++)
                    list.Add(new PointF(array[i].X, array[i].Y));
                return list;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Takes the lowercase x and y fields of each ControlPoint; CornerType is not carried into
        /// the PointF list.
        /// </summary>
        internal static List<PointF> ConvertToPointFList(List<ControlPoint> CPs)
        {
            List<PointF> listPFs = new List<PointF>();
            for (int i = 0; i < CPs.Count; i++)
                listPFs.Add(new PointF(CPs[i].x, CPs[i].y));
            return listPFs;
        }

        /// <summary>
        /// Maps each inner list through the single-list overload, keeping the outer order and
        /// nesting.
        /// </summary>
        internal static List<List<PointF>> ConvertToPointFList(List<List<ControlPoint>> CPs)
        {
            List<List<PointF>> listPFs = new List<List<PointF>>();
            for (int i = 0; i < CPs.Count; i++)
                listPFs.Add(ConvertToPointFList(CPs[i]));
            return listPFs;
        }

        /// <summary>
        /// Copies only the Pt position of each stitch point; nothing else of the stitch point
        /// reaches the result.
        /// </summary>
        internal static List<PointF> ConvertToPointFList(List<clsStitchPoint> sp)
        {
            List<PointF> listPFs = new List<PointF>();
            for (int i = 0; i < sp.Count; i++)
                listPFs.Add(new PointF(sp[i].Pt.X, sp[i].Pt.Y));
            return listPFs;
        }
        /// <summary>
        /// Scales both coordinates by scalesize, so (3,4) at 2.5 becomes (7.5,10); CornerType is
        /// dropped.
        /// </summary>
        internal static List<PointF> ConvertToPointFListWithScale(List<ControlPoint> CPs, float scalesize)
        {
            List<PointF> listCPs = new List<PointF>();
            for (int i = 0; i < CPs.Count; i++)
                listCPs.Add(new PointF(CPs[i].x * scalesize, CPs[i].y * scalesize));
            return listCPs;
        }

        /// <summary>
        /// Always returns a new list, so the caller may add to or remove from the result without
        /// touching CPs.
        /// </summary>
        internal static List<PointF> ConvertToPointFListWithScale(List<PointF> CPs, float scalesize)
        {
            List<PointF> listCPs = new List<PointF>();
            // At a scale of exactly 1 the multiplication is skipped and the points are copied as
            // they are.
            if (scalesize != 1)
            {
                for (int i = 0; i < CPs.Count; i++)
                    listCPs.Add(new PointF(CPs[i].X * scalesize, CPs[i].Y * scalesize));
            }
            else listCPs = new List<PointF>(CPs);
            return listCPs;
        }

        /// <summary>
        /// Maps each inner list through the single-list overload, keeping the nesting.
        /// </summary>
        internal static List< List<ControlPoint>> ConvertToControlPoint(List<List<PointF>> CPs)
        {
            List<List<ControlPoint>> listCPs = new List<List<ControlPoint>>();
            for (int i = 0; i < CPs.Count; i++)
                listCPs.Add(ConvertToControlPoint(CPs[i]));
            return listCPs;
        }

        /// <summary>
        /// Each point is built with the two-argument ControlPoint constructor, so CornerType is
        /// whatever that constructor sets.
        /// </summary>
        internal static  List<ControlPoint> ConvertToControlPoint(List<PointF> CPs)
        {
            List<ControlPoint> listCPs = new List<ControlPoint>();
            for (int i = 0; i < CPs.Count; i++)
                listCPs.Add(new ControlPoint(CPs[i].X, CPs[i].Y));
            return listCPs;
        }

        /// <summary>
        /// Scales positions like ConvertToPointFListWithScale does, but keeps each point's
        /// CornerType.
        /// </summary>
        internal static List<ControlPoint> ConvertToControlPointWithScale(List<ControlPoint> CPs, float scalesize)
        {
            List<ControlPoint> listCPs = new List<ControlPoint>();
            for (int i = 0; i < CPs.Count; i++)
                listCPs.Add(new ControlPoint(CPs[i].x * scalesize, CPs[i].y * scalesize,CPs[i].CornerType));
            return listCPs;
        }

        /// <summary>
        /// Each point becomes a stitch point tagged CodeTypes.ST at the same position.
        /// </summary>
        internal static List<clsStitchPoint> ConvertToStitchPoints(List<PointF> CPs)
        {
            List<clsStitchPoint> listCPs = new List<clsStitchPoint>();
            for (int i = 0; i < CPs.Count; i++)
                listCPs.Add(new clsStitchPoint( CodeTypes.ST, CPs[i].X, CPs[i].Y));
            return listCPs;
        }

        /// <summary>
        /// Builds fresh ControlPoint objects from x, y and CornerType, so edits to the copies do
        /// not reach the originals through shared objects; only these three values are copied.
        /// </summary>
        internal static List<ControlPoint> ControlPointsListCopy(List<ControlPoint> points)
        {
            List<ControlPoint> listCPs = new List<ControlPoint>();
            for (int i = 0; i < points.Count; i++)
            {
                ControlPoint p = new ControlPoint(points[i].x, points[i].y, points[i].CornerType);
                listCPs.Add(p);
            }
            return listCPs;
        }


        #region Bezier Curve 
        /// <summary>
        /// For each vector path, empty paths are skipped, LINE paths are reduced, cleared of
        /// duplicate points and turned into Bezier chains, and every other path type is added with
        /// its points as they are. If any step throws, the paths converted so far are returned.
        /// </summary>
        internal static List<List<PointF>> ConvertToBezierCurves(List<ZH_StitchGlobal.VectorPoints> AllPath)
        {
            List<List<PointF>> Multi_BCs = new List<List<PointF>>();
            try
            {
                for (int j = 0; j < AllPath.Count; j++)
                {
                    List<PointF> Single_PC = new List<PointF>(AllPath[j].VPoints);
                    if (Single_PC.Count > 0)
                    {
                        if (AllPath[j].VectorType == ZH_StitchGlobal.VectorPathType.LINE)
                        {
                            // The same reduce and duplicate-removal pair runs again inside the
                            // overload called next, so LINE paths go through it twice.
                            Single_PC = PointsReduce(Single_PC.ToArray());
                            Single_PC = Lines_EraseDuplicatePoint(Single_PC);
                            Single_PC = ConvertToBezierCurves(AllPath[j].VectorType, Single_PC);
                        }
                        Multi_BCs.Add(Single_PC);
                    }
                }
                return Multi_BCs;
            }
            catch
            {
                return Multi_BCs;
            }
        }

        /// <summary>
        /// Builds a GDI+ Bezier chain from a polyline: each segment Pi-1→Pi becomes a cubic whose
        /// two control points both sit at the segment midpoint, so the curve draws as the same
        /// straight line. For n points the result has 3n-2 points, e.g. (0,0),(10,0) gives
        /// (0,0),(5,0),(5,0),(10,0). A type other than LINE returns an empty list, and an exception
        /// returns the points built so far.
        /// </summary>
        internal static List<PointF> ConvertToBezierCurves(ZH_StitchGlobal.VectorPathType PathType, List<PointF> points)
        {
            List<PointF> BC_Points = new List<PointF>();
            try
            {
                if (PathType == ZH_StitchGlobal.VectorPathType.LINE)
                {
                    PointF newP, P1, P2;
                    List<PointF> L_Points = new List<PointF>(points);
                    L_Points = PointsReduce(L_Points.ToArray());
                    // Reducing and removing duplicates here gives direct callers the same cleanup
                    // as the list overload.
                    L_Points = Lines_EraseDuplicatePoint(L_Points); 
                    for (int i = 0; i < L_Points.Count; i++)
                    {
                        P2 = new PointF(L_Points[i].X, L_Points[i].Y);
                        // The first point has no preceding segment, so it is written alone as the
                        // chain's start knot.
                        if (i > 0)
                        {
                            P1 = new PointF(L_Points[i - 1].X, L_Points[i - 1].Y);
                            PointF MprevP = GetMiddlePoint(P1, P2);
                            newP = new PointF(MprevP.X, MprevP.Y);
                            BC_Points.Add(newP);
                            newP = new PointF(MprevP.X, MprevP.Y);
                            BC_Points.Add(newP);
                        }
                        newP = new PointF(P2.X, P2.Y);
                        BC_Points.Add(newP);
                    }
                }
                return BC_Points;
            }
            catch
            {
                return BC_Points;
            }
        }
        #endregion

        /// <summary>
        /// Flattens a Bezier chain into line points: AddBeziers needs 3k+1 points, Flatten replaces
        /// the curves with short line segments, and PointsReduce thins the resulting PathPoints. A
        /// point count that AddBeziers rejects, or any other exception, yields an empty list.
        /// </summary>
        internal static List<PointF> ConvertToLines(List<PointF> BCs)
        {
            List<PointF> CPs = new List<PointF>();
            try
            {
                using (GraphicsPath BCurves = new GraphicsPath())
                {
                    BCurves.AddBeziers(BCs.ToArray());
                    BCurves.Flatten();
                    CPs = PointsReduce(BCurves.PathPoints);
                    return CPs;
                }
            }
            catch
            {
                return CPs;
            }
        }

        #region angle=>Slope
        /// <summary>
        /// Brings angles above 360 into range by repeated subtraction, then mirrors any nonzero
        /// result as 360 minus it, reversing the direction of measurement: 450 goes to 90 and then
        /// 270, 30 gives 330, and 720 reduces to 0 and stays 0. An input of exactly 360 skips the
        /// loop and comes back as 0.
        /// </summary>
        internal static double ConvertToSystemAngle(double angle)
        {
            double newA = angle;
            if (newA > 360)
                do
                {
                    newA -= 360;
                } while (newA >= 360);
            if (newA != 0)
                newA = 360 - newA;
            return newA;
        }

        /// <summary>
        /// Returns the acute angle in degrees, 0 to 90, between a line of this slope and the X
        /// axis, so a slope and its negative give the same value. Slope -1 gives an atan of -45,
        /// which becomes 135 and then 180 - 135 = 45. Slope 1 gives 45 directly, and an infinite
        /// slope gives 90.
        /// </summary>
        internal static double ConvertToPiAngle(float slope)
        {
            double newang = Math.Atan(slope) * (180 / Math.PI);
            // Shifting a negative atan result by 180 puts the angle in 0 to 180 before the fold
            // below.
            if (newang < 0) newang = 180 + newang;
            // For a value already in 0 to 180, IEEERemainder leaves it unchanged; the next test
            // then folds 90 to 180 down to 180 minus the angle.
            newang = Math.IEEERemainder(newang, 360);
            if (newang > 90 && newang <= 180)
                newang = 180 - newang;
            else if (newang > 180) newang -= 180;

            return newang;
        }

        /// <summary>
        /// ConvertToSlope divides by the X difference, so two points with the same X give an
        /// infinite slope and thus 90, while two equal points give NaN.
        /// </summary>
        internal static double ConvertToPiAngle(PointF P1, PointF P2)
        {
            float slope = ConvertToSlope(P1, P2);
            return ConvertToPiAngle(slope);
        }

        //現在兩個Point的姿態
        internal static double ConvertToAngle(PointF P1, PointF P2)
        {
            try
            {
                double angle = 0;
                // Y is negated because screen Y grows downward, so the angle runs counterclockwise
                // as seen on screen. P2 straight above P1, e.g. (0,0) to (0,-10), gives 90;
                // straight below gives -90, which becomes 270 next. The result lies from 0 up to
                // but not including 360.
                angle = Math.Atan2(-1.0 * (P2.Y - P1.Y), P2.X - P1.X) * 180 / Math.PI;
                if (angle < 0)
                    angle = 360 + angle;
                return angle;
            }
            catch
            {
                return double.NaN;
            }
        }


        /// <summary>
        /// Converts degrees to a slope, handling exact multiples first: multiples of 180 give 0,
        /// and other multiples of 90 give positive infinity, because Math.Tan at π/2 returns a huge
        /// finite number rather than infinity. Otherwise tan is used, so 45 gives about 1 and 135
        /// about -1.
        /// </summary>
        internal static double ConvertToSlope(double angle)
        {
            if (angle % 180 == 0)
                return 0;
            else if (angle % 90 == 0)
                return double.PositiveInfinity;
            else
                return Math.Tan((Math.PI / 180.0) * angle);
        }

        /// <summary>
        /// Plain dY/dX in screen coordinates, with no Y flip unlike ConvertToAngle; in float
        /// arithmetic equal X values give ±infinity and equal points give NaN.
        /// </summary>
        internal static float ConvertToSlope(PointF P1, PointF P2)
        {
            return (P1.Y - P2.Y) / (P1.X - P2.X);
        }

        /// <summary>
        /// Returns the slope perpendicular to S as -1/S, so 2 gives -0.5; zero maps to positive
        /// infinity and either infinity maps to 0, both handled before the division.
        /// </summary>
        internal static double ConvertToNormalSlope(double S)
        {
            if (S == 0)
                return double.PositiveInfinity;
            else if (double.IsInfinity(S))
                return 0;
            else
                return -1.0 / S;


        }
        #endregion



        /// <summary>
        /// Sweeps a line of slope S one unit at a time across the bounding box of the Bezier chain
        /// ppoints (3k+1 points). Returns the ppoints index of the start knot of the segment where
        /// the first usable meeting point was found, with that point in StartP. A knot accepted as
        /// a tangent touch returns its own index instead. If only a fallback was recorded, its
        /// index and point are returned; otherwise -1 and PointF.Empty. Exceptions are rethrown
        /// with the method name as prefix.
        /// </summary>
        internal static int funGetStitchStartPoint(PointF[] ppoints, bool blnClosed, double S, out PointF StartP)
        {
            try
            {
                using (GraphicsPath curvepath = new GraphicsPath())
                {
                    curvepath.AddBeziers(ppoints);
                    RectangleF ElementBounds = curvepath.GetBounds();
                    PointF P, curP;
                    int Step = 1;
                    int run_x = 2;
                    // A vertical sweep line (infinite S) moves along X; every other slope moves
                    // along Y.
                    if (double.IsInfinity(S))
                        run_x = 1;
                    // Horizontal, vertical and negative slopes start at the box's top-left corner;
                    // positive slopes start at the top-right corner.
                    if (S == 0 || double.IsInfinity(S) || S < 0)
                        curP = new PointF(ElementBounds.X, ElementBounds.Y);
                    else
                        curP = new PointF(ElementBounds.X + ElementBounds.Width, ElementBounds.Y);

                    PointF[] knots = new PointF[4];
                    // len, deleteidx and DelP record a fallback: a segment where the cubic solver
                    // found a crossing but no slope point was accepted. len is never reset, so
                    // once set it stays set for all later sweep positions.
                    int len = 0, deleteidx = 0;
                    PointF DelP = new PointF();
                    while (true)
                    {
                        // k walks the chain three points at a time: after a segment is read, k
                        // points at its end knot, which is also the next segment's start, so k - 3
                        // is the current segment's start index.
                        int k = 0;
                        do
                        {
                            knots[0] = ppoints[k];
                            knots[1] = ppoints[++k];
                            knots[2] = ppoints[++k];
                            knots[3] = ppoints[++k];
                            //檢查與迭代的slope是否相交，並找出影響的point為knots
                            if (CheckIntersection(knots, curP, S, out P))
                            {
                                PointF[] splitP = new PointF[3];
                                float[] tVals = new float[3];
                                int q = 0;
                                //切割為2Bezier由交接處的點分割
                                q = CubicEquationSolver(knots, S, curP, out splitP, out tVals);
                                if (q > 0) // >= 1
                                {
                                    List<PointF> listInter = new List<PointF>();
                                    List<int> idx = new List<int>();
                                    bool blnAddT0 = false;
                                    bool blnAddT1 = false;
                                    double[] tArray;
                                    // tArray holds the parameter values BezierSlopeSolver returns
                                    // for slope S on this segment; each is turned into a curve
                                    // point with PointOfFraction.
                                    BezierSlopeSolver(knots, Convert.ToSingle(S), out tArray);

                                    if (tArray.Length != 0)
                                    {
                                        if (tArray.Length == 1)
                                        {
                                            P = PointOfFraction(Convert.ToSingle(tArray[0]), knots);

                                            float SlopePoint;

                                            // SlopePoint is the signed offset of P from the sweep
                                            // line through curP: the Y difference for a horizontal
                                            // line, the X difference for a vertical one, and S·dx
                                            // - dy otherwise.
                                            if (S == 0)
                                                SlopePoint = curP.Y - P.Y;
                                            else if (double.IsInfinity(S))
                                                SlopePoint = curP.X - P.X;
                                            else
                                                SlopePoint = Convert.ToSingle(S) * (curP.X - P.X) - (curP.Y - P.Y);
                                            // A point within one unit of the line, which matches
                                            // the one-unit sweep step, becomes a candidate. A t of
                                            // exactly 0 or 1 marks that end knot as already
                                            // covered, so the knot checks below skip it.
                                            if (Math.Abs(SlopePoint) <= 1)
                                            { //if near path
                                                listInter.Add(new PointF(P.X, P.Y));
                                                idx.Add(k - 3);
                                                if (tArray[0] == 0) blnAddT0 = true;
                                                if (tArray[0]== 1) blnAddT1 = true;
                                            }
                                            else
                                            {
                                                // Too far from the line: this segment and its first
                                                // crossing are kept as the fallback.
                                                len++;
                                                deleteidx = k - 3;
                                                DelP = new PointF(splitP[0].X, splitP[0].Y);
                                            }  
                                        }
                                        else
                                        {
                                            // With several parameter values, the curve point
                                            // nearest the sweep line is kept as the single
                                            // candidate, without the one-unit limit used above; i
                                            // == 0 seeds the minimum.
                                            float mindsts = 0;
                                            //保留最近處的point//重疊點
                                            for (int i = 0; i < tArray.Length; i++)
                                            {
                                                PointF curve_point = PointOfFraction(Convert.ToSingle(tArray[i]), knots);

                                                float dsts = Convert.ToSingle(GetPointToLineDistance(curve_point, curP, S));

                                                if (i == 0 || dsts < mindsts)
                                                {
                                                    mindsts = dsts;
                                                    P = curve_point;
                                                }

                                                if (tArray[i] == 0) blnAddT0 = true;
                                                if (tArray[i] == 1) blnAddT1 = true;
                                            }
                                            listInter.Add(new PointF(P.X, P.Y));
                                            idx.Add(k - 3);
                                        } 
                                    }
                                    else
                                    {
                                        len++;
                                        deleteidx = k - 3;
                                        DelP = new PointF(splitP[0].X, splitP[0].Y);
                                    }

                                    // leftd and rightd measure how far the first crossing lies
                                    // from the segment's start and end knots; a knot is only added
                                    // when the crossing is at least as near to it as to the other
                                    // knot.
                                    double leftd = Math.Sqrt((splitP[0].X - knots[0].X) * (splitP[0].X - knots[0].X) + (splitP[0].Y - knots[0].Y) * (splitP[0].Y - knots[0].Y));
                                    double rightd = Math.Sqrt((splitP[0].X - knots[3].X) * (splitP[0].X - knots[3].X) + (splitP[0].Y - knots[3].Y) * (splitP[0].Y - knots[3].Y));

                                    if (!blnAddT0)
                                    {
                                        P = new PointF(knots[0].X, knots[0].Y);
                                        // The start knot becomes a candidate only if
                                        // CheckKnotIsTANPoint finds that the path touches the
                                        // sweep line there without crossing it.
                                        bool IsTANPoint = CheckKnotIsTANPoint(S, ppoints, blnClosed, k - 3, P);
                                        if (IsTANPoint)
                                        {
                                            if (leftd <= rightd)
                                            {
                                                listInter.Add(new PointF(P.X, P.Y));
                                                idx.Add(k - 3);
                                            } //準行的點才要判斷
                                        }
                                    }
                                    if (!blnAddT1)
                                    {
                                        P = new PointF(knots[3].X, knots[3].Y);
                                        // The end knot is checked the same way and recorded with
                                        // index k, which is also the start index of the following
                                        // segment.
                                        bool IsTANPoint = CheckKnotIsTANPoint(S, ppoints, blnClosed, k, P);
                                        if (IsTANPoint)
                                        {
                                            if (rightd <= leftd)
                                            {
                                                //準行的點才要判斷
                                                listInter.Add(new PointF(P.X, P.Y));
                                                idx.Add(k);
                                            }
                                        }

                                    }


                                    //是只與bezier交於某點
                                    if (listInter.Count == 1)
                                    {
                                        StartP = listInter[0];
                                        return idx[0];
                                    }
                                    else if (listInter.Count > 1) //是與bezier交於某兩點
                                    {
                                        // Each candidate is scored by how far its direction from
                                        // curP strays from the sweep line: |dX| for vertical, |dY|
                                        // for horizontal, otherwise |S - slope from curP|. A
                                        // vertical connector scores 1, and a candidate equal to
                                        // curP scores 0. The lowest score wins, and because the
                                        // comparison is strict, ties keep the earlier candidate.
                                        List<double> Diffs = new List<double>();
                                        List<double> IndexS = new List<double>();
                                        for (int i = 0; i < listInter.Count; i++)
                                        {
                                            if (listInter[i] != curP)
                                            {
                                                if (double.IsInfinity(S))
                                                    Diffs.Add(Math.Abs(listInter[i].X - curP.X));
                                                else if (S == 0)
                                                    Diffs.Add(Math.Abs(listInter[i].Y - curP.Y));
                                                else
                                                {
                                                    double S2 = (listInter[i].Y - curP.Y) / (listInter[i].X - curP.X);
                                                    if (double.IsInfinity(S2))
                                                        Diffs.Add(1);//某些非完全垂直的情形
                                                    else
                                                        Diffs.Add(Math.Abs(S - S2));
                                                }
                                            }
                                            else
                                                Diffs.Add(0);
                                            IndexS.Add(i);
                                        }
                                        int minIdx = 0;
                                        for (int n = 1; n < Diffs.Count; n++)
                                        {
                                            if (Diffs[minIdx] > Diffs[n])
                                                minIdx = n;
                                        }
                                        StartP = listInter[minIdx];
                                        return idx[minIdx];
                                    }
                                }
                            }
                        } while (k < ppoints.Length - 1);
                        // The line advances one unit only after every segment at this position has
                        // failed. The sweep ends once curP passes the far edge, which for sloped
                        // lines is Y + 2 × Height rather than the bottom edge.
                        if (run_x == 1)
                        {
                            curP.X += Step;
                            if (curP.X > ElementBounds.X + ElementBounds.Width) break;
                        }
                        else
                        {
                            curP.Y += Step;
                            if (S != 0 && !double.IsInfinity(S))
                            {
                                if (curP.Y > ElementBounds.Y + ElementBounds.Height * 2) break;
                            }
                            else
                            {
                                if (curP.Y > ElementBounds.Y + ElementBounds.Height) break;
                            }
                        }


                        // The fallback is returned only after a full pass at a position finds no
                        // candidate, so a proper candidate on any segment at that position wins
                        // over it; if the advance above has already left the bounds, the loop
                        // breaks and -1 is returned instead.
                        if (len > 0)
                        {
                            StartP = new PointF(DelP.X, DelP.Y);  //delete point
                            return deleteidx;
                        }
                    }
                    StartP = PointF.Empty;
                    return -1;
                }
            }
            catch (Exception ex)
            {
                StartP = PointF.Empty;
                // The exception message is kept with the method name added as prefix.
                throw new Exception("funGetStitchStartPoint:" + ex.Message);
            }
        }

        /// <summary>
        /// Same sweep as above, but step sets the direction and the increment. For zero, vertical
        /// or negative slopes, step 1 starts at top-left and any other value starts at
        /// bottom-right. For positive slopes, step -1 starts at bottom-left. A negative step ends
        /// at the matching lower bound.
        /// </summary>
        internal static int funGetStitchStartPoint(PointF[] ppoints, bool blnClosed, double S, int step, out PointF StartP)
        {
            try
            {
                using (GraphicsPath curvepath = new GraphicsPath())
                {
                    curvepath.AddBeziers(ppoints);
                    RectangleF ElementBounds = curvepath.GetBounds();
                    PointF P, curP;
                    int run_x = 2; //垂直Y遞增
                    if (double.IsInfinity(S))
                        run_x = 1;
                    if (S == 0 || double.IsInfinity(S) || S < 0)
                    {
                        if (step == 1)
                            curP = new PointF(ElementBounds.X, ElementBounds.Y);
                        else
                            curP = new PointF(ElementBounds.X + ElementBounds.Width, ElementBounds.Y + ElementBounds.Height);
                    }
                    else
                    {
                        if (step == -1)
                            curP = new PointF(ElementBounds.X, ElementBounds.Y + ElementBounds.Height);
                        else
                            curP = new PointF(ElementBounds.X + ElementBounds.Width, ElementBounds.Y);
                    }
                        

                    PointF[] knots = new PointF[4];
                    int len = 0, deleteidx = 0;
                    PointF DelP = new PointF();
                    // Apart from the start corner, the step size and the extra lower bounds below,
                    // each sweep position is handled exactly as in the first overload.
                    while (true)
                    {
                        int k = 0;
                        do
                        {
                            knots[0] = ppoints[k];
                            knots[1] = ppoints[++k];
                            knots[2] = ppoints[++k];
                            knots[3] = ppoints[++k];
                            //檢查與迭代的slope是否相交，並找出影響的point為knots
                            if (CheckIntersection(knots, curP, S, out P))
                            {
                                PointF[] splitP = new PointF[3];
                                float[] tVals = new float[3];
                                int q = 0;
                                //切割為2Bezier由交接處的點分割
                                q = CubicEquationSolver(knots, S, curP, out splitP, out tVals);
                                if (q > 0) // >= 1
                                {
                                    List<PointF> listInter = new List<PointF>();
                                    List<int> idx = new List<int>();
                                    bool blnAddT0 = false;
                                    bool blnAddT1 = false;
                                    double[] tArray;
                                    BezierSlopeSolver(knots, Convert.ToSingle(S), out tArray);

                                    if (tArray.Length != 0)
                                    {
                                        if (tArray.Length == 1)
                                        {
                                            P = PointOfFraction(Convert.ToSingle(tArray[0]), knots);

                                            float SlopePoint;

                                            if (S == 0)
                                                SlopePoint = curP.Y - P.Y;
                                            else if (double.IsInfinity(S))
                                                SlopePoint = curP.X - P.X;
                                            else
                                                SlopePoint = Convert.ToSingle(S) * (curP.X - P.X) - (curP.Y - P.Y);
                                            if (Math.Abs(SlopePoint) <= 1)
                                            { //if near path
                                                listInter.Add(new PointF(P.X, P.Y));
                                                idx.Add(k - 3);
                                                if (tArray[0] == 0) blnAddT0 = true;
                                                if (tArray[0] == 1) blnAddT1 = true;
                                            }
                                            else
                                            {
                                                len++;
                                                deleteidx = k - 3;
                                                DelP = new PointF(splitP[0].X, splitP[0].Y);
                                            }
                                        }
                                        else
                                        {
                                            float mindsts = 0;
                                            //保留最近處的point//重疊點
                                            for (int i = 0; i < tArray.Length; i++)
                                            {
                                                PointF curve_point = PointOfFraction(Convert.ToSingle(tArray[i]), knots);

                                                float dsts = Convert.ToSingle(GetPointToLineDistance(curve_point, curP, S));

                                                if (i == 0 || dsts < mindsts)
                                                {
                                                    mindsts = dsts;
                                                    P = curve_point;
                                                }

                                                if (tArray[i] == 0) blnAddT0 = true;
                                                if (tArray[i] == 1) blnAddT1 = true;
                                            }
                                            listInter.Add(new PointF(P.X, P.Y));
                                            idx.Add(k - 3);
                                        }
                                    }
                                    else
                                    {
                                        len++;
                                        deleteidx = k - 3;
                                        DelP = new PointF(splitP[0].X, splitP[0].Y);
                                    }

                                    double leftd = Math.Sqrt((splitP[0].X - knots[0].X) * (splitP[0].X - knots[0].X) + (splitP[0].Y - knots[0].Y) * (splitP[0].Y - knots[0].Y));
                                    double rightd = Math.Sqrt((splitP[0].X - knots[3].X) * (splitP[0].X - knots[3].X) + (splitP[0].Y - knots[3].Y) * (splitP[0].Y - knots[3].Y));

                                    if (!blnAddT0)
                                    {
                                        P = new PointF(knots[0].X, knots[0].Y);
                                        bool IsTANPoint = CheckKnotIsTANPoint(S, ppoints, blnClosed, k - 3, P);
                                        if (IsTANPoint)
                                        {
                                            if (leftd <= rightd)
                                            {
                                                //準行的點才要判斷
                                                listInter.Add(new PointF(P.X, P.Y));
                                                idx.Add(k - 3);
                                            }
                                        }
                                    }
                                    if (!blnAddT1)
                                    {
                                        P = new PointF(knots[3].X, knots[3].Y);
                                        bool IsTANPoint = CheckKnotIsTANPoint(S, ppoints, blnClosed, k, P);
                                        if (IsTANPoint)
                                        {
                                            if (rightd <= leftd)
                                            {
                                                //準行的點才要判斷
                                                listInter.Add(new PointF(P.X, P.Y));
                                                idx.Add(k);
                                            }
                                        }

                                    }

                                    //是只與bezier交於某點
                                    if (listInter.Count == 1)
                                    {
                                        StartP = listInter[0];
                                        return idx[0];
                                    }
                                    else if (listInter.Count > 1) //是與bezier交於某兩點
                                    {
                                        List<double> Diffs = new List<double>();
                                        List<double> IndexS = new List<double>();
                                        for (int i = 0; i < listInter.Count; i++)
                                        {
                                            if (listInter[i] != curP)
                                            {
                                                if (double.IsInfinity(S))
                                                    Diffs.Add(Math.Abs(listInter[i].X - curP.X));
                                                else if (S == 0)
                                                    Diffs.Add(Math.Abs(listInter[i].Y - curP.Y));
                                                else
                                                {
                                                    double S2 = (listInter[i].Y - curP.Y) / (listInter[i].X - curP.X);
                                                    if (double.IsInfinity(S2))
                                                        Diffs.Add(1);//某些非完全垂直的情形
                                                    else
                                                        Diffs.Add(Math.Abs(S - S2));
                                                }
                                            }
                                            else
                                                Diffs.Add(0);
                                            IndexS.Add(i);
                                        }
                                        int minIdx = 0;
                                        for (int n = 1; n < Diffs.Count; n++)
                                        {
                                            if (Diffs[minIdx] > Diffs[n])
                                                minIdx = n;
                                        }
                                        StartP = listInter[minIdx];
                                        return idx[minIdx];
                                    }
                                }
                            }
                        } while (k < ppoints.Length - 1);
                        if (run_x == 1)
                        {
                            // With a step of -1 the vertical sweep moves from the right edge
                            // leftward and stops once X passes the left edge.
                            curP.X += step;
                            if (curP.X > ElementBounds.X + ElementBounds.Width) break;
                            if (step < 0 && curP.X < ElementBounds.X) break;
                        }
                        else
                        {
                            // A negative step moves the line upward; sloped lines may run up to Y
                            // - Height, mirroring the Y + 2 × Height limit used when moving down.
                            curP.Y += step;
                            if (S != 0 && !double.IsInfinity(S))
                            {
                                if (curP.Y > ElementBounds.Y + ElementBounds.Height * 2) break;
                                if (step < 0 && curP.Y < ElementBounds.Y - ElementBounds.Height) break;
                            }
                            else
                            {
                                if (curP.Y > ElementBounds.Y + ElementBounds.Height) break;
                                if (step < 0 && curP.Y < ElementBounds.Y) break;
                            }
                        }


                        // Same fallback rule as the first overload: it is used only after a full
                        // pass without a candidate, and only if the bounds check above did not end
                        // the sweep.
                        if (len > 0)
                        {
                            StartP = new PointF(DelP.X, DelP.Y);  //delete point
                            return deleteidx;
                        }
                    }
                    StartP = PointF.Empty;
                    return -1;
                }
            }
            catch (Exception ex)
            {
                StartP = PointF.Empty;
                throw new Exception("funGetStitchStartPoint:" + ex.Message);
            }
        }

        /// <summary>
        /// Decides whether knot P at index Idx is a tangent touch for slope S. It samples ten
        /// points on the segment before the knot and ten on the segment after, measures each one's
        /// signed offset from the line of slope S through P, and returns true when at least four
        /// paired samples, walked outward from the knot, lie on one side. For an open path, the
        /// first and last knots return false; for a closed path, the neighbor wraps around the
        /// chain's ends.
        /// </summary>
        internal static bool CheckKnotIsTANPoint(double S, PointF[] ppoints, bool blnClosed, int Idx, PointF P)
        {
            try
            { 
                PointF[] knots = new PointF[4];
                PointF curve_point;
                double[] RK = new double[10];
                double[] LK = new double[10];  
                float tval;
                int j, k;
                bool blnRLine_MultProb = false;
                bool blnLLine_MultProb = false; 

                double Kr = double.NaN;
                double Kl = double.NaN;
                Kl = Kr = double.NaN;

                //Left Point ------------------------------------
                j = Idx;
                blnLLine_MultProb = false;
                // Index 0 has no segment before it; a closed path uses the segment ending at the
                // last point instead.
                if (j == 0)
                    if (blnClosed == false)
                        return false;  //第一點
                    else
                        j = ppoints.Length - 1; //終點
                // Walks backward over preceding segments while each is a straight line along S
                // (slopes within 0.0001, or both infinite), since such a segment lies on the line
                // and shows no side; the walk stops at the chain's start.
                do
                {
                    if (j <= 0) break;
                    knots[3] = ppoints[j];
                    knots[2] = ppoints[--j];
                    knots[1] = ppoints[--j];
                    knots[0] = ppoints[--j];

                    if (CheckBezierIsLine(knots, 0.5, out Kl))
                    { 
                        if (Math.Abs(Kl - S) < 0.0001 || double.IsInfinity(Kl) && double.IsInfinity(S))
                        {
                            //Line & Slope is all same (Possible is 3 points collinear) 
                            blnLLine_MultProb = true;
                        }
                        else blnLLine_MultProb = false;
                    }else{
                        blnLLine_MultProb = false;
                    }  

                } while (blnLLine_MultProb && j < ppoints.Length-1);  //去掉重疊的點

                // LK[0] is taken at t = 0.9, nearest the knot since this segment ends at P, and
                // LK[9] at t = 0; the sign of each value tells which side of the line through P
                // the sample lies on.
                k = 0;
                tval = 0.9f;
                while (tval >= 0)
                { 
                    curve_point = PointOfFraction(tval, knots);
                    //Left Associated Point Slope Sign
                    if (double.IsInfinity(S))
                        LK[k] = curve_point.X - P.X;
                    else if (S == 0)
                        LK[k] = curve_point.Y - P.Y;
                    else
                        LK[k] = S * (curve_point.X - P.X) - (curve_point.Y - P.Y);
                    tval -= 0.1f;
                    // Rounding to one decimal after each step stops the float error of 0.1f from
                    // adding up, keeping samples at exact tenths so the loop yields exactly ten
                    // values for the ten-slot array.
                    tval = Convert.ToSingle(tval.ToString("0.0"));
                    k++;
                }


                //Right Point ------------------------------------
                j = Idx;
                blnRLine_MultProb = false;
                // The last index has no following segment; a closed path uses the segment starting
                // at index 0 instead.
                if (Idx == ppoints.Length - 1)
                    if (blnClosed == false)
                        return false;//最後一點
                    else
                        j = 0;  //第一點

                // Walks forward over following segments that lie along S, using the same test as
                // the backward walk.
                do
                {
                   
                    knots[0] = ppoints[j];
                    knots[1] = ppoints[++j];
                    knots[2] = ppoints[++j];
                    knots[3] = ppoints[++j];
                    if (CheckBezierIsLine(knots, 0.5, out Kr))
                    { 
                        if (Math.Abs(Kr - S) < 0.0001 || double.IsInfinity(Kr) && double.IsInfinity(S))
                        {
                            //Line & Slope is all same (Possible is 3 points collinear) 
                            blnRLine_MultProb = true;
                        }
                        else blnRLine_MultProb = false;
                    }
                    else
                    {
                        blnRLine_MultProb = false;
                    } 
                } while (blnRLine_MultProb && j < ppoints.Length-1);  //去掉重疊的點

                // If both neighbors lie along the line, the knot sits inside a straight run on the
                // sweep line and is not counted as a touch.
                if (blnLLine_MultProb && blnRLine_MultProb) return false;

                // RK[0] is taken at t = 0.1, nearest the knot since this segment starts at P, so
                // RK[i] and LK[i] pair samples at a similar distance from the knot.
                k = 0;
                tval = 0.1f;
                while (tval <= 1f)
                {
                    curve_point = PointOfFraction(tval, knots);
                    //Right Associated Point Slope Sign
                    if (double.IsInfinity(S))
                        RK[k] = curve_point.X - P.X;
                    else if (S == 0)
                        RK[k] = curve_point.Y - P.Y;
                    else
                        RK[k] = S * (curve_point.X - P.X) - (curve_point.Y - P.Y);
                    tval += 0.1f;
                    tval = float.Parse(tval.ToString("0.0"));
                    k++;
                }


                // currentslop0 is 0 until a side is found, 1 for positive offsets and 2 for
                // negative ones; countSlop0 counts same-side samples. When one neighbor lies along
                // the line, only the other neighbor's samples are used. Zero offsets neither count
                // nor stop the walk, while a sign change stops it.
                int countSlop0 = 0;
                int currentslop0 = 0;
                for (int i = 0; i < 10; i++)
                {
                    if (currentslop0 == 0)
                    {
                        if (!blnLLine_MultProb && !blnRLine_MultProb)
                        {
                            if (LK[i] > 0 && RK[i] > 0)
                            {
                                currentslop0 = 1;
                                countSlop0 = countSlop0 + 1;
                            }
                            else if (LK[i] < 0 && RK[i] < 0)
                            {
                                currentslop0 = 2;
                                countSlop0 = countSlop0 + 1;
                            }
                            else if (LK[i] > 0 && RK[i] < 0 || (LK[i] < 0 && RK[i] > 0))
                            {
                                break;
                            }
                        }
                        else if (!blnLLine_MultProb)
                        {
                            if (LK[i] > 0)
                            {
                                currentslop0 = 1;
                                countSlop0 = countSlop0 + 1;
                            }
                            else if (LK[i] < 0)
                            {
                                currentslop0 = 2;
                                countSlop0 = countSlop0 + 1;
                            }
                        }
                        else
                        {
                            if (RK[i] > 0)
                            {
                                currentslop0 = 1;
                                countSlop0 = countSlop0 + 1;
                            }
                            else if (RK[i] < 0)
                            {
                                currentslop0 = 2;
                                countSlop0 = countSlop0 + 1;
                            }
                        }


                    }
                    else if (currentslop0 == 1)
                    {
                        if (!blnLLine_MultProb && !blnRLine_MultProb)
                        {
                            if (LK[i] < 0 || RK[i] < 0)
                            {
                                break;
                            }
                            else if (LK[i] > 0 && RK[i] > 0)
                                countSlop0 = countSlop0 + 1;
                        }
                        else if (!blnLLine_MultProb)
                        {
                            if (LK[i] < 0)
                            {
                                break;
                            }
                            else if (LK[i] > 0)
                                countSlop0 = countSlop0 + 1;
                        }
                        else
                        {
                            if (RK[i] < 0)
                            {
                                break;
                            }
                            else if (RK[i] > 0)
                                countSlop0 = countSlop0 + 1;
                        }
                    }
                    else if (currentslop0 == 2)
                    {
                        if (!blnLLine_MultProb && !blnRLine_MultProb)
                        {
                            if (LK[i] > 0 || RK[i] > 0)
                            {
                                break;
                            }
                            else if (LK[i] < 0 && RK[i] < 0)
                                countSlop0 = countSlop0 + 1;
                        }
                        else if (!blnLLine_MultProb)
                        {
                            if (LK[i] > 0)
                            {
                                break;
                            }
                            else if (LK[i] < 0)
                                countSlop0 = countSlop0 + 1;
                        }
                        else
                        {
                            if (RK[i] > 0)
                            {
                                break;
                            }
                            else if (RK[i] < 0)
                                countSlop0 = countSlop0 + 1;
                        }
                    }
                } 
                // At the top of a bump under a horizontal line (S = 0), both neighbors have Y
                // offsets of the same sign at all ten samples, so the count reaches 10 and the
                // knot is a touch. Where the path crosses the line, the first pair has opposite
                // signs and the count stays 0.
                if (countSlop0 >= 4)
                    return true;
                else return false;
            }
            catch(Exception ex)
            {
                // The exception message is kept with the method name added as prefix.
                throw new Exception("CheckKnotIsTANPoint:" + ex.Message);
            }
        }
         

    } 
}
