/*
 * Extends the work-area control with file handling, preview windows and popup-menu support for two
 * designer modes: one works on marks and one on motif lines held in GraphicsData. Mark and motif
 * files are binary streams. Each starts with an ID string and a version string, then the shape
 * data written by GraphicsData, then grid size, grid spacing and the X and Y reference lists;
 * motif files also store colours and fonts. Reading a mark file walks the same order, so the
 * writer and the reader must change together. Preview windows are created once and kept in fields,
 * and the Update methods refill them with coordinates divided by _unitScale. The motif popup menu
 * is rebuilt from the selected points, and its item clicks narrow the index lists used for moving
 * and deleting points.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using CommonLib;
using System.IO;

namespace WorkSystem
{
    public partial class WorkArea : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Recomputes the mark regions only in the mark designer; in any other mode the call does
        /// nothing. The wait cursor covers the GraphicsData pass.
        /// </summary>
        internal void RemarkRegion()
        {
            if (AppName == AppType.MarkDesigner)
            {
                Cursor.Current = Cursors.WaitCursor;

                GraphicsData.RemarkRegion();
                
                Cursor.Current = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Opens the floating mark preview, or returns at once if it is already showing; refreshing
        /// an open preview is left to UpdateMarkPreview.
        /// </summary>
        public void MarkPreview()
        {
            try
            {
                if (formMarkPreview != null)
                    if (formMarkPreview.Visible)
                        return;

                RectangleF SizeRect;
                List<List<List<PointF>>> AllRegionList = new List<List<List<PointF>>>();
                List<Color> RegionColorList = new List<Color>();
                List<List<PointF>> AllPointList = SetMarkPreviewData(out SizeRect, AllRegionList, RegionColorList);

                bool bNewForm = false;
                // A closed form is disposed, so a new one is built both when none exists yet and
                // when the previous one was closed.
                if (formMarkPreview == null)
                    bNewForm = true;
                else
                    if (formMarkPreview.IsDisposed)
                        bNewForm = true;
                if (bNewForm)
                {
                    formMarkPreview = new frmMarkPreview();
                    formMarkPreview.AllPointList = AllPointList;
                    formMarkPreview.AllRegionList = AllRegionList;
                    formMarkPreview.RegionColorList = RegionColorList;
                    formMarkPreview.sizeRect = SizeRect;

                    // The window is placed 500 pixels right of and 64 above this control's
                    // top-left corner, converted to screen coordinates, with X clamped to 0 so it
                    // does not start left of the screen.
                    Point pStart = new Point(500, -64);
                    pStart = this.PointToScreen(pStart);
                    if (pStart.X < 0) pStart.X = 0;
                    formMarkPreview.Location = pStart;
                }

                // Passing this control as owner makes the preview an owned window that stays in
                // front of the main window.
                formMarkPreview.Show(this);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Exception : " + ex.Message);
            }
        }

        /// <summary>
        /// Pushes fresh data into the mark preview only while it exists, is not disposed and is
        /// visible, so callers can invoke it after every edit without checking first.
        /// </summary>
        internal void UpdateMarkPreview()
        {
            try
            {
                if (formMarkPreview == null)
                    return;
                if (formMarkPreview.IsDisposed)
                    return;
                if (!formMarkPreview.Visible)
                    return;

                RectangleF SizeRect;
                List<List<List<PointF>>> AllRegionList = new List<List<List<PointF>>>();
                List<Color> RegionColorList = new List<Color>();
                List<List<PointF>> AllPointList = SetMarkPreviewData(out SizeRect, AllRegionList, RegionColorList);

                // The lists and the bounds are replaced together so the form never draws polylines
                // from one state with regions from another.
                formMarkPreview.AllPointList = AllPointList;
                formMarkPreview.AllRegionList = AllRegionList;
                formMarkPreview.RegionColorList = RegionColorList;
                formMarkPreview.sizeRect = SizeRect;

                formMarkPreview.DrawMark(false);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Exception : " + ex.Message);
            }
        }

        /// <summary>
        /// Returns the mark polylines and fills the caller's region list and colour list, all
        /// divided by _unitScale. sizeRect is set to the matching bounds in the same unit.
        /// </summary>
        private List<List<PointF>> SetMarkPreviewData(out RectangleF sizeRect
                                                     ,List<List<List<PointF>>> AllRegionList
                                                     ,List<Color> RegionColorList
                                                     )
        {
            List<List<PointF>> PointList = new List<List<PointF>>();
            // These bounds remain only if the call below throws before it assigns sizeRect.
            sizeRect = new RectangleF(0, 0, 20, 20);

            try
            {
                PointList = GraphicsData.GetMarkPolylineList(out sizeRect);
                // Regions are gathered only when at least one polyline exists; with none, the
                // region and colour lists stay empty and sizeRect stays as GraphicsData returned
                // it, unscaled.
                if (PointList.Count>0)
                {
                    for (int i = 0; i < PointList.Count; i++)
                    {
                        List<PointF> pline = PointList[i];
                        for (int j = 0; j < pline.Count; j++)
                        {
                            // Points are rewritten in place in the returned lists; with _unitScale
                            // 10 a point (150, 80) becomes (15, 8).
                            float x = pline[j].X / _unitScale;
                            float y = pline[j].Y / _unitScale;
                            pline[j] = new PointF(x, y);
                        }
                    }

                    // The bounds get the same division so they line up with the scaled points.
                    sizeRect = new RectangleF(sizeRect.X / _unitScale, sizeRect.Y / _unitScale, sizeRect.Width / _unitScale, sizeRect.Height / _unitScale);

                    // get all region data and change unit.
                    List<List<List<PointF>>> realAllRegionList = GraphicsData.GetRegionList(RegionColorList);

                    for (int i = 0; i < realAllRegionList.Count; i++)
                    {
                        // Each region polyline is copied into a new list while it is scaled,
                        // building a nesting of region, then polyline, then point.
                        List<List<PointF>> realRegion = new List<List<PointF>>();
                        List<List<PointF>> regionPlines = realAllRegionList[i];

                        for (int j = 0; j < regionPlines.Count; j++)
                        {
                            List<PointF> pline = regionPlines[j];

                            List<PointF> realPline = new List<PointF>();
                            for (int m = 0; m < pline.Count; m++)
                            {
                                PointF pt = new PointF(pline[m].X / _unitScale, pline[m].Y / _unitScale);
                                realPline.Add(pt);
                            }

                            realRegion.Add(realPline);
                        }

                        AllRegionList.Add(realRegion);
                    }
                }
            }
            catch
            {
                // On any failure all three outputs are emptied together, so the preview shows
                // nothing rather than a partial mix.
                PointList.Clear();
                AllRegionList.Clear();
                RegionColorList.Clear();
            }
            return PointList;
        }

        /// <summary>
        /// Starts a blank mark drawing and returns false with no change when AbortCurrentData
        /// refuses. Otherwise it clears the shapes, the file name and both reference lists, then
        /// refreshes an open preview.
        /// </summary>
        public bool NewMKFFile()
        {
            if (!AbortCurrentData())
                return false;

            GraphicsData.Clear();

            ActiveTool = DrawToolType.Pointer;

            // An empty name makes the next SaveAsMKF ask for a file name.
            _currFileName = "";
            _XReferenceList.Clear();
            _YReferenceList.Clear();

            UpdateMarkPreview();
            
            return true;
        }

        /// <summary>
        /// Saves the mark drawing. bNewFile or an empty current name brings up the Save dialog.
        /// Returns false on cancel or any exception, and otherwise the result of WriteMKF.
        /// </summary>
        public bool SaveAsMKF(bool bNewFile)
        {
            try
            {
                string fileName = "";
                if (bNewFile || _currFileName == "")
                {
                    System.Windows.Forms.SaveFileDialog saveFile = new System.Windows.Forms.SaveFileDialog();
                    saveFile.InitialDirectory = _currFilePath;
                    saveFile.DefaultExt = _extName;
                    saveFile.Title = "Save File";
                    saveFile.Filter = _extName + " (*." + _extName + ")|*." + _extName;
                    if (saveFile.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                        return false;
                    fileName = saveFile.FileName;
                    // The folder is taken up to the last path separator and is offered as the starting
                    // folder in later dialogs.
                    int nFind = fileName.LastIndexOf(System.IO.Path.DirectorySeparatorChar);
                    _currFilePath = fileName.Substring(0, nFind);
                    _currFileName = fileName;
                }
                else
                {
                    // A stored name has its extension replaced with _extName, so "design.old" is
                    // written as "design." followed by _extName.
                    int nFind = _currFileName.LastIndexOf('.');
                    _currFileName = _currFileName.Substring(0, nFind) + "." + _extName;
                    fileName = _currFileName;
                }

                return WriteMKF(fileName);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Writes the layout that ReadMKF reads back: ID, version, shape data, two grid lengths,
        /// grid spacing times 10, then each reference list as an int count followed by its floats.
        /// </summary>
        internal bool WriteMKF(string FileName)
        {
            System.IO.FileStream writeFile = null;
            try
            {
                writeFile = System.IO.File.Open(FileName, System.IO.FileMode.Create);
                System.IO.BinaryWriter writer = new System.IO.BinaryWriter(writeFile);

                writer.Write(this.MKFFileID);
                writer.Write(this.MKFFileVersion);
                
                // Each axis gets the product of the unit scale and that axis's real scale; ReadMKF
                // passes the same products, so saved coordinates come back at their original size.
                GraphicsData.WriteMKF(writer, _unitScale * _realScaleX, _unitScale * _realScaleY);

                float lengthX = 0, lengthY = 0;
                GetGridSize(out lengthX, out lengthY);
                writer.Write(lengthX);
                writer.Write(lengthY);
                // Spacing is stored times 10 and ReadMKF multiplies by 0.1, so a spacing of 5 is
                // stored as 50 and read back as 5.
                writer.Write(_gridSpace * 10);

                writer.Write(_XReferenceList.Count);
                for (int i = 0; i < _XReferenceList.Count; i++)
                    writer.Write(_XReferenceList[i]);

                writer.Write(_YReferenceList.Count);
                for (int i = 0; i < _YReferenceList.Count; i++)
                    writer.Write(_YReferenceList[i]);

                writeFile.Close();

                // The changed flag is cleared only after the full write, so a save that throws
                // leaves the drawing marked as changed.
                GraphicsData.DataIsChanged = false;
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Exception:" + ex.Message, "Write Error");
                if (writeFile != null)
                    writeFile.Close();

                return false;
            }
        }

        /// <summary>
        /// Loads a mark file, showing an Open dialog first when FileName is empty. Current data is
        /// offered for abort before anything else. Returns false if the user declines, cancels the
        /// dialog, or the header or shape data fail to read.
        /// </summary>
        public bool ReadMKF(string FileName)
        {
            System.IO.FileStream readFile = null;
            try
            {
                if (!AbortCurrentData())
                    return false;

                if (FileName == "")
                {
                    OpenFileDialogEx openFile = new OpenFileDialogEx();
                    openFile.OpenDialog.InitialDirectory = _currFilePath;
                    openFile.OpenDialog.Title = "Open File";
                    openFile.OpenDialog.Filter = _extName + " (*." + _extName + ")|*." + _extName;
                    if (openFile.ShowDialog(this) != System.Windows.Forms.DialogResult.OK)
                    {
                        openFile.Dispose();
                        return false;
                    }
                    FileName = openFile.OpenDialog.FileName;
                    openFile.Dispose();
                }

                ActiveTool = DrawToolType.Pointer;

                readFile = System.IO.File.OpenRead(FileName);
                System.IO.BinaryReader reader = new System.IO.BinaryReader(readFile);

                // The result is the version string on success, or empty after a header check
                // failed and already showed a message.
                string FileID = ReadMarkFileHead(reader, this.MKFFileID);
                if (FileID == "")
                {
                    reader.Close();
                    return false;
                }

                // Path and name are recorded before the shape data is parsed; a parse failure or
                // exception below resets the name to empty.
                int nFind = FileName.LastIndexOf(System.IO.Path.DirectorySeparatorChar);
                _currFilePath = FileName.Substring(0, nFind);
                _currFileName = FileName;
                GraphicsData.Clear();
                Cursor.Current = Cursors.WaitCursor;

                // The version string read from the header travels to GraphicsData.ReadMKF in the
                // FileID argument.
                if (!GraphicsData.ReadMKF(reader, _unitScale * _realScaleX, _unitScale * _realScaleY, FileID))
                {
                    _currFileName = "";
                    GraphicsData.Clear();
                    Refresh();
                    System.Windows.Forms.MessageBox.Show("This file format is incorrect !", "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                    reader.Close();
                    readFile.Close();
                    return false;
                }

                SetImageVisible(_imageVisible);

                // The two grid lengths that WriteMKF stored are read back here as the hoop width
                // and height.
                float hoopWidth = reader.ReadSingle();
                float hoopHeight = reader.ReadSingle();
                this.SetHoopSize(hoopWidth, hoopHeight);

                _gridSpace = reader.ReadSingle() * (float)0.1;

                _XReferenceList.Clear();
                // Each list is read as a count followed by that many floats, mirroring WriteMKF;
                // clearing first drops entries left from the previous file.
                int counts = reader.ReadInt32();
                for (int i = 0; i < counts; i++)
                    this._XReferenceList.Add(reader.ReadSingle());

                _YReferenceList.Clear();
                counts = reader.ReadInt32();
                for (int i = 0; i < counts; i++)
                    this._YReferenceList.Add(reader.ReadSingle());

                reader.Close();
                readFile.Close();

                // Zoom is reset to 0.75 and the data bounds recomputed before the draw area is
                // resized to them.
                _zoomScale = 0.75f;
                GraphicsData.SetDataRectangle();
                ResizeDrawArea();

                // Regions and the preview are refreshed only once every field has been read.
                RemarkRegion();
                UpdateMarkPreview();

                this.Refresh();
                Cursor.Current = Cursors.Arrow;
                
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Exception:" + ex.Message, "ReadMKF Error");
                if (readFile != null)
                    readFile.Close();
                _currFileName = "";
                GraphicsData.Clear();
                Refresh();
                return false;
            }
        }

        /// <summary>
        /// Checks a stream header: the stream must not be at its end, the first string must equal
        /// FileID, and the second must be "1.0". Returns that version text on success; on any
        /// failure it shows a message box and returns an empty string, leaving the reader wherever
        /// it stopped.
        /// </summary>
        public static string ReadMarkFileHead(System.IO.BinaryReader reader, string FileID)
        {
            try
            {
                // PeekChar returns -1 at the end of the stream, so a zero-length file is caught
                // here before ReadString would throw.
                if (reader.PeekChar() < 1)
                {
                    System.Windows.Forms.MessageBox.Show("The file is empty !", "Open Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                    return "";
                }

                string fileID = reader.ReadString();
                if (fileID != FileID)
                {
                    System.Windows.Forms.MessageBox.Show("The file format is not available !", "Open Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                    return "";
                }

                string ver = reader.ReadString();
                if (ver != "1.0")
                {
                    System.Windows.Forms.MessageBox.Show("The file format is not available !", "Open Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                    return "";
                }
                else
                    return ver;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Exception:" + ex.Message, "ReadFile Error");
                return "";
            }
        }

        /// <summary>
        /// Lets the user pick a mark from the two mark folders and returns a clone of it. A new,
        /// empty clsMarkData comes back when no marks load, the dialog is cancelled or the index is
        /// not below the list count.
        /// </summary>
        public clsMarkData SelectMark(string CurrMarkName, short CurrMarkType)
        {
            CommonLib.clsMarkData retData = new CommonLib.clsMarkData();

            List<clsMarkData> dataList = GraphicsData.GetMarkDataFromFolder(MarkFolder, myMarkFolder, _unitScale * _realScaleX, _unitScale * _realScaleY);
            if (dataList.Count > 0)
            {
                frmMarkSelector iForm = new frmMarkSelector(dataList, CurrMarkName, CurrMarkType);
                if (iForm.ShowDialog() == DialogResult.OK)
                {
                    int selectedIndex = iForm.SelectedIndex;
                    if (selectedIndex < dataList.Count)
                    {
                        CurrMarkName = iForm.SelectedMarkName;
                        CurrMarkType = iForm.SelectedMarkType;
                        // The chosen mark is cloned because every loaded entry is disposed just
                        // below.
                        retData = dataList[selectedIndex].Clone();
                    }
                }
                iForm.Dispose();
                foreach (clsMarkData md in dataList)
                    md.Dispose();
                dataList.Clear();
            }
            return retData;
        }

        /// <summary>
        /// Draws GraphicsData's segment list straight onto the picture box with the current zoom
        /// and pan, outside the paint cycle, so the next repaint can draw over it.
        /// </summary>
        public void DrawLineSegmentList()
        {
            System.Drawing.Graphics graph = this.picWorkArea.CreateGraphics();
            GraphicsData.DrawInterSegmentList(graph, this._zoomScale, this._pan);
        }

        #region Motif Designer
        //Motif Designer

        #region Popup Menu
        private void PopupMenu_MotifDesigner_Draw_Click(object sender, EventArgs e)
        {
            _activeTool = DrawToolType.MotifLines;
            EditMotifLines();
        }

        private void PopupMenu_MotifDesigner_Resize_Click(object sender, EventArgs e)
        {
            // Switches an existing motif into resize mode and repaints; with no motif the click
            // does nothing.
            shapeMotifLines ml = GraphicsData.GetExistMotifLines(true);
            if (ml != null)
            {
                ml.EditMode = (short)shapeMotifLines.enumMotifEditMode.Resize;
                Refresh();
            }
        }

        private void PopupMenu_MotifDesigner_AddPoint_Click(object sender, EventArgs e)
        {
            AddPoint();
        }

        private void PopupMenu_MotifDesigner_DeletePoint_Click(object sender, EventArgs e)
        {
            DeletePoint();
            // The popup is hidden once the delete has run.
            PopupMenu_MotifDesigner.Visible = false;
        }

        //Move point menu
        public void AddEditIdxMenu(List<int> SelectIdxList)
        {
            // Rebuilds the Move Point and Delete Point submenus from the selected point indices,
            // each with an ALL item followed by one item per point. With one point or none both
            // lists stay empty and Move Point is hidden.
            try
            {
                PopupMenu_MotifDesigner_MovePoint.DropDownItems.Clear();
                EditIdxList.Clear();

                PopupMenu_MotifDesigner_DeletePoint.DropDownItems.Clear();
                DeleteIdxList.Clear();

                if (SelectIdxList.Count > 1)
                {
                    //Move point menu
                    PopupMenu_MotifDesigner_MovePoint.Visible = true;

                    ToolStripMenuItem TSMIAll = new ToolStripMenuItem("ALL", null, new EventHandler(PopupMenu_MotifDesigner_EditIdx_Click));
                    TSMIAll.Name = "ALL";
                    PopupMenu_MotifDesigner_MovePoint.DropDownItems.Add(TSMIAll);
                    for (int i = 0; i < SelectIdxList.Count; i++)
                    {
                        // Item text shows the index plus one while Name keeps the zero-based
                        // index, so point 0 appears as "1"; the click handlers take the offset
                        // back off.
                        int SelectIdx = SelectIdxList[i] + 1;
                        ToolStripMenuItem TSMI = new ToolStripMenuItem(SelectIdx.ToString(), null, new EventHandler(PopupMenu_MotifDesigner_EditIdx_Click));
                        TSMI.Name = SelectIdxList[i].ToString();
                        PopupMenu_MotifDesigner_MovePoint.DropDownItems.Add(TSMI);
                        // EditIdxList starts with every selected index, which is what clicking ALL
                        // leaves in place.
                        EditIdxList.Add(SelectIdxList[i]);
                    }

                    //Delete point menu
                    PopupMenu_MotifDesigner_DeletePoint.Visible = true;

                    ToolStripMenuItem TSMIAll_D = new ToolStripMenuItem("ALL", null, new EventHandler(PopupMenu_MotifDesigner_DeleteIdx_Click));
                    TSMIAll_D.Name = "ALL";
                    PopupMenu_MotifDesigner_DeletePoint.DropDownItems.Add(TSMIAll_D);
                    for (int i = 0; i < SelectIdxList.Count; i++)
                    {
                        int SelectIdx = SelectIdxList[i] + 1;
                        ToolStripMenuItem TSMI = new ToolStripMenuItem(SelectIdx.ToString(), null, new EventHandler(PopupMenu_MotifDesigner_DeleteIdx_Click));
                        TSMI.Name = SelectIdxList[i].ToString();
                        PopupMenu_MotifDesigner_DeletePoint.DropDownItems.Add(TSMI);
                        DeleteIdxList.Add(SelectIdxList[i]);
                    }

                    // The delete list ends up in reverse of the menu order, so a selection 2, 5, 7
                    // becomes 7, 5, 2.
                    DeleteIdxList.Reverse();
                }
                else
                {
                    PopupMenu_MotifDesigner_MovePoint.Visible = false;
                }
            }
            catch (Exception exp)
            {
                // Both submenus and both lists are emptied together on failure, so no menu item is
                // left pointing into a list that no longer matches it.
                PopupMenu_MotifDesigner_MovePoint.DropDownItems.Clear();
                EditIdxList.Clear();

                PopupMenu_MotifDesigner_DeletePoint.DropDownItems.Clear();
                DeleteIdxList.Clear();

                MessageBox.Show("Exception:" + exp.Message, "Error");
            }
        }

        //Move point menu event
        private void PopupMenu_MotifDesigner_EditIdx_Click(object sender, EventArgs e)
        {
            // ToolStripMenuItem.ToString returns the item text, so a numbered item parses to its
            // one-based label and the list is cut to that single zero-based index. "ALL" fails to
            // parse and leaves every selected index in place.
            int SelIdx;
            if (int.TryParse(sender.ToString(), out SelIdx))
            {
                EditIdxList.Clear();
                EditIdxList.Add(SelIdx - 1);
            }
            // Point editing is switched on whichever item was clicked.
            bEditPoints = true;
        }

        private void PopupMenu_MotifDesigner_DeleteIdx_Click(object sender, EventArgs e)
        {
            // Parsed the same way as the move handler: a numbered item narrows DeleteIdxList to
            // one index, while "ALL" keeps the whole reversed list for DeletePointList.
            int DelIdx;
            if (int.TryParse(sender.ToString(), out DelIdx))
            {
                DeleteIdxList.Clear();
                DeleteIdxList.Add(DelIdx - 1);
            }
            DeletePointList();
        }

        private void PopupMenu_MotifDesigner_LockImage_Click(object sender, EventArgs e)
        {
            // Applies the item's current check state to every image.
            LockAllImage(PopupMenu_MotifDesigner_LockImage.Checked);
        }

        private void PopupMenu_MotifDesigner_EditImage_Click(object sender, EventArgs e)
        {
            EditImage();
        }

        private void PopupMenu_MotifDesigner_Cut_Click(object sender, EventArgs e)
        {
            Cut();
        }

        private void PopupMenu_MotifDesigner_Copy_Click(object sender, EventArgs e)
        {
            Copy();
        }

        private void PopupMenu_MotifDesigner_Paste_Click(object sender, EventArgs e)
        {
            Paste();
        }
        #endregion

        /// <summary>
        /// Resets the control to motif-designer defaults: 0.75 zoom, a 200 by 200 hoop, grid
        /// spacing 5 with grid and snapping on, and bShowNeedle, bShowIndex and bBuildData set. The
        /// pen is blue, and "mtf" becomes the extension used by the save and open dialog filters.
        /// </summary>
        public void InitMotifDesigner()
        {
            ZoomScale = 0.75f;
            SetHoopSize(200, 200);
            GridSpace = 5;
            GridEnabled = true;
            GridSnap = true;
            bShowNeedle = true;
            bShowIndex = true;
            bBuildData = true;
            PenColor = Color.Blue;
            _sysDesignMode = (int)CommonLib.DesignMode.MotifDesign;
            _extName = "mtf";
        }

        private void SetPopupMenuStatus_MotifDesigner()
        {
            int nSelectCount = GraphicsData.SelectionCount;
            bool isObjectSelected = (nSelectCount > 0);
            bool isOnlyOneImageObject = (GraphicsData.IsOneImageObject() != null);
            bool isImageExisted = GraphicsData.IsExistImage();
            bool isMotifExisted = (GraphicsData.GetExistMotifLines(false) != null);
            bool canEditByPoints = false;
            // CanEditObject also writes the selected point index into _selPointIdx through its ref
            // argument, and the Delete Point rule below reads it, so this call has to come first.
            bool isPointObject = GraphicsData.CanEditObject(ref canEditByPoints,ref _selPointIdx);

            PopupMenu_MotifDesigner_Draw.Enabled = !isOnlyOneImageObject;
            PopupMenu_MotifDesigner_Resize.Enabled = !isOnlyOneImageObject & isMotifExisted;
            PopupMenu_MotifDesigner_AddPoint.Enabled = (nSelectCount == 1) && CanAddPoint;
            PopupMenu_MotifDesigner_DeletePoint.Enabled = (_selPointIdx >= 0 || (nSelectCount == 1) && isPointObject && (_selPointIdx >= 0));

            PopupMenu_MotifDesigner_Cut.Enabled = isObjectSelected;
            PopupMenu_MotifDesigner_Copy.Enabled = isObjectSelected;
            // Paste is offered either for data the control can paste itself or for an image on the
            // clipboard.
            PopupMenu_MotifDesigner_Paste.Enabled = IsPasteEnabled() || ImageHandler.ClipboardContainImage();
            PopupMenu_MotifDesigner_EditImage.Enabled = isOnlyOneImageObject;
            PopupMenu_MotifDesigner_LockImage.Enabled = isImageExisted;
            PopupMenu_MotifDesigner_LockImage.Checked = _allImageLocked;
        }

        /// <summary>
        /// Draws an arrow across the full hoop width at the height of the motif's first point,
        /// pointing toward the right edge. With no motif the line sits at Y 0. Any exception is
        /// swallowed so painting carries on.
        /// </summary>
        private void DrawMotifDirection(Graphics g)
        {
            try
            {
                Pen drawPen = new Pen(Color.Wheat, 3);
                drawPen.LineJoin = LineJoin.MiterClipped;
                GraphicsPath path = new GraphicsPath();

                PointF StartPoint;
                StartPoint = new PointF();
                shapeMotifLines ml = GraphicsData.GetExistMotifLines(false);
                if (ml != null)
                    ml.GetFirstPoint(ref StartPoint);

                PointF startPoint = new PointF(_hoopRectangle.X, StartPoint.Y);
                PointF endPoint = new PointF(_hoopRectangle.X + _hoopRectangle.Width, StartPoint.Y);
                path.AddLine(startPoint, endPoint);
                //draw arrow
                path.StartFigure();
                PointF retPoint1 = new PointF();
                PointF retPoint2 = new PointF();
                // retPoint1 and retPoint2 receive the two barb ends, which are then joined through
                // endPoint.
                GeoMath.GetArrow2Points(startPoint, endPoint, 40, 15, ref retPoint1, ref retPoint2);
                path.AddLine(retPoint1, endPoint);
                path.AddLine(endPoint, retPoint2);

                // Model coordinates are scaled by zoom and then shifted by pan, so with zoom 0.75
                // and pan X 20 a point at X 100 is drawn at 95.
                Matrix iMatrix = new Matrix();
                iMatrix.Scale(_zoomScale, _zoomScale, MatrixOrder.Append);
                iMatrix.Translate(_pan.X, _pan.Y, MatrixOrder.Append);
                path.Transform(iMatrix);
                
                g.DrawPath(drawPen, path);
                path.Dispose();
                drawPen.Dispose();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Reports the motif bounds through the ref arguments, divided by each axis's real scale
        /// and then by 10; a width of 500 with _realScaleX 2 gives 25. Returns false and leaves
        /// both values untouched when there is no motif.
        /// </summary>
        public bool GetMotifSize(ref float Width, ref float Height)
        {
            shapeMotifLines ml = GraphicsData.GetExistMotifLines(false);
            if (ml != null)
            {
                Width = ml.SizeRectangle.Width / _realScaleX * (float)0.1;
                Height = ml.SizeRectangle.Height / _realScaleY * (float)0.1;
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Clears the selection, then sends a synthetic left-button press to the motif tool at the
        /// panel's left and top plus 50 times zoom; at zoom 0.75 that is 37 after the int cast.
        /// Nothing happens when GetExistMotifLines(true) returns null.
        /// </summary>
        public void EditMotifLines()
        {
            GraphicsData.UnselectAll();
            if (GraphicsData.GetExistMotifLines(true) != null)
            {
                _activeTool = DrawToolType.MotifLines;
                int screenX = (int)(this.panelWorkArea.Left + 50 * _zoomScale);
                int screenY = (int)(this.panelWorkArea.Top + 50 * _zoomScale);
                MouseEventArgs e = new MouseEventArgs(MouseButtons.Left, 1, screenX, screenY, 0);
                drawTools[(int)_activeTool].OnMouseDown(this, e);
            }
        }

        public void GetMotifColors(out Color penColor, out Color leadColor, out Color fabricColor, out Color gridColor, Color[] overlapColor)
        {
            shapeMotifLines ml = GraphicsData.GetExistMotifLines(false);
            // The motif, or null when none exists, is passed on to GetColors.
            GetColors(ml, out penColor, out leadColor, out fabricColor, out gridColor, overlapColor);
        }

        public void SetMotifColors(Color penColor, Color leadColor, Color fabricColor, Color gridColor, Color[] overlapColor)
        {
            shapeMotifLines ml = GraphicsData.GetExistMotifLines(false);
            SetColors(ml, penColor, leadColor, fabricColor, gridColor, overlapColor);
        }

        /// <summary>
        /// Returns the motif's own path check when a motif exists. Without one the user is asked
        /// whether to save anyway, and only Yes returns true.
        /// </summary>
        private bool CheckMotifPath()
        {
            shapeMotifLines ml = GraphicsData.GetExistMotifLines(false);
            if (ml != null)
                return ml.CheckPath();
            else
            {
                if (MessageBox.Show("There is no motif path, Save anyway !", "Save", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// Opens the motif preview only in the motif designer and only when the motif has at least
        /// one point; an already visible preview is left as it is.
        /// </summary>
        public void MotifPreview()
        {
            try
            {
                if (formMotifPreview != null)
                    if (formMotifPreview.Visible)
                        return;
                
                GraphicShape ml = null;
                if (AppName == AppType.MotifDesigner)
                    ml = GraphicsData.GetExistMotifLines(false);

                if (ml != null)
                {
                    List<PointF> PathList = ml.GetPointList(false);
                    if (PathList.Count > 0)
                    {
                        float minX = ml.SizeRectangle.X;
                        float maxX = ml.SizeRectangle.X + ml.SizeRectangle.Width;

                        // ZeroX is minus the larger absolute extent. With X from -30 to 50, ZeroX
                        // is -50, and the points shift to 20 through 100 before the division by
                        // _unitScale, so original X 0 lands at the middle of MotifWidth.
                        float ZeroX = -System.Math.Abs(minX);
                        if (System.Math.Abs(maxX) > System.Math.Abs(minX))
                            ZeroX = -System.Math.Abs(maxX);

                        //change point unit
                        for (int i = 0; i < PathList.Count; i++)
                        {
                            float x = (PathList[i].X - ZeroX) / _unitScale;
                            float y = PathList[i].Y / _unitScale;
                            PathList[i] = new PointF(x, y);
                        }

                        bool bNewForm = false;
                        if (formMotifPreview == null)
                            bNewForm = true;
                        else
                            if (formMotifPreview.IsDisposed)
                                bNewForm = true;
                        if (bNewForm)
                        {
                            formMotifPreview = new frmMotifPreview();
                            // Colours are set only when a new form is built; a reused form keeps
                            // the colours it was given before.
                            formMotifPreview.PenColor = ml.PenColor;
                            formMotifPreview.FabricColor = FabricColor;                                                 //Add fabric color
                            Point pStart = new Point(240, -32);
                            pStart = this.PointToScreen(pStart);
                            if (pStart.X < 0) pStart.X = 0;
                            formMotifPreview.Location = pStart;
                        }

                        formMotifPreview.PathList = PathList;
                        // The width is twice the larger extent divided by _unitScale, 100 /
                        // _unitScale in the example, so the span is symmetric about the original
                        // zero.
                        formMotifPreview.MotifWidth = System.Math.Abs(ZeroX) * 2 / _unitScale;
                        formMotifPreview.Show(this);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Exception : " + ex.Message);
            }
        }

        /// <summary>
        /// Applies the same shift and scaling as MotifPreview to an open, visible preview and then
        /// redraws it.
        /// </summary>
        internal void UpdateMotifPreview()
        {
            try
            {
                if (formMotifPreview == null)
                    return;
                if (formMotifPreview.IsDisposed)
                    return;
                if (!formMotifPreview.Visible)
                    return;

                GraphicShape ml = null;
                if (AppName == AppType.MotifDesigner)
                    ml = GraphicsData.GetExistMotifLines(false);

                if (ml != null)
                {
                    List<PointF> PathList = ml.GetPointList(false);
                    if (PathList.Count > 0)
                    {
                        float minX = ml.SizeRectangle.X;
                        float maxX = ml.SizeRectangle.X + ml.SizeRectangle.Width;

                        float ZeroX = -System.Math.Abs(minX);
                        if (System.Math.Abs(maxX) > System.Math.Abs(minX))
                            ZeroX = -System.Math.Abs(maxX);

                        //change point unit
                        for (int i = 0; i < PathList.Count; i++)
                        {
                            float x = (PathList[i].X - ZeroX) / _unitScale;
                            float y = PathList[i].Y / _unitScale;
                            PathList[i] = new PointF(x, y);
                        }
                 
                        formMotifPreview.PathList = PathList;
                        formMotifPreview.MotifWidth = System.Math.Abs(ZeroX) * 2 / _unitScale;
                        formMotifPreview.DrawPath(false);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Exception : " + ex.Message);
            }
        }

        /// <summary>
        /// Builds stitches from the motif, saves them through SaveAsZHS and then clears the stitch
        /// layer, so the stitches exist only for the export; nothing is saved when stitch creation
        /// fails.
        /// </summary>
        public void MotifOutputZHS()
        {
            if (GraphicsData.CreateMotifStitches())
            {
                SaveAsZHS();
                GraphicsData.ClearStitchLayer();
            }
        }
        #endregion


        #region MTF File IO
        /// <summary>
        /// Clears the drawing, tool, file name and reference lists as NewMKFFile does, but does not
        /// refresh any preview.
        /// </summary>
        public bool NewMTFFile()
        {
            if (!AbortCurrentData()) return false;

            GraphicsData.Clear();
            ActiveTool = DrawToolType.Pointer;
            _currFileName = "";
            _XReferenceList.Clear();
            _YReferenceList.Clear();

            return true;
        }

        /// <summary>
        /// Follows SaveAsMKF but runs CheckMotifPath first, so a failing path check or a refused
        /// prompt ends the save before any dialog opens.
        /// </summary>
        public bool SaveAsMTF(bool bNewFile)
        {
            try
            {
                if (!CheckMotifPath())
                    return false;

                string fileName = "";
                if (bNewFile || _currFileName == "")
                {
                    System.Windows.Forms.SaveFileDialog saveFile = new System.Windows.Forms.SaveFileDialog();
                    saveFile.InitialDirectory = _currFilePath;
                    saveFile.DefaultExt = _extName;
                    saveFile.Title = "Save File";
                    saveFile.Filter = _extName + " (*." + _extName + ")|*." + _extName;
                    if (saveFile.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                        return false;
                    fileName = saveFile.FileName;
                    int nFind = fileName.LastIndexOf(System.IO.Path.DirectorySeparatorChar);
                    _currFilePath = fileName.Substring(0, nFind);
                    _currFileName = fileName;
                }
                else
                {
                    int nFind = _currFileName.LastIndexOf('.');
                    _currFileName = _currFileName.Substring(0, nFind) + "." + _extName;
                    fileName = _currFileName;
                }

                return WriteMTF(fileName);
            }
            catch
            {
                return false;
            }
        }


        /// <summary>
        /// Writes a motif file. It starts with ID, version, shape data, grid lengths and spacing
        /// times 10, as in a mark file. It then adds grid, fabric and X reference colours, the
        /// overlap colours, the index and data font settings, and the two reference lists.
        /// </summary>
        internal bool WriteMTF(string FileName)
        { 
            System.IO.FileStream writeFile = null;
            try
            {
                writeFile = File.Open(FileName, FileMode.Create);
                BinaryWriter writer = new BinaryWriter(writeFile);

                //write file head and version
                writer.Write(this.MTFFileID);
                writer.Write(this.MTFFileVersion);

                GraphicsData.WriteMTF(writer, _unitScale * _realScaleX, _unitScale * _realScaleY);

                float lengthX = 0, lengthY = 0;
                this.GetGridSize(out lengthX, out lengthY);
                writer.Write(lengthX);
                writer.Write(lengthY);
                writer.Write(this._gridSpace * 10);

                // Each colour is stored as three single bytes, R then G then B; alpha is not
                // saved.
                writer.Write(this._gridColor.R);
                writer.Write(this._gridColor.G);
                writer.Write(this._gridColor.B);

                writer.Write(this.FabricColor.R);
                writer.Write(this.FabricColor.G);
                writer.Write(this.FabricColor.B);

                writer.Write(this._XRefColor.R);
                writer.Write(this._XRefColor.G);
                writer.Write(this._XRefColor.B);

                // The overlap colours are an int count followed by that many RGB byte triples.
                writer.Write(this._OverlapColor.Length);
                for (int i = 0; i < this._OverlapColor.Length; i++)
                {
                    writer.Write(this._OverlapColor[i].R);
                    writer.Write(this._OverlapColor[i].G);
                    writer.Write(this._OverlapColor[i].B);
                }

                //Index font setting
                writer.Write(this.IndexFont.FontFamily.Name);
                writer.Write(this.IndexFont.Size);
                writer.Write((byte)this.IndexFont.Style);
                writer.Write(this.IndexColor.R);
                writer.Write(this.IndexColor.G);
                writer.Write(this.IndexColor.B);

                //Data font setting
                writer.Write(this.DataFont.FontFamily.Name);
                writer.Write(this.DataFont.Size);
                writer.Write((byte)this.DataFont.Style);
                writer.Write(this.DataColor.R);
                writer.Write(this.DataColor.G);
                writer.Write(this.DataColor.B);

                //X and Y Axis Reference
                writer.Write(_XReferenceList.Count);
                for (int i = 0; i < _XReferenceList.Count; i++)
                    writer.Write(_XReferenceList[i]);

                writer.Write(_YReferenceList.Count);
                for (int i = 0; i < _YReferenceList.Count; i++)
                    writer.Write(_YReferenceList[i]);

                writeFile.Close();

                // As in WriteMKF, the changed flag is cleared only after every field has been
                // written.
                GraphicsData.DataIsChanged = false;
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Exception:" + ex.Message, "Write Error");
                if (writeFile != null)
                    writeFile.Close();

                return false;
            }
        }
        #endregion
    }
}
