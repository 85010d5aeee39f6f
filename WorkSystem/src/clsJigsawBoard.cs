/*
 * Keeps a board of jigsaw items indexed [x, y] alongside a library of source items, and offers
 * lookups, bulk edits of selected cells, binary save and load, and nearest-colour searches over
 * the library. Each edit of selected cells returns clones of the cells' prior state and sets
 * IsChanged, which raises UsingListChanged unless the board is auto-collaged. Loading takes two
 * steps: ReadQuilt fills the fields, ReadItemList and ImgLibList, then SetReadItemsToBoard places
 * the read items once Board is non-null. Board items and library items are matched by
 * ItemFileName; file-path lookups use ItemFilePath.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using PicStitch;
using TextProcess;
using System.IO;

namespace WorkSystem
{
	/// <summary>
	/// 拼貼板
	/// </summary>
	public class clsJigsawBoard
	{
		//----------------- public member -----------------
		/// <summary>
		/// 行數
		/// </summary>
		public int ColumnCount = 8;
		/// <summary>
		/// 列數
		/// </summary>
		public int RowCount = 4;
		/// <summary>
		/// 網格長 (cm)
		/// </summary>
		public float GridWidth = 10;
		/// <summary>
		/// 網格高 (cm)
		/// </summary>
		public float GridHeight = 10;
		/// <summary>
		/// 模擬解析度(PixelPerGrid) * 10
		/// </summary>
		public int PixelPerGrid = 1;

		/// <summary>
		/// 布告版
		/// </summary>
		public clsJigsawItem[,] Board;
		/// <summary>
		/// Filled by the "BoardItemCt" section of ReadQuilt and held here until SetReadItemsToBoard
		/// copies matching entries onto Board.
		/// </summary>
		public List<clsJigsawItem> ReadItemList = new List<clsJigsawItem>();

		//基本材料清單
		public List<clsJigsawItem> ImgLibList = new List<clsJigsawItem>();
		public float ImgLibScale = 1;

		/// <summary>
		/// 當選取板上格子時,會自動去取對應的Jigsaw
		/// </summary>
		public clsJigsawItem PickJigsawItem
		{
			get
			{
				return SelJigsawItem;
			}
			set
			{
				SelJigsawItem = value;
				// The event passes the picked item as the sender, not the board, so handlers must
				// cast sender to clsJigsawItem; it also fires when the value is null.
				if (AfterPickItem != null)
				{
					AfterPickItem(SelJigsawItem, EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// 目前所使用的表格與數量清單
		/// </summary>
		public List<KeyValuePair<clsJigsawItem, List<Point>>> UsingList
		{
			get
			{
				// Groups occupied cells by ItemFileName. Each key is the first item met with that
				// name in scan order. For example, cells named A, B, A give [(A, [p1, p3]), (B,
				// [p2])]. Each cell searches the groups built so far.
				List<KeyValuePair<clsJigsawItem, List<Point>>> ImgUsingList = new List<KeyValuePair<clsJigsawItem, List<Point>>>();
				if (Board == null) return ImgUsingList;

				// This is a second reference to the same array, so nothing is copied and Board can
				// be changed through it.
				clsJigsawItem[,] cloneList = Board;
				int UBnd1 = cloneList.GetUpperBound(0);
				int UBnd2 = cloneList.GetUpperBound(1);

				for (int j = cloneList.GetLowerBound(0); j <= UBnd1; j++)
				{
					for (int i = cloneList.GetLowerBound(1); i <= UBnd2; i++)
					{
						clsJigsawItem curItem = cloneList[j, i];
						if (curItem != null)
						{
							// The point comes from the item's own XIdx and YIdx rather than the
							// loop indices j and i. The two agree when items are placed at [XIdx,
							// YIdx], as SetReadItemsToBoard does.
							Point FaPoint = new Point(curItem.XIdx, curItem.YIdx);

							bool bItemExist = false;
							foreach (KeyValuePair<clsJigsawItem, List<Point>> kvpair in ImgUsingList)
							{
								if (curItem.EqualsToName(kvpair.Key))
								{
									kvpair.Value.Add(FaPoint);
									bItemExist = true;
									break;
								}
							}

							if (bItemExist == false)
							{
								List<Point> PointList = new List<Point>();
								PointList.Add(FaPoint);
								ImgUsingList.Add(new KeyValuePair<clsJigsawItem, List<Point>>(curItem, PointList));
							}
						}//end if cloneList
					}
				}

				return ImgUsingList;
			}
		}

		/// <summary>
		/// 目前板上的拼貼項目清單
		/// </summary>
		public List<clsJigsawItem> BoardItemList
		{
			get
			{
				// Returns the occupied cells in array order as references to the board's own
				// items; WriteQuilt saves this list.
				List <clsJigsawItem> BoardItemList = new List<clsJigsawItem>();
				if (Board == null) return BoardItemList;

				clsJigsawItem[,] cloneList = Board;
				int UBnd1 = cloneList.GetUpperBound(0);
				int UBnd2 = cloneList.GetUpperBound(1);

				for (int j = cloneList.GetLowerBound(0); j <= UBnd1; j++)
				{
					for (int i = cloneList.GetLowerBound(1); i <= UBnd2; i++)
					{
						clsJigsawItem curItem = cloneList[j, i];
						if (curItem != null) BoardItemList.Add(curItem);
					}
				}

				return BoardItemList;
			}
		}

		/// <summary>
		/// 表格中的項目是否已被使用的數量發生改變
		/// 
		/// 當使用的數量發生改變時,表格中會自動更新至IsChanged=False,此時便根據Board中
		/// 的項目是否有被使用,來決定顏色顯示
		/// </summary>
		public bool IsChanged
		{
			get { return _IsChanged; }
			set
			{
				_IsChanged = value;
				// Fires on every set, including a set to false or to an unchanged value, but only
				// when Board exists and the board is not auto-collaged.
				if (Board != null && UsingListChanged != null && IsAutoCollaged == false) UsingListChanged(this, EventArgs.Empty);
			}
		}
		/// <summary>
		/// 是否為自動拼貼
		/// </summary>
		public bool IsAutoCollaged = false;
		private bool _IsChanged = false;

		/// <summary>
		/// 使用數量改變的事件
		/// </summary>
		public event EventHandler UsingListChanged;

		/// <summary>
		/// 選取Block後取得Jigsaw事件
		/// </summary>
		public event EventHandler AfterPickItem;

		/// <summary>
		/// The handler supplies the library item through the ref parameter. If it leaves it null,
		/// SetReadItemsToBoard drops the read item.
		/// </summary>
		public delegate void AskForEventHandler(clsJigsawBoard sender, clsJigsawItem BoardItem, ref clsJigsawItem LibItem);
		/// <summary>
		/// 索取參考用的Item
		/// </summary>
		public event AskForEventHandler RefToLibItem;

		//---------------------------------------------------

		/// <summary>
		/// 當前選定的項目
		/// </summary>
		public clsJigsawItem SelJigsawItem;

		public clsJigsawItem SelectItem;
		// 目標圖片
		public Image TargetImg;


		/// <summary>
		/// 釋放記憶體
		/// </summary>
		public void Dispose()
		{
			// Board cells are only released here, not disposed. Their ItemImg can be the same
			// object as a library item's image, because SetReadItemsToBoard copies the reference.
			Board = null;
			if (TargetImg != null)
			{
				TargetImg.Dispose();
				TargetImg = null;
			}
			foreach (clsJigsawItem item in ImgLibList)
			{
				item.Dispose();
			}
			ImgLibList.Clear();
		}

		/// <summary>
		/// 取得使用了幾格項目
		/// </summary>
		/// <returns></returns>
		public int GetItemCount()
		{
			// Board must be non-null here; unlike hasItem, there is no null check.
			int Ct = 0;
			clsJigsawItem[,] cloneList = Board;
			int UBnd1 = cloneList.GetUpperBound(0);
			int UBnd2 = cloneList.GetUpperBound(1);

			for (int j = cloneList.GetLowerBound(0); j <= UBnd1; j++)
			{
				for (int i = cloneList.GetLowerBound(1); i <= UBnd2; i++)
				{
					if (cloneList[j, i] != null) Ct++;
				}
			}
			return Ct;
		}

		/// <summary>
		/// 取得某項目的使用量
		/// </summary>
		/// <returns></returns>
		public int GetItemUsingCount(clsJigsawItem searchItem)
		{
			int Ct = 0;
			clsJigsawItem[,] cloneList = Board;
			int UBnd1 = cloneList.GetUpperBound(0);
			int UBnd2 = cloneList.GetUpperBound(1);

			for (int j = cloneList.GetLowerBound(0); j <= UBnd1; j++)
			{
				for (int i = cloneList.GetLowerBound(1); i <= UBnd2; i++)
				{
					clsJigsawItem curItem = cloneList[j, i];
					// Counts by ItemFileName, the same key UsingList groups by; searchItem must be
					// non-null.
					if (curItem != null && curItem.ItemFileName == searchItem.ItemFileName)
						Ct++;
				}
			}
			return Ct;
		}

		/// <summary>
		/// 取消所有選取項目
		/// </summary>
		public void SelectNone()
		{
			if (Board == null) return;
			clsJigsawItem[,] cloneList = Board;
			int UBnd1 = cloneList.GetUpperBound(0);
			int UBnd2 = cloneList.GetUpperBound(1);

			for (int j = cloneList.GetLowerBound(0); j <= UBnd1; j++)
			{
				for (int i = cloneList.GetLowerBound(1); i <= UBnd2; i++)
				{
					clsJigsawItem curItem = cloneList[j, i];
					if (curItem != null) curItem.bSelect = false;
				}
			}
		}

		/// <summary>
		/// 選取所有項目
		/// </summary>
		public void SelectAll()
		{
			// Board must be non-null here, whereas SelectNone returns early on null.
			clsJigsawItem[,] cloneList = Board;
			int UBnd1 = cloneList.GetUpperBound(0);
			int UBnd2 = cloneList.GetUpperBound(1);

			for (int j = cloneList.GetLowerBound(0); j <= UBnd1; j++)
			{
				for (int i = cloneList.GetLowerBound(1); i <= UBnd2; i++)
				{
					clsJigsawItem curItem = cloneList[j, i];
					if (curItem != null) curItem.bSelect = true;
				}
			}
		}

		/// <summary>
		/// 判斷是否有東西
		/// </summary>
		public bool hasItem()
		{
			// Stops at the first occupied cell, so it is cheaper than GetItemCount() > 0.
			if (Board == null) return false;

			clsJigsawItem[,] cloneList = Board;
			int UBnd1 = cloneList.GetUpperBound(0);
			int UBnd2 = cloneList.GetUpperBound(1);

			for (int j = cloneList.GetLowerBound(0); j <= UBnd1; j++)
			{
				for (int i = cloneList.GetLowerBound(1); i <= UBnd2; i++)
				{
					if (cloneList[j, i] != null)
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// 有選取項目
		/// </summary>
		/// <returns></returns>
		public bool hasSelection()
		{
			// Board must be non-null here.
			clsJigsawItem[,] cloneList = Board;
			int UBnd1 = cloneList.GetUpperBound(0);
			int UBnd2 = cloneList.GetUpperBound(1);

			for (int j = cloneList.GetLowerBound(0); j <= UBnd1; j++)
			{
				for (int i = cloneList.GetLowerBound(1); i <= UBnd2; i++)
				{
					clsJigsawItem curItem = cloneList[j, i];

					if (curItem != null && curItem.bSelect)
						return true;
				}
			}
			return false;
		}

		/// <summary>
		/// 清除掉被選取的全部項目
		/// </summary>
		/// <returns></returns>
		public List<clsJigsawItem> DeleteSelection()
		{
			List<clsJigsawItem> delList = new List<clsJigsawItem>();
			for (int i = 0; i < Board.GetLength(0); i++)
			{
				for (int j = 0; j < Board.GetLength(1); j++)
				{
					if (Board[i, j] != null && Board[i, j].bSelect)
					{
						// The clone keeps XIdx and YIdx and is taken before the cell is cleared,
						// so the caller gets back everything needed to put the item back in place.
						delList.Add(Board[i, j].Clone(true));
						Board[i, j] = null;
					}
				}
			}
			// Set only when something was removed, so no UsingListChanged is raised for an empty
			// selection.
			if (delList.Count > 0) IsChanged = true;
			return delList;
		}

		/// <summary>
		/// 水平或垂直翻轉之前的狀態
		/// </summary>
		/// <param name="FlipH"></param>
		/// <param name="FlipV"></param>
		/// <returns></returns>
		public List<clsJigsawItem> FlipSelections(bool FlipH, bool FlipV)
		{
			List<clsJigsawItem> flipList = new List<clsJigsawItem>();
			clsJigsawItem[,] cloneList = Board;
			int UBnd1 = cloneList.GetUpperBound(0);
			int UBnd2 = cloneList.GetUpperBound(1);

			for (int j = cloneList.GetLowerBound(0); j <= UBnd1; j++)
			{
				for (int i = cloneList.GetLowerBound(1); i <= UBnd2; i++)
				{
					clsJigsawItem curItem = cloneList[j, i];
					if (curItem != null && curItem.bSelect)
					{
						// Each clone is taken before the toggle, so the list holds the pre-flip
						// state. Flipping the same axis twice returns the cell to where it
						// started.
						flipList.Add(curItem.Clone(true));
						if (FlipH) curItem.bHFlip = !curItem.bHFlip;
						if (FlipV) curItem.bVFlip = !curItem.bVFlip;
					}
				}
			}
			if (flipList.Count > 0) IsChanged = true;
			return flipList;
		}

		/// <summary>
		///旋轉JigsawItem
		/// </summary>
		/// <returns></returns>
		public List<clsJigsawItem> RotateSelections()
		{
			List<clsJigsawItem> rotateList = new List<clsJigsawItem>();
			clsJigsawItem[,] cloneList = Board;
			int UBnd1 = cloneList.GetUpperBound(0);
			int UBnd2 = cloneList.GetUpperBound(1);

			for (int j = cloneList.GetLowerBound(0); j <= UBnd1; j++)
			{
				for (int i = cloneList.GetLowerBound(1); i <= UBnd2; i++)
				{
					clsJigsawItem curItem = cloneList[j, i];
					if (curItem != null && curItem.bSelect)
					{
						rotateList.Add(curItem.Clone(true));
						// The RotateDegree setter wraps modulo 4, so a cell at 3 quarter turns
						// goes back to 0.
						curItem.RotateDegree++;
					}
				}
			}
			if (rotateList.Count > 0) IsChanged = true;
			return rotateList;
		}

		//--------------- 以下讀檔存檔 -------------
		public bool ReadQuilt(BinaryReader reader)
		{
			// The stream is a sequence of string tags, each followed by its payload, ending with
			// "END". Sections may come in any order. A missing section leaves its field unchanged;
			// for example, ReadItemList is cleared only when "BoardItemCt" is present.
			int ImgSize = 0;
			byte[] ImgBytes = new byte[0];

			try
			{
				string ReadLine = "";
				while (ReadLine != "END")
				{
					ReadLine = reader.ReadString();
					switch (ReadLine)
					{
						case "ColumnCt":
							ColumnCount = reader.ReadInt32();
							break;
						case "RowCt":
							RowCount = reader.ReadInt32();
							break;
						case "GridWidth":
							GridWidth = reader.ReadSingle();
							break;
						case "GridHeight":
							GridHeight = reader.ReadSingle();
							break;
						case "PixelPerGrid":
							PixelPerGrid = reader.ReadInt32();
							break;
						case "AutoCollaged":
							IsAutoCollaged = reader.ReadBoolean();
							break;
						case "BoardItemCt":
							ReadItemList.Clear();
							int ct1 = reader.ReadInt32();
							for (int i = 0; i < ct1; i++)
							{
								// Each item reads its own tagged fields up to its own "END", so
								// the outer loop resumes at the next board tag.
								clsJigsawItem newItem = new clsJigsawItem(reader);
								ReadItemList.Add(newItem);
							}
							break;
						case "TargetImg":
							ImgSize = reader.ReadInt32();
							ImgBytes = reader.ReadBytes(ImgSize);
							if (ImgSize > 0)
							{
								try
								{
									MemoryStream ms = new MemoryStream(ImgBytes);
									// The decoded image is copied into a new Bitmap so the
									// MemoryStream can be disposed; an Image made by
									// Image.FromStream needs its stream kept open. If decoding
									// fails, the error is swallowed and TargetImg keeps its
									// earlier value.
									using (Image tmpImg = Image.FromStream(ms)) this.TargetImg = new Bitmap(tmpImg);
									ms.Dispose();
								}
								catch { }
							}
							break;
						case "LibItemCt":
							ImgLibList.Clear();
							int ct2 = reader.ReadInt32();
							for (int i = 0; i < ct2; i++)
							{
								clsJigsawItem newItem = new clsJigsawItem(reader);
								ImgLibList.Add(newItem);
							}
							break;
						case "END":
							break;
						default:
							// Any unknown tag ends the read at once, leaving the reader part-way
							// through a section.
							MessageBox.Show("Unknown Code String:" + ReadLine + "(Read Item)\n", "ReadQuilt Error");
							return false;
					}//switch
				}//while
				return true;
			}
			catch(Exception ex)
			{
				// Truncated data surfaces here, for example as an end-of-stream exception. Fields
				// already read keep their new values.
				MessageBox.Show("Exception:" + ex.Message, "ReadQuilt Error");
				return false;
			}
		}

		/// <summary>
		/// Board items are saved by WriteQuilt without image bytes, so each read item takes its
		/// image and object from a library item. An item whose XIdx or YIdx falls outside Board, or
		/// that finds no library match, is skipped and its cell keeps its previous content.
		/// </summary>
		public void SetReadItemsToBoard()
		{
			if (Board == null) return;
			for (int i = 0; i < ReadItemList.Count; i ++)
			{
				if (ReadItemList[i].XIdx >= 0 && ReadItemList[i].YIdx >= 0 &&
					ReadItemList[i].XIdx < Board.GetLength(0) && ReadItemList[i].YIdx < Board.GetLength(1))
				{
					clsJigsawItem libItem = null;
					if (IsAutoCollaged)
					{
						// In auto-collaged mode, the match is the first library item with the same
						// ItemFileName.
						libItem = FindItemByFabricID(ReadItemList[i].ItemFileName);
					}
					else
					{
						//----- 向使用端索取參考Item -----
						if (RefToLibItem != null) RefToLibItem(this, ReadItemList[i], ref libItem);
					}

					if (libItem != null)
					{
						// These are shared references, not copies, so the board item and the
						// library item use one Image.
						ReadItemList[i].ItemImg = libItem.ItemImg;
						ReadItemList[i].ItemObj = libItem.ItemObj;
						Board[ReadItemList[i].XIdx, ReadItemList[i].YIdx] = ReadItemList[i];
					}
				}
			}
		}

		public bool WriteQuilt(BinaryWriter writer)
		{
			// The snapshot is taken before writing. The items are written in the same array order
			// that BoardItemList produces.
			List<clsJigsawItem> BoardList = BoardItemList;

			try
			{
				writer.Write("ColumnCt");
				writer.Write(ColumnCount);
				writer.Write("RowCt");
				writer.Write(RowCount);
				writer.Write("GridWidth");
				writer.Write(GridWidth);
				writer.Write("GridHeight");
				writer.Write(GridHeight);
				writer.Write("PixelPerGrid");
				writer.Write(PixelPerGrid);
				writer.Write("AutoCollaged");
				writer.Write(IsAutoCollaged);

				// Board items are written with bRefItem true, so WriteItem leaves out their
				// ItemImg bytes; SetReadItemsToBoard later supplies the image from the library.
				writer.Write("BoardItemCt");
				writer.Write(BoardList.Count);
				foreach (clsJigsawItem item in BoardList)
				{
					item.WriteItem(writer, true);
				}

				// TargetImg is cast to Bitmap and stored as PNG bytes, preceded by its length so
				// that ReadQuilt can read exactly that many bytes back.
				if (TargetImg != null)
				{
					byte[] ImgBytes = new byte[0];
					MemoryStream strm = new MemoryStream();
					((Bitmap)TargetImg).Save(strm, ImageFormat.Png);
					ImgBytes = strm.ToArray();
					strm.Dispose();

					writer.Write("TargetImg");
					writer.Write(ImgBytes.Length);
					writer.Write(ImgBytes);
				}

				// The section is left out for an empty library, so reading this file back leaves
				// ImgLibList as it was before the read.
				if (ImgLibList.Count > 0)
				{
					writer.Write("LibItemCt");
					writer.Write(ImgLibList.Count);
					for (int i = 0; i < ImgLibList.Count; i ++)
					{
						ImgLibList[i].WriteItem(writer, false);
					}
				}
				// ReadQuilt's loop only ends on this tag.
				writer.Write("END");

				return true;
			}
			catch(Exception ex)
			{
				MessageBox.Show("Exception:" + ex.Message, "WriteQuilt Error");
				return false;
			}
		}

		/// <summary>
		/// 查找某檔名是否已存在Item的清單中
		/// </summary>
		/// <param name="FilePath"></param>
		/// <returns></returns>
		public bool ItemExists(string FilePath)
		{
			for(int i = 0; i < ImgLibList.Count; i ++)
			{
				// This is an exact, case-sensitive comparison of the full path string.
				if (ImgLibList[i].ItemFilePath == FilePath) return true;
			}
			return false;
		}

		/// <summary>
		/// 查詢清單中的Item
		/// </summary>
		/// <param name="FilePath"></param>
		/// <returns></returns>
		public clsJigsawItem FindItem(string FilePath)
		{
			// Returns the first library item with this ItemFilePath, or null.
			foreach (clsJigsawItem item in ImgLibList)
			{
				if (item.ItemFilePath == FilePath)
				{
					return item;
				}
			}
			return null;
		}

		/// <summary>
		/// 查詢清單中的Item
		/// </summary>
		/// <param name="FabricNo"></param>
		/// <returns></returns>
		public clsJigsawItem FindItemByFabricID(string FabricNo)
		{
			foreach (clsJigsawItem item in ImgLibList)
			{
				// Matches on ItemFileName, the key that UsingList and SetReadItemsToBoard also
				// use; the first match wins.
				if (item.ItemFileName == FabricNo)
				{
					return item;
				}
			}
			return null;
		}

		/// <summary>
		/// 移除清單中的Item
		/// </summary>
		/// <param name="FilePath"></param>
		public void RemoveItem(string FilePath)
		{
			// Removes only the first matching item, then returns at once. Continuing the foreach
			// after changing the list would throw. The removed item is not disposed.
			foreach (clsJigsawItem item in ImgLibList)
			{
				if (item.ItemFilePath == FilePath)
				{
					ImgLibList.Remove(item);
					return;
				}
			}
		}

		/// <summary>
		/// 找到最接近該色的底圖
		/// </summary>
		/// <param name="color"></param>
		/// <returns></returns>
		public clsJigsawItem GetCloseColorItem(Color color)
		{
			if (this.ImgLibList.Count == 0) return null;
			clsJigsawItem CloseItem = ImgLibList[0];
			// This is a linear scan for the smallest GetColorDis to each item's color_Avg. The
			// strict < keeps the earliest item on ties, and an empty library returns null.
			float minval = CommonLib.Functions.GetColorDis(color, CloseItem.color_Avg);
			for (int i = 1; i < ImgLibList.Count; i++)
			{
				float curval = CommonLib.Functions.GetColorDis(color, ImgLibList[i].color_Avg);
				if (curval < minval)
				{
					CloseItem = ImgLibList[i];
					minval = curval;
				}
			}
			return CloseItem;
		}

		/// <summary>
		/// 找到最接近該皮膚色的底圖
		/// </summary>
		/// <param name="Cr"></param>
		/// <param name="Cb"></param>
		/// <returns></returns>
		public clsJigsawItem GetCloseSkinItem(float Cr, float Cb)
		{
			// Only items flagged bSkinColor are considered, measured by PointsDistance in the (Cr,
			// Cb) plane. The result is null when no library item is skin-coloured.
			clsJigsawItem CloseItem = null;
			float minval = float.MaxValue;
			for (int i = 0; i < ImgLibList.Count; i++)
			{
				if (ImgLibList[i].bSkinColor)
				{
					float curval = CommonLib.GeoMath.PointsDistance(new PointF(Cr, Cb), new PointF(ImgLibList[i].Cr, ImgLibList[i].Cb));
					if (curval < minval)
					{
						CloseItem = ImgLibList[i];
						minval = curval;
					}
				}
			}
			return CloseItem;
		}

		public clsJigsawItem GetCloseHSVItem(Color color)
		{
			if (this.ImgLibList.Count == 0) return null;
			clsJigsawItem CloseItem = ImgLibList[0];
			// The flag is true when the saturations differ by less than 0.3. An item inside that
			// band always replaces one outside it; among items inside, the smaller hue distance
			// wins. For example, with a target saturation of 0.5, an item at 0.9 with hue distance
			// 5 loses to an item at 0.6 with hue distance 40. If no item is inside the band, the
			// first item is returned.
			bool DismatchSaturation = Math.Abs(CloseItem.color_Avg.GetSaturation() - color.GetSaturation()) < 0.3;
			float minHueDis     = GetHueDis(CloseItem.color_Avg.GetHue(), color.GetHue());

			for (int i = 1; i < ImgLibList.Count; i++)
			{
				bool curDismatchSaturation    = Math.Abs(ImgLibList[i].color_Avg.GetSaturation() - color.GetSaturation()     ) < 0.3;
				float curHueDis				  = GetHueDis(ImgLibList[i].color_Avg.GetHue()     , color.GetHue()     );

				if (!DismatchSaturation & curDismatchSaturation)
				{
					CloseItem = ImgLibList[i];
					DismatchSaturation    = curDismatchSaturation;
					minHueDis             = curHueDis;
				}
				else if(curDismatchSaturation && curHueDis < minHueDis)
				{
					CloseItem = ImgLibList[i];
					DismatchSaturation    = curDismatchSaturation;
					minHueDis             = curHueDis;
				}
			}
			return CloseItem;
		}

		private float GetHueDis(float Hue1, float Hue2)
		{
			// Hues above 180 are moved into the range -180 to 180 before subtracting. For example,
			// 350 and 10 give 20. The difference is then folded to the shortest arc: 170 and 190
			// give 20.
			if (Hue1 > 180) Hue1 = Hue1 - 360;
			if (Hue2 > 180) Hue2 = Hue2 - 360;
			float HueDis = Math.Abs(Hue1 - Hue2);
			return Math.Min(HueDis, 360 - HueDis);
		}

		/// <summary>
		/// 將ItemLibrary內的Item重新產生Thumnail
		/// </summary>
		public void BuildThumbnailImages(float ZoomScale, float RealScaleX, float RealScaleY)
		{
			// The thumbnail box is GridWidth × 10 × RealScaleX × ZoomScale, truncated to int. For
			// example, 10 × 10 × 2 × 0.5 gives 100 px. BuildThumbnailImage then fits the image
			// inside the box, keeping its aspect ratio.
			float w = GridWidth * 10 * RealScaleX * ZoomScale;
			float h = GridHeight * 10 * RealScaleY * ZoomScale;

			foreach (clsJigsawItem item in ImgLibList)
			{
				// Items without an image are skipped and keep their old thumbnail and size.
				if (item.ItemImg == null) continue;
				item.ThumbnailWidth = (int)w; item.ThumbnailHeight = (int)h;
				item.BuildThumbnailImage();
			}
		}
	}//class
}//NS
