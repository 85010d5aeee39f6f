/*
 * Finds where the underlay stitching of neighbouring fill blocks starts and joins, working on
 * cubic Bezier curves held in CPs. A draw position's integer part is the index of a segment's
 * first point, segments advance by 3 points, and its fraction is the parameter within that
 * segment. funGetDrawIdxTrend_byTAN casts a line of slope S across a block to derive the rel1 and
 * rel2 flags. funCB_GetLineEndPointIdx picks the cut nodes that join a previous block to the
 * current one, either along a curve both blocks meet or through funGetNearestUpDownPoint.
 * funBetweenTwoDrawPoint supplies the wrap-around position arithmetic both paths use, and each
 * method rethrows failures as a new Exception prefixed with its own name.
 */
namespace PicStitch
{
    using System.Collections.Generic;
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Globalization;
    using static System.Math;
    using System.Windows.Forms;

    public partial class Underlay_Block : UnderlayStitch
    {

        #region 區塊UnderlayBlock相關
        /// <summary>區塊 走勢設定 get開始繪製的index (目前主流方法)</summary><param name="BS">區塊邊界曲線資訊</param><param name="S">斜率</param><param name="rel1">trend關係值</param><param name="rel2">相對前區塊的連接點在不在方向前點</param>
        private void funGetDrawIdxTrend_byTAN(FillStitch.block_TANLines BS, double S, ref int rel1, ref int rel2)
        {
            //******************************************拼線追蹤法(目前使用方法)******************************************
            try
            {
                // Entries 0 and 2 of BS's four boundary entries give Tpos and Bpos, between which
                // the cast line's anchor is taken. Entries 1 and 3 bound the stretch tested for
                // rel2, and entry 1's curve is the one scanned for crossings.
                int pt1 = 0, pt2 = 2, bpt1 = 1, bpt2 = 3;

                // Each entry's CP_Idx and CP_t go through GetDrawPosition, so the four values
                // compare directly with the segment-start-plus-fraction positions computed below.
                float Tpos = GetDrawPosition(BS.CP_Idx[pt1], BS.CP_t[pt1]);

                float Bpos = GetDrawPosition(BS.CP_Idx[pt2], BS.CP_t[pt2]);

                float b1pos = GetDrawPosition(BS.CP_Idx[bpt1], BS.CP_t[bpt1]);

                float b2pos = GetDrawPosition(BS.CP_Idx[bpt2], BS.CP_t[bpt2]);

                // pCount is the top curve's point count; funBetweenTwoDrawPoint uses it to wrap
                // positions past the curve's last point.
                int pCount = CPs[BS.CPs_Idx[pt1]].Count;//每個控制點的繪製軌跡點數量 

                //取得兩繪製資料點中間點的相關資訊
                float Min_pos1,
                  Min_pos2;
                double d = 0;
                Min_pos1 = Min_pos2 = 0f;
                // Only Min_pos1 is used from this call: it lies d segments forward from Tpos,
                // where d is half the shorter arc between Tpos and Bpos. Min_pos2 is overwritten
                // later with the chosen crossing's position.
                if (!funBetweenTwoDrawPoint(pCount, Tpos, Bpos, ref d, ref Min_pos1, ref Min_pos2)) throw new Exception("funGetDrawIdxTrend_new:無法取得兩資料點間中間點資訊!");

                //上方線段切向運算**********************
                int csidx = BS.CPs_Idx[pt1];//top拼接線段對應的編號
                PointF[] points = CPs[csidx].ToArray();
                PointF[] knot = new PointF[4];//線段點

                string str; string[] strAry; int Topptr;
                float med;
                PointF TP = new PointF();



                List<PointF> POF = new List<PointF>();
                List<float> medrg = new List<float>();
                //取得pos點
                str = Min_pos1.ToString("0.00000", CultureInfo.InvariantCulture);
                // Splits the five-decimal text of Min_pos1. The integer part picks the segment's
                // first point and the fraction is its Bezier parameter, e.g. 6.125 selects
                // points[6] to points[9] at t = 0.125.
                strAry = str.Split('.');
                Topptr = Convert.ToInt32(strAry[0]);
                // Needs Topptr + 3 inside points; a segment's fourth point is also the next
                // segment's first.
                knot[0] = points[Topptr]; knot[1] = points[++Topptr]; knot[2] = points[++Topptr]; knot[3] = points[++Topptr];
                if (strAry.Length == 1)
                {
                    med = 0;
                    POF.Add(new PointF(knot[0].X, knot[0].Y));
                }
                else
                {
                    str = "0." + strAry[1];
                    med = Convert.ToSingle(str, CultureInfo.InvariantCulture);
                    // POF[0] is the anchor on the top curve, and the cast line of slope S passes
                    // through it. The scan below adds at most one more point to POF, because it
                    // breaks out at the first accepted crossing.
                    POF.Add(clsFunction.PointOfFraction(med, knot));
                }
                int PTA = 0;


                int ptr = 0; bool GO = false;
                PointF[] Psg = new PointF[3];
                float[] Msg = new float[3];
                int rs;
                // GoneLine collects every crossing of the cast line with the second curve, and
                // medrg holds each crossing's draw position at the same index.
                List<PointF> GoneLine = new List<PointF>();

                // Two passes: PTA 0 scans the top curve for the first usable crossing, and PTA 1
                // scans the curve of entry 1 and keeps all crossings.
                do
                {
                    if (PTA == 0)
                    {
                        csidx = BS.CPs_Idx[pt1];
                        points = CPs[csidx].ToArray();

                    }
                    else
                    {
                        csidx = BS.CPs_Idx[bpt1];
                        points = CPs[csidx].ToArray();
                    }

                    // GO and ptr are reset for each pass, so the second curve is scanned from its
                    // first segment.
                    GO = false; ptr = 0;
                    do
                    {
                        // Reading four points advances ptr by 3, so after this line ptr - 3 is the
                        // segment's first point index. The loop ends once ptr reaches the last
                        // point, which requires a point count of the form 3k + 1.
                        knot[0] = points[ptr]; knot[1] = points[++ptr]; knot[2] = points[++ptr]; knot[3] = points[++ptr];


                        // CheckIntersection screens the segment; the solver then returns rs roots,
                        // with the points in Psg and the segment parameters in Msg.
                        if (clsFunction.CheckIntersection(knot, POF[0], S, out TP))
                        {
                            rs = clsFunction.CubicEquationSolver(knot, S, POF[0], out Psg, out Msg);
                            if (rs > 0)
                            {
                                for (int i = 0; i < rs; i++) //第一個直線必須找最靠近自己的點否則會缺邊
                                {
                                    if (PTA == 0)
                                    {
                                        // The anchor itself lies on the top curve and the line, so
                                        // it and any root within 1 unit of it are skipped.
                                        if (Psg[i] != POF[0])
                                        {
                                            double d2 = clsFunction.GetTwoPointDistance(Psg[i], POF[0]);
                                            if (d2 > 1)
                                            {
                                                // Draw position of the root: segment first point
                                                // plus parameter, e.g. the segment at 9 with Msg 0.4
                                                // gives 9.4.
                                                float Mv = ptr - 3 + Msg[i];

                                                // Accepts the root only when it lies off the stretch
                                                // from Tpos forward to Bpos. When Tpos > Bpos that
                                                // stretch wraps past the curve end, so Tpos 10 and
                                                // Bpos 4 rejects positions above 10 or below 4;
                                                // equal ends reject nothing.
                                                if (!(Tpos < Bpos && Mv > Tpos && Mv < Bpos) && !(Tpos > Bpos && (Mv > Tpos || Mv < Bpos)))
                                                {
                                                    POF.Add(new PointF(Psg[i].X, Psg[i].Y));
                                                    GO = true;
                                                    break;
                                                }
                                            }

                                        }

                                    }
                                    else
                                    {
                                        // On the second curve every root is kept, whatever its
                                        // distance from the anchor or its position.
                                        GoneLine.Add(new PointF(Psg[i].X, Psg[i].Y));
                                        medrg.Add(ptr - 3 + Msg[i]);
                                    }
                                }


                            }

                        }

                        if (GO) break;

                    } while (ptr < points.Length - 1);
                    PTA += 1;
                } while (PTA < 2);

                // BLG and GoneL hold each point's signed offset from POF[0] along the cast line;
                // only sign and order are used.
                List<double> BLG = new List<double>();
                List<double> GoneL = new List<double>();

                // Points are ranked by signed position along the slope line. Horizontal and
                // vertical slopes use plain X or Y, because dx + S*dy cannot express an infinite
                // slope.
                if (S == 0)
                {
                    for (ptr = 0; ptr < POF.Count; ptr++) BLG.Add(POF[ptr].X - POF[0].X);
                    for (ptr = 0; ptr < GoneLine.Count; ptr++) GoneL.Add(GoneLine[ptr].X - POF[0].X);
                }
                else if (Double.IsInfinity(S))
                {
                    for (ptr = 0; ptr < POF.Count; ptr++) BLG.Add(POF[ptr].Y - POF[0].Y);
                    for (ptr = 0; ptr < GoneLine.Count; ptr++) GoneL.Add(GoneLine[ptr].Y - POF[0].Y);
                }
                else
                {
                    // In the general case the list starts at index 0, so BLG has the same length
                    // as POF and Tix.
                    ptr = 0;
                    // dx + S*dy projects the offset on the line's direction (1, S), e.g. S = 2 and
                    // an offset of (1, 1) gives 3.
                    for (; ptr < POF.Count; ptr++) BLG.Add((POF[ptr].X - POF[0].X) + S * (POF[ptr].Y - POF[0].Y));
                    ptr = 0;
                    for (; ptr < GoneLine.Count; ptr++) GoneL.Add((GoneLine[ptr].X - POF[0].X) + S * (GoneLine[ptr].Y - POF[0].Y));
                }

                //控制點從頭到尾串接
                List<int> Tix = new List<int>();
                ptr = 0;
                // Tix and Six start as 0, 1, 2 … so that, after the sorts, each entry names the
                // original list index of the offset now at that place.
                for (; ptr < POF.Count; ptr++) Tix.Add(ptr);
                List<int> Six = new List<int>();
                ptr = 0;
                for (; ptr < GoneLine.Count; ptr++) Six.Add(ptr);

                bool IA = true;
                // BLG[1] needs the top crossing, and GoneL[0] needs at least one crossing on the
                // second curve. If either is missing the indexing throws and the catch rethrows.
                // rel1 is -1 when the top crossing and the first collected crossing lie on the
                // same side of the anchor, and 1 otherwise, including when either offset is zero.
                if (BLG[1] * GoneL[0] > 0)
                {
                    rel1 = -1;

                    // Apart from zero offsets, IA ends true when GoneL[0] is positive and false
                    // when it is negative.
                    if (BLG[1] > 0) IA = true;
                    else IA = false;

                }
                else
                {
                    rel1 = 1;

                    if (BLG[1] > 0) IA = false;
                    else IA = true;
                }

                ptr = 0;
                // Exchange sort into ascending offsets; each swap also swaps Tix, keeping the
                // pairing intact.
                for (; ptr < POF.Count; ptr++)
                {
                    rs = ptr + 1;
                    for (; rs < POF.Count; rs++)
                    {
                        if (BLG[ptr] > BLG[rs])
                        {
                            //計算值
                            d = BLG[ptr];
                            BLG[ptr] = BLG[rs];
                            BLG[rs] = d;
                            //紀錄軌跡線index
                            PTA = Tix[ptr];
                            Tix[ptr] = Tix[rs];
                            Tix[rs] = PTA;
                        }
                    }
                }
                ptr = 0;
                // Same exchange sort for the second curve's offsets, carrying Six along.
                for (; ptr < GoneLine.Count; ptr++)
                {
                    rs = ptr + 1;
                    for (; rs < GoneLine.Count; rs++)
                    {
                        if (GoneL[ptr] > GoneL[rs])
                        {
                            //計算值
                            d = GoneL[ptr];
                            GoneL[ptr] = GoneL[rs];
                            GoneL[rs] = d;
                            //紀錄軌跡線index
                            PTA = Six[ptr];
                            Six[ptr] = Six[rs];
                            Six[rs] = PTA;
                        }
                    }
                }

                PointF GPF;
                // Picks one crossing on the second curve: the largest offset when IA is false, the
                // smallest when true. E.g. collected offsets -5 and -2 give GoneL[0] = -5, IA
                // false and the point at -2, which is the one nearest the anchor when all lie on
                // one side.
                if (IA == false)
                {
                    GPF = GoneLine[Six[Six.Count - 1]];
                    // Six maps the sorted slot back to the original index, which is also the index
                    // into medrg.
                    Min_pos2 = medrg[Six[Six.Count - 1]];
                }
                else
                {
                    GPF = GoneLine[Six[0]];
                    Min_pos2 = medrg[Six[0]];
                }


                if (b1pos < b2pos)
                {
                    // When b1pos < b2pos, rel2 is 1 only for a position strictly between the two,
                    // and -1 otherwise, including either end.
                    if (Min_pos2 > b1pos && Min_pos2 < b2pos) rel2 = 1;
                    else rel2 = -1;
                }
                else
                {
                    if (Min_pos2 > b2pos || Min_pos2 < b1pos) rel2 = 1;
                    else rel2 = -1;
                }



            }
            catch (Exception ex)
            {
                throw new Exception("funGetDrawIdxTrend_byTAN:" + ex.Message);
            }
        }

