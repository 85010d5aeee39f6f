/*
 * Parses a binary embroidery file: after checking a four-character signature it reads a
 * color-order table, maps each distinct color number through GetColorData into ColorList, then
 * walks a stream of variable-length stitch records from a fixed offset. Each record is decoded as
 * a stitch, jump, color change or end, positions are accumulated as absolute coordinates, and
 * points are grouped into clsStitchBlock objects that are appended to StitchBlockList at each
 * color change and at the end. Runs of jumps are merged into one move, and the bounding box is
 * collected with Y negated into MinXY and MaxXY. ReadFile returns the number of records read, or a
 * negative value on failure.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using CommonLib;

namespace WorkSystem
{
	public class PESFile : FileManager
	{
		/// <summary>
		/// Returns the count of decoded records including the end marker. It returns -1 if the
		/// first character peek fails (after a localized error box) or on any exception (after
		/// showing its message), and -2 if the signature does not match. Results are appended to
		/// the inherited lists and counters rather than returned.
		/// </summary>
		public override int ReadFile( string FileName )
		{
			// PESFile読み込み置き換え用
			#region [ PESFile読み込み ]
			FileStream Fs = null;
			int StitchNum = 0;
			int r = 0;
			int i;
			int x, y;
			int X_Pos = 0;
			int Y_Pos = 0;
			bool LastJump = false;
			CodeTypes LastCode = CodeTypes.ColorExchange;
			int JumpX = 0;
			int JumpY = 0;
			int MinX, MinY, MaxX, MaxY;
			// Color numbers in file order, one per color section, repeats included.
			List<byte> ColorOderNo = new List<byte>();
			// The same numbers with duplicates removed, in first-appearance order; a number's
			// position here is the ColorList index used as ColorId.
			List<byte> ColorOderNoTemp = new List<byte>();

			try {
				Fs = File.Open( FileName, FileMode.Open, FileAccess.Read );
				BinaryReader Reader = new BinaryReader( Fs );
				// 1行1針
				StitchNum = ( int )( Fs.Length - 512 ) / 3;

				// "#PES"
				if( Reader.PeekChar() < 1 ) {
					// PeekChar gives below 1 for an empty stream or a leading zero character; the
					// caption and text keep these English strings when no language is set or a
					// lookup returns an empty result.
					string ErrorText = "Error";
					string Message = "The file format is not available !!";
					if( Settings.curLanguage != null ) {
						string langErrorText = Settings.curLanguage.ApplyMessage( "MsgTip_Error" );
						ErrorText = ( langErrorText == "" ) ? ErrorText : langErrorText; langErrorText = Settings.curLanguage.ApplyMessage( "Msg_NoSupportFormat" );
						Message = ( langErrorText == "" ) ? Message : langErrorText;
					}
					MessageBox.Show( Message, ErrorText, MessageBoxButtons.OK, MessageBoxIcon.Error );
					Reader.Close();
					return -1;
				}
				// The signature must match exactly; this path returns -2 without a message box.
				if( System.Text.Encoding.Default.GetString( Reader.ReadBytes( 4 ) ) != "#PES" )
					return -2;

				string Version = System.Text.Encoding.Default.GetString( Reader.ReadBytes( 4 ) );
				int Version_int = 0;
				int.TryParse( Version, out Version_int );
				// PESFILEの始まるまでのバイト数
				int PESBlockCount = Reader.ReadInt32();
				// PESFILEが始まるバイトまで移動
				// "#PEC"
				Reader.BaseStream.Position = PESBlockCount + 48;
				// 色の数を取得し始めから最後までの色番号を取得する
				int ColorCount1 = Reader.ReadByte() + 1;
				ColorOderNo = new List<byte>();
				ColorOderNoTemp = new List<byte>();
				// Reads ColorCount1 one-byte color numbers right after the count byte; e.g. a
				// count byte of 2 means three entries follow.
				for( i = 0; i < ColorCount1; i++ ) {
					byte ByteBuf = Reader.ReadByte();
					ColorOderNo.Add( ByteBuf );
					bool HitFlag = false;
					// 既に格納された色番号か確認
					for( int j = 0; j < ColorOderNoTemp.Count; j++ ) {
						if( ColorOderNoTemp[ j ] == ByteBuf ) {
							HitFlag = true;
							break;
						}
					}
					if( !HitFlag ) {
						ColorOderNoTemp.Add( ByteBuf );
					}
				}
				// 色情報を色番号毎に格納
				for( i = 0; i < ColorOderNoTemp.Count; i++ ) {
					// GetColorData maps 1 to 64 to fixed entries and anything else to white, so an
					// unknown number still yields a ColorList entry.
					clsColorData ccd = GetColorData( ColorOderNoTemp[ i ] );
					ColorList.Add( ccd );
				}
				// "CEmbOne"
				Reader.BaseStream.Position = PESBlockCount + 520 + 8;
				// The byte after the stitch-data offset decides how many more bytes are skipped
				// before the first record: 10 after 0x80 or 0x0f, otherwise 3.
				byte ByteBuf1 = Reader.ReadByte();
				if( ByteBuf1 != 0x90 ) {
					if( ByteBuf1 == 0x80 || ByteBuf1 == 0x0f )
						Reader.BaseStream.Position = Reader.BaseStream.Position + 10;
					else
						Reader.BaseStream.Position = Reader.BaseStream.Position + 3;
				} else {
					Reader.BaseStream.Position = Reader.BaseStream.Position + 3;
				}

				// Counters and trackers are reset; from here ColorCount1 is the index into
				// ColorOderNo of the current color section, and i is the ColorList index of the
				// current color.
				StitchCount = 0;
				JumpCount = 0;
				StopCount = 0;
				UnknownCount = 0;
				i = 0;
				ColorCount1 = 0;
				StitchNum = 0;
				x = 0;
				y = 0;
				LastJump = false;
				LastCode = CodeTypes.End;
				JumpX = 0;
				JumpY = 0;
				// Sentinels that the first recorded position replaces.
				MinX = 999999;
				MinY = 999999;
				MaxX = -999999;
				MaxY = -999999;
				// The first block takes ColorList[0], which matches the first ColorOderNo entry
				// because ColorOderNoTemp keeps first-appearance order.
				clsStitchBlock sb = new clsStitchBlock();
				sb.BrandName = "";
				sb.ColorName = "";
				sb.ColorNo = "";
				sb.colorR = ColorList[ i ].R;
				sb.colorG = ColorList[ i ].G;
				sb.colorB = ColorList[ i ].B;
				sb.ColorId = i;
				// Ck1 stays true until the current block has a StartCoord; Ck2 is true only until
				// the first stitch of the whole file.
				bool Ck1 = true;
				bool Ck2 = true;
				bool endFlag = false;
				int Stitches = 0;
				// Each pass decodes one record of two to four bytes; the loop stops only on the
				// end record, and reading past the data throws, which the catch turns into -1.
				while( !endFlag ) {
					byte code1 = Reader.ReadByte();
					byte code2 = Reader.ReadByte();
					CodeTypes code;
					// 0xFF 0x00 ends the data; the offsets are zeroed so the end leaves the
					// position unchanged.
					if( code1 == 0xff && code2 == 0x00 ) {
						code = CodeTypes.End;
						x = 0;
						y = 0;
					} else if( code1 == 0xfe && code2 == 0xb0 ) {
						// A color change advances to the next ColorOderNo entry (the first change
						// uses entry 1, since entry 0 is the starting color) and sets i to that
						// number's position in ColorOderNoTemp, which the ColorExchange case below
						// uses for the new block.
						code = CodeTypes.ColorExchange;
						// 順番にしたがって色番号を取得する
						ColorCount1++;

						// 何番目の色が格納されているか確認
						for( int j = 0; j < ColorOderNoTemp.Count; j++ ) {
							if( ColorOderNoTemp[ j ] == ColorOderNo[ ColorCount1 ] ) {
								i = j;
								break;
							}
						}
						x = 0;
						y = 0;
						// A color change record carries one more byte, which is read and
						// discarded.
						Reader.ReadByte();
					} else {
						// A first byte with the top bit set starts a two-byte X: its low four bits
						// are the high part and the next byte the low part, with low bits 8 to 15
						// giving negative values. E.g. 0x81,0x10 gives 16 + 256 = 272, and
						// 0x8F,0xF0 gives 240 - 256 + 0 = -16.
						if( code1 > 0x7f ) {
							int temp = code1 & 0x0f;
							if( temp <= 0x07 ) {
								x = code2 + temp * 256;
							} else {
								x = code2 - 256 + ( temp - 0x0f ) * 256;
							}
							// code2 is replaced by the following byte, so the Y decoding and the
							// jump test below both see the first Y byte, not the second X byte.
							code2 = Reader.ReadByte();
						} else {
							// A one-byte X uses seven bits, with values above 0x3F wrapping
							// negative: 0x3F gives 63, 0x40 gives -64 and 0x7F gives -1.
							x = code1;
							if( x > 0x3f )
								x -= 0x80;
						}
						// Y follows the same two rules; a long Y reads one extra byte.
						if( code2 > 0x7f ) {
							byte code3 = Reader.ReadByte();
							int temp = code2 & 0x0f;
							if( temp <= 0x07 ) {
								y = code3 + temp * 256;
							} else {
								y = code3 - 256 + ( temp - 0x0f ) * 256;
							}
						} else {
							y = code2;
							if( y > 0x3f )
								y -= 0x80;
						}
						// The record is a jump only when both the X byte and the first Y byte
						// exceed 0x8F; any other offset is a stitch.
						if( code1 > 0x8f && code2 > 0x8f ) {
							code = CodeTypes.Jump;
						} else {
							code = CodeTypes.Stitch;
						}
					}
					// r counts every decoded record, including color changes and the end, and is
					// the success return value.
					r++;
					// Jump
					if( code == CodeTypes.Jump ) {
						// JumpCountInFile counts raw jump records, while JumpCount counts jumps as
						// they appear in the built path.
						JumpCountInFile++;
						// A run of jump records does not move the position or the bounds yet; its
						// offsets are summed in JumpX and JumpY. E.g. jumps of (10,0) then (5,-3)
						// leave JumpX 15 and JumpY -3.
						if( !LastJump ) {
							JumpX = x;
							JumpY = y;
							LastJump = true;
						}
						// 連続JumpコードならX,YをJump値に置き換える
						if( LastCode == CodeTypes.Jump ) {
							JumpX += x;
							JumpY += y;
						}
						LastCode = code;
					} else {
						// The first non-jump record after a run of jumps applies the summed move.
						// A following stitch with a nonzero offset has that offset folded into the
						// jump, so its point lands exactly where the move ends.
						if( code != CodeTypes.Jump && LastCode == CodeTypes.Jump ) {
							if( code == CodeTypes.Stitch ) {
								if( x != 0 || y != 0 ) {
									JumpX += x;
									JumpY += y;
									x = 0;
									y = 0;
								}
							}
							X_Pos += JumpX;
							Y_Pos += JumpY;
							// If the block has no start yet, the jump's end becomes StartCoord;
							// otherwise the move is recorded as a Jump point in the path.
							if( Ck1 ) {
								sb.StartCoord = new Point( X_Pos, Y_Pos );
								Ck1 = false;
							} else {
								clsStitchPoint sp2 = new clsStitchPoint( CodeTypes.Jump, X_Pos, Y_Pos );
								sb.StitchPath.Add( sp2 );
								JumpCount++;
							}
							LastJump = false;
						}
						X_Pos += x;
						Y_Pos += y;
						// A block whose first record is a plain stitch starts at that stitch's
						// position.
						if( Ck1 && code == CodeTypes.Stitch ) {
							sb.StartCoord = new Point( X_Pos, Y_Pos );
							Ck1 = false;
						}

						switch( code ) {
							// Stitch
							case CodeTypes.Stitch:
								Stitches++;
								clsStitchPoint sp3 = new clsStitchPoint( code, X_Pos, Y_Pos );
								sb.StitchPath.Add( sp3 );
								// 1stStitchCodeがJumpだった場合に追加
								if( Ck2 ) {
									// Counts one extra jump when the file's first stitch is away
									// from the origin; Ck2 is never set true again.
									if( X_Pos != 0 || Y_Pos != 0 )
										JumpCount++;
									Ck2 = false;
								}
								Ck1 = false;
								Ck2 = false;
								break;
							case CodeTypes.Jump:
								JumpCount++;
								break;
							// A color change closes the current block at the current position with
							// its stitch total and opens a new one in color i, chosen above;
							// Stitches restarts at zero, and Ck1 makes the next jump or stitch set
							// the new StartCoord.
							case CodeTypes.ColorExchange:
								JumpCount++;
								StitchCount += Stitches;
								sb.EndCoord = new Point( X_Pos, Y_Pos );
								sb.StitchNum = Stitches;
								StitchBlockList.Add( sb );
								sb = new clsStitchBlock();
								sb.BrandName = "";
								sb.ColorName = "";
								sb.ColorNo = "";
								sb.colorR = ColorList[ i ].R;
								sb.colorG = ColorList[ i ].G;
								sb.colorB = ColorList[ i ].B;
								sb.ColorId = i;
								Stitches = 0;
								Ck1 = true;
								break;
							case CodeTypes.End:
								// At the end the last block is added only if it has path points,
								// so a color change right before the end adds no empty block.
								if( sb.StitchPath.Count > 0 ) {
									StitchCount += Stitches;
									sb.EndCoord = new Point( X_Pos, Y_Pos );
									sb.StitchNum = Stitches;
									StitchBlockList.Add( sb );
								}
								break;
							case CodeTypes.Unknown:
								UnknownCount++;
								break;
						}
						// 次へ向けて数値を保持
						if( X_Pos > MaxX )
							MaxX = X_Pos;
						// Bounds are updated after every non-jump record with Y negated, so MinXY
						// and MaxXY are in flipped Y relative to the stored path points.
						if( X_Pos < MinX )
							MinX = X_Pos;
						if( -Y_Pos > MaxY )
							MaxY = -Y_Pos;
						if( -Y_Pos < MinY )
							MinY = -Y_Pos;
						// Setting LastCode for a non-jump record is what ends a jump run.
						LastCode = code;
						if( code == CodeTypes.End ) {
							endFlag = true;
							break;
						}
					}
				}
				MinXY = new Point( MinX, MinY );
				MaxXY = new Point( MaxX, MaxY );
				Fs.Close();
				return r;
			} catch( Exception Ex  ) {
				// Any failure, such as reading past the end of the stream, shows the exception
				// text and returns -1.
				MessageBox.Show( "Exception:" + Ex.Message, "PES.ReadFile Error" );
				if( Fs != null )
					Fs.Close();
				return -1;
			}
			#endregion
		}

		/// <summary>
		/// Maps a color number to a fixed thread color with brand, name and number; 1 to 64 have
		/// entries, and any other value gives white (255,255,255) with empty name and number. A new
		/// object is returned on each call.
		/// </summary>
		protected clsColorData GetColorData( int ColorIndex )
		{
			clsColorData CD = new clsColorData();
			CD.BrandName = "EMBROIDERY";
			switch( ColorIndex ) {
				case 1:
					CD.R = 14;
					CD.G = 31;
					CD.B = 124;
					CD.ColorName = "Prussian Blue";
					CD.ColorNo = "007";
					break;
				case 2:
					CD.R = 10;
					CD.G = 85;
					CD.B = 163;
					CD.ColorName = "Blue";
					CD.ColorNo = "405";
					break;
				case 3:
					CD.R = 0;
					CD.G = 135;
					CD.B = 119;
					CD.ColorName = "Teal Green";
					CD.ColorNo = "534";
					break;
				case 4:
					CD.R = 75;
					CD.G = 107;
					CD.B = 175;
					CD.ColorName = "Corn Flower Blue";
					CD.ColorNo = "070";
					break;
				case 5:
					CD.R = 237;
					CD.G = 23;
					CD.B = 31;
					CD.ColorName = "Red";
					CD.ColorNo = "800";
					break;
				case 6:
					CD.R = 209;
					CD.G = 92;
					CD.B = 0;
					CD.ColorName = "Reddish Brown";
					CD.ColorNo = "337";
					break;
				case 7:
					CD.R = 145;
					CD.G = 54;
					CD.B = 151;
					CD.ColorName = "Magenta";
					CD.ColorNo = "620";
					break;
				case 8:
					CD.R = 228;
					CD.G = 154;
					CD.B = 203;
					CD.ColorName = "Light Lilac";
					CD.ColorNo = "810";
					break;
				case 9:
					CD.R = 145;
					CD.G = 95;
					CD.B = 172;
					CD.ColorName = "Lilac";
					CD.ColorNo = "612";
					break;
				case 10:
					CD.R = 158;
					CD.G = 214;
					CD.B = 125;
					CD.ColorName = "Mint Green";
					CD.ColorNo = "502";
					break;
				case 11:
					CD.R = 232;
					CD.G = 169;
					CD.B = 0;
					CD.ColorName = "Deep Gold";
					CD.ColorNo = "214";
					break;
				case 12:
					CD.R = 254;
					CD.G = 186;
					CD.B = 53;
					CD.ColorName = "Orange";
					CD.ColorNo = "208";
					break;
				case 13:
					CD.R = 255;
					CD.G = 255;
					CD.B = 0;
					CD.ColorName = "Yellow";
					CD.ColorNo = "205";
					break;
				case 14:
					CD.R = 112;
					CD.G = 188;
					CD.B = 31;
					CD.ColorName = "Lime Green";
					CD.ColorNo = "513";
					break;
				case 15:
					CD.R = 186;
					CD.G = 152;
					CD.B = 0;
					CD.ColorName = "Brass";
					CD.ColorNo = "328";
					break;
				case 16:
					CD.R = 168;
					CD.G = 168;
					CD.B = 168;
					CD.ColorName = "Silver";
					CD.ColorNo = "005";
					break;
				case 17:
					CD.R = 125;
					CD.G = 111;
					CD.B = 0;
					CD.ColorName = "Russet Brown";
					CD.ColorNo = "330";
					break;
				case 18:
					CD.R = 255;
					CD.G = 255;
					CD.B = 179;
					CD.ColorName = "Cream Brown";
					CD.ColorNo = "010";
					break;
				case 19:
					CD.R = 79;
					CD.G = 85;
					CD.B = 86;
					CD.ColorName = "Pewter";
					CD.ColorNo = "704";
					break;
				case 20:
					CD.R = 0;
					CD.G = 0;
					CD.B = 0;
					CD.ColorName = "Black";
					CD.ColorNo = "900";
					break;
				case 21:
					CD.R = 11;
					CD.G = 61;
					CD.B = 145;
					CD.ColorName = "Ultramarine";
					CD.ColorNo = "406";
					break;
				case 22:
					CD.R = 119;
					CD.G = 1;
					CD.B = 118;
					CD.ColorName = "Royal Purple";
					CD.ColorNo = "869";
					break;
				case 23:
					CD.R = 41;
					CD.G = 49;
					CD.B = 51;
					CD.ColorName = "Dark Gray";
					CD.ColorNo = "707";
					break;
				case 24:
					CD.R = 42;
					CD.G = 19;
					CD.B = 1;
					CD.ColorName = "Dark Brown";
					CD.ColorNo = "058";
					break;
				case 25:
					CD.R = 246;
					CD.G = 74;
					CD.B = 138;
					CD.ColorName = "Deep Rose";
					CD.ColorNo = "086";
					break;
				case 26:
					CD.R = 178;
					CD.G = 118;
					CD.B = 36;
					CD.ColorName = "Light Brown";
					CD.ColorNo = "323";
					break;
				case 27:
					CD.R = 252;
					CD.G = 187;
					CD.B = 196;
					CD.ColorName = "Salmon Pink";
					CD.ColorNo = "079";
					break;
				case 28:
					CD.R = 254;
					CD.G = 55;
					CD.B = 15;
					CD.ColorName = "Vermilion";
					CD.ColorNo = "030";
					break;
				case 29:
					CD.R = 240;
					CD.G = 240;
					CD.B = 240;
					CD.ColorName = "White";
					CD.ColorNo = "001";
					break;
				case 30:
					CD.R = 106;
					CD.G = 28;
					CD.B = 138;
					CD.ColorName = "Violet";
					CD.ColorNo = "613";
					break;
				case 31:
					CD.R = 168;
					CD.G = 221;
					CD.B = 196;
					CD.ColorName = "Seacrest";
					CD.ColorNo = "542";
					break;
				case 32:
					CD.R = 37;
					CD.G = 132;
					CD.B = 187;
					CD.ColorName = "Sky Blue";
					CD.ColorNo = "019";
					break;
				case 33:
					CD.R = 254;
					CD.G = 179;
					CD.B = 67;
					CD.ColorName = "Pumpkin";
					CD.ColorNo = "126";
					break;
				case 34:
					CD.R = 255;
					CD.G = 240;
					CD.B = 141;
					CD.ColorName = "Cream Yellow";
					CD.ColorNo = "812";
					break;
				case 35:
					CD.R = 208;
					CD.G = 166;
					CD.B = 96;
					CD.ColorName = "Khaki";
					CD.ColorNo = "348";
					break;
				case 36:
					CD.R = 209;
					CD.G = 84;
					CD.B = 0;
					CD.ColorName = "Clay Brown";
					CD.ColorNo = "339";
					break;
				case 37:
					CD.R = 102;
					CD.G = 186;
					CD.B = 73;
					CD.ColorName = "Leaf Greenn";
					CD.ColorNo = "509";
					break;
				case 38:
					CD.R = 19;
					CD.G = 74;
					CD.B = 70;
					CD.ColorName = "Peacock Blue";
					CD.ColorNo = "415";
					break;
				case 39:
					CD.R = 135;
					CD.G = 135;
					CD.B = 135;
					CD.ColorName = "Gray";
					CD.ColorNo = "817";
					break;
				case 40:
					CD.R = 216;
					CD.G = 204;
					CD.B = 198;
					CD.ColorName = "Warm Gray";
					CD.ColorNo = "399";
					break;
				case 41:
					CD.R = 67;
					CD.G = 86;
					CD.B = 7;
					CD.ColorName = "Dark Olive";
					CD.ColorNo = "517";
					break;
				case 42:
					CD.R = 254;
					CD.G = 227;
					CD.B = 197;
					CD.ColorName = "Linen";
					CD.ColorNo = "307";
					break;
				case 43:
					CD.R = 249;
					CD.G = 147;
					CD.B = 188;
					CD.ColorName = "Pink";
					CD.ColorNo = "085";
					break;
				case 44:
					CD.R = 0;
					CD.G = 56;
					CD.B = 34;
					CD.ColorName = "Deep Green";
					CD.ColorNo = "808";
					break;
				case 45:
					CD.R = 178;
					CD.G = 175;
					CD.B = 212;
					CD.ColorName = "Lavender";
					CD.ColorNo = "804";
					break;
				case 46:
					CD.R = 104;
					CD.G = 106;
					CD.B = 176;
					CD.ColorName = "Wistaria Violet";
					CD.ColorNo = "607";
					break;
				case 47:
					CD.R = 239;
					CD.G = 227;
					CD.B = 185;
					CD.ColorName = "Beige";
					CD.ColorNo = "843";
					break;
				case 48:
					CD.R = 247;
					CD.G = 56;
					CD.B = 102;
					CD.ColorName = "Carmine";
					CD.ColorNo = "807";
					break;
				case 49:
					CD.R = 181;
					CD.G = 76;
					CD.B = 100;
					CD.ColorName = "Amber Red";
					CD.ColorNo = "333";
					break;
				case 50:
					CD.R = 19;
					CD.G = 43;
					CD.B = 26;
					CD.ColorName = "Olive Green";
					CD.ColorNo = "519";
					break;
				case 51:
					CD.R = 199;
					CD.G = 1;
					CD.B = 86;
					CD.ColorName = "Dark Fuchsia";
					CD.ColorNo = "107";
					break;
				case 52:
					CD.R = 254;
					CD.G = 158;
					CD.B = 50;
					CD.ColorName = "Tangerine";
					CD.ColorNo = "209";
					break;
				case 53:
					CD.R = 168;
					CD.G = 222;
					CD.B = 235;
					CD.ColorName = "Light Blue";
					CD.ColorNo = "017";
					break;
				case 54:
					CD.R = 0;
					CD.G = 103;
					CD.B = 26;
					CD.ColorName = "Emerald Green";
					CD.ColorNo = "507";
					break;
				case 55:
					CD.R = 78;
					CD.G = 41;
					CD.B = 144;
					CD.ColorName = "Purple";
					CD.ColorNo = "614";
					break;
				case 56:
					CD.R = 47;
					CD.G = 126;
					CD.B = 32;
					CD.ColorName = "Moss Green";
					CD.ColorNo = "515";
					break;
				case 57:
					CD.R = 253;
					CD.G = 217;
					CD.B = 222;
					CD.ColorName = "Fresh Pink";
					CD.ColorNo = "124";
					break;
				case 58:
					CD.R = 255;
					CD.G = 217;
					CD.B = 17;
					CD.ColorName = "Harvest Gold";
					CD.ColorNo = "206";
					break;
				case 59:
					CD.R = 9;
					CD.G = 91;
					CD.B = 166;
					CD.ColorName = "Electric Blue";
					CD.ColorNo = "420";
					break;
				case 60:
					CD.R = 240;
					CD.G = 249;
					CD.B = 112;
					CD.ColorName = "Lemon Yellow";
					CD.ColorNo = "202";
					break;
				case 61:
					CD.R = 227;
					CD.G = 243;
					CD.B = 91;
					CD.ColorName = "Fresh Green";
					CD.ColorNo = "027";
					break;
				case 62:
					CD.R = 255;
					CD.G = 200;
					CD.B = 100;
					// Entries 62 to 64 have a number but an empty name.
					CD.ColorName = "";
					CD.ColorNo = "100";
					break;
				case 63:
					CD.R = 255;
					CD.G = 200;
					CD.B = 150;
					CD.ColorName = "";
					CD.ColorNo = "101";
					break;
				case 64:
					CD.R = 255;
					CD.G = 200;
					CD.B = 200;
					CD.ColorName = "";
					CD.ColorNo = "102";
					break;
				default:
					CD.R = 255;
					CD.G = 255;
					CD.B = 255;
					CD.ColorName = "";
					CD.ColorNo = "";
					break;

			}
			return CD;
		}
	}
}
