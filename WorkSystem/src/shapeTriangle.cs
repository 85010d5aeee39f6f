/*
 * Models a triangle as a polygon shape: the full constructor sets defaults, takes the points and
 * drawing style, then derives the size rectangle from PointList; Clone copies this shape's
 * properties onto a new triangle.
 */
using System.Collections.Generic;
using System.Drawing;

namespace WorkSystem
{
    public class shapeTriangle : shapePolygon
    {
        public shapeTriangle()
        {
            Initialize();
        }

        public shapeTriangle(List<PointF> pointList, Color lineColor,
            Color fillColor, bool filled, int lineWidth)
        {
            Initialize();
            CreatePoints(pointList);

            // 设置其它属性。
            PenColor = lineColor;
            FillColor = fillColor;
            Filled = filled;
            PenWidth = lineWidth;

            // 设置尺寸矩形。
            SizeRectangle = GetSizeRectangle(PointList);
        }

        // 创建一个本对象的复制。
        public override GraphicShape Clone()
        {
            // The parameterless constructor only runs Initialize, so CopyProperty brings over this
            // shape's state.
            shapeTriangle shape = new shapeTriangle();
            shape.CopyProperty(this);
            return shape;
        }
    }
}
