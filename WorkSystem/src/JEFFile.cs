/*
 * Reads a binary stitch file whose header gives the offset of the stitch records, a colour count
 * and one thread code per colour. The stitch records are two-byte pairs: signed X and Y steps, or
 * a 0x80 escape followed by a command byte for end, colour change or move. Positions are
 * accumulated and stored with Y negated, and runs of consecutive moves are merged into one
 * change-location point or the block's start. Each colour change closes the current block and
 * opens one with the next ColorId. After decoding, blocks take their RGB and names from ColorList,
 * then GetSizeRange and MoveToCenter set and centre the bounds.
 */
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using CommonLib;

namespace WorkSystem
{
    public class JEFFile : FileManager
    {
        /// <summary>
        /// Colour count read from the header, which is also the number of entries added to
        /// ColorList.
        /// </summary>
        public int ColorNum;
        /// <summary>
        /// Byte offset of the first stitch record, read from the first four bytes of the file.
        /// </summary>
        private int iRecordStart;

        /// <summary>
        /// Returns the number of two-byte pairs read, where a move and its data count as two, or -1
        /// after showing a message when anything throws.
        /// </summary>
        public override int ReadFile(string FileName)
        {
            FileStream iStream = null;
            byte bValue;
            byte bValueEnd;
            int DiaX, DiaY;
            // StDataNo and StWriteS sum the X and Y steps of a run of moves while bJumpReady is
            // true; markOld holds the kind of the previous record.
            int StDataNo = 0;
            int StWriteS = 0;
            bool bJumpReady = false;
            CodeTypes stitchMark;
            CodeTypes markOld = CodeTypes.EndCode;
            // colorOn is the ColorId given to the next block opened by a colour change.
            int colorOn = 0;
            int ColorMax = 0;

            int dataCount = 0;
            // Absolute position in file units, kept with file Y direction; Y is negated only when
            // a point is stored.
            int Xsum = 0;
            int Ysum = 0;

            StitchCount = 0;
            JumpCount = 0;
            JumpCountInFile = 0;
            StopCount = 0;
            clsStitchBlock StitchBlock = new clsStitchBlock();
            StitchBlock.StartCoord = new Point(0, 0);
            StitchBlock.ColorId = 0;
            try
            {
                iStream = File.OpenRead(FileName);
                BinaryReader readf = new BinaryReader(iStream);
                // BinaryReader reads little-endian, so the first four bytes give the record
                // offset. The colour count sits at byte 24 and the thread codes start at byte 116.
                iRecordStart = readf.ReadInt32();
                readf.BaseStream.Position = 24;
                ColorNum = readf.ReadInt32();
                readf.BaseStream.Position = 116;
                // ColorList index i holds the colour for ColorId i; each thread code goes through
                // JEFFile's own table.
                for (int i = 0; i < ColorNum; i++)
                {
                    int threadCode = readf.ReadInt32();
                    clsColorData ColorData = GetColorData(threadCode);
                    ColorList.Add(ColorData);
                }
                readf.BaseStream.Position = iRecordStart;
                StitchBlock = new clsStitchBlock();
                // writeExec means the current block has no StartCoord yet, writeExec2 means no
                // Normal stitch has been seen in the file yet, and writeExit stops the loop at the
                // end record.
                bool writeExec = true;
                bool writeExec2 = true;
                bool writeExit = false;

                while (writeExit == false)
                {
                    // If the stream ends before an end record, ReadByte throws
                    // EndOfStreamException and the catch returns -1.
                    bValue = readf.ReadByte();
                    bValueEnd = readf.ReadByte();
                    dataCount++;
                    if (bValue == 0x80 && bValueEnd == 0x10)
                    {
                        stitchMark = CodeTypes.EndCode;
                        DiaX = 0;
                        DiaY = 0;
                        writeExit = true;
                    }
                    else if (bValue == 0x80 && bValueEnd == 0x01)
                    {
                        // A colour change moves nothing, and the two bytes after it are skipped.
                        stitchMark = CodeTypes.ColorStopCode;
                        DiaX = 0;
                        DiaY = 0;
                        readf.ReadBytes(2);
                    }
                    else if (bValue == 0x80 && bValueEnd == 0x02)
                    {
                        // For a move, the next two bytes are its signed X and Y steps and count as
                        // one more pair.
                        stitchMark = CodeTypes.ChangeLocation;
                        byte iValue = readf.ReadByte();
                        byte iValueEnd = readf.ReadByte();
                        dataCount++;
                        DiaX = Decode(iValue);
                        DiaY = Decode(iValueEnd);
                    }
                    else
                    {
                        // Any other pair is a plain stitch step; for example, bytes 0x05 0xFE
                        // decode to X +5 and Y -2.
                        stitchMark = CodeTypes.Normal;
                        DiaX = Decode(bValue);
                        DiaY = Decode(bValueEnd);
                    }
                    if (stitchMark == CodeTypes.ChangeLocation)
                    {
                        JumpCountInFile++;

                        if (!bJumpReady)
                        {
                            // The first move of a run seeds the sum, and later moves in the same
                            // run are added below because markOld is already ChangeLocation. For
                            // example, moves (10,0) then (10,5) leave the sum at (20,5).
                            StDataNo = DiaX;
                            StWriteS = DiaY;
                            bJumpReady = true;
                        }
                        if (markOld == CodeTypes.ChangeLocation)
                        {
                            StDataNo += DiaX;
                            StWriteS += DiaY;
                        }
                        markOld = stitchMark;
                    }
                    else
                    {
                        // The first record after a run of moves applies the merged move.
                        if (stitchMark != CodeTypes.ChangeLocation && markOld == CodeTypes.ChangeLocation)
                        {
                            if (stitchMark == CodeTypes.Normal)
                            {
                                // A non-zero stitch step right after the moves is folded into the
                                // move and zeroed, so the stitch lands exactly on the move's end
                                // point. For example, a (20,5) move followed by stitch (3,-1)
                                // gives one move of (23,4) and a stitch there with no further
                                // step.
                                if (DiaX != 0 || DiaY != 0)
                                {
                                    StDataNo += DiaX;
                                    StWriteS += DiaY;
                                    DiaX = 0;
                                    DiaY = 0;
                                }
                            }
                            Xsum += StDataNo;
                            Ysum += StWriteS;
                            // In a block with no start yet, the move's end becomes StartCoord;
                            // otherwise it is stored as a change-location point and counted as a
                            // jump.
                            if (writeExec)
                            {
                                StitchBlock.StartCoord = new PointF(Xsum, -Ysum);
                                writeExec = false;
                            }
                            else
                            {
                                clsStitchPoint curStitchInfo = new clsStitchPoint(CodeTypes.ChangeLocation, Xsum, -Ysum);
                                StitchBlock.StitchPath.Add(curStitchInfo);
                                JumpCount++;
                            }
                            // Ends the run so the next move seeds a new sum.
                            bJumpReady = false;
                        }

                        // With Y negated on storage, a file step of Y +2 moves the stored point by
                        // -2.
                        Xsum += DiaX;
                        Ysum += DiaY;

                        // When a block has no start and no move came before its first stitch, the
                        // stitch's own position becomes StartCoord; the stitch is still added as a
                        // point below.
                        if (writeExec && stitchMark == CodeTypes.Normal)
                        {
                            StitchBlock.StartCoord = new Point(Xsum, -Ysum);
                            DiaX = 0;
                            DiaY = 0;
                            writeExec = false;
                        }

                        switch (stitchMark)
                        {
                            case CodeTypes.Normal:
                                StitchCount++;
                                clsStitchPoint CurPoint = new clsStitchPoint(stitchMark, Xsum, -Ysum);
                                StitchBlock.StitchPath.Add(CurPoint);
                                StitchBlock.StitchNum++;
                                // The first stitch of the file counts one extra jump if it lies
                                // away from the origin, covering the offset from (0,0).
                                if (writeExec2)
                                {
                                    if (Xsum != 0 || Ysum != 0)
                                        JumpCount++;
                                }
                                writeExec2 = false;
                                writeExec = false;
                                break;
                            case CodeTypes.ChangeLocation:
                                JumpCount++;
                                break;
                            // A colour change counts as a stop and a jump, closes the current
                            // block at the current position and opens an empty one for the next
                            // colour. writeExec makes the next move or stitch set that block's
                            // StartCoord.
                            case CodeTypes.ColorStopCode:
                                StopCount++;
                                JumpCount++;
                                colorOn++;
                                StitchBlock.EndCoord = new Point(Xsum, -Ysum);
                                StitchBlockList.Add(StitchBlock);
                                ColorMax++;
                                StitchBlock = new clsStitchBlock();
                                StitchBlock.ColorId = colorOn;
                                writeExec = true;
                                break;
                            // At the end record the open block is kept only if it has points, so a
                            // colour change just before the end adds no empty block.
                            case CodeTypes.EndCode:
                                if (StitchBlock.StitchPath.Count > 0)
                                {
                                    StitchBlock.EndCoord = new Point(Xsum, -Ysum);
                                    StitchBlockList.Add(StitchBlock);
                                }
                                break;
                            case CodeTypes.DataEnd:
                                UnknownCount++;
                                break;
                        }
                        markOld = stitchMark;
                        // This break leaves the while loop as well; writeExit is already true
                        // here.
                        if (stitchMark == CodeTypes.EndCode)
                            break;
                    }
                }

                iStream.Close();
                for (int i = 0; i < StitchBlockList.Count; i++)
                {
                    // ColorId counts colour changes, so it must stay below ColorNum. A file with
                    // more changes than listed colours makes the indexer throw, and the read ends
                    // with -1.
                    clsColorData curColor = ColorList[StitchBlockList[i].ColorId];
                    StitchBlockList[i].colorR = curColor.R;
                    StitchBlockList[i].colorG = curColor.G;
                    StitchBlockList[i].colorB = curColor.B;
                    StitchBlockList[i].BrandName = curColor.BrandName;
                    StitchBlockList[i].ColorName = curColor.ColorName;
                    StitchBlockList[i].ColorNo = curColor.ColorNo;
                }
                // Bounds must be computed before centring, because MoveToCenter reads MinXY and
                // MaxXY.
                GetSizeRange();
                MoveToCenter();
                return dataCount;
            }
            catch (System.Exception err)
            {
                // ColorList and StitchBlockList keep whatever was added before the failure.
                MessageBox.Show("Exception:" + err.Message, "JEF.ReadFile Error");
                if (iStream != null)
                    iStream.Close();
                return -1;
            }
        }