        /// <summary>檢查是否已有設定過的区块資訊</summary><param name="knot1">終結點集1</param><param name="knot2">終結點集2</param><param name="knot3">終結點集3</param><param name="knot4">終結點集4</param><returns>bool</returns>
        private bool funCB_CheckBlockSetExist(PointF knot1, PointF knot2, PointF knot3, PointF knot4)
        {
            try
            {
                // A null or empty Blocks list means no block has been recorded, so the method
                // returns false.
                if (Underlay_ChildBlocks.Blocks != null && Underlay_ChildBlocks.Blocks.Count > 0)
                {
                    for (int i = 0; i < Underlay_ChildBlocks.Blocks.Count; i++)
                    {
                        List<PointF> ps = Underlay_ChildBlocks.Blocks[i].Block_TANLines.knots;//取得此區塊前區塊的區塊邊界點
                        int ptr = 0;
                        if (ps.Count == 4)//前區塊block有效才能抓出來再處理 ，有效區塊外框必定包圍4點
                        {
                            foreach (PointF p in ps)
                            {
                                // Counts the block's points that exactly equal any of the four
                                // arguments, comparing float coordinates. Argument order doesn't
                                // matter, and a point repeated in the block is counted each time.
                                if (p == knot1 || p == knot2 || p == knot3 || p == knot4) ptr++;
                            }
                            // Returns at the first block whose four points all match; later blocks
                            // are not examined.
                            if (ptr == 4) return true;//已存在此區塊
                        }
                    }
                }
                return false;//未存在此區塊
            }
            catch (Exception ex)
            {
                throw new Exception("funCB_CheckBlockSetExist:" + ex.Message);
            }
        }//ok//檢查是否已有設定過的区块資訊

