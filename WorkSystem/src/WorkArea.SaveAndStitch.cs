/*
 * Saves the work area's design to EXP, SED, ZHS and the app-specific formats, adds a single
 * selected object to a user library folder, and drives stitch building and the stitch-by-stitch
 * simulation player. The save methods share _currFilePath, _currFileName and _zhsFilePath, so a
 * dialog choice also sets the default folder and name for later saves. The simulation methods move
 * GraphicsData.StitchesData.StitchIdx and then call DrawStitches, which repaints picWorkArea with
 * everything up to that index and reports whether the end was reached. RunStitches must turn
 * running on, which loads the stitch data, before the step methods have data to move through. The
 * start/end editing path begins in SetStitchStartEnd and InitStitchSetSE, which build _edgeList,
 * _needleList and _outlineInter; GetOulinesPoint and SetStartEnd then read that state while the
 * StartEnd tool is active.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using CommonLib;
using PicStitch;
using System.Drawing.Imaging;


namespace WorkSystem
{
    public partial class WorkArea : UserControl
    {
        // *********************************************//
        // The object is hHosted by Main Form. (12/03/11)
        // *********************************************//

        #region - Class Methods  -
        // ==================================== File Saving ==================================== //
        #region - File Saving -
        // **************************************************** //
        // ** Field Saving - Graphic Data Save File Methods ** //
        // **************************************************** //

        /// <summary>
        /// Save Format EXP file (Brother sing).
        /// </summary>
        /// <param name="FileName">File Name for save.</param>        
        public bool WriteEXP(string FileName)
        {
            // Declared outside the try so the catch can close the file if an exception is thrown
            // after File.Open succeeds.
            FileStream stream = null;

            try
            {
                // To confirm if exist stitch for doing save action.
                if (!this.GraphicsData.IsExistStitch())
                {
                    // Defaults for when no language table is loaded or it returns an empty string
                    // for a key; the same fallback pattern recurs in every message below.
                    string Caption = "Error";
                    string Msg = "The file is reading error !";

                    if (Settings.curLanguage != null)
                    {
                        string ms = Settings.curLanguage.ApplyMessage("MsgTip_Error");
                        Caption = ms == "" ? Caption : ms;

                        ms = Settings.curLanguage.ApplyMessage("Msg_NoStitchObjForSave");
                        Msg = ms == "" ? Msg : ms;
                    }

                    MessageBox.Show(Msg, Caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }

                // To confirm if out of hoop size.
                if (this._appName == AppType.StitchDesigner && this.IsStitchOutHoop())
                {
                    string Caption = "Error";
                    string Msg = "Stitches are out of the hoop size !!\r\nDo you want to save the data anyway ?";

                    if (Settings.curLanguage != null)
                    {
                        string ms = Settings.curLanguage.ApplyMessage("MsgTip_Error");
                        Caption = ms == "" ? Caption : ms;

                        ms = Settings.curLanguage.ApplyMessage("Msg_OutOfRangAndSave");
                        Msg = ms == "" ? Msg : ms;
                    }

                    DialogResult dlg = MessageBox.Show(Msg, Caption, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);

                    if (dlg == DialogResult.No)
                        return false; // Cancel this save action.
                }

                // Do save action.
                stream = File.Open(FileName, FileMode.Create);
                // The stream is opened and truncated here, but SaveEXP is handed the file name
                // rather than this writer and opens the file itself, so it is closed first.
                BinaryWriter writer = new BinaryWriter(stream);
                stream.Close();

                // Hoop number and size come from the entry at _currHoopIdx and are passed through
                // to the EXP writer; width and height are narrowed to short.
                string HoopNo = this._hoopData[this._currHoopIdx].HoopNo;
                short HoopWidth = (short)this._hoopData[this._currHoopIdx].Width;
                short HoopHeight = (short)this._hoopData[this._currHoopIdx].Height;

                // *********************************
                // **** Do Saving the filed data ***
                // *********************************
                bool val = this.GraphicsData.SaveEXP(FileName, this._realScaleX, this._realScaleY, this._unitScale, HoopNo, HoopWidth, HoopHeight);


                return val;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Exception:" + ex.Message, "WriteZHS Error");

                // To close the file writer if error occurred
                if (stream != null)
                    stream.Close();

                return false;
            }
        }

        /// <summary>
        /// Save Format SED with new path or old path.
        /// </summary>
        /// <param name="bNewFile">Set new filename or not</param>
        /// <returns></returns>
        public bool SaveAsSED(bool bNewFile)
        {
            // Holds the full path that is finally passed to WriteSED, either from the dialog or
            // built from the current file name.
            string strPath = "";

            try
            {
                // To set file save path.
                if (bNewFile || this._currFileName == "")
                {
                    SaveFileDialog dlgSaveFile = new SaveFileDialog()
                    {
                        InitialDirectory = this._currFilePath,
                        DefaultExt = "sed",
                        Title = "Save File",
                        Filter = "sed (*.sed)|*.sed",
                        FileName = this._currFileName
                    };

                    // A non-empty localized title replaces the English default; an empty or null
                    // one leaves "Save File".
                    if (Settings.curLanguage != null)
                    {
                        string TitleOthers = Settings.curLanguage.ApplyMessage("Title_SaveFile");
                        if (!String.IsNullOrEmpty(TitleOthers))
                            dlgSaveFile.Title = TitleOthers;
                    }

                    if (dlgSaveFile.ShowDialog() != DialogResult.OK)
                        return false;

                    //弹出saveAs窗口
                    strPath = dlgSaveFile.FileName;
                    // Relies on the dialog returning a full path that contains a path separator, so the
                    // folder can be split off.
                    int s = strPath.LastIndexOf(System.IO.Path.DirectorySeparatorChar);
                    // Only the folder part is stored as the next InitialDirectory, while
                    // _currFileName keeps the whole path, so a later SaveAsSED(false) writes to
                    // the same full path.
                    this._currFilePath = strPath.Substring(0, s);
                    this._currFileName = strPath;
                }
                else
                {
                    // Swaps whatever extension the current name has for .sed, so "design.zhs"
                    // becomes "design.sed". A name without a dot makes Substring throw, which the
                    // catch turns into a false return.
                    int s = this._currFileName.LastIndexOf('.');
                    this._currFileName = this._currFileName.Substring(0, s) + ".sed";
                    strPath = this._currFileName;
                }

                // To do save file 
                return WriteSED(strPath);
            }
            catch 
            {
                // Any exception from the dialog, the path handling or WriteSED is swallowed and
                // reported only as false; WriteSED's own messages, if any, are the only feedback.
                return false;
            }
        }

        /// <summary>
        /// Save Format ZHS with new path or old path.
        /// </summary>
        /// <returns></returns>
        public bool SaveAsZHS()
        {
            string strPath = "";

            try
            {
                // To confirm if exist stitch for doing save action.
                if (!this.GraphicsData.IsExistStitch())
                {
                    string Caption = "Error";
                    string Msg = "There is no stitch object to save !";

                    if (Settings.curLanguage != null)
                    {
                        string ms = Settings.curLanguage.ApplyMessage("MsgTip_Error");
                        Caption = ms == "" ? Caption : ms;

                        ms = Settings.curLanguage.ApplyMessage("Msg_NoStitchObjForSave");
                        Msg = ms == "" ? Msg : ms;
                    }

                    MessageBox.Show(Msg, Caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }

                // Show save file dialog
                SaveFileDialog dlgSaveFile = new SaveFileDialog()
                {
                    InitialDirectory = this._zhsFilePath,
                    DefaultExt = "zhs",
                    Title = "Save ZHS File",
                    Filter = "zhs (*.zhs)|*.zhs",
                };

                // The suggested name is the current file name with its folder and extension
                // removed, so a current file "rose.sed" inside a folder suggests "rose". Names
                // without a path separator leave the dialog's FileName empty.
                if (this._currFileName != "" && this._currFileName.IndexOf(System.IO.Path.DirectorySeparatorChar) >= 0)
                {
                    int s = this._currFileName.LastIndexOf(System.IO.Path.DirectorySeparatorChar);
                    if (s >= 0)
                        dlgSaveFile.FileName = this._currFileName.Substring(s + 1, this._currFileName.LastIndexOf('.') - s - 1);
                }

                if (Settings.curLanguage != null)
                {
                    string TitleOthers = Settings.curLanguage.ApplyMessage("Title_SaveZHS");
                    if (!String.IsNullOrEmpty(TitleOthers))
                        dlgSaveFile.Title = TitleOthers;
                }

                if (dlgSaveFile.ShowDialog() != DialogResult.OK)
                {
                    // The dialog is disposed on both the cancel and the OK path; here it is
                    // released before returning false.
                    dlgSaveFile.Dispose();
                    return false;
                }

                //弹出saveAs窗口
                strPath = dlgSaveFile.FileName;
                dlgSaveFile.Dispose();
                int s1 = strPath.LastIndexOf(System.IO.Path.DirectorySeparatorChar);
                // Only _zhsFilePath is updated; _currFileName and _currFilePath stay as they were,
                // so exporting ZHS does not change what SaveAsSED(false) writes to.
                this._zhsFilePath = strPath.Substring(0, s1);

                // To do save file 
                return WriteZHS(strPath);
            }
            catch
            {
                // Exceptions, including those from WriteZHS, become a false return with no message
                // from this method.
                return false;
            }
        }

        /// <summary>
        /// Save Format SED or ZHS with new path or old path.
        /// </summary>
        /// <returns></returns>
        public bool SaveAs()
        {
            // Starts empty so that a design with no current name opens the dialog with a blank
            // file name.
            string strSaveFile = "";

            try
            {
                // To get the default filename.
                if (this._currFileName.Length > 0)
                {
                    // Strips the extension for the dialog's suggested name; s > 0 also skips a
                    // name whose only dot is its first character, leaving the suggestion empty.
                    int s = this._currFileName.LastIndexOf('.');
                    if (s > 0)
                        strSaveFile = this._currFileName.Substring(0, s);
                }

                // Show save file dialog
                SaveFileDialog saveFileDialog = new SaveFileDialog()
                {
                    InitialDirectory = this._currFilePath,
                    DefaultExt = "sed",
                    Title = "Save File",
                    Filter = "sed (*.sed)|*.sed|zhs (*.zhs)|*.zhs",
                    FileName = strSaveFile,
                };

                // The localized title applies only when the language table returns a non-empty
                // string.
                if (Settings.curLanguage != null)
                {
                    string TitleOthers = Settings.curLanguage.ApplyMessage("Title_SaveFile");
                    if (!String.IsNullOrEmpty(TitleOthers))
                        saveFileDialog.Title = TitleOthers;
                }

                if (saveFileDialog.ShowDialog() != DialogResult.OK)
                {
                    saveFileDialog.Dispose();
                    return false;
                }

                //弹出saveAs窗口
                strSaveFile = saveFileDialog.FileName;
                saveFileDialog.Dispose();
                int s1 = strSaveFile.LastIndexOf(System.IO.Path.DirectorySeparatorChar);
                // Unlike SaveAsZHS, this updates the shared folder and current name whichever of
                // the two formats is chosen, so later SaveAsSED(false) calls use this path.
                this._currFilePath = strSaveFile.Substring(0, s1);
                this._currFileName = strSaveFile;

                // 获取label的文本
                string fileExt = "";
                // Takes the text after the last dot and lowercases it, so "Rose.SED" gives "sed";
                // with no dot fileExt stays empty.
                int length = strSaveFile.LastIndexOf('.');
                if (length > 0)
                {
                    fileExt = strSaveFile.Substring(length + 1).ToLower();
                }

                // Only the extension "sed" goes to WriteSED; every other value, including an empty
                // extension, is written as ZHS.
                if (fileExt == "sed")
                    return this.WriteSED(strSaveFile);
                else
                    return this.WriteZHS(strSaveFile);
            }
            catch
            {
                // All failures collapse to false; no message is shown here.
                return false;
            }
        }

        /// <summary>
        /// To check if user want to save the data whenever close or abort.
        /// </summary>        
        public bool AbortCurrentData()
        {
            // Returns true when the caller may go on closing or discarding: the data is unchanged,
            // ForceCloseApp is set, the user answers No, or the save succeeds. It returns false on
            // Cancel or a failed save.
            if (this.GraphicsData.DataIsChanged && !this.ForceCloseApp)
            {
                string Caption = "Question";
                string Msg = "Do you want to save current data ?";

                if (Settings.curLanguage != null)
                {
                    string ms = Settings.curLanguage.ApplyMessage("MsgTip_Question");
                    Caption = ms == "" ? Caption : ms;

                    ms = Settings.curLanguage.ApplyMessage("Msg_SaveCurrentData");
                    Msg = ms == "" ? Msg : ms;
                }

                // Yes saves, No returns true without saving, and Cancel returns false so the close
                // is called off.
                DialogResult result = MessageBox.Show(Msg, Caption,
                                    MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning);

                if (result == DialogResult.Yes)
                {
                    bool ret = false;

                    // Each app type saves with its own SaveAs method, passing false so the
                    // existing file name is reused without a dialog when one is known. An app type
                    // not listed leaves ret false, so closing is stopped.
                    if (this._appName == AppType.StitchDesigner)
                        ret = this.SaveAsSED(false);
                    else if (this._appName == AppType.FontDesigner)
                        ret = this.SaveAsFOD(false);
                    else if (this._appName == AppType.MotifDesigner)
                        ret = this.SaveAsMTF(false);
                    else if (this._appName == AppType.MarkDesigner)
                        ret = this.SaveAsMKF(false);
                    else if (this._appName == AppType.FontPatternDesigner)
                        ret = this.SaveAsFPD(false);
                    else if (this._appName == AppType.QuiltTool)
                        ret = this.SaveAsQTB(false);

                    return ret;
                }
                else if (result == DialogResult.Cancel)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Add object to library.
        /// </summary>
        public void AddToLibrary()
        {
            // Part I
            string UserDesignFolder = "UserDesign";
            // Subfolders under UserDesign in the application's startup folder: stitch objects go
            // to myStitch as .zhs and other shapes to myShape as .shape.
            string myStitchFolder = "myStitch";  // for SED
            string myShapeFolder = "myShape";  // for SHAPE

            // Check selection objects.
            int selectionCount = this.GraphicsData.SelectionCount;

            // The object is fetched before the count check, but it is used only when exactly one
            // object is selected.
            GraphicShape pShape = this.GraphicsData.GetSelectedObject();

            if (selectionCount != 1)
            {
                MessageBox.Show("You can only add one object.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // With one selection but no object returned, the method leaves quietly with no
            // message.
            if (pShape == null)
                return;

            // Part II
            #region For SED
            // Perform Add action.
            if (pShape.GetType().Name == "shapeStitch")
            {
                int tmpIndex;
                string strPath = Application.StartupPath + System.IO.Path.DirectorySeparatorChar + UserDesignFolder + System.IO.Path.DirectorySeparatorChar + myStitchFolder;
                string fullPath = "";
                // CreateDirectory does nothing when the folder already exists, so the folder is
                // ensured on every call.
                Directory.CreateDirectory(strPath);

                // Probes tmp0.zhs, tmp1.zhs and so on until a name is free, so with tmp0 and tmp1
                // present the file becomes tmp2.zhs and existing library entries are never
                // overwritten.
                for (tmpIndex = 0; ; tmpIndex++)
                {
                    fullPath = strPath + System.IO.Path.DirectorySeparatorChar + "tmp" + tmpIndex + ".zhs";
                    if (!File.Exists(fullPath))
                        break;
                }

                // *************************************
                // ** Write ZHS Format File for Library**
                // *************************************
                FileStream fileStream = new FileStream(fullPath, FileMode.Create);
                BinaryWriter writer = new BinaryWriter(fileStream);

                // The list is written to the library file as a whole, not only the selected
                // object.
                List<shapeStitch> StitchShapeList = this.GraphicsData.GetStitchOrderList(true);

                List<clsAppliqueData> clsAppliqueDataList = new List<clsAppliqueData>();

                // Each stitch with an AppliqueStep above zero is recorded by its position in the
                // stitch order, so a list whose third entry has step 2 adds (2, 2).
                for (int i = 0; i < StitchShapeList.Count; i++)
                {
                    if (StitchShapeList[i].AppliqueStep > 0)
                        clsAppliqueDataList.Add(new(
                                stintchIndex: (short)i,
                                appliqueStep: StitchShapeList[i].AppliqueStep));
                }

                // With an empty stitch list nothing is written and the new file stays empty, yet
                // the success message below still appears.
                if (StitchShapeList.Count > 0)
                {
                    clsStitchesData StitchData = new();
                    // Fills StitchData with the blocks, jumps, counts, color list and extents used
                    // to build the ZHS header and body.
                    StitchData.GetZHSStitchesData(StitchShapeList, this.RealScaleX, this.RealScaleY, this._unitScale, true);

                    ZHSFile zhsFile = new()
                    {
                        bWriteBmp = this.GraphicsData.bWriteZHSBmp
                    };

                    // One record per stitch, jump, long stitch and stop, plus one more; for
                    // example 100 stitches, 5 jumps, 2 long stitches and 3 stops give 111 records.
                    int RecordCount = StitchData.StitchCount + StitchData.JumpCount + StitchData.LongStitchCount + StitchData.StopCount + 1;
                    string HoopNo = this._hoopData[this._currHoopIdx].HoopNo;
                    short HoopWidth = (short)this._hoopData[this._currHoopIdx].Width;
                    short HoopHeight = (short)this._hoopData[this._currHoopIdx].Height;

                    zhsFile.RecordNum = RecordCount;
                    // The stitch count in the header counts normal and long stitches but not jumps
                    // or stops; the example above gives 102.
                    zhsFile.StitchNum = StitchData.StitchCount + StitchData.LongStitchCount;
                    // Formatting with "F0" rounds each extent to the nearest whole number before
                    // parsing, so 12.6 becomes 13 and -3.4 becomes -3.
                    zhsFile.MaxXY = new Point(int.Parse(StitchData.MaxXY.X.ToString("F0")), int.Parse(StitchData.MaxXY.Y.ToString("F0")));
                    zhsFile.MinXY = new Point(int.Parse(StitchData.MinXY.X.ToString("F0")), int.Parse(StitchData.MinXY.Y.ToString("F0")));
                    zhsFile.ColorList = StitchData.ColorList;
                    zhsFile.HoopNo = HoopNo.ToCharArray();
                    zhsFile.HoopWidth = HoopWidth;
                    zhsFile.HoopHeight = HoopHeight;

                    // A false result from WriteFile only shows an error box; the method still goes
                    // on to the success message and then closes the stream.
                    if (!zhsFile.WriteFile(
                        writer,
                        StitchData.BlockList,
                        StitchData.BlockJumpList,
                        clsAppliqueDataList))
                        MessageBox.Show("Write ZHS Error", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }

                // The file stream stays open until this message box is dismissed, and no
                // try/finally closes it if an earlier step throws.
                MessageBox.Show("Add to library successfully!", "Success", MessageBoxButtons.OK, MessageBoxIcon.Information);
                fileStream.Close();
            }
            #endregion

            #region For Shape
            // Perform Add action.
            else
            {
                // Same free-name search as the stitch branch but in myShape with the .shape
                // extension, so tmp0.shape, tmp1.shape and so on.
                string strPath = Application.StartupPath + System.IO.Path.DirectorySeparatorChar + UserDesignFolder + System.IO.Path.DirectorySeparatorChar + myShapeFolder;
                string fullPath = "";
                Directory.CreateDirectory(strPath);

                int tmpIndex;
                for (tmpIndex = 0; ; tmpIndex++)
                {
                    fullPath = strPath + System.IO.Path.DirectorySeparatorChar + "tmp" + tmpIndex + ".shape";
                    if (!File.Exists(fullPath))
                        break;
                }

                // **********************************
                // ** Write SED Format File for Shape**
                // **********************************
                FileStream fileStream = new FileStream(fullPath, FileMode.Create);
                BinaryWriter writer = new BinaryWriter(fileStream);

                //标记头H数码格式
                string strToken = "IXNORIO:shape";
                // BinaryWriter writes the string length-prefixed, so a reader must read it with
                // ReadString before the version that follows.
                writer.Write(strToken);

                //文件头
                writer.Write(this.FileVersion);

                //将核心文件写入文件头
                pShape.WriteFile(writer, this.RealScaleX, this.RealScaleY);

                // Shown after the shape has written itself; an exception from WriteFile leaves the
                // method before this line and before the stream is closed.
                MessageBox.Show("Add to library successfully!", "Success", MessageBoxButtons.OK, MessageBoxIcon.Information);
                fileStream.Close();
            }
            #endregion
        }
        #endregion


        // ============================================= Stitch ============================================= //
        #region - Stitch -
        // ************************* //
        // ** Stitch Build Method ** //
        // ************************* //

        /// <summary>
        /// Build form data to Stitch that are prepared to run.
        /// </summary>
        public void BuildStitch()
        {
            // A selected image is checked by CheckImageColorNum before any building; if that
            // returns false, nothing is built.
            GraphicShape selectedObject = this.GraphicsData.GetSelectedObject();
            if (selectedObject != null && selectedObject.GetType().Name == "shapeImage")
            {
                if (!this.CheckImageColorNum((shapeImage)selectedObject))
                {
                    return;
                }
            }

            Cursor.Current = Cursors.WaitCursor;
            // Builds stitches with the current real scale, unit scale and both motif folders; the
            // wait cursor covers this call and the repaint after it.
            this.GraphicsData.BuildStitch(this._realScaleX, this._realScaleY, this._unitScale, this.MotifFolder, this.myMotifFolder);
            this.Refresh();

            Cursor.Current = Cursors.Default;
        }
        
        /// <summary>
        /// Unlike BuildStitch, this skips the image color-count check and calls the direct build in
        /// GraphicsData.
        /// </summary>
        public void BuildStitchDirectly()
        {
            Cursor.Current = Cursors.WaitCursor;
            this.GraphicsData.BuildStitchDirectly(this._realScaleX, this._realScaleY, this._unitScale, this.MotifFolder, this.myMotifFolder);
            this.Refresh();

            Cursor.Current = Cursors.Default;
        }
        /// <summary>
        /// Delegates to GraphicsData and repaints so the result is visible at once.
        /// </summary>
        public void Applique()
        {
            this.GraphicsData.Applique();
            this.Refresh();
        }



        /// <summary>
        /// Simulation or Real to print out the Stitches.
        /// </summary>
        public bool RunStitches()
        {
            // The simulation bitmap is dropped first so the normal repaint shows the editing view,
            // whether running is being turned on or off.
            if (this.picWorkArea.Image != null)
            {
                this.picWorkArea.Image.Dispose();
                this.picWorkArea.Image = null;
            }

            // Each call flips the running state: the first call starts production mode, the next
            // one stops it.
            this._runStitch = !this._runStitch;
            // The mode is set to production here whichever way the toggle went.
            this._runType = 1; // 0:Simulator Mode 1:Production Mode

            // -Set DrawTool to the Pointer mode.
            this.ActiveTool = DrawToolType.Pointer;

            this.Refresh();

            if (this._runStitch)
            {
                // Running only stays on when GetStitchesData succeeds; otherwise both flags are
                // cleared, so the return value shows whether playback actually started.
                if (this.GetStitchesData())
                {
                    // Set into the first segement or Idx equal to "0"
                    this.GraphicsData.StitchesData.StitchIdx = 0;                    
                    // The index is set to 0 here, while RunFirstStitch and RunPreviousStitch never
                    // go below 1.
                    this._runAuto = true;
                }
                else
                {
                    this._runStitch = false;
                    this._runAuto = false;
                }
            }

            return this._runStitch;
        }


        /// <summary>
        /// Preparation for printing.
        /// </summary>
        public bool GetStitchesData()
        {
            // The print position and color counter restart from zero before the stitch data is
            // rebuilt, so a new run never resumes from an old position.
            this._printDataIdx = 0;
            this._printColorCount = 0;

            // _runStitch is passed through, so GraphicsData receives the same running flag that
            // RunStitches has just set.
            return this.GraphicsData.GetStitchesData(this._realScaleX, this._realScaleY, this._unitScale, this._runStitch);
        }

        /// <summary>
        /// Initialize the printer action.
        /// </summary>
        public void InitPrinter()
        {
            // Resets the same two counters as GetStitchesData but without rebuilding the stitch
            // data.
            this._printDataIdx = 0;
            this._printColorCount = 0;
        }
                
        /// <summary>
        /// Clear Created Stitches
        /// </summary>
        public void ClearStitchesData()
        {
            // Delegates to GraphicsData; picWorkArea is not repainted here.
            this.GraphicsData.ClearStitchesData();
        }
        #endregion


        // ************************************ //
        // ** Stitch Simulation Run Methods ** //
        // ************************************ //
        #region - Stitch Simulation Run Methods -

        /// <summary>
        /// Run Stitches stepping from the first segment.
        /// </summary>
        public bool RunFirstStitch()
        {
            // Step methods keep StitchIdx within 1 to TotalStitchCount; this jumps to the lower
            // end.
            this.GraphicsData.StitchesData.StitchIdx = 1;

            return this.DrawStitches();
        }

        /// <summary>
        /// Run Stitches stepping from the last segment.
        /// </summary>
        public bool RunLastStitch()
        {
            // Jumps to the end; DrawStitches then returns false and clears automatic running
            // because the last stitch is reached.
            this.GraphicsData.StitchesData.StitchIdx = this.GraphicsData.StitchesData.TotalStitchCount;

            return this.DrawStitches();
        }

        /// <summary>
        /// Run Stitches stepping on forward direction with the idx of stitch stepping.
        /// </summary>
        public bool RunNextStitch()
        {
            // Moves forward by _stepNum but never past the total: at index 95 with step 10 and 100
            // stitches the index becomes 100, not 105.
            if (this.GraphicsData.StitchesData.StitchIdx + this._stepNum < this.GraphicsData.StitchesData.TotalStitchCount)
            {
                this.GraphicsData.StitchesData.StitchIdx += this._stepNum;
            }
            else
            {
                this.GraphicsData.StitchesData.StitchIdx = this.GraphicsData.StitchesData.TotalStitchCount;                
            }

            return this.DrawStitches();
        }

        /// <summary>
        /// Run Stitches stepping on reverse direction with the idx of stitch stepping.
        /// </summary>
        public bool RunPreviousStitch()
        {
            // Moves back by _stepNum but not below 1: index 15 with step 10 goes to 5, while index
            // 11 or 8 with step 10 goes to 1.
            if (this.GraphicsData.StitchesData.StitchIdx - this._stepNum > 1)
            {
                this.GraphicsData.StitchesData.StitchIdx -= this._stepNum;
            }
            else
            {
                this.GraphicsData.StitchesData.StitchIdx = 1;
            }

            return this.DrawStitches();
        }

        /// <summary>
        /// Run block-wise stitches on forward direction.
        /// </summary>
        /// <returns></returns>
        public bool RunNextBlockStitch()
        {
            // OldStitchCount is the running sum of block sizes, that is, the last stitch index of
            // each block in turn.
            int OldStitchCount = 0, CurrentStitchCount = 0;

            for (int i = 0; i < this.GraphicsData.StitchesData.BlockList.Count; i++)
            {
                CurrentStitchCount = this.GraphicsData.StitchesData.BlockList[i].TotalStitchCount;
                OldStitchCount += CurrentStitchCount;

                // Find the first difference one step for stitch count.
                if (OldStitchCount + 1 > this.GraphicsData.StitchesData.StitchIdx)
                    if (OldStitchCount < this.GraphicsData.StitchesData.TotalStitchCount)
                    {
                        this.GraphicsData.StitchesData.StitchIdx = OldStitchCount + 1;
                        break;
                    }
                    else
                    {
                        // When the block end is not below the total, the index stops at that end,
                        // which is the last stitch, instead of going one past it.
                        this.GraphicsData.StitchesData.StitchIdx = OldStitchCount;
                        break;
                    }
            }

            // If no block matches, for example when the index is already beyond the summed block
            // sizes, the index is left as it was and the current state is simply redrawn.
            return this.DrawStitches();
        }

        /// <summary>
        /// Run block-wise stitches on reverse direction.
        /// </summary>
        /// <returns></returns>
        public bool RunPreviousBlockStitch()
        {
            // OldStitchCount is the end of the previous block and TempStitchCount the end of the
            // current one, so each pass tests whether the index lies in (Old, Temp].
            int OldStitchCount = 0, CurrentStitchCount = 0, TempStitchCount = 0;

            for (int i = 0; i < this.GraphicsData.StitchesData.BlockList.Count; i++)
            {
                CurrentStitchCount = this.GraphicsData.StitchesData.BlockList[i].TotalStitchCount;
                TempStitchCount += CurrentStitchCount;

                // Find the first difference one step for stitch count.
                if (OldStitchCount < this.GraphicsData.StitchesData.StitchIdx && TempStitchCount >= this.GraphicsData.StitchesData.StitchIdx)
                    if (OldStitchCount > 0)
                    {
                        this.GraphicsData.StitchesData.StitchIdx = OldStitchCount - 1;
                        break;
                    }
                    else
                    {
                        this.GraphicsData.StitchesData.StitchIdx = 1;
                        break;
                    }

                // Advanced only after the test, so the next block's range starts where this one
                // ended.
                OldStitchCount = TempStitchCount;
            }

            return this.DrawStitches();
        }
        #endregion

        /// <summary>
        /// Draw Stitches to simulate.
        /// </summary>
        public bool DrawStitches()
        {
            // The cursor is reset at the start because the step methods can be reached right after
            // a wait cursor was set.
            Cursor.Current = Cursors.Default;

            if (this.picWorkArea.Image != null)
            {
                this.picWorkArea.Image.Dispose();     // 消除画图区画图对象
                this.picWorkArea.Image = null;

                // A full garbage collection is forced after freeing the old image only when the
                // zoom scale is above 3.
                if (this._zoomScale > 3)
                    System.GC.Collect();
            }

            // A new bitmap the size of picWorkArea is drawn on each call; it becomes the control's
            // image and is disposed on the next call or when running stops.
            Bitmap objBitmap = new Bitmap(this.picWorkArea.Width, this.picWorkArea.Height);
            Graphics objGraph = Graphics.FromImage(objBitmap);
            objGraph.Clear(this.picWorkArea.BackColor);

            // Draw order matters: hoop first, then background, then stitches, so each later layer
            // paints over the earlier ones.
            if (this._hoopVisible)
                this.DrawHoop(objGraph, this._zoomScale, this._pan);

            // 繪製背景圖
            this.DrawBackground(objGraph);

            PointF pPoint = new PointF(0, 0);

            // Draw fills pPoint with the current needle position when it returns true; otherwise
            // _stitchPoint keeps its previous value.
            if (this.GraphicsData.StitchesData.Draw(objGraph, this._zoomScale, this._pan, this._realScaleX, this._realScaleY, this._showNeedle, ref pPoint))
            {
                // Converts the drawn position back by the real and unit scales and multiplies by
                // 0.1; for example X 200 with real scale 2 and unit scale 10 gives 200 / 2 / 10 *
                // 0.1 = 1.
                this._stitchPoint.X = (pPoint.X / this._realScaleX) / this._unitScale * 0.1f;
                this._stitchPoint.Y = (pPoint.Y / this._realScaleY) / this._unitScale * 0.1f;
            }
            objGraph.Dispose();
            
            this.picWorkArea.Image = objBitmap;

            // Reaching the total stops automatic playback and returns false, which tells callers
            // that the end has been reached.
            if (this.GraphicsData.StitchesData.StitchIdx >= this.GraphicsData.StitchesData.TotalStitchCount)
            {
                this.bRunAuto = false;
                return false;
            }
            else
                return true;
        }

        /// <summary>
        /// Hide / show needle down mark
        /// </summary>
        public void SwitchStitchNeedle()
        {
            // While running, the needle mark is redrawn in the simulation bitmap; otherwise the
            // flag is passed to the shapes and the normal view is repainted.
            this._showNeedle = !this._showNeedle;

            if (this.bRunStitch)
                this.DrawStitches();
            else
            {
                this.GraphicsData.SetStitchNeedleVisible(this._showNeedle);
                this.Refresh();
            }
        }

        /// <summary>
        /// Set Stitch Object Mark Data
        /// </summary>
        public void SetStitchMark()
        {
            // Returns a stitch object only when the current state allows marking; null leads to
            // the information message.
            shapeStitch selectStitch = this.GraphicsData.IsOneStitchObjectForMarking();
            if (selectStitch != null)
            {
                frmSetStitchMark frmMark = new(this, selectStitch);
                // Changes apply only when the dialog returns OK and produced at least one new
                // stitch; the form is disposed either way.
                if (frmMark.ShowDialog() == DialogResult.OK && frmMark.NewStitchList.Count > 0)
                {
                    this.GraphicsData.SetStitchMark(selectStitch, frmMark.NewStitchList, frmMark.MarkDataList,
                        frmMark.MarkLength);
                    this.Refresh();
                }
                frmMark.Dispose();
            }
            else
                MessageBox.Show("There is no Stitch can set Mark !", "Marking", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Set Stitch Thread Color
        /// </summary>
        public void SetStitchThread()
        {
            // Asks first with true and, if that list is empty, again with false, so the dialog
            // still opens with the other list.
            List<shapeStitch> StitchOrderList = this.GraphicsData.GetStitchOrderList(true);

            if (StitchOrderList.Count == 0)
                StitchOrderList = this.GraphicsData.GetStitchOrderList(false);

            // With both lists empty, nothing happens and no message is shown.
            if (StitchOrderList.Count > 0)
            {
                Cursor.Current = Cursors.WaitCursor;

                List<int> NumList = new List<int>();
                foreach (shapeStitch ss in StitchOrderList)
                {
                    PointF pp = new PointF();
                    PointF iip = new PointF();
                    // A ZHS record block is built for each object only to read its stitch count;
                    // pp and iip are scratch values, and each block is disposed right after.
                    clsStitchBlock block = ss.GetZHSStitchRecordData(this._realScaleX, this._realScaleY, this._unitScale, ref pp, ref iip, false);
                    NumList.Add(block.TotalStitchCount);
                    block.Dispose();
                }

                // 清除Cursor.Current
                Cursor.Current = Cursors.Arrow;

                // The dialog receives the objects and their counts in the same order, so
                // NumList[i] belongs to StitchOrderList[i].
                frmSetStitchThread frmThread = new(StitchOrderList, NumList);

                if (frmThread.ShowDialog() == DialogResult.OK)
                {
                    // The change flag is set only on OK, so AbortCurrentData will ask about saving
                    // after thread colors have changed.
                    this.GraphicsData.DataIsChanged = true;
                    this.Refresh();
                }
                frmThread.Dispose();
            }
        }

        /// <summary>
        /// Set Stitch Order
        /// </summary>
        public void SetStitchOrder()
        {
            // Unlike SetStitchThread, this uses only the list returned for false and does nothing
            // when it is empty.
            List<shapeStitch> fillStitchList = this.GraphicsData.GetStitchOrderList(false);

            if (fillStitchList.Count > 0)
            {
                // The dialog gets this work area; its result is not checked, and the order
                // selection is cleared with an empty list once it closes.
                frmSetStitchOrder curFrom = new frmSetStitchOrder(fillStitchList, this);
                curFrom.ShowDialog();
                curFrom.Dispose();
                this.GraphicsData.SetOrderSelectedStitches(new List<int>());
                this.Refresh();
            }
        }

        /// <summary>
        /// Set Stitch order.
        /// </summary>
        /// <param name="StitchShapeList"></param>
        internal void OrderStitches(List<shapeStitch> StitchShapeList)
        {
            // Hands the new order to GraphicsData and repaints so the new order shows at once.
            this.GraphicsData.SetStitchesOrder(StitchShapeList);
            this.Refresh();
        }

        /// <summary>
        /// Passes the IDs to GraphicsData and repaints so the selection shows; an empty list is
        /// what SetStitchOrder sends when the order dialog closes.
        /// </summary>
        internal void SetOrderSelectedStitches(List<int> StitchIDList)
        {
            this.GraphicsData.SetOrderSelectedStitches(StitchIDList);
            this.Refresh();
        }

        /// <summary>
        /// 設定繡線起始和終止位置
        /// </summary>
        public bool SetStitchStartEnd()
        {            
            // Check if one or more stitch objects can be set start/end.
            List<shapeStitch> StitchShapeList = this.GraphicsData.GetStitchObjectForEditing();

            // Returns false when no object is editable or several are, and true for a single
            // object even when InitStitchSetSE fails and the tool stays unchanged.
            if (StitchShapeList.Count > 0)
            {
                // Several objects are edited in a dialog instead of on the canvas; the tool goes
                // back to Pointer whatever the dialog result.
                if (StitchShapeList.Count > 1)
                {
                    frmSetStartEnd frmSE = new frmSetStartEnd(StitchShapeList);

                    if (frmSE.ShowDialog() == DialogResult.OK)
                    {
                        this.GraphicsData.DataIsChanged = true;
                        this.Refresh();
                    }
                    frmSE.Dispose();
                    this._activeTool = DrawToolType.Pointer;

                    return false;
                }

                // 起始 stitch 控制點設定
                // Init the manipulation data.
                if (this.InitStitchSetSE(StitchShapeList[0]))
                {
                    this._stitchStartPt = this._selectedStitch.GetFirstPoint(true);
                    this._stitchEndPt = this._selectedStitch.GetLastPoint(true);
                    this._activeTool = DrawToolType.StartEnd;
                    this.Refresh();
                }

                return true;     
            }

            return false;        
        }

        /// <summary>
        /// Create data for changing Start/End of patternshape            
        /// </summary>        
        private bool InitStitchSetSE(shapeStitch stitchObj)
        {
            bool bField = false;

            try
            {
                // Sets up the state the StartEnd tool reads: the chosen stitch, its current start
                // and end points, its edge outline and the interpolator over that outline.
                this._selectedStitch = stitchObj;

                this._stitchStartPt = this._selectedStitch.GetFirstPoint(true);
                this._stitchEndPt = this._selectedStitch.GetLastPoint(true);

                // Fails when the object has no edge or GetEdgePath throws, in which case it shows
                // its own error message.
                if (this.GetEdgePath())
                {
                    this._outlineInter = new PicStitch.OutlineInterpolation(this._pathType, this._edgeList.ToArray());
                    bField = true;
                }

            }
            catch
            {

            }

            // On failure all start/end state is cleared so the later methods do not act on a
            // half-prepared stitch; SetStitchNewStartEnd sees the null _selectedStitch and returns
            // early.
            if (!bField)
            {
                this._selectedStitch = null;
                this._edgeList.Clear();
                this._needleList.Clear();
                this._startPointList.Clear();
                this._endPointList.Clear();

                if (this._outlineInter != null)
                    this._outlineInter.Dispose();
            }

            return bField;
        }

        /// <summary>
        /// Get Edge path data for changing Start/End of patternshape            
        /// </summary>        
        private bool GetEdgePath()
        {
            bool bYes = false;

            try
            {
                // 作業坐標
                this._edgeList.Clear();

                // Edge Reset
                if (this._selectedStitch.EdgeList.Count > 0)
                {
                    // Only the first edge of the stitch object is used; any further edges are
                    // ignored when placing start and end points.
                    this._pathType = this._selectedStitch.EdgeList[0].PathType;
                    List<PointF> PointList = this._selectedStitch.EdgeList[0].PointList;

                    for (int j = 0; j < PointList.Count; j++)
                    {
                        // 會影響aEdgeList值
                        PointF pPoint = this._selectedStitch.Transform(PointList[j]);
                        this._edgeList.Add(pPoint);
                    }

                    //寫入需要的DrawTool參數
                    float fLength = 20 * this._realScaleX;
                    if (this._selectedStitch.LSPara.LineStitchType == CommonLib.ZH_StitchGlobal.LineStitchOptionType.Stitch)
                        fLength = (float)(this._selectedStitch.LSPara.LineStitchLength * this._realScaleX);

                    this._needleList.Clear();
                    // The needle positions along the edge are rebuilt at that spacing and later
                    // passed to SetStartEndPointList.
                    this._needleList = clsFunction.funRunningPath(fLength, this._edgeList.ToArray());
                    bYes = true;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Exception:" + ex.Message, "SetEdgePath Error");
            }

            return bYes;
        }

        /// <summary>
        /// Offer Outline Point for setting Start/End.
        /// </summary>
        /// <param name="Pt"></param>
        internal PointF GetOulinesPoint(PointF Pt, ref int PointIdx, ref float t)
        {
            PointF Result = new PointF();
            // When no outline point is found, the input point itself is returned with index -1 and
            // t 0, and callers can tell this case by the index.
            if (!this._outlineInter.GetOulinesPoint(Pt, ref PointIdx, ref t, ref Result))
            {
                PointIdx = -1;
                t = 0;
                Result = Pt;
            }

            return Result;
        }

        /// <summary>
        /// To get current start/end point for setting Start/End.
        /// </summary>
        internal void GetStartEnd(ref PointF StartPt, ref PointF EndPt)
        {
            // New PointF copies are handed back through the ref parameters.
            StartPt = new PointF(this._stitchStartPt.X, this._stitchStartPt.Y);
            EndPt = new PointF(this._stitchEndPt.X, this._stitchEndPt.Y);
        }

        /// <summary>
        /// Set new Start/End Points.
        /// </summary>        
        internal void SetStartEnd(PointF StartPt, PointF EndPt, int StartIdx, int EndIdx, float t)
        {
            // Only StitchDesigner and FontPatternDesigner handle a new start/end; for any other
            // app type the call does nothing. The index and t values are used only by the pattern
            // path.
            if (this._appName == AppType.StitchDesigner)
                this.SetStitchNewStartEnd(StartPt, EndPt);
            else if (this._appName == AppType.FontPatternDesigner)
                this.SetPatternBlockNewStartEnd(StartPt, EndPt, StartIdx, EndIdx, t);
        }

        /// <summary>
        /// Set new Start/End Points for stitch.
        /// </summary>
        /// <param name="StartPt"></param>
        /// <param name="EndPt"></param>
        private void SetStitchNewStartEnd(PointF StartPt, PointF EndPt)
        {
            if (this._selectedStitch == null)
                return;

            try
            {
                // 設定現在起始位置
                this._stitchStartPt = new PointF(StartPt.X, StartPt.Y);
                this._stitchEndPt = new PointF(EndPt.X, EndPt.Y);

                // The new points are mapped back with ReTransform so they can be compared with
                // AlgStartPt and AlgEndPt, which are in that same space.
                PointF PtS = this._selectedStitch.ReTransform(this._stitchStartPt);  // 算法坐標
                PointF PtE = this._selectedStitch.ReTransform(this._stitchEndPt);    // 算法坐標

                // Get the curr Start/End Points
                PointF oldStartPoint = this._selectedStitch.AlgStartPt;
                PointF oldEndPoint = this._selectedStitch.AlgEndPt;

                // setup new start/end PointList                
                bool bNewStart = false, bNewEnd = false;

                // A point counts as moved only if X or Y differs by more than 0.001; smaller
                // changes are treated as the same point.
                if (Math.Abs(oldStartPoint.X - PtS.X) > 0.001 || Math.Abs(oldStartPoint.Y - PtS.Y) > 0.001)
                    bNewStart = true;

                if (Math.Abs(oldEndPoint.X - PtE.X) > 0.001 || Math.Abs(oldEndPoint.Y - PtE.Y) > 0.001)
                    bNewEnd = true;

                if (bNewStart)
                {
                    // Builds the new start segment from the work-space point and the edge and
                    // needle lists prepared by GetEdgePath.
                    this.SetStartEndPointList(this._selectedStitch, StartPt, true, this._edgeList, this._needleList);
                }
                else
                    this._startPointList.Clear();

                if (bNewEnd)
                {
                    this.SetStartEndPointList(this._selectedStitch, EndPt, false, this._edgeList, this._needleList);
                }
                else
                    this._endPointList.Clear();

                // Setup new start/end PointList
                this._selectedStitch.SetPointListWithStartEnd(this._startPointList, this._endPointList);
            }
            catch (Exception ex)
            {
                // Errors show a message; the start and end marks have already been updated at that
                // point.
                MessageBox.Show("Exception:" + ex.Message, "SetStitchStartEnd Error");
            }
        }
        #endregion
    }
}
