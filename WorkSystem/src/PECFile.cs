/*
 * Reads a stitch file that has a color table at offset 0x38 and variable-length stitch records
 * from 0x21C. The color table is resolved into ColorList first. Records are then decoded into
 * relative moves that are summed into an absolute position. Runs of jumps are merged into one
 * move. Points are grouped into stitch blocks split at each color change, and the drawing bounds
 * and stitch, jump and stop counts are tracked along the way. Results go into the lists and
 * counters inherited through PESFile and FileManager.
 */
using CommonLib;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace WorkSystem
{
    public class PECFile : PESFile
    {
        /// <summary>
        /// Returns the number of records decoded, including the end marker, or -1 for an empty file
        /// or any exception.
        /// </summary>
        public override int ReadFile(string FileName)
        {
            int byteNo, dtX, dtY;
            bool bYetLoadStart;

            CodeTypes prevCode = CodeTypes.NONE, curCode;

            FileStream stream = null;
            try
            {
                stream = File.Open(FileName, FileMode.Open, FileAccess.Read);

                byteNo = (int)(stream.Length - 512) / 3;
                byte b0, b1, b2;
                int nX = 0;
                int nY = 0;

                int maxX = -999999;
                int minX = 999999;
                int maxY = -999999;
                int minY = 999999;

                BinaryReader br = new BinaryReader(stream);

                // PeekChar below 1 (end of stream, or a first character that decodes as 0) is
                // treated as an unsupported format.
                if (br.PeekChar() < 1)
                {
                    string msgTitle = "Error", msg = "The file format is not available !!";
                    if (Settings.curLanguage != null)
                    {
                        string msgbuf = Settings.curLanguage.ApplyMessage("MsgTip_Error");
                        msgTitle = (msgbuf == "") ? msgTitle : msgbuf;

                        msgbuf = Settings.curLanguage.ApplyMessage("Msg_NoSupportFormat");
                        msg = (msgbuf == "") ? msg : msgbuf;
                    }
                    MessageBox.Show(msg, msgTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    br.Close();
                    return -1;
                }
                br.BaseStream.Position = 0x38;
                // The byte at 0x38 is one less than the number of color entries that follow it.
                int count = br.ReadByte() + 1;
                List<KeyValuePair<bool, int>> colorList = new List<KeyValuePair<bool, int>>();
                List<KeyValuePair<bool, int>> loadList = new List<KeyValuePair<bool, int>>();

                // A zero entry becomes its own numbered color (cN = 1, 2, ...), while repeated
                // non-zero entries are loaded only once. Bytes 5, 0, 5 give colorList
                // (false,5),(true,1),(false,5) and loadList (false,5),(true,1), so ColorList gets
                // two colors.
                for (int j = 0, cN = 1; j < count; j++)
                {
                    byte NewColor = br.ReadByte();
                    if (NewColor == 0x00)
                    {
                        colorList.Add(new KeyValuePair<bool, int>(true, cN));
                        loadList.Add(new KeyValuePair<bool, int>(true, cN));
                        cN++;
                    }
                    else
                    {
                        colorList.Add(new KeyValuePair<bool, int>(false, NewColor));
                        bool bIsLoad = false;
                        for (int i = 0; i < loadList.Count; i++)
                        {
                            if (loadList[i].Value == NewColor)
                            {
                                bIsLoad = true;
                                break;
                            }
                        }
                        if (!bIsLoad)
                        {
                            loadList.Add(new KeyValuePair<bool, int>(false, NewColor));
                        }
                    }
                }
                for (int j = 0, cN = 1; j < loadList.Count; j++)
                {
                    // Numbered entries are looked up with the static FileManager.GetColorData, and
                    // non-zero entries with this class's own GetColorData, so ColorList index i
                    // matches loadList index i.
                    if (loadList[j].Key)
                    {
                        clsColorData cd = FileManager.GetColorData(loadList[j].Value);
                        ColorList.Add(cd);
                    }
                    else
                    {
                        clsColorData cd = this.GetColorData(loadList[j].Value);
                        ColorList.Add(cd);
                    }
                }

                // Skips 6 single bytes and 6 Int16 values (18 bytes), so stitch records begin at
                // 0x21C.
                br.BaseStream.Position = 0x20A;
                br.ReadByte();
                br.ReadByte();
                br.ReadByte();
                br.ReadByte();
                br.ReadByte();
                br.ReadByte();
                br.ReadInt16();
                br.ReadInt16();
                br.ReadInt16();
                br.ReadInt16();
                br.ReadInt16();
                br.ReadInt16();

                this.StitchCount = 0;
                this.JumpCount = 0;
                this.StopCount = 0;
                this.UnknownCount = 0;


                int colorIndex = 0; count = 0; byteNo = 0;
                dtX = 0; dtY = 0;
                int jumpcode_x = 0, jumpcode_y = 0;
                bYetLoadStart = false;

                // Starting from EOD means the first jump in the file always begins a new jump run.
                prevCode = CodeTypes.EOD;
                clsStitchBlock sb = new clsStitchBlock();
                sb.BrandName = "";
                sb.ColorName = "";
                sb.ColorNo = "";

                // The first block takes ColorList[0], the first loaded color.
                sb.colorR = ColorList[colorIndex].R;
                sb.colorG = ColorList[colorIndex].G;
                sb.colorB = ColorList[colorIndex].B;
                sb.ColorId = colorIndex;
                bool bFirst = true;
                int subStitchCount = 0;
                bool bIsStartPt = true;
                bool bEnd = false;
                while (!bEnd)
                {
                    b0 = br.ReadByte();
                    b1 = br.ReadByte();

                    // FF 00 ends the data; it adds no move and closes the last block in the switch
                    // below.
                    if (b0 == 0xFF && b1 == 0x00)
                    {
                        curCode = CodeTypes.EOD;
                        dtX = 0;
                        dtY = 0;
                    }
                    else if (b0 == 0xFE && b1 == 0xB0)
                    {
                        // Each color change moves to the next colorList entry and finds its
                        // position in loadList. In the earlier example, the first change picks
                        // (true,1) and index 1, and the second picks (false,5) and index 0.
                        curCode = CodeTypes.COLOR_CHANGE;
                        count++;
                        for (int i = 0; i < loadList.Count; i++)
                        {
                            if (loadList[i].Key != colorList[count].Key) continue;
                            if (loadList[i].Value != colorList[count].Value) continue;
                            colorIndex = i;
                            break;
                        }
                        dtX = 0;
                        dtY = 0;
                        // A color change is 3 bytes long; the third byte is skipped.
                        br.ReadByte();
                    }
                    else
                    {
                        // Long form: the low nibble and the next byte form a 12-bit
                        // two's-complement value. For example, 0x9F 0xFE gives C = 15, so 254 -
                        // 256 = -2, and 0x81 0x10 gives 16 + 256 = 272. b1 is then reread so it
                        // holds the first byte of Y.
                        if (b0 > 0x7F)
                        {
                            int C = b0 & 0x0f;
                            if (C <= 7)
                                dtX = b1 + C * 256;
                            else
                                dtX = b1 - 256 + (C - 15) * 256;

                            b1 = br.ReadByte();
                        }
                        else
                        {
                            // Short form: a single 7-bit value where values above 0x3F are
                            // negative, so 0x05 is 5 and 0x7E is -2.
                            dtX = b0;
                            if (dtX > 0x3F)
                            {
                                dtX = dtX - 0x80;
                            }
                        }

                        // Y uses the same short or long forms; in the long form its second byte
                        // comes from the stream.
                        if (b1 > 0x7F)
                        {
                            b2 = br.ReadByte();
                            int C = b1 & 0x0F;
                            if (C <= 7)
                                dtY = b2 + C * 256;
                            else
                                dtY = b2 - 256 + (C - 15) * 256;
                        }
                        else
                        {
                            dtY = b1;
                            if (dtY > 0x3F)
                            {
                                dtY = dtY - 0x80;
                            }
                        }
                        // A record counts as a jump only if both leading bytes are above 0x8F,
                        // meaning both coordinates use the long form and have upper flag bits set.
                        if (b0 > 0x8F && b1 > 0x8F)
                        {
                            curCode = CodeTypes.JUMP;
                        }
                        else
                        {
                            curCode = CodeTypes.STITCH;
                        }
                    }

                    // byteNo counts records, not bytes, and becomes the return value.
                    byteNo++;
                    if (curCode == CodeTypes.JUMP)
                    {
                        this.JumpCountInFile++;
                        // The first jump of a run starts the running sum and later jumps in the
                        // run add to it; nX and nY do not move until the run ends.
                        if (bYetLoadStart == false)
                        {
                            jumpcode_x = dtX;
                            jumpcode_y = dtY;
                            bYetLoadStart = true;
                        }
                        if (prevCode == CodeTypes.JUMP)
                        {
                            jumpcode_x += dtX;
                            jumpcode_y += dtY;
                        }
                        prevCode = curCode;
                    }
                    else
                    {
                        if (curCode != CodeTypes.JUMP && prevCode == CodeTypes.JUMP)
                        {
                            // A stitch right after jumps folds its own move into the jump total
                            // and then adds no move of its own, so it lands exactly where the jump
                            // ends.
                            if (curCode == CodeTypes.STITCH)
                            {
                                if (dtX != 0 || dtY != 0)
                                {
                                    jumpcode_x += dtX;
                                    jumpcode_y += dtY;
                                    dtX = 0;
                                    dtY = 0;
                                }
                            }
                            nX += jumpcode_x;
                            nY += jumpcode_y;
                            // The summed jump either sets the start of a block that has none yet
                            // or is recorded as one JUMP point, so a run of jumps becomes at most
                            // one point.
                            if (bIsStartPt)
                            {
                                sb.StartCoord = new Point(nX, nY);
                                bIsStartPt = false;
                            }
                            else
                            {
                                clsStitchPoint jumpCode = new clsStitchPoint(CodeTypes.JUMP, nX, nY);
                                sb.StitchPath.Add(jumpCode);
                                this.JumpCount++;
                            }
                            bYetLoadStart = false;
                        }

                        nX += dtX;
                        nY += dtY;

                        // The first stitch of a block sets StartCoord when no jump has set it
                        // already.
                        if (bIsStartPt && curCode == CodeTypes.STITCH)
                        {
                            sb.StartCoord = new Point(nX, nY);
                            bIsStartPt = false;
                        }

                        switch (curCode)
                        {
                            case CodeTypes.STITCH:
                                subStitchCount++;
                                clsStitchPoint stitchPoint = new clsStitchPoint(curCode, (float)nX, (float)nY);
                                sb.StitchPath.Add(stitchPoint);
                                if (bFirst)
                                {
                                    // A first stitch away from the origin counts as one extra
                                    // jump, for the move from the origin.
                                    if (nX != 0 || nY != 0)
                                    {
                                        this.JumpCount++;
                                    }
                                }
                                bFirst = false;
                                bIsStartPt = false;
                                break;
                            case CodeTypes.JUMP:
                                this.JumpCount++;
                                break;
                            case CodeTypes.COLOR_CHANGE:
                                this.JumpCount++;
                                // The block is closed and added even if it holds no points, and
                                // the new block takes the color just chosen for colorIndex.
                                this.StitchCount += subStitchCount;
                                sb.EndCoord = new Point(nX, nY);
                                sb.StitchNum = subStitchCount;
                                this.StitchBlockList.Add(sb);
                                sb = new clsStitchBlock();
                                sb.BrandName = "";
                                sb.ColorName = "";
                                sb.ColorNo = "";
                                sb.colorR = ColorList[colorIndex].R;
                                sb.colorG = ColorList[colorIndex].G;
                                sb.colorB = ColorList[colorIndex].B;
                                sb.ColorId = colorIndex;
                                subStitchCount = 0;
                                bIsStartPt = true;
                                break;
                            case CodeTypes.EOD:
                                // At the end marker a block is added only if it has points, so a
                                // file ending right after a color change adds no empty block.
                                if (sb.StitchPath.Count > 0)
                                {
                                    this.StitchCount += subStitchCount;
                                    sb.EndCoord = new Point(nX, nY);
                                    sb.StitchNum = subStitchCount;
                                    this.StitchBlockList.Add(sb);
                                }
                                break;
                            case CodeTypes.NONE:
                                this.UnknownCount++;
                                break;
                        }

                        //	Compute Working Area
                        if (nX > maxX)
                        {
                            maxX = nX;
                        }
                        if (nX < minX)
                        {
                            minX = nX;
                        }
                        // Y is negated for the bounds, and the bounds are updated after every
                        // non-jump record, including color changes and the end marker.
                        if (-nY > maxY)
                        {
                            maxY = -nY;
                        }
                        if (-nY < minY)
                        {
                            minY = -nY;
                        }
                        prevCode = curCode;
                        if (curCode == CodeTypes.EOD)
                        {
                            bEnd = true;
                            break;
                        }
                    }
                }
                // Without a single non-jump record before the end, the bounds would keep their
                // ±999999 starting values; here the end marker itself always updates them.
                this.MinXY = new Point(minX, minY);
                this.MaxXY = new Point(maxX, maxY);
                stream.Close();
                return byteNo;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Exception:" + ex.Message, "PES.ReadFile Error");
                if (stream != null)
                {
                    stream.Close();
                }
                return -1;
            }
        }

    }
}
