/*
 * Represents an ellipse drawn inside SizeRectangle. The ellipse is turned by its own Rotation and
 * then by each GroupData entry's rotation. Draw and DrawPreset build a fresh GraphicsPath on each
 * call, apply those rotations, then ZoomTranslate the path to screen space before painting it.
 * DrawPreset only outlines the shape while a preset is being placed or the shape is being resized.
 * CreateAreaRegion caches a hit-test path and region, and widens unfilled outlines so the stroke
 * itself can be picked. GetStitchInfo flattens the ellipse into a polyline and appends it,
 * together with this shape, to the caller's two lists.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections.Generic;
using static CommonLib.ZH_StitchGlobal;

namespace WorkSystem
{
    public class shapeEllipse:shapeRectangle
    {
        /// <summary>
        /// The default ellipse is a 1 by 1 rectangle at the origin; Clone starts from this and then
        /// copies properties over it.
        /// </summary>
        public shapeEllipse()
        {
            Initialize();
            SetRectangle(0, 0, 1, 1);
        }

        public shapeEllipse(float x, float y, float width, float height, Color lineColor, Color fillColor,
                    bool filled, int lineWidth)
        {
            Initialize();
            SizeRectangle = new RectangleF(x, y, width, height);
            PenColor = lineColor;
            FillColor = fillColor;
            Filled = filled;
            PenWidth = lineWidth;
        }

        /// <summary>
        /// Builds a 60 by 60 ellipse whose bounding box ends at the given point, so (x, y) is its
        /// lower-right corner; for example (100, 100) gives the box (40, 40, 60, 60).
        /// </summary>
        public shapeEllipse(float x, float y, Color lineColor, Color fillColor, bool filled, int lineWidth)
        {
            Initialize();
            SizeRectangle = new RectangleF(x - 60, y - 60, 60, 60);
            PenColor = lineColor;
            FillColor = fillColor;
            Filled = filled;
            PenWidth = lineWidth;
        }

        /// <summary>
        /// Creates a default ellipse and lets CopyProperty fill it from this one, so the copy is a
        /// separate object from the original.
        /// </summary>
        public override GraphicShape Clone()
        {
            shapeEllipse newEllipse = new shapeEllipse();
            newEllipse.CopyProperty(this);
            return newEllipse;
        }

        public override void Draw(Graphics g, float ZoomFactor, PointF Pan)
        {
            try
            {
                if (Visible == false)
                    return;
                
                g.SmoothingMode = SmoothingMode.AntiAlias;
                Pen _pen = new Pen(PenColor, PenWidth);
                // _lineStyle is cast straight to DashStyle, so its integer value must match a
                // DashStyle member.
                _pen.DashStyle = (DashStyle)_lineStyle;
                // An empty pen color is drawn as a dark gray dashed outline instead of being
                // invisible.
                if (PenColor == Color.Empty)
                {
                    _pen.Color = Color.DarkGray;
                    _pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                }
                if (PenColor == Color.Empty)
                {
                    _pen.Color = Color.DarkGray;
                    _pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                }
                // The brush is created even for unfilled shapes and is disposed together with the
                // pen and path below.
                Brush _brush = new SolidBrush(FillColor);
                GraphicsPath _path = new GraphicsPath();
                _path.AddEllipse(SizeRectangle);
                // The shape's own rotation is applied about Center first, then each group rotation
                // is appended in list order about that group's center, so nested groups compound.
                if (Rotation != 0)
                {
                    Matrix _matrix = new Matrix();
                    _matrix.RotateAt((float)Rotation, Center, MatrixOrder.Append);
                    _path.Transform(_matrix);
                }
                for (int i = 0; i < GroupData.Count; i++)
                {
                    if (GroupData[i].Rotation != 0)
                    {
                        Matrix _matrix = new Matrix();
                        _matrix.RotateAt((float)GroupData[i].Rotation, GroupData[i].Center, MatrixOrder.Append);
                        _path.Transform(_matrix);
                    }
                }

                // Rotations are applied in data coordinates, before zoom and pan map the path to
                // the screen.
                ZoomTranslate(_path, ZoomFactor, Pan);

                // The fill is painted before the outline so the stroke stays visible on top.
                if (Filled)
                    g.FillPath(_brush, _path);
                g.DrawPath(_pen, _path);

                _path.Dispose();
                _pen.Dispose();
                _brush.Dispose();

            }
            catch { }
        }

        public override void DrawPreset(Graphics g, float ZoomFactor, PointF Pan)
        {
            try
            {
                // The preview is only drawn while a library preset is being placed or the shape is
                // being resized.
                if (!bPresetting && !bPresettingResize)
                    return;
                
                Pen _pen = new Pen(Color.Gray);
                _pen.DashPattern = WorkArea.DashPattern1;
                GraphicsPath _path = new GraphicsPath();
                _path.AddEllipse(PresetRectangle);

                if (_presetRotation != 0)
                {
                    Matrix _matrix = new Matrix();
                    // When placing from the library, the preview turns by _presetRotation about
                    // the center of PresetRectangle; when resizing, it uses the shape's own
                    // Rotation and Center, although the test above checked _presetRotation.
                    if (bPresetting)//select from library
                    {
                        PointF PresetCenter = new PointF(PresetRectangle.Left + PresetRectangle.Width / 2,
                        PresetRectangle.Top + PresetRectangle.Height / 2);
                        _matrix.RotateAt((float)_presetRotation, PresetCenter, MatrixOrder.Append);
                    }
                    else//resize
                    {
                        _matrix.RotateAt((float)Rotation, Center, MatrixOrder.Append);
                    }
                    _path.Transform(_matrix);
                }
                ZoomTranslate(_path, ZoomFactor, Pan);
                g.DrawPath(_pen, _path);

                _path.Dispose();
                _pen.Dispose();
            }
            catch { }
        }
        /// <summary>
        /// Reuses the cached AreaPath whenever it already holds more than one point, so the region
        /// is only rebuilt once AreaPath has been cleared or emptied.
        /// </summary>
        public override void CreateAreaRegion()
        {            
            if(AreaPath!=null && AreaPath.PointCount>1)
                return;
            
            AreaPath = new GraphicsPath();

            AreaPath.AddEllipse(SizeRectangle);
            if (Rotation != 0)
            {
                // The pivot here is the center of the path bounds, which for an unrotated ellipse
                // is the rectangle's center.
                RectangleF Bound = AreaPath.GetBounds();
                Matrix _matrix = new Matrix();
                _matrix.RotateAt((float)Rotation, new PointF(Bound.Left + Bound.Width / 2, Bound.Top + Bound.Height / 2), MatrixOrder.Append);
                AreaPath.Transform(_matrix);
                _matrix.Dispose();
            }
            for (int j = 0; j < GroupData.Count; j++)
            {
                if (GroupData[j].Rotation != 0)
                {
                    Matrix _matrix = new Matrix();
                    _matrix.RotateAt((float)GroupData[j].Rotation, GroupData[j].Center, MatrixOrder.Append);
                    AreaPath.Transform(_matrix);
                    _matrix.Dispose();
                }
            }
            
            // PathBound is taken before widening, so it covers the ellipse outline without the
            // pick margin.
            PathBound = AreaPath.GetBounds();

            // Unfilled ellipses are picked on their outline: the path goes to PathWiden.Widen with
            // a pen at least 4 wide, so PenWidth 1 becomes 4 while PenWidth 6 stays 6.
            if (!Filled)
            {
                if (SizeRectangle.Width > 0 || SizeRectangle.Height > 0)
                {
                    Pen p = new Pen(Color.Black, PenWidth < 4 ? 4 : PenWidth);
                    GdiPlus.PathWiden.Widen(AreaPath, p);
                }
            }
            AreaRegion = new Region(AreaPath);
        }

        /// <summary>
        /// Stitch points are built from SizeRectangle without the rotations used in Draw; each
        /// point of the flattened outline is passed through Transform before it is stored.
        /// </summary>
        public override void GetStitchInfo(List<VectorPoints> AllShapePointList, StitchPara StitchPara, List<GraphicShape> ObjectList)
        {
            GetStitchParameter(StitchPara);

            float x = SizeRectangle.X;
            float y = SizeRectangle.Y;

            VectorPoints Points = new VectorPoints(true);
            Points.VectorType = VectorPathType.Graphing;
            GraphicsPath MachinePath = new GraphicsPath();
            MachinePath.AddEllipse(x, y, SizeRectangle.Width, SizeRectangle.Height);
            // Flatten replaces the curve segments with straight lines, so PathPoints becomes a
            // polyline suitable for stitching.
            MachinePath.Flatten();
			
            for (int i = 0; i < MachinePath.PathPoints.Length; i++)
            {
                Points.VPoints.Add(Transform(MachinePath.PathPoints[i]));
            }

            MachinePath.Dispose();

            // One entry is added to each list per call, so the same index links a point list to
            // its shape.
            AllShapePointList.Add(Points);
            ObjectList.Add(this);
        }
    }
}
