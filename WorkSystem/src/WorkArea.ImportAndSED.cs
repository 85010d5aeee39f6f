/*
 * Draws the vertical ruler and the reference-line markers on both rulers, imports raster images
 * and embroidery stitch files as shapes, and reads and writes the native binary design file and
 * the ZHS stitch file. Image import runs OpenImageFile, then CheckImportImageSize, then either
 * arms the Image placement tool through ImportImage or adds the picture at once through LoadImage.
 * CheckImportImageSize sets _bLoadRealSize and _bHiQuality, and LoadImage reads them, so the size
 * check must run first. Embroidery import picks a reader by file extension, and the FileManager
 * overload turns each stitch block into a selected shapeStitch, groups the blocks and may fit them
 * to the hoop. ReadSED and WriteSED must keep one field order: id, version, hoop size, objects,
 * stitch order, then fabric data.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using CommonLib;

namespace WorkSystem
{
	public partial class WorkArea : UserControl
	{
		#region PictureRulerY
		/// <summary>
		/// Zero sits at the panned origin y. Minor ticks come every 10 scaled units: quarter width,
		/// or half width at the fifth tick. Every 100 units there is a full-width line with a
		/// label. For example, with _realScaleY 1 and zoom 2, ticks are 20 px apart and labels 200
		/// px apart.
		/// </summary>
		private void DrawRulerY(float dY, Graphics g)
		{
			try
			{
				float y = dY + _pan.Y;
				// In QuiltTool the zero line moves up by half the zoomed hoop height.
				if (AppName == AppType.QuiltTool) y -= (_hoopRectangle.Height / 2f) * ZoomScale;

				Font FontDim = new System.Drawing.Font(FontFamily.GenericSansSerif, 8f, FontStyle.Regular);
				Pen myPen = new Pen(Color.Gray);
				float fHeight = FontDim.GetHeight();

				float fTmpY;
				float fTickY;
				int i;
				int j;
				g.DrawLine(myPen, 0, y, picRulerY.Width, y);
				g.DrawString("0", FontDim, System.Drawing.Brushes.Black, picRulerY.Width * 0.3f, y - fHeight);
				// The loop below draws ticks above each labelled line, so the ticks between zero
				// and label 1 are drawn here.
				for (i = 1; i < 10; i++)
				{
					fTmpY = y - (i * _realScaleY * 10 * _zoomScale);
					if (i == 5)
					{
						g.DrawLine(myPen, 0, fTmpY, picRulerY.Width * 0.5f, fTmpY);
					}
					else
					{
						g.DrawLine(myPen, 0, fTmpY, picRulerY.Width * 0.25f, fTmpY);
					}
				}

				j = 1;
				fTmpY = y - (j * _realScaleY * 100 * _zoomScale);
				// Positive labels run upward (smaller y) until a labelled line would pass the top
				// edge at y 0.
				while (fTmpY >= 0)
				{
					g.DrawLine(myPen, 0, fTmpY, picRulerY.Width, fTmpY);
					g.DrawString(j.ToString(), FontDim, System.Drawing.Brushes.Black, picRulerY.Width * 0.3f, fTmpY - fHeight);
					for (i = 1; i < 10; i++)
					{
						fTickY = fTmpY - (i * _realScaleY * 10 * _zoomScale);
						if (i == 5)
						{
							g.DrawLine(myPen, 0, fTickY, picRulerY.Width * 0.5f, fTickY);
						}
						else
						{
							g.DrawLine(myPen, 0, fTickY, picRulerY.Width * 0.25f, fTickY);
						}
					}
					j++;
					fTmpY = y - (j * _realScaleY * 100 * _zoomScale);
				}

				// These are the ticks just below zero, between 0 and the -1 label.
				for (i = 1; i < 10; i++)
				{
					fTmpY = y + (i * _realScaleY * 10 * _zoomScale);
					if (i == 5)
					{
						g.DrawLine(myPen, 0, fTmpY, picRulerY.Width * 0.5f, fTmpY);
					}
					else
					{
						g.DrawLine(myPen, 0, fTmpY, picRulerY.Width * 0.25f, fTmpY);
					}
				}
				// Negative labels run downward. fTmpY grows because j is negative, and each
				// block's ticks are drawn below its line until the ruler's bottom edge.
				j = -1;
				fTmpY = y - (j * _realScaleY * 100 * _zoomScale);
				while (fTmpY <= picRulerY.Height)
				{
					g.DrawLine(myPen, 0, fTmpY, picRulerY.Width, fTmpY);
					g.DrawString(j.ToString(), FontDim, System.Drawing.Brushes.Black, picRulerY.Width * 0.3f, fTmpY - fHeight);
					for (i = 1; i < 10; i++)
					{
						fTickY = fTmpY + (i * _realScaleY * 10 * _zoomScale);
						if (i == 5)
						{
							g.DrawLine(myPen, 0, fTickY, picRulerY.Width * 0.5f, fTickY);
						}
						else
						{
							g.DrawLine(myPen, 0, fTickY, picRulerY.Width * 0.25f, fTickY);
						}
					}
					j--;
					fTmpY = y - (j * _realScaleY * 100 * _zoomScale);
				}
				// The red cursor indicator uses dY without the pan offset, unlike the scale lines.
				g.DrawLine(System.Drawing.Pens.Red, 0, _IndicatorXY.Y + dY, picRulerY.Width, _IndicatorXY.Y + dY);
			}
			catch
			{
			}
		}
		#endregion

		#region PictureRulerX
		/// <summary>
		/// Draws one downward-pointing triangle, 8 px wide and 7 px tall, near the bottom of the
		/// horizontal ruler for each X reference position. The entry at _XRefIdx is left out while
		/// _bXRemoveRef is set. Nothing is drawn unless both reference flags allow it.
		/// </summary>
		private void DrawXRuleReference(float dX, Graphics g)
		{
			try
			{
				if (RefLineEnabled && CanMoveRefLineX)
				{
					float x = dX + _pan.X;
					Brush drawBrush = new SolidBrush(_XRefColor);
					GraphicsPath path = new GraphicsPath();
					float fTmpX;
					for (int i = 0; i < _XReferenceList.Count; i++)
					{
						if ((i != _XRefIdx) || (!_bXRemoveRef))
						{
							// Reference values are stored unzoomed, so they are scaled by zoom and
							// then offset from the panned origin.
							fTmpX = x + _XReferenceList[i] * _zoomScale;
							path.AddLine(fTmpX - 4, picRulerX.Height - 12, fTmpX + 4, picRulerX.Height - 12);
							path.AddLine(fTmpX + 4, picRulerX.Height - 12, fTmpX, picRulerX.Height - 5);
							path.CloseFigure();
							// The path gathers every triangle, so each FillPath call refills the
							// earlier ones too. The black outline is stroked once, after the loop.
							g.FillPath(drawBrush, path);
						}
					}
					g.DrawPath(new Pen(Color.Black), path);
					path.Dispose();
					drawBrush.Dispose();
				}
			}
			catch
			{
			}
		}
		#endregion

		#region PictureRulerY
		/// <summary>
		/// Works like the X version, but each marker is a right-pointing triangle near the ruler's
		/// right edge, with its tip at x = width - 5.
		/// </summary>
		private void DrawYRuleReference(float dY, Graphics g)
		{
			try
			{
				if (RefLineEnabled && CanMoveRefLineY)
				{
					float y = dY + _pan.Y;
					Brush drawBrush = new SolidBrush(_YRefColor);
					GraphicsPath path = new GraphicsPath();
					float fTmpY;
					for (int i = 0; i < _YReferenceList.Count; i++)
					{
						if ((i != _YRefIdx) || (!_bYRemoveRef))
						{
							fTmpY = y + _YReferenceList[i] * _zoomScale;
							path.AddLine(picRulerY.Width - 12, fTmpY - 4, picRulerY.Width - 12, fTmpY + 4);
							path.AddLine(picRulerY.Width - 12, fTmpY + 4, picRulerY.Width - 5, fTmpY);
							path.CloseFigure();
							g.FillPath(drawBrush, path);
						}
					}
					g.DrawPath(new Pen(Color.Black), path);
					path.Dispose();
					drawBrush.Dispose();
				}
			}
			catch
			{
			}
		}
		#endregion

		/// <summary>
		/// An empty name means the dialog was cancelled or failed, so the tool falls back to
		/// Pointer.
		/// </summary>
		public void ImportImageTool()
		{
			string FileName = OpenImageFile();
			if (FileName != "")
			{
				ImportImage(FileName);
			}
			else
			{
				ActiveTool = DrawToolType.Pointer;
			}
		}

		/// <summary>
		/// Adds no shape. It records the file, caches the drawing buffer and sets a selection
		/// rectangle at the origin sized to the image, so the Image tool can place it. An oversized
		/// image is shrunk by the smaller of the two ratios. For example, 3000x1500 with a maximum
		/// of 1000 gives 0.333 and 0.667, so 0.333 is used and the result is 1000x500.
		/// </summary>
		public void ImportImage(string FileName)
		{
			ImageFileName = FileName;
			SizeF imgSize = new SizeF();
			if (true == CheckImportImageSize(ImageFileName, ref imgSize))
			{
				if ((imgSize.Width > _imageMaxSize) || (imgSize.Height > _imageMaxSize))
				{
					float fScale = _imageMaxSize / imgSize.Width;
					float fTmp = _imageMaxSize / imgSize.Height;
					if (fScale > fTmp)
					{
						fScale = fTmp;
					}
					imgSize.Width = fScale * imgSize.Width;
					imgSize.Height = fScale * imgSize.Height;
				}
				GraphicsData.UnselectAll();
				bImageBuffer = DrawImageBuffer();
				bDrawGroupSelect = true;
				SelectedRectangle = new RectangleF(new PointF(), imgSize);
				ActiveTool = DrawToolType.Image;
			}
			else
			{
				ActiveTool = DrawToolType.Pointer;
			}
		}
		
		/// <summary>
		/// Opens an image and adds it at once, centred on the origin (bStartPt false). Returns true
		/// only when LoadImage reports no error. Returns false on cancel, on a load error and on an
		/// exception, each error shown in a message box.
		/// </summary>
		public bool ImportImageAtCenter(ImageHandler.ImageProcessType ImageType, int Brightness, int Transparence, int Contrast)
		{
			try
			{
				string FileName = OpenImageFile();
				if (FileName != "")
				{
					// Only FontPatternDesigner runs the size check here, and only to set the
					// real-size and quality flags. The size it returns is discarded.
					if (AppName == AppType.FontPatternDesigner)
					{
						SizeF ImageSize = new SizeF();
						CheckImportImageSize(FileName, ref ImageSize);
					}
					int idx = FileName.LastIndexOf(System.IO.Path.DirectorySeparatorChar);
					ImpImagePath = FileName.Substring(0, idx);
					string strRet;
					strRet = LoadImage(FileName, ImageType, Brightness, Transparence, Contrast, false, new PointF());

					if (strRet != "")
					{
						MessageBox.Show("Error : " + strRet, "Import Image");
						return false;
					}
					else
						return true;
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show("Error : " + ex.Message, "Import Image");
				System.Windows.Forms.Cursor.Current = Cursors.Default;
				return false;
			}
			return false;
		}

		/// <summary>
		/// Returns the chosen path, or "" on cancel or exception. On OK it saves the folder in
		/// ImpImagePath, so the next dialog opens there.
		/// </summary>
		public string OpenImageFile()
		{
			try
			{
				string FileName = "";
				OpenFileDialogEx dlgOpen = new OpenFileDialogEx();
				dlgOpen.StartLocation = AddonWindowLocation.ParentRightTop;
				dlgOpen.DefaultViewMode = FolderViewMode.List;
				dlgOpen.OpenDialog.InitialDirectory = ImpImagePath;
				dlgOpen.OpenDialog.Title = "Import Image";
				dlgOpen.OpenDialog.Filter = "Image File|*.bmp;*.jpg;*.png;*.tif;*.tiff;*.gif|Bitmap (*.bmp)|*.bmp|JPEG (*.jpg)|*.jpg|TIFF (*.tif;*.tiff)|*.tif;*.tiff|GIF (*.gif)|*.gif|PNG (*.png)|*.png";
				if (dlgOpen.ShowDialog(this) == DialogResult.OK)
				{
					FileName = dlgOpen.OpenDialog.FileName;
					int idx = FileName.LastIndexOf(System.IO.Path.DirectorySeparatorChar);
					ImpImagePath = FileName.Substring(0, idx);
				}
				dlgOpen.Dispose();
				return FileName;
			}
			catch
			{
				return "";
			}
		}

		/// <summary>
		/// Returns true and sets imgSize only when the file decodes as a bitmap. Otherwise imgSize
		/// is left as passed. The whole file is read into memory and closed before decoding, so the
		/// bitmap does not hold it open.
		/// </summary>
		private bool CheckImportImageSize(string FileName, ref SizeF imgSize)
		{
			bool bRet = false;
			try
			{
				if (FileName != "")
				{
					FileStream fs = new FileStream(FileName, FileMode.Open, FileAccess.Read);
					int FileSize = (int)fs.Length;
					byte[] bytImage = new byte[FileSize];
					fs.Read(bytImage, 0, FileSize);
					fs.Close();
					Bitmap tmp = (Bitmap)Bitmap.FromStream(new MemoryStream(bytImage), false);
					if (tmp != null)
					{
						// Every call first resets the flags to real size and normal quality. The
						// Digitizer dialog may change them.
						_bLoadRealSize = true;
						_bHiQuality = false;
						// Size in display pixels is pixels divided by the file's DPI times the
						// screen DPI. For example, 600 px at 300 DPI is 2 inches, which gives 192
						// at 96 DPI.
						float ImageWidth = (tmp.Width / tmp.HorizontalResolution) * _dpiX;
						float ImageHeight = (tmp.Height / tmp.VerticalResolution) * _dpiY;
						if (AppName == AppType.Digitizer)
						{
							// The dialog is offered only when either axis differs from the screen
							// DPI by more than 10. If the user declines real size, the raw pixel
							// size is kept.
							if ((Math.Abs(tmp.HorizontalResolution - _dpiX) > 10) || (Math.Abs(tmp.VerticalResolution - _dpiY) > 10))
							{
								frmLoadImage frmLoad = new frmLoadImage(tmp, ImageWidth / _realScaleX, ImageHeight / _realScaleY);
								frmLoad.bHiQuality = _bHiQuality;
								frmLoad.ShowDialog();
								_bLoadRealSize = frmLoad.bLoadRealSize;
								_bHiQuality = frmLoad.bHiQuality;
								frmLoad.Dispose();
								if (!_bLoadRealSize)
								{
									ImageWidth = tmp.Width;
									ImageHeight = tmp.Height;
								}
							}
						}
						imgSize = new SizeF(ImageWidth, ImageHeight);
						tmp.Dispose();
						bRet = true;
					}
				}
			}
			catch
			{
			}
			return bRet;
		}

		/// <summary>
		/// Returns "" on success, and also when the name is empty or nothing decodes. Otherwise it
		/// returns the exception message. The wait cursor is restored on both paths.
		/// </summary>
		internal string LoadImage(string FileName, ImageHandler.ImageProcessType ImageType, int Brightness, int Transparence, int Contrast, bool bStartPt, PointF StartPt)
		{
			try
			{
				System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
				if (FileName != "")
				{
					FileStream fs = new FileStream(FileName, FileMode.Open, FileAccess.Read);
					int FileSize = (int)fs.Length;
					byte[] bytImage = new byte[FileSize];
					fs.Read(bytImage, 0, FileSize);
					fs.Close();

					Image tmp = Image.FromStream(new MemoryStream(bytImage), false);
					if (tmp != null)
					{
						float ImageWidth = tmp.Width;
						float ImageHeight = tmp.Height;
						// _bLoadRealSize comes from the last CheckImportImageSize call.
						if (true == _bLoadRealSize)
						{
							ImageWidth = (tmp.Width / tmp.HorizontalResolution) * _dpiX;
							ImageHeight = (tmp.Height / tmp.VerticalResolution) * _dpiY;
						}
						// Formatting with "F0" and parsing back rounds each dimension to the
						// nearest whole pixel.
						int iWidth = int.Parse(ImageWidth.ToString("F0"));
						int iHeight = int.Parse(ImageHeight.ToString("F0"));

						if ((iWidth > _imageMaxSize) || (iHeight > _imageMaxSize))
						{
							float fScale = _imageMaxSize / iWidth;
							float fTmp = _imageMaxSize / iHeight;
							if (fScale > fTmp)
							{
								fScale = fTmp;
							}
							iWidth = int.Parse((fScale * iWidth).ToString("F0"));
							iHeight = int.Parse((fScale * iHeight).ToString("F0"));
							// For the warning, pixel size is turned into millimetres as pixels /
							// scale × 0.1, matching the unit the message shows.
							ImageWidth = iWidth / _realScaleX * 0.1f;
							ImageHeight = iHeight / _realScaleY * 0.1f;
							MessageBox.Show("The image is too large, scale to " + ImageWidth.ToString("F0") + " (mm) x " + ImageHeight.ToString("F0") + " (mm) !", "Import Image", MessageBoxButtons.OK, MessageBoxIcon.Warning);
						}
						Color backColor = Color.White;
						int ScaleMode = 0;
						if (AppName == AppType.FontDesigner || AppName == AppType.FontPatternDesigner) ScaleMode = 3;
						Bitmap newBitmap = ImageHandler.ScaleBitmap((Bitmap)tmp, iWidth, iHeight, ScaleMode, backColor, _bHiQuality);
						// After one use, quality goes back to high until the next size check
						// resets it.
						_bHiQuality = true;
						GraphicsData.UnselectAll();
						// The image is centred on the origin. Width is negated and then divided as
						// an int, so an odd width of 101 gives -50.
						float fX = -newBitmap.Width / 2;
						float fY = -newBitmap.Height / 2;
						if (bStartPt)
						{
							fX = StartPt.X;
							fY = StartPt.Y;
						}
						shapeImage img = new shapeImage(fX, fY, newBitmap);
						// Digitizer images keep their default drawing parameters.
						if (AppName != AppType.Digitizer) img.SetDrawImageParameter(ImageType, img.EditRectangle, Brightness, Transparence, Contrast);

						img.Selected = true;
						img.ID = GraphicsData.GetAvailableID();
						GraphicsData.Add(img);
						// Each image gets a fresh undo ID, so undoing the import removes just this
						// image.
						int NewUndoID = GraphicsData.GetNewUndoID();
						GraphicsData.AddToUndoBuffer(img, OPType.New, NewUndoID, -1);
						LockAllImage(false);
					}
				}
				System.Windows.Forms.Cursor.Current = Cursors.Default;
				return "";
			}
			catch (Exception ex)
			{
				System.Windows.Forms.Cursor.Current = Cursors.Default;
				return ex.Message;
			}
		}

		/// <summary>
		/// Imports without clearing the current shapes.
		/// </summary>
		public void ImportEmbroideryFile()
        {
            ImportEmbroideryFile(false);
		}


        /// <summary>
        /// Returns true only when a reader is found and reports a positive count. The filter joins
        /// ImportFormats with ';', for example {dst, pes} gives "Embroidery File|*.dst;*.pes". Each
        /// ImportFormatManu entry is then appended as its own filter part, so each must be a full
        /// label|pattern pair.
        /// </summary>
        public bool ImportEmbroideryFile(bool bClean)
		{
			FileManager stichFile = null;
			int iRet = 0;
			string FileName = "";
			string FileExt = "";
			try
			{
				string dlgFilter = "Embroidery File|";
				for (int i = 0; i < FileManager.ImportFormats.Length; i++)
				{
					dlgFilter = dlgFilter + "*." + FileManager.ImportFormats[i];
					if (i != FileManager.ImportFormats.Length - 1)
					{
						dlgFilter = dlgFilter + ";";
					}
				}
				for (int i = 0; i < FileManager.ImportFormatManu.Length; i++)
				{
					dlgFilter = dlgFilter + "|" + FileManager.ImportFormatManu[i];
				}
				dlgFilter = dlgFilter + "|All files (*.*)|*.*";

                // 64-bit processes use the standard dialog. Others use the extended dialog
                // wrapper.
                if (VersionInfo.Is64bit())
                {
                    OpenFileDialog dlgOpen = new OpenFileDialog();
                    dlgOpen.InitialDirectory = _impFilePath;
                    dlgOpen.Title = "Import File";
                    dlgOpen.Filter = dlgFilter;
                    if (dlgOpen.ShowDialog(this) != DialogResult.OK)
                    {
                        dlgOpen.Dispose();
                        return false;
                    }
                    else
                    {
                        FileName = dlgOpen.FileName;
                    }
                    dlgOpen.Dispose();
                }else
                {
                    OpenFileDialogEx dlgOpen = new OpenFileDialogEx();
                    dlgOpen.OpenDialog.InitialDirectory = _impFilePath;
                    dlgOpen.OpenDialog.Title = "Import File";
                    dlgOpen.OpenDialog.Filter = dlgFilter;
                    if (dlgOpen.ShowDialog(this) != DialogResult.OK)
                    {
                        dlgOpen.Dispose();
                        return false;
                    }
                    else
                    {
                        FileName = dlgOpen.OpenDialog.FileName;
                    }
                    dlgOpen.Dispose();
                }
                    // The clear happens after a file is chosen but before it is read, so a read
                    // failure leaves the canvas empty.
                    if (bClean)
                {
                    GraphicsData.Clear();
                    if (this.AppName == AppType.GraftTool)
                    {
                        GridEnabled = false;
                        GridSnap = false;
                        bShowIndex = true;
                    }
                }
				int idx = FileName.LastIndexOf(System.IO.Path.DirectorySeparatorChar);
				_impFilePath = FileName.Substring(0, idx);
				// For example, "C:\d\rose.DST" gives the extension "dst" and the base name "rose".
				// Matching is case-insensitive because of ToLower.
				int FileExtIdx = FileName.LastIndexOf('.');
				if (FileExtIdx > 0) { FileExt = FileName.Substring(FileExtIdx + 1).ToLower(); }
				_impFileName = FileName.Substring(idx + 1, FileExtIdx - idx - 1);
				Cursor.Current = Cursors.WaitCursor;
				// Each known extension builds its own reader and reads the file. Any other
				// extension shows an error and returns false.
				switch (FileExt)
				{
					case "zhs":
						stichFile = new ZHSFile();
						iRet = stichFile.ReadFile(FileName);
						break;
					case "dst":
						stichFile = new DSTFile();
						iRet = stichFile.ReadFile(FileName);
						break;
					case "pes":
						stichFile = new PESFile();
						iRet = stichFile.ReadFile(FileName);
						break;
					case "pec":
						stichFile = new PECFile();
						iRet = stichFile.ReadFile(FileName);
						break;
					case "exp":
						stichFile = new EXPFile();
						iRet = stichFile.ReadFile(FileName);
						break;
					case "jef":
						stichFile = new JEFFile();
						iRet = stichFile.ReadFile(FileName);
						break;
					case "sew":
						stichFile = new SEWFile();
						iRet = stichFile.ReadFile(FileName);
						break;
					case "pcs":
						stichFile = new PCSFile();
						iRet = stichFile.ReadFile(FileName);
						break;
					case "vp3":
						stichFile = new VP3File();
						iRet = stichFile.ReadFile(FileName);
						break;
					case "xxx":
						stichFile = new XXXFile();
						iRet = stichFile.ReadFile(FileName);
						break;
					case "hus":
						stichFile = new HUSFile();
						iRet = stichFile.ReadFile(FileName);
						break;
					case "vip":
						stichFile = new VIPFile();
						iRet = stichFile.ReadFile(FileName);
						break;
					default:
						MessageBox.Show("Can't import this file !!", "Import File", MessageBoxButtons.OK, MessageBoxIcon.Error);
						return false;
				}
				// A count of zero or less from ReadFile is treated as a failed read.
				if (iRet > 0)
				{
					ImportEmbroideryFile(stichFile);
					return true;
				}
				else
				{
					MessageBox.Show("The file is reading error !", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
				return false;
			}
			catch (Exception ex)
			{
				MessageBox.Show("Exception:" + ex.Message, "Import Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
		}

		/// <summary>
		/// Converts each stitch block into a shapeStitch in the block's color. The stitch points
		/// are scaled in place by the real scale factors. The cursor is reset and the file disposed
		/// after success and after an exception alike.
		/// </summary>
		public void ImportEmbroideryFile(FileManager stitchFile)
		{
			try
			{
				GraphicsData.UnselectAll();
				shapeStitch shStitch = null;
				// All blocks share one undo ID, so the whole import undoes as one step.
				int NewUndoID = GraphicsData.GetNewUndoID();
				for (int i = 0; i < stitchFile.StitchBlockList.Count; i++)
				{
					clsStitchBlock stitchBlock = stitchFile.StitchBlockList[i];
					Color crColor = Color.FromArgb(255, stitchBlock.colorR, stitchBlock.colorG, stitchBlock.colorB);
					for (int j = 0; j < stitchBlock.StitchPath.Count; j++)
					{
						CommonLib.clsStitchPoint stitch = stitchBlock.StitchPath[j];
						stitch.Pt = new PointF(stitch.Pt.X * _realScaleX, stitch.Pt.Y * _realScaleY);
						// The changed point is stored back, so the scaling lasts even if the point
						// is a value type.
						stitchBlock.StitchPath[j] = stitch;
					}
					shStitch = new shapeStitch(stitchBlock.StitchPath, crColor, stitchBlock.BrandName, stitchBlock.ColorName, stitchBlock.ColorNo);
					shStitch.Selected = true;
					shStitch.NewSizeData();
					shStitch.ID = GraphicsData.GetAvailableID();
					shStitch.AppliqueStep = stitchBlock.AppliqueStep;
					GraphicsData.Add(shStitch);
					GraphicsData.AddToUndoBuffer(shStitch, OPType.New, NewUndoID, -1);
				}

				GraphicShape shp = null;
				// Grouping runs only when at least one block was added. GraftTool groups by
				// stitches, and other apps group the current selection.
				if (stitchFile.StitchBlockList.Count >= 1)
				{
					GraphicsData.ReSetStitchesOrder();
					if (this.AppName == AppType.GraftTool)
					{
						shp = GraphicsData.GroupStitches(NewUndoID);
					}
					else
					{
						shp = GraphicsData.GroupSelection(NewUndoID);
					}
				}

				if (shp != null && AppName == AppType.QuiltTool)
				{
					RectangleF rectTmp = shp.SizeRectangle;
					// The fit ratio is the smaller of the hoop-to-design ratios, capped at 1, so
					// designs are only ever shrunk. For example, a 400x100 design in a 200x100
					// hoop gives 0.5.
					float fScale = HoopRectangle.Width / rectTmp.Width;
					float fTmp = HoopRectangle.Height / rectTmp.Height;
					if (fTmp < fScale) { fScale = fTmp; }
					if (fScale > 1) { fScale = 1; }
					GraphicsData.PresetResizeRectangle(fScale, fScale, 5);
					shp.NewSizeData();
					// The group is moved so its centre lands on the hoop centre.
					shp.Move(this.HoopRectangle.Left + this.HoopRectangle.Width / 2f - shp.Center.X,
						this.HoopRectangle.Top + this.HoopRectangle.Height / 2f - shp.Center.Y);
				}
				else if (shp != null && AppName == AppType.GraftTool)
				{
					// In GraftTool the group is deselected and centred without scaling.
					shp.Selected = false;
					shp.Move(this.HoopRectangle.Left + this.HoopRectangle.Width / 2f - shp.Center.X,
						this.HoopRectangle.Top + this.HoopRectangle.Height / 2f - shp.Center.Y);
				}
				bImageBuffer = false;
				this.Refresh();
			}
			catch (Exception ex)
			{
				MessageBox.Show("Exception:" + ex.Message, "Import Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			System.Windows.Forms.Cursor.Current = Cursors.Default;
			if (stitchFile != null)
				stitchFile.Dispose();
		}

		/// <summary>
		/// A stitch pick is imported at once. A shape pick is stored and placed later with the
		/// Shape tool.
		/// </summary>
		public void ImportFromLibrary()
		{
			frmLibrary dlg = new frmLibrary(this);
            if (dlg.ShowDialog() == DialogResult.OK)
			{
                if (dlg.bImportStitch)
				{
					ImportEmbroideryFile(dlg.SelStitch);
				}
				else
				{
					SelLibShape = dlg.SelShape;
					ActiveTool = DrawToolType.Shape;
				}
			}
		}

		/// <summary>
		/// AbortCurrentData returning false means the user cancelled, and everything is left as it
		/// was. Otherwise it clears the shapes, file name, zoom and hoop/fabric settings.
		/// </summary>
		public bool NewFile()
		{
			bool NotCancel = AbortCurrentData();
			if (NotCancel == false)
				return false;
			GraphicsData.Clear();
			ActiveTool = DrawToolType.Pointer;
			_currFileName = "";
			_zoomScale = 1f;
			ResetHoopFabricData();
			this.Refresh();
			return true;
		}

		/// <summary>
		/// With an empty FileName the user is asked for a file. Data is cleared before the header
		/// is checked, so a rejected file leaves an empty design. Each failure shows a message,
		/// using localized text when available, and returns false.
		/// </summary>
		public bool ReadSED(string FileName)
		{
			FileStream fs = null;
			try
			{
				bool NotCancel = AbortCurrentData();
				if (NotCancel == false)
				{
					return false;
				}
				if (FileName == "")
				{
					System.Windows.Forms.OpenFileDialog dlgOpen = new System.Windows.Forms.OpenFileDialog();
					dlgOpen.InitialDirectory = _currFilePath;
					dlgOpen.DefaultExt = "sed";
					dlgOpen.Title = "Open sed";
					dlgOpen.Filter = "sed (*.sed)|*.sed|All files (*.*)|*.*";
					if (CommonLib.Settings.curLanguage != null)
					{
						string Message = CommonLib.Settings.curLanguage.ApplyMessage("Title_OpenSed");
						if (!string.IsNullOrEmpty(Message))
						{
							dlgOpen.Title = Message;
						}
					}
					if (dlgOpen.ShowDialog() != DialogResult.OK)
					{
						dlgOpen.Dispose();
						return false;
					}
					else
					{
						FileName = dlgOpen.FileName;
					}
					dlgOpen.Dispose();
				}
				Cursor.Current = Cursors.WaitCursor;
				int idx = FileName.LastIndexOf(System.IO.Path.DirectorySeparatorChar);
				_currFilePath = FileName.Substring(0, idx);
				_currFileName = FileName;
				if (this.PreviewAllDlg != null)
				{
					this.PreviewAllDlg.bForceSynRect = true;
				}
				ResetHoopFabricData();
				GraphicsData.Clear();

				fs = File.OpenRead(FileName);
				BinaryReader brdr = new BinaryReader(fs);
				// PeekChar gives -1 at end of stream. A zero first byte would be an empty
				// length-prefixed id string.
				if (brdr.PeekChar() < 1)
				{
					string caption = "Error";
					string text = "The file is empty !";
					if (CommonLib.Settings.curLanguage != null)
					{
						string Message = CommonLib.Settings.curLanguage.ApplyMessage("MsgTip_Error");
						if (!string.IsNullOrEmpty(Message))
						{
							caption = Message;
						}
						Message = CommonLib.Settings.curLanguage.ApplyMessage("Msg_EmptyFile");
						if (!string.IsNullOrEmpty(Message))
						{
							text = Message;
						}
					}
					MessageBox.Show(text, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
					brdr.Close();
					return false;
				}
				string idString = brdr.ReadString();
				if (idString != SEDFileID)
				{
					string caption = "Error";
					string text = "The file format is not available !";
					if (CommonLib.Settings.curLanguage != null)
					{
						string Message = CommonLib.Settings.curLanguage.ApplyMessage("MsgTip_Error");
						if (!string.IsNullOrEmpty(Message))
						{
							caption = Message;
						}
						Message = CommonLib.Settings.curLanguage.ApplyMessage("Msg_NoSupportFormat");
						if (!string.IsNullOrEmpty(Message))
						{
							text = Message;
						}
					}
					MessageBox.Show(text, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
					brdr.Close();
					return false;
				}
				string versionString = brdr.ReadString();
				// Five version strings are accepted. The version is passed to ReadObject, which
				// parses the objects accordingly.
				if (versionString != "1.0" && versionString != "T1.0" && versionString != "T1.1" && versionString != "1.1" && versionString != "1.11")
				{
					string caption = "Error";
					string text = "The file format is not available !";
					if (CommonLib.Settings.curLanguage != null)
					{
						string Message = CommonLib.Settings.curLanguage.ApplyMessage("MsgTip_Error");
						if (!string.IsNullOrEmpty(Message))
						{
							caption = Message;
						}
						Message = CommonLib.Settings.curLanguage.ApplyMessage("Msg_NoSupportFormat");
						if (!string.IsNullOrEmpty(Message))
						{
							text = Message;
						}
					}
					MessageBox.Show(text, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
					brdr.Close();
					return false;
				}
				// The hoop size is stored as "WidthXHeight", for example "200X140". The first hoop
				// whose size matches exactly becomes current. If none matches, the current index
				// stays as it was.
				string[] sizeStrings = brdr.ReadString().Split('X');
				float fWidth = 0;
				float fHeight = 0;
				if ((sizeStrings.Length == 2) && (float.TryParse(sizeStrings[0], out fWidth)) && (float.TryParse(sizeStrings[1], out fHeight)))
				{
					for (int i = 0; i < _hoopData.Count; i++)
					{
						clsHoopData hoop = (clsHoopData)_hoopData[i];
						if ((hoop.Width == fWidth) && (hoop.Height == fHeight))
						{
							_currHoopIdx = i;
							break;
						}
					}
				}
				if (!GraphicsData.ReadObject(brdr, _realScaleX, _realScaleY, versionString))
				{
					GraphicsData.Clear();
					this.Refresh();
					string caption = "Error";
					string text = "The file format is not available !";
					if (CommonLib.Settings.curLanguage != null)
					{
						string Message = CommonLib.Settings.curLanguage.ApplyMessage("MsgTip_Error");
						if (!string.IsNullOrEmpty(Message))
						{
							caption = Message;
						}
						Message = CommonLib.Settings.curLanguage.ApplyMessage("Msg_ReadFileErr");
						if (!string.IsNullOrEmpty(Message))
						{
							text = Message;
						}
					}
					MessageBox.Show(text, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
					fs.Close();
					return false;
				}

				// The fabric block is optional. It is read only after the stitch order loads and
				// more data remains, so files without it still open.
				if (GraphicsData.ReadStitchOrderData(brdr) && brdr.PeekChar() != -1)
				{
					byte r = brdr.ReadByte();
					byte g = brdr.ReadByte();
					byte b = brdr.ReadByte();
					_fabricColor = Color.FromArgb(r, g, b);
					_fabricColorIdx = brdr.ReadInt32();
					_fabricName = brdr.ReadString();
					_fabricTypeNo = brdr.ReadString();
					// The image length and bytes are present only under the same named-fabric
					// condition WriteSED uses.
					if ((_fabricColorIdx < 64) && (_fabricName != "") && (_fabricTypeNo != ""))
					{
						int ImgSize = brdr.ReadInt32();
						byte[] Img = brdr.ReadBytes(ImgSize);
						FabricPattern = ImageHandler.byteArrayToImage(Img);
					}
				}
				fs.Close();
				// After loading, the view goes back to zoom 1 with stitches, images and hoop
				// visible.
				_zoomScale = 1;
				_stitchVisible = true;
				_imageVisible = true;
				_hoopVisible = true;
				GraphicsData.SetDataRectangle();
				ResizeDrawArea();
				ActiveTool = DrawToolType.Pointer;
				this.Refresh();
				return true;
			}
			catch (Exception ex)
			{
				MessageBox.Show("Exception:" + ex.Message, "Read SED Error");
				if (fs != null)
				{
					fs.Close();
				}
				this.Refresh();
				return false;
			}
		}

		/// <summary>
		/// FileMode.Create truncates any existing file. The change flag is cleared only after every
		/// field is written.
		/// </summary>
		public bool WriteSED(string FileName)
		{
			FileStream fs = null;
			try
			{
				fs = File.Open(FileName, FileMode.Create);
				BinaryWriter bwr = new BinaryWriter(fs);
				bwr.Write(SEDFileID);
				bwr.Write(FileVersion);
				// The hoop size string uses the same "WidthXHeight" form that ReadSED splits on
				// 'X'.
				string str = _hoopData[_currHoopIdx].Width + "X" + _hoopData[_currHoopIdx].Height;
				bwr.Write(str);
				GraphicsData.WriteObject(bwr, _realScaleX, _realScaleY);
				GraphicsData.WriteStitchOrderData(bwr);
				//write fabric data
				byte r = _fabricColor.R;
				byte g = _fabricColor.G;
				byte b = _fabricColor.B;
				bwr.Write(r);
				bwr.Write(g);
				bwr.Write(b);
				bwr.Write(_fabricColorIdx);
				bwr.Write(_fabricName);
				bwr.Write(_fabricTypeNo);
				// ReadSED reads the fabric image only for a named fabric, so only then is it written.
				if ((_fabricColorIdx < 64) && (_fabricName != "") && (_fabricTypeNo != ""))
				{
					byte[] img = ImageHandler.imageToByteArray(FabricPattern);
					bwr.Write(img.Length);
					bwr.Write(img);
				}
				fs.Close();
				GraphicsData.DataIsChanged = false;
				return true;
			}
			catch (Exception ex)
			{
				if (fs != null)
				{
					fs.Close();
				}
				if (ex.Message != null)
					MessageBox.Show("Exception:" + ex.Message, "WriteSED Error");
				return false;
			}
		}

		/// <summary>
		/// Refuses to save when there are no stitch shapes. In Digitizer it asks first when
		/// stitches fall outside the hoop. Returns SaveZHS's result, or false on exception.
		/// </summary>
		public bool WriteZHS(string FileName)
		{
			FileStream fs = null;
			try
			{
				if (!GraphicsData.IsExistStitch())
				{
					string caption = "Warning";
					string text = "There is no stitch object to save !";
					if (CommonLib.Settings.curLanguage != null)
					{
						string Message = CommonLib.Settings.curLanguage.ApplyMessage("MsgTip_Warning");
						if (!string.IsNullOrEmpty(Message))
						{
							caption = Message;
						}
						Message = CommonLib.Settings.curLanguage.ApplyMessage("Msg_NoStitchObjForSave");
						if (!string.IsNullOrEmpty(Message))
						{
							text = Message;
						}
					}
					MessageBox.Show(text, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return false;
				}
				// Check stitches outside hoop
				if (AppName == AppType.Digitizer && this.IsStitchOutHoop())
				{
					string caption = "Warning";
					string text = "Stitches are out of the hoop size !! Do you want to save the data anyway ?";
					if (CommonLib.Settings.curLanguage != null)
					{
						string Message = CommonLib.Settings.curLanguage.ApplyMessage("MsgTip_Warning");
						if (!string.IsNullOrEmpty(Message))
						{
							caption = Message;
						}
						Message = CommonLib.Settings.curLanguage.ApplyMessage("Msg_OutOfRangAndSave");
						if (!string.IsNullOrEmpty(Message))
						{
							text = Message;
						}
					}
					if (MessageBox.Show(text, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
					{
						return false;
					}
				}

				fs = File.Open(FileName, FileMode.Create);
				BinaryWriter bwr = new BinaryWriter(fs);
				string HoopNo = _hoopData[_currHoopIdx].HoopNo;
				// The hoop dimensions are cast to short for the ZHS header.
				short width = (short)_hoopData[_currHoopIdx].Width;
				short height = (short)_hoopData[_currHoopIdx].Height;
				bool bRet = GraphicsData.SaveZHS(bwr, _realScaleX, _realScaleY, _unitScale, HoopNo, width, height);
				fs.Close();
				return bRet;
			}
			catch (Exception ex)
			{
				MessageBox.Show("Exception:" + ex.Message, "WriteZHS Error");
				if (fs != null)
				{
					fs.Close();
				}
				return false;
			}
		}
	}
}
