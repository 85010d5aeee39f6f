/*
 * Draws, measures and converts to stitches a pattern built from a list of pattern blocks, each
 * holding its own points, block type, path type and stitch color. NewSizeData sets SizeRectangle
 * to the bounds of all block geometry and rebuilds the hit-test area from it, so it must run after
 * the block list is filled, as the point-taking constructor does. Draw renders the blocks on a
 * canvas with the shape's rotation, zoom and pan. DrawPatternBitmap renders the same blocks
 * without rotation into a new bitmap scaled to fit. GetStitchPath turns blocks of type 0 and 3
 * into shapeStitch entries that carry their color and thread fields.
 */
using CommonLib;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;



namespace WorkSystem
{
    public class shapeTextPattern : shapeRectangle
    {
        /// <summary>
        /// Block list read by Draw, GetSizeRectangle, GetStitchPath and DrawPatternBitmap; the
        /// order of entries is the drawing order, so later blocks paint over earlier ones.
        /// </summary>
        private List<clsPatternBlockData> _patternBlockList;

        public shapeTextPattern()
        {
            Initialize();
        }

        /// <summary>
        /// Keeps the caller's list object rather than a copy, so later changes to that list show up
        /// in this shape; NewSizeData then reads it at once to size the shape.
        /// </summary>
        public shapeTextPattern(float x, float y, List<clsPatternBlockData> patternList)
        {
            Initialize();
            _patternBlockList = patternList;
            NewSizeData();
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            _patternBlockList = new List<clsPatternBlockData>();
            // Every instance of this shape is created with FixedRatio turned on.
            FixedRatio = true;
        }

        /// <summary>
        /// 複製 shape 物件
        /// </summary>
        /// <returns>shape 物件</returns>
        public override GraphicShape Clone()
        {
            // The default constructor gives an empty list, which CopyProperty then replaces with
            // the source's blocks.
            shapeTextPattern clone = new shapeTextPattern();
            clone.CopyProperty(this);

            return clone;
        }

        /// <summary>
        /// 複製 shape 屬性
        /// </summary>
        /// <param name="shapeObj">shape 物件</param>
        public override void CopyProperty(GraphicShape shapeObj)
        {
            try
            {
                base.CopyProperty(shapeObj);
                shapeTextPattern srcShape = (shapeTextPattern)shapeObj;
                // A new list holding the source's entries, so adding or removing blocks on the
                // clone leaves the source's list unchanged.
                _patternBlockList = new List<clsPatternBlockData>(srcShape._patternBlockList);
            }

            catch (Exception ex)
            {
                // If shapeObj is not a shapeTextPattern, the cast fails after the base properties
                // were already copied, so the clone keeps those and its own empty block list.
                MessageBox.Show("Error : " + ex.Message, "CopyProperty");
            }
        }

        public override void Dispose()
        {
            // When the list came from the constructor, this empties that same list object held by
            // the caller.
            _patternBlockList.Clear();
            base.Dispose();
        }