        /// <summary>
        /// Treats a byte as a signed 8-bit step: 0 to 127 stay as they are, and 128 to 255 become
        /// value - 256. For example, 0xFE gives 254 ^ 255 = 1, then -1 - 1 = -2.
        /// </summary>
        private int Decode(byte byteValue)
        {
            int iReturn = byteValue;
            if (iReturn > 127)
            {
                iReturn = -(byteValue ^ 255) - 1;
            }
            return iReturn;
        }

        /// <summary>
        /// Looks up a thread code in a table of (hex colour, number, name) triples. Codes count
        /// from 1 and wrap around the table, and adding arrayLength before the second modulo makes
        /// negative remainders positive. For example, code 1 gives index 0 (Black), code 2 gives
        /// White, and code 0 gives (-1 % n + n) % n = n - 1, the last entry.
        /// </summary>
        private clsColorData GetColorData(int ThreadCode)
        {
            clsColorData ColorData = new clsColorData();
            string htmlColor = "#000000";
            string[] arrayHtmlColor = {"0x000000","002","Black",
                "0xF0F0F0","001","White",
                "0xFFFF17","204","Yellow",
                "0xFF6600","203","Orange",
                "0x2F5933","219","Olive Green",
                "0x237336","226","Green",
                "0x65C2C8","217","Sky",
                "0xAB5A96","208","Purple",
                "0xF669A0","201","Pink",
                "0xFF0000","225","Red",
                "0x9C6445","214","Brown",
                "0x0B2F84","207","Blue",
                "0xE4C35D","003","Gold",
                "0x481A05","205","Dark Brown",
                "0xAC9CC7","209","Pale Violet",
                "0xFDF5B5","210","Pale Yellow",
                "0xF999B7","211","Pale Pink",
                "0xFAB381","212","Peach",
                "0xD7BDA4","213","Beige",
                "0x970533","215","Wine Red",
                "0xA0B8CC","216","Pale Sky",
                "0x7FC21C","218","Yellow Green",
                "0xE5E5E5","220","Silver Gray",
                "0x889B9B","221","Gray",
                "0x98D6BD","227","Pale Aqua",
                "0xB2E1E3","228","Baby Blue",
                "0x98F3FE","229","Powder Blue",
                "0x70A9E2","230","Bright Blue",
                "0x1D5478","231","Slate Blue",
                "0x071650","232","Navy Blue",
                "0xFFBBBB","233","Salmon Pink",
                "0xFF6048","234","Coral",
                "0xFF5A27","235","Burnt Orange",
                "0xE2A188","236","Cinnamon",
                "0xB59474","237","Umber",
                "0xF5DB8B","238","Blond",
                "0xFFCC00","239","Sunflower",
                "0xFFBDE3","240","Orchid Pink",
                "0xC3007E","241","Peony Purple",
                "0xA80043","242","Burgundy",
                "0x540571","243","Royal Purple",
                "0xFF0927","244","Cardinal Red",
                "0xC6EECB","245","Opal Green",
                "0x608541","246","Moss Green",
                "0x609418","247","Meadow Green",
                "0x06480D","248","Dark Green",
                "0x5BD2B5","249","Aquamarine",
                "0x4CB58F","250","Emerald Green",
                "0x04917B","251","Peacock Green",
                "0x595B61","252","Dark Gray",
                "0xFFFFDC","253","Ivory White",
                "0xE6651E","254","Hazel",
                "0xE6965A","255","Toast",
                "0xF09C96","256","Salmon",
                "0xA76C3D","257","Cocoa Brown",
                "0xB45A30","258","Sienna",
                "0x6E3937","259","Sepia",
                "0x5C2625","260","Dark Sepia",
                "0x6231BD","261","Violet Blue",
                "0x14329C","262","Blue Ink",
                "0x165FA7","263","Solar Blue",
                "0xC4E39D","264","Green Dust",
                "0xFD33A3","265","Crimson",
                "0xEE71AF","266","Floral Pink",
                "0x843154","267","Wine",
                "0xA39166","268","Olive Drab",
                "0x0C8918","269","Meadow",
                "0xF7F297","270","Mustard",
                "0xCC9900","271","Yellow Ocher",
                "0xC79732","272","Old Gold",
                "0xFF9D00","273","Honey Dew",
                "0xFFBA5E","274","Tangerine",
                "0xFCF121","275","Canary Yellow",
                "0xFF4720","202","Vermilion",
                "0x00B552","206","Bright Green",
                "0x0257B5","222","Ocean Blue",
                "0xD0BAB0","223","Beige Gray",
                "0xE3BE81","224","Bamboo"
            };
            int arrayLength = arrayHtmlColor.Length/3;
            int ColorIndex = (((ThreadCode - 1) % arrayLength) + arrayLength) % arrayLength;

            int arrayIndex = ColorIndex * 3;
            if (arrayIndex < arrayHtmlColor.Length)
                htmlColor = arrayHtmlColor[arrayIndex];
            arrayIndex = ColorIndex * 3 + 1;
            if (arrayIndex < arrayHtmlColor.Length)
                ColorData.ColorNo = arrayHtmlColor[arrayIndex];
            arrayIndex = ColorIndex * 3 + 2;
            if (arrayIndex < arrayHtmlColor.Length)
                ColorData.ColorName = arrayHtmlColor[arrayIndex];
            // FromHtml parses the hex text, and only R, G and B are copied; BrandName is not set
            // here.
            Color curColor = ColorTranslator.FromHtml(htmlColor);
            ColorData.R = curColor.R;
            ColorData.G = curColor.G;
            ColorData.B = curColor.B;
            return ColorData;
        }
    }
}
