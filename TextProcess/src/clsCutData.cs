/*
 * Plain data holders: clsCutData pairs two points, each with a part index, direction and link
 * value, and clsSameCut pairs two cut indices.
 */
using System.Drawing;

namespace TextProcess
{
    public class clsCutData
    {   
        public int APDataIdx;
        
        public PointF P1;
        public int P1PartIdx;
        public int P1Link;
        public int P1Dir;

        public PointF P2;
        public int P2PartIdx;
        public int P2Dir;
        public int P2Link;
    }

    public class clsSameCut
    {
        public int CutIdx1;
        public int CutIdx2;
    }

}
