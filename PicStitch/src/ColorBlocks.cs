/*
 * Splits a picture into one block per listed colour, finds the outline pixels of each block,
 * traces them into ordered point paths, and can later fit cubic Bezier curves to those paths. For
 * each colour, the first constructor builds an exact-colour mask, a coloured copy and a
 * thresholded grey copy. It then pads the mask and turns it into an edge map, using either
 * thinning or gradient edge detection, and traces that map into point lists shifted back by the
 * padding. After all colours, the edge images of the kept blocks are merged into GreyBmp. The
 * second constructor skips the raster work and turns ready-made vector paths into control point
 * lists. Vectorized then rebuilds control points along the traced paths and replaces them with
 * least-squares Bezier segments; many steps swallow their own exceptions and keep partial results.
 */
using CommonLib;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Linq;

namespace PicStitch
{
    /// <summary>
    /// Blocks is the shared state of the class. The constructors fill it, funCB_MergeEdgeImage and
    /// Vectorized read it, and the curve-fitting helpers reach a traced path through a block index
    /// and a path index into it.
    /// </summary>
    public class ColorBlocks : IDisposable
    {
        /// <summary>
        /// Width and height of the bitmap being worked on. The colour constructor overwrites them
        /// for every colour, first with the source size and then with the padded size. After
        /// construction they hold the padded size of the last colour handled, and they stay 0 when
        /// no colour was given.
        /// </summary>
        private int w, h;
        /// <summary>
        /// Write-only route to zoom_scale. The value is passed to AddCPListWithoutRelation whenever
        /// control point lists are stored, so it must be set before Vectorized for the rebuilt
        /// lists to use it.
        /// </summary>
        public float Zoom { set { zoom_scale = value; } }

        /// <summary>
        /// Used for raw copies between locked bitmaps. Every call in this class passes Stride times
        /// Height as the count, so source and destination must share the same stride and height.
        /// </summary>
        [DllImport("msvcrt.dll", SetLastError = false)] // memcpy of the C runtime (Mono maps msvcrt to libc)
        internal static extern IntPtr memcpy(IntPtr dst, IntPtr src, int count);

        /// <summary>
        /// Union of the edge bitmaps of all kept blocks, built once at the end of the colour
        /// constructor. It is null when no block was kept or merging failed, and the vector-path
        /// constructor never sets it.
        /// </summary>
        public Bitmap GreyBmp;
        /// <summary>
        /// In the colour constructor there is one entry per colour that kept at least one outline,
        /// in the order of the colour list; in the vector constructor there is one entry per input
        /// path.
        /// </summary>
        public List<ColorBlock> Blocks = new List<ColorBlock>();
        /// <summary>
        /// Starts at 1. Inside both constructors it still holds 1, because Zoom can only be set on
        /// an object that already exists.
        /// </summary>
        public float zoom_scale = 1;
        /// <summary>
        /// Builds one block per colour in CR. The pixels matching a colour exactly are isolated,
        /// outlined and traced, and a colour that keeps no traced outline gets no block.
        /// blnthinning chooses between skeleton thinning with corner pruning and gradient edge
        /// detection, and it also selects which tracer collects the points afterwards.
        /// </summary>
        public ColorBlocks(Bitmap bmp, List<Color> CR, bool blnthinning)
        {
            // An exception anywhere ends construction quietly: colours already handled stay in
            // Blocks, and GreyBmp is not built.
            try
            {
                for (int c = 0; c < CR.Count; c++)
                {
                    // Read again for every colour because w and h are overwritten with the padded
                    // size further down, and each colour has to start again from the size of the
                    // source.
                    w = bmp.Width;
                    h = bmp.Height;
                    PixelFormat bpp = bmp.PixelFormat;
                    // tB first receives a raw copy of the source pixels and is then filtered in
                    // place into a mask: pixels of exactly CR[c] become black, and all others
                    // white.
                    Bitmap tB = new Bitmap(w, h, bpp);
                    BitmapData tData = tB.LockBits(new System.Drawing.Rectangle(0, 0, w, h), ImageLockMode.ReadWrite, bpp);

                    BitmapData bmpData = bmp.LockBits(new System.Drawing.Rectangle(0, 0, w, h), System.Drawing.Imaging.ImageLockMode.ReadOnly, bpp);
                    // Both locks use the source pixel format at the same size, so the strides
                    // match and one block copy covers every row, row padding included.
                    memcpy(tData.Scan0, bmpData.Scan0, bmpData.Stride * bmpData.Height);
                    bmp.UnlockBits(bmpData);

                    // The filter threshold is 0, so only an exact RGB match counts. For example, a
                    // pixel at (10,20,31) checked against a target of (10,20,30) is at distance 1
                    // and turns white.
                    funCB_ProcessFilter(bmp.Palette, tData, CR[c], Color.Black);

                    // tB1 starts as a copy of the black-on-white mask and is repainted so the
                    // block shows in its own colour on white. It becomes the block's ColorBmp.
                    Bitmap tB1 = new Bitmap(w, h, bpp);
                    BitmapData tData1 = tB1.LockBits(new System.Drawing.Rectangle(0, 0, w, h), ImageLockMode.ReadWrite, bpp);
                    memcpy(tData1.Scan0, tData.Scan0, tData.Stride * tData.Height);
                    // Skipped for pure white: the mask is already black on white, and filtering
                    // black into white would turn every pixel white and leave nothing visible.
                    if (CR[c].R != 255 || CR[c].B != 255 || CR[c].G != 255)
                        funCB_ProcessFilter(bmp.Palette, tData1, Color.Black, CR[c]);

                    // gB is an 8-bit grey version of the coloured block. The luminance threshold
                    // maps near-white pixels to 255 and everything darker to 0, including the
                    // block itself. A very light block colour such as (255,255,250) has a
                    // luminance of about 254.4 and vanishes from gB.
                    Bitmap gB = new Bitmap(w, h, PixelFormat.Format8bppIndexed);
                    BitmapData gData = gB.LockBits(new System.Drawing.Rectangle(0, 0, w, h), System.Drawing.Imaging.ImageLockMode.ReadWrite, PixelFormat.Format8bppIndexed);

                    // Gives the 8-bit image a palette in which index n shows grey level n, so the
                    // values 0 and 255 written next appear as black and white.
                    SetGrayscalePalette(gB);
                    funCB_ProcessFilter(tData1, gData);

                    tB1.UnlockBits(tData1);
                    gB.UnlockBits(gData);

                    // tB has to be unlocked before ExpandBitmap can work on it.
                    tB.UnlockBits(tData);

                    // Width of the white border added on every side. The same value is subtracted
                    // from every traced point below, so the two uses must stay equal. The border
                    // keeps the rows and columns that the detectors never examine, at the image
                    // edges, as background rather than part of a shape.
                    int pixelcnt = 5;
                    tB = clsFunction.ExpandBitmap(tB, pixelcnt, Color.White);

                    // From here on, w and h describe the padded bitmap. The edge map, EdgeBmp and
                    // GreyBmp all share this size.
                    w = tB.Width;
                    h = tB.Height;
                    tData = tB.LockBits(new System.Drawing.Rectangle(0, 0, w, h), ImageLockMode.ReadWrite, bpp);
                    // imgEdge is indexed [row, column] and holds 0 on outline pixels and -1
                    // elsewhere.
                    int[,] imgEdge = funOutlineDetector(tData, w, h, blnthinning);
                    tB.UnlockBits(tData);

                    // Passed by ref because in thinning mode GetEdgeBitmap first removes corner
                    // pixels from imgEdge, and the tracer below must see that pruned map.
                    Bitmap tB3 = GetEdgeBitmap(ref imgEdge, blnthinning);

                    ColorBlock block = new ColorBlock();
                    block.ColorBmp = tB1;
                    block.GreyBmp = gB;
                    block.EdgeBmp = tB3;
                    block.OrgColor = CR[c];
                    // Thinning gives a one-pixel skeleton with branches, which is traced by the
                    // label-string tracer. Edge detection output goes to the tracer that prefers
                    // direct neighbours and then joins fragments and filters them by size.
                    if (blnthinning)
                        funCB_CollectEdgePixelPointsForThinning(imgEdge, ref block.PEdges);
                    else
                        funCB_CollectEdgePixelPoints(imgEdge, ref block.PEdges);
                    // A colour whose outlines were all filtered out during tracing adds no block.
                    if (block.PEdges.Count > 0)
                    {
                        // Undoes the padding: a point traced at (5,5) in the padded map is pixel
                        // (0,0) of the source picture. The list holds Point structs, so each point
                        // is replaced rather than edited in place.
                        for (int j = 0; j < block.PEdges.Count; j++)
                        {
                            List<Point> tmp = block.PEdges[j];
                            for (int i = 0; i < block.PEdges[j].Count; i++)
                            {
                                Point p = tmp[i];
                                tmp[i] = new Point(p.X - pixelcnt, p.Y - pixelcnt);
                            }
                            block.PEdges[j] = tmp;
                        }
                        Blocks.Add(block);
                    }
                }

                // Runs once, after all colours, so it merges the edge images of the kept blocks
                // only.
                GreyBmp = funCB_MergeEdgeImage();
            }
            catch { }
        }
        /// <summary>
        /// Shows Img in a modal 400 by 300 window, centred on screen and not scaled. The call
        /// returns only when the window is closed.
        /// </summary>
        private void previewImg(Image Img, string title)
        {
            Form preview = new Form();
            preview.Text = title;
            preview.Size = new Size(400, 300);
            preview.StartPosition = FormStartPosition.CenterScreen;
            preview.BackgroundImage = Img;
            preview.BackgroundImageLayout = ImageLayout.Center;
            preview.ShowDialog();
        }

        /// <summary>
        /// Turns the padded colour mask in dstData into an int edge map of size [h, w]. The mask is
        /// first thresholded into a temporary 8-bit grey image. Thinning or gradient edge detection
        /// then runs on that image and writes into a cleared 8-bit scratch image. Both scratch
        /// bitmaps are local, so only the returned array leaves the method.
        /// </summary>
        internal unsafe int[,] funOutlineDetector(BitmapData dstData, int w, int h, bool blnthinning)
        {
            int[,] res = new int[h, w];
            try
            {
                Bitmap grayImage_tmp = new Bitmap(w, h, PixelFormat.Format8bppIndexed);

                BitmapData grayData_tmp = grayImage_tmp.LockBits(new System.Drawing.Rectangle(0, 0, w, h),
                                                ImageLockMode.ReadWrite, PixelFormat.Format8bppIndexed);
                SetGrayscalePalette(grayImage_tmp);
                // Black mask pixels become 0 and white ones 255, so the detectors get an image
                // with exactly two levels.
                funCB_ProcessFilter(dstData, grayData_tmp);

                Bitmap edgeImage = new Bitmap(w, h, PixelFormat.Format8bppIndexed);

                BitmapData edgeData = edgeImage.LockBits(new System.Drawing.Rectangle(0, 0, w, h),
                                                ImageLockMode.WriteOnly, PixelFormat.Format8bppIndexed);
                // The scratch image is cleared first because edge detection only writes 255 at
                // edge pixels and leaves the other bytes as they were.
                funCB_EdgeImageInitial(edgeData);

                if (blnthinning)
                    res = funCB_ThinningProcess(grayData_tmp, edgeData);
                else
                    res = funCB_EdgeDetection(grayData_tmp, edgeData);

                grayImage_tmp.UnlockBits(grayData_tmp);
                edgeImage.UnlockBits(edgeData);

                return res;
            }
            catch
            {
                return res;
            }
        }
        /// <summary>
        /// Builds one block per vector path without any raster work. Bezier paths are converted by
        /// clsFunction.ConvertToBezierCurves and then into control points, and line paths go
        /// straight to control points. A path of any other type gives an empty control list, but
        /// its block is still added. Whether a path is closed is decided from its control points by
        /// IsClosedLoop.
        /// </summary>
        public ColorBlocks(List<CommonLib.ZH_StitchGlobal.VectorPoints> AllPath)
        {
            // An exception on any path silently stops the loop and keeps the blocks already added.
            try
            {
                for (int p = 0; p < AllPath.Count; p++)
                {
                    ColorBlock block = new ColorBlock();
                    List<ControlPoint> cpList = new List<ControlPoint>();
                    CommonLib.ZH_StitchGlobal.VectorPathType vtype = AllPath[p].VectorType;
                    List<PointF> vplist = AllPath[p].VPoints;

                    if (vtype == ZH_StitchGlobal.VectorPathType.bezier)
                    {
                        vplist = clsFunction.ConvertToBezierCurves(vtype, vplist);
                        cpList = clsFunction.ConvertToControlPoint(vplist);
                    }
                    else if (vtype == ZH_StitchGlobal.VectorPathType.line)
                        cpList = clsFunction.ConvertToControlPoint(vplist);

                    block.AddCPListWithoutRelation(cpList, clsFunction.IsClosedLoop(cpList), zoom_scale);

                    Blocks.Add(block);
                }
            }
            catch { }
        }

        /// <summary>
        /// Disposes the blocks in order and then empties Blocks, so a second call finds nothing
        /// left to dispose.
        /// </summary>
        public void Dispose()
        {
            for (int i = 0; i < Blocks.Count; i++)
            {
                ColorBlock block = Blocks[i];
                block.Dispose();
            }
            Blocks.Clear();
        }

        /// <summary>
        /// Sets the first byte of every pixel to 0, row by row, and skips the row padding at the
        /// end of each row. For the 8-bit images used here, that clears the whole visible area to
        /// index 0.
        /// </summary>
        private unsafe void funCB_EdgeImageInitial(BitmapData imageData)
        {
            try
            {
                int i, j;
                byte* p = (byte*)imageData.Scan0.ToPointer();
                int nPixelSize = clsFunction.GetPixelInfoSize(imageData.PixelFormat);
                // nOffset is the number of padding bytes per row. For example, width 10 at one
                // byte per pixel with a stride of 12 gives 2.
                int nOffset = imageData.Stride - imageData.Width * nPixelSize;

                for (i = 0; i < imageData.Height; i++)
                {
                    for (j = 0; j < imageData.Width; j++, p += nPixelSize)
                    {
                        *p = 0;
                    }
                    p += nOffset;
                }
            }
            catch { }
        }
        /// <summary>
        /// Rewrites imageData in place as a two-colour mask: pixels whose RGB equals getC get
        /// markC, and all others get white. For 8-bit indexed data the palette decides the colour
        /// of each index, so the palette index of markC is written instead of a colour. When getC
        /// is pure white, the roles are swapped in the first pass and a second pass inverts the
        /// result, so matching pixels still end up as markC.
        /// </summary>
        private unsafe void funCB_ProcessFilter(ColorPalette Palette, BitmapData imageData, Color getC, Color markC)
        {
            try
            {
                int width = imageData.Width;
                int height = imageData.Height;
                int nPixelSize = clsFunction.GetPixelInfoSize(imageData.PixelFormat);
                // For formats where GetPixelInfoSize gives 0, the data is left untouched.
                if (nPixelSize == 0)
                    return;
                int offset = imageData.Stride - width * nPixelSize;

                Color markShowC = markC;
                Color notShowC = Color.White;
                bool blnchgColor = false;
                byte markColorIdx = 0, notshowClrIdx = 255;
                // With a threshold of 0, only an exact match passes: the truncated distance
                // between two different integer colours is at least 1.
                double maxR = 0;//色差距離門檻

                byte tgtR, tgtG, tgtB, tgtC_R, tgtC_G, tgtC_B, tgtA_R, tgtA_G, tgtA_B;
                byte R, G, B;

                if (nPixelSize == 1)
                {
                    // Looks for the first palette index whose RGB equals markC. If none matches,
                    // index 0 stays in use.
                    for (int k = 0; k < 256; k++)
                    {
                        if (Palette.Entries[k].R == markC.R && Palette.Entries[k].G == markC.G && Palette.Entries[k].B == markC.B)
                        {
                            markColorIdx = (byte)k;
                            break;
                        }
                    }
                }

                tgtR = getC.R;
                tgtG = getC.G;
                tgtB = getC.B;

                if (tgtR == 255 && tgtG == 255 && tgtB == 255)//挑白色時, 則轉黑色
                    blnchgColor = true;
                // In the normal case, matching pixels get markC and the rest get white. For a
                // white target, matching pixels first get white and the rest get markC, and the
                // inversion pass below swaps the two.
                if (!blnchgColor)
                {
                    tgtA_R = markShowC.R;
                    tgtA_G = markShowC.G;
                    tgtA_B = markShowC.B;
                    tgtC_R = notShowC.R;
                    tgtC_G = notShowC.G;
                    tgtC_B = notShowC.B;
                }
                else
                {
                    tgtA_R = notShowC.R;
                    tgtA_G = notShowC.G;
                    tgtA_B = notShowC.B;
                    tgtC_R = markShowC.R;
                    tgtC_G = markShowC.G;
                    tgtC_B = markShowC.B;
                    notshowClrIdx = markColorIdx;
                    markColorIdx = 255;
                }

                byte* p = (byte*)imageData.Scan0.ToPointer();
                bool blnA = false, blnB = false;
                for (int i = 0; i < height; i++)
                {
                    for (int j = 0; j < width; j++, p += nPixelSize)
                    {
                        if (nPixelSize == 1)
                        {
                            // For indexed data the pixel byte is a palette index, so the colour is
                            // read from the palette.
                            R = Palette.Entries[(int)(*p)].R;
                            G = Palette.Entries[(int)(*p)].G;
                            B = Palette.Entries[(int)(*p)].B;
                        }
                        else
                        {
                            // Multi-byte pixels are stored blue, green, red from the lowest
                            // address upwards.
                            R = p[2];
                            G = p[1];
                            B = p[0];
                        }

                        // Euclidean distance in RGB, truncated to an integer before the
                        // comparison.
                        if ((int)Math.Sqrt((Math.Pow((R - tgtR), 2) +
                            Math.Pow((G - tgtG), 2) +
                            Math.Pow((B - tgtB), 2))) <= maxR)
                        {
                            if (nPixelSize == 1)
                            {
                                *p = markColorIdx;
                            }
                            else
                            {
                                p[2] = tgtA_R;
                                p[1] = tgtA_G;
                                *p = tgtA_B;
                            }
                            // blnA and blnB record whether any pixel matched or any pixel failed
                            // to match. Only blnB is used, to decide whether the inversion pass
                            // runs.
                            blnA = true;
                        }
                        else
                        {
                            if (nPixelSize == 1)
                            {
                                *p = notshowClrIdx;
                            }
                            else
                            {
                                p[2] = tgtC_R;
                                p[1] = tgtC_G;
                                *p = tgtC_B;
                            }
                            blnB = true;
                        }
                    }
                    p += offset;
                }

                //當有挑色為白色時
                if (blnchgColor & blnB)
                {
                    // Inversion pass for a white target: every pixel is flipped between the two
                    // colours. It runs only if some pixel did not match, so a picture that is
                    // white all over stays entirely white.
                    p = (byte*)imageData.Scan0.ToPointer();
                    for (int i = 0; i < height; i++)
                    {
                        for (int j = 0; j < width; j++, p += nPixelSize)
                        {
                            if (nPixelSize == 1)
                            {
                                if (*p == markColorIdx)
                                    *p = notshowClrIdx;
                                else
                                    *p = markColorIdx;
                            }
                            else
                            {
                                R = p[2];
                                G = p[1];
                                B = *p;

                                // After the first pass each pixel holds either tgtA or tgtC, so
                                // comparing against tgtA is enough to decide which way to flip it.
                                if (R == tgtA_R && G == tgtA_G && B == tgtA_B)
                                {
                                    p[2] = tgtC_R;
                                    p[1] = tgtC_G;
                                    *p = tgtC_B;
                                }
                                else
                                {
                                    p[2] = tgtA_R;
                                    p[1] = tgtA_G;
                                    *p = tgtA_B;
                                }
                            }
                        }
                        p += offset;
                    }
                }
            }
            catch { }
        }//處理選色轉黑與其他顏色為白
        /// <summary>
        /// Writes a two-level 8-bit image into destinationData: 255 where the source pixel is near
        /// white, and 0 everywhere else. The destination must have the same width and height as the
        /// source and one byte per pixel, as dOffset assumes.
        /// </summary>
        private unsafe void funCB_ProcessFilter(BitmapData sourceData, BitmapData destinationData)
        {
            try
            {
                // These are the common luma weights for red, green and blue, and they add up to 1.
                double RWeight = 0.299;
                double GWeight = 0.587;
                double BWeight = 0.114;

                int width = sourceData.Width;
                int height = sourceData.Height;

                int nPixelSize = clsFunction.GetPixelInfoSize(sourceData.PixelFormat);
                int sOffset = sourceData.Stride - width * nPixelSize;
                int dOffset = destinationData.Stride - width;
                byte* src = (byte*)sourceData.Scan0.ToPointer();
                byte* dst = (byte*)destinationData.Scan0.ToPointer();

                for (int i = 0; i < height; ++i)
                {
                    for (int j = 0; j < width; ++j, src += nPixelSize, ++dst)
                    {
                        if (nPixelSize >= 3)
                        {
                            // A luma of at least 250 counts as white. For example, (250,250,250)
                            // gives 250 and (249,255,255) gives about 253.2, and both become 255,
                            // while (240,240,240) gives 240 and becomes 0.
                            if ((RWeight * src[2] + GWeight * src[1] + BWeight * src[0]) >= 250)
                            {
                                *dst = 255;
                            }
                            else
                            {
                                *dst = 0;
                            }
                        }
                        else
                        {
                            // One- and two-byte pixels are judged by their first byte only, and
                            // only the value 255 maps to white. For 8-bit indexed data this is the
                            // raw index, not its palette colour.
                            if (*src >= 255)
                            {
                                *dst = 255;
                            }
                            else
                            {
                                *dst = 0;
                            }
                        }

                    }
                    src += sOffset;
                    dst += dOffset;
                }
            }
            catch { }
        }//試作方式, 對比度區分色塊, 以提升後續邊緣處理品質

