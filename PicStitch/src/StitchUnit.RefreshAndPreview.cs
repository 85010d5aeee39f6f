/*
 * Builds the stitch parameters for the current selection, redraws the preview bitmap, and turns
 * the applied parameters into block and outline stitch objects. The selection code fills
 * Selected_OutlinePara and Selected_BlockPara by matching selected outlines, linked outlines and
 * block regions against the applied lists Set_OutlinePara and Set_BlockPara. When an applied
 * parameter matches it is reused; otherwise a default one is created. Refresh rescales CPsF into
 * ScaledCPsF by zoom_scale before drawing the outlines and the selection paths, because both read
 * the scaled points. GenStitches rebuilds Blocks and OutLines from the applied lists, generates
 * their stitches while advancing a progress bar, and returns the joined messages.
 */
using CommonLib;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using LineStitchOptionType = CommonLib.ZH_StitchGlobal.LineStitchOptionType;
using BlockStitchOptionType = CommonLib.ZH_StitchGlobal.BlockStitchOptionType;
using LineStitchPara = CommonLib.ZH_StitchGlobal.LineStitchPara;

namespace PicStitch
{
    /// <summary>
    /// 定義繡工結構(Block & Line)
    /// </summary>
    public partial class StitchUnit : IDisposable
    {
        /// <summary>
        /// 取得外形繡工參數
        /// </summary>
        private void GetOutlineStitchParameter()
        {
            // Rebuilds Selected_OutlinePara from three sources in turn: singly selected outlines,
            // the current linked selection, and outlines split from selected blocks. Any exception
            // ends the rebuild quietly, so the list can be left partly filled.
            try
            {
                int i;
                // The linked outlines held by the previous selection are disposed before the list
                // is cleared, so they are not left behind once their entries are dropped.
                for (i = 0; i < Selected_OutlinePara.Count; i++) Selected_OutlinePara[i].Linked_Outline.Dispose();
                Selected_OutlinePara.Clear();

                int j;
                bool Para_Exist = false;

                #region 取得未連接時外形繡工參數
                // Each selected index gets exactly one entry. Two selected outlines that belong to
                // the same applied link therefore both add a copy of that link's parameter.
                if (Selected_OutlineIdx.Count > 0)  // 單一外形時
                {
                    for (i = 0; i < Selected_OutlineIdx.Count; i++)
                    {
                        Para_Exist = false;

                        for (j = 0; j < Set_OutlinePara.Count; j++)
                        {
                            // The first applied entry that matches wins, whether it matches
                            // directly by index or through a link that contains the index.
                            // Set_OutlinePara order therefore decides ties.
                            if (Set_OutlinePara[j].OutlineIdx == Selected_OutlineIdx[i])
                            {
                                Para_Exist = true;
                                OutlinePara tmpPara = new OutlinePara(Set_OutlinePara[j].OutlineIdx, Set_OutlinePara[j].StitchPara);
                                Selected_OutlinePara.Add(tmpPara);
                                break;
                            }
                            else if (Set_OutlinePara[j].Linked_Outline.OutlineIdx.Count > 0)  // 外型被連接過了
                            {
                                // A selected outline that is already part of a link takes the
                                // whole linked outline together with its parameter, not just its
                                // own index.
                                if (Set_OutlinePara[j].Linked_Outline.OutlineIdx.Contains(Selected_OutlineIdx[i]))
                                {
                                    Para_Exist = true;
                                    OutlinePara tmpPara = new OutlinePara(Set_OutlinePara[j].Linked_Outline, Set_OutlinePara[j].StitchPara);
                                    Selected_OutlinePara.Add(tmpPara);
                                    break;
                                }
                            }
                        }

                        // If nothing applied matches, a default parameter is built for the bare
                        // outline index.
                        if (Para_Exist == false)
                        {
                            OutlinePara tmpPara = new OutlinePara(Selected_OutlineIdx[i]);
                            Selected_OutlinePara.Add(tmpPara);
                        }
                    }
                }
                #endregion

                #region 取得連接後外形繡工參數
                // The whole linked selection produces a single entry, however many links
                // Selected_LinkOutline holds.
                if (Selected_LinkOutline.Count > 0) //擴充存O_CPsF&O_CP
                {
                    List<int> tmpLinkedIdx = new List<int>();  //索引
                    List<List<PointF>> O_CPsF = new List<List<PointF>>();  //變形座標
                    List<List<ControlPoint>> O_CP = new List<List<ControlPoint>>();
                    for (i = 0; i < Selected_LinkOutline.Count; i++)
                    {
                        tmpLinkedIdx.Add(Selected_LinkOutline[i].OutlineIdx);
                        // The point and control lists are copied so that a new LinkedOutline built
                        // from them does not share lists with the selection.
                        O_CPsF.Add(new List<PointF>(Selected_LinkOutline[i].O_CPsF));
                        O_CP.Add(new List<ControlPoint>(Selected_LinkOutline[i].O_CP));
                    }



                    Para_Exist = false;
                    for (i = 0; i < Set_OutlinePara.Count; i++)
                    {
                        // Applied entries that are linked are compared as index sets. An unlinked
                        // entry can only match when the selection links exactly one outline.
                        if (Set_OutlinePara[i].Linked_Outline.OutlineIdx.Count > 0)  // 優先權
                        {
                            int result = PicStitch.clsFunction.funCompareList(Set_OutlinePara[i].Linked_Outline.OutlineIdx, tmpLinkedIdx);

                            // Per the inline note, result 0 or 2 means the applied link contains
                            // every selected index or equals the selection. For example, an
                            // applied link {1,2,3} matches a selection {2,3}.
                            if (result == 0 || result == 2)//ListX包含ListY的所有// ListX==ListY
                            {
                                Para_Exist = true;
                                OutlinePara tmpPara = new OutlinePara(Set_OutlinePara[i].Linked_Outline, Set_OutlinePara[i].StitchPara);
                                Selected_OutlinePara.Add(tmpPara);
                                break;
                            }
                        }
                        else
                        {
                            // A one-item link selection is treated like a single outline, so it
                            // picks up that outline's unlinked parameter.
                            if (tmpLinkedIdx.Count == 1)
                            {
                                if (Set_OutlinePara[i].OutlineIdx == tmpLinkedIdx[0])
                                {
                                    Para_Exist = true;

                                    OutlinePara tmpPara = new OutlinePara(Set_OutlinePara[i].OutlineIdx, Set_OutlinePara[i].StitchPara);
                                    Selected_OutlinePara.Add(tmpPara);

                                    break;
                                }
                            }
                        }
                    }

                    // With no match, a fresh LinkedOutline is built from the copied indices,
                    // points and control points, with a default parameter.
                    if (Para_Exist == false)
                    {
                        LinkedOutline tmpLinked = new LinkedOutline(tmpLinkedIdx, O_CPsF, O_CP);
                        OutlinePara tmpPara = new OutlinePara(tmpLinked);
                        Selected_OutlinePara.Add(tmpPara);
                    }
                }
                #endregion

                #region 取得區域外形繡工參數
                if (Selected_BlockIdx.Count > 0)  // 外形生成區域
                {
                    List<LinkedOutline> Block_LinkedArea = new List<LinkedOutline>();
                    // Nothing is added for blocks unless SplitOutlineByRegion reports success and
                    // fills Block_LinkedArea.
                    if (SplitOutlineByRegion(Selected_BlockIdx, ref Block_LinkedArea) == true)
                    {
                        for (i = 0; i < Block_LinkedArea.Count; i++)
                        {
                            Para_Exist = false;

                            if (Block_LinkedArea[i].OutlineIdx.Count == 1)  // 區域所生成的外形 陣列內部只有一個
                            {
                                for (j = 0; j < Set_OutlinePara.Count; j++)
                                {
                                    // The -1 check skips linked entries, which carry OutlineIdx
                                    // -1. Only plain outline parameters can match a single-outline
                                    // area.
                                    if (Set_OutlinePara[j].OutlineIdx != -1 && Set_OutlinePara[j].OutlineIdx == Block_LinkedArea[i].OutlineIdx[0])
                                    {
                                        Para_Exist = true;
                                        OutlinePara tmpPara = new OutlinePara(Set_OutlinePara[j].OutlineIdx, Set_OutlinePara[j].StitchPara);
                                        Selected_OutlinePara.Add(tmpPara);
                                        break;
                                    }
                                }

                                if (Para_Exist == false)
                                {
                                    OutlinePara tmpPara = new OutlinePara(Block_LinkedArea[i].OutlineIdx[0]);
                                    Selected_OutlinePara.Add(tmpPara);
                                }
                            }
                            else  // 區域所生成的外形 陣列內部有兩個以上
                            {
                                // An area made of several outlines can only reuse a linked
                                // parameter, using the same containment-or-equal rule as the
                                // linked selection above.
                                for (j = 0; j < Set_OutlinePara.Count; j++)
                                {
                                    if (Set_OutlinePara[j].Linked_Outline.OutlineIdx.Count > 0)  // 優先權
                                    {
                                        int result = PicStitch.clsFunction.funCompareList(Set_OutlinePara[j].Linked_Outline.OutlineIdx, Block_LinkedArea[i].OutlineIdx);

                                        if (result == 0 || result == 2)
                                        {
                                            Para_Exist = true;
                                            OutlinePara tmpPara = new OutlinePara(Set_OutlinePara[j].Linked_Outline, Set_OutlinePara[j].StitchPara);
                                            Selected_OutlinePara.Add(tmpPara);
                                            break;
                                        }
                                    }
                                }

                                if (Para_Exist == false)
                                {
                                    // The area's own LinkedOutline is wrapped in a default
                                    // parameter, so the entry refers to that object rather than to
                                    // a copy of it.
                                    OutlinePara tmppara = new OutlinePara(Block_LinkedArea[i]);
                                    Selected_OutlinePara.Add(tmppara);
                                }
                            }
                        }
                    }
                }
                #endregion
            }
            catch { }
        }

