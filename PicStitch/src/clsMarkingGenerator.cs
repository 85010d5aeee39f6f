/*
 * Turns marking regions into changes to a single stitch sequence. For each mark, GenMarkingStitch
 * first adds crossing points with the mark's polylines. It then passes the result to
 * GetIntersectionByRegion. There, Lock/UnLock stitches inside a region are either removed or
 * changed to Lock moves. Corner flags decide which, together with the outline state of the stitch
 * before. For Transform regions, each move is rebuilt as a running stitch of length L. The first
 * UnderlayPointsCount stitches are never changed, and a parallel CornerSet list stays
 * index-aligned with the stitches through removals and rebuilds.
 */
using System;
using System.Collections.Generic;
using CommonLib;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace PicStitch
{
    #region clsMarkingGenerator
    public class clsMarkingGenerator
    {

        public static List<clsStitchPoint> GenMarkingStitch(List<clsMarkData> MarkData, List<clsStitchPoint> stitchpoints, float L, int UnderlayPointsCount)
        {
            // Fewer than two stitches, no marks, or an empty first polyline of the first mark
            // return the input list itself, not a copy.
            if (stitchpoints.Count <= 1) return stitchpoints;
            if (MarkData.Count <= 0) return stitchpoints;
            if (MarkData[0].PolylineList.Count <= 0) return stitchpoints;
            if (MarkData[0].PolylineList[0].Count <= 0) return stitchpoints;

            try
            {
                List<clsStitchPoint> aa = clsFunction.StitchPointsListCopy(stitchpoints);
                // Each mark works on the result of the previous one, so later marks see stitches
                // already removed or changed to Lock.
                for (int i = 0; i < MarkData.Count; i++)
                {
                    aa = clsFunction.GetIntersectionByPolylines(MarkData[i].PolylineList, aa, UnderlayPointsCount);
                    aa = GetIntersectionByRegion(MarkData[i], aa, L, UnderlayPointsCount);
                }
                return aa;
            }
            catch (Exception ex)
            {     
                // Wraps the exception with the same message, keeping the original as the inner
                // exception.
                throw new Exception(ex.Message, ex);
            }          
        }

        public static List<clsStitchPoint> GetIntersectionByRegion(clsMarkData MarkData, List<clsStitchPoint> stitchpoints, float L, int UnderlayPointsCount)
        {
            try
            {
                List<clsStitchPoint> aa = clsFunction.StitchPointsListCopy(stitchpoints);
                // CornerSet has one entry per stitch in aa and is kept at that length by every
                // removal and rebuild below. Any value above zero marks a point that may become a
                // move.
                List<int> CornerSet = clsFunction.CornerCheckForLine_InStitches(aa, clsFunction.Corner_thres);

                clsStitchPoint pt;

                // The nearest Lock/UnLock stitch on each side of every ColorBegin is marked 3, so
                // the ends of each jump count as corners.
                for (int i = UnderlayPointsCount; i < aa.Count; i++)
                {
                    if (aa[i].Code == CodeTypes.ColorBegin)
                    {
                        for (int j = i - 1; j >= UnderlayPointsCount; j--)
                        {
                            if ((aa[j].Code == CodeTypes.UnLock || aa[j].Code == CodeTypes.Lock))
                            {
                                CornerSet[j] = 3;
                                break;
                            }
                        }
                        for (int j = i + 1; j < aa.Count; j++)
                        {
                            if ((aa[j].Code == CodeTypes.UnLock || aa[j].Code == CodeTypes.Lock))
                            {
                                CornerSet[j] = 3;
                                break;
                            }
                        }
                    }
                }
                // The first and the last Lock/UnLock stitch after the underlay are also marked 3.
                for (int i = UnderlayPointsCount; i < aa.Count; i++)
                {
                    if ((aa[i].Code == CodeTypes.UnLock || aa[i].Code == CodeTypes.Lock))
                    {
                        CornerSet[i] = 3;
                        break;
                    }
                }
                for (int i = aa.Count - 1; i >= UnderlayPointsCount; i--)
                {
                    if ((aa[i].Code == CodeTypes.UnLock || aa[i].Code == CodeTypes.Lock))
                    {
                        CornerSet[i] = 3;
                        break;
                    }
                }

                for (int i = 0; i < MarkData.RegionsList.Count; i++)
                {
                    clsRegionData RegionData = MarkData.RegionsList[i];
                    GraphicsPath OriginalRegionPath = new GraphicsPath();
                    GraphicsPath ScaledRegionPath = new GraphicsPath();
                    // Scale factor shared by ScaledRegionPath, TestRegion and the midpoint test
                    // below. All three must use the same value.
                    int TestScale = 5;
                    GraphicsPath gp = new GraphicsPath();
                    Region TestRegionOriginal = new Region();
                    Region TestRegion = new Region();
                    // The first closed loop is the region's area, and each later closed loop is
                    // cut out of it as a hole. Loops that are not closed are ignored.
                    bool FirstClosedLoop = true;
                    for (int j = 0; j < RegionData.RegionPtsList.Count; j++)
                    {
                        List<PointF> RegionPt = RegionData.RegionPtsList[j];
                        if (clsFunction.IsClosedLoop(RegionPt.ToArray()))
                        {
                            OriginalRegionPath.AddPolygon(RegionPt.ToArray());
                            gp.Reset();
                            gp.AddPolygon(RegionPt.ToArray());
                            // A copy of the geometry at TestScale. Under the same 2-wide pen, the
                            // scaled outline band is one fifth as wide in original units.
                            ScaledRegionPath.AddPolygon(clsFunction.ConvertToPointFListWithScale(RegionPt, TestScale).ToArray());
                            if (FirstClosedLoop)
                            {
                                FirstClosedLoop = false;
                                TestRegionOriginal = new Region(gp);

                                gp.Reset();
                                gp.AddPolygon(clsFunction.ConvertToPointFListWithScale(RegionPt, TestScale).ToArray());
                                TestRegion = new Region(gp);
                            }
                            else
                            {
                                TestRegionOriginal.Exclude(gp);

                                gp.Reset();
                                gp.AddPolygon(clsFunction.ConvertToPointFListWithScale(RegionPt, TestScale).ToArray());
                                TestRegion.Exclude(gp);
                            }
                        }
                    }
                    // Regions without any closed loop are skipped.
                    if (OriginalRegionPath.PathPoints.Length == 0) continue;

                    List<int> TransferToMoves = new List<int>();
                    int TransferToMoveCount = 0;
                    Pen penForDetectOutline = new Pen(Color.Black, 2);
                    // State of the last Lock/UnLock stitch handled: 0 outside the region, 1 inside
                    // it, 2 on its outline.
                    int OutlineFlagHistory_YN = 0;
                    // Padded with zeros for the underlay, so TransferToMoves[j] lines up with
                    // aa[j].
                    for (int j = 0; j < UnderlayPointsCount; j++)
                        TransferToMoves.Add(0);
                    // Stays true until a point with a nonzero corner mark has been scanned. This
                    // includes the first stitch after the underlay, so an inside stitch that comes
                    // first is always removed, not moved.
                    bool OutlineTransferFlag = true;
                    for (int j = UnderlayPointsCount; j < aa.Count; j++)
                    {
                        bool TmpTransferToMove = false;
                        pt = aa[j];
                        // 1. Stitchpoint is not outline point
                        if (pt.Code == CodeTypes.UnLock || pt.Code == CodeTypes.Lock)
                        {
                            if (!OriginalRegionPath.IsOutlineVisible(pt.Pt, penForDetectOutline))
                            {
                                if (TestRegionOriginal.IsVisible(pt.Pt))
                                {
                                    // An inside stitch at a marked corner becomes a Lock move. Any
                                    // other inside stitch is marked ColorJump and deleted after
                                    // the scan.
                                    if (CornerSet[j] > 0 && !OutlineTransferFlag)//and is not first place by outline transfer
                                        TmpTransferToMove = true;
                                    else
                                        pt.Code = CodeTypes.ColorJump;
                                    OutlineFlagHistory_YN = 1;
                                }
                                else
                                    OutlineFlagHistory_YN = 0;
                            }
                            else if (j > UnderlayPointsCount)
                            {
                                clsStitchPoint PreviousPt = aa[j - 1];

                                // An outline point right after an inside point closes a jump
                                // through the region, so it becomes a move.
                                if (OutlineFlagHistory_YN == 1)//Previous State was Outline and this pt is not outline, must transfer to move
                                    TmpTransferToMove = true;
                                else if (OutlineFlagHistory_YN == 2 && clsFunction.GetTwoPointDistance(pt.Pt, PreviousPt.Pt) > 1)
                                {
                                    //1. Get Middle Pt of pt and previous pt in original scale from scaled scale
                                    PointF MidPt = clsFunction.GetMiddlePoint(pt.Pt, PreviousPt.Pt);
                                    // Example with TestScale 5: stitches at (10,4) and (12,6) give
                                    // a midpoint of (11,5), tested as (55,25) against the scaled
                                    // geometry. A midpoint strictly inside means the straight
                                    // stitch between the two outline points cuts across the
                                    // region.
                                    MidPt = new PointF(MidPt.X * Convert.ToSingle(TestScale), MidPt.Y * Convert.ToSingle(TestScale));
                                    if (!ScaledRegionPath.IsOutlineVisible(MidPt.X, MidPt.Y, penForDetectOutline))//center pt of this and previous Pt is not outline point
                                        if (TestRegion.IsVisible(MidPt.X, MidPt.Y))//center pt of this and previous Pt is in-region point
                                            TmpTransferToMove = true;
                                }


                                OutlineFlagHistory_YN = 2;
                            }
                        }

                        if (TmpTransferToMove == true)
                        {
                            // A move keeps its place as a Lock stitch. Only Transform regions
                            // rebuild it further below.
                            pt.Code = CodeTypes.Lock;
                            TransferToMoves.Add(1);
                            TransferToMoveCount += 1;
                        }
                        else
                            TransferToMoves.Add(0);

                        if (CornerSet[j] > 0)
                            OutlineTransferFlag = false;
                    }

                    // Goes backwards, so RemoveAt does not shift indices still to be visited. All
                    // three lists lose the same entry, and this also removes ColorJump stitches
                    // that were there before.
                    for (int j = aa.Count - 1; j >= UnderlayPointsCount; j--)
                    {
                        pt = aa[j];
                        if (pt.Code == CodeTypes.ColorJump)
                        {
                            aa.RemoveAt(j); CornerSet.RemoveAt(j); TransferToMoves.RemoveAt(j);
                        }
                    }

                    // For Transform regions, each move point is swapped for running stitches from
                    // the point before it, spaced by L.
                    if (RegionData.MarkType == RegionTypes.Transform && aa.Count > 1 && TransferToMoveCount > 0)//move to top layer
                    {
                        List<clsStitchPoint> aa_new = new List<clsStitchPoint>();
                        List<int> CornerSet_new = new List<int>();
                        int endIndex, transferIndex;
                        endIndex = transferIndex = 0;
                        for (int j = 0; j < TransferToMoves.Count; j++)
                        {
                            if (TransferToMoves[j] == 1)
                                transferIndex = j;
                            if (transferIndex > 0)
                            {
                                // Copies the plain stitches since the last move, unless the
                                // previous stitch is the move just handled.
                                if (endIndex < transferIndex - 1)
                                {
                                    for (int k = endIndex; k < transferIndex; k++)
                                    {
                                        pt = new clsStitchPoint(aa[k].Code, aa[k].Pt);
                                        aa_new.Add(pt);
                                        CornerSet_new.Add(CornerSet[k]);
                                    } //add previous normal pt
                                }


                                List<PointF> tmpStitchPoints = new List<PointF>();
                                tmpStitchPoints.Add(new PointF(aa[transferIndex - 1].Pt.X, aa[transferIndex - 1].Pt.Y));
                                tmpStitchPoints.Add(new PointF(aa[transferIndex].Pt.X, aa[transferIndex].Pt.Y));

                                List<PointF> runPath = clsFunction.funRunningPathForLine(L, tmpStitchPoints.ToArray(), false, false);
                                // Starts at k = 1, because the start of the run is the stitch
                                // before the move, which is already in the output. The new
                                // stitches are UnLock with no corner mark.
                                for (int k = 1; k < runPath.Count; k++)
                                {
                                    pt = new clsStitchPoint(CodeTypes.UnLock, runPath[k]);
                                    aa_new.Add(pt);
                                    CornerSet_new.Add(0);
                                }

                                endIndex = transferIndex;

                            }
                            else if (j == TransferToMoves.Count - 1)
                            {
                                for (int k = endIndex + 1; k < aa.Count; k++)
                                {
                                    pt = new clsStitchPoint(aa[k].Code, aa[k].Pt);
                                    aa_new.Add(pt);
                                    CornerSet_new.Add(CornerSet[k]);
                                }
                            }
                            transferIndex = 0;
                        }
                        // CornerSet is swapped together with aa, so later regions still get
                        // aligned corner marks.
                        aa = clsFunction.StitchPointsListCopy(aa_new);
                        CornerSet = new List<int>(CornerSet_new);
                    }
                }

                return aa;

            }
            catch
            {
                // On any failure the input list is returned unchanged, undoing all of this mark's
                // region edits.
                return stitchpoints;
            }
        }

    }
    #endregion
}
