/*
 * Defines a water-drop shape that inherits all of its setup and drawing from the heart shape, and
 * only adds construction and cloning. The full constructor runs Initialize, builds the points and
 * applies the pen and fill settings. It computes the size rectangle last, from the points it
 * created.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Drawing.Drawing2D;
using CommonLib;
using System.Windows.Forms;
using System.Runtime.Serialization.Formatters.Binary;

namespace WorkSystem
{
    /// <summary>
    /// shapeWater은 물모양을 그리는 기능을 가지고 있다.
    /// </summary>
    public class shapeWater : shapeHeart
    {
        public shapeWater() : base()
        {
            Initialize();
        }

        public shapeWater(List<PointF> pointList,
                        Color lineColor, Color fillColor,
                        bool filled, int lineWidth) : base()
        {
            Initialize();
            CreatePoints(pointList);
            PenColor = lineColor;
            FillColor = fillColor;
            Filled = filled;
            PenWidth = lineWidth;
            SizeRectangle = GetSizeRectangle(PointList);
        }

        public override GraphicShape Clone()
        {
            // A fresh default instance receives the copied properties, so the clone keeps the
            // water type instead of becoming a heart.
            var gobj = new shapeWater();
            gobj.CopyProperty(this);
            return gobj;
        }
    }
}
