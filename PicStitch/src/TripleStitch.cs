/*
 * Generates a triple-stitch path along a curve given as a list of control points. GenStitches
 * clears Stitch_Points and then builds the new path. The path is turned into evenly spaced running
 * points, and each gap between points is sewn forward, back and forward again. For a closed curve,
 * the control points are first rotated so the curve starts at BeginP. For an open curve, they may
 * be reversed, and running stitches join BeginP and EndP to the ends of the triple path.
 */
using System.Collections.Generic;
using System.Drawing;
using static CommonLib.ZH_StitchGlobal;

namespace PicStitch
{
    public class TripleStitch : OutlineStitch
    {
        public double LineTripleStitchLength
        {
            get { return clsFunction.ConvertToMM(SB_TL); }
            set { SB_TL = clsFunction.ConvertToPixel(value); }
        }
        /// <summary>
        /// Spacing in pixels, held behind LineTripleStitchLength. The getter and setter convert it
        /// with ConvertToMM and ConvertToPixel.
        /// </summary>
        internal double SB_TL = clsFunction.ConvertToPixel(20.0);   //縫紉針趟縫長度

        public TripleStitch() { }
        public TripleStitch(List<PointF> cps, LineStitchOptionType stitchtype) : base(cps, stitchtype) { }
        public override void Dispose()
        {
            base.Dispose();
        }
        
        /// <summary>
        /// Stitch_Points is cleared first, so each call replaces the earlier result. The returned
        /// string is always empty.
        /// </summary>
        public override string GenStitches()
        {
            Stitch_Points.Clear();
            GenTripleStitchPath();
            return "";
        }
        private void GenTripleStitchPath()
        {
            int index;
            float rate;
            // Any exception is swallowed. Stitch_Points then keeps whatever was appended before
            // the failure.
            try
            {
                // Rounds the spacing to one decimal through text, for example 75.63 becomes 75.6.
                float offset = System.Convert.ToSingle(SB_TL.ToString("0.0"));
                if (BeginP != PointF.Empty)
                {
                    if (clsFunction.GetLocationOnBC_Point(CPs, BeginP,out index,out rate))
                    {                       
                        // Rotates the closed curve to start at BeginP. The cubic segment holding
                        // BeginP is split at rate, and the rest is reordered around the split.
                        if (CP_closestate)  //閉鎖
                        {
                            PointF[] array = new PointF[4];
                            PointF[] array2 = new PointF[7];
                            array[0] = new PointF(CPs[index].X, CPs[index].Y);
                            array[1] = new PointF(CPs[index + 1].X, CPs[index + 1].Y);
                            array[2] = new PointF(CPs[index + 2].X, CPs[index + 2].Y);
                            array[3] = new PointF(CPs[index + 3].X, CPs[index + 3].Y);
                            // The seven returned points form two cubic halves that share point 3,
                            // the split point. Points 0 to 3 are the first half and points 3 to 6
                            // are the second.
                            array2 = clsFunction.GenSplitBezierCurves(array, rate).ToArray();
                            List<PointF> list5 = new List<PointF>();
                            for (int i = 3; i <= 6; i++)
                            {
                                list5.Add(new PointF(array2[i].X, array2[i].Y));
                            }
                            for (int j = index + 4; j < CPs.Count; j++)
                            {
                                list5.Add(new PointF(CPs[j].X, CPs[j].Y));
                            }
                            // Starts at 1 so CPs[0] is skipped. The closed curve already returns
                            // to it through the last control point.
                            for (int k = 1; k <= index; k++)
                            {
                                list5.Add(new PointF(CPs[k].X, CPs[k].Y));
                            }
                            // Ends on the split point, so the rebuilt curve both starts and ends
                            // at BeginP. With 7 points and index 3, the result has 4+0+3+3 = 10
                            // points, which is three segments.
                            for (int l = 1; l <= 3; l++)
                            {
                                list5.Add(new PointF(array2[l].X, array2[l].Y));
                            }                            
                            CPs = new List<PointF>(list5);
                        }
                        else
                        {
                            // If reaching BeginP from CPs[0] takes more running points than
                            // reaching the last point does, the curve is reversed.
                            List<PointF> list = clsFunction.OutlineRunning(CPs[0], BeginP, offset, CPs);
                            List<PointF> list2 = clsFunction.OutlineRunning(BeginP, CPs[CPs.Count-1],  offset, CPs);                         
                            if (list.Count > list2.Count)
                            {
                                CPs.Reverse();
                            }
                        }
                    }
                }
                List<PointF> list3 = clsFunction.funRunningPath(offset, CPs.ToArray());
                if (list3.Count > 0)
                {
                    List<PointF> list6 = new List<PointF>();
                    PointF point3 = list3[0];
                    list6.Add(new PointF(point3.X, point3.Y));
                    // Each step adds next, previous, next. For example, A,B,C becomes
                    // A,B,A,B,C,B,C, so n points give 1+3(n-1).
                    for (int m = 1; m < list3.Count; m++)
                    {
                        PointF point = list3[m];
                        list6.Add(new PointF(point.X, point.Y));
                        list6.Add(new PointF(point3.X, point3.Y));
                        list6.Add(new PointF(point.X, point.Y));
                        point3 = new PointF(point.X, point.Y);
                    }
                    // A closed curve already starts at BeginP, so only open curves get a lead-in
                    // run from BeginP.
                    if (!CP_closestate)
                    {
                        PointF point2 = list6[0];
                        if (BeginP != PointF.Empty && (point2.X != BeginP.X || point2.Y != BeginP.Y))
                        {
                            if (clsFunction.GetLocationOnBC_Point(CPs, BeginP, out index, out rate))
                            {
                                List<PointF> list5 = clsFunction.OutlineRunning(BeginP, point2, offset, CPs);
                                Stitch_Points = clsFunction.PointsAppend(Stitch_Points, list5);
                            }
                        }
                    }
                    Stitch_Points = clsFunction.PointsAppend(Stitch_Points, list6);                    
                    PointF point4 = list6[list6.Count - 1];
                    // If the path ends away from EndP, running stitches from the last point to
                    // EndP are appended.
                    if (EndP != PointF.Empty && (point4.X != EndP.X || point4.Y != EndP.Y))
                    {
                        if (clsFunction.GetLocationOnBC_Point(CPs, EndP, out index, out rate))
                        {
                            List<PointF> list5 = clsFunction.OutlineRunning(point4, EndP, offset, CPs);
                            Stitch_Points = clsFunction.PointsAppend(Stitch_Points, list5);
                        }
                    }
                }
            }
            catch
            {

            }
        }
    }
}
