using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using TextProcess;
using Xunit;

namespace Tests
{
    /// <summary>
    /// TextProcess turns a letter into fill stitches: the glyph bitmap is thinned to a skeleton
    /// (clsSkeleton.Thinning), the skeleton and the glyph outline are cut into strokes
    /// (clsDecomposeShape.Decompose, DeShape) and each stroke is filled (clsStitchPath.StitchPath).
    /// The letters are drawn here as polygons: black on opaque white with a margin, as Thinning
    /// expects, and the same polygons are the outline parts.
    /// </summary>
    public class TextProcessTests
    {
        private const float Gauge = 4f;
        private const float MaxLen = 30f;

        private static Bitmap DrawLetter(params PointF[][] rings)
        {
            Bitmap bmp = new Bitmap(130, 130);
            using (Graphics g = Graphics.FromImage(bmp))
            using (GraphicsPath path = Outline(rings))
            {
                g.Clear(Color.White);
                g.SmoothingMode = SmoothingMode.None;
                g.FillPath(Brushes.Black, path);
            }
            return bmp;
        }

        private static GraphicsPath Outline(PointF[][] rings)
        {
            GraphicsPath path = new GraphicsPath(FillMode.Alternate);
            foreach (PointF[] ring in rings)
                path.AddPolygon(ring);
            return path;
        }

        private static List<clsPartData> Parts(params PointF[][] rings)
        {
            List<clsPartData> parts = new List<clsPartData>();
            foreach (PointF[] ring in rings)
            {
                clsPartData part = new clsPartData();
                part.PointData = ring.Select(p => new clsPointData { Pt = p }).ToList();
                part.Left = ring.Min(p => p.X);
                part.Right = ring.Max(p => p.X);
                part.Top = ring.Min(p => p.Y);
                part.Bottom = ring.Max(p => p.Y);
                parts.Add(part);
            }
            return parts;
        }

        // Thinning, Decompose and DeShape on one letter.
        private static clsDecomposeShape Decompose(PointF[][] rings, out clsSkeleton sk)
        {
            sk = new clsSkeleton();
            using (Bitmap bmp = DrawLetter(rings))
            using (Bitmap dest = new Bitmap(bmp.Width, bmp.Height))
            {
                Assert.True(sk.Thinning(bmp, dest, true));
            }
            List<clsPartData> parts = Parts(rings);
            clsDecomposeShape ds = new clsDecomposeShape();
            ds.Decompose(sk, parts);
            ds.DeShape(sk, parts);
            return ds;
        }

        // Each stitch point and the middle of each stitch lie in the letter (1.5 units of slack
        // for points on the outline).
        private static void AssertInside(PointF[][] rings, List<PointF> stitches)
        {
            using (GraphicsPath path = Outline(rings))
            using (Pen pen = new Pen(Color.Black, 3f))
            {
                Func<PointF, bool> inside = p => path.IsVisible(p) || path.IsOutlineVisible(p, pen);
                for (int i = 0; i < stitches.Count; i++)
                {
                    Assert.True(inside(stitches[i]), "stitch point outside the letter: " + stitches[i]);
                    if (i > 0)
                    {
                        PointF m = new PointF((stitches[i - 1].X + stitches[i].X) / 2, (stitches[i - 1].Y + stitches[i].Y) / 2);
                        Assert.True(inside(m), "stitch leaves the letter: " + stitches[i - 1] + " - " + stitches[i]);
                    }
                }
            }
        }

        private static void AssertEndsIndexed(clsShapeData shape)
        {
            List<PointF> ring = shape.SDList[0];
            Assert.Equal(shape.HeadSKLP1, ring[shape.HeadSKLPidx1]);
            Assert.Equal(shape.HeadSKLP2, ring[shape.HeadSKLPidx2]);
            Assert.Equal(shape.TailSKLP1, ring[shape.TailSKLPidx1]);
            Assert.Equal(shape.TailSKLP2, ring[shape.TailSKLPidx2]);
        }

        [Fact]
        public void LetterLIsThinnedCutIntoOneStrokeAndFilledInside()
        {
            PointF[] l = { new PointF(20, 10), new PointF(40, 10), new PointF(40, 80), new PointF(90, 80), new PointF(90, 100), new PointF(20, 100) };
            PointF[][] rings = { l };
            clsSkeleton sk;
            clsDecomposeShape ds = Decompose(rings, out sk);

            // One bent skeleton line, no junction: the L stays one stroke, from the top end to the
            // right end.
            Assert.Single(sk.LinesList);
            Assert.Empty(sk.IntersectList);
            clsShapeData shape = Assert.Single(ds.ShapeList);
            AssertEndsIndexed(shape);
            Assert.Equal(10f, shape.HeadSKLP1.Y);
            Assert.Equal(10f, shape.HeadSKLP2.Y);
            Assert.Equal(90f, shape.TailSKLP1.X);
            Assert.Equal(90f, shape.TailSKLP2.X);

            Assert.True(new clsStitchPath().StitchPath(shape, 0, Gauge, MaxLen, false, 1f, PointF.Empty));
            // The corner is cut once, across the bend.
            Assert.Equal(2, shape.DivideList.Count);
            AssertInside(rings, shape.StitchList);
            // The fill runs from the top end down the stem and along the foot to its end.
            Assert.Equal(10f, shape.StitchList[0].Y);
            Assert.True(shape.StitchList.Count > 2 * (90 + 50) / Gauge * 0.8, "too few stitches: " + shape.StitchList.Count);
            Assert.True(shape.StitchList.Skip(shape.StitchList.Count - 4).All(p => p.X > 80), "the fill stops short of the foot's end");
        }