        /// <summary>
        /// 取得區域繡工參數
        /// </summary>
        private void GetBlockStitchParameter()
        {
            // Adds one BlockPara to Selected_BlockPara for each selected block index. It copies
            // the applied parameter when its BlockIdx matches, or builds a new BlockPara(true)
            // otherwise. The list is only appended to here.
            try
            {
                int i, j;
                bool Para_Exist = false;

                if (Selected_BlockIdx.Count > 0)
                {
                    for (i = 0; i < Selected_BlockIdx.Count; i++)
                    {
                        Para_Exist = false;
                        for (j = 0; j < Set_BlockPara.Count; j++)
                        {
                            // Only the first applied entry with the same BlockIdx is used.
                            if (Set_BlockPara[j].BlockIdx == Selected_BlockIdx[i])
                            {
                                Para_Exist = true;
                                BlockPara tmpPara = new BlockPara(Set_BlockPara[j].BlockIdx, Set_BlockPara[j].StitchPara);
                                Selected_BlockPara.Add(tmpPara);
                                break;
                            }
                        }
                        if (Para_Exist == false)
                        {
                            // The default is created first and given its block index afterwards.
                            BlockPara tmpPara = new BlockPara(true);
                            tmpPara.BlockIdx = Selected_BlockIdx[i];
                            Selected_BlockPara.Add(tmpPara);
                        }
                    }
                }
            }
            catch { }
        }

