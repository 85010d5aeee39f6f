/*
 * Generates a running-stitch outline along the Bezier control-point chain CPs, with stitch length
 * SB_L. GenStitches clears Stitch_Points and calls GenRunningStitchPath. That method first
 * reorders CPs so stitching starts at or near BeginP, then computes the stitch points and drops
 * very short steps. It repeats the path LineStitchTimes times in alternating directions, and adds
 * runs along the outline from BeginP (open outlines only) and to EndP.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Drawing;
using System.Drawing.Drawing2D;

using CommonLib;
using static CommonLib.ZH_StitchGlobal;

namespace PicStitch
{
    /// <summary>
    /// 勾邊跑針圖案
    /// </summary>
    public class RunningStitch : OutlineStitch
    {
        #region 屬性
        /// <summary>
        /// 一針的長度(mm)
        /// </summary>
        public double LineStitchLength
        {
            get { return clsFunction.ConvertToMM(SB_L); }
            set { SB_L = clsFunction.ConvertToPixel(value); }
        }
        /// <summary>
        /// Pixel stitch length behind LineStitchLength, defaulting to 20 mm.
        /// </summary>
        internal double SB_L = clsFunction.ConvertToPixel(20);
        /// <summary>
        /// Number of passes over the path; values of 1 or less give a single pass.
        /// </summary>
        public int LineStitchTimes = 1;
        #endregion
        /// <summary>
        /// 建構子
        /// </summary>
        public RunningStitch()
            : base()
        {
        }
        /// <summary>
        /// 建構子
        /// </summary>
        /// <param name="cps"></param>
        /// <param name="stitchtype"></param>
        public RunningStitch(List<PointF> cps, LineStitchOptionType stitchtype)
            : base(cps, stitchtype)
        {
        }
        public override void Dispose()
        {
            base.Dispose();
        }
        /// <summary>
        /// 產生路線
        /// </summary>
        /// <returns></returns>
        public override string GenStitches()
        {
            Stitch_Points.Clear();
            GenRunningStitchPath();
            return "";
        }
        /// <summary>
        /// 產生跑針跑針路徑
        /// </summary>
        private void GenRunningStitchPath()
        {
            try
            {
                int cnt, cnt4;
                // Stitch length rounded to one decimal, used for every running path below.
                float temp = Convert.ToSingle(SB_L.ToString("0.0"));
                int idx; float t;
                if (BeginP != PointF.Empty && clsFunction.GetLocationOnBC_Point(CPs, BeginP, out idx, out t))
                {
                    // For a closed chain, the segment holding BeginP is split at t, and the chain
                    // is rebuilt to start and end at the split point. The order is: the second
                    // half, the following segments, then from index 1 up to idx, then the first
                    // half. The last point therefore stands in for index 0.
                    if (CP_closestate)
                    {
                        PointF[] pfs1 = new PointF[4], pfs2 = new PointF[7];
                        pfs1[0] = new PointF(CPs[idx].X, CPs[idx].Y);
                        pfs1[1] = new PointF(CPs[idx + 1].X, CPs[idx + 1].Y);
                        pfs1[2] = new PointF(CPs[idx + 2].X, CPs[idx + 2].Y);
                        pfs1[3] = new PointF(CPs[idx + 3].X, CPs[idx + 3].Y);
                        pfs2 = clsFunction.GenSplitBezierCurves(pfs1, t).ToArray();
                        List<PointF> temppf = new List<PointF>();
                        for (int i = 3; i <= 6; i++) temppf.Add(new PointF(pfs2[i].X, pfs2[i].Y));
                        for (int i = idx + 4; i < CPs.Count; i++) temppf.Add(new PointF(CPs[i].X, CPs[i].Y));
                        for (int i = 1; i <= idx; i++) temppf.Add(new PointF(CPs[i].X, CPs[i].Y));
                        for (int i = 1; i <= 3; i++) temppf.Add(new PointF(pfs2[i].X, pfs2[i].Y));
                        CPs = new List<PointF>(temppf);
                    }
                    else
                    {
                        // For an open chain, the outline is reversed when the path from the start
                        // to BeginP has more stitch points than the path from BeginP to the end,
                        // so stitching begins at the nearer end.
                        List<PointF> pfs1 = clsFunction.OutlineRunning(CPs[0], BeginP, temp, CPs);// 自動勾邊路徑
                        List<PointF> pfs2 = clsFunction.OutlineRunning(BeginP, CPs[CPs.Count - 1], temp, CPs);// 自動勾邊路徑
                        if(pfs1.Count > pfs2.Count) CPs.Reverse();
                    }
                }

                List<PointF> pfs = clsFunction.funRunningPath(temp, CPs.ToArray());
                if (pfs.Count > 0)
                {
                    bool isClose = CPs[0].Equals(CPs[CPs.Count - 1]);
                    //{ 刪除距離太短點 }
                    double delDistance = 3;
                    // Walks backward from the second-to-last point down to index 2 and removes any
                    // point whose step from its predecessor is under 3 pixels on both axes; the
                    // first two points and the last point are kept. Example: (10,10) followed by
                    // (12,11) differs by (2,1), so (12,11) is dropped.
                    for (cnt = pfs.Count - 2; cnt >= 2; cnt--)
                    {
                        PointF pf1 = pfs[cnt - 1];
                        PointF pf2 = pfs[cnt];
                        PointF DiffPf = new PointF(pf2.X - pf1.X, pf2.Y - pf1.Y);
                        if (Math.Abs(DiffPf.X) < delDistance && Math.Abs(DiffPf.Y) < delDistance)
                        {
                            pf1 = new PointF(pf1.X + DiffPf.X, pf1.Y + DiffPf.Y);
                            pfs.Remove(pf2);
                        }
                    }
                    // If the outline was closed but its end no longer matches the first point, the
                    // first point is appended again to close the loop.
                    if (isClose && !pfs[0].Equals(pfs[pfs.Count - 1]))
                        pfs.Add(pfs[0]);

                    List<PointF> leftpfs = new List<PointF>(pfs);//以上先將跑針的整段路徑算完，以下再依跑針次數再分段計算

                    // Extra passes alternate direction: with LineStitchTimes 3, the path runs
                    // forward, reversed, then forward.
                    for (cnt4 = 1; cnt4 < LineStitchTimes; cnt4++)
                    {
                        List<PointF> pfs1 = new List<PointF>(pfs);
                        if (cnt4 % 2 == 1) pfs1.Reverse();
                        leftpfs.AddRange(pfs1);
                    }

                    List<PointF> leftpfs2 = new List<PointF>(leftpfs);
                    PointF temppf;

                    // An open outline whose first stitch is not at BeginP gets a run along the
                    // outline from BeginP. A closed outline already starts there because of the
                    // split above.
                    if (!CP_closestate)
                    {
                        temppf = leftpfs[0];
                        if (BeginP != PointF.Empty && (temppf.X != BeginP.X || temppf.Y != BeginP.Y))
                        {
                            if (clsFunction.GetLocationOnBC_Point(CPs, BeginP, out idx, out t))
                            {
                                leftpfs2 = clsFunction.OutlineRunning(BeginP, temppf, temp, CPs);// 自動勾邊路徑
                                Stitch_Points = clsFunction.PointsAppend(Stitch_Points, leftpfs2);
                            }
                        }
                    }

                    Stitch_Points = clsFunction.PointsAppend(Stitch_Points, leftpfs);

                    temppf = leftpfs[leftpfs.Count - 1];
                    // Likewise, a run along the outline goes from the last stitch to EndP when
                    // EndP is located on the curve.
                    if (EndP != PointF.Empty && (temppf.X != EndP.X || temppf.Y != EndP.Y))
                    {
                        if (clsFunction.GetLocationOnBC_Point(CPs, EndP, out idx, out t))
                        {
                            leftpfs2 = clsFunction.OutlineRunning(temppf, EndP, temp, CPs);
                            Stitch_Points = clsFunction.PointsAppend(Stitch_Points, leftpfs2);
                        }
                    }
                }
            }
            catch { }
        }
    }
}
