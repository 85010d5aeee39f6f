/*
 * Defines a shield as a shapeHeart subclass whose full constructor builds points from the given
 * list, applies pen and fill settings, then computes the bounds.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace WorkSystem
{
    public class shapeShield1 : shapeHeart
    {
        public shapeShield1()
        {
            Initialize();
        }

        public shapeShield1(System.Collections.Generic.List<System.Drawing.PointF> pointList, System.Drawing.Color lineColor, System.Drawing.Color fillColor, bool filled, int lineWidth)
        {
            Initialize();

            CreatePoints(pointList);

            this.PenColor = lineColor;
            this.FillColor = fillColor;
            this.Filled = filled;
            this.PenWidth = lineWidth;
            SizeRectangle = GetSizeRectangle(this.PointList);
        }

        #region GrahicShape

        public override GraphicShape Clone()
        {
            // Creating the concrete type keeps a clone a shapeShield1, not a plain shapeHeart,
            // before CopyProperty copies this shape's state into it.
            shapeShield1 MySquare = new shapeShield1();
            MySquare.CopyProperty(this);
            return MySquare;
        }

        #endregion

    }
}