        public List<OutlinePara> GetApplyOutlinePara()
        {
            // Returns the live Set_OutlinePara list rather than a copy, so changes made by a
            // caller change the applied parameters directly.
            return Set_OutlinePara;
        }

        public List<BlockPara> GetApplyBlockPara()
        {
            // Returns the live Set_BlockPara list, so the same sharing applies as for outline
            // parameters.
            return Set_BlockPara;
        }
        /// <summary>
        /// 刷新面板資料
        /// </summary>
        public void Refresh()
        {
            // Rebuilds the scaled points first and then redraws. DrawOutLines and
            // RefreshMarchingAnts both index ScaledCPsF, so calling them before this loop would
            // draw stale or out-of-range points.
            try
            {
                //執行顯示控制碼資料刷新        
                ScaledCPsF = new List<List<PointF>>();
                for (int i = 0; i < CPsF.Count; i++)
                {
                    // ScaledCPsF[i] always lines up with CPsF[i], because one scaled list is added
                    // for each source list, in order.
                    List<PointF> Points = clsFunction.ConvertToPointFListWithScale(CPsF[i], zoom_scale);
                    ScaledCPsF.Add(Points);
                }
                //執行ShapeControl重繪
                DrawOutLines();
                RefreshMarchingAnts();
            }
            catch { }
        }

