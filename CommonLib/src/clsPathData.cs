using System.Collections.Generic;
using System.Drawing;

namespace CommonLib
{
    /// <summary>
    /// One edge (outline) of a stitch object: its points and how they are joined. Stored as the
    /// path type (Int16), the point count and the points.
    /// </summary>
    public class clsPathData
    {
        public ZH_StitchGlobal.VectorPathType PathType;
        public List<PointF> PointList;

        public clsPathData()
        {
            PathType = ZH_StitchGlobal.VectorPathType.None;
            PointList = new List<PointF>();
        }
    }
}
