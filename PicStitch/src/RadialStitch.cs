/*
 * Fills a shape made of closed cubic Bezier contours (an outer contour plus any inner ones) with a
 * radial stitch: straight runs along rays cast from CenterP every RadialDensity degrees.
 * GenStitches orients the contours clockwise. GenRadialLine then intersects each ray with all
 * contours and keeps the inside pieces as pairs of nodes. PrepareNeededData turns those pairs into
 * segments, per-contour knot lists sorted by position along the contour, and per-contour region
 * records, and these shared lists must be rebuilt together in that order. GoRadialStitch walks the
 * outer contour's knots, stitching each segment in and out, following the outline when two knots
 * are not neighbours or a straight hop would cross a contour, and recursing into an inner contour
 * once every ray touching it has been reached; finally BeginP and EndP are joined to the path
 * along contour 0.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using CommonLib;



namespace PicStitch
{
    public class RadialStitch : BlockStitch
    {
        //encapsulation
        public int RadialDensity { get { return this.SB_RD; } set { this.SB_RD = value; } }
        /// <summary>
        /// Exposes SB_L in millimetres while it is stored in pixels; GoRadialStitch uses the pixel
        /// value as the step length of every straight run.
        /// </summary>
        public double RadialLength { get { return clsFunction.ConvertToMM(this.SB_L); } set { this.SB_L = clsFunction.ConvertToPixel(value); } }
        
        /// <summary>
        /// One ray's nodes after clipping to the shape; consecutive pairs (0,1), (2,3) and so on
        /// are the inside pieces that PrepareNeededData turns into segments. The bool constructor
        /// allocates the list, since a default-constructed value has Node null.
        /// </summary>
        public struct radial_line : IDisposable
        {
            public List<NodeInBC> Node;

            internal radial_line(bool blnInit)
            {
                this.Node = new List<NodeInBC>();
            }

            public void Dispose()
            {                
                this.Node.Clear();
            }
        }
        /// <summary>
        /// Inside piece of a ray: RNo indexes the ray in Radial_Line and RadialSeg, SNo is the pair
        /// index along it, Knot1 is the earlier node of the pair in the ray's order and Knot2 the
        /// later one. The copy constructor builds new NodeInBC instances from both knots.
        /// </summary>
        public struct radial_segment
        {
            public int RNo;
            public int SNo;
            public NodeInBC Knot1;
            public NodeInBC Knot2;
            internal radial_segment(radial_segment RS)
            {
                this.RNo = RS.RNo;
                this.SNo = RS.SNo;
                this.Knot1 = new NodeInBC(RS.Knot1);
                this.Knot2 = new NodeInBC(RS.Knot2);
            }
        }
        /// <summary>
        /// Reference from a contour back to one segment end: RNo and SNo locate the segment in
        /// RadialSeg, and POS is the end's position on its contour, the value the per-contour knot
        /// lists are sorted by.
        /// </summary>
        public struct radial_knot
        {
            public int RNo;
            public int SNo;
            public int knottype;
            public float POS;
            internal radial_knot(radial_knot RK)
            {
                this.RNo = RK.RNo;
                this.SNo = RK.SNo;
                this.knottype = 0;
                this.POS = RK.POS;
            }
        }
        /// <summary>
        /// Per-contour bookkeeping: entry 0 holds every ray and each later entry the rays with a
        /// node on that contour; Passed_RNo collects the rays GoRadialStitch has reached and Pass
        /// marks an inner contour already stitched. A copy of this struct shares both lists with
        /// the stored element but not Pass, so Pass has to be written back into RegionInfo.
        /// </summary>
        public struct region_info : IDisposable
        {
            public List<int> RNo;
            public List<int> Passed_RNo;            
            public bool Pass;
            internal region_info(bool blnInit)
            {
                this.RNo = new List<int>();
                this.Passed_RNo = new List<int>();
                this.Pass = false;
            }
            public void Dispose()
            {             
                this.RNo.Clear();      
                this.Passed_RNo.Clear(); 
            }
        }

        //public Properties
        int SB_RD = 2;    //for drawing angle density 
        /// <summary>
        /// Running stitch step in pixels, 20 mm by default; it is the backing store of
        /// RadialLength, as SB_RD is of RadialDensity.
        /// </summary>
        double SB_L = clsFunction.ConvertToPixel(20f);  //for radial stitch length on drawing
        /// <summary>
        /// Origin of every ray and the reference point for the distance sort in GenRadialLine; left
        /// empty, rays start at (0,0).
        /// </summary>
        public PointF CenterP = PointF.Empty;
        /// <summary>
        /// Rays kept after clipping; rays with fewer than two inside nodes are dropped, so an index
        /// here does not map back to a fixed angle.
        /// </summary>
        public List<radial_line> Radial_Line = new List<radial_line>();
        /// <summary>
        /// RadialSeg[r][s] is segment s of ray r; radial_knot.RNo and SNo index into it.
        /// </summary>
        public List<List<radial_segment>> RadialSeg = new List<List<radial_segment>>();
        /// <summary>
        /// Per contour, every segment end (Knot1 and Knot2) lying on it, sorted by POS;
        /// funNeighborKnotCheck uses it to test whether two outer ends have no other end between
        /// them.
        /// </summary>
        List<List<radial_knot>> Sorted_RadialKnot_All = new List<List<radial_knot>>();
        /// <summary>
        /// Per contour, only the Knot2 ends lying on it, sorted by POS; this is the order in which
        /// GoRadialStitch visits that contour's segments.
        /// </summary>
        List<List<radial_knot>> Sorted_RadialKnot = new List<List<radial_knot>>();
        /// <summary>
        /// One region_info per contour index, filled by PrepareNeededData.
        /// </summary>
        List<region_info> RegionInfo = new List<region_info>();

        //public Methods        
        public RadialStitch() : base() { }
        public RadialStitch(List<List<PointF>> cps, List<List<List<PointF>>> link_cps, List<bool> cps_closestate, ZH_StitchGlobal.BlockStitchOptionType stitchtype) : base(cps, link_cps, cps_closestate, stitchtype) { }
        /// <summary>
        /// Empties every derived list before the base class releases its own data; each
        /// region_info's Dispose clears the lists it shares with the stored element.
        /// </summary>
        public override void Dispose()
        {            
             
            this.Stitch_Points.Clear();
            for (int i = 0; i < this.RegionInfo.Count; i++) this.RegionInfo[i].Dispose();
            this.RegionInfo.Clear();
            this.Radial_Line.Clear();
            for (int i = 0; i < this.RadialSeg.Count; i++) this.RadialSeg[i].Clear();
            this.RadialSeg.Clear();            
            for (int i = 0; i < this.Sorted_RadialKnot_All.Count; i++) this.Sorted_RadialKnot_All[i].Clear();
            this.Sorted_RadialKnot_All.Clear();
            for (int i = 0; i < this.Sorted_RadialKnot.Count; i++) this.Sorted_RadialKnot[i].Clear();
            this.Sorted_RadialKnot.Clear();
            base.Dispose();
        }
        /// <summary>
        /// Entry point: clears the previous output, orients the contours, then runs the pipeline;
        /// returns an empty string on success, while errors reaching GenRadialStitchSteps come back
        /// as exceptions.
        /// </summary>
        public override string GenStitches()
        {
            this.Stitch_Points.Clear();
            // PrepareNeededData appends to these lists, so they must be empty first; Radial_Line
            // is replaced as a whole later.
            this.RadialSeg.Clear(); this.Sorted_RadialKnot_All.Clear(); this.Sorted_RadialKnot.Clear(); this.RegionInfo.Clear();
            SortControlPoints(); //將點集依據順時針加以排序            
            return GenRadialStitchSteps();            
        }

        //private Methods
        private void SortControlPoints()
        {            
            // Reverses any contour that clsFunction.IsCWLoop does not report as clockwise, so all
            // contours share one direction; an exception stops the loop, leaves the remaining
            // contours as they are and is swallowed.
            try
            {                
                for (int cpsidx = 0; cpsidx < this.CPs.Count; cpsidx++)
                { 
                    if (!clsFunction.IsCWLoop(this.CPs[cpsidx])) this.CPs[cpsidx].Reverse(); //control point order as Clockwise                    
                }
            }
            catch { }         
        }
        /// <summary>
        /// Runs the steps in their required order: rays, then the lists derived from them, then the
        /// optional rotation of contour 0's knot lists toward BeginP, then the walk from contour 0,
        /// then the joins to BeginP and EndP. Any exception is replaced by a new one carrying only
        /// the prefixed message.
        /// </summary>
        private string GenRadialStitchSteps()
        {            
            try
            {
                List<radial_line> RLs = this.GenRadialLine();
                this.Radial_Line = RLs;
                this.PrepareNeededData(RLs);

                // PointF.Empty means no begin point is set; otherwise contour 0's lists are
                // rotated so the walk starts at the first knot past the outline point met by the
                // line from CenterP through BeginP.
                if(this.BeginP!= PointF.Empty) ReSortKnotbyEnterPoint(0, this.BeginP);

                // Collects every contour index the walk enters; GoRadialStitch checks it so that
                // no contour is entered twice.
                Stack<int> Processing_outline_stack = new Stack<int>();
                this.Stitch_Points = this.GoRadialStitch(0, ref Processing_outline_stack);              
                //***** tuning for start point and end point  起縫點與終縫點
                if (this.Stitch_Points.Count > 0)
                {
                    // Joins BeginP to the first stitch: when both can be located on contour 0 the
                    // join follows that outline from BeginP to the first stitch, otherwise BeginP
                    // alone is placed in front of the path.
                    List<PointF> joins_line = new List<PointF>();
                    PointF P1, P2;
                    int CPsIdx1; float CP_t1;
                    int CPsIdx2; float CP_t2;
                    P1 = this.Stitch_Points[0];
                    // A join is added only when the first stitch differs from the begin point.
                    if (this.BeginP != PointF.Empty && (P1.X != this.BeginP.X || P1.Y != this.BeginP.Y))
                    { 
                        if(clsFunction.GetLocationOnBC_Point(this.CPs[0], P1, out CPsIdx1, out CP_t1))
                        {
                            NodeInBC P_1 = new NodeInBC(0, CPsIdx1, CP_t1, P1);
                            if (clsFunction.GetLocationOnBC_Point(this.CPs[0], this.BeginP, out CPsIdx2, out CP_t2))
                            {
                                NodeInBC P_2 = new NodeInBC(0, CPsIdx2, CP_t2, this.BeginP);
                                joins_line = clsFunction.funRunningPathShortCut(clsFunction.RunningStep, this.CPs[0].ToArray(), P_2, P_1);        
                            }
                            else joins_line.Add(new PointF(this.BeginP.X, this.BeginP.Y));
                        }
                        else joins_line.Add(new PointF(this.BeginP.X, this.BeginP.Y));
                        // The join goes first, so the finished path starts at BeginP.
                        this.Stitch_Points = clsFunction.PointsAppend(joins_line, this.Stitch_Points);        
                    }
                    // Same treatment at the end: the run goes along contour 0 from the last stitch
                    // to EndP, or EndP is appended on its own.
                    joins_line = new List<PointF>();
                    P1 = this.Stitch_Points[this.Stitch_Points.Count-1];
                    // The same rule applies to the end point.
                    if (this.EndP != PointF.Empty && (P1.X != this.EndP.X || P1.Y != this.EndP.Y))
                    {
                        if (clsFunction.GetLocationOnBC_Point(this.CPs[0], P1, out CPsIdx1, out CP_t1))
                        {
                            NodeInBC P_1 = new NodeInBC(0, CPsIdx1, CP_t1, P1);
                            if (clsFunction.GetLocationOnBC_Point(this.CPs[0], this.EndP, out CPsIdx2, out CP_t2))
                            {
                                NodeInBC P_2 = new NodeInBC(0, CPsIdx2, CP_t2, this.EndP);
                                joins_line = clsFunction.funRunningPathShortCut(clsFunction.RunningStep, this.CPs[0].ToArray(), P_1, P_2);        
                            }
                            else joins_line.Add(new PointF(this.EndP.X, this.EndP.Y));
                        }
                        else joins_line.Add(new PointF(this.EndP.X, this.EndP.Y));
                        this.Stitch_Points = clsFunction.PointsAppend(this.Stitch_Points, joins_line);
                    }
                }               
                
                // The empty string is what the callers of GenStitches read as success.
                return "";
            }
            catch (Exception ex) { throw new Exception("GenRadialStitchSteps:" + ex.Message); }                        
        }
        /// <summary>
        /// Casts one ray per angle step from CenterP, intersects its line with every cubic of every
        /// contour, keeps hits on the ray's side of the center, sorts them by distance and trims
        /// them against the ray's start point, then clips the result to the inside of the shape.
        /// Each ray yielding at least one inside pair becomes a radial_line; on an exception the
        /// rays built so far are returned.
        /// </summary>
        private List<radial_line> GenRadialLine()
        {
            List<radial_line> RLs = new List<radial_line>();
            try
            {
                int i, j, k, pos;
                GraphicsPath myPath = new GraphicsPath();
                GraphicsPath myPath_B = new GraphicsPath();
                int r = 5;
                i = 0; while (i < this.CPs.Count)
                {
                    myPath.AddBeziers(this.CPs[i].ToArray());
                    myPath.CloseFigure();
                    myPath_B.AddBeziers(clsFunction.ConvertToPointFListWithScale(this.CPs[i], r).ToArray());
                    myPath_B.CloseFigure();
                    i++;
                }                

                // Scratch buffers: the four control points of the current cubic, and up to three
                // hits with their curve parameters, the most a line can meet a cubic.
                PointF[] segmentP = new PointF[4];
                PointF[] intersectP = new PointF[3];
                float[] T = new float[3];
                

                int interset_cnt = 0;                
                // Slope of the current ray's line; 0 fits the first angle, 0 degrees.
                double lk = 0f;
                double ang = 0f;
                // lc and scale_times set the ray's start point P0 away from the center; pos cycles
                // 0 to 3, so successive rays start 0, 6, 14 and 20 pixels out and then repeat.
                float lc = 20;
                float[] scale_times = new float[]{0.0f, 0.3f, 0.7f, 1.0f};
                //start to generate the stitch points for all radial lines……
                pos = 0;
                do
                {
                    radial_line RL =new radial_line(true);
                    // Degrees to radians; P0 lies on the ray at the offset chosen by pos.
                    double ang_p = (ang * 3.141592653589793) / 180f;
                    PointF P0 = new PointF(this.CenterP.X + lc * scale_times[pos] * Convert.ToSingle(Math.Cos(ang_p)), this.CenterP.Y + lc * scale_times[pos] * Convert.ToSingle(Math.Sin(ang_p)));
                    
                    List<PointF> pntS = new List<PointF>();
                    List<int> idx_CPs = new List<int>();
                    List<int> idx_CP = new List<int>();
                    List<float> pntC_T = new List<float>();                    
                    List<double> Dist_S2C = new List<double>();
                    i = 0;
                    do
                    {                        
                        List<PointF> tmpCP = this.CPs[i];
                        j = 0;
                        // Cubics share their end points, so each pass reads four points and leaves
                        // j on the segment's last one; the next segment starts there, j - 3 is the
                        // current segment's first index, and the loop ends when j reaches the
                        // contour's last point.
                        do
                        {                            
                            segmentP[0] = tmpCP[j]; segmentP[1] = tmpCP[j = j + 1]; segmentP[2] = tmpCP[j = j + 1]; segmentP[3] = tmpCP[j = j + 1];
                            PointF intP = PointF.Empty;
                            // The line through the center meets both halves of the ray, so each
                            // hit is tested below against the ray's direction.
                            if(clsFunction.CheckIntersection(segmentP, this.CenterP, lk, out intP))
                            {
                                interset_cnt = clsFunction.CubicEquationSolver(segmentP, lk, this.CenterP, out intersectP, out T);                                
                                for (k = 0; k < interset_cnt; k++) 
                                {
                                    bool blAdd = false;
                                    float dx1 = intersectP[k].X - this.CenterP.X;
                                    float dy1 = intersectP[k].Y - this.CenterP.Y;
                                    float dx2 = P0.X - this.CenterP.X;
                                    float dy2 = P0.Y - this.CenterP.Y;
                                    // When P0 equals the center (pos 0) there is no direction
                                    // vector, so one is built from the angle's quadrant; at 90 and
                                    // 270 dx2 stays 0 and at 0 and 180 dy2 stays 0, leaving the
                                    // other component to decide.
                                    if(P0==this.CenterP)
                                    {
                                        if( (ang>= 0f && ang < 90f) || (ang> 270f && ang<=360f)) { dx2 = 1f; }
                                        else if ((ang > 90f && ang <= 180f)|| (ang >=180f && ang < 270f)) { dx2 = -1f; }
                                        if (ang > 0f && ang < 180f) { dy2 = 1f; }
                                        else if (ang > 180f && ang<360f) { dy2 = -1f; }
                                    }
                                    // A hit is on the ray when its x offset from the center has
                                    // the same sign as the direction's; when either x offset is
                                    // zero the y offsets decide.
                                    if (dx1 * dx2 > 0 )
                                        blAdd = true;
                                    else if (dx1*dx2 == 0f )
                                    {
                                        if (dy1 * dy2 > 0)
                                            blAdd = true;
                                    }
                                    if (blAdd)
                                    {
                                        // Hits are rounded to two decimals so a point reported by
                                        // two adjacent cubics at their shared end compares equal
                                        // and is stored once.
                                        float X = Convert.ToSingle(intersectP[k].X.ToString("0.00"));
                                        float Y = Convert.ToSingle(intersectP[k].Y.ToString("0.00"));
                                        bool found = false;
                                        foreach(var P in pntS)
                                        {
                                            if(P.X == X && P.Y == Y)
                                            {
                                                found = true;break;
                                            }
                                        }
                                        if (!found)
                                        {
                                            pntS.Add(new PointF(X, Y)); Dist_S2C.Add(clsFunction.GetTwoPointDistance(new PointF(X, Y), this.CenterP));
                                            // The parallel lists keep contour index, segment start
                                            // index and curve parameter aligned with each point.
                                            idx_CPs.Add(i); idx_CP.Add(j - 3); pntC_T.Add(T[k]);
                                        }                                        
                                    }
                                }
                            }
                        } while (j < tmpCP.Count - 1);
                        i++;
                    } while (i < this.CPs.Count);

                    if (pntS.Count > 0)
                    {
                        //***** sorting bottom, nearest in front
                        if (pntS.Count > 1)
                        {
                            // Swap sort on distance to the center, moving all five parallel lists
                            // in step so the nearest hits come first.
                            for (k = 0; k < Dist_S2C.Count; k++)
                            {
                                for (int l = k + 1; l < Dist_S2C.Count; l++)
                                {
                                    if (Dist_S2C[l] < Dist_S2C[k])
                                    {
                                        double temp = Dist_S2C[k];
                                        Dist_S2C[k] = Dist_S2C[l];
                                        Dist_S2C[l] = temp;
                                        PointF tmpP = pntS[k];
                                        pntS[k] = pntS[l];
                                        pntS[l] = tmpP;
                                        int tmpIdx = idx_CPs[k];
                                        idx_CPs[k] = idx_CPs[l];
                                        idx_CPs[l] = tmpIdx;
                                        tmpIdx = idx_CP[k];
                                        idx_CP[k] = idx_CP[l];
                                        idx_CP[l] = tmpIdx;
                                        float tmpT = pntC_T[k];
                                        pntC_T[k] = pntC_T[l];
                                        pntC_T[l] = tmpT;
                                    }
                                }
                            }
                        }
                        bool blnCenterInsert = false;
                        // tmpD is P0's offset plus a 3-pixel margin; hits closer than that are cut
                        // and P0 takes their place. With P0 at 14 px (tmpD 17) and hits at 10, 40
                        // and 60, idxS is 0, the hit at 10 is removed and the ray becomes P0, 40,
                        // 60; with hits at 30 and 50 there is no idxS and 17 < 30, so P0 is just
                        // inserted; with hits at 5 and 12 nothing is inserted.
                        double tmpD = clsFunction.GetTwoPointDistance(this.CenterP, P0) + 3;
                        if (pntS.Count > 1)
                        {
                            int idxS = -1;
                            for (k = 0; k < Dist_S2C.Count; k++)
                            {
                                if (Dist_S2C[k] == tmpD || (Dist_S2C[k] < tmpD && k+1 < Dist_S2C.Count && Dist_S2C[k+1] > tmpD)) { idxS = k; break; }
                            }
                            if (idxS >= 0)
                            {
                                for (k = idxS; k >=0 ; k--)
                                {
                                    Dist_S2C.RemoveAt(k);
                                    pntS.RemoveAt(k);
                                    idx_CPs.RemoveAt(k);
                                    idx_CP.RemoveAt(k);
                                    pntC_T.RemoveAt(k);
                                }
                                blnCenterInsert = true;
                            }
                            else
                            {
                                if(tmpD < Dist_S2C[0]) blnCenterInsert = true;
                            }
                        }
                        else
                        {
                            // Single hit: P0 is put in front only when that hit lies beyond tmpD.
                            if (clsFunction.GetTwoPointDistance(this.CenterP, pntS[0]) > tmpD) blnCenterInsert = true;
                        }
                        
                        if (blnCenterInsert)
                        {
                            // The -1 indices mark P0 as a node on no contour; GoRadialStitch tests
                            // CPs_Idx against -1 to tell it apart.
                            pntS.Insert(0, P0);
                            idx_CPs.Insert(0, -1); idx_CP.Insert(0, -1); pntC_T.Insert(0, -1f);
                        }

                        //generate the nodes list
                        List<NodeInBC> Nodes = new List<NodeInBC>();
                        for (i = 0; i < pntS.Count; i++) Nodes.Add(new NodeInBC(idx_CPs[i], idx_CP[i], pntC_T[i], pntS[i]));
                        //generate the valid lines
                        List<clsFunction.LineSectionState> InsideOut = new List<clsFunction.LineSectionState>();
                        List<List<NodeInBC>> PassingNodes = new List<List<NodeInBC>>();
                        // GetValidLineNodes keeps the stretches of the ray inside the shape,
                        // returned as runs of nodes.
                        PassingNodes = clsFunction.GetValidLineNodes(this.CPs, Nodes, clsFunction.LineSectionState.LineSection_IN, ref InsideOut);
                        Nodes.Clear();
                        if (PassingNodes.Count > 0)
                        {
                            PointF lastP = PointF.Empty;
                            // Flattens the runs, skipping a node equal to the one before it so
                            // runs that meet at a point do not repeat it.
                            for (i = 0; i < PassingNodes.Count; i++)
                            {
                                for (j = 0; j < PassingNodes[i].Count; j++)
                                {
                                    if (!(i == 0 && j == 0))
                                    {
                                        if (clsFunction.IsTheSamePoint(lastP, PassingNodes[i][j].P, "")) continue;
                                    }
                                    Nodes.Add(PassingNodes[i][j]); 
                                    lastP = PassingNodes[i][j].P;
                                }                                
                            }
                        }
                        //***** Arrange lower and upper data set
                        if (Nodes.Count > 1)
                        {
                            // Segments are built from pairs, so an odd count drops the first node;
                            // five nodes leave four, giving two segments.
                            if (Nodes.Count % 2 > 0) Nodes.RemoveAt(0);
                            for (k = 0; k < Nodes.Count; k++) RL.Node.Add(Nodes[k]);
                            if (RL.Node.Count > 0) RLs.Add(RL);
                        }
                    }
                    
                    // Next angle; the slope is infinite at 90 and 270, zero at 0 and 180, and
                    // otherwise the tangent of the angle in radians. The loop ends once the angle
                    // reaches 360, so ceil(360 / SB_RD) rays are cast, 52 for a step of 7.
                    ang = ang + this.SB_RD;
                    if (ang == 90 || ang == 270)  lk = float.PositiveInfinity;
                    else if (ang == 0 || ang == 180) lk = 0f;
                    else lk = Math.Tan(0.017453292519943295 * ang);
                    pos++; if (pos > 3) pos = 0;
                } while (ang < 360);
                return RLs;                               
            }
            catch { return RLs; }
        }
        /// <summary>
        /// Derives the lookup structures GoRadialStitch needs from the rays, appending to
        /// RadialSeg, Sorted_RadialKnot_All, Sorted_RadialKnot and RegionInfo, which GenStitches
        /// has emptied beforehand; errors are rethrown wrapped.
        /// </summary>
        private void PrepareNeededData(List<radial_line> RLs)
        {
            try
            {                
                int i = 0;
                int j, k, pos;
                //***** for RadialSeg
                for (; i < RLs.Count; i++)
                {
                    List<radial_segment> Tmp_Segs = new List<radial_segment>();
                    j = 0; pos = 0;                    
                    // Pairs consecutive nodes into segments, relying on the even node count
                    // GenRadialLine leaves on each ray.
                    for (; j < RLs[i].Node.Count; j = j + 2,pos++)
                    {
                        radial_segment RS = new radial_segment();
                        RS.RNo = i; RS.SNo = pos;
                        RS.Knot1 = new NodeInBC(RLs[i].Node[j]);
                        RS.Knot2 = new NodeInBC(RLs[i].Node[j + 1]);
                        Tmp_Segs.Add(RS);
                    }
                    RadialSeg.Add(Tmp_Segs);
                }

                //***** for Sorted Radial Knot
                pos = 0;
                // For each contour index, collects the segment ends lying on that contour: both
                // ends go into RK_all, only Knot2 ends into RK. Ends at P0 carry CPs_Idx -1 and so
                // enter no list.
                do
                {
                    List<radial_knot> RK_all = new List<radial_knot>(), RK = new List<radial_knot>();
                    i = 0;
                    for (; i < this.RadialSeg.Count; i++)
                    {
                        j = 0;
                        for (; j < RadialSeg[i].Count; j++)
                        {
                            radial_segment RS = RadialSeg[i][j];
                            NodeInBC Knot = RS.Knot1;
                            radial_knot RK1;
                            if (Knot.CPs_Idx == pos)
                            {
                                RK1 = new radial_knot();
                                RK1.POS = Knot.POS; RK1.RNo = RS.RNo; RK1.SNo = RS.SNo; RK1.knottype = 1;
                                RK_all.Add(new radial_knot(RK1));
                            }
                            Knot = RS.Knot2;
                            if (Knot.CPs_Idx == pos)
                            {
                                RK1 = new radial_knot();
                                RK1.POS = Knot.POS; RK1.RNo = RS.RNo; RK1.SNo = RS.SNo; RK1.knottype = 2;
                                RK_all.Add(new radial_knot(RK1));                                
                                RK.Add(new radial_knot(RK1));
                            }
                        }
                    }
                    Sorted_RadialKnot_All.Add(RK_all);
                    Sorted_RadialKnot.Add(RK);
                    pos++;
                } while (pos < this.CPs.Count);

                i = 0;
                // Swap sorts each list by increasing POS, the order the walk and the neighbour
                // test rely on.
                for (; i < this.Sorted_RadialKnot_All.Count; i++)
                {
                    j = 0;
                    for (; j < this.Sorted_RadialKnot_All[i].Count; j++)
                    {
                        k = j + 1;
                        for (; k < this.Sorted_RadialKnot_All[i].Count; k++)
                        {
                            if (this.Sorted_RadialKnot_All[i][j].POS > Sorted_RadialKnot_All[i][k].POS)
                            {
                                radial_knot Tmp = new radial_knot(Sorted_RadialKnot_All[i][j]);
                                Sorted_RadialKnot_All[i][j] = new radial_knot(Sorted_RadialKnot_All[i][k]);
                                Sorted_RadialKnot_All[i][k] = new radial_knot(Tmp);
                            }
                        }
                    }
                }
                i = 0;
                for (; i < this.Sorted_RadialKnot.Count; i++)
                {
                    j = 0;
                    for (; j < this.Sorted_RadialKnot[i].Count; j++)
                    {
                        k = j + 1;
                        for (; k < this.Sorted_RadialKnot[i].Count; k++)
                        {
                            if (this.Sorted_RadialKnot[i][j].POS > Sorted_RadialKnot[i][k].POS)
                            {
                                radial_knot Tmp = new radial_knot(Sorted_RadialKnot[i][j]);
                                Sorted_RadialKnot[i][j] = new radial_knot(Sorted_RadialKnot[i][k]);
                                Sorted_RadialKnot[i][k] = new radial_knot(Tmp);
                            }
                        }
                    }
                }

                //***** for Region_Info 
                List<int> RNOs = new List<int>();
                // Entry 0 lists every ray; entries from 1 on list the rays with any node on that
                // contour, so RegionInfo[k] lines up with CPs[k].
                region_info RegI = new region_info(true);
                i = 0;
                for (; i < RLs.Count; i++) RNOs.Add(i);
                RegI.RNo = new List<int>(RNOs);//for outer Circle
                this.RegionInfo.Add(RegI);

                pos = 1;
                do
                {
                    RNOs = new List<int>();
                    i = 0;
                    do
                    {
                        j = 0;
                        for (; j < RLs[i].Node.Count; j++)
                        {
                            if (RLs[i].Node[j].CPs_Idx == pos)
                            {
                                RNOs.Add(i);
                                break;
                            }
                        }
                        i++;
                    } while (i < RLs.Count);
                    RegI = new region_info(true);
                    RegI.RNo = new List<int>(RNOs); 
                    this.RegionInfo.Add(RegI);
                    pos++;
                } while (pos < this.CPs.Count);

            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message,ex);
            }
        }

        /// <summary>
        /// Rotates contour cpsidx's sorted knot lists so they begin at the first knot past the
        /// outline point nearest P on the line from CenterP through P. The outline searched is
        /// CPs[0]; the only caller passes 0 for cpsidx.
        /// </summary>
        private void ReSortKnotbyEnterPoint(int cpsidx, PointF P)
        {
            try
            {
                float POS= float.NaN;
                
                List<PointF> CP = this.CPs[0];
                PointF[] Pt = new PointF[4]; 
                int i = 0;
                PointF[] intersectP = new PointF[3];
                float[] T = new float[3];
                int interset_cnt;
                //***** center to P slope
                double LK = (this.CenterP.Y - P.Y) / (this.CenterP.X - P.X);

                List<double> Dist_S2C = new List<double>();  List<float> pnt_pos = new List<float>();
                //***** determine the slope intersect points nearest to P
                i = 0;                     
                // Intersects the line through P, with the slope from CenterP to P, against each
                // cubic of CPs[0], recording each hit's distance to P and its position from
                // GetDrawPosition, which puts segment start index and curve parameter on the same
                // scale as the knots' POS.
                do 
                {
                    Pt[0] = CP[i]; Pt[1] = CP[i = i + 1]; Pt[2] = CP[i = i + 1]; Pt[3] = CP[i = i + 1];                    
                    
                    interset_cnt = clsFunction.CubicEquationSolver(Pt, LK, P, out intersectP, out T);
                    for (int j = 0; j < interset_cnt; j++)
                    {
                        Dist_S2C.Add(clsFunction.GetTwoPointDistance(intersectP[j], P));
                        pnt_pos.Add(clsFunction.GetDrawPosition(i - 3, T[j]));
                    }                    
                } while (i < CP.Count - 1);

                // Picks the hit nearest P; an empty hit list throws here, and the catch rethrows
                // it wrapped.
                double tmpD = Dist_S2C[0];
                for (int k = 0; k < Dist_S2C.Count; k++)
                {
                    if (k == 0 || tmpD > Dist_S2C[k]) { tmpD = Dist_S2C[k]; POS = pnt_pos[k]; }
                }
                if (float.IsNaN(POS)) throw new Exception("RadialStitch:ReSortKnotbyEnterPoint() Error!");

                int startIdx;
                startIdx = -1;
                var lstKnots = Sorted_RadialKnot[cpsidx];                                
                // Finds the first knot whose POS exceeds the entry position: POS values 1.2, 3.5
                // and 7.0 with entry 4.0 give startIdx 2 and the order 7.0, 1.2, 3.5. An entry
                // before the first knot or after the last leaves the list unchanged.
                for (i = 1; i < lstKnots.Count; i++)
                {
                    if (lstKnots[i - 1].POS <= POS && lstKnots[i].POS > POS) { startIdx = i; break; }
                }
                if (startIdx != -1)
                {
                    var lstKnots_new = new List<radial_knot>();
                    for (i = startIdx; i < lstKnots.Count; i++) lstKnots_new.Add(new radial_knot(lstKnots[i]));
                    for (i = 0; i < startIdx; i++) lstKnots_new.Add(new radial_knot(lstKnots[i]));
                    Sorted_RadialKnot[cpsidx] = lstKnots_new;
                }
                // Same rotation for the list holding both segment ends.
                startIdx = -1;
                lstKnots = Sorted_RadialKnot_All[cpsidx];
                for (i = 1; i < lstKnots.Count; i++)
                {
                    if (lstKnots[i - 1].POS <= POS && lstKnots[i].POS > POS) { startIdx = i; break; }
                }
                if (startIdx != -1)
                {
                    var lstKnots_new = new List<radial_knot>();
                    for (i = startIdx; i < lstKnots.Count; i++) lstKnots_new.Add(new radial_knot(lstKnots[i]));
                    for (i = 0; i < startIdx; i++) lstKnots_new.Add(new radial_knot(lstKnots[i]));
                    Sorted_RadialKnot_All[cpsidx] = lstKnots_new;
                }

            }
            catch (Exception ex) { throw new Exception(ex.Message, ex); }
        }
        /// <summary>
        /// Rotates contour cpsidx's lists from a known position when an inner contour is entered at
        /// a segment end. For the Knot2 list the start is the knot at POS, else the last knot
        /// before it, else index 0 when every knot lies past it: POS 1, 3, 5, 7 with entry 4 gives
        /// 3, 5, 7, 1. The full list starts instead at the first knot strictly past POS.
        /// </summary>
        private void ReSortKnotbyEnterPoint(int cpsidx, float POS)
        {
            try
            {                                           
                int startIdx;
                startIdx = -1;
                var lstKnots = Sorted_RadialKnot[cpsidx];
                for (int i = 1; i < lstKnots.Count; i++)
                {
                    if (lstKnots[i - 1].POS == POS) { startIdx = i - 1; break; }
                    else if (lstKnots[i].POS == POS) { startIdx = i; break; }
                    else if (i == 1 && lstKnots[i - 1].POS > POS) { startIdx = i - 1; break; }
                    else if (lstKnots[i - 1].POS < POS && lstKnots[i].POS > POS) { startIdx = i - 1; break; }
                }
                if (startIdx != -1)
                {
                    var lstKnots_new = new List<radial_knot>();
                    for (int i = startIdx; i < lstKnots.Count; i++) lstKnots_new.Add(new radial_knot(lstKnots[i]));
                    for (int i = 0; i < startIdx; i++) lstKnots_new.Add(new radial_knot(lstKnots[i]));
                    Sorted_RadialKnot[cpsidx] = lstKnots_new;
                }
                startIdx = -1;
                lstKnots = Sorted_RadialKnot_All[cpsidx];
                for (int i = 1; i < lstKnots.Count; i++)
                {
                    if (lstKnots[i - 1].POS <= POS && lstKnots[i].POS > POS) { startIdx = i; break; }
                }
                if (startIdx != -1)
                {
                    var lstKnots_new = new List<radial_knot>();
                    for (int i = startIdx; i < lstKnots.Count; i++) lstKnots_new.Add(new radial_knot(lstKnots[i]));
                    for (int i = 0; i < startIdx; i++) lstKnots_new.Add(new radial_knot(lstKnots[i]));
                    Sorted_RadialKnot_All[cpsidx] = lstKnots_new;
                }
            }
            catch (Exception ex) { throw new Exception(ex.Message, ex); }
        }
        /// <summary>
        /// Builds the stitch path for one contour's segments and, through recursion, for the inner
        /// contours they reach. It visits Sorted_RadialKnot[CPsIdx] in order, stitching the first
        /// segment in and back out and reaching each later one by a straight hop or an outline run.
        /// Any exception, including an empty knot list, ends the walk and returns the points
        /// gathered so far.
        /// </summary>
        private List<PointF> GoRadialStitch(int CPsIdx, ref Stack<int> Processing_outline_stack)
        {
            List<PointF> stitchpoints = new List<PointF>();
            List<PointF> tmpstitchpoints = new List<PointF>();

            // Each straight run starts at a random offset in [0, SB_L) and steps by SB_L, so the
            // output differs between calls.
            Random RNum = new Random();
            float R_density = Convert.ToSingle(this.SB_L);
            float density_r = Convert.ToSingle(R_density * RNum.NextDouble()); //random factor
            // Contours pushed here stay on the stack for the rest of the walk, so Contains tells
            // which contours have been entered.
            Processing_outline_stack.Push(CPsIdx);
            
            try
            {                
                List<radial_knot> curKnots = new List<radial_knot>(Sorted_RadialKnot[CPsIdx]);
                radial_knot lastKnot, curKnot;
                lastKnot = curKnot = curKnots[0];
                for (int j = 0; j < curKnots.Count; j++)
                {
                    radial_knot K1 = curKnots[j];
                    radial_segment RS1 = this.RadialSeg[K1.RNo][K1.SNo];


                    //set pass
                    int idx = 0;
                    // Marks the current ray as reached in every region not yet stitched that lists
                    // it; RI is a copy, but its Passed_RNo is the same list object as the stored
                    // one, so the Add is kept.
                    for(; idx < this.RegionInfo.Count; idx ++)
                    {
                        region_info RI = this.RegionInfo[idx];
                        if(!RI.Pass && RI.RNo.Contains(K1.RNo))
                        {
                            if (!RI.Passed_RNo.Contains(K1.RNo)) RI.Passed_RNo.Add(K1.RNo);            
                        }
                    }

                    #region for Inner Circle

                    // The segment's inner end lies on another contour and is not the P0 start
                    // point, so this ray touches the inner contour inIdx.
                    if (RS1.Knot1.CPs_Idx != RS1.Knot2.CPs_Idx && RS1.Knot1.CPs_Idx!=-1)
                    {
                        int inIdx = RS1.Knot1.CPs_Idx;
                        //1, considering insider region…
                        region_info RI = this.RegionInfo[inIdx];                        
                        // An inner contour is entered at most once: not while it is on the stack
                        // and not after its Pass is set.
                        if (!Processing_outline_stack.Contains(inIdx) && !RI.Pass)
                        {                            
                            if (RI.RNo.Contains(K1.RNo))
                            {
                                // The inner contour is stitched only when Passed_RNo has grown to
                                // the size of RNo, that is at the last of its rays, entering from
                                // this segment's inner end.
                                if (RI.Passed_RNo.Count == RI.RNo.Count && this.Sorted_RadialKnot[inIdx].Count > 0)
                                {
                                    // Rotate to start at or just before the entry position, then
                                    // reverse both lists; the knot nearest the entry then comes
                                    // last, where the return run starts.
                                    this.ReSortKnotbyEnterPoint(RS1.Knot1.CPs_Idx, RS1.Knot1.POS);
                                    this.Sorted_RadialKnot[inIdx].Reverse(); 
                                    this.Sorted_RadialKnot_All[inIdx].Reverse();
                                    
                                    
                                    // Straight run from the current end of the path to the entry
                                    // point on the inner contour.
                                    if (stitchpoints.Count > 0)
                                    {
                                        PointF stPoint= stitchpoints[stitchpoints.Count - 1];
                                        tmpstitchpoints = new List<PointF>();
                                        tmpstitchpoints.Add(new PointF(stPoint.X, stPoint.Y));tmpstitchpoints.Add(new PointF(RS1.Knot1.P.X, RS1.Knot1.P.Y));
                                        density_r = Convert.ToSingle(R_density * RNum.NextDouble());
                                        List<PointF> linP = clsFunction.funRunningPathForLine(density_r, R_density, clsFunction.ConvertToControlPoint(tmpstitchpoints).ToArray(), false);
                                        stitchpoints = clsFunction.PointsAppend(stitchpoints, linP);     
                                    }

                                    // Runs along the inner contour from the entry point to the
                                    // Knot2 end of its first listed knot, where the recursive walk
                                    // begins.
                                    NodeInBC SK = RS1.Knot1;
                                    int Rno = this.Sorted_RadialKnot[inIdx][0].RNo, Sno = this.Sorted_RadialKnot[inIdx][0].SNo;
                                    NodeInBC EK = this.RadialSeg[Rno][Sno].Knot2;
                                    NodeInBC SK1 = new NodeInBC(SK.CPs_Idx, SK.CP_Idx, SK.CP_t, SK.P);
                                    NodeInBC EK1 = new NodeInBC(EK.CPs_Idx, EK.CP_Idx, EK.CP_t, EK.P);
                                    tmpstitchpoints = clsFunction.funRunningPathShortCut(clsFunction.RunningStep, this.CPs[SK.CPs_Idx].ToArray(), SK1, EK1);
                                    stitchpoints = clsFunction.PointsAppend(stitchpoints, tmpstitchpoints);
                                    //****  recurse GoRadialStitch with Inner Circle
                                    tmpstitchpoints = GoRadialStitch(inIdx, ref Processing_outline_stack);
                                    stitchpoints = clsFunction.PointsAppend(stitchpoints, tmpstitchpoints);
                                    
                                    // After the recursion, runs along the inner contour from the
                                    // last listed knot back to the entry point, so the outer walk
                                    // resumes where it left off.
                                    idx = this.Sorted_RadialKnot[inIdx].Count - 1;
                                    Rno = this.Sorted_RadialKnot[inIdx][idx].RNo; Sno = this.Sorted_RadialKnot[inIdx][idx].SNo;
                                    SK = this.RadialSeg[Rno][Sno].Knot2;
                                    EK = RS1.Knot1;                                    
                                    SK1 = new NodeInBC(SK.CPs_Idx, SK.CP_Idx, SK.CP_t, SK.P);
                                    EK1 = new NodeInBC(EK.CPs_Idx, EK.CP_Idx, EK.CP_t, EK.P);
                                    tmpstitchpoints = clsFunction.funRunningPathShortCut(clsFunction.RunningStep, this.CPs[SK.CPs_Idx].ToArray(), SK1, EK1);
                                    stitchpoints = clsFunction.PointsAppend(stitchpoints, tmpstitchpoints);

                                    // Pass is set on the copy and written back, because
                                    // region_info is a struct.
                                    RI.Pass = true; this.RegionInfo[inIdx] = RI;
                                }
                            }
                        }
                    }
                    #endregion

                    // First knot: stitch from the outer end in to the inner end and back out, so
                    // the path ends at Knot2 on this contour.
                    if (j == 0)
                    {
                        //第一節點之第一線段…
                        tmpstitchpoints = new List<PointF>();
                        tmpstitchpoints.Add(new PointF(RS1.Knot2.P.X, RS1.Knot2.P.Y)); tmpstitchpoints.Add(new PointF(RS1.Knot1.P.X, RS1.Knot1.P.Y));
                        density_r = Convert.ToSingle(R_density * RNum.NextDouble());
                        List<PointF> linP = clsFunction.funRunningPathForLine(density_r, R_density, clsFunction.ConvertToControlPoint(tmpstitchpoints).ToArray(), false);
                        stitchpoints = clsFunction.PointsAppend(stitchpoints, linP);     
                        //本線段之繞行…
                        tmpstitchpoints = new List<PointF>();
                        tmpstitchpoints.Add(new PointF(RS1.Knot1.P.X, RS1.Knot1.P.Y)); tmpstitchpoints.Add(new PointF(RS1.Knot2.P.X, RS1.Knot2.P.Y));
                        density_r = Convert.ToSingle(R_density * RNum.NextDouble());
                        linP = clsFunction.funRunningPathForLine(density_r, R_density, clsFunction.ConvertToControlPoint(tmpstitchpoints).ToArray(), false);
                        stitchpoints = clsFunction.PointsAppend(stitchpoints, linP);     
                    }
                    else
                    {
                        //對於Buffer Space 運行判斷處理。由上一節點之尾線段至目前所在節點之首線段….
                        bool blnOutlineRun = false;
                        // The hop from the previous segment's outer end to this segment's inner
                        // end follows the outline instead when the two knots are not adjacent in
                        // the full list, when the straight hop crosses this contour, or when the
                        // previous segment's inner end is on another contour that the hop crosses.
                        if (!funNeighborKnotCheck(CPsIdx, lastKnot.POS, K1.POS)) blnOutlineRun = true;
                        else
                        {
                            radial_segment RS2 = this.RadialSeg[lastKnot.RNo][lastKnot.SNo];
                            radial_segment RS3 = this.RadialSeg[K1.RNo][K1.SNo];
                            if(this.funIntersectOutlineCheck(CPsIdx, RS2.Knot2.P, RS3.Knot1.P,false))  blnOutlineRun = true;
                            else if (RS2.Knot1.CPs_Idx!= RS3.Knot1.CPs_Idx && this.funIntersectOutlineCheck(RS2.Knot1.CPs_Idx, RS2.Knot2.P, RS3.Knot1.P,false)) blnOutlineRun = true;
                        }                        
                        bool blnNextKnot = false;
                        if (blnOutlineRun)
                        {                       
                            NodeInBC lastK = this.RadialSeg[lastKnot.RNo][lastKnot.SNo].Knot2;
                            NodeInBC curK;
                            // For a later segment of the same ray, the outline run ends at this
                            // segment's inner end and only the outward pass remains; otherwise it
                            // ends at this segment's outer end, and the segment is then stitched
                            // in and back out.
                            if (lastKnot.RNo == K1.RNo && lastKnot.SNo < K1.SNo) { curK = this.RadialSeg[K1.RNo][K1.SNo].Knot1; blnNextKnot = true; }
                            else curK = this.RadialSeg[K1.RNo][K1.SNo].Knot2; 
                            NodeInBC K1_lastK = new NodeInBC(lastK.CPs_Idx, lastK.CP_Idx, lastK.CP_t, lastK.P);
                            NodeInBC K1_curK = new NodeInBC(curK.CPs_Idx, curK.CP_Idx, curK.CP_t, curK.P);
                            tmpstitchpoints = clsFunction.funRunningPathShortCut(clsFunction.RunningStep, this.CPs[lastK.CPs_Idx].ToArray(), K1_lastK, K1_curK);
                            stitchpoints = clsFunction.PointsAppend(stitchpoints, tmpstitchpoints);     
                        }

                        if (blnNextKnot)
                        {
                            tmpstitchpoints = new List<PointF>();
                            tmpstitchpoints.Add(new PointF(stitchpoints[stitchpoints.Count - 1].X, stitchpoints[stitchpoints.Count - 1].Y));
                            tmpstitchpoints.Add(new PointF(RS1.Knot2.P.X, RS1.Knot2.P.Y));
                            density_r = Convert.ToSingle(R_density * RNum.NextDouble());
                            List<PointF> linP = clsFunction.funRunningPathForLine(density_r, R_density, clsFunction.ConvertToControlPoint(tmpstitchpoints).ToArray(), false);
                            stitchpoints = clsFunction.PointsAppend(stitchpoints, linP);     
                        }
                        else
                        {                            
                            // Without an outline run this is the straight hop across the inside to
                            // the inner end; after one it is the inward pass from Knot2.
                            tmpstitchpoints = new List<PointF>();
                            tmpstitchpoints.Add(new PointF(stitchpoints[stitchpoints.Count - 1].X, stitchpoints[stitchpoints.Count - 1].Y));
                            tmpstitchpoints.Add(new PointF(RS1.Knot1.P.X, RS1.Knot1.P.Y));
                            density_r = Convert.ToSingle(R_density * RNum.NextDouble());
                            List<PointF> linP = clsFunction.funRunningPathForLine(density_r, R_density, clsFunction.ConvertToControlPoint(tmpstitchpoints).ToArray(), false);
                            stitchpoints = clsFunction.PointsAppend(stitchpoints, linP);     
                            //本線段之繞行…
                            tmpstitchpoints = new List<PointF>();
                            tmpstitchpoints.Add(new PointF(RS1.Knot1.P.X, RS1.Knot1.P.Y)); tmpstitchpoints.Add(new PointF(RS1.Knot2.P.X, RS1.Knot2.P.Y));
                            density_r = Convert.ToSingle(R_density * RNum.NextDouble());
                            linP = clsFunction.funRunningPathForLine(density_r, R_density, clsFunction.ConvertToControlPoint(tmpstitchpoints).ToArray(), false);
                            stitchpoints = clsFunction.PointsAppend(stitchpoints, linP);     
                        }
                    }
                    // The previous knot feeds the neighbour and crossing tests for the next one.
                    lastKnot = curKnots[j];
                }
                return stitchpoints;
            }
            catch { return stitchpoints; }
        }
        /// <summary>
        /// Reports whether the segment P1-P2 crosses contour CPsIdx by intersecting the line
        /// through both points with each cubic of the contour; an exception gives false.
        /// </summary>
        private bool funIntersectOutlineCheck(int CPsIdx, PointF P1, PointF P2, bool IncludeKnot)
        {
            bool blnIntersect = false;
            try
            {
                int idx = 0;
                List<PointF> CP = this.CPs[CPsIdx];
                double LK = (P1.Y - P2.Y) / (P1.X - P2.X);
                double dist;
                        
                PointF[] Pt = new PointF[4];
                PointF[] intersectP = new PointF[3];
                float[] T = new float[3];
                int interset_cnt = 0;

                List<PointF> interset_allp = new List<PointF>();
                do
                {
                    Pt[0] = CP[idx]; Pt[1] = CP[idx = idx + 1]; Pt[2] = CP[idx = idx + 1]; Pt[3] = CP[idx = idx + 1];              
                    
                    interset_cnt = clsFunction.CubicEquationSolver(Pt, LK, P1, out intersectP, out T);
                    for (int j = 0; j < interset_cnt; j++) 
                    {
                        // With IncludeKnot false, hits within 1 pixel of either end point are
                        // ignored, so the contour the end points sit on is not counted as crossed
                        // there.
                        if (!IncludeKnot)
                        {
                            dist = clsFunction.GetTwoPointDistance(P1, intersectP[j]);
                            if (dist < 1.0) continue;
                            dist = clsFunction.GetTwoPointDistance(P2, intersectP[j]);
                            if (dist < 1.0) continue;

                        }
                        // A hit counts only when it lies on the segment itself within 1 pixel, not
                        // elsewhere on the infinite line.
                        if (clsFunction.CheckPointIsOnLine(P1, P2, intersectP[j], 1f))
                            if(!interset_allp.Contains(intersectP[j])) interset_allp.Add(new PointF(intersectP[j].X, intersectP[j].Y));
                    }
                } while (idx < CP.Count - 1);
                if (interset_allp.Count > 0) blnIntersect = true;
                return blnIntersect;
            }
            catch { return blnIntersect; }
        }
        /// <summary>
        /// Tells whether two positions are adjacent in contour CPsIdx's full knot list, treated as
        /// a ring. Positions are matched by exact float equality, the last match wins, and a
        /// position not found, or an exception, gives false.
        /// </summary>
        private bool funNeighborKnotCheck(int CPsIdx, float POS1, float POS2)
        { 
            try
            {
                int posA, posB;
                posA = posB = -1;
                for (int i = 0; i < this.Sorted_RadialKnot_All[CPsIdx].Count; i++)
                {
                    if (this.Sorted_RadialKnot_All[CPsIdx][i].POS == POS1) posA = i;
                    if (this.Sorted_RadialKnot_All[CPsIdx][i].POS == POS2) posB = i;
                }
                if (posA != -1 && posB != -1)
                {
                    // Indices differing by one, or the first and last, count as neighbours: in a
                    // list of 6, indices 0 and 5 are neighbours, 2 and 4 are not.
                    if (Math.Abs(posB - posA) == 1) return true;
                    else if (posA == 0 && posB == Sorted_RadialKnot_All[CPsIdx].Count - 1) return true;
                    else if (posB == 0 && posA == Sorted_RadialKnot_All[CPsIdx].Count - 1) return true;
                }
                return false;
            }
            catch { return false; }
        }
    }
}
