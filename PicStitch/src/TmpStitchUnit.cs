/*
 * Defines the containers StitchUnit uses to group outline curves with their control points and
 * stitch settings, the event argument types that pass block and outline settings to listeners, and
 * a base class for underlay stitch generators. The core logic is in two recursive GenClosePath
 * overloads. They walk a curve-adjacency matrix and push curve indices onto a stack owned by the
 * caller until the walk returns to its starting curve or point. Where several curves could come
 * next, they sort the candidates by the angle of their end vectors and turn to the nearest one on
 * the side that Direct selects. Both overloads expect the node, vector and CheckTime lists to use
 * the same curve numbers as the matrix, and both report any failure, thrown exceptions included,
 * as false.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using CommonLib;

namespace PicStitch
{
    public partial class StitchUnit : IDisposable
    {
        /// <summary>
        /// Holds three parallel lists: entry k of OutlineIdx goes with entry k of LinkedCPsF (float
        /// points) and entry k of LinkedCPs (control points). This is a struct with list fields, so
        /// a copy made by assignment shares the same lists. Only the copying constructors allocate
        /// new ones.
        /// </summary>
        public struct LinkedOutline : IDisposable
        {
            public List<int> OutlineIdx;
            public List<List<PointF>> LinkedCPsF;
            public List<List<ControlPoint>> LinkedCPs;

            /// <summary>
            /// The parameterless struct constructor would leave all three lists null, so this
            /// overload is used to allocate them. The value of blnInit is never read.
            /// </summary>
            public LinkedOutline(bool blnInit)
            {
                OutlineIdx = new List<int>();
                LinkedCPsF = new List<List<PointF>>();
                LinkedCPs = new List<List<ControlPoint>>();
            }

            /// <summary>
            /// Builds new outer and inner lists, so adding or removing points later does not change
            /// LinkOL, although the elements are carried over as they are. The loop runs to
            /// OutlineIdx.Count, so LinkOL's point lists need at least that many entries, and any
            /// extra entries are dropped.
            /// </summary>
            public LinkedOutline(LinkedOutline LinkOL)
            {
                OutlineIdx = new List<int>(LinkOL.OutlineIdx);
                LinkedCPsF = new List<List<PointF>>();
                LinkedCPs = new List<List<ControlPoint>>();
                for (int i = 0; i < OutlineIdx.Count; i++)
                {
                    List<PointF> PsF = new List<PointF>(LinkOL.LinkedCPsF[i]);
                    List<ControlPoint> CPs = new List<ControlPoint>(LinkOL.LinkedCPs[i]);
                    LinkedCPsF.Add(PsF);
                    LinkedCPs.Add(CPs);
                }
            }

            /// <summary>
            /// Uses the same copying rule as the copy constructor, with the parallel lists passed
            /// separately. cpsf and cps must each have at least outlineidx.Count entries, or
            /// indexing throws.
            /// </summary>
            public LinkedOutline(List<int> outlineidx, List<List<PointF>> cpsf, List<List<ControlPoint>> cps)
            {
                OutlineIdx = new List<int>(outlineidx);
                LinkedCPsF = new List<List<PointF>>();
                LinkedCPs = new List<List<ControlPoint>>();
                for (int i = 0; i < outlineidx.Count; i++)
                {
                    List<PointF> PsF = new List<PointF>(cpsf[i]);
                    List<ControlPoint> CPs = new List<ControlPoint>(cps[i]);
                    LinkedCPsF.Add(PsF);
                    LinkedCPs.Add(CPs);
                }
            }

            /// <summary>
            /// Clears the inner lists before the outer ones, so every other LinkedOutline copy that
            /// shares these lists also sees them empty. It only calls Clear and never reassigns a
            /// field, so it still works when called on a copy returned by a list indexer.
            /// </summary>
            public void Dispose()
            {
                OutlineIdx.Clear();
                for (int i = 0; i < LinkedCPsF.Count; i++) LinkedCPsF[i].Clear();
                LinkedCPsF.Clear();
                for (int i = 0; i < LinkedCPs.Count; i++) LinkedCPs[i].Clear();
                LinkedCPs.Clear();
            }
        }

        /// <summary>
        /// Collects the LinkedOutline groups of one region. Like LinkedOutline, it needs the bool
        /// constructor to get a list that is not null.
        /// </summary>
        public struct BlockOutline : IDisposable
        {
            public List<LinkedOutline> Region_Outline;

            public BlockOutline(bool blnInit)
            {
                Region_Outline = new List<LinkedOutline>();
            }

            public void Dispose()
            {
                // Region_Outline[i] returns a copy of the struct, but that copy points at the same
                // lists, so its Dispose empties the stored outline's data.
                for (int i = 0; i < Region_Outline.Count; i++) Region_Outline[i].Dispose();
                Region_Outline.Clear();
            }         
        }

        public struct SetLink : IDisposable
        {
            public int OutlineIdx;
            public List<PointF> O_CPsF;
            public List<ControlPoint> O_CP;

            /// <summary>
            /// An OutlineIdx of -1 means no outline is linked yet. The bool argument only selects
            /// this overload, which allocates the lists.
            /// </summary>
            public SetLink(bool blnInit)
            {
                OutlineIdx = -1;
                O_CPsF = new List<PointF>();
                O_CP = new List<ControlPoint>();
            }

            /// <summary>
            /// The reset to -1 affects only the instance this is called on, because the field is a
            /// value. The two lists are cleared for every copy that shares them.
            /// </summary>
            public void Dispose()
            {
                OutlineIdx = -1;
                O_CPsF.Clear();
                O_CP.Clear();
            }
        }

        /// <summary>
        /// Class that holds an outline's index, its linked outline group and its line stitch
        /// settings. Every constructor builds its own Linked_Outline lists instead of keeping the
        /// argument's outer lists.
        /// </summary>
        public class OutlinePara
        {
            public int OutlineIdx;
            public LinkedOutline Linked_Outline;
            public ZH_StitchGlobal.LineStitchPara StitchPara;

            /// <summary>
            /// -1 means no outline index has been assigned.
            /// </summary>
            public OutlinePara(bool blnInit)
            {
                OutlineIdx = -1;
                Linked_Outline = new LinkedOutline(true);
                StitchPara = new ZH_StitchGlobal.LineStitchPara(true);
            }

            public OutlinePara(int OLIdx, ZH_StitchGlobal.LineStitchPara OP)
            {
                OutlineIdx = OLIdx;
                Linked_Outline = new LinkedOutline(true);
                StitchPara = new ZH_StitchGlobal.LineStitchPara(OP);
            }

            public OutlinePara(int OLIdx)
            {
                OutlineIdx = OLIdx;
                Linked_Outline = new LinkedOutline(true);
                StitchPara = new ZH_StitchGlobal.LineStitchPara(true);
            }

            /// <summary>
            /// Copies the group's lists like LinkedOutline's copy constructor does, but this loop
            /// runs over LinkedCPsF.Count instead of OutlineIdx.Count. LinkedCPs must therefore be
            /// at least as long as LinkedCPsF.
            /// </summary>
            public OutlinePara(LinkedOutline LinkedOL)
            {
                OutlineIdx = -1;
                Linked_Outline = new LinkedOutline(true);
                Linked_Outline.OutlineIdx = new List<int>(LinkedOL.OutlineIdx);
                for (int i = 0; i < LinkedOL.LinkedCPsF.Count; i++)
                {
                    List<PointF> PsF = new List<PointF>(LinkedOL.LinkedCPsF[i]);
                    List<ControlPoint> CPs = new List<ControlPoint>(LinkedOL.LinkedCPs[i]);
                    Linked_Outline.LinkedCPs.Add(CPs);
                    Linked_Outline.LinkedCPsF.Add(PsF);
                }
                StitchPara = new ZH_StitchGlobal.LineStitchPara(true);
            }

            /// <summary>
            /// Copies the lists in the same way, then creates default stitch settings and transfers
            /// OP's values one field at a time. It does not use the copying constructor that the
            /// (int, LineStitchPara) overload calls.
            /// </summary>
            public OutlinePara(LinkedOutline LinkedOL, ZH_StitchGlobal.LineStitchPara OP)
            {
                OutlineIdx = -1;
                Linked_Outline = new LinkedOutline(true);
                Linked_Outline.OutlineIdx = new List<int>(LinkedOL.OutlineIdx);
                for (int i = 0; i < LinkedOL.LinkedCPsF.Count; i++)
                {
                    List<PointF> PsF = new List<PointF>(LinkedOL.LinkedCPsF[i]);
                    List<ControlPoint> CPs = new List<ControlPoint>(LinkedOL.LinkedCPs[i]);
                    Linked_Outline.LinkedCPs.Add(CPs);
                    Linked_Outline.LinkedCPsF.Add(PsF);
                }
                StitchPara = new ZH_StitchGlobal.LineStitchPara(true);
                StitchPara.blnUnderlay = OP.blnUnderlay;
                StitchPara.StartP = OP.StartP;
                StitchPara.EndP = OP.EndP;
                StitchPara.BrandName = OP.BrandName;
                StitchPara.ColorName = OP.ColorName;
                StitchPara.ColorNo = OP.ColorNo;


                StitchPara.LineColor = OP.LineColor;
                StitchPara.LineStitchLength = OP.LineStitchLength;
                StitchPara.LineStitchTimes = OP.LineStitchTimes;
                StitchPara.LineStitchType = OP.LineStitchType;
                StitchPara.LineTripleStitchLength = OP.LineTripleStitchLength;
                StitchPara.LineZigDensity = OP.LineZigDensity;
                StitchPara.LineZigWidth = OP.LineZigWidth;
                StitchPara.Motif_h = OP.Motif_h;
                StitchPara.Motif_w = OP.Motif_w;
                StitchPara.n_Motif_w = OP.n_Motif_w;
                StitchPara.n_Motif_h = OP.n_Motif_h;
                StitchPara.LineMotifDistance = OP.LineMotifDistance;
                StitchPara.LineMotifLength = OP.LineMotifLength;
                StitchPara.Flip_H = OP.Flip_H;
                StitchPara.Flip_V = OP.Flip_V;
                // MotifPath gets a new list, so later edits to OP's motif path do not reach this
                // outline. The other assignments take OP's values as they are.
                StitchPara.MotifPath = new List<PointF>(OP.MotifPath);
                StitchPara.MotifName = OP.MotifName;
                StitchPara.MotifType = OP.MotifType;

                StitchPara.EVStrokeRange = OP.EVStrokeRange;
                StitchPara.EVStitchLength = OP.EVStitchLength;
                StitchPara.EVStrokeHeight = OP.EVStrokeHeight;
                StitchPara.EVStitchTimes = OP.EVStitchTimes;
                StitchPara.EVStrokeTimes = OP.EVStrokeTimes;
                StitchPara.EVDirection = OP.EVDirection;
                StitchPara.EVType = OP.EVType;

            }
        }

        /// <summary>
        /// Block counterpart of OutlinePara: a block index, -1 when unset, plus that block's stitch
        /// settings.
        /// </summary>
        public class BlockPara
        {
            public int BlockIdx;
            public ZH_StitchGlobal.BlockStitchPara StitchPara;

            public BlockPara(bool blnInit)
            {
                BlockIdx = -1;
                StitchPara = new ZH_StitchGlobal.BlockStitchPara(true);
            }

            public BlockPara(int BIdx, ZH_StitchGlobal.BlockStitchPara BP)
            {
                BlockIdx = BIdx;
                StitchPara = new ZH_StitchGlobal.BlockStitchPara(BP);
            }
        }

        /// <summary>
        /// Handler signatures that StitchUnit uses to raise hole-fill events and to show block and
        /// outline setting information.
        /// </summary>
        public delegate void BlockHoleFillEventHandler(object sender, BlockHoleFillEventArgs e);

        public delegate void BlockParaInfoEventHandler(object sender, ShowBlockParaInfoEventArgs e);

        public delegate void OutlineParaInfoEventHandler(object sender, ShowOutlineParaInfoEventArgs e);

        /// <summary>
        /// Builds a path of curves recursively through the matrix connected, where connected[a,b]
        /// holds a join code from 1 to 6 and 0 means no join. Each call pushes curveidx and picks
        /// the next curve. It returns true once the chosen curve closes the loop back to the first
        /// curve pushed, which leaves the whole loop on to_track. A curve whose CheckTime entry is
        /// not positive is never chosen. On a false return, the curves pushed so far stay on the
        /// stack.
        /// </summary>
        private bool GenClosePath(int Direct, int curveidx, int[,] connected, List<PointF> FrontNode, List<PointF> BackNode,
             List<PointF> FrontVector, List<PointF> BackVector, List<int> CheckTime, ref Stack<int> to_track)
        {
            try
            {
                to_track.Push(curveidx);
                // A Stack's array lists the newest entry first: push_array[0] is curveidx,
                // push_array[1] is the curve before it, and the last element is the curve the walk
                // started from.
                int[] push_array = to_track.ToArray();
                int j = -1;
                int i;
                int CurveDirect = -1;
                // The code that joins the previous curve to this one decides which join codes may
                // follow. It stays -1 on the first call.
                if (to_track.Count > 1) CurveDirect = connected[push_array[1], curveidx];
                List<int> indices = new List<int>();
                List<int> connectType = new List<int>();
                // Scans every curve index up to CheckTime.Count - 1. Because this is a do-while,
                // it still reads column 0 once even when CheckTime is empty.
                do
                {
                    j++;
                    i = connected[curveidx, j];
                    if (curveidx != j && i > 0)
                    {
                        // On the first step, any code from 3 to 6 may leave the starting curve.
                        // After that, codes 3 and 4 may follow a previous code of 1 or 3, and
                        // codes 1 and 2 may follow a previous code of 2 or 4.
                        if (to_track.Count == 1)
                        {
                            if (i == 3 || i == 4 || i == 5 || i == 6)
                            {
                                indices.Add(j);
                                connectType.Add(i);
                            }
                        }
                        else if (to_track.Count > 1)
                        {
                            // A previous code of 5 or 6 admits no candidate, which leaves indices
                            // empty.
                            if (CurveDirect == 1 || CurveDirect == 3)
                            {
                                if (i == 3 || i == 4)
                                {
                                    indices.Add(j);
                                    connectType.Add(i);
                                }
                            }
                            else if (CurveDirect == 2 || CurveDirect == 4)
                            {
                                if (i == 1 || i == 2)
                                {
                                    indices.Add(j);
                                    connectType.Add(i);
                                }
                            }
                        }
                    }
                } while (j < (CheckTime.Count - 1));

                int idx = -1;
                // With several candidates, the choice depends on how each candidate's end
                // direction compares with the direction leaving the current curve.
                if (indices.Count > 1)
                {
                    List<double> Angles = new List<double>();
                    // ptype 1 means the walk leaves through the current curve's back node and
                    // vector (on the first step, or when the previous code was 1 or 3). ptype 0
                    // means it leaves through the front node and vector.
                    int ptype = 0;
                    if (to_track.Count == 1) ptype = 1;
                    else if (to_track.Count > 1)
                    {
                        if (CurveDirect == 1 || CurveDirect == 3) ptype = 1;
                    }

                    PointF p0, p0v, p1;
                    if (ptype == 0)
                    {
                        p0 = FrontNode[curveidx];
                        p0v = FrontVector[curveidx];
                    }
                    else
                    {
                        p0 = BackNode[curveidx];
                        p0v = BackVector[curveidx];
                    }
                    // Adding the vector to the node gives a second point, so ConvertToAngle
                    // measures the direction of that end vector.
                    p1 = new PointF(p0.X + p0v.X, p0.Y + p0v.Y);

                    double base_angle = clsFunction.ConvertToAngle(p0, p1);
                    for (int t = 0; t < indices.Count; t++)
                    {
                        i = connectType[t];
                        // When leaving by the front, codes 1 and 5 use the candidate's front node
                        // and vector. When leaving by the back, codes 3 and 6 do. Every other
                        // combination uses the candidate's back node and vector.
                        if ((ptype == 0 && (i == 1 || i == 5)) || (ptype == 1 && (i == 3 || i == 6)))
                        {
                            p0 = FrontNode[indices[t]];
                            p0v = FrontVector[indices[t]];

                        }
                        else
                        {
                            p0 = BackNode[indices[t]];
                            p0v = BackVector[indices[t]];
                        }

                        p1 = new PointF(p0.X + p0v.X, p0.Y + p0v.Y);
                        Angles.Add(clsFunction.ConvertToAngle(p0, p1));
                    }

                    // Sorts the candidates by ascending angle with a swap sort, swapping TmpIdx
                    // together with Angles so each index keeps its angle. indices itself stays in
                    // scan order.
                    List<int> TmpIdx = new List<int>();
                    TmpIdx = new List<int>(indices);
                    for (int t = 0; t < indices.Count; t++)
                    {
                        for (int j0 = t + 1; j0 < indices.Count; j0++)
                        {
                            if (Angles[t] >Angles[j0])
                            {
                                int IdxTmp = TmpIdx[j0];
                                TmpIdx[j0] = TmpIdx[t];
                                TmpIdx[t] = IdxTmp;
                                double ATmp = Angles[j0];
                                Angles[j0] = Angles[t];
                                Angles[t] = ATmp;
                            }
                        }
                    }

                    // LeftIdx becomes the candidate with the smallest angle above base_angle, and
                    // RightIdx the one just before it in sorted order, wrapping around at the
                    // ends. Example: sorted angles 30, 90, 200 with base 100 give Left = the 200
                    // curve and Right = the 90 curve. With base 250 no angle is larger, so Right =
                    // the 200 curve and Left = the 30 curve.
                    int LeftIdx, RightIdx;
                    LeftIdx = RightIdx = -1;
                    for (int t = 0; t < Angles.Count; t++)
                    {
                        if (Angles[t] > base_angle)
                        {
                            if (t == 0) RightIdx = TmpIdx[TmpIdx.Count - 1];
                            else RightIdx = TmpIdx[t - 1];
                            LeftIdx = TmpIdx[t];
                            break;
                        }
                        else
                        {
                            if (t == Angles.Count - 1)
                            {
                                RightIdx = TmpIdx[t];
                                LeftIdx = TmpIdx[0];
                            }
                        }
                    }

                    // Direct 1 prefers Left, and any other value prefers Right. If the preferred
                    // curve has a CheckTime that is not positive, the other side is taken and
                    // Direct flips. Because Direct is a value parameter, the flip reaches only
                    // deeper calls. If neither side qualifies, idx stays -1 and the matrix lookup
                    // below throws, which returns false.
                    if (Direct == 1)
                    {
                        if (LeftIdx >= 0 && CheckTime[LeftIdx] > 0) idx = LeftIdx;
                        else
                        {
                            if (RightIdx >= 0 && CheckTime[RightIdx] > 0)
                            {
                                idx = RightIdx;
                                Direct = -1;
                            }
                        }
                    }
                    else
                    {
                        if (RightIdx >= 0 && CheckTime[RightIdx] > 0) idx = RightIdx;
                        else
                        {
                            if (LeftIdx >= 0 && CheckTime[LeftIdx] > 0)
                            {
                                idx = LeftIdx;
                                Direct = 1;
                            }
                        }
                    }
                }
                else
                {
                    // When indices is empty, indices[0] throws and the catch returns false.
                    if (CheckTime[indices[0]] > 0) idx = indices[0];
                    else return false;
                }

                // When only the start curve was on the stack, a join code of 5 or 6 from the
                // candidate back to it closes a two-curve loop at once.
                i = connected[idx, curveidx];
                if (push_array.Length == 1 && (i == 5 || i == 6))
                {
                    to_track.Push(idx);
                    return true;
                }

                if (push_array.Length > 1)
                {
                    // Otherwise the loop closes when the candidate joins the start curve with code
                    // 1 or 3.
                    i = connected[idx, push_array[push_array.Length - 1]];
                    if (i == 1 || i == 3)
                    {
                        to_track.Push(idx);
                        return true;
                    }
                }

                // If the candidate is joined to any curve on the path other than the current and
                // start curves, the walk ends with false instead of going deeper, so the path does
                // not touch itself before it closes.
                for (int t = 1; t < push_array.Length - 1; t++)
                {
                    i = connected[idx, push_array[t]];
                    if (i > 0) return false;
                }

                // Continues from the chosen curve, and returns the deepest call's result
                // unchanged.
                return GenClosePath(Direct, idx, connected, FrontNode, BackNode, FrontVector, BackVector,
                       CheckTime, ref to_track);

            }
            catch
            {
                // Index errors from an empty candidate list or an unset idx end up here, as does
                // any other exception, and all are reported as false.
                return false;
            }
        }

        /// <summary>
        /// True when either end of curve Valid_Curve_Idx in CPsF is exactly pEnd. PointF equality
        /// compares the float coordinates exactly, so ends that differ only by rounding do not
        /// count as joined. Throws if that curve has no points.
        /// </summary>
        private bool isConnected(PointF pEnd, int Valid_Curve_Idx)
        {
            bool yn = false;
            if (CPsF[Valid_Curve_Idx][0] == pEnd || CPsF[Valid_Curve_Idx][CPsF[Valid_Curve_Idx].Count - 1] == pEnd)
            {
                yn = true;
            }
            return yn;
        }

        /// <summary>
        /// Returns the end of the curve opposite pCurveEnd. Example: for a curve from (0,0) to
        /// (5,2), passing (5,2) returns (0,0). A point that matches neither end comes back
        /// unchanged, and on a curve whose first and last points coincide the result equals the
        /// input.
        /// </summary>
        private PointF getEndPoint(PointF pCurveEnd, int Valid_Curve_Idx)
        {
            PointF pEnd = pCurveEnd;
            if (CPsF[Valid_Curve_Idx][0] == pEnd) pEnd = CPsF[Valid_Curve_Idx][CPsF[Valid_Curve_Idx].Count - 1];
            else if (CPsF[Valid_Curve_Idx][CPsF[Valid_Curve_Idx].Count - 1] == pEnd) pEnd = CPsF[Valid_Curve_Idx][0];

            return pEnd;
        }

        /// <summary>
        /// Point-based variant. Instead of using join codes to decide which curves may follow, it
        /// tracks EndPoint, the free end of the path. It accepts any curve not yet on the stack
        /// whose first or last point equals EndPoint and whose code is nonzero. The chosen curve's
        /// far end becomes the new EndPoint, and the walk succeeds when that equals StartPoint.
        /// Visited curves are excluded, so each call has fewer candidates, and when none remain
        /// indices[0] throws and false is returned.
        /// </summary>
        private bool GenClosePath(int Direct, int curveidx, int[,] connected, List<PointF> FrontNode, List<PointF> BackNode,
             List<PointF> FrontVector, List<PointF> BackVector, List<int> CheckTime, ref Stack<int> to_track, PointF StartPoint, PointF EndPoint)
        {
            try
            {
                to_track.Push(curveidx);
                int[] push_array = to_track.ToArray();
                int j = -1;
                int i;
                int CurveDirect = -1;
                if (to_track.Count > 1) CurveDirect = connected[push_array[1], curveidx];
                List<int> indices = new List<int>();
                List<int> connectType = new List<int>();
                j = 0;
                // Scans every curve in CPsF, so connected and CheckTime must cover at least
                // CPsF.Count indices.
                for (; j < CPsF.Count; j++)
                {
                    i = connected[curveidx, j];
                    if (!to_track.Contains(j) && isConnected(EndPoint, j) && i > 0)
                    {
                        indices.Add(j);
                        connectType.Add(i);
                    }
                }

                int idx = -1;
                if (indices.Count > 1)
                {
                    List<double> Angles = new List<double>();
                    // The choice by angle repeats the code-based overload: the end vectors and the
                    // join codes still decide which curve is Left and which is Right.
                    int ptype = 0;
                    if (to_track.Count == 1) ptype = 1;
                    else if (to_track.Count > 1)
                    {
                        if (CurveDirect == 1 || CurveDirect == 3) ptype = 1;
                    }

                    PointF p0, p0v, p1;
                    if (ptype == 0)
                    {
                        p0 = FrontNode[curveidx];
                        p0v = FrontVector[curveidx];
                    }
                    else
                    {
                        p0 = BackNode[curveidx];
                        p0v = BackVector[curveidx];
                    }
                    p1 = new PointF(p0.X + p0v.X, p0.Y + p0v.Y);

                    double base_angle = clsFunction.ConvertToAngle(p0, p1);
                    for (int t = 0; t < indices.Count; t++)
                    {
                        i = connectType[t];
                        if ((ptype == 0 && (i == 1 || i == 5)) || (ptype == 1 && (i == 3 || i == 6)))
                        {
                            p0 = FrontNode[indices[t]];
                            p0v = FrontVector[indices[t]];

                        }
                        else
                        {
                            p0 = BackNode[indices[t]];
                            p0v = BackVector[indices[t]];
                        }

                        p1 = new PointF(p0.X + p0v.X, p0.Y + p0v.Y);
                        Angles.Add(clsFunction.ConvertToAngle(p0, p1));
                    }

                    List<int> TmpIdx = new List<int>();
                    TmpIdx = new List<int>(indices);
                    for (int t = 0; t < indices.Count; t++)
                    {
                        for (int j0 = t + 1; j0 < indices.Count; j0++)
                        {
                            if (Angles[t] > Angles[j0])
                            {
                                int IdxTmp = TmpIdx[j0];
                                TmpIdx[j0] = TmpIdx[t];
                                TmpIdx[t] = IdxTmp;
                                double ATmp = Angles[j0];
                                Angles[j0] = Angles[t];
                                Angles[t] = ATmp;
                            }
                        }
                    }

                    int LeftIdx, RightIdx;
                    LeftIdx = RightIdx = -1;
                    for (int t = 0; t < Angles.Count; t++)
                    {
                        if (Angles[t] > base_angle)
                        {
                            if (t == 0) RightIdx = TmpIdx[TmpIdx.Count - 1];
                            else RightIdx = TmpIdx[t - 1];
                            LeftIdx = TmpIdx[t];
                            break;
                        }
                        else
                        {
                            if (t == Angles.Count - 1)
                            {
                                RightIdx = TmpIdx[t];
                                LeftIdx = TmpIdx[0];
                            }
                        }
                    }

                    // Each branch that picks a curve also moves EndPoint to that curve's far end
                    // before the closure test.
                    if (Direct == 1)
                    {
                        if (LeftIdx >= 0 && CheckTime[LeftIdx] > 0)
                        {
                            idx = LeftIdx;
                            EndPoint = getEndPoint(EndPoint, idx);
                        }
                        else
                        {
                            if (RightIdx >= 0 && CheckTime[RightIdx] > 0)
                            {
                                idx = RightIdx;
                                EndPoint = getEndPoint(EndPoint, idx);
                                Direct = -1;
                            }
                        }
                    }
                    else
                    {
                        if (RightIdx >= 0 && CheckTime[RightIdx] > 0)
                        {
                            idx = RightIdx;
                            EndPoint = getEndPoint(EndPoint, idx);
                        }
                        else
                        {
                            if (LeftIdx >= 0 && CheckTime[LeftIdx] > 0)
                            {
                                idx = LeftIdx;
                                EndPoint = getEndPoint(EndPoint, idx);
                                Direct = 1;
                            }
                        }
                    }
                }
                else
                {
                    if (CheckTime[indices[0]] > 0)
                    {
                        idx = indices[0];
                        EndPoint = getEndPoint(EndPoint, idx);
                    }
                    else return false;
                }

                i = connected[idx, curveidx];

                // The comparison is exact on the floats, so the loop closes only when the chosen
                // curve ends precisely on StartPoint.
                if (StartPoint == EndPoint)
                {
                    to_track.Push(idx);
                    return true;
                }

                // StartPoint and the updated EndPoint are passed down the recursion. EndPoint is a
                // value parameter, so the caller's copy never changes.
                return GenClosePath(Direct, idx, connected, FrontNode, BackNode, FrontVector, BackVector,
                       CheckTime, ref to_track, StartPoint, EndPoint);
            }
            catch
            {
                return false;
            }
        }
    }

    /// <summary>
    /// Passes block stitch settings to listeners through the inherited BlockParaInfo field, plus
    /// flags for whether to show the information and the center point.
    /// </summary>
    public class ShowBlockParaInfoEventArgs : ParaInfoEventArgs
    {

        public bool ShowBlockInfo;

        public bool ShowCenterPoint;

        /// <summary>
        /// The constructor does not set this, so it stays null until a sender assigns it.
        /// </summary>
        public List<List<PointF>> BC;

        public ShowBlockParaInfoEventArgs(ZH_StitchGlobal.BlockStitchPara BP, bool IsSet, bool SetCenterPoint)
        {
            BlockParaInfo = BP;
            ShowBlockInfo = IsSet;
            ShowCenterPoint = SetCenterPoint;
        }
    }

    /// <summary>
    /// Outline counterpart that carries line stitch settings in the inherited OutlineParaInfo
    /// field.
    /// </summary>
    public class ShowOutlineParaInfoEventArgs : ParaInfoEventArgs
    {
        public bool ShowOutlineInfo;
        /// <summary>
        /// The constructor does not set this either, so it is null unless a sender assigns it.
        /// </summary>
        public List<List<PointF>> BC;

        public ShowOutlineParaInfoEventArgs(ZH_StitchGlobal.LineStitchPara LP, bool IsSet)
        {
            OutlineParaInfo = LP;
            ShowOutlineInfo = IsSet;
        }
    }

    /// <summary>
    /// Base class for underlay stitch generators. It holds the thread's brand, color name, color
    /// number and display color, the input curves with their closed flags, and the generated
    /// Stitch_Points. Both GenStitches overloads return an empty string here, so a subclass must
    /// override whichever one it is called through.
    /// </summary>
    public class UnderlayStitch : IDisposable
    {
        public string BrandName = "";

        public string ColorName = "";

        public string ColorNo = "";

        public Color StitchColor = Color.Empty;

        protected List<List<ControlPoint>> cpoints = new List<List<ControlPoint>>();

        protected List<List<PointF>> CPs = new List<List<PointF>>();

        /// <summary>
        /// One flag for each curve in CPs, telling whether that curve is closed.
        /// </summary>
        protected List<bool> CP_closestate = new List<bool>();

        public List<PointF> Stitch_Points = new List<PointF>();

        public UnderlayStitch()
        {
        }

        /// <summary>
        /// Overload for several curves, each with its own closed flag.
        /// </summary>
        public virtual string GenStitches(List<List<PointF>> cps, List<bool> cp_closestate)
        {
            return "";
        }

        /// <summary>
        /// Overload for a single curve, given as control points together with its float points.
        /// </summary>
        public virtual string GenStitches(List<ControlPoint> cntpoints, List<PointF> cps, bool cp_closestate)
        {
            return "";
        }

        /// <summary>
        /// Virtual so that subclasses holding more lists can clear them too. It empties the inner
        /// lists before the outer ones.
        /// </summary>
        public virtual void Dispose()
        {
            for (int i = 0; i < cpoints.Count; i++) cpoints[i].Clear();
            cpoints.Clear();
            for (int i = 0; i < CPs.Count; i++) CPs[i].Clear();
            CPs.Clear();
            CP_closestate.Clear();
            Stitch_Points.Clear();
        }
    }

}
