/*
 * Defines a rhombus as a shapePolygon subclass that adds only constructors and Clone; Clone
 * returns a new rhombus carrying this one's copied properties.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace WorkSystem
{
    public class shapeRhombus : shapePolygon
    {
        public shapeRhombus()
        {
            Initialize();
        }

        public shapeRhombus(System.Collections.Generic.List<System.Drawing.PointF> pointList, System.Drawing.Color lineColor, System.Drawing.Color fillColor, bool filled, int lineWidth)
        {
            Initialize();

            CreatePoints(pointList);

            this.PenColor = lineColor;
            this.FillColor = fillColor;
            this.Filled = filled;
            this.PenWidth = lineWidth;
            // Computed last, from PointList as it stands after CreatePoints, so the bounds match
            // the points just built rather than an empty list.
            SizeRectangle = GetSizeRectangle(this.PointList);
        }

        #region GrahicShape

        public override GraphicShape Clone()
        {
            shapeRhombus MySquare = new shapeRhombus();
            MySquare.CopyProperty(this);
            return MySquare;
        }

        #endregion

    }
}
