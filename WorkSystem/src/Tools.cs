using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace WorkSystem
{
    /// <summary>
    /// Base of the drawing tools. The default mouse down records the left press point in data
    /// coordinates (grid snapped when the work area snaps), which the drag tools read in their own
    /// move and up handlers. The preset-shape tools keep a template in _pointList that lies up
    /// and left of (0,0); GetPtsBound stores that template so that MovePoints can slide it under
    /// the pointer and GetInitPts can hand it back for scaling.
    /// </summary>
    abstract class Tools : GraphicTool
    {
        /// <summary>
        /// Set by a left press and cleared by the tool once the shape is made.
        /// </summary>
        protected bool bMouseDown = false;

        /// <summary>
        /// Point of the last left press in data coordinates.
        /// </summary>
        protected PointF MouseDownPt = new PointF(0, 0);

        /// <summary>
        /// Preset template (or, after MovePoints, the template moved under the pointer).
        /// </summary>
        protected List<PointF> _pointList = new List<PointF>();

        // Template as it was when GetPtsBound ran; its right/bottom edge is at (0,0).
        private List<PointF> _initPointList = new List<PointF>();

        private RectangleF _ptsBound = new RectangleF(0, 0, 0, 0);

        protected Tools()
        {
        }

        /// <summary>
        /// Bounds of the template stored by GetPtsBound.
        /// </summary>
        public RectangleF PtsBound
        {
            get { return _ptsBound; }
        }

        public override void OnMouseDown(WorkArea WA, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                bMouseDown = true;
                MouseDownPt = WA.ScreenPtToDataPt(new PointF(e.X, e.Y), WA.GridSnap);
            }
        }

        /// <summary>
        /// Stores the template in _pointList and returns its bounds. The tools call it in their
        /// constructors, right after the template is built.
        /// </summary>
        public RectangleF GetPtsBound()
        {
            _initPointList = new List<PointF>(_pointList);

            if (_pointList.Count == 0)
            {
                _ptsBound = new RectangleF(0, 0, 0, 0);
                return _ptsBound;
            }

            float minX = _pointList[0].X, maxX = _pointList[0].X;
            float minY = _pointList[0].Y, maxY = _pointList[0].Y;
            foreach (PointF pt in _pointList)
            {
                if (pt.X < minX) minX = pt.X;
                if (pt.X > maxX) maxX = pt.X;
                if (pt.Y < minY) minY = pt.Y;
                if (pt.Y > maxY) maxY = pt.Y;
            }
            _ptsBound = new RectangleF(minX, minY, maxX - minX, maxY - minY);
            return _ptsBound;
        }

        /// <summary>
        /// A copy of the stored template, so the caller may change it freely.
        /// </summary>
        public List<PointF> GetInitPts()
        {
            return new List<PointF>(_initPointList);
        }

        /// <summary>
        /// Puts the template at Pt: every stored point is shifted by Pt, so the template's
        /// right/bottom corner follows the pointer.
        /// </summary>
        public void MovePoints(PointF Pt)
        {
            _pointList.Clear();
            foreach (PointF pt in _initPointList)
            {
                _pointList.Add(new PointF(pt.X + Pt.X, pt.Y + Pt.Y));
            }
        }

        /// <summary>
        /// Gives the shape a free ID and adds it to the design. GraphicsList.Add puts it at index
        /// 0 of the design list, where the multi-point tools look for the shape being drawn.
        /// </summary>
        protected void AddNewObject(WorkArea WA, GraphicShape obj)
        {
            obj.ID = WA.GraphicsData.GetAvailableID();
            WA.GraphicsData.Add(obj);
        }
    }
}