        [Fact]
        public void LetterTIsSplitAtItsJunctionIntoTwoStrokes()
        {
            PointF[] t = { new PointF(10, 10), new PointF(100, 10), new PointF(100, 30), new PointF(65, 30), new PointF(65, 110), new PointF(45, 110), new PointF(45, 30), new PointF(10, 30) };
            PointF[][] rings = { t };
            clsSkeleton sk;
            clsDecomposeShape ds = Decompose(rings, out sk);

            Assert.Equal(3, sk.IntersectList.Single().BranchNum);
            // The cut closes the stem's mouth under the bar; the bar and the stem are the strokes.
            clsCutData cut = Assert.Single(ds.CutDataList);
            Assert.Equal(30f, cut.P1.Y);
            Assert.Equal(30f, cut.P2.Y);
            Assert.Equal(2, ds.ShapeList.Count);
            clsShapeData bar = ds.ShapeList.Single(s => s.Bottom <= 30);
            clsShapeData stem = ds.ShapeList.Single(s => s.Bottom > 100);
            Assert.Equal(45f, stem.Left);
            Assert.Equal(65f, stem.Right);

            foreach (clsShapeData shape in new[] { bar, stem })
            {
                AssertEndsIndexed(shape);
                Assert.True(new clsStitchPath().StitchPath(shape, 0, Gauge, MaxLen, false, 1f, PointF.Empty));
                Assert.NotEmpty(shape.StitchList);
                AssertInside(rings, shape.StitchList);
            }
            // The bar's stitches cross it from top to bottom edge.
            Assert.All(bar.StitchList, p => Assert.True(p.Y == 10 || p.Y == 30, "bar stitch off its edges: " + p));
        }

        /// <summary>
        /// A letter of two parts, one with a junction and one without (a T beside a bar): the part
        /// without a junction gets its skeleton line too.
        /// </summary>
        [Fact]
        public void PartWithoutAJunctionBesideAJunctionKeepsItsSkeletonLine()
        {
            PointF[] t = { new PointF(10, 10), new PointF(100, 10), new PointF(100, 30), new PointF(65, 30), new PointF(65, 110), new PointF(45, 110), new PointF(45, 30), new PointF(10, 30) };
            PointF[] bar = { new PointF(106, 20), new PointF(120, 20), new PointF(120, 110), new PointF(106, 110) };
            clsSkeleton sk = new clsSkeleton();
            using (Bitmap bmp = DrawLetter(t, bar))
            using (Bitmap dest = new Bitmap(bmp.Width, bmp.Height))
            {
                Assert.True(sk.Thinning(bmp, dest, true));
            }

            Assert.Equal(3, sk.IntersectList.Single().BranchNum);
            List<PointF> barLine = Assert.Single(sk.LinesList, l => l.All(p => p.X > 103));
            Assert.True(barLine.Max(p => p.Y) - barLine.Min(p => p.Y) > 60, "bar line too short");
        }

        [Fact]
        public void LetterOIsFilledAsARingBetweenItsTwoOutlines()
        {
            PointF[] outer = Ellipse(60, 60, 45);
            PointF[] inner = Ellipse(60, 60, 25);
            PointF[][] rings = { outer, inner };
            clsSkeleton sk;
            clsDecomposeShape ds = Decompose(rings, out sk);

            // The hole is joined to the outer ring: one shape, no ends.
            clsShapeData shape = Assert.Single(ds.ShapeList);
            Assert.Equal(2, shape.SDList.Count);
            Assert.Equal(PointF.Empty, shape.HeadSKLP1);

            Assert.True(new clsStitchPath().StitchPath(shape, 0, Gauge, MaxLen, false, 1f, PointF.Empty));
            AssertInside(rings, shape.StitchList);
            // The fill goes all the way round: stitches in every quarter of the ring.
            for (int q = 0; q < 4; q++)
            {
                double a0 = q * Math.PI / 2;
                Assert.Contains(shape.StitchList, p =>
                {
                    double a = Math.Atan2(p.Y - 60, p.X - 60);
                    if (a < 0) a += 2 * Math.PI;
                    return a >= a0 && a < a0 + Math.PI / 2;
                });
            }
        }

        private static PointF[] Ellipse(float cx, float cy, float r)
        {
            PointF[] pts = new PointF[48];
            for (int i = 0; i < pts.Length; i++)
            {
                double a = 2 * Math.PI * i / pts.Length;
                pts[i] = new PointF((float)(cx + r * Math.Cos(a)), (float)(cy + r * Math.Sin(a)));
            }
            return pts;
        }

        /// <summary>
        /// A stroke whose end is the outline's closing edge (last point back to the first): the
        /// end's indices must name that edge's points, since the fill walks the outline by index.
        /// With the end's second index left on the last point, one side ran along the end edge
        /// and the stitches no longer crossed the stroke.
        /// </summary>
        [Fact]
        public void StrokeEndingOnTheClosingEdgeIsFilledAcross()
        {
            PointF[] bar = { new PointF(20, 100), new PointF(20, 10), new PointF(40, 10), new PointF(40, 100) };
            PointF[][] rings = { bar };
            clsSkeleton sk;
            clsDecomposeShape ds = Decompose(rings, out sk);

            clsShapeData shape = Assert.Single(ds.ShapeList);
            AssertEndsIndexed(shape);
            Assert.True(new clsStitchPath().StitchPath(shape, 0, Gauge, MaxLen, false, 1f, PointF.Empty));
            Assert.All(shape.StitchList, p => Assert.True(p.X == 20 || p.X == 40, "stitch off the long sides: " + p));
            AssertInside(rings, shape.StitchList);
        }
    }
}
