/*
 * Builds underlay stitch paths by laying parallel scan lines of slope S across cubic Bezier
 * outlines held in CPs, turning each line's crossings into a pair of consecutive points in a
 * PointF list. funCreateStitchPath2 sweeps a whole outline from a start point, while
 * funStitichPathSection_Square_new fills one four-knot block between two outlines, limited to
 * ranges from GetBezierSearchPOS_Square and GetBezierSearchPOS. funGetAxisStepDirect picks whether
 * axis-aligned lines step by +L or −L, and funCheckNextBlockToReverse sets a reverse flag from the
 * knot two blocks share. Underlay_StitchPointsOffsetProcess then pulls both ends of each pair
 * inward, relying on that pair layout. The three Reverse underlay types make consecutive lines
 * alternate direction; other types keep one direction.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Resources;
using System.Drawing;
using System.Globalization;

namespace PicStitch
{
    public partial class Underlay_Block:UnderlayStitch
    {
        /// <summary>
        /// 上包底水平直線刺繡路徑建構
        /// </summary>
        /// <param name="S">斜率</param>
        /// <param name="CPs_Idx">選擇外型編號</param>
        /// <param name="L">刺繡間距</param>
        /// <param name="StitchP">刺繡路徑&方向</param>
        /// <param name="StitchAngle">擺放角度</param>
        /// <returns>T(成功)/F(失敗)</returns>
        bool funCreateStitchPath2(double S, int CPs_Idx, float L, out List<PointF> StitchP, double StitchAngle)
        {
            // Produces at most one two-point stitch per scan line, moving the line by L each pass
            // from the start point given by clsFunction.funGetStitchStartPoint until a line meets
            // the outline nowhere; the result is always true, and any failure comes out as an
            // exception rethrown by the catch below.
            try
            {
                // Each Bezier segment is read as four consecutive entries of this array, and the
                // next segment begins on the last of those four.
                PointF[] CPArray = CPs[CPs_Idx].ToArray();

                // For a finite nonzero slope, L is divided by sin(90° − StitchAngle), which equals
                // cos(StitchAngle), with 0.0174532… converting degrees to radians; e.g. L = 2 and
                // StitchAngle = 30 gives 2 / 0.866 ≈ 2.31. In this branch the absolute value keeps
                // the step positive; horizontal and vertical lines keep L unchanged.
                if (S != 0 && !double.IsInfinity(S))
                {
                    L /= (float)Math.Sin((90 - StitchAngle) * 0.017453292519943295);
                    L = Math.Abs(L);
                }

                // CPState only selects the axis along which S1 moves at the end of each pass; the
                // general slope case moves in Y like the horizontal case.
                int CPState = 0;
                //0:一般斜線
                //1:Y軸直線
                //2:X軸直線
                if (S == 0) CPState = 1;
                else if (double.IsInfinity(S)) CPState = 2;

                StitchP = new List<PointF>();
                PointF Ip, S1;
                PointF[] CP1 = new PointF[4];

                int nextidx;
                List<PointF> KK = new List<PointF>();

                bool blnExist;
                PointF[] P5 = new PointF[3];
                float[] T5 = new float[3];
                int result;
                // blnLoopLine holds the direction of the last line for the reverse types; blnFirst
                // is true only during the first pass.
                bool blnLoopLine = false;
                bool blnFirst = true;
                PointF OP;
                double D;

                // Bf is the negative reciprocal of S, the perpendicular slope; in double
                // arithmetic S = 0 gives negative infinity and an infinite S gives −0, which the
                // sort below avoids but the direction test D still uses.
                double Bf = ((-1) * (1 / S));
                int CPStartidx;

                //---------------------------------------
                result = clsFunction.funGetStitchStartPoint(CPArray, CP_closestate[CPs_Idx], S, out S1);

                // A start index of −1 means no start point was found, so the outline is rejected;
                // on a closed outline a start on the last entry is moved to 0, since no segment
                // begins at the last entry.
                if (result == -1)
                {
                    throw new Exception("無法找到邊界編號: " + CPs_Idx + " 之刺繡起始點!");
                }
                else if ((result == CPArray.Length - 1) && CP_closestate[CPs_Idx])
                {
                    result = 0;
                }

                CPStartidx = result;
                // Each pass collects in KK the distinct points where the scan line through S1
                // meets the outline, then turns them into at most one stitch pair.
                while (true)
                {
                    nextidx = CPStartidx;
                    KK.Clear();

                    // Walks the segments once around: three increments reach the segment's last
                    // point, which is also the next segment's first; when fewer than three entries
                    // remain the index wraps to 0, e.g. with 7 entries from 0 it tests 0 and 3,
                    // then 6 + 3 > 7 sends it to 0. The loop stops only on returning exactly to
                    // CPStartidx.
                    do
                    {
                        CP1[0] = CPArray[nextidx];
                        CP1[1] = CPArray[++nextidx];
                        CP1[2] = CPArray[++nextidx];
                        CP1[3] = CPArray[++nextidx];

                        // CheckIntersection is a quick test; only segments it accepts are solved
                        // for exact crossings.
                        if (clsFunction.CheckIntersection(CP1, S1, S, out Ip))
                        {
                            double tx;
                            // A segment that is a straight line parallel to the scan line (slope
                            // within 0.0001 of S, or both vertical) is skipped, since it lies
                            // along the line and gives no single crossing point.
                            if (clsFunction.CheckBezierIsLine(CP1, 0.5, out tx))
                            {
                                if ((Math.Abs(tx - S) < 0.0001f) || (double.IsInfinity(tx) && double.IsInfinity(S)))
                                    goto Loop_KnotGo;
                            }
                            //----以三次曲線取交點----

                            result = clsFunction.CubicEquationSolver(CP1, S, S1, out P5, out T5);
                            // CubicEquationSolver reports how many entries of P5 are filled; hits
                            // already in KK, compared by exact coordinates, are dropped, so a
                            // crossing on a shared segment endpoint is kept once.
                            if (result > 0)
                            {
                                for (int i = 0; i < result; i++)
                                {
                                    blnExist = false;
                                    foreach (PointF P9 in KK)
                                    {
                                        if (P5[i] == P9)
                                        {
                                            blnExist = true;
                                            break;
                                        }
                                    }
                                    if (!blnExist) KK.Add(P5[i]);
                                }
                            }
                        }
                    // Skipped segments jump here so the index still wraps and the walk still ends.
                    Loop_KnotGo:
                        if ((nextidx + 3) > CPArray.Length)
                            nextidx = 0;
                    } while (nextidx != CPStartidx);

                    // An empty KK means the scan line has passed beyond the shape, which ends the
                    // whole path.
                    if (KK.Count == 0)
                    {
                        break;
                    }

                    // On the first pass a single hit gives a stitch from S1 to that hit, only when
                    // they are more than 1 unit apart; a single hit on any later pass adds
                    // nothing.
                    if ((blnFirst == true) && (KK.Count == 1))
                    {
                        D = clsFunction.GetTwoPointDistance(S1, KK[0]);
                        if (D > 1)
                        {
                            StitchP.Add(new PointF(S1.X, S1.Y));
                            StitchP.Add(KK[0]);
                        }
                    }
                    else if (KK.Count > 1)
                    {
                        //直線點調整
                        //若為直式填滿,超過兩個點時需做優化
                        int orderstart, orderend;
                        // With more than two hits only the two outermost along the line are used.
                        // PP holds each hit's signed position relative to KK[0]: X difference for
                        // horizontal lines, Y difference for vertical, else Bf·dx − dy, which for
                        // points on a line of slope S equals dx·(−1/S − S) and so is monotonic
                        // along it. PI carries the original indices.
                        if (KK.Count > 2)
                        {
                            int ptotal = KK.Count;
                            double[] PP = new double[ptotal];
                            int[] PI = new int[ptotal];
                            PointF tpoint, ipoint;
                            double swapp;
                            int swapi;

                            tpoint = new PointF(KK[0].X, KK[0].Y);
                            PP[0] = 0;
                            PI[0] = 0;
                            for (nextidx = 1; nextidx < ptotal; nextidx++)
                            {
                                ipoint = KK[nextidx];
                                if (S == 0)
                                    PP[nextidx] = (tpoint.X - ipoint.X);
                                else if (double.IsInfinity(S))
                                    PP[nextidx] = (tpoint.Y - ipoint.Y);
                                else
                                    PP[nextidx] = (Bf * (tpoint.X - ipoint.X)) - (tpoint.Y - ipoint.Y);

                                PI[nextidx] = nextidx;
                            }

                            // Bubble sort on PP that swaps PI alongside; afterwards PI[0] and
                            // PI[last] index the two extreme hits and the hits between them are
                            // ignored.
                            for (nextidx = 0; nextidx < PP.Length - 1; nextidx++)
                            {
                                for (int k = 1; k < PP.Length; k++)
                                {
                                    if (PP[k] < PP[k - 1])
                                    {
                                        swapp = PP[k - 1];
                                        PP[k - 1] = PP[k];
                                        PP[k] = swapp;
                                        swapi = PI[k - 1];
                                        PI[k - 1] = PI[k];
                                        PI[k] = swapi;
                                    }
                                }
                            }

                            orderstart = PI[0];
                            orderend = PI[PI.Length - 1];
                        }
                        else
                        {
                            orderstart = 0;
                            orderend = 1;
                        }

                        // D's sign tells on which side of the pair's midpoint KK[orderstart] lies,
                        // which fixes the stitch direction. For S = 0, (float)Bf is negative
                        // infinity, so D > 0 exactly when KK[orderstart] is left of the midpoint;
                        // for vertical lines Bf is −0 and D reduces to −dy, positive when
                        // KK[orderstart] has the smaller Y.
                        OP = new PointF((KK[orderstart].X + KK[orderend].X) / 2, (KK[orderstart].Y + KK[orderend].Y) / 2);
                        D = (float)Bf * (KK[orderstart].X - OP.X) - (KK[orderstart].Y - OP.Y);
                        // The first stitch always starts on the D > 0 side and sets blnLoopLine,
                        // so for the reverse types the next line runs the opposite way.
                        if (blnFirst)
                        {
                            if (D > 0)
                            {
                                StitchP.Add(KK[orderstart]);
                                StitchP.Add(KK[orderend]);
                            }
                            else
                            {
                                StitchP.Add(KK[orderend]);
                                StitchP.Add(KK[orderstart]);
                            }
                            blnLoopLine = true;
                        }
                        else if ((Underlay_Type == CommonLib.ZH_StitchGlobal.FillStitchUnderlayType.Reverse_Column) ||
                            (Underlay_Type == CommonLib.ZH_StitchGlobal.FillStitchUnderlayType.Reverse_Column_Offset) ||
                            (Underlay_Type == CommonLib.ZH_StitchGlobal.FillStitchUnderlayType.Reverse_Row_Offset))
                        {
                            // For the three reverse underlay types consecutive lines alternate:
                            // blnLoopLine false uses the D > 0 order, true uses the opposite
                            // order, and it toggles after every stitched line.
                            if (!blnLoopLine)
                            {
                                if (D > 0)
                                {
                                    StitchP.Add(KK[orderstart]);
                                    StitchP.Add(KK[orderend]);
                                }
                                else
                                {
                                    StitchP.Add(KK[orderend]);
                                    StitchP.Add(KK[orderstart]);
                                }
                                blnLoopLine = true;
                            }
                            else
                            {
                                if (D < 0)
                                {
                                    StitchP.Add(KK[orderstart]);
                                    StitchP.Add(KK[orderend]);
                                }
                                else
                                {
                                    StitchP.Add(KK[orderend]);
                                    StitchP.Add(KK[orderstart]);
                                }
                                blnLoopLine = false;
                            }
                        }
                        else
                        {
                            // Every other underlay type stitches each line in the same D-based
                            // direction.
                            if (D > 0)
                            {
                                StitchP.Add(KK[orderstart]);
                                StitchP.Add(KK[orderend]);
                            }
                            else
                            {
                                StitchP.Add(KK[orderend]);
                                StitchP.Add(KK[orderstart]);
                            }
                        }
                    }
                    // blnFirst is cleared after the first pass whether or not it added a stitch;
                    // S1 then moves by L, in X only for vertical lines and in Y otherwise.
                    blnFirst = false;
                    //往前推進
                    if (CPState == 1) S1.Y += L;
                    else if (CPState == 2) S1.X += L;
                    else S1.Y += L;
                }
                return true;
            }
            catch (Exception ex)
            {
                // The out list is set to null before rethrowing, and the message gains the
                // "funCreateStitchPath:" prefix.
                StitchP = null;
                throw new Exception("funCreateStitchPath:" + ex.Message);
            }
        }

        /// <summary>
        /// Finds the first knot of block Bidx's tangent line that coincides exactly with a knot of
        /// block nexBidx on the same outline (equal CPs_Idx entries); blnReverse becomes true only
        /// when that shared knot is the current block's knot 0 or 1, the pair
        /// funStitichPathSection_Square_new stitches first. blnInvert is only ever cleared here. No
        /// shared knot throws, and since that throw is caught below, the message carries the
        /// method-name prefix twice.
        /// </summary>
        void funCheckNextBlockToReverse(int Bidx, int nexBidx, ref bool blnReverse, ref bool blnInvert, FillStitch.childblocks ChildBlocks)
        {
            FillStitch.block_TANLines current_line;
            FillStitch.block_TANLines next_line;
            PointF[] current_knots;
            PointF[] next_knots;

            bool IsKnotFind = false;
            int i, j;

            i = j = 0;

            blnReverse = blnInvert = false;

            try
            {
                //找出相連的交點
                current_line = ChildBlocks.Blocks[Bidx].Block_TANLines;
                next_line = ChildBlocks.Blocks[nexBidx].Block_TANLines;
                current_knots = current_line.knots.ToArray();
                next_knots = next_line.knots.ToArray();
                for (i = 0; i < current_knots.Length; i++)
                {
                    for (j = 0; j < next_knots.Length; j++)
                    {
                        // Knots match only on exact PointF equality plus the same outline index at
                        // positions i and j; the break leaves only the inner loop, hence the
                        // IsKnotFind check after it.
                        if ((current_knots[i] == next_knots[j]) && (current_line.CPs_Idx[i] == next_line.CPs_Idx[j]))
                        {
                            IsKnotFind = true;
                            break;
                        }
                    }
                    if (IsKnotFind)
                    {
                        break;
                    }
                }


                if (IsKnotFind)
                {
                    if ((i == 0) || (i == 1))
                        blnReverse = true;
                }
                else
                {
                    throw new Exception("funCheckNextBlockToReverse發生邏輯例外!");
                }
            }
            catch (Exception ex)
            {
                throw new Exception("funCheckNextBlockToReverse:" + ex.Message);
            }
        }

        /// <summary>
        /// Decides for axis-aligned scan lines whether stepping by +L or −L from the block's knot 0
        /// reaches the part of the outline the block covers. +L is tried first, then −L; on success
        /// L is left positive or negative to match and true is returned, while false means neither
        /// step hit the range and L stays |L|.
        /// </summary>
        bool funGetAxisStepDirect(double S, FillStitch.childblock BS, ref float L)
        {
            try
            {
                int CP1, CP2, CP2Idx;
                float t1, t2;
                PointF StepP, CP1Point;
                PointF[] CP = new PointF[4];
                int c, nextidx;
                int CPState = 0;

                // Any non-infinite S, not only 0, is handled as horizontal here, so the step is
                // along Y.
                if (double.IsInfinity(S)) CPState = 2;
                else CPState = 1;

                L = Math.Abs(L);

                // CP1 first holds Block_Rel[0], which is only compared with 1, and is then reused
                // for a segment index; CP2Idx names the outline searched.
                CP1 = BS.Block_Rel[0];
                CP2Idx = BS.Block_TANLines.CPs_Idx[0];

                // The range runs from knot 0's (segment, t) to that of knot 1 when Block_Rel has
                // one entry, or of knot 2 otherwise; when Block_Rel[0] is not 1 the two ends are
                // swapped, so the search always starts at CP1/t1 and ends at CP2/t2.
                if (BS.Block_Rel.Count == 1)
                {
                    StepP = CP1Point = BS.Block_TANLines.knots[0];
                    if (CP1 == 1)
                    {
                        CP1 = BS.Block_TANLines.CP_Idx[0];
                        CP2 = BS.Block_TANLines.CP_Idx[1];
                        t1 = BS.Block_TANLines.CP_t[0];
                        t2 = BS.Block_TANLines.CP_t[1];
                    }
                    else
                    {
                        CP2 = BS.Block_TANLines.CP_Idx[0];
                        CP1 = BS.Block_TANLines.CP_Idx[1];
                        t2 = BS.Block_TANLines.CP_t[0];
                        t1 = BS.Block_TANLines.CP_t[1];
                    }
                }
                else
                {
                    StepP = CP1Point = BS.Block_TANLines.knots[0];

                    if (CP1 == 1)
                    {
                        CP1 = BS.Block_TANLines.CP_Idx[0];
                        CP2 = BS.Block_TANLines.CP_Idx[2];
                        t1 = BS.Block_TANLines.CP_t[0];
                        t2 = BS.Block_TANLines.CP_t[2];
                    }
                    else
                    {
                        CP2 = BS.Block_TANLines.CP_Idx[0];
                        CP1 = BS.Block_TANLines.CP_Idx[2];
                        t2 = BS.Block_TANLines.CP_t[0];
                        t1 = BS.Block_TANLines.CP_t[2];
                    }
                }

                bool blnCPLoop0, blnDirectFind;
                PointF[] P5;
                float[] T5;
                int result, step_count;

                blnCPLoop0 = false;
                blnDirectFind = false;
                PointF[] CPArray = CPs[CP2Idx].ToArray();

                step_count = 0;

                // Pass 0 moves knot 0 by +L and pass 1 by −L along the step axis; StepP keeps knot
                // 0's other coordinate.
                do
                {
                    if (step_count == 0)
                    {
                        if (CPState == 2) StepP.X = CP1Point.X + L;
                        else StepP.Y = CP1Point.Y + L;
                    }
                    else if (step_count == 1)
                    {
                        if (CPState == 2) StepP.X = CP1Point.X - L;
                        else StepP.Y = CP1Point.Y - L;
                    }

                    // Segments are walked from CP1, wrapping to 0 when the index reaches the last
                    // entry (e.g. index 6 of 7 entries), until the segment beginning at CP2 has
                    // been tested; blnCPLoop0 marks that final segment.
                    nextidx = CP1;
                    blnCPLoop0 = false;
                    do
                    {
                        if (nextidx >= CPArray.Length - 1)
                            nextidx = 0;
                        int w_nextidx = nextidx;
                        CP[0] = CPArray[nextidx];
                        CP[1] = CPArray[++nextidx];
                        CP[2] = CPArray[++nextidx];
                        CP[3] = CPArray[++nextidx];

                        if (w_nextidx == CP2) blnCPLoop0 = true;
                        //----------------曲線切到另一個Bezier結束-------------------------
                        //判斷切線方向是否與擺放角度一致
                        result = clsFunction.CubicEquationSolver(CP, S, StepP, out P5, out T5);

                        // A hit counts only inside the range: on the start segment its t must
                        // exceed |t1|, and also be below |t2| when the start segment is also the
                        // end segment; on the end segment t must be below |t2|; on segments
                        // between them any t counts.
                        if (result > 0)
                        {
                            for (c = 0; c < result; c++)
                            {
                                if (w_nextidx == CP1)
                                {
                                    if (T5[c] > Math.Abs(t1))
                                    {
                                        if (!blnCPLoop0 || (blnCPLoop0 && (T5[c] < Math.Abs(t2))))
                                            blnDirectFind = true;
                                    }
                                }
                                else if (blnCPLoop0)
                                {
                                    if (T5[c] < Math.Abs(t2))
                                        blnDirectFind = true;
                                }
                                else
                                    blnDirectFind = true;

                                if (blnDirectFind)
                                {
                                    // A hit found on the −L pass is reported to the caller by
                                    // making L negative.
                                    if (step_count == 1)
                                        L = L * (-1);
                                    return true;
                                }
                            }
                        }
                    } while (!blnCPLoop0);
                    if (blnCPLoop0)
                        step_count++;
                } while (step_count < 2);

                // Reached only when neither the +L nor the −L pass found an in-range hit.
                return false;
            }
            catch (Exception ex)
            {
                throw new Exception("funGetAxisStepDirect:" + ex.Message);
            }
        }

        /// <summary>
        /// Builds the stitch pairs for a four-knot block between outline P1 and outline P2: a first
        /// line from knots 0 and 1, then one line every L while both sides are hit, one line pinned
        /// to knot 2 (P1 side) or knot 3 (P2 side) when one side runs out, and a closing line from
        /// knot 2 to knot 3 when the last line ended too far from it.
        /// </summary>
        List<PointF> funStitichPathSection_Square_new(double S, float L, FillStitch.childblock BS)
        {
            try
            {
                //-------決定四方形的四個控制點索引---------
                int P1 = BS.Block_TANLines.CPs_Idx[0];
                int P2 = BS.Block_TANLines.CPs_Idx[1];
                
                int CP_Type = 0;
                //0:一般斜線
                //1:Y軸直線
                //2:X軸直線
                if (S == 0) CP_Type = 1;
                else if (double.IsInfinity(S)) CP_Type = 2;

                int C1_begin, C1_end, C2_begin, C2_end;
                float T1_begin, T1_end, T2_begin, T2_end;
                bool Loopback1, Loopback2;

                // Gives each side's search range: begin and end segment, begin and end t, and
                // whether the start lies after the end; every intersection call below is limited
                // to these.
                GetBezierSearchPOS_Square(BS, out C1_begin, out C1_end, out T1_begin, out T1_end, out Loopback1,
                    out C2_begin, out C2_end, out T2_begin, out T2_end, out Loopback2);

                PointF Start0 = BS.Block_TANLines.knots[0];
                PointF Start1 = BS.Block_TANLines.knots[1];
                PointF Start2 = BS.Block_TANLines.knots[2];
                PointF Start3 = BS.Block_TANLines.knots[3];

                PointF OP;
                List<PointF> StitchP = new List<PointF>();
                List<int> StitchPIdx = new List<int>();
                List<float> StitchPT = new List<float>();

                double D;
                double tY;
                bool blnStitchFinish = false;

                bool first = false;
                bool IndexDirect = false;
                bool finall = false;

                double Bf = ((-1) * (1 / S));

                List<PointF> gpoint = new List<PointF>();

                //if same intersection on two slope, x * x = -1, else use post cut line find two points

                tY = (Start0.Y - Start1.Y) / (Start0.X - Start1.X);
                tY = Convert.ToDouble(tY.ToString("0.0000"));
                if (Math.Abs(tY) >= 1000)
                    tY = double.PositiveInfinity;

                // When exactly one of S and tY is vertical, the first line is cut by
                // funStitchPathSection_CuttingLine through knot 0 against P2, then through knot 1
                // against P1, and falls back to the two knots if neither call yields exactly two
                // points.
                if (((double.IsInfinity(S) && !double.IsInfinity(tY)) ||
                    (!double.IsInfinity(S) && double.IsInfinity(tY))) &&
                    (Convert.ToDouble(S.ToString("0.0000")) != tY))
                {
                    gpoint = funStitchPathSection_CuttingLine(P2, C2_begin, C2_end, Start0, S, 1, T2_begin, T2_end, Loopback2);
                    if (gpoint.Count != 2)
                    {
                        gpoint = funStitchPathSection_CuttingLine(P1, C1_begin, C1_end, Start1, S, 1, T1_begin, T1_end, Loopback1);
                        if (gpoint.Count != 2)
                        {
                            gpoint.Add(new PointF(Start0.X, Start0.Y));
                            gpoint.Add(new PointF(Start1.X, Start1.Y));
                        }
                    }
                }
                else
                {
                    gpoint.Add(new PointF(Start0.X, Start0.Y));
                    gpoint.Add(new PointF(Start1.X, Start1.Y));
                }



                // The first pair is ordered by the same D rule as in funCreateStitchPath2; its
                // outline positions are taken from knots 0 and 1 in every case. StitchPIdx and
                // StitchPT then gain two entries per stitched line, P1 side before P2 side, and
                // IndexDirect starts true so the next reverse-type line runs the opposite way.
                OP = new PointF((gpoint[0].X + gpoint[1].X) / 2, (gpoint[0].Y + gpoint[1].Y) / 2);
                D = (float)Bf * (gpoint[0].X - OP.X) - (gpoint[0].Y - OP.Y);

                if (D > 0)
                {
                    StitchP.Add(gpoint[0]);
                    StitchP.Add(gpoint[1]);
                }
                else
                {
                    StitchP.Add(gpoint[1]);
                    StitchP.Add(gpoint[0]);
                }

                StitchPIdx.Add(BS.Block_TANLines.CP_Idx[0]);
                StitchPT.Add(BS.Block_TANLines.CP_t[0]);
                StitchPIdx.Add(BS.Block_TANLines.CP_Idx[1]);
                StitchPT.Add(BS.Block_TANLines.CP_t[1]);
                IndexDirect = true;

                // The scan origin moves by L before the loop, so the loop begins on the second
                // line; Y is stepped in every case but vertical.
                if (CP_Type == 1)
                    Start0.Y += L;
                else if (CP_Type == 2)
                    Start0.X += L;
                else
                    Start0.Y += L;

                while (true)
                {
                    bool blnSelect = false;

                    int CP_idx1, CP_idx2;
                    CP_idx1 = CP_idx2 = -1;

                    float tP_t1, tP_t2;
                    tP_t1 = tP_t2 = -1;

                    // Crossings of the current scan line with each side within that side's range;
                    // PointF.Empty stands for no hit, and the CP_idx and tP_t values are what is
                    // recorded into StitchPIdx and StitchPT when the line is kept.
                    PointF HookP = funStitchPathSection_GetIntersection(S, Start0, CPs[P1].ToArray(), C1_begin, C1_end, T1_begin, T1_end, Loopback1, ref CP_idx1, ref tP_t1);
                    PointF HookP1 = funStitchPathSection_GetIntersection(S, Start0, CPs[P2].ToArray(), C2_begin, C2_end, T2_begin, T2_end, Loopback2, ref CP_idx2, ref tP_t2);


                    // Resolves one scan line: two hits give a stitch and end this loop; no hits
                    // end the path; a single missing hit is replaced by that side's end knot with
                    // the other side re-intersected through it, and a second miss after that ends
                    // the path.
                    while (true)
                    {
                        if (HookP == PointF.Empty && HookP1 == PointF.Empty)
                        {
                            blnStitchFinish = true;
                            break;
                        }
                        // Outline positions are recorded before the direction is chosen, keeping
                        // StitchPIdx and StitchPT at two entries per line.
                        if (HookP != PointF.Empty && HookP1 != PointF.Empty)
                        {
                            StitchPIdx.Add(CP_idx1);
                            StitchPT.Add(tP_t1);
                            StitchPIdx.Add(CP_idx2);
                            StitchPT.Add(tP_t2);

                            OP = new PointF((HookP.X + HookP1.X) / 2, (HookP.Y + HookP1.Y) / 2);
                            D = (float)Bf * (HookP.X - OP.X) - (HookP.Y - OP.Y);
                            // The reverse types alternate with IndexDirect exactly as blnLoopLine
                            // does in funCreateStitchPath2.
                            if ((Underlay_Type == CommonLib.ZH_StitchGlobal.FillStitchUnderlayType.Reverse_Column) ||
                                (Underlay_Type == CommonLib.ZH_StitchGlobal.FillStitchUnderlayType.Reverse_Column_Offset) ||
                                (Underlay_Type == CommonLib.ZH_StitchGlobal.FillStitchUnderlayType.Reverse_Row_Offset))
                            {
                                if (!IndexDirect)
                                {
                                    if (D > 0)
                                    {
                                        StitchP.Add(HookP);
                                        StitchP.Add(HookP1);
                                    }
                                    else
                                    {
                                        StitchP.Add(HookP1);
                                        StitchP.Add(HookP);
                                    }
                                    IndexDirect = true;
                                }
                                else
                                {
                                    if (D < 0)
                                    {
                                        StitchP.Add(HookP);
                                        StitchP.Add(HookP1);
                                    }
                                    else
                                    {
                                        StitchP.Add(HookP1);
                                        StitchP.Add(HookP);
                                    }
                                    IndexDirect = false;
                                }
                            }
                            else
                            {
                                if (first)
                                {
                                    if (!finall)
                                    {
                                        //判斷原始線條的點索引
                                        int BcurveIdx1, BcurveIdx2;
                                        float BcurveT1, BcurveT2;
                                        int CP1, CP2, CP3, CP4;
                                        float T1, T2, T3, T4;

                                        PointF[] PA = new PointF[4];
                                        PA[0] = StitchP[StitchP.Count - 2];
                                        PA[1] = StitchP[StitchP.Count - 1];
                                        if (D > 0)
                                        {
                                            PA[2] = new PointF(HookP.X, HookP.Y);
                                            PA[3] = new PointF(HookP1.X, HookP1.Y);
                                        }
                                        else
                                        {
                                            PA[3] = new PointF(HookP.X, HookP.Y);
                                            PA[2] = new PointF(HookP1.X, HookP1.Y);
                                        }

                                        double S1, S2;
                                        S1 = (PA[0].Y - PA[3].Y) / (PA[0].X - PA[3].X);
                                        S2 = (PA[1].Y - PA[2].Y) / (PA[1].X - PA[2].X);
                                        bool blnT1Rev, blnT2Rev;
                                        blnT1Rev = blnT2Rev = false;

                                        BcurveIdx1 = StitchPIdx[StitchPIdx.Count - 4];
                                        BcurveIdx2 = StitchPIdx[StitchPIdx.Count - 2];
                                        BcurveT1 = StitchPT[StitchPT.Count - 4];
                                        BcurveT2 = StitchPT[StitchPT.Count - 2];

                                        GetBezierSearchPOS(BS.Block_Rel[0], BcurveIdx1, BcurveT1, BcurveIdx2, BcurveT2,
                                           out CP1, out CP2, out T1, out T2, out blnT1Rev);

                                        BcurveIdx1 = StitchPIdx[StitchPIdx.Count - 3];
                                        BcurveIdx2 = StitchPIdx[StitchPIdx.Count - 1];
                                        BcurveT1 = StitchPT[StitchPT.Count - 3];
                                        BcurveT2 = StitchPT[StitchPT.Count - 1];

                                        GetBezierSearchPOS(BS.Block_Rel[1], BcurveIdx1, BcurveT1, BcurveIdx2, BcurveT2,
                                            out CP3, out CP4, out T3, out T4, out blnT2Rev);

                                        //是否相交於前一條線段的兩端點
                                        PointF CP_A = funStitchPathSection_GetIntersection(S1, PA[0], S, CPs[P1].ToArray(), CP1, CP2,
                                          T1, T2, blnT1Rev, PA);
                                        PointF CP_B = funStitchPathSection_GetIntersection(S1, PA[0], S, CPs[P2].ToArray(), CP3, CP4,
                                          T3, T4, blnT2Rev, PA);

                                        if ((CP_A != PointF.Empty) && (CP_B != PointF.Empty))
                                        {
                                            double d1, d2;
                                            d1 = clsFunction.GetPointToLineDistance(CP_A, Start0, S);
                                            d2 = clsFunction.GetPointToLineDistance(CP_B, Start0, S);
                                            if (d1 <= d2)
                                                Start0 = new PointF(CP_A.X, CP_A.Y);
                                            else
                                                Start0 = new PointF(CP_B.X, CP_B.Y);

                                            finall = true;

                                            break;
                                        }
                                        else if (CP_A != PointF.Empty)
                                        {
                                            Start0 = new PointF(CP_A.X, CP_A.Y);
                                            finall = true;
                                            break;
                                        }
                                        else if (CP_B != PointF.Empty)
                                        {
                                            Start0 = new PointF(CP_B.X, CP_B.Y);
                                            finall = true;
                                            break;
                                        }

                                        CP_A = funStitchPathSection_GetIntersection(S2, PA[1], S, CPs[P1].ToArray(), CP1, CP2,
                                            T1, T2, blnT1Rev, PA);
                                        CP_B = funStitchPathSection_GetIntersection(S2, PA[1], S, CPs[P2].ToArray(), CP3, CP4,
                                            T3, T4, blnT2Rev, PA);

                                        if ((CP_A != PointF.Empty) && (CP_B != PointF.Empty))
                                        {
                                            double d1, d2;
                                            d1 = clsFunction.GetPointToLineDistance(CP_A, Start0, S);
                                            d2 = clsFunction.GetPointToLineDistance(CP_B, Start0, S);
                                            if (d1 <= d2)
                                                Start0 = new PointF(CP_A.X, CP_A.Y);
                                            else
                                                Start0 = new PointF(CP_B.X, CP_B.Y);
                                            finall = true;

                                            break;
                                        }
                                        else if (CP_A != PointF.Empty)
                                        {
                                            Start0 = new PointF(CP_A.X, CP_A.Y);
                                            finall = true;
                                            break;
                                        }
                                        else if (CP_B != PointF.Empty)
                                        {
                                            Start0 = new PointF(CP_B.X, CP_B.Y);
                                            finall = true;
                                            break;
                                        }
                                    }
                                }

                                // Other underlay types use the D > 0 order for every line.
                                if (D > 0)
                                {
                                    StitchP.Add(HookP);
                                    StitchP.Add(HookP1);
                                }
                                else
                                {
                                    StitchP.Add(HookP1);
                                    StitchP.Add(HookP);
                                }
                            }

                            //往下一段推進
                            if (CP_Type == 1)
                                Start0.Y += L;
                            else if (CP_Type == 2)
                                Start0.X += L;
                            else
                                Start0.Y += L;

                            // After a stitched line this loop exits so the outer loop can
                            // intersect the next scan line.
                            finall = false;
                            break;
                        }
                        if (blnSelect == true && (HookP == PointF.Empty || HookP1 == PointF.Empty))
                        {
                            blnStitchFinish = true;
                            break;
                        }
                        // blnSelect marks that the current line uses an end knot; the next pass
                        // through this loop either stitches it or stops the path.
                        if (HookP == PointF.Empty)
                        {
                            blnSelect = true;
                            HookP = new PointF(Start2.X, Start2.Y);
                            HookP1 = funStitchPathSection_GetIntersection(S, HookP, CPs[P2].ToArray(), C2_begin, C2_end, T2_begin, T2_end, Loopback2, ref CP_idx2, ref tP_t2);
                        }
                        else if (HookP1 == PointF.Empty)
                        {
                            blnSelect = true;
                            HookP1 = new PointF(Start3.X, Start3.Y);
                            HookP = funStitchPathSection_GetIntersection(S, HookP1, CPs[P1].ToArray(), C1_begin, C1_end, T1_begin, T1_end, Loopback1, ref CP_idx1, ref tP_t1);
                        }
                    }

                    if (blnStitchFinish == true)
                    {
                        break;
                    }
                    // A line built from an end knot is the last one, so the outer loop stops after
                    // it even though both hits were found.
                    if (blnSelect && !finall)
                    {
                        break;
                    }
                }
                // If the path does not already end on knot 2 or 3, the distance from knot 3 to the
                // line through the last two points is compared with 0.7·|L|; e.g. L = 2 needs more
                // than 1.4 before the knot 2 to knot 3 line is added, ordered by the same D and
                // alternation rules.
                if (StitchP.Count > 0)
                {
                    PointF destp = StitchP[StitchP.Count-1];
                    if(destp != Start2 && destp != Start3 )
                    {
                        double distan;
                        distan = clsFunction.GetPointToLineDistance(Start3, destp, StitchP[StitchP.Count - 2]);
                        if (distan > Math.Abs(L) * 0.7f)
                        {
                            OP = new PointF((Start2.X + Start3.X) / 2, (Start2.Y + Start3.Y) / 2);
                            D = (float)Bf * (Start2.X - OP.X) - (Start2.Y - OP.Y);
                            if ((Underlay_Type == CommonLib.ZH_StitchGlobal.FillStitchUnderlayType.Reverse_Column) ||
                                                         (Underlay_Type == CommonLib.ZH_StitchGlobal.FillStitchUnderlayType.Reverse_Column_Offset) ||
                                                         (Underlay_Type == CommonLib.ZH_StitchGlobal.FillStitchUnderlayType.Reverse_Row_Offset))
                            {
                                if (!IndexDirect)
                                {
                                    if (D > 0)
                                    {
                                        StitchP.Add(Start2);
                                        StitchP.Add(Start3);
                                    }
                                    else
                                    {
                                        StitchP.Add(Start3);
                                        StitchP.Add(Start2);
                                    }
                                    IndexDirect = true;
                                }
                                else
                                {
                                    if (D < 0)
                                    {
                                        StitchP.Add(Start2);
                                        StitchP.Add(Start3);
                                    }
                                    else
                                    {
                                        StitchP.Add(Start3);
                                        StitchP.Add(Start2);
                                    }
                                    IndexDirect = false;
                                }
                            }
                            else
                            {
                                if (D > 0)
                                {
                                    StitchP.Add(Start2);
                                    StitchP.Add(Start3);
                                }
                                else
                                {
                                    StitchP.Add(Start3);
                                    StitchP.Add(Start2);
                                }

                            }

                        }
                    }

                }

                return StitchP;
            }
            catch (Exception ex)
            {
                // Errors are rethrown with the "funStitchPathSection_Square:" prefix.
                throw new Exception("funStitchPathSection_Square:" + ex.Message);
            }
        }

        /// <summary>
        /// Shortens every stitch pair in SP by Underlay_StitchOffset at each end, splitting that
        /// offset into X and Y parts from the angle of S; SP is replaced by a newly built list.
        /// </summary>
        void Underlay_StitchPointsOffsetProcess(ref List<PointF> SP, double S)
        {
            try
            {
                List<PointF> NewSP = new List<PointF>();
                float SO = Convert.ToSingle(Underlay_StitchOffset);

                // A is the scan angle in degrees folded into 0–90: Atan gives −90 to 90, negatives
                // get 180 added, and anything over 90 becomes 180 − A; e.g. S = −1 gives −45, then
                // 135, then 45, the same as S = 1, so both shifts are never negative and their
                // sign comes from the point order.
                double A = Math.Atan(S) * (180.0 / Math.PI);
                if (A < 0) A = 180 + A;
                A = Math.IEEERemainder(A, 360.0);
                if (A > 90 && A <= 180) A = 180 - A;
                else if (A > 180) A -= 180;

                float offsetx, offsety;
                offsetx = offsety = 0;
                // Horizontal lines shift only in X and vertical ones only in Y; e.g. S = 1 with an
                // offset of 1 gives about 0.707 on each axis.
                if (S == 0)
                    offsetx = SO;
                else if (double.IsInfinity(S))
                    offsety = SO;
                else
                {
                    offsetx = (float)Math.Cos(A * (Math.PI / 180.0)) * SO;
                    offsety = (float)Math.Sin(A * (Math.PI / 180.0)) * SO;
                }
                PointF P0, P1;
                double D1;
                // Pairs are read as (j−1, j), so a trailing unpaired point is dropped; each end
                // moves toward the other on every axis where they differ, e.g. (0,0)–(10,0) with S
                // = 0 and offset 1 becomes (1,0)–(9,0).
                for (int j = 1; j < SP.Count; j += 2)
                {
                    P0 = new PointF(SP[j - 1].X, SP[j - 1].Y);
                    P1 = new PointF(SP[j].X, SP[j].Y);
                    D1 = clsFunction.GetTwoPointDistance(SP[j - 1], SP[j]);
                    if (D1 > 0)
                    {
                        // A pair is shortened only when longer than twice the offset, the combined
                        // distance its two ends move.
                        if (Convert.ToSingle(D1) > ((SO) * 2))
                        {
                            if (P0.X < P1.X)
                            {
                                P0.X += offsetx;
                                P1.X -= offsetx;
                            }
                            else if (P0.X > P1.X)
                            {
                                P0.X -= offsetx;
                                P1.X += offsetx;
                            }

                            if (P0.Y < P1.Y)
                            {
                                P0.Y += offsety;
                                P1.Y -= offsety;
                            }
                            else if (P0.Y > P1.Y)
                            {
                                P0.Y -= offsety;
                                P1.Y += offsety;
                            }

                            NewSP.Add(P0);
                            NewSP.Add(P1);
                        }
                        else
                        {
                            // A shorter pair becomes its midpoint, e.g. (0,0)–(1.5,0) with offset
                            // 1 becomes (0.75,0); this and the zero-length case add a single
                            // point, so later pairs in the new list are no longer aligned on even
                            // indices.
                            NewSP.Add(new PointF((P0.X + P1.X) / 2, (P0.Y + P1.Y) / 2));
                        }
                    }
                    else
                        NewSP.Add(P0);
                }

                // The caller's list reference is swapped for the rebuilt one.
                SP = NewSP;
            }
            catch (Exception ex)
            {
                throw new Exception("Underlay_StepInProcess:" + ex.Message);
            }
        }

        /// <summary>
        /// Computes both sides' search ranges for a four-knot block: side 1 from knots 0 and 2 with
        /// Block_Rel[0], side 2 from knots 1 and 3 with Block_Rel[1]. Each knot's (segment, t) goes
        /// through GetDrawPosition, and the resulting number is split back into an integer segment
        /// index and a fractional t.
        /// </summary>
        void GetBezierSearchPOS_Square(FillStitch.childblock BS,
            out int c1_s, out int c1_e, out float t1_s, out float t1_e, out bool c1_loopback,
            out int c2_s, out int c2_e, out float t2_s, out float t2_e, out bool c2_loopback)
        {
            try
            {
                float CP_t1, CP_t2;
                int rel = BS.Block_Rel[0];

                CP_t1 = GetDrawPosition(BS.Block_TANLines.CP_Idx[0], BS.Block_TANLines.CP_t[0]);
                CP_t2 = GetDrawPosition(BS.Block_TANLines.CP_Idx[2], BS.Block_TANLines.CP_t[2]);

                string ss;
                string[] sss;

                // For rel 1 the range starts at the first knot's position, otherwise at the
                // second's; for rel of 1 or −1 the loopback flag is set exactly when the start
                // position is greater than the end position.
                if (((rel == 1) && (CP_t1 > CP_t2)) ||
                    ((rel == -1) && (CP_t1 < CP_t2)))
                    c1_loopback = true;
                else
                    c1_loopback = false;

                if (rel == 1)
                {
                    // The split formats to five decimals in the invariant culture and cuts at '.':
                    // 3.25 gives "3.25000", segment 3 and t 0.25; rounding can carry into the
                    // integer, e.g. 2.999996 gives "3.00000", segment 3 and t 0.
                    ss = CP_t1.ToString("0.00000", CultureInfo.InvariantCulture);
                    sss = ss.Split('.');
                    c1_s = Convert.ToInt32(sss[0]);
                    if (sss.Length == 1) t1_s = 0;
                    else t1_s = Convert.ToSingle("0." + sss[1], CultureInfo.InvariantCulture);

                    ss = CP_t2.ToString("0.00000", CultureInfo.InvariantCulture);
                    sss = ss.Split('.');
                    c1_e = Convert.ToInt32(sss[0]);
                    if (sss.Length == 1) t1_e = 0;
                    else t1_e = Convert.ToSingle("0." + sss[1], CultureInfo.InvariantCulture);
                }
                else
                {
                    ss = CP_t2.ToString("0.00000", CultureInfo.InvariantCulture);
                    sss = ss.Split('.');
                    c1_s = Convert.ToInt32(sss[0]);
                    if (sss.Length == 1) t1_s = 0;
                    else t1_s = Convert.ToSingle("0." + sss[1], CultureInfo.InvariantCulture);

                    ss = CP_t1.ToString("0.00000", CultureInfo.InvariantCulture);
                    sss = ss.Split('.');
                    c1_e = Convert.ToInt32(sss[0]);
                    if (sss.Length == 1) t1_e = 0;
                    else t1_e = Convert.ToSingle("0." + sss[1], CultureInfo.InvariantCulture);
                }

                // Side 2 repeats the same steps with knots 1 and 3 and Block_Rel[1].
                rel = BS.Block_Rel[1];
                CP_t1 = GetDrawPosition(BS.Block_TANLines.CP_Idx[1], BS.Block_TANLines.CP_t[1]);
                CP_t2 = GetDrawPosition(BS.Block_TANLines.CP_Idx[3], BS.Block_TANLines.CP_t[3]);

                if (((rel == 1) && (CP_t1 > CP_t2)) ||
                    ((rel == -1) && (CP_t1 < CP_t2)))
                    c2_loopback = true;
                else
                    c2_loopback = false;

                if (rel == 1)
                {
                    ss = CP_t1.ToString("0.00000", CultureInfo.InvariantCulture);
                    sss = ss.Split('.');
                    c2_s = Convert.ToInt32(sss[0]);
                    if (sss.Length == 1) t2_s = 0;
                    else t2_s = Convert.ToSingle("0." + sss[1], CultureInfo.InvariantCulture);

                    ss = CP_t2.ToString("0.00000", CultureInfo.InvariantCulture);
                    sss = ss.Split('.');
                    c2_e = Convert.ToInt32(sss[0]);
                    if (sss.Length == 1) t2_e = 0;
                    else t2_e = Convert.ToSingle("0." + sss[1], CultureInfo.InvariantCulture);
                }
                else
                {
                    ss = CP_t2.ToString("0.00000", CultureInfo.InvariantCulture);
                    sss = ss.Split('.');
                    c2_s = Convert.ToInt32(sss[0]);
                    if (sss.Length == 1) t2_s = 0;
                    else t2_s = Convert.ToSingle("0." + sss[1], CultureInfo.InvariantCulture);

                    ss = CP_t1.ToString("0.00000", CultureInfo.InvariantCulture);
                    sss = ss.Split('.');
                    c2_e = Convert.ToInt32(sss[0]);
                    if (sss.Length == 1) t2_e = 0;
                    else t2_e = Convert.ToSingle("0." + sss[1], CultureInfo.InvariantCulture);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("GetBezierSearchPOS_Square:" + ex.Message);
            }
        }

        /// <summary>
        /// Same range computation as GetBezierSearchPOS_Square for one side, from two explicit
        /// (segment, t) positions and a rel value.
        /// </summary>
        void GetBezierSearchPOS(int rel, int idx1, float t1, int idx2, float t2,
           out int c_s, out int c_e, out float t_s, out float t_e, out bool c_loopback)
        {
            try
            {
                float CP_t1, CP_t2;
                CP_t1 = GetDrawPosition(idx1, t1);
                CP_t2 = GetDrawPosition(idx2, t2);
                string ss;
                string[] sss;

                // Same loopback rule: for rel of 1 or −1 it is true exactly when the chosen start
                // position lies after the chosen end position.
                if (((rel == 1) && (CP_t1 > CP_t2)) ||
                    ((rel == -1) && (CP_t1 < CP_t2)))
                    c_loopback = true;
                else
                    c_loopback = false;

                if (rel == 1)
                {
                    ss = CP_t1.ToString("0.00000", CultureInfo.InvariantCulture);
                    sss = ss.Split('.');
                    c_s = Convert.ToInt32(sss[0]);
                    if (sss.Length == 1) t_s = 0;
                    else t_s = Convert.ToSingle("0." + sss[1], CultureInfo.InvariantCulture);

                    ss = CP_t2.ToString("0.00000", CultureInfo.InvariantCulture);
                    sss = ss.Split('.');
                    c_e = Convert.ToInt32(sss[0]);
                    if (sss.Length == 1) t_e = 0;
                    else t_e = Convert.ToSingle("0." + sss[1], CultureInfo.InvariantCulture);
                }
                else
                {
                    ss = CP_t2.ToString("0.00000", CultureInfo.InvariantCulture);
                    sss = ss.Split('.');
                    c_s = Convert.ToInt32(sss[0]);
                    if (sss.Length == 1) t_s = 0;
                    else t_s = Convert.ToSingle("0." + sss[1], CultureInfo.InvariantCulture);

                    ss = CP_t1.ToString("0.00000", CultureInfo.InvariantCulture);
                    sss = ss.Split('.');
                    c_e = Convert.ToInt32(sss[0]);
                    if (sss.Length == 1) t_e = 0;
                    else t_e = Convert.ToSingle("0." + sss[1], CultureInfo.InvariantCulture);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("GetBezierSearchPOS:" + ex.Message);
            }
        }
    }
}