        /// <summary>
        /// Fills all 256 palette entries so that index n holds grey level n. The Palette getter
        /// hands back a copy, so the edited palette has to be assigned back before it takes effect.
        /// </summary>
        private void SetGrayscalePalette(Bitmap grayimage)
        {
            try
            {
                ColorPalette grayPalette = grayimage.Palette;
                for (int index = 0; index < 256; index++)
                    grayPalette.Entries[index] = Color.FromArgb(index, index, index);
                grayimage.Palette = grayPalette;
            }
            catch { }
        }

        /// <summary>
        /// Thins the black shapes of greyData (value 0) to one-pixel-wide skeletons and returns an
        /// int map with 0 on the skeleton and -1 elsewhere. Each of ten iterations runs four
        /// sub-passes. A sub-pass judges every interior pixel against an unchanged greyData, writes
        /// deletions as white into thinData, and then copies thinData back so the next sub-pass
        /// sees them. greyData is overwritten along the way.
        /// </summary>
        private unsafe int[,] funCB_ThinningProcess(BitmapData greyData, BitmapData thinData)
        {
            try
            {
                int w = greyData.Width;
                int h = greyData.Height;
                int nPixelSize = clsFunction.GetPixelInfoSize(greyData.PixelFormat);
                int nOffset = thinData.Stride - w * nPixelSize;

                byte* p, q, r, s;
                byte num_nz = 0, ctp = 0;
                byte[] bthin = new byte[9];
                // Ten iterations of four sub-passes always run, whether or not any pixel is still
                // being removed.
                byte iter_tmp = 10;

                // thinData starts as a copy of greyData, so every pixel that is not deleted keeps
                // its value.
                memcpy(thinData.Scan0, greyData.Scan0, greyData.Stride * greyData.Height);

                for (int i = 0; i < iter_tmp; ++i)
                {
                    // p, q and r point at three consecutive rows of greyData, with q the row being
                    // judged. s points at the same row as q, but in thinData.
                    p = (byte*)greyData.Scan0.ToPointer();
                    q = (byte*)greyData.Scan0.ToPointer() + greyData.Stride;
                    r = (byte*)greyData.Scan0.ToPointer() + 2 * greyData.Stride;
                    s = (byte*)thinData.Scan0.ToPointer() + thinData.Stride;
                    for (int y = 0; y < h - 2; y++)
                    {
                        // x is a byte offset. Starting one pixel in and stopping one pixel before
                        // the end keeps every 3x3 window inside the row, so the outermost columns,
                        // like the first and last rows, are never judged.
                        for (int x = nPixelSize; x < (w - 1) * nPixelSize; x += nPixelSize)
                        {
                            // bthin holds the eight neighbours clockwise from the upper left, with
                            // 1 meaning black. The ninth entry repeats the first so the ring can
                            // be read with n + 1.
                            bthin[0] = p[x - nPixelSize] == 0 ? (byte)1 : (byte)0; //p4
                            bthin[1] = p[x] == 0 ? (byte)1 : (byte)0; //p3
                            bthin[2] = p[x + nPixelSize] == 0 ? (byte)1 : (byte)0; //p2
                            bthin[3] = q[x + nPixelSize] == 0 ? (byte)1 : (byte)0; //p9
                            bthin[4] = r[x + nPixelSize] == 0 ? (byte)1 : (byte)0; //p8
                            bthin[5] = r[x] == 0 ? (byte)1 : (byte)0; //p7
                            bthin[6] = r[x - nPixelSize] == 0 ? (byte)1 : (byte)0;    //p6
                            bthin[7] = q[x - nPixelSize] == 0 ? (byte)1 : (byte)0;   //p5;
                            bthin[8] = bthin[0];
                            num_nz = 0;
                            ctp = 0;

                            // num_nz counts black neighbours, and ctp counts white-to-black steps
                            // around the ring. A ctp of 1 means the black neighbours form one
                            // unbroken arc. For example, a pixel on a horizontal one-pixel line
                            // has black neighbours only to the left and right, so ctp is 2 and the
                            // pixel survives. A num_nz between 2 and 6 spares line ends and fully
                            // enclosed pixels.
                            for (int n = 0; n < 8; n++)
                            {
                                if (bthin[n] == 0 && bthin[n + 1] == 1) ctp++;
                                if (bthin[n] == 1) num_nz++;

                            }
                            // bthin[1], [3], [5] and [7] are the neighbours above, right, below
                            // and left. In this sub-pass the pixel may go only if above, left and
                            // below are not all black, and above, left and right are not all
                            // black.
                            if ((q[x] == 0) && (num_nz >= 2 & num_nz <= 6) && (ctp == 1) && (bthin[1] * bthin[7] * bthin[5] == 0) && (bthin[1] * bthin[7] * bthin[3] == 0))
                            {    //若符合以上顏色條件，則設為白色
                                if (nPixelSize == 1)
                                    s[x] = 255;
                                else
                                {
                                    s[x] = 255;//B
                                    s[x + 1] = 255;//G
                                    s[x + 2] = 255;//R
                                }
                            }
                        }
                        p += greyData.Stride;
                        q += greyData.Stride;
                        r += greyData.Stride;
                        s += thinData.Stride;
                    }

                    // Deletions made in this sub-pass reach the next one only through this copy
                    // back into greyData.
                    memcpy(greyData.Scan0, thinData.Scan0, thinData.Stride * thinData.Height);

                    p = (byte*)greyData.Scan0.ToPointer();
                    q = (byte*)greyData.Scan0.ToPointer() + greyData.Stride;
                    r = (byte*)greyData.Scan0.ToPointer() + 2 * greyData.Stride;
                    s = (byte*)thinData.Scan0.ToPointer() + thinData.Stride;
                    for (int y = 0; y < h - 2; y++)
                    {
                        for (int x = nPixelSize; x < (w - 1) * nPixelSize; x += nPixelSize)
                        {
                            bthin[0] = p[x - nPixelSize] == 0 ? (byte)1 : (byte)0; //p4
                            bthin[1] = p[x] == 0 ? (byte)1 : (byte)0; //p3
                            bthin[2] = p[x + nPixelSize] == 0 ? (byte)1 : (byte)0; //p2
                            bthin[3] = q[x + nPixelSize] == 0 ? (byte)1 : (byte)0; //p9
                            bthin[4] = r[x + nPixelSize] == 0 ? (byte)1 : (byte)0; //p8
                            bthin[5] = r[x] == 0 ? (byte)1 : (byte)0; //p7
                            bthin[6] = r[x - nPixelSize] == 0 ? (byte)1 : (byte)0; //p6
                            bthin[7] = q[x - nPixelSize] == 0 ? (byte)1 : (byte)0; //p5
                            bthin[8] = bthin[0];
                            num_nz = 0;
                            ctp = 0;

                            for (int n = 0; n < 8; n++)
                            {
                                if (bthin[n] == 0 && bthin[n + 1] == 1) ctp++;
                                if (bthin[n] == 1) num_nz++;

                            }

                            // Second sub-pass: the pixel may go only if above, right and below are
                            // not all black, and above, left and right are not all black.
                            if ((q[x] == 0) && (num_nz >= 2 & num_nz <= 6) && (ctp == 1) && (bthin[1] * bthin[3] * bthin[5] == 0) && (bthin[1] * bthin[7] * bthin[3] == 0))
                            {//若符合以上顏色條件，則設為白色
                                if (nPixelSize == 1)
                                    s[x] = 255;
                                else
                                {
                                    s[x] = 255;//B
                                    s[x + 1] = 255;//G
                                    s[x + 2] = 255;//R
                                }
                            }
                        }
                        p += greyData.Stride;
                        q += greyData.Stride;
                        r += greyData.Stride;
                        s += thinData.Stride;
                    }
                    memcpy(greyData.Scan0, thinData.Scan0, thinData.Stride * thinData.Height);

                    p = (byte*)greyData.Scan0.ToPointer();
                    q = (byte*)greyData.Scan0.ToPointer() + greyData.Stride;
                    r = (byte*)greyData.Scan0.ToPointer() + 2 * greyData.Stride;
                    s = (byte*)thinData.Scan0.ToPointer() + thinData.Stride;
                    for (int y = 0; y < h - 2; y++)
                    {
                        for (int x = nPixelSize; x < (w - 1) * nPixelSize; x += nPixelSize)
                        {
                            bthin[0] = p[x - nPixelSize] == 0 ? (byte)1 : (byte)0; //p4
                            bthin[1] = p[x] == 0 ? (byte)1 : (byte)0; //p3
                            bthin[2] = p[x + nPixelSize] == 0 ? (byte)1 : (byte)0; //p2
                            bthin[3] = q[x + nPixelSize] == 0 ? (byte)1 : (byte)0; //p9
                            bthin[4] = r[x + nPixelSize] == 0 ? (byte)1 : (byte)0; //p8
                            bthin[5] = r[x] == 0 ? (byte)1 : (byte)0; //p7
                            bthin[6] = r[x - nPixelSize] == 0 ? (byte)1 : (byte)0; //p6
                            bthin[7] = q[x - nPixelSize] == 0 ? (byte)1 : (byte)0; //p5
                            bthin[8] = bthin[0];
                            num_nz = 0;
                            ctp = 0;

                            for (int n = 0; n < 8; n++)
                            {
                                if (bthin[n] == 0 && bthin[n + 1] == 1) ctp++;
                                if (bthin[n] == 1) num_nz++;

                            }
                            // Third sub-pass: the pixel may go only if above, left and below are
                            // not all black, and below, left and right are not all black.
                            if ((q[x] == 0) && (num_nz >= 2 & num_nz <= 6) && (ctp == 1) && (bthin[1] * bthin[7] * bthin[5] == 0) && (bthin[5] * bthin[7] * bthin[3] == 0))
                            {//若符合以上顏色條件，則設為白色
                                if (nPixelSize == 1)
                                    s[x] = 255;
                                else
                                {
                                    s[x] = 255;//B
                                    s[x + 1] = 255;//G
                                    s[x + 2] = 255;//R
                                }
                            }
                        }

                        p += greyData.Stride;
                        q += greyData.Stride;
                        r += greyData.Stride;
                        s += thinData.Stride;
                    }
                    memcpy(greyData.Scan0, thinData.Scan0, thinData.Stride * thinData.Height);

                    p = (byte*)greyData.Scan0.ToPointer();
                    q = (byte*)greyData.Scan0.ToPointer() + greyData.Stride;
                    r = (byte*)greyData.Scan0.ToPointer() + 2 * greyData.Stride;
                    s = (byte*)thinData.Scan0.ToPointer() + thinData.Stride;
                    for (int y = 0; y < h - 2; y++)
                    {
                        for (int x = nPixelSize; x < (w - 1) * nPixelSize; x += nPixelSize)
                        {
                            bthin[0] = p[x - nPixelSize] == 0 ? (byte)1 : (byte)0; //p4
                            bthin[1] = p[x] == 0 ? (byte)1 : (byte)0; //p3
                            bthin[2] = p[x + nPixelSize] == 0 ? (byte)1 : (byte)0; //p2
                            bthin[3] = q[x + nPixelSize] == 0 ? (byte)1 : (byte)0; //p9
                            bthin[4] = r[x + nPixelSize] == 0 ? (byte)1 : (byte)0; //p8
                            bthin[5] = r[x] == 0 ? (byte)1 : (byte)0; //p7
                            bthin[6] = r[x - nPixelSize] == 0 ? (byte)1 : (byte)0; //p6
                            bthin[7] = q[x - nPixelSize] == 0 ? (byte)1 : (byte)0; //p5
                            bthin[8] = bthin[0];
                            num_nz = 0;
                            ctp = 0;

                            for (int n = 0; n < 8; n++)
                            {
                                if (bthin[n] == 0 && bthin[n + 1] == 1) ctp++;
                                if (bthin[n] == 1) num_nz++;

                            }
                            // Fourth sub-pass: the pixel may go only if above, right and below are
                            // not all black, and below, left and right are not all black. Cycling
                            // through the four combinations removes boundary pixels from each side
                            // in turn.
                            if ((q[x] == 0) && (num_nz >= 2 & num_nz <= 6) && (ctp == 1) && (bthin[1] * bthin[3] * bthin[5] == 0) && (bthin[5] * bthin[7] * bthin[3] == 0))
                            {//若符合以上顏色條件，則設為白色
                                if (nPixelSize == 1)
                                    s[x] = 255;
                                else
                                {
                                    s[x] = 255;//B
                                    s[x + 1] = 255;//G
                                    s[x + 2] = 255;//R
                                }
                            }
                        }

                        p += greyData.Stride;
                        q += greyData.Stride;
                        r += greyData.Stride;
                        s += thinData.Stride;
                    }
                    memcpy(greyData.Scan0, thinData.Scan0, thinData.Stride * thinData.Height);

                }

                // Every entry starts at -1, and the last row always stays -1. For multi-byte
                // pixels, all three colour bytes must be 0 for the pixel to count as skeleton.
                int[,] res = new int[h, w];
                s = (byte*)thinData.Scan0.ToPointer() + thinData.Stride;
                for (int i = 0; i < h; i++)
                {
                    for (int j = 0; j < w; j++, s += nPixelSize)
                    {
                        res[i, j] = -1;
                        if (i < h - 1)
                        {
                            if (nPixelSize == 1)
                            {
                                if (*s == 0)
                                    res[i, j] = 0;
                            }
                            else if (*s == 0 && s[1] == 0 && s[2] == 0)
                            {
                                res[i, j] = 0;
                            }
                        }
                    }
                    s += nOffset;
                }
                return res;
            }
            catch { return null; }
        }//細化轉換處理

