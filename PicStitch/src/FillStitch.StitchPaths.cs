/*
 * Builds fill-stitch paths as ordered lists of PointF. Parallel scan lines of slope S, spaced L
 * apart, are cut against cubic Bezier boundary chains held in CPs, and each cut gives a pair of
 * crossings that becomes one span. funCreateStitchPath1_new serves one child block: it corrects
 * the spacing for the stitch angle, asks funGetAxisStepDirect which way to step (the sign it
 * leaves in L), then hands off to the square or half-circle section builder. funCreateStitchPath2
 * sweeps a whole boundary group outward from a start point. funCheckNextBlockToReverse compares
 * the tangent knots of two blocks to decide whether the next one is sewn reversed. Errors are
 * rethrown with a name-prefixed message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using CommonLib;
using static PicStitch.clsFunction;

namespace PicStitch
{
    public partial class FillStitch : BlockStitch
    {
        #region 建立雙向排列的刺繡路線[funCreateStitchPath_new]
        /// <summary> 建立雙向排列的刺繡路線 </summary>
        private bool funCreateStitchPath1_new(double S, float L, out List<PointF> StitchP, childblock BS)
        {
            // Any failure inside is rethrown with a "funCreateStitchPath:" prefix, and StitchP is
            // set to null first so the out parameter is assigned.
            try
            {
                StitchP = new List<PointF>();

                // Horizontal (S == 0) and vertical (infinite S) lines are stepped straight along
                // one axis, so they need no correction. Sloped lines are stepped along an axis, so
                // the spacing is divided by sin(90 - StitchAngle), which is cos(StitchAngle).
                // Example: StitchAngle 60 gives sin(30°) = 0.5, so L = 2 becomes 4, and the
                // perpendicular gap stays 2.
                if (S != 0 && !double.IsInfinity(S))
                {
                    L = L / (float)Math.Sin((90 - StitchAngle) * (Math.PI / 180));
                    // Abs keeps the spacing positive when the cosine is negative (angles past 90).
                    // The direction of travel is decided later by funGetAxisStepDirect alone.
                    L = Math.Abs(L);
                }

                // Shape 1 is a four-knot block filled by the square builder. Any other shape uses
                // only the first two knots and the half-circle builder.
                if (BS.Block_Shape == 1)
                {
                    // Up to two probes are made: first with L, then with 0.7·L (for example 10,
                    // then 7). funGetAxisStepDirect rewrites L by ref and makes it negative when
                    // the crossing lies on the minus side.
                    int SearchCount = 2;
                    bool blnFind = false;
                    do
                    {
                        blnFind = funGetAxisStepDirect(S, BS, ref L);
                        if (blnFind)
                            break;
                        L *= 0.7f;
                        SearchCount--;
                    } while (SearchCount > 0);
                    // If no scan line fits in either direction at either spacing, the path falls
                    // back to the block's four tangent knots in stored order.
                    if (!blnFind)
                    {
                        StitchP.Add(new PointF(BS.Block_TANLines.knots[0].X, BS.Block_TANLines.knots[0].Y));
                        StitchP.Add(new PointF(BS.Block_TANLines.knots[1].X, BS.Block_TANLines.knots[1].Y));
                        StitchP.Add(new PointF(BS.Block_TANLines.knots[2].X, BS.Block_TANLines.knots[2].Y));
                        StitchP.Add(new PointF(BS.Block_TANLines.knots[3].X, BS.Block_TANLines.knots[3].Y));
                        return true;
                    }
                    // L now carries the sign chosen above, so the section builder steps toward the
                    // side where a crossing exists.
                    StitchP = funStitichPathSection_Square_new(S, L, BS);
                }
                else
                {
                    // This branch makes L positive whether or not the angle correction above ran.
                    // The probe loop below works the same way as in the square branch.
                    L = Math.Abs(L);
                    int SearchCount = 2;
                    bool blnFind = false;
                    do
                    {
                        blnFind = funGetAxisStepDirect(S, BS, ref L);
                        if (blnFind)
                            break;
                        L *= 0.7f;
                        SearchCount--;
                    } while (SearchCount > 0);
                    // A half-circle block has only one tangent line, so the fallback path is just
                    // its two knots.
                    if (!blnFind)
                    {
                        StitchP.Add(new PointF(BS.Block_TANLines.knots[0].X, BS.Block_TANLines.knots[0].Y));
                        StitchP.Add(new PointF(BS.Block_TANLines.knots[1].X, BS.Block_TANLines.knots[1].Y));
                        return true;
                    }


                    StitchP = funStitichPathSection_HalfCircle(S, L, BS);
                }
                return true;
            }
            catch (Exception ex)
            {
                StitchP = null;
                throw new Exception("funCreateStitchPath:" + ex.Message);
            }
        }
        #endregion

        #region 建立固定方向排列的刺繡路線[funCreateStitchPath2]
        /// <summary> 建立固定方向排列的刺繡路線</summary>
        /// <param name="S">要使用的切線斜率</param>
        /// <param name="CPs_Idx">要使用的控制點群</param>
        /// <param name="L">各線段之間的間距距離</param>
        /// <param name="StitchP">輸出的刺繡路線點</param>
        /// <param name="StitchAngle">刺繡角度</param>
        /// <returns></returns>
        private bool funCreateStitchPath2(double S, int CPs_Idx, float L, out List<PointF> StitchP,double StitchAngle) 
        {
            // StitchP is assigned before the try, so the out parameter has a value on every path.
            StitchP = new List<PointF>();

            try
            {
                //建立一個和CPs[CPs_Idx]相同長度的點陣列
                PointF[] a = CPs[CPs_Idx].ToArray();

                // Same cos(StitchAngle) spacing correction as in funCreateStitchPath1_new, but it
                // uses the StitchAngle parameter. Convert.ToSingle applies the class culture.
                if (S != 0 && !double.IsInfinity(S))
                {
                    L = L / Convert.ToSingle(Math.Sin((90 - StitchAngle) * (Math.PI / 180)),culture);
                    L = Math.Abs(L);
                }

                // ang is the slope perpendicular to the scan lines (-1/S). Horizontal lines get
                // +infinity and vertical lines get 0. Example: S = 2 gives ang = -0.5. It is used
                // to rank crossings along a scan line and to pick the span direction.
                float ang = 0;      //找交點的條件

                if (S == 0) ang = float.PositiveInfinity;
                else if (double.IsInfinity(S)) ang = 0;
                else ang = -1 / Convert.ToSingle(S,culture);  // 1 / s

                // ss records the scan-line kind: 1 for horizontal, 2 for vertical, 0 for sloped.
                // It decides which coordinate of ST is advanced after each line.
                int ss = 0;
                if (S == 0) ss = 1;
                else if (double.IsInfinity(S)) ss = 2;

                PointF ST, CNT;
                PointF[] r = new PointF[4];
                int j;
                List<PointF> TempP = new List<PointF>();
                bool NotFind;
                PointF[] s = new PointF[3];
                float[] t = new float[3] ;
                int Num = 0;
                int STP_Idx=0;
                bool blnclose = false;
                bool ErrDir = true; //判斷是否為反方向
                // funGetStitchStartPoint returns the segment index where the sweep starts and the
                // first scan-line origin ST. A result of -1 aborts with a message naming the
                // boundary group.
                STP_Idx = clsFunction.funGetStitchStartPoint(a, CP_closestate[CPs_Idx], S, out ST);
                if (STP_Idx == -1)
                    throw new Exception("無法找到邊界編號: " + CPs_Idx + " 之刺繡起始點!");
                // On a closed loop the last index is mapped to 0, so the four-point read that
                // starts there stays inside the array.
                if (STP_Idx == a.Length - 1 && CP_closestate[CPs_Idx])
                    STP_Idx = 0;
                // Each pass handles one scan line through ST with slope S. The only way out is the
                // break taken when a line meets no boundary at all.
                while (true)
                {
                    // Each scan line restarts at the start segment, and TempP collects only that
                    // line's crossings.
                    j = STP_Idx;

                    TempP.Clear();  //清除暫存點群

                    // Each step reads one cubic segment r[0..3] and leaves j on its last point,
                    // which is also the next segment's first point.
                    do
                    {
                        r[0] = a[j];
                        r[1] = a[++j];
                        r[2] = a[++j];
                        r[3] = a[++j];
                        Num = 0;

                        double temp;
                        // A segment that CheckBezierIsLine reports as straight is cut with a
                        // line-line intersection. A straight segment whose slope is within 0.0001
                        // of S, or that is vertical like S, is skipped, because it has no single
                        // crossing with the scan line.
                        if (CheckBezierIsLine(r,0,out temp))  //直線
                        {
                            if (!(Math.Abs(temp - S) < 0.0001f || (double.IsInfinity(temp) && double.IsInfinity(S))))
                            {
                                if (GetIntersection(r[0], r[3], ST, S, out CNT)) //與線有交點
                                {
                                    Num = 1; //求得解
                                    s[0] = CNT;
                                }
                            }
                        }
                        else
                        {
                            // For a curved segment, CheckIntersection acts as a gate, and then the
                            // cubic solver returns up to three crossings in s (the arrays hold
                            // three) and their parameters in t.
                            if (CheckIntersection(r, ST, S, out CNT)) //與線有交點
                                Num = CubicEquationSolver(r, S, ST, out s, out t);   //求得解
                        }
                        if (Num > 0)
                        {
                            // Crossings are kept only if not already in TempP, compared with exact
                            // equality. A crossing at a joint shared by two segments would
                            // otherwise be counted twice.
                            for (int jj = 0; jj < Num; jj++)
                            {
                                NotFind = false;
                                foreach (PointF Temp in TempP)
                                {
                                    if (s[jj] == Temp)
                                    {
                                        NotFind = true;
                                        break;
                                    }
                                }
                                if (NotFind == false)
                                    TempP.Add(s[jj]);     //將所求解加入暫存點群
                            }
                        }


                        // Reaching the array end restarts the read at 0. The do-loop ends when j
                        // comes back to the start segment.
                        if (j >= a.Length - 1)
                        {
                            j = 0;
                        }
                    } while (j != STP_Idx);

                    // A scan line with no crossings has passed beyond the shape, so the fill ends
                    // here.
                    if (TempP.Count == 0)
                    {
                        break;      //跳出while()不跑 繼續刺繡
                    }

                    int IdxMin, IdxMax;
                    // Only on the first line, a single crossing becomes a span from ST to that
                    // crossing, and only when they are more than 1 unit apart. A lone crossing on
                    // a later line adds nothing.
                    if (ErrDir && TempP.Count == 1)   //起始方向幫
                    {
                        double L1 = Math.Sqrt((double)(((ST.X-TempP[0].X) * (ST.X - TempP[0].X)) + ((ST.Y - TempP[0].Y) * (ST.Y - TempP[0].Y))));
                        if (L1 > 1)
                        {
                            StitchP.Add(new PointF(ST.X, ST.Y));
                            StitchP.Add(TempP[0]);
                        }
                        
                    }
                    else if (TempP.Count > 1)
                    {
                        // With more than two crossings, only the two outermost along the scan line
                        // are used, so inner crossings (holes, concave dents) are spanned straight
                        // over.
                        if (TempP.Count > 2)     //大於二點
                        {
                            int lenght = TempP.Count;
                            double[] px = new double[lenght];  //與直線所有的交點
                            int[] px_Idx = new int[lenght];  //與直線所有的交點
                            double cpx = 0;
                            double addcpx = 0;
                            PointF Temp = new PointF(TempP[0].X, TempP[0].Y);
                            px[0] = 0;
                            px_Idx[0] = 0;

                            // px[j] is the position of crossing j relative to TempP[0] along the
                            // scan line: the X difference for horizontal lines, the Y difference
                            // for vertical lines, otherwise ang·dx − dy. Example: S = 1 (ang = -1)
                            // with TempP[0] at (0,0) gives 6 for (3,3) and -2 for (-1,-1).
                            for (j = 1; j < lenght; j++)
                            {
                                PointF Temp1 = TempP[j];
                                if (S == 0)
                                    px[j] = Temp.X - Temp1.X;
                                else if (double.IsInfinity(S))
                                    px[j] = Temp.Y - Temp1.Y;
                                else
                                    px[j] = ang * (Temp.X - Temp1.X) - (Temp.Y - Temp1.Y);
                                px_Idx[j] = j;
                            }


                            // A bubble sort puts px in ascending order and carries px_Idx along,
                            // so px_Idx maps each sorted position back to its TempP entry.
                            for (j = 0; j < px.Length - 1; j++)
                            {
                                for (int i = 1; i < px.Length; i++)
                                {
                                    if (px[i] < px[i - 1])
                                    {
                                        addcpx = px[i - 1];
                                        px[i - 1] = px[i];
                                        px[i] = addcpx;
                                        cpx = px_Idx[i - 1];
                                        px_Idx[i - 1] = px_Idx[i];
                                        px_Idx[i] = Convert.ToInt32(cpx);

                                    }
                                }
                            }
                            // The smallest and largest positions give the two ends of the span.
                            IdxMin = px_Idx[0];
                            IdxMax = px_Idx[px_Idx.Length - 1];
                        }
                        else
                        {
                            // Exactly two crossings are used as they are.
                            IdxMin = 0;
                            IdxMax = 1;
                        }
                        // K tests which side of the span's midpoint the IdxMin end lies on. When
                        // that end has the same X as the midpoint, only the Y difference is used.
                        // The sign of K sets the stitching direction of the span.
                        CNT = new PointF((TempP[IdxMin].X + TempP[IdxMax].X) / 2, (TempP[IdxMin].Y + TempP[IdxMax].Y) / 2);    //取出中間值並帶入求函數值
                        float K; //要染色的方向性
                        if (TempP[IdxMin].X - CNT.X == 0) K = -(TempP[IdxMin].Y - CNT.Y);
                        else K = ang * (TempP[IdxMin].X - CNT.X) - (TempP[IdxMin].Y - CNT.Y);
                        // The first line always runs IdxMin→IdxMax when K > 0. blnclose = true
                        // marks that line as the "forward" one, so alternation can start from it.
                        if (ErrDir)
                        {
                            if (K > 0)
                            {
                                StitchP.Add(TempP[IdxMin]);
                                StitchP.Add(TempP[IdxMax]);
                            }
                            else
                            {
                                StitchP.Add(TempP[IdxMax]);
                                StitchP.Add(TempP[IdxMin]);
                            }
                            blnclose = true;
                        }
                        else
                        {
                            // OtherAreafillStitch flips the K rule on every other line using
                            // blnclose, so consecutive spans run back and forth. Other fill types
                            // apply the K > 0 rule on every line, so all spans keep one
                            // orientation rule.
                            if (FillStitchType == ZH_StitchGlobal.BlockStitchDetailType.OtherAreafillStitch)
                            {
                                if (!blnclose)
                                {
                                    if (K > 0)
                                    {
                                        StitchP.Add(TempP[IdxMin]);
                                        StitchP.Add(TempP[IdxMax]);
                                    }
                                    else
                                    {
                                        StitchP.Add(TempP[IdxMax]);
                                        StitchP.Add(TempP[IdxMin]);
                                    }
                                    blnclose = true;
                                }
                                else
                                {
                                    if (K < 0)
                                    {
                                        StitchP.Add(TempP[IdxMin]);
                                        StitchP.Add(TempP[IdxMax]);
                                    }
                                    else
                                    {
                                        StitchP.Add(TempP[IdxMax]);
                                        StitchP.Add(TempP[IdxMin]);
                                    }
                                    blnclose = false;
                                }
                            }
                            else
                            {
                                if (K > 0)   // > 0 決定目標方向
                                {
                                    StitchP.Add(TempP[IdxMin]);
                                    StitchP.Add(TempP[IdxMax]);
                                }
                                else
                                {
                                    StitchP.Add(TempP[IdxMax]);
                                    StitchP.Add(TempP[IdxMin]);
                                }

                            }
                        }
                    }

                    // Only the first scan line gets the single-crossing and start-point handling.
                    ErrDir = false;

                    // The next scan line is offset by L: in Y for horizontal and sloped lines, in
                    // X for vertical ones.
                    if (ss == 1)
                        ST.Y += L;
                    else if (ss == 2)
                        ST.X += L;
                    else
                        ST.Y += L;
                    
                }

                return true;
            }
            catch (Exception ex)
            {
                StitchP = null;
                throw new Exception("funCreateStitchPath:" + ex.Message);
            }
        }
        #endregion

        #region 判斷下個刺繡區塊是否需要進行車縫方向反轉[funCheckNextBlockToReverse]
        /// <summary>判斷下個刺繡區塊是否需要進行車縫方向反轉</summary>
        private void funCheckNextBlockToReverse(int Bidx, int nexBidx, ref bool blnReverse,childblocks ChildBlocks)
        {
            block_TANLines BL, BL1;
            List<PointF> LINES,LINES1;
            bool FindIdx = false;
            int BL_CPs_len, BL1_CPs_len;
            BL_CPs_len = BL1_CPs_len = 0;
            // The result defaults to "no reversal" unless a rule below sets it.
            blnReverse = false;

            try
            {
                // Each block's tangent line is a knot list, and CPs_Idx runs in parallel to it,
                // naming the boundary group of each knot. The loops below index CPs_Idx by knot
                // position, so CPs_Idx must be at least as long as knots.
                BL = ChildBlocks.Blocks[Bidx].Block_TANLines;
                BL1 = ChildBlocks.Blocks[nexBidx].Block_TANLines;

                LINES = BL.knots;
                LINES1 = BL1.knots;

                // S1/S2 are the first and last knots of the current block, and E1/E2 those of the
                // next block.
                PointF S1 = LINES[0], S2 = LINES[(LINES.Count - 1)];
                PointF E1 = LINES1[0], E2 = LINES1[(LINES1.Count - 1)];

                int Lidx = 0;
                // This looks for a knot both blocks share: the same boundary group and the
                // identical point. The first match stops both loops, and BL_CPs_len is left at its
                // position in the current block.
                for (BL_CPs_len = 0; BL_CPs_len < LINES.Count; BL_CPs_len++)
                {
                    for (BL1_CPs_len = 0; BL1_CPs_len < LINES1.Count; BL1_CPs_len++)
                    {
                        if (BL.CPs_Idx[BL_CPs_len] == BL1.CPs_Idx[BL1_CPs_len])
                        {
                            if (LINES[BL_CPs_len] == LINES1[BL1_CPs_len])
                            {
                                FindIdx = true;
                                break;
                            }
                        }
                    }
                    if (FindIdx)
                    { 
                        break;
                    }
                }

                if (FindIdx)
                {
                    // A shared knot at position 0 or 1 of the current block means the blocks meet
                    // at its leading edge, so the next block is reversed. A match at position 2 or
                    // later leaves it unreversed.
                    if (BL_CPs_len == 0 || BL_CPs_len == 1)
                        blnReverse = true;
                }
                else
                {
                    // With no shared knot, each pairing of end knots is measured with
                    // GetPointToLineDistance using the fill slope Stitch_S. A value under Dis (1)
                    // counts as touching.
                    double d1 = GetPointToLineDistance(S1, E1, Stitch_S);
                    double d2 = GetPointToLineDistance(S1, E2, Stitch_S);
                    double d3 = GetPointToLineDistance(S2, E1, Stitch_S);
                    double d4 = GetPointToLineDistance(S2, E2, Stitch_S);
                    double Dis = 1;
                    PointF CP = PointF.Empty;
                    // A pairing is accepted only if both ends belong to the same boundary group,
                    // and a line of slope Stitch_NormalS through one block's end must hit the
                    // other block's end segment. Lidx records the pairing: 1 first/first, 2
                    // first/last, 3 last/first, 4 last/last. The else-if chain keeps the first
                    // pairing that touches.
                    if ( d1 < Dis && BL.CPs_Idx[0] == BL1.CPs_Idx[0])
                    {
                        if (GetIntersection(LINES1[0], LINES1[1], S1, Stitch_NormalS, out CP) || GetIntersection(LINES[0], LINES[1], E1, Stitch_NormalS, out CP))
                            Lidx = 1;
                    }
                    else if (d2 < Dis && BL.CPs_Idx[0] == BL1.CPs_Idx[(BL1.CPs_Idx.Count - 2)])
                    {
                        if (GetIntersection(LINES1[(LINES1.Count - 2)], LINES1[(LINES1.Count - 1)], S1, Stitch_NormalS, out CP) || GetIntersection(LINES[0], LINES[1], E2, Stitch_NormalS, out CP))
                        {
                            Lidx = 2;
                           
                        }
                    }
                    else if (d3 < Dis && BL.CPs_Idx[(BL.CPs_Idx.Count - 2)] == BL1.CPs_Idx[0])
                    {
                        if (GetIntersection(LINES1[0], LINES1[1], S2, Stitch_NormalS, out CP) || GetIntersection(LINES[(LINES.Count - 2)], LINES[(LINES.Count - 1)], E1, Stitch_NormalS, out CP))
                        {
                            Lidx = 3;
                         
                        }

                    }
                    else if (d4 < Dis && BL.CPs_Idx[(BL.CPs_Idx.Count - 2)] == BL1.CPs_Idx[(BL1.CPs_Idx.Count - 2)])
                    {
                        if (GetIntersection(LINES1[(LINES1.Count - 2)], LINES1[(LINES1.Count - 1)], S2, Stitch_NormalS, out CP) || GetIntersection(LINES[(LINES.Count - 2)], LINES[(LINES.Count - 1)], E2, Stitch_NormalS, out CP))
                            Lidx = 4;
                    }
                    // Only pairings at the current block's first end (1 or 2) reverse the next
                    // block. This matches the shared-knot rule above.
                    if (Lidx == 1 || Lidx == 2)
                        blnReverse = true;
                }

            }
            catch (Exception ex)
            {
                // Failures are rethrown with the method name prefixed to the message.
                throw new Exception("funCheckNextBlockToReverse:" + ex.Message);
            }
        }
        #endregion

        #region 尋找在沿著等高點線(或垂直等高點線)進行移動的過中是 "相交" 點
        /// <summary>尋找在沿著等高點線(或垂直等高點線)進行移動的過中是 "相交" 點，並產生移動量</summary>
        private bool funGetAxisStepDirect(double S, childblock BS, ref float L)
        {
            // Two trial scan lines are placed at +L and −L from the block's first knot along the
            // stepping axis. Each is cut against the boundary segments between the block's two
            // tangent knots. True means a crossing was found, and L is left negative when only the
            // minus side had one.
            try
            {
                int CPsIdx1, CPsIdx2;
                float CP_t1, CP_t2;

                // Vertical scan lines step in X (SC = 2), and all others step in Y.
                int SC;
                if (double.IsInfinity(S))
                    SC = 2;
                else
                    SC = 1;

                // L enters as a magnitude, so its sign on return comes only from this method.
                L = Math.Abs(L);
                int start = BS.Block_Rel[0];
                int STP_Idx = BS.Block_TANLines.CPs_Idx[0];
                PointF CurrentP, knots1, knots2;

                // A block with one relation entry uses tangent knots 0 and 1. Otherwise it uses
                // knots 0 and 2. In both cases Block_Rel[0] == 1 makes the range run from knot 0
                // to the other knot, and any other value runs it the other way. CP_Idx gives the
                // segment start index and CP_t the curve parameter of each knot.
                if (BS.Block_Rel.Count == 1)
                {
                    CurrentP = knots1 = BS.Block_TANLines.knots[0];
                    knots2 = BS.Block_TANLines.knots[1];
                    if (start == 1)
                    {
                        // 1 0 2
                        CPsIdx1 = BS.Block_TANLines.CP_Idx[0];
                        CPsIdx2 = BS.Block_TANLines.CP_Idx[1];
                        CP_t1 = BS.Block_TANLines.CP_t[0];
                        CP_t2 = BS.Block_TANLines.CP_t[1];
                    }
                    else
                    {
                        // 0 1 2
                        CPsIdx2 = BS.Block_TANLines.CP_Idx[0];
                        CPsIdx1 = BS.Block_TANLines.CP_Idx[1];
                        CP_t2 = BS.Block_TANLines.CP_t[0];
                        CP_t1 = BS.Block_TANLines.CP_t[1];
                    }
                }
                else
                {
                    CurrentP = knots1 = BS.Block_TANLines.knots[0];
                    knots2 = BS.Block_TANLines.knots[2];
                    if (start == 1)
                    {
                        // 1 0 2 3
                        CPsIdx1 = BS.Block_TANLines.CP_Idx[0];
                        CPsIdx2 = BS.Block_TANLines.CP_Idx[2];
                        CP_t1 = BS.Block_TANLines.CP_t[0];
                        CP_t2 = BS.Block_TANLines.CP_t[2];
                    }
                    else
                    {
                        // 0 1 2 3 
                        CPsIdx2 = BS.Block_TANLines.CP_Idx[0];
                        CPsIdx1 = BS.Block_TANLines.CP_Idx[2];
                        CP_t2 = BS.Block_TANLines.CP_t[0];
                        CP_t1 = BS.Block_TANLines.CP_t[2];
                    }
                }

                bool blnHaveAns = false;
                int num;
                PointF[] s;
                float[] t;
                int i = 0;
                PointF[] CP = CPs[STP_Idx].ToArray();
                bool blnCloseMode = clsFunction.IsClosedLoop(CP);
                PointF[] g = new PointF[4];
                int q;

                // A range starting at t = 1 begins at the next segment with t = 0. On the last
                // segment this wraps to segment 0 only for a closed loop. Example: with 10 points
                // (segments at 0, 3 and 6), CPsIdx1 = 6 gives 6+3 = 9 = Length-1, so a closed
                // chain moves to 0.
                if (CP_t1 == 1)
                {
                    if (CPsIdx1 + 3 == CP.Length - 1)
                    {
                        if (blnCloseMode)
                        {
                            CPsIdx1 = 0;
                            CP_t1 = 0;
                        }
                    }
                    else if (CPsIdx1 + 3 < CP.Length - 1)
                    {
                        CPsIdx1 += 3;
                        CP_t1 = 0;
                    }
                }
                // Likewise, a range ending at t = 0 ends at t = 1 of the previous segment. Before
                // the first segment, a closed loop wraps to the last segment start (Length-4).
                if (CP_t2 == 0)
                {
                    if (CPsIdx2 - 3 < 0)
                    {
                        if (blnCloseMode)
                        {
                            CPsIdx2 = (CP.Length - 4);
                            CP_t2 = 1;
                        }
                    }
                    else
                    {
                        CPsIdx2 -= 3;
                        CP_t2 = 1;
                    }
                }

                do
                {
                    // i = 0 tries knot + L, and i = 1 tries knot − L. Only the stepping coordinate
                    // changes.
                    if (i == 0)
                    {
                        if (SC == 2)
                            CurrentP.X = knots1.X + L;
                        else
                            CurrentP.Y = knots1.Y + L;
                    }
                    else if (i == 1)
                    {
                        if (SC == 2)
                            CurrentP.X = knots1.X - L;
                        else
                            CurrentP.Y = knots1.Y - L;
                    }

                    // CurrentToEnd is true when the range does not wrap past the array end: an
                    // open chain, or a start that comes before the end. If it is false, the walk
                    // runs to the array end and then restarts at 0.
                    bool CurrentToEnd = false;
                    if (!blnCloseMode || (CPsIdx1 == CPsIdx2 && CP_t1 < CP_t2) || (CPsIdx1 < CPsIdx2))
                        CurrentToEnd = true;


                    bool sd = false;
                    // q starts at the range's first segment. After the four reads q is the
                    // segment's last point, so q−3 is its start index. sd flags that the range's
                    // last segment has been reached.
                    q = CPsIdx1;
                    do
                    {
                        g[0] = CP[q];
                        g[1] = CP[++q];
                        g[2] = CP[++q];
                        g[3] = CP[++q];

                        if (((q - 3) == CPsIdx2) && CurrentToEnd)
                            sd = true;

                        num = clsFunction.CubicEquationSolver(g, S, CurrentP, out s, out t);
                        int j;
                        if (num > 0)
                        {
                            for (j = 0; j < num; j++)
                            {
                                // A root counts only if its t lies inside the range. On a single
                                // segment with t1 < t2 the range is (t1, t2]. If t2 < t1 the range
                                // wraps, so t > t1 or t ≤ t2. The first segment needs t > t1, the
                                // last needs t ≤ t2, and middle segments accept any root. Example:
                                // t1 = 0.2, t2 = 0.8 accepts t = 0.5 and rejects 0.9.
                                if ((q - 3) == CPsIdx1 && CPsIdx1 == CPsIdx2)
                                {
                                    if (CP_t2 > CP_t1 && t[j] > Math.Abs(CP_t1) && t[j] <= Math.Abs(CP_t2))
                                        blnHaveAns = true;
                                    else if (CP_t2 < CP_t1 && (t[j] > Math.Abs(CP_t1) || t[j] <= Math.Abs(CP_t2)))
                                        blnHaveAns = true;
                                }
                                else if ((q - 3) == CPsIdx1 && t[j] > Math.Abs(CP_t1))
                                    blnHaveAns = true;
                                else if (((q - 3) == CPsIdx2) && t[j] <= Math.Abs(CP_t2))
                                    blnHaveAns = true;
                                else if ((q - 3) != CPsIdx1 && (q - 3) != CPsIdx2)
                                    blnHaveAns = true;

                                if (blnHaveAns)
                                {
                                    if (BS.Block_Shape == 2)
                                    {
                                        if (GetTwoPointDistance(s[j], knots2) < 1)  //各區塊一開始會與知剛才走過的交點重疊
                                            continue;
                                    }
                                    // A hit on the minus trial hands back −L, so the caller steps
                                    // in the negative direction. For example, 7 becomes −7.
                                    if (i == 1)
                                        L = L * -1;
                                    return true;
                                }
                            }
                        }
                        // A wrapping range continues from segment 0 once the array end is reached.
                        if (q == CP.Length - 1 && CurrentToEnd == false)
                        {
                            CurrentToEnd = true;
                            q = 0;
                        }
                        if (sd)
                        {
                            break;
                        }
                    } while (true);

                    i++;
                } while (i < 2);

                // Neither trial produced a crossing. L is left positive.
                return false;
            }
            catch (Exception ex)
            {
                throw new Exception("funGetAxisStepDirect:" + ex.Message);
            }
        }
        #endregion
        #region 形成刺繡路線(正方形)[funStitichPathSection_Square_new]
        /// <summary>形成刺繡路線(正方形)</summary>
        /// <param name="S">切線斜率</param>
        /// <param name="L">線段間距</param>
        /// <param name="BS">block</param>
        private List<PointF> funStitichPathSection_Square_new(double S, float L, childblock BS)
        {
            try
            {
                //刺繡區塊的兩條控制點群
                int CPsIdx1 = BS.Block_TANLines.CPs_Idx[0];
                int CPsIdx2 = BS.Block_TANLines.CPs_Idx[1];

                int ss = 0;
                if (S == 0)
                    ss = 1;
                else if (double.IsInfinity(S))
                    ss = 2;

                int Search1_P1_Idx, Search1_P2_Idx, Search2_P1_Idx, Search2_P2_Idx;
                float Search1_P1_t, Search1_P2_t, Search2_P1_t, Search2_P2_t;
                bool Search1_P2_Close, Search2_P2_Close;

                // GetBezierSearchPOS_Square gives, for each boundary, the segment indices, t
                // limits and closed flag that bound where crossings may be taken.
                GetBezierSearchPOS_Square(BS, out Search1_P1_Idx, out Search1_P2_Idx, out Search1_P1_t, out Search1_P2_t, out Search1_P2_Close, out Search2_P1_Idx, out Search2_P2_Idx, out Search2_P1_t, out Search2_P2_t, out Search2_P2_Close);
                // knots1–knots2 is the edge where the fill starts, and knots3–knots4 is the edge
                // it must reach. STP1 is the scan-line origin and starts at knots1.
                PointF knots1 = BS.Block_TANLines.knots[0];
                PointF knots2 = BS.Block_TANLines.knots[1];
                PointF knots3 = BS.Block_TANLines.knots[2];
                PointF knots4 = BS.Block_TANLines.knots[3];
                PointF STP1 = new PointF(knots1.X, knots1.Y);
                List<PointF> ST_P = new List<PointF>();

                // ST_P_idx and ST_P_t stay parallel to ST_P: each rung adds two entries (one per
                // boundary) giving the segment index and t of its crossings.
                List<int> ST_P_idx = new List<int>();
                List<float> ST_P_t = new List<float>();

                double tg;
                bool blnFind = false;
                bool sc_StitchType = false;
                bool blnReverse = false;
                PointF Temp;
                double K;
                // KK is the slope perpendicular to the scan lines. It is used, like ang in
                // funCreateStitchPath2, to orient each rung from the sign of K.
                double KK = -1 * (1 / S);
                List<PointF> knots = new List<PointF>();

                // tg is the slope of the starting edge, rounded to four decimals with the class
                // culture. A magnitude of 1000 or more is treated as vertical, so it can be
                // compared with S.
                tg = (knots1.Y - knots2.Y) / (knots1.X - knots2.X);
                tg = Convert.ToDouble(tg.ToString("0.0000", culture),culture);
                if (Math.Abs(tg) >= 1000)
                    tg = Double.PositiveInfinity;
                // When exactly one of S and the edge slope is vertical, the edge does not lie
                // along the scan lines. The first rung is then recut: the scan line through knots1
                // against the second boundary, or failing that the line through knots2 against the
                // first. If neither gives exactly two points, the edge itself is used.
                if (((double.IsInfinity(S) && !double.IsInfinity(tg)) ||
                    (!double.IsInfinity(S) && double.IsInfinity(tg)))
                    && !( Convert.ToDouble(S.ToString("0.0000",culture),culture) == tg))
                {

                    knots = funStitchPathSection_CuttingLine(CPsIdx2, Search2_P1_Idx, Search2_P2_Idx, knots1, S, 1, Search2_P1_t, Search2_P2_t, Search2_P2_Close);

                    if (knots.Count != 2)
                    {
                        knots = funStitchPathSection_CuttingLine(CPsIdx1, Search1_P1_Idx, Search1_P2_Idx, knots2, S, 1, Search1_P1_t, Search1_P2_t, Search1_P2_Close);
                        if (knots.Count != 2)
                        {
                            knots.Add(new PointF(knots1.X, knots1.Y));
                            knots.Add(new PointF(knots2.X, knots2.Y));
                        }
                    }
                }
                else
                {
                    knots.Add(new PointF(knots1.X, knots1.Y));
                    knots.Add(new PointF(knots2.X, knots2.Y));
                }

                // The first rung is oriented by the sign of K about its midpoint, the same way as
                // in funCreateStitchPath2. Its index/t entries come from the block's first two
                // tangent knots.
                Temp = new PointF(((knots[0].X + knots[1].X) / 2), (knots[0].Y + knots[1].Y) / 2);
                K = (float)KK * (knots[0].X - Temp.X) - (knots[0].Y - Temp.Y);
                if (K > 0)
                {
                    ST_P.Add(knots[0]);
                    ST_P.Add(knots[1]);
                }
                else
                {
                    ST_P.Add(knots[1]);
                    ST_P.Add(knots[0]);
                }
                ST_P_idx.Add(BS.Block_TANLines.CP_Idx[0]);
                ST_P_t.Add(BS.Block_TANLines.CP_t[0]);
                ST_P_idx.Add(BS.Block_TANLines.CP_Idx[1]);
                ST_P_t.Add(BS.Block_TANLines.CP_t[1]);
                // The first rung counts as the "forward" line for the alternating fill type.
                sc_StitchType = true;

                // SearchEndPoint is where the scan line through knots4 meets the axis line through
                // knots1. Its distance Dis is how far the stepping has to travel. Each step
                // reduces Dis by |L|. Example: Dis = 50 and L = 4 gives 13 scan lines before Dis
                // drops to −2.
                PointF SearchEndPoint = PointF.Empty;
                if (ss == 2)
                    SearchEndPoint = GetIntersection(knots4, S, knots1, 0);
                else
                    SearchEndPoint = GetIntersection(knots4, S, knots1, double.PositiveInfinity);

                double Dis = GetTwoPointDistance(SearchEndPoint, knots1);

                // errcount counts consecutive steps where neither boundary was crossed. More than
                // five ends the fill.
                int errcount = 0;
                // The first step is taken before the loop, so the starting edge is not cut a
                // second time.
                if (ss == 1)
                    STP1.Y += L;
                else if (ss == 2)
                    STP1.X += L;
                else
                    STP1.Y += L;

                do
                {
                    int CtrlP_Idx1, CtrlP_Idx2;
                    CtrlP_Idx1 = CtrlP_Idx2 = -1;

                    float CtrlP_t1, CtrlP_t2;
                    CtrlP_t1 = CtrlP_t2 = -1f;
                    //取線段上的交點
                    PointF CrossP = funStitchPathSection_GetIntersection(S, STP1, CPs[CPsIdx1].ToArray(), Search1_P1_Idx, Search1_P2_Idx, Search1_P1_t, Search1_P2_t, Search1_P2_Close, ref CtrlP_Idx1, ref CtrlP_t1);
                    PointF CrossP1 = funStitchPathSection_GetIntersection(S, STP1, CPs[CPsIdx2].ToArray(), Search2_P1_Idx, Search2_P2_Idx, Search2_P1_t, Search2_P2_t, Search2_P2_Close, ref CtrlP_Idx2, ref CtrlP_t2);
                    if (L >= 0)
                        Dis = Dis - L;
                    else
                        Dis = Dis + L;

                    // A step where only one boundary is crossed adds no rung and leaves errcount
                    // unchanged.
                    if (CrossP == PointF.Empty && CrossP1 == PointF.Empty)
                    {
                        errcount = errcount + 1;
                    }
                    else if (CrossP != PointF.Empty && CrossP1 != PointF.Empty)
                    {
                        errcount = 0;
                        ST_P_idx.Add(CtrlP_Idx1);
                        ST_P_t.Add(CtrlP_t1);
                        ST_P_idx.Add(CtrlP_Idx2);
                        ST_P_t.Add(CtrlP_t2);
                        Temp = new PointF((CrossP.X + CrossP1.X) / 2, (CrossP.Y + CrossP1.Y) / 2);
                        K = (float)KK * (CrossP.X - Temp.X) - (CrossP.Y - Temp.Y);
                        // OtherAreafillStitch alternates the K rule through sc_StitchType, as
                        // blnclose does in funCreateStitchPath2, so rungs run back and forth.
                        if (FillStitchType == ZH_StitchGlobal.BlockStitchDetailType.OtherAreafillStitch)
                        {
                            if (!sc_StitchType)
                            {
                                if (K > 0)
                                { 
                                    ST_P.Add(CrossP);
                                    ST_P.Add(CrossP1);
                                }
                                else
                                {
                                    ST_P.Add(CrossP1);
                                    ST_P.Add(CrossP);
                                }
                                sc_StitchType = true;
                            }
                            else
                            {
                                if (K < 0)
                                {
                                    ST_P.Add(CrossP);
                                    ST_P.Add(CrossP1);
                                }
                                else
                                {
                                    ST_P.Add(CrossP1);
                                    ST_P.Add(CrossP);
                                }
                                sc_StitchType = false;
                            }
                        }
                        else
                        {
                            if (blnReverse && !blnFind)
                            {
                                PointF[] GetP = new PointF[4];
                                GetP[0] = ST_P[(ST_P.Count - 2)];
                                GetP[1] = ST_P[(ST_P.Count - 1)];
                                if (K > 0)
                                {
                                    GetP[2] = new PointF(CrossP.X, CrossP.Y);
                                    GetP[3] = new PointF(CrossP1.X, CrossP1.Y);
                                }
                                else
                                {
                                    GetP[3] = new PointF(CrossP.X, CrossP.Y);
                                    GetP[2] = new PointF(CrossP1.X, CrossP1.Y);
                                }
                                double tg1P1 = (GetP[0].Y - GetP[3].Y) / (GetP[0].X - GetP[3].X);
                                double tg2P2 = (GetP[1].Y - GetP[2].Y) / (GetP[1].X - GetP[2].X);
                                bool blnclose1 = false, blnclose2 = false;
                                int Back1_P1_Idx, Back1_P2_Idx, Back2_P1_Idx, Back2_P2_Idx;
                                float Back1_P1_t, Back1_P2_t, Back2_P1_t, Back2_P2_t;
                                int CP1_Old_Idx = ST_P_idx[(ST_P_idx.Count - 4)];
                                int CP2_Old_Idx = ST_P_idx[(ST_P_idx.Count - 2)];
                                float CP1_Old_t = ST_P_t[(ST_P_t.Count - 4)];
                                float CP2_Old_t = ST_P_t[(ST_P_t.Count - 2)];
                                GetBezierSearchPOS(BS.Block_Rel[0], CP1_Old_Idx, CP1_Old_t, CP2_Old_Idx, CP2_Old_t, out Back1_P1_Idx, out Back1_P2_Idx, out Back1_P1_t, out Back1_P2_t, out blnclose1);
                                int CP3_Old_Idx = ST_P_idx[(ST_P_idx.Count - 3)];
                                int CP4_Old_Idx = ST_P_idx[(ST_P_idx.Count - 1)];
                                float CP3_Old_t = ST_P_t[(ST_P_t.Count - 3)];
                                float CP4_Old_t = ST_P_t[(ST_P_t.Count - 1)];
                                GetBezierSearchPOS(BS.Block_Rel[1], CP3_Old_Idx, CP3_Old_t, CP4_Old_Idx, CP4_Old_t, out Back2_P1_Idx, out Back2_P2_Idx, out Back2_P1_t, out Back2_P2_t, out blnclose2);
                                PointF CrossP2 = funStitchPathSection_GetIntersection(tg1P1, GetP[0], S, CPs[CPsIdx1].ToArray(), Back1_P1_Idx, Back1_P2_Idx, Back1_P1_t, Back1_P2_t, blnclose1, GetP);
                                PointF CrossP3 = funStitchPathSection_GetIntersection(tg1P1, GetP[0], S, CPs[CPsIdx2].ToArray(), Back2_P1_Idx, Back2_P2_Idx, Back2_P1_t, Back2_P2_t, blnclose2, GetP);
                                if (CrossP2 != PointF.Empty && CrossP3 != PointF.Empty)
                                {
                                    double Dis1, Dis2;
                                    Dis1 = GetPointToLineDistance(CrossP2, STP1, S);
                                    Dis2 = GetPointToLineDistance(CrossP3, STP1, S);
                                    if (Dis1 <= Dis2)
                                        STP1 = new PointF(CrossP2.X, CrossP2.Y);
                                    else
                                        STP1 = new PointF(CrossP3.X, CrossP3.Y);
                                    blnFind = true;
                                    continue;
                                }
                                else if (CrossP2 != PointF.Empty)
                                {
                                    STP1 = new PointF(CrossP2.X, CrossP2.Y);
                                    blnFind = true;
                                    continue;
                                }
                                else if (CrossP3 != PointF.Empty)
                                {
                                    STP1 = new PointF(CrossP3.X, CrossP3.Y);
                                    blnFind = true;
                                    continue;
                                }

                                CrossP2 = funStitchPathSection_GetIntersection(tg2P2, GetP[1], S, CPs[CPsIdx1].ToArray(), Back1_P1_Idx, Back1_P2_Idx, Back1_P1_t, Back1_P2_t, blnclose1, GetP);
                                CrossP3 = funStitchPathSection_GetIntersection(tg2P2, GetP[1], S, CPs[CPsIdx2].ToArray(), Back2_P1_Idx, Back2_P2_Idx, Back2_P1_t, Back2_P2_t, blnclose2, GetP);
                                if (CrossP2 != PointF.Empty && CrossP3 != PointF.Empty)
                                {
                                    double Dis1, Dis2;
                                    Dis1 = GetPointToLineDistance(CrossP2, STP1, S);
                                    Dis2 = GetPointToLineDistance(CrossP3, STP1, S);
                                    if (Dis1 <= Dis2)
                                        STP1 = new PointF(CrossP2.X, CrossP2.Y);
                                    else
                                        STP1 = new PointF(CrossP3.X, CrossP3.Y);
                                    blnFind = true;
                                    continue;
                                }
                                else if (CrossP2 != PointF.Empty)
                                {
                                    STP1 = new PointF(CrossP2.X, CrossP2.Y);
                                    blnFind = true;
                                    continue;
                                }
                                else if (CrossP3 != PointF.Empty)
                                {
                                    STP1 = new PointF(CrossP3.X, CrossP3.Y);
                                    blnFind = true;
                                    continue;
                                }
                            }

                            // Other fill types orient every rung by the K > 0 rule.
                            if (K > 0)
                            {
                                ST_P.Add(CrossP);
                                ST_P.Add(CrossP1);
                            }
                            else
                            {
                                ST_P.Add(CrossP1);
                                ST_P.Add(CrossP);
                            }
                        }
                        blnFind = false;
                    }

                    // Advance the scan line: in Y for horizontal and sloped lines, in X for
                    // vertical ones.
                    if (ss == 1)
                        STP1.Y += L;
                    else if (ss == 2)
                        STP1.X += L;
                    else
                        STP1.Y += L;

                    // Stops once the travel distance is used up, or after more than five empty
                    // steps in a row.
                    if (Dis <= 0 || errcount > 5)
                        break;
                } while (true);

                // If the last rung did not end on an end-edge knot and lies more than
                // ConvertToPixel(1) from knots4, the knots3–knots4 edge is added as a final rung.
                // This lets the fill reach the far edge. It is oriented by the same K and
                // alternation rules.
                if (ST_P.Count > 0)
                {
                    PointF LastP = ST_P[ST_P.Count - 1];
                    if ((LastP != knots3) && (LastP != knots4))
                    {
                        double Dis1 = GetPointToLineDistance(knots4, LastP, ST_P[(ST_P.Count - 2)]);
                        if (Dis1 > ConvertToPixel(1))
                        {
                            Temp = new PointF((knots3.X + knots4.X) / 2, (knots3.Y + knots4.Y) / 2);
                            K = (float)KK * (knots3.X - Temp.X) - (knots3.Y - Temp.Y);
                            if (FillStitchType == ZH_StitchGlobal.BlockStitchDetailType.OtherAreafillStitch)
                            {
                                if (!sc_StitchType)
                                {
                                    if (K > 0)
                                    {
                                        ST_P.Add(knots3);
                                        ST_P.Add(knots4);
                                    }
                                    else
                                    {
                                        ST_P.Add(knots4);
                                        ST_P.Add(knots3);
                                    }
                                    sc_StitchType = true;
                                }
                                else
                                {
                                    if (K < 0)
                                    {
                                        ST_P.Add(knots3);
                                        ST_P.Add(knots4);
                                    }
                                    else
                                    {
                                        ST_P.Add(knots4);
                                        ST_P.Add(knots3);
                                    }
                                    sc_StitchType = false;
                                }

                            }
                            else
                            {
                                if (K > 0)
                                {
                                    ST_P.Add(knots3);
                                    ST_P.Add(knots4);
                                }
                                else
                                {
                                    ST_P.Add(knots4);
                                    ST_P.Add(knots3);
                                }
                            }
                        }
                    }
                }
                return ST_P;
            }
            catch (Exception ex)
            {
                // Failures are rethrown with a "funStitchPathSection_Square:" prefix on the
                // message.
                throw new Exception("funStitchPathSection_Square:" + ex.Message);
            }

        }
        #endregion
    }
}
