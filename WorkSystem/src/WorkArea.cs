using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using CommonLib;

namespace WorkSystem
{
    /// <summary>
    /// Simulator, FontDesigner, Emboss, Engrave, Hot
    /// </summary>
    public partial class WorkArea : UserControl
    {
        /// <summary>
        /// Gets or sets the selected rectangle.
        /// </summary>
        /// <value>The selected rectangle.</value>
        public RectangleF SelectedRectangle
        {
            get
            {
                return _selectedRectangle;
            }
            set
            {
                _selectedRectangle = value;
            }
        }

        /// <summary>
        /// Gets or sets the resized object.
        /// </summary>
        /// <value>The resized object.</value>
        public GraphicShape ResizedObj
        {
            get
            {
                return _resizedObj;
            }
            set
            {
                _resizedObj = value;
            }
        }

        /// <summary>
        /// Gets the index of the CURR hoop.
        /// </summary>
        /// <value>The index of the CURR hoop.</value>
        public int CurrHoopIdx
        {
            get
            {
                return _currHoopIdx;
            }
        }

        /// <summary>
        /// Gets the rectangle of the hoop.
        /// </summary>
        /// <value>The hoop rectangle.</value>
        public RectangleF HoopRectangle
        {
            get
            {
                return _hoopRectangle;
            }
        }

        /// <summary>
        /// Gets or sets the fabric color.
        /// </summary>
        /// <value>The fabric color.</value>
        public Color FabricColor
        {
            get
            {
                return _fabricColor;
            }

            set
            {
                _fabricColor = value;
            }
        }

        /// <summary>
        /// Gets or sets the grid space.
        /// </summary>
        /// <value>The grid space.</value>
        public float GridSpace
        {
            get
            {
                return _gridSpace;
            }

            set
            {
                _gridSpace = value;
            }
        }

