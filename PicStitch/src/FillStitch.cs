/*
 * Fills a closed outline with stitches along one angle. Length, gauge and compensation settings
 * are given in millimetres and held as pixel values. GenStitches first clears everything an
 * earlier run left behind. It then optionally builds an underlay and moves the start point to the
 * outline point nearest the underlay's last stitch. Next it turns the angle into a system angle
 * and two slopes, and runs GenFillStitchSteps. That step reads and fills the shared TAN_points,
 * Edge_Cut_points and ChildBlocks in a fixed order, from tangent points, to lines, to sorted edge
 * cuts, to child blocks, to stitch points. GenBlockObjects builds child blocks from those same
 * shared lists in two passes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;

namespace PicStitch
{
    public partial class FillStitch : BlockStitch
    {
        #region 外部可使用的參數

        /// <summary>強制設為IT版本</summary>
        CultureInfo culture = new CultureInfo("en-US");

        /// <summary>填滿區塊類型</summary>
        public CommonLib.ZH_StitchGlobal.BlockStitchDetailType FillStitchType = CommonLib.ZH_StitchGlobal.BlockStitchDetailType.Default;

        /// <summary>繡線角度</summary>
        public double StitchAngle = 0;
        /// <summary>
        /// The angle the caller set, and the system angle GenStitches wrote over it into
        /// StitchAngle. A later call that still finds the written value starts from the caller's
        /// angle again.
        /// </summary>
        double setStitchAngle, systemStitchAngle = double.NaN;

        /// <summary>
        /// These lengths and the gauge are held in pixel units. The millimetre properties below
        /// convert on every set and get, so code inside the class reads the pixel fields directly.
        /// </summary>
        double SB_L = clsFunction.ConvertToPixel(100); //繡線長度
        double SB_LMax = clsFunction.ConvertToPixel(120); //繡線長度上限
        double SB_LMin = clsFunction.ConvertToPixel(3); //繡線長度下限
        double SB_G = clsFunction.ConvertToPixel(4); //間距
        public int StitchFrequency = 0; //頻率
        /// <summary>
        /// Held in pixels and written through StitchPullcompensation, which takes millimetres.
        /// </summary>
        public double SB_PC = 0; //補償量

        /// <summary>繡線長度-毫米</summary>
        public double StitchLength
        {
            // The millimetre value is stored as pixels. Reading it back converts the stored pixel
            // value to millimetres again; the same pattern holds for the other length properties.
            set
            {
                SB_L = clsFunction.ConvertToPixel(value);
            }
            get
            {
                return clsFunction.ConvertToMM(SB_L);
            }
        }
        /// <summary>繡線長度上限-毫米</summary>
        public double StitchLengthMax
        {
            set
            {
                SB_LMax = clsFunction.ConvertToPixel(value);
            }
            get
            {
                return clsFunction.ConvertToMM(SB_LMax);
            }
        }
        /// <summary>繡線長度下限-毫米</summary>
        public double StitchLengthMin
        {
            set
            {
                SB_LMin = clsFunction.ConvertToPixel(value);
            }
            get
            {
                return clsFunction.ConvertToMM(SB_LMin);
            }
        }
        /// <summary>間距-毫米</summary>
        public double StitchGauge
        {
            set
            {
                SB_G = clsFunction.ConvertToPixel(value);
            }
            get
            {
                return clsFunction.ConvertToMM(SB_G);
            }
        }
        /// <summary>補償量-毫米</summary>
        public double StitchPullcompensation
        {
            set
            {
                SB_PC = clsFunction.ConvertToPixel(value);
            }
            get
            {
                return clsFunction.ConvertToMM(SB_PC);
            }
        }

        /// <summary>孔雀毛類型左邊使用</summary>  
        public bool FeatherSide1 = false;
        /// <summary>孔雀毛類型右邊使用</summary>
        public bool FeatherSide2 = false;
        /// <summary>使用者自訂孔雀毛繡法的line順序pattern-左邊使用</summary>
        public int[] FeatherPattern1 = new int[] { };
        /// <summary>使用者自訂孔雀毛繡法的line順序pattern-右邊使用</summary>
        public int[] FeatherPattern2 = new int[] { };
        /// <summary>客制化 孔雀類型的定義檔的FILE名稱-左邊使用</summary>
        public string FeatherName1 = "";
        /// <summary>客制化 孔雀類型的定義檔的FILE名稱-右邊使用</summary>
        public string FeatherName2 = "";
        /// <summary>客制化 孔雀類型的定義檔的FILE名稱-左邊使用-1平行線,2角度線</summary>  
        public short FeatherType1 = 0;
        /// <summary>客制化 孔雀類型的定義檔的FILE名稱-右邊使用-1平行線,2角度線</summary>  
        public short FeatherType2 = 0;

        /// <summary>設定孔雀線長度</summary>
        float SB_FeatherLength1 = clsFunction.ConvertToPixel(30);
        /// <summary>
        /// The feather lengths are float fields, unlike the double stitch lengths, and each
        /// defaults to 30 mm converted to pixels.
        /// </summary>
        float SB_FeatherLength2 = clsFunction.ConvertToPixel(30);

        /// <summary>雙軌線長度-不含joint node-毫米</summary>
        public float FeatherLength1
        {
            set
            {
                SB_FeatherLength1 = clsFunction.ConvertToPixel(value);
            }
            get
            {
                return clsFunction.ConvertToMM(SB_FeatherLength1);
            }
        }
        /// <summary>雙軌線長度-不含joint node-毫米</summary>
        public float FeatherLength2
        {
            set
            {
                SB_FeatherLength2 = clsFunction.ConvertToPixel(value);
            }
            get
            {
                return clsFunction.ConvertToMM(SB_FeatherLength2);
            }
        }

        /// <summary>底線類型</summary>
        public CommonLib.ZH_StitchGlobal.FillStitchUnderlayType UnderlayType = CommonLib.ZH_StitchGlobal.FillStitchUnderlayType.None;
        /// <summary>底線密度</summary>
        public CommonLib.ZH_StitchGlobal.FillStitchUnderlayDense UnderlayDense = CommonLib.ZH_StitchGlobal.FillStitchUnderlayDense.Standard;

        /// <summary>主區塊線段集合-0繡線</summary>
        public List<List<TAN_point>> TAN_points = new List<List<TAN_point>>(1);

        /// <summary>邊緣切割點集合</summary>
        internal List<relpeakline> Edge_Cut_points = new List<relpeakline>();

        /// <summary>子區塊集合</summary>
        public childblocks ChildBlocks = new childblocks(1);

        /// <summary>
        /// Built anew by GenStitches only when blnUnderlay is set, and null until then. This is why
        /// Dispose and GenStitches check it for null before disposing it.
        /// </summary>
        public UnderlayStitch UnderlayStitchObject = null;

        /// <summary>最長路徑集合</summary>
        internal List<int> longest_Stitch_Path = new List<int>();
        #endregion

        /// <summary>
        /// Leaves every contour list to the base class defaults.
        /// </summary>
        public FillStitch() : base() { }

        /// <summary>
        /// Passes the contours, their linked contours, their closed flags and the stitch option
        /// type to the base class. No fill-specific setup happens here.
        /// </summary>
        public FillStitch(List<List<PointF>> cps,
            List<List<List<PointF>>> link_cps,
            List<bool> cps_closestate,
            CommonLib.ZH_StitchGlobal.BlockStitchOptionType stitchtype)
            : base(cps, link_cps, cps_closestate, stitchtype)
        {
        }


        #region 內部可使用的物件

        /// <summary>繡線斜率</summary>
        double Stitch_S;

        /// <summary>法線斜率</summary>
        double Stitch_NormalS;
        #endregion

        /// <summary>釋放非托管物件Stitch_Points非托管物件</summary>
        public override void Dispose()
        {
            // Each TAN_point and relpeakline is disposed before its list is cleared, since
            // clearing alone would drop the references without calling Dispose on them.
            Stitch_Points.Clear();
            for (int i = 0; i < TAN_points.Count; i++)
            {
                for (int j = 0; j < TAN_points[i].Count; j++)
                    TAN_points[i][j].Dispose();
                TAN_points[i].Clear();
            }
            TAN_points.Clear();

            for (int i = 0; i < Edge_Cut_points.Count; i++)
                Edge_Cut_points[i].Dispose();
            Edge_Cut_points.Clear();
            // GenStitches disposes this same instance and later adds new blocks to it, so the
            // object is reused rather than replaced.
            ChildBlocks.Dispose();
            longest_Stitch_Path.Clear();

            // The underlay exists only if an earlier GenStitches call built one.
            if (UnderlayStitchObject != null)
                UnderlayStitchObject.Dispose();

            //釋放父類別
            base.Dispose();
        }

        /// <summary>生成繡線模組的繡點</summary>
        public override string GenStitches()
        {
            // Clears the same state Dispose clears, so a repeated GenStitches call starts from
            // empty lists instead of adding to an earlier result.
            int i = 0;
            for (; i < TAN_points.Count; i++)
            {
                int j = 0;
                for (; j < TAN_points[i].Count; j++)
                    TAN_points[i][j].Dispose();
                TAN_points[i].Clear();
            }
            TAN_points.Clear();

            i = 0;
            for (; i < Edge_Cut_points.Count; i++)
                Edge_Cut_points[i].Dispose();
            Edge_Cut_points.Clear();
            // A fresh list replaces the cleared one, so any outside reference to the old list
            // keeps an empty list.
            Edge_Cut_points = new List<relpeakline>(1);
            ChildBlocks.Dispose();
            longest_Stitch_Path.Clear();

            // Without this, stitch points from an earlier run would stay ahead of the new ones.
            Stitch_Points.Clear();

            if (UnderlayStitchObject != null)
                UnderlayStitchObject.Dispose();

            // StitchAngle still holding the system angle of an earlier call is put back to the
            // angle the caller set, so the underlay and the fill convert it only once.
            if (StitchAngle == systemStitchAngle)
                StitchAngle = setStitchAngle;

            // s is never assigned again, so GenStitches returns an empty string.
            string s = "";
            if (blnUnderlay)
            {
                // The underlay gets the caller's angle, before the conversion below, and BeginP
                // and EndP as they stand before BeginP may be moved.
                UnderlayStitchObject = new Underlay_Block(string.Empty, "", "", Color.Gray, StitchAngle, BeginP, EndP, UnderlayType, UnderlayDense);
                // The underlay is generated over every contour and its closed flags, not only the
                // outer one.
                UnderlayStitchObject.GenStitches(CPs, CP_closestate);

                //最後一針作為此填滿線段的起點
                int cnt = UnderlayStitchObject.Stitch_Points.Count;
                // With no underlay stitches, BeginP keeps the caller's value.
                if (cnt > 0)
                {
                    PointF SamePoint = new PointF(UnderlayStitchObject.Stitch_Points[cnt - 1].X, UnderlayStitchObject.Stitch_Points[cnt - 1].Y);
                    // Only CPs[0] is interpolated, as a closed path. BeginP becomes its nearest
                    // point to the last underlay stitch, so the fill starts where the underlay
                    // ended.
                    OutlineInterpolation interpolation = new OutlineInterpolation(CommonLib.ZH_StitchGlobal.VectorPathType.Closed, CPs[0].ToArray());
                    BeginP = interpolation.GetOulinesPointbyNearest(SamePoint);
                }
            }

            // StitchAngle is changed in place to the system angle: the fill steps read it so, and
            // ConvertStitchPara converts it back. The caller's angle is kept for a later call.
            setStitchAngle = StitchAngle;
            // A worked case, with the caller setting 30: the first call keeps 30 in setStitchAngle
            // and stores its system form X in both StitchAngle and systemStitchAngle. A second
            // call finds X and restores 30 before converting again. A caller who set 45 in between
            // has 45 converted instead. systemStitchAngle starts as NaN, which equals nothing, so
            // the first call never restores.
            StitchAngle = clsFunction.ConvertToSystemAngle(StitchAngle);
            systemStitchAngle = StitchAngle;

            // The stitch slope and its normal are derived from the system angle. Both are fields
            // that GenFillStitchSteps passes on to every step.
            Stitch_S = clsFunction.ConvertToSlope(StitchAngle);
            Stitch_NormalS = clsFunction.ConvertToNormalSlope(Stitch_S);

            // Must run after the three fields above are set, because it reads Stitch_S and
            // Stitch_NormalS.
            GenFillStitchSteps();
            return s;
        }

        /// <summary>產生填色步驟</summary>
        void GenFillStitchSteps()
        {
            // Any failure is rethrown as a plain Exception whose message is prefixed with the
            // method name; only the message of the inner exception is carried over.
            try
            {
                //step.1
                //一開始繡線要依主繡線的角度嘗試向外擴展切開多邊形
                for (int i = 0; i < CPs.Count; i++)
                    TAN_points.Add(new List<TAN_point>(GenTANPoints_II(Stitch_S, i)));

                //起始點-依每個CP不同而有改變。
                if (!this.BeginP.IsEmpty)
                {
                    // BeginP is located on the outer contour CPs[0]. When found, it is appended to
                    // TAN_points[0] as a tangent point with contour index 0. Otherwise BeginP is
                    // reset to Empty, so later steps treat the fill as having no set start.
                    NodeInBC result;
                    if (clsFunction.GetLocationOnBC_Point(CPs[0],
                        BeginP, out result))
                    {
                        TAN_point tmp_tanpoint = new TAN_point(1);
                        tmp_tanpoint.CPs_Idx = 0;
                        tmp_tanpoint.CP_Idx = result.CP_Idx;
                        tmp_tanpoint.CP_t = result.CP_t;
                        tmp_tanpoint.P = result.P;
                        TAN_points[0].Add(tmp_tanpoint);
                    }
                    else
                        this.BeginP = PointF.Empty;
                }

                //終止點-依每個CP不同而有改變
                if (!this.EndP.IsEmpty)
                {
                    // EndP is handled like BeginP and appended after it. When both are set,
                    // TAN_points[0] ends with the begin point followed by the end point.
                    NodeInBC result;
                    if (clsFunction.GetLocationOnBC_Point(CPs[0],
                        EndP, out result))
                    {
                        TAN_point tmp_tanpoint = new TAN_point(1);
                        tmp_tanpoint.CPs_Idx = 0;
                        tmp_tanpoint.CP_Idx = result.CP_Idx;
                        tmp_tanpoint.CP_t = result.CP_t;
                        tmp_tanpoint.P = result.P;
                        TAN_points[0].Add(tmp_tanpoint);
                    }
                    else
                        EndP = PointF.Empty;
                }

                // Lines are built after the begin and end points are appended, so those two points
                // take part in the lines. TAN_points[i] still matches CPs[i] here.
                for (int i = 0; i < CPs.Count; i++)
                    GenTANLines(Stitch_S, i, ref TAN_points);

                // Rearranges the lines of all contours together, using both the stitch slope and
                // the normal slope.
                TANLinesRearrange(Stitch_S, Stitch_NormalS, ref TAN_points);


                // TAN_points gets one list per contour, so this branch is taken whenever CPs has
                // at least one contour.
                if (TAN_points.Count > 0)
                {
                    //strp.3 繪製區塊之間的邊界線
                    funSortEdgeCutPoints(TAN_points, ref Edge_Cut_points);
                    // Child blocks are built from the edge cut points just sorted.
                    GenBlockObjects_II(Stitch_S, Stitch_NormalS, Edge_Cut_points, TAN_points, ref ChildBlocks);
                }
                else
                {
                    // With no contours, ChildBlocks still gets one group holding one empty block,
                    // so the stitch relation step has an entry to work on.
                    childblock tmp_childblock = new childblock(1);
                    List<childblock> tmp_childblocks = new List<childblock>(1);
                    tmp_childblocks.Add(tmp_childblock);
                    ChildBlocks.Add(tmp_childblocks);
                }
                // The relations between blocks are built before the stitch points that depend on
                // them.
                GenStitchRelation();
                GenStitchPoints();
            }
            catch (Exception ex)
            {
                throw new Exception("GenFillStitchSteps:" + ex.Message);
            }
        }
        /// <summary>
        /// Builds child blocks in two passes. The first pass pairs each edge cut entry's
        /// neighbouring nodes into square blocks and stores one group per entry. The second pass
        /// finds runs of still-passable knots on each line, joins neighbouring runs that end on the
        /// same contours into four-node blocks, and stores them as one extra group.
        /// </summary>
        private void GenBlockObjects(double S,
            double normal_S,
            List<relpeakline> Edge_Cut_points,
            List<List<TAN_point>> TAN_points,
            ref childblocks ChildBlocks)
        {
            try
            {
                //子區塊集合
                List<childblock> tmp_childblocks = new List<childblock>(1);
                // Indexed as [contour][TAN point][run][knot index], the same layout as TAN_points
                // down to each line's knot list.
                List<List<List<List<int>>>> MaximalStraightLines = new List<List<List<List<int>>>>();

                #region 檢查四邊形子區塊是屬於長方形還是三角形

                int cpid = 0;
                while (cpid < Edge_Cut_points.Count)
                {
                    // An entry with no nodes forms no block.
                    if (!(Edge_Cut_points[cpid].CPs_Idx.Count > 0))
                    {
                        cpid++;
                        continue;
                    }
                    //由起始/結束同時檢查是否為三角形
                    tmp_childblocks = new List<childblock>(1);
                    //把起始線段建立為一個tmp_childblock物件結構
                    relpeakline tmp_Edge_Cut_points = Edge_Cut_points[cpid];
                    // The half-circle check may put blocks into this group before any square block
                    // is tried.
                    funCB_PreCheckHalfCircleBlock(ref tmp_childblocks, tmp_Edge_Cut_points, TAN_points, Edge_Cut_points);

                    int e = 0;
                    while (e < tmp_Edge_Cut_points.CPs_Idx.Count)
                    {
                        int nexte = e + 1;
                        // The last node pairs with the first, so n nodes give n pairs. A single
                        // node pairs with itself and is dropped by the same-point test below.
                        if (e == tmp_Edge_Cut_points.CPs_Idx.Count - 1)
                            nexte = 0;

                        int CPs_Idx = tmp_Edge_Cut_points.CPs_Idx[e];
                        int p_Idx = tmp_Edge_Cut_points.p_Idx[e];
                        int c_Idx = tmp_Edge_Cut_points.c_Idx[e];
                        TAN_point tmpTANpoint_node = TAN_points[CPs_Idx][p_Idx];

                        TAN_line tmpTANLine_node = tmpTANpoint_node.TAN_line;
                        if (!funValidCutNodeAndLine(tmpTANLine_node, c_Idx))
                        {
                            e++;
                            continue;
                        }

                        int nextCPs_Idx = tmp_Edge_Cut_points.CPs_Idx[nexte];
                        int nextp_Idx = tmp_Edge_Cut_points.p_Idx[nexte];
                        int nextc_Idx = tmp_Edge_Cut_points.c_Idx[nexte];
                        TAN_point tmpTANpoint_nextnode = TAN_points[nextCPs_Idx][nextp_Idx];

                        TAN_line tmpTANLine_nextnode = tmpTANpoint_nextnode.TAN_line;
                        if (!funValidCutNodeAndLine(tmpTANLine_nextnode, nextc_Idx))
                        {
                            e++;
                            continue;
                        }

                        bool resultvalue = false;
                        // Two nodes on the same TAN point have no width between them, so no square
                        // block is built.
                        if (CPs_Idx == nextCPs_Idx && p_Idx == nextp_Idx)
                            resultvalue = true;


                        if (!resultvalue)
                        {
                            childblock tmp_childblock;
                            tmp_childblock = new childblock(1);
                            // Receives the current group, so it can check blocks already made for
                            // this entry.
                            bool result = funCB_GenSquareBlock(cpid, CPs_Idx, p_Idx, c_Idx, nextCPs_Idx, nextp_Idx, nextc_Idx, S, normal_S, tmp_childblocks, ref tmp_childblock, TAN_points, Edge_Cut_points);
                            if (result)
                                tmp_childblocks.Add(tmp_childblock);
                        }
                        e++;
                    }

                    if (tmp_childblocks.Count > 0)
                        ChildBlocks.Add(tmp_childblocks);

                    cpid++;
                }
                #endregion

                #region 檢查梯形子區塊，判斷哪邊是長，哪邊是短

                // Loops over TAN_points but indexes Edge_Cut_points[j], so Edge_Cut_points needs
                // at least as many entries as there are contours. An empty entry still adds an
                // empty list, to keep MaximalStraightLines aligned with contour indices.
                for (int j = 0; j < TAN_points.Count; j++)
                {
                    List<List<List<int>>> tmp_passcount = new List<List<List<int>>>();
                    if (!(Edge_Cut_points[j].CPs_Idx.Count > 0))
                    {
                        MaximalStraightLines.Add(tmp_passcount);
                        continue;
                    }
                    //關於線段經過的節點次數概念，請看Point #1.
                    for (int k = 0; k < TAN_points[j].Count; k++)
                    {
                        TAN_line tmpTANLine = TAN_points[j][k].TAN_line;
                        List<List<int>> result = new List<List<int>>();
                        List<int> r = new List<int>();
                        for (int l = 0; l < tmpTANLine.cut_knots.Count; l++)
                        {
                            bool resultvalue = false;
                            // A knot is passable if it is a TAN point used fewer than three times,
                            // or any other knot used fewer than twice. Runs of consecutive
                            // passable knots with at least two members are kept. For example, with
                            // knots 0, 1, 2, 4 and 5 passable but not 3, the runs are [0,1,2] and
                            // [4,5].
                            if (tmpTANLine.IsTANPoint[l] && tmpTANLine.PassCount[l] < 3 || (!tmpTANLine.IsTANPoint[l] && tmpTANLine.PassCount[l] < 2))
                                resultvalue = true;

                            if (resultvalue)
                                r.Add(l);

                            if (!resultvalue || l == tmpTANLine.cut_knots.Count - 1)
                            {
                                if (r.Count > 1)
                                    result.Add(r);
                                r = new List<int>();
                            }

                        }

                        tmp_passcount.Add(result);
                    }
                    MaximalStraightLines.Add(tmp_passcount);
                }

                tmp_childblocks = new List<childblock>(1);
                int pid = 0;
                while (pid < Edge_Cut_points.Count)
                {
                    if (!(Edge_Cut_points[pid].CPs_Idx.Count > 0))
                    {
                        pid++;
                        continue;
                    }

                    // e runs from 1 to Count, with e-1 as the current node and e as the next. At e
                    // equal to Count, next wraps to 0, so the last node pairs with the first.
                    int e = 1;
                    while (e <= Edge_Cut_points[pid].CPs_Idx.Count)
                    {
                        int CPs_Idx = e - 1;
                        int next = e;
                        if (e == Edge_Cut_points[pid].CPs_Idx.Count)
                            next = 0;

                        //結構與底層TAN_points一致
                        int CPs_idx = Edge_Cut_points[pid].CPs_Idx[CPs_Idx];
                        int p_Idx = Edge_Cut_points[pid].p_Idx[CPs_Idx];
                        int c_Idx = Edge_Cut_points[pid].c_Idx[CPs_Idx];
                        // Looked up by the node's contour and TAN point index, in the same way as
                        // TAN_points.
                        List<List<int>> CP_passcount = MaximalStraightLines[CPs_idx][p_Idx];

                        if (CP_passcount.Count <= 0)
                        {
                            e++;
                            continue;
                        }

                        int CPs_nextIdx = Edge_Cut_points[pid].CPs_Idx[next];
                        int p_nextIdx = Edge_Cut_points[pid].p_Idx[next];
                        int c_nextIdx = Edge_Cut_points[pid].c_Idx[next];
                        List<List<int>> next_CP_passcount = MaximalStraightLines[CPs_nextIdx][p_nextIdx];

                        if (next_CP_passcount.Count <= 0)
                        {
                            e++;
                            continue;
                        }

                        List<int> MaximalStraightLine = new List<int>();
                        // Takes the first run that starts or ends at this node's knot c_Idx,
                        // reversed if needed so it starts there. For example, run [2,3,4] with
                        // c_Idx 4 gives [4,3,2]. If no run matches, the list stays empty and the
                        // pair is skipped below.
                        for (int a = 0; a < CP_passcount.Count; a++)
                        {
                            if (!((CP_passcount[a][0] == c_Idx || CP_passcount[a][CP_passcount[a].Count - 1] == c_Idx)))
                                continue;

                            MaximalStraightLine = new List<int>(CP_passcount[a]);
                            if (!(CP_passcount[a][0] == c_Idx))
                                MaximalStraightLine.Reverse();
                            break;
                        }

                        List<int> next_MaximalStraightLine = new List<int>();
                        for (int a = 0; a < next_CP_passcount.Count; a++)
                        {
                            if (!(next_CP_passcount[a][0] == c_nextIdx || next_CP_passcount[a][next_CP_passcount[a].Count - 1] == c_nextIdx))
                                continue;

                            next_MaximalStraightLine = new List<int>(next_CP_passcount[a]);
                            if (!(next_CP_passcount[a][0] == c_nextIdx))
                                next_MaximalStraightLine.Reverse();
                            break;
                        }

                        if (MaximalStraightLine.Count > 0 && next_MaximalStraightLine.Count > 0)
                        {
                            //左右查找
                            TAN_line tmpTANLine1 = TAN_points[CPs_idx][p_Idx].TAN_line;
                            TAN_line tmpTANLine2 = TAN_points[CPs_nextIdx][p_nextIdx].TAN_line;
                            int start_idx1 = MaximalStraightLine[0];
                            int end_idx1 = MaximalStraightLine[MaximalStraightLine.Count - 1];
                            int start_idx2 = next_MaximalStraightLine[0];
                            int end_idx2 = next_MaximalStraightLine[next_MaximalStraightLine.Count - 1];
                            // The two runs form a block only if they start on the same contour and
                            // end on the same contour.
                            if (tmpTANLine1.CPs_Idx[start_idx1] == tmpTANLine2.CPs_Idx[start_idx2] && tmpTANLine1.CPs_Idx[end_idx1] == tmpTANLine2.CPs_Idx[end_idx2])
                            {
                                int CPs_Idx_value = tmpTANLine1.CPs_Idx[end_idx1];
                                int Edge_Cut_Idx1, Edge_Cut_Idx2;
                                Edge_Cut_Idx1 = Edge_Cut_Idx2 = -1;
                                // Finds where each run's end knot sits in the sorted edge list of
                                // the contour both runs end on.
                                funCB_FindSortedEdgeNodeIdx(CPs_Idx_value, CPs_idx, p_Idx, end_idx1, ref Edge_Cut_Idx1);
                                funCB_FindSortedEdgeNodeIdx(CPs_Idx_value, CPs_nextIdx, p_nextIdx, end_idx2, ref Edge_Cut_Idx2);
                                // If either end node is missing from the sorted edge list, or the
                                // two ends are more than one position apart, this edge pair forms
                                // no block and the next pair is tried.
                                if (!(Edge_Cut_Idx1 != -1 && Edge_Cut_Idx2 != -1) || Math.Abs(Edge_Cut_Idx1 - Edge_Cut_Idx2) > 1)
                                {
                                    e++;
                                    continue;
                                }


                                //2016-11-13
                                //檢查整個Block是否已經建立過，主因是最上方的Block可能會和第一個建立的 begin node, end node是同一個
                                //2016-12-02
                                //在第四點中 ,第一象限的半圓區域 有可能會會兩種CP 對調 , 造成正常生成的 childbock的 CP順序會有不同
                                //請看早期四點的結果 , 同心原外圓第一象限半圓 linse 跨越CP7 
                                //正常情況下 childbock的 CP順序應該是 CP 16 ==> CP 7  但是第四點的結果卻是 CP 7 ==> CP 16 
                                //因此決定取消 CP順序的檢查 , 只Idx比較即可
                                bool tmpfun = false;

                                // A block is treated as existing if it is found among this pass's
                                // blocks or by the overload that takes no list. Only the four knot
                                // positions are compared.
                                if (tmp_childblocks.Count > 0)
                                    if (funCB_CheckBlockSetExist(tmp_childblocks,
                                        tmpTANLine1.cut_knots[start_idx1],
                                        tmpTANLine1.cut_knots[end_idx1],
                                        tmpTANLine2.cut_knots[start_idx2],
                                        tmpTANLine2.cut_knots[end_idx2]))
                                        tmpfun = true;

                                if (!tmpfun)
                                    if (funCB_CheckBlockSetExist(tmpTANLine1.cut_knots[start_idx1],
                                        tmpTANLine1.cut_knots[end_idx1],
                                        tmpTANLine2.cut_knots[start_idx2],
                                        tmpTANLine2.cut_knots[end_idx2]))
                                        tmpfun = true;

                                if (!tmpfun)
                                {
                                    List<NodeInBC> tmp_4node = new List<NodeInBC>();

                                    tmp_4node.Add(new NodeInBC(tmpTANLine1.CPs_Idx[start_idx1],
                                        tmpTANLine1.CP_Idx[start_idx1],
                                        tmpTANLine1.CP_t[start_idx1],
                                        tmpTANLine1.cut_knots[start_idx1],
                                        tmpTANLine1.IsTANPoint[start_idx1]));
                                    tmp_4node.Add(new NodeInBC(tmpTANLine1.CPs_Idx[end_idx1],
                                        tmpTANLine1.CP_Idx[end_idx1],
                                        tmpTANLine1.CP_t[end_idx1],
                                        tmpTANLine1.cut_knots[end_idx1],
                                        tmpTANLine1.IsTANPoint[end_idx1]));
                                    tmp_4node.Add(new NodeInBC(tmpTANLine2.CPs_Idx[start_idx2],
                                        tmpTANLine2.CP_Idx[start_idx2],
                                        tmpTANLine2.CP_t[start_idx2],
                                        tmpTANLine2.cut_knots[start_idx2],
                                        tmpTANLine2.IsTANPoint[start_idx2]));
                                    tmp_4node.Add(new NodeInBC(tmpTANLine2.CPs_Idx[end_idx2],
                                        tmpTANLine2.CP_Idx[end_idx2],
                                        tmpTANLine2.CP_t[end_idx2],
                                        tmpTANLine2.cut_knots[end_idx2],
                                        tmpTANLine2.IsTANPoint[end_idx2]));

                                    childblock tmp_childblock = default(childblock);
                                    // The nodes go in the order start1, end1, start2, end2,
                                    // together with the two TAN point indices of the pair.
                                    if (funCB_AddBlock(tmp_4node, S, Edge_Cut_points[pid].p_Idx[CPs_Idx], Edge_Cut_points[pid].p_Idx[next], ref tmp_childblock))
                                    {
                                        // Each knot of both runs gets its use count raised, but
                                        // only when a block is added. MaximalStraightLines was
                                        // computed before this loop, so the raised counts do not
                                        // shrink runs found in this pass; they stay on the TAN
                                        // lines.
                                        for (int a = 0; a < MaximalStraightLine.Count; a++)
                                            tmpTANLine1.PassCount[MaximalStraightLine[a]]++;

                                        for (int a = 0; a < next_MaximalStraightLine.Count; a++)
                                            tmpTANLine2.PassCount[next_MaximalStraightLine[a]]++;

                                        tmp_childblocks.Add(tmp_childblock);
                                    }
                                }
                            }
                        }
                        e++;
                    }
                    pid++;
                }
                // All blocks of the second pass form one group, added after the groups of the
                // first pass.
                if (tmp_childblocks.Count > 0)
                    ChildBlocks.Add(tmp_childblocks);
                #endregion
            }
            catch (Exception ex)
            {
                // Like GenFillStitchSteps, this rethrows with the method name before the inner
                // message.
                throw new Exception("GenBlockObjects:" + ex.Message);
            }
        }
    }
}
