/*
 * Plain data holders: clsApPoint records a point, two line endpoints, a corner flag, a cosine
 * value and a part index, and clsApartData gathers such points into a nested list and a flat list.
 */
using System.Collections.Generic;
using System.Drawing;

namespace TextProcess
{
    public class clsApPoint
    {
        public PointF Pt;
        public PointF LineP1;
        public PointF LineP2;
        public bool bCorner;
        public double CosValue;
        public int PartIdx;
    }

    public class clsApartData
    {
        public PointF SkIntersecPt;
        public float Radius;
        public int BranchNum;
        
        public List<List<clsApPoint>> InterDataList;
        //strictly list of points
        public List<clsApPoint> CutPoints;
        public int CornerCount;
        /// <summary>
        /// Both lists start empty so callers can add to them at once; SkIntersecPt and BranchNum
        /// keep their default values.
        /// </summary>
        public clsApartData()
        {
            Radius = 0;
            CornerCount = 0;            
            CutPoints = new List<clsApPoint>();            

            InterDataList = new List<List<clsApPoint>>();
        }
    }
}
