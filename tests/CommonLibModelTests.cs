/*
 * Checks three things in CommonLib's Functions class without opening any window: cutting a
 * straight path into stitches of a fixed length, building a jump and a stitch for each point, and
 * reading a registry value that falls back to a default. Each test builds its points in place and
 * compares the returned clsStitchPoint lists by position and by code.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using CommonLib;
using Xunit;

namespace Tests
{
    /// <summary>
    /// CommonLib's stitch model: stitch and jump lists from points (Functions), and the registry
    /// settings it reads.
    /// </summary>
    public class CommonLibModelTests
    {
        [Fact]
        public void StitchLineSplitsAPathAtTheStitchLength()
        {
            List<PointF> line = new List<PointF> { new PointF(0, 0), new PointF(10, 0) };
            // The 3f argument is the stitch length, as the expected X values show. A 10-long line
            // gets a point every 3 from its start and a last point at its end, so the final stitch
            // is only 1 long.
            List<clsStitchPoint> stitches = Functions.GetStitchLineList(line, ZH_StitchGlobal.VectorPathType.Line, 1f, false, false, 3f, false, 1f);

            // X is rounded to three decimals so that floating-point drift along the path does not
            // break the exact comparison.
            Assert.Equal(new[] { 0f, 3f, 6f, 9f, 10f }, stitches.Select(s => (float)Math.Round(s.Pt.X, 3)).ToArray());
            Assert.All(stitches, s => Assert.Equal(CodeTypes.Stitch, s.Code));

            // Long stitches: every point after the start carries LongStitch.
            stitches = Functions.GetStitchLineList(line, ZH_StitchGlobal.VectorPathType.Line, 1f, false, false, 3f, true, 1f);
            Assert.Equal(CodeTypes.Stitch, stitches[0].Code);
            Assert.All(stitches.Skip(1), s => Assert.Equal(CodeTypes.LongStitch, s.Code));

            // A path shorter than one stitch gives its two ends only, no zero-length stitch.
            List<PointF> shortLine = new List<PointF> { new PointF(0, 0), new PointF(2, 0) };
            stitches = Functions.GetStitchLineList(shortLine, ZH_StitchGlobal.VectorPathType.Line, 1f, false, false, 3f, false, 1f);
            Assert.Equal(new[] { new PointF(0, 0), new PointF(2, 0) }, stitches.Select(s => s.Pt).ToArray());
        }

        [Fact]
        public void JumpListJumpsToEachPointAndStitchesThere()
        {
            List<PointF> pts = new List<PointF> { new PointF(1, 2), new PointF(5, 7) };
            // Two points give four entries, a Jump to each point and then a Stitch at that same
            // point.
            List<clsStitchPoint> list = Functions.GetJumpLineList(pts);

            Assert.Equal(new[] { CodeTypes.Jump, CodeTypes.Stitch, CodeTypes.Jump, CodeTypes.Stitch }, list.Select(s => s.Code).ToArray());
            Assert.Equal(new[] { pts[0], pts[0], pts[1], pts[1] }, list.Select(s => s.Pt).ToArray());
        }

        [Fact]
        public void LoadRegisterGivesTheDefaultWhenNothingIsStored()
        {
            // The key name gets a new GUID on every run, so nothing can already be stored under it
            // and the call must return the given default.
            string key = "CommonLibModelTests_" + Guid.NewGuid().ToString("N");
            Assert.Equal("English", Functions.LoadRegister("Software\\CommonLibModelTests", key, "Language", "English"));
        }
    }
}
