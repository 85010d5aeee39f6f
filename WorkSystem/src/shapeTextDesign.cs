/*
 * Lays out a text string as vector letter shapes on the drawing canvas, in a row, in a column or
 * along a separate guide path, and draws, moves, resizes and serializes them. Each letter's
 * geometry arrives in font units, either from a list of shapeFont objects in CreateLetterFontData
 * or from a file in ReadFile, and is kept in _letterDesignList. BuildLetterFontData then scales
 * and positions copies of those letters into _letterFontList, which Draw, Move, ScaleText and the
 * export getters work on. Resizing happens in two steps: PresetResizeRectangle records a pending
 * uniform scale and a target rectangle, and NewSizeData applies it and recomputes SizeRectangle
 * and the hit-test area. A file holds the font-unit letters rather than the laid-out ones, so the
 * layout is rebuilt after every read.
 */
using CommonLib;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;
using LineStitchOptionType = CommonLib.ZH_StitchGlobal.LineStitchOptionType;
using VectorPathType = CommonLib.ZH_StitchGlobal.VectorPathType;

namespace WorkSystem
{
	/// <summary>
	/// Initialize switches FixedRatio on, and the resize handles feed a single scale factor into
	/// both axes, so resizing keeps the text's proportions.
	/// </summary>
	public class shapeTextDesign : shapeRectangle
	{
		/// <summary>
		/// Leaves every letter list empty; Clone fills a new instance afterwards through
		/// CopyProperty.
		/// </summary>
		public shapeTextDesign()
		{
			this._text = "";
			this.Initialize();
		}

		/// <summary>
		/// Initialize runs first because it replaces LetterIDList and the letter lists with new
		/// empty ones. The 1 by 1 rectangles at (x, y) only mark the start point that
		/// BuildLetterFontData lays letters out from. No letters exist until CreateLetterFontData
		/// is called, and LetterIDList keeps the caller's list itself, not a copy.
		/// </summary>
		public shapeTextDesign(float x, float y, string sText, string sFontName, int iTextSize, short iFontType, string sFontFileName, List<int> LetterIDList, float RealScaleX, float RealScaleY)
		{
			this.Initialize();
			base.SizeRectangle = new RectangleF(x, y, 1f, 1f);
			base.PresetRectangle = new RectangleF(x, y, 1f, 1f);
			this._text = sText;
			this._fontName = sFontName;
			this._fontFileName = sFontFileName;
			this._fontType = iFontType;
			this._size = iTextSize;
			// _size is ten times the scale, so a size of 12 gives a scale of 1.2.
			this._scaleSize = (float)this._size / 10f;
			this.LetterIDList = LetterIDList;
			this._unitRealScaleX = RealScaleX;
			this._unitRealScaleY = RealScaleY;
			// Every letter box is 100 file units tall, converted to canvas units by the vertical
			// scale; BuildLetterFontData gives this height to all letters.
			this._letterHeight = 100f * this._unitRealScaleY;
			// _space and _alignType are still 0 here, so this sets _pixelSpace to 0 until SetSpace
			// is called again.
			this.SetSpace(this._space);
		}

		public string Text
		{
			get
			{
				return this._text;
			}
			set
			{
				this._text = value;
			}
		}

		public string FontName
		{
			get
			{
				return this._fontName;
			}
			set
			{
				this._fontName = value;
			}
		}

		public string FontFileName
		{
			get
			{
				return this._fontFileName;
			}
			set
			{
				this._fontFileName = value;
			}
		}

		public short FontType
		{
			get
			{
				return this._fontType;
			}
			set
			{
				this._fontType = value;
			}
		}

		public short AlignType
		{
			get
			{
				return this._alignType;
			}
		}

		public int Space
		{
			get
			{
				return this._space;
			}
		}

		public float PixelSpace
		{
			get
			{
				return this._pixelSpace;
			}
		}

		public int Size
		{
			get
			{
				return this._size;
			}
			set
			{
				// Changing the size updates _scaleSize but does not rescale letters already in
				// _letterFontList. NewSizeData only applies a pending _presetScale, so the new
				// scale shows once BuildLetterFontData runs again.
				this._size = value;
				this._scaleSize = (float)this._size / 10f;
				this.NewSizeData();
			}
		}

		public float ScaleSize
		{
			get
			{
				return this._scaleSize;
			}
			// Setting this directly leaves _size unchanged; NewSizeData recomputes _size only when
			// it applies a pending resize.
			set
			{
				this._scaleSize = value;
			}
		}

		public override Color FillColor
		{
			get
			{
				return this._fillColor;
			}
			set
			{
				this._fillColor = value;
			}
		}

		public override Color PenColor
		{
			get
			{
				return this._penColor;
			}
			set
			{
				this._penColor = value;
			}
		}

		/// <summary>
		/// Text is always filled: _filled is set and both colours start as black. The new lists
		/// created here discard any letters or path points held before.
		/// </summary>
		public override void Initialize()
		{
			base.Initialize();
			this._penColor = Color.Black;
			this._fillColor = Color.Black;
			this._filled = true;
			base.PenWidth = 1;
			this.LetterIDList = new List<int>();
			this._letterFontList = new List<shapeTextDesign.clsLetterFont>();
			this._letterDesignList = new List<shapeTextDesign.clsLetterFont>();
			this._pathList = new List<PointF>();
			base.FixedRatio = true;
		}

		public override GraphicShape Clone()
		{
			shapeTextDesign shapeTextDesign = new shapeTextDesign();
			shapeTextDesign.CopyProperty(this);
			return shapeTextDesign;
		}

