/*
 * Builds chain-fill stitches for a shape by pairing two boundary paths and sampling them into
 * matching point runs. StitchPath handles two cases: an open band, whose single closed outline
 * SDList[0] is split into two sides by head and tail segments, and a ring formed by the two
 * outlines SDList[0] and SDList[1]. For a band, DivideShape walks the skeleton SKData. At each
 * corner sharper than DivideAngle, GetDividePoints cuts the outline along the corner bisector,
 * inserts the crossings into the outline and shifts the stored head and tail indices.
 * GetOutlineLength later finds those inserted points by exact equality, so the cuts must be made
 * before the outline is walked. The longer side of each piece is sampled at the stitch gauge and
 * the shorter one with the same count, and GeoMath.ChainFillStitchByTwoStitchPath turns the two
 * runs into ShapeData.StitchList.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using CommonLib;

namespace TextProcess
{
    /// <summary>
    /// Keeps no per-call state of its own apart from DivideAngle; all results and intermediate
    /// edits go into the clsShapeData passed in. Its SDList, head and tail index fields, DivideList
    /// and StitchList all change during StitchPath.
    /// </summary>
    public class clsStitchPath
    {
        /// <summary>
        /// Returns true once ShapeData.StitchList holds the new stitches, and false when a side
        /// yields no sample points or any step throws. StitchGauge is the sampling pitch of the
        /// longer side, and a prePt other than PointF.Empty chooses which run the stitching starts
        /// on. RegionStitchType, StitchLength, bLongStitch and UnitRealScale are passed through to
        /// the GeoMath sampling and chain-fill calls.
        /// </summary>
        public bool StitchPath(clsShapeData ShapeData, short RegionStitchType, float StitchGauge, float StitchLength, bool bLongStitch, float UnitRealScale, PointF prePt)
        {
            PointF ptOldLine = new PointF(0, 0);
            PointF ptLine = new PointF(0, 0);
            PointF ptIntersection = new PointF(0, 0);
            List<PointF> DividePts1;
            List<PointF> DividePts2;
            List<PointF> PointList1;
            List<PointF> PointList2;
            List<PointF> StitchPtList1 = new List<PointF>();
            List<PointF> StitchPtList2 = new List<PointF>();
            float Length1 = 0, Length2 = 0;
            PointF StartPt = new PointF(0, 0);
            PointF FirstStitchPointF = new PointF(0, 0);
            int StitchPtLineIdx1 = 0, StitchPtLineIdx2 = 0;
            bool isBorderPoint = true; //if the points is on shape's outline,stitch point'd be contains the border points
            try
            {
                // Region type 1 turns off the border-point flag given to the pitch sampler; every
                // other type keeps it on.
                if (RegionStitchType == 1)
                {
                    isBorderPoint = false;
                }
                // StitchList is emptied before any work, so a false result never leaves stitches
                // from an earlier call in it.
                ShapeData.StitchList.Clear();
                ShapeData.DivideList.Clear();

                PointF HeadPt1 = ShapeData.HeadSKLP1;
                PointF HeadPt2 = ShapeData.HeadSKLP2;
                PointF TailPt1 = ShapeData.TailSKLP1;
                PointF TailPt2 = ShapeData.TailSKLP2;

                // In this method the pitch and count sampling always use curve paths at scale 1.
                ZH_StitchGlobal.VectorPathType VectorStyle = ZH_StitchGlobal.VectorPathType.Curve;
                float Scale = 1;
                // ptOldLine is still (0,0) here, so the band branch is taken only when neither
                // head point is at the origin; otherwise the shape is treated as a ring of two
                // closed outlines.
                if (!HeadPt1.Equals(ptOldLine) && !HeadPt2.Equals(ptOldLine))
                {
                    DividePts1 = new List<PointF>();
                    DividePts2 = new List<PointF>();
                    // DivideShape fills the two lists with matching cuts, DividePts1[k] on side 1
                    // and DividePts2[k] on side 2, in skeleton order, and through GetDividePoints
                    // inserts cut points into SDList[0] as vertices. Its return value is ignored,
                    // so an exception inside it just leaves fewer cuts.
                    DivideShape(ShapeData,DividePts1, DividePts2);

                    //first shape line end points index
                    StitchPtLineIdx1 = ShapeData.HeadSKLPidx1;
                    // These start indices are passed by ref and moved by GetOutlineLength to the
                    // vertex where each piece ended, so each piece's walk resumes where the
                    // previous one stopped.
                    StitchPtLineIdx2 = ShapeData.HeadSKLPidx2;

                    // Runs one pass more than there are cuts: n cuts split the band into n + 1
                    // pieces, and the last pass (i == n) runs up to the tail segment. With no cuts
                    // it runs once, from head to tail.
                    for (int i = 0; i <= DividePts1.Count; i++)
                    {
                        if (i < DividePts1.Count)
                        {
                            // DivideList stores the cut pairs flat, the side-1 point followed by
                            // the side-2 point for each cut.
                            ShapeData.DivideList.Add(DividePts1[i]);
                            ShapeData.DivideList.Add(DividePts2[i]);
                            TailPt1 = DividePts1[i];
                            TailPt2 = DividePts2[i];
                        }
                        else
                        {
                            TailPt1 = ShapeData.TailSKLP1;
                            TailPt2 = ShapeData.TailSKLP2;
                        }

                        PointList1 = new List<PointF>();
                        PointList2 = new List<PointF>();
                        // With cuts, each walk stops at a vertex equal to the piece's end point.
                        // Without cuts, it stops at the stored tail index and needs no point
                        // match.
                        if (DividePts1.Count > 0)
                        {
                            // Both sides come from SDList[0]: the band's one closed outline
                            // supplies side 1 and side 2 as its two stretches between the head and
                            // tail segments, each walked in its own bReverse direction.
                            Length1 = GetOutlineLength(HeadPt1, TailPt1, ShapeData.bReverse1, ref StitchPtLineIdx1, ShapeData.SDList[0], ref PointList1);
                            Length2 = GetOutlineLength(HeadPt2, TailPt2, ShapeData.bReverse2, ref StitchPtLineIdx2, ShapeData.SDList[0], ref PointList2);
                        }
                        else 
                        {
                           Length1 = GetOutlineLengthNoDivide(ShapeData.HeadSKLPidx1, ShapeData.TailSKLPidx1, ShapeData.bReverse1, ShapeData.SDList[0], ref PointList1);
                            Length2 = GetOutlineLengthNoDivide(ShapeData.HeadSKLPidx2, ShapeData.TailSKLPidx2, ShapeData.bReverse2, ShapeData.SDList[0], ref PointList2);
                        }

                        // The first piece's raw outline starts are kept before any length swap as
                        // StartPt and FirstStitchPointF, and are prepended to the runs after the
                        // loop.
                        if (i == 0)
                        {
                            StartPt = PointList1[0];
                            FirstStitchPointF = PointList2[0];
                        }
                        // The longer side is sampled at the gauge pitch and the shorter side is
                        // asked for the same number of points. The swap here and the matching swap
                        // after sampling keep run 1 on side 1: if side 2 is the longer one, side 2
                        // gets the pitch sampling and side 1 receives its count.
                        if (Length1 < Length2)
                        {
                            List<PointF> temppt = PointList1;
                            PointList1 = PointList2;
                            PointList2 = temppt;
                        }

                        List<PointF> SegmentPts1 = GeoMath.GetPathSegmentPointsWithPitch(PointList1, StitchGauge, isBorderPoint,false, VectorStyle, Scale, false,UnitRealScale);
                        // An empty sample on either side aborts with false, leaving StitchList
                        // empty from the earlier clear.
                        if (SegmentPts1.Count > 0)
                        {
                            List<PointF> SegmentPts2 = GeoMath.GetPathSegmentPointsWithCount(PointList2, SegmentPts1.Count, false, false, VectorStyle, Scale, false,UnitRealScale);
                            if (SegmentPts2.Count > 0)
                            {
                                if (Length1 < Length2)
                                {
                                    List<PointF> temppt = SegmentPts1;
                                    SegmentPts1 = SegmentPts2;
                                    SegmentPts2 = temppt;
                                }
                                StitchPtList1.AddRange(SegmentPts1);
                                StitchPtList2.AddRange(SegmentPts2);
                            }
                            else
                            {
                                return false;
                            }
                        }
                        else
                        {
                            return false;
                        }
                        HeadPt1 = StitchPtList1[StitchPtList1.Count - 1];
                        HeadPt2 = StitchPtList2[StitchPtList2.Count - 1];
                    }

                    // If run 2's first sample lies nearer StartPt than run 1's, the runs are
                    // swapped so that run 1 begins next to StartPt.
                    if (GeoMath.PointsDistance(StartPt, StitchPtList1[0]) > GeoMath.PointsDistance(StartPt, StitchPtList2[0]))
                    {
                        List<PointF> temppt = StitchPtList1;
                        StitchPtList1 = StitchPtList2;
                        StitchPtList2 = temppt;
                    }
                    // Prepending the first piece's outline start points makes each run begin at an
                    // outline vertex rather than at its first sampled point.
                    StitchPtList1.Insert(0, StartPt);
                    StitchPtList2.Insert(0, FirstStitchPointF);
                    // With a previous stitch point given, the runs are swapped so that run 1
                    // starts on the side nearer to it. Example: prePt 3 units from run 2's start
                    // and 8 from run 1's start triggers the swap.
                    if (!prePt.Equals(PointF.Empty) && GeoMath.PointsDistance(prePt, StitchPtList1[0]) > GeoMath.PointsDistance(prePt, StitchPtList2[0]))
                    {
                        List<PointF> temppt = StitchPtList1;
                        StitchPtList1 = StitchPtList2;
                        StitchPtList2 = temppt;
                    }
                    ShapeData.StitchList = GeoMath.ChainFillStitchByTwoStitchPath(StitchPtList1, StitchPtList2, RegionStitchType, StitchLength, bLongStitch, UnitRealScale, 0.2f);
                }
                else 
                {
                    // Ring case: the two closed outlines are the two sides. AlignmentOutline
                    // rotates, and may reverse, SDList[1] in place, so the shape data itself
                    // changes before the copies below.
                    PointList1 = ShapeData.SDList[0];
                    PointList2 = ShapeData.SDList[1];
                    AlignmentOutline(PointList1, PointList2);

                    // The copies let the closing point appended next go into the sampling input
                    // without altering SDList.
                    StitchPtList1 = new List<PointF>(PointList1);
                    StitchPtList2 = new List<PointF>(PointList2);

                    ptOldLine = StitchPtList1[0];
                    // Appending the first point closes the loop, so the sum below is the full
                    // perimeter; the extra distance from that last point back to index 0 is zero.
                    // Example: corners (0,0), (10,0), (10,10), (0,10) give 10 + 10 + 10 + 10 = 40.
                    StitchPtList1.Add(ptOldLine);
                    for (int i = 1; i < StitchPtList1.Count; i++)
                    {
                        ptLine = StitchPtList1[i];
                        Length1 += GeoMath.PointsDistance(ptOldLine, ptLine);
                        ptOldLine = ptLine;
                    }
                    ptLine = StitchPtList1[0];
                    Length1 += GeoMath.PointsDistance(ptOldLine, ptLine);

                    // The same closed-perimeter sum is made for the second outline.
                    ptOldLine = StitchPtList2[0];
                    StitchPtList2.Add(ptOldLine);
                    for (int i = 1; i < StitchPtList2.Count; i++)
                    {
                        ptLine = StitchPtList2[i];
                        Length2 += GeoMath.PointsDistance(ptOldLine, ptLine);
                        ptOldLine = ptLine;
                    }
                    ptLine = StitchPtList2[0];
                    Length2 += GeoMath.PointsDistance(ptOldLine, ptLine);

                    // Start points are taken after alignment, so FirstStitchPointF is the
                    // SDList[1] vertex chosen as nearest to SDList[0]'s first point.
                    StartPt = StitchPtList1[0];
                    FirstStitchPointF = StitchPtList2[0];
                    if (Length1 < Length2)
                    {
                        List<PointF> temppt = StitchPtList1;
                        StitchPtList1 = StitchPtList2;
                        StitchPtList2 = temppt;
                    }
                    DividePts1 = GeoMath.GetPathSegmentPointsWithPitch(StitchPtList1, StitchGauge, isBorderPoint,false, VectorStyle, Scale,false,UnitRealScale);
                    if (DividePts1.Count > 0)
                    {
                        // The shorter loop is asked for DividePts1.Count + 1 points, one more than
                        // the pitch sampling of the longer loop produced.
                        DividePts2 = GeoMath.GetPathSegmentPointsWithCount(StitchPtList2, DividePts1.Count+1, false,false, VectorStyle, Scale,false,UnitRealScale);
                        if (DividePts2.Count > 0)
                        {
                            if (Length1 < Length2)
                            {
                                List<PointF> temppt = DividePts1;
                                DividePts1 = DividePts2;
                                DividePts2 = temppt;
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                    // The same StartPt orientation and prePt side choice as in the band branch,
                    // applied here to the sampled loops.
                    if (GeoMath.PointsDistance(StartPt, DividePts1[0]) > GeoMath.PointsDistance(StartPt, DividePts2[0]))
                    {
                        List<PointF> temppt = DividePts1;
                        DividePts1 = DividePts2;
                        DividePts2 = temppt;
                    }
                    DividePts1.Insert(0, StartPt);
                    DividePts2.Insert(0, FirstStitchPointF);
                    if (!prePt.Equals(PointF.Empty) && GeoMath.PointsDistance(prePt, DividePts1[0]) > GeoMath.PointsDistance(prePt, DividePts2[0]))
                    {
                        List<PointF> temppt = DividePts1;
                        DividePts1 = DividePts2;
                        DividePts2 = temppt;
                    }
                    ShapeData.StitchList = GeoMath.ChainFillStitchByTwoStitchPath(DividePts1, DividePts2, RegionStitchType, StitchLength, bLongStitch, UnitRealScale, 0.2f);
                }
                // Reached only when both runs were sampled and the chain fill did not throw.
                return true;
            }
            catch
            {
                // Any exception becomes false, such as an index out of range when a ring shape has
                // no second outline or an outline has too few points.
                return false;
            }
        }
        /// <summary>
        /// Walks the skeleton and, at each vertex whose corner angle is below DivideAngle, tries a
        /// cut along the corner bisector; accepted cuts are appended to both lists as matching
        /// side-1 and side-2 points. A candidate must cross the skeleton once and not clash with
        /// the previous cut or the head segment. A clash keeps the shorter cut or, when lengths are
        /// similar, the sharper corner. Returns false only when an exception is caught, with the
        /// lists holding whatever was added by then.
        /// </summary>
        private bool DivideShape(clsShapeData ShapeData, List<PointF> DivideList1, List<PointF> DivideList2)
        {
            PointF ptOldLine = new PointF(0, 0);
            PointF ptLine = new PointF(0, 0);
            PointF ptNextLine= new PointF(0,0);
            PointF ptIntersection = new PointF(0, 0);
            PointF PtDivideLineP1 = new PointF(0, 0);
            PointF PtDivideLineP2 = new PointF(0, 0);
            double cosine,lastCosine=0;
            double ptm;
            int DivideCount;
            int IntersectCount;

            try
            {
                ptLine = ShapeData.SKData[0].Pt;
                for (int i = 1; i < ShapeData.SKData.Count; i++)
                {
                    ptNextLine = ShapeData.SKData[i].Pt;
                    // A skeleton point closer than 0.5 to the current vertex is skipped without
                    // moving ptLine or ptOldLine, so tiny steps are merged into the next real one.
                    if (GeoMath.PointsDistance(ptLine, ptNextLine) < 0.5)
                    {
                        continue;
                    }
                    // A corner needs both a previous and a next point, so the first step only sets
                    // up ptOldLine.
                    if (i > 1)
                    {
                        // This is the angle at ptLine between the directions to the previous and
                        // next points, converted from radians to degrees: 180 is straight on and
                        // 90 is a right-angle turn. With DivideAngle 165, a 90 degree corner is
                        // cut and a 170 degree bend is not. The variable holds degrees despite its
                        // name, and lastCosine keeps the angle of the last accepted cut.
                        cosine = Math.Acos(GeoMath.VectorsCos(ptLine, ptOldLine, ptLine, ptNextLine)) * 57.29577951308232;
                        if (Math.Abs(cosine) < DivideAngle)
                        {
                            PointF OldLen = new PointF();
                            PointF NewLen = new PointF();
                            PointF Len = new PointF(0, 0);
                            float func;
                            func = GeoMath.PointsDistance(ptLine, ptOldLine);
                            // The sum of the unit vectors toward the previous and next points lies
                            // along the corner bisector, and its slope becomes the cut direction.
                            // Example: previous point at (-1,0) and next point at (0,1) from the
                            // vertex give (-1,1), slope -1.
                            OldLen.X = (ptOldLine.X - ptLine.X) / func;
                            OldLen.Y = (ptOldLine.Y - ptLine.Y) / func;
                            func = GeoMath.PointsDistance(ptLine, ptNextLine);
                            NewLen.X = (ptNextLine.X - ptLine.X) / func;
                            NewLen.Y = (ptNextLine.Y - ptLine.Y) / func;
                            Len.X = OldLen.X + NewLen.X;
                            Len.Y = OldLen.Y + NewLen.Y;
                            // This is float division, so a vertical bisector (Len.X of zero) gives
                            // an infinite slope instead of throwing.
                            ptm = Len.Y / Len.X;
                            // The cut line is built from the vertex, the bisector slope and the
                            // shape's Left, Right, Top and Bottom bounds.
                            GeoMath.GetLineSegment(ptLine, (float)ptm, ShapeData.Left, ShapeData.Right, ShapeData.Top, ShapeData.Bottom, ref PtDivideLineP1, ref PtDivideLineP2);
                            PointF DividePt1, DividePt2;
                            // When it succeeds, GetDividePoints has already inserted both
                            // crossings into the outline, even if the checks below go on to reject
                            // the cut.
                            if (GetDividePoints(ShapeData, ptLine, PtDivideLineP1, PtDivideLineP2, out DividePt1, out DividePt2))
                            {
                                PointF pt = new PointF(0f, 0f);
                                // Counts distinct crossings of the cut with the skeleton polyline.
                                // A crossing equal to the last one found, as at a vertex shared by
                                // two skeleton edges, is counted once. A LinesIntersection result
                                // of 0 is treated as a crossing here and throughout.
                                IntersectCount = 0;
                                for (int j = 1; j < ShapeData.SKData.Count; j++)
                                {
                                    DivideCount = GeoMath.LinesIntersection(DividePt1, DividePt2, ShapeData.SKData[j - 1].Pt, ShapeData.SKData[j].Pt, ref ptIntersection);
                                    if (DivideCount == 0)
                                    {
                                        if (IntersectCount == 0)
                                        {
                                            pt = ptIntersection; 
                                            IntersectCount++;
                                        }
                                        else if (!pt.Equals(ptIntersection))
                                        {
                                            pt = ptIntersection;
                                            IntersectCount++;
                                        }
                                    }
                                }

                                // A cut that crosses the skeleton zero times or more than once is
                                // dropped, though its points stay in the outline.
                                if (IntersectCount == 1)
                                {
                                    // Orders the pair so that DividePt1 lies on side 1, the
                                    // stretch of SDList[0] from the head to the tail point walked
                                    // in the bReverse1 direction.
                                    if (!IsSameSide(DividePt1, ShapeData))
                                    {
                                        PointF temp = DividePt1;
                                        DividePt1 = DividePt2;
                                        DividePt2 = temp;
                                    }
                                    // The new cut is compared with the last accepted cut, or with
                                    // the head segment when no cut has been accepted yet.
                                    if (DivideList1.Count > 0)
                                    {
                                        PtDivideLineP1 = DivideList1[DivideList1.Count - 1];
                                        PtDivideLineP2 = DivideList2[DivideList2.Count - 1];
                                    }
                                    else
                                    {
                                        PtDivideLineP1 = ShapeData.HeadSKLP1;
                                        PtDivideLineP2 = ShapeData.HeadSKLP2;
                                    }

                                    bool isSameSide = false;
                                    DivideCount = GeoMath.LinesIntersection(PtDivideLineP1, PtDivideLineP2, DividePt1, DividePt2, ref ptIntersection);
                                    // Crossing the reference line (result 0), result code 2, or
                                    // either endpoint lying within 5 units of its matching
                                    // reference endpoint counts as a clash.
                                    if (DivideCount == 0 || DivideCount == 2)
                                    {
                                        isSameSide = true;
                                    }
                                    else
                                    {
                                        float angle = GeoMath.PointsDistance(PtDivideLineP1, DividePt1);
                                        float angle2 = GeoMath.PointsDistance(PtDivideLineP2, DividePt2);
                                        if (angle < 5f || angle2 < 5f)
                                        {
                                            isSameSide = true;
                                        }
                                    }

                                    bool isAdd = true;
                                    if (isSameSide)
                                    {
                                        // On a clash with an earlier cut whose length differs by
                                        // more than 5, the shorter cut survives. Example: earlier
                                        // 30 and new 22 replaces the earlier cut, while new 40 is
                                        // dropped. Within 5, the smaller corner angle wins, so a
                                        // 60 degree corner replaces an earlier 80 degree one. A
                                        // clash with the head segment always drops the new cut.
                                        if (DivideList1.Count > 0)
                                        {
                                            float len1 = GeoMath.PointsDistance(PtDivideLineP1, PtDivideLineP2);
                                            float len2 = GeoMath.PointsDistance(DividePt1, DividePt2);
                                            
                                            if (Math.Abs(len1 - len2) > 5f)
                                            {
                                                if (len2 < len1)
                                                {
                                                    DivideList1.RemoveAt(DivideList1.Count - 1);
                                                    DivideList2.RemoveAt(DivideList2.Count - 1);
                                                }
                                                else 
                                                {
                                                    isAdd = false; 
                                                }
                                            }
                                            else if (cosine < lastCosine)
                                            {
                                                DivideList1.RemoveAt(DivideList1.Count - 1);
                                                DivideList2.RemoveAt(DivideList2.Count - 1);
                                            }
                                            else
                                            {
                                                isAdd = false;  
                                            }
                                        }
                                        else 
                                        {
                                            isAdd = false;
                                        }
                                    }
                                    // lastCosine follows only the most recently added cut, which
                                    // is the one the next clash is compared with.
                                    if (isAdd)
                                    {
                                        DivideList1.Add(DividePt1);
                                        DivideList2.Add(DividePt2);
                                        lastCosine = cosine;
                                    }
                                }
                            }
                        }
                    }

                    ptOldLine = ptLine;
                    ptLine = ptNextLine;
                }

                // The last accepted cut gets the same clash test against the tail segment and is
                // removed if it clashes.
                if (DivideList1.Count > 0)
                {
                    bool isRemove = false;
                    ptOldLine = DivideList1[DivideList1.Count - 1];
                    ptLine = DivideList2[DivideList2.Count - 1];
                    DivideCount = GeoMath.LinesIntersection(ptOldLine, ptLine, ShapeData.TailSKLP1, ShapeData.TailSKLP2, ref ptIntersection);
                    if (DivideCount == 0 || DivideCount == 2)
                    {
                        isRemove = true;
                    }
                    else
                    {
                        float angle3 = GeoMath.PointsDistance(ptOldLine, ShapeData.TailSKLP1);
                        float angle4 = GeoMath.PointsDistance(ptLine, ShapeData.TailSKLP2);
                        if (angle3 < 5f || angle4 < 5f)
                        {
                            isRemove = true; 
                        }
                    }

                    if (isRemove)
                    {
                        DivideList1.RemoveAt(DivideList1.Count - 1);
                        DivideList2.RemoveAt(DivideList2.Count - 1);
                    }
                }

                return true;

            }
            catch 
            {
                return false;
            }
        }
        /// <summary>
        /// Intersects the line LineP1-LineP2 with every edge of every closed outline in SDList,
        /// skipping the head and tail segments in either order, and picks two crossings. With
        /// exactly two it takes both; with more it takes the one nearest SKPt plus the next-nearest
        /// one that puts SKPt between them. On success both points are inserted into their outlines
        /// and the head and tail indices are shifted. With fewer than two crossings, or no pair
        /// around SKPt, it returns false and changes nothing.
        /// </summary>
        private bool GetDividePoints(clsShapeData ShapeData, PointF SKPt, PointF LineP1, PointF LineP2, out PointF DivideP1, out PointF DivideP2)
        {    
            List<PointF> LinePts = new List<PointF>();
            List<float> Lens= new List<float>();
            List<int> ShapeIdx1= new List<int>();
            List<int> ShapeIdx2 = new List<int>();
            List<int> PtIdx = new List<int>();
            PointF LinePt = new PointF(0, 0);
            PointF OldPt = new PointF(0, 0);
            PointF CurPt = new PointF(0, 0); ;
            float CurLen;
            bool IsFind = false;
            int objno;
            int idx1 = 0;
            int idx2 = 0;
            int ptidx1 = 0;
            int ptidx2 = 0;
            DivideP1 = new PointF(0, 0);
            DivideP2 = new PointF(0, 0);
            PointF HeadPt1 = ShapeData.HeadSKLP1;
            PointF HeadPt2 = ShapeData.HeadSKLP2;
            PointF TailPt1 = ShapeData.TailSKLP1;
            PointF TailPt2 = ShapeData.TailSKLP2;

            for (int i = 0; i < ShapeData.SDList.Count;i++)
            {
                List<PointF> SDList = ShapeData.SDList[i];
                CurPt = SDList[0];
                // j runs up to Count so the closing edge, from the last point back to index 0, is
                // tested too; its insertion index is recorded as 0, which later means append.
                for (int j = 1; j <= SDList.Count; j++)
                {
                    if (j == SDList.Count)
                    {
                        OldPt = SDList[0];
                    }
                    else
                    {
                        OldPt = SDList[j];
                    }
                    if (GeoMath.LinesIntersection(CurPt, OldPt, LineP1, LineP2, ref LinePt) == 0)
                    {
                        // An edge whose two ends are the head pair or the tail pair, in either
                        // order, is the head or tail segment itself and is skipped.
                        if ((!CurPt.Equals(HeadPt1) || !OldPt.Equals(HeadPt2)) && (!CurPt.Equals(HeadPt2) || !OldPt.Equals(HeadPt1)) && (!CurPt.Equals(TailPt1) || !OldPt.Equals(TailPt2)) && (!CurPt.Equals(TailPt2) || !OldPt.Equals(TailPt1)))
                        {
                            LinePts.Add(LinePt);
                            ShapeIdx1.Add(i);
                            if (j == SDList.Count)
                            {
                                ShapeIdx2.Add(0);
                            }
                            else 
                            {
                                ShapeIdx2.Add(j);
                            }
                        }
                    }
                    CurPt = OldPt;
                }
            }

            if (LinePts.Count == 2)
            {
                CurPt = LinePts[0];
                OldPt = LinePts[1];
                DivideP1 = CurPt;
                DivideP2 = OldPt;
                idx1 = ShapeIdx1[0];
                ptidx1 = ShapeIdx2[0];
                idx2 = ShapeIdx1[1];
                ptidx2 = ShapeIdx2[1];
                IsFind = true;
            }
            else if (LinePts.Count > 2)
            {
                // Insertion sort by distance to SKPt: objno ends one past the last stored distance
                // smaller than CurLen, so Lens stays ascending and PtIdx lists crossing indices
                // nearest first. Ties go before the equal entry. Example: distances 7, 3, 5 give
                // Lens 3, 5, 7 and PtIdx 1, 2, 0.
                for (int i = 0; i < LinePts.Count;i++)
                {
                    objno = 0;
                    CurLen = GeoMath.PointsDistance(SKPt, LinePts[i]);
                    for (int j = 0; j < Lens.Count;j++)
                    {
                        if (CurLen > Lens[j])
                        {
                            objno = j + 1;
                        }
                    }
                    if (objno < Lens.Count)
                    {
                        Lens.Insert(objno, CurLen);
                        PtIdx.Insert(objno, i);
                    }
                    else
                    {
                        Lens.Add(CurLen);
                        PtIdx.Add(i);
                    }
                }

                // The nearest crossing is always one end. The other end is the first crossing, in
                // distance order, for which IsPointInsideLine reports SKPt on the segment between
                // the two.
                CurPt = LinePts[PtIdx[0]];
                for (int i = 1; i < PtIdx.Count; i++)
                {
                    OldPt = LinePts[PtIdx[i]];
                    if (GeoMath.IsPointInsideLine(SKPt, CurPt, OldPt))
                    {
                        DivideP1 = CurPt;
                        DivideP2 = OldPt;
                        objno = PtIdx[0];
                        idx1 = ShapeIdx1[objno];
                        ptidx1 = ShapeIdx2[objno];
                        objno = PtIdx[i];
                        idx2 = ShapeIdx1[objno];
                        ptidx2 = ShapeIdx2[objno];
                        IsFind = true;
                        break;
                    }
                }

            }

            if (IsFind)
            {
                // An index of 0 stands for the closing edge, so the point is appended and no
                // stored index moves. Otherwise the point is inserted before vertex ptidx1, and
                // every head or tail index at or past that position is raised by one.
                if (ptidx1 == 0)
                {
                    ShapeData.SDList[idx1].Add(CurPt);
                }
                else
                {
                    ShapeData.SDList[idx1].Insert(ptidx1, CurPt);
                    if (ShapeData.HeadSKLPidx1 >= ptidx1)
                    {
                        ShapeData.HeadSKLPidx1++;
                    }
                    if (ShapeData.HeadSKLPidx2 >= ptidx1)
                    {
                        ShapeData.HeadSKLPidx2++;
                    }
                    if (ShapeData.TailSKLPidx1 >= ptidx1)
                    {
                        ShapeData.TailSKLPidx1++;
                    }
                    if (ShapeData.TailSKLPidx2 >= ptidx1)
                    {
                        ShapeData.TailSKLPidx2++;
                    }
                }

                if (ptidx2 == 0)
                {
                    ShapeData.SDList[idx2].Add(OldPt);
                }
                else
                {
                    // When the first point was inserted before the second position, that position
                    // has moved up by one. Example: ptidx1 3 and ptidx2 7 put the second point at
                    // 8.
                    if (ptidx1 != 0 && ptidx2 > ptidx1)
                    {
                        ptidx2++;
                    }
                    ShapeData.SDList[idx2].Insert(ptidx2, OldPt);
                    if (ShapeData.HeadSKLPidx1 >= ptidx2)
                    {
                        ShapeData.HeadSKLPidx1++;
                    }
                    if (ShapeData.HeadSKLPidx2 >= ptidx2)
                    {
                        ShapeData.HeadSKLPidx2++;
                    }
                    if (ShapeData.TailSKLPidx1 >= ptidx2)
                    {
                        ShapeData.TailSKLPidx1++;
                    }
                    if (ShapeData.TailSKLPidx2 >= ptidx2)
                    {
                        ShapeData.TailSKLPidx2++;
                    }
                }
            }
            return IsFind;
        }
        /// <summary>
        /// Walks SDList from vertex StartIdx, backward when bReverse is set and forward otherwise,
        /// wrapping past the end. It adds each visited vertex (the start included) to PointList and
        /// sums edge lengths until a vertex equal to EndPt is reached, then sets StartIdx to that
        /// index. Example: 6 points, StartIdx 4, forward, EndPt at index 1 visits 4, 5, 0, 1,
        /// giving 4 points and StartIdx 1. Going forward, an unmatched EndPt makes the walk visit
        /// every vertex once and leaves StartIdx unchanged.
        /// </summary>
        private float GetOutlineLength(PointF StartPt, PointF EndPt, bool bReverse, ref int StartIdx, List<PointF> SDList, ref List<PointF> PointList)
        {
            PointF OldPt= new PointF(0, 0);
            PointF CurPt = new PointF(0, 0);
            float Length = 0;
            bool FindIdx;
            int i;
            if (bReverse)
            {
                // Backward walk: down to index 0, then on from the last vertex downward.
                OldPt = SDList[StartIdx];
                PointList.Add(OldPt);
                FindIdx = false;
                for (i = StartIdx - 1; i >= 0; i--)
                {
                    CurPt = SDList[i];
                    Length += GeoMath.PointsDistance(OldPt, CurPt);
                    OldPt = CurPt;
                    PointList.Add(CurPt);
                    if (CurPt.Equals(EndPt))
                    {   
                        StartIdx = i;
                        FindIdx = true;
                        break;
                    }
                }

                if (!FindIdx)
                {
                    for (i = SDList.Count - 1; i >= 0; i--)
                    {
                        CurPt = SDList[i];
                        Length += GeoMath.PointsDistance(OldPt, CurPt);
                        OldPt = CurPt;
                        PointList.Add(CurPt);
                        if (CurPt.Equals(EndPt))
                        {
                            StartIdx = i;
                            FindIdx = true;
                            break;
                        }
                    }
                }
            }
            else 
            {
                // Forward walk: up to the last vertex, then on from index 0 up to just before the
                // start.
                OldPt = SDList[StartIdx];
                PointList.Add(OldPt);
                FindIdx = false;
                for (i = StartIdx + 1; i < SDList.Count; i++)
                {
                    CurPt = SDList[i];
                    Length += GeoMath.PointsDistance(OldPt, CurPt);
                    OldPt = CurPt;
                    PointList.Add(CurPt);
                    if (CurPt.Equals(EndPt))
                    {
                        StartIdx = i;
                        FindIdx = true;
                        break;
                    }
                }
                if (!FindIdx)
                {
                    for (i = 0; i < StartIdx; i++)
                    {
                        CurPt = SDList[i];
                        Length += GeoMath.PointsDistance(OldPt, CurPt);
                        OldPt = CurPt;
                        PointList.Add(CurPt);
                        if (CurPt.Equals(EndPt))
                        {
                            StartIdx = i;
                            FindIdx = true;
                            break;
                        }
                    }
                }
            }
            return Length;
        }
        /// <summary>
        /// Performs the same walk as GetOutlineLength but stops at index TailIdx rather than at a
        /// matching point, and reports no end index. Example: 7 points, HeadIdx 2, TailIdx 5,
        /// reverse visits 2, 1, 0, 6, 5.
        /// </summary>
        private float GetOutlineLengthNoDivide(int HeadIdx, int TailIdx, bool bReverse, List<PointF> SDList, ref List<PointF> PointList)
        {
            PointF OldPt = new PointF(0, 0);
            PointF CurPt = new PointF(0, 0);
            float Length = 0;
            bool FindIdx;
            int i;
            if (bReverse)
            {
                OldPt = SDList[HeadIdx];
                PointList.Add(OldPt);
                FindIdx = false;
                for (i = HeadIdx - 1; i >= 0; i--)
                {
                    CurPt = SDList[i];
                    Length += GeoMath.PointsDistance(OldPt, CurPt);
                    OldPt = CurPt;
                    PointList.Add(CurPt);
                    if (i == TailIdx)
                    {
                        FindIdx = true;
                        break;
                    }
                }

                if (!FindIdx)
                {
                    for (i = SDList.Count - 1; i >= 0; i--)
                    {
                        CurPt = SDList[i];
                        Length += GeoMath.PointsDistance(OldPt, CurPt);
                        OldPt = CurPt;
                        PointList.Add(CurPt);
                        if (i == TailIdx)
                        {
                            FindIdx = true;
                            break;
                        }
                    }
                }
            }
            else
            {
                OldPt = SDList[HeadIdx];
                PointList.Add(OldPt);
                FindIdx = false;
                for (i = HeadIdx + 1; i < SDList.Count; i++)
                {
                    CurPt = SDList[i];
                    Length += GeoMath.PointsDistance(OldPt, CurPt);
                    OldPt = CurPt;
                    PointList.Add(CurPt);
                    if (i == TailIdx)
                    {
                        FindIdx = true;
                        break;
                    }
                }
                if (!FindIdx)
                {
                    for (i = 0; i < HeadIdx; i++)
                    {
                        CurPt = SDList[i];
                        Length += GeoMath.PointsDistance(OldPt, CurPt);
                        OldPt = CurPt;
                        PointList.Add(CurPt);
                        if (i == TailIdx)
                        {
                            FindIdx = true;
                            break;
                        }
                    }
                }
            }
            return Length;
        }
        /// <summary>
        /// Rotates PointList2 in place so it starts at its vertex nearest PointList1[0], then
        /// reverses its direction when the two outlines appear to run opposite ways. Both lists
        /// need at least two points. A vertex is chosen only if it lies closer than 9999 units;
        /// otherwise index 0 is kept.
        /// </summary>
        private void AlignmentOutline(List<PointF> PointList1, List<PointF> PointList2)
        {
            PointF CurPt;
            PointF IdxPt;
            float Len;
            float CurLen = 9999f;
            int Idx = 0;
            CurPt = PointList1[0];
            for (int i = 0; i < PointList2.Count; i++)
            {
                IdxPt = PointList2[i];
                Len = GeoMath.PointsDistance(CurPt, IdxPt);
                if (Len < CurLen)
                {
                    Idx = i;
                    CurLen = Len;
                }
            }

            // Rotation copies the first Idx points to the end and then removes them from the
            // front. Example: [P0,P1,P2,P3] with Idx 2 becomes [P2,P3,P0,P1].
            for (int i = 0; i < Idx; i++)
            {
                CurPt = PointList2[i];
                PointList2.Add(CurPt);
            }

            if (Idx > 0)
            {
                PointList2.RemoveRange(0,Idx);
            }

            CurPt = PointList1[0];
            IdxPt = PointList2[0];
            PointF ptOldLine = PointList1[1];
            PointF ptLine = PointList2[1];
            PointF ptIntersection = new PointF(0, 0);
            // A crossing between the connector of the first points and the connector of the second
            // points is treated as the outlines running in opposite directions. Reversing moves
            // the chosen start to the end, so it is put back in front: [A,B,C,D] becomes
            // [D,C,B,A], then [A,D,C,B,A], then [A,D,C,B].
            if (GeoMath.LinesIntersection(CurPt, IdxPt, ptOldLine, ptLine, ref ptIntersection) == 0)
            {
                PointList2.Reverse();
                PointList2.Insert(0, IdxPt);
                PointList2.RemoveAt(PointList2.Count -1);
            }
        }
        /// <summary>
        /// Tells whether DividePt is a vertex of side 1. Starting just past HeadSKLPidx1 and
        /// walking in the bReverse1 direction, wrapping once, it returns true on reaching a vertex
        /// equal to DividePt and false on reaching TailSKLPidx1 first. The tail vertex itself
        /// counts as side 1 because equality is tested before the stop. Example: forward, head 3,
        /// tail 1, 6 points checks 4, 5, 0, 1. The exact match works because GetDividePoints has
        /// inserted the point, when it went into SDList[0].
        /// </summary>
        private bool IsSameSide(PointF DividePt, clsShapeData ShapeData)
        {
            PointF HeadPt = ShapeData.HeadSKLP1;
            PointF TailPt = ShapeData.TailSKLP1;
            bool bReverse = ShapeData.bReverse1;
            int idx1 = ShapeData.HeadSKLPidx1;
            int idx2 = ShapeData.TailSKLPidx1;
            int j;
            List<PointF> SD1 = ShapeData.SDList[0];
            if (bReverse)
            {
                j = idx1 - 1;
                for (; j >= 0; j--)
                {
                    if (SD1[j].Equals(DividePt))
                    {
                        return true;
                    }
                    if (j == idx2)
                    {
                        return false;
                    }
                }

                j = SD1.Count - 1;
                for (; j >= 0; j--)
                {
                    if (SD1[j].Equals(DividePt))
                    {
                        return true;
                    }
                    if (j == idx2)
                    {
                        return false;
                    }
                }
            }
            else
            {
                j = idx1 + 1;
                for (; j < SD1.Count; j++)
                {
                    if (SD1[j].Equals(DividePt))
                    {
                        return true;
                    }
                    if (j == idx2)
                    {
                        return false;
                    }
                }
                j = 0;
                for (; j < SD1.Count; j++)
                {
                    if (SD1[j].Equals(DividePt))
                    {
                        return true;
                    }
                    if (j == idx2)
                    {
                        return false;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Corner angle in degrees below which DivideShape tries a cut. Since 180 is a straight
        /// skeleton, the default 165 cuts at any turn more than 15 degrees off straight. The field
        /// is public, so callers can change it between calls.
        /// </summary>
        public float DivideAngle = 165;
    }
}
