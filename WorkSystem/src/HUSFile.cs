/*
 * Reads a .hus embroidery file into the inherited colour list and stitch blocks. ReadFile parses
 * and checks the header, maps each colour index to HusThreads, and unpacks the stitch-type, dx and
 * dy blocks with husDecompressData. It then walks the commands, keeping a running absolute
 * position, folding runs of jumps into one move and starting a new block at each stop. The decoder
 * methods share private fields that each husDecompressData call resets, so one decompression must
 * finish before the next begins.
 */
using CommonLib;
using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace WorkSystem
{
    /// <summary>
    /// Husqvarna .hus reader, and the base of VIPFile, which shares its compressed data blocks.
    /// Layout: magic (Int32), command count (Int32), colour count (Int32), MaxX, MaxY, MinX, MinY
    /// (Int16), offsets of the stitch-type, dx and dy blocks (Int32 each), 8 bytes of text, 2 bytes,
    /// then one Int16 palette index per colour. The three blocks are compressed (husDecompressData);
    /// dx/dy are signed bytes and Y points up in the file, so Y is stored negated.
    /// </summary>
    public class HUSFile : FileManager
    {
        /// <summary>Thread palette that the colour indices of a .hus file refer to.</summary>
        protected static readonly Color[] HusThreads = {
            Color.FromArgb(0, 0, 0),       // Black
            Color.FromArgb(0, 0, 255),     // Blue
            Color.FromArgb(0, 255, 0),     // Light Green
            Color.FromArgb(255, 0, 0),     // Red
            Color.FromArgb(255, 0, 255),   // Purple
            Color.FromArgb(255, 255, 0),   // Yellow
            Color.FromArgb(127, 127, 127), // Gray
            Color.FromArgb(51, 154, 255),  // Light Blue
            Color.FromArgb(51, 204, 102),  // Green
            Color.FromArgb(255, 127, 0),   // Orange
            Color.FromArgb(255, 160, 180), // Pink
            Color.FromArgb(153, 75, 0),    // Brown
            Color.FromArgb(255, 255, 255), // White
            Color.FromArgb(0, 0, 127),     // Dark Blue
            Color.FromArgb(0, 127, 0),     // Dark Green
            Color.FromArgb(127, 0, 0),     // Dark Red
            Color.FromArgb(255, 127, 127), // Light Red
            Color.FromArgb(127, 0, 127),   // Dark Purple
            Color.FromArgb(255, 127, 255), // Light Purple
            Color.FromArgb(200, 200, 0),   // Dark Yellow
            Color.FromArgb(255, 255, 153), // Light Yellow
            Color.FromArgb(60, 60, 60),    // Dark Gray
            Color.FromArgb(192, 192, 192), // Light Gray
            Color.FromArgb(232, 63, 0),    // Dark Orange
            Color.FromArgb(255, 165, 65),  // Light Orange
            Color.FromArgb(255, 102, 122), // Dark Pink
            Color.FromArgb(255, 204, 204), // Light Pink
            Color.FromArgb(102, 51, 0),    // Dark Brown
            Color.FromArgb(204, 153, 0)    // Light Brown
        };

        /// <summary>
        /// Returns commandCount on success, -2 when the header counts or offsets are inconsistent,
        /// and -1 after showing a message box for any exception.
        /// </summary>
        public override int ReadFile(string FilePath)
        {
            // fLeft and fTop hold the absolute position; first, preType, initialDx and initialDy
            // track the current run of jump commands.
            int n = 0;
            int total = 0;
            int fLeft = 0;
            int fTop = 0;
            int colorId = 0;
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
                int magicCode = reader.ReadInt32();
                int commandCount = reader.ReadInt32(); //  number of command sequences
                int colorCount = reader.ReadInt32(); //  number of colors
                MaxXY.X = reader.ReadInt16();
                MaxXY.Y = reader.ReadInt16();
                MinXY.X = reader.ReadInt16();
                MinXY.Y = reader.ReadInt16();

                int iStitchTypeStart = reader.ReadInt32();
                int iDxStart = reader.ReadInt32();
                int iDyStart = reader.ReadInt32();
                string sName = Encoding.Default.GetString(reader.ReadBytes(8));
                reader.ReadBytes(2);
                // Requires non-negative counts and offsets that are in order and inside the file,
                // so each block length computed below is zero or more.
                if (commandCount < 0 || colorCount < 0 || iStitchTypeStart < 0 || iDxStart < iStitchTypeStart ||
                    iDyStart < iDxStart || iDyStart > fileSize)
                {
                    sFile.Close();
                    return -2;
                }
                for (n = 0; n < colorCount; n++)
                {
                    // An index outside the palette falls back to entry 0.
                    int idx = reader.ReadInt16();
                    clsColorData colorData = new clsColorData(HusThreads[(idx >= 0 && idx < HusThreads.Length) ? idx : 0]);
                    base.ColorList.Add(colorData);
                }

                reader.BaseStream.Position = iStitchTypeStart;
                // The buffer is one byte larger than the block, and only the block length is read
                // into it and passed as compressedLen. For example, offsets 100 and 160 give a
                // 60-byte block in a 61-byte array.
                byte[] abStitchType = new byte[iDxStart - iStitchTypeStart + 1];
                binaryReadBytes(reader, abStitchType, iDxStart - iStitchTypeStart);
                // The stitch-type block is expanded to one byte more than the command count, while
                // dx and dy get exactly commandCount bytes.
                byte[] dataStitchType = husDecompressData(abStitchType, (iDxStart - iStitchTypeStart), commandCount + 1);

                reader.BaseStream.Position = iDxStart;
                byte[] bytesDX = new byte[iDyStart - iDxStart + 1];
                binaryReadBytes(reader, bytesDX, iDyStart - iDxStart);
                byte[] abDx = husDecompressData(bytesDX, iDyStart - iDxStart, commandCount);

                reader.BaseStream.Position = iDyStart;
                // The dy block has no end offset, so it runs to the end of the file.
                byte[] bytesDY = new byte[fileSize - iDyStart + 1];
                binaryReadBytes(reader, bytesDY, fileSize - iDyStart);
                byte[] abDy = husDecompressData(bytesDY, fileSize - iDyStart, commandCount);

                // startLine is true while the current block has no start coordinate yet.
                bool startLine = true;
                clsStitchBlock sb = new clsStitchBlock();
                total = commandCount;
                for (n = 0; n < commandCount; n++)
                {
                    int dx = husDecodeByte(abDx[n]);
                    int dy = husDecodeByte(abDy[n]);
                    type = husDecodeStitchType(dataStitchType[n]);
                    // Jump commands only gather displacement here; their total is applied once a
                    // non-jump command arrives.
                    if (type == CodeTypes.JUMP)
                    {
                        JumpCountInFile++;
                        if (first == false)
                        {
                            initialDx = dx; initialDy = dy;
                            first = true;
                        }
                        else if (preType == CodeTypes.JUMP) // a run of moves adds up to one jump
                        {
                            initialDx += dx; initialDy += dy;
                        }
                        preType = type;
                        continue;
                    }
                    // Worked example: jumps (5,0) and (3,-2) followed by a normal stitch (1,1)
                    // give an initial total of (8,-2). The stitch's move is folded in to make
                    // (9,-1), and its own move becomes zero. The jump point and the stitch point
                    // then share the same coordinates.
                    if (preType == CodeTypes.JUMP) // first command after a run of moves
                    {
                        if (type == CodeTypes.NORMAL && (dx != 0 || dy != 0))
                        {
                            initialDx += dx; initialDy += dy;
                            dx = 0;
                            dy = 0;
                        }
                        fLeft += initialDx;
                        // The file's Y points up, so Y displacements are subtracted.
                        fTop -= initialDy;
                        // A run of jumps at the start of a block sets its StartCoord instead of
                        // adding a JUMP point.
                        if (startLine)
                        {
                            sb.StartCoord = new Point(fLeft, fTop);
                            startLine = false;
                        }
                        else
                        {
                            sb.StitchPath.Add(new clsStitchPoint(CodeTypes.JUMP, fLeft, fTop));
                            JumpCount++;
                        }
                        first = false;
                    }
                    // Every non-jump command moves by its dx/dy, including stop, end and unknown
                    // types.
                    fLeft += dx;
                    fTop -= dy;
                    // This sets the start of a block that no jump preceded.
                    if (startLine == true && type == CodeTypes.NORMAL)
                    {
                        sb.StartCoord = new Point(fLeft, fTop);
                        startLine = false;
                    }
                    switch (type)
                    {
                        case CodeTypes.NORMAL:
                            StitchCount++;
                            sb.StitchPath.Add(new clsStitchPoint(type, fLeft, fTop));
                            sb.StitchNum++;
                            break;
                        // A stop closes the block at the current position, even if it has no
                        // stitches, and gives the next block the next colour index.
                        case CodeTypes.STOP:
                            StopCount++;
                            colorId++;
                            sb.EndCoord = new Point(fLeft, fTop);
                            base.StitchBlockList.Add(sb);
                            sb = new clsStitchBlock();
                            sb.ColorId = colorId;
                            startLine = true;
                            break;
                        // End keeps the block only if it holds points, then leaves the loop.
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
                    // For jumps this was already done before their continue, so preType always
                    // holds the previous command's type.
                    preType = type;
                    if (isBlockEnd)
                    {
                        break;
                    }
                }
                // Without an end command, the last block is kept even when empty.
                if (!isBlockEnd)
                {
                    sb.EndCoord = new Point(fLeft, fTop);
                    base.StitchBlockList.Add(sb);
                }
                for (n = 0; n < StitchBlockList.Count; n++)
                {
                    if (ColorList.Count == 0)
                    {
                        break;
                    }
                    // Blocks whose ColorId passes the last colour use the last one. For example,
                    // with 3 colours, ColorId 5 takes ColorList[2]. With no colours, blocks keep
                    // their existing colour fields.
                    clsColorData ar = ColorList[Math.Min(StitchBlockList[n].ColorId, ColorList.Count - 1)];
                    StitchBlockList[n].colorR = ar.R;
                    StitchBlockList[n].colorG = ar.G;
                    StitchBlockList[n].colorB = ar.B;
                }
                sFile.Close();
                // This is the header's command count, even when an end command stopped the walk
                // early.
                return total;
            }
            catch (Exception ex)
            {
                // The stream is closed here because the early returns above closed it themselves.
                MessageBox.Show("Exception:" + ex.Message, "HUS.ReadFile Error");
                if (sFile != null)
                    sFile.Close();
                return -1;
            }
        }

        /// <summary>Reads count bytes into buffer (from index 0); returns the number read.</summary>
        protected int binaryReadBytes(BinaryReader reader, byte[] buffer, int count)
        {
            // Read can return fewer bytes than asked, so the loop repeats until count bytes are
            // read or the stream ends. On a short file the rest of the buffer stays zero.
            int read = 0;
            while (read < count)
            {
                int n = reader.Read(buffer, read, count - read);
                if (n <= 0)
                {
                    break;
                }
                read += n;
            }
            return read;
        }

        /// <summary>A dx/dy byte is a signed displacement.</summary>
        protected int husDecodeByte(byte b)
        {
            // For example, 0xFE gives -2 and 0x7F gives 127.
            return (sbyte)b;
        }

        /// <summary>
        /// Maps a stitch-type byte to a command. Any byte not listed becomes NOP, which ReadFile
        /// counts as unknown but still moves by its dx/dy.
        /// </summary>
        protected CodeTypes husDecodeStitchType(byte b)
        {
            switch (b)
            {
                case 0x80:
                    return CodeTypes.NORMAL;
                case 0x81:
                case 0x88: // a trim, which moves by its dx/dy as a jump does
                    return CodeTypes.JUMP;
                case 0x84:
                    return CodeTypes.STOP;
                case 0x90:
                    return CodeTypes.END;
                default:
                    return CodeTypes.NOP;
            }
        }

        #region decompression
        // The data blocks are compressed with static Huffman coding of literals and match lengths
        // over a sliding window of 2^10 bytes (the LZ77/Huffman scheme of the LHA archivers).
        const int DICBIT = 10;
        /// <summary>
        /// Positions decode to distances 0..1023 (DecodeP), which fit this window.
        /// </summary>
        const int DICSIZ = 1 << DICBIT;
        const int MAXMATCH = 256;
        const int THRESHOLD = 3;
        /// <summary>
        /// 510 symbols: 0..255 are literal bytes and 256..509 are match lengths 3..256, since a
        /// symbol minus 253 gives the length.
        /// </summary>
        const int NC = 255 + MAXMATCH + 2 - THRESHOLD;
        const int CBIT = 9;
        /// <summary>
        /// Eleven position codes, 0..10, each giving the bit length of a distance.
        /// </summary>
        const int NP = DICBIT + 1;
        /// <summary>
        /// Nineteen symbols of the code used to send the literal/length code lengths.
        /// </summary>
        const int NT = 16 + 3;
        const int PBIT = 5;
        const int TBIT = 5;
        const int NPT = NT;
        /// <summary>
        /// _bitBuf always holds the next 16 undecoded bits, most significant first.
        /// </summary>
        const int BITBUFSIZ = 16;

        /// <summary>
        /// Decoder state shared by FillBuf, the table readers and the decoders; husDecompressData
        /// reinitialises all of it.
        /// </summary>
        private byte[] _inBuf;
        private int _inLen;
        private int _inPos;
        /// <summary>
        /// _subBitBuf keeps the _bitCount bits of the current input byte that have not yet moved
        /// into _bitBuf.
        /// </summary>
        private int _bitBuf;
        private int _subBitBuf;
        private int _bitCount;
        /// <summary>
        /// _blockSize counts the symbols left before a new set of tables must be read.
        /// </summary>
        private int _blockSize;
        private byte[] _cLen;
        private byte[] _ptLen;
        private ushort[] _cTable;
        private ushort[] _ptTable;
        /// <summary>
        /// Internal tree nodes for codes longer than the lookup tables, numbered from the alphabet
        /// size upward.
        /// </summary>
        private ushort[] _left;
        private ushort[] _right;

        /// <summary>
        /// Expands compressedLen bytes of data into an array of outLen bytes. Data that ends early
        /// leaves the rest of the output zero.
        /// </summary>
        protected byte[] husDecompressData(byte[] data, int compressedLen, int outLen)
        {
            // A negative outLen yields an empty array.
            byte[] output = new byte[Math.Max(outLen, 0)];
            _inBuf = data;
            // Bytes past _inLen are read as zero by FillBuf.
            _inLen = Math.Min(compressedLen, data.Length);
            _inPos = 0;
            _cLen = new byte[NC];
            _ptLen = new byte[NPT];
            // The tables hold 2^12 and 2^8 entries, matching the 12-bit and 8-bit lookups in the
            // decoders.
            _cTable = new ushort[4096];
            _ptTable = new ushort[256];
            // 2*NC-1 covers every node index a tree over NC leaves can need.
            _left = new ushort[2 * NC - 1];
            _right = new ushort[2 * NC - 1];
            _bitBuf = 0;
            _subBitBuf = 0;
            _bitCount = 0;
            _blockSize = 0;
            // This preloads the first 16 bits before any symbol is decoded.
            FillBuf(BITBUFSIZ);

            int r = 0;
            try
            {
                while (r < output.Length)
                {
                    int c = DecodeC();
                    if (c <= 255)
                    {
                        output[r++] = (byte)c;
                    }
                    else
                    {
                        // For a match, the length is c-253 and the source is DecodeP()+1 bytes
                        // back. For example, at r=10 with c=257 and a position of 2, i=7, so
                        // output[7..10] is copied to output[10..13]. Overlap repeats recent bytes,
                        // and a source before the start of output gives zeros.
                        int j = c - (255 + 1 - THRESHOLD);
                        int i = r - DecodeP() - 1;
                        while (--j >= 0 && r < output.Length)
                        {
                            output[r] = (i >= 0) ? output[i] : (byte)0;
                            i++;
                            r++;
                        }
                    }
                }
            }
            catch (InvalidDataException)
            {
            }
            // Errors from table building or running out of input end decoding quietly, so the
            // unfilled tail stays zero.
            return output;
        }

        /// <summary>
        /// Shifts n bits out of _bitBuf and refills it from _subBitBuf and new input bytes. For
        /// n=12 with 2 bits left, it takes those 2 bits, a whole byte, then the top 2 bits of the
        /// following byte. Past the end of the data it feeds zeros but still advances _inPos.
        /// </summary>
        private void FillBuf(int n)
        {
            _bitBuf = (_bitBuf << n) & 0xFFFF;
            while (n > _bitCount)
            {
                n -= _bitCount;
                _bitBuf |= (_subBitBuf << n) & 0xFFFF;
                _subBitBuf = (_inPos < _inLen) ? _inBuf[_inPos] : 0;
                _inPos++;
                _bitCount = 8;
            }
            _bitCount -= n;
            _bitBuf |= _subBitBuf >> _bitCount;
            _subBitBuf &= (1 << _bitCount) - 1;
        }

        private int GetBits(int n)
        {
            // Returns the top n bits (n from 0 to 16) and then consumes them. n=0 returns 0.
            int x = _bitBuf >> (BITBUFSIZ - n);
            FillBuf(n);
            return x;
        }

        /// <summary>
        /// Builds a canonical Huffman lookup. A code of up to tablebits bits fills
        /// 2^(tablebits-len) consecutive slots with its symbol. A longer code's slot points to tree
        /// nodes that consume one more bit per level.
        /// </summary>
        private void MakeTable(int nchar, byte[] bitlen, int tablebits, ushort[] table)
        {
            int[] count = new int[17];
            int[] weight = new int[17];
            int[] start = new int[18];
            for (int i = 0; i < nchar; i++)
            {
                count[bitlen[i]]++;
            }
            start[1] = 0;
            for (int i = 1; i <= 16; i++)
            {
                // start[i] is the first code of length i, left-aligned in 16 bits. start[17] is
                // the total code space used.
                start[i + 1] = start[i] + (count[i] << (16 - i));
            }
            // More than 2^16 means too many codes for their lengths, so the lengths are rejected.
            if (start[17] > (1 << 16)) // a table that doesn't fill the code space is used as it is
            {
                throw new InvalidDataException("Bad table");
            }
            int jutbits = 16 - tablebits;
            int k;
            for (k = 1; k <= tablebits; k++)
            {
                start[k] >>= jutbits;
                // weight[k] is the table slots per code of length k. Beyond tablebits, it is the
                // step between codes in the 16-bit space.
                weight[k] = 1 << (tablebits - k);
            }
            for (; k <= 16; k++)
            {
                weight[k] = 1 << (16 - k);
            }
            int idx = start[tablebits + 1] >> jutbits;
            if (idx != (1 << 16))
            {
                int end = 1 << tablebits;
                while (idx < end)
                {
                    // Slots after the last short code are cleared, since a zero here marks a slot
                    // with no tree node yet.
                    table[idx++] = 0;
                }
            }
            int avail = nchar;
            // This mask selects the first code bit below the table index, the bit used at each
            // tree level.
            int mask = 1 << (15 - tablebits);
            for (int ch = 0; ch < nchar; ch++)
            {
                int len = bitlen[ch];
                if (len == 0)
                {
                    continue;
                }
                int nextcode = start[len] + weight[len];
                if (len <= tablebits)
                {
                    for (int i = start[len]; i < nextcode; i++)
                    {
                        table[i] = (ushort)ch;
                    }
                }
                else
                {
                    // Codes longer than the table are followed through a binary tree:
                    // which = 0 the table slot, 1 a left link, 2 a right link.
                    int code = start[len];
                    int which = 0;
                    int at = code >> jutbits;
                    for (int i = len - tablebits; i != 0; i--)
                    {
                        int node = (which == 0) ? table[at] : (which == 1 ? _left[at] : _right[at]);
                        if (node == 0)
                        {
                            _right[avail] = 0;
                            _left[avail] = 0;
                            node = avail++;
                            if (which == 0) table[at] = (ushort)node;
                            else if (which == 1) _left[at] = (ushort)node;
                            else _right[at] = (ushort)node;
                        }
                        which = ((code & mask) != 0) ? 2 : 1;
                        at = node;
                        code <<= 1;
                    }
                    if (which == 0) table[at] = (ushort)ch;
                    else if (which == 1) _left[at] = (ushort)ch;
                    else _right[at] = (ushort)ch;
                }
                // The next symbol with this length takes the following code.
                start[len] = nextcode;
            }
        }

        /// <summary>
        /// Reads the lengths of a small code: the code-length code (NT, 5-bit count, special 3) or
        /// the position code (NP, 5-bit count, no special).
        /// </summary>
        private void ReadPtLen(int nn, int nbit, int iSpecial)
        {
            int n = GetBits(nbit);
            // A zero count means the code has one symbol: every slot returns c, and its length 0
            // makes decoding consume no bits.
            if (n == 0)
            {
                int c = GetBits(nbit);
                for (int i = 0; i < nn; i++)
                {
                    _ptLen[i] = 0;
                }
                for (int i = 0; i < 256; i++)
                {
                    _ptTable[i] = (ushort)c;
                }
            }
            else
            {
                int i = 0;
                while (i < n && i < NPT)
                {
                    // Lengths take 3 bits. A value of 7 continues in unary, adding one for each
                    // further 1 bit up to a 0. For example, 111 110 gives 9 and consumes 9-3=6
                    // bits.
                    int c = _bitBuf >> (BITBUFSIZ - 3);
                    if (c == 7)
                    {
                        int mask = 1 << (BITBUFSIZ - 1 - 3);
                        while ((mask & _bitBuf) != 0)
                        {
                            mask >>= 1;
                            c++;
                        }
                    }
                    FillBuf((c < 7) ? 3 : c - 3);
                    _ptLen[i++] = (byte)c;
                    // After the first three lengths, a 2-bit count gives how many following
                    // lengths are zero. An iSpecial of -1 never matches.
                    if (i == iSpecial)
                    {
                        c = GetBits(2);
                        while (--c >= 0 && i < NPT)
                        {
                            _ptLen[i++] = 0;
                        }
                    }
                }
                while (i < nn)
                {
                    _ptLen[i++] = 0;
                }
                MakeTable(nn, _ptLen, 8, _ptTable);
            }
        }

        /// <summary>
        /// Reads the literal/length code lengths, each sent through the code built by the first
        /// ReadPtLen.
        /// </summary>
        private void ReadCLen()
        {
            int n = GetBits(CBIT);
            // A zero count means one symbol fills the whole 4096-entry table.
            if (n == 0)
            {
                int c = GetBits(CBIT);
                for (int i = 0; i < NC; i++)
                {
                    _cLen[i] = 0;
                }
                for (int i = 0; i < 4096; i++)
                {
                    _cTable[i] = (ushort)c;
                }
            }
            else
            {
                int i = 0;
                while (i < n && i < NC)
                {
                    int c = _ptTable[_bitBuf >> (BITBUFSIZ - 8)];
                    if (c >= NT)
                    {
                        int mask = 1 << (BITBUFSIZ - 1 - 8);
                        do
                        {
                            c = ((_bitBuf & mask) != 0) ? _right[c] : _left[c];
                            mask >>= 1;
                        } while (c >= NT);
                    }
                    FillBuf(_ptLen[c]);
                    // Symbols 0, 1 and 2 encode runs of zero lengths: one zero, 3..18 zeros from 4
                    // bits, or 20..531 zeros from 9 bits. Any other symbol gives a length of c-2,
                    // up to 16.
                    if (c <= 2)
                    {
                        if (c == 0)
                            c = 1;
                        else if (c == 1)
                            c = GetBits(4) + 3;
                        else
                            c = GetBits(CBIT) + 20;
                        while (--c >= 0 && i < NC)
                        {
                            _cLen[i++] = 0;
                        }
                    }
                    else
                    {
                        _cLen[i++] = (byte)(c - 2);
                    }
                }
                while (i < NC)
                {
                    _cLen[i++] = 0;
                }
                MakeTable(NC, _cLen, 12, _cTable);
            }
        }

        private int DecodeC()
        {
            // At each block start, a 16-bit symbol count precedes the three code descriptions.
            // This order matters, because ReadCLen decodes with the table from the first ReadPtLen
            // before the position code replaces it.
            if (_blockSize == 0)
            {
                // _inPos runs ahead of the consumed bits by the 16-bit lookahead, so only reading
                // more than two bytes past the data counts as exhausted.
                if (_inPos > _inLen + 2)
                {
                    throw new InvalidDataException("End of data");
                }
                _blockSize = GetBits(16);
                ReadPtLen(NT, TBIT, 3);
                ReadCLen();
                ReadPtLen(NP, PBIT, -1);
            }
            _blockSize--;
            // The top 12 bits index the table. Values of NC or more are tree nodes, followed using
            // the bits after the twelfth.
            int j = _cTable[_bitBuf >> (BITBUFSIZ - 12)];
            if (j >= NC)
            {
                int mask = 1 << (BITBUFSIZ - 1 - 12);
                do
                {
                    j = ((_bitBuf & mask) != 0) ? _right[j] : _left[j];
                    mask >>= 1;
                } while (j >= NC);
            }
            // Only the real code length is consumed, not all 12 looked-up bits.
            FillBuf(_cLen[j]);
            return j;
        }

        private int DecodeP()
        {
            int j = _ptTable[_bitBuf >> (BITBUFSIZ - 8)];
            if (j >= NP)
            {
                int mask = 1 << (BITBUFSIZ - 1 - 8);
                do
                {
                    j = ((_bitBuf & mask) != 0) ? _right[j] : _left[j];
                    mask >>= 1;
                } while (j >= NP);
            }
            FillBuf(_ptLen[j]);
            // Code j above 0 is followed by j-1 extra bits, giving a distance from 2^(j-1) to
            // 2^j-1. For example, j=4 gives 8..15, and j=1 gives 1.
            if (j != 0)
            {
                j = (1 << (j - 1)) + GetBits(j - 1);
            }
            return j;
        }
        #endregion
    }
}
