/*
 * Models an editable cubic Bezier path that is either a closed, filled stitch block (type 0) or an
 * open line stitch (type 3), and for blocks carries a start and an end direction marker. Each
 * marker is held three ways: a point, the index of the first anchor of a four-point segment in
 * PointList, and a parameter t on that segment, where t 0 means the marker sits on the anchor.
 * NewPoint, DeletePoint, NewEditPoint and NewSizeData first let the base shape change PointList,
 * then re-index or recompute the markers so they stay on the curve. GetStitchPath hands points,
 * markers and stitch parameters to clsPatternBlockData. WriteFPDFile and ReadFPDFile store the
 * same data in a fixed binary order that must match field by field.
 */
using CommonLib;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace WorkSystem
{
    public class shapeBezierBlock : shapeBezier
    {
        #region Instance Variables
        /// <summary>
        /// Shape kind set at construction: 0 is a closed block and 3 a line stitch, the two values
        /// the branches below test. Other values get the stitch defaults in Initialize but no
        /// type-specific data when saved, and ReadFPDFile returns false for them.
        /// </summary>
        private byte _blockType;
        /// <summary>
        /// Start marker position in model coordinates, kept in step with _dirStartIdx and
        /// _dirStart_t by the edit handlers below.
        /// </summary>
        private PointF _dirStartPt = PointF.Empty;
        private PointF _dirEndPt = PointF.Empty;
        /// <summary>
        /// Index of the first anchor of the marker's segment, so the segment spans this index to
        /// index + 3. It is -1 until set, and for a block the constructor puts it at 0.
        /// </summary>
        private int _dirStartIdx = -1;
        private int _dirEndIdx = -1;
        /// <summary>
        /// Parameter along the marker's segment. 0 means the marker sits exactly on the anchor at
        /// its index, and the handlers recompute from the curve only when it is above 0.
        /// </summary>
        private float _dirStart_t;
        private float _dirEnd_t;
        /// <summary>
        /// Passed to clsPatternBlockData for stitch generation and saved for the block type only.
        /// Clone copies both flags.
        /// </summary>
        public bool bLongStitch;
        public bool bStitchOutline;
        #endregion

        // Property Region
        //--------------------------------
        #region Property
		public override bool Selected
        {
            get
            {
                return this._selected;
            }
            // Selecting a block shows it with a light sky blue fill, and deselecting clears the
            // fill. For every type, selecting snapshots the current bounds and rotation as the
            // preset and sets EditMode 2, while deselecting sets _bezierEditIdx to -1.
            set
            {
                this._selected = value;
                if (this._blockType == 0)
                {
                    if (this._selected)
                    {
                        this._fillColor = Color.LightSkyBlue;
                        this.Filled = true;
                    }
                    else
                    {
                        this._fillColor = Color.Empty;
                        this.Filled = false;
                    }
                }
                if (this._selected)
                {
                    this.PresetRectangle = this.SizeRectangle;
                    this._presetRotation = this.Rotation;
                    this.EditMode = 2;
                }
                else
                {
                    this._bezierEditIdx = -1;
                }
            }
        }
        #endregion

        // Method Region
        //--------------------------------
        #region Initialization

		///<summary>Initialize this object.</summary>
        public shapeBezierBlock(byte blockType)
            : base()
        {
            this._blockType = blockType;
            this.Initialize();
        }

        /// <summary>
        /// Copies the given control points. For a block it closes the path, puts the start marker
        /// on point 0 and puts the end marker on an anchor about half way round. The block branch
        /// reads index 0, so it needs a non-empty list.
        /// </summary>
        public shapeBezierBlock(List<PointF> CtrlPointList, byte blockType)
        {
            this._blockType = blockType;
            this.Initialize();

            //--------
            for (int i = 0; i < CtrlPointList.Count; i++)
            {
                this.PointList.Add(new PointF(CtrlPointList[i].X, CtrlPointList[i].Y));
            }

            if (blockType == 0)//Block
            {
                //---close ---
                PointF startPt = this.PointList[0];
                PointF endPt = this.PointList[this.PointList.Count - 1];
                // If the path is open, a straight closing segment is appended. It holds two
                // control points placed by a distance of 0.33 of the gap (9.9 for a gap of 30) and
                // a copy of the start point as the new last anchor, which keeps the count at 3k +
                // 1.
                if (!startPt.Equals(endPt))
                {
                    float d = GeoMath.PointsDistance(startPt, endPt) * 0.33f;
                    PointF pt1 = GeoMath.PointOnLine(endPt, startPt, d);
                    PointF pt2 = GeoMath.PointOnLine(startPt, endPt, d);
                    this.PointList.Add(pt1);
                    this.PointList.Add(pt2);
                    this.PointList.Add(new PointF(startPt.X, startPt.Y));
                }

                //---start position---
                this._dirStartIdx = 0;
                this._dirStartPt = this.PointList[0];

                //--end position---
                int n = this.PointList.Count / 3;
                // n is the segment count rounded down, and the end index is the anchor at half
                // that count, always a multiple of 3. For 13 points n is 4 and the index is 6. For
                // 10 points n is 3, 1.5 truncates to 1 and the index is 3. For 4 points n is 1,
                // 0.5 truncates to 0 and the end marker lands on the start anchor.
                this._dirEndIdx = (int)(n * 0.5f) * 3;
                this._dirEndPt = this.PointList[this._dirEndIdx];
            }

            // Bounds are computed after closing so they take in any appended segment.
            this.SizeRectangle = this.GetSizeRectangle(this.PointList);
        }

        /// <summary>
        /// Resets pen and stitch parameters to defaults. It branches on _blockType, so both
        /// constructors set the type before calling it. Blocks get a closed path plus fill-stitch
        /// parameters in BSPara, and every type gets the same line-stitch parameters in LSPara.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            this.LineStyle = 0;
            this.CanRotate = false;
            this.PenWidth = 1;

            //--block data---
            if (this._blockType == 0)
            {
                //Block
                this.PenColor = Color.Black;
                this.ClosePath = true;
                this.CanClosePath = true;

                this.BSPara.BrandName = "Embroidery Thread";
                this.BSPara.ColorName = "Black";
                this.BSPara.ColorNo = "PF901";
                this.BSPara.BlockColor = Color.Black;
                this.BSPara.StitchGauge = 1.0;
                this.BSPara.StitchLength = 10.0;
                this.BSPara.StitchFrequency = 0;
                this.BSPara.StitchAngle = 0.0;
                this.BSPara.blnUnderlay = false;
                this.BSPara.UnderlayType = ZH_StitchGlobal.FillStitchUnderlayType.CenterRunUnderlay;
                this.BSPara.BlockStitchType = ZH_StitchGlobal.BlockStitchOptionType.Medium;
                this.BSPara.StitchDetailType = ZH_StitchGlobal.BlockStitchDetailType.Realistic;
            }

            else
            {
                //Stitch
                this.PenColor = Color.Black;
                this.ClosePath = false;
                this.CanClosePath = false;
            }

            //--linestitch data---
            this.LSPara.BrandName = "Embroidery Thread";
            this.LSPara.ColorName = "Black";
            this.LSPara.ColorNo = "PF901";
            this.LSPara.LineColor = Color.Black;
            this.LSPara.LineStitchLength = 2.0;
            this.LSPara.LineStitchType = ZH_StitchGlobal.LineStitchOptionType.Vermiculated;
        }

        #endregion

        /// <summary>
        /// Copy this object.
        /// </summary>
        /// <returns></returns>
        public override GraphicShape Clone()
        {
            // The copy is built with the same type so Initialize picks matching defaults, then
            // CopyProperty overwrites the shared GraphicShape state.
            shapeBezierBlock newBezier = new shapeBezierBlock(this._blockType);
            newBezier.CopyProperty(this); 		//GraphicShape property...

            // Markers go through SetDirectionStartEnd with UnitScale 1, so its snap check applies
            // whenever the copy's PointList holds the index. For example, a start point 0.5 units
            // from its anchor ends up on the anchor and loses its t.
            newBezier.SetDirectionStartEnd(true, this._dirStartPt, this._dirStartIdx, this._dirStart_t, 1.0f);
            newBezier.SetDirectionStartEnd(false, this._dirEndPt, this._dirEndIdx, this._dirEnd_t, 1.0f);

            newBezier.bStitchOutline = this.bStitchOutline;
            newBezier.bLongStitch = this.bLongStitch;

            return newBezier;
        }

        /// <summary>
        /// callback to draw this object.
        /// </summary>
        /// <param name="g"></param>
        /// <param name="ZoomFactor"></param>
        /// <param name="Pan"></param>
        public override void Draw(Graphics g, float ZoomFactor, PointF Pan)
        {
            // Any drawing error is swallowed, so a bad point list just leaves the markers or arrow
            // undrawn.
            try
            {
                if (!this.Visible) return;

                base.Draw(g, ZoomFactor, Pan);

                //--draw Start/End Position
                if (this._blockType == 0) //Block
                {
                    Font font = new Font("Arial", 9, FontStyle.Bold);
                    SolidBrush b = new SolidBrush(Color.Blue);

                    // Model coordinates become screen pixels as value * ZoomFactor + Pan, so X 10
                    // at zoom 2 and pan 5 draws at 25. The letter is then shifted 4 pixels left
                    // and up.
                    int X = (int)(this._dirStartPt.X * ZoomFactor + Pan.X);
                    int Y = (int)(this._dirStartPt.Y * ZoomFactor + Pan.Y);
                    g.DrawString("S", font, b, X - 4, Y - 4);

                    X = (int)(this._dirEndPt.X * ZoomFactor + Pan.X);
                    Y = (int)(this._dirEndPt.Y * ZoomFactor + Pan.Y);
                    b.Color = Color.Purple;
                    g.DrawString("E", font, b, X - 4, Y - 4);
                }

                //--draw direction arrow-
                else //Stitch
                {
                    // For a line stitch, an arrowhead at the last point shows the direction, with
                    // the last two points in PointList giving the heading. At least two points are
                    // needed, or the index throws and the catch skips the arrow.
                    g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

                    Pen p = new Pen(this.PenColor, this.PenWidth);
                    p.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;

                    PointF startPt = this.PointList[this.PointList.Count - 2];
                    PointF endPt = this.PointList[this.PointList.Count - 1];

                    startPt.X = startPt.X * ZoomFactor + Pan.X;
                    startPt.Y = startPt.Y * ZoomFactor + Pan.Y;
                    endPt.X = endPt.X * ZoomFactor + Pan.X;
                    endPt.Y = endPt.Y * ZoomFactor + Pan.Y;

                    PointF Pt1;
                    PointF Pt2;
                    GeoMath.GetArrow2Points(startPt, endPt, 40, 12, out Pt1, out Pt2);

                    // The two dotted lines from endPt to Pt1 and Pt2 form the open arrowhead.
                    g.DrawLine(p, endPt, Pt1);
                    g.DrawLine(p, endPt, Pt2);

                    p.Dispose();
                }
            }
            catch
            {
            }
        }
               
        #region Event handle
        /// <summary>
        /// A block keeps its points and instead swaps the start and end markers together with their
        /// indices and t values, so start and end trade places. A line stitch (type 3) reverses its
        /// points through the base, and any other type is left as is. The result is true in every
        /// case.
        /// </summary>
        public override bool ReversePointList()
        {
            //--block data---
            if (this._blockType == 0) //Block
            {
                PointF tempPt = this._dirStartPt;
                this._dirStartPt = this._dirEndPt;
                this._dirEndPt = tempPt;

                int tempIndex = this._dirStartIdx;
                this._dirStartIdx = this._dirEndIdx;
                this._dirEndIdx = tempIndex;

                float tempF = this._dirStart_t;
                this._dirStart_t = this._dirEnd_t;
                this._dirEnd_t = tempF;
            }

            else if (this._blockType == 3) //Stitch
            {
                base.ReversePointList();
            }

            return true;
        }

        /// <summary>
        /// After the base updates the geometry, block markers are recomputed through
        /// PointOfFraction from their segment's four points and stored t. A marker stays where it
        /// was if PointOfFraction returns PointF.Empty, and the block branch needs index + 3 inside
        /// PointList. Other types snap each marker that has a non-negative index onto the point at
        /// that index.
        /// </summary>
        public override void NewSizeData()
        {
            base.NewSizeData();
            if (this._blockType == 0) //Block
            {
                //Start pt
                PointF[] pts = new PointF[4];
                pts[0] = this.PointList[this._dirStartIdx];
                pts[1] = this.PointList[this._dirStartIdx + 1];
                pts[2] = this.PointList[this._dirStartIdx + 2];
                pts[3] = this.PointList[this._dirStartIdx + 3];
                PointF dirPt = PicStitch.clsFunction.PointOfFraction(this._dirStart_t, pts);

                if (dirPt != PointF.Empty)
                    this._dirStartPt = dirPt;


                //End pt
                pts[0] = this.PointList[this._dirEndIdx];
                pts[1] = this.PointList[this._dirEndIdx + 1];
                pts[2] = this.PointList[this._dirEndIdx + 2];
                pts[3] = this.PointList[this._dirEndIdx + 3];
                dirPt = PicStitch.clsFunction.PointOfFraction(this._dirEnd_t, pts);

                if (dirPt != PointF.Empty)
                    this._dirEndPt = dirPt;
            }
            else
            {
                if (this._dirStartIdx >= 0)
                    this._dirStartPt = this.PointList[this._dirStartIdx];

                if (this._dirEndIdx >= 0)
                    this._dirEndPt = this.PointList[this._dirEndIdx];
            }
        }

        /// <summary>
        /// After the base applies a point edit, a block's markers follow the first index in
        /// _editIdxList when that index touches the marker's segment.
        /// </summary>
        public override void NewEditPoint()
        {
            base.NewEditPoint();
            try
            {
                //---使用線段終尾座標---          
                if (this._editIdxList.Count > 0 && this._blockType == 0) //Block
                {
                    int lastEditIdx = this._editIdxList[0];

                    //---start pt---
                    int indexDiff = lastEditIdx - this._dirStartIdx;
                    if ((indexDiff >= -1 && indexDiff <= 3) || (indexDiff == 4 - this.PointCount))
                    {
                        // A marker on the edited anchor itself (t 0) takes the anchor's new
                        // position. A marker inside the segment (t above 0) is re-evaluated on the
                        // changed curve. A t 0 marker whose anchor did not move stays put.
                        if (indexDiff == 0 && this._dirStart_t == 0f)
                        {
                            this._dirStartPt = this.PointList[lastEditIdx];
                        }
                        else if (this._dirStart_t > 0f)
                        {
                            PointF[] pts = new PointF[4];
                            pts[0] = this.PointList[this._dirStartIdx];
                            pts[1] = this.PointList[this._dirStartIdx + 1];
                            pts[2] = this.PointList[this._dirStartIdx + 2];
                            pts[3] = this.PointList[this._dirStartIdx + 3];
                            PointF dirPt = PicStitch.clsFunction.PointOfFraction(this._dirStart_t, pts);

                            if (dirPt != PointF.Empty)
                                this._dirStartPt = dirPt;
                        }
                    }

                    //---end pt---
                    indexDiff = lastEditIdx - this._dirEndIdx;
                    if ((indexDiff >= -1 && indexDiff <= 3) || (indexDiff == 4 - this.PointCount))
                    {
                        if (indexDiff == 0 && this._dirEnd_t == 0f)
                        {
                            this._dirEndPt = this.PointList[lastEditIdx];
                        }
                        else if (this._dirEnd_t > 0f)
                        {
                            PointF[] pts = new PointF[4];
                            pts[0] = this.PointList[this._dirEndIdx];
                            pts[1] = this.PointList[this._dirEndIdx + 1];
                            pts[2] = this.PointList[this._dirEndIdx + 2];
                            pts[3] = this.PointList[this._dirEndIdx + 3];
                            PointF dirPt = PicStitch.clsFunction.PointOfFraction(this._dirEnd_t, pts);

                            if (dirPt != PointF.Empty)
                                this._dirEndPt = dirPt;
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// The base inserts the new point and reports its index in PointIndex. The markers are then
        /// re-indexed, because each insertion adds three entries to PointList.
        /// </summary>
        public override List<clsStitchPoint> NewPoint(PointF Pt, ref int PointIndex)
        {
            List<clsStitchPoint> pathPts = base.NewPoint(Pt, ref PointIndex);
            try
            {
                //Start pt
                if (PointIndex > this._dirStartIdx && PointIndex - this._dirStartIdx <= 3 && this._dirStart_t > 0f)
                {
                    if (this._dirStartIdx >= PointIndex)
                        this._dirStartIdx += 3;

                    this._dirStartPt = this.PointList[this._dirStartIdx];
                    this._dirStart_t = 0f;
                }
                else if (this._dirStartIdx >= PointIndex)
                    this._dirStartIdx += 3;

                //End pt
                if (PointIndex > this._dirEndIdx && PointIndex - this._dirEndIdx <= 3 && this._dirEnd_t > 0f)
                {
                    if (this._dirEndIdx >= PointIndex)
                        this._dirEndIdx += 3;

                    this._dirEndPt = this.PointList[this._dirEndIdx];
                    this._dirEnd_t = 0f;
                }
                else if (this._dirEndIdx >= PointIndex)
                    this._dirEndIdx += 3;
            }
            catch
            {
            }
            return pathPts;
        }

        /// <summary>
        /// Marker updates run only when the base returned a non-empty list. Every case that touches
        /// a marker snaps it onto the anchor at its possibly shifted index with t 0, since the
        /// segment it was measured on has changed or moved. Markers on earlier, unaffected segments
        /// keep their state.
        /// </summary>
        public override List<clsStitchPoint> DeletePoint(ref int PointIndex)
        {
            List<clsStitchPoint> pathPts = base.DeletePoint(ref PointIndex);
            if (pathPts.Count > 0)
            {
                try
                {
                    //Start pt
                    if (this._dirStartIdx == PointIndex)
                    {
                        this._dirStartPt = this.PointList[this._dirStartIdx];
                        this._dirStart_t = 0f;
                    }
                    else if (this._dirStartIdx > PointIndex)
                    {
                        this._dirStartIdx -= 3;
                        this._dirStartPt = this.PointList[this._dirStartIdx];
                        this._dirStart_t = 0f;
                    }
                    else if (this._dirStartIdx + 3 == PointIndex)
                    {
                        this._dirStartPt = this.PointList[this._dirStartIdx];
                        this._dirStart_t = 0f;
                    }

                    //End pt
                    if (this._dirEndIdx == PointIndex)
                    {
                        this._dirEndPt = this.PointList[this._dirEndIdx];
                        this._dirEnd_t = 0f;
                    }
                    else if (this._dirEndIdx > PointIndex)
                    {
                        this._dirEndIdx -= 3;
                        this._dirEndPt = this.PointList[this._dirEndIdx];
                        this._dirEnd_t = 0f;
                    }
                    else if (this._dirEndIdx + 3 == PointIndex)
                    {
                        this._dirEndPt = this.PointList[this._dirEndIdx];
                        this._dirEnd_t = 0f;
                    }
                }
                catch
                {
                }
            }
            return pathPts;
        }
        #endregion

        /// <summary>
        /// Get stitch path.
        /// </summary>
        /// <returns></returns>
        public override List<clsStitchPoint> GetStitchPath(float UnitRealScale, PointF prePt)
        {
            // Stitch generation is left to clsPatternBlockData. It receives the type, the points,
            // both marker indices and t values, the two flags and both parameter sets, but not the
            // marker points. Any exception yields an empty list rather than a partial path.
            List<clsStitchPoint> pathPts = new List<clsStitchPoint>();
            try
            {
                clsPatternBlockData blockData = new clsPatternBlockData(this._blockType, this.PointList, this._dirStartIdx, this._dirEndIdx, this._dirStart_t, this._dirEnd_t,
                  this.bLongStitch, this.bStitchOutline, this.BSPara, this.LSPara);

                pathPts = blockData.GetStitchPath(UnitRealScale);
            }
            catch
            {
                pathPts.Clear();
            }
            return pathPts;
        }

        #region GetType
        /// <summary>
        /// 取得此物件形狀 0: bSTBlock, 3: bSTLineStitch
        /// </summary>
        /// <returns></returns>
        public override int GetBlockType()
        {
            return this._blockType;
        }
        #endregion

        #region Get & Set Data
        /// <summary>
        /// Returns the raw marker state, the same six values that SetDirectionStartEnd and the file
        /// routines carry.
        /// </summary>
        public void GetDirectionStartEnd(out PointF StartPt, out PointF EndPt, out int StartIdx, out int EndIdx,
            out float Start_t, out float End_t)
        {
            StartPt = this._dirStartPt;
            EndPt = this._dirEndPt;
            StartIdx = this._dirStartIdx;
            EndIdx = this._dirEndIdx;
            Start_t = this._dirStart_t;
            End_t = this._dirEnd_t;
        }

        /// <summary>
        /// Stores one marker (the start when bStart is true). If Idx is a valid PointList index and
        /// the distance to that anchor times UnitScale is under 1, the marker snaps onto the anchor
        /// with t 0. A point 0.4 units away snaps at UnitScale 2 (0.8) but not at UnitScale 3
        /// (1.2), and an out-of-range Idx, including -1, is stored unchecked.
        /// </summary>
        public void SetDirectionStartEnd(bool bStart, PointF Pt, int Idx, float t, float UnitScale)
        {
            if (bStart)
            {
                this._dirStartPt = Pt;
                this._dirStartIdx = Idx;
                this._dirStart_t = t;

                if (Idx >= 0 && Idx < this.PointList.Count)
                {
                    float Dist = GeoMath.PointsDistance(Pt, this.PointList[Idx]) * UnitScale;
                    if (Dist < 1f)
                    {
                        this._dirStart_t = 0f;
                        this._dirStartPt = this.PointList[Idx];
                    }
                }
            }
            else
            {
                this._dirEndPt = Pt;
                this._dirEndIdx = Idx;
                this._dirEnd_t = t;

                if (Idx >= 0 && Idx < this.PointList.Count)
                {
                    float Dist = GeoMath.PointsDistance(Pt, this.PointList[Idx]) * UnitScale;
                    if (Dist < 1f)
                    {
                        this._dirEnd_t = 0f;
                        this._dirEndPt = this.PointList[Idx];
                    }
                }
            }
        }
        #endregion //Get & Set Data

        /// <summary>
        /// Writes the type byte, point count, every point, the rotation, then the type-specific
        /// fields, and ReadFPDFile must read them in this exact order. Points are divided by the
        /// real scale with Y negated, the inverse of the read. ReadFPDFile does not read the
        /// leading type byte, so the caller has to consume it first and build the object with that
        /// type. Exceptions reach the caller.
        /// </summary>
        internal void WriteFPDFile(BinaryWriter writer, float RealScaleX, float RealScaleY)
        {
            try
            {
                writer.Write(this._blockType);
                writer.Write(this.PointList.Count);

                for (int i = 0; i < this.PointList.Count; i++)
                {
                    float x = this.PointList[i].X / RealScaleX;
                    float y = -this.PointList[i].Y / RealScaleY;
                    writer.Write(x);
                    writer.Write(y);
                }

                writer.Write(this.Rotation);

                switch (this._blockType)
                {
                    case 0:
                        // Block fields in order: stitch option and detail bytes, three strings,
                        // colour as R, G and B bytes without alpha, three floats, the underlay
                        // settings, both markers, the two flags and the line stitch length. The
                        // underlay fields and the trailing length are read back only when the file
                        // version is not 1.0.
                        writer.Write((byte)this.BSPara.BlockStitchType);
                        writer.Write((byte)this.BSPara.StitchDetailType);
                        writer.Write(this.BSPara.BrandName);
                        writer.Write(this.BSPara.ColorName);
                        writer.Write(this.BSPara.ColorNo);
                        writer.Write(this.BSPara.BlockColor.R);
                        writer.Write(this.BSPara.BlockColor.G);
                        writer.Write(this.BSPara.BlockColor.B);
                        writer.Write((float)this.BSPara.StitchLength);
                        writer.Write((float)this.BSPara.StitchGauge);
                        writer.Write((float)this.BSPara.StitchAngle);
                        writer.Write((bool)this.BSPara.blnUnderlay); //----v1.1++++
                        writer.Write((byte)this.BSPara.UnderlayType);
                        writer.Write((byte)this.BSPara.UnderlayDense);

                        // Marker coordinates get the same scaling and Y flip as the points.
                        // Indices are raw PointList positions, which ReadFPDFile adjusts for any
                        // segments it drops.
                        float X = this._dirStartPt.X / RealScaleX;
                        float Y = -this._dirStartPt.Y / RealScaleY;
                        writer.Write(X);
                        writer.Write(Y);
                        writer.Write(this._dirStartIdx);
                        writer.Write(this._dirStart_t);

                        X = this._dirEndPt.X / RealScaleX;
                        Y = -this._dirEndPt.Y / RealScaleY;
                        writer.Write(X);
                        writer.Write(Y);
                        writer.Write(this._dirEndIdx);
                        writer.Write(this._dirEnd_t);
                        writer.Write(this.bLongStitch);
                        writer.Write(this.bStitchOutline);

                        writer.Write((float)this.LSPara.LineStitchLength); //----v1.1++++
                        break;
                    case 3:
                        // Line stitch fields: option byte, three strings, colour bytes, then
                        // length, repeat count, zigzag width and density. Unlike the block case,
                        // none of these depend on the version when read.
                        writer.Write((byte)this.LSPara.LineStitchType);
                        writer.Write(this.LSPara.BrandName);
                        writer.Write(this.LSPara.ColorName);
                        writer.Write(this.LSPara.ColorNo);
                        writer.Write(this.LSPara.LineColor.R);
                        writer.Write(this.LSPara.LineColor.G);
                        writer.Write(this.LSPara.LineColor.B);
                        writer.Write((float)this.LSPara.LineStitchLength);
                        writer.Write((byte)this.LSPara.LineStitchTimes);
                        writer.Write((float)this.LSPara.LineZigWidth);
                        writer.Write((float)this.LSPara.LineZigDensity);
                        break;
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Loads data written by WriteFPDFile into this object, whose _blockType must already match
        /// the file, and returns true only for types 0 and 3. Any read failure is caught and
        /// returns false, leaving the fields read so far in place.
        /// </summary>
        internal bool ReadFPDFile(BinaryReader reader, float RealScaleX, float RealScaleY, string readFileVersion)
        {
            try
            {
                this.PointList.Clear();
                byte r, g, b;
                float x, y;
                List<int> removedIdx = new List<int>();
                int ptCount = reader.ReadInt32();

                if (ptCount > 0)
                {
                    //----v0.3.7.a++++
                    for (int i = 0; i < ptCount; i++)
                    {
                        // Each coordinate is multiplied by the scale and Y is negated, undoing the
                        // division and flip in WriteFPDFile.
                        x = reader.ReadSingle() * RealScaleX;
                        y = -reader.ReadSingle() * RealScaleY;
                        PointF pt = new PointF(x, y);
                        this.PointList.Add(pt);
                    }

                    //----v1.1.1.7允許封閉式線段修改++
                    for (int i = this.PointList.Count - 1; i >= 3; i -= 3)
                    {
                        float disFromZeroPt = GeoMath.PointsDistance(this.PointList[i - 3], this.PointList[i]);
                        if (disFromZeroPt < 0.1)
                        {
                            this.PointList.RemoveAt(i);
                            this.PointList.RemoveAt(i - 1);
                            this.PointList.RemoveAt(i - 2);
                            removedIdx.Add(i);
                        }
                    }

                    this.SizeRectangle = this.GetSizeRectangle(this.PointList);
                }

                // Rotation follows the points, as in WriteFPDFile.
                this.Rotation = reader.ReadInt32();

                switch (this._blockType)
                {
                    case 0:
                        this.BSPara.BlockStitchType = (ZH_StitchGlobal.BlockStitchOptionType)reader.ReadByte();
                        this.BSPara.StitchDetailType = (ZH_StitchGlobal.BlockStitchDetailType)reader.ReadByte();
                        this.BSPara.BrandName = reader.ReadString();
                        this.BSPara.ColorName = reader.ReadString();
                        this.BSPara.ColorNo = reader.ReadString();
                        r = reader.ReadByte();
                        g = reader.ReadByte();
                        b = reader.ReadByte();
                        // Only R, G and B are stored, so the colour is rebuilt fully opaque.
                        this.BSPara.BlockColor = Color.FromArgb(255, r, g, b);
                        this.BSPara.StitchLength = reader.ReadSingle();
                        this.BSPara.StitchGauge = reader.ReadSingle();
                        this.BSPara.StitchAngle = reader.ReadSingle();

                        // Files of version 1.0 lack the underlay fields, so these are read for any
                        // other version string. For 1.0, BSPara keeps its current values.
                        if (readFileVersion != "1.0")//v1.1
                        {
                            this.BSPara.blnUnderlay = reader.ReadBoolean();
                            this.BSPara.UnderlayType = (ZH_StitchGlobal.FillStitchUnderlayType)reader.ReadByte();
                            this.BSPara.UnderlayDense = (ZH_StitchGlobal.FillStitchUnderlayDense)reader.ReadByte();
                        }

                        x = reader.ReadSingle() * RealScaleX;
                        y = -reader.ReadSingle() * RealScaleY;
                        this._dirStartPt = new PointF(x, y);

                        // Saved marker indices refer to the point list before degenerate segments
                        // were dropped, so they are shifted down to match.
                        this._dirStartIdx = ShiftForRemoved(reader.ReadInt32(), removedIdx);
                        this._dirStart_t = reader.ReadSingle();

                        x = reader.ReadSingle() * RealScaleX;
                        y = -reader.ReadSingle() * RealScaleY;
                        this._dirEndPt = new PointF(x, y);

                        this._dirEndIdx = ShiftForRemoved(reader.ReadInt32(), removedIdx);
                        this._dirEnd_t = reader.ReadSingle();

                        this.bLongStitch = reader.ReadBoolean();
                        this.bStitchOutline = reader.ReadBoolean();

                        if (readFileVersion != "1.0")//v1.1
                        {
                            this.LSPara.LineStitchLength = reader.ReadSingle();
                        }

                        //----v1.1.1.7允許封閉式線段修改++
                        if (!this.PointList[0].Equals(this.PointList[this.PointList.Count - 1]))
                        {
                            this.ClosePath = false;
                            this.CloseObjectPath(true);
                        }
                        return true;

                    case 3:
                        this.LSPara.LineStitchType = (ZH_StitchGlobal.LineStitchOptionType)reader.ReadByte();
                        this.LSPara.BrandName = reader.ReadString();
                        this.LSPara.ColorName = reader.ReadString();
                        this.LSPara.ColorNo = reader.ReadString();
                        r = reader.ReadByte();
                        g = reader.ReadByte();
                        b = reader.ReadByte();
                        this.LSPara.LineColor = Color.FromArgb(255, r, g, b);
                        this.LSPara.LineStitchLength = reader.ReadSingle();
                        this.LSPara.LineStitchTimes = reader.ReadByte();
                        this.LSPara.LineZigWidth = reader.ReadSingle();
                        this.LSPara.LineZigDensity = reader.ReadSingle();
                        return true;
                }
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// Maps a file index to the trimmed list by subtracting three for every removed segment
        /// whose recorded end index is at or below it. With removed {12, 6}, index 15 becomes 9,
        /// index 9 becomes 6, index 3 stays 3 and -1 stays -1.
        /// </summary>
        private static int ShiftForRemoved(int idx, List<int> removed)
        {
            int shifted = idx;
            foreach (int i in removed)
            {
                if (idx >= i)
                    shifted -= 3;
            }
            return shifted;
        }
    }
}
