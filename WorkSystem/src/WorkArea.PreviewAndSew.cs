/*
 * Extends the work-area control with start/end point editing, stitch preview, step-by-step sew
 * playback, image checks and edits, locking, IMF file input and output, image export and shape
 * combining. Each public method here is a thin front that sets view state such as _previewType,
 * _runStitch or ActiveTool, hands the real work to GraphicsData or a modal form, and then
 * repaints. Model coordinates become screen coordinates in one way throughout: multiply by
 * _zoomScale, then add _pan. Stitch playback moves the shared SewData.SewIdx, and DrawSew renders
 * up to that index into a fresh bitmap shown in picWorkArea.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using CommonLib;
using System.IO;
using static CommonLib.ZH_StitchGlobal;

namespace WorkSystem
{
    public partial class WorkArea : UserControl
    {
        #region For Editor
        /// <summary>
        /// Fills _startPointList (when bStartType) or _endPointList with the needle points that lie
        /// between the current start or end point and newPoint, mapped back into the stitch
        /// object's own coordinates by ReTransform. Both points snap to their nearest NeedleList
        /// index first; if they snap to the same index the list is left empty. An empty EdgeList or
        /// NeedleList throws on indexing, and the catch only shows a message box.
        /// </summary>
        private void SetStartEndPointList(shapeStitch stitchObj, PointF newPoint, bool bStartType,
                    List<PointF> EdgeList, List<PointF> NeedleList)
        {
            try
            {
                // AlgStartPt and AlgEndPt are in object space, so they are transformed here before
                // being compared with NeedleList points.
                PointF StartPt = stitchObj.Transform(stitchObj.AlgStartPt);
                PointF EndPt = stitchObj.Transform(stitchObj.AlgEndPt);
                PointF p = EdgeList[0];
                PointF q = EdgeList[EdgeList.Count - 1];
                // The edge counts as closed when its first and last points agree within 0.001 on
                // both axes; only then may the walk wrap past the end of NeedleList.
                bool bClosePath = (Math.Abs(p.X - q.X) < 0.001) && (Math.Abs(p.Y - q.Y) < 0.001);

                // Start lists always begin at the new index and run toward the current start
                // index.
                if (bStartType)     // Start Point
                {
                    int curIdx = GeoMath.GetNearestPointIndex(StartPt, NeedleList, 0);
                    int newIdx = GeoMath.GetNearestPointIndex(newPoint, NeedleList, 0);
                    _startPointList.Clear();
                    if (curIdx != newIdx)
                    {
                        if (bClosePath)
                        {
                            // On a closed path the shorter way round is taken. dist is the forward
                            // gap and d2 the gap going the other way. Ties take the wrap-around
                            // branch.
                            if (newIdx > curIdx)
                            {
                                int dist = newIdx - curIdx;
                                int d2 = NeedleList.Count - dist;
                                if (dist < d2)
                                {
                                    // Direct route, walked backwards from newIdx down to curIdx
                                    // inclusive.
                                    for (int i = newIdx; i >= curIdx; i--)
                                    {
                                        PointF np = stitchObj.ReTransform(NeedleList[i]);
                                        _startPointList.Add(np);
                                    }
                                }
                                else
                                {
                                    // Wrap route: from newIdx to the end, then on from index 1.
                                    // Index 0 is skipped because it repeats the last point on a
                                    // closed path. Example with Count 10, curIdx 2 and newIdx 8:
                                    // dist 6 is not below d2 4, so the indices are 8, 9, 1.
                                    for (int i = newIdx; i < NeedleList.Count; i++)
                                    {
                                        PointF np = stitchObj.ReTransform(NeedleList[i]);
                                        _startPointList.Add(np);
                                    }
                                    for (int i = 1; i < curIdx; i++)
                                    {
                                        PointF np = stitchObj.ReTransform(NeedleList[i]);
                                        _startPointList.Add(np);
                                    }
                                }
                            }
                            else
                            {
                                // newIdx is below curIdx. dist is now the backward gap from the
                                // current point to the new one.
                                int dist = curIdx - newIdx;
                                int d2 = NeedleList.Count - dist;
                                if (dist < d2)
                                {
                                    // Direct route, ascending from newIdx and stopping before
                                    // curIdx.
                                    for (int i = newIdx; i < curIdx; i++)
                                    {
                                        PointF np = stitchObj.ReTransform(NeedleList[i]);
                                        _startPointList.Add(np);
                                    }
                                }
                                else
                                {
                                    // Wrap route, descending: newIdx down to 1, then from the last
                                    // index down to just above curIdx. Index 0 is again left out.
                                    for (int i = newIdx; i > 0; i--)
                                    {
                                        PointF np = stitchObj.ReTransform(NeedleList[i]);
                                        _startPointList.Add(np);
                                    }
                                    for (int i = NeedleList.Count - 1; i > curIdx; i--)
                                    {
                                        PointF np = stitchObj.ReTransform(NeedleList[i]);
                                        _startPointList.Add(np);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Open path, so there is no wrap: the straight index range between the
                            // two points, inclusive at both ends, starting from newIdx.
                            if (newIdx > curIdx)
                            {
                                for (int i = newIdx; i >= curIdx; i--)
                                {
                                    PointF np = stitchObj.ReTransform(NeedleList[i]);
                                    _startPointList.Add(np);
                                }
                            }
                            else
                            {
                                for (int i = newIdx; i <= curIdx; i++)
                                {
                                    PointF np = stitchObj.ReTransform(NeedleList[i]);
                                    _startPointList.Add(np);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // End lists mirror the start case but always begin at the current end index
                    // and run toward the new index.
                    int curIdx = GeoMath.GetNearestPointIndex(EndPt, NeedleList, 0);
                    int newIdx = GeoMath.GetNearestPointIndex(newPoint, NeedleList, 0);
                    _endPointList.Clear();
                    if (curIdx != newIdx)
                    {
                        if (bClosePath)
                        {
                            // Same shortest-way rule as for the start point, with ties taking the
                            // wrap route.
                            if (newIdx > curIdx)
                            {
                                int dist = newIdx - curIdx;
                                int d2 = NeedleList.Count - dist;
                                if (dist < d2)
                                {
                                    // Direct route forward from curIdx to newIdx inclusive.
                                    for (int i = curIdx; i <= newIdx; i++)
                                    {
                                        PointF np = stitchObj.ReTransform(NeedleList[i]);
                                        _endPointList.Add(np);
                                    }
                                }
                                else
                                {
                                    // Wrap route backward: curIdx down to 1, then from the last
                                    // index down to newIdx, skipping the duplicated index 0.
                                    for (int i = curIdx; i > 0; i--)
                                    {
                                        PointF np = stitchObj.ReTransform(NeedleList[i]);
                                        _endPointList.Add(np);
                                    }
                                    for (int i = NeedleList.Count - 1; i >= newIdx; i--)
                                    {
                                        PointF np = stitchObj.ReTransform(NeedleList[i]);
                                        _endPointList.Add(np);
                                    }
                                }
                            }
                            else
                            {
                                int dist = curIdx - newIdx;
                                int d2 = NeedleList.Count - dist;
                                if (dist < d2)
                                {
                                    // Direct route backward from curIdx to newIdx inclusive.
                                    for (int i = curIdx; i >= newIdx; i--)
                                    {
                                        PointF np = stitchObj.ReTransform(NeedleList[i]);
                                        _endPointList.Add(np);
                                    }
                                }
                                else
                                {
                                    // Wrap route forward past the end. Example with Count 10,
                                    // curIdx 7 and newIdx 2: dist 5 equals d2 5, so this branch
                                    // runs and yields 7, 8, 9, 1, 2.
                                    for (int i = curIdx; i < NeedleList.Count; i++)
                                    {
                                        PointF np = stitchObj.ReTransform(NeedleList[i]);
                                        _endPointList.Add(np);
                                    }
                                    for (int i = 1; i <= newIdx; i++)
                                    {
                                        PointF np = stitchObj.ReTransform(NeedleList[i]);
                                        _endPointList.Add(np);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Open path: curIdx to newIdx inclusive, in whichever direction
                            // reaches it.
                            if (newIdx > curIdx)
                            {
                                for (int i = curIdx; i <= newIdx; i++)
                                {
                                    PointF np = stitchObj.ReTransform(NeedleList[i]);
                                    _endPointList.Add(np);
                                }
                            }
                            else
                            {
                                for (int i = curIdx; i >= newIdx; i--)
                                {
                                    PointF np = stitchObj.ReTransform(NeedleList[i]);
                                    _endPointList.Add(np);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ee)
            {
                MessageBox.Show("Exception:" + ee.Message, "SetStartEndPointList Error");
            }
        }

        /// <summary>
        /// Draws the start ("S") and end ("E") markers, and only while the StartEnd tool is active.
        /// Each marker is a 16×16 square centred on the screen position of _stitchStartPt or
        /// _stitchEndPt. The S label sits 24 px up-left of the start point and the E label 8 px
        /// down-right of the end point, so the two labels stay apart when the points are close.
        /// </summary>
        private void DrawStartEndLabel(Graphics g)
        {
            if (_activeTool == DrawToolType.StartEnd)
            {
                Font f = new Font("Arial", 12, FontStyle.Bold);
                SolidBrush sb = new SolidBrush(Color.Blue);

                // Model-to-screen mapping used across this control: scale by _zoomScale, then add
                // _pan.
                PointF StartPos = new PointF((_stitchStartPt.X * _zoomScale) + _pan.X,
                                             (_stitchStartPt.Y * _zoomScale) + _pan.Y);
                PointF EndPos = new PointF((_stitchEndPt.X * _zoomScale) + _pan.X,
                                           (_stitchEndPt.Y * _zoomScale) + _pan.Y);

                Rectangle rc = new Rectangle((int)StartPos.X - 8, (int)StartPos.Y - 8, 16, 16);
                g.FillRectangle(sb, rc);
                g.DrawRectangle(new Pen(Color.Black), rc);
                g.DrawString("S", f, sb, StartPos.X - 24, StartPos.Y - 24);

                // The brush is reused: recolouring it is what makes the end marker purple instead
                // of blue.
                sb.Color = Color.Purple;
                rc = new Rectangle((int)EndPos.X - 8, (int)EndPos.Y - 8, 16, 16);
                g.FillRectangle(sb, rc);
                g.DrawRectangle(new Pen(Color.Black), rc);
                g.DrawString("E", f, sb, EndPos.X + 8, EndPos.Y + 8);
            }
        }

        /// <summary>
        /// Outlines _edgeList in light grey, either as a polyline or as a Bezier chain depending on
        /// _pathType. Any other path type leaves the figure empty. For Beziers, GDI+ expects the
        /// point count to be a multiple of three plus one.
        /// </summary>
        private void DrawEdge(Graphics g)
        {
            if (_edgeList.Count > 0)
            {
                Pen p = new Pen(Color.LightGray, 1f);
                GraphicsPath gp = new GraphicsPath();
                if (_pathType == VectorPathType.Polyline)
                {
                    gp.AddLines(_edgeList.ToArray());       // Draw Poly-Line
                }
                else if (_pathType == VectorPathType.Beziers)
                {
                    gp.AddBeziers(_edgeList.ToArray());     // Draw Bezier
                }
                // The figure is always closed, so open edges are also drawn with a closing segment
                // back to the first point.
                gp.CloseFigure();

                // With MatrixOrder.Append the scale is applied before the translation, matching
                // the zoom-then-pan mapping used for the markers.
                Matrix tr = new Matrix();
                tr.Scale(_zoomScale, _zoomScale, MatrixOrder.Append);
                tr.Translate(_pan.X, _pan.Y, MatrixOrder.Append);
                gp.Transform(tr);

                g.DrawPath(p, gp);

                gp.Dispose();
                p.Dispose();
            }
        }

        /// <summary>
        /// Draws each needle point as a red circle of radius 3, centred on the point. The last
        /// three entries of _needleList are never drawn. The points are used as given, with no zoom
        /// or pan applied.
        /// </summary>
        private void DrawEdgeNeedle(Graphics g)
        {
            if (_needleList.Count > 0)
            {
                Pen p = new Pen(Color.Red, 1f);
                PointF[] PtAry = new PointF[_needleList.Count - 3];
                _needleList.CopyTo(0, PtAry, 0, _needleList.Count - 3);
                for (int j = 0; j < PtAry.Length; j++)
                {
                    g.DrawEllipse(p, PtAry[j].X - 3, PtAry[j].Y - 3, 6, 6);
                }

                p.Dispose();
            }
        }
        #endregion

        #region Stitch Preview
        /// <summary>
        /// Opens the user thread dialog modally; its result is not read here.
        /// </summary>
        public void SetUserThread()
        {
            frmUserThread fr = new frmUserThread();
            fr.ShowDialog();
        }

        /// <summary>
        /// Toggles the stitch preview. If any preview is showing, it is switched off and the
        /// preview image is released. Otherwise ViewType becomes the new mode. A ViewType of 2 only
        /// records the mode in this method; the drawing happens only for mode 1.
        /// </summary>
        public void StitchPreview(int ViewType = 1)
        {
            Cursor.Current = Cursors.WaitCursor;
            // The pointer tool is forced so no editing tool stays active over a preview image.
            ActiveTool = DrawToolType.Pointer;

            if (_previewType != 0)
            {
                _previewType = 0;
                picWorkArea.Image.Dispose();
                picWorkArea.Image = null;
            }
            else
            {
                _previewType = ViewType;        // 0:None, 1:2D, 2:3D
            }
            // Leaving preview puts every ordered stitch back into edit rendering (jumps shown,
            // preview style off) and frees any 3D bitmap before repainting.
            if (_previewType == 0)
            {
                List<shapeStitch> StitchOrderList = GraphicsData.GetStitchOrderList(false);
                for (int i = 0; i < StitchOrderList.Count; i++)
                {
                    StitchOrderList[i].bDrawJump = true;
                    StitchOrderList[i].bPreviewStitch = false;
                }
                if (_bmp3D != null) { _bmp3D.Dispose(); _bmp3D = null; }
                Refresh();
            }

            if (_previewType == 1)
            {
                DrawStitchPreview();
            }

            Cursor.Current = Cursors.Arrow;
        }

        /// <summary>
        /// Renders the 2D preview into an off-screen bitmap the size of picWorkArea and shows it as
        /// the picture box image. The layers go hoop, then fabric, then each stitch in stitch order
        /// with jumps hidden, plus needles when bShowNeedle is set. Outside 2D mode it resets the
        /// stitches to edit rendering instead.
        /// </summary>
        public void DrawStitchPreview()
        {
            List<shapeStitch> StitchOrderList = GraphicsData.GetStitchOrderList(false);
            if (_previewType == 1)
            {
                if (StitchOrderList.Count > 0)
                {
                    Bitmap bmp2D = new Bitmap(this.picWorkArea.Width, this.picWorkArea.Height);
                    Graphics g = Graphics.FromImage(bmp2D);
                    DrawHoop(g, _zoomScale, _pan);
                    DrawFabric(g, _zoomScale, _pan);

                    for (int i = 0; i < StitchOrderList.Count; i++)
                    {
                        // These flags stay set on the shared stitch objects after drawing.
                        // StitchPreview or the else branch below clears them again.
                        StitchOrderList[i].bDrawJump = false;
                        StitchOrderList[i].bPreviewStitch = true;
                        StitchOrderList[i].Draw(g, _zoomScale, _pan);
                        if (bShowNeedle)
                        {
                            StitchOrderList[i].DrawNeedle(g, _zoomScale, _pan);
                        }
                    }
                    picWorkArea.Image = bmp2D;
                }
                else // No graphics have been written. View previous
                {
                    // With nothing to preview the mode falls back to 0, so the next StitchPreview
                    // call toggles preview on again rather than off.
                    _previewType = 0;    // View none. Closed
                }
            }
            else
            {
                for (int i = 0; i < StitchOrderList.Count; i++)
                {
                    StitchOrderList[i].bDrawJump = true;
                    StitchOrderList[i].bPreviewStitch = false;
                }
                Refresh();
            }
        }

        /// <summary>
        /// Draws the fabric area as a dashed light-blue outline, filled with FabricPattern when one
        /// is set, and only while the hoop is visible. When bRotateHoop is set, the current hoop's
        /// width and height are swapped and the rectangle is centred on the origin. Example: a
        /// 100×60 hoop at scale 1 gives the rectangle (-30, -50, 60, 100). Otherwise _hoopRectangle
        /// is used as is. Any exception is swallowed, so the fabric is simply not drawn.
        /// </summary>
        private void DrawFabric(Graphics g, float ZoomFactor, PointF Pan)
        {
            try
            {
                if (_hoopVisible)
                {
                    Pen p = new Pen(Color.LightBlue);
                    p.DashStyle = DashStyle.Dash;

                    GraphicsPath gp = new GraphicsPath();
                    if (bRotateHoop)
                    {
                        float fw = _hoopData[_currHoopIdx].Width * _realScaleX;
                        float fh = _hoopData[_currHoopIdx].Height * _realScaleY;
                        RectangleF rc = new RectangleF(-(fh / 2.0f), -(fw / 2.0f), fh, fw);
                        gp.AddRectangle(rc);
                    }
                    else
                    {
                        gp.AddRectangle(_hoopRectangle);
                    }

                    Matrix tr = new Matrix();
                    tr.Scale(ZoomFactor, ZoomFactor, MatrixOrder.Append);
                    tr.Translate(Pan.X, Pan.Y, MatrixOrder.Append);
                    gp.Transform(tr);
                    if (FabricPattern != null)
                    {
                        TextureBrush brush = new TextureBrush(FabricPattern);
                        // The texture is scaled by the zoom so the fabric pattern grows and
                        // shrinks with the view.
                        brush.ScaleTransform(ZoomFactor, ZoomFactor);
                        g.FillPath(brush, gp);
                    }
                    g.DrawPath(p, gp);
                    gp.Dispose();
                }
            }
            catch { }

        }

        /// <summary>
        /// Returns true as soon as any ordered stitch's data extents reach past a side of
        /// _hoopRectangle, and false for an empty list. The rotated-hoop size used in DrawFabric
        /// plays no part here.
        /// </summary>
        private bool IsStitchOutHoop()
        {
            bool bRet = false;
            float MinX, MaxX, MinY, MaxY;
            List<shapeStitch> StitchOrderList = GraphicsData.GetStitchOrderList(false);
            for (int i = 0; i < StitchOrderList.Count; i++)
            {
                StitchOrderList[i].GetDataSize(out MinX, out MaxX, out MinY, out MaxY);
                if (MinX < _hoopRectangle.X) return true;
                if (MaxX > _hoopRectangle.X + _hoopRectangle.Width) return true;
                if (MinY < _hoopRectangle.Y) return true;
                if (MaxY > _hoopRectangle.Y + _hoopRectangle.Height) return true;
            }
            return bRet;
        }

        /// <summary>
        /// Rebuilds point data only when bBuildData is set, and repaints only when GraphicsData
        /// reports that something was built.
        /// </summary>
        public void BuildPointsData()
        {
            if (bBuildData)
            {
                Cursor.Current = Cursors.WaitCursor;
                if (GraphicsData.BuildPointsData(bMultiPointsTool)) Refresh();
                Cursor.Current = Cursors.Default;
            }
        }
        #endregion

        #region Stitch Run
        /// <summary>
        /// Toggles sew playback and returns the new state. Starting it clears the picture image,
        /// selects run type 2, and loads the sew data. If loading fails, both _runStitch and
        /// _runAuto are reset, so a failed start leaves playback off.
        /// </summary>
        public bool RunSew()
        {
            picWorkArea.Image = null;
            _runStitch = !_runStitch;
            _runType = 2;   // Stitch
            ActiveTool = DrawToolType.Pointer;
            Refresh();

            if (_runStitch)
            {
                if (GetSewData())
                {
                    // The index is reset to 0 so automatic playback begins before the first
                    // stitch. The manual buttons use 1 as their lowest index.
                    GraphicsData.SewData.SewIdx = 0;
                    _runAuto = true;
                }
                else
                {
                    _runStitch = false;
                    _runAuto = false;
                }
            }

            return _runStitch;
        }

        /// <summary>
        /// Sew data is only produced when running as MotifDesigner, from motif path data at the
        /// current real and unit scales. Every other app type gets false, which stops RunSew from
        /// starting.
        /// </summary>
        public bool GetSewData()
        {
            bool bRet = false;

            if (AppName == AppType.MotifDesigner)
            {
                bRet = GraphicsData.GetMotifPathData(_realScaleX, _unitScale);
            }

            return bRet;
        }

        /// <summary>
        /// The step methods keep SewIdx within 1..SewCount and then redraw. Each returns DrawSew's
        /// answer, which is false once the last stitch is reached.
        /// </summary>
        public bool RunFirstSew()
        {
            this.GraphicsData.SewData.SewIdx = 1;
            return DrawSew();
        }

        public bool RunLastSew()
        {
            this.GraphicsData.SewData.SewIdx = this.GraphicsData.SewData.SewCount;
            return DrawSew();
        }

        /// <summary>
        /// Example with SewCount 10: index 8 steps to 9. From 9 the test 10 &lt; 10 fails, so the
        /// index is clamped to 10. It stays at 10 after that.
        /// </summary>
        public bool RunNextSew()
        {
            if (GraphicsData.SewData.SewIdx + 1 < GraphicsData.SewData.SewCount)
            {
                GraphicsData.SewData.SewIdx++;
            }
            else
            {
                GraphicsData.SewData.SewIdx = GraphicsData.SewData.SewCount;
            }
            return DrawSew();
        }

        /// <summary>
        /// Example: index 5 steps to 4. From 2 the test 1 &gt; 1 fails, so the index is set to 1.
        /// Index 0, left by RunSew, also jumps to 1.
        /// </summary>
        public bool RunPreviousSew()
        {
            if (GraphicsData.SewData.SewIdx - 1 > 1)
            {
                GraphicsData.SewData.SewIdx--;
            }
            else
            {
                GraphicsData.SewData.SewIdx = 1;
            }
            return DrawSew();
        }

        /// <summary>
        /// Renders the sew state up to SewIdx into a new bitmap: back colour, hoop, background,
        /// then SewData's drawing. The bitmap replaces the picture box image. Returns false and
        /// stops auto-run once SewIdx has reached SewCount, which callers can use to end a playback
        /// loop.
        /// </summary>
        public bool DrawSew()
        {
            Cursor.Current = Cursors.Default;

            // Run One Stitch
            Bitmap bmp = new Bitmap(picWorkArea.Width, picWorkArea.Height);
            Graphics g = Graphics.FromImage(bmp);
            g.Clear(this.picWorkArea.BackColor);

            DrawHoop(g, _zoomScale, _pan);
            DrawBackground(g);

            PointF StitchPt = new PointF(0, 0);
            // When SewData reports a current needle position, it is converted for _stitchPoint by
            // dividing by the real scale and multiplying by 0.1. Example: X 250 with _realScaleX
            // 2.5 gives 10.
            if (GraphicsData.SewData.Draw(g, _zoomScale, _pan, _realScaleX, _realScaleY, _showNeedle, ref StitchPt))
            {
                _stitchPoint.X = StitchPt.X / _realScaleX * 0.1f;
                _stitchPoint.Y = StitchPt.Y / _realScaleY * 0.1f;
            }

            g.Dispose();
            // The new image is assigned before the old one is disposed, so the picture box never
            // refers to a disposed bitmap.
            var oldImage = picWorkArea.Image;
            picWorkArea.Image = bmp;
            if (oldImage != null && oldImage != bmp) oldImage.Dispose();

            if (GraphicsData.SewData.SewIdx >= GraphicsData.SewData.SewCount)
            {
                _runAuto = false;
                return false;
            }
            else
            {
                return true;
            }

        }

        /// <summary>
        /// Refreshes the derived data in a fixed order: rebuild points first, then the motif
        /// preview, region marks and mark preview, which are presumably built from those points.
        /// </summary>
        internal void UpdateRelatedData()
        {
            BuildPointsData();
            UpdateMotifPreview();
            RemarkRegion();
            UpdateMarkPreview();
        }
        #endregion

        /// <summary>
        /// The colour processing of the selected picture, through frmImageEditor; one undo step.
        /// </summary>
        public void EditImage()
        {
            // Anything other than a single selected image makes this a no-op.
            shapeImage img = GraphicsData.GetSelectedObject() as shapeImage;
            if (img == null)
            {
                return;
            }

            frmImageEditor dlg = new frmImageEditor();
            dlg.ImageType = img.ImageType;
            dlg.Transparence = img.Transparence;
            dlg.Brightness = img.Brightness;
            dlg.Contrast = img.Contrast;
            if (dlg.ShowDialog(this) == DialogResult.OK)
            {
                // The old size, edit rectangle and parameters are captured before
                // SetDrawImageParameter changes them. The undo record then holds each value as an
                // old/new pair.
                RectangleF oldSize = img.SizeRectangle;
                RectangleF editRect = img.EditRectangle;
                ImageHandler.ImageProcessType oldType = img.ImageType;
                int oldTransparence = img.Transparence, oldBrightness = img.Brightness, oldContrast = img.Contrast;

                img.SetDrawImageParameter(dlg.ImageType, editRect, dlg.Brightness, dlg.Transparence, dlg.Contrast);
                GraphicsData.AddToUndoBuffer_ImageParameter(img, GraphicsData.GetNewUndoID(),
                    oldSize, img.SizeRectangle, editRect, img.EditRectangle, oldType, img.ImageType,
                    oldTransparence, img.Transparence, oldBrightness, img.Brightness, oldContrast, img.Contrast);
                Refresh();
            }
            // Cancelling the dialog changes nothing and adds no undo entry.
            dlg.Dispose();
        }

        #region Check Image Color Number
        /// <summary>
        /// Ensures the image's colour count is known and asks the user to reduce it when it is
        /// above 50. Returns false when the user cancels or an exception occurs. Yes opens the
        /// image editor and No continues, and both return true.
        /// </summary>
        public bool CheckImageColorNum(shapeImage ImageObj)
        {
            try
            {
                int colorNum = ImageObj.ColorNum;
                // A stored count of 0 means "not yet counted". Because a null OrgImage counts as
                // 0, such an image is recounted on every call.
                if (colorNum == 0)
                {
                    // The wait panel is centred in the client area and the mouse is moved to its
                    // middle. Example: a 200 px panel in an 800 px client gets Left 300, and the
                    // cursor goes to x 400.
                    bWaiting = true;
                    // Keep Center operate
                    panCheckColor.Left = (int)((ClientSize.Width - panCheckColor.Width) * 0.5f);
                    panCheckColor.Top = (int)((ClientSize.Height - panCheckColor.Height) * 0.5f);
                    int xx = (int)(panCheckColor.Left + panCheckColor.Width * 0.5f);
                    int yy = (int)(panCheckColor.Top + panCheckColor.Height * 0.5f);
                    Cursor.Position = this.PointToScreen(new Point(xx, yy));

                    panCheckColor.Visible = true;
                    Refresh();

                    Cursor.Current = Cursors.WaitCursor;
                    ParentForm.Cursor = Cursors.WaitCursor;
                    colorNum = GetBitmapColorNum(ImageObj.OrgImage);
                    // The count is cached on the image so later checks skip the slow pixel scan.
                    ImageObj.ColorNum = colorNum;
                    panCheckColor.Visible = false;
                    ParentForm.Cursor = Cursors.Arrow;
                    Cursor.Current = Cursors.Arrow;
                    bWaiting = false;
                }

                if (colorNum > 50)
                {
                    DialogResult resp = MessageBox.Show("This image contains too many colors (" + colorNum + 
                        "), Recommends reducing the number of colors !", "Warning", 
                        MessageBoxButtons.YesNoCancel, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                    if (resp == DialogResult.Yes)
                    {
                        EditImage();
                    }
                    else if (resp == DialogResult.Cancel)
                    {
                        return false;
                    }
                }

                return true;
            }
            catch { }

            return false;
        }

        /// <summary>
        /// Counts the distinct pixel colours by reading every pixel into a set, so the cost grows
        /// with width × height. A null image or any exception gives 0.
        /// </summary>
        public int GetBitmapColorNum(Bitmap srcImage)
        {
            int ret = 0;
            try
            {
                if (srcImage != null)
                {
                    HashSet<Color> ColorList = new HashSet<Color>();
                    for (int xx = 0; xx < srcImage.Width; xx++)
                    {
                        for (int yy = 0; yy < srcImage.Height; yy++)
                        {
                            ColorList.Add(srcImage.GetPixel(xx, yy));
                        }
                        // Messages are pumped after each column so the window, including the wait
                        // panel, keeps painting during a long scan.
                        Application.DoEvents();
                    }
                    ret = ColorList.Count;
                }
            }
            catch { }
            return ret;
        }
        #endregion

        #region Lock Setting
        /// <summary>
        /// The flag is kept locally, and GraphicsData applies the lock to the objects themselves.
        /// </summary>
        public void LockAllImage(bool bLock)
        {
            _allImageLocked = bLock;
            GraphicsData.LockAllImage(bLock);
            Refresh();
        }

        /// <summary>
        /// Sets Locked on every stitch layer by index, from 0 up to StitchLayerCount.
        /// </summary>
        public void LockAllStitch(bool bLock)
        {
            for (int i = 0; i < GraphicsData.StitchLayerCount; ++i)
            {
                GraphicsData.GetStitchObject(i).Locked = bLock;
            }
            Refresh();
        }
        #endregion

        #region LockAll, UnlockAll
        /// <summary>
        /// One switch for every object kind: true locks all, false unlocks all, then the view
        /// repaints.
        /// </summary>
        public void LockAllObjects(bool bLock)
        {
            if (bLock) GraphicsData.LockAll();
            else GraphicsData.UnlockAll();
            Refresh();
        }

        #endregion

        #region Get Image Bezier Outline
        public void GetImageBezierOutline()
        {
            GraphicsData.GetImageBezierOutline();
        }
        #endregion

        #region Save and Read Special IMF File
        /// <summary>
        /// Creates or overwrites the file, writes the IMFFileID and IMFFileVersion headers with
        /// BinaryWriter's length-prefixed strings, then lets GraphicsData write the body at the
        /// current real scales. ReadIMF expects the headers in this order. Any failure shows a
        /// message, closes the stream if it was opened, and returns false.
        /// </summary>
        public bool WriteIMF(string FileName)
        {
            FileStream ss = null;
            try
            {
                ss = File.Open(FileName, FileMode.Create);
                BinaryWriter bw = new BinaryWriter(ss);
                bw.Write(IMFFileID);
                bw.Write(IMFFileVersion);
                GraphicsData.WriteSpecialImageFile(bw, _realScaleX, _realScaleY);
                ss.Close();
                return true;
            }
            catch (Exception ee)
            {
                MessageBox.Show("Exception:" + ee.Message, "WriteIMF Error");
                if (ss != null) ss.Close();
                return false;
            }
        }

        /// <summary>
        /// Reads an IMF file written by WriteIMF. Each early exit shows a message and returns
        /// false.
        /// </summary>
        public bool ReadIMF(string FileName)
        {
            FileStream ss = null;
            try
            {
                ActiveTool = DrawToolType.Pointer;
                ss = File.OpenRead(FileName);
                BinaryReader br = new BinaryReader(ss);
                // PeekChar returns -1 at end of stream, so an empty file is rejected here before
                // ReadString would throw.
                if (br.PeekChar() < 1)
                {
                    MessageBox.Show("The file is empty !", "Open Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    br.Close();
                    return false;
                }
                string FileId = br.ReadString();
                if (FileId != IMFFileID)
                {
                    MessageBox.Show("The file format is not available !", "Open Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    br.Close();
                    return false;
                }

                string Ver = br.ReadString();
                // Only version "1.0" is accepted; any other version string is rejected as an
                // unavailable format.
                if (Ver == "1.0")
                {
                    if (!GraphicsData.ReadSpecialImageFile(br, _realScaleX, _realScaleY, Ver))
                    {
                        MessageBox.Show("This sed-file format is incorrect !", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        ss.Close();
                        return false;
                    }
                }
                else
                {
                    MessageBox.Show("The file format is not available !", "Open Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    br.Close();
                    return false;
                }
                Refresh();
                return true;
            }
            catch (Exception ee)
            {
                MessageBox.Show("Exception:" + ee.Message, "ReadIMF Error");
                if (ss != null) ss.Close();
                // The view is repainted even on failure, since GraphicsData may already have taken
                // in part of the file.
                Refresh();
                return false;
            }
        }
        #endregion

        #region Save As Image (extend menu
        /// <summary>
        /// Exports the current selection when anything is selected, and all design objects
        /// otherwise. The bitmap goes to the export dialog. A null bitmap means there was nothing
        /// to draw, and the user is warned instead.
        /// </summary>
        public void SaveObjectToImageFile()
        {
            try
            {
                bool bExportSelection = GraphicsData.SelectionCount > 0;
                Bitmap bmp = GraphicsData.CreateObjectsBitmap(bExportSelection, bShowNeedle);
                if (bmp != null)
                {
                    frmExportImage fr = new frmExportImage(this, bmp, bExportSelection);
                    fr.ShowDialog();
                }
                else
                {
                    string sTitle = "Warning";
                    string sMsg = "There is no Design Object to export !";
                    // Localized texts are used when a language is loaded. An empty lookup result
                    // keeps the English default.
                    if (Settings.curLanguage != null)
                    {
                        string s = Settings.curLanguage.ApplyMessage("MsgTip_Warning");
                        sTitle = (s == "") ? sTitle : s;
                        s = Settings.curLanguage.ApplyMessage("Msg_NoDesignToExport");
                        sMsg = (s == "") ? sMsg : s;
                    }
                    MessageBox.Show(sMsg, sTitle, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }
            catch { }
        }
        #endregion

        #region Combine Shapes
        /// <summary>
        /// Combines exactly two selected shapes through the shape editor dialog. Each resulting
        /// point list becomes a new closed, filled shape: a polyline or a Bezier, as the dialog
        /// chose. Any other selection count does nothing. Errors are reported in a message box.
        /// </summary>
        public void CombineShapes()
        {
            try
            {
                List<GraphicShape> curObjList = GraphicsData.GetSelectedObjectsForCombine();
                if (curObjList.Count == 2)
                {
                    bool bDeleteSource = true;
                    bool bPolylineType = false;
                    List<List<PointF>> CombinePtsList = new List<List<PointF>>();

                    Cursor.Current = Cursors.WaitCursor;
                    frmShapeEditor dr = new frmShapeEditor(curObjList[0], curObjList[1], this);
                    if (dr.ShowDialog() == DialogResult.OK)
                    {
                        CombinePtsList = dr.CombinePtsList;
                        bPolylineType = dr.bPolylineType;
                        bDeleteSource = dr.bDeleteSource;
                    }
                    dr.Dispose();

                    // If the dialog was cancelled, CombinePtsList stays empty and nothing is
                    // changed.
                    if (CombinePtsList.Count > 0)
                    {
                        // The fill colour is read before the sources may be deleted, and every
                        // result shape inherits the first source's fill.
                        Color curFillColor = curObjList[0].FillColor;
                        // One undo ID covers the optional deletion and all new shapes, so they are
                        // recorded as a single step.
                        int id = GraphicsData.GetNewUndoID();

                        if (bDeleteSource)
                        {
                            GraphicsData.DeleteSelection(id);
                        }

                        // Clearing the selection first means only the newly added shapes end up
                        // selected.
                        GraphicsData.UnselectAll();

                        foreach (List<PointF> Pts in CombinePtsList)
                        {
                            shapePolyline newObj;
                            if (bPolylineType)
                            {
                                newObj = new shapePolyline(Pts, Color.Black, 1, true);
                                newObj.NewSizeData();
                                newObj.Selected = true;
                                newObj.ClosePath = true;
                                newObj.FillColor = curFillColor;
                                newObj.FillObject(true);
                                newObj.ID = GraphicsData.GetAvailableID();
                                GraphicsData.Add(newObj);
                                // add to undo buffer
                                GraphicsData.AddToUndoBuffer(
                                    newObj,
                                    OPType.New,
                                    id,
                                    -1,
                                    0);
                            }
                            else
                            {
                                shapeBezier newObj2 = new shapeBezier(Pts, Color.Black); // Vector
                                newObj2.NewSizeData();
                                newObj2.Selected = true;
                                newObj2.CloseObjectPath(true);

                                newObj2.FillColor = curFillColor;
                                newObj2.FillObject(true);
                                // CloseObjectPath has already closed the Bezier; CanClosePath is
                                // then turned off for it.
                                newObj2.CanClosePath = false;
                                newObj2.ID = GraphicsData.GetAvailableID();
                                GraphicsData.Add(newObj2);
                                // add to undo buffer
                                GraphicsData.AddToUndoBuffer(
                                    newObj2,
                                    OPType.New,
                                    id,
                                    -1,
                                    0);
                            }

                        }
                        Refresh();
                    }
                }
            }
            catch (Exception er)
            {
                MessageBox.Show("Error : " + er.Message, "Combine Shapes");
            }
        }
        #endregion Combine Shapes
    }
}
