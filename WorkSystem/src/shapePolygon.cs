/*
 * Draws a closed polygon shape by reusing the polyline logic with closing forced on. The list
 * constructor builds the points, colours, fill and width, then derives SizeRectangle from the
 * resulting points. DrawPreset shows a dashed gray outline of PresetList only while a preset or
 * preset resize is under way, rotating it before applying zoom and pan.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace WorkSystem
{
    public class shapePolygon : shapePolyline
    {
        public shapePolygon()
        {
            Initialize();
        }

        public shapePolygon(List<PointF> pointList, Color lineColor, Color fillColor, bool filled, int lineWidth)
        {
            // Initialize runs first so the colour, fill and width assignments below are not
            // overwritten by it.
            Initialize();
            CreatePoints(pointList);
            PenColor = lineColor;
            FillColor = fillColor;
            Filled = filled;
            PenWidth = lineWidth;
            // Computed only after CreatePoints, so the rectangle reflects the points just created.
            SizeRectangle = GetSizeRectangle(PointList);
        }

        public override void Initialize()
        {
            base.Initialize();
            // Closing is fixed on, and CanClosePath false leaves no option to change it.
            CanClosePath = false;
            ClosePath = true;
            CornerFixedRatio = true;
        }

        public override void ResetCornerFixedRatio()
        {
            CornerFixedRatio = true;
        }

        public override GraphicShape Clone()
        {
            shapePolygon clone = new shapePolygon();
            clone.CopyProperty(this);
            return clone;
        }

        public override void DrawPreset(Graphics g, float ZoomFactor, PointF Pan)
        {
            try
            {
                if (!bPresetting && !bPresettingResize) return;

                g.SmoothingMode = SmoothingMode.AntiAlias;

                var presetPen = new Pen(Color.Gray);
                presetPen.DashPattern = WorkArea.DashPattern1;
                presetPen.LineJoin = LineJoin.MiterClipped;

                GraphicsPath drawPath = new GraphicsPath();
                drawPath.AddPolygon(PresetList.ToArray());

                if (_presetRotation != 0)
                {
                    Matrix matrix = new Matrix();
                    // While presetting, the pivot is the centre of the preset path's own bounds;
                    // during a preset resize, the shape's Rotation is applied about Center
                    // instead.
                    if (bPresetting)
                    {
                        RectangleF gb = drawPath.GetBounds();
                        PointF gc = new PointF(gb.Left + gb.Width / 2, gb.Top + gb.Height / 2);
                        matrix.RotateAt((float)_presetRotation, gc, MatrixOrder.Append);
                    }
                    else
                        matrix.RotateAt((float)Rotation, Center, MatrixOrder.Append);
                    drawPath.Transform(matrix);
                }

                // Zoom and pan come after rotation, so the rotation works in unzoomed coordinates.
                ZoomTranslate(drawPath, ZoomFactor, Pan);

                g.DrawPath(presetPen, drawPath);
                drawPath.Dispose();
                presetPen.Dispose();
            }
            catch { }
        }
    }
}
