/*
 * Models an editable embroidery block shaped as a polyline, in one of three types held in
 * _blockType. A needle block is a closed, filled outline. A fill-line or long-stitch block is an
 * open line. A needle block keeps a start and an end direction marker, each stored as an edge
 * index plus a fraction t along that edge. After every geometry change (resize, vertex edit,
 * insert, delete) the marker points are recomputed from that index and fraction. Line blocks draw
 * an arrow on their last segment and treat markers as plain vertex indices. Stitch generation is
 * handed to clsPatternBlockData, and WriteFPDFile and ReadFPDFile store the same fields in the
 * same binary order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using CommonLib;

namespace WorkSystem
{
    public class shapePolylineBlock : shapePolyline
    {
        /// <summary>
        /// Chooses between needle, fill-line and long-stitch behaviour in Initialize, Draw,
        /// geometry updates and file I/O; the initializer only applies until a constructor
        /// overwrites it.
        /// </summary>
        private byte _blockType = GlobalVar.BlockTypefillLine;//块的模式(填补线、粗拉段、方向线)
        /// <summary>
        /// Cached position of the start marker; it is derived from _dirStartIdx and _dirStart_t, so
        /// it has to be recomputed whenever the vertices change.
        /// </summary>
        private PointF _dirStartPt = PointF.Empty;
        private PointF _dirEndPt = PointF.Empty;
        /// <summary>
        /// Index of the vertex that begins the marker's edge; −1 means no marker, and the edge
        /// after the last vertex wraps to vertex 0.
        /// </summary>
        private int _dirStartIdx = -1;
        private int _dirEndIdx = -1;
        /// <summary>
        /// Fraction of the edge length from vertex _dirStartIdx toward the next vertex; 0 means the
        /// marker sits exactly on the vertex, 0.5 means mid-edge.
        /// </summary>
        private float _dirStart_t = 0.5f;
        private float _dirEnd_t = 0.5f;

        /// <summary>
        /// Passed to clsPatternBlockData in GetStitchPath and saved only in the needle-block
        /// record.
        /// </summary>
        public bool bLongStitch = false;//true:粗拉段块显示长段电脑绣，false:只显示粗拉段轮廓
        /// <summary>
        /// Also passed to stitch generation and saved only in the needle-block record.
        /// </summary>
        public bool bStitchOutline = false;//true：嵌接袖块显示长段轮廓，false:嵌接袖块根据粗拉段断开高度计算电脑绣轮廓



        /// <summary>
        /// _blockType is assigned before Initialize because Initialize branches on it to pick fill,
        /// closing and stitch defaults.
        /// </summary>
        public shapePolylineBlock(byte blockType) : base()
        {
            _blockType = blockType;
            Initialize();
        }

        /// <summary>
        /// Copies each point into a new PointF, so the caller's list is not shared. Example for a
        /// needle block with 6 points: the start marker lands mid-edge between points 0 and 1, and
        /// _dirEndIdx = (int)(6 × 0.5) = 3, so the end marker lands between points 3 and 4.
        /// </summary>
        public shapePolylineBlock(List<PointF> PointList, byte blockType)
            : base()
        {
            _blockType = blockType;
            Initialize();

            for (int i = 0; i < PointList.Count; i++)
            {
                this.PointList.Add(new PointF(PointList[i].X, PointList[i].Y));
            }

            // Markers are only placed when there are more than two points. With 3 points the end
            // index is (int)1.5 = 1, so index + 1 is still a valid point.
            if (blockType == GlobalVar.BlockTypeNeedle && this.PointCount > 2)
            {
                _dirStartIdx = 0;
                _dirEndIdx = (int)(PointList.Count * 0.5f);

                _dirStart_t = 0.5f;
                _dirEnd_t = 0.5f;

                _dirStartPt = new PointF((this.PointList[0].X + this.PointList[1].X) * 0.5f, (this.PointList[0].Y + this.PointList[1].Y) * 0.5f);
                _dirEndPt = new PointF((this.PointList[_dirEndIdx].X + this.PointList[_dirEndIdx + 1].X) * 0.5f, (this.PointList[_dirEndIdx].Y + this.PointList[_dirEndIdx + 1].Y) * 0.5f);
            }

            // The bounding rectangle is taken from the copied points, so it matches the geometry
            // that was just loaded.
            SizeRectangle = GetSizeRectangle(PointList);
        }

        public override bool Selected
        {
            get { return _selected; }
            // Only needle blocks get a highlight fill when selected; deselecting clears it to
            // Color.Empty. Selecting any block type also snapshots the current size rectangle and
            // rotation as the preset and switches to edit mode 1.
            set
            {
                _selected = value;
                if (_blockType == GlobalVar.BlockTypeNeedle)
                {
                    if (_selected)
                    {
                        _fillColor = Color.LightSkyBlue;
                    }
                    else
                    {
                        _fillColor = Color.Empty;
                    }
                }

                if (_selected)
                {
                    this.PresetRectangle = this.SizeRectangle;
                    this._presetRotation = this.Rotation;

                    this.EditMode = 1;
                }
            }
        }

        /// <summary>
        /// Needle blocks become closed, filled shapes with default fill-stitch parameters in
        /// BSPara. Line blocks stay open, and long-stitch lines additionally get dash style 3 with
        /// WorkArea.DashPattern2. LSPara defaults are set for every type, because a needle block
        /// also saves LSPara.LineStitchLength.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            //线条样式:0-方正线,1-圆角线,2-虚线,3-拉分割线
            LineStyle = 0;
            // Rotation is turned off for every block type.
            CanRotate = false;

            PenWidth = 1;
            if (_blockType == GlobalVar.BlockTypeNeedle)//电脑绣块
            {
                this.Filled = true;
                this.PenColor = Color.Black;
                this.ClosePath = true;
                this.CanClosePath = true;

                //绣法样式
                this.BSPara.BrandName = "Embroidery Thread";
                this.BSPara.ColorName = "Black";    //颜色代号
                this.BSPara.ColorNo = "PF901";
                this.BSPara.BlockColor = Color.Black;    //绣块颜色

                this.BSPara.StitchGauge = 1.0f;     //针距
                this.BSPara.StitchLength = 10;      //针迹长度宽度
                this.BSPara.StitchFrequency = 0;    //填充密度串间距时，填充密度等级:(0-5)。
                this.BSPara.StitchAngle = 0;      //填充角度
                this.BSPara.blnUnderlay = false;  //底绣类型,false不决定密度
                this.BSPara.UnderlayType = ZH_StitchGlobal.FillStitchUnderlayType.单层;
                this.BSPara.BlockStitchType = ZH_StitchGlobal.BlockStitchOptionType.内向直平绣;

                this.BSPara.StitchDetailType = ZH_StitchGlobal.BlockStitchDetailType.顺序竖针;
            }
            else
            {
                if (_blockType == GlobalVar.BlockTypeLongStitch)
                {
                    LineStyle = 3;
                    myDashPattern = WorkArea.DashPattern2;
                }
                this.PenColor = Color.Black;
                this.ClosePath = false;
                this.CanClosePath = false;
            }

            //绣法样式
            this.LSPara.BrandName = "Embroidery Thread";
            this.LSPara.ColorName = "Black";    //颜色代号
            this.LSPara.ColorNo = "PF901";
            this.LSPara.LineColor = Color.Black;    //绣线颜色
            this.LSPara.LineStitchLength = 2.0f;     //电脑绣长度
            this.LSPara.LineStitchType = ZH_StitchGlobal.LineStitchOptionType.直平绣;
        }

        /// <summary>
        /// The new block runs Initialize with the same type, and CopyProperty then overwrites the
        /// shared properties. The markers are set afterwards through SetDirectionStartEnd with
        /// scale 1, because its snapping reads the clone's own PointList. A marker within 1 unit of
        /// a vertex is therefore snapped onto that vertex with t = 0.
        /// </summary>
        public override GraphicShape Clone()
        {
            shapePolylineBlock objPolylineBlock = new shapePolylineBlock(_blockType);
            objPolylineBlock.CopyProperty(this);         //图形的公共可复制属性在此被复制

            objPolylineBlock.SetDirectionStartEnd(true, _dirStartPt, _dirStartIdx, _dirStart_t, 1);
            objPolylineBlock.SetDirectionStartEnd(false, _dirEndPt, _dirEndIdx, _dirEnd_t, 1);

            // These two flags are copied by hand here.
            objPolylineBlock.bStitchOutline = this.bStitchOutline;
            objPolylineBlock.bLongStitch = this.bLongStitch;
            return objPolylineBlock;
        }

        /// <summary>
        /// Draws the base polyline first and the block overlays on top of it. Any exception is
        /// swallowed so that one faulty shape cannot interrupt the repaint.
        /// </summary>
        public override void Draw(Graphics g, float ZoomFactor, PointF Pan)
        {
            try
            {
                if (!Visible) return;

                base.Draw(g, ZoomFactor, Pan);

                //绘制方向标记 start,end
                if (_blockType == GlobalVar.BlockTypeNeedle)    //电脑绣块
                {
                    // Marker positions are in model units and are converted to screen pixels with
                    // ZoomFactor and Pan. The label is shifted 4 px up and left so it sits roughly
                    // centred on the marker.
                    Font objFont = new Font("Arial", 9, FontStyle.Bold);
                    SolidBrush sbShapename = new SolidBrush(Color.Blue);

                    int intPX = (int)(_dirStartPt.X * ZoomFactor + Pan.X);
                    int intPY = (int)(_dirStartPt.Y * ZoomFactor + Pan.Y);
                    g.DrawString("S", objFont, sbShapename, intPX - 4, intPY - 4);

                    intPX = (int)(_dirEndPt.X * ZoomFactor + Pan.X);
                    intPY = (int)(_dirEndPt.Y * ZoomFactor + Pan.Y);
                    sbShapename.Color = Color.Purple;
                    g.DrawString("E", objFont, sbShapename, intPX - 4, intPY - 4);
                    
                }
                else//会段和袖口 以最后两点的方向画个箭头
                {
                    // Line blocks show their direction as a dotted arrowhead at the last vertex,
                    // pointing along the final segment. With fewer than two points the index
                    // lookups throw and nothing is drawn.
                    g.SmoothingMode = SmoothingMode.AntiAlias;
                    Pen pen = new Pen(this.PenColor, this.PenWidth);                
                    pen.DashStyle = DashStyle.Dot;

                    PointF startPt = this.PointList[this.PointList.Count - 2];
                    PointF endPt = this.PointList[this.PointList.Count - 1];

                    // The segment end points are converted to screen coordinates before the
                    // arrowhead is computed, so the arrow keeps a fixed pixel size at every zoom
                    // level.
                    startPt.X = startPt.X * ZoomFactor + Pan.X;
                    startPt.Y = startPt.Y * ZoomFactor + Pan.Y;
                    endPt.X = endPt.X * ZoomFactor + Pan.X;
                    endPt.Y = endPt.Y * ZoomFactor + Pan.Y;

                    //获得箭头的3个端点
                    PointF pt1 = new PointF();
                    PointF pt2 = new PointF();
                    GeoMath.GetArrow2Points(startPt, endPt, 40, 12, ref pt1, ref pt2);

                    // While drawing, the line block's markers are moved back onto their stored
                    // vertices; indices of −1 leave them unchanged.
                    this.TranslateToBirthPoint();

                    //画箭头
                    g.DrawLine(pen, endPt, pt1);
                    g.DrawLine(pen, endPt, pt2);                    
                }
            }
            catch { }
        }

        
        /// <summary>
        /// A needle block keeps its outline and only swaps the start and end markers (point, index
        /// and fraction), which reverses the stitching direction. Line blocks reverse their vertex
        /// order through the base class. Any other type is left as is, yet the method still returns
        /// true.
        /// </summary>
        public override bool ReversePointList()
        {
            if (_blockType == GlobalVar.BlockTypeNeedle)
            {
                PointF tempPt = _dirStartPt;
                _dirStartPt = _dirEndPt;
                _dirEndPt = tempPt;

                int tempIdx = _dirStartIdx;
                _dirStartIdx = _dirEndIdx;
                _dirEndIdx = tempIdx;

                float temp_t = _dirStart_t;
                _dirStart_t = _dirEnd_t;
                _dirEnd_t = temp_t;
            }
            else if (_blockType == GlobalVar.BlockTypefillLine || _blockType == GlobalVar.BlockTypeLongStitch)
                base.ReversePointList();
            return true;
        }

        /// <summary>
        /// Runs after the base class has rescaled or moved the vertices. Each needle marker is
        /// placed again along its edge. For example, with t = 0.5 on an edge from (0,0) to (10,0),
        /// PointOnLine is asked for the point 5 units from the first vertex. Line-block markers
        /// simply follow their vertex. An invalid index throws, the exception is swallowed, and the
        /// old marker point stays.
        /// </summary>
        public override void NewSizeData()
        {
            try
            {
                base.NewSizeData();

                if (_blockType == GlobalVar.BlockTypeNeedle)
                {
                    PointF pt1 = PointF.Empty;
                    PointF pt2 = PointF.Empty;
                    pt1 = this.PointList[_dirStartIdx];
                    // In a closed outline the last vertex's edge runs back to vertex 0.
                    if (_dirStartIdx == PointCount - 1)     //封闭形状的最后一个点
                        pt2 = this.PointList[0];
                    else
                        pt2 = this.PointList[_dirStartIdx + 1];
                    float distance = GeoMath.PointsDistance(pt1, pt2);
                    _dirStartPt = GeoMath.PointOnLine(pt1, pt2, distance * _dirStart_t);

                    pt1 = this.PointList[_dirEndIdx];
                    if (_dirEndIdx == PointCount - 1)     //封闭形状的最后一个点
                        pt2 = this.PointList[0];
                    else
                        pt2 = this.PointList[_dirEndIdx + 1];
                    distance = GeoMath.PointsDistance(pt1, pt2);
                    _dirEndPt = GeoMath.PointOnLine(pt1, pt2, distance * _dirEnd_t);
                }
                else
                {
                    // Line blocks store markers on vertices only, so copying the vertex is enough;
                    // −1 means no marker.
                    if (_dirStartIdx >= 0)
                        _dirStartPt = this.PointList[_dirStartIdx];
                    if (_dirEndIdx >= 0)
                        _dirEndPt = this.PointList[_dirEndIdx];
                }
            }
            catch { }
        }

        /// <summary>
        /// Puts the start and end markers of a line or long-stitch block back on the vertices they
        /// belong to (their stored indices); −1 means no marker.
        /// </summary>
        private void TranslateToBirthPoint()
        {
            // Checks both bounds so that a stale index left after points were removed is ignored.
            if (_dirStartIdx >= 0 && _dirStartIdx < this.PointList.Count)
                _dirStartPt = this.PointList[_dirStartIdx];
            if (_dirEndIdx >= 0 && _dirEndIdx < this.PointList.Count)
                _dirEndPt = this.PointList[_dirEndIdx];
        }

        /// <summary>
        /// Runs after the base class has moved an edited vertex. Only the first entry of
        /// _editIdxList is used. A needle marker is refreshed when the edited vertex is its own
        /// edge start, an immediate neighbour, or the wrap-around partner (difference of PointCount
        /// − 1, i.e. first versus last vertex). Example with 6 points: editing vertex 0 while the
        /// end marker is on edge 5 gives a difference of 5, so the marker is recomputed.
        /// </summary>
        public override void NewEditPoint()
        {
            base.NewEditPoint();
            try
            {
                if (_editIdxList.Count > 0 && _blockType == GlobalVar.BlockTypeNeedle)     //编辑的是第一个点(目前不支持多选)
                {
                    PointF pt1 = PointF.Empty;
                    PointF pt2 = PointF.Empty;
                    int idx = _editIdxList[0];
                    float distance;

                    int temp = Math.Abs(idx - _dirStartIdx);
                    if (temp <= 1 || temp == PointCount - 1)
                    {
                        // A marker with t = 0 sits on its vertex and follows it only when that
                        // exact vertex was moved. A marker with t = 0 whose neighbour moved is
                        // left unchanged, because neither branch applies.
                        if (temp == 0 && _dirStart_t == 0)     //是第一个点
                            _dirStartPt = this.PointList[idx];
                        else if (_dirStart_t > 0)
                        {
                            pt1 = this.PointList[_dirStartIdx];
                            if (_dirStartIdx == PointCount - 1)     //封闭形状的最后一个点
                                pt2 = this.PointList[0];
                            else
                                pt2 = this.PointList[_dirStartIdx + 1];
                            distance = GeoMath.PointsDistance(pt1, pt2);
                            _dirStartPt = GeoMath.PointOnLine(pt1, pt2, distance * _dirStart_t);
                        }
                    }

                    temp = Math.Abs(idx - _dirEndIdx);
                    if (temp <= 1 || temp == PointCount - 1)
                    {
                        if (temp == 0 && _dirEnd_t == 0)     //是第一个点
                            _dirEndPt = this.PointList[idx];
                        else if (_dirEnd_t > 0)
                        {
                            pt1 = this.PointList[_dirEndIdx];
                            if (_dirEndIdx == PointCount - 1)     //封闭形状的最后一个点
                                pt2 = this.PointList[0];
                            else
                                pt2 = this.PointList[_dirEndIdx + 1];
                            distance = GeoMath.PointsDistance(pt1, pt2);
                            _dirEndPt = GeoMath.PointOnLine(pt1, pt2, distance * _dirEnd_t);
                        }
                    }
                }
            }
            catch { }
        }

        //对图形进行插点操作，并返回插入的电脑绣点
        public override List<clsStitchPoint> NewPoint(PointF Pt, ref int PointIndex)
        {
            List<clsStitchPoint> clsStitchList = base.NewPoint(Pt, ref PointIndex);

            try
            {
                PointF _startPt = PointF.Empty;
                PointF _endPt = PointF.Empty;
                float dist = 0f;

                // The marker also shifts when the insert position equals its index, because the
                // new vertex then takes that slot in front of it.
                if (PointIndex <= _dirStartIdx)       //如果插值点小于_dirStartIdx点
                {
                    _dirStartIdx++;
                    if (_dirStart_t > 0)
                    {
                        _startPt = this.PointList[_dirStartIdx];
                        if (_dirStartIdx == PointCount - 1)     //封闭形状的最后一个点
                            _endPt = this.PointList[0];
                        else
                            _endPt = this.PointList[_dirStartIdx + 1];
                        dist = GeoMath.PointsDistance(_startPt, _endPt);
                        _dirStartPt = GeoMath.PointOnLine(_startPt, _endPt, dist * _dirStart_t);
                    }
                    else
                        _dirStartPt = this.PointList[_dirStartIdx];
                }

                if (PointIndex <= _dirEndIdx)            //如果插值点小于_dirEndIdx点
                {
                    _dirEndIdx++;
                    if (_dirEnd_t > 0)
                    {
                        _startPt = this.PointList[_dirEndIdx];
                        if (_dirEndIdx == PointCount - 1)     //封闭形状的最后一个点
                            _endPt = this.PointList[0];
                        else
                            _endPt = this.PointList[_dirEndIdx + 1];
                        dist = GeoMath.PointsDistance(_startPt, _endPt);
                        _dirEndPt = GeoMath.PointOnLine(_startPt, _endPt, dist * _dirEnd_t);
                    }
                    else
                        _dirEndPt = this.PointList[_dirEndIdx];
                }
            }
            catch { }

            return clsStitchList;
        }

        /// <summary>
        /// Markers are adjusted only when the base class reports a removal, meaning it returned
        /// stitch points. Indices at or after the deleted position move down by one. An index that
        /// drops below 0 wraps to the last vertex. Example: deleting vertex 0 while the marker is
        /// on 0 moves the marker to PointCount − 1 of the shortened list.
        /// </summary>
        public override List<clsStitchPoint> DeletePoint(ref int PointIndex)
        {
            List<clsStitchPoint> clsStitchList = base.DeletePoint(ref PointIndex);

            if (clsStitchList.Count > 0)
            {
                try
                {
                    PointF _startPt = PointF.Empty;
                    PointF _endPt = PointF.Empty;
                    float dist = 0f;

                    if (_dirStartIdx >= PointIndex)
                    {
                        _dirStartIdx--;
                        if (_dirStartIdx < 0)
                            _dirStartIdx = PointCount - 1;

                        // Only needle markers get their point recomputed here. A line-block marker
                        // keeps its index and takes the vertex position the next time
                        // TranslateToBirthPoint or NewSizeData runs.
                        if (_blockType == GlobalVar.BlockTypeNeedle)  //点是在点只是线上删除的
                        {
                            if (_dirStart_t > 0)
                            {
                                _startPt = this.PointList[_dirStartIdx];
                                if (_dirStartIdx == PointCount - 1)     //封闭形状的最后一个点
                                    _endPt = this.PointList[0];
                                else
                                    _endPt = this.PointList[_dirStartIdx + 1];
                                dist = GeoMath.PointsDistance(_startPt, _endPt);
                                _dirStartPt = GeoMath.PointOnLine(_startPt, _endPt, dist * _dirStart_t);
                            }
                            else
                                _dirStartPt = this.PointList[_dirStartIdx];
                        }
                    }

                    if (_dirEndIdx >= PointIndex)
                    {
                        _dirEndIdx--;
                        if (_dirEndIdx < 0)
                            _dirEndIdx = PointCount - 1;

                        if (_blockType == GlobalVar.BlockTypeNeedle)  //点是在点只是线上删除的
                        {
                            if (_dirEnd_t > 0)
                            {
                                _startPt = this.PointList[_dirEndIdx];
                                if (_dirEndIdx == PointCount - 1)     //封闭形状的最后一个点
                                    _endPt = this.PointList[0];
                                else
                                    _endPt = this.PointList[_dirEndIdx + 1];
                                dist = GeoMath.PointsDistance(_startPt, _endPt);
                                _dirEndPt = GeoMath.PointOnLine(_startPt, _endPt, dist * _dirEnd_t);
                            }
                            else
                                _dirEndPt = this.PointList[_dirEndIdx];
                        }
                    }
                }
                catch { }
            }
            return clsStitchList;
        }

        /// <summary>
        /// Builds the stitches from the vertices, both marker indices and fractions, the two
        /// display flags and both parameter sets. UnitRealScale is passed through. If anything
        /// throws, an empty list is returned instead of partial stitches.
        /// </summary>
        public override List<clsStitchPoint> GetStitchPath(float UnitRealScale, PointF prePt)
        {
            List<clsStitchPoint> blockStitchPoints = new List<clsStitchPoint>();
            try
            {
                clsPatternBlockData objPatternBlockData = new clsPatternBlockData(_blockType, this.PointList, _dirStartIdx, _dirEndIdx, _dirStart_t, _dirEnd_t,
                    this.bLongStitch, this.bStitchOutline, this.BSPara, this.LSPara);

                blockStitchPoints = objPatternBlockData.GetStitchPath(UnitRealScale);
            }
            catch
            {
                blockStitchPoints.Clear();
            }
            return blockStitchPoints;
        }

        public override int GetBlockType()
        {
            return _blockType;
        }

        /// <summary>
        /// Hands back the raw marker state, so callers can read it and later restore it through
        /// SetDirectionStartEnd.
        /// </summary>
        public void GetDirectionStartEnd(out PointF StartPt, out PointF EndPt, out int StartIdx, out int EndIdx,
            out float Start_t, out float End_t)
        {
            StartPt = _dirStartPt;
            EndPt = _dirEndPt;
            StartIdx = _dirStartIdx;
            EndIdx = _dirEndIdx;
            Start_t = _dirStart_t;
            End_t = _dirEnd_t;
        }

        /// <summary>
        /// Stores the given marker and then snaps it. If Pt lies less than 1 unit from vertex Idx
        /// (distance × UnitScale), t becomes 0 and the point moves onto that vertex. Otherwise, if
        /// it lies that close to the next vertex (wrapping from the last vertex to 0), the marker
        /// moves to that vertex's index with t = 0. Example: with UnitScale 10, a distance of 0.08
        /// gives 0.8 &lt; 1, so the marker snaps. An out-of-range Idx such as −1 is stored without
        /// snapping.
        /// </summary>
        public void SetDirectionStartEnd(bool bStart, PointF Pt, int Idx, float t, float UnitScale)
        {
            if (bStart)
            {
                _dirStartPt = Pt;
                _dirStartIdx = Idx;
                _dirStart_t = t;
                if (Idx >= 0 && Idx < this.PointList.Count)
                {
                    if ((GeoMath.PointsDistance(Pt, this.PointList[Idx]) * UnitScale) < 1.0f)
                    {
                        _dirStart_t = 0.0f;
                        _dirStartPt = this.PointList[Idx];
                    }
                    else
                    {
                        int nextIdx = -1;
                        if (Idx + 1 < this.PointList.Count) nextIdx = Idx + 1;
                        else if (Idx == this.PointList.Count - 1) nextIdx = 0;

                        if (nextIdx >= 0 && GeoMath.PointsDistance(Pt, this.PointList[nextIdx]) * UnitScale < 1.0f)
                        {
                            _dirStartIdx = nextIdx;
                            _dirStart_t = 0.0f;
                            _dirStartPt = this.PointList[nextIdx];
                        }
                    }
                }
            }
            else
            {
                _dirEndPt = Pt;
                _dirEndIdx = Idx;
                _dirEnd_t = t;
                if (Idx >= 0 && Idx < this.PointList.Count)
                {
                    if ((GeoMath.PointsDistance(Pt, this.PointList[Idx]) * UnitScale) < 1.0f)
                    {
                        _dirEnd_t = 0.0f;
                        _dirEndPt = this.PointList[Idx];
                    }
                    else
                    {
                        int nextIdx = -1;
                        if (Idx + 1 < this.PointList.Count) nextIdx = Idx + 1;
                        else if (Idx == this.PointList.Count - 1) nextIdx = 0;

                        if (nextIdx >= 0 && GeoMath.PointsDistance(Pt, this.PointList[nextIdx]) * UnitScale < 1.0f)
                        {
                            _dirEndIdx = nextIdx;
                            _dirEnd_t = 0.0f;
                            _dirEndPt = this.PointList[nextIdx];
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Record layout: block type byte, point count, then each point as a pair of floats divided
        /// by the scale with Y negated, then the rotation and the type-specific stitch fields.
        /// ReadFPDFile must read the same fields in the same order. Any exception is rethrown to
        /// the caller.
        /// </summary>
        internal void WriteFPDFile(BinaryWriter writer, float RealScaleX, float RealScaleY)
        {
            try
            {
                writer.Write(_blockType);

                writer.Write(this.PointList.Count);

                float ptX, ptY;
                for (int i = 0; i < this.PointList.Count; i++)
                {
                    // Dividing by the scale and negating Y converts the points into file
                    // coordinates; ReadFPDFile multiplies and negates again to restore them.
                    ptX = this.PointList[i].X / RealScaleX;
                    ptY = -this.PointList[i].Y / RealScaleY;

                    writer.Write(ptX); writer.Write(ptY);
                }

                writer.Write(this.Rotation);

                switch (_blockType)
                {
                    case GlobalVar.BlockTypefillLine:
                    case GlobalVar.BlockTypeLongStitch:
                        //LINE模式信息：绣线颜色,LINE模式,绣线长度，绣线宽度
                        writer.Write((byte)LSPara.LineStitchType);
                        writer.Write(LSPara.BrandName);
                        writer.Write(LSPara.ColorName);
                        writer.Write(LSPara.ColorNo);
                        // Only R, G and B are saved; the reader rebuilds the colour with alpha
                        // 255.
                        writer.Write(LSPara.LineColor.R);
                        writer.Write(LSPara.LineColor.G);
                        writer.Write(LSPara.LineColor.B);
                        writer.Write((float)this.LSPara.LineStitchLength);            //绣法长度
                        writer.Write((byte)this.LSPara.LineStitchTimes);
                        writer.Write((float)this.LSPara.LineZigWidth);            //绣法宽度
                        writer.Write((float)this.LSPara.LineZigDensity);            //Z绣密度
                        break;

                    case GlobalVar.BlockTypeNeedle:
                        writer.Write((byte)BSPara.BlockStitchType);       //针迹类型
                        writer.Write((byte)BSPara.StitchDetailType);
                        writer.Write(this.BSPara.BrandName);        //绣线品牌
                        writer.Write(this.BSPara.ColorName);        //颜色名称
                        writer.Write(this.BSPara.ColorNo);          //颜色号
                        writer.Write(this.BSPara.BlockColor.R);   //块颜色
                        writer.Write(this.BSPara.BlockColor.G);
                        writer.Write(this.BSPara.BlockColor.B);
                        writer.Write((float)this.BSPara.StitchLength);            //电脑绣长度
                        writer.Write((float)this.BSPara.StitchGauge);         //电脑绣针距
                        writer.Write((float)this.BSPara.StitchAngle);         //电脑绣角度
                        writer.Write(this.BSPara.blnUnderlay);    //底绣类型
                        writer.Write((byte)this.BSPara.UnderlayType);       //底绣类型
                        writer.Write((byte)this.BSPara.UnderlayDense);      //底绣密度

                        // Marker points go through the same scale and Y-flip as the vertices. The
                        // index and t are saved next to each point, so the marker can be
                        // recomputed after the geometry changes.
                        ptX = _dirStartPt.X / RealScaleX;
                        ptY = -_dirStartPt.Y / RealScaleY;
                        writer.Write(ptX); writer.Write(ptY);         //起始点坐标
                        writer.Write((int)(_dirStartIdx));              //起始点在pointlist中的位置
                        writer.Write((float)_dirStart_t);               //起始点与后面一个点的位置比例

                        ptX = _dirEndPt.X / RealScaleX;
                        ptY = -_dirEndPt.Y / RealScaleY;
                        writer.Write(ptX); writer.Write(ptY);         //结束点坐标
                        writer.Write((int)(_dirEndIdx));                //结束点在pointlist中的位置
                        writer.Write((float)_dirEnd_t);                 //结束点与后面一个点的位置比例
                        writer.Write(bLongStitch);
                        writer.Write(bStitchOutline);
                        // Needle records end with one LSPara value, so LSPara must be initialized
                        // for needle blocks too.
                        writer.Write((float)this.LSPara.LineStitchLength);              //电脑绣bsw的起点间隔
                        break;

                    default:
                        //无数据
                        break;
                }
            }
            catch { throw; }

        }

        /// <summary>
        /// Starts at the point count: the type byte that WriteFPDFile writes first has to be
        /// consumed before this call, and this instance's _blockType selects the branch. Returns
        /// true only after a full fill-line, long-stitch or needle record has been read. An unknown
        /// type or any read error returns false, and the already-cleared PointList may then be only
        /// partly filled.
        /// </summary>
        internal bool ReadFPDFile(BinaryReader reader, float RealScaleX, float RealScaleY, string readFileVersion)
        {
            try
            {
                int intCnt = 0;
                float ptX, ptY;
                this.PointList.Clear();
                intCnt = reader.ReadInt32();

                // The size rectangle is recomputed only when points were read. With a count of 0
                // the list stays empty and the old rectangle is kept.
                if (intCnt > 0)
                {
                    for (int i = 0; i < intCnt; i++)
                    {
                        ptX = reader.ReadSingle() * RealScaleX;
                        ptY = -reader.ReadSingle() * RealScaleY;
                        PointF pt = new PointF(ptX, ptY);
                        this.PointList.Add(pt);
                    }
                    this.SizeRectangle = GetSizeRectangle(this.PointList);
                }
                
                // Rotation is read as a 32-bit integer, matching the value written after the
                // points.
                this.Rotation = reader.ReadInt32();

                //绣线块 绣法参数

                byte rNum, gNum, bNum;
                switch (_blockType)
                {
                    case GlobalVar.BlockTypefillLine:
                    case GlobalVar.BlockTypeLongStitch:
                        LSPara.LineStitchType = (ZH_StitchGlobal.LineStitchOptionType)reader.ReadByte();
                        LSPara.BrandName = reader.ReadString();
                        LSPara.ColorName = reader.ReadString();
                        LSPara.ColorNo = reader.ReadString();
                        rNum = reader.ReadByte();
                        gNum = reader.ReadByte();
                        bNum = reader.ReadByte();
                        // The alpha channel is not stored, so colours always load fully opaque.
                        LSPara.LineColor = Color.FromArgb(255, rNum, gNum, bNum);
                        LSPara.LineStitchLength = reader.ReadSingle();            //绣法长度
                        LSPara.LineStitchTimes = reader.ReadByte();
                        LSPara.LineZigWidth = reader.ReadSingle();            //绣法宽度
                        LSPara.LineZigDensity = reader.ReadSingle();            //Z绣密度
                        return true;

                    case GlobalVar.BlockTypeNeedle:   //电脑绣块
                        BSPara.BlockStitchType = (ZH_StitchGlobal.BlockStitchOptionType)reader.ReadByte();
                        BSPara.StitchDetailType = (ZH_StitchGlobal.BlockStitchDetailType)reader.ReadByte();
                        BSPara.BrandName = reader.ReadString();
                        BSPara.ColorName = reader.ReadString();
                        BSPara.ColorNo = reader.ReadString();
                        rNum = reader.ReadByte();
                        gNum = reader.ReadByte();
                        bNum = reader.ReadByte();
                        BSPara.BlockColor = Color.FromArgb(255, rNum, gNum, bNum);    //绣块颜色

                        BSPara.StitchLength = reader.ReadSingle();     //针迹长度宽度
                        BSPara.StitchGauge = reader.ReadSingle();  //针距
                        BSPara.StitchAngle = reader.ReadSingle();    //填充角度
                        BSPara.blnUnderlay = reader.ReadBoolean();   //底绣类型,false不决定密度
                        BSPara.UnderlayType = (ZH_StitchGlobal.FillStitchUnderlayType)reader.ReadByte();

                        BSPara.UnderlayDense = (ZH_StitchGlobal.FillStitchUnderlayDense)reader.ReadByte();

                        // Marker points are restored with the same scale and Y-flip as the
                        // vertices. The stored index and t are loaded as written and are not
                        // checked against the number of points.
                        ptX = reader.ReadSingle() * RealScaleX;
                        ptY = -reader.ReadSingle() * RealScaleY;
                        _dirStartPt = new PointF(ptX, ptY);
                        _dirStartIdx = reader.ReadInt32();
                        _dirStart_t = reader.ReadSingle();
                        ptX = reader.ReadSingle() * RealScaleX;
                        ptY = -reader.ReadSingle() * RealScaleY;
                        _dirEndPt = new PointF(ptX, ptY);
                        _dirEndIdx = reader.ReadInt32();
                        _dirEnd_t = reader.ReadSingle();
                        bLongStitch = reader.ReadBoolean();
                        bStitchOutline = reader.ReadBoolean();

                        // Reads the trailing LSPara value that WriteFPDFile appends to needle
                        // records, which keeps the stream aligned for whatever follows.
                        LSPara.LineStitchLength = reader.ReadSingle();

                        return true;

                    default:
                        //无数据
                        break;
                }
            }
            catch { }
            // Reached for an unknown block type or after an exception, which the catch above
            // swallows.
            return false;
        }
    }
}
