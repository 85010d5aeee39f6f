/*
 * Builds a motif outline. The control-point chain is read as joined cubic Bezier segments and
 * split into runs at corners. Each run long enough for a motif gets evenly spaced motif copies,
 * each rotated to the curve's tangent. GenStitches makes a closed chain clockwise and computes
 * corner data into CPoints. GenAllMotifs_New then fills paired odd and even motif lists, and
 * GenMotifStitchPath alternates between those lists, joins consecutive motifs with running
 * stitches of length SB_L, and orders the result around BeginP and EndP into Stitch_Points.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows;

using CommonLib;
using static CommonLib.ZH_StitchGlobal;

namespace PicStitch
{
    /// <summary>
    /// 勾邊al圖案
    /// </summary>
    public class MotifOutlineStitch : OutlineStitch
    {
        #region 屬性
        /// <summary>
        /// 圖案重疊距離(mm)
        /// </summary>
        public double LineMotifDistance
        {
            // The getter and setter convert between the millimetre value callers use and the pixel
            // value kept in SB_Spacing. GenAllMotifs_New adds that value to the motif width to get
            // the nominal slot size.
            get { return clsFunction.ConvertToMM(SB_Spacing); }
            set { SB_Spacing = clsFunction.ConvertToPixel(value); }
        }
        /// <summary>
        /// 一個圖案佔的長度(mm)
        /// </summary>
        public double LineMotifLength
        {
            // The value is stored in pixels in SB_L. In this class SB_L is the running-stitch
            // length for the connectors that GenMotifStitchPath draws between motifs.
            get { return clsFunction.ConvertToMM(SB_L); }
            set { SB_L = clsFunction.ConvertToPixel(value); }
        }
        /// <summary>
        /// 圖片寬
        /// </summary>
        public double w = 50;
        /// <summary>
        /// 圖片高
        /// </summary>
        public double h = 50;
        /// <summary>
        /// 圖片縮放後寬
        /// </summary>
        public double n_w = 50;
        /// <summary>
        /// 圖片縮放後高
        /// </summary>
        public double n_h = 50;
        /// <summary>
        /// 圖案點路徑
        /// </summary>
        public List<PointF> MotifPath = new List<PointF>();
        /// <summary>
        /// 勾邊轉彎後圖案點路徑
        /// </summary>
        public List<PointF> TurnedMotifPath = new List<PointF>();
        /// <summary>
        /// 勾邊轉彎後圖案點路徑(奇數排)
        /// </summary>
        public List<PointF> TurnedMotifPath_Odd = new List<PointF>();
        /// <summary>
        /// 勾邊轉彎後圖案點路徑(偶數排)
        /// </summary>
        public List<PointF> TurnedMotifPath_Even = new List<PointF>();
        /// <summary>
        /// 勾邊圖案
        /// </summary>
        public string MotifName = "";
        /// <summary>
        /// 勾邊圖案水平/垂直翻轉
        /// </summary>
        public int Flip_H = 0, Flip_V = 0;
        /// <summary>
        /// 勾邊圖案類型
        /// </summary>
        public short MotifType = 0;
        /// <summary>
        /// Pixel gap added after each motif's width; the default of 0 makes the nominal slot
        /// exactly one motif width.
        /// </summary>
        internal double SB_Spacing = 0;
        /// <summary>
        /// Pixel length of connector running stitches, defaulting to 20 mm converted to pixels.
        /// </summary>
        internal double SB_L = clsFunction.ConvertToPixel(20);
        /// <summary>
        /// Corner data per control point, rebuilt by GenStitches before motifs are generated.
        /// GenAllMotifs_New reads it at each segment's end index, so it must match the current
        /// order of CPs.
        /// </summary>
        internal List<ControlPoint> CPoints = new List<ControlPoint>();
        #endregion
        /// <summary>
        /// 建構子
        /// </summary>
        public MotifOutlineStitch()
            : base()
        {
        }
        /// <summary>
        /// 建構子
        /// </summary>
        /// <param name="cps"></param>
        /// <param name="stitchtype"></param>
        public MotifOutlineStitch(List<PointF> cps, LineStitchOptionType stitchtype)
            : base(cps, stitchtype)
        {
        }
        /// <summary>
        /// Empties the motif point lists before the base class releases its own data.
        /// </summary>
        public override void Dispose()
        {
            MotifPath.Clear();
            TurnedMotifPath.Clear(); TurnedMotifPath_Even.Clear(); TurnedMotifPath_Odd.Clear();
            base.Dispose();
        }
        /// <summary>
        /// 產生路線
        /// </summary>
        /// <returns></returns>
        public override string GenStitches()
        {
            // Cleared first because the anchored branches of GenMotifStitchPath append to
            // Stitch_Points rather than replace it.
            Stitch_Points.Clear();
            // The reversal happens before CornerCheck so that the corner indices match the
            // reversed order.
            if (CP_closestate && !clsFunction.IsCWLoop(CPs))
                CPs.Reverse();//封閉時需轉成順時針方向
            CPoints = clsFunction.CornerCheck(CPs.ToArray(), clsFunction.Corner_thres);
            List<List<PointF>> TurnMotif_Odd_All = new List<List<PointF>>();
            List<List<PointF>> TurnMotif_Even_All = new List<List<PointF>>();
            // Both lists are filled in pairs, one entry per placed motif, so they end up with the
            // same count.
            GenAllMotifs_New(ref TurnMotif_Odd_All, ref TurnMotif_Even_All);
            GenMotifStitchPath(TurnMotif_Odd_All, TurnMotif_Even_All);
            // Always returns an empty string. Exceptions inside the helpers are caught there and
            // show only as fewer or no stitch points.
            return "";
        }
        /// <summary>
        /// 產生motif的開始起伏線路
        /// </summary>
        /// <param name="TurnMotif_Odd_All"></param>
        /// <param name="TurnMotif_Even_All"></param>
        private void GenMotifStitchPath(List<List<PointF>> TurnMotif_Odd_All, List<List<PointF>> TurnMotif_Even_All)
        {
            // Nothing is produced unless both lists hold motifs; in that case Stitch_Points stays
            // empty.
            if (TurnMotif_Odd_All.Count > 0 && TurnMotif_Even_All.Count > 0)
            {
                try
                {
                    List<PointF> Motifs = new List<PointF>();
                    List<PointF> pfs = new List<PointF>();
                    List<PointF> temp2 = new List<PointF>();
                    List<System.Drawing.Point> CP_motifidx = new List<System.Drawing.Point>();
                    float L = Convert.ToSingle(SB_L);
                    bool isEnd = false;
                    PointF temp1 = new PointF(), temp = new PointF();
                    int cnt = 0;
                    bool bOdd = true;
                    // Each pass takes one motif, toggling lists with bOdd while cnt also rises. So
                    // cnt 0 takes odd[0], cnt 1 takes even[1], cnt 2 takes odd[2], and so on, and
                    // consecutive motifs use alternate template variants. The loop stops after the
                    // last index of the list in use.
                    while (true)
                    {
                        if (bOdd)
                        {
                            if (cnt < TurnMotif_Odd_All.Count)
                            {
                                temp2 = new List<PointF>(TurnMotif_Odd_All[cnt]);
                                if (cnt == TurnMotif_Odd_All.Count - 1) isEnd = true;
                            }
                            bOdd = false;
                        }
                        else
                        {
                            if (cnt < TurnMotif_Even_All.Count)
                            {
                                temp2 = new List<PointF>(TurnMotif_Even_All[cnt]);
                                if (cnt == TurnMotif_Even_All.Count - 1) isEnd = true;
                            }
                            bOdd = true;
                        }

                        // From the second motif on, a gap between the previous motif's end and
                        // this motif's start, compared at one decimal, is bridged by running
                        // stitches of length L.
                        if (cnt > 0 && temp2.Count > 0)
                        {
                            temp1 = new PointF(Motifs[Motifs.Count - 1].X, Motifs[Motifs.Count - 1].Y);
                            temp = new PointF(temp2[0].X, temp2[0].Y);
                            if (!clsFunction.IsTheSamePoint(temp1, temp, "0.0"))
                            {
                                pfs = clsFunction.funRunningPathForLine(L, new PointF[] { temp1, temp }, false, false);
                                if (pfs.Count > 0)
                                {
                                    // Records the index span of the connector in Motifs: X is the
                                    // point before it and Y is its last point. Only these spans
                                    // are later searched for BeginP and EndP, so stitching starts
                                    // and ends on connector stitches rather than inside a motif.
                                    CP_motifidx.Add(new System.Drawing.Point(Motifs.Count - 1, Motifs.Count + pfs.Count - 1));
                                    Motifs = clsFunction.PointsAppend(Motifs, pfs);
                                }
                            }
                        }
                        Motifs = clsFunction.PointsAppend(Motifs, temp2);
                        if (isEnd) break;
                        cnt++;
                    }

                    if (Motifs.Count > 0)
                    {
                        // A closed outline also gets a connector from the last motif back to the
                        // first, and its span is recorded the same way.
                        if (CP_closestate)
                        {
                            temp1 = Motifs[Motifs.Count - 1];
                            temp = Motifs[0];
                            if (temp1.X.ToString("0.0") != temp.X.ToString("0.0") || temp1.Y.ToString("0.0") != temp.Y.ToString("0.0"))
                            {
                                pfs = clsFunction.funRunningPathForLine(L, new PointF[] { temp1, temp }, false, false);
                                if (pfs.Count > 0)
                                {
                                    CP_motifidx.Add(new System.Drawing.Point(Motifs.Count - 1, Motifs.Count + pfs.Count - 1));
                                    Motifs = clsFunction.PointsAppend(Motifs, pfs);
                                }
                            }
                        }

                        int idx_b = -1, idx_e = -1;
                        // BeginP and EndP are each snapped to the nearest connector point,
                        // scanning j from X up to but not including Y of every span. The index
                        // stays -1 when the point is empty or no span exists.
                        if (CP_motifidx.Count > 0 && (BeginP != PointF.Empty || EndP != PointF.Empty))
                        {
                            if (BeginP != PointF.Empty)
                            {
                                double db = 0, dist;
                                for (int i = 0; i < CP_motifidx.Count; i++)
                                {
                                    for (int j = CP_motifidx[i].X; j < CP_motifidx[i].Y; j++)
                                    {
                                        temp1 = Motifs[j];
                                        dist = clsFunction.GetTwoPointDistance(temp1, BeginP);
                                        if (idx_b == -1 || dist < db)
                                        {
                                            db = dist;
                                            idx_b = j;
                                        }
                                    }
                                }
                            }

                            if (EndP != PointF.Empty)
                            {
                                double de = 0, dist;
                                for (int i = 0; i < CP_motifidx.Count; i++)
                                {
                                    for (int j = CP_motifidx[i].X; j < CP_motifidx[i].Y; j++)
                                    {
                                        temp1 = Motifs[j];
                                        dist = clsFunction.GetTwoPointDistance(temp1, EndP);
                                        if (idx_e == -1 || dist < de)
                                        {
                                            de = dist;
                                            idx_e = j;
                                        }
                                    }
                                }
                            }
                        }

                        // With no anchor found, the motifs are stitched in generation order.
                        if (idx_b == -1 && idx_e == -1) Stitch_Points = new List<PointF>(Motifs);
                        else
                        {
                            List<PointF> temp3 = new List<PointF>();
                            List<PointF> temp4 = new List<PointF>();
                            // For a closed loop, a missing or last-index begin becomes 0, and a
                            // missing or zero end becomes the last index. temp3 walks the whole
                            // loop once from idx_b, and temp4 repeats the walk from idx_b up to
                            // just before idx_e. Example with 10 points, idx_b 7 and idx_e 2:
                            // temp3 is 7,8,9,0..6 and temp4 is 7,8,9,0,1. If idx_e equals idx_b,
                            // temp4 is the full loop again.
                            if (CP_closestate)
                            {
                                if (idx_b == -1 || idx_b == Motifs.Count - 1) idx_b = 0;
                                if (idx_e == -1 || idx_e == 0) idx_e = Motifs.Count - 1;
                                bool isAdd1 = true;
                                int i = idx_b;
                                while (true)
                                {
                                    temp3.Add(new PointF(Motifs[i].X, Motifs[i].Y));
                                    if (isAdd1) temp4.Add(new PointF(Motifs[i].X, Motifs[i].Y));
                                    i++;
                                    if (i >= Motifs.Count) i = 0;
                                    if (i == idx_b) break;// 已跑完一輪為止
                                    if (i == idx_e) isAdd1 = false;// 到達結束端
                                }
                                Stitch_Points = clsFunction.PointsAppend(Stitch_Points, temp3);
                                Stitch_Points = clsFunction.PointsAppend(Stitch_Points, temp4);
                            }
                            else
                            {
                                // An open path is stitched in up to three pieces: a run back
                                // toward the start, a full pass, and a run back from the far end.
                                // Which pieces appear depends on which anchors were found.
                                if (idx_b != -1 && idx_e != -1)
                                {
                                    // When begin is at or before end, stitching goes back from
                                    // idx_b-1 to the start, forward through every point, then back
                                    // from the last point to idx_e. Example with 10 points, idx_b
                                    // 3 and idx_e 6: 2,1,0, then 0..9, then 9,8,7,6.
                                    if (idx_b <= idx_e)
                                    {
                                        // { 第一段
                                        for (int i = 0; i < idx_b; i++) temp3.Add(new PointF(Motifs[i].X, Motifs[i].Y));
                                        temp3.Reverse();
                                        Stitch_Points = clsFunction.PointsAppend(Stitch_Points, temp3);
                                        // { 第二段
                                        Stitch_Points = clsFunction.PointsAppend(Stitch_Points, Motifs);
                                        // { 第三段
                                        temp3 = new List<PointF>();
                                        for (int i = Motifs.Count - 1; i >= idx_e; i--) temp3.Add(new PointF(Motifs[i].X, Motifs[i].Y));
                                        Stitch_Points = clsFunction.PointsAppend(Stitch_Points, temp3);
                                    }
                                    else
                                    {
                                        // { 第一段
                                        for (int i = idx_b; i < Motifs.Count; i++) temp3.Add(new PointF(Motifs[i].X, Motifs[i].Y));
                                        // When begin is after end, stitching goes forward from
                                        // idx_b to the last point, through the whole path
                                        // reversed, then forward from 0 to idx_e. Example with 10
                                        // points, idx_b 6 and idx_e 3: 6..9, 9..0, 0..3.
                                        Stitch_Points = clsFunction.PointsAppend(Stitch_Points, temp3);
                                        // { 第二段
                                        temp3 = new List<PointF>(Motifs);
                                        temp3.Reverse();
                                        Stitch_Points = clsFunction.PointsAppend(Stitch_Points, temp3);
                                        // { 第三段
                                        temp3 = new List<PointF>();
                                        for (int i = 0; i <= idx_e; i++) temp3.Add(new PointF(Motifs[i].X, Motifs[i].Y));
                                        Stitch_Points = clsFunction.PointsAppend(Stitch_Points, temp3);
                                    }
                                }
                                else if (idx_b != -1)
                                {
                                    // { 第一段
                                    for (int i = 0; i < idx_b; i++) temp3.Add(new PointF(Motifs[i].X, Motifs[i].Y));
                                    // With only a begin anchor, stitching goes back from idx_b-1
                                    // to the start, then through the full path forward.
                                    temp3.Reverse();
                                    Stitch_Points = clsFunction.PointsAppend(Stitch_Points, temp3);
                                    // { 第二段
                                    Stitch_Points = clsFunction.PointsAppend(Stitch_Points, Motifs);
                                }
                                else if (idx_e != -1)
                                {
                                    // { 第二段
                                    Stitch_Points = clsFunction.PointsAppend(Stitch_Points, Motifs);
                                    // { 第三段
                                    temp3 = new List<PointF>();
                                    // With only an end anchor, stitching covers the full path,
                                    // then goes back from the last point down to idx_e.
                                    for (int i = Motifs.Count - 1; i >= idx_e; i--) temp3.Add(new PointF(Motifs[i].X, Motifs[i].Y));
                                    Stitch_Points = clsFunction.PointsAppend(Stitch_Points, temp3);
                                }
                            }
                        }
                    }
                }
                catch { }
            }
        }
        /// <summary>
        /// 新方法 產生motifs路徑(前一根針與下一根針 產生兩個勾線圖 要是同一條線)
        /// </summary>
        /// <param name="TurnMotif_Odd_All"></param>
        /// <param name="TurnMotif_Even_All"></param>
        private void GenAllMotifs_New(ref List<List<PointF>> TurnMotif_Odd_All, ref List<List<PointF>> TurnMotif_Even_All)
        {
            try
            {
                // n_w is passed through ConvertToPixel, so it is taken as the motif width in
                // millimetres. w_pixel is the length each motif needs along the curve.
                double w_pixel = clsFunction.ConvertToPixel(n_w);
                PointF[] pfs = CPs.ToArray();
                List<PointF[]> curves = new List<PointF[]>();
                int count = 0;
                // CPs is read as cubic Bezier segments that share end points. Each pass takes four
                // points from count and leaves count on the segment's end point, so the array
                // length must be 3k+1. Segments collect in curves until that end point is a corner
                // or the last point, and then the collected run is processed as one piece.
                do
                {
                    PointF[] pfs1 = new PointF[4];
                    pfs1[0] = pfs[count];
                    pfs1[1] = pfs[++count];
                    pfs1[2] = pfs[++count];
                    pfs1[3] = pfs[++count];
                    curves.Add(pfs1);

                    // The corner test uses the end-point index of the segment just read. continue
                    // jumps to the loop condition, so the segment stays in curves for the next
                    // pass.
                    if (CPoints[count].CornerType > 0) { }
                    else if (count < pfs.Length - 1) continue;//非轉角且未到結尾時繼續累積曲線

                    GraphicsPath gp = new GraphicsPath();
                    for (int i = 0; i < curves.Count; i++) gp.AddBeziers(curves[i]);
                    double len = 0;
                    // Flattening turns the Beziers into a polyline whose summed segment lengths
                    // give the run's length.
                    gp.Flatten();
                    PointF[] n_pfs = gp.PathPoints;
                    len = clsFunction.GetLinesLength(n_pfs);
                    float length = Convert.ToSingle(len.ToString("0.00"));
                    float w_Pixel = Convert.ToSingle(w_pixel.ToString("0.00"));
                    // A run shorter than one motif width gets no motif, and its curves are simply
                    // cleared.
                    if (length >= w_Pixel)
                    {
                        // Spacing is chosen so that a whole number of slots fills the run. The
                        // count is len / (width + gap) rounded up, then reduced by one if that
                        // gives a slot size closer to the nominal SB_W. Example: len 100 and SB_W
                        // 30 give 4 slots of 25 (off by 5) versus 3 slots of 33.33 (off by 3.33),
                        // so 3 slots are used. With a single slot, dividing by zero gives infinity
                        // and the count is kept.
                        double space = SB_Spacing;
                        double SB_W = w_pixel + space;
                        double timesby2 = Math.Ceiling(len / SB_W);
                        float SB_W_n = Convert.ToSingle((len / timesby2).ToString("0.00"));
                        if (Math.Abs(SB_W - SB_W_n) > Math.Abs(SB_W - (len / (timesby2 - 1))))
                        {
                            timesby2--;
                            SB_W_n = Convert.ToSingle((len / timesby2).ToString("0.00"));
                        }


                        List<PointF> temp_pfs = new List<PointF>();
                        for (int i = 0; i < curves.Count; i++) temp_pfs = clsFunction.PointsAppend(temp_pfs, new List<PointF>(curves[i]));

                        // funRunningPathDetail gets half a slot and a full slot as its two
                        // lengths. Each returned node carries a point P, a control-point index
                        // CP_Idx into temp_pfs and a parameter CP_t, which are used below to
                        // rebuild the segment and its tangent.
                        List<NodeInBC> nodes = clsFunction.funRunningPathDetail(SB_W_n / 2, SB_W_n, temp_pfs.ToArray());
                        if (nodes.Count >= 2)
                        {
                            PointF pf = nodes[nodes.Count - 1].P;
                            PointF pf_b = nodes[nodes.Count - 2].P;
                            // If the last two nodes are closer than a quarter slot, the one before
                            // the last is dropped. The first and last nodes are then removed, so
                            // only interior nodes become motif centres.
                            if (Convert.ToSingle(clsFunction.GetTwoPointDistance(pf, pf_b)) < SB_W_n / 4) nodes.RemoveAt(nodes.Count - 2);
                            if (nodes.Count >= 2)
                            {
                                nodes.RemoveAt(0); nodes.RemoveAt(nodes.Count - 1);
                            }
                        }
                        else continue;
                        for (int i = 0; i < nodes.Count; i++)
                        {
                            pfs1 = temp_pfs.GetRange(nodes[i].CP_Idx, 4).ToArray();
                            float t = Convert.ToSingle(nodes[i].CP_t);
                            // x and y are the cubic Bezier derivative at t, 3(1-t)²(P1-P0) +
                            // 6(1-t)t(P2-P1) + 3t²(P3-P2), which gives the tangent direction at
                            // the node.
                            float x = 3 * (1 - t) * (1 - t) * (pfs1[1].X - pfs1[0].X) + 6 * (1 - t) * t * (pfs1[2].X - pfs1[1].X) + 3 * t * t * (pfs1[3].X - pfs1[2].X);
                            float y = 3 * (1 - t) * (1 - t) * (pfs1[1].Y - pfs1[0].Y) + 6 * (1 - t) * t * (pfs1[2].Y - pfs1[1].Y) + 3 * t * t * (pfs1[3].Y - pfs1[2].Y);
                            PointF pf = nodes[i].P;
                            PointF pf2 = new PointF(pf.X + x, pf.Y + y);
                            double PtoP;
                            double distance = clsFunction.GetTwoPointDistance(pf2, pf);
                            double deltaX = Convert.ToDouble(pf2.X - pf.X);
                            double deltaY = Convert.ToDouble(pf2.Y - pf.Y);
                            // PtoP is the tangent angle in degrees, from 0 to 360. It is acos of
                            // the rounded cosine, or 360 minus that when deltaY is negative.
                            // Example: tangent (0,-1) gives cos 0 and acos 90, and with deltaY
                            // below zero PtoP is 270. The clamp keeps rounding from leaving acos's
                            // domain.
                            double cos = double.Parse((deltaX / distance).ToString("0.00000"));
                            if (cos < -1) cos = -1;
                            else if (cos > 1) cos = 1;
                            if (deltaX >= 0 && deltaY >= 0) PtoP = Math.Acos(cos) * 180 / Math.PI;
                            else if (deltaX <= 0 && deltaY >= 0) PtoP = Math.Acos(cos) * 180 / Math.PI;
                            else if (deltaX <= 0 && deltaY <= 0) PtoP = 360 - Math.Acos(cos) * 180 / Math.PI;
                            else PtoP = 360 - Math.Acos(cos) * 180 / Math.PI;
                            float rx1 = 0, ry1 = 0, rx2 = rx1, ry2 = ry1;
                            float TurnedMotifX, TurnedMotifY;
                            List<PointF> TurnedMotifs_Odd = new List<PointF>();
                            List<PointF> TurnedMotifs_Even = new List<PointF>();
                            // Each template point is rotated by PtoP about the origin and moved to
                            // the node, giving one even and one odd copy. The loop bound is
                            // TurnedMotifPath.Count, so both variant templates need at least that
                            // many points.
                            for (int j = 0; j < TurnedMotifPath.Count; j++)
                            {
                                TurnedMotifX = TurnedMotifPath_Even[j].X;
                                TurnedMotifY = TurnedMotifPath_Even[j].Y;
                                rx1 = pf.X + TurnedMotifX * Convert.ToSingle(Math.Cos(PtoP * (Math.PI / 180))) - TurnedMotifY * Convert.ToSingle(Math.Sin(PtoP * (Math.PI / 180)));
                                ry1 = pf.Y + TurnedMotifX * Convert.ToSingle(Math.Sin(PtoP * (Math.PI / 180))) + TurnedMotifY * Convert.ToSingle(Math.Cos(PtoP * (Math.PI / 180)));
                                TurnedMotifX = TurnedMotifPath_Odd[j].X;
                                TurnedMotifY = TurnedMotifPath_Odd[j].Y;
                                rx2 = pf.X + TurnedMotifX * Convert.ToSingle(Math.Cos(PtoP * (Math.PI / 180))) - TurnedMotifY * Convert.ToSingle(Math.Sin(PtoP * (Math.PI / 180)));
                                ry2 = pf.Y + TurnedMotifX * Convert.ToSingle(Math.Sin(PtoP * (Math.PI / 180))) + TurnedMotifY * Convert.ToSingle(Math.Cos(PtoP * (Math.PI / 180)));
                                TurnedMotifs_Even.Add(new PointF(rx1, ry1));
                                TurnedMotifs_Odd.Add(new PointF(rx2, ry2));
                            }
                            // When a new copy starts within 1 pixel of where the previous copy of
                            // the same variant ended, its first point is dropped to avoid a
                            // doubled stitch.
                            if (TurnMotif_Odd_All.Count > 0 && clsFunction.GetTwoPointDistance(TurnMotif_Odd_All[TurnMotif_Odd_All.Count - 1][TurnMotif_Odd_All[TurnMotif_Odd_All.Count - 1].Count - 1], TurnedMotifs_Odd[0]) <= 1)
                                TurnedMotifs_Odd.RemoveAt(0);
                            if (TurnMotif_Even_All.Count > 0 && clsFunction.GetTwoPointDistance(TurnMotif_Even_All[TurnMotif_Even_All.Count - 1][TurnMotif_Even_All[TurnMotif_Even_All.Count - 1].Count - 1], TurnedMotifs_Even[0]) <= 1)
                                TurnedMotifs_Even.RemoveAt(0);
                            TurnMotif_Odd_All.Add(TurnedMotifs_Odd);
                            TurnMotif_Even_All.Add(TurnedMotifs_Even);
                        }
                    }
                    // Each processed run is cleared here, so the next run begins with the segment
                    // after the corner.
                    curves.Clear();
                } while (count < pfs.Length - 1);
            }
            catch { }
        }
        /// <summary>
        /// 產生motifs路徑
        /// </summary>
        /// <param name="TurnMotif_Odd_All"></param>
        /// <param name="TurnMotif_Even_All"></param>
        private void GenAllMotifs(ref List<List<PointF>> TurnMotif_Odd_All, ref List<List<PointF>> TurnMotif_Even_All)
        {
            try
            {
                int cnt;
                double w_pixel = clsFunction.ConvertToPixel(n_w);
                // Places motifs segment by segment. SB_w holds the straight-line distance still
                // needed to the next motif centre; it starts at half a width so the first centre
                // sits half a width from the start, and it carries over between segments.
                float SB_w = Convert.ToSingle(w_pixel / 2);
                PointF[] pfs = CPs.ToArray();
                PointF[] pfs1 = new PointF[4];
                double train = 0;
                cnt = 0;
                do
                {
                    float t, x1, rx1 = 0, ry1 = 0, rx2, ry2;
                    PointF pf, pf2;
                    bool isEnd = false, isCorner = false;
                    pfs1[0] = pfs[cnt];
                    pfs1[1] = pfs[++cnt];
                    pfs1[2] = pfs[++cnt];
                    pfs1[3] = pfs[++cnt];
                    if (cnt == pfs.Length - 1) isEnd = true;
                    if (CPoints[cnt].CornerType > 0) isCorner = true;

                    GraphicsPath gp = new GraphicsPath();
                    gp.AddBeziers(pfs1);
                    gp.Flatten();
                    PointF[] n_pfs = gp.PathPoints;
                    double len = 0;
                    for (int i = 1; i < n_pfs.Length; i++)
                        len += clsFunction.GetTwoPointDistance(n_pfs[i - 1], n_pfs[i]);
                    float length = Convert.ToSingle(len.ToString("0.00"));
                    float SB_w2 = Convert.ToSingle(SB_w.ToString("0.00"));
                    // A segment shorter than the remaining distance uses up part of it: SB_w drops
                    // by the segment length, unless the segment ends at a corner or the last
                    // point. A result at or below zero, or NaN, restores the previous value.
                    if (length < SB_w2)
                    {
                        if (!isEnd && !isCorner)
                        {
                            float SB_w2_old = SB_w;
                            SB_w = Convert.ToSingle(SB_w.ToString("0.00")) - Convert.ToSingle(len.ToString("0.00"));
                            SB_w = float.Parse(SB_w.ToString());
                            if (SB_w <= 0 || float.IsNaN(SB_w))//避免因勾邊頻率過高，設定過大無法計算問題
                                SB_w = SB_w2_old;
                        }
                    }
                    else
                    {
                        int idx_while = 0;
                        pf = pfs1[0];
                        t = 0;
                        float ddd = 0.1f;
                        PointF temp_CP;
                        // Steps t from 0 by ddd, starting at 0.1, and measures the chord from the
                        // last centre pf to the curve point at t. When the next step would pass 1,
                        // it is shortened to land exactly on 1.
                        do
                        {
                            if (t + ddd <= 1)
                            {
                                t += ddd;
                                t = float.Parse(t.ToString());
                                temp_CP = clsFunction.PointOfFraction(t, pfs1);
                            }
                            else if (t + ddd > 1)
                            {
                                temp_CP = pfs1[3];
                                ddd = 1 - t;
                                t = 1;
                            }
                            else break;
                            train = clsFunction.GetTwoPointDistance(pf, temp_CP);
                            // A chord equal to SB_w at two decimals places a motif, rotated to the
                            // tangent at t. SB_w then resets to a full width plus SB_Spacing,
                            // measured from this point, and the step restarts at 0.1.
                            if (Convert.ToSingle(train.ToString("0.00")) == Convert.ToSingle(SB_w.ToString("0.00")))
                            {
                                x1 = Convert.ToSingle(t);
                                float x = 3 * (1 - x1) * (1 - x1) * (pfs1[1].X - pfs1[0].X) + 6 * (1 - x1) * x1 * (pfs1[2].X - pfs1[1].X) + 3 * x1 * x1 * (pfs1[3].X - pfs1[2].X);
                                float y = 3 * (1 - x1) * (1 - x1) * (pfs1[1].Y - pfs1[0].Y) + 6 * (1 - x1) * x1 * (pfs1[2].Y - pfs1[1].Y) + 3 * x1 * x1 * (pfs1[3].Y - pfs1[2].Y);

                                pf = new PointF(temp_CP.X, temp_CP.Y);
                                pf2 = new PointF(temp_CP.X + x, temp_CP.Y + y);
                                double PtoP;
                                double distance = clsFunction.GetTwoPointDistance(pf2, pf);
                                double deltaX = Convert.ToDouble(pf2.X - pf.X);
                                double deltaY = Convert.ToDouble(pf2.Y - pf.Y);
                                double cos = double.Parse((deltaX / distance).ToString("0.00000"));
                                if (cos < -1) cos = -1;
                                else if (cos > 1) cos = 1;
                                if (deltaX >= 0 && deltaY >= 0) PtoP = Math.Acos(cos) * 180 / Math.PI;
                                else if (deltaX <= 0 && deltaY >= 0) PtoP = Math.Acos(cos) * 180 / Math.PI;
                                else if (deltaX <= 0 && deltaY <= 0) PtoP = 360 - Math.Acos(cos) * 180 / Math.PI;
                                else PtoP = 360 - Math.Acos(cos) * 180 / Math.PI;
                                float TurnedMotifX, TurnedMotifY;
                                rx2 = 0; ry2 = rx2; rx1 = ry2; ry1 = rx1;
                                List<PointF> TurnedMotifs_Odd = new List<PointF>();
                                List<PointF> TurnedMotifs_Even = new List<PointF>();
                                for (int i = 0; i < TurnedMotifPath.Count; i++)
                                {
                                    TurnedMotifX = TurnedMotifPath_Even[i].X;
                                    TurnedMotifY = TurnedMotifPath_Even[i].Y;
                                    rx1 = temp_CP.X + TurnedMotifX * Convert.ToSingle(Math.Cos(PtoP * (Math.PI / 180))) - TurnedMotifY * Convert.ToSingle(Math.Sin(PtoP * (Math.PI / 180)));
                                    ry1 = temp_CP.Y + TurnedMotifX * Convert.ToSingle(Math.Sin(PtoP * (Math.PI / 180))) + TurnedMotifY * Convert.ToSingle(Math.Cos(PtoP * (Math.PI / 180)));
                                    TurnedMotifX = TurnedMotifPath_Odd[i].X;
                                    TurnedMotifY = TurnedMotifPath_Odd[i].Y;
                                    rx2 = temp_CP.X + TurnedMotifX * Convert.ToSingle(Math.Cos(PtoP * (Math.PI / 180))) - TurnedMotifY * Convert.ToSingle(Math.Sin(PtoP * (Math.PI / 180)));
                                    ry2 = temp_CP.Y + TurnedMotifX * Convert.ToSingle(Math.Sin(PtoP * (Math.PI / 180))) + TurnedMotifY * Convert.ToSingle(Math.Cos(PtoP * (Math.PI / 180)));
                                    TurnedMotifs_Even.Add(new PointF(rx1, ry1));
                                    TurnedMotifs_Odd.Add(new PointF(rx2, ry2));
                                }
                                TurnMotif_Odd_All.Add(TurnedMotifs_Odd);
                                TurnMotif_Even_All.Add(TurnedMotifs_Even);
                                pf = temp_CP;
                                SB_w = Convert.ToSingle(w_pixel + SB_Spacing);
                                ddd = 0.1f;
                                idx_while = 0;
                            }
                            else if (Convert.ToSingle(train.ToString("0.00")) > Convert.ToSingle(SB_w.ToString("0.00")))
                            {
                                // Overshooting steps t back and halves the step, which bisects
                                // toward the target distance; idx_while counts the halvings since
                                // the last placement.
                                t -= ddd;
                                ddd = ddd / 2;
                                idx_while++;
                            }
                            else
                            {
                                // Falling short at t 1 ends the segment. Away from a corner, the
                                // unused distance carries on as the new SB_w; at a corner SB_w is
                                // left unchanged.
                                if (t >= 1)
                                {
                                    if (!isCorner)
                                    {
                                        float SB_w2_old = SB_w;
                                        SB_w = Convert.ToSingle(SB_w.ToString("0.00")) - Convert.ToSingle(train.ToString("0.00"));
                                        if (SB_w <= 0 || float.IsNaN(SB_w))
                                        {
                                            SB_w = SB_w2_old;
                                            throw new Exception("計算Motif圖案放置中心點位置有誤!");
                                        }
                                    }
                                    break;
                                }
                            }
                            // A non-positive step throws, and the outer catch ends all placement.
                            // More than 50 halvings without a placement moves on to the next
                            // segment.
                            if (ddd <= 0) throw new Exception("計算Motif圖案放置中心點位置有誤!");
                            if (idx_while > 50) break;
                        } while (t < 1);
                    }
                } while (cnt < pfs.Length - 1);
            }
            catch { }
        }
    }
}
