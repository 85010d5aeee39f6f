/*
 * Reads a stitch file into the inherited colour and block lists. A header of 16-bit thread codes
 * is turned into colours through GetColorData, and then the two-byte stitch records that start at
 * a fixed offset are walked until the end marker. Each run of jump records is summed and applied
 * when the next non-jump record arrives, either as a block's start coordinate or as a JUMP point
 * inside the block. Each colour change closes the current clsStitchBlock and opens a new one with
 * the next ColorId. Afterwards every block copies its RGB, brand, name and number from ColorList
 * at that id. ReadFile returns the number of record pairs read, or -1 after showing any exception
 * in a message box.
 */
using CommonLib;
using System;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using PicStitch;

namespace WorkSystem
{
    public class SEWFile : FileManager
    {
        /// <summary>
        /// Byte offset where the stitch records begin; ReadFile seeks here after the colour header
        /// and skips whatever lies between.
        /// </summary>
        int iRecordStart = 7544;
        /// <summary>
        /// Holds the header's colour count while the header is read, and is then overwritten with
        /// StopCount + 1 once the stitches are parsed.
        /// </summary>
        public int ColorNum;

        /// <summary>
        /// The counters are reset here, but ColorList and StitchBlockList are appended to and are
        /// not cleared in this method.
        /// </summary>
        public override int ReadFile(string FileName)
        {
            FileStream sFile = null;
            byte a, b, c, d;
            int dx, dy;
            int n = 0;
            int initialDx = 0;
            int initialDy = 0;
            // True while a run of jump records is being summed into initialDx/initialDy; the first
            // non-jump record after the run applies the sum and clears it.
            bool startEntity = false;
            CommonLib.CodeTypes type;
            // Starts as END so the first record can never be taken as the continuation of a jump
            // run.
            CommonLib.CodeTypes preType = CodeTypes.END;
            int colorId = 0;
            int fLeft = 0;
            int fTop = 0;
            StitchCount = 0;
            JumpCount = 0;
            JumpCountInFile = 0;
            StopCount = 0;
            CommonLib.clsStitchBlock sb = new CommonLib.clsStitchBlock();
            sb.StartCoord = new Point(0, 0);
            sb.ColorId = 0;
            try
            {
                sFile = File.OpenRead(FileName);
                BinaryReader reader = new BinaryReader(sFile);
                // The header is a 16-bit colour count followed by that many 16-bit thread codes,
                // added in order, so a ColorList index matches the ColorId later given to blocks.
                ColorNum = reader.ReadInt16();
                for (int i = 0; i < ColorNum; i++)
                {
                    int threadCode = reader.ReadInt16();
                    CommonLib.clsColorData c1 = GetColorData(threadCode);
                    base.ColorList.Add(c1);
                }
                reader.BaseStream.Position = iRecordStart;
                sb = new CommonLib.clsStitchBlock();
                // isJump stays true until the first normal stitch; isJumpLines is true while the
                // current block still needs its StartCoord; isFirst is set by the end marker and
                // ends the loop.
                bool isJump = true;
                bool isJumpLines = true;
                bool isFirst = false;
                while (isFirst == false)
                {
                    a = reader.ReadByte();
                    b = reader.ReadByte();
                    // n counts two-byte pairs. A jump's extra pair adds one more, but the two
                    // bytes skipped after a colour change do not, so one normal stitch followed by
                    // 80 10 returns 2.
                    n++;
                    if (a == (byte)0x80 && b == (byte)0x10) // FILE END 80 10
                    {
                        type = CodeTypes.END;
                        dx = 0;
                        dy = 0;
                        isFirst = true;
                    }
                    else if (a == 0x80 && b == (byte)0x01) // COLOR CHANGE 80 01
                    {
                        type = CodeTypes.STOP;
                        dx = 0;
                        dy = 0;
                        // The two bytes that follow a colour-change code are read and discarded,
                        // so the next pass starts on the next record.
                        reader.ReadBytes(2);
                    }
                    else if (a == (byte)0x80 && b == (byte)0x02) // INLINE CODE 80 02
                    {
                        type = CodeTypes.JUMP;
                        // An inline code carries its move in the following pair, which is decoded
                        // like a normal step.
                        c = reader.ReadByte();
                        d = reader.ReadByte();
                        n++;
                        dx = Decode(c);
                        dy = Decode(d);
                    }
                    else // normal
                    {
                        type = CodeTypes.NORMAL;
                        // Any pair that is not one of the three 0x80 codes is a stitch whose two
                        // bytes are signed X and Y steps.
                        dx = Decode(a);
                        dy = Decode(b);
                    }

                    if (type == CodeTypes.JUMP)
                    {
                        JumpCountInFile++;
                        if (startEntity == false)
                        {
                            // The first jump of a run seeds the sum. preType is not JUMP at that
                            // point, so the addition below is skipped for it and made for each
                            // later jump: jumps (10,5) then (20,-3) leave the sum at (30,2).
                            initialDx = dx; initialDy = dy;
                            startEntity = true;
                        }
                        if (preType == CodeTypes.JUMP) // already inline code (multiply move)
                        {
                            initialDx += dx; initialDy += dy;
                        }
                        preType = type;
                    }
                    else 
                    {
                        // The first non-jump after a run applies the summed move. A nonzero normal
                        // stitch here folds its own step into the sum and is zeroed, so the jump
                        // lands on the stitch position: continuing the example, a normal (1,1)
                        // makes the sum (31,3), which moves fLeft by 31 and fTop by -3.
                        if (type != CodeTypes.JUMP && preType == CodeTypes.JUMP) // first normal , jump sequence
                        {
                            if(type == CodeTypes.NORMAL)
                            {
                                if(dx!=0 || dy!=0)
                                {
                                    initialDx += dx; initialDy += dy;
                                    dx = 0;
                                    dy = 0;
                                }
                            }
                            fLeft += initialDx;
                            // Y steps are always subtracted, so a positive dy lowers fTop.
                            fTop -= initialDy;
                            // At the start of a block the landing point becomes StartCoord; inside
                            // a block it is stored as a JUMP point and counted.
                            if (isJumpLines)
                            {
                                sb.StartCoord = new Point(fLeft, fTop);
                                isJumpLines = false;
                            }
                            else
                            {
                                clsStitchPoint sp1 = new clsStitchPoint(CodeTypes.JUMP, fLeft, fTop);
                                sb.StitchPath.Add(sp1);
                                JumpCount ++;
                            }
                            startEntity = false;
                        }
                        fLeft += dx;
                        fTop -= dy;
                        // A block that begins with a normal stitch and no jump before it takes
                        // that stitch position as StartCoord; the switch below still adds the same
                        // position as the first path point.
                        if(isJumpLines && type == CodeTypes.NORMAL)
                        {
                            sb.StartCoord = new Point(fLeft, fTop);
                            dx = 0;
                            dy = 0;

                            isJumpLines = false;
                        }
                        
                        switch (type)
                        {
                            case CodeTypes.NORMAL:
                                StitchCount++;
                                clsStitchPoint sp = new clsStitchPoint(type, fLeft, fTop);
                                sb.StitchPath.Add(sp);
                                sb.StitchNum ++;
                                // isJump is cleared after the first normal stitch, so only the
                                // file's first stitch can count here, and only when it lies away
                                // from the origin.
                                if(isJump)
                                {
                                    if(fLeft !=0 || fTop!=0)
                                    {
                                        JumpCount ++;
                                    }
                                }
                                        isJump = false;
                                isJumpLines = false;
                                break;
                            case CodeTypes.JUMP:
                                JumpCount ++;
                                break;
                            // A colour change counts as both a stop and a jump. It closes the
                            // block at the current position and opens one whose ColorId equals the
                            // number of changes seen so far. isJumpLines is set again so the next
                            // landing point becomes the new block's StartCoord.
                            case CodeTypes.STOP:
                                StopCount++;
                                JumpCount ++;
                                colorId++;
                                sb.EndCoord = new Point(fLeft, fTop);
                                base.StitchBlockList.Add(sb);
                                sb = new clsStitchBlock();
                                sb.ColorId = colorId;
                                isJumpLines = true;
                                    break;
                            // A trailing block with no stitch points is dropped.
                            case CodeTypes.END:
                                if(sb.StitchPath.Count > 0)
                                {
                                    sb.EndCoord = new Point(fLeft, fTop);
                                    base.StitchBlockList.Add(sb);
                                }
                                break;
                            case CodeTypes.NOP:
                                UnknownCount++;
                                break;
                        }
                        preType = type;
                        // Leaves the loop at once; isFirst would also stop it on the next test.
                        if (type == CodeTypes.END)
                            break;
                    }
                }


                sFile.Close();
                ColorNum = StopCount + 1;
                // Each block's ColorId indexes ColorList directly, so a file with more colour
                // changes than header colours throws here and ReadFile returns -1.
                for(int i=0; i< StitchBlockList.Count; i++)
                {
                    clsColorData ar = ColorList[StitchBlockList[i].ColorId];
                    StitchBlockList[i].colorR = ar.R;
                    StitchBlockList[i].colorG = ar.G;
                    StitchBlockList[i].colorB = ar.B;
                    StitchBlockList[i].BrandName = ar.BrandName;
                    StitchBlockList[i].ColorName = ar.ColorName;
                    StitchBlockList[i].ColorNo = ar.ColorNo;
                }
                // Size and centring run only after all blocks and their colours are in place.
                GetSizeRange();
                MoveToCenter();
                return n;
            }
            catch (Exception ex)
            {
                // Any failure shows a message box and returns -1, including running out of bytes
                // before the 80 10 marker.
                MessageBox.Show("Exception:" + ex.Message, "SEW.ReadFile Error");
                if (sFile != null)
                    sFile.Close();
                return -1;
            }
        }

