/*
 * Tracks a set of selected cubic Bézier paths and hit-tests mouse positions against them. Each
 * selection is a clsSelectedBCInfo struct holding a copied point list in which every third entry
 * (0, 3, 6, …) is a knot and the two entries between are handles, plus the point or curve position
 * currently picked. Select tries precise picking when exactly one path is selected, writing the
 * picked knot, handle or on-curve position back into that entry, and otherwise falls back to a
 * coarse region test. Because entries are structs, every method that edits one reads it out,
 * changes the copy and stores it back into SelectedObj.
 */
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.Remoting.Messaging;
using System.Security.Cryptography.X509Certificates;

namespace PicStitch
{
    public class clsBezierSelector
    {
        #region construction
        /// <summary>
        /// Selected paths in insertion order; RemoveBC and GetAllCPsIdxValue key them by CPs_Idx,
        /// and precise picking only ever reads or writes index 0.
        /// </summary>
        internal List<clsSelectedBCInfo> SelectedObj;
        /// <summary>
        /// The argument is not read; the list always starts empty.
        /// </summary>
        public clsBezierSelector(bool blnInit)
        {
            SelectedObj = new List<clsSelectedBCInfo>();
        }
        #endregion

        #region 方法
        /// <summary>
        /// Clears each entry's point and connection lists before emptying the list; the list object
        /// itself stays usable afterwards.
        /// </summary>
        public void Dispose()
        {
            if (SelectedObj != null && SelectedObj.Count > 0)
            {
                for (int i = 0; i < SelectedObj.Count; i++)
                    SelectedObj[i].Dispose();
                SelectedObj.Clear();
            }
        }
        public bool Exist()
        {
            if (SelectedObj.Count > 0)
                return true;
            return false;
        }
        /// <summary>
        /// 進行滑鼠點選偵測
        /// </summary>
        public SelectTarget Select(int X, int Y)
        {
            // Returns None, OnCP, OnBC or OnRegion. Precise picking runs only with exactly one
            // selection; if it finds nothing, the coarse test across all selections can still
            // report OnRegion. An exception returns whatever result was already set.
            SelectTarget selecttarget = new SelectTarget();
            selecttarget = SelectTarget.None;
            var P = new Point(X, Y);
            try
            {
                if (Exist())
                {
                    if (SelectedObj.Count == 1)
                        selecttarget = SelectPrecisely(P);
                    if (selecttarget == SelectTarget.None)
                        if (SelectRoughly(P))
                            selecttarget = SelectTarget.OnRegion;
                }
                return selecttarget;
            }
            catch
            {
                return selecttarget;
            }
        }
        /// <summary>
        /// 增加選取的BC物件
        /// </summary>
        public bool AddBC(clsSelectedBCInfo BCInfo)
        {
            try
            {
                // Stores a fresh entry rather than the argument: CPsF gets its own list, so later
                // edits to the caller's points do not reach the stored copy, while connect is
                // assigned as is.
                clsSelectedBCInfo cls_BCInfo = new clsSelectedBCInfo(true);
                cls_BCInfo.CPsF = new List<PointF>(BCInfo.CPsF);
                cls_BCInfo.connect = BCInfo.connect;
                cls_BCInfo.CP_closestate = BCInfo.CP_closestate;
                cls_BCInfo.CPs_Idx = BCInfo.CPs_Idx;
                cls_BCInfo.CP_Idx = BCInfo.CP_Idx;
                cls_BCInfo.CP_t = BCInfo.CP_t;
                cls_BCInfo.CP_knot1 = BCInfo.CP_knot1;
                cls_BCInfo.CP_knot2 = BCInfo.CP_knot2;
                cls_BCInfo.cp_idx = BCInfo.cp_idx;
                SelectedObj.Add(cls_BCInfo);
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// 移除選定的BC
        /// </summary>
        public bool RemoveBC(int Idx)
        {
            try
            {
                // Scans from the end and removes only the last entry whose CPs_Idx matches,
                // disposing it first; returns false when none matches.
                for (int i = SelectedObj.Count - 1; i >= 0; i--)
                {
                    if (SelectedObj[i].CPs_Idx == Idx)
                    {
                        SelectedObj[i].Dispose();
                        SelectedObj.RemoveAt(i);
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
        /// 移除所有選定的BC物件
        /// </summary>
        public bool RemoveAll()
        {
            try
            {
                // Disposes every entry before clearing; returns true unless a Dispose throws.
                for (int i = SelectedObj.Count - 1; i >= 0; i--)
                    SelectedObj[i].Dispose();
                SelectedObj.Clear();
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// 更新節點資訊
        /// </summary>
        public bool UpdateCPInfo(int cpidx, float t)
        {
            // Only valid with a single selection. Knot bounds come from integer division by 3:
            // cpidx 7 gives k1 2, so CP_knot1 6 and CP_knot2 9. cp_idx is left unchanged here.
            if (SelectedObj.Count != 1)
                return false;
            clsSelectedBCInfo temp = SelectedObj[0];
            temp.CP_Idx = cpidx;
            int r = 0;
            int k1 = Math.DivRem(cpidx, 3, out r);
            temp.CP_knot1 = k1 * 3;
            temp.CP_knot2 = (k1 + 1) * 3;
            temp.CP_t = t;
            // temp is a struct copy, so without this store the edits would be lost.
            SelectedObj[0] = temp;
            return true;
        }
        /// <summary>
        /// 取得選取物件的所有節點的index值
        /// </summary>
        /// <returns>選取物件的節點的index值</returns>
        public List<int> GetAllCPsIdxValue()
        {
            // Collects distinct CPs_Idx values in order of first appearance; on an exception the
            // values gathered so far are returned.
            List<int> tempCPsIdx = new List<int>();
            try
            {
                for (int i = 0; i < SelectedObj.Count; i++)
                {
                    int CIdx = SelectedObj[i].CPs_Idx;
                    if (!tempCPsIdx.Contains(CIdx))
                        tempCPsIdx.Add(CIdx);
                }
                return tempCPsIdx;
            }
            catch
            {
                return tempCPsIdx;
            }
        }
        /// <summary>
        /// 大範圍選取
        /// </summary>
        private bool SelectRoughly(PointF P)
        {
            try
            {
                // Reports a hit as soon as any selected path passes the coarse test.
                for (int i = 0; i < SelectedObj.Count; i++)
                {
                    if (SelectRoughly(SelectedObj[i].CPsF, SelectedObj[i].CP_closestate, P))
                        return true;
                }
                return false;
            }
            catch
            {
                return false;
            }

        }
        /// <summary>
        /// Coarse hit test for one path: a hit is a point near the curve per
        /// clsFunction.CheckPointOnBC with arguments 10 and 1, a point inside the filled shape when
        /// the path is closed, or a point on the 10-unit-wide outline of the path's bounding
        /// rectangle. Any exception gives false.
        /// </summary>
        public bool SelectRoughly(List<PointF> cps, bool IsClosed, PointF P)
        {
            try
            {
                GraphicsPath shape = new GraphicsPath();
                shape.AddBeziers(cps.ToArray());
                if (IsClosed)
                    shape.CloseFigure();
                if (clsFunction.CheckPointOnBC(cps, P, 10.0f, 1.0f))
                { return true; }
                if (IsClosed && shape.IsVisible(P))
                { return true; }
                RectangleF bounds = shape.GetBounds();
                // The path object is reused: after Reset it holds only the bounding rectangle, so
                // the outline test checks the box edge, not the curve.
                shape.Reset();
                shape.AddRectangle(bounds);
                if (shape.IsOutlineVisible(P, new Pen(Color.Black, 10.0f)))
                { return true; }
                return false;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// 精細選取
        /// </summary>
        private SelectTarget SelectPrecisely(Point TargetP)
        {
            // Refines the pick for the single selected path. If the previous pick was a knot or
            // handle, it first looks only at that knot and its two neighbouring handles;
            // otherwise, or if none is within 3 units, it tests all knots, then the curve itself.
            // A Point at (0,0) counts as empty and returns None at once.
            SelectTarget selecttarget = SelectTarget.None;
            if (TargetP.IsEmpty)
                return selecttarget;
            try
            {
                float thres_hold = 3.0f;// 距離閥值
                clsSelectedBCInfo tempInfo = SelectedObj[0];
                float Px, Py;
                List<PointF> tempCPsF = new List<PointF>(tempInfo.CPsF);
                bool tempIsClose = tempInfo.CP_closestate;
                Px = Convert.ToSingle(TargetP.X);
                Py = Convert.ToSingle(TargetP.Y);
                PointF Pr = new PointF(Px, Py);
                int cpidx = tempInfo.CP_Idx;
                float t = tempInfo.CP_t;
                int cp_idx = tempInfo.cp_idx;
                int k1 = tempInfo.CP_knot1;
                // k1 is the knot beside the previous pick: a handle with remainder 2 belongs to
                // the following knot (CP_Idx 5 uses knot 6), remainder 0 or 1 to CP_knot1 (CP_Idx
                // 3 or 4 use knot 3).
                if (cp_idx == 2)
                    k1 = tempInfo.CP_knot2;
                bool determined = false;
                // Runs only when the previous pick was a point rather than a curve position: an
                // index is set, t is NaN and the remainder is non-negative.
                if (cpidx != -1 && float.IsNaN(t) && cp_idx >= 0)
                {
                    int k0 = k1 - 1;
                    int k2 = k1 + 1;
                    // On a closed path the first and last knots coincide, so the handle before
                    // knot 0 is the one at Count-2 and the handle after the last knot is at index
                    // 1; with 7 points, k1 0 gives k0 5.
                    if ((k1 == 0) & (tempIsClose))
                    {
                        k0 = tempCPsF.Count - 2;
                    }
                    if ((k1 == tempCPsF.Count - 1) & (tempIsClose))
                    {
                        k2 = 1;
                    }
                    // An open end leaves one neighbour out of range; its distance stays at 999, so
                    // the present neighbour wins whenever it is closer than the knot and within
                    // the threshold.
                    if (k0 < 0 || k0 > tempCPsF.Count - 1 || k2 < 0 || k2 > tempCPsF.Count - 1)
                    {
                        double bigvalue = 999;
                        double d0 = bigvalue, d2 = bigvalue, d1 = bigvalue;
                        if (k0 >= 0 && k0 < tempCPsF.Count)
                            d0 = clsFunction.GetTwoPointDistance(Pr, tempCPsF[k0]);
                        else
                            k0 = -1;
                        if (k2 >= 0 && k2 < tempCPsF.Count)
                            d2 = clsFunction.GetTwoPointDistance(Pr, tempCPsF[k2]);
                        else
                            k2 = -1;
                        d1 = clsFunction.GetTwoPointDistance(Pr, tempCPsF[k1]);
                        if (k0 != -1 && d0 < d1 && d0 <= thres_hold)
                            cpidx = k0;
                        else
                            if (k2 != -1 && d2 < d1 && d2 <= thres_hold)
                            cpidx = k2;
                        else
                                if (d1 <= thres_hold)
                            cpidx = k1;
                        else
                            cpidx = -1;
                        if (cpidx >= 0)
                        {
                            determined = true;
                            selecttarget = SelectTarget.OnCP;
                        }
                    }
                    else
                    {
                        double bigvalue = 999;
                        double d0 = bigvalue, d2 = bigvalue, d1 = bigvalue;
                        if (k0 >= 0 && k0 < tempCPsF.Count)
                            d0 = clsFunction.GetTwoPointDistance(Pr, tempCPsF[k0]);
                        else
                            k0 = -1;
                        if (k2 >= 0 && k2 < tempCPsF.Count)
                            d2 = clsFunction.GetTwoPointDistance(Pr, tempCPsF[k2]);
                        else
                            k2 = -1;
                        d1 = clsFunction.GetTwoPointDistance(Pr, tempCPsF[k1]);
                        // With both neighbours present the winner must be strictly closest of the
                        // three; a tie between the two nearest points selects none of them.
                        if (d0 < d2 && d0 < d1 && d0 <= thres_hold)
                            cpidx = k0;
                        else
                            if (d2 < d0 && d2 < d1 && d2 <= thres_hold)
                            cpidx = k2;
                        else
                                if (d1 < d0 && d1 < d2 && d1 <= thres_hold)
                            cpidx = k1;
                        else
                            cpidx = -1;
                        if (cpidx >= 0)
                        {
                            determined = true;
                            selecttarget = SelectTarget.OnCP;
                        }
                    }
                }
                // Fallback: knots are checked first, so a click near a knot picks it even when the
                // curve also passes close by; only if no knot is within 3 units is the curve
                // position looked up.
                if (!determined)
                {
                    cpidx = -1;
                    t = float.NaN;
                    if (!CheckPointOnControlPoint(tempCPsF, Pr, thres_hold, out cpidx))
                    {
                        NodeInBC _NodeInBC = new NodeInBC();
                        if (clsFunction.GetLocationOnBC_Point(tempCPsF, Pr, out _NodeInBC))
                        {
                            cpidx = _NodeInBC.CP_Idx;
                            t = _NodeInBC.CP_t;
                        }
                    }
                }
                // Normalises the result: t 0 means the segment's start knot and t 1 its end knot
                // (cpidx+3), both stored as a point pick with t NaN. E.g. cpidx 3 with t 1 becomes
                // CP_Idx 6, remainder 0, OnCP; cpidx 3 with t 0.4 stays an OnBC pick with cp_idx
                // -1 and knots 3 and 6.
                if (cpidx >= 0)
                {
                    if (t == 0.0f)
                        t = float.NaN;
                    if (t == 1.0f)
                    {
                        t = float.NaN;
                        cpidx += 3;
                    }
                    tempInfo.CP_Idx = cpidx;
                    tempInfo.CP_t = t;
                    int r = 0;
                    int k1tmp = Math.DivRem(cpidx, 3, out r);
                    tempInfo.cp_idx = r;
                    if (!float.IsNaN(t))
                    {
                        tempInfo.cp_idx = -1;
                        selecttarget = SelectTarget.OnBC;
                    }
                    else
                        selecttarget = SelectTarget.OnCP;
                    tempInfo.CP_knot1 = k1tmp * 3;
                    tempInfo.CP_knot2 = (k1tmp + 1) * 3;
                    // Stores the changed copy back; when nothing was picked this is skipped and
                    // the entry keeps its previous pick.
                    SelectedObj[0] = tempInfo;
                }
                return selecttarget;
            }
            catch
            {
                return selecttarget;
            }
        }
        /// <summary>
        /// 是否選中控制點
        /// </summary>
        /// <param name="thres_hold">可允許的距離閥值</param>
        /// <param name="cpidx">控制點序號</param>
        /// <returns>選中控制點 = true / 未選中控制點 = false</returns>
        private bool CheckPointOnControlPoint(List<PointF> cps, PointF P, float thres_hold, out int cpidx)
        {
            try
            {
                // Only knots (every third point) are candidates; the closest one wins and must be
                // within thres_hold. With an empty list the loop does not run and d stays -1, so
                // it returns true with cpidx -1, which SelectPrecisely treats as no pick.
                int Idx = -1;
                double d = -1;
                List<PointF> testCp = new List<PointF>(cps);
                for (int cpidx_test = 0; cpidx_test < testCp.Count; cpidx_test += 3)
                {
                    double temp_d = clsFunction.GetTwoPointDistance(P, testCp[cpidx_test]);
                    if (cpidx_test == 0 || temp_d < d)
                    {
                        Idx = cpidx_test;
                        d = temp_d;
                    }
                }
                if (d <= thres_hold)
                {
                    cpidx = Idx;
                    return true;
                }
                cpidx = -1;
                return false;
            }
            catch
            {
                cpidx = -1;
                return false;
            }
        }
        /// <summary>
        /// 是否相交於貝茲(Outline)區域
        /// </summary>
        public bool CheckPointInOutlineRegion(PointF P, float pen_width)
        {
            try
            {
                // True when P falls in the outline region of any selected path, as decided by
                // clsFunction.CheckPointInOutlineRegion with the given pen width.
                for (int i = 0; i < SelectedObj.Count; i++)
                {
                    if (clsFunction.CheckPointInOutlineRegion(SelectedObj[i].CPsF.ToArray(), P, pen_width))
                        return true;
                }
                return false;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// 是否相交於控制點(Point)區域
        /// </summary>
        public bool CheckPointInPointRegion(PointF P, float pen_width, SizeF rectsize)
        {
            try
            {
                for (int i = 0; i < SelectedObj.Count; i++)
                {
                    // Only entries whose current pick is a knot or handle are tested, against the
                    // region around that single point.
                    if (SelectedObj[i].CP_Idx != -1 && float.IsNaN(SelectedObj[i].CP_t) && SelectedObj[i].cp_idx >= 0)
                    {
                        PointF cp_P = SelectedObj[i].CPsF[SelectedObj[i].CP_Idx];
                        if (clsFunction.CheckPointInPointRegion(cp_P, P, pen_width, rectsize))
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
        #endregion

        #region 內部類別
        /// <summary>
        /// Result of Select: OnCP for a knot or handle, OnBC for a position on the curve, OnRegion
        /// for the coarse hit.
        /// </summary>
        public enum SelectTarget
        {
            None = 0,
            OnBC = 1,
            OnCP = 2,
            OnRegion = 3
        }
        /// <summary>
        /// Selection record. As a struct it is copied on every read from SelectedObj, yet the
        /// copies share the same List instances, so Dispose on any copy clears the lists seen by
        /// all of them.
        /// </summary>
        public struct clsSelectedBCInfo : IDisposable
        {
            /// <summary>
            /// Knots at multiples of 3 with handles between them.
            /// </summary>
            internal List<PointF> CPsF;
            internal bool CP_closestate;
            internal List<int> connect;
            /// <summary>
            /// Identifier of the path; RemoveBC and GetAllCPsIdxValue match on it.
            /// </summary>
            internal int CPs_Idx;
            /// <summary>
            /// Index into CPsF of the current pick, or -1 when nothing is picked.
            /// </summary>
            internal int CP_Idx;
            /// <summary>
            /// Curve parameter within the segment starting at CP_Idx; NaN when the pick is a knot
            /// or handle.
            /// </summary>
            internal float CP_t;
            /// <summary>
            /// Knot indices bounding the segment of the current pick, e.g. 6 and 9 for CP_Idx 7.
            /// </summary>
            internal int CP_knot1;
            internal int CP_knot2;
            /// <summary>
            /// CP_Idx mod 3 for a point pick (0 knot, 1 or 2 handle); -1 for a curve pick or no
            /// pick.
            /// </summary>
            internal int cp_idx;
            /// <summary>
            /// The argument is not read; indices start at -1 and t at NaN, meaning nothing is
            /// picked.
            /// </summary>
            public clsSelectedBCInfo(bool blnInit)
            {
                //沒有區分Control Point出來，全部的PointF包括Control P
                this.CPsF = new List<PointF>();
                this.CP_closestate = false;
                this.connect = new List<int>();
                this.CPs_Idx = -1;
                this.CP_Idx = -1;
                this.CP_t = float.NaN;
                this.CP_knot1 = -1;
                this.CP_knot2 = -1;
                this.cp_idx = -1;
            }
            /// <summary>
            /// Copies both lists so the entry does not share them with the caller; the pick starts
            /// empty.
            /// </summary>
            public clsSelectedBCInfo(int n_CPsIdx, List<PointF> n_CPsF, bool IsClosed, List<int> relation)
            {
                this.CPsF = new List<PointF>(n_CPsF);
                this.CP_closestate = IsClosed;
                this.connect = new List<int>(relation);
                this.CPs_Idx = n_CPsIdx;
                this.CP_Idx = -1;
                this.CP_t = float.NaN;
                this.CP_knot1 = -1;
                this.CP_knot2 = -1;
                this.cp_idx = -1;
            }
            public void Dispose()
            {
                CPsF.Clear();
                connect.Clear();
            }
        }
        #endregion
    }
    /// <summary>
    /// A position on a path: the path index, segment start index, parameter t, the point itself and
    /// a POS value from clsFunction.GetDrawPosition.
    /// </summary>
    public class NodeInBC
    {
        public int CPs_Idx;
        public int CP_Idx;
        public float CP_t;
        public PointF P;
        public float POS;
        public bool IsTANPoint;
        /// <summary>
        /// Defaults mean no position: indices -1, t and POS NaN.
        /// </summary>
        public NodeInBC()
        {
            CPs_Idx = CP_Idx = -1;
            CP_t = float.NaN;
            P = PointF.Empty;
            POS = float.NaN;
            IsTANPoint = false;
        }
        public NodeInBC(int cpsidx, int cpidx, float t, PointF p)
        {
            P = new PointF(p.X, p.Y);
            CPs_Idx = cpsidx;
            CP_Idx = cpidx;
            CP_t = t;
            POS = clsFunction.GetDrawPosition(cpidx, t);
            IsTANPoint = false;
        }
        public NodeInBC(int cpsidx, int cpidx, float t, PointF p, bool istanpoint)
        {
            P = new PointF(p.X, p.Y);
            CPs_Idx = cpsidx;
            CP_Idx = cpidx;
            CP_t = t;
            POS = clsFunction.GetDrawPosition(cpidx, t);
            IsTANPoint = istanpoint;
        }
        /// <summary>
        /// Field-by-field copy; POS is copied rather than recomputed.
        /// </summary>
        public NodeInBC(NodeInBC Node)
        {
            P = new PointF(Node.P.X, Node.P.Y);
            CPs_Idx = Node.CPs_Idx;
            CP_Idx = Node.CP_Idx;
            CP_t = Node.CP_t;
            POS = Node.POS;
            IsTANPoint = Node.IsTANPoint;
        }
    }
    public class Line
    {
        public NodeInBC KnotS;
        public NodeInBC KnotE;
        public bool Passed; //用在有向圖形
        public Line()
        {
            KnotS = new NodeInBC();
            KnotE = new NodeInBC();
            Passed = false;
        }
        /// <summary>
        /// Stores copies of both nodes, so later changes to the arguments do not affect the line;
        /// Passed keeps its default false.
        /// </summary>
        public Line(NodeInBC FromNode, NodeInBC ToNode)
        {
            KnotS = new NodeInBC(FromNode);
            KnotE = new NodeInBC(ToNode);
        }
    }
}
