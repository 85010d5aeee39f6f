/*
 * Post-processes the two offset curves on either side of a stitch path, each stored as a list of
 * four-point cubic Bezier segments. The first overload cuts both offsets into flattened polylines
 * at points measured along the centerline from its corners. It also refills the class-level static
 * lists IntersectP3 and Normal_Lines. The _Old overload bridges gaps between consecutive segments
 * with an extension curve from funStitchPath_GenOutCurve, then forces every segment to end where
 * the next one starts. The two bool overloads trim segments where an offset crosses itself, check
 * each crossing against the other offset, and drop the enclosed segments from both outputs at the
 * same indices.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing.Drawing2D;
using System.Drawing;
using System.Windows.Forms;

namespace PicStitch
{
    public partial class clsFunction
    {
        /// <summary>
        /// Splits both offset curves at subdivision points found on the centerline cpoints and
        /// appends the pieces, as flattened polylines, to CPs_offset1 and CPs_offset2 without
        /// clearing them. The code treats segment k of cOffset1 and cOffset2 as matching
        /// cpoints[3k..3k+3], so a centerline index divided by 3 selects the offset segment. Each
        /// subdivision point yields one polyline per side, plus one trailing polyline for the rest.
        /// On any exception both outputs are replaced by unflattened copies of the offsets.
        /// </summary>
        internal static void funStitchPath_GenOffsetCurvesCompletion(List<ControlPoint> cpoints, float L, bool IsClosed, List<List<ControlPoint>> cOffset1, List<List<ControlPoint>> cOffset2, ref List<List<PointF>> CPs_offset1, ref List<List<PointF>> CPs_offset2)
        {

            try
            {
                #region Prepare corner points
                // Refills the shared corner list with every centerline point whose CornerType is
                // positive, including the first and last points when they are marked.
                IntersectP3.Clear();
                for (int i = 0; i < cpoints.Count; i++)
                {
                    if (cpoints[i].CornerType > 0)
                        IntersectP3.Add(new PointF(cpoints[i].x, cpoints[i].y));
                }
                #endregion

                // Normal_Lines is refilled below with one entry per subdivision point, in the same
                // order as sub_P.
                Normal_Lines.Clear();
                #region  Find needed subdividing points

                // sub_P holds each subdivision point as an absolute centerline index (the start of
                // its cubic segment) plus parameter t. sp_st_idx and sp_end_idx bound the current
                // span between corners.
                List<NodeInBC> sub_P = new List<NodeInBC>();
                int sp_st_idx = 0, sp_end_idx = -1, cnt;
                // Subdivision points sit 10% farther than L from a corner: L = 10 gives SubL = 11.
                // SubL is also the normal length passed to GetOffsetPointbyNormal.
                double SubL = L * 1.1;
                double Length;
                List<PointF> lap_list;
                List<PointF> Normal_pfs;
                // Only segment endpoints are tested (indices 3, 6, 9, ...). A span closes at each
                // corner and at the final point, which is reached only when cpoints.Count is 3n+1.
                for (int i = 3; i < cpoints.Count; i = i + 3)
                {
                    if (cpoints[i].CornerType > 0 || i == cpoints.Count - 1)
                    {
                        // sp_end_idx is always -1 here because it is reset after each span, so the
                        // span ends at the current index and the following test always passes.
                        if (sp_end_idx == -1)
                            sp_end_idx = i;

                        if (sp_st_idx >= 0 && sp_end_idx >= 0)
                        {
                            // Takes the span's control points including both ends, so consecutive
                            // spans share their boundary point.
                            lap_list = ConvertToPointFList(cpoints.GetRange(sp_st_idx, sp_end_idx - sp_st_idx + 1));//cpoints[i] inclued
                            Length = GetBeziersLength(lap_list.ToArray());
                            // A span that ends at a corner gets points at SubL from both ends, but
                            // only if it is at least 2*SubL long. With SubL = 11: a length of 40
                            // gives points at 11 and 29. A length of 24 gives only the point at
                            // 11, because 24 - 22 = 2 is under 3. A length of 20 gives none.
                            if (cpoints[i].CornerType > 0 && Length >= (SubL * 2))
                            {
                                // Loc.CP_Idx is relative to lap_list. Adding sp_st_idx turns it
                                // into an index into cpoints, which the splitting loop later
                                // divides by 3.
                                NodeInBC Loc = GetLocationOnBC_Distance(lap_list, SubL);
                                sub_P.Add(new NodeInBC(0, Loc.CP_Idx + sp_st_idx, Loc.CP_t, Loc.P));

                                // Passes the four control points of the cubic segment that holds
                                // the point, and evaluates the normal at Loc.CP_t with length
                                // SubL.
                                Normal_pfs = GetOffsetPointbyNormal(lap_list.GetRange(Loc.CP_Idx, 4), Loc.CP_t, SubL);
                                Normal_Lines.Add(Normal_pfs);

                                // The second point is skipped when it would lie within 3 units of
                                // the first, so two nearly coinciding cuts are not made.
                                if ((Length - (SubL * 2)) >= 3)
                                {
                                    // Measured from the span start, Length - SubL lies SubL before
                                    // the closing corner. Both points are appended in path order.
                                    Loc = GetLocationOnBC_Distance(lap_list, Length - SubL);
                                    sub_P.Add(new NodeInBC(0, Loc.CP_Idx + sp_st_idx, Loc.CP_t, Loc.P));
                                    Normal_pfs = GetOffsetPointbyNormal(lap_list.GetRange(Loc.CP_Idx, 4), Loc.CP_t, SubL);
                                    Normal_Lines.Add(Normal_pfs);
                                }
                            }
                            else if (cpoints[i].CornerType == 0 && Length >= SubL)
                            {
                                // Reached only at the final point of the path when its CornerType
                                // is 0. The last span then gets a single point SubL after its
                                // start, and no point near the path end.
                                NodeInBC Loc = GetLocationOnBC_Distance(lap_list, SubL);
                                sub_P.Add(new NodeInBC(0, Loc.CP_Idx + sp_st_idx, Loc.CP_t, Loc.P));

                                Normal_pfs = GetOffsetPointbyNormal(lap_list.GetRange(Loc.CP_Idx, 4), Loc.CP_t, SubL);
                                Normal_Lines.Add(Normal_pfs);
                            }

                            // The next span starts at this span's end point.
                            sp_st_idx = sp_end_idx;
                            sp_end_idx = -1;
                        }
                    }
                }
                #endregion
                #region Subdit Offset Curves

                List<PointF> list1, Temp, Paste_offset1, Paste_offset2;
                GraphicsPath pth = new GraphicsPath();

                // sp_st_idx is reused as the first offset segment not yet emitted. Paste_offset1
                // and Paste_offset2 hold the leftover tail bezier of the last split segment, which
                // is prefixed to the next piece.
                sp_st_idx = 0;
                Paste_offset1 = new List<PointF>();
                Paste_offset2 = new List<PointF>();
                for (int i = 0; i < sub_P.Count; i++)
                {
                    // Converts the centerline index to an offset segment index: CP_Idx 6 selects
                    // segment 2 of each offset.
                    cnt = sub_P[i].CP_Idx / 3;
                    bool lap_flag1 = false;
                    // When the next subdivision point lies in the same segment, that segment is
                    // split at both parameters at once. This gives three beziers sharing endpoints
                    // in 10 points (0-3, 3-6, 6-9). Otherwise one split gives two beziers in 7
                    // points (0-3, 3-6).
                    if (i + 1 < sub_P.Count && sub_P[i].CP_Idx == sub_P[i + 1].CP_Idx)
                    {
                        Temp = ConvertToPointFList(GenSplitBezierCurves(ConvertToPointFList(cOffset1[cnt]).ToArray(), sub_P[i].CP_t, sub_P[i + 1].CP_t));
                        lap_flag1 = true;
                    }
                    else
                        Temp = GenSplitBezierCurves(ConvertToPointFList(cOffset1[cnt]).ToArray(), sub_P[i].CP_t);


                    // Each output piece is built in a fresh path from three parts in order: the
                    // leftover tail of the previous split, the whole segments up to the current
                    // split segment, and the head of the current split.
                    pth.Reset();
                    if (Paste_offset1.Count > 0)//==>Add former point combine a new path
                        pth.AddBezier(Paste_offset1[0], Paste_offset1[1], Paste_offset1[2], Paste_offset1[3]);

                    // Adds nothing when the split falls in the segment right after the previous
                    // one (cnt equals sp_st_idx); then only the tail and head are joined.
                    for (int k = sp_st_idx; k < cnt; k++)
                    {
                        list1 = ConvertToPointFList(cOffset1[k]);
                        pth.AddBezier(list1[0], list1[1], list1[2], list1[3]);
                    }

                    //Add split beziers[i] to new path
                    list1 = Temp.GetRange(0, 4);
                    pth.AddBezier(list1[0], list1[1], list1[2], list1[3]);
                    // Flatten turns the beziers into line segments, so each entry of CPs_offset1
                    // is a polyline, not a control-point list.
                    pth.Flatten();
                    CPs_offset1.Add(ConvertToPointFList(pth.PathPoints));

                    #region Add remain split bezier to new path
                    // With two cuts in one segment, the middle bezier becomes its own piece and
                    // only the third bezier carries over as the tail.
                    if (lap_flag1)
                    {
                        pth.Reset();
                        list1 = Temp.GetRange(3, 4);
                        pth.AddBezier(list1[0], list1[1], list1[2], list1[3]);
                        pth.Flatten();
                        CPs_offset1.Add(ConvertToPointFList(pth.PathPoints));
                        Paste_offset1 = Temp.GetRange(6, 4);
                    }
                    else
                        Paste_offset1 = Temp.GetRange(3, 4);
                    #endregion

                    // The second offset is cut at the same segment index and parameters as the
                    // first, so both outputs gain the same number of pieces for each subdivision
                    // point.
                    if (lap_flag1)
                        Temp = ConvertToPointFList(GenSplitBezierCurves(ConvertToPointFList(cOffset2[cnt]).ToArray(), sub_P[i].CP_t, sub_P[i + 1].CP_t));
                    else
                        Temp = GenSplitBezierCurves(ConvertToPointFList(cOffset2[cnt]).ToArray(), sub_P[i].CP_t);

                    pth.Reset();
                    if (Paste_offset2.Count > 0)//==>Add former point combine a new path
                        pth.AddBezier(Paste_offset2[0], Paste_offset2[1], Paste_offset2[2], Paste_offset2[3]);

                    for (int k = sp_st_idx; k < cnt; k++)
                    {
                        list1 = ConvertToPointFList(cOffset2[k]);
                        pth.AddBezier(list1[0], list1[1], list1[2], list1[3]);
                    }

                    //Add split beziers[i] to new path
                    list1 = Temp.GetRange(0, 4);
                    pth.AddBezier(list1[0], list1[1], list1[2], list1[3]);
                    pth.Flatten();
                    CPs_offset2.Add(ConvertToPointFList(pth.PathPoints));

                    #region Add remain split bezier to new path
                    if (lap_flag1)
                    {
                        pth.Reset();
                        list1 = Temp.GetRange(3, 4);
                        pth.AddBezier(list1[0], list1[1], list1[2], list1[3]);
                        pth.Flatten();
                        CPs_offset2.Add(ConvertToPointFList(pth.PathPoints));
                        Paste_offset2 = Temp.GetRange(6, 4);
                    }
                    else
                        Paste_offset2 = Temp.GetRange(3, 4);
                    #endregion

                    // The second subdivision point was used up by the double split, so it is
                    // skipped.
                    if (lap_flag1)
                        i++;
                    // Segment cnt has been fully used as head and tail, so whole-segment copying
                    // resumes after it.
                    sp_st_idx = cnt + 1;
                }

                // Emits the trailing piece: the last tail plus every remaining segment to the end
                // of the offset. If nothing was split, this is the whole offset as one polyline.
                pth.Reset();
                if (Paste_offset1.Count > 0)//==>Add former point combine a new path
                    pth.AddBezier(Paste_offset1[0], Paste_offset1[1], Paste_offset1[2], Paste_offset1[3]);

                for (int k = sp_st_idx; k < cOffset1.Count; k++)//==>Add last bezier lines
                {
                    list1 = ConvertToPointFList(cOffset1[k]);
                    pth.AddBezier(list1[0], list1[1], list1[2], list1[3]);
                }

                // Skipped only when there is no tail and no remaining segment, which happens only
                // if cOffset1 is empty.
                if (pth.PointCount > 0)
                {
                    pth.Flatten();
                    list1 = ConvertToPointFList(pth.PathPoints);
                    // On a closed path the trailing piece is extended to the first point of the
                    // first piece so that the outline closes. This is skipped when IsTheSamePoint,
                    // given the "0.00" argument, reports the two points as equal.
                    if (IsClosed && CPs_offset1.Count > 0 && !IsTheSamePoint(list1[list1.Count - 1], CPs_offset1[0][0], "0.00"))
                        list1.Add(CPs_offset1[0][0]);
                    CPs_offset1.Add(list1);
                }

                pth.Reset();
                if (Paste_offset2.Count > 0)//==>Add former point combine a new path
                    pth.AddBezier(Paste_offset2[0], Paste_offset2[1], Paste_offset2[2], Paste_offset2[3]);

                for (int k = sp_st_idx; k < cOffset2.Count; k++)//==>Add last bezier lines
                {
                    list1 = ConvertToPointFList(cOffset2[k]);
                    pth.AddBezier(list1[0], list1[1], list1[2], list1[3]);
                }

                if (pth.PointCount > 0)
                {
                    pth.Flatten();
                    list1 = ConvertToPointFList(pth.PathPoints);
                    if (IsClosed && CPs_offset2.Count > 0 && !IsTheSamePoint(list1[list1.Count - 1], CPs_offset2[0][0], "0.00"))
                        list1.Add(CPs_offset2[0][0]);

                    CPs_offset2.Add(list1);
                }
                #endregion
            }
            catch
            {
                // Fallback on any exception: the offsets are returned as plain control-point
                // lists, unsplit and unflattened, replacing anything already appended.
                CPs_offset1 = ConvertToPointFList(cOffset1);
                CPs_offset2 = ConvertToPointFList(cOffset2);
            }
        }


        /// <summary>
        /// Copies offset segments cp1 and cp2 into CP1 and CP2 and bridges gaps. When a segment's
        /// end lies more than 1 unit from the next segment's start, an extension bezier is inserted
        /// after it. On a closed loop the same test applies between the last end and the first
        /// start. n_CP is the centerline, and its point at index 3(cnt+1) is the joint after
        /// segment cnt. Both sides are processed together, so CP1 and CP2 receive the same number
        /// of segments.
        /// </summary>
        internal static int funStitchPath_GenOffsetCurvesCompletion_Old(float L, List<ControlPoint> n_CP,
                                                                        List<List<ControlPoint>> cp1,
                                                                        List<List<ControlPoint>> cp2,
                                                                        ref List<List<PointF>> CP1,//==>add bezier or into path
                                                                        ref List<List<PointF>> CP2//==>add bezier or into path
                                                                        )
        {
            try
            {
                int cnt, cnt2, cnt3;
                PointF[] Tri_pf1 = new PointF[4];
                PointF[] Tri_pc1 = new PointF[4];
                PointF[] Tri_pf2 = new PointF[4];
                PointF[] Tri_pc2 = new PointF[4];
                List<PointF> list1 = new List<PointF>();
                int adds = 0;
                // Closure is judged from the centerline, not from the offsets.
                bool Is_Closed = IsClosedLoop(n_CP);

                // A single segment per side is copied unchanged, since there is no neighbour to
                // bridge to.
                if (cp1.Count == 1 && cp2.Count == 1)//==>對於只有一個雙曲線處理
                {
                    list1.Clear();
                    list1.Add(new PointF(cp1[0][0].x, cp1[0][0].y));
                    list1.Add(new PointF(cp1[0][1].x, cp1[0][1].y));
                    list1.Add(new PointF(cp1[0][2].x, cp1[0][2].y));
                    list1.Add(new PointF(cp1[0][3].x, cp1[0][3].y));
                    CP1.Add(new List<PointF>(list1));

                    list1.Clear();
                    list1.Add(new PointF(cp2[0][0].x, cp2[0][0].y));
                    list1.Add(new PointF(cp2[0][1].x, cp2[0][1].y));
                    list1.Add(new PointF(cp2[0][2].x, cp2[0][2].y));
                    list1.Add(new PointF(cp2[0][3].x, cp2[0][3].y));
                    CP2.Add(new List<PointF>(list1));
                }
                else
                {
                    for (cnt = 0; cnt < cp1.Count; cnt++)
                    {
                        bool adds_fla = false;

                        // Gap threshold of 1 unit: at or below it, consecutive segments count as
                        // connected.
                        double dist1 = 1;
                        double dist1x, dist2x;
                        dist1x = dist2x = 0;//==>check if two end points on multiple offset curves were the same
                        bool Break_fla = false;

                        // At the closing joint of a loop, a gap above 1 on either side triggers
                        // the bridge. Otherwise a small nonzero gap is closed by moving the last
                        // end point onto the first start point.
                        if (cnt == cp1.Count - 1 && Is_Closed)
                        {
                            dist1x = GetTwoPointDistance(cp1[cnt][3], cp1[0][0]);
                            dist2x = GetTwoPointDistance(cp2[cnt][3], cp2[0][0]);
                            if (dist1x > dist1 || dist2x > dist1)
                                Break_fla = true;
                            else
                            {
                                // ControlPoint fields are assigned through the list indexer, so
                                // ControlPoint is a reference type, and this edits the caller's
                                // cp1 and cp2 objects.
                                if (dist1x > 0)
                                {
                                    cp1[cnt][3].x = cp1[0][0].x;
                                    cp1[cnt][3].y = cp1[0][0].y;
                                }
                                if (dist2x > 0)
                                {
                                    cp2[cnt][3].x = cp2[0][0].x;
                                    cp2[cnt][3].y = cp2[0][0].y;
                                }
                            }
                        }
                        else if (cnt < cp1.Count - 1)
                        {
                            // At inner joints, a gap above 1 unit on either side triggers the
                            // bridge for both sides. The last segment of an open path has no joint
                            // to check.
                            dist1x = GetTwoPointDistance(cp1[cnt][3], cp1[cnt + 1][0]);
                            dist2x = GetTwoPointDistance(cp2[cnt][3], cp2[cnt + 1][0]);
                            if (dist1x > dist1 || dist2x > dist1)
                                Break_fla = true;
                        }
                        if (Break_fla)
                        {
                            #region 已知A1、B1、C1三點運用Skelection的特性推測出來的A2、B2、C2三點
                            // Copies the current segment and the following one (wrapping to
                            // segment 0 at the closing joint) into arrays for
                            // funStitchPath_GenOutCurve.
                            for (cnt2 = 0; cnt2 < 4; cnt2++)
                                Tri_pf1[cnt2] = new PointF(cp1[cnt][cnt2].x, cp1[cnt][cnt2].y);

                            for (cnt2 = 0; cnt2 < 4; cnt2++)
                                Tri_pf2[cnt2] = new PointF(cp2[cnt][cnt2].x, cp2[cnt][cnt2].y);

                            if (cnt == cp1.Count - 1)
                                cnt2 = 0;
                            else
                                cnt2 = cnt + 1;

                            for (cnt3 = 0; cnt3 < 4; cnt3++)
                                Tri_pc1[cnt3] = new PointF(cp1[cnt2][cnt3].x, cp1[cnt2][cnt3].y);

                            for (cnt3 = 0; cnt3 < 4; cnt3++)
                                Tri_pc2[cnt3] = new PointF(cp2[cnt2][cnt3].x, cp2[cnt2][cnt3].y);

                            PointF ins_p1, ins_p2;
                            ins_p1 = new PointF();
                            ins_p2 = new PointF();
                            PointF[] ext_p1 = new PointF[4];
                            PointF[] ext_p2 = new PointF[4];
                            // Centerline joint that follows segment cnt: cnt = 1 uses n_CP[6], the
                            // end of the second centerline segment.
                            int cnt_n = (cnt + 1) * 3;
                            PointF EquPf = new PointF(n_CP[cnt_n].x, n_CP[cnt_n].y);
                            // Called once per side with the same joint. The arrays are passed by
                            // reference to their contents, so the segment written to CP1 below is
                            // Tri_pf1 as it stands after this call, and ext_p1 is the added
                            // bridging bezier.
                            funStitchPath_GenOutCurve(L, EquPf, Tri_pf1, Tri_pc1, ref ins_p1, ref ext_p1);//==>Tri_pc1不變化
                            funStitchPath_GenOutCurve(L, EquPf, Tri_pf2, Tri_pc2, ref ins_p2, ref ext_p2);//==>Tri_pc2不變化

                            list1.Clear();
                            for (cnt3 = 0; cnt3 < 4; cnt3++)
                                list1.Add(Tri_pf1[cnt3]);
                            CP1.Add(new List<PointF>(list1));

                            list1.Clear();
                            for (cnt3 = 0; cnt3 < 4; cnt3++)
                                list1.Add(ext_p1[cnt3]);
                            CP1.Add(new List<PointF>(list1));//==>ext_p1

                            list1.Clear();
                            for (cnt3 = 0; cnt3 < 4; cnt3++)
                                list1.Add(Tri_pf2[cnt3]);
                            CP2.Add(new List<PointF>(list1));

                            list1.Clear();
                            for (cnt3 = 0; cnt3 < 4; cnt3++)
                                list1.Add(ext_p2[cnt3]);
                            CP2.Add(new List<PointF>(list1));

                            adds_fla = true;
                            #endregion
                        }

                        // No gap, so the segment is copied as it is.
                        if (!adds_fla)
                        {
                            list1.Clear();
                            list1.Add(new PointF(cp1[cnt][0].x, cp1[cnt][0].y));
                            list1.Add(new PointF(cp1[cnt][1].x, cp1[cnt][1].y));
                            list1.Add(new PointF(cp1[cnt][2].x, cp1[cnt][2].y));
                            list1.Add(new PointF(cp1[cnt][3].x, cp1[cnt][3].y));
                            CP1.Add(new List<PointF>(list1));

                            list1.Clear();
                            list1.Add(new PointF(cp2[cnt][0].x, cp2[cnt][0].y));
                            list1.Add(new PointF(cp2[cnt][1].x, cp2[cnt][1].y));
                            list1.Add(new PointF(cp2[cnt][2].x, cp2[cnt][2].y));
                            list1.Add(new PointF(cp2[cnt][3].x, cp2[cnt][3].y));
                            CP2.Add(new List<PointF>(list1));
                        }
                    }
                }
                //============
                for (cnt = 1; cnt < CP1.Count; cnt++)
                {
                    // Forces continuity on both sides: each segment's end point is overwritten
                    // with the next segment's start, which also absorbs the small gaps that did
                    // not trigger a bridge. The pass covers every entry in CP1 and CP2, including
                    // entries present before the call.
                    CP1[cnt - 1][3] = new PointF(CP1[cnt][0].X, CP1[cnt][0].Y);
                    CP2[cnt - 1][3] = new PointF(CP2[cnt][0].X, CP2[cnt][0].Y);
                }
                return adds;
            }
            catch
            {
                return 0;
            }
        }


        /// <summary>
        /// Removes self-intersection loops from a pair of offset curves. Pass one scans compCp1 for
        /// a segment i that crosses another segment j, wrapping around the list. It checks the
        /// crossing on compCp2 at the same indices, stores the trimmed segments from
        /// ConnectTwoBezierCurves on both sides, and marks the segments between i and j for
        /// removal. Pass two repeats this with the roles swapped. Survivors are appended at
        /// identical indices, so both offsets must have the same segment count. Returns false on
        /// any exception, and the outputs may then be partly filled.
        /// </summary>
        internal static bool funStitchPath_GenOffsetCurvesCompletion(bool IsClosed,
                                                                     List<List<ControlPoint>> offset_cp1,
                                                                     List<List<ControlPoint>> offset_cp2,
                                                                     ref List<List<PointF>> new_cp1,
                                                                     ref List<List<PointF>> new_cp2)
        {
            // Works on PointF lists so that trimmed segments can be stored back by index during
            // the scan.
            List<List<PointF>> compCp1 = ConvertToPointFList(offset_cp1);
            List<List<PointF>> compCp2 = ConvertToPointFList(offset_cp2);

            // Indices of segments already trimmed in pass one; they only change where a wrapped
            // scan stops.
            List<int> intersection_line_idx = new List<int>();//==>As Checked
            // Indices of segments lying between a crossing pair. Both passes share this list: pass
            // two's scan excludes them, and they are dropped from the output.
            List<int> dup_line_idx1 = new List<int>();//==>Did't Check
            // Pass two's counterpart of intersection_line_idx.
            List<int> dup_line_idx2 = new List<int>();//==>As checked

            try
            {
                // Endpoints closer than 1 unit count as an ordinary joint, not a crossing.
                double dist_thr = 1;
                #region 1st Serie of Intersection lines

                bool is_last = false;
                int i = 0;
                // i advances by one. After a confirmed crossing it jumps straight to the partner
                // j1, so removed segments are never scanned as i.
                do
                {
                    List<PointF> line1 = compCp1[i];
                    List<PointF> line2;
                    List<PointF> new_line1 = new List<PointF>();
                    List<int> intersection_line_idx2 = new List<int>();
                    List<List<PointF>> new_line1_set = new List<List<PointF>>();
                    List<List<PointF>> new_line2_set = new List<List<PointF>>();
                    is_last = false;
                    // j starts at i+1 and has no bound; the only exits are the breaks after
                    // wrap-around.
                    for (int j = i + 1; ; j++)
                    {
                        // Past the end, j wraps to 0 once, and is_last stays set for the rest of
                        // the scan.
                        if (j > (compCp1.Count - 1))
                        {
                            j = 0;
                            is_last = true;
                        }

                        if (is_last)
                        {
                            // After wrapping, if i is already marked, the second-to-last recorded
                            // index is non-negative, so j = 0 meets the test and the scan stops at
                            // the list end. Otherwise the scan continues through 0..i-1 and stops
                            // on reaching i. With 5 segments and unmarked i = 2, j visits 3, 4, 0,
                            // 1.
                            if (intersection_line_idx.Contains(i) && j <= intersection_line_idx[intersection_line_idx.Count - 2]) break;
                            if (!intersection_line_idx.Contains(i) && j == i) break;
                        }
                        int result = 0;

                        List<PointF> moved_line1 = new List<PointF>();
                        List<PointF> moved_line2 = new List<PointF>();

                        // j == i leaves result at 0, so no candidate is recorded.
                        if (j != i)
                        {
                            double dist_Temp;
                            line2 = compCp1[j];

                            // Only direct neighbours get the joint test: end-to-start when j
                            // follows i, start-to-end when j precedes it. The pair last/0 of a
                            // closed list is not index-adjacent, so it goes straight to
                            // ConnectTwoBezierCurves.
                            if (Math.Abs(i - j) == 1)
                            {
                                if (i < j) dist_Temp = GetTwoPointDistance(line1[3], line2[0]);
                                else dist_Temp = GetTwoPointDistance(line1[0], line2[3]);

                                if (dist_Temp >= 0 && dist_Temp < dist_thr)
                                    result = 2;
                            }

                            if (result != 2)                            
                                result = ConnectTwoBezierCurves(line1, line2, ref moved_line1, ref moved_line2);
                        }
                        // A -1 result is collected as a candidate together with the moved copies
                        // of both segments.
                        if (result == -1)
                        {
                            new_line1.Add(moved_line2[0]);
                            intersection_line_idx2.Add(j);
                            new_line1_set.Add(moved_line1);
                            new_line2_set.Add(moved_line2);
                        }
                    }
                    // Only the last candidate found is tried, which is the farthest in scan order
                    // from i. It is applied only if the same pair of segments on the second offset
                    // returns 1 from ConnectTwoBezierCurves.
                    if (intersection_line_idx2.Count > 0)
                    {
                        int result = 0;
                        List<PointF> moved_line1 = new List<PointF>();
                        List<PointF> moved_line2 = new List<PointF>();

                        line1 = compCp2[i];
                        int i1 = intersection_line_idx2.Count - 1;
                        int j1 = intersection_line_idx2[i1];
                        line2 = compCp2[j1];

                        result = ConnectTwoBezierCurves(line1, line2, ref moved_line1, ref moved_line2);
                        // Both sides are updated together: the first side from the stored
                        // candidate result, the second from the result just computed.
                        if (result == 1)
                        {
                            compCp1[i] = new List<PointF>(new_line1_set[i1]);
                            compCp1[j1] = new List<PointF>(new_line2_set[i1]);
                            compCp2[i] = new List<PointF>(moved_line1);
                            compCp2[j1] = new List<PointF>(moved_line2);

                            if (!intersection_line_idx.Contains(i))
                                intersection_line_idx.Add(i);
                            if (!intersection_line_idx.Contains(j1))
                                intersection_line_idx.Add(j1);

                            // Segments strictly between i and j1 are marked for removal. With i =
                            // 2 and j1 = 5, segments 3 and 4 are marked. With 8 segments and a
                            // wrapped j1 = 1, segments 3..7 and 0 are marked.
                            if (j1 > i)
                            {
                                for (int j2 = i + 1; j2 < j1; j2++)//==>刪除i+1......i1-1
                                {
                                    if (!dup_line_idx1.Contains(j2))
                                        dup_line_idx1.Add(j2);
                                }
                            }
                            else//==>先由i+1~segs,再i=0~i1-1，?之後i=j1~i-1(不做特別處理，後面會做)
                            {
                                for (int j2 = i + 1; j2 < compCp1.Count; j2++)//==>刪除i+1......segs
                                {
                                    if (!dup_line_idx1.Contains(j2))
                                        dup_line_idx1.Add(j2);
                                }
                                for (int j2 = 0; j2 < j1; j2++)//==>刪除0到i1-1
                                {
                                    if (!dup_line_idx1.Contains(j2))
                                        dup_line_idx1.Add(j2);
                                }
                            }
                            // A wrapped partner ends the pass, and so does an open curve whose
                            // partner is its last segment. Otherwise scanning resumes at j1
                            // without incrementing.
                            if (j1 < i || (!IsClosed && j1 >= compCp1.Count - 1))
                                break;
                            i = j1;
                            continue;
                        }
                    }
                    i++;
                } while (i < compCp1.Count);
                #endregion
                #region 2nd Serie of Intersection lines
                // Pass two mirrors pass one, scanning compCp2 and checking on compCp1. It skips
                // segments already marked for removal and applies the endpoint-gap test to every
                // pair, not only neighbours.
                i = 0;
                do
                {
                    List<PointF> line1 = compCp2[i];
                    List<PointF> line2;
                    List<PointF> new_line1 = new List<PointF>();
                    List<int> intersection_line_idx2 = new List<int>();
                    List<List<PointF>> new_line1_set = new List<List<PointF>>();
                    List<List<PointF>> new_line2_set = new List<List<PointF>>();
                    is_last = false;
                    for (int j = i + 1; ; j++)
                    {
                        if (j > (compCp2.Count - 1))
                        {
                            j = 0;
                            is_last = true;
                        }

                        if (is_last)
                        {
                            // Same wrap-around stop rule as pass one, using pass two's own trimmed
                            // list.
                            if (dup_line_idx2.Contains(i) && j <= dup_line_idx2[dup_line_idx2.Count - 2]) break;
                            if (!dup_line_idx2.Contains(i) && j == i) break;
                        }
                        int result = 0;

                        List<PointF> moved_line1 = new List<PointF>();
                        List<PointF> moved_line2 = new List<PointF>();

                        if (j != i && !dup_line_idx1.Contains(j))
                        {
                            double dist_Temp;
                            line2 = compCp2[j];

                            // Gap is measured end-to-start when j is after i and start-to-end when
                            // j is before i, whatever the distance between the indices.
                            if (i < j) dist_Temp = GetTwoPointDistance(line1[3], line2[0]);
                            else dist_Temp = GetTwoPointDistance(line1[0], line2[3]);

                            if (dist_Temp >= 0 && dist_Temp < dist_thr)
                                result = 2;

                            if (result != 2)
                                result = ConnectTwoBezierCurves(line1, line2, ref moved_line1, ref moved_line2);
                        }
                        if (result == -1)
                        {
                            new_line1.Add(moved_line2[0]);
                            intersection_line_idx2.Add(j);
                            new_line1_set.Add(moved_line1);
                            new_line2_set.Add(moved_line2);
                        }
                    }
                    if (intersection_line_idx2.Count > 0)
                    {
                        int result = 0;
                        List<PointF> moved_line1 = new List<PointF>();
                        List<PointF> moved_line2 = new List<PointF>();

                        line1 = compCp1[i];
                        int last_num = intersection_line_idx2.Count - 1;
                        // Picks the last candidate whose index is not marked for removal; if none
                        // qualifies, the last candidate is used.
                        for (int j = intersection_line_idx2.Count - 1; j >= 0; j--)
                        {
                            if (!dup_line_idx1.Contains(intersection_line_idx2[j]))
                            {
                                last_num = j;
                                break;
                            }
                        }
                        int j1 = intersection_line_idx2[last_num];
                        line2 = compCp1[j1];

                        result = ConnectTwoBezierCurves(line1, line2, ref moved_line1, ref moved_line2);
                        // Writes the confirmed trims back, replacing any pass-one trims those
                        // compCp1 segments held.
                        if (result == 1)
                        {
                            compCp2[i] = new List<PointF>(new_line1_set[last_num]);
                            compCp2[j1] = new List<PointF>(new_line2_set[last_num]);
                            compCp1[i] = new List<PointF>(moved_line1);
                            compCp1[j1] = new List<PointF>(moved_line2);

                            if (!dup_line_idx2.Contains(i))
                                dup_line_idx2.Add(i);
                            if (!dup_line_idx2.Contains(j1))
                                dup_line_idx2.Add(j1);

                            if (j1 > i)
                            {
                                for (int j2 = i + 1; j2 < j1; j2++)//==>刪除i+1......i1-1
                                {
                                    if (!dup_line_idx1.Contains(j2))
                                        dup_line_idx1.Add(j2);
                                }
                            }
                            else//==>先由i+1~segs,再i=0~i1-1，?之後i=j1~i-1(不做特別處理，後面會做)
                            {
                                for (int j2 = i + 1; j2 < compCp1.Count; j2++)//==>刪除i+1......segs
                                {
                                    if (!dup_line_idx1.Contains(j2))
                                        dup_line_idx1.Add(j2);
                                }
                                for (int j2 = 0; j2 < j1; j2++)//==>刪除0到i1-1
                                {
                                    if (!dup_line_idx1.Contains(j2))
                                        dup_line_idx1.Add(j2);
                                }
                            }
                            // Same stop rule as pass one.
                            if (j1 < i || (!IsClosed && j1 >= compCp2.Count - 1))
                                break;
                            i = j1;
                            continue;
                        }
                    }
                    i++;
                } while (i < compCp2.Count);
                #endregion
                //==>remove Duplicate
                for (i = 0; i < compCp1.Count; i++)
                {
                    // Keeps unmarked segments from both offsets at the same indices, appending to
                    // whatever new_cp1 and new_cp2 already hold.
                    if (!dup_line_idx1.Contains(i))
                    {
                        new_cp1.Add(new List<PointF>(compCp1[i]));
                        new_cp2.Add(new List<PointF>(compCp2[i]));
                    }
                }
                // Re-joins the survivors: each end point is set to the next start point, closing
                // the gaps left by removed segments.
                for (i = 1; i < new_cp1.Count; i++)
                {
                    new_cp1[i - 1][3] = new PointF(new_cp1[i][0].X, new_cp1[i][0].Y);
                    new_cp2[i - 1][3] = new PointF(new_cp2[i][0].X, new_cp2[i][0].Y);
                }
                // On a closed curve the first start point is moved onto the last end point. If
                // new_cp1 is empty this indexing throws, and the method returns false.
                if (IsClosed)
                {
                    new_cp1[0][0] = new PointF(new_cp1[new_cp1.Count - 1][3].X, new_cp1[new_cp1.Count - 1][3].Y);
                    new_cp2[0][0] = new PointF(new_cp2[new_cp2.Count - 1][3].X, new_cp2[new_cp2.Count - 1][3].Y);
                }
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Hands the crossing search to funStitchPath_GenIntersectExtendResult, running it once
        /// with compCp1 as primary and once with the curves swapped. Both runs share
        /// intersection_line_idx and the I_P1 and I_P2 lists, which are cleared first. Segments
        /// whose index ends up in the shared list are dropped from both outputs. Unlike the
        /// overload above, the survivors' end points are not re-joined here.
        /// </summary>
        internal static bool funStitchPath_GenOffsetCurvesCompletion(
                                                                     bool IsClosed, float L,
                                                                     List<List<ControlPoint>> offset_cp1,
                                                                     List<List<ControlPoint>> offset_cp2,
                                                                     ref List<PointF> I_P1, ref List<PointF> I_P2,
                                                                     ref List<List<PointF>> new_cp1,
                                                                     ref List<List<PointF>> new_cp2
                                                                     )
        {
            List<List<PointF>> compCp1 = ConvertToPointFList(offset_cp1);
            List<List<PointF>> compCp2 = ConvertToPointFList(offset_cp2);
            List<int> intersection_line_idx = new List<int>();//==>As Checked
            // Cleared before the try, so these lists hold only results from this call.
            I_P1.Clear();
            I_P2.Clear();
            try
            {
                // The lists are passed by ref, so the second call sees whatever the first call
                // stored in them.
                funStitchPath_GenIntersectExtendResult(IsClosed, L, ref compCp1, ref compCp2, ref intersection_line_idx, ref I_P1, ref I_P2);
                funStitchPath_GenIntersectExtendResult(IsClosed, L, ref compCp2, ref compCp1, ref intersection_line_idx, ref I_P1, ref I_P2);
                intersection_line_idx.Sort();
                //==>Last operation Remove Duplicated idx
                for (int i = 0; i < compCp1.Count; i++)
                {
                    // Here the shared list holds indices to drop, and each such index is dropped
                    // from both sides.
                    if (!intersection_line_idx.Contains(i))
                    {
                        new_cp1.Add(new List<PointF>(compCp1[i]));
                        new_cp2.Add(new List<PointF>(compCp2[i]));
                    }
                }
            }
            catch
            {
                // If the exception comes from either search, new_cp1 and new_cp2 are untouched,
                // since they are filled only afterwards.
                return false;
            }
            return true;
        }
    }
}
