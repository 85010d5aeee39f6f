/*
 * Turns pairs of rails into zigzag stitch point sequences, and adds helpers that join point lists,
 * insert stitches where stitches cross polylines, and scale stitch parameter sets. GenZigzagStitch
 * walks two Bezier rails in step and splits them into spans at corners. For each span it divides
 * the longer rail into equal steps, maps each step to the same curve parameter on the other rail,
 * and alternates between the rails. The ControlPoint overload of GenZigzagStitch_Lines does
 * similar work for pairs of polylines, with one rail offset by half a step, and joins each pair's
 * run with PointsAppend. The generators read the class-level Corner_thres threshold;
 * GetIntersectionByPolylines and the StitchParaScale overloads work on finished stitch lists and
 * parameter sets.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using CommonLib;

namespace PicStitch
{
    public partial class clsFunction
    {
        #region 繡花邏輯生成

        /// <summary>
        /// Needs both rail lists non-empty and equal in count, or it returns an empty list. After
        /// linking, each rail is read as a cubic Bezier chain: a start point followed by three
        /// points per segment. Both rails are indexed with the same cpIdx, so they are walked
        /// segment by segment in step, and spans are closed at corners.
        /// </summary>
        public static List<PointF> GenZigzagStitch(float W, float L, List<List<PointF>> n_CP1, List<List<PointF>> n_CP2)
        {
            List<PointF> vPts = new List<PointF>();
            // L is overwritten with each span's step length, so L0 keeps the requested maximum
            // step for every span.
            float L0 = L;
            if (n_CP1.Count > 0 && n_CP2.Count > 0 && n_CP1.Count == n_CP2.Count)
            {
                // CornerCheck tags each linked point with a CornerType judged against
                // Corner_thres; a corner on either rail closes the current span.
                List<ControlPoint> CP1 = CornerCheck(funLinkPointList(n_CP1).ToArray(), Corner_thres);
                List<ControlPoint> CP2 = CornerCheck(funLinkPointList(n_CP2).ToArray(), Corner_thres);
                try
                {
                    PointF[] bzPoints = new PointF[4];
                    List<PointF> SegStitch1 = new List<PointF>();
                    List<PointF> SegStitch2 = new List<PointF>();
                    double temp1_length;
                    double temp2_length;
                    int cpIdx = 0;
                    do
                    {
                        // An empty buffer means a new span starts at the current point, which is
                        // the end point of the previous span, so consecutive spans share that
                        // point.
                        if (SegStitch1.Count == 0)
                        {
                            SegStitch1.Add(new PointF(CP1[cpIdx].x, CP1[cpIdx].y));
                            SegStitch2.Add(new PointF(CP2[cpIdx].x, CP2[cpIdx].y));
                        }

                        // The next three points complete one cubic segment (two handles and an end
                        // point) on each rail; cpIdx finishes on the segment's end point.
                        cpIdx++;
                        SegStitch1.Add(new PointF(CP1[cpIdx].x, CP1[cpIdx].y));
                        SegStitch2.Add(new PointF(CP2[cpIdx].x, CP2[cpIdx].y));

                        cpIdx++;
                        SegStitch1.Add(new PointF(CP1[cpIdx].x, CP1[cpIdx].y));
                        SegStitch2.Add(new PointF(CP2[cpIdx].x, CP2[cpIdx].y));

                        cpIdx++;
                        SegStitch1.Add(new PointF(CP1[cpIdx].x, CP1[cpIdx].y));
                        SegStitch2.Add(new PointF(CP2[cpIdx].x, CP2[cpIdx].y));
                        // Keep adding segments while both end points are ordinary points and the
                        // rail is not finished; a corner on either rail, or reaching the last
                        // point, closes the span.
                        if (CP1[cpIdx].CornerType <= (int)PointCornerType.NONCORNER
                            && CP2[cpIdx].CornerType <= (int)PointCornerType.NONCORNER
                            && cpIdx < CP1.Count - 1)
                        { 

                        }
                        else
                        {
                            // GetBeziersLength measures each span; the longer rail decides how
                            // many steps the span gets.
                            temp1_length = GetBeziersLength(SegStitch1.ToArray());
                            temp2_length = GetBeziersLength(SegStitch2.ToArray());

                            #region 貝茲曲線已經由23個方向挹注點後, 切成小段

                            // tnBCP1 and tnBCP2 collect the span's stitch nodes for rail 1 and
                            // rail 2; they must end with equal counts to be interleaved.
                            List<NodeInBC> tnBCP1 = new List<NodeInBC>();
                            List<NodeInBC> tnBCP2 = new List<NodeInBC>();
                            GraphicsPath gPath = new GraphicsPath();
                            
                            // Flattening turns each Bezier chain into a polyline; only its first
                            // and last points are used, as span ends when no subdivision happens.
                            gPath.AddBeziers(SegStitch1.ToArray());
                            gPath.Flatten();
                            PointF[] GPath1_Points = gPath.PathPoints;

                            gPath.Reset();
                            gPath.AddBeziers(SegStitch2.ToArray());
                            gPath.Flatten();
                            PointF[] GPath2_Points = gPath.PathPoints;
                            gPath.Dispose();

                            List<PointF> Points_output1 = new List<PointF>();
                            List<PointF> Points_output2 = new List<PointF>();
                           
                            // When the longer rail is shorter than L0, the whole span becomes a
                            // single stitch pair: the start and end of each rail. Equal lengths
                            // count as rail 1 being longer.
                            if (temp1_length >= temp2_length && temp1_length < L0
                                || temp2_length > temp1_length && temp2_length < L0)
                            {
                                
                                tnBCP1.Add(new NodeInBC(0, 0, 0, GPath1_Points[0])); tnBCP1.Add(new NodeInBC(0, 0, 0, GPath1_Points[GPath1_Points.Length - 1]));
                                tnBCP2.Add(new NodeInBC(0, 0, 0, GPath2_Points[0])); tnBCP2.Add(new NodeInBC(0, 0, 0, GPath2_Points[GPath2_Points.Length - 1]));
                            }
                            else
                            {
                                if (temp1_length >= temp2_length)
                                {
                                    // Equal split: pcount = ceil(length / L0) and L = length /
                                    // pcount rounded to four decimals, so no step exceeds L0.
                                    // Example: length 25 with L0 10 gives pcount 3 and L 8.3333.
                                    double pcount = System.Math.Ceiling(temp1_length / L0);
                                    L = Convert.ToSingle(double.Parse((temp1_length / pcount).ToString("0.0000"))); //等長切割            
                                    // funRunningPathDetail yields nodes that carry the segment
                                    // start index CP_Idx and the curve parameter CP_t of each
                                    // point on rail 1.
                                    tnBCP1 = funRunningPathDetail(L, L, SegStitch1.ToArray());

                                    //tnBCP1 轉到 tnBCP2
                                    if (tnBCP1.Count > 2)
                                    {
                                        for (int tpi = 0; tpi < tnBCP1.Count; tpi++)
                                        {
                                            // The partner point is taken on rail 2's cubic at the
                                            // same segment (four control points from CP_Idx) and
                                            // the same parameter t, not at the same arc length, so
                                            // rail 2 spacing follows its own curve shape.
                                            PointF destPt = PointOfFraction(tnBCP1[tpi].CP_t, SegStitch2.GetRange(tnBCP1[tpi].CP_Idx, 4).ToArray());
                                            tnBCP2.Add(new NodeInBC(tnBCP1[tpi].CP_Idx, tnBCP1[tpi].CP_Idx, tnBCP1[tpi].CP_t, destPt));
                                        }
                                    }
                                    else if (tnBCP1.Count == 2)
                                    {
                                        // With only two nodes on rail 1, rail 2 uses its flattened
                                        // start and end points.
                                        tnBCP2.Add(new NodeInBC(0, 0, 0, GPath2_Points[0])); tnBCP2.Add(new NodeInBC(0, 0, 0, GPath2_Points[GPath2_Points.Length - 1]));
                                    }
                                }
                                else
                                {
                                    // Mirror case: rail 2 is longer, so it is divided and rail 1
                                    // points come from its parameters. Here any result of two or
                                    // fewer nodes falls back to rail 1's end points.
                                    double pcount = System.Math.Ceiling(temp2_length / L0);
                                    L = Convert.ToSingle(double.Parse((temp2_length / pcount).ToString("0.0000"))); //等長切割 

                                    tnBCP2 = funRunningPathDetail(L, L, SegStitch2.ToArray());

                                    //tnBCP2 轉到 tnBCP1
                                    
                                    if (tnBCP2.Count > 2)
                                    {
                                        for (int tpi = 0; tpi < tnBCP2.Count; tpi++)
                                        {
                                            PointF destPt = PointOfFraction(tnBCP2[tpi].CP_t, SegStitch1.GetRange(tnBCP2[tpi].CP_Idx, 4).ToArray());
                                            tnBCP1.Add(new NodeInBC(tnBCP2[tpi].CP_Idx, tnBCP2[tpi].CP_Idx, tnBCP2[tpi].CP_t, destPt));
                                        }
                                    }
                                    else
                                    {
                                        tnBCP1.Add(new NodeInBC(0, 0, 0, GPath1_Points[0])); tnBCP1.Add(new NodeInBC(0, 0, 0, GPath1_Points[GPath1_Points.Length - 1]));
                                    }
                                }     

                            }
                            // Each zigzag leg needs one node on each rail; unequal counts raise an
                            // exception that the catch rethrows with the method name prefixed.
                            if (tnBCP1.Count == tnBCP2.Count)
                            {
                                if (vPts.Count > 0)
                                {
                                    // After the first span, each rail's first node repeats the
                                    // previous span's last pair, so it is dropped.
                                    tnBCP1.RemoveAt(0); tnBCP2.RemoveAt(0);
                                }
                                int tnIdx1, tnIdx2;
                                tnIdx1 = tnIdx2 = 0;
                                // Nodes alternate rail 1, rail 2, rail 1, and so on; the break
                                // limits the inner loop to one rail 2 point per pass. Example:
                                // nodes a0, a1 and b0, b1 give a0 b0 a1 b1.
                                while (tnIdx1 < tnBCP1.Count)
                                {
                                    vPts.Add(tnBCP1[tnIdx1].P);
                                    while (tnIdx2 < tnBCP2.Count)
                                    {
                                        vPts.Add(tnBCP2[tnIdx2].P);
                                        tnIdx2++;
                                        break;
                                    }
                                    tnIdx1++;
                                }
                            }
                            else throw new Exception("Logical Exception!");
                            #endregion
                            // Clearing both buffers makes the next pass seed a new span from the
                            // current end point.
                            SegStitch1.Clear();
                            SegStitch2.Clear();
                        }
                    }
                    while (cpIdx < CP1.Count - 1);

                    return vPts;
                                    
                }
                catch (Exception ex)
                {
                    // Any failure is rethrown as a new exception holding only the prefixed
                    // message, without the original as inner exception.
                    throw new Exception("GenZigzagStitch:" + ex.Message);
                }
              
            }
            // Reached only when the rail list checks fail, returning the empty list.
            return vPts;
        }

        /// <summary>
        /// Builds one ControlPoint list per polyline with CornerCheckForLine and Corner_thres, then
        /// delegates to the ControlPoint overload. Both overloads wrap errors with the same prefix,
        /// so a failure inside the delegate surfaces with the prefix twice.
        /// </summary>
        public static List<PointF> GenZigzagStitch_Lines(float W, float L, List<List<PointF>> n_CP1, List<List<PointF>> n_CP2)
        {
            try
            {
                List<List<ControlPoint>> CP1 = new List<List<ControlPoint>>();
                List<List<ControlPoint>> CP2 = new List<List<ControlPoint>>();
                for (int i = 0; i < n_CP1.Count; i++)
                    CP1.Add(CornerCheckForLine(n_CP1[i].ToArray(), Corner_thres));
                for (int i = 0; i < n_CP2.Count; i++)
                    CP2.Add(CornerCheckForLine(n_CP2[i].ToArray(), Corner_thres));

                return GenZigzagStitch_Lines(W, L, CP1, CP2);
            }
            catch (Exception ex)
            {
                throw new Exception("GenZigzagStitch:" + ex.Message);
            }           
        }

        /// <summary>
        /// Index i pairs polyline i of both rails; each pair yields its own zigzag run, and the
        /// runs are joined in order. The rail lists must be non-empty and equal in count, or the
        /// result is empty.
        /// </summary>
        public static List<PointF> GenZigzagStitch_Lines(float W, float L, List<List<ControlPoint>> n_CP1, List<List<ControlPoint>> n_CP2)
        {
            float L0 = L;
            List<PointF> vPts = new List<PointF>();

            if (n_CP1.Count > 0 && n_CP2.Count > 0 && n_CP1.Count == n_CP2.Count)
            {
                try
                {
                    List<PointF> SegStitch1 = new List<PointF>();
                    List<PointF> SegStitch2 = new List<PointF>();

                    List<int> tnBlocks = new List<int>();
                    for (int i = 0; i < n_CP1.Count; i++)
                    {
                        List<ControlPoint> cp1 = n_CP1[i];
                        List<ControlPoint> cp2 = n_CP2[i];
                        List<PointF> pt1 = ConvertToPointFList(cp1);
                        List<PointF> pt2 = ConvertToPointFList(cp2);
                        // Lengths are rounded to four decimals so that the step count and the step
                        // lengths below come from the same values.
                        double temp1_length = GetLinesLength(cp1.ToArray());
                        double temp2_length = GetLinesLength(cp2.ToArray());
                        temp1_length = double.Parse(temp1_length.ToString("0.0000"));
                        temp2_length = double.Parse(temp2_length.ToString("0.0000"));
                        List<PointF> tFPoints1 = new List<PointF>();
                        List<PointF> tFPoints2 = new List<PointF>();
                        double pcount;
                        // pcount comes from the longer polyline, so both rails get the same number
                        // of steps, each with its own step length. Example: lengths 30 and 20 with
                        // L0 7 give pcount 5, with steps of 6 on rail 1 and 4 on rail 2.
                        if (temp1_length >= temp2_length)
                        {
                            pcount = System.Math.Ceiling(temp1_length / L0);
                            L = Convert.ToSingle(double.Parse((temp1_length / pcount).ToString("0.0000"))); //等長切割
                            tFPoints1 = funRunningPathForLine(L, L, cp1.ToArray(), false);
                            L = Convert.ToSingle(double.Parse((temp2_length / pcount).ToString("0.0000"))); //等長切割
                            // Rail 2 is run with half its step as the first argument; the count
                            // checks below take its normal result to be one point more than rail
                            // 1's.
                            tFPoints2 = funRunningPathForLine(L / 2, L, cp2.ToArray(), false);
                        }
                        else
                        {
                            pcount = System.Math.Ceiling(temp2_length / L0);
                            // Rail 2 is longer here, but the step lengths are set the same way as
                            // in the branch above, each rail divided into pcount parts.
                            L = Convert.ToSingle(double.Parse((temp1_length / pcount).ToString("0.0000"))); //等長切割
                            tFPoints1 = funRunningPathForLine(L, L, cp1.ToArray(), false);
                            L = Convert.ToSingle(double.Parse((temp2_length / pcount).ToString("0.0000"))); //等長切割
                            tFPoints2 = funRunningPathForLine(L / 2, L, cp2.ToArray(), false);
                        }

                        if (tFPoints1.Count > 2 && tFPoints2.Count > 2)
                        {
                            // Normal counts are pcount + 1 on rail 1 and pcount + 2 on rail 2, a
                            // difference of one. When the difference is not one and one rail has
                            // its normal count, a rail with one extra point loses its
                            // second-to-last point. Example: pcount 3 with 5 points on each rail
                            // removes one from rail 1, leaving 4 and 5.
                            if (Math.Abs(tFPoints1.Count - tFPoints2.Count) != 1)
                            {
                                if (tFPoints1.Count - pcount == 1 || tFPoints2.Count - pcount == 2)
                                {
                                    if (tFPoints1.Count - pcount == 2)
                                        tFPoints1.RemoveAt(tFPoints1.Count - 2);
                                    else if (tFPoints2.Count - pcount == 3)
                                        tFPoints2.RemoveAt(tFPoints2.Count - 2);
                                }
                            }
                        }

                        List<PointF> tFPoints_temp = new List<PointF>();
                        if (tFPoints2.Count > 1)
                        {
                            // Rail 2 loses its first and last points, keeping only the in-between
                            // points that the zigzag crosses to, so each run begins on rail 1.
                            tFPoints2.RemoveAt(0); tFPoints2.RemoveAt(tFPoints2.Count - 1);
                        }

                        #region 1-1-3 Coding the line stitches(applied to both Runing and Triple-Stitch parts))

                        if (tFPoints1.Count > 0 &&
                            tFPoints2.Count > 0)
                        {
                            #region 1-1-3(2) 12點, 12-1點, 1-2點, 2-3點, 3-4點, 4-5點, 5-6點, 6-7點, 7-8點, 8-9點, 9-10點, 10-11點, 11-12點

                            int tnIdx, tnIdx2;
                            tnIdx = tnIdx2 = 0;
                            bool lock1 = false, lock2 = false;
                            // Points alternate rail 1 then rail 2. Each index stops at its rail's
                            // last point and sets its lock; the loop ends when both locks are set,
                            // or at rail 1's last point once rail 2 is used up. Example: a0 to a3
                            // and b0 to b2 give a0 b0 a1 b1 a2 b2 a3. If rail 2 outlasts rail 1,
                            // rail 1's last point repeats between the remaining rail 2 points.
                            while (tnIdx < tFPoints1.Count)
                            {
                                tFPoints_temp.Add(tFPoints1[tnIdx]);
                                if (tnIdx == tFPoints1.Count - 1)
                                {
                                    if (lock2)
                                    {
                                        break;
                                    }
                                }
                                while (tnIdx2 < tFPoints2.Count)
                                {
                                    tFPoints_temp.Add(tFPoints2[tnIdx2]);
                                    tnIdx2++;
                                    if (tnIdx2 > tFPoints2.Count - 1)
                                    {
                                        tnIdx2 = tFPoints2.Count - 1;
                                        lock2 = true;
                                    }
                                    break;
                                }
                                tnIdx++;
                                if (tnIdx > tFPoints1.Count - 1)
                                {
                                    tnIdx = tFPoints1.Count - 1;
                                    lock1 = true;
                                }

                                //兩邊都走到最後一點時結束
                                if (lock1 == lock2 && lock1 == true)
                                {
                                    break;
                                }
                            }

                            #endregion
                        }
                        #endregion .... 1-1-3 Coding the line stitches(applied to both Runing and Triple-Stitch parts))

                        // PointsAppend drops the run's first point if it repeats the last
                        // collected point, and leaves vPts as it is when the run is empty.
                        vPts = PointsAppend(vPts, tFPoints_temp);
                    }

                    return vPts;                   

                }
                catch (Exception ex)
                {
                    throw new Exception("GenZigzagStitch:" + ex.Message);
                }
            }

            return vPts;
        }

        /// <summary>
        /// Returns a new list holding Points_ALL followed by Points, skipping Points[0] when
        /// IsTheSamePoint, at the "0.00" format, judges it equal to the last existing point. A null
        /// or empty Points returns Points_ALL itself, and any exception also returns Points_ALL as
        /// it was.
        /// </summary>
        internal static List<ControlPoint> PointsAppend(List<ControlPoint> Points_ALL, List<ControlPoint> Points)
        {
            if (Points == null || Points.Count <= 0)
                return Points_ALL;
            List<ControlPoint> Points_buff = new List<ControlPoint>();
            try
            {
                if (Points_ALL == null || Points_ALL.Count <= 0)
                {
                    Points_buff.AddRange(new List<ControlPoint>(Points));

                }
                else
                {
                    Points_buff.AddRange(new List<ControlPoint>(Points_ALL));
                    ControlPoint t1 = Points_buff[(Points_buff.Count - 1)], t2 = Points[0];
                    if (IsTheSamePoint(t1, t2,"0.00"))
                    {
                        List<ControlPoint> temp = new List<ControlPoint>();
                        temp.AddRange(new List<ControlPoint>(Points));
                        temp.RemoveAt(0);
                        Points_buff.AddRange(new List<ControlPoint>(temp));

                    }
                    else
                        Points_buff.AddRange(new List<ControlPoint>(Points));
                }
                return Points_buff;
            }
            catch
            {
                return Points_ALL;
            }
        }
        /// <summary>
        /// Same joining rule for PointF. Two points match when both coordinates format to the same
        /// four-decimal text; for example, 1.00004 and 1.0000 both give "1.0000". Neither input
        /// list is modified.
        /// </summary>
        internal static List<PointF> PointsAppend(List<PointF> Points_ALL, List<PointF> Points)
        {
            if (Points == null || Points.Count <= 0)
                return Points_ALL;
            List<PointF> Points_buff;
            try
            {
                if (Points_ALL == null || Points_ALL.Count <= 0)
                {
                    Points_buff = new List<PointF>();
                    Points_buff.AddRange(new List<PointF>(Points));

                }
                else
                {
                    Points_buff = new List<PointF>(Points_ALL);
                    PointF t1 = Points_buff[(Points_buff.Count - 1)], t2 = Points[0];
                    if (t1.X.ToString("0.0000") == t2.X.ToString("0.0000") && t1.Y.ToString("0.0000") == t2.Y.ToString("0.0000"))
                    {
                        List<PointF> temp = new List<PointF>(Points);
                        temp.RemoveAt(0);
                        Points_buff.AddRange(new List<PointF>(temp));

                    }
                    else
                        Points_buff.AddRange(new List<PointF>(Points));
                }
                return Points_buff;
            }
            catch
            {
                return Points_ALL;
            }
        }
        /// <summary>
        /// Integer version; whole numbers formatted to four decimals match only when X and Y are
        /// exactly equal.
        /// </summary>
        internal static List<Point> PointsAppend(List<Point> Points_ALL, List<Point> Points)
        {
            if (Points == null || Points.Count <= 0)
                return Points_ALL;
            List<Point> Points_buff;
            try
            {
                if (Points_ALL == null || Points_ALL.Count <= 0)
                {
                    Points_buff = new List<Point>();
                    Points_buff.AddRange(new List<Point>(Points));

                }
                else
                {
                    Points_buff = new List<Point>(Points_ALL);
                    Point t1 = Points_buff[(Points_buff.Count - 1)], t2 = Points[0];
                    if (t1.X.ToString("0.0000") == t2.X.ToString("0.0000") && t1.Y.ToString("0.0000") == t2.Y.ToString("0.0000"))
                    {
                        List<Point> temp = new List<Point>(Points);
                        temp.RemoveAt(0);
                        Points_buff.AddRange(new List<Point>(temp));

                    }
                    else
                        Points_buff.AddRange(new List<Point>(Points));
                }
                return Points_buff;
            }
            catch
            {
                return Points_ALL;
            }
        }
        /// <summary>
        /// Joins deep copies, so later changes to the result do not reach the caller's
        /// clsStitchPoint objects. The first new point is dropped only on exact coordinate
        /// equality. With AddJump, a Jump-coded point placed at the first appended position goes in
        /// before the new points.
        /// </summary>
        public static List<clsStitchPoint> PointsAppend(List<clsStitchPoint> Points_ALL, List<clsStitchPoint> Points, bool AddJump)
        {
            if (Points == null || Points.Count <= 0)
                return Points_ALL;
            List<clsStitchPoint> Points_buff;
            List<clsStitchPoint> Points_append = StitchPointsListCopy(Points);
            try
            {
                if (Points_ALL == null || Points_ALL.Count <= 0)
                {
                    Points_buff = new List<clsStitchPoint>();

                }
                else
                {
                    Points_buff = StitchPointsListCopy(Points_ALL);
                    PointF t1 = Points_buff[(Points_buff.Count - 1)].Pt, t2 = Points[0].Pt;
                    if (t1.X == t2.X && t1.Y == t2.Y)
                    {

                        // If Points held only this point, the copy is now empty. With AddJump, the
                        // index below then throws and the catch returns Points_ALL; without
                        // AddJump, a copy of Points_ALL is returned.
                        Points_append.RemoveAt(0);
                                               

                    }
                }
                if (AddJump)
                {
                    clsStitchPoint jumpP = new clsStitchPoint(CommonLib.CodeTypes.Jump, Points_append[0].Pt);
                    Points_buff.Add(jumpP);
                }
                Points_buff.AddRange(new List<clsStitchPoint>(Points_append));
                return Points_buff;
            }
            catch
            {
                return Points_ALL;
            }
        }
        /// <summary>
        /// Makes new clsStitchPoint objects with the same Code and a new PointF, so the copy holds
        /// separate point objects from the source.
        /// </summary>
        internal static List<clsStitchPoint> StitchPointsListCopy(List<clsStitchPoint> stitchpoints)
        {
            List<clsStitchPoint> copylst = new List<clsStitchPoint>();
            for (int i = 0; i < stitchpoints.Count; i++)
            {
                clsStitchPoint n_stiPt = new clsStitchPoint(stitchpoints[i].Code, new PointF(stitchpoints[i].Pt.X, stitchpoints[i].Pt.Y));
                copylst.Add(n_stiPt);
            }
            return copylst;
        }

        /// <summary>
        /// Walks consecutive stitch pairs and inserts a point wherever the straight segment between
        /// them crosses any segment of any polyline. Points before CheckStartIdx are copied
        /// unchanged, and points with other codes pass through as they are. On any exception the
        /// input list is returned.
        /// </summary>
        internal static List<clsStitchPoint> GetIntersectionByPolylines(List<List<PointF>> PolylineList, List<clsStitchPoint> StitchPoints, int CheckStartIdx)
        {
            try
            {
                List<clsStitchPoint> n_StitchPoints = new List<clsStitchPoint>();
                clsStitchPoint t_Point;
                int c_count; PointF pt0, pt1,temp_pt0,temp_pt1,pt2;
                if (CheckStartIdx > 0)
                {
                    //先寫入CheckStartIndex要檢查的前一個點，如下
                    for (int K = 0; K < CheckStartIdx; K++)
                    {
                        n_StitchPoints.Add(new clsStitchPoint(StitchPoints[K].Code, StitchPoints[K].Pt));
                    }
                }
                c_count = StitchPoints.Count;
                pt0 = temp_pt0 = temp_pt1 = pt1 = pt2 = PointF.Empty;
                for (int i = CheckStartIdx; i < c_count; i++)
                {
                    // pt0 is the last point already written. The current point is compared with it
                    // so a stitch is not written twice, since the previous pass already appended
                    // it as that segment's end.
                    if (n_StitchPoints.Count > 0)
                        pt0 = new PointF(n_StitchPoints[(n_StitchPoints.Count - 1)].Pt.X, n_StitchPoints[(n_StitchPoints.Count - 1)].Pt.Y);
                    else
                        pt0 = PointF.Empty;

                    CommonLib.CodeTypes codetemp;
                    codetemp = CommonLib.CodeTypes.Stitch;
                    // Only Stitch and ZigZagStitch points start a segment; any other code is
                    // copied and skipped.
                    if (StitchPoints[i].Code == CommonLib.CodeTypes.Stitch || StitchPoints[i].Code == CommonLib.CodeTypes.ZigZagStitch)
                    {
                        // A stitch-type final point ends the loop; it is in the output only if the
                        // previous pass appended it as its segment end.
                        if (i + 1 < c_count)
                        {
                            temp_pt0 = StitchPoints[i].Pt;
                            temp_pt1 = StitchPoints[i + 1].Pt;
                            // Points inserted on this segment take the code of its end point.
                            codetemp = StitchPoints[i + 1].Code;
                            if (codetemp == CommonLib.CodeTypes.Stitch || codetemp == CommonLib.CodeTypes.ZigZagStitch)
                            {
                                if (n_StitchPoints.Count <= 0 || (pt0.X != temp_pt0.X || pt0.Y != temp_pt0.Y) || (n_StitchPoints[(n_StitchPoints.Count - 1)].Code != CommonLib.CodeTypes.Stitch && n_StitchPoints[(n_StitchPoints.Count - 1)].Code != CommonLib.CodeTypes.ZigZagStitch))
                                {
                                    t_Point = new clsStitchPoint(StitchPoints[i].Code, temp_pt0);
                                    n_StitchPoints.Add(t_Point);

                                }
                            }
                            else
                            {
                                // When the next point is not a stitch type, no segment is tested;
                                // the current point is written if needed, and the next point is
                                // copied on the following pass.
                                if (n_StitchPoints.Count <= 0 || (pt0.X != temp_pt0.X || pt0.Y != temp_pt0.Y) || (n_StitchPoints[(n_StitchPoints.Count - 1)].Code != CommonLib.CodeTypes.Stitch && n_StitchPoints[(n_StitchPoints.Count - 1)].Code != CommonLib.CodeTypes.ZigZagStitch))
                                    n_StitchPoints.Add(new clsStitchPoint(StitchPoints[i].Code, StitchPoints[i].Pt));
                                continue;
                            }
                        }
                        else
                            break;
                    }
                    else
                    {
                        n_StitchPoints.Add(new clsStitchPoint(StitchPoints[i].Code, StitchPoints[i].Pt));
                        continue;
                    }
                    List<PointF> CrossPt = new List<PointF>();
                    // Each polyline is walked as consecutive segments pt1 to pt2 and tested
                    // against the stitch segment with GetIntersection.
                    for (int j = 0; j < PolylineList.Count; j++)
                    {
                        List<PointF> temp = PolylineList[j];
                        pt1 = temp[0];
                        for (int k = 1; k < temp.Count; k++)
                        {
                            pt2 = temp[k];

                            if (GetIntersection(temp_pt0, temp_pt1, pt1, pt2, out PointF intpt))
                            {
                                bool istrue = true;
                                for (int m = 0; m < CrossPt.Count; m++)
                                {
                                    // A crossing within distance 1 of one already found is
                                    // skipped. For example, a crossing at a polyline vertex,
                                    // reported by both adjacent segments, is inserted only once.
                                    if (GetTwoPointDistance(CrossPt[m], intpt) <= 1)
                                    {
                                        istrue = false;
                                        break;
                                    }
                                }

                                if (istrue == true)
                                    CrossPt.Add(new PointF(intpt.X, intpt.Y));
                            }
                            pt1 = new PointF(pt2.X, pt2.Y);
                        }
                    }

                    if (CrossPt.Count > 0)
                    {
                        // Several crossings are reordered by LinePonitsSorted, given the segment's
                        // start and end, before they are inserted.
                        if (CrossPt.Count > 1)
                            CrossPt = LinePonitsSorted(temp_pt0, CrossPt, temp_pt1);

                        for (int j = 0; j < CrossPt.Count; j++)
                        {
                            t_Point = new clsStitchPoint(codetemp, CrossPt[j]);
                            n_StitchPoints.Add(t_Point);
                        }

                    }
                    // The segment end is always written here; the next pass sees it as pt0 and
                    // does not repeat it.
                    t_Point = new clsStitchPoint(StitchPoints[i + 1].Code, temp_pt1);
                    n_StitchPoints.Add(t_Point);

                }

                return n_StitchPoints;
            }
            catch
            {
                // On failure the caller gets back its own input list, not a partial result.
                return StitchPoints;
            }
        }

        internal static List<List<clsStitchPoint>> ReArrangeStitchesSet(List<List<clsStitchPoint>> StitchesSet)
        {
            return StitchesSet;
        }


        /// <summary>
        /// Returns a new BlockStitchPara copied from bPara, with each field listed below multiplied
        /// by scalesize; fields not assigned here keep what the copy constructor gave them.
        /// Example: StitchLength 4 with scalesize 2.5 gives 10. Failures are rethrown with the same
        /// message and the original as inner exception.
        /// </summary>
        internal static CommonLib.ZH_StitchGlobal.BlockStitchPara StitchParaScale(CommonLib.ZH_StitchGlobal.BlockStitchPara bPara, double scalesize)
        {
            try
            {
                CommonLib.ZH_StitchGlobal.BlockStitchPara n_bPara = new CommonLib.ZH_StitchGlobal.BlockStitchPara(bPara);
                n_bPara.StitchGauge = Double.Parse((bPara.StitchGauge * scalesize).ToString()); ;
                n_bPara.StitchLength = Double.Parse((bPara.StitchLength * scalesize).ToString());             
                n_bPara.StitchLengthMax = Double.Parse((bPara.StitchLengthMax * scalesize).ToString());
                n_bPara.StitchLengthMin = Double.Parse((bPara.StitchLengthMin * scalesize).ToString());
                n_bPara.StitchPullcompensation = Double.Parse((bPara.StitchPullcompensation * scalesize).ToString());
                // The feather lengths are float fields, so the factor is converted to float before
                // multiplying.
                n_bPara.FeatherLength1 = float.Parse((bPara.FeatherLength1 * Convert.ToSingle(scalesize)).ToString());
                n_bPara.FeatherLength2 = float.Parse((bPara.FeatherLength2 * Convert.ToSingle(scalesize)).ToString());
                n_bPara.CrossStitchGauge = Double.Parse((bPara.CrossStitchGauge * scalesize).ToString());
                n_bPara.RadialLength = Double.Parse((bPara.RadialLength * scalesize).ToString());
                n_bPara.CircleGauge = Double.Parse((bPara.CircleGauge * scalesize).ToString());
                n_bPara.CircleLength = Double.Parse((bPara.CircleLength * scalesize).ToString());
                n_bPara.Motif_h = Double.Parse((bPara.Motif_h * scalesize).ToString());
                n_bPara.Motif_w = Double.Parse((bPara.Motif_w * scalesize).ToString());
                n_bPara.n_Motif_h = Double.Parse((bPara.n_Motif_h * scalesize).ToString());
                n_bPara.n_Motif_w = Double.Parse((bPara.n_Motif_w * scalesize).ToString());

                //Block Motif
                n_bPara.MotifHDistance = Double.Parse((bPara.MotifHDistance * scalesize).ToString());
                n_bPara.MotifVDistance = Double.Parse((bPara.MotifVDistance * scalesize).ToString());
                n_bPara.MotifLength = Double.Parse((bPara.MotifLength * scalesize).ToString());
                n_bPara.MotifOffset = Double.Parse((bPara.MotifOffset * scalesize).ToString());

                return n_bPara;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }
        /// <summary>
        /// Same scaling for line parameters: a LineStitchPara copy with each listed field, from
        /// stitch lengths and zigzag density and width to motif sizes and EV values, multiplied by
        /// scalesize.
        /// </summary>
        internal static CommonLib.ZH_StitchGlobal.LineStitchPara StitchParaScale(CommonLib.ZH_StitchGlobal.LineStitchPara lPara, double scalesize)
        {
            try
            {

                CommonLib.ZH_StitchGlobal.LineStitchPara n_lPara = new CommonLib.ZH_StitchGlobal.LineStitchPara(lPara);
                n_lPara.LineStitchLength = Double.Parse((lPara.LineStitchLength * scalesize).ToString());
                n_lPara.LineTripleStitchLength = Double.Parse((lPara.LineTripleStitchLength * scalesize).ToString());
                n_lPara.LineZigDensity = Double.Parse((lPara.LineZigDensity * scalesize).ToString());
                n_lPara.LineZigWidth = Double.Parse((lPara.LineZigWidth * scalesize).ToString());
                n_lPara.Motif_h = Double.Parse((lPara.Motif_h * scalesize).ToString());
                n_lPara.Motif_w = Double.Parse((lPara.Motif_w * scalesize).ToString());
                n_lPara.n_Motif_h = Double.Parse((lPara.n_Motif_h * scalesize).ToString());
                n_lPara.n_Motif_w = Double.Parse((lPara.n_Motif_w * scalesize).ToString());

                //Line Motif
                n_lPara.LineMotifDistance = Double.Parse((lPara.LineMotifDistance * scalesize).ToString());
                n_lPara.LineMotifLength = Double.Parse((lPara.LineMotifLength * scalesize).ToString());

                //EV 
                n_lPara.EVStrokeRange = Double.Parse((lPara.EVStrokeRange * scalesize).ToString());
                n_lPara.EVStitchLength = Double.Parse((lPara.EVStitchLength * scalesize).ToString());
                n_lPara.EVStrokeHeight = Double.Parse((lPara.EVStrokeHeight * scalesize).ToString());

                return n_lPara;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }

        #endregion
    }
}
