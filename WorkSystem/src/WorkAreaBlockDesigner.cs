/*
 * Implements two editing modes of the drawing surface: a block designer and a font designer. In
 * the block designer, a hoop-sized bitmap of the shapes is built while area painting is on, and
 * coloured fill regions are kept in GraphicsData.BlockFillList, drawn under the shapes and saved
 * to .blk files after the shape data. ReadBLK and WriteBLK must keep the same field order: tag,
 * two version strings, objects, region count, per-region point and colour bytes, then stitch order
 * data. In the font designer, each operation on one letter is passed to GraphicsData, keyed by
 * _fontLetterID, which AddFontObject and LoadFontObject set. Every popup menu handler forwards to
 * one method, and the SetPopupMenuStatus methods set which menu items are enabled or visible
 * before the menu is shown.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using CommonLib.FloodFill;
using System.IO;

namespace WorkSystem
{
    public partial class WorkArea : UserControl
    {
        #region BlockDesigner

        #region popupMenu事件
        private void Selector_PenColorSelected(object sender, CommonLib.ColorEventArgs e)
        {
            SetPenSelectedColor(e.SelectedColor);
        }
        private void PopupMenu_BlockDesigner_Cut_Click(object sender, EventArgs e)
        {
            Cut();
        }
        private void PopupMenu_BlockDesigner_Copy_Click(object sender, EventArgs e)
        {
            Copy();
        }
        private void PopupMenu_BlockDesigner_Paste_Click(object sender, EventArgs e)
        {
            Paste();
        }
        private void PopupMenu_BlockDesigner_EditPoint_Click(object sender, EventArgs e)
        {
            IsEditObject();
        }
        private void PopupMenu_BlockDesigner_ClosePath_Click(object sender, EventArgs e)
        {
            // _objectIsClosed is filled in by SetPopupMenuStatus_BlockDesigner when the menu
            // opens, so this click flips the path to the opposite of the state read then.
            CloseObjectPath(!_objectIsClosed);
        }
        private void PopupMenu_BlockDesigner_AddPoint_Click(object sender, EventArgs e)
        {
            AddPoint();
        }
        private void PopupMenu_BlockDesigner_DeletePoint_Click(object sender, EventArgs e)
        {
            DeletePoint();
        }
        #endregion

        /// <summary>
        /// Setting true locks all objects and builds a fresh BlockTempImage from the current
        /// shapes. Setting false unlocks them and disposes the image, leaving it null.
        /// </summary>
        public bool bBlockPaintMode //null=false,不進入設計模式
        {
            get { return _bBlockPaintMode; }

            set
            {
                _bBlockPaintMode = value;
                LockAllObjects(_bBlockPaintMode);	//設定圖形模式時,只允許區域染色
                if (_bBlockPaintMode)
                {
                    BuildBlockTempImage();//build底圖
                }
                else
                {
                    if (BlockTempImage != null)
                    {
                        BlockTempImage.Dispose();
                        BlockTempImage = null;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the colour that the paint tool gives an area on a left click.
        /// </summary>
        public Color PaintLeftColor
        {
            get
            {
                return _paintLeftColor;
            }

            set
            {
                _paintLeftColor = value;
            }
        }

        /// <summary>
        /// Gets or sets the colour that the paint tool gives an area on a right click.
        /// </summary>
        public Color PaintRightColor
        {
            get
            {
                return _paintRightColor;
            }

            set
            {
                _paintRightColor = value;
            }
        }

        #region 初始化
        /// <summary>
        /// Resets the block designer to its starting state: pointer tool, 1.5 zoom, no file name, a
        /// 100 by 100 hoop, a snapping 5 mm grid, and paint mode off (which disposes the temp
        /// image). Every fill region is disposed before the list is cleared, because Clear alone
        /// would only drop the references.
        /// </summary>
        public void InitBlockDesigner()
        {
            ActiveTool = DrawToolType.Pointer;
            _zoomScale = 1.5F;
            _currFileName = "";
            SetHoopSize(100F, 100F);
            GridSpace = 5;//mm
            GridEnabled = true;
            GridSnap = true;
            DrawFilled = false;
            bShowNeedle = true;
            bBlockPaintMode = false;
            foreach (BlockRegion region in GraphicsData.BlockFillList)
            {
                region.Dispose();
            }
            GraphicsData.BlockFillList.Clear();//染色格
        }
        /// <summary>
        /// CanEditObject reports through its ref arguments whether a point was hit and which index,
        /// storing it in _selPointIdx. CanCloseObject stores the open or closed state in
        /// _objectIsClosed. The Delete Point and Close Path handlers later read these fields, so
        /// this method must run before those items can be clicked.
        /// </summary>
        private void SetPopupMenuStatus_BlockDesigner()
        {
            bool bFindPoint = false;
            bool bSelObject = GraphicsData.SelectionCount > 0;
            bool bCanEditPt = GraphicsData.CanEditObject(ref bFindPoint, ref _selPointIdx);
            bool bClosePath = GraphicsData.CanCloseObject(out _objectIsClosed);

            PopupMenu_BlockDesigner_EditPoint.Visible = bCanEditPt;
            PopupMenu_BlockDesigner_AddPoint.Enabled = bFindPoint;
            PopupMenu_BlockDesigner_DeletePoint.Enabled = bFindPoint;

            // When a point is under the cursor, Edit Point is hidden and Delete Point needs a real
            // index; a hit that yields index -1 still allows Add Point.
            if (bCanEditPt && bFindPoint)
            {
                PopupMenu_BlockDesigner_EditPoint.Visible = false;
                PopupMenu_BlockDesigner_DeletePoint.Enabled = _selPointIdx >= 0;
            }

            PopupMenu_BlockDesigner_ClosePath.Visible = bClosePath;
            // The item label shows the action that a click would take, so a closed path offers
            // "Open Path".
            if (bClosePath)
            {
                if (_objectIsClosed)
                    PopupMenu_BlockDesigner_ClosePath.Text = "Open Path";
                else
                    PopupMenu_BlockDesigner_ClosePath.Text = "Close Path";
            }

            PopupMenu_BlockDesigner_Cut.Enabled = bSelObject;
            PopupMenu_BlockDesigner_Copy.Enabled = bSelObject;
            PopupMenu_BlockDesigner_Paste.Enabled = IsPasteEnabled();
        }

        #endregion

        #region 選取graphicObject
        /// <summary>
        /// Raises StatusChangedEvent with empty arguments so listeners can refresh their controls;
        /// nothing happens when no handler is attached.
        /// </summary>
        public void SetControlStatus()
        {
            if (StatusChangedEvent != null)
            {
                var e = new EventArgs();
                StatusChangedEvent(this, e);
            }
        }

        /// <summary>
        /// Returns the index of the first region that contains the point, or -1 when none does. If
        /// regions overlap, the one earlier in the list wins.
        /// </summary>
        public int BlockContains(PointF mouseDownPt)
        {
            for (var w = 0; w < GraphicsData.BlockFillList.Count; w++)
            {
                if (GraphicsData.BlockFillList[w].Contain(mouseDownPt))
                    return w;
            }
            return -1;
        }


        #endregion

        #region 區塊顏色填充功能

        /// <summary>
        /// Builds a bitmap with one pixel per design unit. The hoop size is truncated to whole
        /// pixels, so 100.7 by 100 gives 100 by 100. The shapes are drawn into it without the paint
        /// fills (bPaint false). Any earlier bitmap is disposed first, so objects that kept a
        /// reference to it must not use it afterwards.
        /// </summary>
        private void BuildBlockTempImage()
        {
            if (BlockTempImage != null)
            {
                BlockTempImage.Dispose();
            }
            BlockTempImage = new Bitmap((int)HoopRectangle.Width, (int)HoopRectangle.Height);
            Graphics g = Graphics.FromImage(BlockTempImage);
            DrawBlockPreview(g, BlockTempImage.Width, BlockTempImage.Height, System.Drawing.Drawing2D.SmoothingMode.Default, false);
            g.Dispose();
        }

        #endregion


        #region 區塊顏色套色
        public void UndoBlockPaint()
        {
            // All objects are unselected before the undo step, and the result of UnselectAll goes
            // to the undo manager. The view is repainted only if the manager reports that a step
            // was applied.
            var selectNo = GraphicsData.UnselectAll();
            if (BlockPaintUndoManager.Undo(GraphicsData, selectNo))
            {
                Refresh();
            }
        }

        public void RedoBlockPaint()
        {
            // Mirrors UndoBlockPaint, with Redo in place of Undo.
            var selectNo = GraphicsData.UnselectAll();
            if (BlockPaintUndoManager.Redo(GraphicsData, selectNo))
            {
                Refresh();
            }
        }
        /// <summary>
        /// Gives the split button a new colour drop-down each time this is called. The drop-down
        /// starts at the pen colour of the selected object when GetObjectPenColor returns anything
        /// other than -1, and otherwise at the colour passed in. Picking a colour goes to
        /// Selector_PenColorSelected and then to SetPenSelectedColor.
        /// </summary>
        public void SetBlockPenColor(Color SelectedColor, ToolStripSplitButton toolSSButton)
        {
            try
            {
                var oldColor = Color.Empty;
                if (GraphicsData.GetObjectPenColor(out oldColor) != -1)
                { SelectedColor = oldColor; }	//取得被選取的物件目前色碼
                var a = new CommonLib.ToolStripColorSelector(SelectedColor);
                a.Selector.ColorSelected += new CommonLib.ColorSelectedEventHandler(Selector_PenColorSelected);
                toolSSButton.DropDown = a;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Exception : " + ex.Message, "Set Pen Color", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
            }
        }
        /// <summary>
        /// Color.Empty stands for no colour chosen. It is still stored as PenColor and sent in the
        /// event, but RedrawPenColor receives false.
        /// </summary>
        private void SetPenSelectedColor(Color SelectedColor)
        {
            var hasSelect = !(SelectedColor == Color.Empty);
            PenColor = SelectedColor;//改為點選Menu時才有效
            RedrawPenColor(hasSelect);
            if (ColorChangedEvent != null)
            {
                var e = new ColorChangedEventArgs(1, SelectedColor);	//SelectedColor=Color.Empty, 表未選取任何色碼
                ColorChangedEvent(this, e);
            }
        }

        #endregion

        #region 檔案存取
        public bool NewBLKFile()
        {
            // AbortCurrentData returning false cancels the new file and leaves the current data
            // untouched.
            if (!AbortCurrentData())
            {
                return false;
            }
            else
            {
                // InitBlockDesigner runs before GraphicsData.Clear, so fill regions are disposed
                // and paint mode is switched off before the shapes go.
                InitBlockDesigner();
                GraphicsData.Clear();
                ResetHoopFabricData();
                Refresh();
                return true;
            }
        }

        public bool OpenBLK(string FileName)
        {
            try
            {
                if (!AbortCurrentData()) //是否放棄存檔
                {
                    return false;
                }

                // An empty name opens a dialog. Cancelling it returns false after the current data
                // has already been given up by AbortCurrentData.
                if (FileName == "")
                {
                    //Open Dialog
                    OpenFileDialog openFileDialog = new OpenFileDialog();
                    openFileDialog.InitialDirectory = _currFilePath;
                    openFileDialog.DefaultExt = "blk";
                    openFileDialog.Title = ("Open blk");
                    openFileDialog.Filter = "blk (*.blk)|*.blk|All files (*.*)|*.*";
                    if (openFileDialog.ShowDialog() != DialogResult.OK)
                    {
                        openFileDialog.Dispose();
                        return false;
                    }
                    FileName = openFileDialog.FileName;
                    openFileDialog.Dispose();
                }

                Cursor.Current = Cursors.WaitCursor;
                // Resetting the designer here disposes the old fill regions and temp image before
                // ReadBLK fills them again.
                InitBlockDesigner();
                // A bare file name with no path separator makes j equal -1, and Substring then throws.
                // The outer catch reports that as an error.
                int j = FileName.LastIndexOf(System.IO.Path.DirectorySeparatorChar);
                _currFilePath = FileName.Substring(0, j);
                _currFileName = FileName;

                GraphicsData.Clear();
                // ReadBLK shows its own message box on failure, so this method only returns false.
                if (!ReadBLK(FileName))
                {
                    return false;
                }

                _imageVisible = true;
                _hoopVisible = true;

                // The data rectangle and draw area are updated from the loaded shapes before paint
                // mode is turned on, so the temp image is built against the final layout.
                GraphicsData.SetDataRectangle();
                ResizeDrawArea();
                //若blockFillList有資料,啟動BlockPaintMode
                if (GraphicsData.BlockFillList.Count > 0)
                {
                    // Turning paint mode on through the property also locks all objects and
                    // rebuilds BlockTempImage.
                    bBlockPaintMode = true;
                }
                ActiveTool = DrawToolType.Pointer;
                Refresh();
                return true;
            }
            catch (Exception exception)
            {
                MessageBox.Show("Exception:" + exception.Message, "Open BLK Error");
                Refresh();
                return false;
            }
        }

        public bool SaveAsBLK(bool bNewFile)
        {
            string FileName = "";
            try
            {
                // A dialog is shown for Save As or when no file name is known yet. Otherwise the
                // current name is saved with its extension replaced: "a.pes" becomes "a.blk". If
                // that name has no dot, Substring throws and the catch returns false.
                if (bNewFile || _currFileName == "")
                {
                    //Save Dialog
                    var saveFileDialog = new SaveFileDialog();
                    saveFileDialog.InitialDirectory = _currFilePath;
                    saveFileDialog.DefaultExt = "blk";
                    saveFileDialog.Title = ("Save File");
                    saveFileDialog.Filter = "blk (*.blk)|*.blk";
                    saveFileDialog.FileName = _currFileName;//附加檔名
                    if (saveFileDialog.ShowDialog() != DialogResult.OK)
                    {
                        return false;
                    }
                    FileName = saveFileDialog.FileName;
                    // With a dialog-chosen full path, the folder is remembered for the next
                    // dialog. For C:\d\x.blk, _currFilePath becomes C:\d.
                    int j = FileName.LastIndexOf(System.IO.Path.DirectorySeparatorChar);
                    _currFilePath = FileName.Substring(0, j);
                    _currFileName = FileName;
                }
                else
                {
                    int j = _currFileName.LastIndexOf('.');
                    _currFileName = _currFileName.Substring(0, j) + ".blk";
                    FileName = _currFileName;
                }

                return WriteBLK(FileName);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Reads the format that WriteBLK writes, in the same order, and shows a message box for
        /// each kind of failure. The data version string (1.0, T1.0, T1.1, 1.1 or 1.11) is passed
        /// on to ReadObject so it can parse each version. A false result can leave GraphicsData
        /// partly filled, so callers clear it before calling.
        /// </summary>
        public bool ReadBLK(string FileName)
        {
            FileStream ioStream = null;
            try
            {
                ioStream = System.IO.File.OpenRead(FileName);
                var aReader = new BinaryReader(ioStream);
                // PeekChar returns -1 at the end of the stream, so an empty file stops here.
                if (aReader.PeekChar() < 1)
                {
                    System.Windows.Forms.MessageBox.Show("The file is empty !", "Open Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                    aReader.Close();
                    return false;
                }
                string strA;
                // Check the file tag
                if (aReader.ReadString() != BLKFileID)	//檢查標誌
                {
                    System.Windows.Forms.MessageBox.Show("The file format is not available !", "Open Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                    aReader.Close();
                    return false;
                }
                // Get the block file version string
                strA = aReader.ReadString();
                // The block file version written by WriteBLK from BLKFileVersion must read back as
                // exactly "1.0".
                if (strA != "1.0")//檢查檔案格式
                {
                    MessageBox.Show("The file format is not available !", "Open Error",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Hand);
                    aReader.Close();
                    return false;
                }
                // Get the data version string
                strA = aReader.ReadString();
                if (strA != "1.0" && strA != "T1.0" && strA != "T1.1" && strA != "1.1" && strA != "1.11")
                {
                    System.Windows.Forms.MessageBox.Show("The file format is not available !", "Open Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                    aReader.Close();
                    return false;
                }

                if (!GraphicsData.ReadObject(aReader, _realScaleX, _realScaleY, strA))
                {
                    GraphicsData.Clear();
                    Refresh();
                    System.Windows.Forms.MessageBox.Show("This sed-file format is incorrect !", "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                    ioStream.Close();
                    return false;
                }

                //填色區塊
                BuildBlockTempImage();
                GraphicsData.BlockFillList.Clear();
                int n = aReader.ReadInt32();	//填色區塊數目
                for (var j = 0; j < n; j++)
                {
                    float cx = aReader.ReadSingle();
                    float cy = aReader.ReadSingle();
                    // The first byte read is the alpha that WriteBLK writes first, so FromArgb
                    // gets the bytes in A, R, G, B order whatever the variable names say.
                    var fR = aReader.ReadByte();
                    var fG = aReader.ReadByte();
                    var fB = aReader.ReadByte();
                    var fA = aReader.ReadByte();
                    Color clickedColor = Color.FromArgb(fR, fG, fB, fA);
                    PointF mPt = new PointF(cx, cy);
                    // Regions whose saved click point is outside the current hoop are skipped, so
                    // the list can end up shorter than n. Their colours are then dropped on the
                    // next save.
                    if (HoopRectangle.Contains(mPt))
                    {
                        BlockRegion fillObj = new BlockRegion(HoopRectangle, BlockTempImage, mPt, clickedColor);
                        GraphicsData.BlockFillList.Add(fillObj);
                    }
                }

                // Stitch order data follows the regions, so the region loop must consume exactly n
                // entries for this read to line up.
                GraphicsData.ReadStitchOrderData(aReader);

                ioStream.Close();
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Exception:" + ex.Message, "Read BLK Error");
                if (ioStream != null) { ioStream.Close(); }
                return false;
            }
        }

        /// <summary>
        /// FileMode.Create overwrites any existing file. DataIsChanged is cleared only after the
        /// stream is closed without an exception, so a failed write leaves the data still marked as
        /// changed.
        /// </summary>
        public bool WriteBLK(string FileName)
        {
            FileStream ioStream = null;
            try
            {
                //create file
                ioStream = System.IO.File.Open(FileName, System.IO.FileMode.Create);
                var aWriter = new BinaryWriter(ioStream);
                aWriter.Write(BLKFileID);
                aWriter.Write(BLKFileVersion);
                aWriter.Write(FileVersion);
                // Save objects
                GraphicsData.WriteObject(aWriter, _realScaleX, _realScaleY);

                //填色區塊
                aWriter.Write(GraphicsData.BlockFillList.Count);	//填色塊總數
                // Each region saves only its click point and colour, not its rectangles; ReadBLK
                // rebuilds the rectangles from the point on load.
                for (int i = 0; i < GraphicsData.BlockFillList.Count; i++)
                {
                    aWriter.Write(GraphicsData.BlockFillList[i].ClickPt.X);
                    aWriter.Write(GraphicsData.BlockFillList[i].ClickPt.Y);
                    // Alpha is written first to match the byte order that ReadBLK reads.
                    aWriter.Write(GraphicsData.BlockFillList[i].PaintColor.A);
                    aWriter.Write(GraphicsData.BlockFillList[i].PaintColor.R);
                    aWriter.Write(GraphicsData.BlockFillList[i].PaintColor.G);
                    aWriter.Write(GraphicsData.BlockFillList[i].PaintColor.B);
                }

                GraphicsData.WriteStitchOrderData(aWriter);

                ioStream.Close();
                GraphicsData.DataIsChanged = false;
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Exception:" + ex.Message, "WriteBLK Error");
                if (ioStream != null) { ioStream.Close(); }
                return false;
            }
        }

        #endregion

        #region 繪圖

        /// <summary>
        /// Drawing happens only when no stitch run is active and _previewType is 0. Without an
        /// image buffer, the layers go in order: fills, then shapes with needle marks, then the
        /// hoop mask, so the fills stay under the outlines. With a buffer, the prepared image is
        /// drawn, offset by the picture box position and panel margin. The measure overlay and the
        /// status event run in every case, and focus is taken back on each paint.
        /// </summary>
        private void DrawBlockPaintMode(Graphics g)
        {
            try
            {
                g.SmoothingMode = SmoothingMode.AntiAlias;

                if (!_runStitch && _previewType == 0)
                {
                    if (!bImageBuffer)//不須bitmapBuffer
                    {
                        //填色區塊
                        DrawPaint(g, _zoomScale, _pan);
                        // The last argument scales with zoom: 4 at zoom 1.5 gives 6.
                        GraphicsData.Draw(g, _zoomScale, _pan, bShowNeedle, _showJump, (int)Math.Round(4 * _zoomScale));
                        DrawBlockHoop(g, _zoomScale, _pan);
                    }
                    else
                    {
                        g.DrawImage(_imageBuffer, -picWorkArea.Left - panelWorkArea.Margin.Left, -picWorkArea.Top - panelWorkArea.Margin.Top);
                    }
                }
                if (bDrawMeasure)
                {
                    DrawMeasure(g);
                }
                if (StatusChangedEvent != null)
                {
                    var e = new EventArgs();
                    StatusChangedEvent(this, e);
                }
                Focus();
            }
            catch (Exception exception)
            {
                MessageBox.Show("Exception:" + exception.Message, "Draw Error");
            }
        }

        //設定外緣框為白色,且一個pixel就是系統的一小格
        private void DrawBlockTempImage(Graphics g, float ZoomFactor, PointF Pan)
        {

            // The hoop rectangle goes through the same scale-then-translate transform used for
            // drawing, and the bitmap is stretched to fit its bounds. With zoom 2 and pan (300,
            // 200), a hoop at (-50, -50, 100, 100) is drawn at (200, 100, 200, 200).
            GraphicsPath gpath = new GraphicsPath();
            gpath.AddRectangle(_hoopRectangle);
            Matrix forrotationtransmatrix = new Matrix();
            forrotationtransmatrix.Scale(ZoomFactor, ZoomFactor, MatrixOrder.Append);
            forrotationtransmatrix.Translate(Pan.X, Pan.Y, MatrixOrder.Append);
            gpath.Transform(forrotationtransmatrix);
            RectangleF sourceRect = gpath.GetBounds();
            g.DrawImage(BlockTempImage, sourceRect);
        }
        private void DrawBlockHoop(Graphics g, float ZoomFactor, PointF Pan)
        {
            if (_hoopVisible)
            {	//顯示繡框 and 非執行繡框模式
                // Pen width follows zoom, so the frame keeps its look: zoom 1.5 gives round(6.0) =
                // 6 pixels.
                Pen p = new Pen(Color.Black, (int)Math.Round(4 * ZoomFactor));
                GraphicsPath path = new GraphicsPath();
                // Create the path to draw
                if (bRotateHoop)
                {
                    // For a rotated hoop, width and height swap and the rectangle is centred on
                    // the origin. A 100 by 60 hoop with scale 1 becomes (-30, -50, 60, 100).
                    float fWidth = _hoopData[_currHoopIdx].Width * _realScaleX;
                    float fHeight = _hoopData[_currHoopIdx].Height * _realScaleY;
                    RectangleF rotatedHoopRange = new RectangleF(-fHeight / 2, -fWidth / 2, fHeight, fWidth);
                    path.AddRectangle(rotatedHoopRange);
                }
                else
                {
                    path.AddRectangle(_hoopRectangle);	//需根據hoopList取出正確大小
                }

                // Create a matrix used to transform the entire design
                Matrix forrotationtransmatrix = new Matrix();
                forrotationtransmatrix.Scale(ZoomFactor, ZoomFactor, MatrixOrder.Append);
                forrotationtransmatrix.Translate(Pan.X, Pan.Y, MatrixOrder.Append);
                path.Transform(forrotationtransmatrix);	//將grPath執行碓陣轉換

                // A new Region covers the whole plane, so after excluding the hoop path only the
                // outside is filled light grey, masking anything drawn beyond the hoop.
                Region drawRegion = new Region();
                drawRegion.Exclude(path);
                Brush b = new SolidBrush(Color.LightGray);
                g.FillRegion(b, drawRegion);
                g.DrawPath(p, path);

                path.Dispose();
                drawRegion.Dispose();
                p.Dispose();
                b.Dispose();
            }
        }
        /// <summary>
        /// Each region's rectangles become one path, which is scaled then shifted: a point (10,
        /// -20) at zoom 1.5 and pan (200, 150) lands at (215, 120). Regions painted Transparent or
        /// with no rectangles are skipped.
        /// </summary>
        private void DrawPaint(Graphics g, float ZoomFactor, PointF Pan)
        {
            Matrix forrotationtransmatrix = new Matrix();
            forrotationtransmatrix.Scale(ZoomFactor, ZoomFactor, MatrixOrder.Append);
            forrotationtransmatrix.Translate(Pan.X, Pan.Y, MatrixOrder.Append);
            for (int w = 0; w < GraphicsData.BlockFillList.Count; w++)
            {
                if (GraphicsData.BlockFillList[w].PaintColor == Color.Transparent || GraphicsData.BlockFillList[w].Rects.Count == 0)
                { continue; }
                Brush b = new SolidBrush(GraphicsData.BlockFillList[w].PaintColor);
                var gPath = new System.Drawing.Drawing2D.GraphicsPath();
                gPath.AddRectangles(GraphicsData.BlockFillList[w].Rects.ToArray());
                gPath.Transform(forrotationtransmatrix);
                g.FillPath(b, gPath);
                b.Dispose();
                gPath.Dispose();
            }
        }

        /// <summary>
        /// Fits the hoop into a Width by Height surface. The zoom is the smaller of the two ratios,
        /// and the pan is the surface centre. A 300 by 200 surface with a 100 by 100 hoop gives
        /// zoom 2 and pan (150, 100). For BuildBlockTempImage the surface is the hoop size, so the
        /// zoom is about 1. Shapes are drawn without needle or jump marks, at a fixed size of 1.
        /// </summary>
        public void DrawBlockPreview(Graphics g, int Width, int Height,
            System.Drawing.Drawing2D.SmoothingMode smoothingMode, bool bPaint)
        {

            g.SmoothingMode = smoothingMode;
            float ratioX = Width / HoopRectangle.Width;
            float ratioY = Height / HoopRectangle.Height;
            float fNewZoom = Math.Min(ratioX, ratioY);
            PointF newPan = new PointF(Width * 0.5F, Height * 0.5F);
            if (bPaint) { DrawPaint(g, fNewZoom, newPan); }
            GraphicsData.Draw(g, fNewZoom, newPan, false, false, 1);
            //繪"框線
            g.DrawRectangle(Pens.Black, new Rectangle(0, 0, Width - 1, Height - 1));
        }

        #endregion

        #endregion

        #region NordadexFontDesigner
        #region popupMenu事件
        private void PopupMenu_FontDesigner_AddPoint_Click(object sender, EventArgs e)
        {
            AddPoint();
        }

        private void PopupMenu_FontDesigner_DeletePoint_Click(object sender, EventArgs e)
        {
            DeletePoint();
        }

        private void PopupMenu_FontDesigner_DeleteMultiPoints_Click(object sender, EventArgs e)
        {
            DeleteMultiPoints();
        }

        private void PopupMenu_FontDesigner_ConvertToBlock_Click(object sender, EventArgs e)
        {
            ConvertToBlock();
        }

        private void PopupMenu_FontDesigner_Reverse_Click(object sender, EventArgs e)
        {
            ReverseSkeleton();
        }

        private void PopupMenu_FontDesigner_EditImage_Click(object sender, EventArgs e)
        {
            EditImage();
        }

        private void PopupMenu_FontDesigner_SaveImage_Click(object sender, EventArgs e)
        {
            SaveFontImage();
        }

        private void PopupMenu_FontDesigner_LockImage_Click(object sender, EventArgs e)
        {
            // The menu item's Checked state is passed as it stands, so the item needs to toggle
            // itself on click for this to lock and unlock.
            LockAllImage(PopupMenu_FontDesigner_LockImage.Checked);
        }

        private void PopupMenu_FontDesigner_SaveDesign_Click(object sender, EventArgs e)
        {
            GraphicsData.SetFontBeenDesigned(_fontLetterID);
        }
        #endregion
        #region 初始化設定
        /// <summary>
        /// Sets the font designer's starting view: 0.75 zoom, a 200 by 200 hoop and a 10 mm grid.
        /// It also adds two red X reference lines at ±500 units and three blue Y lines at -1000, 0
        /// and 1000 units, scaled by _realScale. AddFontObject and LoadFontObject overwrite
        /// _XReferenceList[0] and [1], so this must run first so both entries exist. Adding and
        /// deleting reference lines is switched off.
        /// </summary>
        public void InitFontDesigner()
        {
            ZoomScale = 0.75F;
            SetHoopSize(200F, 200F);
            GridSpace = 10;//mm
            GridEnabled = true;

            _XReferenceList.Clear();
            _YReferenceList.Clear();
            _XRefColor = Color.Red;
            _YRefColor = Color.Blue;
            float w = 500F * _realScaleX;
            _XReferenceList.Add(-w);
            _XReferenceList.Add(w);
            float h = 1000F * _realScaleY;
            _YReferenceList.Add(-h);
            _YReferenceList.Add(0);
            _YReferenceList.Add(h);

            CanAddRefLineX = false;
            CanAddRefLineY = false;
            CanDeleteRefLineX = false;
            CanDeleteRefLineY = false;

            bMultiSelect = false;
            bShowNeedle = true;
            SetFontDesignerSystemMode(0);
        }

        /// <summary>
        /// Chooses the file tag and extension for the mode: 0 gives udf, 1 gives fod, and any other
        /// value gives cfd.
        /// </summary>
        public void SetFontDesignerSystemMode(int SysDesignMode)
        {
            _sysDesignMode = SysDesignMode;
            if (SysDesignMode == 0)
            {
                FODFileID = "IXNORIO:udf";
                _extName = "udf";
            }
            else if (SysDesignMode == 1)
            {
                FODFileID = "IXNORIO:fod";
                _extName = "fod";
            }
            else
            {
                FODFileID = "IXNORIO:cfd";
                _extName = "cfd";
            }
        }

        /// <summary>
        /// Operators group as written, with &amp;&amp; before ||. Add Point is enabled when a
        /// skeleton is selected, or when exactly one object is selected and CanAddPoint is true.
        /// Convert To Block needs at least three selected path points. Save Design needs a letter
        /// ID above 0.
        /// </summary>
        private void SetPopupMenuStatus_FontDesigner()
        {
            int selectCount = GraphicsData.SelectionCount;
            bool hasSkSelected = GraphicsData.IsSkeletonBeSelected();
            bool hasAnyImage = GraphicsData.IsExistImage();
            bool hasOneImageSelect = GraphicsData.IsOneImageObject() == null ? false : true;

            bool bFindPoint = false;
            bool bCanEditPoint = GraphicsData.CanEditObject(ref bFindPoint, ref _selPointIdx);
            PopupMenu_FontDesigner_AddPoint.Enabled = (hasSkSelected || selectCount == 1 && CanAddPoint);
            PopupMenu_FontDesigner_DeletePoint.Enabled = (hasSkSelected && _selPointIdx >= 0 || selectCount == 1 && bCanEditPoint && _selPointIdx >= 0);
            PopupMenu_FontDesigner_DeleteMultiPoints.Enabled = (GraphicsData.GetSelectedOneFontOutline() != null);
            PopupMenu_FontDesigner_ConvertToBlock.Enabled = (GraphicsData.SelectPathPoints > 2);
            PopupMenu_FontDesigner_Reverse.Enabled = hasSkSelected;

            PopupMenu_FontDesigner_EditImage.Enabled = hasOneImageSelect;
            PopupMenu_FontDesigner_SaveImage.Enabled = hasOneImageSelect;
            PopupMenu_FontDesigner_LockImage.Enabled = hasAnyImage;
            PopupMenu_FontDesigner_LockImage.Checked = _allImageLocked;
            PopupMenu_FontDesigner_SaveDesign.Enabled = (_fontLetterID > 0);
        }

        #endregion

        /// <summary>
        /// Draws the hoop outline and two horizontal guide lines at y = ±500 units, scaled by
        /// _realScaleY, across the hoop width. StartFigure keeps the second line from joining the
        /// first. Any drawing exception is ignored.
        /// </summary>
        private void DrawFontGrid(Graphics g)
        {
            try
            {
                Pen p = new Pen(Color.Black);
                GraphicsPath path = new GraphicsPath();
                path.AddRectangle(_hoopRectangle);
                float height = 500 * _realScaleY;
                path.AddLine(_hoopRectangle.X, -height, (_hoopRectangle.X + _hoopRectangle.Width), -height);
                path.StartFigure();
                path.AddLine(_hoopRectangle.X, height, (_hoopRectangle.X + _hoopRectangle.Width), height);

                // Create a matrix used to transform the entire design
                Matrix forrotationtransmatrix = new Matrix();
                forrotationtransmatrix.Scale(_zoomScale, _zoomScale, MatrixOrder.Append);
                forrotationtransmatrix.Translate(_pan.X, _pan.Y, MatrixOrder.Append);
                path.Transform(forrotationtransmatrix);	//將grPath執行碓陣轉換

                g.DrawPath(p, path);
                path.Dispose();
                p.Dispose();
            }
            catch { }
        }

        /// <summary>
        /// Clears image objects and then asks GraphicsData to build the letter's outline. The text
        /// baseline starts three quarters of the way down the hoop: a hoop at Y -100 with height
        /// 200 gives startY 50. The letter's horizontal range then becomes the two X reference
        /// lines. Any exception is ignored without a message.
        /// </summary>
        public void AddFontObject(int LetterID, string sText, string fontName, int fontStyle, int textSize, float Flatness)
        {
            try
            {
                GraphicsData.ClearImageObjects();
                Graphics g = CreateGraphics();
                float startY = _hoopRectangle.Y + (_hoopRectangle.Height * 0.75F);
                var fontOBj = GraphicsData.AddFontObject(g, LetterID, sText, fontName, fontStyle,
                                                textSize, 0.75F, startY, Flatness);
                g.Dispose();
                _fontLetterID = LetterID;

                if (fontOBj != null)
                {
                    float minX = 0F;
                    float maxX = 0F;
                    if (GraphicsData.GetFontRange(fontOBj, ref minX, ref maxX))
                    {
                        _XReferenceList[0] = minX;
                        _XReferenceList[1] = maxX;
                    }
                    ResetFontVisible();
                }

                // A tracing image is looked for in the current folder, named one more than the
                // letter ID: letter 4 loads "5.imf". When images are hidden, the loaded one is
                // hidden too.
                string imageFineName = _currFilePath + System.IO.Path.DirectorySeparatorChar + (LetterID + 1) + ".imf";
                if (System.IO.File.Exists(imageFineName))
                {
                    if (ReadIMF(imageFineName))
                    {
                        if (!_imageVisible) { SetImageVisible(false); }
                    }
                }
                _allImageLocked = false;
                _activeTool = DrawToolType.Pointer;
                Refresh();
            }
            catch { }
        }

        /// <summary>
        /// The ref arguments are changed only when GraphicsData has a stored object for the letter.
        /// The method returns false when no object is found, and also when an exception is ignored
        /// partway through.
        /// </summary>
        public bool LoadFontObject(int LetterID, ref string sText, ref string fontName, ref int fontStyle)
        {
            bool bResult = false;
            try
            {
                GraphicsData.ClearImageObjects();
                var fontOBj = GraphicsData.LoadFontObject(LetterID);
                if (fontOBj != null)
                {
                    sText = fontOBj.Text;
                    fontName = fontOBj.FontName;
                    fontStyle = fontOBj.FontStyle;
                    _fontLetterID = LetterID;

                    float minX = 0F;
                    float maxX = 0F;
                    if (GraphicsData.GetFontRange(fontOBj, ref minX, ref maxX))
                    {
                        _XReferenceList[0] = minX;
                        _XReferenceList[1] = maxX;
                    }
                    ResetFontVisible();

                    string imageFineName = _currFilePath + System.IO.Path.DirectorySeparatorChar + (LetterID + 1) + ".imf";
                    if (System.IO.File.Exists(imageFineName))
                    {
                        if (ReadIMF(imageFineName))
                        {
                            if (!_imageVisible) { SetImageVisible(false); }
                        }
                    }
                    _allImageLocked = false;
                    _activeTool = DrawToolType.Pointer;
                    Refresh();
                    bResult = true;
                }
                else
                {
                    bResult = false;
                }
            }
            catch { }
            return bResult;
        }

        public List<int> GetDesignLetterIDList(int SelectedID)
        {
            return GraphicsData.GetDesignLetterIDList(SelectedID, true);
        }

        /// <summary>
        /// Draws the letter into a preview at a fixed zoom of 0.1, centred on the surface. For the
        /// stitch view, needle marks and images are hidden for the call and then restored.
        /// Otherwise block, stitch/jump and outline visibility are forced on and then set back from
        /// their fields, so the preview always shows all three.
        /// </summary>
        public void DrawFontBlock(Graphics g, int Width, int Height, bool bViewStitch)
        {
            float fNewZoom = 0.1F;
            PointF newPan = new PointF(Width * 0.5F, Height * 0.5F);
            if (bViewStitch)
            {
                bool showNeedle = _showNeedle;
                _showNeedle = false;
                if (_imageVisible)
                {
                    GraphicsData.SetImageVisible(false);
                }
                GraphicsData.Draw(g, fNewZoom, newPan, _showNeedle, _showJump);
                GraphicsData.SetImageVisible(_imageVisible);
                _showNeedle = showNeedle;
            }
            else
            {
                if (!_fontBlockVisible)
                    GraphicsData.SetFontBlockVisible(true);
                if (!_fontStitchJumpVisible)
                    GraphicsData.SetFontStitchJumpVisible(true);
                if (!_fontOutlineVisible)
                    GraphicsData.SetFontOutlineVisible(true);

                GraphicsData.DrawFontBlock(g, fNewZoom, newPan, _fontLetterID);

                GraphicsData.SetFontBlockVisible(_fontBlockVisible);
                GraphicsData.SetFontStitchJumpVisible(_fontStitchJumpVisible);
                GraphicsData.SetFontOutlineVisible(_fontOutlineVisible);
            }
        }

        public bool IsFontDesignChanged()
        {
            return GraphicsData.IsFontDesignChanged(_fontLetterID);
        }

        public void ClearFontDesign()
        {
            GraphicsData.ClearFontDesign(_fontLetterID);
            Refresh();
        }

        public void SetFontBeenDesigned()
        {
            GraphicsData.SetFontBeenDesigned(_fontLetterID);
        }

        public void ConvertToBlock()
        {
            // The letter's block is built from its selected path points; the 0 argument is passed
            // through unchanged. The view is repainted only when GraphicsData reports success.
            bool bResult = GraphicsData.AddFontBlock(_fontLetterID, 0);
            if (bResult) { Refresh(); }
        }

        /// <summary>
        /// A null block is ignored; otherwise a stitch or jump entry is added for it under the
        /// current letter.
        /// </summary>
        internal void AddFontStitchJump(shapeFontBlock FontBlock)
        {
            if (FontBlock != null)
            {
                GraphicsData.AddFontStitchOrJump(_fontLetterID, FontBlock);
            }
        }

        internal void SetFontBlockSkeleton(GraphicShape SkObject)
        {
            GraphicsData.SetFontBlockSkeleton(_fontLetterID, SkObject);
        }

        public void ReverseSkeleton()
        {
            GraphicsData.ReverseSkeleton(_fontLetterID);
            Refresh();
        }

        /// <summary>
        /// Call before deleting a font object, and pass the result to AfterDeleteFontBlockData.
        /// Types are matched by their exact class names. A skeleton causes its block to be looked
        /// up and unselected. A block causes its skeleton to be selected. Other objects, a null
        /// object, or an app other than FontDesigner return null.
        /// </summary>
        internal shapeFontBlock BeforeDeleteFontBlockData(GraphicShape shapeObj)
        {
            shapeFontBlock useFontBlock = null;
            try
            {
                if (AppName == AppType.FontDesigner && (shapeObj != null))
                {
                    string sName = shapeObj.GetType().Name;
                    if (sName == "shapeFontSkLine" || sName == "shapeFontSkCurve")
                    {
                        useFontBlock = GraphicsData.GetBlockBySelectedSk(shapeObj);
                        if (useFontBlock != null) { useFontBlock.Selected = false; }
                    }
                    else if (sName == "shapeFontBlock")
                    {
                        useFontBlock = (shapeFontBlock)shapeObj;
                        var skObj = GraphicsData.GetSkeletonBySelectedBlock(useFontBlock);
                        if (skObj != null) { skObj.Selected = true; }
                    }
                }
            }
            catch (Exception e)
            {
                MessageBox.Show("Exception:" + e.Message, "BeforeDeleteFontBlockData Error");
            }
            return useFontBlock;
        }

        /// <summary>
        /// Finishes the deletion started by BeforeDeleteFontBlockData. For a skeleton, the block is
        /// reselected, the skeleton is removed and the letter's block data is rebuilt. For a block,
        /// the block is removed and the data is rebuilt. Nothing happens when either argument is
        /// null. Exceptions are reported in a message box.
        /// </summary>
        internal void AfterDeleteFontBlockData(shapeFontBlock fontBlock, GraphicShape shapeObj)
        {
            try
            {
                if (AppName == AppType.FontDesigner && (shapeObj != null) && (fontBlock != null))
                {
                    string sName = shapeObj.GetType().Name;
                    if (sName == "shapeFontSkLine" || sName == "shapeFontSkCurve")
                    {
                        fontBlock.Selected = true;
                        GraphicsData.DeleteFontSkeleton(shapeObj);
                        GraphicsData.SetFontBlockData(_fontLetterID);
                    }
                    else if (sName == "shapeFontBlock")
                    {
                        GraphicsData.DeleteFontBlock(fontBlock);
                        GraphicsData.SetFontBlockData(_fontLetterID);
                    }
                }
            }
            catch (Exception e)
            {
                MessageBox.Show("Exception:" + e.Message, "AfterDeleteFontBlockData Error");
            }
        }

        /// <summary>
        /// Runs in a fixed order: the letter's outline list is set first, then the block list is
        /// regenerated, then the letter's block data is set from them.
        /// </summary>
        internal void RegenFontBlockData()
        {
            GraphicsData.SetFontOutlineList(_fontLetterID);
            GraphicsData.RegenFontBlockList();
            GraphicsData.SetFontBlockData(_fontLetterID);
        }
        #endregion
    }
}
