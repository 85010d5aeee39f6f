/*
 * Converts between a stitch file made of two-byte records and the inherited block list. ReadFile
 * walks the records and turns signed per-record offsets into absolute points, grouped into one
 * block per colour. It takes thread colours from a companion .inf file through ReadInfo, then
 * fills any gap with default colours. The WriteFile overloads go the other way: they gather stop,
 * jump and stitch records in a byte list and write it in one call, and the overloads that take a
 * file name first write the .inf file through WriteInfo. StitchBlockList, ColorList, the
 * MinXY/MaxXY extents and the counters are inherited state shared by all these methods, so results
 * depend on what earlier calls left there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using CommonLib;

namespace WorkSystem
{
    /// <summary>
    /// ReadFile resets the counters it increments, except UnknownCount, but appends to
    /// StitchBlockList and ColorList without clearing them first.
    /// </summary>
    public class EXPFile : FileManager
    {
        /// <summary>
        /// Only the list-based WriteFile overload checks this flag; when it is true, that overload
        /// saves a 75 by 55 thumbnail beside the stitch file with a .bmp extension.
        /// </summary>
        public bool bWriteBmp = true;
        /// <summary>
        /// Set by ReadFile to whether the .inf companion was found and parsed; it is false when the
        /// file is missing or any read in it fails.
        /// </summary>
        public bool bReadInfo = false;
        public bool bReadBMP = false;

        /// <summary>
        /// Returns the number of two-byte words in the file (its length halved), not the number of
        /// points, or -1 after any exception, which is shown in a message box. Consecutive jumps
        /// are merged into one jump point. Each stop closes the current block and starts the next
        /// one with the next colour index. Stored points are absolute and have Y negated relative
        /// to the file.
        /// </summary>
        public override int ReadFile(string FileName)
        {
            FileStream fsr_Exp = null;
            byte[] bDataBuffer = new byte[2];
            int iExpLen;
            int iColorCount=0;
            // ptRealPos is the running absolute position in file units; every applied offset is
            // added to it.
            Point ptRealPos = new Point(0, 0), ptOffset;
            int iPointCount=0;
            StitchCount = 0;
            JumpCount = 0;
            JumpCountInFile = 0;
            StopCount = 0;

            // SumOffsetX/Y collect a run of consecutive jumps so that the run yields a single jump
            // point; bSum marks that a run has started.
            int SumOffsetX = 0, SumOffsetY = 0;
            bool bSum = false;
            // bFstStitchRecord is true only until the first stitch of the whole file. bFstStitch
            // is true until the current block gets its start point, and it is set again after each
            // stop.
            bool bFstStitchRecord = true;
            bool bFstStitch = true;

            // codePre holds the kind of the previous record, which is how the end of a run of
            // jumps is detected.
            CodeTypes codeb = CodeTypes.UnKnown;
            CodeTypes codePre = CodeTypes.UnKnown;
            clsStitchBlock StitchBlock = new clsStitchBlock();
            StitchBlock.StartCoord = new PointF(0, 0);
            StitchBlock.ColorId = 0;
            try
            {
                fsr_Exp = File.Open(FileName, FileMode.Open, FileAccess.Read, FileShare.Read);
                BinaryReader br_Exp = new BinaryReader(fsr_Exp);
                // The .inf name below is formed by dropping the last four characters, so it only
                // lines up with a dot and a three-letter extension.
                iExpLen = (int)(fsr_Exp.Length / 2);

                //訊息
                bReadInfo = ReadInfo(FileName.Substring(0, FileName.Length - 4) + ".inf");

                // Each pass takes one two-byte record, plus two more bytes after a 0x80 command.
                // ReadBytes returns an empty array at end of file, which ends the loop. A record
                // cut short by end of file can make an index fail, which lands in the catch and
                // returns -1.
                while ((bDataBuffer = br_Exp.ReadBytes(2)).Length != 0)
                {
                    // A first byte of 0x80 marks a command: the second byte picks its kind, and
                    // the next two bytes carry its offset.
                    if (bDataBuffer[0] == 0x80)
                    {
                        // 0x01 is a stop (colour change); its following pair is a signed offset
                        // that is still applied to the position.
                        if (bDataBuffer[1] == 0x01)
                        {
                            codeb = CodeTypes.Stop;
                            bDataBuffer = br_Exp.ReadBytes(2);
                            ptOffset = new Point(CompltToInt(bDataBuffer[0]), CompltToInt(bDataBuffer[1]));
                        }
                        else if (bDataBuffer[1] == 0x02 || bDataBuffer[1] == 0x04)
                        {
                            codeb = CodeTypes.Jump;
                            bDataBuffer = br_Exp.ReadBytes(2);
                            ptOffset = new Point(CompltToInt(bDataBuffer[0]), CompltToInt(bDataBuffer[1]));
                        }
                        else if (bDataBuffer[1] == 0x80)
                        {
                            codeb = CodeTypes.Jump;
                            bDataBuffer = br_Exp.ReadBytes(2);
                            ptOffset = new Point(0, 0);
                        }
                        else
                        {
                            codeb = CodeTypes.Jump;
                            bDataBuffer = br_Exp.ReadBytes(2);
                            ptOffset = new Point(0, 0);
                        }
                    }
                    else
                    {
                        // Any other first byte is a plain stitch whose two bytes are signed
                        // offsets, e.g. 0x05 0xFE moves by (5, -2).
                        codeb = CodeTypes.Stitch;
                        ptOffset = new Point(CompltToInt(bDataBuffer[0]), CompltToInt(bDataBuffer[1]));
                    }

                    // Jumps are only summed here; they produce a point when the next non-jump
                    // record arrives, so a run of jumps at the very end of the file moves nothing.
                    if (codeb == CodeTypes.Jump)
                    {
                        JumpCountInFile++;
                        // The first jump of a run seeds the sum, and later jumps add to it because
                        // codePre is still Jump. Example: jumps (100,0) and (27,5) give a sum of
                        // (127,5).
                        if (!bSum)
                        {
                            SumOffsetX = ptOffset.X;
                            SumOffsetY = ptOffset.Y;
                            bSum = true;
                        }
                        if (codePre == CodeTypes.Jump)
                        {
                            SumOffsetX += ptOffset.X;
                            SumOffsetY += ptOffset.Y;
                        }
                        codePre = codeb;
                    }
                    else
                    {
                        // The first non-jump after a run of jumps applies the summed move. A
                        // stitch's own offset is folded into the sum and zeroed, so the jump lands
                        // where that stitch lands and the stitch adds no further movement.
                        if (codeb != CodeTypes.Jump && codePre == CodeTypes.Jump)
                        {
                            if (codeb == CodeTypes.Stitch)
                            {
                                if (ptOffset.X != 0 || ptOffset.Y != 0)
                                {
                                    SumOffsetX += ptOffset.X;
                                    SumOffsetY += ptOffset.Y;
                                    ptOffset.X = 0;
                                    ptOffset.Y = 0;
                                }
                            }
                            // The sum is added before the record's own offset, so a stop that
                            // follows jumps moves by both.
                            ptRealPos.X += SumOffsetX;
                            ptRealPos.Y += SumOffsetY;
                            // If the block has no start point yet, the jump target becomes the
                            // block start; otherwise it is stored as a Jump point in the path and
                            // counted.
                            if (bFstStitch)
                            {
                                StitchBlock.StartCoord = new Point(ptRealPos.X, -ptRealPos.Y);
                                bFstStitch = false;
                            }
                            else
                            {
                                clsStitchPoint stitchPoint = new clsStitchPoint(CodeTypes.Jump, ptRealPos.X, -ptRealPos.Y);
                                stitchPoint.Code = CodeTypes.Jump;
                                StitchBlock.StitchPath.Add(stitchPoint);
                                JumpCount++;
                            }
                            // Cleared so that the next jump starts a new run.
                            bSum = false;
                        }
                        ptRealPos.X += ptOffset.X;
                        ptRealPos.Y += ptOffset.Y;

                        //第二行開始的起始位不為0
                        if (bFstStitch && codeb == CodeTypes.Stitch)
                        {
                            // When no jump came first, the block's first stitch sets StartCoord to
                            // its own absolute position. The offset is zeroed afterwards, but it
                            // has already been added to ptRealPos.
                            StitchBlock.StartCoord = new Point(ptRealPos.X, -ptRealPos.Y);
                            ptOffset.X = 0;
                            ptOffset.Y = 0;
                            bFstStitch = false;
                        }

                        // Every Stitch record also becomes a path point, including the one that
                        // set StartCoord, so such a block's first point equals its start.
                        switch (codeb)
                        {
                            case CodeTypes.Stitch:
                                StitchCount++;
                                clsStitchPoint stchPoint = new clsStitchPoint(codeb, ptRealPos.X, -ptRealPos.Y);
                                stchPoint.Code = codeb;
                                StitchBlock.StitchPath.Add(stchPoint);
                                StitchBlock.StitchNum++;
                                // Counts one extra jump when the file's first stitch is not at the
                                // origin, as if a move had reached it.
                                if (bFstStitchRecord)
                                {
                                    if (ptRealPos.X != 0 || ptRealPos.Y != 0)
                                    {
                                        JumpCount++;    //起始位非(0,0)
                                    }
                                }
                                bFstStitchRecord = false;
                                bFstStitch = false;
                                break;
                            case CodeTypes.Jump:
                                JumpCount++;
                                break;
                            // A stop also counts as a jump and finishes the current block; the new
                            // block needs a fresh start point, so bFstStitch is set again.
                            case CodeTypes.Stop:
                                StopCount++;
                                JumpCount++;
                                iColorCount++;
                                // The stop closes the current block (Y negated, as the points).
                                // The following block's colour index is the number of stops seen
                                // so far.
                                StitchBlock.EndCoord = new Point(ptRealPos.X, -ptRealPos.Y);
                                StitchBlockList.Add(StitchBlock);
                                iPointCount++;
                                StitchBlock = new clsStitchBlock();
                                StitchBlock.ColorId = iColorCount;
                                bFstStitch = true;
                                break;
                            case CodeTypes.UnKnown:
                                UnknownCount++;
                                break;
                            default:
                                break;
                        }
                        codePre = codeb;
                    }
                }
                // The last block is always added, even when no record followed the final stop, so
                // a file that ends in a stop yields an empty trailing block.
                StitchBlock.EndCoord = new PointF(ptRealPos.X, -ptRealPos.Y);
                StitchBlockList.Add(StitchBlock);

                fsr_Exp.Close();

                iColorCount = iColorCount + 1;        //有幾種顏色
                // ColorList may already hold entries from ReadInfo or earlier state, and only
                // missing entries are filled. GetColorData gets 1-based numbers from
                // ColorList.Count+1 up to the block count. Example: two .inf colours and three
                // blocks add GetColorData(3).
                if (ColorList.Count < iColorCount)
                {
                    for (int i = ColorList.Count + 1; i <= iColorCount; i++)
                    {
                        clsColorData clrDat = FileManager.GetColorData(i);
                        ColorList.Add(clrDat);
                    }
                }

                // The ColorIds made by this read run from 0 to iColorCount-1, and the fill above
                // keeps every one of them a valid ColorList index.
                for (int i = 0; i < StitchBlockList.Count; i++)
                {
                    clsColorData clrDat = ColorList[StitchBlockList[i].ColorId];
                    StitchBlockList[i].colorR = clrDat.R;
                    StitchBlockList[i].colorG = clrDat.G;
                    StitchBlockList[i].colorB = clrDat.B;
                    StitchBlockList[i].BrandName = clrDat.BrandName;
                    StitchBlockList[i].ColorName = clrDat.ColorName;
                    StitchBlockList[i].ColorNo = clrDat.ColorNo;
                }

                GetSizeRange();
                MoveToCenter();
                return iExpLen;
            }
            catch(Exception ex)
            {
                // Blocks added before a failure stay in StitchBlockList.
                MessageBox.Show("Exception:" + ex.Message, "EXP.ReadFile Error");
                if (fsr_Exp != null)
                    fsr_Exp.Close();
                return -1;
            }
        }
        /// <summary>
        /// Parses the .inf companion written by WriteInfo and appends its colours to ColorList in
        /// record order. Returns false when the file is missing or any read throws. In that case no
        /// colours are added, because records are gathered in an array and appended only after all
        /// of them parse.
        /// </summary>
        private bool ReadInfo(string FileName)
        {
            try
            {
                if (!File.Exists(FileName))
                    return false;

                FileStream fs = File.OpenRead(FileName);
                BinaryReader br_Nssp = new BinaryReader(fs);
                byte[] info;
                // Skips the first four-byte word, where WriteInfo puts 0,0,0,1.
                br_Nssp.ReadBytes(4);

                info = br_Nssp.ReadBytes(4);
                //檢查threadinfo的長度:全部-4  還原成原值
                int ThreadInfoLeghth = info[0] * (int)Math.Pow(256, 3) + info[1] * (int)Math.Pow(256, 2) + info[2] * (int)Math.Pow(256, 1) + info[3];
                // The word just read is big-endian. WriteInfo writes 8 there, so 8 - 4 = 4, and
                // the skip below passes over the four-byte total-length field that follows.
                ThreadInfoLeghth -= 4;

                //讀取threadinfo+4 -- threadinfo.length區段
                br_Nssp.ReadBytes(ThreadInfoLeghth);

                //顏色數量
                info = br_Nssp.ReadBytes(4);
                // ByteArrayToValue reads the four bytes big-endian; it reverses info in place,
                // which does not matter here because info is reassigned next.
                int colorCount = ByteArrayToValue(info);

                clsColorData[] CLrs = new clsColorData[colorCount];
                for (int i = 0; i < colorCount; i++)
                {
                    clsColorData clr = new clsColorData();
                    // k = 7 is where the brand name starts, after the two-byte index, the three
                    // colour bytes and the two-byte colour number.
                    int k = 7;
                    string strTmp = "";
                    info = br_Nssp.ReadBytes(2);
                    // The record length counts its own two bytes, so only len-2 bytes follow. It
                    // is big-endian, as WriteInfo writes it.
                    int len = info[0] * 256 + info[1];
                    info = br_Nssp.ReadBytes(len - 2);
                    byte w1 = info[0];
                    byte w2 = info[1];
                    clr.R = info[2];
                    clr.G = info[3];
                    clr.B = info[4];
                    // The two-byte colour number is rebuilt big-endian and zero-padded to four
                    // digits, e.g. bytes 0x01 0x2C give 300, stored as "0300".
                    clr.ColorNo = (info[5] * 256 + info[6]).ToString("0000");
                    int s = k;
                    // Scans to the NUL terminator and decodes with Encoding.Default, as WriteInfo
                    // encodes. A name with no terminator inside the record runs past the array and
                    // throws, so the method returns false.
                    for (; info[k] != 0; k++) { }
                    strTmp = Encoding.Default.GetString(info, s, k - s);
                    clr.BrandName = strTmp;
                    strTmp = "";
                    k++;
                    s = k;
                    for (; info[k] != 0; k++) { }
                    strTmp = Encoding.Default.GetString(info, s, k - s);
                    clr.ColorName = strTmp;
                    CLrs[i] = clr;
                }

                for (int i = 0; i < CLrs.Length; i++)
                {
                    ColorList.Add(CLrs[i]);
                }

                //結束讀取
                fs.Close();
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Writes the .inf beside the target, then the records through the Stream overload, and
        /// returns that overload's count or -1. The .inf name replaces everything after the last
        /// dot, or is appended when there is no dot, e.g. design.exp gives design.inf. A WriteInfo
        /// failure does not stop the stitch file being written, and an exception from creating the
        /// file is not caught here.
        /// </summary>
        public override int WriteFile(string FilePath)
        {
            //訊息寫檔
            int p = FilePath.LastIndexOf('.');
            if (p < 0) p = FilePath.Length;
            string runPath3 = FilePath.Substring(0, p) + ".inf";
            WriteInfo(StitchBlockList, runPath3);

            FileStream fsw_Exp = new FileStream(FilePath, FileMode.Create);
            int point = WriteFile((System.IO.Stream)fsw_Exp);
            fsw_Exp.Close();
            return point;
        }

        /// <summary>
        /// Turns the absolute points back into relative records in memory and writes them in one
        /// call. Returns stitchcount, or -1 after an exception, in which case the stream is closed.
        /// The colour comparison indexes ColorList by block index rather than ColorId, so ColorList
        /// needs an entry for every block index.
        /// </summary>
        public override int WriteFile(System.IO.Stream stream)
        {
            int stitchcount = 0;

            try
            {
                // All bytes are gathered first, so nothing reaches the stream unless the whole
                // conversion succeeds.
                List<byte> ExpData = new List<byte>();
                //結束座標/起始座標/下一塊目標座標

                PointF preSticthEndPoint = new PointF(0, 0);                      //上一繡塊結束座標
                PointF StitchBlockStartPoint = new PointF(0, 0);                  //繡塊的起始座標
                PointF StitchBlockEndPoint = new PointF(0, 0);                    //繡塊的結束座標
                PointF NextStitchBlockStartPoint = new PointF(0, 0);              //下一塊的起始座標

                CodeTypes type;
                int ox, oy, osx, osy;
                byte bx, by;

                int iPreClrR = 0;
                int iPreClrG = 0;
                int iPreClrB = 0;
                string preBrandName = "";
                string preColorName = "";
                BinaryWriter writer = new BinaryWriter(stream);
                for (int i = 0; i < StitchBlockList.Count; i++)
                {
                    clsStitchBlock singleItem = StitchBlockList[i];
                    int start_pos_x = 0, start_pos_y = 0;
                    // Stays true for the first block. For later blocks it decides whether a stop
                    // is written before them.
                    bool bGetNewColor = true;
                    #region 取得新顏色值
                    //取得新顏色值
                    if (i == 0)
                    {
                        iPreClrR = ColorList[i].R;
                        iPreClrG = ColorList[i].G;
                        iPreClrB = ColorList[i].B;
                        preBrandName = ColorList[i].BrandName;
                        preColorName = ColorList[i].ColorName;
                    }
                    else
                    {
                        // If consecutive entries match in RGB, brand and name, they are treated as
                        // one colour, and no stop separates their blocks.
                        if (ColorList[i].R == iPreClrR &&
                        ColorList[i].G == iPreClrG &&
                        ColorList[i].B == iPreClrB &&
                        ColorList[i].BrandName == preBrandName &&
                        ColorList[i].ColorName == preColorName)
                        {
                            bGetNewColor = false;
                        }
                        else
                        {
                            iPreClrR = ColorList[i].R;
                            iPreClrG = ColorList[i].G;
                            iPreClrB = ColorList[i].B;
                            preBrandName = ColorList[i].BrandName;
                            preColorName = ColorList[i].ColorName;
                        }

                    }
                    #endregion
                    StitchBlockStartPoint = singleItem.StartCoord;
                    //回到繡塊起始點
                    if (i == 0)
                    {
                        // For the first block, the move from the origin to its start is written as
                        // jumps, but only when the truncated start is not (0,0).
                        if ((int)StitchBlockStartPoint.X != 0 ||
                            (int)StitchBlockStartPoint.Y != 0)
                        {
                            start_pos_x = (int)StitchBlockStartPoint.X;
                            start_pos_y = (int)StitchBlockStartPoint.Y;
                        }
                    }
                    if (i > 0)
                    {
                        //發送換顏色命令
                        if (bGetNewColor)
                        {
                            // 0x80 0x01 is the stop command, and the 0x00 0x00 written below
                            // serves as its offset pair.
                            type = CodeTypes.Stop;
                            byte cmd6_2 = 0x80, cmd6_3 = 0x01;
                            ExpData.Add(cmd6_2);
                            ExpData.Add(cmd6_3);
                            stitchcount = stitchcount + 1;
                        }
                        //回起始點
                        preSticthEndPoint = StitchBlockEndPoint;
                        // Offset from the previous block's last written point to this block's
                        // start. Both are truncated to int before subtracting, e.g. 12.7 - 3.2
                        // gives 12 - 3 = 9.
                        NextStitchBlockStartPoint.X = (int)StitchBlockStartPoint.X - (int)preSticthEndPoint.X;
                        NextStitchBlockStartPoint.Y = (int)StitchBlockStartPoint.Y - (int)preSticthEndPoint.Y;
                        start_pos_x = (int)NextStitchBlockStartPoint.X;
                        start_pos_y = (int)NextStitchBlockStartPoint.Y;
                        // This zero pair is written even without a stop, in which case it reads
                        // back as a stitch of (0,0).
                        byte cmd1 = 0, cmd2 = 0;
                        ExpData.Add(cmd1);
                        ExpData.Add(cmd2);
                        stitchcount = stitchcount = stitchcount + 1;
                    }
                    if (start_pos_x != 0 ||
                        start_pos_y != 0)
                    {
                        type = CodeTypes.Jump;
                        ox = System.Math.Abs(start_pos_x);
                        oy = System.Math.Abs(start_pos_y);

                        // A move larger than 127 on either axis is cut into chunks that keep the x
                        // to y ratio. Example: 300 by 100 gives (127,42), (127,42) and a final
                        // (46,16), which sum back to 300 by 100.
                        while (ox > 127 || oy > 127)
                        {
                            osx = ox;
                            osy = oy;

                            // Clamps the larger axis to 127 and scales the other in proportion,
                            // rounding down with integer division; the second check handles y
                            // being the larger axis.
                            while (osx > 127 || osy > 127)
                            {
                                if (osx > 127)
                                {
                                    osx = 127;
                                    osy = (osx * oy) / ox;
                                }

                                if (osy > 127)
                                {
                                    osy = 127;
                                    osx = (osy * ox) / oy;
                                }
                            }

                            // The work is done on magnitudes, and then the original sign is
                            // restored. IntToComplt turns each value into a one-byte
                            // two's-complement value.
                            if (start_pos_x < 0)
                                bx = IntToComplt(-osx);
                            else
                                bx = IntToComplt(osx);

                            if (start_pos_y < 0)
                                by = IntToComplt(-osy);
                            else
                                by = IntToComplt(osy);

                            // 0x80 0x04 marks a jump, and the command word and the offset word are
                            // each counted.
                            byte cmd4_1 = 0x80, cmd4_2 = 0x04;
                            ExpData.Add(cmd4_1);
                            ExpData.Add(cmd4_2);
                            stitchcount = stitchcount + 1;
                            ExpData.Add(bx);
                            ExpData.Add(by);
                            stitchcount = stitchcount + 1;
                            ox = ox - osx;
                            oy = oy - osy;
                        }

                        // The remainder, at most 127 on each axis, is always written as a final
                        // jump.
                        if (start_pos_x < 0)
                            bx = IntToComplt(-ox);
                        else
                            bx = IntToComplt(ox);

                        if (start_pos_y < 0)
                            by = IntToComplt(-oy);
                        else
                            by = IntToComplt(oy);

                        byte cmd5_1 = 0x80, cmd5_2 = 0x04;
                        ExpData.Add(cmd5_1);
                        ExpData.Add(cmd5_2);
                        stitchcount = stitchcount + 1;
                        ExpData.Add(bx);
                        ExpData.Add(by);
                        stitchcount = stitchcount + 1;
                    }

                    // Path points are absolute, so each one becomes an offset from the previous
                    // point, starting from the block start.
                    StitchBlockEndPoint = StitchBlockStartPoint;
                    for (int j = 0; j < singleItem.StitchPath.Count; j++)
                    {

                        clsStitchPoint singlePt = singleItem.StitchPath[j];
                        type = singlePt.Code;

                        // The start and end variables are reused here as the previous point and
                        // the current point.
                        preSticthEndPoint = StitchBlockEndPoint;
                        StitchBlockStartPoint = singlePt.Pt;
                        StitchBlockEndPoint = StitchBlockStartPoint;

                        NextStitchBlockStartPoint.X = (int)StitchBlockStartPoint.X - (int)preSticthEndPoint.X;
                        NextStitchBlockStartPoint.Y = (int)StitchBlockStartPoint.Y - (int)preSticthEndPoint.Y;


                        start_pos_x = (int)NextStitchBlockStartPoint.X;
                        start_pos_y = (int)NextStitchBlockStartPoint.Y;
                        ox = System.Math.Abs(start_pos_x);
                        oy = System.Math.Abs(start_pos_y);

                        // This uses the same chunking as above; for stitches the chunks are plain
                        // stitch records, so a long stitch is split into several shorter ones.
                        while (ox > 127 || oy > 127)
                        {
                            osx = ox;
                            osy = oy;

                            while (osx > 127 || osy > 127)
                            {
                                if (osx > 127)
                                {
                                    osx = 127;
                                    osy = (osx * oy) / ox;
                                }

                                if (osy > 127)
                                {
                                    osy = 127;
                                    osx = (osy * ox) / oy;
                                }
                            }

                            if (start_pos_x < 0)
                                bx = IntToComplt(-osx);
                            else
                                bx = IntToComplt(osx);

                            if (start_pos_y < 0)
                                by = IntToComplt(-osy);
                            else
                                by = IntToComplt(osy);

                            // Only jumps get the 0x80 0x04 prefix, and here the prefix is not
                            // added to stitchcount.
                            if (type == CodeTypes.Jump)
                            {
                                byte cmd1 = 0x80, cmd2 = 0x04;
                                ExpData.Add(cmd1);
                                ExpData.Add(cmd2);
                            }
                            ExpData.Add(bx);
                            ExpData.Add(by);
                            stitchcount = stitchcount + 1;
                            ox = ox - osx;
                            oy = oy - osy;
                        }

                        // The final remainder is written even when it is (0,0), as for a point
                        // equal to the previous one.
                        if (start_pos_x < 0)
                            bx = IntToComplt(-ox);
                        else
                            bx = IntToComplt(ox);

                        if (start_pos_y < 0)
                            by = IntToComplt(-oy);
                        else
                            by = IntToComplt(oy);

                        if (type == CodeTypes.Jump)
                        {
                            byte cmd1 = 0x80, cmd2 = 0x04;
                            ExpData.Add(cmd1);
                            ExpData.Add(cmd2);
                        }
                        ExpData.Add(bx);
                        ExpData.Add(by);
                        stitchcount = stitchcount + 1;
                    }


                }
                // The stream is left open on success; closing it is up to the caller.
                writer.Write(ExpData.ToArray());
                return stitchcount;
            }
            catch(Exception ex)
            {
                MessageBox.Show("Exception:" + ex.Message, "EXP.WriteFile Error");
                if (stream != null)
                    stream.Close();
                return -1;
            }
        }

        /// <summary>
        /// 分上下針寫出繡檔
        /// </summary>
        /// <param name="StitchBlockList">格式化之後的繡塊</param>
        /// <param name="BlockJumpList">繡塊與繡塊間的連線</param>
        /// <param name="FileName">繡檔存檔路徑</param>
        /// <returns>傳回檔案讀寫結果</returns>
        public bool WriteFile(List<clsStitchBlock> StitchBlockList,
                              List<List<clsStitchPoint>> BlockJumpList,
                              string FileName)
        {
            // Unlike the other overloads, this one writes path points and BlockJumpList entries as
            // they are, taking them as offsets already within one record's range, with no
            // chunking. Every block after the first is preceded by a stop. BlockJumpList needs one
            // list per block, matched by index. The count kept in stitchcount is not returned.
            int stitchcount = 0;
            FileStream fs = null;
            try
            {
                List<byte> ExpData = new List<byte>();
                CodeTypes type;
                int x, y;
                byte bx, by;

                //寫入訊息檔
                int pInx = FileName.LastIndexOf('.');
                // The .inf and .bmp names reuse the part of FileName before its last dot, or the
                // whole name when there is no dot.
                if (pInx < 0) pInx = FileName.Length;
                string runInfPath = FileName.Substring(0, pInx) + ".inf";
                WriteInfo(StitchBlockList, runInfPath);

                // 寫入BMP檔，繡圖形狀縮圖寫到bmp
                if (bWriteBmp)
                {
                    string runPath2 = FileName.Substring(0, pInx) + ".bmp";
                    // The thumbnail uses the current MinXY and MaxXY extents and ColorList, not
                    // values computed from this list.
                    Bitmap WriteMap = DrawFileBitmap(StitchBlockList, 75, 55);
                    if (WriteMap != null)   //有可能寫BMP發生錯誤
                    {
                        WriteMap.Save(runPath2, ImageFormat.Bmp);
                    }
                }
                //開啟檔案寫入資料
                fs = File.Open(FileName, FileMode.Create);
                BinaryWriter writer = new BinaryWriter(fs);

                #region 寫入資料
                for (int i = 0; i < StitchBlockList.Count; i++)
                {
                    clsStitchBlock singleItem = StitchBlockList[i];
                    //如果不是第一件繡塊，則發送換顏色命令
                    if (i != 0)
                    {
                        // The zero pair written next serves as the stop's offset.
                        type = CodeTypes.Stop;
                        byte cmd6_2 = 0x80, cmd6_3 = 0x01;
                        ExpData.Add(cmd6_2);
                        ExpData.Add(cmd6_3);
                        stitchcount = stitchcount + 1;
                        //終點歸(0,0)
                        byte cmdEnd4_1 = 0x00, cmdEnd4_2 = 0x00;
                        ExpData.Add(cmdEnd4_1);
                        ExpData.Add(cmdEnd4_2);
                        stitchcount = stitchcount + 1;
                    }

                    List<clsStitchPoint> jumpList = BlockJumpList[i];
                    //繡塊間的跳針線
                    for (int j = 0; j < jumpList.Count; j++)
                    {
                        type = CodeTypes.Jump;
                        // Coordinates are rounded to whole numbers by formatting with "0" and
                        // parsing back. Each one is expected to lie within -128 to 127, since the
                        // casts keep a single byte.
                        x = int.Parse(jumpList[j].Pt.X.ToString("0"));
                        y = int.Parse(jumpList[j].Pt.Y.ToString("0"));
                        bx = (byte)((sbyte)x);
                        by = (byte)((sbyte)y);
                        byte cmd4_9 = 0x80, cmd4_10 = 0x04;
                        ExpData.Add(cmd4_9);
                        ExpData.Add(cmd4_10);
                        stitchcount = stitchcount + 1;
                        ExpData.Add(bx);
                        ExpData.Add(by);
                        stitchcount = stitchcount + 1;
                    }

                    for (int k = 0; k < singleItem.StitchPath.Count; k++)
                    {
                        clsStitchPoint singlePt = singleItem.StitchPath[k];
                        type = singlePt.Code;
                        x = int.Parse(singlePt.Pt.X.ToString("0"));
                        y = int.Parse(singlePt.Pt.Y.ToString("0"));
                        bx = (byte)((sbyte)x);
                        by = (byte)((sbyte)y);
                        // Only Jump points get the 0x80 0x04 prefix; every other code is written
                        // as a plain stitch record.
                        if (type == CodeTypes.Jump)
                        {
                            byte cmd4_3 = 0x80, cmd4_4 = 0x04;
                            ExpData.Add(cmd4_3);
                            ExpData.Add(cmd4_4);
                        }
                        ExpData.Add(bx);
                        ExpData.Add(by);
                        stitchcount = stitchcount + 1;
                    }
                }
                //將所有記憶體的byte 流寫檔
                writer.Write(ExpData.ToArray());
                #endregion

                fs.Close();
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Exception:" + ex.Message, "EXP.WriteFile Error");
                if (fs != null)
                    fs.Close();
                return false;
            }
        }
        /// <summary>
        /// Builds one colour record per block, in block order and without merging repeated colours,
        /// then writes a header and the records to FileName, replacing any existing file. Colours
        /// come from each block's own fields, not from ColorList. Returns false after a message box
        /// on failure.
        /// </summary>
        private bool WriteInfo(List<clsStitchBlock> StitchBlockList, string FileName)
        {
            FileStream fs = null;
            List<byte[]> ThreadList = new List<byte[]>();
            try
            {
                //寫入顏色
                for (int i = 0; i < StitchBlockList.Count; i++)
                {
                    clsStitchBlock singleItem = StitchBlockList[i];

                    int id = singleItem.ColorId;
                    clsColorData Color = new clsColorData();
                    Color.ColorIdx = id;
                    Color.R = singleItem.colorR;
                    Color.G = singleItem.colorG;
                    Color.B = singleItem.colorB;
                    Color.BrandName = singleItem.BrandName;
                    Color.ColorNo = singleItem.ColorNo;
                    Color.ColorName = singleItem.ColorName;

                    List<byte> TmpWrite = new List<byte>();
                    // The record length counts its own two length bytes, 7 fixed bytes (two-byte
                    // index, R, G, B, two-byte colour number) and both names with their NUL
                    // terminators. Example: a 2-byte brand and a 3-byte name give 2+7+2+1+3+1 =
                    // 16.
                    int iLen = 2 + 7 + Encoding.Default.GetByteCount(Color.BrandName) + 1 + Encoding.Default.GetByteCount(Color.ColorName) + 1;
                    byte[] mb = ValueToByteArray(iLen, 2); //2bytes
                    for (int k = 0; k < mb.Length; k++)
                    {
                        TmpWrite.Add(mb[k]);
                    }
                    // 1-based sequence number of the record.
                    mb = ValueToByteArray(ThreadList.Count + 1, 2);
                    for (int k = 0; k < mb.Length; k++)
                    {
                        TmpWrite.Add(mb[k]);
                    }
                    TmpWrite.Add(Color.R);
                    TmpWrite.Add(Color.G);
                    TmpWrite.Add(Color.B);
                    //顏色編號
                    int cls = 0;
                    // A colour number that does not parse as an integer is written as 0. The value
                    // is split big-endian into a high and a low byte, e.g. 300 becomes 0x01 0x2C.
                    int.TryParse(Color.ColorNo, out cls);
                    byte lar = (byte)(cls / 256);
                    byte sml = (byte)(cls % 256);
                    TmpWrite.Add(lar);
                    TmpWrite.Add(sml);
                    //厰商名稱與顏色代號
                    mb = Encoding.Default.GetBytes(Color.BrandName + '\0');
                    for (int k = 0; k < mb.Length; k++)
                    {
                        TmpWrite.Add(mb[k]);
                    }
                    mb = Encoding.Default.GetBytes(Color.ColorName + '\0');
                    for (int k = 0; k < mb.Length; k++)
                    {
                        TmpWrite.Add(mb[k]);
                    }
                    ThreadList.Add(TmpWrite.ToArray());
                }

                //訊息檔File開啟
                fs = File.Open(FileName, FileMode.Create);

                BinaryWriter wr = new BinaryWriter(fs);
                byte[] b;
                // Header words are big-endian: 1, then 8, then the total record length plus 8,
                // then the record count. ReadInfo skips the first and third words and uses the
                // second to reach the count.
                b = new byte[] { 0, 0, 0, 0x01 };
                wr.Write(b);
                b = new byte[] { 0, 0, 0, 0x08 }; //thread元素
                wr.Write(b);
                //計算threadinfo長度
                int threadlen = 0;
                for (int i = 0; i < ThreadList.Count; i++)
                {
                    threadlen += ThreadList[i].Length;
                }
                b = ValueToByteArray(threadlen + 8, 4);
                wr.Write(b);
                //放顏色數量
                byte colorCount = (byte)(ThreadList.Count);
                b = new byte[] { 0, 0, 0, colorCount };
                wr.Write(b);
                for (int i = 0; i < ThreadList.Count; i++)
                {
                    wr.Write(ThreadList[i]);
                }

                fs.Close();
                return true;
            }
            catch(Exception ex)
            {
                MessageBox.Show("Exception:" + ex.Message, "EXP.WriteInfo Error");
                if (fs != null)
                    fs.Close();
                return false;
            }
        }

        /// <summary>
        /// Draws a Width by Height preview scaled to the tighter of the two axes, with Y flipped so
        /// that up in the design is up in the image. Each path point is added as an offset to the
        /// pen position; Stitch and Edge points draw a line, and other codes only move the pen.
        /// Returns null if anything throws.
        /// </summary>
        private Bitmap DrawFileBitmap(List<clsStitchBlock> StitchBlockList, int Width, int Height)
        {
            try
            {
                //計算最大繡幅，寬高以大者為計算繡幅
                int totalwidth = MaxXY.X - MinXY.X;
                int totalheight = MaxXY.Y - MinXY.Y;
                float times = (float)Width / (float)totalwidth;
                float heightTimes = (float)Height / (float)totalheight;
                // The smaller scale is used so that both axes fit. Example: a 300 by 200 design in
                // 75 by 55 gives 0.25 against 0.275, so 0.25.
                if (heightTimes < times)
                    times = heightTimes;
                // These offsets put the midpoint of MinXY and MaxXY at the image centre, e.g. MinX
                // -150 and MaxX 150 with scale 0.25 place x = 0 at 37.5.
                PointF start = new PointF(((float)(Width - (MaxXY.X + MinXY.X) * times)) / 2, ((float)Height + (float)(MaxXY.Y + MinXY.Y) * times) / 2);
                Bitmap TmpBitmap = new Bitmap(Width, Height, PixelFormat.Format24bppRgb);
                Graphics g = Graphics.FromImage(TmpBitmap);
                g.Clear(Color.White);
                PointF drawst = new PointF(0, 0);
                PointF drawend = new PointF(0, 0);
                Pen pen = new Pen(Color.Black);
                for (int i = 0; i < StitchBlockList.Count; i++)
                {
                    clsStitchBlock singleStitch = StitchBlockList[i];
                    int icolor = singleStitch.ColorId;
                    // The pen colour comes from ColorList by ColorId, so every block's ColorId
                    // must be a valid ColorList index.
                    pen.Color = Color.FromArgb(255, ColorList[icolor].R, ColorList[icolor].G, ColorList[icolor].B);
                    drawst.X = singleStitch.StartCoord.X * times + start.X;
                    drawst.Y = -(singleStitch.StartCoord.Y) * times + start.Y;
                    for (int j = 0; j < singleStitch.StitchPath.Count; j++)
                    {
                        clsStitchPoint singlePt = singleStitch.StitchPath[j];
                        // The first point only moves the pen away from the block start, so no line
                        // is drawn leading into a block.
                        if (j == 0)
                        {
                            drawst.X = drawst.X + singlePt.Pt.X * times;
                            drawst.Y = drawst.Y - singlePt.Pt.Y * times;
                        }
                        else
                        {
                            drawend.X = drawst.X + singlePt.Pt.X * times;
                            drawend.Y = drawst.Y - singlePt.Pt.Y * times;
                            if (singlePt.Code == CodeTypes.Stitch ||
                                singlePt.Code == CodeTypes.Edge)
                            {
                                g.DrawLine(pen, drawst, drawend);
                            }
                            drawst = drawend;
                        }
                    }
                }
                return TmpBitmap;
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// Returns the low byteLength bytes of Value, most significant first. This relies on
        /// BitConverter giving little-endian order, so reversing puts the high byte first, and the
        /// copy keeps the rightmost bytes. Example: 300 with length 2 goes from {2C,01,00,00} to
        /// {00,00,01,2C} to {01,2C}; lengths over four are padded with leading zeros.
        /// </summary>
        private byte[] ValueToByteArray(int Value, int byteLength)
        {
            byte[] p = BitConverter.GetBytes(Value);
            byte[] l = new byte[byteLength];
            //反向排列，ABCD->DCBA
            int I1 = 0, I2 = p.Length - 1;
            while (I1 < p.Length / 2)
            {
                byte P = p[I1];
                p[I1] = p[I2];
                p[I2] = P;
                I1++; I2--;
            }
            //byte複製到字串長度所需位元組陣列
            for (int i=byteLength-1,j=p.Length-1; i >= 0 && j >= 0; i--,j--)
            {
                l[i] = p[j];
            }
            return l;
        }
        /// <summary>
        /// Reads a big-endian array as an int by reversing it in place, which leaves the caller's
        /// bytes reversed, and then letting ToInt32 read it little-endian. The array needs at least
        /// four bytes, and only the first four after reversal are used. Example: {0,0,0,5} becomes
        /// {5,0,0,0} and reads as 5.
        /// </summary>
        private int ByteArrayToValue(byte[] byteArray)
        {
            int len = byteArray.Length;
            byte[] p = new byte[len];
            //反向copy為4bytes數值陣列
            //反向排列，ABCD->DCBA
            int I1 = 0, I2 = byteArray.Length - 1;
            while (I1 < byteArray.Length / 2)
            {
                byte B = byteArray[I1];
                byteArray[I1] = byteArray[I2];
                byteArray[I2] = B;
                I1++; I2--;
            }
            for (int i = byteArray.Length-1, j = byteArray.Length-1; i >= 0 && j >= 0; i--, j--)
            {
                p[i] = byteArray[j];
            }

            return BitConverter.ToInt32(p, 0);
        }
        /// <summary>
        /// Reads a byte as a two's-complement value from -128 to 127. Above 127, -(b XOR 255) - 1
        /// equals b - 256, e.g. 0xFE gives -1 - 1 = -2.
        /// </summary>
        private int CompltToInt(byte byteValue)
        {
            int iT = (int)byteValue;
            if (iT > 127)
            {
                iT = -(byteValue ^ 255) - 1;
            }
            return iT;
        }
        /// <summary>
        /// Inverse of CompltToInt for -128 to 127: a negative v becomes (-v - 1) XOR 255, e.g. -2
        /// gives 1 XOR 255 = 0xFE, while non-negative values are cast directly.
        /// </summary>
        private byte IntToComplt(int iValue)
        {
            byte byT = (byte)iValue;
            if (iValue < 0)
            {
                byT = (byte)(-iValue - 1);
                byT = (byte)(byT ^ 255);
            }
            return byT;
        }
    }
}
