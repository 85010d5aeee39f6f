/*
 * Builds underlay stitch points beneath a fill. GenStitches deep-copies the contour loops and
 * offsets each one through ReGenOffsetOutline. It then appends three kinds of runs to the
 * inherited Stitch_Points list: an optional walk-in from BeginP, an outline pass, and, for the
 * block types, one or two angled fill passes. Loop 0 of CPs is treated as the outer contour and
 * each later loop as a hole. The outline pass first splits the region into blocks
 * (GenUnderlayBlockUnit) and finds straight lines linking loop 0 to the holes (GetIntoHolePath).
 * It then runs along loop 0, crossing into, around and back out of each hole
 * (GenUnderlayOutlineStitchSteps). The block lists are shared state that ClearStitchRelateVariable
 * empties before each rebuild, and the constructor fixes the angle, slope and gauge used by every
 * pass.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Linq;
using PicStitch;
using System.Xml.Serialization;
using static PicStitch.FillStitch;

namespace PicStitch
{
    public partial class Underlay_Block : UnderlayStitch
    {
        /// <summary>
        /// Setting the density stores the type and picks the gauge Underlay_G: Density_Default
        /// gives ConvertToPixel(70), Density_60Percent gives 50 and Density_30Percent gives 30. Any
        /// other value leaves the previous Underlay_G unchanged.
        /// </summary>
        private CommonLib.ZH_StitchGlobal.FillStitchUnderlayDense Underlay_Dense
        {
            get { return Underlay_DenseType; }
            set
            {
                Underlay_DenseType = value;
                switch (value)
                {
                    case CommonLib.ZH_StitchGlobal.FillStitchUnderlayDense.Density_Default:
                        Underlay_G = clsFunction.ConvertToPixel(70);
                        break;
                    case CommonLib.ZH_StitchGlobal.FillStitchUnderlayDense.Density_60Percent:
                        Underlay_G = clsFunction.ConvertToPixel(50);
                        break;
                    case CommonLib.ZH_StitchGlobal.FillStitchUnderlayDense.Density_30Percent:
                        Underlay_G = clsFunction.ConvertToPixel(30);
                        break;
                }
            }
        }
        private double Underlay_Angle = 0;    //Stitch angle
        private double Underlay_S = 0;        //Slope: value, the stitch angle slope.
        /// <summary>
        /// Row gauge passed to the block generator as StitchGauge; the density setter replaces this
        /// starting value during construction.
        /// </summary>
        private double Underlay_G = clsFunction.ConvertToPixel(50);
        /// <summary>
        /// Step length for every straight run (the walk-in and the hole crossings), also passed to
        /// the block generator as StitchLength.
        /// </summary>
        private double Underlay_L = clsFunction.ConvertToPixel(50);
        private double Underlay_MaxL = clsFunction.ConvertToPixel(60);
        private double Underlay_MinL = clsFunction.ConvertToPixel(3);
        private double Underlay_StitchOffset = 4.0;
        /// <summary>
        /// When BeginP is not empty, GenStitches walks from it to the nearest point of loop 0.
        /// CollectAllBlocksStitchPoints uses it as the previous point when nothing has been
        /// stitched yet.
        /// </summary>
        public PointF BeginP = PointF.Empty, EndP = PointF.Empty;
        private CommonLib.ZH_StitchGlobal.FillStitchUnderlayType Underlay_Type = CommonLib.ZH_StitchGlobal.FillStitchUnderlayType.Type_None;
        private CommonLib.ZH_StitchGlobal.FillStitchUnderlayDense
            Underlay_DenseType = CommonLib.ZH_StitchGlobal.FillStitchUnderlayDense.Density_60Percent;//Underlay stitch dense type.   
        /// <summary>
        /// One list of intersection points per loop, filled by GenUnderlayBlockUnit; each point is
        /// disposed before the list is cleared.
        /// </summary>
        internal List<List<TAN_point>> Underlay_TAN_points = new List<List<TAN_point>>(1);
        internal List<relpeakline> Underlay_Edge_Cut_points = new List<relpeakline>(1);
        /// <summary>
        /// Blocks the region is split into. Each block's Block_TANLines holds a chain of knots,
        /// storing loop index, segment index, parameter and point in parallel lists, which
        /// GetIntoHolePath reads pairwise.
        /// </summary>
        internal childblocks Underlay_ChildBlocks = new childblocks(1);
        /// <summary>
        /// Receives by ref the block order chosen by GenBlockTSP when there is more than one block.
        /// </summary>
        internal List<int> Underlay_longest_Stitch_Path = new List<int>();
        public Underlay_Block(string brandname, string colorname, string colorno, Color stitchcolor, double StitchAngle, PointF startp,
             PointF endp, CommonLib.ZH_StitchGlobal.FillStitchUnderlayType UnderlayType,
             CommonLib.ZH_StitchGlobal.FillStitchUnderlayDense UnderlayDense)
        {
            BrandName = brandname;
            ColorName = colorname;
            ColorNo = colorno;
            StitchColor = stitchcolor;
            BeginP = new PointF(startp.X, startp.Y);
            EndP = new PointF(endp.X, endp.Y);
            Underlay_Type = UnderlayType;
            Underlay_Dense = UnderlayDense;//Set the underlay density and underlay stitch distance according to underlay density type
            
            // The underlay runs 90 degrees from the top stitch angle, e.g. StitchAngle 30 gives
            // 120 before normalization. The normalized angle is then turned into the slope
            // Underlay_S that the block splitting uses.
            Underlay_Angle = StitchAngle + 90;
            Underlay_Angle = clsFunction.ConvertToSystemAngle(Underlay_Angle);
            Underlay_S = clsFunction.ConvertToSlope(Underlay_Angle);
        }
        /// <summary>
        /// Empties the block structures and the generated points before the base class releases its
        /// own resources.
        /// </summary>
        public override void Dispose()
        {
            ClearStitchRelateVariable();
            Stitch_Points.Clear();
            base.Dispose();
        }
        /// <summary>
        /// Returns an empty string on success, or the error text from ReGenOffsetOutline. An
        /// exception thrown later is caught and also yields an empty string, with Stitch_Points
        /// holding whatever was appended before it.
        /// </summary>
        public override string GenStitches(List<List<PointF>> cps, List<bool> cp_closestate)
        {
            try
            {
                Stitch_Points.Clear();
                CPs = new List<List<PointF>>();

                // Each loop is copied point by point, so ReGenOffsetOutline can replace entries in
                // CPs and CP_closestate without touching the caller's lists.
                foreach(List<PointF> P in cps)
                {
                    List<PointF> P2 = new List<PointF>();
                    foreach (PointF p in P)
                        P2.Add(p);
                    CPs.Add(P2);
                }
                CP_closestate = new List<bool>(cp_closestate);
                string stri = "";
                // Offsetting runs first so that both the outline and the block passes use the
                // adjusted loops; a non-empty result stops before any stitch is added.
                stri = ReGenOffsetOutline();
                if (stri != "") return stri;

                // tr becomes true when at least one loop is closed; the fill passes below run only
                // when it is set.
                bool tr = false;
                for(int i = 0; i < CP_closestate.Count; i++)
                {
                    if (CP_closestate[i])
                    {
                        tr = true;
                        break;
                    }
                }
                // Outline, Block_and_Asyn, Concentric90 and Block_and_Choled begin with an outline
                // pass; other types, Type_None and Type_Block_Asyn among them, skip it.
                if (Underlay_Type == CommonLib.ZH_StitchGlobal.FillStitchUnderlayType.Type_Outline ||
                    Underlay_Type == CommonLib.ZH_StitchGlobal.FillStitchUnderlayType.Type_Block_and_Asyn ||
                    Underlay_Type == CommonLib.ZH_StitchGlobal.FillStitchUnderlayType.Type_Concentric90 ||
                    Underlay_Type == CommonLib.ZH_StitchGlobal.FillStitchUnderlayType.Type_Block_and_Choled)
                {
                    // F1 defaults to the first control point of loop 0 (loop 0, segment 0,
                    // parameter 0). When BeginP is set, funStepIntoOffsetOutline replaces it by
                    // ref with the nearest outline point, so the outline starts where the walk-in
                    // lands.
                    NodeInBC F1 = new NodeInBC(0, 0, 0, CPs[0][0]);
                    if (BeginP != PointF.Empty)
                    {
                        List<PointF> beginpList = funStepIntoOffsetOutline(BeginP, CPs[0], ref F1);
                        Stitch_Points = clsFunction.PointsAppend(Stitch_Points, beginpList);                        
                    }
                    // A single-loop outline needs no hole crossings, so one running pass around
                    // loop 0 from F1 is enough. An outline with holes, and every combined type,
                    // goes through GenUnderlayOutlineStitch instead.
                    if (Underlay_Type == CommonLib.ZH_StitchGlobal.FillStitchUnderlayType.Type_Outline && CPs.Count == 1)
                    {
                        //Outline, 1 loop
                        List<PointF> tempN = clsFunction.funRunningPath(clsFunction.RunningStep, CPs[0].ToArray(), F1);
                        Stitch_Points = clsFunction.PointsAppend(Stitch_Points, tempN);
                    }
                    else
                        GenUnderlayOutlineStitch(F1);                    
                }

                // Fill passes run for every type except None and Outline, and only when some loop
                // is closed.
                if (tr && Underlay_Type != CommonLib.ZH_StitchGlobal.FillStitchUnderlayType.Type_None &&
                    Underlay_Type != CommonLib.ZH_StitchGlobal.FillStitchUnderlayType.Type_Outline)
                {
                    CommonLib.ZH_StitchGlobal.BlockStitchPara ubsp = new CommonLib.ZH_StitchGlobal.BlockStitchPara(true);
                    ubsp.BlockStitchType = CommonLib.ZH_StitchGlobal.BlockStitchOptionType.Type_Outline;
                    ubsp.BrandName = BrandName;
                    ubsp.ColorName = ColorName;
                    ubsp.ColorNo = ColorNo;
                    // Gauge and length are converted with ConvertToMM and divided by 10 before
                    // being handed to the block generator.
                    ubsp.StitchGauge = clsFunction.ConvertToMM(Underlay_G) / 10;
                    ubsp.StitchLength = clsFunction.ConvertToMM(Underlay_L) / 10;
                    // Starting the fill at the last outline point joins the fill to the outline
                    // without a gap.
                    if (Stitch_Points.Count > 0) ubsp.StartP = Stitch_Points[Stitch_Points.Count - 1];

                    if (Underlay_Type == CommonLib.ZH_StitchGlobal.FillStitchUnderlayType.Type_Concentric90)
                    {                        
                        // Concentric90 lays two fill passes at the underlay angle minus 45 and
                        // plus 45 degrees, 90 degrees apart; an underlay angle of 120 gives 75,
                        // then 165. BSA holds the base angle, so the field is restored after each
                        // pass and a later call starts from the same value.
                        double BSA = Underlay_Angle;//Ori angle
                        Underlay_Angle -= 45;
                        Underlay_Angle = clsFunction.ConvertToSystemAngle(Underlay_Angle);
                        ubsp.StitchAngle = Underlay_Angle;
                        Underlay_Angle = BSA;
                        ubsp.StitchDetailType = CommonLib.ZH_StitchGlobal.BlockStitchDetailType.Type_EndRun_Stitch;
                        CommonLib.ZH_StitchGlobal.StitchPointsInfo SPI = new CommonLib.ZH_StitchGlobal.StitchPointsInfo(true);
                        SPI = clsStitchGenerator.GenStitches(ubsp, CommonLib.ZH_StitchGlobal.VectorPathType.Type_Bezier, CPs);
                        List<PointF> tempnP1 = clsFunction.ConvertToPointFList(SPI.StitchPoints);
                        Stitch_Points = clsFunction.PointsAppend(Stitch_Points, tempnP1);

                        // The second pass starts where the first one ended.
                        if (Stitch_Points.Count > 0) ubsp.StartP = Stitch_Points[Stitch_Points.Count - 1];

                        Underlay_Angle = BSA;
                        Underlay_Angle += 45;
                        Underlay_Angle = clsFunction.ConvertToSystemAngle(Underlay_Angle);
                        ubsp.StitchAngle = Underlay_Angle;
                        Underlay_Angle = BSA;
                        ubsp.StitchDetailType = CommonLib.ZH_StitchGlobal.BlockStitchDetailType.Type_EndRun_Stitch;

                        SPI = new CommonLib.ZH_StitchGlobal.StitchPointsInfo(true);
                        SPI = clsStitchGenerator.GenStitches(ubsp, CommonLib.ZH_StitchGlobal.VectorPathType.Type_Bezier, CPs);
                        tempnP1 = clsFunction.ConvertToPointFList(SPI.StitchPoints);
                        Stitch_Points = clsFunction.PointsAppend(Stitch_Points, tempnP1);
                    }
                    else
                    {
                        // Block_and_Asyn and Block_Asyn use the EndRun stitch detail; the other
                        // block types use the normal stitch detail.
                        if (Underlay_Type == CommonLib.ZH_StitchGlobal.FillStitchUnderlayType.Type_Block_and_Asyn ||
                            Underlay_Type == CommonLib.ZH_StitchGlobal.FillStitchUnderlayType.Type_Block_Asyn)
                            ubsp.StitchDetailType = CommonLib.ZH_StitchGlobal.BlockStitchDetailType.Type_EndRun_Stitch;
                        else
                            ubsp.StitchDetailType = CommonLib.ZH_StitchGlobal.BlockStitchDetailType.Type_Normal_Stitch;
                        // A single fill pass at the underlay angle itself.
                        ubsp.StitchAngle = Underlay_Angle;
                        CommonLib.ZH_StitchGlobal.StitchPointsInfo SPI = new CommonLib.ZH_StitchGlobal.StitchPointsInfo(true);
                        SPI = clsStitchGenerator.GenStitches(ubsp, CommonLib.ZH_StitchGlobal.VectorPathType.Type_Bezier, CPs);
                        Stitch_Points = clsFunction.PointsAppend(Stitch_Points, new List<PointF>(
                            clsFunction.ConvertToPointFList(SPI.StitchPoints)));
                       }
                }

                return ""; ;
            }
            catch
            {
                return "";
            }
        }
        /// <summary>
        /// Builds the straight walk from P to the nearest point of the loop cps. Through BeginKnot
        /// it reports where the walk landed, as loop 0, segment i and parameter t. Returns null for
        /// an empty P, and an empty list when no nearest point is found or an exception is thrown;
        /// in those cases BeginKnot keeps its value.
        /// </summary>
        private List<PointF> funStepIntoOffsetOutline(PointF P, List<PointF> cps, ref NodeInBC BeginKnot)
        {
            if (P == PointF.Empty) return null;
            List<PointF> APList = new List<PointF>();            
            try
            {
                OutlineInterpolation ODraw = new OutlineInterpolation(CommonLib.ZH_StitchGlobal.VectorPathType.Type_Bezier, cps.ToArray());
                // Mp keeps the original position, because GetOulinesPointbyNearest overwrites the
                // parameter P with the point it finds on the outline.
                PointF Mp = new PointF(P.X, P.Y);
                int i = -1; float t = -1;
                if (ODraw.GetOulinesPointbyNearest(Mp, ref i, ref t, ref P))
                {
                    //BeginKnot is for outline ending setting.
                    BeginKnot = new NodeInBC(0, i, t, P);

                    List<PointF> NPList = new List<PointF>();
                    NPList.Add(new PointF(Mp.X, Mp.Y));
                    NPList.Add(new PointF(P.X, P.Y));
                    // The walk is stepped at Underlay_L, the same length used for the hole
                    // crossings.
                    APList = clsFunction.funRunningPathForLine(Convert.ToSingle(Underlay_L), NPList.ToArray(), false, false);
                }
                ODraw.Dispose();
                return APList;
            }
            catch
            {
                return APList;
            }
        }
        /// <summary>
        /// Disposes and empties every TAN point list, every edge-cut line and the child blocks,
        /// then clears the block order; any exception is caught and ignored. Underlay_ChildBlocks
        /// is disposed in place rather than replaced, so GenUnderlayBlockUnit later adds to the
        /// same object.
        /// </summary>
        private void ClearStitchRelateVariable()
        {
            try
            {
                for (int i = 0; i < Underlay_TAN_points.Count; i++)
                {
                    for (int j = 0; j < Underlay_TAN_points[i].Count; j++)
                        Underlay_TAN_points[i][j].Dispose();
                    Underlay_TAN_points[i].Clear();
                }
                Underlay_TAN_points.Clear();
                for (int i = 0; i < Underlay_Edge_Cut_points.Count; i++)
                    Underlay_Edge_Cut_points[i].Dispose();
                Underlay_Edge_Cut_points.Clear();
                Underlay_Edge_Cut_points = new List<relpeakline>(1);
                Underlay_ChildBlocks.Dispose();
                Underlay_longest_Stitch_Path.Clear();
            }
            catch
            { }
        }
        /// <summary>
        /// Replaces each loop in CPs with an offset copy, using half of the 0.5 pen width as the
        /// offset distance. Returns an error string only when an exception occurs. If offset
        /// generation fails for a loop, the method returns an empty string at once, and that loop
        /// and all later ones keep their original shape.
        /// </summary>
        private string ReGenOffsetOutline()
        {
            try
            {
                float offsetDistance = 0.5f;//just pen width
                GraphicsPath gP = new GraphicsPath();
                for (int Knotidx = 0; Knotidx < CPs.Count; Knotidx++)
                {
                    // Control points are rebuilt and their Bezier handles adjusted from the raw
                    // points before offsetting.
                    List<ControlPoint> CP = clsFunction.ConvertToControlPoint(CPs[Knotidx]);
                    clsFunction.AdjustBezierCurves(ref CP, CPs[Knotidx].ToArray(), true);
                    List<PointF> gPOutlines = new List<PointF>();
                    List<PointF> gNOutlines = new List<PointF>();

                    //GenOffsetCurves
                    if (!clsFunction.funStitchPath_GenOffsetCurves(CP, offsetDistance / 2,
                        CP_closestate[Knotidx], ref gPOutlines, ref gNOutlines)) return "";
                    if
                        (gPOutlines.Count > 0 && gNOutlines.Count > 0)
                    {
                        // Both sides are trimmed before one of them is chosen.
                        gPOutlines = clsFunction.Lines_TrimProcess(gPOutlines, true);
                        gNOutlines = clsFunction.Lines_TrimProcess(gNOutlines, true);
                        List<PointF> OffsetBeziers = new List<PointF>();
                        // Loop 0 keeps the smaller offset and each hole loop keeps the bigger one,
                        // so the outer loop and the holes are offset in opposite senses.
                        if (Knotidx == 0)
                            OffsetBeziers = clsFunction.GetSmallerOffsetBeziers(gPOutlines, gNOutlines);
                        else
                            OffsetBeziers = clsFunction.GetBiggerOffsetBeziers(gPOutlines, gNOutlines);

                        // A result that is empty or not a closed loop is discarded, and the loop
                        // keeps its previous points.
                        if (OffsetBeziers.Count > 0 && clsFunction.IsClosedLoop(OffsetBeziers))
                        {
                            // The accepted polyline is turned back into Bezier points, since later
                            // code reads CPs as Bezier paths; its closed flag is recomputed from
                            // the new points.
                            OffsetBeziers = clsFunction.ConvertToBezierCurves(CommonLib.ZH_StitchGlobal.VectorPathType.Type_Polyline, OffsetBeziers);
                            CPs[Knotidx] = new List<PointF>(OffsetBeziers);
                            CP_closestate[Knotidx] = clsFunction.IsClosedLoop(CPs[Knotidx].ToArray());
                        }
                    }
                }
                return "";
            }
            catch
            { return "UnderlayStitch Offset Outline Generate Error!"; }
        }


        /// <summary>
        /// Rebuilds the blocks for the underlay slope and, when there is more than one, orders them
        /// with GenBlockRelation and GenBlockTSP. GenStitchPoints then computes the stitches at
        /// slope Underlay_S. Any exception is rethrown with the method name prefixed to its
        /// message.
        /// </summary>
        private void GenUnderlayBlockStitch()
        {
            try
            {
                ClearStitchRelateVariable();

                GenUnderlayBlockUnit();//Compute all section's stitch points.
                //Combine the first & last block to represent the fabric output sequence(GenBlockTSP).
                if (Underlay_ChildBlocks.Blocks.Count > 1)
                {
                    GenBlockRelation(ref Underlay_ChildBlocks);
                    GenBlockTSP(-1, ref Underlay_ChildBlocks, ref Underlay_longest_Stitch_Path);
                }
                GenStitchPoints(Underlay_S);

            }
            catch (Exception ex)
            {
                throw new Exception("GenUnderlayBlockStitch:" + ex.Message);
            }
        }
        /// <summary>
        /// Appends the block stitches to Stitch_Points, adding a connecting run along loop 0 from
        /// the previous point to the first point of a block or group. The previous point is the
        /// last stitch so far, or BeginP when nothing has been stitched.
        /// </summary>
        private void CollectAllBlocksStitchPoints()
        {
            try
            {
                PointF PreP;
                if (Stitch_Points.Count > 0)
                    PreP = Stitch_Points[Stitch_Points.Count - 1];
                else
                    PreP = BeginP;

                List<PointF> StitchPList, tmpList;
                int Bi = 0;
                // With one block, the connection uses OutlineRunningShortCut. It is skipped when
                // the previous point is empty or the block already starts there.
                if (Underlay_ChildBlocks.Blocks.Count == 1)
                {
                    // StitchPList is copied before the connection is prepended to the block, so
                    // the output gets the connection once, followed by the block's own points.
                    StitchPList = new List<PointF>(Underlay_ChildBlocks.Blocks[0].Stitch_Points);
                    //Use new node to be next start point.
                    if (StitchPList != null && StitchPList.Count > 0 &&
                        !PreP.IsEmpty && !clsFunction.IsTheSamePoint(StitchPList[0], PreP))
                    {
                        childblock childb = Underlay_ChildBlocks.Blocks[0];
                        tmpList = clsFunction.OutlineRunningShortCut(PreP, StitchPList[0], clsFunction.RunningStep, CPs[0]);
                        childb.Stitch_Points = clsFunction.PointsAppend(tmpList, childb.Stitch_Points);
                        // The changed block is stored back into the list, so the stored block also
                        // carries the connecting run.
                        Underlay_ChildBlocks.Blocks[0] = childb;
                        Stitch_Points = clsFunction.PointsAppend(Stitch_Points, tmpList);
                    }
                    Stitch_Points = clsFunction.PointsAppend(Stitch_Points, StitchPList);
                }
                else
                {
                    // With several blocks, Stitch_Schedule is followed. Each group is visited in
                    // reverse order, and only its first visited block is connected to the point
                    // where the previous group ended.
                    for (int i = 0; i < Underlay_ChildBlocks.Stitch_Schedule.Count; i++)
                    {
                        if (Stitch_Points.Count > 0)
                            PreP = Stitch_Points[Stitch_Points.Count - 1];
                        else
                            PreP = BeginP;

                        for (int j = Underlay_ChildBlocks.Stitch_Schedule[i].Count - 1; j >= 0; j--)
                        {
                            Bi = Underlay_ChildBlocks.Stitch_Schedule[i][j];
                            childblock cb = Underlay_ChildBlocks.Blocks[Bi];
                            StitchPList = new List<PointF>(Underlay_ChildBlocks.Blocks[Bi].Move_Points);//for move point
                            if (StitchPList != null && StitchPList.Count > 0)
                            {
                                //the previous block with back move lenth bigger than 1 step
                                if (j == Underlay_ChildBlocks.Stitch_Schedule[i].Count - 1 && PreP != PointF.Empty)
                                {
                                    // The connection leads to the first move point, and PreP is
                                    // then emptied so the same block's stitch points are not
                                    // connected a second time. When a block has no move points,
                                    // PreP stays set and the connection leads to its first stitch
                                    // point instead.
                                    tmpList = clsFunction.OutlineRunning(PreP, StitchPList[0], clsFunction.RunningStep, CPs[0]);
                                    cb.Move_Points = clsFunction.PointsAppend(tmpList, cb.Move_Points);
                                    Stitch_Points = clsFunction.PointsAppend(Stitch_Points, tmpList);
                                    PreP = PointF.Empty;
                                }
                                Stitch_Points = clsFunction.PointsAppend(Stitch_Points, StitchPList);
                            }
                            StitchPList = new List<PointF>(Underlay_ChildBlocks.Blocks[Bi].Stitch_Points);
                            if (StitchPList != null && StitchPList.Count > 0)
                            {
                                //the previous block with back move lenth bigger than 1 step
                                if (j == Underlay_ChildBlocks.Stitch_Schedule[i].Count - 1 && PreP != PointF.Empty)
                                {
                                    tmpList = clsFunction.OutlineRunning(PreP, StitchPList[0], clsFunction.RunningStep, CPs[0]);
                                    cb.Stitch_Points = clsFunction.PointsAppend(tmpList, cb.Stitch_Points);
                                    Stitch_Points = clsFunction.PointsAppend(Stitch_Points, tmpList);
                                }
                                Stitch_Points = clsFunction.PointsAppend(Stitch_Points, StitchPList);
                            }
                            // The block, with any prepended connection, is written back to the
                            // list.
                            Underlay_ChildBlocks.Blocks[Bi] = cb;
                        }
                    }
                }
            }
            catch
            { }
        }
        /// <summary>
        /// Splits the region into blocks using lines at the underlay slope. It finds intersection
        /// points for every loop, builds lines from them and rearranges the lines using the
        /// perpendicular slope. It then sorts the edge-cut points and builds the child blocks.
        /// Exceptions are rethrown with the method name prefixed.
        /// </summary>
        private void GenUnderlayBlockUnit()
        {
            try
            {
                double PenLineSlope = Underlay_S;
                // With S equal to 0, the double division gives an infinite slope rather than
                // throwing.
                double BackPenLineslope = -1 * (1 / PenLineSlope);//如果為水平線的情況, slope = ∞
                //==================================暴力法尋找(切線上的)貫穿點============================================
                int i = 0;
                // One list per loop, in CPs order; both callers clear the lists first, so list
                // index equals loop index.
                for (; i < CPs.Count; i++)
                {
                    Underlay_TAN_points.Add(new List<TAN_point>(GenTANPoints(PenLineSlope, i)));
                }
                i = 0;
                // Lines are built in a second pass once every loop has its points; each call gets
                // the whole list by ref.
                for (; i < CPs.Count; i++)
                    GenTANLines(PenLineSlope, i, ref Underlay_TAN_points);
                TANLinesRearrange(PenLineSlope, BackPenLineslope, ref Underlay_TAN_points);

                //找到外框每一塊的邊界點
                if (Underlay_TAN_points.Count > 0)
                {
                    funSortEdgeCutPoints(Underlay_TAN_points, ref Underlay_Edge_Cut_points);
                    GenBlockObjects(PenLineSlope, BackPenLineslope, Underlay_Edge_Cut_points, Underlay_TAN_points, ref Underlay_ChildBlocks);
                }
                else
                {
                    childblock b = new childblock(1);
                    //just add a null childblock to aviod exception
                    List<childblock> l = new List<childblock>(1);
                    l.Add(b);
                    Underlay_ChildBlocks.Add(l);
                    return;
                }
            }
            catch (Exception e)
            {
                throw new Exception("GenUnderlayBlockUnit:" + e.Message);
            }
        }
        /// <summary>
        /// Rebuilds the blocks, derives the crossing lines to the holes from them, and stitches the
        /// outline starting at BeginKnot. The blocks built here serve only as input to
        /// GetIntoHolePath.
        /// </summary>
        private void GenUnderlayOutlineStitch(NodeInBC BeginKnot)
        {
            try
            {
                ClearStitchRelateVariable();
                GenUnderlayBlockUnit();
                List<List<block_TANLines>> IntoHoleLine = GetIntoHolePath();
                GenUnderlayOutlineStitchSteps(BeginKnot, IntoHoleLine);

            }
            catch (Exception e)
            {
                throw new Exception("GenUnderlayOutlineUnit:" + e.Message);
            }
        }
        /// <summary>
        /// For each group of crossing lines: runs along loop 0 to the group's entry knot, crosses
        /// into the holes, goes around them, crosses back, then makes the entry knot the new start
        /// on loop 0. A final run on loop 0 continues from the last entry knot. Each NodeInBC
        /// carries loop index, segment index, parameter and point, which funRunningPath receives as
        /// start or end positions.
        /// </summary>
        private void GenUnderlayOutlineStitchSteps(NodeInBC BeginKnot, List<List<block_TANLines>> IntoHoleLine)
        {
            try
            {
                NodeInBC F1 = new NodeInBC(BeginKnot.CPs_Idx, BeginKnot.CP_Idx, BeginKnot.CP_t, BeginKnot.P);
                List<PointF> tempN = new List<PointF>();
                // When no hole can be reached, the outline is a single run around loop 0.
                if (IntoHoleLine.Count == 0)
                {
                    //---Default 1 loop Outline
                    tempN = clsFunction.funRunningPath(clsFunction.RunningStep, CPs[0].ToArray(), F1);
                    Stitch_Points = clsFunction.PointsAppend(Stitch_Points, tempN);
                }
                else
                {
                    for (int i = 0; i < IntoHoleLine.Count; i++)
                    {
                        // One crossing: run loop 0 from F1 to the entry knot, step straight to the
                        // hole, run the hole loop from there, step straight back, and make the
                        // entry knot the new F1. For example, if F1 is at the start and the hole
                        // is reached at TANL1, loop 0 is stitched up to TANL1 now and onward from
                        // TANL1 in a later step.
                        if (IntoHoleLine[i].Count == 1)//enter a hole 
                        {
                            block_TANLines B = IntoHoleLine[i][0];
                            NodeInBC TANL1 = new NodeInBC(B.CPs_Idx[0], B.CP_Idx[0], B.CP_t[0], B.knots[0]);
                            NodeInBC TANL2 = new NodeInBC(B.CPs_Idx[1], B.CP_Idx[1], B.CP_t[1], B.knots[1]);
                            tempN = clsFunction.funRunningPath(clsFunction.RunningStep, CPs[0].ToArray(), F1, TANL1);
                            Stitch_Points = clsFunction.PointsAppend(Stitch_Points, tempN);

                            PointF[] TANP = { TANL1.P, TANL2.P };
                            // Crossings are straight runs stepped at Underlay_L, whereas runs
                            // along the loops use clsFunction.RunningStep.
                            tempN = clsFunction.funRunningPathForLine(Convert.ToSingle(Underlay_L), TANP, false, false);
                            Stitch_Points = clsFunction.PointsAppend(Stitch_Points, tempN);

                            // The hole run follows the loop named by the line's end index,
                            // starting at the crossing knot.
                            tempN = clsFunction.funRunningPath(clsFunction.RunningStep, CPs[B.CPs_Idx[1]].ToArray(), TANL2);
                            Stitch_Points = clsFunction.PointsAppend(Stitch_Points, tempN);

                            PointF[] TANP2 = { TANL2.P, TANL1.P };
                            tempN = clsFunction.funRunningPathForLine(Convert.ToSingle(Underlay_L), TANP2, false, false);
                            Stitch_Points = clsFunction.PointsAppend(Stitch_Points, tempN);

                            F1 = TANL1;
                        }
                        else if (IntoHoleLine[i].Count > 1)//enter a hole and into a hole 
                        {
                            for (int j = 0; j < IntoHoleLine[i].Count; j++)
                            {
                                block_TANLines B = IntoHoleLine[i][j];
                                NodeInBC TANL1 = new NodeInBC(B.CPs_Idx[0], B.CP_Idx[0], B.CP_t[0], B.knots[0]);
                                NodeInBC TANL2 = new NodeInBC(B.CPs_Idx[1], B.CP_Idx[1], B.CP_t[1], B.knots[1]);
                                if (j == 0)
                                {
                                    tempN = clsFunction.funRunningPath(clsFunction.RunningStep, CPs[0].ToArray(), F1, TANL1);
                                    Stitch_Points = clsFunction.PointsAppend(Stitch_Points, tempN);//背線
                                }
                                PointF[] TANP = { TANL1.P, TANL2.P };
                                tempN = clsFunction.funRunningPathForLine(Convert.ToSingle(Underlay_L), TANP, false, false);
                                Stitch_Points = clsFunction.PointsAppend(Stitch_Points, tempN);//來回線

                                if (j == IntoHoleLine[i].Count - 1)
                                {
                                    tempN = clsFunction.funRunningPath(clsFunction.RunningStep, CPs[B.CPs_Idx[1]].ToArray(), TANL2);
                                    Stitch_Points = clsFunction.PointsAppend(Stitch_Points, tempN);
                                }
                                else
                                {
                                    B = IntoHoleLine[i][j + 1];
                                    NodeInBC TANL3 = new NodeInBC(B.CPs_Idx[0], B.CP_Idx[0], B.CP_t[0], B.knots[0]);
                                    // Between crossings, the run follows the loop of the next
                                    // line's first knot, from this line's end knot to the next
                                    // line's start knot.
                                    tempN = clsFunction.funRunningPath(clsFunction.RunningStep, CPs[B.CPs_Idx[0]].ToArray(), TANL2, TANL3);
                                    Stitch_Points = clsFunction.PointsAppend(Stitch_Points, tempN);//前進線
                                }
                            }
                            // The return pass crosses the lines in reverse order, end to start.
                            // Between crossings it runs along the loop where the previous line
                            // ends, from the current line's start to that end knot.
                            for (int j = IntoHoleLine[i].Count - 1; j >= 0; j--)
                            {
                                block_TANLines B = IntoHoleLine[i][j];   //底線

                                NodeInBC TANL1 = new NodeInBC(B.CPs_Idx[0], B.CP_Idx[0], B.CP_t[0], B.knots[0]);
                                NodeInBC TANL2 = new NodeInBC(B.CPs_Idx[1], B.CP_Idx[1], B.CP_t[1], B.knots[1]);

                                PointF[] TANP = { TANL2.P, TANL1.P };
                                tempN = clsFunction.funRunningPathForLine(Convert.ToSingle(Underlay_L), TANP, false, false);
                                Stitch_Points = clsFunction.PointsAppend(Stitch_Points, tempN);//來回線
                                if (j > 0)
                                {
                                    B = IntoHoleLine[i][j - 1];
                                    F1 = new NodeInBC(B.CPs_Idx[1], B.CP_Idx[1], B.CP_t[1], B.knots[1]);
                                    // F1 is reused here as the run's target; after the loop it is
                                    // reset to the group's entry knot.
                                    tempN = clsFunction.funRunningPath(clsFunction.RunningStep, CPs[B.CPs_Idx[1]].ToArray(), TANL1, F1);
                                    Stitch_Points = clsFunction.PointsAppend(Stitch_Points, tempN);//前進線
                                }
                            }
                            // Loop 0 resumes from the chain's entry knot, the start of its first
                            // line.
                            F1 = new NodeInBC(IntoHoleLine[i][0].CPs_Idx[0], IntoHoleLine[i][0].CP_Idx[0], IntoHoleLine[i][0].CP_t[0], IntoHoleLine[i][0].knots[0]);
                        }
                    }
                    // Final run on loop 0, continuing from the last entry knot.
                    tempN = clsFunction.funRunningPath(clsFunction.RunningStep, CPs[0].ToArray(), F1);
                    Stitch_Points = clsFunction.PointsAppend(Stitch_Points, tempN);
                }
            }
            catch(Exception e)
            {
                throw new Exception("GenUnderlayOutlineUnit:" + e.Message);
            }
        }
        /// <summary>
        /// Finds, for each hole loop (index 1 and up), a pair of adjacent knots in some block's
        /// chain linking it to loop 0, or else to a hole that already has such a link. The result
        /// holds one group per hole that touches loop 0: the direct line first, then lines to holes
        /// reached only through it. Each line is oriented from the side already reached toward the
        /// new hole.
        /// </summary>
        private List<List<block_TANLines>> GetIntoHolePath()
        {
            List<List<block_TANLines>> IntoHoleLine = new List<List<block_TANLines>>();
            // With only the outer loop, or with no blocks, there is nothing to cross to, and the
            // list is empty.
            if (CPs.Count == 1 || !(Underlay_ChildBlocks.Blocks.Count > 0)) return IntoHoleLine;
            try
            {
                //尋找每一個column裡面以彼此為起終點的block
                int i = 1;
                // IntoHoleLine[h - 1] belongs to loop h.
                for (; i < CPs.Count; i++)
                {
                    List<block_TANLines> B = new List<block_TANLines>();
                    IntoHoleLine.Add(B);
                }
                int CPidx = 1;
                // First pass: for each hole, the first block in block order that has two adjacent
                // knots, one on loop 0 and one on the hole, supplies that hole's line.
                do
                {
                    i = 0;
                    for (; i < Underlay_ChildBlocks.Blocks.Count; i++)
                    {
                        childblock CB = Underlay_ChildBlocks.Blocks[i];
                        int knotCount = CB.Block_TANLines.knots.Count;
                        int j = 1;
                        for (; j < knotCount; j++)
                        {
                            if ((CB.Block_TANLines.CPs_Idx[j - 1] == 0 && CB.Block_TANLines.CPs_Idx[j] == CPidx) ||
                                (CB.Block_TANLines.CPs_Idx[j - 1] == CPidx && CB.Block_TANLines.CPs_Idx[j] == 0))
                            {
                                // Copies the four parallel values of both knots, swapping the
                                // knots when needed so the first one lies on loop 0.
                                block_TANLines B = new block_TANLines(true);
                                if (CB.Block_TANLines.CPs_Idx[j - 1] == 0)
                                {
                                    B.CPs_Idx.Add(CB.Block_TANLines.CPs_Idx[j - 1]);
                                    B.CPs_Idx.Add(CB.Block_TANLines.CPs_Idx[j]);
                                    B.CP_Idx.Add(CB.Block_TANLines.CP_Idx[j - 1]);
                                    B.CP_Idx.Add(CB.Block_TANLines.CP_Idx[j]);
                                    B.CP_t.Add(CB.Block_TANLines.CP_t[j - 1]);
                                    B.CP_t.Add(CB.Block_TANLines.CP_t[j]);
                                    B.knots.Add(CB.Block_TANLines.knots[j - 1]);
                                    B.knots.Add(CB.Block_TANLines.knots[j]);
                                }
                                else
                                {
                                    B.CPs_Idx.Add(CB.Block_TANLines.CPs_Idx[j]);
                                    B.CPs_Idx.Add(CB.Block_TANLines.CPs_Idx[j - 1]);
                                    B.CP_Idx.Add(CB.Block_TANLines.CP_Idx[j]);
                                    B.CP_Idx.Add(CB.Block_TANLines.CP_Idx[j - 1]);
                                    B.CP_t.Add(CB.Block_TANLines.CP_t[j]);
                                    B.CP_t.Add(CB.Block_TANLines.CP_t[j - 1]);
                                    B.knots.Add(CB.Block_TANLines.knots[j]);
                                    B.knots.Add(CB.Block_TANLines.knots[j - 1]);
                                }
                                IntoHoleLine[CPidx - 1].Add(new block_TANLines(B));
                                // Only the first matching pair in a block is taken, and the block
                                // scan for this hole stops once it has a line.
                                break;
                            }
                        }
                        if (IntoHoleLine[CPidx - 1].Count > 0)
                        {
                            break;
                        }
                    }
                    CPidx++;
                } while (CPidx < CPs.Count);

                //尋找每一個column中貫穿兩個block 的 線貫穿兩個block的block
                CPidx = 1;
                // Second pass, for holes still without a line: adjacent knots joining this hole to
                // a hole whose list is non-empty form a line added to that other hole's list. This
                // hole's own list stays empty, so a hole touching only such a hole is not reached.
                // With holes 1, 2 and 3, where 1 touches loop 0, 2 touches 1, and 3 touches only
                // 2, the result is the single group [0 to 1, 1 to 2].
                do
                {
                    if (IntoHoleLine[CPidx - 1].Count > 0)
                    { CPidx++; continue; }
                    bool findit = false;
                    i = 0;
                    for (; i < Underlay_ChildBlocks.Blocks.Count; i++)
                    {
                        childblock CB = Underlay_ChildBlocks.Blocks[i];
                        if (!CB.Block_TANLines.CPs_Idx.Contains(CPidx)) continue;
                        int knotCount = CB.Block_TANLines.knots.Count;
                        int j = 1;
                        for (; j < knotCount; j++)
                        {
                            int otheridx = -1;
                            if (CB.Block_TANLines.CPs_Idx[j - 1] == CPidx)
                                otheridx = CB.Block_TANLines.CPs_Idx[j];
                            else if (CB.Block_TANLines.CPs_Idx[j] == CPidx)
                                otheridx = CB.Block_TANLines.CPs_Idx[j - 1];

                            if (otheridx != -1 && otheridx != 0 && IntoHoleLine[otheridx - 1].Count > 0)
                            {
                                block_TANLines B = new block_TANLines(true);
                                if (CB.Block_TANLines.CPs_Idx[j - 1] == otheridx)
                                {
                                    B.CPs_Idx.Add(CB.Block_TANLines.CPs_Idx[j - 1]);
                                    B.CPs_Idx.Add(CB.Block_TANLines.CPs_Idx[j]);
                                    B.CP_Idx.Add(CB.Block_TANLines.CP_Idx[j - 1]);
                                    B.CP_Idx.Add(CB.Block_TANLines.CP_Idx[j]);
                                    B.CP_t.Add(CB.Block_TANLines.CP_t[j - 1]);
                                    B.CP_t.Add(CB.Block_TANLines.CP_t[j]);
                                    B.knots.Add(CB.Block_TANLines.knots[j - 1]);
                                    B.knots.Add(CB.Block_TANLines.knots[j]);
                                }
                                else
                                {
                                    B.CPs_Idx.Add(CB.Block_TANLines.CPs_Idx[j]);
                                    B.CPs_Idx.Add(CB.Block_TANLines.CPs_Idx[j - 1]);
                                    B.CP_Idx.Add(CB.Block_TANLines.CP_Idx[j]);
                                    B.CP_Idx.Add(CB.Block_TANLines.CP_Idx[j - 1]);
                                    B.CP_t.Add(CB.Block_TANLines.CP_t[j]);
                                    B.CP_t.Add(CB.Block_TANLines.CP_t[j - 1]);
                                    B.knots.Add(CB.Block_TANLines.knots[j]);
                                    B.knots.Add(CB.Block_TANLines.knots[j - 1]);
                                }
                                IntoHoleLine[otheridx - 1].Add(new block_TANLines(B));
                                findit = true;
                                break;
                            }

                        }
                        if (findit)
                        {
                            break;
                        }

                    }
                    CPidx++;
                } while (CPidx < CPs.Count);

                // Empty groups are dropped, so after this step a list position no longer matches a
                // hole index.
                for (i = IntoHoleLine.Count - 1; i >= 0; i--)
                {
                    if (IntoHoleLine[i].Count <= 0) IntoHoleLine.RemoveAt(i);
                }
                return IntoHoleLine;
            }
            catch(Exception e)
            {
                throw new Exception("GetIntoHolePath:" + e.Message);
            }
        }
    }
}
