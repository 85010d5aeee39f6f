/*
 * Paints the stitching canvas of a picture box. Each pass draws into a cached off-screen bitmap,
 * sp_image, and then copies that bitmap onto the control's Graphics in one step. The shared field
 * stage decides what is drawn. In stage 3 the picture image is shown with start, end or center
 * markers for the first selected block and the first selected outline. In stage 4 the image is
 * replaced by a preview of the computed stitches of Blocks and OutLines, in ShapeIDList order when
 * that list is filled. Model coordinates are multiplied by zoom_scale and shifted by
 * clsFunction.Pan, and any exception ends the pass silently in the empty catch.
 */
#region using ..

using CommonLib;
using static CommonLib.ZH_StitchGlobal;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

#region 繪圖類別設置別稱
using DPoint = System.Drawing.PointF;
using DRect = System.Drawing.RectangleF;
using DPen = System.Drawing.Pen;
using DSize = System.Drawing.SizeF;
using DColor = System.Drawing.Color;
using DBrush = System.Drawing.Brush;
using DBrushes = System.Drawing.Brushes;
#endregion
#endregion

namespace PicStitch
{
    public partial class StitchUnit : IDisposable
    {
        /// <summary>
        /// 顯示端-繪圖功能
        /// </summary>
        private void ImageControl_Paint(object sender, PaintEventArgs e)
        {
            // The whole pass sits in one try with an empty catch. A failure anywhere ends drawing
            // for this pass without a message, and the copy to the screen at the end is not
            // reached. Such failures include an index past the end of a list, an
            // InvalidCastException from Convert.ChangeType, or an OverflowException from
            // Convert.ToInt16.
            try
            {
                // The buffer is kept across paints and is reallocated only when the picture
                // image's size changes, so it matches _pic.Image pixel for pixel. Reading
                // _pic.Image.Size here requires an image to be set.
                if (sp_image == null || sp_image.Size != _pic.Image.Size)
                    sp_image = new Bitmap(_pic.Image.Width, _pic.Image.Height);
                // A new Graphics is opened on the buffer every pass. It is disposed only after the
                // buffer has been copied to the screen at the end of the method.
                Graphics g = Graphics.FromImage(sp_image);
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                // High-quality smoothing anti-aliases the markers and lines. Nearest-neighbour
                // interpolation keeps bitmap pixels hard-edged instead of blended.
                g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;

                #region 底層繪製底圖
                // The image is drawn before the pan transform is set, so it lands at the buffer
                // origin unshifted. In every stage other than 3 the buffer is filled with the
                // background color ARGB(255,240,250,255) instead; stage 4 and the final screen
                // clear reuse this color.
                if (stage == 3 && _pic.Image != null)
                    g.DrawImage(_pic.Image, 0, 0);
                else
                    g.Clear(Color.FromArgb(255, 240, 250, 255));
                #endregion

                #region 修正圖面偏移
                // From here on every drawing call is offset by clsFunction.Pan. Graphics.Clear
                // ignores the transform, so the clears further down still cover the whole buffer.
                System.Drawing.Drawing2D.Matrix m = new System.Drawing.Drawing2D.Matrix();
                m.Translate(clsFunction.Pan.X, clsFunction.Pan.Y);
                g.Transform = m;
                #endregion

                #region 選區階段
                // Selection markers. Model points are scaled by zoom_scale and rounded to integer
                // pixels. A stored point equal to PointF.Empty, which is exactly (0,0), counts as
                // not set and is replaced by a fallback location.
                if (stage == 3)
                {
                    int x,y;
                    // This red dashed pen draws the outer ring of a marker that shows a fallback
                    // location instead of a stored point.
                    DPen tt = new DPen(Color.Red);
                    tt.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;

                    // Only the first selected block is marked. Its parameters come from the first
                    // entry of Selected_BlockPara, so that list must be non-empty whenever
                    // Selected_BlockIdx is.
                    if (Selected_BlockIdx.Count > 0)
                    {
                        BlockStitchPara bsPara = Selected_BlockPara[0].StitchPara;
                        // The center point takes priority. When ShowCenterPoint is on and a center
                        // is stored, no start or end markers are drawn, even if
                        // ShowBlockStartEndPoint is on.
                        if (ShowCenterPoint && bsPara.CenterP!=DPoint.Empty)
                        {
                            // Convert.ToInt16 rounds to the nearest integer, with halves going to
                            // even, and throws for results outside -32768..32767. Example:
                            // CenterP.X = 120.4 at zoom_scale 2.5 gives 301. The filled disc then
                            // spans x 296 to 306, and the two rings are 12 and 14 pixels wide
                            // around the same center.
                            x = Convert.ToInt16(bsPara.CenterP.X * zoom_scale);
                            y = Convert.ToInt16(bsPara.CenterP.Y * zoom_scale);
                            // Each marker is three concentric shapes centered on (x,y): a 10-pixel
                            // core, a white 2-pixel ring 12 pixels across, and a thin ring 14
                            // pixels across.
                            g.FillEllipse(new SolidBrush(Color.Black), new Rectangle(x - 5, y - 5, 10, 10));
                            g.DrawEllipse(new Pen(Color.White, 2), new Rectangle(x - 6, y - 6, 12, 12));
                            g.DrawEllipse(new Pen(Color.Black, 1), new Rectangle(x - 7, y - 7, 14, 14));                        
                        }
                        else if(ShowBlockStartEndPoint)
                        {
                            //起點呈現
                            if (bsPara.StartP==DPoint.Empty)
                            {
                                // With no stored start point, the marker falls back to the first
                                // point of the first linked curve of the block's first region
                                // outline. Its red core and dashed outer ring set it apart from a
                                // stored point.
                                DPoint tmpP = this.Block_Outline[Selected_BlockIdx[0]].Region_Outline[0].LinkedCPsF[0][0];
                                x = Convert.ToInt16(tmpP.X * zoom_scale);
                                y = Convert.ToInt16(tmpP.Y * zoom_scale);
                                g.DrawEllipse(new Pen(Color.Red, 1), new Rectangle(x - 5, y - 5, 10, 10));
                                g.DrawEllipse(new Pen(Color.White, 2), new Rectangle(x - 6, y - 6, 12, 12));
                                g.DrawEllipse(tt, new Rectangle(x - 7, y - 7, 14, 14));
                            }
                            else
                            {
                                // A stored start point is drawn as a hollow black circle, while a
                                // stored end point is drawn filled. This lets the two be told
                                // apart when both are set.
                                x = Convert.ToInt16(bsPara.StartP.X * zoom_scale);
                                y = Convert.ToInt16(bsPara.StartP.Y * zoom_scale);
                                g.DrawEllipse(new Pen(Color.Black, 2), new Rectangle(x - 5, y - 5, 10, 10));
                                g.DrawEllipse(new Pen(Color.White, 2), new Rectangle(x - 6, y - 6, 12, 12));
                                g.DrawEllipse(new Pen(Color.Black, 1), new Rectangle(x - 7, y - 7, 14, 14));
                            }

                            //終點呈現
                            if (bsPara.EndP == DPoint.Empty)
                            {
                                // The end fallback uses the same outline point as the start
                                // fallback. With neither point stored, the two markers coincide.
                                DPoint tmpP = this.Block_Outline[Selected_BlockIdx[0]].Region_Outline[0].LinkedCPsF[0][0];
                                x = Convert.ToInt16(tmpP.X * zoom_scale);
                                y = Convert.ToInt16(tmpP.Y * zoom_scale);
                                g.DrawEllipse(new Pen(Color.Red, 1), new Rectangle(x - 5, y - 5, 10, 10));
                                g.DrawEllipse(new Pen(Color.White, 2), new Rectangle(x - 6, y - 6, 12, 12));
                                g.DrawEllipse(tt, new Rectangle(x - 7, y - 7, 14, 14));
                            }
                            else
                            {
                                x = Convert.ToInt16(bsPara.EndP.X * zoom_scale);
                                y = Convert.ToInt16(bsPara.EndP.Y * zoom_scale);
                                g.FillEllipse(new SolidBrush(Color.Black), new Rectangle(x - 5, y - 5, 10, 10));
                                g.DrawEllipse(new Pen(Color.White, 2), new Rectangle(x - 6, y - 6, 12, 12));
                                g.DrawEllipse(new Pen(Color.Black, 1), new Rectangle(x - 7, y - 7, 14, 14));
                            }
                        }
                    }

                    // Outline markers do not depend on the block markers above, and both may be
                    // drawn in the same pass; outlines use squares instead of circles. Either an
                    // indexed outline or a linked outline triggers them, but the parameters are
                    // read from Selected_OutlinePara[0] in both cases.
                    if (ShowOutlineStartEndPoint && (Selected_OutlineIdx.Count > 0 || Selected_LinkOutline.Count >0 ))
                    {
                        // bsPara here holds the LineStitchPara of the first selected outline, not
                        // block parameters.
                        LineStitchPara bsPara = Selected_OutlinePara[0].StitchPara;
                        //起點呈現
                        if (bsPara.StartP == DPoint.Empty)
                        {
                            // An indexed outline takes precedence: its fallback is the first
                            // control point of CPsF at that index. Only when no index is selected
                            // is the first point of the first linked outline's O_CPsF used.
                            if (Selected_OutlineIdx.Count>0)
                            {
                                x = Convert.ToInt16(this.CPsF[Selected_OutlineIdx[0]][0].X * zoom_scale);
                                y = Convert.ToInt16(this.CPsF[Selected_OutlineIdx[0]][0].Y * zoom_scale);
                            }  
                            else
                            {
                                x= Convert.ToInt16(this.Selected_LinkOutline[0].O_CPsF[0].X * zoom_scale);
                                y= Convert.ToInt16(this.Selected_LinkOutline[0].O_CPsF[0].Y * zoom_scale);
                            }
                            
                            // Same three-ring pattern as the block markers, in square form: a red
                            // core, a white ring, and a dashed red outer ring for a fallback
                            // point.
                            g.DrawRectangle(new Pen(Color.Red, 1), new Rectangle(x - 5, y - 5, 10, 10));
                            g.DrawRectangle(new Pen(Color.White, 2), new Rectangle(x - 6, y - 6, 12, 12));
                            g.DrawRectangle(tt, new Rectangle(x - 7, y - 7, 14, 14));
                        }
                        else
                        {
                            // A stored start point gives hollow black squares. The stored end
                            // point below gets a filled black core instead.
                            x = Convert.ToInt16(bsPara.StartP.X * zoom_scale);
                            y = Convert.ToInt16(bsPara.StartP.Y * zoom_scale);
                            g.DrawRectangle(new Pen(Color.Black, 2), new Rectangle(x - 5, y - 5, 10, 10));
                            g.DrawRectangle(new Pen(Color.White, 2), new Rectangle(x - 6, y - 6, 12, 12));
                            g.DrawRectangle(new Pen(Color.Black, 1), new Rectangle(x - 7, y - 7, 14, 14));
                        }

                        //終點呈現
                        if (bsPara.EndP == DPoint.Empty)
                        {
                            // The end fallback follows the same rule as the start fallback, so
                            // with neither stored both squares land on the same point.
                            if (Selected_OutlineIdx.Count > 0)
                            {
                                x = Convert.ToInt16(this.CPsF[Selected_OutlineIdx[0]][0].X * zoom_scale);
                                y = Convert.ToInt16(this.CPsF[Selected_OutlineIdx[0]][0].Y * zoom_scale);
                            }
                            else
                            {
                                x = Convert.ToInt16(this.Selected_LinkOutline[0].O_CPsF[0].X * zoom_scale);
                                y = Convert.ToInt16(this.Selected_LinkOutline[0].O_CPsF[0].Y * zoom_scale);
                            }

                            g.DrawRectangle(new Pen(Color.Red, 1), new Rectangle(x - 5, y - 5, 10, 10));
                            g.DrawRectangle(new Pen(Color.White, 2), new Rectangle(x - 6, y - 6, 12, 12));
                            g.DrawRectangle(tt, new Rectangle(x - 7, y - 7, 14, 14));
                        }
                        else
                        {
                            x = Convert.ToInt16(bsPara.EndP.X * zoom_scale);
                            y = Convert.ToInt16(bsPara.EndP.Y * zoom_scale);
                            g.FillRectangle(new SolidBrush(Color.Black), new Rectangle(x - 5, y - 5, 10, 10));
                            g.DrawRectangle(new Pen(Color.White, 2), new Rectangle(x - 6, y - 6, 12, 12));
                            g.DrawRectangle(new Pen(Color.Black, 1), new Rectangle(x - 7, y - 7, 14, 14));
                        }

                    }
                }
                #endregion

                #region 刺繡階段
                // Local switch for the diagnostic geometry layer below. Only the code inside its
                // if block depends on it; the ordered stitch preview after it is drawn either way.
                bool blnShowTAN = false;
                if (stage == 4)
                {
                    // Stage 4 shows no picture image. The buffer is reset to the background before
                    // the preview is drawn.
                    g.Clear(Color.FromArgb(255, 240, 250, 255));
                    // startp and endp carry the previous stitch point from one loop step to the
                    // next. Each stitch path below is therefore drawn as a chain of segments, each
                    // starting where the last ended.
                    DPoint startp = DPoint.Empty;
                    DPoint endp;

                    // Both pens start gray but are recolored later by circle blocks, underlays and
                    // stitch points. Each color stays on the pen for later shapes in the same pass
                    // until it is reassigned. Both pens are disposed at the end of stage 4.
                    Pen redpen = new Pen(Color.Gray,1);//皆是輪廓線所使用
                    Pen bluepen = new Pen(Color.Gray, 1);//皆是輪廓線所使用
                    bluepen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                    // DashPattern lengths are multiples of the pen width, so with this 1-pixel pen
                    // the pattern {4,3} gives 4-pixel dashes and 3-pixel gaps.
                    bluepen.DashPattern = new float[] {4,3 };

                    if (blnShowTAN)
                    {                    
                        // The radial and circle branches below recolor dotpen segment by segment
                        // from per-contour color tables.
                        Pen dotpen = new Pen(Color.LightCoral, 2);
                        for (int i=0;i< Blocks.Count;i ++)
                        {
                            // Key and NormalFill blocks share the FillStitch geometry, so both are
                            // drawn by this branch.
                            if (Blocks[i].StitchType == BlockStitchOptionType.Key || Blocks[i].StitchType == BlockStitchOptionType.NormalFill)
                            {
                                // Convert.ChangeType returns the object itself when its runtime
                                // type is exactly FillStitch. Otherwise it throws, and the outer
                                // catch absorbs the error.
                                FillStitch fks = (FillStitch)Convert.ChangeType(Blocks[i], typeof(FillStitch));
                                
                                // DrawBeziers needs 1 + 3n points per array (4, 7, 10, ...), so
                                // every control-point list in CPs must have such a length.
                                for (int j=0;j< fks.CPs.Count;j++)
                                    g.DrawBeziers(bluepen, clsFunction.ConvertToPointFListWithScale(fks.CPs[j], zoom_scale).ToArray());


                                //顯示TAN
                                for (int j = 0; j < fks.TAN_points.Count; j++)
                                {
                                    for (int k = 0; k < fks.TAN_points[j].Count; k++)
                                    {
                                        // Each TAN point is a 2x2 ellipse whose top-left corner
                                        // sits at the scaled point.
                                        g.DrawEllipse(Pens.Red, fks.TAN_points[j][k].P.X * zoom_scale, fks.TAN_points[j][k].P.Y * zoom_scale, 2, 2);

                                        //顯示TAN一條
                                        FillStitch.TAN_line Tl = fks.TAN_points[j][k].TAN_line;
                                        // A TAN line without cut knots is skipped. This also keeps
                                        // the first-knot and last-knot reads below in range.
                                        if (Tl.cut_knots.Count <= 0) continue;

                                        for (int l = 0; l < Tl.cut_knots.Count; l++)
                                        {
                                            // IsTANPoint is read with the same index as cut_knots,
                                            // so it needs at least as many entries. Knots marked
                                            // as TAN points are drawn red, the others blue.
                                            if (!Tl.IsTANPoint[l])
                                                g.DrawEllipse(Pens.Blue, Tl.cut_knots[l].X * zoom_scale, Tl.cut_knots[l].Y * zoom_scale, 2, 2);
                                            else
                                                g.DrawEllipse(Pens.Red, Tl.cut_knots[l].X * zoom_scale, Tl.cut_knots[l].Y * zoom_scale, 2, 2);
                                        }
                                        // The red line joins only the first and last cut knots,
                                        // spanning the knots drawn just above.
                                        PointF rstart = Tl.cut_knots[0];
                                        rstart = new PointF(rstart.X * zoom_scale, rstart.Y * zoom_scale);
                                        PointF rend = Tl.cut_knots[Tl.cut_knots.Count - 1];
                                        rend = new PointF(rend.X * zoom_scale, rend.Y * zoom_scale);
                                        g.DrawLine(Pens.Red, rstart,rend );
                                    }
                                }

                                
                            }

                            if (Blocks[i].StitchType == BlockStitchOptionType.CrossStitch)
                            {
                                CrossStitch cs = (CrossStitch)Convert.ChangeType(Blocks[i],typeof(CrossStitch));
                                Pen dpen1 = new Pen(Color.Green);
                                Pen dpen2 = new Pen(Color.Red);
                                Pen dpen3= new Pen(Color.Black);
                                for (int j=0;j<cs.CrossLine1.Count;j++)
                                {
                                    // Knots are taken in pairs (0,1), (2,3) and so on, each pair
                                    // forming one segment; lists with fewer than two knots draw
                                    // nothing. Example: five knots give k = 1 and 3, which means
                                    // segments 0-1 and 2-3, and knot 4 is left undrawn.
                                    if (cs.CrossLine1[j].cut_knots.Count<=1) continue;
                                    for (int k=1;k< cs.CrossLine1[j].cut_knots.Count;k+=2)
                                    {
                                        DPoint p1 = cs.CrossLine1[j].cut_knots[k-1];
                                        DPoint p2 = cs.CrossLine1[j].cut_knots[k];
                                        g.DrawLine(System.Drawing.Pens.DarkGoldenrod , new DPoint(p1.X * zoom_scale, p1.Y * zoom_scale), new DPoint(p2.X * zoom_scale, p2.Y * zoom_scale));
                                    }
                                }
                                // Second crossing direction, drawn with the same pairing rule as
                                // CrossLine1.
                                for (int j = 0; j < cs.CrossLine2.Count; j++)
                                {
                                    if (cs.CrossLine2[j].cut_knots.Count <= 1) continue;
                                    for (int k = 1; k < cs.CrossLine2[j].cut_knots.Count; k += 2)
                                    {
                                        DPoint p1 = cs.CrossLine2[j].cut_knots[k - 1];
                                        DPoint p2 = cs.CrossLine2[j].cut_knots[k];
                                        g.DrawLine(System.Drawing.Pens.DarkGoldenrod, new DPoint(p1.X * zoom_scale, p1.Y * zoom_scale), new DPoint(p2.X * zoom_scale, p2.Y * zoom_scale));
                                    }
                                }

                                // The contours are drawn after both sets of cross lines, so they
                                // appear on top of them.
                                for (int j = 0; j < cs.CPs.Count; j++)
                                    g.DrawBeziers(Pens.Gray, clsFunction.ConvertToPointFListWithScale(cs.CPs[j], zoom_scale).ToArray());

                            }

                            if (Blocks[i].StitchType == BlockStitchOptionType.RadialStitch)
                            {
                                RadialStitch rs = (RadialStitch)Convert.ChangeType(Blocks[i] , typeof(RadialStitch));
                                for (int j = 0; j < rs.CPs.Count; j++)
                                    g.DrawBeziers(Pens.Gray, clsFunction.ConvertToPointFListWithScale(rs.CPs[j], zoom_scale).ToArray());
                                // The table holds one random color per contour index plus one
                                // extra slot. Random is created anew on each paint, so these
                                // colors change with every repaint. 255 * NextDouble() is below
                                // 255, and rounding can still reach 255, so each channel lies in
                                // 0..255.
                                List<int> Cs_R = new List<int>();
                                List<int> Cs_G = new List<int>();
                                List<int> Cs_B = new List<int>();
                                Random ran = new Random();
                                for(int j=0;j < rs.CPs.Count+1;j++)
                                {
                                    Cs_R.Add((int)Convert.ToInt16(255 * ran.NextDouble()));
                                    Cs_G.Add((int)Convert.ToInt16(255 * ran.NextDouble()));
                                    Cs_B.Add((int)Convert.ToInt16(255 * ran.NextDouble()));
                                }
                                for (int j = 0; j < rs.RadialSeg.Count; j++)
                                {
                                    for (int k=0; k < rs.RadialSeg[j].Count; k++)
                                    {
                                        // Knot2.CPs_Idx selects the color slot, so it must lie in
                                        // 0..CPs.Count or the lookup throws.
                                        int Cs_Number = rs.RadialSeg[j][k].Knot2.CPs_Idx;
                                        dotpen.Color = Color.FromArgb(Cs_R[Cs_Number], Cs_G[Cs_Number], Cs_B[Cs_Number]);

                                        List<PointF> ps = new List<PointF>();
                                        // Each radial segment runs from Knot1 to Knot2. Both ends
                                        // are scaled together and drawn as a dashed line, with a
                                        // red dot at Knot1 and a blue dot at Knot2. Each dot is
                                        // 4x4 and centered on its end.
                                        ps.Add(rs.RadialSeg[j][k].Knot1.P);
                                        ps.Add(rs.RadialSeg[j][k].Knot2.P);
                                        ps = clsFunction.ConvertToPointFListWithScale(ps, zoom_scale);
                                        g.DrawLines(bluepen, ps.ToArray());
                                        g.FillEllipse(Brushes.Red, ps[0].X - 2, ps[0].Y - 2, 4, 4);
                                        g.FillEllipse(Brushes.Blue, ps[1].X - 2, ps[1].Y - 2, 4, 4);
                                    }
                                }

                            }

                            if (Blocks[i].StitchType == BlockStitchOptionType.CircleStitch)
                            {
                                CircleStitch cs = (CircleStitch)Convert.ChangeType(Blocks[i], typeof(CircleStitch));
                                for (int j = 0; j < cs.CPs.Count; j++)
                                    g.DrawBeziers(Pens.Gray, clsFunction.ConvertToPointFListWithScale(cs.CPs[j], zoom_scale).ToArray());

                                for (int j=0;j<cs.Circles_BCs.Count;j++)
                                {
                                    // Each entry of Circles_BCs is drawn as a light-coral polyline
                                    // through its scaled cBCs points.
                                    List<PointF> ps = clsFunction.ConvertToPointFListWithScale(cs.Circles_BCs[j].cBCs, zoom_scale);
                                    g.DrawLines(Pens.LightCoral, ps.ToArray());
                                }

                                List<int> Cs_R = new List<int>();
                                List<int> Cs_G = new List<int>();
                                List<int> Cs_B = new List<int>();
                                Random ran = new Random();
                                // The table has CPs.Count + 1 entries. Index CPs.Count, the last
                                // slot, is the one used by knots whose CPs_Idx is negative.
                                for(int j=0;j <= cs.CPs.Count;j++ ) //最後預留一個給輔助線段空間
                                {
                                    Cs_R.Add((int)Convert.ToInt16(255 * ran.NextDouble()));
                                    Cs_G.Add((int)Convert.ToInt16(255 * ran.NextDouble()));
                                    Cs_B.Add((int)Convert.ToInt16(255 * ran.NextDouble()));
                                }
                                for(int j=0;j<cs.Circles_Arcs.Count ;j++)
                                {
                                    for(int k=0 ;k<cs.Circles_Arcs[j].ArcInfo.Count;k++)
                                    {
                                        CircleStitch.arcinfo ari = cs.Circles_Arcs[j].ArcInfo[k];
                                        List<PointF> ps = clsFunction.ConvertToPointFListWithScale(cs.Circles_Arcs[j].ArcInfo[k].BCs, zoom_scale);
                                        // A non-negative CPs_Idx selects its contour's color, and
                                        // a negative one falls back to the last slot. Example:
                                        // with 3 contours, a knot with CPs_Idx -1 uses slot 3.
                                        if (ari.oknot1.CPs_Idx >= 0)
                                            dotpen.Color = System.Drawing.Color.FromArgb(Cs_R[ari.oknot1.CPs_Idx], Cs_G[ari.oknot1.CPs_Idx], Cs_B[ari.oknot1.CPs_Idx]);
                                        else
                                            dotpen.Color = System.Drawing.Color.FromArgb(Cs_R[Cs_R.Count -1], Cs_G[Cs_R.Count - 1], Cs_B[Cs_R.Count - 1]);
                                        g.DrawLines(dotpen, ps.ToArray());
                              
                                        PointF p1 = new PointF(ari.cknot1.P.X * zoom_scale, ari.cknot1.P.Y * zoom_scale);
                                        PointF p2 = new PointF(ari.cknot2.P.X * zoom_scale, ari.cknot2.P.Y * zoom_scale);
                                        // PointF.IsEmpty is true only at exactly (0,0). An arc
                                        // whose cknot1 or cknot2 scales to the origin therefore
                                        // gets no end dots, though its arc line has already been
                                        // drawn.
                                        if (p1.IsEmpty || p2.IsEmpty) continue;
                                        g.FillEllipse(Brushes.Red, p1.X - 2, p1.Y - 2, 4, 4);
                                        g.FillEllipse(Brushes.Blue, p2.X - 2, p2.Y - 2, 4, 4);
                                    }
                                }
                                // The block color goes into redpen and bluepen after this block
                                // has been drawn. It therefore tints later shapes in this pass,
                                // such as the motif grid lines drawn with bluepen, until the pens
                                // are reassigned.
                                var pencolor = Blocks[i].BlockColor;
                                redpen.Color = System.Drawing.Color.FromArgb((int)pencolor.R, (int)pencolor.G, (int)pencolor.B);    
                                bluepen.Color = System.Drawing.Color.FromArgb((int)pencolor.R, (int)pencolor.G, (int)pencolor.B);
                            }

                            if (Blocks[i].StitchType == BlockStitchOptionType.MotifStitch)
                            {
                                Pen greenpen = new Pen(Color.Green);
                                Pen redpen2 = new Pen(Color.Red);
                                Pen blackpen = new Pen(Color.Black);
                                MotifStitch ms = (MotifStitch)Convert.ChangeType(Blocks[i], typeof(MotifStitch));
                                RectangleF CPsBounds;                   //外型區域的最大邊界，用來決定網格角度直線的區域範圍
                                CPsBounds = new RectangleF();
                                // The path collects every scaled contour, and its bounds are
                                // re-read after each addition. After the loop, CPsBounds is the
                                // bounding box of all contours together, in scaled units, and it
                                // stays empty when CPs is empty.
                                GraphicsPath myPath = new GraphicsPath();
                                for (int j = 0; j < ms.CPs.Count; j++)
                                {
                                    var ps = clsFunction.ConvertToPointFListWithScale(ms.CPs[j],zoom_scale);
                                    g.DrawBeziers(Pens.Gray, ps.ToArray());

                                    //繪製最大的外部邊界
                                    myPath.AddBeziers(ps.ToArray());
                                    CPsBounds = myPath.GetBounds();
                                }

                                PointF startP;
                                PointF endP;
                                for (int j = 0; j < ms.CrossLine1.Count; j++)
                                {
                                    MotifStitch.line line = ms.CrossLine1[j];
                                    // Each grid line is anchored at its first cut knot, so
                                    // cut_knots must not be empty. From this anchor the line is
                                    // extended using the slope Motif_S, and the slope's sign picks
                                    // the branch.
                                    startP = new PointF(line.cut_knots[0].X * zoom_scale, line.cut_knots[0].Y * zoom_scale);

                                    PointF intersection;
                                    PointF intersection2;
                                    // The positive branch includes +Infinity, so vertical lines
                                    // are handled here. The first end comes from GetIntersection
                                    // with a last argument of 0. The second end is set directly
                                    // for a vertical line, or otherwise comes from GetIntersection
                                    // with +Infinity.
                                    if (ms.Motif_S > 0) //角度為正
                                    {
                                        intersection = clsFunction.GetIntersection(startP, ms.Motif_S, new PointF(CPsBounds.X - clsFunction.Pan.X, CPsBounds.Y - clsFunction.Pan.Y), 0);
                                        // A vertical line keeps startP.X and ends at the bottom
                                        // edge of the bounds, shifted by Pan.Y.
                                        if (double.IsInfinity(ms.Motif_S))
                                        {
                                            //垂直時，y座標固定為Rect下緣
                                            intersection2 = new PointF(startP.X, CPsBounds.Y + CPsBounds.Height + clsFunction.Pan.Y);
                                        }
                                        else
                                        {
                                            intersection2 = clsFunction.GetIntersection(startP, ms.Motif_S, new PointF(CPsBounds.X + CPsBounds.Width + clsFunction.Pan.X, CPsBounds.Y + CPsBounds.Height + clsFunction.Pan.Y), Double.PositiveInfinity);
                                        }
                                    }
                                    else //角度為負
                                    {
                                        // An exactly zero slope gives a horizontal line at
                                        // startP.Y. It spans the bounds' width, widened by Pan.X
                                        // on each side.
                                        if (ms.Motif_S==0)
                                        {
                                            //水平時，x座標比Rect小固定為Rect  
                                            intersection = new PointF(CPsBounds.X - clsFunction.Pan.X, startP.Y);
                                            intersection2 = new PointF(CPsBounds.X + CPsBounds.Width + clsFunction.Pan.X, startP.Y);
                                        }
                                        else
                                        {
                                            // Negative slopes, including -Infinity, use two
                                            // GetIntersection calls with the same top-left corner.
                                            // The calls differ only in their last argument, 0 and
                                            // then +Infinity.
                                            intersection = clsFunction.GetIntersection(startP, ms.Motif_S,new PointF(CPsBounds.X-clsFunction.Pan.X, CPsBounds.Y - clsFunction.Pan.Y), 0);
                                            intersection2 = clsFunction.GetIntersection(startP, ms.Motif_S, new PointF(CPsBounds.X - clsFunction.Pan.X, CPsBounds.Y - clsFunction.Pan.Y), Double.PositiveInfinity);
                                        }                                       
                                    }            
                                    // Only the two computed ends are used; the anchor knot merely
                                    // fixes where the line passes.
                                    startP = intersection;
                                    endP = intersection2;

                                    // bluepen keeps its dash pattern, and its color is whatever
                                    // the last earlier circle block gave it, gray otherwise.
                                    g.DrawLine(bluepen, startP, endP);
                                }
                                for(int j=0;j<ms.CrossLine2.Count;j++)
                                {
                                    MotifStitch.line line = ms.CrossLine2[j];
                                    // Same construction as for CrossLine1, now using the second
                                    // slope Motif_S2.
                                    startP = new PointF(line.cut_knots[0].X * zoom_scale, line.cut_knots[0].Y * zoom_scale);

                                    PointF intersection;
                                    PointF intersection2;

                                    if (ms.Motif_S2 > 0) //角度為正
                                    {
                                        intersection = clsFunction.GetIntersection(startP, ms.Motif_S2, new PointF(CPsBounds.X - clsFunction.Pan.X, CPsBounds.Y - clsFunction.Pan.Y), 0);
                                        if (double.IsInfinity(ms.Motif_S2))
                                        {
                                            //垂直時，y座標固定為Rect下緣
                                            intersection2 = new PointF(startP.X, CPsBounds.Y + CPsBounds.Height + clsFunction.Pan.Y);
                                        }
                                        else
                                        {
                                            intersection2 = clsFunction.GetIntersection(startP, ms.Motif_S2, new PointF(CPsBounds.X + CPsBounds.Width + clsFunction.Pan.X, CPsBounds.Y + CPsBounds.Height + clsFunction.Pan.Y), Double.PositiveInfinity);
                                        }
                                    }
                                    else //角度為負
                                    {
                                        // Here zero is detected by comparing the four-decimal
                                        // string form of Motif_S2 to "0.0000", not by an exact
                                        // comparison as done for Motif_S.
                                        if (ms.Motif_S2.ToString("0.0000") == "0.0000")
                                        {
                                            //水平時，x座標比Rect小固定為Rect  
                                            intersection = new PointF(CPsBounds.X - clsFunction.Pan.X, startP.Y);
                                            intersection2 = new PointF(CPsBounds.X + CPsBounds.Width + clsFunction.Pan.X, startP.Y);
                                        }
                                        else
                                        {
                                            intersection = clsFunction.GetIntersection(startP, ms.Motif_S2, new PointF(CPsBounds.X - clsFunction.Pan.X, CPsBounds.Y - clsFunction.Pan.Y), 0);
                                            intersection2 = clsFunction.GetIntersection(startP, ms.Motif_S2, new PointF(CPsBounds.X - clsFunction.Pan.X, CPsBounds.Y - clsFunction.Pan.Y), Double.PositiveInfinity);
                                        }
                                    }
                                    startP = intersection;
                                    endP = intersection2;

                                    g.DrawLine(bluepen, startP, endP);
                                    
                                }

                                //顯示十字交叉點
                                Brush GBrush = new SolidBrush(Color.Green);
                                Brush RedBrush = new SolidBrush(Color.Red);
                                Brush BlueBrush = new SolidBrush(Color.Blue);
                                // GetUpperBound returns the last valid index, so the two loops
                                // visit every cell of the 2-D CrossPoints array.
                                for (int j=0;j<= ms.CrossPoints.GetUpperBound(0);j++)
                                {
                                    for(int k=0;k<= ms.CrossPoints.GetUpperBound(1);k++)
                                    {
                                        MotifStitch.crosspoint item = ms.CrossPoints[j, k];
                                        // Crossing points with state -1 are drawn green, 0 red and
                                        // 1 blue. Any other state draws nothing.
                                        switch(item.state)
                                        {
                                            case -1:                                              
                                                g.FillEllipse(GBrush, (item.P.X - 2) * zoom_scale, (item.P.Y - 2) * zoom_scale, 4, 4);
                                                break;
                                            case 0:
                                                g.FillEllipse(RedBrush, (item.P.X - 2) * zoom_scale, (item.P.Y - 2) * zoom_scale, 4, 4);
                                                break;
                                            case 1:                                              
                                                g.FillEllipse(BlueBrush, (item.P.X - 2) * zoom_scale, (item.P.Y - 2) * zoom_scale, 4, 4);
                                                break;
                                        }
                                    }
                                }
                            }
                        }

                        // Outline and SideWalk outlines get no geometry layer. Every other type
                        // gets ps, which starts as a copy of its control points and is then
                        // scaled.
                        for (int i=0;i< OutLines.Count;i++)
                        {  
                            if (OutLines[i].StitchType != LineStitchOptionType.Outline && OutLines[i].StitchType != LineStitchOptionType.SideWalk)
                            {
                                List<DPoint> ps = new List<DPoint>(OutLines[i].CPs);
                                ps = clsFunction.ConvertToPointFListWithScale(ps, zoom_scale);
                                if (OutLines[i].StitchType == LineStitchOptionType.ZigZag)
                                {
                                    ZigzagStitch zs = (ZigzagStitch)Convert.ChangeType(OutLines[i], typeof(ZigzagStitch));
                                    Pen pen1 = new Pen(Color.Green);
                                    Pen pen2 = new Pen(Color.Red);

                                    SolidBrush brush1 = new SolidBrush(Color.Red);//工作中的針數紀錄
                                    SolidBrush brush2 = new SolidBrush(Color.Blue);//工作完畢的針數紀錄

                                    for  (int j=0;j<zs.CPs_corner.Count;j++)
                                    {
                                        // Only corners with a CornerType above 0 are marked, each
                                        // with a red 4x4 dot centered on it.
                                        if (zs.CPs_corner[j].CornerType > 0)
                                        {
                                            DPoint P0 = new DPoint(zs.CPs_corner[j].x * zoom_scale, zs.CPs_corner[j].y * zoom_scale);
                                            g.FillEllipse(brush1, P0.X - 2, P0.Y - 2, 4, 4);     
                                        }                                    
                                    }

                                    // The path is built from the scaled control points and closed
                                    // when CP_closestate is set. It is then passed to
                                    // GdiPlus.PathWiden.Widen with a pen SB_ZW * zoom_scale wide
                                    // before being drawn in gray.
                                    GraphicsPath myPath = new GraphicsPath();
                                    myPath.AddBeziers(ps.ToArray());
                                    if (OutLines[i].CP_closestate) myPath.CloseFigure();

                                    GdiPlus.PathWiden.Widen(myPath, new Pen(Color.Black, Convert.ToSingle(zs.SB_ZW * zoom_scale)));
                                    g.DrawPath(Pens.Gray, myPath);
                                    // Normal_Lines belongs to clsFunction, not to this zigzag.
                                    // Whatever it currently holds is drawn in purple for every
                                    // ZigZag outline in the pass.
                                    for (int j=0;j<clsFunction.Normal_Lines.Count;j++)
                                    {
                                        g.DrawLine(new Pen(Color.Purple, 2), new PointF(clsFunction.Normal_Lines[j][0].X * zoom_scale, clsFunction.Normal_Lines[j][0].Y* zoom_scale), new PointF(clsFunction.Normal_Lines[j][1].X * zoom_scale, clsFunction.Normal_Lines[j][1].Y * zoom_scale));
                                    }
                                    // Offset-curve pairs alternate colors by index: 0 green, 1
                                    // red, 2 green, and so on, with both curves of a pair sharing
                                    // a color. OffsetCurves2 is read with the same index, so it
                                    // must be at least as long as OffsetCurves1.
                                    bool blnPenColor = false;
                                    for (int j=0;j < zs.OffsetCurves1.Count; j++)
                                    {

                                        if (!blnPenColor)
                                        {
                                            pen1.Color = Color.Green;
                                            blnPenColor = true;
                                        }
                                        else
                                        {
                                            pen1.Color = Color.Red;
                                            blnPenColor = false;
                                        }
                                    
                                        // DrawLines needs at least two points, so empty or
                                        // single-point curves are skipped.
                                        if (zs.OffsetCurves1[j].Count > 1) g.DrawLines(pen1, clsFunction.ConvertToPointFListWithScale(zs.OffsetCurves1[j] , zoom_scale).ToArray());
                                        if (zs.OffsetCurves2[j].Count > 1) g.DrawLines(pen1, clsFunction.ConvertToPointFListWithScale(zs.OffsetCurves2[j], zoom_scale).ToArray());
                                    }
                                }
                                else if (OutLines[i].StitchType == LineStitchOptionType.PStitch )
                                {
                                    EVStitch ps_vs = (EVStitch)Convert.ChangeType(OutLines[i], typeof(EVStitch));
                            
                                    // A stroke made of exactly two identical points is skipped,
                                    // and continue moves on to the next outline.
                                    if (ps_vs.strokeP.Count == 2 && ps_vs.strokeP[0].X == ps_vs.strokeP[1].X && ps_vs.strokeP[0].Y == ps_vs.strokeP[1].Y) continue;
                                    List<DPoint> tps = clsFunction.ConvertToPointFListWithScale(ps_vs.strokeP, zoom_scale);
                                    // Each stroke point gets a red 8x8 dot centered on it.
                                    for (int j=0;j<ps_vs.strokeP.Count ;j++) g.FillEllipse(Brushes.Red, tps[j].X - 4, tps[j].Y - 4, 8, 8);
                                }
                            }
                        }
                    }

                    //顯示呈現刺繡順序的資訊
                    // ShapeIDList sets the drawing order, so later IDs are painted over
                    // earlier ones. A picture fills no ShapeIDList: its blocks, then its outlines,
                    // are drawn in their own order, as DrawOutLines does.
                    int intShapeCount = ShapeIDList.Count > 0 ? ShapeIDList.Count : Blocks.Count + OutLines.Count;
                    // Example without ShapeIDList: with 3 blocks and 2 outlines, i runs from 0 to
                    // 4. Indices 0..2 take Blocks[i], and 3..4 take OutLines[0] and OutLines[1].
                    for (int i=0;i<intShapeCount ;i++)
                    {
                        // tid is -1 when there is no list, and is then never used for a lookup.
                        int tid = ShapeIDList.Count > 0 ? ShapeIDList[i] : -1;
                        // With a list, the block is found by ObjectID; no match gives null, and
                        // the block part is skipped. Find returns only the first match, so among
                        // blocks sharing an ID only the first is drawn.
                        BlockStitch tmp_Block = ShapeIDList.Count > 0 ? Blocks.Find(x => x.ObjectID == tid) : (i < Blocks.Count ? Blocks[i] : null);
                        if (tmp_Block != null)
                        {
                            if (tmp_Block.StitchType == BlockStitchOptionType.Key || tmp_Block.StitchType == BlockStitchOptionType.NormalFill)
                            {
                                FillStitch fks = (FillStitch)Convert.ChangeType(tmp_Block, typeof(FillStitch));
                                //初始底針
                                if (blnShowUnderlayPoints && tmp_Block.blnUnderlay)
                                {
                                    // The underlay is drawn only when blnShowUnderlayPoints and
                                    // the block's blnUnderlay are both set. UnderlayStitchObject
                                    // must be exactly an Underlay_Block.
                                    Underlay_Block ul = (Underlay_Block)Convert.ChangeType(fks.UnderlayStitchObject, typeof(Underlay_Block));
                                    List<DPoint> tstitch_points = ul.Stitch_Points;
                                    if (tstitch_points.Count > 0)
                                    {
                                        // The underlay is drawn in gray. bluepen is set too, so it
                                        // stays gray for later shapes.
                                        Color cl = Color.Gray;
                                        redpen.Color = System.Drawing.Color.FromArgb((int)cl.R, (int)cl.G, (int)cl.B);
                                        bluepen.Color = System.Drawing.Color.FromArgb((int)cl.R, (int)cl.G, (int)cl.B);
                                        // Points are scaled one at a time. Each stitch is a
                                        // segment from the previous needle point plus a 2x2 circle
                                        // centered on the new one.
                                        startp = new DPoint(tstitch_points[0].X * zoom_scale, tstitch_points[0].Y * zoom_scale);
                                        g.DrawEllipse(redpen, startp.X - 1, startp.Y - 1, 2, 2);
                                        if (tstitch_points.Count > 1)
                                        {
                                            for (int i2 = 1; i2 < tstitch_points.Count; i2++)
                                            {
                                                endp = new DPoint(tstitch_points[i2].X * zoom_scale, tstitch_points[i2].Y * zoom_scale);
                                                g.DrawLine(redpen, startp, endp);
                                                g.DrawEllipse(redpen, endp.X - 1, endp.Y - 1, 2, 2);
                                                startp = endp;
                                            }
                                        }
                                    }
                                }

                                //繪製底稿的呈現--start
                                if (blnShowStitchPoints)
                                {
                                    // The computed stitch points are drawn in the block color.
                                    // Only redpen is recolored here, so bluepen keeps its earlier
                                    // color.
                                    Color co = fks.BlockColor;
                                    redpen.Color = System.Drawing.Color.FromArgb((int)co.R, (int)co.G, (int)co.B);
                                    //繪製外圍CP線條區域
                                    for (int j2 = 0; j2 < fks.ChildBlocks.G_StitchPoints.Count; j2++)
                                    {                               
                                        // Each group in G_StitchPoints is its own polyline, and
                                        // empty groups are skipped. No segment joins the end of
                                        // one group to the start of the next.
                                        List<DPoint> tstitch_points = fks.ChildBlocks.G_StitchPoints[j2];
                                        if (tstitch_points.Count <= 0) continue;
                                        tstitch_points = clsFunction.ConvertToPointFListWithScale(tstitch_points, zoom_scale);
                                        startp = tstitch_points[0];
                                        g.DrawEllipse(redpen, startp.X - 1, startp.Y - 1, 2, 2);
                                        for (int i2 = 1; i2 < tstitch_points.Count; i2++)
                                        {
                                            endp = tstitch_points[i2];
                                            g.DrawLine(redpen, startp, endp);
                                            g.DrawEllipse(redpen, endp.X - 1, endp.Y - 1, 2, 2);
                                            startp = endp;
                                        }
                                    }
                                }
                                //繪製底稿的呈現--end
                           
                            }
                        }

    
                        // With a list, the outline is looked up by the same ID, so a single ID can
                        // draw both a block and an outline. Without a list, indices from
                        // Blocks.Count upward map to OutLines[i - Blocks.Count]. Example: with 3
                        // blocks, i = 4 gives OutLines[1].
                        OutlineStitch tmp_out = ShapeIDList.Count > 0 ? OutLines.Find(x => x.ObjectID == tid) : (i >= Blocks.Count ? OutLines[i - Blocks.Count] : null);
                        if (tmp_out !=null)
                        {
                            // Outline underlays are drawn only for ZigZag outlines with
                            // blnUnderlay set and the underlay display switched on.
                            if (blnShowUnderlayPoints && tmp_out.blnUnderlay)
                            {
                                if (tmp_out.StitchType == LineStitchOptionType.ZigZag)
                                {
                                    ZigzagStitch zs = (ZigzagStitch)Convert.ChangeType(tmp_out, typeof(ZigzagStitch));
                                    // The underlay list is read at index 0, so an empty list is
                                    // skipped here.
                                    if (zs.UnderlayStitchObject != null && zs.UnderlayStitchObject.Stitch_Points.Count > 0)
                                    {
                                        // Underlay points are drawn gray in model order, each
                                        // needle point scaled and marked with a small circle.
                                        List<DPoint> tstitch_points = zs.UnderlayStitchObject.Stitch_Points;
                                        Color cl = Color.Gray;
                                        redpen.Color = System.Drawing.Color.FromArgb((int)cl.R, (int)cl.G, (int)cl.B);
                                        bluepen.Color = System.Drawing.Color.FromArgb((int)cl.R, (int)cl.G, (int)cl.B);
                                        startp = new DPoint(tstitch_points[0].X * zoom_scale, tstitch_points[0].Y * zoom_scale);
                                        g.DrawEllipse(redpen, startp.X - 1, startp.Y - 1, 2, 2);
                                        if (tstitch_points.Count == 1) g.DrawEllipse(redpen, startp.X - 1, startp.Y - 1, 2, 2);
                                        else
                                        {
                                            for (int i2 = 0; i2 < tstitch_points.Count; i2++)
                                            {
                                                endp = new DPoint(tstitch_points[i2].X * zoom_scale, tstitch_points[i2].Y * zoom_scale);
                                                g.DrawLine(redpen, startp, endp);
                                                g.DrawEllipse(redpen, endp.X - 1, endp.Y - 1, 2, 2);
                                                startp = endp;
                                            }
                                        }

                                    }
                                }
                            
                            }
                            if (blnShowStitchPoints)
                            {
                                //繪製外圍CP線條區域
                                List<DPoint> tstitch_points = tmp_out.Stitch_Points;
                                // An outline with no stitch points draws nothing here. Otherwise
                                // its points are joined in order, in the outline's LineColor.
                                if (tstitch_points.Count > 0)
                                {
                                    // Both pens take LineColor, and later shapes in the pass
                                    // inherit it until the pens are reassigned.
                                    Color cl = tmp_out.LineColor;
                                    redpen.Color = System.Drawing.Color.FromArgb((int)cl.R, (int)cl.G, (int)cl.B);
                                    bluepen.Color = System.Drawing.Color.FromArgb((int)cl.R, (int)cl.G, (int)cl.B);
                                    startp = new DPoint(tstitch_points[0].X * zoom_scale, tstitch_points[0].Y * zoom_scale);
                                    g.DrawEllipse(redpen, startp.X - 1, startp.Y - 1, 2, 2);
                                    if (tstitch_points.Count == 1) g.DrawEllipse(redpen, startp.X - 1, startp.Y - 1, 2, 2);
                                    else
                                    {
                                        for (int i2 = 1; i2 < tstitch_points.Count; i2++)
                                        {
                                            endp = new DPoint(tstitch_points[i2].X * zoom_scale, tstitch_points[i2].Y * zoom_scale);
                                            g.DrawLine(redpen, startp, endp);
                                            g.DrawEllipse(redpen, endp.X - 1, endp.Y - 1, 2, 2);
                                            startp = endp;
                                        }
                                    }
                                }

                            }
                        

                        }
                
                    }
                    // The pens created for stage 4 are released here. The buffer Graphics stays
                    // open until after the copy.
                    redpen.Dispose();
                    bluepen.Dispose();
                }

                #endregion
                #region 將繪製好內容輸出
                // The buffer already holds the whole frame with the pan applied. The control is
                // cleared to the same background, and the bitmap is drawn at its origin with no
                // transform.
                e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                e.Graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
                e.Graphics.Clear(Color.FromArgb(255, 240, 250, 255));
                e.Graphics.DrawImage(sp_image, 0, 0);
                #endregion
                #region 釋放記憶體
                // Only the Graphics is released here. sp_image stays as the cached buffer for the
                // next paint.
                g.Dispose();
                #endregion
            }
            catch
            {
            }
        }
    }
}
