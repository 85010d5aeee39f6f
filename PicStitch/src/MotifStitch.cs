/*
 * Generates motif fill stitches for a region bounded by closed cubic Bezier outlines, with the
 * outer outline in CPs[0] and holes after it. GenStitches clears earlier results and runs a fixed
 * pipeline: two families of parallel lines are swept across the outline, their crossings become
 * motif centres in the CrossPoints grid, each rotated motif copy is clipped against the fill
 * region, the usable copies of each grid row are joined into sections, and the sections are walked
 * into continuous runs that end up in Stitch_Points. The stages share state only through instance
 * fields such as CrossLine1, CrossPoints, CrossLine and Sorted_Knots, so each stage expects the
 * fields left by the one before it. Cut points keep their outline index, segment index and curve
 * parameter, and this is what lets separate pieces be linked by running stitches along the border.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using CommonLib;
using System.Linq;

namespace PicStitch
{

    /// <summary>
    /// 填繡
    /// </summary>
    public class MotifStitch : BlockStitch
    {

        #region "宣告變數"
        /// <summary>
        /// One sweep line stored as four parallel lists: entry k of cut_knots, CPs_Idx, CP_Idx and
        /// CP_t together describe one cut knot, giving its point, the outline it lies on, the
        /// segment on that outline and the curve parameter there. Every method that adds a knot
        /// adds to all four lists, so they keep the same length. Before clipping, a line holds all
        /// its sorted crossings. After CrossLineRearrange it holds start/end pairs, or a single
        /// knot with CPs_Idx -1 when the sweep position missed the outline.
        /// </summary>
        public struct line:IDisposable//CrossLine中包含CPs的序號(CPs的內部分割)
        {
            //記錄cut_knot位於CP的位置
            internal List<PointF> cut_knots;
            /// <summary>
            /// Index into CPs of the outline the knot lies on. funCreateLines writes 0 for the
            /// outer outline and i for inner outline i, and -1 marks a knot that lies on no
            /// outline.
            /// </summary>
            internal List<int> CPs_Idx;
            /// <summary>
            /// Index of the first control point of the cubic segment that holds the knot. Segments
            /// share end points, so segment starts are 0, 3, 6 and so on. funCreateLines gets this
            /// value by subtracting 3 from its cursor after reading four points.
            /// </summary>
            internal List<int> CP_Idx;
            /// <summary>
            /// Curve parameter of the knot on its segment, as returned by CubicEquationSolver.
            /// Together with CP_Idx it places the knot along the outline, and GetDrawPosition turns
            /// the pair into a sort key.
            /// </summary>
            internal List<float> CP_t;

            /// <summary>
            /// The flag is not read. Calling this constructor is what allocates the four lists; a
            /// default line value leaves them null, and a later Add on it would throw.
            /// </summary>
            internal line(bool blnInit)
            {
                cut_knots = new List<PointF>();
                CPs_Idx = new List<int>();
                CP_Idx = new List<int>();
                CP_t = new List<float>();
            }

            /// <summary>
            /// Builds a line with new lists that hold the same entries, so adding to or clearing
            /// the copy leaves Cross_L untouched. PointF is a value type, so the points themselves
            /// are copied as well.
            /// </summary>
            internal line(line Cross_L)
            {
                cut_knots= new List<PointF>(Cross_L.cut_knots);
                CPs_Idx=new List<int>(Cross_L.CPs_Idx);
                CP_Idx=new List<int>(Cross_L.CP_Idx);
                CP_t=new List<float>(Cross_L.CP_t);
            }
            /// <summary>
            /// Makes a line with exactly one knot. CrossLineRearrange calls it with -1 for all
            /// three indices to turn a line with no kept stretch into the placeholder form, which
            /// CreateMotifLine and later stages recognise by a knot count of one.
            /// </summary>
            internal line(int cpsidx,int cpidx,float t,PointF P)
            {
                cut_knots= new List<PointF>(); 
                CPs_Idx=new List<int>();
                CP_Idx=new List<int>();
                CP_t=new List<float>();

                cut_knots.Add(new PointF(P.X, P.Y));
                CPs_Idx.Add(cpsidx);
                CP_Idx.Add(cpidx);
                CP_t.Add(t);
            }

            /// <summary>
            /// Empties the lists instead of releasing anything. Because line is a struct that holds
            /// list references, every copy made by plain assignment shares those lists, so clearing
            /// through one copy empties what all the copies see.
            /// </summary>
            public void Dispose()
            {
                cut_knots.Clear();
                CPs_Idx.Clear();
                CP_Idx.Clear();
                CP_t.Clear();
            }
        }
        /// <summary>
        /// One node of the motif grid, where row i of the first line set meets column ii of the
        /// second. P is the centre where the motif is placed, Path is the placed motif and later
        /// its clipped version, and KnotS and KnotE are the outline positions where that path
        /// starts and ends. Nodes live in the CrossPoints array, so changing one means copying it
        /// out, editing the copy and writing it back.
        /// </summary>
        public struct crosspoint:IDisposable//CrossLine 和CrossLine的交點
        {
            //state: 
            //-1不相交
            //0部分在輪廓內
            //1相交可行刺繡點
            internal PointF P;
            /// <summary>
            /// funCutMotifPath_New sets this from the motif's bounding box and can later lower 0 to
            /// -1. GenCrossLineMotifPath joins only nodes whose state is 0 or 1.
            /// </summary>
            internal int state;
            /// <summary>
            /// Knot indices into this row's entry of CrossLine1 that the node is tied to.
            /// funGetNearestOutline maps them through CPs_Idx to outline indices, and an empty list
            /// makes it fall back to outline 0.
            /// </summary>
            internal List<int> line1_pidx;
            internal List<int> line2_pidx;
            //在記錄刺繡順序時會加上true
            internal bool Pass;
            /// <summary>
            /// Motif stitch points of this node. GenCrossPointMotifPath fills it with the rotated
            /// template placed around P, and funCutMotifPath_New replaces it with the clipped run
            /// for partial nodes.
            /// </summary>
            internal List<PointF> Path;
            /// <summary>
            /// Where Path begins on an outline. A CPs_Idx below 0 means the start is not on any
            /// outline, and later stages then either relocate it or fall back to a section knot.
            /// </summary>
            internal NodeInBC KnotS;
            /// <summary>
            /// Where Path ends on an outline, with the same meaning for a negative CPs_Idx.
            /// GenCrossLineMotifPath links the end of one node to the start of the next when both
            /// share an outline.
            /// </summary>
            internal NodeInBC KnotE;
            /// <summary>
            /// The flag is not read. state starts at -1, so a node counts as unusable until a later
            /// stage classifies it, and both knots start as default NodeInBC values.
            /// </summary>
            internal crosspoint(bool blnInit)
            {
                line1_pidx = new List<int>();
                line2_pidx = new List<int>();
                P = new PointF();
                state = -1;
                Pass = false;
                Path = new List<PointF>();
                KnotS = new NodeInBC();
                KnotE = new NodeInBC();
            }
            /// <summary>
            /// Copies the lists into new ones and passes both knots through the NodeInBC copy
            /// constructor, so changing the copy's lists does not change cp. GenCrossLineMotifPath
            /// uses this to hold the previous node while it reads the next one.
            /// </summary>
            internal crosspoint(crosspoint cp)
            {
                line1_pidx = new List<int>(cp.line1_pidx);
                line2_pidx = new List<int>(cp.line2_pidx);
                P = new PointF(cp.P.X,cp.P.Y);
                state = cp.state;
                Pass = cp.Pass;
                Path = new List<PointF>(cp.Path);
                KnotS = new NodeInBC(cp.KnotS);
                KnotE = new NodeInBC(cp.KnotE);
            }

            /// <summary>
            /// Clears the three lists only. P, state, Pass and the two knots keep their values, and
            /// copies that share these lists see them emptied as well.
            /// </summary>
            public void Dispose()
            {
                line1_pidx.Clear();
                line2_pidx.Clear();
                Path.Clear();
            }
        }
        /// <summary>
        /// One grid row after clipping. msline holds its sections, and online_pidx, Path and Pass
        /// run parallel to it, giving for each section the grid columns on it, its stitch path and
        /// whether the walk in GoMotifStitch has used it. Every insert or removal has to touch all
        /// four lists at the same index, as CrossPointsValidation2 and GenCrossLineMotifPath do.
        /// </summary>
        public struct ms_line : IDisposable//一條CrossLine分成多個線段
        {
            /// <summary>
            /// Sections of the row. Each is a line with a start knot and an end knot, or with one
            /// knot for a row that missed the outline.
            /// </summary>
            internal List<line> msline;
            internal List<List<int>> online_pidx;//線段上的存在點idx
            internal List<List<PointF>> Path;//每一線段上的所有填繡
            /// <summary>
            /// funMotifStitchMain sets an entry to true when it walks the section. GoMotifStitch
            /// repeats its loop while some entry is false and the matching Path has points.
            /// </summary>
            internal List<bool> Pass;
            /// <summary>
            /// The flag is not read; this constructor only allocates the four empty lists.
            /// </summary>
            internal ms_line(bool blnInit)
            {
                msline = new List<line>();
                online_pidx = new List<List<int>>();
                Path = new List<List<PointF>>();
                Pass = new List<bool>();
            }
            /// <summary>
            /// Disposes each section and clears each inner list before it clears the outer lists,
            /// so copies of this struct that share the inner lists also see them emptied.
            /// </summary>
            public void Dispose()
            {
                for (int m = msline.Count - 1; m >= 0; m--) msline[m].Dispose();
                msline.Clear();
                for (int m = online_pidx.Count - 1; m >= 0; m--) online_pidx[m].Clear();
                online_pidx.Clear();
                for (int m = Path.Count - 1; m >= 0; m--) Path[m].Clear();
                Path.Clear();
                Pass.Clear();
            }
        }
        /// <summary>
        /// Parallel lists that describe the section ends lying on one outline. For entry k, lineidx
        /// is the row in CrossLine, line_sectionidx is the section in that row, knottype is 1 for
        /// the section's first knot or 2 for its last, and pos is the GetDrawPosition key used to
        /// order the ends along the outline.
        /// </summary>
        internal struct relpeakline : IDisposable//CP上的線段端點(線號+區段號+端點類型+位置)
        {//the related Outline knots and relative position 
            internal List<int> lineidx;
            internal List<int> line_sectionidx;
            internal List<int> knottype;
            internal List<float> pos;

            internal relpeakline(bool blnInit)
            {
                lineidx = new List<int>();
                line_sectionidx = new List<int>();
                knottype = new List<int>();
                pos = new List<float>();
            }
            public void Dispose()
            {
                lineidx.Clear();
                line_sectionidx.Clear();
                knottype.Clear();
                pos.Clear();
            }
        }
        /// <summary>
        /// The motif-clip counterpart of relpeakline. For entry k, idx1 and idx2 are the row and
        /// column in CrossPoints, knottype is 1 when Node is that node's KnotS and 2 when it is its
        /// KnotE, and Node holds a copy of the knot. funSortOutlineMotifKnots keeps one of these
        /// per outline, ordered by Node.POS.
        /// </summary>
        internal struct MotifKnots : IDisposable
        {
            internal List<int> idx1;
            internal List<int> idx2;
            internal List<int> knottype;
            internal List<NodeInBC> Node;
            internal MotifKnots(bool blnInit)
            {
                idx1 = new List<int>();
                idx2 = new List<int>();
                knottype = new List<int>();
                Node = new List<NodeInBC>();
            }
            public void Dispose()
            {
                idx1.Clear();
                idx2.Clear();
                knottype.Clear();
                Node.Clear();
            }
        }


        /// <summary>
        /// A row and column reference into CrossPoints.
        /// </summary>
        public struct crossstitchpoint//填繡段繡的交點
        {
            internal int idx1;
            internal int idx2;
            /// <summary>
            /// The flag is not read. Both indices start at -1, which refers to no grid node.
            /// </summary>
            internal crossstitchpoint(bool blnInit)
            {
                idx1 = -1;  
                idx2 = -1;
            }
            internal crossstitchpoint(int x,int y)
            {
                idx1 = x;
                idx2 = y;
            }
        }
        /// <summary>
        /// One walked section, recorded by funMotifStitchMain in the order the walk reached it.
        /// funStitchPath_MotifStitchGetFirstP reads the last entry to continue from that section's
        /// far end.
        /// </summary>
        public struct crossstitchline//填繡的整條線段
        {
            internal int CPsIdx;//對應CP的ID
            internal int lineidx;//線段ID
            internal int sectionidx;//區段ID
            /// <summary>
            /// Walking direction: 1 when the section was walked from its first knot to its second,
            /// -1 when it was walked from the second knot to the first.
            /// </summary>
            internal int sorttype;

            internal crossstitchline(int cpsidx,int lidx,int sidx,int stype)
            {
                CPsIdx = cpsidx;
                lineidx = lidx;
                sectionidx = sidx;
                sorttype = stype;
            }
        }
        #endregion

        #region  "宣告局部變數"

        /// <summary>
        /// Slope of the first grid direction: 0 when horizontal, positive infinity when vertical,
        /// and otherwise the slope rounded to three decimals. It is passed to the line sweep, the
        /// grid intersection and the clipping stages.
        /// </summary>
        internal double Motif_S;
        /// <summary>
        /// Grid of motif centres sized [CrossLine1.Count, CrossLine2.Count]. GenCrossPoints
        /// rebuilds it on each run that has both line sets, and it is null before the first such
        /// run.
        /// </summary>
        public MotifStitch.crosspoint[,] CrossPoints;

        /// <summary>
        /// H_Spacing in millimetres. The field itself stays in pixels, and ConvertToMM or
        /// ConvertToPixel runs on every get or set. The value is the extra gap between motif
        /// columns that is added to the motif width n_w.
        /// </summary>
        public double MotifHDistance {
            get {
                return clsFunction.ConvertToMM(H_Spacing);
            }
            set
            {  
                H_Spacing = clsFunction.ConvertToPixel(value);
            }
        }

        /// <summary>
        /// V_Spacing in millimetres, converted on each access. It is the extra gap between motif
        /// rows that is added to the motif height n_h to give the row pitch.
        /// </summary>
        public double MotifVDistance
        {
            get
            {
                return clsFunction.ConvertToMM(V_Spacing);
            }
            set
            {
                V_Spacing = clsFunction.ConvertToPixel(value);
            }
        }

        /// <summary>
        /// SO_L in millimetres, converted on each access in the same way as the spacing properties.
        /// </summary>
        public double MotifLength
        {
            get
            {
                return clsFunction.ConvertToMM(SO_L);
            }
            set
            {
                SO_L = clsFunction.ConvertToPixel(value);
            }
        }

        /// <summary>
        /// offset in millimetres. GenMotifStitchSteps reduces the pixel value modulo the column
        /// pitch and turns a positive remainder into a lean of the second grid direction.
        /// </summary>
        public double MotifOffset
        {
            get
            {
                return clsFunction.ConvertToMM(offset);
            }
            set
            {
                offset = clsFunction.ConvertToPixel(value);
            }
        }
            
        public double w = 50;
        public double h = 50;
        /// <summary>
        /// Motif width, in the unit that ConvertToPixel converts from. Converted and added to
        /// H_Spacing it gives the column pitch; for example, a width that converts to 40 pixels
        /// plus a gap of 10 gives a pitch of 50.
        /// </summary>
        public double n_w = 50;
        /// <summary>
        /// Motif height in the same unit. Converted and added to V_Spacing it gives the row pitch.
        /// </summary>
        public double n_h = 50;
        public int Flip_H = 0;
        public int Flip_V = 0;
        public double MotifAngle = 0;//以數學公式的角度轉為system的角度
        /// <summary>
        /// The angle the caller set, and the system angle GenMotifStitchSteps wrote over it into
        /// MotifAngle. A later call that still finds the written value starts from the caller's
        /// angle again.
        /// </summary>
        double setMotifAngle, systemMotifAngle = double.NaN;
        /// <summary>
        /// Angle of the second grid direction. GenMotifStitchSteps sets it to MotifAngle plus 90,
        /// adds any lean that comes from offset, then converts it to a system angle.
        /// </summary>
        internal double MotifAngle2 = 0;//垂度
        /// <summary>
        /// Slope of the second direction, with the same 0, infinity and three-decimal rules as
        /// Motif_S.
        /// </summary>
        internal double Motif_S2 = 0;
        internal double H_Spacing = 0;//填繡向水平間距（與繡線方向垂直）
        internal double V_Spacing = 0;//填繡向垂直間距（與線段方向平行）
        /// <summary>
        /// Motif length in pixels, the backing field of MotifLength. It starts at the pixel value
        /// for 20 units.
        /// </summary>
        internal double SO_L = clsFunction.ConvertToPixel(20);
        private double SL_max = clsFunction.ConvertToPixel(120);//輪廓線的最大長
        private double SL_min = clsFunction.ConvertToPixel(3);//輪廓線的最短長
        /// <summary>
        /// Pixel shift between rows. A value of zero or a multiple of the column pitch leaves the
        /// second direction perpendicular, and negative values give no lean either, since only a
        /// positive remainder is used.
        /// </summary>
        internal double offset = 0;//對正
        /// <summary>
        /// Start point that funCreateLines found on the outer outline for the first line set, taken
        /// before the half-pitch shift. It stays empty when the pitch is not positive.
        /// </summary>
        internal PointF VirtualStartP1 = PointF.Empty;
        /// <summary>
        /// The same for the second set. CrossPointsValidation2 intersects the line of slope
        /// Motif_S2 through this point with each row to find where that row begins.
        /// </summary>
        internal PointF VirtualStartP2 = PointF.Empty;
        //填繡樣版----
        public List<PointF> MotifPath = new List<PointF>();
        /// <summary>
        /// funEvenOddMotifPath loops over this list's count but reads its points from
        /// TurnedMotifPath_Odd or TurnedMotifPath_Even, so both of those must hold at least as many
        /// points as this list.
        /// </summary>
        public List<PointF> TurnedMotifPath = new List<PointF>();
        /// <summary>
        /// Template for odd columns (a column index with remainder 1), in coordinates around the
        /// motif centre. funEvenOddMotifPath rotates each point and shifts it to the node's centre.
        /// </summary>
        public List<PointF> TurnedMotifPath_Odd = new List<PointF>();
        /// <summary>
        /// Template for even columns, including column 0.
        /// </summary>
        public List<PointF> TurnedMotifPath_Even = new List<PointF>();
        public string MotifName = "";
        public Int16 MotifType = 0;//0:box, 1:vertical, 2:horizontal
        public List<line> CrossLine1 = new List<line>();//第一條搜尋線段的所有割點
        public List<line> CrossLine2= new List<line>();//第二條搜尋線段的所有割點
        public List<ms_line> CrossLine = new List<ms_line>();//BC和CrossLine1的割點陣列
        public List<ms_line> CrossLine_Normal = new List<ms_line>();//BC和CrossLine2的割點陣列
        /// <summary>
        /// Filled by funSortOutlineKnots with one entry per outline index. GenStitches clears it
        /// before each run, so the walk sees only the knots of the current sections.
        /// </summary>
        internal List<relpeakline> Sorted_Knots=new List<relpeakline>();//由下而上排序所有knots
        internal List<MotifKnots> Sorted_MotifKnots = new List<MotifKnots>();//由下而上排序所有knots
        public List<List<crossstitchpoint>> CrossStitchPoints = new List<List<crossstitchpoint>>();//錄製中的填繡線走位紀錄
        /// <summary>
        /// Cleared by GenStitches. funMotifStitchMain appends every section it visits, including
        /// sections with an empty path.
        /// </summary>
        public List<crossstitchline> CrossStitchLines = new List<crossstitchline>();//錄製中的填繡線走位紀錄
        /// <summary>
        /// One list per continuous stretch: each run from funMotifStitchMain and each outline
        /// bridge between runs. GoMotifStitch appends them in order into Stitch_Points.
        /// </summary>
        public List<List<PointF>> local_Stitch_Points = new List<List<PointF>>();//每一個片段作為一個List<PointF>

        #endregion

        #region "公開區塊"

        public MotifStitch()
            : base()
        {
        
        }
        /// <summary>
        /// Hands the outlines, their links, their closed flags and the stitch type to BlockStitch.
        /// Nothing is computed until GenStitches runs.
        /// </summary>
        public MotifStitch(List<List<PointF>> cps, List<List<List<PointF>>> link_cps, List<bool> cps_closestate, ZH_StitchGlobal.BlockStitchOptionType stitchtype)
            : base(cps, link_cps, cps_closestate, stitchtype)
        {
             
        }

        /// <summary>
        /// Only the motif template lists are cleared here before the base class disposes its data.
        /// The grid, sections and run lists are reset by the next GenStitches instead.
        /// </summary>
        public override void Dispose()
        {
            MotifPath.Clear();
            TurnedMotifPath.Clear();
            TurnedMotifPath_Even.Clear();
            TurnedMotifPath_Odd.Clear();
            base.Dispose();
        }

        /// <summary>
        /// Clears the results of an earlier run, then runs the whole pipeline. Each line and
        /// section is disposed before its list is cleared, which also empties the inner lists of
        /// those structs. CrossPoints is not touched here because GenCrossPoints rebuilds it, and
        /// the motif templates are inputs that must survive between runs.
        /// </summary>
        public override string GenStitches()
        {
            for (int m = 0; m < CrossLine1.Count; m++) CrossLine1[m].Dispose();
            CrossLine1.Clear();
            for (int m = 0; m < CrossLine2.Count; m++) CrossLine2[m].Dispose();
            CrossLine2.Clear();
            for (int m = 0; m < CrossLine.Count; m++) CrossLine[m].Dispose();
            CrossLine.Clear();
            for (int m = local_Stitch_Points.Count - 1; m >= 0; m--) local_Stitch_Points[m].Clear();
            local_Stitch_Points.Clear();
            Sorted_Knots.Clear();
            CrossStitchLines.Clear();
            Stitch_Points.Clear();
            // An empty string means success. Failures come back as exceptions whose message starts
            // with the name of the failing stage.
            return GenMotifStitchSteps();
        }

        #endregion
    
        #region "私有區塊"

        /// <summary>
        /// Runs the whole fill pipeline in a fixed order: grid lines, grid intersections, clipping
        /// the lines to the outline, splitting into sections, placing motifs, clipping motifs,
        /// joining motifs per row, then walking all sections into one path. Each step reads the
        /// fields the previous one wrote, so the order cannot change.
        /// </summary>
        private string GenMotifStitchSteps()
        {
            try
            {
                // MotifAngle still holding the system angle of an earlier call is put back to the
                // angle the caller set, so it is converted only once.
                if (MotifAngle == systemMotifAngle)
                    MotifAngle = setMotifAngle;

                // The second grid direction starts perpendicular to the first one.
                MotifAngle2 = MotifAngle + 90;
                // Row pitch in pixels: the vertical gap plus the converted motif height. For
                // example, V_Spacing 10 and a motif height that converts to 40 give 50.
                float vspacing = Convert.ToSingle(V_Spacing + clsFunction.ConvertToPixel(n_h));
                // Column pitch in pixels: the horizontal gap plus the converted motif width.
                float hspacing = Convert.ToSingle(H_Spacing + clsFunction.ConvertToPixel(n_w));

                //處理偏移
                double dblOffset = Convert.ToSingle(offset) % hspacing;
                // A positive offset tilts the second direction away from the perpendicular by 90 -
                // atan(vspacing/offset) degrees. For example, with vspacing 30 and offset 30,
                // atan(1) is 45, so the lean is 45 degrees and MotifAngle2 becomes MotifAngle +
                // 135.
                if (dblOffset > 0)
                {
                    float temp1 = vspacing / Convert.ToSingle(dblOffset);
                    // Math.Atan returns radians. Multiplying by 180/PI gives degrees, the unit
                    // MotifAngle2 uses before conversion.
                    double temp2 = Math.Atan(temp1) * (180 / Math.PI);
                    temp2 = 90 - temp2;
                    MotifAngle2 = MotifAngle2 + temp2;
                }

                //處理角度
                double dblAngle1 = clsFunction.ConvertToSystemAngle(MotifAngle);
                double dblAngle2 = clsFunction.ConvertToSystemAngle(MotifAngle2);
                // From this point MotifAngle and MotifAngle2 hold system angles; the caller's
                // MotifAngle is kept for a later call.
                setMotifAngle = MotifAngle;
                MotifAngle = dblAngle1;
                MotifAngle2 = dblAngle2;
                systemMotifAngle = MotifAngle;

                //算斜角
                if (MotifAngle % 180 == 0)
                    Motif_S = 0;
                else if (MotifAngle % 90 == 0)
                    Motif_S = double.PositiveInfinity;
                else
                {
                    Motif_S = clsFunction.ConvertToSlope(MotifAngle);
                    // The slope is rounded to three decimals, so two nearly equal angles give the
                    // same slope and the later S == 0 and equality tests behave the same way for
                    // both.
                    Motif_S = double.Parse(Motif_S.ToString("0.000"));
                }

                // The same classification for the second direction. The % operator keeps the sign
                // of the angle, so -90 also counts as vertical and -180 as horizontal.
                if (MotifAngle2 % 180 == 0)
                    Motif_S2 = 0;
                else if (MotifAngle2 % 90 == 0)
                    Motif_S2 = double.PositiveInfinity;
                else
                {
                    Motif_S2 = clsFunction.ConvertToSlope(MotifAngle2);
                    Motif_S2 = double.Parse(Motif_S2.ToString("0.000"));
                }

                //生成outline線段集合
                GenCrossLines(Motif_S, Motif_S2);

                //生成每一單元交點
                GenCrossPoints(Motif_S, Motif_S2);

                //用輪廓割斷CrossLines
                CrossLineRearrange(Motif_S,CrossLine1);
                // Both line sets are clipped the same way, each with its own slope, before they
                // are split into sections.
                CrossLineRearrange(Motif_S2, CrossLine2);

                // Splits each clipped line into two-knot sections with empty paths and cleared
                // Pass flags. The later motif stages fill these in.
                CrossLine = CreateMotifLine(CrossLine1);
                CrossLine_Normal = CreateMotifLine(CrossLine2);

                //生成每一交點的繡
                GenCrossPointMotifPath();//MotifPath

                //切割每一填繡並分辨有效與無效片段
                funCutMotifPath_New();

                //處理每一條線上的刺繡
                GenCrossLineMotifPath();

                //處理填繡轉折
                GoMotifStitch();

                return "";
            }
            catch (Exception ex)
            {
                // The exception is wrapped with the method name as a prefix, so the caller sees
                // which pipeline stage failed. Only the message is kept; the inner stack trace is
                // lost.
                throw new Exception("GenMotifStitchSteps:" + ex.Message);
            }

        }

        /// <summary>
        /// Walks every unpassed line section into continuous stitch runs, then adds the optional
        /// border running paths from BeginP and to EndP.
        /// </summary>
        private string GoMotifStitch()
        {
            try
            {
                // Sorted_Knots has to be filled before the loop, because GetNextStepLineSection
                // looks up knots per outline in it.
                funSortOutlineKnots();

                NodeInBC previous_Node = new NodeInBC();
                // After each kept run this holds that run's end knot, and the bridge to the next
                // run starts from it. It starts as a default node, and no bridge is tried before
                // the first run.
                NodeInBC CurrentStartNode = new NodeInBC();
                // True until the first non-empty run is kept. It makes
                // funStitchPath_MotifStitchGetFirstP take the first unpassed section and stops the
                // bridge from being built.
                bool blnFirst = true;
                // Number of sections that are still unpassed and have a path. The loop ends when
                // it reaches 0.
                int norungcount = 0;
                // Repeats until no section is left that is unpassed and has a path. Every pass
                // marks at least the section it starts from, so the loop moves forward.
                do
                {
                    //找到第一個可以行刺繡的線段
                    int lineidx;
                    int line_sectionidx;
                    int sorttype;
                    // When no starting section can be found, generation stops with an exception
                    // rather than leaving the path half built.
                    if (!funStitchPath_MotifStitchGetFirstP(blnFirst, out lineidx, out line_sectionidx, out sorttype))
                        throw new Exception("無法找到填繡起始點!");

                    NodeInBC CurrentStartNode1;
                    NodeInBC CurrentEndNode1;
                    List<PointF> tempstitchpoints;
                    // Follows a chain of linked sections that starts here. An empty result means
                    // the chosen section had no path; only its Pass flag changed, and the loop
                    // goes on to look for another start.
                    tempstitchpoints = funMotifStitchMain(lineidx, line_sectionidx, sorttype, out CurrentStartNode1, out CurrentEndNode1);
                    if (tempstitchpoints.Count > 0)
                    {
                        if (!blnFirst)
                        {
                            // When the new run starts on the same outline where the previous run
                            // ended, a running stitch along that outline bridges the gap. The
                            // bridge is only kept if it adds more than its two endpoints.
                            if (CurrentStartNode.CPs_Idx == CurrentStartNode1.CPs_Idx && CurrentStartNode.CPs_Idx>=0)
                            {
                                List<PointF> tempstitchpoints1 = new List<PointF>();
                                // Builds the bridge along outline CPs[CurrentStartNode1.CPs_Idx],
                                // stepped at RunningStep, from where the previous run ended to
                                // where the new run starts.
                                tempstitchpoints1 = clsFunction.funRunningPathShortCut(clsFunction.RunningStep, CPs[CurrentStartNode1.CPs_Idx].ToArray(), CurrentStartNode, CurrentStartNode1);
                                if (tempstitchpoints1.Count>2)
                                local_Stitch_Points.Add(tempstitchpoints1);
                            }
                        }
                        local_Stitch_Points.Add(tempstitchpoints);
                        blnFirst = false;
                        //若找到繡，則填繡起始點會換
                        previous_Node = new NodeInBC( CurrentStartNode1.CPs_Idx, CurrentStartNode1.CP_Idx, CurrentStartNode1.CP_t, CurrentStartNode1.P);
                        CurrentStartNode = new NodeInBC(CurrentEndNode1.CPs_Idx, CurrentEndNode1.CP_Idx, CurrentEndNode1.CP_t, CurrentEndNode1.P);
                    }

                    // The count is reset every pass, so it reflects only the sections that are
                    // still left after this run.
                    norungcount = 0;
                    //判斷有沒有線段尚未走完
                    for (int m = 0; m < CrossLine.Count; m++)
                    {
                        for (int mm = 0; mm < CrossLine[m].Pass.Count; mm++)
                        {
                            if (!CrossLine[m].Pass[mm] && CrossLine[m].Path[mm].Count > 0) norungcount++;
                        }
                    }
                } while (norungcount > 0);


                if (local_Stitch_Points.Count > 0)
                {
                    List<PointF> running_path;

                    // Every entry in local_Stitch_Points has points at this stage. Runs were added
                    // only when non-empty and bridges only when longer than two points, so the
                    // first point of the first run exists.
                    List<PointF> tempkonts = local_Stitch_Points[0];
                    PointF p = tempkonts[0];

                    int i;
                    float ti;
                    // The lead-in is added only when BeginP differs from the first stitch.
                    if (!BeginP.IsEmpty && (p.X != BeginP.X || p.Y != BeginP.Y))
                    {

                        // The lead-in is only built when BeginP lies on the outer outline CPs[0].
                        if (clsFunction.GetLocationOnBC_Point(CPs[0], BeginP, out i, out ti))
                        {
                            // The lead-in runs along CPs[0] from BeginP to the first stitch and is
                            // placed before all the runs.
                            running_path = clsFunction.OutlineRunningShortCut(BeginP, p, clsFunction.RunningStep, CPs[0]);
                            Stitch_Points = clsFunction.PointsAppend(Stitch_Points, running_path);

                        }
                    }

                    // Runs and bridges are appended in the order they were added, so Stitch_Points
                    // follows the walking order.
                    for (int m = 0; m < local_Stitch_Points.Count; m++)
                        Stitch_Points = clsFunction.PointsAppend(Stitch_Points, local_Stitch_Points[m]);

                    //把尾巴接到終點
                    tempkonts = local_Stitch_Points[local_Stitch_Points.Count-1];
                    // The last point of the last run decides whether a lead-out to EndP is needed.
                    p = tempkonts[tempkonts.Count-1];
                    if (!EndP.IsEmpty && (p.X != EndP.X || p.Y != EndP.Y))
                    {

                        // Like the lead-in, the lead-out is only built when EndP lies on the outer
                        // outline CPs[0].
                        if (clsFunction.GetLocationOnBC_Point(CPs[0], EndP, out i, out ti))
                        {
                            running_path = clsFunction.OutlineRunningShortCut(p, EndP, clsFunction.RunningStep, CPs[0]);
                            Stitch_Points = clsFunction.PointsAppend(Stitch_Points, running_path);

                        }
                    
                    }


                }
                return "";
            }
            catch (Exception ex)
            {
                throw new Exception("GoMotifStitch:" + ex.Message);
            }

        }

        /// <summary>
        /// For each outline index i, collects the start knots (type 1) and end knots (type 2) of
        /// every section that lies on that outline, sorted by their position along the outline.
        /// Sorted_Knots[i] therefore always matches CPs[i].
        /// </summary>
        private void funSortOutlineKnots()
        {
            try
            {
                int i = 0;
                // The do/while runs at least once, so an entry for index 0 is added even when CPs
                // is empty.
                do
                {
                    // A fresh list for outline i. Sorted_Knots gets its entries in the order 0, 1,
                    // 2, so entry i matches CPs[i] only when Sorted_Knots was empty on entry, as
                    // GenStitches leaves it.
                    relpeakline Relative_Knots = new relpeakline(true);
                    int lineidx;
                    float relative_pos;
                    for (int m = 0; m < CrossLine.Count; m++)
                    {
                        for (int mm = 0; mm < CrossLine[m].msline.Count; mm++)
                        {
                            line ms_l = CrossLine[m].msline[mm];
                            // Sections normally have two knots. A placeholder has one, so its
                            // first and last knot are the same knot and both tests below look at
                            // it.
                            int ms_count = ms_l.CPs_Idx.Count;
                            // A section whose first knot has CPs_Idx -1 (a line with no
                            // intersections) never matches any outline, so it is left out of every
                            // list.
                            if (ms_l.CPs_Idx[0] == i)
                            {
                                Relative_Knots.lineidx.Add(m);
                                Relative_Knots.line_sectionidx.Add(mm);
                                Relative_Knots.knottype.Add(1);
                                Relative_Knots.pos.Add(GetDrawPosition(ms_l.CP_Idx[0], ms_l.CP_t[0]));
                            }
                            // A section with both ends on outline i is listed twice, once as type
                            // 1 and once as type 2, so the walk can reach it from either end.
                            if (ms_l.CPs_Idx[ms_count - 1] == i)
                            {
                                Relative_Knots.lineidx.Add(m);
                                Relative_Knots.line_sectionidx.Add(mm);
                                Relative_Knots.knottype.Add(2);
                                Relative_Knots.pos.Add(GetDrawPosition(ms_l.CP_Idx[ms_count - 1], ms_l.CP_t[ms_count - 1]));
                            }
                        }
                    }
                    // This is a simple exchange sort on pos. All four parallel lists are swapped
                    // together, so each index keeps describing the same knot.
                    for (int ix = 0; ix < Relative_Knots.pos.Count; ix++)
                    {

                        for (int iy = ix + 1; iy < Relative_Knots.pos.Count; iy++)
                        {
                            if (Relative_Knots.pos[ix] > Relative_Knots.pos[iy])
                            {
                                lineidx = Relative_Knots.lineidx[ix];
                                Relative_Knots.lineidx[ix] = Relative_Knots.lineidx[iy];
                                Relative_Knots.lineidx[iy] = lineidx;

                                lineidx = Relative_Knots.line_sectionidx[ix];
                                Relative_Knots.line_sectionidx[ix] = Relative_Knots.line_sectionidx[iy];
                                Relative_Knots.line_sectionidx[iy] = lineidx;

                                lineidx = Relative_Knots.knottype[ix];
                                Relative_Knots.knottype[ix] = Relative_Knots.knottype[iy];
                                Relative_Knots.knottype[iy] = lineidx;

                                relative_pos = Relative_Knots.pos[ix];
                                Relative_Knots.pos[ix] = Relative_Knots.pos[iy];
                                Relative_Knots.pos[iy] = relative_pos;
 
                            }
                        }

                    }
                    Sorted_Knots.Add(Relative_Knots);
                    i++;
                } while (i < CPs.Count);
            }
            catch (Exception ex)
            {
                throw new Exception("funSortOutlineKnots:" + ex.Message);
            }
        }

        /// <summary>
        /// The same per-outline sort as funSortOutlineKnots, but for the motif clip knots KnotS and
        /// KnotE stored in CrossPoints, ordered by NodeInBC.POS.
        /// </summary>
        private void funSortOutlineMotifKnots()
        {
            try
            {
                // The grid size is read from the array bounds, so CrossPoints must already exist.
                int rows = CrossPoints.GetUpperBound(0) + 1;
                int columns = CrossPoints.GetUpperBound(1) + 1;

                int i = 0;
                do
                {
                    MotifKnots mtfknot = new MotifKnots(true);
                    for (int m = 0; m < rows; m++)
                    {
                        for (int mm = 0; mm < columns; mm++)
                        {
                            // A node whose KnotS and KnotE both lie on outline i gives two
                            // entries, one of each type.
                            crosspoint cpoint = CrossPoints[m, mm];
                            if (cpoint.KnotS.CPs_Idx == i)
                            {
                                mtfknot.idx1.Add(m);
                                mtfknot.idx2.Add(mm);
                                mtfknot.knottype.Add(1);
                                mtfknot.Node.Add( new NodeInBC(cpoint.KnotS));
                            }
                            if (cpoint.KnotE.CPs_Idx == i)
                            {
                                mtfknot.idx1.Add(m);
                                mtfknot.idx2.Add(mm);
                                mtfknot.knottype.Add(2);
                                mtfknot.Node.Add(new NodeInBC(cpoint.KnotE));
                            }
                        }

                    }
                    // With zero or one node there is nothing to sort, but the empty or single
                    // entry is still added so the list index keeps matching the outline index.
                    if (mtfknot.Node.Count > 1)
                    {
                        for (int ix = 0; ix < mtfknot.Node.Count; ix++)
                        {

                            for (int iy = ix + 1; iy < mtfknot.Node.Count; iy++)
                            {
                                // The same exchange sort as in funSortOutlineKnots, keyed on
                                // NodeInBC.POS. The four lists are swapped together, and the knots
                                // are swapped through new NodeInBC copies.
                                if (mtfknot.Node[ix].POS > mtfknot.Node[iy].POS)
                                {
                                    int idx1 = mtfknot.idx1[ix];
                                    int idx2 = mtfknot.idx2[ix];
                                    int knottype = mtfknot.knottype[ix];
                                    NodeInBC Node = mtfknot.Node[ix];

                                    mtfknot.idx1[ix] = mtfknot.idx1[iy];
                                    mtfknot.idx2[ix] = mtfknot.idx2[iy];
                                    mtfknot.knottype[ix] = mtfknot.knottype[iy];
                                    mtfknot.Node[ix] = new NodeInBC(mtfknot.Node[iy]);

                                    mtfknot.idx1[iy] = idx1;
                                    mtfknot.idx2[iy] = idx2;
                                    mtfknot.knottype[iy] = knottype;
                                    mtfknot.Node[iy] = new NodeInBC(Node);
                                }
                            }

                        }
                    }
                    Sorted_MotifKnots.Add(mtfknot);
                    i++;
                } while (i < CPs.Count);
            }
            catch (Exception ex)
            {
                throw new Exception("funSortOutlineMotifKnots:" + ex.Message);
            }
        }

        /// <summary>
        /// Gives an ordering key along the outline as segment index plus parameter. For example,
        /// index 4 with t 0.25 gives 4.25. A t of exactly 1 adds 3 instead of 1, and a negative t
        /// is added as its absolute value.
        /// </summary>
        private float GetDrawPosition(int drawIdx, float drawT)
        {
            float relative_pos = drawIdx;
            // For example, index 4 with t 1 gives 7, which sorts after keys such as 5.9 or 6.5
            // from the following segments.
            if (drawT == 1)
                relative_pos = relative_pos + 3;
            else if (drawT >= 0)
                relative_pos = relative_pos + drawT;
            else if (drawT < 0)
                relative_pos = relative_pos + (-1 * drawT);
            return relative_pos;
        }

        /// <summary>
        /// Chooses the section where the next run starts. On the first call, or when nothing has
        /// been recorded yet, it takes the first unpassed section in grid order, going forward
        /// (sorttype 1). Otherwise it tries to continue from the far end of the last recorded
        /// section, and falls back to the first unpassed one.
        /// </summary>
        private bool funStitchPath_MotifStitchGetFirstP(bool blnInit, out int lineidx, out int line_sectionidx,out int sorttype)
        {
            // The outputs are set before the try, so every false return, including the one from
            // the catch, leaves -1, -1 and 0.
            lineidx = line_sectionidx = -1;
            sorttype = 0;
            try
            {
                // The loop runs at most twice. A failed continuation sets blnInit, and the next
                // pass takes the first-unpassed branch, which returns in every case.
                while (true)
                {
                    // Unlike the loop in GoMotifStitch, this scan does not skip sections with
                    // empty paths, so it may choose a section that produces no stitches. That
                    // section is still marked as passed.
                    if (blnInit || !(CrossStitchLines.Count > 0))
                    {
                        ms_line crs_line = new ms_line(true);
                        List<int> tempidx = new List<int>();
                        List<int> tempidx2 = new List<int>();

                        // Rows are scanned in order and sections in order within a row, so the
                        // chosen start is the unpassed section with the lowest row index, then the
                        // lowest section index.
                        for (int i = 0; i < CrossLine.Count; i++)
                        {
                            for (int ii = 0; ii < CrossLine[i].Pass.Count; ii++)
                            {
                                if (!CrossLine[i].Pass[ii])
                                {
                                    tempidx.Add(i);
                                    tempidx2.Add(ii);

                                }
                            }
                        }
                        // Returns false only when every section is already passed. GoMotifStitch
                        // then throws.
                        if (!(tempidx.Count > 0)) return false;
                        lineidx = tempidx[0];
                        line_sectionidx = tempidx2[0];
                        sorttype = 1;
                        return true;
                    }

                    if (CrossStitchLines.Count > 0)
                    {
                        // Only the most recently walked section matters here. Its CPsIdx is the
                        // value funMotifStitchMain stored, which is 0, so the continuation is
                        // searched in outline 0's knot list.
                        crossstitchline crstitle = CrossStitchLines[CrossStitchLines.Count - 1];
                        int nextline=-1;//下一個走訪直線
                        int nextline_sectionidx=-1;//下一個走訪直線切片
                        int next_sorttype=0;
                        // The knot type is flipped (1 becomes 2, and anything else becomes 1), so
                        // the search starts from the far end of the last section.
                        if (GetNextStepLineSection(crstitle.lineidx,crstitle.sectionidx,(crstitle.sorttype==1)? 2:1,crstitle.CPsIdx,out nextline,out nextline_sectionidx, out next_sorttype))
                        {
                            lineidx = nextline;
                            line_sectionidx = nextline_sectionidx;
                            sorttype = next_sorttype;
                            return true;
                        }
                        // When no neighbour continues the walk, the next loop pass goes back to
                        // the first-unpassed scan.
                        blnInit = true;

                    }
                    else
                        break;
                }
                return false;
            }
            catch
            {
                // Any exception in the lookups is reported as no start section, which
                // GoMotifStitch turns into its own exception.
                return false;
            }

        }
        /// <summary>
        /// Recursively chains sections: it stitches this section, asks GetNextStepLineSection for
        /// the next unpassed section next to its end on the same outline, and follows it. StartNode
        /// and EndNode are the outline knots at the two ends of the combined run. The recursion
        /// depth grows with the length of the chain.
        /// </summary>
        private List<PointF> funMotifStitchMain(int line1, int sec1,int sorttype1, out NodeInBC StartNode, out NodeInBC EndNode)
        {
            List<PointF> return_stitchpoints = new List<PointF>();
            StartNode = new NodeInBC();
            EndNode = new NodeInBC();
            try
            {
                // stri_line is a copy of the struct, but its lists are the same objects as in
                // CrossLine, so it reads the section's current knots.
                MotifStitch.line stri_line = CrossLine[line1].msline[sec1];
                //加入流程，每一走訪完的段落要打勾不再重走
                return_stitchpoints = new List<PointF>(CrossLine[line1].Path[sec1]);
                // The section is recorded and marked passed before the recursion, so a deeper call
                // can never come back to it. CPsIdx is always stored as 0 here.
                CrossStitchLines.Add(new crossstitchline(0, line1, sec1, sorttype1));
                // CrossLine[line1] yields a copy of the row struct, but Pass is a shared List, so
                // setting the element changes the stored row.
                CrossLine[line1].Pass[sec1] = true;




                // An empty section still counts as visited. The caller gets an empty list and
                // default nodes.
                if (!(return_stitchpoints.Count > 0)) return return_stitchpoints;

                //反向時將路徑反轉
                if (sorttype1 == -1)
                    return_stitchpoints.Reverse();

                //取得線段兩端節點
                int cpsidx;
                int sorttype;
                NodeInBC n1 = new NodeInBC();
                NodeInBC n2 = new NodeInBC();
                // n1 is where this section is entered and n2 is where it is left. cpsidx and
                // sorttype name the exit knot used to look up the next section.
                if (sorttype1 == -1)
                {
                    cpsidx = stri_line.CPs_Idx[0];
                    sorttype = 1;
                    // Within GenMotifStitchSteps only GenCrossLineMotifPath gives sections a path,
                    // and it gives them two knots, so indices 0 and 1 exist for any section that
                    // gets this far.
                    n1 = new NodeInBC(stri_line.CPs_Idx[1], stri_line.CP_Idx[1], stri_line.CP_t[1], stri_line.cut_knots[1]);
                    n2 = new NodeInBC(stri_line.CPs_Idx[0], stri_line.CP_Idx[0], stri_line.CP_t[0], stri_line.cut_knots[0]);
                }
                else
                {
                    cpsidx = stri_line.CPs_Idx[1];
                    sorttype = 2;
                    n1 = new NodeInBC(stri_line.CPs_Idx[0], stri_line.CP_Idx[0], stri_line.CP_t[0], stri_line.cut_knots[0]);
                    n2 = new NodeInBC(stri_line.CPs_Idx[1], stri_line.CP_Idx[1], stri_line.CP_t[1], stri_line.cut_knots[1]);
                }
                List<PointF> linked_line_stitchpoints = new List<PointF>();
                int nextline = -1;//下一個走訪直線
                int nextline_sectionidx = -1;//下一個走訪直線切片
                int next_sorttype = 0;
                NodeInBC nextStart = new NodeInBC();
                NodeInBC nextEnd = new NodeInBC();
                // The recursion uses up sections as it goes. Each call marks its own section
                // before searching, so the chain ends when the exit knot has no unpassed neighbour
                // with a path.
                if (GetNextStepLineSection(line1, sec1, sorttype, cpsidx, out nextline, out nextline_sectionidx, out next_sorttype))
                    linked_line_stitchpoints = funMotifStitchMain(nextline, nextline_sectionidx, next_sorttype,out nextStart,out nextEnd);

                if (return_stitchpoints.Count > 0 && linked_line_stitchpoints.Count > 0)
                {
                    NodeInBC start1 = new NodeInBC(n2);
                    NodeInBC end1 = new NodeInBC(nextStart);
                    // The connecting running stitch is only added when the exit knot and the next
                    // section's entry lie on the same outline. Otherwise the two paths are joined
                    // directly.
                    if (start1.CPs_Idx == end1.CPs_Idx)
                    {
                        List<PointF> tppoints = new List<PointF>();
                        //先補中間幾個點

                        if (clsFunction.IsTheSamePoint(start1.P,end1.P,""))
                        tppoints = clsFunction.funRunningPath(clsFunction.RunningStep, CPs[start1.CPs_Idx].ToArray(), start1);
                        else
                        tppoints = clsFunction.funRunningPathShortCut(clsFunction.RunningStep, CPs[start1.CPs_Idx].ToArray(), start1, end1);
                        if (tppoints.Count > 2)
                        {
                            // The border path may come back in either direction. It is reversed
                            // when it starts at the far knot, so it runs from start1 to end1. Its
                            // first and last points are skipped because they repeat the knots.
                            if (tppoints[0].X == end1.P.X && tppoints[0].Y == end1.P.Y)
                                tppoints.Reverse();
                            for (int i = 1; i < tppoints.Count - 1; i++)
                                return_stitchpoints.Add(new PointF(tppoints[i].X, tppoints[i].Y));
                        }
                    }

                            
                    // In the combined path, the linked chain follows this section and the bridge
                    // points.
                    return_stitchpoints = clsFunction.PointsAppend(return_stitchpoints, linked_line_stitchpoints);
                    //產出
                    StartNode = new NodeInBC(n1);
                    // The combined run ends where the whole linked chain ends, not at this
                    // section's exit knot.
                    EndNode = new NodeInBC(nextEnd);
                }
                else if (return_stitchpoints.Count > 0)
                {
                    StartNode = new NodeInBC(n1);
                    EndNode = new NodeInBC(n2);
                }
                else if (linked_line_stitchpoints.Count > 0)
                {
                    return_stitchpoints = new List<PointF>(linked_line_stitchpoints);
                    StartNode = new NodeInBC(nextStart);
                    EndNode = new NodeInBC(nextEnd);
                }
                return return_stitchpoints;
            }
            catch (Exception ex)
            {
                throw new Exception("funMotifStitchMain:" + ex.Message);
            }
        }
        /// <summary>
        /// Finds the knot that matches (lineidx, section, knottype) on outline CPsIdx, then
        /// searches that outline's sorted knot list backward and forward for the nearest section
        /// that is unpassed and has a path. When both directions find one, it keeps the one whose
        /// relevant cut knot is closer to the current knot.
        /// </summary>
        private bool GetNextStepLineSection(int lineidx,int line_sectionidx,int knottype, int CPsIdx,out int line2, out int sec2, out int sorttype2)
        {
            line2 = sec2 = -1;
            sorttype2 = 0;
            try
            {
                // A negative CPsIdx marks an end that is not on any outline, so the walk cannot
                // continue from it.
                if (CPsIdx < 0) return false;
                // Sorted_Knots is indexed by outline, so funSortOutlineKnots must have run for
                // this set of sections.
                relpeakline rpline = Sorted_Knots[CPsIdx];
                for (int i = 0; i < rpline.lineidx.Count; i++)
                {
                    // Only the entry that matches the current section's exit knot is used. After
                    // handling it the loop breaks, so a later duplicate entry is never looked at.
                    if (rpline.lineidx[i] != lineidx || rpline.line_sectionidx[i] != line_sectionidx || rpline.knottype[i] != knottype)
                        continue;
                    else
                    {
                        //取得此knot於CP上前後未走的線段
                        int t2 = Sorted_Knots[CPsIdx].lineidx.Count-1;

                        int line1 = -1;
                        int line2_1 = -1;
                        int sec = -1;
                        int sec2_1 = -1;
                        int sort_type = -1;
                        int sort_type2 = -1;
                        bool blnfrontline = false;
                        int tempidx = i - 1;
                        
                        // The backward search starts by wrapping to the last entry when the match
                        // is at index 0. After that it does not wrap and stops below 0, so a full
                        // circle around the outline is not guaranteed.
                        if (tempidx < 0) tempidx = t2;
                        do
                        {
                            if (tempidx < 0) break;
                            line1 = rpline.lineidx[tempidx];
                            sec = rpline.line_sectionidx[tempidx];
                            sort_type = rpline.knottype[tempidx];
                            // The current section is already marked passed when this is called, so
                            // it never comes back as a candidate, not even through its other end.
                            if (!CrossLine[line1].Pass[sec] && CrossLine[line1].Path[sec].Count > 0)
                            {
                                blnfrontline = true;
                                break;
                            }
                            tempidx--;
                        } while (true);

                        bool blnbackline = false;
                        tempidx = i + 1;
                        
                        // The forward search wraps once to index 0 when the match is the last
                        // entry, then stops past the end.
                        if (tempidx > t2) tempidx = 0;
                        do
                        {
                            if (tempidx > t2) break;
                            line2_1 = rpline.lineidx[tempidx];
                            sec2_1 = rpline.line_sectionidx[tempidx];
                            sort_type2 = rpline.knottype[tempidx];
                            if (!CrossLine[line2_1].Pass[sec2_1] && CrossLine[line2_1].Path[sec2_1].Count > 0)
                            {
                                blnbackline = true;
                                break;
                            }
                            tempidx++;
                        } while (true);

                        //比較兩個點離起點的距離,留下離起點較近者
                        if (blnfrontline && blnbackline)
                        {
                            PointF po1;
                            // A single-knot section has only cut_knots[0], so that knot stands for
                            // both ends. This avoids an index error.
                            if (sort_type == 1 || CrossLine[line1].msline[sec].cut_knots.Count==1)
                                po1 = CrossLine[line1].msline[sec].cut_knots[0];
                            else
                                po1 = CrossLine[line1].msline[sec].cut_knots[1];

                            PointF po2;
                            if (sort_type2 == 1 || CrossLine[line2_1].msline[sec2_1].cut_knots.Count == 1)
                                po2 = CrossLine[line2_1].msline[sec2_1].cut_knots[0];
                            else
                                po2 = CrossLine[line2_1].msline[sec2_1].cut_knots[1];

                            PointF st;
                            if (knottype == 1 || CrossLine[lineidx].msline[line_sectionidx].cut_knots.Count == 1)
                                st = CrossLine[lineidx].msline[line_sectionidx].cut_knots[0];
                            else
                                st = CrossLine[lineidx].msline[line_sectionidx].cut_knots[1];

                            // Distances are straight lines between cut knots, not lengths along
                            // the outline. For example, a backward candidate 5 pixels away and a
                            // forward one 12 pixels away keep the backward one, and a tie also
                            // keeps the backward one.
                            double d1 = clsFunction.GetTwoPointDistance(po1, st);
                            double d2 = clsFunction.GetTwoPointDistance(po2, st);
                            if (d1 <= d2)
                                blnbackline = false;
                            else
                                blnfrontline = false;
                        }


                        //選剩下的那一個(另一個為false)
                        if (blnfrontline)
                        {
                            line2 = line1;
                            sec2 = sec;
                            // Entering at the section's start knot (type 1) means walking forward.
                            // Entering at the end knot means walking backward (-1).
                            sorttype2 = (sort_type == 1) ? 1 : -1;
                        }
                        else if (blnbackline)
                        {
                            line2 = line2_1;
                            sec2 = sec2_1;
                            sorttype2 = (sort_type2 == 1) ? 1 : -1;
                        }
                        break;

                    }
                }
                // When no entry matches, or neither direction finds a candidate, both outputs stay
                // at -1 and the method reports false.
                if (line2 == -1 || sec2 == -1) return false;
                return true;
            }
            catch (Exception ex)
            {
                throw new Exception("GetNextStepLineSection:" + ex.Message);
            }
        }

        /// <summary>
        /// Not called within this class. It tests, using the state values in CrossPoints, whether
        /// the gap between this section and the next one in the walking direction can be bridged
        /// through the neighbouring grid lines above or below.
        /// </summary>
        private bool funMotifStitchCrossSection(int lineidx, int line_sectionidx, int sorttype)
        {
            try
            {
                int a, b;
                // A copy of the row struct; its lists are shared with CrossLine.
                ms_line tcrossline = CrossLine[lineidx];
                int pass_cppoint_idx1, pass_cppoint_idx2;
                List<int> tflags_passedcpidx = new List<int>();

                // The last valid column index, used as the upper bound for the column range of the
                // gap.
                int lastpassedcpidx = CrossPoints.GetUpperBound(1);
                bool willpasssection = false;

                pass_cppoint_idx1 = pass_cppoint_idx2 = -1;//前切割點與後切割點
                // In reverse, the gap is checked between the section before this one and this
                // section; going forward, between this section and the one after it. In both cases
                // the neighbouring section must still be unpassed.
                if (sorttype == -1)//反向
                {
                    if (line_sectionidx - 1 >= 0 && !CrossLine[lineidx].Pass[line_sectionidx - 1])
                    {
                        tflags_passedcpidx = tcrossline.online_pidx[line_sectionidx - 1];
                        // An end column with state -1 belongs to the gap itself, while with state
                        // 0 the gap starts one column further on. For example, an earlier section
                        // ending at column 4 with state 0 and a later one starting at column 8
                        // with state 0 give a gap of columns 5 to 7.
                        if (CrossPoints[lineidx, tflags_passedcpidx[tflags_passedcpidx.Count - 1]].state == -1)
                            pass_cppoint_idx1 = tflags_passedcpidx[tflags_passedcpidx.Count - 1];
                        else if (CrossPoints[lineidx, tflags_passedcpidx[tflags_passedcpidx.Count - 1]].state == 0)
                            pass_cppoint_idx1 = tflags_passedcpidx[tflags_passedcpidx.Count - 1] + 1;

                        tflags_passedcpidx = tcrossline.online_pidx[line_sectionidx];
                        if (CrossPoints[lineidx, tflags_passedcpidx[0]].state == -1)
                            pass_cppoint_idx2 = tflags_passedcpidx[0];
                        else if (CrossPoints[lineidx, tflags_passedcpidx[0]].state == 0)
                            pass_cppoint_idx2 = tflags_passedcpidx[0] - 1;

                        // A column range from first to last that is not empty has to be checked
                        // against the rows on either side.
                        if (pass_cppoint_idx1 <= lastpassedcpidx && pass_cppoint_idx2 >= 0)
                        {
                            if (pass_cppoint_idx1 <= pass_cppoint_idx2)
                                willpasssection = true;
                            else if (pass_cppoint_idx2 - pass_cppoint_idx1 == 1)
                                return true;
                        }

                    }
                }
                else
                {
                    if (line_sectionidx + 1 < tcrossline.msline.Count && !CrossLine[lineidx].Pass[line_sectionidx + 1])
                    {
                        tflags_passedcpidx = tcrossline.online_pidx[line_sectionidx];
                        if (CrossPoints[lineidx, tflags_passedcpidx[tflags_passedcpidx.Count - 1]].state == -1)
                            pass_cppoint_idx1 = tflags_passedcpidx[tflags_passedcpidx.Count - 1];
                        else if (CrossPoints[lineidx, tflags_passedcpidx[tflags_passedcpidx.Count - 1]].state == 0)
                            pass_cppoint_idx1 = tflags_passedcpidx[tflags_passedcpidx.Count - 1] + 1;


                        tflags_passedcpidx = tcrossline.online_pidx[line_sectionidx + 1];
                        if (CrossPoints[lineidx, tflags_passedcpidx[0]].state == -1)
                            pass_cppoint_idx2 = tflags_passedcpidx[0];
                        else if (CrossPoints[lineidx, tflags_passedcpidx[0]].state == 0)
                            pass_cppoint_idx2 = tflags_passedcpidx[0] - 1;


                        if (pass_cppoint_idx1 <= lastpassedcpidx && pass_cppoint_idx2 >= 0)
                        {
                            if (pass_cppoint_idx1 <= pass_cppoint_idx2)
                                willpasssection = true;
                            else if (pass_cppoint_idx2 - pass_cppoint_idx1 == 1)
                                return true;
                        }

                    }
                }

                if (willpasssection)
                {
                    tflags_passedcpidx = new List<int>();
                    // Lists every gap column; for the gap from 5 to 7 this gives 5, 6 and 7.
                    for (a = pass_cppoint_idx1; a <= pass_cppoint_idx2; a++) tflags_passedcpidx.Add(a);


                    int loop = 0;
                    int line2 = 0;
                    int i = 0;
                    // Two passes: the grid line below first (loop 0), then the one above (loop 1).
                    while (loop <= 1)
                    {
                        int tempidx = -1;
                        if (loop == 0)
                        {
                            if (lineidx - 1 >= 0)
                                tempidx = lineidx - 1;
                        }
                        else
                        {
                            if (lineidx + 1 < CrossLine.Count)
                                tempidx = lineidx + 1;
                        }

                        if (tempidx >= 0)
                        {
                            tcrossline = CrossLine[tempidx];
                            line2 = 0;
                            // Walks the neighbouring row's sections in order and advances through
                            // the gap columns while each one appears in the current section's
                            // online_pidx. The test succeeds when every gap column was found.
                            for (b = 0; b < tcrossline.online_pidx.Count; b++)
                            {
                                do
                                {
                                    if (tcrossline.online_pidx[b].Contains(tflags_passedcpidx[line2]))
                                    {
                                        i++;
                                        line2++;
                                    }
                                    else
                                    {
                                        break;
                                    }
                                } while (line2 < tflags_passedcpidx.Count);
                            }
                            if (i == tflags_passedcpidx.Count)
                                return true;
                        }
                        loop++;
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                throw new Exception("funMotifStitchCrossSection:" + ex.Message);
            }

        }

        /// <summary>
        /// 生成與CP相交的多條線段
        /// </summary>
        /// <param name="S"></param>
        /// <param name="S2"></param>
        private void GenCrossLines(double S, double S2)
        {
            try
            {
                 
                // The row pitch is the motif height plus the vertical gap. For a sloped line it is
                // divided by cos(angle), so that the step measured along the sweep axis still
                // gives the right perpendicular spacing.
                float motifheight = Convert.ToSingle(V_Spacing + clsFunction.ConvertToPixel(n_h));
                // For example, a pitch of 50 at 60 degrees becomes 50 / 0.5 = 100 along Y.
                if (S!=0 && !double.IsInfinity(S))
                    motifheight /= Convert.ToSingle(Math.Cos(MotifAngle * (Math.PI / 180)));
                
                // A negative cosine makes the pitch negative. The absolute value keeps it
                // positive, since funCreateLines builds nothing for a pitch of 0 or less.
                motifheight = Math.Abs(motifheight);
                float motifwidth = Convert.ToSingle(H_Spacing + clsFunction.ConvertToPixel(n_w));

                // The column pitch is projected onto the sweep axis of the second line set. When
                // the second set is vertical, scaling by |cos(angle)| is used instead of the sine
                // ratio.
                if (!double.IsInfinity(S2))
                    motifwidth = Convert.ToSingle( motifwidth * Math.Sin((MotifAngle2 - MotifAngle) * (Math.PI / 180)) * (1 / Math.Sin((90 - MotifAngle2) * (Math.PI / 180))));
                else
                    motifwidth *= Convert.ToSingle(Math.Abs(Math.Cos(MotifAngle * (Math.PI / 180)))); 

                // The same sign rule as for the row pitch.
                motifwidth = Math.Abs(motifwidth);


                
                // Angles in [0,180) sweep both line sets in the positive direction. Other angles
                // reverse the order of the knots, and for the second set also the direction of the
                // sweep.
                if (MotifAngle >= 0 && MotifAngle < 180)
                {
                    // The last two arguments are step and knotsorttype. step 1 sweeps toward
                    // larger Y (or larger X for vertical lines) and -1 toward smaller values,
                    // while knotsorttype 1 stores each line's knots ascending by offset and -1
                    // stores them descending.
                    VirtualStartP1 = funCreateLines(S, motifheight, 1, 1, ref CrossLine1);
                    VirtualStartP2 = funCreateLines(S2, motifwidth, 1, 1, ref CrossLine2);
                }
                else
                {
                    VirtualStartP1 = funCreateLines(S, motifheight,1, -1, ref CrossLine1);
                    VirtualStartP2 = funCreateLines(S2, motifwidth, -1, -1, ref CrossLine2);
                    
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Sweeps parallel lines of slope S across the outline, one every Length, starting half a
        /// step before the start point found on CPs[0]. For each line it collects and sorts the
        /// intersections with every outline. It stops after the first line that misses the outline,
        /// once at least two lines exist. Returns the virtual start point used to anchor the grid.
        /// </summary>
        private PointF funCreateLines(double S,float Length,int step,int knotsorttype,ref List<line> crossline)
        {
            PointF VStartP = PointF.Empty;
            // A zero or negative pitch would never move the sweep forward, so it returns an empty
            // point without creating any lines.
            if (Length <= 0) return VStartP;

            try
            {
                // Vertical lines are stepped along X and all other lines along Y.
                int Dirction = 1;//1表示Y方向,2表示X方向
                if (double.IsInfinity(S)) Dirction = 2;

                PointF tempotP;
                //決定線段起點位置
                int tnot;
                // tnot is the index of the outer outline segment where the sweep starts, and
                // tempotP receives the start point that the sweep is anchored to.
                tnot = clsFunction.funGetStitchStartPoint(CPs[0].ToArray(), CP_closestate[0], S, step,out tempotP);
                // Without a start point on CPs[0] no line can be placed, and the whole pipeline
                // fails with this message.
                if (tnot == -1) throw new Exception("無法找到外邊界之刺繡起始點!");

                VStartP = new PointF(tempotP.X, tempotP.Y);

                //開始切割
                PointF[] cut_knots = new PointF[3];//最多會有幾個割點
                float[] cut_knots_t = new float[3];
                PointF[] bc_controlp = new PointF[4];
                int SolveNum = 0;
                PointF IsIntersection;
                bool ifsame = false;
                // The first line sits half a pitch before the start point. For example, with a
                // pitch of 40 and step 1, the first line is at -20 and the following ones are at
                // +20, +60, and so on.
                float startpos = (-0.5f * Length) * step;

                //決定線段起點位置
                if (Dirction == 2)
                    tempotP.X = tempotP.X + startpos;
                else
                    tempotP.Y = tempotP.Y + startpos;

                do
                {
                    // Each sweep line walks the outer outline again, starting from segment tnot.
                    int looptnot = tnot;
                    PointF[] looppoints = CPs[0].ToArray();
                    line cut_pass_knot = new line(true);
                    // Walks the outer outline one cubic segment at a time (4 control points, with
                    // shared ends), starting at segment tnot and wrapping at the end until it
                    // reaches tnot again.
                    do
                    {
                        // looptnot is advanced three times, so after these reads it points at the
                        // segment's last control point, which is also the first control point of
                        // the next segment.
                        bc_controlp[0] = looppoints[looptnot];
                        bc_controlp[1] = looppoints[++looptnot];
                        bc_controlp[2] = looppoints[++looptnot];
                        bc_controlp[3] = looppoints[++looptnot];
                        //判斷是否相交 先判斷line是否經過控制點相交
                        if (clsFunction.CheckIntersection(bc_controlp, tempotP, S, out IsIntersection))
                        {
                            SolveNum = clsFunction.CubicEquationSolver(bc_controlp, S, tempotP, out cut_knots, out cut_knots_t);
                            if (SolveNum > 0)
                            {
                                for (int i = 0; i < SolveNum; i++)
                                {
                                    ifsame = false;
                                    // The exact same point can come from two adjacent segments
                                    // that meet at a shared control point. Duplicates are skipped
                                    // so that one crossing gives only one cut knot.
                                    foreach (PointF pp in cut_pass_knot.cut_knots)
                                    {
                                        if (cut_knots[i] == pp)
                                        {
                                            ifsame = true;
                                            break;
                                        }
                                    }
                                    if (!ifsame)
                                    {
                                        // For a horizontal or vertical line, the fixed coordinate
                                        // is snapped to the line itself so the solver's rounding
                                        // does not move the knot off it.
                                        if (S == 0)
                                            cut_pass_knot.cut_knots.Add(new PointF(cut_knots[i].X, tempotP.Y));
                                        else if (double.IsInfinity(S))
                                            cut_pass_knot.cut_knots.Add(new PointF(tempotP.X, cut_knots[i].Y));
                                        else
                                            cut_pass_knot.cut_knots.Add(new PointF(cut_knots[i].X, cut_knots[i].Y));
                                        cut_pass_knot.CPs_Idx.Add(0);
                                        // looptnot - 3 is the first control point of the segment
                                        // just read.
                                        cut_pass_knot.CP_Idx.Add(looptnot - 3);
                                        cut_pass_knot.CP_t.Add(cut_knots_t[i]);
                                    }
                                }
                            }

                        }
                        // When fewer than three points follow, the walk wraps to segment 0. For 13
                        // control points (four segments), after the segment ending at 12 the test
                        // 15 > 13 wraps, and the loop ends on coming back to tnot.
                        if (looptnot + 3 > looppoints.Length)
                            looptnot = 0;
                    } while (looptnot != tnot);

                    // A line that misses the outline is still stored as a single placeholder knot
                    // with index -1, so later code can tell where the shape ended.
                    if (cut_pass_knot.cut_knots.Count == 0)
                    {
                        //沒有交點，就跳出
                        line cut_knot;
                        cut_knot = new line(true);
                        cut_knot.cut_knots.Add(new PointF(tempotP.X, tempotP.Y));
                        cut_knot.CPs_Idx.Add(-1);
                        cut_knot.CP_Idx.Add(-1);
                        cut_knot.CP_t.Add(-1);
                        crossline.Add(cut_knot);

                        // The sweep stops at the first miss after at least one earlier line. A
                        // miss on the very first line does not stop it, since the sweep may start
                        // outside the shape.
                        if (crossline.Count > 1)
                        {
                            break;
                        }
                    }
                    else
                    {
                        // Inner outlines are only searched when the outer outline was crossed, and
                        // each one is walked from segment 0 to its end without wrapping.
                        if (CPs.Count>1)
                        for (int i = 1; i < CPs.Count; i++)
                        {
                            looppoints = CPs[i].ToArray();
                            looptnot=0;
                            do
                            {
                                bc_controlp[0] = looppoints[looptnot];
                                bc_controlp[1] = looppoints[++looptnot];
                                bc_controlp[2] = looppoints[++looptnot];
                                bc_controlp[3] = looppoints[++looptnot];
                                //判斷是否相交 先判斷line是否經過控制點相交
                                if (clsFunction.CheckIntersection(bc_controlp, tempotP, S, out IsIntersection))
                                {
                                    SolveNum = clsFunction.CubicEquationSolver(bc_controlp, S, tempotP, out cut_knots, out cut_knots_t);
                                    if (SolveNum > 0)
                                    {
                                        for (int ii = 0; ii < SolveNum; ii++)
                                        {
                                            ifsame = false;
                                            foreach (PointF pp in cut_pass_knot.cut_knots)
                                            {
                                                if (cut_knots[ii] == pp)
                                                {
                                                    ifsame = true;
                                                    break;
                                                }
                                            }

                                            if (!ifsame)
                                            {
                                                if (S == 0)
                                                    cut_pass_knot.cut_knots.Add(new PointF(cut_knots[ii].X, tempotP.Y));
                                                else if (double.IsInfinity(S))
                                                    cut_pass_knot.cut_knots.Add(new PointF(tempotP.X, cut_knots[ii].Y));
                                                else
                                                    cut_pass_knot.cut_knots.Add(new PointF(cut_knots[ii].X, cut_knots[ii].Y));

                                                // Knots from inner outlines record outline index i,
                                                // so a later bridge follows the border of the right
                                                // hole.
                                                cut_pass_knot.CPs_Idx.Add(i);
                                                cut_pass_knot.CP_Idx.Add(looptnot - 3);
                                                cut_pass_knot.CP_t.Add(cut_knots_t[ii]);
                                            }
                                            
                                        }
                                    }


                                }
                            } while (looptnot < looppoints.Length-1);

                        
                        
                        }


                        // A line that touches the outline only once is dropped, since it cannot
                        // form an inside section.
                        if (cut_pass_knot.cut_knots.Count > 1)
                        {
                            // cut_dot holds the sort key of each knot and cut_dotno its original
                            // index. Knot 0 is the reference, with key 0.
                            List<double> cut_dot = new List<double>();
                            List<int> cut_dotno = new List<int>();
                            cut_dotno.Add(0);
                            cut_dot.Add(0);

                            // Sort key: the offset from the first knot, along X for horizontal
                            // lines and along Y otherwise.
                            for (int i = 1; i < cut_pass_knot.cut_knots.Count; i++)
                            {
                                cut_dotno.Add(i);
                                if (S == 0)
                                    cut_dot.Add(Convert.ToDouble(cut_pass_knot.cut_knots[i].X - cut_pass_knot.cut_knots[0].X));
                                else
                                    cut_dot.Add(Convert.ToDouble(cut_pass_knot.cut_knots[i].Y - cut_pass_knot.cut_knots[0].Y));
                            }

                            double swapd;
                            int swapi;
                            for (int i = 0; i < cut_pass_knot.cut_knots.Count; i++)
                            {
                                for (int ii = i + 1; ii < cut_pass_knot.cut_knots.Count; ii++)
                                {
                                    // Sorts by offset in descending order. knotsorttype then
                                    // decides whether the knots are stored reversed (ascending) or
                                    // kept descending.
                                    if (cut_dot[i] < cut_dot[ii])
                                    {
                                        swapd = cut_dot[i];
                                        cut_dot[i] = cut_dot[ii];
                                        cut_dot[ii] = swapd;


                                        swapi = cut_dotno[i];
                                        cut_dotno[i] = cut_dotno[ii];
                                        cut_dotno[ii] = swapi;
                                    }
                                }
                            }

                            line cut_pass = new line(true);
                            // These two values are computed but not used afterwards.
                            float mincut_dot = cut_pass_knot.cut_knots[cut_dotno[0]].X;
                            float maxcut_dot = cut_pass_knot.cut_knots[cut_dotno[cut_dotno.Count - 1]].X;
                            // Reading the descending order from the end stores the knots in
                            // ascending order; for example, keys 0, 30 and -12 are stored in the
                            // order -12, 0, 30.
                            if (knotsorttype > 0)
                            {
                                for (int i = cut_dotno.Count - 1; i >= 0; i--)
                                {
                                    cut_pass.cut_knots.Add(new PointF(cut_pass_knot.cut_knots[cut_dotno[i]].X, cut_pass_knot.cut_knots[cut_dotno[i]].Y));
                                    cut_pass.CPs_Idx.Add(cut_pass_knot.CPs_Idx[cut_dotno[i]]);
                                    cut_pass.CP_Idx.Add(cut_pass_knot.CP_Idx[cut_dotno[i]]);
                                    cut_pass.CP_t.Add(cut_pass_knot.CP_t[cut_dotno[i]]);
                                }
                            }
                            else
                            {
                                for (int i = 0; i < cut_dotno.Count; i++)
                                {
                                    cut_pass.cut_knots.Add(new PointF(cut_pass_knot.cut_knots[cut_dotno[i]].X, cut_pass_knot.cut_knots[cut_dotno[i]].Y));
                                    cut_pass.CPs_Idx.Add(cut_pass_knot.CPs_Idx[cut_dotno[i]]);
                                    cut_pass.CP_Idx.Add(cut_pass_knot.CP_Idx[cut_dotno[i]]);
                                    cut_pass.CP_t.Add(cut_pass_knot.CP_t[cut_dotno[i]]);
                                }

                            }

                            crossline.Add(cut_pass);
                        }
                    }


                    // The first pass moved only half a pitch. Every later pass moves a full pitch.
                    if (crossline.Count > 0)//run the left
                        startpos = Length * step;


                    // Vertical lines move along X and the others along Y, by startpos, which is
                    // negative when step is -1.
                    if (Dirction == 2)
                        tempotP.X = tempotP.X + startpos;
                    else
                        tempotP.Y = tempotP.Y + startpos;

                } while (true);
                // This is reached only through the break, so the last stored line is the
                // placeholder for the first miss that follows an earlier line.
                return VStartP;
            }
            catch (Exception ex)
            {
                throw new Exception("funCreateLines:" + ex.Message);
            }
        }

        /// <summary>
        /// Keeps only the stretches between consecutive cut knots that stay inside the filled
        /// region, by sampling pixels along each stretch. The result replaces the line's knots with
        /// pairs of start and end knots.
        /// </summary>
        private void CrossLineRearrange(double S, List<line> CrossLine)
        {
            try
            {
                // The sweep axis for sampling is 2 for X (horizontal lines) and 1 for Y (vertical
                // lines). Sloped lines keep 0 and step along Y.
                int step = 0;
                if (S == 0)
                    step = 2;
                else if (double.IsInfinity(S))
                    step = 1;


                // The bitmap only provides a Graphics object for Region.IsEmpty; nothing is drawn
                // on it.
                Bitmap bmy = new Bitmap(2000, 2000);
                Graphics g = Graphics.FromImage(bmy);
                // gf is reused: first for each outline while the region is built, and later for
                // single-pixel squares during sampling.
                System.Drawing.Drawing2D.GraphicsPath gf = new System.Drawing.Drawing2D.GraphicsPath();
                System.Drawing.Drawing2D.GraphicsPath gf1 = new System.Drawing.Drawing2D.GraphicsPath();
                Region rg = new Region();

                

                // Runs only when the outer outline is closed, meaning its first point equals its
                // last point. Otherwise the lines are left unclipped.
                if (CPs[0][0].X == CPs[0][CPs[0].Count - 1].X && CPs[0][0].Y == CPs[0][CPs[0].Count - 1].Y)
                {
                    //將所有封閉的ＣＰ製作為『挖空區Region』
                    for (int m = 0; m < CPs.Count; m++)
                    {
                        // Outlines that are not closed are neither cut out of the region nor added
                        // to the border path.
                        if (CPs[m][0].X == CPs[m][CPs[m].Count - 1].X && CPs[m][0].Y == CPs[m][CPs[m].Count - 1].Y)
                        {
                            gf.Reset();
                            gf.AddBeziers(CPs[m].ToArray());
                            gf.CloseFigure();
                            gf1.AddBeziers(CPs[m].ToArray());
                            gf1.CloseFigure();
                            // The region is the outer outline minus every closed inner outline.
                            // gf1 collects all closed outlines so their borders can be tested.
                            if (m == 0)
                                rg = new Region(gf);
                            else
                                rg.Exclude(gf);
                        }
                    }
                }
                else
                    return;


                PointF cuts_knot1;
                PointF cuts_knot2;
                Point checkp = new Point();
                int otnop1;
                int otnop2;
                int otidx1;
                int otidx2;
                float otnot1;
                float otnot2;
                double temp_S;
                int checkstep;

                //由下往上修正切割線段(保留實際的刺繡線)
                for (int m = CrossLine.Count - 1; m >= 0; m--)
                {
                    
                    line cpastline = new line(true);
                    cuts_knot1 = CrossLine[m].cut_knots[0];
                    otnop1 = CrossLine[m].CPs_Idx[0];
                    otidx1 = CrossLine[m].CP_Idx[0];
                    otnot1 = CrossLine[m].CP_t[0];
                    // checkp is the sampling cursor, rounded to the pixel nearest the first knot.
                    // It moves by one or ten pixels toward the next knot.
                    checkp = new Point(Convert.ToInt32(cuts_knot1.X.ToString("0")), Convert.ToInt32(cuts_knot1.Y.ToString("0")));
                    for (int ix = 1; ix < CrossLine[m].cut_knots.Count; ix++)
                    {
                        int PointOutLine = 0;
                        int PointinLine = 0;
                        bool ifoutline = false;
                        cuts_knot2 = CrossLine[m].cut_knots[ix];
                        otnop2 = CrossLine[m].CPs_Idx[ix];
                        otidx2 = CrossLine[m].CP_Idx[ix];
                        otnot2 = CrossLine[m].CP_t[ix]; 

                        // Two knots that round to the same pixel are treated as one. The earlier
                        // knot stays as the start of the next stretch.
                        if (checkp.X == Convert.ToInt32(cuts_knot2.X.ToString("0")) && checkp.Y == Convert.ToInt32(cuts_knot2.Y.ToString("0")))
                        {
                            //這兩點重疊了,保留前一個切割點
                            
                        }
                        else
                        {
                            //判斷兩點是否在同一條CP直線上
                            bool blniscpslie = false;
                            // When both knots lie on one outline and the outline itself runs along
                            // this line, the stretch is border and is kept without sampling.
                            if (otnop1 == otnop2)
                            {
                                if (otidx1 != otidx2)
                                    blniscpslie = clsFunction.FunOutlineIsContLine(CPs[otnop2].ToArray(), otidx1, otidx2, S);
                                else
                                    blniscpslie = clsFunction.FunCheckControlPointAsLine(CPs[otnop2].ToArray(), otidx2, S, out temp_S);
                            }

                            if (!blniscpslie) 
                            {
                                //將cuts_knot1與cuts_knot2間細分,逐點判斷是否在輪廓外
                                float dist;
                                // The distance is measured along the sampling axis only, minus one
                                // pixel. For example, knots at X 100 and X 125 give 24, so every
                                // tenth pixel is sampled.
                                if (step == 2)
                                    dist = Math.Abs(cuts_knot2.X - cuts_knot1.X) - 1;
                                else
                                    dist = Math.Abs(cuts_knot2.Y - cuts_knot1.Y) - 1;
                                // Stretches of up to 10 pixels are sampled every pixel. Longer
                                // ones are sampled every 10 pixels.
                                if (dist <= 10)
                                    checkstep = 1;
                                else
                                    checkstep = 10;
                                if (step == 2)
                                {
                                    if (cuts_knot2.X < cuts_knot1.X) checkstep *= (-1);
                                    else if (cuts_knot2.X == cuts_knot1.X) throw new Exception("合理切割點步進檢驗超出邏輯!");
                                }
                                else if (cuts_knot2.Y < cuts_knot1.Y) checkstep *= (-1);

                                bool blnrun = true;
                                do
                                {
                                    if (step == 2)
                                    {
                                        checkp.X += checkstep;
                                        if (S != 0 && !double.IsInfinity(S))
                                        {
                                            checkp.Y = Convert.ToInt32(((float)S * (checkp.X - cuts_knot1.X) + cuts_knot1.Y).ToString("0"));
                                        }
                                    }
                                    else
                                    {
                                        checkp.Y += checkstep;
                                        if (S != 0 && !double.IsInfinity(S))
                                        {
                                            // Sloped lines step along Y, and X is recomputed from
                                            // the line through cuts_knot1 with slope S, then
                                            // rounded.
                                            checkp.X = Convert.ToInt32((((float)checkp.Y - cuts_knot1.Y) / (float)S + cuts_knot1.X).ToString("0"));
                                        }
                                    }
                                    blnrun = false;
                                    if (S == 0)
                                    {
                                        // Sampling stops at the first cursor position past
                                        // cuts_knot2, and that position is not tested.
                                        if ((checkstep > 0 && checkp.X <= cuts_knot2.X) || (checkstep < 0 && checkp.X >= cuts_knot2.X)) blnrun = true;
                                    }
                                    else if (double.IsInfinity(S))
                                    {
                                        if ((checkstep > 0 && checkp.Y <= cuts_knot2.Y) || (checkstep < 0 && checkp.Y >= cuts_knot2.Y)) blnrun = true;
                                    }
                                    else
                                    {
                                        // Sloped lines must also stay short of cuts_knot2 along X,
                                        // in the direction set by the sign of S.
                                        if ((checkstep > 0 && checkp.Y <= cuts_knot2.Y) || (checkstep < 0 && checkp.Y >= cuts_knot2.Y))
                                        {
                                            if (S > 0)
                                            {
                                                if ((checkstep > 0 && checkp.X <= cuts_knot2.X) || (checkstep < 0 && checkp.X >= cuts_knot2.X)) blnrun = true;
                                            }
                                            else
                                            {
                                                if ((checkstep > 0 && checkp.X >= cuts_knot2.X) || (checkstep < 0 && checkp.X <= cuts_knot2.X)) blnrun = true;
                                            }
                                        }
                                    }

                                    if (!blnrun)
                                    {
                                        break;
                                    }
                                    // Points on the border are not counted. A stretch is kept only
                                    // when at least one interior sample was tested and none of
                                    // them fell outside the region.
                                    if (!gf1.IsOutlineVisible(checkp, new Pen(Color.Black)))
                                    {
                                        gf.Reset();
                                        gf.AddRectangle(new Rectangle(checkp.X, checkp.Y, 1, 1));
                                        // A one-pixel square minus the fill region is non-empty
                                        // when that pixel lies outside the fill, so the sample
                                        // counts as outside.
                                        Region rr = new Region(gf);
                                        rr.Exclude(rg);
                                        if (!rr.IsEmpty(g))
                                            PointOutLine++;
                                        PointinLine++;

                                    }
                                } while (blnrun);
                                if (PointinLine > 0 && PointOutLine == 0)
                                    ifoutline = true;
                            }
                            else
                            {
                                //兩點在CP上且形成一條線,視為相同線保留
                                ifoutline = true;
                                
                            }
                            //若兩點間走不超出輪廓外,則放入線段重新排列於CrossLine[m]
                            if (ifoutline == true)
                            {
                                cpastline.cut_knots.Add(new PointF(cuts_knot1.X, cuts_knot1.Y));
                                cpastline.CPs_Idx.Add(otnop1);
                                cpastline.CP_Idx.Add(otidx1);
                                cpastline.CP_t.Add(otnot1);
                                cpastline.cut_knots.Add(new PointF(cuts_knot2.X, cuts_knot2.Y));
                                cpastline.CPs_Idx.Add(otnop2);
                                cpastline.CP_Idx.Add(otidx2);
                                cpastline.CP_t.Add(otnot2);
                            }

                            //準備檢討下一個割線段
                            cuts_knot1 = CrossLine[m].cut_knots[ix];
                            otnop1 = CrossLine[m].CPs_Idx[ix];
                            otidx1 = CrossLine[m].CP_Idx[ix];
                            otnot1 = CrossLine[m].CP_t[ix];
                            checkp = new Point(Convert.ToInt32(cuts_knot1.X.ToString("0")), Convert.ToInt32(cuts_knot1.Y.ToString("0")));
                        }
                    }
                    //存出正確
                    if (cpastline.cut_knots.Count > 1)
                    {
                        int remainder;
                        // Kept stretches are stored as start/end pairs, so the count must be even;
                        // otherwise the whole run stops with an exception.
                        Math.DivRem(cpastline.cut_knots.Count, 2, out remainder);
                        if (remainder == 0)
                            CrossLine[m] = cpastline;
                        else
                            throw new Exception("CrossStitchLine每分割線端點量需為偶數!");
                    }
                    else if (CrossLine[m].CPs_Idx.Count != 1 || CrossLine[m].CPs_Idx[0] != -1) CrossLine[m] = new line(-1, -1, -1, CrossLine[m].cut_knots[0]);
                }

            }
            catch (Exception ex)
            {
                throw new Exception("CrossLineRearrange:" + ex.Message);
            }
        }

        //***CrossLine()產出ms_Line區塊
        private List<ms_line> CreateMotifLine(List<line> crossline)
        {
            List<ms_line> return_lines = new List<ms_line>();
            try
            {
                for (int m = 0; m < crossline.Count; m++)
                {
                    line crosskont = crossline[m];
                    ms_line ml = new ms_line(true);
                    // The placeholder line becomes one section with a single knot. Later code
                    // checks cut_knots.Count == 1 to detect it.
                    if (crosskont.cut_knots.Count == 1 && crosskont.CPs_Idx[0] == -1)
                    {
                        line ml2 = new line(crosskont);
                        ml.msline.Add(ml2);
                        ml.online_pidx.Add(new List<int>());
                        ml.Path.Add(new List<PointF>());
                        ml.Pass.Add(false);

                    }
                    else
                    {
                        // Knots are paired as (0,1), (2,3) and so on, and each pair becomes one
                        // section with an empty column list, an empty path and Pass false. Four
                        // knots give two sections, and a trailing odd knot would get no section.
                        for (int mm = 1; mm < crosskont.cut_knots.Count; mm += 2)
                        {
                            line sc1 = new line(true);
                            sc1.cut_knots.Add(new PointF(crosskont.cut_knots[mm - 1].X, crosskont.cut_knots[mm - 1].Y));
                            sc1.cut_knots.Add(new PointF(crosskont.cut_knots[mm].X, crosskont.cut_knots[mm].Y));
                            sc1.CPs_Idx.Add(crosskont.CPs_Idx[mm - 1]);
                            sc1.CPs_Idx.Add(crosskont.CPs_Idx[mm]);
                            sc1.CP_Idx.Add(crosskont.CP_Idx[mm - 1]);
                            sc1.CP_Idx.Add(crosskont.CP_Idx[mm]);
                            sc1.CP_t.Add(crosskont.CP_t[mm - 1]);
                            sc1.CP_t.Add(crosskont.CP_t[mm]);

                            ml.msline.Add(sc1);
                            ml.online_pidx.Add(new List<int>());
                            ml.Path.Add(new List<PointF>());
                            ml.Pass.Add(false);
                        }

                    }
                    // Rows keep their index, so CrossLine[i] matches CrossLine1[i] and row i of
                    // CrossPoints.
                    return_lines.Add(ml);
                }
                return return_lines;
            }
            catch (Exception ex)
            {
                throw new Exception("CreateMotifLine:" + ex.Message);
            }

        }

        //求出每一個填繡CrossPoints集合
        private void GenCrossPoints(double S, double normal_S)
        {
            // Without both line sets there is no grid, and the previous CrossPoints is left
            // untouched.
            if (!(CrossLine1.Count > 0 && CrossLine2.Count > 0)) return;
            try
            {
                int i, ii;
                // Empties the lists of the old nodes before the array is replaced.
                if (CrossPoints != null)
                {
                    for (i = 0; i <= CrossPoints.GetUpperBound(0); i++)
                    {
                        for (ii = 0; ii <= CrossPoints.GetUpperBound(1); ii++) CrossPoints[i, ii].Dispose();
                    }
                    CrossPoints = new crosspoint[0, 0];
                }

                // There is one node per pair of lines, placeholders included, so every row has
                // CrossLine2.Count columns.
                CrossPoints = new crosspoint[CrossLine1.Count , CrossLine2.Count ];
                for (i = 0; i <= CrossPoints.GetUpperBound(0); i++)
                    for (ii = 0; ii <= CrossPoints.GetUpperBound(1); ii++)
                        CrossPoints[i, ii] = new crosspoint(true);

                //填繡的交點
                for (i = 0; i < CrossLine1.Count; i++)
                {

                    PointF cp1_s, cp1_e, cp2_s, cp2_e;
                    int cp1_count = CrossLine1[i].cut_knots.Count;
                    cp1_s = new PointF(CrossLine1[i ].cut_knots[0].X, CrossLine1[i ].cut_knots[0].Y);
                    cp1_e = new PointF(CrossLine1[i ].cut_knots[cp1_count - 1].X, CrossLine1[i].cut_knots[cp1_count - 1].Y);
                    for (ii = 0; ii < CrossLine2.Count; ii++)
                    {
                        PointF pr;
                        int cp2_count = CrossLine2[ii].cut_knots.Count;
                        cp2_s = new PointF(CrossLine2[ii ].cut_knots[0].X, CrossLine2[ii ].cut_knots[0].Y);
                        cp2_e = new PointF(CrossLine2[ii].cut_knots[cp2_count - 1].X, CrossLine2[ii].cut_knots[cp2_count - 1].Y);
                        pr = new PointF();
                        // A placeholder line has one knot, so the intersection is found from that
                        // point and the slope. Otherwise the first and last knots of each line
                        // give the segment.
                        if (cp1_count == 1 || cp2_count == 1)
                            pr = clsFunction.GetIntersection(cp1_s, S, cp2_s, normal_S);
                        else
                            pr = clsFunction.GetIntersection(cp1_s, cp1_e, cp2_s, cp2_e);
                        
                        // Only P is set here. state stays -1 until funCutMotifPath_New classifies
                        // each motif.
                        CrossPoints[i, ii].P = new PointF(pr.X, pr.Y);
                    }
                }
            }
            catch
            {
            }

        }

        //判斷交點是否為重疊情形並設置state
        private void CrossPointsValidation_Old(double S)
        {
            try
            {
                // normS is the perpendicular slope: 0 and +infinity swap, and any other value
                // gives -1/S. For example, S 2 gives -0.5.
                double normS;
                if (S == 0)
                    normS = double.PositiveInfinity;
                else if (S == double.PositiveInfinity)
                    normS = 0;
                else
                    normS = -1 * (1 / S);

                int i, ii;
                if (CrossPoints != null)
                {
                    for (i = 0; i <= CrossPoints.GetUpperBound(0); i++)
                    {
                        for (ii = 0; ii <= CrossPoints.GetUpperBound(1); ii++) CrossPoints[i, ii].Dispose();
                    }
                    CrossPoints = new crosspoint[0, 0];
                }
                // This grid is one larger than the number of lines in each direction.
                CrossPoints = new crosspoint[CrossLine1.Count + 1, CrossLine2.Count + 1];
                for (i = 0; i <= CrossPoints.GetUpperBound(0); i++)
                    for (ii = 0; ii <= CrossPoints.GetUpperBound(1); ii++)
                        CrossPoints[i, ii] = new crosspoint(true);

                int p1, p2;
                double motifheight = Convert.ToSingle(V_Spacing + clsFunction.ConvertToPixel(n_h));
                double motifwidth = Convert.ToSingle(H_Spacing + clsFunction.ConvertToPixel(n_w));

                // Half the row pitch, rounded to a whole pixel; for example, a pitch of 50 gives
                // 25. It separates a near end that also moves the neighbouring row from one that
                // does not.
                double halfoutside = 0.5 * motifheight;
                halfoutside = Convert.ToDouble(halfoutside.ToString("0"));
                double halfinside = 0.5 * motifwidth;
                halfinside = Convert.ToDouble(halfinside.ToString("0"));

                double A = 0, C = 0, A1 = 0, A2 = 0;

                //填繡的交點
                PointF p = new PointF();
                PointF p1o, p2o, p1e, p2e, p1d, p1c, p2d, p2c;
                int p1_count, p2_count;
                for (i = 0; i < CrossLine1.Count; i++)
                {
                    p1_count = CrossLine1[i].cut_knots.Count;
                    p1o = new PointF(CrossLine1[i].cut_knots[0].X, CrossLine1[i].cut_knots[0].Y);
                    p1e = new PointF(CrossLine1[i].cut_knots[p1_count - 1].X, CrossLine1[i].cut_knots[p1_count - 1].Y);
                    for (ii = 0; ii < CrossLine2.Count; ii++)
                    {
                        p2_count = CrossLine2[ii].cut_knots.Count;
                        p2o = new PointF(CrossLine2[ii].cut_knots[0].X, CrossLine2[ii].cut_knots[0].Y);
                        p2e = new PointF(CrossLine2[ii].cut_knots[p2_count - 1].X, CrossLine2[ii].cut_knots[p2_count - 1].Y);

                        //兩線是否在分割點上相交
                        bool isequal = false;
                        // A knot shared by both lines is the crossing itself: the node gets state
                        // 0 and P at that knot, and p1, the knot index left after the break, is
                        // recorded.
                        for (p1 = 0; p1 < CrossLine1[i].cut_knots.Count; p1++)
                        {
                            for (p2 = 0; p2 < CrossLine2[ii].cut_knots.Count; p2++)
                            {
                                if (CrossLine1[i].cut_knots[p1] == CrossLine2[ii].cut_knots[p2])
                                {
                                    isequal = true;
                                    p = new PointF(CrossLine1[i].cut_knots[p1].X, CrossLine1[i].cut_knots[p1].Y);
                                    break;
                                }
                            }
                            if (isequal)
                            {
                                break;
                            }
                        }
                        if (isequal == true)
                        {
                            CrossPoints[i, ii].state = 0;
                            CrossPoints[i, ii].P = new PointF(p.X, p.Y);
                            CrossPoints[i, ii].line1_pidx.Add(p1);
                        }
                        else
                        {
                            //沒有共同分割點時判斷兩線是否相交
                            A = S * (p2o.X - p1o.X) - (p2o.Y - p1o.Y);
                            C = S * (p2e.X - p1o.X) - (p2e.Y - p1o.Y);
                            A1 = normS * (p1o.X - p2o.X) - (p1o.Y - p2o.Y);
                            A2 = normS * (p1e.X - p2o.X) - (p1e.Y - p2o.Y);

                            if (A * C < 0 && A1 * A2 < 0)
                            {
                                clsFunction.GetIntersection(p2o, p2e, p1o, S, out p);
                                CrossPoints[i, ii].P = new PointF(p.X, p.Y);

                                bool blnflag1 = false;
                                bool blnflag2 = false;

                                p1d = new PointF(p1o.X, p1o.Y);
                                p1c = new PointF(p1e.X, p1e.Y);
                                p2d = new PointF(p2o.X, p2o.Y);
                                p2c = new PointF(p2e.X, p2e.Y);
                                List<int> flags = new List<int>();
                                List<int> flags2 = new List<int>();

                                bool blnmotif1 = false;
                                // A line with more than two knots has several inside stretches.
                                // The loop looks for the stretch that contains the crossing and
                                // records its two knot indices.
                                if (p1_count > 2 || p2_count > 2)
                                {
                                    if (p1_count > 2)
                                    {
                                        for (p1 = 1; p1 < CrossLine1[i].cut_knots.Count; p1 += 2)
                                        {
                                            p1d = new PointF(CrossLine1[i].cut_knots[p1 - 1].X, CrossLine1[i].cut_knots[p1 - 1].Y);
                                            p1c = new PointF(CrossLine1[i].cut_knots[p1].X, CrossLine1[i].cut_knots[p1].Y);

                                            A = normS * (p1d.X - p.X) - (p1d.Y - p.Y);
                                            C = normS * (p1c.X - p.X) - (p1c.Y - p.Y);
                                            // A * C <= 0 means the ends of the stretch lie on
                                            // opposite sides of, or on, the perpendicular through
                                            // the crossing.
                                            if (A * C <= 0)
                                            {
                                                blnflag1 = true;
                                                flags.Add(p1 - 1);
                                                flags.Add(p1);
                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        blnflag1 = true;
                                        flags.Add(0);
                                        flags.Add(1);
                                    }

                                    if (p2_count > 2)
                                    {
                                        for (p2 = 1; p2 < CrossLine2[ii].cut_knots.Count; p2 += 2)
                                        {
                                            p2d = new PointF(CrossLine2[ii].cut_knots[p2 - 1].X, CrossLine2[ii].cut_knots[p2 - 1].Y);
                                            p2c = new PointF(CrossLine2[ii].cut_knots[p2].X, CrossLine2[ii].cut_knots[p2].Y);

                                            A = S * (p2d.X - p.X) - (p2d.Y - p.Y);
                                            C = S * (p2c.X - p.X) - (p2c.Y - p.Y);
                                            if (A * C <= 0)
                                            {
                                                flags2.Add(p2 - 1);
                                                flags2.Add(p2);
                                                blnflag2 = true;
                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        blnflag2 = true;
                                        flags2.Add(0);
                                        flags2.Add(1);
                                    }
                                    if (blnflag1 && blnflag2) blnmotif1 = true;
                                }
                                else
                                {
                                    flags.Add(0);
                                    flags.Add(1);
                                    flags2.Add(0);
                                    flags2.Add(1);
                                    blnmotif1 = true;
                                }

                                if (blnmotif1)
                                {
                                    CrossPoints[i, ii].state = 1;
                                    //若斷點距交點距離太近則設為部分可行
                                    double maxdis1 = clsFunction.GetTwoPointDistance(p1d, p);
                                    double maxdis2 = clsFunction.GetTwoPointDistance(p1c, p);
                                    double mindis1 = clsFunction.GetTwoPointDistance(p2d, p);
                                    double mindis2 = clsFunction.GetTwoPointDistance(p2c, p);

                                    maxdis1 = Convert.ToDouble(maxdis1.ToString("0"));
                                    maxdis2 = Convert.ToDouble(maxdis2.ToString("0"));
                                    mindis1 = Convert.ToDouble(mindis1.ToString("0"));
                                    mindis2 = Convert.ToDouble(mindis2.ToString("0"));
                                    // A crossing within one pitch of a stretch end becomes
                                    // partial. Distances are rounded to whole pixels first; for
                                    // example, ends 39.6 and 120 pixels away with a column pitch
                                    // of 40 round to 40 and 120, and the first end counts as near.
                                    if (maxdis1 <= motifwidth || maxdis2 <= motifwidth || mindis1 <= motifheight || mindis2 <= motifheight)
                                    {
                                        CrossPoints[i, ii].state = 0;
                                        if (maxdis1 <= motifwidth) CrossPoints[i, ii].line1_pidx.Add(flags[0]);
                                        if (maxdis2 <= motifwidth) CrossPoints[i, ii].line1_pidx.Add(flags[1]);
                                        PointF pr = new PointF(CrossPoints[i, ii].P.X, CrossPoints[i, ii].P.Y);
                                        float x, y;

                                        // When such an end is more than half a pitch away, the
                                        // neighbouring column, if it is still -1, is moved one
                                        // pitch along the line from the crossing and tied to the
                                        // same knot. The unit direction is (1, S) divided by
                                        // sqrt(1 + S*S), so for S 0 the move is one pitch along X.
                                        if (maxdis1 <= motifwidth && maxdis1 > halfinside)
                                        {
                                            if (ii - 1 >= 0 && CrossPoints[i, ii - 1].state < 0)
                                            {
                                                x = pr.X - Convert.ToSingle(motifwidth) * Convert.ToSingle(1 / Math.Sqrt(1 + S * S));
                                                y = pr.Y - Convert.ToSingle(motifwidth) * Convert.ToSingle(S / Math.Sqrt(1 + S * S));
                                                CrossPoints[i, ii - 1].P = new PointF(x, y);
                                                CrossPoints[i, ii - 1].line1_pidx.Add(flags[0]);
                                                CrossPoints[i, ii - 1].state = -1;
                                            }
                                        }
                                        if (maxdis2 <= motifwidth && maxdis2 > halfinside)
                                        {
                                            if (ii + 1 <= CrossPoints.GetUpperBound(1) && CrossPoints[i, ii + 1].state < 0)
                                            {
                                                x = pr.X + Convert.ToSingle(motifwidth) * Convert.ToSingle(1 / Math.Sqrt(1 + S * S));
                                                y = pr.Y + Convert.ToSingle(motifwidth) * Convert.ToSingle(S / Math.Sqrt(1 + S * S));
                                                CrossPoints[i, ii + 1].P = new PointF(x, y);
                                                CrossPoints[i, ii + 1].line1_pidx.Add(flags[1]);
                                                CrossPoints[i, ii + 1].state = -1;
                                            }
                                        }
                                        // For neighbouring rows the step is along (S, -1) divided
                                        // by sqrt(1 + S*S), times the row pitch. For S 0 the row
                                        // before gets P moved by minus one pitch in Y.
                                        if (mindis1 <= motifheight && mindis1 > halfoutside)
                                        {
                                            if (i - 1 >= 0 && CrossPoints[i - 1, ii].state < 0)
                                            {
                                                x = pr.X + Convert.ToSingle(motifheight) * Convert.ToSingle(S / Math.Sqrt(1 + S * S));
                                                y = pr.Y + Convert.ToSingle(motifheight) * Convert.ToSingle(-1 / Math.Sqrt(1 + S * S));
                                                CrossPoints[i - 1, ii].P = new PointF(x, y);
                                                CrossPoints[i - 1, ii].state = -1;
                                            }
                                        }

                                        if (mindis2 <= motifheight && mindis2 > halfoutside)
                                        {
                                            if (i + 1 <= CrossPoints.GetUpperBound(0) && CrossPoints[i + 1, ii].state < 0)
                                            {
                                                x = pr.X - Convert.ToSingle(motifheight) * Convert.ToSingle(S / Math.Sqrt(1 + S * S));
                                                y = pr.Y - Convert.ToSingle(motifheight) * Convert.ToSingle(-1 / Math.Sqrt(1 + S * S));
                                                CrossPoints[i + 1, ii].P = new PointF(x, y);
                                                CrossPoints[i + 1, ii].state = -1;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("GenCrossPoint:" + ex.Message);
            }

        }

        //交點validation step1: CrossPoints state大致校正
        private void CrossPointsValidation1(double S)
        {
            try
            {
                int i, ii;             
                ms_line mslout;
                line mslin;
                PointF p1o, p1p, p;

                // Motif size in pixels without the gaps, used for the inside test at the end of
                // each row.
                float width = Convert.ToSingle(clsFunction.ConvertToPixel(n_w));
                float height = Convert.ToSingle(clsFunction.ConvertToPixel(n_h));


                //先求出CP區域
                Bitmap bmy = new Bitmap(2000, 2000);
                Graphics g = Graphics.FromImage(bmy);
                System.Drawing.Drawing2D.GraphicsPath gf = new System.Drawing.Drawing2D.GraphicsPath();
                System.Drawing.Drawing2D.GraphicsPath gf1 = new System.Drawing.Drawing2D.GraphicsPath();
                Region rg = new Region();
                for (i = 0; i < CPs.Count; i++)
                {
                    // Only closed outlines shape the region. The closed outline at index 0 forms
                    // it, and later closed ones are cut out of it.
                    if (CP_closestate[i])
                    {
                        gf.Reset();
                        gf.AddBeziers(CPs[i].ToArray());
                        gf.CloseFigure();
                        gf1.AddBeziers(CPs[i].ToArray());
                        gf1.CloseFigure();
                        if (i == 0)
                            rg = new Region(gf);
                        else
                            rg.Exclude(gf);
                    }
                }

                //求出刺繡外輪廓值
                double h1 = Convert.ToSingle(H_Spacing + clsFunction.ConvertToPixel(n_w));
                double outside_halfstitchln = 0.5 * h1;
                outside_halfstitchln = Convert.ToDouble(outside_halfstitchln.ToString("0"));


                //由下往上求
                for (i = 0; i < CrossLine.Count; i++)
                {
                    // mslout is a copy of the row struct, but its lists are shared, so additions
                    // to online_pidx reach CrossLine[i].
                    mslout = CrossLine[i];
                                
                    
                    // Every row but the last matches its grid nodes to its sections. The last row
                    // only lists the columns whose state is not -1.
                    if (i < CrossLine.Count - 1)
                    {

                        float Qparameter = float.NaN;
                        bool prev_se_cut = false;
                        float ax, ay;

                        double tempa = MotifAngle / 180 * Math.PI;
                        p = CrossPoints[i, 0].P;
                        p1p = CrossPoints[i, 1].P;
                        double tempd = clsFunction.GetTwoPointDistance(p1p, p);
                        PointF tempp = new PointF((p1p.X - p.X) / Convert.ToSingle(tempd), (p1p.Y - p.Y) / Convert.ToSingle(tempd));
                        // (ax, ay) lies before node 0 by half the distance from node 0 to node 1,
                        // on the line through both nodes. Its parameter on the first section,
                        // Qparameter, stands in for a previous node when the scan starts.
                        ax = p.X - 0.5f * tempp.X * Convert.ToSingle(tempd);
                        ay = p.Y - 0.5f * tempp.Y * Convert.ToSingle(tempd);
                        clsFunction.CheckPointIsOnLine(mslout.msline[0].cut_knots[0], mslout.msline[0].cut_knots[1],new PointF(ax,ay), out Qparameter);
                        int online_count = 0;
                        ii = 0;
                        do
                        {
                            if (online_count > mslout.msline.Count - 1) break;
                            mslin = mslout.msline[online_count];

                            p = mslin.cut_knots[0];
                            p1p = mslin.cut_knots[1];
                            p1o = CrossPoints[i, ii].P;
                            float mParameter = 0;
                            // Tests whether node ii lies on the current section and returns its
                            // parameter on that section in mParameter.
                            if (clsFunction.CheckPointIsOnLine(p, p1p, p1o, out mParameter))
                            {
                                if (!prev_se_cut)
                                {
                                    // The first node found on a section is its entry point: it
                                    // gets state 0, and knot index online_count * 2 names the
                                    // section's start knot.
                                    CrossPoints[i, ii].state = 0;

                                    mslout.online_pidx[online_count].Add(ii);
                                    CrossPoints[i, ii].line1_pidx.Add(online_count * 2);
                                    prev_se_cut = true;



                                    if (ii - 1 >= 0 && (CrossPoints[i, ii - 1].state == -1 || CrossPoints[i, ii - 1].state == -1))
                                    {
                                        CrossPoints[i, ii - 1].state = -1;
                                        mslout.online_pidx[online_count].Insert(0, ii - 1);
                                        CrossPoints[i, ii - 1].line1_pidx.Add(online_count * 2);
                                    }


                                }
                                else
                                {
                                    // Later nodes on the same section are treated as fully inside.
                                    CrossPoints[i, ii].state = 1;
                                    mslout.online_pidx[online_count].Add(ii);
                                }
                            }
                            else
                            {
                                if (prev_se_cut)
                                {
                                    // Leaving a section: the last node on it becomes partial with
                                    // the end knot index online_count * 2 + 1, this node is stored
                                    // as -1 past the end, and the scan moves to the next section.
                                    // continue skips ii++, so the same node is tested again
                                    // against that section.
                                    CrossPoints[i, ii - 1].state = 0;
                                    CrossPoints[i, ii - 1].line1_pidx.Add(online_count * 2 + 1);
                                    CrossPoints[i, ii].state = -1;
                                    mslout.online_pidx[online_count].Add(ii);

                                    CrossPoints[i, ii].line1_pidx.Clear();
                                    CrossPoints[i, ii].line1_pidx.Add(online_count * 2 + 1);

                                    prev_se_cut = false;
                                    online_count++;
                                    Qparameter = float.NaN;
                                    continue;
                                }
                                else if (!float.IsNaN(Qparameter) && Qparameter * mParameter <= 0)
                                {
                                    // A sign change between the previous and current parameters
                                    // means the section lies between two nodes without containing
                                    // one. This node becomes -1 and the scan moves on, again
                                    // retesting the same node.
                                    CrossPoints[i, ii].state = -1;
                                    CrossPoints[i, ii].line1_pidx.Clear();
                                    if (ii == 0)
                                    {
                                        CrossPoints[i, ii].line1_pidx.Add(online_count * 2 + 1);
                                        mslout.online_pidx[online_count].Add(ii);
                                    }
                                    else
                                    {
                                        CrossPoints[i, ii].line1_pidx.Add(online_count * 2 + 1);
                                        mslout.online_pidx[online_count].Add(ii);
                                        if (CrossPoints[i, ii - 1].state == -1 || CrossPoints[i, ii - 1].state == -1)
                                        {
                                            CrossPoints[i, ii - 1].state = -1;
                                            mslout.online_pidx[online_count].Insert(0, ii - 1);
                                            CrossPoints[i, ii - 1].line1_pidx.Add(online_count * 2);
                                        }
                                    }
                                    online_count++;
                                    Qparameter = float.NaN;
                                    continue;
                                }
                            }

                            Qparameter = mParameter;
                            ii++;
                        } while (ii <= CrossPoints.GetUpperBound(1));
                    }
                    else if (i == CrossLine.Count - 1)
                    {
                        //修正最下面那條線
                        for (ii = 0; ii <= CrossPoints.GetUpperBound(1); ii++)
                        {
                            // On the last row, every column that is not -1 is listed under the
                            // row's first section.
                            if (CrossPoints[i, ii].state != -1)
                                mslout.online_pidx[0].Add(ii);
                        }
                    }
                    else
                        break;


                    //修正state
                    for (ii = 0; ii <= CrossPoints.GetUpperBound(1); ii++)
                    {
                        crosspoint cpl = CrossPoints[i, ii];
                        if (cpl.state == 1)
                        {
                            // A width by height rectangle centred on the node; for a width of 30
                            // and a height of 20 it spans 15 pixels left and right and 10 up and
                            // down. If any part of it lies outside the fill, the node is lowered
                            // to 0.
                            RectangleF rtf = new RectangleF(new PointF(cpl.P.X - width / 2, cpl.P.Y - height / 2), new SizeF(width, height));
                            gf.Reset();
                            gf.AddRectangle(rtf);
                            Region rg1 = new Region(gf);
                            rg1.Exclude(rg);
                            if (!rg1.IsEmpty(g)) CrossPoints[i, ii].state = 0;
                        }
                    }

                }


            }
            catch (Exception ex)
            {
                throw new Exception("CrossPointsValidation:" + ex.Message);
            }



        }
        //交點validation step2: CrossPoints state校正完成
        private void CrossPointsValidation2()
        {
            try
            {
                int i, ii;
                int rows = CrossPoints.GetUpperBound(0) + 1;
                int columns = CrossPoints.GetUpperBound(1) + 1;
                // An infinite Motif_S gives a Normal_S of -0.0, which compares equal to 0 and
                // takes the horizontal branch.
                double Normal_S = -1 / Motif_S;
 

                //處理Motif決定起點的point
                i = 0;
                // Columns of the current run, meaning consecutive nodes whose state is not -1.
                List<int> list2 = new List<int>();
                while (i < rows)
                {
                    PointF ptBegin;
                    // The run begins where the row meets the line of slope Motif_S2 through
                    // VirtualStartP2.
                    ptBegin= clsFunction.GetIntersection(VirtualStartP2, Motif_S2, CrossPoints[i, 0].P, Motif_S);

                    PointF ptEnd = CrossPoints[i, columns - 1].P;
                    for (ii = 0; ii < columns; ii++)
                    {
  
                        PointF P1, P1p;
                        double A, B, C, D;
                        bool blnOn = false;
                        crosspoint crp = CrossPoints[i, ii];
                        if (crp.state != -1) list2.Add(ii);
                        // A run closes at a -1 node or at the last column, and ptEnd is the centre
                        // of that node.
                        if ((list2.Count > 0 && (crp.state == -1 || ii == columns - 1)))
                        {
                            blnOn = true;
                            ptEnd = new PointF(crp.P.X, crp.P.Y);
                        }
                        if (blnOn)
                        {
                            // A copy of the row struct whose lists are the same objects as in
                            // CrossLine[i], so list edits below reach the stored row.
                            ms_line crossline = CrossLine[i];
                            List<line> mslout = crossline.msline;
                            List<List<int>> online_pidx = crossline.online_pidx;
                            List<List<PointF>>  Path=crossline.Path;
                            List<bool> Pass=crossline.Pass;
                            
                            if (mslout.Count == 1 && mslout[0].cut_knots.Count == 1)//斷線只有一點
                            {
                                // For a row that missed the outline, the paths of the run's nodes
                                // are joined into the single section's path.
                                List<PointF> temppath = new List<PointF>();
                                int xx = 0;
                                do
                                {
                                    crp = CrossPoints[i, list2[xx]];
                                    temppath = clsFunction.PointsAppend(temppath, crp.Path);
                                    xx++;
                                } while (xx < list2.Count);
                                crossline.Path[0] = new List<PointF>(temppath);
                                CrossLine[i] = crossline;
                            }
                            else
                            {
                                List<int> start_lineidx_list = new List<int>();

                                for (int ix = 0; ix < mslout.Count; ix++)
                                {
                                    P1 = mslout[ix].cut_knots[0];
                                    P1p = mslout[ix].cut_knots[1];


                                    // A section takes part in the run when one of its knots lies
                                    // between ptBegin and ptEnd. Each knot is compared with both
                                    // points across the normal direction, and a product below zero
                                    // means opposite sides.
                                    if (Normal_S == 0)
                                    {
                                        A = P1.Y - ptBegin.Y;
                                        B = P1.Y - ptEnd.Y;
                                        C = P1p.Y - ptBegin.Y;
                                        D = P1p.Y - ptEnd.Y;
                                    }
                                    else if (double.IsInfinity(Normal_S))
                                    {
                                        A = P1.X - ptBegin.X;
                                        B = P1.X - ptEnd.X;
                                        C = P1p.X - ptBegin.X;
                                        D = P1p.X - ptEnd.X;
                                    }
                                    else
                                    {
                                        A = Normal_S * (P1.X - ptBegin.X) - (P1.Y - ptBegin.Y);
                                        B = Normal_S * (P1.X - ptEnd.X) - (P1.Y - ptEnd.Y);
                                        C = Normal_S * (P1p.X - ptBegin.X) - (P1p.Y - ptBegin.Y);
                                        D = Normal_S * (P1p.X - ptEnd.X) - (P1p.Y - ptEnd.Y);
                                    }

                                    if (A * B < 0 || C * D < 0)
                                    {
                                        start_lineidx_list.Add(ix);
                                    }
                                }

                                //CrossStitch 由line1抉擇
                                NodeInBC snoed = new NodeInBC();
                                NodeInBC enoed = new NodeInBC();
                                NodeInBC cnoed = new NodeInBC();
                                NodeInBC pnoed;
                                NodeInBC tempnoed;
                                int Line1_Start = -1;
                                int Line1_End = -1;
                                List<PointF> tempstitchpoints = new List<PointF>();
                                List<PointF> temppath = new List<PointF>();
                                MotifStitch.line s_line1;
                                MotifStitch.line s_line;
                                if (start_lineidx_list.Count > 0 && list2.Count > 0)  
                                {
                                    int next_lineidx = -1;
                                    int xx = 0;
                                    do
                                    {
                                        crp = CrossPoints[i, list2[xx]]; 
                                        int online_sectionidx1 = -1;
                                        // Only fully inside nodes are matched to a section, and
                                        // the search resumes from the last match, so sections are
                                        // taken in order.
                                        if (crp.state == 1)
                                        {
                                            //找online_sectionidx
                                            int sidx;
                                            if (next_lineidx < 0) sidx = 0; else sidx = next_lineidx;
                                            while (sidx < start_lineidx_list.Count)
                                            {
                                                s_line1 = mslout[start_lineidx_list[sidx]];
                                                if (clsFunction.CheckPointIsOnLine(s_line1.cut_knots[0], s_line1.cut_knots[1],crp.P,1))
                                                {
                                                    online_sectionidx1 = start_lineidx_list[sidx];
                                                    break;
                                                }
                                                sidx++;
                                            }
                                        }

                                        if (online_sectionidx1 >= 0)
                                        {
                                            s_line1 = mslout[start_lineidx_list[online_sectionidx1]];

                                            if (xx == 0)
                                            {
                                                // The run starts at the first node's KnotS when that
                                                // knot is on an outline. Otherwise it starts at the
                                                // section's first knot, which is also written as the
                                                // first stitch.
                                                if (crp.KnotS.CPs_Idx < 0)
                                                {
                                                    snoed = new NodeInBC(s_line1.CPs_Idx[0],  s_line1.CP_Idx[0],  s_line1.CP_t[0],  s_line1.cut_knots[0]);
                                                    tempstitchpoints.Add(snoed.P);
                                                }
                                                else
                                                    snoed = new NodeInBC(crp.KnotS);

                                                Line1_Start = online_sectionidx1;
                                                cnoed = new NodeInBC(snoed);

                                            }
                                            else if (online_sectionidx1 > next_lineidx && next_lineidx >= 0)
                                            {
                                                // A node on a later section is joined to the
                                                // stitches so far along the outline when both knots
                                                // share that outline.
                                                if (crp.KnotS.CPs_Idx >= 0 && cnoed.CPs_Idx == crp.KnotS.CPs_Idx)
                                                {
                                                    pnoed = new NodeInBC(crp.KnotS);
                                                    temppath = clsFunction.funRunningPathShortCut(clsFunction.RunningStep, CPs[pnoed.CPs_Idx].ToArray(), cnoed, pnoed);
                                                    tempstitchpoints = clsFunction.PointsAppend(tempstitchpoints, temppath);
                                                    cnoed = new NodeInBC(pnoed);
                                                }
                                                else
                                                {
                                                    bool tempb = false;
                                                    // When neither knot is on an outline, each outline
                                                    // is tested for a crossing of the straight step
                                                    // between them, stopping at the first one crossed.
                                                    if (crp.KnotS.CPs_Idx < 0 && cnoed.CPs_Idx == crp.KnotS.CPs_Idx)
                                                    {
                                                        for (int jj = 0; jj < CPs.Count; jj++)
                                                        {
                                                            List<NodeInBC> templist = new List<NodeInBC>();
                                                            tempb = clsFunction.GetIntersection(CPs[jj].ToArray(), cnoed.P, crp.KnotS.P, out templist); 
                                                            if (tempb)
                                                            {
                                                                break;
                                                            }
                                                        }
                                                    }


                                                    if (tempb)
                                                    {
                                                        // The sections between the previous one and this one
                                                        // are traced knot by knot, with running stitches
                                                        // where consecutive knots share an outline and
                                                        // straight steps where they do not.
                                                        for (int jj = next_lineidx; jj < online_sectionidx1; jj++)
                                                        {
                                                            MotifStitch.line s_line2 = mslout[start_lineidx_list[jj]];

                                                            pnoed = new NodeInBC(s_line2.CPs_Idx[0], s_line2.CP_Idx[0], s_line2.CP_t[0], s_line2.cut_knots[0]);
                                                            tempnoed = new NodeInBC(s_line2.CPs_Idx[1], s_line2.CP_Idx[1], s_line2.CP_t[1], s_line2.cut_knots[1]);


                                                            if (jj == next_lineidx)
                                                            {
                                                                if (cnoed.CPs_Idx < 0)
                                                                {
                                                                    tempstitchpoints.Add(tempnoed.P);
                                                                    cnoed = new NodeInBC(tempnoed);
                                                                }
                                                            }
                                                            else
                                                            {
                                                                if (cnoed.CPs_Idx == pnoed.CPs_Idx)
                                                                {
                                                                    temppath = clsFunction.funRunningPathShortCut(clsFunction.RunningStep, CPs[pnoed.CPs_Idx].ToArray(), cnoed, pnoed);
                                                                    tempstitchpoints = clsFunction.PointsAppend(tempstitchpoints, temppath);
                                                                    tempstitchpoints.Add(tempnoed.P);

                                                                }
                                                                else
                                                                {
                                                                    tempstitchpoints.Add(pnoed.P);
                                                                    tempstitchpoints.Add(tempnoed.P);
                                                                }
                                                                cnoed = new NodeInBC(tempnoed);

                                                            }


                                                            s_line = new line(s_line2);

                                                        }

                                                        //補足接縫上的線段
                                                        if (crp.KnotS.CPs_Idx < 0)
                                                            pnoed = new NodeInBC(s_line1.CPs_Idx[0], s_line1.CP_Idx[0], s_line1.CP_t[0], s_line1.cut_knots[0]);
                                                        else
                                                            pnoed = new NodeInBC(crp.KnotS);

                                                        if (cnoed.CPs_Idx == pnoed.CPs_Idx)
                                                        {
                                                            temppath = clsFunction.funRunningPathShortCut(clsFunction.RunningStep, CPs[pnoed.CPs_Idx].ToArray(), cnoed, pnoed);
                                                            tempstitchpoints = clsFunction.PointsAppend(tempstitchpoints, temppath);

                                                        }
                                                        cnoed = new NodeInBC(pnoed);
                                                    }
                                                }

                                            }
                                            // The node's own motif path follows, and its KnotE
                                            // becomes the current position.
                                            tempstitchpoints = clsFunction.PointsAppend(tempstitchpoints, crp.Path);
                                            cnoed = new NodeInBC(crp.KnotE);

                                            // The last node of the run fixes the end: its KnotE
                                            // when that is on an outline, otherwise the section's
                                            // second knot.
                                            if (xx == list2.Count-1)
                                            {
                                                if (crp.KnotE.CPs_Idx < 0)
                                                {
                                                    enoed = new NodeInBC( s_line1.CPs_Idx[1],  s_line1.CP_Idx[1],  s_line1.CP_t[1],  s_line1.cut_knots[1]);
                                                }
                                                else
                                                    enoed = new NodeInBC(crp.KnotE);

                                                Line1_End = online_sectionidx1;

                                                cnoed = new NodeInBC(enoed);

                                            }

                                            next_lineidx = online_sectionidx1;
                                            s_line = new line(s_line1);

                                        }

                                        xx++;
                                    
                                    } while (xx < list2.Count);
                                
                                    if (Line1_Start >= 0 && Line1_End >= 0)
                                    {
                                        // The sections from the first used to the last used are
                                        // replaced by one merged section from snoed to enoed,
                                        // whose path is the joined stitch and whose column list is
                                        // list2.
                                        start_lineidx_list = start_lineidx_list.GetRange(Line1_Start, (Line1_End - Line1_Start + 1));

                                        if (start_lineidx_list.Count > 0)
                                        {
                                            MotifStitch.line tmsout=mslout[start_lineidx_list[0]];
                                            MotifStitch.line tmsout1 = mslout[start_lineidx_list[start_lineidx_list.Count - 1]];

                                            s_line = new line(true);
                                            s_line.CP_Idx.Add(snoed.CP_Idx);
                                            s_line.CP_t.Add(snoed.CP_t);
                                            s_line.CPs_Idx.Add(snoed.CPs_Idx);
                                            s_line.cut_knots.Add(new PointF(snoed.P.X, snoed.P.Y));

                                            s_line.CP_Idx.Add(enoed.CP_Idx);
                                            s_line.CP_t.Add(enoed.CP_t);
                                            s_line.CPs_Idx.Add(enoed.CPs_Idx);
                                            s_line.cut_knots.Add(new PointF(enoed.P.X, enoed.P.Y));


                                            // Removal goes from the highest index down, so
                                            // removing one entry does not shift the indices still
                                            // to be checked.
                                            for (int m = mslout.Count - 1; m >= 0; m--)
                                            {
                                                if (start_lineidx_list.Contains(m))
                                                {
                                                    mslout.RemoveAt(m);
                                                    online_pidx.RemoveAt(m);
                                                    Path.RemoveAt(m);
                                                    Pass.RemoveAt(m);
                                                }
                                            }
                                            // The merged section goes where the first removed one
                                            // was, with an entry at the same index in all four
                                            // lists.
                                            mslout.Insert(start_lineidx_list[0], s_line);
                                            online_pidx.Insert(start_lineidx_list[0], list2);
                                            Path.Insert(start_lineidx_list[0], tempstitchpoints);
                                            Pass.Insert(start_lineidx_list[0], false);
                                            crossline.msline = mslout;
                                            crossline.online_pidx = online_pidx;
                                            crossline.Pass = Pass;

                                            CrossLine[i] = crossline;
                                        }
                                    }
                                }
                            }

                            // list2 may have been stored in online_pidx above, so a new list is
                            // created rather than clearing the stored one.
                            list2 = new List<int>();
                            // After a -1 node, the next run begins where this one ended.
                            if (crp.state == -1) ptBegin = new PointF(ptEnd.X, ptEnd.Y);
                        }

                    }
                    i++;
                }

 
            }
            catch (Exception ex)
            {
                throw new Exception("CrossPointsValidation:" + ex.Message);
            }
        }
        
        /// <summary>
        /// For each row, joins consecutive usable motif pieces (state &gt;= 0 with a path) into one
        /// path, bridging along the outline where one piece ends and the next starts on the same
        /// outline. The result is stored into the first empty section of the row, or added after
        /// the last one.
        /// </summary>
        private void GenCrossLineMotifPath()
        {
            try
            {
                int i, ii;
                int rows = CrossPoints.GetUpperBound(0) + 1;
                int columns = CrossPoints.GetUpperBound(1) + 1;
                i = 0;
                List<int> list2 = new List<int>();
                while (i < rows)
                {
                    for (ii = 0; ii < columns; ii++)
                    {
                        bool blnOn = false;
                        crosspoint crp = CrossPoints[i, ii];
                        bool blnadd = true;
                        // A node joins the run only when its state is 0 or 1 and its path has
                        // points.
                        if (crp.state < 0 || !(crp.Path.Count > 0))
                            blnadd = false;
                        else
                            list2.Add(ii);

                        // A run ends at the first unusable point or at the last column.
                        if ((!blnadd || ii == columns - 1) && list2.Count >0) blnOn = true;
                        if (blnOn)
                        {
                            List<PointF> tempstitchpoints=new List<PointF>();
                            List<PointF> temppath = new List<PointF>();
                            crosspoint cp1=new crosspoint();
                            int jj;

                            //兩端不在輪廓上時重新定位
                            for (jj = 0; jj < list2.Count; jj++)
                            {
                                // The first node's start, the last node's end, and any end whose
                                // outline differs from its neighbour's are moved onto an outline
                                // from the path's own first or last point, when they are not on
                                // one already.
                                crp = CrossPoints[i, list2[jj]];
                                bool blnstart = false;
                                bool blnend = false;
                                if (jj == 0 && crp.KnotS.CPs_Idx < 0) blnstart = true;
                                if (jj == list2.Count - 1 && crp.KnotE.CPs_Idx < 0) blnend = true;
                                if (jj - 1 >= 0 && crp.KnotS.CPs_Idx != CrossPoints[i, list2[jj - 1]].KnotE.CPs_Idx && crp.KnotS.CPs_Idx < 0) blnstart = true;
                                if (jj + 1 <= list2.Count - 1 && crp.KnotE.CPs_Idx != CrossPoints[i, list2[jj + 1]].KnotS.CPs_Idx && crp.KnotE.CPs_Idx < 0) blnend = true;
                                if (blnstart)
                                {
                                    NodeInBC tempnode = new NodeInBC();
                                    if (clsFunction.GetLocationOnBC_Point(CPs, crp.Path[0], out tempnode))
                                    {
                                        crp.KnotS = new NodeInBC(tempnode);
                                        // crp is a copy of the array element, so it is written
                                        // back to keep the new knot.
                                        CrossPoints[i, list2[jj]] = crp;
                                    }
                                }
                                if (blnend)
                                {
                                    NodeInBC tempnode = new NodeInBC();
                                    if (clsFunction.GetLocationOnBC_Point(CPs, crp.Path[crp.Path.Count - 1], out tempnode))
                                    {
                                        crp.KnotE = new NodeInBC(tempnode);
                                        CrossPoints[i, list2[jj]] = crp;
                                    }
                                }
                            }

                            jj = 0;
                            do
                            {
                                crp = CrossPoints[i, list2[jj]];

                                // Consecutive pieces whose end and start share an outline are
                                // linked by a running stitch along it; otherwise the paths are
                                // appended directly.
                                if (jj > 0 && cp1.KnotE.CPs_Idx == crp.KnotS.CPs_Idx && crp.KnotS.CPs_Idx>=0)
                                {
                                    temppath = clsFunction.funRunningPathShortCut(clsFunction.RunningStep, CPs[crp.KnotS.CPs_Idx].ToArray(), cp1.KnotE, crp.KnotS);
                                    tempstitchpoints = clsFunction.PointsAppend(tempstitchpoints, temppath);
                                }
                                tempstitchpoints = clsFunction.PointsAppend(tempstitchpoints, crp.Path);
                                // A copy of the node, so its KnotE can still be read when the next
                                // node is joined.
                                cp1 = new crosspoint(crp);
                                jj++;
                            } while (jj < list2.Count);
                            
                            


                            // The knots of the row run are the first node's KnotS and the last
                            // node's KnotE.
                            crp = CrossPoints[i, list2[0]];
                            NodeInBC knota = new NodeInBC(crp.KnotS);
                            crp = CrossPoints[i, list2[list2.Count - 1]];
                            NodeInBC knotb = new NodeInBC(crp.KnotE);
                          
                            ms_line crossline = CrossLine[i];
                            for (jj = 0; jj < crossline.Path.Count; jj++)
                            {
                                // Takes the first empty section, or the last section if none is
                                // empty. When the last section already has a path, a new section
                                // is added instead, so existing paths are never overwritten.
                                if (crossline.Path[jj].Count <= 0 || jj==crossline.Path.Count-1)
                                {
                                    if (crossline.Path[jj].Count > 0)
                                    {
                                        crossline.online_pidx.Add(new List<int>());
                                        crossline.Pass.Add(false);
                                        crossline.Path.Add(new List<PointF>(tempstitchpoints));
                                        // The extra section gets a line with both knots, which
                                        // keeps all four lists the same length.
                                        crossline.msline.Add(new line(true));
                                        int jjj = crossline.msline.Count - 1;
                                        crossline.msline[jjj].CPs_Idx.Add(knota.CPs_Idx);
                                        crossline.msline[jjj].CP_Idx.Add(knota.CP_Idx);
                                        crossline.msline[jjj].CP_t.Add(knota.CP_t);
                                        crossline.msline[jjj].cut_knots.Add(knota.P);
                                        crossline.msline[jjj].CPs_Idx.Add(knotb.CPs_Idx);
                                        crossline.msline[jjj].CP_Idx.Add(knotb.CP_Idx);
                                        crossline.msline[jjj].CP_t.Add(knotb.CP_t);
                                        crossline.msline[jjj].cut_knots.Add(knotb.P);
                                    }
                                    else
                                    {
                                        crossline.msline[jj].CPs_Idx.Clear();
                                        crossline.msline[jj].CP_Idx.Clear();
                                        crossline.msline[jj].CP_t.Clear();
                                        crossline.msline[jj].cut_knots.Clear();

                                        crossline.msline[jj].CPs_Idx.Add(knota.CPs_Idx);
                                        crossline.msline[jj].CP_Idx.Add(knota.CP_Idx);
                                        crossline.msline[jj].CP_t.Add(knota.CP_t);
                                        crossline.msline[jj].cut_knots.Add(knota.P);
                                        crossline.msline[jj].CPs_Idx.Add(knotb.CPs_Idx);
                                        crossline.msline[jj].CP_Idx.Add(knotb.CP_Idx);
                                        crossline.msline[jj].CP_t.Add(knotb.CP_t);
                                        crossline.msline[jj].cut_knots.Add(knotb.P);
                                        crossline.Path[jj] = new List<PointF>(tempstitchpoints);
                                    }
                                    // ms_line is a struct, but its lists are references. The copy
                                    // is written back so the row entry holds the same lists.
                                    CrossLine[i] = crossline;

                                    break;
                                }

                            }
                            list2 = new List<int>();
                        }

                    }
                    i++;
                }

            }
            catch (Exception ex)
            {
                throw new Exception("CrossPointsValidation:" + ex.Message);
            }
        }
        
        /// <summary>
        /// Not called within this class. It reports whether Node2 comes right before or right after
        /// Node1 (with wrap-around) in the sorted motif knots of their shared outline.
        /// </summary>
        private bool CheckNeighborMotifKnot(NodeInBC Node1, NodeInBC Node2)
        {
            try
            {
                if (Node1.CPs_Idx != Node2.CPs_Idx) return false;
                if (Node1.CPs_Idx < 0) return false;

                int cpidx = Node1.CPs_Idx;

                // Sorted_MotifKnots must have been built by funSortOutlineMotifKnots, with one
                // entry per outline.
                MotifKnots motlknots=Sorted_MotifKnots[cpidx];
                for (int jj = 0; jj < motlknots.Node.Count; jj++)
                {
                    NodeInBC node = motlknots.Node[jj];
                    // Knots are matched by their POS value, and the first equal one is used.
                    if (node.POS == Node1.POS)
                    {
                        int prev_jj = jj - 1;
                        int next_jj = jj + 1;

                        // Wrap-around makes the first and last knots on an outline neighbours.
                        // With a single knot, both neighbours are that knot.
                        if (prev_jj < 0) prev_jj = motlknots.Node.Count - 1;
                        if (next_jj > motlknots.Node.Count - 1) next_jj = 0;

                        node = motlknots.Node[prev_jj];
                        if (node.POS == Node2.POS)
                            return true;

                        node = motlknots.Node[next_jj];
                        if (node.POS == Node2.POS)
                            return true;
                        break;
                    }
                }

                return false;
                            

            }
            catch (Exception ex)
            {
                throw new Exception("CheckNeighborMotifKnot:" + ex.Message);
            }
        
        }

        /// <summary>
        /// Not called within this class. It returns the index of the section with the cut knot
        /// nearest to Node, or -1 when Lines is empty.
        /// </summary>
        private int GetSectionID(NodeInBC Node, List<line> Lines)
        {
            int n = -1;
            try
            {
                // NaN means no distance yet, so the first knot tested is taken as the nearest so
                // far.
                double mind = double.NaN;
                int t_n=-1;
                for (int xx = 0; xx < Lines.Count; xx++)
                {
                    line l = Lines[xx];

                    // Both knots of each section are tried, so every line in Lines needs at least
                    // two knots. Ties keep the earlier section.
                    double tempd = clsFunction.GetTwoPointDistance(Node.P, l.cut_knots[0]);
                    if (double.IsNaN(mind) || mind > tempd)
                    {
                        mind = tempd;
                        t_n = xx;
                    }

                    tempd = clsFunction.GetTwoPointDistance(Node.P, l.cut_knots[1]);
                    if (double.IsNaN(mind) || mind > tempd)
                    {
                        mind = tempd;
                        t_n = xx;
                    }
                }

                n = t_n;

                return n;
            }
            catch (Exception ex)
            {
                throw new Exception("GetSectionID:" + ex.Message);
            }

        }

        /// <summary>
        /// A stub that always returns false and leaves node unchanged.
        /// </summary>
        private bool GetExtendNode(NodeInBC Knot, ref NodeInBC node)
        {
            return false;
        }

        /// <summary>
        /// 求出每一交點的填繡路徑
        /// </summary>
        private void GenCrossPointMotifPath()
        {
            try
            {
                float SO_Length = Convert.ToSingle(SO_L);

                // MotifAngle holds a system angle by now, and it is turned into radians for the
                // rotation.
                double Motif_Angle_thida = MotifAngle / 180 * Math.PI;


                int rows = CrossPoints.GetUpperBound(0) + 1;
                int columns = CrossPoints.GetUpperBound(1) + 1;

                int i, ii;
                i = ii = 0;
                // This is a do/while, so an empty grid (0 rows or 0 columns) would index [0,0] and
                // fail. Callers rely on GenCrossPoints having filled the grid.
                do
                {
                    ii = 0;
                    do
                    {
                        crosspoint cpoint = CrossPoints[i, ii];
                        int oddeven = 0;
                        int remainder;
                        // Column parity picks the template: remainder 0 gives oddeven 2 and the
                        // even template, and remainder 1 gives the odd one. For example, column 3
                        // has remainder 1 and uses the odd template.
                        Math.DivRem(ii, 2, out remainder);
                        if (remainder == 0)
                            oddeven = 2;
                        else
                            oddeven = 1;

                        List<PointF> list2 = new List<PointF>();
                        // Each node gets a new list, so no two nodes share a path list.
                        funEvenOddMotifPath(Motif_Angle_thida, cpoint.P, oddeven,ref list2);

                        CrossPoints[i, ii].Path = list2;

                        ii++;
                    } while (ii < columns);
                    i++;
                } while (i < rows);



            }
            catch (Exception ex)
            {
                throw new Exception("GenCrossPointMotifPath:" + ex.Message);
            }
        }

        /// <summary>
        /// 填繡+修整
        /// </summary>
        /// <returns>OLD version</returns>
        private List<List<List<PointF>>> PasteMotif()
        {
            List<List<List<PointF>>> return_stitchpoints = new List<List<List<PointF>>>();
            try
            {
                if (!(CrossLine1.Count > 0 && CrossLine1[0].cut_knots.Count > 0)) return return_stitchpoints;

                PointF pr11 = CrossLine1[0].cut_knots[0];
                PointF pr12 = CrossLine1[0].cut_knots[1];

                double ctha, a_cos_ctha, a_sin_ctha;

                // The motif angle comes from the first line's first two knots, not from
                // MotifAngle.
                double tempR = clsFunction.GetTwoPointDistance(pr12, pr11);
                a_sin_ctha = (pr12.Y - pr11.Y) / tempR;
                a_cos_ctha = (pr12.X - pr11.X) / tempR;

                // Rounding can push the ratios just past -1 or 1, where Asin and Acos return NaN.
                // Clamping keeps them in range.
                if (a_sin_ctha < -1) a_sin_ctha = -1;
                else if (a_sin_ctha > 1) a_sin_ctha = 1;
                if (a_cos_ctha < -1) a_cos_ctha = -1;
                else if (a_cos_ctha > 1) a_cos_ctha = 1;
                //判定象限求出角度
                a_sin_ctha = Math.Asin(a_sin_ctha);
                a_cos_ctha = Math.Acos(a_cos_ctha);
                // Quadrant selection. For example, a direction of (-1, -1) has an Acos of 135
                // degrees, and the third branch gives 360 - 135 = 225 degrees. The remaining
                // directions use Asin plus a full turn, which for positive X is the same rotation
                // as Asin.
                if (a_sin_ctha == a_cos_ctha) ctha = a_sin_ctha;
                else if (pr12.X - pr11.X < 0 && pr12.Y - pr11.Y > 0) ctha = a_cos_ctha;
                else if (pr12.X - pr11.X < 0 && pr12.Y - pr11.Y < 0) ctha = -a_cos_ctha + 2 * Math.PI;
                else ctha = a_sin_ctha + 2 * Math.PI;

                int idx1, idx2;

                // One list per grid row, holding that row's motif pieces in column order.
                for (idx1 = 0; idx1 <= CrossPoints.GetUpperBound(0); idx1++)
                {
                    List<List<PointF>> stringline = new List<List<PointF>>();
                    bool blnflag = true;
                    for (idx2 = 0; idx2 <= CrossPoints.GetUpperBound(1); idx2++)
                    {
                        crosspoint cpoint = CrossPoints[idx1, idx2];
                        if (cpoint.state != -1)
                        {
                            List<PointF> tempmotifpath = new List<PointF>();
                            int oddeven = 0;
                            int remainder;
                            Math.DivRem(idx2, 2, out remainder);
                            if (remainder == 0)
                                oddeven = 2;
                            else
                                oddeven = 1;

                            funEvenOddMotifPath(ctha, cpoint.P, oddeven,ref tempmotifpath);

                            if (cpoint.state == 0 || cpoint.state == -1)
                            {
                                List<List<PointF>> stepmotif = new List<List<PointF>>();
                                int lastidx=0;
                                if (cpoint.line1_pidx.Count > 0)
                                {
                                    lastidx = CrossLine1[idx1].CPs_Idx[cpoint.line1_pidx[0]];
                                }

                                for (int i = 0; i < stepmotif.Count; i++)
                                {
                                    if (!blnflag && i == 0 && (local_Stitch_Points.Count > 0))
                                    {
                                        PointF tempo = local_Stitch_Points[local_Stitch_Points.Count-1][local_Stitch_Points[local_Stitch_Points.Count - 1].Count-1];
                                        double dtemp=clsFunction.GetTwoPointDistance(tempo,(stepmotif[i])[0]);
                                        double linkgap = H_Spacing + clsFunction.ConvertToPixel(n_w);

                                        if (dtemp < linkgap)
                                            (stepmotif[i]).Insert(0, tempo);

                                    }

                                    stringline.Add(new List<PointF>((stepmotif[i])));
                                    local_Stitch_Points.Add(new List<PointF>(stepmotif[i]));

                                }
                                if (stepmotif.Count > 0) blnflag = false;
                            }
                            else
                            {
                                // Once a piece has been placed in this row, a fully inside motif
                                // starts at the last point of the previous piece, so the row
                                // continues as one line.
                                if (!blnflag && local_Stitch_Points.Count > 0)
                                {
                                    PointF tempo = local_Stitch_Points[local_Stitch_Points.Count - 1][local_Stitch_Points[local_Stitch_Points.Count - 1].Count - 1];

                                    tempmotifpath.Insert(0, tempo);
                                }

                                stringline.Add(new List<PointF>(tempmotifpath));
                                // Each piece is stored twice: in the row's list and in
                                // local_Stitch_Points.
                                local_Stitch_Points.Add(new List<PointF>(tempmotifpath));
                                blnflag = false;

                            }


                        }

                    }
                    return_stitchpoints.Add(stringline);
                }
                return return_stitchpoints;
            }
            catch (Exception ex)
            {
                throw new Exception("PasteMotif:" + ex.Message);
            }
        }

        /// <summary>
        /// 填繡+修整 (依線段上的交點切割填繡並保留可行繡的部分)
        /// </summary>
        /// <returns>new version</returns>
        private List<List<List<PointF>>> PasteMotif_New()
        {
            List<List<List<PointF>>> return_stitchpoints = new List<List<List<PointF>>>();
            try
            {
                if (!(CrossLine1.Count > 0 && CrossLine1[0].cut_knots.Count > 0)) return return_stitchpoints;

                PointF pr11 = CrossLine1[0].cut_knots[0];
                PointF pr12 = CrossLine1[0].cut_knots[1];

                double ctha, a_cos_ctha, a_sin_ctha;

                double tempR = clsFunction.GetTwoPointDistance(pr12, pr11);
                a_sin_ctha = (pr12.Y - pr11.Y) / tempR;
                a_cos_ctha = (pr12.X - pr11.X) / tempR;

                if (a_sin_ctha < -1) a_sin_ctha = -1;
                else if (a_sin_ctha > 1) a_sin_ctha = 1;
                if (a_cos_ctha < -1) a_cos_ctha = -1;
                else if (a_cos_ctha > 1) a_cos_ctha = 1;
                //判定象限求出角度
                a_sin_ctha = Math.Asin(a_sin_ctha);
                a_cos_ctha = Math.Acos(a_cos_ctha);
                if (a_sin_ctha == a_cos_ctha) ctha = a_sin_ctha;
                else if (pr12.X - pr11.X < 0 && pr12.Y - pr11.Y > 0) ctha = a_cos_ctha;
                else if (pr12.X - pr11.X < 0 && pr12.Y - pr11.Y < 0) ctha = -a_cos_ctha + 2 * Math.PI;
                else ctha = a_sin_ctha + 2 * Math.PI;

                int i, ii;

                double Motif_Angle_thida = MotifAngle / 180 * Math.PI;

                // Rows follow CrossLine. Within a row, sections are visited in order, stopping at
                // the first one with no grid columns.
                for (i = 0; i < CrossLine.Count; i++)
                {

                    List<List<PointF>> stringline = new List<List<PointF>>();
                    bool doubleflag = true;

                    for (ii = 0; ii < CrossLine[i].online_pidx.Count; ii++)
                    {
                        List<int> LinePoints = CrossLine[i].online_pidx[ii];
                        if (!(LinePoints.Count > 0)) break;

                        // Outline indices of the section's two ends, used to choose which outline
                        // cuts a partial motif.
                        int XE1 = CrossLine[i].msline[ii].CPs_Idx[0];
                        int XE2 = CrossLine[i].msline[ii].CPs_Idx[1];


                        int knot;

                        for (knot = 0; knot < LinePoints.Count; knot++)
                        {
                            crosspoint cpoint = CrossPoints[i, LinePoints[knot]];
                            if (cpoint.state != -1)
                            {
                                List<PointF> tempmotifpath = new List<PointF>();
                                int oddeven = 0;
                                int remainder;
                                Math.DivRem(LinePoints[knot], 2, out remainder);
                                if (remainder == 0)
                                    oddeven = 2;
                                else
                                    oddeven = 1;

                                funEvenOddMotifPath(ctha, cpoint.P, oddeven, ref tempmotifpath);

                                if (cpoint.state == 0 || cpoint.state == -1)
                                {
                                    List<List<PointF>> stepmotif = new List<List<PointF>>();

                                    //前兩點用線段起點的輪廓切割,其餘用終點的輪廓
                                    List<int> nearest_outline = new List<int>();
                                    if (knot == 0 || knot == 1)
                                        nearest_outline.Add(XE1);
                                    else
                                        nearest_outline.Add(XE2);
                                    // funCutMotifPath splits the motif at that outline into pieces
                                    // that lie inside the fill.
                                    stepmotif = funCutMotifPath(nearest_outline, cpoint.P, tempmotifpath);

                                    for (int j = 0; j < stepmotif.Count; j++)
                                    {
                                        if (!doubleflag && j == 0 && local_Stitch_Points.Count > 0)
                                        {
                                            PointF tempo = local_Stitch_Points[local_Stitch_Points.Count - 1][local_Stitch_Points[local_Stitch_Points.Count - 1].Count - 1];
                                            // A piece is connected to the previous one only when
                                            // its first point is closer than one column pitch to
                                            // that piece's last point. With a pitch of 40, a gap
                                            // of 35 is bridged and a gap of 45 is not.
                                            double dtemp = clsFunction.GetTwoPointDistance(tempo, stepmotif[j][0]);
                                            double linkgap = H_Spacing + clsFunction.ConvertToPixel(n_w);
                                            if (dtemp < linkgap)
                                                stepmotif[j].Insert(0, tempo);
                                        }
                                        stringline.Add(new List<PointF>(stepmotif[j]));
                                        local_Stitch_Points.Add(new List<PointF>(stepmotif[j]));
                                    }
                                    if (stepmotif.Count > 0) doubleflag = false;

                                }
                                else
                                {
                                    if (!doubleflag && local_Stitch_Points.Count > 0)
                                    {
                                        PointF tempo = local_Stitch_Points[local_Stitch_Points.Count - 1][local_Stitch_Points[local_Stitch_Points.Count - 1].Count - 1];

                                        tempmotifpath.Insert(0, tempo);
                                    }
                                    stringline.Add(new List<PointF>(tempmotifpath));
                                    local_Stitch_Points.Add(new List<PointF>(tempmotifpath));

                                    doubleflag = false;
                                }

                            }
                        }
                    }
                    // Rows with no pieces are left out, so indices in the result need not match
                    // row indices.
                    if (stringline.Count > 0) return_stitchpoints.Add(stringline);
                }


                return return_stitchpoints;
            }
            catch (Exception ex)
            {
                throw new Exception("PasteMotif_New:" + ex.Message);
            }
        }

        /// <summary>
        /// 依交點序列生成刺繡路徑
        /// </summary>
        /// <param name="sp"></param>
        /// <param name="lineidx"></param>
        /// <param name="line_sectionidx"></param>
        /// <param name="sorttype"></param>
        /// <returns></returns>
        private List<PointF> PasteMotif_New(List<crossstitchpoint> sp, int lineidx, int line_sectionidx, int sorttype)
        {
            List<List<PointF>> return_stitchpoints = new List<List<PointF>>();
            List<PointF> stringline = new List<PointF>();

            if (!(sp.Count > 0)) return stringline;

            // The section's two knots are the border points where the stitch enters and leaves.
            MotifStitch.line crossline1 = CrossLine[lineidx].msline[line_sectionidx];
            NodeInBC startnotd = new NodeInBC(crossline1.CPs_Idx[0], crossline1.CP_Idx[0], crossline1.CP_t[0], crossline1.cut_knots[0]);
            NodeInBC endnotd = new NodeInBC(crossline1.CPs_Idx[1], crossline1.CP_Idx[1], crossline1.CP_t[1], crossline1.cut_knots[1]);
            PointF pr11 = startnotd.P;
            PointF pr12 = endnotd.P;

            try
            {
                float SO_Length = Convert.ToSingle(SO_L);
                int i, ii;
                double Motif_Angle_thida = MotifAngle / 180 * Math.PI;

                stringline = new List<PointF>();

                //先做出填繡段路徑
                for (i = 0; i < sp.Count; i++)
                {
                    crosspoint cpoint = CrossPoints[sp[i].idx1, sp[i].idx2];
                    if (cpoint.state == -1) continue;


                    int oddeven = 0;
                    int remainder;
                    Math.DivRem(sp[i].idx2, 2, out remainder);
                    if (remainder == 0)
                        oddeven = 2;
                    else
                        oddeven = 1;



                    List<PointF> tempmotifpath = new List<PointF>();
                    funEvenOddMotifPath(Motif_Angle_thida, cpoint.P, oddeven, ref tempmotifpath);

                    int idx1 = sp[i].idx1;
                    int idx2 = sp[i].idx2;

 

                    if (cpoint.state == 0 || cpoint.state == -1)
                    {
                        List<List<PointF>> stepmotif = new List<List<PointF>>();
                        List<int> nearest_outline = funGetNearestOutline(idx1, idx2);

                        if (stepmotif.Count > 0)
                        {
                            stringline = new List<PointF>();
                            for (int j = 0; j < stepmotif.Count; j++) stringline.AddRange(stepmotif[j]);
                            if (sorttype == -1) stringline.Reverse();
                            return_stitchpoints.Add(new List<PointF>(stringline));
                        }


                    }
                    else
                    {
                        // Fully inside motifs are copied point by point and reversed when walking
                        // with sorttype -1.
                        stringline = new List<PointF>();
                        for (int j = 0; j < tempmotifpath.Count; j++) stringline.Add(new PointF(tempmotifpath[j].X, tempmotifpath[j].Y));
                        if (sorttype == -1) stringline.Reverse();

                        return_stitchpoints.Add(new List<PointF>(stringline));
                    }

                    // Marks the node as stitched in the grid.
                    CrossPoints[idx1, idx2].Pass = true;


                }

                //處理需連結的兩端及轉折

                List<PointF> templine = new List<PointF>();
                // The result opens at the entry knot: the first knot when going forward, the
                // second in reverse.
                if (sorttype == 1) templine.Add(new PointF(pr11.X, pr11.Y));
                else templine.Add(new PointF(pr12.X, pr12.Y));



                stringline = new List<PointF>();
                i = 0;
                //串接所有路徑
                while (i < return_stitchpoints.Count)
                {
                    for (ii = 0; ii < return_stitchpoints[i].Count; ii++) stringline.Add(new PointF(return_stitchpoints[i][ii].X, return_stitchpoints[i][ii].Y));
                    i++;
                }

                if (stringline.Count > 0)
                {
                    List<PointF> templine2 = new List<PointF>();
                    // Running stitches along the entry outline lead from the knot to the first
                    // motif point, and along the exit outline from the last motif point to the
                    // exit knot.
                    if (sorttype == 1) templine2 = clsFunction.OutlineRunningShortCut(pr11, stringline[0], clsFunction.RunningStep, CPs[startnotd.CPs_Idx]);
                    else templine2 = clsFunction.OutlineRunningShortCut(pr12, stringline[0], clsFunction.RunningStep, CPs[endnotd.CPs_Idx]);

                    templine = clsFunction.PointsAppend(templine, templine2);
                    //補輪廓
                    templine = clsFunction.PointsAppend(templine, stringline);
                    //補輪廓

                    if (sorttype == 1) templine2 = clsFunction.OutlineRunningShortCut(stringline[stringline.Count - 1], pr12, clsFunction.RunningStep, CPs[endnotd.CPs_Idx]);
                    else templine2 = clsFunction.OutlineRunningShortCut(stringline[stringline.Count - 1], pr11, clsFunction.RunningStep, CPs[startnotd.CPs_Idx]);
                    templine = clsFunction.PointsAppend(templine, templine2);

                }
                // The result ends at the exit knot, so it starts and ends on the border even when
                // no motif was placed.
                if (sorttype == 1) templine.Add(new PointF(pr12.X, pr12.Y));
                else templine.Add(new PointF(pr11.X, pr11.Y));

                return templine;
            }
            catch (Exception ex)
            {
                throw new Exception("PasteMotif_New:" + ex.Message);
            }
        }


        /// <summary>
        /// 過濾切割後的填繡片段
        /// </summary>
        /// <param name="CuttedMotif"></param>
        /// <param name="knot1"></param>
        /// <param name="knot2"></param>
        /// <returns></returns>
        private List<List<PointF>> funCutMotifPathFilter(List<List<PointF>> CuttedMotif, PointF knot1, PointF knot2)
        {
            List<List<PointF>> return_stitchpoints = new List<List<PointF>>();

            try
            {
                int i, ii, iii;
                //把有刺繡的圖集合在一個大圖中
                System.Drawing.Drawing2D.GraphicsPath gf = new System.Drawing.Drawing2D.GraphicsPath();
                // Builds one path from all closed outlines. With the path's default alternate
                // fill, points inside an inner outline count as outside for IsVisible.
                for (i = 0; i < CPs.Count; i++)
                {
                    if (CP_closestate[i])
                    {
                        gf.AddBeziers(CPs[i].ToArray());
                        gf.CloseFigure();
                    }
                }

                // Equal X for knot1 and knot2 makes S infinite and normal_S -0.
                double S = (knot1.Y - knot2.Y) / (knot1.X - knot2.X);
                // Slope of the perpendicular to the knot1–knot2 direction, passed to
                // CheckPointIsInLineArea.
                double normal_S = -1 * (1 / S);

                for (i = 0; i < CuttedMotif.Count; i++)
                {
                    bool blnmove = false;
                    for (ii = 0; ii < CuttedMotif[i].Count; ii++)
                    {
                        PointF auxP = CuttedMotif[i][ii];
                        // Only a piece with at least one point inside the fill is measured. The
                        // first such point triggers one pass over the whole piece, and then the
                        // scan of that piece stops.
                        if (gf.IsVisible(auxP))
                        {
                            int foundin = 0, foundout = 0;
                            int currentst = 0;
                            int previousst = 0;
                            double distIn = 0, distOut = 0;
                            for (iii = 0; iii < CuttedMotif[i].Count; iii++)
                            {

                                auxP = CuttedMotif[i][iii];
                                // Each point is classed as in or out of the band between knot1 and
                                // knot2, as CheckPointIsInLineArea decides from the perpendicular
                                // slope.
                                if (clsFunction.CheckPointIsInLineArea(normal_S, knot1, knot2, auxP))
                                {
                                    foundin++;
                                    currentst = 1;
                                }
                                else
                                {
                                    foundout++;
                                    currentst = 2;
                                }
                                // Length is counted only for segments whose two ends have the same
                                // class, so a segment crossing the band edge counts for neither
                                // side. For example, classes in, in, out, out with unit steps give
                                // distIn 1 and distOut 1.
                                if (previousst == currentst)
                                {
                                    if (currentst == 1) distIn += clsFunction.GetTwoPointDistance(CuttedMotif[i][iii - 1], auxP);
                                    else distOut += clsFunction.GetTwoPointDistance(CuttedMotif[i][iii - 1], auxP);
                                }
                                previousst = currentst;
                            }
                            // A piece is kept only when more of its length lies in the band than
                            // out of it; equal lengths drop it.
                            if (distIn > distOut) blnmove = true;

                            break;

                        }

                    }
                    if (blnmove) return_stitchpoints.Add(CuttedMotif[i]);
                }

                return return_stitchpoints;

            }
            catch (Exception ex)
            {
                throw new Exception("funCutMotifPathFilter:" + ex.Message);

            }


        }

        /// <summary>
        /// 取得交點相關的外輪廓CPs序號
        /// </summary>
        /// <param name="idx1"></param>
        /// <param name="idx2"></param>
        /// <returns></returns>
        private List<int> funGetNearestOutline(int idx1, int idx2)
        {
            List<int> return_nearestoutlines = new List<int>();
            try
            {
                int i;
                crosspoint crsP = CrossPoints[idx1, idx2];
                // Each recorded knot index is mapped through the row's CrossLine1 entry to an
                // outline index. Negative knot indices and -1 outlines are skipped, and each
                // outline is listed once.
                if (crsP.line1_pidx.Count > 0)
                {
                    for (i = 0; i < crsP.line1_pidx.Count; i++)
                    {
                        if (crsP.line1_pidx[i] < 0) continue;
                        int idx = CrossLine1[idx1].CPs_Idx[crsP.line1_pidx[i]];
                        if (idx >= 0 && !return_nearestoutlines.Contains(idx)) return_nearestoutlines.Add(idx);
                    }
                }
                else
                    return_nearestoutlines.Add(0);

                // A node with no recorded knots falls back to outline 0, the outer outline. Knots
                // that map only to -1 give an empty list.
                return return_nearestoutlines;
            }
            catch (Exception ex)
            {
                throw new Exception("funGetNearestOutline:" + ex.Message);
            }
        }

        /// <summary>
        /// 依指定的CP切割填繡路徑
        /// </summary>
        /// <param name="CPsIdx"></param>
        /// <param name="StartP"></param>
        /// <param name="S"></param>
        /// <param name="TurnedMotif"></param>
        private void funCutMotifPath(int CPsIdx, PointF StartP, double S, ref List<PointF> TurnedMotif)
        {
            try
            {
                int i, ii, tempcount;
                PointF[] cut_knots = new PointF[3];//最多會有幾個割點
                float[] cut_knots_t = new float[3];
                PointF[] bc_controlp = new PointF[4];
                int SolveNum = 0;
                PointF jkn;

                System.Drawing.Drawing2D.GraphicsPath gf = new System.Drawing.Drawing2D.GraphicsPath();
                // templd is the one outline whose crossings are solved, and gf holds all closed
                // outlines for the inside and border tests.
                PointF[] templd = CPs[CPsIdx].ToArray();
                Pen pen = new Pen(Color.Black);
                //將CP生成Graphics路徑
                for (i = 0; i < CPs.Count; i++)
                {
                    if (CP_closestate[i])
                    {
                        gf.AddBeziers(CPs[i].ToArray());
                        gf.CloseFigure();
                    }
                }

                List<PointF> tempst = new List<PointF>();
                PointF tempo;
                PointF tempo2;
                // Each pair of consecutive motif points is one stitch segment, and each is cut on
                // its own.
                for (i = 1; i < TurnedMotif.Count; i++)
                {
                    tempo = TurnedMotif[i - 1];
                    tempo2 = TurnedMotif[i];
                    // Slope of this stitch segment; equal X values make it infinite.
                    S = (tempo.Y - tempo2.Y) / (tempo.X - tempo2.X);
                    bool outof_outline1 = gf.IsOutlineVisible(tempo, pen);
                    bool outof_outline2 = gf.IsOutlineVisible(tempo2, pen);

                    bool outvisble1 = gf.IsVisible(tempo);
                    bool outvisble2 = gf.IsVisible(tempo2);
                    List<PointF> greenp = new List<PointF>();
                    ii = 0;

                    // Walks templd one cubic segment at a time, with end points shared between
                    // segments.
                    do
                    {
                        bc_controlp[0] = templd[ii];
                        bc_controlp[1] = templd[++ii];
                        bc_controlp[2] = templd[++ii];
                        bc_controlp[3] = templd[++ii];

                        //利用cubic求解交點
                        if (clsFunction.CheckIntersection(bc_controlp, tempo, S, out jkn))
                        {

                            SolveNum = clsFunction.CubicEquationSolver(bc_controlp, S, tempo, out cut_knots, out cut_knots_t);
                            if (SolveNum > 0)
                            {
                                for (tempcount = 0; tempcount < SolveNum; tempcount++)
                                {
                                    // Only crossings that lie between the two motif points are
                                    // kept.
                                    if (clsFunction.CheckPointIsOnLine(tempo, tempo2, cut_knots[tempcount], 1))//需判斷是否切在線段兩端內
                                        greenp.Add(new PointF(cut_knots[tempcount].X, cut_knots[tempcount].Y));
                                }
                            }
                        }
                    } while (ii < templd.Length - 1);
                    //檢視所有屬於TurnedMotif上的CP交點
                    if (greenp.Count <= 0)
                    {
                        // Without crossings, the segment is kept whole when both ends are inside,
                        // or when both ends are on the border and the midpoint is inside.
                        bool blninside = false;
                        if (outvisble1 && outvisble2) blninside = true;
                        else if (outof_outline1 && outof_outline2)
                        {
                            PointF middle = new PointF((tempo.X + tempo2.X) / 2, (tempo.Y + tempo2.Y) / 2);
                            if (gf.IsVisible(middle)) blninside = true;
                        }
                        if (blninside)
                        {
                            greenp.Add(new PointF(tempo.X, tempo.Y));
                            greenp.Add(new PointF(tempo2.X, tempo2.Y));
                        }
                    }
                    else
                    {
                        // Ends that are inside or on the border are added around the crossings, so
                        // kept stretches start and end at real points.
                        if (outvisble1 || outof_outline1) greenp.Insert(0, new PointF(tempo.X, tempo.Y));
                        if (outvisble2 || outof_outline2) greenp.Add(new PointF(tempo2.X, tempo2.Y));

                        double[] distance_greenline = new double[greenp.Count];
                        int[] distance_greenlineidx = new int[greenp.Count];
                        for (ii = 0; ii < greenp.Count; ii++)
                        {
                            // Points are ordered by distance from the segment's first end, so they
                            // run along the segment.
                            distance_greenline[ii] = clsFunction.GetTwoPointDistance(greenp[ii], tempo);
                            distance_greenlineidx[ii] = ii;
                        }
                        for (ii = 0; ii < distance_greenline.Length - 1; ii++)
                        {
                            for (int jj = ii + 1; jj < distance_greenline.Length; jj++)
                            {
                                if (distance_greenline[jj] < distance_greenline[jj - 1])
                                {
                                    double swap_value = distance_greenline[jj - 1];
                                    distance_greenline[jj - 1] = distance_greenline[jj];
                                    distance_greenline[jj] = swap_value;
                                    int idxswap = distance_greenlineidx[jj - 1];
                                    distance_greenlineidx[jj - 1] = distance_greenlineidx[jj];
                                    distance_greenlineidx[jj] = idxswap;
                                }
                            }
                        }

                        List<PointF> greenp1 = new List<PointF>(greenp);
                        greenp = new List<PointF>();
                        for (ii = 0; ii < distance_greenlineidx.Length; ii++) greenp.Add(new PointF(greenp1[distance_greenlineidx[ii]].X, greenp1[distance_greenlineidx[ii]].Y));


                        // Drops points that do not bound an inside stretch. Inside on both sides
                        // means an interior point. Outside on both sides removes the point,
                        // together with the first or last point when it sits next to it. Outside
                        // on one side only drops the neighbour on that side.
                        List<int> repetitive_p = new List<int>();
                        for (ii = 1; ii < greenp.Count - 1; ii++)
                        {

                            PointF gp = greenp[ii - 1];
                            PointF gp1 = greenp[ii];
                            PointF gp2 = greenp[ii + 1];
                            PointF i1 = new PointF((gp.X + gp1.X) / 2, (gp.Y + gp1.Y) / 2);
                            PointF i2 = new PointF((gp1.X + gp2.X) / 2, (gp1.Y + gp2.Y) / 2);

                            bool inarea1 = gf.IsVisible(i1);
                            bool inarea2 = gf.IsVisible(i2);

                            if (inarea1 && inarea2) repetitive_p.Add(ii);
                            else if (!inarea1 && !inarea2)
                            {
                                if (ii == 1) repetitive_p.Add(ii - 1);
                                repetitive_p.Add(ii);
                                if (ii != 1 && ii == greenp.Count - 2) repetitive_p.Add(ii + 1);
                            }
                            else if (inarea1 && !inarea2)
                            {
                                repetitive_p.Add(ii + 1);
                            }
                            else if (!inarea1 && inarea2)
                            {
                                repetitive_p.Add(ii - 1);
                            }
                        }
                        for (ii = repetitive_p.Count - 1; ii >= 0; ii--) greenp.RemoveAt(repetitive_p[ii]);

                        //切割點需為偶數
                        int remainder;
                        Math.DivRem((int)greenp.Count, 2, out remainder);
                        // An odd count cannot pair into stretches. The method then returns and
                        // leaves TurnedMotif as it was.
                        if (remainder != 0) return;


                    }

                    for (ii = 0; ii < greenp.Count; ii++) tempst.Add(new PointF(greenp[ii].X, greenp[ii].Y));

                }

                // TurnedMotif is replaced only when at least one point was kept.
                if (tempst.Count > 0)
                {
                    //所有交點被整理到tempst,將tempst生成為TurnedMotif
                    TurnedMotif = new List<PointF>(tempst);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("funCutMotifPath:" + ex.Message);
            }

        }

        /// <summary>
        /// 依CP切割填繡路徑並分成多個片段
        /// </summary>
        /// <param name="CPsIdx"></param>
        /// <param name="StartP"></param>
        /// <param name="TurnedMotif"></param>
        /// <returns></returns>
        private List<List<PointF>> funCutMotifPath(List<int> CPsIdx, PointF StartP, List<PointF> TurnedMotif)
        {
            List<List<PointF>> return_stitchpoints = new List<List<PointF>>();

            try
            {
                int i, ii, tempcount;
                PointF[] cut_knots = new PointF[3];//最多會有幾個割點
                float[] cut_knots_t = new float[3];
                PointF[] bc_controlp = new PointF[4];
                int SolveNum = 0;
                PointF jkn;

                System.Drawing.Drawing2D.GraphicsPath gf = new System.Drawing.Drawing2D.GraphicsPath();
                // Crossings are solved against the first outline in CPsIdx, and gf holds all
                // closed outlines for the inside tests.
                PointF[] templd = CPs[CPsIdx[0]].ToArray();
                Pen pen = new Pen(Color.Black);
                //將CP生成Graphics路徑
                for (i = 0; i < CPs.Count; i++)
                {
                    if (CP_closestate[i])
                    {
                        gf.AddBeziers(CPs[i].ToArray());
                        gf.CloseFigure();
                    }
                }
                double S;
                List<PointF> tempst = new List<PointF>();

                // Each stitch segment is cut separately, and tempst carries the open inside
                // stretch from one segment to the next.
                for (i = 1; i < TurnedMotif.Count; i++)
                {
                    PointF tempo = TurnedMotif[i - 1];
                    PointF tempo2 = TurnedMotif[i];
                    // Equal X values give an infinite slope here.
                    S = (tempo.Y - tempo2.Y) / (tempo.X - tempo2.X);


                    bool outvisble1 = gf.IsVisible(tempo);
                    bool outvisble2 = gf.IsVisible(tempo2);
                    List<PointF> greenp = new List<PointF>();
                    ii = 0;
                    do
                    {
                        bc_controlp[0] = templd[ii];
                        bc_controlp[1] = templd[++ii];
                        bc_controlp[2] = templd[++ii];
                        bc_controlp[3] = templd[++ii];

                        //利用cubic求解交點
                        if (clsFunction.CheckIntersection(bc_controlp, tempo, tempo2, out jkn))
                        {

                            SolveNum = clsFunction.CubicEquationSolver(bc_controlp, S, tempo, out cut_knots, out cut_knots_t);
                            if (SolveNum > 0)
                            {
                                for (tempcount = 0; tempcount < SolveNum; tempcount++)
                                {
                                    if (clsFunction.CheckPointIsOnLine(tempo, tempo2, cut_knots[tempcount], 1)) //需判斷是否切在線段兩端內
                                        greenp.Add(new PointF(cut_knots[tempcount].X, cut_knots[tempcount].Y));
                                }
                            }
                        }
                    } while (ii < templd.Length - 1);

                    // Set when the segment starts outside the fill, so an open stretch has to be
                    // closed before the new inside part begins.
                    bool halfattached = false;

                    if (greenp.Count <= 0)
                    {
                        // Without crossings, the segment counts as inside when both ends are
                        // inside or when its midpoint is.
                        bool state1 = false;
                        if (outvisble1 && outvisble2) state1 = true;
                        else
                        {
                            PointF middle = new PointF((tempo.X + tempo2.X) / 2, (tempo.Y + tempo2.Y) / 2);
                            if (gf.IsVisible(middle)) state1 = true;
                        }

                        if (state1)
                        {
                            greenp.Add(new PointF(tempo.X, tempo.Y));
                            greenp.Add(new PointF(tempo2.X, tempo2.Y));

                        }

                    }
                    else
                    {
                        bool removeit = false;
                        bool outof_outline1 = gf.IsOutlineVisible(tempo, pen);
                        bool outof_outline2 = gf.IsOutlineVisible(tempo2, pen);

                        // An end that is inside or on the border is added unless a crossing
                        // already lies within one pixel of it, which would repeat the point.
                        if (outvisble1 || outof_outline1)
                        {
                            for (ii = 0; ii < greenp.Count; ii++)
                            {
                                double dist = clsFunction.GetTwoPointDistance(greenp[ii], tempo);
                                if (dist <= 1)
                                {
                                    removeit = true;
                                    break;
                                }
                            }
                            if (!removeit)//防端點落在外輪廓上
                                greenp.Insert(0, new PointF(tempo.X, tempo.Y));
                        }
                        else
                            halfattached = true;
                        if (outvisble2 || outof_outline2)
                        {
                            removeit = false;
                            for (ii = 0; ii < greenp.Count; ii++)
                            {
                                double dist = clsFunction.GetTwoPointDistance(greenp[ii], tempo2);
                                if (dist <= 1)
                                {
                                    removeit = true;
                                    break;
                                }
                            }
                            if (!removeit)//防端點落在外輪廓上
                                greenp.Add(new PointF(tempo2.X, tempo2.Y));
                        }

                        double[] distance_greenline = new double[greenp.Count];
                        int[] distance_greenlineidx = new int[greenp.Count];
                        for (ii = 0; ii < greenp.Count; ii++)
                        {
                            distance_greenline[ii] = clsFunction.GetTwoPointDistance(greenp[ii], tempo);
                            distance_greenlineidx[ii] = ii;
                        }
                        for (ii = 0; ii < distance_greenline.Length - 1; ii++)
                        {
                            for (int jj = ii + 1; jj < distance_greenline.Length; jj++)
                            {
                                if (distance_greenline[jj] < distance_greenline[jj - 1])
                                {
                                    double swap_value = distance_greenline[jj - 1];
                                    distance_greenline[jj - 1] = distance_greenline[jj];
                                    distance_greenline[jj] = swap_value;
                                    int idxswap = distance_greenlineidx[jj - 1];
                                    distance_greenlineidx[jj - 1] = distance_greenlineidx[jj];
                                    distance_greenlineidx[jj] = idxswap;
                                }
                            }
                        }

                        List<PointF> greenp1 = new List<PointF>(greenp);
                        greenp = new List<PointF>();
                        for (ii = 0; ii < distance_greenlineidx.Length; ii++) greenp.Add(new PointF(greenp1[distance_greenlineidx[ii]].X, greenp1[distance_greenlineidx[ii]].Y));


                        //剔除重複或在輪廓外的切割點
                        List<int> repetitive_p = new List<int>();
                        for (ii = 1; ii < greenp.Count - 1; ii++)
                        {
                            PointF gp = greenp[ii - 1];
                            PointF gp1 = greenp[ii];
                            PointF gp2 = greenp[ii + 1];
                            PointF pp;

                            double dist = clsFunction.GetTwoPointDistance(gp1, gp);
                            pp = new PointF((gp1.X - gp.X) / Convert.ToSingle(dist),
                                (gp1.Y - gp.Y) / Convert.ToSingle(dist));

                            // Probes sit half a pixel past each point toward the next one. For
                            // example, points (0, 0) and (10, 0) give a probe at (0.5, 0).
                            PointF auxP1 = new PointF(gp.X + 0.5f * pp.X, gp.Y + 0.5f * pp.Y);


                            dist = clsFunction.GetTwoPointDistance(gp2, gp1);
                            pp = new PointF((gp2.X - gp1.X) / Convert.ToSingle(dist),
                                (gp2.Y - gp1.Y) / Convert.ToSingle(dist));
                            PointF auxP12 = new PointF(gp1.X + 0.5f * pp.X, gp1.Y + 0.5f * pp.Y);
                            bool inarea1 = gf.IsVisible(auxP1);
                            bool inarea2 = gf.IsVisible(auxP12);

                            // Inside on both sides means the point is interior to a stretch, so it
                            // is dropped.
                            if (inarea1 && inarea2) repetitive_p.Add(ii);
                            else if (!inarea1 && !inarea2)
                                    {
                                        // Outside on both sides drops the point. At the start it
                                        // also drops the first point and marks the stretch as
                                        // beginning anew.
                                        if (ii == 1)
                                        {
                                            repetitive_p.Add(ii - 1);
                                            halfattached = true;
                                        }
                                        repetitive_p.Add(ii);
                                        if (ii != 1 && ii + 1 == greenp.Count - 1) repetitive_p.Add(ii + 1);
                                    }
                            else if (inarea1 && !inarea2)
                                    {
                                        if (ii + 1 == greenp.Count - 1) repetitive_p.Add(ii + 1);
                                    }
                            else if (!inarea1 && inarea2)
                                    {
                                        if (ii == 1)
                                        {
                                            repetitive_p.Add(ii - 1);
                                            halfattached = true;
                                        }
                                    }

                        }
                        for (ii = repetitive_p.Count - 1; ii >= 0; ii--) greenp.RemoveAt(repetitive_p[ii]);

                        //切割點需為偶數
                        if (greenp.Count > 1)
                        {
                            int remainder;
                            Math.DivRem((int)greenp.Count, 2, out remainder);
                            // With an odd count the points cannot pair up, so the open stretch is
                            // returned and the rest of the motif is dropped.
                            if (remainder != 0)
                            {
                                if (tempst.Count > 0) return_stitchpoints.Add(new List<PointF>(tempst));
                                return return_stitchpoints;
                            }
                        }
                    }


                    if (greenp.Count > 1)
                    {
                        if (halfattached && tempst.Count > 0)//半交成繡要先把已存在的歸入
                        {
                            if (tempst.Count > 0) return_stitchpoints.Add(new List<PointF>(tempst));

                            tempst = new List<PointF>();
                        }
                        // A stretch that is already open is continued with greenp[1]; greenp[0] is
                        // added only when a new stretch starts.
                        if (tempst.Count == 0) tempst.Add(new PointF(greenp[0].X, greenp[0].Y));
                        tempst.Add(new PointF(greenp[1].X, greenp[1].Y));
                        // From index 2 on, each even index closes the current stretch. For
                        // example, points 0 to 5 give the stretches [0,1] and [2,3], with [4,5]
                        // left open for the next segment.
                        for (ii = 2; ii < greenp.Count; ii++)
                        {
                            int remainder;
                            int smallstep = Math.DivRem(ii, 2, out remainder);
                            if (remainder == 0 && smallstep > 0)
                            {
                                return_stitchpoints.Add(new List<PointF>(tempst));

                                tempst = new List<PointF>();

                            }
                            tempst.Add(new PointF(greenp[ii].X, greenp[ii].Y));
                        }



                    }
                    else
                    {
                        // A segment with fewer than two kept points closes any open stretch.
                        if (tempst.Count > 0) return_stitchpoints.Add(new List<PointF>(tempst));

                        tempst = new List<PointF>();
                    }

                }

                // A stretch that is still open after the last segment is returned as well.
                if (tempst.Count > 0) return_stitchpoints.Add(new List<PointF>(tempst));

                return return_stitchpoints;

            }
            catch (Exception ex)
            {
                throw new Exception("funCutMotifPath:" + ex.Message);

            }
        }

        
        /// <summary>
        /// 切割每一交點的填繡路徑並判斷有效片段
        /// </summary>
        private void funCutMotifPath_New()
        {
            try
            {
                int i, ii;
                System.Drawing.Drawing2D.GraphicsPath gf = new System.Drawing.Drawing2D.GraphicsPath();
                // reoutside is the fill region: the first closed outline minus the later closed
                // ones.
                Region reoutside = new Region();
                for (i = 0; i < CPs.Count; i++)
                {
                    if (CP_closestate[i])
                    {
                        gf.Reset();
                        gf.AddBeziers(CPs[i].ToArray());
                        gf.CloseFigure();
                        if (i == 0)
                            reoutside = new Region(gf);
                        else
                            reoutside.Exclude(gf);
                    }
                }
                //檢查線路是否落入合理區塊
                Bitmap bmp = new Bitmap(2000, 2000);
                // The bitmap only provides a Graphics object for Region.IsEmpty.
                Graphics gg = Graphics.FromImage(bmp);

                int rows = CrossPoints.GetUpperBound(0) + 1;
                int columns = CrossPoints.GetUpperBound(1) + 1;
                i = ii = 0;
                do
                {
                    ii = 0;
                    do
                    {
                        crosspoint cpw = CrossPoints[i, ii];
                        Region rg1 = new Region();
                        Region rg2 = new Region();
                        gf.Reset();

                        // The motif path is closed into a figure only to read its bounding box.
                        gf.AddLines(cpw.Path.ToArray());
                        gf.CloseFigure();
                        // The test uses the bounding box of the motif, not its shape. A motif
                        // whose box touches the outside is treated as partial even if its stitches
                        // stay inside.
                        rg1 = new Region(gf.GetBounds());
                        rg2 = new Region(gf.GetBounds());
                        rg1.Exclude(reoutside);
                        rg2.Intersect(reoutside);
                        // An empty region outside the fill means state 1 (fully inside). An empty
                        // overlap means state -1 (fully outside).
                        if (rg1.IsEmpty(gg)) CrossPoints[i, ii].state = 1;
                        else if (rg2.IsEmpty(gg)) CrossPoints[i, ii].state = -1;
                        else CrossPoints[i, ii].state = 0;
                        ii++;
                    } while (ii < columns);
                    i++;
                } while (i < rows);



                Pen pen = new Pen(Color.Black, 1);
                // gf is rebuilt as the combined outline path, used for border and inside tests
                // from here on.
                gf.Reset();
                for (i = 0; i < CPs.Count; i++)
                {
                    if (CP_closestate[i])
                    {
                        gf.AddBeziers(CPs[i].ToArray());
                        gf.CloseFigure();
                    }
                }

                //計算in和OUT
                for (i = 0; i < rows; i++)
                {
                    for (ii = 0; ii < columns; ii++)
                    {
                        crosspoint cpw = CrossPoints[i, ii];
                        // Only partial motifs are cut; the others keep their path and state.
                        if (cpw.state != 0) continue;

                        NodeInBC tempnode1;
                        List<List<NodeInBC>> tempnodes = new List<List<NodeInBC>>();
                        int tempcount;
                        PointF tempPointF1, tempPointF2, temppfp;

                        tempcount = 1;
                        // A do/while starting at index 1, so a partial path needs at least two
                        // points.
                        do
                        {
                            tempPointF1 = cpw.Path[tempcount - 1];
                            tempPointF2 = cpw.Path[tempcount];
                            // Equal X values make S1 infinite, which the parallel test below
                            // treats as vertical.
                            double S1 = (tempPointF1.Y - tempPointF2.Y) / (tempPointF1.X - tempPointF2.X);
                            List<NodeInBC> oldnodes = new List<NodeInBC>();

                            bool bln1, bln2;
                            bln1 = bln2 = false;
                            // A point counts as in when it is on the border or inside the fill.
                            if (gf.IsOutlineVisible(tempPointF1, pen) || reoutside.IsVisible(tempPointF1)) bln1 = true;
                            if (gf.IsOutlineVisible(tempPointF2, pen) || reoutside.IsVisible(tempPointF2)) bln2 = true;
                            // Crossings are only searched when one end of the segment is inside or
                            // on the border and the other is not.
                            if (bln1 != bln2)//是出線分段
                            {
                                for (int xx = 0; xx < CPs.Count; xx++)
                                {
                                    List<PointF> tempp = CPs[xx];
                                    PointF[] xp = new PointF[4];
                                    int solvenum = 0;
                                    PointF[] cut_knots = new PointF[3];//最多會有幾個割點
                                    float[] cut_knots_t = new float[3];

                                    int bzidx = 0;
                                    do
                                    {
                                        xp[0] = tempp[bzidx];
                                        xp[1] = tempp[++bzidx];
                                        xp[2] = tempp[++bzidx];
                                        xp[3] = tempp[++bzidx];

                                        double d = double.NaN;
                                        // Segments that CheckBezierIsLine reports as straight are
                                        // intersected as lines through their end control points
                                        // xp[0] and xp[3]. Curved segments go through the cubic
                                        // solver.
                                        if (clsFunction.CheckBezierIsLine(xp, 0.5f, out d))
                                        {
                                            PointF temppointf = PointF.Empty;
                                            // A straight outline segment parallel to this stitch
                                            // segment cannot give one crossing point, so it is
                                            // skipped.
                                            if (Math.Abs(d - S1) < 0.0001f || (double.IsInfinity(d) && double.IsInfinity(S1)))
                                                continue;
                                            if (clsFunction.GetIntersection(xp[0], xp[3], tempPointF1, tempPointF2, out temppointf))
                                            {
                                                // A line crossing that can be placed on the segment
                                                // is stored with this outline and segment index;
                                                // otherwise the cubic solver is tried.
                                                if (clsFunction.GetLocationOnBC_Point(new List<PointF>(xp), temppointf, out tempnode1))
                                                {
                                                    // bzidx points three past the segment start after
                                                    // the reads, hence bzidx - 3.
                                                    tempnode1 = new NodeInBC(xx, bzidx - 3, tempnode1.CP_t, tempnode1.P);
                                                    oldnodes.Add(tempnode1);
                                                }
                                                else
                                                {
                                                    solvenum = clsFunction.CubicEquationSolver(xp, S1, tempPointF1, out cut_knots, out cut_knots_t);
                                                    if (solvenum > 0)
                                                    {
                                                        for (int xxx = 0; xxx < solvenum; xxx++)
                                                        {
                                                            if (clsFunction.CheckPointIsOnLine(tempPointF1, tempPointF2, cut_knots[xxx], 0))
                                                            {
                                                                tempnode1 = new NodeInBC(xx, bzidx - 3, cut_knots_t[xxx], cut_knots[xxx]);
                                                                oldnodes.Add(tempnode1);
                                                            }
                                                        }
                                                    }
                                                }

                                            }

                                        }
                                        else
                                        {
                                            if (clsFunction.CheckIntersection(xp, tempPointF1, tempPointF2, out temppfp))
                                            {

                                                solvenum = clsFunction.CubicEquationSolver(xp, S1, tempPointF1, out cut_knots, out cut_knots_t);
                                                if (solvenum > 0)
                                                {
                                                    for (int xxx = 0; xxx < solvenum; xxx++)
                                                    {
                                                        if (clsFunction.CheckPointIsOnLine(tempPointF1, tempPointF2, cut_knots[xxx], 0))
                                                        {
                                                            tempnode1 = new NodeInBC(xx, bzidx - 3, cut_knots_t[xxx], cut_knots[xxx]);
                                                            oldnodes.Add(tempnode1);
                                                        }
                                                    }
                                                }
                                            }
                                        }

                                    } while (bzidx < tempp.Count - 1);

                                }
                            }

                            if (oldnodes.Count > 0)
                            {
                                // Several crossings are ordered from tempPointF1 toward
                                // tempPointF2.
                                if (oldnodes.Count > 1)
                                    oldnodes = clsFunction.LinePonitsSorted(tempPointF1, oldnodes, tempPointF2);

                                // Each segment is split at its crossings, with the two original
                                // ends added as outline-less nodes (-1, NaN).
                                oldnodes.Insert(0, new NodeInBC(-1, -1, float.NaN, tempPointF1));
                                oldnodes.Add(new NodeInBC(-1, -1, float.NaN, tempPointF2));
                            }
                            else
                            {
                                oldnodes.Add(new NodeInBC(-1, -1, float.NaN, tempPointF1));
                                oldnodes.Add(new NodeInBC(-1, -1, float.NaN, tempPointF2));
                            }

                            //取出在輪廓內的區段
                            bln1 = bln2 = false;
                            // Splits the segment at its nodes and keeps the pieces that lie in the
                            // fill. An end that is on the border but has no outline is located on
                            // one.
                            for (int xx = 1; xx < oldnodes.Count; xx++)
                            {
                                if (xx == 1)
                                {
                                    bln1 = false;
                                    // The first node's status is computed here; for later nodes it
                                    // carries over from the end of the previous piece.
                                    if (oldnodes[xx - 1].CPs_Idx >= 0) bln1 = true;
                                    else if (gf.IsOutlineVisible(oldnodes[xx - 1].P, pen) && clsFunction.GetLocationOnBC_Point(CPs, oldnodes[xx - 1].P, out tempnode1))
                                    {
                                        oldnodes[xx - 1] = new NodeInBC(tempnode1);
                                        bln1 = true;
                                    }
                                    else if (gf.IsVisible(oldnodes[xx - 1].P))
                                        bln1 = true;

                                }
                                else
                                    bln1 = bln2;

                                bln2 = false;
                                if (oldnodes[xx].CPs_Idx >= 0) bln2 = true;
                                else if (gf.IsOutlineVisible(oldnodes[xx].P, pen) && clsFunction.GetLocationOnBC_Point(CPs, oldnodes[xx].P, out tempnode1))
                                {
                                    oldnodes[xx] = new NodeInBC(tempnode1);
                                    bln2 = true;
                                }
                                else if (gf.IsVisible(oldnodes[xx].P))
                                    bln2 = true;


                                temppfp = clsFunction.GetMiddlePoint(oldnodes[xx - 1].P, oldnodes[xx].P);
                                bool bln3 = gf.IsOutlineVisible(temppfp, pen);
                                if (!bln3)
                                    bln3 = gf.IsVisible(temppfp);
                                // A sub-segment is kept when both ends and its midpoint are inside
                                // or on the border.
                                if (bln3 && bln1 && bln2)
                                {
                                    bool bln1p = false;
                                    if (tempnodes.Count > 0)
                                    {
                                        temppfp = tempnodes[tempnodes.Count - 1][tempnodes[tempnodes.Count - 1].Count - 1].P;
                                        // When a kept sub-segment starts where the last kept run
                                        // ended, it extends that run instead of starting a new
                                        // one.
                                        if (temppfp.X == oldnodes[xx - 1].P.X && temppfp.Y == oldnodes[xx - 1].P.Y)
                                            bln1p = true;

                                    }

                                    List<NodeInBC> tempa = new List<NodeInBC>();
                                    if (!bln1p)
                                    {
                                        tempa.Add(oldnodes[xx - 1]);
                                        tempa.Add(oldnodes[xx]);
                                        tempnodes.Add(tempa);

                                    }
                                    else
                                        tempnodes[tempnodes.Count - 1].Add(oldnodes[xx]);

                                }

                            }

                            tempcount++;
                        } while (tempcount < cpw.Path.Count);

                        // A partial copy with nothing left inside is downgraded to unusable.
                        if (tempnodes.Count <= 0)
                        {
                            //全部在輪廓外,為不可刺繡區
                            CrossPoints[i, ii].state = -1;
                        }
                        else
                        {
                            if (cpw.state == 0)
                            {
                                tempnode1 = tempnodes[0][0];
                                // A run end that is not on an outline is matched against each
                                // closed outline. The last match wins.
                                if (tempnode1.CPs_Idx < 0)
                                {
                                    for (int xx = 0; xx < CPs.Count; xx++)
                                    {
                                        if (CP_closestate[xx])
                                        {
                                            int a; float b;

                                            if (clsFunction.GetLocationOnBC_Point(CPs[xx], tempnode1.P, out a, out b))
                                            {
                                                tempnode1 = new NodeInBC(xx, a, b, tempnode1.P);
                                                tempnodes[0][0] = tempnode1;
                                            }
                                        }
                                    }
                                }
                                tempnode1 = tempnodes[tempnodes.Count - 1][tempnodes[tempnodes.Count - 1].Count - 1];
                                if (tempnode1.CPs_Idx < 0)
                                {
                                    for (int xx = 0; xx < CPs.Count; xx++)
                                    {
                                        if (CP_closestate[xx])
                                        {
                                            int a; float b;

                                            if (clsFunction.GetLocationOnBC_Point(CPs[xx], tempnode1.P, out a, out b))
                                            {
                                                tempnode1 = new NodeInBC(xx, a, b, tempnode1.P);
                                                tempnodes[tempnodes.Count - 1][tempnodes[tempnodes.Count - 1].Count - 1] = tempnode1;
                                            }
                                        }
                                    }
                                }
                            }
                            List<PointF> temppoints = new List<PointF>();
                            // A single run becomes the new path as it is.
                            if (tempnodes.Count == 1)
                            {
                                for (int xx = 0; xx < tempnodes[0].Count; xx++)
                                    temppoints.Add(tempnodes[0][xx].P);

                                cpw.Path = new List<PointF>(temppoints);
                                cpw.KnotS = new NodeInBC(tempnodes[0][0]);
                                cpw.KnotE = new NodeInBC(tempnodes[0][tempnodes[0].Count - 1]);
                            }
                            else
                            {
                                // Several runs are joined in order, with running stitches along
                                // the outline where both facing ends can be placed on the same
                                // outline.
                                for (int xx = 0; xx < tempnodes.Count; xx++)
                                {
                                    if (xx > 0)
                                    {

                                        NodeInBC n1 = tempnodes[xx - 1][tempnodes[xx - 1].Count - 1];
                                        NodeInBC n2 = tempnodes[xx][0];

                                        int a; float b;
                                        // When only one of two adjacent run ends has an outline,
                                        // the other is located on that same outline so the two can
                                        // be bridged along it.
                                        if (n1.CPs_Idx < 0 && n2.CPs_Idx >= 0)
                                        {
                                            if (clsFunction.GetLocationOnBC_Point(CPs[n2.CPs_Idx], n1.P, out a, out b))
                                                n1 = new NodeInBC(n2.CPs_Idx, a, b, n1.P);
                                        }
                                        else if (n1.CPs_Idx >= 0 && n2.CPs_Idx < 0)
                                        {
                                            if (clsFunction.GetLocationOnBC_Point(CPs[n1.CPs_Idx], n2.P, out a, out b))
                                                n2 = new NodeInBC(n1.CPs_Idx, a, b, n2.P);
                                        }
                                        else if (n1.CPs_Idx == n2.CPs_Idx && n1.CPs_Idx < 0)
                                        {
                                            tempnode1 = new NodeInBC();
                                            if (clsFunction.GetLocationOnBC_Point(CPs, n1.P, out tempnode1))
                                                n1 = new NodeInBC(tempnode1);
                                            tempnode1 = new NodeInBC();
                                            if (clsFunction.GetLocationOnBC_Point(CPs, n2.P, out tempnode1))
                                                n2 = new NodeInBC(tempnode1);
                                        }

                                        //兩點在同一CP上時沿輪廓連接
                                        if (n1.CPs_Idx == n2.CPs_Idx && n1.CPs_Idx >= 0)
                                        {
                                            List<PointF> templist = clsFunction.funRunningPathShortCut(clsFunction.RunningStep, CPs[n1.CPs_Idx].ToArray(), n1, n2);
                                            temppoints = clsFunction.PointsAppend(temppoints, templist);

                                        }
                                    }
                                    List<PointF> tiop = new List<PointF>();
                                    for (int xx1 = 0; xx1 < tempnodes[xx].Count; xx1++) tiop.Add(tempnodes[xx][xx1].P);
                                    temppoints = clsFunction.PointsAppend(temppoints, tiop);
                                }
                                cpw.Path = new List<PointF>(temppoints);
                                cpw.KnotS = new NodeInBC(tempnodes[0][0]);
                                cpw.KnotE = new NodeInBC(tempnodes[tempnodes.Count - 1][tempnodes[tempnodes.Count - 1].Count - 1]);

                            }

                            // A path that starts or ends on the outline stays partial (state 0).
                            // This also keeps that state when both ends are on the outline.
                            if (cpw.KnotS.CPs_Idx >= 0 || cpw.KnotE.CPs_Idx >= 0)
                                cpw.state = 0;

                            // cpw is a copy of the array element, so this writes the new path,
                            // knots and state back.
                            CrossPoints[i, ii] = cpw;

                        }

                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("funCutMotifPath_New:" + ex.Message);
            }

        }

        /// <summary>
        /// 依奇偶列旋轉並平移填繡樣版
        /// </summary>
        /// <param name="Angle_thida"></param>
        /// <param name="Central_P"></param>
        /// <param name="OddEven"></param>
        /// <param name="TurnMotif"></param>
        private void funEvenOddMotifPath(double Angle_thida,PointF Central_P ,int OddEven,ref List<PointF> TurnMotif)
        {
            try
            {
                float tempx4, tempy4;
                for (int i = 0; i < TurnedMotifPath.Count; i++)
                {
                    //旋轉某一角度
                    if (OddEven == 1)
                    {
                        // Rotation by Angle_thida, x' = x cos - y sin and y' = x sin + y cos,
                        // followed by a shift to Central_P. For example, (10, 0) rotated by 90
                        // degrees gives about (0, 10), which becomes (100, 60) for the centre
                        // (100, 50).
                        tempx4 = TurnedMotifPath_Odd[i].X * Convert.ToSingle(Math.Cos(Angle_thida)) - TurnedMotifPath_Odd[i].Y * Convert.ToSingle(Math.Sin(Angle_thida));
                        tempy4 = (TurnedMotifPath_Odd[i].X * Convert.ToSingle(Math.Sin(Angle_thida)) + TurnedMotifPath_Odd[i].Y * Convert.ToSingle(Math.Cos(Angle_thida)));
                    }
                    else
                    {
                        tempx4 = TurnedMotifPath_Even[i].X * Convert.ToSingle(Math.Cos(Angle_thida)) - TurnedMotifPath_Even[i].Y * Convert.ToSingle(Math.Sin(Angle_thida));
                        tempy4 = (TurnedMotifPath_Even[i].X * Convert.ToSingle(Math.Sin(Angle_thida)) + TurnedMotifPath_Even[i].Y * Convert.ToSingle(Math.Cos(Angle_thida)));
                    }
                    tempx4 += Central_P.X;
                    tempy4 += Central_P.Y;

                    // Points are appended, so the caller passes an empty list to get only this
                    // motif.
                    TurnMotif.Add(new PointF(tempx4, tempy4));
                }
            }
            catch
            {
            }
        }

        #endregion
    }
}
