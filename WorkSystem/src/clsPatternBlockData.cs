/*
 * Turns one outline path and its sewing settings into an ordered list of stitch points. The
 * constructor takes a copy of the control points plus fill and line settings. GetStitchPath picks
 * a generator from BlockType: cubic-Bezier and polyline fills (0 and 4), Bezier and polyline lines
 * (3 and 1), and jump-line paths (2). For the cross-cut fill, GetTwoBezierPath or GetTwoLinePath
 * splits the closed outline at StartIdx/EndIdx into two rails that both run from the entry mark to
 * the exit mark. Those rails go to GeoMath.CreateFillStitchByTwoPath. Any exception during
 * generation yields an empty list.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using CommonLib;

namespace WorkSystem
{
    /// <summary>
    /// Carries no state beyond its public fields, so GetStitchPath reads whatever values are in
    /// them when it is called; changing a field between calls changes the next result.
    /// </summary>
    public class clsPatternBlockData
    {
        /// <summary>
        /// GetStitchPath branches on 0, 1, 2, 3 and 4; any other value produces an empty list. The
        /// second constructor also derives PathType and the colour source from this value.
        /// </summary>
        public byte BlockType;                 //路径类型
        /// <summary>
        /// For types 0 and 3 the list is read as joined cubic segments: a segment starts at every
        /// index that is a multiple of 3 and uses the next three points, so 13 points make 4
        /// segments. For type 4 it is read as polygon vertices without a repeated closing point.
        /// </summary>
        public List<PointF> BlockPts;          //路径控制点集，贝兹指向线
        public ZH_StitchGlobal.VectorPathType PathType;       //路径线条类型
        public int StartIdx;                    //Block起始贝兹点Index,-1表示没有
        public int EndIdx;                      //Block结束贝兹点Index，-1表示没有
        /// <summary>
        /// GetStitchPath treats values above 0.001 as a mark inside a segment. CheckBezierAnSplit
        /// and GetTwoLinePath treat values below 0.0001 as a mark on the node itself.
        /// </summary>
        public float Start_t;                   //BlockStartIdx字块s入点在（0.0~1.0）。
        public float End_t;                     //BlockEndIdx字块出点在（0.0~1.0）。
        /// <summary>
        /// Passed to CreateFillStitchByTwoPath in the cross-cut fill, and every point of that fill
        /// is then coded LongJump instead of Normal.
        /// </summary>
        public bool bLongStitch;                //是否开启长跳线
        /// <summary>
        /// Only types 0 and 4 read this flag; they add a line-stitched outline after their fill.
        /// </summary>
        public bool bStitchOutline;             //是否绣外边线

        //绣花参数--------
        /// <summary>
        /// 色卡品牌
        /// </summary>
        public string BrandName;
        /// <summary>
        /// 色卡名称
        /// </summary>
        public string ColorName;
        /// <summary>
        /// 色卡编号
        /// </summary>
        public string ColorNo;
        /// <summary>
        /// 缝纫颜色
        /// </summary>
        public Color StitchColor;

        //填充参数
        public ZH_StitchGlobal.BlockStitchOptionType BlockStitchType;  //绣花图层填充方式
        public ZH_StitchGlobal.BlockStitchDetailType StitchDetailType;               //填充细部参数
        public bool bUnderlay;                                           //底纹设置
        public ZH_StitchGlobal.FillStitchUnderlayType UnderlayType;                  //底纹类型
        public ZH_StitchGlobal.FillStitchUnderlayDense UnderlayDense;                //底纹密度

        /// <summary>
        /// In the cross-cut fill, StitchGauge and StitchLength are both scaled by 10 *
        /// UnitRealScale; for example, a gauge of 0.4 at scale 2 gives a side stitch length of 8.
        /// </summary>
        public float StitchLength;       //面料缝制长度
        public float StitchGauge;        //面料缝制橫距
        public float StitchAngle;        //面料角度

        //线条参数
        public ZH_StitchGlobal.LineStitchOptionType LineStitchType;           //线条缝制方式
        /// <summary>
        /// The outline and line generators receive this value both as the single-stitch length and
        /// as the triple-stitch length.
        /// </summary>
        public float LineStitchLength;                                       //单缝长度
        public int   LineStitchTimes;                                       //重缝次数
        public float LineZigWidth;               //绣花S行宽
        public float LineZigDensity;            //S型密度


        /// <summary>
        /// Leaves the colour strings null and every stitch setting at its type default; only the
        /// path fields get explicit values, with -1 meaning no entry or exit mark.
        /// </summary>
        public clsPatternBlockData()
        {
            BlockType = 0;
            BlockPts = new List<PointF>();
            PathType = ZH_StitchGlobal.VectorPathType.lineBezier;
            StartIdx = -1;
            EndIdx = -1;
            Start_t = 0;
            End_t = 0;
            bLongStitch = false;
            bStitchOutline = false;
        }

        /// <summary>
        /// The point list is copied, so later changes to the caller's list do not reach this block.
        /// Fill settings are always taken from BP and line settings always from LP, whatever the
        /// block type. Only the colour source and PathType depend on blockType.
        /// </summary>
        public clsPatternBlockData(byte blockType, List<PointF> pointList, int startIdx,
            int endIdx, float start_t, float end_t, bool bLongStitch, bool bStitchOutline,
            ZH_StitchGlobal.BlockStitchPara BP, ZH_StitchGlobal.LineStitchPara LP)
        {
            BlockType = blockType;
            BlockPts =new List< PointF>( pointList);
            // Types 0 and 3 hold Bezier control points; every other type is treated as a simple
            // polyline.
            if (blockType == 0 || blockType == 3)
            {
                PathType = ZH_StitchGlobal.VectorPathType.lineBezier ;
            }
            else
            {
                PathType = ZH_StitchGlobal.VectorPathType.lineSimple;
            }
            
            StartIdx = startIdx;
            EndIdx = endIdx;
            Start_t = start_t;
            End_t = end_t;
            this.bLongStitch = bLongStitch;
            this.bStitchOutline = bStitchOutline;

            //绣花参数--------
            //色卡品牌
            if (blockType == 0 || blockType == 4)
            {
                // Fill-type blocks (0 and 4) take their thread colour from the fill settings; all
                // other types take it from the line settings.
                BrandName = BP.BrandName;
                ColorName = BP.ColorName;
                ColorNo = BP.ColorNo;
                StitchColor = BP.BlockColor;
            }
            else
            {
                BrandName = LP.BrandName;
                ColorName = LP.ColorName;
                ColorNo = LP.ColorNo;
                StitchColor = LP.LineColor;
            }
            //填充参数
            BlockStitchType = BP.BlockStitchType;  //绣花图层填充方式
            StitchDetailType =BP.StitchDetailType;               //填充细部参数
            bUnderlay = BP.blnUnderlay;                                           //底纹设置
            UnderlayType =BP.UnderlayType;                  //底纹类型
            UnderlayDense =BP.UnderlayDense;                //底纹密度
            // The settings hold these as wider numbers and they are narrowed to float here, so
            // very small differences can be lost.
            StitchLength =(float) BP.StitchLength;       //面料缝制长度
            StitchGauge = (float)BP.StitchGauge;        //面料缝制橫距
            StitchAngle = (float)BP.StitchAngle;        //面料角度

            //线条参数
            LineStitchType = LP.LineStitchType;           //线条缝制方式
            LineStitchLength =(float) LP.LineStitchLength;                                       //单缝长度
            LineStitchTimes = LP.LineStitchTimes;                                       //重缝次数
            LineZigWidth = (float)LP.LineZigWidth;               //绣花S行宽
            LineZigDensity = (float)LP.LineZigDensity;            //S型密度
        }

        #region 绣花点生成
        /// <summary>
        /// Builds the stitch list in sewing order for the current BlockType. UnitRealScale scales
        /// every length and tolerance used below. The whole body sits in one try block, and any
        /// exception clears the partial result, so a caller receives an empty list instead of an
        /// exception.
        /// </summary>
        public List<clsStitchPoint> GetStitchPath(float UnitRealScale)
        {
            List<clsStitchPoint> StitchPts = new List<clsStitchPoint>();
            try
            {
                if (BlockType == 0)
                {   //字块
                    // The cross-cut fill stitches between two rails that both run from the entry
                    // mark to the exit mark. Every other fill type goes to the general generator
                    // with the whole outline.
                    if (BlockStitchType == ZH_StitchGlobal.BlockStitchOptionType.CIS )  //横跨切割缝法
                    {
                        List<PointF> BezierPath1 = new List<PointF>();
                        List<PointF> BezierPath2 = new List<PointF>();
                        // When the rails cannot be built (equal indices, or a mark that is not at
                        // the start of a cubic segment), this branch adds nothing and only the
                        // optional outline below is sewn.
                        if (GetTwoBezierPath(ref BezierPath1,ref BezierPath2, UnitRealScale))
                        {
                            ZH_StitchGlobal.VectorPathType _byPath_1 = ZH_StitchGlobal.VectorPathType.lineBezier;
                            ZH_StitchGlobal.VectorPathType _byPath_2 = ZH_StitchGlobal.VectorPathType.lineBezier;
                            float side_stitch_len = (float)StitchGauge * 10 * UnitRealScale;
                            float end_turn_len = (float)StitchLength * 10 * UnitRealScale;

                            short byFillType = 0;
                            // The fill routine receives 1 for the straight detail type and 0 for
                            // every other detail type.
                            if (StitchDetailType == ZH_StitchGlobal.BlockStitchDetailType.StraightStitch)    //直间切割缝
                            {
                                byFillType = 1;
                            }
                            // The 0.25 and true arguments are fixed; only the rails, the two
                            // scaled lengths, the fill kind and bLongStitch vary between blocks.
                            List<PointF> FillStitches = GeoMath.CreateFillStitchByTwoPath(BezierPath1, BezierPath2, _byPath_1, _byPath_2,
                                byFillType,side_stitch_len,end_turn_len,0.25F,true,bLongStitch,UnitRealScale);
                            if (FillStitches.Count > 0)
                            {
                                foreach(PointF PT in FillStitches)
                                {
                                    clsStitchPoint CSP = new clsStitchPoint(CodeTypes.Normal, PT);
                                    if (bLongStitch)
                                    {
                                        CSP.Code = CodeTypes.LongJump;
                                    }

                                    StitchPts.Add(CSP);
                                }
                            }
                        }
                       
                    }
                    else
                    {
                        // The generator takes a list of paths, so the single outline is wrapped as
                        // its only member.
                        List<List<PointF>> vector_lines =new List<List<PointF>>();
                        List<PointF> bezier_pts1 = new List<PointF>(BlockPts);
                        vector_lines.Add(bezier_pts1);
                        ZH_StitchGlobal.BlockStitchPara BlockParas = new ZH_StitchGlobal.BlockStitchPara(true);
                        BlockParas.BlockStitchType = BlockStitchType;
                        BlockParas.StitchDetailType = StitchDetailType;
                        BlockParas.StitchGauge = StitchGauge;
                        BlockParas.StitchLength = StitchLength;
                        BlockParas.StitchAngle = StitchAngle;
                        BlockParas.blnUnderlay = bUnderlay;
                        BlockParas.UnderlayType = UnderlayType;
                        BlockParas.UnderlayDense = UnderlayDense;

                        // With no mark (-1), StartP is left as the BlockStitchPara constructor set
                        // it.
                        if (StartIdx >= 0)
                        {
                            int id = StartIdx;
                            float _t = Start_t;
                            // The mark is evaluated on the curve only when it starts a full cubic
                            // segment and its fraction is not near 0. Example: 13 points, StartIdx
                            // 6, Start_t 0.5 gives the point at t=0.5 on segment 6..9. StartIdx 12
                            // fails the id < 10 test, so the control point itself is used.
                            if (id % 3 == 0 && id < BlockPts.Count - 3 && _t > 0.001)
                            {   //三阶贝兹线第一个控制点,表明是在曲线段中间有一个入点
                                PointF[] p = new PointF[4];
                                p[0] = bezier_pts1[id];
                                p[1] = bezier_pts1[id + 1];
                                p[2] = bezier_pts1[id + 2];
                                p[3] = bezier_pts1[id + 3];
                                BlockParas.StartP = PicStitch.clsFunction.PointOfFraction(_t, p);
                            }
                            else
                                BlockParas.StartP = BlockPts[id];
                        }
                        // Same rule as the start mark, applied to EndIdx and End_t to set the exit
                        // point.
                        if (EndIdx >= 0)
                        {
                            int id = EndIdx;
                            float _t = End_t;
                            if (id % 3 == 0 && id < BlockPts.Count - 3 && _t > 0.001)
                            {   //三阶贝兹线第一个控制点,表明是在曲线段中间有一个入点
                                PointF[] p = new PointF[4];
                                p[0] = bezier_pts1[id];
                                p[1] = bezier_pts1[id + 1];
                                p[2] = bezier_pts1[id + 2];
                                p[3] = bezier_pts1[id + 3];
                                BlockParas.EndP = PicStitch.clsFunction.PointOfFraction(_t, p);
                            }
                            else
                                BlockParas.EndP = BlockPts[id];
                        }
                        ZH_StitchGlobal.StitchPointsInfo BlockSP = new ZH_StitchGlobal.StitchPointsInfo(true);
                        // The preallocated info object is replaced by the generator's return value
                        // at once.
                        BlockSP = PicStitch.clsStitchGenerator.GenStitches(BlockParas, ZH_StitchGlobal.VectorPathType.lineBezier, vector_lines);
                        // Underlay points are added before the covering stitches so the underlay
                        // is sewn first.
                        if (BlockSP.UnderlayPoints.Count > 0)
                        {
                            StitchPts.AddRange(BlockSP.UnderlayPoints);
                        }
                        if (BlockSP.StitchPoints.Count > 0)
                        {
                            StitchPts.AddRange(BlockSP.StitchPoints);
                        }
                        // Disposed only after its point lists have been copied into the result
                        // with AddRange.
                        BlockSP.Dispose();
                    }
                   

                    if (bStitchOutline)
                    {   //绣外边框线，用折线路径进行缝制
                        // The outline is sewn along the same Bezier control points as the fill,
                        // with the line settings instead of the fill settings.
                        List<PointF> outline_pts = new List<PointF>(BlockPts);
                        ZH_StitchGlobal.LineStitchPara OutLineParas = new ZH_StitchGlobal.LineStitchPara(true);
                        OutLineParas.LineStitchType = LineStitchType;
                        OutLineParas.LineStitchLength = LineStitchLength;
                        OutLineParas.LineStitchTimes = LineStitchTimes;
                        OutLineParas.LineTripleStitchLength = LineStitchLength;
                        OutLineParas.LineZigWidth = LineZigWidth;
                        OutLineParas.LineZigDensity = LineZigDensity;
                        ZH_StitchGlobal.StitchPointsInfo OutLineSP = new ZH_StitchGlobal.StitchPointsInfo(true);
                        OutLineSP = PicStitch.clsStitchGenerator.GenStitches(OutLineParas, ZH_StitchGlobal.VectorPathType.lineBezier , outline_pts);
                        if (OutLineSP.StitchPoints.Count > 0)
                        {
                            // Short stitches are removed first, with 4 as the threshold scaled by
                            // UnitRealScale, before the outline is joined to the fill.
                            Functions.RemoveTooShortPoints(ref OutLineSP.StitchPoints, 4, UnitRealScale);
                            // When a fill was produced, its last point is passed to
                            // RearrangeStitchPoints together with the outline stitches, so the
                            // outline's order is set relative to where the fill stopped. With no
                            // fill, the outline is appended as generated.
                            if (StitchPts.Count > 0)
                            {
                                PointF last_pt = StitchPts[StitchPts.Count - 1].Pt;
                                StitchPts.AddRange(Functions.RearrangeStitchPoints(OutLineSP.StitchPoints, last_pt));
                            }
                            else
                            {
                                StitchPts.AddRange(OutLineSP.StitchPoints);
                            }
                        }
                        OutLineSP.Dispose();
                    }

                }
                else if (BlockType == 3)   //线条
                {
                    // Type 3 sews the Bezier path as a line only. Short stitches are removed
                    // afterwards, over the whole result.
                    List<PointF> outline_pts = new List<PointF>(BlockPts);
                    ZH_StitchGlobal.LineStitchPara OutLineParas = new ZH_StitchGlobal.LineStitchPara(true);
                    OutLineParas.LineStitchType = LineStitchType;
                    OutLineParas.LineStitchLength = LineStitchLength;
                    OutLineParas.LineTripleStitchLength = LineStitchLength;
                    OutLineParas.LineStitchTimes = LineStitchTimes;
                    OutLineParas.LineTripleStitchLength = LineStitchLength;
                    OutLineParas.LineZigWidth = LineZigWidth;
                    OutLineParas.LineZigDensity = LineZigDensity;
                    ZH_StitchGlobal.StitchPointsInfo OutLineSP = new ZH_StitchGlobal.StitchPointsInfo(true);
                    OutLineSP = PicStitch.clsStitchGenerator.GenStitches(OutLineParas, ZH_StitchGlobal.VectorPathType.lineBezier , outline_pts);
                    if (OutLineSP.StitchPoints.Count > 0)
                    {
                        StitchPts.AddRange(OutLineSP.StitchPoints);                      
                    }
                    OutLineSP.Dispose();
                    Functions.RemoveTooShortPoints(ref StitchPts, 4, UnitRealScale);
                }
                else if (BlockType == 1)
                {   //复杂折线图块路径
                    // Type 1 uses the same line settings as type 3 but reads the points as a
                    // polyline and keeps every generated stitch.
                    List<PointF> outline_pts = new List<PointF>(BlockPts);
                    ZH_StitchGlobal.LineStitchPara OutLineParas = new ZH_StitchGlobal.LineStitchPara(true);
                    OutLineParas.LineStitchType = LineStitchType;
                    OutLineParas.LineStitchLength = LineStitchLength;
                    OutLineParas.LineTripleStitchLength = LineStitchLength;
                    OutLineParas.LineStitchTimes = LineStitchTimes;
                    OutLineParas.LineTripleStitchLength = LineStitchLength;
                    OutLineParas.LineZigWidth = LineZigWidth;
                    OutLineParas.LineZigDensity = LineZigDensity;
                    ZH_StitchGlobal.StitchPointsInfo OutLineSP = new ZH_StitchGlobal.StitchPointsInfo(true);
                    OutLineSP = PicStitch.clsStitchGenerator.GenStitches(OutLineParas, ZH_StitchGlobal.VectorPathType.lineSimple , outline_pts);
                    if (OutLineSP.StitchPoints.Count > 0)
                    {
                        StitchPts.AddRange(OutLineSP.StitchPoints);
                    }
                    OutLineSP.Dispose();
                }
                else if (BlockType == 2)
                {   //N型线路径
                    
                    //首先构建中间跳线路径，然后再合并其他绣花点
                    StitchPts = Functions.GetJumpLineList(BlockPts);
                    // The jump-line list replaces the result wholesale, and short stitches are
                    // then removed with the same threshold of 4.
                    Functions.RemoveTooShortPoints(ref StitchPts, 4, UnitRealScale);
                    
                }
                else if (BlockType == 4)
                {   //铁片
                    
                    // Type 4 follows the type 0 flow, with straight polygon edges instead of cubic
                    // segments and rails built by GetTwoLinePath.
                    if (BlockStitchType == ZH_StitchGlobal.BlockStitchOptionType.CIS )
                    {
                        //横跨切割缝法
                        List<PointF> LinePath1 = new List<PointF>();
                        List<PointF> LinePath2 = new List<PointF>();
                        if (GetTwoLinePath(ref LinePath1, ref LinePath2, UnitRealScale))
                        {
                            ZH_StitchGlobal.VectorPathType _byPath_1 = ZH_StitchGlobal.VectorPathType.lineSimple;
                            ZH_StitchGlobal.VectorPathType _byPath_2 = ZH_StitchGlobal.VectorPathType.lineSimple;
                            // Same scaling as the Bezier cross-cut fill: gauge and length times 10
                            // times UnitRealScale.
                            float side_stitch_len = (float)StitchGauge * 10 * UnitRealScale;
                            float end_turn_len = (float)StitchLength * 10 * UnitRealScale;

                            short byFillType = 0;
                            if (StitchDetailType == ZH_StitchGlobal.BlockStitchDetailType.StraightStitch)    //直间切割缝
                            {
                                byFillType = 1;
                            }
                            List<PointF> FillStitches = GeoMath.CreateFillStitchByTwoPath(LinePath1, LinePath2, _byPath_1, _byPath_2,
                                byFillType, side_stitch_len, end_turn_len, 0.25F, true,bLongStitch,UnitRealScale);
                            if (FillStitches.Count > 0)
                            {
                                foreach (PointF PT in FillStitches)
                                {
                                    clsStitchPoint CSP = new clsStitchPoint(CodeTypes.Normal, PT);
                                    if (bLongStitch)
                                    {
                                        CSP.Code = CodeTypes.LongJump;
                                    }

                                    StitchPts.Add(CSP);
                                }
                            }
                        }

                    }
                    else
                    {
                        // The copied vertices get the first vertex appended again, so the
                        // generator receives a closed polygon.
                        List<List<PointF>> vector_lines = new List<List<PointF>>();
                        List<PointF> bezier_pts1 = new List<PointF>(BlockPts);
                        bezier_pts1.Add(new PointF(bezier_pts1[0].X,bezier_pts1[0].Y));
                        vector_lines.Add(bezier_pts1);
                        ZH_StitchGlobal.BlockStitchPara BlockParas = new ZH_StitchGlobal.BlockStitchPara(true);
                        BlockParas.BlockStitchType = BlockStitchType;
                        BlockParas.StitchDetailType = StitchDetailType;
                        BlockParas.StitchGauge = StitchGauge;
                        BlockParas.StitchLength = StitchLength;
                        BlockParas.StitchAngle = StitchAngle;
                        BlockParas.blnUnderlay = bUnderlay;
                        BlockParas.UnderlayType = UnderlayType;
                        BlockParas.UnderlayDense = UnderlayDense;

                        if (StartIdx >= 0)
                        {
                            int id = StartIdx;
                            float _t = Start_t;
                            // The appended closing vertex makes bezier_pts1[id + 1] valid even for
                            // the last vertex, whose edge runs back to vertex 0. A fraction at or
                            // below 0.001 uses the vertex itself.
                            if (_t>0.001)
                            {   //入点在线段中间
                                PointF[] p = new PointF[4];
                                p[0] = bezier_pts1[id];
                                p[3] = bezier_pts1[id+1];
                                // Both inner control points sit on the edge midpoint, so the
                                // resulting cubic lies on the straight edge between the two
                                // vertices. At t=0.5 it gives exactly that midpoint.
                                p[1] = new PointF((p[0].X+ p[3].X)*0.5f, (p[0].Y + p[3].Y) * 0.5f);
                                p[2] = new PointF((p[0].X + p[3].X) * 0.5f, (p[0].Y + p[3].Y) * 0.5f);
                                BlockParas.StartP = PicStitch.clsFunction.PointOfFraction(_t, p);
                            }
                            else
                                BlockParas.StartP = BlockPts[id];
                        }
                        // Exit point, found the same way as the entry point on edge
                        // EndIdx..EndIdx+1.
                        if (EndIdx >= 0)
                        {
                            int id = EndIdx;
                            float _t = End_t;
                            if (_t > 0.001)
                            {   //出点在线段中间
                                PointF[] p = new PointF[4];
                                p[0] = bezier_pts1[id];
                                p[3] = bezier_pts1[id + 1];
                                p[1] = new PointF((p[0].X + p[3].X) * 0.5f, (p[0].Y + p[3].Y) * 0.5f);
                                p[2] = new PointF((p[0].X + p[3].X) * 0.5f, (p[0].Y + p[3].Y) * 0.5f);
                                BlockParas.EndP = PicStitch.clsFunction.PointOfFraction(_t, p);
                            }
                            else
                                BlockParas.EndP = BlockPts[id];
                        }

                        ZH_StitchGlobal.StitchPointsInfo BlockSP = new ZH_StitchGlobal.StitchPointsInfo(true);
                        // Underlay and cover points are again appended in that order, as in the
                        // type 0 fill.
                        BlockSP = PicStitch.clsStitchGenerator.GenStitches(BlockParas, ZH_StitchGlobal.VectorPathType.lineSimple, vector_lines);
                        if (BlockSP.UnderlayPoints.Count > 0)
                        {
                            StitchPts.AddRange(BlockSP.UnderlayPoints);
                        }
                        if (BlockSP.StitchPoints.Count > 0)
                        {
                            StitchPts.AddRange(BlockSP.StitchPoints);
                        }
                        BlockSP.Dispose();
                    }


                    if (bStitchOutline)
                    {   //绣外边框线，用折线路径进行缝制
                        List<PointF> outline_pts = new List<PointF>(BlockPts);
                        // The outline copy is closed with the first vertex so the last edge is
                        // sewn too.
                        outline_pts.Add( new PointF(outline_pts[0].X,outline_pts[0].Y));
                        ZH_StitchGlobal.LineStitchPara OutLineParas = new ZH_StitchGlobal.LineStitchPara(true);
                        OutLineParas.LineStitchType = LineStitchType;
                        OutLineParas.LineStitchLength = LineStitchLength;
                        OutLineParas.LineStitchTimes = LineStitchTimes;
                        OutLineParas.LineTripleStitchLength = LineStitchLength;
                        OutLineParas.LineZigWidth = LineZigWidth;
                        OutLineParas.LineZigDensity = LineZigDensity;
                        ZH_StitchGlobal.StitchPointsInfo OutLineSP = new ZH_StitchGlobal.StitchPointsInfo(true);
                        OutLineSP = PicStitch.clsStitchGenerator.GenStitches(OutLineParas, ZH_StitchGlobal.VectorPathType.lineSimple, outline_pts);
                        if (OutLineSP.StitchPoints.Count > 0)
                        {
                            // Joined to the fill exactly as for type 0: short stitches removed,
                            // then ordered against the last fill point when a fill exists.
                            Functions.RemoveTooShortPoints(ref OutLineSP.StitchPoints, 4, UnitRealScale);
                            if (StitchPts.Count > 0)
                            {
                                PointF last_pt = StitchPts[StitchPts.Count - 1].Pt;
                                StitchPts.AddRange(Functions.RearrangeStitchPoints(OutLineSP.StitchPoints, last_pt));
                            }
                            else
                            {
                                StitchPts.AddRange(OutLineSP.StitchPoints);
                            }
                        }
                        OutLineSP.Dispose();
                    }
                }



            } 
            catch
            {
                // Any partial result is discarded, so the method returns either a fully generated
                // list or an empty one.
                StitchPts.Clear();
            }

            return StitchPts;
        
        }
        #endregion

        #region 相关辅助方法
        /// <summary>
        /// 检查（曲线和拆分点）得到绣花所需的2条缝道路径
        /// </summary>
        private bool GetTwoBezierPath(ref List<PointF> BezierPath1,ref List<PointF> BezierPath2,float UnitRealScale)
        {
            // With entry and exit on the same index there are no two sides to split the outline
            // into.
            if (StartIdx == EndIdx)
            {
                return false;
            }

            // Each mark is classified: 0 = nearly straight segment, 1 = mark on the node, 2 =
            // curve split at the fraction. -1 rejects the whole split, so both marks must start a
            // cubic segment.
            int start_kind =0; //BlockStartIdx字块s入点在（0.0~1.0）,0相当直线连结，1有Bezier路径
            List<PointF> spliteBezierS = new List<PointF>();
            start_kind = CheckBezierAnSplit(true, ref spliteBezierS,UnitRealScale);

            int end_kind = 0;
            List<PointF> spliteBezierE = new List<PointF>();
            end_kind = CheckBezierAnSplit(false, ref spliteBezierE, UnitRealScale);
            if (start_kind ==-1 || end_kind==-1)
            {
                return false;
            }

            BezierPath1.Clear();
            BezierPath2.Clear();
            // Assuming a 7-point split where index 3 is the shared split point: both rails begin
            // there. Rail 1 continues with 2, 1 back toward StartIdx, which the loops below add
            // next. Rail 2 continues with 4, 5 toward StartIdx+3, where its loop starts.
            if (start_kind == 2 && spliteBezierS.Count == 7)
            {   //重新设置SK起始跳线点
                BezierPath1.Add(spliteBezierS[3]);
                BezierPath1.Add(spliteBezierS[2]);
                BezierPath1.Add(spliteBezierS[1]);

                BezierPath2.Add(spliteBezierS[3]);
                BezierPath2.Add(spliteBezierS[4]);
                BezierPath2.Add(spliteBezierS[5]);
            }

            //出错情况处理：当图块的总点数多于4时的情况单独考虑：StartIdx、EndIdx是3的倍数
            if (StartIdx > EndIdx)
            {
                //第1部分
                int id_end_1 = (EndIdx + 3);    //缝头出入点顺延一个位置偏移
                if (id_end_1 > BlockPts.Count-1)
                {
                    id_end_1 = BlockPts.Count-1;
                }

                if (end_kind==1)
                {
                    id_end_1 = EndIdx;
                }

                // When the entry index is above the exit index, rail 1 walks backward from
                // StartIdx down to the exit. It stops 3 indices past EndIdx so the exit segment is
                // skipped, or at EndIdx itself when the exit mark is on the node.
                for (int i = StartIdx; i >= id_end_1; i--)
                {   
                    BezierPath1.Add(BlockPts[i]);
                }

                // Rail 2 starts one segment after the entry (StartIdx+3) when that segment was
                // straight or split, or at StartIdx when the mark is on the node.
                int id_start_2 = StartIdx + 3;
                if (start_kind == 1)
                {
                    id_start_2 = StartIdx;
                }
                for (int i = id_start_2; i < BlockPts.Count; i++)
                {
                    BezierPath2.Add(BlockPts[i]);
                }
                // Index 0 is skipped, in line with CheckBezierAnSplit, which treats the last index
                // and index 0 as the same node.
                for (int i = 1; i <= EndIdx; i++)
                {
                    BezierPath2.Add(BlockPts[i]);
                }

            }
            else
            {
                // Rail 1 goes backward from the entry to index 1, then wraps to the end of the
                // list and continues backward to the exit. Example: 13 points, StartIdx 3, EndIdx
                // 9, both marks on nodes: rail 1 is 3,2,1,12,11,10,9 and rail 2 is 3..9.
                for (int i = StartIdx; i > 0; i--)
                {   
                    BezierPath1.Add(BlockPts[i]);
                }
                // Clamped to the last index so an exit on the final segment cannot read past the
                // list.
                int id_end_1 = EndIdx+3;    //缝头出入点顺延一个位置偏移
                if (id_end_1 > BlockPts.Count-1)
                {
                    id_end_1 = BlockPts.Count-1;
                }
                if (end_kind == 1)
                {
                    id_end_1 = EndIdx;
                }
                for (int i = BlockPts.Count - 1; i >= id_end_1; i--)
                {
                    BezierPath1.Add(BlockPts[i]);
                }


                int id_start_2 = StartIdx+3;
                if (start_kind == 1)
                {
                    id_start_2 = StartIdx;
                }
                // Rail 2 runs forward between the two marks, so both rails end at the exit side.
                for (int i = id_start_2; i <=EndIdx; i++)
                {
                   
                    BezierPath2.Add(BlockPts[i]);
                }
            }

            // Mirrors the start case: rail 1 closes with 5, 4, 3 from the clamped EndIdx+3 inward.
            // Rail 2, which ended at EndIdx, closes with 1, 2, 3. Both rails therefore finish on
            // the exit split point.
            if (end_kind == 2 && spliteBezierE.Count == 7)
            {   //重新设置SK结束跳线点
                BezierPath1.Add(spliteBezierE[5]);
                BezierPath1.Add(spliteBezierE[4]);
                BezierPath1.Add(spliteBezierE[3]);

                BezierPath2.Add(spliteBezierE[1]);
                BezierPath2.Add(spliteBezierE[2]);
                BezierPath2.Add(spliteBezierE[3]);
            }

            // The rails are returned through the ref lists; their lengths are not checked here,
            // unlike in GetTwoLinePath.
            return true;
        }
        /// <summary>
        /// 检查控制点StartIdxS（1，2，4）、EndIdxS（3，4，6）组合是否构成直线、折线、曲线
        /// 原则：当StartIdxS=4或EndIdxS=3时，处理，否则不处理
        /// </summary>
        private int CheckBezierAnSplit(bool bSKStart, ref List<PointF> splitBezier,float UnitRealScale)
        {
            // Reads the entry or exit mark depending on bSKStart. Any exception falls through to
            // the -1 result.
            try
            {
                int idx;
                float nt;
                if (bSKStart)
                {
                    idx = StartIdx;
                    nt = Start_t;
                }
                else
                {
                    idx = EndIdx;
                    nt = End_t;
                }

                if (idx >= 0)
                {
                    // The last index is mapped to 0, so a mark on the final point is handled as
                    // the first segment.
                    if (idx==BlockPts.Count-1)
                    {
                        idx = 0;
                    }
                    // Straightness tolerance of 4 units scaled by UnitRealScale.
                    float FP = 4 * UnitRealScale;
                    // Marks that do not start a full cubic segment, and marks of -1, fall through
                    // to -1.
                    if (idx%3==0 && idx<BlockPts.Count-3)
                    {   //三阶贝兹线第一个控制点,表明是在曲线段中间有一个入点
                        PointF[] p = new PointF[4];
                        p[0]=BlockPts[idx];
                        p[1] = BlockPts[idx+1];
                        p[2] = BlockPts[idx+2];
                        p[3] = BlockPts[idx+3];
                        // A segment within the tolerance counts as straight even when its fraction
                        // is non-zero, and no split is made.
                        if (GeoMath.IsStraightBezier(p, FP))  //检查是否是近似直线
                        {
                            return 0;   //直线，不考虑贝兹路径
                        }
                        else  //检查是否是入点
                        {
                            // A fraction near 0 means the mark is on the node, so the segment is
                            // used from its own start.
                            if ((Math.Abs(nt) < 0.0001))
                            {   //入点直接采用结束节点
                                return 1;
                            }
                            //拆分曲线
                            splitBezier = PicStitch.clsFunction.GenSplitBezierCurves(p, nt);
                            // Only this result fills splitBezier; for 0 and 1 the caller's list is
                            // left unchanged.
                            return 2;
                        }

                    }
                }
            }
            catch
            {
            }

            // Reached for a negative index, a non-segment-start index or an exception, and makes
            // GetTwoBezierPath give up.
            return -1;
        }


        /// <summary>
        /// 检查（折线和拆分点）得到绣花所需的2条缝道路径（铁片）
        /// </summary>
        private bool GetTwoLinePath(ref List<PointF> LinePath1, ref List<PointF> LinePath2, float UnitRealScale)
        {
            // Polygon counterpart of GetTwoBezierPath: each edge is one step instead of three, and
            // a mark counts as on a vertex when its fraction is below 0.0001.
            if (StartIdx == EndIdx)
            {
                return false;
            }
            LinePath1.Clear();
            LinePath2.Clear();

            // Wrapped case: rail 1 walks backward from StartIdx to the exit. It stops at EndIdx+1
            // when the exit lies inside edge EndIdx..EndIdx+1, or at EndIdx when the exit is on
            // that vertex.
            if (StartIdx > EndIdx)
            {
                //第1部分
                int id_end_1 = (EndIdx + 1);    //缝头出入点顺延一个位置偏移
                if (End_t < 0.0001)
                {   //入点是顶点
                    id_end_1 = EndIdx;
                }
                for (int i = StartIdx; i >= id_end_1; i--)
                {
                    LinePath1.Add(BlockPts[i]);
                }

                // Rail 2 leaves from the vertex after the entry edge, or from the entry vertex
                // itself when the mark is on it.
                int id_start_2 = StartIdx + 1;
                if (Start_t < 0.0001)
                {   //入点是顶点
                    id_start_2 = StartIdx;
                }
                for (int i = id_start_2; i < BlockPts.Count; i++)
                {
                    LinePath2.Add(BlockPts[i]);
                }
                // Unlike the Bezier version, index 0 is included here, because polygon vertices
                // are not stored with a repeated closing point.
                for (int i = 0; i <= EndIdx; i++)
                {
                    LinePath2.Add(BlockPts[i]);
                }

            }
            else
            {
                // Example: square 0..3, StartIdx 0 and EndIdx 2, both with fraction 0.5. Rail 1
                // gets 0, then 3 (EndIdx+1), giving 0,3. Rail 2 gets 1,2.
                for (int i = StartIdx; i >= 0; i--)
                {
                    LinePath1.Add(BlockPts[i]);
                }
                int id_end_1 = EndIdx + 1;    //缝头出入点顺延一个位置偏移
                // An exit on the last vertex cannot step to EndIdx+1, which would be past the
                // list, so it stops on the vertex itself.
                if (End_t <0.0001 || EndIdx==BlockPts.Count-1)
                {   //入点是顶点
                    id_end_1 = EndIdx;
                }
                for (int i = BlockPts.Count - 1; i >= id_end_1; i--)
                {
                    LinePath1.Add(BlockPts[i]);
                }


                int id_start_2 = StartIdx + 1;
                if (Start_t < 0.0001)
                {   //入点是顶点
                    id_start_2 = StartIdx;
                }
                // Rail 2 runs forward between the marks, so both rails end at the exit side.
                for (int i = id_start_2; i <= EndIdx; i++)
                {
                    LinePath2.Add(BlockPts[i]);
                }
            }
            // Marks on two edges that meet leave that side one vertex, as a triangle's always do:
            // the stitches fan out from it.
            if (LinePath1.Count == 1) LinePath1.Add(LinePath1[0]);
            if (LinePath2.Count == 1) LinePath2.Add(LinePath2[0]);
            // The fill needs at least two points on each rail. Returning false makes GetStitchPath
            // skip the cross-cut fill for this block.
            if (LinePath1.Count>1 && LinePath2.Count>1)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        #endregion
    }
}
