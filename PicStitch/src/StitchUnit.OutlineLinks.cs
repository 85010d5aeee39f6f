/*
 * Maintains Set_OutlinePara, the list of stitch-parameter assignments, and Selected_LinkOutline,
 * the chain of outlines that contains a picked outline. Entries created here cover either one
 * outline index or a linked chain of indices. Before a SetStitchParameter_* method adds an
 * assignment, it deletes stored entries the new one fully replaces and splits stored chains it
 * partly overlaps, so the uncovered fragments keep their old parameters; SplitLinkedOutline does
 * the cutting. For whole regions, SplitOutlineByRegion first breaks the blocks' region outlines
 * into pieces, and each piece is then stored through SetStitchParameter_OutlineLink. The
 * In*Outline lookups fill Selected_LinkOutline, which the parameterless
 * SetStitchParameter_OutlineLink then reads.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CommonLib;

namespace PicStitch
{
    public partial class StitchUnit : IDisposable
    {
        /// <summary>
        /// Assigns OP to every outline in the blocks listed in BlockList. The blocks' region
        /// outlines are first cut into pieces. Stored entries covered by a piece are removed or
        /// split, and then each piece is stored. Returns an empty string on success and a message
        /// when the pieces can't be built. Because ss never changes, an exception also yields an
        /// empty string.
        /// </summary>
        private string SetStitchParameter_OutlineRegion(List<int> BlockList, ZH_StitchGlobal.LineStitchPara OP)
        {
            string ss = "";
            try
            {
                List<LinkedOutline> newMultiOutlines = new List<LinkedOutline>();
                // If cutting fails, Set_OutlinePara has not been touched yet.
                if (SplitOutlineByRegion(BlockList, ref newMultiOutlines))
                {
                    for (int i = 0; i < newMultiOutlines.Count; i++)
                    {
                        // A one-member piece only removes the first stored single entry with the
                        // same index. The piece is later stored through
                        // SetStitchParameter_Outline, which then finds no match to overwrite, so
                        // it does not carry over that entry's StartP, EndP and ObjectID.
                        if (newMultiOutlines[i].OutlineIdx.Count == 1)
                        {
                            for (int j = 0; j < Set_OutlinePara.Count; j++)
                            {
                                if (Set_OutlinePara[j].OutlineIdx != -1 && Set_OutlinePara[j].OutlineIdx == newMultiOutlines[i].OutlineIdx[0])
                                {
                                    Set_OutlinePara.RemoveAt(j);
                                    break;
                                }
                            }
                        }
                        else
                        {
                            // Walks backwards so RemoveAt(j) never shifts an entry not yet
                            // visited. Fragments appended at the end sit beyond j and are not
                            // re-examined. Chain entries are compared against the piece; otherwise
                            // a single entry whose index lies inside the piece is removed.
                            for (int j = Set_OutlinePara.Count - 1; j >= 0; j--)
                            {
                                if (Set_OutlinePara[j].Linked_Outline.OutlineIdx.Count > 0)
                                {
                                    int cpr = clsFunction.funCompareList(Set_OutlinePara[j].Linked_Outline.OutlineIdx, newMultiOutlines[i].OutlineIdx);
                                    // funCompareList results 0 and 1 drop the stored chain
                                    // outright. Results 2 and 3 cut the piece's indices out of it,
                                    // and other results leave it alone.
                                    if (cpr == 0 || cpr == 1)
                                    {
                                        Set_OutlinePara.RemoveAt(j);
                                    }
                                    else if (cpr == 2 || cpr == 3)
                                    {
                                        List<LinkedOutline> newLinkOL = new List<LinkedOutline>();
                                        if (SplitLinkedOutline(Set_OutlinePara[j].Linked_Outline, newMultiOutlines[i].OutlineIdx, ref newLinkOL))
                                        {
                                            // The old parameters are read before RemoveAt(j) so
                                            // each remaining fragment inherits them; a one-member
                                            // fragment becomes a single-outline entry, a longer
                                            // one a new linked entry. If the split yields nothing
                                            // or throws, the stored chain stays as it is.
                                            ZH_StitchGlobal.LineStitchPara regionPara = Set_OutlinePara[j].StitchPara;
                                            Set_OutlinePara.RemoveAt(j);
                                            for (int k = 0; k < newLinkOL.Count; k++)
                                            {
                                                OutlinePara tagO = new OutlinePara(true);
                                                if (newLinkOL[k].OutlineIdx.Count == 1)
                                                    tagO.OutlineIdx = newLinkOL[k].OutlineIdx[0];
                                                else
                                                    tagO.Linked_Outline = new LinkedOutline(newLinkOL[k]);
                                                tagO.StitchPara = regionPara;
                                                Set_OutlinePara.Add(tagO);
                                            }
                                        }
                                    }
                                }
                                else if (Set_OutlinePara[j].OutlineIdx != -1 && newMultiOutlines[i].OutlineIdx.Contains(Set_OutlinePara[j].OutlineIdx))
                                    Set_OutlinePara.RemoveAt(j);
                            }
                        }
                    }
                    // Each piece is stored in turn. SetStitchParameter_OutlineLink runs its own
                    // overlap clean-up as well and sends one-member pieces on to
                    // SetStitchParameter_Outline.
                    for (int i = 0; i < newMultiOutlines.Count; i++)
                        SetStitchParameter_OutlineLink(newMultiOutlines[i], OP);
                    return "";
                }
                else
                    return "區塊輪廓分割錯誤!";
            }
            catch
            {
                return ss;
            }
        }
        /// <summary>
        /// Assigns OP to the single outline OLIdx and returns an empty string in every case. It
        /// tries three outcomes in order: an existing single entry for OLIdx is replaced; otherwise
        /// the first chain found from the end that contains OLIdx is split around it and a new
        /// single entry is added; otherwise a new entry is appended.
        /// </summary>
        private string SetStitchParameter_Outline(int OLIdx, ZH_StitchGlobal.LineStitchPara OP)
        {
            try
            {
                //檢查是否重複設定--->若重複，刪除原本參數點
                bool overwrite = false;
                // Only entries whose single OutlineIdx equals OLIdx match here; chain entries are
                // handled in the next step.
                for (int i = 0; i < Set_OutlinePara.Count; i++)
                {
                    if (Set_OutlinePara[i].OutlineIdx == OLIdx)
                    {
                        overwrite = true;
                        OutlinePara OP2 = new OutlinePara(OLIdx,OP);
                        // The replacement keeps the old entry's StartP, EndP and ObjectID, so only
                        // the other fields take OP's values.
                        OP2.StitchPara.StartP = new PointF(Set_OutlinePara[i].StitchPara.StartP.X, Set_OutlinePara[i].StitchPara.StartP.Y);
                        OP2.StitchPara.EndP = new PointF(Set_OutlinePara[i].StitchPara.EndP.X, Set_OutlinePara[i].StitchPara.EndP.Y);
                        OP2.StitchPara.ObjectID = Set_OutlinePara[i].StitchPara.ObjectID;
                        Set_OutlinePara[i] = OP2;
                        break;
                    }
                }
                if (!overwrite)
                {
                    // Only the first chain found containing OLIdx is handled, after which the loop
                    // breaks.
                    for (int i = Set_OutlinePara.Count - 1; i >= 0; i--)
                    {
                        if (Set_OutlinePara[i].Linked_Outline.OutlineIdx.Count > 0 &&
                            Set_OutlinePara[i].Linked_Outline.OutlineIdx.Contains(OLIdx))
                        {
                            List<LinkedOutline> newLinkOL = new List<LinkedOutline>();
                            if (SplitLinkedOutline(Set_OutlinePara[i].Linked_Outline,
                                OLIdx, ref newLinkOL))
                            {
                                // The chain's parameters pass to the pieces before and after
                                // OLIdx, and empty pieces are skipped. Example: chain [4,7,9] with
                                // OLIdx 7 leaves single entries 4 and 9 with the old parameters,
                                // plus a new entry for 7 with OP.
                                ZH_StitchGlobal.LineStitchPara regionPara = Set_OutlinePara[i].StitchPara;
                                Set_OutlinePara.RemoveAt(i);
                                for (int j = 0; j < newLinkOL.Count; j++)
                                {
                                    if (newLinkOL[j].OutlineIdx.Count <= 0) continue;
                                    OutlinePara tagO = new OutlinePara(true);
                                    if (newLinkOL[j].OutlineIdx.Count == 1)
                                        tagO.OutlineIdx = newLinkOL[j].OutlineIdx[0];
                                    else
                                        tagO.Linked_Outline = new LinkedOutline(newLinkOL[j]);
                                    tagO.StitchPara = regionPara;
                                    Set_OutlinePara.Add(tagO);
                                }
                            }
                            OutlinePara O2 = new OutlinePara(OLIdx, OP);
                            Set_OutlinePara.Add(O2);
                            overwrite = true;
                            break;
                        }
                    }
                }
                if (!overwrite)
                {
                    OutlinePara OP2 = new OutlinePara(OLIdx, OP);
                    Set_OutlinePara.Add(OP2);
                }
                return "";
            }
            catch
            {
                return "";
            }
        }
        /// <summary>
        /// Assigns OP to the chain LinkOL. Stored chains overlapping it are removed or split with
        /// the same funCompareList rules as the region setter, then a new linked entry built from
        /// LinkOL's index and point lists is appended. Stored single entries are not checked in
        /// this overload.
        /// </summary>
        private string SetStitchParameter_OutlineLink(LinkedOutline LinkOL, ZH_StitchGlobal.LineStitchPara OP)
        {
            try
            {
                List<int> newLink = LinkOL.OutlineIdx;
                // A one-member chain goes to SetStitchParameter_Outline, which keeps the old
                // start, end and object values when it overwrites.
                if (newLink.Count == 1) return SetStitchParameter_Outline(newLink[0], OP);

                //刪除重複點
                for (int i = Set_OutlinePara.Count - 1; i >= 0; i--)
                {
                    if (Set_OutlinePara[i].Linked_Outline.OutlineIdx.Count > 0)
                    {
                        int cpr = clsFunction.funCompareList(Set_OutlinePara[i].Linked_Outline.OutlineIdx, newLink);
                        // Result 0 or 1 deletes the stored chain; 2 or 3 splits it and re-adds the
                        // leftover fragments with their old parameters.
                        if (cpr == 0 || cpr == 1)
                        {
                            Set_OutlinePara.RemoveAt(i);
                        }
                        else if (cpr == 2 || cpr == 3)
                        {
                            List<LinkedOutline> newLinkOL = new List<LinkedOutline>();
                            if (SplitLinkedOutline(Set_OutlinePara[i].Linked_Outline, newLink, ref newLinkOL))
                            {
                                ZH_StitchGlobal.LineStitchPara regionPara = Set_OutlinePara[i].StitchPara;
                                Set_OutlinePara.RemoveAt(i);
                                for (int j = 0; j < newLinkOL.Count; j++)
                                {
                                    OutlinePara tagO = new OutlinePara(true);
                                    if (newLinkOL[j].OutlineIdx.Count == 1)
                                        tagO.OutlineIdx = newLinkOL[j].OutlineIdx[0];
                                    else
                                        tagO.Linked_Outline = new LinkedOutline(newLinkOL[j]);
                                    tagO.StitchPara = regionPara;
                                    Set_OutlinePara.Add(tagO);
                                }
                            }
                        }
                    }
                }
                // The new entry is built only after the clean-up, so the backward loop never sees
                // or splits it.
                OutlinePara OP2 = new OutlinePara(true);
                OP2.Linked_Outline = new LinkedOutline(LinkOL.OutlineIdx, LinkOL.LinkedCPsF, LinkOL.LinkedCPs);
                OP2.StitchPara = OP;
                Set_OutlinePara.Add(OP2);
                return "";
            }
            catch
            {
                return "";
            }
        }
        /// <summary>
        /// Assigns OP to the chain currently held in Selected_LinkOutline, which InBlockOutline,
        /// InNextBlockOutline and InLinkOutline fill. It gathers the chain's indices and copies of
        /// each member's point lists in selection order. The rest works like the LinkedOutline
        /// overload, except that stored single entries whose index is in the chain are also
        /// removed.
        /// </summary>
        private string SetStitchParameter_OutlineLink(ZH_StitchGlobal.LineStitchPara OP)
        {
            try
            {
                List<int> newLink = new List<int>();
                List<List<PointF>> newCP_PF = new List<List<PointF>>();
                List<List<ControlPoint>> newCP_Con = new List<List<ControlPoint>>();

                // The three lists stay parallel: position k in each describes the same member.
                for (int i = 0; i < Selected_LinkOutline.Count; i++)
                {
                    newLink.Add(Selected_LinkOutline[i].OutlineIdx);
                    newCP_PF.Add(new List<PointF>(Selected_LinkOutline[i].O_CPsF));
                    newCP_Con.Add(new List<ControlPoint>(Selected_LinkOutline[i].O_CP));
                }

                if (newLink.Count == 1) return SetStitchParameter_Outline(newLink[0], OP);

                //刪除重複點
                for (int i = Set_OutlinePara.Count - 1; i >= 0; i--)
                {
                    // A stored entry without a chain falls through to the single-index test, which
                    // removes it when its index belongs to the new chain.
                    if (Set_OutlinePara[i].Linked_Outline.OutlineIdx.Count > 0)
                    {
                        int cpr = clsFunction.funCompareList(Set_OutlinePara[i].Linked_Outline.OutlineIdx, newLink);
                        if (cpr == 0 || cpr == 1)
                        {
                            Set_OutlinePara.RemoveAt(i);
                        }
                        else if (cpr == 2 || cpr == 3)
                        {
                            List<LinkedOutline> newLinkOL = new List<LinkedOutline>();
                            if (SplitLinkedOutline(Set_OutlinePara[i].Linked_Outline, newLink, ref newLinkOL))
                            {
                                ZH_StitchGlobal.LineStitchPara regionPara = Set_OutlinePara[i].StitchPara;
                                Set_OutlinePara.RemoveAt(i);
                                for (int j = 0; j < newLinkOL.Count; j++)
                                {
                                    OutlinePara tagO = new OutlinePara(true);
                                    if (newLinkOL[j].OutlineIdx.Count == 1)
                                        tagO.OutlineIdx = newLinkOL[j].OutlineIdx[0];
                                    else
                                        tagO.Linked_Outline = new LinkedOutline(newLinkOL[j]);
                                    tagO.StitchPara = regionPara;
                                    Set_OutlinePara.Add(tagO);
                                }
                            }
                        }
                    }
                    else if (newLink.Contains(Set_OutlinePara[i].OutlineIdx))
                        Set_OutlinePara.RemoveAt(i);
                }
                OutlinePara OP2 = new OutlinePara(true);
                OP2.Linked_Outline = new LinkedOutline(newLink, newCP_PF, newCP_Con);
                OP2.StitchPara = OP;
                Set_OutlinePara.Add(OP2);
                return "";
            }
            catch
            {
                return "";
            }
        }
        /// <summary>
        /// Cuts the region outlines of the blocks in BlockList into pieces that can be assigned
        /// separately. With one block, its region outlines are appended uncut to whatever
        /// MultiOutlines holds. With several blocks, distinct one-member outlines are kept whole,
        /// every index shared by two chains becomes its own one-member piece, and each chain is
        /// broken at those shared indices into runs. MultiOutlines is then replaced. Returns false
        /// only when something throws.
        /// </summary>
        private bool SplitOutlineByRegion(List<int> BlockList, ref List<LinkedOutline> MultiOutlines)
        {
            try
            {
                List<LinkedOutline> newMO = new List<LinkedOutline>();
                List<LinkedOutline> tagOL = new List<LinkedOutline>();
                List<LinkedOutline> tagMOL = new List<LinkedOutline>();
                if (BlockList.Count == 1)
                {
                    for (int i = 0; i < Block_Outline[BlockList[0]].Region_Outline.Count; i++)
                        MultiOutlines.Add(Block_Outline[BlockList[0]].Region_Outline[i]);
                    return true;
                }

                //整理為單一輪廓及群組輪廓
                for (int i = 0; i < BlockList.Count; i++)
                {
                    for (int j = 0; j < Block_Outline[BlockList[i]].Region_Outline.Count; j++)
                    {
                        LinkedOutline LONew = Block_Outline[BlockList[i]].Region_Outline[j];
                        if (LONew.OutlineIdx.Count == 1)
                        {
                            // Duplicates, as judged by List.Contains on LinkedOutline, are
                            // gathered only once.
                            if (!tagOL.Contains(LONew))
                                tagOL.Add(LONew);
                        }
                        else if (LONew.OutlineIdx.Count > 1)
                        {
                            if (!tagMOL.Contains(LONew))
                                tagMOL.Add(LONew);
                        }
                    }
                }

                //將單一輪廓加入分割輪廓
                for (int i = 0; i < tagOL.Count; i++)
                    newMO.Add(tagOL[i]);

                //--->檢查群組輪廓是否重複
                List<int> avlList = new List<int>();
                // Chains need cutting against one another only when there are at least two; a lone
                // chain is passed through unchanged.
                if (tagMOL.Count > 1)
                {
                    for (int i = 0; i < tagMOL.Count; i++)
                    {
                        LinkedOutline LO1 = tagMOL[i];
                        // Only later chains are compared with LO1. An index that LO1 shares with
                        // an earlier chain is already in avlList from that earlier pass, so every
                        // chain is still cut at all of its shared indices.
                        for (int j = i + 1; j < tagMOL.Count; j++)
                        {
                            LinkedOutline LO2 = tagMOL[j];
                            for (int k = 0; k < LO1.OutlineIdx.Count; k++)
                            {
                                if (LO2.OutlineIdx.Contains(LO1.OutlineIdx[k]))
                                {
                                    if (!avlList.Contains(LO1.OutlineIdx[k]))
                                    {
                                        avlList.Add(LO1.OutlineIdx[k]);
                                        LinkedOutline LLO = new LinkedOutline(true);
                                        LLO.OutlineIdx.Add(LO1.OutlineIdx[k]);
                                        LLO.LinkedCPs.Add(new List<ControlPoint>(LO1.LinkedCPs[k]));
                                        LLO.LinkedCPsF.Add(new List<PointF>(LO1.LinkedCPsF[k]));
                                        newMO.Add(LLO);
                                    }
                                }
                            }
                        }
                        // Example: chains A=[3,4,5,6] and B=[6,7,8] share 6. The pass for A adds
                        // piece [6], and A then yields [3,4,5]; the pass for B finds 6 in avlList
                        // and yields [7,8]. A shared index inside a chain, as 5 in [4,5,6], splits
                        // it into [4] and [6]. The first and last runs of a chain are not joined
                        // here.
                        LinkedOutline newLOL = new LinkedOutline(true);
                        for (int k = 0; k < LO1.OutlineIdx.Count; k++)
                        {
                            // A member that isn't shared extends the current run; a shared member
                            // closes a non-empty run, which starts a new one.
                            if (!avlList.Contains(LO1.OutlineIdx[k]))
                            {
                                newLOL.OutlineIdx.Add(LO1.OutlineIdx[k]);
                                newLOL.LinkedCPs.Add(new List<ControlPoint>(LO1.LinkedCPs[k]));
                                newLOL.LinkedCPsF.Add(new List<PointF>(LO1.LinkedCPsF[k]));
                            }
                            else if (newLOL.OutlineIdx.Count > 0)
                            {
                                newMO.Add(newLOL);
                                newLOL.Dispose();
                                newLOL = new LinkedOutline(true);
                            }
                        }
                        // Members after the last shared index form the final run.
                        if (newLOL.OutlineIdx.Count > 0)
                            newMO.Add(newLOL);
                    }
                }
                else if (tagMOL.Count == 1)
                    newMO.Add(tagMOL[0]);
                MultiOutlines = newMO;
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Removes from LinkOL every member whose index appears in ListOL and appends the remaining
        /// runs to splitLinkOL, each with copies of its members' point lists. Returns true when at
        /// least one run results. If no member matches, the lookup of the last matched position
        /// throws and the result is false.
        /// </summary>
        private bool SplitLinkedOutline(LinkedOutline LinkOL, List<int> ListOL, ref List<LinkedOutline> splitLinkOL)
        {
            try
            {
                List<int> oLink = LinkOL.OutlineIdx;
                LinkedOutline newLO = new LinkedOutline(true); ;
                List<int> newInt = new List<int>();

                int c = 0;
                // newInt collects matched positions in ascending order; thanks to the break, a
                // value repeated in ListOL still counts a position once.
                for (int i = 0; i < oLink.Count; i++)
                {
                    for (int j = 0; j < ListOL.Count; j++)
                    {
                        if (oLink[i] == ListOL[j])
                        {
                            newInt.Add(i);
                            break;
                        }
                    }
                }
                // With one match, removing the first or last member leaves a single run. A middle
                // match starts the run just after it and carries on past the end back to the
                // start.
                if (newInt.Count == 1)
                {
                    if (newInt[0] == 0)
                    {
                        for (int i = 1; i < oLink.Count; i++)
                        {
                            newLO.OutlineIdx.Add(oLink[i]);
                            newLO.LinkedCPsF.Add(new List<PointF>(LinkOL.LinkedCPsF[i]));
                            newLO.LinkedCPs.Add(new List<ControlPoint>(LinkOL.LinkedCPs[i]));
                        }
                    }
                    else if (newInt[0] == oLink.Count - 1)
                    {
                        for (int i = 0; i < oLink.Count - 1; i++)
                        {
                            newLO.OutlineIdx.Add(oLink[i]);
                            newLO.LinkedCPsF.Add(new List<PointF>(LinkOL.LinkedCPsF[i]));
                            newLO.LinkedCPs.Add(new List<ControlPoint>(LinkOL.LinkedCPs[i]));
                        }
                    }
                    else
                    {
                        // i starts at the removed position and advances before each use, so the
                        // walk begins with the member right after it.
                        int i = newInt[0];
                        do
                        {
                            i++;
                            if (i >= oLink.Count)
                            {
                                i = 0;
                                if (newLO.OutlineIdx.Count > 0)
                                {
                                    // At the wrap, the run goes on only if its last point equals
                                    // the first point of the chain's first member (exact PointF
                                    // equality); otherwise the part before the wrap is emitted as
                                    // its own run. Example: [10,11,12,13] without 11 gives
                                    // [12,13,10] when 13's last point meets 10's first point, else
                                    // [12,13] and [10].
                                    List<PointF> E_PLind = newLO.LinkedCPsF[newLO.LinkedCPsF.Count - 1];
                                    List<PointF> S_PLink = LinkOL.LinkedCPsF[0];
                                    if (E_PLind[E_PLind.Count - 1] != S_PLink[0])
                                    {
                                        splitLinkOL.Add(newLO);
                                        newLO = new LinkedOutline(true);
                                    }
                                }
                            }
                            // Coming back to the removed position ends the walk, as does the
                            // do-while bound once all other members are taken.
                            if (i == newInt[0])
                                break;
                            newLO.OutlineIdx.Add(oLink[i]);
                            newLO.LinkedCPsF.Add(new List<PointF>(LinkOL.LinkedCPsF[i]));
                            newLO.LinkedCPs.Add(new List<ControlPoint>(LinkOL.LinkedCPs[i]));
                        } while (newLO.OutlineIdx.Count < oLink.Count - newInt.Count);

                    }
                    if (newLO.OutlineIdx.Count > 0)
                    {
                        splitLinkOL.Add(newLO);
                        newLO = new LinkedOutline(true);
                    }
                }
                else
                {
                    // With several matches, c walks the chain. The members before the first match,
                    // and each gap between consecutive matched positions, become one run each; the
                    // for-loop's own c++ steps c past each matched position.
                    c = 0;
                    for (int i = 0; i < newInt.Count; i++, c++)
                    {
                        bool newline = false;
                        if ((i == 0 && newInt[i] > 0) || (i > 0 && newInt[i] - newInt[i - 1] > 1))
                            newline = true;
                        if (newline)
                        {
                            newLO = new LinkedOutline(true);
                            do
                            {
                                newLO.OutlineIdx.Add(oLink[c]);
                                newLO.LinkedCPsF.Add(new List<PointF>(LinkOL.LinkedCPsF[c]));
                                newLO.LinkedCPs.Add(new List<ControlPoint>(LinkOL.LinkedCPs[c]));
                                c++;
                            } while (c < newInt[i]);
                            if (newLO.OutlineIdx.Count > 0)
                                splitLinkOL.Add(newLO);
                        }
                    }
                    // Members after the last match form the final run.
                    if (newInt[newInt.Count - 1] < oLink.Count - 1)
                    {
                        c = newInt[newInt.Count - 1] + 1;
                        newLO = new LinkedOutline(true);
                        do
                        {
                            newLO.OutlineIdx.Add(oLink[c]);
                            newLO.LinkedCPsF.Add(new List<PointF>(LinkOL.LinkedCPsF[c]));
                            newLO.LinkedCPs.Add(new List<ControlPoint>(LinkOL.LinkedCPs[c]));
                            c++;
                        } while (c < oLink.Count);
                        if (newLO.OutlineIdx.Count > 0)
                            splitLinkOL.Add(newLO);
                    }
                }
                if (splitLinkOL.Count > 1)
                {
                    LinkedOutline LO1 = splitLinkOL[0];
                    LinkedOutline LO2 = splitLinkOL[splitLinkOL.Count - 1];
                    // When the first run starts at the chain's first member and the last run ends
                    // at its last member, the two are joined with the last run in front, as a
                    // loop; no point check is made here. Example: [10,11,12,13,14] without 11 and
                    // 13 gives [10], [12], [14], then [[14,10],[12]].
                    if (LO1.OutlineIdx[0] == oLink[0] && LO2.OutlineIdx[LO2.OutlineIdx.Count - 1] == oLink[oLink.Count - 1])
                    {
                        for(int i = LO2.OutlineIdx.Count - 1; i >= 0; i--)
                        {
                            splitLinkOL[0].OutlineIdx.Insert(0, LO2.OutlineIdx[i]);
                            splitLinkOL[0].LinkedCPsF.Insert(0, LO2.LinkedCPsF[i]);
                            splitLinkOL[0].LinkedCPs.Insert(0, LO2.LinkedCPs[i]);
                        }
                        splitLinkOL.RemoveAt(splitLinkOL.Count - 1);
                    }
                }
                // An empty result counts as failure, so the callers here keep the stored chain as
                // it was.
                if (splitLinkOL.Count > 0) return true;
                return false;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Removes the first member equal to OL and appends the members before and after it to
        /// splitLinkOL as up to two runs. No wrap-around join is made, and the point lists go into
        /// the new lists without copying. If OL is absent, nothing is added, yet the result is
        /// still true.
        /// </summary>
        private bool SplitLinkedOutline(LinkedOutline LinkOL, int OL, ref List<LinkedOutline> splitLinkOL)
        {
            try
            {
                List<int> oLink = LinkOL.OutlineIdx;
                List<int> OLink1 = new List<int>();
                List<List<PointF>> OL_CPF1 = new List<List<PointF>>();
                List<List<ControlPoint>> OL_CP1 = new List<List<ControlPoint>>();
                List<int> OLink2 = new List<int>();
                List<List<PointF>> OL_CPF2 = new List<List<PointF>>();
                List<List<ControlPoint>> OL_CP2 = new List<List<ControlPoint>>();
                for (int i = 0; i < oLink.Count; i++)
                {
                    if (oLink[i] == OL)
                    {
                        for (int j = 0; j <= i - 1; j++)
                        {
                            OLink1.Add(oLink[j]);
                            OL_CPF1.Add(LinkOL.LinkedCPsF[j]);
                            OL_CP1.Add(LinkOL.LinkedCPs[j]);
                        }
                        for (int j = i + 1; j < oLink.Count; j++)
                        {
                            OLink2.Add(oLink[j]);
                            OL_CPF2.Add(LinkOL.LinkedCPsF[j]);
                            OL_CP2.Add(LinkOL.LinkedCPs[j]);
                        }
                        break;
                    }
                }
                LinkedOutline OutLinkOL;

                OutLinkOL = new LinkedOutline(true);
                if (OLink1.Count > 0)
                {
                    OutLinkOL = new LinkedOutline(OLink1, OL_CPF1, OL_CP1);
                    splitLinkOL.Add(OutLinkOL);
                }
                if (OLink2.Count > 0)
                {
                    OutLinkOL = new LinkedOutline(OLink2, OL_CPF2, OL_CP2);
                    splitLinkOL.Add(OutLinkOL);
                }
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Clears Selected_LinkOutline, then scans blocks and their region outlines in order. The
        /// first region outline containing OutlineIdx has all its members loaded, each with copies
        /// of its point lists. Returns whether one was found; when none is, the selection stays
        /// empty.
        /// </summary>
        private bool InBlockOutline(int OutlineIdx)
        {
            try
            {
                bool DefineStart = false;
                Selected_LinkOutline.Clear();
                for (int i = 0; i < Block_Outline.Count; i++)
                {
                    for (int j = 0; j < Block_Outline[i].Region_Outline.Count; j++)
                    {
                        LinkedOutline tO = Block_Outline[i].Region_Outline[j];
                        if (tO.OutlineIdx.Contains(OutlineIdx))
                        {
                            for (int k = 0; k < tO.OutlineIdx.Count; k++)
                            {
                                SetLink sL = new SetLink(true);
                                sL.OutlineIdx = tO.OutlineIdx[k];
                                sL.O_CP = new List<ControlPoint>(tO.LinkedCPs[k]);
                                sL.O_CPsF = new List<PointF>(tO.LinkedCPsF[k]);
                                Selected_LinkOutline.Add(sL);
                            }
                            DefineStart = true;
                            break;
                        }
                    }
                    if (DefineStart) break;
                }
                return DefineStart;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Finds the next region outline containing OutlineIdx after the one matching the previous
        /// selection. Regions for which funCompareList returns 0 against Pre_SelLink's indices are
        /// skipped and switch the search on. The first later region, across block boundaries, that
        /// contains OutlineIdx is appended to Selected_LinkOutline, which is not cleared here.
        /// Returns false for an empty Pre_SelLink or when no later region qualifies.
        /// </summary>
        private bool InNextBlockOutline(int OutlineIdx, List<SetLink> Pre_SelLink)
        {
            try
            {
                if (Pre_SelLink.Count <= 0) return false;
                List<int> pre_L = new List<int>();
                for (int i = 0; i < Pre_SelLink.Count; i++)
                    pre_L.Add(Pre_SelLink[i].OutlineIdx);
                bool DefineStart = false, FindMe = false;
                for (int i = 0; i < Block_Outline.Count; i++)
                {
                    for (int j = 0; j < Block_Outline[i].Region_Outline.Count; j++)
                    {
                        LinkedOutline O_LL = Block_Outline[i].Region_Outline[j];
                        int cpl = clsFunction.funCompareList(O_LL.OutlineIdx, pre_L);
                        if (cpl == 0)
                        {
                            FindMe = true;
                            continue;
                        }
                        if(FindMe)
                        {
                            if (O_LL.OutlineIdx.Contains(OutlineIdx))
                            {
                                for (int k = 0; k < O_LL.OutlineIdx.Count; k++)
                                {
                                    SetLink sL = new SetLink(true);
                                    sL.OutlineIdx = O_LL.OutlineIdx[k];
                                    sL.O_CP = new List<ControlPoint>(O_LL.LinkedCPs[k]);
                                    sL.O_CPsF = new List<PointF>(O_LL.LinkedCPsF[k]);
                                    Selected_LinkOutline.Add(sL);
                                }
                                DefineStart = true;
                                break;
                            }
                        }
                    }
                    if (DefineStart) break;
                }
                return DefineStart;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// A linear membership test against the current selection.
        /// </summary>
        private bool InSelectedLinkeOutline(int OutlineIdx)
        {
            try
            {
                for (int i = 0; i < Selected_LinkOutline.Count; i++)
                {
                    if (Selected_LinkOutline[i].OutlineIdx == OutlineIdx) return true;
                }
                return false;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Works like InBlockOutline but searches the chain entries already stored in
        /// Set_OutlinePara, ignoring single entries; the selection is cleared first, so a miss
        /// leaves it empty.
        /// </summary>
        private bool InLinkOutline(int OutlineIdx)
        {
            try
            {
                bool DefineStart = false;
                Selected_LinkOutline.Clear();
                for (int i = 0; i < Set_OutlinePara.Count; i++)
                {
                    LinkedOutline tO = Set_OutlinePara[i].Linked_Outline;
                    if (tO.OutlineIdx.Count > 0 && tO.OutlineIdx.Contains(OutlineIdx))
                    {
                        for (int j = 0; j < tO.OutlineIdx.Count; j++)
                        {
                            SetLink sL = new SetLink(true);
                            sL.OutlineIdx = tO.OutlineIdx[j];
                            sL.O_CP = new List<ControlPoint>(tO.LinkedCPs[j]);
                            sL.O_CPsF = new List<PointF>(tO.LinkedCPsF[j]);
                            Selected_LinkOutline.Add(sL);
                        }
                        DefineStart = true;
                        break;
                    }
                }
                return DefineStart;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Reports whether LIdx alone forms a block, meaning a block with exactly one region
        /// outline whose only member is LIdx. BlockIdx is set only on success.
        /// </summary>
        private bool IsClosedBlockByOutline(int LIdx, ref int BlockIdx)
        {
            // CP_closestate is read outside the try, so LIdx must be a valid index into it; an
            // outline that isn't marked closed fails at once.
            if (!CP_closestate[LIdx]) return false;
            try
            {
                for (int i = 0; i < Block_Outline.Count; i++)
                {
                    if (Block_Outline[i].Region_Outline.Count == 1 && Block_Outline[i].Region_Outline[0].OutlineIdx.Count == 1 &&
                        Block_Outline[i].Region_Outline[0].OutlineIdx[0] == LIdx)
                    {
                        BlockIdx = i;
                        return true;
                    }
                }
                return false;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Returns the position after SelectIdx, not an element value; only LinkIdx.Count is used.
        /// Example with Count 3: SelectIdx 0 gives 1, 1 gives 2, and 2 gives -1.
        /// </summary>
        private int GetNextLinkIdx(List<int> LinkIdx, int SelectIdx)
        {
            // With fewer than two entries there is no next position.
            if (LinkIdx.Count <= 1) return -1;
            try
            {
                int j = 0, k = 0;
                bool Check = false;
                // k limits the scan to Count steps, so j runs from 0 to Count - 1 once. After j
                // equals SelectIdx, the next j is returned; a SelectIdx that is the last position,
                // negative or out of range yields -1.
                do
                {
                    k++;
                    if (j > LinkIdx.Count - 1)
                        j = 0;
                    if (j == SelectIdx)
                        Check = true;
                    else if (Check)
                        return j;
                    j++;
                } while (k < LinkIdx.Count);
                return -1;
            }
            catch
            {
                return -1;
            }
        }
    }
}