        /// <summary>
        /// 繪製
        /// </summary>
        /// <param name="g">Graphics 物件</param>
        /// <param name="ZoomFactor">縮放率</param>
        /// <param name="Pan">偏移量</param>
        public override void Draw(Graphics g, float ZoomFactor, PointF Pan)
        {
            // Any exception ends drawing of the remaining blocks without a message.
            try
            {
                if (Visible)
                {
                    //draw
                    g.SmoothingMode = SmoothingMode.AntiAlias;

                    foreach (clsPatternBlockData _block in _patternBlockList)
                    {

                        GraphicsPath blockPath = new GraphicsPath();

                        Region blockRegion = null;

                        // A pen and brush are made per block from its StitchColor and disposed at
                        // the end of the same iteration.
                        Pen bPen = new Pen(_block.StitchColor);
                        Brush bBrush = new SolidBrush(_block.StitchColor);

                        // Only a BEZIER block with at least 4 points or a RECTANGLE block with at
                        // least 3 points is filled; other types are drawn as outlines only.
                        if ((_block.BlockType == (byte)ZH_StitchGlobal.VectorType.BEZIER && _block.BlockPts.Count > 3) ||
                            (_block.BlockType == (byte)ZH_StitchGlobal.VectorType.RECTANGLE && _block.BlockPts.Count > 2))
                        {
                            GraphicsPath blockFillPath = new GraphicsPath();

                            if (_block.PathType == ZH_StitchGlobal.VectorPathType.CURVE)
                            {
                                // GDI+ AddBeziers needs 1 + 3k points (4, 7, 10, ...); any other
                                // count throws and stops the drawing loop.
                                blockFillPath.AddBeziers(_block.BlockPts.ToArray());
                            }
                            else
                            {
                                blockFillPath.AddPolygon(_block.BlockPts.ToArray());
                            }


                            // Rotation is applied in model coordinates around the shape's Center
                            // before zoom and pan, so the pivot does not move with the view.
                            if (Rotation != 0)
                            {
                                Matrix xForm = new Matrix();
                                xForm.RotateAt(Rotation, Center, MatrixOrder.Append);
                                blockFillPath.Transform(xForm);
                            }

                            this.ZoomTranslate(blockFillPath, ZoomFactor, Pan);

                            if (blockRegion == null)
                                blockRegion = new Region(blockFillPath);
                            else
                                blockRegion.Union(blockFillPath);

                            blockFillPath.Dispose();
                        }
                        else if (_block.BlockType == (byte)ZH_StitchGlobal.VectorType.LINE || _block.BlockType == (byte)ZH_StitchGlobal.VectorType.POLYLINE)
                        {
                            // Lines and polylines go into the outline path and are never filled.
                            blockPath.AddLines(_block.BlockPts.ToArray());
                        }
                        else if (_block.BlockType == 3)
                        {
                            // Type 3 is stroked as Bezier curves without fill, whatever its point
                            // count, subject to the same 1 + 3k rule.
                            blockPath.AddBeziers(_block.BlockPts.ToArray());
                        }


                        if (Rotation != 0)
                        {
                            Matrix xForm = new Matrix();
                            xForm.RotateAt(Rotation, Center, MatrixOrder.Append);
                            blockPath.Transform(xForm);
                        }

                        this.ZoomTranslate(blockPath, ZoomFactor, Pan);

                        // The fill comes first so the outline stays visible on top; for filled
                        // blocks blockPath is empty, so the DrawPath below draws nothing.
                        if (blockRegion != null)
                        {
                            g.FillRegion(bBrush, blockRegion);
                        }
                        
                        g.DrawPath(bPen, blockPath);

                        blockPath.Dispose();
                        bPen.Dispose();
                        bBrush.Dispose();
                        if (blockRegion != null)
                        {
                            blockRegion.Dispose();
                        }

                    }
                }
            }
            catch
            {
            }
        }

        public override void CreateAreaRegion()
        {
            // A path with two or more points is kept as is; a new area is built only when AreaPath
            // is missing or has fewer than two points.
            if (AreaPath != null && AreaPath.PointCount > 1)
                return;

            AreaPath = new GraphicsPath();
            AreaPath.AddRectangle(SizeRectangle);
            if (Rotation != 0)
            {
                // The pivot is the middle of SizeRectangle, so the area turns in place around its
                // own center.
                RectangleF bounds = AreaPath.GetBounds();
                Matrix xForm = new Matrix();
                xForm.RotateAt(Rotation, new PointF(bounds.Left + bounds.Width / 2, bounds.Top + bounds.Height / 2), MatrixOrder.Append);
                AreaPath.Transform(xForm);
                xForm.Dispose();
            }

            // PathBound and AreaRegion are both derived from the rotated path, so they cover the
            // turned rectangle, not the unrotated one.
            PathBound = AreaPath.GetBounds();
            AreaRegion = new Region(AreaPath);
        }

        public override void NewSizeData()
        {
            // The rectangle's midpoint is carried around Center by Rotation and the corner is
            // carried along with it, then the corner is turned back around the new midpoint by
            // -Rotation; width and height are kept and the corner keeps its offset from the
            // midpoint.
            if (Rotation != 0) //已旋轉者，由旋轉後-->轉換為原始座標
            {
                PointF _pt1 = new PointF(PresetRectangle.X, PresetRectangle.Y);
                PointF _mPt = new PointF(PresetRectangle.X + PresetRectangle.Width / 2, PresetRectangle.Y + PresetRectangle.Height / 2);
                _pt1 = GeoMath.Rotate(_pt1, new PointF(Center.X, Center.Y), Rotation);
                _mPt = GeoMath.Rotate(_mPt, new PointF(Center.X, Center.Y), Rotation);
                _pt1 = GeoMath.Rotate(_pt1, _mPt, -Rotation);

                PresetRectangle = new RectangleF(_pt1.X, _pt1.Y, PresetRectangle.Width, PresetRectangle.Height);
            }

            // SizeRectangle comes from the block points alone, not from PresetRectangle, so block
            // coordinates define the shape's size.
            SizeRectangle = GetSizeRectangle(); //取得圖形實際尺寸
            ResetAreaRegion();  //重設區域範圍
            CreateAreaRegion(); //建立區域範圍

            // Clearing these flags ends any preset, resize or point-edit mode after the size data
            // is rebuilt.
            bPresetting = false;
            bPresettingResize = false;

            bEditPoint = false;
        }

