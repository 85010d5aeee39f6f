/*
 * Builds a cross-hatch fill for a region bounded by Bézier outlines. GenStitches empties the old
 * lines and stitches and makes an even-odd GraphicsPath from CPs. It then runs CreateCrossLines
 * for the first angle and for that angle plus 90 degrees, and SewCrossLines on each result in that
 * order, so both directions append to the shared Stitch_Points2. Crossings are solved on the
 * segments in CPs; the path only decides what is inside. Success returns an empty string, and an
 * exception returns its message.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using CommonLib;

namespace PicStitch
{
    /// <summary>
    /// 交叉條紋: two sets of parallel lines, CrossStitchGauge apart, cross the region. CrossLine1
    /// and CrossLine2 hold, per line, the cut knots of the stretches inside the region in pairs
    /// (start, end). The stretches are sewn as running stitches into Stitch_Points2, first every
    /// line of CrossLine1 and then of CrossLine2, each line run back against the one before it.
    /// CrossStitchType2 crosses upright (0 and 90 degrees); other types cross diagonally (45 and
    /// 135 degrees).
    /// </summary>
    public class CrossStitch : BlockStitch
    {
        /// <summary>
        /// Converted to pixels on each GenStitches; a value of zero or less gives no stitches.
        /// </summary>
        public double CrossStitchGauge = 25; //線距(0.1mm)
        public ZH_StitchGlobal.BlockStitchDetailType CrossStitchType = ZH_StitchGlobal.BlockStitchDetailType.CrossStitchType1;
        public List<MotifStitch.line> CrossLine1 = new List<MotifStitch.line>(); //第一方向每條線在區域內的割點(成對)
        public List<MotifStitch.line> CrossLine2 = new List<MotifStitch.line>(); //第二方向每條線在區域內的割點(成對)

        public CrossStitch()
            : base()
        {
        }
        public CrossStitch(List<List<PointF>> cps, List<List<List<PointF>>> link_cps, List<bool> cps_closestate, ZH_StitchGlobal.BlockStitchOptionType stitchtype)
            : base(cps, link_cps, cps_closestate, stitchtype)
        {
        }

        public override void Dispose()
        {
            for (int m = 0; m < CrossLine1.Count; m++) CrossLine1[m].Dispose();
            CrossLine1.Clear();
            for (int m = 0; m < CrossLine2.Count; m++) CrossLine2[m].Dispose();
            CrossLine2.Clear();
            Stitch_Points2.Clear();
            base.Dispose();
        }

        public override string GenStitches()
        {
            // Old results go first, so the early return below leaves empty lists rather than
            // stitches made with earlier settings.
            for (int m = 0; m < CrossLine1.Count; m++) CrossLine1[m].Dispose();
            CrossLine1.Clear();
            for (int m = 0; m < CrossLine2.Count; m++) CrossLine2[m].Dispose();
            CrossLine2.Clear();
            Stitch_Points.Clear();
            Stitch_Points2.Clear();
            try
            {
                float gap = Convert.ToSingle(clsFunction.ConvertToPixel(CrossStitchGauge));
                if (gap <= 0 || CPs.Count == 0) return "";

                //區域: 外輪廓減去內部封閉輪廓(奇偶規則)
                GraphicsPath region = new GraphicsPath(FillMode.Alternate);
                for (int i = 0; i < CPs.Count; i++)
                {
                    // AddBeziers takes a start point plus three points per segment, so four points
                    // make the smallest curve; shorter outlines add no figure here.
                    if (CPs[i].Count < 4) continue;
                    region.StartFigure();
                    region.AddBeziers(CPs[i].ToArray());
                    region.CloseFigure();
                }

                double angle1 = (CrossStitchType == ZH_StitchGlobal.BlockStitchDetailType.CrossStitchType2) ? 0 : 45;
                CrossLine1 = CreateCrossLines(region, angle1, gap);
                CrossLine2 = CreateCrossLines(region, angle1 + 90, gap);

                SewCrossLines(region, CrossLine1);
                // Sewn after the first direction, so the move from the last stretch of CrossLine1
                // to the first stretch of CrossLine2 is judged like any other move.
                SewCrossLines(region, CrossLine2);
                region.Dispose();
                return "";
            }
            catch (Exception ex)
            {
                return "CrossStitch:" + ex.Message;
            }
        }

        /// <summary>
        /// Sweeps lines at the given angle, one every gap, across the control-point hull of every
        /// outline. Each line's crossings with the outline curves are sorted along the line, and the
        /// stretches between neighbouring crossings whose middle lies inside the region are kept,
        /// joined where they touch, as pairs of cut knots. Lines with no stretch inside are left
        /// out.
        /// </summary>
        private List<MotifStitch.line> CreateCrossLines(GraphicsPath region, double angle, float gap)
        {
            List<MotifStitch.line> crossline = new List<MotifStitch.line>();
            double S = clsFunction.ConvertToSlope(angle);
            double rad = angle * Math.PI / 180.0;
            double dx = Math.Cos(rad), dy = Math.Sin(rad); //線方向
            // A line is every point whose dot product with (nx, ny) is c, and the dot product with
            // (dx, dy) is a point's position t along it; at 45 degrees d ≈ (0.707, 0.707) and n ≈
            // (−0.707, 0.707).
            double nx = -dy, ny = dx;                      //法線方向

            // A cubic Bézier stays within the hull of its control points, so lines outside this
            // span of c cannot meet any curve.
            double minC = double.MaxValue, maxC = double.MinValue;
            for (int i = 0; i < CPs.Count; i++)
                for (int j = 0; j < CPs[i].Count; j++)
                {
                    double c = nx * CPs[i][j].X + ny * CPs[i][j].Y;
                    if (c < minC) minC = c;
                    if (c > maxC) maxC = c;
                }

            PointF[] bc_controlp = new PointF[4];
            PointF[] cut_knots;
            float[] cut_knots_t;
            PointF IsIntersection;
            // Lines start half a gap in: minC 0, maxC 100 and gap 25 give c = 12.5, 37.5, 62.5 and
            // 87.5.
            for (double c = minC + gap / 2.0; c < maxC; c += gap)
            {
                // c times the unit normal is the point of the line nearest the origin; together
                // with slope S it fixes the line.
                PointF P = new PointF(Convert.ToSingle(nx * c), Convert.ToSingle(ny * c));
                MotifStitch.line knots = new MotifStitch.line(true);
                List<double> pos = new List<double>();
                for (int i = 0; i < CPs.Count; i++)
                {
                    // Points j to j+3 form one cubic, and j+3 starts the next one; trailing points
                    // short of a full segment are skipped.
                    for (int j = 0; j + 3 < CPs[i].Count; j += 3)
                    {
                        bc_controlp[0] = CPs[i][j];
                        bc_controlp[1] = CPs[i][j + 1];
                        bc_controlp[2] = CPs[i][j + 2];
                        bc_controlp[3] = CPs[i][j + 3];
                        if (!clsFunction.CheckIntersection(bc_controlp, P, S, out IsIntersection)) continue;
                        int SolveNum = clsFunction.CubicEquationSolver(bc_controlp, S, P, out cut_knots, out cut_knots_t);
                        for (int k = 0; k < SolveNum; k++)
                        {
                            double t = dx * cut_knots[k].X + dy * cut_knots[k].Y;
                            //相鄰曲線共用端點時只留一個割點
                            bool ifsame = false;
                            // A crossing within 0.01 along the line of one already kept is
                            // dropped, so a segment end shared by two segments counts once.
                            for (int m = 0; m < pos.Count; m++)
                                if (Math.Abs(pos[m] - t) < 0.01) { ifsame = true; break; }
                            if (ifsame) continue;
                            //依線上位置排序插入
                            int at = 0;
                            while (at < pos.Count && pos[at] < t) at++;
                            // Insertion keeps pos ascending, and the four knot lists take the same
                            // index, so index k describes one crossing in all of them.
                            pos.Insert(at, t);
                            knots.cut_knots.Insert(at, cut_knots[k]);
                            knots.CPs_Idx.Insert(at, i);
                            knots.CP_Idx.Insert(at, j);
                            knots.CP_t.Insert(at, cut_knots_t[k]);
                        }
                    }
                }

                MotifStitch.line cut_pass = new MotifStitch.line(true);
                for (int k = 1; k < knots.cut_knots.Count; k++)
                {
                    PointF a = knots.cut_knots[k - 1], b = knots.cut_knots[k];
                    // With crossings at t = 0, 10, 20 and 30 from an outline and a hole inside it,
                    // the midpoints 5 and 25 are inside and 15 is not, which gives two stretches.
                    if (!region.IsVisible((a.X + b.X) / 2f, (a.Y + b.Y) / 2f)) continue;
                    int last = cut_pass.cut_knots.Count - 1;
                    // last > 0 means a pair already exists; when that pair ends where this stretch
                    // starts, its end and curve references become b's, which keeps the knots in
                    // pairs.
                    if (last > 0 && cut_pass.cut_knots[last] == a)
                    {
                        //與前一段相連，延長前一段
                        cut_pass.cut_knots[last] = b;
                        cut_pass.CPs_Idx[last] = knots.CPs_Idx[k];
                        cut_pass.CP_Idx[last] = knots.CP_Idx[k];
                        cut_pass.CP_t[last] = knots.CP_t[k];
                        continue;
                    }
                    for (int e = k - 1; e <= k; e++)
                    {
                        cut_pass.cut_knots.Add(knots.cut_knots[e]);
                        cut_pass.CPs_Idx.Add(knots.CPs_Idx[e]);
                        cut_pass.CP_Idx.Add(knots.CP_Idx[e]);
                        cut_pass.CP_t.Add(knots.CP_t[e]);
                    }
                }
                knots.Dispose();
                // Only lines with at least one pair are kept, so a direction may hold fewer lines
                // than were swept.
                if (cut_pass.cut_knots.Count > 1) crossline.Add(cut_pass);
            }
            return crossline;
        }

        /// <summary>
        /// Sews every stretch of the lines as running stitches, every other line backwards. The
        /// move from one stretch to the next is sewn straight when it stays inside the region, and
        /// is a jump otherwise.
        /// </summary>
        private void SewCrossLines(GraphicsPath region, List<MotifStitch.line> crossline)
        {
            for (int i = 0; i < crossline.Count; i++)
            {
                List<PointF> knots = new List<PointF>(crossline[i].cut_knots);
                // Odd lines run backwards, and reversing keeps the pairs whole: [a, b, c, d]
                // becomes [d, c, b, a], sewn d→c and then b→a.
                if (i % 2 == 1) knots.Reverse();
                for (int k = 1; k < knots.Count; k += 2)
                {
                    List<clsStitchPoint> run = clsFunction.ConvertToStitchPoints(
                        clsFunction.funRunningPathForLine(clsFunction.RunningStep, new PointF[] { knots[k - 1], knots[k] }, false, false));
                    if (Stitch_Points2.Count == 0)
                    {
                        Stitch_Points2.AddRange(run);
                        continue;
                    }
                    PointF from = Stitch_Points2[Stitch_Points2.Count - 1].Pt;
                    // A move that stays inside is sewn as running stitches before the stretch;
                    // otherwise the stretch is appended with the flag set to true, the jump of the
                    // summary.
                    if (IsInside(region, from, knots[k - 1]))
                    {
                        List<clsStitchPoint> move = clsFunction.ConvertToStitchPoints(
                            clsFunction.funRunningPathForLine(clsFunction.RunningStep, new PointF[] { from, knots[k - 1] }, false, false));
                        Stitch_Points2 = clsFunction.PointsAppend(Stitch_Points2, move, false);
                        Stitch_Points2 = clsFunction.PointsAppend(Stitch_Points2, run, false);
                    }
                    else
                        Stitch_Points2 = clsFunction.PointsAppend(Stitch_Points2, run, true);
                }
            }
        }

        //兩點連線是否在區域內(每1像素檢查一次)
        private bool IsInside(GraphicsPath region, PointF P1, PointF P2)
        {
            double d = clsFunction.GetTwoPointDistance(P1, P2);
            // Interior samples are about a pixel apart, with the ends excluded: d = 3.4 gives n =
            // 4 and tests r = 0.25, 0.5 and 0.75; for two equal points only the midpoint is
            // tested.
            int n = Math.Max(2, (int)Math.Ceiling(d));
            for (int i = 1; i < n; i++)
            {
                float r = (float)i / n;
                if (!region.IsVisible(P1.X + (P2.X - P1.X) * r, P1.Y + (P2.Y - P1.Y) * r)) return false;
            }
            return true;
        }
    }
}
