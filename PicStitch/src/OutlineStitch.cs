/*
 * Holds one outline stitch object: thread identity and colour, the control points of its path,
 * linked control points, a stitch type and the generated stitch points. The constructor copies the
 * points and marks the path closed when its first and last points coincide. GenStitches is virtual
 * and returns an empty string here, so subclasses produce the actual stitch output.
 */
using System;
using System.Collections.Generic;
using CommonLib;
using static CommonLib.ZH_StitchGlobal;
using System.Drawing;

namespace PicStitch
{
    public class OutlineStitch : IDisposable
    {
        public string BrandName = "";
        public string ColorName = "";
        public string ColorNo = "";
        public Color LineColor = Color.Empty;
        public bool blnUnderlay = false;
        public PointF BeginP = PointF.Empty;
        public PointF EndP = PointF.Empty;
        public int ObjectID = -1;

        public List<PointF> CPs = new List<PointF>(); //points of path
        public bool CP_closestate = false;
        public List<List<ControlPoint>> Link_CPs = new List<List<ControlPoint>>();
        internal LineStitchOptionType StitchType = LineStitchOptionType.NONE;
        public List<PointF> Stitch_Points = new List<PointF>();

        public OutlineStitch() { }

        public OutlineStitch(List<PointF> cps, LineStitchOptionType stitchtype)
        {
            CPs = new List<PointF>(cps);
            // The list must hold at least one point, since indexing an empty list throws
            // ArgumentOutOfRangeException.
            if (clsFunction.IsTheSamePoint(cps[0], cps[cps.Count - 1], "")) CP_closestate = true;
            else CP_closestate = false;
            StitchType = stitchtype;
        }

        public virtual void Dispose()
        {
            CPs.Clear();
            Stitch_Points.Clear();
        }

        /// <summary>
        /// Returns an empty string unless a subclass overrides it.
        /// </summary>
        public virtual string GenStitches()
        {
            string retSTR = "";
            return retSTR;
        }
    }
}
