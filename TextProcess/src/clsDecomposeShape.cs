/*
 * Splits closed outline polygons into separate stroke shapes at the junctions of a skeleton, then
 * gives each shape its own skeleton path. Decompose puts a circle on every skeleton junction and
 * merges junctions that fall inside each other's circle. It widens each circle until the outline
 * crossings inside can be paired into one cut segment for three branches, or two for four, and
 * keeps them in CutDataList. DeShape must follow: it walks the outline from cut to cut to build
 * ShapeList, adds parts no cut touches, nests enclosed shapes and fits skeleton polylines to each
 * shape. Both steps edit the caller's outline parts and skeleton lists in place.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;

using CommonLib;

namespace TextProcess
{
    /// <summary>
    /// Holds the state of one decomposition. Decompose fills ApartDataList and CutDataList, and
    /// DeShape and all its helpers read them, so both calls must get the same skeleton and outline
    /// list. Decompose adds to ApartDataList without emptying it first, so Clear has to run before
    /// the next outline is processed.
    /// </summary>
    public class clsDecomposeShape
    {
        /// <summary>
        /// One entry per skeleton junction, created in Decompose. GetApartPoints merges two entries
        /// whose circles overlap and removes one of them. Cut records refer to entries by index
        /// (APDataIdx), and those indexes stay consistent because a merge restarts the search and
        /// empties CutDataList.
        /// </summary>
        public List<clsApartData> ApartDataList;
        /// <summary>
        /// Cut segments across junctions. ChainPath, IsCutPoints, CheckCutDataIntersec and
        /// CutSKData find cut ends again by exact PointF equality with outline points. For that
        /// reason, cut endpoints are outline vertices or points inserted into the outline with
        /// AddPathPoint.
        /// </summary>
        public List<clsCutData> CutDataList;
        /// <summary>
        /// Pairs of CutDataList indexes (first lower than second) whose two endpoints match in
        /// either order. ChainPath raises the link counters of a cut's twin whenever the cut is
        /// walked, so both reach ChainShape's limit together.
        /// </summary>
        public List<clsSameCut> SameCutList;
        /// <summary>
        /// Output of DeShape. Each shape holds one outline in SDList[0] or, after nesting, an inner
        /// and an enclosing outline, plus the skeleton data fitted to it.
        /// </summary>
        public List<clsShapeData> ShapeList;
        /// <summary>
        /// Number of radius widenings GetApartPoints allows per junction. The round counter starts
        /// at 0, and the whole pass returns -1 once the counter exceeds this value, so 10 permits
        /// 11 rounds.
        /// </summary>
        public int TryNum = 10; // 경계점 선이 교차점를 포함하도록 반경 자동 조정 시도 횟루

        /// <summary>
        /// Scales junction circles. The starting radius is the distance to the nearest outline
        /// vertex times this factor, and each failed round multiplies the radius by it again.
        /// Example: with the nearest vertex 8 away, the radii tried are 9.2, 10.58, 12.17 and so
        /// on.
        /// </summary>
        public float RadiusRate = 1.15f; // 경계점과 문자 자획과의 거리 반경 비을 말함.

        public clsDecomposeShape()
        {
            ApartDataList = new List<clsApartData>();
            CutDataList = new List<clsCutData>();
            SameCutList = new List<clsSameCut>();
            ShapeList = new List<clsShapeData>();
        }

        /// <summary>
        /// Empties only the four result lists. Outline points inserted by AddPathPoint, parts split
        /// by RegenCharDataList, and skeleton lines reversed, extended or moved all stay changed in
        /// the caller's objects.
        /// </summary>
        public void Clear()
        {
            ApartDataList.Clear();
            CutDataList.Clear();
            SameCutList.Clear();
            ShapeList.Clear();
        }

        // 빛살이 교차하는 점을 찾아서 경계점 설정하고 경계점에서 자획 추출하여 교차자획 설정함.
        public void Decompose(clsSkeleton sk, List<clsPartData> CharDataList)
        {
            // 스켈레톤 교차하는 점
            for (int i = 0; i < sk.IntersectList.Count; i++)
            {
                // Each junction starts with the nearest-vertex radius scaled by RadiusRate and
                // with the branch count reported by the skeleton. The branch count later decides
                // how many crossings are required and whether one or two cuts are made.
                clsApartData apd = new clsApartData();
                apd.SkIntersecPt = sk.IntersectList[i].InterPoint;
                apd.Radius = GetShortRadius(CharDataList, apd.SkIntersecPt) * RadiusRate;
                apd.BranchNum = sk.IntersectList[i].BranchNum;
                ApartDataList.Add(apd);
            }

            // GetApartPoints returns 1 after merging two junctions, 0 when every junction was
            // accepted, and -1 when a junction ran out of rounds. Only 1 repeats the search.
            // CutDataList is emptied then because the merge removed an ApartDataList entry, which
            // would shift the junctions that stored APDataIdx values refer to. After -1, the cuts
            // already recorded for earlier junctions are kept.
            int iRet = 1;
            while (iRet > 0) {
                iRet = GetApartPoints(sk, CharDataList); // ApartDataList(경게점 데이터)의 직선과 교차하는 자획 경계점 추출. 

                // 경계점이 추가되면 교차하는 자획 경계점을 다시 추출해야 한다.
                if (iRet == 1) CutDataList.Clear();
            }
            
            // 교차점이 동일한 경우.
            for (int i = 0; i < CutDataList.Count; i++)
            {
                // Compares every later cut with cut i. Matching either orientation catches a
                // shared segment recorded once from each junction, and each matching pair is
                // stored once with the lower index first.
                PointF P1 = CutDataList[i].P1;
                PointF P2 = CutDataList[i].P2;

                for (int j = i+1; j < CutDataList.Count; j++) { 
                    if ((P1.Equals(CutDataList[j].P1) && P2.Equals(CutDataList[j].P2)) ||
                        (P1.Equals(CutDataList[j].P2) && P2.Equals(CutDataList[j].P1)))
                    {
                        clsSameCut cData = new clsSameCut();
                        cData.CutIdx1 = i;
                        cData.CutIdx2 = j;
                        SameCutList.Add(cData);
                    }
                }
            }
        }

        // 경계점과 연관된 자획 경계점 추출. 자획과 연관된 점이 짝수여야 한다. 실패시 false 반환. 경계점으로부터의 반경을 넓여가며 다시 호출된다.
        private int GetApartPoints(clsSkeleton sk, List<clsPartData> CharDataList)
        {
            int i;
            int j;
            PointF InterP1 = new PointF(0, 0);
            PointF InterP2 = new PointF(0, 0);
            PointF Pt;
            float Radius;
            List<clsApPoint> InterDataList;
            bool bValueChange;
            PointF SKCenterPt;
            bool bIsPod1Inner = false;
            bool bIsPod2Inner = false;

            // Handles the junctions in list order. For one junction it loops: first merge with a
            // junction lying inside the circle, otherwise intersect the circle with every outline
            // edge, then either accept the crossings or widen the radius and repeat.
            for (int k = 0; k < ApartDataList.Count; k++)
            {
                int cnt;
                clsApartData apData = ApartDataList[k];

                // Crossings, corner count and cut points are reset for each junction at the start
                // of every pass, since a pass restarted after a merge revisits junctions that were
                // already handled.
                apData.InterDataList.Clear();
                apData.CornerCount = 0;
                apData.CutPoints.Clear();

                // The centre stays fixed for all rounds of this junction; only apData.Radius
                // changes between rounds and is reread at the top of each one.
                SKCenterPt = apData.SkIntersecPt;
                int iTimer = 0;
                bValueChange = true;
                while (bValueChange)
                {
                    // Once the round counter passes TryNum, the whole pass stops with -1, and the
                    // remaining junctions get no cuts.
                    if (iTimer > TryNum) return -1;

                    Radius = apData.Radius;
                    // 한 경계점에서 다른 경계점까지의 반경을 포함할 경우, 가운데로 경계점을 이동시키고 반경을 줄인다.
                    for (i = 0; i < ApartDataList.Count; i++)
                    {
                        if (i != k)
                        {
                            Pt = ApartDataList[i].SkIntersecPt;
                            // Another junction closer than the radius means both circles would
                            // claim the same crossings. Example: centres (10,10) and (14,13) are 5
                            // apart, so with radius 6 they merge at (12,11.5). Branch counts are
                            // added minus two, dropping the joining skeleton line that each end
                            // had counted, so 3 and 3 give 4.
                            if (GeoMath.PointsDistance(SKCenterPt, Pt) < Radius)
                            {
                                PointF CenterPt = SKCenterPt;
                                CenterPt.X = (SKCenterPt.X + Pt.X) / 2;
                                CenterPt.Y = (SKCenterPt.Y + Pt.Y) / 2;

                                apData.SkIntersecPt = CenterPt;
                                apData.BranchNum += ApartDataList[i].BranchNum - 2;
                                apData.Radius = GetShortRadius(CharDataList, CenterPt) * RadiusRate;
                                // Removing entry i shifts later indexes. This is why the method
                                // returns 1 at once and lets Decompose start over instead of
                                // continuing the loop over k.
                                ApartDataList.RemoveAt(i);

                                // RegenSKLines needs both old centres to find the skeleton line
                                // ends and intersection records to move. By this point apData
                                // already holds the merged centre and branch count.
                                RegenSKLines(sk, CenterPt, apData.BranchNum, SKCenterPt, Pt);

                                return 1;
                            }
                        }
                    }
                    
                    // 경계점 주위로만 교차점 찾기
                    for (i = 0; i < CharDataList.Count; i++)
                    {
                        // One crossing list is built per outline part, in edge order, and it is
                        // appended even when empty. As a result, InterDataList keeps one entry per
                        // part, at the same index as in CharDataList.
                        List<clsPointData> PointData = CharDataList[i].PointData;

                        InterDataList = new List<clsApPoint>();
                        for (j = 0; j < PointData.Count; j++)
                        {
                            if (j > 0)
                            {
                                // Tests edge j-1 to j against the circle. A result of 1 gives one
                                // point. With 2, the two flags select which of the two points are
                                // stored. Each point keeps its edge ends and part index, so
                                // GetCutPoints can tell whether two crossings share an edge or a
                                // vertex.
                                int ret = GeoMath.LineIntersectCircle(PointData[j - 1].Pt, PointData[j].Pt, SKCenterPt, Radius, ref InterP1, ref InterP2, ref bIsPod1Inner, ref bIsPod2Inner);

                                switch (ret)
                                {
                                    case 1:
                                        clsApPoint ap;

                                        ap = new clsApPoint();
                                        ap.Pt = InterP1;
                                        ap.LineP1 = PointData[j - 1].Pt;
                                        ap.LineP2 = PointData[j].Pt;
                                        ap.PartIdx = i;
                                        InterDataList.Add(ap);
                                        break;
                                    case 2:
                                        if (bIsPod1Inner == true)
                                        {
                                            clsApPoint ap1;

                                            ap1 = new clsApPoint();
                                            ap1.Pt = InterP1;
                                            ap1.LineP1 = PointData[j - 1].Pt;
                                            ap1.LineP2 = PointData[j].Pt;
                                            ap1.PartIdx = i;
                                            InterDataList.Add(ap1);
                                        }
                                        if (bIsPod2Inner == true)
                                        {
                                            clsApPoint ap2;

                                            ap2 = new clsApPoint();
                                            ap2.Pt = InterP2;
                                            ap2.LineP1 = PointData[j - 1].Pt;
                                            ap2.LineP2 = PointData[j].Pt;
                                            ap2.PartIdx = i;
                                            InterDataList.Add(ap2);
                                        }
                                        break;
                                    default:
                                        break;

                                }
                            }
                        }
                        // Closes the ring with the edge from the last point back to the first. A
                        // part with a single point has no edges and contributes an empty list.
                        if (PointData.Count > 1)
                        {
                            int ret = GeoMath.LineIntersectCircle(PointData[PointData.Count - 1].Pt, PointData[0].Pt, SKCenterPt, Radius, ref InterP1, ref InterP2, ref bIsPod1Inner, ref bIsPod2Inner);
                            
                            switch (ret)
                            {
                                case 1:
                                    clsApPoint ap;

                                    ap = new clsApPoint();
                                    ap.Pt = InterP1;
                                    ap.LineP1 = PointData[PointData.Count - 1].Pt;
                                    ap.LineP2 = PointData[0].Pt;
                                    ap.PartIdx = i;
                                    InterDataList.Add(ap);
                                    break;
                                case 2:
                                    if (bIsPod1Inner == true)
                                    {
                                        clsApPoint ap1;

                                        ap1 = new clsApPoint();
                                        ap1.Pt = InterP1;
                                        ap1.LineP1 = PointData[PointData.Count - 1].Pt;
                                        ap1.LineP2 = PointData[0].Pt;
                                        ap1.PartIdx = i;
                                        InterDataList.Add(ap1);
                                    }
                                    if (bIsPod2Inner == true)
                                    {
                                        clsApPoint ap2;

                                        ap2 = new clsApPoint();
                                        ap2.Pt = InterP2;
                                        ap2.LineP1 = PointData[PointData.Count - 1].Pt;
                                        ap2.LineP2 = PointData[0].Pt;
                                        ap2.PartIdx = i;
                                        InterDataList.Add(ap2);
                                    }
                                    break;
                                default:
                                    break;
                            }
                        }
                        apData.InterDataList.Add(InterDataList);
                    }

                    bValueChange = false;
                    // The total is summed over all parts, because a branch's two crossings can lie
                    // on different parts.
                    cnt = 0;

                    // 모든 교차점의 개수가 가지의 갯수보다 크거나 같아야 한다.
                    for (i = 0; i < apData.InterDataList.Count; i++)
                    {
                        List<clsApPoint> inDataList = apData.InterDataList[i];
                        cnt += inDataList.Count;
                    }

                    // Every branch leaving the circle crosses it on both outline sides, so at
                    // least twice BranchNum crossings are needed, and the total must be even
                    // before GetCutPoints is tried. Example: BranchNum 3 needs 6; with 7 crossings
                    // GetCutPoints is skipped and the round counts as a failure that widens the
                    // radius.
                    if (cnt >= apData.BranchNum * 2)
                    {
                        int res;
                        bool bCutRet = false;

                        // The DivRem remainder is the parity of the crossing count; an odd count
                        // leaves bCutRet false and falls into the widening branch.
                        Math.DivRem(cnt, 2, out res);
                        if (res == 0)
                            bCutRet = GetCutPoints(sk, CharDataList, k); // 짝수 여부
                        
                        // 경계점을 구하는데 실패하면 반경을 넓혀 다시 찾는다.
                        if (bCutRet == false)
                        {
                            // A failed round grows the radius by RadiusRate, discards this round's
                            // crossings and cut points, and sets bValueChange so the loop tries
                            // again.
                            apData.Radius = apData.Radius * RadiusRate;
                            apData.InterDataList.Clear();
                            apData.CutPoints.Clear();
                            bValueChange = true;
                        }
                    }
                    else
                    {
                        // 교차점이 가지 수보다 적으면 반경을 넓혀 다시 찾는다.
                        apData.Radius = apData.Radius * RadiusRate;
                        apData.InterDataList.Clear();
                        apData.CutPoints.Clear();
                        bValueChange = true;
                    }
                    iTimer++;
                }
            }
            // Reached only after every junction left its loop with an accepted set of crossings.
            return 0;
        }

        // 교차하는 자획 경계점 추출. 경계점 전체의 경계선 위치와 경계점을 찾기 때문에 조금만 조정해도 잘못된 경계점이 추출된다.
        private bool GetCutPoints(clsSkeleton sk, List<clsPartData> CharDataList, int ApDataIdx)
        {
            int i = 0, j, k, m, n;
            PointF pt1, pt2, lp1 = new PointF(0, 0), lp2 = new PointF(0, 0);
            PointF interP = new PointF(0, 0);
            // Turns one junction's crossings into cut points, then into cut segments. Each part's
            // crossings are paired along the outline, and each pair becomes one cut point: an edge
            // midpoint or an outline vertex. The branch count then chooses which cut points are
            // joined. Returns false when fewer than two corners were found, and the caller then
            // widens the circle.
            clsApartData apData = ApartDataList[ApDataIdx];
            double MaxValue = -1, SecMaxValue;

            for (n = 0; n < apData.InterDataList.Count; n++)
            {
                List<clsApPoint> InterPartList = apData.InterDataList[n];

                i += InterPartList.Count;

                bool bSkLinesOK = false;

                // With three or more crossings on one part, the chord between its first two
                // crossings is tested against every skeleton segment. A chord that crosses the
                // skeleton spans the stroke, so pairing then starts one crossing later.
                if (InterPartList.Count > 2) // 가지가 3개 이상일 경우
                {
                    pt1 = InterPartList[0].Pt;
                    pt2 = InterPartList[1].Pt;

                    // 단순 경계점 위치에서 스켈레톤 선들에 교차되는 경우
                    for (m = 0; m < sk.LinesList.Count; m++)
                    {
                        List<PointF> LinesList = new List<PointF>();
                        LinesList = sk.LinesList[m];

                        for (k = 0; k < LinesList.Count; k++) // 스켈레톤 선의 분절된 선
                        {
                            if (k == 0)
                            {
                                lp1 = LinesList[k];
                            }
                            else
                            {
                                lp2 = LinesList[k];
                                if (GeoMath.LinesIntersection(pt1, pt2, lp1, lp2, ref interP) == 0)
                                {
                                    bSkLinesOK = true;
                                    break;
                                }
                                lp1 = lp2;
                            }
                        }
                        if (bSkLinesOK) break;
                    }
                }
                // Normal pairs are (0,1), (2,3) and so on. Shifted pairs are (1,2), (3,4) and so
                // on, with the last pair wrapping to (0, Count-1). Example with 6 crossings
                // shifted: m=0 gives (1,2), m=2 gives (3,4), and m=4 equals Count-2 and gives
                // (0,5).
                for (j = 0, k = 0, m = 0; m < InterPartList.Count; m++)
                {
                    bool bRet = false;
                    Math.DivRem(m, 2, out int iRemainder);

                    if (bSkLinesOK == false)
                    {
                        if (iRemainder == 0)
                        {
                            j = m;
                            k = j + 1;
                            bRet = true;
                        }
                    }
                    else
                    {
                        if (m == InterPartList.Count - 2)
                        {
                            j = 0;
                            k = InterPartList.Count - 1;
                            bRet = true;
                        }
                        else if (iRemainder == 0)
                        {
                            j = m + 1;
                            k = j + 1;
                            bRet = true;
                        }
                    }

                    if (bRet)
                    {
                        pt1 = InterPartList[j].Pt;
                        pt2 = InterPartList[k].Pt;

                        // Both crossings lie on the same edge, so the cut point is that edge's
                        // midpoint. It is flagged as not a corner, so the three-branch ranking
                        // below ignores it, and it is not yet an outline vertex.
                        if (InterPartList[j].LineP1.Equals(InterPartList[k].LineP1) &&
                                 InterPartList[j].LineP2.Equals(InterPartList[k].LineP2))
                        {
                            clsApPoint Apt = new clsApPoint();
                            Apt.Pt.X = (pt1.X + pt2.X) / 2;
                            Apt.Pt.Y = (pt1.Y + pt2.Y) / 2;
                            Apt.LineP1 = InterPartList[j].LineP1;
                            Apt.LineP2 = InterPartList[k].LineP2;
                            Apt.bCorner = false;
                            Apt.CosValue = -1;
                            Apt.PartIdx = InterPartList[j].PartIdx;
                            apData.CutPoints.Add(Apt);
                        }
                        else if (InterPartList[j].LineP1.Equals(InterPartList[k].LineP2))
                        {
                            clsApPoint Apt = new clsApPoint();
                            Apt.Pt = InterPartList[j].LineP1;
                            Apt.LineP1 = InterPartList[j].LineP1;
                            Apt.LineP2 = InterPartList[j].LineP2;
                            Apt.bCorner = true;
                            Apt.CosValue = GeoMath.VectorsCos(InterPartList[j].LineP1, InterPartList[j].LineP2,
                                InterPartList[k].LineP2, InterPartList[k].LineP1);
                            Apt.PartIdx = InterPartList[j].PartIdx;
                            apData.CutPoints.Add(Apt);
                            apData.CornerCount++;
                        }
                        else if (InterPartList[j].LineP2.Equals(InterPartList[k].LineP1))
                        {
                            clsApPoint Apt = new clsApPoint();
                            Apt.Pt = InterPartList[j].LineP2;
                            Apt.LineP1 = InterPartList[j].LineP1;
                            Apt.LineP2 = InterPartList[j].LineP2;
                            Apt.bCorner = true;
                            Apt.CosValue = GeoMath.VectorsCos(InterPartList[j].LineP2, InterPartList[j].LineP1,
                                InterPartList[k].LineP1, InterPartList[k].LineP2);
                            Apt.PartIdx = InterPartList[j].PartIdx;
                            apData.CutPoints.Add(Apt);
                            apData.CornerCount++;
                        }
                        else
                        {
                            if (FindMinAnglePoint(CharDataList, apData.SkIntersecPt, apData.Radius,
                                InterPartList[j], InterPartList[k], out PointF AnglePt, out PointF LinePt, out double CosValue))
                            {
                                clsApPoint Apt = new clsApPoint();
                                Apt.Pt = AnglePt;
                                Apt.LineP1 = LinePt;
                                Apt.LineP2 = AnglePt;
                                Apt.bCorner = true;
                                Apt.CosValue = CosValue;
                                Apt.PartIdx = InterPartList[j].PartIdx;
                                apData.CutPoints.Add(Apt);
                                apData.CornerCount++;
                            }
                        }
                    }
                }

            }

            // Fewer than two corner cut points cannot form a cut between vertices, so the round
            // fails and the cut points are discarded.
            if (apData.CornerCount < 2)
            {
                apData.CutPoints.Clear();
                return false; // 구석점이 2개 미만이면...
            }

            // 만들어진 경계점에 동일한 위치의 점이 있을 경우, 동일한 위치의 점에 대한 자획을 하나로 재설정.
            // 이 경우 자획이 3개일 경우도 발생. 하나의 '-'선분에 'T' 모양 자획일 경우임.
            for (j = 0; j < apData.CutPoints.Count; j++)
            {
                pt1 = apData.CutPoints[j].Pt;

                for (k = 0; k < apData.CutPoints.Count; k++)
                {
                    if (j == k) continue;
                    pt2 = apData.CutPoints[k].Pt;

                    if (pt1.Equals(pt2))
                    {
                        RegenCharDataList(pt1, CharDataList);

                        return true;
                    }
                }
            }

            MaxValue = -1;
            SecMaxValue = -1;
            int minLineIdx = -1;
            int minLineIdx1 = -1;
            int branchNum = apData.BranchNum;

            // Three branches get one cut. The two corner cut points with the largest cosine, which
            // are the sharpest corners, are kept as best (minLineIdx) and second (minLineIdx1).
            // Example with cosines -0.2, 0.6, 0.1: -0.2 is first best; 0.6 replaces it and demotes
            // -0.2 to second; 0.1 beats -0.2 for second. The result is 0.6 and 0.1.
            if (branchNum == 3)
            {
                for (m = 0; m < apData.CutPoints.Count; m++)
                {
                    if (apData.CutPoints[m].bCorner == true)
                    {
                        if (minLineIdx == -1)
                        {
                            MaxValue = apData.CutPoints[m].CosValue;
                            minLineIdx = m;
                        }
                        else
                        {
                            if (minLineIdx1 == -1)
                            {
                                if (apData.CutPoints[m].CosValue > MaxValue)
                                {
                                    SecMaxValue = MaxValue;
                                    minLineIdx1 = minLineIdx;

                                    MaxValue = apData.CutPoints[m].CosValue;
                                    minLineIdx = m;
                                }
                                else
                                {
                                    SecMaxValue = apData.CutPoints[m].CosValue;
                                    minLineIdx1 = m;
                                }
                            }
                            else
                            {
                                if (apData.CutPoints[m].CosValue > MaxValue)
                                {
                                    SecMaxValue = MaxValue;
                                    minLineIdx1 = minLineIdx;

                                    MaxValue = apData.CutPoints[m].CosValue;
                                    minLineIdx = m;
                                }
                                else
                                {
                                    if (apData.CutPoints[m].CosValue > SecMaxValue)
                                    {
                                        SecMaxValue = apData.CutPoints[m].CosValue;
                                        minLineIdx1 = m;
                                    }
                                }
                            }
                        }
                    }
                }

                // If no second corner was ranked, the cut point nearest the best corner is taken.
                // It is inserted into its part's outline after its LineP1, so the cut end exists
                // as an outline vertex for the chain walk.
                if (minLineIdx1 == -1) // 끝점이 1개 일 때,
                {
                    float shrtDist = 9999, Dist;
                    for (m = 0; m < apData.CutPoints.Count; m++)
                    {
                        if (m != minLineIdx)
                        {
                            Dist = GeoMath.PointsDistance(apData.CutPoints[minLineIdx].Pt, apData.CutPoints[m].Pt);
                            if (Dist < shrtDist)
                            {
                                shrtDist = Dist;
                                minLineIdx1 = m;
                            }
                        }
                    }
                    AddPathPoint(CharDataList[apData.CutPoints[minLineIdx1].PartIdx].PointData, apData.CutPoints[minLineIdx1].LineP1, apData.CutPoints[minLineIdx1].Pt);
                }

                // The single cut joins the two chosen points and records the outline part of each
                // end; ChainPath follows the part of the end it arrives at.
                clsCutData cData;

                cData = new clsCutData();
                cData.APDataIdx = ApDataIdx;
                cData.P1 = apData.CutPoints[minLineIdx].Pt;
                cData.P2 = apData.CutPoints[minLineIdx1].Pt;
                cData.P1PartIdx = apData.CutPoints[minLineIdx].PartIdx;
                cData.P2PartIdx = apData.CutPoints[minLineIdx1].PartIdx;
                CutDataList.Add(cData);
            }
            else if (branchNum == 4)
            {
                // Four branches get two cuts. The first two cut points with exactly equal X form
                // one cut, and the remaining two, in list order, form the other.
                int minLineIdx2, minLineIdx3;
                int minLineIdx4, minLineIdx5;

                minLineIdx2 = 0;
                minLineIdx3 = 0;
                minLineIdx4 = 0;
                minLineIdx5 = 0;
                bool bFind = false;

                for (j = 0; j < apData.CutPoints.Count; j++)
                {
                    pt1 = apData.CutPoints[j].Pt;
                    minLineIdx = j;

                    for (k = j + 1; k < apData.CutPoints.Count; k++)
                    {
                        pt2 = apData.CutPoints[k].Pt;
                        if (pt1.X == pt2.X)
                        {
                            minLineIdx1 = k;
                            bFind = true;
                            break;
                        }
                    }
                    if (bFind) break;
                }
                if (bFind)
                {
                    pt1 = apData.CutPoints[minLineIdx].Pt;
                    minLineIdx2 = apData.CutPoints[minLineIdx].PartIdx;
                    pt2 = apData.CutPoints[minLineIdx1].Pt;
                    minLineIdx3 = apData.CutPoints[minLineIdx1].PartIdx;

                    m = 0;
                    for (j = 0; j < apData.CutPoints.Count; j++)
                    {
                        if (j != minLineIdx && j != minLineIdx1)
                        {
                            if (m == 0)
                            {
                                lp1 = apData.CutPoints[j].Pt;
                                minLineIdx4 = apData.CutPoints[j].PartIdx;
                                m++;
                            }
                            else
                            {
                                lp2 = apData.CutPoints[j].Pt;
                                minLineIdx5 = apData.CutPoints[j].PartIdx;
                                break;
                            }
                        }
                    }
                }
                else
                {
                    // With no equal-X pair, cut points 0-1 and 2-3 are tried as the pairs. When
                    // LinesIntersection reports 0 or 2 for these two chords, the pairing changes
                    // to 1-2 and 3-0. This branch reads four cut points.
                    pt1 = apData.CutPoints[0].Pt;
                    pt2 = apData.CutPoints[1].Pt;
                    lp1 = apData.CutPoints[2].Pt;
                    lp2 = apData.CutPoints[3].Pt;
                    minLineIdx2 = apData.CutPoints[0].PartIdx;
                    minLineIdx3 = apData.CutPoints[1].PartIdx;
                    minLineIdx4 = apData.CutPoints[2].PartIdx;
                    minLineIdx5 = apData.CutPoints[3].PartIdx;
                    int ret = GeoMath.LinesIntersection(pt1, pt2, lp1, lp2, ref interP);

                    if (ret == 0 || ret == 2)
                    {
                        pt1 = apData.CutPoints[1].Pt;
                        pt2 = apData.CutPoints[2].Pt;
                        lp1 = apData.CutPoints[3].Pt;
                        lp2 = apData.CutPoints[0].Pt;
                        minLineIdx2 = apData.CutPoints[1].PartIdx;
                        minLineIdx3 = apData.CutPoints[2].PartIdx;
                        minLineIdx4 = apData.CutPoints[3].PartIdx;
                        minLineIdx5 = apData.CutPoints[0].PartIdx;
                    }
                }

                // Midpoint cut points are not outline vertices yet. AddPathPoint inserts each one
                // after its edge's first point, so the chain walk and CheckCutDataIntersec can
                // match the cut ends. Corner cut points already are vertices.
                for (j = 0; j < apData.CutPoints.Count; j++)
                {
                    if (apData.CutPoints[j].bCorner == false)
                    {
                        AddPathPoint(CharDataList[apData.CutPoints[j].PartIdx].PointData, 
                            apData.CutPoints[j].LineP1, apData.CutPoints[j].Pt);
                    }
                }

                // Both cuts get this junction's index, which GetSKInterPoints,
                // CheckCutDataIntersec and AddSKData use to find the cuts of one junction.
                clsCutData cData;

                cData = new clsCutData();
                cData.APDataIdx = ApDataIdx;
                cData.P1 = pt1;
                cData.P2 = pt2;
                cData.P1PartIdx = minLineIdx2;
                cData.P2PartIdx = minLineIdx3;
                CutDataList.Add(cData);

                cData = new clsCutData();
                cData.APDataIdx = ApDataIdx;
                cData.P1 = lp1;
                cData.P2 = lp2;
                cData.P1PartIdx = minLineIdx4;
                cData.P2PartIdx = minLineIdx5;
                CutDataList.Add(cData);
            }

            // Also reached for branch counts other than 3 and 4, which add no cut segment.
            return true;
        }

        // 경계점이 한 자획에서 두 번 나타나면 그 점에서 자획을 둘로 나누고, 경계선의 자획 인덱스를 다시 설정함.
        private void RegenCharDataList(PointF BreakPt, List<clsPartData> CharDataList)
        {
            // Splits an outline part that passes twice through BreakPt into two parts. Only the
            // first part containing BreakPt is examined, because the search stops after it. If
            // that part holds the point only once, nothing changes.
            List<clsPointData> PointData = new List<clsPointData>();
            int firstIdx = -1;
            int secondIdx = -1;
            int partIdx = -1;
            int i, j;

            for (i = 0; i < CharDataList.Count; i++)
            {
                PointData = CharDataList[i].PointData;
                for (j = 0; j < PointData.Count; j++)
                {
                    if (BreakPt.Equals(PointData[j].Pt))
                    {
                        if (firstIdx == -1)
                        {
                            firstIdx = j;
                        }
                        else
                        {
                            secondIdx = j;
                            partIdx = i;
                            break;
                        }
                    }
                }
                if (firstIdx != -1) break;
            }

            // partIdx is set only together with secondIdx, so this return also covers the case
            // where no part contains the point twice.
            if (firstIdx == -1 || secondIdx == -1) return;

            // 두 점 바깥쪽의 자획.
            List<clsPointData> outerList = new List<clsPointData>();
            // The outer piece keeps every point outside [firstIdx, secondIdx), so it still
            // contains the break point at secondIdx. The inner piece runs from firstIdx to
            // secondIdx-1 and starts with the break point. Example: ten points with the break
            // point at 3 and 7 give outer 0,1,2,7,8,9 and inner 3,4,5,6.
            float minY = PointData[0].Pt.Y;
            float maxY = PointData[0].Pt.Y;
            float minX = PointData[0].Pt.X;
            float maxX = PointData[0].Pt.X;

            for (i = 0; i < PointData.Count; i++)
            {
                if (i >= firstIdx && i < secondIdx) continue;

                // Points are copied into new clsPointData objects with bUsed cleared, so the new
                // pieces share no point objects with the removed part.
                clsPointData pData = new clsPointData();
                pData.bUsed = false;
                pData.Pt = PointData[i].Pt;
                outerList.Add(pData);

                minY = Math.Min(minY, pData.Pt.Y);
                maxY = Math.Max(maxY, pData.Pt.Y);
                minX = Math.Min(minX, pData.Pt.X);
                maxX = Math.Max(maxX, pData.Pt.X);
            }

            clsPartData partData = new clsPartData();
            partData.Top = minY;
            partData.Bottom = maxY;
            partData.Left = minX;
            partData.Right = maxX;
            partData.PointData = outerList;
            CharDataList.Add(partData);

            // 두 점 사이의 자획.
            List<clsPointData> innerList = new List<clsPointData>();
            minY = PointData[firstIdx].Pt.Y;
            maxY = PointData[firstIdx].Pt.Y;
            minX = PointData[firstIdx].Pt.X;
            maxX = PointData[firstIdx].Pt.X;

            for (i = firstIdx; i < secondIdx; i++)
            {
                clsPointData pData = new clsPointData();
                pData.bUsed = false;
                pData.Pt = PointData[i].Pt;
                innerList.Add(pData);

                minY = Math.Min(minY, pData.Pt.Y);
                maxY = Math.Max(maxY, pData.Pt.Y);
                minX = Math.Min(minX, pData.Pt.X);
                maxX = Math.Max(maxX, pData.Pt.X);
            }

            partData = new clsPartData();
            partData.Top = minY;
            partData.Bottom = maxY;
            partData.Left = minX;
            partData.Right = maxX;
            partData.PointData = innerList;
            CharDataList.Add(partData);

            // Both pieces are appended before the original part is removed, so every part after
            // partIdx, including the new pieces, moves down one index. Example: with five parts
            // and part 1 split, the pieces are added at 5 and 6 and end up at 4 and 5. This shift
            // is why every cut's part indexes are rebuilt next.
            CharDataList.RemoveAt(partIdx);

            // 경계선 끝점이 속한 자획을 다시 찾는다.
            for (i = 0; i < CutDataList.Count; i++)
            {
                clsCutData cData = CutDataList[i];
                int p1PartIdx = -1;
                int p2PartIdx = -1;

                for (j = 0; j < CharDataList.Count; j++)
                {
                    List<clsPointData> partPoints = CharDataList[j].PointData;
                    for (int k = 0; k < partPoints.Count; k++)
                    {
                        if (cData.P1.Equals(partPoints[k].Pt)) p1PartIdx = j;
                        if (cData.P2.Equals(partPoints[k].Pt)) p2PartIdx = j;
                        if (p1PartIdx != -1 && p2PartIdx != -1) break;
                    }
                    if (p1PartIdx != -1 && p2PartIdx != -1) break;
                }

                cData.P1PartIdx = p1PartIdx;
                cData.P2PartIdx = p2PartIdx;
            }
        }

        //핀란드    사례 1697cfb. 2948
        // 교차점에서 예각을 이룬 2자획에서 정확한 교차점을 찾지 못하여 수정하는 자획.
        // 결과는 교차점에서 가장 가깝고 자획과 접하는 자획 경계점이 신뢰되는 교차점이 된다.
        private bool IsSmallCurvature(List<clsPartData> CharDataList, clsApPoint InterData1, clsApPoint InterData2) 
        {
            // Walks the outline from the first vertex equal to either crossing's LineP1, and the
            // walk state carries over between parts. At each later vertex it returns true on
            // reaching the other crossing's edge, and false when the angle formed there toward the
            // two crossing points is below 135 degrees. Example: a cosine of -0.8 is about 143
            // degrees and the walk goes on; -0.5 is 120 degrees and gives false.
            PointF InterP = new PointF(0, 0);
            PointF prevInterP, nextInterP;
            PointF findPointOnLine = new PointF(0, 0);
            int bFoundFlag = 0;

            for (int i = 0; i < CharDataList.Count; ++i)
            {
                List<clsPointData> PointData = CharDataList[i].PointData;
                prevInterP = PointData[0].Pt;
                nextInterP = PointData[1].Pt;
                for (int j = 0; j < PointData.Count; ++j)
                {
                    InterP = PointData[j].Pt;
                    
                    if (bFoundFlag == 0 && InterP.Equals(InterData1.LineP1))
                    {
                        bFoundFlag = 1;
                        continue;
                    }
                    if (bFoundFlag == 0 && InterP.Equals(InterData2.LineP1))
                    {
                        bFoundFlag = 2;
                        continue;
                    }

                    if (bFoundFlag > 0)
                    {
                        if (bFoundFlag == 1)
                        {
                            if (InterP.Equals(InterData2.LineP2) || InterP.Equals(InterData2.LineP1)) return true;
                        }
                        if (bFoundFlag == 2)
                        {
                            if (InterP.Equals(InterData1.LineP2) || InterP.Equals(InterData1.LineP1)) return true;
                        }
                        // 두 자획 경계점이 이루는 각을 구한다.
                        // 135도 미만이면 false.
                        double Cosval = GeoMath.VectorsCos(InterP, InterData1.Pt, InterP, InterData2.Pt);
                        // Clamping keeps Math.Acos defined when rounding pushes the cosine
                        // slightly past ±1. Outside that range Acos returns NaN, and the angle
                        // test would never be true.
                        if (Cosval > 1) Cosval = 1;
                        else if (Cosval < -1) Cosval = -1;
                        double dAngle = Math.Acos(Cosval) * (180 / Math.PI);
                        if (dAngle < 135) return false;
                    }
                }
            }
            return true;
        }

        //핀란드    사례 1697cfb. 2948
        // 교차점에서 예각을 이룬 2자획에서 정확한 교차점을 찾지 못하여 가장 짧은 거리의 점을 찾아 경계점을 재설정하는 자획.
        // 결과는 정확한 점이 아니고 교차점에서 가장 가깝고 자획과 접하는 자획 경계점이 검색되면 안된다.
        private bool FindMinDistPoint(List<clsPartData> CharDataList, PointF CenterP, float Radius,
            clsApPoint InterData1, clsApPoint InterData2,
            out PointF AnglePt, out PointF LinePt, out double CosValue)
        {
            // Walks the outline from the first vertex equal to either crossing's LineP1. It keeps
            // the vertex nearest CenterP as AnglePt and the previously kept vertex as LinePt. The
            // walk ends at the other crossing's edge, or at a vertex outside Radius, where
            // prevInterP and nextInterP are stored instead. Returns true whenever a start vertex
            // was found, with CosValue recomputed at AnglePt.
            PointF InterP = new PointF(0, 0);
            PointF prevInterP, nextInterP, curInterP = new PointF(0, 0);
            // The large start value makes the first vertex after the start always the first
            // nearest candidate.
            float minDist = 9999.9f;
            int bFoundFlag = 0;
            AnglePt = InterData1.Pt;
            LinePt = InterData2.Pt;
            CosValue = -9999;

            for (int i = 0; i < CharDataList.Count; ++i)
            {
                List<clsPointData> PointData = CharDataList[i].PointData;
                prevInterP = PointData[0].Pt;
                nextInterP = PointData[1].Pt;
                for (int j = 0; j < PointData.Count; ++j)
                {
                    curInterP = PointData[j].Pt;
                    if (bFoundFlag == 0 && curInterP.Equals(InterData1.LineP1))
                    {
                        InterP = curInterP;
                        bFoundFlag = 1;
                        continue;
                    }
                    if (bFoundFlag == 0 && curInterP.Equals(InterData2.LineP1))
                    {
                        InterP = curInterP;
                        bFoundFlag = 2;
                        continue;
                    }

                    if (bFoundFlag > 0)
                    {
                        float dist = GeoMath.PointsDistance(curInterP, CenterP);
                        if (dist > Radius)
                        {
                            AnglePt = prevInterP;
                            LinePt = nextInterP;
                            CosValue = GeoMath.VectorsCos(prevInterP, InterData1.Pt, prevInterP, InterData2.Pt);
                            bFoundFlag = 3;
                            break;
                        }
                        if (dist < minDist)
                        {
                            minDist = dist;
                            AnglePt = curInterP;
                            LinePt = InterP;
                            InterP = curInterP;
                        }

                        if (bFoundFlag == 1)
                        {
                            if (curInterP.Equals(InterData2.LineP2) || curInterP.Equals(InterData2.LineP1))
                            {
                                bFoundFlag = 3;
                                break;
                            }
                        }
                        if (bFoundFlag == 2)
                        {
                            if (curInterP.Equals(InterData1.LineP2) || curInterP.Equals(InterData1.LineP1))
                            {
                                bFoundFlag = 3;
                                break;
                            }
                        }
                    }
                }
                if (bFoundFlag == 3) break;
            }

            if (bFoundFlag > 0)
            {
                CosValue = GeoMath.VectorsCos(AnglePt, InterData1.Pt, AnglePt, InterData2.Pt);
                return true;
            }
            return false;
        }

        //핀란드    사례 1697cfb. 2948
        // 교차점에서 예각을 이룬 2자획에서 정확한 교차점을 찾지 못하여 가장 짧은 거리의 분절선을 찾아 경계점을 재설정하는 자획.
        // 예각을 이룬 스켈레톤 선과 가장 이루각이 큰 스켈레톤 선의 분절선을 찾는다.
        // 결과는 정확한 점이 아니고 교차점에서 가장 가깝고 자획과 접하는 자획 경계점이 검색되면 안된다.
        private bool FindMinAnglePoint(List<clsPartData> CharDataList, PointF CenterP, float Radius,
            clsApPoint InterData1, clsApPoint InterData2,
            out PointF AnglePt, out PointF LinePt, out double CosValue)
        {
            // Finds, on the outline between two crossings that share no edge or vertex, the vertex
            // that sees the two crossing points at the sharpest angle (largest cosine). It locates
            // where one crossing's edge starts, picks a walking direction, and walks until the
            // other crossing's edge. Among near-equal best angles it keeps the vertex nearest
            // CenterP. LinePt is the vertex visited just before it.
            List<clsPointData> PointData;

            PointF InterP = new PointF(0, 0);
            PointF nextInterP, prevInterP = new PointF(0, 0);
            List<double> CosValueList = new List<double>();
            List<PointF> AnglePtList = new List<PointF>();
            List<PointF> LinePtList = new List<PointF>();
            float cosValueTerm = 0;
            // Angles within 0.1 radian (about 5.7 degrees) of the running reference count as ties
            // and are all kept as candidates.
            float limitValue = 0.1f;
            bool bOverDist = false;

            int bFoundFlag = 0;
            int cIdx = 0, nIdx = 0;
            int lIdx = 0, minIdx = -1;
            AnglePt = InterData1.Pt;
            LinePt = InterData2.Pt;
            CosValue = -9999;

            for (int i = 0; i < CharDataList.Count; ++i)
            {
                PointData = CharDataList[i].PointData;
                for (int j = 0; j < PointData.Count; ++j)
                {
                    InterP = PointData[j].Pt;

                    // This vertex starts the first crossing's edge. If the next vertex is LineP2,
                    // the edge runs forward in the list, so lIdx moves to LineP2 and prevInterP to
                    // the vertex after it, wrapping at the end. Otherwise lIdx stays and
                    // prevInterP is the next vertex. bFoundFlag records which crossing was found,
                    // so the walk knows whose edge ends it.
                    if (InterP.Equals(InterData1.LineP1))
                    {
                        bFoundFlag = 1;
                        lIdx = j;

                        if (j == PointData.Count - 1)
                        {
                            prevInterP = PointData[0].Pt;
                            cIdx = 0;
                        }
                        else
                        {
                            prevInterP = PointData[j + 1].Pt;
                            cIdx = j + 1;
                        }
                        if (!prevInterP.Equals(InterData1.LineP2))
                        {
                            break;
                        }
                        lIdx = cIdx;
                        if (cIdx == PointData.Count - 1)
                        {
                            prevInterP = PointData[0].Pt;
                            cIdx = 0;
                            break;
                        }
                        else
                        {
                            prevInterP = PointData[cIdx + 1].Pt;
                            cIdx++;
                        }
                        break;
                    }
                    // Same as above with the roles swapped: starting from the second crossing's
                    // edge, the walk ends at the first crossing's edge.
                    if (InterP.Equals(InterData2.LineP1))
                    {
                        bFoundFlag = 2;
                        lIdx = j;

                        if (j == PointData.Count - 1)
                        {
                            prevInterP = PointData[0].Pt;
                            cIdx = 0;
                        }
                        else
                        {
                            prevInterP = PointData[j + 1].Pt;
                            cIdx = j + 1;
                        }
                        if (!prevInterP.Equals(InterData2.LineP2))
                        {
                            break;
                        }
                        lIdx = cIdx;
                        if (cIdx == PointData.Count - 1)
                        {
                            prevInterP = PointData[0].Pt;
                            cIdx = 0;
                            break;
                        }
                        else
                        {
                            prevInterP = PointData[cIdx + 1].Pt;
                            cIdx++;
                        }
                        break;
                    }
                }
                // A prevInterP still at its initial (0,0) means no matching vertex in this part,
                // so the next part is tried. The first part with a match is the only one walked.
                if (prevInterP.Equals(new PointF(0, 0))) continue; // 못 찾았으면 다음 서브라인.
                // If the vertex past the crossing edge already lies outside the circle, the walk
                // runs backward through the list from one vertex earlier, wrapping index 0 to the
                // last index. Otherwise it runs forward from lIdx.
                if (GeoMath.PointsDistance(prevInterP, CenterP) > Radius)
                {
                    bOverDist = true;
                    if (lIdx == 0)
                    {
                        lIdx = PointData.Count - 1;
                    }
                    else
                    {
                        lIdx--;
                    }
                }
                minIdx = i;
                break;
            }
            if (minIdx != -1)
            {
                PointData = CharDataList[minIdx].PointData;

                if (bOverDist == true)
                {
                    if (lIdx == PointData.Count - 1)
                    {
                        nextInterP = PointData[0].Pt;
                    }
                    else
                    {
                        nextInterP = PointData[lIdx + 1].Pt;
                    }

                    // 앞쪽 찾기.
                    for (int j = lIdx; j >= 0; j--)
                    // 교차점에서 가장 먼 거리의 값을 찾는다.
                    {
                        // Each vertex is scored by the cosine of the angle it forms toward the two
                        // crossing points; a larger cosine is a sharper angle. The first vertex is
                        // always accepted, because CosValue starts at -9999 and cosValueTerm stays
                        // 0. After that, a vertex within limitValue of the current angle is added
                        // as a tie and becomes the reference, and a larger cosine outside that
                        // band restarts the candidate lists with it.
                        InterP = PointData[j].Pt;

                        double Cosval = GeoMath.VectorsCos(InterP, InterData1.Pt, InterP, InterData2.Pt);
                        // Example: reference cosine -0.9 (2.69 rad). A vertex at -0.88 (2.65 rad)
                        // differs by 0.045 and is added as a tie. A vertex at -0.5 (2.09 rad)
                        // differs by 0.55 and, being larger, replaces all candidates.
                        if (CosValue >= -1) cosValueTerm = (float)Math.Abs(Math.Acos(Cosval) - Math.Acos(CosValue));

                        if (cosValueTerm < limitValue)
                        {
                            CosValue = Cosval;
                            CosValueList.Add(Cosval);
                            AnglePtList.Add(InterP);
                            LinePtList.Add(nextInterP);
                        }
                        else if (Cosval > CosValue)
                        {
                            CosValueList.Clear();
                            AnglePtList.Clear();
                            LinePtList.Clear();

                            CosValue = Cosval;
                            CosValueList.Add(Cosval);
                            AnglePtList.Add(InterP);
                            LinePtList.Add(nextInterP);
                        }

                        // Reaching either end of the other crossing's edge stops the walk with
                        // bFoundFlag 3, which also skips the wrap-around half of the search.
                        if (bFoundFlag == 1)
                        {
                            if (InterP.Equals(InterData2.LineP2) || InterP.Equals(InterData2.LineP1))
                            {
                                bFoundFlag = 3;
                                break;
                            }
                        }
                        if (bFoundFlag == 2)
                        {
                            if (InterP.Equals(InterData1.LineP2) || InterP.Equals(InterData1.LineP1))
                            {
                                bFoundFlag = 3;
                                break;
                            }
                        }

                        // nextInterP trails one vertex behind, so each candidate stores the vertex
                        // visited just before it as its LinePt.
                        nextInterP = InterP;
                    }
                    // 뒤쪽 찾기
                    if (bFoundFlag < 3)
                    {
                        // Continues from the last index down to lIdx-1, so the backward walk
                        // passes around the end of the list when the first half did not reach the
                        // other edge.
                        for (int j = PointData.Count - 1; j >= lIdx - 1; j--)
                        {
                            InterP = PointData[j].Pt;

                            double Cosval = GeoMath.VectorsCos(InterP, InterData1.Pt, InterP, InterData2.Pt);
                            if (CosValue >= -1) cosValueTerm = (float)Math.Abs(Math.Acos(Cosval) - Math.Acos(CosValue));

                            if (cosValueTerm < limitValue)
                            {
                                CosValue = Cosval;
                                CosValueList.Add(Cosval);
                                AnglePtList.Add(InterP);
                                LinePtList.Add(nextInterP);
                            }
                            else if (Cosval > CosValue)
                            {
                                CosValueList.Clear();
                                AnglePtList.Clear();
                                LinePtList.Clear();

                                CosValue = Cosval;
                                CosValueList.Add(Cosval);
                                AnglePtList.Add(InterP);
                                LinePtList.Add(nextInterP);
                            }

                            if (bFoundFlag == 1)
                            {
                                if (InterP.Equals(InterData2.LineP2) || InterP.Equals(InterData2.LineP1))
                                {
                                    bFoundFlag = 3;
                                    break;
                                }
                            }
                            if (bFoundFlag == 2)
                            {
                                if (InterP.Equals(InterData1.LineP2) || InterP.Equals(InterData1.LineP1))
                                {
                                    bFoundFlag = 3;
                                    break;
                                }
                            }

                            nextInterP = InterP;
                        }
                    }
                }
                else
                {
                    // Forward walk: nextInterP starts at the vertex before lIdx, wrapping to the
                    // last one. The walk then goes from lIdx to the end and, if the other edge was
                    // not reached, from 0 up to lIdx-1.
                    if (lIdx == 0)
                    {
                        nextInterP = PointData[PointData.Count - 1].Pt;
                    }
                    else
                    {
                        nextInterP = PointData[lIdx - 1].Pt;
                    }

                    // 앞쪽 찾기.
                    for (int j = lIdx; j < PointData.Count; j++)
                    // 교차점에서 가장 먼 거리의 값을 찾는다.
                    {
                        InterP = PointData[j].Pt;

                        double Cosval = GeoMath.VectorsCos(InterP, InterData1.Pt, InterP, InterData2.Pt);
                        if (CosValue >= -1) cosValueTerm = (float)Math.Abs(Math.Acos(Cosval) - Math.Acos(CosValue));

                        if (cosValueTerm < limitValue)
                        {
                            CosValue = Cosval;
                            CosValueList.Add(Cosval);
                            AnglePtList.Add(InterP);
                            LinePtList.Add(nextInterP);
                        }
                        else if (Cosval > CosValue)
                        {
                            CosValueList.Clear();
                            AnglePtList.Clear();
                            LinePtList.Clear();

                            CosValue = Cosval;
                            CosValueList.Add(Cosval);
                            AnglePtList.Add(InterP);
                            LinePtList.Add(nextInterP);
                        }

                        if (bFoundFlag == 1)
                        {
                            if (InterP.Equals(InterData2.LineP2) || InterP.Equals(InterData2.LineP1))
                            {
                                bFoundFlag = 3;
                                break;
                            }
                        }
                        if (bFoundFlag == 2)
                        {
                            if (InterP.Equals(InterData1.LineP2) || InterP.Equals(InterData1.LineP1))
                            {
                                bFoundFlag = 3;
                                break;
                            }
                        }

                        nextInterP = InterP;
                    }
                    // 뒤쪽 찾기
                    if (bFoundFlag < 3)
                    {
                        for (int j = 0; j < lIdx; j++)
                        {
                            InterP = PointData[j].Pt;

                            double Cosval = GeoMath.VectorsCos(InterP, InterData1.Pt, InterP, InterData2.Pt);
                            if (CosValue >= -1) cosValueTerm = (float)Math.Abs(Math.Acos(Cosval) - Math.Acos(CosValue));

                            if (cosValueTerm < limitValue)
                            {
                                CosValue = Cosval;
                                CosValueList.Add(Cosval);
                                AnglePtList.Add(InterP);
                                LinePtList.Add(nextInterP);
                            }
                            else if (Cosval > CosValue)
                            {
                                CosValueList.Clear();
                                AnglePtList.Clear();
                                LinePtList.Clear();

                                CosValue = Cosval;
                                CosValueList.Add(Cosval);
                                AnglePtList.Add(InterP);
                                LinePtList.Add(nextInterP);
                            }

                            if (bFoundFlag == 1)
                            {
                                if (InterP.Equals(InterData2.LineP2) || InterP.Equals(InterData2.LineP1))
                                {
                                    bFoundFlag = 3;
                                    break;
                                }
                            }
                            if (bFoundFlag == 2)
                            {
                                if (InterP.Equals(InterData1.LineP2) || InterP.Equals(InterData1.LineP1))
                                {
                                    bFoundFlag = 3;
                                    break;
                                }
                            }

                            nextInterP = InterP;
                        }
                    }
                }

                // Among the tied candidates, the one nearest CenterP wins, and its cosine, vertex
                // and preceding vertex are returned. The lists hold at least one entry here,
                // because every walk scores at least its first vertex and always accepts it.
                if (bFoundFlag > 0)
                {
                    float dist = 9999;
                    float prevDist;
                    int idx = 0;

                    // CosValue가 비 슷하면...
                    for (int j = 0; j < CosValueList.Count; j++)
                    {
                        InterP = AnglePtList[j];
                        prevDist = GeoMath.PointsDistance(InterP, CenterP);
                        if (prevDist < dist)
                        {
                            idx = j;
                            dist = prevDist;
                        }
                    }

                    CosValue = CosValueList[idx];
                    AnglePt = AnglePtList[idx];
                    LinePt = LinePtList[idx];

                    return true;
                }
            }

            // False only when neither crossing's edge start was found in any part. The outputs
            // then keep the two crossing points and -9999.
            return false;
        }

        private float GetShortRadius(List<clsPartData> CharDataList, PointF CenterPt)
        {
            // Nearest distance from CenterPt to any outline vertex over all parts, measured to
            // vertices rather than edges. Returns 99999 when the parts hold no points.
            PointF pt;
            float minDist = 99999;
            float Dist;

            for (int i = 0; i < CharDataList.Count; i++)
            {
                List<clsPointData> charData = CharDataList[i].PointData;

                for (int j = 0; j < charData.Count; j++)
                {
                    pt = charData[j].Pt;
                    Dist = GeoMath.PointsDistance(CenterPt, pt);
                    if (Dist < minDist)
                    {
                        minDist = Dist;
                    }
                }
            }
            return minDist;
        }

        private void FindCloseShape()
        {
            List<PointF> ShapePrePoint = new List<PointF>();
            for (int i = 0; i < CutDataList.Count; i++)
            {
                if (CutDataList[i].P1Link < 2)
                {
                    PointF P1 = CutDataList[i].P1;
                    PointF P2 = CutDataList[i].P2;
           
                }
            }
            
        }


        private void AddPathPoint(List<clsPointData> PartList, PointF P1, PointF NewPt)
        {
            // Inserts NewPt right after the first vertex equal to P1, inside the edge that starts
            // at P1. If P1 is missing, the list is unchanged. The insert shifts later positions,
            // so earlier indexes into this part are no longer valid.
            for (int i = 0; i < PartList.Count; i++)
            {
                if (P1.Equals(PartList[i].Pt))
                {
                    clsPointData pData = new clsPointData();
                    pData.bUsed = false;
                    pData.Pt = NewPt;
                    PartList.Insert(i+1, pData);
                    return;
                }
            }
        }

        // 교차점이 3개 또는 4개인 자획을 추출.
        public void DeShape(clsSkeleton sk, List<clsPartData> CharDataList)
        {
            // With cuts present, every outline point's bUsed mark and every cut's link counters
            // are cleared first, because ChainPath uses both to know what has already been walked.
            bool bRet = true;

            if (CutDataList.Count > 0)
            {
                for (int i = 0; i < CharDataList.Count; i++)
                {
                    List<clsPointData> PointData = CharDataList[i].PointData;

                    for (int j = 0; j < PointData.Count; j++)
                    {
                        PointData[j].bUsed = false;
                    }
                }


                for (int j = 0; j < CutDataList.Count; j++)
                {
                    CutDataList[j].P1Link = 0;
                    CutDataList[j].P2Link = 0;
                }

                // Each round restarts at cut 0 and traces from the first cut that ChainShape does
                // not reject. ChainShape rejects a cut once both its link counters exceed 1. Every
                // accepted trace raises the counters of its starting cut, so the rounds end when
                // all cuts have passed that limit.
                while (bRet)
                {
                    // 구간에서 획으로 연결되는 자획 추출.
                    bRet = false;
                    for (int i = 0; i < CutDataList.Count; i++)
                    {
                        List<PointF> PointList = new List<PointF>();

                        if (ChainShape(CharDataList, i, PointList) == 0)
                        {
                            // An empty point list adds no shape but still counts as progress. The
                            // bounding box is taken over the traced points, and Distance is how
                            // far the box's top-left corner lies from the origin.
                            if (PointList.Count > 0)
                            {
                                float minY = PointList[0].Y;
                                float maxY = PointList[0].Y;
                                float minX = PointList[0].X;
                                float maxX = PointList[0].X;
                                clsShapeData sData = new clsShapeData();

                                sData.SDList.Add(PointList);

                                int k;
                                for (k = 1; k < PointList.Count; k++)
                                {
                                    if (PointList[k].Y < minY) minY = PointList[k].Y;
                                    if (PointList[k].Y > maxY) maxY = PointList[k].Y;
                                    if (PointList[k].X < minX) minX = PointList[k].X;
                                    if (PointList[k].X > maxX) maxX = PointList[k].X;
                                }

                                sData.Top = minY;
                                sData.Bottom = maxY;
                                sData.Left = minX;
                                sData.Right = maxX;
                                sData.Distance = GeoMath.PointsDistance(new PointF(sData.Left, sData.Top), new PointF(0, 0));
                                ShapeList.Add(sData);
                            }
                            bRet = true;
                            break;
                        }
                    }
                }
            }

            // 교차점이 한개만 있는 독립된 자획.
            for (int i = 0; i < CharDataList.Count; i++)
            {
                // Parts that no cut refers to on either end become shapes of their own, flagged
                // bNoCut, using the part's stored bounding box.
                bRet = true;
                for (int j = 0; j < CutDataList.Count; j++)
                {
                    if (CutDataList[j].P1PartIdx == i || CutDataList[j].P2PartIdx == i)
                    {
                        bRet = false;
                        break;
                    }
                }
                if (bRet)
                {
                    PointF InitPt = new PointF(0, 0);
                    List<PointF> PointList = new List<PointF>();
                    List<clsPointData> PointData = CharDataList[i].PointData;

                    // A closing vertex equal to the first one is left out, so the polygon does not
                    // repeat its start point.
                    for (int j = 0; j < PointData.Count; j++)
                    {
                        if (j == 0)
                            InitPt = PointData[0].Pt;

                        if (j == PointData.Count - 1)
                        {
                            if (InitPt.Equals(PointData[j].Pt))
                                break;
                        }
                        PointList.Add(PointData[j].Pt);

                    }

                    clsShapeData sData = new clsShapeData();

                    sData.bNoCut = true;

                    sData.Top = CharDataList[i].Top;
                    sData.Bottom = CharDataList[i].Bottom;
                    sData.Left = CharDataList[i].Left;
                    sData.Right = CharDataList[i].Right;
                    sData.Distance = GeoMath.PointsDistance(new PointF(sData.Left, sData.Top), new PointF(0, 0));
                    sData.SDList.Add(PointList);

                    ShapeList.Add(sData);
                }
            }

            // 다른 자획에 포함된 자획을 체크하여 제거
            for (int i = 0; i < ShapeList.Count; i++)
            {
                // Only bNoCut shapes can be absorbed. IsABIncluded gives 0 when shape i lies
                // inside j and 1 when j lies inside i. In both cases CombineShape moves j's
                // outline into i and deletes j, with the enclosed outline first in SDList. The
                // merged shape loses bNoCut, so it is not absorbed again.
                for (int j = 0; j < ShapeList.Count; j++)
                {
                    if (j != i)
                    {
                        if (ShapeList[j].bNoCut == true)
                        {
                            int Ret = IsABIncluded(ShapeList[i].SDList[0], ShapeList[j].SDList[0]);
                            if (Ret == 0)
                            {
                                CombineShape(i, j, false);
                                break;
                            }
                            if (Ret == 1)
                            {
                                CombineShape(i, j, true);
                                break;
                            }
                        }
                    }
                }
            }
            // Skeleton fitting reads the final shape list, so it runs after shapes are traced,
            // added and merged.
            ShapeSkeleton(sk);
        }

        // 2개의 교차점이 있을 때 사용함. 교차점을 연결하는 자획의 좌표를 구함.
        // 각 교차점에서 뻗어 나온 자획을 연결함.
        private int ChainShape(List<clsPartData> CharDataList, int CutDataIdx, List<PointF> PointList)
        {
            // Traces one closed boundary starting from cut CutDataIdx and appends its points to
            // PointList. Returns -1 without tracing when both link counters of the cut exceed 1,
            // and 0 otherwise.
            PointF sP = new PointF(0, 0);
            PointF eP = new PointF(0, 0);
            clsCutData cData;
            int iIdx = CutDataIdx;
            int iStart = -1;
            int iSide = 1;
            bool bRet = true;

            cData = CutDataList[CutDataIdx];
            if (cData.P1Link > 1 && cData.P2Link > 1) return -1;

            // Link counters record how often the cut was walked. A first walk (counter 0) uses
            // direction -1. A second walk (counter 1) uses the stored P1Dir or P2Dir, which the
            // first walk set to the opposite sign. Example: iStart -1 stores P1Dir 1 and P2Dir -1,
            // so the next walk from P1 turns the other way.
            if (cData.P1Link == 0)
            {
                iSide = 1;
                iStart = -1;
            }
            else if (cData.P1Link == 1)
            {
                iSide = 1;
                iStart = cData.P1Dir;
            } 
            else if (cData.P2Link == 0)
            {
                iSide = 2;
                iStart = -1;
            }
            else if (cData.P2Link == 1)
            {
                iSide = 2;
                iStart = cData.P2Dir;
            }

            // sP is the end the walk starts from and eP the other end; ChainPath compares the cut
            // points it reaches with them.
            if (iSide == 1)
            {
                sP = cData.P1;
                eP = cData.P2;
            }
            else
            {
                sP = cData.P2;
                eP = cData.P1;
            }

            // The current cut's directions are rewritten at every step: the end walked from stores
            // -iStart and the far end stores iStart.
            while (bRet)
            {
                if (iSide == 1)
                {
                    cData.P1Dir = -iStart;
                    cData.P2Dir = iStart;
                }
                else
                {
                    cData.P1Dir = iStart;
                    cData.P2Dir = -iStart;
                }

                // Argument order matters: iSide goes into ChainPath's ref iStart (which end of the
                // current cut to leave from), and iStart goes into its Direction (which way to
                // turn). ChainPath updates iIdx and iSide to the cut and end where it stopped.
                int iStatus = ChainPath(CharDataList, sP, eP, CutDataIdx, ref iIdx, ref iSide, iStart, PointList);

                // Status 0 means the walk met no cut point, and the trace ends. Status 2 (the far
                // end of the start cut was reached) and status 1 at another cut both continue from
                // the cut reached. Status 1 back at the start cut closes the boundary.
                switch (iStatus)
                {
                    case 0:
                        bRet = false;
                        break;
                    case 2:
                        cData = CutDataList[iIdx];
                        break;
                    default:
                        if (CutDataIdx == iIdx)
                        {
                            bRet = false;
                        }
                        else
                        {
                            cData = CutDataList[iIdx];
                        }
                        break;
                }
            }
            return 0;
        }


        // iStart : 교차점중에서 먼저 진행할 라인을 선택함.
        //          iStart = -1 이면 처음 시작, 1이면 P1 부터, 2 이면 P2 부터 진행함.
        //          0은 체크하지 않음.
        private int ChainPath(List<clsPartData> CharDataList, PointF StartPt, PointF EndPt,
            int StartCutDataIdx, ref int CurrCutDataIdx, ref int iStart, int Direction,
            List<PointF> PointList)
        {

            // Crosses one cut and then follows one outline part to the next cut endpoint,
            // appending points to PointList. With iStart 1 the cut is crossed from P1 to P2 and
            // P2's part is followed; with 2, the other way round.
            clsCutData cData = CutDataList[CurrCutDataIdx];

            PointF P1, P2;
            int iIdx;

            if (iStart == 1)
            {
                P1 = cData.P1;
                P2 = cData.P2;
                iIdx = cData.P2PartIdx;
            }
            else
            {
                P1 = cData.P2;
                P2 = cData.P1;
                iIdx = cData.P1PartIdx;
            }

            // Both counters rise on every visit, and those of the first SameCutList twin found
            // rise too, so duplicate cuts hit ChainShape's limit together.
            cData.P1Link++;
            cData.P2Link++;

            // 자획중에 비슷한 위치의 것이 있으면 교차점을 재설정한다.
            for (int i = 0; i < SameCutList.Count; i++)
            {
                int idx1 = SameCutList[i].CutIdx1;
                int idx2 = SameCutList[i].CutIdx2;

                if (idx1 == CurrCutDataIdx)
                {
                    CutDataList[idx2].P1Link++;
                    CutDataList[idx2].P2Link++;
                    break;
                }
                else if (idx2 == CurrCutDataIdx)
                {
                    CutDataList[idx1].P1Link++;
                    CutDataList[idx1].P2Link++;
                    break;
                }
            }


            // The cut itself contributes its two ends to the boundary.
            PointList.Add(P1);
            PointList.Add(P2);

            // Finds the outline neighbours of P2 in the followed part: pt1/pIdx1 before it and
            // pt2/pIdx2 after it, wrapping at both ends of the list. The interior search scans
            // indexes 1 to Count-2 and stops at the first match.
            List<clsPointData> PointData = CharDataList[iIdx].PointData;
            int pIdx1 = 0, pIdx2 = 0;
            PointF pt = new PointF(0, 0), pt1 = new PointF(0, 0), pt2 = new PointF(0, 0);

            // 구멍이 난 자획을 고려해서 교차하는 한쪽의 것만 되돌아오게 하고
            // 다른 쪽의 것은 단절하는데 사용않도록 함.
            // 교차점에서 자획을 추적할 때 잘못 선정될 수 있는 가능성을 배제함.

            // 배열의 처음과 끝이 이웃하여 있음.
            if (P2.Equals(PointData[0].Pt))
            {
                pIdx1 = PointData.Count - 1;
                pt1 = PointData[pIdx1].Pt;
                pIdx2 = 1;
                pt2 = PointData[1].Pt;
            }
            else if (P2.Equals(PointData[PointData.Count - 1].Pt))
            {
                pIdx1 = PointData.Count - 2;
                pt1 = PointData[pIdx1].Pt;
                pIdx2 = 0;
                pt2 = PointData[0].Pt;
            }
            else
            {
                pt1 = PointData[0].Pt;

                for (int i = 1; i < PointData.Count - 1; i++)
                {
                    // 구멍일 경우 두 번 만나게 된다.
                    PointF curPt = PointData[i].Pt;
                    if (P2.Equals(curPt))
                    {
                        pIdx2 = i + 1;
                        pt2 = PointData[pIdx2].Pt;
                        break;
                    }
                    pIdx1 = i;
                    pt1 = curPt;
                }
            }

            // 외부선 또는 이미 진행한 선이 아니면...
            if (PointData[pIdx1].bUsed == false && PointData[pIdx2].bUsed == false)
            {
                double dSin1 = GeoMath.VectorsSin(P2, P1, P2, pt1);
                double dSin2 = GeoMath.VectorsSin(P2, P1, P2, pt2);
                if (Direction > 0)
                {
                    if (dSin1 > 0 && dSin2 > 0) // 오른쪽 진행방향.
                    {
                        if (dSin1 > dSin2)
                        {
                            pt = pt1;
                        }
                        else
                        {
                            pt = pt2;
                        }
                    }
                    else if (dSin1 > 0)
                    {
                        pt = pt1;
                    }
                    else if (dSin2 > 0)
                    {
                        pt = pt2;
                    }
                    else
                    {
                        double dCos1 = Math.Acos(GeoMath.VectorsCos(P2, P1, P2, pt1)) * (180 / Math.PI);
                        double dCos2 = Math.Acos(GeoMath.VectorsCos(P2, P1, P2, pt2)) * (180 / Math.PI);
                        if (dCos1 > dCos2)
                        {
                            pt = pt1;
                        }
                        else
                        {
                            pt = pt2;
                        }
                    }
                }
                else if (dSin1 < 0 && dSin2 < 0) // 왼쪽 진행방향.
                {
                    if (dSin1 < dSin2)
                    {
                        pt = pt1;
                    }
                    else
                    {
                        pt = pt2;
                    }
                }
                else if (dSin1 < 0)
                {
                    pt = pt1;
                }
                else if (dSin2 < 0)
                {
                    pt = pt2;
                }
                else
                {
                    double dCos1 = Math.Acos(GeoMath.VectorsCos(P2, P1, P2, pt1)) * (180 / Math.PI);
                    double dCos2 = Math.Acos(GeoMath.VectorsCos(P2, P1, P2, pt2)) * (180 / Math.PI);
                    if (dCos1 > dCos2)
                    {
                        pt = pt1;
                    }
                    else
                    {
                        pt = pt2;
                    }
                }
            }
            // 외부선이면...
            else if (PointData[pIdx1].bUsed == false)
            {
                pt = pt1;
            }
            else if (PointData[pIdx2].bUsed == false)
            {
                pt = pt2;
            }


            // 진행 방향을 정한다.
            // 외부선으로 진행하지 않고 진행되면서 다시 안으로 들어가서 진행할 경우에는
            // 제대로 chain이 되지 않는다.
            {
                // Toward pt1 the walk goes backward from pIdx1 to 0, then from the last index down
                // again; toward pt2 it goes forward from pIdx2, then from 0. Each point is first
                // checked against all cut endpoints. Otherwise it is added and marked walked,
                // unless it is one of the current cut's own ends.
                if (pt.Equals(pt1) == true)
                {
                    for (int i = pIdx1; i >= 0; i--)
                    {
                        pt = PointData[i].Pt;
                        if (IsCutPoints(pt, ref CurrCutDataIdx, ref iStart))
                        {
                            // IsCutPoints has already set CurrCutDataIdx and iStart to the cut
                            // that was hit, so the caller continues by crossing that cut.
                            if (pt.Equals(EndPt)) return 2; // 이전 자획을 추격하는 경우가 발생하면 파기한다.
                            // IsCutPoints returns the first cut holding that endpoint, which can
                            // be a SameCutList twin. Restoring the start index lets ChainShape
                            // recognise that the boundary closed.
                            if (pt.Equals(StartPt))
                            {
                                CurrCutDataIdx = StartCutDataIdx;
                                return 1;
                            }
                            return 1; // 다른 자획이 진행되면 결과없이 나간다.
                        }

                        PointList.Add(pt);
                        if (!P1.Equals(pt) && !P2.Equals(pt))
                            PointData[i].bUsed = true;
                    }

                    for (int i = PointData.Count-1; i >= 0; i--)
                    {
                        pt = PointData[i].Pt;
                        if (IsCutPoints(pt, ref CurrCutDataIdx, ref iStart))
                        {
                            if (pt.Equals(EndPt)) return 2; // 이전 자획을 추격하는 경우가 발생하면 파기한다.
                            if (pt.Equals(StartPt))
                            {
                                CurrCutDataIdx = StartCutDataIdx;
                                return 1;
                            }
                            return 1; // 다른 자획이 진행되면 결과없이 나간다.
                        }

                        PointList.Add(pt);
                        if (!P1.Equals(pt) && !P2.Equals(pt))
                            PointData[i].bUsed = true;
                    }
                }
                else
                {
                    for (int i = pIdx2; i < PointData.Count; i++)
                    {
                        pt = PointData[i].Pt;
                        if (IsCutPoints(pt, ref CurrCutDataIdx, ref iStart))
                        {
                            if (pt.Equals(EndPt)) return 2; // 이전 자획을 추격하는 경우가 발생하면 파기한다.
                            if (pt.Equals(StartPt))
                            {
                                CurrCutDataIdx = StartCutDataIdx;
                                return 1;
                            }
                            return 1; // 다른 자획이 진행되면 결과없이 나간다.
                        }

                        PointList.Add(pt);
                        if (!P1.Equals(pt) && !P2.Equals(pt))
                            PointData[i].bUsed = true;
                    }

                    for (int i = 0; i < PointData.Count; i++)
                    {
                        pt = PointData[i].Pt;
                        if (IsCutPoints(pt, ref CurrCutDataIdx, ref iStart))
                        {
                            // 이전 자획을 추격하는 경우가 발생하면 파기한다.
                            if (pt.Equals(EndPt)) return 2;
                            if (pt.Equals(StartPt))
                            {
                                CurrCutDataIdx = StartCutDataIdx;
                                return 1;
                            }
                            return 1; // 다른 자획이 진행되면 결과없이 나간다.
                        }

                        PointList.Add(pt);
                        if (!P1.Equals(pt) && !P2.Equals(pt))
                            PointData[i].bUsed = true;
                    }
                }
            }

            // Returns 0 only when the walk passed every point of the part without meeting a cut
            // endpoint.
            return 0;
        }


        private bool IsCutPoints(PointF PathPt, ref int CutDataIdx, ref int iStart)
        {
            clsCutData cData;
            // Finds the first cut in list order with an endpoint equal to PathPt. iStart becomes 1
            // when P1 matched and 2 for P2. The next ChainPath therefore crosses that cut from the
            // matched end to the other and follows the other end's part.
            for (int i = 0; i < CutDataList.Count; i++)
            {
                cData = CutDataList[i];
                if (cData.P1.Equals(PathPt))
                {
                    iStart = 1;
                    CutDataIdx = i;
                    return true;
                }
                else if (cData.P2.Equals(PathPt))
                {
                    iStart = 2;
                    CutDataIdx = i;
                    return true;
                }
            }

            return false;
        }

        private void CombineShape(int Idx1, int Idx2, bool bChange)
        {
            // Moves shape Idx2's first outline into shape Idx1 and removes Idx2. With bChange,
            // Idx1's outlines are replaced by Idx2's outline followed by Idx1's own; without it,
            // Idx2's outline is appended. Both lists are copied into new lists. Removing Idx2
            // shifts every later shape down one index.
            if (bChange)
            {
                List<PointF> LP = new List<PointF>(ShapeList[Idx2].SDList[0]);
                List<PointF> LP1 = new List<PointF>(ShapeList[Idx1].SDList[0]);
                ShapeList[Idx1].bNoCut = false;
                ShapeList[Idx1].SDList.Clear();
                ShapeList[Idx1].SDList.Add(LP);
                ShapeList[Idx1].SDList.Add(LP1);

            }
            else
            {
                List<PointF> LP = new List<PointF>(ShapeList[Idx2].SDList[0]);
                ShapeList[Idx1].bNoCut = false;
                ShapeList[Idx1].SDList.Add(LP);
            }
            ShapeList.RemoveAt(Idx2);
        }

        private void ShapeSkeleton(clsSkeleton sk)
        {
            // Runs three steps in order for each shape: GetSKInterLine picks the skeleton lines
            // and junction break points, AddSKData chains those lines into SKData, and
            // RefineSKData fits SKData's ends to the outline.
            for (int i = 0; i < ShapeList.Count; i++)
            {
                clsShapeData shapeData = ShapeList[i];

                GetSKInterLine(sk, shapeData);

                AddSKData(sk, shapeData);

                RefineSKData(shapeData);
            }
        }



        private void GetSKInterLine(clsSkeleton sk, clsShapeData ShapeData)
        {
            // Collects into SKLines the skeleton lines that belong to a shape. For each junction
            // it also records in SKInter the two points where the junction circle cuts the shape's
            // skeleton. bFalg notes whether any junction produced such a point.
            bool bFalg = false;
            bool bFlag;
            int iShapeID = 0;
            int i, j, k;

            if (CutDataList.Count > 0)
            {
                // 한 자획에서 접점을 여러개 가지고 있을 경우가 있으므로 한꺼번에 처리함.
                // A1-> 1ab08 Fu(8692).png 사료에서 경계점은 1개,  A2->c3750   Phi(20781).png 에서는 5개.
                for (i = 0; i < ApartDataList.Count; i++)
                {
                    PointF WPt = new PointF(0, 0);
                    List<PointF> SKInterPtList = new List<PointF>();
                    List<int> SKLineIdxList = new List<int>();
                    List<bool> SKInterOkList = new List<bool>();

                    for (j = 0; j < sk.LinesList.Count; j++)
                    {
                        List<PointF> LinesList = sk.LinesList[j];
                        // A line belongs to the shape if one of its points lies strictly inside a
                        // contour (result 1, not on the outline). Failing that, it belongs if one
                        // of its segments crosses a contour edge. iShapeID records the contour
                        // found.
                        bFlag = false;
                        for (k = 0; k < LinesList.Count; k++)
                        {
                            int iRet = 0, m;
                            for (m = 0; m < ShapeData.SDList.Count; m++)
                            {
                                iRet = IsPointInsideShape(LinesList[k], ShapeData.SDList[m]);
                                if (iRet == 1)
                                {
                                    bFlag = true;
                                    iShapeID = m;
                                    break;
                                }
                            }
                            if (bFlag == true) break;
                        }
                        if (bFlag == false)
                        {
                            for (k = 0; k < ShapeData.SDList.Count; k++)
                            {
                                if (IsSKLinesCrossShape(LinesList, ShapeData.SDList[k]))
                                {
                                    bFlag = true;
                                    iShapeID = k;
                                    break;
                                }
                            }
                        }

                        if (bFlag == true)
                        {
                            List<PointF> SKBreakPtList = new List<PointF>();
                            // IsAvailableSKLine can insert the circle crossing into the skeleton
                            // line itself, so sk.LinesList changes here, and later shapes see the
                            // extra point.
                            if (IsAvailableSKLine(ShapeData.SDList[iShapeID], LinesList, i, ref SKBreakPtList))
                            {
                                bool bIsExist;

                                bFalg = true;
                                bIsExist = true;

                                // A line enters SKLines once, with bUsed -1. Every break point
                                // found on it is collected together with the line index and a kept
                                // flag.
                                for (k = 0; k < ShapeData.SKLines.Count; k++)
                                {
                                    if (ShapeData.SKLines[k].SKLineIdx == j)
                                    {
                                        bIsExist = false;
                                        break;
                                    }
                                }
                                if (bIsExist == true)
                                {
                                    clsSKLine sData;

                                    sData = new clsSKLine();
                                    sData.SKLineIdx = j;
                                    sData.bUsed = -1;
                                    ShapeData.SKLines.Add(sData);
                                }

                                for (k = 0; k < SKBreakPtList.Count; k++)
                                {
                                    SKInterPtList.Add(SKBreakPtList[k]);
                                    SKLineIdxList.Add(j);
                                    SKInterOkList.Add(true);
                                }
                            }
                        }
                    }
                    // With two or more break points for this junction, GetSKInterPoints reduces
                    // them to two. The first and last entries still flagged become idx1 and idx2.
                    if (SKInterPtList.Count > 1)
                    {
                        if (GetSKInterPoints(i, SKInterPtList, SKInterOkList))
                        {
                            int idx1 = -1, idx2 = -1;

                            for (j = 0; j < SKLineIdxList.Count; j++)
                            {
                                if (SKInterOkList[j] == true)
                                {
                                    if (idx1 == -1)
                                        idx1 = j;
                                    else
                                        idx2 = j;
                                }
                            }

                            // Lines of the two kept break points get bUsed 0, which AddSKData's
                            // chaining accepts. Lines of dropped break points that are still at -1
                            // get 1, which it skips. Lines left at -1 are only considered as the
                            // starting line, never chained.
                            for (j = 0; j < SKLineIdxList.Count; j++)
                            {
                                for (k = 0; k < ShapeData.SKLines.Count; k++)
                                {
                                    if (j != idx1 && j != idx2)
                                    {
                                        if (ShapeData.SKLines[k].SKLineIdx == SKLineIdxList[j])
                                        {
                                            if (ShapeData.SKLines[k].bUsed == -1)
                                            {
                                                ShapeData.SKLines[k].bUsed = 1;
                                                break;
                                            }
                                        }
                                        continue;
                                    }

                                    if (ShapeData.SKLines[k].SKLineIdx == SKLineIdxList[j])
                                    {
                                        ShapeData.SKLines[k].bUsed = 0;
                                        break;
                                    }
                                }
                            }

                            // The junction centre with its two break points and their lines lets
                            // IsBreakPoint mark where the shape's skeleton must stop.
                            clsSKInterData skIData = new clsSKInterData();
                            skIData.SkIntersecPt = ApartDataList[i].SkIntersecPt;
                            skIData.InterPt1 = SKInterPtList[idx1];
                            skIData.SKLineIdx1 = SKLineIdxList[idx1];
                            skIData.InterPt2 = SKInterPtList[idx2];
                            skIData.SKLineIdx2 = SKLineIdxList[idx2];
                            ShapeData.SKInter.Add(skIData);
                        }
                    }
                }

                // 경계점이 찾지 못한 선이 있으면...
                if (bFalg == false)
                {
                    // No junction gave a break point. Every skeleton line with a point strictly
                    // inside the first contour, or inside the second when the shape has exactly
                    // two, joins SKLines, and the method returns.
                    for (i = 0; i < sk.LinesList.Count; i++)
                    {
                        List<PointF> LinesList = sk.LinesList[i];
                        for (j = 0; j < LinesList.Count; j++)
                        {
                            if (IsPointInsideShape(LinesList[j], ShapeData.SDList[0]) == 1)
                            {
                                bool bIsExist = true;
                                for (k = 0; k < ShapeData.SKLines.Count; k++)
                                {
                                    if (ShapeData.SKLines[k].SKLineIdx == i)
                                    {
                                        bIsExist = false;
                                        break;
                                    }
                                }
                                if (bIsExist == true)
                                {
                                    clsSKLine sData;

                                    sData = new clsSKLine();
                                    sData.SKLineIdx = i;
                                    sData.bUsed = -1;
                                    ShapeData.SKLines.Add(sData);
                                }
                            }
                            else if (ShapeData.SDList.Count == 2)
                            {
                                if (IsPointInsideShape(LinesList[j], ShapeData.SDList[1]) == 1)
                                {
                                    bool bIsExist = true;
                                    for (k = 0; k < ShapeData.SKLines.Count; k++)
                                    {
                                        if (ShapeData.SKLines[k].SKLineIdx == i)
                                        {
                                            bIsExist = false;
                                            break;
                                        }
                                    }
                                    if (bIsExist == true)
                                    {
                                        clsSKLine sData;

                                        sData = new clsSKLine();
                                        sData.SKLineIdx = i;
                                        sData.bUsed = -1;
                                        ShapeData.SKLines.Add(sData);
                                    }
                                }
                            }
                        }
                    }
                    return;
                }
            }
            // 경계점이 하나도 안들어간 자획에 대하여...
            else
            {
                // With no cuts at all, lines are collected the same way, without break points.
                for (i = 0; i < sk.LinesList.Count; i++)
                {
                    List<PointF> LinesList = sk.LinesList[i];
                    for (j = 0; j < LinesList.Count; j++)
                    {
                        if (IsPointInsideShape(LinesList[j], ShapeData.SDList[0]) == 1)
                        {
                            bool bIsExist = true;
                            for (k = 0; k < ShapeData.SKLines.Count; k++)
                            {
                                if (ShapeData.SKLines[k].SKLineIdx == i)
                                {
                                    bIsExist = false;
                                    break;
                                }
                            }
                            if (bIsExist == true)
                            {
                                clsSKLine sData;

                                sData = new clsSKLine();
                                sData.SKLineIdx = i;
                                sData.bUsed = -1;
                                ShapeData.SKLines.Add(sData);
                            }
                        }
                        else if (ShapeData.SDList.Count == 2)
                        {
                            if (IsPointInsideShape(LinesList[j], ShapeData.SDList[1]) == 1)
                            {
                                bool bIsExist = true;
                                for (k = 0; k < ShapeData.SKLines.Count; k++)
                                {
                                    if (ShapeData.SKLines[k].SKLineIdx == i)
                                    {
                                        bIsExist = false;
                                        break;
                                    }
                                }
                                if (bIsExist == true)
                                {
                                    clsSKLine sData;

                                    sData = new clsSKLine();
                                    sData.SKLineIdx = i;
                                    sData.bUsed = -1;
                                    ShapeData.SKLines.Add(sData);
                                }
                            }
                        }
                    }
                }
            }
        }


        // 스켈레톤선이 자획외부와 교차되는 것은 제외한다.
        private bool GetSKInterPoints(int APDataIdx, List<PointF> SKInterPtList, List<bool> SKInterOkList)
        {
            // Reduces a junction's break points to two by clearing entries in SKInterOkList, and
            // returns true when a pair remains. Exactly two points are accepted unchanged.
            PointF ep1 = new PointF(0, 0);
            PointF ep2 = new PointF(0, 0);
            PointF ip = new PointF(0, 0);
            float minDistance = 9999;
            int selIdx1 = -1, selIdx2 = -1;

            if (SKInterPtList.Count == 2) return true;

            if (SKInterPtList.Count > 2)
            {
                PointF startPt1 = new PointF(0, 0);
                PointF endPt1 = new PointF(0, 0);
                PointF startPt2 = new PointF(0, 0);
                PointF endPt2 = new PointF(0, 0);
                PointF apartSKIntPt = new PointF(0, 0);
                int cnt = 0;

                // The first two cuts whose APDataIdx matches are copied. For a junction with a
                // single cut, the second slot keeps its initial (0,0) points.
                for (int j = 0; j < CutDataList.Count; j++)
                {
                    if (CutDataList[j].APDataIdx == APDataIdx)
                    {
                        apartSKIntPt = ApartDataList[APDataIdx].SkIntersecPt;
                        if (startPt1.Equals(new PointF(0, 0)))
                        {
                            startPt1 = CutDataList[j].P1;
                            endPt1 = CutDataList[j].P2;
                        }
                        else
                        {
                            startPt2 = CutDataList[j].P1;
                            endPt2 = CutDataList[j].P2;
                            break;
                        }
                    }
                }

                cnt = 0;
                // A break point is dropped when the segment from it to the junction centre crosses
                // one of the cuts (result 0). If exactly two survive, they are the answer.
                for (int j = 0; j < SKInterPtList.Count; j++)
                {
                    if (GeoMath.LinesIntersection(SKInterPtList[j], apartSKIntPt, startPt1, endPt1, ref ip) == 0)
                    {
                        SKInterOkList[j] = false;
                    }
                    else if (GeoMath.LinesIntersection(SKInterPtList[j], apartSKIntPt, startPt2, endPt2, ref ip) == 0)
                    {
                        SKInterOkList[j] = false;
                    }
                    else
                    {
                        cnt++;
                    }
                }

                // 숨겨진 자획에서 2개가 된 경우, 나머지를 건너뜀.
                if (cnt == 2)
                {
                    return true;
                }

                // Otherwise the pair kept is the one whose chord meets the cut line(s) off the cut
                // segment (results 1 or 3) and passes closest to the crossing centre.
                for (int i = 0; i < SKInterPtList.Count; i++)
                {
                    int iRet;

                    if (SKInterOkList[i])
                    {
                        ep1 = SKInterPtList[i];
                        for (int j = i + 1; j < SKInterPtList.Count; j++)
                        {
                            bool bRet = false;
                            if (!SKInterOkList[j]) continue;
                            ep2 = SKInterPtList[j];
                            iRet = GeoMath.LinesIntersection(ep1, ep2, startPt1, endPt1, ref ip);
                            if (iRet == 1 || iRet == 3)
                            {
                                bRet = true;
                                if (!startPt2.Equals(new PointF(0, 0)))
                                {
                                    bRet = false;
                                    iRet = GeoMath.LinesIntersection(ep1, ep2, startPt2, endPt2, ref ip);
                                    if (iRet == 1 || iRet == 3)
                                    {
                                        bRet = true;
                                    }
                                }
                            }

                            if (bRet == true)
                            {
                                float tempDist = GeoMath.PointToLineDistance(apartSKIntPt, ep1, ep2);
                                if (minDistance > tempDist)
                                {
                                    selIdx1 = i;
                                    selIdx2 = j;
                                    minDistance = tempDist;
                                }
                            }
                        }
                    }
                }

            }

            // Every entry other than the selected pair is cleared. When no pair qualified, the
            // flags keep only the cut-test results and false is returned.
            if (selIdx1 != -1 && selIdx2 != -1)
            {
                for (int i = 0; i < SKInterPtList.Count; i++)
                {
                    if (i != selIdx1 && i != selIdx2)
                    {
                        SKInterOkList[i] = false;
                    }
                }
                return true;
            }

            return false;
        }

        private void AddSKData(clsSkeleton sk, clsShapeData ShapeData)
        {
            // Builds SKData, the shape's skeleton as one ordered point list. It picks a start line
            // with a free end, copies it from that end, chains lines whose end meets the current
            // end, stops at junction break points, and orients the result. Lists taken from
            // sk.LinesList are the skeleton's own lists, so every Reverse here reverses the shared
            // line.
            int k;
            int idx = 0;
            bool bStart = false;
            bool bEnd = false;
            PointF lineStartPt = new PointF(0, 0);
            PointF lineEndPt = new PointF(0, 0);
            PointF SKCenterPt;
            PointF startPt = new PointF(0, 0);
            PointF endPt = new PointF(0, 0);
            

            if (ShapeData.SKLines.Count > 0)
            {
                // 스켈레톤에서 시작점. 자획의 스켈레톤 라인중 한쪽 스켈레톤에만 경계점이 없는 스켈레톤.
                for (int i = 0; i < ShapeData.SKLines.Count; i++)
                {
                    int lineID = ShapeData.SKLines[i].SKLineIdx;
                    List<PointF> skLP = sk.LinesList[lineID];
                    startPt = skLP[0];
                    endPt = skLP[skLP.Count - 1];

                    // A closed line is a loop through a junction. It becomes the start only when
                    // the direction to its third point lines up with that junction's cut better
                    // (larger |cos|) than the direction to its third-last point; it is then
                    // reversed. Loops whose start is no junction with a cut are skipped.
                    if (startPt.Equals(endPt))
                    {
                        bEnd = true;
                        int aPDID = -1;
                        for (k = 0; k < CutDataList.Count; k++)
                        {
                            if (startPt.Equals(ApartDataList[CutDataList[k].APDataIdx].SkIntersecPt))
                            {
                                aPDID = k;
                                break;
                            }
                        }
                        if (aPDID < 0) continue; // error    32308: 5d4cc. 19025.png.

                        // 스켈레톤의 가장 긴 선분을 진행방향으로 한다. 이 부분 번호 84016에서 문제 발생됨.
                        PointF p1, p2;
                        p1 = CutDataList[aPDID].P1;
                        p2 = CutDataList[aPDID].P2;
                        endPt = skLP[2];
                        double dDist1 = Math.Abs(GeoMath.VectorsCos(startPt, endPt, p1, p2));
                        endPt = skLP[skLP.Count - 3];
                        double dDist2 = Math.Abs(GeoMath.VectorsCos(startPt, endPt, p1, p2));
                        if (dDist1 > dDist2)
                        {
                            bEnd = false;
                            idx = i;
                            break;
                        }
                        continue;
                    }
                    else
                    {
                        // Compares an open line with the shape's other lines: bStart and bEnd note
                        // whether its start or end touches another line's end. The first line with
                        // a free end becomes the start.
                        bStart = false;
                        bEnd = false;
                        for (int j = 0; j < ShapeData.SKLines.Count; j++)
                        {
                            if (j != i)
                            {
                                List<PointF> tLP = sk.LinesList[ShapeData.SKLines[j].SKLineIdx];
                                bool bStart1 = false;
                                bool bEnd1 = false;

                                if (startPt.Equals(tLP[0]))
                                    bStart1 = true;
                                else if (startPt.Equals(tLP[tLP.Count - 1]))
                                    bStart1 = true;
                                if (endPt.Equals(tLP[0]))
                                    bEnd1 = true;
                                else if (endPt.Equals(tLP[tLP.Count - 1]))
                                    bEnd1 = true;
                                // When one other line touches both ends, the line's points are
                                // checked for break points. A break point closer to its start than
                                // to its end clears bEnd and ends the comparison, so this line is
                                // chosen and reversed.
                                if (bStart1 && bEnd1)
                                {
                                    bool bBreakFlag = false;
                                    // 번지점이 있을 경우 번지점으로 이어지는 라인 중 짧은 것.   사례  b293a. 5883.
                                    // startPt가 tLP[0] 또는 tLP[tLP.Count - 1]에 있으니 번지점이 있으면 체크 되어짐.
                                    for (k = 0; k < skLP.Count; k++)
                                    {
                                        bBreakFlag = IsBreakPoint(ShapeData, lineID, skLP[k], out SKCenterPt);
                                        if (bBreakFlag)
                                        {
                                            float dist1 = GeoMath.PointsDistance(skLP[k], startPt);
                                            if (GeoMath.PointsDistance(skLP[k], endPt) > dist1)
                                            {
                                                bEnd = false;
                                                break;
                                            }
                                        }
                                    }
                                    if (bBreakFlag)
                                    {
                                        break;
                                    }
                                }
                                if (bStart1)
                                {
                                    bStart = bStart1;
                                }
                                if (bEnd1)
                                {
                                    bEnd = bEnd1;
                                }
                            }
                        }
                        if (bStart == false || bEnd == false)
                        {
                            idx = i;
                            break;
                        }
                    }
                }

                // If the start line's end is free, it is reversed so copying begins at the free
                // end. Chaining continues from the copied line's last point.
                int Id1 = ShapeData.SKLines[idx].SKLineIdx;
                List<PointF> LPoints1 = sk.LinesList[Id1];
                if (bEnd == false)
                {
                    LPoints1.Reverse();
                }

                bool bflag1 = false;
                bool bflag2 = false;
                float tempSKRadius = 0;
                bEnd = false;
                // 리뉴얼후 3-2-2 에서 중간 경계점이 없어짐. 추가됨.
                while (true)
                {
                    // When the first point is a junction centre with a cut, points within that
                    // junction's radius are still close to it. In single-contour shapes, a break
                    // point of that same junction met there sets bflag2 and is passed over, and
                    // any other break point ends the copy with bBreak set. With bflag2 set and no
                    // end found, the line is reversed and copied again.
                    endPt = LPoints1[0];
                    bflag1 = true;
                    for (k = 0; k < CutDataList.Count; k++)
                    {
                        if (endPt.Equals(ApartDataList[CutDataList[k].APDataIdx].SkIntersecPt))
                        {
                            tempSKRadius = ApartDataList[CutDataList[k].APDataIdx].Radius;
                            bflag1 = false;
                            break;
                        }
                    }
                    for (int j = 0; j < LPoints1.Count; j++)
                    {
                        clsSKData sdata = new clsSKData();

                        sdata.Pt = LPoints1[j];
                        if (ShapeData.SDList.Count == 1)
                        {
                            if (bflag1 == false && GeoMath.PointsDistance(LPoints1[j], endPt) > tempSKRadius)
                            {
                                bflag1 = true;
                            }

                            if (IsBreakPoint(ShapeData, Id1, LPoints1[j], out SKCenterPt) == true)
                            {
                                if (bflag1 == false && SKCenterPt.Equals(endPt))
                                {
                                    bflag2 = true;
                                    bflag1 = true;
                                }
                                else
                                {
                                    bEnd = true;
                                    sdata.bBreak = true;
                                    ShapeData.SKData.Add(sdata);
                                    break;
                                }
                            }
                        }
                        sdata.bBreak = false;
                        ShapeData.SKData.Add(sdata);
                    }
                    if (bflag2 == false || bEnd == true) break;

                    LPoints1.Reverse();
                    ShapeData.SKData.Clear();
                    bflag2 = false;
                }
                // bUsed 1 keeps the start line out of the chaining below.
                ShapeData.SKLines[idx].bUsed = 1;

                endPt = LPoints1[LPoints1.Count - 1];
                bflag1 = true;

                // 이웃에 있는 스켈레톤을 찾아서 추가함.
                while (bflag1)
                {
                    bflag1 = false;

                    for (int j = 0; j < ShapeData.SKLines.Count; j++)
                    {
                        if (ShapeData.SKLines[j].bUsed == 0)
                        {
                            Id1 = ShapeData.SKLines[j].SKLineIdx;
                            LPoints1 = sk.LinesList[Id1];
                            lineStartPt = LPoints1[0];
                            lineEndPt = LPoints1[LPoints1.Count - 1];

                            // A loop through a junction is reversed when the direction to its
                            // third-last point lines up better with the junction's cut than the
                            // direction to its third point.
                            if (lineStartPt.Equals(lineEndPt))
                            {
                                int aPDID = -1;
                                for (k = 0; k < CutDataList.Count; k++)
                                {
                                    if (lineStartPt.Equals(ApartDataList[CutDataList[k].APDataIdx].SkIntersecPt))
                                    {
                                        aPDID = k;
                                        break;
                                    }
                                }
                                if (aPDID >= 0)
                                {
                                    PointF p1, p2;
                                    p1 = CutDataList[aPDID].P1;
                                    p2 = CutDataList[aPDID].P2;
                                    lineEndPt = LPoints1[2];
                                    double dDist1 = Math.Abs(GeoMath.VectorsCos(lineStartPt, lineEndPt, p1, p2));
                                    lineEndPt = LPoints1[LPoints1.Count - 3];
                                    double dDist2 = Math.Abs(GeoMath.VectorsCos(lineStartPt, lineEndPt, p1, p2));
                                    if (dDist1 < dDist2)
                                    {
                                        LPoints1.Reverse();
                                    }
                                }
                            }

                            bStart = false;

                            if (endPt.Equals(LPoints1[0]))
                            {
                                bStart = true;
                            }
                            else if (endPt.Equals(LPoints1[LPoints1.Count - 1]))
                            {
                                bStart = true;
                                LPoints1.Reverse();
                            }
                            if (bStart == true)
                            {
                                for (k = 0; k < LPoints1.Count; k++)
                                {
                                    clsSKData SKData = new clsSKData();
                                    SKData.Pt = LPoints1[k];
                                    if (ShapeData.SDList.Count == 1)
                                    {
                                        if (IsBreakPoint(ShapeData, Id1, LPoints1[k], out SKCenterPt) == true)
                                        {
                                            if (bEnd == true)
                                            {
                                                bEnd = false;
                                            }
                                            else
                                            {
                                                SKData.bBreak = true;
                                                ShapeData.SKData.Add(SKData);
                                                bEnd = true;
                                                break;
                                            }
                                        }
                                        if (bEnd == false && k > 0)
                                        {
                                            SKData.bBreak = false;
                                            ShapeData.SKData.Add(SKData);
                                        }
                                    }
                                    else
                                    {
                                        SKData.bBreak = false;
                                        ShapeData.SKData.Add(SKData);
                                    }
                                }
                                ShapeData.SKLines[j].bUsed = 1;
                                endPt = LPoints1[LPoints1.Count - 1];
                                bflag1 = true;
                                break;
                            }
                        }
                    }
                }

                startPt = ShapeData.SKData[0].Pt;
                endPt = ShapeData.SKData[ShapeData.SKData.Count-1].Pt;

                // 스켈레톤과 X 축이 이루는 각이 30 미만이면 X 방향으로, 아니면 Y 방향으로 스켈레톤 방향을 맞춘다.
                double skAngle = 90;
                bool bDirChange = false;
                // A closed result is oriented by its second and second-last points and reversed
                // when the second one has the smaller Y.
                if (startPt.Equals(endPt))
                {
                    startPt = ShapeData.SKData[1].Pt;
                    endPt = ShapeData.SKData[ShapeData.SKData.Count-2].Pt;
                    if (startPt.Y < endPt.Y)
                    {
                        bDirChange = true;
                    }
                }
                else
                {
                    // skAngle stays 90 for a vertical chord, which avoids dividing by zero.
                    // Example: start (10,50), end (100,40) gives atan(10/90), about 6.3 degrees,
                    // already running left to right. Start (50,100), end (40,10) gives about 83.7
                    // degrees with start.Y greater, so SKData is reversed to run from Y 10 to 100.
                    if (!startPt.X.Equals(endPt.X))
                    {
                        skAngle = Math.Atan((startPt.Y - endPt.Y) / (startPt.X - endPt.X)) * (180 / Math.PI);
                    }

                    if (Math.Abs(skAngle) < 30)
                    {
                        if (startPt.X > endPt.X)
                        {
                            bDirChange = true;
                        }
                    }
                    else
                    {
                        if (startPt.Y > endPt.Y)
                        {
                            bDirChange = true;
                        }
                    }
                }

                if (bDirChange == true)
                {
                    ShapeData.SKData.Reverse();
                }
            }
            else
            {
                // Without skeleton lines, two points are placed at the box's horizontal centre,
                // one unit inside its top and bottom, both flagged as breaks. Example: Left 10,
                // Right 30, Top 5 and Bottom 45 give (20,6) and (20,44).
                float xCenter = (ShapeData.Left + ShapeData.Right) / 2f;
                float yCenter = ShapeData.Top + 1;
                clsSKData sData = new clsSKData();
                sData.Pt = new PointF(xCenter, yCenter);
                sData.bBreak = true;
                ShapeData.SKData.Add(sData);

                sData = new clsSKData();
                yCenter = ShapeData.Bottom - 1;
                sData.Pt = new PointF(xCenter, yCenter);
                sData.bBreak = true;
                ShapeData.SKData.Add(sData);
            }
        }

        public void RefineSKData(clsShapeData ShapeData)
        {
            // Fits both ends of SKData to the shape's first contour. An end inside or on the
            // outline is cut at its junction's cut when CheckCutDataIntersec finds one, and
            // otherwise extended outward to the outline. An end outside is trimmed back to where
            // the skeleton crosses the outline.
            PointF nextPod = new PointF(0, 0);
            PointF nextPod1 = new PointF(0, 0);
            int idx1 = -1, idx2 = -1;


            ///////////////////////////////////////////////////////////////////////////////////
            // 경계점이 시작점에 속하면 시작점으로 교차점을 찾는다.
            ///////////////////////////////////////////////////////////////////////////////////
            nextPod = ShapeData.SKData[0].Pt;
            // The tail point is read before the head is edited, so head removals and inserts do
            // not change the point the tail step starts from.
            nextPod1 = ShapeData.SKData[ShapeData.SKData.Count - 1].Pt;
            int iRet = IsPointInsideShape(nextPod, ShapeData.SDList[0]);
            if (iRet != -1)  // 스켈레톤과 APData가 교차할 경우.
            {
                bool bFind = false;
                for (int i = 0; i < ApartDataList.Count; i++)
                {
                    if (nextPod.Equals(ApartDataList[i].SkIntersecPt))
                    {
                        int iRet1 = CheckCutDataIntersec(i, ShapeData, true, out idx1, out idx2);
                        
                        if (iRet1 != -1)
                        {
                            CutSKData(ShapeData, nextPod, true, idx1, idx2);
                            bFind = true;
                        }
                        break;
                    }
                }
                if (bFind == false)
                {
                    ExtentSKData(ShapeData, nextPod, true);
                }
            }
            else if (iRet == -1)
            {
                CutSKData(ShapeData, nextPod, true, -1, -1);
            }

            ///////////////////////////////////////////////////////////////////////////////////
            // 경계점이 끝점에 속하면 끝점으로 교차점을 찾는다.
            ///////////////////////////////////////////////////////////////////////////////////
            iRet = IsPointInsideShape(nextPod1, ShapeData.SDList[0]);
            if (iRet != -1)  // 스켈레톤과 APData가 교차할 경우.
            {
                bool bFind = false;
                for (int i = 0; i < ApartDataList.Count; i++)
                {
                    if (nextPod1.Equals(ApartDataList[i].SkIntersecPt))
                    {
                        int iRet1 = CheckCutDataIntersec(i, ShapeData, false, out idx1, out idx2);

                        if (iRet1 != -1)
                        {
                            CutSKData(ShapeData, nextPod1, false, idx1, idx2);
                            bFind = true;
                        }
                        break;
                    }
                }
                if (bFind == false)
                {
                    ExtentSKData(ShapeData, nextPod1, false);
                }
            }
            else if (iRet == -1)
            {
                CutSKData(ShapeData, nextPod1, false, -1, -1);
            }

            ShapeData.SKLPPointsMatching();
        }


        // 경계점에 속한 경계선이 자획 외곽선에 두 번 나타나면 그 외곽선 인덱스를 구한다.
        // 같은 경계점의 다른 경계선이 스켈레톤과 먼저 교차하면 그 경계선으로 바꾼다.
        private int CheckCutDataIntersec(int APDataIdx, clsShapeData ShapeData, bool bIsHead, out int Idx1, out int Idx2)
        {
            // Looks among this junction's cuts for one whose segment occurs twice as an edge of
            // the first contour, in either direction. Idx1 and Idx2 receive the two edge
            // positions, and the cut index is returned, or -1.
            PointF SP1 = new PointF(0, 0);
            PointF SP2 = new PointF(0, 0);
            PointF EP1 = new PointF(0, 0);
            PointF EP2 = new PointF(0, 0);
            int Jdx1 = -1;
            int Jdx2 = -1;
            int Idx3 = -1;
            Idx1 = -1;
            Idx2 = -1;

            int i, j;
            List<PointF> pList = ShapeData.SDList[0];

            for (i = 0; i < CutDataList.Count; i++)
            {
                int kk = 0;
                if (CutDataList[i].APDataIdx == APDataIdx)
                {
                    SP1 = CutDataList[i].P1;
                    SP2 = CutDataList[i].P2;
                    // Edges run from pList[j] to pList[j+1] with j below Count-1, so the closing
                    // edge is not tested, and each recorded index plus one is a valid position for
                    // CutSKData.
                    for (j = 0; j < pList.Count - 1; j++)
                    {
                        if (pList[j].Equals(SP1) && pList[j + 1].Equals(SP2) ||
                            pList[j].Equals(SP2) && pList[j + 1].Equals(SP1))
                        {
                            kk++;
                            if (kk == 1)
                                Idx1 = j;
                            else
                                Idx2 = j;
                        }
                        if (kk > 1) break;
                    }
                    if (kk > 1)
                    {
                        Idx3 = i;
                        break;
                    }
                }
            }

            // If a later cut of the same junction also occurs twice, the skeleton decides between
            // the two. Walking its segments from the head, or back from the tail, a crossing of
            // the second cut switches the result to it, and a crossing of the first cut returns
            // whatever is selected at that moment. If neither is crossed, the last selection is
            // returned.
            if (Idx3 != -1)
            {
                // 같은 경계점의 다른 경계선을 찾는다.
                for (i = Idx3 + 1; i < CutDataList.Count; i++)
                {
                    int kk = 0;
                    if (CutDataList[i].APDataIdx == APDataIdx)
                    {
                        EP1 = CutDataList[i].P1;
                        EP2 = CutDataList[i].P2;
                        for (j = 0; j < pList.Count - 1; j++)
                        {
                            if (pList[j].Equals(EP1) && pList[j + 1].Equals(EP2) ||
                                pList[j].Equals(EP2) && pList[j + 1].Equals(EP1))
                            {
                                kk++;
                                if (kk == 1)
                                    Jdx1 = j;
                                else
                                    Jdx2 = j;
                            }
                            if (kk > 1) break;
                        }
                    }

                    if (kk > 1)
                    {
                        PointF skPt1 = new PointF(0, 0);
                        PointF skPt2 = new PointF(0, 0);
                        PointF interPt = new PointF(0, 0);

                        if (bIsHead == true)
                        {
                            skPt1 = ShapeData.SKData[0].Pt;
                            for (j = 1; j < ShapeData.SKData.Count; j++)
                            {
                                skPt2 = ShapeData.SKData[j].Pt;
                                if (GeoMath.LinesIntersection(skPt1, skPt2, SP1, SP2, ref interPt) == 0)
                                {
                                    return Idx3;
                                }
                                if (GeoMath.LinesIntersection(skPt1, skPt2, EP1, EP2, ref interPt) == 0)
                                {
                                    Idx1 = Jdx1;
                                    Idx2 = Jdx2;
                                    Idx3 = i;
                                }
                                skPt1 = skPt2;
                            }
                        }
                        else
                        {
                            skPt1 = ShapeData.SKData[ShapeData.SKData.Count - 1].Pt;
                            for (j = ShapeData.SKData.Count - 2; j >= 0; j--)
                            {
                                skPt2 = ShapeData.SKData[j].Pt;
                                if (GeoMath.LinesIntersection(skPt1, skPt2, SP1, SP2, ref interPt) == 0)
                                {
                                    return Idx3;
                                }
                                if (GeoMath.LinesIntersection(skPt1, skPt2, EP1, EP2, ref interPt) == 0)
                                {
                                    Idx1 = Jdx1;
                                    Idx2 = Jdx2;
                                    Idx3 = i;
                                }
                                skPt1 = skPt2;
                            }
                        }
                        return Idx3;
                    }
                }
            }
            return Idx3;
        }

        // 교차하는 APData가 없을 경우, 경계점을 연장함.
        private void ExtentSKData(clsShapeData ShapeData, PointF Pt, bool bIsHead)
        {
            // Extends a skeleton end that stops short of the outline. The line from the first
            // point more than 2 units away, through the end, is prolonged until it meets the first
            // contour. The meeting point becomes the new end, and the edge it lies on is stored as
            // the head or tail edge with its indexes.
            PointF SP1 = new PointF(0, 0);
            PointF SP2 = new PointF(0, 0);
            PointF EP1 = new PointF(0, 0);
            PointF EP2 = new PointF(0, 0);
            PointF tempP1 = new PointF(0, 0);
            int Idx1, Idx2;
            List<PointF> pList = ShapeData.SDList[0];

            if (bIsHead == true)
            {
                // If no point lies more than 2 away, SP2 ends as the last point checked.
                for (int i = 1; i < ShapeData.SKData.Count; i++)
                {
                    SP2 = ShapeData.SKData[i].Pt;
                    if (GeoMath.PointsDistance(Pt, SP2) > 2)
                    {
                        break;
                    }
                }
                int ret;
                // ret is where a new vertex on the hit edge would be inserted: the edge's end
                // index, or 0 for the closing edge, which is appended instead.
                ret = GetIntersecPoint(Pt, SP2, pList, out EP1, out SP1, out tempP1, out Idx1, out Idx2);
                if (ret >= 0)
                {
                    float ff1, ff2;

                    if (!EP1.Equals(Pt))
                    {
                        clsSKData sdata = new clsSKData();
                        sdata.Pt = EP1;
                        // 리뉴얼후 3-2-2 에서 중간 경계점이 없어짐. 추가됨.
                        sdata.bBreak = false;
                        ShapeData.SKData.Insert(0, sdata);
                    }

                    ff1 = GeoMath.PointsDistance(EP1, SP1);
                    ff2 = GeoMath.PointsDistance(EP1, tempP1);
                    // The hit point becomes an outline vertex only when it sits near one end of
                    // its edge. A ratio above 8 or below 1/8 means the nearer end is under a ninth
                    // of the edge length away. Example: ff1 2 and ff2 20 give 10, so the point is
                    // inserted and the stored edge narrows to SP1 to EP1. With ff1 8 and ff2 12,
                    // nothing is inserted.
                    if (ff2 / ff1 > 8 || ff2 / ff1 < 1 / 8f) // 절단하는 점이 스켈레톤에 이격돼 있으면 안됨.
                    {
                        if (ret == 0)
                        {
                            pList.Add(EP1);
                            Idx2 = pList.Count - 1;
                        }
                        else
                        {
                            // Inserting at ret shifts later outline points, so the tail's stored
                            // indexes at or after ret rise by one to keep naming the same
                            // vertices.
                            pList.Insert(ret, EP1);
                            if (ShapeData.TailSKLPidx1 >= ret)
                                ShapeData.TailSKLPidx1++;
                            if (ShapeData.TailSKLPidx2 >= ret)
                                ShapeData.TailSKLPidx2++;
                        }
                        if (ff2 > ff1)
                        {
                            tempP1 = EP1;
                        }
                        else
                        {
                            SP1 = EP1;
                            Idx1 = Idx2;
                            // After the insert, Idx2 names the new vertex, so the narrowed edge
                            // runs from it to the next vertex, wrapping at the end.
                            Idx2 = (Idx2 + 1) % pList.Count;
                        }
                    }

                    ShapeData.HeadSKLP1 = SP1;
                    ShapeData.HeadSKLP2 = tempP1;
                    ShapeData.HeadSKLPidx1 = Idx1;
                    ShapeData.HeadSKLPidx2 = Idx2;
                }
            }
            else
            {
                // Mirror of the head case for the last point: the new end is appended to SKData,
                // and the head's stored indexes are shifted instead.
                for (int i = ShapeData.SKData.Count - 2; i >= 0; i--)
                {
                    SP2 = ShapeData.SKData[i].Pt;
                    if (GeoMath.PointsDistance(Pt, SP2) > 2)
                    {
                        break;
                    }
                }

                int ret;
                ret = GetIntersecPoint(Pt, SP2, pList, out EP2, out SP1, out tempP1, out Idx1, out Idx2);
                if (ret >= 0)
                {
                    float ff1, ff2;

                    if (!EP2.Equals(Pt))
                    {
                        clsSKData sdata = new clsSKData();
                        sdata.Pt = EP2;
                        sdata.bBreak = false;
                        ShapeData.SKData.Add(sdata);
                    }
                    ff1 = GeoMath.PointsDistance(EP2, SP1);
                    ff2 = GeoMath.PointsDistance(EP2, tempP1);
                    if (ff2 / ff1 > 8 || ff2 / ff1 < 1 / 8f)
                    {
                        if (ret == 0)
                        {
                            pList.Add(EP2);
                            Idx2 = pList.Count - 1;
                        }
                        else
                        {
                            pList.Insert(ret, EP2);
                            if (ShapeData.HeadSKLPidx1 >= ret)
                                ShapeData.HeadSKLPidx1++;
                            if (ShapeData.HeadSKLPidx2 >= ret)
                                ShapeData.HeadSKLPidx2++;
                        }
                        if (ff2 > ff1)
                        {
                            tempP1 = EP2;
                        }
                        else
                        {
                            SP1 = EP2;
                            Idx1 = Idx2;
                            Idx2 = (Idx2 + 1) % pList.Count;
                        }
                    }

                    ShapeData.TailSKLP1 = SP1;
                    ShapeData.TailSKLP2 = tempP1;
                    ShapeData.TailSKLPidx1 = Idx1;
                    ShapeData.TailSKLPidx2 = Idx2;
                }
            }

        }

        // 스켈레톤의 시작 또는 끝을 자획 외곽선과 만나는 위치에서 자름.
        private void CutSKData(clsShapeData ShapeData, PointF Pt, bool bIsHead, int Idx1, int Idx2)
        {
            // Shortens a skeleton end back to the outline. With edge positions from
            // CheckCutDataIntersec, the end is cut where the skeleton meets that cut's edge, and
            // the new end is the edge midpoint. With -1, the first outline edge the skeleton
            // crosses is used instead. Points beyond the cut are removed, and the crossing edge is
            // stored as the head or tail edge.
            PointF EP1 = new PointF(0, 0);
            PointF EP2 = new PointF(0, 0);
            PointF SP1 = new PointF(0, 0);
            PointF tempP1 = new PointF(0, 0);
            PointF tempP2 = new PointF(0, 0);
            PointF tempP3 = new PointF(0, 0);
            PointF tempP4 = new PointF(0, 0);
            PointF tempP5;
            double dist1;
            int Idx3 = -1;
            int tIdx1 = 0;
            int tIdx2 = 0;
            int tIdx3 = 0;
            int tIdx4 = 0;
            int ret;
            EP1 = Pt;
            List<PointF> pList = ShapeData.SDList[0];

            if (Idx1 != -1 && Idx2 != -1)
            {
                tIdx1 = Idx1;
                tIdx2 = Idx1 + 1;
                tempP1 = pList[tIdx1];
                tempP2 = pList[tIdx2];
                tIdx3 = Idx2;
                tIdx4 = Idx2 + 1;
                tempP3 = pList[tIdx3];
                tempP4 = pList[tIdx4];

                // When the two recorded edges are the same segment, the one whose end angles with
                // its neighbouring edges add up to less is used. Otherwise the head uses the first
                // occurrence and the tail the second.
                if ((tempP1.Equals(tempP3) && tempP2.Equals(tempP4)) ||
                    (tempP1.Equals(tempP4) && tempP2.Equals(tempP3)))
                {
                    if (tIdx1 > 0)
                    {
                        tempP5 = pList[tIdx1 - 1];
                    }
                    else
                    {
                        tempP5 = pList[pList.Count - 1];
                    }
                    dist1 = Math.Acos(GeoMath.VectorsCos(tempP1, tempP2, tempP1, tempP5)) * (180 / Math.PI);
                    if (tIdx2 < pList.Count - 1)
                    {
                        tempP5 = pList[tIdx2 + 1];
                    }
                    else
                    {
                        tempP5 = pList[0];
                    }
                    dist1 += Math.Acos(GeoMath.VectorsCos(tempP2, tempP1, tempP2, tempP5)) * (180 / Math.PI);

                    if (tIdx3 > 0)
                    {
                        tempP5 = pList[tIdx3 - 1];
                    }
                    else
                    {
                        tempP5 = pList[pList.Count - 1];
                    }
                    double dist2 = Math.Acos(GeoMath.VectorsCos(tempP3, tempP4, tempP3, tempP5)) * (180 / Math.PI);
                    if (tIdx4 < pList.Count - 1)
                    {
                        tempP5 = pList[tIdx4 + 1];
                    }
                    else
                    {
                        tempP5 = pList[0];
                    }
                    if (dist2 + Math.Acos(GeoMath.VectorsCos(tempP4, tempP3, tempP4, tempP5)) * (180 / Math.PI) < dist1)
                    {
                        tempP1 = tempP3;
                        tempP2 = tempP4;
                        tIdx1 = tIdx3;
                        tIdx2 = tIdx4;
                    }
                }
                else if (bIsHead == false)
                {
                    tempP1 = tempP3;
                    tempP2 = tempP4;
                    tIdx1 = tIdx3;
                    tIdx2 = tIdx4;
                }
            }

            if (bIsHead == true)
            {
                for (int i = 1; i < ShapeData.SKData.Count; i++)
                {
                    SP1 = ShapeData.SKData[i].Pt;

                    if (Idx1 != -1 && Idx2 != -1)
                    {
                        // An edge counts as met when the segments cross (0), or when result 1 puts
                        // the crossing on the skeleton segment. The new end is then the edge
                        // midpoint, not the crossing.
                        ret = GeoMath.LinesIntersection(EP1, SP1, tempP1, tempP2, ref EP2);
                        if (ret == 0 || (ret == 1 && GeoMath.IsPointInsideLine(EP2, EP1, SP1)))
                        {
                            EP2.X = (tempP1.X + tempP2.X) / 2f;
                            EP2.Y = (tempP1.Y + tempP2.Y) / 2f;
                            Idx3 = i;
                            break;
                        }
                    }
                    else
                    {
                        // 스켈레톤 선분과 교차하는 자획 외곽선 선분을 찾는다.
                        tempP1 = pList[0];
                        tIdx1 = 0;
                        for (int k = 1; k <= pList.Count; k++)
                        {
                            if (k == pList.Count)
                            {
                                tempP2 = pList[0];
                                tIdx2 = 0;
                            }
                            else
                            {
                                tempP2 = pList[k];
                                tIdx2 = k;
                            }
                            if (GeoMath.LinesIntersection(EP1, SP1, tempP1, tempP2, ref EP2) == 0)
                            {
                                Idx3 = i;
                                break;
                            }
                            tempP1 = tempP2;
                            tIdx1 = tIdx2;
                        }

                        if (Idx3 != -1)
                        {
                            // A crossed edge that is itself a cut ends at its midpoint, and an
                            // edge 10 or longer keeps the exact crossing. A shorter edge that is
                            // not a cut defers to a neighbouring edge that is a cut, checking the
                            // edge before tIdx1 ahead of the one after tIdx2. If neither is a cut,
                            // the short edge and its crossing stay.
                            bool bCutLine = false;
                            for (int k = 0; k < CutDataList.Count; k++)
                            {
                                if (tempP1.Equals(CutDataList[k].P1) && tempP2.Equals(CutDataList[k].P2) ||
                                    tempP1.Equals(CutDataList[k].P2) && tempP2.Equals(CutDataList[k].P1))
                                {
                                    EP2.X = (tempP1.X + tempP2.X) / 2f;
                                    EP2.Y = (tempP1.Y + tempP2.Y) / 2f;
                                    bCutLine = true;
                                    break;
                                }
                            }
                            if (bCutLine || !(GeoMath.PointsDistance(tempP1, tempP2) < 10))
                            {
                                break;
                            }

                            //////////////////////////////////////////////////////////////////////////////
                            // 2개의 밑점이 너무 가까운 위치. 이웃한 선분이 경계선이면 그 선분으로 자른다.
                            //////////////////////////////////////////////////////////////////////////////
                            int i1, i2;
                            if (tIdx1 == 0)
                            {
                                i1 = pList.Count - 1;
                                i2 = tIdx1;
                            }
                            else
                            {
                                i1 = tIdx1 - 1;
                                i2 = tIdx1;
                            }

                            PointF pt1 = pList[i1];
                            PointF pt2 = pList[i2];

                            int j1, j2;
                            if (tIdx2 == pList.Count - 1)
                            {
                                j1 = tIdx2;
                                j2 = 0;
                            }
                            else
                            {
                                j1 = tIdx2;
                                j2 = tIdx2 + 1;
                            }

                            PointF pt3 = pList[j1];
                            PointF pt4 = pList[j2];

                            for (int k = 0; k < CutDataList.Count; k++)
                            {
                                if (pt1.Equals(CutDataList[k].P1) && pt2.Equals(CutDataList[k].P2) ||
                                    pt1.Equals(CutDataList[k].P2) && pt2.Equals(CutDataList[k].P1))
                                {
                                    tempP1 = pt1;
                                    tempP2 = pt2;
                                    tIdx1 = i1;
                                    tIdx2 = i2;
                                    EP2.X = (tempP1.X + tempP2.X) / 2f;
                                    EP2.Y = (tempP1.Y + tempP2.Y) / 2f;
                                    break;
                                }
                                else if (pt3.Equals(CutDataList[k].P1) && pt4.Equals(CutDataList[k].P2) ||
                                    pt3.Equals(CutDataList[k].P2) && pt4.Equals(CutDataList[k].P1))
                                {
                                    tempP1 = pt3;
                                    tempP2 = pt4;
                                    tIdx1 = j1;
                                    tIdx2 = j2;
                                    EP2.X = (tempP1.X + tempP2.X) / 2f;
                                    EP2.Y = (tempP1.Y + tempP2.Y) / 2f;
                                    break;
                                }
                            }
                            break;
                        }
                    }

                    EP1 = SP1;
                }

                // The crossing point becomes SKData[0], and points 1 to Idx3-1 are removed, so the
                // old point Idx3 follows it. Example: Idx3 4 removes old points 1, 2 and 3. When a
                // cut edge was given, RemoveNoiseSKLP then drops points near the new end whose
                // segments still cross the outline.
                if (Idx3 != -1)
                {
                    ShapeData.SKData[0].Pt = EP2;
                    ShapeData.SKData.RemoveRange(1, Idx3 - 1);
                    if (Idx1 != -1 && Idx2 != -1)
                    {
                        RemoveNoiseSKLP(ShapeData, true);
                    }
                    float ff1 = GeoMath.PointsDistance(EP2, tempP1);
                    float ff2 = GeoMath.PointsDistance(EP2, tempP2);
                    // Uses the same near-end test as ExtentSKData: only a point within a ninth of
                    // the edge length from one end is inserted into the outline, and the stored
                    // edge narrows to the short side next to it.
                    if (ff2 / ff1 > 8 || ff2 / ff1 < 1 / 8f)
                    {
                        if (tIdx2 == 0)
                        {
                            pList.Add(EP2); 
                            tIdx2 = pList.Count - 1;
                        }
                        else
                        {
                            pList.Insert(tIdx2, EP2);
                            if (ShapeData.TailSKLPidx1 >= tIdx2)
                                ShapeData.TailSKLPidx1++;
                            if (ShapeData.TailSKLPidx2 >= tIdx2)
                                ShapeData.TailSKLPidx2++;
                        }
                        if (ff2 > ff1)
                        {
                            tempP2 = EP2;
                        }
                        else
                        {
                            tempP1 = EP2;
                            tIdx1 = tIdx2;
                            tIdx2 = (tIdx2 + 1) % pList.Count;
                        }
                    }
                    ShapeData.HeadSKLP1 = tempP1;
                    ShapeData.HeadSKLP2 = tempP2;
                    ShapeData.HeadSKLPidx1 = tIdx1;
                    ShapeData.HeadSKLPidx2 = tIdx2;
                }
            }
            else
            {
                // For the tail, segments are walked back from the last point, and Idx3 is the
                // lower index of the crossing segment.
                for (int i = ShapeData.SKData.Count - 2; i >= 0; i--)
                {
                    SP1 = ShapeData.SKData[i].Pt;

                    if (Idx1 != -1 && Idx2 != -1)
                    {
                        ret = GeoMath.LinesIntersection(EP1, SP1, tempP1, tempP2, ref EP2);
                        if (ret == 0 || (ret == 1 && GeoMath.IsPointInsideLine(EP2, EP1, SP1)))
                        {
                            EP2.X = (tempP1.X + tempP2.X) / 2f;
                            EP2.Y = (tempP1.Y + tempP2.Y) / 2f;
                            Idx3 = i;
                            break;
                        }
                    }
                    else
                    {
                        // 스켈레톤 선분과 교차하는 자획 외곽선 선분을 찾는다.
                        tempP1 = pList[0];
                        tIdx1 = 0;
                        for (int k = 1; k <= pList.Count; k++)
                        {
                            if (k == pList.Count)
                            {
                                tempP2 = pList[0];
                                tIdx2 = 0;
                            }
                            else
                            {
                                tempP2 = pList[k];
                                tIdx2 = k;
                            }
                            if (GeoMath.LinesIntersection(EP1, SP1, tempP1, tempP2, ref EP2) == 0)
                            {
                                Idx3 = i;
                                break;
                            }
                            tempP1 = tempP2;
                            tIdx1 = tIdx2;
                        }

                        if (Idx3 != -1)
                        {
                            bool bCutLine = false;
                            for (int k = 0; k < CutDataList.Count; k++)
                            {
                                if (tempP1.Equals(CutDataList[k].P1) && tempP2.Equals(CutDataList[k].P2) ||
                                    tempP1.Equals(CutDataList[k].P2) && tempP2.Equals(CutDataList[k].P1))
                                {
                                    EP2.X = (tempP1.X + tempP2.X) / 2f;
                                    EP2.Y = (tempP1.Y + tempP2.Y) / 2f;
                                    bCutLine = true;
                                    break;
                                }
                            }
                            if (bCutLine || !(GeoMath.PointsDistance(tempP1, tempP2) < 10))
                            {
                                break;
                            }

                            int i1, i2;
                            if (tIdx1 == 0)
                            {
                                i1 = pList.Count - 1;
                                i2 = tIdx1;
                            }
                            else
                            {
                                i1 = tIdx1 - 1;
                                i2 = tIdx1;
                            }

                            PointF pt1 = pList[i1];
                            PointF pt2 = pList[i2];

                            int j1, j2;
                            if (tIdx2 == pList.Count - 1)
                            {
                                j1 = tIdx2;
                                j2 = 0;
                            }
                            else
                            {
                                j1 = tIdx2;
                                j2 = tIdx2 + 1;
                            }

                            PointF pt3 = pList[j1];
                            PointF pt4 = pList[j2];

                            for (int k = 0; k < CutDataList.Count; k++)
                            {
                                if (pt1.Equals(CutDataList[k].P1) && pt2.Equals(CutDataList[k].P2) ||
                                    pt1.Equals(CutDataList[k].P2) && pt2.Equals(CutDataList[k].P1))
                                {
                                    tempP1 = pt1;
                                    tempP2 = pt2;
                                    tIdx1 = i1;
                                    tIdx2 = i2;
                                    EP2.X = (tempP1.X + tempP2.X) / 2f;
                                    EP2.Y = (tempP1.Y + tempP2.Y) / 2f;
                                    break;
                                }
                                else if (pt3.Equals(CutDataList[k].P1) && pt4.Equals(CutDataList[k].P2) ||
                                    pt3.Equals(CutDataList[k].P2) && pt4.Equals(CutDataList[k].P1))
                                {
                                    tempP1 = pt3;
                                    tempP2 = pt4;
                                    tIdx1 = j1;
                                    tIdx2 = j2;
                                    EP2.X = (tempP1.X + tempP2.X) / 2f;
                                    EP2.Y = (tempP1.Y + tempP2.Y) / 2f;
                                    break;
                                }
                            }
                            break;
                        }
                    }
                    EP1 = SP1;
                }

                if (Idx3 != -1)
                {
                    // Example: with ten points and Idx3 6, the crossing is stored at index 7 and
                    // points 8 and 9 are removed.
                    ShapeData.SKData[Idx3 + 1].Pt = EP2;
                    ShapeData.SKData.RemoveRange(Idx3 + 2, ShapeData.SKData.Count - (Idx3 + 2));
                    if (Idx1 != -1 && Idx2 != -1)
                    {
                        RemoveNoiseSKLP(ShapeData, false);
                    }
                    float ff1 = GeoMath.PointsDistance(EP2, tempP1);
                    float ff2 = GeoMath.PointsDistance(EP2, tempP2);
                    if (ff2 / ff1 > 8 || ff2 / ff1 < 1 / 8f)
                    {
                        if (tIdx2 == 0)
                        {
                            pList.Add(EP2);
                            tIdx2 = pList.Count - 1;
                        }
                        else
                        {
                            pList.Insert(tIdx2, EP2);
                            if (ShapeData.HeadSKLPidx1 >= tIdx2)
                                ShapeData.HeadSKLPidx1++;
                            if (ShapeData.HeadSKLPidx2 >= tIdx2)
                                ShapeData.HeadSKLPidx2++;
                        }
                        if (ff2 > ff1)
                        {
                            tempP2 = EP2;
                        }
                        else
                        {
                            tempP1 = EP2;
                            tIdx1 = tIdx2;
                            tIdx2 = (tIdx2 + 1) % pList.Count;
                        }
                    }
                    ShapeData.TailSKLP1 = tempP1;
                    ShapeData.TailSKLP2 = tempP2;
                    ShapeData.TailSKLPidx1 = tIdx1;
                    ShapeData.TailSKLPidx2 = tIdx2;
                }
            }
        }



        private void RemoveNoiseSKLP(clsShapeData ShapeData, bool bIsHead )
        {
            // Removes skeleton points next to a new end while the segment reaching them still
            // crosses the first contour, stopping at the first clean segment. The head checks at
            // most points 1 to 10. The tail stops once Count - i exceeds 10, which allows at most
            // nine points from Count-2 down.
            List<int> iList = new List<int>();
            PointF SP1 = new PointF(0, 0);
            PointF EP1 = new PointF(0, 0);

            if (bIsHead == true)
            {
                EP1 = ShapeData.SKData[0].Pt;
                for (int i = 1; i < ShapeData.SKData.Count; i++)
                {
                    if (i > 10)
                        break;
                    SP1 = ShapeData.SKData[i].Pt;
                    if (!IsIntersectLineList( EP1, SP1, ShapeData.SDList[0]))
                    {
                        break;
                    }
                    iList.Add( i);
                    EP1 = SP1;
                }

                // Indexes were collected in rising order, so each removal shifts the rest down by
                // one, and subtracting i compensates. Example: [1,2,3] removes at positions 1, 1
                // and 1.
                for (int i = 0; i < iList.Count; i++)
                {
                    ShapeData.SKData.RemoveAt(iList[i] - i);
                }
            }

            else
            {
                EP1 = ShapeData.SKData[ShapeData.SKData.Count - 1].Pt;
                for (int i = ShapeData.SKData.Count - 2; i >= 0; i--)
                {
                    if (ShapeData.SKData.Count - i> 10)
                        break;

                    SP1 = ShapeData.SKData[i].Pt;
                    if (!IsIntersectLineList( EP1, SP1, ShapeData.SDList[0]))
                    {
                        break;
                    }
                    iList.Add( i);
                    EP1 = SP1;
                }

                // Tail indexes are in falling order, so each removal leaves the positions still to
                // be removed unchanged.
                for (int i = 0; i < iList.Count; i++)
                {
                    ShapeData.SKData.RemoveAt(iList[i]);
                }
            }
        }


        private bool IsIntersectLineList( PointF SKP1, PointF SKP2, List<PointF> PointList)
        {
            // True when GeoMath reports a crossing of the segment with the polyline and the first
            // crossing is not SKP1 itself. A segment that only touches the outline at its own
            // start therefore does not count.
            List<PointF> InterPtList = new List<PointF>();
            List<int> LineIndexes = new List<int>();

            if (GeoMath.IsIntersectWithLineList(SKP1, SKP2, PointList, InterPtList, LineIndexes))
            {
                if (!InterPtList[0].Equals(SKP1))
                    return true;
            }
            return false;
        }

        private int GetIntersecPoint(PointF StartPt, PointF EndPt, List<PointF> PointList,
            out PointF InterPt, out PointF P1, out PointF P2, out int Idx1, out int Idx2)
        {
            // Finds where the line from EndPt through StartPt, prolonged past StartPt, first meets
            // the closed outline. The probe runs from EndPt to a point minDist times the step from
            // EndPt to StartPt. The factor starts at 10 and grows by one each pass until an edge
            // is hit. Example: EndPt (0,0) and StartPt (1,2) give probe ends (10,20), then
            // (11,22).
            PointF tempP1 = new PointF(0, 0);
            PointF tempP2 = new PointF(0, 0);
            PointF tempP3 = new PointF(0, 0);
            PointF tempP4 = new PointF(0, 0);         
            int i = 0, j = 0; // i는 pre, j는 cur

            int Idx = -1, minDist = 10;

            P1 = new PointF(0, 0);
            P2 = new PointF(0, 0);
            InterPt = new PointF(0, 0);
            Idx1 = 0;
            Idx2 = 0;
            
            while (true)
            {
                tempP1.X = EndPt.X + (StartPt.X - EndPt.X) * minDist;
                tempP1.Y = EndPt.Y + (StartPt.Y - EndPt.Y) * minDist;

                P1 = PointList[0];
                for (int k = 1; k <= PointList.Count; k++)
                {
                    if (k != PointList.Count)
                    {
                        P2 = PointList[k];
                        Idx2 = k;
                    }
                    else
                    {
                        P2 = PointList[0];
                        Idx2 = 0;
                    }

                    // 경계점 끝점 P1이 경계선 선분 P2 위치에 있는 지 확인
                    if (GeoMath.LinesIntersection(tempP1, EndPt, P1, P2, ref InterPt) == 0)// i는 pre, j는 cur
                    {
                        // A hit counts only when StartPt lies between EndPt and the hit in X, or
                        // else in Y, which ignores hits on the EndPt side. A hit on the closing
                        // edge returns 0 at once.
                        if (InterPt.X > EndPt.X)
                        {
                            if (StartPt.X > EndPt.X && StartPt.X <= InterPt.X)
                            {
                                if (k == PointList.Count)
                                {
                                    return 0;
                                }
                                Idx = k;
                                break;
                            }
                        }
                        else
                        {
                            if (StartPt.X < EndPt.X && StartPt.X >= InterPt.X)
                            {
                                if (k == PointList.Count)
                                {
                                    return 0;
                                }
                                Idx = k;
                                break;
                            }
                        }
                        if (InterPt.Y > EndPt.Y)
                        {
                            if (StartPt.Y > EndPt.Y && StartPt.Y <= InterPt.Y)
                            {
                                if (k == PointList.Count)
                                {
                                    return 0;
                                }
                                Idx = k;
                                break;
                            }
                        }
                        else if (StartPt.Y < EndPt.Y && StartPt.Y >= InterPt.Y)
                        {
                            if (k == PointList.Count)
                            {
                                return 0;
                            }
                            Idx = k;
                            break;
                        }
                    }
                    P1 = P2;
                    Idx1 = Idx2;
                }
                if (Idx != -1)
                {
                    break;
                }
                minDist++;
            }

            tempP3 = PointList[Idx];

            // The edges after the first hit are checked as well. A hit nearer StartPt replaces the
            // reported point and edge, and it is returned when StartPt lies strictly between EndPt
            // and that hit.
            for (int k = Idx + 1; k <= PointList.Count; k++)
            {
                if (k != PointList.Count)
                {
                    tempP4 = PointList[k];
                    j = k;
                }
                else
                {
                    tempP4 = PointList[0];
                }

                // 더 가까운 외곽선 교차점이 있으면 그 점으로 바꾼다.
                if (GeoMath.LinesIntersection(tempP1, EndPt, tempP3, tempP4, ref tempP2) == 0)
                {
                    float dist1 = GeoMath.PointsDistance(StartPt, InterPt);
                    float dist2 = GeoMath.PointsDistance(StartPt, tempP2);
                    if (dist1 > dist2)
                    {
                        InterPt = tempP2;
                        P1 = tempP3;
                        P2 = tempP4;
                        Idx1 = i;
                        Idx2 = j;
                        Idx = k;

                        if (InterPt.X > EndPt.X)
                        {
                            if (StartPt.X > EndPt.X && StartPt.X < InterPt.X)
                            {
                                if (k == PointList.Count)
                                {
                                    return 0;
                                }
                                return k;
                            }
                        }
                        else
                        {
                            if (StartPt.X < EndPt.X && StartPt.X > InterPt.X)
                            {
                                if (k == PointList.Count)
                                {
                                    return 0;
                                }
                                return k;
                            }
                        }
                        if (InterPt.Y > EndPt.Y)
                        {
                            if (StartPt.Y > EndPt.Y && StartPt.Y < InterPt.Y)
                            {
                                if (k == PointList.Count)
                                {
                                    return 0;
                                }
                                return k;
                            }
                        }

                        else if (StartPt.Y < EndPt.Y && StartPt.Y > InterPt.Y)
                        {
                            if (k == PointList.Count)
                            {
                                return 0;
                            }
                            return k;
                        }
                    }
                }

                tempP3 = tempP4;
                i = j;
            }

            // Returns the end index of the reported edge, where a new vertex would be inserted.
            return Idx;
        }

        // 스켈레톤 선의 점이 경계점 교차 위치인지 확인한다.
        private bool IsBreakPoint(clsShapeData ShapeData, int SKLineIdx, PointF Pt, out PointF SkIntersecPt)
        {
            // True when Pt equals one of the two break points recorded in SKInter for skeleton
            // line SKLineIdx. SkIntersecPt receives the centre of the matching record, or of the
            // last record checked when none matches.
            PointF tempP1 = new PointF(0, 0);
            SkIntersecPt = new PointF(0, 0);

            for (int i = 0; i < ShapeData.SKInter.Count; i++)
            {
                int ID = ShapeData.SKInter[i].SKLineIdx1;
                tempP1 = ShapeData.SKInter[i].InterPt1;
                SkIntersecPt = ShapeData.SKInter[i].SkIntersecPt;
                if (ID == SKLineIdx)
                {
                    if (tempP1.Equals(Pt))
                    {
                        return true;
                    }
                }

                int ID1 = ShapeData.SKInter[i].SKLineIdx2;
                tempP1 = ShapeData.SKInter[i].InterPt2;
                if (ID1 == SKLineIdx)
                {
                    if (tempP1.Equals(Pt))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        // 경계점 원주와 스켈레톤 선이 자획 안에서 만나는 점을 스켈레톤 선에 추가함. 원주 밖으로만 벗어나면 반경을 줄여 다시 찾는다.
        private bool IsAvailableSKLine(List<PointF> SDList, List<PointF> PointList, int APDataIdx,
            ref List<PointF> SKBreakPtList)
        {
            // Looks for where the junction's circle crosses a skeleton polyline inside the shape.
            // Each such crossing is inserted into the polyline and reported in SKBreakPtList. iRet
            // tracks the pass: 3 means a point was found, 2 means no segment met the circle, and 1
            // means the circle was met with nothing usable.
            PointF tempP1 = new PointF(0, 0);
            PointF tempP2 = new PointF(0, 0);
            PointF tempP3 = new PointF(0, 0);
            
            PointF SKCenterPt;
            float Radius;
            int iRet = 0;

            SKCenterPt = ApartDataList[APDataIdx].SkIntersecPt;
            Radius = ApartDataList[APDataIdx].Radius;

            while (iRet == 0)
            {
                iRet = -1;
                tempP1 = PointList[0];
                for (int i = 1; i < PointList.Count; i++)
                {
                    PointF InterP1 = new PointF(0, 0);
                    PointF InterP2 = new PointF(0, 0);
                    bool Intersec1 = false;
                    bool Intersec2 = false;
                    tempP2 = PointList[i];
                    int ret = GeoMath.LineIntersectCircle(tempP1, tempP2, SKCenterPt, Radius, ref InterP1, ref InterP2, ref Intersec1, ref Intersec2);
                    switch (ret)
                    {
                        // With two crossings, the second flagged point wins over the first. It is
                        // kept only if it lies inside or on the contour and is not already an end
                        // of the segment.
                        case 2:
                            iRet = 1;
                            if (Intersec1)
                            {
                                tempP3 = InterP1;
                            }
                            if (Intersec2)
                            {
                                tempP3 = InterP2;
                            }
                            bool bTempRet = false;
                            int ret1 = IsPointInsideShape(tempP3, SDList);
                            if (ret1 != -1)
                            {
                                if (!tempP3.Equals(tempP1) && !tempP3.Equals(tempP2))
                                {
                                    bTempRet = true;
                                }
                            }
                            if (bTempRet == true)
                            {
                                PointList.Insert(i, tempP3);
                                SKBreakPtList.Add(tempP3);
                                iRet = 3;
                            }
                            break;
                        case -1:
                            if (iRet == -1 || iRet == 2)
                            {
                                iRet = 2;
                                break;
                            }
                            if (iRet != 3)
                                iRet = 1;
                            break;
                        default:
                            if (iRet != 3)
                                iRet = 1;
                            break;
                    }

                    tempP1 = tempP2;
                }
                // Only when every segment missed the circle is the radius cut by a tenth and the
                // search repeated, so 20 becomes 18, then 16.2. The reduced radius is local, and
                // ApartDataList keeps its own value.
                if (iRet == 2)
                {
                    Radius *= 0.9f;
                    iRet = 0;
                }
                else if (iRet == 3)
                {
                    return true;
                }
            }
            return false;
        }

        private int IsABIncluded(List<PointF> ShapeA, List<PointF> ShapeB)
        {
            // Region.IsEmpty takes a Graphics object, which is drawn from the bitmap here. A
            // result of 0 means A minus B is empty, so A lies inside B; 1 means B lies inside A;
            // -1 means neither. Identical outlines give 0 because A is tested first.
            using (Bitmap bmp = new Bitmap(2000, 2000))
            using (Graphics graphicsObj = Graphics.FromImage(bmp))
            using (GraphicsPath gp1 = new GraphicsPath()) //경로 개체 선언,
            using (GraphicsPath gp2 = new GraphicsPath()) //경로 개체 선언,
            {
                gp1.AddPolygon(ShapeA.ToArray());
                gp2.AddPolygon(ShapeB.ToArray());

                using (Region rg1 = new Region(gp1))
                {
                    rg1.Exclude(gp2);
                    if (rg1.IsEmpty(graphicsObj))
                    {
                        return 0;
                    }
                }

                using (Region rg2 = new Region(gp2))
                {
                    rg2.Exclude(gp1);
                    if (rg2.IsEmpty(graphicsObj))
                    {
                        return 1;
                    }
                }
            }

            return -1;
        }

        private int IsPointInsideShape(PointF Pt, List<PointF> PointList)
        {
            // Returns 1 for a point inside the polygon and off its outline, and 0 for a point
            // inside that also lies on the outline as seen with a 1-pixel pen. Returns -1 for a
            // point outside. Callers that treat any result other than -1 as inside accept outline
            // points.
            PointF tempPt1 = new PointF(0, 0);
            PointF tempPt2 = new PointF(0, 0);
            PointF[] polyPoints = new PointF[PointList.Count]; //다각형을 구성하는 노드 수
            bool bRet;
            bool bRet1;
            Pen pen = new Pen(Color.Black, 1);
            int i;

            GraphicsPath gpoPath = new GraphicsPath(); //봉투 개체 선언

            for (i = 0; i < PointList.Count; i++)
            {
                polyPoints[i] = PointList[i];
            }

            gpoPath.AddPolygon(polyPoints);
            gpoPath.CloseFigure();
            bRet = gpoPath.IsVisible(Pt);
            bRet1 = gpoPath.IsOutlineVisible(Pt, pen);
            if (bRet == true)
            {
                if (bRet1 == true)
                    return 0;
                else
                    return 1;
            }
            else
                return -1;
        }

        private bool IsSKLinesCrossShape(List<PointF> PointList, List<PointF> SDList)
        {
            // Returns true as soon as any segment of the polyline crosses any edge of the closed
            // contour (LinesIntersection result 0).
            PointF tempP1 = new PointF(0, 0);
            PointF tempP2 = new PointF(0, 0);
            PointF tempP3 = new PointF(0, 0);
            PointF tempP4 = new PointF(0, 0);
            tempP1 = PointList[0];
            PointF interP = new PointF(0, 0);

            for (int k = 1; k < PointList.Count; k++)
            {
                tempP2 = PointList[k];
                tempP3 = SDList[0];

                for (int m = 1; m <= SDList.Count; m++)
                {
                    if (m != SDList.Count)
                    {
                        tempP4 = SDList[m];
                    }
                    else
                    {
                        tempP4 = SDList[0];
                    }

                    if (GeoMath.LinesIntersection(tempP1, tempP2, tempP3, tempP4, ref interP) == 0)
                    {
                        return true;
                    }
                    tempP3 = tempP4;
                }
                tempP1 = tempP2;
            }

            return false;
        }


        // 잘린 선분이 다른 스켈레톤 점과 일치하면 .
        // 스켈레톤을 다시 구한다.
        private void RegenSKLines(clsSkeleton sk, PointF NewPt, int BranchNum, PointF OrgPt1, PointF OrgPt2)
        {
            // Updates the skeleton after two junctions merge at NewPt. A line joining the two old
            // centres is removed when its length is within 5 of their straight distance; otherwise
            // both its ends move to NewPt and it becomes a loop. Other lines ending at either old
            // centre get that end moved. Example: with centres 20 apart, a 23-long line is removed
            // and a 30-long line becomes a loop.
            PointF p1 = new PointF(0, 0);
            PointF p2 = new PointF(0, 0);
            int selLineIdx = -1;

            for (int i = 0; i < sk.LinesList.Count; i++)
            {
                List<PointF> LineList = sk.LinesList[i];
                p1 = LineList[0];
                p2 = LineList[LineList.Count - 1];
                if ((p1.Equals(OrgPt1) && p2.Equals(OrgPt2)) ||
                    p1.Equals(OrgPt2) && p2.Equals(OrgPt1))
                {
                    float dist = GeoMath.PointsDistance(OrgPt1, OrgPt2);
                    if (Math.Abs(GeoMath.PolylineLength(LineList) - dist) < 5)
                    {
                        selLineIdx = i;
                    }
                    else
                    {
                        LineList[0] = NewPt;
                        LineList[LineList.Count - 1] = NewPt;
                    }
                }
                else
                {
                    if (p1.Equals(OrgPt1) || p1.Equals(OrgPt2))
                    {
                        LineList[0] = NewPt;
                    }
                    if (p2.Equals(OrgPt1) || p2.Equals(OrgPt2))
                    {
                        LineList[LineList.Count - 1] = NewPt;
                    }
                }
            }


            // The removal happens after the loop, so indexes stay valid while iterating. Only the
            // last nearly straight joining line found is removed.
            if (selLineIdx >= 0)
            {
                sk.LinesList.RemoveAt(selLineIdx);
            }
            
            // The first centre's intersection record moves to NewPt, with its coordinates cut to
            // whole numbers, and gets the merged branch count. The second centre's record is
            // removed, and i steps back so the next record is not skipped. Example: NewPt
            // (12,11.5) is stored as (12,11).
            for (int i = 0; i < sk.IntersectList.Count; i++)
            {
                clsIntersecData InterData = sk.IntersectList[i];
                p1 = InterData.InterPoint;

                if (p1.Equals(OrgPt1))
                {
                    InterData.InterPoint.X = (int)NewPt.X;
                    InterData.InterPoint.Y = (int)NewPt.Y;
                    InterData.BranchNum = BranchNum;
                }
                if (p1.Equals(OrgPt2))
                {
                    sk.IntersectList.RemoveAt(i);
                    i--;
                }
            }
        }
    }
}
