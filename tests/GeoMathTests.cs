using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Linq;
using System.Reflection;
using CommonLib;
using PicStitch;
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

        /// <summary>
        /// The zigzag outline from the canvas (GenZigzagStitchByBCOffset) stays within half its
        /// width of the line, also on a segment that turns right round, where the start and end
        /// normals point opposite ways.
        /// </summary>
        [Fact]
        public void ZigzagByOffsetStaysAlongAUTurnSegment()
        {
            List<PointF> bz = new List<PointF> { new PointF(0, 0), new PointF(0, 40), new PointF(40, 40), new PointF(40, 0) };
            List<PointF> zig = clsZigzagStitchGenerator.GenZigzagStitchByBCOffset(ZH_StitchGlobal.VectorPathType.Bezier, bz, 20f, 60f, false);
            PointF[] line;
            using (GraphicsPath gp = new GraphicsPath())
            {
                gp.AddBeziers(bz.ToArray());
                gp.Flatten();
                line = gp.PathPoints;
            }
            float half = 60f * 96f / 254f / 2;
            Assert.True(zig.Count > 10, "stitch points: " + zig.Count);
            Assert.All(zig, p => Assert.True(line.Min(q => GeoMath.PointsDistance(p, q)) <= half + 1, "off the line: " + p));
        }

        /// <summary>
        /// Colour blocks pad the picture by 5 white pixels before finding edges and take the
        /// padding off again, so the edges of a 24bpp picture lie on its red square as for 32bpp.
        /// </summary>
        [Fact]
        public void ColorBlockEdgesOfA24bppPictureLieOnTheShape()
        {
            Bitmap bmp = new Bitmap(61, 50, PixelFormat.Format24bppRgb);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.Clear(Color.White);
                g.FillRectangle(Brushes.Red, 20, 10, 20, 20);
            }
            ColorBlocks cb = new ColorBlocks(bmp, new List<Color> { Color.FromArgb(255, 0, 0) }, false);
            List<Point> edge = cb.Blocks.SelectMany(b => b.PEdges).SelectMany(e => e).ToList();
            Assert.True(edge.Count > 40, "edge points: " + edge.Count);
            Assert.All(edge, p => Assert.True(p.X >= 19 && p.X <= 40 && p.Y >= 9 && p.Y <= 30, "off the square: " + p));
        }

        /// <summary>
        /// A motif fill made again on the same object after an edit, here of the spacing, stitches
        /// as a new object with the edited settings does: the angle and offset are taken as set.
        /// </summary>
        [Fact]
        public void MotifFillMadeAgainAfterAnEditMatchesAFreshFill()
        {
            List<PointF> square = new List<PointF> { new PointF(0, 0) };
            PointF[] corners = { new PointF(90, 0), new PointF(90, 60), new PointF(0, 60), new PointF(0, 0) };
            foreach (PointF c in corners)
            {
                PointF a = square[square.Count - 1];
                square.Add(new PointF(a.X + (c.X - a.X) / 3, a.Y + (c.Y - a.Y) / 3));
                square.Add(new PointF(a.X + 2 * (c.X - a.X) / 3, a.Y + 2 * (c.Y - a.Y) / 3));
                square.Add(c);
            }
            Func<double, BlockStitch> motif = hDistance =>
            {
                ZH_StitchGlobal.BlockStitchPara BP = new ZH_StitchGlobal.BlockStitchPara(true);
                BP.BlockStitchType = ZH_StitchGlobal.BlockStitchOptionType.Motif;
                BP.MotifAngle = 30;
                BP.MotifOffset = 60;
                BP.MotifHDistance = hDistance;
                BP.Motif_w = BP.n_Motif_w = BP.Motif_h = BP.n_Motif_h = 50;
                BP.MotifLength = 20;
                BP.MotifPath = new List<PointF> { new PointF(-9, 0), new PointF(-4.5f, -6), new PointF(0, 0), new PointF(4.5f, 6), new PointF(9, 0) };
                MethodInfo set = typeof(clsFunction).GetMethod("SetStitchPara", BindingFlags.Static | BindingFlags.NonPublic, null,
                    new[] { typeof(ZH_StitchGlobal.BlockStitchPara), typeof(List<List<PointF>>), typeof(List<List<List<PointF>>>), typeof(List<bool>) }, null);
                return (BlockStitch)set.Invoke(null, new object[] { BP, new List<List<PointF>> { square }, new List<List<List<PointF>>> { new List<List<PointF>> { square } }, new List<bool> { true } });
            };

            BlockStitch edited = motif(0);
            Assert.Equal("", edited.GenStitches());
            ((MotifStitch)edited).MotifHDistance = 20;
            Assert.Equal("", edited.GenStitches());
            BlockStitch fresh = motif(20);
            Assert.Equal("", fresh.GenStitches());

            Assert.True(fresh.Stitch_Points.Count > 20, "stitch points: " + fresh.Stitch_Points.Count);
            Assert.Equal(fresh.Stitch_Points, edited.Stitch_Points);
        }
    }
}
