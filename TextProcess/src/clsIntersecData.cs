/*
 * Records one skeleton junction pixel and how many branches meet there.
 */
using System.Drawing;

namespace TextProcess
{
    public class clsIntersecData
    {
        public Point InterPoint;
        public int BranchNum;
    }
}
