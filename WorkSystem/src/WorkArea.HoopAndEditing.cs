/*
 * Handles the hoop, fabric, context menus and object editing for WorkArea, and draws the
 * horizontal ruler. The hoop is kept as a rectangle centred on the origin, scaled by
 * _realScaleX/_realScaleY. GetDrawRange and DrawRulerX both depend on that layout. Most editing
 * methods pass the work to GraphicsData, then call UpdateRelatedData and Refresh when it reports a
 * change. FontDesigner and FontPatternDesigner add steps to rebuild font blocks, outlines or
 * pattern order after a change. The popup-menu methods pick one menu per AppName and set which
 * items show or are enabled from the current selection.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows.Forms;

namespace WorkSystem
{
	public partial class WorkArea : UserControl
	{
		/// <summary>
		/// Get the drawing range
		/// </summary>
		/// <param name="MinX"></param>
		/// <param name="MinY"></param>
		/// <param name="MaxX"></param>
		/// <param name="MaxY"></param>
		public void GetDrawRange(out float MinX, out float MinY, out float MaxX, out float MaxY)
		{
			// The hoop rectangle is centred on the origin, so half its width and height give the
			// starting bounds. For example, a 400-wide hoop gives MinX -200 and MaxX 200.
			MinX = (-_hoopRectangle.Width / 2);
			MinY = (-_hoopRectangle.Height / 2);
			MaxX = (_hoopRectangle.Width / 2);
			MaxY = (_hoopRectangle.Height / 2);
			// The range is widened only when there are design or stitch layers. Each side moves
			// outward only if the data goes past the hoop on that side. For example, data at X
			// -250 with width 100 sets MinX to -250, but its right edge of -150 leaves MaxX at
			// 200.
			if (GraphicsData.DesignLayerCount > 0 || GraphicsData.StitchLayerCount > 0)
			{
				// This is called before DataRectangle is read, so the four comparisons below use
				// the rectangle as it stands after this call.
				GraphicsData.SetDataRectangle();
				if (GraphicsData.DataRectangle.X < MinX)
				{
					MinX = GraphicsData.DataRectangle.X;
				}
				if (GraphicsData.DataRectangle.Y < MinY)
				{
					MinY = GraphicsData.DataRectangle.Y;
				}
				if ((GraphicsData.DataRectangle.X + GraphicsData.DataRectangle.Width) > MaxX)
				{
					MaxX = (GraphicsData.DataRectangle.X + GraphicsData.DataRectangle.Width);
				}
				if ((GraphicsData.DataRectangle.Y + GraphicsData.DataRectangle.Height) > MaxY)
				{
					MaxY = (GraphicsData.DataRectangle.Y + GraphicsData.DataRectangle.Height);
				}
			}
		}

	#region Hoop

		/// <summary>
		/// Initialize hoop data
		/// </summary>
		private void InitHoopData()
		{
			// Builds the fixed list of six hoop presets. SetHoopSize(int) and InitHoopList both
			// rely on this list order. Each name takes the width and height times 0.1 with no
			// decimals, so 1100 x 1700 becomes "Hoop-110x170 mm".
			clsHoopData td;

			_hoopData = new List<clsHoopData>();
			td = new clsHoopData();
			td.Width = (400);
			td.Height = (400);
			td.Name = "Hoop-" + (td.Width * 0.1).ToString("0") + "x" + (td.Height * 0.1).ToString("0") + " mm";
			_hoopData.Add(td);
			td = new clsHoopData();
			td.Width = (500);
			td.Height = (700);
			td.Name = "Hoop-" + (td.Width * 0.1).ToString("0") + "x" + (td.Height * 0.1).ToString("0") + " mm";
			_hoopData.Add(td);
			td = new clsHoopData();
			td.Width = (1000);
			td.Height = (1000);
			td.Name = "Hoop-" + (td.Width * 0.1).ToString("0") + "x" + (td.Height * 0.1).ToString("0") + " mm";
			_hoopData.Add(td);
			td = new clsHoopData();
			td.Width = (1100);
			td.Height = (1700);
			td.Name = "Hoop-" + (td.Width * 0.1).ToString("0") + "x" + (td.Height * 0.1).ToString("0") + " mm";
			_hoopData.Add(td);
			td = new clsHoopData();
			td.Width = (1200);
			td.Height = (1800);
			td.Name = "Hoop-" + (td.Width * 0.1).ToString("0") + "x" + (td.Height * 0.1).ToString("0") + " mm";
			_hoopData.Add(td);
			td = new clsHoopData();
			td.Width = (1600);
			td.Height = (2600);
			td.Name = "Hoop-" + (td.Width * 0.1).ToString("0") + "x" + (td.Height * 0.1).ToString("0") + " mm";
			_hoopData.Add(td);
		}

        /// <summary>
        /// Initialize 
        /// </summary>
        /// <param name="cboList"></param>
        public void InitHoopList(ToolStripComboBox cboList)
        {
            // Names are added in list order, so combo index i matches _hoopData[i], which is what
            // SetHoopSize(int) expects. Items are appended after anything the box already holds,
            // so the indices match only when the box starts empty.
            int i;
            for(i=0; i< _hoopData.Count; i++)
            {
                cboList.Items.Add(_hoopData[i].Name);
            }
        }

        /// <summary>
        /// Select hoop size be index
        /// </summary>
        /// <param name="HoopIdx"></param>
		public void SetHoopSize(int HoopIdx)
		{
			// HoopIdx must be a valid index into _hoopData; otherwise the list indexer throws. The
			// preset size is multiplied by the real scale factors to get drawing units.
			float x, y;

			_currHoopIdx = HoopIdx;
			x = (_hoopData[HoopIdx].Width * _realScaleX);
			y = (_hoopData[HoopIdx].Height * _realScaleY);
			// The rectangle is centred on the origin. GetDrawRange and the QuiltTool branch of
			// DrawRulerX both assume this.
			_hoopRectangle = new RectangleF(-x / 2, -y / 2, x, y);
			// The draw area is resized first, then reference lines are checked against the new
			// hoop, and finally focus returns to the control.
			ResizeDrawArea();
			// check if this is also a reference line
			CheckReferenceLine();
			this.Focus();
		}

		/// <summary>
		/// Select hoop size be width and height
		///note: the unit of Width and Height is cm
		/// </summary>
		/// <param name="Width"></param>
		/// <param name="Height"></param>
		public void SetHoopSize(float Width, float Height)
		{
			float x, y;

			// Multiplying by 10 puts the value in the same units as the _hoopData presets. For
			// example, 40 x 40 becomes 400 x 400, the same size as the first preset. _currHoopIdx
			// is not changed, so it still holds the last preset index.
			x = (Width * 10 * _realScaleX);
			y = (Height * 10 * _realScaleY);
			_hoopRectangle = new RectangleF(-x / 2, -y / 2, x, y);
			ResizeDrawArea();
			// check if this is also a reference line
			CheckReferenceLine();
			this.Focus();
		}

        /// <summary>
        /// Select fabric data
        /// </summary>
        public void SetHoopFabricData()
        {
            // FileIdx -1 means no current fabric file is known. The dialog opens on type 0 and on
            // the last chosen colour index.
            int FileIdx = -1;
            int TypeIdx = 0;
            int ColorIdx = _fabricColorIdx;

            // Any exception from reading the fabric data, the dialog or the redraw is caught and
            // discarded. The caller gets no signal that it happened.
            try
            {
                // Nothing happens at all when FabricFolder is empty.
                if (FabricFolder != "")
                {
                    Cursor.Current = Cursors.WaitCursor;
                    // Repaints before the fabric data is read, while the wait cursor is set.
                    Refresh();

                    CommonLib.FabricTable tbFabric = new CommonLib.FabricTable();
                    tbFabric.ReadFabricData(FabricFolder);
                    if (tbFabric.FabricFileList.Count > 0)
                    {
                        // The type is looked up only when the stored fabric name matches a file.
                        // Otherwise the dialog opens with FileIdx -1 and TypeIdx 0.
                        if (_fabricName != "")
                        {
                            FileIdx = tbFabric.FindFileIndex(_fabricName);
                            if(FileIdx >= 0)
                            TypeIdx = tbFabric.FabricFileList[FileIdx].FindTypeIndex(_fabricTypeNo);
                        }
                        
                        CommonLib.frmFabricData frmDlg = new CommonLib.frmFabricData(tbFabric, FileIdx, TypeIdx, ColorIdx, false);
                        if (frmDlg.ShowDialog() == DialogResult.OK)
                        {
                            // If the dialog returns a file index below zero, the fabric is
                            // cleared: no name, no type, no pattern and white colour.
                            if (frmDlg.FileIdx >= 0)
                            {
                                CommonLib.clsFabricType tmpFabricType = tbFabric.FabricFileList[frmDlg.FileIdx].FabricTypeList[frmDlg.TypeIdx];
                                CommonLib.clsFabricColor tmpFabricColor = tmpFabricType.FabricColorList[frmDlg.ColorId];
                                _fabricName = tbFabric.FabricFileList[frmDlg.FileIdx].FabricName;
                                _fabricTypeNo = tmpFabricType.TypeNo;
                                _fabricColorIdx = frmDlg.ColorId;
                                // Clone gives WorkArea its own Bitmap, separate from tbFabric,
                                // which is disposed below.
                                FabricPattern = (Bitmap)tmpFabricColor.imgPattern.Clone();
                                _fabricColor = Color.FromArgb(tmpFabricColor.R, tmpFabricColor.G, tmpFabricColor.B);
                            }
                            else
                            {
                                // This clears the same fields as ResetHoopFabricData, and also
                                // clears the stored fabric name and type number.
                                _fabricName = "";
                                _fabricTypeNo = "";
                                _fabricColorIdx = 0;
                                if (FabricPattern != null)
                                {
                                    FabricPattern.Dispose();
                                }
                                FabricPattern = null;
                                _fabricColor = Color.White;
                            }
                        }
                        frmDlg.Dispose();
                        tbFabric.Dispose();

                        // Picks how to redraw: the stitch run if one is active, the stitch preview
                        // when PreviewType is 1, otherwise a plain Refresh.
                        if (bRunStitch)
                        {
                            DrawStitches();
                        }
                        else
                        {
                            if (PreviewType == 1)
                            {
                                DrawStitchPreview();
                            }
                            else
                            {
                                Refresh();
                            }
                        }
                    }
                    else
                    {
                        // The English default is replaced only when a language is loaded and
                        // ApplyMessage returns non-empty text for the key.
                        string msg = "The system fabric data file (.ftd) is missing !";
                        if (CommonLib.Settings.curLanguage != null)
                        {
                            string msgName = CommonLib.Settings.curLanguage.ApplyMessage("Msg_FTDMissing");
                            msg = msgName == "" ? msg : msgName;
                        }
                        MessageBox.Show(msg);
                    }
                    tbFabric.Dispose();

                    Cursor.Current = Cursors.Arrow;
                }
            }
            catch { }
        }

        /// <summary>
        /// Reset Fabric Data
        /// </summary>
        private void ResetHoopFabricData()
        {
            // The old pattern bitmap is disposed before the reference is dropped. _fabricName and
            // _fabricTypeNo are left as they are.
            _fabricColorIdx = 0;
            if (FabricPattern != null)
            {
                FabricPattern.Dispose();
            }
            FabricPattern = null;
            _fabricColor = Color.White;
        }

        /// <summary>
        /// Set hoop color
        /// </summary>
        /// <param name="hoopColor"></param>
        public void SetHoopColor(Color hoopColor)
        {
            // Overwrites the same field the fabric dialog sets. There is no repaint here, so the
            // caller must refresh to see the change.
            _fabricColor = hoopColor;
        }

    #endregion // Hoop

    #region "Popup menu"

        /// <summary>
        /// With bSet true, attaches the menu that matches AppName; an app type not listed leaves no
        /// context menu. With bSet false, detaches the context menu and hides the five menus named
        /// below.
        /// </summary>
        public void SetPopupMenu(bool bSet)
        {
			ContextMenuStrip _menu;
			if (bSet)
			{
				switch (AppName)
				{
					case AppType.EZDesign:
						_menu = PopupMenu_EZDesign;
						break;

					case AppType.FontDesigner:
						_menu = PopupMenu_FontDesigner;
						break;

					case AppType.MotifDesigner:
						_menu = PopupMenu_MotifDesigner;
						break;

					case AppType.MarkDesigner:
						_menu = PopupMenu_MarkDesigner;
						break;

					case AppType.FontPatternDesigner:
						_menu = PopupMenu_FontPatternDesigner;
						break;

					case AppType.QuiltTool:
						_menu = PopupMenu_QuiltTool;
						break;

					case AppType.BlockDesigner:
						_menu = PopupMenu_BlockDesigner;
						break;

					default:
						_menu = null;
						break;
				}
				ContextMenuStrip = _menu;
			}
			else
			{
				ContextMenuStrip = null;
				PopupMenu_EZDesign.Visible = false;
				PopupMenu_FontDesigner.Visible = false;
				PopupMenu_MotifDesigner.Visible = false;
				PopupMenu_MarkDesigner.Visible = false;
				PopupMenu_FontPatternDesigner.Visible = false;
			}
        }

        public void ShowPopupMenu(bool bShow)
        {
			// Shows or hides the menu for the current app and updates its item states through the
			// matching SetPopupMenuStatus method. An app type not listed here only gets the
			// Refresh.
			switch (AppName)
			{
				case AppType.EZDesign:
					PopupMenu_EZDesign.Visible = bShow;
					SetPopupMenuStatus();
					break;

				case AppType.FontDesigner:
					PopupMenu_FontDesigner.Visible = bShow;
					SetPopupMenuStatus_FontDesigner();
					break;

				case AppType.MotifDesigner:
					PopupMenu_MotifDesigner.Visible = bShow;
					SetPopupMenuStatus_MotifDesigner();
					break;

				case AppType.MarkDesigner:
					PopupMenu_MarkDesigner.Visible = bShow;
					SetPopupMenuStatus_MarkDesigner();
					break;

				case AppType.FontPatternDesigner:
					PopupMenu_FontPatternDesigner.Visible = bShow;
					SetPopupMenuStatus_FontPatternDesigner();
					break;

				case AppType.QuiltTool:
					PopupMenu_QuiltTool.Visible = bShow;
					SetPopupMenuStatus_QuiltTool();
					break;
				case AppType.BlockDesigner:
					PopupMenu_BlockDesigner.Visible = bShow;
					SetPopupMenuStatus_BlockDesigner();
					break;
			}
            Refresh();
        }

        private void SetPopupMenuStatus()
        {
            // These values are read once and reused below. CanEditObject writes _selPointIdx
            // through ref and CanCloseObject writes _objectIsClosed through out, so building the
            // menu also updates those fields.
            int selCnt = GraphicsData.SelectionCount;
            int lockCnt = GraphicsData.LockedCount;
            GraphicShape shapeObj = GraphicsData.GetSelectedObject();
            bool bSelObject = (selCnt > 0 ? true : false);
            bool bEditingMode = false;
            bool isNotLocked = GraphicsData.IsSelectObjectNotLocked();
            bool bCanEditPoint = GraphicsData.CanEditObject(ref bEditingMode, ref _selPointIdx);
            bool bObjectIsClosed = GraphicsData.CanCloseObject(out _objectIsClosed);
            bool bTextObject = GraphicsData.IsTextObject();
            bool bImageObject = GraphicsData.IsImageObject();
            bool bStitchObject = GraphicsData.IsStitchObject();

            PopupMenu_Cut.Enabled = bSelObject;
            PopupMenu_Copy.Enabled = bSelObject;
            PopupMenu_Paste.Enabled = IsPasteEnabled();
            // With XOR, the separator shows when exactly one of "can edit points" and "in edit
            // mode" is true, or when the object can be closed. Both true with the object not
            // closable hides it. The separator pass at the end may still override this.
            PopupMenu_Separator1.Visible = ((bCanEditPoint ^ bEditingMode) || bObjectIsClosed);

			// Point menu
			PopupMenu_EditPoint.Visible = bCanEditPoint; 
			PopupMenu_AddPoint.Visible = CanAddPoint;
			PopupMenu_DeletePoint.Visible = bEditingMode;
			// In point-editing mode the clipboard items are hidden. Delete Point is enabled only
			// when a point index is selected, meaning _selPointIdx is 0 or more.
			if (bCanEditPoint && bEditingMode)
            {
                PopupMenu_EditPoint.Visible = false;
                PopupMenu_DeletePoint.Enabled = (_selPointIdx >= 0);
                PopupMenu_Cut.Visible = false;
                PopupMenu_Copy.Visible = false;
                PopupMenu_Paste.Visible = false;
            }
            else // when it is editing, don't need build stitch,cut,copy,paste menu
            {
                PopupMenu_Cut.Visible = true;
                PopupMenu_Copy.Visible = true;
                PopupMenu_Paste.Visible = true;
            }

            GraphicShape str;
            // Edit Text is shown only when IsOneTextDesignObject returns a shape.
            bool bText = GraphicsData.IsOneTextDesignObject(out str) == null ? false : true;
            PopupMenu_EditText.Visible = bText;

            bool bContain = GraphicsData.ContainGroupObject();
            // Grouping is allowed only for a non-image, non-text selection where either at most
            // one object is selected or no selected object is a group. Group and Ungroup are then
            // judged separately.
            PopupMenu_GroupObject.Enabled = bSelObject && (!bImageObject) && (!bTextObject) && ((selCnt <= 1) || !bContain);
            if (PopupMenu_GroupObject.Enabled) 
            {
                PopupMenu_Group.Enabled  = GraphicsData.AreSameKindObjects();
                PopupMenu_UnGroup.Enabled = GraphicsData.IsGroupObject() == null ? false : true;
            }
            else
            {
                PopupMenu_Group.Enabled = false;
                PopupMenu_UnGroup.Enabled = false; 
            }
            PopupMenu_Order.Visible = bSelObject && (!bStitchObject);
            // Align appears only for two or more selected objects, which matches the early return
            // in AlignObject.
            if (selCnt >= 2)
            {
                PopupMenu_Align.Visible = true;
            }
            else
            {
                PopupMenu_Align.Visible = false;
            }
			PopupMenu_Property.Visible = bSelObject && (!bTextObject);
			PopupMenu_BuildStitch.Enabled = GraphicsData.CanBuildStitch();

			// hide robundant separator in popupmenu
			if(ContextMenuStrip!=null)
			{
				// Walks the items in order. Each separator is shown only if at least one visible
				// non-separator item comes after the previous separator. For example, [Cut hidden,
				// Sep, Edit visible, Sep] hides the first separator and shows the second.
				// Separators are recognised by comparing type names.
				bool bExistMenu = false;
				for (int i = 0; i < this.ContextMenuStrip.Items.Count; i++)
				{
					if (this.ContextMenuStrip.Items[i].GetType().Name != typeof(ToolStripSeparator).Name)
					{
						if (this.ContextMenuStrip.Items[i].Visible)
							bExistMenu = true;
					}
					else // separator
					{
						this.ContextMenuStrip.Items[i].Visible = bExistMenu; // show/hide separator
						bExistMenu = false;
					}
				}
			}
        }

        #endregion // Popup menu

        #region Point editing

        /// <summary>
        /// Add a new point where the popup menu action
        /// </summary>
        public void AddPoint()
        {
            // Adds the point at PointForAddIn. Follow-up work runs only if NewPoint reports
            // success. FontDesigner also rebuilds its font line data for the current letter.
            if (GraphicsData.NewPoint(PointForAddIn))
            {
                if (_appName == AppType.FontDesigner)
                {
                    GraphicsData.UpdateFontLinesData(_fontLetterID);
                }
                UpdateRelatedData();
                Refresh();
            }
        }

        /// <summary>
        /// Delete a point
        /// </summary>
        public void DeletePoint()
        {
            // Deletes the point at _selPointIdx, which SetPopupMenuStatus or DeleteSelection sets.
            // After a successful delete the index is reset to -1, meaning no point is selected.
            if (GraphicsData.DeletePoint(_selPointIdx))
            {
                if (_appName == AppType.FontDesigner)
                {
                    GraphicsData.UpdateFontLinesData(_fontLetterID);
                }
                _selPointIdx = -1;
                UpdateRelatedData();
                Refresh();
            }
        }

        public void DeletePointList()
        {
            // Removes the indices in DeleteIdxList and rebuilds the point data. No repaint is done
            // here.
            if (GraphicsData.DeletePointList(DeleteIdxList))
            {
				BuildPointsData();
            }
        }

        /// <summary>
        /// Acts only on a selected shapeStitch that has at least one edited index. The menu item's
        /// Name decides whether the code becomes Stitch or Jump; any other item leaves it Unknown
        /// and nothing changes.
        /// </summary>
        private void ChangePtCodeType(ToolStripMenuItem menuItem)
        {
            GraphicShape shapeObj = GraphicsData.GetSelectedObject();
            if (shapeObj.GetType().Name == "shapeStitch" && EditIdxList.Count > 0)
            {
                shapeStitch shapeSti = (shapeStitch)shapeObj;
                CommonLib.CodeTypes code = CommonLib.CodeTypes.Unknown;
                if (menuItem.Name == "PopupMenu_ChangeToStitch") code = CommonLib.CodeTypes.Stitch;
                else if (menuItem.Name == "PopupMenu_ChangeToJump") code = CommonLib.CodeTypes.Jump;
                if (code != CommonLib.CodeTypes.Unknown)
                {
                    // The code changed is the one after the first edited index. For example,
                    // EditIdxList[0] = 3 changes CodeList[4]. The bounds check skips the change
                    // when that index does not exist.
                    int idx = EditIdxList[0] + 1;
                    if (idx < shapeSti.CodeList.Count)
                    {
                        int tmpID = GraphicsData.GetNewUndoID();
                        // A clone is saved in UndoObj before the code is changed, so the undo
                        // entry holds the earlier state under the new undo ID.
                        shapeSti.UndoObj = shapeSti.Clone();
                        shapeSti.CodeList[idx] = code;
                        GraphicsData.AddToUndoBuffer(shapeSti, OPType.Update, tmpID);
                    }
                }
                Refresh();
            }
        }

        #endregion // Point editing

        #region Editing

        public void EditObject(GraphicShape shapeObj)
        {
            // After the edit, font line data (FontDesigner only) and related data are updated, and
            // edit-point drawing is switched off. No repaint is done here.
            GraphicsData.EditObject(shapeObj);
            if (_appName == AppType.FontDesigner)
            {
                GraphicsData.UpdateFontLinesData(_fontLetterID);
            }
            UpdateRelatedData();
            bDrawEditPoint = false;
        }

        public void DisableEditMode()
        {
            GraphicsData.DisableEditMode();
            Refresh();
        }

        public bool IsEditObject()
        {
            // Repaints only when GraphicsData reports an object in edit mode, and passes that
            // result back to the caller.
            bool ret = GraphicsData.IsEditObject();
            if (ret)
            {
                Refresh();
            }
            return ret;
        }

        public bool SetEditMode(bool bMode)
        {
            // Repaints only when the mode change succeeds, and returns that result.
            bool ret = GraphicsData.SetEditMode(bMode);
            if (ret)
            {
                Refresh();
            }
            return ret;
        }


        #region Move, Rotate, Resize, Flip

        public void MoveObject(float dx, float dy)
        {
            // Moves the selection by dx and dy. FontDesigner keeps its font lines in step, and the
            // caller is left to repaint.
            GraphicsData.MoveObject(dx, dy);
            if (_appName == AppType.FontDesigner)
            {
                GraphicsData.UpdateFontLinesData(_fontLetterID);
            }
            UpdateRelatedData();
        }

        public void RotateObject()
        {
            GraphicsData.RotateObject();
            UpdateRelatedData();
        }

        public void RotateObjectDialog()
        {
            int rotation;
            // The dialog opens only when GraphicsData can report a current rotation, and it starts
            // on that value. The new rotation is applied only if the user confirms with OK.
            if(GraphicsData.GetObjectRotation(out rotation))
            {
                frmRotation dlg = new frmRotation();
                dlg.Rotation = rotation;
                if(dlg.ShowDialog() == DialogResult.OK)
                {
                    GraphicsData.SetRotation(dlg.Rotation);
                    UpdateRelatedData();
                    Refresh();
                }
                dlg.Dispose();
            }
        }

        public bool FlipObject(byte bFlipType)
        {
            // A successful flip also clears bImageBuffer before repainting. On failure, QuiltTool
            // still repaints when its jigsaw board has a selection.
            bool ret = GraphicsData.FlipObject(bFlipType);
            if (ret)
            {
                UpdateRelatedData();
                bImageBuffer = false;
                Refresh();
                return ret;
            }
            else 
            {
                if(AppName == AppType.QuiltTool && GraphicsData.JigsawBoard.hasSelection())
                    Refresh();
            }

            return ret;
        }

        /// <summary>
        /// Resize Object
        /// </summary>
        internal void ResizeObject()
        {
            // After the resize, the preset-object drawing state is cleared so the resized object
            // is no longer drawn as a preset preview.
            GraphicsData.ResizeObject();
			bDrawPresetObject = false;
			ResizedObj = null;
            UpdateRelatedData();
        }
        #endregion // Move, Rotate, Resize, Flip

        #region Points reverse

        /// <summary>
        /// Both reversing and straightening repaint only when GraphicsData reports that something
        /// changed.
        /// </summary>
        public void ReversePoints()
        {
            if (GraphicsData.ReversePointList())
            {
                Refresh();
            }
        }

        public void StraightBezier()
        {
            if (GraphicsData.StraightBezier())
            {
                Refresh();
            }
        }

        #endregion // Points reverse

        public void DeleteSelection()
        {
            shapeFontBlock shapeFontBlockData = null;
            GraphicShape shapeObj = GraphicsData.GetSelectedObject();
            if (shapeObj != null)
            {
                // In point edit mode with an edited point, Delete removes the first edited point
                // instead of the whole shape, then returns.
                if (shapeObj.EditMode > 0 && EditIdxList.Count > 0) // delete point
                {
                    _selPointIdx = EditIdxList[0];
                    DeletePoint();
                    EditIdxList.Clear();
                    return;
                }

                if (AppName == AppType.FontDesigner)
                {
                    // FontDesigner records the font block data before the delete and passes it
                    // back afterwards, then rebuilds the outline list for the current letter.
                    shapeFontBlockData = BeforeDeleteFontBlockData(shapeObj);
                }
                if (AppName == AppType.FontPatternDesigner)
                {
                    // FontPatternDesigner removes the pattern object before the selection itself
                    // is deleted.
                    GraphicsData.DeletePatternObject();
                }
                GraphicsData.DeleteSelection();
                if (AppName == AppType.FontDesigner)
                {
                    AfterDeleteFontBlockData(shapeFontBlockData, shapeObj);
                    GraphicsData.SetFontOutlineList(_fontLetterID);
                }
                UpdateRelatedData();
                // Switches back to the pointer tool after a delete.
                ActiveTool = DrawToolType.Pointer;
                Refresh();
            }
        }

        public void SelectAll()
        {
            GraphicsData.SelectAll();
            Refresh();
        }

        public void SelectNone()
        {
            GraphicsData.SelectNone();
            Refresh();
        }
        
		#region Group/ungroup and Order
        public void GroupSelection()
        {
            if (GraphicsData.GroupSelection() != null)
            {
                Refresh();
            }
        }

        public void UnGroupSelection()
        {
            if (GraphicsData.UnGroupSelection())
            {
                Refresh();
            }
        }

        /// <summary>
        /// Set the z-order of the object
        /// </summary>
        /// <param name="OrderType">0: bring to top
        ///                         1: bring to bottom
        ///                         2: bring to front
        ///                         3: bring to back</param>
        public void OrderObject(int OrderType)
        {
            // OrderType values outside 0 to 3 match no case and change nothing. An exception is
            // caught and treated as "no change", so no repaint happens.
            bool ret = false;
            try
            {
                switch (OrderType)
                {
                    case 0: // bring to top
                        ret = GraphicsData.SetObjectToTop();
                        break;
                    case 1: // bring to bottom
                        ret = GraphicsData.SetObjectToBottom();
                        break;
                    case 2: // bring to front
                        ret = GraphicsData.SetObjectToFront();
                        break;
                    case 3: // bring to back
                        ret = GraphicsData.SetObjectToBack();
                        break;
                }
            }
            catch
            {
            }
            if (ret)
            {
                Refresh();
            }
        }

		/// <summary>
		/// Align selected object
		/// </summary>
		/// <param name="alignType"></param>
		public void AlignObject(AlignType alignType)
		{
			List<GraphicShape> selList = GraphicsData.GetSelectedObjects();
			// Aligning needs a reference and at least one other object, so zero or one selected
			// object does nothing.
			if (selList.Count <= 1)
				return;

			GraphicShape shapeReference = null;
			// first of all, find the reference
			if (SelectedOrderList.Count > 0)
				shapeReference = SelectedOrderList[0];
			else // in this moment, list may be empty
			{
				shapeReference = selList[0];
				for (int i = 1; i < selList.Count; i++)
				{
					if (selList[i].SizeRectangle.X == shapeReference.SizeRectangle.X)
					{
						if (selList[i].SizeRectangle.Y < shapeReference.SizeRectangle.Y)
							shapeReference = selList[i];
					}
					else if (selList[i].SizeRectangle.X < shapeReference.SizeRectangle.X)
					{
						shapeReference = selList[i];
					}
				}				
			}

			// The reference is removed from the list, so it stays in place while the other objects
			// move to it.
			selList.Remove(shapeReference); // remove the reference from the list

			// second, do orientation to all objects in the list

			int undoId = GraphicsData.GetNewUndoID();
			RectangleF rtReference = shapeReference.SizeRectangle;
			for (int i = 0; i < selList.Count; i++)
			{
				GraphicShape shapeObj = selList[i];
				RectangleF rtSel = shapeObj.SizeRectangle;
				float dx = 0, dy = 0;
                // Lines, polylines and beziers (matched by type name) have their preset list
                // cleared before they are moved.
                if((shapeObj.GetType().Name == "shapeLine" || shapeObj.GetBaseTypeName() == "shapePolyline" || shapeObj.GetBaseTypeName() == "shapeBezier")
                    ){
                    (shapeObj as shapeLine).ClearPresetList();
				}
				
				// Each align type moves along one axis only. For example, Left with reference Left
				// 10 and object Left 25 gives dx -15 and dy 0. An unknown type skips the object,
				// so it gets no move and no undo entry.
				if (alignType == AlignType.Left)
					dx = (rtReference.Left - rtSel.Left);
				else if (alignType == AlignType.HCenter)
					dx = shapeReference.Center.X - shapeObj.Center.X;
				else if (alignType == AlignType.Right)
					dx = (rtReference.Right - rtSel.Right);
				else if (alignType == AlignType.Top)
					dy = (rtReference.Top - rtSel.Top);
				else if (alignType == AlignType.VCenter)
					dy = (shapeReference.Center.Y - shapeObj.Center.Y);
				else if (alignType == AlignType.Bottom)
					dy = (rtReference.Bottom - rtSel.Bottom);
				else
					continue;
				shapeObj.Move(dx, dy);
				GraphicsData.AddToUndoBuffer_Move(shapeObj, undoId, dx, dy);
			}
			Refresh();
		}

		#endregion // Group/ungroup and Order
		
        public void Cut()
        {
            // Uses the same FontDesigner and FontPatternDesigner steps as DeleteSelection, but has
            // no point-delete branch and keeps the current tool.
            shapeFontBlock shapeFontBlockData = null;
            GraphicShape shapeObj = GraphicsData.GetSelectedObject();
            if (shapeObj != null)
            {
                if (AppName == AppType.FontDesigner)
                {
                    shapeFontBlockData = BeforeDeleteFontBlockData(shapeObj);
                }
                if (AppName == AppType.FontPatternDesigner)
                {
                    GraphicsData.DeletePatternObject();
                }

                GraphicsData.Cut();
                if (AppName == AppType.FontDesigner)
                {
                    AfterDeleteFontBlockData(shapeFontBlockData, shapeObj);
                    GraphicsData.SetFontOutlineList(_fontLetterID);
                }
                UpdateRelatedData();
                Refresh();
            }
        }

        public void Copy()
        {
            GraphicsData.Copy();
            Refresh();
        }

		public void CopyRepeatedly(List<CloneType> cloneTypeList)
		{
			// The spacing is converted like SetHoopSize(float, float): times 10, then times
			// _realScaleX. For example, CopySpace 2 at scale 1 gives 20. The view repaints only
			// when copies are made.
			if (GraphicsData.CopyRepeatedly(cloneTypeList, CopyCount, CopySpace*_realScaleX*10))
			{
				Refresh();
			}
		}
		
        public void Paste()
        {
            // The paste options depend on the app. MarkDesigner pastes without moving, EZDesign
            // does not move images, and FontDesigner gets new shape IDs.
            bool bMove = true;
            if (AppName == AppType.MarkDesigner)
            {
                bMove = false;
            }
            bool bImageMove = true;
            if (AppName == AppType.EZDesign)
            {
                bImageMove = false;
            }
            bool bCreateShapeID = false;
            if (AppName == AppType.FontDesigner)
            {
                bCreateShapeID = true;
            }
            if (GraphicsData.Paste(bMove, bImageMove, bCreateShapeID))
            {
                // After a FontDesigner paste, the font blocks are rebuilt and the saved visibility
                // flags are applied again. If more than two objects are selected, all are
                // unselected.
                if (AppName == AppType.FontDesigner)
                {                    
                    RegenFontBlockData();
                    SetFontOutlineVisible(_fontOutlineVisible);
                    SetFontBlockVisible(_fontBlockVisible);
                    SetFontSkeletonVisible(_fontSkeletonVisible);
                    SetFontStitchJumpVisible(_fontStitchJumpVisible);
                    if (GraphicsData.SelectionCount > 2)
                    {
                        GraphicsData.UnselectAll();
                    }
                }
                if (AppName == AppType.FontPatternDesigner)
                {
                    GraphicsData.RegenPatternOrderList();
                }
                UpdateRelatedData();
                Refresh();
            }
        }

        public bool IsPasteEnabled()
        {
            return GraphicsData.IsPasteEnabled();
        }
        
        public void SelectPointsAreaEnabler()
        {
			Cursor.Current = Cursors.WaitCursor;
			// The active tool decides which region action runs on SelectedRegion. FontMarkArea
			// does something only in FontDesigner or FontPatternDesigner. No repaint is done here.
			switch (_activeTool)
			{
				case DrawToolType.Tailor:
					GraphicsData.StitchTailor(SelectedRegion);
					break;
				case DrawToolType.DeleteMultiPoints:
					GraphicsData.DeleteMultiPoints(SelectedRegion);
					break;
				case DrawToolType.FontMarkArea:
					if (_appName == AppType.FontDesigner)
					{
						GraphicsData.FontMarkAreaPoints(SelectedRegion);
					}
					else if (_appName == AppType.FontPatternDesigner)
					{
						GraphicsData.BezierMarkAreaPoints(SelectedRegion);
					}
					break;
			}
			Cursor.Current = Cursors.Arrow;
        }
        
        #region View

        public void ShowAll()
        {
            // Turns stitch, image, hoop and jump display back on, both in the local flags and in
            // GraphicsData.
            GraphicsData.ShowAll();
            _stitchVisible = true;
            _imageVisible = true;
            _hoopVisible = true;
            _showJump = true;
            GraphicsData.SetStitchVisible(true);
            GraphicsData.SetImageVisible(true);
            Refresh();
        }

		public void ShowSelected()
		{
			GraphicsData.ShowSelected();
			// Jumps are hidden while only the selection is shown.
			_showJump = false;
			Refresh();
		}

        public void ShowStitchOnly()
        {
            _stitchVisible = true;
            // Images are hidden and stitches and jumps are shown.
            GraphicsData.ShowStitchOnly();
            _imageVisible = false;
            _showJump = true;
            Refresh();
        }

        private void SetStitchVisible(bool bVisible)
        {
            GraphicsData.SetStitchVisible(bVisible);
            Refresh();
        }

        private void SetImageVisible(bool bVisible)
        {
            GraphicsData.SetImageVisible(bVisible);
            Refresh();
        }

        public void SetIndexVisible(bool bVisible)
        {
            GraphicsData.SetIndexVisible(bVisible);
            Refresh();
        }

        public void SetDataVisible(bool bVisible)
        {
            GraphicsData.SetDataVisible(bVisible);
            Refresh();
        }

        public void SetNeedleVisible(bool bVisible)
        {
            GraphicsData.SetNeedleVisible(bVisible);
            Refresh();
        }

        public void SetOverlapVisible(bool bVisible)
        {
            GraphicsData.SetOverlapVisible(bVisible);
            Refresh();
        }

        #endregion // View

        #region Undo, Redo

        public bool IsUndoEnabled()
        {
            return GraphicsData.IsUndoEnabled();
        }

        public bool IsRedoEnabled()
        {
            return GraphicsData.IsRedoEnabled();
        }

        public void Undo()
        {
            Cursor.Current = Cursors.WaitCursor;
            // Edited point indices are cleared before the undo so they are not applied to the
            // restored shapes. After a successful undo, the font blocks or pattern order are
            // rebuilt and the pointer tool is selected.
            EditIdxList.Clear();
            if (GraphicsData.Undo())
            {
                if (AppName == AppType.FontDesigner)
                {
                    RegenFontBlockData();
                    SetFontOutlineVisible(_fontOutlineVisible);
                    SetFontBlockVisible(_fontBlockVisible);
                    SetFontSkeletonVisible(_fontSkeletonVisible);
                    SetFontStitchJumpVisible(_fontStitchJumpVisible);
                    if (GraphicsData.SelectionCount > 2)
                    {
                        GraphicsData.UnselectAll();
                    }
                }
                if (AppName == AppType.FontPatternDesigner)
                {
                    GraphicsData.RegenPatternOrderList();
                }
                UpdateRelatedData();
                ActiveTool = DrawToolType.Pointer;
                Refresh();
            }
            Cursor.Current = Cursors.Default;
        }

        public void Redo()
        {
            Cursor.Current = Cursors.WaitCursor;
            // Follows the same steps as Undo, except that it does not unselect when more than two
            // objects are selected.
            EditIdxList.Clear();
            if (GraphicsData.Redo())
            {
                if (AppName == AppType.FontDesigner)
                {
                    RegenFontBlockData();
                    SetFontOutlineVisible(_fontOutlineVisible);
                    SetFontBlockVisible(_fontBlockVisible);
                    SetFontSkeletonVisible(_fontSkeletonVisible);
                    SetFontStitchJumpVisible(_fontStitchJumpVisible);
                }
                if (AppName == AppType.FontPatternDesigner)
                {
                    GraphicsData.RegenPatternOrderList();
                }
                UpdateRelatedData();
                ActiveTool = DrawToolType.Pointer;
                Refresh();
            }
            Cursor.Current = Cursors.Default;
        }

        #endregion // Undo, Redo

        #endregion // Editing

        /// <summary>
        /// Draw the ruler of X
        /// </summary>
        /// <param name="dX"></param>
        /// <param name="g"></param>
        private void DrawRulerX(float dX, Graphics g)
        {
            try
            {
                // The ruler origin is dX plus the pan offset. For QuiltTool it is shifted left by
                // half the scaled hoop width, which puts 0 at the hoop's left edge because the
                // hoop is centred on the origin.
                float dx = dX + _pan.X;
				if (AppName == AppType.QuiltTool)
				{
					dx -= _hoopRectangle.Width / 2 * ZoomScale;
				}
                float x;
                Font strFont = new Font(FontFamily.GenericSansSerif, 8, FontStyle.Regular);
                Pen gridPen = new Pen(Color.Gray);

                float fontSz = strFont.Size;
                g.DrawLine(gridPen, dx, (float)0, dx, (float)picRulerX.Height);    // Origin
                g.DrawString("0", strFont, Brushes.Black, dx - fontSz * 1.3f, (float)0);
                // Minor ticks are _realScaleX*10*_zoomScale apart, and numbered major lines are
                // ten minor steps apart. The fifth minor tick starts higher, at 0.4 of the height
                // instead of 0.6. For example, scale 1 and zoom 2 give minor ticks every 20 px and
                // labels every 200 px.
                for (int i = 1; i < 10; i++)
                {
                    x = (dx - i * _realScaleX * 10 * _zoomScale);
                    if (i == 5)
                        g.DrawLine(gridPen, x, (float)(picRulerX.Height * 0.4), x, (float)picRulerX.Height);
                    else
                        g.DrawLine(gridPen, x, (float)(picRulerX.Height * 0.6), x, (float)picRulerX.Height);
                }
                int j = -1;
                x = dx + j * _realScaleX * 100 * _zoomScale;
                // Draws labelled lines going left while they stay at x >= 0. For example, dx 300
                // with 200-px steps labels -1 at 100 and stops at -100. Each line's minor ticks
                // are drawn to its left.
                while (x >= 0)
                {
                    g.DrawLine(gridPen, x, (float)0, x, (float)picRulerX.Height);
                    g.DrawString(j.ToString(), strFont, Brushes.Black, x - fontSz * j.ToString().Length, (float)0);
                    for (int i = 1; i < 10; i++)
                    {
                        x = (dx + j * _realScaleX * 100 * _zoomScale - i * _realScaleX * 10 * _zoomScale);
                        if (i == 5)
                            g.DrawLine(gridPen, x, (float)(picRulerX.Height * 0.4), x, (float)picRulerX.Height);
                        else
                            g.DrawLine(gridPen, x, (float)(picRulerX.Height * 0.6), x, (float)picRulerX.Height);
                    }
                    j--;
                    x = dx + j * _realScaleX * 100 * _zoomScale;
                }

                for (int i = 1; i < 10; i++)
                {
                    x = (dx + i * _realScaleX * 10 * _zoomScale);
                    if (i == 5)
                        g.DrawLine(gridPen, x, (float)(picRulerX.Height * 0.4), x, (float)picRulerX.Height);
                    else
                        g.DrawLine(gridPen, x, (float)(picRulerX.Height * 0.6), x, (float)picRulerX.Height);
                }
                j = 1;
                x = dx + j * _realScaleX * 100 * _zoomScale;
                // Draws labelled lines going right while they stay within the ruler width.
                // Positive labels are shifted left by 1.3 font sizes per digit, while negative
                // labels use 1 per character.
                while (x <= picRulerX.Width)
                {
                    g.DrawLine(gridPen, x, (float)0, x, (float)picRulerX.Height);
                    g.DrawString(j.ToString(), strFont, Brushes.Black, x - fontSz * j.ToString().Length * 1.3f, (float)0);
                    for (int i = 1; i < 10; i++)
                    {
                        x = (dx + j * _realScaleX * 100 * _zoomScale + i * _realScaleX * 10 * _zoomScale);
                        if (i == 5)
                            g.DrawLine(gridPen, x, (float)(picRulerX.Height * 0.4), x, (float)picRulerX.Height);
                        else
                            g.DrawLine(gridPen, x, (float)(picRulerX.Height * 0.6), x, (float)picRulerX.Height);
                    }
                    j++;
                    x = dx + j * _realScaleX * 100 * _zoomScale;
                }
                // The red indicator line is placed at _IndicatorXY.X offset by dX alone, without
                // the pan or QuiltTool shift.
                g.DrawLine(Pens.Red, _IndicatorXY.X + dX, (float)0, _IndicatorXY.X + dX, (float)picRulerX.Height);
            }
            catch { }
        }
    }

}
