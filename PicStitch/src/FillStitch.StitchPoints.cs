/*
 * Turns the fill area's child blocks into one ordered stitch sequence. GenFillLineSection runs
 * first and builds each scheduled block's line points. On the block whose CPs_Idx contains 0, it
 * also stretches the line ends by SB_PC and the feather patterns. GenStitchPointsII walks a path
 * of block indices and turns each block's lines so they continue from where the previous block
 * ended. It recurses into schedule entries linked through ChildBlocks.Connected and shares one
 * processed-index list down the recursion, so each entry is consumed once. GenLineStitches splits
 * the oriented lines into running stitches, and CollectAllBlocksStitchPoints joins the groups with
 * travel from BeginP and to EndP.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using static CommonLib.ZH_StitchGlobal;

namespace PicStitch
{
    public partial class FillStitch : BlockStitch
    {
        #region --FillStitch 相關函數--
        /// <summary>
        /// Builds the point list for the blocks in MainPath, starting near StartP. Each block's
        /// lines are copied and oriented against the previous block, or against StartP for the
        /// first block. They may then be flipped again so that they end on the side that the link
        /// to the next block needs. Linked schedule entries are generated by recursive calls with
        /// AddMovePath true and placed before or after the current block. MovePath collects travel
        /// points, ProcessSchedualeIdx the consumed schedule indices, and ReGenMainPath the
        /// resulting block order.
        /// </summary>
        private List<PointF> GenStitchPointsII(List<int> MainPath, PointF StartP, bool AddMovePath , ref List<PointF> MovePath , ref List<int> ProcessSchedualeIdx, ref List<int> ReGenMainPath)
        {
            List<PointF> result = new List<PointF>();
            try
            {
                // Links[a, b] is the link code between blocks a and b. A value of 0 means not
                // linked. Codes 1 and 2 are acted on while the lines are unreversed, codes 3 and 4
                // while they are reversed.
                int[,] Links = ChildBlocks.Connected;

                // These hold the last and second-to-last points of the previous block's final
                // lines, and the next block is oriented against the line through them. They stay
                // Empty until the first block has been handled.
                PointF CurLineEndP1, CurLineEndP2;
                CurLineEndP2 = CurLineEndP1 = PointF.Empty;
                // PointGroup and MovePathGroup always grow together, one entry each, so index k in
                // one matches index k in the other during final assembly.
                List<List<PointF>> PointGroup = new List<List<PointF>>();
                List<List<PointF>> MovePathGroup = new List<List<PointF>>();

                // Holds the previous block in MainPath, so a branch generated from the current
                // block can be checked for a shared knot with it; -1 before the first block.
                int preGen_idx = -1;

                for (int i = 0; i < MainPath.Count; i++)
                {
                    // IsRev tracks whether the lines run opposite to the block's stored order, and
                    // each later flip toggles it. IsCross is set only by a flip made for the
                    // outgoing link or the end knot, and it later adds a return route.
                    bool IsRev = false;
                    bool IsCross = false;

                    int mpidx = 0;
                    int p_idx = MainPath[i];
                    // Copied so that the flips below leave the block's own Stitch_Lines in its
                    // stored order.
                    List<PointF> PartOf_line = new List<PointF>(ChildBlocks.Blocks[p_idx].Stitch_Lines);

                    //無論首尾，只要是包含兩點以上，就自動設定第一條線要比較近接近起始點
                    if (PartOf_line.Count > 2)
                    {
                        //判斷目前線段那邊比較靠近StartP
                        if (i == 0)
                        {
                            // For the first block, StartP is measured against the line through the
                            // first two points and the line through the last two. The block is
                            // reversed when the last pair is nearer. With an Empty StartP the
                            // stored order is kept.
                            if (!StartP.IsEmpty)
                            {
                                double LDis1 = clsFunction.GetPointToLineDistance(StartP, PartOf_line[0], PartOf_line[1]);
                                double LDis2 = clsFunction.GetPointToLineDistance(StartP, PartOf_line[PartOf_line.Count - 1], PartOf_line[PartOf_line.Count - 2]);
                                if (LDis2 < LDis1)
                                {
                                    PartOf_line = ReverseLines(PartOf_line);
                                    IsRev = true;
                                }

                                LDis1 = clsFunction.GetTwoPointDistance(StartP, PartOf_line[0]);
                                LDis2 = clsFunction.GetTwoPointDistance(StartP, PartOf_line[1]);
                                // The second test runs after any reversal, so it sees the new
                                // order. InvertLines is applied when StartP lies nearer
                                // PartOf_line[1] than PartOf_line[0].
                                if (LDis2 < LDis1)
                                {
                                    //line 中間有疏密點反向,區塊的最後一批線也要轉向
                                    PartOf_line = InvertLines(PartOf_line);
                                }
                            }
                        }
                        else if (!CurLineEndP1.IsEmpty && !CurLineEndP2.IsEmpty)
                        {
                            // For later blocks, the reference is the previous block's final
                            // segment. If this block's last point lies nearer that segment's line
                            // than its first point, the block is reversed so it begins beside
                            // where the previous one ended.
                            PointF Sp = PartOf_line[0];
                            PointF Ep = PartOf_line[PartOf_line.Count - 1];

                            double Dis1 = clsFunction.GetPointToLineDistance(Sp, CurLineEndP1, CurLineEndP2);
                            double Dis2 = clsFunction.GetPointToLineDistance(Ep, CurLineEndP1, CurLineEndP2);

                            if (Dis2 < Dis1)
                            {
                                //子區塊的連線組成方向,點的順序要反向
                                PartOf_line = ReverseLines(PartOf_line);
                                IsRev = true;
                            }

                            // After any reversal, the lines are inverted when their first point is
                            // nearer the previous block's second-to-last point than its last
                            // point.
                            Dis1 = clsFunction.GetTwoPointDistance(PartOf_line[0], CurLineEndP1);
                            Dis2 = clsFunction.GetTwoPointDistance(PartOf_line[0], CurLineEndP2);
                            if (Dis2 < Dis1)
                            {
                                //line 中間有疏密點反向,區塊的最後一批線也要轉向
                                PartOf_line = InvertLines(PartOf_line);
                            }
                        }
                    }

                    #region
                    // Travel along the middle of the block in the current order; a later flip may
                    // extend or replace it.
                    List<PointF> p_move = GenMiddlePath(PartOf_line);

                    // Not the last block: the link code to the next block decides whether the
                    // lines must be flipped again so they end on the side that touches it.
                    if (i + 1 < MainPath.Count)
                    {
                        mpidx = Links[p_idx, MainPath[i + 1]];

                        // Unreversed lines with code 1 or 2 are flipped here, and reversed lines
                        // with code 3 or 4 in the next branch. The toggle therefore leaves IsRev
                        // true after this branch and false after the other.
                        if ((!IsRev) && ((mpidx == 1) || (mpidx == 2)))
                        {
                            PartOf_line = ReverseLines(PartOf_line);
                            if (!IsRev)
                                IsRev = true;
                            else
                                IsRev = false;
                            IsCross = true;

                            // With AddMovePath set, travel in the old order is followed by travel
                            // in the new order, so the move runs across the block and back.
                            if (AddMovePath)
                                p_move = clsFunction.PointsAppend(p_move, GenMiddlePath(PartOf_line));
                            else
                            {
                                if(i == 0)
                                    p_move = GenMiddlePath(PartOf_line);
                            }
                        }
                        else if ((IsRev) && ((mpidx == 3) || (mpidx == 4)))
                        {
                            PartOf_line = ReverseLines(PartOf_line);
                            if (!IsRev)
                                IsRev = true;
                            else
                                IsRev = false;
                            IsCross = true;
                            if (AddMovePath)
                                p_move = clsFunction.PointsAppend(p_move, GenMiddlePath(PartOf_line));
                            else
                            {
                                if (i == 0)
                                    p_move = GenMiddlePath(PartOf_line);
                            }
                        }


                    }
                    else
                    {
                        //最後一條線,都要判斷終點是否為此區塊的Knot.
                        if (!EndP.IsEmpty)
                        {
                            // Last block: when EndP is one of this block's knots, the lines are
                            // reversed if their first segment is nearer EndP than their last. They
                            // are then inverted when EndP lies nearer the second-to-last point
                            // than the last point.
                            if (ChildBlocks.Blocks[p_idx].Block_TANLines.knots.Contains(EndP))
                            {
                                double d1 = clsFunction.GetPointToLineDistance(EndP, PartOf_line[0], PartOf_line[1]);
                                double d2 = clsFunction.GetPointToLineDistance(EndP, PartOf_line[PartOf_line.Count - 1], PartOf_line[PartOf_line.Count - 2]);
                                if (d2 > d1)
                                {
                                    PartOf_line = ReverseLines(PartOf_line);
                                    if (!IsRev)
                                        IsRev = true;
                                    else
                                        IsRev = false;
                                    IsCross = true;

                                    if (AddMovePath)
                                        p_move = clsFunction.PointsAppend(p_move, GenMiddlePath(PartOf_line));
                                    else
                                    {
                                        if (i == 0)
                                            p_move = GenMiddlePath(PartOf_line);
                                    }
                                }

                                d1 = clsFunction.GetTwoPointDistance(EndP, PartOf_line[PartOf_line.Count - 1]);
                                d2 = clsFunction.GetTwoPointDistance(EndP, PartOf_line[PartOf_line.Count - 2]);
                                if (d2 < d1)
                                {
                                    //line 中間有疏密點反向,區塊的最後一批線也要轉向
                                    PartOf_line = InvertLines(PartOf_line);
                                }
                            }
                        }
                    }

                    //線段部分
                    CurLineEndP1 = PartOf_line[PartOf_line.Count - 1];
                    // CurLineEndP1 and CurLineEndP2 are taken after every flip above, so the next
                    // block is oriented against this block's final segment.
                    CurLineEndP2 = PartOf_line[PartOf_line.Count - 2];
                    // Stitches come from the final orientation, so they follow every reversal and
                    // inversion made above.
                    List<PointF> p_stitch = GenLineStitches(PartOf_line);

                    // With AddMovePath false, MovePath is left untouched by this call.
                    if (AddMovePath)
                        MovePath = clsFunction.PointsAppend(MovePath, p_move);

                    #region ***由子區塊的起始點，設定有連接的點***
                    // These are five parallel lists, one entry per productive branch. Gen holds
                    // whether the branch starts from the current lines' first point.
                    // Points_Processal and Move_Processal hold its stitches and travel, and
                    // ReStitchSchedual holds its block order. Have_Vertex holds whether it shares
                    // no knot with the previous block.
                    List<bool> Gen = new List<bool>();
                    List<List<PointF>> Points_Processal = new List<List<PointF>>();
                    List<List<PointF>> Move_Processal = new List<List<PointF>>();
                    List<List<int>> ReStitchSchedual = new List<List<int>>();
                    List<bool> Have_Vertex = new List<bool>();
                    // Each schedule entry not yet consumed is tested for a link from the current
                    // block. Only the entry's first and last blocks are tested, so a link to a
                    // middle block is not found.
                    for (int j = 0; j < ChildBlocks.Stitch_Schedule.Count; j++)
                    {
                        //檢查是否已經有處理過該批線
                        if (ProcessSchedualeIdx.Contains(j))
                        {
                            continue;
                        }

                        // Copied so the Reverse below leaves Stitch_Schedule unchanged.
                        List<int> GenIdx = new List<int>(ChildBlocks.Stitch_Schedule[j]);
                        mpidx = 0;
                        if (Links[p_idx, GenIdx[0]] > 0)
                        {
                            mpidx = Links[p_idx, GenIdx[0]];
                        }
                        else if (Links[p_idx, GenIdx[GenIdx.Count - 1]] > 0)
                        {
                            mpidx = Links[p_idx, GenIdx[GenIdx.Count - 1]];
                            // An entry linked at its last block is reversed so that generation
                            // begins at the linked block.
                            GenIdx.Reverse();
                        }

                        // Over uses the same code pairs that trigger a flip at the outgoing link:
                        // 1 or 2 while unreversed, 3 or 4 while reversed.
                        if (mpidx > 0)
                        {
                            bool Over = false;

                            if ((!IsRev) && (mpidx == 1))
                                Over = true;
                            else if ((!IsRev) && (mpidx == 2))
                                Over = true;
                            else if ((IsRev) && (mpidx == 3))
                                Over = true;
                            else if ((IsRev) && (mpidx == 4))
                                Over = true;

                            // The entry is marked before recursing, and the same list is passed
                            // down. Deeper levels therefore skip it, together with anything they
                            // mark in turn.
                            ProcessSchedualeIdx.Add(j);
                            List<int> NewBlockIdxes = new List<int>();
                            List<PointF> Points = new List<PointF>();
                            List<PointF> NewStitchPoint = new List<PointF>();
                            // The branch starts from the first point of the current lines when
                            // Over is true, and from the last point otherwise.
                            if (Over)
                                NewStitchPoint = GenStitchPointsII(GenIdx, PartOf_line[0], true, ref Points, ref ProcessSchedualeIdx, ref NewBlockIdxes);
                            else
                                NewStitchPoint = GenStitchPointsII(GenIdx, PartOf_line[PartOf_line.Count - 1], true, ref Points, ref ProcessSchedualeIdx, ref NewBlockIdxes);

                            // A branch that yields no points is left out of all five lists,
                            // although its schedule index stays marked.
                            if (NewStitchPoint.Count > 0)
                            {
                                //判斷是否為頂點
                                bool NoVertex = false;
                                // A branch counts as having a vertex unless the previous block and
                                // the branch's first block share a knot, compared by
                                // IsTheSamePoint with the "0.000" format. For the first block of
                                // MainPath, preGen_idx is -1, so every branch there counts as
                                // having one.
                                if (preGen_idx >= 0)
                                {
                                    List<PointF> CheckKnots1 = ChildBlocks.Blocks[preGen_idx].Block_TANLines.knots;
                                    List<PointF> CheckKnots2 = ChildBlocks.Blocks[GenIdx[0]].Block_TANLines.knots;
                                    for (int k = 0; k < CheckKnots1.Count; k++)
                                    {
                                        for (int ck = 0; ck < CheckKnots2.Count; ck++)
                                        {
                                            if (clsFunction.IsTheSamePoint(CheckKnots1[k], CheckKnots2[ck], "0.000"))
                                            {
                                                NoVertex = true;
                                                break;
                                            }
                                        }
                                        if(NoVertex)
                                        {
                                            break;
                                        }
                                    }
                                }
                                if (NoVertex)
                                    Have_Vertex.Add(false);
                                else
                                    Have_Vertex.Add(true);

                                // The four adds happen together with the Have_Vertex add above, so
                                // all five lists stay index-aligned.
                                Gen.Add(Over);
                                Points_Processal.Add(NewStitchPoint);
                                Move_Processal.Add(Points);
                                ReStitchSchedual.Add(NewBlockIdxes);
                            }
                        }
                    }
                    #endregion

                    //加起始和終點
                    bool OrgNeedAddMove = false;
                    // These record that part of the current block was already emitted ahead of the
                    // first start-side branch, so that part is left empty in the block's own entry
                    // below. With AddMovePath the stitches move ahead; without it, the route does.
                    bool NewNeedAddMove = false;
                    List<PointF> p_route = new List<PointF>();

                    #region --p_move + p_route + p_stitch--
                    // A flipped block gets a return route, which is the middle path of its final
                    // lines in reverse.
                    if (IsCross)
                    {
                        p_route = GenMiddlePath(PartOf_line);
                        p_route.Reverse();

                        // Only the first start-side branch that has a vertex triggers the early
                        // entry, hence the break.
                        for (int m = 0; m < Gen.Count; m++)
                        {
                            if ((Gen[m]) && (Have_Vertex[m]))
                            {
                                if (AddMovePath)
                                {
                                    MovePathGroup.Add(new List<PointF>());
                                    PointGroup.Add(new List<PointF>(p_stitch));
                                    NewNeedAddMove = true;
                                }
                                else
                                {
                                    MovePathGroup.Add(new List<PointF>(p_route));
                                    PointGroup.Add(new List<PointF>());
                                    OrgNeedAddMove = true;
                                }
                                break;
                            }
                        }
                    }

                    //新串接區塊資訊
                    for (int k = 0; k < Gen.Count; k++)
                    {
                        // Start-side branches come before the current block in both the groups and
                        // ReGenMainPath.
                        if (Gen[k])
                        {
                            MovePathGroup.Add(new List<PointF>(Move_Processal[k]));
                            PointGroup.Add(new List<PointF>(Points_Processal[k]));

                            ReGenMainPath.AddRange(ReStitchSchedual[k]);
                        }
                    }

                    // This is the current block's own entry. With a cross, the route and the
                    // stitches both appear here unless one was already emitted early. Without a
                    // cross, only stitches are added and the travel list is empty.
                    if (IsCross)
                    {
                        if (!AddMovePath)
                        {
                            if (!OrgNeedAddMove)
                                MovePathGroup.Add(new List<PointF>(p_route));
                            else
                                MovePathGroup.Add(new List<PointF>());
                            PointGroup.Add(new List<PointF>(p_stitch));
                        }
                        else
                        {
                            MovePathGroup.Add(new List<PointF>(p_route));
                            if (NewNeedAddMove)
                                PointGroup.Add(new List<PointF>());
                            else
                                PointGroup.Add(new List<PointF>(p_stitch));
                        }
                    }
                    else
                    {
                        MovePathGroup.Add(new List<PointF>());
                        PointGroup.Add(new List<PointF>(p_stitch));
                    }

                    // Recorded after the start-side branches and before the end-side ones,
                    // matching the group order.
                    ReGenMainPath.Add(p_idx);

                    // End-side branches, where Over is false, follow the current block.
                    for (int k = 0; k < Gen.Count; k++)
                    {
                        if (!Gen[k])
                        {
                            MovePathGroup.Add(new List<PointF>(Move_Processal[k]));
                            PointGroup.Add(new List<PointF>(Points_Processal[k]));

                            ReGenMainPath.AddRange(ReStitchSchedual[k]);
                        }
                    }

                    #endregion
                    preGen_idx = p_idx;
                }

                // With AddMovePath the groups are emitted from last to first. A group without
                // travel has its points reversed in place, and a group with travel is written as
                // travel then points in stored order. Example: groups A (no travel) and B (travel
                // m) give m, B, then A reversed.
                if (AddMovePath)
                {
                    for (int k = PointGroup.Count - 1; k >= 0; k--)
                    {
                        if (MovePathGroup[k].Count > 0)
                            result = clsFunction.PointsAppend(result, MovePathGroup[k]);
                        else
                            PointGroup[k].Reverse();
                        result = clsFunction.PointsAppend(result, PointGroup[k]);
                    }
                }
                else
                {
                    // Without AddMovePath, groups are emitted in stored order, each as its travel
                    // (if any) followed by its stitches.
                    for (int k = 0; k < PointGroup.Count; k++)
                    {
                        if (MovePathGroup[k].Count > 0)
                            result = clsFunction.PointsAppend(result, MovePathGroup[k]);
                        result = clsFunction.PointsAppend(result, PointGroup[k]);
                    }
                }
                #endregion

                return result;
            }
            catch
            {
                // The result is only filled in the assembly loops, so an exception raised before
                // them returns an empty list.
                return result;
            }
        }

        /// <summary>
        /// Computes the line points of every block in Stitch_Schedule from S and SB_G through
        /// funCreateStitchPath1_new. The raw points go to Stitch_Lines_Org and the adjusted points
        /// to Stitch_Lines. Only a block with 0 in its CPs_Idx is adjusted, and only when a feather
        /// side is enabled or SB_PC is nonzero. Any exception is rethrown with the method name
        /// prefixed to its message.
        /// </summary>
        private void GenFillLineSection(double S)
        {
            try
            {
                float GF = Convert.ToSingle(SB_G, culture);

                // This copies only the outer list; the inner index lists are still the schedule's
                // own.
                List<List<int>> ChildBlocks_SitechSchedule = new List<List<int>>(ChildBlocks.Stitch_Schedule);
                for (int i = 0; i < ChildBlocks_SitechSchedule.Count; i++)
                {
                    for (int j = 0; j < ChildBlocks_SitechSchedule[i].Count; j++)
                    {
                        int idx = ChildBlocks_SitechSchedule[i][j];
                        childblock cure = ChildBlocks.Blocks[idx];
                        List<PointF> newP = new List<PointF>();
                        // A failure here throws, and the fill fails with the block's error.
                        if (!funCreateStitchPath1_new(S, GF, out newP, cure))
                            throw new Exception("填繡計算發生邏輯例外!");

                        // A block for which fewer than two points come back keeps its earlier
                        // Stitch_Lines and Stitch_Lines_Org.
                        if (newP.Count > 1)
                        {
                            cure.Stitch_Lines_Org = new List<PointF>(newP);

                            // The reference corner comes from the bounds of the points closed into
                            // a figure. [0,90) uses largest X and Y, [90,180) smallest X and
                            // largest Y, and [180,270) smallest X and Y. 270 and above uses
                            // largest X and smallest Y, and a negative angle keeps smallest X and
                            // Y.
                            GraphicsPath testP = new GraphicsPath();
                            testP.AddLines(newP.ToArray());
                            testP.CloseFigure();
                            RectangleF rectT = testP.GetBounds();
                            PointF rectPointT = new PointF(rectT.X, rectT.Y);
                            if ((StitchAngle >= 0) && (StitchAngle < 90))
                                rectPointT = new PointF(rectT.X + rectT.Width, rectT.Y + rectT.Height);
                            else if ((StitchAngle >= 90) && (StitchAngle < 180))
                                rectPointT = new PointF(rectT.X, rectT.Y + rectT.Height);
                            else if ((StitchAngle >= 180) && (StitchAngle < 270))
                                rectPointT = new PointF(rectT.X, rectT.Y);
                            else if (StitchAngle >= 270)
                                rectPointT = new PointF(rectT.X + rectT.Width, rectT.Y);




                            //確認是否為起頭區塊
                            bool IsStartBlock = false;
                            // A block is the start block when any entry of its CPs_Idx is 0.
                            List<int> CurBlockCPsIdxes = cure.Block_TANLines.CPs_Idx;
                            for (int s = 0; s < CurBlockCPsIdxes.Count; s++)
                            {
                                if (CurBlockCPsIdxes[s] == 0)
                                {
                                    IsStartBlock = true;
                                    break;
                                }
                            }

                            #region --羽狀--
                            // The feather indices advance once per point pair and wrap to 0 at the
                            // pattern length. A disabled side has length 0, so it adds nothing.
                            int f1_idx = 0, f2_idx = 0;
                            int f1_maxidx = 0, f2_maxidx = 0;
                            if (FeatherSide1)
                                f1_maxidx = FeatherPattern1.Length;
                            if (FeatherSide2)
                                f2_maxidx = FeatherPattern2.Length;

                            if (IsStartBlock && (FeatherSide1 || FeatherSide2 || SB_PC != 0))
                            {
                                List<float> Extra_Lengths = new List<float>();
                                #region --相差太多的密集修正--
                                // When the first or last segment is shorter than 4, a per-pair
                                // table replaces the fixed SB_PC. Example: 8 points and SB_PC 2
                                // give secCnt 4 and step 0.5, so the table is 0.5, 1, 1.5, 2. If
                                // both ends are short, the step doubles to 1 and the table rises
                                // then falls: 1, 2, 1, 0.
                                if (SB_PC != 0 && newP.Count >= 4)
                                {
                                    double f1Dis1 = clsFunction.GetTwoPointDistance(newP[0], newP[1]);
                                    double f1Dis2 = clsFunction.GetTwoPointDistance(newP[newP.Count - 2], newP[newP.Count - 1]);
                                    if (f1Dis1 < 4 || f1Dis2 < 4)
                                    {
                                        // At least four points are present here, so secCnt is at
                                        // least 2 and the division below is by a positive count.
                                        int secCnt = newP.Count / 2;
                                        float initL = 0;
                                        float addL = Convert.ToSingle(SB_PC, culture) / secCnt;
                                        if (f1Dis1 < 4 && f1Dis2 < 4)
                                            addL *= 2;

                                        for (int fidx = 0; fidx < secCnt; fidx++)
                                        {
                                            if ((fidx >= secCnt / 2) && (f1Dis1 < 4 && f1Dis2 < 4))
                                            {
                                                initL = initL - addL;
                                                if (initL < 0)
                                                    initL = 0;
                                                Extra_Lengths.Add(initL);
                                            }
                                            else
                                                Extra_Lengths.Add(initL = initL + addL);
                                        }
                                        // Reversing when the first segment is longer puts the
                                        // smallest extensions next to the shorter end segment.
                                        if (f1Dis1 > f1Dis2)
                                            Extra_Lengths.Reverse();
                                    }
                                }
                                #endregion

                                // Points are handled in pairs (0,1), (2,3) and so on; with an odd
                                // count the last point stays unchanged.
                                for (int pj = 1; pj < newP.Count; pj += 2)
                                {
                                    bool ChangeNext = false;
                                    // Each pair is arranged so that b1[0] is the point nearer the
                                    // line through rectPointT and Stitch_NormalS, keeping the
                                    // stored first point on a tie. b is the unit vector from b1[0]
                                    // to b1[1].
                                    double a1 = clsFunction.GetPointToLineDistance(new PointF(newP[pj - 1].X, newP[pj - 1].Y), rectPointT, Stitch_NormalS);
                                    double a2 = clsFunction.GetPointToLineDistance(new PointF(newP[pj].X, newP[pj].Y), rectPointT, Stitch_NormalS);
                                    if (a2 < a1)
                                        ChangeNext = true;

                                    PointF[] b1 = new PointF[2];
                                    if (!ChangeNext)
                                    {
                                        b1[0] = newP[pj - 1];
                                        b1[1] = newP[pj];
                                    }
                                    else
                                    {
                                        b1[1] = newP[pj - 1];
                                        b1[0] = newP[pj];
                                    }

                                    double bd = Math.Sqrt((b1[1].X - b1[0].X) * (b1[1].X - b1[0].X) + (b1[1].Y - b1[0].Y) * (b1[1].Y - b1[0].Y));
                                    PointF b = new PointF((b1[1].X - b1[0].X) / Convert.ToSingle(bd, culture), (b1[1].Y - b1[0].Y) / Convert.ToSingle(bd, culture));

                                    // SB_PC pushes both ends outward along b by the same amount.
                                    // Example: a pair 10 apart with f1Len 1.5 ends up 13 apart.
                                    if (SB_PC != 0)
                                    {
                                        float f1Len = Convert.ToSingle(SB_PC, culture);
                                        if (Extra_Lengths.Count > 0)
                                            f1Len = Extra_Lengths[(pj - 1) / 2];
                                        b1[0] = new PointF(b1[0].X - f1Len * b.X, b1[0].Y - f1Len * b.Y);
                                        b1[1] = new PointF(b1[1].X + f1Len * b.X, b1[1].Y + f1Len * b.Y);
                                    }

                                    #region --羽狀--
                                    if (FeatherSide1 || FeatherSide2)
                                    {
                                        // Pattern values are percentages of the feather length.
                                        // Side 1 extends the near end and side 2 the far end.
                                        // Example: length 4 with a pattern value of 50 adds 2.
                                        if (FeatherSide1 && f1_maxidx > 0)
                                            b1[0] = new PointF(b1[0].X - SB_FeatherLength1 * FeatherPattern1[f1_idx] / 100f * b.X, b1[0].Y - SB_FeatherLength1 * FeatherPattern1[f1_idx] / 100f * b.Y);
                                        if (FeatherSide2 && f2_maxidx > 0)
                                            b1[1] = new PointF(b1[1].X + SB_FeatherLength2 * FeatherPattern2[f2_idx] / 100f * b.X, b1[1].Y + SB_FeatherLength2 * FeatherPattern2[f2_idx] / 100f * b.Y);

                                        f1_idx++;
                                        f2_idx++;
                                        if (f1_idx >= f1_maxidx)
                                            f1_idx = 0;
                                        if (f2_idx >= f2_maxidx)
                                            f2_idx = 0;
                                    }
                                    #endregion

                                    // The moved points go back in the pair's original order, so
                                    // the pair's length changes but the point sequence does not.
                                    if (!ChangeNext)
                                    {
                                        newP[pj - 1] = new PointF(b1[0].X, b1[0].Y);
                                        newP[pj] = new PointF(b1[1].X, b1[1].Y);
                                    }
                                    else
                                    {
                                        newP[pj - 1] = new PointF(b1[1].X, b1[1].Y);
                                        newP[pj] = new PointF(b1[0].X, b1[0].Y);
                                    }
                                }
                            }
                            #endregion

                            // Stitch_Lines gets its own copy, separate from Stitch_Lines_Org and
                            // from newP.
                            cure.Stitch_Lines = new List<PointF>(newP);
                            ChildBlocks.Blocks[idx] = cure;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("GenFillLineSection:" + ex.Message);
            }
        }

        /// <summary>
        /// Takes each schedule entry after the first and looks for a block in the first entry,
        /// scanning from its end, that is linked to the entry's last block. For each linked pair,
        /// it reads the first two and last two points of both blocks' Stitch_Lines into p1 to p8.
        /// Any exception is swallowed, including one from an empty schedule.
        /// </summary>
        private void MergeAllBlocksStitchPoints()
        {
            try
            {
                int[,] Links = ChildBlocks.Connected;
                List<List<int>> ChildBlocks_SitechSchedule = new List<List<int>>(ChildBlocks.Stitch_Schedule);

                List<int> StartConnect = ChildBlocks_SitechSchedule[0];
                for (int i = 1; i < ChildBlocks_SitechSchedule.Count; i++)
                {
                    int EndConnect = ChildBlocks_SitechSchedule[i][ChildBlocks_SitechSchedule[i].Count - 1];
                    for (int j = StartConnect.Count - 1; j >= 0; j--)
                    {
                        int sid = StartConnect[j];
                        if (Links[sid, EndConnect] > 0)
                        {
                            List<PointF> Stitch_Points_Line1 = ChildBlocks.Blocks[sid].Stitch_Lines;
                            List<PointF> Stitch_Points_Line2 = ChildBlocks.Blocks[EndConnect].Stitch_Lines;

                            // p3, p4, p7 and p8 remain PointF.Empty when the matching line has
                            // only two points.
                            PointF p1 = PointF.Empty, p2 = PointF.Empty, p3 = PointF.Empty, p4 = PointF.Empty, p5 = PointF.Empty, p6 = PointF.Empty, p7 = PointF.Empty, p8 = PointF.Empty;
                            p1 = Stitch_Points_Line1[0];
                            p2 = Stitch_Points_Line1[1];
                            if (Stitch_Points_Line1.Count > 2)
                            {
                                p3 = Stitch_Points_Line1[Stitch_Points_Line1.Count - 1];
                                p4 = Stitch_Points_Line1[Stitch_Points_Line1.Count - 2];
                            }
                            p5 = Stitch_Points_Line2[0];
                            p6 = Stitch_Points_Line2[1];
                            if (Stitch_Points_Line2.Count > 2)
                            {
                                p7 = Stitch_Points_Line2[Stitch_Points_Line2.Count - 1];
                                p8 = Stitch_Points_Line2[Stitch_Points_Line2.Count - 2];
                            }
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Joins the finished stitch groups into one run. With one block, the block's points get
        /// travel from BeginP in front and travel to EndP behind, and all of Stitch_Points is then
        /// copied into G_StitchPoints[0]. With several blocks, each group in G_StitchPoints gets
        /// travel from the previous group's last point (BeginP for the first), and the last group
        /// also gets travel to EndP. Exceptions are swallowed, keeping whatever was already
        /// written.
        /// </summary>
        private void CollectAllBlocksStitchPoints()
        {
            try
            {
                PointF pre_point = new PointF(BeginP.X, BeginP.Y);//初始填滿起始點
                List<PointF> Stitch_oriLines;
                List<PointF> path;
                int BlockCount = 0;

                //全部串聯
                {
                    if (ChildBlocks.Blocks.Count == 1)
                    {
                        childblock childblock_tmp = ChildBlocks.Blocks[0];
                        Stitch_oriLines = new List<PointF>(ChildBlocks.Blocks[0].Stitch_Points);
                        // Travel is added only when the block has points, BeginP is set, and the
                        // first point differs from it under IsTheSamePoint with the "" format.
                        if ((Stitch_oriLines != null) && (Stitch_oriLines.Count > 0) && (!pre_point.IsEmpty)
                            && (!clsFunction.IsTheSamePoint(Stitch_oriLines[0], pre_point, "")))
                        {
                            NodeInBC cpr, finalpr;
                            // When both ends can be located on the outline CPs[0], travel follows
                            // it through OutlineRunningShortCut. Otherwise funRunningPathForLine
                            // makes a straight run between the two points, with SB_L as its length
                            // argument.
                            if (clsFunction.GetLocationOnBC_Point(CPs[0], pre_point, out cpr)
                                && clsFunction.GetLocationOnBC_Point(CPs[0], Stitch_oriLines[0], out finalpr))
                                path = clsFunction.OutlineRunningShortCut(pre_point, Stitch_oriLines[0], clsFunction.RunningStep, CPs[0]);
                            else
                            {
                                List<PointF> poss = new List<PointF>();
                                poss.Add(pre_point);
                                poss.Add(Stitch_oriLines[0]);
                                path = clsFunction.funRunningPathForLine(Convert.ToSingle(SB_L, culture), poss.ToArray(), false, false);
                            }

                            // The travel is prepended to the block's own points, and on
                            // Stitch_Points it is appended before the original lines. Both lists
                            // therefore end up in the same order.
                            childblock_tmp.Stitch_Points = clsFunction.PointsAppend(path, childblock_tmp.Stitch_Points);
                            ChildBlocks.Blocks[0] = childblock_tmp;

                            Stitch_Points = clsFunction.PointsAppend(Stitch_Points, path);
                        }

                        Stitch_Points = clsFunction.PointsAppend(Stitch_Points, Stitch_oriLines);
                        //最後終止點
                        if (Stitch_oriLines.Count > 0 && EndP != PointF.Empty)
                        {
                            // BlockCount stays 0, so this is the same single block again.
                            childblock_tmp = ChildBlocks.Blocks[BlockCount];
                            NodeInBC cp, finalcp;
                            if (clsFunction.GetLocationOnBC_Point(CPs[0], EndP, out cp)
                                && clsFunction.GetLocationOnBC_Point(CPs[0], Stitch_oriLines[Stitch_oriLines.Count - 1], out finalcp))
                                path = clsFunction.OutlineRunningShortCut(Stitch_oriLines[Stitch_oriLines.Count - 1], EndP, clsFunction.RunningStep, CPs[0]);
                            else
                            {
                                List<PointF> poss = new List<PointF>();
                                poss.Add(Stitch_oriLines[Stitch_oriLines.Count - 1]);
                                poss.Add(EndP);
                                path = clsFunction.funRunningPathForLine(Convert.ToSingle(SB_L, culture), poss.ToArray(), false, false);
                            }
                            childblock_tmp.Stitch_Points = clsFunction.PointsAppend(childblock_tmp.Stitch_Points, path);
                            ChildBlocks.Blocks[BlockCount] = childblock_tmp;

                            Stitch_Points = clsFunction.PointsAppend(Stitch_Points, path);
                        }

                        // The copy contains everything in Stitch_Points, not only the points added
                        // in this call.
                        ChildBlocks.G_StitchPoints[0] = new List<PointF>(Stitch_Points);
                    }
                    else
                    {
                        for (int j = 0; j < ChildBlocks.G_StitchPoints.Count; j++)
                        {
                            Stitch_oriLines = ChildBlocks.G_StitchPoints[j];
                            #region 修改
                            if (Stitch_oriLines != null && Stitch_oriLines.Count > 0)
                            {
                                // A group that already starts at pre_point gets no leading travel.
                                if ((!pre_point.IsEmpty) && (!clsFunction.IsTheSamePoint(Stitch_oriLines[0], pre_point, "")))
                                {
                                    NodeInBC cpr, finalpr;
                                    if (clsFunction.GetLocationOnBC_Point(CPs[0], pre_point, out cpr)
                                        && clsFunction.GetLocationOnBC_Point(CPs[0], Stitch_oriLines[0], out finalpr))
                                        path = clsFunction.OutlineRunningShortCut(pre_point, Stitch_oriLines[0], clsFunction.RunningStep, CPs[0]);
                                    else
                                    {
                                        List<PointF> poss = new List<PointF>();
                                        poss.Add(pre_point);
                                        poss.Add(Stitch_oriLines[0]);
                                        path = clsFunction.funRunningPathForLine(Convert.ToSingle(SB_L, culture), poss.ToArray(), false, false);
                                    }
                                    Stitch_oriLines = clsFunction.PointsAppend(path, Stitch_oriLines);
                                }
                                //最後終止點
                                if (j == ChildBlocks.G_StitchPoints.Count - 1 && EndP != PointF.Empty)
                                {
                                    NodeInBC cp, finalcp;
                                    if (clsFunction.GetLocationOnBC_Point(CPs[0], EndP, out cp)
                                        && clsFunction.GetLocationOnBC_Point(CPs[0], Stitch_oriLines[Stitch_oriLines.Count - 1], out finalcp))
                                        path = clsFunction.OutlineRunningShortCut(Stitch_oriLines[Stitch_oriLines.Count - 1], EndP, clsFunction.RunningStep, CPs[0]);
                                    else
                                    {
                                        List<PointF> poss = new List<PointF>();
                                        poss.Add(Stitch_oriLines[Stitch_oriLines.Count - 1]);
                                        poss.Add(EndP);
                                        path = clsFunction.funRunningPathForLine(Convert.ToSingle(SB_L, culture), poss.ToArray(), false, false);
                                    }
                                    Stitch_oriLines = clsFunction.PointsAppend(Stitch_oriLines, path);
                                }
                            }
                            // A null group throws at this copy and an empty one on the next line.
                            // Either way, the empty catch ends the loop, so later groups get no
                            // travel.
                            ChildBlocks.G_StitchPoints[j] = new List<PointF>(Stitch_oriLines);
                            // The group's final point, travel included, becomes the start for the
                            // next group's travel.
                            pre_point = Stitch_oriLines[Stitch_oriLines.Count - 1];
                            #endregion
                        }
                    }
                }
            }
            catch
            {
            }
        }
        #endregion

        #region --直線稀疏相關--
        /// <summary>
        /// Orders one block's lines by where StartP and EndP lie. When both points are nearer the
        /// same end, travel over the middle path (knots) is emitted first, so stitching returns and
        /// finishes at that end. When they are nearer opposite ends, only stitches are emitted. The
        /// block's Move_Points, IsReverse and Stitch_Points are set to match. Any exception is
        /// rethrown with the method name prefixed.
        /// </summary>
        private List<PointF> GenAllGaughKnotsAndPoints(int Bidx, double S, PointF StartP, PointF EndP)
        {
            List<PointF> result = new List<PointF>();
            try
            {
                childblock e = ChildBlocks.Blocks[Bidx];

                List<PointF> line = e.Stitch_Lines;
                // knots is taken before any reversal of line.
                List<PointF> knots = GenMiddlePath(line);
                List<PointF> stitchs = new List<PointF>();

                // Each point is measured against the line through line[0] and Stitch_S, and
                // against the line through the last point and Stitch_S.
                double sDist1 = clsFunction.GetPointToLineDistance(StartP, line[0], Stitch_S);
                double sDist2 = clsFunction.GetPointToLineDistance(StartP, line[line.Count - 1], Stitch_S);
                // EndP here is the parameter, not the class member of the same name used by
                // GenStitchPointsII and CollectAllBlocksStitchPoints.
                double eDist1 = clsFunction.GetPointToLineDistance(EndP, line[0], Stitch_S);
                double eDist2 = clsFunction.GetPointToLineDistance(EndP, line[line.Count - 1], Stitch_S);
                if (sDist1 < sDist2)
                {
                    // Start and end both near line[0]: travel runs along knots, and the reversed
                    // line is stitched back toward line[0].
                    if (eDist1 < eDist2)
                    {
                        result = clsFunction.PointsAppend(result, knots);
                        // Reverse works in place on the list obtained from e.Stitch_Lines.
                        line.Reverse();
                        stitchs = GenLineStitches(line);
                        result = clsFunction.PointsAppend(result, stitchs);

                        e.Move_Points = new List<PointF>(knots);
                        e.IsReverse = true;
                        e.Stitch_Points = new List<PointF>(stitchs);
                    }
                    else
                    {
                        stitchs = GenLineStitches(line);
                        result = clsFunction.PointsAppend(result, stitchs);

                        e.Stitch_Points = new List<PointF>(stitchs);
                    }
                }
                else
                {
                    // Start near the last point and end near line[0]: the line is stitched
                    // reversed, with no travel.
                    if (eDist1 < eDist2)
                    {
                        line.Reverse();
                        stitchs = GenLineStitches(line);
                        result = clsFunction.PointsAppend(result, stitchs);

                        e.IsReverse = true;
                        e.Stitch_Points = new List<PointF>(stitchs);
                    }
                    else
                    {
                        // Start and end both near the last point: travel runs along knots in
                        // reverse, and the line is stitched forward back to the last point.
                        knots.Reverse();
                        result = clsFunction.PointsAppend(result, knots);

                        stitchs = GenLineStitches(line);
                        result = clsFunction.PointsAppend(result, stitchs);

                        e.Move_Points = new List<PointF>(knots);
                        e.Stitch_Points = new List<PointF>(stitchs);
                    }
                }

                return result;
            }
            catch (Exception ex)
            {
                throw new Exception("GenAllGaughKnotsAndPoints:" + ex.Message);
            }
        }

        /// <summary>
        /// Splits each segment of lines into running stitches with funRunningPathForLine, passing
        /// the current length DynaLen and SB_L. With StitchFrequency above 0, DynaLen walks a table
        /// that steps down from SB_L by SB_L × (100 − StitchFrequency) / 100. It changes once per
        /// point pair. Any exception returns the stitches built so far.
        /// </summary>
        private List<PointF> GenLineStitches(List<PointF> lines)
        {
            List<PointF> ResultPos = new List<PointF>();
            try
            {
                float Multi = (100 - Convert.ToSingle(StitchFrequency, culture)) / 100;
                float orgLen = Convert.ToSingle(SB_L, culture);

                List<float> DynaLengths = new List<float>();
                float fl = orgLen;
                DynaLengths.Add(fl);
                // Example: SB_L 4 and StitchFrequency 75 give a step of 1 and the table 4, 3, 2,
                // 1. StitchFrequency of 100 or more gives a step that is not positive, so the
                // table keeps only SB_L and the length never changes.
                if (StitchFrequency > 0)
                {
                    float minusfl = orgLen * Multi;
                    do
                    {
                        fl = fl - minusfl;
                        if (fl <= 0 || minusfl <= 0)
                            break;
                        DynaLengths.Add(fl);
                    } while (fl > 0);


                    #region ####20250811新增####
                    // The inner entries are appended in reverse, so 4, 3, 2, 1 becomes 4, 3, 2, 1,
                    // 2, 3. A table of two or fewer entries is left as is.
                    var secondHalf = new List<float>(DynaLengths);
                    if (secondHalf.Count > 2)
                    {
                        // 移除第一個和最後一個元素
                        secondHalf.RemoveAt(0);
                        secondHalf.RemoveAt(secondHalf.Count - 1);

                        // 反向複製
                        secondHalf.Reverse();

                        // 添加到原始列表
                        DynaLengths.AddRange(secondHalf);
                    }
                    #endregion
                }

                // dynaIdx walks forward to the table's last entry, then back to 0, and repeats.
                // Example: SB_L 4 and StitchFrequency 50 give the table 4, 2, so the lengths
                // alternate 4, 2, 4, 2.
                int dynaIdx = 0;
                float DynaLen = orgLen;
                bool AddUp = true;
                for (int i = 1; i < lines.Count; i++)
                {
                    List<PointF> IdxLines = new List<PointF>();
                    ControlPoint[] cps = new ControlPoint[2];
                    cps[0] = new ControlPoint(lines[i - 1].X, lines[i - 1].Y);
                    cps[1] = new ControlPoint(lines[i].X, lines[i].Y);

                    // A new length is taken only on odd i, the segment that starts at an
                    // even-indexed point; the following segment reuses it.
                    if (i % 2 == 1)
                    {
                        if (StitchFrequency > 0 && DynaLengths.Count > 1)
                        {
                            DynaLen = DynaLengths[dynaIdx];
                            if (AddUp)
                            {
                                dynaIdx++;
                                if (dynaIdx == DynaLengths.Count - 1)
                                    AddUp = false;
                            }
                            else
                            {
                                dynaIdx--;
                                if (dynaIdx == 0)
                                    AddUp = true;
                            }
                        }
                    }

                    IdxLines = clsFunction.funRunningPathForLine(DynaLen, orgLen, cps, false);
                    if (IdxLines.Count > 0)
                        ResultPos = clsFunction.PointsAppend(ResultPos, IdxLines);

                    // For 車絞_雙 the extra increment skips each segment that starts at an
                    // odd-indexed point, so only the pairs (0,1), (2,3) and so on are stitched.
                    if (FillStitchType == BlockStitchDetailType.車絞_雙)
                        i++;
                }
                return ResultPos;
            }
            catch
            {
                return ResultPos;
            }
        }
        #endregion
    }
}
