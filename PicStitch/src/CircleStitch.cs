using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace PicStitch
{
    /// <summary>
    /// Adds circle-fill generation on top of BlockStitch, using the inherited CPs, BeginP, EndP and
    /// Stitch_Points and overriding GenStitches and Dispose.
    /// </summary>
    public class CircleStitch : BlockStitch
    {
        /// <summary>
        /// Gap between neighbouring circles in pixels; GenCirclesLines uses it both as the first
        /// radius and as the radius step, so circles sit at one, two, three gauges from CenterP.
        /// </summary>
        private double SB_CG = clsFunction.ConvertToPixel(5);
        /// <summary>
        /// Stitch length in pixels: the upper bound of each random first stitch, the step along
        /// arcs and whole circles, and the step of the outline runs whose point counts
        /// ReSortKnotbyEnterPoint compares.
        /// </summary>
        private double SB_L = clsFunction.ConvertToPixel(20);

        /// <summary>
        /// Gauge in millimetres for callers; the setter stores pixels. It only takes effect on the
        /// next GenStitches, which rebuilds the circles.
        /// </summary>
        public double CircleGauge
        {
            get { return clsFunction.ConvertToMM(SB_CG); }
            set { SB_CG = clsFunction.ConvertToPixel(value); }
        }

        /// <summary>
        /// Stitch length in millimetres for callers, stored as pixels in SB_L and read on the next
        /// GenStitches.
        /// </summary>
        public double CircleLength
        {
            get { return clsFunction.ConvertToMM(SB_L); }
            set { SB_L = clsFunction.ConvertToPixel(value); }
        }

        /// <summary>
        /// Common centre of every circle; it should be set before GenStitches, since with
        /// PointF.Empty the circles are centred on (0,0).
        /// </summary>
        public PointF CenterP = PointF.Empty;
        /// <summary>
        /// One entry per circle, ordered by growing radius; the index is the circle number used by
        /// every other per-circle list and by arc_knot.CircleNo.
        /// </summary>
        public List<circleinfo> Circles_BCs = new List<circleinfo>();
        /// <summary>
        /// Parallel to Circles_BCs: for each circle, the outline crossings kept after IN/OUT
        /// filtering. An empty node list marks a circle that is sewn whole.
        /// </summary>
        public List<circleintersectpoints> Circles_IntersectPoints = new List<circleintersectpoints>();
        /// <summary>
        /// Parallel to Circles_BCs: the arcs of each circle that lie inside the fill; a circle
        /// without crossings holds one arc with its whole polyline.
        /// </summary>
        public List<arclist> Circles_Arcs = new List<arclist>();

        /// <summary>
        /// Indexed by outline loop: both outline ends (oknot1 and oknot2) of every arc touching
        /// that loop, sorted by POS; used only to judge which knots are neighbours.
        /// </summary>
        private List<List<arc_knot>> Sorted_OLKnot_All = new List<List<arc_knot>>();
        /// <summary>
        /// Indexed by outline loop: only the oknot1 knot of each arc that starts on that loop.
        /// GoCircleStitch and CircleStitchArcs rotate these lists in place so the next arc to sew
        /// is at index 0.
        /// </summary>
        private List<List<arc_knot>> Sorted_OLKnot = new List<List<arc_knot>>();
        /// <summary>
        /// Indexed by outline loop: the sorted distinct circle numbers owning a starting knot in
        /// Sorted_OLKnot, used to find which loops a circle's arcs start on.
        /// </summary>
        private List<List<int>> OLKnot_CircleNOList = new List<List<int>>();

        /// <summary>
        /// Filled by RearrangeObject with the arc point lists themselves, so any later in-place
        /// reversal of an arc's BCs is seen here as well.
        /// </summary>
        public List<List<PointF>> local_Stitch_Points = new List<List<PointF>>();

        /// <summary>
        /// Radius and point list of one circle; after GenCirclesLines the points are polygon
        /// vertices joined by straight edges.
        /// </summary>
        public struct circleinfo:IDisposable
        {
            internal float cr;
            internal List<PointF> cBCs;

            /// <summary>
            /// Leaves radius 0 and an empty point list.
            /// </summary>
            internal circleinfo(bool blnInit)
            {
                cr = 0;
                cBCs = new List<PointF>();
            }

            /// <summary>
            /// Copies BCs into a new list, so later edits to the caller's list do not reach cBCs.
            /// </summary>
            internal circleinfo(float r, List<PointF> BCs)
            {
                cr = r;
                cBCs = new List<PointF>(BCs);
            }

            /// <summary>
            /// Clears the list in place; because this is a struct, every copy of the value refers
            /// to the same list and sees it emptied.
            /// </summary>
            public void Dispose()
            {
                cBCs.Clear();
            }
        }

        /// <summary>
        /// A crossing point plus where it lies on a path: CPs_Idx selects the outline loop (or the
        /// circle, after relocation in GetCirclesIntersectPoints), CP_Idx the segment start index,
        /// CP_t the parameter within that segment, and POS a single sortable position. Pstate holds
        /// IN, OUT or the empty string during IN/OUT filtering.
        /// </summary>
        public struct pointsofintersection
        {
            public PointF P;
            public int CPs_Idx;
            public int CP_Idx;
            public float CP_t;
            public float POS;
            public string Pstate;

            /// <summary>
            /// Sentinel value: indexes and positions -1 and P at PointF.Empty; whole-circle arcs
            /// keep knots like this, which PrepareNeededData never matches to a loop.
            /// </summary>
            internal pointsofintersection(bool blnInit)
            {
                P = PointF.Empty;
                CPs_Idx = CP_Idx = -1;
                CP_t = POS = -1;
                Pstate = "";
            }

            /// <summary>
            /// POS comes from clsFunction.GetDrawPosition, which orders outline crossings along
            /// their loop; circle nodes later overwrite POS with CP_Idx + CP_t.
            /// </summary>
            internal pointsofintersection(PointF p, int cpsidx, int cpidx, float cpt)
            {
                P = new PointF(p.X, p.Y);
                CPs_Idx = cpsidx;
                CP_Idx = cpidx;
                CP_t = cpt;
                POS = clsFunction.GetDrawPosition(cpidx, cpt);
                Pstate = "";

            }

            /// <summary>
            /// Field-by-field copy used when swapping, relisting or storing nodes into arcs.
            /// </summary>
            internal pointsofintersection(pointsofintersection I)
            {
                P = new PointF(I.P.X, I.P.Y);
                CPs_Idx = I.CPs_Idx;
                CP_Idx = I.CP_Idx;
                CP_t = I.CP_t;
                POS = I.POS;
                Pstate = I.Pstate;
            }

            /// <summary>
            /// Only P is tested, so a node whose point is exactly (0,0) also counts as empty; the
            /// index fields are not checked.
            /// </summary>
            internal bool IsEmpty()
            {
                    if (P == PointF.Empty) return true;
                return false;
            }
        }

        /// <summary>
        /// Two index-aligned views of the same crossings of one circle: CircleNode places each
        /// point on the circle polyline, OLNode on the outline. Entry k of one list must stay the
        /// same crossing as entry k of the other, so every sort and removal touches both.
        /// </summary>
        public struct circleintersectpoints : IDisposable
        {
            public List<pointsofintersection> CircleNode;
            public List<pointsofintersection> OLNode;

            /// <summary>
            /// Both lists start empty; GetCirclesIntersectPoints adds one such value per circle.
            /// </summary>
            internal circleintersectpoints(bool blnInit)
            {
                CircleNode = new List<pointsofintersection>();
                OLNode = new List<pointsofintersection>();
            }

            public void Dispose()
            {
                CircleNode.Clear();
                OLNode.Clear();
            }
        }

        /// <summary>
        /// One arc of a circle inside the fill: cknot1 and cknot2 are its ends on the circle,
        /// oknot1 and oknot2 the same ends on the outline, and BCs the polyline from cknot1 to
        /// cknot2 in increasing circle position until CircleStitchArcs reverses it.
        /// </summary>
        public struct arcinfo:IDisposable
        {
            public pointsofintersection cknot1;
            public pointsofintersection cknot2;
            public List<PointF> BCs;

            public pointsofintersection oknot1;
            public pointsofintersection oknot2;

            #region Constructors.......................................................
            /// <summary>
            /// All knots start as the -1 sentinel, so a whole-circle arc is recognisable by oknot
            /// CPs_Idx -1.
            /// </summary>
            internal arcinfo(bool blnInit)
            {
                cknot1 = new pointsofintersection(true);
                cknot2 = new pointsofintersection(true);
                BCs = new List<PointF>();

                oknot1 = new pointsofintersection(true);
                oknot2 = new pointsofintersection(true);
            }

            #endregion

            public void Dispose()
            {
                // The null check covers default(arcinfo) values, such as the prevArcInfo made with
                // new arcinfo() in CircleStitchArcs, whose BCs is null.
                if (BCs != null)    BCs.Clear();
            }
        }

        /// <summary>
        /// All arcs of one circle in the order GenCircleArcs produced them; arc_knot.ArcNo indexes
        /// this list.
        /// </summary>
        public struct arclist:IDisposable
        {
            public List<arcinfo> ArcInfo;

            #region Constructors.......................................................
            internal arclist(bool blnInit)
            {
                // Starts with no arcs; GenCircleArcs adds one per IN/OUT pair, or one whole-circle
                // arc.
                ArcInfo = new List<arcinfo>();
            }

            #endregion

            public void Dispose()
            {
                // Each arc's point list is cleared before the arc entries are dropped.
                for (int i = 0; i < ArcInfo.Count; i++)
                    ArcInfo[i].Dispose();
                ArcInfo.Clear();
            }
        }

        /// <summary>
        /// Link from an outline position to an arc end: CircleNo and ArcNo index Circles_Arcs, POS
        /// repeats the knot's outline POS. PrepareNeededData sets knottype 1 for an oknot1 and 2
        /// for an oknot2.
        /// </summary>
        public struct arc_knot
        {
            public int CircleNo;
            public int ArcNo;
            public int knottype;
            //knottype=1 => 線段起點在P1(if the angle of P1 is smaller than P2)
            //knottype=2 => 線段起點在P2(if the angle of P1 is larger than P2)
            public float POS;

            #region Constructors.......................................................
            internal arc_knot(int cno, int ano, int type, float pos)
            {
                CircleNo = cno;
                ArcNo = ano;
                knottype = type;
                POS = pos;

            }

            /// <summary>
            /// Field-by-field copy used by the exchange sorts and the rotation helper.
            /// </summary>
            internal arc_knot(arc_knot CK)
            {
                CircleNo = CK.CircleNo;
                ArcNo = CK.ArcNo;
                knottype = CK.knottype;
                POS = CK.POS;
            }

            #endregion
        }

        public CircleStitch()
        {

        }

        /// <summary>
        /// Hands the loops, links and options to BlockStitch; no circle data exists until
        /// GenStitches runs.
        /// </summary>
        public CircleStitch(List<List<PointF>> cps, List<List<List<PointF>>> link_cps, List<bool> cps_closestate, CommonLib.ZH_StitchGlobal.BlockStitchOptionType stitchtype)
            : base(cps, link_cps, cps_closestate, stitchtype)
        {

        }

        /// <summary>
        /// Empties every cached list, disposing struct items first so their inner point lists are
        /// cleared too, then lets the base release its own state.
        /// </summary>
        public override void Dispose()
        {
            if (Circles_BCs != null)
            {
                for (int i = 0; i < Circles_BCs.Count; i++) Circles_BCs[i].Dispose();
                Circles_BCs.Clear();
            }

            if (Circles_IntersectPoints != null)
            {
                for (int i = 0; i < Circles_IntersectPoints.Count; i++) Circles_IntersectPoints[i].Dispose();
                Circles_IntersectPoints.Clear();
            }

            if (Circles_Arcs != null)
            {
                for (int i = 0; i < Circles_Arcs.Count; i++)
                {
                    for (int j = 0; j < Circles_Arcs[i].ArcInfo.Count; j++) Circles_Arcs[i].ArcInfo[j].Dispose();
                    Circles_Arcs[i].ArcInfo.Clear();
                }
                Circles_Arcs.Clear();
            }

            // The knot lists hold plain lists, so each inner list is cleared before the outer one.
            for (int i = 0; i < Sorted_OLKnot_All.Count; i++) Sorted_OLKnot_All[i].Clear();
            Sorted_OLKnot_All.Clear();

            for (int i = 0; i < Sorted_OLKnot.Count; i++) Sorted_OLKnot[i].Clear();
            Sorted_OLKnot.Clear();

            for (int i = 0; i < OLKnot_CircleNOList.Count; i++) OLKnot_CircleNOList[i].Clear();
            OLKnot_CircleNOList.Clear();

            local_Stitch_Points.Clear();
            Stitch_Points.Clear();

            base.Dispose();
        }

        /// <summary>
        /// Rebuilds everything from the current CPs, CenterP, gauge and length. The clearing block
        /// matches Dispose because stale arcs or knots from an earlier run would hold indexes into
        /// lists about to be rebuilt. Returns the empty string on success; failures arrive as
        /// exceptions from GenCircleStitchSteps.
        /// </summary>
        public override string GenStitches()
        {
            //清成New
            if (Circles_BCs != null)
            {
                for (int i = 0; i < Circles_BCs.Count; i++) Circles_BCs[i].Dispose();
                Circles_BCs.Clear();
            }

            if (Circles_IntersectPoints != null)
            {
                for (int i = 0; i < Circles_IntersectPoints.Count; i++) Circles_IntersectPoints[i].Dispose();
                Circles_IntersectPoints.Clear();
            }

            if (Circles_Arcs != null)
            {
                for (int i = 0; i < Circles_Arcs.Count; i++)
                {
                    for (int j = 0; j < Circles_Arcs[i].ArcInfo.Count; j++) Circles_Arcs[i].ArcInfo[j].Dispose();
                    Circles_Arcs[i].ArcInfo.Clear();
                }
                Circles_Arcs.Clear();
            }

            for (int i = 0; i < Sorted_OLKnot_All.Count; i++) Sorted_OLKnot_All[i].Clear();
            Sorted_OLKnot_All.Clear();

            for (int i = 0; i < Sorted_OLKnot.Count; i++) Sorted_OLKnot[i].Clear();
            Sorted_OLKnot.Clear();

            for (int i = 0; i < OLKnot_CircleNOList.Count; i++) OLKnot_CircleNOList[i].Clear();
            OLKnot_CircleNOList.Clear();

            local_Stitch_Points.Clear();
            Stitch_Points.Clear();

            //----順時鐘控制點路徑整理----------------------------------
            SortControlPoints();
            //----------------------------------------------------------

            //----生成繡法----
            return GenCircleStitchSteps();
            //----------------
        }

        #region ========== 控制點路徑控制 ==========

        /// <summary>
        /// Reverses in place every loop that clsFunction.IsCWLoop does not report as clockwise, so
        /// all loops run the same rotational way before crossings and POS values are computed.
        /// Exceptions are swallowed, leaving loops handled so far reversed.
        /// </summary>
        private void SortControlPoints()
        {
            try
            {
                for (int i = 0; i < CPs.Count; i++)
                {
                    if (!clsFunction.IsCWLoop(CPs[i])) CPs[i].Reverse();
                }
            }
            catch { }
        }

        #endregion


        #region ========== 產生繡法 ========== 
        /// <summary>
        /// Runs the pipeline in a fixed order. GetCirclesIntersectPoints and GenCircleArcs read the
        /// Circles_BCs field, so it must be assigned first, and PrepareNeededData must follow
        /// RearrangeObject because it records circle and arc indexes that removal would shift. A
        /// null returned by a builder surfaces as an exception here and is rethrown with this
        /// method's name prefixed.
        /// </summary>
        private string GenCircleStitchSteps()
        {
            try
            {
                Circles_BCs = GenCirclesLines();
                Circles_IntersectPoints = GetCirclesIntersectPoints();
                Circles_Arcs = GenCircleArcs(Circles_IntersectPoints);

                //把不需參與圈圈繡計算的內繪圓，從圈圈繡計算要用的resource裡拿掉
                RearrangeObject(ref Circles_BCs, ref Circles_IntersectPoints, ref Circles_Arcs);


                PrepareNeededData();

                // The stitch walk reads the knot lists built by PrepareNeededData and the aligned
                // circle and arc lists.
                Stitch_Points = GoCircleStitch(); //最主要的繡法步驟生成

                if (Stitch_Points.Count > 0)
                {
                    int CPsIdx;
                    float CPsT;

                    // Points that carry the last stitch to EndP; it stays empty when EndP is unset
                    // or already reached.
                    List<PointF> tailP = new List<PointF>();
                    PointF fP = Stitch_Points[Stitch_Points.Count - 1];

                    // EndP equal to PointF.Empty means no end point was set, and a last stitch
                    // already on EndP needs no tail.
                    if (EndP != PointF.Empty && (fP.X != EndP.X || fP.Y != EndP.Y))
                    {
                        // Both ends must lie on the outer loop CPs[0] to run along it with the
                        // running step; if either one is off the outline, the tail is a single
                        // jump to EndP.
                        if (clsFunction.GetLocationOnBC_Point(CPs[0], fP, out CPsIdx, out CPsT) == true)
                        {
                            NodeInBC Ns = new NodeInBC(0, CPsIdx, CPsT, fP);  //P is at On outline point

                            if (clsFunction.GetLocationOnBC_Point(CPs[0], EndP, out CPsIdx, out CPsT) == true)
                            {
                                NodeInBC Ne = new NodeInBC(0, CPsIdx, CPsT, EndP);  //P is at On outline point
                                // Outline travel uses clsFunction.RunningStep rather than the
                                // circle stitch length SB_L.
                                tailP = clsFunction.funRunningPathShortCut(clsFunction.RunningStep, CPs[0].ToArray(), Ns, Ne);
                            }
                            else tailP.Add(new PointF(EndP.X, EndP.Y));
                        }
                        else tailP.Add(new PointF(EndP.X, EndP.Y));
                    }
                    Stitch_Points = clsFunction.PointsAppend(Stitch_Points, tailP);
                }

                // Success is reported as the empty string; errors are thrown instead of returned.
                return "";
            }
            catch (Exception ex)
            {
                throw new Exception("GenCircleStitchSteps:" + ex.Message);
            }

        }

        /// <summary>
        /// Sews circles one group at a time starting from the highest index, which holds the
        /// largest radius, and returns the joined needle points. Each pass either sews circle CNO
        /// whole, when it has no outline crossings, or enters the loop where CNO's arcs start and
        /// lets CircleStitchArcs sew every arc reachable from there. After each pass the next CNO
        /// is one below the smallest circle index sewn so far, and the loop also stops after as
        /// many passes as there are circles.
        /// </summary>
        private List<PointF> GoCircleStitch()
        {
            List<PointF> cstitchP = new List<PointF>();

            // No circles means no stitches; the empty list is returned before any index is read.
            if (Circles_BCs.Count <= 0) return cstitchP;

            try
            {
                //預備 Process_TAG用來辨識哪個CP,circle已經被繡過--------------------
                List<int> Processed_Outline = new List<int>();
                // Sewn loop and circle numbers; CircleStitchArcs adds to both through ref, so
                // circles covered inside an arc group are skipped by later passes.
                List<int> Processed_Circle = new List<int>();
                //-------------------------------------------------------------------

                PointF prestichP = BeginP;

                //從內部往外Stitch
                int CNO = Circles_BCs.Count - 1;

                // Pass counter bounding the loop to Circles_BCs.Count passes.
                int Loops = 0;
                // Kind of the previous pass: 1 for a whole circle, 2 for an arc group. Only a
                // whole circle followed by an arc group on a hole triggers the linking run further
                // down.
                int prestepK = 0;

                // Stitch length converted to float once for all passes.
                float unitLength = System.Convert.ToSingle(SB_L);

                // One random source shared with CircleStitchArcs; it offsets where each run's
                // first needle point falls, so results differ from run to run.
                System.Random Rnd = new Random();
                do
                {
                    // First stitch length in [0, unitLength); e.g. unitLength 20 and NextDouble
                    // 0.35 give 7.
                    float L1 = unitLength * System.Convert.ToSingle(Rnd.NextDouble());

                    // No outline crossings means the circle lies wholly inside the fill
                    // (RearrangeObject has dropped those outside), so it is sewn as one closed run
                    // from the point nearest the last stitch.
                    if (Circles_IntersectPoints[CNO].OLNode.Count == 0) //完整圓，從0度開始
                    {
                        List<PointF> ps = CircleStitchFull(CNO, prestichP, L1, unitLength);
                        if (ps.Count > 0) cstitchP = clsFunction.PointsAppend(cstitchP, ps);

                        Processed_Circle.Add(CNO);
                        prestepK = 1;
                    }
                    else //圓在外在線內部分
                    {
                        // Stays -1 when no loop holds a starting knot of CNO; then nothing is sewn
                        // this pass and the loop ends below.
                        int OLRegionIdx = -1;

                        // With BeginP set, every pass, the first included, chooses the loop by
                        // distance; only while prestichP is still PointF.Empty does the pass start
                        // on the outer loop's first control point.
                        if (prestichP != PointF.Empty)  //prestichP=PointF.empty->只有第一次執行
                        {
                            List<int> addence = new List<int>();
                            List<double> Lengthes = new List<double>();
                            List<PointF> enterP2OLP = new List<PointF>();
                            // For each loop where circle CNO has a starting knot, rotates that
                            // loop's knot list so CNO's arc nearest the last needle point comes
                            // first, and records the distance from the last point to that arc's
                            // start on the circle. The rotation is kept even for loops that are
                            // not chosen.
                            for (int i = 0; i < OLKnot_CircleNOList.Count; i++)
                            {
                                if (OLKnot_CircleNOList[i].Contains(CNO))
                                {
                                    Sorted_OLKnot[i] = ReSortKnotbyEnterPoint(Sorted_OLKnot[i], CNO, prestichP);

                                    arc_knot kn = Sorted_OLKnot[i][0];
                                    PointF P1 = Circles_Arcs[kn.CircleNo].ArcInfo[kn.ArcNo].cknot1.P;
                                    enterP2OLP.Add(P1);
                                    Lengthes.Add(clsFunction.GetTwoPointDistance(prestichP, P1));
                                    addence.Add(i);
                                }
                            }
                            // A single candidate loop is taken as is, and prestichP moves to its
                            // first arc's start on the circle.
                            if (addence.Count == 1)
                            {
                                OLRegionIdx = addence[0];
                                //這裡用輪廓線算出來的Open Start Point不宜使用
                                prestichP = enterP2OLP[0];
                            }
                            else if (addence.Count > 1)
                            {
                                // With several candidates, the loop whose first arc start is
                                // nearest wins; on equal distances the earlier loop is kept.
                                OLRegionIdx = addence[0];
                                prestichP = enterP2OLP[0];
                                double min = Lengthes[0];
                                for (int i = 1; i < addence.Count; i++)
                                {
                                    if (min > Lengthes[i])
                                    {
                                        min = Lengthes[i];
                                        OLRegionIdx = addence[i];
                                        prestichP = enterP2OLP[i];
                                    }
                                }
                            }
                        }
                        else
                        {
                            // First pass without BeginP: point 0 of the outer loop lies on the
                            // outline, so CircleStitchArcs can place it directly.
                            OLRegionIdx = 0;
                            prestichP = CPs[OLRegionIdx][0];
                        }

                        if (OLRegionIdx != -1)
                        {
                            List<PointF> ps = new List<PointF>();

                            // The outer loop is entered with startPOnCPsIdx true, so the start
                            // must lie exactly on CPs[0]; holes have the start projected onto
                            // them.
                            if (OLRegionIdx == 0)   //是最外圍的Outlines開頭
                                ps = CircleStitchArcs(OLRegionIdx, prestichP, true, Rnd, L1, ref Processed_Outline, ref Processed_Circle);
                            //而非最外圍Outlines開頭
                            else
                            {
                                ps = CircleStitchArcs(OLRegionIdx, prestichP, false, Rnd, L1, ref Processed_Outline, ref Processed_Circle);

                                // After a whole circle, a linking run is added along circle CNO +
                                // 1, which is the smallest circle index sewn so far, from the last
                                // needle point to the first point of the new group, both projected
                                // onto that circle's polyline. CNO + 1 exists because prestepK is
                                // 1 only after an earlier pass has set CNO from that smallest
                                // index.
                                if (ps.Count > 0 && cstitchP.Count > 0 && prestepK == 1)
                                {
                                    PointF P1 = cstitchP[cstitchP.Count - 1];
                                    PointF P2 = ps[0];
                                    // Straight_Line interpolation follows the circle's polygon
                                    // edges, so the projections land on the already sewn circle.
                                    OutlineInterpolation OI = new OutlineInterpolation(CommonLib.ZH_StitchGlobal.VectorPathType.Straight_Line, Circles_BCs[CNO + 1].cBCs.ToArray());
                                    int CP_idx = -1;
                                    float CP_t = float.NaN;
                                    double Finds = double.NaN;
                                    P1 = OI.GetOulinesPointbyNearest(P1, ref CP_idx, ref CP_t, ref Finds);
                                    NodeInBC N1 = new NodeInBC(-1, CP_idx, CP_t, P1);
                                    P2 = OI.GetOulinesPointbyNearest(P2, ref CP_idx, ref CP_t, ref Finds);
                                    NodeInBC N2 = new NodeInBC(-1, CP_idx, CP_t, P2);
                                    // The polyline is turned into a Straight_Line curve path so
                                    // funRunningPathShortCut can run between the two projected
                                    // nodes with stitch length SB_L.
                                    List<PointF> pathP = clsFunction.funRunningPathShortCut(System.Convert.ToSingle(SB_L), clsFunction.ConvertToBezierCurves(CommonLib.ZH_StitchGlobal.VectorPathType.Straight_Line, Circles_BCs[CNO + 1].cBCs).ToArray(), N1, N2);
                                    cstitchP = clsFunction.PointsAppend(cstitchP, pathP);
                                    OI.Dispose();
                                }
                            }
                            if (ps.Count > 0) cstitchP = clsFunction.PointsAppend(cstitchP, ps);
                            // Marks this pass as an arc group, so the next pass adds no circle
                            // link before its arcs.
                            prestepK = 2;
                        }
                    }

                    // The next pass measures distances from the last needle point placed so far.
                    if (cstitchP.Count > 0)
                        prestichP = new PointF(cstitchP[cstitchP.Count - 1].X, cstitchP[cstitchP.Count - 1].Y);


                    //決定下一個繡的內繪圓
                    if (Processed_Circle.Count > 0)
                    {
                        // Sorted copy so Processed_Circle keeps its order; xxx[0] is the smallest
                        // circle index sewn. If it minus one still equals CNO, circle CNO was not
                        // sewn in this pass (for instance no loop held its arcs), and the loop
                        // stops instead of repeating it.
                        List<int> xxx = new List<int>(Processed_Circle);
                        xxx.Sort();
                        if (xxx[0] - 1 == CNO) break;
                        else CNO = xxx[0] - 1; //下一個內繪圓--------------------
                    }
                    Loops++;
                } while (CNO >= 0 && Loops < Circles_BCs.Count);

                return cstitchP;
            }
            catch (Exception ex)
            {
                throw new Exception("GoCircleStitch:" + ex.Message);
            }
        }

        /// <summary>
        /// Sews all arcs whose starting knot lies on loop CPsIdx, in the rotated order of
        /// Sorted_OLKnot[CPsIdx], and returns the needle points. It first runs along the outline to
        /// the nearest knot, then for each arc picks by the stepK rules how to get from the
        /// previous arc's end to one end of this arc, and sews the arc forward (oknot1 to oknot2)
        /// or backward. An arc leaving to another unvisited loop makes it recurse into that loop.
        /// On a hole it finishes by running back along the loop to its entry point; on the outer
        /// loop it ends where the last arc ends.
        /// </summary>
        private List<PointF> CircleStitchArcs(int CPsIdx, PointF startP, bool startPOnCPsIdx, Random Rnd, float L, ref List<int> Processed_Outline, ref List<int> Processed_Circle)
        {
            try
            {
                // Final needle points returned to the caller; stitchP1 holds each piece before it
                // is appended.
                List<PointF> stitchP = new List<PointF>();  //最終運針
                List<PointF> stitchP1 = new List<PointF>();

                NodeInBC startPointInBC;
                NodeInBC EndPointInBC;
                NodeInBC prestichPointInBC;

                int CP_idx = -1; float CP_t = float.NaN;

                // Holes are entered from a point projected onto them; the outer loop needs startP
                // to lie on it, otherwise an empty list is returned and nothing is sewn.
                if (startPOnCPsIdx == false)
                {
                    OutlineInterpolation OI = new OutlineInterpolation(CommonLib.ZH_StitchGlobal.VectorPathType.Bezier_Curve, CPs[CPsIdx].ToArray());
                    double Finds = double.NaN;
                    PointF p = OI.GetOulinesPointbyNearest(startP, ref CP_idx, ref CP_t, ref Finds);
                    OI.Dispose();

                    startPointInBC = new NodeInBC(CPsIdx, CP_idx, CP_t, p);  //P is at On outline point
                }
                else
                {
                    if (clsFunction.GetLocationOnBC_Point(CPs[CPsIdx], startP, out CP_idx, out CP_t) == true)
                        startPointInBC = new NodeInBC(CPsIdx, CP_idx, CP_t, startP);  //P is at On outline point
                    else return stitchP;
                }

                // Entry node kept so a hole can be closed by running back to it after its last
                // arc.
                prestichPointInBC = new NodeInBC(startPointInBC);

                //把Circles_Arcs的knot依startP之入點重新排列, 
                List<PointF> outline_sp = new List<PointF>();
                // Rotates the loop's knots so the chosen one is first and fills outline_sp with
                // the outline run from the entry to it, or to the other end of its arc when that
                // run is shorter.
                Sorted_OLKnot[CPsIdx] = ReSortKnotbyEnterPoint(Sorted_OLKnot[CPsIdx], startPointInBC, ref outline_sp);

                //如果是在Outline上起手，需先前進OutlinesP
                stitchP = clsFunction.PointsAppend(stitchP, outline_sp);

                // First arc to sew after the rotation.
                int CNO = Sorted_OLKnot[CPsIdx][0].CircleNo;
                int ArcsIdx = Sorted_OLKnot[CPsIdx][0].ArcNo;
                arcinfo arcInfo = Circles_Arcs[CNO].ArcInfo[ArcsIdx];

                //正向1或逆向-1
                int direction = 1;
                // Direction -1 means the entry run arrived at the first arc's oknot2, so that arc
                // is sewn from its oknot2 end backward. With no entry run, direction stays 1.
                if (stitchP.Count > 0 && clsFunction.IsTheSamePoint(stitchP[stitchP.Count - 1], arcInfo.oknot2.P, "") == true)
                    direction = -1;

                // Previous arc and its outline ends (curveS is its oknot1, curveE its oknot2),
                // plus its points in sewn order in pathP so the needle can retrace it; none are
                // read before the second arc.
                arcinfo prevArcInfo = new arcinfo();
                List<PointF> pathP = new List<PointF>();
                NodeInBC curveS = new NodeInBC(), curveE = curveS;

                int arcsCount = 0;
                do
                {
                    CNO = Sorted_OLKnot[CPsIdx][arcsCount].CircleNo;
                    ArcsIdx = Sorted_OLKnot[CPsIdx][arcsCount].ArcNo;
                    arcInfo = Circles_Arcs[CNO].ArcInfo[ArcsIdx];

                    // BCsLST is the arc's stored list itself, so reversing it below for a backward
                    // arc also flips the arc in Circles_Arcs and local_Stitch_Points.
                    List<PointF> BCsLST = arcInfo.BCs;

                    // Outline ends of the current arc as nodes, so they can serve as targets of
                    // outline runs.
                    startPointInBC = new NodeInBC(arcInfo.oknot1.CPs_Idx, arcInfo.oknot1.CP_Idx, arcInfo.oknot1.CP_t, arcInfo.oknot1.P);
                    EndPointInBC = new NodeInBC(arcInfo.oknot2.CPs_Idx, arcInfo.oknot2.CP_Idx, arcInfo.oknot2.CP_t, arcInfo.oknot2.P);

                    // From the second arc on, stepK picks the link from where the needle stands:
                    // after a forward arc it is at curveE, after a backward arc at curveS. Case 4
                    // runs along curveE's loop to this arc's oknot2 when the two oknot2 knots are
                    // neighbours, and case 3 runs along this loop from curveE to this oknot1 when
                    // those are neighbours. Otherwise the previous arc is retraced back to curveS,
                    // then case 2 goes to this oknot2 if curveS neighbours it, or case 1 goes to
                    // this oknot1.
                    if (arcsCount > 0)
                    {
                        int stepK = 0;

                        if (direction == 1)
                        {
                            // Only when curveE and this arc's end share a loop can the needle move
                            // along that loop straight to this arc's oknot2.
                            if (curveE.CPs_Idx == EndPointInBC.CPs_Idx)
                            {
                                if (funNeighborKnotCheck(curveE.CPs_Idx, prevArcInfo.oknot2.POS, arcInfo.oknot2.POS) == true)
                                    stepK = 4;
                                else
                                {
                                    if (EndPointInBC.CPs_Idx == CPsIdx && funNeighborKnotCheck(CPsIdx, prevArcInfo.oknot2.POS, arcInfo.oknot1.POS) == true)
                                        stepK = 3;
                                    else
                                    {
                                        // pathP holds the previous arc in sewn order, so reversing
                                        // it retraces from its end back to curveS.
                                        pathP.Reverse();
                                        stitchP1 = clsFunction.funRunningPathForLine(L, pathP.ToArray(), false, false);
                                        stitchP = clsFunction.PointsAppend(stitchP, stitchP1);

                                        if (EndPointInBC.CPs_Idx == CPsIdx && funNeighborKnotCheck(CPsIdx, prevArcInfo.oknot1.POS, arcInfo.oknot2.POS) == true)
                                            stepK = 2;
                                        else
                                            stepK = 1;
                                    }
                                }
                            }
                            else
                            {
                                pathP.Reverse();
                                stitchP1 = clsFunction.funRunningPathForLine(L, pathP.ToArray(), false, false);
                                stitchP = clsFunction.PointsAppend(stitchP, stitchP1);

                                if (EndPointInBC.CPs_Idx == CPsIdx && funNeighborKnotCheck(CPsIdx, prevArcInfo.oknot1.POS, arcInfo.oknot2.POS) == true)
                                    stepK = 2;
                                else
                                    stepK = 1;
                            }
                        }
                        else
                        {
                            // After a backward arc the needle already stands at curveS, so no
                            // retrace is needed before choosing between cases 2 and 1.
                            if (EndPointInBC.CPs_Idx == CPsIdx && funNeighborKnotCheck(CPsIdx, prevArcInfo.oknot1.POS, arcInfo.oknot2.POS) == true)
                                stepK = 2;
                            else
                                stepK = 1;
                        }
                        // Cases 2 and 4 arrive at oknot2, so the arc is then sewn backward; cases
                        // 1 and 3 arrive at oknot1 for a forward arc. Outline moves use
                        // clsFunction.RunningStep, not L.
                        switch (stepK)
                        {
                            case 1:
                                stitchP1 = clsFunction.funRunningPathShortCut(clsFunction.RunningStep, CPs[CPsIdx].ToArray(), curveS, startPointInBC);
                                stitchP = clsFunction.PointsAppend(stitchP, stitchP1);
                                direction = 1;
                                break;
                            case 2:
                                stitchP1 = clsFunction.funRunningPathShortCut(clsFunction.RunningStep, CPs[CPsIdx].ToArray(), curveS, EndPointInBC);
                                stitchP = clsFunction.PointsAppend(stitchP, stitchP1);
                                direction = -1;
                                break;
                            case 3:
                                stitchP1 = clsFunction.funRunningPathShortCut(clsFunction.RunningStep, CPs[CPsIdx].ToArray(), curveE, startPointInBC);
                                stitchP = clsFunction.PointsAppend(stitchP, stitchP1);
                                direction = 1;
                                break;
                            case 4:
                                // Case 4 runs on curveE's loop, which can differ from CPsIdx; the
                                // other cases run on CPsIdx.
                                stitchP1 = clsFunction.funRunningPathShortCut(clsFunction.RunningStep, CPs[curveE.CPs_Idx].ToArray(), curveE, EndPointInBC);
                                stitchP = clsFunction.PointsAppend(stitchP, stitchP1);
                                direction = -1;
                                break;
                        }
                    }

                    //正向1或逆向-1，來安排BCsLST的點順序，選择哪一頭為最近的起始點
                    if (direction == -1) BCsLST.Reverse();

                    // Random first stitch in [0, L); e.g. L 20 and NextDouble 0.5 give 10, after
                    // which the arc is stepped by L.
                    float firstL = System.Convert.ToSingle(L * Rnd.NextDouble());
                    stitchP1 = clsFunction.funRunningPathForLine(firstL, L, clsFunction.ConvertToControlPoint(BCsLST).ToArray(), false);
                    stitchP = clsFunction.PointsAppend(stitchP, stitchP1);

                    // Marks the loop and circle as sewn; GoCircleStitch reads Processed_Circle to
                    // skip circles already covered here, and Processed_Outline stops recursion
                    // from entering a loop twice.
                    if (Processed_Outline.Contains(CPsIdx) == false) Processed_Outline.Add(CPsIdx);         //但是針對CP_idx來做記錄
                    if (Processed_Circle.Contains(CNO) == false) Processed_Circle.Add(CNO);       //Circles_Arcs內的arc編號

                    //如果是順向前進，而且ArcsSidx這條線是出去到新的CPsidx就往L6繡下去
                    if (direction == 1 && EndPointInBC.CPs_Idx != CPsIdx && Processed_Outline.Contains(EndPointInBC.CPs_Idx) == false)
                    {
                        // Only after a forward arc does the needle stand on this arc's oknot2; if
                        // that lies on another loop not yet entered, the whole group on that loop
                        // is sewn from there, and its points are appended before this loop
                        // continues.
                        stitchP1 = CircleStitchArcs(EndPointInBC.CPs_Idx, EndPointInBC.P, true, Rnd, L, ref Processed_Outline, ref Processed_Circle);
                        if (stitchP1.Count > 0)
                        {
                            stitchP = clsFunction.PointsAppend(stitchP, stitchP1);
                        }
                    }

                    // This arc becomes the previous one; pathP gets a copy of its points in the
                    // order just sewn.
                    prevArcInfo = arcInfo;
                    curveS = startPointInBC;
                    curveE = EndPointInBC;

                    pathP = new List<PointF>(BCsLST);


                    arcsCount++;
                    // After the last knot, a hole is closed by returning to the entry node: a
                    // forward arc ending on this loop runs from its oknot2, a forward arc ending
                    // on another loop first retraces the arc to oknot1, and a backward arc already
                    // stands at oknot1.
                    if (arcsCount >= Sorted_OLKnot[CPsIdx].Count)
                    {
                        if (CPsIdx != 0)    //CPsIdx=0 is the outline point
                        {
                            if (direction == 1)
                            {
                                if (EndPointInBC.CPs_Idx == CPsIdx)
                                {
                                    stitchP1 = clsFunction.funRunningPathShortCut(clsFunction.RunningStep, CPs[CPsIdx].ToArray(), EndPointInBC, prestichPointInBC);
                                    stitchP = clsFunction.PointsAppend(stitchP, stitchP1);
                                }
                                else
                                {
                                    BCsLST.Reverse();
                                    stitchP1 = clsFunction.funRunningPathForLine(L, BCsLST.ToArray(), false, false);
                                    stitchP = clsFunction.PointsAppend(stitchP, stitchP1);

                                    stitchP1 = clsFunction.funRunningPathShortCut(clsFunction.RunningStep, CPs[CPsIdx].ToArray(), startPointInBC, prestichPointInBC);
                                    stitchP = clsFunction.PointsAppend(stitchP, stitchP1);
                                }
                            }
                            else
                            {
                                stitchP1 = clsFunction.funRunningPathShortCut(clsFunction.RunningStep, CPs[CPsIdx].ToArray(), startPointInBC, prestichPointInBC);
                                stitchP = clsFunction.PointsAppend(stitchP, stitchP1);
                            }
                        }
                        // The outer loop needs no return run; the caller continues from the last
                        // arc's end.
                        break;
                    }
                } while (arcsCount < Sorted_OLKnot[CPsIdx].Count);

                return stitchP;
            }
            catch (Exception ex)
            {
                throw new Exception("CircleStitchArcs:" + ex.Message);
            }
        }

        /// <summary>
        /// Sews circle CNO as one closed run that starts and ends at the polygon point nearest
        /// startP, with FirstL as the first stitch and L for the rest.
        /// </summary>
        private List<PointF> CircleStitchFull(int CNO, PointF startP, float FirstL, float L)
        {
            try
            {
                // Straight_Line interpolation projects startP onto the circle's polygon edges.
                OutlineInterpolation OI = new OutlineInterpolation(CommonLib.ZH_StitchGlobal.VectorPathType.Straight_Line, Circles_BCs[CNO].cBCs.ToArray());

                int CP_idx = -1;
                float CP_t = float.NaN;
                double Finds = double.NaN;
                PointF p = OI.GetOulinesPointbyNearest(startP, ref CP_idx, ref CP_t, ref Finds);
                OI.Dispose();

                // The index from OutlineInterpolation is divided by three before use as a vertex
                // index into cBCs.
                CP_idx = CP_idx / 3;

                // Rotates the closed polygon to begin at vertex CP_idx: vertices CP_idx to the
                // end, then 0 to CP_idx, so that vertex appears at both ends. E.g. 10 vertices and
                // CP_idx 3 give vertices 3 to 9 followed by 0 to 3.
                List<PointF> BCs = Circles_BCs[CNO].cBCs.GetRange(CP_idx, Circles_BCs[CNO].cBCs.Count - CP_idx);

                BCs = clsFunction.PointsAppend(BCs, Circles_BCs[CNO].cBCs.GetRange(0, CP_idx + 1));

                if (BCs.Count > 0)
                {
                    // When the nearest point falls inside an edge, it replaces the first vertex
                    // and is added at the end, so the run begins and ends exactly there.
                    if (float.IsNaN(CP_t) == false && CP_t != 0)
                    {
                        BCs.RemoveAt(0);
                        BCs.Insert(0, p);
                        BCs.Add(p);
                    }

                    // Converted to control points so funRunningPathForLine can lay FirstL and then
                    // L steps along the closed run.
                    List<ControlPoint> cps = clsFunction.ConvertToControlPoint(BCs);
                    List<PointF> Ret = clsFunction.funRunningPathForLine(FirstL, L, cps.ToArray(), false);

                    return Ret;
                }

                return new List<PointF>();
            }
            catch (Exception ex)
            {
                throw new Exception("CircleStitchFull:" + ex.Message);
            }

        }

        #region Check knot after sorted------------------------
        /// <summary>
        /// Tells whether two outline positions sit next to each other in the full sorted knot list
        /// of loop CPsIdx, with last and first counted as neighbours because the loop is closed.
        /// Positions match by exact float equality and the last match wins; a missing position or a
        /// bad loop index gives false. E.g. with five knots, indexes 4 and 0 are neighbours, 1 and
        /// 3 are not.
        /// </summary>
        private bool funNeighborKnotCheck(int CPsIdx, float POS1, float POS2)
        {
            try
            {
                // The full list holds both ends of every arc, so ends of other arcs lying between
                // the two positions break adjacency.
                List<arc_knot> referKnot = Sorted_OLKnot_All[CPsIdx];
                int idx1, idx2;
                idx1 = idx2 = -1;
                for (int i = 0; i < referKnot.Count; i++)
                {
                    if (referKnot[i].POS == POS1) idx1 = i;
                    if (referKnot[i].POS == POS2) idx2 = i;
                }

                if (idx1 != -1 && idx2 != -1)
                {
                    if (Math.Abs(idx2 - idx1) == 1 || (idx1 == 0 && idx2 == referKnot.Count - 1) || (idx2 == 0 && idx1 == referKnot.Count - 1)) return true;
                }

                return false;
            }
            catch { return false; }
        }

        /// <summary>
        /// Walks the full knot list of loop CPsIdx from index 0 and, once prePOS has been met,
        /// collects each POS it passes. Meeting nexPOS after both prePOS and POS ends the walk;
        /// meeting nexPOS before POS restarts the collection at prePOS and walks backward instead.
        /// The index wraps at both ends, and the loop leaves only through that break or an
        /// exception, which returns what was collected.
        /// </summary>
        private List<float> GetBetweenKnot(int CPsIdx, float prePOS, float POS, float nexPOS)
        {
            List<float> between = new List<float>();
            try
            {
                List<arc_knot> referKnot = Sorted_OLKnot_All[CPsIdx];
                int arrived_idx = -1, first_pos = -1, second_pos = -1;

                int idx, add = 1; bool isFound = false;
                idx = 0;

                do
                {
                    if (referKnot[idx].POS == prePOS) first_pos = idx;
                    if (first_pos != -1 && referKnot[idx].POS == POS) second_pos = idx;
                    if (referKnot[idx].POS == nexPOS)
                    {
                        if (first_pos != -1 && second_pos != -1)
                        {
                            arrived_idx = idx;
                            break;
                        }
                        else if (first_pos != -1 && second_pos == -1)
                        {
                            // Backward walk from prePOS: the list is emptied and refilled starting
                            // at prePOS itself.
                            add = -1;
                            idx = first_pos;
                            between.Clear();
                        }
                    }
                    if (first_pos != -1) between.Add(referKnot[idx].POS);
                    idx += add;
                    // Wraps past either end so the walk goes round the closed loop.
                    if (idx < 0) idx = referKnot.Count - 1;
                    else if (idx > referKnot.Count - 1) idx = 0;
                } while (!isFound);
                return between;
            }
            catch { return between; }
        }

        #endregion
        #endregion

        #region ========== 資料處理 ========== 
        /// <summary>
        /// Drops whole circles (no crossings) that do not lie inside the fill, then records every
        /// remaining arc polyline in local_Stitch_Points. A circle's region has the fill area
        /// removed; if something remains and its bounding box, rounded up, keeps its width and
        /// height, the circle is dropped. This removes circles inside a hole, outside the outer
        /// loop, or enclosing the whole shape, while a circle fully inside the fill leaves nothing
        /// and is kept.
        /// </summary>
        private void RearrangeObject(ref List<circleinfo> Circles_BCs, ref List<circleintersectpoints> Circles_IntersectPoints, ref List<arclist> Circles_Arcs)
        {
            try
            {
                // The bitmap only supplies a Graphics for Region.GetBounds and IsEmpty.
                Bitmap BaseDocument = new Bitmap(2000, 2000);
                Graphics graphicsObj = Graphics.FromImage(BaseDocument);
                GraphicsPath gp = new GraphicsPath();

                //把比較大圓內有含其他兩個或多個圓的移除
                gp.AddBeziers(CPs[0].ToArray());
                gp.CloseFigure();

                // Fill area: the outer loop with every hole excluded.
                Region outerRegion = new Region(gp);
                for (int i = 1; i < CPs.Count; i++)
                {
                    gp.Reset(); gp.AddBeziers(CPs[i].ToArray()); gp.CloseFigure();
                    outerRegion.Exclude(gp);
                }

                List<int> remove_idx = new List<int>();
                // Indexes are gathered from high to low, so the removals below run in descending
                // order and earlier removals do not shift indexes still pending.
                for (int i = Circles_BCs.Count - 1; i >= 0; i--)
                {
                    if (Circles_IntersectPoints[i].CircleNode.Count <= 0)
                    {
                        // Closed polygon from the circle's vertices; only circles without
                        // crossings are tested.
                        gp.Reset(); gp.AddLines(Circles_BCs[i].cBCs.ToArray()); gp.CloseFigure();

                        Region circleRS2 = new Region(gp);
                        circleRS2.Exclude(new RectangleF(-1, -1, 1, 1));
                        RectangleF rf0 = circleRS2.GetBounds(graphicsObj);
                        circleRS2.Exclude(outerRegion);
                        RectangleF rf1 = circleRS2.GetBounds(graphicsObj);

                        if (circleRS2.IsEmpty(graphicsObj) == false && Math.Ceiling(rf0.Width) == Math.Ceiling(rf1.Width) &&
                                Math.Ceiling(rf0.Height) == Math.Ceiling(rf1.Height)) remove_idx.Add(i);
                    }
                }

                // Each index is removed from all three lists so they stay aligned.
                for (int i = 0; i < remove_idx.Count; i++)
                {
                    Circles_BCs.RemoveAt(remove_idx[i]);
                    Circles_IntersectPoints.RemoveAt(remove_idx[i]);
                    Circles_Arcs.RemoveAt(remove_idx[i]);
                }

                for (int i = 0; i < Circles_Arcs.Count; i++)
                {
                    // Adds each arc's own list, not a copy.
                    for (int j = 0; j < Circles_Arcs[i].ArcInfo.Count; j++) local_Stitch_Points.Add(Circles_Arcs[i].ArcInfo[j].BCs);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("RearrangeObject:" + ex.Message);
            }
        }

        /// <summary>
        /// Builds, for each outline loop index, the knot lists the stitch walk needs. An arc adds
        /// its oknot1 to both lists of the loop it starts on and its oknot2 to the full list of the
        /// loop it ends on; whole-circle arcs have CPs_Idx -1 and add nothing. Both lists are
        /// sorted by POS, and OLKnot_CircleNOList gets each loop's sorted distinct circle numbers.
        /// Lists are appended in loop order, so index i means CPs[i].
        /// </summary>
        private void PrepareNeededData()
        {
            try
            {
                int i, j, k;

                //把每一圈用到OL的CP都整理出來
                int CPI_idx = 0;
                do
                {
                    //把每一圈用到OL的Knot點都整理出來
                    List<arc_knot> Arc_Knots_All = new List<arc_knot>();
                    List<arc_knot> Arc_Knots = new List<arc_knot>();

                    for (i = 0; i < Circles_Arcs.Count; i++)
                    {
                        for (j = 0; j < Circles_Arcs[i].ArcInfo.Count; j++)
                        {
                            arcinfo ai = Circles_Arcs[i].ArcInfo[j];
                            // Sentinel knots of whole-circle arcs carry CPs_Idx -1, so they never
                            // match a loop index.
                            if (ai.oknot1.CPs_Idx == CPI_idx)
                            {
                                arc_knot KK = new arc_knot(i, j, 1, ai.oknot1.POS);
                                Arc_Knots.Add(KK);
                                Arc_Knots_All.Add(KK);
                            }
                            // Arc ends go only into the full list; Sorted_OLKnot keeps arc starts
                            // only.
                            if (ai.oknot2.CPs_Idx == CPI_idx)
                            {
                                arc_knot KK = new arc_knot(i, j, 2, ai.oknot2.POS);
                                Arc_Knots_All.Add(KK);
                            }
                        }
                    }

                    // One entry per loop even when the loop has no knots, keeping the lists
                    // aligned with CPs.
                    Sorted_OLKnot_All.Add(Arc_Knots_All);
                    Sorted_OLKnot.Add(Arc_Knots);

                    CPI_idx++;
                } while (CPI_idx < CPs.Count);

                //先把全部knot點擺position順序由小到大
                for (i = 0; i < Sorted_OLKnot_All.Count; i++)
                {
                    for (j = 0; j < Sorted_OLKnot_All[i].Count; j++)
                    {
                        for (k = j + 1; k < Sorted_OLKnot_All[i].Count; k++)
                        {
                            if (Sorted_OLKnot_All[i][j].POS > Sorted_OLKnot_All[i][k].POS)
                            {
                                arc_knot temp = new arc_knot(Sorted_OLKnot_All[i][j]);
                                Sorted_OLKnot_All[i][j] = new arc_knot(Sorted_OLKnot_All[i][k]);
                                Sorted_OLKnot_All[i][k] = new arc_knot(temp);
                            }
                        }
                    }
                }

                //建立一個Arc_Knot[90][0,1,2,3,4...]的系統
                for (i = 0; i < Sorted_OLKnot.Count; i++)
                {
                    // Distinct circle numbers in ascending order, used by GoCircleStitch to test
                    // whether a loop holds a start of a given circle.
                    List<int> knots = new List<int>();
                    for (j = 0; j < Sorted_OLKnot[i].Count; j++)
                    {
                        int cno = Sorted_OLKnot[i][j].CircleNo;
                        if (knots.Contains(cno) == false) knots.Add(cno);
                    }
                    knots.Sort();
                    OLKnot_CircleNOList.Add(knots);
                }

                //Arc_Knot[90][0,1,2,3,4...]每個Arc_knot[i]依position排序
                for (i = 0; i < Sorted_OLKnot.Count; i++)
                {
                    // Same ascending POS sort for the start-only lists.
                    for (j = 0; j < Sorted_OLKnot[i].Count; j++)
                    {
                        for (k = j + 1; k < Sorted_OLKnot[i].Count; k++)
                        {
                            if (Sorted_OLKnot[i][j].POS > Sorted_OLKnot[i][k].POS)
                            {
                                arc_knot temp = new arc_knot(Sorted_OLKnot[i][j]);
                                Sorted_OLKnot[i][j] = new arc_knot(Sorted_OLKnot[i][k]);
                                Sorted_OLKnot[i][k] = new arc_knot(temp);
                            }
                        }
                    }
                }


            }
            catch (Exception ex)
            {
                throw new Exception("PrepareNeededData:" + ex.Message);
            }
        }

        //由Position重新排序，排序的起始點為startP，position直=單位區間
        private List<arc_knot> ReSortKnotbyEnterPoint(List<arc_knot> Arc_Knot, NodeInBC knot, ref List<PointF> outline_sp)
        {
            // Given loop CPsIdx's starting knots and an entry node on that loop, picks the knot to
            // sew first and writes into outline_sp the outline run from the entry to it, then
            // returns the knots rotated so that knot is first. Knots are compared by POS with the
            // entry's knot.POS.
            try
            {
                // An empty list is returned as is and outline_sp is left untouched.
                if (Arc_Knot.Count < 1) return Arc_Knot;

                float L = System.Convert.ToSingle(SB_L);
                int CPsIdx = knot.CPs_Idx;
                float CPsT = knot.POS;

                int begin_idx, end_idx;
                begin_idx = end_idx = -1;
                int neigbor_idx = -1;

                if (Arc_Knot.Count == 1) //只有一個結點
                {
                    // With the entry not on the knot, two runs are built: the direct one, and the
                    // one across the loop's seam from the last point to the first. Both are
                    // oriented from entry to knot, the one with fewer stitch points wins, and ties
                    // take the direct run. With the entry exactly on the knot, outline_sp is left
                    // as passed.
                    if (Arc_Knot[0].POS != CPsT)
                    {
                        List<PointF> CP = CPs[CPsIdx];
                        pointsofintersection knotP = Circles_Arcs[Arc_Knot[0].CircleNo].ArcInfo[Arc_Knot[0].ArcNo].oknot1;
                        NodeInBC knotSP = new NodeInBC(knotP.CPs_Idx, knotP.CP_Idx, knotP.CP_t, knotP.P);
                        NodeInBC CPFirstP = new NodeInBC(CPsIdx, 0, 0, CP[0]);
                        // Seam node: the last cubic segment (first control point at Count - 4) at
                        // t 1, which is the loop's final point.
                        NodeInBC CPLastP = new NodeInBC(CPsIdx, CP.Count - 4, 1, CP[CP.Count - 1]);
                        List<PointF> knot2os, os2knot = new List<PointF>();
                        if (knotP.POS < CPsT)
                        {
                            knot2os = clsFunction.funRunningPathShortCut(L, CP.ToArray(), knotSP, knot);
                            knot2os.Reverse();
                            os2knot = clsFunction.funRunningPathShortCut(L, CP.ToArray(), knot, CPLastP);
                            os2knot = clsFunction.PointsAppend(os2knot, clsFunction.funRunningPathShortCut(L, CP.ToArray(), CPFirstP, knotSP));
                        }
                        else
                        {
                            knot2os = clsFunction.funRunningPathShortCut(L, CPs[CPsIdx].ToArray(), knot, knotSP);
                            os2knot = clsFunction.funRunningPathShortCut(L, CPs[CPsIdx].ToArray(), knotSP, CPLastP);
                            os2knot = clsFunction.PointsAppend(os2knot, clsFunction.funRunningPathShortCut(L, CP.ToArray(), CPFirstP, knot));
                            os2knot.Reverse();
                        }
                        // Point count compares the run lengths, since both were stepped with the
                        // same length L.
                        if (knot2os.Count <= os2knot.Count) outline_sp = new List<PointF>(knot2os);
                        else outline_sp = new List<PointF>(os2knot);
                    }
                    return Arc_Knot;
                }

                //反映起始點最近的knot點為優先-----------------------------------------------------
                List<arc_knot> Arc_Knot1 = new List<arc_knot>();
                // Works on a sorted copy so the caller's list is not reordered; that copy,
                // rotated, is what gets returned.
                for (int i = 0; i < Arc_Knot.Count; i++) Arc_Knot1.Add(new arc_knot(Arc_Knot[i]));
                for (int i = 0; i < Arc_Knot1.Count; i++)
                {
                    for (int j = i + 1; j < Arc_Knot1.Count; j++)
                    {
                        if (Arc_Knot1[i].POS > Arc_Knot1[j].POS)
                        {
                            arc_knot temp = new arc_knot(Arc_Knot1[i]);
                            Arc_Knot1[i] = new arc_knot(Arc_Knot1[j]);
                            Arc_Knot1[j] = new arc_knot(temp);
                        }
                    }
                }



                // Finds where the entry falls among the sorted knots: an exact POS match makes
                // that knot the one to sew first. Otherwise begin_idx and end_idx are the knots on
                // either side, wrapping: before the first knot gives begin 0 and end the last,
                // after the last gives begin the last and end 0. E.g. POS 1.2, 4.0, 7.5 with entry
                // 5.1 give begin 1 and end 2.
                for (int i = 1; i < Arc_Knot1.Count; i++)
                {
                    if (Arc_Knot1[i - 1].POS == CPsT)
                    {
                        neigbor_idx = begin_idx = end_idx = i - 1;
                        break;
                    }
                    else if (Arc_Knot1[i].POS == CPsT)
                    {
                        neigbor_idx = begin_idx = end_idx = i;
                        break;
                    }
                    else if (i == 1 && Arc_Knot1[i - 1].POS > CPsT)
                    {
                        end_idx = Arc_Knot1.Count - 1; begin_idx = 0;
                        break;
                    }
                    else if (Arc_Knot1[i - 1].POS < CPsT && Arc_Knot1[i].POS > CPsT)
                    {
                        begin_idx = i - 1; end_idx = i;
                        break;
                    }
                    else if (i == Arc_Knot1.Count - 1 && Arc_Knot1[i].POS < CPsT)
                    {
                        begin_idx = i; end_idx = 0;
                        break;
                    }
                }


                // With two candidates, a run from the entry to each is built, oriented from the
                // entry, and the one with fewer points is kept.
                if (begin_idx != end_idx)
                {
                    int CNo1 = Arc_Knot1[begin_idx].CircleNo;
                    int ano1 = Arc_Knot1[begin_idx].ArcNo;
                    int CNo2 = Arc_Knot1[end_idx].CircleNo;
                    int ano2 = Arc_Knot1[end_idx].ArcNo;

                    // Both candidates come from Sorted_OLKnot, so they are arc starts (oknot1) on
                    // this loop.
                    pointsofintersection knot1 = Circles_Arcs[CNo1].ArcInfo[ano1].oknot1;
                    pointsofintersection knot2 = Circles_Arcs[CNo2].ArcInfo[ano2].oknot1;
                    NodeInBC knotNode1 = new NodeInBC(knot1.CPs_Idx, knot1.CP_Idx, knot1.CP_t, knot1.P);
                    NodeInBC knotNode2 = new NodeInBC(knot2.CPs_Idx, knot2.CP_Idx, knot2.CP_t, knot2.P);
                    List<PointF> knot2os_P1;
                    if (knot1.POS < CPsT)
                    {
                        knot2os_P1 = clsFunction.funRunningPathShortCut(L, CPs[CPsIdx].ToArray(), knotNode1, knot);
                        knot2os_P1.Reverse();
                    }
                    else
                        knot2os_P1 = clsFunction.funRunningPathShortCut(L, CPs[CPsIdx].ToArray(), knot, knotNode1);

                    List<PointF> os2knot_P2;

                    // An entry at POS 0 sits on the seam, so a knot ahead of it is reached by
                    // running backward from the loop's final node instead of forward from 0.
                    if (knot2.POS > CPsT)
                    {
                        if (CPsT != 0)
                            os2knot_P2 = clsFunction.funRunningPathShortCut(L, CPs[CPsIdx].ToArray(), knot, knotNode2);
                        else
                        {
                            NodeInBC CPE = new NodeInBC(knot.CPs_Idx, CPs[CPsIdx].Count - 4, 1, knot.P);
                            os2knot_P2 = clsFunction.funRunningPathShortCut(L, CPs[CPsIdx].ToArray(), knotNode2, CPE);
                            os2knot_P2.Reverse();
                        }
                    }
                    else
                    {
                        os2knot_P2 = clsFunction.funRunningPathShortCut(L, CPs[CPsIdx].ToArray(), knotNode2, knot);
                        os2knot_P2.Reverse();
                    }

                    // Two-point runs are single steps whose point counts always tie, so their
                    // straight lengths decide; equal lengths pick begin_idx.
                    if (knot2os_P1.Count == os2knot_P2.Count && knot2os_P1.Count == 2)
                    {
                        double LL1 = clsFunction.GetTwoPointDistance(knot2os_P1[0], knot2os_P1[1]);
                        double LL2 = clsFunction.GetTwoPointDistance(os2knot_P2[0], os2knot_P2[1]);
                        if (LL1 <= LL2) neigbor_idx = begin_idx;
                        else neigbor_idx = end_idx;
                    }
                    else if (knot2os_P1.Count <= os2knot_P2.Count) neigbor_idx = begin_idx;
                    else neigbor_idx = end_idx;

                    // If the chosen arc also ends on this loop, the run to its oknot2 is tried too
                    // and used when it has fewer points; CircleStitchArcs sees the run end on
                    // oknot2 and sews that arc backward.
                    if (neigbor_idx == begin_idx)
                    {
                        outline_sp = new List<PointF>(knot2os_P1);
                        if (Circles_Arcs[CNo1].ArcInfo[ano1].oknot2.CPs_Idx == CPsIdx)
                        {
                            knot1 = Circles_Arcs[CNo1].ArcInfo[ano1].oknot2;
                            NodeInBC knotNode = new NodeInBC(knot1.CPs_Idx, knot1.CP_Idx, knot1.CP_t, knot1.P);
                            List<PointF> knot2os_P = new List<PointF>();
                            if (knot1.POS < CPsT)
                            {
                                knot2os_P = clsFunction.funRunningPathShortCut(L, CPs[CPsIdx].ToArray(), knotNode, knot);
                                knot2os_P.Reverse();
                            }
                            else
                                knot2os_P = clsFunction.funRunningPathShortCut(L, CPs[CPsIdx].ToArray(), knot, knotNode);

                            if (knot2os_P.Count < knot2os_P1.Count) outline_sp = new List<PointF>(knot2os_P);
                        }
                    }
                    else if (neigbor_idx == end_idx)
                    {
                        outline_sp = new List<PointF>(os2knot_P2);
                        if (Circles_Arcs[CNo2].ArcInfo[ano2].oknot2.CPs_Idx == CPsIdx)
                        {
                            knot2 = Circles_Arcs[CNo2].ArcInfo[ano2].oknot2;
                            NodeInBC knotNode = new NodeInBC(knot2.CPs_Idx, knot2.CP_Idx, knot2.CP_t, knot2.P);
                            List<PointF> knot2os_P = new List<PointF>();
                            if (knot2.POS < CPsT)
                            {
                                knot2os_P = clsFunction.funRunningPathShortCut(L, CPs[CPsIdx].ToArray(), knotNode, knot);
                                knot2os_P.Reverse();
                            }
                            else
                                knot2os_P = clsFunction.funRunningPathShortCut(L, CPs[CPsIdx].ToArray(), knot, knotNode);
                            if (knot2os_P.Count < os2knot_P2.Count) outline_sp = new List<PointF>(knot2os_P);
                        }
                    }
                }
                //-----------------------------------------------------------------------------------
                if (neigbor_idx != -1)
                {
                    //把圖面內其它knot點排正確次序-------------------------------
                    List<arc_knot> reSorted_Arc_Knot = ReSortKnotbyEnterPoint(Arc_Knot1, neigbor_idx);
                    //------------------------------------------------------------
                    return reSorted_Arc_Knot;
                }
                else return Arc_Knot1;
            }
            catch (Exception ex)
            {
                throw new Exception("ReSortKnotbyEnterPoint:" + ex.Message);
            }
        }

        /// <summary>
        /// Rotates a loop's knot list so that, among knots of circle CNo, the one whose arc starts
        /// on the circle nearest P comes first. Returns the list unchanged when CNo has no knot
        /// there or on any error.
        /// </summary>
        private List<arc_knot> ReSortKnotbyEnterPoint(List<arc_knot> Arc_Knot, int CNo, PointF P)
        {
            if (Arc_Knot.Count < 1) return Arc_Knot;
            try
            {
                int begin_idx = -1;
                double L = double.NaN;

                // Distance is measured from P to the arc's start on the circle (cknot1); on equal
                // distances the first knot wins.
                for (int i = 0; i < Arc_Knot.Count; i++)
                {
                    if (Arc_Knot[i].CircleNo == CNo)
                    {
                        PointF P1 = Circles_Arcs[CNo].ArcInfo[Arc_Knot[i].ArcNo].cknot1.P;
                        double LL = clsFunction.GetTwoPointDistance(P1, P);
                        if (begin_idx == -1 || LL < L)
                        {
                            begin_idx = i; L = LL;
                        }
                    }
                }

                if (begin_idx != -1)
                {
                    //把圖面內其它knot點排正確次序-------------------------------
                    List<arc_knot> reSorted_Arc_Knot = ReSortKnotbyEnterPoint(Arc_Knot, begin_idx);
                    //------------------------------------------------------------
                    return reSorted_Arc_Knot;
                }
                return Arc_Knot;
            }
            catch { return Arc_Knot; }
        }

        /// <summary>
        /// Returns a new list holding Arc_Knot rotated to start at reSortIdx: entries reSortIdx to
        /// the end, then 0 to reSortIdx - 1. E.g. five knots and index 2 give 2, 3, 4, 0, 1; index
        /// 0 gives a copy in the same order.
        /// </summary>
        private List<arc_knot> ReSortKnotbyEnterPoint(List<arc_knot> Arc_Knot, int reSortIdx)
        {
            try
            {
                List<arc_knot> reSorted_Arc_Knot = new List<arc_knot>();

                bool return_idx = false;
                int idx = reSortIdx;

                int loop = 0;
                int Arc_Knot_Count = Arc_Knot.Count;
                do
                {
                    reSorted_Arc_Knot.Add(new arc_knot(Arc_Knot[idx]));
                    idx++; loop++;
                    // After wrapping, reaching reSortIdx again means every entry has been added
                    // once.
                    if (return_idx == true && idx >= reSortIdx) break;
                    if (idx > Arc_Knot_Count - 1)
                    {
                        idx = 0; return_idx = true;
                    }
                } while (loop < Arc_Knot_Count);
                return reSorted_Arc_Knot;
            }
            catch { return Arc_Knot; }
        }

        /// <summary>
        /// Builds circles as cubic Bezier control points, four quarter arcs each. Radii run one
        /// gauge, two gauges and so on, for floor(maxR / gauge) circles, where maxR is the distance
        /// from CenterP to the farthest corner of the outer loop's bounding box. The do-while makes
        /// at least one circle even when that count is 0; any error returns null.
        /// </summary>
        private List<circleinfo> GenCirclesBCs()
        {
            List<circleinfo> Circles = new List<circleinfo>();
            try
            {
                GraphicsPath gp = new GraphicsPath();
                gp.AddBeziers(CPs[0].ToArray());
                gp.CloseFigure();

                // Bounding box of the outer loop; its farthest corner from CenterP sets how many
                // circles cover the shape.
                RectangleF bounds = gp.GetBounds();

                double[] cr = new double[4];     //四個點到中心的距離
                PointF[] vertical_P = new PointF[4];	//四個點(由左而右、由上而下)
                vertical_P[0] = new PointF(bounds.X, bounds.Y);
                vertical_P[1] = new PointF(bounds.X + bounds.Width, bounds.Y);
                vertical_P[2] = new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height);
                vertical_P[3] = new PointF(bounds.X, bounds.Y + bounds.Height);

                cr[0] = clsFunction.GetTwoPointDistance(vertical_P[0], CenterP);
                cr[1] = clsFunction.GetTwoPointDistance(vertical_P[1], CenterP);
                cr[2] = clsFunction.GetTwoPointDistance(vertical_P[2], CenterP);
                cr[3] = clsFunction.GetTwoPointDistance(vertical_P[3], CenterP);

                double maxR = cr[0];
                PointF outP = new PointF(vertical_P[0].X, vertical_P[0].Y);
                for (int i = 1; i < 4; i++)     //算出最大值
                {
                    if (cr[i] > maxR)
                    {
                        maxR = cr[i];
                        outP = new PointF(vertical_P[i].X, vertical_P[i].Y);
                    }
                }

                // E.g. maxR 103 and gauge 10 give 10 circles with radii 10 to 100; Convert.ToInt16
                // throws above 32767, which ends in a null result.
                int maxGaugeParts = System.Convert.ToInt16(System.Math.Floor(maxR / SB_CG));

                // Float copy of the gauge, used as first radius and as step.
                float initialR = float.Parse(SB_CG.ToString());
                float CircleRadius = initialR;

                do  //一個圓一個圓產生，由內真外
                {
                    List<PointF> BCs = new List<PointF>();
                    // Quarters are joined from 180 degrees; with y growing downward that starts at
                    // the leftmost point and passes the top first.
                    BCs = clsFunction.PointsAppend(BCs, ConvertArcToBeziers(CircleRadius, CenterP, 180, 270));
                    BCs = clsFunction.PointsAppend(BCs, ConvertArcToBeziers(CircleRadius, CenterP, 270, 360));
                    BCs = clsFunction.PointsAppend(BCs, ConvertArcToBeziers(CircleRadius, CenterP, 0, 90));
                    BCs = clsFunction.PointsAppend(BCs, ConvertArcToBeziers(CircleRadius, CenterP, 90, 180));

                    circleinfo CI = new circleinfo(CircleRadius, BCs);
                    Circles.Add(CI);

                    // Radii grow by one gauge each time, so index order is radius order.
                    CircleRadius = CircleRadius + initialR;

                } while (Circles.Count < maxGaugeParts);
                return Circles;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Same radius scheme as GenCirclesBCs, but each circle is a GDI+ ellipse flattened into a
        /// polygon, so cBCs holds vertices joined by straight edges; every later step that indexes
        /// cBCs treats them that way. Returns null on any error.
        /// </summary>
        private List<circleinfo> GenCirclesLines()
        {
            List<circleinfo> Circles = new List<circleinfo>();
            try
            {
                GraphicsPath gp = new GraphicsPath();
                gp.AddBeziers(CPs[0].ToArray());
                gp.CloseFigure();

                RectangleF bounds = gp.GetBounds();

                double[] cr = new double[4];     //四個點到中心的距離
                PointF[] vertical_P = new PointF[4];	//四個點(由左而右、由上而下)
                vertical_P[0] = new PointF(bounds.X, bounds.Y);
                vertical_P[1] = new PointF(bounds.X + bounds.Width, bounds.Y);
                vertical_P[2] = new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height);
                vertical_P[3] = new PointF(bounds.X, bounds.Y + bounds.Height);

                cr[0] = clsFunction.GetTwoPointDistance(vertical_P[0], CenterP);
                cr[1] = clsFunction.GetTwoPointDistance(vertical_P[1], CenterP);
                cr[2] = clsFunction.GetTwoPointDistance(vertical_P[2], CenterP);
                cr[3] = clsFunction.GetTwoPointDistance(vertical_P[3], CenterP);

                double maxR = cr[0];
                PointF outP = new PointF(vertical_P[0].X, vertical_P[0].Y);
                for (int i = 1; i < 4; i++)     //算出最大值
                {
                    if (cr[i] > maxR)
                    {
                        maxR = cr[i];
                        outP = new PointF(vertical_P[i].X, vertical_P[i].Y);
                    }
                }

                // E.g. maxR 57 and gauge 5 give 11 circles, radii 5 to 55.
                int maxGaugeParts = System.Convert.ToInt16(System.Math.Floor(maxR / SB_CG));

                float initialR = float.Parse(SB_CG.ToString());
                float CircleRadius = initialR;

                do  //一個圓一個圓產生，由內真外
                {
                    gp.Reset();
                    // Reset before each circle so PathPoints holds only the flattened points of
                    // this one.
                    gp.AddEllipse(CenterP.X - CircleRadius, CenterP.Y - CircleRadius, CircleRadius * 2, CircleRadius * 2);
                    gp.Flatten();
                    circleinfo CI = new circleinfo(CircleRadius, new List<PointF>(gp.PathPoints));
                    Circles.Add(CI);

                    CircleRadius = CircleRadius + initialR;

                } while (Circles.Count < maxGaugeParts);
                return Circles;
            }
            catch
            {
                return null;
            }
        }

        // 取得每個圓與框內線的交點
        private List<circleintersectpoints> GetCirclesIntersectPoints()
        {
            try
            {
                // Finds where each circle crosses the outline loops and keeps only crossings that
                // bound arcs inside the fill. Stage one tests each cubic segment of each loop
                // against each radius and records crossings in outline terms; stage two orders
                // them round the circle and re-expresses them as circle positions in CircleNode,
                // keeping OLNode aligned; stage three samples the circle between neighbouring
                // crossings, marks each gap IN or OUT, and keeps only crossings that open or close
                // an IN run. Returns null on any error.
                List<circleintersectpoints> CirclesIntersectPoints = new List<circleintersectpoints>();
                GraphicsPath gp = new GraphicsPath();
                List<Region> CircleRegions = new List<Region>();
                for (int i = 0; i < Circles_BCs.Count; i++)
                {
                    //取得Circle i的半徑
                    double cr = Circles_BCs[i].cr;

                    //For nofill-region
                    gp = new GraphicsPath();
                    gp.AddLines(Circles_BCs[i].cBCs.ToArray());
                    gp.CloseFigure();
                    CircleRegions.Add(new Region(gp));

                    // One empty result per circle, so indexes match Circles_BCs.
                    CirclesIntersectPoints.Add(new circleintersectpoints(true));
                }

                //Find the each pos_POS of intersctpoints with circles for each Digitizing Points
                #region "Calculate the intersection point of arc and line"
                List<List<pointsofintersection>> CircleIntersectP_Reference = new List<List<pointsofintersection>>();
                // Raw crossings per circle from all loops, gathered before any ordering.
                for (int i = 0; i < Circles_BCs.Count; i++) CircleIntersectP_Reference.Add(new List<pointsofintersection>());


                for (int CP = 0; CP < CPs.Count; CP++)
                {
                    gp.Reset();
                    gp.AddBeziers(CPs[CP].ToArray());
                    gp.CloseFigure();

                    RectangleF rf = gp.GetBounds();
                    Bitmap BaseDocumentx = new Bitmap(System.Convert.ToInt16(rf.Width) * 2, System.Convert.ToInt16(rf.Height * 2));
                    Graphics graphicsObj = Graphics.FromImage(BaseDocumentx);

                    int size = 0;
                    List<PointF> DPs = CPs[CP];
                    // Steps through the loop as cubic segments of four control points sharing end
                    // points, so a loop must hold 3n+1 points; after reading, size is the index of
                    // the segment's last point and size - 3 its first.
                    do
                    {
                        #region "取出單個三次貝茲曲線的4個控制點"
                        PointF[] cp = new PointF[4];
                        cp[0] = DPs[size];
                        cp[1] = DPs[size = size + 1];
                        cp[2] = DPs[size = size + 1];
                        cp[3] = DPs[size = size + 1];
                        #endregion

                        List<double> distances = new List<double>();

                        #region "若一個線段可視為直線則直接利用四個控制點的與原點距離來檢查是否曲線穿過(與圓相交)"
                        // For a nearly straight segment (tolerance 0.5) the four control-point
                        // distances plus the distance from CenterP to the chord span its distances
                        // from the centre; a curved segment uses its bounding-box corners instead.
                        if (clsFunction.CheckBezierIsLine(cp, 0.5))
                        {
                            distances.Add(clsFunction.GetTwoPointDistance(cp[0], CenterP));
                            distances.Add(clsFunction.GetTwoPointDistance(cp[1], CenterP));
                            distances.Add(clsFunction.GetTwoPointDistance(cp[2], CenterP));
                            distances.Add(clsFunction.GetTwoPointDistance(cp[3], CenterP));
                            distances.Add(clsFunction.GetPointToLineDistance(CenterP, cp[0], cp[3]));
                        }
                        #endregion
                        #region "否則一個線段需計算邊界，算出四個角落與原點的距離"
                        else
                        {
                            List<PointF> newcp = new List<PointF>();

                            gp.Reset();
                            gp.AddBezier(cp[0], cp[1], cp[2], cp[3]);
                            gp.CloseFigure();

                            RectangleF newrf = gp.GetBounds();

                            newcp.Add(new PointF(newrf.X, newrf.Y));
                            newcp.Add(new PointF(newrf.X + newrf.Width, newrf.Y));
                            newcp.Add(new PointF(newrf.X + newrf.Width, newrf.Y + newrf.Height));
                            newcp.Add(new PointF(newrf.X, newrf.Y + newrf.Height));

                            distances.Add(clsFunction.GetTwoPointDistance(newcp[0], CenterP));
                            distances.Add(clsFunction.GetTwoPointDistance(newcp[1], CenterP));
                            distances.Add(clsFunction.GetTwoPointDistance(newcp[2], CenterP));
                            distances.Add(clsFunction.GetTwoPointDistance(newcp[3], CenterP));
                        }
                        #endregion

                        for (int i = 0; i < Circles_BCs.Count; i++)
                        {
                            List<pointsofintersection> cInterScetions = new List<pointsofintersection>();

                            #region "如果半徑在distances的最小與最大之間則可能與目前處理的線段交會"
                            double tempCr = Circles_BCs[i].cr;
                            bool checkMayBeIntersect = false;

                            int small, larger;
                            small = larger = 0;

                            // A radius between the smallest and largest distance, or equal to one,
                            // marks a possible crossing; e.g. distances 8, 12, 15 and radius 10
                            // give small 1 and larger 2.
                            for (int j = 0; j < distances.Count; j++)
                            {
                                if (distances[j] < tempCr) small++;
                                else if (distances[j] > tempCr) larger++;
                                else if (distances[j] == tempCr)
                                {
                                    small++;
                                    larger++;
                                }
                            }

                            if (small > 0 && larger > 0) checkMayBeIntersect = true;
                            #endregion

                            if (checkMayBeIntersect)
                            {
                                OutlineInterpolation geoObj = new OutlineInterpolation(CommonLib.ZH_StitchGlobal.VectorPathType.Bezier_Curve, cp);

                                List<PointF> pointAry;
                                List<int> indexAry;
                                List<float> rAry;

                                // Points on this segment at distance tempCr from CenterP, with
                                // their segment parameters; each becomes a node on loop CP,
                                // segment size - 3.
                                if (geoObj.GetOulinesPointbyDistance(CenterP, System.Convert.ToDouble(tempCr), out pointAry, out indexAry, out rAry))
                                {
                                    for (int j = 0; j < pointAry.Count; j++)
                                    {
                                        // POS here comes from GetDrawPosition, placing the
                                        // crossing along loop CP.
                                        cInterScetions.Add(new pointsofintersection(pointAry[j], CP, size - 3, rAry[j]));
                                    }
                                }

                                geoObj.Dispose();

                                // Neighbouring segments share end points, so a crossing at a joint
                                // is found twice; a new point equal at two decimals to one already
                                // recorded for this circle on the same loop is dropped.
                                for (int j = cInterScetions.Count - 1; j >= 0; j--)
                                {
                                    bool isDuplicate = false;
                                    for (int k = 0; k < CircleIntersectP_Reference[i].Count; k++)
                                    {
                                        if (CircleIntersectP_Reference[i][k].CPs_Idx == CP)
                                        {
                                            PointF P1 = cInterScetions[j].P;
                                            PointF P2 = CircleIntersectP_Reference[i][k].P;
                                            if (clsFunction.IsTheSamePoint(P1, P2, "0.00"))
                                            {
                                                isDuplicate = true;
                                                break;
                                            }
                                        }
                                    }
                                    if (isDuplicate)
                                        cInterScetions.RemoveAt(j);
                                }
                            }

                            CircleIntersectP_Reference[i].AddRange(cInterScetions);
                        }
                    } while (size < DPs.Count - 1);
                }
                #endregion


                //把circle與OL相交的幾何點從CircleIntersectP_Reference整理出來
                for (int i = 0; i < Circles_BCs.Count; i++)
                {
                    double cR = Circles_BCs[i].cr;
                    // Circles without crossings keep empty node lists.
                    if (CircleIntersectP_Reference[i].Count <= 0) continue;

                    List<pointsofintersection> rPI = new List<pointsofintersection>();

                    #region "反向處理貝茲曲線時產生的交集點把它整理成正向:正確順序時可為1-2或3-4"
                    // With more than two crossings, orders them by angle round CenterP, largest
                    // angle first; two or fewer keep the order found.
                    if (CircleIntersectP_Reference[i].Count > 2)
                    {
                        List<int> idx0 = new List<int>();
                        List<double> pAngle = new List<double>();
                        for (int j = 0; j < CircleIntersectP_Reference[i].Count; j++)
                        {
                            PointF P = CircleIntersectP_Reference[i][j].P;       //單一點
                            pAngle.Add(clsFunction.ConvertToAngle(CenterP, P));
                            idx0.Add(j);
                        }
                        for (int j = 0; j < pAngle.Count; j++)
                        {
                            for (int k = j + 1; k < pAngle.Count; k++)
                            {
                                if (pAngle[j] > pAngle[k])
                                {
                                    int sidx = idx0[j];
                                    idx0[j] = idx0[k];
                                    idx0[k] = sidx;

                                    double sA = pAngle[j];
                                    pAngle[j] = pAngle[k];
                                    pAngle[k] = sA;
                                }
                            }
                        }

                        idx0.Reverse();

                        for (int j = 0; j < idx0.Count; j++)
                            rPI.Add(new pointsofintersection(CircleIntersectP_Reference[i][idx0[j]]));

                    }
                    else rPI = CircleIntersectP_Reference[i];
                    #endregion

                    CircleIntersectP_Reference[i] = new List<pointsofintersection>(rPI);
                    // CircleNode and OLNode start as two lists of the same crossings; CircleNode
                    // is rewritten below in circle terms, OLNode keeps outline terms.
                    CirclesIntersectPoints[i].CircleNode.AddRange(rPI);
                    CirclesIntersectPoints[i].OLNode.AddRange(rPI);
                }

                for (int i = 0; i < Circles_BCs.Count; i++)
                {
                    circleintersectpoints CI0 = CirclesIntersectPoints[i];
                    // One crossing cannot bound an arc, so such circles have both lists cleared
                    // and are later handled as whole circles.
                    if (CI0.CircleNode.Count > 1)
                    {
                        List<float> CP_ts = new List<float>();
                        for (int j = 0; j < CI0.CircleNode.Count; j++)
                        {
                            pointsofintersection p = CI0.CircleNode[j];
                            PointF P = p.P;

                            bool checking = false;

                            int best_find_index = -1;
                            double best_distance = double.NaN;

                            // Locates the crossing on the circle polygon: on an edge within
                            // tolerance 1, POS becomes edge start plus the fraction along it, e.g.
                            // 30% along edge 12 to 13 gives 12.3. Otherwise the nearest vertex
                            // among indexes 1 to Count - 1 is used with t 0 if closer than 3.
                            for (int c = 1; c < Circles_BCs[i].cBCs.Count; c++)
                            {
                                bool result = clsFunction.CheckPointIsOnLine(Circles_BCs[i].cBCs[c - 1], Circles_BCs[i].cBCs[c], P, 1);
                                if (result)
                                {
                                    p.CPs_Idx = i;
                                    p.CP_Idx = c - 1;
                                    p.CP_t = System.Convert.ToSingle(clsFunction.GetTwoPointDistance(Circles_BCs[i].cBCs[c - 1], P) / clsFunction.GetTwoPointDistance(Circles_BCs[i].cBCs[c - 1], Circles_BCs[i].cBCs[c]));
                                    p.P = new PointF(P.X, P.Y);
                                    // POS on the circle is vertex index plus fraction, so sorting
                                    // by it follows the polygon order.
                                    p.POS = p.CP_Idx + p.CP_t;
                                    CI0.CircleNode[j] = new pointsofintersection(p);
                                    checking = true;
                                    break;
                                }
                                else
                                {
                                    double distance = clsFunction.GetTwoPointDistance(Circles_BCs[i].cBCs[c], P);
                                    if (c == 1 || distance < best_distance)
                                    {
                                        best_find_index = c;
                                        best_distance = distance;
                                    }
                                }
                            }
                            if (!checking && best_find_index >= 0 && best_distance < 3)
                            {
                                //最適合解
                                p.CPs_Idx = i;
                                p.CP_Idx = best_find_index;
                                p.CP_t = 0;
                                p.P = new PointF(P.X, P.Y);
                                p.POS = p.CP_Idx + p.CP_t;
                                CI0.CircleNode[j] = new pointsofintersection(p);
                            }
                        }

                        //many-combination version
                        //最佳解
                        List<pointsofintersection> CircleNode = CI0.CircleNode;
                        List<pointsofintersection> OLNode = CI0.OLNode;
                        // Sorts by circle position and swaps OLNode entries alongside, so entry k
                        // of both lists stays the same crossing.
                        for (int j = 0; j < CircleNode.Count; j++)
                        {
                            for (int k = j + 1; k < CircleNode.Count; k++)
                            {
                                if (CircleNode[j].POS > CircleNode[k].POS)
                                {
                                    pointsofintersection temp = new pointsofintersection(CircleNode[j]);
                                    CircleNode[j] = new pointsofintersection(CircleNode[k]);
                                    CircleNode[k] = new pointsofintersection(temp);

                                    temp = new pointsofintersection(OLNode[j]);
                                    OLNode[j] = new pointsofintersection(OLNode[k]);
                                    OLNode[k] = new pointsofintersection(temp);
                                }
                            }
                        }
                        // CI0 is a struct copy; it is written back into the list once its lists
                        // are replaced.
                        CI0.CircleNode = new List<pointsofintersection>(CircleNode);
                        CI0.OLNode = new List<pointsofintersection>(OLNode);
                    }
                    else
                    {
                        CI0.CircleNode.Clear();
                        CI0.OLNode.Clear();
                    }
                    CirclesIntersectPoints[i] = CI0;
                }

                #region "藉由status把多個交點(偶數個)的CircleIntersectP_Reference篩選成正確2個"
                GraphicsPath OutlinesPath = new GraphicsPath();
                GraphicsPath ConnectingPath = new GraphicsPath();

                // Scale passed to GetBeziersRegion; ConnectingPath and cRegion are tested with
                // points multiplied by it.
                int ptimes = 2;

                Region oRegion = new Region();
                Region cRegion = new Region();
                oRegion.MakeEmpty();
                cRegion.MakeEmpty();
                // Fills the two paths and two regions that the IN/OUT test below checks sample
                // points against.
                clsFunction.GetBeziersRegion(CPs, ptimes, ref OutlinesPath, ref ConnectingPath, ref oRegion, ref cRegion);

                for (int i = 0; i < Circles_BCs.Count; i++)
                {
                    circleintersectpoints cc = CirclesIntersectPoints[i];
                    List<pointsofintersection> cNode = cc.CircleNode;
                    List<pointsofintersection> oNode = cc.OLNode;

                    List<PointF> BCs = Circles_BCs[i].cBCs;

                    List<List<PointF>> ps = new List<List<PointF>>();
                    if (cNode.Count <= 0) continue;

                    // For each gap between crossing a and the next round the circle, the last
                    // wrapping to the first, collects sample points of the circle inside that gap.
                    // A gap within one edge is sampled by its midpoint; otherwise the polygon from
                    // a to the next crossing is stepped at half its length, or a third when longer
                    // than 20, and its two end points dropped, leaving interior samples.
                    for (int a = 0; a < cNode.Count; a++)
                    {
                        int a1 = a + 1;
                        if (a == cNode.Count - 1) a1 = 0;

                        pointsofintersection np0 = cNode[a];
                        pointsofintersection np1 = cNode[a1];

                        int np0Idx = np0.CP_Idx;
                        float np0Val = np0.CP_t;
                        // A crossing at t 1 is moved to the start of the next edge so edge
                        // comparisons work.
                        if (np0Val == 1)
                        {
                            np0Idx++;
                            np0Val = 0;
                        }


                        int np1Idx = np1.CP_Idx;
                        float np1Val = np1.CP_t;

                        List<PointF> CIntP = new List<PointF>();
                        if (np0Idx == np1Idx && np0Val < np1Val)
                        {
                            CIntP.Add(clsFunction.GetMiddlePoint(np0.P, np1.P));
                        }
                        else
                        {
                            CIntP.Add(np0.P);
                            if (np0Idx < np1Idx)
                            {
                                // Forward along the polygon: the vertices after np0's edge start
                                // up to np1's edge start.
                                CIntP = clsFunction.PointsAppend(CIntP, BCs.GetRange(np0Idx + 1, np1Idx - np0Idx));
                            }
                            else
                            {

                                // np1 lies before np0 in vertex order, so the gap passes vertex 0:
                                // vertices after np0Idx to the end, then 0 to np1Idx.
                                CIntP = BCs.GetRange(np0Idx + 1, BCs.Count - np0Idx - 1);
                                CIntP = clsFunction.PointsAppend(CIntP, BCs.GetRange(0, np1Idx + 1));
                            }
                            CIntP.Add(np1.P);
                            if (CIntP.Count > 1)
                            {
                                double LL = clsFunction.GetLinesLength(CIntP.ToArray());
                                // E.g. a gap 30 long is sampled every 10, a gap 12 long every 6.
                                float L1 = System.Convert.ToSingle(LL / 2);
                                if (LL > 20) L1 = System.Convert.ToSingle(LL / 3);
                                List<PointF> tempP = clsFunction.funRunningPathForLine(L1, CIntP.ToArray(), false, false);
                                // A gap too short for interior samples stops the gap loop, so ps
                                // can hold fewer entries than crossings.
                                if (tempP.Count < 3)
                                {

                                    break;
                                }
                                tempP.RemoveAt(0);
                                tempP.RemoveAt(tempP.Count - 1);
                                CIntP = new List<PointF>(tempP);
                            }
                        }

                        ps.Add(CIntP);
                    }

                    Pen myPen = new Pen(Color.Black, 1);
                    List<string> pStatuss = new List<string>();

                    // A gap is OUT if any sample lies off both outline paths and outside both
                    // regions; otherwise it is IN.
                    for (int a = 0; a < ps.Count; a++)
                    {
                        // 確保p的每個點，不再任何oulines與connecting outlines交線上
                        string pstring = "IN";
                        for (int b = 0; b < ps[a].Count; b++)
                        {
                            PointF p0 = ps[a][b];

                            // Scaled copy for the path and region built at ptimes scale.
                            PointF p0s = new PointF(p0.X * ptimes, p0.Y * ptimes);
                            if (!OutlinesPath.IsOutlineVisible(p0, myPen) &&     //if 起或終點有任兩點在所有Outline的任何點上交，則block
                                !ConnectingPath.IsOutlineVisible(p0s, myPen)
                                && !oRegion.IsVisible(p0)
                                && !cRegion.IsVisible(p0s)
                                )
                            {
                                pstring = "OUT";
                                break;
                            }

                        }

                        if (pstring == "IN") pStatuss.Add("IN");
                        else pStatuss.Add("OUT");
                    }

                    List<int> begining_idx = new List<int>();
                    List<int> ending_idx = new List<int>();
                    int begin_idx, end_idx;
                    begin_idx = end_idx = -1;

                    // Pairs each run of IN gaps with the OUT gap that ends it: the crossing
                    // opening the run is marked IN, the crossing where the next OUT gap begins is
                    // marked OUT. A run still open at the end wraps to the first OUT gap; when
                    // that OUT gap already closes the first pair, that pair's start moves back
                    // instead. E.g. gaps IN, OUT, IN, OUT give pairs 0-1 and 2-3; OUT, IN, IN, OUT
                    // give 1-3.
                    for (int a = 0; a < pStatuss.Count; a++)
                    {
                        if (begin_idx == -1)
                        {
                            if (pStatuss[a] != "OUT")
                            {
                                begin_idx = a;
                            }
                        }
                        else if (end_idx == -1)
                        {
                            if (pStatuss[a] == "OUT")
                            {
                                end_idx = a;
                            }
                        }
                        if (begin_idx != -1 && end_idx != -1)
                        {
                            begining_idx.Add(begin_idx);
                            ending_idx.Add(end_idx);

                            begin_idx = end_idx = -1;
                        }
                        else if (a == pStatuss.Count - 1)
                        {
                            if (begin_idx != -1)
                            {
                                for (int b = 0; b < pStatuss.Count - 1; b++)
                                {
                                    if (pStatuss[b] == "OUT")
                                    {
                                        if (ending_idx.Count > 0 && ending_idx[0] == b)
                                            begining_idx[0] = begin_idx;
                                        else
                                        {
                                            begining_idx.Add(begin_idx);
                                            ending_idx.Add(b);
                                        }
                                        break;
                                    }

                                }
                            }
                        }
                    }

                    for (int a = 0; a < begining_idx.Count; a++)
                    {


                        // Marks are written back because pointsofintersection is a struct and
                        // cNode[index] returns a copy.
                        pointsofintersection np0 = cNode[begining_idx[a]];
                        np0.Pstate = "IN";
                        cNode[begining_idx[a]] = np0;

                        np0 = cNode[ending_idx[a]];
                        np0.Pstate = "OUT";
                        cNode[ending_idx[a]] = np0;
                    }

                    // Unmarked crossings fall inside an IN or OUT run and are removed from both
                    // lists at the same index.
                    for (int a = cNode.Count - 1; a >= 0; a--)
                    {
                        if (cNode[a].Pstate == "")
                        {
                            cNode.RemoveAt(a);
                            oNode.RemoveAt(a);
                        }
                    }

                    var count = 0;
                    // An odd count cannot pair into IN/OUT arcs, so both lists are cleared and the
                    // circle then counts as having no crossings.
                    Math.DivRem(cNode.Count, 2, out count);

                    if (count != 0)
                    {
                        cNode.Clear();
                        oNode.Clear();
                    }

                    // cc is a struct copy, so it is stored back into CirclesIntersectPoints.
                    cc.CircleNode = cNode;
                    cc.OLNode = oNode;
                    CirclesIntersectPoints[i] = cc;
                }
                #endregion

                return CirclesIntersectPoints;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Alternative crossing finder that flattens each outline loop and, for each flat segment
        /// spanning a circle's radius, solves against the circle's cubic segments by slope with
        /// clsFunction.CheckIntersection and CubicEquationSolver. It expects cBCs as groups of four
        /// control points like those from GenCirclesBCs, fills only CircleNode, sorts it by POS,
        /// and returns null on any error.
        /// </summary>
        private List<circleintersectpoints> GetCirclesIntersectPoints_old()
        {
            try
            {
                int i, j, k;

                List<circleintersectpoints> CirclesIntersectPoints = new List<circleintersectpoints>();
                for (i = 0; i < Circles_BCs.Count; i++)
                {
                    circleintersectpoints CircleInterscetions = new circleintersectpoints(true);

                    double cr = Circles_BCs[i].cr;
                    List<PointF> cBCs = Circles_BCs[i].cBCs;

                    for (int n = 0; n < CPs.Count; n++)
                    {
                        GraphicsPath gp = new GraphicsPath();
                        gp.AddBeziers(CPs[n].ToArray());
                        // Flattening turns the loop's curves into straight segments, so each
                        // neighbouring pair of PathPoints is one segment.
                        gp.Flatten();

                        PointF[] PathPs = gp.PathPoints;

                        for (j = 1; j < PathPs.Length; j++)
                        {
                            double p1R = clsFunction.GetTwoPointDistance(PathPs[j - 1], CenterP);
                            double p2R = clsFunction.GetTwoPointDistance(PathPs[j], CenterP);

                            //If one of the point is insided the given circle, it may be intersect with given circle, e.g. only one CP_pos is smaller or larger than r of given circle, and vice versa
                            if ((p1R >= cr && p2R <= cr) || (p1R <= cr && p2R >= cr))
                            {
                                // Slope of the flat segment; a vertical segment gives an infinite
                                // or NaN float rather than an exception.
                                double slopK = (PathPs[j].Y - PathPs[j - 1].Y) / (PathPs[j].X - PathPs[j - 1].X);

                                int size = 0;

                                PointF[] Ps = new PointF[4];
                                do
                                {
                                    #region "取出一小段貝茲曲線的四個控制點"
                                    Ps[0] = cBCs[size];
                                    Ps[1] = cBCs[size = size + 1];
                                    Ps[2] = cBCs[size = size + 1];
                                    Ps[3] = cBCs[size = size + 1];
                                    #endregion

                                    PointF[] cPs = new PointF[3];
                                    float[] ts = new float[3];
                                    int cPsSize = 0;

                                    PointF IdxP = PointF.Empty;
                                    if (clsFunction.CheckIntersection(Ps, PathPs[j - 1], slopK, out IdxP))
                                    {
                                        cPsSize = clsFunction.CubicEquationSolver(Ps, slopK, PathPs[j - 1], out cPs, out ts);

                                        // size - 3 is the first control point of the circle
                                        // segment just read.
                                        for (k = 0; k < cPsSize; k++) CircleInterscetions.CircleNode.Add(new pointsofintersection(cPs[k], i, size - 3, ts[k]));
                                    }

                                } while (size < cBCs.Count);

                            }
                        }

                    }

                    // Sorted by POS ascending, the order GenCircleArcs pairs them in.
                    if (CircleInterscetions.CircleNode.Count > 1)
                    {
                        for (j = 0; j < CircleInterscetions.CircleNode.Count; j++)
                        {
                            for (k = j + 1; k < CircleInterscetions.CircleNode.Count; k++)
                            {
                                if (CircleInterscetions.CircleNode[j].POS > CircleInterscetions.CircleNode[k].POS)
                                {
                                    pointsofintersection temp = new pointsofintersection(CircleInterscetions.CircleNode[j]);
                                    CircleInterscetions.CircleNode[j] = new pointsofintersection(CircleInterscetions.CircleNode[k]);
                                    CircleInterscetions.CircleNode[k] = new pointsofintersection(temp);
                                }
                            }
                        }
                    }

                    CirclesIntersectPoints.Add(CircleInterscetions);

                }
                return CirclesIntersectPoints;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Turns each circle's IN/OUT crossings into arcs: every IN crossing followed by an OUT
        /// crossing bounds one arc, cut from the circle polygon in increasing position and wrapping
        /// past the last vertex when needed. A circle without crossings gets one arc holding its
        /// whole polygon with sentinel knots. Returns null on any error.
        /// </summary>
        private List<arclist> GenCircleArcs(List<circleintersectpoints> CirclesIntersectPoints)
        {
            List<arclist> Circles_Arcs = new List<arclist>();
            try
            {
                for (int i = 0; i < CirclesIntersectPoints.Count; i++)
                {
                    List<pointsofintersection> CircleInterscetions = CirclesIntersectPoints[i].CircleNode;
                    List<pointsofintersection> OLInterscetions = CirclesIntersectPoints[i].OLNode;

                    arclist CircleArcs = new arclist(true);

                    if (CircleInterscetions.Count > 0)
                    {
                        bool isIn = true;
                        int CircleInterscetionsIdx = -1;
                        // If the first crossing is OUT, pairing starts at index 1 and the last
                        // crossing pairs with the first after the loop.
                        if (CircleInterscetions[0].Pstate == "OUT")
                        {
                            isIn = false;
                            CircleInterscetionsIdx = 0;
                        }

                        // The body advances the index once more, so pairs come two at a time:
                        // (0,1), (2,3) and so on, or (1,2), (3,4) after an OUT start.
                        for (CircleInterscetionsIdx = CircleInterscetionsIdx + 1; CircleInterscetionsIdx < CircleInterscetions.Count - 1; CircleInterscetionsIdx++)
                        {
                            int j, k;
                            j = CircleInterscetionsIdx;
                            CircleInterscetionsIdx = CircleInterscetionsIdx + 1;
                            k = CircleInterscetionsIdx;

                            string State1 = CircleInterscetions[j].Pstate;
                            string State2 = CircleInterscetions[k].Pstate;

                            if (State1 == "IN" && State2 == "OUT")
                            {
                                arcinfo CircleArc = new arcinfo(true);

                                CircleArc.cknot1 = new pointsofintersection(CircleInterscetions[j]);
                                CircleArc.cknot2 = new pointsofintersection(CircleInterscetions[k]);

                                List<PointF> outlines_seg = new List<PointF>();
                                List<PointF> BCsLST = Circles_BCs[i].cBCs;
                                int BCsLST_Count = Circles_BCs[i].cBCs.Count;

                                int CPI1 = CircleInterscetions[j].CP_Idx;
                                float CPT1 = CircleInterscetions[j].CP_t;
                                int CPI2 = CircleInterscetions[k].CP_Idx;
                                float CPT2 = CircleInterscetions[k].CP_t;

                                // An end at or before the start on the circle means the arc passes
                                // vertex 0: vertices CPI1 to the end, then 0 to CPI2.
                                if (CPI1 > CPI2 || (CPI1 == CPI2 && !float.IsNaN(CPT1) && !float.IsNaN(CPT2) && CPT1 >= CPT2))
                                {
                                    outlines_seg = BCsLST.GetRange(CPI1, BCsLST_Count - CPI1);
                                    outlines_seg = clsFunction.PointsAppend(outlines_seg, BCsLST.GetRange(0, CPI2 + 1));
                                }
                                else outlines_seg = BCsLST.GetRange(CPI1, CPI2 - CPI1 + 1);

                                if (outlines_seg.Count > 0)
                                {
                                    // Exact crossings replace the first vertex and extend the end
                                    // when they fall inside an edge. E.g. start 5.4 and end 9.2
                                    // give vertices 5 to 9, with 5 replaced by the start point,
                                    // then the end point: six points.
                                    if (CPT1 != 0 && !float.IsNaN(CPT1)) outlines_seg[0] = CircleInterscetions[j].P;
                                    if (CPT2 != 0 && !float.IsNaN(CPT2)) outlines_seg.Add(CircleInterscetions[k].P);

                                    CircleArc.BCs = outlines_seg;
                                }

                                // OLNode entries at the same indexes give the arc's outline ends,
                                // which PrepareNeededData turns into knots.
                                CircleArc.oknot1 = new pointsofintersection(OLInterscetions[j]);
                                CircleArc.oknot2 = new pointsofintersection(OLInterscetions[k]);

                                CircleArcs.ArcInfo.Add(CircleArc);
                            }
                        }

                        // Closes the pair that wraps from the last crossing to the first when
                        // pairing started at index 1.
                        if (!isIn)
                        {
                            int j, k;
                            j = CircleInterscetions.Count - 1;
                            k = 0;

                            string State1 = CircleInterscetions[j].Pstate;
                            string State2 = CircleInterscetions[k].Pstate;

                            if (State1 == "IN" && State2 == "OUT")
                            {
                                arcinfo CircleArc = new arcinfo(true);

                                CircleArc.cknot1 = new pointsofintersection(CircleInterscetions[j]);
                                CircleArc.cknot2 = new pointsofintersection(CircleInterscetions[k]);

                                List<PointF> outlines_seg = new List<PointF>();
                                List<PointF> BCsLST = Circles_BCs[i].cBCs;
                                int BCsLST_Count = Circles_BCs[i].cBCs.Count;

                                int CPI1 = CircleInterscetions[j].CP_Idx;
                                float CPT1 = CircleInterscetions[j].CP_t;
                                int CPI2 = CircleInterscetions[k].CP_Idx;
                                float CPT2 = CircleInterscetions[k].CP_t;

                                if (CPI1 > CPI2 || (CPI1 == CPI2 && !float.IsNaN(CPT1) && !float.IsNaN(CPT2) && CPT1 >= CPT2))
                                {
                                    outlines_seg = BCsLST.GetRange(CPI1, BCsLST_Count - CPI1);
                                    outlines_seg = clsFunction.PointsAppend(outlines_seg, BCsLST.GetRange(0, CPI2 + 1));
                                }
                                else outlines_seg = BCsLST.GetRange(CPI1, CPI2 - CPI1 + 1);

                                if (outlines_seg.Count > 0)
                                {
                                    if (CPT1 != 0 && !float.IsNaN(CPT1)) outlines_seg[0] = CircleInterscetions[j].P;
                                    if (CPT2 != 0 && !float.IsNaN(CPT2)) outlines_seg.Add(CircleInterscetions[k].P);

                                    CircleArc.BCs = outlines_seg;
                                }

                                CircleArc.oknot1 = new pointsofintersection(OLInterscetions[j]);
                                CircleArc.oknot2 = new pointsofintersection(OLInterscetions[k]);

                                CircleArcs.ArcInfo.Add(CircleArc);
                            }
                        }
                    }
                    else
                    {
                        // Whole-circle arc: its knots keep the sentinel values from arcinfo(true).
                        arcinfo CircleArc = new arcinfo(true);
                        CircleArc.BCs = new List<PointF>(Circles_BCs[i].cBCs);
                        CircleArcs.ArcInfo.Add(CircleArc);
                    }

                    // One arclist per circle, in circle order, keeping Circles_Arcs aligned with
                    // Circles_BCs.
                    Circles_Arcs.Add(CircleArcs);
                }
                return Circles_Arcs;
            }
            catch
            {
                return null;
            }
        }

        // 根據指定的路徑、座標範圍、起點、終點計算曲線點位
        private List<PointF> ConvertArcToBeziers(List<PointF> cps, pointsofintersection PoI1, pointsofintersection PoI2)
        {
            // Extracts from a closed loop of cubic segments the piece running forward from PoI1 to
            // PoI2, wrapping past the loop's end at most once, as Bezier control points.
            List<PointF> opActionPoints = new List<PointF>();    //求出限制路徑內的點
            try
            {
                PointF[] P = new PointF[4];
                bool IsStartingP = true;	//是否為進入
                bool IsEndingP = false;		//是否為離開
                bool isFlip = false;
                IsStartingP = true; IsEndingP = false;


                int CPs_idx = PoI1.CP_Idx;
                // Both ends in one segment with the start first: split at both parameters and keep
                // control points 3 to 6 of the result.
                if (PoI1.CP_Idx == PoI2.CP_Idx && PoI1.CP_t < PoI2.CP_t)
                {
                    P[0] = new PointF(cps[CPs_idx].X, cps[CPs_idx].Y);
                    P[1] = new PointF(cps[CPs_idx + 1].X, cps[CPs_idx + 1].Y);
                    P[2] = new PointF(cps[CPs_idx + 2].X, cps[CPs_idx + 2].Y);
                    P[3] = new PointF(cps[CPs_idx + 3].X, cps[CPs_idx + 3].Y);
                    PointF[] newP0 = clsFunction.GenSplitBezierCurves(P, PoI1.CP_t, PoI2.CP_t);
                    P[0] = new PointF(newP0[3].X, newP0[3].Y);
                    P[1] = new PointF(newP0[4].X, newP0[4].Y);
                    P[2] = new PointF(newP0[5].X, newP0[5].Y);
                    P[3] = new PointF(newP0[6].X, newP0[6].Y);
                    return clsFunction.ConvertToPointFList(P);
                }


                do
                {
                    // Reaching PoI2's segment ends the walk there, except when both ends share a
                    // segment with the start after the end; then the end is only taken after
                    // wrapping round.
                    if (CPs_idx == PoI2.CP_Idx)
                    {
                        if (PoI1.CP_Idx == PoI2.CP_Idx)
                        {
                            if ((PoI1.CP_t > PoI2.CP_t && IsEndingP) || PoI1.CP_t < PoI2.CP_t) isFlip = true;
                        }
                        else isFlip = true;
                    }

                    P[0] = new PointF(cps[CPs_idx].X, cps[CPs_idx].Y);
                    P[1] = new PointF(cps[CPs_idx + 1].X, cps[CPs_idx + 1].Y);
                    P[2] = new PointF(cps[CPs_idx + 2].X, cps[CPs_idx + 2].Y);
                    P[3] = new PointF(cps[CPs_idx + 3].X, cps[CPs_idx + 3].Y);

                    // Segments strictly between the two ends are copied whole; the start segment
                    // is split at PoI1 and the end segment at PoI2.
                    if (!IsStartingP && !isFlip) opActionPoints = clsFunction.PointsAppend(opActionPoints, clsFunction.ConvertToPointFList(P));

                    if (IsStartingP)	//處理起點
                    {
                        PointF[] newP = clsFunction.GenSplitBezierCurves(P, PoI1.CP_t).ToArray();
                        if (newP.Length > 0)
                        {
                            // Keeps the last four points of the split at PoI1.
                            int newP_idx = newP.Length - 1 - 3;
                            List<PointF> newPs = new List<PointF>();
                            newPs.Add(new PointF(newP[newP_idx].X, newP[newP_idx].Y));
                            newPs.Add(new PointF(newP[newP_idx + 1].X, newP[newP_idx + 1].Y));
                            newPs.Add(new PointF(newP[newP_idx + 2].X, newP[newP_idx + 2].Y));
                            newPs.Add(new PointF(newP[newP_idx + 3].X, newP[newP_idx + 3].Y));
                            opActionPoints = clsFunction.PointsAppend(opActionPoints, newPs);
                        }
                        IsStartingP = false;
                    }

                    if (isFlip)		//處理終點
                    {
                        PointF[] newP = clsFunction.GenSplitBezierCurves(P, PoI2.CP_t).ToArray();
                        if (newP.Length > 0)
                        {
                            // Keeps the first four points of the split at PoI2.
                            int newP_idx = 0;
                            List<PointF> newPs = new List<PointF>();
                            newPs.Add(new PointF(newP[newP_idx].X, newP[newP_idx].Y));
                            newPs.Add(new PointF(newP[newP_idx + 1].X, newP[newP_idx + 1].Y));
                            newPs.Add(new PointF(newP[newP_idx + 2].X, newP[newP_idx + 2].Y));
                            newPs.Add(new PointF(newP[newP_idx + 3].X, newP[newP_idx + 3].Y));
                            opActionPoints = clsFunction.PointsAppend(opActionPoints, newPs);
                        }

                        break;
                    }

                    CPs_idx = CPs_idx + 3;

                    // Segments start every three points; reaching the last point restarts the walk
                    // at 0 once and stops it the second time.
                    if (CPs_idx == cps.Count - 1)
                    {
                        if (IsEndingP == false)
                        {
                            CPs_idx = 0;
                            IsEndingP = true;
                        }
                        else break;
                    }

                } while (CPs_idx < cps.Count);

                return opActionPoints;
            }
            catch
            {
                return opActionPoints;
            }
        }

        /// <summary>
        /// Control points for the arc of radius L round CenterP from P1's angle to P2's, in
        /// increasing angle. Angles are in degrees from the +x axis, 0 to 360, growing toward +y.
        /// An end angle at or below the start has 360 added, so P1 equal to P2 gives a full circle.
        /// The sweep is split into pieces of at most 90 degrees; e.g. 300 to 60 becomes 300 to 420,
        /// pieces 300-390 and 390-420. Returns null on any error.
        /// </summary>
        private List<PointF> ConvertArcToBeziers(float L, PointF CenterP, PointF P1, PointF P2)
        {
            List<PointF> bezierP = new List<PointF>();
            try
            {
                double argvs = 1;
                double argvk = 0;
                double argx = System.Convert.ToDouble(P1.X - CenterP.X);
                double argy = System.Convert.ToDouble(P1.Y - CenterP.Y);

                double argx1 = System.Convert.ToDouble(P2.X - CenterP.X);
                double argy1 = System.Convert.ToDouble(P2.Y - CenterP.Y);

                double s = System.Math.Sqrt(argvs * argvs + argvk * argvk);
                double r = System.Math.Sqrt(argx * argx + argy * argy);
                double r1 = System.Math.Sqrt(argx1 * argx1 + argy1 * argy1);

                // Cosine of the angle to the +x axis; clamping stops rounding just outside [-1, 1]
                // from making Acos return NaN.
                double ToArc = (argvs * argx + argvk * argy) / (s * r);
                double ToArc1 = (argvs * argx1 + argvk * argy1) / (s * r1);
                if (ToArc < -1) ToArc = -1;
                else if (ToArc > 1) ToArc = 1;
                if (ToArc1 < -1) ToArc1 = -1;
                else if (ToArc1 > 1) ToArc1 = 1;

                double Rangle;
                // Acos gives 0 to 180; a negative y maps it to 360 minus that.
                if (argx >= 0 && argy >= 0) Rangle = System.Math.Acos(ToArc) * 180 / System.Math.PI;
                else if (argx <= 0 && argy >= 0) Rangle = System.Math.Acos(ToArc) * 180 / System.Math.PI;
                else if (argx <= 0 && argy <= 0) Rangle = 360 - System.Math.Acos(ToArc) * 180 / System.Math.PI;
                else Rangle = 360 - System.Math.Acos(ToArc) * 180 / System.Math.PI;

                double Rangle1;
                if (argx1 >= 0 && argy1 >= 0) Rangle1 = System.Math.Acos(ToArc1) * 180 / System.Math.PI;
                else if (argx1 <= 0 && argy1 >= 0) Rangle1 = System.Math.Acos(ToArc1) * 180 / System.Math.PI;
                else if (argx1 <= 0 && argy1 <= 0) Rangle1 = 360 - System.Math.Acos(ToArc1) * 180 / System.Math.PI;
                else Rangle1 = 360 - System.Math.Acos(ToArc1) * 180 / System.Math.PI;

                // Sweep before the wrap correction below.
                double angleVol = Rangle1 - Rangle;
                if (Rangle >= Rangle1)
                {
                    Rangle1 = Rangle1 + 360;
                    angleVol = angleVol + 360;
                }

                // Pieces of at most 90 degrees: e.g. a 200-degree sweep gives three pieces of 90,
                // 90 and 20.
                int parts = System.Convert.ToInt16(System.Math.Ceiling(angleVol / 90));
                if (parts == 1) bezierP = clsFunction.PointsAppend(bezierP, ConvertArcToBeziers(L, CenterP, Rangle, Rangle1));
                else
                {
                    double angles = Rangle;
                    for (int i = 0; i < parts; i++)
                    {
                        // The last piece ends exactly at the end angle; earlier pieces each cover
                        // 90 degrees.
                        if (i == parts - 1) bezierP = clsFunction.PointsAppend(bezierP, ConvertArcToBeziers(L, CenterP, angles, Rangle1));
                        else bezierP = clsFunction.PointsAppend(bezierP, ConvertArcToBeziers(L, CenterP, angles, angles = angles + 90));
                    }
                }
                return bezierP;
            }
            catch
            {
                return null;
            }
        }

        // sample formula for converting curve to Bezier!
        // this version - k = 0.3333333;

        ////    (25) Arc segment of chord length c subtending angle α, (−α/2 ≤ θ ≤ α/2):
        ////     x_1 = r cos θ,Then differentiating:   x_1 ̇= -r θ ̇ sin θ ;
        ////     y_1 = r sin θ,Then differentiating:   y_1 ̇= r θ ̇ cos θ ;
        ////    sample 
        ////      x1  = 10 * cos(angle1/180*PI)
        ////      y1  = 10 * sin(angle1/180*PI)
        ////      x1' = 10 * (angle2 - angle1)/180*PI*(-sin(angle1/180*PI))=-10*(angle2 - angle1)/180*PI*(sin(angle1/180*PI))
        ////      y1' = 10 * (angle2 - angle1)/180*PI*(cos(angle1/180*PI)) =10*(angle2 - angle1)/180*PI*(cos(angle1/180*PI))
        private List<PointF> ConvertArcToBeziers(float L, PointF CenterP, double angle1, double angle2)
        {
            try
            {
                // One cubic Bezier for the arc of radius L from angle1 to angle2, in degrees with
                // 0 on +x and growing toward +y. End points lie on the circle; each inner control
                // point sits on the tangent at its end, L times the sweep in radians divided by
                // three away. E.g. L 10 and a 90-degree sweep give handles of 10 × 1.5708 / 3 ≈
                // 5.24. Returns null on any error.
                List<PointF> P = new List<PointF>();
                float x, y, x1, y1;
                double agvol = angle2 - angle1;

                //P0---control anchor
                x = L * System.Convert.ToSingle(System.Math.Cos(angle1 / 180 * System.Math.PI));
                y = L * System.Convert.ToSingle(System.Math.Sin(angle1 / 180 * System.Math.PI));
                x = CenterP.X + x;
                y = CenterP.Y + y;
                // Each coordinate is rounded to two decimals by formatting and parsing it back.
                x = float.Parse(x.ToString("0.00"));
                y = float.Parse(y.ToString("0.00"));
                P.Add(new PointF(x, y));

                //P1---control point
                x1 = ((float)(1.0 / 3.0)) * System.Convert.ToSingle(System.Math.Sin(angle1 / 180 * System.Math.PI) * (agvol / 180 * System.Math.PI));
                y1 = ((float)(1.0 / 3.0)) * System.Convert.ToSingle(System.Math.Cos(angle1 / 180 * System.Math.PI) * (agvol / 180 * System.Math.PI));
                x1 = L * -x1;
                y1 = L * y1;
                x = CenterP.X + L * System.Convert.ToSingle(System.Math.Cos(angle1 / 180 * System.Math.PI));
                y = CenterP.Y + L * System.Convert.ToSingle(System.Math.Sin(angle1 / 180 * System.Math.PI));
                x = x + x1;
                y = y + y1;
                x = float.Parse(x.ToString("0.00"));
                y = float.Parse(y.ToString("0.00"));
                P.Add(new PointF(x, y));

                //P2---control point
                x1 = ((float)(1.0 / 3.0)) * System.Convert.ToSingle(System.Math.Sin(angle2 / 180 * System.Math.PI) * (agvol / 180 * System.Math.PI));
                y1 = ((float)(1.0 / 3.0)) * System.Convert.ToSingle(System.Math.Cos(angle2 / 180 * System.Math.PI) * (agvol / 180 * System.Math.PI));
                x1 = L * x1;
                y1 = L * -y1;
                x = CenterP.X + L * System.Convert.ToSingle(System.Math.Cos(angle2 / 180 * System.Math.PI));
                y = CenterP.Y + L * System.Convert.ToSingle(System.Math.Sin(angle2 / 180 * System.Math.PI));
                x = x + x1;
                y = y + y1;
                x = float.Parse(x.ToString("0.00"));
                y = float.Parse(y.ToString("0.00"));
                P.Add(new PointF(x, y));

                //P3---control anchor
                x = CenterP.X + L * System.Convert.ToSingle(System.Math.Cos(angle2 / 180 * System.Math.PI));
                y = CenterP.Y + L * System.Convert.ToSingle(System.Math.Sin(angle2 / 180 * System.Math.PI));
                x = float.Parse(x.ToString("0.00"));
                y = float.Parse(y.ToString("0.00"));
                P.Add(new PointF(x, y));

                return P;
            }
            catch
            {
                return null;
            }
        }
        #endregion
    }
}
