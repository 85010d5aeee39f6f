/*
 * Reads and writes a binary stitch format made of a short header, a 16-entry RGB palette, a 16-bit
 * record count and fixed 9-byte records. Each record holds absolute X and Y positions as signed
 * 24-bit values, scaled by 1.666 on reading, plus a flag byte for stitch, jump or color change.
 * ReadFile turns these records into stitch blocks split at color changes, and it breaks long moves
 * into extra points. WriteFile does the reverse: GetStitchDataList flattens the blocks into one
 * point list with color-change and jump markers, and Encode packs each point into a record.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using CommonLib;
using WorkSystem;

namespace WorkSystem
{
    public class PCSFile : FileManager
    {
        /// <summary>
        /// Returns the record count from the header on success, or -1 after any exception.
        /// </summary>
        public override int ReadFile(string FileName)
        {
            int colorNo = 0;
            int Xt, Yt, intervalX, intervalY;
            int blockId = 0;
            int X_Buffer = 0, Y_Buffer = 0;
            CodeTypes curCode = CodeTypes.NONE;
            CodeTypes prevCode = CodeTypes.NONE;
            Stream stream = null;
            int tempStitchMax = 0;
            byte[] buffer;
            List<clsColorData> colorList = new List<clsColorData>();
            bool bFirst = true;
            bool bIsStartPt = true;
            bool bBlockIsEmpty = true;

            try
            {
                stream = File.OpenRead(FileName);
                BinaryReader br = new BinaryReader(stream);
                // Skips the 4 header bytes, which WriteFile fills with 0x32, 0x03, 0x10, 0x00.
                br.ReadByte();
                br.ReadByte();
                br.ReadBytes(2);
                // Each palette entry is 4 bytes: R, G, B and one byte that is ignored. All 16
                // entries are read whatever the record count.
                for (int i = 0; i < 16; i++)
                {
                    buffer = br.ReadBytes(4);
                    clsColorData cd = new clsColorData();
                    cd.R = buffer[0];
                    cd.G = buffer[1];
                    cd.B = buffer[2];
                    colorList.Add(cd);
                }
                buffer = br.ReadBytes(2);
                // The record count is little-endian; bytes 0x2C 0x01 give 300 records.
                colorNo = buffer[1]*256+ buffer[0];

                clsStitchBlock tmpSB = new clsStitchBlock();
                for (int i = 0; i < colorNo; i++)
                {
                    curCode = CodeTypes.STITCH;
                    // Record layout: byte 0 is the palette index for a color change, bytes 1 to 3
                    // are X, byte 4 is unused, bytes 5 to 7 are Y, and byte 8 is the flag (3 for a
                    // color change, 4 for a jump, anything else a stitch).
                    buffer = br.ReadBytes(9);
                    if (buffer[8] == 3)//3:color change
                    {
                        curCode = CodeTypes.COLOR_CHANGE;
                        int colNo = (int)buffer[0];
                        // An out-of-range palette index adds no color, which shifts which
                        // ColorList entry later blocks pick up.
                        if (colNo < colorList.Count)
                        {
                            clsColorData cd = colorList[colNo];
                            ColorList.Add(cd);
                        }
                    }
                    else if (buffer[8] == 4)
                    {
                        curCode = CodeTypes.JUMP;
                    }

                    int _x = Decode(buffer[1], buffer[2], buffer[3], buffer[8]);
                    // Y is negated on reading; Encode negates it again on writing.
                    int _y = -(Decode(buffer[5], buffer[6], buffer[7], buffer[8]));
                    // Records carry absolute positions, so Xt and Yt are the move from the
                    // previous record, and X_Buffer and Y_Buffer keep the current absolute
                    // position.
                    Xt = _x - X_Buffer;
                    Yt = _y - Y_Buffer;
                    X_Buffer = _x;
                    Y_Buffer = _y;
                    // Jumps add no points; they only advance X_Buffer and Y_Buffer, so the whole
                    // run of jumps shows up as one move at the next non-jump record.
                    if (curCode == CodeTypes.JUMP)
                    {
                        this.JumpCountInFile++;
                        prevCode = curCode;
                    }
                    else
                    {
                        // After a run of jumps, a block with no start yet takes the current
                        // position as its start; otherwise a JUMP point is placed at the current
                        // position.
                        if (curCode != CodeTypes.JUMP && prevCode == CodeTypes.JUMP)
                        {
                            if (bIsStartPt)
                            {
                                tmpSB.StartCoord = new Point(_x, _y);
                                bIsStartPt = false;
                            }
                            else
                            {
                                clsStitchPoint stitchPt = new clsStitchPoint(new Point(X_Buffer, Y_Buffer));
                                stitchPt.Code = CodeTypes.JUMP;
                                tmpSB.StitchPath.Add(stitchPt);
                                this.JumpCount++;
                            }
                        }
                        // The first stitch of a block sets StartCoord, and its move is zeroed so
                        // it is never split into extra points.
                        if (bIsStartPt && curCode == CodeTypes.STITCH)
                        {
                            tmpSB.StartCoord = new Point(X_Buffer, Y_Buffer);
                            Xt = 0;
                            Yt = 0;
                            bIsStartPt = false;
                        }

                        int Xc = Math.Abs(Xt);
                        int Yc = Math.Abs(Yt);
                        if (curCode == CodeTypes.STITCH)
                        {
                            // Moves over 127 units on either axis are split into equal steps. For
                            // Xt = 300, Yt = 0: 300 / 127 = 2 with remainder 46, so test = 3 and
                            // intervalX = 100, which adds points at -200 and -100 relative to the
                            // target before the real point.
                            if (Xc > (0x7f) || Yc > (0x7f))
                            {
                                int test = 1;
                                test = (int)(Math.Max(Xc, Yc)) / (0x7f);
                                if ((int)(Math.Max(Xc, Yc)) % 0x7f != 0)
                                    test++;

                                intervalX = Xt / test;
                                intervalY = Yt / test;
                                // Adds test - 1 extra points ahead of the real one, evenly
                                // spaced between the previous position and X_Buffer, Y_Buffer.
                                for (int No = 0; No < test - 1; No++)
                                {
                                    this.StitchCount++;
                                    clsStitchPoint pt = new clsStitchPoint(curCode, X_Buffer - Xt + intervalX, Y_Buffer - Yt + intervalY);
                                    tmpSB.StitchPath.Add(pt);
                                    tmpSB.StitchNum++;
                                    Xt -= intervalX;
                                    Yt -= intervalY;
                                }
                            }
                        }
                        switch (curCode)
                        {
                            case CodeTypes.STITCH:
                                this.StitchCount++;
                                clsStitchPoint sp = new clsStitchPoint(curCode, X_Buffer, Y_Buffer);
                                tmpSB.StitchPath.Add(sp);
                                tmpSB.StitchNum++;
                                if (bFirst)
                                {
                                    // A first stitch that is not at the origin counts as one jump,
                                    // for the move from the origin.
                                    if (X_Buffer != 0 || Y_Buffer != 0)
                                    {
                                        this.JumpCount++;
                                    }
                                }
                                bFirst = false;
                                bIsStartPt = false;
                                break;
                            case CodeTypes.COLOR_CHANGE:
                                // Every color change counts as one stop and one jump, even when no
                                // block is closed.
                                this.StopCount++;
                                this.JumpCount++;
                                // The first color-change record only marks that a color has been
                                // set. Each later one closes the current block and opens a new one
                                // whose ColorId is the number of blocks closed so far.
                                if (bBlockIsEmpty == false)
                                {
                                    blockId++;
                                    tmpSB.EndCoord = new Point(X_Buffer, Y_Buffer);
                                    this.StitchBlockList.Add(tmpSB);
                                    tempStitchMax++;
                                    tmpSB = new clsStitchBlock();
                                    tmpSB.ColorId = blockId;
                                }
                                bBlockIsEmpty = false;
                                bIsStartPt = true;
                                break;
                        }
                        prevCode = curCode;
                    }
                }
                // A trailing block is added only if it holds points, so a file ending on a color
                // change adds no empty block.
                if (tmpSB.StitchPath.Count > 0)
                {
                    tmpSB.EndCoord = new Point(X_Buffer, Y_Buffer);
                    this.StitchBlockList.Add(tmpSB);
                }
                stream.Close();
                for (int i = 0; i < this.StitchBlockList.Count; i++)
                {
                    // Block colors come from ColorList by ColorId, which is why ColorList is
                    // filled in record order.
                    clsColorData color = ColorList[this.StitchBlockList[i].ColorId];
                    this.StitchBlockList[i].colorR = color.R;
                    this.StitchBlockList[i].colorG = color.G;
                    this.StitchBlockList[i].colorB = color.B;
                }
                return colorNo;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Exception:" + ex.Message, "PCS.ReadFile Error");
                if (stream != null)
                {
                    stream.Close();
                }
                return -1;
            }
        }

        /// <summary>
        /// Returns the number of points before the leading color change is inserted, or -1 after
        /// any exception. The stream is left open on success and closed only in the catch block.
        /// </summary>
        public override int WriteFile(Stream stream)
        {
            int colorNo = 0;
            try
            {
                List<clsStitchPoint> points = this.GetStitchDataList();
                colorNo = points.Count;

                // A leading color change at the origin gives the first block its own record; it
                // gets palette index 0 in the loop below.
                clsStitchPoint stitchPoint = new clsStitchPoint(CodeTypes.COLOR_CHANGE, new PointF(0, 0));
                points.Insert(0, stitchPoint);

                BinaryWriter bw = new BinaryWriter(stream);
                // These 4 header bytes are the ones ReadFile skips.
                bw.Write((byte)0x32);
                bw.Write((byte)0x03);
                byte[] buffer = new byte[2] { 0x10, 0x00 };
                bw.Write(buffer);
                for (int i = 0; i < 16; i++)
                {
                    // Palette slot i takes the color of block i; slots with no block are
                    // zero-filled, and blocks after the 16th get no slot.
                    if (i < StitchBlockList.Count)
                    {
                        clsStitchBlock cd = StitchBlockList[i];
                        buffer = new byte[4];
                        buffer[0] = cd.colorR;
                        buffer[1] = cd.colorG;
                        buffer[2] = cd.colorB;
                        buffer[3] = 0;
                        bw.Write(buffer);
                    }
                    else
                    {
                        buffer = new byte[4] { 0x00, 0x00, 0x00, 0x00 };
                        bw.Write(buffer);
                    }
                }

                // The count includes the inserted color change, and the cast keeps only the low 16
                // bits.
                bw.Write((UInt16)points.Count);

                int colNo = 0;
                for (int i = 0; i < points.Count; i++)
                {
                    buffer = Encode(points[i]);

                    if (points[i].Code == CodeTypes.COLOR_CHANGE
                        || points[i].Code == CodeTypes.COLOR_STOP)
                    {
                        // Color changes are numbered 0, 1, 2... in output order, overwriting byte
                        // 0 of the encoded record, so the nth color change points at palette slot
                        // n and matches block n.
                        buffer[0] = (byte)colNo;
                        colNo++;
                    }
                    if (buffer.Length != 0)
                    {
                        bw.Write(buffer);
                    }
                }

                return colorNo;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Exception:" + ex.Message, "PCS.WriteFile Error");
                if (stream != null)
                {
                    stream.Close();
                }
                return -1;
            }
        }

        /// <summary>
        /// Flattens StitchBlockList into one point list, putting a color change before every block
        /// after the first and a jump wherever a block's start differs from the previous block's
        /// start.
        /// </summary>
        public List<clsStitchPoint> GetStitchDataList()
        {
            List<clsStitchPoint> list = new List<clsStitchPoint>();
            clsStitchPoint pt = null;
            byte bytex, bytey;
            PointF tmpPoint = new PointF(0, 0);
            PointF tmpStartPoint = new PointF(0, 0);
            PointF prevBlockLastCoord = new PointF(0, 0);
            PointF blockStartCoord = new PointF(0, 0);

            for (int i = 0; i < StitchBlockList.Count; i++)
            {
                clsStitchBlock sb = StitchBlockList[i];
                int intervalX = 0;
                int intervalY = 0;

                blockStartCoord = sb.StartCoord;

                if (i == 0)
                {
                    // For the first block, a jump is emitted only when its start, truncated to
                    // integers, is not the origin.
                    if (((int)blockStartCoord.X != 0 || (int)blockStartCoord.Y != 0))
                    {
                        intervalX = (int)blockStartCoord.X;
                        intervalY = (int)blockStartCoord.Y;
                    }
                }

                if (i > 0)
                {
                    CodeTypes _code = CodeTypes.COLOR_CHANGE;
                    // The color change carries the block's ColorId in X; WriteFile later replaces
                    // byte 0 of that record with its own running index.
                    bytex = (byte)sb.ColorId;
                    bytey = 0;
                    pt = new clsStitchPoint(_code, new PointF(bytex, bytey));
                    list.Add(pt);

                    // tmpStartPoint holds the previous block's StartCoord, so the comparison is
                    // start to start, not end to start.
                    prevBlockLastCoord = tmpStartPoint;
                    tmpPoint.X = (int)blockStartCoord.X - (int)prevBlockLastCoord.X;
                    tmpPoint.Y = (int)blockStartCoord.Y - (int)prevBlockLastCoord.Y;

                    intervalX = (int)tmpPoint.X;
                    intervalY = (int)tmpPoint.Y;
                }

                if (intervalX != 0 || intervalY != 0)
                {
                    // The jump targets the block's absolute start coordinate, not the difference
                    // that triggered it.
                    pt = new clsStitchPoint(CodeTypes.JUMP, blockStartCoord);
                    list.Add(pt);
                }
                tmpStartPoint = blockStartCoord;

                for (int code_j = 0; code_j < sb.StitchPath.Count; code_j++)
                {
                    clsStitchPoint stitchPt = sb.StitchPath[code_j];
                    // Points are copied with only their code and position, so changes to the
                    // returned list do not touch the blocks.
                    pt = new clsStitchPoint(stitchPt.Code, stitchPt.Pt);
                    list.Add(pt);
                }
            }
            return list;
        }

        /// <summary>
        /// Reads a 24-bit little-endian value as signed and scales it by 1.666. For example,
        /// 0xFFFFFE gives (~delta &amp; 0x7FFFFF) + 1 = 2, so -2 * 1.666 = -3.332, rounded to -3; a
        /// positive 30 gives 49.98, rounded to 50. The flag byte a4 is not used.
        /// </summary>
        private int Decode(byte a1, byte a2, byte a3, byte a4)
        {
            int delta = a1 + (a2 << 8) + (a3 << 16);
            if (delta > 0x7FFFFF)
            {
                int te = -((~delta & 0x7FFFFF) + 1);
                return ((int)Math.Round((float)(te) * 1.666f));
            }
            else
            {
                return ((int)Math.Round((float)delta * 1.666f));
            }
        }

        private byte[] Encode(clsStitchPoint stitchPt)
        {
            byte[] buffer = new byte[9];
            // Divides by the same 1.666 that Decode multiplies by, so a point read as 50 is
            // written back as 30.
            uint x = (uint)Math.Round(stitchPt.Pt.X / 1.666f); ;
            uint y = (uint)Math.Round(-stitchPt.Pt.Y / 1.666f);

            buffer[0] = 0x00;
            // Only the low 24 bits of each coordinate are written, little-endian, in the same
            // slots that ReadFile decodes.
            buffer[1] = (byte)(x & 0xFF);
            buffer[2] = (byte)((x >> 8) & 0xFF);
            buffer[3] = (byte)((x >> 16) & 0xFF);
            buffer[4] = 0x00;
            buffer[5] = (byte)(y & 0xFF);
            buffer[6] = (byte)((y >> 8) & 0xFF);
            buffer[7] = (byte)((y >> 16) & 0xFF);

            // COLOR_STOP shares flag 3 with COLOR_CHANGE, and TRIM shares flag 4 with JUMP, so
            // ReadFile reads them back as color changes and jumps.
            if (stitchPt.Code == CodeTypes.COLOR_CHANGE
                || stitchPt.Code == CodeTypes.COLOR_STOP)
            {
                buffer[8] = 3;
            }
            else if (stitchPt.Code == CodeTypes.JUMP
                || stitchPt.Code == CodeTypes.TRIM)
            {
                buffer[8] = 4;
            }
            else
            {
                buffer[8] = 0;
            }

            return buffer;
        }
    }
}
