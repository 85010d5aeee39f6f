/*
 * Defines a second shield as a shapeHeart subclass; the constructor fills points, colours and
 * width, and Clone keeps the concrete type.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace WorkSystem
{
    public class shapeShield2 : shapeHeart
    {
        public shapeShield2()
        {
            Initialize();
        }

        public shapeShield2(System.Collections.Generic.List<System.Drawing.PointF> pointList, System.Drawing.Color lineColor, System.Drawing.Color fillColor, bool filled, int lineWidth)
        {
            Initialize();

            CreatePoints(pointList);

            this.PenColor = lineColor;
            this.FillColor = fillColor;
            this.Filled = filled;
            this.PenWidth = lineWidth;
            // Must follow CreatePoints, since the bounds are read from the list that call
            // produces; calling it first would measure stale or empty points.
            SizeRectangle = GetSizeRectangle(this.PointList);
        }

        #region GrahicShape

        public override GraphicShape Clone()
        {
            shapeShield2 MySquare = new shapeShield2();
            MySquare.CopyProperty(this);
            return MySquare;
        }

        #endregion

    }
}
