/*
 * Finds where straight stitch lines cross a closed chain of cubic Bezier segments and turns the
 * crossings into ordered pairs of row ends. funStitichPathSection_HalfCircle drives the work. It
 * turns the block's two tangent positions into a segment range with GetBezierSearchPOS, takes the
 * first row from funStitchPathSection_CuttingLine or from the two knots, then moves a line of
 * slope S by L per pass until a pass finds no crossing. Every walk reads one segment as four
 * points idx..idx+3, steps by 3 and wraps to index 0. Positions are draw positions: whole part a
 * point index, fraction a parameter t.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using CommonLib;
using static CommonLib.ZH_StitchGlobal;

namespace PicStitch
{
    public partial class FillStitch : BlockStitch
    {
        /// <summary>
        /// Does the single-range conversion twice. Range 1 comes from tangent points 0 and 2 with
        /// Block_Rel[0], and range 2 from tangent points 1 and 3 with Block_Rel[1]. Each range
        /// yields a start index, an end index, start and end parameters and a loopback flag.
        /// </summary>
        private void GetBezierSearchPOS_Square(FillStitch.childblock BS, out int c1_s, out int c1_e, out float t1_s, out float t1_e, out bool c1_loopback, out int c2_s, out int c2_e, out float t2_s, out float t2_e, out bool c2_loopback)
        {
            // Any failure is rethrown as a new Exception whose message is the method name followed
            // by the original message; the other methods here wrap their bodies the same way.
            try
            {
                float pos1 = 0, pos2 = 0;
                // rel sets the direction of the range: with 1 it runs from the first tangent point
                // to the second, and with any other value the two are swapped.
                int rel = BS.Block_Rel[0];
                pos1 = GetDrawPosition(BS.Block_TANLines.CP_Idx[0], BS.Block_TANLines.CP_t[0]);
                pos2 = GetDrawPosition(BS.Block_TANLines.CP_Idx[2], BS.Block_TANLines.CP_t[2]);
                string parsePos = pos1.ToString("0.00000", culture);
                string[] splitPos = parsePos.Split('.');

                parsePos = pos2.ToString("0.00000", culture);
                string[] splitPos2 = parsePos.Split('.');


                // After the swap below, the start is pos1 for rel 1 and pos2 for rel -1, so for
                // both values loopback means the start position is larger than the end and the
                // range wraps past the chain's end. Example: rel 1, pos1 9.2 and pos2 3.1 give
                // loopback true.
                if ((rel == 1 && pos1 > pos2) || (rel == -1 && pos1 < pos2))
                    c1_loopback = true;
                else
                    c1_loopback = false;

                if (rel == 1)
                {
                    //start pos
                    parsePos = pos1.ToString("0.00000", culture);
                    splitPos = parsePos.Split('.');
                    // The position is written with five decimals and split at '.'. The whole part
                    // becomes the index, and the digits after the point, read back as "0." plus
                    // digits, become t. Example: 12.25 gives "12.25000", so the index is 12 and t
                    // is 0.25. This needs culture to write '.' as its decimal mark.
                    c1_s = Convert.ToInt32(splitPos[0], culture);
                    if (splitPos.Length == 1)
                        t1_s = 0;
                    else
                        t1_s = Convert.ToSingle("0." + splitPos[1], culture);

                    //end
                    parsePos = pos2.ToString("0.00000", culture);
                    splitPos = parsePos.Split('.');
                    c1_e = Convert.ToInt32(splitPos[0], culture);
                    if (splitPos.Length == 1)
                        t1_e = 0;
                    else
                        t1_e = Convert.ToSingle("0." + splitPos[1], culture);
                }
                else
                {
                    //start pos
                    parsePos = pos2.ToString("0.00000", culture);
                    splitPos = parsePos.Split('.');
                    c1_s = Convert.ToInt32(splitPos[0], culture);
                    if (splitPos.Length == 1)
                        t1_s = 0;
                    else
                        t1_s = Convert.ToSingle("0." + splitPos[1], culture);

                    //end
                    parsePos = pos1.ToString("0.00000", culture);
                    splitPos = parsePos.Split('.');
                    c1_e = Convert.ToInt32(splitPos[0], culture);
                    if (splitPos.Length == 1)
                        t1_e = 0;
                    else
                        t1_e = Convert.ToSingle("0." + splitPos[1], culture);
                }

                // The second range uses tangent points 1 and 3 with the second relation and is
                // converted exactly like the first.
                rel = BS.Block_Rel[1];
                pos1 = GetDrawPosition(BS.Block_TANLines.CP_Idx[1], BS.Block_TANLines.CP_t[1]);
                pos2 = GetDrawPosition(BS.Block_TANLines.CP_Idx[3], BS.Block_TANLines.CP_t[3]);
                parsePos = pos1.ToString("0.00000", culture);
                splitPos = parsePos.Split('.');

                parsePos = pos2.ToString("0.00000", culture);
                splitPos2 = parsePos.Split('.');


                if ((rel == 1 && pos1 > pos2) || (rel == -1 && pos1 < pos2))
                    c2_loopback = true;
                else
                    c2_loopback = false;

                if (rel == 1)
                {
                    //start pos
                    parsePos = pos1.ToString("0.00000", culture);
                    splitPos = parsePos.Split('.');
                    c2_s = Convert.ToInt32(splitPos[0], culture);
                    if (splitPos.Length == 1)
                        t2_s = 0;
                    else
                        t2_s = Convert.ToSingle("0." + splitPos[1], culture);

                    //end
                    parsePos = pos2.ToString("0.00000", culture);
                    splitPos = parsePos.Split('.');
                    c2_e = Convert.ToInt32(splitPos[0], culture);
                    if (splitPos.Length == 1)
                        t2_e = 0;
                    else
                        t2_e = Convert.ToSingle("0." + splitPos[1], culture);
                }
                else
                {
                    //start pos
                    parsePos = pos2.ToString("0.00000", culture);
                    splitPos = parsePos.Split('.');
                    c2_s = Convert.ToInt32(splitPos[0], culture);
                    if (splitPos.Length == 1)
                        t2_s = 0;
                    else
                        t2_s = Convert.ToSingle("0." + splitPos[1], culture);

                    //end
                    parsePos = pos1.ToString("0.00000", culture);
                    splitPos = parsePos.Split('.');
                    c2_e = Convert.ToInt32(splitPos[0], culture);
                    if (splitPos.Length == 1)
                        t2_e = 0;
                    else
                        t2_e = Convert.ToSingle("0." + splitPos[1], culture);
                }

            }
            catch (Exception e) { throw new Exception("GetBezierSearchPOS_Square:" + e.Message); }
        }
        /// <summary>
        /// Runs the same conversion for any two (index, t) pairs and a given rel, instead of
        /// reading them from a block.
        /// </summary>
        private void GetBezierSearchPOS(int rel, int idx1, float t1, int idx2, float t2, out int c_s, out int c_e, out float t_s, out float t_e, out bool c_loopback)
        {
            try
            {
                float pos1 = GetDrawPosition(idx1, t1);
                float pos2 = GetDrawPosition(idx2, t2);
                string parsePos = pos1.ToString("0.00000", culture);
                string[] splitPos = parsePos.Split('.');

                parsePos = pos2.ToString("0.00000", culture);
                string[] splitPos2 = parsePos.Split('.');


                // Loopback follows the same rule: true when the start chosen below is larger than
                // the end.
                if ((rel == 1 && pos1 > pos2) || (rel == -1 && pos1 < pos2))
                    c_loopback = true;
                else
                    c_loopback = false;

                if (rel == 1)
                {
                    //start pos
                    parsePos = pos1.ToString("0.00000", culture);
                    splitPos = parsePos.Split('.');
                    // The whole part of the formatted position is the start index and its fraction
                    // is the start parameter.
                    c_s = Convert.ToInt32(splitPos[0], culture);
                    if (splitPos.Length == 1)
                        t_s = 0;
                    else
                        t_s = Convert.ToSingle("0." + splitPos[1], culture);

                    //end
                    parsePos = pos2.ToString("0.00000", culture);
                    splitPos = parsePos.Split('.');
                    c_e = Convert.ToInt32(splitPos[0], culture);
                    if (splitPos.Length == 1)
                        t_e = 0;
                    else
                        t_e = Convert.ToSingle("0." + splitPos[1], culture);
                }
                else
                {
                    //start pos
                    parsePos = pos2.ToString("0.00000", culture);
                    splitPos = parsePos.Split('.');
                    c_s = Convert.ToInt32(splitPos[0], culture);
                    if (splitPos.Length == 1)
                        t_s = 0;
                    else
                        t_s = Convert.ToSingle("0." + splitPos[1], culture);

                    //end
                    parsePos = pos1.ToString("0.00000", culture);
                    splitPos = parsePos.Split('.');
                    c_e = Convert.ToInt32(splitPos[0], culture);
                    if (splitPos.Length == 1)
                        t_e = 0;
                    else
                        t_e = Convert.ToSingle("0." + splitPos[1], culture);
                }

            }
            catch (Exception e) { throw new Exception("GetBezierSearchPOS:" + e.Message); }
        }
        /// <summary>
        /// Single-range form read from the block: tangent points 0 and 1 with Block_Rel[0].
        /// funStitichPathSection_HalfCircle uses it to find the span it scans.
        /// </summary>
        private void GetBezierSearchPOS(FillStitch.childblock BS, out int c_s, out int c_e, out float t_s, out float t_e, out bool c_loopback)
        {
            try
            {
                float pos1, pos2;
                int rel = BS.Block_Rel[0];
                pos1 = GetDrawPosition(BS.Block_TANLines.CP_Idx[0], BS.Block_TANLines.CP_t[0]);
                pos2 = GetDrawPosition(BS.Block_TANLines.CP_Idx[1], BS.Block_TANLines.CP_t[1]);
                string parsePos = pos1.ToString("0.00000", culture);
                string[] splitPos = parsePos.Split('.');

                parsePos = pos2.ToString("0.00000", culture);
                string[] splitPos2 = parsePos.Split('.');


                // True when the range wraps past the chain's end, that is when the start picked
                // below is larger than the end.
                if ((rel == 1 && pos1 > pos2) || (rel == -1 && pos1 < pos2))
                    c_loopback = true;
                else
                    c_loopback = false;

                if (rel == 1)
                {
                    //start pos
                    parsePos = pos1.ToString("0.00000", culture);
                    splitPos = parsePos.Split('.');
                    c_s = Convert.ToInt32(splitPos[0], culture);
                    if (splitPos.Length == 1)
                        t_s = 0;
                    else
                        t_s = Convert.ToSingle("0." + splitPos[1], culture);

                    //end
                    parsePos = pos2.ToString("0.00000", culture);
                    splitPos = parsePos.Split('.');
                    c_e = Convert.ToInt32(splitPos[0], culture);
                    if (splitPos.Length == 1)
                        t_e = 0;
                    else
                        t_e = Convert.ToSingle("0." + splitPos[1], culture);
                }
                else
                {
                    //start pos
                    parsePos = pos2.ToString("0.00000", culture);
                    splitPos = parsePos.Split('.');
                    c_s = Convert.ToInt32(splitPos[0], culture);
                    if (splitPos.Length == 1)
                        t_s = 0;
                    else
                        t_s = Convert.ToSingle("0." + splitPos[1], culture);

                    //end
                    parsePos = pos1.ToString("0.00000", culture);
                    splitPos = parsePos.Split('.');
                    c_e = Convert.ToInt32(splitPos[0], culture);
                    if (splitPos.Length == 1)
                        t_e = 0;
                    else
                        t_e = Convert.ToSingle("0." + splitPos[1], culture);
                }

            }
            catch (Exception e) { throw new Exception("GetBezierSearchPOS:" + e.Message); }
        }
        /// <summary>
        /// Walks the segments of ppoints from si to ei, wrapping at the array end. It returns the
        /// first crossing in the range of the line with slope S through stepP, and reports that
        /// segment's start index and the crossing's parameter. When there is none it returns
        /// PointF.Empty with -1 and -1.
        /// </summary>
        private PointF funStitchPathSection_GetIntersection(double S, PointF stepP, PointF[] ppoints, int si, int ei, float pos_s, float pos_e, bool blnCircle, ref int Intersect_I, ref float Intersect_T)
        {
            try
            {
                int idx = si;
                double dist;
                //flag
                bool retrunTrue = false;
                bool falsereutrn = false;
                PointF[] points = new PointF[4];
                PointF[] intersect = new PointF[3];
                float[] tvalue = new float[3];
                int r = 0;
                bool finish = false;
                // A parameter of 1 is a segment's end point, which is also t 0 of the next segment
                // three indices on, so the bound is moved there.
                if (pos_s == 1)
                {
                    si += 3;
                    pos_s = 0;
                }
                if (pos_e == 1)
                {
                    ei += 3;
                    pos_e = 0;
                }

                // retrunTrue starts true when the range does not wrap, meaning the end lies after
                // the start. Otherwise it only turns true once the walk wraps to index 0. The end
                // segment only counts as reached in that state.
                if (si < ei || (si == ei && pos_s < pos_e))
                    retrunTrue = true;
                while (true)
                {
                    // finish marks that the end segment is being read on the right lap. The loop
                    // exits after processing it or when the array runs out.
                    if (idx == ei && retrunTrue)
                        finish = true;
                    // No full segment of four points remains. The loop stops if the end was
                    // already reached; otherwise it wraps to index 0 and marks the lap as past the
                    // wrap.
                    if ((idx + 3) > ppoints.Length)
                    {
                        if (finish)
                            break;
                        else
                        {
                            idx = 0;
                            retrunTrue = true;
                            if (idx == ei)
                                finish = true;
                        }
                    }
                    // idx is advanced in place, so after these reads it is the segment's last
                    // point and idx - 3 is the segment's start index. That last point is also the
                    // next segment's first point.
                    points[0] = ppoints[idx];
                    points[1] = ppoints[++idx];
                    points[2] = ppoints[++idx];
                    points[3] = ppoints[++idx];

                    // The solver returns the crossing count r and fills crossing points and
                    // parameters; only the first r entries are read.
                    r = clsFunction.CubicEquationSolver(points, S, stepP, out intersect, out tvalue);

                    if (r > 0)
                    {
                        // On the start segment a root counts if it is within 0.001 of pos_s or
                        // after it. If this is also the end segment and the range is not waiting
                        // for the wrap, the root must also be at or before pos_e. Parameters are
                        // compared by absolute value.
                        if ((idx - 3) == si)
                        {
                            falsereutrn = false;
                            for (int i = 0; i < r; i++)
                            {
                                dist = Math.Abs(Math.Abs(tvalue[i]) - pos_s);
                                if (dist <= 0.001)
                                    falsereutrn = true;
                                else
                                {
                                    if (Math.Abs(tvalue[i]) >= pos_s)
                                    {
                                        if ((idx - 3) == ei && (!blnCircle || (blnCircle && retrunTrue)))
                                        {
                                            if (Math.Abs(tvalue[i]) <= pos_e)
                                                falsereutrn = true;
                                        }
                                        else
                                            falsereutrn = true;
                                    }
                                }
                                if (falsereutrn)
                                {
                                    Intersect_I = idx - 3;
                                    Intersect_T = tvalue[i];
                                    return intersect[i];
                                }
                            }
                        }

                        // On the end segment a root counts if it is within 0.001 of pos_e or
                        // before it.
                        if ((idx - 3) == ei)
                        {
                            falsereutrn = false;
                            for (int i = 0; i < r; i++)
                            {
                                dist = Math.Abs(Math.Abs(tvalue[i]) - pos_e);
                                if (dist <= 0.001)
                                    falsereutrn = true;
                                else if (Math.Abs(tvalue[i]) <= pos_e)
                                    falsereutrn = true;
                                if (falsereutrn)
                                {
                                    Intersect_I = idx - 3;
                                    Intersect_T = tvalue[i];
                                    return intersect[i];
                                }
                            }
                        }
                        //Not start idx & end idx
                        if ((idx - 3) != si && (idx - 3) != ei)
                        {
                            // A segment strictly between start and end gives its first root with
                            // no bound checks.
                            Intersect_I = idx - 3;
                            Intersect_T = tvalue[0];
                            return intersect[0];
                        }
                    }
                    // A non-circle range ends once the end segment is read; a circle range also
                    // needs the lap past the wrap.
                    if ((!blnCircle || (blnCircle && retrunTrue)) && finish)
                    {
                        break;
                    }
                }
                Intersect_I = -1;
                Intersect_T = -1;
                return PointF.Empty;
            }
            catch (Exception e) { throw new Exception("funStitchPathSection_GetIntersection:" + e.Message); }
        }
        /// <summary>
        /// Collects every crossing in the si..ei range of the line with slope Step_S through stepP,
        /// using the same bound rules as the other overload, and drops any that match Exclude_P. Of
        /// what is left, it returns the crossing nearest the line given by stepP and S among those
        /// more than 2 units from it, or PointF.Empty.
        /// </summary>
        private PointF funStitchPathSection_GetIntersection(double Step_S, PointF stepP, double S, PointF[] ppoints, int si, int ei, float pos_s, float pos_e, bool blnCircle, PointF[] Exclude_P)
        {
            try
            {
                int idx = si;
                double dist;
                //flag
                bool retrunTrue = false;
                bool falsereutrn = false;
                PointF[] points = new PointF[4];
                PointF[] intersect = new PointF[3];
                float[] tvalue = new float[3];
                int r = 0;
                List<PointF> return_VAL = new List<PointF>();
                bool finish = false;
                // A parameter of 1 moves the bound to the next segment's start index; pos_s and
                // pos_e keep the value 1 here.
                if (pos_s == 1)
                    si += 3;
                if (pos_e == 1)
                    ei += 3;
                while (true)
                {
                    // finish is set whenever idx reaches ei, without waiting for the wrap. For a
                    // circle range the break below still needs retrunTrue.
                    if (idx == ei)
                        finish = true;
                    // Wraps when ppoints has no point at idx + 3, so no full segment is left.
                    if ((idx + 3) > ppoints.Length - 1)
                    {
                        if (finish)
                            break;
                        else
                        {
                            idx = 0;
                            retrunTrue = true;
                            if (idx == ei)
                                finish = true;
                        }
                    }
                    points[0] = ppoints[idx];
                    points[1] = ppoints[++idx];
                    points[2] = ppoints[++idx];
                    points[3] = ppoints[++idx];
                    // The crossings searched for lie on the Step_S line; S is only used for the
                    // distance filter at the end.
                    r = clsFunction.CubicEquationSolver(points, Step_S, stepP, out intersect, out tvalue);
                    if (r > 0)
                    {
                        //Start idx
                        if ((idx - 3) == si)
                        {
                            // Each root on the start segment is judged on its own, and every
                            // accepted root is kept rather than returned at once.
                            for (int i = 0; i < r; i++)
                            {
                                falsereutrn = false;
                                dist = Math.Abs(Math.Abs(tvalue[i]) - pos_s);
                                if (dist <= 0.001)
                                    falsereutrn = true;
                                else
                                {
                                    if (Math.Abs(tvalue[i]) >= pos_s)
                                    {
                                        if ((idx - 3) == ei && (!blnCircle || (blnCircle && retrunTrue)))
                                        {
                                            if (Math.Abs(tvalue[i]) <= pos_e)
                                                falsereutrn = true;
                                        }
                                        else
                                            falsereutrn = true;
                                    }
                                }
                                if (falsereutrn)
                                    return_VAL.Add(intersect[i]);
                            }
                        }
                        else if ((idx - 3) == ei)  //end idx
                        {
                            // On the end segment, roots within 0.001 of pos_e or before it are
                            // kept.
                            for (int i = 0; i < r; i++)
                            {
                                falsereutrn = false;
                                dist = Math.Abs(Math.Abs(tvalue[i]) - pos_e);
                                if (dist <= 0.001)
                                    falsereutrn = true;
                                else if (Math.Abs(tvalue[i]) <= pos_e)
                                    falsereutrn = true;
                                if (falsereutrn)
                                    return_VAL.Add(intersect[i]);
                            }
                        }
                        else  //center idx
                        {
                            // Segments strictly between start and end keep all their roots.
                            for (int i = 0; i < r; i++)
                                return_VAL.Add(intersect[i]);
                        }
                    }
                    if ((!blnCircle || (blnCircle && retrunTrue)) && finish)
                    {
                        break;
                    }
                }
                // dis is the distance, 2, that a crossing must exceed from the line through stepP
                // with slope S to be returned.
                double dis = 2;
                if (return_VAL.Count > 0)
                {
                    List<PointF> filter_point = new List<PointF>();
                    for (int j = 0; j < return_VAL.Count; j++)
                    {
                        bool exist = false;
                        // A crossing is dropped when both coordinates, written with two decimals,
                        // equal those of an excluded point. Example: (10.004, 5.0) matches
                        // (10.001, 4.999) because both read 10.00 and 5.00.
                        for (int i = 0; i < Exclude_P.Length; i++)
                        {
                            if (return_VAL[j].X.ToString("0.00", culture) == Exclude_P[i].X.ToString("0.00", culture) && return_VAL[j].Y.ToString("0.00", culture) == Exclude_P[i].Y.ToString("0.00", culture))
                            {
                                exist = true;
                                break;
                            }
                        }
                        if (!exist)
                            filter_point.Add(return_VAL[j]);
                    }
                    // A single survivor is returned only if it is more than 2 from the line;
                    // otherwise the result is PointF.Empty.
                    if (filter_point.Count == 1)
                    {
                        if (clsFunction.GetPointToLineDistance(filter_point[0], stepP, S) > dis)
                            return filter_point[0];
                    }
                    else if (filter_point.Count > 1)
                    {
                        // Distances and original indices are sorted together in ascending order by
                        // pairwise swaps, and the first distance over 2 wins. Example: distances
                        // 1.5, 4 and 3 sort to 1.5, 3, 4, so the point at distance 3 is returned.
                        List<double> dist_value = new List<double>();
                        List<int> idx_li = new List<int>();
                        for (int v = 0; v < filter_point.Count; v++)
                        {
                            dist_value.Add(clsFunction.GetPointToLineDistance(filter_point[v], stepP, S));
                            idx_li.Add(v);
                        }
                        for (int v = 0; v < dist_value.Count; v++)
                        {
                            for (int s = v + 1; s < dist_value.Count; s++)
                            {
                                if (dist_value[v] > dist_value[s])
                                {
                                    double temp_dist = dist_value[v];
                                    dist_value[v] = dist_value[s];
                                    dist_value[s] = temp_dist;
                                    int temp_idx = idx_li[v];
                                    idx_li[v] = idx_li[s];
                                    idx_li[s] = temp_idx;
                                }
                            }
                        }
                        for (int v = 0; v < dist_value.Count; v++)
                        {
                            if (dist_value[v] > dis)
                                return filter_point[idx_li[v]];
                        }
                    }

                }
                // Reached when nothing was collected or no survivor is more than 2 from the line.
                return PointF.Empty;
            }
            catch (Exception e) { throw new Exception("funStitchPathSection_GetIntersection:" + e.Message); }
        }
        /// <summary>
        /// Builds the row ends of the block as a flat list in which each consecutive pair is one
        /// row's two ends. The first pair is the cut through a knot. Each later pass moves step_P
        /// by L, scans the span of CPs[Sidx] between the two tangent positions, and keeps the first
        /// and last crossing found. The loop ends at the first pass with no crossing.
        /// </summary>
        private List<PointF> funStitichPathSection_HalfCircle(double S, float L, FillStitch.childblock BS)
        {
            try
            {
                int Sidx = BS.Block_TANLines.CPs_Idx[0];
                // state picks the axis to step along. It is 1 for a horizontal line (S is 0) and 2
                // for a vertical one (S is infinite), which steps along X. It is 0 for any other
                // slope, which steps along Y like state 1.
                int state = 0;
                if (S == 0)
                    state = 1;
                else if (double.IsInfinity(S))
                    state = 2;
                int c_s, c_e;
                float t_s, t_e;
                bool c_loopback;
                GetBezierSearchPOS(BS, out c_s, out c_e, out t_s, out t_e, out c_loopback);

                // The tangent lines' two knots are the start and end centres; step_P is the point
                // each pass line runs through and starts at the start knot.
                PointF SCenter = BS.Block_TANLines.knots[0];
                PointF ECenter = BS.Block_TANLines.knots[1];
                PointF step_P = new PointF(SCenter.X, SCenter.Y);
                double checkP;
                PointF[] intP = new PointF[3];
                float[] t = new float[3];
                int r = 0;
                int i, j;
                List<PointF> int_candidate;
                List<int> int_c_Idx;
                List<float> int_c_t;
                List<PointF> return_VAL = new List<PointF>();
                List<int> draw_Idx = new List<int>();
                List<float> draw_t = new List<float>();
                // _cp is chain Sidx as an array; the pass scans index it directly and wrap at its
                // ends.
                PointF[] _cp = CPs[Sidx].ToArray();
                PointF[] points = new PointF[4];
                int int_idx;
                float pp, ft;
                bool start = false;
                PointF p_P = new PointF(step_P.X, step_P.Y);
                bool switchP = true;
                // parrenS is the slope perpendicular to S (-1/S); the sign test below uses it to
                // order each pair.
                double parrenS = -1 * (1 / S);
                double ang;
                PointF pp_P;
                List<double> distX = new List<double>();
                bool CP_0_return = false;
                bool CP_1_return = false;
                bool sc_switch = false;

                float spos_1 = GetDrawPosition(BS.Block_TANLines.CP_Idx[0], BS.Block_TANLines.CP_t[0]);
                float epos_1 = GetDrawPosition(BS.Block_TANLines.CP_Idx[1], BS.Block_TANLines.CP_t[1]);
                // Both span bounds are truncated to three decimals so they compare with crossing
                // positions truncated the same way. Example: 4.56789 becomes 4.567.
                spos_1 = (int)(spos_1 * 1000) / 1000.0f;
                epos_1 = (int)(epos_1 * 1000) / 1000.0f;
                int _rel = BS.Block_Rel[0];
                int_candidate = new List<PointF>();
                // checkP is the slope from the start knot to the end knot, rounded to four
                // decimals by a string round trip so it can be compared with S rounded the same
                // way.
                checkP = (SCenter.Y - ECenter.Y) / (SCenter.X - ECenter.X);
                checkP = Convert.ToDouble(checkP.ToString("0.0000", culture), culture);

                // When S differs from the knot-to-knot slope, the first row is the cut of the
                // chain through the start knot, then through the end knot.
                // funStitchPathSection_CuttingLine returns either no point or two, so any count
                // other than 2 means an empty list, and the two knots are then added as the row.
                if ((double.IsInfinity(S) && !double.IsInfinity(checkP)) || (!double.IsInfinity(S) && double.IsInfinity(checkP)) || (!double.IsInfinity(S) && !double.IsInfinity(checkP) && Convert.ToDouble(S.ToString("0.0000", culture), culture) != checkP))
                {
                    int_candidate = funStitchPathSection_CuttingLine(Sidx, c_s, c_e, SCenter, S, _rel, t_s, t_e, c_loopback);
                    if (int_candidate.Count != 2)
                    {
                        int_candidate = funStitchPathSection_CuttingLine(Sidx, c_s, c_e, ECenter, S, _rel, t_s, t_e, c_loopback);
                        if (int_candidate.Count != 2)
                        {
                            int_candidate.Add(new PointF(SCenter.X, SCenter.Y));
                            int_candidate.Add(new PointF(ECenter.X, ECenter.Y));
                        }
                    }
                }
                else
                {
                    // When S equals the knot-to-knot slope the line already runs through both
                    // knots, so they are the first row.
                    int_candidate.Add(new PointF(SCenter.X, SCenter.Y));
                    int_candidate.Add(new PointF(ECenter.X, ECenter.Y));
                }

                // ang is the value of point 0 against the line through the pair's midpoint with
                // slope parrenS; its sign shows which side point 0 is on, and ang > 0 puts point 0
                // first. Example: S 1, parrenS -1, points (0,0) and (2,2), midpoint (1,1): ang =
                // -1*(0-1) - (0-1) = 2, so (0,0) comes first.
                pp_P = new PointF((int_candidate[0].X + int_candidate[1].X) / 2, (int_candidate[0].Y + int_candidate[1].Y) / 2);
                ang = (float)parrenS * (int_candidate[0].X - pp_P.X) - (int_candidate[0].Y - pp_P.Y);
                if (ang > 0)
                {
                    return_VAL.Add(int_candidate[0]);
                    return_VAL.Add(int_candidate[1]);
                }
                else
                {
                    return_VAL.Add(int_candidate[1]);
                    return_VAL.Add(int_candidate[0]);
                }
                // start records that the first pair was written in the ang > 0 order; the CIRCLE
                // branch alternates from this.
                start = true;
                //last 2 pos
                draw_Idx.Add(BS.Block_TANLines.CP_Idx[0]);
                draw_t.Add(BS.Block_TANLines.CP_t[0]);
                draw_Idx.Add(BS.Block_TANLines.CP_Idx[1]);
                draw_t.Add(BS.Block_TANLines.CP_t[1]);


                // The first pass line sits L away from the start knot: along X for a vertical
                // line, along Y otherwise.
                if (state == 1)
                    step_P.Y += L;
                else if (state == 2)
                    step_P.X += L;
                else
                    step_P.Y += L;
                while (true)
                {
                    // Each pass starts with empty candidate lists; the three lists stay
                    // index-aligned, so entry n of each describes the same crossing.
                    int_candidate = new List<PointF>();
                    int_c_Idx = new List<int>();
                    int_c_t = new List<float>();
                    // Each pass scans from the span start c_s. secSw marks the first segment, so
                    // the stop test is skipped before anything is read.
                    i = c_s;
                    bool secSw = true;
                    while (true)
                    {
                        // Forward walk for rel 1: i is a segment's first point and wraps to 0 when
                        // no segment remains. The scan ends when the segment just finished started
                        // at c_e.
                        if (_rel == 1)
                        {
                            if (i >= _cp.Length - 1)
                                i = 0;
                            if (secSw == false && (i - 3) == c_e)
                            {
                                break;
                            }
                            int_idx = i;
                            points[0] = _cp[i];
                            points[1] = _cp[++i];
                            points[2] = _cp[++i];
                            points[3] = _cp[++i];
                        }
                        else
                        {
                            // Reverse walk: i is a segment's last point and wraps to the array's
                            // last index at 0. The four points ending at i are read downwards,
                            // leaving i and int_idx at the segment's first index, which is the end
                            // of the segment before it.
                            if (i <= 0)
                                i = _cp.Length - 1;
                            if (secSw == false && (i - 3) == c_e)
                            {
                                break;
                            }
                            points[3] = _cp[i];
                            points[2] = _cp[--i];
                            points[1] = _cp[--i];
                            points[0] = _cp[--i];
                            int_idx = i;

                        }
                        secSw = false;

                        // Crossings of this pass's line, slope S through step_P, with the current
                        // segment.
                        r = clsFunction.CubicEquationSolver(points, S, step_P, out intP, out t);
                        if (r > 0)
                        {
                            for (j = 0; j < r; j++)
                            {
                                bool exist = false;
                                if (int_candidate.Count > 0)
                                {
                                    foreach (PointF _p in int_candidate)
                                    {
                                        // A crossing equal to one already kept, compared as
                                        // three-decimal strings, is skipped. Segments share end
                                        // points, so a crossing at a joint can be found on both
                                        // segments.
                                        if (intP[j].X.ToString("0.000", culture) == _p.X.ToString("0.000", culture) && intP[j].Y.ToString("0.000", culture) == _p.Y.ToString("0.000", culture))
                                        {
                                            exist = true;
                                            break;
                                        }
                                    }
                                }
                                if (!exist)
                                {
                                    pp = GetDrawPosition(int_idx, t[j]);
                                    // The crossing's draw position is truncated to three decimals
                                    // like the bounds, then tested against the span.
                                    ft = (int)(pp * 1000) / 1000.0f;
                                    if (_rel == 1)
                                    {
                                        // For rel 1 the span runs up from spos_1 to epos_1. A
                                        // wrapping span (spos_1 > epos_1) accepts anything at or
                                        // above the start or at or below the end. Example: spos_1
                                        // 7.5 and epos_1 2.25 accept 8.1 and 1.0 but not 5.0.
                                        // Equal bounds accept nothing.
                                        if ((spos_1 < epos_1 && ft >= spos_1 && ft <= epos_1) || (spos_1 > epos_1 && (ft >= spos_1 || ft <= epos_1)))
                                        {
                                            int_candidate.Add(intP[j]);
                                            int_c_Idx.Add(int_idx);
                                            int_c_t.Add(t[j]);
                                        }
                                    }
                                    else
                                    {
                                        // For other rel the span runs down from spos_1 to epos_1,
                                        // and the wrapping case is mirrored the same way.
                                        if ((spos_1 > epos_1 && ft <= spos_1 && ft >= epos_1) || (spos_1 < epos_1 && (ft <= spos_1 || ft >= epos_1)))
                                        {
                                            int_candidate.Add(intP[j]);
                                            int_c_Idx.Add(int_idx);
                                            int_c_t.Add(t[j]);
                                        }
                                    }
                                }
                            }
                        }
                        // Without loopback the scan stops after the segment starting at c_e. With
                        // loopback the first arrival at c_e only sets sc_switch, because the walk
                        // must wrap once, and a later arrival stops it.
                        if (!c_loopback)
                        {
                            if (i - 3 == c_e)
                            {
                                break;
                            }
                        }
                        else
                        {
                            // sc_switch is declared outside the pass loop, so once set it stays
                            // set, and later passes stop at their first arrival at c_e.
                            if (sc_switch)
                            {
                                if (i - 3 == c_e)
                                {
                                    break;
                                }
                            }
                        }
                        if (((i - 3) == c_e) && c_loopback)
                        {
                            if (!sc_switch)
                                sc_switch = true;
                            else
                            {
                                break;
                            }
                        }
                        // The scan also stops when i lands exactly on c_e and the end parameter is
                        // 0.
                        if (i == c_e && t_e == 0)
                        {
                            break;
                        }
                    }
                    if (int_candidate.Count > 1)
                    {
                        // With more than two crossings, only the first and last found are kept
                        // together with their indices and parameters, so each row has exactly two
                        // ends.
                        if (int_candidate.Count > 2)
                        {
                            List<PointF> tmp_int_c = new List<PointF>();
                            tmp_int_c.Add(new PointF(int_candidate[0].X, int_candidate[0].Y));
                            tmp_int_c.Add(new PointF(int_candidate[int_candidate.Count - 1].X, int_candidate[int_candidate.Count - 1].Y));
                            int_candidate = new List<PointF>(tmp_int_c);

                            List<int> tmp_int_c_idx = new List<int>();
                            tmp_int_c_idx.Add(int_c_Idx[0]);
                            tmp_int_c_idx.Add(int_c_Idx[int_c_Idx.Count - 1]);
                            int_c_Idx = new List<int>(tmp_int_c_idx);

                            List<float> tmp_int_c_t = new List<float>();
                            tmp_int_c_t.Add(int_c_t[0]);
                            tmp_int_c_t.Add(int_c_t[int_c_t.Count - 1]);
                            int_c_t = new List<float>(tmp_int_c_t);
                        }
                        // The row's ends are recorded as (segment index, t) pairs, the same form
                        // as the tangent positions stored before the loop.
                        draw_Idx.Add(int_c_Idx[0]);
                        draw_t.Add(int_c_t[0]);
                        draw_Idx.Add(int_c_Idx[1]);
                        draw_t.Add(int_c_t[1]);
                        pp_P = new PointF((int_candidate[0].X + int_candidate[1].X) / 2, (int_candidate[0].Y + int_candidate[1].Y) / 2);
                        ang = (float)parrenS * (int_candidate[0].X - pp_P.X) - (int_candidate[0].Y - pp_P.Y);
                        // For CIRCLE blocks the order alternates. The first pair used ang > 0 to
                        // put point 0 first, the next uses ang < 0, and start flips each time, so
                        // consecutive rows run in opposite directions.
                        if (FillStitchType == BlockStitchDetailType.CIRCLE)
                        {
                            if (!start)
                            {
                                if (ang > 0)
                                {
                                    return_VAL.Add(int_candidate[0]);
                                    return_VAL.Add(int_candidate[1]);
                                }
                                else
                                {
                                    return_VAL.Add(int_candidate[1]);
                                    return_VAL.Add(int_candidate[0]);
                                }
                                start = true;
                            }
                            else
                            {
                                if (ang < 0)
                                {
                                    return_VAL.Add(int_candidate[0]);
                                    return_VAL.Add(int_candidate[1]);
                                }
                                else
                                {
                                    return_VAL.Add(int_candidate[1]);
                                    return_VAL.Add(int_candidate[0]);
                                }
                                start = false;
                            }
                        }
                        else
                        {
                            if (CP_0_return && !CP_1_return)
                            {
                                //Call CP 1 Line
                                PointF[] tmpP = new PointF[4];
                                tmpP[0] = return_VAL[return_VAL.Count - 2];
                                tmpP[1] = return_VAL[return_VAL.Count - 1];

                                if (ang > 0)
                                {
                                    tmpP[2] = new PointF(int_candidate[0].X, int_candidate[0].Y);
                                    tmpP[3] = new PointF(int_candidate[1].X, int_candidate[1].Y);
                                }
                                else
                                {
                                    tmpP[2] = new PointF(int_candidate[1].X, int_candidate[1].Y);
                                    tmpP[3] = new PointF(int_candidate[0].X, int_candidate[0].Y);
                                }
                                double Step_S1 = (tmpP[0].Y - tmpP[3].Y) / (tmpP[0].X - tmpP[3].X);
                                double Step_S2 = (tmpP[1].Y - tmpP[2].Y) / (tmpP[1].X - tmpP[2].X);
                                bool blnFirst = false;

                                int cidx_s, cidx_e;
                                float t_e1, t_e2;
                                int search_s, search_e;
                                float search_t_s, search_t_e;

                                cidx_s = draw_Idx[draw_Idx.Count - 2];
                                cidx_e = draw_Idx[draw_Idx.Count - 1];
                                t_e1 = draw_t[draw_t.Count - 2];
                                t_e2 = draw_t[draw_t.Count - 1];
                                GetBezierSearchPOS(_rel, cidx_s, t_e1, cidx_e, t_e2, out search_s, out search_e, out search_t_s, out search_t_e, out blnFirst);

                                PointF past_P;
                                past_P = funStitchPathSection_GetIntersection(Step_S1, tmpP[0], S, CPs[Sidx].ToArray(), search_s, search_e, search_t_s, search_t_e, blnFirst, tmpP);
                                if (past_P != PointF.Empty)
                                {
                                    step_P = new PointF(past_P.X, past_P.Y);
                                    CP_1_return = true;
                                    continue;
                                }
                                else
                                {
                                    past_P = funStitchPathSection_GetIntersection(Step_S2, tmpP[1], S, CPs[Sidx].ToArray(), search_s, search_e, search_t_s, search_t_e, blnFirst, tmpP);
                                    if (past_P != PointF.Empty)
                                    {
                                        step_P = new PointF(past_P.X, past_P.Y);
                                        CP_1_return = true;
                                        continue;
                                    }
                                }
                                if (ang > 0)
                                {
                                    return_VAL.Add(int_candidate[0]);
                                    return_VAL.Add(int_candidate[1]);
                                }
                                else
                                {
                                    return_VAL.Add(int_candidate[1]);
                                    return_VAL.Add(int_candidate[0]);
                                }
                            }
                            else
                            {
                                // Each row here is ordered by the same ang > 0 rule as the first
                                // row, so all rows run the same way.
                                if (ang > 0)
                                {
                                    return_VAL.Add(int_candidate[0]);
                                    return_VAL.Add(int_candidate[1]);
                                }
                                else
                                {
                                    return_VAL.Add(int_candidate[1]);
                                    return_VAL.Add(int_candidate[0]);
                                }
                            }
                        }
                    }
                    else if (int_candidate.Count == 0)
                    {
                        break;
                    }

                    // Step to the next line by L along the same axis as the first step.
                    if (state == 1)
                        step_P.Y += L;
                    else if (state == 2)
                        step_P.X += L;
                    else
                        step_P.Y += L;
                    CP_1_return = false;
                }
                return return_VAL;
            }
            catch (Exception e) { throw new Exception("funStitchPathSection_HalfCircle:" + e.Message); }
        }

        private List<PointF> GenLineSteps(double S, PointF[] arr_sp, double last_d)
        {
            List<PointF> return_VAL = new List<PointF>();
            return return_VAL;
        }

        /// <summary>
        /// Cuts chain CPs[Sidx] with the line of slope S through P, over the segments from si to ei
        /// within parameter bounds pos1 and pos2. It returns an empty list or two points: P and the
        /// accepted crossing farthest from P.
        /// </summary>
        private List<PointF> funStitchPathSection_CuttingLine(int Sidx, int si, int ei, PointF P, double S, int rel, float pos1, float pos2, bool blnCircle)
        {
            try
            {
                List<PointF> return_val = new List<PointF>();
                List<PointF> real_return_val = new List<PointF>();
                PointF[] points = new PointF[4];
                PointF[] _cp = CPs[Sidx].ToArray();
                PointF[] intP = new PointF[3];
                float[] t = new float[3];
                int r, i, j, k;

                // first turns true once the walk wraps to index 0. A circle range only ends after
                // that, and only then accepts a root on a shared start and end segment.
                bool first = false;

                i = si;
                while (true)
                {
                    // No full segment remains at i, so the walk wraps to the array start.
                    if (i >= _cp.Length - 1)
                    {
                        i = 0;
                        first = true;
                    }
                    k = i;
                    points[0] = _cp[i];
                    points[1] = _cp[++i];
                    points[2] = _cp[++i];
                    points[3] = _cp[++i];

                    // Crossings of the line through P with the segment; i now points at the
                    // segment's last point, so i - 3 is its start index.
                    r = clsFunction.CubicEquationSolver(points, S, P, out intP, out t);
                    if (r > 0)
                    {
                        for (j = 0; j < r; j++)
                        {
                            bool exist = false;
                            if (return_val.Count > 0)
                            {
                                foreach (PointF _p in return_val)
                                {
                                    // Duplicates are found by exact PointF equality, so a crossing
                                    // found again at a shared joint is kept once.
                                    if (intP[j] == _p)
                                    {
                                        exist = true;
                                        break;
                                    }
                                }
                            }
                            if (!exist)
                            {
                                bool blnrtn = false;
                                // On the start segment only crossings at or after pos1 count. On
                                // the end segment only those at or before pos2 count, and both
                                // rules apply when the start and end segment are the same.
                                // Crossings on the segments between them all count.
                                if (((i - 3) == si) && (Math.Abs(t[j]) >= pos1))
                                {
                                    if ((i - 3) == ei)
                                    {
                                        // When start and end share a segment, a circle range
                                        // accepts a root there only on the lap after the wrap.
                                        if (!blnCircle || (blnCircle && first))
                                        {
                                            if (Math.Abs(t[j]) <= pos2)
                                                blnrtn = true;
                                        }
                                    }
                                    else
                                        blnrtn = true;
                                }
                                else if ((i - 3) == ei)
                                {
                                    if (Math.Abs(t[j]) <= pos2)
                                        blnrtn = true;
                                }
                                else if ((i - 3) != si)
                                    blnrtn = true;
                                if (blnrtn) return_val.Add(intP[j]);
                            }
                        }
                    }
                    // Stops after reading the end segment, and for a circle range only after the
                    // wrap.
                    if ((!blnCircle || (blnCircle && first)) && (i - 3) == ei)
                    {
                        break;
                    }
                }
                if (return_val.Count > 0)
                {
                    if (return_val.Count > 0)
                    {
                        // Crossings equal to P itself are removed so P is not paired with itself.
                        for (i = 0; i < return_val.Count; i++)
                        {
                            if (return_val[i] == P)
                                return_val.RemoveAt(i);
                        }
                    }
                    // With one crossing left the row is P and that crossing.
                    if (return_val.Count == 1)
                    {
                        real_return_val.Add(P);
                        real_return_val.Add(return_val[0]);
                    }
                    else if (return_val.Count > 1)
                    {
                        double[] dist = new double[return_val.Count];
                        double dis = 0;
                        int id = -1;
                        for (i = 0; i < return_val.Count; i++)
                            dist[i] = Math.Sqrt((P.X - return_val[i].X) * (P.X - return_val[i].X) + (P.Y - return_val[i].Y) * (P.Y - return_val[i].Y));
                        // Keeps the largest distance, with i == 0 seeding the maximum. Example:
                        // distances 3, 8 and 5 pick index 1.
                        for (i = 0; i < return_val.Count; i++)
                        {
                            if (i == 0 || dis < dist[i])
                            {
                                id = i;
                                dis = dist[i];
                            }
                        }
                        real_return_val.Add(P);
                        real_return_val.Add(return_val[id]);
                    }
                    return real_return_val;
                }
                // Reached only when no crossing was accepted, so the list is empty.
                return return_val;
            }
            catch (Exception e) { throw new Exception("funStitchPathSection_CuttingLine:" + e.Message); }
        }

    }
}
