using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace WorkSystem
{
	/// <summary>
	/// The item in the Jigsaw
	/// </summary>
	public class clsJigsawItem
	{
		/// <summary>
		/// the item type in the Jigsaw
		/// </summary>
		public enum JigsawType
		{
			Vector = 0,
			Fabric = 1,
			Photo = 2,
			Stitch = 3,
			Color = 4
		}

		//-------------------- public member ----------------------
		/// <summary>
		/// the thumbnail image of the jigsaw item
		/// </summary>
		public Image ThumbnailImage = null;

		/// <summary>
		/// thumbnail width
		/// </summary>
		public int ThumbnailWidth = 100;

		/// <summary>
		/// thumbnail height
		/// </summary>
		public int ThumbnailHeight = 100;

		/// <summary>
		/// the image of the item
		/// </summary>
		public Image ItemImg;

		/// <summary>
		/// the object of the item
		/// </summary>
		public object ItemObj;

		/// <summary>
		/// it indicate the horizontal flipping of the item
		/// </summary>
		public bool bHFlip;

		/// <summary>
		/// it indicate the vertical flipping of the item
		/// </summary>
		public bool bVFlip;

		/// <summary>
		/// it indicate the index of the item on the board
		/// </summary>
		public int XIdx = -1;

		/// <summary>
		/// it indicate the index of the item on the board
		/// </summary>
		public int YIdx = -1;

		/// <summary>
		/// it indicate the seleciton of the item
		/// </summary>
		public bool bSelect;

		/// <summary>
		/// the color which represent the average color of the image
		/// </summary>
		public Color color_Avg = Color.White;

		/// <summary>
		/// the flag of skin color
		/// </summary>
		public bool bSkinColor;

		/// <summary>
		/// the value of Cr
		/// </summary>
		public float Cr;

		/// <summary>
		/// the value of Cb
		/// </summary>
		public float Cb;
		
		//-------------------- private member ----------------------

		/// <summary>
		/// the type of the work
		/// </summary>
		private JigsawType _ItemType = JigsawType.Photo;

		/// <summary>
		/// the name of the item
		/// </summary>
		private string _ItemFileName = "";

		/// <summary>
		/// the path name of the item
		/// </summary>
		private string _ItemFilePath = "";

		/// <summary>
		/// it indicate the file exist
		/// </summary>
		private bool _bFileExist = false;

		/// <summary>
		/// the web color name
		/// </summary>
		private string _WebColorName = "";

		/// <summary>
		/// the degree of rotation
		/// </summary>
		private int _RotateDegree;

		//-------------------- Properties ----------------------

		/// <summary>
		/// the type of the item
		/// </summary>
		public JigsawType ItemType
		{
			get { return _ItemType; }
		}

		/// <summary>
		/// the name of the item
		/// </summary>
		public string ItemFileName
		{
			get { return _ItemFileName; }
		}

		/// <summary>
		/// the path of the item
		/// </summary>
		public string ItemFilePath
		{
			get { return _ItemFilePath; }
		}

		/// <summary>
		/// thenit indicate the file exist
		/// </summary>
		public bool bFileExist
		{
			get { return _bFileExist; }
		}

		/// <summary>
		/// the web color name
		/// </summary>
		public string WebColorName
		{
			get { return _WebColorName; }
		}

		/// <summary>
		/// the degree of rotation
		/// </summary>
		public int RotateDegree
		{
			get { return _RotateDegree; }
			set
			{
				// Only the remainder modulo 4 is kept, so the value counts quarter turns, e.g. 5
				// becomes 1. A negative value is wrapped into 0 to 3, e.g. -1
				// becomes 3.
				value = ((value % 4) + 4) % 4;
				this._RotateDegree = value;
			}
		}

		/// <summary>
		/// create image
		/// </summary>
		/// <param name="Img"></param>
		/// <param name="ItemType"></param>
		/// <param name="obj"></param>
		/// <param name="ItemName"></param>
		public clsJigsawItem(Image Img, JigsawType ItemType, object obj, string ItemName)
		{
			this.ItemImg = Img;
			_ItemType = ItemType;
			ItemObj = obj;
			_ItemFileName = ItemName;
		}

		/// <summary>
		/// create color
		/// </summary>
		/// <param name="Img"></param>
		/// <param name="ItemType"></param>
		/// <param name="obj"></param>
		/// <param name="ItemName"></param>
		/// <param name="WebColorName"></param>
		public clsJigsawItem(Image Img, JigsawType ItemType, object obj, string ItemName, string WebColorName)
		{
			this.ItemImg = Img;
			_ItemType = ItemType;
			ItemObj = obj;
			_ItemFileName = ItemName;
			_WebColorName = WebColorName;
		}

		/// <summary>
		/// Image target
		/// </summary>
		/// <param name="Img"></param>
		/// <param name="FileName"></param>
		/// <param name="FilePath"></param>
		/// <param name="bAnalyzeImage"></param>
		public clsJigsawItem(Image Img, string FileName, string FilePath, bool bAnalyzeImage)
		{
			this.ItemImg = Img;
			_ItemFileName = FileName;
			_ItemFilePath = FilePath;

			if (bAnalyzeImage)
			{
				GetAvgHSV();
				// This runs after GetAvgHSV because the skin test reads color_Avg. With no image,
				// or a fully transparent one, the test runs on the default white.
				bSkinColor = CheckSkinColor(color_Avg, out Cr, out Cb);
			}
		}

		/// <summary>
		/// create item read from binary file reader
		/// </summary>
		/// <param name="reader"></param>
		public clsJigsawItem(BinaryReader reader)
		{
			// Fields that are missing from the stream keep their declared defaults, such as XIdx =
			// -1 and the type Photo.
			ReadItem(reader);
		}

		/// <summary>
		/// dipose
		/// </summary>
		public void Dispose()
		{
			if (ItemImg != null)
			{
				ItemImg.Dispose();
				ItemImg = null;
			}
			if (this.ThumbnailImage != null)
			{
				this.ThumbnailImage.Dispose();
				this.ThumbnailImage = null;
			}
		}

		/// <summary>
		/// 複製該項目
		/// </summary>
		/// <returns></returns>
		public clsJigsawItem Clone(bool bCloneIdx)
		{
			// Board positions are copied only on request. Otherwise the clone keeps -1, -1, the
			// same as an item not yet on the board.
			clsJigsawItem newItem = this.Clone();
			if (bCloneIdx)
			{
				newItem.XIdx = this.XIdx;
				newItem.YIdx = this.YIdx;
			}
			return newItem;
		}

		/// <summary>
		/// 複製該項目
		/// </summary>
		/// <returns></returns>
		public clsJigsawItem Clone()
		{
			// The clone shares the same ItemImg and ItemObj references, so disposing either item
			// also disposes the other's image. The thumbnail and the selection flag are not
			// carried over.
			clsJigsawItem newItem = new clsJigsawItem(ItemImg, this._ItemType, ItemObj, _ItemFileName, _WebColorName);
			newItem._ItemFilePath = _ItemFilePath;
			newItem.bHFlip = bHFlip;
			newItem.bVFlip = bVFlip;
			// This goes through the setter, so the value is reduced modulo 4 again.
			newItem.RotateDegree = _RotateDegree;
			newItem.bSkinColor = bSkinColor;
			newItem.color_Avg = color_Avg;
			newItem.Cr = Cr;
			newItem.Cb = Cb;
			return newItem;
		}

		/// <summary>
		/// convert to string
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			return _ItemFileName;
		}

		/// <summary>
		/// check if has same file name
		/// </summary>
		/// <param name="JigsawItem"></param>
		/// <returns></returns>
		public bool EqualsToName(clsJigsawItem JigsawItem)
		{
			if (JigsawItem == null) return false;
			// Identity is by file name only, so two library items that share a name count as the
			// same piece in the usage counts.
			return (this.ItemFileName == JigsawItem.ItemFileName);
		}
		/// <summary>
		/// 建立縮圖影像
		/// </summary>
		public void BuildThumbnailImage()
		{
			// The old thumbnail is disposed before the new one is built. ItemImg must not be null
			// here, and a zero width or height gives an infinite ratio.
			if (ThumbnailImage != null)
			{
				ThumbnailImage.Dispose();
			}

			float Ratio1 = (float)ThumbnailWidth / ItemImg.Width;
			float Ratio2 = (float)ThumbnailHeight / ItemImg.Height;
			// The smaller ratio is used so the whole image fits the box with its aspect kept. For
			// example, 400x200 into 100x100 gives 0.25, so the thumbnail is 100x50.
			if (Ratio2 < Ratio1) Ratio1 = Ratio2;

			ThumbnailImage =
				ItemImg.GetThumbnailImage((int)Math.Ceiling(ItemImg.Width * Ratio1),
				(int)Math.Ceiling(ItemImg.Height * Ratio1), null, (IntPtr)0);
		}

		/// <summary>
		/// 取得該旋轉/翻轉方式
		/// </summary>
		/// <returns></returns>
		public RotateFlipType GetRotateFlip()
		{
			RotateFlipType rt = RotateFlipType.RotateNoneFlipNone;

			// The flip flags are applied first, in the image's own frame, and then the quarter
			// turns. Both flips together equal a 180 degree turn, which is why combined cases move
			// by two steps, e.g. degree 1 with both flips gives Rotate270.
			if (RotateDegree == 0)
			{
				if (bHFlip && bVFlip)
				{
					rt = RotateFlipType.Rotate180FlipNone;
				}
				else if (bHFlip && !bVFlip)
				{
					rt = RotateFlipType.RotateNoneFlipX;
				}
				else if (!bHFlip && bVFlip)
				{
					// A vertical flip alone is expressed as a 180 degree turn plus a horizontal
					// flip, since RotateFlipType has no separate FlipY-only form at this level.
					rt = RotateFlipType.Rotate180FlipX;
				}
			}
			else if (RotateDegree == 1)
			{
				if (bHFlip && bVFlip)
				{
					rt = RotateFlipType.Rotate270FlipNone;
				}
				else if (bHFlip && !bVFlip)
				{
					rt = RotateFlipType.Rotate90FlipX;
				}
				else if (!bHFlip && bVFlip)
				{
					rt = RotateFlipType.Rotate270FlipX;
				}
				else
				{
					rt = RotateFlipType.Rotate90FlipNone;
				}
			}
			else if (RotateDegree == 2)
			{
				if (bHFlip && bVFlip)
				{
					rt = RotateFlipType.RotateNoneFlipNone;
				}
				else if (bHFlip && !bVFlip)
				{
					rt = RotateFlipType.Rotate180FlipX;
				}
				else if (!bHFlip && bVFlip)
				{
					rt = RotateFlipType.RotateNoneFlipX;
				}
				else
				{
					rt = RotateFlipType.Rotate180FlipNone;
				}
			}
			else
			{
				if (bHFlip && bVFlip)
				{
					rt = RotateFlipType.Rotate90FlipNone;
				}
				else if (bHFlip && !bVFlip)
				{
					rt = RotateFlipType.Rotate270FlipX;
				}
				else if (!bHFlip && bVFlip)
				{
					rt = RotateFlipType.Rotate90FlipX;
				}
				else
				{
					rt = RotateFlipType.Rotate270FlipNone;
				}
			}

			return rt;
		}

		//-------------- 以下用於存檔及讀檔 -------------------
		public void ReadItem(BinaryReader reader)
		{
			int ImgSize = 0;
			byte[] ImgBytes = new byte[0];

			string ReadLine = "";
			// The stream is tagged: each field is a name string followed by its value, ending with
			// "END". Fields can therefore come in any order and may be left out.
			while (ReadLine != "END")
			{
				ReadLine = reader.ReadString();
				switch (ReadLine)
				{
					case "FileName":
						this._ItemFileName = reader.ReadString();
						break;
					case "FilePath":
						this._ItemFilePath = reader.ReadString();
						break;
					case "XIdx":
						XIdx = reader.ReadInt32();
						break;
					case "YIdx":
						YIdx = reader.ReadInt32();
						break;
					case "bHFlip":
						this.bHFlip = reader.ReadBoolean();
						break;
					case "bVFlip":
						this.bVFlip = reader.ReadBoolean();
						break;
					case "ItemType":
						this._ItemType = (JigsawType)reader.ReadByte();
						break;
					case "WebColorName":
						this._WebColorName = reader.ReadString();
						break;
					case "RotateDegree":
						// This writes the backing field directly and bypasses the modulo 4 in the
						// setter, so a stored value is used exactly as it was read.
						this._RotateDegree = reader.ReadInt32();
						break;
					case "AvgColor":
						this.color_Avg = Color.FromArgb(reader.ReadInt32());
						break;
					case "bSkinColor":
						this.bSkinColor = reader.ReadBoolean();
						break;
					case "Cr":
						this.Cr = reader.ReadSingle();
						break;
					case "Cb":
						this.Cb = reader.ReadSingle();
						break;
					case "ItemImg":
						ImgSize = reader.ReadInt32();
						// The bytes are read even when decoding later fails, which keeps the
						// reader in step with the following tag.
						ImgBytes = reader.ReadBytes(ImgSize);
						if (ImgSize > 0)
						{
							try
							{
								MemoryStream ms = new MemoryStream(ImgBytes);
								Image tmpImg = Image.FromStream(ms);
								this.ItemImg = new Bitmap(tmpImg);
								tmpImg.Dispose();
								ms.Dispose();
							}
							catch { }
						}
						break;
					case "END":
						break;
					// An unknown tag stops reading at once, because its value size is unknown. The
					// stream is then left partway through this item.
					default:
						Console.Write("Unknown Code String:" + ReadLine + "(Read Item)\n");
						return;
				}//switch
			}//while
		}

		public void WriteItem(BinaryWriter writer, bool bRefItem)
		{
			writer.Write("FileName");
			writer.Write(_ItemFileName);
			writer.Write("FilePath");
			writer.Write(_ItemFilePath);
			writer.Write("XIdx");
			writer.Write(XIdx);
			writer.Write("YIdx");
			writer.Write(YIdx);
			writer.Write("bHFlip");
			writer.Write(bHFlip);
			writer.Write("bVFlip");
			writer.Write(bVFlip);
			writer.Write("ItemType");
			writer.Write((byte)_ItemType);
			writer.Write("WebColorName");
			writer.Write(_WebColorName);
			writer.Write("AvgColor");
			writer.Write(color_Avg.ToArgb());
			writer.Write("RotateDegree");
			writer.Write(_RotateDegree);
			writer.Write("bSkinColor");
			writer.Write(bSkinColor);
			writer.Write("Cr");
			writer.Write(Cr);
			writer.Write("Cb");
			writer.Write(Cb);

			// Reference items omit the image. On load, their ItemImg is taken from the matching
			// library item.
			if (bRefItem == false && ItemImg != null)
			{
				byte[] ImgBytes = new byte[0];
				MemoryStream strm = new MemoryStream();
				((Bitmap)ItemImg).Save(strm, ImageFormat.Png);
				ImgBytes = strm.ToArray();
				strm.Dispose();

				writer.Write("ItemImg");
				writer.Write(ImgBytes.Length);
				writer.Write(ImgBytes);
			}
			writer.Write("END");
		}

		/// <summary>
		/// 取得HSV上影像的平均色
		/// </summary>
		private void GetAvgHSV()
		{
			if (this.ItemImg == null) return;
			Bitmap img = (System.Drawing.Bitmap)this.ItemImg;

			int p = 0, a = 0, b = 0, c = 0;
			float cx = 1, cy = 1;
			// Large images are sampled on a grid of about 100 by 100 points. For example, 1000x500
			// uses a step of 10 by 5, giving 10000 samples. Images of 5000 pixels or fewer are
			// read pixel by pixel.
			if ((img.Width * img.Height) > 5000)
			{
				cx = img.Width / 100.0f;
				cy = img.Height / 100.0f;
			}

			for (float i = 0; i < img.Width; i += cx)
			{
				for (float j = 0; j < img.Height; j += cy)
				{
					System.Drawing.Color temp = img.GetPixel((int)i, (int)j);

					// Fully transparent pixels are skipped so that the empty areas of cut-out
					// shapes do not lighten the average.
					if (temp.A != 0)
					{
						p += (int)(temp.R);
						a += (int)(temp.G);
						b += (int)(temp.B);
						c++;
					}
				}//for
			}
			// With no opaque samples, color_Avg keeps its previous value, which is white by
			// default.
			if (c == 0) return;
			p = p / c;
			a = a / c;
			b = b / c;
			color_Avg = Color.FromArgb(p, a, b);
		}
		//透過Cr, Cb值判斷顏色是否為膚色
		private bool CheckSkinColor(Color color, out float Cr, out float Cb) 
		{ 
			// Gather RGB values from the color 
			int red = color.R;        //0~255
			int green = color.G;      //0~255
			int blue = color.B;       //0~255

			// These are the YCbCr chroma values, both offset by 128, so a neutral grey gives about
			// 128 for each.
			Cb = -0.148f * red - 0.291f * green + 0.439f * blue+128;
			Cr = 0.439f * red - 0.368f * green - 0.071f * blue+128;
			// The RGB rule must pass first: red must be dominant and bright enough, and the spread
			// must be over 15. Only then do the chroma ranges decide, and either range alone is
			// enough.
			if (red > 95 && green > 40 && blue > 20 && (Math.Max(Math.Max(red, green), blue) - Math.Min(Math.Min(red, green), blue) > 15) && red - green > 15 && red > green && red > blue) 
			{ 
				if ((Cr > 140 && Cr < 162) || (Cb > 105 && Cb < 130))  return true;   
			} 
			return false; 
		}//SkinColor 
	}//class
}//NS
