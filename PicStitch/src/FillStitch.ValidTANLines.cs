/*
 * Both methods prune the cut line stored on each TAN point, keeping only the cut knots next to the
 * point that the line may legitimately reach, and either replace the point's TAN_line or dispose
 * it. GetValidTANLines turns the closed Bezier contours into a GDI+ region: the first contour is
 * the outer area and later ones are holes. It finds the two sorted knots that bracket the TAN
 * point and samples pixels along the line of slope S toward each one, accepting a knot when few
 * samples fall outside that region. GetValidTANLines_II instead lets clsFunction.GetValidLineNodes
 * split the knots into classified sections and keeps the chain of sections around the TAN point.
 * Both rewrite entries of TAN_points in place and swallow any exception, which silently ends
 * processing of the remaining points.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;
using System;

namespace PicStitch
{
    public partial class FillStitch : BlockStitch
    {
        #region 函數-尋找合理切割路徑

        /// <summary>
        /// 檢查這條TAN線所行經的路線對不對
        /// </summary>
        /// <param name="S">欲繪製斜率</param>
        /// <param name="normal_S">法線斜率</param>
        /// <param name="TAN_points">TAN點連線串列</param>
        private void GetValidTANLines(double S, double normal_S, ref List<List<TAN_point>> TAN_points)
        {
            // GDI+ objects are declared outside the try so the finally block can dispose whatever
            // was created before a failure; the bitmap is the surface behind the Graphics objects,
            // and myGPH is the one the pixel tests pass to Region.IsEmpty.
            Bitmap myBitmap = null;
            Graphics myGPH = null;
            Graphics BitmapG = null;
            GraphicsPath bufferPath = null;
            List<GraphicsPath> BezierOutlinePath = null;
            Region OuterRegion = null;
            try
            {
                int i, j, k, move;
                double tmp;
                int step;
                int direction; // 判斷方向 1 for X ; 2 for Y

                // Direction 1 advances the sample's Y and derives X, direction 2 advances X and
                // derives Y. A horizontal line (S == 0) keeps 2 and a vertical one (infinite S)
                // keeps 1 for the whole call, while slanted lines pick the direction again for
                // every target knot in the scans below.
                direction = 1;
                if (S == 0)
                    direction = 2;

                myBitmap = new Bitmap(2000, 2000);

                myGPH = Graphics.FromImage(myBitmap);
                BitmapG = Graphics.FromImage(myBitmap);

                bufferPath = new GraphicsPath();
                BezierOutlinePath = new List<GraphicsPath>();
                OuterRegion = new Region();

                // Only contours whose first control point equals their last are treated as closed.
                // Contour 0 becomes OuterRegion and every later closed contour is excluded from
                // it, so OuterRegion is the outer area minus the holes. BezierOutlinePath gets one
                // closed path per closed contour and is later indexed by CPs_Idx for the
                // on-outline tests.
                for (i = 0; i < CPs.Count; i++)
                {
                    if (CPs[i][0].X == CPs[i][CPs[i].Count - 1].X && CPs[i][0].Y == CPs[i][CPs[i].Count - 1].Y)
                    {
                        // bufferPath is reset and rebuilt on each pass to make the region, so a
                        // separate myBezier path is kept per contour for the outline tests later
                        // on.
                        bufferPath.Reset();
                        bufferPath.AddBeziers(CPs[i].ToArray());
                        bufferPath.CloseFigure();

                        GraphicsPath myBezier = new GraphicsPath();
                        myBezier.AddBeziers(CPs[i].ToArray());
                        myBezier.CloseFigure();
                        BezierOutlinePath.Add(myBezier);

                        // If contour 0 is not closed, OuterRegion stays the default Region, which
                        // GDI+ treats as infinite, and later closed contours are excluded from
                        // that.
                        if (i == 0)
                        {
                            OuterRegion.Dispose();
                            OuterRegion = new Region(bufferPath);
                        }
                        else
                            OuterRegion.Exclude(bufferPath);
                    }
                }

                #region 用切割點間距離判斷取線方法
                // Each TAN point is handled on its own. Its TAN_line holds cut_knots, CPs_Idx,
                // CP_Idx, CP_t and IsTANPoint as parallel lists read with one index. Points whose
                // line has no cut knots are left untouched.
                for (int s = 0; s < TAN_points.Count; s++)
                {
                    for (int a = 0; a < TAN_points[s].Count; a++)
                    {
                        TAN_point currentTAN_point = TAN_points[s][a];
                        TAN_line AC = currentTAN_point.TAN_line;

                        if (!(AC.cut_knots.Count > 0))
                            continue;

                        // new_TAN_line collects the result. tmpAC_line holds knots accepted on the
                        // first side so they can be copied in reverse ahead of the TAN point. With
                        // exactly one cut knot the block below is skipped and the point is rebuilt
                        // with new_TAN_line as constructed, with no knots added.
                        TAN_line new_TAN_line = new TAN_line(true);
                        TAN_line tmpAC_line = new TAN_line(true);
                        #region 包含切割點間取線
                        int AC_Count = AC.cut_knots.Count;

                        if (AC_Count > 1)// 若存在切割點，則
                        {
                            // The parallel lists are packed into NodeInBC records so each knot's
                            // fields move together when sorted. The sort uses (0,1) only for
                            // vertical lines and (1,0) for horizontal and slanted ones.
                            List<NodeInBC> AC_TMP = new List<NodeInBC>();
                            for (i = 0; i < AC.cut_knots.Count; i++)
                                AC_TMP.Add(new NodeInBC(AC.CPs_Idx[i], AC.CP_Idx[i], AC.CP_t[i], AC.cut_knots[i], AC.IsTANPoint[i]));

                            if (S == 0)
                                AC_TMP = clsFunction.LinePonitsSorted(1, 0, AC_TMP);
                            else if (double.IsInfinity(S))
                                AC_TMP = clsFunction.LinePonitsSorted(0, 1, AC_TMP);
                            else
                                AC_TMP = clsFunction.LinePonitsSorted(1, 0, AC_TMP);

                            // This looks for the first adjacent pair of sorted knots whose segment
                            // contains the TAN point within a tolerance of 1. The break means each
                            // list ends with at most one index: the knot just before the TAN point
                            // and the knot just after it. Example: sorted knots at X 50, 120 and
                            // 300 with the TAN point at X 200 give the pair (1, 2).
                            List<int> limitAC_idx = new List<int>();
                            List<int> limitAC_idx2 = new List<int>();

                            for (i = 1; i < AC_Count; i++)
                            {
                                if (clsFunction.CheckPointIsOnLine(AC_TMP[i - 1].P, AC_TMP[i].P, currentTAN_point.P, 1f))
                                {
                                    limitAC_idx.Add(i - 1);
                                    limitAC_idx2.Add(i);
                                    break;
                                }
                            }

                            // When no adjacent pair brackets the TAN point, its TAN_line is
                            // disposed and the point stays in the list holding that disposed line.
                            if (!(limitAC_idx.Count > 0 && limitAC_idx2.Count > 0))
                            {
                                currentTAN_point = TAN_points[s][a];
                                currentTAN_point.TAN_line.Dispose();
                                continue;
                            }


                            PointF FP;
                            Point p, pTMP;
                            int moveLength;
                            int illegal_Count;
                            int AllmoveLength;
                            bool bBreak = true;
                            bool b_isVisable = false;
                            int TctrI;
                            int PctrI;
                            bool isThisLineMove = false;
                            float linet, linetT;

                            AllmoveLength = illegal_Count = 0;
                            FP = new PointF(currentTAN_point.P.X, currentTAN_point.P.Y);
                            // Coordinates are rounded to whole pixels by formatting with "0" in
                            // the class's culture and parsing back. p is the walking sample; TctrI
                            // and linet record the control index and parameter at the scan's
                            // start.
                            p = new Point(Convert.ToInt32(FP.X.ToString("0", culture), culture), Convert.ToInt32(FP.Y.ToString("0", culture), culture));
                            pTMP = p;
                            TctrI = currentTAN_point.CP_Idx;
                            linet = currentTAN_point.CP_t;

                            #region 射線掃描合理點
                            for (i = 0; i < limitAC_idx.Count; i++)
                            {
                                int TCP_Obj_Idx = AC_TMP[limitAC_idx[i]].CPs_Idx;
                                move = moveLength = 0;

                                FP = AC_TMP[limitAC_idx[i]].P;

                                Point p2 = new Point(Convert.ToInt32(FP.X.ToString("0", culture), culture), Convert.ToInt32(FP.Y.ToString("0", culture), culture));
                                PctrI = AC_TMP[limitAC_idx[i]].CP_Idx;
                                linetT = AC_TMP[limitAC_idx[i]].CP_t;

                                // A target knot that rounds to the same pixel as the start has no
                                // pixels between them to sample, so it is skipped without being
                                // added.
                                if (p == p2)
                                    continue;

                                isThisLineMove = false;

                                // When the target knot lies on the same contour as the TAN point,
                                // clsFunction examines the outline between control index TctrI and
                                // PctrI + 3, or the single control segment when both indices
                                // match, against slope S. A true result takes the else branch,
                                // which accepts the knot with an illegal count of 0 and no
                                // sampling.
                                if (TCP_Obj_Idx == TAN_points[s][a].CPs_Idx)
                                {
                                    if (!(TctrI == PctrI))
                                        isThisLineMove = clsFunction.FunOutlineIsContLine(CPs[TCP_Obj_Idx].ToArray(), TctrI, PctrI + 3, S);
                                    else
                                        isThisLineMove = clsFunction.FunCheckControlPointAsLine(CPs[TCP_Obj_Idx].ToArray(), TctrI, S, out tmp);
                                    // 判斷那兩個是不是同一 CP上兩個相連到的不同控制點
                                    // 若是相連到的不同控制點，則需要判斷是否為直線or曲線專用掃描
                                }

                                if (!isThisLineMove)
                                {

                                    // For slanted lines the axis with the larger span is the one
                                    // stepped: |dx| < |dy| picks direction 1, otherwise direction
                                    // 2. Example: p = (100,100) and p2 = (130,180) give |dx| = 30
                                    // < |dy| = 80, so Y is stepped and X is derived from the
                                    // slope.
                                    if (!(S == 0 || double.IsInfinity(S)))
                                    {
                                        if (Math.Abs(p.X - p2.X) < Math.Abs(p.Y - p2.Y))
                                            direction = 1; // x
                                        else
                                            direction = 2; // y
                                    }

                                    float moveTMP;

                                    // moveTMP is the count of whole pixels strictly between the
                                    // two ends on the stepped axis. Gaps of up to 10 are walked
                                    // one pixel at a time and longer ones in steps of 10. Example:
                                    // p.X = 100 and p2.X = 150 give 49, so step 10 samples X =
                                    // 110, 120, 130 and 140, and the walk stops on reaching 150.
                                    if (direction == 1)
                                        moveTMP = Math.Abs(p2.Y - p.Y) - 1;
                                    else
                                        moveTMP = Math.Abs(p2.X - p.X) - 1;

                                    if (moveTMP <= 10f)
                                        step = 1;
                                    else
                                        step = 10;

                                    // The step sign points toward p2. Equal X under direction 2
                                    // cannot occur for slanted lines, because equal X means |dx| <
                                    // |dy| or p == p2. The exception can therefore arise only on a
                                    // horizontal line whose knots share X, and the outer catch
                                    // then ends processing of every remaining TAN point.
                                    if (direction == 1) // x
                                    {
                                        if (p2.Y < p.Y)
                                            step *= -1;
                                    }
                                    else if (direction == 2) // y
                                    {
                                        if (p2.X < p.X)
                                            step *= -1;
                                        else if (p2.X == p.X)
                                            throw new Exception("合理切割點步進檢驗超出邏輯!");
                                    }

                                    // firstPointState is the signed side of the TAN point relative
                                    // to the line of slope normal_S through the target knot FP. It
                                    // is the Y difference when normal_S is 0 and the X difference
                                    // when it is infinite. The same expression is evaluated for
                                    // each sample below.
                                    double firstPointState;

                                    if (normal_S == 0)
                                        firstPointState = currentTAN_point.P.Y - FP.Y;
                                    else if (double.IsInfinity(normal_S))
                                        firstPointState = currentTAN_point.P.X - FP.X;
                                    else
                                        firstPointState = normal_S * (currentTAN_point.P.X - FP.X) - (currentTAN_point.P.Y - FP.Y);

                                    j = 0;
                                    bBreak = true;

                                    // Each pass steps along the chosen axis and recomputes the
                                    // other coordinate from the line of slope S through the TAN
                                    // point itself, not through p. Example: S = 2 and a TAN point
                                    // at (100,100), stepping Y to 120, give X = (120 - 100) / 2 +
                                    // 100 = 110.
                                    do
                                    {
                                        if (direction == 1) // x
                                        {
                                            p.Y += step;
                                            if (!(S == 0 || double.IsInfinity(S)))
                                            {
                                                p.X = Convert.ToInt32((((p.Y - currentTAN_point.P.Y) / (float)S) + currentTAN_point.P.X).ToString("0", culture), culture);
                                            }
                                        }
                                        else // y
                                        {
                                            p.X += step;
                                            if (!(S == 0 || double.IsInfinity(S)))
                                            {
                                                p.Y = Convert.ToInt32((((float)S * (p.X - currentTAN_point.P.X)) + currentTAN_point.P.Y).ToString("0", culture), culture);
                                            }
                                        }

                                        // The walk stops before testing p2 or any pixel past it on
                                        // the stepped axis, so the target knot's own pixel is
                                        // never sampled.
                                        if (direction == 1 && ((step > 0 && p.Y >= p2.Y) || (step < 0 && p.Y <= p2.Y)))
                                        {
                                            // 避免超出範圍
                                            break;
                                        }
                                        else if (direction == 2 && ((step > 0 && p.X >= p2.X) || (step < 0 && p.X <= p2.X)))
                                        {
                                            // 避免超出範圍
                                            break;
                                        }

                                        tmp = 0;

                                        if (normal_S == 0)
                                            tmp = p.Y - FP.Y;
                                        else if (double.IsInfinity(normal_S))
                                            tmp = p.X - FP.X;
                                        else
                                            tmp = normal_S * (p.X - FP.X) - (p.Y - FP.Y);

                                        // A negative product means the sample has crossed the
                                        // normal line through the target knot, which also ends the
                                        // walk. A zero product, with the TAN point or the sample
                                        // exactly on that normal, does not stop it.
                                        if ((tmp * firstPointState) < 0)
                                        {
                                            bBreak = false;
                                            break;
                                        }

                                        // Samples on either contour's outline, tested with a
                                        // 1-pixel black pen, are ignored. Any other sample
                                        // increments move, and also moveLength when its 1x1 pixel
                                        // square minus OuterRegion is non-empty, meaning part of
                                        // that pixel lies outside the region.
                                        if (!BezierOutlinePath[currentTAN_point.CPs_Idx].IsOutlineVisible(p, Pens.Black) && !BezierOutlinePath[TCP_Obj_Idx].IsOutlineVisible(p, Pens.Black))
                                        {
                                            bufferPath.Reset();
                                            Rectangle Be = new Rectangle(p.X, p.Y, 1, 1);
                                            Region Outer2 = new Region(Be);
                                            Outer2.Exclude(OuterRegion);

                                            if (!Outer2.IsEmpty(myGPH))
                                                moveLength++;
                                            Outer2.Dispose();

                                            move++;
                                        }

                                        j++;
                                    }
                                    while (bBreak);

                                    // AllmoveLength totals the outside samples of every segment
                                    // walked on this side and becomes the illegal_count stored
                                    // with an accepted knot.
                                    AllmoveLength += moveLength;

                                    bool bAdd = false;
                                    bool bBreakTMP = false;
                                    int FidxTMP = -1;

                                    // A knot is rejected, and this side's scan ends, when more
                                    // than 10% of the counted samples lie outside OuterRegion;
                                    // otherwise it is appended. Example: 3 outside out of 20
                                    // (0.15) rejects, and 2 out of 20 (exactly 0.1) accepts. When
                                    // move is 0, meaning no samples or all on outlines, nothing is
                                    // added and the scan goes on.
                                    if (move > 0)
                                    {
                                        if ((float)moveLength / (float)move > 0.1f)
                                        {
                                            // If the rejected knot is not the first target and
                                            // nothing has been accepted yet, the preceding target
                                            // knot is taken instead, and this segment's outside
                                            // count is removed from the running total.
                                            if (!b_isVisable && i > 0)
                                            {
                                                bAdd = true;
                                                FidxTMP = limitAC_idx[i - 1];

                                                AllmoveLength -= moveLength;
                                            }

                                            bBreakTMP = true;
                                        }
                                        else
                                        {
                                            bAdd = true;
                                            FidxTMP = limitAC_idx[i];
                                        }
                                    }

                                    if (bAdd)
                                    {
                                        tmpAC_line.cut_knots.Add(new PointF(AC_TMP[FidxTMP].P.X, AC_TMP[FidxTMP].P.Y));
                                        tmpAC_line.CPs_Idx.Add(AC_TMP[FidxTMP].CPs_Idx);
                                        tmpAC_line.CP_Idx.Add(AC_TMP[FidxTMP].CP_Idx);
                                        tmpAC_line.CP_t.Add(AC_TMP[FidxTMP].CP_t);

                                        // The IsTANPoint flag is found by matching the knot's
                                        // position against AC's original cut_knots. It stays false
                                        // when no position matches.
                                        bool bIsTAN = false;

                                        for (j = 0; j < AC.cut_knots.Count; j++)
                                        {
                                            if (clsFunction.IsTheSamePoint(AC_TMP[FidxTMP].P, AC.cut_knots[j], ""))
                                            {
                                                bIsTAN = AC.IsTANPoint[j];
                                                break;
                                            }
                                        }


                                        tmpAC_line.IsTANPoint.Add(bIsTAN);
                                        tmpAC_line.illegal_count.Add(AllmoveLength);
                                        tmpAC_line.PassCount.Add(0);

                                        // b_isVisable marks that the first side contributed at
                                        // least one knot. The second side and the final disposal
                                        // test rely on it to know whether the TAN point has
                                        // already been written.
                                        b_isVisable = true;
                                    }

                                    if (bBreakTMP)
                                    {
                                        break;
                                    }
                                }
                                #region 非以TAN作為傳遞，而已端點可獨立存在
                                else
                                {
                                    // The knot is accepted without sampling, with an illegal count
                                    // of 0, because the outline check above returned true.
                                    tmpAC_line.cut_knots.Add(new PointF(AC_TMP[limitAC_idx[i]].P.X, AC_TMP[limitAC_idx[i]].P.Y));
                                    tmpAC_line.CPs_Idx.Add(AC_TMP[limitAC_idx[i]].CPs_Idx);
                                    tmpAC_line.CP_Idx.Add(AC_TMP[limitAC_idx[i]].CP_Idx);
                                    tmpAC_line.CP_t.Add(AC_TMP[limitAC_idx[i]].CP_t);

                                    bool bIsTAN = false;

                                    for (j = 0; j < AC.cut_knots.Count; j++)
                                    {
                                        if (clsFunction.IsTheSamePoint(AC_TMP[limitAC_idx[i]].P, AC.cut_knots[j], ""))
                                        {
                                            bIsTAN = AC.IsTANPoint[j];
                                            break;
                                        }
                                    }


                                    tmpAC_line.IsTANPoint.Add(bIsTAN);
                                    tmpAC_line.illegal_count.Add(0);
                                    tmpAC_line.PassCount.Add(0);

                                    b_isVisable = true;
                                }
                                #endregion

                                // After a knot is handled without ending the scan, the next walk
                                // starts from that knot. This is not reached after the p == p2
                                // skip or the rejection break.
                                FP = new PointF(AC_TMP[limitAC_idx[i]].P.X, AC_TMP[limitAC_idx[i]].P.Y);
                                p = new Point(Convert.ToInt32(FP.X.ToString("0", culture), culture), Convert.ToInt32(FP.Y.ToString("0", culture), culture));
                                pTMP = p;
                                TctrI = AC_TMP[limitAC_idx[i]].CP_Idx;
                                linet = AC_TMP[limitAC_idx[i]].CP_t;
                            }


                            // tmpAC_line is copied in reverse and then the TAN point is appended
                            // with IsTANPoint true and illegal count 0. new_TAN_line therefore
                            // runs from the first-side knot toward the TAN point.
                            if (b_isVisable)
                            {
                                if (tmpAC_line.cut_knots.Count > 0)
                                {
                                    for (i = tmpAC_line.cut_knots.Count - 1; i >= 0; i--)
                                    {
                                        new_TAN_line.cut_knots.Add(new PointF(tmpAC_line.cut_knots[i].X, tmpAC_line.cut_knots[i].Y));
                                        new_TAN_line.CPs_Idx.Add(tmpAC_line.CPs_Idx[i]);
                                        new_TAN_line.CP_Idx.Add(tmpAC_line.CP_Idx[i]);
                                        new_TAN_line.CP_t.Add(tmpAC_line.CP_t[i]);

                                        new_TAN_line.IsTANPoint.Add(tmpAC_line.IsTANPoint[i]);
                                        new_TAN_line.illegal_count.Add(tmpAC_line.illegal_count[i]);
                                        new_TAN_line.PassCount.Add(0);
                                    }
                                }

                                new_TAN_line.cut_knots.Add(new PointF(currentTAN_point.P.X, currentTAN_point.P.Y));
                                new_TAN_line.CPs_Idx.Add(currentTAN_point.CPs_Idx);
                                new_TAN_line.CP_Idx.Add(currentTAN_point.CP_Idx);
                                new_TAN_line.CP_t.Add(currentTAN_point.CP_t);

                                new_TAN_line.IsTANPoint.Add(true);
                                new_TAN_line.illegal_count.Add(0);
                                new_TAN_line.PassCount.Add(0);
                            }
                            #endregion

                            #region 對這個TAN_point的另一邊掃描

                            // Second side: the same walk and acceptance rule aimed at the
                            // bracketing knot after the TAN point. Results go straight into
                            // new_TAN_line in walking order after the TAN point. The running total
                            // restarts at 0 and p returns to the TAN point.
                            AllmoveLength = illegal_Count = 0;
                            bool dealOtherHalf = false;

                            FP = new PointF(currentTAN_point.P.X, currentTAN_point.P.Y);
                            p = new Point(Convert.ToInt32(FP.X.ToString("0", culture), culture), Convert.ToInt32(FP.Y.ToString("0", culture), culture));
                            pTMP = p;
                            TctrI = currentTAN_point.CP_Idx;
                            linet = currentTAN_point.CP_t;

                            #region 射線掃描合理點
                            for (i = 0; i < limitAC_idx2.Count; i++)
                            {
                                int TCP_Obj_Idx = AC_TMP[limitAC_idx2[i]].CPs_Idx;
                                move = moveLength = 0;

                                FP = new PointF(AC_TMP[limitAC_idx2[i]].P.X, AC_TMP[limitAC_idx2[i]].P.Y);

                                Point p2 = new Point(Convert.ToInt32(FP.X.ToString("0", culture), culture), Convert.ToInt32(FP.Y.ToString("0", culture), culture));
                                PctrI = AC_TMP[limitAC_idx2[i]].CP_Idx;
                                linetT = AC_TMP[limitAC_idx2[i]].CP_t;

                                if (p == p2)
                                    continue;

                                isThisLineMove = false;

                                if (TCP_Obj_Idx == TAN_points[s][a].CPs_Idx)
                                {
                                    if (!(TctrI == PctrI))
                                        isThisLineMove = clsFunction.FunOutlineIsContLine(CPs[TCP_Obj_Idx].ToArray(), TctrI, PctrI + 3, S);
                                    else
                                        isThisLineMove = clsFunction.FunCheckControlPointAsLine(CPs[TCP_Obj_Idx].ToArray(), TctrI, S, out tmp);
                                    // 判斷那兩個是不是同一 CP上兩個相連到的不同控制點
                                    // 若是相連到的不同控制點，則需要判斷是否為直線or曲線專用掃描
                                }

                                if (!isThisLineMove)
                                {

                                    if (!(S == 0 || double.IsInfinity(S)))
                                    {
                                        if (Math.Abs(p.X - p2.X) < Math.Abs(p.Y - p2.Y))
                                            direction = 1; // x
                                        else
                                            direction = 2; // y
                                    }

                                    float moveTMP;

                                    if (direction == 1)
                                        moveTMP = Math.Abs(p2.Y - p.Y) - 1;
                                    else
                                        moveTMP = Math.Abs(p2.X - p.X) - 1;

                                    if (moveTMP <= 10f)
                                        step = 1;
                                    else
                                        step = 10;

                                    if (direction == 1) // x
                                    {
                                        if (p2.Y < p.Y)
                                            step *= -1;
                                    }
                                    else if (direction == 2) // y
                                    {
                                        if (p2.X < p.X)
                                            step *= -1;
                                        else if (p2.X == p.X)
                                            throw new Exception("合理切割點步進檢驗超出邏輯!");
                                    }

                                    double firstPointState;

                                    if (normal_S == 0)
                                        firstPointState = currentTAN_point.P.Y - FP.Y;
                                    else if (double.IsInfinity(normal_S))
                                        firstPointState = currentTAN_point.P.X - FP.X;
                                    else
                                        firstPointState = normal_S * (currentTAN_point.P.X - FP.X) - (currentTAN_point.P.Y - FP.Y);

                                    j = 0;

                                    do
                                    {
                                        bBreak = true;

                                        if (direction == 1) // x
                                        {
                                            p.Y += step;

                                            if (!(S == 0 || double.IsInfinity(S)))
                                            {
                                                p.X = Convert.ToInt32((((p.Y - currentTAN_point.P.Y) / (float)S) + currentTAN_point.P.X).ToString("0", culture), culture);
                                            }
                                        }
                                        else // y
                                        {
                                            p.X += step;

                                            if (!(S == 0 || double.IsInfinity(S)))
                                            {
                                                p.Y = Convert.ToInt32((((float)S * (p.X - currentTAN_point.P.X)) + currentTAN_point.P.Y).ToString("0", culture), culture);
                                            }
                                        }

                                        if (direction == 1 && ((step > 0 && p.Y >= p2.Y) || (step < 0 && p.Y <= p2.Y)))
                                        {
                                            // 避免超出範圍
                                            break;
                                        }
                                        else if (direction == 2 && ((step > 0 && p.X >= p2.X) || (step < 0 && p.X <= p2.X)))
                                        {
                                            // 避免超出範圍
                                            break;
                                        }


                                        tmp = 0;

                                        if (normal_S == 0)
                                            tmp = p.Y - FP.Y;
                                        else if (double.IsInfinity(normal_S))
                                            tmp = p.X - FP.X;
                                        else
                                            tmp = normal_S * (p.X - FP.X) - (p.Y - FP.Y);

                                        if ((tmp * firstPointState) < 0)
                                        {
                                            bBreak = false;
                                            break;
                                        }

                                        if (!BezierOutlinePath[currentTAN_point.CPs_Idx].IsOutlineVisible(p, Pens.Black) && !BezierOutlinePath[TCP_Obj_Idx].IsOutlineVisible(p, Pens.Black))
                                        {
                                            bufferPath.Reset();
                                            Rectangle Be = new Rectangle(p.X, p.Y, 1, 1);
                                            Region Outer2 = new Region(Be);
                                            Outer2.Exclude(OuterRegion);

                                            if (!Outer2.IsEmpty(myGPH))
                                                moveLength++;
                                            Outer2.Dispose();

                                            move++;
                                        }

                                        j++;
                                    }
                                    while (bBreak);

                                    AllmoveLength += moveLength;


                                    bool bAdd = false;
                                    bool bBreakTMP = false;
                                    int FidxTMP = -1;

                                    if (move > 0)
                                    {
                                        if ((float)moveLength / (float)move > 0.1f)
                                        {
                                            // The preceding target knot is used only if this side
                                            // has accepted nothing yet.
                                            if (!dealOtherHalf && i > 0) //代表包含近這條切割線 & 這條射線包不到CP Obj
                                            {
                                                bAdd = true;
                                                FidxTMP = limitAC_idx2[i - 1];

                                                AllmoveLength -= moveLength;
                                            }

                                            bBreakTMP = true;
                                        }
                                        else
                                        {
                                            bAdd = true;
                                            FidxTMP = limitAC_idx2[i];
                                        }
                                    }

                                    if (bAdd)
                                    {
                                        // If the first side accepted nothing, the TAN point is not
                                        // yet in new_TAN_line, so it is written first. In every
                                        // case the line reads first-side knots, then the TAN
                                        // point, then second-side knots.
                                        if (!b_isVisable)
                                        {
                                            new_TAN_line.cut_knots.Add(new PointF(currentTAN_point.P.X, currentTAN_point.P.Y));
                                            new_TAN_line.CPs_Idx.Add(currentTAN_point.CPs_Idx);
                                            new_TAN_line.CP_Idx.Add(currentTAN_point.CP_Idx);
                                            new_TAN_line.CP_t.Add(currentTAN_point.CP_t);

                                            new_TAN_line.IsTANPoint.Add(true);
                                            new_TAN_line.illegal_count.Add(0);
                                            new_TAN_line.PassCount.Add(0);
                                        }

                                        new_TAN_line.cut_knots.Add(new PointF(AC_TMP[FidxTMP].P.X, AC_TMP[FidxTMP].P.Y));
                                        new_TAN_line.CPs_Idx.Add(AC_TMP[FidxTMP].CPs_Idx);
                                        new_TAN_line.CP_Idx.Add(AC_TMP[FidxTMP].CP_Idx);
                                        new_TAN_line.CP_t.Add(AC_TMP[FidxTMP].CP_t);

                                        bool bIsTAN = false;

                                        for (j = 0; j < AC.cut_knots.Count; j++)
                                        {
                                            if (clsFunction.IsTheSamePoint(AC_TMP[FidxTMP].P, AC.cut_knots[j], ""))
                                            {
                                                bIsTAN = AC.IsTANPoint[j];
                                                break;
                                            }
                                        }

                                        new_TAN_line.IsTANPoint.Add(bIsTAN);
                                        new_TAN_line.illegal_count.Add(AllmoveLength);
                                        new_TAN_line.PassCount.Add(0);

                                        dealOtherHalf = true;
                                    }

                                    if (bBreakTMP)
                                    {
                                        break;
                                    }
                                }
                                #region 非以TAN作為傳遞，而已端點可獨立存在
                                else
                                {
                                    // Same ordering rule as the sampled branch: the TAN point goes
                                    // in first if the first side added nothing, then the knot is
                                    // accepted with an illegal count of 0.
                                    if (!b_isVisable)
                                    {
                                        new_TAN_line.cut_knots.Add(new PointF(currentTAN_point.P.X, currentTAN_point.P.Y));
                                        new_TAN_line.CPs_Idx.Add(currentTAN_point.CPs_Idx);
                                        new_TAN_line.CP_Idx.Add(currentTAN_point.CP_Idx);
                                        new_TAN_line.CP_t.Add(currentTAN_point.CP_t);

                                        new_TAN_line.IsTANPoint.Add(true);
                                        new_TAN_line.illegal_count.Add(0);
                                        new_TAN_line.PassCount.Add(0);
                                    }

                                    new_TAN_line.cut_knots.Add(new PointF(AC_TMP[limitAC_idx2[i]].P.X, AC_TMP[limitAC_idx2[i]].P.Y));
                                    new_TAN_line.CPs_Idx.Add(AC_TMP[limitAC_idx2[i]].CPs_Idx);
                                    new_TAN_line.CP_Idx.Add(AC_TMP[limitAC_idx2[i]].CP_Idx);
                                    new_TAN_line.CP_t.Add(AC_TMP[limitAC_idx2[i]].CP_t);

                                    bool bIsTAN = false;

                                    for (j = 0; j < AC.cut_knots.Count; j++)
                                    {
                                        if (clsFunction.IsTheSamePoint(AC_TMP[limitAC_idx2[i]].P, AC.cut_knots[j], ""))
                                        {
                                            bIsTAN = AC.IsTANPoint[j];
                                            break;
                                        }
                                    }

                                    new_TAN_line.IsTANPoint.Add(bIsTAN);
                                    new_TAN_line.illegal_count.Add(0);
                                    new_TAN_line.PassCount.Add(0);

                                    dealOtherHalf = true;
                                }
                                #endregion

                                // The next second-side walk would start from the knot just
                                // handled; the p == p2 skip and the rejection break bypass this.
                                FP = new PointF(AC_TMP[limitAC_idx2[i]].P.X, AC_TMP[limitAC_idx2[i]].P.Y);
                                p = new Point(Convert.ToInt32(FP.X.ToString("0", culture), culture), Convert.ToInt32(FP.Y.ToString("0", culture), culture));
                                pTMP = p;
                                TctrI = AC_TMP[limitAC_idx2[i]].CP_Idx;
                                linet = AC_TMP[limitAC_idx2[i]].CP_t;
                            }

                            // If neither side accepted a knot, the TAN line is disposed and left
                            // on the point; otherwise the point is rebuilt below.
                            if (!dealOtherHalf && !b_isVisable)
                            {
                                currentTAN_point = TAN_points[s][a];
                                currentTAN_point.TAN_line.Dispose();
                                continue;
                            }

                            #endregion

                            #endregion
                        }
                        #endregion

                        // A fresh TAN_point copies CPs_Idx, CP_Idx, CP_t and P from the original
                        // entry and receives a TAN_line built from new_TAN_line through its copy
                        // constructor. It then replaces the entry in the list.
                        TAN_point point = new TAN_point(1);
                        point.CPs_Idx = TAN_points[s][a].CPs_Idx;
                        point.CP_Idx = TAN_points[s][a].CP_Idx;
                        point.CP_t = TAN_points[s][a].CP_t;
                        point.P = TAN_points[s][a].P;
                        point.TAN_line = new TAN_line(new_TAN_line);

                        TAN_points[s][a] = point;
                    }
                }
                #endregion
            }
            catch
            {

            }
            finally
            {
                // Disposal runs whether the loops finished or an exception was swallowed. Each
                // object is null-checked because a failure can happen before it was created.
                if (BezierOutlinePath != null)
                    foreach (GraphicsPath path in BezierOutlinePath)
                        path.Dispose();
                if (OuterRegion != null)
                    OuterRegion.Dispose();
                if (bufferPath != null)
                    bufferPath.Dispose();
                if (BitmapG != null)
                    BitmapG.Dispose();
                if (myGPH != null)
                    myGPH.Dispose();
                if (myBitmap != null)
                    myBitmap.Dispose();
            }
        }

        /// <summary>
        /// 檢查這條TAN線所行經的路線對不對
        /// </summary>
        /// <param name="S">欲繪製斜率</param>
        /// <param name="TAN_points">TAN點連線串列</param>
        private void GetValidTANLines_II(double S, ref List<List<TAN_point>> TAN_points)
        {
            // No rasterizing here. The TAN point is added to its own line's knots, the combined
            // list is sorted along S, and GetValidLineNodes splits it into sections with a state
            // each. The chain of sections through the TAN point decides whether the line survives.
            // Any exception is swallowed and leaves the remaining points unprocessed.
            try
            {
                #region 正確解
                for (int s = 0; s < TAN_points.Count; s++)
                {
                    for (int a = 0; a < TAN_points[s].Count; a++)
                    {
                        TAN_point currentTAN_point = TAN_points[s][a];
                        TAN_line AC = currentTAN_point.TAN_line;

                        if (!(AC.cut_knots.Count > 0))
                            continue;

                        int j;
                        List<NodeInBC> AC_TMP = new List<NodeInBC>();
                        for (j = 0; j < AC.cut_knots.Count; j++)
                            AC_TMP.Add(new NodeInBC(AC.CPs_Idx[j], AC.CP_Idx[j], AC.CP_t[j], AC.cut_knots[j], AC.IsTANPoint[j]));

                        // The TAN point joins the knot list with IsTANPoint true so the section
                        // ends below can be matched against its position.
                        AC_TMP.Add(new NodeInBC(currentTAN_point.CPs_Idx, currentTAN_point.CP_Idx, currentTAN_point.CP_t, currentTAN_point.P, true));


                        if (S == 0)
                            AC_TMP = clsFunction.LinePonitsSorted(1, 0, AC_TMP);
                        else if (double.IsInfinity(S))
                            AC_TMP = clsFunction.LinePonitsSorted(0, 1, AC_TMP);
                        else
                            AC_TMP = clsFunction.LinePonitsSorted(1, 0, AC_TMP);
                        
                        List<clsFunction.LineSectionState> sectionStates = new List<clsFunction.LineSectionState>();
                        // sectionStates is filled alongside lineSections, and the code below reads
                        // sectionStates[i] as the state of lineSections[i]. Only sections of
                        // exactly two nodes take part in the chaining.
                        List<List<NodeInBC>> lineSections = clsFunction.GetValidLineNodes(CPs, AC_TMP, clsFunction.LineSectionState.LineSection_INON, ref sectionStates);
                        int i;

                        List<NodeInBC> validLine = new List<NodeInBC>();
                        bool b_deal = false;

                        // A single section in state ON leaves b_deal false and validLine empty, so
                        // the TAN line is disposed further down.
                        if (lineSections.Count == 1 && sectionStates[0] == clsFunction.LineSectionState.LineSection_ON)
                            b_deal = false;
                        else
                        {
                            int mainline = -1;
                            int mainline2 = -1;

                            // This finds the first two-node section that starts or ends at the TAN
                            // point. mainline is the section ending there and mainline2 the one
                            // starting there. Once one is found, its neighbour is checked for the
                            // other half, so both are set when the TAN point joins two adjacent
                            // sections.
                            for (i = 0; i < lineSections.Count; i++)
                            {
                                if (!(lineSections[i].Count == 2))
                                    continue;

                                if (clsFunction.IsTheSamePoint(lineSections[i][0].P, currentTAN_point.P, ""))
                                {
                                    if (i - 1 >= 0 && lineSections[i - 1].Count == 2 && clsFunction.IsTheSamePoint(lineSections[i - 1][1].P, currentTAN_point.P, ""))
                                        mainline = i - 1;
                                    mainline2 = i;

                                }
                                else if (clsFunction.IsTheSamePoint(lineSections[i][1].P, currentTAN_point.P, ""))
                                {
                                    mainline = i;
                                    if (i + 1 < lineSections.Count && lineSections[i + 1].Count == 2 && clsFunction.IsTheSamePoint(lineSections[i + 1][0].P, currentTAN_point.P, ""))
                                        mainline2 = i + 1;
                                }

                                if (mainline >= 0 || mainline2 >= 0)
                                    break;
                            }


                            if (mainline >= 0 || mainline2 >= 0)
                            {
                                b_deal = true;

                                // validLine is seeded around the TAN point. With both set it
                                // becomes [start of mainline, TAN point, end of mainline2]; with
                                // only one set it is that section's two nodes.
                                if (mainline >= 0)
                                {
                                    validLine.Add(lineSections[mainline][0]);
                                    validLine.Add(lineSections[mainline][1]);

                                    if (mainline2 >= 0)
                                        validLine.Add(lineSections[mainline2][1]);
                                }
                                else
                                {
                                    validLine.Add(lineSections[mainline2][0]);
                                    validLine.Add(lineSections[mainline2][1]);
                                }

                                // 頭端
                                for (i = mainline - 1; i >= 0; i--)
                                {
                                    // The head extension walks backward from the section before
                                    // mainline and prepends each two-node section in state OUT or
                                    // ON whose end matches the current first node. It stops at the
                                    // first mismatch. When mainline is -1 the loop starts at -2
                                    // and does nothing.
                                    if (!(lineSections[i].Count == 2))
                                        break;

                                    if (clsFunction.IsTheSamePoint(lineSections[i][1].P, validLine[0].P, ""))
                                    {
                                        if (sectionStates[i] == clsFunction.LineSectionState.LineSection_OUT || sectionStates[i] == clsFunction.LineSectionState.LineSection_ON)//取前一段「出」
                                            validLine.Insert(0, lineSections[i][0]);
                                        else
                                            break;
                                    }
                                    else
                                        break;
                                }

                                // 尾端
                                for (i = mainline2 + 1; i < lineSections.Count; i++)
                                {
                                    // The tail extension walks forward and appends each two-node
                                    // section in state IN whose start matches the current last
                                    // node. Example: sections [A,T], [T,B] and [B,C] with [B,C] in
                                    // state IN grow validLine from [A,T,B] to [A,T,B,C].
                                    if (!(lineSections[i].Count == 2))
                                        break;

                                    if (clsFunction.IsTheSamePoint(lineSections[i][0].P, validLine[validLine.Count - 1].P, ""))
                                    {
                                        if (sectionStates[i] == clsFunction.LineSectionState.LineSection_IN)//取後一段「入」
                                            validLine.Add(lineSections[i][1]);
                                        else
                                            break;
                                    }
                                    else
                                        break;
                                }
                            }
                        }

                        // A TAN point matching a non-empty BeginP or EndP keeps its line whenever
                        // validLine has at least two nodes, bypassing the interior test below.
                        bool bContinue = false;

                        if (validLine.Count > 1)
                        {
                            if (!BeginP.IsEmpty)
                            {
                                if (clsFunction.IsTheSamePoint(BeginP, currentTAN_point.P, ""))
                                {
                                    bContinue = true;
                                }
                            }

                            if (!EndP.IsEmpty)
                            {
                                if (clsFunction.IsTheSamePoint(EndP, currentTAN_point.P, ""))
                                {
                                    bContinue = true;
                                }
                            }

                        }

                        bool bVisable = false;

                        if (!bContinue)
                        {
                            // Otherwise the line survives only if sections were processed,
                            // validLine has more than two nodes, and the TAN point is neither its
                            // first nor its last node. Example: [A,T,B] is kept, while [A,T] (two
                            // nodes) or [T,B,C] (T at an end) disposes the TAN line and leaves it
                            // on the point.
                            if (!(!b_deal || validLine.Count<=2))
                            {
                                if (!(clsFunction.IsTheSamePoint(validLine[0].P, currentTAN_point.P, "") ||
                                         clsFunction.IsTheSamePoint(validLine[validLine.Count - 1].P, currentTAN_point.P, "")))
                                    bVisable = true;
                                else
                                {
                                    currentTAN_point = TAN_points[s][a];
                                    currentTAN_point.TAN_line.Dispose();
                                }
                            }
                            else
                            {
                                currentTAN_point = TAN_points[s][a];
                                currentTAN_point.TAN_line.Dispose();
                            }
                        }
                        else
                            bVisable = true;

                        if (bVisable)
                        {
                            // The surviving chain becomes a new TAN_line with illegal_count and
                            // PassCount reset to 0. The TAN point is then written back into its
                            // list slot with that line.
                            TAN_line new_TAN_line = new TAN_line(true);
                            for (i = 0; i < validLine.Count; i++)
                            {
                                new_TAN_line.cut_knots.Add(validLine[i].P);
                                new_TAN_line.CPs_Idx.Add(validLine[i].CPs_Idx);
                                new_TAN_line.CP_Idx.Add(validLine[i].CP_Idx);
                                new_TAN_line.CP_t.Add(validLine[i].CP_t);
                                new_TAN_line.illegal_count.Add(0);
                                new_TAN_line.IsTANPoint.Add(validLine[i].IsTANPoint);
                                new_TAN_line.PassCount.Add(0);
                            }

                            currentTAN_point.TAN_line = new_TAN_line;
                            TAN_points[s][a] = currentTAN_point;
                        }


                    }
                }
                #endregion
            }
            catch
            {

            }
        }
        #endregion
    }
}
