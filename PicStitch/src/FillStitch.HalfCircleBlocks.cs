/*
 * Builds the half-circle blocks of a fill stitch from the cut points where TAN lines cross the
 * outlines in CPs. funSortEdgeCutPoints gathers the cut knots on each outline index and orders
 * them by GetDrawPosition. This gives the Edge_Cut_points lists that the other methods index by
 * outline. funCB_PreCheckHalfCircleBlock walks one such list and hands neighbouring knots of the
 * same TAN line to funCB_GenHalfCircleBlock, which decides on which side of the outline the block
 * lies: first by counting other crossings, and when that gives 0, by a bitmap region test. Each
 * block built raises PassCount on the knots it spans, and funValidCutNodeAndLine reads those
 * counts, so blocks made earlier limit the ones made later; the two funCombineTwoTANLine overloads
 * merge the knots of two TAN lines while keeping each line's seven per-knot lists aligned by
 * index.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;

namespace PicStitch
{
    public partial class FillStitch : BlockStitch
    {
        #region 合併兩條線段
        /// <summary>
        /// 合併兩條線段, 如果某一條線段只有一個interect點, 則在此interect點保留合併點
        ///                如果線段有兩個以上的interect點, 則需要先判斷交集點跟誰一樣, 再從交集點的一邊選擇能合併的合併點
        /// </summary>
        private Boolean funCombineTwoTANLine(int sidx1, int lidx1, int sidx2, int lidx2, double S, double normal_S, ref TAN_line PLine, List<List<TAN_point>> TAN_points)
        {
            // Each TAN_line keeps seven lists (CPs_Idx, CP_Idx, CP_t, cut_knots, illegal_count,
            // IsTANPoint, PassCount) that must stay the same length, with index k describing one
            // knot in all of them. The result is a new line in PLine, but the removals and the TAN
            // point added below also change the lists of the input lines in TAN_points. Returns
            // true whenever nothing throws; any exception is rethrown with the method name
            // prefixed.
            try
            {
                TAN_line TAN_L1, TAN_L2;            //用來操作被修改的線段
                TAN_point TAN_point1, TAN_point2;   //要被修改的線段
                PointF cutpoint1, temp_point1, temp_point2;
                TAN_line keep_line, del_line;
                List<NodeInBC> Nodes_BC;

                TAN_L1 = TAN_points[sidx1][lidx1].TAN_line;
                TAN_L2 = TAN_points[sidx2][lidx2].TAN_line;
                TAN_point1 = TAN_points[sidx1][lidx1];
                TAN_point2 = TAN_points[sidx2][lidx2];
                #region 檢查起始端是否有重點
                // Drops from TAN_L2 each knot that matches a TAN_L1 knot both by position under
                // the "00" comparison format and by outline index. If the dropped knot was a TAN
                // point, the surviving TAN_L1 knot takes that flag. j runs downward so RemoveAt
                // never shifts a knot not yet visited.
                for (int i = 0; i < TAN_L1.cut_knots.Count; i++)
                {
                    for (int j = (TAN_L2.cut_knots.Count - 1); j >= 0; j--)
                    {
                        if (clsFunction.IsTheSamePoint(TAN_L1.cut_knots[i], TAN_L2.cut_knots[j], "00"))
                        {
                            if (TAN_L1.CPs_Idx[i] == TAN_L2.CPs_Idx[j])
                            {
                                if (TAN_L2.IsTANPoint[j])
                                    TAN_L1.IsTANPoint[i] = true;
                                TAN_L2.CPs_Idx.RemoveAt(j);
                                TAN_L2.CP_Idx.RemoveAt(j);
                                TAN_L2.CP_t.RemoveAt(j);
                                TAN_L2.cut_knots.RemoveAt(j);
                                TAN_L2.illegal_count.RemoveAt(j);
                                TAN_L2.IsTANPoint.RemoveAt(j);
                                TAN_L2.PassCount.RemoveAt(j);
                            }
                        }
                    }
                }
                #endregion
                // When deduplication has emptied exactly one line, the result is a copy of the
                // other, with no sorting and no TAN point insertion.
                if ((TAN_L1.cut_knots.Count > 0) && (TAN_L2.cut_knots.Count == 0))
                {
                    PLine = new TAN_line(TAN_L1);
                    return true;
                }
                else if ((TAN_L1.cut_knots.Count == 0) && (TAN_L2.cut_knots.Count > 0))
                {
                    PLine = new TAN_line(TAN_L2);
                    return true;
                }
                // A line left with a single knot is kept and the other becomes del_line, with
                // TAN_L1 preferred when both have one; in these cases no TAN point is added.
                if (TAN_L1.cut_knots.Count == 1)//先留有一個點的線段
                {
                    keep_line = TAN_L1;
                    del_line = TAN_L2;
                }
                else if (TAN_L2.cut_knots.Count == 1)
                {
                    keep_line = TAN_L2;
                    del_line = TAN_L1;
                }
                else
                {
                    #region 找出最靠近TAN_L1要插入TAN_L2的那邊端點
                    // With two or more knots on each line, the line whose first knot lies nearer
                    // to TAN_point1.P is kept, and ties keep TAN_L2. That line's own TAN point is
                    // then either flagged on an existing knot matching under "0.00", or appended
                    // with illegal_count and PassCount at 0. For example, first knots at distances
                    // 4 and 7 from TAN_point1.P keep TAN_L1 and ensure TAN_point1.P is on it.
                    cutpoint1 = TAN_points[sidx1][lidx1].P;

                    temp_point1 = TAN_L1.cut_knots[0];
                    temp_point2 = TAN_L2.cut_knots[0];

                    if (clsFunction.GetTwoPointDistance(temp_point1, cutpoint1) >= clsFunction.GetTwoPointDistance(temp_point2, cutpoint1))
                    {
                        del_line = TAN_L1;
                        keep_line = TAN_L2;
                        Boolean ispoint_exist = false;
                        for (int i = 0; i < keep_line.cut_knots.Count; i++)
                        {
                            if (clsFunction.IsTheSamePoint(keep_line.cut_knots[i], TAN_point2.P, "0.00"))
                            {
                                keep_line.IsTANPoint[i] = true;
                                ispoint_exist = true;
                                break;
                            }
                        }
                        if (!ispoint_exist)
                        {
                            keep_line.CPs_Idx.Add(TAN_point2.CPs_Idx);
                            keep_line.CP_Idx.Add(TAN_point2.CP_Idx);
                            keep_line.CP_t.Add(TAN_point2.CP_t);
                            keep_line.cut_knots.Add(TAN_point2.P);
                            keep_line.illegal_count.Add(0);
                            keep_line.IsTANPoint.Add(true);
                            keep_line.PassCount.Add(0);
                        }
                    }
                    else
                    {
                        del_line = TAN_L2;
                        keep_line = TAN_L1;
                        Boolean ispoint_exist = false;
                        for (int i = 0; i < keep_line.cut_knots.Count; i++)
                        {
                            if (clsFunction.IsTheSamePoint(keep_line.cut_knots[i], TAN_point1.P, "0.00"))
                            {
                                keep_line.IsTANPoint[i] = true;
                                ispoint_exist = true;
                                break;
                            }
                        }
                        if (!ispoint_exist)
                        {
                            keep_line.CPs_Idx.Add(TAN_point1.CPs_Idx);
                            keep_line.CP_Idx.Add(TAN_point1.CP_Idx);
                            keep_line.CP_t.Add(TAN_point1.CP_t);
                            keep_line.cut_knots.Add(TAN_point1.P);
                            keep_line.illegal_count.Add(0);
                            keep_line.IsTANPoint.Add(true);
                            keep_line.PassCount.Add(0);
                        }

                    }
                    #endregion
                }
                // Gathers every knot of both lines with its outline index, segment index,
                // parameter and TAN flag, so they can be reordered together and copied back in one
                // pass.
                Nodes_BC = new List<NodeInBC>();
                for (int i = 0; i < keep_line.cut_knots.Count; i++)
                    Nodes_BC.Add(new NodeInBC(keep_line.CPs_Idx[i], keep_line.CP_Idx[i], keep_line.CP_t[i], keep_line.cut_knots[i], keep_line.IsTANPoint[i]));
                for (int i = 0; i < del_line.cut_knots.Count; i++)
                    Nodes_BC.Add(new NodeInBC(del_line.CPs_Idx[i], del_line.CP_Idx[i], del_line.CP_t[i], del_line.cut_knots[i], del_line.IsTANPoint[i]));

                #region 使結果的線段是依循著方向排序, 否則縫線會亂織
                // S selects the sort direction: 0 gives one pass along (1,0) and infinity one pass
                // along (0,1). Other slopes get a (1,0) pass whose result is passed to a second
                // pass, along (0,1) for positive S and (0,-1) for negative S.
                if (S == 0d)
                    Nodes_BC = clsFunction.LinePonitsSorted(1f, 0f, Nodes_BC);     //垂直於 x軸
                else if (double.IsInfinity(S))
                    Nodes_BC = clsFunction.LinePonitsSorted(0f, 1f, Nodes_BC);     //垂直於y軸
                else if (S > 0d)
                {
                    Nodes_BC = clsFunction.LinePonitsSorted(1f, 0f, Nodes_BC);     //垂直於 x軸
                    Nodes_BC = clsFunction.LinePonitsSorted(0f, 1f, Nodes_BC);     //垂直於y軸
                }
                else
                {
                    Nodes_BC = clsFunction.LinePonitsSorted(1f, 0f, Nodes_BC);     //垂直於 x軸
                    Nodes_BC = clsFunction.LinePonitsSorted(0f, -1f, Nodes_BC);    //垂直於y軸
                }
                #endregion
                #region 合併的交集點的選擇修正, 因為有時候選擇的合併點是不能組成新的封閉區域
                // Runs only when both lines keep at least two knots. If the first two sorted nodes
                // lie within 3 units and are exactly the first knots of keep_line and del_line,
                // the second is dropped; the same test at the tail drops the second-to-last.
                // Example, with the TAN point already among the knots: keep A(0,0),B(10,0) and del
                // C(1,0),D(11,0) sorted as A,C,B,D; A and C are 1 apart so C goes, then B and D
                // are 1 apart so B goes, leaving A,D.
                if ((keep_line.cut_knots.Count >= 2) && (del_line.cut_knots.Count >= 2) && (Nodes_BC.Count >= 4))
                {
                    PointF Kpoints1, Kpoints2, Dpoints1, Dpoints2;
                    Kpoints1 = keep_line.cut_knots[0];
                    Kpoints2 = del_line.cut_knots[0];
                    Dpoints1 = Nodes_BC[0].P;
                    Dpoints2 = Nodes_BC[1].P;
                    if (clsFunction.GetTwoPointDistance(Dpoints1, Dpoints2) <= 3d)
                    {
                        if ((clsFunction.IsTheSamePoint(Dpoints1, Kpoints1, "") && clsFunction.IsTheSamePoint(Dpoints2, Kpoints2, ""))
                            || (clsFunction.IsTheSamePoint(Dpoints1, Kpoints2, "") && clsFunction.IsTheSamePoint(Dpoints2, Kpoints1, "")))
                            Nodes_BC.RemoveAt(1);
                    }

                    Kpoints1 = keep_line.cut_knots[keep_line.cut_knots.Count - 1];
                    Kpoints2 = del_line.cut_knots[del_line.cut_knots.Count - 1];
                    Dpoints1 = Nodes_BC[Nodes_BC.Count - 2].P;
                    Dpoints2 = Nodes_BC[Nodes_BC.Count - 1].P;
                    if (clsFunction.GetTwoPointDistance(Dpoints1, Dpoints2) <= 3d)
                    {
                        if ((clsFunction.IsTheSamePoint(Dpoints1, Kpoints1, "") && clsFunction.IsTheSamePoint(Dpoints2, Kpoints2, ""))
                            || (clsFunction.IsTheSamePoint(Dpoints1, Kpoints2, "") && clsFunction.IsTheSamePoint(Dpoints2, Kpoints1, "")))
                            Nodes_BC.RemoveAt(Nodes_BC.Count - 2);
                    }
                }
                #endregion
                // The merged line is rebuilt from the sorted nodes with PassCount and
                // illegal_count reset to 0, so counts carried by the inputs are not passed on.
                PLine = new TAN_line(true);
                for (int i = 0; i < Nodes_BC.Count; i++)
                {
                    PLine.CPs_Idx.Add(Nodes_BC[i].CPs_Idx);
                    PLine.CP_Idx.Add(Nodes_BC[i].CP_Idx);
                    PLine.CP_t.Add(Nodes_BC[i].CP_t);
                    PLine.cut_knots.Add(Nodes_BC[i].P);
                    PLine.IsTANPoint.Add(Nodes_BC[i].IsTANPoint);
                    PLine.PassCount.Add(0);
                    PLine.illegal_count.Add(0);
                }
                return true;
            }
            catch (Exception ex)
            { throw new Exception("funCombineTwoTANLine:" + ex.Message); }
        }
        /// <summary>
        /// 合併TAN與Edge_Circle的交點到目前的TAN線段
        /// <remarks>1. 先找到 Delete_TAN_Line 中與 Keep_TAN_Line 相同的點刪除
        ///          2. 然後再合併Delete_TAN_Line 剩餘的點 到 Keep_TAN_Line</remarks>
        /// </summary>
        private Boolean funCombineTwoTANLine(int keep_sidx, int keep_idx, int del_sidx, int del_idx, double S, List<List<TAN_point>> TAN_points)
        {
            // Unlike the other overload, this one edits the keep line in place and makes no new
            // line. It removes duplicates from the delete line, then inserts at most one of its
            // remaining TAN points into the keep line, and returns true only when a point was
            // inserted.
            try
            {
                TAN_line Keep_TAN_Line, Delete_TAN_Line;
                Keep_TAN_Line = TAN_points[keep_sidx][keep_idx].TAN_line;
                Delete_TAN_Line = TAN_points[del_sidx][del_idx].TAN_line;
                double x1, x2;

                #region 檢查起始端是否有重點
                // Duplicates are matched here with the "" comparison format and removed only when
                // the outline index also agrees; j runs backward so removals keep the unvisited
                // indices valid.
                for (int i = 0; i < Keep_TAN_Line.cut_knots.Count; i++)
                {
                    for (int j = (Delete_TAN_Line.cut_knots.Count - 1); j >= 0; j--)
                    {
                        if (clsFunction.IsTheSamePoint(Keep_TAN_Line.cut_knots[i], Delete_TAN_Line.cut_knots[j], ""))
                        {
                            if (Keep_TAN_Line.CPs_Idx[i] == Delete_TAN_Line.CPs_Idx[j])
                            {
                                Delete_TAN_Line.CPs_Idx.RemoveAt(j);
                                Delete_TAN_Line.CP_Idx.RemoveAt(j);
                                Delete_TAN_Line.CP_t.RemoveAt(j);
                                Delete_TAN_Line.cut_knots.RemoveAt(j);
                                Delete_TAN_Line.illegal_count.RemoveAt(j);
                                Delete_TAN_Line.IsTANPoint.RemoveAt(j);
                                Delete_TAN_Line.PassCount.RemoveAt(j);
                            }
                        }
                    }
                }
                #endregion
                #region 合併剩餘的 TAN Line 交點
                // Only knots flagged IsTANPoint are candidates. Each is tested against every
                // consecutive pair of keep-line knots, so a keep line with fewer than two knots
                // never receives a point.
                for (int k = 0; k < TAN_points[del_sidx][del_idx].TAN_line.cut_knots.Count; k++)
                //找出Delete_TAN_Line 每個TAN Line 的交點, 
                {
                    if (TAN_points[del_sidx][del_idx].TAN_line.IsTANPoint[k])
                    {
                        PointF p_del = TAN_points[del_sidx][del_idx].TAN_line.cut_knots[k];
                        for (int m = 1; m < TAN_points[keep_sidx][keep_idx].TAN_line.cut_knots.Count; m++)
                        {
                            PointF p_keep1 = TAN_points[keep_sidx][keep_idx].TAN_line.cut_knots[m - 1];
                            PointF p_keep2 = TAN_points[keep_sidx][keep_idx].TAN_line.cut_knots[m];

                            #region 進行方程式計算
                            // x1 and x2 give the side on which the candidate lies of the line
                            // through each keep knot drawn at slope -1/S; for S 0 this reduces to
                            // x differences and for infinite S to y differences. With S = 1, keep
                            // knots (0,0) and (10,10) and candidate (5,5), x1 = -10 and x2 = 10.
                            if (S == 0d)
                            {
                                x1 = p_del.X - p_keep1.X;
                                x2 = p_del.X - p_keep2.X;
                            }
                            else if (double.IsInfinity(S))
                            {
                                x1 = p_del.Y - p_keep1.Y;
                                x2 = p_del.Y - p_keep2.Y;
                            }
                            else
                            {
                                x1 = ((-1d / S) * (p_del.X - p_keep1.X)) - (p_del.Y - p_keep1.Y);
                                x2 = ((-1d / S) * (p_del.X - p_keep2.X)) - (p_del.Y - p_keep2.Y);
                            }
                            #endregion
                            // A negative product means the candidate falls strictly between the
                            // two keep knots along the S direction, so it is inserted at index m
                            // in all seven lists, carrying its own outline index, segment and
                            // parameter. A candidate level with a keep knot gives 0 and is not
                            // inserted, and the method stops after the first insertion.
                            if ((x1 * x2) < 0d)
                            {
                                TAN_points[keep_sidx][keep_idx].TAN_line.cut_knots.Insert(m, new PointF(p_del.X, p_del.Y));
                                TAN_points[keep_sidx][keep_idx].TAN_line.illegal_count.Insert(m, 0);
                                TAN_points[keep_sidx][keep_idx].TAN_line.IsTANPoint.Insert(m, true);
                                TAN_points[keep_sidx][keep_idx].TAN_line.PassCount.Insert(m, 0);
                                TAN_points[keep_sidx][keep_idx].TAN_line.CPs_Idx.Insert(m, TAN_points[del_sidx][del_idx].TAN_line.CPs_Idx[k]);
                                TAN_points[keep_sidx][keep_idx].TAN_line.CP_Idx.Insert(m, TAN_points[del_sidx][del_idx].TAN_line.CP_Idx[k]);
                                TAN_points[keep_sidx][keep_idx].TAN_line.CP_t.Insert(m, TAN_points[del_sidx][del_idx].TAN_line.CP_t[k]);
                                return true;
                            }
                        }
                    }
                }
                #endregion
                // Reached when no TAN point of the delete line lies between two consecutive keep
                // knots.
                return false;
            }
            catch (Exception ex)
            { throw new Exception("funCombineTwoTANLine:" + ex.Message); }
        }
        #endregion
        #region Half_Circle_Block
        #region 排序每個週圍起始於 Edge_Circle 的交集點
        /// <summary>
        /// 排序每個週圍起始於 Edge_Circle 的交集點
        /// </summary>
        private void funSortEdgeCutPoints(List<List<TAN_point>> TAN_points, ref List<relpeakline> Edge_Cut_points)
        {
            // Appends one relpeakline per outline, so Edge_Cut_points[n] refers to outline n only
            // if the list is empty on entry; funCB_HalfCirclePosRel relies on this when it indexes
            // by outline. The do-while runs its body once even when CPs is empty, adding an entry
            // for outline 0.
            try
            {
                int n, i, j, ltemp, itemp, jtemp;
                TAN_point TAN_P;
                float draw_post_temp;
                n = 0;
                do
                {
                    // A fresh list per outline, filled below and appended even when no knot lies
                    // on that outline.
                    relpeakline PLine = new relpeakline(true);

                    #region 儲存每一個週圍相關線段
                    // Each knot whose outline index equals n is recorded as the triple (i, j, k)
                    // into TAN_points and the line's knot lists. The outer index i is stored in
                    // the field named CPs_Idx, and pos holds GetDrawPosition of the knot's segment
                    // and parameter.
                    for (i = 0; i < TAN_points.Count; i++)
                    {
                        for (j = 0; j < TAN_points[i].Count; j++)
                        {
                            TAN_P = TAN_points[i][j];
                            for (int k = 0; k < TAN_P.TAN_line.cut_knots.Count; k++)
                            {
                                if ((TAN_P.TAN_line.CPs_Idx[k] == n))
                                {
                                    PLine.CPs_Idx.Add(i);
                                    PLine.p_Idx.Add(j);
                                    PLine.c_Idx.Add(k);
                                    PLine.pos.Add(GetDrawPosition(TAN_P.TAN_line.CP_Idx[k], TAN_P.TAN_line.CP_t[k]));
                                }
                            }
                        }
                    }
                    #endregion
                    #region 排序
                    // Exchange sort by pos, ascending, swapping all four parallel lists together;
                    // entries with equal positions may change relative order. For example,
                    // positions 2.0, 0.5, 1.2 end as 0.5, 1.2, 2.0.
                    for (i = 0; i < PLine.CPs_Idx.Count; i++)
                    {
                        for (j = i + 1; j < PLine.CPs_Idx.Count; j++)
                        {
                            if (PLine.pos[i] > PLine.pos[j])
                            {
                                ltemp = PLine.CPs_Idx[i];
                                itemp = PLine.p_Idx[i];
                                jtemp = PLine.c_Idx[i];
                                draw_post_temp = PLine.pos[i];
                                PLine.CPs_Idx[i] = PLine.CPs_Idx[j];
                                PLine.p_Idx[i] = PLine.p_Idx[j];
                                PLine.c_Idx[i] = PLine.c_Idx[j];
                                PLine.pos[i] = PLine.pos[j];
                                PLine.CPs_Idx[j] = ltemp;
                                PLine.p_Idx[j] = itemp;
                                PLine.c_Idx[j] = jtemp;
                                PLine.pos[j] = draw_post_temp;
                            }
                        }
                    }
                    #endregion
                    Edge_Cut_points.Add(PLine);
                    n++;
                } while (n < CPs.Count);
            }
            catch (Exception ex)
            { throw new Exception("funSortEdgeCutPoints:" + ex.Message); }

        }
        #endregion
        #region configure block TAN_lines
        /// <summary>
        /// 掃描每個Zero_peak 的TAN Lines, 找出兩兩直接開始組半圓Block
        /// </summary>
        private void funCB_PreCheckHalfCircleBlock(ref List<childblock> BSections, relpeakline PLine, List<List<TAN_point>> TAN_points, List<relpeakline> Edge_Cut_points)
        {
            // PLine is one outline's sorted entry list from funSortEdgeCutPoints. Two valid
            // entries become a candidate pair only when they belong to the same TAN line and name
            // different knots, and either they are adjacent in PLine or, on the wrap-around check,
            // they are the last valid entry and entry 0.
            try
            {
                #region 檢查組合
                bool has_prev_peak = false;
                bool second_round = false;

                int prev_CPs_Idx = -1;
                int prev_p_Idx = -1;
                int prev_c_Idx = -1;
                int prev_n = -1;
                for (int n = 0; n < PLine.CPs_Idx.Count; n++)
                {
                    TAN_point TAN_P = TAN_points[PLine.CPs_Idx[n]][PLine.p_Idx[n]];

                    #region 假設顯示的 TAN line 剩下 最後一個TAN 點, 則此TAN 點也符合條件之一
                    // Validity is read fresh for each entry, and funCB_GenHalfCircleBlock raises
                    // PassCount on success, so a block built from one pair can disqualify knots of
                    // later pairs in the same walk.
                    if (funValidCutNodeAndLine(TAN_P.TAN_line, PLine.c_Idx[n]))
                    {
                        if (has_prev_peak) //檢查前一個點 是否有組合的可能, 如果兩個才會進行
                        {
                            //相同 TAN_line, 前後節點 相差 1(如果是循環時就剛好為3), 需要判斷此兩個節點是否可以進行合併
                            if (((prev_CPs_Idx == PLine.CPs_Idx[n])
                                    && (prev_p_Idx == PLine.p_Idx[n])
                                    && (prev_c_Idx != PLine.c_Idx[n])
                                    && ((n - prev_n) == 1) | second_round))
                            {
                                // Reached when the three index tests hold and either the entries
                                // are adjacent or this is the wrap-around pass; | binds tighter
                                // than &&, so second_round only relaxes the adjacency test. A
                                // block that funCB_GenHalfCircleBlock rejects is not added.
                                childblock BS = new childblock(1);

                                if (funCB_GenHalfCircleBlock(prev_CPs_Idx, prev_p_Idx, prev_c_Idx, PLine.c_Idx[n], ref BS, TAN_points, Edge_Cut_points))
                                    BSections.Add(BS);
                            }
                        }
                        // Every valid entry becomes the new previous one whether or not a block
                        // was made, so each entry is only ever paired with the valid entry before
                        // it.
                        prev_CPs_Idx = PLine.CPs_Idx[n];
                        prev_p_Idx = PLine.p_Idx[n];
                        prev_c_Idx = PLine.c_Idx[n];
                        prev_n = n;
                        has_prev_peak = true;
                        // In the second round only entry 0 is examined; the loop ends after it,
                        // either here or in the else branch below.
                        if (second_round)
                            break;
                        if ((n == (PLine.CPs_Idx.Count - 1))
                                && PLine.CPs_Idx.Count > 2)//判斷是否為最後一個 cutting node,
                                                           //假設試最後一個 cutting node, 則應該從 0 個 TAN line 開始重新尋找一遍
                                                           //(因為有時候 最後一個 TAN line 最後一個 NODE 跟 第一個 TAN line 的第 0 個 NODE 不是同一個位置)
                        {
                            // Setting n to -1 lets the loop's increment resume at entry 0, so the
                            // last valid entry can be paired with the first; with five entries
                            // e0..e4, e4 is tried against e0.
                            n = -1;
                            second_round = true;
                        }
                    }
                    #endregion
                    else if (second_round)
                        break;
                }
                #endregion
            }
            catch (Exception ex)
            { throw new Exception("funCB_PreCheckHalfCircleBlock:" + ex.Message); }
        }
        /// <summary>
        /// Returns true when knot c_Idx is still under the PassCount limit (below 3 for a TAN
        /// point, below 2 otherwise) and at least one immediate neighbour, c_Idx - 1 or c_Idx + 1,
        /// is under the same limit. For non-TAN knots with PassCount 2, 0, 1, index 0 is invalid
        /// because 2 is not below 2, and index 2 is valid through neighbour 1.
        /// </summary>
        private Boolean funValidCutNodeAndLine(TAN_line TAN_L, int c_Idx)
        {
            try
            {               // 1. 如果這點交點是 在 Edge Circle 上, 則 PassCount 只要小於 3 , 因為 最多 2 個 TAN Line 有此交點, 然後第三 line 會被掃瞄到, 這樣才會全部都遍歷到
                            // 2. 如果這點不是 在 Edge Circle 上, 則 PassCount 只要小於 2
                if (((TAN_L.IsTANPoint[c_Idx]) && (TAN_L.PassCount[c_Idx] < 3)) || ((!TAN_L.IsTANPoint[c_Idx]) && (TAN_L.PassCount[c_Idx] < 2)))
                {
                    // Only indices at distance exactly 1 are counted, so neither the knot itself
                    // nor farther knots help.
                    int count = 0;
                    for (int k = 0; k < TAN_L.cut_knots.Count; k++)
                    {
                        if (((TAN_L.IsTANPoint[k]) && (TAN_L.PassCount[k] < 3)) || ((!TAN_L.IsTANPoint[k]) && (TAN_L.PassCount[k] < 2)))
                        {
                            if (Math.Abs(k - c_Idx) == 1)
                                count++;
                        }
                    }
                    if (count > 0)
                        return true;
                    return false;
                }
                else
                    return false;
            }
            catch (Exception ex)
            { throw new Exception("funValidCutNodeAndLine:" + ex.Message); }
        }
        /// <summary>
        /// Applies the same per-knot PassCount limit as funValidCutNodeAndLine without requiring a
        /// usable neighbour.
        /// </summary>
        private Boolean funValidCutNode(TAN_line TAN_L, int c_Idx)
        {
            if (((TAN_L.IsTANPoint[c_Idx]) && (TAN_L.PassCount[c_Idx] < 3)) || ((!TAN_L.IsTANPoint[c_Idx]) && (TAN_L.PassCount[c_Idx] < 2)))
                return true;
            return false;
        }
        #endregion
        #region 判斷 Edge_Circle 在 2個TAN 交點的之間關係
        /// <summary>
        /// 判斷 Edge_Circle 在 2個TAN 交點的之間關係
        /// </summary>
        /// <returns>1: 正方向, -1: 反方位, 0: 無法判斷</returns>
        private int funCB_HalfCirclePosRel(int CPs_Idx, int cp_idx1, float cp_t1, int cp_idx2, float cp_t2, List<List<TAN_point>> TAN_points, List<relpeakline> Edge_Cut_points)
        {
            // Decides the side from the order of crossings along outline CPs_Idx. After the two
            // positions are put in increasing order, one scan clears inside if any other entry of
            // Edge_Cut_points[CPs_Idx] lies strictly between them, and another clears outside if
            // any lies strictly outside that span. Entries at exactly either endpoint position are
            // ignored, whichever TAN line they come from.
            try
            {
                float pos_peak, pos_temp, pos_temp2; ;
                int i, j, k;
                TAN_point TAN_P;
                TAN_line TAN_L;
                bool isExchange = false;
                bool outside = true;
                bool inside = true;
                pos_peak = GetDrawPosition(cp_idx1, cp_t1);
                pos_temp2 = GetDrawPosition(cp_idx2, cp_t2);

                // isExchange records the swap so the sign of the result can be flipped at the end.
                if (pos_peak > pos_temp2)
                {
                    isExchange = true;
                    pos_temp = pos_peak;
                    pos_peak = pos_temp2;
                    pos_temp2 = pos_temp;
                }
                for (int m = 0; m < Edge_Cut_points[CPs_Idx].CPs_Idx.Count; m++)
                {
                    i = Edge_Cut_points[CPs_Idx].CPs_Idx[m];
                    j = Edge_Cut_points[CPs_Idx].p_Idx[m];
                    k = Edge_Cut_points[CPs_Idx].c_Idx[m];
                    pos_temp = Edge_Cut_points[CPs_Idx].pos[m];
                    TAN_P = TAN_points[i][j];
                    TAN_L = TAN_P.TAN_line;
                    if ((pos_temp != pos_peak) && (pos_temp != pos_temp2))
                    {
                        if (((pos_temp > pos_peak) && (pos_temp < pos_temp2)))
                        {
                            inside = false;
                            break;//也有包含其他 cPoint 在範圍內
                        }
                    }
                }
                for (int m = 0; m < Edge_Cut_points[CPs_Idx].CPs_Idx.Count; m++)
                {
                    i = Edge_Cut_points[CPs_Idx].CPs_Idx[m];
                    j = Edge_Cut_points[CPs_Idx].p_Idx[m];
                    k = Edge_Cut_points[CPs_Idx].c_Idx[m];
                    pos_temp = Edge_Cut_points[CPs_Idx].pos[m];
                    TAN_P = TAN_points[i][j];
                    TAN_L = TAN_P.TAN_line;
                    if ((pos_temp != pos_peak) && (pos_temp != pos_temp2))
                    {
                        if (((pos_temp < pos_peak) || (pos_temp > pos_temp2)))
                        {
                            outside = false;
                            break;//也有包含其他 cPoint 在範圍內
                        }
                    }
                }
                // Exactly one side must be free of other crossings: a free inner span gives 1 and
                // a free outer span gives -1, both negated when the inputs were swapped. With
                // positions 0.5, 1.2, 2.0, 3.1 and crossings given as 1.2 then 2.0, nothing lies
                // between and 0.5 lies outside, so the result is 1; given as 2.0 then 1.2, it is
                // -1. When both or neither side is free, for example when the outline has only
                // these two crossings, 0 is returned.
                if (((!inside & outside) || (inside & !outside)))
                {
                    if (inside)
                    {
                        if (!isExchange)
                            return 1;
                        else
                            return -1;
                    }
                    else
                    {
                        if (!isExchange)
                            return -1;
                        else
                            return 1;
                    }
                }
                return 0;
            }
            catch (Exception ex)
            { throw new Exception("funCB_HalfCirclePosRel:" + ex.Message); }
        }
        /// <summary>
        /// Returns 1 or -1 naming the side, or 0 when the two arc regions are too alike in size;
        /// funCB_GenHalfCircleBlock calls it only after the crossing-count overload returns 0. P1
        /// and P2 are the crossing points at segment cp_idx1 parameter cp_t1 and segment cp_idx2
        /// parameter cp_t2 on outline CPs_Idx.
        /// </summary>
        private int funCB_HalfCirclePosRel(int CPs_Idx, int cp_idx1, float cp_t1, PointF P1, int cp_idx2, float cp_t2, PointF P2)
        {
            // This is the geometric fallback. It rasterises the outlines into a 2000×2000 bitmap
            // and builds three regions: the filled area (outline 0 minus the other closed
            // outlines), the arc from the first crossing to the second (Half_Region), and the
            // complementary arc (Inside_Region). Their bounding boxes are then compared. The
            // Bitmap, Graphics, paths and regions are disposed once the bounds have been read.
            try
            {
                int i;
                // Segment index idx addresses the cubic Bézier with control points
                // CPs_PointFs[idx] to [idx + 3], so consecutive segments start three points apart
                // and share their end point.
                PointF[] CPs_PointFs = CPs[CPs_Idx].ToArray();
                PointF[] draw_cp_points = new PointF[4];
                Bitmap Test_bmp = new Bitmap(2000, 2000);
                Graphics G = Graphics.FromImage(Test_bmp);
                GraphicsPath A = new GraphicsPath();
                Region Out_Region = new Region(); //圓形區域
                //第一步: 將圓形區域Clone給予  Out_Region,

                for (i = 0; i < CPs.Count; i++)
                {
                    // Only outlines whose first and last points coincide are used: outline 0 sets
                    // the region and each later closed outline is cut out of it. If outline 0 is
                    // not closed, Out_Region keeps the infinite region created by new Region().
                    if (((CPs[i][0].X == CPs[i][CPs[i].Count - 1].X) && (CPs[i][0].Y == CPs[i][CPs[i].Count - 1].Y)))
                    {
                        A.Reset();
                        A.AddBeziers(CPs[i].ToArray());
                        if (i == 0)
                        {
                            Out_Region.Dispose();
                            Out_Region = new Region(A);
                        }
                        else
                            Out_Region.Exclude(A);
                        G.DrawPath(Pens.Black, A);
                    }
                }
                Region Inside_Region = new Region();
                Region Half_Region = new Region();
                //第二步: 將圓形區域 切割成 Inside_Region 內側區域
                GraphicsPath Draw_Graphics;

                Boolean use_cpoint_direct = false;
                int m, n;
                float post_peak, post_min, post_max, step = 0.10f;
                PointF draw_cpoint_pf;
                List<PointF> draw_curve_points;
                float tt;

                #region PointFSet cPoint 順序 由小 ==> 大
                // post_peak and post_min first hold positions along the outline, used only to
                // choose the order. Afterwards post_peak and post_max hold the Bézier parameters
                // of the earlier crossing (segment m) and the later one (segment n). When cp2
                // comes first, P1 and P2 are swapped too, and use_cpoint_direct records this so
                // the result can be negated.
                post_peak = GetDrawPosition(cp_idx1, cp_t1);
                post_min = GetDrawPosition(cp_idx2, cp_t2);
                if (post_peak < post_min)
                {
                    m = cp_idx1;
                    n = cp_idx2;
                    post_peak = cp_t1;
                    post_max = cp_t2;
                }
                else
                {
                    m = cp_idx2;
                    n = cp_idx1;
                    post_peak = cp_t2;
                    post_max = cp_t1;
                    draw_cpoint_pf = P1;
                    P1 = P2;
                    P2 = draw_cpoint_pf;
                    use_cpoint_direct = true;
                }
                // t = 1 on segment m is the same point as t = 0 on the next segment. So a start at
                // the end of a segment moves to m + 3 with t 0, and an end at t 0 moves back one
                // segment with t 1; for example, segment 6 at t 1 becomes segment 9 at t 0.
                if (post_peak == 1)
                {
                    m += 3;
                    post_peak = 0;
                }
                if (post_max == 0)
                {
                    n -= 3;
                    post_max = 1;
                }
                #endregion

                // Each arc path is closed by the straight chord between P1 and P2 before it is
                // turned into a Region.
                for (i = 0; i < 2; i++)
                {
                    Draw_Graphics = new GraphicsPath();
                    if (i == 0)
                    {
                        Boolean is_first = true;
                        int temp_cp_idx = m;
                        // When both crossings fall on one segment, the partial curve is sampled at
                        // t steps of 0.10, or half the span when the span is under 0.20, and drawn
                        // as a cardinal spline through the samples; for post_peak 0.2 and post_max
                        // 0.25 the step is 0.025.
                        if (m == n)
                        {
                            #region 正方向
                            //影響到的範圍為 m bezier curve
                            draw_cp_points[0] = CPs_PointFs[temp_cp_idx];
                            draw_cp_points[1] = CPs_PointFs[++temp_cp_idx];
                            draw_cp_points[2] = CPs_PointFs[++temp_cp_idx];
                            draw_cp_points[3] = CPs_PointFs[++temp_cp_idx];
                            draw_curve_points = new List<PointF>();
                            step = 0.10f;
                            if ((Math.Abs(post_max - post_peak) / 2f) < 0.10f)
                                step = Math.Abs(post_max - post_peak) / 2f;

                            for (tt = post_peak; tt <= post_max; tt += step, tt = Convert.ToSingle(tt.ToString(culture), culture))
                            {
                                draw_cpoint_pf = clsFunction.PointOfFraction(tt, draw_cp_points);
                                draw_curve_points.Add(new PointF(draw_cpoint_pf.X, draw_cpoint_pf.Y));
                            }
                            // After the loop tt has passed post_max; if the last sample taken (tt
                            // - step) stopped short of it, P2 is appended so the arc reaches the
                            // crossing.
                            if (tt - step < post_max)//確定是否最後一個節點 要被加入
                                draw_curve_points.Add(P2);
                            Draw_Graphics.AddCurve(draw_curve_points.ToArray());
                            #endregion
                        }
                        else
                        {
                            // Across several segments, the first and last partial segments are
                            // drawn as straight lines, from P1 to the first segment's end and from
                            // the last segment's start to P2, while whole segments are drawn as
                            // Béziers. The loop stops once the segment starting at n has been
                            // added.
                            do
                            {
                                draw_cp_points[0] = CPs_PointFs[temp_cp_idx];
                                draw_cp_points[1] = CPs_PointFs[++temp_cp_idx];
                                draw_cp_points[2] = CPs_PointFs[++temp_cp_idx];
                                draw_cp_points[3] = CPs_PointFs[++temp_cp_idx];

                                if (is_first)//最後curve 為 S["F"]
                                {
                                    if (post_peak == 0)//最後curve 為 S["1"]
                                        Draw_Graphics.AddBezier(draw_cp_points[0], draw_cp_points[1], draw_cp_points[2], draw_cp_points[3]);
                                    else //否則為比例處理後的s["r_frac"]curve
                                        Draw_Graphics.AddLine(P1, draw_cp_points[3]);
                                    is_first = false;
                                }
                                else if ((temp_cp_idx - 3) == n)
                                {
                                    if (post_max == 1)//最後curve 為 S["1"]
                                        Draw_Graphics.AddBezier(draw_cp_points[0], draw_cp_points[1], draw_cp_points[2], draw_cp_points[3]);
                                    else
                                        Draw_Graphics.AddLine(draw_cp_points[0], P2);
                                }
                                else
                                    Draw_Graphics.AddBezier(draw_cp_points[0], draw_cp_points[1], draw_cp_points[2], draw_cp_points[3]);
                            } while (temp_cp_idx <= n);
                        }
                        Draw_Graphics.AddLine(P2, P1);
                        Half_Region.Dispose();
                        Half_Region = new Region(Draw_Graphics);
                        G.DrawPath(Pens.Black, Draw_Graphics);
                        Draw_Graphics.Dispose();
                    }
                    else
                    {
                        Boolean circle = false;
                        Boolean is_first = true;
                        // Pass 1 runs from n forward to m, so the boundary shifts go the other
                        // way. An end at t 1 moves n on to the next segment, and a start at t 0
                        // moves m back one segment, wrapping to the last segment start (Length -
                        // 4) when it falls below 0.
                        if (post_max == 1)
                        {
                            n += 3;
                            post_max = 0;
                        }
                        if (post_peak == 0)
                        {
                            m -= 3;
                            post_peak = 1;
                        }
                        if (m < 0)
                        {
                            m = CPs_PointFs.Length - 1 - 3;
                        }
                        int temp_cp_idx = n;
                        do
                        {
                            // The last point of the array only ends the final segment, so reaching
                            // index Length - 1 wraps to segment 0 and sets circle; the loop ends
                            // only at the segment starting at m after such a wrap.
                            if (temp_cp_idx >= (CPs_PointFs.Length - 1))
                            {
                                temp_cp_idx = 0;
                                circle = true;
                            }
                            draw_cp_points[0] = CPs_PointFs[temp_cp_idx];
                            draw_cp_points[1] = CPs_PointFs[++temp_cp_idx];
                            draw_cp_points[2] = CPs_PointFs[++temp_cp_idx];
                            draw_cp_points[3] = CPs_PointFs[++temp_cp_idx];
                            if (is_first)//最後curve 為 S["F"]
                            {
                                if (post_max == 0)//最後curve 為 S["1"]
                                    Draw_Graphics.AddBezier(draw_cp_points[0], draw_cp_points[1], draw_cp_points[2], draw_cp_points[3]);
                                else //否則為比例處理後的s["r_frac"]curve
                                    Draw_Graphics.AddLine(P2, draw_cp_points[3]);
                                is_first = false;
                            }
                            else if ((temp_cp_idx - 3) == m)
                            {
                                if (post_peak == 1)//最後curve 為 S["1"]
                                    Draw_Graphics.AddBezier(draw_cp_points[0], draw_cp_points[1], draw_cp_points[2], draw_cp_points[3]);
                                else
                                    Draw_Graphics.AddLine(draw_cp_points[0], P1);
                            }
                            else
                                Draw_Graphics.AddBezier(draw_cp_points[0], draw_cp_points[1], draw_cp_points[2], draw_cp_points[3]);

                            if (circle && ((temp_cp_idx - 3) == m))
                                break;
                        } while (true);
                        Draw_Graphics.AddLine(P1, P2);
                        Inside_Region.Dispose();
                        Inside_Region = new Region(Draw_Graphics);
                        G.DrawPath(Pens.Black, Draw_Graphics);
                        Draw_Graphics.Dispose();
                    }
                }

                // Bounds are read while G is still alive, since GetBounds takes the Graphics; only
                // the sizes of the three boxes are used afterwards.
                RectangleF Rf1 = Out_Region.GetBounds(G);
                RectangleF Rf2 = Inside_Region.GetBounds(G);
                RectangleF Rf3 = Half_Region.GetBounds(G);
                Out_Region.Dispose();
                Inside_Region.Dispose();
                Half_Region.Dispose();
                A.Dispose();
                G.Dispose();
                Test_bmp.Dispose();
                float a, a2, b1, b2, c1, c2;
                a = Math.Abs(Rf2.Width - Rf3.Width);
                a2 = Math.Abs(Rf2.Height - Rf3.Height);
                b1 = Math.Abs(Rf1.Width - Rf2.Width);
                b2 = Math.Abs(Rf1.Height - Rf2.Height);
                c1 = Math.Abs(Rf1.Width - Rf3.Width);
                c2 = Math.Abs(Rf1.Height - Rf3.Height);
                // If the two arc regions differ by at most 2 units in width or in height, they
                // cannot be told apart and 0 is returned.
                if ((a <= 2f) || (a2 <= 2f))
                    return 0;

                // Returns 1, negated when swapped, when Inside_Region's box is at least as close
                // to the outer box as Half_Region's in both width and height. For outer 100×100,
                // Inside 95×90 and Half 40×30: a = 55, a2 = 60, b1 = 5, b2 = 10, c1 = 60 and c2 =
                // 70, so the result is 1.
                if (b1 <= c1 && b2 <= c2)//Rf2 內側區域要是最小的
                {
                    if (!use_cpoint_direct)
                        return 1;
                    else
                        return -1;
                }
                else
                {
                    if (!use_cpoint_direct)
                        return -1;
                    else
                        return 1;
                }
            }
            catch (Exception ex)
            { throw new Exception("funCB_HalfCirclePosRel:" + ex.Message); }
        }
        #endregion
        #region 依照CPs,產生Half_Circle_Block
        /// <summary>
        /// 依照CPs,產生Half_Circle_Block
        /// </summary>
        private Boolean funCB_GenHalfCircleBlock(int CPs_Idx1, int pidx1, int cidx1, int cidx2, ref childblock BS, List<List<TAN_point>> TAN_points, List<relpeakline> Edge_Cut_points)
        {
            // Builds a two-knot block from knots cidx1 and cidx2 of one TAN line, finds its side,
            // and generates its stitch path with funCreateStitchPath1_new. The knots are marked as
            // used only when that path has more than two points. BS is filled once a side is
            // found, even if the path is then rejected; the caller adds it only on a true return.
            try
            {
                PointF cp_temp;
                TAN_point TAN_p;
                TAN_line TAN_L;
                block_TANLines bl;

                TAN_p = TAN_points[CPs_Idx1][pidx1];
                TAN_L = TAN_p.TAN_line;

                bl.knots = new List<PointF>();
                bl.CPs_Idx = new List<int>();
                bl.CP_Idx = new List<int>();
                bl.CP_t = new List<float>();

                cp_temp = TAN_L.cut_knots[cidx1];
                bl.knots.Add(new PointF(cp_temp.X, cp_temp.Y));
                bl.CPs_Idx.Add(TAN_L.CPs_Idx[cidx1]);
                bl.CP_Idx.Add(TAN_L.CP_Idx[cidx1]);
                // CP_t is stored as its absolute value, here and for the second knot.
                bl.CP_t.Add(Math.Abs(TAN_L.CP_t[cidx1]));

                cp_temp = TAN_L.cut_knots[cidx2];
                bl.knots.Add(new PointF(cp_temp.X, cp_temp.Y));
                bl.CPs_Idx.Add(TAN_L.CPs_Idx[cidx2]);
                bl.CP_Idx.Add(TAN_L.CP_Idx[cidx2]);
                bl.CP_t.Add(Math.Abs(TAN_L.CP_t[cidx2]));

                #region 確認此區間的正反方向 以及所屬CP區間
                List<int> Rel_temp = new List<int>();
                // Both knots are looked up on the outline of the first knot, bl.CPs_Idx[0]. The
                // crossing-count test runs first; only a 0 from it triggers the bitmap test, and a
                // second 0 rejects the block before BS is touched.
                int rel_temp1 = funCB_HalfCirclePosRel(bl.CPs_Idx[0], bl.CP_Idx[0], bl.CP_t[0], bl.CP_Idx[1], bl.CP_t[1], TAN_points, Edge_Cut_points);
                if (rel_temp1 == 0)
                {
                    rel_temp1 = funCB_HalfCirclePosRel(bl.CPs_Idx[0], bl.CP_Idx[0], bl.CP_t[0], bl.knots[0], bl.CP_Idx[1], bl.CP_t[1], bl.knots[1]);
                    if (rel_temp1 == 0)
                        return false;
                }
                Rel_temp.Add(rel_temp1);//1: 正方向, -1: 反方位
                // Block_Rel holds the single side value, 1 or -1, and Block_Shape is set to
                // craft_shape.L2.
                BS.Block_TANLines = bl;
                BS.Block_Rel = Rel_temp;
                BS.Block_Shape = (int)craft_shape.L2;
                #endregion

                List<PointF> stitchpath = new List<PointF>();
                // BS is passed to funCreateStitchPath1_new after its fields are set; SB_G is
                // converted to float with culture.
                if (funCreateStitchPath1_new(Stitch_S, Convert.ToSingle(SB_G, culture), out stitchpath, BS))
                {
                    if (stitchpath.Count > 2)
                    {
                        int min, max;
                        if (cidx1 < cidx2)
                        {
                            min = cidx1;
                            max = cidx2;
                        }
                        else
                        {
                            min = cidx2;
                            max = cidx1;
                        }
                        // Every knot index from the smaller to the larger of cidx1 and cidx2 is
                        // incremented, including knots in between; for cidx1 3 and cidx2 1,
                        // PassCount[1], [2] and [3] each rise by 1. These are the counts
                        // funValidCutNodeAndLine checks.
                        for (int i = min; i <= max; i++)
                            TAN_L.PassCount[i]++;
                        return true;
                    }
                }
                return false;
            }
            catch (Exception ex)
            { throw new Exception("funCB_GenHalfCircleBlock:" + ex.Message); }
        }
        #endregion
        #region 判斷 Edge_Circle 在 2個TAN 交點的之間關係
        /// <summary>
        /// 判斷 Edge_Circle 在 2個TAN 交點的之間關係
        /// </summary>
        /// <returns>1: 正方向, -1: 反方位, 0: 無法判斷</returns>
        private int funCB_HalfCirclePosRel(int CPs_Idx, int p_idx1, int cp_idx1, float cp_t1, int p_idx2, int cp_idx2, float cp_t2, List<List<TAN_point>> TAN_points, List<relpeakline> Edge_Cut_points)
        {
            // Same decision as the seven-argument overload, with two differences in which entries
            // count. An entry is skipped as an endpoint only when its j equals p_idx1 with a
            // position equal to pos_peak, or equals p_idx2 with a position equal to pos_temp2, so
            // another TAN point's crossing at the same position still counts. Also, only entries
            // whose knot lies on outline CPs_Idx are counted.
            try
            {
                float pos_peak, pos_temp, pos_temp2; ;
                int i, j, k;
                TAN_point TAN_P;
                TAN_line TAN_L;
                bool isExchange = false;
                bool outside = true;
                bool inside = true;
                pos_peak = GetDrawPosition(cp_idx1, cp_t1);
                pos_temp2 = GetDrawPosition(cp_idx2, cp_t2);

                if (pos_peak > pos_temp2)
                {
                    isExchange = true;
                    pos_temp = pos_peak;
                    pos_peak = pos_temp2;
                    pos_temp2 = pos_temp;
                }
                for (int m = 0; m < Edge_Cut_points[CPs_Idx].CPs_Idx.Count; m++)
                {
                    i = Edge_Cut_points[CPs_Idx].CPs_Idx[m];
                    j = Edge_Cut_points[CPs_Idx].p_Idx[m];
                    k = Edge_Cut_points[CPs_Idx].c_Idx[m];
                    pos_temp = Edge_Cut_points[CPs_Idx].pos[m];
                    TAN_P = TAN_points[i][j];
                    TAN_L = TAN_P.TAN_line;
                    if (((j != p_idx1) || (pos_temp != pos_peak)) && ((j != p_idx2) || (pos_temp != pos_temp2)))
                    {
                        if ((TAN_L.CPs_Idx[k] == CPs_Idx) && ((pos_temp > pos_peak) && (pos_temp < pos_temp2)))
                        {
                            inside = false;
                            break;//也有包含其他 cPoint 在範圍內
                        }
                    }
                }
                for (int m = 0; m < Edge_Cut_points[CPs_Idx].CPs_Idx.Count; m++)
                {
                    i = Edge_Cut_points[CPs_Idx].CPs_Idx[m];
                    j = Edge_Cut_points[CPs_Idx].p_Idx[m];
                    k = Edge_Cut_points[CPs_Idx].c_Idx[m];
                    pos_temp = Edge_Cut_points[CPs_Idx].pos[m];
                    TAN_P = TAN_points[i][j];
                    TAN_L = TAN_P.TAN_line;
                    if (((j != p_idx1) || (pos_temp != pos_peak)) && ((j != p_idx2) || (pos_temp != pos_temp2)))
                    {
                        if ((TAN_L.CPs_Idx[k] == CPs_Idx) && ((pos_temp < pos_peak) || (pos_temp > pos_temp2)))
                        {
                            outside = false;
                            break;//也有包含其他 cPoint 在範圍內
                        }
                    }
                }
                // One free side gives 1 for a free inner span or -1 for a free outer span, negated
                // when the positions were swapped; otherwise 0.
                if (((!inside & outside) || (inside & !outside)))
                {
                    if (inside)
                        if (!isExchange)
                            return 1;
                        else
                            return -1;
                    else
                    if (!isExchange)
                        return -1;
                    else
                        return 1;
                }
                return 0;
            }
            catch (Exception ex)
            { throw new Exception("funCB_HalfCirclePosRel:" + ex.Message); }
        }
        #endregion
        #endregion
    }
}