        /// <summary>
        /// Gets or sets the color of the grid.
        /// </summary>
        /// <value>The color of the grid.</value>
        public Color GridColor
        {
            get
            {
                return _gridColor;
            }

            set
            {
                _gridColor = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [grid enabled].
        /// </summary>
        /// <value><c>true</c> if [grid enabled]; otherwise, <c>false</c>.</value>
        public bool GridEnabled
        {
            get
            {
                return _gridEnabled;
            }

            set
            {
                _gridEnabled = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [grid snap].
        /// </summary>
        /// <value><c>true</c> if [grid snap]; otherwise, <c>false</c>.</value>
        public bool GridSnap
        {
            get
            {
                return _gridSnap;
            }

            set
            {
                _gridSnap = value;
            }
        }

        public bool GridLine
        {
            get
            {
                return _gridLine;
            }

            set
            {
                _gridLine = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [stitch visible].
        /// </summary>
        /// <value><c>true</c> if [stitch visible]; otherwise, <c>false</c>.</value>
        public bool StitchVisible
        {
            get
            {
                return _stitchVisible;
            }

            set
            {
                _stitchVisible = value;
                // Setting the flag also applies the visibility at once, so the display and the
                // flag agree.
                SetStitchVisible(_stitchVisible);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [image visible].
        /// </summary>
        /// <value><c>true</c> if [image visible]; otherwise, <c>false</c>.</value>
        public bool ImageVisible
        {
            get
            {
                return _imageVisible;
            }
            set
            {
                _imageVisible = value;
                // Setting the flag also applies the visibility at once, so the display and the
                // flag agree.
                SetImageVisible(_imageVisible);
            }
        }//ImgVisible properties

        /// <summary>
        /// Gets or sets a value indicating whether [hoop visible].
        /// </summary>
        /// <value><c>true</c> if [hoop visible]; otherwise, <c>false</c>.</value>
        public bool HoopVisible
        {
            get
            {
                return _hoopVisible;
            }

            set
            {
                _hoopVisible = value;
                // A full repaint is needed because the hoop is drawn in Draw.
                Refresh();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [axis visible].
        /// </summary>
        /// <value><c>true</c> if [axis visible]; otherwise, <c>false</c>.</value>
        public bool AxisVisible
        {
            get
            {
                return _axisVisible;
            }

            set
            {
                _axisVisible = value;
                // A full repaint is needed because the axis is drawn in Draw.
                Refresh();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [show jump].
        /// </summary>
        /// <value><c>true</c> if [show jump]; otherwise, <c>false</c>.</value>
        public bool bShowJump
        {
            get
            {
                return _showJump;
            }

            set
            {
                _showJump = value;
                // A full repaint is needed because jump stitches are drawn in Draw.
                Refresh();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [show needle].
        /// </summary>
        /// <value><c>true</c> if [show needle]; otherwise, <c>false</c>.</value>
        public bool bShowNeedle
        {
            get
            {
                return _showNeedle;
            }

            set
            {
                _showNeedle = value;
                SetNeedleVisible(value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [show index].
        /// </summary>
        /// <value><c>true</c> if [show index]; otherwise, <c>false</c>.</value>
        public bool bShowIndex
        {
            get
            {
                return _showIndex;
            }

            set
            {
                _showIndex = value;
                SetIndexVisible(value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [show data].
        /// </summary>
        /// <value><c>true</c> if [show data]; otherwise, <c>false</c>.</value>
        public bool bShowData
        {
            get
            {
                return _showData;
            }

            set
            {
                _showData = value;
                SetDataVisible(value);
            }
        }

        public bool bShowOverlap
        {
            get
            {
                return _showOverlap;
            }
            set
            {
                _showOverlap = value;
                SetOverlapVisible(value);
            }
        }

        public string ImpImagePath
        {
            get
            {
                return _impImagePath;
            }
            set
            {
                _impImagePath = value;
            }
        }

        /// <summary>
        /// Gets the imp file path.
        /// </summary>
        /// <value>The imp file path.</value>
        public string ImpFilePath
        {
            get
            {
                return (_impFilePath);
            }//imp full file name
        }

        /// <summary>
        /// Gets the name of the imp file.
        /// </summary>
        /// <value>The name of the imp file.</value>
        public string impFileName
        {
            get
            {
                return (_impFileName);
            }//imp file name
        }

        /// <summary>
        /// Gets the zhs file path.
        /// </summary>
        /// <value>The zhs file path.</value>
        public string ZHSFilePath
        {
            get
            {
                return _zhsFilePath;
            }
        }


        /// <summary>
        /// Gets the current file path.
        /// </summary>
        /// <value>The current file path.</value>
        public string CurrFilePath
        {
            get
            {
                return _currFilePath;
            }//current file name
        }

        /// <summary>
        /// Gets the name of the CURR file.
        /// </summary>
        /// <value>The name of the CURR file.</value>
        public string CurrFileName
        {
            get
            {
                return _currFileName;
            }//current file name
        }


        /// <summary>
        /// Gets the real scale X.
        /// </summary>
        /// <value>The real scale X.</value>
        public float RealScaleX
        {
            get
            {
                return _realScaleX;
            }
        }

        /// <summary>
        /// Gets the real scale Y.
        /// </summary>
        /// <value>The real scale Y.</value>
        public float RealScaleY
        {
            get
            {
                return _realScaleY;
            }
        }

        /// <summary>
        /// Gets the pointer X Y.
        /// </summary>
        /// <value>The pointer X Y.</value>
        public PointF PointerXY
        {
            get
            {
                PointF ptResult = new PointF(0f, 0f);

                // Snapping applies to the readout only while a multi-point tool is active.
                // Otherwise the raw pointer position is shown even when grid snap is on.
                if (bMultiPointsTool && _gridSnap)
                {
                    ptResult = ScreenPtToDataPt(_IndicatorXY, true);
                }
                else
                {
                    ptResult = ScreenPtToDataPt(_IndicatorXY, false);
                }

                // This turns a data point into user units. Dividing by the real scale gives tenths
                // of a millimetre, multiplying by 0.1 gives millimetres, and dividing by
                // _unitScale gives the display unit. At 96 DPI with a unit scale of 1, a data X of
                // 378 gives 378 / 0.378 = 1000 tenths, which is 100 mm.
                ptResult.X = ptResult.X / _realScaleX * 0.1f / _unitScale;
                // Y is negated because screen Y grows downward while the readout grows upward. A
                // data Y of 378 reads as -100 mm.
                ptResult.Y = -ptResult.Y / _realScaleY * 0.1f / _unitScale;

                return ptResult;
            }
        }



        /// <summary>
        /// Gets or sets a value indicating whether [run stitch].
        /// </summary>
        /// <value><c>true</c> if [run stitch]; otherwise, <c>false</c>.</value>
        public bool bRunStitch // stitch playing
        {
            get
            {
                return _runStitch;
            }

            set
            {
                _runStitch = value;
            }
        }
        public bool bRunAuto
        {
            get
            {
                return _runAuto;
            }
            set
            {
                _runAuto = value;
            }
        }

        /// <summary>
        /// Gets or sets the step num.
        /// </summary>
        /// <value>The step num.</value>
        public int StepNum
        {
            get
            {
                return _stepNum;
            }

            set
            {
                _stepNum = value;

                // The step is kept at 1 or more. Zero or negative values become 1, so stepping
                // always moves forward.
                if (_stepNum < 1)
                {
                    _stepNum = 1;
                }
            }
        }

        /// <summary>
        /// Gets the stitch num.
        /// </summary>
        /// <value>The stitch num.</value>
        public int StitchNum
        {
            get
            {
                return GraphicsData.StitchesData.TotalStitchCount;
            }//stitch count
        }

        /// <summary>
        /// Gets the index of the stitch.
        /// </summary>
        /// <value>The index of the stitch.</value>
        public int StitchIdx
        {
            get
            {
                return GraphicsData.StitchesData.StitchIdx;
            }//stitch idx
        }

        /// <summary>
        /// Gets the sew num.
        /// </summary>
        /// <value>The sew num.</value>
        public int SewNum
        {
            get
            {
                return GraphicsData.SewData.SewCount;
            }//sew count
        }


        /// <summary>
        /// Gets the index of the sew.
        /// </summary>
        /// <value>The index of the sew.</value>
        public int SewIdx
        {
            get
            {
                return GraphicsData.SewData.SewIdx;
            }//sew idx
        }

        /// <summary>
        /// Gets the stitch point.
        /// </summary>
        /// <value>The stitch point.</value>
        public PointF StitchPoint
        {
            get
            {
                return (_stitchPoint);
            }
        }




        /// <summary>
        /// Gets a value indicating whether [all image locked].
        /// </summary>
        /// <value><c>true</c> if [all image locked]; otherwise, <c>false</c>.</value>
        public bool AllImageLocked
        {
            get
            {
                return _allImageLocked;
            }
        }

        // preview stitch
        /// <summary>
        /// Gets or sets the type of the preview.
        /// </summary>
        /// <value>The type of the preview.</value>
        public int PreviewType
        {
            get
            {
                return (_previewType);
            }

            set
            {
                _previewType = value;
            }
        }

        /// <summary>
        /// Gets the measure D.
        /// </summary>
        /// <value>The measure D.</value>
        public float MeasureD
        {
            get
            {
                return _measureD;
            }
        }

        /// <summary>
        /// Gets the measure DX.
        /// </summary>
        /// <value>The measure DX.</value>
        public float MeasureDX
        {
            get
            {
                return _measureDX;
            }
        }

        /// <summary>
        /// Gets the measure DY.
        /// </summary>
        /// <value>The measure DY.</value>
        public float MeasureDY
        {
            get
            {
                return _measureDY;
            }
        }

        public bool bMultiPointsTool
        {
            get
            {
                return _bMultiPointsTool;
            }
            set
            {
                _bMultiPointsTool = value;

                // A multi-point tool takes the right button, so turning it on also suppresses the
                // next context menu.
                if (_bMultiPointsTool)
                {
                    _showPopupMenu = false;
                }
            }
        }

        /// <summary>
        ///  Gets or sets a value indicating whether [bImageBuff].
        /// </summary>
        /// <value><c>true</c> if [bImageBuff]; otherwise, <c>false</c>.</value>
        public bool bImageBuffer
        {
            get
            {
                return _bImageBuff;
            }

            set
            {
                _bImageBuff = value;

                // Turning the buffer off disposes the cached image and lets the panel scroll
                // again. Turning it on locks both scroll bars, so the buffered image stays aligned
                // with the view.
                if (!_bImageBuff)
                {
                    if (_imageBuffer != null)
                    {
                        _imageBuffer.Dispose();
                    }

                    EnableScrollBar(panelWorkArea.Handle, (int)ScrollBarDirection.SB_HORZ, (uint)ScrollBarInfo.ESB_ENABLE_BOTH);
                    EnableScrollBar(panelWorkArea.Handle, (int)ScrollBarDirection.SB_VERT, (uint)ScrollBarInfo.ESB_ENABLE_BOTH);
                }
                else
                {
                    EnableScrollBar(panelWorkArea.Handle, (int)ScrollBarDirection.SB_HORZ, (uint)ScrollBarInfo.ESB_DISABLE_BOTH);
                    EnableScrollBar(panelWorkArea.Handle, (int)ScrollBarDirection.SB_VERT, (uint)ScrollBarInfo.ESB_DISABLE_BOTH);
                }
            }
        }

        /// <summary>
        /// Gets or sets the copy count.
        /// </summary>
        /// <value>The copy count.</value>
        public int CopyCount
        {
            get
            {
                return _CopyCount;
            }

            set
            {
                _CopyCount = value;
            }
        }

        /// <summary>
        /// Gets or sets the copy space.
        /// </summary>
        /// <value>The copy space.</value>
        public int CopySpace
        {
            get
            {
                return _CopySpace;
            }

            set
            {
                _CopySpace = value;
            }
        }




        #region Event Handling
        private void picWorkArea_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                // While waiting, playing stitches or previewing, editing input is blocked. Only
                // the zoom tools still respond, and only in preview type 1, so the user can zoom
                // the preview.
                if (bWaiting || _runStitch || _previewType != 0)
                {
                    if (_previewType == 1)
                    {
                        if (_activeTool == DrawToolType.ZoomIn ||
                            _activeTool == DrawToolType.ZoomOut)
                        {
                            drawTools[(int)_activeTool].OnMouseDown(this, e);
                        }
                    }

                    // The context menu is removed before returning, so a right click in these
                    // states opens nothing.
                    SetPopupMenu(false);
                    return;
                }

                SetPopupMenu(true);

                // Region tools, tools that undo points with the right button, and block paint mode
                // need the right button themselves. Clearing _showPopupMenu tells the matching
                // MouseUp to skip the menu once and then restore it.
                if (_activeTool == DrawToolType.EmbossRegion
                        || _activeTool == DrawToolType.EngraveRegion
                        || _activeTool == DrawToolType.ClearRegion
                        || drawTools[(int)_activeTool].bUndoPt
                        || bBlockPaintMode)
                {
                    SetPopupMenu(false);
                    _showPopupMenu = false;
                }

                if (e.Button == MouseButtons.Left)
                {
                    drawTools[(int)_activeTool].OnMouseDown(this, e);
                }
                else if (e.Button == MouseButtons.Right)
                {
                    // The tool in use is saved before a right click, so menu actions can return to
                    // it.
                    _preActiveTool = _activeTool;

                    // The point-selection tools are matched by type name, because three slots
                    // share that class. Their right press is left to the menu.
                    if (drawTools[(int)_activeTool].GetType().Name != "toolSelectPoints")
                    {
                        drawTools[(int)_activeTool].OnMouseDown(this, e);

                        // A tool that finished its shape on the right click hands control back to
                        // the pointer. Paint and picker are kept so they can be applied
                        // repeatedly, and undo-point tools are kept because the right button only
                        // removed a point.
                        if (drawTools[(int)_activeTool].bDone &&
                            ! drawTools[(int)_activeTool].bUndoPt &&
                            _activeTool != DrawToolType.Paint &&
                            _activeTool != DrawToolType.Picker)
                        {
                            ActiveTool = DrawToolType.Pointer; // pointer tool
                        }
                    }
                }

                if (InformationChangedEvent != null)
                {
                    InformationChangedEvent(this, new EventArgs());
                }
            }
            catch
            {

            }
        }


        private void picWorkArea_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                // While waiting, not even the pointer indicator moves.
                if (bWaiting)
                {
                    return;
                }

                // In preview type 1, only zoom and pointer get moves. They do so with any button,
                // so a zoom drag works over the preview.
                if (_previewType == 1 &&
                    (_activeTool == DrawToolType.ZoomIn ||
                     _activeTool == DrawToolType.ZoomOut ||
                     _activeTool == DrawToolType.Pointer))
                {
                    panelWorkArea.Cursor = drawTools[(int)_activeTool].ToolCursor;
                    Cursor.Current = panelWorkArea.Cursor;
                    drawTools[(int)_activeTool].OnMouseMove(this, e);
                }
                else if (! _runStitch && _previewType == 0)
                {
                    // When editing, moves reach the tool only with no button or the left button
                    // held. A right drag shows the default cursor and leaves the tool untouched.
                    if (e.Button == MouseButtons.Left || e.Button == MouseButtons.None)
                    {
                        panelWorkArea.Cursor = drawTools[(int)_activeTool].ToolCursor;
                        Cursor.Current = panelWorkArea.Cursor;
                        drawTools[(int)_activeTool].OnMouseMove(this, e);
                    }
                    else
                    {
                        Cursor.Current = Cursors.Default;
                    }
                }

                // The indicator is updated in every state, so the ruler markers and the coordinate
                // readout follow the mouse even during playback or preview.
                _IndicatorXY = new System.Drawing.PointF(e.X, e.Y);
                picRulerX.Refresh();
                picRulerY.Refresh();

                if (InformationChangedEvent != null)
                {
                    InformationChangedEvent(this, new EventArgs());
                }
            }
            catch
            {

            }

            return;
        }


        private void picWorkArea_MouseUp(object sender, MouseEventArgs e)
        {
            try
            {
                // This mirrors MouseDown. Blocked states deliver the release only to the zoom
                // tools in preview type 1, but listeners are still told that the information
                // changed.
                if (bWaiting || _runStitch || _previewType != 0)
                {
                    if (_previewType == 1)
                    {
                        if (_activeTool == DrawToolType.ZoomIn ||
                            _activeTool == DrawToolType.ZoomOut)
                        {
                            drawTools[(int)_activeTool].OnMouseUp(this, e);
                        }
                    }

                    if (InformationChangedEvent != null)
                    {
                        InformationChangedEvent(this, new EventArgs());
                    }

                    return;
                }

                // Any release outside point selection drops the image buffer. This also turns the
                // panel scroll bars back on.
                if (drawTools[(int)_activeTool].GetType().Name != "toolSelectPoints")
                {
                    bImageBuffer = false;
                }

                // The temporary point list and line type from the drag are cleared before the
                // tool's own MouseUp runs.
                _activePointList.Clear();
                _activeLineType = ZH_StitchGlobal.VectorPathType.UnDefined;

                if (e.Button == MouseButtons.Left)
                {
                    drawTools[(int)_activeTool].OnMouseUp(this, e);


                    // Most tools draw a single object and then return to the pointer. The tools
                    // listed here stay active, so they can be used repeatedly or keep their own
                    // multi-step state.
                    if (_activeTool != DrawToolType.Ruler &&
                        _activeTool != DrawToolType.StartEnd &&
                            drawTools[(int)_activeTool].GetType().Name != "toolSelectPoints" &&
                            ! bMultiPointsTool &&
                            _activeTool != DrawToolType.Image &&
                            _activeTool != DrawToolType.EmbossRegion &&
                            _activeTool != DrawToolType.EngraveRegion &&
                            _activeTool != DrawToolType.ClearRegion &&
                            _activeTool != DrawToolType.ZoomIn &&
                            _activeTool != DrawToolType.ZoomOut &&
                            _activeTool != DrawToolType.ImgSetter &&
                            _activeTool != DrawToolType.Picker &&
                            _activeTool != DrawToolType.Paint &&
                            _activeTool != DrawToolType.Delete
                            )
                    {
                        ActiveTool = DrawToolType.Pointer; // pointer tool
                    }

                    // In the default mode, the data bounds are mapped to screen space (data × zoom
                    // + pan). If they spill outside the picture box, the draw area is enlarged to
                    // keep them reachable.
                    if (AppName == default(AppType))
                    {
                        RectangleF rcTmp = GraphicsData.GetDataRectangle(false);
                        RectangleF rcRealRange = new RectangleF(rcTmp.X * _zoomScale + _pan.X,
                                                                rcTmp.Y * _zoomScale + _pan.Y,
                                                                rcTmp.Width * _zoomScale,
                                                                rcTmp.Height * _zoomScale);
                        RectangleF rcWindow = new RectangleF(0,
                                                             0,
                                                             picWorkArea.Width,
                                                             picWorkArea.Height);

                        if (! rcWindow.Contains(rcRealRange))
                        {
                            ResizeDrawArea();
                        }
                    }
                }
                else if (e.Button == MouseButtons.Right)
                {
                    // _showPopupMenu false means the matching MouseDown already used this right
                    // click. The menu is hidden and the flag reset, so the next right click can
                    // open it again.
                    if (_showPopupMenu)
                    {
                        // A region drag with point selection, or a point undo, takes the right
                        // button, so the menu stays closed.
                        if (drawTools[(int)_activeTool].GetType().Name == "toolSelectPoints" &&
                                bDrawRegionSelect ||
                            drawTools[(int)_activeTool].bUndoPt)
                        {
                            SetPopupMenu(false);
                        }
                        else
                        {
                            ShowPopupMenu(true);
                        }

                        // The tool still gets the right release after the menu decision, so it can
                        // finish any state it began on the right press.
                        drawTools[(int)_activeTool].OnMouseUp(this, e);
                    }
                    else
                    {
                        ShowPopupMenu(false);
                        _showPopupMenu = true;
                    }
                }

                if (InformationChangedEvent != null)
                {
                    InformationChangedEvent(this, new EventArgs());
                }
            }
            catch
            {

            }
        }

        private void picWorkArea_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            try
            {
                if (e.Button == MouseButtons.Left)
                {
                    // A double click does nothing while waiting, playing or previewing, the same
                    // as the other mouse events.
                    if (bWaiting || _runStitch || _previewType != 0)
                    {
                        return;
                    }

                    drawTools[(int)_activeTool].OnMouseDoubleClick(this, e);

                    if (drawTools[(int) _activeTool].GetType().Name != "toolSelectPoints" &&
                        drawTools[(int) _activeTool].bDone &&
                        _activeTool != DrawToolType.ZoomIn &&
                        _activeTool != DrawToolType.ZoomOut &&
                        _activeTool != DrawToolType.ImgSetter &&
                        _activeTool != DrawToolType.Picker)
                    {
                            // The field is assigned here rather than the ActiveTool property, so
                            // only the tool index changes on a double-click finish.
                            _activeTool = DrawToolType.Pointer; // pointer tool
                    }

                    if (StatusChangedEvent != null)
                    {
                        StatusChangedEvent(this, new EventArgs());
                    }
                }
            }
            catch
            {

            }
        }


        private void picWorkArea_Paint(object sender, PaintEventArgs e)
        {
            // Painting is skipped entirely while bPaint is false.
            if (! bPaint)
            {
                return;
            }

            // The quilt tool and block paint mode have their own renderers. Every other mode uses
            // the general Draw.
            if (AppName == AppType.QuiltTool)
            {
                DrawQuiltBoard(e.Graphics);
            }
            else if (AppName == AppType.BlockDesigner && bBlockPaintMode)
            {
                DrawBlockPaintMode(e.Graphics);
            }
            else
            {
                Draw(e.Graphics);
            }

            // An open preview dialog has its view rectangle re-synced after each repaint, so it
            // tracks scrolling and zoom.
            if (PreviewAllDlg != null && PreviewAllDlg.Visible)
            {
                PreviewAllDlg.SynRect(false);
            }
            return;
        }

        private void WorkArea_MouseWheel(object sender, MouseEventArgs e)
        {
            // The panel takes focus so the wheel scrolls it and not whichever control had focus
            // before.
            panelWorkArea.Focus();
        }

        private void WorkArea_KeyDown(object sender, KeyEventArgs e)
        {
            // Keys are ignored while waiting or while stitches are playing.
            if (bWaiting || bRunStitch)
            {
                return;
            }

            drawTools[(int)_activeTool].OnKeyDown(this, e);

            return;
        }

        /// <summary>
        /// The rulers are drawn from the panel's scroll position, so they must repaint on every
        /// scroll to stay aligned.
        /// </summary>
        private void panelWorkArea_Scroll(object sender, ScrollEventArgs e)
        {
            picRulerX.Refresh();
            picRulerY.Refresh();
        }

        private void picRulerX_Paint(object sender, PaintEventArgs e)
        {
            // AutoScrollPosition is zero or negative once the panel has scrolled. This value
            // shifts the ruler marks left by the scrolled amount.
            float xPos = panelWorkArea.AutoScrollPosition.X;

            DrawRulerX(xPos, e.Graphics);
            DrawXRuleReference(xPos, e.Graphics);
            return;
        }

        private void picRulerY_Paint(object sender, PaintEventArgs e)
        {
            float yPos = panelWorkArea.AutoScrollPosition.Y;

            DrawRulerY(yPos, e.Graphics);
            DrawYRuleReference(yPos, e.Graphics);
            return;
        }

        private void picRulerX_MouseDown(object sender, MouseEventArgs e)
        {
            Cursor.Current = Cursors.Arrow;

            if (bMultiPointsTool)
            {
                return;
            }

            // The context menu is detached, so a click on the ruler never opens the canvas menu.
            ContextMenuStrip = null;

            try
            {
                if (RefLineEnabled && e.Button == MouseButtons.Left)
                {
                    float xPos = panelWorkArea.AutoScrollPosition.X;
                    // Subtracting the negative scroll offset turns the ruler X into the matching X
                    // on the scrolled canvas. For example, with a scroll of -200, a ruler X of 50
                    // becomes canvas X 250.
                    PointF curPt = ScreenPtToDataPt(new PointF(e.X - xPos, e.Y), _gridSnap);

                    _XRefIdx = -1;

                    // Guide lines can only be picked or created inside the hoop's horizontal span.
                    if (curPt.X >= _hoopRectangle.X &&
                            curPt.X <= _hoopRectangle.X + _hoopRectangle.Width)
                    {
                        // A press within 4 data units of an existing line grabs the first such
                        // line instead of adding a new one.
                        for (int i = 0; i < _XReferenceList.Count; i++)
                        {
                            if (Math.Abs(_XReferenceList[i] - curPt.X) <= 4.0f)
                            {
                                _XRefIdx = i;
                                break;
                            }
                        }

                        // A new line is created only when nothing was hit and adding is allowed.
                        // It is then selected at once, so the same drag moves it.
                        if (CanAddRefLineX && _XRefIdx < 0)
                        {
                            _XReferenceList.Add(curPt.X);
                            _XRefIdx = _XReferenceList.Count - 1;

                            picRulerX.Refresh();
                            Refresh();
                        }
                    }
                }
            }
            catch
            {

            }
        }

        private void picRulerX_MouseMove(object sender, MouseEventArgs e)
        {
            Cursor.Current = Cursors.Arrow;

            if (bMultiPointsTool)
            {
                return;
            }

            try
            {
                if (RefLineEnabled && e.Button == MouseButtons.Left)
                {
                    float xPos = panelWorkArea.AutoScrollPosition.X;
                    PointF curPt = ScreenPtToDataPt(new PointF(e.X - xPos, e.Y), _gridSnap);

                    if (_XRefIdx >= 0 && _XRefIdx < _XReferenceList.Count)
                    {
                        // Moving is clamped by skipping updates outside the hoop. The line stays
                        // at its last inside position.
                        if (CanMoveRefLineX &&
                            curPt.X >= _hoopRectangle.X &&
                            curPt.X <= _hoopRectangle.X + _hoopRectangle.Width)
                        {
                            _XReferenceList[_XRefIdx] = curPt.X;
                        }

                        // Dragging below the ruler's bottom edge onto the canvas marks the line
                        // for removal on release. Dragging back up clears the mark.
                        if (CanDeleteRefLineX && e.Y > picRulerX.Height)
                        {
                            _bXRemoveRef = true;
                        }
                        else
                        {
                            _bXRemoveRef = false;
                        }

                        Refresh();
                    }
                }

                // The pointer indicator follows the mouse along the ruler even without a drag,
                // using the same scroll correction.
                _IndicatorXY.X = e.X - panelWorkArea.AutoScrollPosition.X;
                picRulerX.Refresh();

                if (InformationChangedEvent != null)
                {
                    InformationChangedEvent(this, new EventArgs());
                }
            }
            catch
            {

            }

            return;
        }

        private void picRulerX_MouseUp(object sender, MouseEventArgs e)
        {
            if (RefLineEnabled && e.Button == MouseButtons.Left)
            {
                if (_XRefIdx >= 0 && _XRefIdx < _XReferenceList.Count)
                {
                    // The selection is cleared after removal, so later moves cannot touch a
                    // shifted index.
                    if (_bXRemoveRef)
                    {
                        _XReferenceList.RemoveAt(_XRefIdx);
                        _XRefIdx = -1;
                    }
                }

                _bXRemoveRef = false;

                // In FontDesigner, the first two X guide lines set the letter's left and right
                // range. This needs at least two X lines, or the indexing throws, and this handler
                // has no try block.
                if (AppName == AppType.FontDesigner)
                {
                    GraphicsData.ChangeFontRange(_fontLetterID, _XReferenceList[0], _XReferenceList[1]);
                }

                Refresh();
            }
        }

        private void picRulerY_MouseDown(object sender, MouseEventArgs e)
        {
            Cursor.Current = Cursors.Arrow;

            if (bMultiPointsTool)
            {
                return;
            }

            ContextMenuStrip = null;

            try
            {
                if (RefLineEnabled && e.Button == MouseButtons.Left)
                {
                    float yPos = panelWorkArea.AutoScrollPosition.Y;
                    // This uses the same scroll correction as the X ruler, applied to Y.
                    PointF curPt = ScreenPtToDataPt(new PointF(e.X, e.Y - yPos), _gridSnap);

                    _YRefIdx = -1;

                    // Guide lines can only be picked or created inside the hoop's vertical span.
                    if (curPt.Y >= _hoopRectangle.Y &&
                            curPt.Y <= _hoopRectangle.Y + _hoopRectangle.Height)
                    {
                        for (int i = 0; i < _YReferenceList.Count; i++)
                        {
                            // A press within 4 data units of an existing line grabs the first such
                            // line instead of adding a new one.
                            if (Math.Abs(_YReferenceList[i] - curPt.Y) <= 4.0f)
                            {
                                _YRefIdx = i;
                                break;
                            }
                        }

                        // A new line is created only when nothing was hit and adding is allowed.
                        // It is then selected at once, so the same drag moves it.
                        if (CanAddRefLineY && _YRefIdx < 0)
                        {
                            _YReferenceList.Add(curPt.Y);
                            _YRefIdx = _YReferenceList.Count - 1;

                            picRulerY.Refresh();
                            Refresh();
                        }
                    }
                }
            }
            catch
            {

            }

            return;
        }

        private void picRulerY_MouseMove(object sender, MouseEventArgs e)
        {
            Cursor.Current = Cursors.Arrow;

            if (bMultiPointsTool)
            {
                return;
            }

            try
            {
                if (RefLineEnabled && e.Button == MouseButtons.Left)
                {
                    float yPos = panelWorkArea.AutoScrollPosition.Y;
                    PointF curPt = ScreenPtToDataPt(new PointF(e.X, e.Y - yPos), _gridSnap);

                    if (_YRefIdx >= 0 && _YRefIdx < _YReferenceList.Count)
                    {
                        // Moving is clamped by skipping updates outside the hoop. The line stays
                        // at its last inside position.
                        if (CanMoveRefLineY &&
                            curPt.Y >= _hoopRectangle.Y &&
                            curPt.Y <= _hoopRectangle.Y + _hoopRectangle.Height)
                        {
                            _YReferenceList[_YRefIdx] = curPt.Y;
                        }

                        // Dragging right past the ruler's edge onto the canvas marks the Y line
                        // for removal on release.
                        if (CanDeleteRefLineY && e.X > picRulerY.Width)
                        {
                            _bYRemoveRef = true;
                        }
                        else
                        {
                            _bYRemoveRef = false;
                        }

                        Refresh();
                    }
                }

                // The pointer indicator follows the mouse along the ruler even without a drag,
                // using the same scroll correction.
                _IndicatorXY.Y = e.Y - panelWorkArea.AutoScrollPosition.Y;
                picRulerY.Refresh();

                if (InformationChangedEvent != null)
                {
                    InformationChangedEvent(this, new EventArgs());
                }
            }
            catch
            {

            }

            return;
        }

        private void picRulerY_MouseUp(object sender, MouseEventArgs e)
        {
            if (RefLineEnabled && e.Button == MouseButtons.Left)
            {
                if (_YRefIdx >= 0 && _YRefIdx < _YReferenceList.Count)
                {
                    if (_bYRemoveRef)
                    {
                        // The selection is cleared after removal, so later moves cannot touch a
                        // shifted index.
                        _YReferenceList.RemoveAt(_YRefIdx);
                        _YRefIdx = -1;
                    }
                }

                _bYRemoveRef = false;
                Refresh();
            }

            return;
        }
        #endregion

        #region RClick Popup Menu
        /// <summary>
        /// Handles the Click event of the PopupMenu_Cut control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void PopupMenu_Cut_Click(object sender, EventArgs e)
        {
            Cut(); // cut
            return;
        }

        /// <summary>
        /// Handles the Click event of the PopupMenu_Copy control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void PopupMenu_Copy_Click(object sender, EventArgs e)
        {
            Copy(); // copy
            return;
        }

        /// <summary>
        /// Handles the Click event of the PopupMenu_Paste control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void PopupMenu_Paste_Click(object sender, EventArgs e)
        {
            Paste(); // paste
            return;
        }

        /// <summary>
        /// Handles the Click event of the PopupMenu_EditPoint control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void PopupMenu_EditPoint_Click(object sender, EventArgs e)
        {
            IsEditObject();
            return;
        }


        /// <summary>
        /// Handles the Click event of the PopupMenu_AddPoint control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void PopupMenu_AddPoint_Click(object sender, EventArgs e)
        {
            AddPoint();
            return;
        }

        /// <summary>
        /// Handles the Click event of the PopupMenu_DeletePoint control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void PopupMenu_DeletePoint_Click(object sender, EventArgs e)
        {
            DeletePoint();
            return;
        }

        private void PopupMenu_ChangePtCodeType_Click(object sender, EventArgs e)
        {
            // The sender must be a ToolStripMenuItem. The chosen item tells ChangePtCodeType which
            // code to apply.
            ToolStripMenuItem mnuCent = (ToolStripMenuItem) sender;

            ChangePtCodeType(mnuCent);
            return;
        }

        /// <summary>
        /// Handles the Click event of the PopupMenu_Group control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void PopupMenu_Group_Click(object sender, EventArgs e)
        {
            GroupSelection(); // group
            return;
        }

        /// <summary>
        /// Handles the Click event of the PopupMenu_UnGroup control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void PopupMenu_UnGroup_Click(object sender, EventArgs e)
        {
            UnGroupSelection(); // ungroup
            return;
        }

        /// <summary>
        /// Handles the Click event of the PopupMenu_Order_Top control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void PopupMenu_Order_Top_Click(object sender, EventArgs e)
        {
            OrderObject((int)OrderType.Top); // top
            return;
        }

        /// <summary>
        /// Handles the Click event of the PopupMenu_Order_Bottom control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void PopupMenu_Order_Bottom_Click(object sender, EventArgs e)
        {
            OrderObject((int)OrderType.Bottom); // bottom
            return;
        }

        /// <summary>
        /// Handles the Click event of the PopupMenu_Order_Front control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void PopupMenu_Order_Front_Click(object sender, EventArgs e)
        {
            OrderObject((int)OrderType.Front); // front
            return;
        }

        /// <summary>
        /// Handles the Click event of the PopupMenu_Order_Back control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void PopupMenu_Order_Back_Click(object sender, EventArgs e)
        {
            OrderObject((int)OrderType.Back); // back
            return;
        }

        /// <summary>
        /// Handles the Click event of the PopupMenu_Align control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void PopupMenu_Align_Click(object sender, EventArgs e)
        {
            // A sender that matches none of the align items leaves AlignType.None.
            AlignType align = AlignType.None;

            if (sender == PopupMenu_AlignLeft)
            {
                align = AlignType.Left;
            }
            else if (sender == PopupMenu_AlignHCenter)
            {
                align = AlignType.HCenter;
            }
            else if (sender == PopupMenu_AlignRight)
            {
                align = AlignType.Right;
            }
            else if (sender == PopupMenu_AlignTop)
            {
                align = AlignType.Top;
            }
            else if (sender == PopupMenu_AlignVCenter)
            {
                align = AlignType.VCenter;
            }
            else if (sender == PopupMenu_AlignBottom)
            {
                align = AlignType.Bottom;
            }

            AlignObject(align);
            return;
        }


        /// <summary>
        /// Handles the Click event of the PopupMenu_EditText control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void PopupMenu_EditText_Click(object sender, EventArgs e)
        {
            EditTextDesignObject(false); // text

            return;
        }


        /// <summary>
        /// Handles the Click event of the PopupMenu_EditImage control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void PopupMenu_EditImage_Click(object sender, EventArgs e)
        {
            EditImage(); // image
            return;
        }


        /// <summary>
        /// Handles the Click event of the PopupMenu_EditShapes control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void PopupMenu_EditShapes_Click(object sender, EventArgs e)
        {
            CombineShapes(); // combine
            return;
        }

        private void PopupMenu_SetStitchMark_Click(object sender, EventArgs e)
        {
            SetStitchMark();
        }

        /// <summary>
        /// Handles the Click event of the PopupMenu_StitchTailor control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void PopupMenu_StitchTailor_Click(object sender, EventArgs e)
        {
            ActiveTool = DrawToolType.Tailor;

            return;
        }

        /// <summary>
        /// Handles the Click event of the PopupMenu_Property control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void PopupMenu_Property_Click(object sender, EventArgs e)
        {
            SetProperty();
        }

        /// <summary>
        /// Handles the Click event of the PopupMenu_BuildStitch control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void PopupMenu_BuildStitch_Click(object sender, EventArgs e)
        {
            BuildStitch();
        }
        #endregion

        /// <summary>
        /// Arrow keys are reported as input keys so they reach KeyDown and the active tool, instead
        /// of moving focus to the next control.
        /// </summary>
        protected override bool IsInputKey(Keys keyData)
        {
            switch (keyData)
            {
            case Keys.Right:
            case Keys.Left:
            case Keys.Up:
            case Keys.Down:
                return true;
            }

            return base.IsInputKey(keyData);
        }

        /// <summary>
        /// Initializes the work area for the given application.
        /// </summary>
        /// <param name="appName">The application type.</param>
        /// <param name="unitScale">The unit scale.</param>
        public void Initialize(AppType appName, float unitScale)
        {
            try
            {
                // These styles make all painting go through the Paint handlers with double
                // buffering, which keeps the canvas, rulers and guide lines from flickering during
                // drags.
                SetStyle(ControlStyles.UserPaint |
                         ControlStyles.AllPaintingInWmPaint |
                         ControlStyles.DoubleBuffer, true);
                UpdateStyles();

                // Folders and cursors must exist before InitDesignTool, because several tools are
                // built with entries from UDCursor.
                InitFolder();
                InitCursor();

                // _appName must be set before InitDesignTool, which chooses the mode-specific tool
                // slots from it.
                _appName = appName;
                _unitScale = unitScale;

                InitDesignTool();

                // The DPI is read from a Graphics object of this control, so the real scale
                // follows the display the control is created on.
                Graphics g = CreateGraphics();

                // The DPI is divided by 254 because an inch is 254 tenths of a millimetre, so the
                // scale is screen pixels per 0.1 mm. At 96 DPI it is 96 / 254 ≈ 0.378 px per 0.1
                // mm. PointerXY and the rulers both rely on this unit.
                _realScaleX = g.DpiX / 254f;
                _realScaleY = g.DpiY / 254f;
                _dpiX = g.DpiX;
                g.Dispose();

                InitOverlapColor();
                InitHoopData();
                ResetHoopFabricData();

                LineWidth = 1;
                picWorkArea.Location = new Point(0, 0);

                if (AppName == AppType.FontDesigner)
                {
                    InitFontDesigner();
                }
                else if (AppName == AppType.MotifDesigner)
                {
                    InitMotifDesigner();
                }
                else if (AppName == AppType.MarkDesigner)
                {
                    InitMarkDesigner();
                }
                else if (AppName == AppType.FontPatternDesigner)
                {
                    InitFontPatternDesigner();
                }
                else if (AppName == AppType.QuiltTool)
                {
                    InitQuiltTool();
                }
                else if (AppName == AppType.GraftTool)
                {
                    InitGraftTool();
                }
                else if (AppName == AppType.BlockDesigner)
                {
                    InitBlockDesigner();
                }

                // The draw area is sized last, after the hoop data and the mode setup have fixed
                // what it has to hold.
                ResizeDrawArea();
            }
            catch
            {

            }
        }

        /// <summary>
        /// Applies the current language to the child dialogs.
        /// </summary>
        public void SetControlsLang()
        {
            // Either dialog may not have been created yet, so each is updated only if it exists.
            if (ColorsCtrlDlg != null)
            {
                ColorsCtrlDlg.SetControlsLang();
            }

            if (PreviewAllDlg != null)
            {
                PreviewAllDlg.SetControlsLang();
            }
        }

        private void InitDesignTool()
        {
            try
            {
                // Slots are indexed by the numeric value of DrawToolType. Slots that no branch
                // fills stay null. A mode that activates such a tool fails inside the event
                // handlers' try blocks and does nothing.
                drawTools = new GraphicTool[50];

                drawTools[0] = new toolShape(UDCursor[0]);
                drawTools[1] = new toolPointer();
                drawTools[2] = new toolSelectPoints();
                drawTools[3] = new toolSelectPoints(UDCursor[9]);
                drawTools[4] = new toolSelectPoints();
                drawTools[5] = new toolRuler();
                drawTools[8] = new toolStartEnd();
                drawTools[6] = new toolZoomIn();
                drawTools[7] = new toolZoomOut();
                drawTools[9] = new toolRectangle();
                drawTools[10] = new toolEllipse();
                drawTools[11] = new toolLine();
                drawTools[12] = new toolPolyLine(true);
                drawTools[13] = new toolCurve(true);
                drawTools[17] = new toolBezier(true);
                drawTools[14] = new toolTextDesign(false, UDCursor[3]);
                drawTools[15] = new toolTextDesign(true, UDCursor[3]);
                drawTools[16] = new toolImage(UDCursor[0]);
                drawTools[20] = new toolStar();
                drawTools[21] = new toolHeart();
                drawTools[22] = new toolPolygon();
                drawTools[23] = new toolTriangle();
                drawTools[24] = new toolRhombus();
                drawTools[25] = new toolShield1();
                drawTools[26] = new toolShield2();
                drawTools[27] = new toolPentagon();
                drawTools[28] = new toolDart();
                drawTools[29] = new toolWater();
                drawTools[30] = new toolBlocks(false);
                drawTools[34] = new toolBlocks(true);
                drawTools[31] = new toolCreateStitchJump(true, 2);
                // In FontPatternDesigner, slot 18 is replaced further down, and slot 19 is filled
                // there instead of by the default-mode branch.
                drawTools[18] = new toolPolyLine(true, true);

                // Slot 19 gets a Bezier tool only in the default mode. The font pattern designer
                // puts a stitch-jump tool in the same slot.
                if (_appName == default(AppType))
                {
                    drawTools[19] = new toolBezier(true, true);
                }

                if (_appName == AppType.FontDesigner)
                {
                    drawTools[35] = new toolSelectPoints();
                    drawTools[36] = new toolFontSkLine();
                    drawTools[37] = new toolFontSkCurve();
                    drawTools[38] = new toolFontStitchJump(true, 1);
                    drawTools[40] = new toolFontStitchJump(true, 2);
                    drawTools[39] = new toolFontStitchJump(true, 3);
                }

                if (_appName == AppType.FontPatternDesigner)
                {
                    drawTools[35] = new toolSelectPoints();
                    drawTools[19] = new toolCreateStitchJump(true, 0);
                    drawTools[18] = new toolCreateStitchJump(true, 4);
                    drawTools[32] = new toolCreateStitchJump(true, 1);
                    drawTools[33] = new toolCreateStitchJump(true, 3);
                }

                if (_appName == AppType.MotifDesigner)
                {
                    drawTools[41] = new toolMotifLines();
                    // The motif line tool is flagged as undo-point from the start. The mouse
                    // handlers then keep the right-click menu away and use the right button for
                    // the tool itself.
                    drawTools[41].bUndoPt = true;
                }

                if (_appName == AppType.MarkDesigner)
                {
                    drawTools[42] = new toolEmbossRegion(UDCursor[5]);
                    drawTools[43] = new toolEngraveRegion(UDCursor[6]);
                    drawTools[44] = new toolClearRegion(UDCursor[7]);
                }

                if (_appName == AppType.QuiltTool)
                {
                    drawTools[45] = new toolImgSetter();
                    drawTools[46] = new toolPicker();
                    drawTools[47] = new toolStitch();
                }

                if (_appName == AppType.BlockDesigner)
                {
                    drawTools[48] = new toolPaint();
                    // Slot 46 holds a picker in both the quilt tool and the block designer, so
                    // DrawToolType.Picker behaves the same in either mode.
                    drawTools[46] = new toolPicker();
                    drawTools[49] = new toolDelete();
                }
            }
            catch
            {

            }
        }

        private void InitFolder()
        {
            // Each folder is prefixed with the startup path in place, so this may run only once
            // per instance. A second call would prefix the path twice.
            FontFolder = Application.StartupPath + System.IO.Path.DirectorySeparatorChar + FontFolder;
            MarkFolder = Application.StartupPath + System.IO.Path.DirectorySeparatorChar + MarkFolder;
            MotifFolder = Application.StartupPath + System.IO.Path.DirectorySeparatorChar + MotifFolder;
            FabricFolder = Application.StartupPath + System.IO.Path.DirectorySeparatorChar + FabricFolder;
            PatternFolder = Application.StartupPath + System.IO.Path.DirectorySeparatorChar + PatternFolder;

            // With no user folder, the personal folders sit directly under the startup folder.
            // Otherwise they sit under the user folder inside it.
            if (UserFolder == "")
            {
                myFontFolder = Application.StartupPath + System.IO.Path.DirectorySeparatorChar + myFontFolder;
                myMarkFolder = Application.StartupPath + System.IO.Path.DirectorySeparatorChar + myMarkFolder;
                myMotifFolder = Application.StartupPath + System.IO.Path.DirectorySeparatorChar + myMotifFolder;
                return;
            }

            myFontFolder = Application.StartupPath + System.IO.Path.DirectorySeparatorChar + UserFolder + System.IO.Path.DirectorySeparatorChar + myFontFolder;
            myMarkFolder = Application.StartupPath + System.IO.Path.DirectorySeparatorChar + UserFolder + System.IO.Path.DirectorySeparatorChar + myMarkFolder;
            myMotifFolder = Application.StartupPath + System.IO.Path.DirectorySeparatorChar + UserFolder + System.IO.Path.DirectorySeparatorChar + myMotifFolder;
        }
    }
}
