/*
 * Holds a single float point with an integer corner tag and an index, and answers three questions
 * about it: whether a position hits a square around it, whether it lies in the box spanned by two
 * other points, and whether it matches a position exactly. Constructors accept PointF, float or
 * int pairs, optionally with the tag.
 */
using System.Drawing;

namespace PicStitch
{
    /// <summary>
    /// ControlPoint.CornerType: 0 = no corner, above 0 = a corner point.
    /// </summary>
    public enum PointCornerType
    {
        NONCORNER = 0
    }

    public class ControlPoint
    {
        public float x, y;
        /// <summary>
        /// within accepts positions inclusively within PT_SIZE on both axes, so the point (10,10)
        /// accepts (6,14) but not (5,10).
        /// </summary>
        public int PT_SIZE = 4; //this the actual radius about the c, or middle, for a rectangle
        public int CornerType = 0;
        public int PE_idx = -1;

        public ControlPoint(PointF p)
        {
            x = p.X;
            y = p.Y;
        }
        public ControlPoint(float a, float b)
        {
            x = a; y = b;
        }
        public ControlPoint(int a, int b)
        {
            x = a; y = b;
        }
        public ControlPoint(float a, float b, int type)
        {
            x = a; y = b;
            CornerType = type;
        }
        public ControlPoint(int a, int b, int type)
        {
            x = a; y = b;
            CornerType = type;
        }
        public ControlPoint(PointF p, int type)
        {
            x = p.X;
            y = p.Y;
            CornerType = type;
        }
        public bool within(int xi, int yi)
        {
            if (xi >= x - PT_SIZE && yi >= y - PT_SIZE && xi <= x + PT_SIZE && yi <= y + PT_SIZE) return true;
            else return false;
        }
        public bool within(float xi, float yi)
        {
            if (xi >= x - PT_SIZE && yi >= y - PT_SIZE && xi <= x + PT_SIZE && yi <= y + PT_SIZE) return true;
            else return false;
        }
        /// <summary>
        /// Each axis range is half-open, including the smaller end and excluding the larger,
        /// whatever the order of a and b; when a and b share a coordinate, this point must equal
        /// it. For example, with a.x=2 and b.x=5, x=2 passes and x=5 fails.
        /// </summary>
        public bool between(ControlPoint a, ControlPoint b)
        {
            bool xT, yT;
            xT = yT = false;

            //X coordinate
            if      (a.x < b.x) xT = x >= a.x && x < b.x;
            else if (a.x > b.x) xT = x >= b.x && x < a.x;
            else if (x == b.x) xT = true;

            //Y coordinate
            if      (a.y < b.y) yT = y >= a.y && y < b.y;
            else if (a.y > b.y) yT = y >= b.y && y < a.y;
            else if (y == b.y) yT = true;
            
            if (xT & yT) return true;
            else return false;
        }
        /// <summary>
        /// Compares floats exactly, with no tolerance.
        /// </summary>
        public bool equal(float xi, float yi)
        {
            if (xi == x && yi == y) return true;
            else return false;
        }
        public bool equal(int xi, int yi)
        {
            if (xi == x && yi == y) return true;
            else return false;
        }
    }
}
