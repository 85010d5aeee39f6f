/*
 * Builds the layered stitch paths for an appliqué from one closed outline. The outline is closed,
 * turned into a point curve (kept as is for Polyline input, otherwise fitted as a natural cubic
 * Bezier), then corner-checked and adjusted into control points. Every layer is built from the
 * curve or those control points. The cover type picks the branch. Euro_Letter and VType run a tack
 * on the control points, a stay on a 0.5-pixel offset, and an EV cover on the outline.
 * LineZigzag_Double derives two offset distances from the cover's zigzag width, runs tack, stay
 * and border on those offsets, and adds a full-width zigzag cover. Errors from the stitch
 * generators surface as exceptions.
 */
using System;
using System.Collections.Generic;
using CommonLib;
using System.Drawing;
using System.Drawing.Drawing2D;
namespace PicStitch
{
    #region clsAppliqueStitchGenerator
    /// <summary>
    /// Holds no state. The single static method can be called directly and keeps nothing between
    /// calls.
    /// </summary>
    public class clsAppliqueStitchGenerator
    {
        /// <summary>
        /// Builds the appliqué layers from a closed outline. The result is tack, stay, cover for
        /// the Euro_Letter and VType covers, and tack, stay, border, cover for LineZigzag_Double.
        /// Layers that are not requested are empty lists. AppliquePara must hold exactly 4 entries,
        /// indexed tack, stay, border, cover, and an unsupported cover type gives an empty result.
        /// </summary>
        public static List<List<PointF>> GenAppliqueStitch(ZH_StitchGlobal.VectorPathType PathType, List<PointF> cps, List<ZH_StitchGlobal.AppliqueStitchPara> AppliquePara)
        {
            List<List<PointF>> stitchpoints = new List<List<PointF>>();
            // This check comes before any entry is read, so the fixed indexes 0 to 3 used
            // throughout the method are always in range.
            if (AppliquePara.Count != 4)
                return stitchpoints;
            // Only the option type of each entry is read here. The length, width, density and EV
            // fields of each entry are read later, where its own layer is built.
            ZH_StitchGlobal.AppliqueStitchOptionType Tacking = AppliquePara[0].AppliqueStitchType;
            ZH_StitchGlobal.AppliqueStitchOptionType StayStitch = AppliquePara[1].AppliqueStitchType;
            ZH_StitchGlobal.AppliqueStitchOptionType BorderStitch = AppliquePara[2].AppliqueStitchType;
            ZH_StitchGlobal.AppliqueStitchOptionType CoverStitch = AppliquePara[3].AppliqueStitchType;
            if (CoverStitch != ZH_StitchGlobal.AppliqueStitchOptionType.Euro_Letter && CoverStitch != ZH_StitchGlobal.AppliqueStitchOptionType.VType
                && CoverStitch != ZH_StitchGlobal.AppliqueStitchOptionType.LineZigzag_Double)
                return stitchpoints;
            try
            {
                // Closes the loop by appending the first point. This changes the caller's cps
                // list.
                if (!clsFunction.IsClosedLoop(cps))
                    cps.Add(new PointF(cps[0].X, cps[0].Y));

                // Holds the path the cover runs along. It is a plain copy of the closed points for
                // Polyline input, or the Bezier point list built from cps otherwise.
                List<PointF> CubicBezierPointList = new List<PointF>();
                List<ControlPoint> oldControlPoints = new List<ControlPoint>();

                if (PathType == ZH_StitchGlobal.VectorPathType.Polyline)
                    CubicBezierPointList = new List<PointF>(cps);
                else
                    CubicBezierPointList = clsFunction.ConvertToBezierCurves(ZH_StitchGlobal.VectorPathType.NaturalCubic, cps);

                // The resulting control points are shared. They drive the Euro and VType tack
                // directly and are the source for every offset curve in both branches.
                oldControlPoints = clsFunction.CornerCheck(CubicBezierPointList.ToArray(), clsFunction.Corner_thres);
                // The corner list is adjusted against the curve before any offset or running path
                // is built from it.
                clsFunction.AdjustBezierCurves(ref oldControlPoints, CubicBezierPointList.ToArray(), true);

                // The cover entry's zigzag width is computed for both branches, but only the
                // LineZigzag_Double branch reads ThreshZig. It uses it for both offset distances
                // and for the border zigzag width.
                double ThreshZig = AppliquePara[3].LineZigWidth;
                // Parameters are multiplied by 10 before pixel conversion. The same scaling is
                // applied to every length parameter below.
                ThreshZig = clsFunction.ConvertToPixel(ThreshZig * 10);

                float threshold;

                List<PointF> ArPath;
                List<ControlPoint> tmpContolPoint;

                // These stay empty unless the completion step in the LineZigzag_Double branch
                // runs, and they are the only input to the LineZigzag border.
                List<List<PointF>> BorderLeftLines_HalfWayPoints = new List<List<PointF>>();
                List<List<PointF>> BorderRightLines_HalfWayPoints = new List<List<PointF>>();

                string ResultStr = "";

                if (CoverStitch == ZH_StitchGlobal.AppliqueStitchOptionType.Euro_Letter || CoverStitch == ZH_StitchGlobal.AppliqueStitchOptionType.VType)
                {
                    // Each layer starts as an empty list and is added whether or not it gets
                    // filled, so the layer positions in the result never shift.
                    ArPath = new List<PointF>();

                    // In this branch the tack follows the corner-adjusted control points of the
                    // outline itself, not an offset curve. It is spaced by the tack entry's stitch
                    // length.
                    if (Tacking == ZH_StitchGlobal.AppliqueStitchOptionType.RunningStitch)
                    {
                        threshold = Convert.ToSingle(clsFunction.ConvertToPixel(AppliquePara[0].LineStitchLength * 10));
                        ArPath = clsFunction.funRunningPath(Convert.ToSingle(threshold), oldControlPoints.ToArray());
                    }
                    stitchpoints.Add(ArPath);

                    ArPath = new List<PointF>();
                    if (StayStitch == ZH_StitchGlobal.AppliqueStitchOptionType.FollowPolylineStitch)
                    {
                        // The offset routine is given its own list rather than oldControlPoints
                        // itself.
                        tmpContolPoint = new List<ControlPoint>();
                        tmpContolPoint.AddRange(oldControlPoints);
                        // The stay stitch follows the smaller offset curve, 0.5 pixels from the
                        // outline, so it sits just inside the edge.
                        threshold = 0.5f;
                        List<PointF> OffsetCurve1, OffsetCurve2;
                        OffsetCurve1 = new List<PointF>();
                        OffsetCurve2 = new List<PointF>();
                        // The routine yields one offset curve on each side of the outline. The
                        // stay is built only when it reports success and both curves have points;
                        // otherwise the stay layer stays empty.
                        if (clsFunction.funStitchPath_GenOffsetCurves(tmpContolPoint, threshold, true, ref OffsetCurve1, ref OffsetCurve2))
                        {
                            if (OffsetCurve1.Count > 0 && OffsetCurve2.Count > 0)
                            {
                                OffsetCurve1 = clsFunction.Lines_TrimProcess(OffsetCurve1, true);
                                OffsetCurve2 = clsFunction.Lines_TrimProcess(OffsetCurve2, true);
                                List<PointF> SmallerCurve = clsFunction.GetSmallerOffsetBeziers(OffsetCurve1, OffsetCurve2);
                                // Corners are found again on the chosen offset curve, because its
                                // shape differs from the outline near sharp turns. The stay is
                                // then spaced by the stay entry's stitch length.
                                List<ControlPoint> SmallerControlPts = clsFunction.CornerCheckForLine(SmallerCurve.ToArray(), clsFunction.Corner_thres);
                                threshold = Convert.ToSingle(clsFunction.ConvertToPixel(AppliquePara[1].LineStitchLength * 10));
                                ArPath = clsFunction.funRunningPathForLine(threshold, SmallerControlPts.ToArray(), true);
                            }
                        }
                    }
                    stitchpoints.Add(ArPath);

                    // The EV cover runs along the original outline. A non-empty result string from
                    // GenStitches is thrown as an error.
                    EVStitch OutlineStitch = new EVStitch(CubicBezierPointList, ZH_StitchGlobal.LineStitchOptionType.ZigzagStitch);
                    // The EV lengths are passed as 10× values without ConvertToPixel. The two
                    // repeat counts are passed unscaled.
                    OutlineStitch.EVStitchLength = AppliquePara[3].EVStitchLength * 10;
                    OutlineStitch.EVStrokeRange = AppliquePara[3].EVStrokeRange * 10;
                    OutlineStitch.EVStrokeHeight = AppliquePara[3].EVStrokeHeight * 10;
                    OutlineStitch.EVStitchTimes = AppliquePara[3].EVStitchTimes;
                    OutlineStitch.EVStrokeTimes = AppliquePara[3].EVStrokeTimes;
                    // EVDirection 0 means outside, and any other value means inside.
                    if (AppliquePara[3].EVDirection == 0)
                        OutlineStitch.EVDirection = EVStitch.EVDirectionOptionType.Outside;
                    else
                        OutlineStitch.EVDirection = EVStitch.EVDirectionOptionType.Inside;

                    // Euro_Letter maps to the E-type envelope, and VType to the V-type envelope.
                    if (CoverStitch == ZH_StitchGlobal.AppliqueStitchOptionType.Euro_Letter)
                        OutlineStitch.EVType = EVStitch.EVOptionType.EType;
                    else
                        OutlineStitch.EVType = EVStitch.EVOptionType.VType;

                    ResultStr = OutlineStitch.GenStitches();
                    if (ResultStr != "")
                        throw new Exception(ResultStr);
                    // This branch has no border layer, so the cover is the third and last list.
                    stitchpoints.Add(OutlineStitch.Stitch_Points);

                }
                else if (CoverStitch == ZH_StitchGlobal.AppliqueStitchOptionType.LineZigzag_Double)
                {
                    // Stays empty if the wider offset is not built. That leaves the tack empty and
                    // is the curve the envelope border is fitted to.
                    List<PointF> ReBezierCurves = new List<PointF>();
                    List<List<PointF>> offsetLeftPaths_Lines = new List<List<PointF>>();
                    List<List<PointF>> offsetRightPaths_Lines = new List<List<PointF>>();
                    List<ControlPoint> OffsetCurve_ControlPoints = new List<ControlPoint>();

                    List<PointF> OffsetCurve1, OffsetCurve2;

                    // The wider offset is needed only for tacking and the border stitches, at half
                    // of 70% of the zigzag width. With a converted width of 40, the offset is 14
                    // on each side.
                    if (Tacking == ZH_StitchGlobal.AppliqueStitchOptionType.RunningStitch ||
                        BorderStitch == ZH_StitchGlobal.AppliqueStitchOptionType.EnvelopeStitch || BorderStitch == ZH_StitchGlobal.AppliqueStitchOptionType.EnvelopeStitch2 ||
                        BorderStitch == ZH_StitchGlobal.AppliqueStitchOptionType.LineZigzag)
                    {
                        tmpContolPoint = new List<ControlPoint>();
                        tmpContolPoint.AddRange(oldControlPoints);
                        threshold = Convert.ToSingle((ThreshZig * 0.7) / 2.0);
                        BorderLeftLines_HalfWayPoints = new List<List<PointF>>();
                        BorderRightLines_HalfWayPoints = new List<List<PointF>>();
                        OffsetCurve1 = new List<PointF>();
                        OffsetCurve2 = new List<PointF>();

                        // Both calls use the same control points and distance. The completion step
                        // is run only after the offset curves were built.
                        if (clsFunction.funStitchPath_GenOffsetCurves(tmpContolPoint, threshold, true, ref OffsetCurve1, ref OffsetCurve2))
                        {
                            // The half-way point lines built here feed the LineZigzag border.
                            clsFunction.funStitchPath_GenOffsetCurvesCompletion(tmpContolPoint, threshold, true, OffsetCurve1, OffsetCurve2, ref BorderLeftLines_HalfWayPoints, ref BorderRightLines_HalfWayPoints);
                            // Only the half-way point lines are kept. The trimmed offset curves
                            // below serve the tack and envelope border instead.
                            offsetLeftPaths_Lines = BorderLeftLines_HalfWayPoints;
                            offsetRightPaths_Lines = BorderRightLines_HalfWayPoints;

                            if (OffsetCurve1.Count > 0 && OffsetCurve2.Count > 0)
                            {
                                OffsetCurve1 = clsFunction.Lines_TrimProcess(OffsetCurve1, true);
                                OffsetCurve2 = clsFunction.Lines_TrimProcess(OffsetCurve2, true);
                                // The curve picked by GetBiggerOffsetBeziers becomes the tack and
                                // envelope-border path. The Euro branch uses
                                // GetSmallerOffsetBeziers instead.
                                ReBezierCurves = clsFunction.GetBiggerOffsetBeziers(OffsetCurve1, OffsetCurve2);
                            }
                        }
                    }

                    // This narrower offset is always attempted, whatever the stay option is. Its
                    // corner points feed only the stay layer.
                    tmpContolPoint = new List<ControlPoint>();
                    tmpContolPoint.AddRange(oldControlPoints);

                    // The stay stitch offset is 0.5 pixels less than the tack offset, so it runs
                    // just inside the tacking line. With a width of 40, this is (28 − 1) / 2 =
                    // 13.5.
                    threshold = Convert.ToSingle((ThreshZig * 0.7 - 1) / 2.0);
                    OffsetCurve1 = new List<PointF>();
                    OffsetCurve2 = new List<PointF>();
                    if (clsFunction.funStitchPath_GenOffsetCurves(tmpContolPoint, threshold, true, ref OffsetCurve1, ref OffsetCurve2))
                    {
                        if (OffsetCurve1.Count > 0 && OffsetCurve2.Count > 0)
                        {
                            OffsetCurve1 = clsFunction.Lines_TrimProcess(OffsetCurve1, true);
                            OffsetCurve2 = clsFunction.Lines_TrimProcess(OffsetCurve2, true);
                            List<PointF> ReBezierCurves2 = clsFunction.GetBiggerOffsetBeziers(OffsetCurve1, OffsetCurve2);
                            // CornerCheck, not CornerCheckForLine, turns the curve into control
                            // points. The stay therefore runs on control points, while the tack
                            // below runs on raw curve points.
                            OffsetCurve_ControlPoints = clsFunction.CornerCheck(ReBezierCurves2.ToArray(), clsFunction.Corner_thres);
                        }
                    }

                    ArPath = new List<PointF>();
                    // The tack is left empty when the wider offset curve could not be built.
                    if (Tacking == ZH_StitchGlobal.AppliqueStitchOptionType.RunningStitch && ReBezierCurves.Count > 0)
                    {
                        threshold = Convert.ToSingle(clsFunction.ConvertToPixel(AppliquePara[0].LineStitchLength * 10));
                        ArPath = clsFunction.funRunningPathForLine(threshold, ReBezierCurves.ToArray(), true, true);
                    }
                    // These null checks guarantee that each layer slot holds a list.
                    if (ArPath == null)
                        ArPath = new List<PointF>();
                    // The tack is at index 0 of the result.
                    stitchpoints.Add(ArPath);

                    ArPath = new List<PointF>();
                    // The stay is skipped when the narrower offset gave no control points, even if
                    // FollowPolylineStitch was requested.
                    if (StayStitch == ZH_StitchGlobal.AppliqueStitchOptionType.FollowPolylineStitch && OffsetCurve_ControlPoints.Count > 0)
                    {
                        threshold = Convert.ToSingle(clsFunction.ConvertToPixel(AppliquePara[1].LineStitchLength * 10));
                        ArPath = clsFunction.funRunningPathForLine(threshold, OffsetCurve_ControlPoints.ToArray(), true);
                    }
                    if (ArPath == null)
                        ArPath = new List<PointF>();
                    stitchpoints.Add(ArPath);

                    // The border is at index 2 of the result. It stays empty for any border option
                    // other than the two envelope types and LineZigzag.
                    ArPath = new List<PointF>();
                    if (BorderStitch == ZH_StitchGlobal.AppliqueStitchOptionType.EnvelopeStitch || BorderStitch == ZH_StitchGlobal.AppliqueStitchOptionType.EnvelopeStitch2)
                    {
                        // Border envelope stitches follow the wider offset curve. Their stroke
                        // height is 70% of the cover zigzag width, so the border stays under the
                        // cover.
                        List<PointF> ReBezierCurvesList = clsFunction.ConvertToBezierCurves(ZH_StitchGlobal.VectorPathType.NaturalCubic, ReBezierCurves);
                        EVStitch TmpStitch = new EVStitch(ReBezierCurvesList, ZH_StitchGlobal.LineStitchOptionType.ZigzagStitch);
                        // The stroke height comes from the cover entry, and the other EV values
                        // come from the border entry. With a cover LineZigWidth of 4, the height
                        // is 4 × 0.7 × 10 = 28, passed without ConvertToPixel.
                        TmpStitch.EVStrokeHeight = AppliquePara[3].LineZigWidth * 0.7 * 10;
                        TmpStitch.EVStitchLength = AppliquePara[2].EVStitchLength * 10;
                        TmpStitch.EVStrokeRange = AppliquePara[2].EVStrokeRange * 10;
                        TmpStitch.EVStitchTimes = AppliquePara[2].EVStitchTimes;
                        TmpStitch.EVStrokeTimes = AppliquePara[2].EVStrokeTimes;
                        if (AppliquePara[2].EVDirection == 0)
                            TmpStitch.EVDirection = EVStitch.EVDirectionOptionType.Outside;
                        else
                            TmpStitch.EVDirection = EVStitch.EVDirectionOptionType.Inside;

                        // EnvelopeStitch maps to the E-type envelope, and EnvelopeStitch2 to the
                        // V-type envelope.
                        if (BorderStitch == ZH_StitchGlobal.AppliqueStitchOptionType.EnvelopeStitch)
                            TmpStitch.EVType = EVStitch.EVOptionType.EType;
                        else
                            TmpStitch.EVType = EVStitch.EVOptionType.VType;

                        ResultStr = TmpStitch.GenStitches();
                        if (ResultStr != "")
                            throw new Exception(ResultStr);

                        ArPath = TmpStitch.Stitch_Points;
                    }
                    else if (BorderStitch == ZH_StitchGlobal.AppliqueStitchOptionType.LineZigzag)
                    {
                        // The border entry sets the zigzag spacing. The width is 70% of the
                        // converted cover width, so a converted width of 40 gives a zigzag 28 wide
                        // between the left and right half-way lines.
                        threshold = Convert.ToSingle(clsFunction.ConvertToPixel(AppliquePara[2].LineZigDensity * 10));
                        ArPath = clsFunction.GenZigzagStitch_Lines(
                            Convert.ToSingle(ThreshZig * 0.7), threshold,
                            offsetLeftPaths_Lines, offsetRightPaths_Lines);
                    }
                    if (ArPath == null)
                        ArPath = new List<PointF>();
                    stitchpoints.Add(ArPath);

                    // The final cover is a zigzag of the full width along the original outline,
                    // and it covers the narrower border and stay layers.
                    ZigzagStitch OutlineStitch = new ZigzagStitch(CubicBezierPointList, ZH_StitchGlobal.LineStitchOptionType.InvisibleStitch);
                    OutlineStitch.LineZigDensity = AppliquePara[3].LineZigDensity * 10;
                    OutlineStitch.LineZigWidth = AppliquePara[3].LineZigWidth * 10;

                    ResultStr = OutlineStitch.GenStitches();
                    if (ResultStr != "")
                        throw new Exception(ResultStr);

                    // The cover is at index 3, so this branch returns four lists.
                    stitchpoints.Add(OutlineStitch.Stitch_Points);

                }

                return stitchpoints;
            }
            catch (Exception ex)
            {
                // Every failure inside the try, including a non-empty GenStitches result, leaves
                // the method as a new Exception. It carries the same message, with the caught
                // exception as its inner exception.
                throw new Exception(ex.Message, ex);
            }
        }
    }
}
#endregion
