/*
 * Generates outline underlay stitches for one shape. The constructor converts width, stitch length
 * and gauge to pixels; GenStitches or GenStitchesByBCOffset then stores the shape's data in the
 * inherited lists and runs a generation pass. A region narrower than half a gauge yields nothing.
 * One no wider than a gauge yields a single running stitch along the path. Wider regions are
 * shrunk step by step into pairs of offset rows, one row on each side of the path, which
 * funMergeUnderlay chains into Stitch_Points before the whole sequence is reversed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace PicStitch
{
    /// <summary>
    /// outline underlay
    /// </summary>
    public class Underlay_Outline : UnderlayStitch
    {
        public double Underlay_RegionWidth;//Region Width
        public double Underlay_L;//Stitch lenght between needle penetrations
        public double Underlay_G;//Gauge / space between rows

        public List<List<PointF>> OS_CPs1 = new List<List<PointF>>();
        public List<List<PointF>> OS_CPs2 = new List<List<PointF>>();

        public Underlay_Outline(string brandname, string colorname, string colorno, Color stitchcolor, double RegionWidth, double Length, double Gaugh)
        {
            this.BrandName = brandname;
            this.ColorName = colorname;
            this.ColorNo = colorno;
            this.StitchColor = stitchcolor;
            // Each input is multiplied by 10 and then converted, so width, length and gauge share
            // the same pixel units in the comparisons below.
            this.Underlay_RegionWidth = clsFunction.ConvertToPixel(RegionWidth * 10);
            this.Underlay_L = clsFunction.ConvertToPixel(Length * 10);
            this.Underlay_G = clsFunction.ConvertToPixel(Gaugh * 10);
        }

        public override void Dispose()
        {
            base.Dispose();
        }

        /// <summary>
        /// Replaces cpoints, CPs and CP_closestate with single-entry lists holding copies of the
        /// input, so the later CPs[0] and CP_closestate[0] reads refer to this shape. Stitch_Points
        /// is not cleared, so new points are appended to whatever it already holds. Always returns
        /// an empty string.
        /// </summary>
        public override string GenStitches(List<ControlPoint> cntpoints, List<PointF> cps, bool cp_closestate)
        {
            this.cpoints = new List<List<ControlPoint>>();
            this.cpoints.Add(new List<ControlPoint>(cntpoints));
            this.CPs = new List<List<PointF>>();
            this.CPs.Add(new List<PointF>(cps));
            this.CP_closestate = new List<bool>();
            this.CP_closestate.Add(cp_closestate);

            this.GenUnderlayStitchSteps(cntpoints);

            return "";
        }

        /// <summary>
        /// Same setup as GenStitches, but the pass uses the offset overload that returns each side
        /// as a list of control-point segments.
        /// </summary>
        public string GenStitchesByBCOffset(List<ControlPoint> cntpoints, List<PointF> cps, bool cp_closestate)
        {
            this.cpoints = new List<List<ControlPoint>>();
            this.cpoints.Add(new List<ControlPoint>(cntpoints));
            this.CPs = new List<List<PointF>>();
            this.CPs.Add(new List<PointF>(cps));
            this.CP_closestate = new List<bool>();
            this.CP_closestate.Add(cp_closestate);

            this.GenUnderlayStitchStepsByBCOffset(cntpoints);

            return "";
        }

        private void GenUnderlayStitchSteps(List<ControlPoint> cntpoints)
        {
            try
            {

                float Gaugh = Convert.ToSingle(this.Underlay_G);
                float Gaugh2 = Convert.ToSingle(this.Underlay_G * 2);

                List<List<PointF>> OS_CPs11 = new List<List<PointF>>();
                List<List<PointF>> OS_CPs22 = new List<List<PointF>>();
                List<PointF> tempCPs = new List<PointF>();

                float RegionWidth = Convert.ToSingle(this.Underlay_RegionWidth);

                // Widths below half a gauge leave Stitch_Points untouched.
                if (RegionWidth < Gaugh / 2)
                    return;//region width is smaller than half of gaugh

                if (RegionWidth <= Gaugh)
                {
                    // A width between half a gauge and one gauge gets one running stitch along the
                    // stored path, at stitch length L.
                    tempCPs = clsFunction.funRunningPath(Convert.ToSingle(this.Underlay_L), CPs[0].ToArray());
                    for (int i = 0; i < tempCPs.Count; i++)
                        this.Stitch_Points.Add(new PointF(tempCPs[i].X, tempCPs[i].Y));
                }
                else
                {
                    bool first = true;
                    while (true)
                    {
                        // Example: width 10 and gauge 3 give 7 on the first step (offset 3.5 per
                        // side), then 1 (offset 0.5), then -5, which ends the loop. Rows on one
                        // side are therefore one gauge apart, and the outermost row sits half a
                        // gauge inside each edge.
                        if (first) RegionWidth -= Gaugh;
                        else RegionWidth -= Gaugh2;

                        if (RegionWidth <= 0) break;
                        first = false;

                        List<PointF> cps1 = new List<PointF>();
                        List<PointF> cps2 = new List<PointF>();

                        // If offsets cannot be built for this width, the step adds no row to
                        // either side, so OS_CPs11 and OS_CPs22 stay paired index for index.
                        if (!clsFunction.funStitchPath_GenOffsetCurves(cntpoints,
                            RegionWidth / 2, this.CP_closestate[0], ref cps1, ref cps2))
                            continue;

                        tempCPs = clsFunction.funRunningPathForLine(Convert.ToSingle(this.Underlay_L), cps1.ToArray(), false, false);
                        OS_CPs11.Add(tempCPs);

                        tempCPs = clsFunction.funRunningPathForLine(Convert.ToSingle(this.Underlay_L), cps2.ToArray(), false, false);
                        OS_CPs22.Add(tempCPs);
                    }

                    this.funMergeUnderlay(OS_CPs11, OS_CPs22);

                }

                // The merged order is inverted, so stitching starts from the last point appended.
                this.Stitch_Points.Reverse();

            }
            catch (Exception ex)
            {
                // Any failure is rethrown with the method name prefixed to its message.
                throw new Exception("GenUnderlayStitchSteps:" + ex.Message);
            }
        }

        private void GenUnderlayStitchStepsByBCOffset(List<ControlPoint> cntpoints)
        {
            try
            {

                float Gaugh = Convert.ToSingle(this.Underlay_G);
                float Gaugh2 = Convert.ToSingle(this.Underlay_G * 2);

                List<List<PointF>> OS_CPs11 = new List<List<PointF>>();
                List<List<PointF>> OS_CPs22 = new List<List<PointF>>();
                List<PointF> tempCPs = new List<PointF>();

                float RegionWidth = Convert.ToSingle(this.Underlay_RegionWidth);

                if (RegionWidth < Gaugh / 2)
                    return;//region width is smaller than half of gaugh

                if (RegionWidth <= Gaugh)
                {
                    tempCPs = clsFunction.funRunningPath(Convert.ToSingle(this.Underlay_L), CPs[0].ToArray());
                    for (int i = 0; i < tempCPs.Count; i++)
                        this.Stitch_Points.Add(new PointF(tempCPs[i].X, tempCPs[i].Y));
                }
                else
                {
                    bool first = true;
                    while (true)
                    {
                        if (first) RegionWidth -= Gaugh;
                        else RegionWidth -= Gaugh2;

                        if (RegionWidth <= 0) break;
                        first = false;

                        List<List<ControlPoint>> cps1 = new List<List<ControlPoint>>();
                        List<List<ControlPoint>> cps2 = new List<List<ControlPoint>>();

                        // The return value is not checked here. Each side can come back as several
                        // segments.
                        clsFunction.funStitchPath_GenOffsetCurves(cntpoints,
                            RegionWidth / 2, ref cps1, ref cps2);

                        tempCPs = new List<PointF>();
                        // Every segment is turned into a running stitch of length L, and the
                        // results are joined into one row for that offset step.
                        for (int j = 0; j < cps1.Count; j++)
                            tempCPs = clsFunction.PointsAppend(
                                tempCPs,
                                clsFunction.funRunningPath(Convert.ToSingle(this.Underlay_L), cps1[j].ToArray())
                                );
                        OS_CPs11.Add(tempCPs);

                        tempCPs = new List<PointF>();
                        for (int j = 0; j < cps2.Count; j++)
                            tempCPs = clsFunction.PointsAppend(
                                tempCPs,
                                clsFunction.funRunningPath(Convert.ToSingle(this.Underlay_L), cps2[j].ToArray())
                                );
                        OS_CPs22.Add(tempCPs);
                    }

                    this.funMergeUnderlay(OS_CPs11, OS_CPs22);

                }

                this.Stitch_Points.Reverse();

            }
            catch (Exception ex)
            {
                throw new Exception("GenUnderlayStitchStepsByBCOffset:" + ex.Message);
            }
        }

        /// <summary>
        /// The rows are stitched in a serpentine order. Side-one rows run from the outermost
        /// inward, and their directions alternate forward, reversed, forward.
        /// </summary>
        private void funMergeUnderlay(List<List<PointF>> OS_CPs1, List<List<PointF>> OS_CPs2)
        {
            int i;
            bool rev = false;
            //1
            for (i = 0; i < OS_CPs1.Count; i++)
            {

                if (rev == false)
                    rev = true;
                else
                {
                    // Reversing this row in place changes the caller's list, so later reads of it
                    // see the new direction.
                    OS_CPs1[i].Reverse();
                    rev = false;
                }
                this.Stitch_Points = clsFunction.PointsAppend(this.Stitch_Points, OS_CPs1[i]);
            }
            //2
            OS_CPs2.Reverse();
            for (i = 0; i < OS_CPs2.Count; i++)
            {

                // rev carries over from the first loop, so the direction keeps alternating across
                // the change of side. With three rows per side, side two gets reversed, forward,
                // reversed.
                if (rev == false)
                    rev = true;
                else
                {
                    OS_CPs2[i].Reverse();
                    rev = false;
                }
                this.Stitch_Points = clsFunction.PointsAppend(this.Stitch_Points, OS_CPs2[i]);
            }
        }
    }
}
