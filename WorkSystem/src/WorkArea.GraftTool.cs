/*
 * Splits a stitch design into overlapping hoop-sized sections, draws those sections on screen and
 * on printed pages, and saves each section as its own .zhs file; it also sets up the mark
 * designer's defaults and popup menu. BuildGraftData sizes the column and row grid in
 * GraftParaData, then starts a worker thread running BuildGraftZhsList, which fills
 * StitchesDataList with one entry per HoopRangeList rectangle through GetGraftStitches. The
 * drawing methods and SaveAsGraft later read that shared GraftParaData and pair
 * StitchesDataList[i] with HoopRangeList[i] by index. The drawing helpers here map a design point
 * p to p * zoom + pan by scaling first and then translating.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;
using CommonLib;
using PicStitch;
using DesignMode = CommonLib.DesignMode;
using Pen = System.Drawing.Pen;

namespace WorkSystem
{
    public partial class WorkArea : UserControl
	{
		/// <summary>
		/// Reads and checks a binary file header: a length-prefixed string that must equal FileID,
		/// then a version string that must be "1.0" or "1.1". Returns the version on success. On an
		/// empty stream, a wrong ID, an unknown version or any exception it shows a message box and
		/// returns "", so callers test for the empty string before reading further.
		/// </summary>
		public static string ReadFontPatternFileHead(BinaryReader reader, string FileID)
		{
			string result;
			try
			{
				// PeekChar returns -1 at end of stream, so a zero-length file fails here; because
				// the test is below 1, a first byte of zero is also rejected.
				if (reader.PeekChar() < 1)
				{
					MessageBox.Show("The file is empty !", "Open Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
					result = "";
				}
				else
				{
					// ReadString reads a 7-bit encoded length prefix and then that many bytes, the
					// layout BinaryWriter.Write(string) produces.
					if (reader.ReadString() != FileID)
					{
						MessageBox.Show("The file format is not available !", "Open Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
						result = "";
					}
					else
					{
						string version = reader.ReadString();
						if (version != "1.0" && version != "1.1")
						{
							MessageBox.Show("The file format is not available !", "Open Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
							result = "";
						}
						else
						{
							result = version;
						}
					}
				}
			}
			catch (Exception ex)
			{
				// Also covers truncated files, where ReadString runs past the end of the stream.
				MessageBox.Show("Exception:" + ex.Message, "ReadFile Error");
				result = "";
			}
			return result;
		}

		/// <summary>
		/// Resets the work area for the graft tool: discards loaded graphics, turns grid and snap
		/// off, turns index display on and sets a light gray background so the white FullRange
		/// painted by DrawFullRange stands out.
		/// </summary>
		public void InitGraftTool()
		{
			this.GraphicsData.Clear();
			this.GridEnabled = false;
			this.GridSnap = false;
			this.bShowIndex = true;
			this.picWorkArea.BackColor = Color.LightGray;
		}

        /// <summary>
        /// Paints FullRange white and, when the grid is on with a positive spacing, overlays light
        /// gray grid lines or small crosses. Grid positions count outward from the origin in both
        /// directions, out to half the rectangle's width or height less one unit, so they span the
        /// rectangle evenly only when it is centered on (0,0).
        /// </summary>
        private void DrawFullRange(Graphics g, float ZoomFactor, PointF Pan)
        {
            // Both steps are appended, so a design point p is drawn at p * ZoomFactor + Pan.
            Matrix gpathMatrix = new Matrix();
            gpathMatrix.Scale(ZoomFactor, ZoomFactor, MatrixOrder.Append);
            gpathMatrix.Translate(Pan.X, Pan.Y, MatrixOrder.Append);
            Region r = new Region(GraftParaData.FullRange);
            r.Transform(gpathMatrix);
            g.FillRegion(new SolidBrush(Color.White), r);
            if (_gridEnabled)
            {
                if (_gridSpace > 0f)
                {
                    RectangleF rect = GraftParaData.FullRange;
                    // An empty FullRange, as before any graft data is built, falls back to the
                    // hoop rectangle so the grid still has an extent.
                    if (rect.Width == 0f && rect.Height == 0f)
                    {
                        rect = _hoopRectangle;
                    }
                    Pen p = new Pen(Color.LightGray);
                    GraphicsPath gpath = new GraphicsPath();
                    float left = rect.Left;
                    float top = rect.Top;
                    float width = rect.Width;
                    float height = rect.Height;
                    // Spacing in design units is _gridSpace times 10 times the real scale per
                    // axis; for example, _gridSpace 5 and _realScaleX 1 give a column every 50
                    // units.
                    float w = _gridSpace * 10f * _realScaleX;
                    float h = _gridSpace * 10f * _realScaleY;
                    int lineNo = 0;
                    float x = 0f;
                    // Columns go at 0, w, 2w and so on while x is below width/2 - 1. With width
                    // 100 and w 20 this gives x = 0, 20, 40; the second loop then adds -20 and -40
                    // and stops at -60, which is not above -49.
                    while (x < width / 2f - 1f)
                    {
                        if (_gridLine)
                        {
                            gpath.AddLine(x, top, x, top + height);
                            // StartFigure keeps each segment a separate figure, so DrawPath does
                            // not join the end of one line to the start of the next.
                            gpath.StartFigure();
                        }
                        else
                        {
                            // Dot mode: at each column, crosses two design units wide are placed
                            // at y = h, 2h and so on, then at -h, -2h and so on. Each position is
                            // recomputed as counter times h rather than summed, so float error
                            // does not build up.
                            int cnt = 1;
                            float y = h;
                            while (y < height / 2f - 1f)
                            {
                                gpath.AddLine(x - 1f, y, x + 1f, y);
                                gpath.StartFigure();
                                gpath.AddLine(x, y - 1f, x, y + 1f);
                                gpath.StartFigure();
                                cnt++;
                                y = (float)cnt * h;
                            }
                            int cnt2 = 1;
                            y = -h;
                            while (y > -height / 2f + 1f)
                            {
                                gpath.AddLine(x - 1f, y, x + 1f, y);
                                gpath.StartFigure();
                                gpath.AddLine(x, y - 1f, x, y + 1f);
                                gpath.StartFigure();
                                cnt2++;
                                y = (float)cnt2 * -h;
                            }
                        }
                        lineNo++;
                        x = (float)lineNo * w;
                    }
                    lineNo = 1;
                    // The negative side starts at -w because the first loop has already added the
                    // column at x = 0.
                    x = -w;
                    while (x > -width / 2f + 1f)
                    {
                        if (_gridLine)
                        {
                            gpath.AddLine(x, top, x, top + height);
                            gpath.StartFigure();
                        }
                        else
                        {
                            int cnt3 = 1;
                            float y2 = h;
                            while (y2 < height / 2f - 1f)
                            {
                                gpath.AddLine(x - 1f, y2, x + 1f, y2);
                                gpath.StartFigure();
                                gpath.AddLine(x, y2 - 1f, x, y2 + 1f);
                                gpath.StartFigure();
                                cnt3++;
                                y2 = (float)cnt3 * h;
                            }
                            int cnt4 = 1;
                            y2 = -h;
                            while (y2 > -height / 2f + 1f)
                            {
                                gpath.AddLine(x - 1f, y2, x + 1f, y2);
                                gpath.StartFigure();
                                gpath.AddLine(x, y2 - 1f, x, y2 + 1f);
                                gpath.StartFigure();
                                cnt4++;
                                y2 = (float)cnt4 * -h;
                            }
                        }
                        lineNo++;
                        x = -(float)lineNo * w;
                    }
                    // Horizontal lines are drawn only in line mode; in dot mode the crosses added
                    // above already mark the rows.
                    if (_gridLine)
                    {
                        lineNo = 0;
                        float y3 = 0f;
                        while (y3 < height / 2f - 1f)
                        {
                            gpath.AddLine(left, y3, left + width, y3);
                            gpath.StartFigure();
                            lineNo++;
                            y3 = (float)lineNo * h;
                        }
                        lineNo = 1;
                        y3 = -h;
                        while (y3 > -height / 2f + 1f)
                        {
                            gpath.AddLine(left, y3, left + width, y3);
                            gpath.StartFigure();
                            lineNo++;
                            y3 = (float)lineNo * -h;
                        }
                    }
                    // The path is built in design units and transformed once, so the pen stays one
                    // device pixel wide at any zoom.
                    gpath.Transform(gpathMatrix);
                    g.DrawPath(p, gpath);
                    gpath.Dispose();
                    p.Dispose();
                }
            }

        }
        /// <summary>
        /// Outlines the graft sections in red. In part mode only the current section is outlined,
        /// with a 3-pixel pen, and the rest of FullRange is washed with translucent white;
        /// otherwise each section gets a dashed one-pixel outline. Nothing is drawn until the
        /// column and row counts are positive.
        /// </summary>
        private void DrawGraftGrid(Graphics g, float ZoomFactor, PointF Pan)
		{
			if (this.GraftParaData.ColumnCount > 0 && this.GraftParaData.RowCount > 0)
			{
				GraphicsPath graphicsPath = new GraphicsPath();
				if (this.GraftParaData.bDrawPart)
				{
					// In part mode currGraftIdx must be a valid index into HoopRangeList.
					graphicsPath.AddRectangle(this.GraftParaData.HoopRangeList[this.GraftParaData.currGraftIdx].Value);
				}
				else
				{
					for (int i = 0; i < this.GraftParaData.HoopRangeList.Count; i++)
					{
						graphicsPath.AddRectangle(this.GraftParaData.HoopRangeList[i].Value);
					}
				}
				Matrix matrix = new Matrix();
				matrix.Scale(ZoomFactor, ZoomFactor, MatrixOrder.Append);
				matrix.Translate(Pan.X, Pan.Y, MatrixOrder.Append);
				graphicsPath.Transform(matrix);
				if (this.GraftParaData.bDrawPart)
				{
					RectangleF value = this.GraftParaData.HoopRangeList[this.GraftParaData.currGraftIdx].Value;
					Region r = new Region(this.GraftParaData.FullRange);
					// XOR keeps the parts of FullRange and the section that they do not share. For
					// a section lying inside FullRange this is the area around it, which the
					// 200-alpha white fill then dims.
					r.Xor(value);
					r.Transform(matrix);
					g.FillRegion(new SolidBrush(Color.FromArgb(200, 255, 255, 255)), r);
					Pen pen = new Pen(Color.Red);
					// The width is in device pixels because the path has already been transformed.
					pen.Width = 3f;
					g.DrawPath(pen, graphicsPath);
				}
				else
				{
					Pen pen2 = new Pen(Color.Red);
                    pen2.DashPattern = DashPattern1;
					g.DrawPath(pen2, graphicsPath);
				}
				graphicsPath.Dispose();
			}
		}

		/// <summary>
		/// Draws the whole design and its section grid scaled to fit a printed page. The scale fits
		/// FullRange to the page width less two StartX margins and switches to a height-based scale
		/// when the height fit is smaller. For example, an 800-wide page, StartX 50 and a 350-wide
		/// range give 2; a 1000-high page, a 500-high range and StrartY 100 then give (1000 - 100 -
		/// 100) / 500 = 1.6.
		/// </summary>
		public void DrawGraftAll(Graphics graph, int pageWidth, int pageHeight, int StartX, int StrartY)
		{
			float scale = 1f;
			int totalMargin = 2 * StartX;
			scale = (float)(pageWidth - totalMargin) / this.GraftParaData.FullRange.Width;
			if (scale > (float)(pageHeight - totalMargin) / this.GraftParaData.FullRange.Height)
			{
				scale = (float)(pageHeight - StrartY - totalMargin) / this.GraftParaData.FullRange.Height;
			}
			PointF pan = default(PointF);
			// Puts design x = 0 at the page center; pageWidth / 2 is integer division, so an odd
			// width rounds down.
			pan.X = (float)(pageWidth / 2);
			// Together with the next line, this places design y = -(Height/2 + 1) at page y =
			// StrartY + StartX.
			pan.Y = (this.GraftParaData.FullRange.Height / 2f + 1f) * scale;
			pan.Y += (float)(StrartY + StartX);
			// Stitches are drawn first so the grid from DrawGraftGrid lies on top of them.
			this.GraphicsData.Draw(graph, scale, pan, this.bShowNeedle, this._showJump);
			this.DrawGraftGrid(graph, scale, pan);
		}

		/// <summary>
		/// Prints the section grid at the current zoom, starting at page row CurY, and outlines the
		/// section at PrintDataIdx in black. It returns through CurY the page y of design y =
		/// Height/2, so the caller can place the next item below it.
		/// </summary>
		public void DrawGraftHoop(ref int CurY, Graphics g, int PrintDataIdx, int pageWidth)
		{
			// A 2.5 cm margin in device units, 2.5 / 2.54 inches times DpiY; for example, 590 at
			// 600 dpi.
			int margin = (int)(2.5 * (double)g.DpiY / 2.54);
			PointF pan = this._pan;
			pan.Y = this._pan.Y + (float)CurY;
			// Places design x = Width/2 at pageWidth - margin, one margin in from the page's right
			// edge. Convert.ToInt16 rounds to the nearest whole number and throws
			// OverflowException outside the 16-bit range.
			pan.X = (float)Convert.ToInt16((float)pageWidth - this.GraftParaData.FullRange.Width / 2f * this._zoomScale - (float)margin);
			// The grid overlay follows bDrawPart and currGraftIdx; only the black outline below
			// uses PrintDataIdx.
			this.DrawGraftGrid(g, this._zoomScale, pan);
			CurY = Convert.ToInt16(this.GraftParaData.FullRange.Height / 2f * this._zoomScale + pan.Y);
			RectangleF value = this.GraftParaData.HoopRangeList[PrintDataIdx].Value;
			GraphicsPath graphicsPath = new GraphicsPath();
			Pen pen = new Pen(Color.Black);
			pen.Width = 3f;
			Pen pen2 = new Pen(Color.Red);
			pen2.Width = 3f;
			graphicsPath.AddRectangle(value);
			Matrix matrix = new Matrix();
			matrix.Scale(this._zoomScale, this._zoomScale, MatrixOrder.Append);
			matrix.Translate(pan.X, pan.Y, MatrixOrder.Append);
			graphicsPath.Transform(matrix);
			g.DrawPath(pen, graphicsPath);
		}

		/// <summary>
		/// Returns one line segment already mapped to device coordinates with the same
		/// scale-then-pan transform as the grid; each call builds a new path and matrix.
		/// </summary>
		private GraphicsPath getGpath(float ZoomFactor, PointF Pan, float x1, float y1, float x2, float y2)
		{
			GraphicsPath graphicsPath = new GraphicsPath();
			graphicsPath.AddLine(x1, y1, x2, y2);
			Matrix matrix = new Matrix();
			matrix.Scale(ZoomFactor, ZoomFactor, MatrixOrder.Append);
			matrix.Translate(Pan.X, Pan.Y, MatrixOrder.Append);
			graphicsPath.Transform(matrix);
			return graphicsPath;
		}

		/// <summary>
		/// In part mode, draws solid red lines on the left and top edges of the current section
		/// where a neighbouring section exists, and only when that section has stitch blocks.
		/// Sections are numbered column by column: column = idx / RowCount + 1 and row = idx -
		/// (column - 1) * RowCount + 1, both counting from 1. For example, RowCount 3 and idx 4
		/// give column 2, row 2.
		/// </summary>
		private void DrawWhiteGrid_LT(Graphics g, float ZoomFactor, PointF Pan)
		{
			Pen pen = new Pen(Color.Red);
            pen.DashPattern = DashPattern1;
            Pen pen2 = new Pen(Color.Red);
			if (this.GraftParaData.ColumnCount > 0 && this.GraftParaData.RowCount > 0)
			{
				GraphicsPath graphicsPath = new GraphicsPath();
				if (this.GraftParaData.bDrawPart)
				{
					// This needs BuildGraftZhsList to have produced an entry at currGraftIdx.
					if (this.GraftParaData.StitchesDataList.Count > 0 && this.GraftParaData.StitchesDataList[this.GraftParaData.currGraftIdx].BlockList.Count > 0)
					{
						RectangleF value = this.GraftParaData.HoopRangeList[this.GraftParaData.currGraftIdx].Value;
						int column = this.GraftParaData.currGraftIdx / this.GraftParaData.RowCount + 1;
						int row = this.GraftParaData.currGraftIdx - (column - 1) * this.GraftParaData.RowCount + 1;
						// Half the pen width in design units, for example 0.5 at zoom 1 or 0.25 at
						// zoom 2, so the one-pixel line sits just inside the section instead of
						// centered on its edge.
						float halfPenWidth = pen2.Width / 2f / ZoomFactor;
						// The left edge is a seam only from the second column on.
						if (1 <= column - 1 && column - 1 <= this.GraftParaData.ColumnCount)
						{
							g.DrawPath(pen2, this.getGpath(ZoomFactor, Pan, value.X + halfPenWidth, value.Y, value.X + halfPenWidth, value.Y + value.Height));
						}
						// The top edge is a seam only from the second row on.
						if (1 <= row - 1 && row - 1 <= this.GraftParaData.RowCount)
						{
							g.DrawPath(pen2, this.getGpath(ZoomFactor, Pan, value.X, value.Y + halfPenWidth, value.X + value.Width, value.Y + halfPenWidth));
						}
					}
				}
				else
				{
					g.DrawPath(pen, graphicsPath);
				}
				graphicsPath.Dispose();
			}
		}

		/// <summary>
		/// Counterpart of DrawWhiteGrid_LT for the right and bottom edges. In part mode it dims the
		/// area outside the current section, then draws the right edge when a column follows and
		/// the bottom edge when a row follows, with no half-pen offset. Outside part mode it
		/// outlines each section with the dashed pen.
		/// </summary>
		private void DrawWhiteGrid_RB(Graphics g, float ZoomFactor, PointF Pan)
		{
			Pen pen = new Pen(Color.Red);
            pen.DashPattern = DashPattern1;
            Pen pen2 = new Pen(Color.Red);
			if (this.GraftParaData.ColumnCount > 0 && this.GraftParaData.RowCount > 0)
			{
				GraphicsPath graphicsPath = new GraphicsPath();
				if (!this.GraftParaData.bDrawPart)
				{
					for (int i = 0; i < this.GraftParaData.HoopRangeList.Count; i++)
					{
						graphicsPath.AddRectangle(this.GraftParaData.HoopRangeList[i].Value);
					}
				}
				Matrix matrix = new Matrix();
				matrix.Scale(ZoomFactor, ZoomFactor, MatrixOrder.Append);
				matrix.Translate(Pan.X, Pan.Y, MatrixOrder.Append);
				graphicsPath.Transform(matrix);
				if (this.GraftParaData.bDrawPart)
				{
					RectangleF value = this.GraftParaData.HoopRangeList[this.GraftParaData.currGraftIdx].Value;
					Region r = new Region(this.GraftParaData.FullRange);
					r.Xor(value);
					r.Transform(matrix);
					g.FillRegion(new SolidBrush(Color.FromArgb(200, 255, 255, 255)), r);
					if (this.GraftParaData.StitchesDataList.Count > 0 && this.GraftParaData.StitchesDataList[this.GraftParaData.currGraftIdx].BlockList.Count > 0)
					{
						RectangleF value2 = this.GraftParaData.HoopRangeList[this.GraftParaData.currGraftIdx].Value;
						int column = this.GraftParaData.currGraftIdx / this.GraftParaData.RowCount + 1;
						int row = this.GraftParaData.currGraftIdx - (column - 1) * this.GraftParaData.RowCount + 1;
						// This means the section is not in the last column; with 3 columns,
						// columns 1 and 2 get a right edge and column 3 does not.
						if (1 <= column + 1 && column + 1 <= this.GraftParaData.ColumnCount)
						{
							g.DrawPath(pen2, this.getGpath(ZoomFactor, Pan, value2.X + value2.Width, value2.Y, value2.X + value2.Width, value2.Y + value2.Height));
						}
						if (1 <= row + 1 && row + 1 <= this.GraftParaData.RowCount)
						{
							g.DrawPath(pen2, this.getGpath(ZoomFactor, Pan, value2.X, value2.Y + value2.Height, value2.X + value2.Width, value2.Y + value2.Height));
						}
					}
				}
				else
				{
					g.DrawPath(pen, graphicsPath);
				}
				graphicsPath.Dispose();
			}
		}

        /// <summary>
        /// Computes the section grid for an overlap of offset, frames the result in the view and
        /// starts the background build of per-section stitches. It does nothing when there are no
        /// stitch layers.
        /// </summary>
        public void BuildGraftData(int offset)
		{
			if (this.GraphicsData.StitchLayerCount != 0)
			{
				SizeF size = this.HoopRectangle.Size;
				RectangleF dataRectangle = this.GraphicsData.GetDataRectangle(false);
				// The overlap is offset times 10 times the real scale per axis, the same factor
				// DrawFullRange uses for grid spacing.
				float overlapX = (float)offset * this._realScaleX * 10f;
				float overlapY = (float)offset * this._realScaleY * 10f;
				// Each section after the first adds the hoop size less the overlap, so the count
				// is the ceiling of (data - overlap) / (hoop - overlap). For example, data 500,
				// hoop 200 and overlap 20 give 480 / 180 = 2.67, so 3 columns, which cover 3 * 200
				// - 2 * 20 = 560.
				this.GraftParaData.ColumnCount = (int)Math.Ceiling((double)((dataRectangle.Width - overlapX) / (size.Width - overlapX)));
				this.GraftParaData.RowCount = (int)Math.Ceiling((double)((dataRectangle.Height - overlapY) / (size.Height - overlapY)));
				this.GraftParaData.GridOffsetX = overlapX;
				this.GraftParaData.GridOffsetY = overlapY;
				this.GraftParaData.HoopSize = size;
				// Calculate FullRange based on current parameters
				this.GraftParaData.CalFullRange();
                // Add margin for display
                int margin = 40;
                // For example, a range from -300 to 300 in x is framed from -340 to 340.
                this.ZoomRect(new RectangleF(this.GraftParaData.FullRange.X - margin, this.GraftParaData.FullRange.Y - margin, this.GraftParaData.FullRange.Width + margin * 2, this.GraftParaData.FullRange.Height + margin * 2));
            
				// A build still running is aborted and joined, so the old thread has ended before
				// the new one starts filling StitchesDataList.
				if (this.GraftParaData.Thread_BuildGraft != null && this.GraftParaData.Thread_BuildGraft.IsAlive)
				{
					this.GraftParaData.Thread_BuildGraft.Abort();
					this.GraftParaData.Thread_BuildGraft.Join();
				}
				if (!this.GraftParaData.Timer_Progress.Enabled)
				{
					this.GraftParaData.Timer_Progress.Start();
				}
				// BuildGraftZhsList runs on this thread and rewrites StitchesDataList, which the
				// drawing and save code read by index.
				this.GraftParaData.Thread_BuildGraft = new System.Threading.Thread(new System.Threading.ThreadStart(this.BuildGraftZhsList));
				this.GraftParaData.Thread_BuildGraft.Start();
			}
		}

		/// <summary>
		/// Writes each built section to its own .zhs file, named after the chosen file plus the
		/// section key. It does nothing without stitch layers or sections. A section that throws,
		/// or that fails to write while it has blocks, is counted as failed, and one summary
		/// message is shown at the end.
		/// </summary>
		public void SaveAsGraft()
		{
			if (!(this.GraphicsData.StitchLayerCount == 0 || this.GraftParaData.HoopRangeList.Count == 0))
			{
				SaveFileDialog saveFileDialog = new SaveFileDialog();
				saveFileDialog.InitialDirectory = this._currFilePath;
				saveFileDialog.Title = "Save File";
				saveFileDialog.FileName = this._impFileName;
				if (saveFileDialog.ShowDialog() == DialogResult.OK)
				{
					string fileName = saveFileDialog.FileName;
					this.Cursor = Cursors.WaitCursor;
					bool saveFailed = false;
					// StitchesDataList[i] takes its name from HoopRangeList[i], which relies on
					// BuildGraftZhsList adding entries in range order.
					for (int i = 0; i < this.GraftParaData.StitchesDataList.Count; i++)
					{
						try
						{
							clsStitchesData clsStitchesData = this.GraftParaData.StitchesDataList[i];
							if (clsStitchesData != null)
							{
								ZHSFile p = new ZHSFile();
								p.bWriteBmp = this.GraphicsData.bWriteZHSBmp;
								// One record per stitch, jump, long stitch and stop, plus one. For
								// example, 100 stitches, 5 jumps, 2 long stitches and 1 stop give
								// 109 records and 102 stitches.
								int recordNum = clsStitchesData.StitchCount + clsStitchesData.JumpCount + clsStitchesData.LongStitchCount + clsStitchesData.StopCount + 1;
								p.RecordNum = recordNum;
								p.StitchNum = clsStitchesData.StitchCount + clsStitchesData.LongStitchCount;
								// Formatting with "F0" and parsing back rounds each extent to a
								// whole number.
								p.MaxXY = new Point(int.Parse(clsStitchesData.MaxXY.X.ToString("F0")), int.Parse(clsStitchesData.MaxXY.Y.ToString("F0")));
								p.MinXY = new Point(int.Parse(clsStitchesData.MinXY.X.ToString("F0")), int.Parse(clsStitchesData.MinXY.Y.ToString("F0")));
								p.ColorList = clsStitchesData.ColorList;
								// Each section file takes the hoop number and size of the current
								// hoop.
								string hoopNo = this._hoopData[this._currHoopIdx].HoopNo;
								short hoopWidth = (short)this._hoopData[this._currHoopIdx].Width;
								short hoopHeight = (short)this._hoopData[this._currHoopIdx].Height;
								p.HoopNo = hoopNo.ToCharArray();
								p.HoopWidth = hoopWidth;
								p.HoopHeight = hoopHeight;
								// For example, a chosen name "design" and section key (1, 0) give
								// "design_1_0.zhs".
								string sectionFileName = string.Concat(new object[]
								{
									fileName,
									"_",
									this.GraftParaData.HoopRangeList[i].Key.X,
									"_",
									this.GraftParaData.HoopRangeList[i].Key.Y,
									".zhs"
								});
								FileStream fileStream = File.Open(sectionFileName, FileMode.Create);
								BinaryWriter binaryWriter = new BinaryWriter(fileStream);
								bool written = p.WriteFile(binaryWriter, clsStitchesData.BlockList, clsStitchesData.BlockJumpList, new List<clsAppliqueData>());
								fileStream.Close();
								// WriteFile reports its own errors by returning false; only a
								// section without blocks is expected to write nothing.
								if (!written && clsStitchesData.BlockList.Count > 0)
								{
									saveFailed = true;
								}
								// A write that returns false deletes the file just created, so a
								// section without blocks produces no file.
								if (!written && File.Exists(sectionFileName))
								{
									File.Delete(sectionFileName);
								}
							}
						}
						catch
						{
							saveFailed = true;
						}
					}
					MessageBox.Show(saveFailed ? "Some section files could not be saved" : "Save complete");
					this.Cursor = Cursors.Default;
				}
			}
		}

		/// <summary>
		/// Runs on the worker thread started by BuildGraftData. It clears StitchesDataList and adds
		/// one entry per HoopRangeList rectangle, in order, using an empty clsStitchesData where a
		/// section has no stitches so that indexes keep matching. A range whose extraction throws
		/// is skipped without adding an entry.
		/// </summary>
		public void BuildGraftZhsList()
		{
			this.GraftParaData.StitchesDataList.Clear();
			for (int i = 0; i < this.GraftParaData.HoopRangeList.Count; i++)
			{
				try
				{
					clsStitchesData graftStitches = this.GetGraftStitches(this.GraftParaData.HoopRangeList[i].Value, this.GraftParaData.HoopRangeList[i].Key);
					if (graftStitches != null)
					{
						this.GraftParaData.StitchesDataList.Add(graftStitches);
					}
					else
					{
						this.GraftParaData.StitchesDataList.Add(new clsStitchesData());
					}
				}
				catch
				{
				}
			}
		}

        /// <summary>
        /// Clips the design to one section rectangle and returns its stitches ready for writing, or
        /// null when nothing remains inside. Jump-only marker runs in red trace the seams this
        /// section shares with its neighbours: leading marks on the left and top seams come before
        /// the design stitches, and trailing marks on the right and bottom seams come after. The
        /// result is shifted so its bounds center on the origin.
        /// </summary>
        private clsStitchesData GetGraftStitches(RectangleF rect, Point HoopLocation)
        {
            clsStitchesData result = null;
            int inset = 0;
            List<PointF> sectionOutline = new List<PointF>();
            // A closed polygon: the fifth point repeats the first. The inset is zero
            // here.
            sectionOutline.Add(new PointF(rect.Left + (float)inset, rect.Top + (float)inset));
            sectionOutline.Add(new PointF(rect.Left + (float)inset, rect.Bottom - (float)inset));
            sectionOutline.Add(new PointF(rect.Right - (float)inset, rect.Bottom - (float)inset));
            sectionOutline.Add(new PointF(rect.Right - (float)inset, rect.Top + (float)inset));
            sectionOutline.Add(new PointF(rect.Left + (float)inset, rect.Top + (float)inset));
            List<shapeStitch> stitchInAreaPoints = this.GraphicsData.GetStitchInAreaPoints(sectionOutline, false);
            if (stitchInAreaPoints.Count > 0)
            {
                List<List<clsStitchPoint>> stitchLists = new List<List<clsStitchPoint>>();
                foreach (shapeStitch shapeStitch in stitchInAreaPoints)
                {
                    List<clsStitchPoint> stitchData = shapeStitch.GetStitchData(true);
                    stitchLists.Add(stitchData);
                }
                // The loop below reads stitchInAreaPoints[i] for cutLists[i], so the two lists are
                // taken to be in the same order.
                List<List<clsStitchPoint>> cutLists = clsCutStitchGenerator.StitchCutting(sectionOutline, stitchLists);
                // If clipping leaves every list empty, no section data is built and null is
                // returned.
                bool anyStitchInside = false;
                foreach (List<clsStitchPoint> cutList in cutLists)
                {
                    if (cutList.Count > 0)
                    {
                        anyStitchInside = true;
                        break;
                    }
                }
                if (anyStitchInside)
                {
                    // Marker jumps are spaced 60 units times the real scale along each axis.
                    float w = 60f * this._realScaleX;
                    float h = 60f * this._realScaleY;
                    shapeStitch leadingMarkShape = null;
                    List<clsStitchPoint> leadingMarks = new List<clsStitchPoint>();
                        // Leading marks. A section past both the first column and the first row
                        // traces the top seam from right to left, then the left seam from top to
                        // bottom. For example, Left 0, Right 200 and w 60 give x = 200, 140, 80,
                        // 20, 0 along the top.
                        if (HoopLocation.X != 0 && this.GraftParaData.ColumnCount > 1 && HoopLocation.Y != 0 && this.GraftParaData.RowCount > 1)
                        {
                            clsStitchPoint item = new clsStitchPoint(CodeTypes.Jump, new PointF(rect.Right - (float)inset, rect.Top + (float)inset));
                            leadingMarks.Add(item);
                            int inNumber = 1;
                            while (rect.Right - w * (float)inNumber - (float)inset > rect.Left + (float)inset)
                            {
                                item = new clsStitchPoint(CodeTypes.Jump, new PointF(rect.Right - w * (float)inNumber + (float)inset, rect.Top + (float)inset));
                                leadingMarks.Add(item);
                                inNumber++;
                            }
                            item = new clsStitchPoint(CodeTypes.Jump, new PointF(rect.Left + (float)inset, rect.Top + (float)inset));
                            leadingMarks.Add(item);
                            int inNumber2 = 1;
                            while (rect.Top + h * (float)inNumber2 + (float)inset < rect.Bottom - (float)inset)
                            {
                                item = new clsStitchPoint(CodeTypes.Jump, new PointF(rect.Left + (float)inset, rect.Top + h * (float)inNumber2 + (float)inset));
                                leadingMarks.Add(item);
                                inNumber2++;
                            }
                            item = new clsStitchPoint(CodeTypes.Jump, new PointF(rect.Left + (float)inset, rect.Bottom - (float)inset));
                            leadingMarks.Add(item);
                        }
                        else if (HoopLocation.X != 0 && this.GraftParaData.ColumnCount > 1)
                        {
                            // Past the first column only: the left seam alone, from top to bottom.
                            clsStitchPoint item2 = new clsStitchPoint(CodeTypes.Jump, new PointF(rect.Left + (float)inset, rect.Top + (float)inset));
                            leadingMarks.Add(item2);
                            int inNumber3 = 1;
                            while (rect.Top + h * (float)inNumber3 + (float)inset < rect.Bottom - (float)inset)
                            {
                                item2 = new clsStitchPoint(CodeTypes.Jump, new PointF(rect.Left + (float)inset, rect.Top + h * (float)inNumber3 + (float)inset));
                                leadingMarks.Add(item2);
                                inNumber3++;
                            }
                            item2 = new clsStitchPoint(CodeTypes.Jump, new PointF(rect.Left + (float)inset, rect.Bottom - (float)inset));
                            leadingMarks.Add(item2);
                        }
                        else if (HoopLocation.Y != 0 && this.GraftParaData.RowCount > 1)
                        {
                            // Past the first row only: the top seam alone, from right to left.
                            clsStitchPoint item3 = new clsStitchPoint(CodeTypes.Jump, new PointF(rect.Right - (float)inset, rect.Top + (float)inset));
                            leadingMarks.Add(item3);
                            int inNumber4 = 1;
                            while (rect.Right - w * (float)inNumber4 - (float)inset > rect.Left + (float)inset)
                            {
                                item3 = new clsStitchPoint(CodeTypes.Jump, new PointF(rect.Right - w * (float)inNumber4 + (float)inset, rect.Top + (float)inset));
                                leadingMarks.Add(item3);
                                inNumber4++;
                            }
                            item3 = new clsStitchPoint(CodeTypes.Jump, new PointF(rect.Left + (float)inset, rect.Top + (float)inset));
                            leadingMarks.Add(item3);
                        }
                    if (leadingMarks.Count > 0)
                    {
                        leadingMarkShape = new shapeStitch(leadingMarks, Color.Red);
                    }
                    shapeStitch trailingMarkShape = null;
                    List<clsStitchPoint> trailingMarks = new List<clsStitchPoint>();
                    // Trailing marks. A section before both the last column and the last row
                    // traces the right seam from top to bottom, then the bottom seam from right to
                    // left. X is compared with ColumnCount - 1 and Y with RowCount - 1, so section
                    // keys count from 0.
                    if (HoopLocation.X != this.GraftParaData.ColumnCount - 1 && this.GraftParaData.ColumnCount > 1 && HoopLocation.Y != this.GraftParaData.RowCount - 1 && this.GraftParaData.RowCount > 1)
                    {
                        clsStitchPoint item4 = new clsStitchPoint(CodeTypes.Jump, new PointF(rect.Right - (float)inset, rect.Top + (float)inset));
                        trailingMarks.Add(item4);
                        int inNumber5 = 1;
                        while (rect.Top + h * (float)inNumber5 + (float)inset < rect.Bottom - (float)inset)
                        {
                            item4 = new clsStitchPoint(CodeTypes.Jump, new PointF(rect.Right - (float)inset, rect.Top + h * (float)inNumber5 + (float)inset));
                            trailingMarks.Add(item4);
                            inNumber5++;
                        }
                        item4 = new clsStitchPoint(CodeTypes.Jump, new PointF(rect.Right - (float)inset, rect.Bottom - (float)inset));
                        trailingMarks.Add(item4);
                        int inNumber6 = 1;
                        while (rect.Right - w * (float)inNumber6 - (float)inset > rect.Left + (float)inset)
                        {
                            item4 = new clsStitchPoint(CodeTypes.Jump, new PointF(rect.Right - w * (float)inNumber6 - (float)inset, rect.Bottom - (float)inset));
                            trailingMarks.Add(item4);
                            inNumber6++;
                        }
                        item4 = new clsStitchPoint(CodeTypes.Jump, new PointF(rect.Left + (float)inset, rect.Bottom - (float)inset));
                        trailingMarks.Add(item4);
                    }
                    else if (HoopLocation.X != this.GraftParaData.ColumnCount - 1 && this.GraftParaData.ColumnCount > 1)
                    {
                        // Before the last column only: the right seam alone, from top to bottom.
                        clsStitchPoint item5 = new clsStitchPoint(CodeTypes.Jump, new PointF(rect.Right - (float)inset, rect.Top + (float)inset));
                        trailingMarks.Add(item5);
                        int inNumber7 = 1;
                        while (rect.Top + h * (float)inNumber7 + (float)inset < rect.Bottom - (float)inset)
                        {
                            item5 = new clsStitchPoint(CodeTypes.Jump, new PointF(rect.Right - (float)inset, rect.Top + h * (float)inNumber7 + (float)inset));
                            trailingMarks.Add(item5);
                            inNumber7++;
                        }
                        item5 = new clsStitchPoint(CodeTypes.Jump, new PointF(rect.Right - (float)inset, rect.Bottom - (float)inset));
                        trailingMarks.Add(item5);
                    }
                    else if (HoopLocation.Y != this.GraftParaData.RowCount - 1 && this.GraftParaData.RowCount > 1)
                    {
                        // Before the last row only: the bottom seam alone, from right to left.
                        clsStitchPoint item6 = new clsStitchPoint(CodeTypes.Jump, new PointF(rect.Right - (float)inset, rect.Bottom - (float)inset));
                        trailingMarks.Add(item6);
                        int inNumber8 = 1;
                        while (rect.Right - w * (float)inNumber8 - (float)inset > rect.Left + (float)inset)
                        {
                            item6 = new clsStitchPoint(CodeTypes.Jump, new PointF(rect.Right - w * (float)inNumber8 - (float)inset, rect.Bottom - (float)inset));
                            trailingMarks.Add(item6);
                            inNumber8++;
                        }
                        item6 = new clsStitchPoint(CodeTypes.Jump, new PointF(rect.Left + (float)inset, rect.Bottom - (float)inset));
                        trailingMarks.Add(item6);
                    }
                    if (trailingMarks.Count > 0)
                    {
                        trailingMarkShape = new shapeStitch(trailingMarks, Color.Red);
                    }
                    // The order of parts is the stitching order: leading marks, clipped design
                    // shapes, then trailing marks.
                    List<shapeStitch> parts = new List<shapeStitch>();
                    if (leadingMarkShape != null)
                    {
                        parts.Add(leadingMarkShape);
                    }
                    for (int i = 0; i < cutLists.Count; i++)
                    {
                        List<clsStitchPoint> cutPoints = cutLists[i];
                        if (cutPoints.Count > 0)
                        {
                            Color penColor = stitchInAreaPoints[i].PenColor;
                            string brandName = stitchInAreaPoints[i].BrandName;
                            string colorName = stitchInAreaPoints[i].ColorName;
                            string colorNo = stitchInAreaPoints[i].ColorNo;
                            // Color, brand, color name, color number and CanMark are carried over
                            // from the source shape.
                            shapeStitch cutShape = new shapeStitch(cutPoints, penColor, brandName, colorName, colorNo);
                            cutShape.CanMark = stitchInAreaPoints[i].CanMark;
                            cutShape.NewSizeData();
                            parts.Add(cutShape);
                        }
                    }
                    if (trailingMarkShape != null)
                    {
                        parts.Add(trailingMarkShape);
                    }
                    RectangleF objectsBound = this.GraphicsData.GetObjectsBound(parts);
                    // Center of the combined bounds. For example, bounds from 100 to 300 in x and
                    // 50 to 250 in y give (200, 150), and every part moves by (-200, -150).
                    PointF pointF = new PointF((objectsBound.Left + objectsBound.Right) * 0.5f, (objectsBound.Top + objectsBound.Bottom) * 0.5f);
                    for (int j = 0; j < parts.Count; j++)
                    {
                        parts[j].Move(-pointF.X, -pointF.Y);
                    }
                    clsStitchesData clsStitchesData = new clsStitchesData();
                    // Converted with the real and unit scales into the clsStitchesData that
                    // SaveAsGraft writes.
                    clsStitchesData.GetZHSStitchesData(parts, this._realScaleX, this._realScaleY, this._unitScale, true);
                    result = clsStitchesData;
                }
            }
            return result;
        }

		private void PopupMenu_MarkDesigner_EditPoint_Click(object sender, EventArgs e)
		{
			this.IsEditObject();
		}

		private void PopupMenu_MarkDesigner_AddPoint_Click(object sender, EventArgs e)
		{
			this.AddPoint();
		}

		private void PopupMenu_MarkDesigner_DeletePoint_Click(object sender, EventArgs e)
		{
			this.DeletePoint();
		}

		private void PopupMenu_MarkDesigner_Cut_Click(object sender, EventArgs e)
		{
			this.Cut();
		}

		private void PopupMenu_MarkDesigner_Copy_Click(object sender, EventArgs e)
		{
			this.Copy();
		}

		private void PopupMenu_MarkDesigner_Paste_Click(object sender, EventArgs e)
		{
			this.Paste();
		}

		private void PopupMenu_MarkDesigner_EditImage_Click(object sender, EventArgs e)
		{
			this.EditImage();
		}

		private void PopupMenu_MarkDesigner_LockImage_Click(object sender, EventArgs e)
		{
			// Passes the menu item's Checked state to LockAllImage.
			this.LockAllImage(this.PopupMenu_MarkDesigner_LockImage.Checked);
		}

		/// <summary>
		/// Sets the mark designer defaults: a 200 by 200 hoop at zoom 0.75, a snapping grid with
		/// spacing 5, a blue pen, the zero DesignMode value stored as int, and "mkf" as the file
		/// extension.
		/// </summary>
		public void InitMarkDesigner()
		{
			this.ZoomScale = 0.75f;
			this.SetHoopSize(200f, 200f);
			this.GridSpace = 5f;
			this.GridEnabled = true;
			this.GridSnap = true;
			this.PenColor = Color.Blue;
			this._sysDesignMode = (int)default(DesignMode);
			this._extName = "mkf";
		}

		private void SetPopupMenuStatus_MarkDesigner()
		{
			int selectionCount = this.GraphicsData.SelectionCount;
			bool hasSelection = selectionCount > 0;
			bool imageExists = this.GraphicsData.IsExistImage();
			bool oneImageSelected = this.GraphicsData.IsOneImageObject() != null;
			this.GraphicsData.GetExistMotifLines(false);
			bool editMode = false;
			// CanEditObject also writes _selPointIdx through ref, so it must run before the Delete
			// Point test below reads that field.
			bool canEdit = this.GraphicsData.CanEditObject(ref editMode, ref this._selPointIdx);
			this.PopupMenu_MarkDesigner_EditPoint.Enabled = canEdit;
			// Edit Point is hidden when the object is editable and editMode is also set.
			this.PopupMenu_MarkDesigner_EditPoint.Visible = !(canEdit && editMode);
			// Add Point needs exactly one selected object.
			this.PopupMenu_MarkDesigner_AddPoint.Enabled = selectionCount == 1 && this.CanAddPoint;
			this.PopupMenu_MarkDesigner_DeletePoint.Enabled = (this._selPointIdx >= 0 || (selectionCount == 1 && canEdit && this._selPointIdx >= 0));
			this.PopupMenu_MarkDesigner_Cut.Enabled = hasSelection;
			this.PopupMenu_MarkDesigner_Copy.Enabled = hasSelection;
			// Paste is enabled for internal paste data or for an image on the system clipboard.
			this.PopupMenu_MarkDesigner_Paste.Enabled = (this.IsPasteEnabled() || CommonLib.ImageHandler.ClipboardContainImage());
			this.PopupMenu_MarkDesigner_EditImage.Enabled = oneImageSelected;
			this.PopupMenu_MarkDesigner_LockImage.Enabled = imageExists;
			this.PopupMenu_MarkDesigner_LockImage.Checked = this._allImageLocked;
		}

		/// <summary>
		/// Sets a mark region at Pt through a temporary Graphics for this control, disposed once
		/// GraphicsData has used it, then refreshes the mark preview.
		/// </summary>
		internal void SetMarkRegion(PointF Pt, RegionTypes Type)
		{
			Graphics graphics = base.CreateGraphics();
			this.GraphicsData.SetMarkRegion(graphics, Pt, Type);
			graphics.Dispose();
			this.UpdateMarkPreview();
		}
	}
}