        /// <summary>
        /// 繪製外型
        /// </summary>
        private void DrawOutLines()
        {
            // Renders the whole preview into a new bitmap and swaps it into _pic. Any exception,
            // including one from a missing _pic.Image, abandons the redraw and leaves the old
            // image shown.
            try
            {
                // When stage is 4 nothing is redrawn, and the current image stays as it is.
                if (stage == 4) return;

                // The canvas takes the size of the current image, so an image must already be
                // present in _pic.
                Bitmap bmp = new Bitmap((_pic.Image).Size.Width, (_pic.Image).Size.Height);
                Graphics G = Graphics.FromImage(bmp);
                G.SmoothingMode = SmoothingMode.HighQuality;
                G.Clear(Color.FromArgb(255, 240, 250, 255));

                // Every shape is shifted by clsFunction.Pan through the graphics transform, so the
                // point lists themselves stay unpanned.
                Matrix m = new Matrix();
                m.Translate(clsFunction.Pan.X, clsFunction.Pan.Y);
                G.Transform = m;

                // The legacy branch draws every outline, region and stitch line from the
                // index-based lists. The other branch draws shape by shape in ShapeIDList order,
                // so later shapes paint over earlier ones.
                if (ShapeIDList.Count == 0) //DMT3匯入時沒有ShapeIDList，採用原有繪製模式
                {
                    Pen DrawPen = new Pen(System.Drawing.Color.Gray);
                    Pen LinkPen = new Pen(System.Drawing.Color.Red, 2);
                    SolidBrush LinkBrush = new SolidBrush(System.Drawing.Color.Purple);
                    Font LinkFont = new Font("Arial", 8, FontStyle.Bold);
                    StringFormat LinkSF = new StringFormat();
                    LinkSF.Alignment = StringAlignment.Center;
                    LinkSF.LineAlignment = StringAlignment.Center;
                    GraphicsPath gPath = new GraphicsPath();

                    #region 繪製外形
                    for (int i = 0; i < CPsF.Count; i++)
                    {
                        gPath.Reset();
                        // Outlines in the current selection are left out of the gray pass;
                        // RefreshMarchingAnts collects these same paths instead.
                        if (Selected_OutlineIdx.Contains(i) == true || InSelectedLinkeOutline(i) == true) continue;
                        List<PointF> Points = ScaledCPsF[i];
                        gPath.AddBeziers(Points.ToArray());  
                        // Only outlines flagged in CP_closestate are closed. Open outlines stay as
                        // open curves.
                        if (CP_closestate[i] == true) gPath.CloseFigure();
                        G.DrawPath(DrawPen, gPath);
                    }
                    #endregion
                    #region 繪製外形區域
                    for (int j = 0; j < Set_BlockPara.Count; j++)  // 依參數資訊
                    {
                        Color RegionColor = Set_BlockPara[j].StitchPara.BlockColor;
                        Region ShowRegion = new Region();
                        int Block_Idx = Set_BlockPara[j].BlockIdx;
                        // The first Region_Outline forms the region and each later one is cut out
                        // of it as a hole. For example, outlines [outer, inner] fill a ring.
                        for (int i = 0; i < Block_Outline[Block_Idx].Region_Outline.Count; i++)
                        {
                            List<PointF> PointList = new List<PointF>(clsFunction.ConvertToPointFListWithScale(clsFunction.GenBezierPath(Block_Outline[Block_Idx].Region_Outline[i].LinkedCPsF), zoom_scale));
                            GraphicsPath tmpPath = new GraphicsPath();
                            tmpPath.AddBeziers(PointList.ToArray());
                            tmpPath.CloseFigure();
                            // If a block has no region outlines, ShowRegion stays the default
                            // Region(), which in GDI+ is infinite, so the fill covers the whole
                            // canvas.
                            if (i == 0) ShowRegion = new Region(tmpPath);
                            else ShowRegion.Exclude(tmpPath);
                        }
                        G.FillRegion(new SolidBrush(RegionColor), ShowRegion);
                    }
                    #endregion

                    #region 繪製外形繡工線
                    // Stitch lines are drawn after the fills so they sit on top of the block
                    // colours.
                    for (int i = 0; i < Set_OutlinePara.Count; i++)
                    {
                        Color LineColor = Set_OutlinePara[i].StitchPara.LineColor;
                        DrawPen.Color = LineColor;
                        LinkBrush.Color = LineColor;
                        DrawPen.Width = 1f;
                        gPath.Reset();
                        switch (Set_OutlinePara[i].StitchPara.LineStitchType)
                        {
                            case LineStitchOptionType.LaidWork:   // 平舖
                            case LineStitchOptionType.LightOutline: // 輕型外形
                            case LineStitchOptionType.CustomBreakPoint:  //客製化斷點
                                DrawPen.Width = 1f;
                                break;
                            case LineStitchOptionType.ZigzagStitch:   // 鋸齒
                                // The zigzag pen width follows the stitch width in pixels times
                                // the zoom. For example, if ConvertToPixel returns 4 and
                                // zoom_scale is 1.5, the pen is 6 wide.
                                double d_TmpWidth = clsFunction.ConvertToPixel(Set_OutlinePara[i].StitchPara.LineZigWidth * 10) * zoom_scale;
                                DrawPen.Width = Convert.ToSingle(d_TmpWidth);
                                break;
                            case LineStitchOptionType.VectorStitch:   // 程式輸出
                                DrawPen.Width = 3f;
                                break;
                            default:
                                break;
                        }

                        List<PointF> Points = new List<PointF>();
                        List<PointF> LinkPoints = new List<PointF>();
                        // Linked outlines build their curve from all linked segments. Their Points
                        // collect the scaled last control point of each segment, and "C" marks are
                        // drawn there, so only linked outlines get marks.
                        if (Set_OutlinePara[i].Linked_Outline.OutlineIdx.Count > 0)
                        {
                            LinkPoints = new List<PointF>(clsFunction.ConvertToPointFListWithScale(clsFunction.GenBezierPath(Set_OutlinePara[i].Linked_Outline.LinkedCPsF), zoom_scale));
                            for (int j = 0; j < Set_OutlinePara[i].Linked_Outline.LinkedCPsF.Count; j++)
                            {
                                List<PointF> pnts = Set_OutlinePara[i].Linked_Outline.LinkedCPsF[j];
                                Points.Add(new PointF(pnts[pnts.Count - 1].X * zoom_scale, pnts[pnts.Count - 1].Y * zoom_scale));
                            }
                        }
                        else if (Set_OutlinePara[i].OutlineIdx != -1) LinkPoints = new List<PointF>(ScaledCPsF[Set_OutlinePara[i].OutlineIdx]);

                        if (LinkPoints.Count > 0)
                        {
                            gPath.AddBeziers(LinkPoints.ToArray());
                            // The path is closed only when IsClosedLoop reports that the curve
                            // returns to its start.
                            if (clsFunction.IsClosedLoop(LinkPoints.ToArray())) gPath.CloseAllFigures();
                            G.DrawPath(DrawPen, gPath);
                            for (int j = 0; j < Points.Count; j++) G.DrawString("C", LinkFont, LinkBrush, Points[j], LinkSF);
                        }
                    }
                    #endregion

                    gPath.Dispose();
                }
                else
                {
                    // Each ID goes through DrawShape with group level 0 and an empty fill colour,
                    // so a block with an empty colour is filled with Color.Empty.
                    for (int i = 0; i < ShapeIDList.Count; i++)
                    {
                        int itmpShapeID = ShapeIDList[i];
                        DrawShape(itmpShapeID, G, 0, Color.Empty);
                    }
                }
                // The new bitmap replaces the image. The old image is disposed after it is replaced.
                G.Dispose();
                // The old image is taken before the swap so it can be disposed after _pic no
                // longer refers to it.
                Image oldImage = _pic.Image;
                _pic.Image = bmp;
                if (oldImage != null) oldImage.Dispose();
                _pic.Invalidate();
            }
            catch { }

        }