		public override void CopyProperty(GraphicShape shapeObj)
		{
			try
			{
				base.CopyProperty(shapeObj);
				// The cast throws for any other shape type. The catch below turns that, like every
				// failure in the copy, into a message box and leaves the fields copied so far in
				// place.
				shapeTextDesign shapeTextDesign = (shapeTextDesign)shapeObj;
				this._text = shapeTextDesign._text;
				this._fontName = shapeTextDesign._fontName;
				this._fontFileName = shapeTextDesign._fontFileName;
				this._fontType = shapeTextDesign._fontType;
				this._alignType = shapeTextDesign._alignType;
				this._letterAlign = shapeTextDesign._letterAlign;
				this._letterRotated = shapeTextDesign._letterRotated;
				this._otherSide = shapeTextDesign._otherSide;
				this._hType = shapeTextDesign._hType;
				this._vType = shapeTextDesign._vType;
				this._space = shapeTextDesign._space;
				this._pixelSpace = shapeTextDesign._pixelSpace;
				this._size = shapeTextDesign._size;
				this._scaleSize = shapeTextDesign._scaleSize;
				this._unitRealScaleX = shapeTextDesign._unitRealScaleX;
				this._unitRealScaleY = shapeTextDesign._unitRealScaleY;
				this._letterHeight = shapeTextDesign._letterHeight;
				this.bRegion = shapeTextDesign.bRegion;
				this.RegionColor = shapeTextDesign.RegionColor;
				this.RegionBrandName = shapeTextDesign.RegionBrandName;
				this.RegionColorName = shapeTextDesign.RegionColorName;
				this.RegionColorNo = shapeTextDesign.RegionColorNo;
				this.RegionGauge = shapeTextDesign.RegionGauge;
				this.RegionLength = shapeTextDesign.RegionLength;
				this.RegionStitchType = shapeTextDesign.RegionStitchType;
				this.bLongStitch = shapeTextDesign.bLongStitch;
				this.bOutline = shapeTextDesign.bOutline;
				this.OutlineColor = shapeTextDesign.OutlineColor;
				this.OutlineBrandName = shapeTextDesign.OutlineBrandName;
				this.OutlineColorName = shapeTextDesign.OutlineColorName;
				this.OutlineColorNo = shapeTextDesign.OutlineColorNo;
				this.OutlineStitchType = shapeTextDesign.OutlineStitchType;
				this.OutlineLength = shapeTextDesign.OutlineLength;
				this.OutlineStitchTimes = shapeTextDesign.OutlineStitchTimes;
				this.OutlineGauge = shapeTextDesign.OutlineGauge;
				this.OutlineWidth = shapeTextDesign.OutlineWidth;
				this.bOutlineUnderLay = shapeTextDesign.bOutlineUnderLay;
				this.bStitchPath = shapeTextDesign.bStitchPath;
				// Letter IDs and both letter lists are copied point by point, so the copy can be
				// moved or scaled without touching the source geometry.
				this.LetterIDList.Clear();
				foreach (int item in shapeTextDesign.LetterIDList)
				{
					this.LetterIDList.Add(item);
				}
				this._letterDesignList.Clear();
				foreach (shapeTextDesign.clsLetterFont clsLetterFont in shapeTextDesign._letterDesignList)
				{
					shapeTextDesign.clsLetterFont clsLetterFont2 = new shapeTextDesign.clsLetterFont();
					clsLetterFont2.Bound = clsLetterFont.Bound;
					foreach (clsLetterBlockData clsLetterBlockData in clsLetterFont.BlockList)
					{
						clsLetterBlockData clsLetterBlockData2 = new clsLetterBlockData();
						clsLetterBlockData2.BlockType = clsLetterBlockData.BlockType;
						List<PointF> blockPts = clsLetterBlockData.BlockPts;
						for (int i = 0; i < blockPts.Count; i++)
						{
							PointF item2 = new PointF(blockPts[i].X, blockPts[i].Y);
							clsLetterBlockData2.BlockPts.Add(item2);
						}
						blockPts = clsLetterBlockData.SkeletonPts;
						for (int j = 0; j < blockPts.Count; j++)
						{
							PointF item3 = new PointF(blockPts[j].X, blockPts[j].Y);
							clsLetterBlockData2.SkeletonPts.Add(item3);
						}
						clsLetterFont2.BlockList.Add(clsLetterBlockData2);
					}
					foreach (List<PointF> list in clsLetterFont.OutlinesList)
					{
						List<PointF> list2 = new List<PointF>();
						for (int k = 0; k < list.Count; k++)
						{
							PointF item4 = new PointF(list[k].X, list[k].Y);
							list2.Add(item4);
						}
						clsLetterFont2.OutlinesList.Add(list2);
					}
					this._letterDesignList.Add(clsLetterFont2);
				}
				this._letterFontList.Clear();
				foreach (shapeTextDesign.clsLetterFont clsLetterFont3 in shapeTextDesign._letterFontList)
				{
					shapeTextDesign.clsLetterFont clsLetterFont4 = new shapeTextDesign.clsLetterFont();
					clsLetterFont4.Bound = clsLetterFont3.Bound;
					foreach (clsLetterBlockData clsLetterBlockData3 in clsLetterFont3.BlockList)
					{
						clsLetterBlockData clsLetterBlockData4 = new clsLetterBlockData();
						clsLetterBlockData4.BlockType = clsLetterBlockData3.BlockType;
						List<PointF> blockPts2 = clsLetterBlockData3.BlockPts;
						for (int l = 0; l < blockPts2.Count; l++)
						{
							PointF item5 = new PointF(blockPts2[l].X, blockPts2[l].Y);
							clsLetterBlockData4.BlockPts.Add(item5);
						}
						blockPts2 = clsLetterBlockData3.SkeletonPts;
						for (int m = 0; m < blockPts2.Count; m++)
						{
							PointF item6 = new PointF(blockPts2[m].X, blockPts2[m].Y);
							clsLetterBlockData4.SkeletonPts.Add(item6);
						}
						clsLetterFont4.BlockList.Add(clsLetterBlockData4);
					}
					foreach (List<PointF> list3 in clsLetterFont3.OutlinesList)
					{
						List<PointF> list4 = new List<PointF>();
						for (int n = 0; n < list3.Count; n++)
						{
							PointF item7 = new PointF(list3[n].X, list3[n].Y);
							list4.Add(item7);
						}
						clsLetterFont4.OutlinesList.Add(list4);
					}
					this._letterFontList.Add(clsLetterFont4);
				}
				this._pathType = shapeTextDesign._pathType;
				this._pathList.Clear();
				foreach (PointF pointF in shapeTextDesign._pathList)
				{
					this._pathList.Add(new PointF(pointF.X, pointF.Y));
				}
				// Cloning the guide path keeps the copy from sharing that shape object with the
				// source.
				if (shapeTextDesign._shapePath != null)
				{
					GraphicShape graphicShape = shapeTextDesign._shapePath.Clone();
					this._shapePath = graphicShape;
				}
			}
			catch (Exception ex)
			{
				string text = "Error : " + ex.Message;
				MessageBox.Show(text, "CopyProperty");
			}
		}

		/// <summary>
		/// Only the laid-out letters are disposed here; clsLetterFont.Dispose empties their point
		/// lists.
		/// </summary>
		public override void Dispose()
		{
			this.LetterIDList.Clear();
			foreach (shapeTextDesign.clsLetterFont clsLetterFont in this._letterFontList)
			{
				clsLetterFont.Dispose();
			}
			this._letterFontList.Clear();
			this._pathList.Clear();
			base.Dispose();
		}

