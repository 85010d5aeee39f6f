/*
 * Reworks the TAN lines held in TAN_points. For each TAN point it sorts the line's cut knots by
 * distance, splits them into the two sides of the point, and walks each side outward. The walk
 * samples pixels along the slope-S line against a fill region built from the closed contours in
 * CPs, and stops once too many samples fall outside that region. The kept knots become one ordered
 * line (farthest side1 knot first, then the TAN point, then the side2 knots), and that line
 * replaces the entry. Lines with fewer than two knots are then removed. A repeated scan then
 * compares pairs of lines whose first ends lie within one unit under slope S, and combines or
 * discards duplicates, near-duplicates and overlaps through funCombineTwoTANLine until no pair
 * changes.
 */
using CommonLib;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections.Generic;

namespace PicStitch
{
    public partial class Underlay_Block : UnderlayStitch
    {
        /// <summary>
        /// S is used as the slope of the line through each TAN point along which pixels are
        /// sampled, and normal_S as the slope of the side-test lines. A value of 0 or infinity is
        /// handled as a horizontal or vertical special case. TAN_points is edited in place: entries
        /// are replaced, lines disposed, and entries and whole rows removed, so positions taken
        /// before the call do not hold afterwards.
        /// </summary>
        private void TANLinesRearrange(double S, double normal_S, ref List<List<FillStitch.TAN_point>> TAN_points)
        {
            int i, j, k;
            PointF pt1, pt2, pt1_T, pt2_T;
            double pt_s = 0.5, distance;
            int direction;
            // xy picks the stepping axis for pixel sampling: 1 steps Y and solves X on the slope-S
            // line, 2 steps X and solves Y.
            int xy = 1;

            // With S of 0, xy stays 2 for every segment, because the per-segment choice below runs
            // only for a finite non-zero S. An infinite S keeps xy at 1, so Y is stepped with X
            // held fixed.
            if (S == 0)
                xy = 2;

            // The 2000 by 2000 bitmap exists to give Region.IsEmpty a Graphics to evaluate
            // against. with_lines_g comes from the same bitmap and is only disposed.
            Bitmap bmp = new Bitmap(2000, 2000);
            Graphics without_lines_g = Graphics.FromImage(bmp);
            Graphics with_lines_g = Graphics.FromImage(bmp);
            // without_lines_gp is reused as a scratch path for each closed contour. with_lines_gp
            // keeps one path per contour, indexed like CPs, for the outline hit tests made while
            // sampling.
            GraphicsPath without_lines_gp = new GraphicsPath();
            List<GraphicsPath> with_lines_gp = new List<GraphicsPath>();
            // without_lines ends up as the fill area: the first closed contour minus every later
            // closed contour. If CPs has no closed contour it stays a parameterless Region, which
            // is infinite, so no sample pixel will count as outside.
            Region without_lines = new Region();
            bool FirstClosedLoop = true;
            for (i = 0; i < CPs.Count; i++)
            {
                // Open contours add an empty path, so with_lines_gp indexes stay in step with
                // CPs indexes.
                if (clsFunction.IsClosedLoop(CPs[i]))
                {
                    without_lines_gp.Reset();
                    // AddBeziers expects each contour's point list to be one start point plus
                    // three points per cubic curve; CloseFigure joins the last point back to the
                    // first.
                    without_lines_gp.AddBeziers(CPs[i].ToArray());
                    without_lines_gp.CloseFigure();

                    GraphicsPath temp_gp = new GraphicsPath();
                    temp_gp.AddBeziers(CPs[i].ToArray());
                    temp_gp.CloseFigure();
                    with_lines_gp.Add(temp_gp);

                    // The outer boundary is the first closed contour; open contours before it
                    // are skipped.
                    if (FirstClosedLoop)
                    {
                        FirstClosedLoop = false;
                        // The first closed contour seeds the region and each later closed contour
                        // is subtracted from it as a hole.
                        without_lines = new Region(without_lines_gp);
                    }
                    else
                        without_lines.Exclude(without_lines_gp);
                }
                else
                {
                    with_lines_gp.Add(new GraphicsPath());
                }

            }

            try
            {
                int row, col;
                // First pass: every entry is either rebuilt or has its line disposed. No rows or
                // entries are removed here, so row is still the entry's original row number, which
                // the knot contour tests below compare against.
                for (row = 0; row < TAN_points.Count; row++)
                {
                    for (col = 0; col < TAN_points[row].Count; col++)
                    {
                        FillStitch.TAN_point current = TAN_points[row][col];
                        FillStitch.TAN_line curr_line = current.TAN_line;
                        // right gathers the kept side1 knots, and left becomes the final line.
                        // When the line has zero or one cut knot, all side processing is skipped
                        // and nothing is added to left. The entry is still replaced below, so the
                        // single-knot cleanup pass can drop it.
                        FillStitch.TAN_line left = new FillStitch.TAN_line(true);
                        FillStitch.TAN_line right = new FillStitch.TAN_line(true);
                        int knots_count = curr_line.cut_knots.Count;

                        if (knots_count > 1)
                        {
                            double[] knots_pos = new double[knots_count];
                            int[] idx = new int[knots_count];

                            for (i = 0; i < knots_count; i++)
                            {
                                PointF temp = curr_line.cut_knots[i];
                                // knots_pos holds each knot's distance from the TAN point and idx
                                // holds the knot's original index, so the sort below reorders both
                                // together.
                                knots_pos[i] = clsFunction.GetTwoPointDistance(temp, current.P);

                                idx[i] = i;
                            }

                            // Exchange sort on distance that carries idx along. Example: distances
                            // 5, 2, 9 at indexes 0, 1, 2 end as 2, 5, 9 with idx 1, 0, 2, so
                            // idx[0] is the nearest knot. Equal distances are never swapped and
                            // keep their original order.
                            for (i = 0; i < knots_pos.Length - 1; i++)
                            {
                                for(j=1; j< knots_pos.Length; j++)
                                {
                                    if (knots_pos[j] < knots_pos[j - 1])
                                    {
                                        double temp = knots_pos[j - 1];
                                        knots_pos[j - 1] = knots_pos[j];
                                        knots_pos[j] = temp;

                                        int idx_t = idx[j - 1];
                                        idx[j - 1] = idx[j];
                                        idx[j] = idx_t;
                                    }
                                }
                            }

                            // Each side takes knots in increasing distance until it closes. A side
                            // closes at the first knot whose contour index differs from the row
                            // number, or whose CheckVibration result is true. Later knots that
                            // belong to a closed side are dropped.
                            List<int> side1_idx = new List<int>();
                            List<int> side2_idx = new List<int>();
                            bool vibration = false, same_side;
                            bool side1_hasCP = false, side2_hasCP = false;

                            i = 0;
                            // The nearest knot always opens side1. As pt2 it stays the reference
                            // that every farther knot is compared with, because pt2 is not updated
                            // inside the loop below.
                            pt2 = curr_line.cut_knots[idx[i]];
                            side1_idx.Add(idx[i]);
                            if (curr_line.CPs_Idx[idx[i]] != row)
                            {
                                side1_hasCP = true;
                            }
                            else
                            {
                                // CheckVibration receives the TAN point's position, CP_Idx and
                                // CP_t and the knot's. A true result closes side1, but the knot
                                // that caused it is still kept.
                                vibration = CheckVibration(1, row, current.P, current.CP_Idx, current.CP_t, pt2, curr_line.CP_Idx[idx[i]], curr_line.CP_t[idx[i]]);
                                if (vibration)
                                    side1_hasCP = true;
                            }
                            i++;
                            // The do-while starts with i at 1, which the knots_count > 1 guard
                            // keeps in range.
                            do
                            {
                                pt1 = curr_line.cut_knots[idx[i]];
                                // Each farther knot is classed against the nearest knot, not its
                                // own neighbour, using the TAN point and normal_S. A knot on the
                                // same side goes to side1; any other goes to side2.
                                same_side = CheckSameSideKnots(current.P, normal_S, pt2, pt1);
                                if (same_side)
                                {
                                    if (!side1_hasCP)
                                    {
                                        side1_idx.Add(idx[i]);
                                        if (curr_line.CPs_Idx[idx[i]] != row)
                                        {
                                            side1_hasCP = true;
                                        }
                                        else
                                        {
                                            vibration = CheckVibration(1, row, current.P, current.CP_Idx, current.CP_t, pt1, curr_line.CP_Idx[idx[i]], curr_line.CP_t[idx[i]]);
                                            if (vibration)
                                                side1_hasCP = true;
                                        }
                                    }
                                }
                                else
                                {
                                    if (!side2_hasCP)
                                    {
                                        side2_idx.Add(idx[i]);
                                        if (curr_line.CPs_Idx[idx[i]] != row)
                                        {
                                            side2_hasCP = true;
                                        }
                                        else
                                        {
                                            vibration = CheckVibration(1, row, current.P, current.CP_Idx, current.CP_t, pt1, curr_line.CP_Idx[idx[i]], curr_line.CP_t[idx[i]]);
                                            if (vibration)
                                                side2_hasCP = true;
                                        }
                                    }
                                }
                                i++;
                            } while (i < knots_count);
                            // A TAN point needs knots on both sides to form a line through it.
                            // Otherwise its line is disposed and the entry is left in place for
                            // the cleanup passes.
                            if (!(side1_idx.Count > 0 && side2_idx.Count > 0))
                            {
                                TAN_points[row][col].TAN_line.Dispose();
                                continue;
                            }

                            // Walk state for each side. insteping_step counts samples outside the
                            // fill area and sum_unVisiblePoint counts samples off both outlines;
                            // both reset per knot. illegal_right and illegal_left accumulate the
                            // outside counts along each side. add_current_knot records whether the
                            // current side has kept any knot.
                            bool instepping = true;
                            bool path_visible;
                            int insteping_step = 0, sum_unVisiblePoint = 0;
                            int illegal_right = 0, illegal_left = 0;
                            bool add_current_knot = false;


                            // The walk starts at the TAN point. temp_P2 is the pixel of the
                            // previous stop and temp_P1 is the pixel of the next knot. Coordinates
                            // are rounded through the "0" format, so 12.6 becomes 13.
                            pt2 = new PointF(current.P.X, current.P.Y);
                            Point temp_P2 = new Point(Convert.ToInt32(pt2.X.ToString("0")), Convert.ToInt32(pt2.Y.ToString("0")));
                            pt1 = temp_P2;
                            int CP_idx_prev = current.CP_Idx;
                            double CP_t_prev = current.CP_t;
                            // Side1 is walked nearest knot first, and its kept knots go into
                            // right. A knot is kept without sampling when the outline check
                            // reports true. Otherwise the pixels between the two stops are
                            // sampled.
                            for (i = 0; i < side1_idx.Count; i++)
                            {
                                int temp_CP_Idx = curr_line.CPs_Idx[side1_idx[i]];
                                path_visible = false;

                                insteping_step = sum_unVisiblePoint = 0;
                                pt2 = curr_line.cut_knots[side1_idx[i]];
                                Point temp_P1 = new Point(Convert.ToInt32(pt2.X.ToString("0")), Convert.ToInt32(pt2.Y.ToString("0")));
                                int CP_idx_next = curr_line.CP_Idx[side1_idx[i]];
                                double CP_t_next = curr_line.CP_t[side1_idx[i]];

                                // A knot that rounds to the previous stop's pixel is skipped
                                // entirely: it is neither kept nor made the new start.
                                if (temp_P2 == temp_P1)
                                    continue;

                                // path_visible is computed only when the knot lies on the TAN
                                // point's own contour. A knot on any other contour always goes
                                // through pixel sampling. CP_idx_prev and CP_idx_next belong to
                                // the previous stop and the knot; when they are equal, the
                                // single-index check is used.
                                path_visible = false;
                                //Checked Point in Same Control Point Curve Range
                                if (temp_CP_Idx == TAN_points[row][col].CPs_Idx)
                                {
                                    if (CP_idx_prev != CP_idx_next)
                                        path_visible = clsFunction.FunOutlineIsContLine(CPs[temp_CP_Idx].ToArray(), CP_idx_prev, CP_idx_next, S);
                                    else
                                        path_visible = clsFunction.FunCheckControlPointAsLine(CPs[temp_CP_Idx].ToArray(), CP_idx_prev, S, out distance);
                                }
                                if (!path_visible)
                                {
                                    // On a sloped line the axis with the larger span is stepped.
                                    // Example: from (10,10) to (40,20) the spans are 30 in X and
                                    // 10 in Y, so xy becomes 2. A tie in span also picks X.
                                    if (S != 0 && !double.IsInfinity(S))
                                    {
                                        if (Math.Abs(temp_P2.X - temp_P1.X) < Math.Abs(temp_P2.Y - temp_P1.Y))
                                            xy = 1;
                                        else
                                            xy = 2;
                                    }

                                    // step_count is the number of whole pixels strictly between
                                    // the stops on the stepped axis, and a count above 10 switches
                                    // to a stride of 10. Example: Y from 100 to 150 gives 49, so
                                    // samples fall at 110, 120, 130 and 140, and the loop ends
                                    // when Y reaches 150.
                                    float step_count;
                                    if (xy == 1)
                                        step_count = Math.Abs(temp_P1.Y - temp_P2.Y) - 1;
                                    else
                                        step_count = Math.Abs(temp_P1.X - temp_P2.X) - 1;
                                    if (step_count <= 10)
                                        direction = 1;
                                    else
                                        direction = 10;
                                    // The sign makes direction point from the previous stop toward
                                    // the knot.
                                    if (xy == 1)
                                    {
                                        if (temp_P1.Y < temp_P2.Y)
                                            direction *= -1;
                                    }
                                    else
                                    {
                                        // With X stepping and equal X there is no direction to
                                        // walk. For a sloped line, zero X span would pick Y unless
                                        // the stops coincide, and coinciding stops were skipped
                                        // above. So this exception is reached only when S of 0
                                        // fixes xy at 2.
                                        if (temp_P1.X < temp_P2.X)
                                            direction *= -1;
                                        else if (temp_P1.X == temp_P2.X)
                                            throw new Exception("合理切割點步進檢驗超出邏輯!");
                                    }

                                    // iniPoint is the signed side of the TAN point relative to the
                                    // normal_S line through the knot (pt2). For a horizontal or
                                    // vertical normal it reduces to a Y or X difference.
                                    double iniPoint;
                                    if (normal_S == 0)
                                        iniPoint = current.P.Y - pt2.Y;
                                    else if (double.IsInfinity(normal_S))
                                        iniPoint = current.P.X - pt2.X;
                                    else
                                        iniPoint = normal_S * (current.P.X - pt2.X) - (current.P.Y - pt2.Y);

                                    k = 0;
                                    instepping = true;

                                    // Each pass moves one stride and recomputes the other
                                    // coordinate on the slope-S line. It stops on reaching or
                                    // passing the knot, or on crossing the knot's normal line.
                                    // Otherwise it classifies the sample pixel.
                                    do
                                    {
                                        if (xy == 1)
                                        {
                                            temp_P2.Y += direction;
                                            if (S != 0 && !double.IsInfinity(S))
                                            {
                                                // X = (Y − P.Y) / S + P.X puts the sample on the
                                                // slope-S line through the TAN point, rounded to a
                                                // pixel. With an infinite S, X keeps the previous
                                                // stop's value.
                                                temp_P2.X = Convert.ToInt32(((temp_P2.Y - current.P.Y) / (float)S + current.P.X).ToString("0"));
                                            }
                                        }
                                        else
                                        {
                                            temp_P2.X += direction;
                                            if(S!=0 && !double.IsInfinity(S))
                                            {
                                                temp_P2.Y = Convert.ToInt32(((float)S * (temp_P2.X - current.P.X) + current.P.Y).ToString("0"));
                                            }

                                        }
                                        if (xy == 1)
                                        {
                                            // Reaching the knot's coordinate ends the walk before
                                            // that pixel is classified, so the knot pixel itself
                                            // is never counted.
                                            if ((direction > 0 && temp_P2.Y >= temp_P1.Y) || (direction < 0 && temp_P2.Y <= temp_P1.Y))
                                                break;
                                        }
                                        else
                                        {
                                            if ((direction > 0 && temp_P2.X >= temp_P1.X) || (direction < 0 && temp_P2.X <= temp_P1.X))
                                                break;
                                        }

                                        double checkPoint;
                                        if (normal_S == 0)
                                            checkPoint = temp_P2.Y - pt2.Y;
                                        else if (double.IsInfinity(normal_S))
                                            checkPoint = temp_P2.X - pt2.X;
                                        else
                                            checkPoint = normal_S * (temp_P2.X - pt2.X) - (temp_P2.Y - pt2.Y);
                                        // A sign change against iniPoint means the sample is on
                                        // the far side of the knot's normal line from the TAN
                                        // point. The walk stops there without counting that
                                        // sample.
                                        if (checkPoint * iniPoint < 0)
                                        {
                                            instepping = false;
                                            break;
                                        }

                                        // On side1, samples are classified only when both contour
                                        // indexes are within with_lines_gp. Otherwise the walk
                                        // continues without counting.
                                        if (with_lines_gp.Count > current.CPs_Idx && with_lines_gp.Count > curr_line.CPs_Idx[side1_idx[i]])
                                        {
                                            // A sample on either contour's stroked outline
                                            // (1-pixel black pen) is ignored. Only pixels off both
                                            // outlines add to sum_unVisiblePoint.
                                            if (!with_lines_gp[current.CPs_Idx].IsOutlineVisible(temp_P2, new Pen(Color.Black)) &&
                                                !with_lines_gp[curr_line.CPs_Idx[side1_idx[i]]].IsOutlineVisible(temp_P2, new Pen(Color.Black)))
                                            {
                                                without_lines_gp.Reset();
                                                Rectangle temp_r = new Rectangle(temp_P2.X, temp_P2.Y, 1, 1);
                                                // The one-pixel rectangle minus the fill region is
                                                // non-empty when the pixel lies at least partly
                                                // outside without_lines, and that counts as an
                                                // outside step.
                                                Region r = new Region(temp_r);
                                                r.Exclude(without_lines);
                                                if (!r.IsEmpty(without_lines_g))
                                                    insteping_step++;
                                                sum_unVisiblePoint++;
                                            }
                                        }
                                        k++;
                                    } while (instepping);
                                    // illegal_right keeps the running outside total for side1.
                                    // That total is recorded on each knot kept after sampling.
                                    illegal_right += insteping_step;

                                    bool add_current = false, return_loop = false;
                                    int insert_knot_idx = -1;
                                    // With no off-outline samples, nothing is kept and the walk
                                    // goes on from this knot. Otherwise the outside share decides.
                                    // Example: 3 of 20 is 0.15, above 0.10, so the side ends; 1 of
                                    // 20 is 0.05, so the knot is kept.
                                    if (sum_unVisiblePoint > 0)
                                    {
                                        if ((float)insteping_step / (float)sum_unVisiblePoint > 0.10f)
                                        {
                                            // The side can end before it has kept any knot. If
                                            // this is not its first knot, the previous knot is
                                            // kept instead, and this segment's outside steps are
                                            // taken back out of its recorded total.
                                            if (!add_current_knot &&
                                                i > 0)
                                            {
                                                add_current = true;
                                                insert_knot_idx = side1_idx[i - 1];
                                                illegal_right = illegal_right - insteping_step;
                                            }
                                            // return_loop stops side1 even when nothing was added,
                                            // so farther side1 knots are not reached.
                                            return_loop = true;
                                        }
                                        else
                                        {
                                            add_current = true;
                                            insert_knot_idx = side1_idx[i];
                                        }
                                    }

                                    if (add_current)
                                    {
                                        // A kept knot copies its entry from each parallel list of
                                        // the source line, so all seven lists of right grow
                                        // together; PassCount starts at 0.
                                        right.cut_knots.Add(new PointF(curr_line.cut_knots[insert_knot_idx].X, curr_line.cut_knots[insert_knot_idx].Y));
                                        right.CPs_Idx.Add(curr_line.CPs_Idx[insert_knot_idx]);
                                        right.CP_Idx.Add(curr_line.CP_Idx[insert_knot_idx]);
                                        right.CP_t.Add(curr_line.CP_t[insert_knot_idx]);
                                        right.IsTANPoint.Add(curr_line.IsTANPoint[insert_knot_idx]);
                                        right.illegal_count.Add(illegal_right);
                                        right.PassCount.Add(0);
                                        add_current_knot = true;
                                    }

                                    if (return_loop)
                                    {
                                        break;
                                    }
                                }
                                else
                                {
                                    // A knot whose path passed the outline check is kept with an
                                    // illegal count of 0.
                                    right.cut_knots.Add(new PointF(curr_line.cut_knots[side1_idx[i]].X, curr_line.cut_knots[side1_idx[i]].Y));
                                    right.CPs_Idx.Add(curr_line.CPs_Idx[side1_idx[i]]);
                                    right.CP_Idx.Add(curr_line.CP_Idx[side1_idx[i]]);
                                    right.CP_t.Add(curr_line.CP_t[side1_idx[i]]);
                                    right.IsTANPoint.Add(curr_line.IsTANPoint[side1_idx[i]]);
                                    right.illegal_count.Add(0);
                                    right.PassCount.Add(0);
                                    add_current_knot = true;
                                }
                                // The knot just handled becomes the start of the next walk,
                                // whether kept or not, unless the loop broke off above.
                                pt2 = new PointF(curr_line.cut_knots[side1_idx[i]].X, curr_line.cut_knots[side1_idx[i]].Y);
                                temp_P2 = new Point(Convert.ToInt32(pt2.X.ToString("0")), Convert.ToInt32(pt2.Y.ToString("0")));
                                pt1 = temp_P2;
                                CP_idx_prev = curr_line.CP_Idx[side1_idx[i]];
                                CP_t_prev = curr_line.CP_t[side1_idx[i]];
                            }
                            // Without any kept side1 knot, the line is dropped.
                            if (!(right.cut_knots.Count > 0))
                            {
                                TAN_points[row][col].TAN_line.Dispose();
                                continue;
                            }

                            // right is copied in reverse, so left begins at the farthest kept
                            // side1 knot and each knot keeps its illegal count.
                            for (i = right.cut_knots.Count - 1; i >= 0; i--)
                            {
                                left.cut_knots.Add(new PointF(right.cut_knots[i].X, right.cut_knots[i].Y));
                                left.CPs_Idx.Add(right.CPs_Idx[i]);
                                left.CP_Idx.Add(right.CP_Idx[i]);
                                left.CP_t.Add(right.CP_t[i]);
                                left.IsTANPoint.Add(right.IsTANPoint[i]);
                                left.illegal_count.Add(right.illegal_count[i]);
                                left.PassCount.Add(0);
                            }
                            // The TAN point itself sits between the two sides, marked as a TAN
                            // point with an illegal count of 0.
                            left.cut_knots.Add(new PointF(current.P.X, current.P.Y));
                            left.CPs_Idx.Add(current.CPs_Idx);
                            left.CP_Idx.Add(current.CP_Idx);
                            left.CP_t.Add(current.CP_t);
                            left.IsTANPoint.Add(true);
                            left.illegal_count.Add(0);
                            left.PassCount.Add(0);

                            // State is reset so the side2 walk starts from the TAN point again;
                            // add_current_knot now tracks side2 only.
                            add_current_knot = false;
                            pt2 = new PointF(current.P.X, current.P.Y);
                            temp_P2 = new Point(Convert.ToInt32(pt2.X.ToString("0")), Convert.ToInt32(pt2.Y.ToString("0")));
                            pt1 = temp_P2;
                            CP_idx_prev = current.CP_Idx;
                            CP_t_prev = current.CP_t;
                            // Side2 follows the same walk as side1 but appends straight onto left
                            // after the TAN point. The line therefore runs from the far side1 end
                            // through the point to the far side2 end.
                            for (i = 0; i < side2_idx.Count; i++)
                            {
                                int temp_CP_Idx = curr_line.CPs_Idx[side2_idx[i]];
                                path_visible = false;

                                insteping_step = sum_unVisiblePoint = 0;
                                pt2 = new PointF(curr_line.cut_knots[side2_idx[i]].X, curr_line.cut_knots[side2_idx[i]].Y);
                                Point temp_P1 = new Point(Convert.ToInt32(pt2.X.ToString("0")), Convert.ToInt32(pt2.Y.ToString("0")));
                                int CP_idx_next = curr_line.CP_Idx[side2_idx[i]];
                                double CP_t_next = curr_line.CP_t[side2_idx[i]];

                                if (temp_P2 == temp_P1)
                                    continue;

                                path_visible = false;
                                //Checked Point in Same Control Point Curve Range
                                if (temp_CP_Idx == TAN_points[row][col].CPs_Idx)
                                {
                                    if (CP_idx_prev != CP_idx_next)
                                        path_visible = clsFunction.FunOutlineIsContLine(CPs[temp_CP_Idx].ToArray(), CP_idx_prev, CP_idx_next, S);
                                    else
                                        path_visible = clsFunction.FunCheckControlPointAsLine(CPs[temp_CP_Idx].ToArray(), CP_idx_prev, S, out distance);
                                }
                                if (!path_visible)
                                {
                                    if (S != 0 && !double.IsInfinity(S))
                                    {
                                        if (Math.Abs(temp_P2.X - temp_P1.X) < Math.Abs(temp_P2.Y - temp_P1.Y))
                                            xy = 1;
                                        else
                                            xy = 2;
                                    }

                                    float step_count;
                                    if (xy == 1)
                                        step_count = Math.Abs(temp_P1.Y - temp_P2.Y) - 1;
                                    else
                                        step_count = Math.Abs(temp_P1.X - temp_P2.X) - 1;
                                    if (step_count <= 10)
                                        direction = 1;
                                    else
                                        direction = 10;
                                    if (xy == 1)
                                    {
                                        if (temp_P1.Y < temp_P2.Y)
                                            direction *= -1;
                                    }
                                    else
                                    {
                                        if (temp_P1.X < temp_P2.X)
                                            direction *= -1;
                                        else if (temp_P1.X == temp_P2.X)
                                            throw new Exception("合理切割點步進檢驗超出邏輯!");
                                    }

                                    double iniPoint;
                                    if (normal_S == 0)
                                        iniPoint = current.P.Y - pt2.Y;
                                    else if (double.IsInfinity(normal_S))
                                        iniPoint = current.P.X - pt2.X;
                                    else
                                        iniPoint = normal_S * (current.P.X - pt2.X) - (current.P.Y - pt2.Y);
                                    k = 0;

                                    do
                                    {
                                        // Here instepping is reset at the top of each pass. The
                                        // stop conditions are the same as on side1.
                                        instepping = true;
                                        if (xy == 1)
                                        {
                                            temp_P2.Y += direction;
                                            if (S != 0 && !double.IsInfinity(S))
                                            {
                                                temp_P2.X = Convert.ToInt32(((temp_P2.Y - current.P.Y) / (float)S + current.P.X).ToString("0"));
                                            }
                                        }
                                        else
                                        {
                                            temp_P2.X += direction;
                                            if (S != 0 && !double.IsInfinity(S))
                                            {
                                                temp_P2.Y = Convert.ToInt32(((float)S * (temp_P2.X - current.P.X) + current.P.Y).ToString("0"));
                                            }
                                                
                                        }

                                        if (xy == 1)
                                        {
                                            if ((direction > 0 && temp_P2.Y >= temp_P1.Y) || (direction < 0 && temp_P2.Y <= temp_P1.Y))
                                                break;
                                        }
                                        else
                                        {
                                            if ((direction > 0 && temp_P2.X >= temp_P1.X) || (direction < 0 && temp_P2.X <= temp_P1.X))
                                                break;
                                        }

                                        double checkPoint;
                                        if (normal_S == 0)
                                            checkPoint = temp_P2.Y - pt2.Y;
                                        else if (double.IsInfinity(normal_S))
                                            checkPoint = temp_P2.X - pt2.X;
                                        else
                                            checkPoint = normal_S * (temp_P2.X - pt2.X) - (temp_P2.Y - pt2.Y);
                                        if (checkPoint * iniPoint < 0)
                                        {
                                            instepping = false;
                                            break;
                                        }


                                        // The outline tests use the paths of the TAN point's
                                        // contour and of the knot's contour, as on side1.
                                        if (!with_lines_gp[current.CPs_Idx].IsOutlineVisible(temp_P2, new Pen(Color.Black)) &&
                                            !with_lines_gp[curr_line.CPs_Idx[side2_idx[i]]].IsOutlineVisible(temp_P2, new Pen(Color.Black)))
                                        {
                                            without_lines_gp.Reset();
                                            Rectangle temp_r = new Rectangle(temp_P2.X, temp_P2.Y, 1, 1);
                                            Region r = new Region(temp_r);
                                            r.Exclude(without_lines);
                                            if (!r.IsEmpty(without_lines_g))
                                                insteping_step++;
                                            sum_unVisiblePoint++;
                                        }
                                        k++;
                                    } while (instepping);
                                    // illegal_left is the running outside total for side2 and is
                                    // recorded on each side2 knot kept after sampling.
                                    illegal_left += insteping_step;

                                    bool add_current = false, return_loop = false;
                                    int insert_knot_idx = -1;
                                    if (sum_unVisiblePoint > 0)
                                    {
                                        // Same 0.10 rule as side1. Above it, side2 ends, falling
                                        // back to the previous knot only when nothing has been
                                        // kept yet; at or below it, this knot is kept.
                                        if ((float)insteping_step / (float)sum_unVisiblePoint > 0.10f)
                                        {
                                            if (!add_current_knot &&
                                                i > 0)
                                            {
                                                add_current = true;
                                                insert_knot_idx = side2_idx[i - 1];
                                                illegal_left = illegal_left - insteping_step;
                                            }
                                            return_loop = true;
                                        }
                                        else
                                        {
                                            add_current = true;
                                            insert_knot_idx = side2_idx[i];
                                        }
                                    }
                                    if (add_current)
                                    {
                                        left.cut_knots.Add(new PointF(curr_line.cut_knots[insert_knot_idx].X, curr_line.cut_knots[insert_knot_idx].Y));
                                        left.CPs_Idx.Add(curr_line.CPs_Idx[insert_knot_idx]);
                                        left.CP_Idx.Add(curr_line.CP_Idx[insert_knot_idx]);
                                        left.CP_t.Add(curr_line.CP_t[insert_knot_idx]);
                                        left.IsTANPoint.Add(curr_line.IsTANPoint[insert_knot_idx]);
                                        left.illegal_count.Add(illegal_left);
                                        left.PassCount.Add(0);
                                        add_current_knot = true;
                                    }
                                    if (return_loop)
                                    {
                                        break;
                                    }
                                }
                                else
                                {
                                    left.cut_knots.Add(new PointF(curr_line.cut_knots[side2_idx[i]].X, curr_line.cut_knots[side2_idx[i]].Y));
                                    left.CPs_Idx.Add(curr_line.CPs_Idx[side2_idx[i]]);
                                    left.CP_Idx.Add(curr_line.CP_Idx[side2_idx[i]]);
                                    left.CP_t.Add(curr_line.CP_t[side2_idx[i]]);
                                    left.IsTANPoint.Add(curr_line.IsTANPoint[side2_idx[i]]);
                                    left.illegal_count.Add(0);
                                    left.PassCount.Add(0);
                                    add_current_knot = true;
                                }
                                pt2 = new PointF(curr_line.cut_knots[side2_idx[i]].X, curr_line.cut_knots[side2_idx[i]].Y);
                                temp_P2 = new Point(Convert.ToInt32(pt2.X.ToString("0")), Convert.ToInt32(pt2.Y.ToString("0")));
                                pt1 = temp_P2;
                                CP_idx_prev = curr_line.CP_Idx[side2_idx[i]];
                                CP_t_prev = curr_line.CP_t[side2_idx[i]];
                            }
                            // Without any kept side2 knot, the line is dropped, as for an empty
                            // side1.
                            if (!add_current_knot)
                            {
                                TAN_points[row][col].TAN_line.Dispose();
                                continue;
                            }
                        }

                        // The entry is replaced by a new TAN_point with the same CPs_Idx, CP_Idx,
                        // CP_t and P, carrying a line built from left.
                        FillStitch.TAN_point new_current = new FillStitch.TAN_point(1);
                        new_current.CPs_Idx = TAN_points[row][col].CPs_Idx;
                        new_current.CP_Idx = TAN_points[row][col].CP_Idx;
                        new_current.CP_t = TAN_points[row][col].CP_t;
                        new_current.P = TAN_points[row][col].P;
                        new_current.TAN_line = new FillStitch.TAN_line(left);
                        TAN_points[row][col] = new_current;
                    }
                }

                // pt_s is the distance allowed between two lines' first ends for the pair to be
                // compared. small_value is the allowed difference in GetDrawPosition values for a
                // near-duplicate.
                float small_value = 5f;
                pt_s = 1;
                //去除只有單一點的TAN Point List
                for (row = TAN_points.Count - 1; row >= 0; row--)
                {
                    // Removal runs backwards so RemoveAt never shifts an index still to be
                    // visited. Lines with at most one knot are disposed and removed, and then rows
                    // left empty are removed.
                    for (col = TAN_points[row].Count - 1; col >= 0; col--)
                    {
                        FillStitch.TAN_line temp_line = TAN_points[row][col].TAN_line;
                        if (!(temp_line.cut_knots.Count > 1))
                        {
                            TAN_points[row][col].TAN_line.Dispose();
                            TAN_points[row].RemoveAt(col);
                        }

                    }
                    if (!(TAN_points[row].Count > 0))
                        TAN_points.RemoveAt(row);

                }

                ////由上而下由左而右　若兩個TAN Point List有部分重疊則判斷方式較好的留較差的刪除 或其中一次方向較差則接下倆的頭尾並刪除會重疊的點
                bool regroup;
                // A successful merge sets regroup. That stops every loop level at once and
                // restarts the scan from the first row, because the lists have changed.
                do
                {
                    regroup = false;
                    for (row = 0; !regroup && row < TAN_points.Count; row++)
                    {
                        for (col = 0; !regroup && col < TAN_points[row].Count; col++)
                        {
                            FillStitch.TAN_line cur_line = TAN_points[row][col].TAN_line;
                            // Only lines with at least two knots take part, both as cur and as
                            // comp.
                            if (cur_line.cut_knots.Count > 1)
                            {
                                pt1 = cur_line.cut_knots[0];
                                pt2 = cur_line.cut_knots[cur_line.cut_knots.Count - 1];

                                //cur_line.CPs_Idx可能存在同CP直線，使用假設點方式取值
                                double cur_pt1_posi, cur_pt2_posi;
                                // The end positions come from GetDrawPosition of each end's CP_Idx
                                // and CP_t, not from the end points themselves.
                                cur_pt1_posi = GetDrawPosition(cur_line.CP_Idx[0], cur_line.CP_t[0]);
                                cur_pt2_posi = GetDrawPosition(cur_line.CP_Idx[cur_line.cut_knots.Count - 1], cur_line.CP_t[cur_line.cut_knots.Count - 1]);

                                for (i = 0; !regroup && i < TAN_points.Count; i++)
                                {
                                    for (j = 0; !regroup && j < TAN_points[i].Count; j++)
                                    {
                                        FillStitch.TAN_line comp_line = TAN_points[i][j].TAN_line;
                                        if ((i != row || j != col) && comp_line.cut_knots.Count > 1)
                                        {
                                            pt1_T = comp_line.cut_knots[0];
                                            pt2_T = comp_line.cut_knots[comp_line.cut_knots.Count - 1];

                                            //cur_line.CPs_Idx可能存在同CP直線，使用假設點方式取值
                                            double comp_pt1_posi, comp_pt2_posi;
                                            comp_pt1_posi = GetDrawPosition(comp_line.CP_Idx[0], comp_line.CP_t[0]);
                                            comp_pt2_posi = GetDrawPosition(comp_line.CP_Idx[comp_line.cut_knots.Count - 1], comp_line.CP_t[comp_line.cut_knots.Count - 1]);

                                            // A pair goes further only when pt1 is within pt_s (1)
                                            // of comp's first end, as measured by
                                            // GetPointToLineDistance with slope S.
                                            double pt1_distance = clsFunction.GetPointToLineDistance(pt1, pt1_T, S);
                                            if (pt1_distance <= pt_s)
                                            {
                                                bool Cross_and_could_combine = false;
                                                bool with_draw = false;
                                                bool continues = false;

                                                double pt1_n_check, pt2_n_check, pt1T_n_check, pt2T_n_check, line_distance = 0;

                                                // When both lines start and end on one shared
                                                // contour, they are matched by draw position. Equal
                                                // end positions in either orientation mark a
                                                // duplicate; both ends within 5 mark a
                                                // near-duplicate. Example: 100 and 200 against 203
                                                // and 98 differ by 2 and 3 in reversed order, so
                                                // with_draw is set.
                                                if (cur_line.CPs_Idx[0] == cur_line.CPs_Idx[cur_line.CPs_Idx.Count - 1] &&
                                                    comp_line.CPs_Idx[0] == comp_line.CPs_Idx[comp_line.CPs_Idx.Count - 1] &&
                                                    comp_line.CPs_Idx[0] == cur_line.CPs_Idx[0])
                                                {
                                                    if ((cur_pt1_posi == comp_pt1_posi && cur_pt2_posi == comp_pt2_posi) ||
                                                        (cur_pt1_posi == comp_pt2_posi && cur_pt2_posi == comp_pt1_posi))
                                                    {
                                                        line_distance = 0;
                                                        continues = true;
                                                    }
                                                    else if ((Math.Abs(cur_pt1_posi - comp_pt1_posi) < small_value &&
                                                                     Math.Abs(cur_pt2_posi - comp_pt2_posi) < small_value) ||
                                                                     (Math.Abs(cur_pt1_posi - comp_pt2_posi) < small_value &&
                                                                     Math.Abs(cur_pt2_posi - comp_pt1_posi) < small_value))
                                                    {
                                                        with_draw = true;
                                                    }
                                                }
                                                else if ((pt1.X == pt1_T.X && pt1.Y == pt1_T.Y && pt2.X == pt2_T.X && pt2.Y == pt2_T.Y) ||
                                                    (pt1.X == pt2_T.X && pt1.Y == pt2_T.Y && pt2.X == pt1_T.X && pt2.Y == pt1_T.Y))
                                                {
                                                    // Otherwise, only exactly equal end points, in
                                                    // either orientation, mark a duplicate.
                                                    line_distance = 0;
                                                    continues = true;
                                                }

                                                // Each n_check is the signed side of a comp end
                                                // relative to the normal_S line through a cur end.
                                                // pt1_n_check and pt2_n_check place comp's first end
                                                // against cur's two ends; pt1T_n_check and
                                                // pt2T_n_check do the same for comp's last end.
                                                if (normal_S == 0)
                                                {
                                                    pt1_n_check = pt1_T.Y - pt1.Y;
                                                    pt2_n_check = pt1_T.Y - pt2.Y;

                                                    pt1T_n_check = pt2_T.Y - pt1.Y;
                                                    pt2T_n_check = pt2_T.Y - pt2.Y;
                                                }
                                                else if (double.IsInfinity(normal_S))
                                                {
                                                    pt1_n_check = pt1_T.X - pt1.X;
                                                    pt2_n_check = pt1_T.X - pt2.X;

                                                    pt1T_n_check = pt2_T.X - pt1.X;
                                                    pt2T_n_check = pt2_T.X - pt2.X;
                                                }
                                                else
                                                {
                                                    pt1_n_check = normal_S * (pt1_T.X - pt1.X) - (pt1_T.Y - pt1.Y);
                                                    pt2_n_check = normal_S * (pt1_T.X - pt2.X) - (pt1_T.Y - pt2.Y);

                                                    pt1T_n_check = normal_S * (pt2_T.X - pt1.X) - (pt2_T.Y - pt1.Y);
                                                    pt2T_n_check = normal_S * (pt2_T.X - pt2.X) - (pt2_T.Y - pt2.Y);
                                                }

                                                // A product at or below zero puts that comp end
                                                // between the normal lines through cur's ends, or on
                                                // one, so the lines overlap there. Example with a
                                                // horizontal normal: cur ends at Y 10 and 30 and
                                                // comp's first end at Y 20 give 10 and -10, product
                                                // -100.
                                                if (pt1_n_check * pt2_n_check <= 0 || pt1T_n_check * pt2T_n_check <= 0)
                                                {
                                                    Cross_and_could_combine = true;
                                                    if (pt1_n_check * pt2_n_check <= 0)
                                                        line_distance = clsFunction.GetPointToLineDistance(pt1_T, pt1, pt2);
                                                    else
                                                        line_distance = clsFunction.GetPointToLineDistance(pt2_T, pt1, pt2);
                                                }
                                                if (continues || with_draw || Cross_and_could_combine)
                                                {
                                                    int _row, _col, _i, _j;
                                                    // For a duplicate, funCombineTwoTANLine is called
                                                    // with cur first and comp second. On success comp's
                                                    // line is disposed and the scan restarts.
                                                    if (continues)
                                                    {
                                                        _row = row;
                                                        _col = col;
                                                        _i = i;
                                                        _j = j;

                                                        if (funCombineTwoTANLine(_row, _col, _i, _j, S, TAN_points))
                                                        {
                                                            TAN_points[_i][_j].TAN_line.Dispose();
                                                            regroup = true;
                                                        }
                                                    }
                                                    else if (with_draw)
                                                    {
                                                        //比較兩條模糊線，保留光滑模糊線，刪除不好模糊線
                                                        int illegal_1 = 0, illegal_2 = 0;
                                                        // For a near-duplicate, the line with the smaller
                                                        // total illegal count is passed first to
                                                        // funCombineTwoTANLine, and the other line is
                                                        // disposed on success. A tie keeps cur first.
                                                        for (k = 0; k < cur_line.illegal_count.Count; k++)
                                                            illegal_1 += cur_line.illegal_count[k];
                                                        for (k = 0; k < comp_line.illegal_count.Count; k++)
                                                            illegal_2 += comp_line.illegal_count[k];

                                                        // This step is skipped only when both totals are
                                                        // zero and the lines also overlap. That leaves such
                                                        // a pair to the overlap merge below.
                                                        if (!(illegal_1 + illegal_2 == 0 & Cross_and_could_combine))
                                                        {
                                                            if (illegal_1 <= illegal_2)
                                                            {
                                                                _row = row;
                                                                _col = col;
                                                                _i = i;
                                                                _j = j;
                                                            }
                                                            else
                                                            {
                                                                _row = i;
                                                                _col = j;
                                                                _i = row;
                                                                _j = col;
                                                            }

                                                            if (funCombineTwoTANLine(_row, _col, _i, _j, S, TAN_points))
                                                            {
                                                                TAN_points[_i][_j].TAN_line.Dispose();
                                                                regroup = true;
                                                            }
                                                        }
                                                    }
                                                    // Overlapping lines not already merged go to the
                                                    // eight-argument funCombineTwoTANLine, which fills
                                                    // after_combine. On success both old lines are
                                                    // disposed and cur's entry gets a new TAN_point with
                                                    // the combined line. Comp's entry stays in the list
                                                    // holding its disposed line.
                                                    if (!regroup && Cross_and_could_combine)
                                                    {
                                                        FillStitch.TAN_line after_combine = new FillStitch.TAN_line(true);
                                                        if (funCombineTwoTANLine(row, col, i, j, S, normal_S, ref after_combine, TAN_points))
                                                        {
                                                            TAN_points[row][col].TAN_line.Dispose();
                                                            TAN_points[i][j].TAN_line.Dispose();
                                                            FillStitch.TAN_point new_TAN = new FillStitch.TAN_point(1);
                                                            new_TAN.CPs_Idx = TAN_points[row][col].CPs_Idx;
                                                            new_TAN.CP_Idx = TAN_points[row][col].CP_Idx;
                                                            new_TAN.CP_t = TAN_points[row][col].CP_t;
                                                            new_TAN.P = TAN_points[row][col].P;
                                                            new_TAN.TAN_line = new FillStitch.TAN_line(after_combine);
                                                            TAN_points[row][col] = new_TAN;
                                                            regroup = true;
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
                } while (regroup);
                // After merging stops, the single-knot cleanup runs again so entries changed
                // during merging are checked too.
                for (row = TAN_points.Count - 1; row >= 0; row--)
                {
                    for (col = TAN_points[row].Count - 1; col >= 0; col--)
                    {
                        FillStitch.TAN_line temp_line = TAN_points[row][col].TAN_line;
                        if (!(temp_line.cut_knots.Count > 1))
                        {
                            TAN_points[row][col].TAN_line.Dispose();
                            TAN_points[row].RemoveAt(col);
                        }

                    }
                    if (!(TAN_points[row].Count > 0))
                        TAN_points.RemoveAt(row);

                }
            }
            catch (Exception ex)
            {
                // Every failure, including the stepping exception above, is rethrown as a plain
                // Exception whose message starts with the method name.
                throw new Exception("TANLinesRearrange : " + ex.Message);
            }
            finally
            {
                // The Graphics objects and the bitmap are released whether the method returns
                // normally or throws.
                without_lines_g.Dispose();
                with_lines_g.Dispose();
                bmp.Dispose();
            }
        }
    }
}
