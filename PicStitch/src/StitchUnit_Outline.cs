/*
 * Handles mouse selection of outlines and regions on a zoomed canvas, and sets or clears stitch
 * parameters for whatever is selected. A click is scaled by zoom_scale and hit-tested against
 * Bezier paths built from control-point lists. Hits are stored in the shared selection lists
 * Selected_LinkOutline, Selected_OutlineIdx and Selected_BlockIdx. The set and remove methods read
 * those lists to change the parameter lists Set_BlockPara and Set_OutlinePara, then call
 * UnSelectedAll and RefreshParaInfo. Because UnSelectedAll disposes per-selection objects and
 * redraws, the selection has to be rebuilt after each parameter change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace PicStitch
{
    public partial class StitchUnit : IDisposable
    {
        /// <summary>
        /// Hit-tests a click against every outline and grows or shrinks an ordered chain in
        /// Selected_LinkOutline. Returns -1 when nothing is hit or an exception occurs, 0 when an
        /// outline is hit but the chain stays the same, and 1 when the chain changed.
        /// GetOutlineStitchParameter and Refresh run only in that last case.
        /// </summary>
        private int SelectOutLineForLink(int x,int y)
        {
            try
            {
                // SelectedOLFrom is emptied on every call, including clicks that hit nothing.
                SelectedOLFrom.Clear();
                // The click is scaled into the same space as ScaledCPsF, e.g. x=200 at zoom_scale
                // 1.5 gives 300. Convert.ToInt16 rounds to the nearest value and throws
                // OverflowException outside the short range; the catch turns that into -1.
                x = Convert.ToInt16(Convert.ToSingle(x) * zoom_scale);
                y = Convert.ToInt16(Convert.ToSingle(y) * zoom_scale);
                int selectedOutlineIdx = -1;
                // The 10-wide pen sets the hit band: IsOutlineVisible accepts points within the
                // stroke, about 5 scaled units either side of the curve.
                Pen p = new Pen(Color.Black, 10);
                // Outlines are tested in list order, and the first one hit wins because of the
                // break, even where curves overlap.
                for (int i = 0; i < ScaledCPsF.Count; i++)
                {
                    GraphicsPath gp = new GraphicsPath();
                    List<PointF> Ptf = ScaledCPsF[i];
                    // AddBeziers reads each list as a start point followed by groups of three
                    // points, so each ScaledCPsF entry must have that shape.
                    gp.AddBeziers(Ptf.ToArray());
                    if (gp.IsOutlineVisible(new Point(x, y), p))
                    {
                        selectedOutlineIdx = i;
                        break;
                    }
                }
                int isResult = -1;
                if (selectedOutlineIdx >= 0)
                {
                    // A hit alone gives 0; only an actual change to the chain raises the result to
                    // 1.
                    isResult = 0;
                    //上次已在LinkOutLine
                    if (InSelectedLinkeOutline(selectedOutlineIdx ))
                    {
                        // Only the last link can be removed by clicking it again. Clicking an
                        // earlier member of the chain leaves it unchanged and returns 0.
                        if (Selected_LinkOutline[Selected_LinkOutline.Count-1].OutlineIdx == selectedOutlineIdx)
                        {
                            Selected_LinkOutline.RemoveAt(Selected_LinkOutline.Count - 1);
                            isResult =1;
                        }
                    }
                    else 
                    {
                        if (Selected_LinkOutline.Count > 0)
                        {
                            int lastidx = Selected_LinkOutline[Selected_LinkOutline.Count-1].OutlineIdx;
                            // connected is indexed [previous outline, new outline]. Only a
                            // positive value allows the join; zero or less leaves the chain as it
                            // is and returns 0.
                            int connectPosition = connected[lastidx, selectedOutlineIdx];
                            if (connectPosition > 0)
                            {
                                if (Selected_LinkOutline.Count > 1)
                                {
                                    // With two or more links the chain's direction is already
                                    // fixed, so the new outline must begin or end exactly at the
                                    // last point of the last link. The test uses exact PointF
                                    // equality on the unscaled CPsF, with no tolerance.
                                    SetLink LastLink = Selected_LinkOutline[Selected_LinkOutline.Count-1];
                                    //檢查方向是否正確，方向：首->尾、或者尾->首，只能介在兩個PosibleLink之間
                                    PointF testP = LastLink.O_CPsF[LastLink.O_CPsF.Count - 1];
                                    if (testP == CPsF[selectedOutlineIdx][0] || testP == CPsF[selectedOutlineIdx][CPsF[selectedOutlineIdx].Count - 1])
                                    {
                                        SetLink setLink = new SetLink(true);
                                        setLink.OutlineIdx = selectedOutlineIdx;
                                        // Copying the lists means the Reverse calls below reorder
                                        // only the copies and leave the order in CPs and CPsF
                                        // untouched.
                                        setLink.O_CP = new List<ControlPoint>(CPs[selectedOutlineIdx]);
                                        setLink.O_CPsF = new List<PointF>(CPsF[selectedOutlineIdx]);
                                        // When the shared point is the new outline's last point,
                                        // the copy is reversed so the chain stays continuous.
                                        // Example: the chain ends at P and the outline runs Q…P,
                                        // so it is stored as P…Q.
                                        if (testP == CPsF[selectedOutlineIdx][CPsF[selectedOutlineIdx].Count - 1])
                                        {
                                            setLink.O_CP.Reverse();
                                            setLink.O_CPsF.Reverse();
                                        }
                                        Selected_LinkOutline.Add(setLink);

                                        isResult = 1;
                                    }
                                }
                                else
                                {
                                    //依照位置是否需旋轉
                                    if (connectPosition == 1 || connectPosition == 2)
                                    {
                                        // With exactly one link the chain has no direction yet, so
                                        // connectPosition decides which ends meet. Traced: 1
                                        // reverses only the first link, 2 reverses both, 4 or 5
                                        // reverse only the new link, and any other positive value
                                        // reverses neither.
                                        Selected_LinkOutline[0].O_CP.Reverse();
                                        Selected_LinkOutline[0].O_CPsF.Reverse();
                                    }
                                    SetLink nextLink = new SetLink(true);
                                    nextLink.OutlineIdx = selectedOutlineIdx;
                                    nextLink.O_CP = new List<ControlPoint>(CPs[selectedOutlineIdx]);
                                    nextLink.O_CPsF = new List<PointF>(CPsF[selectedOutlineIdx]);

                                    if (connectPosition == 4 || connectPosition == 5 || connectPosition == 2)
                                    {
                                        nextLink.O_CP.Reverse();
                                        nextLink.O_CPsF.Reverse();
                                    }
                                    Selected_LinkOutline.Add(nextLink);

                                    isResult = 1;
                                }
                            }
                        }
                        else
                        {
                            // An empty chain accepts any hit outline as its first link, with no
                            // connection check.
                            SetLink first = new SetLink(true);
                            first.OutlineIdx = selectedOutlineIdx;
                            first.O_CP = new List<ControlPoint>(CPs[selectedOutlineIdx]);
                            first.O_CPsF = new List<PointF>(CPsF[selectedOutlineIdx]);
                            Selected_LinkOutline.Add(first);

                            isResult = 1;
                        }
                    }
                }
                if (isResult == 1)
                {
                    // Runs only when the chain changed, so clicks that add or remove nothing cause
                    // no recalculation or repaint.
                    GetOutlineStitchParameter();
                    Refresh();
                }
                return isResult;
            }
            catch
            {
                // Any exception reports -1, the same result as a miss.
                return -1;
            }

        }

        /// <summary>
        /// Toggles the region under the click in Selected_BlockIdx and returns true when a region
        /// was hit. UnSelectedAll(0) empties Selected_BlockIdx, so without MultiSelect only one
        /// region stays selected. UnSelectedAll(2) clears only the outline selections, so with
        /// MultiSelect clicks add and remove regions one at a time.
        /// </summary>
        private bool SelectBlock(int x, int y)
        {
            try
            {
                bool isResult = false;
                if (!MultiSelect)
                    UnSelectedAll(0);
                else
                    UnSelectedAll(2);
                x = Convert.ToInt16(Convert.ToSingle(x) * zoom_scale);
                y = Convert.ToInt16(Convert.ToSingle(y) * zoom_scale);

                int selectedBlockIdx=-1;
                List<int> testIdxs = new List<int>();
                List<RectangleF> rects = new List<RectangleF>();
                // Each region's path holds all of its Region_Outline loops as closed figures.
                // IsVisible uses the path's default alternate fill, so a click inside an inner
                // loop (a hole) misses that region.
                for (int i = 0; i < Block_Outline.Count; i++)
                {
                    GraphicsPath gp = new GraphicsPath();
                    for (int j = 0; j < Block_Outline[i].Region_Outline.Count; j++)
                    {
                        LinkedOutline lOutline =Block_Outline[i].Region_Outline[j];
                        // The loop's control points are expanded by GenBezierPath and scaled by
                        // zoom_scale so they match the scaled click.
                        List<PointF> Ptf = new List<PointF>(clsFunction.ConvertToPointFListWithScale(clsFunction.GenBezierPath(lOutline.LinkedCPsF), zoom_scale));
                        gp.AddBeziers(Ptf.ToArray());
                        gp.CloseFigure();
                    }
                    if (gp.IsVisible(new Point(x, y)))
                    {
                        testIdxs.Add(i);
                        rects.Add(gp.GetBounds());
                    }
                }
                if (testIdxs.Count == 1)
                    selectedBlockIdx = testIdxs[0];
                else if (testIdxs.Count > 1)
                {
                    // When several regions contain the click, each candidate's bounds are compared
                    // only with the candidate before it. The last one that is both narrower and
                    // shorter than its predecessor is picked. Example: bounds 100x100, 50x50,
                    // 80x80 pick the second, because 80x80 is not smaller than 50x50.
                    int chooseIdx = 0;
                    for (int i = 1; i < rects.Count; i++)
                    {
                        if (rects[i].Width < rects[i - 1].Width && rects[i].Height < rects[i - 1].Height)
                            chooseIdx = i;
                    }

                    selectedBlockIdx = testIdxs[chooseIdx];
                }

                if (selectedBlockIdx >= 0)
                {
                    // A second click on a selected region deselects it; either way the call counts
                    // as a change.
                    if (!Selected_BlockIdx.Contains(selectedBlockIdx))
                        Selected_BlockIdx.Add(selectedBlockIdx);
                    else Selected_BlockIdx.Remove(selectedBlockIdx);
                    isResult = true;
                }
                if (isResult)
                {
                    GetBlockStitchParameter();
                    Refresh();
                }
                return isResult;
            }
            catch
            {
                // Any exception returns false without redrawing.
                return false;
            }
        }
        /// <summary>
        /// Single-region selection for parameter editing. paraaction 7 works with the centre point
        /// and 8 with the start and end points. A click near a handle of the region already
        /// selected only arms a flag. Otherwise the selection is replaced by the region under the
        /// click, but only if that region already has an entry in Set_BlockPara. Exceptions are
        /// rethrown, not swallowed.
        /// </summary>
        private bool SelectBlock2(int x, int y)
        {
            try
            {
                #region 如果希望SetCenterPoint，只能操作SelectBlock已選中的，而非其他
                // The handle checks use the raw click because the stored points are in scale-1
                // coordinates; the click is scaled by zoom_scale only further down. Only
                // Selected_BlockPara[0] is checked.
                if (Selected_BlockIdx.Count > 0)
                {
                    if (paraaction == 7 && ShowCenterPoint == true && SetCenterPoint == false)
                    {
                        PointF centerPoint = Selected_BlockPara[0].StitchPara.CenterP;
                        // Plain Euclidean distance, e.g. centre (100,100) and click (106,108) give
                        // exactly 10, which still grabs the handle.
                        double dist = Math.Sqrt((centerPoint.X - x) * (centerPoint.X - x) + (centerPoint.Y - y) * (centerPoint.Y - y));
                        if (dist <= 10)
                        {
                            SetCenterPoint = true;
                            Refresh();
                            return true;
                        }
                    }
                    if (paraaction == 8 && ShowBlockStartEndPoint == true )
                    {
                        
                        // The start handle is tested first. Defaults put start and end on the same
                        // point, so the first click there arms the start; only once
                        // SetBlockStartPoint is true can a click arm the end.
                        if (SetBlockStartPoint == false)
                        {
                            // An empty start point is filled with the default just before the
                            // test, so a newly selected region always has a handle to hit.
                            if (Selected_BlockPara[0].StitchPara.StartP == PointF.Empty)
                                SetDefaultBlockStartEndPoint(ref Selected_BlockPara,0);
                            PointF centerPoint = Selected_BlockPara[0].StitchPara.StartP;
                            double dist = Math.Sqrt((centerPoint.X - x) * (centerPoint.X - x) + (centerPoint.Y - y) * (centerPoint.Y - y));
                            if (dist <= 10)
                            {
                                SetBlockStartPoint = true;
                                Refresh();
                                return true;
                            }
                        }
                        if (SetBlockEndPoint == false)
                        {
                            if (Selected_BlockPara[0].StitchPara.EndP == PointF.Empty)
                                SetDefaultBlockStartEndPoint(ref Selected_BlockPara,0);
                            PointF centerPoint = Selected_BlockPara[0].StitchPara.EndP;
                            double dist = Math.Sqrt((centerPoint.X - x) * (centerPoint.X - x) + (centerPoint.Y - y) * (centerPoint.Y - y));
                            if (dist <= 10)
                            {
                                SetBlockEndPoint = true;
                                Refresh();
                                return true;
                            }
                        }
                    }
                }
                #endregion

                bool isResult = false;
                // Unlike SelectBlock, the whole selection is always cleared, so this path leaves
                // at most one region selected.
                UnSelectedAll(0);
                x = Convert.ToInt16(Convert.ToSingle(x) * zoom_scale);
                y = Convert.ToInt16(Convert.ToSingle(y) * zoom_scale);

                int selectedBlockIdx = -1;
                List<int> testIdxs = new List<int>();
                List<RectangleF> rects = new List<RectangleF>();
                for (int i = 0; i < Block_Outline.Count; i++)
                {
                    GraphicsPath gp = new GraphicsPath();
                    for (int j = 0; j < Block_Outline[i].Region_Outline.Count; j++)
                    {
                        LinkedOutline lOutline = Block_Outline[i].Region_Outline[j];
                        List<PointF> Ptf = new List<PointF>(clsFunction.ConvertToPointFListWithScale(clsFunction.GenBezierPath(lOutline.LinkedCPsF), zoom_scale));
                        gp.AddBeziers(Ptf.ToArray());
                        gp.CloseFigure();
                    }
                    if (gp.IsVisible(new Point(x, y)))
                    {
                        testIdxs.Add(i);
                        rects.Add(gp.GetBounds());
                    }
                }
                if (testIdxs.Count == 1)
                    selectedBlockIdx = testIdxs[0];
                else if (testIdxs.Count > 1)
                {
                    int chooseIdx = 0;
                    for (int i = 1; i < rects.Count; i++)
                    {
                        if (rects[i].Width < rects[i - 1].Width && rects[i].Height < rects[i - 1].Height)
                            chooseIdx = i;
                    }

                    selectedBlockIdx = testIdxs[chooseIdx];
                }
                else UnSelectedAll(0);

                if (selectedBlockIdx >= 0)
                {
                    if (!Selected_BlockIdx.Contains(selectedBlockIdx))
                    {
                        // A region with no entry in Set_BlockPara is never selected here, and
                        // isResult stays false.
                        for (int i = 0; i < Set_BlockPara.Count; i++)
                        {
                            BlockPara bp = Set_BlockPara[i];
                            if (bp.BlockIdx == selectedBlockIdx)
                            {
                                Selected_BlockIdx.Add(selectedBlockIdx);
                                // In centre mode, a region counts as selected only when its stitch
                                // type is Triangle or Circle. For any other type the index is
                                // removed again and isResult stays false, so no redraw happens.
                                if (paraaction == 7 &&
                                    (bp.StitchPara.BlockStitchType == CommonLib.ZH_StitchGlobal.BlockStitchOptionType.Triangle || bp.StitchPara.BlockStitchType == CommonLib.ZH_StitchGlobal.BlockStitchOptionType.Circle))
                                {                                   
                                    ShowCenterPoint = true;
                                    SetCenterPoint = false;
                                    
                                    isResult = true;
                                }
                                else if (paraaction == 8)
                                {                         
                                    // In mode 8 any stitch type qualifies. Both flags are reset so
                                    // the next click near a handle arms it.
                                    ShowBlockStartEndPoint = true;
                                    SetBlockStartPoint = false;
                                    SetBlockEndPoint = false;

                                    isResult = true;
                                }
                                else Selected_BlockIdx.Remove(selectedBlockIdx);
                                break;
                            }
                        }
                    }
                }
                if (isResult)
                {
                    // Runs before the mode checks below, which read Selected_BlockPara.
                    GetBlockStitchParameter();
                    if (paraaction == 7)
                    {
                        // A default centre is computed only for a single selected entry that has
                        // none, and it is written back into Selected_BlockPara.
                        if (Selected_BlockPara.Count == 1 && Selected_BlockPara[0].StitchPara.CenterP == PointF.Empty)
                            SetBlockCenterPoint(ref Selected_BlockPara,0);
                    }
                    else if (paraaction == 8)
                    {
                        // Uses the first loop of the selected region. Its expanded Bezier points
                        // build the OutlineInterpolation kept in the OI field.
                        LinkedOutline olO = Block_Outline[Selected_BlockIdx[0]].Region_Outline[0];
                        List<PointF> Ptf = clsFunction.GenBezierPath(olO.LinkedCPsF);
                        OI = new OutlineInterpolation(CommonLib.ZH_StitchGlobal.VectorPathType.SEPS, Ptf.ToArray());
                    }
                    Refresh();
                }
                return isResult;
            }
            catch (Exception ex)
            {
                // The exception is wrapped with the same message and rethrown to the caller.
                throw new Exception(ex.Message, ex);
            }
        }
        /// <summary>
        /// Clears everything, then selects every region index from 0 to Count-1. Returns false only
        /// when an exception occurs.
        /// </summary>
        public bool SelectBlockAll()
        {
            try
            {
                UnSelectedAll(0);    
                for (int i = 0; i < Block_Outline.Count; i++)
                    Selected_BlockIdx.Add(i);
                GetBlockStitchParameter();
                Refresh();
                RefreshParaInfo();
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Empties selection lists by action code. 0 clears all three lists and disposes each chain
        /// link first; 1 clears only the region indexes; 2 clears the outline lists without
        /// disposing the links. Any other code does nothing.
        /// </summary>
        private void ClearSelect(int ActionType)
        {
            if (ActionType==0)
            {
                Selected_OutlineIdx.Clear();
                for (int i = 0; i < Selected_LinkOutline.Count; i++)
                    Selected_LinkOutline[i].Dispose();
                Selected_LinkOutline.Clear();
                Selected_BlockIdx.Clear();
            }
            else if (ActionType == 1)
                Selected_BlockIdx.Clear();
            else if (ActionType == 2)
            {
                Selected_OutlineIdx.Clear();
                Selected_LinkOutline.Clear();
            }
        }
        /// <summary>
        /// Uses the same action codes as ClearSelect. It clears the matching parameter views first,
        /// then the selection lists, then disposes MA and redraws. Exceptions are swallowed, so a
        /// failure partway leaves the selection partly cleared with no signal.
        /// </summary>
        public void UnSelectedAll(int ActionType)
        {
            try
            {
                if (ActionType == 0)
                {
                    Selected_BlockPara.Clear();
                    // Each entry's Linked_Outline is disposed before the list is emptied.
                    for (int i = 0; i < Selected_OutlinePara.Count; i++)
                        Selected_OutlinePara[i].Linked_Outline.Dispose();
                    Selected_OutlinePara.Clear();
                }
                else if (ActionType == 1)
                {
                    Selected_BlockPara.Clear();
                }
                else if (ActionType == 2)
                {
                    for (int i = 0; i < Selected_OutlinePara.Count; i++)
                        Selected_OutlinePara[i].Linked_Outline.Dispose();
                    Selected_OutlinePara.Clear();
                }

                ClearSelect(ActionType);

                // MA is set to null after disposing so it is not disposed a second time on a later
                // call.
                if (MA != null)
                {
                    MA.Dispose();
                    MA = null;
                }
                DrawOutLines();
            }
            catch { }
        }

        #region RemoveParameter
        /// <summary>
        /// Asks for confirmation, then resets the stitch parameters of every selected region that
        /// has an entry. Entries stay in Set_BlockPara with reset values, and selected regions
        /// without an entry are skipped. Returns false with no selection, on No, or on an
        /// exception.
        /// </summary>
        public bool RemoveBlockParameter()
        {
            if (Selected_BlockIdx.Count > 0)
            {
                string title = "Question";
                string message = "Clear Region Stitch Parameter ?";
                // An empty string from ApplyMessage means no translation, so the English text is
                // kept. The dialog's default button is No.
                if (CommonLib.Settings.curLanguage != null)
                {
                    string useStr = CommonLib.Settings.curLanguage.ApplyMessage("MsgTip_Question");
                    title = (useStr == "" ? title : useStr);
                    useStr = CommonLib.Settings.curLanguage.ApplyMessage("Msg_ClearRegion");
                    message = (useStr == "" ? message : useStr);
                }
                if (MessageBox.Show(message, title, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                    return false;
            }
            else return false;

            try
            {
                if (Selected_BlockIdx.Count > 0)
                {
                    for (int i = 0; i < Selected_BlockIdx.Count; i++)
                    {
                        for (int j = 0; j < Set_BlockPara.Count; j++)
                        {
                            if (Set_BlockPara[j].BlockIdx == Selected_BlockIdx[i])
                            {
                                // Read, change, write back, so the reset reaches the list even if
                                // BlockPara is a value type.
                                BlockPara tmp = Set_BlockPara[j];
                                tmp.StitchPara.Initialize();
                                Set_BlockPara[j] = tmp;
                                break;
                            }
                        }
                    }
                    UnSelectedAll(0);
                    RefreshParaInfo();
                    return true;
                }
                else return false;

            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Asks for confirmation even when there is nothing to clear. After Yes it returns true
        /// whether or not any entry existed, and the selection is cleared only when entries exist.
        /// </summary>
        public bool RemoveAllBlockParameter()
        {
            try
            {
                string title = "Question";
                string message = "Clear All Regions Stitch Parameter ?";
                if (CommonLib.Settings.curLanguage != null)
                {
                    string useStr = CommonLib.Settings.curLanguage.ApplyMessage("MsgTip_Question");
                    title = (useStr == "" ? title : useStr);
                    useStr = CommonLib.Settings.curLanguage.ApplyMessage("Msg_ClearAllRegions");
                    message = (useStr == "" ? message : useStr);
                }
                if (MessageBox.Show(message, title, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                    return false;
                if (Set_BlockPara.Count > 0)
                {
                    for (int i = Set_BlockPara.Count - 1; i >= 0; i--)
                    {
                        BlockPara tmp = Set_BlockPara[i];
                        tmp.StitchPara.Initialize();
                        Set_BlockPara[i]=tmp;
                    }
                    UnSelectedAll(0);
                    RefreshParaInfo();
                }
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Resets outline parameters for the current selection. A one-link chain resets a matching
        /// single-outline entry. Single outlines reset their own entry or are split out of a linked
        /// entry. A longer chain resets or splits the linked entry it matches, and then any
        /// single-outline entries for its links. The selection is always cleared afterwards.
        /// </summary>
        public bool RemoveOutlineParameter()
        {
            if (Selected_OutlineIdx.Count > 0 || Selected_LinkOutline.Count>0)
            {
                string title = "Question";
                string message = "Clear Outline Stitch Parameter ?";
                if (CommonLib.Settings.curLanguage != null)
                {
                    string useStr = CommonLib.Settings.curLanguage.ApplyMessage("MsgTip_Question");
                    title = (useStr == "" ? title : useStr);
                    useStr = CommonLib.Settings.curLanguage.ApplyMessage("Msg_ClearOutline");
                    message = (useStr == "" ? message : useStr);
                }
                if (MessageBox.Show(message, title, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                    return false;
            }
            else return false;

            try
            {
                bool isResult = false;
                //SingalLines
                if (Selected_OutlineIdx.Count > 0 || Selected_LinkOutline.Count==1)
                {
                    //本次只選了一組Linked
                    if(Selected_LinkOutline.Count == 1)
                    {
                        // Matches only single-outline entries by OutlineIdx; a linked entry that
                        // contains this outline is not touched here.
                        for (int j = 0; j < Set_OutlinePara.Count; j++)
                        {
                            if (Set_OutlinePara[j].OutlineIdx == Selected_LinkOutline[0].OutlineIdx)
                            {
                                isResult = true;
                                OutlinePara tmp0 = Set_OutlinePara[j];
                                tmp0.StitchPara.Initialize();
                                Set_OutlinePara[j] = tmp0;
                                break;
                            }
                        }
                    }
                    else  //從Linked選擇了一條Outline單獨釋放
                    {
                        for (int i = 0; i < Selected_OutlineIdx.Count; i++)
                        {
                            for (int j = 0; j < Set_OutlinePara.Count; j++)
                            {
                                // For each selected index, an entry with exactly that OutlineIdx
                                // is reset; otherwise a linked entry containing it is split.
                                if (Set_OutlinePara[j].OutlineIdx == Selected_OutlineIdx[i])//Single Outline
                                {
                                    isResult = true;
                                    OutlinePara tmp0 = Set_OutlinePara[j];
                                    tmp0.StitchPara.Initialize();
                                    Set_OutlinePara[j] = tmp0;
                                    break;
                                }
                                else if(Set_OutlinePara[j].Linked_Outline.OutlineIdx.Contains(Selected_OutlineIdx[i]))
                                {
                                    //從Linked選擇了一條Outline單獨釋放
                                    List<LinkedOutline> lOutlines = new List<LinkedOutline>();
                                    // Only when SplitLinkedOutline succeeds is the linked entry
                                    // replaced by the pieces it returns in lOutlines.
                                    if (SplitLinkedOutline(Set_OutlinePara[j].Linked_Outline, Selected_OutlineIdx[i], ref lOutlines))
                                    {
                                        // tmpPara holds the old settings, which the pieces left
                                        // after the split keep.
                                        CommonLib.ZH_StitchGlobal.LineStitchPara tmpPara = Set_OutlinePara[j].StitchPara;
                                        // The old entry is removed and the pieces are appended at
                                        // the end. A piece with one outline becomes a
                                        // single-outline entry, and a longer piece becomes a
                                        // copied linked entry.
                                        Set_OutlinePara.RemoveAt(j);
                                        for (int k = 0; k < lOutlines.Count; k++)
                                        {
                                            OutlinePara tagO = new OutlinePara(true);
                                            if (lOutlines[k].OutlineIdx.Count == 1)
                                                tagO.OutlineIdx = lOutlines[k].OutlineIdx[0];
                                            else
                                                tagO.Linked_Outline = new LinkedOutline(lOutlines[k]);
                                            tagO.StitchPara = tmpPara;
                                            Set_OutlinePara.Add(tagO);
                                        }
                                        isResult = true;
                                        // The break is needed because RemoveAt shifted the
                                        // indexes; it ends only the j loop, so the next selected
                                        // index is still handled.
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                else if (Selected_LinkOutline.Count>0)
                {
                    // The chain's outline indexes are collected in chain order for the comparison
                    // below.
                    List<int> LinkedUIdxs = new List<int>();
                    for (int i = 0; i < Selected_LinkOutline.Count; i++) 
                        LinkedUIdxs.Add(Selected_LinkOutline[i].OutlineIdx);
                    for (int j = 0; j < Set_OutlinePara.Count; j++)
                    {
                        if (Set_OutlinePara[j].Linked_Outline.OutlineIdx.Count > 0)
                        {
                            // Only entries with a linked outline are compared. Results 0 or 1
                            // reset the whole entry, results 2 or 3 split it, and any other result
                            // skips it. The first entry acted on ends the loop.
                            int connectresult = clsFunction.funCompareList(Set_OutlinePara[j].Linked_Outline.OutlineIdx, LinkedUIdxs);
                            if (connectresult == 0 || connectresult == 1)
                            {
                                isResult = true;
                                OutlinePara tmp0 = Set_OutlinePara[j];
                                tmp0.StitchPara.Initialize();
                                Set_OutlinePara[j] = tmp0;
                                break;
                            }
                            else if(connectresult==2 || connectresult == 3)
                            {
                                //從Linked選擇了一條以上並不是Totaly，須分離未被選取的，重寫parameter

                                List<LinkedOutline> lOutlines = new List<LinkedOutline>();

                                if (SplitLinkedOutline(Set_OutlinePara[j].Linked_Outline, LinkedUIdxs, ref lOutlines))
                                {
                                    CommonLib.ZH_StitchGlobal.LineStitchPara tmpPara = Set_OutlinePara[j].StitchPara;
                                    Set_OutlinePara.RemoveAt(j);
                                    for (int k = 0; k < lOutlines.Count; k++)
                                    {
                                        OutlinePara tagO = new OutlinePara(true);
                                        if (lOutlines[k].OutlineIdx.Count == 1)
                                            tagO.OutlineIdx = lOutlines[k].OutlineIdx[0];
                                        else
                                            tagO.Linked_Outline = new LinkedOutline(lOutlines[k]);
                                        tagO.StitchPara = tmpPara;
                                        Set_OutlinePara.Add(tagO);
                                    }
                                    isResult = true;
                                    break;
                                }
                            }
                        }
                    }
                    // Also resets single-outline entries (OutlineIdx not -1) for each link, so a
                    // chain whose links were set one by one is cleared too.
                    for (int i = 0; i < Selected_LinkOutline.Count; i++)
                    {
                        for (int j = 0; j < Set_OutlinePara.Count; j++)
                        {
                            if (Set_OutlinePara[j].OutlineIdx != -1 && Selected_LinkOutline[i].OutlineIdx == Set_OutlinePara[j].OutlineIdx)//Single Outline
                            {
                                OutlinePara tmp0 = Set_OutlinePara[j];
                                tmp0.StitchPara.Initialize();
                                Set_OutlinePara[j] = tmp0;
                                isResult = true;
                                break;
                            }
                        }
                    }
                }
                // The selection is cleared even when nothing matched and the result is false.
                UnSelectedAll(0);    
                RefreshParaInfo();
                return isResult;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Like RemoveAllBlockParameter for outlines: confirmation is always asked, each entry is
        /// reset in place, and the result is true after Yes.
        /// </summary>
        public bool RemoveAllOutlineParameter()
        {
            try
            {
                string title = "Question";
                string message = "Clear All Outlines Stitch Parameter ?";
                if (CommonLib.Settings.curLanguage != null)
                {
                    string useStr = CommonLib.Settings.curLanguage.ApplyMessage("MsgTip_Question");
                    title = (useStr == "" ? title : useStr);
                    useStr = CommonLib.Settings.curLanguage.ApplyMessage("Msg_ClearAllOutlines");
                    message = (useStr == "" ? message : useStr);
                }
                if (MessageBox.Show(message, title, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                    return false;
                if (Set_OutlinePara.Count > 0)
                {
                    for (int i = Set_OutlinePara.Count - 1; i >= 0; i--)
                    {
                        OutlinePara tmp0 = Set_OutlinePara[i];
                        tmp0.StitchPara.Initialize();
                        Set_OutlinePara[i] = tmp0;
                    }
                    UnSelectedAll(0);    
                    RefreshParaInfo();
                }
                return true;
            }
            catch
            {
                return false;
            }
        }
        #endregion

        #region Set BlockParameter
        /// <summary>
        /// Applies BP to every selected region unless its type is OFF, in which case nothing
        /// changes and "" is returned. Existing entries are rebuilt from BP but keep their centre,
        /// start, end and ObjectID; new entries get a computed centre. The result is "" on success
        /// or the exception message.
        /// </summary>
        public string SetBlockStitchParameter(CommonLib.ZH_StitchGlobal.BlockStitchPara BP)
        {
            try
            {
                bool isVerified = false;
                string sRetMsg = "";
                if (BP.BlockStitchType != CommonLib.ZH_StitchGlobal.BlockStitchOptionType.OFF)
                {

                    for (int i = 0; i < Selected_BlockIdx.Count; i++)
                    {
                        isVerified = false;
                        for (int j = 0; j < Set_BlockPara.Count; j++)
                        {
                            if (Selected_BlockIdx[i] == Set_BlockPara[j].BlockIdx)
                            {
                                isVerified = true;
                                BlockPara bp = new BlockPara(Set_BlockPara[j].BlockIdx, BP);
                                // Copying the old points keeps handles the user already placed
                                // when only the stitch settings change.
                                bp.StitchPara.CenterP = new PointF(Set_BlockPara[j].StitchPara.CenterP.X, Set_BlockPara[j].StitchPara.CenterP.Y);
                                bp.StitchPara.StartP = new PointF(Set_BlockPara[j].StitchPara.StartP.X, Set_BlockPara[j].StitchPara.StartP.Y);
                                bp.StitchPara.EndP = new PointF(Set_BlockPara[j].StitchPara.EndP.X, Set_BlockPara[j].StitchPara.EndP.Y);
                                // An existing entry with no centre gets one from the region's
                                // bounds.
                                if (bp.StitchPara.CenterP.IsEmpty)
                                    SetBlockCenterPoint(ref bp.StitchPara, Selected_BlockIdx[i]);
                                bp.StitchPara.ObjectID = Set_BlockPara[j].StitchPara.ObjectID;
                                Set_BlockPara[j] = bp;
                                break;
                            }
                        }
                        if (!isVerified)
                        {
                            BlockPara tmp = new BlockPara(Selected_BlockIdx[i], BP);
                            // A new region's centre is computed before the entry is added, so it
                            // is never stored without one.
                            SetBlockCenterPoint(ref tmp.StitchPara,Selected_BlockIdx[i]);
                            // A region that had no settings yet belongs to the shape of its outer path.
                            if (ShapeIDList.Count > 0) tmp.StitchPara.ObjectID = ShapeIDList[Block_Outline[Selected_BlockIdx[i]].Region_Outline[0].OutlineIdx[0]];
                            Set_BlockPara.Add(tmp);
                        }
                    }
                    UnSelectedAll(0);    
                    RefreshParaInfo();
                }
                return sRetMsg;
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }
        /// <summary>
        /// Sets CenterP, only when it is empty, to the middle of the bounding box of all the
        /// region's loops at scale 1; this is the box centre, not the area centroid. Example:
        /// bounds x=10, width 40, y=20, height 60 give (30,50). On an exception CenterP stays as it
        /// was.
        /// </summary>
        private void SetBlockCenterPoint(ref CommonLib.ZH_StitchGlobal.BlockStitchPara BP,int BIdx)
        {
            try
            {
                if (BP.CenterP == PointF.Empty)
                {
                    GraphicsPath gpath = new GraphicsPath();
                    for (int j = 0; j < Block_Outline[BIdx].Region_Outline.Count; j++)
                    {
                        List<PointF> PtfL = new List<PointF>(clsFunction.ConvertToPointFListWithScale(clsFunction.GenBezierPath(Block_Outline[BIdx].Region_Outline[j].LinkedCPsF), 1f));
                        gpath.AddBeziers(PtfL.ToArray());
                        gpath.CloseFigure();
                    }
                    RectangleF rect = gpath.GetBounds();
                    PointF centerP = new PointF(rect.X + rect.Width / 2, rect.Y + rect.Height / 2);
                    BP.CenterP = new PointF(centerP.X, centerP.Y);
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Same calculation for the entry at position idx in BP. idx is a position in that list,
        /// while the region comes from the entry's BlockIdx. The result is written back into the
        /// list.
        /// </summary>
        private void SetBlockCenterPoint(ref List<BlockPara> BP,int idx)
        {
            try
            {
                BlockPara bp_tmp = BP[idx];
                if (bp_tmp.StitchPara.CenterP == PointF.Empty)
                {
                    GraphicsPath gpath = new GraphicsPath();
                    for (int j = 0; j < Block_Outline[bp_tmp.BlockIdx].Region_Outline.Count; j++)
                    {
                        List<PointF> PtfL = new List<PointF>(clsFunction.ConvertToPointFListWithScale(clsFunction.GenBezierPath(Block_Outline[bp_tmp.BlockIdx].Region_Outline[j].LinkedCPsF), 1f));
                        gpath.AddBeziers(PtfL.ToArray());
                        gpath.CloseFigure();
                    }
                    RectangleF rect = gpath.GetBounds();
                    PointF centerP = new PointF(rect.X + rect.Width / 2, rect.Y + rect.Height / 2);
                    bp_tmp.StitchPara.CenterP = new PointF(centerP.X, centerP.Y);
                    BP[idx] = bp_tmp;
                }
            }
            catch
            {
            }
        }
        private void SetBlockStartEndPoint(ref CommonLib.ZH_StitchGlobal.BlockStitchPara BP, int BIdx)
        {
        }
        /// <summary>
        /// Only an empty StartP or EndP is filled, both with the first control point of the first
        /// path of the region's first loop. Start and end therefore begin at the same point.
        /// </summary>
        private void SetDefaultBlockStartEndPoint(ref List<BlockPara> BP,int idx)
        {
            try
            {
                BlockPara bp_tmp = BP[idx];
                PointF tmp = Block_Outline[bp_tmp.BlockIdx].Region_Outline[0].LinkedCPsF[0][0];
                if (bp_tmp.StitchPara.StartP == PointF.Empty)
                    bp_tmp.StitchPara.StartP = new PointF(tmp.X, tmp.Y);
                if (bp_tmp.StitchPara.EndP == PointF.Empty)
                    bp_tmp.StitchPara.EndP = new PointF(tmp.X, tmp.Y);
                BP[idx] = bp_tmp;
            }
            catch
            {
            }
        }
        /// <summary>
        /// A single-outline entry (OutlineIdx not -1) takes its first point from CPsF. A linked
        /// entry uses the first path of its Linked_Outline. Only empty start and end points are
        /// filled.
        /// </summary>
        private void SetDefaultOutlineStartEndPoint(ref List<OutlinePara> OP,int idx)
        {
            try
            {
                OutlinePara op_tmp = OP[idx];
                List<PointF> tmp = new List<PointF>();
                if (op_tmp.OutlineIdx != -1)
                    tmp = CPsF[op_tmp.OutlineIdx];
                else
                    tmp = op_tmp.Linked_Outline.LinkedCPsF[0];
                PointF tmp2 = tmp[0];
                if (op_tmp.StitchPara.StartP == PointF.Empty)
                    op_tmp.StitchPara.StartP = new PointF(tmp2.X, tmp2.Y);
                if (op_tmp.StitchPara.EndP == PointF.Empty)
                    op_tmp.StitchPara.EndP = new PointF(tmp2.X, tmp2.Y);
                OP[idx] = op_tmp;
            }
            catch
            {
            }
        }
        #endregion

        #region Set OutlineParameter
        /// <summary>
        /// Applies OP unless its type is OFF. Single outlines come first, then selected regions,
        /// then the link chain, and only the first non-empty group is used. Any message returned
        /// means failure, and the selection is kept; it is cleared only when the message is "".
        /// </summary>
        public string SetOutlineStitchParameter(CommonLib.ZH_StitchGlobal.LineStitchPara OP)
        {
            try
            {
                string sRetMsg = "";
                if (OP.LineStitchType !=CommonLib.ZH_StitchGlobal.LineStitchOptionType.OFF)
                {
                    if (Selected_OutlineIdx.Count > 0)
                    {
                        for (int i = 0; i < Selected_OutlineIdx.Count; i++)
                        {
                            // Stops at the first error message, so outlines handled before it keep
                            // their new parameters.
                            sRetMsg = SetStitchParameter_Outline(Selected_OutlineIdx[i], OP);
                            if (sRetMsg != "")
                                return sRetMsg;
                        }
                    }
                    else if (Selected_BlockIdx.Count > 0)
                        sRetMsg = SetStitchParameter_OutlineRegion(Selected_BlockIdx,OP);
                    else if (Selected_LinkOutline.Count > 0)
                        sRetMsg = SetStitchParameter_OutlineLink(OP);

                    if (sRetMsg == "")
                    {
                        UnSelectedAll(0);    
                        RefreshParaInfo();
                    }
                }
                return sRetMsg;
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }
        #endregion
    }
}
