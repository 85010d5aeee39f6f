/*
 * Defines a point-list shape that is always closed, cannot have closing switched off, and keeps
 * its corners scaling in proportion; its preview joins the points with straight edges.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using CommonLib;
using static CommonLib.ZH_StitchGlobal;

namespace WorkSystem
{
    public class shapeDart : shapePolyline
    {
        #region 建構
        public shapeDart()
        {
            Initialize();
        }

        /// <summary>
        /// Initialize runs before the points are created, so ClosePath is already true when
        /// GetSizeRectangle measures them.
        /// </summary>
        public shapeDart(List<PointF> pointList, Color lineColor, Color fillColor, bool filled, int lineWidth)
        {
            Initialize();
            CreatePoints(pointList);
            PenColor = lineColor;
            FillColor = fillColor;
            Filled = filled;
            PenWidth = lineWidth;
            SizeRectangle = GetSizeRectangle(PointList);
        }
        #endregion

        /// <summary>
        /// Base settings are applied first, then overridden so the shape is always closed and its
        /// close setting cannot be toggled.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            CanClosePath = false;
            ClosePath = true;
            CornerFixedRatio = true;
        }

        /// <summary>
        /// 重置等比例縮放設定
        /// </summary>
        public override void ResetCornerFixedRatio()
        {
            // Always restores proportional corner scaling rather than any stored value.
            CornerFixedRatio = true;
        }

        #region 複製
        public override GraphicShape Clone()
        {
            shapeDart shape = new shapeDart();
            shape.CopyProperty(this);
            return shape;
        }
        #endregion

        /// <summary>
        /// Unlike the curve preview, PresetList is joined as a straight-edged polygon, with clipped
        /// miter joins so sharp tips do not draw long spikes.
        /// </summary>
        public override void DrawPreset(Graphics g, float ZoomFactor, PointF Pan)
        {
            try
            {
                if (!bPresetting && !bPresettingResize) { return; }

                g.SmoothingMode = SmoothingMode.AntiAlias;
                Pen pen = new Pen(Color.Gray);
                pen.DashPattern = WorkArea.DashPattern1;
                pen.LineJoin = LineJoin.MiterClipped;

                GraphicsPath gPath = new GraphicsPath();
                gPath.AddPolygon(PresetList.ToArray());

                // Same rule as the curve preview: the preset angle about the preview's bounds
                // centre while presetting, otherwise the committed Rotation about Center.
                if (_presetRotation != 0)
                {
                    Matrix matrix = new Matrix();
                    if (bPresetting)
                    {
                        RectangleF rec = gPath.GetBounds();
                        PointF centerRotate = new PointF(rec.Left + rec.Width / 2, rec.Top + rec.Height / 2);
                        matrix.RotateAt(_presetRotation, centerRotate, MatrixOrder.Append);
                    }
                    else
                    {
                        matrix.RotateAt(Rotation, Center,MatrixOrder.Append);
                    }
                    gPath.Transform(matrix);
                }

                ZoomTranslate(gPath, ZoomFactor, Pan);

                g.DrawPath(pen, gPath);
                gPath.Dispose();
                pen.Dispose();
            }
            catch { }
        }
    }
}
