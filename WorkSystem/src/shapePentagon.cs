/*
 * Draws a closed polygon shape that reuses the polyline shape's logic, with its path forced closed
 * and its corner ratio fixed. Both constructors call Initialize first. The full constructor then
 * builds the points, applies the pen and fill settings and derives the size rectangle from the
 * points it created. While a preset is in progress, DrawPreset draws a dashed gray outline of the
 * preset points. That outline may be rotated, and it is then zoomed and panned into view.
 */
using System.Collections.Generic;
using System.Linq;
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
    /// shapePentagon은 오각형을 그리는 기능을 가지고 있다.
    /// </summary>
    public class shapePentagon : shapePolyline
    {
        public shapePentagon() : base()
        {
            Initialize();
        }

        public shapePentagon(List<PointF> pointList,
                        Color lineColor, Color fillColor,
                        bool filled, int lineWidth) : base()
        {
            Initialize();
            // Points are built after Initialize, so the closing and ratio flags are already set,
            // and SizeRectangle is computed last so it reflects the new PointList.
            CreatePoints(pointList);
            PenColor = lineColor;
            FillColor = fillColor;
            Filled = filled;
            PenWidth = lineWidth;
            SizeRectangle = GetSizeRectangle(PointList);
        }

        public override void Initialize()
        {
            base.Initialize();
            // Closing is not left as an option: CanClosePath is off while ClosePath is on, so the
            // outline is always drawn as a closed figure.
            CanClosePath = false;
            ClosePath = true;
            CornerFixedRatio = true;
        }

        public override void ResetCornerFixedRatio()
        {
            // Restores the fixed corner ratio that Initialize sets.
            CornerFixedRatio = true;
        }

        public override GraphicShape Clone()
        {
            // A fresh default instance takes every copied property, so the clone stays a pentagon
            // rather than a plain polyline.
            var gobj = new shapePentagon();
            gobj.CopyProperty(this);
            return gobj;
        }

        public override void DrawPreset(Graphics g, float ZoomFactor, PointF Pan)
        {
            try
            {
                // Draws only while a preset or a preset resize is in progress, and otherwise
                // returns without drawing anything.
                if (!bPresetting && !bPresettingResize)
                {
                    return;
                }
                g.SmoothingMode = SmoothingMode.AntiAlias;

                var sPen = new Pen(Color.Gray)
                {
                    DashPattern = WorkArea.DashPattern1,
                    LineJoin = LineJoin.MiterClipped
                };

                var sPath = new GraphicsPath();
                sPath.AddPolygon(PresetList.ToArray());

                // No rotation is applied when _presetRotation is zero. While presetting, the
                // outline turns about the centre of its own bounds, so bounds at (10,20) sized 40
                // by 60 give the pivot (30,50). During a resize it turns by Rotation about Center
                // instead.
                if (_presetRotation != 0)
                {
                    var Mat = new Matrix();
                    if (bPresetting)
                    {
                        var rect = sPath.GetBounds();
                        var pt = new PointF(rect.Left + rect.Width / 2, rect.Top + rect.Height / 2);
                        Mat.RotateAt(_presetRotation, pt, MatrixOrder.Append);
                    }
                    else
                    {
                        Mat.RotateAt(Rotation, Center, MatrixOrder.Append);
                    }
                    sPath.Transform(Mat);
                }

                // Zoom and pan come after rotation, so the pivot is taken in unzoomed coordinates.
                ZoomTranslate(sPath, ZoomFactor, Pan);
                                
                // Any exception while building or drawing the outline is swallowed, leaving the
                // preview undrawn for that call.
                g.DrawPath(sPen, sPath);
                sPath.Dispose();
                sPen.Dispose();
            }
            catch
            {
            }
        }   
    }
}