        /// <summary>
        /// Gradient edge detector on an 8-bit image, working in the manner of a Canny detector. It
        /// applies Gaussian smoothing, computes 2x2 gradients, suppresses non-maxima along each
        /// gradient direction, and links weak responses to strong ones. It returns an int map the
        /// size of imageData with 0 on edge pixels and -1 elsewhere. It also writes 255 or 0 back
        /// into imageData and sets the edge pixels to 255 in edgeData.
        /// </summary>
        private unsafe int[,] funCB_EdgeDetection(BitmapData imageData, BitmapData edgeData)
        {
            try
            {
                int w = imageData.Width;
                int h = imageData.Height;
                int[,] imageArray = new int[h, w];
                int[,] new_Show_Area_Array = new int[h, w];

                // The parameters are a 3x3 kernel, a sigma of 0.45, a weak threshold of 5 and a
                // strong threshold of 10 on the suppressed magnitude, and an output gain of 5 with
                // an offset of 0.
                int g_iLapWidth = 3;
                double g_ftGaussSdv = 0.45f;
                double g_iThdValue = 5, g_iThrValue = 10;
                float g_fCtrCoe = 5;
                int g_ct_TMP = 0;

                double[,] g_o2d = new double[g_iLapWidth, g_iLapWidth];
                int[,] g_ftGx = new int[h, w];
                int[,] g_ftGy = new int[h, w];
                int[,] g_ahGM = new int[h, w];
                double[,] g_ahGA = new double[h, w];
                int[,] g_ahDA = new int[h, w];
                int[,] g_ahDA2 = new int[h, w];
                int[,] g_ahDA3 = new int[h, w];

                int x = 0, y = 0;
                // The image is read at one byte per pixel, so imageData must be 8-bit. x is reused
                // here as the row padding.
                x = imageData.Stride - w;

                byte* data = (byte*)imageData.Scan0.ToPointer();
                //讀取影像檔上的資料
                for (int i = 0; i < h; i++)
                {
                    for (int j = 0; j < w; j++)
                    {
                        imageArray[i, j] = *data;
                        data++;
                    }
                    data += x;
                }

                //高斯函數
                for (int i = 0; i < g_iLapWidth; i++)
                {
                    for (int j = 0; j < g_iLapWidth; j++)
                    {
                        double data0 = 0;
                        double x_tmp = i - g_iLapWidth / 2d;
                        double y_tmp = j - g_iLapWidth / 2d;

                        // Each bound pair spans 1.05, so with steps of 0.1 the inner loops take 11
                        // samples in each direction, at offsets 0.0 to 1.0. Dividing by 121 below
                        // turns the sum into an average.
                        double x1 = x_tmp - 0.5, x2 = x_tmp + 0.55;
                        x1 = Double.Parse(x1.ToString("0.00"));
                        x2 = Double.Parse(x2.ToString("0.00"));
                        double y1 = y_tmp - 0.5, y2 = y_tmp + 0.55;
                        y1 = Double.Parse(y1.ToString("0.00"));
                        y2 = Double.Parse(y2.ToString("0.00"));
                        // Each step is rounded to two decimals through a string, so accumulated
                        // floating-point error cannot add or drop a sample near the bound.
                        for (double m = y1; m < y2; m = Double.Parse(m.ToString("0.00")))
                        {
                            for (double n = x1; n < x2; n = Double.Parse(n.ToString("0.00")))
                            {
                                // Two-dimensional normal density with standard deviation
                                // g_ftGaussSdv, evaluated at (n, m).
                                data0 += 1 / (2 * Math.PI * g_ftGaussSdv * g_ftGaussSdv) * Math.Pow(Math.E, -(n * n + m * m) / (2 * g_ftGaussSdv * g_ftGaussSdv));
                                n = n + 0.1;
                            }
                            m = m + 0.1;
                        }
                        data0 = data0 / 121;
                        g_o2d[i, j] = data0;
                    }
                }
                //迴旋積
                int result_width = w - g_iLapWidth + 1;
                // Valid convolution only: a w by h image gives (w-2) by (h-2) results. They are
                // written back shifted by one pixel so each lines up with the centre of its
                // window, and the one-pixel frame stays 0.
                int result_height = h - g_iLapWidth + 1;
                int r_x = g_iLapWidth / 2;
                int r_y = g_iLapWidth / 2;
                double[,] result = new double[result_height, result_width];


                for (int i = 0; i < result_height; i++)
                {
                    for (int j = 0; j < result_width; j++)
                    {
                        result[i, j] = 0;
                        for (int k = 0; k < g_iLapWidth; k++)
                        {
                            for (int l = 0; l < g_iLapWidth; l++)
                            {
                                result[i, j] = result[i, j] + imageArray[i + k, j + l] * g_o2d[k, l];
                            }
                        }
                    }
                }
                double[,] convolution_image = new double[h, w];

                for (int i = 0; i < h; i++)
                    for (int j = 0; j < w; j++)
                        convolution_image[i, j] = 0;


                for (int i = 0; i < result_height; i++)
                {
                    for (int j = 0; j < result_width; j++)
                    {
                        convolution_image[i + r_x, j + r_y] = result[i, j];
                    }
                }

                for (int i = 0; i < h; i++)
                {
                    for (int j = 0; j < w; j++)
                    {
                        int convolution_tmp = (int)Math.Round(convolution_image[i, j]);
                        if (convolution_tmp > 255)
                            imageArray[i, j] = 255;
                        if (convolution_tmp < 0)
                            imageArray[i, j] = 0;
                    }
                }

                for (int i = 0; i < h; i++)
                {
                    for (int j = 0; j < w; j++)
                    {
                        imageArray[i, j] = imageArray[i, j] & 255;
                    }
                }
                //一階微分運算子
                for (int j = 0; j < h - 1; j++)
                {
                    for (int k = 0; k < w - 1; k++)
                    {
                        // Gradients over each 2x2 block, averaged over its two rows or two
                        // columns. For example, a vertical step from 0 to 255 gives Gx = 255 and
                        // Gy = 0, so the magnitude is 255 and the angle is 0. The last row and
                        // column get no gradient and stay 0.
                        g_ftGx[j, k] = (imageArray[j, k + 1] - imageArray[j, k] + imageArray[j + 1, k + 1] - imageArray[j + 1, k]) / 2;

                        g_ftGy[j, k] = (imageArray[j, k] - imageArray[j + 1, k] + imageArray[j, k + 1] - imageArray[j + 1, k + 1]) / 2;

                        // The magnitude is truncated to an integer, and the angle from Atan2 lies
                        // between -pi and pi.
                        g_ahGM[j, k] = (int)Math.Sqrt(Math.Pow(g_ftGx[j, k], 2) + Math.Pow(g_ftGy[j, k], 2));

                        g_ahGA[j, k] = Math.Atan2(g_ftGy[j, k], g_ftGx[j, k]);
                    }
                }
                //閥值化
                w--;
                h--;

                for (int j = 0; j < h; j++)
                {
                    for (int k = 0; k < w; k++)
                    {
                        g_ahDA[j, k] = 0;
                        // The angle in degrees is shifted by 270 and wrapped into the range 0 to
                        // 360, and the sectors below map it to four directions. An angle of 0
                        // becomes 270, which is sector 2, so the pixel is compared with its left
                        // and right neighbours, across a vertical edge.
                        g_ahGA[j, k] = ((g_ahGA[j, k] * 180) / 3.141592653589793) + 270;
                        g_ahGA[j, k] = g_ahGA[j, k] % 360;

                        if ((g_ahGA[j, k] >= 337.5) || (g_ahGA[j, k] < 22.5) || ((g_ahGA[j, k] >= 157.5) && (g_ahGA[j, k] < 202.5)))
                        {
                            g_ahDA[j, k] = 0;
                        }

                        if (((g_ahGA[j, k] >= 22.5) && (g_ahGA[j, k] < 67.5)) || ((g_ahGA[j, k] >= 202.5) && (g_ahGA[j, k] < 247.5)))
                        {
                            g_ahDA[j, k] = 1;
                        }

                        if (((g_ahGA[j, k] >= 67.5) && (g_ahGA[j, k] < 112.5)) || ((g_ahGA[j, k] >= 247.5) && (g_ahGA[j, k] < 292.5)))
                        {
                            g_ahDA[j, k] = 2;
                        }

                        if (((g_ahGA[j, k] >= 112.5) && (g_ahGA[j, k] < 157.5)) || ((g_ahGA[j, k] >= 292.5) && (g_ahGA[j, k] < 337.5)))
                        {
                            g_ahDA[j, k] = 3;
                        }


                    }
                }

                // The outer frame of the suppressed map is set to 0.
                for (int j = 0; j < h - 1; j++)
                {
                    g_ahDA2[j, 0] = 0;
                    g_ahDA2[j, w - 1] = 0;
                }
                for (int j = 0; j < w - 1; j++)
                {
                    g_ahDA2[0, j] = 0;
                    g_ahDA2[h - 1, j] = 0;
                }

                // Non-maximum suppression: a pixel keeps its magnitude only if it is strictly
                // above the neighbour ahead along its direction and not below the neighbour
                // behind. Otherwise it becomes 0. Of two equal neighbouring maxima, at most one is
                // kept.
                for (int j = 1; j < h - 1; j++)
                {
                    for (int k = 1; k < w - 1; k++)
                    {

                        int pBuf = g_ahGM[j, k];

                        if (pBuf < g_iThdValue)
                            g_ahDA2[j, k] = 0;

                        if (g_ahDA[j, k] == 0)
                        {
                            if ((g_ahGM[j + 1, k] >= pBuf) || g_ahGM[j - 1, k] > pBuf)
                                g_ahDA2[j, k] = 0;
                            else
                                g_ahDA2[j, k] = pBuf;
                        }

                        if (g_ahDA[j, k] == 1)
                        {
                            if ((g_ahGM[j + 1, k + 1] >= pBuf) || g_ahGM[j - 1, k - 1] > pBuf)
                                g_ahDA2[j, k] = 0;
                            else
                                g_ahDA2[j, k] = pBuf;
                        }

                        if (g_ahDA[j, k] == 2)
                        {
                            if ((g_ahGM[j, k + 1] >= pBuf) || g_ahGM[j, k - 1] > pBuf)
                                g_ahDA2[j, k] = 0;
                            else
                                g_ahDA2[j, k] = pBuf;
                        }

                        if (g_ahDA[j, k] == 3)
                        {
                            if ((g_ahGM[j + 1, k - 1] >= pBuf) || g_ahGM[j - 1, k + 1] > pBuf)
                                g_ahDA2[j, k] = 0;
                            else
                                g_ahDA2[j, k] = pBuf;
                        }
                    }
                }

                // Two more pixels come off each dimension, so after linking the final w and h are
                // three less than the input size.
                w = w - 2;
                h = h - 2;

                int[,] g_nStack = new int[h, w];
                int[,] g_ahDA4 = new int[h, w];
                // An explicit stack replaces recursion, so a long edge cannot exhaust the call
                // stack.
                Stack<Point> tmpstack = new Stack<Point>();

                for (int j = 0; j < h; j++)
                {
                    for (int k = 0; k < w; k++)
                    {
                        g_nStack[j, k] = 0;
                    }
                }

                for (int j = 0; j < h; j++)
                {
                    for (int k = 0; k < w; k++)
                    {
                        // In this search the first index of the Point is the row and the second
                        // the column. The bounds below test the row against h and the column
                        // against w.
                        if (g_ahDA2[j, k] > g_iThrValue && g_nStack[j, k] == 0)
                        {
                            // Each unvisited pixel above the strong threshold seeds a fill that
                            // spreads through all eight neighbours whose value exceeds the weak
                            // threshold. A neighbour may be pushed more than once, but the visited
                            // test at pop time expands each pixel only once.
                            Point temp = new Point(j, k);
                            tmpstack.Push(temp);
                            while (tmpstack.Count > 0)
                            {
                                temp = tmpstack.Pop();
                                int tempx = temp.X;
                                int tempy = temp.Y;
                                if (g_nStack[tempx, tempy] == 0)
                                {
                                    if (tempx > 0 && tempy > 0)
                                    {
                                        if (g_ahDA2[tempx - 1, tempy - 1] > g_iThdValue)
                                        {
                                            temp = new Point(tempx - 1, tempy - 1);
                                            tmpstack.Push(temp);
                                        }
                                    }
                                    if (tempy > 0)
                                    {
                                        if (g_ahDA2[tempx, tempy - 1] > g_iThdValue)
                                        {
                                            temp = new Point(tempx, tempy - 1);
                                            tmpstack.Push(temp);
                                        }
                                    }
                                    if (tempx < h - 1 && tempy > 0)
                                    {
                                        if (g_ahDA2[tempx + 1, tempy - 1] > g_iThdValue)
                                        {
                                            temp = new Point(tempx + 1, tempy - 1);
                                            tmpstack.Push(temp);
                                        }
                                    }
                                    if (tempx > 0)
                                    {
                                        if (g_ahDA2[tempx - 1, tempy] > g_iThdValue)
                                        {
                                            temp = new Point(tempx - 1, tempy);
                                            tmpstack.Push(temp);
                                        }
                                    }
                                    if (tempx < h - 1)
                                    {
                                        if (g_ahDA2[tempx + 1, tempy] > g_iThdValue)
                                        {
                                            temp = new Point(tempx + 1, tempy);
                                            tmpstack.Push(temp);
                                        }
                                    }
                                    if (tempx > 0 && tempy < w - 1)
                                    {
                                        if (g_ahDA2[tempx - 1, tempy + 1] > g_iThdValue)
                                        {
                                            temp = new Point(tempx - 1, tempy + 1);
                                            tmpstack.Push(temp);
                                        }
                                    }
                                    if (tempy < w - 1)
                                    {
                                        if (g_ahDA2[tempx, tempy + 1] > g_iThdValue)
                                        {
                                            temp = new Point(tempx, tempy + 1);
                                            tmpstack.Push(temp);
                                        }
                                    }
                                    if (tempx < h - 1 && tempy < w - 1)
                                    {
                                        if (g_ahDA2[tempx + 1, tempy + 1] > g_iThdValue)
                                        {
                                            temp = new Point(tempx + 1, tempy + 1);
                                            tmpstack.Push(temp);
                                        }
                                    }
                                    g_nStack[tempx, tempy] = 1;
                                }
                            }
                        }
                    }
                }


                // Only pixels reached by some fill keep their magnitude, so weak responses not
                // connected to a strong one are dropped.
                for (int j = 0; j < h; j++)
                {
                    for (int k = 0; k < w; k++)
                    {
                        if (g_nStack[j, k] == 0)
                        {
                            g_ahDA4[j, k] = 0;
                        }
                        else
                        {
                            g_ahDA4[j, k] = g_ahDA2[j, k];
                        }
                    }
                }

                byte* pPixel = (byte*)imageData.Scan0.ToPointer();
                byte* edgePixel = (byte*)edgeData.Scan0.ToPointer();

                int nPixelSize = clsFunction.GetPixelInfoSize(imageData.PixelFormat);
                int nOffset = imageData.Stride - imageData.Width * nPixelSize;

                for (int i = 0; i < imageData.Height; i++)
                {
                    for (int j = 0; j < imageData.Width; j++, pPixel += nPixelSize, edgePixel += nPixelSize)
                    {
                        int tmp_data = 0;
                        // Pixels outside the reduced h and w are never edges.
                        if (i < h && j < w)
                        {
                            tmp_data = g_ahDA4[i, j];
                            // A scaled magnitude of at least 150 becomes an edge, so the real
                            // cut-off is a magnitude of 30. For example, 30 times 5 is 150 and is
                            // kept, while 29 gives 145 and is dropped.
                            tmp_data = (int)(tmp_data * g_fCtrCoe);

                            tmp_data += g_ct_TMP;
                            if (tmp_data >= 150)
                                tmp_data = 255;
                            else
                                tmp_data = 0;
                        }

                        if (tmp_data == 255)
                        {
                            // Edge pixels are 0 in the returned map and white in both images. All
                            // other pixels are -1 in the map and black in imageData, while
                            // edgeData keeps its cleared value.
                            new_Show_Area_Array[i, j] = 0;
                            *pPixel = 255;
                            *edgePixel = 255;
                        }
                        else
                        {
                            new_Show_Area_Array[i, j] = -1;
                            *pPixel = 0;
                        }


                    }
                    pPixel += nOffset;
                    edgePixel += nOffset;
                }

                return new_Show_Area_Array;
            }
            catch { return null; }
        }//一般影像轉換

        /// <summary>
        /// Fits an edge map into a frame whose size is given in millimetres. Pixel sizes are
        /// converted with a DPI at 25.4 mm per inch, and the map is shrunk by the smaller of the
        /// two ratios when it does not fit. The points are drawn into a new frame-sized 8-bit
        /// bitmap, and imgEdge is replaced by the frame-sized map. A failure returns null.
        /// </summary>
        private unsafe Bitmap funConvertToFrameSize(int frameh, int framew, int h, int w, ref int[,] imgEdge)
        {
            try
            {
                float imgHsize, imgWsize, tgtSize;
                Bitmap bmp = new Bitmap(w, h);
                // The Graphics object on a throwaway bitmap is used only to read the DPI that
                // converts pixels to millimetres.
                Graphics g = Graphics.FromImage(bmp);
                imgWsize = w / g.DpiX * 25.4f;//公厘
                imgHsize = h / g.DpiY * 25.4f;

                int framew_ps, frameh_ps, tgth, tgtw, Ap_i, Ap_j;
                int[,] tmp_edge_out;
                Bitmap tmp_bmp_out;
                BitmapData tmp_data;
                float rtoH, rtoW;

                // Example: an image 200 mm wide and 100 mm high in a 100 by 100 frame gives ratios
                // of 0.5 and 1.0, and the smaller, 0.5, is used. An image that already fits keeps
                // its size and is never enlarged.
                if (imgHsize <= frameh && imgWsize <= framew)
                    tgtSize = 1;
                else
                {
                    rtoH = (float)frameh / imgHsize;
                    rtoW = (float)framew / imgWsize;
                    if (rtoW <= rtoH)
                        tgtSize = rtoW;
                    else
                        tgtSize = rtoH;
                }

                // Frame size in pixels at the same DPI. Convert.ToInt32 rounds to the nearest
                // integer, taking the even one on halves.
                framew_ps = Convert.ToInt32(framew / 25.4f * g.DpiX);
                frameh_ps = Convert.ToInt32(frameh / 25.4f * g.DpiY);
                tmp_edge_out = new int[frameh_ps, framew_ps];
                //background initial
                for (Ap_i = 0; Ap_i < frameh_ps; Ap_i++)
                {
                    for (Ap_j = 0; Ap_j < framew_ps; Ap_j++)
                    {
                        tmp_edge_out[Ap_i, Ap_j] = -1;
                    }
                }
                //resize convert
                for (Ap_i = 0; Ap_i < h; Ap_i++)
                {
                    for (Ap_j = 0; Ap_j < w; Ap_j++)
                    {
                        if (imgEdge[Ap_i, Ap_j] == 0)//target
                        {
                            // Scaled coordinates are rounded, so neighbouring source pixels can
                            // land on the same target pixel.
                            if (tgtSize < 1)
                            {
                                tgth = Convert.ToInt32(Ap_i * tgtSize);
                                tgtw = Convert.ToInt32(Ap_j * tgtSize);
                                tmp_edge_out[tgth, tgtw] = 0;
                            }
                            else
                                tmp_edge_out[Ap_i, Ap_j] = 0;
                        }
                    }
                }
                // Corner pixels left by the scaling are pruned before drawing.
                funCB_RemoveCornerPoint(ref tmp_edge_out);
                tmp_bmp_out = new Bitmap(framew_ps, frameh_ps, PixelFormat.Format8bppIndexed);
                tmp_data = tmp_bmp_out.LockBits(new System.Drawing.Rectangle(0, 0, framew_ps, frameh_ps),
                               ImageLockMode.WriteOnly, PixelFormat.Format8bppIndexed);
                byte* pPixel = (byte*)tmp_data.Scan0.ToPointer();

                int nPixelSize = clsFunction.GetPixelInfoSize(tmp_data.PixelFormat);
                int nOffset = tmp_data.Stride - tmp_data.Width * nPixelSize;
                for (Ap_i = 0; Ap_i < frameh_ps; Ap_i++)
                {
                    for (Ap_j = 0; Ap_j < framew_ps; Ap_j++, pPixel += nPixelSize)
                    {
                        if (tmp_edge_out[Ap_i, Ap_j] == 0)
                            *pPixel = 255;
                        else
                            *pPixel = 0;
                    }
                    //Data pointer need next offset line position
                    pPixel += nOffset;
                }

                tmp_bmp_out.UnlockBits(tmp_data);

                // The caller's array is swapped for the frame-sized map, so it can come back with
                // different dimensions.
                imgEdge = new int[frameh_ps, framew_ps];
                for (Ap_i = 0; Ap_i < frameh_ps; Ap_i++)
                {
                    for (Ap_j = 0; Ap_j < framew_ps; Ap_j++)
                        imgEdge[Ap_i, Ap_j] = tmp_edge_out[Ap_i, Ap_j];
                }

                return tmp_bmp_out;
            }
            catch { return null; }
        }//視資料最小邊長按照實際或範圍輸出時比例壓縮原始影像

        /// <summary>
        /// Draws an edge map as an 8-bit bitmap of its own size, with 255 where the map holds 0 and
        /// 0 elsewhere. In thinning mode the map is first pruned of corner pixels, and because it
        /// is passed by ref that change reaches the caller. If drawing fails, the bitmap is
        /// returned as far as it got.
        /// </summary>
        private unsafe Bitmap GetEdgeBitmap(ref int[,] edge, bool blnthinning)
        {
            if (blnthinning)
                funCB_RemoveCornerPoint(ref edge);

            // The first dimension of the map is rows and the second is columns.
            int h = edge.GetUpperBound(0) + 1;
            int w = edge.GetUpperBound(1) + 1;
            Bitmap outImage = new Bitmap(w, h, PixelFormat.Format8bppIndexed);
            try
            {
                BitmapData tmp_data = outImage.LockBits(new System.Drawing.Rectangle(0, 0, w, h),
                               ImageLockMode.WriteOnly, PixelFormat.Format8bppIndexed);

                byte* pPixel = (byte*)tmp_data.Scan0.ToPointer();

                int nPixelSize = clsFunction.GetPixelInfoSize(tmp_data.PixelFormat);
                int nOffset = tmp_data.Stride - tmp_data.Width * nPixelSize;

                for (int i = 0; i < h; i++)
                {
                    for (int j = 0; j < w; j++, pPixel += nPixelSize)
                    {
                        if (edge[i, j] == 0)
                            *pPixel = 255;
                        else
                            *pPixel = 0;
                    }
                    pPixel += nOffset;
                }

                outImage.UnlockBits(tmp_data);

                return outImage;
            }
            catch { return outImage; }
        }//取得該輪廓圖素