        /// <summary>檢查是否已有設定過的区块資訊 (新方法)</summary><param name="BSections">區塊集合</param><param name="knot1">終結點集1</param><param name="knot2">終結點集2</param><param name="knot3">終結點集3</param><param name="knot4">終結點集4</param><returns>bool</returns>
        private bool funCB_CheckBlockSetExist(List<FillStitch.childblock> BSections, PointF knot1, PointF knot2, PointF knot3, PointF knot4)
        {
            try
            {
                // Same test as the overload above, over the caller's list instead of
                // Underlay_ChildBlocks. Count is read with no null check, so a null list throws
                // and the catch rethrows.
                if (BSections.Count > 0)
                {
                    for (int i = 0; i < BSections.Count; i++)
                    {
                        List<PointF> ps = BSections[i].Block_TANLines.knots;//取得此區塊前區塊的區塊邊界點
                        int ptr = 0;
                        if (ps.Count == 4)//前區塊block有效才能抓出來再處理 ，有效區塊外框必定包圍4點
                        {
                            foreach (PointF p in ps)
                            {
                                if (p == knot1 || p == knot2 || p == knot3 || p == knot4) ptr++;
                            }
                            // A match needs all four of the block's points among the arguments, in
                            // any order.
                            if (ptr == 4) return true;//已存在此區塊
                        }
                    }
                }
                return false;//未存在此區塊
            }
            catch (Exception ex)
            {
                throw new Exception("funCB_CheckBlockSetExist:" + ex.Message);
            }
        }//ok////檢查是否已有設定過的区块資訊 (新方法)

