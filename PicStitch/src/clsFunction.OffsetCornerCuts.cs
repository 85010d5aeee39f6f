/*
 * Cuts two offset polylines (cp1 and cp2) of a Bézier stitch path into matched pieces at its
 * corner anchors, then tidies those pieces. For each corner anchor,
 * funStitchPath_GenOffsetCurvesCompletion widens the Bézier segment before and after it with a pen
 * of width 2L. It takes the first and last widened points as the two ends of a normal line and
 * finds where those ends fall on cp1 and cp2. Accepted corners are kept as parallel index records,
 * the normals go to the shared Normal_Lines list and the anchors to the shared IntersectP3 list.
 * The records then cut cp1 and cp2 into the parallel piece lists CPs_offset1 and CPs_offset2,
 * which are passed through Lines_TrimProcess, joined end to end and reworked where a short piece
 * spans a sharp corner. TrimZigzagBlock and TrimLines are a separate pair that cuts both ends of
 * two polylines with a segment laid across their end points.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace PicStitch
{
    public partial class clsFunction
    {
        // ControlPoint Struct 並找出內部多邊形
        #region funStitchPath_GenOffsetCurvesCompletion
        internal static void funStitchPath_GenOffsetCurvesCompletion(List<ControlPoint> cpoints, float L, bool IsClosed, List<PointF> cp1, List<PointF> cp2, ref List<List<PointF>> CPs_offset1, ref List<List<PointF>> CPs_offset2)
        {
            // Everything runs inside one try block; on any exception the catch below only makes
            // sure each output list holds at least one piece, so pieces built before the failure
            // are kept.
            try
            {
                // beziercps is indexed in step with cpoints: anchors sit at multiples of 3, and
                // the two entries between anchors are the Bézier control points, as the ranges
                // i-3..i and i..i+3 below show.
                List<PointF> beziercps = ConvertToPointFList(cpoints);
                // The caller's lists are emptied in place; because both are ref parameters, the
                // later reassignment from Lines_TrimProcess also reaches the caller.
                CPs_offset1.Clear(); CPs_offset2.Clear();
                // IntersectP3 and Normal_Lines are static state shared with the rest of the class;
                // they are rebuilt on every call, and Normal_Lines also feeds the duplicate test
                // further down.
                IntersectP3.Clear();
                Normal_Lines.Clear();
                // The pen width is twice L, so a widened outline reaches L to each side of the
                // curve; for L = 1.5 the pen is 3 wide.
                float widen = Convert.ToSingle(L * 2);
                // One path and one pen are reused for every segment; path.Reset clears the
                // previous segment before each new Bézier is added.
                GraphicsPath path = new GraphicsPath();
                Pen pen = new Pen(Color.Black, widen);
                int i, j;
                //將offset資料結果做記錄
                List<int> cp1_intersection_record = new List<int>();
                List<float> cp1_percent_record = new List<float>();
                List<int> cp2_intersection_record = new List<int>();
                List<float> cp2_percent_record = new List<float>();
                List<PointF> cp1_intersection_record_pt = new List<PointF>();
                List<PointF> cp2_intersection_record_pt = new List<PointF>();
                PointF normal_line1, normal_line2;
                normal_line1 = normal_line2 = PointF.Empty;
                // Only anchors are visited, stepping three entries at a time over cpoints.
                for (i = 0; i < cpoints.Count; i += 3)
                {
                    // Anchors whose CornerType is zero or negative are smooth and get no normals.
                    if (cpoints[i].CornerType <= 0) continue;

                    // The segment before anchor i needs beziercps[i-3], which does not exist for
                    // the first anchor.
                    if (i != 0) //從第一段開始
                    {
                        path.Reset();
                        // The control points are added in reverse order so the path starts at
                        // anchor i. The first and last points of the widened outline are then
                        // taken as the normal's ends N1 and N2.
                        path.AddBezier(beziercps[i], beziercps[i - 1], beziercps[i - 2], beziercps[i - 3]);
                        GdiPlus.PathWiden.Widen(path, pen);
                        PointF N1 = path.PathPoints[0];
                        PointF N2 = path.PathPoints[path.PointCount - 1];
                        // If this normal lies within 3 units of the last stored one, in either
                        // orientation, the corner has already been handled and is skipped before
                        // it is stored again.
                        if (Normal_Lines.Count > 0)
                        {
                            normal_line1 = Normal_Lines[Normal_Lines.Count - 1][0];
                            normal_line2 = Normal_Lines[Normal_Lines.Count - 1][1];
                            if ((GetTwoPointDistance(normal_line1, N1) < 3 && GetTwoPointDistance(normal_line2, N2) < 3) ||
                                (GetTwoPointDistance(normal_line1, N2) < 3 && GetTwoPointDistance(normal_line2, N1) < 3)) continue;
                        }

                        // The normal is stored even if its ends fail to match below; later dedup
                        // tests compare against it.
                        List<PointF> pts = new List<PointF>();
                        pts.Add(N1); pts.Add(N2);
                        Normal_Lines.Add(pts);
                        // cross_seq records which line each end lies on: 1 means N1 is on cp1 and
                        // N2 is on cp2, 2 means the reverse, and 0 means not yet known.
                        int cross_seq = 0;
                        int cross_pt1, cross_pt2;
                        cross_pt1 = cross_pt2 = -1;
                        float percent1, percent2;
                        percent1 = percent2 = 0;
                        //若法線不完全中於線段上方為交點，則需要沿著線段找出最近交點
                        if (cp1.Contains(N1) || cp2.Contains(N2))
                        {
                            cross_pt1 = cp1.IndexOf(N1);
                            cross_pt2 = cp2.IndexOf(N2);
                            cross_seq = 1;
                        }
                        else if (cp1.Contains(N2) || cp2.Contains(N1))
                        {
                            cross_pt1 = cp2.IndexOf(N1);
                            cross_pt2 = cp1.IndexOf(N2);
                            cross_seq = 2;
                        }

                        // When no exact vertex was found for N1, CheckPointIsOnLine gives the
                        // index of a segment of cp1 or cp2 carrying the point, or a negative
                        // value. cp1 is tried only if cross_seq still allows N1 to be on cp1, and
                        // cp2 only if it allows N1 to be on cp2.
                        if (cross_pt1 < 0) //精確交點
                        {
                            if (cross_seq == 0 || cross_seq == 1)
                            {
                                cross_pt1 = CheckPointIsOnLine(cp1, N1);
                                if (cross_pt1 >= 0)
                                {
                                    // A percent above zero later makes the exact N point be
                                    // written into the pieces, because the vertex at this index
                                    // lies before the crossing rather than on it.
                                    percent1 = 0.5f; //中心點
                                    cross_seq = 1;
                                }
                            }
                            if (cross_pt1 < 0 && (cross_seq == 0 || cross_seq == 2))
                            {
                                cross_pt1 = CheckPointIsOnLine(cp2, N1);
                                if (cross_pt1 >= 0)
                                {
                                    percent1 = 0.5f; //中心點
                                    cross_seq = 2;
                                }
                            }
                        }
                        // For N2 the roles swap: finding it on cp1 means orientation 2, and
                        // finding it on cp2 means orientation 1.
                        if (cross_pt2 < 0) //精確交點
                        {
                            if (cross_seq == 0 || cross_seq == 2)
                            {
                                cross_pt2 = CheckPointIsOnLine(cp1, N2);
                                if (cross_pt2 >= 0)
                                {
                                    percent2 = 0.5f; //中心點
                                    cross_seq = 2;
                                }
                            }
                            if (cross_pt2 < 0 && (cross_seq == 0 || cross_seq == 1))
                            {
                                cross_pt2 = CheckPointIsOnLine(cp2, N2);
                                if (cross_pt2 >= 0)
                                {
                                    percent2 = 0.5f; //中心點
                                    cross_seq = 1;
                                }
                            }
                        }

                        // A corner is recorded only when both ends of the normal matched;
                        // otherwise it is dropped.
                        if (cross_pt1 >= 0 && cross_pt2 >= 0)
                        {
                            if (cross_seq == 1)
                            {
                                // j stays -1 when this cp1 index is new. A repeated index is still
                                // accepted if it equals the newest record and the newest percent
                                // is no larger. For example, newest record 12 at 0 followed by a
                                // new 12 at 0.5 passes, but newest 12 at 0.5 followed by a new 12
                                // at 0 is rejected.
                                j = -1;
                                if (cp1_intersection_record.Contains(cross_pt1))
                                {
                                    j = cp1_intersection_record.IndexOf(cross_pt1); //若出現兩個以上法線，做最後一次測試
                                    if (j == cp1_intersection_record.Count - 1 && cp1_percent_record[cp1_percent_record.Count - 1] <= percent1) j = -1;
                                }
                                else if (cp2_intersection_record.Contains(cross_pt2))
                                {
                                    j = cp2_intersection_record.IndexOf(cross_pt2);  //若出現兩個以上法線，做最後一次測試
                                    if (j == cp2_intersection_record.Count - 1 && cp2_percent_record[cp2_percent_record.Count - 1] <= percent2) j = -1;
                                }
                                if (j >= 0) continue;

                                // Records are normalized so that the cp1 lists always hold cp1
                                // indices and points, whatever the orientation.
                                cp1_intersection_record.Add(cross_pt1);
                                cp1_percent_record.Add(percent1);
                                cp1_intersection_record_pt.Add(N1);

                                cp2_intersection_record.Add(cross_pt2);
                                cp2_percent_record.Add(percent2);
                                cp2_intersection_record_pt.Add(N2);
                            }
                            else if (cross_seq == 2)
                            {
                                // In orientation 2, N2 supplies the cp1 index and N1 supplies the
                                // cp2 index, so the same repeat test runs with the pair swapped.
                                j = -1;
                                if (cp1_intersection_record.Contains(cross_pt2))
                                {
                                    j = cp1_intersection_record.IndexOf(cross_pt2); //若出現兩個以上法線，做最後一次測試
                                    if (j == cp1_intersection_record.Count - 1 && cp1_percent_record[cp1_percent_record.Count - 1] <= percent2) j = -1;
                                }
                                else if (cp2_intersection_record.Contains(cross_pt1))
                                {
                                    j = cp2_intersection_record.IndexOf(cross_pt1);  //若出現兩個以上法線，做最後一次測試
                                    if (j == cp2_intersection_record.Count - 1 && cp2_percent_record[cp2_percent_record.Count - 1] <= percent1) j = -1;
                                }
                                if (j >= 0) continue;

                                cp1_intersection_record.Add(cross_pt2);
                                cp1_percent_record.Add(percent2);
                                cp1_intersection_record_pt.Add(N2);

                                cp2_intersection_record.Add(cross_pt1);
                                cp2_percent_record.Add(percent1);
                                cp2_intersection_record_pt.Add(N1);
                            }
                        }
                        else continue;

                        // For a closed path, the segment after the last anchor is the first
                        // segment, so i is moved back to 0 and the flag marks this wrap-around
                        // pass.
                        bool FLAG_end_check = false;
                        if (i == (cpoints.Count - 1) && IsClosed)
                        {
                            i = 0;
                            FLAG_end_check = true;
                        }

                        // The following segment is added forward, so this path also starts at
                        // anchor i and yields the corner's second normal.
                        path.Reset();
                        path.AddBezier(beziercps[i], beziercps[i + 1], beziercps[i + 2], beziercps[i + 3]);
                        GdiPlus.PathWiden.Widen(path, pen);
                        N1 = path.PathPoints[0];
                        N2 = path.PathPoints[path.PointCount - 1];
                        pts = new List<PointF>();
                        pts.Add(N1); pts.Add(N2);
                        Normal_Lines.Add(pts);
                        // The matching state is reset, and the second normal goes through the same
                        // exact-then-on-segment search as the first.
                        cross_seq = 0;
                        cross_pt1 = cross_pt2 = -1;
                        percent1 = percent2 = 0;
                        //若法線不完全中於線段上方為交點，則需要沿著線段找出最近交點
                        if (cp1.Contains(N1) || cp2.Contains(N2))
                        {
                            cross_pt1 = cp1.IndexOf(N1);
                            cross_pt2 = cp2.IndexOf(N2);
                            cross_seq = 1;
                        }
                        else if (cp1.Contains(N2) || cp2.Contains(N1))
                        {
                            cross_pt1 = cp2.IndexOf(N1);
                            cross_pt2 = cp1.IndexOf(N2);
                            cross_seq = 2;
                        }

                        if (cross_pt1 < 0) //精確交點
                        {
                            if (cross_seq == 0 || cross_seq == 1)
                            {
                                cross_pt1 = CheckPointIsOnLine(cp1, N1);
                                if (cross_pt1 >= 0)
                                {
                                    percent1 = 0.5f; //中心點
                                    cross_seq = 1;
                                }
                            }
                            if (cross_pt1 < 0 && (cross_seq == 0 || cross_seq == 2))
                            {
                                cross_pt1 = CheckPointIsOnLine(cp2, N1);
                                if (cross_pt1 >= 0)
                                {
                                    percent1 = 0.5f; //中心點
                                    cross_seq = 2;
                                }
                            }
                        }
                        if (cross_pt2 < 0) //精確交點
                        {
                            if (cross_seq == 0 || cross_seq == 2)
                            {
                                cross_pt2 = CheckPointIsOnLine(cp1, N2);
                                if (cross_pt2 >= 0)
                                {
                                    percent2 = 0.5f; //中心點
                                    cross_seq = 2;
                                }
                            }
                            if (cross_pt2 < 0 && (cross_seq == 0 || cross_seq == 1))
                            {
                                cross_pt2 = CheckPointIsOnLine(cp2, N2);
                                if (cross_pt2 >= 0)
                                {
                                    percent2 = 0.5f; //中心點
                                    cross_seq = 1;
                                }
                            }
                        }

                        if (cross_pt1 >= 0 && cross_pt2 >= 0)
                        {
                            if (cross_seq == 1)
                            {
                                j = -1;
                                if (cp1_intersection_record.Contains(cross_pt1))
                                {
                                    j = cp1_intersection_record.IndexOf(cross_pt1); //若出現兩個以上法線，做最後一次測試
                                    if (j == cp1_intersection_record.Count - 1 && cp1_percent_record[cp1_percent_record.Count - 1] <= percent1) j = -1;
                                }
                                else if (cp2_intersection_record.Contains(cross_pt2))
                                {
                                    j = cp2_intersection_record.IndexOf(cross_pt2); //若出現兩個以上法線，做最後一次測試
                                    if (j == cp2_intersection_record.Count - 1 && cp2_percent_record[cp2_percent_record.Count - 1] <= percent2) j = -1;
                                }
                                // A repeat here removes the record the first normal just added, so
                                // each corner contributes either both records or neither. In the
                                // wrap-around pass the loop stops instead of continuing.
                                if (j >= 0) //最後一次交點發生在第一次交點之前, 忽略此交點
                                {
                                    cp1_intersection_record.RemoveAt(cp1_intersection_record.Count - 1);
                                    cp2_intersection_record.RemoveAt(cp2_intersection_record.Count - 1);
                                    cp1_percent_record.RemoveAt(cp1_percent_record.Count - 1);
                                    cp2_percent_record.RemoveAt(cp2_percent_record.Count - 1);
                                    cp1_intersection_record_pt.RemoveAt(cp1_intersection_record_pt.Count - 1);
                                    cp2_intersection_record_pt.RemoveAt(cp2_intersection_record_pt.Count - 1);
                                    if (!FLAG_end_check) continue;
                                    else break; //有出現交點, 至少須為兩個交點作比較
                                }

                                // Both normals passed, so the corner now has two consecutive
                                // records: the first bounds the piece ending at the corner and the
                                // second starts the next piece.
                                cp1_intersection_record.Add(cross_pt1);
                                cp1_percent_record.Add(percent1);
                                cp1_intersection_record_pt.Add(N1);

                                cp2_intersection_record.Add(cross_pt2);
                                cp2_percent_record.Add(percent2);
                                cp2_intersection_record_pt.Add(N2);
                            }
                            else if (cross_seq == 2)
                            {
                                j = -1;
                                if (cp1_intersection_record.Contains(cross_pt2))
                                {
                                    j = cp1_intersection_record.IndexOf(cross_pt2); //若出現兩個以上法線，做最後一次測試
                                    if (j == cp1_intersection_record.Count - 1 && cp1_percent_record[cp1_percent_record.Count - 1] <= percent2) j = -1;
                                }
                                else if (cp2_intersection_record.Contains(cross_pt1))
                                {
                                    j = cp2_intersection_record.IndexOf(cross_pt1); //若出現兩個以上法線，做最後一次測試
                                    if (j == cp2_intersection_record.Count - 1 && cp2_percent_record[cp2_percent_record.Count - 1] <= percent1) j = -1;
                                }
                                // Same rollback for orientation 2: the first normal's record is
                                // removed to keep the records paired per corner.
                                if (j >= 0) //最後一次交點發生在第一次交點之前, 忽略此交點
                                {
                                    cp1_intersection_record.RemoveAt(cp1_intersection_record.Count - 1);
                                    cp2_intersection_record.RemoveAt(cp2_intersection_record.Count - 1);
                                    cp1_percent_record.RemoveAt(cp1_percent_record.Count - 1);
                                    cp2_percent_record.RemoveAt(cp2_percent_record.Count - 1);
                                    cp1_intersection_record_pt.RemoveAt(cp1_intersection_record_pt.Count - 1);
                                    cp2_intersection_record_pt.RemoveAt(cp2_intersection_record_pt.Count - 1);
                                    if (!FLAG_end_check) continue;
                                    else break; //有出現交點, 至少須為兩個交點作比較
                                }

                                cp1_intersection_record.Add(cross_pt2);
                                cp1_percent_record.Add(percent2);
                                cp1_intersection_record_pt.Add(N2);

                                cp2_intersection_record.Add(cross_pt1);
                                cp2_percent_record.Add(percent1);
                                cp2_intersection_record_pt.Add(N1);
                            }
                        }
                        else //一邊沒有交點，移除先前建立的交點法線
                        {
                            cp1_intersection_record.RemoveAt(cp1_intersection_record.Count - 1);
                            cp2_intersection_record.RemoveAt(cp2_intersection_record.Count - 1);
                            cp1_percent_record.RemoveAt(cp1_percent_record.Count - 1);
                            cp2_percent_record.RemoveAt(cp2_percent_record.Count - 1);
                            cp1_intersection_record_pt.RemoveAt(cp1_intersection_record_pt.Count - 1);
                            cp2_intersection_record_pt.RemoveAt(cp2_intersection_record_pt.Count - 1);
                            if (!FLAG_end_check) continue;
                            else break; //有出現交點, 至少須為兩個交點作比較
                        }
                        // The anchor is read after any wrap, so in the wrap-around pass of a
                        // closed path anchor 0 is stored.
                        IntersectP3.Add(new PointF(cpoints[i].x, cpoints[i].y));
                    }
                }

                // Walking backwards keeps the remaining indices valid while the six lists are
                // trimmed together.
                for (i = cp1_intersection_record.Count - 1; i >= 0; i--)
                {
                    if (cp1_intersection_record[i] < 0 || cp2_intersection_record[i] < 0) //交點只出現一邊
                    {
                        cp1_intersection_record.RemoveAt(i);
                        cp2_intersection_record.RemoveAt(i);
                        cp1_percent_record.RemoveAt(i);
                        cp2_percent_record.RemoveAt(i);
                        cp1_intersection_record_pt.RemoveAt(i);
                        cp2_intersection_record_pt.RemoveAt(i);
                    }
                }

                // kk and mm are the inclusive start and end vertex indices of each range.
                // isreverse1 and isreverse2 are set once any range wraps (kk > mm) and stay set,
                // which changes how the last piece is built.
                int kk, mm;
                kk = mm = -1;
                List<PointF> step1, step2;
                step1 = new List<PointF>();
                step2 = new List<PointF>();
                bool isreverse1, isreverse2;
                isreverse1 = isreverse2 = false;
                // Each record starts a piece on both lines; the records are used in the order they
                // were added.
                for (i = 0; i < cp1_intersection_record.Count; i++)
                {
                    // On an open path, a lead-in piece from vertex 0 to the first record is built
                    // first so the start of the line is not lost.
                    if (i == 0 && !IsClosed && cp1_intersection_record[i] > 0) //補上從0開始的點
                    {
                        step1 = new List<PointF>();
                        kk = 0; mm = cp1_intersection_record[i];
                        if (kk > mm) isreverse1 = true;
                        // An end index of 0 is read as the last vertex, so a range ending at the
                        // start of a loop runs to the loop's end instead.
                        if (mm == 0) mm = cp1.Count - 1;
                        // GetRange is inclusive of both ends here: kk = 0 and mm = 15 give 16
                        // points.
                        if (kk <= mm) step1 = cp1.GetRange(kk, mm - kk + 1);
                        else
                        {
                            step1 = cp1.GetRange(kk, cp1.Count - kk);
                            if (IsClosed) step1 = PointsAppend(step1, cp1.GetRange(0, mm + 1));
                        }
                        // When the first crossing lies inside a segment, its exact point closes
                        // the lead-in piece.
                        if (cp1_percent_record[i] > 0) step1.Add(cp1_intersection_record_pt[i]);


                        step2 = new List<PointF>();
                        kk = 0; mm = cp2_intersection_record[i];
                        if (kk > mm) isreverse2 = true;
                        if (mm == 0) mm = cp2.Count - 1;
                        if (kk <= mm) step2 = cp2.GetRange(kk, mm - kk + 1);
                        else
                        {
                            step2 = cp2.GetRange(kk, cp2.Count - kk);
                            if (IsClosed) step2 = PointsAppend(step2, cp2.GetRange(0, mm + 1));
                        }
                        if (cp2_percent_record[i] > 0) step2.Add(cp2_intersection_record_pt[i]);

                        // Pieces are added only in pairs where both sides have at least two
                        // points, which keeps CPs_offset1 and CPs_offset2 the same length.
                        if (step1.Count > 1 && step2.Count > 1)
                        {
                            // Before a new pair is added, the previous pieces' last points are
                            // moved onto the new pieces' first points if they differ at two
                            // decimals, so the chain stays joined.
                            if (CPs_offset1.Count > 0)
                            {
                                List<PointF> pts = CPs_offset1[CPs_offset1.Count - 1];
                                if (!IsTheSamePoint(pts[pts.Count - 1], step1[0], "0.00"))
                                {
                                    pts[pts.Count - 1] = step1[0];
                                    CPs_offset1[CPs_offset1.Count - 1] = pts;
                                }
                                pts = CPs_offset2[CPs_offset2.Count - 1];
                                if (!IsTheSamePoint(pts[pts.Count - 1], step2[0], "0.00"))
                                {
                                    pts[pts.Count - 1] = step2[0];
                                    CPs_offset2[CPs_offset2.Count - 1] = pts;
                                }
                            }
                            CPs_offset1.Add(step1);
                            CPs_offset2.Add(step2);
                        }
                    }

                    // Middle pieces run from record i to record i+1 on each line.
                    if (i + 1 < cp1_intersection_record.Count) //資料點足夠
                    {
                        step1 = new List<PointF>();
                        kk = cp1_intersection_record[i]; mm = cp1_intersection_record[i + 1];
                        // A wrapping range is taken in two parts. With 100 points, kk = 90 and mm
                        // = 5, a closed line yields points 90..99 followed by 0..5, which is 16
                        // points; an open line keeps only 90..99.
                        if (kk > mm) isreverse1 = true;
                        if (mm == 0) mm = cp1.Count - 1;
                        if (kk <= mm) step1 = cp1.GetRange(kk, mm - kk + 1);
                        else
                        {
                            step1 = cp1.GetRange(kk, cp1.Count - kk);
                            if (IsClosed) step1 = PointsAppend(step1, cp1.GetRange(0, mm + 1));
                        }
                        // The start vertex lies before the crossing, so it is replaced by the
                        // exact crossing point instead of having the crossing point prepended.
                        if (cp1_percent_record[i] > 0 && step1.Count > 0) step1[0] = cp1_intersection_record_pt[i];
                        if (cp1_percent_record[i + 1] > 0) step1.Add(cp1_intersection_record_pt[i + 1]);

                        step2 = new List<PointF>();
                        kk = cp2_intersection_record[i]; mm = cp2_intersection_record[i + 1];
                        if (kk > mm) isreverse2 = true;
                        if (mm == 0) mm = cp2.Count - 1;
                        if (kk <= mm) step2 = cp2.GetRange(kk, mm - kk + 1);
                        else
                        {
                            step2 = cp2.GetRange(kk, cp2.Count - kk);
                            if (IsClosed) step2 = PointsAppend(step2, cp2.GetRange(0, mm + 1));
                        }
                        if (cp2_percent_record[i] > 0 && step2.Count > 0) step2[0] = cp2_intersection_record_pt[i];
                        if (cp2_percent_record[i + 1] > 0) step2.Add(cp2_intersection_record_pt[i + 1]);

                        if (step1.Count > 1 && step2.Count > 1)
                        {
                            if (CPs_offset1.Count > 0)
                            {
                                List<PointF> pts = CPs_offset1[CPs_offset1.Count - 1];
                                if (!IsTheSamePoint(pts[pts.Count - 1], step1[0], "0.00"))
                                {
                                    pts[pts.Count - 1] = step1[0];
                                    CPs_offset1[CPs_offset1.Count - 1] = pts;
                                }
                                pts = CPs_offset2[CPs_offset2.Count - 1];
                                if (!IsTheSamePoint(pts[pts.Count - 1], step2[0], "0.00"))
                                {
                                    pts[pts.Count - 1] = step2[0];
                                    CPs_offset2[CPs_offset2.Count - 1] = pts;
                                }
                            }
                            CPs_offset1.Add(step1);
                            CPs_offset2.Add(step2);
                        }
                    }
                    else //最後一個線段
                    {
                        // The last piece runs from the last record back around toward the first
                        // one.
                        step1 = new List<PointF>();
                        kk = cp1_intersection_record[i];
                        // Without an earlier wrap, the piece runs from the last record to the end
                        // of cp1, and kk is reset to 0 so that the closing part can continue from
                        // vertex 0.
                        if (!isreverse1)
                        {
                            mm = cp1.Count - 1;
                            if (kk <= mm) step1 = cp1.GetRange(kk, mm - kk + 1);
                            if (cp1_percent_record[i] > 0 && step1.Count > 0) step1[0] = cp1_intersection_record_pt[i];
                            kk = 0;
                        }
                        // On a closed line with a first record above 0, vertices 0 through that
                        // record are appended. For 100 points and records [10, 40], the piece is
                        // 40..99 plus 0..10, which is 71 points.
                        if (cp1_intersection_record[0] > 0 && IsClosed) //補足閉合未封閉的線段(counter clock wise)
                        {
                            mm = cp1_intersection_record[0];
                            if (kk <= mm) step1 = PointsAppend(step1, cp1.GetRange(kk, mm - kk + 1));
                            // After a wrap, the range above started at the last record's index, so
                            // its first point is replaced by that record's exact crossing point.
                            if (isreverse1 && cp1_percent_record[i] > 0 && step1.Count > 0) step1[0] = cp1_intersection_record_pt[i];
                            // The first record's exact point closes the piece unless the piece
                            // already ends on it.
                            if (cp1_percent_record[0] > 0 && !IsTheSamePoint(step1[step1.Count - 1], cp1_intersection_record_pt[0], "")) step1.Add(cp1_intersection_record_pt[0]);
                        }

                        step2 = new List<PointF>();
                        kk = cp2_intersection_record[i];
                        if (!isreverse2)
                        {
                            mm = cp2.Count - 1;
                            if (kk <= mm) step2 = cp2.GetRange(kk, mm - kk + 1);
                            if (cp2_percent_record[i] > 0 && step2.Count > 0) step2[0] = cp2_intersection_record_pt[i];
                            kk = 0;
                        }
                        // The same closing step runs on cp2, appending vertices 0 through cp2's
                        // first record.
                        if (cp2_intersection_record[0] > 0 && IsClosed) //補足閉合未封閉的線段(clock wise)
                        {
                            mm = cp2_intersection_record[0];
                            if (kk <= mm) step2 = PointsAppend(step2, cp2.GetRange(kk, mm - kk + 1));
                            if (isreverse2 && cp2_percent_record[i] > 0 && step2.Count > 0) step2[0] = cp2_intersection_record_pt[i];
                            if (cp2_percent_record[0] > 0) step2.Add(cp2_intersection_record_pt[0]);
                        }

                        // The last pair is added under the same two-point rule and with the same
                        // snapping of the previous ends.
                        if (step1.Count > 1 && step2.Count > 1)
                        {
                            if (CPs_offset1.Count > 0)
                            {
                                List<PointF> pts = CPs_offset1[CPs_offset1.Count - 1];
                                if (!IsTheSamePoint(pts[pts.Count - 1], step1[0], "0.00"))
                                {
                                    pts[pts.Count - 1] = step1[0];
                                    CPs_offset1[CPs_offset1.Count - 1] = pts;
                                }
                                pts = CPs_offset2[CPs_offset2.Count - 1];
                                if (!IsTheSamePoint(pts[pts.Count - 1], step2[0], "0.00"))
                                {
                                    pts[pts.Count - 1] = step2[0];
                                    CPs_offset2[CPs_offset2.Count - 1] = pts;
                                }
                            }

                            CPs_offset1.Add(step1);
                            CPs_offset2.Add(step2);
                            // mm equals the first record index after the closing append, and then
                            // the first pieces' start points are moved onto this piece's end
                            // points so the loop closes.
                            if (IsClosed && mm == cp1_intersection_record[0])
                            {
                                List<PointF> pts = CPs_offset1[0];
                                if (!IsTheSamePoint(pts[0], step1[step1.Count - 1], "0.00"))
                                {
                                    pts[0] = step1[step1.Count - 1];
                                    CPs_offset1[0] = pts;
                                }
                                pts = CPs_offset2[0];
                                if (!IsTheSamePoint(pts[0], step2[step2.Count - 1], "0.00"))
                                {
                                    pts[0] = step2[step2.Count - 1];
                                    CPs_offset2[0] = pts;
                                }
                            }
                        }
                    }
                }

                // When no corner produced pieces, each whole offset line becomes a single piece.
                if (CPs_offset1.Count <= 0) CPs_offset1.Add(cp1);
                if (CPs_offset2.Count <= 0) CPs_offset2.Add(cp2);

                // The ref parameters are reassigned to the lists returned by Lines_TrimProcess.
                CPs_offset1 = Lines_TrimProcess(CPs_offset1);
                CPs_offset2 = Lines_TrimProcess(CPs_offset2);
                // Indices are removed from both lists together, dropping any pair where either
                // side has fewer than two points.
                for (i = CPs_offset1.Count - 1; i >= 0; i--)
                {
                    if (CPs_offset1[i].Count <= 1 || CPs_offset2[i].Count <= 1)
                    {
                        CPs_offset1.RemoveAt(i);
                        CPs_offset2.RemoveAt(i);
                    }
                }

                // Each piece's last point is set to the next piece's first point. A closed path
                // also links the last piece to the first; an open path leaves its last piece
                // alone.
                for (i = 0; i < CPs_offset1.Count; i++)
                {
                    int n = i + 1;

                    if (i == CPs_offset1.Count - 1)
                    {
                        if (IsClosed) n = 0;
                        else break;
                    }

                    List<PointF> chkpt = CPs_offset1[i];
                    List<PointF> chknextpt = CPs_offset1[n];

                    if (!IsTheSamePoint(chkpt[chkpt.Count - 1], chknextpt[0], ""))
                    {
                        chkpt[chkpt.Count - 1] = new PointF(chknextpt[0].X, chknextpt[0].Y);
                        // The adjusted piece is stored as a fresh list copy.
                        CPs_offset1[i] = new List<PointF>(chkpt);
                    }

                    chkpt = CPs_offset2[i];
                    chknextpt = CPs_offset2[n];

                    if (!IsTheSamePoint(chkpt[chkpt.Count - 1], chknextpt[0], ""))
                    {
                        chkpt[chkpt.Count - 1] = new PointF(chknextpt[0].X, chknextpt[0].Y);
                        CPs_offset2[i] = new List<PointF>(chkpt);
                    }
                }

                //Corner Testing
                List<int> del_seq = new List<int>();
                // A pair in which one side has three points and the other has two is a short piece
                // around a corner. It is reworked only if the angle at the middle of the
                // three-point side is below Corner_thres.
                for (i = 0; i < CPs_offset1.Count; i++)
                {
                    if ((CPs_offset1[i].Count == 3 && CPs_offset2[i].Count == 2) ||
                        (CPs_offset2[i].Count == 3 && CPs_offset1[i].Count == 2))
                    {
                        if ((CPs_offset1[i].Count == 3 && GetAngle180(CPs_offset1[i][0], CPs_offset1[i][1], CPs_offset1[i][2]) < Corner_thres) ||
                            (CPs_offset2[i].Count == 3 && GetAngle180(CPs_offset2[i][0], CPs_offset2[i][1], CPs_offset2[i][2]) < Corner_thres))
                        {
                            // The last piece of a closed path is not deleted. Its corner point is
                            // moved to the front of the first piece on the three-point side, and
                            // its third point is dropped.
                            if (i == CPs_offset1.Count - 1) //最後一個
                            {
                                if (IsClosed) //封閉
                                {
                                    if (CPs_offset1[i].Count == 3)
                                    {
                                        CPs_offset1[0].Insert(0, CPs_offset1[i][1]);
                                        CPs_offset1[i].RemoveAt(2);
                                    }
                                    else
                                    {
                                        CPs_offset2[0].Insert(0, CPs_offset2[i][1]);
                                        CPs_offset2[i].RemoveAt(2);
                                    }
                                }
                            }
                            else
                            {
                                // fore and back are the neighbours of piece i. They wrap on a
                                // closed path; on an open path a missing neighbour skips the
                                // corner.
                                int fore = -1, back = -1;
                                fore = i - 1;
                                back = i + 1;
                                if (fore < 0 && IsClosed) fore = CPs_offset1.Count - 1;
                                if (back > CPs_offset1.Count - 1)
                                {
                                    if (IsClosed) back = 0;
                                    else back = -1;
                                }
                                if (fore < 0 || back < 0) continue;

                                List<PointF> IntPts, orgpts, tempp1, tempp2;
                                List<float> IntPars;
                                List<int> IntSegs;
                                IntPts = new List<PointF>();
                                IntPars = new List<float>();
                                IntSegs = new List<int>();

                                // The neighbours are taken from the two-point side, and orgpts is
                                // piece i's two-point segment on that side, used below to judge
                                // candidate crossings.
                                if (CPs_offset1[i].Count == 3)
                                {
                                    tempp1 = CPs_offset2[fore]; tempp2 = CPs_offset2[back]; orgpts = CPs_offset2[i];
                                }
                                else
                                {
                                    tempp1 = CPs_offset1[fore]; tempp2 = CPs_offset1[back]; orgpts = CPs_offset1[i];
                                }

                                // The returned segment indices are used as indices into tempp1,
                                // the piece before the corner, with IntPts and IntPars giving the
                                // crossing points and their parameters.
                                IntSegs = GetIntersection(tempp2.ToArray(), tempp1.ToArray(), ref IntPts, ref IntPars);
                                for (j = IntPts.Count - 1; j >= 0; j--) //移除都在端點上的截斷線條
                                {
                                    // A hit with parameter 0 on tempp1's first or last segment
                                    // index is discarded as an endpoint touch, not a real
                                    // crossing.
                                    if (IntPars[j] == 0 && (IntSegs[j] == 0 || IntSegs[j] == (tempp1.Count - 1)))
                                    {
                                        IntPts.RemoveAt(j);
                                        IntPars.RemoveAt(j);
                                        IntSegs.RemoveAt(j);
                                    }
                                }

                                //直接相連的狀態
                                if (CPs_offset1.Count == 4 && IntPts.Count > 1)
                                {
                                    double Min_length = 20;
                                    int Min_Seq = 0;

                                    double Min_val = 0;
                                    for (j = 0; j < IntPts.Count; j++) //決定使用兩線其中距離比較近的交點
                                    {
                                        double TempVal = GetPointToLineDistance(IntPts[j], orgpts[0], orgpts[1]);
                                        if (j == 0 || Min_val > TempVal)
                                        {
                                            Min_Seq = j; Min_val = TempVal;
                                        }
                                    }
                                    if (Min_val <= Min_length)
                                    {
                                        int Temp_v1 = IntSegs[Min_Seq];
                                        float Temp_v2 = IntPars[Min_Seq];
                                        PointF Temp_v3 = IntPts[Min_Seq];
                                        IntPts.Clear(); IntSegs.Clear(); IntPars.Clear();
                                        IntPts.Add(Temp_v3);
                                        IntSegs.Add(Temp_v1);
                                        IntPars.Add(Temp_v2);
                                    }
                                }
                                else if (IntPts.Count != 1) continue;

                                // The fore piece is cut at the crossing: its points up to the
                                // start of the crossing segment, then the crossing point.
                                step1 = new List<PointF>(tempp1.GetRange(0, IntSegs[0] + 1));
                                step1.Add(IntPts[0]); //交點

                                //另一邊線段
                                IntSegs = GetIntersection(tempp1.ToArray(), tempp2.ToArray(), ref IntPts, ref IntPars);
                                for (j = IntPts.Count - 1; j >= 0; j--) //移除都在端點上的截斷線條
                                {
                                    if (IntPars[j] == 0 && (IntSegs[j] == 0 || IntSegs[j] == (tempp2.Count - 1)))
                                    {
                                        IntPts.RemoveAt(j);
                                        IntPars.RemoveAt(j);
                                        IntSegs.RemoveAt(j);
                                    }
                                }

                                if (CPs_offset1.Count == 4 && IntPts.Count > 1)
                                {
                                    double Min_length = 20;
                                    int Min_Seq = 0;

                                    double Min_val = 0;
                                    for (j = 0; j < IntPts.Count; j++) //決定使用兩線其中距離比較近的交點
                                    {
                                        double TempVal = GetPointToLineDistance(IntPts[j], orgpts[0], orgpts[1]);
                                        if (j == 0 || Min_val > TempVal)
                                        {
                                            Min_Seq = j; Min_val = TempVal;
                                        }
                                    }
                                    if (Min_val <= Min_length)
                                    {
                                        int Temp_v1 = IntSegs[Min_Seq];
                                        float Temp_v2 = IntPars[Min_Seq];
                                        PointF Temp_v3 = IntPts[Min_Seq];
                                        IntPts.Clear(); IntSegs.Clear(); IntPars.Clear();
                                        IntPts.Add(Temp_v3);
                                        IntSegs.Add(Temp_v1);
                                        IntPars.Add(Temp_v2);
                                    }
                                }
                                else if (IntPts.Count != 1) continue;

                                // The back piece keeps its points from the crossing segment
                                // onward, with the first point replaced by the crossing point.
                                step2 = new List<PointF>(tempp2.GetRange(IntSegs[0], tempp2.Count - IntSegs[0]));
                                step2[0] = IntPts[0]; //交點

                                // On the three-point side, the corner vertex is appended to the
                                // fore piece and prepended to the back piece so both meet at the
                                // corner. On the other side, the neighbours are replaced by the
                                // versions cut at their crossing.
                                if (CPs_offset1[i].Count == 3) //直線只需做一次交點計算
                                {
                                    PointF NewCoord = CPs_offset1[i][1];
                                    CPs_offset1[fore].Add(NewCoord);
                                    CPs_offset1[back].Insert(0, NewCoord);
                                    CPs_offset2[fore] = new List<PointF>(step1);
                                    CPs_offset2[back] = new List<PointF>(step2);
                                }
                                else
                                {
                                    PointF NewCoord = CPs_offset2[i][1];
                                    CPs_offset2[fore].Add(NewCoord);
                                    CPs_offset2[back].Insert(0, NewCoord);
                                    CPs_offset1[fore] = new List<PointF>(step1);
                                    CPs_offset1[back] = new List<PointF>(step2);
                                }

                                // Piece i is only marked here, so fore and back indices stay valid
                                // for the rest of the loop.
                                del_seq.Add(i);
                            }
                        }
                    }
                }
                // Marked pieces are removed from the highest index down, so earlier removals do
                // not shift later ones.
                del_seq.Sort();
                for (i = del_seq.Count - 1; i >= 0; i--)
                {
                    CPs_offset1.RemoveAt(del_seq[i]);
                    CPs_offset2.RemoveAt(del_seq[i]);
                }
            }
            catch
            {
                // On failure, each output list gets at least the whole offset line, so the caller
                // never receives an empty list.
                if (CPs_offset1.Count <= 0) CPs_offset1.Add(cp1);
                if (CPs_offset2.Count <= 0) CPs_offset2.Add(cp2);
            }
        }
        #endregion

        //拔開內部線段
        #region TrimZigzagBlock
        private static void TrimZigzagBlock(ref List<PointF> lines1, ref List<PointF> lines2)
        {
            // Any exception is swallowed, leaving lines1 and lines2 as far as they had been
            // trimmed.
            try
            {
                //先試左邊
                float Length = Convert.ToSingle(GetTwoPointDistance(lines1[0], lines2[0]));
                // The cut segment reaches 30% of the start-point gap past each start point. For
                // starts (0,0) and (10,0), Length is 3.
                Length *= 0.3f;
                // NP1 is offset from lines1[0] in the direction pointing away from lines2[0], and
                // NP2 from lines2[0] away from lines1[0]. For starts (0,0) and (10,0), the
                // directions passed are (-10,0) and (10,0).
                PointF NP1 = GetOffsetPoint(Length, lines1[0], -(lines2[0].X - lines1[0].X), -(lines2[0].Y - lines1[0].Y));
                PointF NP2 = GetOffsetPoint(Length, lines2[0], lines2[0].X - lines1[0].X, lines2[0].Y - lines1[0].Y);
                double slope1 = ConvertToSlope(lines1[0], lines2[0]);
                // Both lines are cut by the same segment NP1–NP2, so their starts are trimmed at
                // the same cross line.
                TrimLines(ref lines1, NP1, NP2);
                TrimLines(ref lines2, NP1, NP2);

                //先試右邊
                lines1.Reverse();
                // Reversing both lines lets the same start-end logic trim the other ends.
                lines2.Reverse();
                Length = Convert.ToSingle(GetTwoPointDistance(lines1[0], lines2[0]));
                Length *= 0.3f;
                NP1 = GetOffsetPoint(Length, lines1[0], -(lines2[0].X - lines1[0].X), -(lines2[0].Y - lines1[0].Y));
                NP2 = GetOffsetPoint(Length, lines2[0], lines2[0].X - lines1[0].X, lines2[0].Y - lines1[0].Y);
                TrimLines(ref lines1, NP1, NP2);
                TrimLines(ref lines2, NP1, NP2);
                // Reversing again restores the lines to their original direction.
                lines1.Reverse();
                lines2.Reverse();
            }
            catch
            {
            }
        }
        #endregion

        #region TrimLines
        /// <summary>
        /// TrimLines shortens a polyline by repeatedly cutting it where it crosses the segment
        /// NP1–NP2, keeping the part after each crossing with the crossing point as its new start.
        /// lines is left as it was if an exception occurs.
        /// </summary>
        private static void TrimLines(ref List<PointF> lines, PointF NP1, PointF NP2)
        {
            try
            {
                // Work happens on a copy, and lines is replaced only at the end.
                List<PointF> lines_temp = new List<PointF>(lines);
                bool FLAG_trim = true;
                // Each pass restarts the scan from the new start after a cut and ends when a full
                // pass finds no crossing.
                do
                {
                    FLAG_trim = false;
                    for (int i = 1; i < lines_temp.Count; i++)
                    {
                        PointF intP = PointF.Empty;
                        PointF D1 = lines_temp[i - 1];
                        PointF D2 = lines_temp[i];
                        // A crossing at the current first point is ignored; without this, the
                        // point just written at the start would match again on every pass and the
                        // loop would never end.
                        if (GetIntersection(D1, D2, NP1, NP2, out intP) && !IsTheSamePoint(intP, lines_temp[0], "0.00"))
                        {
                            // For points A, B, C, D with the cut crossing BC at X, the line
                            // becomes X, C, D; the next pass sees only the crossing at X and
                            // stops.
                            lines_temp = lines_temp.GetRange(i - 1, lines_temp.Count - i + 1);
                            lines_temp[0] = new PointF(intP.X, intP.Y);
                            FLAG_trim = true;
                            break;
                        }
                    }
                } while (FLAG_trim);

                // A copy of the trimmed points replaces lines; when lines was empty, nothing
                // changes.
                if (lines_temp.Count > 0) lines = new List<PointF>(lines_temp);
            }
            catch
            {
            }
        }
        #endregion
    }
}
