/*
 * Turns a bitmap into Bézier control-point lists. ColorBlocks builds blocks from a copy of the
 * image for the given colours, with optional thinning, and vectorizes them. Each control-point
 * path of each block is converted to PointF and reduced with clsFunction.PointsReduceForBeziers,
 * giving one output list per path.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using CommonLib;

namespace PicStitch
{
    public class clsBCGenerator
    {
        private Bitmap srcImage;
        private ColorBlocks CBs;

        public List<List<PointF>> CreateBezierCurves(Bitmap bmp, List<Color> CR, bool blnthinning)
        {
            List<List<PointF>> lst_BezierCurves = new List<List<PointF>>();

            try
            {
                // Any ColorBlocks left from an earlier call is disposed first. The one built here
                // is disposed before returning, while the copied bitmap stays in srcImage.
                if (CBs != null)
                    CBs.Dispose();

                CBs = null;
                srcImage = new Bitmap(bmp.Clone() as Bitmap);

                CBs = new ColorBlocks(srcImage, CR, blnthinning);
                CBs.Vectorized();


                for (int i = 0; i < CBs.Blocks.Count; i++)
                {
                    for (int j = 0; j < CBs.Blocks[i].CPs.Count; j++)
                    {
                        List<PointF> Line_Bezier;
                        Line_Bezier = clsFunction.ConvertToPointFList(CBs.Blocks[i].CPs[j]);
                        Line_Bezier = clsFunction.PointsReduceForBeziers(Line_Bezier);
                        lst_BezierCurves.Add(new List<PointF>(Line_Bezier));
                    }
                }

                if (CBs != null)
                    CBs.Dispose();

                CBs = null;

                return lst_BezierCurves;
            }
            catch(Exception ex)
            {
                // Errors are rethrown wrapped, keeping the message and carrying the caught
                // exception as the inner one.
                throw new Exception(ex.Message,ex);
            }
        }
    }
}
