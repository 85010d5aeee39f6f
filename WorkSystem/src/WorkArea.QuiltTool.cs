/*
 * Quilt board part of the work area: a board of clsJigsawItem cells indexed [column,row] in
 * GraphicsData.JigsawBoard, with shapes drawn over it. The popup handlers forward to the general
 * edit, order and lock methods. DrawQuiltBoard paints the layers back to front for the screen, and
 * DrawQuiltPrint paints a reduced set for printing. Both map board coordinates by scaling by zoom,
 * then adding the pan. A cell's side is GridWidth or GridHeight times 10 times the real scale of
 * that axis, and the hoop rectangle is centered on the origin. OpenQTB and ReadQTB read a .qtb
 * file as a header, then quilt, shapes and stitch order, the same order WriteQTB writes them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Drawing.Printing;

using CommonLib;

namespace WorkSystem
{
	public partial class WorkArea : UserControl 
	{
		/// <summary>
		/// Locking clears any board selection; setting either value repaints.
		/// </summary>
		public bool QuiltLocked
		{
			set
			{
				_QuiltLocked=value;
				if(_QuiltLocked)
				{
					this.GraphicsData.JigsawBoard.SelectNone();
				}
				this.Refresh();
			}

			get
			{
				return _QuiltLocked;
			}
		}

		private void PopupMenu_QuiltTool_Cut_Click(object sender, EventArgs e)
		{
			this.Cut();
		}

		private void PopupMenu_QuiltTool_Copy_Click(object sender, EventArgs e)
		{
			this.Copy();
		}

		private void PopupMenu_QuiltTool_Paste_Click(object sender, EventArgs e)
		{
			this.Paste();
		}

		private void PopupMenu_QuiltTool_AddPoint_Click(object sender, EventArgs e)
		{
			this.AddPoint();
		}

		private void PopupMenu_QuiltTool_DeletePoint_Click(object sender, EventArgs e)
		{
			this.DeletePoint();
		}

		private void PopupMenu_QuiltTool_EditPoint_Click(object sender, EventArgs e)
		{
			this.IsEditObject();
		}

		private void PopupMenu_QuiltTool_Group_Click(object sender, EventArgs e)
		{
			GroupSelection();
		}

		private void PopupMenu_QuiltTool_UnGroup_Click(object sender, EventArgs e)
		{
			UnGroupSelection();
		}

		private void PopupMenu_QuiltTool_OrderTop_Click(object sender, EventArgs e)
		{
			// OrderObject codes as used by these handlers: 0 top, 1 bottom, 2 front, 3 back.
			this.OrderObject(0);
		}

		private void PopupMenu_QuiltTool_OrderBottom_Click(object sender, EventArgs e)
		{
			this.OrderObject(1);
		}

		private void PopupMenu_QuiltTool_OrderFront_Click(object sender, EventArgs e)
		{
			this.OrderObject(2);
		}

		private void PopupMenu_QuiltTool_OrderBack_Click(object sender, EventArgs e)
		{
			this.OrderObject(3);
		}

		private void PopupMenu_QuiltTool_LockApplique_Click(object sender, EventArgs e)
		{
			LockAllImage(true);
		}

		private void PopupMenu_QuiltTool_LockEM_Click(object sender, EventArgs e)
		{
			LockAllStitch(true);
		}

		private void PopupMenu_QuiltTool_LockQuilt_Click(object sender, EventArgs e)
		{
			QuiltLocked=true;
		}

		private void PopupMenu_QuiltTool_UnlockAll_Click(object sender, EventArgs e)
		{
			// Clears the board and shape selections, then unlocks stitch objects through
			// LockAllStitch(false).
			this.GraphicsData.JigsawBoard.SelectNone();
			this.SelectNone();
			LockAllStitch(false);
		}

		private void PopupMenu_QuiltTool_Property_Click(object sender, EventArgs e)
		{
			SetQuiltProperty();
		}

		/// <summary>
		/// A full paint happens only while no stitch run is active and the preview type is 0;
		/// otherwise only the measure overlay and the status event remain.
		/// </summary>
		private void DrawQuiltBoard(Graphics g)
		{
			try
			{
				g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
			
				if((this._runStitch==false) && (_previewType==0))
				{
					// Without a buffer the layers go back to front: gray floor, white hoop area,
					// images, board cells, grid and hoop edges, shapes, handles. With a buffer the
					// cached bitmap is drawn offset by the picture box position and panel margin.
					if(!bImageBuffer)
					{
						g.Clear(Color.LightGray);
						//floor
						DrawQuiltBoardRange(g,_zoomScale,_pan);

						this.GraphicsData.DrawImageObject(g,_zoomScale,_pan);
						if(this.GraphicsData.JigsawBoard.Board!=null)
						{
							DrawQuiltResult(g,_zoomScale,_pan,true);
						}
						DrawQuiltBackground(g,_zoomScale,_pan);
						this.GraphicsData.Draw(g,_zoomScale,_pan,bShowNeedle,_showJump);
						this.GraphicsData.DrawHandle(g,_zoomScale,_pan);
					}
					else
					{
						g.DrawImage(_imageBuffer,
							-picWorkArea.Left-panelWorkArea.Margin.Left,-picWorkArea.Top-panelWorkArea.Margin.Top);
					}

					if(bDrawPresetObject)
					{
						this.GraphicsData.DrawPreset(g,_zoomScale,_pan);
					}

					DrawGroupSelection(g);
					DrawActiveGraphicPoints(g);
				}

				if(bDrawMeasure)
				{
					DrawMeasure(g);
				}
			
				// The status event fires after every paint, and the control then takes focus.
				if(this.StatusChangedEvent!=null)
				{
					StatusChangedEvent(this,new EventArgs());
				}
				this.Focus();
			}
			catch(Exception ex)
			{
				System.Windows.Forms.MessageBox.Show("Exception:"+ex.Message,"Draw Error");
			}
		}

		/// <summary>
		/// Print output has no floor, no hoop edge lines and no handles, and selection marks are
		/// turned off.
		/// </summary>
		private void DrawQuiltPrint(Graphics g, float ZoomFactor, PointF Pan)
		{
			if(this.GraphicsData.JigsawBoard.Board!=null)
			{
				DrawQuiltResult(g,ZoomFactor,Pan,false);
			}
			DrawQuiltBoardGrid(g,ZoomFactor,Pan);
			this.GraphicsData.Draw(g,ZoomFactor,Pan,bShowNeedle,_showJump);
		}
		
		private void DrawQuiltBoardRange(
			Graphics g, 
			float    ZoomFactor,
			PointF   Pan)
		{
			// In auto-collage mode the white hoop area is not filled.
			if(this.GraphicsData.JigsawBoard.IsAutoCollaged)
			{
				return;
			}
			Brush brush=new SolidBrush(Color.White);
			System.Drawing.Drawing2D.GraphicsPath path=new System.Drawing.Drawing2D.GraphicsPath();
			path.AddRectangle(new RectangleF(this.HoopRectangle.X,
				this.HoopRectangle.Y,
				this.HoopRectangle.Width,
				this.HoopRectangle.Height));
			// Scale then translate: hoop point (x,y) lands at (x*ZoomScale+Pan.X,
			// y*ZoomScale+Pan.Y).
			System.Drawing.Drawing2D.Matrix aMatrix=new System.Drawing.Drawing2D.Matrix();
			aMatrix.Scale(this.ZoomScale,this.ZoomScale,System.Drawing.Drawing2D.MatrixOrder.Append);
			aMatrix.Translate(Pan.X,Pan.Y,System.Drawing.Drawing2D.MatrixOrder.Append);
			path.Transform(aMatrix);
			g.FillPath(brush,path);
		}

		private void DrawQuiltResult(
			Graphics g, 
			float    ZoomFactor,
			PointF   Pan,
			bool     bShowSelect)
		{
			if((this.GraphicsData.JigsawBoard.Board==null)||(!this.QuiltVisible))
			{
				return;
			}
			Pen pen=new Pen(Color.Black);
			Pen penSelect=new Pen(Color.Blue);
			penSelect.Width=3.0f;

			// Cell size in drawing units, e.g. GridWidth 5 with _realScaleX 2 gives 100. Because
			// the hoop is centered, cells start at its top-left corner (-Width/2, -Height/2).
			float width=this.GraphicsData.JigsawBoard.GridWidth*10.0f*_realScaleX;
			float height=this.GraphicsData.JigsawBoard.GridHeight*10.0f*_realScaleY;
			float Left=-_hoopRectangle.Width/2.0f;
			float Top=-_hoopRectangle.Height/2.0f;

			List<KeyValuePair<clsJigsawItem,List<Point>>> list=this.GraphicsData.JigsawBoard.UsingList;
			
			for(int col=0;col<this.GraphicsData.JigsawBoard.Board.GetLength(0);col++)
			{
				for(int row=0;row<this.GraphicsData.JigsawBoard.Board.GetLength(1);row++)
				{
					RectangleF rectangle=new RectangleF(0,0,width,height);
					// Column 3 with width 100 and hoop width 600 starts at -300+300 = 0, then zoom
					// and pan apply.
					RectangleF rectDraw=new RectangleF(
											(Left+col*width)*ZoomFactor+Pan.X,
											(Top+row*height)*ZoomFactor+Pan.Y,
											width*ZoomFactor,
											height*ZoomFactor);
					clsJigsawItem item=this.GraphicsData.JigsawBoard.Board[col,row];
					if(this.GraphicsData.JigsawBoard.IsAutoCollaged && item!=null)
					{
						// In auto-collage mode the cell is resolved by file name to the item that
						// holds the thumbnail.
						item=this.GraphicsData.JigsawBoard.FindItemByFabricID(item.ItemFileName);
					}
					if(item!=null)
					{
						System.Drawing.Drawing2D.GraphicsPath path=new System.Drawing.Drawing2D.GraphicsPath();
						path.AddRectangle(rectDraw);
						// List mode prints the item's 1-based position in UsingList instead of its
						// fill; an item not in the list prints 0.
						if(this.IsListInfo)
						{
							StringFormat sf=new StringFormat(StringFormatFlags.NoClip);
							sf.Alignment=StringAlignment.Center;
							sf.LineAlignment=StringAlignment.Center;
							int itemNo=-1;
							for(int idx=0;idx<list.Count;idx++)
							{
								if(list[idx].Key.ItemFileName==item.ItemFileName)
								{
									itemNo=idx;
									break;
								}
							}						
							Font showFont=new Font("Arial",12*ZoomFactor);
							g.DrawString((itemNo+1).ToString(),showFont,new SolidBrush(this.ForeColor),rectDraw,sf);
						}
						else
						{
							if(item.ItemType==clsJigsawItem.JigsawType.Color)
							{
								Brush brush=new SolidBrush((Color)(item.ItemObj));
								g.FillPath(brush,path);
								path.Dispose();
								brush.Dispose();
							}
							else
							{
								Image image=null;
								// Auto-collage thumbnails are shared and are not disposed.
								// Otherwise a clone is rotated or flipped and disposed, so the
								// item's own image stays untouched.
								if(this.GraphicsData.JigsawBoard.IsAutoCollaged)
								{
									image=item.ThumbnailImage;
								}
								else
								{
									image=((Image)item.ItemImg).Clone() as Image;
								}
							
								if(image!=null)
								{
									System.Drawing.RotateFlipType type=item.GetRotateFlip();
									if(type!=System.Drawing.RotateFlipType.RotateNoneFlipNone)
									{
										image.RotateFlip(type);
									}
									Functions.FillPattern(g, image, rectDraw);
									if(!this.GraphicsData.JigsawBoard.IsAutoCollaged)
									{
										image.Dispose();
									}
								}
							}
						}
						// A selected cell gets eight blue strokes forming corner brackets, inset
						// one pixel. Each stroke is a quarter of the smaller cell side; for
						// GridWidth 4, GridHeight 6, scale 1 and zoom 1 that is 4*10/4 = 10.
						if(bShowSelect && this.GraphicsData.JigsawBoard.Board[col,row].bSelect)
						{
							float width1=Math.Min(this.GraphicsData.JigsawBoard.GridWidth,
								this.GraphicsData.JigsawBoard.GridHeight)*this.RealScaleX*ZoomFactor*10.0f/4.0f;
							g.DrawLine(penSelect,new PointF(rectDraw.Left+1,rectDraw.Top+1),new PointF(rectDraw.Left+width1,rectDraw.Top+1));
							g.DrawLine(penSelect,new PointF(rectDraw.Left+1,rectDraw.Top+1),new PointF(rectDraw.Left+1,rectDraw.Top+width1));
							g.DrawLine(penSelect,new PointF(rectDraw.Right-1,rectDraw.Top+1),new PointF(rectDraw.Right-width1,rectDraw.Top+1));
							g.DrawLine(penSelect,new PointF(rectDraw.Right-1,rectDraw.Top+1),new PointF(rectDraw.Right-1,rectDraw.Top+width1));
							g.DrawLine(penSelect,new PointF(rectDraw.Left+1,rectDraw.Bottom-1),new PointF(rectDraw.Left+1,rectDraw.Bottom-width1));
							g.DrawLine(penSelect,new PointF(rectDraw.Left+1,rectDraw.Bottom-1),new PointF(rectDraw.Left+width1,rectDraw.Bottom-1));
							g.DrawLine(penSelect,new PointF(rectDraw.Right-1,rectDraw.Bottom-1),new PointF(rectDraw.Right-width1,rectDraw.Bottom-1));
							g.DrawLine(penSelect,new PointF(rectDraw.Right-1,rectDraw.Bottom-1),new PointF(rectDraw.Right-1,rectDraw.Bottom-width1));
						}
					}
				}
			}
		}

		private void DrawQuiltBackground(
			Graphics g, 
			float    ZoomFactor,
			PointF   Pan)
		{
			// The grid is drawn in every mode; hoop edges are skipped in auto-collage mode.
			DrawQuiltBoardGrid(g,ZoomFactor,Pan);
			if(this.GraphicsData.JigsawBoard.IsAutoCollaged)
			{
				return;
			}
			Pen pen=new Pen(Color.LightGray);
			pen.DashStyle=System.Drawing.Drawing2D.DashStyle.Dash;
			float width=_canvasWidth;
			float height=_canvasHeight;
			
			pen.Color=Color.Black;
			float halfWidth=_hoopRectangle.Width/2.0f;
			float halfHeight=_hoopRectangle.Height/2.0f;
			// Four dashed black lines run through the hoop edges across the whole canvas, not only
			// along the hoop.
			g.DrawLine(pen,Pan.X-halfWidth*ZoomFactor,0,
					Pan.X-halfWidth*ZoomFactor,height);
			g.DrawLine(pen,Pan.X+halfWidth*ZoomFactor,0,
				Pan.X+halfWidth*ZoomFactor,height);
			g.DrawLine(pen,0,Pan.Y-halfHeight*ZoomFactor,
				width,Pan.Y-halfHeight*ZoomFactor);
			g.DrawLine(pen,0,Pan.Y+halfHeight*ZoomFactor,
				width,Pan.Y+halfHeight*ZoomFactor);
			pen.Dispose();
		}

		private void DrawQuiltBoardGrid(
			Graphics g, 
			float    ZoomFactor,
			PointF   Pan)
		{
			// The grid needs both the enable flag and a positive _gridSpace, but its step is the
			// board cell size, not _gridSpace.
			if(this._gridEnabled && _gridSpace>0)
			{
				Pen pen=new Pen(Color.Black);
				System.Drawing.Drawing2D.GraphicsPath gridPath=
					new System.Drawing.Drawing2D.GraphicsPath();

				float gridWidth=this.GraphicsData.JigsawBoard.GridWidth*10.0f*_realScaleX;
				float gridHeight=this.GraphicsData.JigsawBoard.GridHeight*10.0f*_realScaleY;

				// The +1 on the bound absorbs float rounding so the far edge is included: width
				// 300 with step 100 gives x = -150, -50, 50, 150.
				for(float x=-_hoopRectangle.Width/2.0f;
					x<(_hoopRectangle.Width/2)+1;
					x+=gridWidth)
				{
					if(this._gridLine)
					{
						gridPath.AddLine(x,_hoopRectangle.Y,
							x,_hoopRectangle.Y+_hoopRectangle.Height);
						// StartFigure keeps each segment separate so the path does not join
						// consecutive lines.
						gridPath.StartFigure();
					}
					else
					{
						// Without full lines, a small cross two units wide marks each cell corner.
						int kk=1;
						for(float y=-_hoopRectangle.Height/2.0f;
							y<(_hoopRectangle.Height/2)+1;
							y+=gridHeight)
						{
							gridPath.AddLine(x-1,y,x+1,y);
							gridPath.StartFigure();
							gridPath.AddLine(x,y-1,x,y+1);
							gridPath.StartFigure();
							kk++;
						}
					}
				}
				for(float y=-_hoopRectangle.Height/2.0f;
					y<(_hoopRectangle.Height/2)+1;
					y+=gridHeight)
				{
					// Horizontal lines are only needed in line mode, since the crosses already
					// cover both axes.
					if(_gridLine)
					{
						gridPath.AddLine(_hoopRectangle.X,y,
							_hoopRectangle.X+_hoopRectangle.Width,y);
						gridPath.StartFigure();
					}
				}
				System.Drawing.Drawing2D.Matrix aMatrix=new System.Drawing.Drawing2D.Matrix();
				aMatrix.Scale(ZoomFactor,ZoomFactor,System.Drawing.Drawing2D.MatrixOrder.Append);
				aMatrix.Translate(Pan.X,Pan.Y,System.Drawing.Drawing2D.MatrixOrder.Append);
				gridPath.Transform(aMatrix);
				g.DrawPath(pen,gridPath);
				gridPath.Dispose();
				pen.Dispose();
			}
		}

		public void InitQuiltTool()
		{
			this.GridEnabled=true;
			this.GridSnap=false;
			this.bShowIndex=true;
			this.PenColor=Color.Blue;
		}

		public void BuildQuiltBoard()
		{
			if(this.GraphicsData.JigsawBoard!=null)
			{
				this.GraphicsData.JigsawBoard.Dispose();
			}
			// A fresh array holds only nulls, i.e. empty cells, sized from the board's current
			// column and row counts.
			this.GraphicsData.JigsawBoard.Board=new clsJigsawItem[
				this.GraphicsData.JigsawBoard.ColumnCount,this.GraphicsData.JigsawBoard.RowCount];
			this.GraphicsData.JigsawBoard.IsChanged=false;
		}

		public void SetQuiltHoopSize(float Width, float Height)
		{
			// Width 30 with scale 1 gives 300, so the hoop becomes (-150,-150,300,300) for a
			// square board.
			float width=Width*10.0f*_realScaleX;
			float height=Height*10.0f*_realScaleY;
			this._hoopRectangle=new RectangleF(-width/2.0f,-height/2.0f,width,height);
			this.ResizeDrawArea();
			this.Focus();
		}

		private void SetPopupMenuStatus_QuiltTool() 
		{
			bool bCanAdd=false;
			bool bCanEdit=this.GraphicsData.SelectionCount>0;
			// CanEditObject reports whether points can be added and sets _selPointIdx. When both
			// flags hold, Edit Point is hidden and Delete Point needs a selected point (index >=
			// 0).
			bool bCanDelete=this.GraphicsData.CanEditObject(ref bCanAdd,ref _selPointIdx);
			this.PopupMenu_QuiltTool_EditPoint.Enabled=bCanDelete;
			this.PopupMenu_QuiltTool_AddPoint.Enabled=bCanAdd;
			this.PopupMenu_QuiltTool_DeletePoint.Enabled=bCanAdd;
			this.PopupMenu_QuiltTool_EditPoint.Visible=true;

			if(bCanDelete&bCanAdd)
			{
				this.PopupMenu_QuiltTool_EditPoint.Visible=false;
				this.PopupMenu_QuiltTool_DeletePoint.Enabled=_selPointIdx>=0;
			}
			this.PopupMenu_QuiltTool_Cut.Enabled=bCanEdit;
			this.PopupMenu_QuiltTool_Copy.Enabled=bCanEdit;
			this.PopupMenu_QuiltTool_Paste.Enabled=this.IsPasteEnabled();
		}

		/// <summary>
		/// Order matters: the board counts come from the file, so the hoop size and board array are
		/// only set after ReadQTB. SetReadItemsToBoard then places the read items into the new
		/// array. A failed read leaves the shapes cleared and the board disposed.
		/// </summary>
		public bool OpenQTB(string FileName)
		{
			try
			{
				if(!AbortCurrentData())
				{
					return false;
				}
			
				if(FileName=="")
				{
					System.Windows.Forms.OpenFileDialog dlg=new System.Windows.Forms.OpenFileDialog();
					dlg.InitialDirectory=_currFilePath;
					dlg.DefaultExt="qtb";
					dlg.Title="Open qtb";
					dlg.Filter="qtb (*.qtb)|*.qtb|All files (*.*)|*.*";
					if(dlg.ShowDialog()!=System.Windows.Forms.DialogResult.OK)
					{
						dlg.Dispose();
						return false;
					}
					FileName=dlg.FileName;
					dlg.Dispose();
				}

				// The folder is split at the last path separator, so the path must contain one.
				System.Windows.Forms.Cursor.Current=Cursors.WaitCursor;
				// Same folder split as in ReadMTF; a path without a separator fails here.
				int splitIdx=FileName.LastIndexOf(System.IO.Path.DirectorySeparatorChar);
				_currFilePath=FileName.Substring(0,splitIdx);

				_currFileName=FileName;

				this.GraphicsData.Clear();
				this.GraphicsData.JigsawBoard.Dispose();
				if(!this.ReadQTB(FileName))
				{
					return false;
				}
				if(this.GraphicsData.JigsawBoard.IsAutoCollaged)
				{
					// Thumbnails are built at the current zoom and scale; DrawQuiltResult uses
					// them in auto-collage mode.
					this.GraphicsData.JigsawBoard.BuildThumbnailImages(_zoomScale,_realScaleX,_realScaleY);
				}
			
				// Hoop size in board units is column count times cell width; e.g. 6 columns of 5
				// give 30.
				float width=this.GraphicsData.JigsawBoard.ColumnCount*this.GraphicsData.JigsawBoard.GridWidth;
				float height=this.GraphicsData.JigsawBoard.RowCount*this.GraphicsData.JigsawBoard.GridHeight;
				this.SetQuiltHoopSize(width,height);

				this.GraphicsData.JigsawBoard.Board=new clsJigsawItem[
					this.GraphicsData.JigsawBoard.ColumnCount,
					this.GraphicsData.JigsawBoard.RowCount];
				this.GraphicsData.JigsawBoard.SetReadItemsToBoard();
				this.GraphicsData.JigsawBoard.IsChanged=false;
				
				_imageVisible=true;
				_hoopVisible=true;
				this.GraphicsData.SetDataRectangle();
				this.ResizeDrawArea();
				this.ActiveTool = DrawToolType.Pointer;
				this.Refresh();

				return true;
			}
			catch(Exception ex)
			{
				System.Windows.Forms.MessageBox.Show("Exception:"+ex.Message,"Open QTB Error");
				this.Refresh();
				return false;
			}
		}

		/// <summary>
		/// Saves the board. Without a file name, or when bNewFile is set, a dialog asks for one.
		/// Otherwise the current name's extension becomes .qtb, or .qtb is added when it has none.
		/// </summary>
		public bool SaveAsQTB(bool bNewFile)
		{
			string FileName="";
			try
			{
				if(bNewFile || _currFileName=="")
				{
					System.Windows.Forms.SaveFileDialog dlg=new System.Windows.Forms.SaveFileDialog();
					dlg.InitialDirectory=_currFilePath;
					dlg.DefaultExt="qtb";
					dlg.Title="Save File";
					dlg.Filter="qtb (*.qtb)|*.qtb";
					dlg.FileName=_currFileName;
					if(dlg.ShowDialog()!=System.Windows.Forms.DialogResult.OK)
					{
						return false;
					}
					FileName=dlg.FileName;
					// The chosen folder becomes the start folder for later dialogs.
					int splitIdx=FileName.LastIndexOf(System.IO.Path.DirectorySeparatorChar);
					_currFilePath=FileName.Substring(0,splitIdx);
					_currFileName=FileName;
				}
				else
				{
					_currFileName=Path.ChangeExtension(_currFileName,".qtb");
					FileName=_currFileName;
				}
				return WriteQTB(FileName);
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// The header is three strings: the ID, a container version that must be "1.0", and a data
		/// version from a fixed set that is passed to ReadObject. The sections follow as quilt,
		/// shapes and stitch order, mirroring WriteQTB.
		/// </summary>
		public bool ReadQTB(string FileName)
		{
			FileStream fileReader= null;
			try
			{
				fileReader = System.IO.File.OpenRead(FileName);
				BinaryReader reader =new BinaryReader(fileReader);

				// Same empty-file test as ReadMotifFileHead.
				if(reader.PeekChar()<1)
				{
					MessageBox.Show("The file is empty !","Open Error",
						System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Error);
					reader.Close();
					return false;
				}
				if(reader.ReadString()!=QTBFileID)
				{
					MessageBox.Show("The file format is not available !","Open Error",
						System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Error);
					reader.Close();
					return false;
				}
				string strQTBFileVersion=reader.ReadString();
				if(strQTBFileVersion!="1.0")
				{
					MessageBox.Show("The file format is not available !","Open Error",
						System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Error);
					reader.Close();
					return false;
				}
				string strQTBFileVersion1=reader.ReadString();
				if((strQTBFileVersion1!="1.0")&&
					(strQTBFileVersion1!="T1.0")&&
					(strQTBFileVersion1!="T1.1")&&
					(strQTBFileVersion1!="1.1")&&
					(strQTBFileVersion1!="1.11"))
				{
					MessageBox.Show("The file format is not available !","Open Error",
						System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Error);
					reader.Close();
					return false;
				}

				if(!this.GraphicsData.JigsawBoard.ReadQuilt(reader))
				{
					if (fileReader != null)
					{
						fileReader.Close();
					}
					return false;
				}
				// A shape read failure also clears the shapes and repaints before reporting.
				if(!this.GraphicsData.ReadObject(reader,_realScaleX,_realScaleY,strQTBFileVersion1))
				{
					this.GraphicsData.Clear();
					this.Refresh();
					MessageBox.Show("This sed-file format is incorrect !","Error",
						MessageBoxButtons.OK,MessageBoxIcon.Error);
					fileReader.Close();
					return false;
				}
				this.GraphicsData.ReadStitchOrderData(reader);
				fileReader.Close();
				return true;
			}
			catch(Exception ex)
			{
				System.Windows.Forms.MessageBox.Show("Exception:"+ex.Message,"Read QTB Error");
				if (fileReader != null)
				{
					fileReader.Close();
				}
				return false;
			}
		}

		public bool WriteQTB(string FileName) 
		{
			FileStream fileWriter = null;
			try
			{
				// FileMode.Create truncates an existing file, so a write that fails midway leaves
				// only what was written.
				fileWriter = File.Open(FileName,FileMode.Create);
				BinaryWriter writer =new BinaryWriter(fileWriter);

				// The header order must match what ReadQTB checks: ID, then QTBFileVersion, then
				// FileVersion.
				writer.Write(QTBFileID);
				writer.Write(QTBFileVersion);
				writer.Write(FileVersion);

				if(!this.GraphicsData.JigsawBoard.WriteQuilt(writer))
				{
					if (fileWriter != null)
					{
						fileWriter.Close();
					}
					return false;
				}
				this.GraphicsData.WriteObject(writer,_realScaleX,_realScaleY);
				this.GraphicsData.WriteStitchOrderData(writer);

				fileWriter.Close();
				// The changed flag is reset only after every section is written and the file
				// closed.
				this.GraphicsData.DataIsChanged=false;
				return true;
			}
			catch(Exception ex)
			{
				System.Windows.Forms.MessageBox.Show("Exception:"+ex.Message,"WriteQTB Error");	
				if (fileWriter != null)
				{
					fileWriter.Close();
				}
				return false;	
			}
		}

		public Point GetBoardLocation(PointF Pt)
		{
			// Returns (-1,-1) outside the hoop. Otherwise it returns the cell under the point,
			// e.g. hoop X -150, GridWidth 10, scale 1: x = -20 gives 130/100 and column 1.
			Point point=new Point(-1,-1);
			// Before BuildQuiltBoard there is no board, so no cell lies under the point.
			if((this.GraphicsData.JigsawBoard.Board!=null)&&this.HoopRectangle.Contains(Pt.X,Pt.Y))
			{
				PointF pf=new PointF(Pt.X-this.HoopRectangle.X,Pt.Y-this.HoopRectangle.Y);
				point.X=(int)Math.Floor(pf.X/(this.GraphicsData.JigsawBoard.GridWidth*RealScaleX*10.0f));
				point.Y=(int)Math.Floor(pf.Y/(this.GraphicsData.JigsawBoard.GridHeight*RealScaleY*10.0f));
			}
			return point;
		}

		public void SetQuiltProperty()
		{
			// Works only with exactly one selected object.
			if(this.GraphicsData.SelectionCount!=1)
			{
				return;
			}
			int rot;
			frmQuiltProperty form=new frmQuiltProperty(this);
			if(this.GraphicsData.GetObjectRotation(out rot))
			{
				form.Rotation=rot;
				form.bCanRotate=true;
			}
			else
			{
				form.bCanRotate=false;
			}
			if(form.ShowDialog()==DialogResult.OK)
			{
				float ratioWidth=form.ratioWidth;
				float ratioHeight=form.ratioHeight;
				// Nothing changes, so no undo entry is made.
				if(ratioWidth==1 && ratioHeight==1 && form.Rotation==rot)
				{
					return;
				}
				int idx=this.GraphicsData.GetNewUndoID();
				GraphicShape obj=this.GraphicsData.GetSelectedObject();
			
				PointF center=obj.Center;

				// The pre-change clone is stored on the object and pushed as an Update undo step
				// with a new undo ID.
				obj.UndoObj=obj.Clone();
				// Width and height are resized in separate passes, each applied by NewSizeData.
				this.GraphicsData.PresetResizeRectangle(ratioWidth,1,4);
				obj.NewSizeData();
				this.GraphicsData.PresetResizeRectangle(1,ratioHeight,6);
				obj.NewSizeData();

				PointF center1=obj.Center;
				// Moving back by the center shift keeps the object in place: center (10,10)
				// becoming (15,12) moves it by (-5,-2).
				obj.Move(center.X-center1.X,center.Y-center1.Y);
				if(form.bCanRotate)
				{
					obj.SetRotationData(form.Rotation);
				}
				this.GraphicsData.AddToUndoBuffer(obj,OPType.Update,idx,-1,-1);
				this.Refresh();
			}
		}

		/// <summary>
		/// Static, so every WorkArea instance shares this one list.
		/// </summary>
		public static List<GraphicShape> SelectedOrderList=new List<GraphicShape>();
		public partial class clsHoopData
		{
			public float Width;
			public float Height;
		}

		/// <summary>
		/// GDI+ dash patterns in pen widths: dash 4, gap 3; and dash 8, gap 3, dot 1, gap 3.
		/// </summary>
		public static float[] DashPattern1=new float[]{4.0F, 3.0F};
		public static float[] DashPattern2=new float[]{8.0F, 3.0F,1.0F, 3.0F };
	}
}
