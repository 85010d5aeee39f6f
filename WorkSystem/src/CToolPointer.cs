/*
 * Implements two tools for the editing area, each driven by mouse and key events that arrive with
 * a WorkArea: a pointer that selects, moves, resizes, rotates and point-edits shapes, and a ruler
 * that tracks two screen points for measuring. The pointer works in three steps. OnMouseDown
 * hit-tests and picks a SelectMode together with the object and handle to act on. OnMouseMove
 * shows a preview through the WorkArea's Preset calls while the left button is held. OnMouseUp
 * commits the change and resets the mode to None. The fields carry this state between the three
 * calls, so a press has to come before the matching move and release. With no button held,
 * OnMouseMove only updates the cursor and the hover description.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using CommonLib;
using WorkSystem.Properties;
namespace WorkSystem
{
    /// <summary>
    /// Pointer tool that keeps drag state in fields across separate mouse events, so one instance
    /// handles one gesture at a time.
    /// </summary>
    internal class toolPointer : GraphicTool
    {
        /// <summary>
        /// Decides what OnMouseMove previews and what OnMouseUp commits; OnMouseUp sets it back to
        /// None after every release.
        /// </summary>
        protected SelectMode _selectMode;
        /// <summary>
        /// Data-space point where the drag began; the edit, size and move deltas are _lastPoint
        /// minus this point.
        /// </summary>
        protected PointF _startPoint = new PointF(0, 0);
        /// <summary>
        /// Most recent data-space cursor point, possibly snapped to the grid or constrained by
        /// Ctrl; a right release also hands it to the WorkArea as the add-in point.
        /// </summary>
        protected PointF _lastPoint = new PointF(0, 0);
        /// <summary>
        /// Object being edited, sized, rotated or moved; releases in Edit, Size and Rotate mode
        /// clear it.
        /// </summary>
        protected GraphicShape _selectObject;
        /// <summary>
        /// Handle number taken from CursorPointCheck: 1 to 8 resize and 9 or more rotate. In
        /// point-edit mode it holds a point index plus one.
        /// </summary>
        protected int _selectObjectHandle = 0;
        /// <summary>
        /// Last previewed move offset, kept so that OnMouseUp commits exactly what was shown;
        /// OnMouseDown zeroes both values, so a plain click moves nothing.
        /// </summary>
        private float _moveDx;
        private float _moveDy;
        /// <summary>
        /// Point indices passed to CursorPointCheck, PresetEditPoint and the popup menu; the code
        /// treats entry i as matching handle i + 1.
        /// </summary>
        private List<int> _selectedIdxList = new List<int>();
        /// <summary>
        /// Static, so the cursor built from the Target resource is created once and shared by all
        /// instances.
        /// </summary>
        private static Cursor _targetCursor;

        /// <summary>
        /// Chooses the mode for a new gesture by trying, in order: the point already under edit,
        /// the handles of the selected object, stitch objects, design objects and quilt cells. If
        /// none of these is hit, it falls back to a rubber-band selection.
        /// </summary>
        public override void OnMouseDown(WorkArea WA, MouseEventArgs e)
        {
            // Unsnapped data point used for every hit test; grid snapping is applied later, and
            // only to the drag origin.
            PointF pt = WA.ScreenPtToDataPt(e.Location, false);
            _moveDx = 0;
            _moveDy = 0;
            // Reset on each press; it is set again below only when a right press lands on the body
            // of an object that is in point-edit mode.
            WA.CanAddPoint = false;

            // Continues a point edit when the handle remembered from the previous press is one of
            // the current point indices. This relies on _selectObject still holding the object
            // from that press. Otherwise edit-points mode is dropped and normal hit testing
            // follows.
            if (WA.bEditPoints)    //编辑点模式
            {
                bool bMove = false;
                for (int i = 0; i < _selectedIdxList.Count; i++)
                {
                    if (_selectObjectHandle == _selectedIdxList[i] + 1) //选中点为编辑点
                        bMove = true;
                }

                // The drag starts exactly at the first edit point's position, so later deltas are
                // measured from the point itself.
                if (bMove && WA.EditIdxList.Count > 0) //选中点为编辑点
                {
                    _selectMode = SelectMode.Edit;
                    _selectObjectHandle = WA.EditIdxList[0] + 1;
                    pt = _selectObject.GetHandleXY(_selectObjectHandle, out PointF tmpPt);
                    _lastPoint = pt;
                    _startPoint = pt;
                    return;
                }
                else
                    WA.bEditPoints = false;
            }

            // Stays true when nothing is selected; a selected object can switch it off to block
            // both picking other objects and starting a rubber band.
            bool bSelectMore = true;
            _selectMode = SelectMode.None;
            GraphicShape tmp = WA.GraphicsData.GetSelectedObject();

            if (tmp != null)
            {
                bSelectMore = tmp.CanSelectOtherObj;

                // The edit indices are rebuilt on every press by the code below.
                WA.EditIdxList.Clear();
                // A result of 0 is treated as a hit on the shape itself and a positive result as a
                // handle number; any other value counts as a miss.
                int selectHandle = tmp.CursorPointCheck(e.Location, pt, WA.ZoomScale, WA.Pan, _selectedIdxList);
                // With EditMode above zero, a handle hit starts a point edit; otherwise handles
                // resize or rotate.
                if (tmp.EditMode > 0)
                {
                    if (selectHandle > 0)
                    {
                        _selectMode = SelectMode.Edit;
                        _selectObject = tmp;
                        _selectObjectHandle = selectHandle;
                        // Presets a zero offset for the listed points, so the preview starts from
                        // the unmoved shape.
                        tmp.PresetEditPoint(0, 0, _selectedIdxList);

                        //多选
                        if ((Control.ModifierKeys == Keys.Control && tmp.CanSelectMultiPoints) || tmp.EditMode == 2)
                        {
                            // Ctrl on a shape that allows multi-point selection, or EditMode 2,
                            // edits every index in _selectedIdxList together. This path returns
                            // early, so the lock check, grid snap, rectangle reset and Refresh
                            // further down are skipped.
                            for (int i = 0; i < _selectedIdxList.Count; i++)
                                WA.EditIdxList.Add(_selectedIdxList[i]);
                            pt = _selectObject.GetHandleXY(_selectObjectHandle, out PointF tmpPt);
                            _lastPoint = pt;
                            _startPoint = pt;

                            // The result of DrawImageBuffer is kept in bImageBuffer; a right press
                            // and every release set it back to false.
                            WA.bImageBuffer = WA.DrawImageBuffer();
                            return;
                        }
                        else
                            WA.bImageBuffer = WA.DrawImageBuffer();
                    }
                    else if (selectHandle == 0 && e.Button == MouseButtons.Right)  //右击在线上,加点
                        WA.CanAddPoint = true;
                }
                else
                {
                    // Handles 1 to 8 resize and higher numbers rotate; GetResizingScale treats
                    // handles 1 and 5 as opposite corners.
                    if (selectHandle > 0)
                    {
                        if (selectHandle < 9)
                            _selectMode = SelectMode.Size;
                        else
                            _selectMode = SelectMode.Rotate;

                        _selectObject = tmp;
                        _selectObjectHandle = selectHandle;

                        WA.bImageBuffer = WA.DrawImageBuffer();
                    }
                }

                // In a single-point edit only the last index from the hit test is edited, and the
                // handle is rewritten as that index plus one; for example, index 4 gives handle 5.
                if (_selectMode == SelectMode.Edit)
                {
                    if (_selectedIdxList.Count > 0)
                    {
                        WA.EditIdxList.Add(_selectedIdxList[_selectedIdxList.Count - 1]);

                        _selectObjectHandle = WA.EditIdxList[0] + 1;
                    }
                }
            }

            // No handle of the selected object was hit, so the code looks for an object under the
            // cursor.
            if (_selectMode == SelectMode.None)
            {
                if (bSelectMore)
                {
                    // Cleared so that the design-layer search below runs only when no stitch
                    // object is hit.
                    _selectObject = null;

                    // Stitch objects are searched from the end of the order list, so when stitch
                    // objects overlap, the one latest in stitch order wins.
                    List<shapeStitch> listBaks = WA.GraphicsData.GetStitchOrderList(false);
                    for (int i = listBaks.Count - 1; i >= 0; i--)
                    {
                        tmp = listBaks[i];

                        if (tmp.CursorPointCheck(e.Location, pt, WA.ZoomScale, WA.Pan, _selectedIdxList) == 0)
                        {
                            _selectMode = SelectMode.Move;

                            // A stitch that belongs to a group is replaced by the object whose ID
                            // is the last GroupID in its GroupData, so the whole group is
                            // selected. If that ID resolves to nothing, the stitch itself is used.
                            if (tmp.GroupData.Count > 0)
                            {
                                int groupID = tmp.GroupData[tmp.GroupData.Count - 1].GroupID;

                                GraphicShape grpObj = WA.GraphicsData.GetObjectByID(groupID);

                                if (grpObj != null)
                                    tmp = grpObj;
                            }

                            // Ctrl alone or Shift alone toggles the object. The test is for exact
                            // equality, so Ctrl+Shift is handled as a plain click. Only a left
                            // click adds the object to SelectedOrderList, while deselecting
                            // removes it with any button.
                            if (WA.bMultiSelect)
                            {
                                if ((Control.ModifierKeys == Keys.Control) || (Control.ModifierKeys == Keys.Shift))
                                {
                                    if (tmp.Selected)
                                    {
                                        tmp.Selected = false;
                                        WorkArea.SelectedOrderList.Remove(tmp);
                                    }
                                    else
                                    {
                                        tmp.Selected = true;
                                        if (e.Button == MouseButtons.Left && !WorkArea.SelectedOrderList.Contains(tmp))
                                            WorkArea.SelectedOrderList.Add(tmp);
                                    }

                                    // Toggling the selection turns off point editing through the
                                    // graphics data.
                                    WA.GraphicsData.DisableEditMode();
                                }
                                else
                                {
                                    // Pressing an object that is already selected keeps the rest
                                    // of the selection as it is; pressing an unselected object
                                    // replaces the whole selection.
                                    if (!tmp.Selected)
                                        WA.GraphicsData.UnselectAll();

                                    tmp.Selected = true;

                                    if (e.Button == MouseButtons.Left)
                                    {
                                        // A left click leaves this object as the only entry in the
                                        // static SelectedOrderList, even when other objects stay
                                        // selected.
                                        WorkArea.SelectedOrderList.Clear();
                                        WorkArea.SelectedOrderList.Add(tmp);
                                    }
                                }
                            }
                            else
                            {
                                if (!tmp.Selected)
                                    WA.GraphicsData.UnselectAll();

                                tmp.Selected = true;

                                if (e.Button == MouseButtons.Left)
                                {
                                    WorkArea.SelectedOrderList.Clear();
                                    WorkArea.SelectedOrderList.Add(tmp);
                                }
                            }
                            _selectObject = tmp;
                            // Locked objects keep the default cursor because they are switched to
                            // Lock mode further down, and that mode ignores dragging.
                            if (!tmp.Locked)
                                WA.Cursor = Cursors.SizeAll;
                            else
                                WA.Cursor = Cursors.Default;
                            WA.bImageBuffer = WA.DrawImageBuffer();

                            break;
                        }
                    }

                    // Design objects are searched from index 0 upwards, unlike the reverse search
                    // over stitch objects.
                    if (_selectObject == null)
                    {
                        for (int i = 0; i < WA.GraphicsData.DesignLayerCount; i++)
                        {
                            tmp = WA.GraphicsData.GetDesignObject(i);

                            if (tmp.CursorPointCheck(e.Location, pt, WA.ZoomScale, WA.Pan, _selectedIdxList) == 0)
                            {
                                // A group counts as hit only when the cursor is on one of its
                                // members, but the group itself, not that member, becomes the
                                // selection.
                                if (tmp.GetType().Name == "shapeGroup")
                                {
                                    if (((shapeGroup)tmp).GetCursorObjectInGroup(e.Location, pt, WA.ZoomScale, WA.Pan) == null)
                                        tmp = null;
                                }

                                if (tmp != null)
                                {
                                    _selectMode = SelectMode.Move;

                                    // Same selection rules as for stitch objects above.
                                    if (WA.bMultiSelect)
                                    {
                                        if ((Control.ModifierKeys == Keys.Control) || (Control.ModifierKeys == Keys.Shift))
                                        {
                                            if (tmp.Selected)
                                            {
                                                tmp.Selected = false;
                                                WorkArea.SelectedOrderList.Remove(tmp);
                                            }
                                            else
                                            {
                                                tmp.Selected = true;
                                                if (e.Button == MouseButtons.Left && !WorkArea.SelectedOrderList.Contains(tmp))
                                                    WorkArea.SelectedOrderList.Add(tmp);
                                            }

                                            WA.GraphicsData.DisableEditMode();
                                        }
                                        else
                                        {
                                            if (!tmp.Selected)
                                                WA.GraphicsData.UnselectAll();

                                            tmp.Selected = true;

                                            if (e.Button == MouseButtons.Left)
                                            {
                                                WorkArea.SelectedOrderList.Clear();
                                                WorkArea.SelectedOrderList.Add(tmp);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (!tmp.Selected)
                                            WA.GraphicsData.UnselectAll();

                                        tmp.Selected = true;

                                        if (e.Button == MouseButtons.Left)
                                        {
                                            WorkArea.SelectedOrderList.Clear();
                                            WorkArea.SelectedOrderList.Add(tmp);
                                        }
                                    }

                                    _selectObject = tmp;
                                    if (!tmp.Locked)
                                        WA.Cursor = Cursors.SizeAll;
                                    else
                                        WA.Cursor = Cursors.Default;
                                    WA.bImageBuffer = WA.DrawImageBuffer();

                                    break;
                                }
                            }
                        }
                    }

                    // 選拼布區域
                    if (WA.AppName == AppType.QuiltTool)
                    {
                        // In the quilt tool, a press on empty space selects jigsaw board cells
                        // unless the quilt is locked; a negative board coordinate is treated as
                        // off the board.
                        if ((_selectObject == null) && (!WA.QuiltLocked))
                        {
                            Point p = WA.GetBoardLocation(pt);

                            // Off the board or on an empty cell, the cell selection is cleared. On
                            // a filled cell, Ctrl adds that cell to the selection, and any other
                            // modifier state selects only that cell.
                            if (((p.X < 0) || (p.Y < 0)) || ((p.X >= 0) && (p.Y >= 0) && (WA.GraphicsData.JigsawBoard.Board[p.X, p.Y] == null)))
                                WA.GraphicsData.JigsawBoard.SelectNone();
                            else if ((p.X >= 0) && (p.Y >= 0) && (WA.GraphicsData.JigsawBoard.Board[p.X, p.Y] != null))
                            {
                                if (Control.ModifierKeys != Keys.Control)
                                    WA.GraphicsData.JigsawBoard.SelectNone();
                                WA.GraphicsData.JigsawBoard.Board[p.X, p.Y].bSelect = true;
                            }
                        }
                    }
                }
            }

            // 判断字体是否点击方块类别(方块才可进行移动)
            if (_selectObject != null)
            {
                // CheckFontBlockSelected receives the object picked by this press; after a
                // rubber-band selection, OnMouseUp passes null to it instead.
                if (WA.AppName == AppType.FontDesigner)
                    WA.GraphicsData.CheckFontBlockSelected(_selectObject);

                // A locked object can still be selected, but it enters Lock mode, which
                // OnMouseMove ignores and OnMouseUp only redraws; an edit already started on it
                // keeps Edit mode.
                if (_selectObject.Locked)
                {
                    if (_selectMode != SelectMode.Edit)
                        _selectMode = SelectMode.Lock;
                }
            }

            // A rubber band starts only on a left press that hit nothing, and only if the selected
            // object allows picking others.
            if (_selectMode == SelectMode.None && e.Button == MouseButtons.Left && bSelectMore)
            {
                _selectMode = SelectMode.GroupSelect;
                WA.bDrawGroupSelect = true;
            }

            // Edits and line resizes start at the exact handle position, so the point follows the
            // cursor. For example, a handle at (10,10) pressed at (11,9) gets a delta of (6,4)
            // when the cursor reaches (16,14), which puts the handle at (16,14).
            if (_selectMode == SelectMode.Edit || (_selectMode == SelectMode.Size && _selectObject != null && _selectObject.GetType().Name == typeof(shapeLine).Name))
                pt = _selectObject.GetHandleXY(_selectObjectHandle, out PointF NuPoint);
            else if (WA.GridSnap)
                pt = WA.ScreenPtToDataPt(e.Location, WA.GridSnap);

            // Both points start equal, so the first preview measures from a zero offset.
            _lastPoint = pt;
            _startPoint = pt;
            // A right press drops the buffered image because no drag preview follows; OnMouseUp
            // shows the popup menu instead.
            if (e.Button == MouseButtons.Right)
                WA.bImageBuffer = false;
        
            // Clears any rectangle left over from an earlier rubber band.
            WA.SelectedRectangle = new RectangleF(0, 0, 0, 0);
            WA.Refresh();
        }

        /// <summary>
        /// With no button held, it hit-tests to set the cursor shape and the hover description.
        /// With the left button held, it updates the preview for the mode chosen in OnMouseDown.
        /// Any other button does nothing.
        /// </summary>
        public override void OnMouseMove(WorkArea WA, MouseEventArgs e)
        {
            PointF pt = WA.ScreenPtToDataPt(e.Location, false);

            if (e.Button == MouseButtons.None)
            {
                Cursor tmpCursor = null;
                GraphicShape mob = null;

                // The hover test runs in the same order as the press: selected object, then stitch
                // objects, then design objects. Stitch objects are checked here from the start of
                // the list, while OnMouseDown checks them from the end.
                if (WA.GraphicsData != null)
                {
                    GraphicShape tmp = WA.GraphicsData.GetSelectedObject();

                    if (tmp != null)
                    {
                        int selectHandle = tmp.CursorPointCheck(e.Location, pt, WA.ZoomScale, WA.Pan, _selectedIdxList);

                        if (selectHandle == 0)
                        {
                            mob = tmp;
                            // A locked selected object shows an arrow, since Lock mode does not
                            // drag.
                            if (tmp.Selected && tmp.Locked)
                                tmpCursor = Cursors.Arrow;
                            else
                            {
                                if (tmp.EditMode > 0)
                                {
                                    // The target cursor is created on first use and then reused.
                                    if (_targetCursor == null)
                                        _targetCursor = new Cursor(Resources.Target.GetHicon());
                                    tmpCursor = _targetCursor;
                                }
                                else
                                    tmpCursor = Cursors.SizeAll;
                            }
                        }
                        else if (selectHandle > 0)
                        {
                            mob = tmp;
                            // The shape picks the cursor for this handle from the WorkArea's
                            // UDCursor set.
                            tmpCursor = tmp.GetHandleCursor(selectHandle, WA.UDCursor);
                        }
                    }

                    if (mob == null)
                    {
                        List<shapeStitch> listBaks = WA.GraphicsData.GetStitchOrderList(false);

                        for (int i = 0; i < listBaks.Count; i++)
                        {
                            tmp = listBaks[i];
                            if (tmp.CursorPointCheck(e.Location, pt, WA.ZoomScale, WA.Pan, _selectedIdxList) == 0)
                            {
                                if (tmp.GroupData.Count > 0)
                                {
                                    int groupID = tmp.GroupData[tmp.GroupData.Count - 1].GroupID;

                                    GraphicShape grpObj = WA.GraphicsData.GetObjectByID(groupID);

                                    if (grpObj != null)
                                        tmp = grpObj;
                                }

                                tmpCursor = Cursors.SizeAll;
                                mob = tmp;

                                break;
                            }
                        }
                    }

                    if (mob == null)
                    {
                        for (int i = 0; i < WA.GraphicsData.DesignLayerCount; i++)
                        {
                            tmp = WA.GraphicsData.GetDesignObject(i);

                            if (tmp.CursorPointCheck(e.Location, pt, WA.ZoomScale, WA.Pan, _selectedIdxList) == 0)
                            {
                                // Unlike OnMouseDown, this reports the hovered member of a group,
                                // and a group with no member under the cursor counts as no hit.
                                if (tmp.GetType().Name == "shapeGroup")
                                    tmp = ((shapeGroup)tmp).GetCursorObjectInGroup(e.Location, pt, WA.ZoomScale, WA.Pan);

                                if (tmp != null)
                                {
                                    mob = tmp;
                                    if (tmp.Selected && tmp.Locked)
                                    {
                                        tmpCursor = Cursors.Arrow;
                                        break;
                                    }

                                    tmpCursor = Cursors.SizeAll;
                                    break;
                                }
                            }
                        }
                    }
                }

                // The default cursor is used when nothing is under the pointer.
                if (tmpCursor == null)
                    tmpCursor = Cursors.Default;
                WA.Cursor = tmpCursor;

                if (mob != null)
                {
                    // ImageColors is nonzero only while an image is hovered, and then holds that
                    // image's ColorNum.
                    WA.ImageColors = 0;
                    // The description starts as the class name, which remains for a shapeFontBlock
                    // whose BlockType is outside 0 to 3. Each case sets an English text, then
                    // replaces it with the localised message when a language is loaded and that
                    // message is not empty.
                    string type = mob.GetType().Name;
                    switch (type)
                    {
                        case "shapeGroup":
                            // Groups are labelled by whether they contain stitches.
                            if (mob.StitchInGroup(false))
                                type = "Stitches Group (Stitch-Layer)";
                            else
                                type = "Shapes Group (Design-Layer)";

                            if (Settings.curLanguage != null)
                            {
                                if (mob.StitchInGroup(false))
                                {
                                    string tmpstr = Settings.curLanguage.ApplyMessage("Ifo_StitchesGroup");
                                    if (!string.IsNullOrEmpty(tmpstr))
                                        type = tmpstr;
                                }
                                else
                                {
                                    string tmpstr = Settings.curLanguage.ApplyMessage("Ifo_ShapesGroup");
                                    if (!string.IsNullOrEmpty(tmpstr))
                                        type = tmpstr;
                                }
                            }
                            break;
                        case "shapeStitch":
                            // A stitch that belongs to a group is described as a stitches group.
                            if (mob.GroupData.Count > 0)
                                type = "Stitches Group (Stitch-Layer)";
                            else
                                type = "Stitch Object (Stitch-Layer)";

                            if (Settings.curLanguage != null)
                            {
                                if (mob.GroupData.Count > 0)
                                {
                                    string tmpstr = Settings.curLanguage.ApplyMessage("Ifo_StitchesGroup");
                                    if (!string.IsNullOrEmpty(tmpstr))
                                        type = tmpstr;
                                }
                                else
                                {
                                    string tmpstr = Settings.curLanguage.ApplyMessage("Ifo_StitchObject");
                                    if (!string.IsNullOrEmpty(tmpstr))
                                        type = tmpstr;
                                }
                            }
                            break;
                        case "shapeImage":
                            type = "Image Object (Design-Layer)";
                            shapeImage image = (shapeImage)mob;
                            WA.ImageColors = image.ColorNum;

                            if (Settings.curLanguage != null)
                            {
                                string tmpstr = Settings.curLanguage.ApplyMessage("Ifo_ImageObject");
                                if (!string.IsNullOrEmpty(tmpstr))
                                    type = tmpstr;
                            }
                            break;
                        case "shapeText":
                            type = "Text Object (Design-Layer)";

                            if (Settings.curLanguage != null)
                            {
                                string tmpstr = Settings.curLanguage.ApplyMessage("Ifo_TextObject");
                                if (!string.IsNullOrEmpty(tmpstr))
                                    type = tmpstr;
                            }
                            break;
                        case "shapeTextDesign":
                            type = "Text Object (Design-Layer)";

                            if (Settings.curLanguage != null)
                            {
                                string tmpstr = Settings.curLanguage.ApplyMessage("Ifo_TextObject");
                                if (!string.IsNullOrEmpty(tmpstr))
                                    type = tmpstr;
                            }
                            break;
                        case "shapeBlocks":
                            type = "Blocks Object (Design-Layer)";

                            if (Settings.curLanguage != null)
                            {
                                string tmpstr = Settings.curLanguage.ApplyMessage("Ifo_BlocksObject");
                                if (!string.IsNullOrEmpty(tmpstr))
                                    type = tmpstr;
                            }
                            break;
                        case "shapeFont":
                            type = "Font Object";

                            if (Settings.curLanguage != null)
                            {
                                string tmpstr = Settings.curLanguage.ApplyMessage("Ifo_FontObject");
                                if (!string.IsNullOrEmpty(tmpstr))
                                    type = tmpstr;
                            }
                            break;
                        case "shapeFontOutline":
                            type = "Outline";

                            if (Settings.curLanguage != null)
                            {
                                string tmpstr = Settings.curLanguage.ApplyMessage("Ifo_Outline");
                                if (!string.IsNullOrEmpty(tmpstr))
                                    type = tmpstr;
                            }
                            break;
                        case "shapeFontSkLine":
                        case "shapeFontSkCurve":
                            type = "Midline";

                            if (Settings.curLanguage != null)
                            {
                                string tmpstr = Settings.curLanguage.ApplyMessage("Ifo_Midline");
                                if (!string.IsNullOrEmpty(tmpstr))
                                    type = tmpstr;
                            }
                            break;
                        case "shapeFontBlock":
                            shapeFontBlock tmpBlock = (shapeFontBlock)mob;

                            // BlockType values 0 to 3 map to block, stitch lines, jump lines and
                            // stitch curve, in that order.
                            if (tmpBlock.BlockType == 0)
                                type = "Block"; 
                            else if (tmpBlock.BlockType == 1)
                                type = "Stitch Lines"; 
                            else if (tmpBlock.BlockType == 2)
                                type = "Jump Lines";
                            else if (tmpBlock.BlockType == 3)
                                type = "Stitch Curve";

                            if (Settings.curLanguage != null)
                            {
                                if (tmpBlock.BlockType == 0)
                                {
                                    string tmpstr = Settings.curLanguage.ApplyMessage("Ifo_Block");
                                    if (!string.IsNullOrEmpty(tmpstr))
                                        type = tmpstr;
                                }
                                else if (tmpBlock.BlockType == 1)
                                {
                                    string tmpstr = Settings.curLanguage.ApplyMessage("Ifo_StitchLines");
                                    if (!string.IsNullOrEmpty(tmpstr))
                                        type = tmpstr;
                                }
                                else if (tmpBlock.BlockType == 2)
                                {
                                    string tmpstr = Settings.curLanguage.ApplyMessage("Ifo_JumpLines");
                                    if (!string.IsNullOrEmpty(tmpstr))
                                        type = tmpstr;
                                }
                                else if (tmpBlock.BlockType == 3)
                                {
                                    string tmpstr = Settings.curLanguage.ApplyMessage("Ifo_StitchCurve");
                                    if (!string.IsNullOrEmpty(tmpstr))
                                        type = tmpstr;
                                }
                            }
                            break;
                        default:
                            // Any other shape type is labelled by whether it belongs to a group.
                            if (mob.GroupData.Count > 0)
                                type = "Shapes Group (Design-Layer)";
                            else
                                type = "Shape Object (Design-Layer)";

                            if (Settings.curLanguage != null)
                            {
                                if (mob.GroupData.Count > 0)
                                {
                                    string tmpstr = Settings.curLanguage.ApplyMessage("Ifo_ShapesGroup");
                                    if (!string.IsNullOrEmpty(tmpstr))
                                        type = tmpstr;
                                }
                                else
                                {
                                    string tmpstr = Settings.curLanguage.ApplyMessage("Ifo_ShapeObject");
                                    if (!string.IsNullOrEmpty(tmpstr))
                                        type = tmpstr;
                                }
                            }
                            break;
                    }
                    // CursorObject holds the hover text; it is set to empty when nothing is
                    // hovered.
                    WA.CursorObject = type;
                }
                else
                    WA.CursorObject = "";

                return;
            }
            else if (e.Button != MouseButtons.Left)
                return;

            // From here on the left button is held and a gesture is in progress.
            float dx = 0, dy = 0;
            string selectObjectType = "";

            if (_selectObject != null)
                selectObjectType = _selectObject.GetType().Name;

            if (WA.GridSnap)
            {
                // Grid snap applies only to size, move and edit drags; rotation and the rubber
                // band use the raw cursor.
                if (_selectMode == SelectMode.Size || _selectMode == SelectMode.Move || _selectMode == SelectMode.Edit)
                    pt = WA.ScreenPtToDataPt(new PointF(e.X, e.Y), WA.GridSnap);
            }
            _lastPoint = pt;

            // Ctrl without grid snap keeps the drag horizontal or vertical: lines and polylines
            // measure against a neighbouring point, everything else against the drag start.
            if (!WA.GridSnap)
            {
                if (Control.ModifierKeys == Keys.Control)
                {
                    if (selectObjectType == "shapeLine" || selectObjectType == "shapePolyline")
                    {
                        // The reference point is the one before the highest edit index, or point 1
                        // when point 0 is edited; for example, editing point 3 uses point 2.
                        int tmpInd = -1;

                        foreach (int i in WA.EditIdxList)
                        {
                            if (i > tmpInd)
                                tmpInd = i;
                        }

                        if (tmpInd == 0)
                            tmpInd = 1;
                        else
                            tmpInd = tmpInd - 1;

                        _selectObject.GetHVPoint(tmpInd, ref _lastPoint);
                    }
                    else
                        Functions.GetHVPoint(_startPoint, ref _lastPoint);
                }
            }

            switch (_selectMode)
            {
                case SelectMode.Edit:

                    if (_selectObject != null)
                    {
                        // The delta from the drag start is previewed on every edit index; the
                        // shape itself changes only when OnMouseUp calls EditObject.
                        dx = _lastPoint.X - _startPoint.X;
                        dy = _lastPoint.Y - _startPoint.Y;

                        _selectObject.PresetEditPoint(dx, dy, WA.EditIdxList);
                        WA.bDrawEditPoint = true;
                        WA.Cursor = WA.UDCursor[1];
                        WA.Refresh();
                    }
                    break;

                case SelectMode.Size:
                    // A line resizes by previewing its handle as an edit point; other shapes get a
                    // scale pair applied to the resize rectangle of the selection.
                    dx = _lastPoint.X - _startPoint.X;
                    dy = _lastPoint.Y - _startPoint.Y;

                    if (selectObjectType == "shapeLine")
                    {
                        _selectObject.PresetEditPoint(dx, dy, WA.EditIdxList);
                        WA.bDrawEditPoint = true;
                    }
                    else
                    {
                        GetResizingScale(_selectObject, out float ScaleX, out float ScaleY);

                        WA.GraphicsData.PresetResizeRectangle(ScaleX, ScaleY, _selectObjectHandle);
                        WA.bDrawPresetObject = true;
                    }

                    WA.Cursor = Cursors.Cross;
                    WA.Refresh();
                    break;

                case SelectMode.Move:
                    // In a move, the Ctrl constraint is applied again here, measured from the drag
                    // start.
                    if (!WA.GridSnap && Control.ModifierKeys == Keys.Control)
                        Functions.GetHVPoint(_startPoint, ref _lastPoint);

                    dx = _lastPoint.X - _startPoint.X;
                    dy = _lastPoint.Y - _startPoint.Y;

                    // With grid snap, the delta is corrected so that the corner of the object's
                    // rectangle lands on the grid, and _lastPoint follows the corrected delta.
                    if (WA.GridSnap)
                    {
                        GetSnapMove(WA, _selectObject, ref dx, ref dy);

                        //微調游標對齊物件位置
                        _lastPoint.X = _startPoint.X + dx;
                        _lastPoint.Y = _startPoint.Y + dy;
                    }

                    // The previewed offset is stored for OnMouseUp, which commits it.
                    WA.GraphicsData.PresetMoveData(dx, dy);

                    _moveDx = dx;
                    _moveDy = dy;
                    WA.bDrawPresetObject = true;
                    WA.Cursor = Cursors.SizeAll;
                    WA.Refresh();
                    break;

                case SelectMode.Rotate:
                    // The angle is derived from the vector from the object's centre to the cursor
                    // and from the current rotation, then truncated to an integer by the cast.
                    dx = _lastPoint.X - _selectObject.Center.X;
                    dy = _lastPoint.Y - _selectObject.Center.Y;
                    int angle = (int)GeoMath.GetRotation(dx, dy, _selectObject.Rotation);

                    WA.GraphicsData.PresetRotateData(angle);
                    WA.bDrawPresetObject = true;
                    WA.Cursor = WA.UDCursor[2];
                    WA.Refresh();
                    break;

                case SelectMode.GroupSelect:
                    // The rectangle is normalised, so dragging up or to the left still gives a
                    // positive width and height.
                    WA.SelectedRectangle = GetNormalizedRectangle(_startPoint, _lastPoint);
                    WA.Refresh();
                    break;

                // GroupPoints has no drag behaviour.
                case SelectMode.GroupPoints:
                    break;
            }
        }

        /// <summary>
        /// A left release commits the gesture and a right release opens the popup menu; every
        /// release then resets the mode to None.
        /// </summary>
        public override void OnMouseUp(WorkArea WA, MouseEventArgs e)
        {
            // The buffered image from the press is discarded on any release.
            WA.bImageBuffer = false;
            if (e.Button == MouseButtons.Left)
            {
                switch (_selectMode)
                {
                    case SelectMode.Edit:
                        if (_selectObject != null)
                        {
                            // Only a drag that drew an edit preview is committed; a click on a
                            // point without dragging just ends edit-points mode.
                            if (WA.bDrawEditPoint)
                                WA.EditObject(_selectObject);
                            _selectObject = null;
                            WA.bEditPoints = false; //停止選點
                            WA.Refresh();
                        }
                        break;

                    case SelectMode.Size:
                        if (_selectObject != null)
                        {
                            // Depending on which flag the drag set, this commits either the
                            // rectangle preview or, for a line, the edit-point preview.
                            if (WA.bDrawPresetObject)
                                WA.ResizeObject();
                            if (WA.bDrawEditPoint)
                            {
                                WA.EditObject(_selectObject);
                                WA.bDrawEditPoint = false;
                            }
                            _selectObject = null;
                            WA.Refresh();
                        }
                        break;

                    case SelectMode.Move:
                        float dx = _moveDx;
                        float dy = _moveDy;

                        // Moves smaller than one unit after zoom scaling are dropped. For example,
                        // at ZoomScale 2 a delta of 0.4 scales to 0.8 and nothing moves, while 0.6
                        // scales to 1.2 and the move is committed.
                        if (Math.Abs(dx * WA.ZoomScale) > 1 || Math.Abs(dy * WA.ZoomScale) > 1)
                            WA.MoveObject(dx, dy);

                        // Unlike the other modes, a move keeps _selectObject.
                        WA.bDrawPresetObject = false;
                        WA.Refresh();
                        break;

                    case SelectMode.Rotate:
                        if (_selectObject != null)
                        {
                            // ResizedObj is cleared once the rotation is committed.
                            if (WA.bDrawPresetObject)
                            {
                                WA.RotateObject();
                                WA.bDrawPresetObject = false;
                                WA.ResizedObj = null;
                            }
                            _selectObject = null;
                            WA.Refresh();
                        }
                        break;

                    case SelectMode.GroupSelect:
                        // SelectedOrderList is emptied before the rectangle selection and is not
                        // refilled here.
                        WorkArea.SelectedOrderList.Clear();
                        WA.GraphicsData.SelectInRectangle(WA.SelectedRectangle, WA.bMultiSelect);
                        WA.bDrawGroupSelect = false;
                        if (WA.AppName == AppType.FontDesigner)
                            WA.GraphicsData.CheckFontBlockSelected(null);
                        WA.Refresh();
                        break;

                    // A locked object only gets a redraw.
                    case SelectMode.Lock:
                        WA.Refresh();
                        break;
                }
            }
            else if (e.Button == MouseButtons.Right)
            {
                // The add-in point is the last cursor point from the press or drag, and the menu
                // is built from the point indices found by the last hit test.
                WA.PointForAddIn = _lastPoint;

                WA.AddEditIdxMenu(_selectedIdxList);

                WA.ShowPopupMenu(true);
            }

            // Because of this reset, a move event with no preceding press previews nothing.
            _selectMode = SelectMode.None;
        }

        /// <summary>
        /// A left double-click near the outline of a selected object in point-edit mode adds a
        /// point there; otherwise the result depends on the application type.
        /// </summary>
        public override void OnMouseDoubleClick(WorkArea WA, MouseEventArgs e)
        {
            PointF pt = WA.ScreenPtToDataPt(e.Location, false);
            GraphicShape tmp = WA.GraphicsData.GetSelectedObject();
            if (tmp != null && tmp.EditMode > 0 && (e.Button == MouseButtons.Left))
            {
                if (tmp.IsPtCloseOutline(pt))
                {
                    WA.PointForAddIn = pt;
                    WA.AddPoint();
                    WA.Refresh();
                    return;
                }
            }

            // In embroidery, a double-click while objects are selected opens their properties.
            if (WA.AppName == AppType.Embroidery)
            {
                if (WA.GraphicsData.SelectionCount > 0)
                {
                    WA.SetProperty();
                    return;
                }
            }
            else if (WA.AppName == AppType.FontDesigner || WA.AppName == AppType.FontPatternDesigner)
            {
                // In the font designers, with the pointer active, the mode becomes GroupSelect, so
                // the next left release runs a rectangle selection.
                if (WA.ActiveTool == DrawToolType.Pointer)
                {
                    _selectMode = SelectMode.GroupSelect;
                }
            }
        }

        /// <summary>
        /// Arrow keys nudge the selection by 1/ZoomScale data units per press, for example 0.25 at
        /// ZoomScale 4. Each key moves along one axis only, and other keys do nothing.
        /// </summary>
        public override void OnKeyDown(WorkArea WA, KeyEventArgs e)
        {
            float dx = 0, dy = 0;

            switch (e.KeyCode)
            {
                case Keys.Left:
                    dx = -1.0f / WA.ZoomScale;
                    break;

                case Keys.Right:
                    dx = 1.0f / WA.ZoomScale;
                    break;

                case Keys.Up:
                    dy = -1.0f / WA.ZoomScale;
                    break;

                case Keys.Down:
                    dy = 1.0f / WA.ZoomScale;
                    break;
            }

            if (dx != 0 || dy != 0)
            {
                WA.MoveObject(dx, dy);               
                WA.UpdateMarkPreview();
                WA.Refresh();
            }
        }

        /// <summary>
        /// Orders the two corners so that width and height are never negative; for example, (10,40)
        /// and (4,20) give x 4, y 20, width 6 and height 20. The swaps change only the local copies
        /// of the points.
        /// </summary>
        protected RectangleF GetNormalizedRectangle(PointF P1, PointF P2)
        {
            if (P2.X < P1.X)
            {
                float tmpx = P2.X;
                P2.X = P1.X;
                P1.X = tmpx;
            }
            if (P2.Y < P1.Y)
            {
                float tmpy = P2.Y;
                P2.Y = P1.Y;
                P1.Y = tmpy;
            }

            return new RectangleF(P1.X, P1.Y, P2.X - P1.X, P2.Y - P1.Y);
        }

        /// <summary>
        /// Computes the scale factors for a resize preview. The cursor is first turned back into
        /// the shape's unrotated frame. The dragged handle then decides which edge or corner moves.
        /// Each factor is the new span divided by the span between handles 1 and 5.
        /// </summary>
        private void GetResizingScale(GraphicShape shapeObj, out float ScaleX, out float ScaleY)
        {
            ScaleX = 1;
            ScaleY = 1;

            if (shapeObj != null)
            {
                PointF edgePt = new PointF(0, 0);
                PointF movingPt = new PointF(0, 0);

                // For a rotated shape, the cursor is rotated by the negative rotation around the
                // centre, so the handle maths works on axis-aligned positions.
                PointF pt2 = (shapeObj.Rotation == 0 ? _lastPoint : GeoMath.Rotate(_lastPoint, shapeObj.Center, -shapeObj.Rotation));

                // Handles 1 and 5 move the cursor corner against the opposite corner. For example,
                // with handle 1 at (0,0) and handle 5 at (100,50), dragging handle 5 to (150,75)
                // gives factors 1.5 and 1.5, and dragging handle 1 to (20,10) gives 0.8 and 0.8.
                switch (_selectObjectHandle)
                {
                    case 1:
                        shapeObj.GetHandleXY(5, out edgePt);
                        movingPt = pt2;
                        break;

                    // Handle 2 moves only Y on the handle 1 side, so ScaleX works out to 1.
                    case 2:
                        shapeObj.GetHandleXY(5, out edgePt);
                        shapeObj.GetHandleXY(1, out movingPt);
                        movingPt.Y = pt2.Y;
                        break;

                    // Handles 3 and 7 each measure the cursor against the other's stored position,
                    // changing both axes.
                    case 3:
                        shapeObj.GetHandleXY(7, out edgePt);
                        movingPt.X = edgePt.X;
                        movingPt.Y = pt2.Y;
                        edgePt.X = pt2.X;
                        break;

                    // Handle 4 moves only X on the handle 5 side, so ScaleY stays 1.
                    case 4:
                        shapeObj.GetHandleXY(5, out edgePt);
                        edgePt.X = pt2.X;
                        shapeObj.GetHandleXY(1, out movingPt);
                        break;

                    case 5:
                        edgePt = pt2;
                        shapeObj.GetHandleXY(1, out movingPt);
                        break;

                    // Handle 6 moves only Y on the handle 5 side, so ScaleX works out to 1.
                    case 6:
                        shapeObj.GetHandleXY(5, out edgePt);
                        edgePt.Y = pt2.Y;
                        shapeObj.GetHandleXY(1, out movingPt);
                        break;
                    case 7:
                        shapeObj.GetHandleXY(3, out edgePt);
                        movingPt.X = pt2.X;
                        movingPt.Y = edgePt.Y;
                        edgePt.Y = pt2.Y;
                        break;

                    // Handle 8 moves only X on the handle 1 side, so ScaleY works out to 1.
                    case 8:
                        shapeObj.GetHandleXY(5, out edgePt);
                        shapeObj.GetHandleXY(1, out movingPt);
                        movingPt.X = pt2.X;
                        break;
                }

                shapeObj.GetHandleXY(1, out PointF p1);
                shapeObj.GetHandleXY(5, out PointF p5);

                // A zero span leaves the factor at 1 instead of dividing by zero; a cursor dragged
                // past the opposite edge gives a negative factor.
                if (p5.X - p1.X != 0)
                    ScaleX = (edgePt.X - movingPt.X) / (p5.X - p1.X);

                if (p5.Y - p1.Y != 0)
                    ScaleY = (edgePt.Y - movingPt.Y) / (p5.Y - p1.Y);
            }
        }

        /// <summary>
        /// Adjusts a move delta so the top-left of the object's SizeRectangle lands on the grid.
        /// For example, with X at 12.3 and dx at 5, if PointSnapToGrid maps 17.3 to 20, dx becomes
        /// 7.7. A null object leaves the delta unchanged.
        /// </summary>
        private void GetSnapMove(WorkArea WA, GraphicShape shapeObj, ref float dx, ref float dy)
        {
            if (shapeObj != null)
            {
                PointF pt1 = new PointF(shapeObj.SizeRectangle.X + dx, shapeObj.SizeRectangle.Y + dy);
                PointF pt2 = WA.PointSnapToGrid(pt1);
                dx = pt2.X - shapeObj.SizeRectangle.X;
                dy = pt2.Y - shapeObj.SizeRectangle.Y;
            }
        }
    }

    /// <summary>
    /// Ruler tool: a left press anchors a measuring line, mouse moves stretch it, and any release
    /// or double-click ends it.
    /// </summary>
    internal class toolRuler : GraphicTool
    {
        public toolRuler()
        {
            ToolCursor = Cursors.Cross;
        }

        public override void OnMouseDown(WorkArea WA, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
                return;

            // The measure points are raw screen coordinates, not data coordinates.
            WA.MeasurePt1 = new PointF(e.X, e.Y);
            WA.MeasurePt2 = WA.MeasurePt1;
            // The buffer result is kept in bImageBuffer, which a release or double-click sets back
            // to false.
            WA.bImageBuffer = WA.DrawImageBuffer();

            WA.bDrawMeasure = true;
            WA.Refresh();
        }

        public override void OnMouseMove(WorkArea WA, MouseEventArgs e)
        {
            // The end point follows the cursor on every move, whether or not a button is held.
            WA.MeasurePt2 = new PointF(e.X, e.Y);
            WA.Refresh();
        }

        public override void OnMouseUp(WorkArea WA, MouseEventArgs e)
        {
            // A release of any button ends the measurement.
            WA.bImageBuffer = false;
            WA.bDrawMeasure = false;
            WA.Refresh();
        }

        public override void OnMouseDoubleClick(WorkArea WA, MouseEventArgs e)
        {
            // Same reset as a release.
            WA.bImageBuffer = false;
            WA.bDrawMeasure = false;
            WA.Refresh();
        }
    }
}
