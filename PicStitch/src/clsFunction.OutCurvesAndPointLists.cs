/*
 * Joins chains of cubic Bézier segments, each stored as four points (start, two controls, end),
 * and flattens, thins or compares the results. funStitchPath_GenIntersectExtendResult walks an
 * outer curve list and its parallel extended list. For each curve it picks a later curve to join,
 * then rewrites both lists in place. It also records joint points in I_P1/I_P2 and adds the
 * indices it bridges over to SkipIdx. When a join lands too far from the original shape, it builds
 * bridging curves with funStitchPath_GenOutCurve and inserts them after the walk. The remaining
 * helpers merge segment lists into one point path, drop redundant straight-line points, and choose
 * the larger or smaller of two outlines by bounding box.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using ImageStitchery;

namespace PicStitch
{
    public partial class clsFunction
    {
        /// <summary>
        /// 產生交接延伸圖形（直接從封閉多邊形外曲線群組判斷）
        /// </summary>
        /// <param name="IsClosed">是否為封閉圖形</param>
        /// <param name="L">延伸切線長度</param>
        /// <param name="Intersect_BCs">外曲線群組</param>
        /// <param name="Extend_BCs">外延伸曲線群組</param>
        /// <param name="SkipIdx">被略過的曲線編號</param>
        /// <param name="I_P1">曲線交點彙總1</param>
        /// <param name="I_P2">曲線交點彙總2</param>
        /// <returns></returns>
        static bool funStitchPath_GenIntersectExtendResult(bool IsClosed, float L, ref List<List<PointF>> Intersect_BCs,
                                                          ref List<List<PointF>> Extend_BCs, ref List<int> SkipIdx,
                                                          ref List<PointF> I_P1, ref List<PointF> I_P2)
        {
            // Any exception makes the method return false, but by then the ref lists (both curve
            // lists, SkipIdx, I_P1, I_P2) may already be partly rewritten, so callers cannot treat
            // false as "nothing changed".
            try
            {
                // Indices of curves that got a bridging curve. Position k here matches position k
                // in n_CP1 and n_CP2, and the final insert step relies on that alignment.
                List<int> _DoneIdx = new List<int>();//建立曲線交點計算完畢編號

                // End and start points closer than 1 coordinate unit count as already touching.
                double D_th = 1;//判定曲線交點是否重疊距離閥值                
                double D;//曲線間兩點距離

                // Indices that have taken part in an accepted join, on either end. It decides
                // whether a successor is already fixed and stops rescans after the search wraps to
                // index 0.
                List<int> _AddCurveIdx = new List<int>();//新增過曲線AddCurve編號
                // Bridging curves for Extend_BCs (n_CP1) and Intersect_BCs (n_CP2), kept until the
                // walk ends so that inserting them does not shift indices mid-loop.
                List<PointF[]> n_CP1 = new List<PointF[]>();
                List<PointF[]> n_CP2 = new List<PointF[]>();

                // Count before any insertion; the final step compares against N - 1 to decide
                // between Add and Insert.
                int N = Intersect_BCs.Count;

                //計算並標記連接曲線
                bool done;

                // link_Idx[i] becomes the index of the first non-skipped curve after i whose start
                // lies within D_th of curve i's end, or -1 if there is none or it is farther away.
                List<int> link_Idx = new List<int>();
                for (int i = 0; i < N; i++)
                {
                    //不略過的曲線
                    if (!SkipIdx.Contains(i))
                    {
                        //檢查下一條曲線是否與當前曲線相交或相近
                        int j = i + 1;
                        // Only the last curve of a closed shape wraps to 0. For example, with N =
                        // 4 and i = 3, the scan checks 0, 1, 2 in turn; for an open shape j = N
                        // and the scan does not run.
                        if (j >= N && IsClosed) j = 0;//封閉曲線需多檢查一次頭尾

                        bool notok = false;
                        // For i below N - 1, the scan stops at N - 1 without wrapping, so a curve
                        // followed only by skipped curves gets -1.
                        while (j != i && j < N)
                        {
                            if (!SkipIdx.Contains(j))
                            {
                                notok = true;
                                break;
                            }
                            j++;
                        }

                        //下一條線
                        if (notok)
                        {
                            // Compares the end point [3] of curve i with the start point [0] of
                            // its successor.
                            D = GetTwoPointDistance(Intersect_BCs[i][3], Intersect_BCs[j][0]);//計算曲線端點距離
                            if (D >= 0 && D < D_th)//若端點目前相近
                                link_Idx.Add(j);//加入作圖路徑編號
                            else
                                link_Idx.Add(-1);//無需延伸
                        }
                        else
                            link_Idx.Add(-1);//無需延伸
                    }
                    else
                        link_Idx.Add(-1);//無需延伸
                }

                //判斷曲線彼此相交情形
                done = false;
                int i_idx;
                i_idx = 0;

                // i_idx normally advances by one, but after an accepted join it jumps ahead to the
                // joined curve. The curves in between are put in SkipIdx.
                do
                {
                    // This is the live list stored in Intersect_BCs, not a copy.
                    List<PointF> Cu_CP = Intersect_BCs[i_idx];//當前曲線點

                    // The n_ lists are parallel, one entry per candidate: start point, curve
                    // index, join type, rewritten current curve, and rewritten candidate curve.
                    List<PointF> n_P = new List<PointF>();
                    List<int> n_Idx = new List<int>();//相交曲線編號
                    List<int> n_i_type = new List<int>();//延伸種類
                    List<List<PointF>> n_CP_Extend = new List<List<PointF>>();//外延伸曲線
                    List<List<PointF>> n_CP_Intersect = new List<List<PointF>>();//內連接曲線

                    // If the successor is already in a fixed join, it becomes the only candidate
                    // as type 2 with both curves unchanged, and no scan is made.
                    if (link_Idx[i_idx] >= 0 && _AddCurveIdx.Contains(link_Idx[i_idx]))//下一條曲線已經永久連接
                    {
                        n_P.Add(Intersect_BCs[link_Idx[i_idx]][0]);
                        n_Idx.Add(link_Idx[i_idx]);
                        n_CP_Extend.Add(new List<PointF>(Cu_CP));
                        n_CP_Intersect.Add(new List<PointF>(Intersect_BCs[link_Idx[i_idx]]));
                        n_i_type.Add(2);//直接使用現有連線
                    }
                    else
                    {
                        // done marks that this scan has wrapped past the last curve to index 0.
                        done = false;

                        // The scan looks at most 5 curves ahead and, after wrapping, at most 5
                        // more from index 0. For example, with 10 curves and i_idx = 7, it tries
                        // 8, 9, 0, 1, 2, 3, 4.
                        int crosIdx = i_idx + 1;
                        int c_cnt = 0;
                        int c_cnt_th = 5;
                        while (true)
                        {
                            //超過主陣列（Intersect_BCs）陣列最後一個元素
                            if (crosIdx > Intersect_BCs.Count - 1)
                            {
                                // Each curve is scanned only once after wrapping; the scan does
                                // not consult IsClosed, so open shapes wrap too.
                                crosIdx = 0;//自前方開始尋找
                                done = true;//代表超過主陣列範圍，故尋找至最後一個曲線物件
                            }

                            //已經延伸過的曲線，走到這條曲線代表重複了
                            if (done)
                            {
                                c_cnt++;
                                // After wrapping, reaching the current curve ends the scan, unless
                                // that curve is already joined.
                                if (!_AddCurveIdx.Contains(i_idx) && crosIdx == i_idx)
                                    break;
                                else
                                {
                                    // Sorts the joined indices and stops if crosIdx is at or below
                                    // the joined index just before i_idx. With {1,4,7} and i_idx =
                                    // 7, crosIdx = 0 gives 0 <= 4 and stops at once. Only the
                                    // smallest joined index can scan past 0.
                                    bool _IsRepeatly = false;
                                    _AddCurveIdx.Sort();
                                    for (int k = 0; k < _AddCurveIdx.Count; k++)
                                    {
                                        if (_AddCurveIdx[k] == i_idx)
                                            if (k - 1 >= 0)
                                                if (crosIdx <= _AddCurveIdx[k - 1])
                                                {
                                                    _IsRepeatly = true;
                                                    break;
                                                }
                                    }

                                    if (_IsRepeatly)
                                        break;
                                }


                            }

                            //沒遇到主陣列前方之頂點
                            if (!done)
                            {
                                // Before wrapping this caps the distance ahead: with i_idx = 2 the
                                // scan stops at crosIdx = 8.
                                if (crosIdx > i_idx && (crosIdx - i_idx) > c_cnt_th)
                                    break;
                            }
                            else
                            {
                                // c_cnt was already raised above, so the wrapped scan covers c_cnt
                                // values 1 to 5.
                                if (done && c_cnt > c_cnt_th)
                                    break;
                            }

                            // 0 means no join. 2 means the endpoints already touch or a link is
                            // recorded. Other values come from ConnectTwoBezierCurves, and only -1
                            // and 2 are kept as candidates.
                            int i_type = 0;

                            List<PointF> e_n_P = new List<PointF>();
                            List<PointF> e_next_BCs = new List<PointF>();//下一條曲線點

                            // Skips the curve itself, skipped curves, and any curve whose recorded
                            // successor is the current curve, so two curves are not joined back to
                            // front.
                            if (crosIdx != i_idx && !SkipIdx.Contains(crosIdx) &&
                                link_Idx[crosIdx] != i_idx)
                            {
                                List<PointF> j_CP = Intersect_BCs[crosIdx];

                                //當前曲線要連接下條曲線，轉換位置為主封閉圖形外曲線
                                if (link_Idx[i_idx] == crosIdx)
                                {
                                    // A recorded link keeps both curves as they are.
                                    i_type = 2;
                                    e_n_P = new List<PointF>(Cu_CP);//設定直線延伸
                                    e_next_BCs = new List<PointF>(j_CP);//設定直線延伸
                                }
                                else
                                {
                                    // Endpoints that touch within D_th become a recorded link on
                                    // the spot, so later passes see them as joined.
                                    D = GetTwoPointDistance(Cu_CP[3], j_CP[0]);
                                    if (D >= 0 && D < D_th)
                                    {
                                        i_type = 2;
                                        link_Idx[i_idx] = crosIdx;
                                        e_n_P = new List<PointF>(Cu_CP);//設定直線延伸
                                        e_next_BCs = new List<PointF>(j_CP);//設定直線延伸
                                    }
                                    else
                                        i_type = ConnectTwoBezierCurves(Cu_CP, j_CP, ref e_n_P, ref e_next_BCs);
                                }

                            }


                            // A kept candidate needs e_next_BCs filled. If ConnectTwoBezierCurves
                            // returns -1 with an empty list, indexing [0] throws and the method
                            // returns false.
                            if ((i_type == -1 || i_type == 2) && SkipIdx.Contains(crosIdx) == false)
                            {
                                // Stores the candidate's rewritten start point, which is later
                                // added to I_P1 if this candidate is accepted.
                                n_P.Add(e_next_BCs[0]);
                                n_Idx.Add(crosIdx);
                                n_CP_Extend.Add(e_n_P);
                                n_CP_Intersect.Add(e_next_BCs);
                                n_i_type.Add(i_type);
                            }

                            // Advanced after every test, so the caps above count every curve
                            // visited, including skipped ones.
                            crosIdx++;
                        }
                    }


                    //判斷是否須延伸
                    if (n_Idx.Count >= 1)
                    {
                        int e_i_type = 0;
                        List<PointF> e_n_P = new List<PointF>();
                        List<PointF> e_next_BCs = new List<PointF>();//下一條曲線點

                        // The join is repeated on the extended copies, so the outer and extended
                        // lists get matching joins.
                        Cu_CP = Extend_BCs[i_idx];//當前曲線點
                        int linked_n_idx, Get_n_idx;
                        linked_n_idx = n_Idx.Count - 1;
                        Get_n_idx = n_Idx[linked_n_idx];
                        List<PointF> next_BCs = Extend_BCs[Get_n_idx];//下一條曲線點

                        // e_i_type and the rewritten extended curves are reused below for the
                        // acceptance test, the distance check and I_P2.
                        e_i_type = ConnectTwoBezierCurves(Cu_CP, next_BCs, ref e_n_P, ref e_next_BCs);

                        //只有一條路徑且目標路徑尚未與其他路徑相連，執行延伸路徑至目標路徑
                        //有多條路徑且目標路徑已經與其他路徑相連，則執行延伸路徑
                        if ((n_i_type[linked_n_idx] == -1 && e_i_type == 1) ||
                            (n_i_type[linked_n_idx] == 2 && e_i_type != 0))
                        {
                            //判斷原圖位置和作圖位置是否差異過大
                            bool uselast = false;
                            // Compares the gap between the outer and extended rewritten starts
                            // with twice their original gap. For example, if the target's starts
                            // were 3 apart, a rewritten gap above 6 triggers bridging curves.
                            PointF c_n_p = new PointF((float)n_CP_Intersect[linked_n_idx][0].X, (float)n_CP_Intersect[linked_n_idx][0].Y);
                            PointF c_next_BCs = new PointF((float)e_next_BCs[0].X, (float)e_next_BCs[0].Y);
                            if (GetTwoPointDistance(c_n_p, c_next_BCs) >
                                2 * GetTwoPointDistance(Intersect_BCs[Get_n_idx][0], Extend_BCs[Get_n_idx][0]))
                            {
                                //連接斜率過大狀況，緩和作圖交點
                                PointF[] n_CP1_1 = new PointF[4];
                                PointF[] n_CP2_1 = new PointF[4];

                                // Both bridging curves must succeed; then both originals are left
                                // unchanged and the bridges are queued for insertion after i_idx.
                                // If either fails, the direct rewrite below is used instead.
                                if (funStitchPath_GenOutCurve(L,
                                                            Extend_BCs[i_idx].ToArray(),
                                                            Extend_BCs[Get_n_idx].ToArray(),
                                                            ref n_CP1_1))
                                    if (funStitchPath_GenOutCurve(L,
                                                                Intersect_BCs[i_idx].ToArray(),
                                                                Intersect_BCs[Get_n_idx].ToArray(),
                                                                ref n_CP2_1))
                                    {
                                        link_Idx[i_idx] = Get_n_idx;//暫時相連路徑
                                        n_CP1.Add(n_CP1_1);//記錄新連接用外曲線
                                        n_CP2.Add(n_CP2_1);//記錄新連接用外曲線
                                        _DoneIdx.Add(i_idx);//建立曲線交點計算完畢編號

                                        uselast = true;
                                    }
                            }

                            // The direct rewrite replaces the current and target curves in both
                            // lists with their connected versions.
                            if (!uselast)//連接斜率過大異常終止
                            {
                                link_Idx[i_idx] = Get_n_idx;//暫時相連路徑

                                Intersect_BCs[i_idx] = new List<PointF>(n_CP_Extend[linked_n_idx]);
                                Intersect_BCs[Get_n_idx] = new List<PointF>(n_CP_Intersect[linked_n_idx]);
                                Extend_BCs[i_idx] = new List<PointF>(e_n_P);
                                Extend_BCs[Get_n_idx] = new List<PointF>(e_next_BCs);
                            }

                            // Both ends of the join are marked so later scans treat them as fixed.
                            if (!_AddCurveIdx.Contains(i_idx))
                                _AddCurveIdx.Add(i_idx);//建立曲線交點新增路徑編號，避免重複判斷
                            if (!_AddCurveIdx.Contains(Get_n_idx))
                                _AddCurveIdx.Add(Get_n_idx);//建立曲線交點新增路徑編號，避免重複判斷

                            // I_P1 and I_P2 each grow by one point per accepted join, including
                            // bridged joins where the curves themselves were not rewritten.
                            I_P1.Add(n_P[linked_n_idx]);
                            I_P2.Add(e_next_BCs[0]);

                            // Marks the curves strictly between the two joined indices as skipped.
                            // For a backward join, the range wraps: with 10 curves, i_idx = 8 and
                            // target 2, curves 9, 0 and 1 are skipped.
                            if (Get_n_idx > i_idx)
                            {
                                for (int j = i_idx + 1; j < Get_n_idx; j++)
                                    if (!SkipIdx.Contains(j))
                                        SkipIdx.Add(j);//略過指定路線
                            }
                            else
                            {
                                for (int j = i_idx + 1; j < Intersect_BCs.Count; j++)
                                    if (!SkipIdx.Contains(j))
                                        SkipIdx.Add(j);//略過指定路線

                                for (int j = 0; j < Get_n_idx; j++)
                                    if (!SkipIdx.Contains(j))
                                        SkipIdx.Add(j);//略過指定路線
                            }

                            // Processing continues from the target when it lies ahead and the
                            // shape is closed or the target is not the last curve; a backward join
                            // ends the walk. In a do-while, continue goes to the loop test, so
                            // i_idx++ is skipped.
                            if (Get_n_idx >= i_idx && (IsClosed || Get_n_idx < Intersect_BCs.Count - 1))
                            {
                                i_idx = Get_n_idx;
                                continue;
                            }
                            else
                                break;
                        }
                    }

                    i_idx++;
                } while (i_idx < Intersect_BCs.Count);

                //更新曲線
                if (_DoneIdx.Count > 0)
                {
                    // i_idx only moves forward, so _DoneIdx is ascending. Inserting from the end
                    // keeps lower indices valid: with {2,5}, the bridge goes in at 6 first and
                    // then at 3.
                    for (int j = _DoneIdx.Count - 1; j >= 0; j--)
                    {
                        i_idx = _DoneIdx[j];
                        // A bridge after the last original curve is appended to the end of the
                        // list.
                        if (i_idx == N - 1)
                        {
                            Extend_BCs.Add(ConvertToPointFList(n_CP1[j]));
                            Intersect_BCs.Add(ConvertToPointFList(n_CP2[j]));
                        }
                        else
                        {
                            Extend_BCs.Insert(i_idx + 1, ConvertToPointFList(n_CP1[j]));
                            Intersect_BCs.Insert(i_idx + 1, ConvertToPointFList(n_CP2[j]));
                        }
                    }
                }

                // true is returned even when no join was made.
                return true;
            }
            catch
            {
                return false;
            }

        }



        /// <summary>
        /// 計算外曲線與外延伸曲線交接點,若超過外延伸曲線設定長度,則延伸外延伸和外曲線後，產生新中介曲線(公切線效果）
        /// </summary>
        /// <param name="L">外延伸曲線延伸長度</param>
        /// <param name="CornerP">角點</param>
        /// <param name="preCP">前一曲線</param>
        /// <param name="nexCP">下一曲線</param>
        /// <param name="I">交點</param>
        /// <param name="n_CP">公切線效果曲線</param>
        /// <returns></returns>
        internal static bool funStitchPath_GenOutCurve(float L, PointF CornerP, PointF[] preCP, PointF[] nexCP,
                                                      ref PointF I, ref PointF[] n_CP)
        {
            // n_CP must be a caller-supplied array of at least four points; it is written in
            // place, and a shorter array makes the method return false.
            try
            {
                bool reqiterate = false;

                I = PointF.Empty;
                // Intersects the end tangent line of preCP (points 2 to 3) with the start tangent
                // line of nexCP (points 0 to 1); a returned PointF.Empty is treated as no
                // intersection.
                if (preCP[3].X != nexCP[0].X || preCP[3].Y != nexCP[0].Y)
                    I = GetIntersection(preCP[2], preCP[3], nexCP[0], nexCP[1]);

                if (I == PointF.Empty)//沒有交點，尋找兩曲線段落最近端點，重新計算
                    reqiterate = true;
                else
                {
                    //直接計算交點
                    n_CP[0] = new PointF(preCP[3].X, preCP[3].Y);
                    // Both inner control points sit on the tangent intersection, so the new curve
                    // bends toward the corner between the two curves.
                    n_CP[1] = new PointF(I.X, I.Y);
                    n_CP[2] = new PointF((float)I.X, (float)I.Y);
                    n_CP[3] = new PointF(nexCP[0].X, nexCP[0].Y);

                    // The point at fraction 0.5 of the new curve is compared with CornerP to judge
                    // how far the bend strays.
                    PointF n_M = PointOfFraction(0.5f, n_CP);

                    //判斷作圖交點是否過遠（大於兩倍外曲線長度）
                    double D = GetTwoPointDistance(n_M, CornerP);
                    // With L = 5, a distance of 12 is at least 10, so the tangent fallback is used
                    // instead.
                    if (D >= 2 * L)
                        reqiterate = true;
                    else
                        return true;
                }

                // The fallback places each control point 4/3 * L along the unit tangent. With L =
                // 3, the controls sit 4 units past preCP's end and 4 units before nexCP's start.
                if (reqiterate)
                {
                    //無法計算交點
                    PointF S1 = new PointF(preCP[3].X - preCP[2].X, preCP[3].Y - preCP[2].Y);
                    PointF S2 = new PointF(nexCP[1].X - nexCP[0].X, nexCP[1].Y - nexCP[0].Y);

                    PointF S1_Vector, S2_Vector;
                    S1_Vector = new PointF();
                    S2_Vector = new PointF();

                    // A zero-length tangent gives 0/0 in float arithmetic, so the coordinates
                    // become NaN rather than throwing.
                    S1_Vector.X = S1.X / System.Convert.ToSingle(System.Math.Sqrt(S1.X * S1.X + S1.Y * S1.Y));
                    S1_Vector.Y = S1.Y / System.Convert.ToSingle(System.Math.Sqrt(S1.X * S1.X + S1.Y * S1.Y));
                    S2_Vector.X = S2.X / System.Convert.ToSingle(System.Math.Sqrt(S2.X * S2.X + S2.Y * S2.Y));
                    S2_Vector.Y = S2.Y / System.Convert.ToSingle(System.Math.Sqrt(S2.X * S2.X + S2.Y * S2.Y));

                    //四點屬性決定
                    n_CP[0] = new PointF(preCP[3].X, preCP[3].Y);
                    n_CP[3] = new PointF(nexCP[0].X, nexCP[0].Y);
                    n_CP[1] = new PointF((float)((1.0 + 1.0 / 3.0) * L) * S1_Vector.X + n_CP[0].X,
                                         (float)((1.0 + 1.0 / 3.0) * L) * S1_Vector.Y + n_CP[0].Y);
                    n_CP[2] = new PointF((float)(-(1.0 + 1.0 / 3.0) * L) * S2_Vector.X + n_CP[3].X,
                                         (float)(-(1.0 + 1.0 / 3.0) * L) * S2_Vector.Y + n_CP[3].Y);
                    // false here still means n_CP holds a usable fallback curve, so callers cannot
                    // read false as "n_CP untouched".
                    return false;
                }

                throw new Exception("無法找到外曲線延伸交點");
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 不考慮是否相連，延伸外延伸曲線長度到外曲線，產生新中介曲線(公切線效果）
        /// </summary>
        /// <param name="L">外延伸曲線延伸長度</param>
        /// <param name="preCP">前曲線</param>
        /// <param name="nexCP">後曲線</param>
        /// <param name="n_CP">公切線效果曲線</param>
        /// <returns></returns>
        internal static bool funStitchPath_GenOutCurve(float L, PointF[] preCP, PointF[] nexCP, ref PointF[] n_CP)
        {
            // Builds the same 4/3 * L tangent-following curve as the fallback above without trying
            // an intersection, and returns true unless an exception occurs, such as arrays shorter
            // than four points.
            try
            {
                //創建線段向量
                PointF S1 = new PointF(preCP[3].X - preCP[2].X, preCP[3].Y - preCP[2].Y);
                PointF S2 = new PointF(nexCP[1].X - nexCP[0].X, nexCP[1].Y - nexCP[0].Y);

                PointF S1_Vector, S2_Vector;
                S1_Vector = new PointF();
                S2_Vector = new PointF();

                S1_Vector.X = S1.X / System.Convert.ToSingle(System.Math.Sqrt(S1.X * S1.X + S1.Y * S1.Y));
                S1_Vector.Y = S1.Y / System.Convert.ToSingle(System.Math.Sqrt(S1.X * S1.X + S1.Y * S1.Y));
                S2_Vector.X = S2.X / System.Convert.ToSingle(System.Math.Sqrt(S2.X * S2.X + S2.Y * S2.Y));
                S2_Vector.Y = S2.Y / System.Convert.ToSingle(System.Math.Sqrt(S2.X * S2.X + S2.Y * S2.Y));

                n_CP[0] = new PointF(preCP[3].X, preCP[3].Y);
                n_CP[3] = new PointF(nexCP[0].X, nexCP[0].Y);
                n_CP[1] = new PointF((float)((1.0 + 1.0 / 3.0) * L) * S1_Vector.X + n_CP[0].X,
                                     (float)((1.0 + 1.0 / 3.0) * L) * S1_Vector.Y + n_CP[0].Y);
                // The minus sign places the second control point behind nexCP's start, against its
                // start tangent, so the curve arrives along that tangent.
                n_CP[2] = new PointF((float)(-(1.0 + 1.0 / 3.0) * L) * S2_Vector.X + n_CP[3].X,
                                     (float)(-(1.0 + 1.0 / 3.0) * L) * S2_Vector.Y + n_CP[3].Y);

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 將一群曲線群組轉換成可圖形路徑
        /// </summary>
        /// <param name="cp">群組曲線</param>
        /// <returns></returns>
        internal static List<PointF> GenBezierPath(List<List<PointF>> cp)
        {
            try
            {
                // Each segment after the first drops the previous last point, so the shared
                // endpoint appears once: two 4-point segments give 7 points. An empty group gives
                // an empty list, and an exception gives null.
                List<PointF> Miter_pt = new List<PointF>();
                for (int i = 0; i < cp.Count; i++)
                {
                    if (i > 0)
                        Miter_pt.RemoveAt(Miter_pt.Count - 1);
                    Miter_pt.AddRange(cp[i]);
                }
                return Miter_pt;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Chains ControlPoint segments with PointsAppend, then requires 3k + 1 points, as a chain
        /// of cubic segments has: 7 passes, 8 throws.
        /// </summary>
        internal static List<ControlPoint> funLinkPointList(List<List<ControlPoint>> beziers)
        {
            try
            {
                List<ControlPoint> result = new List<ControlPoint>();
                for (int idx = 0; idx < beziers.Count; idx++)
                    result = PointsAppend(result, beziers[idx]);
                int r = 0;
                // An empty input leaves 0 points, so -1 % 3 is -1 in C#, which fails the check and
                // throws.
                System.Math.DivRem(result.Count - 1, 3, out r);

                if (r == 0)
                    return result;

                throw new Exception("Error!");
            }
            catch (Exception ex)
            {
                // The rethrow keeps only the message with a method prefix; the inner exception is
                // not attached.
                throw new Exception("funLinkPointList:" + ex.Message);
            }
        }

        /// <summary>
        /// 連結曲線端點位置
        /// </summary>
        /// <param name="beziers">群組曲線</param>
        /// <returns></returns>
        public static List<PointF> funLinkPointList(List<List<PointF>> beziers)
        {
            // Same chaining and 3k + 1 count check as the ControlPoint version, for PointF
            // segments.
            List<PointF> result = new List<PointF>();
            try
            {

                for (int idx = 0; idx < beziers.Count; idx++)
                    result = PointsAppend(result, beziers[idx]);
                int r = 0;
                System.Math.DivRem(result.Count - 1, 3, out r);

                if (r == 0)
                    return result;

                throw new Exception("Error!");
            }
            catch (Exception ex)
            {
                throw new Exception("funLinkPointList:" + ex.Message);
            }
        }

        /// <summary>
        /// 連結曲線端點位置
        /// </summary>
        /// <param name="sp">群組Vertor2i</param>
        /// <returns></returns>
        public static List<Point> funLinkPointList(List<List<Point>> sp)
        {
            // Chains integer point lists without any count check, so any total is accepted.
            List<Point> result = new List<Point>();
            try
            {
                for (int idx = 0; idx < sp.Count; idx++)
                    result = PointsAppend(result, sp[idx]);
                return result;
            }
            catch (Exception ex)
            {
                throw new Exception("funLinkPointList:" + ex.Message);
            }
        }

        /// <summary>
        /// 將一點位數列進行平面化
        /// </summary>
        /// <param name="points">多維度依序點位數列</param>
        /// <returns>二維度依序點位數列</returns>
        public static List<PointF> PointsMerge(List<List<PointF>> points)
        {
            // Same chaining as funLinkPointList, but without the count check or exception
            // wrapping.
            List<PointF> c_points = new List<PointF>();
            for (int i = 0; i < points.Count; i++)
                c_points = PointsAppend(c_points, points[i]);
            return c_points;
        }

        /// <summary>
        /// 將一點位數列進行平面化
        /// </summary>
        /// <param name="points">多維度依序點位數列</param>
        /// <returns>二維度依序點位數列</returns>
        public static List<PointF> PointsMerge(List<List<ControlPoint>> points)
        {
            // Chains in ControlPoint form first and converts to PointF only once at the end.
            List<ControlPoint> c_points = new List<ControlPoint>();
            for (int i = 0; i < points.Count; i++)
                c_points = PointsAppend(c_points, points[i]);
            return ConvertToPointFList(c_points);
        }

        /// <summary>
        /// 減少多邊形對應圖形鋸齒狀形成之PointF
        /// </summary>
        /// <param name="lines">輸入圖形對應多邊形</param>
        /// <returns></returns>
        public static List<PointF> PointsReduce(PointF[] lines)
        {
            // Keeps the first point, the last point and each interior point where the slope turns.
            // A single input point comes back twice.
            List<PointF> L = new List<PointF>();
            if (lines.Length == 0) return L;

            L.Add(new PointF(lines[0].X, lines[0].Y));
            double sl = double.NaN;
            for (int i = 1; i < lines.Length; i++)
            {
                // Coordinates are rounded to 2 decimals before the slope is taken, so small jitter
                // between pixels does not count as a turn.
                PointF p1 = new PointF(float.Parse(lines[i - 1].X.ToString("0.00")), float.Parse(lines[i - 1].Y.ToString("0.00")));//左端點
                PointF p2 = new PointF(float.Parse(lines[i].X.ToString("0.00")), float.Parse(lines[i].Y.ToString("0.00")));//右端點
                double s = ConvertToSlope(p1, p2);//斜率
                // The first segment only seeds sl. Later, a turn is recorded when the slopes
                // differ after rounding to 2 decimals. For example, if segments 1 and 2 match but
                // segment 3 differs, point 2 is kept.
                if (i > 1)
                {
                    if (sl.ToString("0.00") != s.ToString("0.00") && !double.IsNaN(s))//相鄰兩線段斜率不相等，表示為圖形轉折
                        L.Add(new PointF(lines[i - 1].X, lines[i - 1].Y));
                }

                // A NaN slope never marks a turn and does not replace the previous slope, so the
                // next segment is compared with the last real slope.
                if (!double.IsNaN(s))
                    sl = s;
            }
            L.Add(new PointF(lines[lines.Length - 1].X, lines[lines.Length - 1].Y));

            return L;
        }

        /// <summary>
        /// 將多邊形曲線由貝茲曲線群組獨立出曲線段落後，將直線去除多餘段落
        /// </summary>
        /// <param name="BCs">輸入圖形對應多邊形</param>
        /// <returns></returns>
        public static List<PointF> PointsReduceForBeziers(List<PointF> BCs)
        {
            // BCs is a chain of cubic segments, where segment i occupies BCs[3i] to BCs[3i + 3].
            // Any exception returns the input list itself unchanged.
            try
            {

                List<PointF> L = new List<PointF>();

                List<double> LineSlope = new List<double>();
                // One flag and one slope per segment; GetRange below relies on BCs holding at
                // least 3 * IsLine.Count + 1 points.
                List<bool> IsLine = CheckBeziersAreLines(BCs, out LineSlope);

                int i = 0;
                int link_s_idx, link_e_idx;
                link_s_idx = link_e_idx = -1;
                // An empty IsLine still enters the loop once, throws on IsLine[0] and ends in the
                // catch, returning BCs.
                do
                {
                    bool newlink = false;
                    // Consecutive line segments are grouped into a run that ends at a slope
                    // change, a non-line next segment, or the last segment.
                    if (IsLine[i])//是線段
                    {
                        //開頭
                        if (link_s_idx == -1)
                            link_s_idx = link_e_idx = i;

                        //判斷下一段線段是否和本落段同一斜率
                        if (i + 1 < IsLine.Count)
                        {
                            if (IsLine[i + 1])
                            {
                                //斜率不同，確定目前線段開始-結束範圍
                                if (LineSlope[i] != LineSlope[i + 1])
                                    newlink = true;
                                else
                                {
                                    //若下一線段是斜率相同，但下一條線搖頭轉向，也需要另外計算線段長度確切範圍
                                    float x1, x2, y1, y2;

                                    List<PointF> List_c1 = BCs.GetRange(i * 3, 4);
                                    List<PointF> List_c2 = BCs.GetRange((i + 1) * 3, 4);

                                    x1 = List_c1[0].X - List_c1[3].X;
                                    y1 = List_c1[0].Y - List_c1[3].Y;
                                    x2 = List_c2[0].X - List_c2[3].X;
                                    y2 = List_c2[0].Y - List_c2[3].Y;

                                    // Equal slopes with opposite signs in the x or y deltas mean
                                    // the line doubles back, so the run is cut there.
                                    if (x1 * x2 < 0 || y1 * y2 < 0)
                                        newlink = true;
                                }
                            }
                            else
                                newlink = true;
                        }
                        else
                            newlink = true;

                        // The run's end is updated after the cut decision, so the current segment
                        // is always included in the run it closes.
                        link_e_idx = i;
                    }
                    else//close by link line range
                    {
                        // Non-line segments pass through unchanged; a pending line run is always
                        // closed first, because the previous line saw this segment was not a line.
                        L = PointsAppend(L, BCs.GetRange(i * 3, 4));
                    }

                    if (newlink && link_s_idx >= 0 && link_e_idx >= 0 && link_s_idx <= link_e_idx)
                    {
                        // A run of one segment is kept as it is; longer runs collapse to one
                        // segment from the run's start to its end.
                        if (link_s_idx == link_e_idx)
                            L = PointsAppend(L, BCs.GetRange(link_s_idx * 3, 4));
                        else
                        {
                            PointF s_p = BCs[link_s_idx * 3];//開始點
                            PointF e_p = BCs[(link_e_idx + 1) * 3];//結束點
                            // Both controls use the point from GetMiddlePoint of the run's start
                            // and end, making the merged segment straight.
                            PointF m_p = GetMiddlePoint(s_p, e_p);

                            List<PointF> line = new List<PointF>();
                            line.Add(s_p);
                            line.Add(m_p);
                            line.Add(m_p);
                            line.Add(e_p);

                            L = PointsAppend(L, line);
                        }

                        // Resetting to -1 lets the next line segment open a new run.
                        link_s_idx = link_e_idx = -1;
                    }

                    i++;
                } while (i < IsLine.Count);

                return L;
            }
            catch
            {
                return BCs;
            }

        }

        /// <summary>
        /// 選擇獲得兩群曲線內較大的那一個
        /// </summary>
        /// <param name="n_CP1">群組曲線1</param>
        /// <param name="n_CP2">群組曲線2</param>
        /// <returns></returns>
        public static List<PointF> GetBiggerOffsetBeziers(List<List<PointF>> n_CP1, List<List<PointF>> n_CP2)
        {
            List<PointF> L = new List<PointF>();

            try
            {
                // The segment points, controls included, are used as polygon vertices; each
                // outline becomes a closed Region.
                System.Drawing.Drawing2D.GraphicsPath g_1 = new System.Drawing.Drawing2D.GraphicsPath();
                List<PointF> List_PointF = PointsMerge(n_CP1);
                g_1.AddPolygon(List_PointF.ToArray());
                g_1.CloseFigure();
                Region r_1 = new Region(g_1);

                List<PointF> List_PointF2 = PointsMerge(n_CP2);
                // Reset clears the first polygon so the same path object builds the second region.
                g_1.Reset();
                g_1.AddPolygon(List_PointF2.ToArray());
                g_1.CloseFigure();
                Region r_2 = new Region(g_1);

                // The bitmap exists only to supply a Graphics for Region.GetBounds.
                Bitmap _bitmap = new Bitmap(2000, 2000);
                Graphics g = Graphics.FromImage(_bitmap);

                //surface為大的
                if (r_1.GetBounds(g).Width < r_2.GetBounds(g).Width &&
                    r_1.GetBounds(g).Height < r_2.GetBounds(g).Height)
                    L = new List<PointF>(List_PointF2);
                else
                    L = new List<PointF>(List_PointF);

                g.Dispose(); _bitmap.Dispose(); r_1.Dispose(); r_2.Dispose(); g_1.Dispose();
                return L;
            }
            catch
            {
                // An exception before the choice returns an empty list.
                return L;
            }
        }

        /// <summary>
        /// 選擇獲得兩群曲線內較大的那一個
        /// </summary>
        /// <param name="n_CP1">群組曲線1</param>
        /// <param name="n_CP2">群組曲線2</param>
        /// <returns></returns>
        public static List<PointF> GetBiggerOffsetBeziers(List<PointF> n_CP1, List<PointF> n_CP2)
        {
            // Same comparison as the grouped version, using the given point lists directly and
            // returning a copy of the chosen one.
            List<PointF> L = new List<PointF>();

            try
            {
                System.Drawing.Drawing2D.GraphicsPath g_1 = new System.Drawing.Drawing2D.GraphicsPath();
                g_1.AddPolygon(n_CP1.ToArray());
                g_1.CloseFigure();
                Region r_1 = new Region(g_1);

                g_1.Reset();
                g_1.AddPolygon(n_CP2.ToArray());
                g_1.CloseFigure();
                Region r_2 = new Region(g_1);

                Bitmap _bitmap = new Bitmap(2000, 2000);
                Graphics g = Graphics.FromImage(_bitmap);

                //surface為大的
                if (r_1.GetBounds(g).Width < r_2.GetBounds(g).Width &&
                    r_1.GetBounds(g).Height < r_2.GetBounds(g).Height)
                    L = new List<PointF>(n_CP2);
                else
                    L = new List<PointF>(n_CP1);

                g.Dispose(); _bitmap.Dispose(); r_1.Dispose(); r_2.Dispose(); g_1.Dispose();
                return L;
            }
            catch
            {
                return L;
            }
        }

        /// <summary>
        /// 選擇獲得兩群曲線內較小的那一個
        /// </summary>
        /// <param name="n_CP1">群組曲線1</param>
        /// <param name="n_CP2">群組曲線2</param>
        /// <returns></returns>
        public static List<PointF> GetSmallerOffsetBeziers(List<List<PointF>> n_CP1, List<List<PointF>> n_CP2)
        {
            // Flattens both groups with PointsMerge and compares bounding boxes as the
            // larger-outline version does, but keeps the opposite choice.
            List<PointF> L = new List<PointF>();

            try
            {
                System.Drawing.Drawing2D.GraphicsPath g_1 = new System.Drawing.Drawing2D.GraphicsPath();
                List<PointF> List_PointF = PointsMerge(n_CP1);
                g_1.AddPolygon(List_PointF.ToArray());
                g_1.CloseFigure();
                Region r_1 = new Region(g_1);

                List<PointF> List_PointF2 = PointsMerge(n_CP2);
                g_1.Reset();
                g_1.AddPolygon(List_PointF2.ToArray());
                g_1.CloseFigure();
                Region r_2 = new Region(g_1);

                Bitmap _bitmap = new Bitmap(2000, 2000);
                Graphics g = Graphics.FromImage(_bitmap);

                //surface為大的
                if (r_1.GetBounds(g).Width < r_2.GetBounds(g).Width &&
                    r_1.GetBounds(g).Height < r_2.GetBounds(g).Height)
                    L = new List<PointF>(List_PointF);
                else
                    L = new List<PointF>(List_PointF2);

                g.Dispose(); _bitmap.Dispose(); r_1.Dispose(); r_2.Dispose(); g_1.Dispose();
                return L;
            }
            catch
            {
                return L;
            }
        }

        /// <summary>
        /// 選擇獲得兩群曲線內較小的那一個
        /// </summary>
        /// <param name="n_CP1">群組曲線1</param>
        /// <param name="n_CP2">群組曲線2</param>
        /// <returns></returns>
        public static List<PointF> GetSmallerOffsetBeziers(List<PointF> n_CP1, List<PointF> n_CP2)
        {
            // Same smaller-outline choice on plain point lists, returning a copy; an exception
            // before the choice returns an empty list.
            List<PointF> L = new List<PointF>();

            try
            {
                System.Drawing.Drawing2D.GraphicsPath g_1 = new System.Drawing.Drawing2D.GraphicsPath();
                g_1.AddPolygon(n_CP1.ToArray());
                g_1.CloseFigure();
                Region r_1 = new Region(g_1);

                g_1.Reset();
                g_1.AddPolygon(n_CP2.ToArray());
                g_1.CloseFigure();
                Region r_2 = new Region(g_1);

                Bitmap _bitmap = new Bitmap(2000, 2000);
                Graphics g = Graphics.FromImage(_bitmap);

                //surface為大的
                if (r_1.GetBounds(g).Width < r_2.GetBounds(g).Width &&
                    r_1.GetBounds(g).Height < r_2.GetBounds(g).Height)
                    L = new List<PointF>(n_CP1);
                else
                    L = new List<PointF>(n_CP2);
                g.Dispose(); _bitmap.Dispose(); r_1.Dispose(); r_2.Dispose(); g_1.Dispose();
                return L;
            }
            catch
            {
                return L;
            }
        }
    }
}