        /// <summary>
        /// Builds the display region of one block the same way as the legacy fill: the first scaled
        /// region outline forms the shape and every later one is excluded from it.
        /// </summary>
        private Region GetShapeRegion(BlockPara tmpBlockPara)
        {
            Region ShowRegion = new Region();
            int Block_Idx = tmpBlockPara.BlockIdx;
            for (int i = 0; i < Block_Outline[Block_Idx].Region_Outline.Count; i++)
            {
                List<PointF> PointList = new List<PointF>(clsFunction.ConvertToPointFListWithScale(clsFunction.GenBezierPath(Block_Outline[Block_Idx].Region_Outline[i].LinkedCPsF), zoom_scale));
                GraphicsPath tmpPath = new GraphicsPath();
                tmpPath.AddBeziers(PointList.ToArray());
                tmpPath.CloseFigure();
                if (i == 0) ShowRegion = new Region(tmpPath);
                else ShowRegion.Exclude(tmpPath);
            }
            return ShowRegion;
        }

        /// <summary>
        /// Draws the block fill and then the stitch line of the first block and first outline
        /// parameters whose ObjectID equals ID. An ID that matches neither draws nothing.
        /// </summary>
        private void DrawShape(int ID, Graphics G, int GroupLevel, Color FillColor)
        {
            Color tmpColor;
            Pen DrawPen = new Pen(System.Drawing.Color.Gray);
            Pen LinkPen = new Pen(System.Drawing.Color.Red, 2);
            SolidBrush LinkBrush = new SolidBrush(System.Drawing.Color.Purple);
            Font LinkFont = new Font("Arial", 8, FontStyle.Bold);
            StringFormat LinkSF = new StringFormat();
            LinkSF.Alignment = StringAlignment.Center;
            LinkSF.LineAlignment = StringAlignment.Center;
            GraphicsPath gPath = new GraphicsPath();

            #region 填滿區域
            // Find returns only the first match, so a second block parameter with the same
            // ObjectID is never drawn here.
            BlockPara BPara = Set_BlockPara.Find(x => x.StitchPara.ObjectID == ID);
            if (BPara != null)
            {
                tmpColor = BPara.StitchPara.BlockColor;
                Region ShowRegion = GetShapeRegion(BPara);
                // FillColor is used only when the block colour is Color.Empty and GroupLevel is
                // even. In every other case the block's own colour is used, even when it is empty.
                if (tmpColor == Color.Empty && GroupLevel % 2 == 0) G.FillRegion(new SolidBrush(FillColor), ShowRegion);
                else G.FillRegion(new SolidBrush(tmpColor), ShowRegion);
            }
            #endregion


            #region 繪製外形繡工線
            // The outline pass repeats the legacy stitch-line drawing for a single parameter, with
            // the same pen-width rules per stitch type.
            OutlinePara LPara = Set_OutlinePara.Find(x => x.StitchPara.ObjectID == ID);
            if (LPara != null)
            {
                tmpColor = LPara.StitchPara.LineColor;
                DrawPen.Color = tmpColor;
                LinkBrush.Color = tmpColor;
                DrawPen.Width = 1f;
                gPath.Reset();
                switch (LPara.StitchPara.LineStitchType)
                {
                    case LineStitchOptionType.LaidWork:   // 平舖
                    case LineStitchOptionType.LightOutline: // 輕型外形
                    case LineStitchOptionType.CustomBreakPoint: //客製化斷點
                        DrawPen.Width = 1f;
                        break;
                    case LineStitchOptionType.ZigzagStitch:   // 鋸齒
                        double d_TmpWidth = clsFunction.ConvertToPixel(LPara.StitchPara.LineZigWidth * 10) * zoom_scale;
                        DrawPen.Width = Convert.ToSingle(d_TmpWidth);
                        break;
                    case LineStitchOptionType.VectorStitch:   // 程式輸出
                        DrawPen.Width = 3f;
                        break;
                    default:
                        break;
                }

                List<PointF> Points = new List<PointF>();
                List<PointF> LinkPoints = new List<PointF>();
                if (LPara.Linked_Outline.OutlineIdx.Count > 0)
                {
                    LinkPoints = new List<PointF>(clsFunction.ConvertToPointFListWithScale(clsFunction.GenBezierPath(LPara.Linked_Outline.LinkedCPsF), zoom_scale));
                    for (int j = 0; j < LPara.Linked_Outline.LinkedCPsF.Count; j++)
                    {
                        List<PointF> pnts = LPara.Linked_Outline.LinkedCPsF[j];
                        Points.Add(new PointF(pnts[pnts.Count - 1].X * zoom_scale, pnts[pnts.Count - 1].Y * zoom_scale));
                    }
                }
                else if (LPara.OutlineIdx != -1) LinkPoints = new List<PointF>(ScaledCPsF[LPara.OutlineIdx]);

                if (LinkPoints.Count > 0)
                {
                    gPath.AddBeziers(LinkPoints.ToArray());
                    if (clsFunction.IsClosedLoop(LinkPoints.ToArray())) gPath.CloseAllFigures();
                    // A line colour whose ARGB equals Color.Empty's falls back to gray, so the
                    // line stays visible.
                    if (DrawPen.Color.ToArgb() == Color.Empty.ToArgb()) DrawPen.Color = Color.Gray;
                    G.DrawPath(DrawPen, gPath);
                    for (int j = 0; j < Points.Count; j++) G.DrawString("C", LinkFont, LinkBrush, Points[j], LinkSF);
                }
            }
            #endregion
        }

