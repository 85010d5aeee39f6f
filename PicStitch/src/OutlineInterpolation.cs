/*
 * Projects points onto a path stored as chained cubic Bézier segments, and finds the points on
 * that path that lie at a given distance from a query point. Neighbouring segments share their end
 * anchors, so segment k starts at index 3k and a 7-point window covers two adjacent segments.
 * Public lookups first narrow the search to the segments around the nearest anchor.
 * GetNearestBezierPointMain then splits each segment into four parameter quarters and runs an
 * interval-halving search in each quarter. The GetOulinesPoint pair keep the last hit in shared
 * fields; while successive query points stay within 10 units of it, they search only the
 * remembered segment, so they suit calls made in order along the path.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace PicStitch
{
    public class OutlineInterpolation : IDisposable
    {
        /// <summary>
        /// Control points as consecutive cubic segments: anchors sit at 0, 3, 6, … with two handles
        /// between each pair, so a full list has 3n+1 entries.
        /// </summary>
        private List<PointF> CPs = new List<PointF>();
        /// <summary>
        /// Set once from clsFunction.IsClosedLoop; GetNearsetBeziers uses it to leave anchor 0 out
        /// of its anchor search.
        /// </summary>
        private bool CP_closestate = false;

        /// <summary>
        /// Cache shared by both GetOulinesPoint overloads: the start index of the segment last hit,
        /// its parameter t and the point found; -1 or PointF.Empty mark it unset.
        /// </summary>
        private int pre_CPIdx = -1;
        private float pre_t = -1;
        private PointF pre_P = PointF.Empty;

        /// <summary>
        /// LINE paths are converted to Bézier control points first; any other path type is taken as
        /// already holding them. The closed state is computed once here.
        /// </summary>
        public OutlineInterpolation(CommonLib.ZH_StitchGlobal.VectorPathType PathType, PointF[] cps)
        {
            List<PointF> lst = clsFunction.ConvertToPointFList(cps);
            if (PathType == CommonLib.ZH_StitchGlobal.VectorPathType.LINE)
                this.CPs = new List<PointF>(clsFunction.ConvertToBezierCurves(PathType, lst));
            else
                this.CPs = new List<PointF>(lst);

            CP_closestate = clsFunction.IsClosedLoop(this.CPs.ToArray());
        }
        
        /// <summary>
        /// Only empties the control-point list; later lookups then end in their catch blocks or
        /// find nothing, and return their failure values.
        /// </summary>
        public void Dispose()
        {
            this.CPs.Clear();
        }

        //取下一個牛雅線上的點P、
        public PointF GetOulinesPoint(PointF CurrentP)
        {
            try
            {
                int Start_CPIdx = -1;
                List<PointF> Beziers = new List<PointF>();

                double MaxDismax = 10;//若兩個點之間的距離大於此值則不能使用前次的探勘結果

                // The remembered segment is reused only if a previous hit exists, the query is
                // under 10 units from it and the index is below the last entry. In that case the
                // four points from pre_CPIdx on are the only candidates, and Start_CPIdx is that
                // index.
                if (pre_CPIdx != -1 && pre_t != -1 && pre_P != PointF.Empty && pre_CPIdx < CPs.Count - 1 && clsFunction.GetTwoPointDistance(pre_P, CurrentP) < MaxDismax )
                {
                    Start_CPIdx = pre_CPIdx;
                    int idx = Start_CPIdx;
                    Beziers.Add(CPs[idx]);
                    Beziers.Add(CPs[++idx]);
                    Beziers.Add(CPs[++idx]);
                    Beziers.Add(CPs[++idx]);
                }
                else
                {
                    //先依照CurrentP 取出最近的Bezier 
                    Beziers = GetNearsetBeziers(CurrentP, ref Start_CPIdx);
                }

                //找最近的Bezier P
                int Nearst_CPIdx = -1;
                float Nearst_t = -1;
                double Nearst_d = 0;
                // Nearst_CPIdx comes back relative to the window (0 or 3), so the absolute segment
                // start is Start_CPIdx plus that offset.
                PointF NearstP = GetNearestBezierPointMain(Beziers, CurrentP, ref Nearst_CPIdx, ref Nearst_t, ref Nearst_d);

                // On a hit the cache moves forward. A parameter of exactly 1 is the end anchor, so
                // it is stored as t = 0 of the next segment: segment 3 with t = 1 becomes segment
                // 6 with t = 0.
                if (NearstP != PointF.Empty && Start_CPIdx != -1 && Nearst_CPIdx != -1 && Nearst_t != -1 )
                {
                    pre_CPIdx = Start_CPIdx + Nearst_CPIdx;
                    pre_t = Nearst_t;
                    if (pre_t == 1 )
                    {
                        pre_CPIdx += 3;
                        pre_t = 0;
                    }
                }
                else
                {
                    // A miss clears the index and t, so the next call does a full nearest-anchor
                    // search.
                    pre_CPIdx = -1;
                    pre_t = -1;
                }

                // pre_P is written even on a miss; an Empty value there also blocks cache reuse on
                // the next call.
                pre_P = NearstP;
                return NearstP;
            }
            catch
            {
                return PointF.Empty;
            }
        }

        //取下一個牛雅線上的點P、CPs[cpidx]起始控制點、贝塞尔曲线P0 到 P1的参数t
        public bool GetOulinesPoint(PointF CurrentP, ref int cpidx, ref float t, ref PointF P)
        {
            try
            {
                int Start_CPIdx = -1;
                List<PointF> Beziers = new List<PointF>();

                double MaxDismax = 10;//若兩個點之間的距離大於此值則不能使用前次的探勘結果

                if (pre_CPIdx != -1 && pre_t != -1 && pre_P != PointF.Empty && pre_CPIdx < CPs.Count - 1 && clsFunction.GetTwoPointDistance(pre_P, CurrentP) < MaxDismax)
                {
                    Start_CPIdx = pre_CPIdx;
                    int idx = Start_CPIdx;
                    Beziers.Add(CPs[idx]);
                    Beziers.Add(CPs[++idx]);
                    Beziers.Add(CPs[++idx]);
                    Beziers.Add(CPs[++idx]);
                }
                else
                {
                    //先依照CurrentP 取出最近的Bezier 
                    Beziers = GetNearsetBeziers(CurrentP, ref Start_CPIdx);
                    // With one segment, GetNearsetBeziers returns the whole list without setting
                    // Start_CPIdx, so the start is set to 0 here to let a hit update the cache.
                    if (CPs.Count <= 4)
                        Start_CPIdx = 0;
                }

                //找最近的Bezier P
                bool GOT = false;
                int Nearst_CPIdx = -1;
                float Nearst_t = -1;
                double Nearst_d = 0;
                PointF NearstP = GetNearestBezierPointMain(Beziers, CurrentP, ref Nearst_CPIdx, ref Nearst_t, ref Nearst_d);

                if (NearstP != PointF.Empty && Start_CPIdx != -1 && Nearst_CPIdx != -1 && Nearst_t != -1)
                {
                    pre_CPIdx = Start_CPIdx + Nearst_CPIdx;
                    pre_t = Nearst_t;
                    if (pre_t == 1)
                    {
                        pre_CPIdx += 3;
                        pre_t = 0;
                    }
                    // Unlike the other overload, pre_P is kept only on success and is reset to
                    // Empty on a miss.
                    pre_P = NearstP;
                    GOT = true;
                }
                else
                {
                    pre_CPIdx = -1;
                    pre_t = -1;
                    pre_P = PointF.Empty;
                }

                // Outputs mirror the cache. On success they are the segment start, t and the
                // point; on a miss they are -1, -1 and PointF.Empty, and false is returned.
                cpidx = pre_CPIdx;
                t = pre_t;
                P = new PointF(pre_P.X, pre_P.Y);
                return GOT;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Nearest-point lookup that neither reads nor updates the cache. It searches the segments
        /// around the nearest anchor and returns PointF.Empty when nothing is found or an error
        /// occurs.
        /// </summary>
        public PointF GetOulinesPointbyNearest(PointF CurrentP)
        {
            try
            {
                int Start_CPIdx = -1;
                //先依照CurrentP 取出最近的Bezier 
                List<PointF> Beziers = GetNearsetBeziers(CurrentP, ref Start_CPIdx);

                //找最近的Bezier P
                int Nearst_CPIdx = -1;
                float Nearst_t = -1;
                double Nearst_d = 0;
                return GetNearestBezierPointMain(Beziers, CurrentP, ref Nearst_CPIdx, ref Nearst_t, ref Nearst_d);
            }
            catch
            {
                return PointF.Empty;
            }
        }

        /// <summary>
        /// Also reports the distance to the found point in d; d is left as passed when no point is
        /// found.
        /// </summary>
        public PointF GetOulinesPointbyNearest(PointF CurrentP, ref double d)
        {
            try
            {
                int Start_CPIdx = -1;
                //先依照CurrentP 取出最近的Bezier 
                List<PointF> Beziers = GetNearsetBeziers(CurrentP, ref Start_CPIdx);

                //找最近的Bezier P
                int Nearst_CPIdx = -1;
                float Nearst_t = -1;
                return GetNearestBezierPointMain(Beziers, CurrentP, ref Nearst_CPIdx, ref Nearst_t, ref d);
            }
            catch
            {
                return PointF.Empty;
            }
        }

        //取出離外型線最近的點P、CPs[cpidx]起始控制點、贝塞尔曲线P0 到 P1的参数t、P點到CurrentP的距離
        public PointF GetOulinesPointbyNearest(PointF CurrentP, ref int cpidx, ref float t, ref double d)
        {
            // Outputs start as -1 and NaN so that a failed search shows, because
            // GetNearestBezierPointMain writes t and d only when it finds a point.
            cpidx = -1;
            t = float.NaN;
            d = double.NaN;
            try
            {
                int Start_CPIdx = -1;
                //先依照CurrentP 取出最近的Bezier 
                List<PointF> Beziers = new List<PointF>(CPs);
                // With one segment the whole list is searched and Start_CPIdx stays -1, so cpidx
                // below is the window offset itself.
                if (CPs.Count > 4)
                   Beziers = GetNearsetBeziers(CurrentP, ref Start_CPIdx);
                
                //找最近的Bezier P
                int Nearst_CPIdx = -1;
                
                PointF Nearst_P = GetNearestBezierPointMain(Beziers, CurrentP, ref Nearst_CPIdx, ref t, ref d);

             
                if (Start_CPIdx != -1)
                    cpidx = Start_CPIdx + Nearst_CPIdx;
                else
                    cpidx = Nearst_CPIdx;

                // An index equal to the final anchor is folded back to 0, the first segment.
                if (cpidx == CPs.Count - 1)
                    cpidx = 0;

                return Nearst_P;
            }
            catch
            {
                return PointF.Empty;
            }
        }

        //取下一個牛雅線上的點P、CPs[cpidx]起始控制點、贝塞尔曲线P0 到 P1的参数t
        public bool GetOulinesPointbyNearest(PointF CurrentP, ref int cpidx, ref float t, ref PointF P)
        {
            // On failure cpidx and t are reset to -1 and NaN, while P is left untouched.
            cpidx = -1;
            t = float.NaN;
            try
            {
                int Start_CPIdx = -1;
                //先依照CurrentP 取出最近的Bezier 
                List<PointF> Beziers = new List<PointF>(CPs);

                if (CPs.Count > 4)
                    Beziers = GetNearsetBeziers(CurrentP, ref Start_CPIdx);
                else
                    Start_CPIdx = 0;

                // An empty control-point list gives an empty window, and the method returns false
                // without searching.
                if (Beziers.Count > 0)
                {
                    //找最近的Bezier P
                    int Nearst_CPIdx = -1;
                    double Nearst_d = -1;
                    PointF Nearst_P = GetNearestBezierPointMain(Beziers, CurrentP, ref Nearst_CPIdx, ref t, ref Nearst_d);

                    if (Start_CPIdx != -1 && Nearst_CPIdx != -1 && !float.IsNaN(t))
                    {
                        cpidx = Start_CPIdx + Nearst_CPIdx;
                        P = new PointF(Nearst_P.X, Nearst_P.Y);

                        // Here the fold of the last anchor to 0 happens only when the path is a
                        // closed loop.
                        if (cpidx == CPs.Count - 1)
                            if (clsFunction.IsClosedLoop(CPs))
                                cpidx = 0;

                        return true;
                    }
                }
                return false;
                
            }
            catch
            {
                return false;
            }
        }
        
        //取下一個牛雅線上的點P、CPs[cpidx]起始控制點、贝塞尔曲线P0 到 P1的参数t
        //此函式取出距離P點的距離為d的所有位置
        public bool GetOulinesPointbyDistance(PointF CurrentP ,double d,
            out List<PointF> got_P, out List<int> got_CPIdx, out List<float> got_t)
        {

            // The three lists are parallel: got_P[k] lies on the segment starting at got_CPIdx[k],
            // at parameter got_t[k]. They are created before the try, so they are never null even
            // when false is returned.
            got_P = new List<PointF>();
            got_t = new List<float>();
            got_CPIdx = new List<int>();
            
            try
            {
                int Nearest_CPIdx = -1;
                float Nearest_t = float.NaN;
                double Nearest_d = double.NaN;
                // Along its own segment, the distance to CurrentP is smallest at this nearest
                // point, so that segment is handled separately below.
                PointF Nearest_P = GetOulinesPointbyNearest(CurrentP, ref Nearest_CPIdx, ref Nearest_t, ref Nearest_d);

                //沒有取到落在曲線上的最落點，此圖形有誤差
                if (float.IsNaN(Nearest_t))
                    return false;

                // Splitting at an end parameter would leave an empty half, so the split is moved
                // to the middle of the segment.
                if (Nearest_t == 0 || Nearest_t == 1)
                    Nearest_t = 0.5F;

                // Visits every segment in turn. Beziers_Idx advances 3 per pass and stops once it
                // reaches the last anchor; for example, 7 control points give passes at 0 and 3.
                int Beziers_Idx = 0;
                PointF[] Beziers = new PointF[4];
                do
                {
                    int start_idx = Beziers_Idx;
                    Beziers[0] = CPs[Beziers_Idx];
                    Beziers[1] = CPs[++Beziers_Idx];
                    Beziers[2] = CPs[++Beziers_Idx];
                    Beziers[3] = CPs[++Beziers_Idx];

                    // Splitting the nearest segment at Nearest_t, where its distance is smallest,
                    // puts the crossings of d on either side into separate halves.
                    if (start_idx == Nearest_CPIdx)
                    {
                        //將最近的控制點 分成兩塊 然後再去界定範圍
                        PointF[] pp = clsFunction.GenSplitBezierCurves(Beziers, Nearest_t).ToArray();
                        // pp is read as two 4-point curves sharing pp[3]. idx is not reset between
                        // the two passes, so the second pass takes pp[3..6].
                        PointF[] newBeziers = new PointF[4];

                        //分別對切開的2個控制點做處理
                        for (int i = 0, idx = 0; i < 2; i++)
                        {
                            newBeziers[0] = pp[idx];
                            newBeziers[1] = pp[++idx];
                            newBeziers[2] = pp[++idx];
                            newBeziers[3] = pp[++idx];

                            PointF prePt;
                            PointF currentPt;
                            double preDist;
                            double currentDist;
                            // pret holds the previous sample's t, so a refined search covers only
                            // the quarter that brackets a crossing.
                            float pret = 0;
                            prePt = newBeziers[0];
                            preDist = clsFunction.GetTwoPointDistance(prePt, CurrentP);
                            
                            // Samples t = 0.25, 0.5, 0.75 and 1. The body adds 0.25 and the
                            // iterator rounds to two decimals, so float drift cannot skip t = 1.
                            for (float inc_t = 0.25F; inc_t <= 1F; inc_t = float.Parse(inc_t.ToString("0.00")))
                            {
                                float got_t2 = -1;
                                PointF Nearestfff = PointF.Empty;
                                
                                currentPt = clsFunction.PointOfFraction(inc_t, newBeziers);
                                currentDist = clsFunction.GetTwoPointDistance(currentPt, CurrentP);

                                //抓了50%範圍的資訊
                                if ((preDist >= d && currentDist <= d) ||
                                    (preDist <= d && currentDist >= d))
                                {                                    
                                    // A crossing means the distance minus d changes sign between
                                    // two samples; for example, 12 then 8 with d = 10. The
                                    // target-distance search then looks only between pret and
                                    // inc_t.
                                    if (GetNearestBezierPoint(pret, inc_t, newBeziers,
                                        CurrentP, d, ref Nearestfff, ref got_t2))
                                    {
                                        float got_t3 = -1;
                                        // The hit lies on a half curve, so its parameter is
                                        // recomputed on the whole segment by solving the cubic for
                                        // that point. A result of 1 is stored as t = 0 of the next
                                        // segment. A point already listed, such as the shared
                                        // split point, is not added again.
                                        if (clsFunction.CubicEquationSolver_Point(Beziers, Nearestfff, out got_t3))
                                        {
                                            if (!got_P.Contains(Nearestfff))
                                            {
                                                if (got_t3 == 1)
                                                {
                                                    got_CPIdx.Add(start_idx + (3));
                                                    got_t.Add(0);
                                                    got_P.Add(Nearestfff);
                                                }
                                                else
                                                {
                                                    got_CPIdx.Add(start_idx);
                                                    got_t.Add(got_t3);
                                                    got_P.Add(Nearestfff);

                                                }
                                            }
                                        }
                                    }
                                }
                                   

                                prePt = currentPt;
                                preDist = currentDist;
                                pret = inc_t;
                                
                                inc_t = inc_t + 0.25F;
                            }

                        }

                    }
                    else
                    {
                        //取出start_idx的起始與終止位置

                        for (float inc_t = 0.25F; inc_t <= 1F; inc_t = float.Parse(inc_t.ToString("0.00")))
                        {
                            float got_t2 = -1;
                            
                            // low is rounded the same way as inc_t, so the sample points stay on
                            // the quarter boundaries.
                            float low = inc_t - 0.25F;
                            low = float.Parse(low.ToString("0.00"));

                            PointF prePt =  clsFunction.PointOfFraction(low, Beziers);
                            PointF currentPt = clsFunction.PointOfFraction(inc_t, Beziers);

                            double preDist = clsFunction.GetTwoPointDistance(prePt, CurrentP);
                            double currentDist = clsFunction.GetTwoPointDistance(currentPt, CurrentP);

                            PointF Nearestfff = PointF.Empty;

                            //抓了50%範圍的資訊
                            if ((preDist >= d && currentDist <= d) ||
                                (preDist <= d && currentDist >= d))
                            {   
                                // The search runs on the whole segment here, so its t is stored
                                // directly, without the duplicate check used on the split segment.
                                if (GetNearestBezierPoint(inc_t - 0.25F, inc_t, Beziers,
                                                        CurrentP, d, ref Nearestfff, ref got_t2))
                                {
                                    got_CPIdx.Add(start_idx);
                                    got_t.Add(got_t2);
                                    got_P.Add(Nearestfff);


                                }
                            }

                            inc_t = inc_t + 0.25F;
                        }
                    }
                }
                while (Beziers_Idx < CPs.Count - 1);


                if (got_P.Count > 0)
                    return true;
                else
                    return false;
            }
            catch
            {
                return false;
            }
        }


        /// <summary>
        /// 計算點到線段＂中心座標點"最近距離
        /// </summary>
        private List<PointF> GetNearsetBeziers(PointF P, ref int Start_CPIdx)
        {
            // Finds the anchor nearest P among indices 0, 3, 6, … below the last one, and returns
            // the segments on either side of it. Start_CPIdx is set to the index of the first
            // returned point. With 4 or fewer points, the field list itself is returned and
            // Start_CPIdx is not set; on error null is returned.
            try
            {
                //最少要有2個bezier(1個貝茲曲線有4個控制點)
                if (CPs.Count<= 4)
                    return CPs;

                List<PointF> cps = new List<PointF>();

                // Nearst_Idx -1 means no anchor is chosen yet, so the first anchor tried always
                // wins; later anchors need a strictly smaller distance.
                int Nearst_Idx = -1;
                double last_dist = 0;

                //找到距離最近的點
                for (int i = 0; i < CPs.Count-1; i += 3)
                {
                    //若為封閉曲線 且為第一點 則跳開
                    if (i == 0 && CP_closestate == true)
                        continue;
                    else
                    {
                        // Reached for each scanned anchor except anchor 0 of a closed path.
                        PointF PP = CPs[i];
                        double d = clsFunction.GetTwoPointDistance(PP, P);

                        if (Nearst_Idx == -1 || d < last_dist)
                        {
                            last_dist = d;
                            Nearst_Idx = i;
                        }
                    }


                }
                //依所指出的PointF位置，抓出附近的bezier曲線
                if (Nearst_Idx == 0)
                {
                    // Anchor 0 only has a segment after it, so the window is that single segment.
                    Start_CPIdx = 0;
                    cps.Add(CPs[0]);
                    cps.Add(CPs[1]);
                    cps.Add(CPs[2]);
                    cps.Add(CPs[3]);
                }
                else if (Nearst_Idx == CPs.Count - 1)
                {
                    if (CP_closestate == false)
                    {
                        Start_CPIdx = Nearst_Idx - 3;
                        cps.Add(CPs[Nearst_Idx - 3]);
                        cps.Add(CPs[Nearst_Idx - 2]);
                        cps.Add(CPs[Nearst_Idx - 1]);
                        cps.Add(CPs[Nearst_Idx]);
                    }
                    else
                    {
                        Start_CPIdx = Nearst_Idx - 3;
                        cps.Add(CPs[Nearst_Idx - 3]);
                        cps.Add(CPs[Nearst_Idx - 2]);
                        cps.Add(CPs[Nearst_Idx - 1]);
                        cps.Add(CPs[Nearst_Idx]);
                        cps.Add(CPs[1]);
                        cps.Add(CPs[2]);
                        cps.Add(CPs[3]);
                    }
                }
                else
                {
                    // For an interior anchor, the window is the segment ending there plus the one
                    // starting there, 7 points in all; for example, anchor 6 gives CPs[3..9] with
                    // Start_CPIdx = 3.
                    Start_CPIdx = Nearst_Idx - 3;
                    cps.Add(CPs[Nearst_Idx - 3]);
                    cps.Add(CPs[Nearst_Idx - 2]);
                    cps.Add(CPs[Nearst_Idx - 1]);
                    cps.Add(CPs[Nearst_Idx]);
                    cps.Add(CPs[Nearst_Idx + 1]);
                    cps.Add(CPs[Nearst_Idx + 2]);
                    cps.Add(CPs[Nearst_Idx + 3]);
                }

                return cps;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// The CPs parameter hides the field, so only the window passed in is searched. Each
        /// 4-point segment is searched separately in the quarters [0,0.25] … [0.75,1], because a
        /// cubic can pass near P in more than one place. The smallest distance wins, the earliest
        /// on ties, and got_CPIdx is that segment's start inside the window. The outputs are
        /// written only if some candidate is found; otherwise PointF.Empty is returned.
        /// </summary>
        private PointF GetNearestBezierPointMain(List<PointF> CPs, PointF P, ref int got_CPIdx, ref float got_t, ref double got_d)
        {
            try
            {
                int CPIdx = 0;
                PointF[] Beziers = new PointF[4];
                List<PointF> got_Pts = new List<PointF>();
                List<double> got_ds = new List<double>();
                List<float> got_ts = new List<float>();
                List<int> got_CPIdxs = new List<int>();

                PointF got_minP = PointF.Empty;

                do
                {

                    int start_idx = CPIdx;
                    Beziers[0] = CPs[CPIdx];
                    Beziers[1] = CPs[++CPIdx];
                    Beziers[2] = CPs[++CPIdx];
                    Beziers[3] = CPs[++CPIdx];



                    for (float inc_t = 0.25F; inc_t <= 1F; inc_t = float.Parse(inc_t.ToString("0.00")))
                    {
                        double got_d1 = -1;
                        float got_t1 = -1;
                        PointF minP = PointF.Empty;

                        float low = inc_t - 0.25F;
                        low = float.Parse(low.ToString("0.00"));
                        // The -1 test drops results whose distance was never written.
                        if (GetNearestBezierPoint(low, inc_t, Beziers,
                            P, ref got_d1, ref minP, ref got_t1) && got_d1 != -1)
                        {
                            got_CPIdxs.Add(start_idx);
                            got_ts.Add(got_t1);
                            got_Pts.Add(minP);
                            got_ds.Add(got_d1);
                        }

                        inc_t = inc_t + 0.25F;
                    }

                }
                while (CPIdx < CPs.Count - 1);


                if (got_Pts.Count > 0)
                {
                    int min_CPIdx = got_CPIdxs[0];
                    float min_t = got_ts[0];
                    double min_d = got_ds[0];
                    PointF minP = got_Pts[0];

                    for (CPIdx = 1; CPIdx < got_Pts.Count; CPIdx++)
                    {
                        if (got_ds[CPIdx] < min_d)
                        {
                            min_CPIdx = got_CPIdxs[CPIdx];
                            min_t = got_ts[CPIdx];
                            minP = got_Pts[CPIdx];
                            min_d = got_ds[CPIdx];
                        }
                    }

                    got_CPIdx = min_CPIdx;
                    got_t = min_t;
                    got_d = min_d;
                    got_minP = new PointF(minP.X, minP.Y);
                }

                return got_minP;
            }
            catch
            {
                return PointF.Empty;
            }
        }

        //計算指定控制點最落下的座標位置(不依照指定距離)
        private bool GetNearestBezierPoint(float Low, float High, PointF[] CP, PointF P,
             ref double mind, ref PointF minP, ref float mint)
        {
            try
            {
                // Interval-halving search over t in [Low, High] for the point of the cubic nearest
                // P. Each round evaluates the midpoint and keeps the half on the side of the
                // nearer end. When the midpoint is nearer than both ends, both halves are searched
                // recursively and the nearer result is kept. mind, minP and mint track the best
                // end found so far.
                bool hit = false;
                int hit_count = 0;

                float t;
                #region t = Low
                //pt =  P0 (1-t)^3 + P1 3(1-t)^2(t) + P2 3(1-t)t^2 + P3t^3
                //計算Low的起始位置
                t = Low;
                // Cubic Bézier in Bernstein form, evaluated at the two interval ends once; later
                // rounds carry dt1 and dt2 along as the ends move.
                float t1_x = Convert.ToSingle(Math.Pow((1f - t), 3)) * CP[0].X
                                          + 3f * Convert.ToSingle(Math.Pow((1f - t), 2)) * t * CP[1].X
                                          + 3f * (1 - t) * t * t * CP[2].X
                                          + t * t * t * CP[3].X;

                float t1_y = Convert.ToSingle(Math.Pow((1f - t), 3)) * CP[0].Y
                                          + 3f * Convert.ToSingle(Math.Pow((1f - t), 2)) * t * CP[1].Y
                                          + 3f * (1 - t) * t * t * CP[2].Y
                                          + t * t * t * CP[3].Y;

                PointF t1 = new PointF(t1_x, t1_y);
                #endregion

                #region t = High
                //計算High的起始位置
                t = High;
                float t2_x = Convert.ToSingle(Math.Pow((1f - t), 3)) * CP[0].X
                                              + 3f * Convert.ToSingle(Math.Pow((1f - t), 2)) * t * CP[1].X
                                              + 3f * (1 - t) * t * t * CP[2].X
                                              + t * t * t * CP[3].X;

                float t2_y = Convert.ToSingle(Math.Pow((1f - t), 3)) * CP[0].Y
                                              + 3f * Convert.ToSingle(Math.Pow((1f - t), 2)) * t * CP[1].Y
                                              + 3f * (1 - t) * t * t * CP[2].Y
                                              + t * t * t * CP[3].Y;

                PointF t2 = new PointF(t2_x, t2_y);
                #endregion

                double dt1, dt2;
                dt1 = Math.Sqrt((t1.X - P.X) * (t1.X - P.X) + (t1.Y - P.Y) * (t1.Y - P.Y));
                dt2 = Math.Sqrt((t2.X - P.X) * (t2.X - P.X) + (t2.Y - P.Y) * (t2.Y - P.Y));

                PointF minP1, minP2;
                minP1 = new PointF(t1.X, t1.Y);
                minP2 = new PointF(t2.X, t2.Y);

                while (true)
                {
                    //計算目標位置
                    #region t = (High + Low) / 2 , 計算目標位置
                    t = (High + Low) / 2;
                    float x = Convert.ToSingle(Math.Pow((1f - t), 3)) * CP[0].X
                                               + 3f * Convert.ToSingle(Math.Pow((1f - t), 2)) * t * CP[1].X
                                               + 3f * (1 - t) * t * t * CP[2].X
                                               + t * t * t * CP[3].X;

                    float y = Convert.ToSingle(Math.Pow((1f - t), 3)) * CP[0].Y
                                               + 3f * Convert.ToSingle(Math.Pow((1f - t), 2)) * t * CP[1].Y
                                               + 3f * (1 - t) * t * t * CP[2].Y
                                               + t * t * t * CP[3].Y;
                    #endregion

                    // Stop rules: an end within 0.05 of P, or a midpoint distance that matches an
                    // end's to four decimals, returns that end. The midpoint is returned when it
                    // is within 0.05 itself or matches both ends.
                    double dt;
                    dt = Math.Sqrt((x - P.X) * (x - P.X) + (y - P.Y) * (y - P.Y));

                    /*(1) check the distance between P is < 0.05 ,
                     * 若在誤差範圍內1 回分別給予指派
                     * */
                    if (dt1 < 0.05 || dt.ToString("0.0000") == dt1.ToString("0.0000"))
                    {
                        mind = dt1;
                        minP = new PointF(minP1.X, minP1.Y);
                        mint = Low;
                        return true;
                    }
                    else if (dt2 < 0.05 || dt.ToString("0.0000") == dt2.ToString("0.0000"))
                    {
                        mind = dt2;
                        minP = new PointF(minP2.X, minP2.Y);
                        mint = High;
                        return true;
                    }
                    else if (dt < 0.05
                             || dt.ToString("0.0000") == dt1.ToString("0.0000") && dt.ToString("0.0000") == dt2.ToString("0.0000"))
                    {
                        mind = dt;
                        minP = new PointF(x, y);
                        mint = t;
                        return true;
                    }

                    double got_d, got_d2;
                    PointF got_P, got_P2;
                    float got_t, got_t2;
                    bool got_pt1, got_pt2;
                    if (dt1 <= dt)
                    {
                        // The low end is no farther than the midpoint, so the upper half is
                        // dropped and the midpoint becomes the new High.
                        High = t;
                        dt2 = dt;
                        minP2 = new PointF(x, y);
                        mind = dt1;
                        minP = new PointF(minP1.X, minP1.Y);
                        mint = Low;

                        // hit counts rounds in which the kept low end is still the original one,
                        // meaning the minimum sits at the edge of the range. After more than 10
                        // such rounds the interval has shrunk over 2^11 times and that edge point
                        // is returned.
                        if (minP1 == t1)
                        {
                            hit = true;
                            hit_count++;
                        }
                    }
                    else if (dt2 < dt)
                    {
                        // The high end is strictly nearer, so the lower half is dropped; the same
                        // edge count applies while the high end is unchanged.
                        Low = t;
                        dt1 = dt;
                        minP1 = new PointF(x, y);
                        mind = dt2;
                        minP = new PointF(minP2.X, minP2.Y);
                        mint = High;
                        if (minP2 == t2)
                        {
                            hit = true;
                            hit_count++;
                        }

                    }
                    else if (dt < dt1 && dt < dt2)
                    {
                        // The midpoint is nearer than both ends, so each half is searched
                        // recursively and the nearer of the two results is kept.
                        got_d = got_d2 = -1;
                        got_P = got_P2 = PointF.Empty;
                        got_t = got_t2 = -1;

                        got_pt1 = GetNearestBezierPoint(Low, t, CP, P,
                                                                 ref got_d, ref got_P, ref got_t);

                        got_pt2 = GetNearestBezierPoint(t, High, CP, P,
                                                                 ref got_d2, ref got_P2, ref got_t2);

                        if (got_pt1 == true && got_pt2 == true)
                        {
                            if (got_d < got_d2) got_pt2 = false;
                            else got_pt1 = false;

                        }

                        if (got_pt1 == true)
                        {
                            mind = got_d;
                            minP = got_P;
                            mint = got_t;
                            return true;
                        }
                        else if (got_pt2 == true)
                        {
                            mind = got_d2;
                            minP = got_P2;
                            mint = got_t2;
                            return true;
                        }
                    }

                    if (hit == true && hit_count > 10)//避免其誤差過大
                    {

                        return true;
                    }
                }
            }
            catch
            {
                return false;
            }
        }

        //2017/11/30 專門抓指定 距離位置的點 出來，但是需要建立在貝茲曲線長度已經固定情況下，
        //不然會不靠近曲線
        private bool GetNearestBezierPoint(float Low, float High, PointF[] CP, PointF P,
                                                 double target_d, ref PointF got_P, ref float got_t)
        {
            try
            {
                // Same halving search as the overload above, but each point is scored by |target_d
                // − distance to P|, so it converges on a point at distance target_d from P rather
                // than the nearest point. When the midpoint scores best, a lower-half result is
                // returned without checking the upper half; false is returned if neither half
                // succeeds.
                bool hit = false;
                int hit_count = 0;

                float t;
                #region t = Low
                //pt =  P0 (1-t)^3 + P1 3(1-t)^2(t) + P2 3(1-t)t^2 + P3t^3
                //計算Low的起始位置
                t = Low;
                float t1_x = Convert.ToSingle(Math.Pow((1f - t), 3)) * CP[0].X
                                          + 3f * Convert.ToSingle(Math.Pow((1f - t), 2)) * t * CP[1].X
                                          + 3f * (1 - t) * t * t * CP[2].X
                                          + t * t * t * CP[3].X;

                float t1_y = Convert.ToSingle(Math.Pow((1f - t), 3)) * CP[0].Y
                                          + 3f * Convert.ToSingle(Math.Pow((1f - t), 2)) * t * CP[1].Y
                                          + 3f * (1 - t) * t * t * CP[2].Y
                                          + t * t * t * CP[3].Y;

                PointF t1 = new PointF(t1_x, t1_y);
                #endregion

                #region t = High
                //計算High的起始位置
                t = High;
                float t2_x = Convert.ToSingle(Math.Pow((1f - t), 3)) * CP[0].X
                                              + 3f * Convert.ToSingle(Math.Pow((1f - t), 2))*t*CP[1].X
                                              + 3f*(1 -t)*t*t*CP[2].X
                                              + t * t * t * CP[3].X;

                float t2_y = Convert.ToSingle(Math.Pow((1f - t), 3)) * CP[0].Y
                                              + 3f*Convert.ToSingle(Math.Pow((1f - t), 2))*t*CP[1].Y
                                              + 3f*(1 - t)*t*t*CP[2].Y
                                              + t*t*t*CP[3].Y;

                PointF t2 = new PointF(t2_x, t2_y);
                #endregion

                double dt1, dt2;

                // For example, with target_d 10, an end 12 away scores 2, while an end 10.03 away
                // scores 0.03 and is accepted at once by the 0.05 rule.
                dt1 = Math.Abs(target_d - Math.Sqrt((t1.X - P.X) * (t1.X - P.X) + (t1.Y - P.Y) * (t1.Y - P.Y)));
                dt2 = Math.Abs(target_d - Math.Sqrt((t2.X - P.X) * (t2.X - P.X) + (t2.Y - P.Y) * (t2.Y - P.Y)));

                PointF minP1, minP2;
                minP1 = new PointF(t1.X, t1.Y);
                minP2 = new PointF(t2.X, t2.Y);

                while (true)
                {
                    //計算目標位置
                    #region t = (High + Low) / 2 , 計算目標位置
                    t = (High + Low) / 2;
                    float x = Convert.ToSingle(Math.Pow((1f - t), 3)) * CP[0].X
                                               + 3f * Convert.ToSingle(Math.Pow((1f - t), 2)) * t * CP[1].X
                                               + 3f * (1 - t) * t * t * CP[2].X
                                               + t * t * t * CP[3].X;

                    float y = Convert.ToSingle(Math.Pow((1f - t), 3)) * CP[0].Y
                                               + 3f * Convert.ToSingle(Math.Pow((1f - t), 2)) * t * CP[1].Y
                                               + 3f * (1 - t) * t * t * CP[2].Y
                                               + t * t * t * CP[3].Y;
                    #endregion

                    double dt;
                    dt = Math.Abs(target_d - Math.Sqrt((x - P.X) * (x - P.X) + (y - P.Y) * (y - P.Y)));

                    /*(1) check the distance between P is < 0.05 ,
                     * 若在誤差範圍內1 回分別給予指派
                     * */
                    if (dt1 < 0.05 || dt.ToString("0.0000") == dt1.ToString("0.0000"))
                    {
                        got_P = new PointF(minP1.X, minP1.Y);
                        got_t = Low;
                        return true;
                    }
                    else if (dt2 < 0.05 || dt.ToString("0.0000") == dt2.ToString("0.0000"))
                    {
                        got_P = new PointF(minP2.X, minP2.Y);
                        got_t = High;
                        return true;
                    }
                    else if (dt < 0.05
                             || dt.ToString("0.0000") == dt1.ToString("0.0000") && dt.ToString("0.0000") == dt2.ToString("0.0000"))
                    {
                        got_P = new PointF(x, y);
                        got_t = t;
                        return true;
                    }

                    PointF got_P2, got_P3;
                    float got_t2, got_t3;
                    bool got_pt1, got_pt2;
                    if (dt1 <= dt)
                    {
                        High = t;
                        dt2 = dt;
                        minP2 = new PointF(x, y);
                        got_P = new PointF(minP1.X, minP1.Y);
                        got_t = Low;
                        if (minP1 == t1)
                        {
                            hit = true;
                            hit_count++;
                        }
                    }
                    else if (dt2 < dt)
                    {
                        Low = t;
                        dt1 = dt;
                        minP1 = new PointF(x, y);
                        got_P = new PointF(minP2.X, minP2.Y);
                        got_t = High;
                        if (minP2 == t2)
                        {
                            hit = true;
                            hit_count++;
                        }

                    }
                    else if (dt < dt1 && dt < dt2)
                    {
                        got_P2 = got_P3 = PointF.Empty;
                        got_t2 = got_t3 = -1;

                        got_pt1 = GetNearestBezierPoint(Low, t, CP, P, target_d, ref got_P2, ref got_t2);
                        got_pt2 = GetNearestBezierPoint(t, High, CP, P, target_d, ref got_P3, ref got_t3);

                        if (got_pt1 == true)
                        {
                            got_P = got_P2;
                            got_t = got_t2;
                            return true;
                        }
                        else if (got_pt2 == true)
                        {
                            got_P = got_P3;
                            got_t = got_t3;
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                    if (hit == true && hit_count > 10)//避免其誤差過大
                    {
                        // After the edge rounds, success also needs an end scoring under 0.05,
                        // whereas the nearest-point overload returns true in that case regardless.
                        if (dt1 < 0.05 || dt2 < 0.05)
                            return true;
                        else
                            return false;
                    }
                }
            }
            catch
            {
                return false;
            }
        }
    }
}