        internal void CreatePatternBlockData(List<GraphicShape> PatternBlockList)
        {

        }

        public List<shapeStitch> GetStitchPath()
        {
            List<shapeStitch> _strPathList = new List<shapeStitch>();

            // On an exception the loop stops and the stitches built so far are returned.
            try
            {
                foreach (clsPatternBlockData _block in _patternBlockList)
                {
                    byte bType = _block.BlockType;
                    // Only types 0 and 3 become stitches; every other block type adds nothing to
                    // the result.
                    if (bType == 0 || bType == 3) //Bezier
                    {
                        shapeBezierBlock _tmpBlock = new shapeBezierBlock(_block.BlockPts, bType);

                        // Stitching direction starts from the block's StartIdx and Start_t.
                        _tmpBlock.SetDirectionStartEnd(true, PointF.Empty, _block.StartIdx, _block.Start_t, 1);
                        _tmpBlock.bLongStitch = _block.bLongStitch;

                        _tmpBlock.BSPara.BlockStitchType = _block.BlockStitchType;
                        _tmpBlock.BSPara.StitchDetailType = _block.StitchDetailType;
                        // Underlay settings are copied only when bUnderlay is true; otherwise
                        // BSPara keeps its defaults.
                        if (_block.bUnderlay)
                        {
                            _tmpBlock.BSPara.blnUnderlay = _block.bUnderlay;
                            _tmpBlock.BSPara.UnderlayType = _block.UnderlayType;
                            _tmpBlock.BSPara.UnderlayDense = _block.UnderlayDense;
                        }
                        _tmpBlock.bStitchOutline = _block.bStitchOutline;
                        // Line stitch settings are copied only when the outline is stitched; the
                        // length and zigzag width are cast to float for LSPara.
                        if (_block.bStitchOutline)
                        {
                            _tmpBlock.LSPara.LineStitchType = _block.LineStitchType;
                            _tmpBlock.LSPara.LineStitchLength = (float)_block.LineStitchLength;
                            _tmpBlock.LSPara.LineStitchTimes = _block.LineStitchTimes;
                            _tmpBlock.LSPara.LineZigDensity = _block.LineZigDensity;
                            _tmpBlock.LSPara.LineZigWidth = (float)_block.LineZigWidth;
                        }
                        // Each stitch entry carries the block's color and its BrandName, ColorName
                        // and ColorNo, so one block gives one entry.
                        _strPathList.Add(new shapeStitch(_tmpBlock.GetStitchPath(1, PointF.Empty), _block.StitchColor, _block.BrandName, _block.ColorName, _block.ColorNo));

                    }

                }

            }

            catch
            {
            }

            return _strPathList;
        }

        /// <summary>
        /// Joins the geometry of every drawable block into one path and returns its bounds; if a
        /// block throws, the bounds cover only the blocks added before it.
        /// </summary>
        private RectangleF GetSizeRectangle()
        {
            GraphicsPath _gPath = new GraphicsPath();
            RectangleF _gfRect;

            try
            {
                foreach (clsPatternBlockData _block in _patternBlockList)
                {
                    if ((_block.BlockType == (byte)ZH_StitchGlobal.VectorType.BEZIER && _block.BlockPts.Count > 3) ||
                        (_block.BlockType == (byte)ZH_StitchGlobal.VectorType.RECTANGLE && _block.BlockPts.Count > 2))
                    {
                        // Here the choice between curves and a polygon follows BlockType, while
                        // Draw uses PathType.
                        if (_block.BlockType == (byte)ZH_StitchGlobal.VectorType.BEZIER) //Bezier
                            _gPath.AddBeziers(_block.BlockPts.ToArray());
                        else
                            _gPath.AddPolygon(_block.BlockPts.ToArray());
                    }
                    else if (_block.BlockType == (byte)ZH_StitchGlobal.VectorType.LINE || _block.BlockType == (byte)ZH_StitchGlobal.VectorType.POLYLINE)
                        _gPath.AddLines(_block.BlockPts.ToArray());
                    else if (_block.BlockType == 3)
                        _gPath.AddBeziers(_block.BlockPts.ToArray());
                }

            }
            catch
            {
            }

            _gfRect = _gPath.GetBounds();
            _gPath.Dispose();
            return _gfRect;
        }

