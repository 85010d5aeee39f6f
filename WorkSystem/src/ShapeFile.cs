/*
 * Loads a vector shape file through GraphicShape and renders it to a bitmap. ReadFile checks a
 * string signature, passes the reader to GraphicShape.ReadShapeObject and then to the shape's own
 * ReadFile with the stored scale factors. It then shifts the shape so its bounding box starts at
 * the origin, and DrawStitchBitmap fits that shape into a requested bitmap size.
 */
using CommonLib;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Drawing;

namespace WorkSystem
{
    public class ShapeFile : FileManager
    {
        public GraphicShape shapeObj;
        /// <summary>
        /// Bounding box measured in ReadFile before the shift; DrawStitchBitmap uses its width and
        /// height to centre the drawing.
        /// </summary>
        private RectangleF shapeRect;
        public float RealScaleX = 1;
        public float RealScaleY = 1;

        /// <summary>
        /// The scales are stored first because the one-argument ReadFile passes RealScaleX and
        /// RealScaleY on to the shape.
        /// </summary>
        public int ReadFile(string FileName , float realScaleX , float realScaleY)
        {
            RealScaleX = realScaleX;
            RealScaleY = realScaleY;
            return ReadFile(FileName);
        }

        public override int ReadFile(string FileName)
        {
            FileStream sFile = new FileStream(FileName, FileMode.Open, FileAccess.Read);
            BinaryReader reader = new BinaryReader(sFile);
           // Both the signature and the attribute text are length-prefixed strings read by
           // BinaryReader.ReadString. The results are -1 for a wrong signature, -3 when no shape
           // object is produced and -2 when the shape fails to read; exceptions are not caught in
           // this method.
           if(reader.ReadString() != "IXNORIO:shape" )
              {
                sFile.Close();
                return -1;
            }
            string attrText = reader.ReadString(); // name , comment..
            shapeObj = GraphicShape.ReadShapeObject(reader);
            if (shapeObj != null)
            {
                if(!shapeObj.ReadFile(reader , RealScaleX , RealScaleY , attrText))
                {
                    sFile.Close();
                    return -2;
                }
            }
            else
            {
                sFile.Close();
                return -3;
            }
            sFile.Close();
            List<PointF> pts = shapeObj.GetPointList(true);
             shapeRect = GetSizeRectangle(pts);
            shapeObj.Move(-shapeRect.Left, -shapeRect.Top);
            return shapeObj.GetPointCount();
        }

        public override System.Drawing.Bitmap DrawStitchBitmap(int Width, int Height)
        {
            try
            {
                // The shape is fitted inside a 5-pixel margin on each side, and the smaller axis
                // ratio keeps its proportions. For a 210 by 110 bitmap and a 100 by 25 shape, the
                // ratios are 2 and 4, so the scale is 2 and the offset is (5, 30).
                float shapeR = (Width - 10) / shapeObj.SizeRectangle.Width;
                float shapeB = (Height - 10) / shapeObj.SizeRectangle.Height;
                float fscale = Math.Min(shapeR, shapeB);
                PointF offset = new PointF((Width - shapeRect.Width * fscale) / 2, (Height - shapeRect.Height * fscale) / 2);
                Bitmap backBitmap = new Bitmap(Width, Height);
                System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(backBitmap);
                shapeObj.Draw(g, fscale, offset);
                return backBitmap;
            }
            catch
            {
                return null;
            }
        }


        /// <summary>
        /// The first point seeds all four extremes. A zero width or height is widened to 3, so the
        /// single point (5,5) gives (5,5,3,3). An empty list leaves the sentinel values in place.
        /// </summary>
        RectangleF GetSizeRectangle(List<PointF> Pts)
        {
            float l = 99999;
            float t = 99999;
            float r = -99999;
            float b = -99999;
            for (int i = 0; i < Pts.Count; i++)
            {
                if (i == 0)
                {
                    l = Pts[i].X; t = Pts[i].Y; r = Pts[i].X; b = Pts[i].Y;
                }
                else
                {
                    if (Pts[i].X < l) l = Pts[i].X;
                    if (Pts[i].Y < t) t = Pts[i].Y;
                    if (Pts[i].X > r) r = Pts[i].X;
                    if (Pts[i].Y > b) b = Pts[i].Y;
                }
            }
            if (l == r) r += 3; // x size is 0
            if (t == b) b += 3; // y size is 0

            return new RectangleF(l, t, r-l, b-t);
        }
    }
}
