/*
 * Turns an outline held in CPs, a chain of cubic Bezier segments, into an E or V edge stitch.
 * GenStitches records the loop orientation, then GenEVStitches builds the point list, then
 * RearrangeStitchForInOutPointSet reorders it so it starts near BeginP and ends near EndP.
 * GenEVStitches cuts the outline at corners and big C-shaped segments and subdivides long
 * sections. At every piece boundary it computes an offset point Stroke_H away, on the side chosen
 * from EVDirection and IsCWLoop. E type makes a spike to that point and back and then runs along
 * each piece with GenEStitchSteps. V type makes a V through it and runs each shortened piece with
 * GenVStitchSteps. Lengths are kept in pixels internally and shown in millimetres through the
 * properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;
using CommonLib;
using static CommonLib.ZH_StitchGlobal;

namespace PicStitch
{
    /// <summary>
    /// GenEVStitches reads CPs as cubic segments of four points that share end points, stepping by
    /// three. This is why the control point count is expected to be 3n+1.
    /// </summary>
    public class EVStitch : OutlineStitch
    {
        /// <summary>
        /// GenEVStitches combines this value with IsCWLoop to pick index 0 or 1 of each offset
        /// pair. Outside takes index 0 on a clockwise loop and 1 otherwise; Inside does the
        /// reverse.
        /// </summary>
        public enum EVDirectionOptionType
        {
            Outside,
            Inside
        }

        /// <summary>
        /// EType puts a spike at each piece boundary and runs stitches along every piece. VType
        /// puts a V at each boundary, reaching half a stitch length along the path to each side,
        /// and runs only along pieces longer than SB_L.
        /// </summary>
        public enum EVOptionType
        {
            /// <summary>
            /// 密集型
            /// </summary>
            EType,
            /// <summary>
            /// 稀疏型
            /// </summary>
            VType
        }

        /// <summary>
        /// 针步大小(mm)
        /// </summary>
        public double EVStitchLength
        {
            get
            {
                return clsFunction.ConvertToMM(this.SB_L);
            }
            set
            {
                // The new length is ignored without notice when it exceeds EVStrokeRange. For
                // example, with length 20 and range 50, setting length 60 before raising the range
                // to 80 leaves the length at 20. To raise both values, set the range first; to
                // lower both, set the length first.
                if (value <= this.EVStrokeRange)
                    this.SB_L = clsFunction.ConvertToPixel(value);
            }
        }

        /// <summary>
        /// 针步范围(mm)
        /// </summary>
        public double EVStrokeRange
        {
            get
            {
                return clsFunction.ConvertToMM(this.Stroke_L);
            }
            set
            {
                // This is the mirror rule: a range below EVStitchLength is ignored. Together the
                // two setters keep stitch length at or below range, but only through these
                // properties, since the internal fields can still be written directly.
                if (value >= this.EVStitchLength)
                    this.Stroke_L = clsFunction.ConvertToPixel(value);
            }
        }

        /// <summary>
        /// 针步高(mm)
        /// </summary>
        public double EVStrokeHeight
        {
            get
            {
                return clsFunction.ConvertToMM(this.Stroke_H);
            }
            set
            {
                // Height has no check against the other two values. GenEVStitches uses it as the
                // distance from each boundary point to its offset point.
                this.Stroke_H = clsFunction.ConvertToPixel(value);
            }
        }

        /// <summary>
        /// These three fields are the pixel-unit stores behind the mm properties, with defaults of
        /// 20, 50 and 25 passed through ConvertToPixel. SB_L is the running step length and half
        /// the width of each V. Stroke_L is the section length above which GenEVStitches
        /// subdivides. Stroke_H is the offset distance.
        /// </summary>
        internal double SB_L = clsFunction.ConvertToPixel(20);//针步

        internal double Stroke_L = clsFunction.ConvertToPixel(50);

        internal double Stroke_H = clsFunction.ConvertToPixel(25); //针步高

        /// <summary>
        /// 针步趟数
        /// </summary>
        public int EVStitchTimes = 1;

        /// <summary>
        /// 针画趟数
        /// </summary>
        public int EVStrokeTimes = 1;

        /// <summary>
        /// 针迹方向
        /// </summary>
        public EVDirectionOptionType EVDirection = EVDirectionOptionType.Outside;

        /// <summary>
        /// EType is the default. EVStrokeTimes, declared above, is how many out-and-back trips each
        /// E spike makes; it has no effect in V mode. EVStitchTimes changes output only at 3 or
        /// more, which gives three passes per step, and at exactly 5, which gives five; so 2 acts
        /// like 1, and 4 or 6 act like 3.
        /// </summary>
        public EVOptionType EVType = EVOptionType.EType;        

        /// <summary>
        /// GenStitches sets this only for closed outlines. On an open outline it keeps its last
        /// value, which is false for a new instance.
        /// </summary>
        private bool IsCWLoop = false;

        /// <summary>
        /// Dispose clears this list.
        /// </summary>
        private List<strokeinfo> Strokes = new List<strokeinfo>();

        /// <summary>
        /// GenEVStitches replaces this list on every run and fills it while it splits the outline
        /// at corners and big C-shaped segments.
        /// </summary>
        public List<PointF> strokeP = new List<PointF>();

        public EVStitch()
        {
        }

        /// <summary>
        /// Passes the control points and line type straight to OutlineStitch.
        /// </summary>
        public EVStitch(List<PointF> cps, LineStitchOptionType stitchtype) : base(cps, stitchtype)
        {
        }

        /// <summary>
        /// Clears this class's own list before the base class releases its state.
        /// </summary>
        public override void Dispose()
        {
            Strokes.Clear();
            base.Dispose();
        }

        /// <summary>
        /// The order of steps matters here. IsCWLoop must be set before GenEVStitches computes its
        /// side index, and the rearrangement works on the finished list. Every path shown returns
        /// an empty string.
        /// </summary>
        public override string GenStitches()
        {
            Stitch_Points.Clear();
            if (CP_closestate) IsCWLoop = clsFunction.IsCWLoop(CPs);
            
            Stitch_Points = GenEVStitches();
            RearrangeStitchForInOutPointSet(ref Stitch_Points);
            
            return "";
        }

        /// <summary>
        /// Splits the polyline sp at point P into two lists. It returns null for fewer than two
        /// points, for an empty P, when no split index is found, or on any exception.
        /// </summary>
        private List<List<PointF>> SplitStitchPoints(List<PointF> sp, PointF P)
        {
            if (sp.Count <= 1 || P == PointF.Empty) return null;
            try
            {
                PointF p1, p2;
                int p1Idx = -1, p2Idx = -1;
                double p2Dist = 0;

                for (int i = 1; i < sp.Count; i++)
                {
                    p1 = new PointF(sp[i - 1].X, sp[i - 1].Y);
                    p2 = new PointF(sp[i].X, sp[i].Y);

                    if (p1Idx == -1)
                    {
                        // When P passes the on-line check for a segment, there are two cases. If P
                        // equals an end of that segment, p1Idx marks the shared vertex. Otherwise
                        // p2Idx marks the segment start, so the cut falls inside that segment, and
                        // the scan stops.
                        if (clsFunction.CheckPointIsOnLine(p1, p2, P, 1))
                        {
                            if (P == p1) p1Idx = i - 1;
                            else if (P == p2) p1Idx = i;
                            else p2Idx = i - 1;
                            break;
                        }

                        // Until a segment passes the check, this tracks the vertex nearest to P.
                        // Strict comparisons keep the earlier vertex when distances tie.
                        double d1 = clsFunction.GetTwoPointDistance(P, p1);
                        double d2 = clsFunction.GetTwoPointDistance(P, p2);

                        if ((p2Idx == -1 || d1 < p2Dist) && d1 <= d2)
                        {
                            p2Idx = i - 1;
                            p2Dist = d1;
                        }
                        else if ((p2Idx == -1 || d2 < p2Dist) && d2 < d1)
                        {
                            p2Idx = i;
                            p2Dist = d2;
                        }
                    }
                }

                List<List<PointF>> spList = new List<List<PointF>>();
                // In the vertex case both halves contain the vertex. For 5 points and p1Idx 2, the
                // halves are indices 0 to 2 and 2 to 4.
                if (p1Idx != -1)
                {
                    spList.Add(sp.GetRange(0, p1Idx + 1));
                    spList.Add(sp.GetRange(p1Idx, sp.Count - p1Idx));
                    return spList;
                }
                else if (p2Idx != -1)
                {
                    // Otherwise the cut falls after p2Idx and P itself is added to neither half.
                    // For 5 points and p2Idx 1, the halves are indices 0 to 1 and 2 to 4.
                    List<PointF> range = sp.GetRange(0, p2Idx + 1);
                    spList.Add(range);

                    range = new List<PointF>();
                    range.AddRange(sp.GetRange(p2Idx + 1, sp.Count - (p2Idx + 1)));
                    spList.Add(range);

                    return spList;
                }

                return null;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Rotates or reorders sp in place so the path starts at the stitch nearest BeginP and ends
        /// at the stitch nearest EndP. A closed outline goes once round the loop and then takes the
        /// shorter arc to the end. An open outline backtracks to one end, crosses the whole line,
        /// then backtracks to the end point. An exception leaves sp in whatever state it had
        /// reached.
        /// </summary>
        private void RearrangeStitchForInOutPointSet(ref List<PointF> sp)
        {
            if (sp.Count <= 0) return;
            if (this.BeginP.IsEmpty && this.EndP.IsEmpty) return;

            try
            {
                PointF p;
                double beginDist = 0, endDist = 0;
                int beginSpIdx = -1, endSpIdx = -1;
                double dist;

                // Nearest-point search for each set point. The strict less-than keeps the first
                // index when distances tie.
                for (int i = 0; i < sp.Count; i++)
                {
                    p = sp[i];

                    if (!this.BeginP.IsEmpty)
                    {
                        dist = clsFunction.GetTwoPointDistance(p, this.BeginP);
                        if (beginSpIdx == -1 || dist < beginDist)
                        {
                            beginDist = dist;
                            beginSpIdx = i;
                        }
                    }

                    if (!this.EndP.IsEmpty)
                    {
                        dist = clsFunction.GetTwoPointDistance(p, this.EndP);
                        if (endSpIdx == -1 || dist < endDist)
                        {
                            endDist = dist;
                            endSpIdx = i;
                        }
                    }
                }

                if (beginSpIdx == -1 && endSpIdx == -1) return;

                int maxSpBgin = sp.Count - 1;

                #region SpIndex
                // If only one of the two points is set, the other end keeps its natural position,
                // the first or last stitch.
                if (beginSpIdx == -1)
                    beginSpIdx = 0;
                if (endSpIdx == -1)
                    endSpIdx = maxSpBgin;

                // The order is already right, or needs only a full reversal.
                if (beginSpIdx == 0 && endSpIdx == maxSpBgin)
                {
                    return;
                }
                else if (beginSpIdx == maxSpBgin && endSpIdx == 0)
                {
                    sp.Reverse();
                    return;
                }

                #endregion

                List<PointF> sp1 = new List<PointF>();
                List<PointF> sp2 = new List<PointF>();
                List<PointF> sp3 = new List<PointF>();
                List<PointF> sp4 = new List<PointF>();

                if (CP_closestate)
                {
                    #region Closed ContourPoints

                    // When both ends map to the same stitch, the loop is rotated to start and
                    // finish there: the range from that index to the last point is joined with
                    // points 0 to that index.
                    if (beginSpIdx == endSpIdx)
                    {
                        if (beginSpIdx < maxSpBgin)
                        {
                            sp4 = sp.GetRange(beginSpIdx, maxSpBgin - beginSpIdx + 1);
                            sp4 = clsFunction.PointsAppend(sp4, sp.GetRange(0, beginSpIdx + 1));
                            sp = new List<PointF>(sp4);
                        }
                        else
                        {
                            sp.Reverse();
                        }

                        return;
                    }
                    else if (beginSpIdx < endSpIdx)
                    {
                        sp1 = sp.GetRange(endSpIdx, maxSpBgin - endSpIdx + 1);
                        sp1 = clsFunction.PointsAppend(sp1, sp.GetRange(0, beginSpIdx + 1));
                        sp1.Reverse();

                        sp2 = sp.GetRange(beginSpIdx, endSpIdx - beginSpIdx + 1);
                        sp2.Reverse();
                    }
                    else
                    {
                        // This mirrors the branch above, going forward. sp1 runs from begin
                        // through the wrap to end, and sp2 runs from end up to begin.
                        sp1 = sp.GetRange(beginSpIdx, maxSpBgin - beginSpIdx + 1);
                        sp1 = clsFunction.PointsAppend(sp1, sp.GetRange(0, endSpIdx + 1));
                        sp2 = sp.GetRange(endSpIdx, beginSpIdx - endSpIdx + 1);
                    }

                    // sp1 followed by sp2 is a full loop from begin back to begin. The shorter of
                    // the two arcs is then appended, pointing toward end. In the example sp2 has 4
                    // points against 8, so 2,3,4,5 is added and the path ends at 5.
                    sp4 = new List<PointF>(sp1);
                    sp4 = clsFunction.PointsAppend(sp4, sp2);
                    if (sp1.Count <= sp2.Count)
                        sp4 = clsFunction.PointsAppend(sp4, sp1);
                    else
                    {
                        sp2.Reverse();
                        sp4 = clsFunction.PointsAppend(sp4, sp2);
                    }
                    sp = new List<PointF>(sp4);
                    #endregion
                }
                else
                {
                    #region Unclosed ContourPoints

                    // A worked case with 6 points, begin 2 and end 4. sp1 is 2,1,0, then sp gives
                    // 0 to 5, then the reversed sp2 gives 5,4. The path starts at 2 and ends at 4.
                    if (beginSpIdx <= endSpIdx && beginSpIdx > 0)
                    {
                        sp1 = sp.GetRange(0, beginSpIdx + 1);
                        sp1.Reverse();
                    }
                    else if (beginSpIdx > endSpIdx && beginSpIdx < maxSpBgin)
                        sp1 = sp.GetRange(beginSpIdx, maxSpBgin - beginSpIdx + 1);

                    if (beginSpIdx <= endSpIdx && endSpIdx < maxSpBgin)
                        sp2 = sp.GetRange(endSpIdx, maxSpBgin - endSpIdx + 1);
                    else if (beginSpIdx > endSpIdx && endSpIdx > 0)
                    {
                        sp2 = sp.GetRange(0, endSpIdx + 1);
                        sp2.Reverse();
                    }

                    // When begin lies after end, the main pass runs backward. sp1 goes forward
                    // from begin to the last point, and sp2 later leads from 0 to end.
                    if (beginSpIdx > endSpIdx)
                        sp.Reverse();

                    sp3 = clsFunction.PointsAppend(sp3, sp1);
                    sp3 = clsFunction.PointsAppend(sp3, sp);
                    if (sp2.Count > 0)
                    {
                        sp2.Reverse();
                        sp3 = clsFunction.PointsAppend(sp3, sp2);
                    }

                    sp = new List<PointF>(sp3);

                    #endregion
                }
            }
            catch
            {
            }
        }


        /// <summary>
        /// Builds the raw stitch list. It splits the outline into short Bezier pieces, kept in
        /// bcList with their lengths in bc_LList. It then builds one strokeinfo per piece boundary
        /// in CPLocList and emits E or V output. Any exception returns the points gathered so far.
        /// </summary>
        private List<PointF> GenEVStitches()
        {
            List<PointF> sp = new List<PointF>();
            try
            {
                int i, j;

                int chk1 = 0;
                // The side index works like this: Outside on a clockwise loop gives 0, Outside
                // otherwise gives 1. Inside on a clockwise loop gives 1, Inside otherwise gives 0.
                if (EVDirection == EVDirectionOptionType.Outside)
                {
                    chk1 = 0;
                    if (!IsCWLoop)
                        chk1 = 1;
                }
                else
                {
                    chk1 = 1;
                    if (!IsCWLoop)
                        chk1 = 0;
                }

                List<strokeinfo> CPLocList = new List<strokeinfo>();
                List<List<PointF>> bcList = new List<List<PointF>>();
                List<double> bc_LList = new List<double>();

                // The loop below uses CornerCps indices directly as CPs indices, so the two lists
                // run in parallel. The value 130 is passed to CornerCheck unchanged.
                List<ControlPoint> CornerCps = clsFunction.CornerCheck(CPs.ToArray(), 130);
                int i1 = 0, i2 = i1;
                int i4 = i1;
                bool bCorner = false;
                float angle = 45;

                strokeP = new List<PointF>();

                // Scans for corner points and the final point. Each time one is reached past the
                // start of the current run i2, the segments from i2 to i1 are processed and the
                // next run starts at i1.
                do
                {
                    ControlPoint cp1 = CornerCps[i4];
                    if (i4 == CornerCps.Count - 1)
                    {
                        if (i2 < i4)
                        {
                            i1 = i4;
                            bCorner = true;
                        }
                    }
                    else if (cp1.CornerType > 0)
                    {
                        if (i2 < i4)
                        {
                            i1 = i4;
                            bCorner = true;
                        }
                    }

                    if (bCorner)
                    {
                        List<NodeInBC> nodes = new List<NodeInBC>();
                        List<PointF> cps = new List<PointF>();

                        #region Generate Point List of Full Segment of Bezier Curves delimited by Corner

                        // Each step of three takes one cubic segment. Nodes hold the run start,
                        // any extra split points, and the run end, and each node carries the
                        // segment index and parameter.
                        for (i = i2; i < i1; i += 3)
                        {
                            cps = CPs.GetRange(i, 4);
                            if (i == i2)
                            {
                                nodes.Add(new NodeInBC(0, i, 0, cps[0]));
                                strokeP.Add(new PointF(CPs[0].X, CPs[0].Y));
                            }

                            #region for BigCType

                            // A segment judged big C-shaped gets extra nodes at the parameters
                            // returned for angle 45. This splits a strongly bent curve before
                            // offsets are computed.
                            if (clsFunction.IsABigCTypeBezier(cps.ToArray()))
                            {
                                List<double> BigCBCTs = clsFunction.GetBigCBezierCest(cps.ToArray(), angle);
                                for (j = 0; j < BigCBCTs.Count; j++)
                                {
                                    PointF bcp = clsFunction.PointOfFraction(Convert.ToSingle(BigCBCTs[j]), cps.ToArray());
                                    nodes.Add(new NodeInBC(0, i, Convert.ToSingle(BigCBCTs[j]), bcp));
                                    strokeP.Add(new PointF(bcp.X, bcp.Y));
                                }
                            }

                            #endregion

                            // The end node is added only when a segment finishes exactly at i1.
                            if (i + 3 == i1)
                            {
                                nodes.Add(new NodeInBC(0, i, 1, cps[3]));
                                strokeP.Add(new PointF(cps[3].X, cps[3].Y));
                            }
                        }
                        #endregion

                        // Each pair of neighbouring nodes bounds one section, taken as its own
                        // Bezier points.
                        if (nodes.Count > 1)
                        {
                            for (i = 1; i < nodes.Count; i++)
                            {
                                List<PointF> points = clsFunction.GetBeziersSection(nodes[i - 1], nodes[i], CPs);
                                double length = clsFunction.GetBeziersLength(points);

                                // Long sections are cut into pieces of nearly equal length. With
                                // Stroke_L 50 and a length of 110, the ceiling gives 3 pieces of
                                // 36.67. Two pieces of 55 are closer to 50 (5 against 13.33), so 2
                                // pieces are used.
                                if (length > this.Stroke_L)
                                {
                                    float stepLength = Convert.ToSingle(length.ToString("0.00"));
                                    double stepCount = Math.Ceiling(length / this.Stroke_L);
                                    stepLength = Convert.ToSingle((length / stepCount).ToString("0.00"));

                                    // Because length is greater than Stroke_L, stepCount is at
                                    // least 2 here, so stepCount - 1 never divides by zero.
                                    if (Math.Abs(this.Stroke_L - stepLength) > Math.Abs(this.Stroke_L - (length / (stepCount - 1))))
                                    {
                                        stepCount -= 1;
                                        stepLength = Convert.ToSingle((length / stepCount).ToString("0.00"));
                                    }

                                    List<NodeInBC> bcLocs = clsFunction.funRunningPathDetail(stepLength, stepLength, points.ToArray()); //自动将长段Bezier曲线分成大致等长的短段Bezier曲线      
                                    // A tail shorter than half a step is merged into the piece
                                    // before it by dropping the second-to-last location.
                                    if (bcLocs.Count > 1)
                                    {
                                        PointF p1 = bcLocs[bcLocs.Count - 1].P;
                                        PointF p2 = bcLocs[bcLocs.Count - 2].P;

                                        if (Convert.ToSingle(clsFunction.GetTwoPointDistance(p1, p2)) < stepLength / 2) bcLocs.RemoveAt(bcLocs.Count - 2);
                                    }
                                    if (bcLocs.Count > 1)
                                    {
                                        List<List<PointF>> newBCs = clsFunction.GetBeziersSection(bcLocs, points);
                                        for (j = 0; j < newBCs.Count; j++)
                                        {
                                            bcList.Add(new List<PointF>(newBCs[j]));
                                            bc_LList.Add(clsFunction.GetBeziersLength(newBCs[j]));
                                        }
                                    }
                                    else
                                    {
                                        bcList.Add(new List<PointF>(points));
                                        bc_LList.Add(length);
                                    }
                                }
                                else
                                {
                                    bcList.Add(new List<PointF>(points));
                                    bc_LList.Add(length);
                                }
                            }
                        }

                        bCorner = false;
                        i2 = i1;
                    }

                    i4++;

                } while (i4 <= CornerCps.Count - 1);

                // One boundary is added for the start of the first piece and one for the end of
                // every piece. This makes CPLocList hold one more entry than bcList, and
                // CPLocList[i] and CPLocList[i + 1] bound piece i.
                for (i = 0; i < bcList.Count; i++)
                {
                    if (i == 0)
                    {
                        if (CP_closestate)
                        {
                            // On a closed outline the start joins the end of the last piece. The
                            // offset therefore uses that piece's last handle and this piece's
                            // first handle, bisecting the angle at the joint.
                            PointF pt1 = bcList[bcList.Count - 1][bcList[bcList.Count - 1].Count - 2];
                            PointF pt2 = bcList[i][0];
                            PointF pt3 = bcList[i][1];

                            strokeinfo si = new strokeinfo();
                            si.LOC = new NodeInBC(-1, -1, -1, pt2);
                            si.Offset = clsFunction.GetOffsetPointbyHalfAngle(pt1, pt2, pt3, this.Stroke_H)[chk1];
                            CPLocList.Add(si);
                        }
                        else
                        {
                            // An open start has no previous piece, so the offset lies along the
                            // normal at parameter 0.
                            strokeinfo si = new strokeinfo();
                            si.LOC = new NodeInBC(-1, -1, -1, bcList[i][0]);
                            si.Offset = clsFunction.GetOffsetPointbyNormal(bcList[i], 0, this.Stroke_H)[chk1];
                            CPLocList.Add(si);
                        }
                    }

                    if (i + 1 >= bcList.Count)
                    {
                        if (CP_closestate)
                        {
                            // On a closed outline the final boundary wraps to the first handle of
                            // piece 0. An open end uses the normal at parameter 1.
                            PointF pt1 = bcList[i][bcList[i].Count - 2];
                            PointF pt2 = bcList[i][bcList[i].Count - 1];
                            PointF pt3 = bcList[0][1];

                            strokeinfo si = new strokeinfo();
                            si.LOC = new NodeInBC(-1, -1, -1, pt2);
                            si.Offset = clsFunction.GetOffsetPointbyHalfAngle(pt1, pt2, pt3, this.Stroke_H)[chk1];
                            CPLocList.Add(si);
                        }
                        else
                        {
                            strokeinfo si = new strokeinfo();
                            si.LOC = new NodeInBC(-1, -1, -1, bcList[i][bcList[i].Count - 1]);
                            si.Offset = clsFunction.GetOffsetPointbyNormal(bcList[i], 1, this.Stroke_H)[chk1];
                            CPLocList.Add(si);
                        }
                    }
                    else
                    {
                        // An interior joint uses the incoming handle of piece i and the outgoing
                        // handle of piece i + 1.
                        PointF pt1 = bcList[i][bcList[i].Count - 2];
                        PointF pt2 = bcList[i][bcList[i].Count - 1];
                        PointF pt3 = bcList[i + 1][1];

                        strokeinfo si = new strokeinfo();
                        si.LOC = new NodeInBC(-1, -1, -1, pt2);
                        si.Offset = clsFunction.GetOffsetPointbyHalfAngle(pt1, pt2, pt3, this.Stroke_H)[chk1];
                        CPLocList.Add(si);
                    }
                }

                // V mode gives up when the whole outline is shorter than one stitch.
                if (CPLocList.Count < 1 || (this.EVType == EVOptionType.VType && clsFunction.GetBeziersLength(CPs.ToArray()) < SB_L)) return sp;

                // The path is used only for the Inside test on closed outlines.
                GraphicsPath gp = new GraphicsPath();
                gp.AddBeziers(CPs.ToArray());
                if (CP_closestate)
                    gp.CloseFigure();

                float rangeLength = Convert.ToSingle(this.SB_L);
                if (this.EVType == EVOptionType.EType)
                {
                    // There is one pass per piece. Each pass holds the spike at the piece start,
                    // then the running stitches of that piece.
                    for (i = 0; i < CPLocList.Count - 1; i++)
                    {
                        List<PointF> bcV = new List<PointF>();

                        PointF k1 = CPLocList[i].LOC.P;
                        PointF kn1 = CPLocList[i].Offset;

                        bool bContinue = true;
                        // For Inside on a closed outline, a spike is dropped when its tip is
                        // neither inside the filled path nor on its outline drawn with a one-pixel
                        // pen.
                        if (CP_closestate && EVDirection == EVDirectionOptionType.Inside)
                        {
                            if (!gp.IsVisible(kn1) && !gp.IsOutlineVisible(kn1, Pens.Black))
                                bContinue = false;
                        }

                        if (bContinue)
                        {
                            bcV.Add(k1);
                            // Each trip leaves k1, goes to the tip and comes back, so
                            // EVStrokeTimes 2 adds tip, k1, tip, k1.
                            for (int gi = 0; gi < this.EVStrokeTimes; gi++)
                            {
                                bcV.Add(new PointF(kn1.X, kn1.Y));
                                bcV.Add(new PointF(k1.X, k1.Y));
                            }
                        }

                        List<PointF> bcB = new List<PointF>();
                        if (bc_LList[i] > 0)
                        {
                            bcB = GenEStitchSteps(bcList[i], bc_LList[i]);
                            bcV = clsFunction.PointsAppend(bcV, bcB);
                        }

                        // After the last piece a spike is added at the final boundary. It is
                        // skipped when that boundary is the first control point, as on a closed
                        // loop, where the start spike already covers it.
                        if (i + 1 == CPLocList.Count - 1)
                        {
                            k1 = CPLocList[i + 1].LOC.P; ;
                            kn1 = CPLocList[i + 1].Offset;

                            bContinue = true;
                            if (CP_closestate && EVDirection == EVDirectionOptionType.Inside)
                            {
                                if (!gp.IsVisible(kn1) && !gp.IsOutlineVisible(kn1, Pens.Black))
                                    bContinue = false;
                            }

                            if (bContinue)
                            {
                                if (!clsFunction.IsTheSamePoint(k1, CPs[0], ""))
                                {
                                    bcB = new List<PointF>();
                                    bcB.Add(k1);
                                    for (int gi = 0; gi < this.EVStrokeTimes; gi++)
                                    {
                                        bcB.Add(new PointF(kn1.X, kn1.Y));
                                        bcB.Add(new PointF(k1.X, k1.Y));
                                    }

                                    bcV = clsFunction.PointsAppend(bcV, bcB);
                                }
                            }
                        }

                        sp = clsFunction.PointsAppend(sp, bcV);
                    }
                }
                else
                {
                    // Each V reaches half of SB_L along the path before and after its boundary.
                    // With SB_L 20 that is 10 on each side.
                    rangeLength = rangeLength * 0.5f;
                    List<PointF> pf1 = new List<PointF>();
                    List<PointF> pf2 = new List<PointF>();

                    for (i = 0; i < CPLocList.Count; i++)
                    {
                        #region 设置目标

                        int j1 = 0;
                        double d1 = 0;
                        PointF t1 = PointF.Empty;
                        // t1 lies rangeLength back from boundary i. The pieces before it are
                        // summed from i - 1 backward. On a closed outline with more than one piece
                        // the sum wraps to the last piece; otherwise t1 stays empty. j1 limits the
                        // walk to one full round.
                        int j3 = i - 1;//头索引
                        do
                        {
                            if (j3 < 0)
                            {
                                if (CP_closestate && bc_LList.Count > 1)
                                    j3 = bc_LList.Count - 1;
                                else
                                    break;
                            }

                            d1 += bc_LList[j3];
                            // When the total lands exactly on rangeLength, t1 is the start of
                            // piece j3.
                            if (d1 == rangeLength)
                            {
                                t1 = CPLocList[j3].LOC.P;
                                break;
                            }
                            if (d1 > rangeLength)
                            {
                                // The point is placed inside piece j3, measured from its start. If
                                // the pieces before the boundary are 6 and then 8 long, the sums
                                // are 6 and then 14. The point then sits 4 into the 8-long piece,
                                // which is 10 back from the boundary.
                                NodeInBC pt = clsFunction.GetLocationOnBC_Distance(bcList[j3], d1 - rangeLength);
                                // A NaN parameter throws, and the outer catch then returns sp. At
                                // this stage sp is still empty.
                                if (!float.IsNaN(pt.CP_t))
                                    t1 = pt.P;
                                else
                                    throw new System.Exception("Error!");
                                break;
                            }
                            j3--;
                            j1++;
                        } while (j1 < bc_LList.Count);

                        j1 = 0;
                        d1 = 0;
                        PointF t2 = PointF.Empty;
                        // t2 lies rangeLength forward from boundary i, summing pieces from i
                        // onward. For the last boundary the index starts past the end, so it wraps
                        // to 0 on a closed outline and otherwise leaves t2 empty.
                        int j4 = i;//尾索引
                        do
                        {
                            if (j4 > bc_LList.Count - 1)
                            {
                                if (CP_closestate && bc_LList.Count > 1)
                                    j4 = 0;
                                else
                                    break;
                            }

                            d1 += bc_LList[j4];
                            if (d1 == rangeLength)
                            {
                                t2 = CPLocList[j4 + 1].LOC.P;
                                break;
                            }
                            if (d1 > rangeLength)
                            {
                                // If pieces of 6 and then 8 follow the boundary, the sum reaches
                                // 14 in the second piece. The point then sits 10 - 6 = 4 into that
                                // piece.
                                NodeInBC pt = clsFunction.GetLocationOnBC_Distance(bcList[j4], rangeLength - (d1 - bc_LList[j4]));
                                if (!float.IsNaN(pt.CP_t))
                                    t2 = pt.P;
                                else
                                    throw new System.Exception("Error!");
                                break;
                            }
                            j4++;
                            j1++;
                        } while (j1 < bc_LList.Count);

                        pf1.Add(t1);
                        pf2.Add(t2);

                        #endregion
                    }

                    // Each V goes t1, offset, t2 at the start of piece i. The running stitches
                    // along the piece follow.
                    for (i = 0; i < CPLocList.Count - 1; i++)
                    {
                        List<PointF> bcV = new List<PointF>();

                        bool bContinue = true;
                        if (CP_closestate && EVDirection == EVDirectionOptionType.Inside)
                        {
                            if (!gp.IsVisible(CPLocList[i].Offset) && !gp.IsOutlineVisible(CPLocList[i].Offset, Pens.Black))
                                bContinue = false;
                        }

                        if (bContinue)
                        {
                            if (!pf1[i].IsEmpty)
                            {
                                // t1 is skipped when it lies within one pixel of the previous
                                // stitch, which is usually the end of the previous run.
                                if ((sp.Count <= 0) || ((sp.Count > 0) && (clsFunction.GetTwoPointDistance(sp[sp.Count - 1], pf1[i]) > 1)))
                                    sp.Add(pf1[i]);
                            }

                            sp.Add(CPLocList[i].Offset);

                            if (!pf2[i].IsEmpty)
                                sp.Add(pf2[i]);
                        }
                        // GenVStitchSteps trims half a stitch from each end of the piece. The run
                        // therefore links this V's t2 to the next V's t1.
                        if (bc_LList[i] > this.SB_L)
                        {
                            List<PointF> bcB = GenVStitchSteps(bcList[i], bc_LList[i]);
                            sp = clsFunction.PointsAppend(sp, bcB);
                        }

                        // The closing V at the final boundary is added only when the first and
                        // last boundaries are different points.
                        if (i + 1 == CPLocList.Count - 1 && !clsFunction.IsTheSamePoint(CPLocList[0].LOC.P, CPLocList[CPLocList.Count - 1].LOC.P, ""))
                        {
                            bContinue = true;
                            if (CP_closestate && EVDirection == EVDirectionOptionType.Inside)
                            {
                                if (!gp.IsVisible(CPLocList[i + 1].Offset) && !gp.IsOutlineVisible(CPLocList[i + 1].Offset, Pens.Black))
                                    bContinue = false;
                            }

                            if (bContinue)
                            {
                                PointF pf = pf1[i + 1];
                                if (!pf.IsEmpty)
                                {
                                    if ((sp.Count <= 0) || ((sp.Count > 0) && (clsFunction.GetTwoPointDistance(sp[sp.Count - 1], pf) > 1)))
                                        sp.Add(pf);
                                }

                                sp.Add(CPLocList[i + 1].Offset);

                                if (!pf2[i + 1].IsEmpty)
                                    sp.Add(pf2[i + 1]);
                            }
                        }
                    }
                }

                // A closed outline always ends back on its first stitch.
                if (CP_closestate && sp[sp.Count - 1] != sp[0])
                    sp.Add(new PointF(sp[0].X, sp[0].Y));

                return sp;
            }
            catch
            {
                return sp;
            }
        }

        /// <summary>
        /// Emits running stitches along one piece of length L. It uses steps near SB_L and repeats
        /// each step as EVStitchTimes asks. A length of zero or less, or any exception, gives the
        /// list built so far.
        /// </summary>
        private List<PointF> GenEStitchSteps(List<PointF> BCs, double L)
        {
            List<PointF> sp = new List<PointF>();
            try
            {
                if (L <= 0) return sp;

                double stepCount = 0, stepLength = 0;
                PointF p1, p2;

                // If L is 45 and SB_L is 20, the ceiling gives 3 steps of 15. Two steps of 22.5
                // are closer (2.5 against 5), so 2 are used. When the ceiling is 1, dividing by
                // zero in double arithmetic gives infinity, so the count stays 1.
                stepCount = Math.Ceiling(L / SB_L);
                stepLength = Convert.ToDouble((L / stepCount).ToString("0.00"));

                if (Math.Abs(SB_L - stepLength) > Math.Abs(SB_L - (L / (stepCount - 1))))
                {
                    stepCount -= 1;
                    stepLength = Convert.ToDouble((L / stepCount).ToString("0.00"));
                }

                // A single step joins the first and last Bezier points directly.
                if (stepCount == 1)
                {
                    p1 = BCs[0];
                    p2 = BCs[BCs.Count - 1];

                    sp.Add(p1);
                    sp.Add(p2);

                    // Three passes add a return to p1 and another trip to p2. Five passes add one
                    // more such round trip.
                    if (EVStitchTimes >= 3)
                    {
                        sp.Add(new PointF(p1.X, p1.Y));
                        sp.Add(new PointF(p2.X, p2.Y));

                        if (EVStitchTimes == 5)
                        {
                            sp.Add(new PointF(p1.X, p1.Y));
                            sp.Add(new PointF(p2.X, p2.Y));
                        }
                    }
                }
                else
                {
                    // For running points a, b, c with EVStitchTimes 3, the output is a, b, a, b,
                    // c, b, c. Each step is sewn forward, back, and forward again.
                    List<PointF> runningPoints2 = clsFunction.funRunningPath(Convert.ToSingle(stepLength), BCs.ToArray());
                    if (runningPoints2.Count > 0)
                    {
                        p1 = new PointF(runningPoints2[0].X, runningPoints2[0].Y);
                        sp.Add(p1);

                        int j = 1;
                        while (j < runningPoints2.Count)
                        {
                            p2 = new PointF(runningPoints2[j].X, runningPoints2[j].Y);
                            sp.Add(p2);
                            if (EVStitchTimes >= 3)
                            {
                                sp.Add(new PointF(p1.X, p1.Y));
                                sp.Add(new PointF(p2.X, p2.Y));
                                if (EVStitchTimes == 5)
                                {
                                    sp.Add(new PointF(p1.X, p1.Y));
                                    sp.Add(new PointF(p2.X, p2.Y));
                                }
                            }
                            p1 = new PointF(p2.X, p2.Y);
                            j++;
                        }
                    }
                }

                return sp;
            }
            catch
            {
                return sp;
            }
        }



        /// <summary>
        /// Emits running stitches for a V-mode piece after trimming SB_L / 2 from each end, so the
        /// run meets the neighbouring V arms. Pieces no longer than SB_L, failed lookups and
        /// exceptions give no stitches from this method.
        /// </summary>
        private List<PointF> GenVStitchSteps(List<PointF> BCs, double BC_L)
        {
            List<PointF> sp = new List<PointF>();
            try
            {
                if (BC_L <= SB_L) return sp;

                //归一化
                List<PointF> bcGen = new List<PointF>();
                bool bErr = false;
                // The trim points are looked up by distance from the piece start. One is at SB_L /
                // 2 and the other at BC_L - SB_L / 2.
                NodeInBC loc1 = clsFunction.GetLocationOnBC_Distance(BCs, SB_L / 2);
                if (!float.IsNaN(loc1.CP_t))
                {
                    NodeInBC loc2 = clsFunction.GetLocationOnBC_Distance(BCs, BC_L - (SB_L / 2));
                    if (!float.IsNaN(loc2.CP_t))
                    {
                        // The first point must come before the second, compared by segment index
                        // and then by parameter. Otherwise the section is treated as an error.
                        if (((loc1.CP_Idx == loc2.CP_Idx) && (loc1.CP_t < loc2.CP_t)) || (loc1.CP_Idx < loc2.CP_Idx))
                            bcGen = clsFunction.GetBeziersSection(loc1, loc2, BCs);
                        else
                            bErr = true;
                    }
                    else
                        bErr = true;
                }
                else
                    bErr = true;

                if (bErr || bcGen.Count <= 0) return sp;

                // The step count is based on the trimmed length. For BC_L 50 and SB_L 20 the
                // trimmed length is 30, and the ceiling gives 2 steps of 15. One step of 30 is
                // further from 20 (10 against 5), so 2 steps are kept.
                BC_L = clsFunction.GetBeziersLength(bcGen);

                double stepCount = Math.Ceiling(BC_L / SB_L);
                double stepLength = Convert.ToDouble((BC_L / stepCount).ToString("0.00"));
                if (Math.Abs(SB_L - stepLength) > Math.Abs(SB_L - (BC_L / (stepCount - 1))))
                {
                    stepCount -= 1;
                    stepLength = Convert.ToDouble((BC_L / stepCount).ToString("0.00"));
                }

                PointF p1, p2;
                if (stepCount == 1)
                {
                    p1 = bcGen[0];
                    p2 = bcGen[bcGen.Count - 1];
                    //当路径距离小于1像素不返回针步
                    if (clsFunction.GetTwoPointDistance(p1, p2) > 1)
                    {
                        sp.Add(p1);
                        sp.Add(p2);

                        if (EVStitchTimes >= 3)
                        {
                            sp.Add(new PointF(p1.X, p1.Y));
                            sp.Add(new PointF(p2.X, p2.Y));

                            if (EVStitchTimes == 5)
                            {
                                sp.Add(new PointF(p1.X, p1.Y));
                                sp.Add(new PointF(p2.X, p2.Y));
                            }
                        }
                    }
                }
                else
                {
                    List<PointF> runningPoints2 = clsFunction.funRunningPath(Convert.ToSingle(stepLength), bcGen.ToArray());
                    if (runningPoints2.Count > 0)
                    {
                        p1 = new PointF(runningPoints2[0].X, runningPoints2[0].Y);
                        sp.Add(p1);
                        int j = 1;
                        while (j < runningPoints2.Count)
                        {
                            p2 = new PointF(runningPoints2[j].X, runningPoints2[j].Y);
                            sp.Add(p2);
                            if (EVStitchTimes >= 3)
                            {
                                sp.Add(new PointF(p1.X, p1.Y));
                                sp.Add(new PointF(p2.X, p2.Y));
                                if (EVStitchTimes == 5)
                                {
                                    sp.Add(new PointF(p1.X, p1.Y));
                                    sp.Add(new PointF(p2.X, p2.Y));
                                }
                            }
                            p1 = new PointF(p2.X, p2.Y);
                            j++;
                        }
                    }
                }

                return sp;
            }
            catch
            {
                return sp;
            }
        }

        /// <summary>
        /// Holds one piece boundary. LOC carries only its point on the outline, with -1 in its
        /// other fields. Offset is the point Stroke_H away on the chosen side, used as the E spike
        /// tip or the V apex.
        /// </summary>
        private struct strokeinfo
        {
            internal NodeInBC LOC;
            internal PointF Offset;
        }
    }


}