        /// <summary>
        /// 刷新行走蟻
        /// </summary>
        private void RefreshMarchingAnts()
        {
            // Gathers every selected path at screen scale and replaces MA with one built from
            // them. It reads ScaledCPsF, so Refresh has to rebuild that list first.
            try
            {
                List<List<PointF>> cps = new List<List<PointF>>();
                List<PointF> tmpPoint = new List<PointF>();

                // Each block contributes all of its region outlines, the outer one and any holes,
                // each expanded through GenBezierPath before scaling.
                for (int i = 0; i < Selected_BlockIdx.Count; i++)
                {
                    for (int j = 0; j < Block_Outline[Selected_BlockIdx[i]].Region_Outline.Count; j++)
                    {
                        tmpPoint = clsFunction.GenBezierPath(Block_Outline[Selected_BlockIdx[i]].Region_Outline[j].LinkedCPsF);
                        cps.Add(clsFunction.ConvertToPointFListWithScale(tmpPoint, zoom_scale));
                    }
                }
                // Single outlines reuse the already scaled lists from ScaledCPsF rather than
                // scaling again.
                for (int i = 0; i < Selected_OutlineIdx.Count; i++)
                {
                    cps.Add(ScaledCPsF[Selected_OutlineIdx[i]]);
                }

                for (int i = 0; i < Selected_LinkOutline.Count; i++)
                {
                    // Linked selections use their O_CPsF points directly, scaled but not passed
                    // through GenBezierPath.
                    tmpPoint = Selected_LinkOutline[i].O_CPsF;
                    cps.Add(clsFunction.ConvertToPointFListWithScale(tmpPoint, zoom_scale));
                }


                // The old MA is disposed before it is replaced. An empty selection leaves MA null.
                if (MA != null)
                {
                    MA.Dispose();
                    MA = null;
                }
                if (cps.Count > 0) MA = new MarchingAnts(cps, _pic);
            }
            catch { }
        }

