/*
 * Reads a compressed stitch file whose header gives the command and colour counts, the design
 * extents and the offsets of three compressed sections: stitch types, X steps and Y steps. The
 * colours are stored encrypted and are decoded with VipColorKey before they are added to
 * ColorList. The three sections are expanded with the inherited HUS decompression helpers. Each
 * command then combines one type, one dx and one dy and passes through the same jump-run and
 * colour-block logic as SEWFile.ReadFile, filling StitchBlockList. ReadFile returns the command
 * count, -2 for a rejected header, or -1 after showing any exception.
 */
using CommonLib;
using PicStitch;
using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace WorkSystem
{
    /// <summary>
    /// Inherits from HUSFile for binaryReadBytes, husDecompressData and the byte and stitch-type
    /// decoders used below.
    /// </summary>
    public class VIPFile : HUSFile
    {
        /// <summary>The format's 400-byte colour key (published with libembroidery, zlib licence).</summary>
        private static readonly byte[] VipColorKey = {
            0x2E, 0x82, 0xE4, 0x6F, 0x38, 0xA9, 0xDC, 0xC6, 0x7B, 0xB6, 0x28, 0xAC, 0xFD, 0xAA, 0x8A, 0x4E,
            0x76, 0x2E, 0xF0, 0xE4, 0x25, 0x1B, 0x8A, 0x68, 0x4E, 0x92, 0xB9, 0xB4, 0x95, 0xF0, 0x3E, 0xEF,
            0xF7, 0x40, 0x24, 0x18, 0x39, 0x31, 0xBB, 0xE1, 0x53, 0xA8, 0x1F, 0xB1, 0x3A, 0x07, 0xFB, 0xCB,
            0xE6, 0x00, 0x81, 0x50, 0x0E, 0x40, 0xE1, 0x2C, 0x73, 0x50, 0x0D, 0x91, 0xD6, 0x0A, 0x5D, 0xD6,
            0x8B, 0xB8, 0x62, 0xAE, 0x47, 0x00, 0x53, 0x5A, 0xB7, 0x80, 0xAA, 0x28, 0xF7, 0x5D, 0x70, 0x5E,
            0x2C, 0x0B, 0x98, 0xE3, 0xA0, 0x98, 0x60, 0x47, 0x89, 0x9B, 0x82, 0xFB, 0x40, 0xC9, 0xB4, 0x00,
            0x0E, 0x68, 0x6A, 0x1E, 0x09, 0x85, 0xC0, 0x53, 0x81, 0xD1, 0x98, 0x89, 0xAF, 0xE8, 0x85, 0x4F,
            0xE3, 0x69, 0x89, 0x03, 0xA1, 0x2E, 0x8F, 0xCF, 0xED, 0x91, 0x9F, 0x58, 0x1E, 0xD6, 0x84, 0x3C,
            0x09, 0x27, 0xBD, 0xF4, 0xC3, 0x90, 0xC0, 0x51, 0x1B, 0x2B, 0x63, 0xBC, 0xB9, 0x3D, 0x40, 0x4D,
            0x62, 0x6F, 0xE0, 0x8C, 0xF5, 0x5D, 0x08, 0xFD, 0x3D, 0x50, 0x36, 0xD7, 0xC9, 0xC9, 0x43, 0xE4,
            0x2D, 0xCB, 0x95, 0xB6, 0xF4, 0x0D, 0xEA, 0xC2, 0xFD, 0x66, 0x3F, 0x5E, 0xBD, 0x69, 0x06, 0x2A,
            0x03, 0x19, 0x47, 0x2B, 0xDF, 0x38, 0xEA, 0x4F, 0x80, 0x49, 0x95, 0xB2, 0xD6, 0xF9, 0x9A, 0x75,
            0xF4, 0xD8, 0x9B, 0x1D, 0xB0, 0xA4, 0x69, 0xDB, 0xA9, 0x21, 0x79, 0x6F, 0xD8, 0xDE, 0x33, 0xFE,
            0x9F, 0x04, 0xE5, 0x9A, 0x6B, 0x9B, 0x73, 0x83, 0x62, 0x7C, 0xB9, 0x66, 0x76, 0xF2, 0x5B, 0xC9,
            0x5E, 0xFC, 0x74, 0xAA, 0x6C, 0xF1, 0xCD, 0x93, 0xCE, 0xE9, 0x80, 0x53, 0x03, 0x3B, 0x97, 0x4B,
            0x39, 0x76, 0xC2, 0xC1, 0x56, 0xCB, 0x70, 0xFD, 0x3B, 0x3E, 0x52, 0x57, 0x81, 0x5D, 0x56, 0x8D,
            0x51, 0x90, 0xD4, 0x76, 0xD7, 0xD5, 0x16, 0x02, 0x6D, 0xF2, 0x4D, 0xE1, 0x0E, 0x96, 0x4F, 0xA1,
            0x3A, 0xA0, 0x60, 0x59, 0x64, 0x04, 0x1A, 0xE4, 0x67, 0xB6, 0xED, 0x3F, 0x74, 0x20, 0x55, 0x1F,
            0xFB, 0x23, 0x92, 0x91, 0x53, 0xC8, 0x65, 0xAB, 0x9D, 0x51, 0xD6, 0x73, 0xDE, 0x01, 0xB1, 0x80,
            0xB7, 0xC0, 0xD6, 0x80, 0x1C, 0x2E, 0x3C, 0x83, 0x63, 0xEE, 0xBC, 0x33, 0x25, 0xE2, 0x0E, 0x7A,
            0x67, 0xDE, 0x3F, 0x71, 0x14, 0x49, 0x9C, 0x92, 0x93, 0x0D, 0x26, 0x9A, 0x0E, 0xDA, 0xED, 0x6F,
            0xA4, 0x89, 0x0C, 0x1B, 0xF0, 0xA1, 0xDF, 0xE1, 0x9E, 0x3C, 0x04, 0x78, 0xE4, 0xAB, 0x6D, 0xFF,
            0x9C, 0xAF, 0xCA, 0xC7, 0x88, 0x17, 0x9C, 0xE5, 0xB7, 0x33, 0x6D, 0xDC, 0xED, 0x8F, 0x6C, 0x18,
            0x1D, 0x71, 0x06, 0xB1, 0xC5, 0xE2, 0xCF, 0x13, 0x77, 0x81, 0xC5, 0xB7, 0x0A, 0x14, 0x0A, 0x6B,
            0x40, 0x26, 0xA0, 0x88, 0xD1, 0x62, 0x6A, 0xB3, 0x50, 0x12, 0xB9, 0x9B, 0xB5, 0x83, 0x9B, 0x37,
        };

        public override int ReadFile(string FilePath)
        {
            int n = 0;
            int total = 0;
            int fLeft = 0;
            int fTop = 0;
            int colorId = 0;
            // Plays the role of startEntity in SEWFile: it is true while a run of jumps is being
            // summed.
            bool first = false;
            bool isBlockEnd = false;
            CodeTypes type;
            CodeTypes preType = CodeTypes.END;
            int initialDx = 0;
            int initialDy = 0;
            FileStream sFile = null;
            try
            {
                sFile = File.OpenRead(FilePath);
                BinaryReader reader = new BinaryReader(sFile);
                int fileSize = (int)reader.BaseStream.Length;
                // The first two bytes must be one of the two accepted pairs, and the next two must
                // be 0x90 then 0x01; anything else returns -2.
                byte[] vipSignature = reader.ReadBytes(2);
                if ((vipSignature[0] != 0x5B || vipSignature[1] != 0xAF) && (vipSignature[0] != 0x5D || vipSignature[1] != 0xFC))
                {
                    sFile.Close();
                    return -2;
                }
                vipSignature = reader.ReadBytes(1);
                if (vipSignature[0] != 0x90)
                {
                    sFile.Close();
                    return -2;
                }
                vipSignature = reader.ReadBytes(1);
                if (vipSignature[0] != 0x01)
                {
                    sFile.Close();
                    return -2;
                }
                int commandCount = reader.ReadInt32(); //  number of command sequences

                int colorCount = reader.ReadInt32(); //  number of colors
                // The design extents come straight from the header in the order max X, max Y, min
                // X, min Y.
                MaxXY.X = reader.ReadInt16();
                MaxXY.Y = reader.ReadInt16();
                MinXY.X = reader.ReadInt16();
                MinXY.Y = reader.ReadInt16();

                // The three section offsets are absolute file positions.
                int iStitchTypeStart = reader.ReadInt32();
                int iDxStart = reader.ReadInt32();
                int iDyStart = reader.ReadInt32();
                // The eight-byte designer field is decoded with the system default code page; the
                // two bytes after it are skipped.
                string sDesigner = Encoding.Default.GetString(reader.ReadBytes(8));
                reader.ReadBytes(2);
                byte[] abEncryption = VipColorKey; // colour decryption key
                // The key supplies 4 bytes per colour, so at most 400 / 4 = 100 colours are
                // accepted. The offsets must rise in order and the Y section must start inside the
                // file. A failed check returns -2 before any section is read.
                if (commandCount < 0 || colorCount < 0 || colorCount > abEncryption.Length / 4 ||
                    iStitchTypeStart < 0 || iDxStart < iStitchTypeStart ||
                    iDyStart < iDxStart || iDyStart > fileSize)
                {
                    sFile.Close();
                    return -2;
                }

                // Four bytes are skipped, and then 4 encrypted bytes are read per colour.
                reader.ReadBytes(4);
                vipSignature = reader.ReadBytes(4 * colorCount);
                int[] abColor = new int[vipSignature.Length];
                int decryptKey;
                int signValue = 0;
                n = 0;
                // Each decoded byte is the encrypted byte XOR the key byte at the same index XOR
                // the previous encrypted byte, with 0 before the first. signValue keeps the raw
                // byte and not the decoded one.
                for (; n < vipSignature.Length; n++)
                {
                    decryptKey = vipSignature[n]  ^ abEncryption[n] ;
                    abColor[n] = (byte)decryptKey ^ (byte)signValue;
                    signValue = vipSignature[n];
                }
                n = 0;

                for (; n < colorCount; n++)
                {
                    // Each colour takes 4 decoded bytes, of which the first three are R, G and B
                    // and the fourth is not used; colour 2 reads bytes 8, 9 and 10.
                    int i2 = n << 2; // n * 4
                    clsColorData colorData = new clsColorData();
                    colorData.R = (byte)abColor[i2];
                    colorData.G = (byte)abColor[i2 + 1];
                    colorData.B = (byte)abColor[i2 + 2];
                    base.ColorList.Add(colorData);
                }

                // Each section runs from its offset to the next one, and the Y section runs to the
                // end of the file. The buffers are one byte longer than the bytes read.
                // husDecompressData is given the compressed length and the number of values
                // wanted, which is commandCount + 1 for the types and commandCount for each step
                // list.
                reader.BaseStream.Position = iStitchTypeStart; 
                byte[] abStitchType = new byte[iDxStart - iStitchTypeStart + 1];
                binaryReadBytes(reader, abStitchType, iDxStart - iStitchTypeStart);
                byte[] dataStitchType = husDecompressData(abStitchType, (iDxStart - iStitchTypeStart), commandCount + 1);

                reader.BaseStream.Position = iDxStart;
                byte[] bytesDX = new byte[iDyStart - iDxStart + 1];
                binaryReadBytes(reader, bytesDX, iDyStart - iDxStart);
                byte[] abSignature1 = husDecompressData(bytesDX, iDyStart - iDxStart, commandCount);

                reader.BaseStream.Position = iDyStart;
                byte[] bytesDY = new byte[fileSize - iDyStart + 1];
                binaryReadBytes(reader, bytesDY, fileSize - iDyStart);
                byte[] abSignature2 = husDecompressData(bytesDY, fileSize - iDyStart, commandCount);
                bool isJump = true;
                isBlockEnd = false;
                bool startLine = true;
                clsStitchBlock sb = new clsStitchBlock();
                total = commandCount;
                // Jump runs are summed in initialDx/initialDy and applied at the next non-jump
                // command, as in SEWFile.ReadFile, with first in place of startEntity and
                // startLine in place of isJumpLines.
                for (n = 0; n < commandCount; n++)
                {
                    int dx = husDecodeByte(abSignature1[n]);
                    int dy = husDecodeByte(abSignature2[n]);
                    type = husDecodeStitchType(dataStitchType[n]);
                    if (type == CodeTypes.JUMP)
                    {
                        JumpCountInFile++;
                        if (first == false)
                        {
                            initialDx = dx; initialDy = dy;
                            first = true;
                        }
                        if (preType == CodeTypes.JUMP) // already inline code (multiply move)
                        {
                            initialDx += dx; initialDy += dy;
                        }
                        preType = type;
                    }
                    else
                    {
                        // The first non-jump after a run applies the summed move; a nonzero normal
                        // step is folded into the sum and zeroed so the jump lands on that stitch.
                        if (type != CodeTypes.JUMP && preType == CodeTypes.JUMP) // first normal , jump sequence
                        {
                            if (type == CodeTypes.NORMAL)
                            {
                                if (dx != 0 || dy != 0)
                                {
                                    initialDx += dx; initialDy += dy;
                                    dx = 0;
                                    dy = 0;
                                }
                            }
                            fLeft += initialDx;
                            fTop -= initialDy;
                            if (startLine)
                            {
                                sb.StartCoord = new Point(fLeft, fTop);
                                startLine = false;
                            }
                            else
                            {
                                clsStitchPoint sp1 = new clsStitchPoint(CodeTypes.JUMP, fLeft, fTop);
                                sb.StitchPath.Add(sp1);
                                JumpCount++;
                            }
                            first = false;
                        }
                        fLeft += dx;
                        fTop -= dy;
                        if (startLine == true && type == CodeTypes.NORMAL)
                        {
                            sb.StartCoord = new Point(fLeft, fTop);
                            dx = 0;
                            dy = 0;
                            startLine = false;
                        }
                        switch (type)
                        {
                            case CodeTypes.NORMAL:
                                StitchCount++;
                                clsStitchPoint sp = new clsStitchPoint(type, fLeft, fTop);
                                sb.StitchPath.Add(sp);
                                sb.StitchNum ++;
                                // Only the first normal stitch can count here, and only when it
                                // lies away from the origin.
                                if (isJump)
                                {
                                    if (fLeft != 0 || fTop != 0)
                                    {
                                        JumpCount++;
                                    }
                                }
                                isJump = false;
                                startLine = false;
                                break;
                            case CodeTypes.JUMP:
                                JumpCount++;
                                break;
                            // A colour change closes the block at the current position and opens
                            // one whose ColorId equals the number of changes so far.
                            case CodeTypes.STOP:
                                StopCount++;
                                JumpCount++;
                                colorId++;
                                sb.EndCoord = new Point(fLeft, fTop);
                                base.StitchBlockList.Add(sb);
                                sb = new clsStitchBlock();
                                sb.ColorId = colorId;
                                startLine = true;
                                break;
                            // END does not stop the loop; it only records that the final block has
                            // been added.
                            case CodeTypes.END:
                                if (sb.StitchPath.Count > 0)
                                {
                                    sb.EndCoord = new Point(fLeft, fTop);
                                    base.StitchBlockList.Add(sb);
                                }
                                isBlockEnd = true;
                                break;
                            case CodeTypes.NOP:
                                UnknownCount++;
                                break;
                        }
                        preType = type;
                    }
                }
                // With no END command the open block is added here even when it holds no stitch
                // points.
                if (!isBlockEnd)
                {
                    sb.EndCoord = new Point(fLeft, fTop);
                    base.StitchBlockList.Add(sb);
                }
                // ColorId indexes ColorList directly, so more colour changes than stored colours
                // throws and ReadFile returns -1. Only R, G and B are copied.
                for (n = 0; n < StitchBlockList.Count; n++)
                {
                    clsColorData ar = ColorList[StitchBlockList[n].ColorId];
                    StitchBlockList[n].colorR = ar.R;
                    StitchBlockList[n].colorG = ar.G;
                    StitchBlockList[n].colorB = ar.B;
                }
                sFile.Close();
                // Returns the header's command count, not the number of stitches produced.
                return total;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Exception:" + ex.Message, "VIP.ReadFile Error");
                if (sFile != null)
                    sFile.Close();
                return -1;
            }
        }
    }
}
