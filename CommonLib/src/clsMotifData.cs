/*
 * Draws a motif, an ordered point list whose bounds are in RectSize, as a preview bitmap. Scaling
 * and placement match the mark preview: the motif is fitted inside a 5-pixel margin, or a
 * size-independent scale is used when bRealScale is set. On any error in the drawing, a white
 * image with a red X is returned instead.
 */
using System.Collections.Generic;
using System.Drawing;

namespace CommonLib
{
    public class clsMotifData
    {
        public string MotifName;
        public short MotifType; // 0 : *.ems , 1 : *.dst
        public RectangleF RectSize;
        public List<PointF> PointList;

        public clsMotifData()
        {
            PointList = new List<PointF>();
        }

      /// <summary>
      /// Draws black segments joining consecutive points, with a blue dot on the first point and a
      /// red dot on the last. A single point gets only the blue dot, and an empty list draws only
      /// the guide line.
      /// </summary>
      public Bitmap DrawMotifBitmap(int bmpWidth, int bmpHeight, bool bDrawBound, bool bRealScale, float RealScaleX, float RealScaleY)
        {
            Bitmap bmp = null;
            try
            {
                RectangleF rcSize = this.RectSize;
                float rate = 1;
                if (bRealScale)
                {
                    if (rcSize.Width > 0)
                    {
                        rate = ((bmpWidth - 10) / rcSize.Width);
                        // As in the mark preview, the rect size cancels out and rate equals
                        // (bmpWidth-10)/(RealScaleX*250).
                        rate = rate * (rcSize.Width / RealScaleX) / 250.0f;
                    }
                    else
                    {
                        rate = ((bmpHeight - 10) / rcSize.Height);
                        rate = rate * (rcSize.Height / RealScaleY) / 250.0f;
                    }
                }
                else
                {
                    // Fit mode keeps the smaller ratio. A zero width or height leaves that ratio
                    // at 1.
                    if (rcSize.Width > 0) rate = ((bmpWidth - 10) / rcSize.Width);
                    float rate1 = 1;
                    if (rcSize.Height > 0) rate1 = ((bmpHeight - 10) / rcSize.Height);
                    if (rate1 < rate) rate = rate1;
                }
                PointF ptOfs = new PointF(bmpWidth * 0.5f - (rcSize.X + rcSize.Width * 0.5f) * rate, bmpHeight * 0.5f + (rcSize.Y + rcSize.Height * 0.5f) * rate);

                bmp = new Bitmap(bmpWidth, bmpHeight);
                Graphics g = Graphics.FromImage(bmp);
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.Clear(Color.White);

                Pen pen = new Pen(Color.Black);
                Brush br = new SolidBrush(Color.White);
                // Draws a salmon guide across the bitmap at ptOfs.Y, the row where a point with Y
                // 0 lands, since points map to pt.Y*rate+ptOfs.Y.
                PointF pt1 = new PointF(2f, ptOfs.Y);
                PointF pt2 = new PointF(bmpWidth - 3f, ptOfs.Y);

                g.DrawLine(Pens.Salmon, pt1, pt2);

                for (int i = 0; i < this.PointList.Count; i++)
                {
                    PointF pt = this.PointList[i];
                    if (i == 0)
                    {
                        pt1.X = pt.X * rate + ptOfs.X;
                        pt1.Y = pt.Y * rate + ptOfs.Y;
                        // Dots are 3 pixels across and centered on the point by the 1.5 offset.
                        g.FillEllipse(Brushes.Blue, pt1.X - 1.5f, pt1.Y - 1.5f, 3, 3);
                    }
                    else
                    {
                        pt2.X = pt.X * rate + ptOfs.X;
                        pt2.Y = pt.Y * rate + ptOfs.Y;
                        g.DrawLine(pen, pt1, pt2);
                        pt1 = pt2;
                        if (i == this.PointList.Count - 1)
                        {
                            g.FillEllipse(Brushes.Red, pt2.X - 1.5f, pt2.Y - 1.5f, 3, 3);
                        }
                    }
                }
                if (bDrawBound) g.DrawRectangle(new Pen(Color.LightGray), 0, 0, bmpWidth - 1, bmpHeight - 1);
                pen.Dispose();
                br.Dispose();
                g.Dispose();
            }
            catch
            {
                // The bitmap may not have been created yet.
                if (bmp != null) bmp.Dispose();
                bmp = null;
            }
            // Fallback for any failure above. It sits outside the try, so an error here reaches
            // the caller, and its border is drawn whatever bDrawBound says.
            if (bmp == null)
            {
                bmp = new Bitmap(bmpWidth, bmpHeight);
                Graphics g = Graphics.FromImage(bmp);
                g.Clear(Color.White);
                Brush br = new SolidBrush(Color.Red);
                Font fn = new Font("Tohoma", (float)36.0);
                StringFormat sf = StringFormat.GenericDefault;
                sf.Alignment = StringAlignment.Center;
                sf.LineAlignment = StringAlignment.Center;
                g.DrawString("X", fn, br, new Rectangle(0, 0, bmpWidth, bmpHeight), sf);
                g.DrawRectangle(new Pen(Color.LightGray), 0, 0, bmpWidth - 1, bmpHeight - 1);
                br.Dispose();
                g.Dispose();
            }
            return bmp;
        }
    }
}
