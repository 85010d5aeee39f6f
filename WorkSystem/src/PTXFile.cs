/*
 * Reads a text file of comma-terminated integers into one black clsStitchBlock and renders the
 * loaded data to a bitmap. ReadFile picks one of three coordinate modes from the first Abs, Rel or
 * Relx keyword in the file, parses each line into PointList, copies the points into the block's
 * path and records the bounds in MinXY and MaxXY. DrawStitchBitmap scales those bounds to fit the
 * requested size and draws filled regions, the stitch path and dots on white.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using CommonLib;

namespace WorkSystem
{
	/// <summary>
	/// 機械から出力されるPTXです
	/// WorkSystemでの使用用途として表示するのに不要なデータは削除し、必要データ行のみに整形します。
	/// </summary>
	public class PTXFile : FileManager
	{
		/// <summary>
		/// Points in file order with Y already negated; cleared at the start of each ReadFile.
		/// </summary>
		List<PointF> PointList = new List<PointF>();


		/// <summary>
		/// Returns the number of points, or -1 when no mode keyword is found, no line yields a
		/// point, or any exception occurs (for example a value outside the Int16 range).
		/// </summary>
		public override int ReadFile( string FileName )
		{
			StreamReader reader = null;

			try {
				// PointFのリストを初期化
				PointList.Clear();
				// ファイルをオープン
				reader = new StreamReader( FileName );

				// 文字列を読み行っていく
				string strBuffer;

				PointF PointBuffer = new PointF();
				int RelXBufferValue = 0;
				// 先頭行に書かれている、相対値ポイントデータがどれであるかを送ります。
				// 相対値記述がありえる場合にも対応できるようにしてます。
				System.Text.RegularExpressions.Regex regex = new Regex( "(Abs)|(Relx)|(Rel)", System.Text.RegularExpressions.RegexOptions.Compiled | RegexOptions.IgnoreCase | RegexOptions.Singleline );
				// The whole text is searched and the first match decides the mode; Relx is listed
				// before Rel so it isn't matched as Rel. The matched text keeps its case and is
				// compared ignoring case below.
				System.Text.RegularExpressions.MatchCollection match_m = regex.Matches( reader.ReadToEnd() );
				if( 0 == match_m.Count ) {
					return -1;
				}

				string EasyParam = match_m[ 0 ].Value;
				// Rewinds so the lines can be read again after ReadToEnd.
				reader.BaseStream.Position = 0;
				while( ( strBuffer = reader.ReadLine() ) != null ) {
					// 格納ファイルは0~3の数であるが、10以上の数値の場合、
					// ^\-は-を含んで表示されますので、注意してください。
					// 数字以外が0を含み無駄な列がある場合がありますので、それを除く
					System.Text.RegularExpressions.Regex regex_Numb = new Regex( @"(\d+[,])|(-\d+[,])", System.Text.RegularExpressions.RegexOptions.Compiled | RegexOptions.IgnoreCase | RegexOptions.Singleline );
					// Only a number followed by a comma counts, optionally with a leading minus:
					// '10,-20,' gives two tokens, while '10,-20' gives one.
					System.Text.RegularExpressions.MatchCollection match_Numb = regex_Numb.Matches( strBuffer );
					if( 0 == match_Numb.Count ) {
						continue;
					}
					// Lines with an odd number of tokens are skipped.
					if( 0 != match_Numb.Count % 2 ) {
						continue;
					}
					// Abs takes every pair on the line: the first value negated is Y and the
					// second is X, so '10,-20,' adds (X -20, Y -10).
					if( 0 == string.Compare( EasyParam, "Abs", StringComparison.CurrentCultureIgnoreCase ) ) {
						// 経路整理
						for( int i = 0; i < match_Numb.Count; i = i + 2 ) {
							PointBuffer.Y = -( Convert.ToInt16( match_Numb[ i ].Value.Replace( ",", "" ) ) );
							PointBuffer.X = ( Convert.ToInt16( match_Numb[ ( i + 1 ) ].Value.Replace( ",", "" ) ) );
							PointList.Add( PointBuffer );
						}
						continue;
					} else if( 0 == string.Compare( EasyParam, "Rel", StringComparison.CurrentCultureIgnoreCase ) ) {
						// Rel uses only the first pair: Y comes from the first value, and X is the
						// previous point's X plus the previous line's second value; the first
						// point has X 0. E.g. lines '5,3,' and '6,4,' give (0,-5) then (3,-6).
						if( 0 == PointList.Count ) {
							PointBuffer.Y = -( Convert.ToInt16( match_Numb[ 0 ].Value.Replace( ",", "" ) ) );
							PointBuffer.X = 0;
							RelXBufferValue = Convert.ToInt16( match_Numb[ 1 ].Value.Replace( ",", "" ) );
							PointList.Add( PointBuffer );
						} else {
							PointBuffer.Y = -( Convert.ToInt16( match_Numb[ 0 ].Value.Replace( ",", "" ) ) );
							PointBuffer.X = ( PointList[ PointList.Count - 1 ].X + RelXBufferValue );
							RelXBufferValue = Convert.ToInt16( match_Numb[ 1 ].Value.Replace( ",", "" ) );
							PointList.Add( PointBuffer );
						}
					} else if( 0 == string.Compare( EasyParam, "Relx", StringComparison.CurrentCultureIgnoreCase ) ) {
						// Relx also uses only the first pair but adds each line's own second value
						// to a running X total: the same lines give (3,-5) then (7,-6).
						if( 0 == PointList.Count ) {
							PointBuffer.Y = -( Convert.ToInt16( match_Numb[ 0 ].Value.Replace( ",", "" ) ) );
							PointBuffer.X = ( Convert.ToInt16( match_Numb[ 1 ].Value.Replace( ",", "" ) ) );
							RelXBufferValue = (int)PointBuffer.X;
							PointList.Add( PointBuffer );
						} else {
							PointBuffer.Y = -( Convert.ToInt16( match_Numb[ 0 ].Value.Replace( ",", "" ) ) );
							PointBuffer.X = ( Convert.ToInt16( match_Numb[ 1 ].Value.Replace( ",", "" ) ) + RelXBufferValue );
							RelXBufferValue = (int)PointBuffer.X;
							PointList.Add( PointBuffer );
						}

					} else {
						continue;
					}
				}
				reader.Close();

				// 読み込んだデータをWorkSystemに伝える形に代入
				clsStitchBlock stitchBlock = new clsStitchBlock();

				if( 0 < PointList.Count ) {
					// 最大値、最小値の取得変数を宣言
					float MinX = 999999;
					float MinY = 999999;
					float MaxX = -999999;
					float MaxY = -999999;
					// 経路保持
					for( int i = 0; i < PointList.Count; i++ ) {
						PointF Pf1 = PointList[ i ];
						clsStitchPoint sp1 = new clsStitchPoint( Pf1 );
						stitchBlock.StitchPath.Add( sp1 );
						// 最大値取得
						if( Pf1.X < MinX ) {
							MinX = Pf1.X;
						}
						if( Pf1.Y < MinY ) {
							MinY = Pf1.Y;
						}
						if( Pf1.X > MaxX ) {
							MaxX = Pf1.X;
						}
						if( Pf1.Y > MaxY ) {
							MaxY = Pf1.Y;
						}
					}

					// ブロック初期化
					stitchBlock.StartCoord = PointList[ 0 ];
					// All points go into one block with ColorId 0, matched by the single black
					// ColorList entry added below.
					stitchBlock.ColorId = 0;
					stitchBlock.StitchNum = PointList.Count;
					StitchBlockList.Add( stitchBlock );

					// 色の取得
					clsColorData ccd = new clsColorData();
					ccd.R = Color.Black.R;
					ccd.G = Color.Black.G;
					ccd.B = Color.Black.B;
					ColorList.Add( ccd );

					// 経路保持
					StitchCount = PointList.Count;
					// Stored points have Y negated, so negating the extremes puts the bounds back
					// in the file's own Y direction, the same relation PESFile keeps.
					MinXY = new System.Drawing.Point( (int)MinX, -(int)MaxY );
					MaxXY = new System.Drawing.Point( (int)MaxX, -(int)MinY );


				} else {
					return -1;
				}
			} catch {
				if( reader != null ) {
					reader.Close();
				}
				return -1;
			}
			return PointList.Count;
		}

		/// <summary>
		/// Returns a Width by Height bitmap, or null if drawing throws.
		/// </summary>
		public override Bitmap DrawStitchBitmap( int Width, int Height )
		{
			try {
				float scaleX = 1, scaleY = 1;
				float w = MaxXY.X - MinXY.X;
				float h = MaxXY.Y - MinXY.Y;
				// A zero extent becomes 1 so a single point or a straight line does not divide by
				// zero.
				if( w == 0 )
					w = 1;
				if( h == 0 )
					h = 1;
				// Ten pixels are reserved for margins, and the smaller of the two scales is used
				// for both axes so the shape keeps its proportions.
				if( w > 0 )
					scaleX = ( Width - 10 ) / w;
				if( scaleY > 0 )
					scaleY = ( Height - 10 ) / h;
				if( scaleY < scaleX )
					scaleX = scaleY;
				// The offset centers the bounds: with X bounds 0 to 100, Width 110 and scale 1, X
				// 0 maps to 5 and X 100 to 105. Y adds the bounds sum because drawn points carry
				// the opposite Y sign to the bounds.
				PointF pt_base = new PointF( ( Width - ( MaxXY.X + MinXY.X ) * scaleX ) * 0.5f, ( Height + ( MaxXY.Y + MinXY.Y ) * scaleX ) * 0.5f );

				Bitmap bmpOut = new Bitmap( Width, Height );
				Graphics gfx = Graphics.FromImage( bmpOut );
				gfx.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
				gfx.Clear( Color.White );

				PointF ptStart = new PointF( 0, 0 ), ptEnd = new PointF( 0, 0 );
				Pen pen = new Pen( Color.Black );
				SolidBrush brush = new SolidBrush( Color.White );

				// Each region is a list of outlines: the first gives the filled area and later
				// ones are cut out of it, then it is filled with the matching RegionColorList
				// color.
				for( int i = 0; i < RegionDataList.Count; i++ ) {
					System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
					Region reg = new Region();
					List<List<PointF>> lst = RegionDataList[ i ];
					for( int j = 0; j < lst.Count; j++ ) {
						path.Reset();
						List<PointF> lst2 = lst[ j ];
						PointF[] pts = new PointF[ lst2.Count ];
						for( int k = 0; k < lst2.Count; k++ ) {
							pts[ k ].X = lst2[ k ].X * scaleX + pt_base.X;
							pts[ k ].Y = lst2[ k ].Y * scaleX + pt_base.Y;
						}
						path.AddLines( pts );
						if( j == 0 )
							reg = new Region( path );
						else
							reg.Exclude( path );
					}
					brush = new SolidBrush( RegionColorList[ i ] );
					gfx.FillRegion( brush, reg );
					reg.Dispose();
					path.Dispose();
				}


				for( int i = 0; i < StitchBlockList.Count; i++ ) {
					clsStitchBlock sb = StitchBlockList[ i ];
					pen.Color = Color.FromArgb( 255, sb.colorR, sb.colorG, sb.colorB );
					for( int j = 0; j < sb.StitchPath.Count; j++ ) {
						clsStitchPoint sp = sb.StitchPath[ j ];
						// The first point of a block only sets the pen position; later points draw
						// from the previous point only when they are Stitch or FreeMove, otherwise
						// the pen just moves.
						if( j == 0 ) {
							ptStart.X = sp.Pt.X * scaleX + pt_base.X;
							ptStart.Y = sp.Pt.Y * scaleX + pt_base.Y;
							continue;
						}
						ptEnd.X = sp.Pt.X * scaleX + pt_base.X;
						ptEnd.Y = sp.Pt.Y * scaleX + pt_base.Y;
						if( sp.Code == CodeTypes.Stitch || sp.Code == CodeTypes.FreeMove )
							gfx.DrawLine( pen, ptStart, ptEnd );
						ptStart = ptEnd;
					}
				}
				for( int i = 0; i < DotList.Count; i++ ) {
					ptStart.X = DotList[ i ].X * scaleX + pt_base.X;
					ptStart.Y = DotList[ i ].Y * scaleX + pt_base.Y;
					// A dot without its own color reuses the brush's current color; each is a
					// 4-pixel circle centered on the point and outlined with the current pen.
					if( i < DotColorList.Count )
						brush.Color = DotColorList[ i ];
					gfx.FillEllipse(brush, ptStart.X - 2, ptStart.Y - 2, 4, 4);
					gfx.DrawEllipse(pen, ptStart.X - 2, ptStart.Y - 2, 4, 4 );
				}

				pen.Dispose();
				brush.Dispose();
				gfx.Dispose();

				return bmpOut;
			} catch {
				return null;
			}
		}
	}
}
