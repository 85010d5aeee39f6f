/*
 * Geometry helpers for polylines and chains of cubic Bezier control points. A chain is read as
 * shared-end segments, where segment k starts at index 3k. Self-crossing polylines are trimmed to
 * their longest loop-free piece. Chains are cut into sections between NodeInBC positions (segment
 * index CP_Idx, parameter CP_t, point P), and two curves are joined at a crossing or an extension.
 * The sectioning and joining methods all rely on the single-parameter split, which returns seven
 * control points for the two halves. All methods are static and share no state; lengths, offsets
 * and direction sorting are small standalone helpers.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;
using CommonLib;
using static CommonLib.ZH_StitchGlobal;

namespace PicStitch
{
    public partial class clsFunction
    {
        /// <summary>
        /// Cuts a self-crossing polyline into loop-free pieces and returns the longest. Each pass
        /// finds the first crossing of segment (i-1,i) with a later segment (j-1,j) and splits the
        /// points at it into the loop between them and the path with the loop removed. The longer
        /// piece is kept as the working polyline and the shorter is filed. The scan repeats until
        /// nothing crosses. Pieces shorter than ConvertToPixel(30) are dropped, and if none is long
        /// enough the input list itself is returned.
        /// </summary>
        internal static List<PointF> Lines_TrimIntersection1(List<PointF> lines)
        {
            // Filed pieces and their lengths are kept in step by index, so the longest can be
            // picked at the end.
            List<List<PointF>> lstLine = new List<List<PointF>>();
            List<Double> lstLength = new List<Double>();
            try
            {
                // Works on a copy, so the input stays intact and can still be the fallback result.
                List<PointF> AllPoints = new List<PointF>(lines);
                bool isIntersection = false;
                do
                {
                    isIntersection = false;
                    for (int i = 1; i < AllPoints.Count; i++)
                    {
                        //注意要從該線段的下一個節點才開始Get Intersection
                        PointF point1 = AllPoints[i-1];
                        PointF point2 = AllPoints[i];

                        List<PointF> reversePoints = new List<PointF>();
                        // j starts at i+2, so the next segment, which shares point2, is never
                        // tested; that shared end would otherwise count as a crossing on every
                        // pass.
                        for (int j = i + 2; j < AllPoints.Count; j++)
                        {
                            PointF point3 = AllPoints[j - 1];
                            PointF point4 = AllPoints[j];

                            PointF newPoint = PointF.Empty;
                            // A crossing of the first and last segments that sits on AllPoints[0]
                            // is the join of a closed outline rather than a loop, so the next j is
                            // tried instead.
                            if (GetIntersection(point1, point2, point3, point4, out newPoint))
                            {
                                //左上方第一個和最後一個的端點相交 重新檢查
                                if (i == 1 && j == AllPoints.Count - 1 && IsTheSamePoint(newPoint, AllPoints[0], "0.00"))
                                    continue;

                                // Example: with six points, i=1 and j=4, points1 takes [P0] and
                                // points2 takes [P1,P2,P3]. For a crossing X that matches none of
                                // point2, point3 or point4, points2 becomes the loop
                                // [X,P1,P2,P3,X] and points1 becomes [P0,X,P4,P5].
                                List<PointF> points1 = AllPoints.GetRange(0, i - 1 + 1);
                                List<PointF> points2 = AllPoints.GetRange(i, j - 1 - i + 1);

                                #region 維護圖型完整

                                //新交點不等於 point2
                                if (!IsTheSamePoint(newPoint, point2, "0.00"))
                                {
                                    // X is inserted only when it differs from point2 under
                                    // IsTheSamePoint with the "0.00" format, so a crossing on
                                    // point2 adds no duplicate vertex.
                                    points2.Insert(0, newPoint);
                                    points1.Add(newPoint);
                                }
                                //新交點不等於 point3
                                if (!IsTheSamePoint(newPoint, point3, "0.00"))
                                {
                                    // Appending X closes the loop at the same point where it
                                    // began.
                                    points2.Add(newPoint);

                                    //新點等於 point4
                                    if (IsTheSamePoint(newPoint, point4, "0.00"))
                                    {
                                        // When X lands on point4, the tail starts after j so
                                        // point4 is not repeated; when j is the last point there
                                        // is no tail to add.
                                        if (j + 1 < AllPoints.Count)
                                            points1.AddRange(AllPoints.GetRange(j + 1, AllPoints.Count - j - 1));
                                    }
                                    else
                                        points1.AddRange(AllPoints.GetRange(j, AllPoints.Count - j));
                                }

                                #endregion 維護圖型完整

                                // dis1 is the loop's length and dis2 is the length of the path
                                // with the loop cut out.
                                double dis1 = GetLinesLength(points2.ToArray());
                                double dis2 = GetLinesLength(points1.ToArray());

                                // The longer piece is kept for the next pass because it may still
                                // cross itself. On a tie the loop is kept.
                                if (dis1 >= dis2)
                                {
                                    AllPoints = new List<PointF>(points2);

                                    //size大於30時
                                    if (dis2 >= ConvertToPixel(30))
                                    {
                                        lstLine.Add(points1);
                                        lstLength.Add(dis2);
                                    }
                                }
                                else
                                {
                                    AllPoints = new List<PointF>(points1);

                                    //size大於30時
                                    if (dis1 >= ConvertToPixel(30))
                                    {
                                        lstLine.Add(points2);
                                        lstLength.Add(dis1);
                                    }
                                }
                                // Indices no longer match the new AllPoints, so both loops are
                                // left and the scan restarts from the first segment.
                                isIntersection = true;
                                break;
                            }
                        }

                        if (isIntersection)
                        {
                            break;
                        }
                    }
                }
                while (isIntersection);

                // The piece left when no crossing remains competes with the filed ones under the
                // same length threshold.
                if (AllPoints.Count > 1)
                {
                    double len = GetLinesLength(AllPoints.ToArray());

                    //size大於30時
                    if (len >= ConvertToPixel(30))
                    {
                        lstLine.Add(AllPoints);
                        lstLength.Add(len);
                    }
                }

                #region 選出線段最長的

                // Linear scan for the longest piece; on equal lengths the first one filed wins.
                if (lstLength.Count > 0)
                {
                    int index = 0;
                    for (int i = 1; i < lstLength.Count; i++)
                    {
                        if (lstLength[i] > lstLength[index])
                            index = i;
                    }
                    return lstLine[index];
                }

                #endregion 選出線段最長的
                return lines;
            }
            catch (Exception ex)
            {
                // Any failure is rethrown as a new Exception whose message is the method name plus
                // the inner message.
                throw new Exception("Lines_TrimIntersection:" + ex.Message);
            }
        }
        /// <summary>
        /// Cuts a Bezier chain into one control-point list per stretch between consecutive nodes. A
        /// stretch from the chain start to the first node is added unless the first node already
        /// sits at index 0 with t=0. The last stretch runs to the first node again when the chain
        /// is a closed loop, and to the chain end otherwise. Pairs whose points match are skipped.
        /// Nodes must be ordered along the chain. An empty Nodes list throws at Nodes[0] and yields
        /// an empty result, and any later failure returns the sections built so far.
        /// </summary>
        internal static List<List<PointF>> GetBeziersSection(List<NodeInBC> Nodes, List<PointF> BCs)
        {
            List<List<PointF>> lstCps = new List<List<PointF>>();
            try
            {
                // Straight chains are rebuilt as polylines from the segment end points. Curved
                // chains are cut per pair by the overload below.
                bool Is_their_Lines = CheckBeziersAreLines(BCs);
                bool IsClosed = IsClosedLoop(BCs);
                if (Is_their_Lines)
                {
                    List<PointF> lstBCs = new List<PointF>();
                    // Every third point is a segment end, so lstBCs holds the polyline vertices:
                    // 3n+1 control points give n+1 vertices.
                    for (int i = 0; i < BCs.Count; i = i + 3)
                        lstBCs.Add(BCs[i]);

                    List<NodeInBC> lstNodes = new List<NodeInBC>();
                    // CP_Idx is divided by 3 in place to turn a control-point index into a vertex
                    // index, so the caller's NodeInBC objects are changed.
                    for (int i = 0; i < Nodes.Count; i++)
                        Nodes[i].CP_Idx = Nodes[i].CP_Idx / 3;

                    NodeInBC prev = new NodeInBC();
                    NodeInBC current = new NodeInBC();

                    // Runs Nodes.Count+1 times: pair (prev,current) is (start or Nodes[i-1],
                    // Nodes[i]), and the extra pass pairs the last node with the end or, for a
                    // closed loop, with Nodes[0].
                    for (int i = 0; i <= Nodes.Count; i++)
                    {
                        if (i == 0)
                        {
                            // A first node at the chain's very start leaves no stretch before it.
                            if (Nodes[0].CP_Idx == 0 && Nodes[0].CP_t == 0.0f)
                            {
                                continue;
                            }
                            prev.CP_Idx = 0;
                            prev.CP_t = 0.0f;
                            prev.P = BCs[0];
                        }
                        else
                            prev = Nodes[i-1];

                        // Open chains end at the last vertex with t=1; closed chains wrap back to
                        // the first node.
                        if (i == Nodes.Count)
                        {
                            if (IsClosed)
                                current = Nodes[0];
                            else
                            {
                                current = new NodeInBC();
                                current.CP_Idx = lstBCs.Count - 1;
                                current.CP_t = 1.0f;
                                current.P = lstBCs[lstBCs.Count - 1];
                            }
                        }
                        else
                            current = Nodes[i];

                        // IsTheSamePoint is called with the "" format here; a pair that matches
                        // yields no section.
                        if (!IsTheSamePoint(prev.P, current.P, ""))
                        {
                            int i1 = prev.CP_Idx;
                            int i2 = current.CP_Idx;
                            List<PointF> Cps = new List<PointF>();
                            // Both nodes on the same straight segment with prev before current:
                            // the section is just the two node points.
                            if (i1 == i2 && prev.CP_t < current.CP_t)
                            {
                                Cps.Add(prev.P);
                                Cps.Add(current.P);
                            }
                            else
                            {
                                // Otherwise the vertices from i1 to i2 are taken. When i2 is not
                                // after i1, the range wraps past the end: i1..last followed by
                                // 0..i2.
                                if (i2 > i1)
                                    Cps = lstBCs.GetRange(i1, i2 - i1 + 1);
                                else
                                {
                                    Cps = lstBCs.GetRange(i1, lstBCs.Count - i1);
                                    Cps = PointsAppend(Cps, lstBCs.GetRange(0, i2 + 1));
                                }
                                // The first vertex is replaced by the node point, so the section
                                // starts exactly at prev rather than at its segment's start
                                // vertex.
                                Cps[0] = new PointF(prev.P.X, prev.P.Y);
                                // The end node is appended only when it lies inside its segment;
                                // at t=0 it coincides with vertex i2, which is already the last
                                // point.
                                if (current.CP_t > 0.0f)
                                    Cps.Add(current.P);
                            }

                            if (Cps.Count > 0)
                            {
                                // The polyline is turned back into cubic control points of type
                                // LINE so every section has the same format as the curved branch.
                                Cps = ConvertToBezierCurves(VectorPathType.LINE, Cps);
                                lstCps.Add(Cps);
                            }
                        }
                    }
                }
                else
                {
                    NodeInBC prev = new NodeInBC();
                    NodeInBC current = new NodeInBC();

                    for (int i = 0; i <= Nodes.Count; i++)
                    {
                        if (i == 0)
                        {
                            if (Nodes[0].CP_Idx == 0 && Nodes[0].CP_t == 0.0f)
                            {
                                continue;
                            }
                            prev.CP_Idx = 0;
                            prev.CP_t = 0.0f;
                            prev.P = BCs[0];
                        }
                        else
                            prev = Nodes[i - 1];

                        if (i == Nodes.Count)
                        {
                            if (IsClosed)
                                current = Nodes[0];
                            else
                            {
                                current = new NodeInBC();
                                // The end marker here uses the index of the last control point
                                // with t=1.
                                current.CP_Idx = BCs.Count - 1;
                                current.CP_t = 1.0f;
                                current.P = BCs[BCs.Count - 1];
                            }
                        }
                        else
                            current = Nodes[i];

                        if (!IsTheSamePoint(prev.P, current.P, ""))
                            lstCps.Add(GetBeziersSection(prev, current, BCs));
                    }
                }
                return lstCps;
            }
            catch
            {
                // Failures are swallowed and return whatever sections were collected before the
                // error.
                return lstCps;
            }
        }
        /// <summary>
        /// Returns the control points of the chain between two nodes. Within one segment, the node
        /// parameters pick the whole segment, its head, its tail or its middle piece. Across
        /// segments, it walks segment starts from id1 to id2 in steps of 3 and trims the first and
        /// last segments at their node parameters. Any failure returns what was gathered so far.
        /// </summary>
        internal static List<PointF> GetBeziersSection(NodeInBC SI_1, NodeInBC SI_2, List<PointF> BCs)
        {
            List<PointF> lstCps = new List<PointF>();

            try
            {
                int id1 = SI_1.CP_Idx;
                int id2 = SI_2.CP_Idx;

                // Same segment: both nodes share one set of four control points starting at id1.
                if (id1 == id2)
                {
                    //兩個點在同一bazier線段
                    if (SI_1.CP_t != 0.0f && SI_1.CP_t != 1.0f && SI_2.CP_t != 0.0f && SI_2.CP_t != 1.0f)
                    {
                        // The two-parameter split returns ten points, the pieces [0,t1], [t1,t2]
                        // and [t2,1] sharing end points, so GetRange(3,4) is the middle piece.
                        PointF[] sPoints = GenSplitBezierCurves(BCs.GetRange(id1, 4).ToArray(), SI_1.CP_t, SI_2.CP_t);
                        List<PointF> list = ConvertToPointFList(sPoints);
                        list = list.GetRange(3, 4);
                        return list;
                    }
                    else
                    {
                        // Only the cases (t1=0, t2=1), (t1=0, t2 inside) and (t1 inside, t2=1) add
                        // points; any other mix on one segment returns an empty list.
                        if (SI_1.CP_t == 0.0f)
                        {
                            if (SI_2.CP_t == 1.0f)
                            {
                                List<PointF> Cps = BCs.GetRange(id1, 4);
                                lstCps = PointsAppend(lstCps, Cps);
                            }
                            else
                            {
                                // The seven-point split holds the head [0,t] at indices 0..3 and
                                // the tail [t,1] at 3..6; the head is taken here because the
                                // section ends at SI_2.
                                PointF[] sPoints = GenSplitBezierCurves(BCs.GetRange(id1, 4).ToArray(), SI_2.CP_t).ToArray();
                                List<PointF> list = ConvertToPointFList(sPoints);
                                list = list.GetRange(0, 4);
                                lstCps = PointsAppend(lstCps, list);
                            }
                        }
                        else if (SI_2.CP_t == 1.0f)
                        {
                            PointF[] sPoints = GenSplitBezierCurves(BCs.GetRange(id1, 4).ToArray(), SI_1.CP_t).ToArray();
                            List<PointF> list = ConvertToPointFList(sPoints);
                            list = list.GetRange(3, 4);
                            lstCps = PointsAppend(lstCps, list);
                        }
                    }
                }
                else
                {
                    // When id2 comes before id1 on a closed chain, the walk runs past the end and
                    // wraps. The last control point equals the first, so the period is
                    // BCs.Count-1.
                    for (int k = id1; k <= (id2 < id1 ? id2 + BCs.Count - 1 : id2); k = k + 3)
                    {
                        // Example: 13 points (segments at 0,3,6,9), id1=9, id2=3: k runs 9,12,15
                        // and maps to i=9,0,3.
                        int i = id2 < id1 ? k % (BCs.Count - 1) : k;
                        if (i == id1)            //the first node
                        {
                            // A start node at t=1 sits at its segment's end, so that segment adds
                            // nothing.
                            if (SI_1.CP_t == 1.0f)
                                continue;
                            else if (SI_1.CP_t == 0.0f)
                            {
                                List<PointF> Cps = BCs.GetRange(i, 4);
                                lstCps = PointsAppend(lstCps, Cps);
                            }
                            else
                            {
                                PointF[] sPoints = GenSplitBezierCurves(BCs.GetRange(i, 4).ToArray(), SI_1.CP_t).ToArray();
                                List<PointF> list = ConvertToPointFList(sPoints);
                                list = list.GetRange(3, 4);
                                lstCps = PointsAppend(lstCps, list);
                            }
                        }
                        else if (i == id2)
                        {
                            // An end node at t=0 sits at its segment's start, so the walk stops
                            // without adding it.
                            if (SI_2.CP_t == 0.0f)
                                break;
                            else if (SI_2.CP_t == 1.0f)
                            {
                                List<PointF> Cps = BCs.GetRange(i, 4);
                                lstCps = PointsAppend(lstCps, Cps);
                            }
                            else
                            {
                                PointF[] sPoints = GenSplitBezierCurves(BCs.GetRange(i, 4).ToArray(), SI_2.CP_t).ToArray();
                                List<PointF> list = ConvertToPointFList(sPoints);
                                list = list.GetRange(0, 4);
                                lstCps = PointsAppend(lstCps, list);
                            }
                        }
                        else
                        {
                            // Segments strictly between the two nodes are added whole.
                            List<PointF> Cps = BCs.GetRange(i, 4);
                            lstCps = PointsAppend(lstCps, Cps);
                        }
                    }
                }
                return lstCps;
            }
            catch
            {
                return lstCps;
            }
        }
        /// <summary>
        /// Joins the end of From_CP to the start of To_CP. It first looks for a real crossing:
        /// curve/curve, line/line or mixed. On a crossing it trims both to it and returns -1.
        /// Otherwise it tries extending them to meet and returns 1 on success, or 0 when they
        /// cannot be joined. On success nFrom_CP keeps From's start and ends at the joint, and
        /// nTo_CP starts at the joint and keeps To's end. In the split cases each input is handled
        /// as a single four-point cubic segment.
        /// </summary>
        internal static int ConnectTwoBezierCurves(List<PointF> From_CP, List<PointF> To_CP, ref List<PointF> nFrom_CP, ref List<PointF> nTo_CP)
        {
            int result = 0;
            try
            {
                // Copies, so the inputs are not changed.
                List<PointF> lstFrom = new List<PointF>(From_CP);
                List<PointF> lstTo = new List<PointF>(To_CP);

                int idxFrom = lstFrom.Count - 1;
                int idxTo = lstTo.Count - 1;
                double errFrom;
                // CheckBezierIsLine with tolerance 0.5 decides which of the crossing tests below
                // applies.
                bool isFromLine = CheckBezierIsLine(From_CP.ToArray(), 0.5, out errFrom);

                double errTo;
                bool isToLine = CheckBezierIsLine(To_CP.ToArray(), 0.5, out errTo);

                float t1 = float.NaN;
                float t2 = float.NaN;
                PointF point = PointF.Empty;

                #region 若兩線段皆為bezier曲線時，檢測是否相交
                if (!isFromLine && !isToLine)
                {
                    if (TwoBezierIntersect(lstFrom, lstTo, ref t1, ref t2))
                    {
                        if (!float.IsNaN(t1) && !float.IsNaN(t2))
                        {
                            PointF[] outPoints;
                            // From keeps its head up to t1 (split indices 0..3). To keeps its tail
                            // from t2 (indices 3..6).
                            outPoints = GenSplitBezierCurves(lstFrom.ToArray(), t1).ToArray();
                            nFrom_CP = ConvertToPointFList(outPoints);
                            nFrom_CP = nFrom_CP.GetRange(0, 4);

                            outPoints = GenSplitBezierCurves(lstTo.ToArray(), t2).ToArray();
                            nTo_CP = ConvertToPointFList(outPoints);
                            nTo_CP = nTo_CP.GetRange(3, 4);
                            result = -1;
                            return result;
                        }
                    }
                }
                #endregion

                #region 若兩線段皆為直線
                if (isFromLine && isToLine)
                {
                    // Line case: the crossing is tested between the chords from first to last
                    // control point of each segment.
                    if (GetIntersection(lstFrom[0], lstFrom[idxFrom], lstTo[0], lstTo[idxTo], out point))
                    {
                        List<PointF> tempPoints = new List<PointF>();
                        tempPoints.Add(lstFrom[0]);
                        tempPoints.Add(point);
                        // Each trimmed line is turned back into cubic control points of type LINE,
                        // so callers get the same format as in the curve cases.
                        tempPoints = ConvertToBezierCurves(VectorPathType.LINE, tempPoints);
                        nFrom_CP = new List<PointF>(tempPoints);

                        tempPoints = new List<PointF>();
                        tempPoints.Add(point);
                        tempPoints.Add(lstTo[idxTo]);
                        tempPoints = ConvertToBezierCurves(VectorPathType.LINE, tempPoints);
                        nTo_CP = new List<PointF>(tempPoints);
                        result = -1;
                        return result;
                    }
                }
                #endregion

                #region 若其中一條為直線時
                if (!isFromLine && isToLine)
                {
                    List<NodeInBC> lstNode = new List<NodeInBC>();
                    // Only the first crossing node returned, lstNode[0], is used; its CP_t cuts
                    // the curve and its P ends the line.
                    if (GetIntersection(lstFrom.ToArray(), lstTo[0], lstTo[idxTo], out lstNode))
                    {
                        PointF[] outPoints = GenSplitBezierCurves(lstFrom.ToArray(), lstNode[0].CP_t).ToArray();
                        nFrom_CP = ConvertToPointFList(outPoints);
                        nFrom_CP = nFrom_CP.GetRange(0, 4);

                        List<PointF> tempPoints = new List<PointF>();
                        tempPoints.Add(lstNode[0].P);
                        tempPoints.Add(lstTo[idxTo]);
                        tempPoints = ConvertToBezierCurves(VectorPathType.LINE, tempPoints);
                        nTo_CP = new List<PointF>(tempPoints);
                        result = -1;
                        return result;
                    }
                }
                if (isFromLine && !isToLine)
                {
                    List<NodeInBC> lstNode = new List<NodeInBC>();
                    // Mirror of the case above: To is the curve and is cut at the node, while From
                    // becomes the line from its start to the node point.
                    if (GetIntersection(lstTo.ToArray(), lstFrom[0], lstFrom[idxFrom], out lstNode))
                    {
                        PointF[] outPoints = GenSplitBezierCurves(lstTo.ToArray(), lstNode[0].CP_t).ToArray();
                        nTo_CP = ConvertToPointFList(outPoints);
                        nTo_CP = nTo_CP.GetRange(3, 4);

                        List<PointF> tempPoints = new List<PointF>();
                        tempPoints.Add(lstFrom[0]);
                        tempPoints.Add(lstNode[0].P);
                        tempPoints = ConvertToBezierCurves(VectorPathType.LINE, tempPoints);
                        nFrom_CP = new List<PointF>(tempPoints);
                        result = -1;
                        return result;
                    }
                }
                #endregion

                #region 若兩條線段皆為直線且其中一條有旁邊參與
                if (isFromLine && isToLine)
                {
                    // No crossing on the segments themselves: the infinite lines through each
                    // segment's first two control points are intersected. An empty PointF is
                    // treated as no meeting point.
                    point = GetIntersection(lstFrom[0], ConvertToSlope(lstFrom[0], lstFrom[1]), lstTo[0], ConvertToSlope(lstTo[0], lstTo[1]));
                    if (!point.IsEmpty)
                    {
                        // The point is accepted only when both CheckPointIsOnLine checks pass with
                        // zero tolerance: one built from From's last two control points, the other
                        // from To's first two.
                        if (CheckPointIsOnLine(lstFrom[idxFrom - 1], point, lstFrom[idxFrom], 0f) && CheckPointIsOnLine(lstTo[1], point, lstTo[0], 0f))
                        {
                            List<PointF> tempPoints = new List<PointF>();

                            tempPoints.Add(lstFrom[0]);
                            tempPoints.Add(point);
                            tempPoints = ConvertToBezierCurves(VectorPathType.LINE, tempPoints);
                            nFrom_CP = new List<PointF>(tempPoints);

                            tempPoints = new List<PointF>();
                            tempPoints.Add(point);
                            tempPoints.Add(lstTo[idxTo]);
                            tempPoints = ConvertToBezierCurves(VectorPathType.LINE, tempPoints);
                            nTo_CP = new List<PointF>(tempPoints);
                            // Result 1 marks a joint reached by extension rather than by an
                            // existing crossing.
                            result = 1;
                            return result;
                        }
                    }
                }
                #endregion 若兩條線段皆為直線且其中一條有旁邊參與
                else
                {
                    #region 若其中一線段有旁邊參與時
                    // For cases other than two lines, TwoBezierExtend gives t1 to trim From, or t2
                    // to trim To, or just a meeting point, and the first of these that is set
                    // decides the branch.
                    if (TwoBezierExtend(lstFrom, lstTo, ref t1, ref t2, ref point) && (!float.IsNaN(t1) || !float.IsNaN(t2) || !point.IsEmpty))
                    {
                        // From is cut at t1 and To's start point is moved onto the meeting point,
                        // leaving To's inner control points unchanged.
                        if (!float.IsNaN(t1))
                        {
                            PointF[] outPoints;
                            outPoints = GenSplitBezierCurves(lstFrom.ToArray(), t1).ToArray();
                            nFrom_CP = ConvertToPointFList(outPoints);
                            nFrom_CP = nFrom_CP.GetRange(0, 4);

                            nTo_CP = new List<PointF>(lstTo);
                            nTo_CP[0] = new PointF(point.X, point.Y);
                        }
                        else if (!float.IsNaN(t2))
                        {
                            PointF[] outPoints;
                            outPoints = GenSplitBezierCurves(lstTo.ToArray(), t2).ToArray();
                            nTo_CP = ConvertToPointFList(outPoints);
                            nTo_CP = nTo_CP.GetRange(3, 4);

                            nFrom_CP = new List<PointF>(lstFrom);
                            nFrom_CP[3]= new PointF(point.X, point.Y);
                        }
                        else if (!point.IsEmpty)
                        {
                            nFrom_CP = new List<PointF>(lstFrom);
                            nFrom_CP[3] = new PointF(point.X, point.Y);

                            nTo_CP = new List<PointF>(lstTo);
                            nTo_CP[0] = new PointF(point.X, point.Y);
                        }
                        result = 1;
                        return result;
                    }
                    #endregion 若其中一線段有旁邊參與時
                }
                // Returns 0 with nFrom_CP and nTo_CP untouched when no joining case applies.
                result = 0;
                return result;
            }
            catch (Exception ex)
            {
                throw new Exception("ConnectTwoBezierCurves:" + ex.Message);
            }
        }
        /// <summary>
        /// Splits one cubic segment at t by de Casteljau. It returns seven points: indices 0..3 are
        /// the curve over [0,t] and 3..6 the curve over [t,1], with index 3 being the point on the
        /// curve at t. Example: P0=(0,0), P1=(0,10), P2=(10,10), P3=(10,0) at t=0.5 gives
        /// (0,0),(0,5),(2.5,7.5),(5,7.5),(7.5,7.5),(10,5),(10,0). Fewer than four control points
        /// make the indexing throw, and null is returned.
        /// </summary>
        public static List<PointF> GenSplitBezierCurves(PointF[] CP, float t)
        {
            try
            {
                PointF[] outPoints = new PointF[7];
                float t1 = t;
                float t2 = 1 - t;

                outPoints[0].X = CP[0].X;
                outPoints[0].Y = CP[0].Y;

                // Index 1 is P0 moved toward P1 by t, and index 2 is the quadratic blend of
                // P0..P2.
                outPoints[1].X = t2 * CP[0].X + t1 * CP[1].X;
                outPoints[1].Y = t2 * CP[0].Y + t1 * CP[1].Y;

                outPoints[2].X = t2 * t2 * CP[0].X + 2 * t2 * t1 * CP[1].X + t1 * t1 * CP[2].X;
                outPoints[2].Y = t2 * t2 * CP[0].Y + 2 * t2 * t1 * CP[1].Y + t1 * t1 * CP[2].Y;

                // The full cubic blend of all four control points at t.
                outPoints[3].X = t2 * t2 * t2 * CP[0].X + 3 * t2 * t2 * t1 * CP[1].X + 3 * t2 * t1 * t1 * CP[2].X + t1 * t1 * t1 * CP[3].X;
                outPoints[3].Y = t2 * t2 * t2 * CP[0].Y + 3 * t2 * t2 * t1 * CP[1].Y + 3 * t2 * t1 * t1 * CP[2].Y + t1 * t1 * t1 * CP[3].Y;

                // t is flipped to 1-t, so below (1-t) means the original t and the right half is
                // built from P3 backward.
                t = 1 - t;
                outPoints[6].X = CP[3].X;
                outPoints[6].Y = CP[3].Y;

                // Index 5 is P2 moved toward P3 by the original t.
                outPoints[5].X = (1 - t) * CP[3].X + t * CP[2].X;
                outPoints[5].Y = (1 - t) * CP[3].Y + t * CP[2].Y;

                // Index 4 mirrors index 2 from the other end: the quadratic blend of P3, P2 and
                // P1.
                outPoints[4].X = Convert.ToSingle(Math.Pow(1 - t, 2) * CP[3].X + 2 * (1 - t) * t * CP[2].X + t * t * CP[1].X);
                outPoints[4].Y = Convert.ToSingle(Math.Pow(1 - t, 2) * CP[3].Y + 2 * (1 - t) * t * CP[2].Y + t * t * CP[1].Y);

                return ConvertToPointFList(outPoints);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// Cuts one cubic segment at two parameters and returns ten points: pieces [0,t1], [t1,t2]
        /// and [t2,1], each four points, sharing their end points at indices 3 and 6. It splits at
        /// t1, then finds where the original point at t2 lies on the right half and splits that
        /// half there. It returns null when that parameter cannot be found or a split fails.
        /// </summary>
        public static PointF[] GenSplitBezierCurves(PointF[] CP, float t1, float t2)
        {
            List<PointF> Cps = new List<PointF>();
            try
            {
                PointF[] outPoints = GenSplitBezierCurves(CP, t1).ToArray();
                if (outPoints.Length != 0)
                {
                    int k = 0;
                    Cps.Add(new PointF(outPoints[k].X, outPoints[k].Y));
                    Cps.Add(new PointF(outPoints[k + 1].X, outPoints[k + 1].Y));
                    Cps.Add(new PointF(outPoints[k + 2].X, outPoints[k + 2].Y));
                    Cps.Add(new PointF(outPoints[k + 3].X, outPoints[k + 3].Y));
                    // The right half [t1,1] (split indices 3..6) is re-parameterised from 0 to 1,
                    // so t2 no longer applies to it directly.
                    k = 3;
                    List<PointF> tempPoints = new List<PointF>();
                    tempPoints.Add(new PointF(outPoints[k].X, outPoints[k].Y));
                    tempPoints.Add(new PointF(outPoints[k + 1].X, outPoints[k + 1].Y));
                    tempPoints.Add(new PointF(outPoints[k + 2].X, outPoints[k + 2].Y));
                    tempPoints.Add(new PointF(outPoints[k + 3].X, outPoints[k + 3].Y));

                    PointF chk_P;
                    chk_P = new PointF();
                    int idx = -1;
                    double minLen = 0;
                    float t0 = float.NaN;
                    // The point at t2 on the original curve is used to locate the matching
                    // parameter t0 on the right half.
                    chk_P = PointOfFraction(t2, CP);
                    bool isFromLine = CubicEquationSolver_Point(tempPoints.ToArray(), chk_P, out t0);
                    if (!isFromLine)
                    {
                        // When the cubic solve fails, a nearest-point search on the right half
                        // supplies t0. Its result counts only if it gives a non-empty point and a
                        // real t0.
                        OutlineInterpolation CurveLine = new OutlineInterpolation(VectorPathType.POINT, tempPoints.ToArray());
                        chk_P = CurveLine.GetOulinesPointbyNearest(chk_P, ref idx, ref t0, ref minLen);
                        if (chk_P != PointF.Empty && !float.IsNaN(t0))
                            isFromLine = true;
                        CurveLine.Dispose();
                    }

                    if (isFromLine && !float.IsNaN(t0))
                    {
                        chk_P = PointOfFraction(t0, tempPoints.ToArray());
                        // Splitting the right half at t0 yields [t1,t2] at 0..3 and [t2,1] at
                        // 3..6.
                        outPoints = GenSplitBezierCurves(tempPoints.ToArray(), t0).ToArray();
                        if (outPoints.Length != 0)
                        {
                            // Starts at index 1 because index 0 equals the point already stored at
                            // Cps[3].
                            for (k = 1; k < outPoints.Length; k++)
                                Cps.Add(new PointF(outPoints[k].X, outPoints[k].Y));
                            return Cps.ToArray();
                        }
                    }
                }
                return null;
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// Cuts a control-point list at index CPIdx. Both parts include the point at CPIdx. An open
        /// path gives two lists; a closed one gives a single list rotated to start and end at
        /// CPIdx. An out-of-range CPIdx makes GetRange throw, and an empty list is returned.
        /// </summary>
        internal static List<List<ControlPoint>> GenSplitBezierCurves(List<ControlPoint> points, int CPIdx, bool IsClosed)
        {
            List<List<ControlPoint>> lstCps = new List<List<ControlPoint>>();
            try
            {
                List<ControlPoint> points1 = points.GetRange(0, CPIdx + 1);
                // The length is Count-CPIdx, so this part runs from CPIdx to the last point.
                // Example: 7 points and CPIdx=3 give [0..3] and [3..6].
                List<ControlPoint> points2 = points.GetRange(CPIdx, points.Count - points1.Count + 1);
                if (IsClosed)
                {
                    // For a closed path the parts are joined as [3..6] followed by [0..3], so the
                    // outline now begins at the cut point.
                    points2 = PointsAppend(points2, points1);
                    lstCps.Add(points2);
                }
                else
                {
                    lstCps.Add(points1);
                    lstCps.Add(points2);
                }
                return lstCps;
            }
            catch
            {
                return lstCps;
            }
        }
        /// <summary>
        /// Sum of the distances between consecutive points; an empty or one-point array gives 0.
        /// </summary>
        internal static double GetLinesLength(PointF[] lines)
        {
            double len = 0;
            for (int i = 1; i < lines.Length; i++)
                len += GetTwoPointDistance(lines[i - 1], lines[i]);
            return len;
        }
        /// <summary>
        /// Same sum for ControlPoint arrays, with the distance taken from the ControlPoint overload
        /// of GetTwoPointDistance.
        /// </summary>
        internal static double GetLinesLength(ControlPoint[] lines)
        {
            double len = 0;
            for (int i = 1; i < lines.Length; i++)
                len += GetTwoPointDistance(lines[i - 1], lines[i]);
            return len;
        }
        /// <summary>
        /// Moves P by distance L along the direction (dX,dY) scaled to unit length. Example:
        /// P=(1,1), (3,4), L=10 gives unit (0.6,0.8) and the result (7,9). NaN or infinite
        /// components are caught and return PointF.Empty. A zero vector divides 0 by 0 and, under
        /// float rules, yields a NaN point without throwing.
        /// </summary>
        internal static PointF GetOffsetPoint(float L, PointF P, float dX, float dY)
        {
            try
            {
                if (float.IsNaN(dX) || float.IsInfinity(dX))
                    throw new Exception("GetOffsetPoint Error!");
                if (float.IsNaN(dY) || float.IsInfinity(dY))
                    throw new Exception("GetOffsetPoint Error!");

                float dx = dX / Convert.ToSingle(Math.Sqrt(Convert.ToDouble(dX * dX + dY * dY)));
                float dy = dY / Convert.ToSingle(Math.Sqrt(Convert.ToDouble(dX * dX + dY * dY)));
                float px2 = P.X + L * dx;
                float py2 = P.Y + L * dy;
                return new PointF(px2, py2);
            }
            catch
            {
                return PointF.Empty;
            }
        }
        internal static List<PointF> LinePonitsSorted(PointF P1, List<PointF> Candidate, PointF P2)
        {
            if (Candidate.Count <= 1)
                return Candidate;

            List<PointF> tempPoints = new List<PointF>(Candidate);

            try
            {
                int icx, icy;
                icx = icy = 0;
                // Direction signs come from the floored coordinates: icx=1 when P2 lies right of
                // P1, -1 when left, and 0 when both fall in the same unit column. icy is set the
                // same way for rows.
                if (Math.Floor(P1.X) > Math.Floor(P2.X))
                    icx = -1;
                else if (Math.Floor(P1.X) < Math.Floor(P2.X))
                    icx = 1;
                if (Math.Floor(P1.Y) > Math.Floor(P2.Y))
                    icy = -1;
                else if (Math.Floor(P1.Y) < Math.Floor(P2.Y))
                    icy = 1;

                // Exchange sort: each later point that comes before position i in the P1-to-P2
                // direction is swapped in. With both signs 0 nothing moves and a copy in the
                // original order is returned.
                for (int i = 0; i < tempPoints.Count; i++)
                {
                    float x = tempPoints[i].X;
                    float y = tempPoints[i].Y;
                    for (int j = i + 1; j < tempPoints.Count; j++)
                    {
                        bool chkX, chkY;
                        chkX = chkY = false;

                        if (((icx == 1 && tempPoints[j].X < x) || (icx == -1 && tempPoints[j].X > x)))
                            chkX = true;
                        if (((icy == 1 && tempPoints[j].Y < y) || (icy == -1 && tempPoints[j].Y > y)))
                            chkY = true;

                        // A diagonal direction swaps only when the later point is earlier on both
                        // axes, so points earlier on just one axis keep their order. An
                        // axis-aligned direction compares that axis alone.
                        if ((icx != 0 && icy != 0) && chkX && chkY || (icx != 0 && icy == 0) && chkX || (icx == 0 && icy != 0) && chkY)
                        {
                            PointF tempP = new PointF(tempPoints[i].X, tempPoints[i].Y);
                            tempPoints[i] = new PointF(tempPoints[j].X, tempPoints[j].Y);
                            tempPoints[j] = new PointF(tempP.X, tempP.Y);
                            // x and y follow the new occupant of slot i, so the next j is compared
                            // against the point now in front. Example: P1=(0,0), P2=(10,0) and
                            // points (5,0),(2,0),(8,0) end as (2,0),(5,0),(8,0).
                            x = tempPoints[i].X;
                            y = tempPoints[i].Y;
                        }
                    }
                }
                return tempPoints;
            }
            catch
            {
                return Candidate;
            }
        }
        /// <summary>
        /// NodeInBC version of the P1-to-P2 sort, comparing each node's P. It returns a new list of
        /// copied nodes, or Candidate itself when it has at most one entry or on failure.
        /// </summary>
        internal static List<NodeInBC> LinePonitsSorted(PointF P1, List<NodeInBC> Candidate, PointF P2)
        {
            if (Candidate.Count <= 1)
                return Candidate;

            List<NodeInBC> tempPoints = new List<NodeInBC>(Candidate);

            try
            {
                int icx, icy;
                icx = icy = 0;
                if (Math.Floor(P1.X) > Math.Floor(P2.X))
                    icx = -1;
                else if (Math.Floor(P1.X) < Math.Floor(P2.X))
                    icx = 1;
                if (Math.Floor(P1.Y) > Math.Floor(P2.Y))
                    icy = -1;
                else if (Math.Floor(P1.Y) < Math.Floor(P2.Y))
                    icy = 1;

                for (int i = 0; i < tempPoints.Count; i++)
                {
                    for (int j = i + 1; j < tempPoints.Count; j++)
                    {
                        // curP is read from slot i on every j, so it already reflects any earlier
                        // swap in this pass.
                        PointF curP = tempPoints[i].P;
                        PointF nextP = tempPoints[j].P;
                        bool chkX, chkY;
                        chkX = chkY = false;

                        if (((icx == 1 && nextP.X < curP.X) || (icx == -1 && nextP.X > curP.X)))
                            chkX = true;
                        if (((icy == 1 && nextP.Y < curP.Y) || (icy == -1 && nextP.Y > curP.Y)))
                            chkY = true;

                        if ((icx != 0 && icy != 0) && chkX && chkY || (icx != 0 && icy == 0) && chkX || (icx == 0 && icy != 0) && chkY)
                        {
                            NodeInBC tempP = new NodeInBC(tempPoints[i]);
                            tempPoints[i] = new NodeInBC(tempPoints[j]);
                            tempPoints[j] = new NodeInBC(tempP);
                        }
                    }
                }
                return tempPoints;
            }
            catch
            {
                return Candidate;
            }
        }
        /// <summary>
        /// Sorts points along the direction (vX,vY) with the same exchange scheme. ischkX marks an
        /// axis that plays no part, because its direction component is 0 or the two x values are
        /// equal. chkX marks that point j comes before point i on that axis.
        /// </summary>
        internal static List<PointF> LinePonitsSorted(float vX, float vY, List<PointF> Candidate)
        {
            if (Candidate.Count <= 1)
                return Candidate;

            List<PointF> tempPoints = new List<PointF>(Candidate);

            try
            {
                for (int i = 0; i < tempPoints.Count - 1; i++)
                {
                    float x = tempPoints[i].X;
                    float y = tempPoints[i].Y;
                    for (int j = i + 1; j < tempPoints.Count; j++)
                    {
                        bool ischkX, ischkY, chkX, chkY;
                        ischkX = ischkY = chkX = chkY = false;

                        float nxt_X = tempPoints[j].X;
                        float nxt_Y = tempPoints[j].Y;
                        chkX = chkY = false;

                        if (vX == 0 || x == nxt_X)
                            ischkX = true;
                        if (vY == 0 || y == nxt_Y)
                            ischkY = true;

                        if ((vX > 0 && nxt_X < x) || (vX < 0 && nxt_X > x))
                            chkX = true;
                        if ((vY > 0 && nxt_Y < y) || (vY < 0 && nxt_Y > y))
                            chkY = true;

                        // When both axes play a part but only one says j comes first, the points
                        // do not line up with the direction. The exception is caught below and the
                        // original Candidate is returned unsorted. Example: vX=vY=1 with (3,1)
                        // then (1,3) returns the input order.
                        if (!ischkX && !ischkY && (chkX && !chkY || !chkX && chkY))   //有x也有y且x,y兩者值不同時只能有一個true
                            throw new Exception("Error！");

                        //重新排序
                        if ((!ischkX && !ischkY && chkX && chkY) || (!ischkX && ischkY && chkX) || (ischkX && !ischkY && chkY))
                        {
                            // A swap happens when every axis that plays a part agrees that j comes
                            // first. For example, with vX=vY=1, (3,3) followed by (1,1) swaps.
                            PointF tempP = new PointF(tempPoints[i].X, tempPoints[i].Y);
                            tempPoints[i] = new PointF(tempPoints[j].X, tempPoints[j].Y);
                            tempPoints[j] = new PointF(tempP.X, tempP.Y);
                            x = tempPoints[i].X;
                            y = tempPoints[i].Y;
                        }
                    }
                }
                return tempPoints;
            }
            catch
            {
                return Candidate;
            }
        }
        /// <summary>
        /// NodeInBC version of the direction sort on each node's P. It copies the nodes on swap,
        /// and on the mismatch case above it returns Candidate unchanged.
        /// </summary>
        internal static List<NodeInBC> LinePonitsSorted(float vX, float vY, List<NodeInBC> Candidate)
        {
            if (Candidate.Count <= 1)
                return Candidate;

            List<NodeInBC> tempPoints = new List<NodeInBC>();
            tempPoints.AddRange(Candidate);

            try
            {
                for (int i = 0; i < tempPoints.Count - 1; i++)
                {
                    float x = tempPoints[i].P.X;
                    float y = tempPoints[i].P.Y;
                    for (int j = i + 1; j < tempPoints.Count; j++)
                    {
                        bool ischkX = false, ischkY = false, chkX = false, chkY = false;
                        float nxt_X = tempPoints[j].P.X;
                        float nxt_Y = tempPoints[j].P.Y;
                        chkX = chkY = false;

                        if (vX == 0 || x == nxt_X)
                            ischkX = true;
                        if (vY == 0 || y == nxt_Y)
                            ischkY = true;

                        if ((vX > 0 && nxt_X < x) || (vX < 0 && nxt_X > x))
                            chkX = true;
                        if ((vY > 0 && nxt_Y < y) || (vY < 0 && nxt_Y > y))
                            chkY = true;

                        if (!ischkX && !ischkY && (chkX && !chkY || !chkX && chkY))   //有x也有y且x,y兩者值不同時只能有一個true
                            throw new Exception("Error！");

                        //重新排序
                        if ((!ischkX && !ischkY && chkX && chkY) || (!ischkX && ischkY && chkX) || (ischkX && !ischkY && chkY))
                        {
                            NodeInBC tempP = new NodeInBC(tempPoints[i]);
                            tempPoints[i] = new NodeInBC(tempPoints[j]);
                            tempPoints[j] = new NodeInBC(tempP);
                            x = tempPoints[i].P.X;
                            y = tempPoints[i].P.Y;
                        }
                    }
                }
                return tempPoints;
            }
            catch
            {
                return Candidate;
            }
        }
    }
}