		/// <summary>
		/// Builds the letter polygons (block type 0) into path, the curve, polyline and outline
		/// strokes into path2, and the guide path into path3. Each is rotated about Center and then
		/// mapped to the screen by ZoomTranslate. Block types other than 0, 1 and 3 are not drawn.
		/// Any exception is swallowed, so a bad letter only stops this shape from being drawn.
		/// </summary>
		public override void Draw(Graphics g, float ZoomFactor, PointF Pan)
		{
			try
			{
				if (this.Visible)
				{
					// This sets the smoothing mode on the caller's Graphics and does not restore
					// it.
					g.SmoothingMode = SmoothingMode.AntiAlias;
					Pen pen = new Pen(this.PenColor, (float)base.PenWidth);
					Brush brush = new SolidBrush(this.FillColor);
					GraphicsPath path = new GraphicsPath();
					GraphicsPath path2 = new GraphicsPath();
					GraphicsPath path3 = new GraphicsPath();
					GraphicsPath path4 = new GraphicsPath();
					Region region = null;
					this.DrawAlignPath(path3);
					for (int i = 0; i < this._letterFontList.Count; i++)
					{
						shapeTextDesign.clsLetterFont clsLetterFont = this._letterFontList[i];
						foreach (clsLetterBlockData clsLetterBlockData in clsLetterFont.BlockList)
						{
							// StartFigure keeps each curve or polyline block from being joined to
							// the end of the previous block.
							path2.StartFigure();
							if (clsLetterBlockData.BlockType == 0)
							{
								path.AddPolygon(clsLetterBlockData.BlockPts.ToArray());
								// The fill region gets its own copy of each polygon, rotated and
								// zoomed here, because the shared paths are only transformed after
								// the loop and the region must already be in screen coordinates
								// when FillRegion runs.
								GraphicsPath graphicsPath = new GraphicsPath();
								graphicsPath.AddPolygon(clsLetterBlockData.BlockPts.ToArray());
								if (base.Rotation != 0)
								{
									Matrix matrix = new Matrix();
									matrix.RotateAt((float)base.Rotation, base.Center, MatrixOrder.Append);
									graphicsPath.Transform(matrix);
								}
								this.ZoomTranslate(graphicsPath, ZoomFactor, Pan);
								// The first polygon creates the region and later ones are merged
								// with Union, so overlapping polygons from different blocks are
								// all filled instead of cancelling out.
								if (region == null)
								{
									region = new Region(graphicsPath);
								}
								else
								{
									region.Union(graphicsPath);
								}
								graphicsPath.Dispose();
							}
							else if (clsLetterBlockData.BlockType == 3)
							{
								path2.AddCurve(clsLetterBlockData.BlockPts.ToArray());
							}
							else if (clsLetterBlockData.BlockType == 1)
							{
								path2.AddLines(clsLetterBlockData.BlockPts.ToArray());
							}
						}
						if (clsLetterFont.OutlinesList.Count > 0)
						{
							foreach (List<PointF> list in clsLetterFont.OutlinesList)
							{
								path2.AddPolygon(list.ToArray());
							}
						}
					}
					if (base.Rotation != 0)
					{
						Matrix matrix2 = new Matrix();
						matrix2.RotateAt((float)base.Rotation, base.Center, MatrixOrder.Append);
						path.Transform(matrix2);
						path2.Transform(matrix2);
						path3.Transform(matrix2);
						path4.Transform(matrix2);
					}
					this.ZoomTranslate(path, ZoomFactor, Pan);
					this.ZoomTranslate(path2, ZoomFactor, Pan);
					this.ZoomTranslate(path3, ZoomFactor, Pan);
					this.ZoomTranslate(path4, ZoomFactor, Pan);
					// The guide path is stroked only while a guide shape is attached, in that
					// shape's pen colour.
					if (this._shapePath != null)
					{
						g.DrawPath(new Pen(this._shapePath.PenColor), path3);
					}
					// The fill is drawn first so the polygon and outline strokes drawn next sit on
					// top of it.
					if (region != null)
					{
						g.FillRegion(brush, region);
					}
					g.DrawPath(Pens.Red, path4);
					g.DrawPath(pen, path);
					g.DrawPath(pen, path2);
					path.Dispose();
					path2.Dispose();
					path3.Dispose();
					path4.Dispose();
					if (region != null)
					{
						region.Dispose();
					}
					pen.Dispose();
					brush.Dispose();
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Shifts the laid-out letters, their bounds and the guide path points by (dx, dy).
		/// _letterDesignList stays in font units and is not moved. NewSizeData then recomputes
		/// SizeRectangle and the hit area from the moved points.
		/// </summary>
		public override void Move(float dx, float dy)
		{
			foreach (shapeTextDesign.clsLetterFont clsLetterFont in this._letterFontList)
			{
				foreach (clsLetterBlockData clsLetterBlockData in clsLetterFont.BlockList)
				{
					for (int i = 0; i < clsLetterBlockData.BlockPts.Count; i++)
					{
						clsLetterBlockData.BlockPts[i] = new PointF(clsLetterBlockData.BlockPts[i].X + dx, clsLetterBlockData.BlockPts[i].Y + dy);
					}
					for (int j = 0; j < clsLetterBlockData.SkeletonPts.Count; j++)
					{
						clsLetterBlockData.SkeletonPts[j] = new PointF(clsLetterBlockData.SkeletonPts[j].X + dx, clsLetterBlockData.SkeletonPts[j].Y + dy);
					}
				}
				foreach (List<PointF> list in clsLetterFont.OutlinesList)
				{
					for (int k = 0; k < list.Count; k++)
					{
						list[k] = new PointF(list[k].X + dx, list[k].Y + dy);
					}
				}
				// Bound is a field holding a RectangleF struct, so its X and Y can be assigned in
				// place.
				clsLetterFont.Bound.X = clsLetterFont.Bound.X + dx;
				clsLetterFont.Bound.Y = clsLetterFont.Bound.Y + dy;
			}
			for (int l = 0; l < this._pathList.Count; l++)
			{
				this._pathList[l] = new PointF(this._pathList[l].X + dx, this._pathList[l].Y + dy);
			}
			this.NewSizeData();
		}

		/// <summary>
		/// Returns early while an area path with at least two points exists, so NewSizeData calls
		/// ResetAreaRegion first to force a rebuild. The area is SizeRectangle rotated about the
		/// centre of its own bounds.
		/// </summary>
		public override void CreateAreaRegion()
		{
			if (base.AreaPath != null && base.AreaPath.PointCount > 1)
			{
				return;
			}
			base.AreaPath = new GraphicsPath();
			base.AreaPath.AddRectangle(base.SizeRectangle);
			if (base.Rotation != 0)
			{
				RectangleF bounds = base.AreaPath.GetBounds();
				Matrix matrix = new Matrix();
				matrix.RotateAt((float)base.Rotation, new PointF(bounds.Left + bounds.Width / 2f, bounds.Top + bounds.Height / 2f), MatrixOrder.Append);
				base.AreaPath.Transform(matrix);
				matrix.Dispose();
			}
			base.PathBound = base.AreaPath.GetBounds();
			base.AreaRegion = new Region(base.AreaPath);
		}

		/// <summary>
		/// Turns a handle drag into one scale factor, so the preview keeps the text's proportions.
		/// Handles 1, 2, 5 and 6 take ScaleY, and handles 3, 4, 7 and 8 take ScaleX. For each pair,
		/// one corner stays where GetHandleXY puts it and the other moves by the width and height
		/// change. With a 100 by 40 rectangle and a scale of 1.5, widthChange is 50 and
		/// heightChange is 20. The factor is kept in _presetScale until NewSizeData applies it.
		/// </summary>
		public override void PresetResizeRectangle(float ScaleX, float ScaleY, int ResizedHandle)
		{
			PointF empty = new PointF(0f, 0f);
			PointF empty2 = new PointF(0f, 0f);
			this._presetScale = ScaleY;
			float widthChange = base.SizeRectangle.Width * (this._presetScale - 1f);
			float heightChange = base.SizeRectangle.Height * (this._presetScale - 1f);
			base.bPresettingResize = true;
			// Any other handle number leaves both points at the origin before they are normalized.
			switch (ResizedHandle)
			{
			case 1:
			case 2:
				// Handles 1 and 2 move the handle 1 point back by the full change in both
				// directions and hold the handle 5 point fixed.
				base.GetHandleXY(1, out empty);
				empty.X -= widthChange;
				empty.Y -= heightChange;
				base.GetHandleXY(5, out empty2);
				break;
			case 3:
			case 4:
				this._presetScale = ScaleX;
				widthChange = base.SizeRectangle.Width * (this._presetScale - 1f);
				heightChange = base.SizeRectangle.Height * (this._presetScale - 1f);
				// Handles 3 and 4 hold the handle 7 point; the handle 3 point gains the width
				// change in X and loses the height change in Y.
				base.GetHandleXY(7, out empty);
				base.GetHandleXY(3, out empty2);
				empty2.X += widthChange;
				empty2.Y -= heightChange;
				break;
			case 5:
			case 6:
				// Handles 5 and 6 hold the handle 1 point and push the handle 5 point out by both
				// changes.
				base.GetHandleXY(1, out empty);
				base.GetHandleXY(5, out empty2);
				empty2.X += widthChange;
				empty2.Y += heightChange;
				break;
			case 7:
			case 8:
				this._presetScale = ScaleX;
				widthChange = base.SizeRectangle.Width * (this._presetScale - 1f);
				heightChange = base.SizeRectangle.Height * (this._presetScale - 1f);
				// Handles 7 and 8 hold the handle 3 point; the handle 7 point loses the width
				// change in X and gains the height change in Y.
				base.GetHandleXY(3, out empty);
				base.GetHandleXY(7, out empty2);
				empty2.X -= widthChange;
				empty2.Y += heightChange;
				break;
			}
			base.PresetRectangle = GeoMath.GetNormalizedRectangle(empty, empty2);
		}

		/// <summary>
		/// Commits a pending preview and refreshes the derived bounds. The order matters: the scale
		/// is applied before SizeRectangle is recomputed from the letters, and ResetAreaRegion must
		/// run before CreateAreaRegion, or the old area would be kept.
		/// </summary>
		public override void NewSizeData()
		{
			// For a rotated shape, the preview rectangle's top-left corner is moved so that the
			// rectangle's centre follows the rotation about Center while the rectangle itself
			// stays unrotated. Both the corner and the centre are rotated about Center, and then
			// the corner is rotated back about the new centre by the same angle.
			if (base.Rotation != 0)
			{
				PointF pointF = new PointF(base.PresetRectangle.X, base.PresetRectangle.Y);
				PointF pointF2 = new PointF(base.PresetRectangle.X + base.PresetRectangle.Width / 2f, base.PresetRectangle.Y + base.PresetRectangle.Height / 2f);
				pointF = GeoMath.Rotate(pointF, new PointF(base.Center.X, base.Center.Y), (float)base.Rotation);
				pointF2 = GeoMath.Rotate(pointF2, new PointF(base.Center.X, base.Center.Y), (float)base.Rotation);
				pointF = GeoMath.Rotate(pointF, pointF2, (float)(-(float)base.Rotation));
				base.PresetRectangle = new RectangleF(pointF.X, pointF.Y, base.PresetRectangle.Width, base.PresetRectangle.Height);
			}
			// The scale maps the letters from the old SizeRectangle origin onto the
			// PresetRectangle origin. _size becomes ten times the new scale, rounded, so a scale
			// of 1.2 resized by 1.5 gives 1.8 and a _size of 18. Resetting _presetScale to 1 keeps
			// later calls from scaling again.
			if (this._presetScale != 1f)
			{
				this.ScaleText(this._presetScale, base.PresetRectangle.X, base.PresetRectangle.Y);
				this._scaleSize *= this._presetScale;
				this._presetScale = 1f;
				this._size = (int)Math.Round((double)(this._scaleSize * 10f));
			}
			base.SizeRectangle = this.GetSizeRectangle();
			base.ResetAreaRegion();
			this.CreateAreaRegion();
			base.bPresetting = false;
			base.bPresettingResize = false;
			base.bEditPoint = false;
		}

		/// <summary>
		/// Reads the fields in exactly the order WriteFile writes them, after the base shape data;
		/// a change to either method must be mirrored in the other. Coordinates are stored in file
		/// units with Y pointing the other way, so each one is multiplied by its scale and Y is
		/// negated. Returns false if the base read fails or anything throws, and keeps whatever was
		/// read up to that point.
		/// </summary>
		public override bool ReadFile(BinaryReader reader, float RealScaleX, float RealScaleY, string readFileVersion)
		{
			try
			{
				if (!base.ReadFile(reader, RealScaleX, RealScaleY, readFileVersion))
				{
					return false;
				}
				this._text = reader.ReadString();
				this._fontFileName = reader.ReadString();
				this._fontName = reader.ReadString();
				this._fontType = reader.ReadInt16();
				this._alignType = reader.ReadInt16();
				this._hType = reader.ReadInt16();
				this._vType = reader.ReadInt16();
				this._letterRotated = reader.ReadBoolean();
				this._otherSide = reader.ReadBoolean();
				this._space = reader.ReadInt32();
				this._size = reader.ReadInt32();
				this._scaleSize = (float)this._size / 10f;
				// LetterIDList is appended to, not cleared, so this expects a freshly created
				// shape.
				int letterIdCount = reader.ReadInt32();
				int i;
				for (i = 0; i < letterIdCount; i++)
				{
					this.LetterIDList.Add(reader.ReadInt32());
				}
				int letterCount = reader.ReadInt32();
				i = 0;
				while (i < letterCount)
				{
					shapeTextDesign.clsLetterFont clsLetterFont = new shapeTextDesign.clsLetterFont();
					float x = reader.ReadSingle() * RealScaleX;
					float y = -reader.ReadSingle() * RealScaleX;
					float width = reader.ReadSingle() * RealScaleX;
					float height = reader.ReadSingle() * RealScaleX;
					clsLetterFont.Bound = new RectangleF(x, y, width, height);
					int blockCount = reader.ReadInt32();
					int j;
					for (j = 0; j < blockCount; j++)
					{
						clsLetterBlockData clsLetterBlockData = new clsLetterBlockData();
						clsLetterBlockData.BlockType = reader.ReadInt32();
						int pointCount = reader.ReadInt32();
						for (int k = 0; k < pointCount; k++)
						{
							x = reader.ReadSingle() * RealScaleX;
							y = -reader.ReadSingle() * RealScaleY;
							PointF item = new PointF(x, y);
							clsLetterBlockData.BlockPts.Add(item);
						}
						pointCount = reader.ReadInt32();
						for (int l = 0; l < pointCount; l++)
						{
							x = reader.ReadSingle() * RealScaleX;
							y = -reader.ReadSingle() * RealScaleY;
							PointF item2 = new PointF(x, y);
							clsLetterBlockData.SkeletonPts.Add(item2);
						}
						clsLetterFont.BlockList.Add(clsLetterBlockData);
					}
					int outlineCount = reader.ReadInt32();
					j = 0;
					while (j < outlineCount)
					{
						List<PointF> list = new List<PointF>();
						int outlinePointCount = reader.ReadInt32();
						for (int m = 0; m < outlinePointCount; m++)
						{
							x = reader.ReadSingle() * RealScaleX;
							y = -reader.ReadSingle() * RealScaleY;
							PointF item3 = new PointF(x, y);
							list.Add(item3);
						}
						clsLetterFont.OutlinesList.Add(list);
						j++;
					}
					// The letters read here are in font units; the laid-out copies in
					// _letterFontList are rebuilt at the end of the method.
					this._letterDesignList.Add(clsLetterFont);
					i++;
				}
				this.bRegion = reader.ReadBoolean();
				// Only red, green and blue are stored, so colours come back fully opaque. An empty
				// colour name turns the colour back into Color.Empty.
				byte b = reader.ReadByte();
				byte b2 = reader.ReadByte();
				byte b3 = reader.ReadByte();
				this.RegionColor = Color.FromArgb((int)b, (int)b2, (int)b3);
				this.RegionBrandName = reader.ReadString();
				this.RegionColorName = reader.ReadString();
				this.RegionColorNo = reader.ReadString();
				this.RegionGauge = reader.ReadSingle();
				this.RegionLength = reader.ReadSingle();
				this.bLongStitch = reader.ReadBoolean();
				if (this.RegionColorName == "")
				{
					this.RegionColor = Color.Empty;
				}
				this.bOutline = reader.ReadBoolean();
				b = reader.ReadByte();
				b2 = reader.ReadByte();
				b3 = reader.ReadByte();
				this.OutlineColor = Color.FromArgb((int)b, (int)b2, (int)b3);
				this.OutlineBrandName = reader.ReadString();
				this.OutlineColorName = reader.ReadString();
				this.OutlineColorNo = reader.ReadString();
				this.OutlineStitchType = (LineStitchOptionType)reader.ReadInt16();
				this.OutlineLength = reader.ReadSingle();
				this.OutlineStitchTimes = reader.ReadInt16();
				this.OutlineGauge = reader.ReadSingle();
				this.OutlineWidth = reader.ReadSingle();
				this.bOutlineUnderLay = reader.ReadBoolean();
				if (this.OutlineColorName == "")
				{
					this.OutlineColor = Color.Empty;
				}
				this.bStitchPath = reader.ReadBoolean();
				this._pathType = (VectorPathType)reader.ReadInt16();
				// A nested shape follows only when there are path points. When that shape's own
				// ReadFile fails, it is disposed and no guide shape is kept.
				int pathPointCount = reader.ReadInt32();
				if (pathPointCount > 0)
				{
					for (int n = 0; n < pathPointCount; n++)
					{
						float x = reader.ReadSingle() * RealScaleX;
						float y = -reader.ReadSingle() * RealScaleY;
						PointF item4 = new PointF(x, y);
						this._pathList.Add(item4);
					}
					GraphicShape graphicShape = GraphicShape.ReadShapeObject(reader);
					if (graphicShape != null && !graphicShape.ReadFile(reader, RealScaleX, RealScaleY, readFileVersion))
					{
						graphicShape.Dispose();
						graphicShape = null;
					}
					this._shapePath = graphicShape;
				}
				// These scales and the spacing must be set before BuildLetterFontData, which sizes
				// the letters from _letterHeight and _pixelSpace and starts from the current
				// SizeRectangle.
				this._unitRealScaleX = RealScaleX;
				this._unitRealScaleY = RealScaleY;
				this._letterHeight = 100f * RealScaleY;
				this.SetSpace(this._space);
				this.BuildLetterFontData();
				return true;
			}
			catch
			{
			}
			return false;
		}

		/// <summary>
		/// Writes the inverse of ReadFile: canvas coordinates are divided by the scales and Y is
		/// negated. Only the font-unit letters in _letterDesignList are stored, together with the
		/// alignment settings, stitch settings and guide path. Returns false on any failure,
		/// possibly after part of the data has already been written.
		/// </summary>
		public override bool WriteFile(BinaryWriter writer, float RealScaleX, float RealScaleY)
		{
			try
			{
				if (!base.WriteFile(writer, RealScaleX, RealScaleY))
				{
					return false;
				}
				writer.Write(this._text);
				writer.Write(this._fontFileName);
				writer.Write(this._fontName);
				writer.Write(this._fontType);
				writer.Write(this._alignType);
				writer.Write(this._hType);
				writer.Write(this._vType);
				writer.Write(this._letterRotated);
				writer.Write(this._otherSide);
				writer.Write(this._space);
				writer.Write(this._size);
				writer.Write(this.LetterIDList.Count);
				foreach (int value in this.LetterIDList)
				{
					writer.Write(value);
				}
				writer.Write(this._letterDesignList.Count);
				foreach (shapeTextDesign.clsLetterFont clsLetterFont in this._letterDesignList)
				{
					float value2 = clsLetterFont.Bound.X / RealScaleX;
					float value3 = -clsLetterFont.Bound.Y / RealScaleY;
					float value4 = clsLetterFont.Bound.Width / RealScaleX;
					float value5 = clsLetterFont.Bound.Height / RealScaleY;
					writer.Write(value2);
					writer.Write(value3);
					writer.Write(value4);
					writer.Write(value5);
					writer.Write(clsLetterFont.BlockList.Count);
					foreach (clsLetterBlockData clsLetterBlockData in clsLetterFont.BlockList)
					{
						writer.Write(clsLetterBlockData.BlockType);
						writer.Write(clsLetterBlockData.BlockPts.Count);
						foreach (PointF pointF in clsLetterBlockData.BlockPts)
						{
							value2 = pointF.X / RealScaleX;
							value3 = -pointF.Y / RealScaleY;
							writer.Write(value2);
							writer.Write(value3);
						}
						writer.Write(clsLetterBlockData.SkeletonPts.Count);
						foreach (PointF pointF2 in clsLetterBlockData.SkeletonPts)
						{
							value2 = pointF2.X / RealScaleX;
							value3 = -pointF2.Y / RealScaleY;
							writer.Write(value2);
							writer.Write(value3);
						}
					}
					writer.Write(clsLetterFont.OutlinesList.Count);
					foreach (List<PointF> list in clsLetterFont.OutlinesList)
					{
						writer.Write(list.Count);
						foreach (PointF pointF3 in list)
						{
							value2 = pointF3.X / RealScaleX;
							value3 = -pointF3.Y / RealScaleY;
							writer.Write(value2);
							writer.Write(value3);
						}
					}
				}
				writer.Write(this.bRegion);
				writer.Write(this.RegionColor.R);
				writer.Write(this.RegionColor.G);
				writer.Write(this.RegionColor.B);
				writer.Write(this.RegionBrandName);
				writer.Write(this.RegionColorName);
				writer.Write(this.RegionColorNo);
				writer.Write(this.RegionGauge);
				writer.Write(this.RegionLength);
				writer.Write(this.bLongStitch);
				writer.Write(this.bOutline);
				writer.Write(this.OutlineColor.R);
				writer.Write(this.OutlineColor.G);
				writer.Write(this.OutlineColor.B);
				writer.Write(this.OutlineBrandName);
				writer.Write(this.OutlineColorName);
				writer.Write(this.OutlineColorNo);
				writer.Write((short)this.OutlineStitchType);
				writer.Write(this.OutlineLength);
				writer.Write(this.OutlineStitchTimes);
				writer.Write(this.OutlineGauge);
				writer.Write(this.OutlineWidth);
				writer.Write(this.bOutlineUnderLay);
				writer.Write(this.bStitchPath);
				writer.Write((short)this._pathType);
				// The point count is always written, but the points and the nested shape follow
				// only when it is above zero, matching the check in ReadFile.
				writer.Write(this._pathList.Count);
				if (this._pathList.Count > 0)
				{
					foreach (PointF pointF4 in this._pathList)
					{
						float value2 = pointF4.X / RealScaleX;
						float value3 = -pointF4.Y / RealScaleY;
						writer.Write(value2);
						writer.Write(value3);
					}
					if (this._shapePath != null)
					{
						this._shapePath.WriteFile(writer, RealScaleX, RealScaleY);
					}
					else
					{
						// An empty string stands in for the nested shape when there are path
						// points but no guide shape.
						writer.Write("");
					}
				}
				return true;
			}
			catch
			{
			}
			return false;
		}

		/// <summary>
		/// Adds the guide path to gPath in the form its type needs. Nothing is added when no guide
		/// shape is attached, and any exception is swallowed.
		/// </summary>
		private void DrawAlignPath(GraphicsPath gPath)
		{
			try
			{
				if (this._shapePath != null)
				{
					switch (this._pathType)
					{
					// Polylines and splines use ClosePath from the attached shape to choose
					// between the closed and the open form.
					case VectorPathType.Polyline:
						if (this._shapePath.ClosePath)
						{
							gPath.AddPolygon(this._pathList.ToArray());
						}
						else
						{
							gPath.AddLines(this._pathList.ToArray());
						}
						break;
					case VectorPathType.Bezier:
						gPath.AddBeziers(this._pathList.ToArray());
						break;
					case VectorPathType.Spline:
						if (this._shapePath.ClosePath)
						{
							gPath.AddClosedCurve(this._pathList.ToArray());
						}
						else
						{
							gPath.AddCurve(this._pathList.ToArray());
						}
						break;
					// An ellipse is read from the first three path points as a bounding box: the
					// width runs from point 0 to point 1 along X, and the height from point 1 to
					// point 2 along Y. With fewer than three points the indexing throws and
					// nothing is added.
					case VectorPathType.Ellipse:
					{
						RectangleF rect = new RectangleF(this._pathList[0].X, this._pathList[0].Y, this._pathList[1].X - this._pathList[0].X, this._pathList[2].Y - this._pathList[1].Y);
						gPath.AddEllipse(rect);
						break;
					}
					}
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Resets the text's rotation to 0 and derives _pathType from the attached shape's runtime
		/// type name and base type name through GeoMath.
		/// </summary>
		private void GetAlignPathType()
		{
			try
			{
				if (this._shapePath != null)
				{
					this.Rotation = 0;
					string type = this._shapePath.GetType().Name;
					string baseTypeName = this._shapePath.GetBaseTypeName();
					this._pathType = GeoMath.GetVectorPathType(type, baseTypeName);
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Replaces the font-unit letters with data taken from FontDataList and then lays them out.
		/// Null entries are skipped, so the result can hold fewer letters than the input. The
		/// stitch blocks and outlines that each shapeFont returns are disposed here once their
		/// point lists are taken. Errors are reported in a message box.
		/// </summary>
		internal void CreateLetterFontData(List<shapeFont> FontDataList)
		{
			try
			{
				for (int i = 0; i < this._letterDesignList.Count; i++)
				{
					this._letterDesignList[i].Dispose();
				}
				this._letterDesignList.Clear();
				for (int j = 0; j < FontDataList.Count; j++)
				{
					shapeFont shapeFont = FontDataList[j];
					shapeTextDesign.clsLetterFont clsLetterFont = new shapeTextDesign.clsLetterFont();
					if (shapeFont != null)
					{
						clsLetterFont.Bound = shapeFont.SizeRectangle;
						List<clsFontDesignerData> stitchBlockList = shapeFont.GetStitchBlockList();
						foreach (clsFontDesignerData clsFontDesignerData in stitchBlockList)
						{
							clsLetterBlockData clsLetterBlockData = new clsLetterBlockData();
							// A block with no design data keeps the BlockType and BlockPts it was
							// created with, and a block with no skeleton keeps no skeleton points.
							if (clsFontDesignerData.DesignData != null)
							{
								clsLetterBlockData.BlockPts = clsFontDesignerData.DesignData.GetPointList(false);
								clsLetterBlockData.BlockType = clsFontDesignerData.DesignData.BlockType;
							}
							if (clsFontDesignerData.Skeleton != null)
							{
								clsLetterBlockData.SkeletonPts = clsFontDesignerData.Skeleton.GetPointList(false);
							}
							clsLetterFont.BlockList.Add(clsLetterBlockData);
						}
						foreach (clsFontDesignerData clsFontDesignerData2 in stitchBlockList)
						{
							if (clsFontDesignerData2.DesignData != null)
							{
								clsFontDesignerData2.DesignData.Dispose();
							}
							if (clsFontDesignerData2.Skeleton != null)
							{
								clsFontDesignerData2.Skeleton.Dispose();
							}
						}
						stitchBlockList.Clear();
						List<shapeFontOutline> outlineList = shapeFont.GetOutlineList();
						for (int k = 0; k < outlineList.Count; k++)
						{
							List<PointF> pointList = outlineList[k].GetPointList(false);
							clsLetterFont.OutlinesList.Add(pointList);
						}
						foreach (shapeFontOutline shapeFontOutline in outlineList)
						{
							shapeFontOutline.Dispose();
						}
						outlineList.Clear();
						this._letterDesignList.Add(clsLetterFont);
					}
				}
				this.BuildLetterFontData();
			}
			catch (Exception ex)
			{
				string text = "Error : " + ex.Message;
				MessageBox.Show(text, "CreateLetterFontData");
			}
		}

		/// <summary>
		/// Lays out the font-unit letters into _letterFontList. A cursor starts at the top-left of
		/// SizeRectangle, and each letter is scaled by _scaleSize and placed with its box top at
		/// the cursor. The cursor then moves right by the letter's width for a row (_alignType 0)
		/// or down for a column (1). For path alignment (2) the cursor never moves, and AlignPath
		/// places the letters afterwards.
		/// </summary>
		internal void BuildLetterFontData()
		{
			try
			{
				for (int i = 0; i < this._letterFontList.Count; i++)
				{
					this._letterFontList[i].Dispose();
				}
				this._letterFontList.Clear();
				// x and y are the moving cursor; x2 and y2 keep the start point so the finished
				// text can be moved back onto it.
				float x = base.SizeRectangle.X;
				float y = base.SizeRectangle.Y;
				float x2 = base.SizeRectangle.X;
				float y2 = base.SizeRectangle.Y;
				float offsetX = 0f;
				float offsetY = 0f;
				for (int j = 0; j < this._letterDesignList.Count; j++)
				{
					shapeTextDesign.clsLetterFont clsLetterFont = this._letterDesignList[j];
					// Only the X and width of the stored bound are used. The box is centred on Y 0
					// in font units with height _letterHeight, so with a _letterHeight of 100 and
					// a _scaleSize of 2, a font point at Y 0 lands 100 below the cursor.
					RectangleF bound = new RectangleF(clsLetterFont.Bound.X, -this._letterHeight * 0.5f, clsLetterFont.Bound.Width, this._letterHeight);
					// offsetX and offsetY map a font-unit point onto the layout cursor. With _scaleSize
					// 2, a bound X of 5 and a cursor x of 100, offsetX is 100 - 10 = 90, so a point at
					// X 5 lands at 100.
					offsetX = x - bound.X * this._scaleSize;
					offsetY = y - bound.Y * this._scaleSize;
					shapeTextDesign.clsLetterFont clsLetterFont2 = new shapeTextDesign.clsLetterFont();
					clsLetterFont2.Bound = new RectangleF(x, y, bound.Width * this._scaleSize, bound.Height * this._scaleSize);
					// In a column, letterBottom tracks the lowest scaled point of the letter. Descenders
					// that fall below the box then push the next letter down by the overhang.
					float letterBottom = clsLetterFont2.Bound.Y + clsLetterFont2.Bound.Height;
					foreach (clsLetterBlockData clsLetterBlockData in clsLetterFont.BlockList)
					{
						clsLetterBlockData clsLetterBlockData2 = new clsLetterBlockData();
						clsLetterBlockData2.BlockType = clsLetterBlockData.BlockType;
						for (int k = 0; k < clsLetterBlockData.BlockPts.Count; k++)
						{
							PointF pointF = new PointF(clsLetterBlockData.BlockPts[k].X * this._scaleSize + offsetX, clsLetterBlockData.BlockPts[k].Y * this._scaleSize + offsetY);
							clsLetterBlockData2.BlockPts.Add(pointF);
							if (this._alignType == 1 && pointF.Y > letterBottom)
							{
								letterBottom = pointF.Y;
							}
						}
						for (int l = 0; l < clsLetterBlockData.SkeletonPts.Count; l++)
						{
							PointF pointF2 = new PointF(clsLetterBlockData.SkeletonPts[l].X * this._scaleSize + offsetX, clsLetterBlockData.SkeletonPts[l].Y * this._scaleSize + offsetY);
							clsLetterBlockData2.SkeletonPts.Add(pointF2);
						}
						clsLetterFont2.BlockList.Add(clsLetterBlockData2);
					}
					foreach (List<PointF> list in clsLetterFont.OutlinesList)
					{
						List<PointF> list2 = new List<PointF>();
						for (int m = 0; m < list.Count; m++)
						{
							PointF pointF3 = new PointF(list[m].X * this._scaleSize + offsetX, list[m].Y * this._scaleSize + offsetY);
							list2.Add(pointF3);
							if (this._alignType == 1 && pointF3.Y > letterBottom)
							{
								letterBottom = pointF3.Y;
							}
						}
						clsLetterFont2.OutlinesList.Add(list2);
					}
					this._letterFontList.Add(clsLetterFont2);
					// Any _alignType other than 0 or 1 leaves the cursor in place, so all letters
					// start at the same point.
					if (this._alignType == 0)
					{
						x += bound.Width * this._scaleSize + this._pixelSpace;
					}
					else if (this._alignType == 1)
					{
						// Advance is the box height times _scaleSize, plus any overhang below it,
						// plus the spacing.
						y += bound.Height * this._scaleSize + (letterBottom - (clsLetterFont2.Bound.Y + clsLetterFont2.Bound.Height)) + this._pixelSpace;
					}
				}
				// Column letters are shifted sideways only when _letterAlign is above 0; with 0,
				// every letter keeps its left edge at the cursor X.
				if (this._alignType == 1 && this._letterAlign > 0)
				{
					this.AlignVertical();
				}
				else if (this._alignType == 2)
				{
					this.AlignPath();
				}
				// NewSizeData recomputes SizeRectangle from the placed points. For a row or
				// column, the letters are then shifted so that the new bounds start at the
				// original top-left again, because the bounds come from the glyph points rather
				// than the letter boxes. The guide path is also dropped, since only path alignment
				// uses it.
				this.NewSizeData();
				if (this._alignType < 2)
				{
					offsetX = x2 - base.SizeRectangle.X;
					offsetY = y2 - base.SizeRectangle.Y;
					this.Move(offsetX, offsetY);
					this._shapePath = null;
					this._pathList.Clear();
				}
			}
			catch (Exception ex)
			{
				string text = "Error : " + ex.Message;
				MessageBox.Show(text, "CreateLetterFontObjects");
			}
		}

		/// <summary>
		/// Shifts each column letter sideways within the widest letter: _letterAlign 1 centres it
		/// and 2 lines up its right edge. With widths of 30 and 50, the narrower letter moves 10
		/// for centring or 20 for right alignment. Only X changes, and Bound moves together with
		/// the points.
		/// </summary>
		private void AlignVertical()
		{
			try
			{
				float maxWidth = 0f;
				foreach (shapeTextDesign.clsLetterFont clsLetterFont in this._letterFontList)
				{
					if (clsLetterFont.Bound.Width > maxWidth)
					{
						maxWidth = clsLetterFont.Bound.Width;
					}
				}
				float shiftX = 0f;
				for (int i = 0; i < this._letterFontList.Count; i++)
				{
					shapeTextDesign.clsLetterFont clsLetterFont2 = this._letterFontList[i];
					if (this._letterAlign == 1)
					{
						shiftX = (maxWidth - clsLetterFont2.Bound.Width) * 0.5f;
						clsLetterFont2.Bound.X = clsLetterFont2.Bound.X + shiftX;
					}
					else if (this._letterAlign == 2)
					{
						shiftX = maxWidth - clsLetterFont2.Bound.Width;
						clsLetterFont2.Bound.X = clsLetterFont2.Bound.X + shiftX;
					}
					foreach (clsLetterBlockData clsLetterBlockData in clsLetterFont2.BlockList)
					{
						for (int j = 0; j < clsLetterBlockData.BlockPts.Count; j++)
						{
							clsLetterBlockData.BlockPts[j] = new PointF(clsLetterBlockData.BlockPts[j].X + shiftX, clsLetterBlockData.BlockPts[j].Y);
						}
						for (int k = 0; k < clsLetterBlockData.SkeletonPts.Count; k++)
						{
							clsLetterBlockData.SkeletonPts[k] = new PointF(clsLetterBlockData.SkeletonPts[k].X + shiftX, clsLetterBlockData.SkeletonPts[k].Y);
						}
					}
					foreach (List<PointF> list in clsLetterFont2.OutlinesList)
					{
						for (int l = 0; l < list.Count; l++)
						{
							list[l] = new PointF(list[l].X + shiftX, list[l].Y);
						}
					}
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Moves each letter onto its path point from SetAlignPathRotation. _vType picks an anchor
		/// on the letter: 0 is the bottom centre of its bound, 1 the centre and 2 the top centre,
		/// since screen Y grows downward. The anchor is rotated about the letter centre by the
		/// letter's Rotation, and the offset from it to the path point is added to every rotated
		/// point. Bound is only moved, not rotated, and letters without a path point stay where
		/// they are.
		/// </summary>
		private void AlignPath()
		{
			try
			{
				List<PointF> list = this.SetAlignPathRotation();
				for (int i = 0; i < this._letterFontList.Count; i++)
				{
					shapeTextDesign.clsLetterFont clsLetterFont = this._letterFontList[i];
					float x = clsLetterFont.Bound.X + clsLetterFont.Bound.Width * 0.5f;
					float centerY = clsLetterFont.Bound.Y + clsLetterFont.Bound.Height * 0.5f;
					PointF point = new PointF(x, centerY);
					PointF point2 = default(PointF);
					switch (this._vType)
					{
					case 0:
						point2.X = x;
						point2.Y = clsLetterFont.Bound.Y + clsLetterFont.Bound.Height;
						break;
					case 1:
						point2.X = x;
						point2.Y = centerY;
						break;
					case 2:
						point2.X = x;
						point2.Y = clsLetterFont.Bound.Y;
						break;
					}
					int rotation = clsLetterFont.Rotation;
					point2 = GeoMath.Rotate(point2, point, (float)rotation);
					if (i < list.Count)
					{
						float dx = list[i].X - point2.X;
						float dy = list[i].Y - point2.Y;
						clsLetterFont.Bound.X = clsLetterFont.Bound.X + dx;
						clsLetterFont.Bound.Y = clsLetterFont.Bound.Y + dy;
						foreach (clsLetterBlockData clsLetterBlockData in clsLetterFont.BlockList)
						{
							for (int j = 0; j < clsLetterBlockData.BlockPts.Count; j++)
							{
								PointF pointF = GeoMath.Rotate(clsLetterBlockData.BlockPts[j], point, (float)rotation);
								clsLetterBlockData.BlockPts[j] = new PointF(pointF.X + dx, pointF.Y + dy);
							}
							for (int k = 0; k < clsLetterBlockData.SkeletonPts.Count; k++)
							{
								PointF pointF2 = GeoMath.Rotate(clsLetterBlockData.SkeletonPts[k], point, (float)rotation);
								clsLetterBlockData.SkeletonPts[k] = new PointF(pointF2.X + dx, pointF2.Y + dy);
							}
						}
						foreach (List<PointF> list2 in clsLetterFont.OutlinesList)
						{
							for (int l = 0; l < list2.Count; l++)
							{
								PointF pointF3 = GeoMath.Rotate(list2[l], point, (float)rotation);
								list2[l] = new PointF(pointF3.X + dx, pointF3.Y + dy);
							}
						}
					}
				}
				this._alignPts = list;
			}
			catch
			{
			}
		}

		/// <summary>
		/// Returns one path point per letter and sets each letter's Rotation in degrees. It returns
		/// an empty list unless _alignType is 2 and a guide shape is attached. GeoMath fills the
		/// point and angle lists from the letter widths, the spacing, the horizontal mode and
		/// whether the path is closed.
		/// </summary>
		private List<PointF> SetAlignPathRotation()
		{
			List<PointF> list = new List<PointF>();
			try
			{
				if (this._alignType == 2 && this._shapePath != null)
				{
					List<float> list2 = new List<float>();
					for (int i = 0; i < this._letterFontList.Count; i++)
					{
						list2.Add(this._letterFontList[i].Bound.Width);
					}
					float letterSpace = this._pixelSpace;
					// _hType 3 lays the letters with no extra spacing.
					if (this._hType == 3)
					{
						letterSpace = 0f;
					}
					List<int> list3 = new List<int>();
					GeoMath.GetPathSegmentPointsAndAngles(this._pathList, this._pathType, this._letterRotated, this._shapePath.ClosePath, list2, (int)this._hType, letterSpace, list, list3);
					for (int j = 0; j < list3.Count; j++)
					{
						if (j < this._letterFontList.Count)
						{
							int angle = list3[j];
							// Placing the letters on the other side turns each one by 180 degrees,
							// kept below 360, so 270 becomes 90.
							if (this._otherSide)
							{
								angle += 180;
								if (angle > 359)
								{
									angle -= 360;
								}
							}
							this._letterFontList[j].Rotation = angle;
						}
					}
					// Letters beyond the returned angles depend on the path. On a closed path they
					// wrap round, and letter k reuses the point and angle of entry k minus the
					// angle count. On an open path they all stack on the last point with the last
					// angle. If GeoMath returns no angles, the index of -1 throws and the list is
					// returned as it stands.
					PointF b = list[list.Count - 1];
					int rotation = list3[list3.Count - 1];
					for (int k = list3.Count; k < this._letterFontList.Count; k++)
					{
						if (this._shapePath.ClosePath)
						{
							int index = k - list3.Count;
							b = list[index];
							rotation = this._letterFontList[index].Rotation;
						}
						list.Add(b);
						this._letterFontList[k].Rotation = rotation;
					}
				}
			}
			catch
			{
			}
			return list;
		}

		/// <summary>
		/// Returns the bounds of every laid-out block, every outline and the guide path together.
		/// Unlike Draw, this counts every block type other than 0 and 3 as a polyline. An exception
		/// stops more geometry from being added, but the bounds of what was already added are still
		/// returned.
		/// </summary>
		private RectangleF GetSizeRectangle()
		{
			GraphicsPath graphicsPath = new GraphicsPath();
			try
			{
				for (int i = 0; i < this._letterFontList.Count; i++)
				{
					shapeTextDesign.clsLetterFont clsLetterFont = this._letterFontList[i];
					foreach (clsLetterBlockData clsLetterBlockData in clsLetterFont.BlockList)
					{
						if (clsLetterBlockData.BlockType == 0)
						{
							graphicsPath.AddPolygon(clsLetterBlockData.BlockPts.ToArray());
						}
						else if (clsLetterBlockData.BlockType == 3)
						{
							graphicsPath.AddCurve(clsLetterBlockData.BlockPts.ToArray());
						}
						else
						{
							graphicsPath.AddLines(clsLetterBlockData.BlockPts.ToArray());
						}
					}
					if (clsLetterFont.OutlinesList.Count > 0)
					{
						foreach (List<PointF> list in clsLetterFont.OutlinesList)
						{
							graphicsPath.AddPolygon(list.ToArray());
						}
					}
				}
				this.DrawAlignPath(graphicsPath);
			}
			catch
			{
			}
			RectangleF bounds = graphicsPath.GetBounds();
			graphicsPath.Dispose();
			return bounds;
		}

		/// <summary>
		/// Stores only the settings that belong to the chosen mode: the column alignment for 1, the
		/// path settings for 2, and nothing more for 0. Nothing is rebuilt, so BuildLetterFontData
		/// must run for the change to show. _pixelSpace keeps the axis scale it was computed with
		/// until SetSpace runs again.
		/// </summary>
		internal void SetAlignType(short AlignType, short LetterAlign, short HType, short VType, bool bRotated, bool bOtherSide)
		{
			this._alignType = AlignType;
			if (AlignType == 1)
			{
				this._letterAlign = LetterAlign;
				return;
			}
			if (AlignType == 2)
			{
				this._hType = HType;
				this._vType = VType;
				this._letterRotated = bRotated;
				this._otherSide = bOtherSide;
			}
		}

		internal void GetAlignType(out short AlignType, out short LetterAlign, out short HType, out short VType, out bool bRotated, out bool bOtherSide)
		{
			AlignType = this._alignType;
			LetterAlign = this._letterAlign;
			HType = this._hType;
			VType = this._vType;
			bRotated = this._letterRotated;
			bOtherSide = this._otherSide;
		}

		/// <summary>
		/// Detaches the guide shape and returns it placed where the text's path points are, so it
		/// can stand on its own. Rectangles and ellipses, found by exact type name, get their
		/// PresetRectangle from the first three path points, read the same way DrawAlignPath reads
		/// them. Other shapes have each handle moved to the matching path point. A positive text
		/// rotation is carried over to the shape, and the text's rotation is then cleared. The text
		/// always loses its path and bStitchPath afterwards, and null is returned if anything
		/// threw.
		/// </summary>
		internal GraphicShape ReleaseAlignPath()
		{
			GraphicShape graphicShape = null;
			try
			{
				if (this._shapePath != null)
				{
					graphicShape = this._shapePath;
					graphicShape.Rotation = 0;
					string name = graphicShape.GetType().Name;
					if (name == "shapeRectangle" || name == "shapeEllipse")
					{
						if (base.Rotation > 0)
						{
							graphicShape.Rotation = base.Rotation;
							graphicShape.Center = base.Center;
						}
						graphicShape.PresetRectangle = new RectangleF(this._pathList[0].X, this._pathList[0].Y, this._pathList[1].X - this._pathList[0].X, this._pathList[2].Y - this._pathList[1].Y);
					}
					else
					{
						for (int i = 0; i < this._pathList.Count; i++)
						{
							PointF pointF = this._pathList[i];
							if (base.Rotation > 0)
							{
								pointF = GeoMath.Rotate(pointF, base.Center, (float)base.Rotation);
							}
							graphicShape.RelocateHandlePoint(pointF, i + 1);
						}
					}
					graphicShape.NewSizeData();
					base.Rotation = 0;
				}
			}
			catch
			{
				graphicShape = null;
			}
			this._shapePath = null;
			this._pathList.Clear();
			this.bStitchPath = false;
			return graphicShape;
		}

		/// <summary>
		/// Attaches PathObj itself and takes its point list from GetPointList(true).
		/// GetAlignPathType then sets _pathType and resets the text's rotation to 0. The letters
		/// move onto the path only when BuildLetterFontData runs with _alignType 2.
		/// </summary>
		internal void SetAlignPath(GraphicShape PathObj)
		{
			this._shapePath = PathObj;
			this._pathList.Clear();
			this._pathList = PathObj.GetPointList(true);
			this.GetAlignPathType();
		}

		/// <summary>
		/// Converts the spacing setting to canvas units as ten times Space times the unit scale,
		/// using the vertical scale for a column and the horizontal scale otherwise. Space 3 with a
		/// scale of 0.5 gives 15.
		/// </summary>
		internal void SetSpace(int Space)
		{
			try
			{
				this._space = Space;
				if (this._alignType == 1)
				{
					this._pixelSpace = (float)Space * 10f * this._unitRealScaleY;
				}
				else
				{
					this._pixelSpace = (float)Space * 10f * this._unitRealScaleX;
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Returns copies of the laid-out blocks, one list per letter in letter order, so callers
		/// can change them freely; an exception yields an empty list.
		/// </summary>
		internal List<List<clsLetterBlockData>> GetTextBlockDataList()
		{
			List<List<clsLetterBlockData>> list = new List<List<clsLetterBlockData>>();
			try
			{
				for (int i = 0; i < this._letterFontList.Count; i++)
				{
					shapeTextDesign.clsLetterFont clsLetterFont = this._letterFontList[i];
					List<clsLetterBlockData> list2 = new List<clsLetterBlockData>();
					foreach (clsLetterBlockData clsLetterBlockData in clsLetterFont.BlockList)
					{
						clsLetterBlockData clsLetterBlockData2 = new clsLetterBlockData();
						clsLetterBlockData2.BlockType = clsLetterBlockData.BlockType;
						for (int j = 0; j < clsLetterBlockData.BlockPts.Count; j++)
						{
							PointF item = new PointF(clsLetterBlockData.BlockPts[j].X, clsLetterBlockData.BlockPts[j].Y);
							clsLetterBlockData2.BlockPts.Add(item);
						}
						for (int k = 0; k < clsLetterBlockData.SkeletonPts.Count; k++)
						{
							PointF item2 = new PointF(clsLetterBlockData.SkeletonPts[k].X, clsLetterBlockData.SkeletonPts[k].Y);
							clsLetterBlockData2.SkeletonPts.Add(item2);
						}
						list2.Add(clsLetterBlockData2);
					}
					list.Add(list2);
				}
			}
			catch
			{
				list.Clear();
			}
			return list;
		}

		/// <summary>
		/// Works like GetTextBlockDataList, but for the outline point lists: one list of copied
		/// outlines per letter.
		/// </summary>
		internal List<List<List<PointF>>> GetTextOutlinesList()
		{
			List<List<List<PointF>>> list = new List<List<List<PointF>>>();
			try
			{
				for (int i = 0; i < this._letterFontList.Count; i++)
				{
					shapeTextDesign.clsLetterFont clsLetterFont = this._letterFontList[i];
					List<List<PointF>> list2 = new List<List<PointF>>();
					foreach (List<PointF> list3 in clsLetterFont.OutlinesList)
					{
						List<PointF> list4 = new List<PointF>();
						for (int j = 0; j < list3.Count; j++)
						{
							PointF item = new PointF(list3[j].X, list3[j].Y);
							list4.Add(item);
						}
						list2.Add(list4);
					}
					list.Add(list2);
				}
			}
			catch
			{
				list.Clear();
			}
			return list;
		}

		/// <summary>
		/// Returns the guide path as plain points in canvas coordinates: a copy of the points for a
		/// polyline, and otherwise a curve flattened by GeoMath. PathColor is set from the guide
		/// shape. KeepOutlinePt is cleared for an ellipse and otherwise left as the caller passed
		/// it. Returns an empty list when no guide shape is attached or on error.
		/// </summary>
		internal List<PointF> GetPathPointList(ref Color PathColor, ref bool KeepOutlinePt)
		{
			List<PointF> list = new List<PointF>();
			try
			{
				if (this._shapePath != null)
				{
					PathColor = this._shapePath.PenColor;
					if (this._pathType == VectorPathType.Ellipse)
					{
						KeepOutlinePt = false;
					}
					if (this._pathType == VectorPathType.Polyline)
					{
						for (int i = 0; i < this._pathList.Count; i++)
						{
							PointF item = new PointF(this._pathList[i].X, this._pathList[i].Y);
							list.Add(item);
						}
					}
					else
					{
						list = GeoMath.FlattenCurve(this._pathList, this._pathType, this._shapePath.ClosePath, 1f);
					}
				}
			}
			catch
			{
				list.Clear();
			}
			return list;
		}

		/// <summary>
		/// Scales every laid-out point, bound and path point about the current SizeRectangle
		/// top-left and places the result at (dx, dy). A point at (30, 20), with origin (10, 10),
		/// scale 2 and new origin (5, 5), ends up at (45, 25). Letter Rotation values and
		/// _letterDesignList are not changed.
		/// </summary>
		private void ScaleText(float PresetScale, float dx, float dy)
		{
			try
			{
				float x = base.SizeRectangle.X;
				float y = base.SizeRectangle.Y;
				foreach (shapeTextDesign.clsLetterFont clsLetterFont in this._letterFontList)
				{
					clsLetterFont.Bound.X = (clsLetterFont.Bound.X - x) * PresetScale + dx;
					clsLetterFont.Bound.Y = (clsLetterFont.Bound.Y - y) * PresetScale + dy;
					clsLetterFont.Bound.Width = clsLetterFont.Bound.Width * PresetScale;
					clsLetterFont.Bound.Height = clsLetterFont.Bound.Height * PresetScale;
					foreach (clsLetterBlockData clsLetterBlockData in clsLetterFont.BlockList)
					{
						for (int i = 0; i < clsLetterBlockData.BlockPts.Count; i++)
						{
							clsLetterBlockData.BlockPts[i] = new PointF((clsLetterBlockData.BlockPts[i].X - x) * PresetScale + dx, (clsLetterBlockData.BlockPts[i].Y - y) * PresetScale + dy);
						}
						for (int j = 0; j < clsLetterBlockData.SkeletonPts.Count; j++)
						{
							clsLetterBlockData.SkeletonPts[j] = new PointF((clsLetterBlockData.SkeletonPts[j].X - x) * PresetScale + dx, (clsLetterBlockData.SkeletonPts[j].Y - y) * PresetScale + dy);
						}
					}
					foreach (List<PointF> list in clsLetterFont.OutlinesList)
					{
						for (int k = 0; k < list.Count; k++)
						{
							list[k] = new PointF((list[k].X - x) * PresetScale + dx, (list[k].Y - y) * PresetScale + dy);
						}
					}
				}
				for (int l = 0; l < this._pathList.Count; l++)
				{
					this._pathList[l] = new PointF((this._pathList[l].X - x) * PresetScale + dx, (this._pathList[l].Y - y) * PresetScale + dy);
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// The top-left corner of SizeRectangle, which BuildLetterFontData also uses as the layout
		/// start.
		/// </summary>
		public PointF GetStartPoint()
		{
			return new PointF(base.SizeRectangle.X, base.SizeRectangle.Y);
		}

		/// <summary>
		/// This class only copies, reads and writes this list; it does not derive it from the text.
		/// </summary>
		public List<int> LetterIDList;

		/// <summary>
		/// Letters laid out in canvas coordinates by BuildLetterFontData; this is the list that
		/// Draw, Move, ScaleText and the getters use.
		/// </summary>
		private List<shapeTextDesign.clsLetterFont> _letterFontList;

		/// <summary>
		/// Letters in font units as loaded; this is the source for every layout and the only letter
		/// data written to a file.
		/// </summary>
		private List<shapeTextDesign.clsLetterFont> _letterDesignList;

		/// <summary>
		/// Optional guide shape for path alignment; while it is set, its path is drawn and counted
		/// in the bounds.
		/// </summary>
		private GraphicShape _shapePath;

		private VectorPathType _pathType;

		/// <summary>
		/// Guide path points in canvas coordinates, moved and scaled together with the letters.
		/// </summary>
		private List<PointF> _pathList;

		private string _text;

		private string _fontName;

		private string _fontFileName;

		private short _fontType;

		/// <summary>
		/// 0 lays the letters in a row, 1 in a column and 2 along the guide path.
		/// </summary>
		private short _alignType;

		/// <summary>
		/// Column alignment: 1 centres the letters and 2 lines up their right edges.
		/// </summary>
		private short _letterAlign = 1;

		/// <summary>
		/// Horizontal mode passed to GeoMath for path layout; 3 also drops the letter spacing.
		/// </summary>
		private short _hType;

		/// <summary>
		/// Which point of a letter sits on the path: 0 the bottom, 1 the centre, 2 the top.
		/// </summary>
		private short _vType;

		private bool _letterRotated = true;

		private bool _otherSide;

		/// <summary>
		/// Spacing setting as stored in files; _pixelSpace holds its value in canvas units.
		/// </summary>
		private int _space;

		private float _pixelSpace;

		/// <summary>
		/// Ten times _scaleSize, rounded after each resize.
		/// </summary>
		private int _size;

		private float _unitRealScaleX;

		private float _unitRealScaleY;

		private float _letterHeight;

		/// <summary>
		/// Multiplier from font units to canvas units used by BuildLetterFontData and updated by
		/// resizes.
		/// </summary>
		private float _scaleSize = 1f;

		/// <summary>
		/// The Region fields are the fill stitch settings; they are copied and written to files but
		/// not used for drawing here.
		/// </summary>
		public bool bRegion = true;

		public Color RegionColor = Color.Empty;

		public string RegionBrandName = "";

		public string RegionColorName = "";

		public string RegionColorNo = "";

		public float RegionGauge = 0.4f;

		public float RegionLength = 10f;

		public bool bLongStitch;

		/// <summary>
		/// The Outline fields hold the stitch settings for letter outlines and are handled the same
		/// way as the Region fields.
		/// </summary>
		public bool bOutline = true;

		public Color OutlineColor = Color.Empty;

		public string OutlineBrandName = "";

		public string OutlineColorName = "";

		public string OutlineColorNo = "";

		public LineStitchOptionType OutlineStitchType = LineStitchOptionType.RunningStitch;

		public float OutlineLength = 2f;

		public short OutlineStitchTimes = 1;

		public float OutlineGauge = 0.4f;

		public float OutlineWidth = 2f;

		public bool bOutlineUnderLay = true;

		public short RegionStitchType;

		private List<PointF> _alignPts = new List<PointF>();

		public bool bStitchPath;

		/// <summary>
		/// Pending uniform scale from PresetResizeRectangle; a value of 1 means no resize is
		/// pending.
		/// </summary>
		private float _presetScale = 1f;

		/// <summary>
		/// One letter: its blocks, its outline point lists, its bound box and its rotation.
		/// </summary>
		private class clsLetterFont
		{
			public clsLetterFont()
			{
				this.BlockList = new List<clsLetterBlockData>();
				this.OutlinesList = new List<List<PointF>>();
				this.Rotation = 0;
			}

			/// <summary>
			/// Empties the point lists and the outline list; the block entries stay in BlockList
			/// with no points.
			/// </summary>
			public void Dispose()
			{
				foreach (clsLetterBlockData clsLetterBlockData in this.BlockList)
				{
					clsLetterBlockData.BlockPts.Clear();
					clsLetterBlockData.SkeletonPts.Clear();
				}
				foreach (List<PointF> list in this.OutlinesList)
				{
					list.Clear();
				}
				this.OutlinesList.Clear();
			}

			public List<clsLetterBlockData> BlockList;

			public List<List<PointF>> OutlinesList;

			/// <summary>
			/// Must stay a field: other code assigns Bound.X and Bound.Y in place, which a property
			/// returning a struct copy would not allow.
			/// </summary>
			public RectangleF Bound;

			/// <summary>
			/// Degrees, set by SetAlignPathRotation and used by AlignPath.
			/// </summary>
			public int Rotation;
		}
	}
}