        /// <summary>區塊 取得下底線chlid block 連接線段編號 使用拼線追蹤</summary><param name="cpsidx">child block連接線段編號</param><param name="S">child block斜率</param><param name="F_TANL">前區塊 中線路徑 資訊</param><param name="T_TANL">目前區塊 中線路徑 資訊</param><param name="cidx">前區塊 中線中切線斷點 編號</param><param name="to_cidx">目前區塊 中線中切線斷點 編號</param><param name="from_step">前區塊移動方向與遞增</param> <param name="to_step">目前區塊移動方向與遞增</param> <param name="fe_idx">取得的結果fromidx</param><param name="te_idx">取得的結果toidx</param><returns>bool</returns>   
        private bool funCB_GetLineEndPointIdx(int cpsidx, double S, FillStitch.TAN_line F_TANL, FillStitch.TAN_line T_TANL, int cidx, int to_cidx, int from_step, int to_step, ref int fe_idx, ref int te_idx)
        {
            try
            {
                // rs stays false unless a shared curve is chosen or funGetNearestUpDownPoint
                // succeeds.
                bool rs = false;
                List<int> from1 = new List<int>();//前區塊直線配對點編號集合1
                List<int> to1 = new List<int>();//目前區塊直線配對點編號集合1

                List<int> from2 = new List<int>();//前區塊直線配對點編號集合2
                List<int> to2 = new List<int>();//目前區塊直線配對點編號集合2
                List<int> to2new = new List<int>();//目前區塊直線配對點編號集合2(原始較新資料點)
                List<int> from2new = new List<int>();//前區塊直線配對點編號集合2(原始較新資料點)
                List<int> fvalid = new List<int>();//前區塊落在選定線段上的斷點編號
                List<int> tvalid = new List<int>();//目前區塊落在選定線段上的斷點編號
                List<int> nf2;//前區塊直線配對點線段編號集合2
                List<int> nt2;//目前區塊直線配對點線段編號集合2
                List<List<int>> nf2p;//前區塊直線配對點線段編號集合2(各值有複數個)
                List<List<int>> nt2p;//目前區塊直線配對點線段編號集合2(各值有複數個)


                int f_mid, t_mid;
                // fCPsidx starts as cpsidx, the connecting curve, and is replaced by a shared
                // curve when the search below chooses one.
                int fCPsidx = cpsidx;
                int findptr, tptr;

                bool fpBC = false;
                // Both outputs start at -1 and keep that value on paths that never set them.
                fe_idx = te_idx = -1;
                // CF and TCF end as the last valid node met in each walk, or as the start index if
                // none was valid.
                int CF = cidx;
                f_mid = cidx;
                //******************************加強偵測能力 start
                nf2 = new List<int>();//與配對直線相關的線段編號
                nf2p = new List<List<int>>();//對應連接線段編號配對直線的記錄

                nt2 = new List<int>();//與配對直線相關的線段編號
                nt2p = new List<List<int>>();//對應連接線段編號配對直線的記錄
                //******************************加強偵測能力 eod

                do
                {
                    //前方line
                    if (funValidCutNode(F_TANL, f_mid))//有效快速偵測是否為有效link點
                    {
                        // Nodes on the connecting curve go to from1. Nodes on any other curve are
                        // logged with their curve in from2 and their node index in from2new, in
                        // walk order and with repeats.
                        if (F_TANL.CPs_Idx[f_mid] == fCPsidx) from1.Add(f_mid);
                        else
                        {
                            //******************************加強偵測能力 start
                            fpBC = false;
                            // Linear search so each curve enters nf2 once.
                            for (findptr = 0; findptr < nf2.Count; findptr++)
                            {
                                if (nf2[findptr] == F_TANL.CPs_Idx[f_mid])
                                {
                                    fpBC = true;
                                    break;
                                }
                            }
                            if (!fpBC)
                            {
                                nf2.Add(F_TANL.CPs_Idx[f_mid]);
                                nf2p.Add(new List<int>());
                                nf2p[nf2p.Count - 1].Add(f_mid);
                            }
                            from2.Add(F_TANL.CPs_Idx[f_mid]);
                            from2new.Add(f_mid);
                            //******************************加強偵測能力 eod
                        }
                        CF = f_mid;
                    }
                    // Walks from cidx by from_step, whose sign gives the direction, until leaving
                    // cut_knots. cidx itself is tested first, so it must be a valid index.
                    f_mid += from_step;
                } while (f_mid >= 0 && f_mid < F_TANL.cut_knots.Count);

                //後方line
                int TCF = to_cidx;
                t_mid = to_cidx;
                do
                {
                    if (funValidCutNode(T_TANL, t_mid))//偵測是否為有效link點
                    {
                        // Same walk over the current block from to_cidx by to_step, still matching
                        // against the connecting curve number cpsidx.
                        if (T_TANL.CPs_Idx[t_mid] == fCPsidx) to1.Add(t_mid);
                        else
                        {
                            //******************************加強偵測能力 start
                            fpBC = false;
                            for (findptr = 0; findptr < nt2.Count; findptr++)
                            {
                                if (nt2[findptr] == T_TANL.CPs_Idx[t_mid])
                                {
                                    fpBC = true;
                                    break;
                                }
                            }
                            if (!fpBC)
                            {
                                nt2.Add(T_TANL.CPs_Idx[t_mid]);
                                nt2p.Add(new List<int>());
                                nt2p[nt2p.Count - 1].Add(t_mid);
                            }
                            to2.Add(T_TANL.CPs_Idx[t_mid]);
                            to2new.Add(t_mid);
                            //******************************加強偵測能力 eod
                        }
                        TCF = t_mid;
                    }
                    t_mid += to_step;
                } while (t_mid >= 0 && t_mid < T_TANL.cut_knots.Count);

                // n2 receives the first curve, in the previous block's walk order, that the
                // current block's walk also met. The search stops there, so n2 ends with zero or
                // one entry.
                List<int> n2 = new List<int>();
                //******************************加強偵測能力 start
                if (nf2.Count > 0 && nt2.Count > 0)
                {
                    f_mid = 0;
                    for (; f_mid < nf2.Count; f_mid++)
                    {
                        t_mid = 0;
                        for (; t_mid < nt2.Count; t_mid++)
                        {
                            if (nf2[f_mid] == nt2[t_mid])
                            {
                                n2.Add(nf2[f_mid]);
                                break;
                            }
                        }
                        if (n2.Count > 0)
                        {
                            // On a match, f_mid and t_mid become the first node met on that shared
                            // curve in each block; otherwise they keep the loop counters' final
                            // values.
                            f_mid = nf2p[f_mid][0];
                            t_mid = nt2p[t_mid][0];
                            break;
                        }
                    }
                }

                //******************************加強偵測能力 eod

                //偵測過後
                bool FGo = false;
                // FGo needs at least two nodes on the connecting curve in each block, and neither
                // first shared node may be the walk's last valid node. It also needs each block's
                // start and last valid node on one curve, the same curve in both blocks.
                if (from1.Count > 1 && to1.Count > 1 && f_mid != CF && t_mid != TCF)
                {
                    if (F_TANL.CPs_Idx[cidx] == F_TANL.CPs_Idx[CF]
                        && T_TANL.CPs_Idx[to_cidx] == T_TANL.CPs_Idx[TCF]
                        && F_TANL.CPs_Idx[cidx] == T_TANL.CPs_Idx[to_cidx])
                        FGo = true;//此情況下 連接線拉出的線路會有問題

                }
                // Becomes true once a curve for the join has been chosen in fCPsidx.
                bool IsCrossing_outBlock = false;
                if (n2.Count > 0)
                {
                    // The 2000 by 2000 bitmap only supplies a Graphics for Region.IsEmpty and
                    // GetBounds; the strip polygon uses the same 2000 frame.
                    Bitmap bt = new Bitmap(2000, 2000); Graphics g = Graphics.FromImage(bt);
                    GraphicsPath GP = new GraphicsPath(); GP.Reset();
                    // Strip between the parallel slope-S lines through the two blocks' start cut
                    // knots.
                    List<PointF> BL = funCB_GetBlockPolygonPath(F_TANL.cut_knots[cidx], T_TANL.cut_knots[to_cidx], S);
                    GP.AddPolygon(BL.ToArray()); GP.CloseFigure();
                    Region Rpg = new Region(GP);

                    Region Rg = null;
                    try
                    {
                    if (FGo)
                    {
                        findptr = 0;
                        for (; findptr < n2.Count; findptr++)//從直線里選最近似的出來
                        {
                            GP.Reset(); GP.AddBeziers(CPs[n2[findptr]].ToArray()); GP.CloseFigure();//最外層curve線路軌跡
                            // Region of the closed curve minus the strip. If nothing remains, or
                            // only a sliver at most 5 units wide or tall, the curve lies within
                            // the strip and is chosen.
                            Rg?.Dispose(); Rg = new Region(GP); Rg.Exclude(Rpg);
                            if (Rg.IsEmpty(g) || (Rg.GetBounds(g).Width <= 5 || Rg.GetBounds(g).Height <= 5))
                            {
                                fCPsidx = n2[findptr];
                                IsCrossing_outBlock = true;
                                break;
                            }
                        }
                        if (!IsCrossing_outBlock)//如果沒有比例恰當的線段 直接用前後區塊點的連接線
                        {
                            fe_idx = CF;//fe_idx 輸出不一定是偵錯過後值
                            te_idx = TCF;//te_idx 輸出不一定是偵錯過後值
                            // This return runs inside the try, so the finally block still disposes
                            // the drawing objects.
                            return true;
                        }
                    }
                    else
                    {

                        // When the next node on each side stays on the start node's curve, the
                        // connecting curve itself is tested, and lying within the strip makes the
                        // method return false. Both cidx + from_step and to_cidx + to_step must be
                        // valid indices.
                        if (F_TANL.CPs_Idx[cidx] == F_TANL.CPs_Idx[cidx + from_step] && T_TANL.CPs_Idx[to_cidx] == T_TANL.CPs_Idx[to_cidx + to_step])
                        {
                            GP.Reset(); GP.AddBeziers(CPs[cpsidx].ToArray()); GP.CloseFigure();//最外層curve線路軌跡
                            Rg?.Dispose(); Rg = new Region(GP); Rg.Exclude(Rpg);
                            if (Rg.IsEmpty(g) || (Rg.GetBounds(g).Width <= 5 || Rg.GetBounds(g).Height <= 5)) return false;//內層
                        }

                        // A single shared curve is taken without a region test; with more, the
                        // first within the strip wins, else the last.
                        if (n2.Count == 1)
                        {
                            fCPsidx = n2[0];
                            IsCrossing_outBlock = true;
                        }
                        else
                        {
                            findptr = 0;
                            for (; findptr < n2.Count; findptr++)//從直線里選最近似的出來
                            {
                                GP.Reset(); GP.AddBeziers(CPs[n2[findptr]].ToArray()); GP.CloseFigure();//最外層curve線路軌跡
                                Rg?.Dispose(); Rg = new Region(GP); Rg.Exclude(Rpg);
                                if (Rg.IsEmpty(g) || (Rg.GetBounds(g).Width <= 5 || Rg.GetBounds(g).Height <= 5))
                                {
                                    fCPsidx = n2[findptr];
                                    IsCrossing_outBlock = true;
                                    break;
                                }
                            }
                            if (!IsCrossing_outBlock)
                            {
                                fCPsidx = n2[n2.Count - 1];
                                IsCrossing_outBlock = true;
                            }
                        }
                    }
                    if (IsCrossing_outBlock)
                    {
                        // Gathers the previous block's nodes on the chosen curve, but only its
                        // first unbroken run in from2, since the scan stops at the first other
                        // curve after a match. fCPsidx always comes from n2, which both walks met,
                        // so each run has at least one node.
                        List<float> fp = new List<float>();
                        List<float> tp = new List<float>();
                        int fp_vd, tp_vd;
                        fp_vd = tp_vd = 0;
                        findptr = 0;
                        for (; findptr < from2.Count; findptr++)
                        {
                            if (from2[findptr] == fCPsidx)
                            {
                                tptr = from2new[findptr];//最近似找到的線段index
                                fp.Add(GetDrawPosition(F_TANL.CP_Idx[tptr], F_TANL.CP_t[tptr]));//最近似找到的線段index 位置計算
                                fvalid.Add(tptr);
                                fp_vd++;
                            }
                            else
                            {
                                if (fp_vd > 0)
                                {
                                    break;
                                }
                            }
                        }
                        findptr = 0;
                        for (; findptr < to2.Count; findptr++)
                        {
                            if (to2[findptr] == fCPsidx)
                            {
                                tptr = to2new[findptr];
                                // The current block's run is gathered the same way, with positions
                                // in tp and node indices in tvalid.
                                tp.Add(GetDrawPosition(T_TANL.CP_Idx[tptr], T_TANL.CP_t[tptr]));
                                tvalid.Add(tptr);
                                tp_vd++;
                            }
                            else
                            {
                                if (tp_vd > 0)
                                {
                                    break;
                                }
                            }
                        }

                        //取得兩繪製資料點中間點的相關資訊
                        double lenBase, lenCheck;
                        PointF FP, TP, cross;
                        double d = 0;
                        float Min_pos1, Min_pos2, med;
                        string str;
                        string[] strAry;
                        int pti, cur, pre;
                        // points and pCount now come from the chosen curve, so the midpoint
                        // positions below are read on that curve.
                        PointF[] points = CPs[fCPsidx].ToArray();
                        PointF[] knot = new PointF[4];//線段點
                        int pCount = points.Length;
                        Min_pos1 = Min_pos2 = 0;
                        // FP and TP are the blocks' start cut knots; the slope-S lines through
                        // them bound the join.
                        FP = F_TANL.cut_knots[cidx];
                        TP = T_TANL.cut_knots[to_cidx];

                        //前區塊 沿線段檢查斷點是否仍在連接線同側
                        if (fp_vd > 1)
                        {
                            // lenBase gives TP's side of the slope-S line through FP: S*dx - dy
                            // for a finite slope, dy for a horizontal line, dx for a vertical one.
                            // E.g. S = 1, FP (0,0) and TP (0,5) give -5.
                            if (S == 0) lenBase = TP.Y - FP.Y;
                            else if (Double.IsInfinity(S)) lenBase = TP.X - FP.X;
                            else lenBase = S * (TP.X - FP.X) - (TP.Y - FP.Y);
                            // Walks consecutive node pairs along the run. fe_idx moves to the
                            // later node while the curve between the pair stays strictly on the
                            // far side of FP's line from TP, and stops at the earlier node
                            // otherwise.
                            f_mid = 1;
                            for (; f_mid < fp_vd; f_mid++)
                            {
                                cur = fvalid[f_mid];
                                pre = fvalid[f_mid - 1];
                                // A false CheckVibration result for the pair, called with 0.3f and
                                // the chosen curve, also ends the walk at the earlier node.
                                if (!CheckVibration(0.3f, fCPsidx, F_TANL.cut_knots[cur], F_TANL.CP_Idx[cur], F_TANL.CP_t[cur], F_TANL.cut_knots[pre], F_TANL.CP_Idx[pre], F_TANL.CP_t[pre]))
                                {
                                    fe_idx = pre;
                                    break;
                                }
                                // Takes the curve point d segments forward from the earlier node's
                                // position, read from Min_pos1 the same way as the anchor in
                                // funGetDrawIdxTrend_byTAN.
                                if (!funBetweenTwoDrawPoint(pCount, fp[f_mid - 1], fp[f_mid], ref d, ref Min_pos1, ref Min_pos2)) throw new Exception("funGetDrawIdxTrend_new:無法取得兩資料點間中間點資訊!");
                                str = Min_pos1.ToString("0.00000", CultureInfo.InvariantCulture);
                                strAry = str.Split('.');
                                pti = Convert.ToInt32(strAry[0]);
                                knot[0] = points[pti]; knot[1] = points[++pti]; knot[2] = points[++pti]; knot[3] = points[++pti];
                                if (strAry.Length == 1)
                                {
                                    med = 0;
                                    cross = knot[0];
                                }
                                else
                                {
                                    str = "0." + strAry[1];
                                    med = Convert.ToSingle(str, CultureInfo.InvariantCulture);
                                    cross = clsFunction.PointOfFraction(med, knot);
                                }
                                if (S == 0) lenCheck = cross.Y - FP.Y;
                                else if (Double.IsInfinity(S)) lenCheck = cross.X - FP.X;
                                else lenCheck = S * (cross.X - FP.X) - (cross.Y - FP.Y);
                                // A product of zero or more puts cross on TP's side or on the
                                // line, so the walk stops at pre.
                                if (lenBase * lenCheck >= 0)
                                {
                                    fe_idx = pre;
                                    break;
                                }
                                fe_idx = cur;
                            }
                        }
                        else fe_idx = fvalid[0];

                        //目前區塊 沿線段檢查斷點是否仍在連接線同側
                        if (tp_vd > 1)
                        {
                            // Mirror of the previous block's walk: lenBase gives FP's side of the
                            // slope-S line through TP, and te_idx advances while midpoints stay on
                            // the far side.
                            if (S == 0) lenBase = FP.Y - TP.Y;
                            else if (Double.IsInfinity(S)) lenBase = FP.X - TP.X;
                            else lenBase = S * (FP.X - TP.X) - (FP.Y - TP.Y);
                            t_mid = 1;
                            for (; t_mid < tp_vd; t_mid++)
                            {
                                cur = tvalid[t_mid];
                                pre = tvalid[t_mid - 1];
                                if (!CheckVibration(0.3f, fCPsidx, T_TANL.cut_knots[cur], T_TANL.CP_Idx[cur], T_TANL.CP_t[cur], T_TANL.cut_knots[pre], T_TANL.CP_Idx[pre], T_TANL.CP_t[pre]))
                                {
                                    te_idx = pre;
                                    break;
                                }
                                if (!funBetweenTwoDrawPoint(pCount, tp[t_mid - 1], tp[t_mid], ref d, ref Min_pos1, ref Min_pos2)) throw new Exception("funGetDrawIdxTrend_new:無法取得兩資料點間中間點資訊!");
                                str = Min_pos1.ToString("0.00000", CultureInfo.InvariantCulture);
                                strAry = str.Split('.');
                                pti = Convert.ToInt32(strAry[0]);
                                knot[0] = points[pti]; knot[1] = points[++pti]; knot[2] = points[++pti]; knot[3] = points[++pti];
                                if (strAry.Length == 1)
                                {
                                    med = 0;
                                    cross = knot[0];
                                }
                                else
                                {
                                    str = "0." + strAry[1];
                                    med = Convert.ToSingle(str, CultureInfo.InvariantCulture);
                                    cross = clsFunction.PointOfFraction(med, knot);
                                }
                                if (S == 0) lenCheck = cross.Y - TP.Y;
                                else if (Double.IsInfinity(S)) lenCheck = cross.X - TP.X;
                                else lenCheck = S * (cross.X - TP.X) - (cross.Y - TP.Y);
                                // Zero or a positive product ends the walk at the earlier node, as
                                // on the other side.
                                if (lenBase * lenCheck >= 0)
                                {
                                    te_idx = pre;
                                    break;
                                }
                                te_idx = cur;
                            }
                        }
                        else te_idx = tvalid[0];

                    }
                    }
                    finally
                    {
                        // Disposes the regions, path, graphics and bitmap on every exit from the
                        // region work, including the early returns and exceptions.
                        Rg?.Dispose(); Rpg.Dispose(); GP.Dispose(); g.Dispose(); bt.Dispose();
                    }
                }

                // Without a chosen curve, falls back to funGetNearestUpDownPoint over the nodes on
                // the connecting curve. That needs at least two such nodes in each block;
                // otherwise the result is false.
                if (!IsCrossing_outBlock)
                {
                    if (from1.Count > 1 && to1.Count > 1)
                    {
                        if (funGetNearestUpDownPoint(F_TANL, T_TANL, from1, to1, ref fe_idx, ref te_idx)) rs = true;
                        else rs = false;
                    }
                    else rs = false;
                }
                else rs = true;

                // True means fe_idx and te_idx were set; false can leave them at -1.
                return rs;
            }
            catch (Exception ex)
            {
                throw new Exception("funCB_GetLineEndPointIdx:" + ex.Message);
            }
        }//ok//區塊 取得下底線chlid block 連接線段編號 使用拼線追蹤

