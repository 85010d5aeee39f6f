/*
 * Reads and writes DST embroidery files, which have a 512-byte text header of "KEY:value" entries
 * ended by carriage returns, followed by 3-byte stitch records. ReadFile first parses the header
 * for the colour count and the extents. It then walks the records, decoding each record's
 * balanced-ternary displacement into absolute coordinates and grouping stitches into one
 * clsStitchBlock per colour in StitchBlockList, with totals kept in the shared counter members.
 * WriteFile rebuilds the header from MaxXY, MinXY and the block list, and splits any displacement
 * larger than 121 units into several records. Decoder, Encoder and IntToArray convert between
 * three bytes and five signed trits per axis, and DecodeCode classifies the third byte.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using CommonLib;
using TextProcess;
using PicStitch;

namespace WorkSystem
{
    /// <summary>
    /// ReadFile fills StitchBlockList, ColorList, MaxXY, MinXY and the counters, and WriteFile
    /// serialises those same members, so a write emits whatever those members hold at that moment.
    /// </summary>
    public class DSTFile : FileManager
    {
        /// <summary>
        /// Header label for the next write. Only WriteFile(string) sets it, so calling
        /// WriteFile(Stream) directly reuses the previous name, or leaves the label positions as
        /// spaces when none was set.
        /// </summary>
        string _outFileName = "";

        /// <summary>
        /// Returns the record count computed from the file length, not the number of records read
        /// before END. Returns -1 when the first byte peeks below 1 or when any step throws.
        /// </summary>
        public override int ReadFile(string FileName)
        {
            int Size = 0;
	        byte x1, x2, x3;
	        int xx, yy;
	        CodeTypes Code;
            int hLayerCnt = 0;
            int hCoordX = 0;
            int hCoordY = 0;
            int hZeroYIdx = 0;
            int hLayerNo;
            int i, j;
            string Str = "";
            string StrBuf = "";
            byte[] HeadBuf;
            byte[] Bufs;

            clsColorData ColorData;
	
	        CodeTypes OldCode;
	        int ColorNo = 0;
	        bool bFirstJump = false;

            int hCount = 0;
            clsStitchBlock newblock;
            bool isFirstBlock;
            bool isEmptyBlock;
            int hSubStitchCount = 0;
            FileStream fs = null;

            try
            {
                //------面バッファオープン------
                fs = File.Open(FileName, FileMode.Open, FileAccess.Read);
                BinaryReader br = new BinaryReader(fs);

                // Each record is three bytes after the 512-byte header; a 1,112-byte file gives
                // (1112 - 512) / 3 = 200 records.
                Size = (int)(fs.Length - 512) / 3;
                //------ファイル情報読み込み------
                if (br.PeekChar() < 1)
                {
                    string Err = "Error";
                    string errMsg = "The file is reading error !";
                    // The localised title and text replace the English defaults only when the
                    // lookup returns a non-empty string.
                    if (Settings.curLanguage != null) {
                        string buf = Settings.curLanguage.ApplyMessage("MsgTip_Error");
                        Err = buf == "" ? Err : buf;
                        buf = Settings.curLanguage.ApplyMessage("Msg_ReadFileErr");
                        errMsg = buf == "" ? errMsg : buf;
                    }
                    MessageBox.Show(errMsg,Err,MessageBoxButtons.OK,MessageBoxIcon.Error);
                    br.Close();
                    return -1;
                }

                HeadBuf = br.ReadBytes(512);

                Bufs = new byte[2];
                byte[] strBytes = new byte[512];
                for (j = 0; j < 512; j++)
                {
                    // Each ':' marks an entry: the two bytes before it form the key, and the value
                    // runs from after the colon to the next carriage return (13).
                    if (HeadBuf[j] == ':')
                    {
                        Bufs[0] = HeadBuf[j - 2];
                        Bufs[1] = HeadBuf[j - 1];
                        Str = Encoding.Default.GetString(Bufs);
                        i = j + 1;
                        j++;
                        for (; j < 512; j++)
                        {
                            if (HeadBuf[j] == 13)
                            {
                                if (HeadBuf[j] == ':')
                                    j -= 2;
                                // Copies the value together with its terminating CR, which
                                // GetHeadVariable needs to cut the string. strBytes is reused
                                // across entries, so bytes after the CR can be left over from a
                                // longer earlier value, and that cut discards them.
                                for (int k = 0; k <= j - i; k++)
                                    strBytes[k] = HeadBuf[i + k];
                                // A false result (keys such as AX or PD, or a conversion error)
                                // skips this entry; the outer loop then resumes scanning after the
                                // CR.
                                if (!GetHeadVariable(Str, strBytes, ref StrBuf))
                                    break;
                                switch (Str)
                                {
                                    case "CO":
                                        // The header holds one less than the number of colours, so
                                        // CO:3 creates four colour entries. A non-numeric value
                                        // makes int.Parse throw, and ReadFile returns -1.
                                        hLayerCnt = int.Parse(StrBuf) + 1;
                                        break;
                                    case "+X":
                                        MaxXY.X = int.Parse(StrBuf);
                                        break;
                                    case "-X":
                                        // Minimums are stored unsigned in the header and negated
                                        // here, so -X:120 gives MinXY.X = -120.
                                        MinXY.X = -int.Parse(StrBuf);
                                        break;
                                    case "+Y":
                                        MaxXY.Y = int.Parse(StrBuf);
                                        break;
                                    case "-Y":
                                        MinXY.Y = -int.Parse(StrBuf);
                                        break;
                                }
                                break;
                            }
                        }
                    }
                }

                //------層数分カラーデータ設定------
                for (hLayerNo = 1; hLayerNo <= hLayerCnt; hLayerNo++)
                {
                    // Layer numbers passed to GetColorData start at 1, while ColorList indexes
                    // start at 0.
                    ColorData = GetColorData(hLayerNo);
                    ColorList.Add(ColorData);
                }

                //------縫い数初期化------
                StitchCount = 0;
                JumpCount = 0;
                StopCount = 0;
                UnknownCount = 0;
                JumpCountInFile = 0;

                hCoordX = 0;
                hCoordY = 0;
                hSubStitchCount = 0;
	            bFirstJump = false;
	            OldCode = CodeTypes.END;
                // The first block takes colour 0, so ColorList must already hold an entry. If the
                // header had no CO entry, the loop above added none.
                newblock = new clsStitchBlock();
                newblock.colorR = ColorList[ColorNo].R;
                newblock.colorG = ColorList[ColorNo].G;
                newblock.colorB = ColorList[ColorNo].B;
                newblock.ColorId = ColorNo;
                isFirstBlock = true;
                isEmptyBlock = true;
                hCount = 0;

                //------縫いパス数繰り返し------
                for (i = 0; i < Size; i++)
                {
                    x1 = br.ReadByte();
                    x2 = br.ReadByte();
                    x3 = br.ReadByte();
                    Decoder(x1, x2, x3, out xx, out yy);
                    Code = DecodeCode(x3);

                    // Consecutive MOVE records are not stored one by one. Their displacements are
                    // summed into hSubStitchCount (X) and hZeroYIdx (Y) and applied as a single
                    // jump when the run ends; moves (121,0) then (50,-20) accumulate to (171,-20).
                    if (Code == CodeTypes.MOVE)
                    {
                        JumpCountInFile++;
                        // The first move of a run seeds the sums. OldCode is not MOVE at that
                        // point, so the add below does not count it twice.
                        if (!bFirstJump)
                        {
                            hZeroYIdx = yy;
                            hSubStitchCount = xx;
                            bFirstJump = true;
                        }
                        if (OldCode == CodeTypes.MOVE)
                        {
                            hZeroYIdx += yy;
                            hSubStitchCount += xx;
                        }
                        OldCode = Code;
                        continue;
                    }

                    // The first non-MOVE record after a run of moves closes that run.
                    if (Code != CodeTypes.MOVE && OldCode == CodeTypes.MOVE)
                    {
                        //ダミーデータ削除
                        if (Code == CodeTypes.STITCH)
                        {
                            if (xx != 0 || yy != 0)
                            {
                                hZeroYIdx += yy;
                                hSubStitchCount += xx;
                                xx = 0;
                                yy = 0;
                            }
                        }
                        //始点のダミーデータ削除
                        hCoordX += hSubStitchCount;
                        // File Y displacements are subtracted everywhere, so stored Y grows in the
                        // opposite direction to file Y; a jump of +20 in Y lowers hCoordY by 20.
                        hCoordY -= hZeroYIdx;
                        //レイヤー始点
                        if (isFirstBlock) {
                            newblock.StartCoord = new Point(hCoordX, hCoordY);
                            isFirstBlock = false;
                        } else {
                            clsStitchPoint p = new clsStitchPoint(CodeTypes.MOVE, (float)hCoordX, (float)hCoordY);
                            newblock.StitchPath.Add(p);
                            JumpCount++;
                        }
                        bFirstJump = false;

                    }

                    // Every record's own displacement is applied here, including those of
                    // COLOR_CHG and END records.
                    hCoordX += xx;
                    hCoordY -= yy;
                    // A block not opened by a jump run starts at the position of its first stitch.
                    if (isFirstBlock && Code==CodeTypes.STITCH) {
                        newblock.StartCoord = new Point(hCoordX, hCoordY);
                        isFirstBlock = false;
                    }

                    //レイヤー動作データリストに格納開始
                    switch (Code)
                    {
                        case CodeTypes.STITCH:
                            hCount++;
                            clsStitchPoint s = new clsStitchPoint(Code, hCoordX, hCoordY);
                            newblock.StitchPath.Add(s);
                            // isEmptyBlock is set true only before the loop, so this implied jump
                            // from the origin is counted at most once, for the file's first
                            // stitch.
                            if (isEmptyBlock) {
                                //開始位置のジャンプ
                                if (hCoordX != 0 || hCoordY != 0)
                                    JumpCount++;
                            }
                            isEmptyBlock = false;
                            isFirstBlock = false;
                            break;
                        case CodeTypes.MOVE:
                            JumpCount++;
                            break;
                        // Closes the current block and opens the next one. ColorList must hold an
                        // entry at the new ColorNo, so a file with more colour changes than CO
                        // announced throws here and ReadFile returns -1.
                        case CodeTypes.COLOR_CHG:
                            JumpCount++;
                            ColorNo++;
                            
                            StitchCount += hCount;
                            // EndCoord is the position after the colour-change record's own
                            // displacement has been applied.
                            newblock.EndCoord = new Point(hCoordX, hCoordY);
                            newblock.StitchNum = hCount;
                            StitchBlockList.Add(newblock);

                            newblock = new clsStitchBlock();
                            newblock.colorR = ColorList[ColorNo].R;
                            newblock.colorG = ColorList[ColorNo].G;
                            newblock.colorB = ColorList[ColorNo].B;
                            newblock.ColorId = ColorNo;
                            hCount = 0;
                            // Resetting isFirstBlock lets the next jump run or stitch set the new
                            // block's StartCoord.
                            isFirstBlock = true;
                            break;
                        case CodeTypes.END:
                            // A block with no points, such as one opened by a colour change
                            // directly before END, is not added.
                            if (newblock.StitchPath.Count > 0)
                            {
                                StitchCount += hCount;
                                newblock.EndCoord = new Point(hCoordX, hCoordY);
                                newblock.StitchNum = hCount;
                                StitchBlockList.Add(newblock);
                            }
                            break;
                        case CodeTypes.UNKNOWN:
                            UnknownCount++;
                            break;
                    }
                    OldCode = Code;
                    // Reading stops at END even if the length-derived count has records left.
                    if (Code == CodeTypes.END)
                        break;
                }


                fs.Close();

                //------使用色数格納------
                int c7 = ColorList.Count - StitchBlockList.Count;
                if (c7 > 0)
                    ColorList.RemoveRange(ColorList.Count - c7, c7);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Exception:" + ex.Message,"DST.ReadFile Error");
                if (fs != null)
                {
                    fs.Close();
                }

                return -1;
            }

            return Size;
        }

        public override int WriteFile(string FilePath)
        {
            // The file name without its extension becomes the label written into the header. A
            // name with no dot (index -1) is used whole.
            FileInfo fi = new System.IO.FileInfo(FilePath);
            int length = fi.Name.LastIndexOf('.');
            _outFileName = length < 0 ? fi.Name : fi.Name.Substring(0, length);
            // FileMode.Create replaces any existing file. The result is the stream overload's
            // record count, or -1.
            FileStream fs = new System.IO.FileStream(FilePath, System.IO.FileMode.Create);
            int Size = WriteFile(fs);
            fs.Close();
            return Size;
        }
        /// <summary>
        /// The body is built in writeBuff first because the header's ST field needs the final
        /// record count; the header is written after the loop, followed by the body. Returns the
        /// record count including END, or -1 after closing the stream. On success the stream is
        /// left open for the caller.
        /// </summary>
        public override int WriteFile(Stream stream)
        {
            int Size = 0;
            byte[] buff;

            List<byte> writeBuff;
            PointF coordOld;
            PointF dst;
            PointF w;

            CodeTypes Code;
            int DeltaX;
            int DeltaY;
            int DeltaX2;
            int DeltaY2;
            int w1;
            int w2;

            byte c;
            byte y1;
            byte y2;
            byte y3;
            byte Byte3;

            try
            {
                writeBuff = new List<byte>();

                coordOld = new PointF(0, 0);
                dst = new PointF(0, 0);
                w = new PointF(0, 0);

                //ファイル出力
                BinaryWriter sw = new BinaryWriter(stream);

                byte[] hBufDST = new byte[512];

                //ヘッダ部出力(前半)
                for (int j = 0; j < 512; j++)
                {
                    // Space filling leaves unused positions, and the unused left columns of
                    // right-aligned numbers, as spaces.
                    hBufDST[j] = (byte)0x20;
                }
                hBufDST[0] = Convert.ToByte('L');
                hBufDST[1] = Convert.ToByte('A');
                hBufDST[2] = Convert.ToByte(':');
                buff = Encoding.Default.GetBytes(_outFileName);
                // The label occupies positions 3..18, so names longer than 16 bytes are truncated.
                for (int i = 3, j = 0; i < 19 && j < buff.Length; i++, j++)
                {
                    hBufDST[i] = buff[j];
                }
                // This CR ends the ST field, whose digits at 20..29 are filled after the loop.
                hBufDST[30] = 0x0d;

                hBufDST[31] = Convert.ToByte('C');
                hBufDST[32] = Convert.ToByte('O');
                hBufDST[33] = Convert.ToByte(':');
                // This is the inverse of ReadFile's +1: three blocks write "2".
                int layerCount = StitchBlockList.Count - 1;
                buff = Encoding.Default.GetBytes(layerCount.ToString());
                // Numbers are right-aligned by copying from their last character backward until
                // the field's first column. Characters that do not fit are lost from the left.
                for (int i = 36, j = buff.Length - 1; i >= 34 && j >= 0; i--, j--)
                {
                    hBufDST[i] = buff[j];
                }
                hBufDST[37] = 0x0d;

                hBufDST[38] = Convert.ToByte('+');
                hBufDST[39] = Convert.ToByte('X');
                hBufDST[40] = Convert.ToByte(':');
                buff = Encoding.Default.GetBytes(MaxXY.X.ToString());
                // MaxXY.X = 250 puts '2', '5' and '0' at 43, 44 and 45, leaving 41 and 42 as
                // spaces.
                for (int i = 45, j = buff.Length - 1; i >= 41 && j >= 0; i--, j--)
                {
                    hBufDST[i] = buff[j];
                }
                hBufDST[46] = 0x0d;

                hBufDST[47] = Convert.ToByte('-');
                hBufDST[48] = Convert.ToByte('X');
                hBufDST[49] = Convert.ToByte(':');
                // The minimum is written without its sign, mirroring the negation in ReadFile:
                // -120 is written as "120".
                buff = Encoding.Default.GetBytes(Math.Abs(MinXY.X).ToString());
                for (int i = 54, j = buff.Length - 1; i >= 50 && j >= 0; i--, j--)
                {
                    hBufDST[i] = buff[j];
                }
                hBufDST[55] = 0x0d;

                hBufDST[56] = Convert.ToByte('+');
                hBufDST[57] = Convert.ToByte('Y');
                hBufDST[58] = Convert.ToByte(':');
                buff = Encoding.Default.GetBytes(MaxXY.Y.ToString());
                for (int i = 63, j = buff.Length - 1; i >= 59 && j >= 0; i--, j--)
                {
                    hBufDST[i] = buff[j];
                }
                hBufDST[64] = 0x0d;

                hBufDST[65] = Convert.ToByte('-');
                hBufDST[66] = Convert.ToByte('Y');
                hBufDST[67] = Convert.ToByte(':');
                buff = Encoding.Default.GetBytes(Math.Abs(MinXY.Y).ToString());
                for (int i = 72, j = buff.Length - 1; i >= 68 && j >= 0; i--, j--)
                {
                    hBufDST[i] = buff[j];
                }
                hBufDST[73] = 0x0d;

                // AX and AY repeat the +X and +Y values with an explicit '+'.
                hBufDST[74] = Convert.ToByte('A');
                hBufDST[75] = Convert.ToByte('X');
                hBufDST[76] = Convert.ToByte(':');
                hBufDST[77] = Convert.ToByte('+');
                buff = Encoding.Default.GetBytes(MaxXY.X.ToString());
                for (int i = 82, j = buff.Length - 1; i >= 78 && j >= 0; i--, j--)
                {
                    hBufDST[i] = buff[j];
                }
                hBufDST[83] = 0x0d;

                hBufDST[84] = Convert.ToByte('A');
                hBufDST[85] = Convert.ToByte('Y');
                hBufDST[86] = Convert.ToByte(':');
                hBufDST[87] = Convert.ToByte('+');
                buff = Encoding.Default.GetBytes(MaxXY.Y.ToString());
                for (int i = 92, j = buff.Length - 1; i >= 88 && j >= 0; i--, j--)
                {
                    hBufDST[i] = buff[j];
                }
                hBufDST[93] = 0x0d;

                // MX and MY are always written as "+" with a single "0" in the last column.
                hBufDST[94] = Convert.ToByte('M');
                hBufDST[95] = Convert.ToByte('X');
                hBufDST[96] = Convert.ToByte(':');
                hBufDST[97] = Convert.ToByte('+');
                buff = new byte[1]{Convert.ToByte('0')};
                for (int i = 102, j = buff.Length - 1; i >= 98 && j >= 0; i--, j--)
                {
                    hBufDST[i] = buff[j];
                }
                hBufDST[103] = 0x0d;

                hBufDST[104] = Convert.ToByte('M');
                hBufDST[105] = Convert.ToByte('Y');
                hBufDST[106] = Convert.ToByte(':');
                hBufDST[107] = Convert.ToByte('+');
                buff = new byte[1] { Convert.ToByte('0') };
                for (int i = 112, j = buff.Length - 1; i >= 108 && j >= 0; i--, j--)
                {
                    hBufDST[i] = buff[j];
                }
                hBufDST[113] = 0x0d;

                hBufDST[114] = Convert.ToByte('P');
                hBufDST[115] = Convert.ToByte('D');
                hBufDST[116] = Convert.ToByte(':');
                buff = new byte[1] { Convert.ToByte('0') };
                // PD is written as six asterisks. ASCII SUB (0x1a) follows the final CR.
                for (int i = 117; i <= 122; i++)
                {
                    hBufDST[i] = (byte)'*';
                }
                hBufDST[123] = 0x0d;
                hBufDST[124] = 0x1a;


                //------縫いパス数繰り返し------
                for (int stitchcount = 0; stitchcount < StitchBlockList.Count; stitchcount++)
                {
                    clsStitchBlock block = StitchBlockList[stitchcount];
                    int relativeMoveX = 0;
                    int relativeMoveY = 0;
                    coordOld = block.StartCoord;
                    // The first block is reached by a jump from the origin to its StartCoord.
                    if (stitchcount == 0)
                    {
                        if ((int)coordOld.X != 0 || (int)coordOld.Y != 0)
                        {
                            relativeMoveX = (int)coordOld.X;
                            relativeMoveY = (int)coordOld.Y;
                        }
                    }
                    else
                    {
                        //色変更情報
                        Code = CodeTypes.COLOR_CHG;
                        c = 0;
                        y1 = 0;
                        if (Encoder(Code, c, y1, out Byte3, out y2, out y3))
                        {
                            writeBuff.Add(Byte3);
                            writeBuff.Add(y2);
                            writeBuff.Add(y3);
                            Size++;
                        }
                        //始点移動
                        coordOld = dst;
                        dst.X = (int)block.StartCoord.X - (int)coordOld.X;
                        dst.Y = (int)block.StartCoord.Y - (int)coordOld.Y;
                        relativeMoveX = (int)dst.X;
                        relativeMoveY = (int)dst.Y;

                    }
                    // A zero move emits no record.
                    if (relativeMoveX != 0 || relativeMoveY != 0)
                    {
                        Code = CodeTypes.MOVE;
                        DeltaX = Math.Abs(relativeMoveX);
                        DeltaY = Math.Abs(relativeMoveY);
                        // Moves beyond 121 on an axis are split. For (300,150): chunk (121,
                        // 121*150/300 = 60) leaves (179,90); chunk (121, 121*90/179 = 60) leaves
                        // (58,30), which is emitted last, so the totals stay 300 and 150.
                        while (DeltaX > 121 || DeltaY > 121)
                        {
                            DeltaX2 = DeltaX;
                            DeltaY2 = DeltaY;

                            // The larger axis is clamped to 121 and the other is scaled from the
                            // full deltas with integer division. For (100,300) the Y clamp gives X
                            // = 121*100/300 = 40.
                            while (DeltaX2 > 121 || DeltaY2 > 121)
                            {
                                if (DeltaX2 > 121)
                                {
                                    DeltaX2 = 121;
                                    DeltaY2 = DeltaX2 * DeltaY / DeltaX;
                                }
                                if (DeltaY2 > 121)
                                {
                                    DeltaY2 = 121;
                                    DeltaX2 = DeltaY2 * DeltaX / DeltaY;
                                }
                            }

                            // Splitting works on magnitudes, so the original signs are restored
                            // before encoding.
                            if (relativeMoveX < 0)
                                w1 = -DeltaX2;
                            else
                                w1 = DeltaX2;

                            if (relativeMoveY < 0)
                                w2 = -DeltaY2;
                            else
                                w2 = DeltaY2;

                            if (Encoder(Code, w1, w2, out Byte3, out y2, out y3))
                            {
                                writeBuff.Add(Byte3);
                                writeBuff.Add(y2);
                                writeBuff.Add(y3);
                                Size++;
                            }

                            DeltaX -= DeltaX2;
                            DeltaY -= DeltaY2;

                        }

                        // After the loop both remainders are at most 121, so they fit in one final
                        // record.
                        if (relativeMoveX < 0)
                            w1 = -DeltaX;
                        else
                            w1 = DeltaX;

                        if (relativeMoveY < 0)
                            w2 = -DeltaY;
                        else
                            w2 = DeltaY;

                        if (Encoder(Code, w1, w2, out Byte3, out y2, out y3))
                        {
                            writeBuff.Add(Byte3);
                            writeBuff.Add(y2);
                            writeBuff.Add(y3);
                            Size++;
                        }
                    }
                    //座標値記憶
                    coordOld = dst;
                    // The first point's delta is measured from the block's StartCoord.
                    dst = block.StartCoord;
                    //レイヤ情報
                    for (int i = 0; i < block.StitchPath.Count; i++)
                    {
                        clsStitchPoint p = block.StitchPath[i];
                        Code = p.Code;
                        coordOld = dst;
                        dst.X = p.Pt.X;
                        dst.Y = p.Pt.Y;

                        // Coordinates are truncated to int before differencing: going from
                        // (10.7,5) to (20.2,5) gives 20 - 10 = 10.
                        w.X = (int)dst.X - (int)coordOld.X;
                        w.Y = (int)dst.Y - (int)coordOld.Y;
                        relativeMoveX = (int)w.X;
                        relativeMoveY = (int)w.Y;

                        DeltaX = Math.Abs(relativeMoveX);
                        DeltaY = Math.Abs(relativeMoveY);

                        while (DeltaX > 121 || DeltaY > 121)
                        {
                            DeltaX2 = DeltaX;
                            DeltaY2 = DeltaY;

                            while (DeltaX2 > 121 || DeltaY2 > 121)
                            {
                                if (DeltaX2 > 121)
                                {
                                    DeltaX2 = 121;
                                    DeltaY2 = DeltaX2 * DeltaY / DeltaX;
                                }
                                if (DeltaY2 > 121)
                                {
                                    DeltaY2 = 121;
                                    DeltaX2 = DeltaY2 * DeltaX / DeltaY;
                                }
                            }

                            if (relativeMoveX < 0)
                                w1 = -DeltaX2;
                            else
                                w1 = DeltaX2;

                            if (relativeMoveY < 0)
                                w2 = -DeltaY2;
                            else
                                w2 = DeltaY2;

                            if (Encoder(Code, w1, w2, out Byte3, out y2, out y3))
                            {
                                writeBuff.Add(Byte3);
                                writeBuff.Add(y2);
                                writeBuff.Add(y3);
                                Size++;
                            }

                            DeltaX -= DeltaX2;
                            DeltaY -= DeltaY2;

                        }

                        if (relativeMoveX < 0)
                            w1 = -DeltaX;
                        else
                            w1 = DeltaX;

                        if (relativeMoveY < 0)
                            w2 = -DeltaY;
                        else
                            w2 = DeltaY;

                        if (Encoder(Code, w1, w2, out Byte3, out y2, out y3))
                        {
                            writeBuff.Add(Byte3);
                            writeBuff.Add(y2);
                            writeBuff.Add(y3);
                            Size++;
                        }
                    }
                }

                //終端情報
                Code = CodeTypes.END;
                c = 0;
                y1 = 0;
                // Encoder overrides the third byte with 0xF3 for END, and the zero displacement
                // leaves the first two bytes zero.
                if (Encoder(Code, c, y1, out Byte3, out y2, out y3))
                {
                    writeBuff.Add(Byte3);
                    writeBuff.Add(y2);
                    writeBuff.Add(y3);
                    Size++;
                }

                // This CR ends the label field, which spans 3..18.
                hBufDST[19] = (byte)0x0d;

                hBufDST[20] = Convert.ToByte('S');
                hBufDST[21] = Convert.ToByte('T');
                hBufDST[22] = Convert.ToByte(':');
                // ST holds the number of records written, including END; a Size of 1205 puts its
                // digits at 26..29.
                buff = Encoding.Default.GetBytes(Size.ToString());
                for (int i = 29, j = buff.Length - 1; i >= 23 && j >= 0; i--, j--)
                {
                    hBufDST[i] = buff[j];
                }


                sw.Write(hBufDST);
                sw.Write(writeBuff.ToArray());
            }
            catch (Exception ex)
            {
                MessageBox.Show("Exception:" + ex.Message,"DST.WriteFile Error");
                if (stream != null)
                {
                    stream.Close();
                }

                return -1;
            }

            return Size;
        }

        CodeTypes DecodeCode(byte b2)
        {
            // 0xF3 is tested first because 0xF3 & 0xC3 is 0xC3, which would otherwise classify it
            // as a colour change.
            if (b2 == 0xF3)
                return CodeTypes.END;

	        // The mask keeps bits 0, 1, 6 and 7, and both low bits must be set; for example, 0x43
	        // masks to 0x43 and is UNKNOWN.
	        switch(b2 & 0xC3)
	        {
		    case 0x03:
			    return CodeTypes.STITCH;

		    case 0x83:
			    return CodeTypes.MOVE;

		    case 0xC3:
			    return CodeTypes.COLOR_CHG;

		    default:
			    return CodeTypes.UNKNOWN;
	        }
        }

        /// <summary>
        /// Each axis uses five bit pairs with weights 1, 3, 9, 27 and 81, one bit of each pair
        /// adding and the other subtracting, which gives a range of -121..121. With b0 = 0x01, b1 =
        /// 0x04 and b2 = 0x03, dx = 1 + 27 = 28 and dy = 0. If both bits of a pair are set, they
        /// cancel.
        /// </summary>
        void Decoder(byte b0, byte b1, byte b2, out int dx, out int dy)
        {
	        dx = 0;
	        dy = 0;

	        dx = dx + GetBit(b2,2) * 81;
	        dx = dx + GetBit(b2,3) * -81;
	        dx = dx + GetBit(b1,2) * 27;
	        dx = dx + GetBit(b1,3) * -27;
	        dx = dx + GetBit(b0,2) * 9;
	        dx = dx + GetBit(b0,3) * -9;
	        dx = dx + GetBit(b1,0) * 3;
	        dx = dx + GetBit(b1,1) * -3;
	        dx = dx + GetBit(b0,0) * 1;
	        dx = dx + GetBit(b0,1) * -1;

	        dy = dy + GetBit(b2,5) * 81;
	        dy = dy + GetBit(b2,4) * -81;
	        dy = dy + GetBit(b1,5) * 27;
	        dy = dy + GetBit(b1,4) * -27;
	        dy = dy + GetBit(b0,5) * 9;
	        dy = dy + GetBit(b0,4) * -9;
	        dy = dy + GetBit(b1,7) * 3;
	        dy = dy + GetBit(b1,6) * -3;
	        dy = dy + GetBit(b0,7) * 1;
	        dy = dy + GetBit(b0,6) * -1;

        }

        /// <summary>
        /// Sets the same bit positions that Decoder reads, so decoding a result returns dx and dy.
        /// Both values must lie within -121..121, which is why the write loops split larger moves
        /// first. The method always returns true.
        /// </summary>
        bool Encoder(CodeTypes code, int dx, int dy, out byte b0, out byte b1, out byte b2)
        {
            byte cb0 = 0;
            byte cb1 = 0;
            byte cb2 = 0;
            int i=0;
	        int[] x = IntToArray(dx);
            int[] y = IntToArray(dy);

	        // dx = 5 gives trits [-1,-1,1,0,0], so cb0 gains 0x02 (-1) and 0x04 (+9) and cb1 gains
	        // 0x02 (-3); decoding this gives 9 - 1 - 3 = 5.
	        if(x[i] == -1)
		        cb0 += 0x02;
	        else if(x[i] == 1)
		        cb0 += 0x01;

	        i++;
	        if(x[i] == -1)
		        cb1 += 0x02;
	        else if(x[i] == 1)
		        cb1 += 0x01;
	
	        i++;
	        if(x[i] == -1)
		        cb0 += 0x08;
	        else if(x[i] == 1)
		        cb0 += 0x04;

	        i++;
	        if(x[i] == -1)
	            cb1 += 0x08;
	        else if(x[i] == 1)
		        cb1 += 0x04;

	        i++;
	        if(x[i] == -1)
		        cb2 += 0x08;
	        else if(x[i] == 1)
		        cb2 += 0x04;

            i=0;
	        if(y[i] == -1)
		        cb0 += 0x40;
	        else if(y[i] == 1)
		        cb0 += 0x80;

	        i++;
	        if(y[i] == -1)
		        cb1 += 0x40;
	        else if(y[i] == 1)
		        cb1 += 0x80;

	        i++;
	        if(y[i] == -1)
		        cb0 += 0x10;
	        else if(y[i] == 1)
		        cb0 += 0x20;

	        i++;
	        if(y[i] == -1)
		        cb1 += 0x10;
	        else if(y[i] == 1)
		        cb1 += 0x20;

	        i++;
	        if(y[i] == -1)
		        cb2 += 0x10;
	        else if(y[i] == 1)
		        cb2 += 0x20;

	        // Displacement bits in b2 occupy only bits 2..5, so adding the code bits acts like OR.
	        // END replaces the whole byte, which discards any displacement. Codes not listed leave
	        // the low bits clear, and such a record decodes as UNKNOWN.
	        switch(code)
	        {
            case CodeTypes.STITCH:
                cb2 += 0x03;
                break;
            case CodeTypes.JUMP:    // MOVE has the same value
                cb2 += (byte)0x83;
                break;
            case CodeTypes.COLOR_CHG:
                cb2 += 0xC3;
                break;
            case CodeTypes.END:
                cb2 = 0xF3;
                break;
	        }

            b0 = cb0;
            b1 = cb1;
            b2 = cb2;
	        return true;
        }

        /// <summary>
        /// Returns balanced-ternary trits of the value, least significant first, each -1, 0 or 1.
        /// </summary>
        int[] IntToArray(int value)
        {

            int hCnt=0;
            int[] y = new int[5] { 0, 0, 0, 0, 0 };
            int v = Math.Abs(value);
            // Adding 121 (every base-3 digit 1) lets each base-3 digit minus 1 be the balanced
            // trit. For 5: v = 126 gives digits 0, 0, 2, 1 and then 1, so the trits are
            // [-1,-1,1,0,0].
            v += 121;
	        for(;v>3;v/=3)
	        {
                y[hCnt] = (v % 3) - 1;
		        hCnt++;
	        }

	        // For magnitudes up to 121, v is 1 or 2 after four divisions, so the top trit is 0 or
	        // 1.
	        y[4] = v - 1;

	        // Negating every trit negates the value, so -5 becomes [1,1,-1,0,0].
	        if(value < 0)
	        {
                for (int hCntSub = 0; hCntSub < 5; hCntSub++)
			        y[hCntSub] *= -1;
	        }

            return y;
        }

        int GetBit(byte b, int pos)
        {
            // Returns 1 when the bit at pos is set, otherwise 0.
            return (((b) >> (pos)) & 1);
        }

        /// <summary>
        /// For numeric and text keys, the value is decoded, cut at the first CR and stripped of
        /// spaces, so "  250\r" becomes "250". Returns false for keys ReadFile does not use.
        /// </summary>
        bool GetHeadVariable(string sVarName, byte[] ValBytes, ref string sVal)
        {
            try
            {
                string sVar = sVarName.ToUpper();
                switch (sVar)
                {
                    case "LA":
                        sVal = Encoding.Default.GetString(ValBytes);
                        sVal = sVal.Substring(0, sVal.IndexOf("\r"));
                        sVal = sVal.Replace(" ", "");
                        break;
                    case "ST":
                        sVal = Encoding.Default.GetString(ValBytes);
                        sVal = sVal.Substring(0, sVal.IndexOf("\r"));
                        sVal = sVal.Replace(" ", "");
                        break;
                    case "CO":
                        sVal = Encoding.Default.GetString(ValBytes);
                        sVal = sVal.Substring(0, sVal.IndexOf("\r"));
                        sVal = sVal.Replace(" ", "");
                        break;
                    case "+X":
                        sVal = Encoding.Default.GetString(ValBytes);
                        sVal = sVal.Substring(0, sVal.IndexOf("\r"));
                        sVal = sVal.Replace(" ", "");
                        break;
                    case "-X":
                        sVal = Encoding.Default.GetString(ValBytes);
                        sVal = sVal.Substring(0, sVal.IndexOf("\r"));
                        sVal = sVal.Replace(" ", "");
                        break;
                    case "+Y":
                        sVal = Encoding.Default.GetString(ValBytes);
                        sVal = sVal.Substring(0, sVal.IndexOf("\r"));
                        sVal = sVal.Replace(" ", "");
                        break;
                    case "-Y":
                        sVal = Encoding.Default.GetString(ValBytes);
                        sVal = sVal.Substring(0, sVal.IndexOf("\r"));
                        sVal = sVal.Replace(" ", "");
                        break;
                    // Builds an "R:..,G:..,B.." text from the first six value bytes, combining
                    // each pair as first*16 + second. ReadFile does not act on this key.
                    case "TC":
                        int r = System.Convert.ToByte(ValBytes[0]) * 16 + System.Convert.ToByte(ValBytes[1]);
                        int g = System.Convert.ToByte(ValBytes[2]) * 16 + System.Convert.ToByte(ValBytes[3]);
                        int b = System.Convert.ToByte(ValBytes[4]) * 16 + System.Convert.ToByte(ValBytes[5]);
                        sVal = "R:" + r + ",G:" + g + ",B" + b;
                        break;
                    case "AX":
                    case "AY":
                    case "MX":
                    case "MY":
                    case "PD":
                    case "AU":
                    case "CP":
                    default:
                        return false;
                }
                return true;
            }
            catch(Exception ex)
            {
                MessageBox.Show("Exception:" + ex.Message, "DST.SetVariable Error");
                return false;
            }
        }

    }
}