        /// <summary>
        /// Removes the inner corner pixel of an L-shaped turn in a one-pixel edge, so the line
        /// turns with a diagonal step instead. For each edge pixel it checks the four pairings of
        /// one vertical and one horizontal edge neighbour. Changes are made in place, so a removal
        /// affects the pixels checked after it, and the whole sweep runs twice.
        /// </summary>
        private void funCB_RemoveCornerPoint(ref int[,] imgEdge)
        {
            try
            {
                int h = imgEdge.GetUpperBound(0) + 1;
                int w = imgEdge.GetUpperBound(1) + 1;
                int i, j;
                int ct = 0;
                do
                {
                    for (i = 0; i < h; i++)
                    {
                        for (j = 0; j < w; j++)
                        {
                            if (imgEdge[i, j] == 0)
                            {
                                bool blnFdDC = false;
                                int M, N;
                                M = i - 1;
                                if (M > 0 && imgEdge[M, j] == 0)
                                {
                                    N = j - 1;
                                    if (N > 0 && imgEdge[i, N] == 0)//有上方且有左方
                                    {
                                        // Example: with edge pixels above and to the left of (i,
                                        // j), nothing below-right and nothing to the right, (i, j)
                                        // becomes -1 and its two neighbours now touch diagonally.
                                        if (i + 1 < h && j + 1 < w && imgEdge[i + 1, j + 1] != 0)
                                        {
                                            if (imgEdge[i, j + 1] != 0 || imgEdge[i + 1, j] != 0)
                                                blnFdDC = true;
                                        }
                                    }
                                    else
                                    {
                                        N = j + 1;
                                        if (N < w && imgEdge[i, N] == 0)//有上方且有右方
                                        {
                                            if (i + 1 < h && j - 1 >= 0 && imgEdge[i + 1, j - 1] != 0)
                                            {
                                                if (imgEdge[i, j - 1] != 0 || imgEdge[i + 1, j] != 0)
                                                    blnFdDC = true;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    M = i + 1;
                                    if (M < h && imgEdge[M, j] == 0)//有下方內
                                    {
                                        N = j - 1;
                                        if (N > 0 && imgEdge[i, N] == 0)//有下方且有左方
                                        {
                                            if (i - 1 >= 0 && j + 1 < w && imgEdge[i - 1, j + 1] != 0)
                                            {
                                                if (imgEdge[i - 1, j] != 0 || imgEdge[i, j + 1] != 0)
                                                    blnFdDC = true;
                                            }
                                        }
                                        else
                                        {
                                            N = j + 1;
                                            if (N < w && imgEdge[i, N] == 0)//有下方且有右方
                                            {
                                                if (i - 1 >= 0 && j - 1 >= 0 && imgEdge[i - 1, j - 1] != 0)
                                                {
                                                    if (imgEdge[i - 1, j] != 0 || imgEdge[i, j - 1] != 0)
                                                        blnFdDC = true;
                                                }
                                            }
                                        }
                                    }
                                }

                                if (blnFdDC)
                                {
                                    imgEdge[i, j] = -1;
                                }
                            }
                        }
                    }
                    ct++;
                } while (ct < 2);
            }
            catch { }
        }//移除尖角的轉角點

        /// <summary>
        /// Variant of the two-argument overload below, with the same tracing loop and joining. It
        /// differs in the final filter: only lists of three points or fewer are dropped, and there
        /// is no bounding-box test.
        /// </summary>
        private void funCB_CollectEdgePixelPoints(int[,] imgEdge, ref List<List<Point>> PEdge, Bitmap BlockBMP)
        {
            try
            {
                int i, j;
                int height = imgEdge.GetUpperBound(0) + 1;
                int width = imgEdge.GetUpperBound(1) + 1;

                List<List<Point>> tmpPE = new List<List<Point>>();
                int loops = 0;
                bool found_start;

                while (true)
                {
                    found_start = false;
                    int start_x = -1, start_y = -1;

                    found_start = funCB_FindStart(imgEdge, ref start_x, ref start_y);
                    if (!found_start)
                    {
                        for (j = 0; j < height; j++)		// One complication: There could
                        {							// be dotted outlines that look 
                            for (i = 0; i < width; i++)		// like cells, but don't connect to
                            {						// other outlines. We'll also log
                                if (imgEdge[j, i] == 0)	// these and search for them. They 
                                {						// don't have to connect, but they
                                    start_y = j;				// must be inside another outline.
                                    start_x = i;
                                    found_start = true;
                                    break;
                                }
                            }
                            if (found_start)
                            {
                                break;
                            }
                        }
                    }

                    if (found_start)
                    {
                        Stack<Point> path1 = new Stack<Point>();
                        Stack<Point> path2 = new Stack<Point>();
                        List<Point> tmpPE1 = new List<Point>();
                        List<Point> tmpPE2 = new List<Point>();
                        loops++;
                        funCB_FindPath(ref path1, ref imgEdge, start_x, start_y, height, width, loops);
                        if (path1.Count > 0)
                        {
                            do
                            {
                                tmpPE1.Add(path1.Pop());
                            }
                            while (path1.Count > 0);
                        }
                        funCB_FindPath(ref path2, ref imgEdge, start_x, start_y, height, width, loops);
                        if (path2.Count > 0)
                        {
                            do
                            {
                                tmpPE2.Add(path2.Pop());
                            }
                            while (path2.Count > 0);
                            tmpPE2.Reverse();

                            if (tmpPE1.Count > 0 && tmpPE1[tmpPE1.Count - 1].X == tmpPE2[0].X && tmpPE1[tmpPE1.Count - 1].Y == tmpPE2[0].Y)
                                tmpPE2.RemoveAt(0);

                            tmpPE1.AddRange(tmpPE2);
                        }

                        tmpPE.Add(tmpPE1);
                    }
                    else
                        break;
                }

                ForceConnection(ref tmpPE);
                for (i = tmpPE.Count - 1; i >= 0; i--)
                {
                    if (tmpPE[i].Count <= 3)
                        tmpPE.RemoveAt(i);
                }
                for (i = 0; i < tmpPE.Count; i++)
                {
                    Point p0 = tmpPE[i][0];
                    Point pn = tmpPE[i][tmpPE[i].Count - 1];
                    int offsetX = Math.Abs(p0.X - pn.X);
                    int offsetY = Math.Abs(p0.Y - pn.Y);
                    if (offsetX <= 1 && offsetY <= 1)
                    {
                        Point tgt = new Point(p0.X, p0.Y);
                        tmpPE[i].Add(tgt);
                    }
                }
                PEdge = tmpPE;
            }
            catch { }
        }//輪廓圖素路徑收集
        private void funCB_AddEdgePixelProcess(ref List<List<Point>> tmpCPs, Bitmap BlockBMP)
        {
        }
        /// <summary>
        /// Turns the edge map into ordered point lists. Each round picks a start pixel, walks from
        /// it in one direction and then in the other under the same label, and joins the two walks
        /// into one list. The walks write their label into imgEdge, which is the caller's array, so
        /// each round uses up at least its start pixel and the loop ends once no 0 is left. The
        /// fragments are then joined by ForceConnection, small ones are dropped and nearly closed
        /// ones are closed.
        /// </summary>
        private void funCB_CollectEdgePixelPoints(int[,] imgEdge, ref List<List<Point>> CPs)
        {
            try
            {
                int i, j;
                int height = imgEdge.GetUpperBound(0) + 1;
                int width = imgEdge.GetUpperBound(1) + 1;

                List<List<Point>> tmpPE = new List<List<Point>>();
                int loops = 0;
                bool found_start;

                while (true)
                {
                    found_start = false;
                    int start_x = -1, start_y = -1;

                    // Line ends and plain line pixels, with one or two direct neighbours, are
                    // preferred as starts so a walk covers a whole stroke. The scan below falls
                    // back to any remaining edge pixel, such as one with only diagonal neighbours.
                    found_start = funCB_FindStart(imgEdge, ref start_x, ref start_y);
                    if (!found_start)
                    {
                        for (j = 0; j < height; j++)		// One complication: There could
                        {							// be dotted outlines that look 
                            for (i = 0; i < width; i++)		// like cells, but don't connect to
                            {						// other outlines. We'll also log
                                if (imgEdge[j, i] == 0)	// these and search for them. They 
                                {						// don't have to connect, but they
                                    start_y = j;				// must be inside another outline.
                                    start_x = i;
                                    found_start = true;
                                    break;
                                }
                            }
                            if (found_start)
                            {
                                break;
                            }
                        }
                    }

                    if (found_start)
                    {
                        Stack<Point> path1 = new Stack<Point>();
                        Stack<Point> path2 = new Stack<Point>();
                        List<Point> tmpPE1 = new List<Point>();
                        List<Point> tmpPE2 = new List<Point>();
                        // loops is the label for this round. It starts at 1, so a labelled pixel
                        // can never be mistaken for the free value 0.
                        loops++;
                        // The first walk labels the start pixel, so the second walk cannot go back
                        // through it and leaves in another direction if one is free.
                        funCB_FindPath(ref path1, ref imgEdge, start_x, start_y, height, width, loops);
                        if (path1.Count > 0)
                        {
                            do
                            {
                                // Popping reverses the first walk, so tmpPE1 runs from its far end
                                // back to the start pixel.
                                tmpPE1.Add(path1.Pop());
                            }
                            while (path1.Count > 0);
                        }
                        funCB_FindPath(ref path2, ref imgEdge, start_x, start_y, height, width, loops);
                        if (path2.Count > 0)
                        {
                            do
                            {
                                tmpPE2.Add(path2.Pop());
                            }
                            while (path2.Count > 0);
                            // Popped and then reversed, the second walk runs outward from the
                            // start again. Example: walks of S, A1, A2 and of B1, B2 join into A2,
                            // A1, S, B1, B2.
                            tmpPE2.Reverse();

                            // Guards against the start point being listed at the join between the
                            // two walks.
                            if (tmpPE1.Count > 0 && tmpPE1[tmpPE1.Count - 1].X == tmpPE2[0].X && tmpPE1[tmpPE1.Count - 1].Y == tmpPE2[0].Y)
                                tmpPE2.RemoveAt(0);

                            tmpPE1.AddRange(tmpPE2);
                        }

                        tmpPE.Add(tmpPE1);
                    }
                    else
                        break;
                }

                // Joins fragments whose ends lie close together before the size filter runs, so
                // short pieces of one outline are judged as a whole.
                ForceConnection(ref tmpPE);
                for (i = tmpPE.Count - 1; i >= 0; i--)
                {
                    // Lists of up to five points are dropped. Lists of six to ten points are
                    // dropped as well when their bounding box is at most 5 by 5 pixels, for
                    // example a tiny ring of eight points.
                    if (tmpPE[i].Count <= 5)
                        tmpPE.RemoveAt(i);
                    else if (tmpPE[i].Count <= 10)
                    {
                        GraphicsPath tmpPath = new GraphicsPath();
                        tmpPath.AddLines(tmpPE[i].ToArray());
                        RectangleF tmpR = tmpPath.GetBounds();
                        if (tmpR.Height <= 5 && tmpR.Width <= 5)
                            tmpPE.RemoveAt(i);
                    }
                }

                for (i = 0; i < tmpPE.Count; i++)
                {
                    Point p0 = tmpPE[i][0];
                    Point pn = tmpPE[i][tmpPE[i].Count - 1];
                    int offsetX = Math.Abs(p0.X - pn.X);
                    int offsetY = Math.Abs(p0.Y - pn.Y);
                    // Ends within one pixel of each other on both axes count as closed, and the
                    // first point is appended so the list ends where it starts. For example, a
                    // list from (10,10) to (11,11) gets (10,10) added.
                    if (offsetX <= 1 && offsetY <= 1)
                    {
                        Point tgt = new Point(p0.X, p0.Y);
                        tmpPE[i].Add(tgt);
                    }
                }
                CPs = tmpPE;
            }
            catch { }
        }
        /// <summary>
        /// Joins open outlines whose ends lie close together, widening the allowed gap step by step
        /// from 1 to 7 pixels. At each step, the outlines whose own ends are farther apart than the
        /// gap on either axis are taken out. They are then related pairwise by which ends touch,
        /// merged by ReArrangeOutlines and put back at the end of the list. PEdges is replaced only
        /// if the whole run succeeds.
        /// </summary>
        private void ForceConnection(ref List<List<Point>> PEdges)
        {
            // Works on a copy of the outer list. The point lists themselves are shared until they
            // are copied into tmpList.
            List<List<Point>> InOutlines = new List<List<Point>>(PEdges);
            try
            {
                List<List<Point>> tmpList = new List<List<Point>>();
                bool blnStart = true;
                int i;
                Point p0, pn, p00, pnn;
                int[] testdist = new int[] { 1, 2, 3, 4, 5, 6, 7 };
                int r = 0;
                do
                {
                    int threshold = testdist[r];
                    if (blnStart)
                    {
                        tmpList = new List<List<Point>>();
                        for (int o = (InOutlines.Count - 1); o >= 0; o--)
                        {
                            // Outlines with fewer than two points are never taken out, so they
                            // pass through unchanged.
                            if (InOutlines[o].Count > 1)
                            {
                                p0 = InOutlines[o][0];
                                pn = InOutlines[o][InOutlines[o].Count - 1];
                                int offsetX = Math.Abs(p0.X - pn.X);
                                int offsetY = Math.Abs(p0.Y - pn.Y);
                                if (offsetX > threshold || offsetY > threshold)
                                {
                                    tmpList.Add(new List<Point>(InOutlines[o]));
                                    InOutlines.RemoveAt(o);
                                }
                            }
                        }
                        blnStart = false;
                    }

                    int tmpListCt = tmpList.Count;
                    if (tmpListCt > 1)
                    {
                        // Relationship[a, b] records which end of outline a meets which end of
                        // outline b: 1 is start-start, 4 is end-end, 2 is a's start with b's end,
                        // and 3 is a's end with b's start. 5 means both start-start and end-end, 6
                        // means both cross pairs, and 0 means no relation. A 2 at [a, b] pairs
                        // with a 3 at [b, a].
                        int[,] Relationship = new int[tmpListCt, tmpListCt];
                        for (int i1 = 0; i1 < tmpListCt; i1++)
                        {
                            for (int i2 = i1 + 1; i2 < tmpListCt; i2++)
                            {
                                p0 = tmpList[i1][0];
                                pn = tmpList[i1][tmpList[i1].Count - 1];
                                p00 = tmpList[i2][0];
                                pnn = tmpList[i2][tmpList[i2].Count - 1];

                                int offsetX = Math.Abs(p0.X - p00.X);
                                int offsetY = Math.Abs(p0.Y - p00.Y);
                                int offsetaX = Math.Abs(p0.X - pnn.X);
                                int offsetaY = Math.Abs(p0.Y - pnn.Y);
                                int offsetbX = Math.Abs(pn.X - p00.X);
                                int offsetbY = Math.Abs(pn.Y - p00.Y);
                                int offsetcX = Math.Abs(pn.X - pnn.X);
                                int offsetcY = Math.Abs(pn.Y - pnn.Y);

                                List<int> RelationPrevious = new List<int>();
                                List<int> RelationNext = new List<int>();
                                if (offsetX <= threshold && offsetY <= threshold && offsetcX <= threshold && offsetcY <= threshold)
                                {
                                    RelationPrevious.Add(5);
                                    RelationNext.Add(5);
                                }
                                else if (offsetX <= threshold && offsetY <= threshold)
                                {
                                    RelationPrevious.Add(1);
                                    RelationNext.Add(1);
                                }
                                else if (offsetcY <= threshold && offsetcX <= threshold)
                                {
                                    RelationPrevious.Add(4);
                                    RelationNext.Add(4);
                                }

                                // Example with a gap of 2: if a starts at (10,10) and b ends at
                                // (12,11), they differ by 2 and 1, so [a, b] becomes 2 and [b, a]
                                // becomes 3.
                                if (offsetaX <= threshold && offsetaY <= threshold && offsetbX <= threshold && offsetbY <= threshold)
                                {
                                    RelationPrevious.Add(6);
                                    RelationNext.Add(6);
                                }
                                else if (offsetaX <= threshold && offsetaY <= threshold)
                                {
                                    RelationPrevious.Add(2);
                                    RelationNext.Add(3);
                                }
                                else if (offsetbX <= threshold && offsetbY <= threshold)
                                {
                                    RelationPrevious.Add(3);
                                    RelationNext.Add(2);
                                }

                                if (RelationPrevious.Count > 0 && RelationPrevious.Count <= 1)//暫設為只能與另一筆有關係, 如有複數關係, 則誤判機率較高, 需有其他判斷因素輔助
                                {
                                    Relationship[i1, i2] = RelationPrevious[0];
                                    Relationship[i2, i1] = RelationNext[0];
                                }
                            }
                        }

                        tmpList = ReArrangeOutlines(Relationship, tmpList);
                    }
                    else if (tmpList.Count == 0)
                    {
                        // If nothing is open at this gap, nothing can be open at a larger gap
                        // either, because an end distance above a larger gap is also above this
                        // one. The remaining steps are therefore skipped.
                        break;
                    }

                    // Merged and unmerged open outlines all go back into the list, after the ones
                    // that stayed in.
                    for (i = 0; i < tmpList.Count; i++)
                        InOutlines.Add(tmpList[i]);

                    blnStart = true;
                    r++;
                } while (r < testdist.Length);

                PEdges = new List<List<Point>>(InOutlines);
            }
            catch { }
        }
        /// <summary>
        /// Lists the outlines related to outline cps_idx at one of its ends. knottype 0 asks about
        /// its start (codes 1 and 2) and knottype 1 about its end (codes 3 and 4). Codes 5 and 6
        /// involve both ends and are included either way.
        /// </summary>
        private List<int> GetRelationList(int[,] connected, int cps_idx, int knottype)
        {
            List<int> RLt = new List<int>();
            int ct = connected.GetUpperBound(0) + 1;
            for (int i = 0; i < ct; i++)
            {
                int relation = connected[cps_idx, i];
                if (relation == 5 || relation == 6 || ((knottype == 0) && (relation == 1 || relation == 2)) ||
                    (knottype == 1 && (relation == 3 || relation == 4)))
                    RLt.Add(i);
            }

            return RLt;
        }
        /// <summary>
        /// Chains outlines that meet end to end into single point lists. A chain starts from an
        /// outline with one neighbour on at least one end and follows the unique neighbour at each
        /// free end until it reaches a branch, a dead end or the first outline again. Every piece
        /// is then oriented to follow on from the one before, and the pieces are linked by
        /// clsFunction.funLinkPointList. Outlines in no chain are copied through, and if at most
        /// one outline was ever chained, the input list is returned.
        /// </summary>
        private List<List<Point>> ReArrangeOutlines(int[,] connect, List<List<Point>> CPs)
        {
            try
            {
                List<List<Point>> newOutlines = new List<List<Point>>();
                List<int> relationChked = new List<int>();
                // unkowns holds outlines that have one link at each end. They are held back in the
                // first round, so chains begin at an outer piece rather than in the middle.
                List<int> unkowns = new List<int>();
                // stage counts the rounds. Round 0 holds back those outlines, later rounds may
                // start chains from them, and at most five rounds run while any are still held
                // back.
                int stage = 0;
                do
                {
                    for (int i = 0; i < CPs.Count; i++)
                    {
                        if (!relationChked.Contains(i))
                        {
                            //relation=1表至上一點相接(為本點出), 2表至下一點相接(為本點入)
                            List<int> tmpListPrevious = GetRelationList(connect, i, 0);
                            List<int> tmpListNext = GetRelationList(connect, i, 1);

                            //能以Link完成孤點的先Link, 無法先跳過第二回再試
                            if (stage == 0)
                            {
                                if (tmpListPrevious.Count == 1 && tmpListNext.Count == 1)
                                {
                                    unkowns.Add(i);
                                    continue;
                                }
                            }

                            int curType = 0;
                            int nextIdx = -1, connctIdx = -1;
                            if (tmpListPrevious.Count == 1 || tmpListNext.Count == 1)
                            {
                                List<List<Point>> tmpList = new List<List<Point>>();
                                relationChked.Add(i);
                                tmpList.Add(CPs[i]);
                                // When the single neighbour is at the start, the list is reversed
                                // so the link sits at its tail and the chain grows from there.
                                if (tmpListPrevious.Count == 1)//反序至此點為出, 故反序
                                {
                                    CPs[i].Reverse();
                                    nextIdx = tmpListPrevious[0];
                                }
                                else
                                    nextIdx = tmpListNext[0];
                                // curType is the code seen from the current outline towards the
                                // next one. It tells which end of the next outline is the joined
                                // end.
                                curType = connect[i, nextIdx];
                                while (nextIdx >= 0 && nextIdx <= (CPs.Count - 1))
                                {
                                    List<int> iter = new List<int>();
                                    // Codes 1 and 3 join the next outline at its start, and codes
                                    // 2 and 4 at its end. More than one relation at that end is a
                                    // branch, which ends the chain before the next outline is
                                    // taken.
                                    if (curType == 1 || curType == 3)
                                        iter = GetRelationList(connect, nextIdx, 0);
                                    else if (curType == 2 || curType == 4)
                                        iter = GetRelationList(connect, nextIdx, 1);

                                    if (iter.Count > 1)
                                    {
                                        break;
                                    }

                                    relationChked.Add(nextIdx);
                                    tmpList.Add(CPs[nextIdx]);
                                    if (unkowns.Contains(nextIdx))
                                        unkowns.Remove(nextIdx);

                                    // The walk continues from the other end of the next outline:
                                    // its end after a start join (codes 1, 3, 5), and its start
                                    // otherwise.
                                    if (curType == 1 || curType == 3 || curType == 5)
                                        connctIdx = 1;
                                    else
                                        connctIdx = 0;
                                    List<int> iterGetRelationList = GetRelationList(connect, nextIdx, connctIdx);
                                    // The walk stops at a dead end, at a branch, or when the only
                                    // neighbour is the outline the chain started from.
                                    if (iterGetRelationList.Count == 1 && !iterGetRelationList.Contains(i))
                                    {
                                        curType = connect[nextIdx, iterGetRelationList[0]];
                                        nextIdx = iterGetRelationList[0];
                                    }
                                    else
                                        break;
                                }
                                // A chain of two or more outlines is oriented and merged. A chain
                                // of one gives up its check mark, so that outline can still join a
                                // chain found later.
                                if (tmpList.Count > 1)
                                {
                                    List<Point> tmpAns = tmpList[0];
                                    Point s0 = tmpAns[0];
                                    Point sn = tmpAns[tmpAns.Count - 1];
                                    // Each piece is reversed when its last point, not its first,
                                    // lies nearer the end of the previous piece. For example, with
                                    // the previous end at (0,0), a piece running from (9,0) to
                                    // (1,0) is reversed to start at (1,0).
                                    for (int k = 1; k < tmpList.Count; k++)
                                    {
                                        tmpAns = tmpList[k];
                                        Point c0 = tmpAns[0];
                                        Point cn = tmpAns[tmpAns.Count - 1];
                                        double d0 = clsFunction.GetTwoPointDistance(sn, c0);
                                        double dn = clsFunction.GetTwoPointDistance(sn, cn);

                                        if (dn < d0)
                                            tmpList[k].Reverse();

                                        s0 = tmpList[k][0];
                                        sn = tmpList[k][tmpList[k].Count - 1];
                                    }

                                    tmpAns = clsFunction.funLinkPointList(tmpList);
                                    newOutlines.Add(tmpAns);
                                }
                                else if (tmpList.Count == 1)
                                    relationChked.RemoveAt(relationChked.Count - 1);
                            }
                        }
                    }

                    if (unkowns.Count > 0)
                        stage++;
                    else
                        break;
                } while (stage < 5);

                // Chained outlines are replaced by their merged lists, and all others are appended
                // as copies after them.
                if (relationChked.Count > 1)
                {
                    for (int i = 0; i < CPs.Count; i++)
                    {
                        if (!relationChked.Contains(i))
                            newOutlines.Add(new List<Point>(CPs[i]));
                    }
                    return newOutlines;
                }
                else
                    return CPs;
            }
            catch { return CPs; }
        }
        /// <summary>
        /// Scans rows from top to bottom and columns from left to right for the first edge pixel
        /// (value 0) that has one or two edge pixels among its four direct neighbours. It returns
        /// that pixel's column in x and its row in y. A pixel joined only diagonally, or one with
        /// three or four direct neighbours, is not chosen.
        /// </summary>
        private bool funCB_FindStart(int[,] imgEdge, ref int x, ref int y)
        {
            try
            {
                int i, j;
                int height = imgEdge.GetUpperBound(0) + 1;
                int width = imgEdge.GetUpperBound(1) + 1;
                bool found_start = false;
                for (i = 0; i < height; i++)
                {
                    for (j = 0; j < width; j++)
                    {
                        if (imgEdge[i, j] == 0)
                        {
                            List<Point> p = new List<Point>();
                            int ct4_1 = funCB_GetPixel4Neighbor1(imgEdge, j, i, height, width, ref p);
                            List<Point> p1 = new List<Point>();
                            int ct4_2 = funCB_GetPixel4Neighbor2(imgEdge, j, i, height, width, ref p1);

                            if (ct4_1 > 0 && ct4_1 <= 2)
                            {
                                y = i;
                                x = j;
                                found_start = true; break;
                            }
                        }
                    }
                    if (found_start)
                    {
                        break;
                    }
                }

                return found_start;
            }
            catch { return false; }
        }//尋找輪廓圖素起點
        /// <summary>
        /// Removes tiny stubs: an edge pixel with exactly one edge pixel among its eight neighbours
        /// is set to -1 together with that neighbour. It edits imgEdge in place and returns true
        /// unless an exception occurs.
        /// </summary>
        private bool funCB_CheckSpecialSituation(int height, int width, int[,] imgEdge)
        {
            try
            {
                //八鄰域位置
                List<Point> xy = new List<Point>();
                // X is added to the column and Y to the row. The neighbour kept in np1 stores
                // (row, column) instead, which is the order used when it indexes imgEdge.
                xy.Add(new Point(-1, -1));
                xy.Add(new Point(-1, 0));
                xy.Add(new Point(-1, 1));
                xy.Add(new Point(1, -1));
                xy.Add(new Point(1, 0));
                xy.Add(new Point(1, 1));
                xy.Add(new Point(0, -1));
                xy.Add(new Point(0, 1));

                int row, col;
                for (int i = 0; i < height; i++)
                {
                    for (int j = 0; j < width; j++)
                    {
                        bool blnChg = false;
                        if (imgEdge[i, j] == 0)
                        {
                            int ctN1 = 0;
                            Point np1 = new Point(-1, -1);
                            for (int k = 0; k < 8; k++)
                            {
                                col = j + xy[k].X;
                                row = i + xy[k].Y;
                                if (col >= 0 && col < width && row >= 0 && row < height)
                                {
                                    if (imgEdge[row, col] == 0)
                                    {
                                        ctN1++;
                                        np1 = new Point(row, col);
                                    }
                                }
                            }
                            if (ctN1 == 1)
                                blnChg = true;
                            else if (ctN1 == 2)
                            {
                                if (!np1.IsEmpty)
                                {
                                    ctN1 = 0;
                                    Point np2 = new Point(-1, -1);
                                    for (int k = 0; k < 8; k++)
                                    {
                                        col = j + xy[k].X;
                                        row = i + xy[k].Y;
                                        if (col >= 0 && col < width && row >= 0 && row < height)
                                        {
                                            if (imgEdge[row, col] == 0)
                                            {
                                                ctN1++;
                                                np2 = new Point(row, col);
                                            }
                                        }
                                    }
                                    if (ctN1 == 1 && !np2.IsEmpty && np1.X == np2.X && np1.Y == np2.Y)
                                        blnChg = true;
                                }
                            }

                            if (blnChg)
                            {
                                imgEdge[i, j] = -1;
                                imgEdge[np1.X, np1.Y] = -1;
                            }
                        }
                    }
                }

                return true;
            }
            catch { return false; }
        }

        /// <summary>
        /// Traces a thinned skeleton, where junction pixels must be shared by several strokes.
        /// Labels are kept as strings in ct2D so that a pixel can carry more than one, such as
        /// "3,5" after strokes 3 and 5 both pass through it. Every unlabelled skeleton pixel with
        /// at most two neighbours starts a stroke, and two walks leave it in different directions
        /// and are joined. Strokes of fewer than four points are dropped.
        /// </summary>
        private void funCB_CollectEdgePixelPointsForThinning(int[,] imgEdge, ref List<List<Point>> PEdges)
        {
            try
            {
                int i, j, k;

                int height = imgEdge.GetUpperBound(0) + 1;
                int width = imgEdge.GetUpperBound(1) + 1;
                string[,] ct2D = new string[height, width];
                for (i = 0; i < height; i++)
                    for (j = 0; j < width; j++)
                        ct2D[i, j] = imgEdge[i, j].ToString();

                List<List<Point>> tmpPE = new List<List<Point>>();
                // EdgeStatis holds, for each skeleton pixel, the number of skeleton pixels among
                // its eight neighbours. The walk uses these counts to move through junctions.
                int[,] EdgeStatis = funCB_EdgeStatisticProcess(imgEdge);

                int loops = 0;
                for (i = 0; i < height; i++)
                {
                    for (j = 0; j < width; j++)
                    {
                        if ((ct2D[i, j] == "0") && (EdgeStatis[i, j] <= 2))
                        {
                            List<Point> tmpPE1 = new List<Point>(), tmpPE2 = new List<Point>();
                            Stack<Point> path1 = new Stack<Point>(), path2 = new Stack<Point>();
                            loops++;

                            // Both walks use the first-step rule. The first walk takes the first
                            // free direction in the fixed order and labels the start, so the
                            // second walk cannot choose that pixel and leaves another way.
                            funCB_FindPath(ref path1, ref ct2D, EdgeStatis, j, i, height, width, loops, true);

                            funCB_FindPath(ref path2, ref ct2D, EdgeStatis, j, i, height, width, loops, true);

                            // The two walks are joined only when they hold more than four pixels
                            // in total. Otherwise tmpPE1 stays empty and the stroke is dropped
                            // below.
                            if (path1.Count + path2.Count > 4)
                            {
                                if (path1.Count > 0)
                                {
                                    do
                                    {
                                        tmpPE1.Add(path1.Pop());
                                    }
                                    while (path1.Count > 0);
                                }
                                if (path2.Count > 0)
                                {
                                    List<Point> tmps2 = new List<Point>();
                                    // RE is the start pixel, which is the last entry after popping
                                    // the first walk. The second walk pushed it again, so it is
                                    // skipped when appending.
                                    Point RE = tmpPE1[tmpPE1.Count - 1];
                                    do
                                    {
                                        tmps2.Add(path2.Pop());
                                    }
                                    while (path2.Count > 0);
                                    // Reading tmps2 backwards restores the order in which the
                                    // second walk visited its pixels.
                                    for (k = tmps2.Count - 1; k >= 0; k--)
                                        if (tmps2[k] != RE)
                                            tmpPE1.Add(tmps2[k]);
                                }
                            }

                            // A rejected stroke hands its label number back for reuse. The pixels
                            // it visited keep that label, so a later stroke with the same number
                            // cannot walk into them.
                            if (tmpPE1.Count >= 4)
                                tmpPE.Add(tmpPE1);
                            else
                                loops--;
                        }
                    }
                }

                PEdges = tmpPE;
            }
            catch { }
        }
        /// <summary>
        /// Returns a copy of imgEdge in which each edge pixel (0) is replaced by the number of its
        /// eight neighbours that are edge pixels, with other values copied unchanged. For example,
        /// a pixel inside a straight line gets 2, a line end 1, a T junction 3 and an isolated
        /// pixel 0. A failure returns null.
        /// </summary>
        private int[,] funCB_EdgeStatisticProcess(int[,] imgEdge)
        {
            try
            {
                int[,] rtn = (int[,])imgEdge.Clone();
                int height = imgEdge.GetUpperBound(0) + 1;
                int width = imgEdge.GetUpperBound(1) + 1;
                int i, j;
                int ct;
                for (i = 0; i < height; i++)
                {
                    for (j = 0; j < width; j++)
                    {
                        if (imgEdge[i, j] == 0)
                        {
                            ct = 0;
                            if (i - 1 >= 0 && imgEdge[i - 1, j] == 0)
                                ct++;
                            if (i + 1 < height && imgEdge[i + 1, j] == 0)
                                ct++;
                            if (i - 1 >= 0 && j + 1 < width && imgEdge[i - 1, j + 1] == 0)
                                ct++;
                            if (j + 1 < width && imgEdge[i, j + 1] == 0)
                                ct++;
                            if (i + 1 < height && j + 1 < width && imgEdge[i + 1, j + 1] == 0)
                                ct++;
                            if (i - 1 >= 0 && j - 1 >= 0 && imgEdge[i - 1, j - 1] == 0)
                                ct++;
                            if (j - 1 >= 0 && imgEdge[i, j - 1] == 0)
                                ct++;
                            if (i + 1 < height && j - 1 >= 0 && imgEdge[i + 1, j - 1] == 0)
                                ct++;
                            rtn[i, j] = ct;
                        }
                    }
                }

                return rtn;
            }
            catch { return null; }
        }

        /// <summary>
        /// Follows an edge from (x, y) and pushes each pixel visited. Each pixel is marked with
        /// LabelNo, so it is no longer 0 and is not visited again. A 4-neighbour is always
        /// preferred. A diagonal step is taken only when there is no 4-neighbour and exactly one
        /// diagonal, and that diagonal has at most one further free neighbour. The walk stops at
        /// branches. It takes one loop step per pixel.
        /// </summary>
        private void funCB_FindPath(ref Stack<Point> track_edge, ref int[,] imgEdge,
                                                        int x, int y, int h, int w, int LabelNo)
        {
            // Any failure, such as an index outside the map, is rethrown with the method name
            // added in front of its message.
            try
            {
                while (true)
                {
                    // Labelling the pixel on arrival means no walk can return to it. Every move
                    // goes to a pixel that is still 0, so the loop is bounded by the number of
                    // edge pixels.
                    if (imgEdge[y, x] == 0)
                    {
                        imgEdge[y, x] = LabelNo;
                        track_edge.Push(new Point(x, y));
                    }

                    List<Point> tmpP = new List<Point>();
                    int pixelct4_1 = funCB_GetPixel4Neighbor1(imgEdge, x, y, h, w, ref tmpP);
                    List<Point> tmpP2 = new List<Point>();
                    int pixelct4_2 = funCB_GetPixel4Neighbor2(imgEdge, x, y, h, w, ref tmpP2);

                    if (pixelct4_1 > 0 || pixelct4_2 > 0)
                    {
                        // The first direct neighbour in the order up, left, right, down is taken.
                        // Three or four direct neighbours mean a branch and end the walk.
                        if (pixelct4_1 > 0 && pixelct4_1 <= 2)
                        {
                            x = tmpP[0].X;
                            y = tmpP[0].Y;
                        }
                        else if (pixelct4_1 == 0 && pixelct4_2 == 1)
                        {
                            List<int> tDirect = new List<int>();
                            // tmpP is still empty here because no direct neighbour was found, so
                            // it can receive the neighbours of the diagonal pixel. The current
                            // pixel is already labelled and is not counted among them.
                            int pixelct8 = funCB_GetPixel8Neighbor(imgEdge, tmpP2[0].X, tmpP2[0].Y, h, w, ref tmpP, ref tDirect);
                            if (pixelct8 <= 1)//只能有一個
                            {
                                x = tmpP2[0].X;
                                y = tmpP2[0].Y;
                            }
                            else
                                return;
                        }
                        else
                            return;

                    }
                    else
                        return;
                }
            }
            catch (Exception Exp) { throw new Exception("funCB_FindPath:" + Exp.Message); }
        }

        /// <summary>
        /// Chooses the next pixel among the free 8-neighbours of (x, y), and takes it at once if
        /// there is only one. With several, the free neighbours of each candidate are counted,
        /// leaving out the other candidates, and the candidate with the fewest wins. Ties above
        /// zero go to the single candidate whose remaining neighbours are all diagonal, then to a
        /// direct neighbour, then to the first one. The method returns false when (x, y) has no
        /// free neighbour.
        /// </summary>
        private bool funCB_PredictNextStep(int[,] imgEdge, int x, int y, int h, int w,
                                            ref Point Next_P, ref int nexDirect)
        {
            try
            {
                List<Point> tmpP = new List<Point>();
                List<int> Direct = new List<int>();
                int ct1 = funCB_GetPixel8Neighbor(imgEdge, x, y, h, w, ref tmpP, ref Direct);
                if (ct1 <= 0)
                    return false;
                else if (ct1 == 1)
                {
                    Next_P = new Point(tmpP[0].X, tmpP[0].Y);
                    nexDirect = Direct[0];
                    return true;
                }
                else
                {
                    List<List<Point>> next = new List<List<Point>>();
                    List<List<int>> direct_iner = new List<List<int>>();
                    List<int> ctsArray = new List<int>();
                    for (int i = 0; i < tmpP.Count; i++)
                    {
                        List<Point> tmpP2 = new List<Point>();
                        List<int> Direct2 = new List<int>();
                        int ct2 = funCB_GetPixel8Neighbor(imgEdge, tmpP[i].X, tmpP[i].Y, h, w, ref tmpP2, ref Direct2);

                        List<int> same_Insert = new List<int>();
                        for (int ia = 0; ia < tmpP2.Count; ia++)
                        {
                            for (int ib = 0; ib < tmpP.Count; ib++)
                            {
                                if (tmpP[ib].X == tmpP2[ia].X && tmpP[ib].Y == tmpP2[ia].Y)
                                    same_Insert.Add(ia);
                            }
                        }

                        // Removing from the highest index down keeps the stored indices valid.
                        for (int ia = same_Insert.Count - 1; ia >= 0; ia--)
                        {
                            tmpP2.RemoveAt(same_Insert[ia]);
                            Direct2.RemoveAt(same_Insert[ia]);
                            ct2--;
                        }
                        ctsArray.Add(ct2);
                        next.Add(tmpP2);
                        direct_iner.Add(Direct2);
                    }

                    // stage is the neighbour count being tried, from 0 up to 8, so the candidate
                    // with the fewest onward options is found first.
                    int stage = 0;
                    do
                    {
                        List<int> getSameIndex = new List<int>();
                        int ac = 0;
                        for (int i = 0; i < ctsArray.Count; i++)
                        {
                            if (ctsArray[i] == stage)
                            {
                                getSameIndex.Add(i);
                                ac++;
                            }
                        }

                        if (ac > 0)
                        {
                            int retIndex = -1;
                            if (ac == 1)
                            {
                                retIndex = getSameIndex[0];
                                Next_P = new Point(tmpP[retIndex].X, tmpP[retIndex].Y);
                                nexDirect = Direct[retIndex];
                                return true;
                            }
                            else
                            {
                                if (stage > 0)//斜米
                                {
                                    int ag = 0, fg = -1;
                                    for (int i = 0; i < getSameIndex.Count; i++)
                                    {
                                        retIndex = getSameIndex[i];
                                        if (!(direct_iner[retIndex].Contains(1) || direct_iner[retIndex].Contains(3)
                                            || direct_iner[retIndex].Contains(5) || direct_iner[retIndex].Contains(7)))
                                        {
                                            fg = retIndex;
                                            ag++;
                                        }
                                    }

                                    if (ag == 1)
                                    {
                                        retIndex = fg;
                                        Next_P = new Point(tmpP[retIndex].X, tmpP[retIndex].Y);
                                        nexDirect = Direct[retIndex];
                                        return true;
                                    }
                                    retIndex = -1;
                                }

                                if (retIndex == -1)//取直米有優先權
                                {
                                    int bg = -1;
                                    for (int i = 0; i < getSameIndex.Count; i++)
                                    {
                                        bg = getSameIndex[i];
                                        if (Direct[bg] == 1 || Direct[bg] == 3 || Direct[bg] == 5 || Direct[bg] == 7)
                                        {
                                            retIndex = bg;
                                            break;
                                        }
                                    }

                                    if (retIndex == -1)
                                        retIndex = getSameIndex[0];

                                    Next_P = new Point(tmpP[retIndex].X, tmpP[retIndex].Y);
                                    nexDirect = Direct[retIndex];
                                    return true;
                                }
                                else
                                    break;
                            }
                        }

                        stage++;
                    } while (stage <= 8);

                    return false;
                }
            }
            catch (Exception Exp) { throw new Exception("funCB_PredictNextStep:" + Exp.Message); }
        }

        /// <summary>
        /// Walks a skeleton stored as label strings and pushes every pixel it stands on, including
        /// the start. A neighbour is free when it is a skeleton pixel that does not yet carry
        /// LabelNo, and the current pixel gets LabelNo added to any labels it already has. The
        /// first step takes the first free neighbour. Later steps move only towards pixels that
        /// rank at least as high by neighbour count, so a walk follows a stroke into a junction and
        /// stops where no neighbour qualifies.
        /// </summary>
        private void funCB_FindPath(ref Stack<Point> track_edge, ref string[,] imgEdge, int[,] EdgeStatis,
                                                        int x, int y, int h, int w, int LabelNo, bool blnFirstLoop)
        {
            try
            {
                while (true)
                {
                    track_edge.Push(new Point(x, y));

                    int currentSta = EdgeStatis[y, x];
                    List<int> connectLevel = new List<int>();
                    List<int> connectDirect = new List<int>();
                    bool blnNext = false;
                    // Direction codes are 1 up, 2 down, 3 up-right, 4 right, 5 down-right, 6
                    // up-left, 7 left and 8 down-left. The move table at the bottom must use the
                    // same codes.
                    if ((y - 1 >= 0) && (imgEdge[y - 1, x] != "-1") && !(imgEdge[y - 1, x].Contains(LabelNo.ToString())))
                    {
                        connectDirect.Add(1);
                        connectLevel.Add(EdgeStatis[y - 1, x]);
                    }
                    if ((y + 1 < h) && (imgEdge[y + 1, x] != "-1") && !(imgEdge[y + 1, x].Contains(LabelNo.ToString())))
                    {
                        connectDirect.Add(2);
                        connectLevel.Add(EdgeStatis[y + 1, x]);
                    }
                    if ((y - 1 >= 0) && (x + 1 < w) && (imgEdge[y - 1, x + 1] != "-1") && !(imgEdge[y - 1, x + 1].Contains(LabelNo.ToString())))
                    {
                        connectDirect.Add(3);
                        connectLevel.Add(EdgeStatis[y - 1, x + 1]);
                    }
                    if ((x + 1 < w) && (imgEdge[y, x + 1] != "-1") && !(imgEdge[y, x + 1].Contains(LabelNo.ToString())))
                    {
                        connectDirect.Add(4);
                        connectLevel.Add(EdgeStatis[y, x + 1]);
                    }
                    if ((y + 1 < h) && (x + 1 < w) && (imgEdge[y + 1, x + 1] != "-1") && !(imgEdge[y + 1, x + 1].Contains(LabelNo.ToString())))
                    {
                        connectDirect.Add(5);
                        connectLevel.Add(EdgeStatis[y + 1, x + 1]);
                    }
                    if ((y - 1 >= 0) && (x - 1 >= 0) && (imgEdge[y - 1, x - 1] != "-1") && !(imgEdge[y - 1, x - 1].Contains(LabelNo.ToString())))
                    {
                        connectDirect.Add(6);
                        connectLevel.Add(EdgeStatis[y - 1, x - 1]);
                    }
                    if ((x - 1 >= 0) && (imgEdge[y, x - 1] != "-1") && !(imgEdge[y, x - 1].Contains(LabelNo.ToString())))
                    {
                        connectDirect.Add(7);
                        connectLevel.Add(EdgeStatis[y, x - 1]);
                    }
                    if ((y + 1 < h) && (x - 1 >= 0) && (imgEdge[y + 1, x - 1] != "-1") && !(imgEdge[y + 1, x - 1].Contains(LabelNo.ToString())))
                    {
                        connectDirect.Add(8);
                        connectLevel.Add(EdgeStatis[y + 1, x - 1]);
                    }

                    // A pixel reached by several strokes collects all their numbers, separated by
                    // commas; for example, "3" becomes "3,5".
                    if (imgEdge[y, x] == "0")
                        imgEdge[y, x] = LabelNo.ToString();
                    else if (!imgEdge[y, x].Contains(LabelNo.ToString()))
                        imgEdge[y, x] = imgEdge[y, x] + "," + LabelNo.ToString();

                    int cts = connectDirect.Count; //邊數
                    if (cts == 0)
                        return;

                    int next = -1;

                    if (blnFirstLoop)
                    {
                        if (cts > 0)
                        {
                            blnNext = true;
                            next = connectDirect[0];
                        }
                    }
                    else
                    {
                        // With one way on, the walk continues if that pixel has at least as many
                        // neighbours as the current one, or has exactly one neighbour, being a
                        // stroke end. For example, from a junction with a count of 3 it will not
                        // step back onto a plain pixel with a count of 2.
                        if (cts == 1)
                        {
                            if (connectLevel[0] >= currentSta || connectLevel[0] == 1)
                            {
                                blnNext = true;
                                next = connectDirect[0];
                            }
                            else
                                return;
                        }
                        else
                        {
                            // With several ways on, the neighbour whose count is highest and
                            // strictly above the current pixel's wins, and the first in scan order
                            // wins a tie. If none is higher, the walk stops. For example, from a
                            // count of 2, candidates with counts 2 and 3 lead to the 3.
                            int result_next = -1;
                            int result = 0;
                            int level = currentSta;
                            for (int i = 0; i < connectDirect.Count; i++)
                            {
                                if (level < connectLevel[i])
                                {
                                    result_next = connectDirect[i];
                                    result = 1;
                                    level = connectLevel[i];
                                }
                            }
                            if (result == 0)
                                return;
                            else if (result == 1)
                            {
                                blnNext = true;
                                next = result_next;
                            }
                        }
                    }

                    if (blnNext)
                    {
                        if (next == 1)
                            y = y - 1;
                        else if (next == 2)
                            y = y + 1;
                        else if (next == 3)
                            { x = x + 1; y = y - 1; }
                        else if (next == 4)
                            x = x + 1;
                        else if (next == 5)
                            { x = x + 1; y = y + 1; }
                        else if (next == 6)
                            { x = x - 1; y = y - 1; }
                        else if (next == 7)
                            x = x - 1;
                        else if (next == 8)
                            { x = x - 1; y = y + 1; }
                    }
                    else
                        return;
                    // Only the very first step of a walk uses the simple rule.
                    blnFirstLoop = false;
                }
            }
            catch (Exception Exp) { throw new Exception("funCB_FindPath:" + Exp.Message); }
        }//輪廓圖素點蒐集迭代程序

        /// <summary>
        /// Counts the edge pixels (value 0) directly above, left, right and below (x, y), in that
        /// order, and appends each to conn_p as (column, row). conn_p is not cleared first. bot and
        /// right hold the row and column of the neighbour.
        /// </summary>
        private int funCB_GetPixel4Neighbor1(int[,] imgEdge, int x, int y, int h, int w, ref List<Point> conn_p)//+模式
        {
            int rtnct = 0;
            try
            {
                int top, bot, left, right;
                for (int k = 0; k < 4; k++)
                {
                    top = bot = left = 0;
                    switch (k)
                    {
                        case 0:
                            top = -1; left = 0;
                            break;
                        case 1:
                            top = 0; left = -1;
                            break;
                        case 2:
                            top = 0; left = 1;
                            break;
                        case 3:
                            top = 1; left = 0;
                            break;
                    }
                    bot = y + top;
                    right = x + left;
                    if (bot >= 0 && bot < h && right >= 0 && right < w)
                    {
                        if (imgEdge[bot, right] == 0)
                        {
                            conn_p.Add(new Point(right, bot));
                            rtnct++;
                        }
                    }
                }

                return rtnct;
            }
            catch (Exception Exp) { throw new Exception("funCB_GetPixel4Neighbor1 :" + Exp.Message); }
        }//取得另4鄰域
        /// <summary>
        /// Same as the method above, for the four diagonals, in the order up-left, up-right,
        /// down-left, down-right.
        /// </summary>
        private int funCB_GetPixel4Neighbor2(int[,] imgEdge, int x, int y, int h, int w, ref List<Point> conn_p)//X模式
        {
            int rtnct = 0;
            try
            {
                int top, bot, left, right;
                for (int k = 0; k < 4; k++)
                {
                    top = bot = left = 0;
                    switch (k)
                    {
                        case 0:
                            top = -1; left = -1;
                            break;
                        case 1:
                            top = -1; left = 1;
                            break;
                        case 2:
                            top = 1; left = -1;
                            break;
                        case 3:
                            top = 1; left = 1;
                            break;
                    }
                    bot = y + top;
                    right = x + left;
                    if (bot >= 0 && bot < h && right >= 0 && right < w)
                    {
                        if (imgEdge[bot, right] == 0)
                        {
                            conn_p.Add(new Point(right, bot));
                            rtnct++;
                        }
                    }
                }

                return rtnct;
            }
            catch (Exception Exp) { throw new Exception("funCB_GetPixel4Neighbor2 :" + Exp.Message); }
        }
        /// <summary>
        /// Same as the methods above, for all eight neighbours. The code k numbers the 3x3 window
        /// row by row, starting with 0 at the upper left and skipping 4, the centre: k = 3 * (row
        /// offset + 1) + (column offset + 1), so 5 is right and 7 is below. Direct receives the
        /// code of each pixel added.
        /// </summary>
        private int funCB_GetPixel8Neighbor(int[,] imgEdge, int x, int y, int h, int w, ref List<Point> conn_p, ref List<int> Direct)
        {
            int rtnct = 0;
            try
            {
                int top, bot, left, right;
                for (int k = 0; k <= 8; k++)
                {
                    top = bot = left = 0;
                    switch (k)
                    {
                        case 0:
                            top = -1; left = -1;
                            break;
                        case 1:
                            top = -1; left = 0;
                            break;
                        case 2:
                            top = -1; left = 1;
                            break;
                        case 3:
                            top = 0; left = -1;
                            break;
                        case 4:
                            continue;
                        case 5:
                            top = 0; left = 1;
                            break;
                        case 6:
                            top = 1; left = -1;
                            break;
                        case 7:
                            top = 1; left = 0;
                            break;
                        case 8:
                            top = 1; left = 1;
                            break;
                    }
                    bot = y + top;
                    right = x + left;
                    if (bot >= 0 && bot < h && right >= 0 && right < w)
                    {
                        if (imgEdge[bot, right] == 0)
                        {
                            conn_p.Add(new Point(right, bot));
                            Direct.Add(k);
                            rtnct++;
                        }
                    }
                }

                return rtnct;
            }
            catch (Exception Exp) { throw new Exception("funCB_GetNeighbor:" + Exp.Message); }
        }

        /// <summary>
        /// Tells whether the neighbour of (x, y) in one of the same direction codes is an edge
        /// pixel. Code 4, a negative code, or a neighbour outside the map gives false.
        /// </summary>
        private bool funCB_FindPathCheckSameDirect(int Direct, int[,] imgEdge, int x, int y, int h, int w)
        {
            try
            {
                int top, bot, left, right;
                top = bot = left = 0;
                if (Direct >= 0 && Direct != 4)
                {
                    switch (Direct)
                    {
                        case 0:
                            top = -1; left = -1; break;
                        case 1:
                            top = -1; left = 0; break;
                        case 2:
                            top = -1; left = 1; break;
                        case 3:
                            top = 0; left = -1; break;
                        case 5:
                            top = 0; left = 1; break;
                        case 6:
                            top = 1; left = -1; break;
                        case 7:
                            top = 1; left = 0; break;
                        case 8:
                            top = 1; left = 1; break;
                    }
                    bot = y + top;
                    right = x + left;
                    if (bot >= 0 && bot < h && right >= 0 && right < w)
                    {
                        if (imgEdge[bot, right] == 0)
                            return true;
                    }
                }

                return false;
            }
            catch (Exception Exp) { throw new Exception("funCB_FindPathCheckSameDirect:" + Exp.Message); }
        }

        /// <summary>
        /// Looks at the free edge pixels (value 0) around (x, y). When exactly two are found and
        /// both have a neighbour count of 2, both counts are raised to 3, unless the two sit on
        /// opposite diagonal corners. For example, the pixels above and above-right are raised, but
        /// the pixels up-left and down-right are not.
        /// </summary>
        private void funCB_UpdateEdgeStatisAfterCrossNode(ref int[,] EdgeStatis, int[,] imgEdge, int x, int y, int h, int w)
        {
            try
            {
                int ct = 0;
                List<int> connectLevel = new List<int>();
                List<int> connectDirect = new List<int>();
                List<int> nodex = new List<int>();
                List<int> nodey = new List<int>();

                if ((y - 1 >= 0) && (imgEdge[y - 1, x] == 0))
                {
                    ct++;
                    connectDirect.Add(1);
                    connectLevel.Add(EdgeStatis[y - 1, x]);
                    nodex.Add(x);
                    nodey.Add(y - 1);
                }
                if ((y + 1 < h) && (imgEdge[y + 1, x] == 0))
                {
                    ct++;
                    connectDirect.Add(2);
                    connectLevel.Add(EdgeStatis[y + 1, x]);
                    nodex.Add(x);
                    nodey.Add(y + 1);
                }
                if ((y - 1 >= 0) && (x + 1 < w) && (imgEdge[y - 1, x + 1] == 0))
                {
                    ct++;
                    connectDirect.Add(3);
                    connectLevel.Add(EdgeStatis[y - 1, x + 1]);
                    nodex.Add(x + 1);
                    nodey.Add(y - 1);
                }
                if ((x + 1 < w) && (imgEdge[y, x + 1] == 0))
                {
                    ct++;
                    connectDirect.Add(4);
                    connectLevel.Add(EdgeStatis[y, x + 1]);
                    nodex.Add(x + 1);
                    nodey.Add(y);
                }
                if ((y + 1 < h) && (x + 1 < w) && (imgEdge[y + 1, x + 1] == 0))
                {
                    ct++;
                    connectDirect.Add(5);
                    connectLevel.Add(EdgeStatis[y + 1, x + 1]);
                    nodex.Add(x + 1);
                    nodey.Add(y + 1);
                }
                if ((y - 1 >= 0) && (x - 1 >= 0) && (imgEdge[y - 1, x - 1] == 0))
                {
                    ct++;
                    connectDirect.Add(6);
                    connectLevel.Add(EdgeStatis[y - 1, x - 1]);
                    nodex.Add(x - 1);
                    nodey.Add(y - 1);
                }
                if ((x - 1 >= 0) && (imgEdge[y, x - 1] == 0))
                {
                    ct++;
                    connectDirect.Add(7);
                    connectLevel.Add(EdgeStatis[y, x - 1]);
                    nodex.Add(x - 1);
                    nodey.Add(y);
                }
                if ((y + 1 < h) && (x - 1 >= 0) && (imgEdge[y + 1, x - 1] == 0))
                {
                    ct++;
                    connectDirect.Add(8);
                    connectLevel.Add(EdgeStatis[y + 1, x - 1]);
                    nodex.Add(x - 1);
                    nodey.Add(y + 1);
                }

                if (ct > 2)
                    throw new Exception("funCB_UpdateEdgeStatisAfterCrossNode:發生程式邏輯例外!");
                else if (ct == 2 && EdgeStatis[nodey[0], nodex[0]] == 2 && EdgeStatis[nodey[1], nodex[1]] == 2)
                {
                    //斜對角要雙向+1
                    if (Math.Abs(nodex[0] - nodex[1]) <= 1 || !(Math.Abs(nodey[0] - nodey[1]) > 1))
                    {
                        EdgeStatis[nodey[0], nodex[0]] = 3;
                        EdgeStatis[nodey[1], nodex[1]] = 3;
                    }
                }
            }
            catch { }
        }//特殊+3判斷

        /// <summary>
        /// Combines the edge bitmaps of all blocks into one 8-bit image. It starts from all zeros
        /// and copies every 255 pixel from each block, so the result is their union. Every bitmap
        /// is locked at the size of the first, which holds because each one comes from the same
        /// source padded by the same amount. It returns null when there are no blocks or merging
        /// fails.
        /// </summary>
        private unsafe Bitmap funCB_MergeEdgeImage()
        {
            try
            {
                if (Blocks.Count > 0)
                {
                    // All sizes come from the edge bitmap of the first block.
                    int height = Blocks[0].EdgeBmp.Height;
                    int width = Blocks[0].EdgeBmp.Width;

                    Bitmap tmpO = new Bitmap(width, height, PixelFormat.Format8bppIndexed);
                    BitmapData tmpOD = tmpO.LockBits(new System.Drawing.Rectangle(0, 0, width, height),
                                                    ImageLockMode.WriteOnly, PixelFormat.Format8bppIndexed);

                    byte* pOPixel = (byte*)tmpOD.Scan0.ToPointer();

                    int tmpnOffset = tmpOD.Stride - width;
                    for (int y = 0; y < height; y++)
                    {
                        for (int x = 0; x < width; x++, pOPixel++)
                        {
                            *pOPixel = 0;
                        }
                        pOPixel += tmpnOffset;
                    }

                    for (int bct = 0; bct < Blocks.Count; bct++)
                    {

                        Bitmap tmpI = Blocks[bct].EdgeBmp;
                        BitmapData ImgD = tmpI.LockBits(new System.Drawing.Rectangle(0, 0, width, height),
                                                    ImageLockMode.ReadOnly, PixelFormat.Format8bppIndexed);

                        byte* pIPixel = (byte*)ImgD.Scan0.ToPointer();
                        pOPixel = (byte*)tmpOD.Scan0.ToPointer();

                        for (int y = 0; y < height; y++)
                        {
                            for (int x = 0; x < width; x++, pIPixel++, pOPixel++)
                            {
                                // A white pixel in any block's edge image makes the output white,
                                // and black input pixels leave the output as it was.
                                if (*pIPixel == 255)
                                    *pOPixel = *pIPixel;
                            }
                            // The output's row padding is reused for the input, since both are
                            // 8-bit images of the same width and so have the same stride.
                            pIPixel += tmpnOffset;
                            pOPixel += tmpnOffset;
                        }
                        tmpI.UnlockBits(ImgD);
                    }

                    tmpO.UnlockBits(tmpOD);
                    return tmpO;
                }
                else
                    return null;
            }
            catch { return null; }
        }//合併多重色塊圖片

        /// <summary>
        /// Rebuilds the control points of every block from its traced outlines. Old control lists
        /// are cleared first, then funCF_GenCurveSections places control points at corners and at
        /// regular spacing. After that, funCF_CurveFittingByLeastSquare replaces each list with
        /// fitted cubic Bezier segments, and each block gets an empty relation matrix sized to its
        /// number of lists. An exception stops the run silently and can leave some blocks only
        /// partly rebuilt.
        /// </summary>
        public void Vectorized()
        {
            try
            {
                for (int ct = 0; ct < Blocks.Count; ct++)
                {
                    if (Blocks[ct].CPs.Count > 0)
                    {
                        for (int j = Blocks[ct].CPs.Count - 1; j >= 0; j--)
                        {
                            Blocks[ct].CPs[j].Clear();
                            Blocks[ct].CPsF[j].Clear();
                        }
                        Blocks[ct].CPs.Clear();
                        Blocks[ct].CPsF.Clear();
                    }
                }

                //實數參考檔藐視化流程
                funCF_GenCurveSections();//產生曲線區塊
                funCF_CurveFittingByLeastSquare();//產生Bezier曲線

                //建立關連矩陣
                for (int p = 0; p < Blocks.Count; p++)
                {
                    // The new matrix is all zeros, meaning no relations yet between the new lists.
                    int vectorCt = Blocks[p].CPs.Count;
                    int[,] connct = new int[vectorCt, vectorCt];
                    Blocks[p].connect = connct;
                }
            }
            catch { }
        }

        /// <summary>
        /// For each outline of each block, finds corner points and builds a control point list at
        /// those corners and at regular spacing, then stores the list in the block. Outlines with
        /// fewer than four points, or too short to split as required, are removed from PEdges once
        /// their block is done. Closed outlines are rotated to start at their first corner, and
        /// PEdges is updated so that control point indices refer to the rotated list.
        /// </summary>
        private void funCF_GenCurveSections()
        {
            // Failures are rethrown with the prefix "funCF_EdgeVectorized:" and then end
            // Vectorized through its own catch.
            try
            {
                int ct = 0;
                int j = 0, k = 0;
                //產生CurveSection
                int min = 4 * 4;// 向量點至少要有四點, 否則該行不予處理
                int max = 9 * 9;// 檢試至多第9點
                // Minimum spacing between corners, counted in point indices along the outline. The
                // value comes from clsFunction.ConvertToPixel(20).
                int threshold_sep = Convert.ToInt16(clsFunction.ConvertToPixel(20));
                //影像向量化
                for (ct = 0; ct < Blocks.Count; ct++)
                {
                    List<int> outStand = new List<int>();
                    for (int i = 0; i < Blocks[ct].PEdges.Count; i++)
                    {
                        List<Point> tmp_points = Blocks[ct].PEdges[i];
                        int pointct = tmp_points.Count;
                        if (pointct < 4)
                        {
                            outStand.Add(i);
                            continue;
                        }
                        bool specialLoop = false;
                        //皆已假設第一筆與最後一筆含有閉塞空間存在
                        //故以第一點為起始點則必查尋首尾形成線串時的閉塞空間檢查
                        double testD = clsFunction.GetTwoPointDistance(tmp_points[0], tmp_points[pointct - 1]);
                        // Ends less than 2 pixels apart mark a closed outline, and the corner
                        // search on it wraps around the ends.
                        if (testD < 2)
                            specialLoop = true;
                        int offset = 0, curIdx = 0;
                        Point p0 = new Point(), pc = new Point(), pn = new Point();
                        bool f0, ft;
                        List<int> InfexTure = new List<int>();
                        List<int> InfexTureType = new List<int>();
                        List<double> tmpAngle = new List<double>();
                        for (int l = 0; l < 1; l++)
                        {
                            for (j = 0; j < pointct; j++)
                            {
                                pc = tmp_points[j];
                                curIdx = j;
                                f0 = ft = false;
                                k = j;
                                while (true)//往前一個Group
                                {
                                    // Searches backwards. On a closed outline the search wraps
                                    // from index 0 to the last index and gives up after a full
                                    // turn.
                                    k--;
                                    if (k < 0)
                                    {
                                        if (specialLoop)
                                            k = pointct - 1;
                                        else
                                            break;
                                    }
                                    if (k == j)
                                        break;
                                    // The first and last points of a closed outline coincide or
                                    // touch, so pairing them with each other is skipped.
                                    if (specialLoop && ((j == 0 && k == pointct - 1) || (j == pointct - 1 && k == 0)))
                                        continue;

                                    pn = tmp_points[k];
                                    offset =
                                    (int)Math.Pow(Math.Abs((pn.X - pc.X)), 2) +
                                    (int)Math.Pow(Math.Abs((pn.Y - pc.Y)), 2);
                                    if (offset >= min && offset < max)
                                    {
                                        p0 = pn;
                                        offset = k;
                                        f0 = true;
                                        break;
                                    }
                                }
                                if (f0)
                                {
                                    k = j;
                                    while (true)//往後一個Group
                                    {
                                        k++;
                                        if (k > pointct - 1)
                                        {
                                            if (specialLoop)
                                                k = 0;
                                            else
                                                break;
                                        }
                                        if (k == j)
                                            break;
                                        if (specialLoop && ((j == 0 && k == pointct - 1) || (j == pointct - 1 && k == 0)))
                                            continue;

                                        pn = tmp_points[k];
                                        offset =
                                        (int)Math.Pow(Math.Abs((pn.X - pc.X)), 2) +
                                        (int)Math.Pow(Math.Abs((pn.Y - pc.Y)), 2);
                                        if (offset >= min && offset < max)
                                        {
                                            pn = tmp_points[k];
                                            offset = k;
                                            ft = true;
                                            break;
                                        }
                                    }
                                }
                                //如有找到前上與後下某線段與目前之距離最短, 則以該線段與目前點線大小判測角型
                                if (f0 && ft)
                                {
                                    bool rtn = false;
                                    double curAngle = 360;
                                    // A corner at pc is judged from the point p0 behind it and the
                                    // point pn ahead of it. When two corners fall closer than
                                    // threshold_sep in index, the one with the smaller or equal
                                    // angle replaces the earlier one.
                                    if (clsFunction.FunCheckControlPointIsACorner(p0, pc, pn, clsFunction.Corner_thres))
                                    {
                                        curAngle = (double)clsFunction.GetAngle180(p0, pc, pn);
                                        // The first corner is always kept. Later corners need at
                                        // least threshold_sep indices from the previous corner,
                                        // and on a closed outline also from the first corner
                                        // across the wrap. For example, with threshold_sep at 10,
                                        // corners at 5 and 16 count as 12 apart and both stay.
                                        if (InfexTure.Count == 0)
                                            rtn = true;
                                        else if ((curIdx - InfexTure[InfexTure.Count - 1] + 1) >= threshold_sep)
                                        {
                                            if (!specialLoop)
                                                rtn = true;
                                            else if (!((pointct - curIdx + InfexTure[0]) < threshold_sep))
                                                rtn = true;
                                        }
                                        else if (InfexTure.Count > 0)//與前一點距離小於threshold_sep, 則用向心性決定優先權
                                        {
                                            // When the new corner is too close, it replaces the
                                            // previous one if its angle is not larger. On a closed
                                            // outline it can also replace the first corner across
                                            // the wrap.
                                            if (((curIdx - InfexTure[InfexTure.Count - 1] + 1) < threshold_sep) && curAngle <= tmpAngle[tmpAngle.Count - 1])
                                            {
                                                offset = InfexTure.Count - 1;
                                                InfexTure.RemoveAt(offset);
                                                InfexTureType.RemoveAt(offset);
                                                tmpAngle.RemoveAt(offset);
                                                rtn = true;
                                            }

                                            if (InfexTure.Count > 0)
                                            {
                                                if (specialLoop && ((pointct - curIdx + InfexTure[0]) < threshold_sep) && curAngle <= tmpAngle[0])
                                                {
                                                    offset = 0;
                                                    InfexTure.RemoveAt(offset);
                                                    InfexTureType.RemoveAt(offset);
                                                    tmpAngle.RemoveAt(offset);
                                                    rtn = true;
                                                }
                                            }
                                        }
                                        if (rtn)
                                        {//裡外邊界先不判別
                                            InfexTure.Add(curIdx);
                                            // Every corner found here is given type 3.
                                            InfexTureType.Add(3);
                                            tmpAngle.Add(curAngle);
                                        }
                                    }
                                }
                            }

                            if (InfexTure.Count > 0)
                            {
                                if (specialLoop)
                                {
                                    // Rotation example: 10 points with the first corner at index 3
                                    // give indices 3 to 9 followed by 1 to 3. That is again 10
                                    // points, starting and ending on the corner, and pointct stays
                                    // valid. Corner indices are shifted down by 3 to match.
                                    int startIdx = InfexTure[0];
                                    List<Point> tmpP = new List<Point>();
                                    for (j = startIdx; j < pointct; j++)
                                        tmpP.Add(new Point(tmp_points[j].X, tmp_points[j].Y));//後半端
                                    for (j = 1; j <= startIdx; j++)
                                        tmpP.Add(new Point(tmp_points[j].X, tmp_points[j].Y));//前半端

                                    for (j = 0; j < InfexTure.Count; j++)
                                        InfexTure[j] = InfexTure[j] - startIdx;

                                    if (InfexTure.Count > 1)
                                    {
                                        // A last corner within threshold_sep of the end of the
                                        // outline sits too close to the first corner across the
                                        // wrap and is dropped.
                                        if ((((pointct - InfexTure[InfexTure.Count - 1]) < threshold_sep)))//前後輪廓不分離
                                        {
                                            offset = InfexTure.Count - 1;
                                            InfexTure.RemoveAt(offset);
                                            InfexTureType.RemoveAt(offset);
                                            tmpAngle.RemoveAt(offset);
                                        }
                                    }
                                    Blocks[ct].PEdges[i] = tmpP;
                                    tmp_points = Blocks[ct].PEdges[i];
                                }
                            }

                            //找出曲線區塊
                            List<ControlPoint> tmpCP = new List<ControlPoint>();
                            // ratio is the spacing, in points, between regular control points.
                            int ratio = 60;//此為常規值, 後面再調整
                            bool specialCase = false;
                            // An outline of exactly four points gets only its two ends. On a
                            // closed outline the end point repeats the start, with index 0 and the
                            // start's corner type.
                            if (pointct == 4)
                                specialCase = true;
                            if (specialCase)//只有四點
                            {
                                ControlPoint tmpT = new ControlPoint(tmp_points[0].X, tmp_points[0].Y);
                                tmpT.PE_idx = 0;
                                tmpT.CornerType = 0;
                                tmpCP.Add(tmpT);
                                tmpT = new ControlPoint(tmp_points[pointct - 1].X, tmp_points[pointct - 1].Y);
                                if (specialLoop)
                                {
                                    tmpT.CornerType = tmpCP[0].CornerType;
                                    tmpT.PE_idx = 0;
                                }
                                else
                                {
                                    tmpT.CornerType = 0;
                                    tmpT.PE_idx = pointct - 1;
                                }
                                tmpCP.Add(tmpT);
                            }
                            else
                            {
                                //依向量點數多少決定需至少要有四個區塊
                                if (pointct <= ratio && InfexTure.Count >= 10)
                                {
                                    // Only outlines of at most 60 points with 10 or more corners
                                    // are split regularly, into pieces of about four points; for
                                    // example, 40 points give 10 pieces and a spacing of 4. If the
                                    // spacing rounds below 4 the outline is dropped, as with 13
                                    // points: 4 pieces of 3.25, rounded to 3. All other outlines
                                    // get a spacing equal to their length, which places only the
                                    // start point and an end point.
                                    double tmpnum = Math.Ceiling(Convert.ToDouble(pointct) / 4f);
                                    int tmpct = Convert.ToInt16(Double.Parse((Convert.ToDouble(pointct) / tmpnum).ToString("0.00")));
                                    if (tmpct < 4)
                                    {
                                        outStand.Add(i);
                                        continue;
                                    }
                                    ratio = tmpct;
                                }
                                else
                                    ratio = pointct;

                                bool blnAdjacent = false;
                                // A regular point is placed every ratio indices. A point that
                                // falls on a corner takes the corner's type, and the corner is
                                // removed from InfexTure so it is not inserted a second time.
                                for (j = 0; j < pointct; j += ratio)
                                {
                                    bool hasCorner = false;
                                    ControlPoint temp1 = new ControlPoint(tmp_points[j].X, tmp_points[j].Y);
                                    if (j < pointct)
                                    {
                                        temp1.PE_idx = j;
                                        for (k = 0; k < InfexTure.Count; k++)
                                        {
                                            if (j == InfexTure[k])
                                            {
                                                hasCorner = true;
                                                break;
                                            }
                                        }
                                        if (hasCorner)
                                        {
                                            temp1.CornerType = InfexTureType[k];
                                            InfexTure.RemoveAt(k);
                                            InfexTureType.RemoveAt(k);
                                        }
                                        else
                                            temp1.CornerType = 0;

                                        tmpCP.Add(temp1);
                                    }

                                    // When the next step would pass the end, an end point is
                                    // added. An open outline gets its last point, and a closed
                                    // outline gets a copy of the first point with index 0 and the
                                    // first point's corner type.
                                    if (j == pointct - 1)
                                        blnAdjacent = true;
                                    else if (j + ratio > (pointct - 1))
                                    {
                                        blnAdjacent = true;
                                        if (specialLoop)
                                        {
                                            temp1 = new ControlPoint(tmp_points[0], tmpCP[0].CornerType);
                                            temp1.PE_idx = 0;
                                        }
                                        else
                                        {
                                            temp1 = new ControlPoint(tmp_points[pointct - 1], 0);
                                            temp1.PE_idx = pointct - 1;
                                        }
                                        tmpCP.Add(temp1);
                                    }
                                }

                                if (tmpCP.Count <= 0)
                                {
                                    outStand.Add(i);
                                    continue;
                                }

                                if (!blnAdjacent)
                                {
                                    ControlPoint temp1 = new ControlPoint(tmp_points[pointct - 1].X, tmp_points[pointct - 1].Y);
                                    if (specialLoop)
                                    {
                                        temp1.CornerType = tmpCP[0].CornerType;
                                        temp1.PE_idx = 0;
                                    }
                                    else
                                    {
                                        temp1.CornerType = 0;
                                        temp1.PE_idx = pointct - 1;
                                    }

                                    if (pointct - tmpCP[tmpCP.Count - 1].PE_idx > threshold_sep)
                                        tmpCP.Add(temp1);
                                    else
                                        tmpCP[tmpCP.Count - 1] = temp1;
                                }

                                // The remaining corners are merged into the list in index order:
                                // before each control point, every corner with a smaller index is
                                // inserted. On a closed outline, the final point, with index 0,
                                // takes all corners still left before the end.
                                if (InfexTure.Count > 0)
                                {
                                    List<ControlPoint> newCPList = new List<ControlPoint>();
                                    j = 0;
                                    k = 0;
                                    for (j = 0; j < tmpCP.Count; j++)
                                    {
                                        while (k < InfexTure.Count)
                                        {
                                            if (tmpCP[j].PE_idx > InfexTure[k] ||
                                                (specialLoop && j == tmpCP.Count - 1 && (pointct - 1) > InfexTure[k]))
                                            {
                                                ControlPoint temp1 = new ControlPoint(tmp_points[InfexTure[k]].X, tmp_points[InfexTure[k]].Y);
                                                temp1.PE_idx = InfexTure[k];
                                                temp1.CornerType = InfexTureType[k];
                                                newCPList.Add(temp1);
                                                k++;
                                            }
                                            else
                                                break;
                                        }
                                        newCPList.Add(tmpCP[j]);
                                    }

                                    tmpCP = newCPList;
                                    // On lists that are long enough, regular points (type 0) lying
                                    // within threshold_sep indices of a neighbouring corner are
                                    // removed, except the first and last points. On a closed list
                                    // the neighbours wrap to the second and second-to-last
                                    // entries, because the first and last entries are the same
                                    // point.
                                    if ((specialLoop && tmpCP.Count > 4) ||
                                        (!specialLoop && tmpCP.Count >= 3))//將區塊多的角點進行檢試
                                    {
                                        List<int> removeIdx = new List<int>();
                                        for (j = 0; j < tmpCP.Count; j++)
                                        {
                                            if (tmpCP[j].CornerType == 0)//僅圓滑Mark點
                                            {
                                                //與前後有角點判斷
                                                bool blnRmvRslt = false;
                                                int idx = j - 1;
                                                if (idx < 0 && specialLoop)
                                                    idx = tmpCP.Count - 2;//與collection list頭尾相同
                                                if (idx >= 0 && idx < tmpCP.Count)//Pre Check
                                                {
                                                    //左邊
                                                    ControlPoint cps = tmpCP[idx];
                                                    if (cps.CornerType != 0 && (Math.Abs(cps.PE_idx - tmpCP[j].PE_idx) <= threshold_sep) &&
                                                        (j != 0 && j != tmpCP.Count - 1))
                                                    {
                                                        removeIdx.Add(j);
                                                        blnRmvRslt = true;
                                                    }
                                                }

                                                if (!blnRmvRslt)
                                                {
                                                    idx = j + 1;
                                                    if (idx > (tmpCP.Count - 1) && specialLoop)
                                                        idx = 1;//與collection list頭尾相同
                                                    if (idx >= 0 && idx < tmpCP.Count)//Next Check
                                                    {
                                                        ControlPoint cps = tmpCP[idx];
                                                        if (cps.CornerType != 0 && (Math.Abs(cps.PE_idx - tmpCP[j].PE_idx) <= threshold_sep) &&
                                                            (j != 0 && j != tmpCP.Count - 1))
                                                        {
                                                            removeIdx.Add(j);
                                                            blnRmvRslt = true;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        if (removeIdx.Count > 0)
                                        {
                                            // Removal runs from the highest index down, so earlier
                                            // indices stay valid.
                                            j = removeIdx.Count - 1;
                                            for (; j >= 0; j--)
                                                tmpCP.RemoveAt(removeIdx[j]);
                                        }
                                    }
                                }
                            }
                            // Stores the list together with the closed flag and the current
                            // zoom_scale.
                            Blocks[ct].AddCPListWithoutRelation(tmpCP, specialLoop, zoom_scale);
                        }
                    }

                    // Dropped outlines are removed after the loop and from the end, so the indices
                    // used inside the loop stay valid.
                    for (k = outStand.Count - 1; k >= 0; k--)
                        Blocks[ct].PEdges.RemoveAt(outStand[k]);
                }
            }
            catch (Exception Exp) { throw new Exception("funCF_EdgeVectorized:" + Exp.Message); }
        }//產生曲線區塊
        /// <summary>
        /// For each control list, fits Bezier segments between consecutive control points over the
        /// matching stretch of the outline, and replaces the list with the result. The result is a
        /// first anchor followed, for each segment, by two handles and an end anchor. The PE_idx of
        /// each control point selects the outline index it stands for. If no list of a block yields
        /// a curve, all control lists of that block are cleared.
        /// </summary>
        private void funCF_CurveFittingByLeastSquare()
        {
            try
            {
                //以最小平方法曲線配適
                for (int ct = 0; ct < Blocks.Count; ct++)
                {
                    int k;
                    bool frchosen = false;
                    for (int i = 0; i < Blocks[ct].CPs.Count; i++)
                    {
                        List<PointF[]> PP = new List<PointF[]>();
                        List<int[]> InfIdx = new List<int[]>();
                        List<int[]> CutAngle = new List<int[]>();

                        List<PointF[]> tmpPPB = new List<PointF[]>();
                        List<int[]> tmpInfIdx = new List<int[]>();
                        List<int[]> tmpCutAngle = new List<int[]>();

                        int stp, enp, startIdx, endIdx;
                        PointF[] bPP;
                        int[] idxBase, angleBase;
                        int cutype;
                        // A list that starts at outline index 0 is fitted from index 0 to its
                        // second point.
                        if (Blocks[ct].CPs[i][0].PE_idx == 0)
                        {
                            stp = 0;
                            startIdx = 1;
                            cutype = Blocks[ct].CPs[i][0].CornerType;
                        }
                        else
                        {
                            stp = Blocks[ct].CPs[i][0].PE_idx;
                            startIdx = 0;
                            cutype = Blocks[ct].CPs[i][0].CornerType;
                        }

                        int cnt_curveSection = Blocks[ct].CPs[i].Count;
                        for (int j = startIdx; j < cnt_curveSection; j++)
                        {
                            endIdx = Blocks[ct].CPs[i][j].PE_idx;
                            int cuETp = Blocks[ct].CPs[i][j].CornerType;

                            // The list index i is also used as the outline index in PEdges, which
                            // relies on CPs[i] and PEdges[i] describing the same outline.
                            // funCF_GenCurveSections removes from PEdges every outline it gave no
                            // list.
                            tmpPPB = funCF_GenBezierCurve(ct, i, stp, endIdx, out tmpInfIdx, true);
                            if (tmpPPB.Count > 0)
                            {
                                // Closes a loop: the final point of the last new segment is set
                                // exactly to the first point fitted on this outline, so the curve
                                // closes without a gap.
                                if (endIdx == 0 && Blocks[ct].PEdges_closestate[i])
                                {
                                    if (PP.Count > 0)
                                        tmpPPB[tmpPPB.Count - 1][tmpPPB[tmpPPB.Count - 1].Length - 1] =
                                                            new PointF(PP[0][0].X, PP[0][0].Y);
                                    else
                                        tmpPPB[tmpPPB.Count - 1][tmpPPB[tmpPPB.Count - 1].Length - 1] =
                                                            new PointF(tmpPPB[0][0].X, tmpPPB[0][0].Y);
                                }

                                for (k = 0; k < tmpPPB.Count; k++)
                                    PP.Add(tmpPPB[k]);

                                for (k = 0; k < tmpInfIdx.Count; k++)
                                    InfIdx.Add(tmpInfIdx[k]);

                                // CutAngle keeps the corner types at both ends of each segment.
                                // When a stretch is split into several segments, the inner joins
                                // are smooth (0).
                                if (tmpPPB.Count == 1)
                                {
                                    idxBase = new int[2];
                                    idxBase[0] = cutype;
                                    idxBase[1] = cuETp;
                                    CutAngle.Add(idxBase);
                                }
                                else if (tmpPPB.Count > 1)
                                {
                                    for (k = 0; k < tmpPPB.Count; k++)
                                    {
                                        idxBase = new int[2];
                                        if (k == 0)
                                        {
                                            idxBase[0] = cutype;
                                            idxBase[1] = 0;
                                        }
                                        else if (k == tmpPPB.Count - 1)
                                        {
                                            idxBase[0] = 0;
                                            idxBase[1] = cuETp;
                                        }
                                        else
                                        {
                                            idxBase[0] = 0;
                                            idxBase[1] = 0;
                                        }
                                        CutAngle.Add(idxBase);
                                    }
                                }

                                if (j == cnt_curveSection)
                                    break;
                                else
                                    stp = endIdx;

                                // On a closed outline, reaching index 0 again ends the list.
                                if (stp == 0 && Blocks[ct].PEdges_closestate[i])
                                    break;
                            }
                        }

                        if (PP.Count > 0)
                        {
                            List<ControlPoint> cpTmp = new List<ControlPoint>();
                            for (int j = 0; j < PP.Count; j++)
                            {
                                bPP = PP[j];
                                idxBase = InfIdx[j];
                                angleBase = CutAngle[j];

                                if (cpTmp.Count <= 0)
                                {
                                    ControlPoint temp = new ControlPoint(bPP[0].X, bPP[0].Y);
                                    temp.PE_idx = idxBase[0];
                                    temp.CornerType = angleBase[0];
                                    cpTmp.Add(temp);
                                }

                                ControlPoint temp2 = new ControlPoint(bPP[1].X, bPP[1].Y);
                                temp2.PE_idx = -1;
                                temp2.CornerType = 0;
                                cpTmp.Add(temp2);

                                ControlPoint temp3 = new ControlPoint(bPP[2].X, bPP[2].Y);
                                temp3.PE_idx = -1;
                                temp3.CornerType = 0;
                                cpTmp.Add(temp3);

                                ControlPoint temp4 = new ControlPoint(bPP[3].X, bPP[3].Y);
                                temp4.PE_idx = idxBase[1];
                                temp4.CornerType = angleBase[1];
                                cpTmp.Add(temp4);
                            }

                            // Each segment adds three points after the shared first anchor, so a
                            // valid list has 1 + 3n points. For example, two segments give 7, and
                            // (7 - 1) mod 3 is 0.
                            int redCnt = 0;
                            Math.DivRem((cpTmp.Count - 1), 3, out redCnt);
                            if (redCnt > 0)
                                throw new Exception("產生控制點數量有誤!");

                            Blocks[ct].ReplaceCPList(i, cpTmp);

                            frchosen = true;
                        }
                    }
                    if (!frchosen)
                    {
                        for (int i = Blocks[ct].CPs.Count - 1; i >= 0; i--)
                        {
                            Blocks[ct].CPs[i].Clear();
                            Blocks[ct].CPsF[i].Clear();
                        }
                        Blocks[ct].CPs.Clear();
                        Blocks[ct].CPsF.Clear();
                    }
                }
            }
            catch (Exception Exp) { throw new Exception("funCF_CurveFittingByLeastSquare:" + Exp.Message); }
        }//利用最小平方法進行曲線配適


        /// <summary>
        /// Fits one cubic Bezier curve to outline eIdx of block Sidx between indices si and ei. The
        /// end points are fixed on the first and last samples, and the two inner control points are
        /// chosen by least squares over chord-length parameters. With blnFitCheck, a fit whose
        /// worst sample lies more than 2 pixels off is split at that sample and both halves are
        /// fitted recursively. The method returns the curves in order with their start and end
        /// indices, an empty list when no fit is possible, or null after an exception.
        /// </summary>
        private List<PointF[]> funCF_GenBezierCurve(int Sidx, int eIdx, int si, int ei, out List<int[]> BezierCPIdxList, bool blnFitCheck)
        {
            try
            {
                List<PointF[]> CplistHolder = new List<PointF[]>();
                BezierCPIdxList = new List<int[]>();
                int i = 1;
                List<Point> t_P = new List<Point>();
                List<int> t_PIdx = new List<int>();
                bool blnSamplePndInCollect = false;
                // The step starts at 1, so every outline point from si to ei is sampled.
                blnSamplePndInCollect = funCF_GetSamplePoint(Sidx, eIdx, si, ei, ref i, out t_P, out t_PIdx);
                if (!blnSamplePndInCollect)
                {
                    return CplistHolder;
                }

                List<double> normalizedChordLengthParameter = new List<double>();//s[i]-s[i-1], 1~Total point-1
                List<double> normalizedChordLengthParameterSum = new List<double>();//{s[i]-s[i-1]}/Ls , 1~Total point-1
                double Ls = 0;
                for (int k = 1; k < t_P.Count; k++)//由0開始全長度會為0, 由於會加到k=1起始z點處, 故後面計算可以直接匯入Z0
                {
                    // Cumulative chord length is kept for interior samples only, because the ends
                    // sit at t = 0 and t = 1. For example, samples at (0,0), (3,4), (6,8) and
                    // (9,12) give lengths of 5, 10 and 15, so the interior parameters are 1/3 and
                    // 2/3.
                    double h0 = clsFunction.GetTwoPointDistance(t_P[k], t_P[k - 1]);
                    Ls += h0;
                    if (k < t_P.Count - 1)
                        normalizedChordLengthParameter.Add(Ls);
                }

                for (int k = 0; k < normalizedChordLengthParameter.Count; k++)
                    normalizedChordLengthParameterSum.Add(normalizedChordLengthParameter[k] / Ls);

                //首尾(index:0,3)刻定為例取樣點的第0,(t_P.Count-1)點
                PointF[] CP = new PointF[4];
                int[] cpIdxArray = new int[2];
                CP[0] = new PointF(t_P[0].X, t_P[0].Y);
                CP[3] = new PointF(t_P[t_P.Count - 1].X, t_P[t_P.Count - 1].Y);
                cpIdxArray[0] = si;
                cpIdxArray[1] = ei;

                double sumX = 0, sumY = 0, sumw2 = 0;
                double sumX1 = 0, sumX2 = 0;
                double sumXB = 0, sumYB = 0;
                // Normal equations for the two unknown control points. With B1 = 3t(1-t)^2 and B2
                // = 3t^2(1-t), sumw2 sums B1^2, sumX1 sums B2^2 and sumX2 sums B1*B2. sumX and
                // sumY weight each sample, minus the fixed end terms, by B1; sumXB and sumYB
                // weight it by B2.
                for (int j = 0; j < normalizedChordLengthParameterSum.Count; j++)
                {
                    sumw2 += (3 * normalizedChordLengthParameterSum[j] - 6 * normalizedChordLengthParameterSum[j] * normalizedChordLengthParameterSum[j] + 3 * normalizedChordLengthParameterSum[j] * normalizedChordLengthParameterSum[j] * normalizedChordLengthParameterSum[j]) *
                    (3 * normalizedChordLengthParameterSum[j] - 6 * normalizedChordLengthParameterSum[j] * normalizedChordLengthParameterSum[j] + 3 * normalizedChordLengthParameterSum[j] * normalizedChordLengthParameterSum[j] * normalizedChordLengthParameterSum[j]);
                    sumX1 += 9 * normalizedChordLengthParameterSum[j] * normalizedChordLengthParameterSum[j] * normalizedChordLengthParameterSum[j] * normalizedChordLengthParameterSum[j] -
                    18 * normalizedChordLengthParameterSum[j] * normalizedChordLengthParameterSum[j] * normalizedChordLengthParameterSum[j] * normalizedChordLengthParameterSum[j] * normalizedChordLengthParameterSum[j] +
                    9 * normalizedChordLengthParameterSum[j] * normalizedChordLengthParameterSum[j] * normalizedChordLengthParameterSum[j] * normalizedChordLengthParameterSum[j] * normalizedChordLengthParameterSum[j] * normalizedChordLengthParameterSum[j];
                    sumX2 += 9 * normalizedChordLengthParameterSum[j] * normalizedChordLengthParameterSum[j] * normalizedChordLengthParameterSum[j] -
                    27 * normalizedChordLengthParameterSum[j] * normalizedChordLengthParameterSum[j] * normalizedChordLengthParameterSum[j] * normalizedChordLengthParameterSum[j] +
                    27 * normalizedChordLengthParameterSum[j] * normalizedChordLengthParameterSum[j] * normalizedChordLengthParameterSum[j] * normalizedChordLengthParameterSum[j] * normalizedChordLengthParameterSum[j] -
                    9 * normalizedChordLengthParameterSum[j] * normalizedChordLengthParameterSum[j] * normalizedChordLengthParameterSum[j] * normalizedChordLengthParameterSum[j] * normalizedChordLengthParameterSum[j] * normalizedChordLengthParameterSum[j];
                    sumX += (3 * normalizedChordLengthParameterSum[j] - 6 * normalizedChordLengthParameterSum[j] * normalizedChordLengthParameterSum[j] + 3 * normalizedChordLengthParameterSum[j] * normalizedChordLengthParameterSum[j] * normalizedChordLengthParameterSum[j]) *
                    (t_P[j + 1].X - (1 - normalizedChordLengthParameterSum[j]) * (1 - normalizedChordLengthParameterSum[j]) * (1 - normalizedChordLengthParameterSum[j]) * CP[0].X - (normalizedChordLengthParameterSum[j] * normalizedChordLengthParameterSum[j] * normalizedChordLengthParameterSum[j]) * CP[3].X);
                    sumY += (3 * normalizedChordLengthParameterSum[j] - 6 * normalizedChordLengthParameterSum[j] * normalizedChordLengthParameterSum[j] + 3 * normalizedChordLengthParameterSum[j] * normalizedChordLengthParameterSum[j] * normalizedChordLengthParameterSum[j]) *
                    (t_P[j + 1].Y - (1 - normalizedChordLengthParameterSum[j]) * (1 - normalizedChordLengthParameterSum[j]) * (1 - normalizedChordLengthParameterSum[j]) * CP[0].Y - (normalizedChordLengthParameterSum[j] * normalizedChordLengthParameterSum[j] * normalizedChordLengthParameterSum[j]) * CP[3].Y);
                    sumXB += (3 * normalizedChordLengthParameterSum[j] * normalizedChordLengthParameterSum[j] - 3 * normalizedChordLengthParameterSum[j] * normalizedChordLengthParameterSum[j] * normalizedChordLengthParameterSum[j]) *
                    (t_P[j + 1].X - (1 - normalizedChordLengthParameterSum[j]) * (1 - normalizedChordLengthParameterSum[j]) * (1 - normalizedChordLengthParameterSum[j]) * CP[0].X - (normalizedChordLengthParameterSum[j] * normalizedChordLengthParameterSum[j] * normalizedChordLengthParameterSum[j]) * CP[3].X);
                    sumYB += (3 * normalizedChordLengthParameterSum[j] * normalizedChordLengthParameterSum[j] - 3 * normalizedChordLengthParameterSum[j] * normalizedChordLengthParameterSum[j] * normalizedChordLengthParameterSum[j]) *
                    (t_P[j + 1].Y - (1 - normalizedChordLengthParameterSum[j]) * (1 - normalizedChordLengthParameterSum[j]) * (1 - normalizedChordLengthParameterSum[j]) * CP[0].Y - (normalizedChordLengthParameterSum[j] * normalizedChordLengthParameterSum[j] * normalizedChordLengthParameterSum[j]) * CP[3].Y);
                }

                // The equations are solved by Cramer's rule with the determinant Src. Src is 0
                // when the interior parameters cannot tell the two control points apart, such as
                // with a single interior sample, and the fit is then abandoned.
                double Src = sumw2 * sumX1 - sumX2 * sumX2;//匯出控制點P1與P2

                CP[1] = new PointF((float)((sumX1 * sumX - sumX2 * sumXB) / Src), (float)((sumX1 * sumY - sumX2 * sumYB) / Src));
                CP[2] = new PointF((float)((sumw2 * sumXB - sumX2 * sumX) / Src), (float)((sumw2 * sumYB - sumX2 * sumY) / Src));
                if (Src == 0)
                {
                    CplistHolder.Clear();
                    BezierCPIdxList.Clear();
                    return CplistHolder;
                }
                else
                {
                    if (blnFitCheck)
                    {
                        int brkIdx = -1;
                        double maxDist, avgErr;
                        double threshold = 2;
                        maxDist = avgErr = 0;
                        for (int k = 0; k < normalizedChordLengthParameterSum.Count; k++)
                        {
                            // The worst sample is found by its distance to the curve, evaluated at
                            // that sample's own parameter. brkIdx is the outline index of that
                            // sample.
                            PointF comPnt = clsFunction.PointOfFraction((float)normalizedChordLengthParameterSum[k], CP);
                            double d = clsFunction.GetTwoPointDistance(comPnt, (PointF)t_P[k + 1]);
                            avgErr = avgErr + d;
                            if (k == 0 || d > maxDist)
                            {
                                maxDist = d;
                                brkIdx = t_PIdx[k + 1];
                            }
                        }

                        // A split at index 0 is refused. The break index belongs to an interior
                        // sample, so each half covers fewer points. A half too short to sample
                        // returns an empty list, and the unsplit curve is then kept.
                        if (maxDist > threshold && brkIdx != 0)
                        {
                            List<PointF[]> tmpL1, tmpL2;
                            List<int[]> tmpI_1, tmpI_2;
                            tmpL1 = new List<PointF[]>(); tmpL2 = new List<PointF[]>();
                            tmpI_1 = new List<int[]>(); tmpI_2 = new List<int[]>();
                            tmpL1 = funCF_GenBezierCurve(Sidx, eIdx, si, brkIdx, out tmpI_1, blnFitCheck);
                            tmpL2 = funCF_GenBezierCurve(Sidx, eIdx, brkIdx, ei, out tmpI_2, blnFitCheck);
                            if (tmpL1.Count > 0 && tmpL2.Count > 0)
                            {
                                foreach (PointF[] tmp in tmpL1)
                                    CplistHolder.Add(tmp);
                                foreach (int[] tmp in tmpI_1)
                                    BezierCPIdxList.Add(tmp);
                                foreach (PointF[] tmp in tmpL2)
                                    CplistHolder.Add(tmp);
                                foreach (int[] tmp in tmpI_2)
                                    BezierCPIdxList.Add(tmp);
                            }
                            else
                            {
                                CplistHolder.Add(CP);
                                BezierCPIdxList.Add(cpIdxArray);
                            }
                        }
                        else
                        {
                            CplistHolder.Add(CP);
                            BezierCPIdxList.Add(cpIdxArray);
                        }
                    }
                    else
                    {
                        CplistHolder.Add(CP);
                        BezierCPIdxList.Add(cpIdxArray);
                    }
                }
                return CplistHolder;
            }
            catch
            {
                BezierCPIdxList = null;
                return null;
            }
        }

        /// <summary>
        /// Checks a fitted curve against the samples. For each interior sample, a Newton iteration
        /// starting at t = 0.5 runs at most 101 steps, stopping early on NaN, to find a curve
        /// parameter. When that parameter lands between 0 and 1, the squared distance from the
        /// curve point there to the sample is recorded. If the largest value exceeds thresh,
        /// breakIdx gets that sample's index and false is returned; otherwise breakIdx is -1 and
        /// true is returned.
        /// </summary>
        private bool funCF_FitCheck(PointF[] CP, List<Point> t_P, ref int breakIdx)
        {
            try
            {
                double thresh = 3;
                float a = -36 * CP[0].X * CP[1].X + 36 * CP[0].X * CP[2].X - 12 * CP[0].X * CP[3].X + 6 * CP[0].X * CP[0].X + 54 * CP[1].X * CP[1].X + 54 * CP[2].X * CP[2].X + 6 * CP[3].X * CP[3].X + -108 * CP[1].X * CP[2].X + 36 * CP[1].X * CP[3].X - 36 * CP[2].X * CP[3].X - 36 * CP[0].Y * CP[1].Y + 36 * CP[0].Y * CP[2].Y - 12 * CP[0].Y * CP[3].Y + 6 * CP[0].Y * CP[0].Y + 54 * CP[1].Y * CP[1].Y + 54 * CP[2].Y * CP[2].Y + 6 * CP[3].Y * CP[3].Y - 108 * CP[1].Y * CP[2].Y + 36 * CP[1].Y * CP[3].Y - 36 * CP[2].Y * CP[3].Y;
                float b = 150 * CP[0].X * CP[1].X - 120 * CP[0].X * CP[2].X + 30 * CP[0].X * CP[3].X - 30 * CP[0].X * CP[0].X - 180 * CP[1].X * CP[1].X - 90 * CP[2].X * CP[2].X + 270 * CP[1].X * CP[2].X - 60 * CP[1].X * CP[3].X + 30 * CP[2].X * CP[3].X + 150 * CP[0].Y * CP[1].Y - 120 * CP[0].Y * CP[2].Y + 30 * CP[0].Y * CP[3].Y - 30 * CP[0].Y * CP[0].Y - 180 * CP[1].Y * CP[1].Y - 90 * CP[2].Y * CP[2].Y + 270 * CP[1].Y * CP[2].Y - 60 * CP[1].Y * CP[3].Y + 30 * CP[2].Y * CP[3].Y;
                float c = -240 * CP[0].X * CP[1].X + 144 * CP[0].X * CP[2].X - 24 * CP[0].X * CP[3].X + 60 * CP[0].X * CP[0].X * 216 * CP[1].X * CP[1].X + 36 * CP[2].X * CP[2].X - 216 * CP[1].X * CP[2].X + 24 * CP[1].X * CP[3].X - 240 * CP[0].Y * CP[1].Y + 144 * CP[0].Y * CP[2].Y - 24 * CP[0].Y * CP[3].Y + 60 * CP[0].Y * CP[0].Y * 216 * CP[1].Y * CP[1].Y + 36 * CP[2].Y * CP[2].Y - 216 * CP[1].Y * CP[2].Y + 24 * CP[1].Y * CP[3].Y;

                float d, d2, d4;
                float a4 = 5 * a;
                float b4 = 4 * b;
                float c4 = 3 * c;
                float dx, dy, g, g2;

                int i;
                List<double> dsList = new List<double>();
                List<int> dsIdxList = new List<int>();
                for (i = 1; i < t_P.Count - 1; i++)//首尾須固定, 不待檢跟
                {
                    g = t_P[i].X; g2 = t_P[i].Y;
                    d = 180 * CP[0].X * CP[1].X - 72 * CP[0].X * CP[2].X + 6 * CP[0].X * CP[3].X + 54 * CP[1].X * CP[2].X - 60 * CP[0].X * CP[0].X - 108 * CP[1].X * CP[1].X + 6 * g * CP[0].X - 18 * g * CP[1].X + 18 * g * CP[2].X - 6 * g * CP[3].X + 180 * CP[0].Y * CP[1].Y - 72 * CP[0].Y * CP[2].Y + 6 * CP[0].Y * CP[3].Y + 54 * CP[1].Y * CP[2].Y - 60 * CP[0].Y * CP[0].Y - 108 * CP[1].Y * CP[1].Y + 6 * g2 * CP[0].Y - 18 * g2 * CP[1].Y + 18 * g2 * CP[2].Y - 6 * g2 * CP[3].Y;
                    d2 = 30 * CP[0].X * CP[0].X + 18 * CP[1].X * CP[1].X - 60 * CP[0].X * CP[1].X + 12 * CP[0].X * CP[2].X - 12 * g * CP[0].X + 24 * g * CP[1].X - 12 * g * CP[2].X + 30 * CP[0].Y * CP[0].Y + 18 * CP[1].Y * CP[1].Y + 6 * CP[0].Y * CP[1].Y - 60 * CP[0].Y * CP[1].Y + 12 * CP[0].Y * CP[2].Y - 12 * g2 * CP[0].Y + 24 * g2 * CP[1].Y - 12 * g2 * CP[2].Y;
                    d4 = 6 * CP[0].X * CP[1].X + 6 * g * CP[0].X - 6 * g * CP[1].X - 6 * CP[0].X * CP[0].X + 6 * g2 * CP[0].Y - 6 * g2 * CP[1].Y - 6 * CP[0].Y * CP[0].Y;
                    float dp = 2 * d;
                    float dp2 = d2;

                    dx = 0.5f;
                    int lc;
                    float dpp, dg;
                    for (lc = 0; lc <= 100; lc++)
                    {
                        dpp = a * (float)Math.Pow(dx, 5) + b * (float)Math.Pow(dx, 4) + c * (float)Math.Pow(dx, 3) + d * (float)Math.Pow(dx, 2) + d2 * dx + d4;
                        dg = a4 * (float)Math.Pow(dx, 4) + b4 * (float)Math.Pow(dx, 3) + c4 * (float)Math.Pow(dx, 2) + dp2 * dx;
                        dpp = dx - (dpp / dg);
                        if (float.IsNaN(dpp))
                            break;
                        else
                            dx = dpp;
                    }

                    if (dx >= 0 && dx <= 1)
                    {
                        float tmpBx, tmpBy;
                        tmpBx = (1 - dx) * (1 - dx) * (1 - dx) * CP[0].X + 3 * (1 - dx) * (1 - dx) * dx * CP[1].X + 3 * (1 - dx) * dx * dx * CP[2].X + dx * dx * dx * CP[3].X;
                        tmpBy = (1 - dx) * (1 - dx) * (1 - dx) * CP[0].Y + 3 * (1 - dx) * (1 - dx) * dx * CP[1].Y + 3 * (1 - dx) * dx * dx * CP[2].Y + dx * dx * dx * CP[3].Y;
                        dsList.Add(((tmpBx - g) * (tmpBx - g) + (tmpBy - g2) * (tmpBy - g2)));
                        dsIdxList.Add(i);
                    }
                }

                double maxDist = 0;
                int dsIdx = 0;
                if (dsList.Count > 0)
                {
                    for (i = 0; i < dsList.Count; i++)
                    {
                        if (i == 0 || dsList[i] > maxDist)
                        {
                            maxDist = dsList[i];
                            dsIdx = dsIdxList[i];
                        }
                    }

                    if (maxDist > thresh)
                    {
                        breakIdx = dsIdx;
                        return false;
                    }
                }

                breakIdx = -1;
                return true;
            }
            catch (Exception Exp) { throw new Exception("funCF_FitCheck:" + Exp.Message); }
        }//檢試曲線配適度, 又再用bezier curve會有誤差存在, 故須再檢試誤差值大小

        /// <summary>
        /// Collects the points of outline eIdx of block Sidx from index si to ei at every step
        /// indices, together with their indices. When si is not below ei the run wraps, going to
        /// the end of the outline and continuing from the start up to ei. ei is appended when the
        /// stepping skipped over it. With fewer than four samples it retries with a step one
        /// smaller, down to 1, and then reports failure.
        /// </summary>
        private bool funCF_GetSamplePoint(int Sidx, int eIdx, int si, int ei, ref int step, out List<Point> t_P, out List<int> t_PIdx)
        {
            List<Point> PEdges_tmp;
            int spy, epy;
            try
            {
                while (true)
                {
                    PEdges_tmp = Blocks[Sidx].PEdges[eIdx];
                    spy = si;
                    epy = ei;
                    t_P = new List<Point>();
                    t_PIdx = new List<int>();

                    // In the wrap case, the first run samples up to the last index of the outline.
                    if (!(si < ei))
                        epy = PEdges_tmp.Count - 1;

                    do
                    {
                        t_P.Add(new Point(PEdges_tmp[spy].X, PEdges_tmp[spy].Y));
                        t_PIdx.Add(spy);
                        spy = spy + step;
                    } while (spy <= epy);

                    if (si >= ei && ei != 0)//先抓到末端再從前端起始點抓
                    {
                        // With a step of 1 the first run ends on the last index, so the second run
                        // begins at 1 and index 0 is skipped. When ei is 0, this branch does not
                        // run and the samples end at the last index.
                        if (spy < (epy + step))
                            spy = 0;
                        else
                            spy = step;

                        epy = ei;
                        do
                        {
                            t_P.Add(new Point(PEdges_tmp[spy].X, PEdges_tmp[spy].Y));
                            t_PIdx.Add(spy);
                            spy = spy + step;
                        } while (spy <= epy);
                    }

                    // Example: si 0, ei 10 and step 3 sample 0, 3, 6 and 9, leaving spy at 12,
                    // which is below 13, so 10 is added. With step 2 the run ends on 10, spy is
                    // 12, which is not below 12, and nothing is added.
                    if (spy < (epy + step))//結束點為最後的取樣點
                    {
                        t_P.Add(new Point(PEdges_tmp[ei].X, PEdges_tmp[ei].Y));
                        t_PIdx.Add(ei);
                    }

                    if (t_P.Count >= 4)
                        return true;

                    if (step > 1)
                        step = step - 1;
                    else
                        return false;
                }
            }
            catch { t_P = null; t_PIdx = null; return false; }
        }//取樣


        /// <summary>
        /// Smooths the joins between consecutive Bezier segments of one list. At each join with
        /// corner type 0, the handles just before and just after the shared point are recomputed by
        /// clsFunction.GetAngleEnlargedTo180, with weights taken from the control-polygon lengths
        /// of the two segments. Joins where the weights differ by 0.6 or more are left alone. If
        /// the list closes onto its first point and that start is smooth, the closing join is
        /// adjusted once as well.
        /// </summary>
        private void funCF_AdjustCP(ref List<PointF[]> CPList, List<int[]> CPAngleList)
        {
            try
            {
                if (CPList.Count > 1)
                {
                    PointF[] b0, b1;
                    PointF p0p2, p0p3, p00p1;
                    int[] AngleIdx;
                    bool firststart = false;
                    for (int k = 1; k < CPList.Count; k++)
                    {
                        b0 = CPList[k - 1];
                        b1 = CPList[k];
                        AngleIdx = CPAngleList[k - 1];
                        if (AngleIdx[1] > 0)
                            continue;//非圓滑點內控制點維持不變
                        while (true)
                        {
                            p0p2 = b0[2]; p0p3 = b0[3]; p00p1 = b1[1];
                            float XL, XLL, XR, CoeffL, CoeffLL, CoeffR, CoeffRR;
                            float thg_refhold = 0.6f;

                            XL = Convert.ToSingle(clsFunction.GetTwoPointDistance(b0[0], b0[1])); XLL = Convert.ToSingle(clsFunction.GetTwoPointDistance(b0[1], b0[2])); XR = Convert.ToSingle(clsFunction.GetTwoPointDistance(b0[2], b0[3]));
                            CoeffL = XL + XLL + XR;//前段
                            XL = Convert.ToSingle(clsFunction.GetTwoPointDistance(b1[0], b1[1])); XLL = Convert.ToSingle(clsFunction.GetTwoPointDistance(b1[1], b1[2])); XR = Convert.ToSingle(clsFunction.GetTwoPointDistance(b1[2], b1[3]));
                            CoeffLL = XL + XLL + XR;//後段
                            // Example: control-polygon lengths of 30 and 10 give weights of 0.75
                            // and 0.25, a difference of 0.5, so the join is adjusted. Lengths of
                            // 40 and 5 give about 0.89 and 0.11, a difference of 0.78, so the join
                            // is skipped.
                            CoeffR = CoeffL / (CoeffL + CoeffLL);
                            CoeffRR = CoeffLL / (CoeffL + CoeffLL);

                            if (Math.Abs(CoeffR - CoeffRR) >= thg_refhold)
                                break;

                            PointF p0p2_chg = new PointF(p0p2.X, p0p2.Y);
                            PointF p00p1_chg = new PointF(p00p1.X, p00p1.Y);
                            clsFunction.GetAngleEnlargedTo180(p0p2, p0p3, p00p1, CoeffR, CoeffRR, ref p0p2_chg, ref p00p1_chg);

                            if (!firststart)
                            {
                                CPList[k - 1][2] = new PointF(p0p2_chg.X, p0p2_chg.Y);
                                CPList[k][1] = new PointF(p00p1_chg.X, p00p1_chg.Y);
                            }
                            else//第一筆和最後一筆齊放至第一筆內進行相交處理, 反正第一筆內一開始會做連結功能
                            {
                                CPList[k][2] = new PointF(p0p2_chg.X, p0p2_chg.Y);
                                CPList[0][1] = new PointF(p00p1_chg.X, p00p1_chg.Y);
                                return;
                            }

                            //最後一筆與第一筆角度連續處理
                            if (k != CPList.Count - 1)
                                break;

                            b0 = CPList[k]; b1 = CPList[0];
                            // The closing join is handled only when the last end equals the first
                            // start exactly and the first start has corner type 0. firststart then
                            // sends the next pass of the loop to the branch that writes both
                            // handles and returns.
                            if (!(b0[3] == b1[0] && CPAngleList[0][0] == 0))
                                break;

                            firststart = true;
                        }
                    }
                }
            }
            catch { }
        }
    }
}
