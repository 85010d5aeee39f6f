using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace CommonLib
{
    /// <summary>
    /// Plane geometry shared by the stitch generators, the shapes and the letter decomposition.
    /// Angles are in degrees. Screen coordinates are used throughout (y grows downward), so a
    /// positive angle turns clockwise on screen, as Matrix.RotateAt does.
    /// </summary>
    public static class GeoMath
    {
        private const double Eps = 1e-6;

        #region Points and vectors

        public static float PointsDistance(PointF P1, PointF P2)
        {
            double dx = P2.X - P1.X;
            double dy = P2.Y - P1.Y;
            return (float)Math.Sqrt(dx * dx + dy * dy);
        }

        /// <summary>
        /// Turns Pt about Center by Angle degrees, the same way Matrix.RotateAt(Angle, Center) does.
        /// </summary>
        public static PointF Rotate(PointF Pt, PointF Center, float Angle)
        {
            double rad = Angle * Math.PI / 180.0;
            double cos = Math.Cos(rad);
            double sin = Math.Sin(rad);
            double dx = Pt.X - Center.X;
            double dy = Pt.Y - Center.Y;
            return new PointF((float)(Center.X + dx * cos - dy * sin), (float)(Center.Y + dx * sin + dy * cos));
        }

        /// <summary>
        /// Cosine of the angle between the vectors A1→A2 and B1→B2; 1 when either vector is empty.
        /// </summary>
        public static double VectorsCos(PointF A1, PointF A2, PointF B1, PointF B2)
        {
            double ax = A2.X - A1.X, ay = A2.Y - A1.Y;
            double bx = B2.X - B1.X, by = B2.Y - B1.Y;
            double len = Math.Sqrt(ax * ax + ay * ay) * Math.Sqrt(bx * bx + by * by);
            if (len < Eps)
                return 1;
            double c = (ax * bx + ay * by) / len;
            if (c > 1) c = 1;
            if (c < -1) c = -1;
            return c;
        }

        /// <summary>
        /// Signed sine of the turn from A1→A2 to B1→B2 (cross product over the lengths); positive
        /// when B turns clockwise on screen from A.
        /// </summary>
        public static double VectorsSin(PointF A1, PointF A2, PointF B1, PointF B2)
        {
            double ax = A2.X - A1.X, ay = A2.Y - A1.Y;
            double bx = B2.X - B1.X, by = B2.Y - B1.Y;
            double len = Math.Sqrt(ax * ax + ay * ay) * Math.Sqrt(bx * bx + by * by);
            if (len < Eps)
                return 0;
            double s = (ax * by - ay * bx) / len;
            if (s > 1) s = 1;
            if (s < -1) s = -1;
            return s;
        }

        /// <summary>
        /// Angle in degrees, 0 to below 360, that turns A1→A2 clockwise (on screen) onto B1→B2.
        /// </summary>
        public static double VectorsClockwiseAngle(PointF A1, PointF A2, PointF B1, PointF B2)
        {
            double a1 = Math.Atan2(A2.Y - A1.Y, A2.X - A1.X);
            double a2 = Math.Atan2(B2.Y - B1.Y, B2.X - B1.X);
            double deg = (a2 - a1) * 180.0 / Math.PI;
            while (deg < 0) deg += 360;
            while (deg >= 360) deg -= 360;
            return deg;
        }

        /// <summary>
        /// The point Dist along the line from PtFrom toward PtTo (past PtTo when Dist is longer).
        /// </summary>
        public static PointF PointOnLine(PointF PtFrom, PointF PtTo, float Dist)
        {
            float len = PointsDistance(PtFrom, PtTo);
            if (len < Eps)
                return PtFrom;
            float t = Dist / len;
            return new PointF(PtFrom.X + (PtTo.X - PtFrom.X) * t, PtFrom.Y + (PtTo.Y - PtFrom.Y) * t);
        }

        /// <summary>
        /// The point Dist along P1→P2, as the 3-argument form; with bInSegment it stops at P2 (and
        /// does not go back past P1) when Dist is out of the segment. Every caller measures from
        /// P1: the control points of a closing Bezier (false) and the feather offset toward the
        /// partner rail (true).
        /// </summary>
        public static PointF PointOnLine(PointF P1, PointF P2, float Dist, bool bInSegment)
        {
            if (bInSegment)
            {
                float len = PointsDistance(P1, P2);
                if (Dist > len) Dist = len;
                if (Dist < 0) Dist = 0;
            }
            return PointOnLine(P1, P2, Dist);
        }

        /// <summary>
        /// One step of a walk along PtFrom→PtTo: Remain is the part of the step still owed from an
        /// earlier segment. When the step (Step - Remain) fits into Length, Pt is set to the point
        /// that distance from the start of what is left of the segment, Length is reduced to what is
        /// left after Pt, Remain is cleared and true is returned. Otherwise Remain grows by Length,
        /// Length becomes 0 and false is returned.
        /// </summary>
        public static bool PointOnLine(PointF PtFrom, PointF PtTo, float Step, ref float Remain, ref PointF Pt, ref float Length)
        {
            float need = Step - Remain;
            if (need <= 0 || need > Length || Length <= 0)
            {
                Remain += Length;
                Length = 0;
                return false;
            }
            // What is left of the segment ends at PtTo and is Length long.
            float segLen = PointsDistance(PtFrom, PtTo);
            float start = segLen - Length;
            Pt = PointOnLine(PtFrom, PtTo, start + need);
            Length -= need;
            Remain = 0;
            return true;
        }

        /// <summary>
        /// Index of the point in PointList nearest to Pt, searching from StartIdx on; -1 when there
        /// is no point to search.
        /// </summary>
        public static int GetNearestPointIndex(PointF Pt, List<PointF> PointList, int StartIdx)
        {
            int idx = -1;
            float minDist = float.MaxValue;
            if (PointList == null)
                return idx;
            if (StartIdx < 0)
                StartIdx = 0;
            for (int i = StartIdx; i < PointList.Count; i++)
            {
                float d = PointsDistance(Pt, PointList[i]);
                if (d < minDist)
                {
                    minDist = d;
                    idx = i;
                }
            }
            return idx;
        }

        /// <summary>
        /// The two back corners of an arrow head at PtTo pointing away from PtFrom: ArrowLen back
        /// along the line and ArrowWidth to each side.
        /// </summary>
        public static void GetArrow2Points(PointF PtFrom, PointF PtTo, float ArrowLen, float ArrowWidth, ref PointF PtLeft, ref PointF PtRight)
        {
            float len = PointsDistance(PtFrom, PtTo);
            if (len < Eps)
            {
                PtLeft = PtTo;
                PtRight = PtTo;
                return;
            }
            float ux = (PtTo.X - PtFrom.X) / len;
            float uy = (PtTo.Y - PtFrom.Y) / len;
            PointF back = new PointF(PtTo.X - ux * ArrowLen, PtTo.Y - uy * ArrowLen);
            PtLeft = new PointF(back.X + uy * ArrowWidth, back.Y - ux * ArrowWidth);
            PtRight = new PointF(back.X - uy * ArrowWidth, back.Y + ux * ArrowWidth);
        }

        /// <summary>
        /// The same arrow head for the caller that receives the corners with out
        /// (WorkSystem/src/shapeBezierBlock.cs); a ref and an out overload cannot share one
        /// signature, so this one takes its sizes as double.
        /// </summary>
        public static void GetArrow2Points(PointF PtFrom, PointF PtTo, double ArrowLen, double ArrowWidth, out PointF PtLeft, out PointF PtRight)
        {
            PtLeft = new PointF();
            PtRight = new PointF();
            GetArrow2Points(PtFrom, PtTo, (float)ArrowLen, (float)ArrowWidth, ref PtLeft, ref PtRight);
        }

        public static RectangleF GetNormalizedRectangle(PointF P1, PointF P2)
        {
            float x = Math.Min(P1.X, P2.X);
            float y = Math.Min(P1.Y, P2.Y);
            return new RectangleF(x, y, Math.Abs(P2.X - P1.X), Math.Abs(P2.Y - P1.Y));
        }

        public static RectangleF GetNormalizedRectangle(RectangleF Rect)
        {
            return GetNormalizedRectangle(new PointF(Rect.X, Rect.Y), new PointF(Rect.X + Rect.Width, Rect.Y + Rect.Height));
        }

        /// <summary>
        /// Rotation handle drag: (dX, dY) runs from the shape centre to the cursor. The handle sits
        /// straight above the centre at rotation 0, so the new rotation is the cursor's direction
        /// plus 90 degrees, kept in 0..359. Returns the change from OldRotation, which
        /// PresetRotateData adds back to the shape's rotation.
        /// </summary>
        public static float GetRotation(float dX, float dY, int OldRotation)
        {
            if (Math.Abs(dX) < Eps && Math.Abs(dY) < Eps)
                return 0;
            double deg = Math.Atan2(dY, dX) * 180.0 / Math.PI + 90.0;
            while (deg < 0) deg += 360;
            while (deg >= 360) deg -= 360;
            return (float)(deg - OldRotation);
        }

        #endregion

        #region Lines

        /// <summary>
        /// Where the lines A1–A2 and B1–B2 meet, IntersectPt is set and the result tells where it
        /// lies: 0 on both segments, 1 on segment A only, 2 on segment B only, 3 on neither.
        /// -1 when the lines are parallel (IntersectPt unchanged).
        /// </summary>
        public static int LinesIntersection(PointF A1, PointF A2, PointF B1, PointF B2, ref PointF IntersectPt)
        {
            double ax = A2.X - A1.X, ay = A2.Y - A1.Y;
            double bx = B2.X - B1.X, by = B2.Y - B1.Y;
            double den = ax * by - ay * bx;
            double scale = Math.Sqrt(ax * ax + ay * ay) * Math.Sqrt(bx * bx + by * by);
            if (scale < Eps || Math.Abs(den) <= scale * 1e-9)
                return -1;
            double cx = B1.X - A1.X, cy = B1.Y - A1.Y;
            double t = (cx * by - cy * bx) / den;
            double u = (cx * ay - cy * ax) / den;
            IntersectPt = new PointF((float)(A1.X + ax * t), (float)(A1.Y + ay * t));
            const double tol = 1e-7;
            bool onA = t >= -tol && t <= 1 + tol;
            bool onB = u >= -tol && u <= 1 + tol;
            if (onA && onB) return 0;
            if (onA) return 1;
            if (onB) return 2;
            return 3;
        }

        public static int LinesIntersection(Point A1, Point A2, Point B1, Point B2, ref Point IntersectPt)
        {
            PointF ip = IntersectPt;
            int ret = LinesIntersection((PointF)A1, (PointF)A2, (PointF)B1, (PointF)B2, ref ip);
            if (ret != -1)
                IntersectPt = new Point((int)Math.Round(ip.X), (int)Math.Round(ip.Y));
            return ret;
        }

        /// <summary>
        /// Crossings of the segment P1–P2 with the circle (Center, Radius): 2 when the line crosses
        /// the circle twice and at least one crossing is on the segment: Inter1 (nearer P1) and
        /// Inter2, with bInter1OnSeg / bInter2OnSeg telling which lie on the segment; 1 when the
        /// line touches the circle at a point of the segment (Inter1); -1 when the whole segment is
        /// inside the circle (a smaller radius would cut it); 0 when it stays outside.
        /// </summary>
        public static int LineIntersectCircle(PointF P1, PointF P2, PointF Center, float Radius, ref PointF Inter1, ref PointF Inter2, ref bool bInter1OnSeg, ref bool bInter2OnSeg)
        {
            bInter1OnSeg = false;
            bInter2OnSeg = false;
            double dx = P2.X - P1.X, dy = P2.Y - P1.Y;
            double a = dx * dx + dy * dy;
            if (a < Eps)
                return PointsDistance(P1, Center) < Radius ? -1 : 0;
            double fx = P1.X - Center.X, fy = P1.Y - Center.Y;
            double b = 2 * (fx * dx + fy * dy);
            double c = fx * fx + fy * fy - (double)Radius * Radius;
            double disc = b * b - 4 * a * c;
            if (disc < 0)
                return 0;
            if (disc < Eps * a)
            {
                double t0 = -b / (2 * a);
                if (t0 < 0 || t0 > 1)
                    return 0;
                Inter1 = new PointF((float)(P1.X + dx * t0), (float)(P1.Y + dy * t0));
                bInter1OnSeg = true;
                return 1;
            }
            double sq = Math.Sqrt(disc);
            double t1 = (-b - sq) / (2 * a);
            double t2 = (-b + sq) / (2 * a);
            bInter1OnSeg = t1 >= 0 && t1 <= 1;
            bInter2OnSeg = t2 >= 0 && t2 <= 1;
            if (!bInter1OnSeg && !bInter2OnSeg)
                return (t1 < 0 && t2 > 1) ? -1 : 0;
            Inter1 = new PointF((float)(P1.X + dx * t1), (float)(P1.Y + dy * t1));
            Inter2 = new PointF((float)(P1.X + dx * t2), (float)(P1.Y + dy * t2));
            return 2;
        }

        /// <summary>
        /// Distance from Pt to the line through P1 and P2 (to P1 when they coincide).
        /// </summary>
        public static float PointToLineDistance(PointF Pt, PointF P1, PointF P2)
        {
            PointF foot = new PointF();
            return PointToLineDistance(Pt, P1, P2, ref foot);
        }

        /// <summary>
        /// Distance from Pt to the line through P1 and P2; FootPt is the foot of the perpendicular,
        /// which may lie outside the segment (IsPointInsideLine tells).
        /// </summary>
        public static float PointToLineDistance(PointF Pt, PointF P1, PointF P2, ref PointF FootPt)
        {
            double dx = P2.X - P1.X, dy = P2.Y - P1.Y;
            double len2 = dx * dx + dy * dy;
            if (len2 < Eps)
            {
                FootPt = P1;
                return PointsDistance(Pt, P1);
            }
            double t = ((Pt.X - P1.X) * dx + (Pt.Y - P1.Y) * dy) / len2;
            FootPt = new PointF((float)(P1.X + dx * t), (float)(P1.Y + dy * t));
            return PointsDistance(Pt, FootPt);
        }

        /// <summary>
        /// True when Pt, a point on (or within half a unit of) the line P1–P2, lies between P1 and
        /// P2.
        /// </summary>
        public static bool IsPointInsideLine(PointF Pt, PointF P1, PointF P2)
        {
            double dx = P2.X - P1.X, dy = P2.Y - P1.Y;
            double len2 = dx * dx + dy * dy;
            if (len2 < Eps)
                return PointsDistance(Pt, P1) < 0.01f;
            double t = ((Pt.X - P1.X) * dx + (Pt.Y - P1.Y) * dy) / len2;
            if (t < -1e-4 || t > 1 + 1e-4)
                return false;
            PointF foot = new PointF((float)(P1.X + dx * t), (float)(P1.Y + dy * t));
            return PointsDistance(Pt, foot) <= 0.5f;
        }

        /// <summary>
        /// True when the perpendicular from Pt falls on the segment P1–P2 (how far away Pt is, is
        /// for PointToLineDistance).
        /// </summary>
        public static bool IsPointOnLine(PointF Pt, PointF P1, PointF P2)
        {
            double dx = P2.X - P1.X, dy = P2.Y - P1.Y;
            double len2 = dx * dx + dy * dy;
            if (len2 < Eps)
                return false;
            double t = ((Pt.X - P1.X) * dx + (Pt.Y - P1.Y) * dy) / len2;
            return t >= 0 && t <= 1;
        }

        /// <summary>
        /// The line through Pt with the given slope (dy/dx; infinite or NaN for a vertical line),
        /// clipped to the box Left..Right, Top..Bottom. P1 and P2 are its two ends on the box edge.
        /// </summary>
        public static void GetLineSegment(PointF Pt, float Slope, float Left, float Right, float Top, float Bottom, ref PointF P1, ref PointF P2)
        {
            float l = Math.Min(Left, Right), r = Math.Max(Left, Right);
            float t = Math.Min(Top, Bottom), b = Math.Max(Top, Bottom);
            if (float.IsNaN(Slope) || float.IsInfinity(Slope) || Math.Abs(Slope) > 1e6f)
            {
                P1 = new PointF(Pt.X, t);
                P2 = new PointF(Pt.X, b);
                return;
            }
            if (Math.Abs(Slope) < 1e-6f)
            {
                P1 = new PointF(l, Pt.Y);
                P2 = new PointF(r, Pt.Y);
                return;
            }
            // Candidates on the four edges; the two that lie on the box are the ends.
            List<PointF> hits = new List<PointF>();
            float yl = Pt.Y + Slope * (l - Pt.X);
            float yr = Pt.Y + Slope * (r - Pt.X);
            float xt = Pt.X + (t - Pt.Y) / Slope;
            float xb = Pt.X + (b - Pt.Y) / Slope;
            if (yl >= t && yl <= b) hits.Add(new PointF(l, yl));
            if (yr >= t && yr <= b) hits.Add(new PointF(r, yr));
            if (xt >= l && xt <= r) hits.Add(new PointF(xt, t));
            if (xb >= l && xb <= r) hits.Add(new PointF(xb, b));
            if (hits.Count >= 2)
            {
                // The pair farthest apart (a corner hit can appear twice).
                PointF s = hits[0], e = hits[1];
                float best = -1;
                for (int i = 0; i < hits.Count; i++)
                    for (int j = i + 1; j < hits.Count; j++)
                    {
                        float d = PointsDistance(hits[i], hits[j]);
                        if (d > best) { best = d; s = hits[i]; e = hits[j]; }
                    }
                P1 = s;
                P2 = e;
            }
            else
            {
                // The point is outside the box: the line between the left and right edges.
                P1 = new PointF(l, yl);
                P2 = new PointF(r, yr);
            }
        }

        /// <summary>
        /// Crossings of the segment P1–P2 with the closed polygon PointList (edge i runs from point
        /// i to i+1, the last edge back to point 0). Each crossing is appended to InterPtList, in
        /// order from P1, with its edge's start index in LineIndexes. True when any was found.
        /// </summary>
        public static bool IsIntersectWithLineList(PointF P1, PointF P2, List<PointF> PointList, List<PointF> InterPtList, List<int> LineIndexes)
        {
            List<PointF> pts = new List<PointF>();
            List<int> idx = new List<int>();
            List<float> dist = new List<float>();
            if (PointList == null || PointList.Count < 2)
                return false;
            for (int i = 0; i < PointList.Count; i++)
            {
                PointF a = PointList[i];
                PointF b = PointList[(i + 1) % PointList.Count];
                if (a.Equals(b))
                    continue;
                PointF ip = new PointF();
                if (LinesIntersection(P1, P2, a, b, ref ip) == 0)
                {
                    // A crossing exactly at a vertex is counted on one edge only.
                    bool dup = false;
                    for (int k = 0; k < pts.Count; k++)
                    {
                        if (PointsDistance(pts[k], ip) < 0.001f)
                        {
                            dup = true;
                            break;
                        }
                    }
                    if (dup)
                        continue;
                    float d = PointsDistance(P1, ip);
                    int pos = 0;
                    while (pos < dist.Count && dist[pos] <= d)
                        pos++;
                    pts.Insert(pos, ip);
                    idx.Insert(pos, i);
                    dist.Insert(pos, d);
                }
            }
            if (InterPtList != null)
                InterPtList.AddRange(pts);
            if (LineIndexes != null)
                LineIndexes.AddRange(idx);
            return pts.Count > 0;
        }

        public static float PolylineLength(List<PointF> PointList)
        {
            float len = 0;
            if (PointList == null)
                return len;
            for (int i = 1; i < PointList.Count; i++)
                len += PointsDistance(PointList[i - 1], PointList[i]);
            return len;
        }

        public static float PolylineLength(List<Point> PointList)
        {
            float len = 0;
            if (PointList == null)
                return len;
            for (int i = 1; i < PointList.Count; i++)
                len += PointsDistance(PointList[i - 1], PointList[i]);
            return len;
        }

        /// <summary>
        /// The consecutive segments of a polyline, one clsLineSegment each.
        /// </summary>
        public static List<clsLineSegment> GetPathSegmentList(List<PointF> PointList)
        {
            List<clsLineSegment> list = new List<clsLineSegment>();
            if (PointList == null)
                return list;
            for (int i = 1; i < PointList.Count; i++)
            {
                clsLineSegment seg = new clsLineSegment();
                seg.P1 = PointList[i - 1];
                seg.P2 = PointList[i];
                seg.LayNum = 0;
                seg.bNeedCheck = true;
                list.Add(seg);
            }
            return list;
        }

        #endregion

        #region Curves

        // How a path type's points are read. Curve is a curve already given as its run of points
        // (glyph and traced outlines), used as they are, as PicStitch's OutlineInterpolation
        // does; a cardinal spline through the points (shapeCurve, drawn with AddCurve) is Spline.
        private enum PathKind { Polyline, Bezier, Spline, Ellipse }

        private static PathKind GetPathKind(ZH_StitchGlobal.VectorPathType PathType)
        {
            switch (PathType)
            {
                case ZH_StitchGlobal.VectorPathType.Bezier:
                    return PathKind.Bezier;
                case ZH_StitchGlobal.VectorPathType.Spline:
                    return PathKind.Spline;
                case ZH_StitchGlobal.VectorPathType.Ellipse:
                    return PathKind.Ellipse;
            }
            return PathKind.Polyline;
        }

        /// <summary>
        /// Path type for a shape used as a text path, from its class name and base class name:
        /// the types shapeTextDesign draws (Polyline, Bezier, Spline, Ellipse).
        /// </summary>
        public static ZH_StitchGlobal.VectorPathType GetVectorPathType(string TypeName, string BaseTypeName)
        {
            string[] names = { TypeName ?? "", BaseTypeName ?? "" };
            foreach (string n in names)
            {
                if (n == "shapeEllipse")
                    return ZH_StitchGlobal.VectorPathType.Ellipse;
                if (n == "shapeCurve")
                    return ZH_StitchGlobal.VectorPathType.Spline;
            }
            foreach (string n in names)
            {
                if (n == "shapeBezier")
                    return ZH_StitchGlobal.VectorPathType.Bezier;
                if (n == "shapePolyline" || n == "shapeRectangle" || n == "shapeLine")
                    return ZH_StitchGlobal.VectorPathType.Line;
            }
            return ZH_StitchGlobal.VectorPathType.None;
        }

        private static PointF BezierPoint(PointF P0, PointF P1, PointF P2, PointF P3, double t)
        {
            double u = 1 - t;
            double b0 = u * u * u, b1 = 3 * u * u * t, b2 = 3 * u * t * t, b3 = t * t * t;
            return new PointF((float)(b0 * P0.X + b1 * P1.X + b2 * P2.X + b3 * P3.X),
                              (float)(b0 * P0.Y + b1 * P1.Y + b2 * P2.Y + b3 * P3.Y));
        }

        // Appends the cubic P0..P3 without P0, subdividing until the control points lie within
        // Flatness of the chord.
        private static void FlattenBezier(PointF P0, PointF P1, PointF P2, PointF P3, float Flatness, List<PointF> Result, int Depth)
        {
            float d1 = DistanceToSegment(P1, P0, P3);
            float d2 = DistanceToSegment(P2, P0, P3);
            if (Depth >= 16 || Math.Max(d1, d2) <= Flatness)
            {
                Result.Add(P3);
                return;
            }
            PointF p01 = Mid(P0, P1), p12 = Mid(P1, P2), p23 = Mid(P2, P3);
            PointF p012 = Mid(p01, p12), p123 = Mid(p12, p23);
            PointF m = Mid(p012, p123);
            FlattenBezier(P0, p01, p012, m, Flatness, Result, Depth + 1);
            FlattenBezier(m, p123, p23, P3, Flatness, Result, Depth + 1);
        }

        private static PointF Mid(PointF A, PointF B)
        {
            return new PointF((A.X + B.X) * 0.5f, (A.Y + B.Y) * 0.5f);
        }

        private static float DistanceToSegment(PointF Pt, PointF A, PointF B)
        {
            PointF foot = new PointF();
            float d = PointToLineDistance(Pt, A, B, ref foot);
            if (IsPointOnLine(Pt, A, B))
                return d;
            return Math.Min(PointsDistance(Pt, A), PointsDistance(Pt, B));
        }

        // Bezier control points (knot, c1, c2, knot ...) of the cardinal spline through the
        // points, with the tension GraphicsPath.AddCurve uses by default (0.5).
        private static List<PointF> CardinalToBezier(List<PointF> Pts, bool bClosed)
        {
            const float tension = 0.5f;
            List<PointF> result = new List<PointF>();
            int n = Pts.Count;
            if (n == 0)
                return result;
            result.Add(Pts[0]);
            int segs = bClosed ? n : n - 1;
            for (int i = 0; i < segs; i++)
            {
                PointF p0 = Pts[i];
                PointF p1 = Pts[(i + 1) % n];
                PointF pm = bClosed ? Pts[(i - 1 + n) % n] : Pts[Math.Max(i - 1, 0)];
                PointF p2 = bClosed ? Pts[(i + 2) % n] : Pts[Math.Min(i + 2, n - 1)];
                float k = tension / 3f;
                result.Add(new PointF(p0.X + k * (p1.X - pm.X), p0.Y + k * (p1.Y - pm.Y)));
                result.Add(new PointF(p1.X - k * (p2.X - p0.X), p1.Y - k * (p2.Y - p0.Y)));
                result.Add(p1);
            }
            return result;
        }

        // The Bezier control list (4 per quarter) of the ellipse inscribed in the corners
        // Pts[0] (top-left), Pts[1] (top-right), Pts[2] (bottom-right), starting at the right end
        // and running clockwise on screen, as GraphicsPath.AddEllipse does.
        private static List<PointF> EllipseToBezier(List<PointF> Pts)
        {
            List<PointF> result = new List<PointF>();
            if (Pts.Count < 3)
                return result;
            PointF c = Mid(Pts[0], Pts[2]);
            PointF u = new PointF((Pts[1].X - Pts[0].X) * 0.5f, (Pts[1].Y - Pts[0].Y) * 0.5f);
            PointF v = new PointF((Pts[2].X - Pts[1].X) * 0.5f, (Pts[2].Y - Pts[1].Y) * 0.5f);
            const float k = 0.5522848f;
            Func<float, float, PointF> at = (a, b) => new PointF(c.X + u.X * a + v.X * b, c.Y + u.Y * a + v.Y * b);
            result.Add(at(1, 0));
            result.Add(at(1, k)); result.Add(at(k, 1)); result.Add(at(0, 1));
            result.Add(at(-k, 1)); result.Add(at(-1, k)); result.Add(at(-1, 0));
            result.Add(at(-1, -k)); result.Add(at(-k, -1)); result.Add(at(0, -1));
            result.Add(at(k, -1)); result.Add(at(1, -k)); result.Add(at(1, 0));
            return result;
        }

        // Control list (3n+1) of the path as cubic Beziers, or null for a polyline.
        private static List<PointF> ToBezierControls(List<PointF> Pts, PathKind Kind, bool bClosed)
        {
            switch (Kind)
            {
                case PathKind.Bezier:
                    {
                        List<PointF> ctrl = new List<PointF>(Pts);
                        int full = (ctrl.Count - 1) / 3 * 3 + 1;
                        if (ctrl.Count > full)
                            ctrl.RemoveRange(full, ctrl.Count - full);
                        if (bClosed && ctrl.Count >= 4 && !ctrl[0].Equals(ctrl[ctrl.Count - 1]))
                        {
                            // The closing side is a straight Bezier back to the first knot.
                            PointF last = ctrl[ctrl.Count - 1];
                            ctrl.Add(PointOnLine(last, ctrl[0], PointsDistance(last, ctrl[0]) / 3f));
                            ctrl.Add(PointOnLine(ctrl[0], last, PointsDistance(last, ctrl[0]) / 3f));
                            ctrl.Add(ctrl[0]);
                        }
                        return ctrl;
                    }
                case PathKind.Spline:
                    return CardinalToBezier(Pts, bClosed);
                case PathKind.Ellipse:
                    return EllipseToBezier(Pts);
            }
            return null;
        }

        /// <summary>
        /// The path as a polyline: Bezier control lists (knot, c1, c2, knot ...), cardinal curves
        /// through the points, or the ellipse inside the first three corner points are flattened
        /// to within Flatness; a closed path ends back on its first point.
        /// </summary>
        public static List<PointF> FlattenCurve(List<PointF> PointList, ZH_StitchGlobal.VectorPathType PathType, bool bClosed, float Flatness)
        {
            List<PointF> result = new List<PointF>();
            if (PointList == null || PointList.Count == 0)
                return result;
            if (Flatness <= 0)
                Flatness = 0.25f;
            PathKind kind = GetPathKind(PathType);
            List<PointF> ctrl = ToBezierControls(PointList, kind, bClosed);
            if (ctrl == null || ctrl.Count < 4)
            {
                result.AddRange(PointList);
                if (bClosed && result.Count > 1 && !result[0].Equals(result[result.Count - 1]))
                    result.Add(result[0]);
                return result;
            }
            result.Add(ctrl[0]);
            for (int i = 0; i + 3 < ctrl.Count; i += 3)
                FlattenBezier(ctrl[i], ctrl[i + 1], ctrl[i + 2], ctrl[i + 3], Flatness, result, 0);
            return result;
        }

        public static float GetPathLength(List<PointF> PointList, ZH_StitchGlobal.VectorPathType PathType, bool bClosed)
        {
            return PolylineLength(FlattenCurve(PointList, PathType, bClosed, 0.25f));
        }

        /// <summary>
        /// Smooth Bezier control list (knot, c1, c2, knot ..., 3n+1 points) through the knots: each
        /// inner knot gets a continuous first and second derivative, the two ends are natural.
        /// </summary>
        public static List<PointF> GetBezierCurvePoints(List<PointF> KnotList)
        {
            List<PointF> result = new List<PointF>();
            if (KnotList == null || KnotList.Count < 2)
                return result;
            int n = KnotList.Count - 1;
            if (n == 1)
            {
                PointF c1 = new PointF((2 * KnotList[0].X + KnotList[1].X) / 3f, (2 * KnotList[0].Y + KnotList[1].Y) / 3f);
                PointF c2 = new PointF(2 * c1.X - KnotList[0].X, 2 * c1.Y - KnotList[0].Y);
                result.Add(KnotList[0]);
                result.Add(c1);
                result.Add(c2);
                result.Add(KnotList[1]);
                return result;
            }
            // First control points solve a tridiagonal system (per axis).
            double[] rhsX = new double[n];
            double[] rhsY = new double[n];
            for (int i = 1; i < n - 1; i++)
            {
                rhsX[i] = 4 * KnotList[i].X + 2 * KnotList[i + 1].X;
                rhsY[i] = 4 * KnotList[i].Y + 2 * KnotList[i + 1].Y;
            }
            rhsX[0] = KnotList[0].X + 2 * KnotList[1].X;
            rhsY[0] = KnotList[0].Y + 2 * KnotList[1].Y;
            rhsX[n - 1] = (8 * KnotList[n - 1].X + KnotList[n].X) / 2.0;
            rhsY[n - 1] = (8 * KnotList[n - 1].Y + KnotList[n].Y) / 2.0;
            double[] x = SolveFirstControls(rhsX);
            double[] y = SolveFirstControls(rhsY);
            result.Add(KnotList[0]);
            for (int i = 0; i < n; i++)
            {
                result.Add(new PointF((float)x[i], (float)y[i]));
                if (i < n - 1)
                    result.Add(new PointF((float)(2 * KnotList[i + 1].X - x[i + 1]), (float)(2 * KnotList[i + 1].Y - y[i + 1])));
                else
                    result.Add(new PointF((float)((KnotList[n].X + x[n - 1]) / 2), (float)((KnotList[n].Y + y[n - 1]) / 2)));
                result.Add(KnotList[i + 1]);
            }
            return result;
        }

        private static double[] SolveFirstControls(double[] rhs)
        {
            int n = rhs.Length;
            double[] x = new double[n];
            double[] tmp = new double[n];
            double b = 2.0;
            x[0] = rhs[0] / b;
            for (int i = 1; i < n; i++)
            {
                tmp[i] = 1 / b;
                b = (i < n - 1 ? 4.0 : 3.5) - tmp[i];
                x[i] = (rhs[i] - x[i - 1]) / b;
            }
            for (int i = 1; i < n; i++)
                x[n - i - 1] -= tmp[n - i] * x[n - i];
            return x;
        }

        /// <summary>
        /// True when both control points of the cubic Pts[0..3] lie within Tolerance of the chord.
        /// </summary>
        public static bool IsStraightBezier(PointF[] Pts, float Tolerance)
        {
            if (Pts == null || Pts.Length < 4)
                return true;
            return DistanceToSegment(Pts[1], Pts[0], Pts[3]) <= Tolerance && DistanceToSegment(Pts[2], Pts[0], Pts[3]) <= Tolerance;
        }

        /// <summary>
        /// True when the cubic Bezier (4 control points) lies inside the region: its flattened
        /// points, ends excepted (they sit on the cut), are all visible in it.
        /// </summary>
        public static bool IsBezierInRegion(List<PointF> BezierPts, Region Rgn)
        {
            if (BezierPts == null || BezierPts.Count < 4 || Rgn == null)
                return false;
            int inside = 0, total = 0;
            for (int i = 1; i < 16; i++)
            {
                PointF p = BezierPoint(BezierPts[0], BezierPts[1], BezierPts[2], BezierPts[3], i / 16.0);
                total++;
                if (Rgn.IsVisible(p))
                    inside++;
            }
            return inside == total;
        }

        /// <summary>
        /// True when the font has no glyph for some visible character of Text (the system would
        /// fall back to another font): the font resolved to another family, or the text gives an
        /// empty outline.
        /// </summary>
        public static bool CheckNoFontFallback(string Text, Font font)
        {
            if (string.IsNullOrEmpty(Text) || font == null)
                return false;
            if (!string.IsNullOrEmpty(font.OriginalFontName) && !string.Equals(font.OriginalFontName, font.Name, StringComparison.OrdinalIgnoreCase))
                return true;
            foreach (char ch in Text)
            {
                if (char.IsWhiteSpace(ch) || char.IsControl(ch))
                    continue;
                using (GraphicsPath path = new GraphicsPath())
                {
                    path.AddString(ch.ToString(), font.FontFamily, (int)font.Style, 100f, new PointF(0, 0), StringFormat.GenericDefault);
                    if (path.PointCount == 0)
                        return true;
                }
            }
            return false;
        }

        #endregion

        #region Stitch points along paths

        // Flattened pieces of the path: one per segment between outline points when bKeepOutlinePt
        // is set (so those points are stitched), else the whole path as one piece.
        private static List<List<PointF>> GetPathPieces(List<PointF> PointList, ZH_StitchGlobal.VectorPathType PathType, float Flatness, bool bKeepOutlinePt, bool bClosed)
        {
            List<List<PointF>> pieces = new List<List<PointF>>();
            List<PointF> flat = FlattenCurve(PointList, PathType, bClosed, Flatness);
            if (!bKeepOutlinePt)
            {
                pieces.Add(flat);
                return pieces;
            }
            PathKind kind = GetPathKind(PathType);
            List<PointF> ctrl = ToBezierControls(PointList, kind, bClosed);
            if (ctrl == null || ctrl.Count < 4)
            {
                for (int i = 1; i < flat.Count; i++)
                    pieces.Add(new List<PointF> { flat[i - 1], flat[i] });
                return pieces;
            }
            for (int i = 0; i + 3 < ctrl.Count; i += 3)
            {
                List<PointF> piece = new List<PointF> { ctrl[i] };
                FlattenBezier(ctrl[i], ctrl[i + 1], ctrl[i + 2], ctrl[i + 3], Flatness <= 0 ? 0.25f : Flatness, piece, 0);
                pieces.Add(piece);
            }
            return pieces;
        }

        // Points at Pitch, 2 Pitch ... along the polyline, start and end excluded. With bHalf a
        // last stitch shorter than half the pitch is avoided by evening out the last two.
        private static List<PointF> SamplePolyline(List<PointF> Flat, float Pitch, bool bHalf)
        {
            List<PointF> result = new List<PointF>();
            float total = PolylineLength(Flat);
            if (Pitch <= 0 || total <= 0)
                return result;
            List<float> dists = new List<float>();
            for (float d = Pitch; d < total - Pitch * 0.001f; d += Pitch)
                dists.Add(d);
            if (bHalf && dists.Count > 0 && total - dists[dists.Count - 1] < Pitch * 0.5f)
            {
                float from = dists.Count > 1 ? dists[dists.Count - 2] : 0;
                dists[dists.Count - 1] = (from + total) * 0.5f;
            }
            foreach (float d in dists)
                result.Add(PointAtDistance(Flat, d));
            return result;
        }

        private static PointF PointAtDistance(List<PointF> Flat, float Dist)
        {
            float walked = 0;
            for (int i = 1; i < Flat.Count; i++)
            {
                float seg = PointsDistance(Flat[i - 1], Flat[i]);
                if (walked + seg >= Dist && seg > 0)
                    return PointOnLine(Flat[i - 1], Flat[i], Dist - walked);
                walked += seg;
            }
            return Flat[Flat.Count - 1];
        }

        // Angle of the polyline's direction at Dist, in degrees.
        private static double DirectionAtDistance(List<PointF> Flat, float Dist)
        {
            float walked = 0;
            for (int i = 1; i < Flat.Count; i++)
            {
                float seg = PointsDistance(Flat[i - 1], Flat[i]);
                if (seg > 0 && (walked + seg >= Dist || i == Flat.Count - 1))
                    return Math.Atan2(Flat[i].Y - Flat[i - 1].Y, Flat[i].X - Flat[i - 1].X) * 180.0 / Math.PI;
                walked += seg;
            }
            return 0;
        }

        /// <summary>
        /// Stitch points every Pitch along the path, its first and last point excluded (callers add
        /// them). bHalf evens out a last stitch shorter than half the pitch; bKeepOutlinePt keeps
        /// each outline point (polyline vertex, Bezier knot) as a stitch point too; bClosed treats
        /// the path as closed. Pitch is in path units already scaled (UnitRealScale is how many
        /// path units make a real unit).
        /// </summary>
        public static List<PointF> GetPathSegmentPointsWithPitch(List<PointF> PointList, float Pitch, bool bHalf, bool bKeepOutlinePt, ZH_StitchGlobal.VectorPathType PathType, float Flatness, bool bClosed, float UnitRealScale)
        {
            List<PointF> result = new List<PointF>();
            if (PointList == null || PointList.Count < 2 || Pitch <= 0)
                return result;
            List<List<PointF>> pieces = GetPathPieces(PointList, PathType, Flatness, bKeepOutlinePt, bClosed);
            for (int i = 0; i < pieces.Count; i++)
            {
                if (pieces[i].Count < 2)
                    continue;
                result.AddRange(SamplePolyline(pieces[i], Pitch, bHalf));
                // The piece's end is an outline point; the path's own end is left to the caller.
                if (bKeepOutlinePt && i < pieces.Count - 1)
                    result.Add(pieces[i][pieces[i].Count - 1]);
            }
            return result;
        }

        /// <summary>
        /// Count points that split the path into Count + 1 equal lengths, its first and last
        /// point excluded, so they pair up with the Count points GetPathSegmentPointsWithPitch
        /// placed on a partner path.
        /// </summary>
        public static List<PointF> GetPathSegmentPointsWithCount(List<PointF> PointList, int Count, bool bHalf, bool bKeepOutlinePt, ZH_StitchGlobal.VectorPathType PathType, float Flatness, bool bClosed, float UnitRealScale)
        {
            List<PointF> result = new List<PointF>();
            if (PointList == null || PointList.Count < 2 || Count <= 0)
                return result;
            List<PointF> flat = FlattenCurve(PointList, PathType, bClosed, Flatness);
            float total = PolylineLength(flat);
            if (total <= 0)
            {
                for (int i = 0; i < Count; i++)
                    result.Add(flat[0]);
                return result;
            }
            float step = total / (Count + 1);
            for (int i = 1; i <= Count; i++)
                result.Add(PointAtDistance(flat, step * i));
            return result;
        }

        /// <summary>
        /// Places letters along a text path. Widths holds each letter's width; letters are Space
        /// apart. HAlign: 0 from the start, 1 centred, 2 to the end, 3 spread over the whole path.
        /// For each letter that fits, OutPoints gets the path point under its centre and OutAngles
        /// the path direction there in whole degrees 0..359 (0 when bRotated is off).
        /// </summary>
        public static void GetPathSegmentPointsAndAngles(List<PointF> PathList, ZH_StitchGlobal.VectorPathType PathType, bool bRotated, bool bClosed, List<float> Widths, int HAlign, float Space, List<PointF> OutPoints, List<int> OutAngles)
        {
            if (PathList == null || PathList.Count < 2 || Widths == null || Widths.Count == 0)
                return;
            List<PointF> flat;
            if (GetPathKind(PathType) == PathKind.Polyline)
            {
                flat = new List<PointF>(PathList);
                if (bClosed && !flat[0].Equals(flat[flat.Count - 1]))
                    flat.Add(flat[0]);
            }
            else
            {
                flat = FlattenCurve(PathList, PathType, bClosed, 1f);
            }
            float total = PolylineLength(flat);
            if (total <= 0)
                return;
            float textLen = 0;
            foreach (float w in Widths)
                textLen += w;
            float gap = Space;
            textLen += Space * (Widths.Count - 1);
            float start = 0;
            switch (HAlign)
            {
                case 1:
                    start = (total - textLen) / 2f;
                    break;
                case 2:
                    start = total - textLen;
                    break;
                case 3:
                    {
                        float sum = textLen - Space * (Widths.Count - 1);
                        int gaps = bClosed ? Widths.Count : Widths.Count - 1;
                        gap = gaps > 0 ? (total - sum) / gaps : 0;
                        if (gaps == 0)
                            start = (total - sum) / 2f;
                        break;
                    }
            }
            if (start < 0)
                start = 0;
            float pos = start;
            for (int i = 0; i < Widths.Count; i++)
            {
                float center = pos + Widths[i] / 2f;
                if (center > total + 0.01f)
                    break;
                OutPoints.Add(PointAtDistance(flat, center));
                int angle = 0;
                if (bRotated)
                {
                    angle = (int)Math.Round(DirectionAtDistance(flat, center));
                    while (angle < 0) angle += 360;
                    while (angle > 359) angle -= 360;
                }
                OutAngles.Add(angle);
                pos += Widths[i] + gap;
            }
        }

        /// <summary>
        /// Splits two side paths into matching stitch points: the first (the longer) every MinLen,
        /// the second into as many, both ending on their last point; the start points are included
        /// only with bFixedStart (the caller adds the first section's start itself). False when
        /// nothing fits.
        /// </summary>
        public static bool GetSegPointsByTwoPath(List<PointF> Path1, List<PointF> Path2, ZH_StitchGlobal.VectorPathType PathType1, ZH_StitchGlobal.VectorPathType PathType2, float Flatness, float MinLen, bool bFixedStart, bool bFixedEnd, float UnitRealScale, ref List<PointF> OutPath1, ref List<PointF> OutPath2)
        {
            if (Path1 == null || Path2 == null || Path1.Count < 2 || Path2.Count < 2 || MinLen <= 0)
                return false;
            List<PointF> flat1 = FlattenCurve(Path1, PathType1, false, Flatness);
            List<PointF> flat2 = FlattenCurve(Path2, PathType2, false, Flatness);
            List<PointF> pts1 = GetPathSegmentPointsWithPitch(flat1, MinLen, false, false, ZH_StitchGlobal.VectorPathType.Line, Flatness, false, UnitRealScale);
            List<PointF> pts2 = GetPathSegmentPointsWithCount(flat2, pts1.Count, false, false, ZH_StitchGlobal.VectorPathType.Line, Flatness, false, UnitRealScale);
            if (bFixedStart)
            {
                pts1.Insert(0, flat1[0]);
                pts2.Insert(0, flat2[0]);
            }
            // The section end closes the section (and is where the next one starts), so it is
            // always kept; bFixedEnd marks it as a fixed point the caller will not move.
            pts1.Add(flat1[flat1.Count - 1]);
            pts2.Add(flat2[flat2.Count - 1]);
            OutPath1.Clear();
            OutPath2.Clear();
            OutPath1.AddRange(pts1);
            OutPath2.AddRange(pts2);
            return OutPath1.Count > 0 && OutPath2.Count > 0;
        }

        /// <summary>
        /// Needle alignment: a point of List1 closer than 0.3 real units (3 × UnitRealScale path
        /// units) to the previous one is moved onto it, so crowded stitches on the inside of a bend
        /// share a needle hole; List2 is the partner side, which must still advance there.
        /// </summary>
        public static void AdjustToNearNeedle(List<PointF> List1, List<PointF> List2, float UnitRealScale)
        {
            if (List1 == null || List2 == null)
                return;
            float minDist = 3f * UnitRealScale;
            int n = Math.Min(List1.Count, List2.Count);
            for (int i = 1; i < n; i++)
            {
                if (PointsDistance(List1[i], List1[i - 1]) < minDist && PointsDistance(List2[i], List2[i - 1]) >= minDist)
                    List1[i] = List1[i - 1];
            }
        }

        /// <summary>
        /// Fill between two rails of matching points. RegionStitchType 1 stitches straight across
        /// and moves along the rails (a0 b0 b1 a1 a2 b2 ...); any other type zigzags (a0 b0 a1 b1
        /// ...). Unless bLongStitch, a crossing longer than MaxLen is split evenly, the split points
        /// staggered by OffsetRate of a piece from one crossing to the next.
        /// </summary>
        public static List<PointF> ChainFillStitchByTwoStitchPath(List<PointF> Path1, List<PointF> Path2, short RegionStitchType, float MaxLen, bool bLongStitch, float UnitRealScale, float OffsetRate)
        {
            List<PointF> result = new List<PointF>();
            if (Path1 == null || Path2 == null)
                return result;
            int n = Math.Min(Path1.Count, Path2.Count);
            if (n == 0)
                return result;
            // The order the needle visits the rail points.
            List<PointF> seq = new List<PointF>();
            for (int i = 0; i < n; i++)
            {
                if (RegionStitchType == 1 && i % 2 == 1)
                {
                    seq.Add(Path2[i]);
                    seq.Add(Path1[i]);
                }
                else
                {
                    seq.Add(Path1[i]);
                    seq.Add(Path2[i]);
                }
            }
            result.Add(seq[0]);
            float offset = OffsetRate;
            for (int i = 1; i < seq.Count; i++)
            {
                if (seq[i].Equals(seq[i - 1]))
                    continue;
                AddSplitStitch(result, seq[i - 1], seq[i], MaxLen, bLongStitch, offset);
                offset = -offset;
            }
            return result;
        }

        // Appends the stitch From→To (To included), split into even pieces no longer than MaxLen.
        private static void AddSplitStitch(List<PointF> Result, PointF From, PointF To, float MaxLen, bool bLongStitch, float Offset)
        {
            float len = PointsDistance(From, To);
            if (!bLongStitch && MaxLen > 0 && len > MaxLen)
            {
                int pieces = (int)Math.Ceiling(len / MaxLen);
                float piece = len / pieces;
                for (int k = 1; k < pieces; k++)
                {
                    float d = piece * k + piece * Offset;
                    if (d <= 0 || d >= len)
                        d = piece * k;
                    Result.Add(PointOnLine(From, To, d));
                }
            }
            Result.Add(To);
        }

        /// <summary>
        /// Fill between two side paths: they are split into matching points (SideStitchLen apart
        /// on the longer side, both ends included) and filled by ChainFillStitchByTwoStitchPath
        /// with crossings no longer than MaxLen.
        /// </summary>
        public static List<PointF> CreateFillStitchByTwoPath(List<PointF> Path1, List<PointF> Path2, ZH_StitchGlobal.VectorPathType PathType1, ZH_StitchGlobal.VectorPathType PathType2, short FillType, float SideStitchLen, float MaxLen, float Flatness, bool bKeepEnds, bool bLongStitch, float UnitRealScale)
        {
            List<PointF> result = new List<PointF>();
            if (Path1 == null || Path2 == null || Path1.Count < 2 || Path2.Count < 2)
                return result;
            List<PointF> flat1 = FlattenCurve(Path1, PathType1, false, Flatness);
            List<PointF> flat2 = FlattenCurve(Path2, PathType2, false, Flatness);
            bool bSwap = PolylineLength(flat1) < PolylineLength(flat2);
            List<PointF> longer = bSwap ? flat2 : flat1;
            List<PointF> shorter = bSwap ? flat1 : flat2;
            List<PointF> pts1 = GetPathSegmentPointsWithPitch(longer, SideStitchLen, false, false, ZH_StitchGlobal.VectorPathType.Line, Flatness, false, UnitRealScale);
            List<PointF> pts2 = GetPathSegmentPointsWithCount(shorter, pts1.Count, false, false, ZH_StitchGlobal.VectorPathType.Line, Flatness, false, UnitRealScale);
            if (bKeepEnds)
            {
                pts1.Insert(0, longer[0]);
                pts2.Insert(0, shorter[0]);
                pts1.Add(longer[longer.Count - 1]);
                pts2.Add(shorter[shorter.Count - 1]);
            }
            if (bSwap)
            {
                List<PointF> t = pts1; pts1 = pts2; pts2 = t;
            }
            return ChainFillStitchByTwoStitchPath(pts1, pts2, FillType, MaxLen, bLongStitch, UnitRealScale, 0);
        }

        #endregion
    }
}
