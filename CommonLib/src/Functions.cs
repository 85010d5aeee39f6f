/*
 * Static helpers for storing strings in the current user's registry, building and editing stitch
 * lists of clsStitchPoint entries coded Stitch, LongStitch or Jump, and reading feather pattern
 * files, plus small colour, image, size-text, timing and drawing utilities. The stitch methods
 * rely on GeoMath for pitched segment points and point distances. Most methods catch every
 * exception and fall back to an empty list, the given default, zero or an empty string instead of
 * throwing.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using Microsoft.Win32;
using System.IO;

namespace CommonLib
{
    public class Functions
    {
        /// <summary>
        /// Creates HKEY_CURRENT_USER\RegistryPath\KeyName if needed and stores ValueText as a
        /// string; passing false to DeleteValue means a missing value raises no error, and all
        /// failures are ignored.
        /// </summary>
        public static void SaveRegister(string RegistryPath, string KeyName, string ValueName, string ValueText)
        {
            try
            {
                RegistryKey rkey;
                rkey = Registry.CurrentUser.CreateSubKey(RegistryPath + "\\" + KeyName);
                if (rkey != null)
                {
                    rkey.DeleteValue(ValueName, false);
                    rkey.SetValue(ValueName, ValueText);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Returns DefaultValue when the key or value is missing or reading fails; a stored value
        /// that is not a string makes the cast throw, which is caught, so that also gives
        /// DefaultValue.
        /// </summary>
        public static string LoadRegister(string RegistryPath, string KeyName, string ValueName, string DefaultValue)
        {
            string sRet = DefaultValue;
            try
            {
                RegistryKey rkey;
                rkey = Registry.CurrentUser.OpenSubKey(RegistryPath + "\\" + KeyName);
                if (rkey != null)
                {
                    sRet = (string)rkey.GetValue(ValueName, DefaultValue);
                }
            }
            catch
            {
            }
            return sRet;
        }

        //將傳入點序列轉換為通用針跡資料
        public static List<clsStitchPoint> GetStitchLineList(List<PointF> PointList, ZH_StitchGlobal.VectorPathType PathType, float Flatness, bool bHalf, bool bKeepOutlinePt, float StitchLength, bool bLongStitch, float UnitRealScale)
        {
            // The result is the first input point, then the pitched points, then the last input
            // point. Every entry after the first is coded LongStitch if bLongStitch is set, else
            // Stitch, so three pitched points give five entries. An empty PointList throws on
            // PointList[0] and yields an empty list.
            List<clsStitchPoint> aList = new List<clsStitchPoint>();
            try
            {
                clsStitchPoint startStitch;
                startStitch = new clsStitchPoint(PointList[0]);
                aList.Add(startStitch);

                List<PointF> PtList = GeoMath.GetPathSegmentPointsWithPitch(PointList, StitchLength, bHalf, bKeepOutlinePt, PathType, Flatness, false, UnitRealScale);
                if (PtList.Count == 0 && !startStitch.Pt.Equals(PointList[0])) { PtList.Add(PointList[0]); }

                CodeTypes stitchCode = CodeTypes.Stitch;
                if (bLongStitch) { stitchCode = CodeTypes.LongStitch; }

                for (int i = 0; i < PtList.Count; i++)
                {
                    clsStitchPoint aStitch;
                    aStitch = new clsStitchPoint(stitchCode, PtList[i]);
                    aList.Add(aStitch);
                }
                clsStitchPoint endStitch;
                endStitch = new clsStitchPoint(stitchCode, PointList[PointList.Count - 1]);
                aList.Add(endStitch);
            }
            catch
            {
                aList.Clear();
            }
            return aList;
        }

        //將傳入跳針序列轉換為通用針跡資料
        public static List<clsStitchPoint> GetJumpLineList(List<PointF> PointList)
        {
            // Each input point becomes a Jump followed by a Stitch at the same spot, so n points
            // give 2n entries.
            List<clsStitchPoint> aList = new List<clsStitchPoint>();
            try
            {
                for (int i = 0; i < PointList.Count; i++)
                {
                    clsStitchPoint aStitch;
                    aStitch = new clsStitchPoint(CodeTypes.Jump, PointList[i]);
                    aList.Add(aStitch);

                    aStitch = new clsStitchPoint(CodeTypes.Stitch, PointList[i]);
                    aList.Add(aStitch);
                }
            }
            catch
            {
                aList.Clear();
            }
            return aList;
        }

        //移除過短的針跡
        public static void RemoveTooShortPoints(ref List<clsStitchPoint> StitchList, float minPicth, float UnitRealScale)
        {
            // A Stitch or LongStitch is kept only if it is farther than minPicth * UnitRealScale
            // from the last kept stitch. Jumps are always kept and do not move that reference
            // point, and any other code is dropped. Example: 0.5 * 10 = 5, so stitches at x = 0, 3
            // and 7 keep 0 and 7. StitchList is replaced only after the loop, so a failure leaves
            // it unchanged.
            List<clsStitchPoint> newList = new List<clsStitchPoint>();
            try
            {
                float minP = minPicth * UnitRealScale;
                PointF lastPt = new PointF();
                PointF currPt = new PointF();
                for (int i = 0; i < StitchList.Count; i++)
                {
                    CodeTypes aType = StitchList[i].Code;
                    switch (aType)
                    {
                        case CodeTypes.Stitch:
                        case CodeTypes.LongStitch:
                            if (i == 0)
                            {
                                lastPt = StitchList[i].Pt;
                                newList.Add(StitchList[i]);
                            }
                            else
                            {
                                currPt = StitchList[i].Pt;
                                if (GeoMath.PointsDistance(lastPt, currPt) > minP)
                                {
                                    newList.Add(StitchList[i]);
                                    lastPt = currPt;
                                }
                                else if (i == StitchList.Count - 1)
                                {
                                    // A final stitch that is too close moves the last kept entry
                                    // onto its position, so the path still ends there; that entry
                                    // is the same object as in the input list, which changes too.
                                    newList[newList.Count - 1].Pt = StitchList[i].Pt;
                                }
                            }
                            break;
                        case CodeTypes.Jump:
                            newList.Add(StitchList[i]);
                            break;
                    }
                }
                StitchList = newList;
            }
            catch
            {
            }
        }

        public static List<clsStitchPoint> RearrangeStitchPoints(List<clsStitchPoint> StitchPath, PointF Pt)
        {
            List<clsStitchPoint> Ans = new List<clsStitchPoint>();
            try
            {
                int Index = 0;
                float minDis = 999999;
                for (int i = 0; i < StitchPath.Count; i++)
                {
                    float tDis = GeoMath.PointsDistance(Pt, StitchPath[i].Pt);
                    if (tDis < minDis)
                    {
                        minDis = tDis;
                        Index = i;
                    }
                }

                int iM = Index;
                // The result starts from the entry nearest Pt (the first one on ties), leaves out
                // the last input entry, wraps round to the start, then repeats the new start. This
                // suits a closed path whose last entry repeats its first: A, B, C, A with C
                // nearest gives C, A, B, C. If the last entry is nearest, the result starts at the
                // first entry instead, and an empty path lands in the catch and is returned as it
                // is.
                for (int i = iM; i < StitchPath.Count - 1; i++)
                {
                    clsStitchPoint aStitch = new clsStitchPoint(StitchPath[i].Code, StitchPath[i].Pt);
                    Ans.Add(aStitch);
                }
                for (int i = 0; i < iM; i++)
                {
                    clsStitchPoint aStitch = new clsStitchPoint(StitchPath[i].Code, StitchPath[i].Pt);
                    Ans.Add(aStitch);
                }
                clsStitchPoint bStitch = new clsStitchPoint(Ans[0].Code, Ans[0].Pt);
                Ans.Add(bStitch);
            }
            catch
            {
                Ans.AddRange(StitchPath);
            }
            return Ans;
        }

        public static int[] GetDefaultFeatherPattern(ref string FeatherName)
        {
            int[] Ans = new int[] { };
            try
            {
                // Takes the first *.FPF file in a Feather folder beside the executable, though
                // Directory.GetFiles does not guarantee the order of files; FeatherName is left
                // unchanged when no file is found.
                string Folder = Application.StartupPath + "\\Feather";
                if (Directory.Exists(Folder))
                {
                    string[] sArray = Directory.GetFiles(Folder, "*.FPF");
                    if (sArray.Length > 0)
                    {
                        string[] pArray = sArray[0].Split('\\');
                        if (pArray.Length > 0) { FeatherName = pArray[pArray.Length - 1]; }
                        List<int> AnsList = ReadFPF(sArray[0]);
                        if (AnsList.Count > 0) { Ans = AnsList.ToArray(); }
                    }
                }
            }
            catch
            {
            }
            return Ans;
        }

        /// <summary>
        /// Reads one integer per line, each within Int16 range, until end of file or an empty line;
        /// a line that fails to parse ends reading and keeps the values read so far.
        /// </summary>
        public static List<int> ReadFPF(string filename)
        {
            List<int> Ans = new List<int>();
            try
            {
                if (File.Exists(filename))
                {
                    StreamReader sr = new StreamReader(filename);
                    string line = sr.ReadLine();
                    while (line != null && line != "")
                    {
                        Ans.Add(Convert.ToInt16(line));
                        line = sr.ReadLine();
                    }
                    sr.Close();
                    sr.Dispose();
                }
            }
            catch
            {
            }
            return Ans;
        }

        public static int GetImageColorCount(Image srcImg)
        {
            try
            {
                // Counts distinct ARGB values over every pixel, so colours that differ only in
                // alpha count separately.
                HashSet<Color> ColorList = new HashSet<Color>();
                Bitmap bm = new Bitmap(srcImg);
                for (int i = 0; i < bm.Size.Width; i++)
                {
                    for (int j = 0; j < bm.Size.Height; j++)
                    {
                        ColorList.Add(bm.GetPixel(i, j));  //取得圖型中所有點的色碼
                    }
                }
                return ColorList.Count;
            }
            catch
            {
                return 0;
            }
        }

        public static string BytesToStr(long bytes)
        {
            try
            {
                // The unit depends on the digit count and uses powers of 1000: 1234567 has seven
                // digits and gives 1.23 MB. A minus sign counts as a digit, so -123 gives -0.12
                // KB.
                string x = bytes.ToString();
                if (x.Length >= 10) { x = (bytes / Math.Pow(10, 9)).ToString("0.00") + " GB"; }
                else if (x.Length >= 7) { x = (bytes / Math.Pow(10, 6)).ToString("0.00") + " MB"; }
                else if (x.Length >= 4) { x = (bytes / Math.Pow(10, 3)).ToString("0.00") + " KB"; }
                else { x += " Bytes"; }
                return x;
            }
            catch
            {
                return "";
            }
        }

        public static int GetColorDis(Color color1, Color color2)
        {
            // Ranges from 0 for equal colours to 765 for black against white; alpha is ignored.
            return Math.Abs(color1.R - color2.R) + Math.Abs(color1.G - color2.G) + Math.Abs(color1.B - color2.B);
        }

        public static Color GetColorByBrightness(Color srcColor, int brightness)
        {
            // Each channel is clamped and the result is always opaque: (250, 10, 100) with +20
            // gives (255, 30, 120).
            int r, g, b;
            r = srcColor.R + brightness;
            g = srcColor.G + brightness;
            b = srcColor.B + brightness;
            if (r < 0) { r = 0; }
            if (r > 255) { r = 255; }
            if (g < 0) { g = 0; }
            if (g > 255) { g = 255; }
            if (b < 0) { b = 0; }
            if (b > 255) { b = 255; }
            return Color.FromArgb(r, g, b);
        }

        public static void TimeDelay(Int16 iTime, Boolean bDoEvevnt)
        {
            try
            {
                // Busy-waits iTime milliseconds at 10000 ticks each; bDoEvevnt lets the UI keep
                // handling messages during the wait, and a zero or negative iTime returns at once.
                long tt;
                tt = DateTime.Now.Ticks;
                while (DateTime.Now.Ticks - tt < iTime * 10000)
                {
                    if (bDoEvevnt) { Application.DoEvents(); }
                }
            }
            catch
            {
            }
        }

        public static Image GetThumbnailImage(Image srcImg, int DstWidth, int DstHeight)
        {
            if (srcImg == null) { return null; }
            
            float h = 1;
            float w = 1;
            float scale = 1;

            w = (float)DstWidth / (float)srcImg.Width;
            h = (float)DstHeight / (float)srcImg.Height;
            // The smaller ratio fits both bounds and keeps the aspect ratio: 400x200 into 100x100
            // gives 0.25 and 0.5, so the result is 100x50. Small images are enlarged, and the
            // sizes are truncated.
            scale = Math.Min(w, h);
            
            return srcImg.GetThumbnailImage((int)(srcImg.Width * scale), (int)(srcImg.Height * scale), null, new System.IntPtr());
        }

        public static void FillPattern(Graphics g, Image image, RectangleF rect)
        {
            RectangleF destRect, srcRect;
            // Tiles from the top-left of rect; tiles at the edges draw only the matching top-left
            // part of the image at pixel scale, so a 250-wide rect with a 100-wide image gets
            // tiles at 0, 100 and 200, the last 50 wide.
            for (float x = rect.X; x < rect.Right; x += image.Width)
            {
                for (float y = rect.Y; y < rect.Bottom; y += image.Height)
                {
                    destRect = new RectangleF(x, y, Math.Min(image.Width, rect.Right - x), Math.Min(image.Height, rect.Bottom - y));
                    srcRect = new RectangleF(0, 0, destRect.Width, destRect.Height);
                    g.DrawImage(image, destRect, srcRect, GraphicsUnit.Pixel);
                }
            }
        }

        /// <summary>
        /// Snaps EndPt along the larger offset so the segment becomes horizontal or vertical, with
        /// a tie giving vertical: from start (0,0), an end of (5,3) becomes (5,0).
        /// </summary>
        public static void GetHVPoint(PointF StartPt,ref PointF EndPt)
        {
            float DX = Math.Abs(StartPt.X - EndPt.X);
            float DY = Math.Abs(StartPt.Y - EndPt.Y);
            if (DX > DY) { EndPt.Y = StartPt.Y; }
            else { EndPt.X = StartPt.X; }
        }
    }
}
