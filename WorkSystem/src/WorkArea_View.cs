/*
 * Implements the font letter and font pattern editing side of the work area control, handing
 * drawing, visibility and file I/O work to the shared GraphicsData store and redrawing afterwards.
 * Layer toggles save each visibility flag in a field and then pass it to GraphicsData, so a stitch
 * preview can hide layers and restore them later. The binary formats are written and read field by
 * field in the same order. A header is checked before any document data is cleared. The current
 * folder and file name are kept in _currFilePath and _currFileName, and the FOD and FPD paths
 * share them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;

namespace WorkSystem
{
    public partial class WorkArea : UserControl
    {
        #region View Font Stitches
        public void ViewFontStitch(bool bShowStitch, bool bOutline)
        {
            // Every size passed to GraphicsData is first scaled by the X-axis pixel factor. For
            // example, a gauge of 0.4 with _unitScale 2 and _realScaleX 1 gives 0.4 * 10 * 2 = 8.
            float unitPixel = _unitScale * _realScaleX;
            float stitchGauge = _fontStitchGauge * 10f * unitPixel;
            float stitchLength = _fontStitchLength * 10f * unitPixel;
            // Always requests stitch type 0 for the preview. DrawFontStitches instead lets the
            // caller choose the type.
            short nType = 0;
            Boolean bReturnBackLetters =
            GraphicsData.ViewFontStitch(nType, stitchGauge, stitchLength, bShowStitch, bOutline, unitPixel);
            // The single | joins two values that are both already computed. If a preview is shown
            // or letters were handed back, the four font layers are hidden. Otherwise each layer
            // goes back to the flag last saved by its SetFont...Visible method.
            if (bShowStitch | bReturnBackLetters)
            {
                GraphicsData.SetFontOutlineVisible(false);
                GraphicsData.SetFontBlockVisible(false);
                GraphicsData.SetFontSkeletonVisible(false);
                GraphicsData.SetFontStitchJumpVisible(false);
            }
            else
            {
                GraphicsData.SetFontOutlineVisible(_fontOutlineVisible);
                GraphicsData.SetFontBlockVisible(_fontBlockVisible);
                GraphicsData.SetFontSkeletonVisible(_fontSkeletonVisible);
                GraphicsData.SetFontStitchJumpVisible(_fontStitchJumpVisible);
            }
            Refresh();
        }
        public void DrawFontStitches
       (shapeFont FontObj, short RegionStitchType, float StitchGauge, float StitchLength, bool bOutline,
        Graphics g, float ZoomFactor, PointF Pan)
        {
            // Applies the same scaling as ViewFontStitch, but to the gauge and length passed in
            // rather than the stored ones. The caller's Graphics, zoom and pan are passed through
            // for drawing.
            float unitPixel = _unitScale * _realScaleX;
            float stitchGauge = StitchGauge * 10f * unitPixel;
            float stitchLength = StitchLength * 10f * unitPixel;
            GraphicsData.DrawFontStitches(FontObj, RegionStitchType, stitchGauge, stitchLength, bOutline, unitPixel,
                                          g, ZoomFactor, Pan);
        }
        /// <summary>
        /// Only stores the value. It takes effect at the next ViewFontStitch call and in the header
        /// written by WriteFOD.
        /// </summary>
        public void SetFontStitchGauge(float StitchGauge)
        {
            _fontStitchGauge = StitchGauge;
        }
        public void SetFontStitchLength(float StitchLength)
        {
            _fontStitchLength = StitchLength;
        }
        public void GetFontStitchGaugeAndLength(out float StitchGauge, out float StitchLength)
        {
            StitchGauge = _fontStitchGauge;
            StitchLength = _fontStitchLength;
        }
        private void DeleteMultiPoints()
        {
            // The multi-point delete tool is only switched on when exactly one font outline is
            // selected. Otherwise the active tool is left unchanged.
            if (GraphicsData.GetSelectedOneFontOutline() == null)
                return;
            ActiveTool = DrawToolType.DeleteMultiPoints;
        }
        /// <summary>The design name of the font file (its head, and the file name offered on save).</summary>
        public string FontDesignName
        {
            get { return FODFontName; }
            set { FODFontName = value; }
        }
        public Boolean NewFODFile()
        {
            // AbortCurrentData decides whether the current data may be dropped. When it returns
            // false, nothing is cleared and the caller gets false.
            if (!AbortCurrentData())
                return false;

            GraphicsData.Clear();
            ActiveTool = DrawToolType.Pointer;
            // An empty _currFileName makes the next SaveAsFOD open the save dialog.
            _currFileName = "";
            return true;
        }
        public Boolean SaveAsFOD(bool bNewFile)
        {
            try
            {
                string FilePath = "";
                // A design name is required before any dialog is shown, because it becomes the
                // dialog's proposed file name and is stored in the file header.
                if (FODFontName == "")
                {
                    MessageBox.Show("File must define a Design-Name !", "Design Name", MessageBoxButtons.OK,
                                    MessageBoxIcon.Warning);
                    return false;
                }
                // The dialog is shown for Save As or when no file has been saved yet. Otherwise
                // the current file is overwritten in place.
                if (bNewFile || _currFileName == "")
                {
                    var fdlg = new SaveFileDialog();
                    fdlg.InitialDirectory = _currFilePath;
                    fdlg.DefaultExt = _extName;
                    fdlg.Title = "Save File";
                    fdlg.Filter = _extName + " (*." + _extName + ")|*." + _extName;
                    fdlg.FileName = FODFontName;
                    if (fdlg.ShowDialog() != DialogResult.OK)
                        return false;
                    FilePath = fdlg.FileName;
                    // Assumes the dialog returns a path with at least one path separator; without one,
                    // Substring(0, -1) throws and the catch returns false.
                    var iL = FilePath.LastIndexOf(System.IO.Path.DirectorySeparatorChar);
                    // Keeps the folder part for the next dialog's start folder. For example,
                    // dir\sub\name.ext gives dir\sub.
                    _currFilePath = FilePath.Substring(0, iL);
                    _currFileName = FilePath;
                }
                else
                {
                    // Replaces everything after the last dot with _extName, so name.abc is saved
                    // as name. + _extName. A name without a dot gives Substring(0, -1), which
                    // throws, and the catch returns false.
                    var pdot = _currFileName.LastIndexOf('.');
                    _currFileName = _currFileName.Substring(0, pdot) + "." + _extName;
                    FilePath = _currFileName;
                }
                return WriteFOD(FilePath);
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Writes the format in this order: ID, version, design name, lock flag, stitch gauge,
        /// stitch length, then the letter data from GraphicsData at the current X and Y scale.
        /// ReadFontFileHead must read these fields in the same order.
        /// </summary>
        public Boolean WriteFOD(string FileName)
        {
            FileStream fsOut = null;
            try
            {
                // FileMode.Create truncates an existing file, so a failed write can leave a
                // partial file behind.
                fsOut = File.Open(FileName, FileMode.Create);
                var writer = new BinaryWriter(fsOut);

                writer.Write(FODFileID);
                writer.Write(FODFileVersion);
                writer.Write(FODFontName);
                writer.Write(LockFont);
                writer.Write(_fontStitchGauge);
                writer.Write(_fontStitchLength);
                GraphicsData.WriteFOD(writer, _unitScale * _realScaleX, _unitScale * _realScaleY);
                fsOut.Close();
                // The changed flag is cleared only after the stream has closed without an
                // exception.
                GraphicsData.DataIsChanged = false;
                return true;
            }
            catch (Exception e)
            {
                MessageBox.Show("Exception:" + e.Message, "Write Error");
                if (fsOut != null)
                    fsOut.Close();
                return false;
            }
        }
        public Boolean ReadFOD(string FileName)
        {
            FileStream fsIn = null;
            try
            {
                // Asking to drop the current data comes first, so a cancelled prompt leaves both
                // the document and the file name as they were.
                if (!AbortCurrentData())
                    return false;
                if (FileName == "")
                {
                    var fdlg = new OpenFileDialog();
                    fdlg.InitialDirectory = _currFilePath;
                    fdlg.Title = "Open File";
                    fdlg.Filter = _extName + " (*." + _extName + ")|*." + _extName;
                    if (fdlg.ShowDialog() != DialogResult.OK)
                    {
                        fdlg.Dispose();
                        return false;
                    }
                    FileName = fdlg.FileName;
                    fdlg.Dispose();
                }

                ActiveTool = DrawToolType.Pointer;
                Cursor.Current = Cursors.WaitCursor;
                fsIn = File.OpenRead(FileName);
                var reader = new BinaryReader(fsIn);
                // The header is read before GraphicsData.Clear. A rejected header therefore leaves
                // the current letters in place, although the header fields it already read may
                // have changed.
                var sVersion = ReadFontFileHead(reader, FODFileID);
                if (sVersion == "")
                {
                    reader.Close();
                    return false;
                }
                var pdot = FileName.LastIndexOf(System.IO.Path.DirectorySeparatorChar);
                _currFilePath = FileName.Substring(0, pdot);
                _currFileName = FileName;
                GraphicsData.Clear();
                // Clearing the data also resets the letter selection to -1. IsFontDesigned and
                // SaveFontImage treat -1 as no letter chosen.
                _fontLetterID = -1;
                if (!GraphicsData.ReadFOD(reader, _unitScale * _realScaleX, _unitScale * _realScaleY, sVersion))
                {
                    // On a body read failure, both the data and the file name are reset, so a
                    // later save cannot overwrite the rejected file.
                    _currFileName = "";
                    GraphicsData.Clear();
                    Refresh();
                    MessageBox.Show("This file format is incorrect !", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    reader.Close();
                    fsIn.Close();
                    return false;
                }
                reader.Close();
                fsIn.Close();
                // A loaded font always opens at zoom 0.75. The data bounds are then recomputed,
                // and only after that is the draw area resized to them.
                _zoomScale = 0.75f;
                GraphicsData.SetDataRectangle();
                ResizeDrawArea();
                Refresh();
                return true;
            }
            catch (Exception e)
            {
                MessageBox.Show("Exception:" + e.Message, "ReadFile Error");
                if (fsIn != null)
                    fsIn.Close();
                _currFileName = "";
                GraphicsData.Clear();
                Refresh();
                return false;
            }
        }
        /// <summary>
        /// Returns the file's version string, or an empty string after showing a message. As side
        /// effects it sets FODFontName and LockFont, and for version "1.1" files it also sets the
        /// stitch gauge and length. Any caller reading another file's header therefore changes
        /// these fields on this control.
        /// </summary>
        public string ReadFontFileHead(BinaryReader reader, string FileID)
        {
            try
            {
                // PeekChar returns -1 at the end of the stream, so a file with no bytes is
                // rejected here before any string is read.
                if (reader.PeekChar() < 1)
                {
                    MessageBox.Show("The file is empty !", "Open Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return "";
                }
                // BinaryReader.ReadString reads a length-prefixed string, which matches how
                // BinaryWriter.Write(string) stored the ID.
                if (reader.ReadString() != FileID)
                {
                    MessageBox.Show("The file format is not available !", "Open Error", MessageBoxButtons.OK,
                                    MessageBoxIcon.Error);
                    return "";
                }
                string sVersion = reader.ReadString();
                float v1, v2;
                // A file is refused only when both version strings parse as floats and the file's
                // version is higher. For example, 2.0 against 1.1 is refused. If either string
                // fails to parse, the file is accepted.
                if (float.TryParse(sVersion, out v1) && float.TryParse(FODFileVersion, out v2) && v1 > v2)
                {
                    MessageBox.Show("The file format is not available !", "Open Error", MessageBoxButtons.OK,
                                    MessageBoxIcon.Error);
                    return "";
                }
                FODFontName = reader.ReadString();
                LockFont = reader.ReadBoolean();
                // Only the exact string "1.1" carries the two stitch floats in the header. Files
                // with any other version keep the gauge and length already held.
                if (sVersion == "1.1")
                {
                    _fontStitchGauge = reader.ReadSingle();
                    _fontStitchLength = reader.ReadSingle();
                }
                return sVersion;
            }
            catch (Exception e)
            {
                MessageBox.Show("Exception:" + e.Message, "ReadFontFileHead Error");
                return "";
            }
        }
        public List<int> ReadFontFileIDList(string FileName)
        {
            var LetterIDList = new List<int>();
            FileStream fsIn = null;
            try
            {
                string sExtension;
                // The expected header ID is built from the extension. For example, letters.FON is
                // checked against the prefix followed by "fon". A name with no dot returns an
                // empty list without opening the file.
                int iL = FileName.LastIndexOf('.'); // find extension ID
                if (iL >= 0)
                    sExtension = FileName.Substring(iL + 1, FileName.Length - iL - 1);
                else
                    return LetterIDList;
                string FileID = "IXNORIO:" + sExtension.ToLower();
                fsIn = File.OpenRead(FileName);
                var reader = new BinaryReader(fsIn);
                var sVersion = ReadFontFileHead(reader, FileID);
                if (sVersion == "")
                {
                    reader.Close();
                    return LetterIDList;
                }
                // An empty list is returned in every failure case: no extension, a bad header, an
                // exception, or a body that yields no IDs. Only the last case and exceptions show
                // a message.
                LetterIDList = GraphicsData.ReadFonFileIDList(reader, _unitScale * _realScaleX,
                                                              _unitScale * _realScaleY, sVersion);
                if (LetterIDList.Count == 0)
                    MessageBox.Show("This file format is incorrect !", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                reader.Close();
                fsIn.Close();
                return LetterIDList;
            }
            catch (Exception e)
            {
                MessageBox.Show("Exception:" + e.Message, "ReadFontFileID Error");
                if (fsIn != null)
                    fsIn.Close();
                return LetterIDList;
            }
        }
        /// <summary>
        /// Reads the header the same way as ReadFontFileIDList, then asks GraphicsData for the
        /// shape objects of the requested letter IDs. An empty list means no letters were read.
        /// </summary>
        public List<shapeFont> ReadFontFileDataList(string FileName, List<int> LetterIDList)
        {
            var letterObjList = new List<shapeFont>();
            FileStream fsIn = null;
            try
            {
                string sExtension;
                int iL = FileName.LastIndexOf('.'); // find extension ID
                if (iL >= 0)
                    sExtension = FileName.Substring(iL + 1, FileName.Length - iL - 1);
                else
                    return letterObjList;
                string FileID = "IXNORIO:" + sExtension.ToLower();
                fsIn = File.OpenRead(FileName);
                var reader = new BinaryReader(fsIn);
                string sVersion = ReadFontFileHead(reader, FileID);
                if (sVersion == "")
                {
                    reader.Close();
                    return letterObjList;
                }
                letterObjList = GraphicsData.ReadFontFileDataList(reader, _unitScale * _realScaleX,
                                                                  _unitScale * _realScaleY, sVersion, LetterIDList);
                if (letterObjList.Count == 0)
                    MessageBox.Show("This file format is incorrect !", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                reader.Close();
                fsIn.Close();
                return letterObjList;
            }
            catch (Exception e)
            {
                MessageBox.Show("Exception:" + e.Message, "ReadFontFileData Error");
                if (fsIn != null)
                    fsIn.Close();
                return letterObjList;
            }
        }
        public string GetFontNameInFile(string FileName, string Extension)
        {
            FileStream fsIn = null;
            try
            {
                // Extension is expected to include its leading dot. Substring(1) removes it, so
                // ".FOD" becomes "fod" before the prefix is added.
                string sExtension = Extension.Substring(1, Extension.Length - 1).ToLower();
                string FileID = "IXNORIO:" + sExtension;
                fsIn = File.OpenRead(FileName);
                var reader = new BinaryReader(fsIn);
                // Works without messages and without the version check. It reads only the ID,
                // skips the version string, and returns the design name, giving an empty string
                // for any mismatch or error.
                if (reader.PeekChar() < 1)
                {
                    reader.Close();
                    fsIn.Close();
                    return "";
                }
                if (reader.ReadString() != FileID)
                {
                    reader.Close();
                    fsIn.Close();
                    return "";
                }
                reader.ReadString();
                string FontName = reader.ReadString();
                reader.Close();
                fsIn.Close();
                return FontName;
            }
            catch
            {
                if (fsIn != null)
                    fsIn.Close();
                return "";
            }
        }
        public void SaveFontImage()
        {
            // Only the unset value -1 is excluded; letter ID 0 is valid.
            if (_fontLetterID < 0)
                return;

            // Letter images are saved next to the design file, so the design must have a folder
            // from an earlier save or load.
            if (_currFileName == "")
            {
                MessageBox.Show("You have to save the Font-Design file first !", "Save Image", MessageBoxButtons.OK,
                                MessageBoxIcon.Warning);
                return;
            }

            // The image is named after the letter ID plus one. For example, letter ID 0 is saved
            // as 1.imf in the current folder, and an existing file of that name is overwritten by
            // WriteIMF.
            string sName = _currFilePath + System.IO.Path.DirectorySeparatorChar + (_fontLetterID + 1) + ".imf";
            if (WriteIMF(sName))        // 寫入字母圖檔
            {
                MessageBox.Show("The letter image has been saved as " + sName, "Save Image", MessageBoxButtons.OK,
                                MessageBoxIcon.Information);
            }
        }
        public string GetFirstFontNameInFile()
        {
            return GraphicsData.GetFirstFontName();
        }
        public Boolean IsFontDesigned()
        {
            // With no letter selected (ID -1), this returns false without asking GraphicsData.
            if (_fontLetterID < 0)
                return false;
            return GraphicsData.CheckFontDesignStatus(_fontLetterID);
        }
        /// <summary>
        /// Re-applies every saved visibility flag to GraphicsData in one pass, including the
        /// selected letter's own visibility, and then redraws.
        /// </summary>
        private void ResetFontVisible()
        {
            GraphicsData.SetFontVisible(_fontLetterID, _fontVisible);
            GraphicsData.SetFontOutlineVisible(_fontOutlineVisible);
            GraphicsData.SetFontBlockVisible(_fontBlockVisible);
            GraphicsData.SetFontSkeletonVisible(_fontSkeletonVisible);
            GraphicsData.SetFontStitchJumpVisible(_fontStitchJumpVisible);
            Refresh();
        }
        /// <summary>
        /// Each setter stores its flag before passing it on. ViewFontStitch and ResetFontVisible
        /// restore layers from these stored flags, not from GraphicsData.
        /// </summary>
        public void SetFontVisible(Boolean bVisible)
        {
            _fontVisible = bVisible;
            GraphicsData.SetFontVisible(_fontLetterID, bVisible);
            Refresh();
        }
        public void SetFontOutlineVisible(Boolean bVisible)
        {
            _fontOutlineVisible = bVisible;
            GraphicsData.SetFontOutlineVisible(bVisible);
            Refresh();
        }
        public void SetFontBlockVisible(Boolean bVisible)
        {
            _fontBlockVisible = bVisible;
            GraphicsData.SetFontBlockVisible(bVisible);
            Refresh();
        }
        public void SetFontSkeletonVisible(Boolean bVisible)
        {
            _fontSkeletonVisible = bVisible;
            GraphicsData.SetFontSkeletonVisible(bVisible);
            Refresh();
        }
        public void SetFontStitchJumpVisible(Boolean bVisible)
        {
            _fontStitchJumpVisible = bVisible;
            GraphicsData.SetFontStitchJumpVisible(bVisible);
            Refresh();
        }
        public shapeFont GetFontObject()
        {
            return GraphicsData.GetFontObject(_fontLetterID);
        }
        public List<clsFontDesignerData> GetFontBlockList()
        {
            return GraphicsData.GetFontBlockList();
        }
        public void ReorderFontBlockData(List<clsFontDesignerData> newFontBlockList)
        {
            GraphicsData.ReorderFontBlockData(_fontLetterID, newFontBlockList);
        }
        public void GetFontImageOutline()
        {
            // When clearing the selected letter's old outlines reports false, no new outline is
            // traced. Otherwise the traced outline is stored as the letter's outline list.
            if (!GraphicsData.ClearFontOutlines(_fontLetterID))
                return;
            GraphicsData.GetFontImageOutline();
            GraphicsData.SetFontOutlineList(_fontLetterID);
            this.Refresh();
        }
        public int GetFontLetters(out string[] Letters, out int[] Unicodes)
        {
            // The letters designed so far (read from the font file or saved as designed since), in
            // code order; a letter ID is its character code less 32.
            List<shapeFont> fonts = GraphicsData.GetDesignedFontList();
            // Sorting by LetterID gives code order. For example, IDs 40 and 33 become Unicodes 65
            // and 72. The results are also cached in _lettersNum, _letterArray and _unicodeArray.
            fonts.Sort((a, b) => a.LetterID.CompareTo(b.LetterID));
            _lettersNum = fonts.Count;
            _letterArray = fonts.ConvertAll(f => f.Text).ToArray();
            _unicodeArray = fonts.ConvertAll(f => f.LetterID + 32).ToArray();
            Letters = _letterArray;
            Unicodes = _unicodeArray;
            return _lettersNum;
        }
        #endregion View Font Stitches

        #region Font Pattern Designer
        private void PopupMenu_FontPatternDesigner_AddPoint_Click(object sender, EventArgs e)
        {
            AddPoint();
        }

        private void PopupMenu_FontPatternDesigner_DeletePoint_Click(object sender, EventArgs e)
        {
            DeletePoint();
        }

        private void PopupMenu_FontPatternDesigner_Straight_Click(object sender, EventArgs e)
        {
            StraightBezier();
        }

        private void PopupMenu_FontPatternDesigner_ConvertToStitch_Click(object sender, EventArgs e)
        {
            ConvertToBezierStitch();
        }
        private void PopupMenu_FontPatternDesigner_ConvertToBlock_Click(object sender, EventArgs e)
        {
            ConvertToPatternBlock();
        }

        private void PopupMenu_FontPatternDesigner_Reverse_Click(object sender, EventArgs e)
        {
            ReversePoints();
        }
        private void PopupMenu_FontPatternDesigner_EditImage_Click(object sender, EventArgs e)
        {
            EditImage();
        }
        private void PopupMenu_FontPatternDesigner_LockImage_Click(object sender, EventArgs e)
        {
            // The menu item's Checked state is read after the click, so it gives the new lock
            // setting.
            LockAllImage( PopupMenu_FontPatternDesigner_LockImage.Checked );
        }

        private void PopupMenu_FontPatternDesigner_Top_Click(object sender, EventArgs e)
        {
            // The four order handlers pass codes 0 to 3 for top, bottom, front and back.
            // OrderObject interprets these codes.
            OrderObject(0);
        }

        private void PopupMenu_FontPatternDesigner_Bottom_Click(object sender, EventArgs e)
        {
            OrderObject(1);
        }

        private void PopupMenu_FontPatternDesigner_Front_Click(object sender, EventArgs e)
        {
            OrderObject(2);
        }

        private void PopupMenu_FontPatternDesigner_Back_Click(object sender, EventArgs e)
        {
            OrderObject(3);
        }

        /// <summary>
        /// Sets up the pattern designer workspace: a 200 by 100 hoop, a grid spacing of 5 with the
        /// grid on, the needle shown, and the "fpd" extension used by the FPD dialogs. It then adds
        /// the sample monogram text.
        /// </summary>
        public void InitFontPatternDesigner()
        {
            ZoomScale = 1f;
            SetHoopSize(200f, 100f);
            GridSpace = 5f;
            GridEnabled = true;
            bShowNeedle = true;

            _extName = "fpd";
            InitMonogramText();
        }
        private void SetPopupMenuStatus_FontPatternDesigner()
        {
            int cnt = GraphicsData.SelectionCount;
            bool bGroup = cnt > 0;
            bool bImageObject = GraphicsData.IsExistImage();
            // EditImage is enabled only when IsOneImageObject returns an object. Lock All is
            // enabled whenever any image exists.
            bool bImageLocked = GraphicsData.IsOneImageObject() != null;
            Boolean bPointSelected = false;
            int BlockType = -1;
            GraphicShape whiteObj = GraphicsData.IsOnePatternBlockObject(-1);
            if (whiteObj != null)
                BlockType = whiteObj.GetBlockType();
            // CanEditObject writes the selected point index into _selPointIdx through ref. The
            // DeletePoint line below depends on this call coming first.
            var canEdit = GraphicsData.CanEditObject(ref bPointSelected, ref _selPointIdx);

            PopupMenu_FontPatternDesigner_AddPoint.Enabled = cnt == 1 && CanAddPoint;
            // & binds tighter than &&, so this reads cnt == 1 && (canEdit & _selPointIdx >= 0). An
            // index of -1 means no point is selected.
            PopupMenu_FontPatternDesigner_DeletePoint.Enabled = cnt == 1 && canEdit & _selPointIdx >= 0;
            PopupMenu_FontPatternDesigner_Straight.Enabled = GraphicsData.CanStraightBezier();
            PopupMenu_FontPatternDesigner_ConvertToBlock.Enabled = GraphicsData.CanConvertToBlock();
            PopupMenu_FontPatternDesigner_ConvertToStitch.Enabled = GraphicsData.IsOutlineObject();
            // Reverse is offered only when exactly one pattern block is selected.
            // IsOnePatternBlockObject returns null otherwise, which leaves BlockType at -1.
            PopupMenu_FontPatternDesigner_Reverse.Enabled = (BlockType != -1);
            PopupMenu_FontPatternDesigner_Top.Enabled = bGroup;
            PopupMenu_FontPatternDesigner_Front.Enabled = bGroup;
            PopupMenu_FontPatternDesigner_Back.Enabled = bGroup;
            PopupMenu_FontPatternDesigner_Bottom.Enabled = bGroup;
            PopupMenu_FontPatternDesigner_EditImage.Enabled = bImageLocked;
            PopupMenu_FontPatternDesigner_LockImage.Enabled = bImageObject;

            PopupMenu_FontPatternDesigner_LockImage.Checked = _allImageLocked;
        }
        /// <summary>
        /// 輸入輪廓圖資料
        /// </summary>
        /// <param name="ImageOutlines"></param>
        /// <param name="imageObj"></param>
        public void AddImageOutline(List<List<PointF>> ImageOutlines, shapeImage imageObj)
        {
            // Converts outline points from image-local coordinates to drawing coordinates, editing
            // the caller's lists in place. For example, (3, 4) with a size rectangle at (10, 20)
            // becomes (13, 24).
            for (int i = 0; i < ImageOutlines.Count; i++)
            {
                List<PointF> plist = ImageOutlines[i];
                for (int j = 0; j < plist.Count; j++)
                {
                    PointF pt = new PointF(plist[j].X + imageObj.SizeRectangle.X, plist[j].Y + imageObj.SizeRectangle.Y);
                    // Points are rotated about the image centre only for a positive rotation. A
                    // rotation of zero or less leaves the translated point as it is.
                    if (imageObj.Rotation > 0)
                        pt = CommonLib.GeoMath.Rotate(pt, imageObj.Center, (float)imageObj.Rotation);
                    plist[j] = pt;
                }
            }
            GraphicsData.AddImageBezierOutline(ImageOutlines);
        }
        public void ConvertToPatternBlock()
        {
            // Each of these wrappers redraws only when GraphicsData reports that something
            // changed.
            if (GraphicsData.ConvertToPatternBlock())
                Refresh();
        }
        public void ConvertToBezierStitch()
        {
            if (GraphicsData.AddBezierStitch())
                Refresh();
        }
        public void MergeStitchBlocks()
        {
            if (GraphicsData.MergeStitchBlocks())
                Refresh();
        }
        public void SplitStitchBlock()
        {
            if (GraphicsData.SplitStitchBlock())
                Refresh();
        }
        public void ActivatePatternStartEndSetting()
        {
            try
            {
                GraphicShape whiteObj = GraphicsData.IsOnePatternBlockObject(-1);
                if (whiteObj != null)
                {
                    // Any interpolator left from an earlier activation is disposed before a new
                    // one is built.
                    _outlineInter?.Dispose();
                    int iType = whiteObj.GetBlockType();
                    if (iType == (int)shapeType.BezierBlock)
                    {
                        var bezierBlock = (shapeBezierBlock)whiteObj;
                        // The closed point list of the Bezier block is interpolated as a Bezier
                        // path.
                        List<PointF> pPtList = bezierBlock.GetPointList(true);
                        _outlineInter = new PicStitch.OutlineInterpolation(CommonLib.ZH_StitchGlobal.VectorPathType.BezierPath, pPtList.ToArray());
                        // The block's current start and end points go into _stitchStartPt and
                        // _stitchEndPt. The indexes and parameters are not used here.
                        bezierBlock.GetDirectionStartEnd
                            (out _stitchStartPt, out _stitchEndPt, out var StartIdx, out var EndIdx,
                             out var StartT, out var EndT);
                        // The tool changes only for a Bezier or polyline block. Other block types
                        // leave the tool and display unchanged.
                        _activeTool = DrawToolType.StartEnd;
                        Refresh();
                    }
                    else if (iType == (int)shapeType.PolylineBlock)
                    {
                        var polylineBlock = (shapePolylineBlock)whiteObj;
                        List<PointF> pPtList = polylineBlock.GetPointList(true);
                        // Adding the first point again closes the polygon, so segment
                        // interpolation also covers the edge from the last point back to the
                        // first.
                        pPtList.Add(pPtList[0]);
                        _outlineInter = new PicStitch.OutlineInterpolation(CommonLib.ZH_StitchGlobal.VectorPathType.SegmentPath, pPtList.ToArray());       // 以線段插值
                        polylineBlock.GetDirectionStartEnd
                            (out _stitchStartPt, out _stitchEndPt, out var StartIdx, out var EndIdx,
                             out var StartT, out var EndT);
                        _activeTool = DrawToolType.StartEnd;
                        Refresh();
                    }
                }
            }
            catch
            {
                // On any exception the interpolator is disposed and the tool stays as it was.
                _outlineInter?.Dispose();
            }
        }
        /// <summary>
        /// Applies a new start and/or end to the single selected pattern block. An index below zero
        /// leaves that end unchanged, and the same t is used for both ends.
        /// </summary>
        private void SetPatternBlockNewStartEnd(PointF StartPt, PointF EndPt, int StartIdx, int EndIdx, float t)
        {
            var whiteObj = GraphicsData.IsOnePatternBlockObject(-1);
            if (whiteObj == null)
                return;
            // Copies are stored so the StartEnd tool can draw the markers.
            _stitchStartPt = new PointF(StartPt.X, StartPt.Y);
            _stitchEndPt = new PointF(EndPt.X, EndPt.Y);
            int iType = whiteObj.GetBlockType();
            if (iType == (int)shapeType.BezierBlock)
            {
                shapeBezierBlock bezierBlock = (shapeBezierBlock)whiteObj;
                if (StartIdx >= 0)
                    bezierBlock.SetDirectionStartEnd(true, StartPt, StartIdx, t, _unitScale * _realScaleX);
                if (EndIdx >= 0)
                    bezierBlock.SetDirectionStartEnd(false, EndPt, EndIdx, t, _unitScale * _realScaleX);
            }
            else if (iType == (int)shapeType.PolylineBlock)
            {
                shapePolylineBlock polylineBlock = (shapePolylineBlock)whiteObj;
                if (StartIdx >= 0)
                {
                    // The index is divided by three before it reaches the polyline. For example,
                    // an index of 7 gives point 2 and 5 gives point 1, because integer division
                    // drops the remainder.
                    int ptIdx = StartIdx / 3;
                    polylineBlock.SetDirectionStartEnd(true, StartPt, ptIdx, t, _unitScale * _realScaleX);
                }
                if (EndIdx >= 0)
                {
                    int ptIdx = EndIdx / 3;
                    polylineBlock.SetDirectionStartEnd(false, EndPt, ptIdx, t, _unitScale * _realScaleX);
                }
            }
            return;
        }
        /// <summary>
        /// 看貝茲閉合曲線針跡
        /// </summary>
        /// <param name="bShowStitch"></param>
        public void ViewBezierBlockStitch(bool bShowStitch)
        {
            float unitPixel = _unitScale * _realScaleX;
            Cursor.Current = Cursors.WaitCursor;
            bool bReturnBackLetters =
            GraphicsData.ViewBezierBlockStitch( bShowStitch, unitPixel);
            // Uses the same hide-or-restore rule as ViewFontStitch, but applies it to the outline,
            // pattern and image layers, using the flags stored by the setters below.
            if (bShowStitch | bReturnBackLetters)
            {
                GraphicsData.SetOutlineVisible( false );
                GraphicsData.SetPatternVisible( false );
                GraphicsData.SetImageVisible( false );
            }
            else
            {
                GraphicsData.SetOutlineVisible(_outlineVisible);
                GraphicsData.SetPatternVisible(_patternVisible);
                GraphicsData.SetImageVisible(_imageVisible);
            }
            Refresh();
            Cursor.Current = Cursors.Arrow;
        }
        public void SetOutlineVisible(Boolean bVisible)
        {
            _outlineVisible = bVisible;
            GraphicsData.SetOutlineVisible(bVisible);
            Refresh();
        }
        public void SetPatternVisible(Boolean bVisible)
        {
            _patternVisible = bVisible;
            GraphicsData.SetPatternVisible(bVisible);
            Refresh();
        }
        public void SetPatternTextVisible(Boolean bVisible)
        {
            _patternTextVisible = bVisible;
            GraphicsData.SetPatternTextVisible(bVisible);
            Refresh();
        }


        private void InitMonogramText()
        {
            try
            {
                string FontName = "";
                string PatternFile = "";
                // Searches FontFolder\Pattern for a file with a .cfd extension (in any case) and
                // stops at the first one GetFiles returns.
                string FileFolder = FontFolder + System.IO.Path.DirectorySeparatorChar + "Pattern";
                var info = new DirectoryInfo(FileFolder);
                if (info.Exists)
                {
                    var fileInfo = info.GetFiles();
                    for (int i = 0; i < fileInfo.Length; i++)
                    {
                        if (fileInfo[i].Extension.ToLower() == ".cfd")
                        {
                            FontName = fileInfo[i].Name;
                            // The font name is the text before the first underscore. For example,
                            // Name_02.cfd gives Name. If there is no underscore, or it is the
                            // first character, the whole file name is kept, extension included.
                            int pp = FontName.IndexOf("_");
                            if (pp > 0)
                                FontName = FontName.Substring(0, pp);
                            PatternFile = fileInfo[i].Name;
                            break;
                        }
                    }
                }
                if (PatternFile != "")
                {
                    string sText = "ABC";
                    int size = 15;
                    short nType = 3;
                    List<int> SelectedPatterns = new List<int>{33, 34, 35};
                    // Builds a fixed sample text, "ABC" at size 15 and type 3 using patterns 33 to
                    // 35, which acts as a backdrop for pattern design.
                    shapeTextDesign textObj = new shapeTextDesign(0f, 0f, sText, FontName,
                    size, nType, PatternFile, SelectedPatterns, _realScaleX, _realScaleY);
                    if (CreateTextDesignData(textObj))
                    {
                        textObj.NewSizeData();
                        // Moving by minus half the size centres the text on the origin. For
                        // example, a 60 by 20 text moves by (-30, -10).
                        float dx = -textObj.SizeRectangle.Width * 0.5f;
                        float dy = -textObj.SizeRectangle.Height * 0.5f;
                        textObj.Move(dx, dy);
                        textObj.FillColor = Color.LightGray;
                        textObj.PenColor = Color.LightGray;
                        // The sample is light gray and cannot be selected, and its visibility
                        // follows the stored pattern text flag. It is added only when
                        // CreateTextDesignData succeeds; otherwise it is disposed.
                        textObj.CanSelect = false;
                        textObj.Visible = _patternTextVisible;
                        GraphicsData.Add( textObj);
                    }
                    else
                        textObj.Dispose();
                }
            }
            catch
            {
            }
        }
        public void SelectPattern()
        {
            // The patterns are loaded from PatternFolder at the current X and Y scale for the
            // selector dialog.
            var PatternObjectList = 
            GraphicsData.GetPatternDataFromFolder( PatternFolder, _unitScale*_realScaleX, _unitScale*_realScaleY);
            int PatternCount = PatternObjectList.Count;
            if (PatternCount > 0)
            {
                var frm = new frmPatternSelector(PatternObjectList);
                if (frm.ShowDialog() == DialogResult.OK)
                {
                    int PatIdx = frm.SelectedIndex;
                }
                frm.Dispose();
                // Every loaded pattern object is disposed and the list emptied after the dialog
                // closes, whatever the dialog result.
                foreach (shapeTextPattern pattObj in PatternObjectList )
                    pattObj.Dispose();
                PatternObjectList.Clear();
            }
            else
                MessageBox.Show("The Folder : \"" + PatternFolder + "\" no pattern data !!");
        }
        public Boolean NewFPDFile()
        {
            if (!AbortCurrentData())
                return false;
            GraphicsData.Clear();
            // Clear also removes the sample text, so it is rebuilt for the new document.
            InitMonogramText();
            ActiveTool = DrawToolType.Pointer;
            _currFileName = "";
            return true;
        }
        public Boolean SaveAsFPD(bool bNewFile)
        {
            try
            {
                string FilePath = "";
                // Unlike SaveAsFOD, no design name is needed, and the dialog proposes no file
                // name. The folder and extension handling is the same.
                if (bNewFile || _currFileName == "")
                {
                    var fdlg = new SaveFileDialog();
                    fdlg.InitialDirectory = _currFilePath;
                    fdlg.DefaultExt = _extName;
                    fdlg.Title = "Save File";
                    fdlg.Filter = _extName + " (*." + _extName + ")|*." + _extName;
                    if (fdlg.ShowDialog() != DialogResult.OK)
                        return false;
                    FilePath = fdlg.FileName;
                    var iL = FilePath.LastIndexOf(System.IO.Path.DirectorySeparatorChar);
                    _currFilePath = FilePath.Substring(0, iL);
                    _currFileName = FilePath;
                }
                else
                {
                    var pdot = _currFileName.LastIndexOf('.');
                    _currFileName = _currFileName.Substring(0, pdot) + "." + _extName;
                    FilePath = _currFileName;
                }
                return WriteFPD(FilePath);
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Writes the format in this order: ID, version, GraphicsData's pattern data, hoop width
        /// and height, grid spacing times 10, then the X and then the Y reference list, each
        /// written as a count followed by its values. ReadFPD reads them back in the same order.
        /// </summary>
        public Boolean WriteFPD(string FileName)
        {
            FileStream fsOut = null;
            try
            {
                fsOut = File.Open(FileName, FileMode.Create);
                BinaryWriter writer = new BinaryWriter(fsOut);

                writer.Write(FPDFileID);
                writer.Write(FPDFileVersion);
                GraphicsData.WriteFPD(writer, _unitScale * _realScaleX, _unitScale * _realScaleY);
                float HoopWidth, HoopHeight;
                GetGridSize(out HoopWidth, out HoopHeight);
                writer.Write(HoopWidth);
                writer.Write(HoopHeight);
                // The grid spacing is stored times 10, and ReadFPD multiplies by 0.1. For example,
                // a spacing of 5 is stored as 50 and read back as 5.
                writer.Write(_gridSpace * 10f);
                writer.Write(_XReferenceList.Count);
                for (int i = 0; i < _XReferenceList.Count; i++)
                    writer.Write(_XReferenceList[i]);
                writer.Write(_YReferenceList.Count);
                for (int i = 0; i < _YReferenceList.Count; i++)
                    writer.Write(_YReferenceList[i]);
                fsOut.Close();
                GraphicsData.DataIsChanged = false;
                return true;
            }
            catch (Exception e)
            {
                MessageBox.Show("Exception:" + e.Message, "Write Error");
                if (fsOut != null)
                    fsOut.Close();
                return false;
            }
        }
        public Boolean ReadFPD(string FileName)
        {
            FileStream fsIn = null;
            try
            {
                if (!AbortCurrentData())
                    return false;
                if (FileName == "")
                {
                    var fdlg = new OpenFileDialog();
                    fdlg.InitialDirectory = _currFilePath;
                    fdlg.Title = "Open File";
                    fdlg.Filter = _extName + " (*." + _extName + ")|*." + _extName;
                    if (fdlg.ShowDialog() != DialogResult.OK)
                    {
                        fdlg.Dispose();
                        return false;
                    }
                    FileName = fdlg.FileName;
                    fdlg.Dispose();
                }


                ActiveTool = DrawToolType.Pointer;
                Cursor.Current = Cursors.WaitCursor;
                fsIn = File.OpenRead(FileName);
                BinaryReader reader = new BinaryReader(fsIn);
                string sVersion = ReadFontPatternFileHead(reader, FPDFileID);
                if (sVersion == "")
                {
                    reader.Close();
                    return false;
                }
                var pdot = FileName.LastIndexOf(System.IO.Path.DirectorySeparatorChar);
                _currFilePath = FileName.Substring(0, pdot);
                _currFileName = FileName;
                // The sample text is added again before the file's data is read, since Clear has
                // removed it.
                GraphicsData.Clear();
                InitMonogramText();
                if (!GraphicsData.ReadFPD(reader, _unitScale * _realScaleX, _unitScale * _realScaleY, sVersion))
                {
                    _currFileName = "";
                    GraphicsData.Clear();
                    Refresh();
                    MessageBox.Show("This file format is incorrect !", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    reader.Close();
                    fsIn.Close();
                    return false;
                }
                float HoopWidth = reader.ReadSingle();
                float HoopHeight = reader.ReadSingle();
                // Both hoop sizes must lie between 1 and 1000 inclusive. Any other value is
                // treated as a bad file, and the data and file name are reset.
                if (HoopWidth < 1f || HoopWidth > 1000f || HoopHeight < 1f || HoopHeight > 1000f)
                {
                    _currFileName = "";
                    GraphicsData.Clear();
                    Refresh();
                    MessageBox.Show("This file format is incorrect !", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    reader.Close();
                    fsIn.Close();
                    return false;
                }
                SetHoopSize(HoopWidth, HoopHeight);
                // The grid field is set directly instead of through GridSpace.
                _gridSpace = reader.ReadSingle() * 0.1f;
                // The reference lists are emptied first so that lines from the previous document
                // are not kept. Each list is then refilled from its count followed by that many
                // floats.
                _XReferenceList.Clear();
                _YReferenceList.Clear();
                { int iN = reader.ReadInt32();
                    for (int i = 0; i < iN; i++)
                    _XReferenceList.Add(reader.ReadSingle()); }
                { int iN = reader.ReadInt32();
                    for (int i = 0; i < iN; i++)
                    _YReferenceList.Add(reader.ReadSingle()); }
                reader.Close();
                fsIn.Close();
                // A loaded pattern always opens at zoom 1. The data bounds are then recomputed
                // before the draw area is resized.
                _zoomScale = 1f;
                GraphicsData.SetDataRectangle();
                ResizeDrawArea();
                Refresh();
                return true;
            }
            catch (Exception e)
            {
                MessageBox.Show("Exception:" + e.Message, "ReadFile Error");
                if (fsIn != null)
                    fsIn.Close();
                // On any exception the document and file name are reset. Because the data was
                // cleared after a valid header, a failure partway leaves an empty workspace rather
                // than partly loaded data.
                _currFileName = "";
                GraphicsData.Clear();
                Refresh();
                return false;
            }
        }
        #endregion Font Pattern Designer
    }
}
