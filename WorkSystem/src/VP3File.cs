/*
 * Reads and writes a big-endian binary stitch-design format that begins with the bytes "%vsm%\0".
 * It also reads a second, little-endian stitch format and fetches a sheet image through
 * CommonLib.ExcelHandler. On reading, the header is consumed field by field up to a big-endian
 * color count, and then each color section is parsed in turn. Each section header gives the
 * absolute start of the next section through the shared colorSectionOffset field, and the stitch
 * decoder stops just before that position. Both stitch readers fold runs of moves into a pending
 * offset applied at the next stitch, and they collect clsStitchBlock objects in the base-class
 * StitchBlockList. They then copy each block's RGB from ColorList by ColorId. The writer emits the
 * header and blocks with four-byte length placeholders and back-patches them once the bytes after
 * them exist.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using CommonLib;

namespace WorkSystem
{
    public class VP3File : FileManager
    {
        /// <summary>
        /// Number of two-byte stitch records read or written. ReadFile resets it to zero and
        /// returns it, while WriteFile only adds to it, so repeated writes on one instance keep
        /// raising it.
        /// </summary>
        private int RecordCt;
        /// <summary>
        /// Absolute stream position of the next color section. ReadFile sets it to the first
        /// section's start, and each loadThread call seeks there and replaces it with the following
        /// section's start. loadStitches then uses that new value as its stop bound, so loadThread
        /// must run before loadStitches for every section.
        /// </summary>
        private long colorSectionOffset;

        /// <summary>
        /// Returns -2 when the first six bytes are not the signature, -1 after a message box for
        /// any exception, and otherwise the record count. Fields between the signature and the
        /// color count are read in fixed order to advance the stream, so adding or dropping any
        /// read shifts every later field.
        /// </summary>
        public override int ReadFile(string FilePath)
		{
            FileStream aFile = null;
            clsStitchBlock aColorThread = new clsStitchBlock();
            try
            {
                // Both fields are reset so a second read starts from zero. The base collections
                // are not cleared here, so the ColorId-to-ColorList mapping below lines up only
                // when ColorList starts empty.
                colorSectionOffset = 0;
                RecordCt = 0;
                aFile = File.OpenRead(FilePath);
                
                byte[] byteChunk;
                BinaryReader stitchStream = new BinaryReader(aFile);
                
                // The six bytes are decoded with Encoding.Default. A mismatch, including a short
                // file that yields fewer bytes, closes the file and returns -2.
                if (Encoding.Default.GetString(stitchStream.ReadBytes(6)) != "%vsm%\x00")
                {
                    aFile.Close();
                    return -2;
                }

                // Strings are a big-endian 16-bit byte count followed by that many bytes; see
                // readWStr.
                var creator = this.readWStr(stitchStream);
                stitchStream.ReadBytes(3);

                uint filterID = stitchStream.ReadUInt32();
                var title = this.readWStr(stitchStream);
                // ReadInt32 is little-endian, unlike the big-endian helpers used for most other
                // fields.
                var bboxMaxX = stitchStream.ReadInt32(); //max x
                var bboxMaxY = stitchStream.ReadInt32(); //max y
                var bboxMinX = stitchStream.ReadInt32(); //min x
                var bboxMinY = stitchStream.ReadInt32(); //min y

                var counts = stitchStream.ReadUInt32();
                var hoopCode = stitchStream.ReadUInt16();
                var unk1 = stitchStream.ReadByte();
                
                byteChunk = stitchStream.ReadBytes(2);
                
                // BytesToInt combines the two bytes most significant first, taking each byte as
                // signed.
                var lineCount = BytesToInt(byteChunk);
                stitchStream.ReadBytes(3); //junk
                var unk2 = stitchStream.ReadUInt32(); //junk?
                byteChunk = stitchStream.ReadBytes(8); //junk

                byteChunk = stitchStream.ReadBytes(3); //junk
                byteChunk = stitchStream.ReadBytes(24); //junk

                string controlString = readWStr(stitchStream);
                byteChunk = stitchStream.ReadBytes(18); //junk

                byteChunk = stitchStream.ReadBytes(6); //junk

                controlString = readWStr(stitchStream);
                byteChunk = stitchStream.ReadBytes(2);

                // Stop and pass off to the loadThread() to handle it on a per color basis.
                var colCount = binaryReadUInt16BE(byteChunk);

                // The stream now sits at the first color section. loadThread reads each section's
                // link and moves colorSectionOffset itself, so sections are walked by their stored
                // links rather than by reading sequentially.
                colorSectionOffset = stitchStream.BaseStream.Position;
				// Each iteration adds one color to ColorList and one block to StitchBlockList,
				// both at index i, and i is the ColorId given to that block.
				for (int i = 0; i < colCount; i++)
				{
                    loadThread(stitchStream, i);
                }
                aFile.Close();

                // Copies each block's RGB from the palette entry with the same index. A ColorId
                // outside ColorList throws and is reported by the catch below.
                for (int i = 0; i < StitchBlockList.Count; i++)
                {
                    var aCodeData = ColorList[StitchBlockList[i].ColorId];
                    StitchBlockList[i].colorR = aCodeData.R;
                    StitchBlockList[i].colorG = aCodeData.G;
                    StitchBlockList[i].colorB = aCodeData.B;

                }

                // With no sections StopCount becomes -1; otherwise it is one fewer than the number
                // of colors.
                StopCount = (int)colCount - 1;
                return RecordCt;
            }
			catch (Exception err)
			{
                // Any read failure, such as EndOfStreamException from a truncated file, is shown
                // to the user and returned as -1.
                MessageBox.Show("Exception:" + err.Message, "VP3.ReadFile Error");
                if (aFile != null)
                {
                    aFile.Close();
                }
                return -1;
            }
        }

        /// <summary>
        /// Parses one color section header at colorSectionOffset: a three-byte prefix, a big-endian
        /// link, the block start in hundredths, a list of six-byte color entries, three skipped
        /// bytes and three strings. It then hands the rest of the section to loadStitches and
        /// appends the color to ColorList afterwards.
        /// </summary>
        private void loadThread(BinaryReader reader, int ColorId)
        {
            reader.BaseStream.Position = colorSectionOffset;
            var bytechunk = reader.ReadBytes(3); //junk

            bytechunk = reader.ReadBytes(4); // next color section/last stitch pointer
            // The link is relative to the byte after it. For example, a link of 500 read when the
            // stream reaches position 120 gives a next section at 620. It must be set before
            // loadStitches, which stops at it.
            colorSectionOffset = binaryReadUInt32BE(bytechunk);
            colorSectionOffset += reader.BaseStream.Position;

            bytechunk = reader.ReadBytes(4); // "x extent + x position of block, e.g. starting point of color"
            // binaryReadUInt32BE returns 0 if fewer than four bytes were available.
            int posX= binaryReadUInt32BE(bytechunk);

            bytechunk = reader.ReadBytes(4); // "y extent + y position of block, e.g. starting point of color"
            int posY = binaryReadUInt32BE(bytechunk);
            // Values are stored in hundredths, so 12345 becomes 123.45.
            var aColorStartPoint = new PointF((float)posX/100.0f, (float)posY/100.0f);

            // Each entry is six bytes with RGB at offsets 1 to 3. Only the last entry's color is
            // kept, and with a count of zero the color stays 0,0,0.
            byte count = reader.ReadByte();
            byte red=0, blue=0, green=0;
			for (int i = 0; i < count; i++)
			{
                reader.ReadByte();
                red=reader.ReadByte();
                green = reader.ReadByte();
                blue =reader.ReadByte();
                
               reader.ReadBytes(2);
            }

            clsColorData aColorData = new clsColorData();
            aColorData.R = red;
            aColorData.G=green;
            aColorData.B=blue;

            reader.ReadByte(); // Color ID in the .vp3 defines this so sometimes it's not the same
            reader.ReadByte();
            reader.ReadByte();
            
            // The three strings are read in this fixed order: number, name, brand.
            aColorData.ColorNo= this.readWStr(reader);
            aColorData.ColorName = this.readWStr(reader);
            aColorData.BrandName = this.readWStr(reader);

            bytechunk = reader.ReadBytes(4);
            // These reads advance past two four-byte fields; the start point passed on is the one
            // built above.
            posX = BytesToInt(bytechunk);

            bytechunk = reader.ReadBytes(4);
            posY = BytesToInt(bytechunk);
            this.loadStitches(reader, aColorStartPoint, ColorId,aColorData);
                // Added after loadStitches, so ColorList and StitchBlockList gain their entries at
                // the same index.
                ColorList.Add(aColorData);
        }

        /// <summary>
        /// Decodes the two-byte delta records of one section into a clsStitchBlock starting at the
        /// section start point, updates the base counters and appends the block to StitchBlockList.
        /// Moves are not plotted on their own: their deltas collect in xOffset and yOffset and are
        /// applied when the next non-move record arrives.
        /// </summary>
        private void loadStitches(BinaryReader reader, PointF start, int ColorId, clsColorData colorData)
		{
			int xOffset = 0;
			int yOffset = 0;
			bool offsetOverStitching = false;
			float posX = start.X;
			float posY = start.Y;

			int dx;
			int dy;
			byte cbyteX;
			byte cbyteY;
			CodeTypes CodeStitch;
			CodeTypes prevCode = CodeTypes.EOF;
			// Skips a string, a four-byte big-endian value and three bytes that come before the
			// records.
			readWStr(reader);
			var counter = reader.ReadBytes(4);

            binaryReadUInt32BE(counter);

			reader.ReadBytes(3);
		
			clsStitchBlock aStitchSet = new clsStitchBlock();
			aStitchSet.ApplyColorData(colorData);
			aStitchSet.ColorId = ColorId;
			// Counted once per section as the move into the block.
			JumpCount++;
			bool newBlock = true;
			bool priorToFirstRealStitch = true;
			// A record is read only while at least two bytes remain before the next section's
			// start.
			while (reader.BaseStream.Position < colorSectionOffset - 1)
			{

				cbyteX = reader.ReadByte();
				cbyteY = reader.ReadByte();
                // Deltas are two's-complement bytes, so 0x05 is 5 and 0xFB is -5.
                dx = vp3Decode(cbyteX);
                dy = vp3Decode(cbyteY);
                // Every record, including control records, adds to the count.
                RecordCt++;
				// A first byte of 0x80 marks a control record. Any second byte other than 0x01
				// becomes Ignore with no movement.
				if (cbyteX==0x80)
            {
				switch (cbyteY)
				{
					case 0x00: CodeStitch = CodeTypes.Ignore; dx = dy = 0; break;	
					// A long move carries big-endian 16-bit dx and dy followed by two more bytes,
					// the same 0x80 0x01, shorts, 0x80 0x02 sequence that WriteFile emits.
					case 0x01: CodeStitch = CodeTypes.Move; dx=vp3DecodeInt16(binaryReadUInt16BE(reader.ReadBytes(2))); dy = vp3DecodeInt16(binaryReadUInt16BE(reader.ReadBytes(2))); reader.ReadBytes(2); break;	
						
					case 0x03: CodeStitch = CodeTypes.Ignore; dx = dy = 0; break;
						default: CodeStitch = CodeTypes.Ignore; dx=dy=0; break;
				}
			}
			else
               CodeStitch = CodeTypes.Stitch;

			// The first move of a run sets the pending offset, and later consecutive moves add to
			// it. Moves of 100, 100 and 50 in x leave xOffset at 250.
			if (CodeStitch == CodeTypes.Move)
			{
			   JumpCountInFile++;
			   if (!offsetOverStitching)
               {
					xOffset = dx;  // accumulate since last stitch point
					yOffset = dy;  // ..and include with next stitch
					offsetOverStitching = true;
               }
				if (prevCode == CodeTypes.Move)
				  {
						xOffset += dx;
						yOffset += dy;
				  }
					prevCode = CodeStitch;
        		}

			else 
			{
				// The first non-move after moves applies the pending offset. A stitch's own delta
				// is folded into the offset and zeroed so it is not applied twice.
				if (CodeStitch != CodeTypes.Move && prevCode == CodeTypes.Move)
                {
					if (CodeStitch == CodeTypes.Stitch)
                    {
						if ((dx!=0) || (dy!=0))
						{
							xOffset += dx;
							yOffset += dy;
							dx=0; // ... so that pending (>127) move isn't repeated
							dy=0;
						}
                    }
					posX += xOffset;
					// y is subtracted, flipping the file's y direction for posY. Stored points use
					// -posY, so path points keep the file's direction.
					posY -= yOffset;
					// At the block start the moved-to point becomes StartCoord instead of a path
					// point. Later runs of moves become Move points in the path.
					if (newBlock)
						{
							aStitchSet.StartCoord = new Point((int)posX, (int)posY);
							newBlock = false; 
						}
					else
						{
						   clsStitchPoint aStitchPoint = new clsStitchPoint(CodeTypes.Move, posX, -posY);
						   aStitchSet.StitchPath.Add(aStitchPoint);
						   JumpCount++;
						}
					offsetOverStitching = false;
                }
				// For example, from start (0,0) a first stitch of dx=5, dy=3 gives posX 5, posY
				// -3, StartCoord (5,-3) and a path point (5,3).
				posX += dx;
			    posY -= dy;
				if ((newBlock) && (CodeStitch == CodeTypes.Stitch))
					{
						aStitchSet.StartCoord = new Point((int)posX, (int)posY);
						dx = 0; dy = 0;
						newBlock = false;
					}
				switch (CodeStitch)
				{
					case CodeTypes.Stitch:
						StitchCount++;
                        clsStitchPoint aStitchPoint = new clsStitchPoint(CodeStitch, posX, -posY);
    						aStitchSet.StitchPath.Add(aStitchPoint);
							aStitchSet.StitchNum++;
						if (priorToFirstRealStitch)
							if ((posX!=0)||(posY!=0))
								JumpCount++; // because color block wasn't requested to start at 0,0
						priorToFirstRealStitch = false;
						newBlock = false;
						break;
					case CodeTypes.Move:
						JumpCount++;
						break;
					case CodeTypes.Ignore:
						UnknownCount++;
						break;
				}
					// prevCode is updated for every non-move record, which ends any pending move
					// run.
					prevCode = CodeStitch;
		    }
			}

			// EndCoord is truncated to integers and uses the flipped posY.
			aStitchSet.EndCoord = new Point((int)posX, (int)posY);
			StitchBlockList.Add(aStitchSet);
		}

        /// <summary>
        /// Writes StitchBlockList to the stream and returns 0, or returns -1 after a message box
        /// and closing the stream on any exception. The stream must be seekable, since
        /// vp3PatchByteCount moves back to fill in length fields.
        /// </summary>
        public override int WriteFile(Stream stream)
        {
            try
            {
                // loc tracks the last written absolute point across blocks and pen the point
                // before the current one; zeroData and offsetCoord are scratch values.
                PointF zeroData = new PointF(0.0f, 0.0f);
                PointF offsetCoord = new PointF(0.0f, 0.0f);
                PointF pen = new PointF(0.0f, 0.0f);
                PointF loc = new PointF(0.0f, 0.0f);

                int errCode = 0;
                CodeTypes code;
                int cx, cy, x, y, sign_x, sign_y, jump_x, jump_y;
                var writer = new BinaryWriter(stream);
                // File Header
                string VP3Header = "%vsm%\0";
                // BinaryWriter writes these characters with its default UTF-8 encoding, one byte
                // each here.
                writer.Write(VP3Header.ToCharArray());
                var creator = "LanteDex";
                this.writeWStr(writer,creator);
                writer.Write((byte)0);
                writer.Write((byte)2);
                writer.Write((byte)0);

                // Placeholder for a big-endian byte count, patched last to cover everything
                // written after it minus the adjustment.
                var ccP1 = writer.BaseStream.Position;
                writer.Write(0);
                var title = "";

                this.writeWStr(writer, title);
                // The cast happens before scaling, so a MaxXY.X of 12.7 is written as 12000.
                binaryWriteIntBE(writer, (int)MaxXY.X * 1000); // MaxX 
                binaryWriteIntBE(writer, (int)MaxXY.Y * 1000); // MaxY 
                binaryWriteIntBE(writer, (int)MinXY.X * 1000); // MinX 
                binaryWriteIntBE(writer, (int)MinXY.Y * 1000); // MinY 
                writer.Write(0);
                writer.Write((byte)0);
                // The block count is cast to a byte, so it wraps above 255; the count is written
                // again as a 16-bit value further on.
                writer.Write((byte)StitchBlockList.Count);// Number of Color Blocks in this File
                writer.Write((byte)12);

                writer.Write((byte)0);
                writer.Write((byte)1);
                writer.Write((byte)0);
                writer.Write((byte)3);

                writer.Write((byte)0);

                // Second placeholder, patched after all blocks are written.
                var ccP2 = writer.BaseStream.Position;
                writer.Write(0);

                binaryWriteIntBE(writer, 0); // Origin X
                binaryWriteIntBE(writer, 0); //Origin Y
                writer.Write((byte)0);
                writer.Write((byte)0);
                writer.Write((byte)0);
                binaryWriteIntBE(writer, (int)MaxXY.X * 1000); // MaxX 
                binaryWriteIntBE(writer, (int)MaxXY.Y * 1000); // MaxY 
                binaryWriteIntBE(writer, (int)MinXY.X * 1000); // MinX 
                binaryWriteIntBE(writer, (int)MinXY.Y * 1000); // MinY 
                // Width and height come from the truncated bounds. For example, a max of 50.9 and
                // a min of -10.2 give (50 - (-10)) * 1000 = 60000.
                binaryWriteIntBE(writer, ((int)MaxXY.X - (int)MinXY.X) * 1000); //Block Shape X 
                binaryWriteIntBE(writer, ((int)MaxXY.Y - (int)MinXY.Y) * 1000);  //Block Shape Y
                title = "";
                this.writeWStr(writer, title);
                binaryWriteShortBE(writer, 100*257);
                binaryWriteIntBE(writer, 0x1000);
                binaryWriteIntBE(writer, 0);
                binaryWriteIntBE(writer, 0);
                binaryWriteIntBE(writer, 0x1000);
                VP3Header = "xxPP\x01\0";
                writer.Write(VP3Header.ToCharArray());

                this.writeWStr(writer, "");

                // Big-endian 16-bit block count written directly before the first color section.
                binaryWriteShortBE(writer, (short)StitchBlockList.Count);

                    for (var a = 0; a < StitchBlockList.Count; a++)
				{
                    var aSegment = StitchBlockList[a];
					// Every block after the first is preceded by one extra zero byte.
					if (a != 0)
					{
					    writer.Write((byte)00);
					}

                    writer.Write((byte)0);
                    writer.Write((byte)5);
                    writer.Write((byte)0);
                    // Per-block placeholder, patched with adjustment -3 once the block's stitches
                    // are written.
                    var ccP = writer.BaseStream.Position;
                    writer.Write(0);

                    // loc is the previous block's last point (0,0 for the first), scaled by 100 to
                    // match ReadFile's division by 100.
                    binaryWriteIntBE(writer, (int)(loc.X * 100.0)); //Offset relative to color block start and Origin
                    binaryWriteIntBE(writer, (int)(loc.Y * 100.0)); //Offset relative to color block start and Origin

                    writer.Write((byte)1);
                    writer.Write((byte)0);

                    writer.Write(aSegment.colorR);
                    writer.Write(aSegment.colorG);
                    writer.Write(aSegment.colorB);
                    writer.Write((byte)0);
                    writer.Write((byte)0);
                    writer.Write((byte)0);
                    writer.Write((byte)5);
                    writer.Write((byte)40);

                    var colorNo = aSegment.ColorNo;
                    this.writeWStr(writer, colorNo);

                    var colorName = aSegment.ColorName;
                    this.writeWStr(writer, colorName);

                    this.writeWStr(writer, aSegment.BrandName);

                    binaryWriteIntBE(writer, 0); //center.X
                    binaryWriteIntBE(writer, 0);  //center.Y

                    this.writeWStr(writer, "\0");
                    // Placeholder for the stitch data length, patched with adjustment -4 after the
                    // stitches.
                    var ccP3 = writer.BaseStream.Position;
                    writer.Write(0);
                    writer.Write((byte)0x0A);
                    writer.Write((byte)0xF6);
                    writer.Write((byte)0);
                    //End Color block Header
                    
                    // Start of stitching for a single color
                    zeroData = aSegment.StartCoord;
                    // Each block begins with a long move from loc to the block's StartCoord.
                    pen = loc;

                    // Coordinates are truncated before subtracting, and y is negated. For example,
                    // pen (0,0) and StartCoord (10,-20) give cx 10, cy 20.
                    offsetCoord.X = (int)zeroData.X - (int)pen.X;
                    offsetCoord.Y = (int)zeroData.Y - (int)pen.Y;
                    //calculate the values
                    cx = (int)offsetCoord.X;
                    cy = (int)(-offsetCoord.Y);
                    // 0x80 0x01, two big-endian shorts and the closing 0x80 0x02 form the
                    // long-move record that loadStitches parses. Deltas outside the short range
                    // wrap on the cast.
                    writer.Write((byte)(0x80));
                    writer.Write((byte)(0x01));

                    binaryWriteShortBE(writer, (short)cx);
                    //.. and the y value
                    binaryWriteShortBE(writer, (short)cy);

                    writer.Write((byte)(0x80));
                    writer.Write((byte)(0x02));

                    RecordCt++;
                    // From here loc holds StartCoord, and each stitch moves it to that stitch's
                    // point.
                    loc = zeroData;

                    for (var j = 0; j < aSegment.StitchPath.Count; j++)
					{
                        var aStitch = aSegment.StitchPath[j];
                        code = aStitch.Code;

                        pen = loc;

                        zeroData.X = aStitch.Pt.X;
                        zeroData.Y = aStitch.Pt.Y;

                        loc = zeroData;

                        offsetCoord.X = (int)zeroData.X - (int)pen.X;
                        offsetCoord.Y = (int)zeroData.Y - (int)pen.Y;

                        //calculate the values
                        cx = (int)offsetCoord.X;
                        cy = (int)(-offsetCoord.Y);

						// Moves and color-change marks use the same long-move record as the block
						// start, so any distance within the short range fits in one record.
						if (code == CodeTypes.Move || code== CodeTypes.ColorChangeMark) //Jump code
                        {
                            writer.Write((byte)(0x80));
                            writer.Write((byte)(0x01));

                            binaryWriteShortBE(writer, (short)cx);
                            //.. and the y value
                            binaryWriteShortBE(writer, (short)cy);
                            writer.Write((byte)(0x80));
                            writer.Write((byte)(0x02));
                            RecordCt++;
                        }
                        else //Normal Stitch
                        {
                            // Stitches use one-byte deltas, so distances beyond 127 are split into
                            // steps whose larger component is 127 and whose smaller one is scaled
                            // by integer division. For example, cx 300, cy -100 gives (127,-42),
                            // (127,-42) and a final (46,-16), summing to (300,-100).
                            x = Math.Abs(cx);
                            y = Math.Abs(cy);
                            while ((x > 127) || (y > 127))
                            {
                                jump_x = x;
                                jump_y = y;
                                // Capping x first and then y always ends with both at most 127.
                                // Each divisor is above 127 when used, so neither is zero.
                                while ((jump_x > 127) || (jump_y > 127))
                                {
                                    if (jump_x > 127)
                                    {
                                        jump_x = 127;
                                        jump_y = (jump_x * y) / x;
                                    }
                                    if (jump_y > 127)
                                    {
                                        jump_y = 127;
                                        jump_x = (jump_y * x) / y;
                                    }
                                }

                                //s1.x = sign(x) * jump_x;
                                if (cx < 0)
                                    sign_x = -jump_x;
                                else
                                    sign_x = jump_x;

                                //s1.y = sign(y) * jump_y;
                                if (cy < 0)
                                    sign_y = -jump_y;
                                else
                                    sign_y = jump_y;

                                // Casting a negative int to byte keeps its two's-complement low
                                // byte, which vp3Decode turns back into the same value.
                                writer.Write((byte)sign_x);
                                writer.Write((byte)sign_y);
                                RecordCt++;

                                x -= jump_x;
                                y -= jump_y;
                            }

                            //s2.x = sign(x) * x;
                            if (cx < 0)
                            {
                                sign_x = -x;
                            }
                            else
                            {
                                sign_x = x;
                            }

                            //s2.y = sign(y) * y;
                            if (cy < 0)
                            {
                                sign_y = -y;
                            }
                            else
                            {
                                sign_y = y;
                            }

                            // The remainder, at most 127 per axis, is the final or only record for
                            // the stitch.
                            writer.Write((byte)sign_x);
                            writer.Write((byte)sign_y);
                            RecordCt++;
                        }

                    }
                    // The inner count is patched first, then the block count. Each patch returns
                    // to the end of the stream, so the next block continues after it.
                    vp3PatchByteCount(writer, (int)ccP3, -4);
                    vp3PatchByteCount(writer, (int)ccP, -3);

                }
                // The outer counts are patched only after all blocks, since they span the rest of
                // the file.
                vp3PatchByteCount(writer, (int)ccP2, -4);
                vp3PatchByteCount(writer, (int)ccP1, -4);
                return errCode;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Exception:" + ex.Message, "VP3.WriteFile Error");
                // The caller's stream is closed on failure, so it cannot be reused after -1.
                if (stream != null) stream.Close();
                return (-1);
            }
        }
        //------------------------------------------------------------------
        //  VP3_Decode: decode a byte from disk into a signed integer
        //------------------------------------------------------------------
        private int vp3Decode(byte byteValue)
		{
			// Bytes above 127 become negative: 0xFF gives -(0)-1 = -1 and 0x80 gives -127-1 =
			// -128.
			int iReturn = (int)byteValue;

			if (iReturn > 127)
				iReturn = -(int)((byteValue) ^ 0xFF) - 1;

			return iReturn;
		}
        //------------------------------------------------------------------
        //  VP3_DecodeInt16: decode a value from disk into a signed Int16
        //------------------------------------------------------------------
       private int vp3DecodeInt16(int input)
		{
            // The input is an unsigned 16-bit value; above 32768 it becomes its two's-complement
            // negative, so 0xFFFE gives -((0x0001)+1) = -2.
            if (input > 32768)  // negative number
			        return -(((input ^ 0xFFFF) + 1));
		
			return input;
		}

        /// <summary>
        /// Maps a signed value to a two's-complement byte: -3 gives 2, and 2 XOR 0xFF = 0xFD.
        /// Non-negative values are just truncated.
        /// </summary>
        private byte vp3Eecode(int iValue)
        {
            byte byteValue = (byte)iValue;

            if (iValue < 0)
            {
                byteValue = (byte)(-iValue - 1);
                byteValue = (byte)(byteValue ^ (byte)0xFF);
            }
            return byteValue;
        }

        /// <summary>
        /// The length prefix is a signed big-endian 16-bit count. The bytes are decoded with
        /// Encoding.Default and every NUL character is removed, so a zero length gives an empty
        /// string.
        /// </summary>
        private string readWStr(BinaryReader reader)
        {
            var numBytes = this.binaryReadInt16BE(reader);
            var bytes = reader.ReadBytes(numBytes);
            return Encoding.Default.GetString(bytes).Replace("\x00", "");
        }
        /// <summary>
        /// The prefix is the character count while BinaryWriter encodes the characters as UTF-8,
        /// which matches the byte count for ASCII text.
        /// </summary>
        private void writeWStr(BinaryWriter writer, string str)
        {
            binaryWriteShortBE(writer, (short)str.Length);
            writer.Write(str.ToCharArray());
        }
        /// <summary>
        /// Bytes are combined most significant first, each decoded as signed. For example, {0x01,
        /// 0x02} gives 2 + 1*256 = 258, while {0x00, 0xFF} gives -1.
        /// </summary>
        private int BytesToInt(byte[] bytes)
        {
            int resultValue=0;
            for(int x=0, j=bytes.Length-1; x< bytes.Length && j >=0; x++, j--)
            {
                int power = x;
                    resultValue += vp3Decode(bytes[j]) * (int)Math.Pow(256, power);

            }
            return (resultValue );
        }

        private int binaryReadInt16BE(BinaryReader reader)
        {
            // The high byte is shifted and cast to short, then OR'd with the low byte; 0x00 0x10
            // gives 16.
            return ((short)(reader.ReadByte() << 8) | reader.ReadByte());
        }
        private int binaryReadInt32BE(BinaryReader reader)
        {
            // Reads four bytes most significant first; a high byte of 0x80 or more gives a
            // negative int.
            return (reader.ReadByte() << 24 | reader.ReadByte() << 16 | reader.ReadByte() << 8 | reader.ReadByte());
        }
        private int binaryReadUInt16BE(byte[] bytes)
        {
            // ReadBytes returns fewer bytes at the end of the stream, and then 0 is returned
            // instead of throwing.
            if( bytes.Length <2)
            {
                return 0;
            }

            // For example, {0x01, 0x2C} gives 300.
            return (ushort)((ushort)(bytes[0] << 8) | (bytes[1] ));
        }

        private int binaryReadUInt32BE(byte[] bytes)
        {
            if (bytes.Length < 4)
            {
                return 0;
            }

            // A first byte of 0x80 or more yields a negative int.
            return ((bytes[0] << 24) | (bytes[1] << 16) | (bytes[2] << 8)| bytes[3]);
        }

        private void binaryWriteShortBE(BinaryWriter writer, short data)
        {
            // Writes the high byte first.
            writer.Write((byte)((data >> 8) & 0xFF));
            writer.Write((byte)(data & 0xFF));
        }

        private void binaryWriteIntBE(BinaryWriter writer, int data)
        {
            writer.Write((byte)((data >> 24) & 0xFF));
            writer.Write((byte)((data >> 16) & 0xFF));
            writer.Write((byte)((data >> 8) & 0xFF));
            writer.Write((byte)(data & 0xFF));
        }
        /// <summary>
        /// Seeks to a four-byte placeholder at offset, writes currentPos - offset + adjustment
        /// there big-endian, and returns to the end. For example, a placeholder at 100 with the
        /// stream at 150 and adjustment -4 gets 46, the number of bytes after the placeholder.
        /// </summary>
        private void vp3PatchByteCount(BinaryWriter writer, int offset, int adjustment)
        {

            var currentPos = (int)writer.BaseStream.Position;
            writer.BaseStream.Position = offset;
            binaryWriteIntBE(writer, (currentPos - offset + adjustment));
            writer.BaseStream.Position = currentPos;
        }

    }

    public class XLSFile : FileManager
    {
        /// <summary>
        /// Holds the image returned by ExcelHandler.GetSheetImage once ReadFile succeeds.
        /// </summary>
        public Image XLSImg;
        /// <summary>
        /// Returns 1 with XLSImg set, or -1 if GetSheetImage throws; the handler is disposed on
        /// both paths. An exception from the ExcelHandler constructor is outside the try and
        /// reaches the caller.
        /// </summary>
        public override int ReadFile(string FileName)
        {
            CommonLib.ExcelHandler xlsData = new CommonLib.ExcelHandler(FileName);
            try
            {
                XLSImg = xlsData.GetSheetImage();
                xlsData.Dispose();
                return 1;
            }
            catch
            {
                xlsData.Dispose();
                return -1;
            }
        }
    }
    /// <summary>
    /// Reads a little-endian stitch format whose palette is located through a pointer at byte 252
    /// and whose stitch records start at byte 256.
    /// </summary>
    public class XXXFile : FileManager
	{
        //-------------------------------------------------------------
        //  Functions
        //-------------------------------------------------------------
        public override int ReadFile(string FileName)
        {
            const int XXXOFFSET = 256;
            const int C_EMB_JUMP = 0x7E;  // jump
            const int C_EMB_START = 0x7F;  // section start

            int dx;
            int dy;
            int offsetX = 0;
            int offsetY = 0;
            int CurX = 0;
            int CurY = 0;

            var colorIndex = 0;
            bool offsetOverStitching = false;

            byte cbyteX;
            byte cbyteY;
            CodeTypes CodeStitch;
            CodeTypes prevCode = CodeTypes.EOF;
            Stream aStreamIn = null;
            // Counts the blocks closed by stop records.
            int BatchIDCounter = 0;

            // The block being filled; it is replaced at each stop that closes a block with more
            // than one point.
            clsStitchBlock aColorThread = new clsStitchBlock();
            bool newBlock = true;
                bool priorToFirstRealStitch = true;

            try
            {
                aStreamIn = File.OpenRead(FileName);
                var binReader = new BinaryReader(aStreamIn);
                // Reads from fixed positions; BinaryReader reads Int16 and Int32 little-endian.
                binReader.BaseStream.Position = 39;
                int colorCount = binReader.ReadInt16();

                binReader.BaseStream.Position = 252;
                // offset points at the palette. Its entries start six bytes further on, four bytes
                // each with RGB in the last three.
                int offset = binReader.ReadInt32();
                binReader.BaseStream.Position = (offset + 6);
                // This first palette pass is replaced by the pass after the records, which clears
                // ColorList and reads the entries again.
                if (offset > 0)
                {
                    for (int i = 0; i < colorCount; i++)
                    {
                        var aColor = new clsColorData();
                        binReader.ReadByte();
                        aColor.R = binReader.ReadByte();
                        aColor.G = binReader.ReadByte();
                        aColor.B = binReader.ReadByte();
                        ColorList.Add(aColor);
                    }
                }

                binReader.BaseStream.Position = XXXOFFSET;
                // Reads until the end marker or the end of the stream. A truncated record throws
                // EndOfStreamException, and the method returns -1.
                while (binReader.BaseStream.Position < binReader.BaseStream.Length)
                {
                    cbyteX = binReader.ReadByte();
                    cbyteY = binReader.ReadByte();

                    // 0x7F 0x7F ends the stitch data.
                    if ((cbyteX == 0x7F) && (cbyteY == 0x7F))
                    {
                        CodeStitch = CodeTypes.EOF;
                        dx = 0;
                        dy = 0;

                    }
                    else if ((cbyteX == C_EMB_JUMP) || (cbyteX == 0x7D))
                    {
                        // A first byte of 0x7E or 0x7D is a long move. dx is little-endian from
                        // the second byte and the next one, so 0x2C, 0x01 gives 300, and dy is the
                        // following little-endian Int16.
                        dx = (cbyteY + (binReader.ReadByte() << 8));
                        dx = (short)dx;
                        dy = binReader.ReadInt16();
                        CodeStitch = CodeTypes.Move;
                    }
                    else if (cbyteX == C_EMB_START)
                    {
                        // With 0x7F first, second bytes 0x17 and 0x46 are skipped, 0x08 and above
                        // is a stop carrying a two-byte signed delta, 0x01 is a move with a
                        // two-byte signed delta, and anything else is skipped. Skipped records
                        // leave prevCode and every counter unchanged.
                        switch (cbyteY)
                        {
                            case 0x17:
                            case 0x46:
                                continue;
                            default:
                                if (cbyteY >= 0x08)
                                {
                                    cbyteX = binReader.ReadByte();
                                    cbyteY = binReader.ReadByte();
                                    CodeStitch = CodeTypes.StopCommand;
                                }
                                else if (cbyteY != 0x01)
                                {
                                    continue;
                                }
                                else
                                {
                                    CodeStitch = CodeTypes.Move;
                                    cbyteX = binReader.ReadByte();
                                    cbyteY = binReader.ReadByte();
                                }
                                dx = xxxDecodeByte(cbyteX);
                                dy = xxxDecodeByte(cbyteY);
                                break;
                        }
                    }
                    else
                    {
                        CodeStitch = CodeTypes.Stitch;
                        dx = xxxDecodeByte(cbyteX);
                        dy = xxxDecodeByte(cbyteY);
                    }

                    // Same pending-offset handling as VP3File.loadStitches, except that points are
                    // integers.
                    if (CodeStitch == CodeTypes.Move)
                    {
                        JumpCountInFile++;
                        if (!offsetOverStitching)
                        {
                            offsetX = dx;  // accumulate since last stitch point
                            offsetY = dy;  // ..and include with next stitch
                            offsetOverStitching = true;
                        }
                        if (prevCode == CodeTypes.Move)
                        {
                            offsetX += dx;
                            offsetY += dy;
                        }
                        prevCode = CodeStitch;
                    }

                    else
                    {
                        if (CodeStitch != CodeTypes.Move && prevCode == CodeTypes.Move)
                        {
                            if (CodeStitch == CodeTypes.Stitch)
                            {
                                if ((dx != 0) || (dy != 0))
                                {
                                    offsetX += dx;
                                    offsetY += dy;
                                    dx = 0; // ... so that pending (>127) move isn't repeated
                                    dy = 0;
                                }
                            }
                            CurX += offsetX;
                            CurY -= offsetY;
                            if (newBlock)
                            {
                                aColorThread.StartCoord = new Point(CurX, CurY);
                                newBlock = false;
                            }
                            else
                            {
                                // Path points use CurY as is, so they carry the flipped y.
                                clsStitchPoint aStitchPoint = new clsStitchPoint(CodeTypes.Move, CurX, CurY);
                                aColorThread.StitchPath.Add(aStitchPoint);
                                JumpCount++;
                            }
                            offsetOverStitching = false;
                        }
                        CurX += dx;
                        CurY -= dy;

                        if ((newBlock) && (CodeStitch == CodeTypes.Stitch))
                        {
                            aColorThread.StartCoord = new Point(CurX, CurY);
                            dx = 0; dy = 0;
                            newBlock = false;
                        }

                        switch (CodeStitch)
                        {
                            case CodeTypes.Stitch:
                                StitchCount++;
                                {
                                    clsStitchPoint aStitchPoint = new clsStitchPoint(CodeStitch, CurX, CurY);
                                    aColorThread.StitchPath.Add(aStitchPoint);
                                    aColorThread.StitchNum++;
                                }
                                if (priorToFirstRealStitch)
                                    if ((CurX != 0) || (CurY != 0))
                                        JumpCount++; // because color block wasn't requested to start at 0,0
                                priorToFirstRealStitch = false;
                                newBlock = false;
                                break;
                            case CodeTypes.Move:
                                JumpCount++;
                                break;
                            // A stop always advances colorIndex but closes the block only when it
                            // has at least two points; otherwise the current block continues with
                            // its old ColorId.
                            case CodeTypes.StopCommand:
                                StopCount++;
                                JumpCount++;
                                colorIndex++;
                                if (aColorThread.StitchPath.Count > 1)
                                {
                                    aColorThread.EndCoord = new Point(CurX, CurY);
                                    StitchBlockList.Add(aColorThread);
                                    BatchIDCounter++;
                                    aColorThread = new clsStitchBlock();
                                    aColorThread.ColorId = colorIndex;
                                    newBlock = true;
                                }
                                break;
                            // The end marker keeps the block only if it has at least two points.
                            case CodeTypes.EOF:
                                if (aColorThread.StitchPath.Count > 1)
                                {
                                    aColorThread.EndCoord = new Point(CurX, CurY);
                                    StitchBlockList.Add(aColorThread);
                                }
                                break;
                            case CodeTypes.Ignore:
                                UnknownCount++;
                                break;
                        }
                        prevCode = CodeStitch;
                        // the end marker finishes the stitch data
                        if (CodeStitch == CodeTypes.EOF)
                            break;
                    }
                }
                // The color count is rebuilt from the stops seen, so three stops mean four colors.
                colorCount = StopCount + 1;
                binReader.BaseStream.Position = (offset + 6);
                ColorList.Clear();
                // Entries are read only while more than four bytes remain, so a palette near the
                // end of the file can yield fewer entries than colorCount.
                for (int i = 0; i < colorCount && (binReader.BaseStream.Position + 4) < binReader.BaseStream.Length; i++)
                {
                    var aColor = new clsColorData();
                    binReader.ReadByte();
                    aColor.R = binReader.ReadByte();
                    aColor.G = binReader.ReadByte();
                    aColor.B = binReader.ReadByte();
                    ColorList.Add(aColor);
                }
                aStreamIn.Close();

                // Missing entries come from GetColorData with 1-based numbers. With 2 entries read
                // and 4 needed, it is called with 3 and 4.
                if (ColorList.Count < colorCount)
                {
                    for (int i = ColorList.Count + 1; i <= colorCount; i++)
                    {
                        var aCodeData = GetColorData(i);
                        ColorList.Add(aCodeData);
                    }
                }

                // Copies each block's RGB from the palette entry at its ColorId; an index beyond
                // ColorList throws and returns -1.
                for (int i = 0; i < StitchBlockList.Count; i++)
                {
                    var aCodeData = ColorList[StitchBlockList[i].ColorId];
                    StitchBlockList[i].colorR = aCodeData.R;
                    StitchBlockList[i].colorG = aCodeData.G;
                    StitchBlockList[i].colorB = aCodeData.B;

                }

                // The result counts stitches, jumps and stops, not the records read.
                return StitchCount + JumpCount + StopCount;
            }
			catch(Exception err)
			{
                MessageBox.Show("Exception:" + err.Message, "XXX.ReadFile Error");
                if (aStreamIn != null)
                {
                    aStreamIn.Close();
                }
                return -1;
            }
        }
        //------------------------------------------------------------------
        //  XXX_DecodeByte: decode a byte from disk into a signed integer
        //------------------------------------------------------------------
        private int xxxDecodeByte(byte byteValue)
		{
			// Two's complement: 0xFF gives -(0+1) = -1 and 0x80 gives -128.
			int iReturn = (int) byteValue;

			if (iReturn > 127)
				iReturn = -(int)((byteValue ^ 0xFF) + 1);

			return iReturn;
		}
	}
}
