/*
 * Reads a text file of integer coordinate pairs into a single black stitch block and records its
 * point count and bounds. Lines before the one starting with "{" are ignored, lines starting with
 * "/" are skipped, and reading stops after a line whose last comma field contains "EOR". Depending
 * on bAbs, pairs are taken as absolute points or as offsets summed into running totals. Every
 * point is then rotated from (x, y) to (y, -x). The result is the point count, or -1 if any
 * exception occurs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using CommonLib;

namespace WorkSystem
{
    public class TXTFile : FileManager
    {
        private List<PointF> PointList = new List<PointF>();
		public bool bAbs = true;

		/// <summary>
		/// Stores the flag in the field before delegating, so later calls to ReadFile(string) keep
		/// using this mode.
		/// </summary>
		public int ReadFile(string FileName, bool bAbs)
        {
            this.bAbs = bAbs;
            return this.ReadFile(FileName);
        }
        public override int ReadFile(string FileName)
        {
            List<PointF> tempList = new List<PointF>();
            StreamReader hFile = null;
            string sCommand = "";
            bool bReadData = false;
            // Once set, the read loop ends after the current line's pairs are stored.
            bool bEOR = false;
            try
            {
                // The point, block and colour lists are cleared so earlier reads do not carry over.
                this.PointList.Clear();
                StitchBlockList.Clear();
                ColorList.Clear();
                hFile = new StreamReader(FileName);
                while ((sCommand = hFile.ReadLine()) != null)
                {
                    sCommand = sCommand.Trim();
                    // The brace marks the start of coordinate data and is removed, so pairs on the
                    // same line are parsed too.
                    if (sCommand.StartsWith("{"))
                    {
                        bReadData = true;
                        sCommand = sCommand.Substring(1, sCommand.Length - 1);
                    }
                    if (sCommand.StartsWith("/")) continue;
                    sCommand = sCommand.ToUpper();
                    //若開始讀取座標資料則開始讀取
                    if (bReadData)
                    {
                        string[] xy = sCommand.Split(',');
                        if (xy.Length > 0)
                        {
                            // endIndex is the last field index, and the loop reads two fields per
                            // pass, so "10,20,30,40" gives endIndex 3 and pairs at indices 0 and
                            // 2. For "10,20,EOR" it drops to 1, leaving only the pair (10,20).
                            int endIndex = xy.Length - 1;
                            if (xy[xy.Length - 1].IndexOf("EOR") >= 0)
                            {
                                endIndex--;
                                bEOR = true;
                            }
                            for (int i = 0; i < endIndex; i++)
                            {
                                xy[i] = xy[i].Trim();
                                //移除FP前置詞
                                if (xy[i].IndexOf("FP") >= 0) xy[i] = xy[i].Substring(2, xy[i].Length - 2);
                                //將+號移除
                                if (xy[i][0] == '+') xy[i] = xy[i].Substring(1, xy[i].Length - 1);
                                // Fields must be plain integers once the FP prefix or a leading
                                // plus sign is removed; a parse failure falls to the catch block.
                                int x = int.Parse(xy[i]);
                                // Moves to the y field, so the for-loop increment lands on the
                                // next x field.
                                i++;
                                xy[i] = xy[i].Trim();
                                //移除FP前置詞
                                if (xy[i].IndexOf("FP") >= 0) xy[i] = xy[i].Substring(2, xy[i].Length - 2);
                                //將+號移除
                                if (xy[i][0] == '+') xy[i] = xy[i].Substring(1, xy[i].Length - 1);
                                int y = int.Parse(xy[i]);
                                tempList.Add(new Point(x, y));
                            }
                        }
                    }
                    if (bEOR) break;
                }
                hFile.Close();

                if (bAbs)
                {
                    // Example: (10,20) is stored as (20,-10).
                    for (int i = 0; i < tempList.Count; i++)
                    {
                        PointList.Add(new PointF(tempList[i].Y, -tempList[i].X));
                    }
                }
                else
                {
                    float tempX = 0;
                    float tempY = 0;
                    for (int i = 0; i < tempList.Count; i++)
                    {
                        // Each point is an offset from the previous one; the running totals are
                        // rotated like absolute points.
                        tempX += tempList[i].X;
                        tempY += tempList[i].Y;
                        // Example: offsets (10,0),(5,5) give totals (10,0),(15,5), stored as
                        // (0,-10),(5,-15).
                        PointList.Add(new PointF(tempY, -tempX));
                    }
                }
                
               

                clsStitchBlock Block = new clsStitchBlock();

                if (PointList.Count > 0)
                {
                    // Starting bounds of ±999999 are replaced by the first point.
                    float minX = 999999;
                    float minY = 999999;
                    float maxX = -999999;
                    float maxY = -999999;
                    for (int i = 0; i < PointList.Count; i++)
                    {
                        PointF point = PointList[i];
                        clsStitchPoint DesignPoint = new clsStitchPoint(point);
                        Block.StitchPath.Add(DesignPoint);
                        //取得圖面座標上下左右四個邊
                        if (point.X < minX) minX = point.X;
                        if (point.Y < minY) minY = point.Y;
                        if (point.X > maxX) maxX = point.X;
                        if (point.Y > maxY) maxY = point.Y;
                    }
                    // ColorId 0 refers to the single black colour added to ColorList just below.
                    Block.StartCoord = PointList[0];
                    Block.ColorId = 0;
                    Block.StitchNum = PointList.Count;
                    StitchBlockList.Add(Block);
                    //色號為黑色
                    clsColorData Color = new clsColorData();
                    Color.R = System.Drawing.Color.Black.R;
                    Color.G = System.Drawing.Color.Black.G;
                    Color.B = System.Drawing.Color.Black.B;
                    ColorList.Add(Color);
                    StitchCount = PointList.Count;
                    // Y is negated back and values are truncated to int, so stored Y values from
                    // -15 to 0 give MinXY.Y 0 and MaxXY.Y 15.
                    MinXY = new Point((int)minX, (int)-maxY);
                    MaxXY = new Point((int)maxX, (int)-minY);
                }
            }
            catch
            {
                if (hFile != null)
                {
                    hFile.Close();
                }

                return -1;
            }

            // Returns 0 when no "{" line is found.
            return PointList.Count;
        }
    }
}