        /// <summary>
        /// Reads the byte as two's complement. Values 0 to 127 stay as they are and 128 to 255 map
        /// to -128 to -1: 0xFE gives -((0xFE ^ 0xFF) + 1) = -2, and 0x80 gives -128.
        /// </summary>
        private int Decode(byte byteValue)
        {
            int val = byteValue;
            if (byteValue > 127)
            {
                val = -((byteValue ^ 0xFF) + 1);
            }
            return val;

        }

        /// <summary>
        /// The table is flat triples of colour text, code and name. The thread code selects a
        /// triple by position, not by matching the code column: thread code 1 picks the first
        /// triple, 2 the second, and so on.
        /// </summary>
        private clsColorData GetColorData(int ThreadCode)
        {
            clsColorData ar = new clsColorData();
            string color = "#000000";
            string[] sewCodes = { 
                                  "0x000000"  , "002"  , "Black" ,  "0xF0F0F0"  , "001"  , "White" ,  "0xFFFF17"  , "204"  , "Yellow" ,  
                                  "0xFF6600"  , "203"  , "Orange" , "0x2F5933"  ,  "219"  , "Olive Green" ,  "0x237336"  ,  "226"  , "Green" ,  
                                  "0x65C2C8"  , "217"  , "Sky" ,  "0xAB5A96"  ,  "208"  , "Purple" ,  "0xF669A0"  ,  "201"  , "Pink" , 
                                  "0xFF0000"  , "225"  , "Red" ,  "0x9C6445"  ,  "214"  , "Brown" ,  "0x0B2F84"  ,  "207"  , "Blue" ,  
                                  "0xE4C35D"  , "003"  , "Gold" ,  "0x481A05"  ,  "205"  , "Dark Brown" ,  "0xAC9CC7"  ,  "209"  , "Pale Violet" , 
                                  "0xFDF5B5"  , "210"  , "Pale Yellow" ,  "0xF999B7"  ,  "211"  , "Pale Pink" ,  "0xFAB381"  ,  "212"  , "Peach" , 
                                  "0xD7BDA4"  , "213"  , "Beige" ,  "0x970533"  ,  "215"  , "Wine Red" ,  "0xA0B8CC"  ,  "216"  , "Pale Sky" ,  
                                  "0x7FC21C"  , "218"  , "Yellow Green" ,  "0xE5E5E5"  ,  "220"  , "Silver Gray" ,  "0x889B9B"  ,  "221"  , "Gray" , 
                                  "0x98D6BD"  , "227"  , "Pale Aqua" ,  "0xB2E1E3"  ,  "228"  , "Baby Blue" ,  "0x98F3FE"  ,  "229"  , "Powder Blue" , 
                                  "0x70A9E2"  , "230"  , "Bright Blue" ,  "0x1D5478"  ,  "231"  , "Slate Blue" ,  "0x071650"  ,  "232"  , "Navy Blue" , 
                                  "0xFFBBBB"  , "233"  , "Salmon Pink" ,  "0xFF6048"  ,  "234"  , "Coral" ,  "0xFF5A27"  ,  "235"  , "Burnt Orange" , 
                                  "0xE2A188"  , "236"  , "Cinnamon" ,  "0xB59474"  ,  "237"  , "Umber" ,  "0xF5DB8B"  ,  "238"  , "Blond" , 
                                  "0xFFCC00"  , "239"  , "Sunflower" ,  "0xFFBDE3"  ,  "240"  , "Orchid Pink" ,  "0xC3007E"  ,  "241"  , "Peony Purple" , 
                                  "0xA80043"  , "242"  , "Burgundy" ,  "0x540571"  ,  "243"  , "Royal Purple" ,  "0xFF0927"  ,  "244"  , "Cardinal Red" , 
                                  "0xC6EECB"  , "245"  , "Opal Green" ,  "0x608541"  ,  "246"  , "Moss Green" ,  "0x609418"  ,  "247"  , "Meadow Green" ,  
                                  "0x06480D"  , "248"  , "Dark Green" ,  "0x5BD2B5"  ,  "249"  , "Aquamarine" ,  "0x4CB58F"  ,  "250"  , "Emerald Green" , 
                                  "0x04917B"  , "251"  , "Peacock Green" ,  "0x595B61"  ,  "252"  , "Dark Gray" ,  "0xFFFFDC"  ,  "253"  , "Ivory White" , 
                                  "0xE6651E"  , "254"  , "Hazel" ,  "0xE6965A"  ,  "255"  , "Toast" ,  "0xF09C96"  ,  "256"  , "Salmon" , 
                                  "0xA76C3D"  , "257"  , "Cocoa Brown" ,  "0xB45A30"  ,  "258"  , "Sienna" ,  "0x6E3937"  ,  "259"  , "Sepia" , 
                                  "0x5C2625"  , "260"  , "Dark Sepia" ,  "0x6231BD"  ,  "261"  , "Violet Blue" ,  "0x14329C"  ,  "262"  , "Blue Ink" , 
                                  "0x165FA7"  , "263"  , "Solar Blue" ,  "0xC4E39D"  ,  "264"  , "Green Dust" ,  "0xFD33A3"  ,  "265"  , "Crimson" , 
                                  "0xEE71AF"  , "266"  , "Floral Pink" ,  "0x843154"  ,  "267"  , "Wine" ,  "0xA39166"  ,  "268"  , "Olive Drab" ,  
                                  "0x0C8918"  , "269"  , "Meadow" ,  "0xF7F297"  ,  "270"  , "Mustard" ,  "0xCC9900"  ,  "271"  , "Yellow Ocher" , 
                                  "0xC79732"  , "272"  , "Old Gold" ,  "0xFF9D00"  ,  "273"  , "Honey Dew" ,  "0xFFBA5E"  ,  "274"  , "Tangerine" , 
                                  "0xFCF121"  , "275"  , "Canary Yellow" ,  "0xFF4720"  ,  "202"  , "Vermilion" ,  "0x00B552"  ,  "206"  , "Bright Green" ,  
                                  "0x0257B5"  , "222"  , "Ocean Blue" ,  "0xD0BAB0"  ,  "223"  , "Beige Gray" ,  "0xE3BE81"  ,  "224"  , "Bamboo"  
                                };

            // k is the number of triples, 78 here. The double modulo wraps any code into 0..k-1:
            // ThreadCode 0 gives -1 % 78 = -1, then (-1 + 78) % 78 = 77, the last triple, and
            // ThreadCode 79 wraps back to the first.
            int k = sewCodes.Length / 3;
            int m = (((ThreadCode - 1) % k) + k) % k;
            int p = m * 3;
            if (p < sewCodes.Length)
                color = sewCodes[p];
            p = m * 3 + 1;
            if (p < sewCodes.Length)
                ar.ColorNo = sewCodes[p];
            p = m * 3 + 2;
            if (p < sewCodes.Length)
                ar.ColorName = sewCodes[p];

            // The first entry of the triple is parsed by ColorTranslator.FromHtml, and only its R,
            // G and B are kept.
            Color c = System.Drawing.ColorTranslator.FromHtml(color);
            ar.R = c.R;
            ar.G = c.G;
            ar.B = c.B;
            return ar;
        }
    }

}
