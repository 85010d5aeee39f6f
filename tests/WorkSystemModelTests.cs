/*
 * These tests build designs in a GraphicsList through two helpers, put them through binary
 * writers, file writers or editing calls, and check what comes back. The serialization tests write
 * to a MemoryStream, rewind it, and read into a fresh GraphicsList in the same order the parts
 * were written. The file-format tests write under a unique temp name and delete every file they
 * may create in a finally block. The editing tests cover undo and redo, grouping, clipboard,
 * deletion and run data. The HUS and VIP readers are checked against data files placed beside the
 * test assembly.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using CommonLib;
using WorkSystem;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The WorkSystem model: the design list (GraphicsList) with its file formats, undo, grouping
    /// and clipboard, and the embroidery file readers and writers.
    /// </summary>
    public class WorkSystemModelTests
    {
        /// <summary>
        /// Takes coordinates as flat pairs, so xy must hold an even count of values; for example,
        /// 0, 0, 10, 0, 20, 5 gives three stitch points, and an odd count would read past the end
        /// at xy[i + 1].
        /// </summary>
        private static shapeStitch NewStitch(GraphicsList gl, Color color, params float[] xy)
        {
            List<clsStitchPoint> pts = new List<clsStitchPoint>();
            for (int i = 0; i < xy.Length; i += 2)
            {
                pts.Add(new clsStitchPoint(CodeTypes.Stitch, xy[i], xy[i + 1]));
            }
            shapeStitch s = new shapeStitch(pts, color);
            s.NewSizeData();
            // The ID comes from the list before Add, so every object the helpers add gets its own
            // ID; the order and paste tests compare objects by these IDs.
            s.ID = gl.GetAvailableID();
            gl.Add(s);
            // A stitch is registered in the design list and also in the stitch order list, which
            // the order, deletion and run-data tests read back.
            gl.AddStitchToOrderList(s);
            return s;
        }

        /// <summary>
        /// Unlike NewStitch, this helper does not enter the shape in the stitch order list.
        /// </summary>
        private static shapeRectangle NewRectangle(GraphicsList gl, float x, float y, float w, float h)
        {
            shapeRectangle r = new shapeRectangle(x, y, w, h, Color.Black, Color.White, false, 1);
            r.ID = gl.GetAvailableID();
            gl.Add(r);
            return r;
        }

        [Fact]
        public void SedObjectsAndStitchOrderSurviveWriteAndRead()
        {
            GraphicsList gl = new GraphicsList();
            NewRectangle(gl, 10, 20, 100, 50);
            shapeStitch a = NewStitch(gl, Color.Red, 0, 0, 10, 0, 20, 5);
            shapeStitch b = NewStitch(gl, Color.Blue, 30, 30, 40, 40);
            // the stitch order is b before a
            gl.SetStitchesOrder(new List<shapeStitch> { b, a });

            MemoryStream ms = new MemoryStream();
            BinaryWriter w = new BinaryWriter(ms);
            // The object data and the stitch order go into one stream, so they must be read back
            // in the same order.
            gl.WriteObject(w, 1f, 1f);
            gl.WriteStitchOrderData(w);
            // Rewinds the stream so the reader starts at the first written byte.
            ms.Position = 0;

            GraphicsList read = new GraphicsList();
            BinaryReader r = new BinaryReader(ms);
            Assert.True(read.ReadObject(r, 1f, 1f, "1.11"));
            Assert.True(read.ReadStitchOrderData(r));

            // Only the rectangle is counted as a design-layer object here; the two stitches come
            // back through the stitch order list.
            Assert.Equal(1, read.DesignLayerCount);
            GraphicShape rect = read.GetDesignObject(0);
            Assert.IsType<shapeRectangle>(rect);
            Assert.Equal(new RectangleF(10, 20, 100, 50), rect.SizeRectangle);
            List<shapeStitch> order = read.GetStitchOrderList(false);
            // The order b, a set before writing must survive; insertion order alone would give a,
            // b.
            Assert.Equal(new[] { b.ID, a.ID }, order.Select(s => s.ID).ToArray());
            Assert.Equal(Color.Blue.ToArgb(), order[0].PenColor.ToArgb());
            // The last point of a is its last xy pair, (20, 5).
            Assert.Equal(new PointF(20, 5), order[1].GetLastPoint(true));
        }

        [Fact]
        public void SedKeepsTheFillAndTheLineMotifApart()
        {
            GraphicsList gl = new GraphicsList();
            shapeRectangle rect = NewRectangle(gl, 10, 20, 100, 50);
            // The fill motif (BSPara) and the line motif (LSPara) get different names and point
            // counts (one point versus two), so swapped or merged data fails the asserts.
            rect.BSPara.MotifPath.Add(new PointF(1, 2));
            rect.BSPara.MotifName = "fill.mtf";
            rect.LSPara.MotifPath.Add(new PointF(3, 4));
            rect.LSPara.MotifPath.Add(new PointF(5, 6));
            rect.LSPara.MotifName = "line.mtf";

            MemoryStream ms = new MemoryStream();
            gl.WriteObject(new BinaryWriter(ms), 1f, 1f);
            ms.Position = 0;
            GraphicsList read = new GraphicsList();
            Assert.True(read.ReadObject(new BinaryReader(ms), 1f, 1f, "1.11"));

            GraphicShape back = read.GetDesignObject(0);
            Assert.Equal("fill.mtf", back.BSPara.MotifName);
            Assert.Equal(new[] { new PointF(1, 2) }, back.BSPara.MotifPath);
            Assert.Equal("line.mtf", back.LSPara.MotifName);
            Assert.Equal(new[] { new PointF(3, 4), new PointF(5, 6) }, back.LSPara.MotifPath);
        }

        [Fact]
        public void ReadObjectRefusesAnUnknownVersion()
        {
            GraphicsList gl = new GraphicsList();
            MemoryStream ms = new MemoryStream(new byte[8]);
            // Eight zero bytes with version "2.0": ReadObject must return false for this version.
            Assert.False(gl.ReadObject(new BinaryReader(ms), 1f, 1f, "2.0"));
        }

        [Fact]
        public void SavedZhsReadsBackTheStitchBlocks()
        {
            // The brand text takes more bytes than characters; the stitch data must still be found.
            GraphicsList gl = new GraphicsList();
            // "Gütermann" holds a non-ASCII letter, which takes more bytes than characters when
            // encoded, as the test comment notes.
            NewStitch(gl, Color.Red, 0, 0, 10, 0, 20, 0, 20, 10).BrandName = "G\u00fctermann";
            NewStitch(gl, Color.Blue, 50, 50, 60, 50, 60, 60);
            gl.bWriteZHSBmp = false;

            MemoryStream ms = new MemoryStream();
            Assert.True(gl.SaveZHS(new BinaryWriter(ms), 1f, 1f, 1f, "0001", 100, 100));

            ZHSFile zhs = new ZHSFile();
            // ReadFile signals success with a result of zero or more.
            Assert.True(zhs.ReadFile(new MemoryStream(ms.ToArray())) >= 0);
            Assert.Equal(2, zhs.StitchBlockList.Count);
            Assert.Equal("G\u00fctermann", zhs.StitchBlockList[0].BrandName);
            // Only the blue component is compared; for Color.Blue that is 255.
            Assert.Equal(Color.Blue.B, zhs.StitchBlockList[1].colorB);
            List<clsStitchPoint> last = zhs.StitchBlockList[1].StitchPath.Where(p => p.Code == CodeTypes.Stitch).ToList();
            Assert.Equal(60, last[last.Count - 1].Pt.X, 0);
            // Y is compared by absolute value, because the reader may store Y negated; the last
            // stitch point written was (60, 60).
            Assert.Equal(60, Math.Abs(last[last.Count - 1].Pt.Y), 0);
        }

        [Fact]
        public void DstWrittenFromBlocksReadsBackWithLongStitchesSplit()
        {
            // DST records move at most 121 units; the writer splits longer moves. The writer takes
            // file coordinates (Y up); the reader stores Y negated, as every reader does.
            DSTFile dst = new DSTFile();
            clsStitchBlock block = new clsStitchBlock();
            block.StartCoord = new PointF(0, 0);
            block.StitchPath.Add(new clsStitchPoint(CodeTypes.STITCH, 0, 0));
            block.StitchPath.Add(new clsStitchPoint(CodeTypes.STITCH, 100, 0));
            // The step from (100, 0) to (400, 50) is 300 units in X. That is more than the 121 one
            // record can hold, so the writer must split it into at least three records, which is
            // why at least four points are expected back.
            block.StitchPath.Add(new clsStitchPoint(CodeTypes.STITCH, 400, 50));
            dst.StitchBlockList.Add(block);
            // The size range is computed from the block list before writing.
            dst.GetSizeRange();

            // A GUID in "N" format (32 hex digits, no hyphens) keeps parallel or repeated runs
            // from sharing a file.
            string path = Path.Combine(Path.GetTempPath(), "wsmodel_" + Guid.NewGuid().ToString("N") + ".dst");
            try
            {
                Assert.True(dst.WriteFile(path) > 0);
                DSTFile read = new DSTFile();
                Assert.True(read.ReadFile(path) > 0);
                List<clsStitchPoint> pts = read.StitchBlockList.SelectMany(b => b.StitchPath).ToList();
                PointF end = pts[pts.Count - 1].Pt;
                Assert.Equal(400, end.X, 0);
                // The point was written with Y = 50; the reader negates Y, so -50 is expected.
                Assert.Equal(-50, end.Y, 0);
                Assert.True(pts.Count >= 4);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void StitchFilesAreWrittenToANameWithoutExtension()
        {
            clsStitchBlock block = new clsStitchBlock();
            block.StartCoord = new PointF(0, 0);
            block.StitchPath.Add(new clsStitchPoint(CodeTypes.STITCH, 0, 0));
            block.StitchPath.Add(new clsStitchPoint(CodeTypes.STITCH, 100, 50));
            // No extension here: the writers must accept the name as given rather than require
            // one.
            string path = Path.Combine(Path.GetTempPath(), "wsmodel_" + Guid.NewGuid().ToString("N"));
            try
            {
                DSTFile dst = new DSTFile();
                dst.StitchBlockList.Add(block);
                dst.GetSizeRange();
                Assert.True(dst.WriteFile(path) > 0);
                Assert.True(new DSTFile().ReadFile(path) > 0);

                EXPFile exp = new EXPFile();
                exp.StitchBlockList.Add(block);
                // One colour entry is given for the single block.
                exp.ColorList.Add(new clsColorData());
                Assert.True(exp.WriteFile(path) > 0);
                // The EXP writer creates a companion file named by appending ".inf" to the full
                // path, so cleanup deletes path + ".inf".
                Assert.True(File.Exists(path + ".inf"));
            }
            finally
            {
                File.Delete(path);
                File.Delete(path + ".inf");
            }
        }

        [Fact]
        public void PcsWriteAndReadKeepsPointsAndSplitsLongStitchesEvenly()
        {
            PCSFile pcs = new PCSFile();
            clsStitchBlock block = new clsStitchBlock();
            block.StartCoord = new PointF(0, 0);
            block.StitchPath.Add(new clsStitchPoint(CodeTypes.STITCH, 0, 0));
            block.StitchPath.Add(new clsStitchPoint(CodeTypes.STITCH, 100, 0));
            // From (100, 0) to (500, -200) the step is (400, -200); an even split into four gives
            // steps of (100, -50), as the expected list shows.
            block.StitchPath.Add(new clsStitchPoint(CodeTypes.STITCH, 500, -200));
            block.colorR = 255;
            pcs.StitchBlockList.Add(block);

            string path = Path.Combine(Path.GetTempPath(), "wsmodel_" + Guid.NewGuid().ToString("N") + ".pcs");
            try
            {
                // The using block closes the stream before the file is read back by path.
                using (FileStream fs = new FileStream(path, FileMode.Create))
                {
                    Assert.True(pcs.WriteFile(fs) > 0);
                }
                PCSFile read = new PCSFile();
                Assert.True(read.ReadFile(path) >= 0);
                List<PointF> pts = read.StitchBlockList.SelectMany(b => b.StitchPath).Select(p => p.Pt).ToList();
                // the 400-unit stitch comes back as four pieces of (100, -50)
                Assert.Equal(new[] { new PointF(0, 0), new PointF(100, 0), new PointF(200, -50), new PointF(300, -100), new PointF(400, -150), new PointF(500, -200) }, pts);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void SavedExpReadsBackWithBoundsAndLongThreadNames()
        {
            GraphicsList gl = new GraphicsList();
            gl.bWriteZHSBmp = false;
            NewStitch(gl, Color.Red, 0, 0, 10, 0, 20, 10);
            shapeStitch second = NewStitch(gl, Color.Blue, 40, 40, 50, 40, 60, 50);
            // A 300-character colour name checks that long thread names come back whole.
            second.ColorName = new string('n', 300);

            string path = Path.Combine(Path.GetTempPath(), "wsmodel_" + Guid.NewGuid().ToString("N") + ".exp");
            // Here the path ends in ".exp", so the companion name is built with ChangeExtension
            // for cleanup.
            string inf = Path.ChangeExtension(path, ".inf");
            try
            {
                Assert.True(gl.SaveEXP(path, 1f, 1f, 1f, "0001", 100, 100));
                EXPFile exp = new EXPFile();
                Assert.True(exp.ReadFile(path) >= 0);
                Assert.Equal(2, exp.StitchBlockList.Count);
                Assert.Equal(second.ColorName, exp.StitchBlockList[1].ColorName);
                // block start and end lie on the block's first and last stitch (Y negated like the
                // points), so the bounds are those of the stitches
                foreach (clsStitchBlock b in exp.StitchBlockList)
                {
                    // StartCoord is compared with the first point coded CodeTypes.Stitch, not
                    // simply the first point of the path.
                    Assert.Equal(b.StitchPath.First(sp => sp.Code == CodeTypes.Stitch).Pt, b.StartCoord);
                    Assert.Equal(b.StitchPath.Last().Pt, b.EndCoord);
                }
                List<PointF> all = exp.StitchBlockList.SelectMany(b => b.StitchPath).Select(sp => sp.Pt).ToList();
                // The file's Y bounds must equal the min and max Y over all read points, which are
                // in the reader's negated Y.
                Assert.Equal(all.Min(p => p.Y), exp.MinXY.Y, 0);
                Assert.Equal(all.Max(p => p.Y), exp.MaxXY.Y, 0);
            }
            finally
            {
                File.Delete(path);
                File.Delete(inf);
            }
        }

        [Fact]
        public void FontLetterDesignedFromItsOutlineIsSavedAndLoaded()
        {
            GraphicsList gl = new GraphicsList();
            string fontName = FontFamily.GenericSansSerif.Name;
            using (Bitmap bmp = new Bitmap(10, 10))
            using (Graphics g = Graphics.FromImage(bmp))
            {
                // ID 65 is used for the letter "A" through the rest of the test.
                Assert.NotNull(gl.AddFontObject(g, 65, "A", fontName, 0, 10, 0.75f, 100f, 0.5f));
            }
            shapeFont font = gl.GetFontObject(65);
            RectangleF box = font.SizeRectangle;
            // The selection polygon is the font's bounding box grown by 5 units on every side, so
            // it encloses the whole letter outline.
            List<PointF> area = new List<PointF> { new PointF(box.Left - 5, box.Top - 5), new PointF(box.Right + 5, box.Top - 5),
                new PointF(box.Right + 5, box.Bottom + 5), new PointF(box.Left - 5, box.Bottom + 5) };

            // pick the outline points of the letter and make a fill block of them
            gl.FontMarkAreaPoints(area);
            // More than two points must be picked before a fill block can be made of them.
            Assert.True(gl.SelectPathPoints > 2);
            Assert.True(gl.AddFontBlock(65, 0));
            Assert.Single(gl.GetFontBlockList());
            // a fill block is kept only with its skeleton (the stitch direction)
            shapeFontSkLine sk = new shapeFontSkLine(box.Left + 5, box.Top + 5, box.Right - 5, box.Bottom - 5);
            sk.ID = gl.GetAvailableID();
            gl.Add(sk);
            gl.SetFontBlockSkeleton(65, sk);
            Assert.Same(sk, gl.GetSkeletonBySelectedBlock(gl.GetFontBlockList()[0].DesignData));
            // The design counts as changed until SetFontBeenDesigned marks it; after that,
            // CheckFontDesignStatus reports true.
            Assert.True(gl.IsFontDesignChanged(65));
            gl.SetFontBeenDesigned(65);
            Assert.True(gl.CheckFontDesignStatus(65));

            MemoryStream ms = new MemoryStream();
            // The font design data goes through its own writer and reader pair, read with version
            // "1.1".
            gl.WriteFOD(new BinaryWriter(ms), 1f, 1f);
            ms.Position = 0;
            GraphicsList read = new GraphicsList();
            Assert.True(read.ReadFOD(new BinaryReader(ms), 1f, 1f, "1.1"));
            Assert.Equal(new List<int> { 65 }, read.GetDesignLetterIDList(-1, false));
            Assert.NotNull(read.LoadFontObject(65));
            List<clsFontDesignerData> blocks = read.GetFontBlockList();
            Assert.Single(blocks);
            // The block must come back with the same number of outline points and still be tied to
            // a skeleton of the same type.
            Assert.Equal(gl.GetFontBlockList()[0].DesignData.GetPointCount(), blocks[0].DesignData.GetPointCount());
            Assert.IsType<shapeFontSkLine>(read.GetSkeletonBySelectedBlock(blocks[0].DesignData));
        }

        [Fact]
        public void UndoAndRedoOfAddAndMove()
        {
            GraphicsList gl = new GraphicsList();
            shapeRectangle r = NewRectangle(gl, 0, 0, 20, 20);
            // Each step takes a fresh undo ID, so Undo reverts the move and the add one at a time.
            gl.AddToUndoBuffer(r, OPType.New, gl.GetNewUndoID());
            r.Move(30, 40);
            gl.AddToUndoBuffer_Move(r, gl.GetNewUndoID(), 30, 40);

            // Undo runs in reverse order: first the move goes back to (0, 0), then the add is
            // removed. Redo replays them in the original order.
            Assert.True(gl.Undo());
            Assert.Equal(new PointF(0, 0), gl.GetDesignObject(0).SizeRectangle.Location);
            Assert.True(gl.Undo());
            Assert.Equal(0, gl.DesignLayerCount);
            Assert.True(gl.Redo());
            Assert.Equal(1, gl.DesignLayerCount);
            Assert.True(gl.Redo());
            Assert.Equal(new PointF(30, 40), gl.GetDesignObject(0).SizeRectangle.Location);
        }

        [Fact]
        public void RedoPutsAStitchPointBackBetweenTheLastTwo()
        {
            GraphicsList gl = new GraphicsList();
            shapeStitch s = NewStitch(gl, Color.Red, 0, 0, 10, 0, 20, 0, 30, 0);
            s.Selected = true;
            // With s selected, a point at (25, 0) is inserted between the last two points (20, 0)
            // and (30, 0), at index 3.
            Assert.True(gl.NewPoint(new PointF(25, 0)));
            List<PointF> inserted = s.GetPointList(false);
            Assert.Equal(new PointF(25, 0), inserted[3]);

            Assert.True(gl.Undo());
            // After Undo the stitch again has its original four points.
            Assert.Equal(4, s.PointCount);
            Assert.True(gl.Redo());
            Assert.Equal(inserted, s.GetPointList(false));
        }

        [Fact]
        public void GroupAndUngroupSelection()
        {
            GraphicsList gl = new GraphicsList();
            NewRectangle(gl, 0, 0, 10, 10).Selected = true;
            NewRectangle(gl, 50, 0, 10, 10).Selected = true;

            // Two selected rectangles become one group, leaving one design-layer object.
            shapeGroup group = gl.GroupSelection();
            Assert.NotNull(group);
            Assert.Equal(1, gl.DesignLayerCount);
            Assert.True(gl.ContainGroupObject());

            Assert.True(gl.UnGroupSelection());
            Assert.Equal(2, gl.DesignLayerCount);
            Assert.False(gl.ContainGroupObject());
            // Undo reverts the ungroup, returning to the single group.
            Assert.True(gl.Undo());
            Assert.Equal(1, gl.DesignLayerCount);
        }

        [Fact]
        public void CopyAndPasteAddsAShiftedCopy()
        {
            GraphicsList gl = new GraphicsList();
            shapeRectangle r = NewRectangle(gl, 5, 5, 10, 10);
            r.Selected = true;
            gl.Copy();
            Assert.True(gl.IsPasteEnabled());
            // The pasted copy is placed at index 0 with a new ID. It is shifted by (10, 10), from
            // (5, 5) to (15, 15).
            Assert.True(gl.Paste(true, false, false));

            Assert.Equal(2, gl.DesignLayerCount);
            GraphicShape pasted = gl.GetDesignObject(0);
            Assert.NotEqual(r.ID, pasted.ID);
            Assert.Equal(new PointF(15, 15), pasted.SizeRectangle.Location);
        }

        [Fact]
        public void DeleteSelectionRemovesStitchFromOrderAndUndoPutsItBack()
        {
            GraphicsList gl = new GraphicsList();
            NewStitch(gl, Color.Red, 0, 0, 10, 10);
            shapeStitch b = NewStitch(gl, Color.Blue, 20, 20, 30, 30);
            b.Selected = true;
            // Deleting the selected stitch also takes it out of the stitch order; Undo restores
            // both.
            Assert.True(gl.DeleteSelection());
            Assert.Single(gl.GetStitchOrderList(false));
            Assert.True(gl.Undo());
            Assert.Equal(2, gl.GetStitchOrderList(false).Count);
            Assert.True(gl.IsExistStitch());
        }

        [Fact]
        public void RunDataCoversEveryStitchObject()
        {
            GraphicsList gl = new GraphicsList();
            NewStitch(gl, Color.Red, 0, 0, 10, 0, 20, 0);
            NewStitch(gl, Color.Blue, 0, 10, 10, 10);
            // Builds one run block per stitch object: 3 + 2 points give 5 stitches in 2 blocks.
            Assert.True(gl.GetStitchesData(1f, 1f, 1f, true));
            Assert.Equal(2, gl.StitchesData.BlockList.Count);
            Assert.Equal(5, gl.StitchesData.TotalStitchCount);
            // ClearStitchesData empties the block list.
            gl.ClearStitchesData();
            Assert.Empty(gl.StitchesData.BlockList);
        }

        // data/hus_vip: 23 stitches in red, green and blue written from the formats' public layout,
        // with a jump (pub.hus, pub.vip) or a trim (pubtrim.hus) inside the first colour; 34 commands.
        private static T ReadHusVip<T>(string name) where T : HUSFile, new()
        {
            // The new() constraint lets one helper create either reader; VIPFile is used through
            // it as a HUSFile.
            T file = new T();
            // Every data file must report 34 from ReadFile; the path is resolved from the test
            // assembly's folder, not the working directory.
            Assert.Equal(34, file.ReadFile(Path.Combine(Path.GetDirectoryName(typeof(WorkSystemModelTests).Assembly.Location), "data", "hus_vip", name)));
            return file;
        }

        [Fact]
        public void HusReaderReadsStitchesColorsAndJumpOfThePublicLayout()
        {
            HUSFile hus = ReadHusVip<HUSFile>("pub.hus");
            // The block stitch counts 16, 4 and 3 sum to the 23 stitches of the data file.
            Assert.Equal(new[] { 8 + 8, 4, 3 }, hus.StitchBlockList.Select(b => b.StitchNum));
            Assert.Equal(new[] { Color.Red.ToArgb(), Color.Lime.ToArgb(), Color.Blue.ToArgb() },
                hus.StitchBlockList.Select(b => Color.FromArgb(b.colorR, b.colorG, b.colorB).ToArgb()));
            // The jump stays inside the first colour block as exactly one JUMP point.
            Assert.Single(hus.StitchBlockList[0].StitchPath, p => p.Code == CodeTypes.JUMP);
        }

        [Fact]
        public void HusReaderKeepsATrimAsAMove()
        {
            // pubtrim.hus has a trim (0x88) where pub.hus has a jump: the design goes on, moved alike
            Func<HUSFile, string> path = f => string.Join(" ", f.StitchBlockList.SelectMany(b => b.StitchPath).Select(p => p.Code + "" + p.Pt));
            HUSFile trim = ReadHusVip<HUSFile>("pubtrim.hus");
            Assert.Equal(23, trim.StitchCount);
            Assert.Equal(path(ReadHusVip<HUSFile>("pub.hus")), path(trim));
        }

        [Fact]
        public void VipReaderDecodesTheColorsExactly()
        {
            VIPFile vip = ReadHusVip<VIPFile>("pub.vip");
            Assert.Equal(23, vip.StitchCount);
            // The colours are compared by exact components; the second is green 160, where the HUS
            // test expects Color.Lime.
            Assert.Equal(new[] { Color.FromArgb(255, 0, 0), Color.FromArgb(0, 160, 0), Color.FromArgb(0, 0, 255) },
                vip.StitchBlockList.Select(b => Color.FromArgb(b.colorR, b.colorG, b.colorB)));
        }
    }
}
