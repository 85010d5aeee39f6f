using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using CommonLib;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The rules of GeoMath that its callers branch on.
    /// </summary>
    public class GeoMathTests
    {
        private static void Near(PointF expected, PointF actual, float tol = 0.01f)
        {
            Assert.True(Math.Abs(expected.X - actual.X) <= tol && Math.Abs(expected.Y - actual.Y) <= tol, "expected " + expected + ", got " + actual);
        }

        /// <summary>
        /// Shapes are drawn turned with Matrix.RotateAt(Rotation, Center) and their points are
        /// turned with Rotate: both must turn the same way.
        /// </summary>
        [Fact]
        public void RotateTurnsAsTheDrawingMatrixDoes()
        {
            PointF center = new PointF(10, 20);
            PointF[] pts = { new PointF(30, 25) };
            using (Matrix m = new Matrix())
            {
                m.RotateAt(30f, center);
                m.TransformPoints(pts);
            }
            Near(pts[0], GeoMath.Rotate(new PointF(30, 25), center, 30f));
            Near(new PointF(30, 25), GeoMath.Rotate(GeoMath.Rotate(new PointF(30, 25), center, 30f), center, -30f));
        }

        /// <summary>
        /// Callers test 0 (the segments cross), 1 (on the first segment only: with
        /// IsPointInsideLine), 0 or 2 (on the second segment) and 1 or 3 (off the second).
        /// </summary>
        [Fact]
        public void LinesIntersectionTellsWhichSegmentsHoldTheCrossing()
        {
            PointF ip = new PointF();
            Assert.Equal(0, GeoMath.LinesIntersection(new PointF(0, 0), new PointF(10, 0), new PointF(5, -5), new PointF(5, 5), ref ip));
            Near(new PointF(5, 0), ip);
            Assert.Equal(1, GeoMath.LinesIntersection(new PointF(0, 0), new PointF(10, 0), new PointF(5, 2), new PointF(5, 5), ref ip));
            Assert.True(GeoMath.IsPointInsideLine(ip, new PointF(0, 0), new PointF(10, 0)));
            Assert.Equal(2, GeoMath.LinesIntersection(new PointF(0, 0), new PointF(4, 0), new PointF(5, -5), new PointF(5, 5), ref ip));
            Assert.Equal(3, GeoMath.LinesIntersection(new PointF(0, 0), new PointF(4, 0), new PointF(5, 2), new PointF(5, 5), ref ip));
            Assert.Equal(-1, GeoMath.LinesIntersection(new PointF(0, 0), new PointF(4, 0), new PointF(0, 1), new PointF(4, 1), ref ip));
        }

        /// <summary>
        /// TextProcess shrinks a crossing's circle while a skeleton line gives -1 and stops on any
        /// other answer, so -1 must mean "inside the circle" only.
        /// </summary>
        [Fact]
        public void LineIntersectCircleAnswersMinusOneOnlyInsideTheCircle()
        {
            PointF i1 = new PointF(), i2 = new PointF();
            bool on1 = false, on2 = false;
            PointF c = new PointF(0, 0);
            Assert.Equal(-1, GeoMath.LineIntersectCircle(new PointF(-2, 0), new PointF(2, 0), c, 10, ref i1, ref i2, ref on1, ref on2));
            Assert.Equal(0, GeoMath.LineIntersectCircle(new PointF(20, 0), new PointF(30, 0), c, 10, ref i1, ref i2, ref on1, ref on2));
            Assert.Equal(0, GeoMath.LineIntersectCircle(new PointF(-20, 15), new PointF(20, 15), c, 10, ref i1, ref i2, ref on1, ref on2));
            Assert.Equal(2, GeoMath.LineIntersectCircle(new PointF(0, 0), new PointF(20, 0), c, 10, ref i1, ref i2, ref on1, ref on2));
            Assert.False(on1);
            Assert.True(on2);
            Near(new PointF(10, 0), i2);
        }

        /// <summary>
        /// The motif path's walk (shapeMotifLines.GetMotifPath) calls PointOnLine with the
        /// remaining length until it is used up: a 25-long segment at 10 gives 10 and 20.
        /// </summary>
        [Fact]
        public void PointOnLineWalkStepsAlongASegmentAndEnds()
        {
            PointF prev = new PointF(0, 0), end = new PointF(0, 25);
            float length = GeoMath.PointsDistance(prev, end);
            List<PointF> pts = new List<PointF>();
            int guard = 0;
            while (length > 10 && guard++ < 10)
            {
                float remain = 0;
                PointF pt = new PointF();
                if (GeoMath.PointOnLine(prev, end, 10, ref remain, ref pt, ref length))
                {
                    pts.Add(pt);
                    prev = pt;
                }
                else
                {
                    length = 0;
                }
            }
            Assert.Equal(2, pts.Count);
            Near(new PointF(0, 10), pts[0]);
            Near(new PointF(0, 20), pts[1]);
        }

        /// <summary>
        /// The fill between two rails zigzags from one rail to the other, and a crossing longer
        /// than the longest stitch is split unless long stitches are asked for.
        /// </summary>
        [Fact]
        public void ChainFillZigzagsBetweenTheRailsAndSplitsLongCrossings()
        {
            List<PointF> a = new List<PointF> { new PointF(0, 0), new PointF(4, 0) };
            List<PointF> b = new List<PointF> { new PointF(0, 10), new PointF(4, 10) };
            List<PointF> fill = GeoMath.ChainFillStitchByTwoStitchPath(a, b, 0, 30f, false, 1f, 0f);
            Assert.Equal(new[] { a[0], b[0], a[1], b[1] }, fill.ToArray());

            fill = GeoMath.ChainFillStitchByTwoStitchPath(a, b, 0, 4f, false, 1f, 0f);
            Assert.Equal(b[1], fill[fill.Count - 1]);
            for (int i = 1; i < fill.Count; i++)
                Assert.True(GeoMath.PointsDistance(fill[i - 1], fill[i]) <= 4.001f);

            Assert.Equal(4, GeoMath.ChainFillStitchByTwoStitchPath(a, b, 0, 4f, true, 1f, 0f).Count);
        }
    }
}
