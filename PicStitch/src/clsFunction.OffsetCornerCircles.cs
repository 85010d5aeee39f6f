/*
 * Cuts two offset curves of a stitch path into matching pieces, split at the corners of the
 * original path. It first finds the corner points of the original control points. A normal line
 * through the middle of each stretch between corners is crossed with both offset curves, and those
 * crossings bound a window of offset points around each corner. A circle centred on each corner
 * then grows until it cuts each offset curve exactly twice, around an offset corner whose relative
 * arc-length position matches the original corner. Circles whose bounds touch are merged into
 * runs, and the ends of each run become cut points that slice cOffset1 and cOffset2 into the
 * pieces returned in CPs_offset1 and CPs_offset2. The shared members IntersectP3, Normal_Lines and
 * corner_circle are refilled along the way, and a failure falls back to returning each offset
 * curve whole.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace PicStitch
{
    public partial class clsFunction
    {
        #region Offset curves complete process
        /// <summary>
        /// stitch path產生offset curves主要流程
        /// </summary>
        internal static bool funStitchPath_GenOffsetCurvesCompletion(List<ControlPoint> cpoints, bool IsClosed, double L, List<ControlPoint> cOffset1, List<ControlPoint> cOffset2
                                                , ref List<List<ControlPoint>> CPs_offset1, ref List<List<ControlPoint>> CPs_offset2)
        {
            // Both outputs are replaced before any work, so anything the caller passed in by ref
            // is discarded; every later step appends to these fresh lists.
            CPs_offset1 = new List<List<ControlPoint>>(); CPs_offset2 = new List<List<ControlPoint>>();

            // Any exception thrown in this block ends in the catch at the bottom, which returns
            // each offset curve as one whole piece and reports false.
            try
            {
                #region find the corner of points in the original stitch path, then align the corner test circles with those corner

                int i, j;
                // Corner_findex holds the indices of the corner points in cpoints. idX1/idX2 and
                // t_X1/t_X2 get one entry per stretch between corners: the segment index and
                // parameter where that stretch's normal line crosses cOffset1 or cOffset2, or -1
                // when it does not cross exactly once.
                List<int> Corner_findex = new List<int>(), idX1 = new List<int>(), idX2 = new List<int>();
                List<float> t_X1 = new List<float>();
                List<float> t_X2 = new List<float>();
                List<List<int>> Corner_findexPerpendicular = new List<List<int>>(), Corner_findexPerpendicularTmp = new List<List<int>>();
                // IntersectP3 is shared state that is refilled on every call, so afterwards it
                // holds only the positions of this path's corner points.
                IntersectP3.Clear();
                #region For IsCornerPointExcludeIsCornerOfCorner(corner_check_method == "Perpendicular")
                for (i = 0; i < cpoints.Count; i++)
                {//原本的stitch path link point(中間的conrol point不算)是否是corner point
                    if (cpoints[i].CornerType > 0)
                        IntersectP3.Add(new PointF(cpoints[i].x, cpoints[i].y));
                }
                // Corner_findex comes out ascending because cpoints is scanned in order, and the
                // slicing between consecutive corners below relies on that order. A path with no
                // corner leaves it empty and goes straight to the fallback at the end.
                for (i = 0; i < cpoints.Count; i++)
                {//原本的stitch path link point(中間的conrol point不算)是否是corner point
                    if (cpoints[i].CornerType > 0)
                        Corner_findex.Add(i);
                }
                #endregion
                // Normal_Lines is shared state that ends up holding only the normal lines whose
                // crossings were accepted below; it is cleared even when the path has no corner.
                Normal_Lines.Clear();//清空畫的垂直線資料
                List<PointF> Test_Circle_Pionts = new List<PointF>();
                // Everything that cuts the offset curves needs at least one corner. With none,
                // both outputs stay empty and the final fallback returns the whole curves;
                // corner_circle is also left as it was, since it is cleared only inside this
                // block.
                if (Corner_findex.Count > 0)
                {//若是原本的Bezier type stitch path有偵測到corner
                    #region 找出那些corner是有效的(也就是corner符合是頭尾各N個corner範圍內才算是有效的corner)，暨我們只需要利用有效的corner來處理corner test circles
                    // Runs once per stretch, Corner_findex.Count + 1 times at most: entry 0 is the
                    // stretch from the path start to the first corner, entry k the stretch from
                    // corner k-1 to corner k, and the last entry runs from the last corner to the
                    // path end. For corner k, the stretch before it is entry k and the one after
                    // it is entry k+1. With corners at 3 and 9 in 13 points, the stretches are
                    // 0..3, 3..9 and 9..12.
                    for (i = 0; i <= Corner_findex.Count; i++)
                    {
                        NodeInBC MidNode = new NodeInBC();
                        // When the last corner is the final control point there is no tail
                        // stretch. The break then leaves the lists with only Corner_findex.Count
                        // entries.
                        if (i == Corner_findex.Count)
                        {//是否已做到連接最後一個corner與曲線最尾端
                            if (Corner_findex[Corner_findex.Count - 1] < cpoints.Count - 1)
                            {//是否最後一個corner已達到曲線最尾端
                                // GetMiddlePoint sees only the stretch, so MidNode.CP_Idx is
                                // relative to the stretch start and must be added to the corner
                                // index to address cpoints. The four points taken from there form
                                // the Bezier segment that holds the middle point.
                                MidNode = GetMiddlePoint(ConvertToPointFList(cpoints.GetRange(Corner_findex[Corner_findex.Count - 1],
                                                                        cpoints.Count - Corner_findex[Corner_findex.Count - 1])));//求中間一個點和切線及切線垂直線及垂直線上的offset點
                                Test_Circle_Pionts = ConvertToPointFList(cpoints.GetRange(Corner_findex[Corner_findex.Count - 1] + MidNode.CP_Idx, 4));//連接最後一個corner與曲線最尾端
                            }
                            else
                                break;
                        }
                        else if (i > 0)
                        {
                            // A middle stretch runs from corner i-1 to corner i inclusive, hence
                            // the + 1 in its length; corners at 3 and 9 give 7 points, indices 3
                            // through 9.
                            MidNode = GetMiddlePoint(ConvertToPointFList(cpoints.GetRange(Corner_findex[i - 1], Corner_findex[i] - Corner_findex[i - 1] + 1)));
                            Test_Circle_Pionts = ConvertToPointFList(cpoints.GetRange(Corner_findex[i - 1] + MidNode.CP_Idx, 4));
                        }
                        else
                        {//代表等於0
                            // When the first corner is the very first control point there is no
                            // head stretch. Test_Circle_Pionts is still empty at that point, so
                            // the entry becomes -1 below.
                            if (Corner_findex[i] > 0)
                            {//原本的曲線有拆成兩段
                                MidNode = GetMiddlePoint(ConvertToPointFList(cpoints.GetRange(0, Corner_findex[i] + 1)));
                                Test_Circle_Pionts = ConvertToPointFList(cpoints.GetRange(MidNode.CP_Idx, 4));
                            }
                        }
                        // Test_Circle_Pionts keeps its value across iterations. Every branch that
                        // reaches this point either has just assigned it or is on the first pass,
                        // where it is still empty.
                        bool perpendicular_para = false;
                        // An entry is usable only when a middle node was found (CP_t is not -1)
                        // and a full four-point segment was taken.
                        if (MidNode.CP_t != -1 && Test_Circle_Pionts.Count == 4)
                        {
                            #region 求與切線垂直的線(也就是實現piecewise linear technique,一條與切線垂直的線, 能剛好對應上我們offset的那兩個切線的point)
                            // The normal to the segment at parameter CP_t is built with L / 1.5 as
                            // its offset, so L = 6 passes 4. Its first two points are then used as
                            // the ends of the line tested against both offset curves.
                            List<PointF> NormalLine = GetOffsetPointbyNormal(Test_Circle_Pionts, MidNode.CP_t, L / 1.5);
                            List<PointF> PntItrs1 = new List<PointF>();
                            List<PointF> PntItrs2 = new List<PointF>();
                            List<float> t_itrs1 = new List<float>();
                            List<float> t_itrs2 = new List<float>();
                            // The whole offset curve is passed as one polyline, so index1 and
                            // t_itrs1 are segment indices and parameters within cOffset1 itself.
                            List<int> index1 = GetIntersection(ConvertToPointFList(cOffset1).ToArray(), NormalLine[0], NormalLine[1], ref PntItrs1, ref t_itrs1);
                            List<int> index2 = GetIntersection(ConvertToPointFList(cOffset2).ToArray(), NormalLine[0], NormalLine[1], ref PntItrs2, ref t_itrs2);
                            // A stretch counts only when its line crosses each offset curve
                            // exactly once. Zero crossings, or two or more, leave
                            // perpendicular_para false, and the stretch is stored as -1 so that
                            // the neighbour searches skip it.
                            if (index1.Count == 1 && index2.Count == 1)
                            {//找與切線垂直的交點
                                idX1.Add(index1[0]); idX2.Add(index2[0]); t_X1.Add(t_itrs1[0]); t_X2.Add(t_itrs2[0]);
                                Normal_Lines.Add(NormalLine);//與切線垂直的線(實現piecewise linear technique,一條與切線垂直的線, 能剛好對應上我們offset的那兩個切線的point)
                                perpendicular_para = true;
                            }
                            #endregion
                        }
                        // Writing -1 keeps idX1, idX2, t_X1 and t_X2 in step with the stretch
                        // index, which the neighbour searches below rely on.
                        if (perpendicular_para == false)
                        {
                            idX1.Add(-1); idX2.Add(-1); t_X1.Add(-1); t_X2.Add(-1);
                        }
                    }
                    #endregion

                    #region 求出每個corner在offset curve C1,C2裡面的每個control point的index是多少
                    // For each corner point of cOffset1 and cOffset2, these lists store its index
                    // and the polyline length from the curve start up to it. Corner_tots2_full
                    // stores the Bezier length of the original path up to each corner. The two are
                    // later compared as ratios to pair an offset corner with original corner i.
                    List<double> it1_itrs1 = new List<double>(); List<int> Corner_CPids_itrs1 = new List<int>();
                    List<double> it1_itrs2 = new List<double>(); List<int> Corner_CPids_itrs2 = new List<int>();
                    List<double> Corner_tots2_full = new List<double>();
                    for (i = 0; i < cOffset1.Count; i++)
                    {
                        if (cOffset1[i].CornerType > 0)
                        {//若是第i個join point是type>0
                            Corner_CPids_itrs1.Add(i);
                            // Each length is measured afresh from index 0 up to and including the
                            // corner, so the stored lengths follow the order of the corners along
                            // the curve.
                            it1_itrs1.Add(GetLinesLength(cOffset1.GetRange(0, i + 1).ToArray()));
                        }
                    }
                    for (i = 0; i < cOffset2.Count; i++)
                    {
                        if (cOffset2[i].CornerType > 0)
                        {//若是第i個join point是type>0
                            Corner_CPids_itrs2.Add(i);
                            it1_itrs2.Add(GetLinesLength(cOffset2.GetRange(0, i + 1).ToArray()));
                        }
                    }
                    // The original path is measured as Beziers through GetBeziersLength, not as a
                    // polyline like the offset curves, so the ratios below compare relative
                    // positions, not raw lengths.
                    for (i = 0; i < Corner_findex.Count; i++)
                    {//求出每個corner在原本曲線中的length
                        Corner_tots2_full.Add(GetBeziersLength(ConvertToPointFList(cpoints.GetRange(0, Corner_findex[i] + 1))));
                    }
                    #endregion

                    #region 有效corner points joint的處理
                    // corner_circle is shared state. It is cleared here and, at the end of this
                    // block, replaced with the circles that succeeded; corner_circle_tmp collects
                    // them during the search.
                    corner_circle.Clear();
                    List<GraphicsPath> corner_circle_tmp = new List<GraphicsPath>();
                    // IDs_X1, t_x1 and joinPntItrs1, and their X2 twins, get one entry per
                    // successful circle: the two segment indices, parameters and points where it
                    // cuts each offset curve. They line up with corner_circle_tmp, not with the
                    // corner index, because a failed corner adds nothing.
                    List<List<int>> IDs_X1 = new List<List<int>>(), IDs_X2 = new List<List<int>>();
                    List<List<float>> t_x1 = new List<List<float>>(), t_x2 = new List<List<float>>();
                    List<List<PointF>> joinPntItrs1 = new List<List<PointF>>(), joinPntItrs2 = new List<List<PointF>>();
                    // The first circle radius is L + 3, and each failed attempt grows it by 1.
                    double Radius_inc = 3;//給定相切圓半徑一開始的大小
                    // i runs over the stretch entries, which is one more than the corners when a
                    // tail stretch exists. The i < Corner_findex.Count test below drops that extra
                    // entry once its searches are done.
                    for (i = 0; i < idX1.Count; i++)
                    {
                        // Correct_CI1_2 and Correct_CI1_1 become the first and last cOffset1
                        // indices of the window around corner i, and the CI2 pair does the same
                        // for cOffset2; -1 means no bound was found.
                        int tmp = -1,
                            Correct_CI1_1 = tmp,
                            Correct_CI1_2 = tmp,
                            Correct_CI2_1 = tmp,
                            Correct_CI2_2 = tmp;
                        // IsJoinHeadTail1 is set when either search on cOffset1 had to wrap past
                        // the ends of a closed path. The window then spans the seam and is taken
                        // in two parts.
                        bool IsJoinHeadTail1 = false, IsJoinHeadTail2 = false;
                        bool IsSearching = true, IsLooped = false;
                        #region 找corner檢測圓旁邊的corner id，並且確認他們是有效的

                        #region 找corner檢測圓上方的corner id，並且確認他們是有效的
                        // The backward search looks first at the stretch just before corner i and
                        // moves to earlier stretches until one has a usable crossing.
                        int i4 = i;
                        do
                        {
                            // On a closed path, IsLooped together with a return to i marks one
                            // full turn. The check runs at the top of the body, so that position
                            // is still examined once before the loop exits.
                            if (IsLooped && i4 == i) IsSearching = false;//表示已在迴圈走過一圈了
                            // Past the first stretch, a closed path wraps to the last stretch. An
                            // open path stops here and leaves the bound at -1, which later
                            // excludes this corner.
                            if (i4 < 0)
                            {//防止idX1[i4]) == -1是在(開頭，結尾)
                                if (IsClosed) { i4 = idX1.Count - 1; IsLooped = true; }//若是建label以counter clockwise生成stitch point則必須使用此行
                                else { IsSearching = false; break; }//若不是閉曲線就break掉此whle
                            }
                            if (idX1[i4] >= 0)
                            {
                                Correct_CI1_2 = idX1[i4];
                                // When the crossing lies on the adjacent stretch and its parameter
                                // is above zero, the window starts one index earlier; for example
                                // idX1[i] = 12 with t 0.4 gives a start of 11. A crossing found
                                // further away is used as it is.
                                if (i4 == i && t_X1[i4] > 0) Correct_CI1_2 -= 1;
                                // Finding the bound only after wrapping means the window runs
                                // across the start and end of the closed curve.
                                if (IsLooped) IsJoinHeadTail1 = true;//代表在圖片頭尾的部份是為有效的corner
                                IsSearching = false;
                                break;
                            }
                            i4--;
                        } while (IsSearching);
                        #endregion
                        #region 找corner檢測圓上方的corner id，並且確認他們是有效的
                        // Same backward search on the cOffset2 crossings. The flags are reset
                        // because the previous search may have ended with IsLooped set.
                        IsSearching = true; IsLooped = false;
                        int i3 = i;
                        do
                        {
                            if (IsLooped && i3 == i) IsSearching = false;
                            if (i3 < 0)
                            {//防止idX2[i3]) == -1是在(開頭，結尾)
                                if (IsClosed) { i3 = idX2.Count - 1; IsLooped = true; }//若是建label以counter clockwise生成stitch point則必須使用此行
                                else { IsSearching = false; break; }
                            }
                            if (idX2[i3] >= 0)
                            {
                                Correct_CI2_2 = idX2[i3];
                                if (i3 == i && t_X2[i3] > 0) Correct_CI2_2 -= 1;
                                if (IsLooped) IsJoinHeadTail2 = true;//代表在圖片頭尾的部份是為有效的corner
                                IsSearching = false;
                                break;
                            }
                            i3--;
                        } while (IsSearching);
                        #endregion

                        #region 找corner檢測圓下方的corner id，並且確認他們是有效的
                        // The forward search starts with the stretch just after corner i and moves
                        // to later ones; on a closed path it wraps to entry 0.
                        IsSearching = true; IsLooped = false;
                        int i1 = i + 1;
                        do
                        {
                            if (IsLooped && i1 == i) IsSearching = false;
                            if (i1 >= idX1.Count)
                            {//防止idX1[i1]) == -1是在(開頭，結尾)
                                if (IsClosed) { i1 = 0; IsLooped = true; }//若是建label以counter clockwise生成stitch point則必須使用此行
                                else { IsSearching = false; break; }
                            }
                            if (idX1[i1] >= 0)
                            {
                                Correct_CI1_1 = idX1[i1];
                                // Mirror of the backward rule: an adjacent crossing with t above
                                // zero moves the window end one index later, so idX1[i+1] = 20
                                // with t 0.7 gives 21.
                                if (i1 == i + 1 && t_X1[i1] > 0) Correct_CI1_1 += 1;
                                if (IsLooped) IsJoinHeadTail1 = true;
                                IsSearching = false;
                                break;
                            }
                            i1++;
                        } while (IsSearching);
                        #endregion
                        #region 找corner檢測圓下方的corner id，並且確認他們是有效的
                        // Same forward search on the cOffset2 crossings, again with both flags
                        // reset first.
                        IsSearching = true; IsLooped = false;
                        int i2 = i + 1;
                        do
                        {
                            if (IsLooped && i2 == i) IsSearching = false;
                            if (i2 >= idX2.Count)
                            {//防止idX2[i2]) == -1是在(開頭，結尾)
                                if (IsClosed) { i2 = 0; IsLooped = true; }//若是建label以counter clockwise生成stitch point則必須使用此行
                                else { IsSearching = false; break; }
                            }
                            if (idX2[i2] >= 0)
                            {
                                Correct_CI2_1 = idX2[i2];
                                if (i2 == i + 1 && t_X2[i2] > 0) Correct_CI2_1 += 1;
                                if (IsLooped) IsJoinHeadTail2 = true;
                                IsSearching = false;
                                break;
                            }
                            i2++;
                        } while (IsSearching);
                        #endregion
                        #endregion

                        // A circle is searched only for real corners (the tail entry fails i <
                        // Corner_findex.Count) whose four bounds were all found. The second line
                        // excludes one case only: both windows start at index 0 and both end at
                        // the last index of their curves.
                        if (i < Corner_findex.Count && Correct_CI1_2 >= 0 && Correct_CI1_1 >= 0 && Correct_CI2_2 >= 0 && Correct_CI2_1 >= 0
                            && (!(Correct_CI1_2 == 0 && Correct_CI2_2 == 0 && Correct_CI1_1 == cOffset1.Count - 1) || Correct_CI2_1 != cOffset2.Count - 1))
                        {//四個連接點都有找到，且不是整條offset curve的頭尾
                            // StartingPoint_x is the circle's radius, and StartingPoint_y and
                            // StartingPoint_z start as the corner's x and y. Each pass sets them
                            // to the corner's x and y minus the current radius, the top-left corner
                            // of the bounding box that AddEllipse needs.
                            float StartingPoint_x = Convert.ToSingle(L + Radius_inc), StartingPoint_y = cpoints[Corner_findex[i]].x, StartingPoint_z = cpoints[Corner_findex[i]].y;
                            // allCptOfC1 and allCptOfC2 are the window slices that the circle is
                            // tested against. The Pts3 lists stay empty unless the window wraps.
                            List<ControlPoint> allCptOfC1 = new List<ControlPoint>(), allCptOfC2 = new List<ControlPoint>();
                            List<ControlPoint> Corner_Itrs1_Pts3 = new List<ControlPoint>(), Corner_Itrs2_Pts3 = new List<ControlPoint>();
                            // Without wrapping, the window is the slice from the start bound to
                            // the end bound inclusive; 11 to 21 gives 11 points. When it wraps, it
                            // splits into the slice from the start bound to the curve end and, in
                            // Corner_Itrs1_Pts3, the slice from index 0 to the end bound.
                            if (!IsJoinHeadTail1)
                                allCptOfC1 = cOffset1.GetRange(Correct_CI1_2, Correct_CI1_1 - Correct_CI1_2 + 1);
                            else
                            {//把偵測圓會碰到圖形頭尾的那段join包含進去
                                allCptOfC1 = cOffset1.GetRange(Correct_CI1_2, cOffset1.Count - Correct_CI1_2);
                                Corner_Itrs1_Pts3 = cOffset1.GetRange(0, Correct_CI1_1 + 1);
                            }

                            if (!IsJoinHeadTail2)
                                allCptOfC2 = cOffset2.GetRange(Correct_CI2_2, Correct_CI2_1 - Correct_CI2_2 + 1);
                            else
                            {
                                allCptOfC2 = cOffset2.GetRange(Correct_CI2_2, cOffset2.Count - Correct_CI2_2);
                                Corner_Itrs2_Pts3 = cOffset2.GetRange(0, Correct_CI2_1 + 1);
                            }

                            // PointF copies of the windows feed GetIntersection and IsVisible.
                            // Position k in each copy is the same point as position k in its
                            // ControlPoint list, which the corner matching below relies on.
                            List<PointF> allPts1 = ConvertToPointFList(allCptOfC1), allPts2 = ConvertToPointFList(allCptOfC2);
                            List<PointF> Corner_Itrs1_Pts3_F = new List<PointF>(), Corner_Itrs2_Pts3_F = new List<PointF>();
                            if (IsJoinHeadTail1) Corner_Itrs1_Pts3_F = ConvertToPointFList(Corner_Itrs1_Pts3);
                            if (IsJoinHeadTail2) Corner_Itrs2_Pts3_F = ConvertToPointFList(Corner_Itrs2_Pts3);
                            bool IsOutAngle = false;
                            // Each pass tries one radius. The loop ends on success (IsOutAngle) or
                            // after the first radius above 4L has been tried. With L = 10 that
                            // means radii 13 through 41, 29 circles at most. A corner that never
                            // succeeds adds nothing to the lists.
                            do
                            {
                                // The box is recomputed from the corner on every pass, so the
                                // circle stays centred on the corner as the radius grows.
                                StartingPoint_y = cpoints[Corner_findex[i]].x - StartingPoint_x;
                                StartingPoint_z = cpoints[Corner_findex[i]].y - StartingPoint_x;
                                GraphicsPath gp_corner = new GraphicsPath();
                                gp_corner.AddEllipse(StartingPoint_y, StartingPoint_z, 2 * StartingPoint_x, 2 * StartingPoint_x);
                                // Flatten turns the ellipse into straight segments, so PathPoints
                                // is a list of points along the circle that GetIntersection can
                                // test against the window polylines.
                                gp_corner.Flatten();
                                List<PointF> PntItrs1 = new List<PointF>(), PntItrs2 = new List<PointF>();
                                List<int> index1 = new List<int>(), index2 = new List<int>();
                                List<float> t1 = new List<float>(), t2 = new List<float>();
                                List<PointF> Corner_PntItrs1_3 = new List<PointF>(), Corner_PntItrs2_3 = new List<PointF>();
                                List<int> Corner_index1_3 = new List<int>(), Corner_index2_3 = new List<int>();
                                List<float> Corner_t1_3 = new List<float>(), Corner_t2_3 = new List<float>();
                                // GetIntersection returns indices relative to the array it is
                                // given, so adding Correct_CI1_2 turns them back into cOffset1
                                // indices. A hit on segment 3 of a window starting at 11 becomes
                                // segment 14.
                                index1 = GetIntersection(gp_corner.PathPoints, allPts1.ToArray(), ref PntItrs1, ref t1);
                                for (int k = 0; k < index1.Count; k++) index1[k] += Correct_CI1_2;
                                // The head part of a wrapped window already starts at cOffset1
                                // index 0, so its hits are appended without a shift and after the
                                // tail part's hits. The combined list can therefore drop from high
                                // to low indices at the seam.
                                if (IsJoinHeadTail1 && Corner_Itrs1_Pts3_F.Count > 0)
                                {
                                    Corner_index1_3 = GetIntersection(gp_corner.PathPoints, Corner_Itrs1_Pts3_F.ToArray(), ref Corner_PntItrs1_3, ref Corner_t1_3);
                                    index1.AddRange(Corner_index1_3);
                                    PntItrs1.AddRange(Corner_PntItrs1_3);
                                    t1.AddRange(Corner_t1_3);
                                }
                                // Same intersection and index shift for cOffset2, using its own
                                // window start Correct_CI2_2.
                                index2 = GetIntersection(gp_corner.PathPoints, allPts2.ToArray(), ref PntItrs2, ref t2);
                                for (int k = 0; k < index2.Count; k++) index2[k] += Correct_CI2_2;
                                if (IsJoinHeadTail2 && Corner_Itrs2_Pts3_F.Count > 0)
                                {
                                    Corner_index2_3 = GetIntersection(gp_corner.PathPoints, Corner_Itrs2_Pts3_F.ToArray(), ref Corner_PntItrs2_3, ref Corner_t2_3);
                                    index2.AddRange(Corner_index2_3);
                                    PntItrs2.AddRange(Corner_PntItrs2_3);
                                    t2.AddRange(Corner_t2_3);
                                }

                                #region For add via points
                                //Add via points for Test Circle
                                if (index1.Count > 1 && index2.Count > 1)
                                {
                                    // Only when the circle cuts each curve at least twice are the
                                    // offset corners inside it looked up. IDx1 and IDx2 collect
                                    // the cOffset indices of those that match corner i.
                                    List<int> IDx1 = new List<int>(), IDx2 = new List<int>();
                                    #region 爲了篩選出與corner相切的兩個測試圓的交點
                                    // An offset point counts when its CornerType is above zero, it
                                    // lies inside the circle according to IsVisible, and
                                    // IsTheSamePoint with "0.00" matches it to a listed corner of
                                    // cOffset1, which supplies its cumulative length.
                                    for (int k = 0; k < allCptOfC1.Count; k++)
                                    {
                                        if (allCptOfC1[k].CornerType > 0 && gp_corner.IsVisible(allPts1[k])) //若是在該corner_test circle圈裡面的而且是corner
                                        {//如果(該corner_test circle範圍內的corner點)與(offset curve上的corner點)是同一個
                                            for (int l = 0; l < Corner_CPids_itrs1.Count; l++)
                                            {
                                                if (IsTheSamePoint(allCptOfC1[k], cOffset1[Corner_CPids_itrs1[l]], "0.00"))
                                                {
                                                    // ratio1 is the offset corner's length divided by
                                                    // the length to the last offset corner, and ratio2
                                                    // is the same for original corner i. Keeping only
                                                    // close ratios picks the offset corner at the
                                                    // matching relative position along its curve.
                                                    double tmp1 = it1_itrs1[l];
                                                    double ratio1 = tmp1 / it1_itrs1[it1_itrs1.Count - 1];
                                                    double tmp2 = Corner_tots2_full[i];
                                                    double ratio2 = tmp2 / Corner_tots2_full[Corner_tots2_full.Count - 1];
                                                    // Corners that sit at the first or last point of
                                                    // both curves are stored as index 0, once. Otherwise
                                                    // the difference is rounded to two decimals before
                                                    // the < 0.05 test: 0.512 and 0.478 differ by 0.034,
                                                    // which rounds to 0.03 and is kept, while a
                                                    // difference of 0.046 rounds to 0.05 and is
                                                    // rejected.
                                                    if ((Corner_CPids_itrs1[l] == 0 || Corner_CPids_itrs1[l] == cOffset1.Count - 1) && (Corner_findex[i] == 0 || Corner_findex[i] == cpoints.Count - 1))
                                                    {//若是為圖片頭尾的部分
                                                        if (!IDx1.Contains(0))
                                                            IDx1.Add(0);
                                                    }
                                                    else if (Convert.ToSingle(Math.Abs(ratio1 - ratio2).ToString("0.00")) < 0.05f)
                                                        IDx1.Add(Corner_CPids_itrs1[l]);//0.05的給定是因為兩個corner的運算會有點些微誤差
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    // Repeats the match on the head part of a wrapped window,
                                    // where Corner_Itrs1_Pts3 and its PointF copy line up index by
                                    // index.
                                    if (IsJoinHeadTail1)
                                    {//如果corner test circle讀到的是圖形的頭尾合併起來的join
                                        for (int k = 0; k < Corner_Itrs1_Pts3.Count; k++)
                                        {
                                            if (Corner_Itrs1_Pts3[k].CornerType > 0 && gp_corner.IsVisible(Corner_Itrs1_Pts3_F[k])) //若是在該corner_test circle圈裡面的而且是corner
                                            {//如果(該corner_test circle範圍內的corner點)與(offset curve上的corner點)是同一個
                                                for (int l = 0; l < Corner_CPids_itrs1.Count; l++)
                                                {
                                                    if (IsTheSamePoint(Corner_Itrs1_Pts3[k], cOffset1[Corner_CPids_itrs1[l]], "0.00"))
                                                    {
                                                        double tmp1 = it1_itrs1[l];
                                                        double ratio1 = tmp1 / it1_itrs1[it1_itrs1.Count - 1];
                                                        double tmp2 = Corner_tots2_full[i];
                                                        double ratio2 = tmp2 / Corner_tots2_full[Corner_tots2_full.Count - 1];
                                                        if ((Corner_CPids_itrs1[l] == 0 || Corner_CPids_itrs1[l] == cOffset1.Count - 1) && (Corner_findex[i] == 0 || Corner_findex[i] == cpoints.Count - 1))
                                                        {//若是為圖片頭尾的部分
                                                            if (!IDx1.Contains(0))
                                                                IDx1.Add(0);
                                                        }
                                                        else if (Convert.ToSingle(Math.Abs(ratio1 - ratio2).ToString("0.00")) < 0.05f)
                                                            IDx1.Add(Corner_CPids_itrs1[l]);//0.05的給定是因為兩個corner的運算會有點些微誤差
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    // The same matching for cOffset2 fills IDx2 from its own
                                    // corner lengths, still compared with original corner i.
                                    for (int k = 0; k < allCptOfC2.Count; k++)
                                    {
                                        if (allCptOfC2[k].CornerType > 0 && gp_corner.IsVisible(allPts2[k])) //若是在該corner_test circle圈裡面的而且是corner
                                        {//如果(該corner_test circle範圍內的corner點)與(offset curve上的corner點)是同一個
                                            for (int l = 0; l < Corner_CPids_itrs2.Count; l++)
                                            {
                                                if (IsTheSamePoint(allCptOfC2[k], cOffset2[Corner_CPids_itrs2[l]], "0.00"))
                                                {
                                                    double tmp1 = it1_itrs2[l];
                                                    double ratio1 = tmp1 / it1_itrs2[it1_itrs2.Count - 1];
                                                    double tmp2 = Corner_tots2_full[i];
                                                    double ratio2 = tmp2 / Corner_tots2_full[Corner_tots2_full.Count - 1];
                                                    if ((Corner_CPids_itrs2[l] == 0 || Corner_CPids_itrs2[l] == cOffset2.Count - 1) && (Corner_findex[i] == 0 || Corner_findex[i] == cpoints.Count - 1))
                                                    {//若是為圖片頭尾的部分
                                                        if (!IDx2.Contains(0))
                                                            IDx2.Add(0);
                                                    }
                                                    else if (Convert.ToSingle(Math.Abs(ratio1 - ratio2).ToString("0.00")) < 0.05f)
                                                        IDx2.Add(Corner_CPids_itrs2[l]);//0.05的給定是因為兩個corner的運算會有點些微誤差
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    // Head part of a wrapped cOffset2 window, checked the same
                                    // way.
                                    if (IsJoinHeadTail2)
                                    {//如果corner test circle讀到的是圖形的頭尾合併起來的join
                                        for (int k = 0; k < Corner_Itrs2_Pts3.Count; k++)
                                        {
                                            if (Corner_Itrs2_Pts3[k].CornerType > 0 && gp_corner.IsVisible(Corner_Itrs2_Pts3_F[k])) //若是在該corner_test circle圈裡面的而且是corner
                                            {//如果(該corner_test circle範圍內的corner點)與(offset curve上的corner點)是同一個
                                                for (int l = 0; l < Corner_CPids_itrs2.Count; l++)
                                                {
                                                    if (IsTheSamePoint(Corner_Itrs2_Pts3[k], cOffset2[Corner_CPids_itrs2[l]], "0.00"))
                                                    {
                                                        double tmp1 = it1_itrs2[l];
                                                        double ratio1 = tmp1 / it1_itrs2[it1_itrs2.Count - 1];
                                                        double tmp2 = Corner_tots2_full[i];
                                                        double ratio2 = tmp2 / Corner_tots2_full[Corner_tots2_full.Count - 1];
                                                        if ((Corner_CPids_itrs2[l] == 0 || Corner_CPids_itrs2[l] == cOffset2.Count - 1) && (Corner_findex[i] == 0 || Corner_findex[i] == cpoints.Count - 1))
                                                        {//若是為圖片頭尾的部分
                                                            if (!IDx2.Contains(0))
                                                                IDx2.Add(0);
                                                        }
                                                        else if (Convert.ToSingle(Math.Abs(ratio1 - ratio2).ToString("0.00")) < 0.05f)
                                                            IDx2.Add(Corner_CPids_itrs2[l]);//0.05的給定是因為兩個corner的運算會有點些微誤差
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    #endregion

                                    // When both curves have matched corners, the hits on each
                                    // curve are cut down to those around the matched corners. If
                                    // either curve has none, the radius grows and the search
                                    // repeats.
                                    if (IDx1.Count > 0 && IDx2.Count > 0)
                                    {
                                        #region 篩選C1的交點
                                        // ij1 and ij2 end up as the first and last positions, in
                                        // list order, of any consecutive pair of hits that
                                        // brackets a matched corner.
                                        int ii = 0, ij1, ij2; ij1 = ij2 = -1;
                                        while (ii < IDx1.Count)
                                        {//從corner旁邊兩個詑測圓的交點，篩選兩個corner join上面和下面最近的兩個交點
                                            for (j = 1; j < index1.Count; j++)
                                            {
                                                bool ass = false;
                                                // Consecutive hits normally rise. A drop marks the
                                                // seam of a wrapped window, and then a corner is
                                                // bracketed if it lies at or after the first hit or
                                                // at or before the second. For hits [5, 9, 14, 20]
                                                // and a corner at 11, only the pair 9 and 14
                                                // brackets it, so ij1 = 1, ij2 = 2 and the kept list
                                                // is [9, 14].
                                                if (index1[j - 1] < index1[j])
                                                { if (IDx1[ii] >= index1[j - 1] && IDx1[ii] <= index1[j]) ass = true; }
                                                else if (IDx1[ii] >= index1[j - 1] || IDx1[ii] <= index1[j]) ass = true;
                                                if (ass == true)
                                                {
                                                    if (ij1 == -1) ij1 = j - 1;
                                                    ij2 = j;
                                                }
                                            }
                                            ii++;
                                        }
                                        // When no pair brackets a corner, the hit lists stay whole
                                        // and can pass the exact-two test below only if they
                                        // already held two hits.
                                        if (ij1 != -1 && ij2 != -1)
                                        {
                                            index1 = index1.GetRange(ij1, ij2 - ij1 + 1);
                                            t1 = t1.GetRange(ij1, ij2 - ij1 + 1);
                                            PntItrs1 = PntItrs1.GetRange(ij1, ij2 - ij1 + 1);
                                        }
                                        #endregion
                                        #region 篩選C2的交點
                                        // Same filtering for the cOffset2 hits. ij1 and ij2 are
                                        // reset so that the C1 result does not carry over.
                                        ii = 0; ij1 = ij2 = -1;
                                        while (ii < IDx2.Count)
                                        {//從corner旁邊兩個詑測圓的交點，篩選兩個corner join上面和下面最近的兩個交點
                                            for (j = 1; j < index2.Count; j++)
                                            {
                                                bool ass = false;
                                                if (index2[j - 1] < index2[j])
                                                { if (IDx2[ii] >= index2[j - 1] && IDx2[ii] <= index2[j]) ass = true; }
                                                else if (IDx2[ii] >= index2[j - 1] || IDx2[ii] <= index2[j]) ass = true;
                                                if (ass == true)
                                                {
                                                    if (ij1 == -1) ij1 = j - 1;
                                                    ij2 = j;
                                                }
                                            }
                                            ii++;
                                        }
                                        if (ij1 != -1 && ij2 != -1)
                                        {
                                            index2 = index2.GetRange(ij1, ij2 - ij1 + 1);
                                            t2 = t2.GetRange(ij1, ij2 - ij1 + 1);
                                            PntItrs2 = PntItrs2.GetRange(ij1, ij2 - ij1 + 1);
                                        }
                                        #endregion


                                        // Success needs exactly two hits on each curve. The
                                        // indices, parameters, points and the circle itself are
                                        // stored together, keeping the five lists aligned.
                                        if (index1.Count == 2 && index2.Count == 2)
                                        {
                                            IDs_X1.Add(index1); IDs_X2.Add(index2);
                                            t_x1.Add(t1); t_x2.Add(t2);
                                            joinPntItrs1.Add(PntItrs1); joinPntItrs2.Add(PntItrs2);
                                            corner_circle_tmp.Add(gp_corner);//求出每個corner在offset曲線中的測試圓結果
                                            IsOutAngle = true;
                                            break;
                                        }
                                    }
                                }
                                #endregion

                                // The size check follows the attempt, so a radius equal to 4L is
                                // still tried and the last radius tried is the first one above it.
                                if (StartingPoint_x > 4 * Convert.ToSingle(L))//stop iterating if corner testing radius is too large.
                                {
                                    break;
                                }
                                StartingPoint_x += 1;
                            } while (IsOutAngle == false);
                        }
                    }
                    // corner_circle receives a copy of the successful circles, in corner order,
                    // one per corner that got a circle.
                    corner_circle = new List<GraphicsPath>(corner_circle_tmp);
                    #endregion

                    #region 開始斷線重播處理(也就是處理join types style是flat的部份，要把join point處理成兩個point)

                    // IDX_1, t_X_1 and joinPnts1, with their _2 twins, list the cut points in
                    // order along each curve. Each run of touching circles adds its entry point
                    // and its exit point.
                    List<int> IDX_1 = new List<int>(), IDX_2 = new List<int>();
                    List<float> t_X_1 = new List<float>(), t_X_2 = new List<float>();
                    List<PointF> joinPnts1 = new List<PointF>(), joinPnts2 = new List<PointF>();
                    RectangleF rectanF = new RectangleF(), currentrectanF = new RectangleF();
                    // At the end of each run the loop index jumps to the run's last circle, so no
                    // circle is used in two runs.
                    for (i = 0; i < corner_circle_tmp.Count; i++)
                    {
                        int CornerRanges_1 = -1, CornerRanges_2 = -1;
                        #region 在corner檢測圓範圍內可能測到的join點

                        // A circle with no path points is skipped and adds no cut points.
                        if (corner_circle_tmp[i].PointCount > 0)
                        {
                            CornerRanges_1 = CornerRanges_2 = i;

                            #region 找一範圍內，檢測到相連在一起的test corner circles
                            // Circles are chained while each one's bounding box meets the previous
                            // one's. Circles A, B and C form one run if A meets B and B meets C,
                            // even when A and C are apart. The first circle that does not meet
                            // ends the run.
                            RectangleF rect1 = corner_circle_tmp[i].GetBounds();
                            for (j = i + 1; j < corner_circle_tmp.Count; j++)
                            {
                                if (corner_circle_tmp[j].PointCount > 0)
                                {
                                    RectangleF rect2 = corner_circle_tmp[j].GetBounds();
                                    if (rect2.IntersectsWith(rect1))
                                    {//若與之前的test corner circles相交到(代表他們的測試範圍有到同一個join的範圍)
                                        CornerRanges_2 = j;
                                        rect1 = rect2;
                                    }
                                    else
                                        break;
                                }
                                else
                                    break;
                            }
                            #endregion


                            #region 抓連續的測試圓範圍
                            // rectanF is set only by the first run, to the bounds of its first
                            // circle. currentrectanF is overwritten by every run and ends as the
                            // bounds of the last run's last circle. The closed-curve check after
                            // the loop compares the two.
                            if (rectanF.IsEmpty)
                                rectanF = corner_circle_tmp[CornerRanges_1].GetBounds();//目前連續TestCircle的範圍
                            currentrectanF = corner_circle_tmp[CornerRanges_2].GetBounds();//檢測到的連續TestCircle的範圍
                            #endregion
                            #region 把兩個相連在一起的testing corner circle的connection points找出來(也就是有這個座標，並且知道是由哪個circle算出來的)，然後讓後面去切割與分組
                            // From each run, only the first hit of its first circle and the last
                            // hit of its last circle are kept: two cut points per curve per run,
                            // which for a single-circle run are just its two hits.
                            IDX_1.Add(IDs_X1[CornerRanges_1][0]);
                            t_X_1.Add(t_x1[CornerRanges_1][0]);
                            joinPnts1.Add(joinPntItrs1[CornerRanges_1][0]);
                            IDX_1.Add(IDs_X1[CornerRanges_2][IDs_X1[CornerRanges_2].Count - 1]);
                            t_X_1.Add(t_x1[CornerRanges_2][t_x1[CornerRanges_2].Count - 1]);
                            joinPnts1.Add(joinPntItrs1[CornerRanges_2][joinPntItrs1[CornerRanges_2].Count - 1]);
                            IDX_2.Add(IDs_X2[CornerRanges_1][0]);
                            t_X_2.Add(t_x2[CornerRanges_1][0]);
                            joinPnts2.Add(joinPntItrs2[CornerRanges_1][0]);
                            IDX_2.Add(IDs_X2[CornerRanges_2][IDs_X2[CornerRanges_2].Count - 1]);
                            t_X_2.Add(t_x2[CornerRanges_2][t_x2[CornerRanges_2].Count - 1]);
                            joinPnts2.Add(joinPntItrs2[CornerRanges_2][joinPntItrs2[CornerRanges_2].Count - 1]);
                            #endregion
                            // Setting i to the run's end makes the loop's i++ continue at the
                            // first circle after the run.
                            i = CornerRanges_2;
                        }
                        #endregion
                    }
                    #region 閉曲線頭尾的測試圓相連時，去掉重複的頭尾connection points
                    // On a closed curve, the last run's last circle touching the first run's first
                    // circle means the two runs meet across the seam. Dropping the last and the
                    // first cut points lets the closing piece built after the split loop span both
                    // runs as one.
                    if (IsClosed && rectanF.IsEmpty == false && currentrectanF.IsEmpty == false && corner_circle_tmp.Count > 1)
                    {
                        if (rectanF.IntersectsWith(currentrectanF))
                        {
                            #region Remove duplicate index
                            // All six lists lose the same positions, the last one first so that
                            // ttt is still a valid index, which keeps them aligned.
                            int ttt = IDX_1.Count - 1;
                            IDX_1.RemoveAt(ttt);
                            t_X_1.RemoveAt(ttt);
                            joinPnts1.RemoveAt(ttt);
                            IDX_2.RemoveAt(ttt);
                            t_X_2.RemoveAt(ttt);
                            joinPnts2.RemoveAt(ttt);
                            IDX_1.RemoveAt(0);
                            t_X_1.RemoveAt(0);
                            joinPnts1.RemoveAt(0);
                            IDX_2.RemoveAt(0);
                            t_X_2.RemoveAt(0);
                            joinPnts2.RemoveAt(0);
                            #endregion
                        }
                    }
                    #endregion

                    #region 開始斷線重播
                    // St1 and o1 are the index and parameter of the cut that starts the current
                    // piece, and pntJoint1 is its point. On an open curve they start at the first
                    // control point with parameter 0, so the first piece begins at the curve
                    // start.
                    int L1 = cOffset1.Count, L2 = cOffset2.Count, St1 = 0, St2 = 0;
                    double o1 = 0, o2 = 0;
                    PointF pntJoint1 = new PointF(cOffset1[0].x, cOffset1[0].y), pntJoint2 = new PointF(cOffset2[0].x, cOffset2[0].y);
                    bool IsL1Split = false, IsL2Split = false;
                    List<ControlPoint> Cpts_Body1 = new List<ControlPoint>(), Cpts_Body2 = new List<ControlPoint>();
                    // Each cut point closes the piece begun at the previous one; i advances only
                    // at the bottom of the body.
                    for (i = 0; i < IDX_1.Count; )
                    {
                        // On a closed curve the first cut only sets the start. The stretch before
                        // it is built last, wrapping round from the final cut.
                        if (i == 0 & IsClosed)
                        {
                            St1 = IDX_1[i]; St2 = IDX_2[i];
                            o1 = t_X_1[i]; o2 = t_X_2[i];
                            pntJoint1 = joinPnts1[i]; pntJoint2 = joinPnts2[i];
                        }
                        else
                        {
                            // The cOffset1 and cOffset2 pieces are each built with the same three
                            // cases, chosen by comparing the new cut index with the start index.
                            Cpts_Body1 = new List<ControlPoint>(); Cpts_Body2 = new List<ControlPoint>();
                            int Body_length1 = -1, Body_tmp1 = -1,
                                Body_length2 = Body_length1, Body_tmp2 = Body_length1;
                            #region 將原本只有fit Bezier assign to big corner(cOffset1)的points搬到subcurve C1(如果遇到corner loop時會很快走到IDX_1[i] > St1的情況)
                            // Normal case: the cut lies later along the curve. If the previous cut
                            // has a parameter above zero, the piece starts at that cut point and
                            // continues from the next control point; otherwise it starts at
                            // control point St1 itself.
                            if (IDX_1[i] > St1)
                            {//跑corner loop以外的段落
                                if (o1 > 0)
                                {//若corner joint type為flat的話，pntJoint1表示撒入兩個缺口的第一個point
                                    Cpts_Body1.Add(new ControlPoint(pntJoint1.X, pntJoint1.Y));
                                    Body_tmp1 = St1 + 1;
                                }
                                else Body_tmp1 = St1;
                                // For example, St1 = 4, o1 = 0.3 and a cut at 9 with parameter 0.6
                                // give pntJoint1, then cOffset1 indices 5 through 9 via
                                // PointsAppend, then joinPnts1[i]. When Body_length1 is zero or
                                // below, only control point Body_tmp1 is added.
                                Body_length1 = IDX_1[i] - Body_tmp1;//找出撒入兩個缺口的second point到下一個需要flat的中間要加了幾個bezier curve

                                if (Body_length1 > 0) Cpts_Body1 = PointsAppend(Cpts_Body1, cOffset1.GetRange(Body_tmp1, Body_length1 + 1));//把中間段的bezier curve根據conrol point一段段加到
                                else Cpts_Body1.Add(new ControlPoint(cOffset1[Body_tmp1].x, cOffset1[Body_tmp1].y));//若是flat的中間長度為0(也就是兩個缺口之間沒有任何bezier curve)

                                if (t_X_1[i] > 0) Cpts_Body1.Add(new ControlPoint(joinPnts1[i].X, joinPnts1[i].Y));//把第二個缺口加到
                            }
                            else if (IDX_1[i] == St1)
                            {//特殊情況，此corner的type為flat的join type，即表中間只有兩個會是不同方向的corner offset point
                                // Both cuts lie on the same segment, so the piece is the straight
                                // line between the two cut points.
                                Cpts_Body1.Add(new ControlPoint(pntJoint1.X, pntJoint1.Y));
                                Cpts_Body1.Add(new ControlPoint(joinPnts1[i].X, joinPnts1[i].Y));
                            }
                            else //跑corner loop的段落(要bezier curves要接回open curve)
                            {//代表上一個corner loop最後一個點的index是小於目前這個點的index，即表上一個corner loop沒有套圈(corner loop指的是cornering loop)
                                // The cut index is below St1, so the piece wraps: from St1 to the
                                // last control point, then from index 0 to the cut. IsL1Split
                                // records that a piece has crossed the seam, which changes how the
                                // closing piece is built.
                                if (o1 > 0)
                                {//若corner joint type為flat的話，pntJoint1表示撒入兩個缺口的第一個point
                                    Cpts_Body1.Add(new ControlPoint(pntJoint1.X, pntJoint1.Y));
                                    Body_tmp1 = St1 + 1;
                                }
                                else Body_tmp1 = St1;
                                Body_length1 = L1 - 1 - Body_tmp1;//前面是找出一般corner的offset point index到corner loop的index
                                if (Body_length1 > 0) Cpts_Body1 = PointsAppend(Cpts_Body1, cOffset1.GetRange(Body_tmp1, Body_length1 + 1));//與corner loop的offset point連上一般的offset point
                                else Cpts_Body1.Add(new ControlPoint(cOffset1[Body_tmp1].x, cOffset1[Body_tmp1].y));

                                Cpts_Body1 = PointsAppend(Cpts_Body1, cOffset1.GetRange(0, IDX_1[i] + 1));//此i是corner loop的下corner，也就是把corner loop的offset bezier curve搬進來
                                if (t_X_1[i] > 0) Cpts_Body1.Add(new ControlPoint(joinPnts1[i].X, joinPnts1[i].Y));
                                IsL1Split = true;
                            }
                            #endregion

                            #region 給C2的cOffset2(如果遇到corner loop時會很快走到IDX_1[i] > St1的情況)
                            // The cOffset2 piece goes through the same three cases on its own, so
                            // one curve may wrap while the other does not.
                            if (IDX_2[i] > St2)
                            {//跑corner loop以外的段落
                                if (o2 > 0)
                                {//若corner joint type為flat的話，pntJoint1表示撒入兩個缺口的第一個point
                                    Cpts_Body2.Add(new ControlPoint(pntJoint2.X, pntJoint2.Y));
                                    Body_tmp2 = St2 + 1;
                                }
                                else Body_tmp2 = St2;
                                Body_length2 = IDX_2[i] - Body_tmp2;//找出撒入兩個缺口的second point到下一個需要flat的中間要加了幾個bezier curve

                                if (Body_length2 > 0) Cpts_Body2 = PointsAppend(Cpts_Body2, cOffset2.GetRange(Body_tmp2, Body_length2 + 1));//把中間段的bezier curve根據conrol point一段段加到
                                else Cpts_Body2.Add(new ControlPoint(cOffset2[Body_tmp2].x, cOffset2[Body_tmp2].y));//若是flat的中間長度為0(也就是兩個缺口之間沒有任何bezier curve)

                                if (t_X_2[i] > 0) Cpts_Body2.Add(new ControlPoint(joinPnts2[i].X, joinPnts2[i].Y));//把第二個缺口加到
                            }
                            else if (IDX_2[i] == St2)
                            {//特殊情況，此corner的type為flat的join type，即表中間只有兩個會是不同方向的corner offset point
                                Cpts_Body2.Add(new ControlPoint(pntJoint2.X, pntJoint2.Y));
                                Cpts_Body2.Add(new ControlPoint(joinPnts2[i].X, joinPnts2[i].Y));
                            }
                            else //跑corner loop的段落(要bezier curves要接回open curve)
                            {//代表上一個corner loop最後一個點的index是小於目前這個點的index，即表上一個corner loop沒有套圈(corner loop指的是cornering loop)
                                if (o2 > 0)
                                {//若corner joint type為flat的話，pntJoint1表示撒入兩個缺口的第一個point
                                    Cpts_Body2.Add(new ControlPoint(pntJoint2.X, pntJoint2.Y));
                                    Body_tmp2 = St2 + 1;
                                }
                                else Body_tmp2 = St2;
                                Body_length2 = L2 - 1 - Body_tmp2;//前面是找出一般corner的offset point index到corner loop的index
                                if (Body_length2 > 0) Cpts_Body2 = PointsAppend(Cpts_Body2, cOffset2.GetRange(Body_tmp2, Body_length2 + 1));//與corner loop的offset point連上一般的offset point
                                else Cpts_Body2.Add(new ControlPoint(cOffset2[Body_tmp2].x, cOffset2[Body_tmp2].y));

                                Cpts_Body2 = PointsAppend(Cpts_Body2, cOffset2.GetRange(0, IDX_2[i] + 1));//此i是corner loop的下corner，也就是把corner loop的offset bezier curve搬進來
                                if (t_X_2[i] > 0) Cpts_Body2.Add(new ControlPoint(joinPnts2[i].X, joinPnts2[i].Y));
                                IsL2Split = true;
                            }
                            #endregion

                            // Both pieces are kept only when each has at least two points.
                            // Otherwise St, o and the joint point are not advanced, so the skipped
                            // stretch becomes part of the next piece.
                            if (Cpts_Body1.Count > 1 && Cpts_Body2.Count > 1)
                            {//確認一般的offsetcurve bezier是有被搬進來了，也因為要斷線重播
                                CPs_offset1.Add(Cpts_Body1); CPs_offset2.Add(Cpts_Body2);
                                St1 = IDX_1[i]; St2 = IDX_2[i];
                                o1 = t_X_1[i]; o2 = t_X_2[i];
                                pntJoint1 = joinPnts1[i]; pntJoint2 = joinPnts2[i];
                            }

                        }
                        i++;
                    }
                    // The closing piece runs from the final cut onward. It is built only when a
                    // piece has already been emitted and the final cut lies before the last
                    // control point.
                    Cpts_Body1 = new List<ControlPoint>(); Cpts_Body2 = new List<ControlPoint>();
                    int Body_length = -1; int Body_tmp = -1;
                    if (CPs_offset1.Count > 0 && St1 < L1 - 1)
                    {//把剩下(一般的offset point index 到 corner loop的index)的部分bezier curves搬進來
                        // If no piece has crossed the seam, the closing piece runs to the curve
                        // end. On a closed curve whose first cut is past index 0, it then
                        // continues from index 0 to the first cut, closing the loop; on an open
                        // curve it stops at the end.
                        if (IsL1Split == false)
                        {
                            if (o1 > 0)
                            {//若corner joint type為flat的話，pntJoint1表示撒入兩個缺口的第一個point
                                Cpts_Body1.Add(new ControlPoint(pntJoint1.X, pntJoint1.Y));
                                Body_tmp = St1 + 1;
                            }
                            else Body_tmp = St1;
                            Body_length = L1 - 1 - Body_tmp;
                            if (Body_length > 0) Cpts_Body1 = PointsAppend(Cpts_Body1, cOffset1.GetRange(Body_tmp, Body_length + 1));
                            else Cpts_Body1.Add(new ControlPoint(cOffset1[Body_tmp].x, cOffset1[Body_tmp].y));
                            if (IDX_1[0] > 0 & IsClosed)
                            {
                                Cpts_Body1 = PointsAppend(Cpts_Body1, cOffset1.GetRange(0, IDX_1[0] + 1));
                                if (t_X_1[0] > 0) Cpts_Body1.Add(new ControlPoint(joinPnts1[0].X, joinPnts1[0].Y));
                            }
                        }
                        else
                        {
                            // If a piece has already wrapped, the final cut lies before the first
                            // cut in index order, so the closing piece goes straight from St1 to
                            // IDX_1[0] without passing the curve end.
                            if (o1 > 0)
                            {//若corner joint type為flat的話，pntJoint1表示撒入兩個缺口的第一個point
                                Cpts_Body1.Add(new ControlPoint(pntJoint1.X, pntJoint1.Y));
                                Body_tmp = St1 + 1;
                            }
                            else Body_tmp = St1;
                            Body_length = IDX_1[0] - Body_tmp;
                            if (Body_length > 0) Cpts_Body1 = PointsAppend(Cpts_Body1, cOffset1.GetRange(Body_tmp, Body_length + 1));
                            else Cpts_Body1.Add(new ControlPoint(cOffset1[Body_tmp].x, cOffset1[Body_tmp].y));
                            if (t_X_1[0] > 0) Cpts_Body1.Add(new ControlPoint(joinPnts1[0].X, joinPnts1[0].Y));
                        }
                    }
                    Body_length = -1; Body_tmp = -1;
                    // Same closing piece for cOffset2, guided by its own IsL2Split.
                    if (CPs_offset2.Count > 0 && St2 < L2 - 1)
                    {//把剩下(一般的offset point index 到 corner loop的index)的部分bezier curves搬進來
                        if (IsL2Split == false)
                        {
                            if (o2 > 0)
                            {//若corner joint type為flat的話，pntJoint1表示撒入兩個缺口的第一個point
                                Cpts_Body2.Add(new ControlPoint(pntJoint2.X, pntJoint2.Y));
                                Body_tmp = St2 + 1;
                            }
                            else Body_tmp = St2;
                            Body_length = L2 - 1 - Body_tmp;
                            if (Body_length > 0) Cpts_Body2 = PointsAppend(Cpts_Body2, cOffset2.GetRange(Body_tmp, Body_length + 1));
                            else Cpts_Body2.Add(new ControlPoint(cOffset2[Body_tmp].x, cOffset2[Body_tmp].y));
                            if (IDX_2[0] > 0 & IsClosed)
                            {
                                Cpts_Body2 = PointsAppend(Cpts_Body2, cOffset2.GetRange(0, IDX_2[0] + 1));
                                if (t_X_2[0] > 0) Cpts_Body2.Add(new ControlPoint(joinPnts2[0].X, joinPnts2[0].Y));
                            }
                        }
                        else
                        {
                            if (o2 > 0)
                            {//若corner joint type為flat的話，pntJoint1表示撒入兩個缺口的第一個point
                                Cpts_Body2.Add(new ControlPoint(pntJoint2.X, pntJoint2.Y));
                                Body_tmp = St2 + 1;
                            }
                            else Body_tmp = St2;
                            Body_length = IDX_2[0] - Body_tmp;
                            if (Body_length > 0) Cpts_Body2 = PointsAppend(Cpts_Body2, cOffset2.GetRange(Body_tmp, Body_length + 1));
                            else Cpts_Body2.Add(new ControlPoint(cOffset2[Body_tmp].x, cOffset2[Body_tmp].y));
                            if (t_X_2[0] > 0) Cpts_Body2.Add(new ControlPoint(joinPnts2[0].X, joinPnts2[0].Y));
                        }
                    }
                    // As in the loop, the pair is added only when both pieces have at least two
                    // points. Every addition goes to both lists, so CPs_offset1 and CPs_offset2
                    // always have the same count.
                    if (Cpts_Body1.Count > 1 && Cpts_Body2.Count > 1)
                    {
                        CPs_offset1.Add(Cpts_Body1); CPs_offset2.Add(Cpts_Body2);
                    }

                    #endregion
                    #endregion
                }

                #region 防止處理無效時的error handle
                // With no usable corner, or no piece long enough, each output gets one copy of its
                // whole offset curve.
                if (CPs_offset1.Count == 0 && CPs_offset2.Count == 0)
                {//If All Corner Range Are Invalid
                    CPs_offset1.Add(new List<ControlPoint>(cOffset1));
                    CPs_offset2.Add(new List<ControlPoint>(cOffset2));
                }
                #endregion

                #endregion

                // True is returned even when the fallback above was used.
                return true;
            }
            catch
            {
                // Partial results are thrown away and replaced with whole copies of both offset
                // curves, so the caller still gets one piece per curve; false reports that the
                // split failed.
                CPs_offset1 = new List<List<ControlPoint>>(); CPs_offset2 = new List<List<ControlPoint>>();

                #region 防止處理無效時的error handle
                CPs_offset1.Add(new List<ControlPoint>(cOffset1));
                CPs_offset2.Add(new List<ControlPoint>(cOffset2));
                #endregion

                return false;
            }
        }
        #endregion
    }
}
