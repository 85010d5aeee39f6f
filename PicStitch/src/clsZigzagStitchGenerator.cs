/*
 * Builds zigzag stitch point lists for a vector path through ZigzagStitch. Both methods convert a
 * LINE path to Bézier control points first, then set density, width and underlay. They return the
 * underlay stitches, when any were made, followed by the zigzag stitches, and differ only in
 * calling GenStitches or GenStitchesByBCOffset.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CommonLib;


namespace PicStitch
{
    public class clsZigzagStitchGenerator
    {
        public static List<PointF> GenZigzagStitch(ZH_StitchGlobal.VectorPathType PathType, List<PointF> cps, float Density, float Width, bool Underlay)
        {
            List<PointF> Stitch = new List<PointF>();

            try
            {
                List<PointF> Line_Bezier = new List<PointF>();

                if(PathType == ZH_StitchGlobal.VectorPathType.LINE)
                    Line_Bezier = clsFunction.ConvertToBezierCurves(PathType, cps);
                else
                    Line_Bezier = new List<PointF>(cps);

                ZigzagStitch ZIGZAG = new ZigzagStitch(Line_Bezier, ZH_StitchGlobal.LineStitchOptionType.ZigZag);
                ZIGZAG.LineZigDensity = Density;
                ZIGZAG.LineZigWidth = Width;
                ZIGZAG.blnUnderlay = Underlay;

                ZIGZAG.GenStitches();

                // Underlay points come first so they precede the zigzag points in the returned
                // list.
                if (ZIGZAG.UnderlayStitchObject != null && ZIGZAG.UnderlayStitchObject.Stitch_Points.Count > 0)
                    Stitch = ZIGZAG.UnderlayStitchObject.Stitch_Points;
                    
                //Append ZIGZAG
                Stitch = clsFunction.PointsAppend(Stitch, ZIGZAG.Stitch_Points);

                return Stitch;
            }
            catch
            {
                // On any error the list built so far is returned, which may be empty or hold only
                // the underlay, so no exception reaches the caller.
                return Stitch;
            }
        }

        /// <summary>
        /// Same steps as GenZigzagStitch, except the stitches come from GenStitchesByBCOffset.
        /// </summary>
        public static List<PointF> GenZigzagStitchByBCOffset(ZH_StitchGlobal.VectorPathType PathType, List<PointF> cps, float Density, float Width, bool Underlay)
        {
            List<PointF> Stitch = new List<PointF>();

            try
            {
                List<PointF> Line_Bezier = new List<PointF>();

                if (PathType == ZH_StitchGlobal.VectorPathType.LINE)
                    Line_Bezier = clsFunction.ConvertToBezierCurves(PathType, cps);
                else
                    Line_Bezier = new List<PointF>(cps);

                ZigzagStitch ZIGZAG = new ZigzagStitch(Line_Bezier, ZH_StitchGlobal.LineStitchOptionType.ZigZag);
                ZIGZAG.LineZigDensity = Density;
                ZIGZAG.LineZigWidth = Width;
                ZIGZAG.blnUnderlay = Underlay;
                ZIGZAG.GenStitchesByBCOffset();

                if (ZIGZAG.UnderlayStitchObject != null && ZIGZAG.UnderlayStitchObject.Stitch_Points.Count > 0)
                    Stitch = ZIGZAG.UnderlayStitchObject.Stitch_Points;
                    
                //Append ZIGZAG
                Stitch = clsFunction.PointsAppend(Stitch, ZIGZAG.Stitch_Points);

                return Stitch;
            }
            catch
            {
                return Stitch;
            }
        }
    }
}
