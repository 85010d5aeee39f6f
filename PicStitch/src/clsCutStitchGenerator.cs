/*
 * Splits fill stitch runs along one closed outline into the part outside it and the part inside
 * it. The outline becomes a closed GraphicsPath, and each run is first given its crossing points
 * with the polyline. Each Lock/UnLock stitch is then tested as ON (near the outline), IN or OUT.
 * OUT and ON stitches form the outside run, and IN and ON stitches form the inside run. The
 * caller's StitchPoints lists are replaced in place by the outside runs, and the inside runs are
 * returned in the same order.
 */
using System.Collections.Generic;
using System.Drawing;
using CommonLib;
using System.Drawing.Drawing2D;

namespace PicStitch
{
    #region clsCutStitchGenerator
    public class clsCutStitchGenerator
    {
        public static List<List<clsStitchPoint>> StitchCutting(List<PointF> Polylines, List<List<clsStitchPoint>> StitchPoints)
        {
            List<List<clsStitchPoint>> newFillStitches = new List<List<clsStitchPoint>>();
            List<List<clsStitchPoint>> cutFillStitches = new List<List<clsStitchPoint>>();

            try
            {
                // Gap length at or above which a ColorBegin is put in front of a stitch, so that a
                // jump across the removed part is not sewn as a straight stitch.
                double distanceThreshold = clsFunction.ConvertToPixel(127);
                // The outline is closed with CloseFigure, so IsVisible tests a filled area even
                // when the last polyline point does not repeat the first.
                GraphicsPath GP = new GraphicsPath();
                GP.AddLines(Polylines.ToArray());
                GP.CloseFigure();
                // Outline tests use a 1.5-wide pen, so points within about 0.75 of the edge count
                // as ON, including the inserted crossing points.
                Pen penForDetection = new Pen(Color.Black, 1.5f);

                for (int i = 0; i < StitchPoints.Count; i++)
                {
                    List<List<PointF>> PointsList = new List<List<PointF>>();
                    PointsList.Add(Polylines);
                    // The run is copied first, so adding the crossing points does not change the
                    // caller's list before it is replaced below.
                    List<clsStitchPoint> stitches = clsFunction.StitchPointsListCopy(StitchPoints[i]);
                    stitches = clsFunction.GetIntersectionByPolylines(PointsList, stitches, 0);
                    List<clsStitchPoint> newFillStitch = new List<clsStitchPoint>();
                    List<clsStitchPoint> cutFillStitch = new List<clsStitchPoint>();
                    int StitchCount = stitches.Count;
                    clsStitchPoint previousStitch;
                    // Starts as ColorJump, so a ColorBegin met before any Lock/UnLock stitch (with
                    // j - 2 >= 0) is not carried over.
                    clsStitchPoint preprestviousStitch = new clsStitchPoint(CodeTypes.ColorJump, new PointF());

                    //cut
                    PointF cutPt = PointF.Empty;
                    PointF previousPt = cutPt;
                    PointF thisPt = cutPt;
                    string tStr = "", pStr = "";
                    CodeTypes currentCode = CodeTypes.UnLock;
                    for (int j = 0; j < StitchCount; j++)
                    {
                        // Only Lock and UnLock stitches are sorted, and all other codes are
                        // dropped. A ColorBegin can still reach the output through the carry-over
                        // below or be newly created at a gap.
                        if (stitches[j].Code == CodeTypes.UnLock || stitches[j].Code == CodeTypes.Lock)
                        {
                            currentCode = stitches[j].Code;
                            thisPt = stitches[j].Pt;

                            // The outline test comes first, so a point on the edge is ON and goes
                            // to both lists. This keeps both parts joined at the crossing.
                            if (GP.IsOutlineVisible(thisPt, penForDetection))
                                tStr = "ON";
                            else if (GP.IsVisible(thisPt))
                                tStr = "IN";
                            else
                                tStr = "OUT";

                            bool UpdatePreviousPt = false;
                            int ind = j - 1;
                            if (ind >= 0)
                            {
                                previousStitch = stitches[ind];
                                // A ColorBegin at the same spot as this stitch is copied into the
                                // lists this stitch joins. This happens when it opens the run, or
                                // when the last sorted stitch had the same class or one of the two
                                // is ON. The gap check is then skipped, so no second ColorBegin is
                                // added.
                                if (previousStitch.Code == CodeTypes.ColorBegin && previousStitch.Pt.X == thisPt.X && previousStitch.Pt.Y == thisPt.Y)
                                {
                                    ind = ind - 1;
                                    if (ind >= 0)
                                    {
                                        if ((preprestviousStitch.Code == CodeTypes.UnLock || preprestviousStitch.Code == CodeTypes.Lock) && (pStr == tStr || pStr == "ON" || tStr == "ON"))
                                            UpdatePreviousPt = true;
                                    }
                                    else
                                        UpdatePreviousPt = true;
                                }
                                if (UpdatePreviousPt)
                                {
                                    if (tStr == "OUT" || tStr == "ON")
                                        newFillStitch.Add(new clsStitchPoint(stitches[j - 1].Code, stitches[j - 1].Pt));
                                    if (tStr == "IN" || tStr == "ON")
                                        cutFillStitch.Add(new clsStitchPoint(stitches[j - 1].Code, stitches[j - 1].Pt));
                                }
                            }

                            if (tStr == "OUT" || tStr == "ON")
                            {
                                // Example: the outside list ends at an ON point A. The next OUT or
                                // ON point B is reached after several IN points. If |AB| >=
                                // distanceThreshold, ColorBegin(B) is added before B. A shorter
                                // gap, or B equal to A, adds nothing.
                                if (newFillStitch.Count > 0 && !UpdatePreviousPt)
                                {
                                    previousPt = newFillStitch[newFillStitch.Count - 1].Pt;
                                    if (previousPt.X != thisPt.X || previousPt.Y != thisPt.Y)
                                        if (clsFunction.GetTwoPointDistance(previousPt, thisPt) >= distanceThreshold)
                                            newFillStitch.Add(new clsStitchPoint(CodeTypes.ColorBegin, thisPt));
                                }
                                newFillStitch.Add(new clsStitchPoint(currentCode, thisPt));

                            }
                            if (tStr == "IN" || tStr == "ON")
                            {
                                // Same gap rule for the inside list. An IN run resumed after an
                                // OUT stretch starts with a ColorBegin if the jump is long enough.
                                if (cutFillStitch.Count > 0 && !UpdatePreviousPt)
                                {
                                    previousPt = cutFillStitch[cutFillStitch.Count - 1].Pt;
                                    if (previousPt.X != thisPt.X || previousPt.Y != thisPt.Y)
                                        if (clsFunction.GetTwoPointDistance(previousPt, thisPt) >= distanceThreshold)
                                            cutFillStitch.Add(new clsStitchPoint(CodeTypes.ColorBegin, thisPt));
                                }
                                cutFillStitch.Add(new clsStitchPoint(currentCode, thisPt));
                            }

                            // Updated only for Lock/UnLock stitches, so the carry-over test above
                            // compares against the last sorted stitch, not the stitch just before.
                            preprestviousStitch = stitches[j];
                            pStr = tStr;
                        }
                    }
                    newFillStitches.Add(newFillStitch);
                    cutFillStitches.Add(cutFillStitch);
                }

                // The caller's lists are swapped for the outside parts only after all runs
                // succeed. An exception earlier leaves them untouched.
                for (int i = 0; i < StitchPoints.Count; i++)
                    StitchPoints[i] = clsFunction.StitchPointsListCopy(newFillStitches[i]);

                return cutFillStitches;
            }
            catch
            {
                // On failure the inside runs built so far are returned. This list may hold fewer
                // entries than StitchPoints.
                return cutFillStitches;
            }
        }

    }
    #endregion clsCutStitchGenerator
}