        /// <summary>區塊 取得下底線chlid block 子區塊underlay外框範圍</summary><param name="PF">前區塊 連接點</param><param name="PT">目前區塊 連接點</param><param name="S">斜率</param><returns>外框多邊形點集合</returns>   
        private List<PointF> funCB_GetBlockPolygonPath(PointF PF, PointF PT, double S)
        {
            try
            {
                // Builds a four-point polygon bounded by the slope-S lines through PF and PT and
                // by the frame edges at 0 and 2000.
                List<PointF> rs = new List<PointF>();
                int y1 = 2000, x1 = 2000;

                // A zero slope means horizontal lines at PF.Y and PT.Y, giving a rectangle that
                // spans x from 0 to 2000.
                if (S == 0)//斜率0
                {
                    rs.Add(new PointF(0, PF.Y)); rs.Add(new PointF(x1, PF.Y));
                    rs.Add(new PointF(x1, PT.Y)); rs.Add(new PointF(0, PT.Y));
                }
                else if (Double.IsInfinity(S))
                {//斜率無限大
                    // An infinite slope means vertical lines at PF.X and PT.X, spanning y from 0
                    // to 2000.
                    rs.Add(new PointF(PF.X, 0)); rs.Add(new PointF(PF.X, y1));
                    rs.Add(new PointF(PT.X, y1)); rs.Add(new PointF(PT.X, 0));
                }
                else
                {
                    float x, y;
                    //繞著時針方式填入填入   start>.<
                    if (S > 0)//代表是[-大到小]1,0,-1這種上下剛好是上下相反 ps windows 的(x,y)坐標軸
                    {
                        // x = PF.X - (PF.Y - y) / S is where the line through PF meets height y.
                        // E.g. PF (100,100) with S = 1 meets y = 2000 at x = 2000 and y = 0 at x =
                        // 0. Points go along PF's line and then back along PT's line, so the
                        // outline does not cross itself.
                        x = PF.X - (PF.Y - y1) / (float)S; y = y1;
                        rs.Add(new PointF(x, y));
                        x = PF.X - (PF.Y - 0) / (float)S; y = 0;
                        // With a positive slope, the y = 0 end has the smaller x. If it falls left
                        // of x = 0, the point moves to where the line meets x = 0, e.g. PF
                        // (50,100) with S = 1 gives (0, 50) instead of (-50, 0).
                        if (x >= (0)) rs.Add(new PointF(x, y));
                        else { x = 0; y = PF.Y - (float)S * (PF.X - x); rs.Add(new PointF(x, y)); }///超出x方向矩陣
                        x = PT.X - (PT.Y - 0) / (float)S; y = 0;
                        if (x >= (0)) rs.Add(new PointF(x, y));
                        else { x = 0; y = PT.Y - (float)S * (PT.X - x); rs.Add(new PointF(x, y)); }///超出x方向矩陣
                        x = PT.X - (PT.Y - y1) / (float)S; y = y1;
                        rs.Add(new PointF(x, y));
                    }
                    else
                    {
                        // With a negative slope, the y = 2000 end has the smaller x, so that end
                        // is the one clamped to x = 0.
                        x = PF.X - (PF.Y - y1) / (float)S; y = y1;
                        if (x >= (0)) rs.Add(new PointF(x, y));
                        else { x = 0; y = PF.Y - (float)S * (PF.X - x); rs.Add(new PointF(x, y)); }///超出x方向矩陣
                        x = PF.X - (PF.Y - 0) / (float)S; y = 0;
                        rs.Add(new PointF(x, y));
                        x = PT.X - (PT.Y - 0) / (float)S; y = 0;
                        rs.Add(new PointF(x, y));
                        x = PT.X - (PT.Y - y1) / (float)S; y = y1;
                        if (x >= (0)) rs.Add(new PointF(x, y));
                        else { x = 0; y = PT.Y - (float)S * (PT.X - x); rs.Add(new PointF(x, y)); }///超出x方向矩陣
                    }
                    //end! 
                }

                // Only x below 0 is clamped; points past x = 2000 are kept as computed.
                return rs;
            }
            catch (Exception ex)
            {
                throw new Exception("funCB_GetBlockPolygonPath:" + ex.Message);
            }
        }//ok//區塊 取得下底線chlid block 子區塊underlay外框範圍

