/*
 * Merges tangent (TAN) cut lines and finds half-circle blocks along contour edges. Each TAN line
 * keeps parallel per-knot lists: cut_knots, illegal_count, IsTANPoint, PassCount, CPs_Idx, CP_Idx
 * and CP_t, and these must stay the same length. A relpeakline addresses a knot by TAN_points
 * outer index (CPs_Idx), inner index (p_Idx) and knot index (c_Idx). funSortEdgeCutPoints sorts
 * each contour's knots by draw position; funCB_PreCheckHalfCircleBlock walks a peak line and calls
 * funCB_GenHalfCircleBlock, which raises PassCount and picks a side with funCB_HalfCirclePosRel,
 * first from edge cut points, then from region bounds. Each method rethrows any exception as a new
 * one whose message begins with its name.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Drawing.Drawing2D;

namespace PicStitch
{
    public partial class Underlay_Block : UnderlayStitch
    {
        /// <summary>
        /// find the longest distance from 3 points and then combine two TAN lines
        /// </summary>
        private bool funCombineTwoTANLine(int sidx1, int lidx1, int sidx2, int lidx2, double S, double normal_S, ref FillStitch.TAN_line PLine, List<List<FillStitch.TAN_point>> TAN_points)
        {
            try
            {
                // Each of the four line ends is tried in turn as the start K. An end qualifies
                // when the other three ends all lie strictly on one side of K along the measuring
                // direction, and the farthest of those three becomes the kept end. On success
                // PLine gets K, then every TAN point of both lines ordered by distance from K,
                // then the kept end. If no end qualifies, PLine is left untouched and false is
                // returned. PLine's lists must already exist.
                int k = -1;
                double dis1, dis2, dis3;
                int keep_sidx = k;
                int keep_lidx = k;
                int del_sidx = k;
                int del_lidx = k;
                int keep_cidx = k;
                int del_cidx = k;

                // P[0] is the other end of K's own line and P[1], P[2] are the first and last ends
                // of the other line, so the index of the largest distance maps straight to the
                // kept end below.
                PointF[] P = new PointF[3];
                PointF K = new PointF();

                bool M = false;

                FillStitch.TAN_line L1 = TAN_points[sidx1][lidx1].TAN_line;
                FillStitch.TAN_line L2 = TAN_points[sidx2][lidx2].TAN_line;
                int i = 0;
                int j = 0;
                do
                {
                    // i picks the candidate K: 0 and 1 are L1's first and last knots, 2 and 3 are
                    // L2's. The del_* values record which knot K came from, so its contour indices
                    // can be copied into PLine later.
                    if (i == 0)
                    {
                        del_sidx = sidx1;
                        del_lidx = lidx1;

                        del_cidx = 0;   
                        K = L1.cut_knots[del_cidx];

                        P[0] = L1.cut_knots[L1.cut_knots.Count - 1];
                        P[1] = L2.cut_knots[0];
                        P[2] = L2.cut_knots[L2.cut_knots.Count - 1];
                    }
                    else if (i == 1)
                    {
                        del_sidx = sidx1;
                        del_lidx = lidx1;

                        del_cidx = L1.cut_knots.Count - 1;
                        K = L1.cut_knots[del_cidx];

                        P[0] = L1.cut_knots[0];
                        P[1] = L2.cut_knots[0];
                        P[2] = L2.cut_knots[L2.cut_knots.Count - 1];
                    }
                    else if (i == 2)
                    {
                        del_sidx = sidx2;
                        del_lidx = lidx2;

                        del_cidx = 0;
                        K = L2.cut_knots[del_cidx];

                        P[0] = L2.cut_knots[L2.cut_knots.Count - 1];
                        P[1] = L1.cut_knots[0];
                        P[2] = L1.cut_knots[L1.cut_knots.Count - 1];
                    }
                    else if (i == 3)
                    {
                        del_sidx = sidx2;
                        del_lidx = lidx2;

                        del_cidx = L2.cut_knots.Count - 1;
                        K = L2.cut_knots[del_cidx];

                        P[0] = L2.cut_knots[0];
                        P[1] = L1.cut_knots[0];
                        P[2] = L1.cut_knots[L1.cut_knots.Count - 1];
                    }
                    else
                    {
                        break;
                    }

                    // The distances are signed offsets from K. With normal_S 0 only Y differences
                    // count, and with an infinite slope only X differences. Otherwise normal_S*dx
                    // - dy is used, which is zero on the line of slope normal_S through K and
                    // changes sign across it. Example: normal_S 0, K.Y 0 and ends at Y 5, 3 and 8
                    // are all positive, so K qualifies.
                    if (normal_S == 0)//no normal line
                    {
                        dis1 = P[0].Y - K.Y;
                        dis2 = P[1].Y - K.Y;
                        dis3 = P[2].Y - K.Y;
                    }
                    else if (double.IsInfinity(normal_S))
                    {
                        dis1 = P[0].X - K.X;
                        dis2 = P[1].X - K.X;
                        dis3 = P[2].X - K.X;
                    }
                    else
                    {
                        dis1 = normal_S * (P[0].X - K.X) - (P[0].Y - K.Y);
                        dis2 = normal_S * (P[1].X - K.X) - (P[1].Y - K.Y);
                        dis3 = normal_S * (P[2].X - K.X) - (P[2].Y - K.Y);
                    }

                    // A zero offset counts as neither side, so an end level with K rejects that
                    // candidate. Only the magnitudes matter after this sign test.
                    if ((dis1 < 0 && dis2 < 0 && dis3 < 0) || (dis1 > 0 && dis2 > 0 && dis3 > 0))
                    {
                        dis1 = Math.Abs(dis1);
                        dis2 = Math.Abs(dis2);
                        dis3 = Math.Abs(dis3);

                        // Ties go to the earlier branch because the first two branches use >=, and
                        // dis3 wins only when strictly largest, so exactly one branch always
                        // fires. With the 5, 3, 8 example and i 0, dis3 wins and the kept end is
                        // L2's last knot.
                        if (i == 0 || i == 1)
                        {
                            if (dis1 >= dis2 && dis1 >= dis3)
                            {
                                M = true;
                                keep_sidx = sidx1;
                                keep_lidx = lidx1;

                                // For i 0, K is L1's first knot, so P[0] was L1's last knot; for i
                                // 1 it is the reverse.
                                if (i == 0)
                                {
                                    keep_cidx = L1.cut_knots.Count - 1;
                                }
                                else
                                {
                                    keep_cidx = 0;
                                }
                            }
                            else if (dis2 >= dis1 && dis2 >= dis3)
                            {
                                M = true;
                                keep_sidx = sidx2;
                                keep_lidx = lidx2;
                                keep_cidx = 0;
                            }
                            else if (dis3 > dis1 && dis3 > dis2)
                            {
                                M = true;
                                keep_sidx = sidx2;
                                keep_lidx = lidx2;
                                keep_cidx = L2.cut_knots.Count - 1;
                            }
                        }
                        else if (i == 2 || i == 3)
                        {
                            if (dis1 >= dis2 && dis1 >= dis3)
                            {
                                M = true;
                                keep_sidx = sidx2;
                                keep_lidx = lidx2;

                                if (i == 2)
                                {
                                    keep_cidx = L2.cut_knots.Count - 1;
                                }
                                else
                                {
                                    keep_cidx = 0;
                                }
                            }
                            else if (dis2 >= dis1 && dis2 >= dis3)
                            {
                                M = true;
                                keep_sidx = sidx1;
                                keep_lidx = lidx1;
                                keep_cidx = 0;
                            }
                            else if (dis3 > dis1 && dis3 > dis2)
                            {
                                M = true;
                                keep_sidx = sidx1;
                                keep_lidx = lidx1;
                                keep_cidx = L1.cut_knots.Count - 1;
                            }
                        }

                        // The first qualifying candidate ends the search, so later candidates are
                        // never tried even if they would also qualify.
                        break;
                    }

                    i++;

                } while (i < 4);

                if (M)
                {
                    // K opens the merged line as a non-TAN knot with zero counters, and its
                    // CPs_Idx, CP_Idx and CP_t come from knot del_cidx of the line it was read
                    // from. Every PLine list grows by exactly one entry here, which keeps them
                    // aligned.
                    PLine.cut_knots.Add(new PointF(K.X, K.Y));

                    PLine.illegal_count.Add(0);
                    PLine.IsTANPoint.Add(false);
                    PLine.PassCount.Add(0);

                    PLine.CPs_Idx.Add(TAN_points[del_sidx][del_lidx].TAN_line.CPs_Idx[del_cidx]);
                    PLine.CP_Idx.Add(TAN_points[del_sidx][del_lidx].TAN_line.CP_Idx[del_cidx]);
                    PLine.CP_t.Add(TAN_points[del_sidx][del_lidx].TAN_line.CP_t[del_cidx]);

                    PointF P0;

                    // RP gathers the TAN points of both lines as outer index, inner index, knot
                    // index and distance from K, so they can be ordered before they are appended.
                    FillStitch.relpeakline RP = new FillStitch.relpeakline(true);

                    i = 0;
                    for (; i < L1.cut_knots.Count; i++)
                    {
                        P0 = L1.cut_knots[i];

                        if (L1.IsTANPoint[i])
                        {
                            RP.CPs_Idx.Add(sidx1);
                            RP.p_Idx.Add(lidx1);
                            RP.c_Idx.Add(i);
                            RP.pos.Add( Convert.ToSingle(clsFunction.GetTwoPointDistance(K, P0)));
                        }                                               
                    }

                    i = 0;
                    for (; i < L2.cut_knots.Count; i++)
                    {
                        P0 = L2.cut_knots[i];

                        if (L2.IsTANPoint[i])
                        {
                            RP.CPs_Idx.Add(sidx2);
                            RP.p_Idx.Add(lidx2);
                            RP.c_Idx.Add(i);
                            RP.pos.Add(Convert.ToSingle(clsFunction.GetTwoPointDistance(K, P0)));
                        }                        
                    }

                    // sort by position
                    i = 0; int j1; Single pos1;
                    // An exchange sort: any later entry nearer to K than slot i is swapped into
                    // it, and all four lists move together. RP ends in ascending distance, and
                    // equal distances may end in either order.
                    for (; i < RP.CPs_Idx.Count; i++)
                    {
                        j = 1 + i;
                        for (; j < RP.CPs_Idx.Count; j++)
                        {
                            if (RP.pos[i] > RP.pos[j])
                            {
                                j1 = RP.CPs_Idx[i]; RP.CPs_Idx[i] = RP.CPs_Idx[j]; RP.CPs_Idx[j] = j1;
                                j1 = RP.p_Idx[i]; RP.p_Idx[i] = RP.p_Idx[j]; RP.p_Idx[j] = j1;
                                j1 = RP.c_Idx[i]; RP.c_Idx[i] = RP.c_Idx[j]; RP.c_Idx[j] = j1;
                                pos1 = RP.pos[i]; RP.pos[i] = RP.pos[j]; RP.pos[j] = pos1;
                            }
                        }
                    }
                    bool M1 = false;
                    i = 0;
                    // Each sorted TAN point is appended unless a knot with exactly equal
                    // coordinates is already in PLine. A point shared by both lines, or one equal
                    // to K, therefore appears once.
                    for (; i < RP.CPs_Idx.Count; i++)
                    {
                        K = TAN_points[RP.CPs_Idx[i]][RP.p_Idx[i]].TAN_line.cut_knots[RP.c_Idx[i]];

                        M1 = false;
                        foreach (PointF pf1 in PLine.cut_knots)
                        {
                            if (pf1.X == K.X && pf1.Y == K.Y)
                            {
                                M1 = true;
                                break;
                            }
                        }

                        if (!M1)
                        {
                            PLine.cut_knots.Add(new PointF(K.X, K.Y));
                            PLine.illegal_count.Add(0);
                            PLine.IsTANPoint.Add(true);
                            PLine.PassCount.Add(0);
                            PLine.CPs_Idx.Add(TAN_points[RP.CPs_Idx[i]][RP.p_Idx[i]].TAN_line.CPs_Idx[RP.c_Idx[i]]);
                            PLine.CP_Idx.Add(TAN_points[RP.CPs_Idx[i]][RP.p_Idx[i]].TAN_line.CP_Idx[RP.c_Idx[i]]);
                            PLine.CP_t.Add(TAN_points[RP.CPs_Idx[i]][RP.p_Idx[i]].TAN_line.CP_t[RP.c_Idx[i]]);

                        }
                    }



                    // The kept end goes last and is again skipped if its coordinates already
                    // occur. PLine then runs from K, through the ordered TAN points, to the far
                    // end.
                    K = TAN_points[keep_sidx][keep_lidx].TAN_line.cut_knots[keep_cidx];

                    M1 = false;
                    foreach (PointF pf1 in PLine.cut_knots)
                    {
                        if (pf1.X == K.X && pf1.Y == K.Y)
                        {
                            M1 = true;
                            break;
                        }
                    }

                    if (!M1)
                    {
                        PLine.cut_knots.Add(new PointF(K.X, K.Y));
                        PLine.illegal_count.Add(0);
                        PLine.IsTANPoint.Add(false);
                        PLine.PassCount.Add(0);
                        PLine.CPs_Idx.Add(TAN_points[keep_sidx][keep_lidx].TAN_line.CPs_Idx[keep_cidx]);
                        PLine.CP_Idx.Add(TAN_points[keep_sidx][keep_lidx].TAN_line.CP_Idx[keep_cidx]);
                        PLine.CP_t.Add(TAN_points[keep_sidx][keep_lidx].TAN_line.CP_t[keep_cidx]);
                    }


                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception err)
            {
                throw new Exception("funCombineTwoTANLine:" + err.Message);
            }
        }

        /// <summary>
        /// Moves one TAN point from the del line into the keep line and returns true as soon as it
        /// fits; false means no TAN point fit any segment. A point within 1 unit of a segment knot
        /// overwrites that knot. A point lying between a segment's two knots along the measuring
        /// direction, and more than 3 units from both, is inserted between them. The del line is
        /// only read.
        /// </summary>
        private bool funCombineTwoTANLine( int keep_sidx, int keep_idx, int del_sidx, int del_idx, double S, List<List<FillStitch.TAN_point>> TAN_points)
        {
            try
            {
                double dis1, dis2, dis3, dis4;
                
                int i = 0;
                for (; i < TAN_points[del_sidx][del_idx].TAN_line.cut_knots.Count; i++)
                {
                    if (TAN_points[del_sidx][del_idx].TAN_line.IsTANPoint[i])
                    {
                        PointF pPntF = TAN_points[del_sidx][del_idx].TAN_line.cut_knots[i];

                        // jj starts at 1, so each step looks at the segment from knot jj-1 to knot
                        // jj; a keep line with fewer than two knots never matches.
                        for (int jj = 1; jj < TAN_points[keep_sidx][keep_idx].TAN_line.cut_knots.Count; jj++)
                        {
                            PointF pPntF1 = TAN_points[keep_sidx][keep_idx].TAN_line.cut_knots[jj - 1];
                            PointF pPntF2 = TAN_points[keep_sidx][keep_idx].TAN_line.cut_knots[jj];

                            // With S 0 the side test uses X differences, and with an infinite S it
                            // uses Y differences. Otherwise it uses -1/S*dx - dy, the signed
                            // offset from the line of slope -1/S through each knot. Example: S 0,
                            // knots at X 0 and 10 and a TAN point at X 4 give dis1 4 and dis2 -6,
                            // so the point lies between them.
                            if (S == 0)//no normal line
                            {
                                dis1 = pPntF.X - pPntF1.X;
                                dis2 = pPntF.X - pPntF2.X;
                            }
                            else if (double.IsInfinity(S))
                            {
                                dis1 = pPntF.Y - pPntF1.Y;
                                dis2 = pPntF.Y - pPntF2.Y;
                            }
                            else
                            {
                                dis1 = -1 / S * (pPntF.X - pPntF1.X) - (pPntF.Y - pPntF1.Y);
                                dis2 = -1 / S * (pPntF.X - pPntF2.X) - (pPntF.Y - pPntF2.Y);
                            }

                            dis3 = clsFunction.GetTwoPointDistance(pPntF, pPntF1);
                            dis4 = clsFunction.GetTwoPointDistance(pPntF, pPntF2);

                            // The closeness tests run before the between test, and the segment
                            // start wins over its end. A point between 1 and 3 units from a knot
                            // matches none of the three cases on this segment, so the search moves
                            // on.
                            if (dis3 < 1d)
                            {
                                // Snapping replaces every parallel field of that knot: it becomes
                                // a TAN point with zero counters and the del point's contour
                                // indices, and no list changes length.
                                TAN_points[keep_sidx][keep_idx].TAN_line.cut_knots[jj-1] = new PointF(pPntF.X, pPntF.Y);
                                TAN_points[keep_sidx][keep_idx].TAN_line.illegal_count[jj-1] = 0;
                                TAN_points[keep_sidx][keep_idx].TAN_line.IsTANPoint[jj-1] = true;
                                TAN_points[keep_sidx][keep_idx].TAN_line.PassCount[jj-1] = 0;

                                TAN_points[keep_sidx][keep_idx].TAN_line.CPs_Idx[jj-1] = TAN_points[del_sidx][del_idx].TAN_line.CPs_Idx[i];
                                TAN_points[keep_sidx][keep_idx].TAN_line.CP_Idx[jj-1] = TAN_points[del_sidx][del_idx].TAN_line.CP_Idx[i];
                                TAN_points[keep_sidx][keep_idx].TAN_line.CP_t[jj-1] = TAN_points[del_sidx][del_idx].TAN_line.CP_t[i];

                                return true;
                            }
                            else if (dis4 < 1d)
                            {
                                TAN_points[keep_sidx][keep_idx].TAN_line.cut_knots[jj] = new PointF(pPntF.X, pPntF.Y);
                                TAN_points[keep_sidx][keep_idx].TAN_line.illegal_count[jj] = 0;
                                TAN_points[keep_sidx][keep_idx].TAN_line.IsTANPoint[jj] = true;
                                TAN_points[keep_sidx][keep_idx].TAN_line.PassCount[jj] = 0;

                                TAN_points[keep_sidx][keep_idx].TAN_line.CPs_Idx[jj] = TAN_points[del_sidx][del_idx].TAN_line.CPs_Idx[i];
                                TAN_points[keep_sidx][keep_idx].TAN_line.CP_Idx[jj] = TAN_points[del_sidx][del_idx].TAN_line.CP_Idx[i];
                                TAN_points[keep_sidx][keep_idx].TAN_line.CP_t[jj] = TAN_points[del_sidx][del_idx].TAN_line.CP_t[i];

                                return true;
                            }
                            else if (dis1 * dis2 < 0d && dis3 > 3d && dis4 > 3d)
                            {
                                // Inserting at jj places the point between knots jj-1 and jj, and
                                // each of the seven lists handled here gets an entry at the same
                                // index to stay aligned.
                                TAN_points[keep_sidx][keep_idx].TAN_line.cut_knots.Insert(jj, new PointF(pPntF.X, pPntF.Y));
                                TAN_points[keep_sidx][keep_idx].TAN_line.illegal_count.Insert(jj, 0);
                                TAN_points[keep_sidx][keep_idx].TAN_line.IsTANPoint.Insert(jj, true);
                                TAN_points[keep_sidx][keep_idx].TAN_line.PassCount.Insert(jj, 0);

                                TAN_points[keep_sidx][keep_idx].TAN_line.CPs_Idx.Insert(jj, TAN_points[del_sidx][del_idx].TAN_line.CPs_Idx[i]);
                                TAN_points[keep_sidx][keep_idx].TAN_line.CP_Idx.Insert(jj, TAN_points[del_sidx][del_idx].TAN_line.CP_Idx[i]);
                                TAN_points[keep_sidx][keep_idx].TAN_line.CP_t.Insert(jj, TAN_points[del_sidx][del_idx].TAN_line.CP_t[i]);

                                return true;
                            }
                        }
                    }                    
                }
            
                return false;
            }
            catch (Exception err)
            {
                throw new Exception("funCombineTwoTANLine:" + err.Message);
            }
        }


        #region 處理半圓 Block
        /// <summary>
        /// Appends one relpeakline per contour in CPs. It holds every knot of every TAN line whose
        /// CPs_Idx equals that contour, sorted by draw position. Other methods index the result by
        /// contour, so the entries line up with contours only when Edge_Cut_points is empty on
        /// entry. The do-while runs the body for contour 0 even when CPs is empty.
        /// </summary>
        private void funSortEdgeCutPoints( List<List<FillStitch.TAN_point>> TAN_points,ref List<FillStitch.relpeakline> Edge_Cut_points)
        {
            try
            {
                // collect all cut_knot on edges
                int i = 0, j, ii, jj, jjj;
                Single p;
                FillStitch.TAN_point TAN_P;

                int curve_idx = 0;
                FillStitch.relpeakline RP;
                do
                {
                    // A fresh RP is made for each contour; its entries are TAN_points outer index,
                    // inner index and knot index, plus the knot's draw position.
                    RP = new FillStitch.relpeakline(true);
                    i = 0;
                    for (; i < TAN_points.Count; i++)
                    {
                        j = 0;
                        for (; j < TAN_points[i].Count; j++)
                        {
                            TAN_P = TAN_points[i][j];
                            ii = 0;
                            for (; ii < TAN_P.TAN_line.cut_knots.Count; ii++)
                            {
                                if (TAN_P.TAN_line.CPs_Idx[ii] == curve_idx)
                                {
                                    RP.CPs_Idx.Add(i);
                                    RP.p_Idx.Add(j);
                                    RP.c_Idx.Add(ii);
                                    // The sort key is GetDrawPosition of the knot's CP_Idx and
                                    // CP_t, so knots on one contour become comparable along it.
                                    RP.pos.Add(GetDrawPosition(TAN_P.TAN_line.CP_Idx[ii], TAN_P.TAN_line.CP_t[ii]));
                                }
                            }
                        }
                    }

                    // The same exchange sort as above, swapping all four lists so entries stay
                    // matched. Example: positions 7, 2, 5 become 2, 5, 7.
                    i = 0;
                    for (; i < RP.CPs_Idx.Count; i++)
                    {
                        j = i + 1;
                        for (; j < RP.CPs_Idx.Count; j++)
                        {
                            if (RP.pos[i] > RP.pos[j])
                            {
                                jj = RP.CPs_Idx[i]; jjj = RP.p_Idx[i];
                                ii = RP.c_Idx[i];
                                p = RP.pos[i];
                                RP.CPs_Idx[i] = RP.CPs_Idx[j];
                                RP.p_Idx[i] = RP.p_Idx[j];
                                RP.c_Idx[i] = RP.c_Idx[j];
                                RP.pos[i] = RP.pos[j];

                                RP.CPs_Idx[j] = jj;
                                RP.p_Idx[j] = jjj;
                                RP.c_Idx[j] = ii;
                                RP.pos[j] = p;
                            }
                        }
                    }

                    Edge_Cut_points.Add(RP);

                    curve_idx++;
                } while (curve_idx< CPs.Count);
                
            }
            catch (Exception err)
            {
                throw new Exception("funSortEdgeCutPoints:" + err.Message);
            }
        }

        /// <summary>
        /// Walks PLine and, whenever two valid entries that follow each other name the same TAN
        /// line but different knots, tries to build a half-circle block from that knot pair and
        /// adds it to BSections on success. Validity is checked afresh on each entry, and
        /// funCB_GenHalfCircleBlock raises PassCount, so a block built earlier can make later knots
        /// invalid.
        /// </summary>
        private void funCB_PreCheckHalfCircleBlock( ref List<FillStitch.childblock> BSections,
            FillStitch.relpeakline PLine, List<List<FillStitch.TAN_point>> TAN_points,
            List<FillStitch.relpeakline> Edge_Cut_points)
        {
            try
            {
                // M says a previous valid entry exists, the p_* values remember that entry's line,
                // knot and PLine index, and bDone marks the wrap-around pass.
                int i = 0, mm = -1;
                int p_CPs_Idx = mm;
                int p_Idx = mm;
                int p_cidx1 = mm;
                int p_ii = mm;
                bool M = false;
                bool bDone = false;
                
                for (i = 0; i< PLine.CPs_Idx.Count; i ++)
                {
                        FillStitch.TAN_point TAN_P = TAN_points[PLine.CPs_Idx[i]][PLine.p_Idx[i]];

                        if (funValidCutNodeAndLine(TAN_P.TAN_line, PLine.c_Idx[i]))
                         {
                            if (M)
                            { 
                                // | binds tighter than &&, so this reads: same line, different
                                // knot, and either the previous valid entry sits at i-1 or the
                                // wrap-around pass is running. On that pass i is 0 and p_ii is the
                                // last index, so the gap test alone could not hold.
                                if (p_CPs_Idx == PLine.CPs_Idx[i] && p_Idx == PLine.p_Idx[i] && p_cidx1 != PLine.c_Idx[i] && (i - p_ii) == 1|bDone)
                                {
                                    //should be half circle block

                                    FillStitch.childblock BS = new FillStitch.childblock(1);  //半圓
                                    bool M1 = funCB_GenHalfCircleBlock(p_CPs_Idx, p_Idx, p_cidx1, PLine.c_Idx[i], ref BS, TAN_points, Edge_Cut_points);
                                    if (M1)
                                        BSections.Add(BS);
                                }
                            }

                            // The previous-entry state is updated only on valid entries, so an
                            // invalid entry between two valid ones breaks adjacency through the i
                            // - p_ii test.
                            p_CPs_Idx = PLine.CPs_Idx[i];
                            p_Idx = PLine.p_Idx[i];
                            p_cidx1 = PLine.c_Idx[i];

                            p_ii = i;

                            M = true;

                            // On the wrap pass only the first valid entry is compared with the
                            // last one, and then the walk ends; an invalid entry on that pass also
                            // ends it.
                            if (bDone) break;   // only back to index 0

                            // When the last entry is valid and PLine has more than two entries, i
                            // is reset to -1 so the loop's increment restarts at 0 and the last
                            // entry can pair with the first. Example: with 4 entries, entry 3 is
                            // compared with entry 0.
                            if (i == PLine.CPs_Idx.Count - 1 && PLine.CPs_Idx.Count > 2)
                            {
                                i = -1; bDone = true;
                            }                            
                        }
                        else
                        {
                            if(bDone)
                            {                                
                                break;
                            }
                        }                        
                }
            }
            catch (Exception err)
            {
                throw new Exception("funCB_PreCheckHalfCircleBlock:" + err.Message);
            }
        }

        /// <summary>
        /// A knot is usable when it is a TAN point passed fewer than 3 times, or any other knot
        /// passed fewer than 2 times. It must also have at least one usable immediate neighbour on
        /// the same line, so a knot without one returns false. Example: IsTANPoint false, true,
        /// false with PassCount 2, 0, 1 makes knot 0 unusable, while knots 1 and 2 each have a
        /// usable neighbour and return true.
        /// </summary>
        private bool funValidCutNodeAndLine( FillStitch.TAN_line TAN_L,int c_Idx)
        {
            try
            {
                if ((TAN_L.IsTANPoint[c_Idx] && TAN_L.PassCount[c_Idx] < 3) || (!TAN_L.IsTANPoint[c_Idx] && TAN_L.PassCount[c_Idx] < 2))
                {
                    int idd = 0;
                    int i14 = 0;
                    // Every knot is scanned, but only those with |i14 - c_Idx| equal to 1 count,
                    // so at most two neighbours contribute to idd.
                    for (; i14 < TAN_L.cut_knots.Count; i14++)
                    {
                        if ((TAN_L.IsTANPoint[i14] && TAN_L.PassCount[i14] < 3) || (!TAN_L.IsTANPoint[i14] && TAN_L.PassCount[i14] < 2))
                        {
                            if (Math.Abs(i14 - c_Idx) == 1) idd++;
                        }
                    }

                    if (idd > 0) return true;else  return false ;   //端點
                }
                else
                {
                    return false;
                }
            }
            catch (Exception err)
            {
                throw new Exception("funValidCutNodeAndLine:" + err.Message);
            }
        }

        /// <summary>
        /// The same pass limits as funValidCutNodeAndLine, without the neighbour check.
        /// </summary>
        private bool funValidCutNode(FillStitch.TAN_line TAN_L, int c_Idx)
        {
            if (((TAN_L.IsTANPoint[c_Idx] && TAN_L.PassCount[c_Idx] < 3) || (!TAN_L.IsTANPoint[c_Idx] && TAN_L.PassCount[c_Idx] < 2))) return true; else return false;
        }

        /// <summary>
        /// Decides the block's side from the cut points on contour CPs_Idx alone. It returns 1 when
        /// the stretch running forward in draw position from the first point to the second holds no
        /// other cut point while the rest of the contour does, counting the wrap past the contour's
        /// end. It returns -1 for the opposite case, and 0 when both stretches are empty or both
        /// hold points. Edge_Cut_points is read as funSortEdgeCutPoints lays it out.
        /// </summary>
        private int funCB_HalfCirclePosRel(int CPs_Idx, int cp_idx1, float cp_t1, int cp_idx2, float cp_t2, List<List<FillStitch.TAN_point>> TAN_points, List<FillStitch.relpeakline> Edge_Cut_points)
        {
            try
            {
                float p0, p1, p;
                int d, ii, jj;
                FillStitch.TAN_point TAN_P;
                FillStitch.TAN_line TAN_L;
                bool M = false;
                bool M1 = true;
                bool M2 = true;

                p0 = GetDrawPosition(cp_idx1, cp_t1);
                p1 = GetDrawPosition(cp_idx2, cp_t2);

                // M records that the arguments arrived in descending position; the results below
                // are flipped for it, so the answer stays relative to argument order.
                if (p0 > p1)
                {
                    M = true;
                    p = p0;
                    p0 = p1;
                    p1 = p;
                }

                int i14 = 0;
                for (; i14 < Edge_Cut_points[CPs_Idx].CPs_Idx.Count; i14++)
                {
                    d = Edge_Cut_points[CPs_Idx].CPs_Idx[i14];
                    ii = Edge_Cut_points[CPs_Idx].p_Idx[i14];
                    jj = Edge_Cut_points[CPs_Idx].c_Idx[i14];

                    p = Edge_Cut_points[CPs_Idx].pos[i14];

                    TAN_P = TAN_points[d][ii];
                    TAN_L = TAN_P.TAN_line;
                    // Points at exactly p0 or p1, including the pair's own knots, are ignored. M1
                    // stays true only if no other point lies strictly between p0 and p1.
                    if ((p != p0) && (p != p1))
                    {
                        if (p > p0 && p < p1)
                        {
                            M1 = false;
                            break;
                        }
                    }
                }

                // M2 stays true only if no other point lies below p0 or above p1, that is, on the
                // rest of the contour.
                for (int i = 0; i < Edge_Cut_points[CPs_Idx].CPs_Idx.Count; i++)
                {
                    d = Edge_Cut_points[CPs_Idx].CPs_Idx[i];
                    ii = Edge_Cut_points[CPs_Idx].p_Idx[i];
                    jj = Edge_Cut_points[CPs_Idx].c_Idx[i];

                    p = Edge_Cut_points[CPs_Idx].pos[i];

                    TAN_P = TAN_points[d][ii];
                    TAN_L = TAN_P.TAN_line;
                    if ((p != p0) && (p != p1))
                    {
                        if ((p < p0) || (p > p1))
                        {
                            M2 = false;
                            break;
                        }
                    }
                }


                // Example: positions 2 and 5 with other cut points at 1 and 7 leave M1 true and M2
                // false, so the result is 1, or -1 if the first argument was the point at 5.
                if ((M1 == false && M2 == true) || (M1 == true && M2 == false))
                {
                    if (M1 == true)
                    {
                        if (!M) return 1;else return -1;
                    }
                    else
                    {
                        if (!M) return -1;else return 1; 
                    }
                }
                else
                {
                    return 0;
                }

            }
            catch (Exception err)
            {
                throw new Exception("funCB_HalfCirclePosRel:" + err.Message);
            }
        }

        /// <summary>
        /// Decides the side geometrically. It builds the filled shape from the closed contours, the
        /// region cut off on the forward stretch of contour CPs_Idx between the two points, and the
        /// region on the rest of that contour, then compares their bounding boxes. Contours are
        /// read as cubic Bezier control points with a segment starting every third index, and
        /// cp_idx names a segment's first control point. Results 1, -1 and 0 keep the other
        /// overload's argument-order meaning.
        /// </summary>
        private int funCB_HalfCirclePosRel(int CPs_Idx, int cp_idx1, float cp_t1,PointF P1, int cp_idx2, float cp_t2, PointF P2)
        {
            try
            {
                int i;
                PointF[] P = CPs[CPs_Idx].ToArray();
                PointF[] P1234 = new PointF[4];

                // The bitmap only supplies a Graphics for Region.GetBounds; drawing the paths on
                // it does not affect the result.
                Bitmap myBitmap = new Bitmap(2000, 2000);
                Graphics g = Graphics.FromImage(myBitmap);  // be used to get region bound
                System.Drawing.Drawing2D.GraphicsPath gp = new System.Drawing.Drawing2D.GraphicsPath();

                Region R1 = new Region();
                bool FirstClosedLoop = true;

                //part 1 boundary
                i = 0;
                for (; i < CPs.Count; i++)
                {
                    //開放曲線不算面積
                    if ((CPs[i][0].X == CPs[i][CPs[i].Count - 1].X) && ((CPs[i][0].Y == CPs[i][CPs[i].Count - 1].Y)))
                    {
                        gp.Reset();
                        gp.AddBeziers(CPs[i].ToArray());

                        // The outer boundary is the first closed contour; open contours before it
                        // are skipped.
                        if (FirstClosedLoop)
                        {
                            FirstClosedLoop = false;
                            R1.Dispose();
                            R1 = new Region(gp);
                        }
                        else
                            R1.Exclude(gp);

                        //將region畫出來，debug用
                        using (Pen pen = new Pen(Color.Black)) g.DrawPath(pen, gp);
                    }
                }


                Region R2 = new Region();                        
                Region R3 = new Region();

                System.Drawing.Drawing2D.GraphicsPath gpp;
                bool Mm = false;
                int min_CPs, max_CPs;
                Single min_t, max_t,ax,ay;
                PointF P0;
                List<PointF> lpntf = new List<PointF>(); 
                Single step;
                Single step1 = 0.1f;
          

                // ax and ay are draw positions, and the lower one becomes the min end. P1 and P2
                // are swapped with it so P1 stays the point at the min end, and Mm records the
                // swap.
                ax = GetDrawPosition(cp_idx1, cp_t1);
                ay = GetDrawPosition(cp_idx2, cp_t2);

                if (ax < ay)
                {
                    min_CPs = cp_idx1;
                    max_CPs = cp_idx2;
                    min_t = cp_t1;
                    max_t = cp_t2;
                }
                else
                {
                    min_CPs = cp_idx2;
                    max_CPs = cp_idx1;
                    min_t = cp_t2;
                    max_t = cp_t1;
                    
                    P0 = P1; P1 = P2; P2=P0;
                    Mm = true;                    
                }

                // A min end at t 1 is the same point as t 0 on the next segment, and a max end at
                // t 0 is the same as t 1 on the previous segment. Both ends are moved so the
                // forward walk starts and stops on segments that hold part of the stretch.
                if (min_t == 1f)
                {
                    min_CPs += 3; min_t = 0f;
                }

                if (max_t == 0f)
                {
                    max_CPs -= 3; max_t = 1f;
                }

                // Pass 0 builds R2 from the forward stretch, min end to max end, closed by the
                // chord P2 to P1. Pass 1 builds R3 from the max end forward, wrapping past the
                // contour's end back to the min end, closed by the chord P1 to P2.
                for (i = 0; i < 2; i ++)
                {
                    gpp = new System.Drawing.Drawing2D.GraphicsPath();
                    if (i == 0)
                    {
                        bool M10 = true;
                        int j = min_CPs;

                        // When both ends sit on one segment, that segment is sampled from min_t to
                        // max_t with PointOfFraction and drawn as a cardinal spline through the
                        // samples.
                        if (min_CPs == max_CPs)
                        {
                            P1234[0] = P[j];
                            P1234[1] = P[j+=1];
                            P1234[2] = P[j += 1];
                            P1234[3] = P[j += 1];
                            lpntf = new List<PointF>();

                            step1 = 0.1f;
                            // step1 is 0.1 unless half the span is smaller. Example: min_t 0.4 and
                            // max_t 0.5 give a span of 0.1, so step1 becomes 0.05 and the samples
                            // fall near 0.4, 0.45 and 0.5.
                            if (Math.Abs(max_t - min_t) / 2f < 0.1f) step1 = Math.Abs(max_t - min_t) / 2f; 

                            // step advances by step1 at the end of the body; the loop header only
                            // re-parses step from its string form.
                            for (step = min_t; step <= max_t; step = Convert.ToSingle(step.ToString()))
                            {

                                PointF P123 = clsFunction.PointOfFraction(step, P1234);

                                lpntf.Add(new PointF(P123.X, P123.Y));

                                step = Convert.ToSingle(step + step1);
                            }

                            // After the loop, step - step1 is the last sampled t; if it fell short
                            // of max_t, P2 is appended so the curve reaches the max end.
                            if ((step - step1) < max_t) lpntf.Add(P2);

                            gpp.AddCurve(lpntf.ToArray());
                        }
                        else
                        {
                            // Each iteration reads four control points starting at j and leaves j
                            // three further on, so j - 3 is the segment just read, and the loop
                            // stops after the segment starting at max_CPs. An end lying inside a
                            // segment (t not 0 or 1) is joined by a straight line to or from that
                            // segment's other end knot instead of the partial curve.
                            do
                            {
                                P1234[0] = P[j];
                                P1234[1] = P[j += 1];
                                P1234[2] = P[j += 1];
                                P1234[3] = P[j += 1];

                                if (M10)
                                {
                                    if (min_t == 0f)
                                        gpp.AddBezier(P1234[0], P1234[1], P1234[2], P1234[3]);
                                    else
                                        gpp.AddLine(P1, P1234[3]);
                                    M10 = false; //first
                                }
                                else if ((j - 3) == max_CPs)
                                {
                                    if (max_t == 1f)
                                        gpp.AddBezier(P1234[0], P1234[1], P1234[2], P1234[3]);
                                    else
                                        gpp.AddLine(P1234[0], P2);
                                }
                                else
                                {
                                    gpp.AddBezier(P1234[0], P1234[1], P1234[2], P1234[3]);
                                }
                            } while (j <= max_CPs);
                        }
                        gpp.AddLine(P2, P1);

                        R2.Dispose();
                        R2 = new Region(gpp);

                        //將region畫出來，debug用
                        using (Pen pen = new Pen(Color.Black)) g.DrawPath(pen, gpp);
                        gpp.Dispose();
                    }
                    else
                    {
                        bool M1 = false;
                        bool M10 = true; 

                        // Pass 1 walks the other way round, so the end adjustments are mirrored: a
                        // max end at t 1 moves to the next segment's start, and a min end at t 0
                        // moves to the previous segment's end. A min_CPs below 0 wraps to the last
                        // segment, which starts at P.Length - 4.
                        if (max_t == 1f)
                        {
                            max_CPs += 3; max_t = 0f;
                        }

                        if (min_t == 0f)
                        {
                            min_CPs -= 3; min_t = 1f;
                        }

                        if (min_CPs < 0) min_CPs = P.Length - 1 - 3;

                        int j = max_CPs;
                        while(true)
                        {
                            // When no full segment remains after j, the walk restarts at index 0
                            // and M1 marks the wrap. The loop ends only after the wrap, on the
                            // segment starting at min_CPs.
                            if (j >= (P.Length - 1))
                            {
                                j = 0;
                                M1 = true; 
                            }

                            P1234[0] = P[j];
                            P1234[1] = P[j += 1];
                            P1234[2] = P[j += 1];
                            P1234[3] = P[j += 1];

                            if (M10)
                            {
                                if (max_t == 0f)
                                    gpp.AddBezier(P1234[0], P1234[1], P1234[2], P1234[3]);
                                else
                                    gpp.AddLine(P2, P1234[3]);
                                M10 = false; //first
                            }
                            else if ((j - 3) == min_CPs)
                            {
                                if (min_t == 1f)
                                    gpp.AddBezier(P1234[0], P1234[1], P1234[2], P1234[3]);
                                else
                                    gpp.AddLine(P1234[0], P1);
                            }
                            else
                            {
                                gpp.AddBezier(P1234[0], P1234[1], P1234[2], P1234[3]);
                            }

                            if (M1 && (j - 3) == min_CPs)
                            {
                                break;
                            }

                        }

                        gpp.AddLine(P1, P2);

                        R3.Dispose();
                        R3 = new Region(gpp);

                        //將region畫出來，debug用
                        using (Pen pen = new Pen(Color.Black)) g.DrawPath(pen, gpp);
                        gpp.Dispose();
                    }
                }

                RectangleF rectF3, rectF2, rectF1;
                float rpp, rpp1, rpp2, rpa, rpa1, rpa2; 

                // Bounds are read before the regions and drawing objects are disposed, and all of
                // them are released before any of the returns below.
                rectF1 = R1.GetBounds(g);
                rectF2 = R2.GetBounds(g);
                rectF3 = R3.GetBounds(g);

                R1.Dispose();
                R2.Dispose();
                R3.Dispose();
                gp.Dispose();
                g.Dispose();
                myBitmap.Dispose();

                // rpp1 and rpa1 compare the two sides' boxes. If their widths or their heights
                // differ by at most 2 units, the sides cannot be told apart and 0 is returned.
                // Example: R2 100 wide and R3 101 wide give rpp1 1, so the result is 0.
                rpp1 = Math.Abs(rectF2.Width - rectF3.Width);
                rpa1 = Math.Abs(rectF2.Height - rectF3.Height);

                rpp2 = Math.Abs(rectF1.Width - rectF2.Width);
                rpa2 = Math.Abs(rectF1.Height - rectF2.Height);

                rpa = Math.Abs(rectF1.Width - rectF3.Width);
                rpp = Math.Abs(rectF1.Height - rectF3.Height);

                if (rpp1 <= 2f || rpa1 <= 2f)
                {
                    return 0;  
                }

                // rpp2 and rpa2 are R2's width and height gaps from the whole shape R1, while rpa
                // and rpp are R3's. When both of R2's gaps are at least R3's, the forward
                // stretch's side is picked and the result is 1, or -1 when the ends were swapped.
                if (rpp2 >= rpa && rpa2 >= rpp)
                {
                    if (!Mm) return 1;
                    return -1 ;
                }
                else
                {
                    if (!Mm) return -1;
                    return 1;
                }

            }
            catch (Exception err)
            {
                throw new Exception("funCB_HalfCirclePosRel:" + err.Message);
            }
        }

        /// <summary>
        /// Builds a half-circle block from knots cidx1 and cidx2 of one TAN line. The block's line
        /// holds just those two knots, and its Block_Rel holds the side found by
        /// funCB_HalfCirclePosRel. Returns false when CheckVibration rejects the pair or neither
        /// side test decides.
        /// </summary>
        private bool funCB_GenHalfCircleBlock(int CPs_Idx1,  int pidx1,    int cidx1 ,int cidx2,ref FillStitch.childblock BS, List<List<FillStitch.TAN_point>> TAN_points, List<FillStitch.relpeakline> Edge_Cut_points)
        {
            try
            {
                PointF p0;
                FillStitch.TAN_point TAN_P = TAN_points[CPs_Idx1][pidx1];
                FillStitch.TAN_line TAN_Line = TAN_P.TAN_line;

                // CheckVibration receives both knots' contour index, points, segment indices and t
                // values, with 0.3 as its first argument; a false result ends the method before
                // any state changes.
                bool M1 = CheckVibration((float) 0.3, TAN_Line.CPs_Idx[cidx1], TAN_Line.cut_knots[cidx1],
                        TAN_Line.CP_Idx[cidx1], TAN_Line.CP_t[cidx1], TAN_Line.cut_knots[cidx2],
                        TAN_Line.CP_Idx[cidx2], TAN_Line.CP_t[cidx2]);

                if (!M1) return false;
                
                FillStitch.block_TANLines TANlines;
                // block_TANLines is filled field by field without a constructor call, so it is a
                // value type, and it is copied into BS below.
                TANlines.knots = new List<PointF>();
                TANlines.CPs_Idx = new List<int>();
                TANlines.CP_Idx = new List<int>();
                TANlines.CP_t = new List<float>();

                p0 = TAN_Line.cut_knots[cidx1];
                TANlines.knots.Add(new PointF(p0.X, p0.Y)); 
                TANlines.CPs_Idx.Add(TAN_Line.CPs_Idx[cidx1]); TANlines.CP_Idx.Add(TAN_Line.CP_Idx[cidx1]); 
                // CP_t is stored as its absolute value for both knots.
                TANlines.CP_t.Add(Math.Abs(TAN_Line.CP_t[cidx1]));

                p0 = TAN_Line.cut_knots[cidx2];
                TANlines.knots.Add(new PointF(p0.X, p0.Y)); 
                TANlines.CPs_Idx.Add(TAN_Line.CPs_Idx[cidx2]); TANlines.CP_Idx.Add(TAN_Line.CP_Idx[cidx2]); 
                TANlines.CP_t.Add(Math.Abs(TAN_Line.CP_t[cidx2]));

                // PassCount rises by one for every knot from the lower index to the higher,
                // inclusive, so knots between the pair count as passed too. This happens before
                // the side test, so the counts stay raised even when the method then returns
                // false.
                int im0, im1;
                if (cidx1 < cidx2)
                {
                    im0 = cidx1;
                    im1 = cidx2;
                }
                else
                {
                    im0 = cidx2;
                    im1 = cidx1;
                }

                for (int i = im0; i <= im1;i ++)
                    TAN_Line.PassCount[i] += 1;
                                
                List<int> list_rel = new List<int>();
                int rel;
                // The cut-point test runs first, and the geometric overload is used only when it
                // returns 0; both take the pair in the order cidx1 then cidx2.
                rel = funCB_HalfCirclePosRel(TANlines.CPs_Idx[0], TANlines.CP_Idx[0], TANlines.CP_t[0], TANlines.CP_Idx[1], TANlines.CP_t[1], TAN_points, Edge_Cut_points);

                if (rel == 0)
                {
                    rel = funCB_HalfCirclePosRel(TANlines.CPs_Idx[0], TANlines.CP_Idx[0], TANlines.CP_t[0], TANlines.knots[0], TANlines.CP_Idx[1], TANlines.CP_t[1], TANlines.knots[1]);

                    if (rel == 0)
                    {
                        return false;
                    }
                }

                list_rel.Add(rel);
                BS.Block_TANLines = TANlines;
                
                BS.Block_Rel = list_rel;
                BS.Block_Shape = 2; //半圓

                return true;

            }
            catch (Exception err)
            {
                throw new Exception("funCB_GenHalfCircleBlock:" + err.Message);
            }
        }
        #endregion
    }
}
