/*
 * Turns the non-white strokes of a bitmap into a one-pixel skeleton, finds pixels where three or
 * more strokes meet, and converts the skeleton into simplified polylines. Thinning and Reset are
 * the only public methods. Thinning fills the shared label grid nTempImg, thins it, places
 * junction markers, optionally paints DestImg, and then calls SkeletonToVector. That step traces
 * chains out of each junction with ChainPoints and SearchFirstNeighbour, then collects leftover
 * strokes with ChainAllPoints, relabelling traced pixels so a stroke pixel is not picked up by a
 * second chain. The chains are then cleaned, sampled into LinesList and rechecked against the
 * junctions, which leaves the results in LinesList and IntersectList.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
namespace TextProcess
{
    /// <summary>
    /// An instance keeps its lists between calls. Thinning empties them only when it reaches its
    /// Reset call after thinning, so a call that throws before that point returns false with the
    /// previous results still in place.
    /// </summary>
    public class clsSkeleton
    {
        // 去除點連接線
        public List<List<PointF>> LinesList = new List<List<PointF>>();

        // 儲存下各分支點連接搜尋到的點
        private List<List<Point>> tmpLinesList = new List<List<Point>>();

        // 交叉點
        public List<clsIntersecData> IntersectList = new List<clsIntersecData>();

        // 判斷平直線採樣點數
        // 3：粗線  4：一般   6：細線條
        public int SampleSize = 4;

        //  檢索方向N, NE, E, SE, S, SW, W, NW 
        private int[] nOX = new int[] { -1, -1, 0, 1, 1, 1, 0, -1 };
        /// <summary>
        /// nOX and nOY are read in pairs: direction i offsets the pixel by (nOX[i], nOY[i]).
        /// Consecutive indices are neighbouring cells around the 3×3 ring, and i and i+4 are
        /// opposite cells. The transition count, the sDirTag patterns and the merging of adjacent
        /// junction markers all rely on that layout.
        /// </summary>
        private int[] nOY = new int[] { 0, 1, 1, 1, 0, -1, -1, -1 };
        // 周圍 8 格黑色圖點記錄
        private int[] n8A = new int[9];

        /// <summary>
        /// Set by Thinning from the source bitmap and reused by ChainAllPoints to scan nTempImg, so
        /// every other method assumes Thinning has already allocated the grid at this size.
        /// </summary>
        private int ImgWidth;
        private int ImgHeight;

        // 周圍 8 格黑色圖點記錄
        private byte[,] BlackNum;

        // 暫存影像搜尋去點記號
        private byte[,] nTempImg;

        /// <summary>
        /// Empties the result lists and the intermediate chains. Thinning calls it after the
        /// thinning loop, before collecting new junctions; RearrangeList also empties tmpLinesList
        /// at its end.
        /// </summary>
        public void Reset()
        {
            LinesList.Clear();
            IntersectList.Clear();
            tmpLinesList.Clear();
        }

        // 細線化 Thinning 演算法
        public bool Thinning(Bitmap SrcImg, Bitmap DestImg, bool bReturnImg)
        {
            int x, y, nO, nx, ny;
            int n4A, nA;
            bool bL = true;
            // Any exception anywhere in the pipeline, for example SetPixel on a DestImg smaller
            // than SrcImg, lands in the catch and becomes a false return. When that happens after
            // Reset, LinesList and IntersectList hold whatever had been built so far.
            try
            {
                ImgWidth = SrcImg.Width;
                ImgHeight = SrcImg.Height;

                BlackNum = new byte[ImgWidth, ImgHeight];
                // nTempImg labels each pixel: 0 background, 1 stroke, 2 junction after thinning
                // (during thinning, removal pending from the first subpass), 3 removal pending
                // from the second subpass, and 9 stroke already taken into a chain. BlackNum holds
                // the stroke-neighbour count of each pixel.
                nTempImg = new byte[ImgWidth, ImgHeight];

                // 建立暫存影像
                for (x = 0; x < ImgWidth; x++)
                {
                    for (y = 0; y < ImgHeight; y++)
                    {
                        // Only exact opaque white counts as background, because the ARGB value
                        // must equal Color.White's. A near-white (254,254,254) pixel or a fully
                        // transparent white pixel therefore becomes stroke.
                        if (SrcImg.GetPixel(x, y).ToArgb() == Color.White.ToArgb())
                            nTempImg[x, y] = 0;
                        else
                            nTempImg[x, y] = 1;
                    }
                }

                // Each round runs two subpasses. A subpass only marks removable pixels, and it
                // clears the marks left by the other subpass while it scans, so every removal test
                // within one subpass sees the same image. Opposite sides of a stroke are peeled in
                // alternate subpasses.
                while (bL)
                {
                    // Only a newly marked pixel sets bL in this subpass, so a subpass that marks
                    // nothing ends the loop at the check after it.
                    bL = false;
                    // 第一次迭代
                    for (x = 0; x < ImgWidth; x++)
                    {
                        for (y = 0; y < ImgHeight; y++)
                        {
                            // 找到已標記為黑點暫存去點像素
                            if (nTempImg[x, y] == 1)
                            {
                                // 找到鄰居點數量
                                for (nO = 0; nO < 8; nO++)
                                {
                                    nx = x + nOX[nO];
                                    ny = y + nOY[nO];
                                    // Neighbours outside the image count as background, so border
                                    // pixels are tested as if the image were surrounded by white.
                                    n8A[nO] = 0;
                                    if (0 <= nx && nx < ImgWidth && 0 <= ny && ny < ImgHeight)
                                    {
                                        // Pixels marked 2 earlier in this same subpass still count
                                        // as stroke, so one removal does not change the test for
                                        // the next pixel. Pixels marked 3 do not count, because
                                        // they belong to the previous subpass and are being
                                        // cleared during this scan.
                                        if ((nTempImg[nx, ny] == 1) || (nTempImg[nx, ny] == 2))
                                            n8A[nO] = 1;
                                    }
                                }
                                n8A[8] = n8A[0];
                                //計算穿越數
                                nA = 0;
                                // After this loop n4A holds how many of the eight neighbours are
                                // stroke, and nA how many times the ring changes from background
                                // to stroke going once round, with n8A[8] as the wrap back to
                                // index 0. Example: a pixel in the middle of a one-pixel line has
                                // neighbours only at indices 0 and 4, giving n4A 2 and nA 2, so
                                // the pixel is kept and the line is not cut.
                                n4A = 0;
                                for (nO = 0; nO < 8; nO++)
                                {
                                    if ((n8A[nO] == 0) && (n8A[nO + 1] == 1))
                                        nA += 1;
                                    if (n8A[nO] != 0)
                                        n4A += 1;
                                }
                                // 判斷去穿或去點
                                if ((2 <= n4A && n4A <= 6) && nA == 1 &&
                                    ((n8A[0] == 0) || (n8A[2] == 0) || (n8A[4] == 0)) &&
                                    ((n8A[2] == 0) || (n8A[4] == 0) || (n8A[6] == 0)))
                                {
                                    // A pixel is marked only if it has 2 to 6 stroke neighbours,
                                    // so end pixels and fully interior pixels stay, and a single
                                    // transition, so removing it cannot split the stroke. The two
                                    // product terms hold exactly when index 2 or index 4 is
                                    // background, or when indices 0 and 6 both are, so this
                                    // subpass peels pixels on the +y and +x sides.
                                    nTempImg[x, y] = 2;
                                    bL = true;
                                }
                            }
                            else if (nTempImg[x, y] == 3)
                            {
                                // Marks from the previous second subpass become background here,
                                // after every pixel of that subpass was tested against the
                                // unchanged image.
                                nTempImg[x, y] = 0;
                            }
                        }
                    }

                    // Reaching this check with bL false also means every 3 mark was cleared during
                    // the scan just made and no 2 mark was set. After the loop the grid therefore
                    // holds only 0 and 1.
                    if (!bL)
                        break;
                    // 第二次迭代
                    bL = false;
                    for (x = 0; x < ImgWidth; x++)
                    {
                        for (y = 0; y < ImgHeight; y++)
                        {
                            // 找到已標記為黑點暫存去點像素
                            if (nTempImg[x, y] == 1)
                            {
                                // 找到周圍8個點經過去點演算法後為黑點數量
                                for (nO = 0; nO < 8; nO++)
                                {
                                    nx = x + nOX[nO];
                                    ny = y + nOY[nO];
                                    n8A[nO] = 0;
                                    if (0 <= nx && nx < ImgWidth && 0 <= ny && ny < ImgHeight)
                                    {
                                        // Mirror of the first subpass: stroke here means 1 or a 3
                                        // mark from this subpass. Pending 2 marks from the first
                                        // subpass are ignored because they are being cleared in
                                        // this scan.
                                        if ((nTempImg[nx, ny] == 1) || (nTempImg[nx, ny] == 3))
                                            n8A[nO] = 1;
                                    }
                                }
                                n8A[8] = n8A[0];
                                //計算穿越數
                                nA = 0;
                                n4A = 0;
                                for (nO = 0; nO < 8; nO++)
                                {
                                    if ((n8A[nO] == 0) && (n8A[nO + 1] == 1))
                                        nA += 1;
                                    if (n8A[nO] != 0)
                                        n4A += 1;
                                }
                                // 判斷去穿或去點
                                if ((2 <= n4A && n4A <= 6) && nA == 1 &&
                                    ((n8A[0] == 0) || (n8A[2] == 0) || (n8A[6] == 0)) &&
                                    ((n8A[0] == 0) || (n8A[4] == 0) || (n8A[6] == 0)))
                                {
                                    // The product terms hold when index 0 or index 6 is
                                    // background, or when indices 2 and 4 both are, so this
                                    // subpass peels the -x and -y sides.
                                    nTempImg[x, y] = 3;
                                    bL = true;
                                }
                            }
                            else if (nTempImg[x, y] == 2)
                            {
                                // Clearing the first subpass's marks also sets bL, so the loop can
                                // only stop at the check after the first subpass, never after this
                                // one.
                                nTempImg[x, y] = 0;
                                bL = true;
                            }
                        }
                    }

                }

                // 找斷線為1點端點
                // 找到周圍8個點經過去點演算法後為黑點數量存入BlackNum
                for (x = 0; x < ImgWidth; x++)
                {
                    for (y = 0; y < ImgHeight; y++)
                    {
                        // Labels are only 0 or 1 at this point, so BlackNum becomes the
                        // stroke-neighbour count (0 to 8) of each stroke pixel, and 0 for
                        // background.
                        if (nTempImg[x, y] == 1)
                        {
                            int nNum = 0;
                            for (nO = 0; nO < 8; nO++)
                            {
                                nx = x + nOX[nO];
                                ny = y + nOY[nO];
                                n8A[nO] = 0;
                                if (0 <= nx && nx < ImgWidth && 0 <= ny && ny < ImgHeight)
                                {
                                    if (nTempImg[nx, ny] > 0)
                                        nNum++;
                                }
                            }
                            BlackNum[x, y] = (byte)nNum;
                        }
                        else
                        {
                            BlackNum[x, y] = 0;
                        }
                    }
                }

                for (x = 0; x < ImgWidth; x++)
                {
                    for (y = 0; y < ImgHeight; y++)
                    {
                        // A pixel with three or more stroke neighbours becomes a junction only if
                        // one of the listed triples is fully set, and no two cells of any triple
                        // share an edge. Example: neighbours at (x-1,y-1), (x-1,y) and (x+1,y)
                        // fail every triple because the first two share an edge, so the pixel
                        // stays 1. Labels read here can already be 2 from earlier in the scan, and
                        // >= 1 counts them.
                        if (BlackNum[x, y] >= 3)
                        {
                            // 必須為交叉線
                            if ((nTempImg[x - 1, y - 1] >= 1 && nTempImg[x - 1, y + 1] >= 1 && nTempImg[x + 1, y + 1] >= 1) ||
                                (nTempImg[x - 1, y - 1] >= 1 && nTempImg[x - 1, y + 1] >= 1 && nTempImg[x + 1, y] >= 1) ||
                                (nTempImg[x - 1, y - 1] >= 1 && nTempImg[x - 1, y + 1] >= 1 && nTempImg[x + 1, y - 1] >= 1) ||
                                (nTempImg[x - 1, y - 1] >= 1 && nTempImg[x, y + 1] >= 1 && nTempImg[x + 1, y] >= 1) ||
                                (nTempImg[x - 1, y - 1] >= 1 && nTempImg[x, y + 1] >= 1 && nTempImg[x + 1, y - 1] >= 1) ||
                                (nTempImg[x - 1, y - 1] >= 1 && nTempImg[x + 1, y + 1] >= 1 && nTempImg[x + 1, y - 1] >= 1) ||
                                (nTempImg[x - 1, y] >= 1 && nTempImg[x, y + 1] >= 1 && nTempImg[x + 1, y] >= 1) ||
                                (nTempImg[x - 1, y] >= 1 && nTempImg[x, y + 1] >= 1 && nTempImg[x + 1, y - 1] >= 1) ||
                                (nTempImg[x - 1, y] >= 1 && nTempImg[x + 1, y + 1] >= 1 && nTempImg[x + 1, y - 1] >= 1) ||
                                (nTempImg[x - 1, y] >= 1 && nTempImg[x + 1, y + 1] >= 1 && nTempImg[x, y - 1] >= 1) ||
                                (nTempImg[x - 1, y] >= 1 && nTempImg[x + 1, y] >= 1 && nTempImg[x, y - 1] >= 1) ||
                                (nTempImg[x - 1, y + 1] >= 1 && nTempImg[x + 1, y + 1] >= 1 && nTempImg[x + 1, y - 1] >= 1) ||
                                (nTempImg[x - 1, y + 1] >= 1 && nTempImg[x + 1, y + 1] >= 1 && nTempImg[x, y - 1] >= 1) ||
                                (nTempImg[x - 1, y + 1] >= 1 && nTempImg[x + 1, y] >= 1 && nTempImg[x, y - 1] >= 1) ||
                                (nTempImg[x, y + 1] >= 1 && nTempImg[x + 1, y] >= 1 && nTempImg[x, y - 1] >= 1))
                                nTempImg[x, y] = 2;
                            else
                                nTempImg[x, y] = 1;
                        }

                        // A new junction demotes any touching 2 back to 1, so in a clump of
                        // adjacent candidates the one scanned last keeps the mark. Example: with
                        // candidates (5,5) and (5,6), the inner loop runs over y, so (5,5) is
                        // marked first and is demoted when (5,6) is marked.
                        if (nTempImg[x, y] == 2)
                        {
                            for (nO = 0; nO < 8; nO++)
                            {
                                nx = x + nOX[nO];
                                ny = y + nOY[nO];
                                if ((nx >= 0) && (ny >= 0) && (nTempImg[nx, ny] >= 2))
                                {
                                    nTempImg[nx, ny] = 1;
                                }
                            }
                        }
                    }
                }

                // Results are cleared only here, after thinning, so from now on the lists describe
                // just this call's image.
                Reset();
                
                // Scans row by row. A marker moved right or down lands on a pixel this scan has
                // not reached yet and is examined again; one moved left or up is not.
                for (y = 0; y < ImgHeight; y++)
                {
                    for (x = 0; x < ImgWidth; x++)
                    {
                        if (nTempImg[x, y] == 2)
                        {
                            bool bL2 = false;
                            // sDirTag gets one character per direction 0 to 7, '1' when that
                            // neighbour is stroke or junction.
                            String sDirTag = "";

                            // 有關交叉黑線間逆時針方向是否有黑點
                            for (nO = 0; nO < 8; nO++)
                            {
                                nx = x + nOX[nO];
                                ny = y + nOY[nO];
                                if (nTempImg[nx, ny] >= 1)
                                    sDirTag += "1";
                                else
                                    sDirTag += "0";
                            }
                            // Each case is three consecutive directions plus the one opposite
                            // their middle, and the marker moves to that middle cell, where the
                            // branches actually part. Example: 11001001 sets directions 0, 1, 7
                            // and 4, and the marker moves to direction 0, (x-1, y). Any other
                            // arrangement, including one with an extra neighbour, falls through to
                            // the cross test below.
                            switch (sDirTag)
                            {
                                case "11001001":                // 7 0 1     
                                    nTempImg[x - 1, y] = 2;     // 6 o 2     
                                    nTempImg[x, y] = 1;         // 5 4 3     
                                    bL2 = true;
                                    break;

                                case "10011100":                // 7 6 5     
                                    nTempImg[x + 1, y] = 2;     // 0 o 4     
                                    nTempImg[x, y] = 1;         // 1 2 3     
                                    bL2 = true;
                                    break;

                                case "01110010":                // 5 4 3     
                                    nTempImg[x, y + 1] = 2;     // 0 o 2     
                                    nTempImg[x, y] = 1;         // 7 6 1     
                                    bL2 = true;
                                    break;

                                case "00100111":                // 1 2 3     
                                    nTempImg[x, y - 1] = 2;     // 0 o 4     
                                    nTempImg[x, y] = 1;         // 7 6 5     
                                    bL2 = true;
                                    break;
                            }
                            // When no pattern moved the marker, counts how many of its four edge
                            // neighbours (x±1 and y±1) are set.
                            if (!bL2)
                            {
                                int nN = 0;
                                if (nTempImg[x, y - 1] >= 1)
                                    nN++;
                                if (nTempImg[x, y + 1] >= 1)
                                    nN++;
                                if (nTempImg[x - 1, y] >= 1)
                                    nN++;
                                if (nTempImg[x + 1, y] >= 1)
                                    nN++;

                                // If fewer than four are set, the marker moves to the first
                                // neighbour, in direction order 0 to 7, whose own four edge
                                // neighbours are all set: the centre of a plus-shaped crossing.
                                // With no such neighbour, or with all four of its own set, the
                                // marker stays where it is.
                                if (nN < 4) // 垂直交叉
                                {
                                    // 8方向黑點
                                    for (nO = 0; nO < 8; nO++)
                                    {
                                        nx = x + nOX[nO];
                                        ny = y + nOY[nO];

                                        // nx,ny周圍2點端黑
                                        int nNN = 0;

                                        if (nTempImg[nx, ny - 1] >= 1)
                                            nNN++;
                                        if (nTempImg[nx, ny + 1] >= 1)
                                            nNN++;
                                        if (nTempImg[nx - 1, ny] >= 1)
                                            nNN++;
                                        if (nTempImg[nx + 1, ny] >= 1)
                                            nNN++;

                                        if (nNN == 4) // 垂直交叉
                                        {
                                            nTempImg[nx, ny] = 2;
                                            nTempImg[x, y] = 1;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // Each 2 left becomes a junction, added in row-major order with BranchNum starting
                // at 0.
                for (y = 0; y < ImgHeight; y++)
                {
                    for (x = 0; x < ImgWidth; x++)
                    {
                        if (nTempImg[x, y] == 2)
                        {
                            clsIntersecData IntersectData = new clsIntersecData();
                            IntersectData.InterPoint = new Point(x, y);
                            IntersectList.Add(IntersectData);
                        }

                        // DestImg is written at every source coordinate, so it must be at least as
                        // large as SrcImg; otherwise SetPixel throws and Thinning returns false.
                        if (bReturnImg)
                        {
                            if (nTempImg[x, y] == 2)
                                DestImg.SetPixel(x, y, Color.Red);
                            else if (nTempImg[x, y] == 1)
                                DestImg.SetPixel(x, y, Color.Black);
                            else
                                DestImg.SetPixel(x, y, Color.White);
                        }
                    }
                }

                // SkeletonToVector relabels traced stroke to 9, and once it returns no pixel is
                // labelled 1, so nTempImg no longer matches the painted DestImg.
                SkeletonToVector();

                return true;
            }
            catch
            {
                return false;
            }
        }

        // 骨架轉向量
        private void SkeletonToVector()
        {
            // For each junction, every cell of its 3×3 block still labelled 1 starts a chain.
            // ChainPoints relabels what it traces to 9, so a neighbour already swallowed by an
            // earlier chain from this or another junction is skipped.
            if (IntersectList.Count > 0)
            {
                int x, y;
                int k, m;
                for (int i = 0; i < IntersectList.Count; i++)
                {
                    x = IntersectList[i].InterPoint.X;
                    y = IntersectList[i].InterPoint.Y;

                    // 搜尋交點與鄰近黑點之間的串連點，放入連接線
                    for (k = -1; k <= 1; k++)
                        for (m = -1; m <= 1; m++)
                        {
                            if (nTempImg[x + k, y + m] == 1)
                            {
                                List<Point> LineList = new List<Point>();
                                ChainPoints(LineList, x, y, x + k, y + m);
                                // A chain that is not empty already holds the junction, the start
                                // pixel and one more point, so this test only rejects the empty
                                // result of ChainPoints. The starting junction is counted here,
                                // and ChainPoints counts the junction reached at the far end, so a
                                // branch between two junctions counts for both.
                                if (LineList.Count > 1) // 至少兩點
                                {
                                    tmpLinesList.Add(LineList);
                                    IntersectList[i].BranchNum += 1;
                                }
                            }
                        }
                }
            }
            // Strokes without junctions are chained from the remaining untraced pixels.
            {
                // ChainAllPoints returns false only when no pixel labelled 1 remains, and each
                // true call relabels at least one pixel, so the loop ends with every stroke pixel
                // traced. A lone pixel gives a one-point chain, which is dropped.
                bool bL = true;
                while (bL)
                {
                    List<Point> LineList = new List<Point>();
                    bL = ChainAllPoints(LineList);
                    if (LineList.Count > 1)
                    {
                        tmpLinesList.Add(LineList);
                    }
                }
            }

            // Order matters. These two work on the integer chains in tmpLinesList; RearrangeList
            // then moves them into LinesList and empties tmpLinesList; CheckBranchNumAfter finally
            // recounts branches on the simplified lines.
            CheckBranchNumBefore();
            CheckNearIntersectPoints();

            RearrangeList();

            CheckBranchNumAfter();
        }

        // 重排連接線
        // 去除直線中間可以去除的採樣點，形成自由角度的向量點線條
        private void RearrangeList()
        {
            // Every chain keeps its first and last point, so ends that sit on a junction still
            // match it exactly afterwards. Between them, only every SampleSize-th point is
            // examined, and a sample is kept only where the direction turns. Example with
            // SampleSize 4 and a 10-point chain: samples fall at indices 4, 8 and 9 (the last),
            // compared as segments 0-4, 4-8 and 8-9.
            int nK = 0;
            double dAng;
            PointF Point1 = new PointF(0.0f, 0.0f);
            PointF Point2 = new PointF(0.0f, 0.0f);
            float fLength = 0;
            LinesList.Clear();
            for (nK = 0; nK < tmpLinesList.Count; nK++)
            {
                List<PointF> LineList = new List<PointF>();
                List<Point> EmpLineList = new List<Point>();
                EmpLineList = tmpLinesList[nK];
                double dPreAng = 99999;
                double dAng2 = 99999;
                int nSample = 1;
                fLength = 0;

                Point1 = EmpLineList[0];
                LineList.Add(Point1);
                for (int j = 1; j < EmpLineList.Count; j++)
                {
                    int i;
                    // i is j modulo SampleSize; a point is sampled when the remainder is 0 or when
                    // it is the chain's last point.
                    Math.DivRem(j, SampleSize, out i);
                    if (i == 0 || j == EmpLineList.Count - 1)
                    {
                        // dAng2 is -(dx/dy) of the segment from the previous sample, the slope of
                        // a line at right angles to it, and the angle between two such
                        // perpendiculars equals the angle between the segments. A segment whose
                        // ends have equal Y would divide by zero, so it gets 99999 instead.
                        Point2 = EmpLineList[j];

                        // 計算與上個採樣點連線角度是否轉折
                        if (Point1.Y.Equals(Point2.Y))
                            dAng2 = 99999;
                        else
                            dAng2 = -(Point1.X - Point2.X) / (Point1.Y - Point2.Y);

                        // The first sampled segment adds nothing unless it already reaches the
                        // end, as in a two-point chain, which then becomes exactly its two ends.
                        // dPreAng stays 99999 until a turn is recorded, so the second segment is
                        // compared against that value.
                        if (nSample == 1 && j == EmpLineList.Count - 1)
                        {
                            LineList.Add(Point2);
                        }
                        else if (nSample > 1)
                        {
                            // Gives the angle between the reference direction and the current
                            // segment, from the tangent-difference formula, within -90 to 90
                            // degrees. Example: two slopes of 99999 give 0, so no turn. Slopes 1
                            // and -1 make the denominator 0; the double division then gives
                            // infinity, atan gives 90, and a vertex is kept.
                            dAng = Math.Atan((dPreAng - dAng2) / (1 + dPreAng * dAng2)) * (180 / Math.PI); // 兩條線夾角
                            if (dAng > 90)
                            {
                                dAng -= 180;
                            }
                            if (dAng < -90)
                            {
                                dAng += 180;
                            }
                            dAng = Math.Abs(dAng);
                            // A turn above 5 degrees keeps Point1, the sample shared by the
                            // previous and current segments, and makes the current segment the new
                            // reference. A straight run therefore collapses to its two ends.
                            if (dAng > 5)
                            {
                                LineList.Add(Point1);
                                dPreAng = dAng2;
                            }
                            if (j == EmpLineList.Count - 1)
                                LineList.Add(Point2);
                        }
                        // fLength sums the lengths between consecutive samples, whether or not
                        // they were kept as vertices.
                        fLength += CommonLib.GeoMath.PointsDistance(Point1, Point2);
                        Point1 = Point2;
                        nSample++;
                    }
                }
                // Chains whose sampled length is 3 or less are dropped, which can leave a junction
                // with fewer branch ends; CheckBranchNumAfter deals with that.
                if (fLength > 3.0f)
                    LinesList.Add(LineList);
            }
            // tmpLinesList is emptied here, so the integer chains exist only between the tracing
            // in SkeletonToVector and this call.
            tmpLinesList.Clear();
        }

        // 檢查交點是否很近，若中間沒有像素連接，則合併交點
        private void CheckNearIntersectPoints()
        {
            Point Inter1, Inter2;
            Point InterNew = new Point(0, 0);
            float fLength;
            bool bL;
            // iRepeateTimes is the merge distance. Passes run with 3, 6, 9 and finally 12, and the
            // method ends only after a pass at 12 finds no pair closer than that by
            // PointsDistance.
            int iRepeateTimes = 3;

            bL = true;

            while (bL)
            {
                bL = false;
                // Only the first close pair found is merged per scan. Both loops then break and
                // the scan restarts from the beginning, so indices stay valid after the RemoveAt
                // below.
                for (int k = 0; k < IntersectList.Count; k++)
                {
                    Inter1 = IntersectList[k].InterPoint;
                    for (int j = k + 1; j < IntersectList.Count; j++)
                    {
                        Inter2 = IntersectList[j].InterPoint;

                        fLength = CommonLib.GeoMath.PointsDistance(Inter1, Inter2);

                        if (fLength < iRepeateTimes)
                        {
                            // The merged junction sits at the integer midpoint. Example: (5,5) and
                            // (6,8) give (5,6).
                            InterNew.X = (Inter1.X + Inter2.X) / 2;
                            InterNew.Y = (Inter1.Y + Inter2.Y) / 2;

                            int m;
                            List<int> RepeatNum = new List<int>();
                            for (m = 0; m < tmpLinesList.Count; m++)
                            {
                                List<Point> LineList = new List<Point>();
                                // LineList is the very list stored in tmpLinesList, so writing its
                                // ends below changes the stored chain.
                                LineList = tmpLinesList[m];

                                Point initialP = LineList[0];
                                Point endP = LineList[LineList.Count - 1];
                                // A chain running between the two junctions is one of two kinds.
                                // If its PolylineLength is within 5 of their distance, it is the
                                // short link between them and is queued for removal. Otherwise it
                                // is a longer detour, and both its ends move to the midpoint, so
                                // it becomes a closed loop on the merged junction.
                                if ((initialP.Equals(Inter1) && endP.Equals(Inter2))
                                    || (initialP.Equals(Inter2) && endP.Equals(Inter1)))
                                {
                                    if (Math.Abs(CommonLib.GeoMath.PolylineLength(LineList) - fLength) < 5.0)  // 5 像素差異
                                    {
                                        RepeatNum.Add(m);
                                    }
                                    else
                                    {
                                        LineList[0] = InterNew;
                                        LineList[LineList.Count - 1] = InterNew;
                                    }
                                }
                                else
                                {
                                    // Any other chain ending on either junction is re-attached to
                                    // the midpoint at that end.
                                    if (initialP.Equals(Inter1) || initialP.Equals(Inter2))
                                    {
                                        LineList[0] = InterNew;
                                    }
                                    if (endP.Equals(Inter1) || endP.Equals(Inter2))
                                    {
                                        LineList[LineList.Count - 1] = InterNew;
                                    }
                                }
                            }
                            // Junction k takes the midpoint and j is removed. The BranchNum
                            // written here ends as 5 minus the removed links (5, 4 or 3 for 0, 1
                            // or 2). CheckBranchNumAfter overwrites it with a count from LinesList
                            // before it is read again.
                            IntersectList[k].InterPoint = InterNew;
                            IntersectList[k].BranchNum = 4;

                            IntersectList.RemoveAt(j);

                            if (RepeatNum.Count >= 0)
                            {
                                IntersectList[k].BranchNum -= (RepeatNum.Count - 1);
                                for (int w = 0; w < RepeatNum.Count; w++)
                                {
                                    // RepeatNum holds ascending indices, so each earlier removal
                                    // shifts the later ones down by one; subtracting w
                                    // compensates.
                                    tmpLinesList.RemoveAt(RepeatNum[w] - w);
                                }
                            }

                            bL = true;
                            break;
                        }
                    }
                    if (bL)
                        break;
                }
                if (!bL)
                {
                    // A pass with no merge widens the distance by 3 and scans again, until a pass
                    // at 10 or more has found nothing.
                    if (iRepeateTimes >= 10)
                        break;
                    iRepeateTimes += 3;
                    bL = true;
                }
            }
        }

        // 檢查交點分支點數量 (去除不足三線相交點)
        private void CheckBranchNumBefore()
        {
            // Collects the indices of junctions to drop in ascending order; they are removed after
            // the loop so the loop's indexing is not disturbed.
            List<int> ListRemoveTag = new List<int>();
            Point InterPoint;
            for (int i = 0; i < IntersectList.Count; i++)
            {
                InterPoint = IntersectList[i].InterPoint;
                // 若分支數量不足三條，表示是一條線中不該出現的交叉點(端點位置)需修正
                if (IntersectList[i].BranchNum < 3)
                {
                    // A junction with exactly two branches is just a point on one stroke, so the
                    // first two chains that start or end on it are joined into one running through
                    // it. Junctions with 0 or 1 branch are only dropped, and their chains are left
                    // as they are.
                    if (IntersectList[i].BranchNum == 2)
                    {
                        int j, k;
                        j = -1;
                        k = -1;
                        for (int m = 0; m < tmpLinesList.Count; m++)
                        {
                            List<Point> LineList = tmpLinesList[m];
                            if ((LineList[0].Equals(InterPoint)) || (LineList[LineList.Count - 1].Equals(InterPoint)))
                            {
                                if (j == -1)
                                {
                                    j = m;
                                    // k records which end of the first chain touches the junction:
                                    // 0 for its start, otherwise its last index. Points from the
                                    // second chain are then added at that end.
                                    if (LineList[0].Equals(InterPoint))
                                    {
                                        k = 0;
                                    }
                                    else
                                    {
                                        k = LineList.Count - 1;
                                    }
                                }
                                else
                                {
                                    bool bLast = false;
                                    if (LineList[LineList.Count - 1].Equals(InterPoint))
                                    {
                                        bLast = true;
                                    }
                                    if (bLast)
                                    {
                                        // The second chain's points are copied in the order of
                                        // moving away from the junction, skipping the junction
                                        // itself. Example: with first chain [J, a1] and second
                                        // chain [b2, b1, J], k is 0, so each copied point is
                                        // inserted at the front, giving [b2, b1, J, a1].
                                        for (int n = LineList.Count - 2; n >= 0; n--)
                                        {
                                            Point p = LineList[n];

                                            if (k == 0)
                                            {
                                                tmpLinesList[j].Insert(0, p);
                                            }
                                            else
                                            {
                                                tmpLinesList[j].Add(p);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Here the second chain starts at J, so b1, b2 and so on
                                        // are copied from index 1 on. When k is the last index
                                        // they are appended, giving [... a1, J, b1, b2].
                                        for (int n = 1; n < LineList.Count; n++)
                                        {
                                            Point p = LineList[n];
                                            if (k == 0)
                                            {
                                                tmpLinesList[j].Insert(0, p);
                                            }
                                            else
                                            {
                                                tmpLinesList[j].Add(p);
                                            }
                                        }
                                    }
                                    // The second chain is removed and the search stops, so only
                                    // the first two matching chains are joined even if more chains
                                    // touch this point.
                                    tmpLinesList.RemoveAt(m);
                                    break;
                                }
                            }
                        }
                    }
                    // 若分支數量不足3條，則刪除此交點於交點集合中
                    ListRemoveTag.Add(i);
                }
            }

            for (int i = 0; i < ListRemoveTag.Count; i++)
            {
                // Subtracting i offsets the shift caused by the removals already made.
                IntersectList.RemoveAt(ListRemoveTag[i] - i);
            }
        }

        // 檢查交點分支點數量 (去除不足三線相交點)
        private void CheckBranchNumAfter()
        {
            List<int> ListRemoveTag = new List<int>();
            PointF InterPoint;
            int nCount;

            for (int i = 0; i < IntersectList.Count; i++)
            {
                InterPoint = IntersectList[i].InterPoint;
                nCount = 0;

                // Counts chain ends equal to the junction position; a loop whose both ends sit on
                // the junction counts twice. The PointF ends come from integer chain points that
                // RearrangeList always keeps, so exact equality works.
                for (int n = 0; n < LinesList.Count; n++)
                {
                    List<PointF> LineList = LinesList[n];
                    if (InterPoint.Equals(LineList[0]))
                    {
                        nCount++;
                    }
                    if (InterPoint.Equals(LineList[LineList.Count - 1]))
                    {
                        nCount++;
                    }
                }

                // BranchNum is replaced by this count, so values set earlier, including those from
                // CheckNearIntersectPoints, do not survive.
                IntersectList[i].BranchNum = nCount;
                // 若分支數量不足三條，表示是一條線中不該出現的交叉點
                if (IntersectList[i].BranchNum < 3)
                {
                    // Same joining of two branches as in CheckBranchNumBefore, now on the
                    // simplified PointF lines.
                    if (IntersectList[i].BranchNum == 2)
                    {
                        int j, k;
                        j = -1;
                        k = -1;
                        for (int m = 0; m < LinesList.Count; m++)
                        {
                            List<PointF> LineList = LinesList[m];
                            if ((LineList[0].Equals(InterPoint)) || (LineList[LineList.Count - 1].Equals(InterPoint)))
                            {
                                if (j == -1)
                                {
                                    j = m;
                                    if (LineList[0].Equals(InterPoint))
                                    {
                                        k = 0;
                                    }
                                    else
                                    {
                                        k = LineList.Count - 1;
                                    }
                                }
                                else
                                {
                                    bool bLast = false;
                                    if (LineList[LineList.Count - 1].Equals(InterPoint))
                                    {
                                        bLast = true;
                                    }
                                    if (bLast)
                                    {
                                        for (int n = LineList.Count - 2; n >= 0; n--)
                                        {
                                            PointF p = LineList[n];

                                            if (k == 0)
                                            {
                                                LinesList[j].Insert(0, p);
                                            }
                                            else
                                            {
                                                LinesList[j].Add(p);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        for (int n = 1; n < LineList.Count; n++)
                                        {
                                            PointF p = LineList[n];
                                            if (k == 0)
                                            {
                                                LinesList[j].Insert(0, p);
                                            }
                                            else
                                            {
                                                LinesList[j].Add(p);
                                            }
                                        }
                                    }

                                    LinesList.RemoveAt(m);
                                    break;
                                }
                            }
                        }
                    }
                    // 若分支數量不足3條，則刪除此交點於交點集合中
                    ListRemoveTag.Add(i);
                }
            }

            for (int i = 0; i < ListRemoveTag.Count; i++)
            {
                IntersectList.RemoveAt(ListRemoveTag[i] - i);
            }
        }

        // 交點搜尋一條連線 Input: 交叉點座標 起頭Xn，Yn座標
        private void ChainPoints(List<Point> LineList, int InterX, int InterY, int StartX, int StartY)
        {
            int i, j, k, m;

            Point NextPoint, TmpPoint, PrePoint;
            Point FirstPoint = new Point(0, 0);

            int tmp;
            int NoBlackNum = 0;
            int NoXTmp, NoYTmp;

            bool bIsEnd = false;
            bool bIsLast = false;

            // Follows one branch from the junction (InterX, InterY) through the stroke pixel
            // (StartX, StartY). It stops when it meets another junction, closes back onto its own
            // junction, or runs out of stroke. A result of (0,0) from SearchFirstNeighbour means
            // no usable next pixel, and LineList is then left empty.
            TmpPoint = SearchFirstNeighbour(InterX, InterY, StartX, StartY);
            if ((TmpPoint.X == 0) && (TmpPoint.Y == 0))
            {
                return;
            }

            // A non-empty chain starts with the junction, then the start pixel, then the pixel
            // found next; each stroke pixel is relabelled 9 as it is taken.
            NextPoint = new Point(InterX, InterY);
            LineList.Add(NextPoint);
            NextPoint = new Point(StartX, StartY);
            LineList.Add(NextPoint);
            nTempImg[StartX, StartY] = 9;

            NextPoint = TmpPoint;
            LineList.Add(NextPoint);

            // The next pixel is itself another junction, so the branch is only these three points,
            // and the far junction gets its branch counted.
            if (nTempImg[NextPoint.X, NextPoint.Y] == 2)
            {
                BranchNumAddOne(NextPoint);
                return;
            }

            nTempImg[NextPoint.X, NextPoint.Y] = 9;
            PrePoint = NextPoint;

            while (!bIsEnd)
            {
                // Each candidate's score includes its own 1, so it is at least -7. If NoBlackNum
                // is still -9 after the scan, no stroke neighbour was left.
                NoBlackNum = -9;

                for (i = -1; i <= 1; i++)
                {
                    for (j = -1; j <= 1; j++)
                    {
                        NoXTmp = NextPoint.X + i;
                        NoYTmp = NextPoint.Y + j;

                        // Scores a stroke neighbour: +1 for each 1 and -1 for each 9 in its 3×3
                        // block, itself included. Pixels leading into untraced stroke thus beat
                        // pixels hugging the traced path. Example: the candidate, one more 1 and
                        // two 9s score 1 + 1 - 2 = 0.
                        if (nTempImg[NoXTmp, NoYTmp] == 1)
                        {
                            bool bIsBranch = false;
                            tmp = 0;
                            for (k = -1; k <= 1; k++)
                            {
                                for (m = -1; m <= 1; m++)
                                {
                                    if (nTempImg[NoXTmp + k, NoYTmp + m] == 2)
                                    {
                                        bIsBranch = true;

                                        // A junction in the candidate's block that is the starting
                                        // junction ends the chain as a loop only when the chain
                                        // already has more than 20 points. Before that, it only
                                        // lowers the candidate's score by 1.
                                        if (InterX == (NoXTmp + k) && InterY == (NoYTmp + m))
                                        {
                                            if (LineList.Count > 20)
                                            {
                                                NextPoint = new Point(NoXTmp, NoYTmp);
                                                LineList.Add(NextPoint);
                                                nTempImg[NextPoint.X, NextPoint.Y] = 9;

                                                NextPoint = new Point(NoXTmp + k, NoYTmp + m);
                                                LineList.Add(NextPoint);

                                                // The starting junction is counted again here for
                                                // the loop's return end; SkeletonToVector counts the
                                                // outgoing end.
                                                BranchNumAddOne(NextPoint);

                                                // 找到端點時抹除周邊所有像素
                                                for (k = -1; k <= 1; k++)
                                                {
                                                    for (m = -1; m <= 1; m++)
                                                    {
                                                        // Leftover stroke pixels around the previous point
                                                        // are relabelled 9 so they are not traced later as a
                                                        // separate stroke.
                                                        if (nTempImg[PrePoint.X + k, PrePoint.Y + m] == 1)
                                                        {
                                                            nTempImg[PrePoint.X + k, PrePoint.Y + m] = 9;
                                                        }
                                                    }
                                                }

                                                return;
                                            }
                                            else
                                            {
                                                tmp--;
                                            }
                                        }
                                        else
                                        {
                                            // Another junction near the candidate ends the chain
                                            // there. The candidate is added as a bridge only when
                                            // the junction is not already next to the current
                                            // point, so consecutive chain points stay 8-adjacent.
                                            if ((Math.Abs(NoXTmp + k - NextPoint.X) > 1) || (Math.Abs(NoYTmp + m - NextPoint.Y) > 1))
                                            {
                                                NextPoint = new Point(NoXTmp, NoYTmp);
                                                LineList.Add(NextPoint);
                                                nTempImg[NextPoint.X, NextPoint.Y] = 9;
                                            }
                                            NextPoint = new Point(NoXTmp + k, NoYTmp + m);
                                            LineList.Add(NextPoint);

                                            BranchNumAddOne(NextPoint);

                                            // 找到端點時抹除周邊所有像素
                                            for (k = -1; k <= 1; k++)
                                            {
                                                for (m = -1; m <= 1; m++)
                                                {
                                                    // Clears leftover 1s around the previous point, but
                                                    // only in cells whose column and row both differ
                                                    // from the candidate's.
                                                    if (PrePoint.X + k != NoXTmp && PrePoint.Y + m != NoYTmp && nTempImg[PrePoint.X + k, PrePoint.Y + m] == 1)
                                                    {
                                                        nTempImg[PrePoint.X + k, PrePoint.Y + m] = 9;
                                                    }
                                                }
                                            }

                                            return;
                                        }
                                    }

                                    else if (nTempImg[NoXTmp + k, NoYTmp + m] == 1)
                                    {
                                        tmp++;
                                    }
                                    else if (nTempImg[NoXTmp + k, NoYTmp + m] == 9)
                                    {
                                        tmp--;
                                    }
                                }
                            }
                            // The highest score wins. On a tie, the newer candidate replaces the
                            // current choice only when that choice touches a junction, so ties
                            // favour pixels away from junctions. The first candidate always wins,
                            // since any score beats -9.
                            if (tmp > NoBlackNum)
                            {
                                FirstPoint = new Point(NoXTmp, NoYTmp);
                                NoBlackNum = tmp;
                                bIsLast = bIsBranch;
                            }
                            else if (tmp == NoBlackNum)
                            {
                                if (bIsLast)
                                {
                                    FirstPoint = new Point(NoXTmp, NoYTmp);
                                    bIsLast = bIsBranch;
                                }
                            }
                        }
                        else if (nTempImg[NoXTmp, NoYTmp] == 2)
                        {
                            // A junction directly next to the current point, other than the
                            // starting one, ends the chain at once, even if candidates were
                            // already scored in this scan.
                            if ((InterX != NoXTmp) || (InterY != NoYTmp))
                            {
                                NextPoint = new Point(NoXTmp, NoYTmp);
                                LineList.Add(NextPoint);
                                BranchNumAddOne(NextPoint);
                                return;
                            }
                        }
                    }
                }
                if (NoBlackNum != -9)
                {
                    NextPoint = FirstPoint; // 取最後連接線中最右(nIJ最大者)

                    // 找下個連接點
                    LineList.Add(NextPoint);
                    nTempImg[NextPoint.X, NextPoint.Y] = 9;
                    PrePoint = FirstPoint;

                    // Side pixels along the traced path are relabelled 9 so the walk does not come
                    // back through them. The first step clears around TmpPoint (the pixel after
                    // the start) and then zeroes it, and the next step clears nothing. From the
                    // sixth point on, the block around the point two places behind the newest is
                    // cleared. Nothing is cleared when that block contains a junction, so the way
                    // into the junction stays open.
                    if (TmpPoint.X != 0 || TmpPoint.Y != 0 || LineList.Count > 5)
                    {
                        bool bL;
                        bL = true;
                        if (LineList.Count > 5)
                        {
                            NoXTmp = LineList[LineList.Count - 3].X;
                            NoYTmp = LineList[LineList.Count - 3].Y;
                        }
                        else
                        {
                            NoXTmp = TmpPoint.X;
                            NoYTmp = TmpPoint.Y;
                            TmpPoint = new Point(0, 0);
                        }

                        // 檢查是否結束連線
                        for (i = -1; i <= 1; i++)
                        {
                            for (j = -1; j <= 1; j++)
                            {
                                if (nTempImg[NoXTmp + i, NoYTmp + j] == 2)
                                {
                                    bL = false;
                                    break;
                                }
                            }
                            if (!bL)
                            {
                                break;
                            }
                        }

                        if (bL)
                        {
                            for (i = -1; i <= 1; i++)
                            {
                                for (j = -1; j <= 1; j++)
                                {
                                    if (nTempImg[NoXTmp + i, NoYTmp + j] == 1)
                                    {
                                        nTempImg[NoXTmp + i, NoYTmp + j] = 9;//nTempImg[NoXTmp + i, NoYTmp + j] = 9 表示連接上了.去除線條的時候會消除連串線條後面的

                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // At a dead end, the chain is reversed so it starts at the free end and
                    // finishes on the starting junction. Chains that reach a junction stay
                    // junction-first.
                    LineList.Reverse();
                    return;
                }
            }
        }

        //找到交點後有點端點或其他交點(尋找一條線的端點或下一個交點)
        private Point SearchFirstNeighbour(int InterX, int InterY, int StartX, int StartY)
        {
            int i1, j1, i2, j2, tmp;
            // Picks the pixel to take after the start pixel, returning as soon as it meets another
            // junction. Otherwise it returns the stroke neighbour of Start with the most stroke
            // neighbours outside the starting junction's 3×3 block. tmpMax starts at 0, so a
            // candidate scoring 0 is never chosen, and (0,0) comes back when all score 0.
            int tmpMax = 0;
            bool bL;
            int NoXTmp, NoYTmp;
            //nTempImg 中
            //= 0 : 空白 = 1: 黑白 = 2: 交叉點
            Point FirstPoint = new Point(0, 0);

            //一個像素越多鄰近黑點則越外圍
            // ┌     ┐
            // │ 8 1 2│  19格
            // │ 7 0 3│  09格
            // │ 6 5 4│  ---------
            // └     ┘  權重順序
            //沒有包含中心點
            for (i1 = -1; i1 <= 1; i1++)
            {
                for (j1 = -1; j1 <= 1; j1++)
                {
                    //排除中心點
                    if ((i1 != 0) || (j1 != 0))
                    {
                        bL = true;
                        // 定位目前查詢位置
                        NoXTmp = StartX + i1;
                        NoYTmp = StartY + j1;
                        tmp = 0;
                        //目前查詢位置為黑線點
                        if (nTempImg[NoXTmp, NoYTmp] == 1)
                        {
                            for (i2 = -1; i2 <= 1; i2++)
                            {
                                for (j2 = -1; j2 <= 1; j2++)
                                {
                                    if (i2 != 0 || j2 != 0)//排除中心點
                                    {
                                        if (nTempImg[NoXTmp + i2, NoYTmp + j2] == 2)//目前查詢位置旁邊有交叉點
                                        {

                                            // Which junction the inner scan meets first decides
                                            // the outcome: meeting the starting one first drops
                                            // the candidate, while meeting another first returns
                                            // at once.
                                            if (InterX == (NoXTmp + i2) && InterY == (NoYTmp + j2))//旁邊是起始交叉點 防止斷線時往回查
                                            {
                                                bL = false;
                                                tmp = 0;
                                                break;
                                            }
                                            //交叉點的周圍
                                            else if ((Math.Abs(NoXTmp + i2 - StartX) <= 1) && (Math.Abs(NoYTmp + j2 - StartY) <= 1))
                                            {
                                                // A junction touching both the candidate and Start
                                                // is returned itself; for one farther from Start,
                                                // the candidate leading to it is returned.
                                                FirstPoint = new Point(NoXTmp + i2, NoYTmp + j2);
                                            }
                                            else
                                            {
                                                FirstPoint = new Point(NoXTmp, NoYTmp);
                                            }

                                            return FirstPoint;//返回交叉點的周圍
                                        }

                                        else if (nTempImg[NoXTmp + i2, NoYTmp + j2] == 1)//去除交點重想的影響
                                        {
                                            // Stroke pixels next to the starting junction are not
                                            // counted, so a candidate lying along the junction
                                            // scores lower than one leading away.
                                            if ((Math.Abs(NoXTmp + i2 - InterX) > 1) || (Math.Abs(NoYTmp + j2 - InterY) > 1))//排除以交叉點為中心的九宮格
                                            {
                                                tmp += 1;
                                            }
                                        }
                                    }
                                }
                                if (!bL)
                                {
                                    break;
                                }
                            }

                        }
                        else if (nTempImg[NoXTmp, NoYTmp] == 2)//目前查詢位置為交叉點
                        {
                            if ((InterX != NoXTmp) || (InterY != NoYTmp))//不是起始交叉點 則回傳交叉點
                            {
                                FirstPoint = new Point(NoXTmp, NoYTmp);
                                return FirstPoint;
                            }
                        }
                        // Strict comparison keeps the first best candidate in scan order (i1
                        // outer, j1 inner).
                        if (tmp > tmpMax)
                        {
                            FirstPoint = new Point(NoXTmp, NoYTmp);
                            tmpMax = tmp;
                        }
                    }
                }
            }
            return FirstPoint;//回傳連接到交叉點處的最大黑點坐標
        }

        // 搜尋到交叉點，交叉點分支數量增一
        private void BranchNumAddOne(Point IntersectPoint)
        {
            // Only the first junction at that exact position is incremented; a point matching no
            // junction changes nothing.
            for (int i = 0; i < IntersectList.Count; i++)
            {
                if (IntersectPoint.Equals(IntersectList[i].InterPoint))
                {
                    IntersectList[i].BranchNum += 1;
                    break;
                }
            }
        }

        // 以第一個找到的點搜索一條連續的點線條
        private bool ChainAllPoints(List<Point> LineList)
        {
            int i, j, k, m, n;
            Point NextPoint;
            Point FirstPoint = new Point(0, 0);
            int tmp;
            int NoBlackNum = 0;

            int FirstX = 0, FirstY = 0;
            bool bIsEnd = false;
            bool bNewLine = false;

            // Scans column by column for the first pixel still labelled 1, and FirstX and FirstY
            // remember it so the chain can later be grown from its other side. With none left, the
            // method returns false and LineList stays empty.
            for (i = 0; i < ImgWidth; i++)
            {
                for (j = 0; j < ImgHeight; j++)
                {
                    if (nTempImg[i, j] == 1)
                    {
                        FirstPoint.X = i;
                        FirstPoint.Y = j;
                        FirstX = i;
                        FirstY = j;
                        bIsEnd = true;
                        bNewLine = true;
                        break;
                    }
                }
                if (bIsEnd)
                    break;
            }

            if (bIsEnd)
            {
                NextPoint = FirstPoint;
                LineList.Add(NextPoint);
                nTempImg[NextPoint.X, NextPoint.Y] = 9;
                bIsEnd = false;
                while (!bIsEnd)
                {
                    NoBlackNum = -9;
                    for (i = -1; i <= 1; i++)
                    {
                        for (j = -1; j <= 1; j++)
                        {
                            m = NextPoint.X + i;
                            n = NextPoint.Y + j;

                            // Uses the same score as ChainPoints (+1 per 1, -1 per 9 in the 3×3
                            // block) but with no junction handling; on a tie, the first candidate
                            // found is kept.
                            if (nTempImg[m, n] == 1)
                            {
                                tmp = 0;
                                for (k = -1; k <= 1; k++)
                                {
                                    for (int w = -1; w <= 1; w++)
                                    {
                                        if (nTempImg[m + k, n + w] == 1)
                                        {
                                            tmp++;
                                        }
                                        else if (nTempImg[m + k, n + w] == 9)
                                        {
                                            tmp--;
                                        }
                                    }
                                }
                                if (tmp > NoBlackNum)
                                {
                                    FirstPoint = new Point(m, n);
                                    NoBlackNum = tmp;
                                }
                            }
                        }
                    }
                    if (NoBlackNum != -9)
                    {
                        NextPoint = FirstPoint; // 取最後連接線中最右(nIJ最大者)

                        // 找下個連接點
                        LineList.Add(NextPoint);
                        nTempImg[NextPoint.X, NextPoint.Y] = 9;
                    }
                    else
                    {
                        // At a dead end, a 1 still beside the first pixel means the start lay
                        // inside a stroke. The chain is then reversed and continues from that
                        // pixel, growing the other way. Example: starting at s and walking to [s,
                        // a, b], with c beside s, the chain becomes [b, a, s, c] and the walk goes
                        // on from c.
                        bIsEnd = true;
                        // 搜尋真正上一個非9的點(連串線條最後面被消除的點)
                        for (i = -1; i <= 1; i++)
                        {
                            for (j = -1; j <= 1; j++)
                            {
                                m = FirstX + i;
                                n = FirstY + j;
                                if (nTempImg[m, n] == 1)
                                {
                                    FirstPoint.X = m;
                                    FirstPoint.Y = n;
                                    bIsEnd = false;
                                    break;
                                }
                            }
                            if (!bIsEnd)
                            {
                                //取得正確線條開頭，並將線條顛倒
                                LineList.Reverse();
                                NextPoint = FirstPoint;
                                LineList.Add(NextPoint);
                                nTempImg[NextPoint.X, NextPoint.Y] = 9;
                                break;
                            }
                        }
                        if (bIsEnd)
                        {
                            // A chain was produced, so true is returned even if it holds one
                            // point; SkeletonToVector keeps only chains with two or more points.
                            return bNewLine;
                        }
                    }
                }
            }

            return bNewLine;
        }
    }


}
