/*
 * Models a two-sided block whose PointList holds an inner edge in its first half and an outer
 * edge, stored in reverse order, in its second half. Each edge is either a straight polyline or a
 * cubic Bezier chain of 3n+1 points. Any geometry change goes through NewSizeData, which rebuilds
 * _stitchPathList: both edges are split into paired stitch points, optionally offset into
 * feathers, and chained into one fill. Drawing, sizing and the hit region are all built from
 * DrawBlockPath, so the outline, its rungs and the bounds agree. Point insertion edits the hit
 * edge and NewPointInOtherSide adds the matching points on the partner edge, while deletion
 * returns indices for both edges at once.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.IO;
using CommonLib;

namespace WorkSystem
{
    /// <summary>
    /// The two halves pair by mirror index: for an even count, point i is the partner of point
    /// Count-1-i. Rungs, deletion and other-side insertion all compute their indices that way.
    /// </summary>
    public class shapeBlocks : shapePolyline
    {
		#region < Property >

        //原射放區域色
        public bool bRegion = true;
        /// <summary>
        /// Saved as R, G and B only, so alpha is not kept. ReadFile turns it back into Color.Empty
        /// when RegionColorName is empty, because Empty would otherwise read back as opaque black.
        /// </summary>
        public Color RegionColor = Color.Empty;
        public string RegionBrandName = "";
        public string RegionColorName = "";
        public string RegionColorNo = "";
        /// <summary>
        /// Multiplied by 10 and _unitRealScale in CreateRegionStitchPath to give the minimum stitch
        /// spacing passed to GeoMath.GetSegPointsByTwoPath; 1.0 at a scale of 0.5 gives 5.
        /// </summary>
        public float RegionGauge = (Single)1.0;
        /// <summary>
        /// Scaled the same way to give maxStitchLength for GeoMath.ChainFillStitchByTwoStitchPath;
        /// the default 10.0 at scale 1 gives 100.
        /// </summary>
        public float RegionLength = (Single)10.0;
        /// <summary>
        /// Passed to the chain fill as its fill type; only the value 0 also runs FeatherStitch.
        /// </summary>
        public short RegionStitchType;  // 0:直紋填色，1:直紋不回頭，2:橫紋填色，3:紅緞紋
        /// <summary>
        /// Also passed to the chain fill, and makes GetRegionStitchPath tag every exported point as
        /// LongStitch instead of JumpStitch.
        /// </summary>
        public bool bLongStitch = false;    //長針（僅用於多色長針）

        //外框
        public bool bOutline = false;
        /// <summary>
        /// Serialized like RegionColor: only RGB is written, and the colour is reset to Color.Empty
        /// on read when OutlineColorName is empty.
        /// </summary>
        public Color OutlineColor = Color.Empty;
        public string OutlineBrandName = "";
        public string OutlineColorName = "";
        public string OutlineColorNo = "";
        /// <summary>
        /// Written as a short and cast back from ReadInt16, so the enum's values must fit in 16
        /// bits to survive a save and load.
        /// </summary>
        public ZH_StitchGlobal.LineStitchOptionType OutlineStitchType = ZH_StitchGlobal.LineStitchOptionType.Plain;
        public Single OutlineLength = (Single)5.0;
        public short OutlineStitchTimes = 1;
        public Single OutlineGauge = (Single)1.0;
        public Single OutlineWidth = (Single)2.0;
        public bool bOutlineUnderLay = false;   //外框壓線

        //羽毛(左或下)
        public bool FeatherSide1 = false;
        /// <summary>
        /// FeatherStitch walks this array cyclically, one entry per stitch pair. An empty array
        /// skips side 1 even when FeatherSide1 is set. It is stored as an Int32 count followed by
        /// the entries.
        /// </summary>
        public int[] FeatherPattern1 = new int[] { };    //陣列為羽毛間隔長度的百分比(ex.陣列長度小於1時為固定間隔)，間隔根據此陣列循環
        public string FeatherName1 = "";
        public short FeatherType1;  // 0:一般花，1:佛珠花，2:蛇鱗花
        /// <summary>
        /// Scaled by 10 × _unitRealScale to the full feather offset; each pattern entry then takes
        /// that percentage of it.
        /// </summary>
        public Single FeatherLength1 = (Single)3.0;

        //羽毛(右或上)
        public bool FeatherSide2 = false;
        /// <summary>
        /// Same rules as FeatherPattern1, but applied to the second stitch list after the side-1
        /// points have already been moved.
        /// </summary>
        public int[] FeatherPattern2 = new int[] { };    //陣列為羽毛間隔長度的百分比(ex.陣列長度小於1時為固定間隔)，間隔根據此陣列循環
        public string FeatherName2 = "";
        public short FeatherType2;  // 0:一般花，1:佛珠花，2:蛇鱗花
        /// <summary>
        /// Files of version T1.1 hold only one feather length, so ReadFile copies FeatherLength1
        /// into this field for them.
        /// </summary>
        public Single FeatherLength2 = (Single)3.0;

        /// <summary>
        /// Factor applied, together with 10, to every length setting before stitch generation. It
        /// must be assigned before NewSizeData or CreateRegionStitchPath runs, as the constructor,
        /// CopyProperty and ReadFile all do.
        /// </summary>
        protected Single _unitRealScale;

        /// <summary>
        /// Cached stitch polyline. Each CreateRegionStitchPath run replaces it; Draw renders it and
        /// GetRegionStitchPath converts it to stitch points. It is created in Initialize.
        /// </summary>
        protected List<PointF> _stitchPathList;

        /// <summary>
        /// In Bezier mode the getter writes -1 back into _selPointIdx when the stored index is a
        /// control point (its position within its half is not a multiple of 3), or when there are 8
        /// or fewer points. So merely reading the property can clear the selection.
        /// </summary>
        public override int SelPointIdx
        {
            get
            {
                if (BezierBlock && _selPointIdx >= 0)
                {
                    if (PointList.Count > 8)
                    {
                        // With 14 points HalfIndex is 7: index 10 maps to 3, an anchor, and is
                        // kept, while index 9 maps to 2 and is cleared.
                        int HalfIndex = PointList.Count / 2;
                        int idx = _selPointIdx;
                        if (idx >= HalfIndex)
                            idx -= HalfIndex;
                        if (idx % 3 != 0)
                            _selPointIdx = -1;
                    }
                    else
                        _selPointIdx = -1;
                }

                return _selPointIdx;
            }
        }

        /// <summary>
        /// PointList index of the Bezier anchor whose control handles are shown and editable, or
        /// -1. ResetBezierEditPoint sets it; inserts, deletes and the non-editing branch of
        /// DrawBezierHandle clear it.
        /// </summary>
        private int _bezierEditIdx = -1;

        #endregion

        #region < Constructors and Destructor >

        public shapeBlocks()
        {
            Initialize();
        }

        /// <summary>
        /// EditMode 2 marks Bezier blocks and 1 marks line blocks. _unitRealScale is assigned
        /// before NewSizeData because stitch generation scales every length by it.
        /// </summary>
        public shapeBlocks(List<PointF> pointList, Color lineColor, Single RealScaleX, bool curveBlock)
        {
            Initialize();
            CreatePoints(pointList);
            _penColor = lineColor;
            BezierBlock = curveBlock;
            if (BezierBlock)
                EditMode = 2;
            else
                EditMode = 1;
            _unitRealScale = RealScaleX;
            NewSizeData();
        }
        #endregion

        #region < Public Methods >

        /// <summary>
        /// Called by both constructors and is what creates _stitchPathList, which Dispose and
        /// NewSizeData later use. The shape is forced closed with closing switched off for the
        /// user, and multi-point selection is disabled.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            _fillColor = Color.BurlyWood;
            _filled = true;
            CanClosePath = false;
            ClosePath = true;
            CornerFixedRatio = true;
            CanSelectMultiPoints = false;
            _stitchPathList = new List<PointF>();
        }

        public override void Dispose()
        {
            _stitchPathList.Clear();
            base.Dispose();
        }

        /// <summary>
        /// Builds an empty block and lets CopyProperty fill it, so the clone regenerates its own
        /// stitch path into its own list.
        /// </summary>
        public override GraphicShape Clone()
        {
            shapeBlocks cloneObj = new shapeBlocks();
            cloneObj.CopyProperty(this);
            return cloneObj;
        }

        /// <summary>
        /// After the base copy, only BezierBlock, RegionGauge, RegionLength and _unitRealScale are
        /// taken from the source among this class's fields, then NewSizeData rebuilds the stitch
        /// path. A source that is not a shapeBlocks makes the cast throw after the base copy, and
        /// the error only appears in a message box.
        /// </summary>
        public override void CopyProperty(GraphicShape shapeObj)
        {
            try
            {
                base.CopyProperty(shapeObj);
                shapeBlocks o_shapeObj = (shapeBlocks)shapeObj;

                BezierBlock = o_shapeObj.BezierBlock;
                RegionGauge = o_shapeObj.RegionGauge;
                RegionLength = o_shapeObj.RegionLength;
                _unitRealScale = o_shapeObj._unitRealScale;
                NewSizeData();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error : " + ex.Message, "CopyProperty");
            }
        }

        public override void ResetCornerFixedRatio()
        {
            CornerFixedRatio = true;
        }

        /// <summary>
        /// Works as a cache: a path that already has more than one point is kept. Geometry edits
        /// therefore set AreaPath to null to force a rebuild here.
        /// </summary>
        public override void CreateAreaRegion()
        {
            if (AreaPath != null)
                if (AreaPath.PointCount > 1)
                    return;

            AreaPath = new GraphicsPath();
            DrawBlockPath(AreaPath, PointList);

            //判斷是否有線段長度趨近於0
            float MinDis = 1;
            for (int i = 1; i < PointList.Count; i++)
            {
                MinDis = GeoMath.PointsDistance(PointList[i - 1], PointList[i]);
                if (MinDis < 0.000001)
                {
                    MinDis = 0;
                    break;
                }
            }

            // The shape is rotated about the centre of its unrotated bounds, then by each group
            // rotation about that group's centre in list order. Draw uses the same sequence, so
            // the hit region lines up with the drawing.
            if (Rotation != 0) // 旋轉物件
            {
                RectangleF R = AreaPath.GetBounds();
                Matrix M = new Matrix();
                M.RotateAt(Rotation, new PointF(R.Left + R.Width / 2, R.Top + R.Height / 2), MatrixOrder.Append);
                AreaPath.Transform(M);
                M.Dispose();
            }

            for (int i = 0; i < GroupData.Count; i++) // 對群組物件作旋轉
            {
                if (GroupData[i].Rotation != 0)
                {
                    Matrix M = new Matrix();
                    M.RotateAt(GroupData[i].Rotation, GroupData[i].Center, MatrixOrder.Append);
                    AreaPath.Transform(M);
                    M.Dispose();
                }
            }

            // Taken before widening, so the bounds follow the outline and not the widened hit
            // band.
            PathBound = AreaPath.GetBounds();

            // Unfilled blocks are hit-tested on a band at least 4 units wide around the outline.
            // Widening is skipped when any segment has near-zero length.
            if (!Filled && MinDis > 0) //沒填色，線寬轉換成區域
            {
                Pen widePen = new Pen(Color.Black, PenWidth < 4 ? 4 : PenWidth);
                GdiPlus.PathWiden.Widen(AreaPath, widePen);
            }
            AreaRegion = new Region(AreaPath);
        }

        /// <summary>
        /// Draws the outline with its rungs in the pen style, and the generated stitch path as a
        /// thin line in the fill colour. Both paths get identical rotation matrices, so the
        /// stitches stay inside the rotated outline. Any exception is swallowed, and this shape is
        /// just missing from the frame.
        /// </summary>
        public override void Draw(Graphics g, Single ZoomFactor, PointF Pan)
        {
            try
            {
                if (Visible)
                {
                    g.SmoothingMode = SmoothingMode.AntiAlias;

                    Pen PenObject = new Pen(PenColor, PenWidth);
                    PenObject.LineJoin = LineJoin.MiterClipped;
                    if (myDashPattern != null)
                        PenObject.DashPattern = myDashPattern;
                    else
                        PenObject.DashStyle = (DashStyle)_lineStyle;

                    // An empty pen colour is still drawn, as a dark grey dashed line, so a
                    // colourless block stays visible.
                    if (PenColor == Color.Empty)
                    {
                        PenObject.Color = Color.DarkGray;
                        PenObject.DashStyle = DashStyle.Dash;
                    }

                    Brush FillBrush = new SolidBrush(FillColor);

                    GraphicsPath gPath = new GraphicsPath();
                    DrawBlockPath(gPath, PointList);

                    GraphicsPath gPath2 = new GraphicsPath();
                    if (_stitchPathList.Count > 0)
                        gPath2.AddLines(_stitchPathList.ToArray());

                    if (Rotation != 0) // 旋轉物件
                    {
                        // The centre comes from the outline path's bounds and is used for the
                        // stitch path too. Using the stitch path's own bounds would rotate the
                        // stitches about a different point.
                        RectangleF GR = gPath.GetBounds();
                        Matrix M = new Matrix();
                        PointF Ctr = new PointF(GR.X + (Single)(GR.Width / 2.0), GR.Y + (Single)(GR.Height / 2.0));

                        M.RotateAt(Rotation, Ctr, MatrixOrder.Append);
                        gPath.Transform(M);
                        gPath2.Transform(M);
                    }

                    for (int i = 0; i < GroupData.Count; i++) // 對群組物件作旋轉
                    {
                        if (GroupData[i].Rotation != 0)
                        {
                            Matrix M = new Matrix();

                            M.RotateAt(GroupData[i].Rotation, GroupData[i].Center, MatrixOrder.Append);
                            gPath.Transform(M);
                            gPath2.Transform(M);
                        }
                    }

                    // Rotation is done in model units; only after it do zoom and pan map both
                    // paths to the screen.
                    ZoomTranslate(gPath, ZoomFactor, Pan);
                    ZoomTranslate(gPath2, ZoomFactor, Pan);

                    g.DrawPath(PenObject, gPath);
                    g.DrawPath(new Pen(_fillColor), gPath2);

                    gPath.Dispose();
                    gPath2.Dispose();
                    FillBrush.Dispose();
                    PenObject.Dispose();
                }
            }
            catch { }
        }

        /// <summary>
        /// Shows the dashed grey preview of PresetList while presetting or resizing. When
        /// _presetRotation is non-zero, presetting rotates by it about the preview's own bounds
        /// centre, while resizing rotates by the committed Rotation about Center.
        /// </summary>
        public override void DrawPreset(Graphics g, Single ZoomFactor, PointF Pan)  //轉角填色
        {
            try
            {
                if (!bPresetting && !bPresettingResize)
                    return;

                g.SmoothingMode = SmoothingMode.AntiAlias;
                Pen PenObject = new Pen(Color.Gray);
                PenObject.DashPattern = WorkArea.DashPattern1;
                PenObject.LineJoin = LineJoin.MiterClipped;

                GraphicsPath gPath = new GraphicsPath();
                DrawBlockPath(gPath, PresetList);

                if (_presetRotation != 0) // 旋轉物件
                {
                    Matrix M = new Matrix();
                    if (bPresetting)
                    {
                        RectangleF GR = gPath.GetBounds();
                        PointF Ctr = new PointF(GR.Left + (Single)(GR.Width / 2.0), GR.Top + (Single)(GR.Height / 2.0));
                        M.RotateAt(_presetRotation, Ctr, MatrixOrder.Append);
                    }
                    else
                        M.RotateAt(Rotation, Center, MatrixOrder.Append);
                    gPath.Transform(M);
                }

                ZoomTranslate(gPath, ZoomFactor, Pan);
                g.DrawPath(PenObject, gPath);
                gPath.Dispose();
                PenObject.Dispose();
            }
            catch { }
        }

        /// <summary>
        /// Line blocks use the base drawing. Bezier blocks preview the affected curve segments
        /// instead of straight edges.
        /// </summary>
        public override void DrawEditPoint(Graphics g, Single ZoomFactor, PointF Pan)
        {
            if (!bEditPoint || _editIdxList.Count == 0)
                return;
            if (!BezierBlock)
            {
                base.DrawEditPoint(g, ZoomFactor, Pan);
                return;
            }
            DrawBezierEditPoint(g, ZoomFactor, Pan);
        }

        /// <summary>
        /// Bezier blocks draw anchor-only handles with control-point markers instead of the base
        /// handles.
        /// </summary>
        public override void DrawHandle(Graphics g, Single ZoomFactor, PointF Pan)
        {
            if (!Selected)
                return;
            if (!BezierBlock)
            {
                base.DrawHandle(g, ZoomFactor, Pan);
                return;
            }
            DrawBezierHandle(g, ZoomFactor, Pan);
        }

        /// <summary>
        /// Measures the same path that Draw renders, rungs and Bezier segments included, for
        /// whatever point list is passed, such as PresetList during a preset.
        /// </summary>
        public override RectangleF GetSizeRectangle(List<PointF> PtList)
        {
            GraphicsPath gPath = new GraphicsPath();
            DrawBlockPath(gPath, PtList);
            RectangleF R = gPath.GetBounds();
            gPath.Dispose();
            return R;
        }

        /// <summary>
        /// Every base size update is followed by a stitch rebuild, so any PointList change routed
        /// through here also refreshes _stitchPathList.
        /// </summary>
        public override void NewSizeData()
        {
            base.NewSizeData();
            CreateRegionStitchPath();
        }

        /// <summary>
        /// For Bezier blocks the base hit result is filtered by CheckBezierHandleNo, which may also
        /// cut SelectedIdxList down to one index.
        /// </summary>
        public override int CursorPointCheck(PointF mousePt, PointF Pt, Single ZoomFactor, PointF Pan, List<int> SelectedIdxList)  //判斷是否點到物件的編輯點，傳回編輯點索引值（-1表示沒點到）
        {
            int HandleNo = base.CursorPointCheck(mousePt, Pt, ZoomFactor, Pan, SelectedIdxList);
            if (BezierBlock)
                HandleNo = CheckBezierHandleNo(HandleNo, SelectedIdxList);
            return HandleNo;
        }

        /// <summary>
        /// For Bezier blocks ResetBezierEditPoint first widens an anchor selection to the anchor
        /// plus its control points. The base move then drags those handles with the anchor by the
        /// same dx, dy.
        /// </summary>
        public override void PresetEditPoint(Single dx, Single dy, List<int> EditIdxList)
        {
            if (EditIdxList.Count > 0)
            {
                if (BezierBlock)
                    ResetBezierEditPoint(EditIdxList);
                base.PresetEditPoint(dx, dy, EditIdxList);
            }
        }

        /// <summary>
        /// Dispatches on block type. In both paths PointIndex receives the index where the hit edge
        /// was changed, which is the input NewPointInOtherSide expects.
        /// </summary>
        public override List<clsStitchPoint> NewPoint(PointF Pt, ref int PointIndex)  //取得最近線段，判斷若座標點為中間點則插入編輯點，傳回數值
        {
            List<clsStitchPoint> NewPoints = new List<clsStitchPoint>();
            if (!BezierBlock)
                NewPoints = NewLinePoint(Pt, ref PointIndex);
            else
                NewPoints = NewBezierPoint(Pt, ref PointIndex);
            return NewPoints;
        }

        /// <summary>
        /// After the base data, fields are read in exactly the order WriteFile writes them.
        /// Versions 1.0 and T1.0 stop after the outline block and leave the feather fields at their
        /// defaults. Any read error returns false, with the fields read so far already assigned.
        /// </summary>
        public override bool ReadFile(BinaryReader reader, Single RealScaleX, Single RealScaleY, string readFileVersion)  //讀取檔案新增實際比例，讀取後重新計算座標點
        {
            try
            {
                if (!base.ReadFile(reader, RealScaleX, RealScaleY, readFileVersion))
                    return false;

                BezierBlock = reader.ReadBoolean();
                if (BezierBlock)
                    EditMode = 2;
                else
                    EditMode = 1;

                bRegion = reader.ReadBoolean();
                byte R = reader.ReadByte();
                byte G = reader.ReadByte();
                byte B = reader.ReadByte();
                // FromArgb with three components yields a fully opaque colour.
                RegionColor = Color.FromArgb(R, G, B);
                RegionBrandName = reader.ReadString();
                RegionColorName = reader.ReadString();
                RegionColorNo = reader.ReadString();
                RegionGauge = reader.ReadSingle();
                RegionLength = reader.ReadSingle();
                bLongStitch = reader.ReadBoolean();
                if (RegionColorName == "")
                    RegionColor = Color.Empty;

                bOutline = reader.ReadBoolean();
                R = reader.ReadByte();
                G = reader.ReadByte();
                B = reader.ReadByte();
                OutlineColor = Color.FromArgb(R, G, B);
                OutlineBrandName = reader.ReadString();
                OutlineColorName = reader.ReadString();
                OutlineColorNo = reader.ReadString();
                OutlineStitchType = (ZH_StitchGlobal.LineStitchOptionType)reader.ReadInt16();
                OutlineLength = reader.ReadSingle();
                OutlineStitchTimes = reader.ReadInt16();
                OutlineGauge = reader.ReadSingle();
                OutlineWidth = reader.ReadSingle();
                bOutlineUnderLay = reader.ReadBoolean();
                if (OutlineColorName == "")
                    OutlineColor = Color.Empty;

                if (readFileVersion != "1.0" && readFileVersion != "T1.0")
                {
                    FeatherSide1 = reader.ReadBoolean();
                    FeatherName1 = reader.ReadString();
                    FeatherType1 = reader.ReadInt16();
                    int arrayLen1 = reader.ReadInt32();
                    FeatherPattern1 = new int[arrayLen1];
                    for (int i = 0; i < arrayLen1; i++)
                        FeatherPattern1[i] = reader.ReadInt32();

                    FeatherSide2 = reader.ReadBoolean();
                    FeatherName2 = reader.ReadString();
                    FeatherType2 = reader.ReadInt16();
                    int arrayLen2 = reader.ReadInt32();
                    FeatherPattern2 = new int[arrayLen2];
                    for (int i = 0; i < arrayLen2; i++)
                        FeatherPattern2[i] = reader.ReadInt32();

                    FeatherLength1 = reader.ReadSingle();
                    if (readFileVersion == "T1.1")
                        FeatherLength2 = FeatherLength1;
                    else
                        FeatherLength2 = reader.ReadSingle();
                }

                // RealScaleX is adopted and the stitch path rebuilt directly; RealScaleY goes only
                // to the base reader.
                _unitRealScale = RealScaleX;
                CreateRegionStitchPath();
                return true;
            }
            catch { return false; }
        }

        /// <summary>
        /// Always writes the feather block with both feather lengths, which is the layout ReadFile
        /// expects for versions other than 1.0, T1.0 and T1.1. Colours go out as three bytes
        /// without alpha.
        /// </summary>
        public override bool WriteFile(BinaryWriter writer, Single RealScaleX, Single RealScaleY)
        {
            try
            {
                if (!base.WriteFile(writer, RealScaleX, RealScaleY))
                    return false;

                writer.Write(BezierBlock);
                writer.Write(bRegion);
                writer.Write(RegionColor.R);
                writer.Write(RegionColor.G);
                writer.Write(RegionColor.B);
                writer.Write(RegionBrandName);
                writer.Write(RegionColorName);
                writer.Write(RegionColorNo);
                writer.Write(RegionGauge);
                writer.Write(RegionLength);
                writer.Write(bLongStitch);
                writer.Write(bOutline);
                writer.Write(OutlineColor.R);
                writer.Write(OutlineColor.G);
                writer.Write(OutlineColor.B);
                writer.Write(OutlineBrandName);
                writer.Write(OutlineColorName);
                writer.Write(OutlineColorNo);
                writer.Write((short)OutlineStitchType);
                writer.Write(OutlineLength);
                writer.Write(OutlineStitchTimes);
                writer.Write(OutlineGauge);
                writer.Write(OutlineWidth);
                writer.Write(bOutlineUnderLay);
                writer.Write(FeatherSide1);
                writer.Write(FeatherName1);
                writer.Write(FeatherType1);
                writer.Write(FeatherPattern1.Length);
                for (int i = 0; i < FeatherPattern1.Length; i++)
                    writer.Write(FeatherPattern1[i]);
                writer.Write(FeatherSide2);
                writer.Write(FeatherName2);
                writer.Write(FeatherType2);
                writer.Write(FeatherPattern2.Length);
                for (int i = 0; i < FeatherPattern2.Length; i++)
                    writer.Write(FeatherPattern2[i]);
                writer.Write(FeatherLength1);
                writer.Write(FeatherLength2);
                return true;
            }
            catch { return false; }
        }
        #endregion

        #region < Private Methods >

        /// <summary>
        /// Mirrors an insertion made by NewPoint onto the partner edge. PointIndex must hold the
        /// index NewPoint returned, and it is replaced by the index of the mirrored insertion.
        /// </summary>
        internal List<clsStitchPoint> NewPointInOtherSide(ref int PointIndex)
        {
            List<clsStitchPoint> NewPoints = new List<clsStitchPoint>();
            if (!BezierBlock)
                NewPoints = NewLinePointInOtherSide(ref PointIndex);
            else
                NewPoints = NewBezierPointInOtherSide(ref PointIndex);
            return NewPoints;
        }

        /// <summary>
        /// Removes nothing itself. It returns the indices to remove on both edges in descending
        /// order, so they can be deleted one after another without shifting the rest. An empty list
        /// means the deletion is refused.
        /// </summary>
        internal List<int> DeletePointList(int PointIndex)
        {
            List<int> DeleteIndex = new List<int>();
            if (!BezierBlock)
                DeleteIndex = DeleteLinePointList(PointIndex);
            else
                DeleteIndex = DeleteBezierPointList(PointIndex);
            return DeleteIndex;
        }

        /// <summary>
        /// Adds the closed outline plus rungs to gPath. The first Count/2 points form the inner
        /// edge and the rest the outer edge, which gets the extra point when the count is odd. With
        /// at least 8 points, Bezier blocks draw each edge as a Bezier chain joined at the ends by
        /// straight lines; otherwise the whole list is one closed polygon. An exception leaves
        /// gPath partly built.
        /// </summary>
        private void DrawBlockPath(GraphicsPath gPath, List<PointF> PointList)
        {
            try
            {
                //內圈
                int InnerNum = PointList.Count / 2;
                PointF[] InnerPoints = new PointF[InnerNum];
                for (int i = 0; i < InnerNum; i++)
                {
                    InnerPoints[i] = new PointF(PointList[i].X, PointList[i].Y);
                }

                //外圈
                PointF[] OuterPoints = new PointF[PointList.Count - InnerNum];
                for (int i = InnerNum; i < PointList.Count; i++)
                {
                    OuterPoints[i - InnerNum] = new PointF(PointList[i].X, PointList[i].Y);
                }

                //封閉圖形
                if (BezierBlock && PointList.Count >= 8)
                {
                    gPath.AddBeziers(InnerPoints);
                    gPath.AddLine(InnerPoints[InnerPoints.Length - 1], OuterPoints[0]);
                    gPath.AddBeziers(OuterPoints);
                    gPath.AddLine(OuterPoints[OuterPoints.Length - 1], InnerPoints[0]);
                }
                else
                {
                    gPath.AddLines(PointList.ToArray());
                    gPath.CloseFigure();
                }

                // Rungs join inner point i to OuterPoints[Length-1-i], which is
                // PointList[Count-1-i]. The first and last inner points are skipped because the
                // closing lines already join them, and Bezier blocks draw rungs only at anchors.
                // With 14 points only i = 3 qualifies, linking inner 3 to PointList[10].
                for (int i = 1; i < InnerPoints.Length - 1; i++)
                {
                    if ((BezierBlock && i % 3 == 0) || !BezierBlock)
                    {
                        int outerIdx = OuterPoints.Length - 1 - i;
                        if (outerIdx < OuterPoints.Length)
                        {
                            // Each rung starts its own figure, so it is joined neither to the
                            // outline nor to the previous rung.
                            gPath.StartFigure();
                            gPath.AddLine(InnerPoints[i], OuterPoints[outerIdx]);
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Rebuilds _stitchPathList from the two edges. The edges are cut into matching sections,
        /// at anchors for Bezier and at every vertex for lines. Each section pair becomes paired
        /// stitch points, appended in a consistent orientation, then optionally feathered,
        /// needle-aligned and chained into one fill path. Too few points, or any exception, leave
        /// the list empty.
        /// </summary>
        private void CreateRegionStitchPath()
        {
            try
            {
                _stitchPathList.Clear();

                if ((!BezierBlock && PointList.Count >= 4) || (BezierBlock && PointList.Count >= 8))
                {
                    int inNums = PointList.Count / 2;
                    List<PointF> inPointList = new List<PointF>();
                    for (int i = 0; i < inNums; i++)
                    {
                        inPointList.Add(new PointF(PointList[i].X, PointList[i].Y));
                    }

                    List<PointF> outPointList = new List<PointF>();
                    for (int i = inNums; i < PointList.Count; i++)
                    {
                        // Inserting at 0 reverses the outer edge, so both lists run in the same
                        // direction with outPointList[k] the partner of inPointList[k].
                        outPointList.Insert(0, new PointF(PointList[i].X, PointList[i].Y));
                    }

                    //檢查內外個數，數量不同離開
                    if (inPointList.Count != inPointList.Count)
                        return;

                    List<PointF> InStitchPathList = new List<PointF>();
                    List<PointF> OutStitchPathList = new List<PointF>();

                    //取得各線段矢量座標
                    List<int> inIdxList = new List<int>();
                    List<int> outIdxList = new List<int>();
                    // Tolerance used both to flatten Bezier edges into polylines and in the
                    // section split.
                    Single FlatnessValue = 0.25f;
                    int inLoop = inPointList.Count - 1;
                    // Anchors (every third point) are collected before flattening; each is then
                    // located in the flattened edge, with the previous match passed along, to give
                    // the section boundaries. With 7 points per edge, anchors 0, 3 and 6 give
                    // three boundaries, and inLoop becomes 2 sections.
                    if (BezierBlock)
                    {
                        List<PointF> inBasePointList = new List<PointF>();
                        for (int i = 0; i < inPointList.Count; i++)
                        {
                            if (i % 3 == 0)
                                inBasePointList.Add(inPointList[i]);
                        }
                        inPointList = GeoMath.FlattenCurve(inPointList, ZH_StitchGlobal.VectorPathType.Bezier, false, FlatnessValue);
                        int lastIdx = 0;
                        inIdxList.Add(0);
                        for (int i = 1; i < inBasePointList.Count; i++)
                        {
                            lastIdx = GeoMath.GetNearestPointIndex(inBasePointList[i], inPointList, lastIdx);
                            inIdxList.Add(lastIdx);
                        }

                        List<PointF> outBasePointList = new List<PointF>();
                        for (int i = 0; i < outPointList.Count; i++)
                        {
                            if (i % 3 == 0)
                                outBasePointList.Add(outPointList[i]);
                        }
                        outPointList = GeoMath.FlattenCurve(outPointList, ZH_StitchGlobal.VectorPathType.Bezier, false, FlatnessValue);
                        lastIdx = 0;
                        outIdxList.Add(0);
                        for (int i = 1; i < outBasePointList.Count; i++)
                        {
                            lastIdx = GeoMath.GetNearestPointIndex(outBasePointList[i], outPointList, lastIdx);
                            outIdxList.Add(lastIdx);
                        }

                        inLoop = inBasePointList.Count - 1;
                    }
                    else
                    {
                        // Line edges: every vertex is a boundary on both sides, so section k spans
                        // vertices k-1 to k. inLoop, taken from the inner count, sets how many
                        // sections there are.
                        for (int LoopIdx = 0; LoopIdx <= inLoop; LoopIdx++)
                        {
                            inIdxList.Add(LoopIdx);
                            outIdxList.Add(LoopIdx);
                        }
                    }

                    ZH_StitchGlobal.VectorPathType Mode = ZH_StitchGlobal.VectorPathType.LineIdx;
                    // Settings are converted to drawing units by × 10 × _unitRealScale. For
                    // example, RegionGauge 0.4 at scale 2 gives a minimum spacing of 8.
                    Single minStitchLength = RegionGauge * 10 * _unitRealScale;
                    Single maxStitchLength = RegionLength * 10 * _unitRealScale;
                    bool bFixedSPch = false;
                    bool bFixedEPch = false;
                    // Records whether the first section had its sides swapped; every later section
                    // is oriented relative to that choice.
                    bool bInStepChg = false;

                    //生成內外線段點座標集合
                    PointF InStartPoint = inPointList[0];
                    PointF OutStartPoint = outPointList[0];
                    for (int LoopIdx = 1; LoopIdx <= inLoop; LoopIdx++)
                    {
                        int StartPtIdx = inIdxList[LoopIdx - 1];
                        int EndPtIdx = inIdxList[LoopIdx];

                        // A section whose inner boundaries coincide in the flattened list is
                        // skipped entirely, for both edges.
                        if (StartPtIdx != EndPtIdx)
                        {
                            List<PointF> inVector = inPointList.GetRange(StartPtIdx, EndPtIdx - StartPtIdx + 1);
                            StartPtIdx = outIdxList[LoopIdx - 1];
                            EndPtIdx = outIdxList[LoopIdx];

                            List<PointF> outVector = outPointList.GetRange(StartPtIdx, EndPtIdx - StartPtIdx + 1);

                            bool bChgLoc = false; //判斷是否交換

                            Single inInnerLen = GeoMath.GetPathLength(inVector, Mode, false);
                            Single outOuterLen = GeoMath.GetPathLength(outVector, Mode, false);

                            // The longer section, or the inner one on a tie, goes first to
                            // GeoMath.GetSegPointsByTwoPath. bChgLoc notes that the inner section
                            // was the shorter one and was moved second.
                            if (inInnerLen < outOuterLen)
                            {
                                List<PointF> swapList = inVector; inVector = outVector; outVector = swapList;
                                bChgLoc = true;
                                if (LoopIdx == 1)
                                    bInStepChg = true;
                            }

                            //生成一组八方內部線段點
                            List<PointF> inPathList = new List<PointF>();
                            List<PointF> outPathList = new List<PointF>();

                            if (GeoMath.GetSegPointsByTwoPath(
                                inVector, outVector, Mode, Mode, FlatnessValue, minStitchLength, bFixedSPch, bFixedEPch, _unitRealScale, ref inPathList, ref outPathList))
                            {
                                // From the second section on, the result lists are swapped where
                                // needed, so points stay on the same physical edge as the
                                // accumulated lists. With equal lengths no swap was made, so the
                                // choice falls back to which new start lies nearer the last
                                // accumulated point. Otherwise a swap is needed when this
                                // section's swap state differs from the first section's.
                                if (LoopIdx > 1)
                                {   //要判斷起始座標是否需交換
                                    bool bCheck = false;
                                    if (inInnerLen == outOuterLen) //內外同一測量長度，採用最近距離座標
                                    {
                                        if (bInStepChg)
                                        {
                                            PointF lpt = InStitchPathList[InStitchPathList.Count - 1];
                                            Single Dist1 = GeoMath.PointsDistance(lpt, inPathList[0]);
                                            Single Dist2 = GeoMath.PointsDistance(lpt, outPathList[0]);
                                            if (Dist2 < Dist1)
                                                bCheck = true;
                                        }
                                        else
                                        {
                                            PointF lpt = OutStitchPathList[OutStitchPathList.Count - 1];
                                            Single Dist1 = GeoMath.PointsDistance(lpt, inPathList[0]);
                                            Single Dist2 = GeoMath.PointsDistance(lpt, outPathList[0]);
                                            if (Dist1 < Dist2)
                                                bCheck = true;
                                        }
                                    }
                                    else if ((bChgLoc && !bInStepChg) || (!bChgLoc && bInStepChg))
                                        bCheck = true;
                                    if (bCheck)
                                    {
                                        List<PointF> swapList = inPathList; inPathList = outPathList; outPathList = swapList;
                                    }
                                }
                                InStitchPathList.AddRange(inPathList);
                                OutStitchPathList.AddRange(outPathList);
                            }
                        }
                    }

                    //檢查是否有需要交換集合
                    if (GeoMath.PointsDistance(InStartPoint, InStitchPathList[0]) >
                        GeoMath.PointsDistance(InStartPoint, OutStitchPathList[0]))
                    {
                        // Runs when the first point of InStitchPathList lies farther from the
                        // inner start than the first point of OutStitchPathList, so the In list
                        // ends up beginning at the inner edge. If no section produced points, the
                        // [0] lookups throw and the stitch path stays empty.
                        List<PointF> swapList = InStitchPathList; InStitchPathList = OutStitchPathList; OutStitchPathList = swapList;
                    }

                    // The start point of each edge is prepended, so the fill begins exactly where
                    // the edges begin.
                    InStitchPathList.Insert(0, InStartPoint);
                    OutStitchPathList.Insert(0, OutStartPoint);

                    // Feathering runs before needle alignment, so the aligned points already
                    // include the feather offsets.
                    if (RegionStitchType == 0)  //羽毛
                        FeatherStitch(InStitchPathList, OutStitchPathList);

                    //靠針對齊
                    GeoMath.AdjustToNearNeedle(InStitchPathList, OutStitchPathList, _unitRealScale);
                    GeoMath.AdjustToNearNeedle(OutStitchPathList, InStitchPathList, _unitRealScale);

                    _stitchPathList.Clear();
                    // The chain fill uses the maximum stitch length and the long-stitch flag. Its
                    // result is what Draw shows and GetRegionStitchPath exports.
                    _stitchPathList = GeoMath.ChainFillStitchByTwoStitchPath(InStitchPathList, OutStitchPathList, RegionStitchType, maxStitchLength,
                        bLongStitch, _unitRealScale, 0);
                }
            }
            catch { }
        }

        /// <summary>
        /// Point i of list 1 is replaced by GeoMath.PointOnLine on the line toward its partner i in
        /// list 2, at distance Len1 × pattern / 100, with the pattern cycling. Side 2 then does the
        /// same against list 1, which already holds the moved side-1 points. With FeatherLength1 3,
        /// scale 1 and pattern {100, 50}, the offsets are 30, 15, 30, 15, and so on. Pairs beyond
        /// the shorter list are left alone.
        /// </summary>
        private void FeatherStitch(List<PointF> StitchPathList1, List<PointF> StitchPathList2)
        {
            try
            {
                //羽毛線生成
                Single Len1 = FeatherLength1 * 10 * _unitRealScale;  //羽毛長度
                Single Len2 = FeatherLength2 * 10 * _unitRealScale;
                if (FeatherSide1 && FeatherPattern1.Length > 0)
                {
                    int idx = 0;
                    for (int i = 0; i < StitchPathList1.Count; i++)
                    {
                        PointF p1 = StitchPathList1[i];
                        if (i >= StitchPathList2.Count)
                            break;
                        PointF p2 = StitchPathList2[i];
                        Single distOffset = Len1 * FeatherPattern1[idx] / 100;
                        StitchPathList1[i] = GeoMath.PointOnLine(p1, p2, distOffset, true);

                        if (idx < FeatherPattern1.Length - 1)
                            idx++;
                        else
                            idx = 0;
                    }
                }
                if (FeatherSide2 && FeatherPattern2.Length > 0)
                {
                    int idx = 0;
                    for (int i = 0; i < StitchPathList2.Count; i++)
                    {
                        PointF p1 = StitchPathList2[i];
                        if (i >= StitchPathList1.Count)
                            break;
                        PointF p2 = StitchPathList1[i];
                        Single distOffset = Len2 * FeatherPattern2[idx] / 100;
                        StitchPathList2[i] = GeoMath.PointOnLine(p1, p2, distOffset, true);

                        if (idx < FeatherPattern2.Length - 1)
                            idx++;
                        else
                            idx = 0;
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Regenerates the stitch path before exporting, so the result reflects the current
        /// settings even if no NewSizeData ran after they changed. Every point gets the same code:
        /// LongStitch when bLongStitch is set, otherwise JumpStitch.
        /// </summary>
        internal List<clsStitchPoint> GetRegionStitchPath()
        {
            List<clsStitchPoint> StitchPath = new List<clsStitchPoint>();

            try
            {
                CreateRegionStitchPath();
                if (_stitchPathList.Count > 0)
                {
                    foreach (PointF pt in _stitchPathList)
                    {
                        clsStitchPoint sP = new clsStitchPoint(CodeTypes.JumpStitch, pt);
                        if (bLongStitch)
                            sP.Code = CodeTypes.LongStitch;
                        StitchPath.Add(sP);
                    }
                }
            }
            catch { }
            return StitchPath;
        }

        /// <summary>
        /// Returns a closed polyline around the block. Bezier edges are flattened with tolerance 1,
        /// coarser than the 0.25 used for the fill. Because the outer edge is stored reversed,
        /// appending it after the inner edge continues the walk around, and the first inner point
        /// closes the loop. An empty PointList makes the indexing throw and yields an empty list.
        /// </summary>
        internal List<PointF> GetOutlinePath()
        {
            List<PointF> StitchPath = new List<PointF>();

            try
            {
                if (BezierBlock && PointList.Count >= 8)
                {
                    int inNums = PointList.Count / 2;
                    List<PointF> innerPointList = new List<PointF>();
                    for (int i = 0; i < inNums; i++)
                    {
                        innerPointList.Add(new PointF(PointList[i].X, PointList[i].Y));
                    }

                    List<PointF> outerPointList = new List<PointF>();
                    for (int i = inNums; i < PointList.Count; i++)
                    {
                        outerPointList.Add(new PointF(PointList[i].X, PointList[i].Y));
                    }

                    List<PointF> inFlattenPointList = GeoMath.FlattenCurve(innerPointList, ZH_StitchGlobal.VectorPathType.Bezier, false, 1);
                    List<PointF> outFlattenPointList = GeoMath.FlattenCurve(outerPointList, ZH_StitchGlobal.VectorPathType.Bezier, false, 1);

                    StitchPath.AddRange(inFlattenPointList);
                    StitchPath.AddRange(outFlattenPointList);
                    StitchPath.Add(inFlattenPointList[0]);
                }
                else
                {
                    StitchPath.AddRange(PointList);
                    StitchPath.Add(PointList[0]);
                }
            }
            catch { }
            return StitchPath;
        }
        #endregion

        #region < private Line Methods >

        /// <summary>
        /// Finds the nearest spot on the unrotated polygon. A segment whose perpendicular foot lies
        /// inside it competes by perpendicular distance and sets PIdx to its end index; otherwise
        /// its endpoints compete by direct distance. The closing segment from the last point back
        /// to the first is not scanned.
        /// </summary>
        private List<clsStitchPoint> NewLinePoint(PointF Pt, ref int PointIndex)  //取得最近線段，判斷若座標點為中間點則插入編輯點，傳回數值
        {
            PointF TargetPoint = new PointF();
            Single Dist = (Single)999999.0;
            Single TempDist;
            Single dis2;
            int PIdx = 0;

            List<clsStitchPoint> NewPoints = new List<clsStitchPoint>();

            try
            {
                // The click is rotated back by -Rotation about Center, so it can be compared with
                // the stored, unrotated points.
                if (Rotation != 0) // 點位置旋轉
                    Pt = GeoMath.Rotate(Pt, Center, -Rotation);

                bool bInsert = true;
                bool bAtEdge = true;
                for (int i = 1; i < PointList.Count; i++)  //判斷坐標點是否靠近任一線段，有的話傳回互質點及距離
                {
                    TempDist = GeoMath.PointToLineDistance(Pt, PointList[i - 1], PointList[i], ref TargetPoint);
                    //判斷垂直點有無超出線範圍
                    if (GeoMath.IsPointInsideLine(TargetPoint, PointList[i - 1], PointList[i]))
                    {
                        if (TempDist < Dist)
                        {
                            PIdx = i;
                            Dist = TempDist;
                            bAtEdge = true;
                        }
                        continue;
                    }

                    dis2 = GeoMath.PointsDistance(Pt, PointList[i - 1]);
                    if (dis2 < Dist)
                    {
                        PIdx = i - 1;
                        Dist = dis2;
                        bAtEdge = false;
                    }
                    dis2 = GeoMath.PointsDistance(Pt, PointList[i]);
                    if (dis2 < Dist)
                    {
                        PIdx = i;
                        Dist = dis2;
                        bAtEdge = false;
                    }
                }
                // Insertion is refused on the segment ending at HalfIndex, which joins the last
                // inner point to the first outer point, and at the very first or last point.
                // Otherwise Pt goes in before PIdx, even when a vertex rather than an edge was
                // nearest. Example: with 8 points, a click near the middle of segment 1–2 gives
                // PIdx 2 and a new inner point at index 2.
                int HalfIndex = PointList.Count / 2;
                if (bAtEdge)
                {
                    if (PIdx == HalfIndex)
                        bInsert = false;
                }
                else
                {
                    if (PIdx == 0 || PIdx == PointList.Count - 1)
                        bInsert = false;
                }
                if (bInsert)
                {
                    PointIndex = PIdx;
                    PointList.Insert(PIdx, Pt);

                    clsStitchPoint sP = new clsStitchPoint(CodeTypes.JumpStitch, Pt);
                    NewPoints.Add(sP);
                    NewSizeData();
                    AreaPath = null;  //重設區域
                }
            }
            catch
            {
                NewPoints.Clear();
            }

            return NewPoints;
        }

        /// <summary>
        /// Expects one extra point already inserted on one edge, hence (Count-1)/2. Example: with 8
        /// points NewLinePoint put a point at 2, so Count is 9 and HalfIndex 4; index 2 maps to 7,
        /// and the midpoint of points 6 and 7 (the partner segment) is inserted at 7. In the other
        /// direction, outer index 6 maps to inner index 2.
        /// </summary>
        private List<clsStitchPoint> NewLinePointInOtherSide(ref int PointIndex)
        {
            List<clsStitchPoint> NewPoints = new List<clsStitchPoint>();
            try
            {
                int HalfIndex = (PointList.Count - 1) / 2;
                if (PointIndex < HalfIndex)
                    PointIndex = HalfIndex + (HalfIndex - PointIndex) + 1;
                else
                    PointIndex = HalfIndex - (PointIndex - HalfIndex);
                PointF startPoint = PointList[PointIndex - 1];
                PointF endPoint = PointList[PointIndex];
                PointF newPoint = new PointF((startPoint.X + endPoint.X) * (Single)0.5, (startPoint.Y + endPoint.Y) * (Single)0.5);
                PointList.Insert(PointIndex, newPoint);
                clsStitchPoint sP = new clsStitchPoint(CodeTypes.JumpStitch, newPoint);
                NewPoints.Add(sP);
                NewSizeData();
                AreaPath = null;  //重設區域
            }
            catch
            {
                NewPoints.Clear();
            }
            return NewPoints;
        }

        /// <summary>
        /// Needs more than 4 points, so each edge keeps at least two. For 8 points, index 1 pairs
        /// with 6 and returns {6, 1}, and index 5 returns {5, 2}, larger index first.
        /// </summary>
        private List<int> DeleteLinePointList(int PointIndex)
        {
            List<int> DeleteIndex = new List<int>();
            try
            {
                if (PointList.Count > 4 && PointList.Count > PointIndex)
                {
                    int offIdx;
                    int HalfIndex = PointList.Count / 2;
                    if (PointIndex < HalfIndex)
                    {
                        offIdx = HalfIndex + (HalfIndex - PointIndex) - 1;
                        DeleteIndex.Add(offIdx);
                        DeleteIndex.Add(PointIndex);
                    }
                    else
                    {
                        offIdx = HalfIndex - (PointIndex - HalfIndex) - 1;
                        DeleteIndex.Add(PointIndex);
                        DeleteIndex.Add(offIdx);
                    }
                }
            }
            catch
            {
                DeleteIndex.Clear();
            }
            return DeleteIndex;
        }
        #endregion

        #region < private Bezier Methods >

        /// <summary>
        /// Previews, as a dashed red path, the Bezier segments that would change if the first
        /// edited index moved to its pending position _editPointList[0]. The anchor's control
        /// points are shifted by the same dx, dy, so the preview matches a drag of the whole handle
        /// group.
        /// </summary>
        private void DrawBezierEditPoint(Graphics g, Single ZoomFactor, PointF Pan)
        {
            try
            {
                if (!bEditPoint || _editIdxList.Count == 0)
                    return;

                g.SmoothingMode = SmoothingMode.AntiAlias;
                Pen PenObject = new Pen(Color.Red);
                PenObject.DashPattern = WorkArea.DashPattern1;

                GraphicsPath gPath = new GraphicsPath();
                List<PointF> EditPoints = new List<PointF>();
                int idx = _editIdxList[0];
                PointF ePt = _editPointList[0];
                Single dx = ePt.X - PointList[idx].X;
                Single dy = ePt.Y - PointList[idx].Y;
                int HalfIndex = PointList.Count / 2;

                int idx2 = idx;
                if (idx2 >= HalfIndex)
                    idx2 -= HalfIndex;

                if (idx2 % 3 == 0) // 編輯點
                {
                    // An edge's first anchor has only a following segment. The preview draws the
                    // straight joining line from the neighbouring edge's end, then the curve
                    // through the shifted first control point and the two unchanged points after
                    // it.
                    if (idx == 0 || idx == HalfIndex)       //第一個點或中線邊頭點
                    {
                        if (idx == 0)
                            gPath.AddLine(PointList[PointCount - 1], ePt);
                        else
                            gPath.AddLine(PointList[idx - 1], ePt);

                        EditPoints.Add(ePt);
                        EditPoints.Add(new PointF(PointList[idx + 1].X + dx, PointList[idx + 1].Y + dy));    //第二貝茲點
                        for (int i = 2; i < 4; i++)
                        {
                            EditPoints.Add(PointList[idx + i]);
                        }

                        gPath.AddBeziers(EditPoints.ToArray());
                    }
                    else if (idx == PointCount - 1 || idx == HalfIndex - 1)  //最後一個點或中線邊尾點
                    {
                        // An edge's last anchor mirrors this: it draws the curve backwards through
                        // idx-1 (shifted), idx-2 and idx-3, plus the joining line from
                        // PointList[0] or PointList[HalfIndex].
                        if (idx == PointCount - 1) //最後一個點
                            gPath.AddLine(PointList[0], ePt);
                        else
                            gPath.AddLine(PointList[HalfIndex], ePt);

                        EditPoints.Add(ePt);
                        EditPoints.Add(new PointF(PointList[idx - 1].X + dx, PointList[idx - 1].Y + dy));    //第二貝茲點
                        for (int i = 2; i < 4; i++)
                        {
                            EditPoints.Add(PointList[idx - i]);
                        }
                        gPath.AddBeziers(EditPoints.ToArray());
                    }
                    else                                                // 其他編輯點
                    {
                        // Interior anchor: both adjacent segments are drawn, seven points from
                        // idx-3 to idx+3, with the anchor and its two control points moved.
                        for (int i = -3; i <= 3; i++)
                        {
                            if (i >= -1 && i <= 1)
                                EditPoints.Add(new PointF(PointList[idx + i].X + dx, PointList[idx + i].Y + dy));
                            else
                                EditPoints.Add(PointList[idx + i]);
                        }
                        gPath.AddBeziers(EditPoints.ToArray());
                    }
                }
                else
                {
                    // Control point: only its own segment is drawn, starting at the multiple of 3
                    // at or below it within its edge. For example, edge index 5 uses points 3 to
                    // 6, with 5 replaced by the pending position.
                    int offIdx = (idx2 / 3 * 3);
                    if (idx >= HalfIndex)
                        offIdx += HalfIndex;
                    for (int i = offIdx; i < offIdx + 4; i++)
                    {
                        if (i == idx)
                            EditPoints.Add(ePt);
                        else
                            EditPoints.Add(PointList[i]);
                    }
                    gPath.AddBeziers(EditPoints.ToArray());
                }

                // Committed rotation about Center, as used for the stored points elsewhere.
                if (Rotation != 0) // 旋轉物件
                {
                    Matrix M = new Matrix();
                    M.RotateAt(Rotation, Center, MatrixOrder.Append);
                    gPath.Transform(M);
                }
                ZoomTranslate(gPath, ZoomFactor, Pan);
                g.DrawPath(PenObject, gPath);
                gPath.Dispose();
                PenObject.Dispose();
            }
            catch { }
        }

        /// <summary>
        /// Handle i belongs to point i-1. In edit mode only anchors get white circles; the anchor
        /// in _bezierEditIdx is drawn instead as a blue dot, with light-blue squares on its control
        /// points and blue lines to them. Outside edit mode handles 1–8 are drawn as circles,
        /// higher handles draw the pink dashed link between handles 0 and 9, and _bezierEditIdx is
        /// reset.
        /// </summary>
        private void DrawBezierHandle(Graphics g, Single ZoomFactor, PointF Pan)
        {
            try
            {
                g.SmoothingMode = SmoothingMode.AntiAlias;
                SolidBrush FillStyle = new SolidBrush(Color.White);

                int HalfIndex = PointList.Count / 2;
                for (int i = 1; i <= HandleCount; i++)
                {
                    if (i < 9 || EditMode > 0)
                    {
                        RectangleF HandleRect = GetHandleRectangle(i, ZoomFactor, Pan);
                        int idx = i - 1;
                        if (EditMode > 0)
                        {
                            if (idx >= HalfIndex)
                                idx -= HalfIndex;
                            if (idx % 3 == 0 && i - 1 != _bezierEditIdx)
                            {
                                g.FillEllipse(FillStyle, HandleRect);
                                g.DrawEllipse(Pens.Black, HandleRect);
                            }
                        }
                        else
                        {
                            g.FillEllipse(FillStyle, HandleRect);
                            g.DrawEllipse(Pens.Black, HandleRect);
                            _bezierEditIdx = -1;
                        }
                    }
                    else
                    {
                        //繪製複雜編輯點
                        RectangleF SHR = GetHandleRectangle(0, ZoomFactor, Pan); //第一個編輯點
                        PointF startP = new PointF(SHR.X + SHR.Width / 2, SHR.Y + SHR.Height / 2);

                        RectangleF EHR = GetHandleRectangle(9, ZoomFactor, Pan);  //最後一個編輯點
                        PointF endP = new PointF(EHR.X + EHR.Width / 2, EHR.Y + EHR.Height / 2);

                        Pen pen22 = new Pen(Color.LightPink);
                        pen22.DashStyle = DashStyle.Dash;
                        g.DrawLine(pen22, startP, endP);

                        g.FillEllipse(FillStyle, SHR);
                        g.DrawEllipse(Pens.Black, SHR);
                        FillStyle.Color = Color.LightPink;
                        g.FillEllipse(FillStyle, EHR);
                        g.DrawEllipse(Pens.Black, EHR);

                        pen22.Dispose();
                    }
                }

                if (_bezierEditIdx >= 0)
                {
                    // Half-size of the mark in screen pixels; each mark is 8 by 8 pixels, centred
                    // on its handle.
                    int SCREEN_DOT_DIA = 4;
                    int SCREEN_DOT_SIZE = SCREEN_DOT_DIA * 2;

                    RectangleF SHR = GetHandleRectangle(_bezierEditIdx + 1, ZoomFactor, Pan);
                    PointF HdlPt1 = new PointF(SHR.X + SHR.Width * 0.5f, SHR.Y + SHR.Height * 0.5f);

                    g.FillEllipse(Brushes.Blue, HdlPt1.X - SCREEN_DOT_DIA, HdlPt1.Y - SCREEN_DOT_DIA,
                        SCREEN_DOT_SIZE, SCREEN_DOT_SIZE);
                    g.DrawEllipse(Pens.Red, HdlPt1.X - SCREEN_DOT_DIA, HdlPt1.Y - SCREEN_DOT_DIA,
                        SCREEN_DOT_SIZE, SCREEN_DOT_SIZE);

                    if (_bezierEditIdx == 0 || _bezierEditIdx == HalfIndex)
                    {
                        //第一個點或中線邊頭點
                        SHR = GetHandleRectangle(_bezierEditIdx + 2, ZoomFactor, Pan);
                        PointF HdlPt2 = new PointF(SHR.X + SHR.Width * 0.5f, SHR.Y + SHR.Height * 0.5f);
                        g.FillRectangle(Brushes.LightBlue, HdlPt2.X - SCREEN_DOT_DIA, HdlPt2.Y - SCREEN_DOT_DIA,
                            SCREEN_DOT_SIZE, SCREEN_DOT_SIZE);
                        g.DrawRectangle(Pens.Black, HdlPt2.X - SCREEN_DOT_DIA, HdlPt2.Y - SCREEN_DOT_DIA,
                            SCREEN_DOT_SIZE, SCREEN_DOT_SIZE);
                        g.DrawLine(Pens.Blue, HdlPt1, HdlPt2);
                    }
                    else if (_bezierEditIdx == PointCount - 1 || _bezierEditIdx == HalfIndex - 1)
                    {
                        // 最後一個點或中線邊尾點
                        SHR = GetHandleRectangle(_bezierEditIdx, ZoomFactor, Pan);
                        PointF HdlPt2 = new PointF(SHR.X + SHR.Width * 0.5f, SHR.Y + SHR.Height * 0.5f);
                        g.FillRectangle(Brushes.LightBlue, HdlPt2.X - SCREEN_DOT_DIA, HdlPt2.Y - SCREEN_DOT_DIA,
                            SCREEN_DOT_SIZE, SCREEN_DOT_SIZE);
                        g.DrawRectangle(Pens.Black, HdlPt2.X - SCREEN_DOT_DIA, HdlPt2.Y - SCREEN_DOT_DIA,
                            SCREEN_DOT_SIZE, SCREEN_DOT_SIZE);
                        g.DrawLine(Pens.Blue, HdlPt1, HdlPt2);
                    }
                    else                                                // 其他編輯點
                    {
                        SHR = GetHandleRectangle(_bezierEditIdx + 2, ZoomFactor, Pan);
                        PointF HdlPt2 = new PointF(SHR.X + SHR.Width * 0.5f, SHR.Y + SHR.Height * 0.5f);
                        g.FillRectangle(Brushes.LightBlue, HdlPt2.X - SCREEN_DOT_DIA, HdlPt2.Y - SCREEN_DOT_DIA,
                            SCREEN_DOT_SIZE, SCREEN_DOT_SIZE);
                        g.DrawRectangle(Pens.Black, HdlPt2.X - SCREEN_DOT_DIA, HdlPt2.Y - SCREEN_DOT_DIA,
                            SCREEN_DOT_SIZE, SCREEN_DOT_SIZE);

                        SHR = GetHandleRectangle(_bezierEditIdx, ZoomFactor, Pan);
                        PointF HdlPt3 = new PointF(SHR.X + SHR.Width * 0.5f, SHR.Y + SHR.Height * 0.5f);
                        g.FillRectangle(Brushes.LightBlue, HdlPt3.X - SCREEN_DOT_DIA, HdlPt3.Y - SCREEN_DOT_DIA,
                            SCREEN_DOT_SIZE, SCREEN_DOT_SIZE);
                        g.DrawRectangle(Pens.Black, HdlPt3.X - SCREEN_DOT_DIA, HdlPt3.Y - SCREEN_DOT_DIA,
                            SCREEN_DOT_SIZE, SCREEN_DOT_SIZE);

                        g.DrawLine(Pens.Blue, HdlPt1, HdlPt2);
                        g.DrawLine(Pens.Blue, HdlPt1, HdlPt3);
                    }
                }

                FillStyle.Dispose();
            }
            catch { }
        }


        /// <summary>
        /// Filters a 1-based hit handle in Bezier edit mode. With several points under the cursor,
        /// it prefers one directly next to _bezierEditIdx, then the first anchor, else reports -1,
        /// and reduces SelectedIdxList to the choice. A control point is accepted only if it
        /// belongs to the anchor being edited. Example: 14 points, _bezierEditIdx 3, candidates {2,
        /// 10}: point 2 is adjacent, so handle 3 is returned.
        /// </summary>
        private int CheckBezierHandleNo(int HandleNo, List<int> SelectedIdxList)
        {
            int HalfIndex = PointList.Count / 2;
            if (EditMode > 0 && HandleNo > 0)
            {
                if (SelectedIdxList.Count > 1)
                {
                    //判斷選到多個點時判定第一個可用編輯點
                    int valIdx = -1;
                    if (_bezierEditIdx >= 0)
                    {
                        int DiffNo = 999999;
                        for (int i = 0; i < SelectedIdxList.Count; i++)
                        {
                            int n = Math.Abs(SelectedIdxList[i] - _bezierEditIdx);
                            if (n == 1 && n < DiffNo)
                            {
                                valIdx = i;
                                DiffNo = n;
                            }
                        }
                        if (valIdx >= 0)
                        {
                            HandleNo = SelectedIdxList[valIdx] + 1;
                            SelectedIdxList.Clear();
                            SelectedIdxList.Add(HandleNo - 1);
                        }

                    }

                    if (valIdx == -1)
                    {
                        for (int i = 0; i < SelectedIdxList.Count; i++)
                        {
                            int n = SelectedIdxList[i];
                            if (n >= HalfIndex)
                                n -= HalfIndex;
                            if (n % 3 == 0)
                            {
                                valIdx = i;
                                HandleNo = SelectedIdxList[i] + 1;
                                SelectedIdxList.Clear();
                                SelectedIdxList.Add(HandleNo - 1);
                                break;
                            }
                        }
                    }

                    if (valIdx == -1)
                        HandleNo = -1;
                }

                // A HandleNo of -1 gives SelIdx -2, whose remainder is non-zero, so the checks
                // below keep the result at -1.
                int SelIdx = HandleNo - 1;
                if (SelIdx >= HalfIndex)
                    SelIdx -= HalfIndex;
                if (SelIdx % 3 != 0)
                {
                    if (_bezierEditIdx >= 0)
                    {
                        SelIdx = HandleNo - 1;
                        if (_bezierEditIdx == 0 || _bezierEditIdx == HalfIndex)
                        {
                            if (SelIdx != _bezierEditIdx + 1)
                                HandleNo = -1;
                        }
                        else if (_bezierEditIdx == PointCount - 1 || _bezierEditIdx == HalfIndex - 1)
                        {
                            if (SelIdx != _bezierEditIdx - 1)
                                HandleNo = -1;
                        }
                        else if (SelIdx != _bezierEditIdx + 1 && SelIdx != _bezierEditIdx - 1)
                            HandleNo = -1;
                    }
                    else
                        HandleNo = -1;
                }
            }
            return HandleNo;
        }

        /// <summary>
        /// Only an anchor at EditIdxList[0] changes anything. It becomes _bezierEditIdx, and the
        /// list is cut to that index plus its control points: one for an edge end, two otherwise.
        /// For example, 3 gives {3, 4, 2} and 0 gives {0, 1}. A control-point selection leaves both
        /// the list and _bezierEditIdx unchanged.
        /// </summary>
        private void ResetBezierEditPoint(List<int> EditIdxList)
        {
            if (EditIdxList.Count > 0)
            {
                int HalfIndex = PointList.Count / 2;
                int SelIdx = EditIdxList[0];
                if (SelIdx >= HalfIndex)
                    SelIdx -= HalfIndex;
                if (SelIdx % 3 == 0)
                {
                    _bezierEditIdx = EditIdxList[0];
                    EditIdxList.RemoveRange(1, EditIdxList.Count - 1);
                    if (_bezierEditIdx == 0 || _bezierEditIdx == HalfIndex)
                        EditIdxList.Add(_bezierEditIdx + 1);
                    else if (_bezierEditIdx == PointCount - 1 || _bezierEditIdx == HalfIndex - 1)
                        EditIdxList.Add(_bezierEditIdx - 1);
                    else
                    {
                        EditIdxList.Add(_bezierEditIdx + 1);
                        EditIdxList.Add(_bezierEditIdx - 1);
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same nearest-segment search and refusal rules as NewLinePoint, but on the
        /// straight control polygon rather than the curve. The hit position within its edge, modulo
        /// 3, tells InsertBezierPoints whether Pt falls before an anchor, just after one, or
        /// between two control points.
        /// </summary>
        private List<clsStitchPoint> NewBezierPoint(PointF Pt, ref int PointIndex)  //取得最近線段，判斷若座標點為中間點則插入編輯點，傳回數值
        {
            PointF TargetPoint = new PointF();
            Single Dist = (Single)999999.0;
            Single TempDist;
            Single dis2;
            int PIdx = 0;

            List<clsStitchPoint> NewPoints = new List<clsStitchPoint>();

            try
            {
                if (Rotation != 0) // 點位置旋轉
                    Pt = GeoMath.Rotate(Pt, Center, -Rotation);

                bool bInsert = true;
                bool bAtEdge = true;
                for (int i = 1; i < PointList.Count; i++)  //判斷坐標點是否靠近任一線段，有的話傳回互質點及距離
                {
                    TempDist = GeoMath.PointToLineDistance(Pt, PointList[i - 1], PointList[i], ref TargetPoint);
                    //判斷垂直點有無超出線範圍
                    if (GeoMath.IsPointInsideLine(TargetPoint, PointList[i - 1], PointList[i]))
                    {
                        if (TempDist < Dist)
                        {
                            PIdx = i;
                            Dist = TempDist;
                            bAtEdge = true;
                        }
                        continue;
                    }

                    dis2 = GeoMath.PointsDistance(Pt, PointList[i - 1]);
                    if (dis2 < Dist)
                    {
                        PIdx = i - 1;
                        Dist = dis2;
                        bAtEdge = false;
                    }
                    dis2 = GeoMath.PointsDistance(Pt, PointList[i]);
                    if (dis2 < Dist)
                    {
                        PIdx = i;
                        Dist = dis2;
                        bAtEdge = false;
                    }
                }
                int HalfIndex = PointList.Count / 2;
                if (bAtEdge)
                {
                    if (PIdx == HalfIndex)
                        bInsert = false;
                }
                else
                {
                    if (PIdx == 0 || PIdx == PointList.Count - 1)
                        bInsert = false;
                }
                if (bInsert)
                {
                    int IdxOfControl = PIdx % 3;
                    if (PIdx >= HalfIndex)
                        IdxOfControl = (PIdx - HalfIndex) % 3;

                    PointIndex = PIdx;
                    // Edit selections and the shown anchor are dropped, because the three inserted
                    // points shift every later index.
                    _editIdxList.Clear();
                    NewPoints = InsertBezierPoints(PointIndex, IdxOfControl, Pt);

                    NewSizeData();
                    AreaPath = null;  //重設區域
                    _bezierEditIdx = -1;
                }
            }
            catch
            {
                NewPoints.Clear();
            }

            return NewPoints;
        }

        /// <summary>
        /// Expects three points already inserted on one edge, hence (Count-3)/2, the old half size.
        /// Example: with 8 points, a hit at index 2 added three inner points, so Count is 11 and
        /// HalfIndex 4. Index 2 maps to 9 with IdxOfControl 2, and the midpoint of points 8 and 9
        /// (the partner control points) goes there. A negative index adds nothing.
        /// </summary>
        private List<clsStitchPoint> NewBezierPointInOtherSide(ref int PointIndex)
        {
            List<clsStitchPoint> NewPoints = new List<clsStitchPoint>();

            if (PointIndex < 0)
                return NewPoints;

            try
            {
                int HalfIndex = (PointList.Count - 3) / 2;
                int IdxOfControl;
                if (PointIndex < HalfIndex)
                {
                    PointIndex = HalfIndex + (HalfIndex - PointIndex) + 3;
                    IdxOfControl = (PointIndex - (HalfIndex + 3)) % 3;
                }
                else
                {
                    PointIndex = HalfIndex - (PointIndex - HalfIndex);
                    IdxOfControl = PointIndex % 3;
                }
                PointF startPoint = PointList[PointIndex - 1];
                PointF endPoint = PointList[PointIndex];
                PointF newPoint = new PointF((startPoint.X + endPoint.X) * (Single)0.5, (startPoint.Y + endPoint.Y) * (Single)0.5);
                NewPoints = InsertBezierPoints(PointIndex, IdxOfControl, newPoint);
                NewSizeData();
                AreaPath = null;  //重設區域
            }
            catch
            {
                NewPoints.Clear();
            }
            return NewPoints;
        }

        /// <summary>
        /// Inserts three points so each edge keeps 3n+1 points, with Pt landing on an anchor
        /// position: at Idx in case 0, Idx+2 in case 1 and Idx+1 in case 2. Cases 0 and 1 put both
        /// new control points at the midpoint of Pt and the neighbouring anchor; case 2 duplicates
        /// the two surrounding control points. Each insert at Idx pushes the earlier one right. Any
        /// other IdxOfControl inserts nothing.
        /// </summary>
        private List<clsStitchPoint> InsertBezierPoints(int Idx, int IdxOfControl, PointF Pt)
        {
            List<clsStitchPoint> NewPoints = new List<clsStitchPoint>();

            try
            {
                PointF P1 = new PointF();
                PointF P0 = new PointF();
                clsStitchPoint s;

                switch (IdxOfControl) // 插入編輯點
                {
                    case 0:
                        P1 = new PointF((Pt.X + PointList[Idx].X) / 2, (Pt.Y + PointList[Idx].Y) / 2);
                        P0 = new PointF(P1.X, P1.Y);
                        PointList.Insert(Idx, P0);
                        PointList.Insert(Idx, P1);
                        PointList.Insert(Idx, Pt);
                        s = new clsStitchPoint(P0);
                        NewPoints.Add(s);
                        s = new clsStitchPoint(P1);
                        NewPoints.Add(s);
                        s = new clsStitchPoint(Pt);
                        NewPoints.Add(s);
                        break;
                    case 1:
                        P1 = new PointF((Pt.X + PointList[Idx - 1].X) / 2, (Pt.Y + PointList[Idx - 1].Y) / 2);
                        P0 = new PointF(P1.X, P1.Y);

                        PointList.Insert(Idx, Pt);
                        PointList.Insert(Idx, P0);
                        PointList.Insert(Idx, P1);

                        s = new clsStitchPoint(Pt);
                        NewPoints.Add(s);
                        s = new clsStitchPoint(P0);
                        NewPoints.Add(s);
                        s = new clsStitchPoint(P1);
                        NewPoints.Add(s);
                        break;
                    case 2:
                        P1 = new PointF(PointList[Idx - 1].X, PointList[Idx - 1].Y);
                        P0 = new PointF(PointList[Idx].X, PointList[Idx].Y);
                        PointList.Insert(Idx, P0);
                        PointList.Insert(Idx, Pt);
                        PointList.Insert(Idx, P1);

                        s = new clsStitchPoint(P0);
                        NewPoints.Add(s);
                        s = new clsStitchPoint(Pt);
                        NewPoints.Add(s);
                        s = new clsStitchPoint(P1);
                        NewPoints.Add(s);
                        break;
                }
            }
            catch { }

            return NewPoints;
        }

        /// <summary>
        /// Only anchors can be deleted, and only when there are more than 8 points, so each edge
        /// keeps at least one segment. The anchor goes with its two control points, or for an edge
        /// end with the next two points inward, together with the partner group on the other edge,
        /// all in descending order. Example: 14 points, index 3 gives {11, 10, 9, 4, 3, 2}.
        /// _bezierEditIdx is cleared in every case.
        /// </summary>
        private List<int> DeleteBezierPointList(int PointIndex)
        {
            List<int> DeleteIndex = new List<int>();
            try
            {
                if (PointList.Count > 8 && PointList.Count > PointIndex)
                {
                    int offIdx;
                    int HalfIndex = PointList.Count / 2;

                    int idx = PointIndex;
                    if (idx >= HalfIndex)
                        idx -= HalfIndex;

                    if (idx % 3 == 0)
                    {
                        if (PointIndex < HalfIndex)
                        {
                            offIdx = HalfIndex + (HalfIndex - PointIndex) - 1;
                            if (PointIndex == 0)
                            {
                                for (int i = 0; i <= 2; i++)
                                {
                                    DeleteIndex.Add(offIdx - i);
                                }
                                for (int i = 2; i >= 0; i--)
                                {
                                    DeleteIndex.Add(PointIndex + i);
                                }
                            }
                            else if (PointIndex == HalfIndex - 1)
                            {
                                for (int i = 2; i >= 0; i--)
                                {
                                    DeleteIndex.Add(offIdx + i);
                                }
                                for (int i = 0; i <= 2; i++)
                                {
                                    DeleteIndex.Add(PointIndex - i);
                                }
                            }
                            else
                            {
                                DeleteIndex.Add(offIdx + 1);
                                DeleteIndex.Add(offIdx);
                                DeleteIndex.Add(offIdx - 1);
                                DeleteIndex.Add(PointIndex + 1);
                                DeleteIndex.Add(PointIndex);
                                DeleteIndex.Add(PointIndex - 1);
                            }
                        }
                        else
                        {
                            offIdx = HalfIndex - (PointIndex - HalfIndex) - 1;
                            if (PointIndex == HalfIndex)
                            {
                                for (int i = 2; i >= 0; i--)
                                {
                                    DeleteIndex.Add(PointIndex + i);
                                }
                                for (int i = 0; i <= 2; i++)
                                {
                                    DeleteIndex.Add(offIdx - i);
                                }
                            }
                            else if (PointIndex == PointCount - 1)
                            {
                                for (int i = 0; i <= 2; i++)
                                {
                                    DeleteIndex.Add(PointIndex - i);
                                }
                                for (int i = 2; i >= 0; i--)
                                {
                                    DeleteIndex.Add(offIdx + i);
                                }
                            }
                            else
                            {
                                DeleteIndex.Add(PointIndex + 1);
                                DeleteIndex.Add(PointIndex);
                                DeleteIndex.Add(PointIndex - 1);
                                DeleteIndex.Add(offIdx + 1);
                                DeleteIndex.Add(offIdx);
                                DeleteIndex.Add(offIdx - 1);
                            }
                        }
                    }
                }
                _bezierEditIdx = -1;
            }
            catch
            {
                DeleteIndex.Clear();
            }
            return DeleteIndex;
        }
        #endregion
    }
}
