/*
 * Plain data holders for an index with an integer used flag, a point with two indexed points, and
 * a point with a break flag.
 */
using System.Drawing;

namespace TextProcess
{
    public class clsSKLine
    {
        public int SKLineIdx;
        public int bUsed;
    }

    public class clsSKInterData
    {
        public PointF SkIntersecPt;
        public int SKLineIdx1;
        public PointF InterPt1;
        public int SKLineIdx2;
        public PointF InterPt2;
    }

    public class clsSKData
    {
        public PointF Pt;
        public bool bBreak;
    }
}
