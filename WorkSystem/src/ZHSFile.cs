/*
 * Converts between a binary embroidery file made of three-byte records and lists of colours and
 * stitch blocks. ReadFile checks the five ID characters. A reader for version "10", "11" or "12"
 * then parses the header, colour table and brand text and walks the records, summing relative
 * moves into absolute points and starting a new block at stop records and, from version 1.1 on, at
 * colour-change records. WriteFile produces the layout ReadFile_V1_2 parses, computing section
 * offsets before writing anything and adding a check record after every 84 data records.
 * GetZHSRecord, GetDSTRecord and GetJumpRecord turn absolute points into relative moves capped per
 * axis.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using System.Text;

using CommonLib;

namespace WorkSystem
{
    public class ZHSFile : FileManager
    {
        /// <summary>
        /// The five characters written first by WriteFile. ReadFile compares them, as one string,
        /// with the first five bytes decoded by Encoding.Default, and a mismatch makes it return
        /// -2.
        /// </summary>
        public char[] FileID = { 'H', 'S', 'I', 'N', 'G' };
        /// <summary>
        /// Written as two bytes right after FileID. ReadFile dispatches on these two characters,
        /// and the byte layout WriteFile produces is the one ReadFile_V1_2 parses, so the pair must
        /// stay "12" for written files to read back through that path.
        /// </summary>
        public char[] Version = { '1', '2' };
        public char[] ReadVersion = { '0', '0' };
        /// <summary>
        /// Four characters stored verbatim in the header. The readers replace the whole array with
        /// the four characters they read, and WriteFile adds each one, as a byte, to the header
        /// checksum.
        /// </summary>
        public char[] HoopNo = { '0', '0', '0', '0' };
        /// <summary>
        /// When true, WriteFile embeds a 75 by 55 BMP thumbnail drawn by DrawFileBitmap. When
        /// false, or when drawing returns null, an image length of zero is written and DataStart
        /// moves forward by the missing image size.
        /// </summary>
        public bool bWriteBmp = true;

        /// <summary>
        /// Filled by the readers from the byte that follows the offsets (versions 1.1 and 1.2) or
        /// the stitch count (version 1.0); WriteFile writes a literal 0 in that place rather than
        /// this field.
        /// </summary>
        public byte Unit;
        /// <summary>
        /// Written as the first integer after the version and also used to derive allStitchNum. The
        /// readers compare the integer in this place with the number of non-check records implied
        /// by the file length and return -3 when they differ; WriteFile does not compute it from
        /// the records it emits.
        /// </summary>
        public int RecordNum;
        /// <summary>
        /// Number of colour-table entries. The readers take it from the table's single count byte,
        /// and WriteFile sets it to ColorList.Count and stores it as one byte.
        /// </summary>
        public int ColorNum;
        /// <summary>
        /// Second header integer; the readers overwrite it with the file's value and WriteFile
        /// writes whatever value is held here.
        /// </summary>
        public int StitchNum;
        public int JumpNum;
        /// <summary>
        /// Hoop height and width follow HoopNo as 16-bit values in the header of every version.
        /// </summary>
        public short HoopHeight;
        public short HoopWidth;


        #region File Read

        /// <summary>
        /// Opens the file and hands the stream to the Stream overload, which closes it.
        /// File.OpenRead runs outside any try block, so a missing or locked file throws to the
        /// caller rather than producing a return code.
        /// </summary>
        public override int ReadFile( string FileName )
        {
            FileStream stream = File.OpenRead( FileName );

            return ReadFile( stream );
        }

        /// <summary>
        /// Returns the data-record count on success, -1 for an empty stream, an exception or an
        /// unhandled version, -2 for a wrong ID, and -3 when a version reader's record-count check
        /// fails. The version readers fill ColorList, StitchBlockList, bounds and counters; the two
        /// lists are only appended to here.
        /// </summary>
        public int ReadFile( Stream stream )
        {
            // rst keeps -1 when the version is none of the three handled, so an unknown version is
            // reported like a read error.
            int rst = -1;
            string szID = "";

            try
            {
                BinaryReader reader = new BinaryReader( stream );

                // PeekChar returns -1 at the end of the stream, so this branch catches an empty
                // file, and also a file whose first character is zero, before any byte is
                // consumed.
                if ( reader.PeekChar() < 1 )
                {
                    string szCation = "Error";
                    string szText = "The file format is not available !!";
                    // Localised caption and text replace the English defaults only when
                    // ApplyMessage returns a non-empty string; otherwise the defaults are shown.
                    if ( Settings.curLanguage != null )
                    {
                        string tempStr = Settings.curLanguage.ApplyMessage( "MsgTip_Error" );
                        string str = tempStr;
                        szCation = (tempStr == "" ? szCation : str);
                        tempStr = Settings.curLanguage.ApplyMessage( "Msg_NoSupportFormat" );
                        str = tempStr;
                        szText = (tempStr == "" ? szText : str);
                    }
                    MessageBox.Show( szText, szCation, MessageBoxButtons.OK, MessageBoxIcon.Error );
                    reader.Close();
                    return -1;
                }

                string ID = new string( FileID );
                // The ID is compared as text in the system default code page; a stream shorter
                // than five bytes gives a shorter string, which also fails the comparison.
                szID = ( Encoding.Default.GetString( reader.ReadBytes( 5 ) ) );

                if ( ID != szID )
                {
                    stream.Close();
                    return -2;
                }

                // Two ASCII characters select the body reader, which continues from the current
                // position, seven bytes into the stream.
                string curVer = Encoding.Default.GetString( reader.ReadBytes( 2 ) );

                switch (curVer)
                {
                    //1 0
                    case "10":
                        rst = ReadFile_V1_0( reader, stream.Length );
                        break;
                    //1 1
                    case "11":
                        rst = ReadFile_V1_1( reader, stream.Length );
                        break;
                    //1 2
                    case "12":
                        rst = ReadFile_V1_2( reader, stream.Length );
                        break;
                }

                // Each version reader catches its own exceptions and returns -1, so control comes
                // back here after any version and the stream is closed before returning.
                stream.Close();
                return rst;
            }
            catch (System.Threading.ThreadAbortException)
            {
                return -1;
            }
            catch (Exception ex)
            {
                // Only failures while reading the ID and version reach this handler; the message
                // is shown to the user and -1 returned after closing the stream.
                MessageBox.Show( "Exception:" + ex.Message, "ZHS.ReadFile Error" );
                
                if (stream != null)
                    stream.Close();

                return -1;
            }
        }


        /// <summary>
        /// Parses a version 1.2 body: header integers and 16-bit bounds, the block table, the
        /// colour table located through OffsetOfColorTable, brand text addressed by each block's
        /// BrandStart, and the appliqué table. It then decodes records from StartOfData.
        /// Consecutive jump records, and consecutive long-stitch records, are merged into one
        /// absolute point each; a stop or colour-change record closes the current block and opens
        /// one in the colour it carries; the end record closes the last block. Returns the
        /// data-record count, -3 on a count mismatch, or -1 on an exception.
        /// </summary>
        private int ReadFile_V1_2( BinaryReader reader, long FileLength )
        {
            int ColorCount, StartOfData, DecodeDataLen, CheckDataLen;
            bool bFirst;
            int firstdx = 0, firstdy = 0;
            bool bFirst2;
            int first2dx = 0, first2dy = 0;

            byte b0, b1, b2, OutB1, OutB2;

            int dx = 0, dy = 0, ColorId;
            CodeTypes curCode, oldCode;
            int x = 0, y = 0;

            try
            {
                // The first integer is the writer's RecordNum; it is used only for the length
                // check below.
                ColorCount = reader.ReadInt32();

                StitchNum = reader.ReadInt32();
                StartOfData = reader.ReadInt32();
                // Every record is three bytes, so this is the number of records from StartOfData
                // to the end of the file, check records included.
                DecodeDataLen = (int)(FileLength - StartOfData) / 3;
                int residue ;
                // One check record ends each group of 85, including a final partial group, so the
                // check count is rounded up. Example: 171 records give DivRem 2 with remainder 1,
                // so AppendLen is 3 and CheckDataLen is 168.
                int AppendLen = Math.DivRem(DecodeDataLen, 85, out residue);
                if (residue > 0)
                    AppendLen++;
                CheckDataLen = (DecodeDataLen - AppendLen);
                // A file whose length disagrees with its declared count is rejected before
                // anything is added to ColorList or StitchBlockList.
                if (CheckDataLen != ColorCount)
                {
                    return -3;
                }
                // Absolute position of the colour table. The following integer, the position just
                // past the appliqué table, is skipped because the reader later seeks straight to
                // StartOfData.
                int OffsetOfColorTable = reader.ReadInt32();
                reader.ReadInt32();

                Unit = reader.ReadByte();
                // Bounds are 16-bit in this version; each skipped value after a max/min pair is
                // the midpoint WriteFile stores there.
                MaxXY.X = reader.ReadInt16();
                MinXY.X = reader.ReadInt16();
                reader.ReadInt16();

                MaxXY.Y = reader.ReadInt16();
                MinXY.Y = reader.ReadInt16();
                reader.ReadInt16();

                HoopNo = reader.ReadChars( 4 );
                HoopHeight = reader.ReadInt16();
                HoopWidth = reader.ReadInt16();

                // 53 reserved bytes that WriteFile fills with zeros.
                reader.ReadBytes( 53 );

                // Each block-table entry is 20 bytes: colour index, stitch count, start X and Y,
                // record index, brand-text position and 5 padding bytes.
                short BlockNum = reader.ReadInt16();
                List<clsBlockData> BlockData = new List<clsBlockData>();
                for ( int i = 0; i < BlockNum; i++ )
                {
                    clsBlockData ClsBlockData = new clsBlockData();
                    ClsBlockData.ColorId = reader.ReadByte();
                    ClsBlockData.StitchNum = reader.ReadInt32();
                    ClsBlockData.X = reader.ReadInt16();
                    ClsBlockData.Y = reader.ReadInt16();
                    ClsBlockData.FileRecordIdx = reader.ReadInt32();
                    // BrandStart is an absolute file position of the brand entry for this block's
                    // colour; it can only be resolved after the brand text has been read.
                    ClsBlockData.BrandStart = reader.ReadInt16();

                    BlockData.Add( ClsBlockData );
                    
                    reader.ReadBytes( 5 );
                }

                // Skips the last block's end X and Y, the total record figure and the three low
                // checksum bytes that close the header.
                reader.ReadInt16();
                reader.ReadInt16();
                reader.ReadInt32();
                reader.ReadBytes( 3 );

                // Positions the reader on the colour count byte using the stored offset rather
                // than relying on how many bytes the block table consumed.
                reader.BaseStream.Seek( OffsetOfColorTable, SeekOrigin.Begin );

                // Brand, name and number start empty so that colours with no brand entry still
                // hand non-null strings to the blocks copied from them.
                ColorNum = reader.ReadByte();
                for ( int i = 0; i < ColorNum; i++ )
                {
                    clsColorData ClsColorData = new clsColorData();
                    ClsColorData.BrandName = "";
                    ClsColorData.ColorName = "";
                    ClsColorData.ColorNo = "";
                    ClsColorData.R = reader.ReadByte();
                    ClsColorData.G = reader.ReadByte();
                    ClsColorData.B = reader.ReadByte();

                    ColorList.Add( ClsColorData );
                }

                short BrandInfosize = reader.ReadInt16();
                // pos is the absolute position where the brand text starts, so subtracting it from
                // an absolute BrandStart gives a character index into BrandInfoAll. Example: a
                // colour table at 200 with 3 colours puts pos at 200 + 1 + 9 + 2 = 212, and a
                // BrandStart of 240 selects index 28.
                long pos = reader.BaseStream.Position;
                string BrandInfoAll = Encoding.Default.GetString( reader.ReadBytes( (int)BrandInfosize ) );
                string[] ymark = { "&%" };
                string[] xmark = { "&#" };

                // Brand strings are attached by walking the block table, not the colour table, so
                // a colour that no block references keeps its empty strings, and a colour used by
                // several blocks is set once per block.
                for ( int colorid = 0; colorid < BlockData.Count; colorid++ )
                {
                    long nposition = BlockData[colorid].BrandStart - pos;
                    
                    string str = BrandInfoAll.Substring( (int)nposition );
                    // An entry as WriteFile writes it is two marker characters, then brand, name
                    // and number separated by "&#", ending at "&%". Taking ss[0] keeps only the
                    // entry that starts at this position, and Substring(2) drops its leading
                    // marker.
                    string[] ss = str.Split( ymark, StringSplitOptions.None );
                    if ( ss.Length > 0 )
                    {
                        string[] ssx = ss[0].Substring( 2 ).Split( xmark, StringSplitOptions.None );
                        // The block's colour index selects which ColorList entry receives the
                        // strings; parts missing from the entry leave the empty defaults, and an
                        // index beyond the list throws, so the method returns -1.
                        clsColorData tmpColorData = ColorList[BlockData[colorid].ColorId];
                        if ( ssx.Length > 0 )
                        {
                            tmpColorData.BrandName = ssx[0];
                        }

                        if ( ssx.Length > 1 )
                        {
                            tmpColorData.ColorName = ssx[1];
                        }

                        if ( ssx.Length > 2 )
                        {
                            tmpColorData.ColorNo = ssx[2];
                        }
                    }
                }
                
                
                List<clsAppliqueData> AppliqueDatas = new List<clsAppliqueData>();
                // Each appliqué entry is 5 bytes: a 16-bit block index, one step byte and two
                // padding bytes, the same 5 bytes per entry that WriteFile counts in offappliData.
                int appliCount = reader.ReadInt16();

                for (int i = 0; i < appliCount; i++)
                {
                    Int16 blockidx = reader.ReadInt16();
                    byte step = reader.ReadByte();
                    reader.ReadBytes(2);

                    clsAppliqueData tmpData = new clsAppliqueData(blockidx, step);

                    AppliqueDatas.Add(tmpData);
                }

                // Seeking skips the zero byte, image length and thumbnail that sit between the
                // appliqué table and the first record.
                reader.BaseStream.Seek( StartOfData, SeekOrigin.Begin );
                // Counters restart here, but ColorList and StitchBlockList are not cleared, so
                // blocks from this read are appended after any already present.
                StitchCount = 0;
                JumpCount = 0;
                StopCount = 0;
                UnknownCount = 0;
                JumpCountInFile = 0;

                // The first block takes the colour of the first block-table entry. Later blocks take
                // the colour index carried by the StopCode or ColorChangeCode record that opens them.
                ColorId = BlockData.Count > 0 ? BlockData[0].ColorId : 0;
                // bFirst, firstdx and firstdy gather a run of jump records, and bFirst2, first2dx
                // and first2dy a run of long-stitch records. oldCode starts as EndCode so that the
                // first record is never taken as the continuation of a run.
                bFirst = false;
                firstdx = 0;
                firstdy = 0;
                bFirst2 = false;
                first2dx = 0;
                first2dy = 0;
                oldCode = CodeTypes.EndCode;
                // Each block copies the colour's strings and RGB when it is created, which is why
                // brand text has to be attached to ColorList before this point.
                clsStitchBlock stitchBlock = new clsStitchBlock();
                stitchBlock.BrandName = ColorList[ColorId].BrandName;
                stitchBlock.ColorName = ColorList[ColorId].ColorName;
                stitchBlock.ColorNo = ColorList[ColorId].ColorNo;
                stitchBlock.colorR = ColorList[ColorId].R;
                stitchBlock.colorG = ColorList[ColorId].G;
                stitchBlock.colorB = ColorList[ColorId].B;
                stitchBlock.ColorId = ColorId;
                // StartPointFlag means the current block has no start coordinate yet. StateFlag
                // stays true until the design's first stored stitch. StitchPathNum counts the
                // stitch and long-stitch points placed in the current block.
                bool StartPointFlag = true;
                bool StateFlag = true;
                int StitchPathNum = 0;
                // part counts records within a group of 85. The 85th record of each group is the
                // check record WriteFile emits after 84 data records, so it is skipped without
                // decoding.
                int part = 0;
                for ( int i = 0; i < DecodeDataLen; i++ )
                {
                    b0 = reader.ReadByte();
                    b1 = reader.ReadByte();
                    b2 = reader.ReadByte();

                    part++;
                    if (part == 85)
                    {
                        part = 0;
                        continue;
                    }
                    // Decoder undoes the bit interlacing. Its boolean result is not used, and any
                    // first byte outside the known set yields UnknownCode.
                    Decoder( b0, b1, b2, out curCode, out OutB1, out OutB2 );

                    // Stop and colour-change records carry a colour index in their first data byte
                    // instead of a move, so they add no displacement.
                    if ( curCode == CodeTypes.StopCode || curCode == CodeTypes.ColorChangeCode )
                    {
                        ColorId = OutB1;
                        dx = 0;
                        dy = 0;
                    }
                    else
                    {
                        // Moves are signed bytes, -128 to 127 per axis; the sbyte cast turns 0xFF
                        // into -1.
                        dx = (sbyte) OutB1;
                        dy = (sbyte) OutB2;
                    }


                    // A jump record only extends the pending jump total and never reaches the
                    // switch below. Example: jumps of (127,0) then (50,0) leave firstdx at 177;
                    // the first one sets it because bFirst was false, and the second adds because
                    // the previous record was also a jump.
                    if ( curCode == CodeTypes.JumpCode )
                    {
                        JumpCountInFile++;
                        if ( !bFirst )
                        {
                            firstdx = dx;
                            firstdy = dy;
                            bFirst = true;
                        }

                        if ( oldCode == CodeTypes.JumpCode )
                        {
                            firstdx += dx;
                            firstdy += dy;
                        }

                        oldCode = curCode;
                        continue;
                    }


                    // When a run of jumps ends, its total becomes one absolute position. A stitch
                    // or long stitch right after it is folded into the same move and its own delta
                    // cleared, so the jump point and that stitch share a position. Example: jumps
                    // totalling 177 followed by a stitch of 3 move x by 180 once.
                    if ( curCode != CodeTypes.JumpCode && oldCode == CodeTypes.JumpCode )
                    {
                        if ( curCode == CodeTypes.StitchCode || curCode == CodeTypes.LongStitchCode )
                        {
                            if ( dx != 0 || dy != 0 )
                            {
                                firstdx += dx;
                                firstdy += dy;
                                dx = 0;
                                dy = 0;
                            }
                        }

                        x += firstdx;
                        // y is subtracted, so stored Y values have the opposite sign to the file's
                        // vertical moves.
                        y -= firstdy;

                        // A jump that opens a block only sets the block's start point; later jumps
                        // inside a block become JumpCode points and count in JumpCount.
                        if ( StartPointFlag )
                        {
                            stitchBlock.StartCoord = new Point( x, y );
                            StartPointFlag = false;
                        }
                        else
                        {
                            clsStitchPoint StitchData = new clsStitchPoint( CodeTypes.JumpCode, x, y );

                            stitchBlock.StitchPath.Add( StitchData );

                            JumpCount++;
                        }

                        bFirst = false;
                    }
                    
                    // Long-stitch records are summed like jumps, so a long stitch that was split
                    // into pieces on writing comes back as a single point.
                    if ( curCode == CodeTypes.LongStitchCode )
                    {
                        if ( !bFirst2 )
                        {
                            first2dx = dx;
                            first2dy = dy;
                            bFirst2 = true;
                        }
                        if ( oldCode == CodeTypes.LongStitchCode )
                        {
                            first2dx += dx;
                            first2dy += dy;
                        }
                        oldCode = curCode;
                        continue;
                    }


                    // The merged long stitch is placed as one LongStitchCode point and counted in
                    // StitchPathNum, unless it is the block's first move, in which case it only
                    // sets StartCoord.
                    if ( curCode != CodeTypes.LongStitchCode && oldCode == CodeTypes.LongStitchCode )
                    {
                        x += first2dx;
                        y -= first2dy;

                        if ( StartPointFlag )
                        {
                            stitchBlock.StartCoord = new Point( x, y );
                            StartPointFlag = false;
                        }
                        else
                        {
                            clsStitchPoint StitchData = new clsStitchPoint( CodeTypes.LongStitchCode, x, y );
                            stitchBlock.StitchPath.Add( StitchData );
                            StitchPathNum++;
                        }

                        bFirst2 = false;
                    }
                    
                    x += dx;
                    y -= dy;

                    // A block without a start yet takes the position of its first stitch or long
                    // stitch; stop and colour-change records never set it.
                    if ( StartPointFlag )
                    {
                        if ( curCode == CodeTypes.StitchCode || curCode == CodeTypes.LongStitchCode )
                        {
                            stitchBlock.StartCoord = new Point( x, y );
                            StartPointFlag = false;
                        }
                    }

                    switch ( curCode )
                    {
                        case CodeTypes.StitchCode:
                            // Inside this case the test reduces to oldCode not being
                            // LongStitchCode. The stitch that directly follows a long-stitch run
                            // is neither stored nor counted, which drops the zero-length stitch
                            // GetZHSRecord appends after each long stitch when writing.
                            if ( curCode != CodeTypes.StitchCode || oldCode != CodeTypes.LongStitchCode )
                            {
                                StitchPathNum++;
                                clsStitchPoint StitchData = new clsStitchPoint( curCode, x, y );
                                stitchBlock.StitchPath.Add( StitchData );
                                // The design's first stored stitch adds one to JumpCount when it
                                // is not at the origin, counting the implied move from (0,0);
                                // StateFlag is never set back to true.
                                if ( StateFlag )
                                {
                                    if ( x != 0 || y != 0 )
                                    {
                                        JumpCount++;
                                    }
                                }
                                StateFlag = false;
                                StartPointFlag = false;
                            }
                            break;
                        case CodeTypes.JumpCode:
                            JumpCount++;
                            break;
                        case CodeTypes.LongStitchCode:
                            break;
                        // Both codes close the current block, even one with no points, add one to
                        // JumpCount, and open a new block in the colour carried by the record;
                        // that colour holds until the next such record.
                        case CodeTypes.ColorChangeCode:
                        case CodeTypes.StopCode:
                            if ( curCode == CodeTypes.StopCode )
                            {
                                StopCount++;
                            }
                            else if ( curCode == CodeTypes.ColorChangeCode )
                            {
                                ContinueCount++;
                            }
                            JumpCount++;
                            StitchCount += StitchPathNum;
                            // StitchBlockList.Count is the index this block is about to get, so it
                            // is matched against each appliqué entry's block index. The first
                            // matching entry wins, and a block without one keeps its default
                            // AppliqueStep.
                            foreach (clsAppliqueData data in AppliqueDatas)
                            {
                                if (StitchBlockList.Count == data.BlockIdx)
                                {
                                    stitchBlock.AppliqueStep = data.Step;
                                    break;
                                }
                            }
                            
                            stitchBlock.EndCoord = new Point( x, y );
                            stitchBlock.StitchNum = StitchPathNum;
                            StitchBlockList.Add( stitchBlock );

                            // The new block takes the colour index just read from this record.
                            stitchBlock = new clsStitchBlock();
                            stitchBlock.BrandName = ColorList[ColorId].BrandName;
                            stitchBlock.ColorName = ColorList[ColorId].ColorName;
                            stitchBlock.ColorNo = ColorList[ColorId].ColorNo;
                            stitchBlock.colorR = ColorList[ColorId].R;
                            stitchBlock.colorG = ColorList[ColorId].G;
                            stitchBlock.colorB = ColorList[ColorId].B;
                            stitchBlock.ColorId = ColorId;
                            StitchPathNum = 0;
                            StartPointFlag = true;
                            break;
                        // The end record keeps the last block only if it holds points, so a stop
                        // followed directly by the end record does not leave an empty block.
                        case CodeTypes.EndCode:
                            if ( stitchBlock.StitchPath.Count > 0 )
                            {
                                StitchCount += StitchPathNum;
                                foreach (clsAppliqueData data in AppliqueDatas)
                                {
                                    if (StitchBlockList.Count == data.BlockIdx)
                                    {
                                        stitchBlock.AppliqueStep = data.Step;
                                        break;
                                    }
                                }
                                stitchBlock.EndCoord = new Point( x, y );
                                stitchBlock.StitchNum = StitchPathNum;
                                StitchBlockList.Add( stitchBlock );
                            }
                            break;
                        case CodeTypes.UnknownCode:
                            UnknownCount++;
                            break;
                    }
                    oldCode = curCode;
                    // The loop stops at the end record, so the check record that follows it is
                    // never read.
                    if ( curCode == CodeTypes.EndCode )
                    {
                        break;
                    }
                }


                // LongStitchCount is recomputed by scanning every stored block, including any
                // blocks that were already in StitchBlockList before this read.
                LongStitchCount = 0;
                for ( int i = 0; i < StitchBlockList.Count; i++ )
                {
                    for ( int Spti = 0; Spti < StitchBlockList[i].StitchPath.Count; Spti++ )
                    {
                        if ( StitchBlockList[i].StitchPath[Spti].Code == CodeTypes.LongStitchCode )
                        {
                            LongStitchCount++;
                        }
                    }
                }
                // The data-record count is returned on success and passed on unchanged by
                // ReadFile.
                return CheckDataLen;
            }
            catch ( System.Threading.ThreadAbortException )
            {
                return -1;
            }
            catch ( Exception ex )
            {
                System.Windows.Forms.MessageBox.Show( "Exception:" + ex.Message, "ZHS.ReadFile Error" );
                return -1;
            }
        }

        /// <summary>
        /// Reads version 1.1 with the same header, block table and colour table as version 1.2.
        /// There is no appliqué table, and brand text is matched to colours by order rather than
        /// through the block table. The first block always uses colour 0, only stop records carry a
        /// colour index, and a block is kept at a stop or end record only when StitchPathNum is
        /// positive.
        /// </summary>
        private int ReadFile_V1_1( BinaryReader reader, long FileLength )
        {
            int ColorCount, StartOfData, DecodeDataLen, CheckDataLen;
            bool bFirst;
            int firstdx = 0, firstdy = 0;
            bool bFirst2;
            int first2dx = 0, first2dy = 0;

            byte b0, b1, b2, OutB1, OutB2;

            int dx = 0, dy = 0, ColorId;
            CodeTypes curCode, oldCode;
            int x = 0, y = 0;

            try
            {
                ColorCount = reader.ReadInt32();

                StitchNum = reader.ReadInt32();
                StartOfData = reader.ReadInt32();
                DecodeDataLen = (int)(FileLength - StartOfData) / 3;
                int residue;
                int AppendLen = Math.DivRem(DecodeDataLen, 85, out residue);
                if (residue > 0)
                    AppendLen++;
                CheckDataLen = (DecodeDataLen - AppendLen);

                // The same record-count check as in version 1.2 applies, and a mismatch returns -3
                // before any list is touched.
                if (CheckDataLen != ColorCount)
                {
                    return -3;
                }
                int OffsetOfColorTable = reader.ReadInt32();
                reader.ReadInt32();

                Unit = reader.ReadByte();
                MaxXY.X = reader.ReadInt16();
                MinXY.X = reader.ReadInt16();
                reader.ReadInt16();

                MaxXY.Y = reader.ReadInt16();
                MinXY.Y = reader.ReadInt16();
                reader.ReadInt16();

                HoopNo = reader.ReadChars( 4 );
                HoopHeight = reader.ReadInt16();
                HoopWidth = reader.ReadInt16();

                reader.ReadBytes( 53 );

                short BlockNum = reader.ReadInt16();
                List<clsBlockData> BlockData = new List<clsBlockData>();
                for ( int i = 0; i < BlockNum; i++ )
                {
                    clsBlockData ClsBlockData = new clsBlockData();
                    ClsBlockData.ColorId = reader.ReadByte();
                    ClsBlockData.StitchNum = reader.ReadInt32();
                    ClsBlockData.X = reader.ReadInt16();
                    ClsBlockData.Y = reader.ReadInt16();
                    ClsBlockData.FileRecordIdx = reader.ReadInt32();
                    ClsBlockData.BrandStart = reader.ReadInt16();

                    BlockData.Add( ClsBlockData );

                    reader.ReadBytes( 5 );
                }

                reader.ReadInt16();
                reader.ReadInt16();
                reader.ReadInt32();
                reader.ReadBytes( 3 );

                reader.BaseStream.Seek( OffsetOfColorTable, SeekOrigin.Begin );

                ColorNum = reader.ReadByte();
                for ( int i = 0; i < ColorNum; i++ )
                {
                    clsColorData ClsColorData = new clsColorData();
                    ClsColorData.BrandName = "";
                    ClsColorData.ColorName = "";
                    ClsColorData.ColorNo = "";
                    ClsColorData.R = reader.ReadByte();
                    ClsColorData.G = reader.ReadByte();
                    ClsColorData.B = reader.ReadByte();

                    ColorList.Add( ClsColorData );
                }

                short BrandInfosize = reader.ReadInt16();
                // The brand text is split into entries on "&%" and assigned to ColorList in order.
                // The loop stops at ColorList.Count, which also skips the empty piece that follows
                // a final "&%".
                string BrandInfoAll = Encoding.Default.GetString( reader.ReadBytes( BrandInfosize ) );
                string[] ymark = { "&%" };
                string[] BrandInfosx = BrandInfoAll.Split( ymark, StringSplitOptions.None );
                for ( int colorid = 0; colorid < BrandInfosx.Length; colorid++ )
                {
                    if ( colorid >= ColorList.Count )
                    {
                        break;
                    }
                    // Each entry loses its first two characters before being split on "&#" into
                    // brand, name and number; an entry shorter than two characters throws, so the
                    // method returns -1.
                    string str = BrandInfosx[colorid].Substring( 2, BrandInfosx[colorid].Length - 2 );
                    string[] xmark = { "&#" };
                    string[] ssx = str.Split( xmark, StringSplitOptions.None );
                    clsColorData tmpColorData = ColorList[colorid];
                    if ( ssx.Length > 0 )
                    {
                        tmpColorData.BrandName = ssx[0];
                    }

                    if ( ssx.Length > 1 )
                    {
                        tmpColorData.ColorName = ssx[1];
                    }

                    if ( ssx.Length > 2 )
                    {
                        tmpColorData.ColorNo = ssx[2];
                    }
                }

                reader.BaseStream.Seek( StartOfData, SeekOrigin.Begin );

                StitchCount = 0;
                JumpCount = 0;
                StopCount = 0;
                UnknownCount = 0;
                JumpCountInFile = 0;

                // The first block always starts in colour 0; an empty ColorList makes the next
                // line throw, so the method returns -1.
                ColorId = 0;
                bFirst = false;
                firstdx = 0;
                firstdy = 0;
                bFirst2 = false;
                first2dx = 0;
                first2dy = 0;
                oldCode = CodeTypes.EndCode;
                clsStitchBlock stitchBlock = new clsStitchBlock();
                stitchBlock.BrandName = ColorList[ColorId].BrandName;
                stitchBlock.ColorName = ColorList[ColorId].ColorName;
                stitchBlock.ColorNo = ColorList[ColorId].ColorNo;
                stitchBlock.colorR = ColorList[ColorId].R;
                stitchBlock.colorG = ColorList[ColorId].G;
                stitchBlock.colorB = ColorList[ColorId].B;
                stitchBlock.ColorId = ColorId;
                bool StartPointFlag = true;
                bool StateFlag = true;
                int StitchPathNum = 0;
                int part = 0;
                for ( int i = 0; i < DecodeDataLen; i++ )
                {
                    b0 = reader.ReadByte();
                    b1 = reader.ReadByte();
                    b2 = reader.ReadByte();

                    part++;
                    if (part == 85)
                    {
                        part = 0;
                        continue;
                    }

                    Decoder( b0, b1, b2, out curCode, out OutB1, out OutB2 );

                    // Only StopCode is read as a colour index in this version; a ColorChangeCode
                    // record is decoded as a move like any other.
                    if ( curCode == CodeTypes.StopCode )
                    {
                        ColorId = OutB1;
                        dx = 0;
                        dy = 0;
                    }
                    else
                    {
                        dx = (sbyte) OutB1;
                        dy = (sbyte) OutB2;
                    }


                    if ( curCode == CodeTypes.JumpCode )
                    {
                        JumpCountInFile++;
                        if ( !bFirst )
                        {
                            firstdx = dx;
                            firstdy = dy;
                            bFirst = true;
                        }

                        if ( oldCode == CodeTypes.JumpCode )
                        {
                            firstdx += dx;
                            firstdy += dy;
                        }

                        oldCode = curCode;
                        continue;
                    }


                    // Jump and long-stitch runs are merged into single points exactly as in
                    // version 1.2.
                    if ( curCode != CodeTypes.JumpCode && oldCode == CodeTypes.JumpCode )
                    {
                        if ( curCode == CodeTypes.StitchCode || curCode == CodeTypes.LongStitchCode )
                        {
                            if ( dx != 0 || dy != 0 )
                            {
                                firstdx += dx;
                                firstdy += dy;
                                dx = 0;
                                dy = 0;
                            }
                        }

                        x += firstdx;
                        y -= firstdy;

                        if ( StartPointFlag )
                        {
                            stitchBlock.StartCoord = new Point( x, y );
                            StartPointFlag = false;
                        }
                        else
                        {
                            clsStitchPoint StitchData = new clsStitchPoint( CodeTypes.JumpCode, x, y );

                            stitchBlock.StitchPath.Add( StitchData );

                            JumpCount++;
                        }

                        bFirst = false;
                    }

                    if ( curCode == CodeTypes.LongStitchCode )
                    {
                        if ( !bFirst2 )
                        {
                            first2dx = dx;
                            first2dy = dy;
                            bFirst2 = true;
                        }
                        if ( oldCode == CodeTypes.LongStitchCode )
                        {
                            first2dx += dx;
                            first2dy += dy;
                        }
                        oldCode = curCode;
                        continue;
                    }

                    if ( curCode != CodeTypes.LongStitchCode && oldCode == CodeTypes.LongStitchCode )
                    {
                        x += first2dx;
                        y -= first2dy;

                        if ( StartPointFlag )
                        {
                            stitchBlock.StartCoord = new Point( x, y );
                            StartPointFlag = false;
                        }
                        else
                        {
                            clsStitchPoint StitchData = new clsStitchPoint( CodeTypes.LongStitchCode, x, y );
                            stitchBlock.StitchPath.Add( StitchData );
                            StitchPathNum++;
                        }

                        bFirst2 = false;
                    }

                    x += dx;
                    y -= dy;

                    if ( StartPointFlag )
                    {
                        if ( curCode == CodeTypes.StitchCode || curCode == CodeTypes.LongStitchCode )
                        {
                            stitchBlock.StartCoord = new Point( x, y );
                            StartPointFlag = false;
                        }
                    }

                    switch ( curCode )
                    {
                        case CodeTypes.StitchCode:
                            if ( curCode != CodeTypes.StitchCode || oldCode != CodeTypes.LongStitchCode )
                            {
                                StitchPathNum++;
                                clsStitchPoint StitchData = new clsStitchPoint( curCode, x, y );
                                stitchBlock.StitchPath.Add( StitchData );
                                if ( StateFlag )
                                {
                                    if ( x != 0 || y != 0 )
                                    {
                                        JumpCount++;
                                    }
                                }
                                StateFlag = false;
                                StartPointFlag = false;
                            }
                            break;
                        case CodeTypes.JumpCode:
                            JumpCount++;
                            break;
                        case CodeTypes.LongStitchCode:
                            break;
                        case CodeTypes.ColorChangeCode:
                        case CodeTypes.StopCode:
                            if ( curCode == CodeTypes.ColorChangeCode )
                            {
                                ContinueCount++;
                            }
                            JumpCount++;
                            // A block is kept only if it has stitch or long-stitch points, so
                            // blocks holding only jumps are dropped; the next block is opened
                            // either way, in the last colour read from a stop record.
                            if ( StitchPathNum > 0 )
                            {
                                StitchCount += StitchPathNum;

                                stitchBlock.EndCoord = new Point( x, y );
                                stitchBlock.StitchNum = StitchPathNum;
                                StitchBlockList.Add( stitchBlock );
                            }

                            stitchBlock = new clsStitchBlock();
                            stitchBlock.BrandName = ColorList[ColorId].BrandName;
                            stitchBlock.ColorName = ColorList[ColorId].ColorName;
                            stitchBlock.ColorNo = ColorList[ColorId].ColorNo;
                            stitchBlock.colorR = ColorList[ColorId].R;
                            stitchBlock.colorG = ColorList[ColorId].G;
                            stitchBlock.colorB = ColorList[ColorId].B;
                            stitchBlock.ColorId = ColorId;
                            StitchPathNum = 0;
                            StartPointFlag = true;
                            break;
                        case CodeTypes.EndCode:
                            // The final block follows the same positive-count rule before the loop
                            // ends.
                            if ( StitchPathNum > 0 )
                            {
                                StitchCount += StitchPathNum;

                                stitchBlock.EndCoord = new Point( x, y );
                                stitchBlock.StitchNum = StitchPathNum;
                                StitchBlockList.Add( stitchBlock );
                            }
                            break;
                        case CodeTypes.UnknownCode:
                            UnknownCount++;
                            break;
                    }
                    oldCode = curCode;
                    if ( curCode == CodeTypes.EndCode )
                    {
                        break;
                    }
                }

                return CheckDataLen;
            }
            catch ( System.Threading.ThreadAbortException )
            {
                return -1;
            }
            catch ( Exception ex )
            {
                System.Windows.Forms.MessageBox.Show( "Exception:" + ex.Message, "ZHS.ReadFile Error" );
                return -1;
            }
        }


        /// <summary>
        /// Reads version 1.0, whose header is shorter: 32-bit bounds, no offsets or block table,
        /// and the colour table directly after the StartOfData integer, optionally followed by
        /// line-based brand text. The record loop knows only stitch, jump, stop and end; there is
        /// no long-stitch merging, and any other code simply moves the position.
        /// </summary>
        private int ReadFile_V1_0( BinaryReader reader, long FileLength )
        {
            int ColorCount, StartOfData, DecodeDataLen, CheckDataLen;
            bool bFirst;
            int firstdx = 0, firstdy = 0;

            byte b0, b1, b2, OutB1, OutB2;

            int dx = 0, dy = 0, ColorId;
            CodeTypes curCode, oldCode;
            int x = 0, y = 0;
            int StitchPathNum;

            try
            {
                ColorCount = reader.ReadInt32();

                StitchNum = reader.ReadInt32();

                Unit = reader.ReadByte();
                MaxXY.X = reader.ReadInt32();
                MinXY.X = reader.ReadInt32();
                MaxXY.Y = reader.ReadInt32();
                MinXY.Y = reader.ReadInt32();
                HoopNo = reader.ReadChars( 4 );
                HoopHeight = reader.ReadInt16();
                HoopWidth = reader.ReadInt16();
                // A stored hoop width of 1200 is read as 1100; any other width is kept as read.
                if ( HoopWidth == 1200 )
                {
                    HoopWidth = 1100;
                }
                reader.ReadInt16();

                StartOfData = reader.ReadInt32();
                // Record and check counts are derived the same way as in the later versions, here
                // after the header fields.
                DecodeDataLen = (int)(FileLength - StartOfData) / 3;
                int residue;
                int AppendLen = Math.DivRem(DecodeDataLen, 85, out residue);
                if (residue > 0)
                    AppendLen++;
                CheckDataLen = (DecodeDataLen - AppendLen);
                if (CheckDataLen != ColorCount)
                {
                    return -3;
                }

                ColorNum = reader.ReadByte();
                for ( int i = 0; i < ColorNum; i++ )
                {
                    clsColorData ClsColorData = new clsColorData();
                    ClsColorData.BrandName = "";
                    ClsColorData.ColorName = "";
                    ClsColorData.ColorNo = "";
                    ClsColorData.R = reader.ReadByte();
                    ClsColorData.G = reader.ReadByte();
                    ClsColorData.B = reader.ReadByte();

                    ColorList.Add( ClsColorData );
                }


                // Four characters are read to test for the brand-text marker; without it the
                // position is stepped back by four bytes.
                string strMark = "";
                for ( int i = 0; i < 4; i++ )
                {
                    strMark += reader.ReadChar().ToString();
                }
                if ( strMark.StartsWith( "%CN:" ) )// BrandInfo
                {
                    int BrandInfoCharos = 0;
                    int BrandInfoNums = 0;
                    byte[] str = new byte[512];
                    // Brand text is read no further than StartOfData. Bytes are collected into a
                    // 512-byte buffer one line at a time, and a line longer than the buffer
                    // throws, so the method returns -1.
                    long EndOfColor = StartOfData - reader.BaseStream.Position;
                    for ( long i = 0; i < EndOfColor; i++ )
                    {
                        str[BrandInfoCharos] = reader.ReadByte();
                        // A carriage return ends one colour's line. The buffer is not cleared
                        // between lines, but cutting the decoded text at its first "\r" drops
                        // leftovers from a longer earlier line, because the new line overwrites
                        // from index 0 up to its own CR.
                        if ( str[BrandInfoCharos] == 0x0d ) // CR
                        {
                            string tempstr = Encoding.Default.GetString( str );
                            tempstr = tempstr.Substring( 0, tempstr.IndexOf( "\r" ) );
                            // Brand and colour text are separated by '|'. Lines go to ColorList in
                            // order, and a line without '|', or more lines than colours, throws
                            // and ends the read with -1.
                            string[] tempsx = tempstr.Split( new char[] { '|' } );

                            clsColorData ColorData = ColorList[BrandInfoNums];

                            ColorData.BrandName = tempsx[0];

                            // The colour text is split at its first '#': "Name#12" gives name
                            // "Name" and number "12", "#12" gives an empty name and number "12",
                            // and text without '#' is all name.
                            int ColorSplitId = tempsx[1].IndexOf( '#' );
                            if ( ColorSplitId > 0 )
                            {
                                ColorData.ColorName = tempsx[1].Substring( 0, ColorSplitId );
                                ColorData.ColorNo = tempsx[1].Substring( ColorSplitId + 1, tempsx[1].Length - ColorSplitId - 1 );
                            }
                            else if ( ColorSplitId == 0 )
                            {
                                ColorData.ColorName = "";
                                ColorData.ColorNo = tempsx[1].Substring( 1, tempsx[1].Length - 1 );
                            }
                            else
                            {
                                ColorData.ColorName = tempsx[1];
                                ColorData.ColorNo = "";
                            }
                            BrandInfoNums++;
                            BrandInfoCharos = 0;

                        }
                        else if ( str[BrandInfoCharos] == '%' )
                        {
                            // A '%' byte is not kept, because the next stored byte overwrites it.
                            // The next two characters are read: "%CN" ends the brand text, and
                            // anything else is pushed back so reading resumes right after the '%'.
                            string next = "%";
                            for ( int cnt = 0; cnt < 2; cnt++ )
                            {
                                next += reader.ReadChar().ToString();
                            }
                            if ( next.StartsWith( "%CN" ) )
                            {
                                break;
                            }
                            reader.BaseStream.Position -= 2;
                        }
                        else
                        {
                            BrandInfoCharos++;
                        }
                    }
                }
                else
                {
                    reader.BaseStream.Position -= 4;
                }

                reader.BaseStream.Seek( StartOfData, SeekOrigin.Begin );

                StitchCount = 0;
                JumpCount = 0;
                StopCount = 0;
                UnknownCount = 0;
                JumpCountInFile = 0;

                ColorId = 0;
                bFirst = false;
                firstdx = 0;
                firstdy = 0;

                oldCode = CodeTypes.EndCode;
                clsStitchBlock stitchBlock = new clsStitchBlock();
                stitchBlock.BrandName = ColorList[ColorId].BrandName;
                stitchBlock.ColorName = ColorList[ColorId].ColorName;
                stitchBlock.ColorNo = ColorList[ColorId].ColorNo;
                stitchBlock.colorR = ColorList[ColorId].R;
                stitchBlock.colorG = ColorList[ColorId].G;
                stitchBlock.colorB = ColorList[ColorId].B;
                stitchBlock.ColorId = ColorId;
                bool StartPointFlag = true;
                bool StateFlag = true;
                StitchPathNum = 0;
                int part = 0;
                for ( int i = 0; i < DecodeDataLen; i++ )
                {
                    b0 = reader.ReadByte();
                    b1 = reader.ReadByte();
                    b2 = reader.ReadByte();

                    part++;
                    if (part == 85)
                    {
                        part = 0;
                        continue;
                    }

                    Decoder( b0, b1, b2, out curCode, out OutB1, out OutB2 );

                    // Version 1.0 reads a colour index only from stop records.
                    if ( curCode == CodeTypes.StopCode )
                    {
                        ColorId = OutB1;
                        dx = 0;
                        dy = 0;
                    }
                    else
                    {
                        dx = (sbyte) OutB1;
                        dy = (sbyte) OutB2;
                    }


                    if ( curCode == CodeTypes.JumpCode )
                    {
                        JumpCountInFile++;
                        if ( !bFirst )
                        {
                            firstdx = dx;
                            firstdy = dy;
                            bFirst = true;
                        }

                        if ( oldCode == CodeTypes.JumpCode )
                        {
                            firstdx += dx;
                            firstdy += dy;
                        }

                        oldCode = curCode;
                        continue;
                    }


                    if ( curCode != CodeTypes.JumpCode && oldCode == CodeTypes.JumpCode )
                    {
                        // Only a stitch is folded into a preceding jump run, since this version
                        // has no long-stitch handling.
                        if ( curCode == CodeTypes.StitchCode )
                        {
                            if ( dx != 0 || dy != 0 )
                            {
                                firstdx += dx;
                                firstdy += dy;
                                dx = 0;
                                dy = 0;
                            }
                        }

                        x += firstdx;
                        y -= firstdy;

                        if ( StartPointFlag )
                        {
                            stitchBlock.StartCoord = new Point( x, y );
                            StartPointFlag = false;
                        }
                        else
                        {

                            clsStitchPoint StitchData = new clsStitchPoint( CodeTypes.JumpCode, x, y );

                            stitchBlock.StitchPath.Add( StitchData );

                            JumpCount++;

                        }

                        bFirst = false;
                    }

                    x += dx;
                    y -= dy;

                    // Only a stitch can set a block's start point in this version.
                    if ( StartPointFlag && curCode == CodeTypes.StitchCode )
                    {
                        stitchBlock.StartCoord = new Point( x, y );
                        StartPointFlag = false;
                    }

                    // Codes without a case here, such as ColorChangeCode and JumpToTopCode, only
                    // move the position.
                    switch ( curCode )
                    {
                        case CodeTypes.StitchCode:
                            StitchPathNum++;
                            clsStitchPoint StitchData = new clsStitchPoint( curCode, x, y );
                            stitchBlock.StitchPath.Add( StitchData );
                            if ( StateFlag )
                            {
                                if ( x != 0 || y != 0 )
                                {
                                    JumpCount++;
                                }
                            }
                            StateFlag = false;
                            StartPointFlag = false;
                            break;
                        case CodeTypes.JumpCode:
                            JumpCount++;
                            break;
                        // A stop always closes the block, even an empty one, and opens a new block
                        // in the colour the record carries.
                        case CodeTypes.StopCode:
                            JumpCount++;
                            StitchCount += StitchPathNum;

                            stitchBlock.EndCoord = new Point( x, y );
                            stitchBlock.StitchNum = StitchPathNum;
                            StitchBlockList.Add( stitchBlock );


                            stitchBlock = new clsStitchBlock();
                            stitchBlock.BrandName = ColorList[ColorId].BrandName;
                            stitchBlock.ColorName = ColorList[ColorId].ColorName;
                            stitchBlock.ColorNo = ColorList[ColorId].ColorNo;
                            stitchBlock.colorR = ColorList[ColorId].R;
                            stitchBlock.colorG = ColorList[ColorId].G;
                            stitchBlock.colorB = ColorList[ColorId].B;
                            stitchBlock.ColorId = ColorId;
                            StitchPathNum = 0;
                            StartPointFlag = true;
                            break;
                        case CodeTypes.EndCode:
                            // The last block is kept only if it holds points.
                            if ( stitchBlock.StitchPath.Count > 0 )
                            {
                                StitchCount += StitchPathNum;

                                stitchBlock.EndCoord = new Point( x, y );
                                stitchBlock.StitchNum = StitchPathNum;
                                StitchBlockList.Add( stitchBlock );
                            }
                            break;
                        case CodeTypes.UnknownCode:
                            UnknownCount++;
                            break;
                    }
                    oldCode = curCode;
                    if ( curCode == CodeTypes.EndCode )
                    {
                        break;
                    }
                }

                return CheckDataLen;
            }
            catch ( System.Threading.ThreadAbortException )
            {
                return -1;

            }
            catch ( Exception ex )
            {
                System.Windows.Forms.MessageBox.Show( "Exception:" + ex.Message, "ZHS.ReadFile Error" );
                return -1;
            }
        }
        #endregion


        #region File Write

        /// <summary>
        /// Writes a version 1.2 file. StitchBlockList supplies the blocks, whose StitchPath points
        /// are written directly as moves; BlockJumpList[i] supplies the jump moves written before
        /// block i; AppliqueDataList fills the appliqué table. ColorList, MaxXY, MinXY, RecordNum,
        /// StitchNum and the hoop fields come from this instance, and ColorNum is set from
        /// ColorList. Returns false for an empty block list or after showing any exception; the
        /// writer is not closed.
        /// </summary>
        public bool WriteFile( BinaryWriter writer, List<clsStitchBlock> StitchBlockList, List<List<clsStitchPoint>> BlockJumpList, List<clsAppliqueData> AppliqueDataList )
        {
            byte EndB0 = 0;
            List<clsBlockData> OutBlockData = new List<clsBlockData>();

            byte b0, b1, b2, InB1, InB2;
            CodeTypes curCode;
            clsColorData ColorData;
            // checksum sums every header byte from FileID through allStitchNum except the
            // zero-filled reserved and padding bytes; only its three low bytes are stored.
            int checksum = 0;
            try
            {
                // At least one block is required, since the header later stores the last block's
                // EndCoord.
                if ( StitchBlockList.Count == 0 )
                {
                    return false;
                }

                writer.Write( FileID );
                for ( int i = 0; i < FileID.Length; i++ )
                {
                    checksum += (byte) FileID[i];
                }

                writer.Write( Version );
                for ( int i = 0; i < Version.Length; i++ )
                {
                    checksum += (byte) Version[i];
                }

                // RecordNum is written exactly as held here.
                writer.Write( RecordNum );
                byte[] tempByte = BitConverter.GetBytes( RecordNum );
                for ( int i = 0; i < tempByte.Length; i++ )
                {
                    checksum += tempByte[i];
                }

                writer.Write( StitchNum );
                tempByte = BitConverter.GetBytes( StitchNum );
                for ( int i = 0; i < tempByte.Length; i++ )
                {
                    checksum += tempByte[i];
                }

                string BrandInfo = "";
                // ColorOffset[i] is the character offset of colour i's entry inside BrandInfo; the
                // block table later turns it into an absolute file position.
                short[] ColorOffset = new short[ColorList.Count];
                ColorNum = ColorList.Count;
                for ( int i = 0; i < ColorList.Count; i++ )
                {

                    ColorOffset[i] = (short)BrandInfo.Length;

                    ColorData = ColorList[i];
                    // Each entry is "&$", brand, "&#", name, "&#", number, "&%". The version 1.2
                    // reader strips the first two characters and splits on the other two markers.
                    BrandInfo += "&$" + ColorData.BrandName + "&#" + ColorData.ColorName + "&#" + ColorData.ColorNo + "&%";
                }

                // Builds the block table and predicts each block's record index. Consecutive
                // blocks whose colours have the same RGB share one entry whose stitch count grows,
                // matching the colour-change record written between them instead of a stop.
                int BlockJPCount = 0;
                int Qtian;
                byte lastColorR = 0, lastColorG = 0, lastColorB = 0;
                for ( int i = 0; i < StitchBlockList.Count; i++ )
                {
                    // BlockJPCount counts data records: the jumps before block i plus one for the
                    // record that opens it, with block i's points added at the end of the loop.
                    BlockJPCount += BlockJumpList[i].Count + 1;
                    // The out argument first receives the remainder, then the assignment
                    // overwrites Qtian1 with the quotient, so BlockStartPt adds one slot for each
                    // full 84 records to allow for the check records in between. Example:
                    // BlockJPCount 170 gives quotient 2 and BlockStartPt 172.
                    int Qtian1 = Math.DivRem( BlockJPCount, 84, out Qtian1 );
                    int BlockStartPt = BlockJPCount + Qtian1;
                    bool isBlockAdd = true;
                    if ( i == 0 )
                    {
                        lastColorR = ColorList[StitchBlockList[i].ColorId].R;
                        lastColorG = ColorList[StitchBlockList[i].ColorId].G;
                        lastColorB = ColorList[StitchBlockList[i].ColorId].B;
                    }
                    else
                    {
                        if ( ColorList[StitchBlockList[i].ColorId].R == lastColorR &&
                             ColorList[StitchBlockList[i].ColorId].G == lastColorG &&
                             ColorList[StitchBlockList[i].ColorId].B == lastColorB )
                        {
                            isBlockAdd = false;
                        }
                        else
                        {
                            lastColorR = ColorList[StitchBlockList[i].ColorId].R;
                            lastColorG = ColorList[StitchBlockList[i].ColorId].G;
                            lastColorB = ColorList[StitchBlockList[i].ColorId].B;
                        }
                    }

                    if ( isBlockAdd )
                    {
                        clsBlockData OutData = new clsBlockData();
                        OutData.ColorId = (byte)StitchBlockList[i].ColorId;
                        OutData.StitchNum = StitchBlockList[i].StitchNum;
                        OutData.X = (Int16)StitchBlockList[i].StartCoord.X;
                        OutData.Y = (Int16)StitchBlockList[i].StartCoord.Y;
                        OutData.FileRecordIdx = BlockStartPt;
                        OutData.BrandStart = ColorOffset[StitchBlockList[i].ColorId];
                        OutBlockData.Add( OutData );
                    }
                    else
                    {
                        OutBlockData[OutBlockData.Count - 1].StitchNum += StitchBlockList[i].StitchNum;
                        //分块相同色
                    }
                    BlockJPCount += StitchBlockList[i].StitchPath.Count;
                }

                // The thumbnail's byte length feeds into DataStart, so the image is drawn before
                // any header offset is written.
                byte[] ImageBytes = new byte[0];
                if ( bWriteBmp )
                {
                    Bitmap image = DrawFileBitmap( StitchBlockList, 75, 55 );
                    if ( image != null )
                    {
                        MemoryStream ms = new MemoryStream();
                        image.Save( ms, System.Drawing.Imaging.ImageFormat.Bmp );
                        ImageBytes = ms.ToArray();
                        ms.Dispose();
                    }
                }

                // The colour table starts after the 103-byte fixed header, 20 bytes per block
                // entry, 8 bytes of end point and record total, and 3 checksum bytes. The 103
                // bytes are 5 ID, 2 version, five 32-bit integers, 1 zero byte, six 16-bit bounds,
                // 4 hoop characters, two 16-bit hoop sizes, 53 reserved bytes and the 16-bit block
                // count. Example: 2 entries give 103 + 40 + 11 = 154.
                int offblockData = 103 + 20 * OutBlockData.Count + 8 + 3;
                // Colour count byte, 3 RGB bytes per colour, the 16-bit brand length, and then the
                // brand text. The text length is counted in the bytes written by Encoding.Default.
                int offcolors = 1 + 3 * ColorNum + 2 + Encoding.Default.GetByteCount( BrandInfo );
                // The appliqué section is a 16-bit count followed by 5 bytes per entry.
                int offappliData = 2 + 5 * AppliqueDataList.Count;

                // offcolorData is the position right after the appliqué table, where a zero byte,
                // the 32-bit image length and the image bytes follow; DataStart is the first
                // record byte after them.
                int offcolorData = offblockData + offcolors + offappliData;

                int DataStart = offcolorData + 1 + 4 + ImageBytes.Length;
                // These three integers are the ones the version 1.2 reader takes as StartOfData,
                // OffsetOfColorTable and the value it skips.
                writer.Write( DataStart );

                tempByte = BitConverter.GetBytes( DataStart );
                for ( int i = 0; i < tempByte.Length; i++ )
                {
                    checksum += tempByte[i];
                }

                writer.Write( offblockData );
                tempByte = BitConverter.GetBytes( offblockData );
                for ( int i = 0; i < tempByte.Length; i++ )
                {
                    checksum += tempByte[i];
                }


                writer.Write( offcolorData );
                tempByte = BitConverter.GetBytes( offcolorData );
                for ( int i = 0; i < tempByte.Length; i++ )
                {
                    checksum += tempByte[i];
                }

                // The unit byte is always written as 0.
                b0 = 0;
                writer.Write( b0 );
                checksum += b0;

                Int16 x1 = (Int16)MaxXY.X;
                Int16 x2 = (Int16)MinXY.X;
                Int16 y1 = (Int16)MaxXY.Y;
                Int16 y2 = (Int16)MinXY.Y;
                // Midpoints use integer division, so bounds of 100 and -51 give 24.
                Int16 x3 = (Int16)((x1 + x2) / 2);
                Int16 y3 = (Int16)((y1 + y2) / 2);
                writer.Write( x1 );
                writer.Write( x2 );
                writer.Write( x3 );

                writer.Write( y1 );
                writer.Write( y2 );
                writer.Write( y3 );

                tempByte = BitConverter.GetBytes( x1 );
                for ( int i = 0; i < tempByte.Length; i++ )
                {
                    checksum += tempByte[i];
                }
                tempByte = BitConverter.GetBytes( x2 );
                for ( int i = 0; i < tempByte.Length; i++ )
                {
                    checksum += tempByte[i];
                }
                tempByte = BitConverter.GetBytes( x3 );
                for ( int i = 0; i < tempByte.Length; i++ )
                {
                    checksum += tempByte[i];
                }
                tempByte = BitConverter.GetBytes( y1 );
                for ( int i = 0; i < tempByte.Length; i++ )
                {
                    checksum += tempByte[i];
                }
                tempByte = BitConverter.GetBytes( y2 );
                for ( int i = 0; i < tempByte.Length; i++ )
                {
                    checksum += tempByte[i];
                }
                tempByte = BitConverter.GetBytes( y3 );
                for ( int i = 0; i < tempByte.Length; i++ )
                {
                    checksum += tempByte[i];
                }
                writer.Write( HoopNo );
                writer.Write( HoopHeight );
                writer.Write( HoopWidth );
                for ( int i = 0; i < HoopNo.Length; i++ )
                {
                    checksum += (byte)HoopNo[i];
                }
                tempByte = BitConverter.GetBytes( HoopHeight );
                for ( int i = 0; i < tempByte.Length; i++ )
                {
                    checksum += tempByte[i];
                }
                tempByte = BitConverter.GetBytes( HoopWidth );
                for ( int i = 0; i < tempByte.Length; i++ )
                {
                    checksum += tempByte[i];
                }

                // Reserved bytes are zero and are left out of the checksum.
                byte[] dumpBytes = new byte[53];
                writer.Write( dumpBytes );

                // BlockNum counts merged entries, so it can be smaller than StitchBlockList.Count.
                Int16 BlockNum = (Int16)OutBlockData.Count;
                writer.Write( BlockNum );
                tempByte = BitConverter.GetBytes( BlockNum );
                for ( int i = 0; i < tempByte.Length; i++ )
                {
                    checksum += tempByte[i];
                }

                for ( int i = 0; i < OutBlockData.Count; i++ )
                {
                    b0 = OutBlockData[i].ColorId;
                    writer.Write( b0 );
                    checksum += b0;

                    int tmpVar0 = OutBlockData[i].StitchNum;
                    writer.Write( tmpVar0 );
                    tempByte = BitConverter.GetBytes( tmpVar0 );
                    for ( int j = 0; j < tempByte.Length; j++ )
                    {
                        checksum += tempByte[j];
                    }

                    Int16 tmpVar1 = OutBlockData[i].X;
                    writer.Write( tmpVar1 );
                    tempByte = BitConverter.GetBytes( tmpVar1 );
                    for ( int j = 0; j < tempByte.Length; j++ )
                    {
                        checksum += tempByte[j];
                    }

                    Int16 tmpVar2 = OutBlockData[i].Y;
                    writer.Write( tmpVar2 );
                    tempByte = BitConverter.GetBytes( tmpVar2 );
                    for ( int j = 0; j < tempByte.Length; j++ )
                    {
                        checksum += tempByte[j];
                    }

                    int tmpVar3 = OutBlockData[i].FileRecordIdx;
                    writer.Write( tmpVar3 );
                    tempByte = BitConverter.GetBytes( tmpVar3 );
                    for ( int j = 0; j < tempByte.Length; j++ )
                    {
                        checksum += tempByte[j];
                    }

                    // Turns the block's character offset into the absolute position of its brand
                    // entry: colour-table start, count byte, 3 bytes per colour, the 16-bit text
                    // length, then the offset. The version 1.2 reader reverses this by subtracting
                    // the position after the length field.
                    Int16 tmpVar4 = (Int16)(offblockData + 1 + 3 * ColorNum + 2 + OutBlockData[i].BrandStart);
                    writer.Write( tmpVar4 );
                    tempByte = BitConverter.GetBytes( tmpVar4 );
                    for ( int j = 0; j < tempByte.Length; j++ )
                    {
                        checksum += tempByte[j];
                    }

                    // Padding makes each entry 20 bytes and stays out of the checksum.
                    byte[] dump = new byte[5];
                    writer.Write( dump );
                }

                // The header records where the last block ends.
                Int16 stitchx1 = (Int16)( StitchBlockList[StitchBlockList.Count - 1].EndCoord.X );
                Int16 stitchy1 = (Int16)( StitchBlockList[StitchBlockList.Count - 1].EndCoord.Y );
                writer.Write( stitchx1 );
                tempByte = BitConverter.GetBytes( stitchx1 );
                for ( int j = 0; j < tempByte.Length; j++ )
                {
                    checksum += tempByte[j];
                }

                writer.Write( stitchy1 );
                tempByte = BitConverter.GetBytes( stitchy1 );
                for ( int j = 0; j < tempByte.Length; j++ )
                {
                    checksum += tempByte[j];
                }


                // Qtian again ends up as the quotient of RecordNum by 84, so allStitchNum is
                // RecordNum plus one per full 84, minus one; RecordNum 200 gives 200 + 2 - 1 =
                // 201.
                Qtian = Math.DivRem( RecordNum, 84, out Qtian );
                int allStitchNum = RecordNum + Qtian - 1;
                writer.Write( allStitchNum );

                tempByte = BitConverter.GetBytes( allStitchNum );
                for ( int j = 0; j < tempByte.Length; j++ )
                {
                    checksum += tempByte[j];
                }

                // Only the three low bytes of the header checksum are written; the version 1.2
                // reader skips them with ReadBytes(3).
                tempByte = BitConverter.GetBytes( checksum );
                for ( int i = 0; i < tempByte.Length - 1; i++ )
                {
                    writer.Write( tempByte[i] );
                }

                // The colour table goes exactly at the offset already written as offblockData, so
                // everything before it must match that sum.
                b0 = (byte)ColorNum;
                writer.Write( b0 );
                for ( int i = 0; i < ColorList.Count; i++ )
                {
                    ColorData = ColorList[i];
                    b0 = ColorData.R;
                    writer.Write( b0 );
                    b0 = ColorData.G;
                    writer.Write( b0 );
                    b0 = ColorData.B;
                    writer.Write( b0 );
                }

                // The length field holds the encoded byte count, not the character count, matching
                // offcolors' use of GetByteCount.
                byte[] bytes = Encoding.Default.GetBytes( BrandInfo );

                writer.Write((short) bytes.Length );
                writer.Write( bytes );
                

                Int16 appliDataCount = (Int16)AppliqueDataList.Count;
                writer.Write(appliDataCount);
                for (int i = 0; i < appliDataCount; i++)
                {
                    writer.Write(AppliqueDataList[i].BlockIdx);
                    writer.Write(AppliqueDataList[i].Step);
                    byte[] dump = new byte[2];
                    writer.Write(dump);
                }

                // A zero byte, the image length and the image bytes fill the space up to
                // DataStart; readers seek past it.
                b0 = 0;
                writer.Write( b0 );

                int sizeImg = ImageBytes.Length;
                writer.Write( sizeImg );
                writer.Write( ImageBytes );

                // From here checksum restarts and sums the three bytes of each data record. After
                // every 84 records a check record follows, holding 0x10 and the two low bytes of
                // that sum, and then the sum and count restart; the readers skip every 85th record
                // for this reason.
                checksum = 0;
                int sectionstitchnum = 0;
                for ( int i = 0; i < StitchBlockList.Count; i++ )
                {
                    clsStitchBlock ABlock = StitchBlockList[i];

                    // The first block has no opening record. Every later block opens with
                    // ColorChangeCode if its RGB equals the previous block's, or StopCode
                    // otherwise, both carrying the block's colour index in the first data byte.
                    if ( i == 0 )
                    {
                        lastColorR = ColorList[ABlock.ColorId].R;
                        lastColorG = ColorList[ABlock.ColorId].G;
                        lastColorB = ColorList[ABlock.ColorId].B;
                    }
                    else
                    {
                        if ( ColorList[ABlock.ColorId].R == lastColorR &&
                             ColorList[ABlock.ColorId].G == lastColorG &&
                             ColorList[ABlock.ColorId].B == lastColorB )
                        {
                            curCode = CodeTypes.ColorChangeCode;
                            b0 = (byte)ABlock.ColorId;
                            b1 = 0;
                        }
                        else
                        {
                            curCode = CodeTypes.StopCode;
                            b0 = (byte)ABlock.ColorId;
                            b1 = 0;
                            lastColorR = ColorList[ABlock.ColorId].R;
                            lastColorG = ColorList[ABlock.ColorId].G;
                            lastColorB = ColorList[ABlock.ColorId].B;
                        }

                        // Encoder returns the code byte in InB1 and the interlaced move bytes in
                        // InB2 and b0, written in that order, which is the order Decoder takes
                        // them. A false result leaves the record unwritten and uncounted.
                        if ( Encoder( curCode, b0, b1, out InB1, out InB2, out b0 ) )
                        {
                            writer.Write( InB1 );
                            writer.Write( InB2 );
                            writer.Write( b0 );

                            checksum += ( InB1 + InB2 + b0 );
                            sectionstitchnum += 1;
                            if ( sectionstitchnum == 84 )
                            {
                                EndB0 = 0x10;
                                writer.Write( EndB0 );
                                byte[] checkbyte = BitConverter.GetBytes( checksum );

                                for ( int n = 0; n < 2; n++ )
                                {
                                    writer.Write( checkbyte[n] );
                                }
                                checksum = 0;
                                sectionstitchnum = 0;
                            }
                        }
                    }

                    // Jumps that lead to block i are written before its points, so a reader sees
                    // them as the move to the block's start.
                    List<clsStitchPoint> pointArray = BlockJumpList[i];
                    for ( int j = 0; j < pointArray.Count; j++ )
                    {
                        curCode = CodeTypes.JumpCode;
                        // Coordinates are rounded to whole numbers through text, then the casts
                        // keep only the low 8 bits, so each move must lie within -128 to 127 to be
                        // written as given; GetJumpRecord caps its moves at 127.
                        int adx = int.Parse( pointArray[j].Pt.X.ToString( "0" ) );
                        int ady = int.Parse( pointArray[j].Pt.Y.ToString( "0" ) );

                        b0 = (byte)(sbyte)adx;
                        b1 = (byte)(sbyte)ady;
                        if ( Encoder( curCode, b0, b1, out InB1, out InB2, out b0 ) )
                        {
                            writer.Write( InB1 );
                            writer.Write( InB2 );
                            writer.Write( b0 );

                            checksum += ( InB1 + InB2 + b0 );
                            sectionstitchnum += 1;
                            if ( sectionstitchnum == 84 )
                            {
                                EndB0 = 0x10;
                                writer.Write( EndB0 );

                                byte[] checkbyte = BitConverter.GetBytes( checksum );

                                for ( int n = 0; n < 2; n++ )
                                {
                                    writer.Write( checkbyte[n] );
                                }
                                checksum = 0;
                                sectionstitchnum = 0;
                            }
                        }
                    }

                    // Each point is written with its own code, its X and Y taken as a move from
                    // the previous point.
                    for ( int j = 0; j < ABlock.StitchPath.Count; j++ )
                    {
                        clsStitchPoint Spt = ABlock.StitchPath[j];
                        curCode = Spt.Code;
                        int adx = int.Parse( Spt.Pt.X.ToString( "0" ) );
                        int ady = int.Parse( Spt.Pt.Y.ToString( "0" ) );

                        b0 = (byte)(sbyte)adx;
                        b1 = (byte)(sbyte)ady;
                        if ( Encoder( curCode, b0, b1, out InB1, out InB2, out b0 ) )
                        {
                            writer.Write( InB1 );
                            writer.Write( InB2 );
                            writer.Write( b0 );

                            checksum += ( InB1 + InB2 + b0 );
                            sectionstitchnum += 1;
                            if ( sectionstitchnum == 84 )
                            {
                                EndB0 = 0x10;
                                writer.Write( EndB0 );

                                byte[] checkbyte = BitConverter.GetBytes( checksum );

                                for ( int n = 0; n < 2; n++ )
                                {
                                    writer.Write( checkbyte[n] );
                                }
                                checksum = 0;
                                sectionstitchnum = 0;
                            }
                        }
                    }
                }
                // The end record is always followed by a check record covering the records since
                // the last check, even if there is only one.
                curCode = CodeTypes.EndCode;
                b0 = 0;
                b1 = 0;

                if ( Encoder( curCode, b0, b1, out InB1, out InB2, out b0 ) )
                {
                    writer.Write( InB1 );
                    writer.Write( InB2 );
                    writer.Write( b0 );
                    checksum += ( InB1 + InB2 + b0 );


                    EndB0 = 0x10;
                    writer.Write( EndB0 );
                    byte[] checkbyte = BitConverter.GetBytes( checksum );

                    for ( int n = 0; n < 2; n++ )
                    {
                        writer.Write( checkbyte[n] );
                    }
                }
                return true;
            }
            catch ( Exception ex )
            {
                System.Windows.Forms.MessageBox.Show( "Exception:" + ex.Message, "ZHS.WriteFile Error" );
                return false;
            }
        }


        /// <summary>
        /// Maps a code to its first byte and interlaces the two move bytes into the other two. A
        /// code without a mapping gives false and three zero bytes. Example: a stitch of (3,0)
        /// gives 0x02, then 0x01 and 0x02.
        /// </summary>
        private bool Encoder( CodeTypes Code, byte dx, byte dy, out byte b0, out byte b1, out byte b2 )
        {
            int tempb = 0;
            b2 = b1 = b0 = (byte)tempb;

            try
            {
                switch ( Code )
                {
                    case CodeTypes.JumpCode:
                        b0 = 0x01;
                        break;
                    case CodeTypes.StitchCode:
                        b0 = 0x02;
                        break;
                    case CodeTypes.LongStitchCode:
                        b0 = 0x41;
                        break;
                    case CodeTypes.StopCode:
                        b0 = 0x04;
                        break;
                    case CodeTypes.ColorChangeCode:
                        b0 = 0x08;
                        break;
                    case CodeTypes.JumpToTopCode:
                        b0 = 0x10;
                        break;
                    case CodeTypes.EndCode:
                        b0 = 0x80;
                        break;
                    default:
                        b0 = 0x00;
                        return false;
                }

                InterlaceBytes( dx, dy, out b1, out b2 );
                return true;
            }
            catch ( Exception ex )
            {
                System.Windows.Forms.MessageBox.Show( "Exception:" + ex.Message, "ZHS.Encoder Error" );
                return false;
            }
        }


        /// <summary>
        /// Reverses Encoder: the first byte selects the code, with any other value giving
        /// UnknownCode, and the other two bytes are de-interlaced back into the move. Example:
        /// bytes 0x02, 0x01, 0x02 decode as a stitch of (3,0).
        /// </summary>
        private bool Decoder( byte b0, byte b1, byte b2, out CodeTypes Code, out byte dx, out byte dy )
        {
            Code = CodeTypes.UnknownCode;
            int tempb = 0;
            dy = (byte)tempb;
            dx = (byte)tempb;

            try
            {
                switch ( b0 )
                {
                    case 0x01:
                        Code = CodeTypes.JumpCode;
                        break;
                    case 0x02:
                        Code = CodeTypes.StitchCode;
                        break;
                    case 0x41:
                        Code = CodeTypes.LongStitchCode;
                        break;
                    case 0x04:
                        Code = CodeTypes.StopCode;
                        break;
                    case 0x08:
                        Code = CodeTypes.ColorChangeCode;
                        break;
                    case 0x10:
                        Code = CodeTypes.JumpToTopCode;
                        break;
                    case 0x80:
                        Code = CodeTypes.EndCode;
                        break;
                    default:
                        Code = CodeTypes.UnknownCode;
                        break;
                }

                InterlaceBytes( b1, b2, out dx, out dy );

                return true;
            }
            catch ( Exception ex )
            {
                System.Windows.Forms.MessageBox.Show( "Exception:" + ex.Message, "ZHS.Decoder Error" );
                return false;
            }
        }

        /// <summary>
        /// Swaps the odd-numbered bits (mask 0xaa) between the two bytes while each keeps its even
        /// bits (mask 0x55). Applying it twice returns the original pair, which is why both Encoder
        /// and Decoder use it.
        /// </summary>
        private void InterlaceBytes( byte InB1, byte InB2, out byte OutB1, out byte OutB2 )
        {
            int temp1 = (InB1 & 0x55) | (InB2 & 0xaa);
            int temp2 = (InB1 & 0xaa) | (InB2 & 0x55);
            OutB1 = (byte)temp1;
            OutB2 = (byte)temp2;
        }

        /// <summary>
        /// Draws every block into a white Width by Height image, scaled uniformly so that the
        /// MaxXY/MinXY box fits and is centred. Each block starts at StartCoord; its first path
        /// point moves the pen without drawing, and each later point is a relative move drawn as a
        /// line only for stitch and long-stitch codes. Any exception yields null, and WriteFile
        /// then embeds no image.
        /// </summary>
        private Bitmap DrawFileBitmap( List<clsStitchBlock> StitchBlockList, int Width, int Height )
        {
            try
            {
                float fRate;
                PointF dtPt;
                PointF dtPt2;

                // The smaller of the two axis ratios is used so the whole box fits. Example: a box
                // 300 wide and 110 tall drawn into 75 by 55 gives 0.25 and 0.5, so 0.25.
                fRate = (float)Width / (float)( MaxXY.X - MinXY.X );
                float fRate2 = (float)Height / (float)( MaxXY.Y - MinXY.Y );
                if ( fRate2 < fRate )
                {
                    fRate = fRate2;
                }

                // NewZero maps the box centre to the image centre: X is (Width minus (MaxX + MinX)
                // times rate) halved, and Y adds instead because y is negated when plotting.
                PointF NewZero = new PointF( (float)( Width - ( MaxXY.X + MinXY.X ) * fRate ) * 0.5f, (float)( Height + ( MaxXY.Y + MinXY.Y ) * fRate ) * 0.5f );

                Bitmap temp = new Bitmap( Width, Height, System.Drawing.Imaging.PixelFormat.Format24bppRgb );

                Graphics g = Graphics.FromImage( temp );
                g.Clear( Color.White );

                dtPt = new PointF( (float)0, (float)0 );
                dtPt2 = new PointF( (float)0, (float)0 );

                Pen thisPen = new Pen( Color.Black );
                for ( int blocki = 0; blocki < StitchBlockList.Count; blocki++ )
                {
                    clsStitchBlock Stitchblock = StitchBlockList[blocki];
                    int colorid = Stitchblock.ColorId;
                    // Each block is drawn in the RGB of its ColorList entry.
                    thisPen.Color = Color.FromArgb( 255, (int)ColorList[colorid].R, (int)ColorList[colorid].G, (int)ColorList[colorid].B );

                    dtPt.X = Stitchblock.StartCoord.X * fRate + NewZero.X;
                    dtPt.Y = -Stitchblock.StartCoord.Y * fRate + NewZero.Y;

                    for ( int pathi = 0; pathi < Stitchblock.StitchPath.Count; pathi++ )
                    {
                        clsStitchPoint curPoint = Stitchblock.StitchPath[pathi];
                        if ( pathi == 0 )
                        {
                            dtPt.X += curPoint.Pt.X * fRate;
                            dtPt.Y -= curPoint.Pt.Y * fRate;
                        }
                        else
                        {
                            dtPt2.X = dtPt.X + curPoint.Pt.X * fRate;
                            dtPt2.Y = dtPt.Y - curPoint.Pt.Y * fRate;
                            // Jumps and other codes move the pen without drawing.
                            if ( curPoint.Code == CodeTypes.StitchCode || curPoint.Code == CodeTypes.LongStitchCode )
                            {
                                g.DrawLine( thisPen, dtPt, dtPt2 );
                            }
                            dtPt = dtPt2;
                        }
                    }
                }
                return temp;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Rewrites a block's absolute StitchPath points as moves from StartCoord, splitting moves
        /// above 127 times UnitScale per axis into several records of the same code, and stores
        /// stitch, jump and long-stitch counts in the block. When bWriteFile is set, every code is
        /// split, zero-length jumps are dropped and each long stitch is followed by a zero-length
        /// stitch; otherwise only stitches are split. The path and counts are replaced only after
        /// every point has been processed, so an exception returns false with the block unchanged.
        /// </summary>
        public static bool GetZHSRecord( clsStitchBlock StitchBlock, float UnitScale, bool bWriteFile )
        {
            try
            {
                List<clsStitchPoint> StitchPath = new List<clsStitchPoint>();
                clsStitchPoint Spt;
                PointF LastCoord = StitchBlock.StartCoord;
                int dx = 0, dy = 0;
                int Rx = 0, Ry = 0, Rx2 = 0, Ry2 = 0;
                int StitchNum = 0, JumpNum = 0, LongStitchNum = 0;
                // MaxLen is 127 scaled by UnitScale and truncated; with UnitScale 1 it is 127, the
                // largest positive value a signed byte holds.
                int MaxLen = (int)( (float)127 * UnitScale );
                bool bFirst = false;

                bool bJump = false;
                for ( int i = 0; i < StitchBlock.StitchPath.Count; i++ )
                {
                    // Each move is the difference of the rounded current point and the rounded
                    // previous point, so rounding errors never accumulate along the path.
                    dx = int.Parse( StitchBlock.StitchPath[i].Pt.X.ToString( "0" ) ) - int.Parse( LastCoord.X.ToString( "0" ) );
                    dy = int.Parse( StitchBlock.StitchPath[i].Pt.Y.ToString( "0" ) ) - int.Parse( LastCoord.Y.ToString( "0" ) );

                    Rx = Math.Abs( dx );
                    Ry = Math.Abs( dy );
                    // bFirst is set after a dropped zero-length jump and stays set until the next
                    // point with a zero move, which is then skipped as well.
                    if ( bFirst )
                    {
                        if ( Rx == 0 && Ry == 0 )
                        {
                            bFirst = false;
                            continue;
                        }
                    }

                    // By operator precedence this reads as (not writing and a stitch) or writing:
                    // stitches are always split, other codes only when writing.
                    if ( !bWriteFile && StitchBlock.StitchPath[i].Code == CodeTypes.StitchCode ||
                        bWriteFile )
                    {
                        // Splitting keeps the direction: the axis over the limit is capped at
                        // MaxLen, the other is scaled in proportion with integer division, and the
                        // remainder carries to the next piece. Example with MaxLen 127 and a move
                        // of (300,100): pieces (127,42) and (127,42), then a final point of
                        // (46,16).
                        while ( Rx > MaxLen || Ry > MaxLen )
                        {
                            Rx2 = Rx;
                            Ry2 = Ry;
                            while ( Rx2 > MaxLen || Ry2 > MaxLen )
                            {
                                if ( Rx2 > MaxLen )
                                {
                                    Rx2 = MaxLen;
                                    Ry2 = Rx2 * Ry / Rx;
                                }
                                if ( Ry2 > MaxLen )
                                {
                                    Ry2 = MaxLen;
                                    Rx2 = Ry2 * Rx / Ry;
                                }

                            }

                            int Xd, Yd;
                            if ( dx < 0 )
                            {
                                Xd = -Rx2;
                            }
                            else
                            {
                                Xd = Rx2;
                            }

                            if ( dy < 0 )
                            {
                                Yd = -Ry2;
                            }
                            else
                            {
                                Yd = Ry2;
                            }

                            Spt = new clsStitchPoint( StitchBlock.StitchPath[i].Code, (float)Xd, (float)Yd );
                            StitchPath.Add( Spt );
                            // Pieces are counted by their code; a jump piece counts only once the
                            // block has had a stitch, or always when writing.
                            if ( Spt.Code == CodeTypes.StitchCode )
                            {
                                StitchNum++;
                            }
                            else if ( ( bJump || bWriteFile ) && Spt.Code == CodeTypes.JumpCode )
                            {
                                JumpNum++;
                            }
                            else if ( Spt.Code == CodeTypes.LongStitchCode )
                            {
                                LongStitchNum++;
                            }

                            Rx -= Rx2;
                            Ry -= Ry2;
                        }
                    }

                    // What remains after splitting, at most MaxLen per axis, becomes the point
                    // itself, with the original signs restored.
                    int RealDx, RealDy;
                    if ( dx < 0 )
                    {
                        RealDx = -Rx;
                    }
                    else
                    {
                        RealDx = Rx;
                    }

                    if ( dy < 0 )
                    {
                        RealDy = -Ry;
                    }
                    else
                    {
                        RealDy = Ry;
                    }

                    Spt = new clsStitchPoint( StitchBlock.StitchPath[i].Code, (float)RealDx, (float)RealDy );
                    // When writing, a jump whose rounded move is (0,0) is not stored; dx and dy
                    // are integers, so only that case is below 0.3. LastCoord still advances to
                    // the jump's point.
                    if ( bWriteFile && Spt.Code == CodeTypes.JumpCode &&
                        Math.Sqrt( dx * dx + dy * dy ) < 0.3 )
                    {
                        bFirst = true;
                        LastCoord = StitchBlock.StitchPath[i].Pt;
                        continue;
                    }
                    else
                    {
                        StitchPath.Add( Spt );
                        // When writing, a zero-length stitch follows each long stitch; on reading,
                        // the stitch right after a long-stitch run is the one that is not stored.
                        if ( bWriteFile && Spt.Code == CodeTypes.LongStitchCode )
                        {
                            Spt = new clsStitchPoint( CodeTypes.StitchCode, (float)0, (float)0 );
                            StitchPath.Add( Spt );
                            StitchNum++;
                        }
                        if ( Spt.Code == CodeTypes.StitchCode )
                        {
                            StitchNum++;
                            // bJump turns on once the block has a stitch or long stitch, after
                            // which jumps count even when not writing.
                            bJump = true;
                        }
                        // A jump written to a file is one of its records, so it counts even before
                        // the block's first stitch (the graft's edge marks are all jumps).
                        else if ( ( bJump || bWriteFile ) && Spt.Code == CodeTypes.JumpCode )
                        {
                            JumpNum++;
                        }
                        else if ( Spt.Code == CodeTypes.LongStitchCode )
                        {
                            LongStitchNum++;
                            bJump = true;
                        }

                        LastCoord = StitchBlock.StitchPath[i].Pt;
                    }
                }


                StitchBlock.StitchNum = StitchNum;

                StitchBlock.JumpNum = JumpNum;

                StitchBlock.LongStitchNum = LongStitchNum;

                // The old list is cleared before being replaced, so any other reference to it sees
                // an empty list.
                StitchBlock.StitchPath.Clear();
                StitchBlock.StitchPath = StitchPath;

                return true;
            }
            catch
            {
                return false;
            }
        }


        /// <summary>
        /// Performs the same conversion as GetZHSRecord, with the per-axis limit taken from
        /// stitchLen times UnitScale. Here every jump counts, including those before the block's
        /// first stitch, and no bJump flag is kept.
        /// </summary>
        public static bool GetDSTRecord(clsStitchBlock StitchBlock, float UnitScale, bool bWriteFile, int stitchLen)
        {
            try
            {
                List<clsStitchPoint> StitchPath = new List<clsStitchPoint>();
                clsStitchPoint Spt;
                PointF LastCoord = StitchBlock.StartCoord;
                int dx = 0, dy = 0;
                int Rx = 0, Ry = 0, Rx2 = 0, Ry2 = 0;
                int StitchNum = 0, JumpNum = 0, LongStitchNum = 0;
                // MaxLen is stitchLen times UnitScale, truncated; with stitchLen 121 and scale 1,
                // a move of 250 on one axis splits into 121, 121 and a final 8.
                int MaxLen = (int)((float)stitchLen * UnitScale);
                bool bFirst = false;

                for (int i = 0; i < StitchBlock.StitchPath.Count; i++)
                {
                    dx = int.Parse(StitchBlock.StitchPath[i].Pt.X.ToString("0")) - int.Parse(LastCoord.X.ToString("0"));
                    dy = int.Parse(StitchBlock.StitchPath[i].Pt.Y.ToString("0")) - int.Parse(LastCoord.Y.ToString("0"));

                    Rx = Math.Abs(dx);
                    Ry = Math.Abs(dy);
                    if (bFirst)
                    {
                        if (Rx == 0 && Ry == 0)
                        {
                            bFirst = false;
                            continue;
                        }
                    }

                    // Without bWriteFile only stitches are split, so other codes can keep moves
                    // above MaxLen.
                    if (!bWriteFile && StitchBlock.StitchPath[i].Code == CodeTypes.StitchCode ||
                        bWriteFile)
                    {
                        while (Rx > MaxLen || Ry > MaxLen)
                        {
                            Rx2 = Rx;
                            Ry2 = Ry;
                            while (Rx2 > MaxLen || Ry2 > MaxLen)
                            {
                                if (Rx2 > MaxLen)
                                {
                                    Rx2 = MaxLen;
                                    Ry2 = Rx2 * Ry / Rx;
                                }
                                if (Ry2 > MaxLen)
                                {
                                    Ry2 = MaxLen;
                                    Rx2 = Ry2 * Rx / Ry;
                                }

                            }

                            int Xd, Yd;
                            if (dx < 0)
                            {
                                Xd = -Rx2;
                            }
                            else
                            {
                                Xd = Rx2;
                            }

                            if (dy < 0)
                            {
                                Yd = -Ry2;
                            }
                            else
                            {
                                Yd = Ry2;
                            }

                            Spt = new clsStitchPoint(StitchBlock.StitchPath[i].Code, (float)Xd, (float)Yd);
                            StitchPath.Add(Spt);
                            if (Spt.Code == CodeTypes.StitchCode)
                            {
                                StitchNum++;
                            }
                            else if (Spt.Code == CodeTypes.JumpCode)
                            {
                                JumpNum++;
                            }
                            else if (Spt.Code == CodeTypes.LongStitchCode)
                            {
                                LongStitchNum++;
                            }

                            Rx -= Rx2;
                            Ry -= Ry2;
                        }
                    }

                    int RealDx, RealDy;
                    if (dx < 0)
                    {
                        RealDx = -Rx;
                    }
                    else
                    {
                        RealDx = Rx;
                    }

                    if (dy < 0)
                    {
                        RealDy = -Ry;
                    }
                    else
                    {
                        RealDy = Ry;
                    }

                    Spt = new clsStitchPoint(StitchBlock.StitchPath[i].Code, (float)RealDx, (float)RealDy);
                    // Zero-length jumps are dropped when writing by the same rule as GetZHSRecord,
                    // including skipping the next zero move.
                    if (bWriteFile && Spt.Code == CodeTypes.JumpCode &&
                        Math.Sqrt(dx * dx + dy * dy) < 0.3)
                    {
                        bFirst = true;
                        LastCoord = StitchBlock.StitchPath[i].Pt;
                        continue;
                    }
                    else
                    {
                        StitchPath.Add(Spt);
                        // When writing, a long stitch gets the same trailing zero-length stitch as
                        // in GetZHSRecord.
                        if (bWriteFile && Spt.Code == CodeTypes.LongStitchCode)
                        {
                            Spt = new clsStitchPoint(CodeTypes.StitchCode, (float)0, (float)0);
                            StitchPath.Add(Spt);
                            StitchNum++;
                        }
                        if (Spt.Code == CodeTypes.StitchCode)
                        {
                            StitchNum++;
                        }
                        else if (Spt.Code == CodeTypes.JumpCode)
                        {
                            JumpNum++;
                        }
                        else if (Spt.Code == CodeTypes.LongStitchCode)
                        {
                            LongStitchNum++;
                        }

                        LastCoord = StitchBlock.StitchPath[i].Pt;
                    }
                }


                StitchBlock.StitchNum = StitchNum;

                StitchBlock.JumpNum = JumpNum;

                StitchBlock.LongStitchNum = LongStitchNum;

                StitchBlock.StitchPath.Clear();
                StitchBlock.StitchPath = StitchPath;

                return true;
            }
            catch
            {
                return false;
            }
        }



        /// <summary>
        /// Builds the jump records for moving between two points. The rounded difference is split
        /// into pieces of at most 127 per axis, each a JumpCode point holding a move, with the
        /// remainder last. Equal points give an empty list, and an exception returns whatever
        /// pieces were already collected. Example: from (0,0) to (0,300) gives (0,127), (0,127),
        /// (0,46).
        /// </summary>
        public static List<clsStitchPoint> GetJumpRecord( PointF StartPt, PointF EndPt )
        {
            List<clsStitchPoint> Points = new List<clsStitchPoint>();
            int dx = 0, dy = 0;

            try
            {
                clsStitchPoint Spt;

                if ( !StartPt.Equals( EndPt ) )
                {
                    dx = int.Parse( EndPt.X.ToString( "0" ) ) - int.Parse( StartPt.X.ToString( "0" ) );
                    dy = int.Parse( EndPt.Y.ToString( "0" ) ) - int.Parse( StartPt.Y.ToString( "0" ) );

                    int Rx = Math.Abs( dx );
                    int Ry = Math.Abs( dy );
                    int Rx2, Ry2;
                    int Xd, Yd;
                    // The cap is 127 per axis, the largest positive move a signed byte can hold.
                    while ( Rx > 127 || Ry > 127 )
                    {
                        Rx2 = Rx;
                        Ry2 = Ry;
                        while ( Rx2 > 127 || Ry2 > 127 )
                        {
                            if ( Rx2 > 127 )
                            {
                                Rx2 = 127;
                                Ry2 = Rx2 * Ry / Rx;
                            }
                            if ( Ry2 > 127 )
                            {
                                Ry2 = 127;
                                Rx2 = Ry2 * Rx / Ry;
                            }

                        }

                        if ( dx < 0 )
                        {
                            Xd = -Rx2;
                        }
                        else
                        {
                            Xd = Rx2;
                        }

                        if ( dy < 0 )
                        {
                            Yd = -Ry2;
                        }
                        else
                        {
                            Yd = Ry2;
                        }

                        Spt = new clsStitchPoint( CodeTypes.JumpCode, (float)Xd, (float)Yd );
                        Points.Add( Spt );
                        Rx -= Rx2;
                        Ry -= Ry2;
                    }

                    if ( dx < 0 )
                    {
                        Xd = -Rx;
                    }
                    else
                    {
                        Xd = Rx;
                    }

                    if ( dy < 0 )
                    {
                        Yd = -Ry;
                    }
                    else
                    {
                        Yd = Ry;
                    }

                    Spt = new clsStitchPoint( CodeTypes.JumpCode, (float)Xd, (float)Yd );
                    Points.Add( Spt );
                }
            }
            catch
            {
            }

            return Points;
        }


        /// <summary>
        /// Works like the two-point overload, with the per-axis cap taken from len instead of 127.
        /// </summary>
        public static List<clsStitchPoint> GetJumpRecord( PointF StartPt, PointF EndPt, int len)
        {
            List<clsStitchPoint> Points = new List<clsStitchPoint>();
            int dx = 0, dy = 0;

            try
            {
                clsStitchPoint Spt;

                if (!StartPt.Equals(EndPt))
                {
                    dx = int.Parse(EndPt.X.ToString("0")) - int.Parse(StartPt.X.ToString("0"));
                    dy = int.Parse(EndPt.Y.ToString("0")) - int.Parse(StartPt.Y.ToString("0"));

                    int Rx = Math.Abs(dx);
                    int Ry = Math.Abs(dy);
                    int Rx2, Ry2;
                    int Xd, Yd;
                    while (Rx > len || Ry > len)
                    {
                        Rx2 = Rx;
                        Ry2 = Ry;
                        while (Rx2 > len || Ry2 > len)
                        {
                            if (Rx2 > len)
                            {
                                Rx2 = len;
                                Ry2 = Rx2 * Ry / Rx;
                            }
                            if (Ry2 > len)
                            {
                                Ry2 = len;
                                Rx2 = Ry2 * Rx / Ry;
                            }

                        }

                        if (dx < 0)
                        {
                            Xd = -Rx2;
                        }
                        else
                        {
                            Xd = Rx2;
                        }

                        if (dy < 0)
                        {
                            Yd = -Ry2;
                        }
                        else
                        {
                            Yd = Ry2;
                        }

                        Spt = new clsStitchPoint(CodeTypes.JumpCode, (float)Xd, (float)Yd);
                        Points.Add(Spt);
                        Rx -= Rx2;
                        Ry -= Ry2;
                    }

                    if (dx < 0)
                    {
                        Xd = -Rx;
                    }
                    else
                    {
                        Xd = Rx;
                    }

                    if (dy < 0)
                    {
                        Yd = -Ry;
                    }
                    else
                    {
                        Yd = Ry;
                    }

                    Spt = new clsStitchPoint(CodeTypes.JumpCode, (float)Xd, (float)Yd);
                    Points.Add(Spt);
                }
            }
            catch
            {
            }

            return Points;
        }
        #endregion

        /// <summary>
        /// One block-table entry of a version 1.1 or 1.2 file. Its fields take 15 bytes on disk,
        /// and 5 zero padding bytes bring each entry to the 20 bytes counted in offblockData.
        /// </summary>
        private class clsBlockData
        {
            public byte ColorId;
            public int StitchNum;
            public short X;
            public short Y;
            /// <summary>
            /// Holds BlockStartPt as computed by WriteFile.
            /// </summary>
            public int FileRecordIdx;
            /// <summary>
            /// In WriteFile this first holds the character offset into BrandInfo and is written as
            /// an absolute file position; the version 1.2 reader holds the absolute value.
            /// </summary>
            public short BrandStart;
        }
    }
}