        /// <summary>
        /// 生成圖樣資料
        /// </summary>
        /// <param name="tsbar"></param>
        /// <returns></returns>
        public String GenStitches(ref ToolStripProgressBar tsbar)
        {
            // Rebuilds Blocks and OutLines from the applied parameters, runs each one's own
            // GenStitches, and returns their non-empty messages joined by CRLF. An empty string
            // can mean either no messages or a caught exception.
            try
            {
                Int32 tmpCount;

                #region 產生前先清空(限重複使用類別)
                // Old stitch objects are disposed before the lists are cleared, because the same
                // lists are reused on every call.
                for (int i = 0; i < Blocks.Count; i++) Blocks[i].Dispose();
                Blocks.Clear();
                for (int i = 0; i < OutLines.Count; i++) OutLines[i].Dispose();
                OutLines.Clear();
                // Both ID lists are rebuilt in step with Blocks and OutLines, so they must be
                // cleared together with them.
                ImportVectorBParaID.Clear();
                ImportVectorLParaID.Clear();
                #endregion

                #region 區域繡工視覺化
                for (int i = 0; i < Set_BlockPara.Count; i++)
                {
                    // Blocks marked NoUse or ShapeFilling produce no BlockStitch and get no ID
                    // entry.
                    if (Set_BlockPara[i].StitchPara.BlockStitchType == BlockStitchOptionType.NoUse) continue;
                    else if (Set_BlockPara[i].StitchPara.BlockStitchType == BlockStitchOptionType.ShapeFilling) continue;

                    List<List<PointF>> Points = new List<List<PointF>>(); //新的pointlist(用來存在BlockStitch)
                    List<List<List<PointF>>> CtrlPoints = new List<List<List<PointF>>>(); // 控制點 用來存allcps
                    List<bool> CloseState = new List<bool>();

                    // Every region outline of the block, outer and holes, becomes one closed path
                    // with its own copied control segments.
                    int Link_Count = Block_Outline[Set_BlockPara[i].BlockIdx].Region_Outline.Count;
                    for (int j = 0; j < Link_Count; j++)
                    {
                        LinkedOutline tmpOutline = Block_Outline[Set_BlockPara[i].BlockIdx].Region_Outline[j];
                        List<List<PointF>> O_LinkCP = new List<List<PointF>>();
                        // Each segment is copied into a separate list, so the stitch object does
                        // not share lists with Block_Outline.
                        for (int LC = 0; LC < tmpOutline.LinkedCPsF.Count; LC++) // 將一條LinkedPoints的每個控制點獨立出來(line跟buildbezier才能分清楚)
                        {
                            O_LinkCP.Add(new List<PointF>(tmpOutline.LinkedCPsF[LC]));
                        }
                        Points.Add(new List<PointF>(clsFunction.GenBezierPath(tmpOutline.LinkedCPsF)));
                        CtrlPoints.Add(O_LinkCP);
                        CloseState.Add(true);
                    }

                    // The parameters are scaled by 10.0 before the stitch is created.
                    // Set_BlockPara itself is left unscaled for later edits and drawing.
                    var mFillPara = clsFunction.StitchParaScale(Set_BlockPara[i].StitchPara, 10.0);
                    //轉換成繡工後(嚴格來說，外形範圍區分PointF和繡工線點)
                    BlockStitch Fill = clsFunction.SetStitchPara(mFillPara, Points, CtrlPoints, CloseState);
                    Fill.ObjectID = mFillPara.ObjectID;  //轉換後再設定ObjectID(有時建構函式無法帶入ObjectID數值)
                    Blocks.Add(Fill);
                    // ImportVectorBParaID stores the source index i, so Blocks[k] comes from
                    // Set_BlockPara[ImportVectorBParaID[k]] even when skipped entries make the two
                    // indices differ.
                    ImportVectorBParaID.Add(i);
                }
                #endregion

                #region 外形繡工視覺化

                #region 處理連接
                // ConnectCheck counts the single-index outlines processed, and tmpPointA holds the
                // previous one's points, used to chain their directions.
                int ConnectCheck = 0;
                List<PointF> tmpPointA = new List<PointF>();
                #endregion

                for (int i = 0; i < Set_OutlinePara.Count; i++)
                {
                    // NoUse and FlatShape outlines produce no OutlineStitch and get no ID entry.
                    if (Set_OutlinePara[i].StitchPara.LineStitchType == LineStitchOptionType.NoUse) continue;  // 不用繡
                    else if (Set_OutlinePara[i].StitchPara.LineStitchType == LineStitchOptionType.FlatShape) continue; // 外型填色 (種類才不用繡)

                    List<PointF> tmpPoint = new List<PointF>();
                    List<List<ControlPoint>> alllinkcps = new List<List<ControlPoint>>();

                    if (Set_OutlinePara[i].OutlineIdx != -1) // 外形有賦予編號
                    {
                        // 不能用= 是複製(參考問題)               
                        tmpPoint = new List<PointF>(CPsF[Set_OutlinePara[i].OutlineIdx]);

                        #region 處理連接
                        // Direction chaining runs only when the connected table exists; otherwise
                        // each outline keeps the direction it has in CPsF.
                        if (connected != null)
                        {
                            ConnectCheck++; // ++1表示 第一次沒連接
                            if (ConnectCheck == 1)
                            {
                                // The first single-index outline is never reversed; it sets the
                                // direction the ones after it follow.
                                tmpPointA = tmpPoint; // 沒有被連接成單一外型Line的第一條外型 (暫存)
                            }
                            else
                            {
                                // A reversal is considered only when the previous outline's end
                                // point differs from this outline's start.
                                if (tmpPointA[tmpPointA.Count - 1].X != tmpPoint[0].X || tmpPointA[tmpPointA.Count - 1].Y != tmpPoint[0].Y)
                                {
                                    // When the two end points meet, the outline is reversed to
                                    // continue from the previous one. For example, a previous end
                                    // of (5,5) and a current run (9,9)…(5,5) becomes (5,5)…(9,9).
                                    if (tmpPointA[tmpPointA.Count - 1].X == tmpPoint[tmpPoint.Count - 1].X && tmpPointA[tmpPointA.Count - 1].Y == tmpPoint[tmpPoint.Count - 1].Y)
                                        tmpPoint.Reverse();
                                    else
                                    {
                                        // Otherwise the outline is reversed when the next entry is
                                        // also single-index and the connected table holds 1 or 2
                                        // for this outline and the next one.
                                        if (i < Set_OutlinePara.Count - 1 && Set_OutlinePara[i + 1].OutlineIdx != -1) // 例外處理
                                            if (connected[Set_OutlinePara[i].OutlineIdx, Set_OutlinePara[i + 1].OutlineIdx] == 1 || connected[Set_OutlinePara[i].OutlineIdx, Set_OutlinePara[i + 1].OutlineIdx] == 2)
                                                tmpPoint.Reverse();
                                    }
                                }

                                // The possibly reversed copy becomes the reference for the next
                                // outline, so the chaining carries forward.
                                tmpPointA = tmpPoint;
                            }
                        }
                        #endregion
                    }
                    else if (Set_OutlinePara[i].Linked_Outline.OutlineIdx.Count > 0) // 用=會導致原始数据被更改(原始序列變成連接序列list1)
                    {
                        // Linked outlines become one joined point list built from their control
                        // points. The control points are also copied into alllinkcps for the
                        // stitch object.
                        tmpPoint = new List<PointF>(clsFunction.ConvertToPointFList(clsFunction.funLinkPointList(Set_OutlinePara[i].Linked_Outline.LinkedCPs)));
                        alllinkcps = new List<List<ControlPoint>>(Set_OutlinePara[i].Linked_Outline.LinkedCPs);
                    }
                    else return "GenStitch Action Error!";

                    // As with blocks, only the scaled copy of the parameters goes to the stitch
                    // object.
                    LineStitchPara mParam = clsFunction.StitchParaScale(Set_OutlinePara[i].StitchPara, 10.0);

                    //轉換成繡工後(嚴格來說，外形範圍區分PointF和繡工線點)
                    OutlineStitch mOutlineTest = clsFunction.SetStitchPara(mParam, tmpPoint);
                    mOutlineTest.ObjectID = mParam.ObjectID; //轉換後再設定ObjectID
                    // Link_CPs gets its own outer list. Single-index outlines pass an empty one.
                    mOutlineTest.Link_CPs = new List<List<ControlPoint>>(alllinkcps);
                    OutLines.Add(mOutlineTest);
                    // ImportVectorLParaID records which Set_OutlinePara entry each OutLines item
                    // came from.
                    ImportVectorLParaID.Add(i);

                }
                #endregion

                #region 外形跟區域繡工遍歷產生顯示(進入繡工顯示畫面)
                tmpCount = Blocks.Count + OutLines.Count;
                // The division is done on integers before Ceiling. For example, a bar value of 20
                // and 3 items give 80/3 = 26 per item, ending at 98. With no items, the division
                // throws and the catch returns an empty string.
                Decimal decTmpRange = Math.Ceiling(Convert.ToDecimal((100 - tsbar.Value) / tmpCount));

                String tmpResult = "";

                #region 區域繡工視覺化
                for (int i = 0; i < Blocks.Count; i++)
                {
                    String tmpMss = Blocks[i].GenStitches();
                    if (tmpMss != "")
                    {
                        if (tmpResult == "") tmpResult = tmpMss;
                        else tmpResult = tmpResult + "\r\n" + tmpMss;
                    }
                    // The bar is clamped at 100 so overshooting steps do not go past its maximum.
                    int tmpVal = tsbar.Value + Convert.ToInt16(decTmpRange);
                    if (tmpVal >= 100) tsbar.Value = 100; else tsbar.Value = tmpVal;
                    tsbar.Invalidate();
                }
                #endregion

                #region 外形繡工視覺化
                // Outline stitches are generated after all block stitches, so their messages come
                // later in the returned text.
                for (int i = 0; i < OutLines.Count; i++)
                {
                    String tmpMss = OutLines[i].GenStitches();
                    if (tmpMss != "")
                    {
                        if (tmpResult == "") tmpResult = tmpMss;
                        else tmpResult = tmpResult + "\r\n" + tmpMss;
                    }
                    int tmpVal = tsbar.Value + Convert.ToInt16(decTmpRange);
                    if (tmpVal >= 100) tsbar.Value = 100; else tsbar.Value = tmpVal;
                    tsbar.Invalidate();
                }
                #endregion

                #endregion
                // Stage is set only after every stitch object has generated without an exception.
                Stage = 4;
                return tmpResult;

            }
            catch (Exception)
            {
                // An exception anywhere returns an empty string, the same value as a run with no
                // messages.
                return "";
            }
        }
    }
}
