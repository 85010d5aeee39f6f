/*
 * Builds a list of stitch points from a motif-lines shape and draws them as a connected path that
 * stops at a chosen stitch. GetPathData resets the state and, for that shape type only, fills the
 * point list, line colour and count. The caller sets SewIdx, and Draw reads it to decide how far
 * along the path to draw and where to place the cross marker and number.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

using PicStitch;

namespace WorkSystem
{
    public class clsSewData
    {        
        public int SewCount;
        /// <summary>
        /// One-based stitch number where Draw stops; a value of 0 or 1 stops at the first point.
        /// </summary>
        public int SewIdx;
        private List<PointF> PathList;

        Color LineColor;

        public clsSewData()
        {
            SewCount = 0 ;
            SewIdx = 0 ;
            PathList = new List<PointF>();
        }

        public void Clear()
        {
            SewCount = 0 ;
            SewIdx = 0;
            PathList.Clear();
        }

        /// <summary>
        /// Only a runtime type named exactly shapeMotifLines produces points. Any other shape, or
        /// an exception, leaves the point list empty and SewCount at 0 after the Clear call.
        /// </summary>
        internal void GetPathData(GraphicShape shapeObj, float RealScale, float UnitScale)
        {
            // shapeObj를 통하여  pathList 형성
            try
            {
                Clear();

                float FiberLengthCoefficient = 999999;

                if (shapeObj.GetType().Name == "shapeMotifLines")
                {
                    shapeMotifLines motifLines = (shapeMotifLines)shapeObj;
                    PathList = motifLines.GetMotifPath(FiberLengthCoefficient);
                    LineColor = shapeObj.PenColor;
                    SewCount = PathList.Count;
                }
            }
            catch { }
        }

        /// <summary>
        /// Returns true when drawing stopped at stitch SewIdx, and false if the path ran out first
        /// or drawing threw. StitchPoint ends as the last visited raw point turned a quarter turn,
        /// with (x, y) becoming (-y, x).
        /// </summary>
        public bool Draw(Graphics g, float ZoomFactor, PointF Pan, float RealScaleX, float RealScaleY, bool bShowNeedle, ref PointF StitchPoint)
        {
            try
            {
                g.SmoothingMode = SmoothingMode.AntiAlias;

                Pen pen = new Pen(LineColor, 2.0f);
                pen.LineJoin = LineJoin.MiterClipped;

                Pen penJumpBack = new Pen(Color.White, 2.0f);
                Pen penJumpFront = new Pen(Color.DarkRed, 2.0f);
                SolidBrush brush = new SolidBrush(Color.Black);

                PointF p0 = new PointF(0, 0);
                PointF p1 = new PointF(0, 0);
                PointF p2 = new PointF(0, 0);

                for (int i = 0; i < PathList.Count; i++)
                {
                    StitchPoint = new PointF(-PathList[i].Y, PathList[i].X);

                    // Maps a model point to the screen by scaling with ZoomFactor and then
                    // shifting by Pan. For example, (10, 4) at zoom 2 with pan (5, 5) gives (25,
                    // 13).
                    p2.X = PathList[i].X * ZoomFactor + Pan.X;
                    p2.Y = PathList[i].Y * ZoomFactor + Pan.Y;

                    if (i == 0)
                    {
                        p0 = p2;
                    }
                    else
                    {
                        p1 = p2;
                        g.DrawLine(pen, p0, p1);
                        p0 = p1;
                    }
                    if (bShowNeedle)
                    {
                        RectangleF needle = new RectangleF(p2.X - 2, p2.Y - 2, 4, 4);
                        g.FillEllipse(brush, needle);
                        g.DrawEllipse(pen, needle);
                    }

                    // With SewIdx 3, the loop draws two segments, then marks the third point,
                    // labels it "3" and returns. At this point p0 already equals the current
                    // point.
                    if (((i + 1) >= SewIdx))
                    {
                        // These white strokes are offset to the right and sit behind the dark red
                        // cross as an outline.
                        g.DrawLine(penJumpBack, new PointF(p0.X - 3, p0.Y - 5), new PointF(p0.X + 7, p0.Y + 5));
                        g.DrawLine(penJumpBack, new PointF(p0.X + 7, p0.Y - 5), new PointF(p0.X - 3, p0.Y + 5));

                        g.DrawLine(penJumpFront, new PointF(p0.X - 5, p0.Y - 5), new PointF(p0.X + 5, p0.Y + 5));
                        g.DrawLine(penJumpFront, new PointF(p0.X + 5, p0.Y - 5), new PointF(p0.X - 5, p0.Y + 5));

                        g.DrawString((i + 1).ToString(),
                                            new Font("Arial", 12, FontStyle.Regular),
                                            brush,
                                            new PointF(p0.X + 7, p0.Y - 3));

                        pen.Dispose();

                        return true;
                    }
                }
                pen.Dispose();
            }
            catch
            {

            }
            return false;
        }
    }
}
