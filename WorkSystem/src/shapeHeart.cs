/*
 * Defines a heart shape as a closed Bezier curve that can be edited through Bezier edit mode. The
 * full constructor runs Initialize, builds the control points from the given list, applies the pen
 * and fill settings, and then computes the bounding rectangle from the resulting points.
 * Initialize and ResetCornerFixedRatio both keep resizing locked to a fixed aspect ratio. Clone
 * makes an empty heart and copies this shape's properties into it.
 */
using System.Collections.Generic;
using System.Drawing;

namespace WorkSystem
{
    // ==============================================================
    //              ♥♥♥ 愛心圖形（基於貝茲曲線）♥♥♥
    // ==============================================================
    // 繼承自 shapeBezier 封閉貝茲曲線
    public class shapeHeart : shapeBezier
    {
        // 建構函式
        public shapeHeart()
        {
            // Clone relies on this constructor, so a copy gets the heart's flags before
            // CopyProperty runs.
            this.Initialize();
        }

        // 建構函式
        public shapeHeart(List<PointF> pointList, Color lineColor, Color fillColor, bool filled, int lineWidth)
        {
            // Initialize runs before CreatePoints and the property setters, so those later
            // assignments are the ones that last.
            this.Initialize();

            // 建立控制點
            this.CreatePoints(pointList);

            // 設定屬性
            this.PenColor = lineColor;
            this.FillColor = fillColor;
            this.Filled = filled;
            this.PenWidth = lineWidth;

            // 計算矩形區
            this.SizeRectangle = this.GetSizeRectangle(this.PointList);
        }

        // 初始化
        public override void Initialize()
        {
            // The base defaults are set first, so the heart-specific assignments below take
            // precedence over them.
            base.Initialize();

            // 允許編輯
            this.CanEdit = true;
            // EditMode holds the enum value as an int.
            this.EditMode = (int)EditModeType.BezierEdit;

            // 不允許切換封閉路徑
            this.CanClosePath = false;

            // 一定是封閉曲線
            this.ClosePath = true;

            // 改變大小固定縱橫比
            this.CornerFixedRatio = true;
        }

        // 重置改變大小固定縱橫比
        public override void ResetCornerFixedRatio()
        {
            // 改變大小固定縱橫比
            this.CornerFixedRatio = true;
        }

        // 複製
        public override GraphicShape  Clone()
        {
            // 新增圖形
            shapeHeart clone = new shapeHeart();

            // 複製圖形
            clone.CopyProperty(this);

            // 傳回成員
            return clone;
        }
    }
}
