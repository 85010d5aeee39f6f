/*
 * Turns an outline stored as cubic Bezier control points (CPs, from OutlineStitch) into a zigzag
 * stitch sequence in Stitch_Points, with an optional gray underlay kept in a separate
 * Underlay_Outline object. GenStitches builds offset curves half the zigzag width to each side of
 * the outline and zigzags between them; GenStitchesByBCOffset does the same through
 * GenZigzagStitchPath and joins the pieces with straight running stitches. Both first empty the
 * cached offset data through funClearCPInfo. Both may reverse or re-split CPs so sewing starts
 * near BeginP and turns at EndP, and CPs itself is overwritten, so the reshaped curve persists
 * after the call. Width and density are stored in pixels in SB_ZW and SB_ZD and exposed through
 * LineZigWidth and LineZigDensity. The remaining private helpers search control point lists for
 * coincident points near a corner.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace PicStitch
{
  public class ZigzagStitch : OutlineStitch
  {
        /// <summary>
        /// Zigzag width and density in pixels, starting as ConvertToPixel(20) and
        /// ConvertToPixel(5). Each offset curve lies SB_ZW / 2 from the outline, so the zigzag
        /// spans the full SB_ZW.
        /// </summary>
        internal double SB_ZW = clsFunction.ConvertToPixel(20);
        internal double SB_ZD = clsFunction.ConvertToPixel(5);
        /// <summary>
        /// Offset control point lists from the most recent GenZigzagStitchPath call; GenStitches
        /// empties them through funClearCPInfo but never refills them.
        /// </summary>
        internal List<List<ControlPoint>> CPs_offset1 = new List<List<ControlPoint>>();
        internal List<List<ControlPoint>> CPs_offset2 = new List<List<ControlPoint>>();

        /// <summary>
        /// Set when blnUnderlay is true and reset to null when the underlay yields no stitches;
        /// funClearCPInfo disposes it but leaves the reference in place.
        /// </summary>
        internal Underlay_Outline UnderlayStitchObject = null;

        /// <summary>
        /// Converts between the pixel value in SB_ZW and ConvertToMM units; one tenth of this
        /// converted value is the width handed to Underlay_Outline.
        /// </summary>
        public double LineZigWidth
        {
            get
            {
                return clsFunction.ConvertToMM(SB_ZW);
            }
            set
            {
               SB_ZW = clsFunction.ConvertToPixel(value);
            }
        }
        /// <summary>
        /// Same conversion applied to SB_ZD, which GenZigzagStitch_Lines receives right after the
        /// width.
        /// </summary>
        public double LineZigDensity
        {
            get
            {
                return clsFunction.ConvertToMM(SB_ZD);
            }
            set
            {
                SB_ZD = clsFunction.ConvertToPixel(value);
            }
        }

        /// <summary>
        /// In GenStitches, Offset1 and Offset2 gain one polyline per zigzagged part (two after a
        /// cut at EndP), while OffsetCurves1 and OffsetCurves2 keep only the completion curves of
        /// the last part built. GenZigzagStitchPath replaces all four with its own curve lists.
        /// </summary>
        internal List<List<PointF>> Offset1 = new List<List<PointF>>();
        internal List<List<PointF>> Offset2 = new List<List<PointF>>();
        internal List<List<PointF>> OffsetCurves1 = new List<List<PointF>>();
        internal List<List<PointF>> OffsetCurves2 = new List<List<PointF>>();

        /// <summary>
        /// Copy of the corner-adjusted control points of the whole outline; only GenStitches sets
        /// it.
        /// </summary>
        internal List<ControlPoint> CPs_corner = new List<ControlPoint>();

        public ZigzagStitch() : base() { }
      
        public ZigzagStitch(List<PointF> cps,
                            CommonLib.ZH_StitchGlobal.LineStitchOptionType stitchtype)
                            : base(cps, stitchtype)
        { }

        /// <summary>
        /// Cached offset data and the underlay are released before the base class releases its own
        /// resources.
        /// </summary>
        public override void Dispose()
        {
            funClearCPInfo();
            base.Dispose();
        }

        /// <summary>
        /// Empties the six offset lists in place and disposes any underlay, so other holders of
        /// these same list objects also see them empty. Exceptions are swallowed, so a failure
        /// part-way leaves the later lists as they were.
        /// </summary>
        private void funClearCPInfo()
        {
            try
            {
                if (Offset1.Count > 0)
                {
                    for (int i = Offset1.Count - 1; i >= 0; i--)
                        Offset1.RemoveAt(i);
                }
                Offset1.Clear();
                if (Offset2.Count > 0)
                {
                    for (int i = Offset2.Count - 1; i >= 0; i--)
                        Offset2.RemoveAt(i);
                }
                Offset2.Clear();

                if (CPs_offset1.Count > 0)
                {
                    for (int i = CPs_offset1.Count - 1; i >= 0; i--)
                        CPs_offset1.RemoveAt(i);
                }

                CPs_offset1.Clear();
                if (CPs_offset2.Count > 0)
                {
                    for (int i = CPs_offset2.Count - 1; i >= 0; i--)
                        CPs_offset2.RemoveAt(i);
                }
                CPs_offset2.Clear();

                if (OffsetCurves1.Count > 0)
                {
                    for (int i = OffsetCurves1.Count - 1; i >= 0; i--)
                        OffsetCurves1.RemoveAt(i);
                }
                OffsetCurves1.Clear();
                if (OffsetCurves2.Count > 0)
                {
                    for (int i = OffsetCurves2.Count - 1; i >= 0; i--)
                        OffsetCurves2.RemoveAt(i);
                }
                OffsetCurves2.Clear();

                if (UnderlayStitchObject != null) UnderlayStitchObject.Dispose();

            }
            catch { }
        }

        /// <summary>
        /// Returns an error text only when the flattened outline is judged to cross itself. An
        /// empty string is returned on success, when an offset cannot be built and when an
        /// exception is caught. On success Stitch_Points holds the zigzag, preceded by a lead-in
        /// from BeginP when no underlay takes it.
        /// </summary>
        public override string  GenStitches()
        {
            try
            {
                funClearCPInfo();
                this.Stitch_Points.Clear();
                GraphicsPath Path = new GraphicsPath();
                // AddBeziers needs 3n+1 points, with neighbouring cubic segments sharing their end
                // point; Flatten then turns the curves into a polyline.
                Path.AddBeziers(CPs.ToArray());
                if (CP_closestate) Path.CloseFigure();
                Path.Flatten();

                List<PointF> PathPts = clsFunction.GetIntersectionItself(
                  new List<PointF>(Path.PathPoints));

                // A result from GetIntersectionItself whose count differs from the flattened point
                // count is taken as a self-crossing outline, and generation stops here with
                // Stitch_Points left empty.
                if(PathPts.Count != Path.PointCount)
                {
                  return "Please Adjust Outline Without Intersection!";
                }

                bool newcutedit = false;
                List<PointF> src_pre1 = new List<PointF>();
                List<PointF> src_nex1 = new List<PointF>();
                NodeInBC node = new NodeInBC(), edit = new NodeInBC();
                
                int ii;
                float ff;

                this.Stitch_Points.Clear();
              
                // For an open outline, the distance of BeginP from each end is compared by
                // counting running stitches from the start to BeginP and from BeginP to the end.
                // If the first run is longer, CPs is reversed so the curve starts at the end
                // nearer BeginP. A BeginP that can't be located on the curve is cleared.
                if (BeginP != PointF.Empty && clsFunction.GetLocationOnBC_Point(CPs, BeginP, out ii, out ff))
                {
                    if (!CP_closestate)
                    {
                        List<PointF> pts1 = clsFunction.OutlineRunning(CPs[0], BeginP, clsFunction.RunningStep, CPs);
                        List<PointF> pts2 = clsFunction.OutlineRunning(BeginP, CPs[CPs.Count - 1], clsFunction.RunningStep, CPs);
                        if (pts1.Count > pts2.Count) CPs.Reverse();
                    }
                }
                else
                {
                    BeginP = PointF.Empty;
                }

                // EndP is located after any reversal, so ii and ff match the current CPs order: ii
                // indexes the first control point of the cubic segment holding EndP, and ff is the
                // parameter on that segment.
                if (EndP!= PointF.Empty && clsFunction.GetLocationOnBC_Point(CPs, EndP, out ii, out ff))
                {
                    edit = new NodeInBC(0, ii, ff,EndP);
                    PointF[] pts = new PointF[4];
                    List<PointF> cutpts = new List<PointF>();

                    ii = edit.CP_Idx;
                    ff = edit.CP_t;

                    pts[0] = new PointF(CPs[ii].X, CPs[ii].Y);
                    pts[1] = new PointF(CPs[ii + 1].X, CPs[ii + 1].Y);
                    pts[2] = new PointF(CPs[ii + 2].X, CPs[ii + 2].Y);
                    pts[3] = new PointF(CPs[ii + 3].X, CPs[ii + 3].Y);
                    // The segment is split at ff into two cubic halves sharing cutpts[3], the
                    // split point: cutpts[0..3] runs from CPs[ii] to the split point, and
                    // cutpts[3..6] runs on to CPs[ii+3].
                    cutpts = new List<PointF>(clsFunction.GenSplitBezierCurves(pts, ff).ToArray());

                    // A closed outline is rotated instead of cut. The new CPs start with the half
                    // after the split, run through the rest of the ring back to CPs[ii], and end
                    // with the half before the split, so the curve starts and ends at the split
                    // point.
                    if (CP_closestate)
                    {
                        List<PointF> pts2 = new List<PointF>(cutpts.GetRange(3, 4));
                        pts2 = clsFunction.PointsAppend(pts2, CPs.GetRange(ii + 3, CPs.Count - (ii + 3)));
                        pts2 = clsFunction.PointsAppend(pts2, CPs.GetRange(0, ii + 1));
                        pts2 = clsFunction.PointsAppend(pts2, cutpts.GetRange(0, 4));
                        CPs = new List<PointF>(pts2);
                    }
                    else
                    {
                        // An open outline is kept whole in CPs with the split inserted, and two
                        // pieces are also built. src_pre1 runs from the start to the split point,
                        // and src_nex1 is reversed so it runs from the far end back to the split
                        // point.
                        src_pre1 = CPs.GetRange(0, ii + 1);

                        src_pre1 = clsFunction.PointsAppend(src_pre1, cutpts.GetRange(0, 4));
                        src_nex1 = cutpts.GetRange(3, 4);
                        src_nex1 = clsFunction.PointsAppend(src_nex1, CPs.GetRange(ii + 3, CPs.Count - (ii + 3)));
                        src_nex1.Reverse();

                        List<PointF> pts3 = new List<PointF>(CPs.GetRange(0, ii + 1));
                        pts3 = clsFunction.PointsAppend(pts3, cutpts);
                        pts3 = clsFunction.PointsAppend(pts3, CPs.GetRange(ii + 3, CPs.Count - (ii + 3)));
                        CPs = new List<PointF>(pts3);

                        // Only this open-outline branch sets newcutedit, so the cut branches below
                        // always run with CP_closestate false.
                        newcutedit = true;

                    }
                }
                else
                {
                    EndP = PointF.Empty;
                }

                List<ControlPoint> cntpts3 = new List<ControlPoint>();
                List<ControlPoint> cntpts1 = new List<ControlPoint>();
                List<ControlPoint> corners = clsFunction.ConvertToControlPoint(CPs);
                // find corner points
                clsFunction.AdjustBezierCurves(ref corners, CPs.ToArray(), true);

                // cntpts3 describes src_pre1 and cntpts1 describes src_nex1; both stay empty when
                // there was no cut.
                if (newcutedit)
                {
                    clsFunction.AdjustBezierCurves(ref cntpts3, src_pre1.ToArray(), true);
                    clsFunction.AdjustBezierCurves(ref cntpts1, src_nex1.ToArray(), true);
                }

                CPs_corner = new List<ControlPoint>(corners); 

                List<PointF> Underlay_Pts = new List<PointF>();

                if (blnUnderlay)
                {
                    // An underlay that produces no stitches is disposed and dropped, so the
                    // lead-in step below can rely on Underlay_Pts.Count alone.
                    UnderlayStitchObject = new Underlay_Outline(
                                   "",
                                   "",
                                   "",
                                   Color.Gray, (LineZigWidth/10),
                                   2, 1);

                    UnderlayStitchObject.GenStitches(corners, CPs, CP_closestate);
                    if (UnderlayStitchObject.Stitch_Points.Count > 0)
                      Underlay_Pts = new List<PointF>(UnderlayStitchObject.Stitch_Points);
                    else
                    {
                      UnderlayStitchObject.Dispose();
                      UnderlayStitchObject = null;
                    }
                }

                List<PointF> Zigzag_Stitch = new List<PointF>();

                List<List<PointF>> OffsetBeziers = new List<List<PointF>>();

                // If the offsets can't be built the method returns with Stitch_Points still empty.
                // The GetBiggerOffsetBeziers result of each part is collected in OffsetBeziers,
                // whose polylines later form the path tested when a closed zigzag is rotated.
                if (!newcutedit)
                {
                    List<PointF> offset1, offset2;
                    offset1 = new List<PointF>();
                    offset2 = new List<PointF>();

                    if (!clsFunction.funStitchPath_GenOffsetCurves(corners, Convert.ToSingle(SB_ZW / 2), CP_closestate,
                        ref offset1, ref offset2)
                      ) return "";

                    OffsetBeziers.Add(clsFunction.GetBiggerOffsetBeziers(offset1, offset2));

                    Offset1.Add(offset1);
                    Offset2.Add(offset2);

                    List<List<PointF>> curves1, curves2;
                    curves1 = new List<List<PointF>>();
                    curves2 = new List<List<PointF>>();
                    clsFunction.funStitchPath_GenOffsetCurvesCompletion(
                        corners, Convert.ToSingle(SB_ZW / 2), CP_closestate, offset1, offset2,
                        ref curves1, ref curves2);

                    OffsetCurves1 = new List<List<PointF>>(curves1);
                    OffsetCurves2 = new List<List<PointF>>(curves2); 

                    // float.Parse on the string form converts the double pixel values to the float
                    // arguments of GenZigzagStitch_Lines.
                    Zigzag_Stitch = clsFunction.GenZigzagStitch_Lines(
                        float.Parse(SB_ZW.ToString()), float.Parse(SB_ZD.ToString()),
                        curves1, curves2);
                }
                else
                {
                    // A cut outline is stitched in three legs: a zigzag over cntpts3 from the
                    // start to the split point, a running stitch out to the far end, and a zigzag
                    // over cntpts1 from the far end back to the split point. Offset1 and Offset2
                    // gain an entry for each zigzag leg, but OffsetCurves1 and OffsetCurves2 end
                    // up holding the second leg only.
                    List<PointF> offset1, offset2;
                    offset1 = new List<PointF>();
                    offset2 = new List<PointF>();
                    if (!clsFunction.funStitchPath_GenOffsetCurves(cntpts3, Convert.ToSingle(SB_ZW / 2), CP_closestate, 
                                                                   ref offset1, ref offset2)) return "";
                    OffsetBeziers.Add(clsFunction.GetBiggerOffsetBeziers(offset1, offset2));

                    Offset1.Add(offset1);
                    Offset2.Add(offset2);

                    List<List<PointF>> curves1, curves2;
                    curves1 = new List<List<PointF>>();
                    curves2 = new List<List<PointF>>();
                    clsFunction.funStitchPath_GenOffsetCurvesCompletion(
                        cntpts3, Convert.ToSingle(SB_ZW / 2), CP_closestate, offset1, offset2,
                        ref curves1, ref curves2);

                    OffsetCurves1 = new List<List<PointF>>(curves1);
                    OffsetCurves2 = new List<List<PointF>>(curves2); 

                    Zigzag_Stitch = clsFunction.GenZigzagStitch_Lines(
                        float.Parse(SB_ZW.ToString()), float.Parse(SB_ZD.ToString()),
                        curves1, curves2);

                    //cutpoint <ED>
                    List<PointF> pts = clsFunction.funRunningPath(clsFunction.RunningStep,
                        cntpts1.ToArray());
                    // funRunningPath follows cntpts1 from the far end to the split point;
                    // reversing it makes the running leg start at the split point, where src_pre1
                    // ends.
                    pts.Reverse();
                    Zigzag_Stitch = clsFunction.PointsAppend(Zigzag_Stitch, pts);

                    //cutpoint <DE>
                    offset1 = new List<PointF>();
                    offset2 = new List<PointF>();
                    if (!clsFunction.funStitchPath_GenOffsetCurves(cntpts1, Convert.ToSingle(SB_ZW / 2), CP_closestate,
                                                                   ref offset1, ref offset2)) return "";
                    OffsetBeziers.Add(clsFunction.GetBiggerOffsetBeziers(offset1, offset2));

                    Offset1.Add(offset1);
                    Offset2.Add(offset2);

                    curves1 = new List<List<PointF>>();
                    curves2 = new List<List<PointF>>();
                    clsFunction.funStitchPath_GenOffsetCurvesCompletion(
                        cntpts1, Convert.ToSingle(SB_ZW / 2), CP_closestate, offset1, offset2,
                        ref curves1, ref curves2);

                    OffsetCurves1 = new List<List<PointF>>(curves1);
                    OffsetCurves2 = new List<List<PointF>>(curves2); 

                    pts = clsFunction.GenZigzagStitch_Lines(
                        float.Parse(SB_ZW.ToString()), float.Parse(SB_ZD.ToString()),
                        curves1, curves2);
                    Zigzag_Stitch = clsFunction.PointsAppend(Zigzag_Stitch, pts);
                }

                // A closed, uncut zigzag is rotated to start near the outline's first control
                // point. The loop keeps the stitch nearest that point. A later stitch n also takes
                // over, even when farther, if len is above zero and the point lies within
                // tolerance 1 of the segment from stitch n-1 to n; len then becomes the
                // point-to-segment distance.
                if (!newcutedit && CP_closestate && Zigzag_Stitch.Count > 1)
                {
                    // rounding by start of first corner
                    PointF first = new PointF(corners[0].x, corners[0].y);
                    double len = double.NaN;
                    int segidx = 0;

                    for (int n = 0; n < Zigzag_Stitch.Count; n ++)
                    {
                      double d = clsFunction.GetTwoPointDistance(Zigzag_Stitch[n],
                                 first);
                      if (n == 0 || d < len)
                      {
                        len = d;
                        segidx = n;
                      }
                      // SlopeLine
                      else if ( len > 0 && n > 0 &&
                                clsFunction.CheckPointIsOnLine(Zigzag_Stitch[n - 1], 
                                                               Zigzag_Stitch[n],
                                                               first, 1))
                      {
                        len = clsFunction.GetPointToLineDistance(first, Zigzag_Stitch[n - 1],
                                                                 Zigzag_Stitch[n]);
                        segidx = n;
                      }
                    }

                    // The offset polylines of all parts form one path, used only for the outline
                    // test below.
                    GraphicsPath path = new GraphicsPath();
                    for (int m = 0; m < OffsetBeziers.Count; m++)
                      path.AddLines(OffsetBeziers[m].ToArray());

                    // If the chosen stitch is not on the outline of that path stroked with a
                    // 1-unit pen, the start moves back two stitches where it can. segidx 5 becomes
                    // 3 and 2 becomes 0, while 1 and 0 stay as they are.
                    if (!path.IsOutlineVisible(Zigzag_Stitch[segidx], Pens.Black))
                    {
                        segidx--;
                        if (segidx - 1 < 0) segidx++;
                        else segidx--;
                    }

                    // No rotation is needed when the start is already the first or last stitch.
                    // Otherwise, with 10 stitches and segidx 4, the sequence becomes stitches 4 to
                    // 9 followed by stitches 0 to 4, so the loop closes back at its new start.
                    if (segidx != 0 && segidx != Zigzag_Stitch.Count - 1)
                    {
                        List<PointF> pts2 = Zigzag_Stitch.GetRange(segidx,
                                            Zigzag_Stitch.Count - segidx);
                        pts2 = clsFunction.PointsAppend(pts2,
                                            Zigzag_Stitch.GetRange(0, segidx + 1));
                        Zigzag_Stitch = new List<PointF>(pts2);
                    }
                }


                // The lead-in runs along CPs from its first point to BeginP and is reversed, so it
                // goes from BeginP to the curve start. It is put in front of the underlay stitches
                // when an underlay exists, replacing UnderlayStitchObject.Stitch_Points, and in
                // front of the zigzag otherwise. When neither exists, nothing is added.
                if (BeginP != PointF.Empty)
                {
                  List<PointF> pts2 = new List<PointF>();

                  if (Underlay_Pts.Count > 0)
                    pts2 = clsFunction.OutlineRunningShortCut(
                                            CPs[0], BeginP, clsFunction.RunningStep, CPs);
                  else if (Zigzag_Stitch.Count > 0)
                  {
                    if (!newcutedit)
                      pts2 = clsFunction.OutlineRunningShortCut(
                                              CPs[0], BeginP, clsFunction.RunningStep, CPs);
                    else
                      pts2 = clsFunction.OutlineRunningShortCut(
                                              src_pre1[0], BeginP, clsFunction.RunningStep, CPs);
                  }

                  if(pts2.Count > 0) pts2.Reverse();
                  if (Underlay_Pts.Count > 0)
                  {
                    pts2 = clsFunction.PointsAppend(pts2, UnderlayStitchObject.Stitch_Points);
                    UnderlayStitchObject.Stitch_Points = new List<PointF>(pts2);
                  }
                  else if (Zigzag_Stitch.Count > 0)
                  {
                    pts2 = clsFunction.PointsAppend(pts2, Zigzag_Stitch);
                    Zigzag_Stitch = new List<PointF>(pts2);
                  }
                }

                // Stitch_Points takes the zigzag list object itself, not a copy.
                this.Stitch_Points = Zigzag_Stitch;

                return "";
            }
            catch
            {
                return "";
            }

        }

        /// <summary>
        /// Builds Stitch_Points from an optional lead-in, a connector to the underlay start and the
        /// zigzag from GenZigzagStitchPath, with straight running stitches bridging each gap. The
        /// underlay's own stitches stay in UnderlayStitchObject and are never copied into
        /// Stitch_Points. Every path, including caught exceptions, returns an empty string.
        /// </summary>
        public string GenStitchesByBCOffset()
        {
            try
            {
                funClearCPInfo();
                this.Stitch_Points.Clear();

                int ii;
                float ff;
                NodeInBC node = new NodeInBC(), edit = new NodeInBC();                

                // Both locations are resolved first. The curve is reshaped later, and edit keeps
                // the split position found before the split.
                if (BeginP != PointF.Empty)
                {
                    if (clsFunction.GetLocationOnBC_Point(CPs, BeginP, out ii, out ff)) 
                        node = new NodeInBC(0, ii, ff, BeginP);
                    else
                        BeginP = PointF.Empty;
                }

                if (EndP != PointF.Empty)
                {
                    if (clsFunction.GetLocationOnBC_Point(CPs, EndP, out ii, out ff))
                        edit = new NodeInBC(0, ii, ff, EndP);
                    else
                        EndP = PointF.Empty;
                }

                List<PointF> src_pre1 = new List<PointF>();
                List<PointF> src_nex1 = new List<PointF>();
                bool newcutedit = false;

                // Every running stitch built here uses this fixed step, which does not follow
                // later changes to SB_ZW even though both start from the same value.
                float spacing = Convert.ToSingle(clsFunction.ConvertToPixel(20));
                if (CP_closestate)
                {
                    if (EndP != PointF.Empty)
                    {
                        PointF[] pts = new PointF[4];
                        PointF[] cutpts = new PointF[7];

                        ii = edit.CP_Idx;
                        ff = edit.CP_t;

                        pts[0] = new PointF(CPs[ii].X, CPs[ii].Y);
                        pts[1] = new PointF(CPs[ii + 1].X, CPs[ii + 1].Y);
                        pts[2] = new PointF(CPs[ii + 2].X, CPs[ii + 2].Y);
                        pts[3] = new PointF(CPs[ii + 3].X, CPs[ii + 3].Y);
                        cutpts = clsFunction.GenSplitBezierCurves(pts, ff).ToArray();

                        List<PointF> pts2 = new List<PointF>();

                        // The closed ring is rotated to start at the split point by copying
                        // cutpts[3..5], then CPs[ii+3] to the end, then CPs[1..ii-1], then
                        // cutpts[0..3]. CPs[0] and CPs[ii] are not copied, and CPs[ii] reappears
                        // as cutpts[0]. With 7 control points and ii = 3 this gives 3 + 1 + 2 + 4
                        // = 10 points, three cubic segments where there were two.
                        for (int j = 3; j < 6; j++)
                            pts2.Add(new PointF(cutpts[j].X, cutpts[j].Y));
                        for (int j = ii + 3; j < CPs.Count; j++)
                            pts2.Add(new PointF(CPs[j].X, CPs[j].Y));
                        for (int j = 1; j < ii; j++)
                            pts2.Add(new PointF(CPs[j].X, CPs[j].Y));
                        for (int j = 0; j <= 3; j++)
                            pts2.Add(new PointF(cutpts[j].X, cutpts[j].Y));
                        CPs = new List<PointF>(pts2);
                    }  
                }
                else
                {
                    // As in GenStitches, the open curve is reversed when BeginP lies nearer its
                    // far end. edit is located again after this reversal.
                    if (BeginP != PointF.Empty)
                    {
                        List<PointF> pts1 = clsFunction.OutlineRunning(CPs[0], BeginP, spacing, CPs);
                        List<PointF> pts2 = clsFunction.OutlineRunning(BeginP, CPs[CPs.Count - 1], spacing, CPs);
                        if (pts1.Count > pts2.Count)
                        {
                            CPs.Reverse();
                            if (EndP != PointF.Empty && clsFunction.GetLocationOnBC_Point(CPs, EndP, out ii, out ff))
                                edit = new NodeInBC(0, ii, ff, EndP);
                        }
                    }

                    if (EndP != PointF.Empty)
                    {
                        PointF[] pts = new PointF[4];
                        PointF[] cutpts = new PointF[7];
                        ii = edit.CP_Idx;
                        ff = edit.CP_t;

                        pts[0] = new PointF(CPs[ii].X, CPs[ii].Y);
                        pts[1] = new PointF(CPs[ii + 1].X, CPs[ii + 1].Y);
                        pts[2] = new PointF(CPs[ii + 2].X, CPs[ii + 2].Y);
                        pts[3] = new PointF(CPs[ii + 3].X, CPs[ii + 3].Y);
                        cutpts = clsFunction.GenSplitBezierCurves(pts, ff).ToArray();

                        // src_pre1 gets CPs[0..ii-1] and the first half cutpts[0..3], so it ends
                        // at the split point. src_nex1 gets cutpts[3..5] and CPs[ii+3] onward and
                        // is then reversed to run from the far end to the split point.
                        for (int j = 0; j < ii; j++)
                            src_pre1.Add(new PointF(CPs[j].X, CPs[j].Y));
                        for (int j = 0; j <= 3; j++)
                            src_pre1.Add(new PointF(cutpts[j].X, cutpts[j].Y));
                        for (int j = 3; j < 6; j++)
                            src_nex1.Add(new PointF(cutpts[j].X, cutpts[j].Y));
                        for (int j = ii + 3; j < CPs.Count; j++)
                            src_nex1.Add(new PointF(CPs[j].X, CPs[j].Y));
                        src_nex1.Reverse();
                        
                        List<PointF> pts2 = new List<PointF>();

                        // The whole outline keeps both halves: CPs[0..ii-1], then cutpts[0..5],
                        // then CPs[ii+3] onward in place of cutpts[6]. With 7 points and ii = 3
                        // this is 3 + 6 + 1 = 10 points.
                        for (int j = 0; j < ii; j++)
                            pts2.Add(new PointF(CPs[j].X, CPs[j].Y));
                        for (int j = 0; j < 6; j++)
                            pts2.Add(new PointF(cutpts[j].X, cutpts[j].Y));
                        for (int j = ii + 3; j < CPs.Count; j++)
                            pts2.Add(new PointF(CPs[j].X, CPs[j].Y));
                        CPs = new List<PointF>(pts2);

                        newcutedit = true;
                    }
                }

                List<ControlPoint> corners = clsFunction.ConvertToControlPoint(CPs);
                // find corner points
                clsFunction.AdjustBezierCurves(ref corners, CPs.ToArray(), true);

                List<ControlPoint> extPre = new List<ControlPoint>(),
                 extNex = new List<ControlPoint>();

                // extPre and extNex are the control point lists of the two pieces and are filled
                // only after a cut.
                if (newcutedit)
                {
                  clsFunction.AdjustBezierCurves(ref extPre, src_pre1.ToArray(), true);
                  clsFunction.AdjustBezierCurves(ref extNex, src_nex1.ToArray(), true);
                }

                // The lead-in runs along CPs from BeginP to the first control point and becomes
                // the start of Stitch_Points.
                if (BeginP != PointF.Empty)
                  Stitch_Points = clsFunction.PointsAppend(Stitch_Points, 
                                          clsFunction.OutlineRunning(
                                          BeginP, CPs[0], spacing, CPs));

                List<PointF> Underlay_Pts = new List<PointF>();

                if (blnUnderlay)
                {
                    UnderlayStitchObject = new Underlay_Outline(
                                   "",
                                   "",
                                   "",
                                   Color.Gray, (LineZigWidth/10),
                                   2, 1);

                    // When the underlay has stitches and a lead-in exists, a straight running line
                    // from the lead-in's last point to the underlay's first stitch is appended.
                    // Here and below Underlay_Pts is only a two-point scratch list for
                    // funRunningPathForLine.
                    UnderlayStitchObject.GenStitchesByBCOffset(corners, CPs, CP_closestate);
                    if(UnderlayStitchObject.Stitch_Points.Count > 0)
                    {
                      if (Stitch_Points.Count > 0)
                      {
                          Underlay_Pts.Add(new PointF(Stitch_Points[Stitch_Points.Count - 1].X, Stitch_Points[Stitch_Points.Count - 1].Y));
                          Underlay_Pts.Add(new PointF(UnderlayStitchObject.Stitch_Points[0].X, UnderlayStitchObject.Stitch_Points[0].Y));
                          Stitch_Points = clsFunction.PointsAppend(Stitch_Points, clsFunction.funRunningPathForLine(spacing, Underlay_Pts.ToArray(), false, false));
                      }
                    }
                    else
                    {
                      UnderlayStitchObject.Dispose();
                      UnderlayStitchObject = null;
                    }
                    

                }

                List<PointF> Zigzag_Stitch = new List<PointF>();

                // Without a cut, one zigzag covers the whole outline from the corner data.
                if (!newcutedit) 
                  Zigzag_Stitch = GenZigzagStitchPath(corners);
                else
                {
                  // After a cut the order is: zigzag over the start piece, a straight run to EndP,
                  // a running stitch along CPs from EndP to the far end, a straight run to the
                  // start of the second zigzag, then that zigzag back from the far end. Each
                  // GenZigzagStitchPath call overwrites the offset fields, so they end with
                  // extNex's data.
                  List<PointF> extPrePath = GenZigzagStitchPath(extPre);
                  List<PointF> extNexPath = GenZigzagStitchPath(extNex);

                  if(extPrePath.Count > 0)
                  {
                    Zigzag_Stitch = clsFunction.PointsAppend(Zigzag_Stitch, extPrePath);
                    Underlay_Pts.Clear();
                    Underlay_Pts.Add(new PointF(Zigzag_Stitch[Zigzag_Stitch.Count - 1].X, 
                                                Zigzag_Stitch[Zigzag_Stitch.Count - 1].Y));
                    Underlay_Pts.Add(new PointF(EndP.X, EndP.Y));
                    Zigzag_Stitch = clsFunction.PointsAppend(Zigzag_Stitch, 
                                    clsFunction.funRunningPathForLine(spacing, 
                                                        Underlay_Pts.ToArray(), false, false));

                  }

                  if(extNexPath.Count > 0)
                  {
                    //fill the lost points in joint
                    Zigzag_Stitch = clsFunction.PointsAppend(Zigzag_Stitch, 
                                                 clsFunction.OutlineRunning(
                                                 EndP, src_nex1[0], spacing, CPs));

                    Underlay_Pts.Clear();
                    Underlay_Pts.Add(new PointF(Zigzag_Stitch[Zigzag_Stitch.Count - 1].X, 
                                                Zigzag_Stitch[Zigzag_Stitch.Count - 1].Y));
                    Underlay_Pts.Add(new PointF(extNexPath[0].X, 
                                                extNexPath[0].Y));
                    Zigzag_Stitch = clsFunction.PointsAppend(Zigzag_Stitch, 
                                    clsFunction.funRunningPathForLine(spacing, 
                                                 Underlay_Pts.ToArray(), false, false));

                    Zigzag_Stitch = clsFunction.PointsAppend(Zigzag_Stitch, extNexPath);
                  }
                }
                
                // A straight run bridges from the last point of the lead-in or underlay connector
                // to the first zigzag stitch before the zigzag is appended. With an empty zigzag,
                // Stitch_Points keeps only the lead-in and connector.
                if (Zigzag_Stitch.Count > 0)            
                {
                  if (Stitch_Points.Count > 0)
                  {
                      Underlay_Pts.Clear();
                      Underlay_Pts.Add(new PointF(Stitch_Points[Stitch_Points.Count - 1].X, Stitch_Points[Stitch_Points.Count - 1].Y));
                      Underlay_Pts.Add(new PointF(Zigzag_Stitch[0].X, Zigzag_Stitch[0].Y));
                      Stitch_Points = clsFunction.PointsAppend(Stitch_Points, clsFunction.funRunningPathForLine(spacing, Underlay_Pts.ToArray(), false, false));
                  }

                  Stitch_Points = clsFunction.PointsAppend(Stitch_Points, Zigzag_Stitch);

                }                

                return "";
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Looks for the candidate whose distance from P is closest to d, counting only deviations
        /// within threshold. count rises each time a new best is found, and zero_count rises each
        /// time the replaced best had rounded to 0.00; the starting -1 never counts. The index is
        /// returned only when a best was found once, or more than once with zero_count exactly 1;
        /// otherwise -1. For example, deviations 0.5 then 0.2 give count 2 and zero_count 0, so -1.
        /// </summary>
        private int GetMostClosePoint(List<PointF> Candidate, PointF P, double d, double threshold)
        {
            try
            {
                int count = 0;
                int zero_count = 0;
                double minDistance = -1;
                int idx = -1;
                for (int i = 0; i < Candidate.Count; i++)
                {
                    double mdist = Math.Abs(clsFunction.GetTwoPointDistance(Candidate[i], P) - d);
                    
                        if (mdist <= threshold)
                        {
                            if (idx == -1 || mdist < minDistance)
                            {
                                // minDistance is formatted to two decimals and parsed back, so a
                                // previous best that formats as 0.00 counts as zero.
                                if (Double.Parse(minDistance.ToString("0.00")) == 0) zero_count++;
                                minDistance = mdist;
                                idx = i;
                                count++;
                            }
                        }
                    
                }
                if (idx != -1 && (count == 1 || (count > 1 && zero_count == 1))) return idx;
                else return -1;
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// Takes the control points from the nearest corner (CornerType above zero) before
        /// corner_idx[0] up to that index, and from the last index in corner_idx up to the next
        /// corner after it, using the list ends when no corner is found. It then looks for a point
        /// shared by both stretches to two decimals and lying within 3 × SB_ZW of Corner. An empty
        /// corner_idx throws into the catch and gives false.
        /// </summary>
        private bool IntersectMySelf(List<ControlPoint> cpoints, List<int> corner_idx, PointF Corner, ref int precutidx, ref int nexcutidx)
        {
            try
            {
                List<PointF> points1 = new List<PointF>();
                List<PointF> points2 = new List<PointF>();
                int leftcutidx = -1;
                int rightcutidx = -1;
                int idx = corner_idx[0];
                for (int i = idx - 1; i >= 0; i--)
                {
                    if (cpoints[i].CornerType > 0)
                    {
                        leftcutidx = i;
                        break;
                    }
                }
                if (leftcutidx == -1) leftcutidx = 0;
                if (leftcutidx < idx) points1 = clsFunction.ConvertToPointFList(cpoints.GetRange(leftcutidx, idx - leftcutidx + 1));

                idx = corner_idx[corner_idx.Count - 1];
                for (int i = idx + 1; i < cpoints.Count; i++)
                {
                    if (cpoints[i].CornerType > 0)
                    {
                        rightcutidx = i;
                        break;
                    }
                }

                if (rightcutidx == -1) rightcutidx = cpoints.Count - 1;
                if (rightcutidx > idx) points2 = clsFunction.ConvertToPointFList(cpoints.GetRange(idx, rightcutidx - idx + 1));

                bool result = false;
                // With no match the outputs end at points1.Count and points2.Count, or stay 0 when
                // either stretch is empty.
                precutidx = nexcutidx = 0;
                if (points1.Count > 0 && points2.Count > 0)
                {
                    // points1 is scanned from its end, so precutidx counts steps back from that
                    // end while nexcutidx indexes points2. With five points in points1 and a match
                    // at points1[3] and points2[2], precutidx is 1 and nexcutidx 2. When
                    // corner_idx holds one index, points1's last entry and points2's first are the
                    // same control point, so the first comparison already matches if it lies near
                    // enough to Corner.
                    for (int i = points1.Count - 1; i >= 0; i--)
                    {
                        PointF Pt = points1[i];
                        nexcutidx = 0;
                        for (int j = 0; j < points2.Count; j++)
                        {
                            if (clsFunction.IsTheSamePoint(Pt, points2[j], "0.00"))
                            {
                                // find unchangable point on corner p
                                if (clsFunction.GetTwoPointDistance(Corner, Pt) <= (this.SB_ZW * 3))
                                {
                                    result = true;
                                    break;
                                }
                            }
                            nexcutidx++;
                        }
                        if (result)
                        {
                            break;
                        }
                        precutidx++;
                    }
                }

                return result;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Compares pairs of control points over the index range sidx to eidx and reports whether
        /// two distinct indices share a position to two decimals. When eidx is greater than sidx
        /// the range runs straight; otherwise both loops wrap past the end to 0 once, treating the
        /// points as a ring. The outputs are the first and last indices recorded for the only
        /// coincident group, or for the group nearest Corner when there are several.
        /// </summary>
        private bool IntersectMySelf(List<ControlPoint> cpoints, int sidx, int eidx, PointF Corner, ref int precutidx, ref int nexcutidx)
        {
            // Indices below zero or above cpoints.Count return false at once; a value equal to
            // Count passes and is handled by the end-of-list checks in the loops.
            if (sidx < 0 || eidx < 0 || sidx > cpoints.Count) return false;
            if (eidx > cpoints.Count) return false;

            try
            {
                bool result = false;
                List<List<int>> idxes = new List<List<int>>();
                List<PointF> cutpt = new List<PointF>();

                bool downLoopState = false;
                // On eight points with sidx 2 and eidx 5, p runs 2 to 5; for p below 5, q runs
                // from p+1 to 5, and for p = 5, q runs 6 and 7 before the list end stops it. With
                // sidx 5 and eidx 2, p runs 5, 6, 7, 0, 1, 2. With sidx equal to eidx, only that
                // one p is compared, against the whole ring, which is why p != q is checked.
                if (eidx > sidx) downLoopState = true;
                int p = sidx;
                while (true)
                {
                    if (p >= cpoints.Count)
                    {
                        if (!downLoopState)
                        {
                            p = 0;
                            downLoopState = true;
                        }
                        else break;
                    }
                    bool leftLoopState = false;
                    if (eidx > sidx) leftLoopState = true;
                    int q = p + 1;
                    while (true)
                    {
                        if (q >= cpoints.Count)
                        {
                            if (!leftLoopState)
                            {
                                q = 0;
                                leftLoopState = true;
                            }
                            else break;
                        }
                        // A new group starts unless the point equals an earlier group point
                        // exactly, since cutpt.Contains uses exact PointF equality. An existing
                        // group is then found by the two-decimal test, and p and q are added to it
                        // once each.
                        if(p != q && clsFunction.IsTheSamePoint(cpoints[p], cpoints[q], "0.00"))
                        {
                            result = true;
                            PointF pt = new PointF(cpoints[p].x, cpoints[p].y);
                            if(!cutpt.Contains(pt))
                            {
                                cutpt.Add(pt);
                                List<int> id = new List<int>();
                                id.Add(p);
                                id.Add(q);
                                idxes.Add(id);
                            }
                            else
                            {
                                for(int k = 0; k < cutpt.Count; k ++)
                                {
                                    if(clsFunction.IsTheSamePoint(pt, cutpt[k], "0.00"))
                                    {
                                        if (!idxes[k].Contains(p)) idxes[k].Add(p);
                                        if (!idxes[k].Contains(q)) idxes[k].Add(q);
                                        break;
                                    }
                                }
                            }
                            
                        }
                        if (q == eidx)  break;
                        q++;
                    }
                    if (p == eidx)  break;
                    p++;
                }

                if(result)
                {
                    // Indices are kept in the order found, so the first and last taken here are
                    // the first and last recorded, not the smallest and largest.
                    if (cutpt.Count == 1)
                    {
                        precutidx = idxes[0][0];
                        nexcutidx = idxes[0][idxes[0].Count - 1];
                    }
                    else
                    {
                        double d = 0;
                        int idx = 0;
                        for (int j = 0; j < cutpt.Count; j++)
                        {
                            double d2 = clsFunction.GetTwoPointDistance(Corner, cutpt[j]);
                            if (j == 0 || (d2 < d))
                            {
                                d = d2;
                                idx = j;
                            }
                        }
                        precutidx = idxes[idx][0];
                        nexcutidx = idxes[idx][idxes[idx].Count - 1];
                    }
                }


                return result;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Returns whether any point of pre_points equals any point of nex_points to two decimals,
        /// scanning pre_points from its end. The two counters follow the search position, but only
        /// the bool is returned. Empty input or an exception gives false.
        /// </summary>
        private bool IntersectCheck(List<PointF> pre_points, List<PointF> nex_points)
        {
            try
            {
                bool result = false;
                int precutidx = 0;
                int nexcutidx = 0;
                if (pre_points.Count > 0 && nex_points.Count > 0)
                {
                    for (int i = pre_points.Count - 1; i >= 0; i--)
                    {
                        PointF Pt = pre_points[i];
                        nexcutidx = 0;
                        for (int j = 0; j < nex_points.Count; j++)
                        {
                            if (clsFunction.IsTheSamePoint(Pt, nex_points[j], "0.00"))
                            {
                                result = true;
                                break;
                            }
                            nexcutidx++;
                        }
                        if (result)
                        {
                            break;
                        }
                        precutidx++;
                    }
                }

                return result;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Builds offset control point lists at SB_ZW / 2 on each side of cpoints and completes
        /// them into lists of Bezier curves. Each curve is then flattened to a polyline, and the
        /// zigzag is generated between the two sides using SB_ZW and SB_ZD.
        /// </summary>
        private List<PointF> GenZigzagStitchPath(List<ControlPoint> cpoints)
        {
            // result stays empty if any step throws, so callers receive an empty path rather than
            // an exception.
            List<PointF> result = new List<PointF>();
            try
            {
                float ZH = float.Parse(SB_ZD.ToString());
                float lh = ZH;
                float ZW = float.Parse(SB_ZW.ToString());
                List<List<ControlPoint>> CPs1 = new List<List<ControlPoint>>();
                List<List<ControlPoint>> CPs2 = new List<List<ControlPoint>>();
                clsFunction.funStitchPath_GenOffsetCurves(cpoints, ZW / 2, ref CPs1, ref CPs2);
                List<List<PointF>> curve1 = new List<List<PointF>>();
                List<List<PointF>> curve2 = new List<List<PointF>>();

                clsFunction.funStitchPath_GenOffsetCurvesCompletion_Old(ZW / 2, cpoints, CPs1, CPs2, ref curve1, ref curve2);

                // Offset1 and OffsetCurves1 both refer to curve1 itself (likewise the side-2
                // fields to curve2), so the in-place flattening below turns what these fields hold
                // into polylines.
                Offset1 = curve1;
                Offset2 = curve2;

                CPs_offset1 = CPs1;
                CPs_offset2 = CPs2;

                OffsetCurves1 = curve1;
                OffsetCurves2 = curve2;

                for (int i = 0; i < curve1.Count; i++)
                {

                    GraphicsPath curve = new GraphicsPath();
                    // Empty curves are skipped and stay empty in the list.
                    if (curve1[i].Count == 0) continue;

                    curve.AddBeziers(curve1[i].ToArray());
                    curve.Flatten();

                    curve1[i] = new List<PointF>(curve.PathPoints);
                }

                for (int i = 0; i < curve2.Count; i++)
                {

                    GraphicsPath curve = new GraphicsPath();
                    if (curve2[i].Count == 0) continue;

                    curve.AddBeziers(curve2[i].ToArray());
                    curve.Flatten();

                    curve2[i] = new List<PointF>(curve.PathPoints);
                }

                result = clsFunction.GenZigzagStitch_Lines(ZW, lh, curve1, curve2);

                return result;

            }
            catch
            {
                return result;
            }
        }
    }
}
