/*
 * Converts the unit's block and outline settings into stitch objects, and converts the stitch
 * results back into exchange structures. It can also rebuild the unit's outlines and settings from
 * those structures. GenStitches is the entry point: it rebuilds Blocks and OutLines from
 * Set_BlockPara and Set_OutlinePara, skipping inactive types, then runs each stitcher and calls
 * GenStitchSteps to fill the result. ImportVectorBParaID and ImportVectorLParaID record which
 * setting produced each stitcher; GenStitchInfo uses them to map outline indices back to generated
 * stitches. Parameters are scaled by 10 on the way in and by 0.1 on the way out.
 * CreateOutlineAndParameterObject performs the reverse import, appending to CPsF, ScaledCPsF,
 * CP_closestate, Block_Outline and the setting lists.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using CommonLib;

namespace PicStitch
{
    public partial class StitchUnit:IDisposable
    {
        /// <summary>
        /// Rebuilds every stitcher from the current settings, generates stitches, and returns the
        /// collected points. Result receives the block stitchers' messages joined by CRLF, or an
        /// error text when a linked outline has no indices. On an exception the partly filled
        /// GStitch is returned, and Result keeps whatever value it held at that point.
        /// </summary>
        public ZH_StitchGlobal.StitchPoints GenStitches(ref string Result)
        {
            ZH_StitchGlobal.StitchPoints GStitch = new ZH_StitchGlobal.StitchPoints(true);
            try
            {
                // The old stitchers are disposed before their lists are cleared. Each ID list is
                // cleared with its stitcher list, so that index n in one still pairs with index n
                // in the other.
                for (int i = 0; i < Blocks.Count; i++) Blocks[i].Dispose();
                Blocks.Clear(); 
                ImportVectorBParaID.Clear();
                for (int i = 0; i < OutLines.Count; i++) OutLines[i].Dispose();
                OutLines.Clear();
                ImportVectorLParaID.Clear();

                //Create Ezdesign Structures
                for (int i = 0; i < Set_BlockPara.Count; i++)
                {
                    // GenStitchSteps applies this same filter to build BlockIdxList. That is what
                    // keeps Blocks[n] aligned with the n-th active block setting.
                    if (Set_BlockPara[i].StitchPara.BlockStitchType == ZH_StitchGlobal.BlockStitchOptionType.None ||
                      Set_BlockPara[i].StitchPara.BlockStitchType == ZH_StitchGlobal.BlockStitchOptionType.Erasure) continue;
                    // idx is the number of linked outlines in the block's region. Each one becomes
                    // one closed outline passed to the block stitcher.
                    int idx = Block_Outline[Set_BlockPara[i].BlockIdx].Region_Outline.Count;
                    List<List<PointF>> Set_Outline = new List<List<PointF>>();
                    List<List<List<PointF>>> Set_Link_CPsF = new List<List<List<PointF>>>();
                    List<bool> Set_CP_closestate = new List<bool>();
                    for (int j = 0; j < idx; j++)
                    {
                        LinkedOutline LOutlineList = Block_Outline[Set_BlockPara[i].BlockIdx].Region_Outline[j];
                        List<List<PointF>> LCPsF = new List<List<PointF>>();
                        // The control-point lists are copied into new lists, so changes the
                        // stitcher makes to them cannot alter Block_Outline.
                        for (int k = 0; k < LOutlineList.LinkedCPsF.Count; k++) LCPsF.Add(new List<PointF>(LOutlineList.LinkedCPsF[k]));
                        // The flattened Bezier path of the linked outline is the block's drawing
                        // outline. LCPsF keeps its raw control points alongside.
                        Set_Outline.Add(new List<PointF>(clsFunction.GenBezierPath(Block_Outline[Set_BlockPara[i].BlockIdx].Region_Outline[j].LinkedCPsF)));
                        Set_Link_CPsF.Add(LCPsF);
                        Set_CP_closestate.Add(true);
                    }

                    // The stored parameters are multiplied by 10 before they reach the stitcher.
                    // GenStitchInfo and GenStitchPara divide by 10 when reading values back.
                    ZH_StitchGlobal.BlockStitchPara BlockSPara = clsFunction.StitchParaScale(Set_BlockPara[i].StitchPara, 10);
                    BlockStitch bs = clsFunction.SetStitchPara(BlockSPara, Set_Outline, Set_Link_CPsF, Set_CP_closestate);
                    Blocks.Add(bs);
                    // Records which Set_BlockPara entry produced Blocks[count-1]; GenStitchInfo
                    // uses this to map a setting back to its block. The list is cleared together
                    // with Blocks above, so it holds only the entries of this run.
                    ImportVectorBParaID.Add(i);
                }

                for (int i = 0; i < Set_OutlinePara.Count; i++)
                {
                    // Outline settings are filtered the same way as blocks. OutLines[n] therefore
                    // matches the n-th active outline setting, which GenStitchSteps relies on.
                    if (Set_OutlinePara[i].StitchPara.LineStitchType == ZH_StitchGlobal.LineStitchOptionType.None ||
                        Set_OutlinePara[i].StitchPara.LineStitchType == ZH_StitchGlobal.LineStitchOptionType.Eraser) continue;
                    
                    List<PointF> OutlineList = new List<PointF>();
                    // An OutlineIdx of -1 marks a linked outline whose points come from
                    // Linked_Outline instead of a single CPsF entry.
                    if (Set_OutlinePara[i].OutlineIdx != -1)
                        OutlineList = new List<PointF>(CPsF[Set_OutlinePara[i].OutlineIdx]);
                    else
                    {
                        if (Set_OutlinePara[i].Linked_Outline.OutlineIdx.Count > 0)
                        {
                            List<ControlPoint> PointList= clsFunction.funLinkPointList(Set_OutlinePara[i].Linked_Outline.LinkedCPs);
                            OutlineList = new List<PointF>(clsFunction.ConvertToPointFList(PointList));
                        }
                        else
                        {
                            // This early return leaves Blocks built and OutLines partly built.
                            // GenStitchSteps has not run, so GStitch holds only what its
                            // constructor set.
                            Result = "GenStitch Action Error!";
                            return GStitch;
                        }
                    }

                    ZH_StitchGlobal.LineStitchPara LineSPara = clsFunction.StitchParaScale(Set_OutlinePara[i].StitchPara, 10);
                    OutlineStitch ol = clsFunction.SetStitchPara(LineSPara, OutlineList);
                    OutLines.Add(ol);
                    ImportVectorLParaID.Add(i);
                }

                // Only block messages are collected; empty ones are skipped. For example, messages
                // "a", "" and "b" give "a\r\nb".
                Result = "";
                for (int i = 0; i < Blocks.Count; i++)
                {
                    string tStr = Blocks[i].GenStitches();
                    if (tStr != "")
                    {
                        if (Result == "") Result = tStr;
                        else Result = Result + "\r\n" + tStr;
                    }
                }
                // The value returned by outline stitching is not used.
                for (int i = 0; i < OutLines.Count; i++) OutLines[i].GenStitches();

                // Stitch points are gathered only after every stitcher has generated, in Blocks
                // and OutLines order.
                GenStitchSteps(ref GStitch);
                return GStitch;
            }
            catch
            {
                return GStitch;
            }
        }

        /// <summary>
        /// Fills one block entry and one outline entry per ImportVectorID entry into all four
        /// lists. The lists therefore stay index-aligned with ImportVectorID, and a default entry
        /// is added when no setting matches. GenStitches must have run first, because matches are
        /// resolved through Blocks and OutLines.
        /// </summary>
        public bool GenEZDesignInfo(ref ZH_StitchGlobal.StitchPara SPara, ref ZH_StitchGlobal.StitchPoints SPoints)
        {
            SPara.BlockSPara.Clear();
            SPara.LineSPara.Clear();
            SPoints.StitchPoints_Block.Clear();
            SPoints.StitchPoints_Outline.Clear();
            try
            {
                for (int i = 0; i < ImportVectorID.Count; i++)
                {
                    List<int> CPs_Idx = ImportVectorID[i];
                    ZH_StitchGlobal.StitchPointsInfo BS = new ZH_StitchGlobal.StitchPointsInfo(true);
                    ZH_StitchGlobal.StitchPointsInfo OS = new ZH_StitchGlobal.StitchPointsInfo(true);
                    ZH_StitchGlobal.BlockStitchPara b_zhs = new ZH_StitchGlobal.BlockStitchPara(true);
                    ZH_StitchGlobal.LineStitchPara l_zhs = new ZH_StitchGlobal.LineStitchPara(true);
                    // GenStitchInfo catches its own exceptions, so a partly filled entry is still
                    // appended here.
                    GenStitchInfo(CPs_Idx, ref BS, ref OS, ref b_zhs, ref l_zhs);
                    SPoints.StitchPoints_Block.Add(BS); 
                    SPara.BlockSPara.Add(b_zhs);

                    SPoints.StitchPoints_Outline.Add(OS);
                    SPara.LineSPara.Add(l_zhs);
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        #region "自動推線"
        /// <summary>
        /// Joins chains of open segments into single closed entries. Each chain in ClosePaths lists
        /// CPs positions in joining order, and connected[a, b] is a code deciding which segments
        /// are reversed. The merged entries replace their segments at the end of CPs, CP_closestate
        /// and OutLineIdx. Exceptions are swallowed, so the lists can be left partly updated.
        /// </summary>
        private void funMergeOpenCP(int[,] connected, ref List<List<List<PointF>>> CPs,
            ref List<bool> CP_closestate, ref List<string> OutLineIdx, List<List<int>> ClosePaths)
        {
            try
            {
                if (ClosePaths.Count > 0)
                {
                    int i, j;
                    List<List<int>> ClosePaths_seg = new List<List<int>>();
                    // OutLineIdx[0] is parsed as an integer offset added to every chain position
                    // to form the stored index text. For example, an offset of 5 turns chain [0,
                    // 2] into [5, 7].
                    int idx = Convert.ToInt32(OutLineIdx[0]);
                    for (i = 0; i < ClosePaths.Count; i++)
                    {
                        List<int> ClosePaths_Segments = new List<int>();
                        for (j = 0; j < ClosePaths[i].Count; j++)
                            ClosePaths_Segments.Add(ClosePaths[i][j] + idx);
                        ClosePaths_seg.Add(ClosePaths_Segments);
                    }

                    List<string> ListIdx = new List<string>();
                    List<List<List<PointF>>> ListCP = new List<List<List<PointF>>>();
                    List<int> Del_Idx = new List<int>();
                    for (i = 0; i < ClosePaths_seg.Count; i++)
                    {
                        List<List<PointF>> ProcCP = new List<List<PointF>>();
                        // Only the first point list of each CPs entry is used in the merge. It is
                        // copied, so reversing it leaves CPs untouched.
                        int CurIdx = ClosePaths[i][0];
                        List<PointF> FirstCP = new List<PointF>(CPs[CurIdx][0]);
                        ProcCP.Add(FirstCP);

                        for (j = 1; j < ClosePaths_seg[i].Count; j++)
                        {
                            int next_Idx = ClosePaths[i][j];
                            List<PointF> NextCP = new List<PointF>(CPs[next_Idx][0]);

                            // Only the first pair can flip the starting segment, on codes 1 or 2.
                            // Codes 2, 4 and 5 flip each appended segment.
                            if (j == 1 && (connected[CurIdx, next_Idx] == 1 || connected[CurIdx, next_Idx] == 2)) ProcCP[0].Reverse();

                            if (connected[CurIdx, next_Idx] == 2 || connected[CurIdx, next_Idx] == 4 || connected[CurIdx, next_Idx] == 5) NextCP.Reverse();

                            ProcCP.Add(NextCP);
                            CurIdx = next_Idx;
                        }
                        ListCP.Add(ProcCP);

                        // The offset indices are joined with commas. Chain [5, 7] becomes "5,7".
                        List<int> IdxInt = new List<int>(ClosePaths_seg[i]);
                        string IdxStr = "";
                        for (j = 0; j < IdxInt.Count; j++)
                        {
                            if (j == 0) IdxStr = IdxInt[j].ToString();
                            else IdxStr = IdxStr + "," + IdxInt[j].ToString();
                        }
                        ListIdx.Add(IdxStr);

                        // Removal uses the raw positions, not the offset ones. A segment shared by
                        // two chains is listed once so it is removed only once.
                        for (j = 0; j < ClosePaths[i].Count; j++)
                        {
                            if (!Del_Idx.Contains(ClosePaths[i][j])) Del_Idx.Add(ClosePaths[i][j]);
                        }
                    }

                    // The positions are sorted and removed from the highest down, so each removal
                    // leaves the lower positions valid. For [0, 2], position 2 goes first, then 0.
                    Del_Idx.Sort();
                    for (i = Del_Idx.Count - 1; i >= 0; i--)
                    {
                        CPs.RemoveAt(Del_Idx[i]);
                        CP_closestate.RemoveAt(Del_Idx[i]);
                        OutLineIdx.RemoveAt(Del_Idx[i]);
                    }

                    // Merged chains are appended after the removals, each marked closed.
                    for (j = 0; j < ListCP.Count; j++)
                    {
                        CPs.Add(ListCP[j]);
                        CP_closestate.Add(true);
                        OutLineIdx.Add(ListIdx[j]);
                    }
                }
            }
            catch { }
        }
        #endregion

        #region "PicStitch專用"
        /// <summary>
        /// Finds the block and outline stitches that match a set of outline indices and copies
        /// their points and parameters into BS, OS, b_zhs and l_zhs. A block matches when its
        /// region outlines are exactly these indices. An outline is looked up only when there is a
        /// single index. The Erasure and Eraser types copy only identity and colour fields.
        /// Exceptions are swallowed and leave the outputs partly filled.
        /// </summary>
        private void GenStitchInfo(List<int> CPs_Idx, ref ZH_StitchGlobal.StitchPointsInfo BS,
            ref ZH_StitchGlobal.StitchPointsInfo OS, ref ZH_StitchGlobal.BlockStitchPara b_zhs, ref ZH_StitchGlobal.LineStitchPara l_zhs)
        {
            try
            {
                int i, j, k, p;
                List<PointF> BPoints, LPoints;

                //Fill Block Setting
                BlockStitch bs = new BlockStitch();
                StitchUnit.BlockPara bp = new StitchUnit.BlockPara(true);
                List<LinkedOutline> BlkOutline = new List<LinkedOutline>();
                bool GetBlock = false;

                for (i = 0; i < Set_BlockPara.Count; i++)
                {
                    int BlockIdx = Set_BlockPara[i].BlockIdx;
                    BlkOutline = Block_Outline[BlockIdx].Region_Outline;
                    // With one index, a block matches only if its region has a single linked
                    // outline made of that one index.
                    if (CPs_Idx.Count == 1)
                    {
                        if (BlkOutline.Count == 1 && BlkOutline[0].OutlineIdx.Count == 1)
                            if (BlkOutline[0].OutlineIdx[0] == CPs_Idx[0])
                            {
                                bp = Set_BlockPara[i];
                                ZH_StitchGlobal.BlockStitchPara _tSPara = bp.StitchPara;
                                if (_tSPara.BlockStitchType != ZH_StitchGlobal.BlockStitchOptionType.None)
                                {
                                    if (_tSPara.BlockStitchType != ZH_StitchGlobal.BlockStitchOptionType.Erasure)
                                    {
                                        // ImportVectorBParaID maps setting i back to its position
                                        // in Blocks. If GenStitches has not run for this setting,
                                        // nothing is found and GetBlock stays false.
                                        for (j = 0; j < ImportVectorBParaID.Count; j++)
                                        {
                                            if (ImportVectorBParaID[j] == i)
                                            {
                                                bs = Blocks[j];
                                                GetBlock = true;
                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // An erasure block has no stitches. Only its type, colour,
                                        // thread naming and ObjectID are passed on.
                                        b_zhs.BlockStitchType = _tSPara.BlockStitchType;
                                        b_zhs.BlockColor = _tSPara.BlockColor;
                                        b_zhs.BrandName = _tSPara.BrandName;
                                        b_zhs.ColorName = _tSPara.ColorName;
                                        b_zhs.ColorNo = _tSPara.ColorNo;
                                        b_zhs.ObjectID = _tSPara.ObjectID;
                                    }
                                }
                                // The search stops at the first matching block, even when its type
                                // is None.
                                break;
                            }
                    }
                    else
                    {
                        // With several indices, every region outline must consist of exactly one
                        // index, and the set must compare equal through
                        // clsFunction.funCompareList.
                        if (BlkOutline.Count == CPs_Idx.Count)
                        {
                            List<int> BlockOutlineIdx = new List<int>();
                            for (j = 0; j < BlkOutline.Count; j++)
                            {
                                if (BlkOutline[j].OutlineIdx.Count == 1) BlockOutlineIdx.Add(BlkOutline[j].OutlineIdx[0]);
                            }
                            if (BlockOutlineIdx.Count == CPs_Idx.Count)
                            {
                                if (clsFunction.funCompareList(CPs_Idx, BlockOutlineIdx) == 0)
                                {
                                    bp = Set_BlockPara[i];
                                    ZH_StitchGlobal.BlockStitchPara _tSPara = bp.StitchPara;
                                    if (_tSPara.BlockStitchType != ZH_StitchGlobal.BlockStitchOptionType.None)
                                    {
                                        if (_tSPara.BlockStitchType != ZH_StitchGlobal.BlockStitchOptionType.Erasure)
                                        {
                                            for (j = 0; j < ImportVectorBParaID.Count; j++)
                                            {
                                                if (ImportVectorBParaID[j] == i)
                                                {
                                                    bs = Blocks[j];
                                                    GetBlock = true;
                                                    break;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            b_zhs.BlockStitchType = _tSPara.BlockStitchType;
                                            b_zhs.BlockColor = _tSPara.BlockColor;
                                            b_zhs.BrandName = _tSPara.BrandName;
                                            b_zhs.ColorName = _tSPara.ColorName;
                                            b_zhs.ColorNo = _tSPara.ColorNo;
                                            b_zhs.ObjectID = _tSPara.ObjectID;
                                        }
                                    }
                                    break;
                                }
                            }
                        }
                    }
                }

                // BlkOutline still holds the matched block's region, because the loop broke right
                // after assigning it.
                if (GetBlock)
                {
                    for (j = 0; j < BlkOutline.Count; j++)
                        for (k = 0; k < BlkOutline[j].OutlineIdx.Count; k++) BS.OLIdx.Add(BlkOutline[j].OutlineIdx[k].ToString());

                    for (j = 0; j < bs.CPs.Count; j++)
                    {
                        BPoints = bs.CPs[j];
                        LPoints = new List<PointF>();
                        for (k = 0; k < BPoints.Count; k++)
                        {
                            PointF _tpt = new PointF(BPoints[k].X, BPoints[k].Y);
                            LPoints.Add(_tpt);
                        }
                        BS.BC.Add(LPoints);
                    }

                    for (j = 0; j < bs.Link_CPs.Count; j++)
                    {
                        List<List<PointF>> _Link_BC = new List<List<PointF>>();
                        for (k = 0; k < bs.Link_CPs[j].Count; k++)
                        {
                            BPoints = bs.Link_CPs[j][k];
                            LPoints = new List<PointF>();
                            for (p = 0; p < BPoints.Count; p++)
                            {
                                PointF _tpt = new PointF(BPoints[p].X, BPoints[p].Y);
                                LPoints.Add(_tpt);
                            }
                            _Link_BC.Add(LPoints);
                        }
                        BS.Link_BC.Add(_Link_BC);
                    }

                    clsFunction.SetStitchPoints(bs, ref BS);                  
                    // ConvertStitchPara reads the stitcher's parameters. The start, end and centre
                    // points and ObjectID are then taken from the stored setting. Finally the 0.1
                    // scale undoes the ×10 applied in GenStitches.
                    b_zhs = clsFunction.ConvertStitchPara(bs);                    
                    b_zhs.StartP = bp.StitchPara.StartP;
                    b_zhs.EndP = bp.StitchPara.EndP;
                    b_zhs.CenterP = bp.StitchPara.CenterP;
                    b_zhs.ObjectID = bp.StitchPara.ObjectID;
                    b_zhs = clsFunction.StitchParaScale(b_zhs, 0.1);
                }

                if (CPs_Idx.Count == 1)
                {
                    OutlineStitch os = new OutlineStitch();
                    OutlinePara op = new OutlinePara(true);
                    // GetBlock is reused from here on to mean that a matching outline stitcher was
                    // found.
                    GetBlock = false;

                    for (i = 0; i < Set_OutlinePara.Count; i++)
                    {
                        // Only settings whose OutlineIdx equals the index are checked. Linked
                        // outlines carry -1, so they are found only if that is the requested
                        // index.
                        if (Set_OutlinePara[i].OutlineIdx != CPs_Idx[0]) continue;

                        op = Set_OutlinePara[i];
                        ZH_StitchGlobal.LineStitchPara _tlSPara = op.StitchPara;

                        if (_tlSPara.LineStitchType != ZH_StitchGlobal.LineStitchOptionType.None)
                        {
                            if (_tlSPara.LineStitchType != ZH_StitchGlobal.LineStitchOptionType.Eraser)
                            {
                                for (j = 0; j < ImportVectorLParaID.Count; j++)
                                {
                                    if (ImportVectorLParaID[j] == i)
                                    {
                                        os = OutLines[j];
                                        GetBlock = true;
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                l_zhs.LineStitchType = _tlSPara.LineStitchType;
                                l_zhs.LineColor = _tlSPara.LineColor;
                                l_zhs.BrandName = _tlSPara.BrandName;
                                l_zhs.ColorName = _tlSPara.ColorName;
                                l_zhs.ColorNo = _tlSPara.ColorNo;
                                l_zhs.ObjectID = _tlSPara.ObjectID;
                            }
                        }
                        break;
                    }

                    if (GetBlock)
                    {
                        if (op.OutlineIdx != -1)
                            OS.OLIdx.Add(op.OutlineIdx.ToString());
                        else
                        {
                            List<int> _olist = op.Linked_Outline.OutlineIdx;
                            for (j = 0; j < _olist.Count; j++) OS.OLIdx.Add(_olist[j].ToString());
                        }

                        // An outline without linked lists contributes its CPs as one entry.
                        // Otherwise each linked control-point list is converted to its own entry.
                        if (os.Link_CPs.Count <= 0)
                        {
                            LPoints = new List<PointF>(os.CPs);
                            OS.BC.Add(LPoints);
                        }
                        else
                        {
                            for (j = 0; j < os.Link_CPs.Count; j++)
                            {
                                LPoints = new List<PointF>(clsFunction.ConvertToPointFList(os.Link_CPs[j]));
                                OS.BC.Add(LPoints);
                            }
                        }
                        clsFunction.SetStitchPoints(os, ref OS);
                        // Unlike blocks, no centre point is copied for outlines.
                        l_zhs = clsFunction.ConvertStitchPara(os);
                        l_zhs.StartP = op.StitchPara.StartP;
                        l_zhs.EndP = op.StitchPara.EndP;
                        l_zhs.ObjectID = op.StitchPara.ObjectID;
                        l_zhs = clsFunction.StitchParaScale(l_zhs, 0.1);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Lists each stitcher's parameters in Blocks order, then OutLines order, scaled by 0.1 to
        /// undo the ×10 from GenStitches. Returns false if any conversion throws, and the lists
        /// then hold the entries added so far.
        /// </summary>
        public bool GenStitchPara(ref ZH_StitchGlobal.StitchPara SPara)
        {
            SPara.BlockSPara.Clear();
            SPara.LineSPara.Clear();

            try
            {
                for (int i = 0; i < Blocks.Count; i++)
                {
                    BlockStitch bs = Blocks[i];
                    ZH_StitchGlobal.BlockStitchPara b_zhs = clsFunction.ConvertStitchPara(bs);
                    b_zhs = clsFunction.StitchParaScale(b_zhs, 0.1);
                    SPara.BlockSPara.Add(b_zhs);
                }

                for (int i = 0; i < OutLines.Count; i++)
                {
                    OutlineStitch os = OutLines[i];
                    ZH_StitchGlobal.LineStitchPara l_zhs = clsFunction.ConvertStitchPara(os);
                    l_zhs = clsFunction.StitchParaScale(l_zhs, 0.1);
                    SPara.LineSPara.Add(l_zhs);
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Collects points and outline indices from every stitcher into SPoints, one block entry
        /// per Blocks item and one outline entry per OutLines item. It depends on Set_BlockPara and
        /// Set_OutlinePara being unchanged since GenStitches, because the index lists below are
        /// rebuilt with the same filters. Returns false on any exception, with SPoints partly
        /// filled.
        /// </summary>
        public bool GenStitchSteps(ref ZH_StitchGlobal.StitchPoints SPoints)
        {
            SPoints.StitchPoints_Block.Clear();
            SPoints.StitchPoints_Outline.Clear();

            try
            {
                int i, j, k, p;
                List<PointF> tPoints, LPoints;

                List<int> BlockIdxList = new List<int>();
                // BlockIdxList[n] is the Block_Outline index of Blocks[n], since both were built
                // by skipping None and Erasure in the same order.
                for (i = 0; i < Set_BlockPara.Count; i++)
                {
                    if (Set_BlockPara[i].StitchPara.BlockStitchType != ZH_StitchGlobal.BlockStitchOptionType.None &&
                      Set_BlockPara[i].StitchPara.BlockStitchType != ZH_StitchGlobal.BlockStitchOptionType.Erasure)
                        BlockIdxList.Add(Set_BlockPara[i].BlockIdx);
                }

                List<string> OutIdxList = new List<string>();
                // OutIdxList[n] describes OutLines[n]: the single index as text, or the linked
                // indices joined by commas.
                for (i = 0; i < Set_OutlinePara.Count; i++)
                {
                    if (Set_OutlinePara[i].StitchPara.LineStitchType != ZH_StitchGlobal.LineStitchOptionType.None &&
                        Set_OutlinePara[i].StitchPara.LineStitchType != ZH_StitchGlobal.LineStitchOptionType.Eraser)
                    {
                        if (Set_OutlinePara[i].OutlineIdx != -1)
                            OutIdxList.Add(Set_OutlinePara[i].OutlineIdx.ToString());
                        else
                        {
                            List<int> _olist = Set_OutlinePara[i].Linked_Outline.OutlineIdx;
                            string tStr = "";
                            for (j = 0; j < _olist.Count; j++)
                                tStr = (tStr == "" ? "" : tStr + ",") + _olist[j].ToString();
                            OutIdxList.Add(tStr);
                        }                        
                    }
                }

                #region //Fill Block
                for (i = 0; i < Blocks.Count; i++)
                {
                    BlockStitch bs = Blocks[i];
                    ZH_StitchGlobal.StitchPointsInfo BS = new ZH_StitchGlobal.StitchPointsInfo(true);

                    // If the settings have changed since GenStitches, this lookup can point at the
                    // wrong block or go out of range. Going out of range ends in the catch and
                    // returns false.
                    List<LinkedOutline> _olist = Block_Outline[BlockIdxList[i]].Region_Outline;
                    for (j = 0; j < _olist.Count; j++)
                    {
                        string tStr = "";
                        for (k = 0; k < _olist[j].OutlineIdx.Count; k++)
                            tStr = (tStr == "" ? "" : tStr + ",") + _olist[j].OutlineIdx[k].ToString();
                        BS.OLIdx.Add(tStr);
                    }

                    for (j = 0; j < bs.CPs.Count; j++)
                    {
                        tPoints = bs.CPs[j];
                        LPoints = new List<PointF>();
                        for (k = 0; k < tPoints.Count; k++)
                        {
                            PointF _tpt = new PointF(tPoints[k].X, tPoints[k].Y);
                            LPoints.Add(_tpt);
                        }
                        BS.BC.Add(LPoints);
                    }

                    for (j = 0; j < bs.Link_CPs.Count; j++)
                    {
                        List<List<PointF>> _Link_BC = new List<List<PointF>>();
                        for (k = 0; k < bs.Link_CPs[j].Count; k++)
                        {
                            tPoints = bs.Link_CPs[j][k];
                            LPoints = new List<PointF>();
                            for (p = 0; p < tPoints.Count; p++)
                            {
                                PointF _tpt = new PointF(tPoints[p].X, tPoints[p].Y);
                                LPoints.Add(_tpt);
                            }
                            _Link_BC.Add(LPoints);
                        }
                        BS.Link_BC.Add(_Link_BC);
                    }
                    clsFunction.SetStitchPoints(bs, ref BS);
                    SPoints.StitchPoints_Block.Add(BS);
                }
                #endregion

                #region //Outline Stitch
                for (i = 0; i < OutLines.Count; i++)
                {
                    OutlineStitch ol = OutLines[i];
                    ZH_StitchGlobal.StitchPointsInfo OS = new ZH_StitchGlobal.StitchPointsInfo(true);
                    // Text without a comma is a single index and is stored as is. Otherwise it is
                    // split back into one entry per index.
                    if (!OutIdxList[i].Contains(","))
                    {
                        OS.OLIdx.Add(OutIdxList[i]);
                    }
                    else
                    {
                        // The text here comes from OutIdxList, where every part is an integer, so
                        // the split parses cleanly.
                        List<int> _olist = funGenIntListFromString(OutIdxList[i], new char[] { ',' });
                        for (j = 0; j < _olist.Count; j++) OS.OLIdx.Add(_olist[j].ToString());
                    }

                    if (ol.Link_CPs.Count <= 0)
                    {
                        LPoints = new List<PointF>(ol.CPs);
                        OS.BC.Add(LPoints);
                    }
                    else
                    {
                        for (j = 0; j < ol.Link_CPs.Count; j++)
                        {
                            LPoints = new List<PointF>(clsFunction.ConvertToPointFList(ol.Link_CPs[j]));
                            OS.BC.Add(LPoints);
                        }
                    }
                    
                    clsFunction.SetStitchPoints(ol, ref OS);
                    SPoints.StitchPoints_Outline.Add(OS);
                }
                #endregion

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Imports exchange data back into this unit, the reverse of GenEZDesignInfo and
        /// GenStitchSteps. StitchPara.BlockSPara and LineSPara must be index-aligned with the block
        /// and outline point entries. Curves are appended to CPsF, ScaledCPsF and CP_closestate
        /// together so they share indices. A setting is created only when its colour is not
        /// Color.Empty. Returns false on any exception, leaving earlier additions in place.
        /// </summary>
        private bool CreateOutlineAndParameterObject(ZH_StitchGlobal.StitchPara StitchPara, ZH_StitchGlobal.StitchPoints StitchPoints)
        {
            try
            {
                int i, j, k;
                int OutlineIdx = -1;

                #region //Block
                for (i = 0; i < StitchPoints.StitchPoints_Block.Count; i++)
                {
                    ZH_StitchGlobal.StitchPointsInfo TS_Para = StitchPoints.StitchPoints_Block[i];
                    StitchUnit.BlockOutline bo = new BlockOutline(true);
                    // Each Link_BC group becomes one LinkedOutline of the block's region. Block
                    // curves are always appended, without checking for existing duplicates.
                    for (j = 0; j < TS_Para.Link_BC.Count; j++)
                    {
                        List<int> OLIdx = new List<int>();
                        List<List<PointF>> CPsF = new List<List<PointF>>();
                        List<List<ControlPoint>> CPs = new List<List<ControlPoint>>();

                        for (k = 0; k < TS_Para.Link_BC[j].Count; k++)
                        {
                            this.CPsF.Add(new List<PointF>(TS_Para.Link_BC[j][k]));
                            // The scaled copy uses zoom_scale, and the closed flag is computed
                            // from the curve itself.
                            this.ScaledCPsF.Add(clsFunction.ConvertToPointFListWithScale(TS_Para.Link_BC[j][k], zoom_scale));
                            this.CP_closestate.Add(clsFunction.IsClosedLoop(TS_Para.Link_BC[j][k]));
                            OutlineIdx = this.CPsF.Count - 1;
                            OLIdx.Add(OutlineIdx);
                            CPsF.Add(new List<PointF>(TS_Para.Link_BC[j][k]));
                            CPs.Add(clsFunction.ConvertToControlPoint(TS_Para.Link_BC[j][k]));
                        }

                        LinkedOutline LO = new LinkedOutline(OLIdx, CPsF, CPs);
                        bo.Region_Outline.Add(LO);
                    }
                    Block_Outline.Add(bo);

                    // The block outline is kept even without a setting. A Block_Outline entry can
                    // therefore exist with no Set_BlockPara pointing at it.
                    if (StitchPara.BlockSPara[i].BlockColor != Color.Empty)
                    {
                        ZH_StitchGlobal.BlockStitchPara _BSPara = clsFunction.StitchParaScale(StitchPara.BlockSPara[i], 10);
                        BlockPara _TSPara = new BlockPara(Block_Outline.Count - 1, _BSPara);
                        Set_BlockPara.Add(_TSPara);
                    }
                }
                #endregion

                #region //Outline & Parameter
                for (i = 0; i < StitchPoints.StitchPoints_Outline.Count; i++)
                {
                    ZH_StitchGlobal.StitchPointsInfo TS_Para = StitchPoints.StitchPoints_Outline[i];
                    OutlinePara TSPara;

                    // More than one curve forms a linked outline; otherwise the single curve is
                    // referenced by OutlineIdx.
                    if (TS_Para.BC.Count > 1)
                    {
                        List<int> OLIdx = new List<int>();
                        List<List<PointF>> CPsF = new List<List<PointF>>();
                        List<List<ControlPoint>> CPs = new List<List<ControlPoint>>();
                        for (j = 0; j < TS_Para.BC.Count; j++)
                        {
                            int _tidx = -1;
                            // Outline curves reuse an existing CPsF entry when funCompareList
                            // returns 0. This includes curves just added for blocks, so an outline
                            // equal to a block edge shares that index.
                            for (k = 0; k < this.CPsF.Count; k++)
                            {
                                if (funCompareList(TS_Para.BC[j], this.CPsF[k]) == 0)
                                {
                                    _tidx = k;
                                    break;
                                }
                            }
                            if (_tidx == -1)
                            {
                                this.CPsF.Add(new List<PointF>(TS_Para.BC[j]));
                                this.ScaledCPsF.Add(clsFunction.ConvertToPointFListWithScale(TS_Para.BC[j], zoom_scale));
                                this.CP_closestate.Add(clsFunction.IsClosedLoop(TS_Para.BC[j]));
                                OutlineIdx = this.CPsF.Count - 1;
                            }
                            else
                                OutlineIdx = _tidx;

                            OLIdx.Add(OutlineIdx);
                            CPsF.Add(new List<PointF>(this.CPsF[OutlineIdx]));
                            CPs.Add(clsFunction.ConvertToControlPoint(this.CPsF[OutlineIdx]));
                        }
                        TSPara = new OutlinePara(true);
                        TSPara.Linked_Outline = new LinkedOutline(OLIdx, CPsF, CPs);
                    }
                    else
                    {
                        // BC[0] is read without a count check. An empty BC throws, and the method
                        // returns false.
                        int _tidx = -1;
                        for (j = 0; j < this.CPsF.Count; j++)
                        {
                            if (funCompareList(TS_Para.BC[0], this.CPsF[j]) == 0)
                            {
                                _tidx = j;
                                break;
                            }
                        }
                        if (_tidx == -1)
                        {
                            this.CPsF.Add(new List<PointF>(TS_Para.BC[0]));
                            this.ScaledCPsF.Add(clsFunction.ConvertToPointFListWithScale(TS_Para.BC[0], zoom_scale));
                            this.CP_closestate.Add(clsFunction.IsClosedLoop(TS_Para.BC[0]));
                            OutlineIdx = this.CPsF.Count - 1;
                        }
                        else
                            OutlineIdx = _tidx;

                        TSPara = new OutlinePara(true);
                        TSPara.OutlineIdx = OutlineIdx;
                    }

                    // Line settings follow the same rule: a Color.Empty line colour adds no
                    // setting.
                    if (StitchPara.LineSPara[i].LineColor != Color.Empty)
                    {
                        ZH_StitchGlobal.LineStitchPara _LSPara = clsFunction.StitchParaScale(StitchPara.LineSPara[i], 10);
                        TSPara.StitchPara = new ZH_StitchGlobal.LineStitchPara(_LSPara);
                        Set_OutlinePara.Add(TSPara);
                    }
                }
                #endregion
                return true;
            }
            catch
            {
                return false;
            }
        }
        #endregion

        /// <summary>
        /// Compares two point lists by exact coordinate matches, ignoring order. The result codes
        /// are -1, 0, 1, 2 and 3. Because only membership is counted, a reversed curve compares as
        /// 0, and so do [A, A] and [A, B].
        /// </summary>
        private int funCompareList(List<PointF> List1, List<PointF> List2)
        {
            try
            {
                int ItemCount = -1;
                int cmpOKCount = 0;
                // cmpOKCount counts the points of List1 that appear anywhere in List2, each List1
                // point counted once.
                for (int i = 0; i < List1.Count; i++)
                {
                    for (int j = 0; j < List2.Count; j++)
                        if (List1[i].X == List2[j].X && List1[i].Y == List2[j].Y)
                        {
                            cmpOKCount++;
                            break;
                        }
                }

                if (cmpOKCount == 0) ItemCount = -1; //都沒有相同值
                // Two empty lists give 0, and an empty List1 against a non-empty List2 gives 1.
                // When every List1 point is matched but List1 is longer, neither inner case
                // applies and -1 is returned. For example, [A, A, B] against [A, B] gives -1.
                if (cmpOKCount == List1.Count)
                {
                    if (List1.Count == List2.Count) ItemCount = 0; //List1的所有點都在List2中的個數與List2個數相等
                    if (List1.Count < List2.Count) ItemCount = 1;
                }
                else if (cmpOKCount == List2.Count && List1.Count > List2.Count) ItemCount = 2; //List1的所有點都在List2中的個數與List2個數相等
                else if (cmpOKCount > 0) ItemCount = 3; //List1中的點在List2中有相同值

                return ItemCount;
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// Parses separator-delimited integers. It returns null when any part is not a valid Int32,
        /// including an empty part such as in "3,,5".
        /// </summary>
        private List<int> funGenIntListFromString(string s, char[] c)
        {
            try
            {
                // Each piece produced by Split must convert through Convert.ToInt32.
                string[] _tArray = s.Split(c);
                List<int> newList = new List<int>();
                for (int i = 0; i < _tArray.Length; i++) newList.Add(Convert.ToInt32(_tArray[i]));
                return newList;
            }
            catch
            {
                return null;
            }
        }
    }

}
