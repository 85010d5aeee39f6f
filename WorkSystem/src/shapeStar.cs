/*
 * Defines a star as a shapePolygon subclass with no drawing code of its own; its constructors set
 * up points and style, and Clone copies it.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace WorkSystem
{
    public class shapeStar : shapePolygon
    {
        public shapeStar()
        {
            Initialize();
        }

        public shapeStar(System.Collections.Generic.List<System.Drawing.PointF> pointList, System.Drawing.Color lineColor, System.Drawing.Color fillColor, bool filled, int lineWidth)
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
            // Building a fresh shapeStar and then copying properties keeps the clone's concrete
            // type, so callers holding a GraphicShape still get a star.
            shapeStar MySquare = new shapeStar();
            MySquare.CopyProperty(this);
            return MySquare;
        }

        #endregion
    }
}
