using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using CommonLib;

namespace WorkSystem
{
    /// <summary>
    /// Painting of the general modes, the view transform (data point × zoom + pan = canvas
    /// pixel), the draw-area size and the helpers the tools call while drawing.
    /// </summary>
    public partial class WorkArea : UserControl
    {
        #region Painting

        /// <summary>
        /// Paints every mode but the quilt tool and block paint mode. Like DrawQuiltBoard, the
        /// layers are hoop, background, grid, shapes and stitches, then handles; with the image
        /// buffer on, the cached picture of these layers takes their place. The transient marks
        /// (preset, selection frame, tool preview, measure) are drawn over either.
        /// </summary>
        private void Draw(Graphics g)
        {
            try
            {
                g.SmoothingMode = SmoothingMode.AntiAlias;

                if (!_runStitch && _previewType == 0)
                {
                    if (!bImageBuffer)
                    {
                        DrawLayers(g);
                    }
                    else
                    {
                        g.DrawImage(_imageBuffer,
                            -picWorkArea.Left - panelWorkArea.Margin.Left, -picWorkArea.Top - panelWorkArea.Margin.Top);
                    }

                    if (bDrawPresetObject)
                    {
                        GraphicsData.DrawPreset(g, _zoomScale, _pan);
                    }
                    if (bDrawEditPoint)
                    {
                        GraphicsData.DrawEditPoint(g, _zoomScale, _pan);
                    }

                    DrawGroupSelection(g);
                    DrawActiveGraphicPoints(g);
                    DrawRegionSelection(g);
                    DrawStartEndLabel(g);
                }

                if (bDrawMeasure)
                {
                    DrawMeasure(g);
                }

                if (StatusChangedEvent != null)
                {
                    StatusChangedEvent(this, new EventArgs());
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// The lasting layers of the general modes, in painting order.
        /// </summary>
        private void DrawLayers(Graphics g)
        {
            if (_appName == AppType.GraftTool && GraftParaData.FullRange.Width > 0 && GraftParaData.FullRange.Height > 0)
            {
                DrawFullRange(g, _zoomScale, _pan);
            }
            else
            {
                DrawHoop(g, _zoomScale, _pan);
            }

            DrawBackground(g);
            if (_appName != AppType.GraftTool)
            {
                DrawGrid(g, _zoomScale, _pan);
            }

            if (_appName == AppType.FontDesigner)
            {
                DrawFontGrid(g);
            }
            else if (_appName == AppType.MotifDesigner)
            {
                DrawMotifDirection(g);
            }
            else if (_appName == AppType.MarkDesigner)
            {
                GraphicsData.DrawMarkRegion(g, _zoomScale, _pan, _showIndex, false);
            }
            else if (_appName == AppType.BlockDesigner && BlockTempImage != null)
            {
                DrawBlockTempImage(g, _zoomScale, _pan);
            }

            DrawReferenceLines(g);

            // Hidden shapes (StitchVisible, ShowStitchOnly ...) carry their own Visible flag.
            GraphicsData.Draw(g, _zoomScale, _pan, bShowNeedle, _showJump);
            GraphicsData.DrawPoints(g, _zoomScale, _pan, _realScaleX, _realScaleY,
                _dpiX / 96f, _dpiY / 96f, IndexFont, IndexColor, DataFont, DataColor);

            if (_appName == AppType.GraftTool)
            {
                DrawGraftGrid(g, _zoomScale, _pan);
                DrawWhiteGrid_LT(g, _zoomScale, _pan);
                DrawWhiteGrid_RB(g, _zoomScale, _pan);
            }

            if (_activeTool == DrawToolType.StartEnd)
            {
                DrawEdge(g);
                if (_needleList.Count > 3)
                {
                    DrawEdgeNeedle(g);
                }
            }

            GraphicsData.DrawHandle(g, _zoomScale, _pan);
        }

        /// <summary>
        /// Fills the hoop with the fabric colour and outlines it, with the axes through the
        /// origin while AxisVisible. A rotated hoop swaps width and height, as DrawBlockHoop does.
        /// </summary>
        public void DrawHoop(Graphics g, float ZoomFactor, PointF Pan)
        {
            if (!_hoopVisible)
            {
                return;
            }

            RectangleF rc = _hoopRectangle;
            if (bRotateHoop && _currHoopIdx >= 0 && _currHoopIdx < _hoopData.Count)
            {
                float fWidth = _hoopData[_currHoopIdx].Width * _realScaleX;
                float fHeight = _hoopData[_currHoopIdx].Height * _realScaleY;
                rc = new RectangleF(-fHeight / 2, -fWidth / 2, fHeight, fWidth);
            }
            if (rc.Width <= 0 || rc.Height <= 0)
            {
                return;
            }

            RectangleF rcScreen = new RectangleF(rc.X * ZoomFactor + Pan.X, rc.Y * ZoomFactor + Pan.Y,
                                                 rc.Width * ZoomFactor, rc.Height * ZoomFactor);
            Brush b = new SolidBrush(_fabricColor);
            g.FillRectangle(b, rcScreen);
            b.Dispose();

            Pen p = new Pen(Color.Black, 2f);
            g.DrawRectangle(p, rcScreen.X, rcScreen.Y, rcScreen.Width, rcScreen.Height);
            p.Dispose();

            if (_axisVisible)
            {
                Pen axisPen = new Pen(Color.DarkGray);
                axisPen.DashStyle = DashStyle.Dash;
                g.DrawLine(axisPen, rcScreen.Left, Pan.Y, rcScreen.Right, Pan.Y);
                g.DrawLine(axisPen, Pan.X, rcScreen.Top, Pan.X, rcScreen.Bottom);
                axisPen.Dispose();
            }
        }

        /// <summary>
        /// The background of the design: the fabric pattern in the hoop and, while ImageVisible,
        /// the pictures placed in the design.
        /// </summary>
        public void DrawBackground(Graphics g)
        {
            DrawFabric(g, _zoomScale, _pan);
            if (_imageVisible)
            {
                GraphicsData.DrawImageObject(g, _zoomScale, _pan);
            }
        }

        /// <summary>
        /// Grid over the hoop, every GridSpace mm from the origin outward, as lines or as small
        /// crosses (GridLine false).
        /// </summary>
        private void DrawGrid(Graphics g, float ZoomFactor, PointF Pan)
        {
            if (!_gridEnabled || _gridSpace <= 0 || _hoopRectangle.Width <= 0 || _hoopRectangle.Height <= 0)
            {
                return;
            }

            float stepX = _gridSpace * 10f * _realScaleX;
            float stepY = _gridSpace * 10f * _realScaleY;
            // Too dense a grid on screen is left out.
            if (stepX * ZoomFactor < 3 || stepY * ZoomFactor < 3)
            {
                return;
            }

            GraphicsPath gridPath = new GraphicsPath();
            float left = _hoopRectangle.Left, right = _hoopRectangle.Right;
            float top = _hoopRectangle.Top, bottom = _hoopRectangle.Bottom;
            int firstX = (int)Math.Ceiling(left / stepX), lastX = (int)Math.Floor(right / stepX);
            int firstY = (int)Math.Ceiling(top / stepY), lastY = (int)Math.Floor(bottom / stepY);

            if (_gridLine)
            {
                for (int i = firstX; i <= lastX; i++)
                {
                    gridPath.AddLine(i * stepX, top, i * stepX, bottom);
                    gridPath.StartFigure();
                }
                for (int j = firstY; j <= lastY; j++)
                {
                    gridPath.AddLine(left, j * stepY, right, j * stepY);
                    gridPath.StartFigure();
                }
            }
            else
            {
                float d = 1.5f / ZoomFactor;
                for (int i = firstX; i <= lastX; i++)
                {
                    for (int j = firstY; j <= lastY; j++)
                    {
                        gridPath.AddLine(i * stepX - d, j * stepY, i * stepX + d, j * stepY);
                        gridPath.StartFigure();
                        gridPath.AddLine(i * stepX, j * stepY - d, i * stepX, j * stepY + d);
                        gridPath.StartFigure();
                    }
                }
            }

            Matrix m = new Matrix();
            m.Scale(ZoomFactor, ZoomFactor, MatrixOrder.Append);
            m.Translate(Pan.X, Pan.Y, MatrixOrder.Append);
            gridPath.Transform(m);
            Pen p = new Pen(_gridColor);
            g.DrawPath(p, gridPath);
            p.Dispose();
            gridPath.Dispose();
        }

        /// <summary>
        /// The guide lines set from the rulers, across the whole canvas. A line being dragged off
        /// the ruler for removal is left out, as on the ruler.
        /// </summary>
        private void DrawReferenceLines(Graphics g)
        {
            if (!RefLineEnabled)
            {
                return;
            }

            Pen px = new Pen(_XRefColor);
            px.DashStyle = DashStyle.Dash;
            for (int i = 0; i < _XReferenceList.Count; i++)
            {
                if (i == _XRefIdx && _bXRemoveRef)
                {
                    continue;
                }
                float x = _XReferenceList[i] * _zoomScale + _pan.X;
                g.DrawLine(px, x, 0, x, picWorkArea.Height);
            }
            px.Dispose();

            Pen py = new Pen(_YRefColor);
            py.DashStyle = DashStyle.Dash;
            for (int i = 0; i < _YReferenceList.Count; i++)
            {
                if (i == _YRefIdx && _bYRemoveRef)
                {
                    continue;
                }
                float y = _YReferenceList[i] * _zoomScale + _pan.Y;
                g.DrawLine(py, 0, y, picWorkArea.Width, y);
            }
            py.Dispose();
        }

        /// <summary>
        /// The rubber-band frame of the pointer's group selection (SelectedRectangle, data units).
        /// </summary>
        private void DrawGroupSelection(Graphics g)
        {
            if (!bDrawGroupSelect)
            {
                return;
            }

            RectangleF rc = GeoMath.GetNormalizedRectangle(_selectedRectangle);
            Pen p = new Pen(Color.Black);
            p.DashPattern = DashPattern1;
            g.DrawRectangle(p, rc.X * _zoomScale + _pan.X, rc.Y * _zoomScale + _pan.Y,
                            rc.Width * _zoomScale, rc.Height * _zoomScale);
            p.Dispose();
        }

        /// <summary>
        /// The outline a drawing tool previews while the mouse moves (SetActivePointList), as the
        /// path type it was given: closed polygon, ellipse in the points' bounds, or curve.
        /// </summary>
        private void DrawActiveGraphicPoints(Graphics g)
        {
            if (_activePointList.Count < 2)
            {
                return;
            }

            PointF[] pts = new PointF[_activePointList.Count];
            for (int i = 0; i < pts.Length; i++)
            {
                pts[i] = new PointF(_activePointList[i].X * _zoomScale + _pan.X,
                                    _activePointList[i].Y * _zoomScale + _pan.Y);
            }

            Pen p = new Pen(PenColor);
            p.DashPattern = DashPattern1;
            GraphicsPath gp = new GraphicsPath();
            if (_activeLineType == ZH_StitchGlobal.VectorPathType.vpEllipse)
            {
                float minX = pts[0].X, minY = pts[0].Y, maxX = pts[0].X, maxY = pts[0].Y;
                foreach (PointF pt in pts)
                {
                    minX = Math.Min(minX, pt.X); minY = Math.Min(minY, pt.Y);
                    maxX = Math.Max(maxX, pt.X); maxY = Math.Max(maxY, pt.Y);
                }
                gp.AddEllipse(minX, minY, Math.Max(maxX - minX, 1f), Math.Max(maxY - minY, 1f));
            }
            else if (_activeLineType == ZH_StitchGlobal.VectorPathType.COMMAND_CURVE)
            {
                // 3n + 1 points are Bezier segments; any other count is drawn as a curve.
                if (pts.Length >= 4 && (pts.Length - 1) % 3 == 0)
                {
                    gp.AddBeziers(pts);
                }
                else
                {
                    gp.AddCurve(pts);
                }
                gp.CloseFigure();
            }
            else if (pts.Length > 2)
            {
                // The shape tools (Shape, ENDPATH) preview closed outlines.
                gp.AddPolygon(pts);
            }
            else
            {
                gp.AddLines(pts);
            }
            g.DrawPath(p, gp);
            gp.Dispose();
            p.Dispose();
        }

        /// <summary>
        /// The lasso of the point-selection tools (SelectedRegion, data units) while it is open.
        /// </summary>
        private void DrawRegionSelection(Graphics g)
        {
            if (!bDrawRegionSelect || SelectedRegion.Count < 2)
            {
                return;
            }

            PointF[] pts = new PointF[SelectedRegion.Count];
            for (int i = 0; i < pts.Length; i++)
            {
                pts[i] = new PointF(SelectedRegion[i].X * _zoomScale + _pan.X,
                                    SelectedRegion[i].Y * _zoomScale + _pan.Y);
            }
            Pen p = new Pen(Color.Red);
            p.DashPattern = DashPattern1;
            g.DrawLines(p, pts);
            p.Dispose();
        }

        /// <summary>
        /// The ruler tool's line between MeasurePt1 and MeasurePt2 (canvas pixels) with its
        /// length, also kept in MeasureD, MeasureDX and MeasureDY in the display unit (Y up, as
        /// PointerXY).
        /// </summary>
        private void DrawMeasure(Graphics g)
        {
            float toUnitX = 0.1f / (_zoomScale * _realScaleX * _unitScale);
            float toUnitY = 0.1f / (_zoomScale * _realScaleY * _unitScale);
            _measureDX = (MeasurePt2.X - MeasurePt1.X) * toUnitX;
            _measureDY = -(MeasurePt2.Y - MeasurePt1.Y) * toUnitY;
            _measureD = (float)Math.Sqrt(_measureDX * _measureDX + _measureDY * _measureDY);

            Pen p = new Pen(Color.Red);
            p.DashPattern = DashPattern1;
            g.DrawLine(p, MeasurePt1, MeasurePt2);
            p.Dispose();

            Font f = new Font("Arial", 9f);
            string text = _measureD.ToString("0.00");
            g.DrawString(text, f, Brushes.Red, MeasurePt2.X + 8, MeasurePt2.Y + 8);
            f.Dispose();
        }

        /// <summary>
        /// Keeps a picture of the visible part of the canvas, without the transient marks, in
        /// _imageBuffer, so drags repaint only their own marks over it. Returns false when there
        /// is nothing to keep.
        /// </summary>
        internal bool DrawImageBuffer()
        {
            try
            {
                Size view = panelWorkArea.ClientSize;
                if (view.Width <= 0 || view.Height <= 0)
                {
                    return false;
                }

                if (_imageBuffer != null)
                {
                    _imageBuffer.Dispose();
                }
                _imageBuffer = new Bitmap(view.Width, view.Height);

                Graphics g = Graphics.FromImage(_imageBuffer);
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.Clear(picWorkArea.BackColor);
                // The buffer starts at the top-left of the view; Draw puts it back at the
                // opposite offset.
                g.TranslateTransform(picWorkArea.Left + panelWorkArea.Margin.Left,
                                     picWorkArea.Top + panelWorkArea.Margin.Top);

                if (_appName == AppType.QuiltTool)
                {
                    g.Clear(Color.LightGray);
                    DrawQuiltBoardRange(g, _zoomScale, _pan);
                    GraphicsData.DrawImageObject(g, _zoomScale, _pan);
                    if (GraphicsData.JigsawBoard.Board != null)
                    {
                        DrawQuiltResult(g, _zoomScale, _pan, true);
                    }
                    DrawQuiltBackground(g, _zoomScale, _pan);
                    GraphicsData.Draw(g, _zoomScale, _pan, bShowNeedle, _showJump);
                    GraphicsData.DrawHandle(g, _zoomScale, _pan);
                }
                else if (_appName == AppType.BlockDesigner && bBlockPaintMode)
                {
                    DrawPaint(g, _zoomScale, _pan);
                    GraphicsData.Draw(g, _zoomScale, _pan, bShowNeedle, _showJump, (int)Math.Round(4 * _zoomScale));
                    DrawBlockHoop(g, _zoomScale, _pan);
                }
                else
                {
                    DrawLayers(g);
                }
                g.Dispose();
                return true;
            }
            catch
            {
                return false;
            }
        }

        #endregion

        #region Coordinates and view

        /// <summary>
        /// Canvas pixel to data point: (pt − Pan) / ZoomScale, snapped to the grid when asked.
        /// </summary>
        public PointF ScreenPtToDataPt(PointF pt, bool bSnap)
        {
            PointF dataPt = new PointF((pt.X - _pan.X) / _zoomScale, (pt.Y - _pan.Y) / _zoomScale);
            if (bSnap)
            {
                dataPt = PointSnapToGrid(dataPt);
            }
            return dataPt;
        }

        /// <summary>
        /// The nearest grid point; the grid runs every GridSpace mm from the origin.
        /// </summary>
        public PointF PointSnapToGrid(PointF pt)
        {
            float stepX = _gridSpace * 10f * _realScaleX;
            float stepY = _gridSpace * 10f * _realScaleY;
            if (stepX <= 0 || stepY <= 0)
            {
                return pt;
            }
            return new PointF((float)Math.Round(pt.X / stepX) * stepX,
                              (float)Math.Round(pt.Y / stepY) * stepY);
        }

        /// <summary>
        /// Lays the rulers and the canvas panel over the control, then sizes the canvas to hold
        /// the hoop and the design at the current zoom (centred when smaller than the view) and
        /// sets Pan to match.
        /// </summary>
        public void ResizeDrawArea()
        {
            try
            {
                LayoutRulers();

                float MinX, MinY, MaxX, MaxY;
                GetDrawRange(out MinX, out MinY, out MaxX, out MaxY);

                const float margin = 20f;
                float dataW = (MaxX - MinX) * _zoomScale;
                float dataH = (MaxY - MinY) * _zoomScale;
                Size view = panelWorkArea.ClientSize;
                int viewW = Math.Max(view.Width - picWorkArea.Margin.Horizontal, 1);
                int viewH = Math.Max(view.Height - picWorkArea.Margin.Vertical, 1);

                int canvasW = Math.Max((int)Math.Ceiling(dataW + 2 * margin), viewW);
                int canvasH = Math.Max((int)Math.Ceiling(dataH + 2 * margin), viewH);

                _pan = new PointF((canvasW - dataW) / 2f - MinX * _zoomScale,
                                  (canvasH - dataH) / 2f - MinY * _zoomScale);

                _canvasWidth = canvasW;
                _canvasHeight = canvasH;
                picWorkArea.Size = new Size(canvasW, canvasH);

                picRulerX.Refresh();
                picRulerY.Refresh();
                picWorkArea.Refresh();
            }
            catch
            {
            }
        }

        /// <summary>
        /// The rulers run along the top and left; the canvas panel fills the rest of the control.
        /// </summary>
        private void LayoutRulers()
        {
            Size client = ClientSize;
            int rulerW = picRulerY.Width;
            int rulerH = picRulerX.Height;
            if (client.Width <= rulerW || client.Height <= rulerH)
            {
                return;
            }
            picRulerX.SetBounds(rulerW, 0, client.Width - rulerW, rulerH);
            picRulerY.SetBounds(0, rulerH, rulerW, client.Height - rulerH);
            panelWorkArea.SetBounds(rulerW, rulerH, client.Width - rulerW, client.Height - rulerH);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            if (drawTools != null)
            {
                ResizeDrawArea();
            }
        }

        /// <summary>
        /// Mono's Invalidate(true) reaches the direct children only, and the canvas sits inside
        /// panelWorkArea, so it is repainted here as well, after the base call (an invalidate
        /// made before it is lost under Mono).
        /// </summary>
        public override void Refresh()
        {
            base.Refresh();
            picWorkArea?.Refresh();
        }

        /// <summary>
        /// Zooms so the data rectangle fills the visible canvas and scrolls its centre into the
        /// middle of the view.
        /// </summary>
        public void ZoomRect(RectangleF rect)
        {
            rect = GeoMath.GetNormalizedRectangle(rect);
            if (rect.Width <= 0 || rect.Height <= 0)
            {
                return;
            }

            Size view = panelWorkArea.ClientSize;
            float zoom = Math.Min(view.Width / rect.Width, view.Height / rect.Height);
            if (zoom <= 0)
            {
                return;
            }
            ZoomScale = zoom;

            float cx = (rect.X + rect.Width / 2f) * _zoomScale + _pan.X;
            float cy = (rect.Y + rect.Height / 2f) * _zoomScale + _pan.Y;
            panelWorkArea.AutoScrollPosition = new Point(Math.Max((int)(cx - view.Width / 2f), 0),
                                                         Math.Max((int)(cy - view.Height / 2f), 0));
            picRulerX.Refresh();
            picRulerY.Refresh();
            Refresh();
        }

        /// <summary>
        /// The visible part of the canvas, in canvas pixels.
        /// </summary>
        public RectangleF GetScreenRect()
        {
            Size view = panelWorkArea.ClientSize;
            return new RectangleF(-panelWorkArea.AutoScrollPosition.X, -panelWorkArea.AutoScrollPosition.Y,
                                  view.Width, view.Height);
        }

        /// <summary>
        /// Drops guide lines that the new hoop no longer spans.
        /// </summary>
        private void CheckReferenceLine()
        {
            _XReferenceList.RemoveAll(x => x < _hoopRectangle.Left || x > _hoopRectangle.Right);
            _YReferenceList.RemoveAll(y => y < _hoopRectangle.Top || y > _hoopRectangle.Bottom);
            _XRefIdx = -1;
            _YRefIdx = -1;
            picRulerX.Refresh();
            picRulerY.Refresh();
        }

        /// <summary>
        /// The hoop size in cm (the mark and motif files store it and hand it back to
        /// SetHoopSize(float, float)).
        /// </summary>
        public void GetGridSize(out float Width, out float Height)
        {
            Width = _hoopRectangle.Width / _realScaleX * 0.1f;
            Height = _hoopRectangle.Height / _realScaleY * 0.1f;
        }

        #endregion

        #region Tool helpers

        /// <summary>
        /// The outline a tool previews (data units); bClosed closes an open polyline.
        /// </summary>
        internal void SetActivePointList(List<PointF> PointList, ZH_StitchGlobal.VectorPathType LineType, bool bClosed)
        {
            _activePointList.Clear();
            _activePointList.AddRange(PointList);
            if (bClosed && _activePointList.Count > 2)
            {
                _activePointList.Add(_activePointList[0]);
            }
            _activeLineType = LineType;
        }

        /// <summary>
        /// Opens or closes the path of the selected shapes (undoable as one step).
        /// </summary>
        public void CloseObjectPath(bool bClosed)
        {
            if (GraphicsData.CloseObjectPath(bClosed))
            {
                _objectIsClosed = bClosed;
                Refresh();
            }
        }

        /// <summary>
        /// Applies PenColor to the selected shapes when a colour was chosen.
        /// </summary>
        public void RedrawPenColor(bool bHasColor)
        {
            if (bHasColor)
            {
                GraphicsData.RedrawPenColor(PenColor);
                Refresh();
            }
        }

        /// <summary>
        /// Gives a new motif line the overlap colours of the work area.
        /// </summary>
        internal void SetObjectOverlapColor(shapeMotifLines MotifLines)
        {
            if (MotifLines != null)
            {
                MotifLines.SetOverlapColor(_OverlapColor);
            }
        }

        /// <summary>
        /// The motif colours: the motif's pen (or PenColor without a motif), the guide-line
        /// colour, fabric, grid, and the overlap colours copied into overlapColor.
        /// </summary>
        private void GetColors(shapeMotifLines ml, out Color penColor, out Color leadColor, out Color fabricColor, out Color gridColor, Color[] overlapColor)
        {
            penColor = (ml != null) ? ml.PenColor : PenColor;
            leadColor = _XRefColor;
            fabricColor = _fabricColor;
            gridColor = _gridColor;
            if (overlapColor != null)
            {
                for (int i = 0; i < overlapColor.Length && i < _OverlapColor.Length; i++)
                {
                    overlapColor[i] = _OverlapColor[i];
                }
            }
        }

        private void SetColors(shapeMotifLines ml, Color penColor, Color leadColor, Color fabricColor, Color gridColor, Color[] overlapColor)
        {
            PenColor = penColor;
            _XRefColor = leadColor;
            _YRefColor = leadColor;
            _fabricColor = fabricColor;
            _gridColor = gridColor;
            if (overlapColor != null)
            {
                for (int i = 0; i < overlapColor.Length && i < _OverlapColor.Length; i++)
                {
                    _OverlapColor[i] = overlapColor[i];
                }
            }
            if (ml != null)
            {
                ml.PenColor = penColor;
                ml.SetOverlapColor(_OverlapColor);
            }
            picRulerX.Refresh();
            picRulerY.Refresh();
            Refresh();
        }

        /// <summary>
        /// The six colours motif lines use for their first overlapping layers.
        /// </summary>
        private void InitOverlapColor()
        {
            _OverlapColor = new Color[]
            {
                Color.Red, Color.Orange, Color.Green, Color.Magenta, Color.Cyan, Color.Brown
            };
        }

        /// <summary>
        /// Builds UDCursor, indexed by CursorTypes, from the cursor image lists (16: point,
        /// rotate, text, image; 24: order, mark, tailor; 40: emboss, engrave, clear).
        /// </summary>
        private void InitCursor()
        {
            UDCursor = new Cursor[(int)CursorTypes.Tailor + 1];
            UDCursor[(int)CursorTypes.Point] = MakeCursor(cursor16List, 0, Cursors.Cross);
            UDCursor[(int)CursorTypes.Rotate] = MakeCursor(cursor16List, 1, Cursors.Hand);
            UDCursor[(int)CursorTypes.Text] = MakeCursor(cursor16List, 2, Cursors.IBeam);
            UDCursor[(int)CursorTypes.Image] = MakeCursor(cursor16List, 3, Cursors.Cross);
            UDCursor[(int)CursorTypes.Order] = MakeCursor(cursor24List, 0, Cursors.Hand);
            UDCursor[(int)CursorTypes.Mark] = MakeCursor(cursor24List, 1, Cursors.Cross);
            UDCursor[(int)CursorTypes.Tailor] = MakeCursor(cursor24List, 2, Cursors.Cross);
            UDCursor[(int)CursorTypes.Emboss] = MakeCursor(cursor40List, 0, Cursors.Cross);
            UDCursor[(int)CursorTypes.Engrave] = MakeCursor(cursor40List, 1, Cursors.Cross);
            UDCursor[(int)CursorTypes.Clear] = MakeCursor(cursor40List, 2, Cursors.Cross);
        }

        /// <summary>
        /// A cursor of an image list entry, hot spot in the middle. It is read from a .cur image
        /// made of the bitmap, which Windows and the Mono X11 driver both load (a bitmap's HICON is
        /// no cursor under X11).
        /// </summary>
        private static Cursor MakeCursor(ImageList list, int index, Cursor fallback)
        {
            try
            {
                if (list != null && index < list.Images.Count)
                {
                    Bitmap bmp = new Bitmap(list.Images[index]);
                    Cursor cursor = new Cursor(CursorStream(bmp, bmp.Width / 2, bmp.Height / 2));
                    bmp.Dispose();
                    return cursor;
                }
            }
            catch
            {
            }
            return fallback;
        }

        /// <summary>
        /// A one-image .cur file (32-bit colour plus AND mask) of the bitmap.
        /// </summary>
        internal static System.IO.MemoryStream CursorStream(Bitmap bmp, int hotX, int hotY)
        {
            int w = bmp.Width, h = bmp.Height;
            int maskStride = ((w + 31) / 32) * 4;
            int imageSize = 40 + w * h * 4 + maskStride * h;

            System.IO.MemoryStream ms = new System.IO.MemoryStream();
            System.IO.BinaryWriter bw = new System.IO.BinaryWriter(ms);
            // ICONDIR: reserved, type 2 (cursor), one image.
            bw.Write((short)0); bw.Write((short)2); bw.Write((short)1);
            // ICONDIRENTRY: size, colours, reserved, hot spot, data size and offset.
            bw.Write((byte)(w >= 256 ? 0 : w)); bw.Write((byte)(h >= 256 ? 0 : h)); bw.Write((byte)0); bw.Write((byte)0);
            bw.Write((short)hotX); bw.Write((short)hotY);
            bw.Write(imageSize); bw.Write(6 + 16);
            // BITMAPINFOHEADER, height doubled for the mask.
            bw.Write(40); bw.Write(w); bw.Write(h * 2); bw.Write((short)1); bw.Write((short)32);
            bw.Write(0); bw.Write(w * h * 4 + maskStride * h); bw.Write(0); bw.Write(0); bw.Write(0); bw.Write(0);
            // Colour rows bottom-up, BGRA.
            for (int y = h - 1; y >= 0; y--)
            {
                for (int x = 0; x < w; x++)
                {
                    Color c = bmp.GetPixel(x, y);
                    bw.Write(c.B); bw.Write(c.G); bw.Write(c.R); bw.Write(c.A);
                }
            }
            // AND mask rows bottom-up: a set bit is a transparent pixel.
            for (int y = h - 1; y >= 0; y--)
            {
                byte[] row = new byte[maskStride];
                for (int x = 0; x < w; x++)
                {
                    if (bmp.GetPixel(x, y).A < 128)
                    {
                        row[x / 8] |= (byte)(0x80 >> (x % 8));
                    }
                }
                bw.Write(row);
            }
            bw.Flush();
            ms.Position = 0;
            return ms;
        }

        #endregion
    }
}
