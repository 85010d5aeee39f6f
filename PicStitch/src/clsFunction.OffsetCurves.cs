/*
 * Builds two offset outlines on either side of a stitch path. It widens the path's Bezier curve
 * with a pen twice the given half-width, then splits the widened outline into two point lists. For
 * a closed curve, the split is where the first closed subpath of the outline ends. For an open
 * curve, it is the outline segment through the path's final control point, or the one reached by
 * extending past it. A second method checks whether two point lists share a point, and any
 * exception in either method yields false.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace PicStitch
{
    /// <summary>
    /// 功能函數類型類
    /// </summary>
    public partial class clsFunction
    {
        #region StitchPath

        /// <summary>
        ///  繪製縫合路徑的偏移曲線，並將偏移量分別存入A與B兩個集合中
        /// </summary>
        /// <param name="cpoints">線型路徑之資料點集合</param>
        /// <param name="L">延展長度(半徑)</param>
        /// <param name="IsClosed">是否為封閉曲線</param>
        /// <param name="OL1">偏移曲線A</param>
        /// <param name="OL2">偏移曲線B</param>
        /// <returns>是否成功產生偏移曲線</returns>
        internal static bool funStitchPath_GenOffsetCurves(List<ControlPoint> cpoints, float L, bool IsClosed, ref List<PointF> OL1, ref List<PointF> OL2)
        {
            try
            {
                float lngWidth = Convert.ToSingle((L * 2));   //路徑寬度
                Pen p = new Pen(Color.Black, lngWidth);         //路徑寬度繪圖筆(繪製曲線)
                GraphicsPath path = new GraphicsPath();         //創建登錄圖層路徑
                List<PointF> p4 = new List<PointF>();
                List<PointF> cpoints_list = clsFunction.ConvertToPointFList(cpoints);

                //繪製貝茲曲線
                path.AddBeziers(cpoints_list.ToArray());
                if (IsClosed) path.CloseFigure();
                // The split indexes below refer to the PathPoints and PathTypes of this widened
                // outline, not to the original Bezier points.
                GdiPlus.PathWiden.Widen(path, p);
                //將路經資料點存入集合變數(陣列)
                p4 = new List<PointF>(path.PathPoints);

                //歸零偏移量A與B兩個集合資料
                OL1 = new List<PointF>();
                OL2 = new List<PointF>();

                //是否為封閉曲線
                if (IsClosed)
                {
                    // In GDI+ path point types, a line point with the close-subpath flag marks the
                    // last point of a closed figure. Searching from index 1 finds where the first
                    // ring ends, and every later point belongs to the second ring.
                    byte t = Convert.ToByte("10000001", 2);
                    List<byte> pathtype = new List<byte>(path.PathTypes);
                    int p1 = pathtype.IndexOf(t, 1);
                    if (p1 < 0) return false;
                    // OL1 takes points 0..p1 and repeats its first point so the ring closes. OL2
                    // takes the remaining points reversed and repeats its new first point in the
                    // same way.
                    OL1 = p4.GetRange(0, p1 + 1);
                    OL1.Add(OL1[0]);
                    OL2 = p4.GetRange(p1 + 1, p4.Count - p1 - 1);
                    OL2.Reverse();
                    OL2.Add(OL2[0]);
                }
                else
                {
                    //若不是封閉曲線，以線型途經之最終路徑做切割線型
                    PointF P0 = new PointF(cpoints[cpoints.Count - 1].x, cpoints[cpoints.Count - 1].y);
                    int p1 = -1;
                    for (int i = 1; i < p4.Count; i++)
                    {
                        // The first outline segment passing within tolerance 1 of the path's end
                        // point is where one side of the outline turns back to the other. p1 is
                        // the start index of that segment.
                        if (CheckPointIsOnLine(p4[i - 1], p4[i], P0, 1f))
                        {
                            p1 = i - 1;
                            break;
                        }
                    }

                    // 若是找不到可切割之線段(仍未與相交可切割之線段)，延長線段重新求取相交的線段
                    if (p1 < 0)
                    {
                        PointF pt2;
                        var PV1 = cpoints_list[cpoints_list.Count - 1];
                        var PV2 = cpoints_list[cpoints_list.Count - 2];
                        // If no segment touches the end point, the last control segment PV2 to PV1
                        // is extended along its slope. It is then intersected with outline
                        // segments from one third of the outline onward.
                        double dblSloV1 = Convert.ToDouble(clsFunction.ConvertToSlope(PV1, PV2));
                        float dX = PV1.X - PV2.X;
                        float dY = PV1.Y - PV2.Y;

                        // 只搜尋最終路徑1/3以後的線段
                        int p2 = p4.Count / 3;
                        for (int i = p2; i < p4.Count; i++)
                        {
                            // A hit counts only if it lies forward of PV2 along dX and dY. For
                            // example, PV2=(0,0) and PV1=(10,0) give dX=10 and dY=0, so a hit at
                            // (15,0) passes and one at (-5,0) fails.
                            if (clsFunction.GetIntersection(p4[i - 1], p4[i], PV1, dblSloV1, out pt2))
                            {
                                // 方向性判斷 (就是要是延長線的方向性)
                                if ((pt2.X - PV2.X) * dX >= 0 && (pt2.Y - PV2.Y) * dY >= 0)
                                {
                                    p1 = i - 1;
                                    break;
                                }
                            }
                        }
                    }

                    if (p1 < 0) return false;

                    // Points 0..p1 become OL1 and the remaining points, reversed, become OL2.
                    // Unlike the closed case, neither list repeats its first point.
                    OL1 = new List<PointF>(p4.GetRange(0, p1 + 1));
                    OL2 = new List<PointF>(p4.GetRange(p1 + 1, p4.Count - p1 - 1));
                    OL2.Reverse();
                }
                return true;
            }
            catch { return false; }
        }

        /// <summary>
        /// 判斷兩條路徑是否有相交(相同)之點
        /// </summary>
        /// <param name="pre_points">上一段縫合路徑(由尾端往前搜尋)</param>
        /// <param name="nex_points">下一段縫合路徑</param>
        /// <returns>兩條路徑是否相交</returns>
        internal static bool IntersectCheck(List<PointF> pre_points, List<PointF> nex_points)
        {
            try
            {
                bool res = false;
                // Each point of pre_points, from last to first, is compared with every point of
                // nex_points by IsTheSamePoint at format "0.00". An empty list on either side
                // returns false without any comparison.
                if (pre_points.Count > 0 && nex_points.Count > 0)
                {
                    // 兩片路徑相交(交會)判斷
                    for (int i = pre_points.Count - 1; i >= 0; i--)
                    {
                        PointF item = pre_points[i];
                        for (int j = 0; j < nex_points.Count; j++)
                        {
                            if (clsFunction.IsTheSamePoint(item, nex_points[j], "0.00"))
                            {
                                res = true;
                                break;
                            }
                        }
                        // The inner break leaves only the inner loop, so this stops the outer scan
                        // at the first match.
                        if (res) { break; }
                    }
                }
                return res;
            }
            catch { return false; }
        }
        #endregion
    }
}
