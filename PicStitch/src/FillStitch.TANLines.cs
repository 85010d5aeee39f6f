/*
 * Builds and tidies "TAN lines", which are lists of cut knots where a line of slope S crosses the
 * cubic Bezier contours stored in CPs. GenTANLines takes one contour, splits it into four-point
 * segments, and intersects each segment with a line of slope S through every existing TAN point.
 * Each hit is appended to that point's TAN line as a knot, with its contour index, segment index,
 * parameter t and zeroed counters kept in parallel lists. TANLinesRearrange filters the lines
 * through GetValidTANLines_II and drops lines with one knot or none. It then merges pairs that lie
 * within 0.5 of each other along slope S, starts the scan over after every merge, and prunes once
 * more at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using CommonLib;

namespace PicStitch
{
    public partial class FillStitch:BlockStitch
    {
        #region TAN Functions

        // Generate TAN lines
        private void GenTANLines( double S, int CPs_Idx, ref List<List<TAN_point>> TAN_points)
        {
            // Any failure is rethrown as a new Exception whose message is the method name plus the
            // inner message.
            try
            {
                // Copies the chosen contour's control points so the segment loop works on a fixed
                // array.
                PointF[] CPs = this.CPs[CPs_Idx].ToArray();
                PointF[] p = new PointF[4];

                PointF CrossPoint = new PointF();
                TAN_point tp = new TAN_point();
                // Intersections on the same contour that lie closer than this to their own TAN
                // point are passed to CheckVibration before they are accepted.
                float MinDistance = clsFunction.ConvertToPixel(3f);

                // A contour needs at least four points to form one cubic segment.
                if (CPs.Length > 3)
                {
                    // Segments share end points, so i steps by 3. With 7 points the segments are
                    // 0..3 and 3..6; with 8 points the last point is not used, because i = 9
                    // exceeds index 7.
                    for (int i = 3; i < CPs.Length; i += 3)
                    {
                        p[0] = CPs[i - 3]; p[1] = CPs[i - 2]; p[2] = CPs[i - 1]; p[3] = CPs[i];
                        // A segment that CheckBezierIsLine reports as straight also returns its
                        // slope in dir.
                        if(clsFunction.CheckBezierIsLine( p, 0.5, out double dir))
                        {                           
                            // A straight segment parallel to the scan slope is skipped, within
                            // 1e-4 or when both slopes are infinite (vertical), since a parallel
                            // line gives no single crossing.
                            if( Math.Abs( dir - S) < 1.0E-4f || (double.IsInfinity(dir) && double.IsInfinity(S)))
                                continue;
                        }

                        // Every TAN point of every contour is tested against this segment,
                        // including points on the contour being processed.
                        for (int j = 0; j < TAN_points.Count; j++)
                        {
                            if (TAN_points[j].Count > 0)
                            {
                                for (int k = 0; k < TAN_points[j].Count; k++)
                                {
                                    tp = TAN_points[j][k];

                                    // CheckIntersection acts as a gate, so the cubic is only
                                    // solved when the line through tp.P can meet the segment.
                                    if (clsFunction.CheckIntersection(p, tp.P, S, out CrossPoint))
                                    {
                                        PointF[] solution = new PointF[3];
                                        float[] tsolution = new float[3];
                                        int nCount = 0;
                                        // The solver fills up to three roots, giving both the
                                        // crossing points and their Bezier parameters t. nCount
                                        // tells how many entries are valid.
                                        nCount = clsFunction.CubicEquationSolver(p, S, tp.P, out solution, out tsolution);

                                        if (nCount > 0)
                                        {
                                            for (int l = 0; l < nCount; l++)
                                            {
                                                bool IsValid = true;
                                                bool IsValidVibration = true;
                                                double dis = 0;
                                                // The self-hit test applies only when the TAN point
                                                // lies on this same contour.
                                                if (tp.CPs_Idx == CPs_Idx)
                                                {
                                                    // Rounding both points to two decimals treats
                                                    // near-equal points as the TAN point meeting itself.
                                                    // For example, X values of 10.004 and 10.001 both
                                                    // format as "10.00", so the hit is rejected.
                                                    if (tp.P.X.ToString("0.00", culture) == solution[l].X.ToString("0.00", culture)
                                                        && tp.P.Y.ToString("0.00", culture) == solution[l].Y.ToString("0.00", culture))
                                                    {
                                                        IsValid = false;
                                                    }
                                                    else
                                                    {
                                                        dis = Math.Sqrt( (tp.P.X - solution[l].X) * (tp.P.X - solution[l].X) + (tp.P.Y - solution[l].Y) * (tp.P.Y - solution[l].Y));

                                                        // A distinct crossing closer than MinDistance to its
                                                        // own TAN point is accepted only if CheckVibration
                                                        // approves it, given both points' segment indices
                                                        // and t values.
                                                        if (dis < MinDistance)
                                                        {
                                                            IsValidVibration = CheckVibration(MinDistance, CPs_Idx,
                                                                tp.P, tp.CP_Idx, tp.CP_t,
                                                                solution[l], i - 3, tsolution[l]);

                                                            if (!IsValidVibration) IsValid = false;
                                                        }
                                                    }

                                                }

                                                if (IsValid)
                                                {
                                                
                                                    // The existing knots on this TAN point's line are
                                                    // scanned so that the same crossing is not added
                                                    // twice.
                                                    List<PointF> TAN_lines = tp.TAN_line.cut_knots;

                                                    bool append = false, bIsTANPoint = false;
                                                    if (TAN_lines.Count > 0)
                                                    {
                                                        foreach (PointF knot in TAN_lines)
                                                        {
                                                            // Exact PointF equality is used here, not the
                                                            // two-decimal rounding used above.
                                                            if (solution[l] == knot)
                                                            {
                                                                append = true;
                                                                break;
                                                            }
                                                        }
                                                    }

                                                    // This marks whether the crossing falls exactly on a
                                                    // TAN point of the current contour. It indexes
                                                    // TAN_points by CPs_Idx, so the outer list position
                                                    // must equal the contour index at this stage.
                                                    for (int n = 0; n < TAN_points[CPs_Idx].Count; n++)
                                                    {
                                                        if (TAN_points[CPs_Idx][n].P.X == solution[l].X
                                                            && TAN_points[CPs_Idx][n].P.Y == solution[l].Y)
                                                        {
                                                            bIsTANPoint = true;
                                                            break;
                                                        }
                                                    }

                                                    // All seven lists are appended together so that
                                                    // index n refers to the same knot in each. The merge
                                                    // code reads CP_Idx and CP_t at cut_knots.Count - 1
                                                    // and relies on this.
                                                    if (!append)
                                                    {
                                                        TAN_points[j][k].TAN_line.cut_knots.Add(solution[l]);
                                                        TAN_points[j][k].TAN_line.CPs_Idx.Add(CPs_Idx);
                                                        TAN_points[j][k].TAN_line.CP_Idx.Add(i - 3);
                                                        TAN_points[j][k].TAN_line.CP_t.Add(tsolution[l]);
                                                        TAN_points[j][k].TAN_line.IsTANPoint.Add(bIsTANPoint);
                                                        TAN_points[j][k].TAN_line.illegal_count.Add(0);
                                                        TAN_points[j][k].TAN_line.PassCount.Add(0);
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
                // Only the message is kept; the inner exception is not attached.
                throw (new Exception("GenTANLines : " + ex.Message));
            }
        }

        // Refine TAN lines
        private void TANLinesRearrange(double S, double normal_S, 
                                            ref List<List<TAN_point>> TAN_points)
        {
            // Errors are rethrown with the method name prefixed, as in GenTANLines.
            try
            {
                // Lines are filtered by GetValidTANLines_II before any pruning or merging.
                GetValidTANLines_II(S, ref TAN_points);

                PointF K1, K2, K3, K4;
                // This is the tolerance for comparing GetDrawPosition values of line ends on the
                // same contour.
                float density = 5.0f;
                float iMinDistance = clsFunction.ConvertToPixel(3f);

                double iDirection1, iDirection2, iDirection3, iDirection4;
                // Two lines count as candidates only when the first knot of one lies within this
                // distance of the slope-S line through the first knot of the other.
                float distance1 = 0.5f;

            // Every successful merge jumps back here, because merging replaces or disposes entries
            // and the loop indices no longer hold.
            Loop_Restart:

                for (int i = TAN_points.Count - 1; i >= 0; i--)
                {
                    for (int j = TAN_points[i].Count - 1; j >= 0; j--)
                    {
                        TAN_line tl = TAN_points[i][j].TAN_line;
                        if (tl.cut_knots.Count <= 1) // TAN line with too little knots should be removed.
                        {
                            TAN_point temp = TAN_points[i][j];
                            temp.TAN_line.Dispose();
                            TAN_points[i].RemoveAt(j);
                        }
                    }

                    if (TAN_points[i].Count <= 0) TAN_points.RemoveAt(i);
                }

                // First merge.
                for (int i = 0; i < TAN_points.Count; i++)
                {
                    // j, like l below, is advanced by hand at the end of the body, because merge
                    // branches leave the loops with goto instead of continuing.
                    for (int j = 0; j < TAN_points[i].Count;)
                    {
                        TAN_line tl1 = TAN_points[i][j].TAN_line;
                        if (tl1.cut_knots.Count <= 1) // TAN line with too little knots should be removed.
                        {
                            // Do nothing
                        }
                        else
                        {
                            K1 = tl1.cut_knots[0];
                            K2 = tl1.cut_knots[tl1.cut_knots.Count - 1];
                            // iDirection1 and iDirection2 are the GetDrawPosition values for the
                            // first and last knots, worked out from their segment index and
                            // parameter t.
                            iDirection1 = GetDrawPosition(tl1.CP_Idx[0], tl1.CP_t[0]);
                            iDirection2 = GetDrawPosition(tl1.CP_Idx[tl1.cut_knots.Count - 1], tl1.CP_t[tl1.cut_knots.Count - 1]);

                            for (int k = 0; k < TAN_points.Count; k++)
                            {
                                for (int l = 0; l < TAN_points[k].Count;)
                                {
                                    TAN_line tl2 = TAN_points[k][l].TAN_line;

                                    // A line is never compared with itself.
                                    if (k == i && l == j)
                                    {
                                        //// Not allowed to proceed the same TAN line.
                                    }
                                    else
                                    {
                                        if (tl2.cut_knots.Count <= 1) // TAN line with too little knots should be removed.
                                        {
                                        }
                                        else
                                        {
                                            K3 = tl2.cut_knots[0];
                                            K4 = tl2.cut_knots[tl2.cut_knots.Count - 1];
                                            iDirection3 = GetDrawPosition(tl2.CP_Idx[0], tl2.CP_t[0]);
                                            iDirection4= GetDrawPosition(tl2.CP_Idx[tl2.cut_knots.Count - 1], tl2.CP_t[tl2.cut_knots.Count - 1]);


                                            // This is the distance from K1 to the line of slope S
                                            // through K3; small values mean the two lines are
                                            // nearly the same line.
                                            double distance = clsFunction.GetPointToLineDistance(K1, K3, S);
                                            if (distance <= distance1) // TAN is very close
                                            {
                                                bool c1 = false, c2 = false, c3 = false;
                                                double t1, t2, t3, t4, dis = 0;

                                                // The position-based tests are used only when both
                                                // lines start and end on one contour, and it is the
                                                // same contour for both.
                                                if( tl1.CPs_Idx[0] == tl1.CPs_Idx[tl1.CPs_Idx.Count-1] &&
                                                    tl2.CPs_Idx[0] == tl2.CPs_Idx[tl2.CPs_Idx.Count-1] &&
                                                    tl2.CPs_Idx[0] == tl1.CPs_Idx[0])
                                                {
                                                    // Equal end positions in either orientation mean the
                                                    // two lines cover the same span, so they are treated
                                                    // as duplicates (c2).
                                                    if((iDirection1 == iDirection3 && iDirection2 == iDirection4) ||
                                                        (iDirection1 == iDirection4 && iDirection2 == iDirection3))
                                                    {
                                                        dis = 0;
                                                        c2 = true;
                                                    }
                                                    else if( Math.Abs(iDirection1- iDirection3) < density && 
                                                             Math.Abs(iDirection2- iDirection4) < density || 
                                                             (Math.Abs(iDirection1 - iDirection4) < density && 
                                                             Math.Abs(iDirection2 - iDirection3) < density))
                                                    {
                                                        c3 = true;
                                                    }
                                                }
                                                else if((K1.X == K3.X && K1.Y == K3.Y && K2.X == K4.X && K2.Y == K4.Y) ||
                                                    (K1.X == K4.X && K1.Y == K4.Y && K2.X == K3.X && K2.Y == K3.Y))
                                                {                                  
                                                    dis = 0;
                                                    c2 = true;
                                                }



                                                // Each t value is a signed offset of an end of tl2
                                                // from an end of tl1, measured by a line of slope
                                                // normal_S through that end. The zero and infinite
                                                // slopes are handled as separate cases to avoid
                                                // multiplying by infinity.
                                                if (normal_S == 0)
                                                {
                                                    t1 = K3.Y - K1.Y;
                                                    t2 = K3.Y - K2.Y;
                                                    t3 = K4.Y - K1.Y;
                                                    t4 = K4.Y - K2.Y;
                                                }
                                                else if (Double.IsInfinity(normal_S))
                                                {
                                                    // Example: if K1.X = 0, K2.X = 10 and K3.X = 4, then
                                                    // t1 = 4 and t2 = -6. Their product is below zero,
                                                    // so K3 lies between K1 and K2.
                                                    t1 = K3.X - K1.X;
                                                    t2 = K3.X - K2.X;
                                                    t3 = K4.X - K1.X;
                                                    t4 = K4.X - K2.X;
                                                }
                                                else
                                                {
                                                    // normal_S*dx - dy changes sign depending on which
                                                    // side of the slope-normal_S line through K1 (or K2)
                                                    // the point lies.
                                                    t1 = normal_S * (K3.X - K1.X) - (K3.Y - K1.Y);
                                                    t2 = normal_S * (K3.X - K2.X) - (K3.Y - K2.Y);
                                                    t3 = normal_S * (K4.X - K1.X) - (K4.Y - K1.Y);
                                                    t4 = normal_S * (K4.X - K2.X) - (K4.Y - K2.Y);
                                                }


                                                // If either end of tl2 falls between the ends of
                                                // tl1, or on one of them, the two lines overlap
                                                // (c1).
                                                if (t1 * t2 <= 0 || t3 * t4 <= 0)
                                                {
                                                    c1 = true;

                                                    // dis becomes the distance from whichever end of tl2
                                                    // lies inside that span to the line K1-K2.
                                                    if (t1 * t2 <= 0)
                                                        dis = clsFunction.GetPointToLineDistance(K3, K1, K2);
                                                    else
                                                        dis = clsFunction.GetPointToLineDistance(K4, K1, K2);
                                                }

                                                if ( c2 || c3 || c1)
                                                {
                                                    int L1TotalIllegalCount, L2TotalIllegalCount,
                                                        idx1, idx2, idx3, idx4;

                                                    // The merge branches are tried in order: c2 first,
                                                    // then c3, then c1 (through StartDo) when the
                                                    // earlier branch does not restart.
                                                    if (c2)
                                                    {
                                                        // This overload builds the combined line in we and
                                                        // leaves both source lines in place, so both are
                                                        // disposed afterwards.
                                                        TAN_line we = new TAN_line(true);
                                                        if (funCombineTwoTANLine(i, j, k, l, S, normal_S,
                                                                    ref we, TAN_points))
                                                        {
                                                            TAN_point tp = TAN_points[i][j];
                                                            tp.TAN_line.Dispose();

                                                            tp = TAN_points[k][l];
                                                            tp.TAN_line.Dispose();

                                                            // Slot [i][j] gets a new TAN_point with the old
                                                            // position data and a copy of the merged line. Slot
                                                            // [k][l] is not replaced here.
                                                            TAN_point temp = new TAN_point(1);
                                                            temp.CPs_Idx = TAN_points[i][j].CPs_Idx;
                                                            temp.CP_Idx = TAN_points[i][j].CP_Idx;
                                                            temp.CP_t = TAN_points[i][j].CP_t;
                                                            temp.P = TAN_points[i][j].P;
                                                            temp.TAN_line = new TAN_line(we);
                                                            TAN_points[i][j] = temp;

                                                            // The restart re-runs the pruning pass and rescans
                                                            // every pair from the start.
                                                            goto Loop_Restart;
                                                        }
                                                    }
                                                    else if (c3)
                                                    {
                                                        // The c3 branch keeps the line with the smaller
                                                        // total illegal_count as the target.
                                                        L1TotalIllegalCount = 0;
                                                        L2TotalIllegalCount = 0;
                                                        for (int m = 0; m < tl1.illegal_count.Count; m++)
                                                        {
                                                            L1TotalIllegalCount += tl1.illegal_count[m];
                                                        }

                                                        for (int m = 0; m < tl2.illegal_count.Count; m++)
                                                        {
                                                            L2TotalIllegalCount += tl2.illegal_count[m];
                                                        }

                                                        // When neither line has illegal knots and they also
                                                        // overlap, the c3 merge is skipped and the pair goes
                                                        // to the c1 merge instead.
                                                        if ((L1TotalIllegalCount + L2TotalIllegalCount) == 0 && c1)
                                                            goto StartDo;

                                                        // A tie keeps tl1 as the target. For example, totals
                                                        // of 2 and 5 keep [i][j] and fold [k][l] into it.
                                                        if (L1TotalIllegalCount <= L2TotalIllegalCount)
                                                        {
                                                            idx1 = i;
                                                            idx2 = j;
                                                            idx3 = k;
                                                            idx4 = l;
                                                        }
                                                        else
                                                        {
                                                            idx1 = k;
                                                            idx2 = l;
                                                            idx3 = i;
                                                            idx4 = j;
                                                        }

                                                        // This overload folds the line at idx3/idx4 into the
                                                        // one at idx1/idx2, so only the source line is
                                                        // disposed afterwards.
                                                        if (funCombineTwoTANLine(idx1, idx2, idx3, idx4, S, TAN_points))
                                                        {
                                                            TAN_point tp = TAN_points[idx3][idx4];
                                                            tp.TAN_line.Dispose();
                                                            goto Loop_Restart;
                                                        }
                                                    }

                                                    // This is reached after a c3 merge that failed or
                                                    // was skipped, or directly when c1 is the only
                                                    // condition set.
                                                    StartDo:
                                                    if (c1)
                                                    {
                                                        // The c1 merge follows the same steps as the c2
                                                        // merge: combine into we, dispose both lines, and
                                                        // replace slot [i][j].
                                                        TAN_line we = new TAN_line(true);
                                                        if (funCombineTwoTANLine(i, j, k, l, S, normal_S,
                                                            ref we, TAN_points))
                                                        {
                                                            TAN_point tp = TAN_points[i][j];
                                                            tp.TAN_line.Dispose();

                                                            tp = TAN_points[k][l];
                                                            tp.TAN_line.Dispose();

                                                            TAN_point temp = new TAN_point(1);
                                                            temp.CPs_Idx = TAN_points[i][j].CPs_Idx;
                                                            temp.CP_Idx = TAN_points[i][j].CP_Idx;
                                                            temp.CP_t = TAN_points[i][j].CP_t;
                                                            temp.P = TAN_points[i][j].P;
                                                            temp.TAN_line = new TAN_line(we);
                                                            TAN_points[i][j] = temp;

                                                            goto Loop_Restart;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    // This is reached only when the pair produced no merge, so the
                                    // scan moves on to the next candidate.
                                    l++;
                                }
                            }
                        }
                        j++;
                    }
                }

                // A final backward pass drops lines with at most one knot and removes empty
                // groups, as the pass at Loop_Restart does.
                for (int i = TAN_points.Count - 1; i >= 0; i--)
                {
                    for (int j = TAN_points[i].Count - 1; j >= 0; j--)
                    {
                        TAN_line tl = TAN_points[i][j].TAN_line;
                        if (tl.cut_knots.Count <= 1) // TAN line with too little knots should be removed.
                        {
                            TAN_point temp = TAN_points[i][j];
                            temp.TAN_line.Dispose();
                            TAN_points[i].RemoveAt(j);
                        }
                    }
                    if (TAN_points[i].Count <= 0) TAN_points.RemoveAt(i);
                }
            }
            catch (Exception ex)
            {
                // Only the message of the caught exception is carried into the new one.
                throw (new Exception("TANLinesRearrange : " + ex.Message));
            }
        }

        #endregion
    }
}
