/*
 * Static helpers for vector paths and bitmaps: point equality within a tolerance, a containment
 * comparison of two integer lists, byte-level cropping and padding of bitmaps, and arithmetic on
 * path positions written as a control-point index plus a Bezier fraction. Paths are flat
 * control-point lists in which each cubic segment starts at a multiple of 3 and shares its last
 * point with the next segment's first. funBetweenTwoDrawPoint, funGetPointFromPOS and
 * GetDrawPosition produce or consume that position encoding, and PointOfFraction evaluates a curve
 * at a fraction. Corner detection runs through GetAngle180, the angle at the middle of three
 * points. Corners are marked by setting CornerType to 3, on control-point joints, on a flattened
 * polyline or on a stitch list, and CornerCheck snaps polyline corners back onto the nearest
 * segment end.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using CommonLib;

namespace PicStitch
{
    public partial class clsFunction
    {
        #region 路徑解析演算法.

        /// <summary>
        /// The tolerance is inclusive: points exactly d apart by GetTwoPointDistance count as the
        /// same, and d = 0 demands an exact match.
        /// </summary>
        internal static bool IsTheSamePoint(PointF P1, PointF P2, double d)
        {
            if (GetTwoPointDistance(P1, P2) <= d)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Equality is decided on formatted text in the current culture, so the format acts as a
        /// rounding tolerance. With "0.00", 1.004 and 1.001 both give "1.00" and match, while 1.004
        /// and 1.006 give "1.00" and "1.01" and do not. The default empty format uses the general
        /// format, which is close to exact comparison.
        /// </summary>
        internal static bool IsTheSamePoint(PointF P1, PointF P2, string format = "")
        {
            if (P1.X.ToString(format) == P2.X.ToString(format) && P1.Y.ToString(format) == P2.Y.ToString(format))
                return true;
            else
                return false;
        }

        /// <summary>
        /// This is the same text-based test as the PointF overload, applied to the ControlPoint x
        /// and y members; a format must be passed here.
        /// </summary>
        internal static bool IsTheSamePoint(ControlPoint P1, ControlPoint P2, string format)
        {
            if (P1.x.ToString(format) == P2.x.ToString(format) && P1.y.ToString(format) == P2.y.ToString(format))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Counts how many List1 elements have at least one equal element in List2, then classifies
        /// the result. -1 means nothing shared; 0 means all of List1 was found and the lengths are
        /// equal; 1 means all of List1 was found and List2 is longer; 2 means the count equals
        /// List2.Count and List1 is longer; 3 means partial overlap. Example: {1,2,3} against {2,3}
        /// gives count 2, so 2; {1,2} against {2,5} gives 3. Duplicates in List1 each count, so
        /// {2,2,2} against {2} takes the first branch with neither length test true and stays -1.
        /// </summary>
        internal static int funCompareList(List<int> List1, List<int> List2)
        {
            try
            {
                int rtn = -1;
                int count = 0;
                for (int int1 = 0; int1 < List1.Count; int1++)
                {
                    for (int int2 = 0; int2 < List2.Count; int2++)
                    {
                        if (List1[int1] == List2[int2])
                        {
                            count += 1;
                            // Stopping at the first match keeps duplicates in List2 from counting
                            // one List1 element more than once.
                            break;
                        }
                    }
                }
                // A zero count only sets -1 for now. An empty List1 still enters the next test,
                // since 0 equals its Count: two empty lists give 0, and an empty List1 against a
                // non-empty List2 gives 1.
                if (count == 0) rtn = -1; //不一樣
                if (count == List1.Count)
                {
                    if (List1.Count == List2.Count) rtn = 0; //值和數量都一樣
                    if (List1.Count < List2.Count) rtn = 1; //list2包含list1
                }
                else if (count == List2.Count && List1.Count > List2.Count)
                {
                    rtn = 2; //list1包含list2
                }
                else if (count > 0) rtn = 3;
                return rtn;
            }
            catch
            {
                return -1;
            }
        }



        #region Image

        //取得圖素格式的 byte 大小
        internal static int GetPixelInfoSize(PixelFormat format)
        {
            // Returns bytes per pixel for the formats the crop and expand routines can walk. Any
            // other format throws, and those callers catch it and return the source bitmap.
            switch (format)
            {
                case PixelFormat.Format24bppRgb:
                    return 3;
                case PixelFormat.Format32bppRgb:
                case PixelFormat.Format32bppArgb:
                    return 4;
                case PixelFormat.Format8bppIndexed://1 byte
                    return 1;
                default:
                    throw new ApplicationException("Only 32bit colors supported now");
            }
        }

        //裁剪圖片
        internal static Bitmap CroppedBitmap(Bitmap srcImage, int StartX, int StartY, int Width, int Height)
        {
            // Declared outside the try so the catch can release the lock if anything after
            // LockBits fails.
            BitmapData srcData = null;
            try
            {
                int srcWidth = srcImage.Width, srcH = srcImage.Height;
                PixelFormat srcFormat = srcImage.PixelFormat;
                int pixelByteSize = GetPixelInfoSize(srcFormat);
                Rectangle srcRect = new Rectangle(0, 0, srcWidth, srcH);

                //將 Bitmap 鎖定到系統記憶體中
                srcData = srcImage.LockBits(new Rectangle(0, 0, srcWidth, srcH), ImageLockMode.ReadOnly, srcFormat);

                //建立 Bitmap 點陣列.
                int Length = srcData.Stride * srcData.Height;   //整個bitmap的比素數
                byte[] bytes = new byte[Length];               //整個bitmap會使用到的矩陣
                // Copies the whole locked source buffer, row padding included, so offsets below
                // step by the source Stride rather than by Width times the pixel size.
                System.Runtime.InteropServices.Marshal.Copy(srcData.Scan0, bytes, 0, Length);

                //放置圖片矩陣
                // Rows are laid out with the new bitmap's stride, the row bytes rounded up to a
                // multiple of 4, so the buffer can be copied into it in one block.
                int newStride = (Width * pixelByteSize + 3) / 4 * 4;
                // The new buffer starts zeroed; only Width * pixelByteSize bytes per row are
                // written, so any row padding stays zero.
                byte[] ExtendedImage = new byte[newStride * Height];

                //設定圖片矩陣值
                for (int y = 0; y < Height; y++)
                {
                    for (int x = 0; x < Width * pixelByteSize; x += pixelByteSize)
                    {
                        // Byte offset of the source pixel at column StartX plus x / pixelByteSize,
                        // row StartY plus y. Example: 24bpp, stride 300, StartX 10 and StartY 5
                        // put the first copied byte at 5*300 + 10*3 = 1530. A rectangle reaching
                        // past the source makes this index leave the buffer, and the catch then
                        // returns srcImage.
                        int OriginalImagePos = (StartY * srcData.Stride) + (y * srcData.Stride) + (StartX * pixelByteSize) + x;
                        int NewImagePos = (y * newStride) + x;

                        // ARGB 四個矩陣值 A->透明度、B->顏色-藍、 G->顏色-綠、 R->顏色-紅
                        for (int b = 0; b < pixelByteSize; b++)
                        {
                            // Bytes are copied verbatim in memory order, so every channel of any
                            // format listed in GetPixelInfoSize is carried over unchanged.
                            ExtendedImage[NewImagePos + b] = bytes[OriginalImagePos + b];
                        }
                    }
                }

                // 建立新的圖片(新整理過)
                Bitmap NewBitmap = new Bitmap(Width, Height, srcFormat);
                // The new bitmap is locked write-only in the source format, so its memory layout
                // matches the buffer built above.
                BitmapData NewImageData = NewBitmap.LockBits(new Rectangle(0, 0, Width, Height), ImageLockMode.WriteOnly, srcFormat);
                System.Runtime.InteropServices.Marshal.Copy(ExtendedImage, 0, NewImageData.Scan0, ExtendedImage.Length);
                //非同步解除對於Bitmap影像的記憶體鎖定
                srcImage.UnlockBits(srcData);
                // Cleared right after unlocking so the catch cannot unlock the same data a second
                // time.
                srcData = null;
                NewBitmap.UnlockBits(NewImageData);

                // On success the caller gets a new Bitmap separate from srcImage. On failure the
                // very same srcImage object comes back, so disposing the result may also dispose
                // the source.
                return NewBitmap;
            }
            catch
            {
                if (srcData != null)
                    srcImage.UnlockBits(srcData);
                return srcImage;
            }

        }

        //擴張圖片
        internal static Bitmap ExpandBitmap(Bitmap srcImage, int EnlargeSize, Color fillC)
        {
            // Declared outside the try for the same reason as in CroppedBitmap: the catch unlocks
            // only while it is non-null.
            BitmapData srcData = null;
            try
            {
                int srcWidth = srcImage.Width, srcH = srcImage.Height;

                #region 建立Bitmap的Byte矩陣
                PixelFormat srcFormat = srcImage.PixelFormat;
                int pixelByteSize = GetPixelInfoSize(srcFormat);
                //將 Bitmap 鎖定到系統記憶體中
                srcData = srcImage.LockBits(new Rectangle(0, 0, srcWidth, srcH), ImageLockMode.ReadOnly, srcFormat);
                //建立 Bitmap的Byte矩陣.
                int Length = srcData.Stride * srcData.Height;
                byte[] bytes = new byte[Length];
                System.Runtime.InteropServices.Marshal.Copy(srcData.Scan0, bytes, 0, Length);
                #endregion

                #region 擴張 Bitmap
                // The border adds EnlargeSize on every side. A 100x50 source with EnlargeSize 10
                // yields 120x70, with the source placed at offset (10,10).
                int totalWidth = srcWidth + (2 * EnlargeSize), totalHeight = srcH + (2 * EnlargeSize);
                // Rows are laid out with the new bitmap's stride, the row bytes rounded up to a
                // multiple of 4, so the buffer can be copied into it in one block.
                int totalStride = (totalWidth * pixelByteSize + 3) / 4 * 4;
                byte[] ExtendedImage = new byte[totalStride * totalHeight]; //放置圖片

                byte[] fillColorByteArray = new byte[] { fillC.B, fillC.G, fillC.R, fillC.A };



                //填滿顏色
                for (int y = 0; y < totalHeight; y++)
                {
                    // Every pixel of the new buffer is painted with the fill colour first. The
                    // source is then written over the centre, so only the border keeps the fill;
                    // row padding past totalWidth pixels stays zero.
                    for (int x = 0; x < totalWidth * pixelByteSize; x += pixelByteSize)
                    {
                        int NewImagePos = (y * totalStride) + x;

                        // The fill writes the pixel's bytes in BGRA order: B, G, R for 24bpp and
                        // B alone for 8bpp.
                        for (int b = 0; b < pixelByteSize; b++)
                            ExtendedImage[NewImagePos + b] = fillColorByteArray[b];
                    }
                }

                //將原圖素放進新矩陣
                for (int y = 0; y < srcH; y++)
                {
                    for (int x = 0; x < srcWidth * pixelByteSize; x += pixelByteSize)
                    {
                        int OriginalImagePos = (y * srcData.Stride) + x;
                        // The destination offset is shifted by EnlargeSize rows and EnlargeSize
                        // pixels. Example: 32bpp, EnlargeSize 10 and totalWidth 120 give
                        // totalStride 480, so source pixel (0,0) lands at 10*480 + 10*4 = 4840.
                        int NewImagePos = (EnlargeSize * totalStride) + (y * totalStride) + (EnlargeSize * pixelByteSize) + x;

                        // ARGB 四個矩陣值 A->透明度、B->顏色-藍、 G->顏色-綠、 R->顏色-紅
                        for (int b = 0; b < pixelByteSize; b++)
                        {
                            ExtendedImage[NewImagePos + b] = bytes[OriginalImagePos + b];
                        }
                    }
                }
                #endregion

                // 建立新的圖片(新整理過)
                Bitmap NewBitmap = new Bitmap(totalWidth, totalHeight, srcFormat);
                BitmapData NewImageData = NewBitmap.LockBits(
                    new Rectangle(0, 0, totalWidth, totalHeight), ImageLockMode.WriteOnly, srcFormat);
                System.Runtime.InteropServices.Marshal.Copy(ExtendedImage, 0, NewImageData.Scan0, ExtendedImage.Length);
                //非同步解除對於Bitmap影像的記憶體鎖定
                srcImage.UnlockBits(srcData);
                // Cleared after unlocking so the catch does not unlock twice.
                srcData = null;
                NewBitmap.UnlockBits(NewImageData);

                return NewBitmap;
            }
            catch
            {
                if (srcData != null)
                    srcImage.UnlockBits(srcData);
                // Any failure, including an unsupported pixel format, returns the source object
                // itself rather than an expanded copy.
                return srcImage;
            }
        }

        #endregion

        #endregion

        #region 線段解析演算法.

        /// <summary>
        /// 根據傳入兩個位置點，將此兩位置點在線上的角度等分
        /// 出有多少個等分點，以及此兩位置點各自分配多少角度的等分點，
        /// 且取兩者最小角度分配的中心位置點為框選中心又可稱為群組中心
        /// </summary>
        internal static bool funBetweenTwoDrawPoint(int pCount, float pos1, float pos2, ref double d, ref float midpos1, ref float midpos2)
        {
            // pos1 and pos2 use the index.fraction encoding, and pCount is the total number of
            // control points, so the path has (pCount - 1) / 3 segments. Results go out through d,
            // midpos1 and midpos2. The method only ever returns true; errors surface as
            // exceptions.
            try
            {
                #region 變數宣告

                float posStart1; // 紀錄 pos1 小數點第一個位置的值.
                float posEnd1;   // 紀錄 pos2 小數點第一個位置的值.

                float posStart2; // 紀錄 pos1 小數點第二個位置的值.
                float posEnd2;   // 紀錄 pos2 小數點第二個位置的值.

                float select_pos;

                float poststart, posend, pos;

                bool reverse = false;

                double length1, length2;

                string s;

                string[] parts;

                string format = "0.00000";

                #endregion

                // Sorting makes the forward arc run from pos1 to pos2. reverse records the swap,
                // so the later steps can start from the caller's original first position, which
                // pos2 now holds.
                if (pos1 > pos2)
                {
                    //swap
                    select_pos = pos1;
                    pos1 = pos2;
                    pos2 = select_pos;

                    reverse = true;
                }

                length1 = length2 = 0;


                #region posStart 的處理.

                // Positions are encoded as "index.fraction": the integer part is the control-point
                // index of a segment start (a multiple of 3) and the fraction is the Bezier t
                // inside that segment. Formatting to 5 decimals and splitting on '.' separates the
                // two parts. The invariant culture is used, so the separator is always '.'.
                s = pos1.ToString(format, CultureInfo.InvariantCulture);
                parts = s.Split('.');

                posStart1 = Convert.ToSingle(parts[0]);

                if (parts.Length == 2)//point
                {
                    s = "0." + parts[1];
                    posStart2 = Convert.ToSingle(s, CultureInfo.InvariantCulture);

                    posStart2 = float.Parse(posStart2.ToString(format));
                    // A fraction that comes out as 1 is moved to the start of the next segment, 3
                    // control points further on, with fraction 0.
                    if (posStart2 == 1) //換點時
                    {
                        posStart1 += 3.000f;
                        posStart2 = 0;
                    }
                }
                else
                    posStart2 = 0;

                #endregion

                #region posEnd 的處理.

                s = pos2.ToString(format, CultureInfo.InvariantCulture);
                parts = s.Split('.');

                posEnd1 = Convert.ToSingle(parts[0]);
                if (parts.Length == 2)//point
                {
                    s = "0." + parts[1];
                    posEnd2 = Convert.ToSingle(s, CultureInfo.InvariantCulture);

                    posEnd2 = float.Parse(posEnd2.ToString(format));
                    if (posEnd2 == 1)  //換點時
                    {
                        posEnd1 += 3.000f;
                        posEnd2 = 0;
                    }
                }
                else
                    posEnd2 = 0;

                #endregion


                #region 最小角度分配.

                // Arc lengths are counted in segments. length1 is the forward distance from pos1
                // to pos2, which simplifies to (posEnd1 - posStart1) / 3 + posEnd2 - posStart2.
                // length2 is the rest of the closed path, so the two add up to (pCount - 1) / 3.
                // Example: pCount 13 (4 segments), pos1 0.5 and pos2 6.25 give length1 = 2 - 1 +
                // 0.75 = 1.75 and length2 = 2 + 0.25 = 2.25.
                length1 = (posEnd1 - posStart1) / 3f - 1 +
                    (1 - posStart2 + posEnd2);                   //正向弧長
                length2 = (pCount - 1f - posEnd1 + posStart1) / 3f +
                    (posStart2 - posEnd2);                 //逆向弧長

                // d is half of the shorter way round; in the example above it is 1.75 / 2 = 0.875
                // segments.
                if (length1 <= length2)
                    d = (float)length1 / 2f;
                else
                    d = (float)length2 / 2f;

                #endregion

                #region posBig 的處理.
                // midpos1 is the caller's first position advanced by d segments. Each whole
                // segment of d adds 3 indices, and d's fraction is added to the start fraction,
                // with any carry above 1 turned into 3 more indices. Example: start 0.5 plus d
                // 0.875 gives 1.375, which becomes index 3 plus 0.375, so midpos1 = 3.375.
                poststart = (float)d;
                s = poststart.ToString(format, CultureInfo.InvariantCulture);
                parts = s.Split('.');

                if (!reverse)//正向計算
                {
                    poststart = posStart1 + (Convert.ToSingle(parts[0])) * 3;
                    if (parts.Length == 2)//point
                    {
                        s = "0." + parts[1];
                        pos = (pos1 - posStart1) + Convert.ToSingle(s, CultureInfo.InvariantCulture);
                        pos = float.Parse(pos.ToString(format));

                        s = pos.ToString(CultureInfo.InvariantCulture);
                        parts = s.Split('.');

                        poststart += (Convert.ToSingle(parts[0])) * 3;
                        if (parts.Length == 2)
                        {
                            s = "0." + parts[1];
                            poststart += Convert.ToSingle(s, CultureInfo.InvariantCulture);
                        }
                    }
                    else
                        poststart += pos1 - posStart1;

                }
                else
                {
                    // The swapped case performs the same advance, starting from pos2, which holds
                    // the caller's original pos1.
                    poststart = posEnd1 + (Convert.ToSingle(parts[0])) * 3;
                    if (parts.Length == 2)//point
                    {
                        s = "0." + parts[1];
                        pos = (pos2 - posEnd1) + Convert.ToSingle(s, CultureInfo.InvariantCulture);
                        pos = float.Parse(pos.ToString(format));

                        s = pos.ToString(CultureInfo.InvariantCulture);
                        parts = s.Split('.');

                        poststart += (Convert.ToSingle(parts[0])) * 3;
                        if (parts.Length == 2)
                        {
                            s = "0." + parts[1];
                            poststart += Convert.ToSingle(s, CultureInfo.InvariantCulture);
                        }
                    }
                    else
                        poststart += pos2 - posEnd1;
                }

                s = poststart.ToString(format, CultureInfo.InvariantCulture);
                parts = s.Split('.');
                // Wraps past the end of a closed path. An integer part reaching pCount - 1 is
                // pulled back by that many indices, so 12.2 on a 13-point path becomes 0.2.
                if (Convert.ToSingle(parts[0]) >= pCount - 1)
                    poststart -= (pCount - 1);

                //以此位置為中心點
                midpos1 = poststart;

                #endregion

                #region posSmall 的處理.

                // midpos2 is the caller's first position moved back by d segments, built from the
                // whole and fractional parts of d just as midpos1 is.
                s = d.ToString(format, CultureInfo.InvariantCulture);
                parts = s.Split('.');

                if (!reverse)//正向計算
                {
                    posend = posStart1 - (Convert.ToSingle(parts[0])) * 3;
                    if (parts.Length == 2)//point
                    {
                        s = "0." + parts[1];
                        // When d's fraction exceeds the start fraction, the step borrows one
                        // segment: it moves to the previous segment start and uses 1 + start
                        // fraction - d fraction. From index 0 the previous segment is the last
                        // one, which starts at pCount - 4. Example: start 0.5, d 0.875 and pCount
                        // 13 give 9 + (1.5 - 0.875) = 9.625.
                        if ((pos1 - posStart1 - Convert.ToSingle(s, CultureInfo.InvariantCulture)) < 0)
                        {
                            if (posend == 0)
                                posend = (pCount - 1f - 3f) + ((1 + (pos1 - posStart1)) - Convert.ToSingle(s, CultureInfo.InvariantCulture));
                            else
                                posend = posend - 3f + ((1 + (pos1 - posStart1)) - Convert.ToSingle(s, CultureInfo.InvariantCulture));
                        }
                        else
                            posend += (pos1 - posStart1) - Convert.ToSingle(s, CultureInfo.InvariantCulture);
                    }
                    else
                        posend += pos1 - posStart1;
                }
                else
                {
                    posend = posEnd1 - (Convert.ToSingle(parts[0])) * 3;
                    if (parts.Length == 2)//point
                    {
                        s = "0." + parts[1];
                        // This is the same borrow for the swapped case, measured from pos2 and its
                        // segment start posEnd1.
                        if ((pos2 - posEnd1 - Convert.ToSingle(s, CultureInfo.InvariantCulture)) < 0)
                        {
                            if (posend == 0)
                                posend = (pCount - 1f - 3f) + ((1 + (pos2 - posEnd1)) - Convert.ToSingle(s, CultureInfo.InvariantCulture));
                            else
                                posend = posend - 3f + ((1 + (pos2 - posEnd1)) - Convert.ToSingle(s, CultureInfo.InvariantCulture));
                        }
                        else
                            posend += (pos2 - posEnd1) - Convert.ToSingle(s, CultureInfo.InvariantCulture);
                    }
                    else
                        posend += pos2 - posEnd1;
                }

                // A negative result means the whole-segment step went below index 0. It is
                // mirrored from pCount - 1 so that it wraps onto the end of the closed path.
                if (posend < 0)
                {
                    posend = Math.Abs(posend);
                    s = posend.ToString(format, CultureInfo.InvariantCulture);
                    parts = s.Split('.');

                    if (parts.Length == 1)
                        posend = pCount - 1 - posend;
                    else
                    {
                        s = "0." + parts[1];
                        posend = pCount - 1 - posend - 3f + (1f - Convert.ToSingle(s, CultureInfo.InvariantCulture));
                    }
                }
                midpos2 = posend;

                #endregion

                return true;
            }
            catch (Exception e)
            {
                // Every failure, such as a number that does not parse, is rethrown with the method
                // name prepended to its message.
                throw new Exception("funBetweenTwoDrawPoint:" + e.Message);
            }
        }

        /// <summary>
        /// 利用 bezier 取得位置點
        /// </summary>
        internal static PointF funGetPointFromPOS(List<PointF> ppoints, float pos)
        {
            try
            {
                PointF pp = PointF.Empty;//控制點

                // pos is rounded to five decimals before it is split, so t carries at most five
                // digits. The integer part selects the segment's first control point and the
                // fraction is t within it: 3.25 evaluates the cubic ppoints[3..6] at t = 0.25.
                pos = float.Parse(pos.ToString("0.00000"));//取小數後5位
                string s = Convert.ToString(pos.ToString("0.00000", CultureInfo.InvariantCulture));
                string[] parts = s.Split('.');
                int index = Convert.ToInt32(parts[0]);

                //起始點
                PointF[] bezier = { ppoints[index], ppoints[index + 1], ppoints[index + 2], ppoints[index + 3] };

                // The four points are taken before this test, so even a whole-number position
                // needs index + 3 to exist in ppoints; past the end, the catch rethrows with the
                // method name. A zero fraction also makes PointOfFraction return ppoints[index].
                if (parts.Length == 1)
                    pp = new PointF(ppoints[index].X, ppoints[index].Y);//控制點為線的起始點
                else
                {
                    s = "0." + parts[1];
                    pp = PointOfFraction(Convert.ToSingle(s, CultureInfo.InvariantCulture), bezier);
                }

                return pp;
            }
            catch (Exception e)
            {
                throw new Exception("funGetPointFromPOS:" + e.Message);
            }
        }

        /// <summary>
        /// t最大值為1 最小值為0 負值表往回方向算
        /// IMPORTANT：
        /// if t = 1，則會進入下一個繪圖索引.
        /// 若希望算到該繪圖索引的最後位置，可以設定成 2.9999...
        /// </summary>
        internal static float GetDrawPosition(int drawIdx, float drawT)
        {
            // Builds a path position from a segment start index and a fraction. (6, 0.4) gives 6.4
            // and (6, 1) gives 9, the next segment's start. A negative fraction is added by its
            // absolute value, so (6, -0.4) also gives 6.4.
            float rtn = float.Parse(drawIdx.ToString());

            if (drawT == 1)
            {
                rtn += 3;
            }
            else if (drawT >= 0)
            {
                rtn += drawT;
            }
            else if (drawT < 0)
            {
                rtn += -1 * drawT;
            }

            return rtn;
        }

        /// <summary>
        /// 根據傳入的控制點(四個控制點)以及要取的位置(0~1)取得此位置的座標
        /// </summary>
        /// <param name="t">決定要取 0~1 間的哪個點位</param>
        /// <param name="CP">四個控制點(Cubic Bezier)</param>
        /// <returns>回傳點位</returns>
        public static PointF PointOfFraction(float t, PointF[] CP)
        {
            try
            {
                // De Casteljau evaluation for any number of control points. The first loop
                // interpolates each neighbouring pair at t, and each pass of the nested loop
                // shortens the list by one until P[0] holds the curve point. Example:
                // (0,0),(0,10),(10,10),(10,0) at t = 0.5 goes through (0,5),(5,10),(10,5), then
                // (2.5,7.5),(7.5,7.5), and ends at (5,7.5).
                int m = CP.Length - 1;
                PointF[] P = new PointF[m];

                //依照傳入的時間點(0~1)取得取得此位置的座標
                for (int i = 0; i < m; i++)
                {
                    P[i].X = (CP[i + 1].X - CP[i].X) * t + CP[i].X;
                    P[i].Y = (CP[i + 1].Y - CP[i].Y) * t + CP[i].Y;
                }

                for (int i = P.Length - 2; i >= 0; i--)
                {
                    for (int j = 0; j <= i; j++)
                    {
                        P[j].X = (P[j + 1].X - P[j].X) * t + P[j].X;
                        P[j].Y = (P[j + 1].Y - P[j].Y) * t + P[j].Y;
                    }
                }
                return P[0];
            }
            catch
            {
                // With fewer than two control points P is empty and reading P[0] throws, so the
                // result is PointF.Empty; a null array ends the same way.
                return PointF.Empty;
            }
        }

        /// <summary>
        /// 判斷是否為直線
        /// </summary>

        internal static bool CheckBeziersAreLines(List<PointF> BCs)
        {
            // Walks a flat segment list in steps of 3 and tests each four-point window with a
            // fixed tolerance of 0.5. The count must be 3n + 1: with a partial last segment
            // GetRange throws, and nothing here catches it. An empty or one-point list has no
            // segments and counts as all lines.
            for (int i = 0; i < BCs.Count - 1; i += 3)
            {
                if (!CheckBezierIsLine(BCs.GetRange(i, 4).ToArray(), 0.5))
                    return false;
            }

            return true;//全部都是直線
        }

        /// <summary>
        /// Returns one flag per segment together with a parallel list of slopes. Segments that are
        /// not lines get NaN in BCs_S, so both lists stay aligned by segment number.
        /// </summary>
        internal static List<bool> CheckBeziersAreLines(List<PointF> BCs, out List<double> BCs_S)
        {
            List<bool> re = new List<bool>();
            BCs_S = new List<double>();
            for (int i = 0; i < BCs.Count - 1; i += 3)
            {
                double s = double.NaN;
                if (CheckBezierIsLine(BCs.GetRange(i, 4).ToArray(), 0.5, out s))
                {
                    BCs_S.Add(s);
                    re.Add(true);
                }
                else
                {
                    BCs_S.Add(double.NaN);
                    re.Add(false);
                }

            }

            return re;
        }


        internal static bool CheckBezierIsLine(PointF[] CP, double thres)
        {
            double s = double.NaN;
            return CheckBezierIsLine(CP, thres, out s);
        }


        /// <summary>
        /// Both inner control points must lie within thres of the line through the segment's end
        /// points, as measured by GetPointToLineDistance after rounding to three decimals. s is the
        /// chord slope dy/dx in double arithmetic, so a vertical chord yields an infinity instead
        /// of throwing. s is NaN whenever false is returned.
        /// </summary>
        internal static bool CheckBezierIsLine(PointF[] CP, double thres, out double s)
        {
            try
            {
                double x = CP[3].X - CP[0].X;
                double y = CP[3].Y - CP[0].Y;
                s = y / x;
                double d1 = GetPointToLineDistance(CP[1], CP[0], CP[3]);
                double d2 = GetPointToLineDistance(CP[2], CP[0], CP[3]);
                d1 = Convert.ToDouble(d1.ToString("0.000"));
                d2 = Convert.ToDouble(d2.ToString("0.000"));
                if (d1 <= thres && d2 <= thres)
                {
                    return true;
                }
                else
                {
                    s = double.NaN;
                    return false;
                }
            }
            catch
            {
                s = double.NaN;
                return false;
            }
        }

        /// <param name="CPIdx">control point sellect index,一開始控制點的Index</param>
        internal static bool FunCheckControlPointAsLine(PointF[] ppoints, int CPIdx, double S, out double s)
        {
            // Strict collinearity test for the segment starting at CPIdx. c and d are the
            // perpendicular distances of the inner control points from the line through the end
            // points, computed as |b*x - a*y + a*y0 - b*x0| / sqrt(a² + b²). With err at 0, both
            // must round to 0.000, and the chord slope must equal S within 0.0001 or both slopes
            // must be infinite. Example: (0,0),(1,1),(2,2),(3,3) with S = 1 gives c = d = 0 and s
            // = 1, so true.
            try
            {
                #region -- Define --

                double a; //x
                double b; //y
                double c; //直線距離
                double d; //直線距離

                double err = 0; //因轉int像素值造成的誤差!

                PointF[] tempPP = new PointF[4];

                #endregion

                #region -- Assign --

                // CPIdx is a copy, so the increments only walk four points locally. CPIdx + 3 must
                // lie inside ppoints, or the exception is rethrown.
                tempPP[0] = ppoints[CPIdx];
                tempPP[1] = ppoints[++CPIdx];
                tempPP[2] = ppoints[++CPIdx];
                tempPP[3] = ppoints[++CPIdx];

                a = tempPP[3].X - tempPP[0].X;
                b = tempPP[3].Y - tempPP[0].Y;
                s = b / a;

                c = Math.Abs((b * tempPP[1].X - a * tempPP[1].Y + a * tempPP[0].Y - b * tempPP[0].X) /
                    Math.Sqrt(a * a + b * b));
                d = Math.Abs((b * tempPP[2].X - a * tempPP[2].Y + a * tempPP[0].Y - b * tempPP[0].X) /
                    Math.Sqrt(a * a + b * b));

                //Python 不會算到小數但是C#會算到小數，所以先做這個進位
                c = Convert.ToDouble(c.ToString("0.000"));
                d = Convert.ToDouble(d.ToString("0.000"));

                if (c <= err && d <= err)
                {
                    if (Math.Abs(s - S) < 0.0001f || double.IsInfinity(s) && double.IsInfinity(S))
                        return true;
                }

                s = double.NaN;
                return false;

                #endregion
            }
            catch (Exception ex)
            {
                s = double.NaN;
                throw new Exception(ex.Message, ex);
            }
        }

        /// <summary>
        /// 判斷三個控制點構成的角度
        /// </summary>
        internal static bool FunCheckControlPointIsACorner(Point P1, Point P2, Point P3, double angle_thres)
        {
            // For Point inputs, any failure in GetAngle180 yields false, for example when P2
            // equals P1 or P3; the PointF overload below rethrows instead.
            try
            {
                double t = GetAngle180(P1, P2, P3);
                if (t <= angle_thres)
                    return true;
                else
                    return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 判斷三個控制點構成的角度
        /// </summary>
        internal static bool FunCheckControlPointIsACorner(PointF P1, PointF P2, PointF P3, double angle_thres)
        {
            try
            {
                // A corner is an angle at P2 at or below the threshold. 180 is a straight run, and
                // smaller values are sharper turns.
                double angle = GetAngle180(P1, P2, P3);

                if (angle <= angle_thres)
                    return true;
                else
                    return false;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// 轉換所有點的角度
        /// </summary>
        internal static List<ControlPoint> CornerCheck(PointF[] cps, double angle_thres)
        {
            // Corners are found on the flattened curve rather than on the control points. The
            // Bezier path is flattened into a polyline, closed first when the points form a loop.
            // Corners are detected on that polyline, and each one is mapped back to the control
            // list through GetOulinesPointbyNearest.
            List<ControlPoint> cplist = ConvertToControlPoint(new List<PointF>(cps));

            OutlineInterpolation VectorPath_Outlines = new OutlineInterpolation(ZH_StitchGlobal.VectorPathType.Ellipse_Cycl_Arc, cps);

            GraphicsPath gpu = new GraphicsPath();
            // AddBeziers accepts only 3n + 1 points, so cps must follow the flat segment layout.
            gpu.AddBeziers(cps);
            if (clsFunction.IsClosedLoop(cps))
                gpu.CloseFigure();
            gpu.Flatten();

            List<ControlPoint> cplist2 = clsFunction.CornerCheckForLine(gpu.PathPoints, angle_thres);
            for (int ncp = 0; ncp < cplist2.Count; ncp++)
            {
                if (cplist2[ncp].CornerType > 0)
                {
                    int nearIndex = -1;
                    float pos = float.NaN;
                    double minDinstance = double.NaN;
                    // nearIndex is used as the first control point of the nearest segment and pos
                    // as the fraction along it, so nearIndex + 3 is that segment's end point.
                    PointF pfinterp = VectorPath_Outlines.GetOulinesPointbyNearest(new PointF(cplist2[ncp].x, cplist2[ncp].y), ref nearIndex, ref pos, ref minDinstance);

                    // Only polyline corners within 2 units of the outline are transferred. Each
                    // goes to whichever segment end is nearer in fraction: pos 0.3 marks the
                    // start, and pos 0.7 marks the end.
                    if (minDinstance < 2)
                    {
                        if (pos <= 0.5)
                            cplist[nearIndex + 0].CornerType = 3;
                        else
                            cplist[nearIndex + 3].CornerType = 3;
                    }
                }

            }

            return cplist;
        }

        /// <summary>
        /// 轉換所有點的角度
        /// </summary>
        private static List<ControlPoint> CornerCheck(List<ControlPoint> cps, double angle_thres)
        {
            // re is a new list over the same ControlPoint objects. Assigning re[i].CornerType
            // compiles only for a reference type, so the reset and the corner marks are also
            // visible through cps.
            List<ControlPoint> re = new List<ControlPoint>(cps);

            for (int i = 0; i < re.Count; i++)
                re[i].CornerType = 0;

            bool IsClosedLoop = clsFunction.IsClosedLoop(re);

            // Four points or fewer form a single segment with no inner joint to test, so every
            // CornerType stays 0.
            if (re.Count <= 4)
                return re;

            try
            {
                PointF p1, p2, p3;

                List<ControlPoint> temp1;
                List<ControlPoint> temp2;

                GraphicsPath gp = new GraphicsPath();

                // Visits the joints at indices 3, 6, 9 and so on. At each one, p1 is the incoming
                // handle (index - 1), p2 the joint and p3 the outgoing handle (index + 1).
                int index = 3;
                while (index < re.Count)
                {
                    temp1 = new List<ControlPoint>();
                    temp2 = new List<ControlPoint>();

                    //control point 
                    //------------------------------------
                    temp1.Add(cps[index - 3]);
                    temp1.Add(cps[index - 2]);
                    temp1.Add(cps[index - 1]);
                    temp1.Add(cps[index - 0]);
                    if (index < re.Count - 1)
                    {
                        //control point 
                        //------------------------------------
                        temp2.Add(cps[index - 0]);
                        temp2.Add(cps[index + 1]);
                        temp2.Add(cps[index + 2]);
                        temp2.Add(cps[index + 3]);
                    }
                    else
                    {
                        // At the last point, only a closed loop has an outgoing handle, taken from
                        // the first segment; an open path stops here, leaving its end point
                        // unmarked.
                        if (IsClosedLoop)
                        {
                            temp2.Add(cps[0]);
                            temp2.Add(cps[1]);
                            temp2.Add(cps[2]);
                            temp2.Add(cps[3]);
                        }
                        else
                            break;
                    }

                    p1 = new PointF(temp1[2].x, temp1[2].y);
                    p2 = new PointF(re[index].x, re[index].y);
                    p3 = new PointF(temp2[1].x, temp2[1].y);

                    // A handle lying on its joint gives no direction, and GetAngle180 would throw
                    // on that zero-length side, so such joints are left unmarked.
                    if (IsTheSamePoint(p1, p2, "") || IsTheSamePoint(p2, p3, ""))//若控制點和其中一個前後點相同
                    {
                    }
                    else if (FunCheckControlPointIsACorner(p1, p2, p3, angle_thres))//是角
                    {
                        re[index].CornerType = 3;
                        // The last point of a closed loop is the same place as the first, so both
                        // carry the mark.
                        if (index == (re.Count - 1) && IsClosedLoop)
                            re[0].CornerType = 3;

                    }

                    index += 3;
                }

                return re;
            }
            catch
            {
                // A failure partway through returns the marks set so far.
                return re;
            }

        }

        internal static List<ControlPoint> CornerCheckForLine(PointF[] cps, double angle_thres)
        {
            // Corner detection on a polyline. For each vertex, an arm of about ThresValue path
            // length is gathered on each side, and the sharpest angle reachable by stepping the
            // arm ends outward is taken. Candidates closer than CornerGap are thinned to the
            // sharper one. Entries end as 3 for corners and 0 otherwise.
            List<ControlPoint> re = ConvertToControlPoint(ConvertToPointFList(cps));
            bool IsClosedLoop = clsFunction.IsClosedLoop(re);

            double ThresValue = ConvertToPixel(50); //捲積運算的區間大小，預設為50，太大人工判斷值可能不準
            double CornerGap = ConvertToPixel(3); //設定角與角之間的間隙，若角與角換靠得很近則判斷

            try
            {
                // Two points have no vertex. With three or four points each inner vertex is tested
                // directly, using a strict < rather than the <= of the main loop.
                if (cps.Length <= 2)
                    return re;
                else if (cps.Length <= 4)
                {
                    if (GetAngle180(cps[0], cps[1], cps[2]) < angle_thres)
                        re[1].CornerType = 3;
                    if (cps.Length == 4)
                    {
                        if (GetAngle180(cps[1], cps[2], cps[3]) < angle_thres)
                            re[2].CornerType = 3;

                        // In a closed four-point shape cps[3] repeats cps[0], so vertex 0's
                        // predecessor is cps[2]. The angle is measured between cps[1] and cps[2],
                        // and both copies of the vertex are marked.
                        if (clsFunction.IsTheSamePoint(cps[0], cps[cps.Length - 1], "0.00"))//若是封閉的
                        {
                            if (GetAngle180(cps[1], cps[0], cps[2]) < angle_thres)
                            {
                                re[0].CornerType = 3;
                                re[3].CornerType = 3;
                            }
                        }
                    }
                    return re;
                }

                //Step1: 計算個點之間的長度
                #region 計算個點之間的長度

                List<double> DisList = new List<double>();
                // DisList[i] is the length of the edge ending at point i, with 0 at index 0, so
                // summing entries while stepping away from a vertex gives arc length.
                DisList.Add(0);
                for (int i = 1; i < cps.Length; i++)
                {
                    double d = GetTwoPointDistance(cps[i - 1], cps[i]);
                    DisList.Add(d);
                }

                #endregion 

                #region 計算Convolution operation

                List<int> CornerIndexList = new List<int>();
                List<double> CornerAngleList = new List<double>();
                List<int> CornerMaxLeftList = new List<int>();
                List<int> CornerMaxRightList = new List<int>();

                int nsize = cps.Length;
                for (int i = 1; i < nsize; i++)
                {
                    PointF CH_P1 = PointF.Empty;
                    PointF CH_P2 = CH_P1;
                    PointF CH_P3 = CH_P1;

                    List<PointF> l_list = new List<PointF>();
                    List<int> l_list_i = new List<int>();
                    int left_i = i;
                    double l_diff = 0;

                    // The left arm walks backwards, adding each edge length until ThresValue is
                    // reached; with a window of 50 and points 10 apart it collects five points. In
                    // a closed loop it wraps from index 0 to nsize - 1, and it stops if it comes
                    // back to i. l_list[0] is the immediate predecessor cps[i - 1].
                    while (true)
                    {
                        l_diff += DisList[left_i];
                        l_list.Add(cps[left_i - 1]);
                        l_list_i.Add(left_i - 1);
                        if (l_diff >= ThresValue)
                        {
                            break;
                        }

                        left_i--;
                        if (left_i <= 0)
                        {
                            if (IsClosedLoop)
                                left_i = nsize - 1;
                            else
                                break;
                        }

                        if (left_i == i)
                            break;
                    }

                    List<PointF> r_list = new List<PointF>();
                    List<int> r_list_i = new List<int>();
                    if (l_list.Count > 0)
                    {
                        int right_i = i;
                        double r_diff = 0;
                        // The right arm walks forward the same way, wrapping to index 1 in a
                        // closed loop. An open path's last vertex gets no right arm, so it is
                        // never a candidate.
                        while (true)
                        {
                            right_i++;
                            if (right_i > nsize - 1)
                            {
                                if (IsClosedLoop)
                                    right_i = 1;
                                else
                                    break;
                            }

                            if (right_i == i)
                                break;

                            r_diff += DisList[right_i];
                            r_list.Add(cps[right_i]);
                            r_list_i.Add(right_i);
                            if (r_diff >= ThresValue)
                            {
                                break;
                            }
                        }
                    }

                    if (l_list.Count > 0 && r_list.Count > 0)
                    {
                        CH_P2 = cps[i];
                        int MaxLeft_i, MaxRight_i;

                        MaxLeft_i = MaxRight_i = 0;
                        #region Find Max Angle Left
                        // The search starts from the immediate neighbours. It moves the right end
                        // outward while the angle keeps shrinking and stops at the first step that
                        // does not shrink it. The left end is then moved the same way against the
                        // chosen right end, and the smallest angle found is the vertex's
                        // sharpness.
                        CH_P1 = l_list[0];
                        CH_P3 = r_list[0];
                        double MaxAngle = GetAngle180(CH_P1, CH_P2, CH_P3);

                        #region left-> right

                        left_i = 1;
                        for (; left_i < r_list.Count; left_i++)
                        {
                            CH_P3 = r_list[left_i];
                            double Angle = GetAngle180(CH_P1, CH_P2, CH_P3);
                            if (Angle < MaxAngle)
                            {
                                MaxAngle = Angle;
                                MaxRight_i = left_i;
                            }
                            else
                            {
                                break;
                            }
                        }

                        left_i = 1;
                        for (; left_i < l_list.Count; left_i++)
                        {
                            CH_P1 = l_list[left_i];
                            double Angle = GetAngle180(CH_P1, CH_P2, CH_P3);
                            if (Angle < MaxAngle)
                            {
                                MaxAngle = Angle;
                                MaxLeft_i = left_i;
                            }
                            else
                            {
                                break;
                            }
                        }

                        #endregion

                        bool isContinue = false;
                        // Candidates must be at or below angle_thres; NaN angles are excluded
                        // explicitly.
                        if (!double.IsNaN(MaxAngle) && MaxAngle <= angle_thres)
                        {


                            if (CornerIndexList.Count == 0)
                                isContinue = true;
                            else
                            {
                                int SpaceIndex = CornerIndexList.Count - 1;
                                double dis = GetTwoPointDistance(cps[i], cps[CornerIndexList[SpaceIndex]]);
                                double dis1 = GetTwoPointDistance(cps[i], cps[CornerIndexList[0]]);

                                // Suppression compares only against the last accepted candidate. A
                                // candidate at least CornerGap away is added; a closer one
                                // replaces it if its angle is equal or smaller, and is dropped
                                // otherwise. Example: with CornerGap 3, candidates 2 units apart
                                // at 60° and 45° leave only the 45° one.
                                if (dis >= CornerGap)
                                {
                                    isContinue = true;
                                }
                                else if (dis < CornerGap)
                                {
                                    if (MaxAngle <= CornerAngleList[SpaceIndex])
                                    {
                                        CornerIndexList.RemoveAt(SpaceIndex);
                                        CornerAngleList.RemoveAt(SpaceIndex);
                                        CornerMaxLeftList.RemoveAt(SpaceIndex);
                                        CornerMaxRightList.RemoveAt(SpaceIndex);

                                        isContinue = true;
                                    }
                                }
                            }

                            if (isContinue)
                            {
                                CornerIndexList.Add(i);
                                CornerAngleList.Add(MaxAngle);
                                CornerMaxLeftList.Add(l_list_i[MaxLeft_i]);
                                CornerMaxRightList.Add(r_list_i[MaxRight_i]);
                            }
                        }
                        else
                            re[i].CornerType = 0;

                        #endregion
                    }
                }

                #endregion

                //Step3: select corner list from candidate corner list
                #region select corner from candidate

                List<PointF> re_CP_list = new List<PointF>(); //For testing display

                // Only the surviving candidates are marked. Since the scan starts at i = 1, vertex
                // 0 is marked only through the closed-loop copy of the last vertex.
                for (int i = 0; i < CornerIndexList.Count; i++)
                {
                    int mini_i = CornerIndexList[i];
                    re[mini_i].CornerType = 3;
                    re_CP_list.Add(new PointF(re[mini_i].x, re[mini_i].y));

                    if (IsClosedLoop && mini_i == (re.Count - 1))
                        re[0].CornerType = 3;
                }



                #endregion

                return re;
            }
            catch
            {

                return re;
            }
        }

        #region Stitch path
        internal static List<int> CornerCheckForLine_InStitches(List<clsStitchPoint> stitches, double angle_thres)
        {

            // The result is parallel to stitches: 0 by default, and 3 where a stitch forms a
            // corner with its nearest normal or run-only neighbours. Stitches with other codes are
            // skipped both as vertices and as neighbours, so the angle is measured across them.
            List<int> re = new List<int>();

            for (int i = 0; i < stitches.Count; i++)
                re.Add(0);

            try
            {
                int first_i, end_i;

                first_i = end_i = -1;

                int index = 0;
                while (index < stitches.Count)
                {
                    if (stitches[index].Code == CodeTypes.StitchNormal || stitches[index].Code == CodeTypes.StitchOnlyRunStitch)
                    {
                        // The first qualifying stitch has no predecessor and only becomes first_i.
                        // Likewise, a stitch with no later qualifying stitch finds no end_i and
                        // stays 0.
                        if (first_i < 0)
                        {
                            first_i = index;
                        }
                        else
                        {
                            end_i = -1;
                            int second_index = index + 1;
                            while (second_index >= 0 && second_index <= stitches.Count - 1)
                            {
                                if (stitches[second_index].Code == CodeTypes.StitchNormal || stitches[second_index].Code == CodeTypes.StitchOnlyRunStitch)
                                {
                                    end_i = second_index;
                                    break;
                                }
                                second_index++;
                            }

                            if (first_i >= 0 && end_i >= 0)
                            {
                                if (GetAngle180(stitches[first_i].Pt, stitches[index].Pt, stitches[end_i].Pt) <= angle_thres)
                                    re[index] = 3;
                            }

                            // The current stitch becomes the predecessor for the next one, whether
                            // or not it was marked.
                            first_i = index;
                        }
                    }

                    index++;
                }
                return re;
            }
            catch
            {
                // GetAngle180 throws on coincident stitch points, which ends the scan and returns
                // the marks found so far.
                return re;
            }
        }
        #endregion
        #region some simple calaulate angle for corner
        /// <summary>
        /// 取得三點構成的角度
        /// </summary>
        internal static double GetAngle180(Point P1, Point P2, Point P3)
        {
            // Finds the angle at P2 by the law of cosines, with L1 = |P1P2|, L2 = |P2P3|, L3 =
            // |P1P3| and cos = (L1² + L2² - L3²) / (2 L1 L2), returned in degrees from 0 to 180.
            // Example: (0,0),(10,0),(20,0) gives cos -1 and 180°, a straight run;
            // (0,0),(10,0),(10,10) gives cos 0 and 90°.
            try
            {
                Point A, B, C;
                float L1, L2, L3;
                double angle = double.NaN;

                A = new Point(P2.X - P1.X, P2.Y - P1.Y);
                L1 = Convert.ToSingle(Math.Sqrt((P2.X - P1.X) * (P2.X - P1.X) + (P2.Y - P1.Y) * (P2.Y - P1.Y)));

                B = new Point(P2.X - P3.X, P2.Y - P3.Y);
                L2 = Convert.ToSingle(Math.Sqrt((P2.X - P3.X) * (P2.X - P3.X) + (P2.Y - P3.Y) * (P2.Y - P3.Y)));

                C = new Point(P3.X - P1.X, P3.Y - P1.Y);
                L3 = Convert.ToSingle(Math.Sqrt((P3.X - P1.X) * (P3.X - P1.X) + (P3.Y - P1.Y) * (P3.Y - P1.Y)));


                float jj = (L1 * L1 + L2 * L2 - L3 * L3) / (2 * L1 * L2);
                // If P2 coincides with P1 or P3, the ratio is 0/0. That NaN is turned into an
                // exception, which callers either catch or let through.
                if (float.IsNaN(jj))
                    throw new Exception("GetAngle180 Function Error!");
                else
                {
                    // Clamping keeps float rounding from pushing the cosine just outside [-1, 1],
                    // where Acos would return NaN.
                    if (jj < -1)
                        jj = -1;
                    else if (jj > 1)
                        jj = 1;
                }
                angle = Math.Acos(jj);
                angle = angle * 180 / Math.PI;

                if (angle < 0)//小於0度的話+180度
                    angle = 180 + angle;
                else if (angle > 180)//大於180度的話-180度
                    angle -= 180;

                return angle;

            }
            catch (Exception e)
            {
                throw e;
            }

        }

        /// <summary>
        /// 取得三點構成的角度
        /// </summary>
        internal static double GetAngle180(PointF P1, PointF P2, PointF P3)
        {
            // This repeats the law-of-cosines computation of the Point overload in float
            // coordinates, with the same NaN exception and clamping.
            try
            {
                PointF A, B, C;
                float L1, L2, L3;
                double angle = double.NaN;

                A = new PointF(P2.X - P1.X, P2.Y - P1.Y);
                L1 = Convert.ToSingle(Math.Sqrt((P2.X - P1.X) * (P2.X - P1.X) + (P2.Y - P1.Y) * (P2.Y - P1.Y)));

                B = new PointF(P2.X - P3.X, P2.Y - P3.Y);
                L2 = Convert.ToSingle(Math.Sqrt((P2.X - P3.X) * (P2.X - P3.X) + (P2.Y - P3.Y) * (P2.Y - P3.Y)));

                C = new PointF(P3.X - P1.X, P3.Y - P1.Y);
                L3 = Convert.ToSingle(Math.Sqrt((P3.X - P1.X) * (P3.X - P1.X) + (P3.Y - P1.Y) * (P3.Y - P1.Y)));


                float jj = (L1 * L1 + L2 * L2 - L3 * L3) / (2 * L1 * L2);
                if (float.IsNaN(jj))
                    throw new Exception("GetAngle180 Function Error!");
                else
                {
                    if (jj < -1)
                        jj = -1;
                    else if (jj > 1)
                        jj = 1;
                }
                angle = Math.Acos(jj);
                angle = angle * 180 / Math.PI;

                if (angle < 0)//小於0度的話+180度
                    angle = 180 + angle;
                else if (angle > 180)//大於180度的話-180度
                    angle -= 180;

                return angle;

            }
            catch (Exception e)
            {
                throw e;
            }
        }
        #endregion
        /// <summary>
        /// 拉寬兩個角度
        /// </summary>
        internal static bool GetAngleEnlargedTo180(PointF P1, PointF P2, PointF P3, float Rate_1, float Rate_2, ref PointF P1_offset, ref PointF P3_offset)
        {
            // Rotates P1 and P3 about P2 to open the angle between them. a1 and a2 are the
            // ConvertToAngle directions from P2 to P1 and from P2 to P3, and d is their
            // difference. Each arm turns by its rate times the gap between d and 180, so d = 90
            // with both rates at 0.5 turns each arm by 45°. Rotation about P2 keeps each point's
            // distance from P2.
            try
            {
                double a1 = ConvertToAngle(P2, P1);
                double a2 = ConvertToAngle(P2, P3);
                double d = Math.Abs(a1 - a2);

                double angle1 = 0;
                double angle2 = 0;

                // Coincident directions, or either direction reported as 360, return false without
                // touching P1_offset or P3_offset.
                if (d != 0 &&
                    a1 != 360 &&
                    a2 != 360)
                {
                    if (d < 180)
                    {
                        angle1 = (180 - d) * Rate_1;
                        angle2 = (180 - d) * Rate_2;
                    }
                    else
                    {
                        angle1 = (d - 180) * Rate_1;
                        angle2 = (d - 180) * Rate_2;
                    }


                    angle1 = angle1 * (Math.PI / 180);
                    angle2 = angle2 * (Math.PI / 180);

                    int p_1 = 0;
                    int p_2 = 0;

                    //確認是否為開口角度是否為 >180 or <180度
                    if (d < 180)
                    {
                        // p_1 and p_2 choose each arm's rotation sense: 2 uses the matrix with the
                        // sine signs swapped, a turn by the negative angle, and 1 uses the
                        // standard matrix. The two arms always get opposite senses, and which arm
                        // gets which flips when d is 180 or more.
                        if (a1 < a2)
                        {
                            p_1 = 1;
                            p_2 = 2;
                        }
                        else
                        {
                            p_1 = 2;
                            p_2 = 1;
                        }
                    }
                    else
                    {
                        if (a1 < a2)
                        {
                            p_1 = 2;
                            p_2 = 1;
                        }
                        else
                        {
                            p_1 = 1;
                            p_2 = 2;
                        }
                    }

                    //確認轉向角度
                    double _x, _y;
                    if (p_1 == 2)
                    {
                        _x = (P1.X - P2.X) * Math.Cos(angle1) + (P1.Y - P2.Y) * Math.Sin(angle1);
                        _y = (-1 * (P1.X - P2.X) * Math.Sin(angle1)) + (P1.Y - P2.Y) * Math.Cos(angle1);
                    }
                    else
                    {
                        _x = (P1.X - P2.X) * Math.Cos(angle1) - (P1.Y - P2.Y) * Math.Sin(angle1);
                        _y = (P1.X - P2.X) * Math.Sin(angle1) + (P1.Y - P2.Y) * Math.Cos(angle1);
                    }

                    // The rotation was applied to offsets from P2; adding P2 back gives the
                    // absolute point.
                    _x += P2.X;
                    _y += P2.Y;

                    P1_offset = new PointF(Convert.ToSingle(_x), Convert.ToSingle(_y));

                    if (p_2 == 2)
                    {
                        _x = (P3.X - P2.X) * Math.Cos(angle2) + (P3.Y - P2.Y) * Math.Sin(angle2);
                        _y = (-1 * (P3.X - P2.X) * Math.Sin(angle2)) + (P3.Y - P2.Y) * Math.Cos(angle2);
                    }
                    else
                    {
                        _x = (P3.X - P2.X) * Math.Cos(angle2) - (P3.Y - P2.Y) * Math.Sin(angle2);
                        _y = (P3.X - P2.X) * Math.Sin(angle2) + (P3.Y - P2.Y) * Math.Cos(angle2);
                    }

                    _x += P2.X;
                    _y += P2.Y;

                    P3_offset = new PointF(Convert.ToSingle(_x), Convert.ToSingle(_y));

                    return true;
                }
                else
                    return false;
            }
            catch
            {
                // Any exception also makes the method return false.
                return false;
            }
        }

        #endregion
    }
}