        /// <summary>取得接近的上方與下方連結點 touchpen使用</summary><param name="F_TANL">前區塊 中線路徑 資訊</param><param name="T_TANL">目前區塊 中線路徑 資訊</param><param name="f_cidx">前區塊 中線中切線斷點 編號集合</param><param name="t_cidx">目前區塊 中線中切線斷點 編號 編號集合</param><param name="fromidx">取得的結果fromidx</param><param name="toidx">取得的結果toidx</param><returns>bool</returns> 
        private bool funGetNearestUpDownPoint(FillStitch.TAN_line F_TANL, FillStitch.TAN_line T_TANL, List<int> f_cidx, List<int> t_cidx, ref int fromidx, ref int toidx)
        {
            try
            {
                int fi, ti, n;
                // p, cs and fact are parallel lists holding draw position, node index, and side,
                // which is 1 for the previous block and 2 for the current one.
                List<float> p = new List<float>();
                List<int> cs = new List<int>();
                List<int> fact = new List<int>();
                fi = 0;
                int CPidx;
                float medrg;
                for (; fi < f_cidx.Count; fi++)
                {
                    CPidx = F_TANL.CP_Idx[f_cidx[fi]];
                    medrg = F_TANL.CP_t[f_cidx[fi]];
                    p.Add(GetDrawPosition(CPidx, medrg));
                    cs.Add(f_cidx[fi]);
                    fact.Add(1);
                }
                fi = 0;
                for (; fi < t_cidx.Count; fi++)
                {
                    CPidx = T_TANL.CP_Idx[t_cidx[fi]];
                    medrg = T_TANL.CP_t[t_cidx[fi]];
                    p.Add(GetDrawPosition(CPidx, medrg));
                    cs.Add(t_cidx[fi]);
                    fact.Add(2);
                }
                //由小到大排序   
                fi = 0;
                float np;
                // Exchange sort by position that swaps all three lists together.
                for (; fi < p.Count; fi++)
                {
                    ti = fi + 1;
                    for (; ti < p.Count; ti++)
                    {
                        if (p[fi] > p[ti])
                        {
                            np = p[fi]; p[fi] = p[ti]; p[ti] = np;
                            n = cs[fi]; cs[fi] = cs[ti]; cs[ti] = n;
                            n = fact[fi]; fact[fi] = fact[ti]; fact[ti] = n;
                        }
                    }

                }
                // Walks the sorted list and records each change of side as a pair, previous-block
                // node first, stopping once two pairs fill fvld. E.g. previous nodes 5 at 2.0 and
                // 7 at 10.0 with current nodes 20 at 3.0 and 22 at 11.0 sort to 5, 20, 7, 22 and
                // give pairs (5,20) and (7,20).
                int[] fvld = new int[4];
                int op = fact[0];
                ti = 0;
                for (fi = 1; fi < p.Count; fi++)
                {
                    if (fact[fi] != op)
                    {
                        if (op == 1)
                        {
                            fvld[ti++] = cs[fi - 1]; fvld[ti++] = cs[fi];
                        }
                        else
                        {
                            fvld[ti++] = cs[fi]; fvld[ti++] = cs[fi - 1];
                        }
                        if (ti == 4) { break; }
                        op = fact[fi];
                    }
                    else if (fi == p.Count - 1 && fact[0] != op)
                    {
                        // When the last entry continues the current side but the first entry
                        // differs, the pair closing the loop from last to first is recorded, so
                        // positions are treated as circular.
                        if (op == 1) { fvld[ti++] = cs[fi]; fvld[ti++] = cs[0]; }
                        else { fvld[ti++] = cs[0]; fvld[ti++] = cs[fi]; }
                    }
                }

                // Returns the pair that does not start at the first node of each list. In the
                // example, (5,20) matches f_cidx[0] and t_cidx[0], so 7 and 20 are returned;
                // unfilled fvld slots hold 0.
                for (fi = 0; fi <= 3; fi++)
                {
                    if (fvld[0] == f_cidx[0] && fvld[1] == t_cidx[0])
                    {
                        fromidx = fvld[2]; toidx = fvld[3]; return true;
                    }
                    else if (fvld[2] == f_cidx[0] && fvld[3] == t_cidx[0])
                    { fromidx = fvld[0]; toidx = fvld[1]; return true; }
                }

                // False when neither recorded pair starts with f_cidx[0] and t_cidx[0].
                return false;
            }
            catch (Exception ex)
            {
                // Resets both outputs to -1 before rethrowing.
                fromidx = toidx = -1;
                throw new Exception("funGetNearestUpDownPoint:" + ex.Message);
            }
        }//ok//取得接近的上方與下方連結點 touchpen使用

