/*
 * Turns an image, a text design or a block shape on the canvas into embroidery stitch shapes and
 * places the result on the canvas as one new undoable object. Most builders first copy the source
 * shape's settings into a settings dialog and read the results back on OK. They then build a
 * shapeStitch for each region or outline path, and add a single shape directly or wrap several in
 * a shapeGroup that takes the source's rotation. The end point of each generated path is carried
 * forward as the start hint for the next outline, so each outline begins at the point nearest to
 * where the previous path stopped. RemoveTooShortPoints thins running-stitch outlines, and
 * RegenAllShapePointList shifts a set of vector paths so that their smallest X and Y become zero.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using CommonLib;
using PicStitch;

namespace WorkSystem
{
    public partial class GraphicsList
    {
        /// <summary>
        /// Shows the picture stitch dialog for shapeObj's image. On OK, it converts each filled
        /// block and each outline the dialog produced into a shapeStitch placed at the image's
        /// position. Returns true only when at least one shape was added to the canvas. A cancelled
        /// dialog, empty results or any exception give false.
        /// </summary>
        private bool BulidImageStitch(shapeImage shapeObj, List<clsMotifData> MotifDataList)
        {
            bool done = false;
            //set stitch picture
            try
            {
                // The dialog's points are relative to the image, so this top-left corner is added
                // to every stitch and edge point below. For example, a point at (3,4) in an image
                // whose rectangle starts at (100,50) lands at (103,54).
                PointF posStitchPic = new PointF(shapeObj.SizeRectangle.X, shapeObj.SizeRectangle.Y);

                ZH_StitchGlobal.StitchPara GlobalPara = new ZH_StitchGlobal.StitchPara(true);

                ZH_StitchGlobal.StitchPoints StitchPointInfo = new ZH_StitchGlobal.StitchPoints(true);

                // GlobalPara and StitchPointInfo are handed to the dialog. After it closes, the
                // blocks, the outlines and their per-index settings are read back from them.
                PicStitchMain picStitch = new PicStitchMain(shapeObj.EditImage, ref GlobalPara, ref StitchPointInfo, MotifDataList);
                try
                {
                    DialogResult dr = picStitch.ShowDialog();
                    picStitch.Dispose();
                    if (dr == DialogResult.OK)
                    {
                        //Create all stitches                    
                        List<GraphicShape> gpList = new List<GraphicShape>();

                        if (StitchPointInfo.StitchPoints_Block.Count > 0)
                        {
                            // Block i takes its color, thread names and stitch options from
                            // GlobalPara.BlockSPara[i], so both lists are read with the same
                            // index. A block with no stitch points is skipped and produces no
                            // shape, but its index is still consumed.
                            for (int i = 0; i < StitchPointInfo.StitchPoints_Block.Count; i++)
                            {
                                List<clsStitchPoint> stitchsBlock = StitchPointInfo.StitchPoints_Block[i].StitchPoints;
                                if (stitchsBlock.Count > 0)
                                {
                                    Color WHOLE_COLOR = GlobalPara.BlockSPara[i].BlockColor;

                                    clsStitchBlock stitchPath = new clsStitchBlock();
                                    stitchPath.colorR = WHOLE_COLOR.R;
                                    stitchPath.colorG = WHOLE_COLOR.G;
                                    stitchPath.colorB = WHOLE_COLOR.B;

                                    // Underlay points go first. They are followed by a
                                    // Regular-coded point at the first top stitch, so the path
                                    // moves there before the block's own stitches start. With no
                                    // underlay, the path starts directly at the block's first
                                    // stitch.
                                    List<clsStitchPoint> underlays = StitchPointInfo.StitchPoints_Block[i].UnderlayPoints;
                                    if (underlays.Count > 0)
                                    {
                                        for (int j = 0; j < underlays.Count; j++)
                                        {
                                            clsStitchPoint pt = new clsStitchPoint(underlays[j].Code, underlays[j].Pt.X + posStitchPic.X, underlays[j].Pt.Y + posStitchPic.Y);

                                            stitchPath.StitchPath.Add(pt);
                                        }
                                        //jump
                                        clsStitchPoint jumpPt = new clsStitchPoint(CodeTypes.Regular, stitchsBlock[0].Pt.X + posStitchPic.X, stitchsBlock[0].Pt.Y + posStitchPic.Y);
                                        stitchPath.StitchPath.Add(jumpPt);
                                    }

                                    // Block stitches keep the code each point came with. Outline
                                    // stitches further down are all forced to CodeTypes.Stitch
                                    // instead.
                                    for (int j = 0; j < stitchsBlock.Count; j++)
                                    {
                                        clsStitchPoint pt = new clsStitchPoint(stitchsBlock[j].Code, stitchsBlock[j].Pt.X + posStitchPic.X, stitchsBlock[j].Pt.Y + posStitchPic.Y);

                                        stitchPath.StitchPath.Add(pt);
                                    }

                                    shapeStitch shapeObjNew = new shapeStitch(stitchPath.StitchPath, WHOLE_COLOR,
                                        GlobalPara.BlockSPara[i].BrandName, GlobalPara.BlockSPara[i].ColorName, GlobalPara.BlockSPara[i].ColorNo);

                                    shapeObjNew.NewSizeData();

                                    shapeObjNew.Selected = true;
                                    shapeObjNew.ID = GetAvailableID();
                                    // Records how many leading points of the path are underlay.
                                    // The extra Regular point added after them is not included in
                                    // this count.
                                    shapeObjNew.UnderlayPointsCount = underlays.Count;

                                    // Only spiral blocks, and zigzag blocks whose detail type is
                                    // W_motif, are flagged CanMark. Every other block keeps the
                                    // shape's default.
                                    if (GlobalPara.BlockSPara[i].BlockStitchType == ZH_StitchGlobal.BlockStitchOptionType.Spiral ||
                                        (GlobalPara.BlockSPara[i].BlockStitchType == ZH_StitchGlobal.BlockStitchOptionType.ZigZag &&
                                        GlobalPara.BlockSPara[i].StitchDetailType == ZH_StitchGlobal.BlockStitchDetailType.W_motif))
                                    {
                                        shapeObjNew.CanMark = true;
                                    }

                                    // Each boundary list in BC becomes its own polyline edge,
                                    // offset to canvas coordinates like the stitches. A block with
                                    // several boundaries therefore keeps them as separate edges.
                                    for (int j = 0; j < StitchPointInfo.StitchPoints_Block[i].BC.Count; j++)
                                    {
                                        clsPathData pData = new clsPathData();

                                        pData.PathType = ZH_StitchGlobal.VectorPathType.Polylines;

                                        List<PointF> edgPt = StitchPointInfo.StitchPoints_Block[i].BC[j];
                                        for (int k = 0; k < edgPt.Count; k++)
                                        {
                                            PointF pt = new PointF(edgPt[k].X + posStitchPic.X, edgPt[k].Y + posStitchPic.Y);

                                            pData.PointList.Add(pt);
                                        }

                                        shapeObjNew.EdgeList.Add(pData);
                                    }

                                    gpList.Add(shapeObjNew);
                                }
                            }
                        }

                        if (StitchPointInfo.StitchPoints_Outline.Count > 0)
                        {
                            // Outline i reads its color and thread names from
                            // GlobalPara.LineSPara[i], indexed in parallel with
                            // StitchPoints_Outline. It uses the same underlay-then-Regular-point
                            // layout as the blocks.
                            for (int i = 0; i < StitchPointInfo.StitchPoints_Outline.Count; i++)
                            {
                                List<clsStitchPoint> stitchsLine = StitchPointInfo.StitchPoints_Outline[i].StitchPoints;
                                if (stitchsLine.Count > 0)
                                {
                                    Color OUTLINE_COLOR = GlobalPara.LineSPara[i].LineColor;

                                    clsStitchBlock stitchPath = new clsStitchBlock();
                                    stitchPath.colorR = OUTLINE_COLOR.R;
                                    stitchPath.colorG = OUTLINE_COLOR.G;
                                    stitchPath.colorB = OUTLINE_COLOR.B;

                                    List<clsStitchPoint> underlays = StitchPointInfo.StitchPoints_Outline[i].UnderlayPoints;
                                    if (underlays.Count > 0)
                                    {
                                        for (int j = 0; j < underlays.Count; j++)
                                        {
                                            clsStitchPoint pt = new clsStitchPoint(underlays[j].Code, underlays[j].Pt.X + posStitchPic.X, underlays[j].Pt.Y + posStitchPic.Y);

                                            stitchPath.StitchPath.Add(pt);
                                        }

                                        //jump
                                        clsStitchPoint jumpPt = new clsStitchPoint(CodeTypes.Regular, stitchsLine[0].Pt.X + posStitchPic.X, stitchsLine[0].Pt.Y + posStitchPic.Y);
                                        stitchPath.StitchPath.Add(jumpPt);
                                    }

                                    for (int j = 0; j < stitchsLine.Count; j++)
                                    {
                                        // Every outline stitch is coded Stitch, whatever code the
                                        // dialog gave the point.
                                        clsStitchPoint pt = new clsStitchPoint(CodeTypes.Stitch, stitchsLine[j].Pt.X + posStitchPic.X, stitchsLine[j].Pt.Y + posStitchPic.Y);

                                        stitchPath.StitchPath.Add(pt);
                                    }

                                    shapeStitch shapeObjNew = new shapeStitch(stitchPath.StitchPath, OUTLINE_COLOR,
                                        GlobalPara.LineSPara[i].BrandName, GlobalPara.LineSPara[i].ColorName, GlobalPara.LineSPara[i].ColorNo);

                                    shapeObjNew.NewSizeData();

                                    shapeObjNew.Selected = true;
                                    shapeObjNew.ID = GetAvailableID();
                                    shapeObjNew.UnderlayPointsCount = underlays.Count;

                                    // Unlike blocks, all boundary lists of one outline are
                                    // appended, in BC order, into a single polyline edge.
                                    clsPathData pData = new clsPathData();

                                    pData.PathType = ZH_StitchGlobal.VectorPathType.Polylines;

                                    for (int j = 0; j < StitchPointInfo.StitchPoints_Outline[i].BC.Count; j++)
                                    {
                                        List<PointF> edgPt = StitchPointInfo.StitchPoints_Outline[i].BC[j];
                                        for (int k = 0; k < edgPt.Count; k++)
                                        {
                                            PointF pt = new PointF(edgPt[k].X + posStitchPic.X, edgPt[k].Y + posStitchPic.Y);

                                            pData.PointList.Add(pt);
                                        }
                                    }

                                    shapeObjNew.EdgeList.Add(pData);

                                    gpList.Add(shapeObjNew);
                                }
                            }
                        }

                        // The previous selection is cleared and an undo ID is taken even when
                        // gpList is empty. One shape is added as it is, with the source's
                        // rotation. Several are wrapped in a new group with its own ID and the
                        // source's rotation. Either way, the added object is recorded in the undo
                        // buffer as New under that ID and left selected.
                        UnselectAll();
                        int tmpID = GetNewUndoID();
                        if (gpList.Count == 1)
                        {
                            gpList[0].Rotation = shapeObj.Rotation;
                            Add(gpList[0]);
                            AddToUndoBuffer(gpList[0], OPType.New, tmpID, -1, 0);
                            gpList[0].Selected = true;
                            done = true;
                        }
                        else if (gpList.Count > 1)
                        {
                            int newGrpID = GetAvailableID();
                            shapeGroup groupShape = new shapeGroup(gpList, newGrpID, shapeObj.Rotation);
                            Add(groupShape);
                            AddToUndoBuffer(groupShape, OPType.New, tmpID, -1, 0);
                            groupShape.Selected = true;
                            done = true;
                        }
                    }
                    GlobalPara.Dispose();
                    StitchPointInfo.Dispose();
                }
                catch
                { }
                finally
                {
                    if (picStitch != null)
                    { picStitch.Dispose(); }
                }
            }
            catch
            { }
            return done;
        }

        /// <summary>
        /// Opens the stitch settings dialog for a text design and writes the accepted settings back
        /// to shapeObj. It then stitches the letter regions, the letter outlines and, if chosen,
        /// the design's path, and adds them as one object. Returns true only if something was
        /// added.
        /// </summary>
        private bool BulidTextDesignStitch(shapeTextDesign shapeObj, float RealScale, float UnitScale)
        {
            bool done = false;
            //set stitch picture
            try
            {
                // Combined scale applied to every length taken from the dialog; each length is
                // multiplied by 10 and by this value. For example, a gauge of 0.4 with rs 2 gives
                // 0.4 × 10 × 2 = 8.
                float rs = RealScale * UnitScale;
                frmSetStitch fss = new frmSetStitch(false, this, shapeObj, rs);
                List<List<clsLetterBlockData>> tmpTxtBlockList = shapeObj.GetTextBlockDataList();
                List<List<List<PointF>>> tmpAllOutlinesList = shapeObj.GetTextOutlinesList();

                // The region option is enabled only if some letter block has BlockType 0. The
                // inner break and the outer check stop the search at the first such block.
                bool HasBlockLetter = false;
                foreach (List<clsLetterBlockData> letterBlockList in tmpTxtBlockList)
                {
                    foreach (clsLetterBlockData letterBlock in letterBlockList)
                    {
                        if (letterBlock.BlockType == 0)
                        {
                            HasBlockLetter = true;
                            break;
                        }
                    }
                    if (HasBlockLetter) break;
                }

                fss.bRegionEnabled = HasBlockLetter;
                // The outline option is enabled only when the design returned at least one outline
                // list.
                fss.bOutlineEnabled = tmpAllOutlinesList.Count > 0;

                fss.bRegion = shapeObj.bRegion;
                fss.RegionColor = shapeObj.RegionColor;
                fss.RegionBrandName = shapeObj.RegionBrandName;
                fss.RegionColorName = shapeObj.RegionColorName;
                fss.RegionStitchType = shapeObj.RegionStitchType;
                fss.RegionGauge = shapeObj.RegionGauge;
                fss.RegionLength = shapeObj.RegionLength;
                fss.bLongStitch = shapeObj.bLongStitch;

                fss.bOutline = shapeObj.bOutline;
                fss.OutlineColor = shapeObj.OutlineColor;
                fss.OutlineBrandName = shapeObj.OutlineBrandName;
                fss.OutlineColorName = shapeObj.OutlineColorName;
                fss.OutlineStitchType = shapeObj.OutlineStitchType;
                fss.OutlineLength = shapeObj.OutlineLength;
                fss.OutlineStitchTimes = shapeObj.OutlineStitchTimes;
                fss.OutlineGauge = shapeObj.OutlineGauge;
                fss.OutlineWidth = shapeObj.OutlineWidth;
                fss.bOutlineUnderlay = shapeObj.bOutlineUnderLay;

                // Path options are offered only for designs with AlignType 2, which also switches
                // on the dialog's align-path flag.
                if (shapeObj.AlignType == 2)
                {
                    fss.bStitchPath = shapeObj.bStitchPath;
                    fss.bAlignPath = true;
                }

                // The source design is hidden while the dialog is open and shown again after the
                // dialog is disposed.
                shapeObj.Visible = false;
                if (fss.ShowDialog() == DialogResult.OK)
                {
                    shapeObj.bRegion = fss.bRegion;
                    // Region and outline settings are copied back only when that part is switched
                    // on. Turning a part off therefore leaves its previous settings stored on the
                    // shape. bStitchPath is copied back in every case.
                    if (shapeObj.bRegion)
                    {
                        shapeObj.RegionColor = fss.RegionColor;
                        shapeObj.RegionBrandName = fss.RegionBrandName;
                        shapeObj.RegionColorName = fss.RegionColorName;
                        shapeObj.RegionColorNo = fss.RegionColorNo;
                        shapeObj.RegionStitchType = fss.RegionStitchType;
                        shapeObj.RegionGauge = fss.RegionGauge;
                        shapeObj.RegionLength = fss.RegionLength;
                        shapeObj.bLongStitch = fss.bLongStitch;
                    }

                    shapeObj.bOutline = fss.bOutline;
                    if (shapeObj.bOutline)
                    {
                        shapeObj.OutlineColor = fss.OutlineColor;
                        shapeObj.OutlineBrandName = fss.OutlineBrandName;
                        shapeObj.OutlineColorName = fss.OutlineColorName;
                        shapeObj.OutlineColorNo = fss.OutlineColorNo;
                        shapeObj.OutlineStitchType = fss.OutlineStitchType;
                        shapeObj.OutlineLength = fss.OutlineLength;
                        shapeObj.OutlineStitchTimes = fss.OutlineStitchTimes;
                        shapeObj.OutlineGauge = fss.OutlineGauge;
                        shapeObj.OutlineWidth = fss.OutlineWidth;
                        shapeObj.bOutlineUnderLay = fss.bOutlineUnderlay;
                    }

                    shapeObj.bStitchPath = fss.bStitchPath;

                    //create stitch
                    float LengthOfRegion = shapeObj.RegionGauge * 10f * rs;
                    // The region gauge and long-stitch spacing go to GetLetterStitchPath in scaled
                    // units. With RegionLength 3 and rs 1, the jump spacing is 30.
                    float SpaceOfLongStitchJump = shapeObj.RegionLength * 10f * rs;

                    float PixelStitchLength = shapeObj.OutlineLength * 10f * rs;
                    int StitchTimes = shapeObj.OutlineStitchTimes;
                    float Gauge = shapeObj.OutlineGauge;
                    float Width = shapeObj.OutlineWidth;
                    bool Underlay = shapeObj.bOutlineUnderLay;

                    // tmpPt holds the end of the last stitch path built so far. It starts at
                    // (0,0), which the outline builder treats as no start hint. After the region
                    // loop it holds the end of the last letter region, so the outlines start near
                    // it.
                    PointF tmpPt = new PointF();
                    List<GraphicShape> gpList = new List<GraphicShape>();
                    if (shapeObj.bRegion) //if insert region
                    {
                        // One region shape is built for each entry of the text block list. Entries
                        // whose stitch path comes back empty are left out.
                        for (int i = 0; i < tmpTxtBlockList.Count; i++)
                        {
                            shapeStitch shapeObjNew = null;
                            List<clsStitchPoint> tmpStitchPath = GetLetterStitchPath(tmpTxtBlockList[i], shapeObj.RegionStitchType, LengthOfRegion, SpaceOfLongStitchJump, shapeObj.bLongStitch, rs);
                            if (tmpStitchPath.Count > 0)
                            {
                                shapeObjNew = new shapeStitch(tmpStitchPath, shapeObj.RegionColor, shapeObj.RegionBrandName, shapeObj.RegionColorName, shapeObj.RegionColorNo);
                                shapeObjNew.NewSizeData();
                                shapeObjNew.CanMark = true;
                                shapeObjNew.ID = GetAvailableID();
                                tmpPt = new PointF(tmpStitchPath[tmpStitchPath.Count - 1].Pt.X, tmpStitchPath[tmpStitchPath.Count - 1].Pt.Y);
                            }

                            if (shapeObjNew != null)
                            {
                                gpList.Add(shapeObjNew);
                            }
                        }
                    }
                    if (shapeObj.bOutline)
                    {
                        // This loop runs over the block list's count but reads tmpAllOutlinesList
                        // with the same index. The outline list therefore needs at least as many
                        // entries as the block list. After each outline, tmpPt moves to that
                        // outline's last stitch.
                        for (int i = 0; i < tmpTxtBlockList.Count; i++)
                        {
                            shapeStitch shapeObjNew = null;

                            if (tmpAllOutlinesList[i].Count > 0)
                            {
                                // CreateTextOutlineStitchPath removes each outline from the list
                                // it is given until that list is empty, so tmpAllOutlinesList[i]
                                // is consumed here.
                                List<clsStitchPoint> tmpStitchPath2 = CreateTextOutlineStitchPath(tmpAllOutlinesList[i], shapeObj.OutlineStitchType, shapeObj.OutlineStitchTimes, tmpPt, PixelStitchLength, 10f * rs, Gauge, Width, Underlay);
                                if (tmpStitchPath2.Count > 0)
                                {
                                    shapeObjNew = new shapeStitch(tmpStitchPath2, shapeObj.OutlineColor, shapeObj.OutlineBrandName, shapeObj.OutlineColorName, shapeObj.OutlineColorNo);
                                    shapeObjNew.NewSizeData();
                                    shapeObjNew.ID = GetAvailableID();
                                    tmpPt = new PointF(tmpStitchPath2[tmpStitchPath2.Count - 1].Pt.X, tmpStitchPath2[tmpStitchPath2.Count - 1].Pt.Y);
                                }
                            }
                            if (shapeObjNew != null)
                            {
                                gpList.Add(shapeObjNew);
                            }
                        }
                    }

                    // The design's path is stitched as a single-pass zigzag with a fixed gauge of
                    // 1, a width of 2, no underlay and no start hint. Its color comes back from
                    // GetPathPointList through the ref parameter.
                    if (shapeObj.bStitchPath)
                    {
                        Color tmpColor = Color.Black;
                        bool HighLight = true;
                        List<PointF> tmpPointList = shapeObj.GetPathPointList(ref tmpColor, ref HighLight);
                        if (tmpPointList.Count > 0)
                        {
                            List<clsStitchPoint> tmpStitchPath3 = CreateOutlineStitchPath(tmpPointList, ZH_StitchGlobal.VectorPathType.Polylines, ZH_StitchGlobal.LineStitchOptionType.ZigZag, 1, PointF.Empty, PixelStitchLength, 10f * rs, 1f, 2f, false);
                            if (tmpStitchPath3.Count > 0)
                            {
                                shapeStitch shapeObjNew3 = new shapeStitch(tmpStitchPath3, tmpColor);
                                shapeObjNew3.NewSizeData();
                                shapeObjNew3.ID = GetAvailableID();
                                gpList.Insert(0, shapeObjNew3);//insert path at bottom
                            }
                        }
                    }

                    // Placement and undo work exactly as in the image builder: one shape is added
                    // directly, and several are grouped with the source's rotation.
                    UnselectAll();
                    int tmpID = GetNewUndoID();
                    if (gpList.Count == 1)
                    {
                        gpList[0].Rotation = shapeObj.Rotation;
                        Add(gpList[0]);
                        AddToUndoBuffer(gpList[0], OPType.New, tmpID, -1, 0);
                        gpList[0].Selected = true;
                        done = true;
                    }
                    else if (gpList.Count > 1)
                    {
                        int newGrpID = GetAvailableID();
                        shapeGroup groupShape = new shapeGroup(gpList, newGrpID, shapeObj.Rotation);
                        Add(groupShape);
                        AddToUndoBuffer(groupShape, OPType.New, tmpID, -1, 0);
                        groupShape.Selected = true;
                        done = true;
                    }
                }
                fss.Dispose();
                shapeObj.Visible = true;
            }
            catch
            { }
            return done;
        }

        /// <summary>
        /// Block-shape counterpart of the text builder. The dialog is opened in block mode with its
        /// outline option off and with the shape's region and feather settings. On OK, the region,
        /// and the outline if the shape has one switched on, are stitched and added as one object.
        /// </summary>
        private bool BulidBlockStitch(shapeBlocks shapeObj, float RealScale, float UnitScale)
        {
            bool done = false;
            //set stitch picture
            try
            {
                float rs = RealScale * UnitScale;
                frmSetStitch fss = new frmSetStitch(true, this, shapeObj, rs);

                fss.bRegion = shapeObj.bRegion;
                fss.RegionColor = shapeObj.RegionColor;
                fss.RegionBrandName = shapeObj.RegionBrandName;
                fss.RegionColorName = shapeObj.RegionColorName;
                fss.RegionStitchType = shapeObj.RegionStitchType;
                fss.RegionGauge = shapeObj.RegionGauge;
                fss.RegionLength = shapeObj.RegionLength;
                fss.bLongStitch = shapeObj.bLongStitch;

                //hide outline parameter
                fss.bOutline = false;

                fss.FeatherSide1 = shapeObj.FeatherSide1;
                fss.FeatherSide2 = shapeObj.FeatherSide2;
                fss.FeatherPattern1 = shapeObj.FeatherPattern1;
                fss.FeatherPattern2 = shapeObj.FeatherPattern2;
                fss.FeatherName1 = shapeObj.FeatherName1;
                fss.FeatherName2 = shapeObj.FeatherName2;
                fss.FeatherType1 = shapeObj.FeatherType1;
                fss.FeatherType2 = shapeObj.FeatherType2;
                fss.FeatherLength1 = shapeObj.FeatherLength1;
                fss.FeatherLength2 = shapeObj.FeatherLength2;

                shapeObj.Visible = false;
                if (fss.ShowDialog() == DialogResult.OK)
                {
                    shapeObj.bRegion = fss.bRegion;
                    if (shapeObj.bRegion)
                    {
                        shapeObj.RegionColor = fss.RegionColor;
                        shapeObj.RegionBrandName = fss.RegionBrandName;
                        shapeObj.RegionColorName = fss.RegionColorName;
                        shapeObj.RegionColorNo = fss.RegionColorNo;
                        shapeObj.RegionStitchType = fss.RegionStitchType;
                        shapeObj.RegionGauge = fss.RegionGauge;
                        shapeObj.RegionLength = fss.RegionLength;
                        shapeObj.bLongStitch = fss.bLongStitch;
                    }

                    // Feather settings are taken from the dialog only for region stitch type 0.
                    // For each side, the pattern, name and type are copied only when that side is
                    // on, while both feather lengths are copied in every case.
                    if (shapeObj.RegionStitchType == 0)
                    {
                        shapeObj.FeatherSide1 = fss.FeatherSide1;
                        if (shapeObj.FeatherSide1)
                        {
                            shapeObj.FeatherPattern1 = fss.FeatherPattern1;
                            shapeObj.FeatherName1 = fss.FeatherName1;
                            shapeObj.FeatherType1 = fss.FeatherType1;
                        }

                        shapeObj.FeatherSide2 = fss.FeatherSide2;
                        if (shapeObj.FeatherSide2)
                        {
                            shapeObj.FeatherPattern2 = fss.FeatherPattern2;
                            shapeObj.FeatherName2 = fss.FeatherName2;
                            shapeObj.FeatherType2 = fss.FeatherType2;
                        }

                        shapeObj.FeatherLength1 = fss.FeatherLength1;
                        shapeObj.FeatherLength2 = fss.FeatherLength2;
                    }

                    //create stitch 
                    List<GraphicShape> gpList = new List<GraphicShape>();

                    PointF tmpPt = new PointF();

                    shapeStitch shapeObjNew = null;
                    // The region path comes from the shape itself, and the thread names are set
                    // after construction. The path's last point becomes the start hint for the
                    // outline.
                    if (shapeObj.bRegion) //if insert region
                    {
                        List<clsStitchPoint> tmpStitchPath = shapeObj.GetRegionStitchPath();
                        if (tmpStitchPath.Count > 0)
                        {
                            shapeObjNew = new shapeStitch(tmpStitchPath, shapeObj.RegionColor);
                            shapeObjNew.BrandName = shapeObj.RegionBrandName;
                            shapeObjNew.ColorName = shapeObj.RegionColorName;
                            shapeObjNew.ColorNo = shapeObj.RegionColorNo;
                            shapeObjNew.NewSizeData();
                            shapeObjNew.CanMark = true;
                            shapeObjNew.ID = GetAvailableID();
                            gpList.Add(shapeObjNew);
                            tmpPt = new PointF(tmpStitchPath[tmpStitchPath.Count - 1].Pt.X, tmpStitchPath[tmpStitchPath.Count - 1].Pt.Y);
                        }
                    }

                    shapeStitch shapeObjNew2 = null;
                    // This branch reads the shape's own bOutline flag and outline settings. The
                    // dialog was opened with its outline switched off, and nothing outline-related
                    // is read back from it.
                    if (shapeObj.bOutline)
                    {
                        // Example: an OutlineLength of 2.5 with rs 1 gives a pitch of 25. The unit
                        // scale passed alongside is 10 × rs.
                        float PixelStitchLength = shapeObj.OutlineLength * 10f * rs;
                        List<PointF> tmpPointList2 = shapeObj.GetOutlinePath();
                        List<clsStitchPoint> tmpStitchPath2 = CreateOutlineStitchPath(tmpPointList2, ZH_StitchGlobal.VectorPathType.Polylines,
                            shapeObj.OutlineStitchType, shapeObj.OutlineStitchTimes, tmpPt, PixelStitchLength, 10f * rs, shapeObj.OutlineGauge, shapeObj.OutlineWidth, shapeObj.bOutlineUnderLay);
                        if (tmpStitchPath2.Count > 0)
                        {
                            shapeObjNew2 = new shapeStitch(tmpStitchPath2, shapeObj.OutlineColor);
                            shapeObjNew2.BrandName = shapeObj.OutlineBrandName;
                            shapeObjNew2.ColorName = shapeObj.OutlineColorName;
                            shapeObjNew2.ColorNo = shapeObj.OutlineColorNo;
                            shapeObjNew2.NewSizeData();
                            shapeObjNew2.ID = GetAvailableID();
                            gpList.Add(shapeObjNew2);
                        }
                    }

                    UnselectAll();
                    int tmpID = GetNewUndoID();
                    if (gpList.Count == 1)
                    {
                        gpList[0].Rotation = shapeObj.Rotation;
                        Add(gpList[0]);
                        AddToUndoBuffer(gpList[0], OPType.New, tmpID, -1, 0);
                        gpList[0].Selected = true;
                        done = true;
                    }
                    else if (gpList.Count > 1)
                    {
                        int newGrpID = GetAvailableID();
                        shapeGroup groupShape = new shapeGroup(gpList, newGrpID, shapeObj.Rotation);
                        Add(groupShape);
                        AddToUndoBuffer(groupShape, OPType.New, tmpID, -1, 0);
                        groupShape.Selected = true;
                        done = true;
                    }
                }
                fss.Dispose();
                shapeObj.Visible = true;
            }
            catch
            { }
            return done;
        }

        /// <summary>
        /// Builds a block shape's region stitch without any dialog. The color is black, and for
        /// region stitch type 0 the feather pattern from feather2.FPF in the Feather folder under
        /// the startup path is used on both sides. At most one shape is added. Returns false if the
        /// region is off, yields no stitches, or anything throws.
        /// </summary>
        private bool BulidBlockStitchDirectly(shapeBlocks shapeObj, float RealScale, float UnitScale)
        {
            bool done = false;
            //set stitch picture
            try
            {
                // RegionColor is overwritten on the source shape itself, not only on the new
                // stitch shape.
                shapeObj.RegionColor = Color.Black;
                if (shapeObj.RegionStitchType == 0)
                {
                    // The same pattern array instance is assigned to both feather sides.
                    int[] tmpPtrns2 = Functions.ReadFPF(Application.StartupPath + "\\Feather\\feather2.FPF").ToArray();
                    shapeObj.FeatherSide1 = true;
                    shapeObj.FeatherPattern1 = tmpPtrns2;
                    shapeObj.FeatherName1 = "feather2.FPF";
                    shapeObj.FeatherType1 = 0;
                    shapeObj.FeatherSide2 = true;
                    shapeObj.FeatherPattern2 = tmpPtrns2;
                    shapeObj.FeatherName2 = "feather2.FPF";
                    shapeObj.FeatherType2 = 0;
                }

                //create stitch 
                List<GraphicShape> gpList = new List<GraphicShape>();

                shapeStitch shapeObjNew = null;
                if (shapeObj.bRegion) //if insert region
                {
                    List<clsStitchPoint> tmpStitchPath = shapeObj.GetRegionStitchPath();
                    if (tmpStitchPath.Count > 0)
                    {
                        shapeObjNew = new shapeStitch(tmpStitchPath, shapeObj.RegionColor);
                        shapeObjNew.BrandName = shapeObj.RegionBrandName;
                        shapeObjNew.ColorName = shapeObj.RegionColorName;
                        shapeObjNew.ColorNo = shapeObj.RegionColorNo;
                        shapeObjNew.NewSizeData();
                        shapeObjNew.CanMark = true;
                        shapeObjNew.ID = GetAvailableID();
                        gpList.Add(shapeObjNew);
                    }
                }

                UnselectAll();
                int tmpID = GetNewUndoID();
                if (gpList.Count == 1)
                {
                    gpList[0].Rotation = shapeObj.Rotation;
                    Add(gpList[0]);
                    AddToUndoBuffer(gpList[0], OPType.New, tmpID, -1, 0);
                    gpList[0].Selected = true;
                    done = true;
                }
                else if (gpList.Count > 1)
                {
                    int newGrpID = GetAvailableID();
                    shapeGroup groupShape = new shapeGroup(gpList, newGrpID, shapeObj.Rotation);
                    Add(groupShape);
                    AddToUndoBuffer(groupShape, OPType.New, tmpID, -1, 0);
                    groupShape.Selected = true;
                    done = true;
                }
            }
            catch
            { }
            return done;
        }

        /// <summary>
        /// Shifts every point of every path so that the smallest X and the smallest Y across all
        /// paths become 0, and returns the removed offset in minXY. For example, points (5,8) and
        /// (2,10) give minXY (2,8) and become (3,0) and (0,2). Returns false only when an exception
        /// is thrown, in which case minXY is left unchanged.
        /// </summary>
        private bool RegenAllShapePointList(List<ZH_StitchGlobal.VectorPoints> AllShapePointList, ref PointF minXY)
        {
            try
            {
                //adjust all to origin
                float minx = 0f;
                float miny = 0f;

                //get minxy
                for (int i = 0; i < AllShapePointList.Count; i++)
                {
                    List<PointF> tmpVPoints = AllShapePointList[i].VPoints;
                    for (int j = 0; j < tmpVPoints.Count; j++)
                    {
                        // The first point of the first list seeds both minimums. If every list is
                        // empty, minXY becomes (0,0) and no point moves.
                        if (i == 0 && j == 0)
                        {
                            minx = tmpVPoints[j].X;
                            miny = tmpVPoints[j].Y;
                        }
                        else
                        {
                            if (tmpVPoints[j].X < minx) minx = tmpVPoints[j].X;
                            if (tmpVPoints[j].Y < miny) miny = tmpVPoints[j].Y;
                        }
                    }
                }

                //adjust all to origin
                for (int i = 0; i < AllShapePointList.Count; i++)
                {
                    List<PointF> tmpVPoints = AllShapePointList[i].VPoints;
                    for (int j = 0; j < tmpVPoints.Count; j++)
                    {
                        // PointF is a struct, so each point is copied, shifted and written back,
                        // which changes the caller's lists in place.
                        PointF pt = tmpVPoints[j];
                        pt.X -= minx;
                        pt.Y -= miny;
                        tmpVPoints[j] = pt;
                    }
                }
                minXY = new PointF(minx, miny);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Converts one outline polyline into stitch points. The result is either a running stitch
        /// repeated StitchTimes passes or a zigzag column. Returns an empty list for an empty
        /// outline or after an exception. The wait cursor is shown during the work and the arrow
        /// cursor afterwards.
        /// </summary>
        internal List<clsStitchPoint> CreateOutlineStitchPath(List<PointF> Outline, ZH_StitchGlobal.VectorPathType PathType, ZH_StitchGlobal.LineStitchOptionType OutlineStitchType, int StitchTimes, PointF StartPt, float PixelStitchLength, float UnitRealScale, float StitchGauge, float StitchWidth, bool bUnderlay)
        {
            List<clsStitchPoint> StitchPath = new List<clsStitchPoint>();
            Cursor.Current = Cursors.WaitCursor;
            
            try
            {
                if (Outline.Count > 0)
                {
                    float minDis = 0f;
                    int minIndex = 0;
                    // A StartPt equal to PointF.Empty, that is (0,0), means no hint, and the
                    // outline is used from its first point. Otherwise the point nearest StartPt is
                    // found, keeping the earliest point on ties.
                    if (StartPt != PointF.Empty)
                    {
                        for (int j = 0; j < Outline.Count; j++)
                        {
                            if (j == 0)
                            {
                                minDis = GeoMath.PointsDistance(StartPt, Outline[j]);
                            }
                            else
                            {
                                float dis = GeoMath.PointsDistance(StartPt, Outline[j]);
                                if (dis < minDis)
                                {
                                    minDis = dis;
                                    minIndex = j;
                                }
                            }
                        }
                    }
                    List<PointF> tmpOutline = new List<PointF>();
                    // Rotating assumes a closed outline whose last point repeats the first. That
                    // point is dropped and the new start is appended again. For example, A,B,C,D,A
                    // with the nearest point C at index 2 becomes C,D,A,B,C.
                    if (minIndex > 0)
                    {
                        for (int j = minIndex; j < Outline.Count - 1; j++) //minus 1 to elim last Pt
                        {
                            tmpOutline.Add(Outline[j]);
                        }
                        for (int j = 0; j < minIndex; j++)
                        {
                            tmpOutline.Add(Outline[j]);
                        }
                        tmpOutline.Add(tmpOutline[0]);
                        Outline = tmpOutline;
                    }

                    if (OutlineStitchType == ZH_StitchGlobal.LineStitchOptionType.Running)
                    {
                        // The path opens with a Stitch-coded point at the outline's start, before
                        // the pitched points.
                        clsStitchPoint jumpPt = new clsStitchPoint(CodeTypes.Stitch, Outline[0].X, Outline[0].Y);
                        StitchPath.Add(jumpPt);

                        // Splits the outline into points spaced by PixelStitchLength. If none come
                        // back, the outline's first and last points are used instead, so the path
                        // is never left empty here.
                        List<PointF> list = GeoMath.GetPathSegmentPointsWithPitch(Outline, PixelStitchLength, false, true, PathType, 1f, false, UnitRealScale);
                        if (list.Count == 0)
                        {
                            list.Add(Outline[0]);
                            list.Add(Outline[Outline.Count - 1]);
                        }
                        // UnitRealScale here is the caller's 10 × rs value. Points within 4 × that
                        // distance of the previous kept point (40 at rs 1) are therefore dropped.
                        RemoveTooShortPoints(ref list, UnitRealScale);

                        PointF Pt = Outline[0];

                        for (int i = 0; i < list.Count; i++)
                        {
                            PointF p = list[i];

                            clsStitchPoint tmpPt = new clsStitchPoint(CodeTypes.Stitch, p);
                            StitchPath.Add(tmpPt);

                            // Extra passes go back and forth between the previous point Pt and p.
                            // With StitchTimes 3, each step emits p, Pt, p, which makes a triple
                            // run. With StitchTimes 1 or less, only p is emitted.
                            for (int j = 1; j < StitchTimes; j++)
                            {
                                PointF PtEnd = new PointF();
                                if (j % 2 == 0)
                                {
                                    PtEnd = p;
                                }
                                else
                                {
                                    PtEnd = Pt;
                                }

                                clsStitchPoint tmpPt2 = new clsStitchPoint(CodeTypes.Stitch, PtEnd);
                                StitchPath.Add(tmpPt2);
                            }
                            Pt = p;
                        }
                    }
                    else if (OutlineStitchType == ZH_StitchGlobal.LineStitchOptionType.ZigZag)
                    {
                        //smoother
                        List<PointF> list2 = PicStitch.clsZigzagStitchGenerator.GenZigzagStitchByBCOffset(PathType, Outline, StitchGauge * 10f, StitchWidth * 10f, bUnderlay);
                        if (list2.Count == 0)
                        {
                            list2.Add(Outline[0]);
                            list2.Add(Outline[Outline.Count - 1]);
                        }
                        for (int i = 0; i < list2.Count; i++)
                        {
                            clsStitchPoint tmpPt2 = new clsStitchPoint(CodeTypes.Stitch, list2[i].X, list2[i].Y);
                            StitchPath.Add(tmpPt2);
                        }
                    }
                }
            }
            catch { }
            Cursor.Current = Cursors.Arrow;
            return StitchPath;
        }

        /// <summary>
        /// Stitches several closed outlines in greedy order: each time, the outline holding the
        /// point nearest the current position is stitched next, starting from that point. The
        /// passed list is emptied as outlines are used. Each outline adds an optional Regular
        /// point, a Stitch point at its start, and then the output of CreateOutlineStitchPath.
        /// </summary>
        internal List<clsStitchPoint> CreateTextOutlineStitchPath(List<List<PointF>> AllOutlineList, ZH_StitchGlobal.LineStitchOptionType OutlineStitchType, int StitchTimes, PointF StartPt, float PixelStitchLength, float UnitRealScale, float StitchGauge, float StitchWidth, bool bUnderlay)
        {
            List<clsStitchPoint> StitchPath = new List<clsStitchPoint>();

            try
            {
                while (AllOutlineList.Count > 0)
                {
                    float minDis = 0f;
                    int minOutlinesIndex = 0;
                    int minPointIndex = 0;
                    // With no start hint, the first remaining outline is taken from its first
                    // point.
                    if (StartPt != PointF.Empty)
                    {
                        for (int i = 0; i < AllOutlineList.Count; i++)
                        {
                            List<PointF> tmpOutline = AllOutlineList[i];
                            for (int j = 0; j < tmpOutline.Count; j++)
                            {
                                if (i == 0 && j == 0)
                                {
                                    minDis = GeoMath.PointsDistance(StartPt, tmpOutline[j]);
                                }
                                else
                                {
                                    float dis = GeoMath.PointsDistance(StartPt, tmpOutline[j]);
                                    if (dis < minDis)
                                    {
                                        minDis = dis;
                                        minOutlinesIndex = i;
                                        minPointIndex = j;
                                    }
                                }
                            }
                        }
                    }

                    List<PointF> Outline = AllOutlineList[minOutlinesIndex];
                    List<PointF> tmpOutline2 = new List<PointF>();
                    for (int i = minPointIndex; i < Outline.Count; i++)
                    {
                        tmpOutline2.Add(Outline[i]);
                    }
                    for (int i = 0; i < minPointIndex; i++)
                    {
                        tmpOutline2.Add(Outline[i]);
                    }
                    // Closes the rotated outline by repeating its start. For example, A,B,C with
                    // minPointIndex 1 becomes B,C,A,B.
                    tmpOutline2.Add(tmpOutline2[0]);
                    if (tmpOutline2.Count > 0)
                    {
                        // A Regular point is added only when the outline's start differs from the
                        // current position. The first outline gets one unless its start is exactly
                        // (0,0).
                        if (!StartPt.Equals(tmpOutline2[0]))
                        {
                            clsStitchPoint tmpPtJump = new clsStitchPoint(CodeTypes.Regular, tmpOutline2[0].X, tmpOutline2[0].Y);
                            StitchPath.Add(tmpPtJump);
                        }

                        clsStitchPoint tmpPt = new clsStitchPoint(CodeTypes.Stitch, tmpOutline2[0].X, tmpOutline2[0].Y);
                        StitchPath.Add(tmpPt);

                        // Passing the outline's own start as StartPt makes the nested call find
                        // distance 0 at index 0, so it keeps this order. Its first point then
                        // repeats the start stitch added just above.
                        StartPt = tmpOutline2[0];

                        List<clsStitchPoint> list2 = CreateOutlineStitchPath(tmpOutline2, ZH_StitchGlobal.VectorPathType.Polylines, OutlineStitchType, StitchTimes, StartPt, PixelStitchLength, UnitRealScale, StitchGauge, StitchWidth, bUnderlay);
                        if (list2.Count > 0)
                        {
                            StitchPath.AddRange(list2);
                        }

                        // The closing point equals the outline's start, so the next outline is
                        // chosen as the one nearest to where this one began.
                        StartPt = tmpOutline2[tmpOutline2.Count - 1];
                    }
                    // Removes the outline just stitched; the loop ends once the list is empty.
                    AllOutlineList.RemoveAt(minOutlinesIndex);
                }
            }
            catch { }
            return StitchPath;
        }

        /// <summary>
        /// Drops points closer than the minimum pitch (4 real units, as for the block stitches) to
        /// the last kept point; a too-short last point replaces the last kept one, so the path
        /// still ends where it should.
        /// </summary>
        private static void RemoveTooShortPoints(ref List<PointF> PointList, float UnitRealScale)
        {
            // A list with fewer than two points is returned unchanged.
            if (PointList.Count < 2)
            {
                return;
            }
            float minP = 4 * UnitRealScale;
            List<PointF> newList = new List<PointF>();
            newList.Add(PointList[0]);
            for (int i = 1; i < PointList.Count; i++)
            {
                // Only strictly longer steps are kept. For example, with minP 40, points at 0, 30,
                // 100 and 120 along a line keep 0 and 100, and then the last point 120 replaces
                // 100, giving [0,120].
                if (GeoMath.PointsDistance(newList[newList.Count - 1], PointList[i]) > minP)
                {
                    newList.Add(PointList[i]);
                }
                else if (i == PointList.Count - 1)
                {
                    // The last point is appended instead of replacing when only the first point
                    // has been kept, so the first point is never overwritten.
                    if (newList.Count > 1)
                    {
                        newList[newList.Count - 1] = PointList[i];
                    }
                    else
                    {
                        newList.Add(PointList[i]);
                    }
                }
            }
            PointList = newList;
        }
    }
}