        /// <summary>
        /// Renders the blocks unrotated on a white bitmap that the caller owns and must dispose;
        /// null is returned on failure.
        /// </summary>
        public Bitmap DrawPatternBitmap(int bmpWidth, int bmpHeight, bool bDrawBound , bool bRealScale, float RealScaleX, float RealScaleY)
        {
            Bitmap bitmap = null;
            try
            {
                RectangleF _sizeRect = SizeRectangle;
                float zoomFactor = 1.0f;
                if (bRealScale)
                {
                    if(_sizeRect.Width > 0)
                    {
                        // With real scale the width cancels out: zoom = (bmpWidth - 10) /
                        // (RealScaleX * 250); for example bmpWidth 510 and RealScaleX 2 give 500 /
                        // 500 = 1.
                        zoomFactor = (bmpWidth - 10) / _sizeRect.Width;
                        zoomFactor = zoomFactor * (_sizeRect.Width / RealScaleX) / 250f;
                    }
                    else
                    {
                        // The height is used only when the width is not positive, by the same
                        // formula with RealScaleY.
                        zoomFactor = (bmpHeight - 10) / _sizeRect.Height;
                        zoomFactor = zoomFactor * (_sizeRect.Height / RealScaleY) / 250f;
                    }
                }
                else
                {
                    // Fit mode leaves a 5 px margin on each side and takes the smaller of the two
                    // ratios; a 200 x 100 pattern in a 110 x 110 bitmap gives 0.5 and 1.0, so 0.5.
                    if (_sizeRect.Width > 0)
                        zoomFactor = (bmpWidth - 10) / _sizeRect.Width;
                    float zoomHTemp = 1.0f;
                    if (_sizeRect.Height > 0)
                        zoomHTemp = (bmpHeight - 10) / _sizeRect.Height;
                    if (zoomHTemp < zoomFactor)
                        zoomFactor = zoomHTemp;
                }
                
                // Pan is chosen so that Center times zoomFactor plus Pan equals the bitmap's
                // midpoint.
                PointF Pan = new PointF(bmpWidth * 0.5f - Center.X * zoomFactor, bmpHeight * 0.5f - Center.Y * zoomFactor);

                bitmap = new Bitmap(bmpWidth, bmpHeight);
                Graphics g = Graphics.FromImage(bitmap);
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.Clear(Color.White);
                foreach (clsPatternBlockData _block in _patternBlockList)
                {
                    
                    GraphicsPath blockPath = new GraphicsPath();

                    Region blockRegion = null;

                    Pen bPen = new Pen(_block.StitchColor);
                    Brush bBrush = new SolidBrush(_block.StitchColor);

                    if ((_block.BlockType == (byte)ZH_StitchGlobal.VectorType.BEZIER && _block.BlockPts.Count > 3) ||
                        (_block.BlockType == (byte)ZH_StitchGlobal.VectorType.RECTANGLE && _block.BlockPts.Count > 2))
                    {
                        GraphicsPath blockFillPath = new GraphicsPath();

                        if (_block.PathType == ZH_StitchGlobal.VectorPathType.CURVE)
                        {
                            blockFillPath.AddBeziers(_block.BlockPts.ToArray());
                        }
                        else
                        {
                            blockFillPath.AddPolygon(_block.BlockPts.ToArray());
                        }

                        // Unlike Draw, no rotation is applied here, so the bitmap always shows the
                        // unrotated pattern.
                        this.ZoomTranslate(blockFillPath, zoomFactor, Pan);

                        if (blockRegion == null)
                            blockRegion = new Region(blockFillPath);
                        else
                            blockRegion.Union(blockFillPath);

                        blockFillPath.Dispose();
                    }
                    else if (_block.BlockType == (byte)ZH_StitchGlobal.VectorType.LINE || _block.BlockType == (byte)ZH_StitchGlobal.VectorType.POLYLINE)
                    {
                        blockPath.AddLines(_block.BlockPts.ToArray());
                    }
                    else if (_block.BlockType == 3)
                    {
                        blockPath.AddBeziers(_block.BlockPts.ToArray());
                    }

                    this.ZoomTranslate(blockPath, zoomFactor, Pan);

                    if (blockRegion != null)
                    {
                        g.FillRegion(bBrush, blockRegion);
                    }

                    g.DrawPath(bPen, blockPath);

                    blockPath.Dispose();
                    bPen.Dispose();
                    bBrush.Dispose();
                    if (blockRegion != null)
                    {
                        blockRegion.Dispose();
                    }

                }
                //bounds
                if (bDrawBound)
                    g.DrawRectangle(new Pen(Color.LightGray), 0, 0, bmpWidth -1, bmpHeight - 1);

                g.Dispose();
            }
            catch
            {
                // The partly drawn bitmap is released before null is returned, so callers must
                // check for null.
                if (bitmap != null)
                    bitmap.Dispose();
                bitmap = null;
            }

            return bitmap;
        }

    }
}