        /// <summary> 取兩繪製資料點之間點資訊</summary><param name="pCount">控制點的繪製軌跡點數量</param><param name="pos1">點位置</param><param name="pos2">點位置</param><param name="d">開始繪製步伐採樣精度 P co</param><param name="midpos1">兩點的中間點</param><param name="midpos2">兩點的中間點</param><returns>bool</returns> 
        private bool funBetweenTwoDrawPoint(int pCount, float pos1, float pos2, ref double d, ref float midpos1, ref float midpos2)
        {
            try
            {

                float FromPos, ToPos, med, md, mdpos;
                double range1, range2;
                string str;
                // DG marks a swap, so the later steps can still start from the original first
                // argument.
                string[] strAry; bool DG = false;
                //控制點序大、小排序控管
                if (pos1 > pos2)
                {
                    mdpos = pos1;
                    pos1 = pos2;
                    pos2 = mdpos;
                    DG = true;
                }
                range1 = range2 = 0;
                // FromPos and ToPos are the integer parts (segment first-point indices) of the
                // ordered positions, and med and md are their fractions, read from text rounded to
                // five decimals.
                str = pos1.ToString("0.00000", CultureInfo.InvariantCulture);
                strAry = str.Split('.');
                FromPos = Convert.ToSingle(strAry[0]);
                if (strAry.Length == 2)
                {
                    str = "0." + strAry[1];
                    med = Convert.ToSingle(str, CultureInfo.InvariantCulture);
                }
                else med = 0;
                str = pos2.ToString("0.00000", CultureInfo.InvariantCulture);
                strAry = str.Split('.');
                ToPos = Convert.ToSingle(strAry[0]);
                if (strAry.Length == 2)
                {
                    str = "0." + strAry[1];
                    md = Convert.ToSingle(str, CultureInfo.InvariantCulture);
                }
                else md = 0;
                // range1 is the forward distance in segments from pos1 to pos2: the whole segments
                // between, plus the partial ends. E.g. 3.25 to 9.5 gives (6/3 - 1) + (1 - 0.25 +
                // 0.5) = 2.25.
                range1 = (((ToPos - FromPos) / 3f - 1) + (1 - med + md));
                range2 = pCount - 1f - ToPos + FromPos;
                // range2 is the distance the other way round a closed curve of (pCount - 1) / 3
                // segments. With pCount 13, the same pair gives 6/3 + (0.25 - 0.5) = 1.75, and
                // range1 + range2 = 4.
                range2 = (range2 / 3f) + (med - md);//原始大值控制點 →小值控制點前面幾個減(會被取到小值-3) ... 
                // d is half the shorter arc, 0.875 in the example, and is also returned through
                // the ref parameter.
                if ((range1) <= range2) d = ((float)range1) / 2f;
                else d = (float)range2 / 2f;


                mdpos = (float)d;
                str = mdpos.ToString("0.00000", CultureInfo.InvariantCulture);
                strAry = str.Split('.');
                if (!DG)
                {
                    // midpos1 starts at the original first argument, which is pos2 when DG is set,
                    // and moves d segments forward. Whole segments add 3 points each, then the
                    // fractions are summed and any carry adds another segment. E.g. 3.25 plus
                    // 0.875: 3 + 0, then 0.25 + 0.875 = 1.125, giving 6 + 0.125 = 6.125.
                    mdpos = FromPos + Convert.ToSingle(strAry[0]) * 3;
                    if (strAry.Length == 2)
                    {
                        str = "0." + strAry[1];
                        med = (pos1 - FromPos) + Convert.ToSingle(str, CultureInfo.InvariantCulture);
                        // Rounds the fraction sum to six decimals before it is split again.
                        med = Convert.ToSingle(Convert.ToSingle(med).ToString("0.000000"));
                        str = med.ToString(CultureInfo.InvariantCulture);
                        strAry = str.Split('.');
                        mdpos += Convert.ToSingle(strAry[0]) * 3;
                        if (strAry.Length == 2)
                        {
                            str = "0." + strAry[1];
                            mdpos += Convert.ToSingle(str, CultureInfo.InvariantCulture);
                        }
                    }
                    else mdpos += pos1 - FromPos;

                }
                else
                {
                    mdpos = ToPos + Convert.ToSingle(strAry[0]) * 3;
                    if (strAry.Length == 2)
                    {
                        str = "0." + strAry[1];
                        med = (pos2 - ToPos) + Convert.ToSingle(str, CultureInfo.InvariantCulture);
                        med = Convert.ToSingle(Convert.ToSingle(med).ToString("0.000000"));
                        str = med.ToString(CultureInfo.InvariantCulture);
                        strAry = str.Split('.');
                        mdpos += Convert.ToSingle(strAry[0]) * 3;
                        if (strAry.Length == 2)
                        {
                            str = "0." + strAry[1];
                            mdpos += Convert.ToSingle(str, CultureInfo.InvariantCulture);
                        }

                    }
                    else mdpos += pos2 - ToPos;
                }
                //先判斷大值超過繪製範圍?
                str = mdpos.ToString("0.00000", CultureInfo.InvariantCulture);
                strAry = str.Split('.');
                // A result whose integer part reaches pCount - 1 or more wraps back by pCount - 1.
                if (Convert.ToSingle(strAry[0]) >= pCount - 1) mdpos -= (pCount - 1);

                midpos1 = mdpos;
                str = d.ToString("0.00000", CultureInfo.InvariantCulture);
                strAry = str.Split('.');
                if (!DG)
                {
                    // midpos2 moves d segments backward from the same start. A negative fraction
                    // difference borrows one segment, and a borrow at index 0 goes to the last
                    // segment's first point, pCount - 4. E.g. 3.25 minus 0.875: 3 - 0 = 3 and 0.25
                    // - 0.875 = -0.625, so 3 - 3 + 0.375 = 0.375.
                    mdpos = FromPos - Convert.ToSingle(strAry[0]) * 3;
                    if (strAry.Length == 2)
                    {
                        str = "0." + strAry[1];
                        if ((pos1 - FromPos) - Convert.ToSingle(str, CultureInfo.InvariantCulture) < 0)
                        {
                            if (mdpos == 0) mdpos = pCount - 1 - 3f + (1 + (pos1 - FromPos) - Convert.ToSingle(str, CultureInfo.InvariantCulture));
                            else mdpos = mdpos - 3f + (1 + (pos1 - FromPos) - Convert.ToSingle(str, CultureInfo.InvariantCulture));

                        }
                        else mdpos += (pos1 - FromPos) - Convert.ToSingle(str, CultureInfo.InvariantCulture);
                    }
                    else mdpos += pos1 - FromPos;

                }
                else
                {
                    // Same backward step when DG is set, starting from the original first argument
                    // held in pos2.
                    mdpos = ToPos - Convert.ToSingle(strAry[0]) * 3;
                    if (strAry.Length == 2)
                    {
                        str = "0." + strAry[1];
                        if ((pos2 - ToPos) - Convert.ToSingle(str, CultureInfo.InvariantCulture) < 0)
                        {
                            if (mdpos == 0) mdpos = pCount - 1 - 3 + (1 + (pos2 - ToPos) - Convert.ToSingle(str, CultureInfo.InvariantCulture));
                            else mdpos = mdpos - 3 + (1 + (pos2 - ToPos) - Convert.ToSingle(str, CultureInfo.InvariantCulture));
                        }
                        else mdpos += (pos2 - ToPos) - Convert.ToSingle(str, CultureInfo.InvariantCulture);
                    }
                    else mdpos += pos2 - ToPos;
                }
                // A negative result is folded back into the curve's range using pCount - 1 and its
                // absolute value.
                if (mdpos < 0)
                {
                    mdpos = Abs(mdpos);
                    str = mdpos.ToString("0.00000", CultureInfo.InvariantCulture);
                    strAry = str.Split('.');
                    if (strAry.Length == 1) mdpos = (pCount - 1) - mdpos;
                    else
                    {
                        str = "0." + strAry[1];
                        mdpos = (pCount - 1) - mdpos - 3 + (1 - Convert.ToSingle(str, CultureInfo.InvariantCulture));
                    }
                }
                midpos2 = mdpos;
                // Returns true on every path that does not throw.
                return true;
            }
            catch (Exception ex)
            {
                throw new Exception("funBetweenTwoDrawPoint:" + ex.Message);
            }

        }//ok// 取兩繪製資料點之間點資訊

        #endregion

    }
}
