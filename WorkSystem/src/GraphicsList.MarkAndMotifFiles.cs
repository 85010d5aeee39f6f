/*
 * Turns a set of integer line segments into closed mark regions, draws those segments for
 * inspection, and saves and loads mark (MKF) and motif (MTF) drawings as binary streams of counts
 * followed by records. GetCloseRegions finds the points where three or more segments meet and
 * turns every segment there so its P2 is that point. It then walks chains outward with the
 * recursive ChainSegment and passes each closed ring to AddToMarkRegionList. The branch points are
 * kept in _tmpBranchPointList, which DrawInterSegmentList later marks in red. WriteMKF and
 * ReadMKF_1_0 must agree field for field, and ReadMarkFileData reads the same layout into a
 * separate clsMarkData for the folder listing built by GetMarkFileData and GetMarkDataFromFolder.
 * The motif methods act on the first shapeMotifLines in _DesignLayerList.
 */
using CommonLib;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using static WorkSystem.WorkArea;
using static CommonLib.GeoMath;
using static WorkSystem.GraphicsList;

namespace WorkSystem
{
    public partial class GraphicsList // a GraphicsList contains all GraphicShape and extras 
    {
        /// <summary>
        /// Builds closed regions from InterSegmentList and changes the list in place: segments are
        /// reoriented and their bNeedCheck, bCheckedSmall and bCheckedLarge flags are set. It
        /// returns true when the walk finishes and false after showing an error box if anything
        /// throws.
        /// </summary>
        private bool GetCloseRegions(List<clsInterSegment> InterSegmentList)
        {
            try
            {
                Point P1 = new Point();
                Point P2 = new Point();
                List<clsBranchPoint> BranchPointList = new List<clsBranchPoint>();
                bool bFound;

                // First pass: counts how many segment ends fall on each distinct point, using
                // exact integer Point equality, so ends that differ by one unit count as different
                // points.
                for (int i = 0; i < InterSegmentList.Count; i++)
                {
                    //get all branch points = point which is composed with 2 or more segments
                    P1 = InterSegmentList[i].P1;
                    P2 = InterSegmentList[i].P2;

                    bFound = false;

                    for (int j = 0; j < BranchPointList.Count; j++)
                    {
                        clsBranchPoint BPoint = BranchPointList[j];

                        if (P1.Equals(BPoint.Pt))
                        {
                            BPoint.BranchNum++;
                            bFound = true;
                            break;
                        }
                    }

                    if (!bFound)
                    {
                        clsBranchPoint Branch = new clsBranchPoint();
                        Branch.Pt = P1;
                        // A point first seen on a flagged segment starts at 3, so it is treated as
                        // a branch point even if no other segment touches it.
                        if (InterSegmentList[i].bNeedCheck)
                            Branch.BranchNum = 3;
                        else
                            Branch.BranchNum = 1;
                        BranchPointList.Add(Branch);
                    }

                    bFound = false;

                    for (int j = 0; j < BranchPointList.Count; j++)
                    {
                        clsBranchPoint BPoint = BranchPointList[j];

                        if (P2.Equals(BPoint.Pt))
                        {
                            BPoint.BranchNum++;
                            bFound = true;
                            break;
                        }
                    }

                    if (!bFound)
                    {
                        clsBranchPoint Branch = new clsBranchPoint();
                        Branch.Pt = P2;
                        if (InterSegmentList[i].bNeedCheck)
                            Branch.BranchNum = 3;
                        else
                            Branch.BranchNum = 1;
                        BranchPointList.Add(Branch);
                    }
                }

                // Runs backwards because points below the branch limit are removed with RemoveAt
                // while the loop is running. Example: ends A-B, B-C, C-A, B-D give B=3, A=2, C=2
                // and D=1, so only B is kept.
                for (int idx = BranchPointList.Count - 1; idx >= 0; idx--)
                {
                    if (BranchPointList[idx].BranchNum > 2)
                    {
                        for (int i = 0; i < InterSegmentList.Count; i++)
                        {
                            // Swaps the segment so its P2 is the branch point. The walk below
                            // looks for start segments only by P2, so a segment left pointing away
                            // would never start a region.
                            if (InterSegmentList[i].P1.Equals(BranchPointList[idx].Pt))
                            {
                                Point tmpPt = InterSegmentList[i].P1;
                                InterSegmentList[i].P1 = InterSegmentList[i].P2;
                                InterSegmentList[i].P2 = tmpPt;
                                InterSegmentList[i].bNeedCheck = true;
                            }
                            else if (InterSegmentList[i].P2.Equals(BranchPointList[idx].Pt))
                            {
                                InterSegmentList[i].bNeedCheck = true;
                            }
                        }
                    }

                    // Points touched by fewer than three segment ends are not branch points,
                    // because a chain passes through them without choosing.
                    if (BranchPointList[idx].BranchNum < 3)
                    {
                        BranchPointList.RemoveAt(idx);
                    }
                }

                // With no branch point, for example a single closed loop, the walk starts from the
                // P2 of the first segment. An empty InterSegmentList throws here and ends in the
                // catch block.
                if (BranchPointList.Count == 0)
                {
                    clsBranchPoint SPoint = new clsBranchPoint();
                    SPoint.Pt = InterSegmentList[0].P2;
                    BranchPointList.Add(SPoint);
                }

                // 0 means the walk takes the smallest positive turn at each junction and 1 the
                // largest, matching ChainSegment's ChainType.
                int NowCheckType = 0;
                for (int i = 0; i < BranchPointList.Count; i++)
                {
                    Point SPt = BranchPointList[i].Pt;
                    bool bContinue = true;

                    // Each pass starts one walk from SPt and then rescans from the first segment.
                    // The loop stops when every segment ending at SPt has both of its check flags
                    // set.
                    while (bContinue)
                    {
                        bContinue = false;
                        List<Point> ChainPtList = new List<Point>();
                        List<int> SegIdxList = new List<int>();

                        for (int j = 0; j < InterSegmentList.Count; j++)
                        {
                            if (SPt.Equals(InterSegmentList[j].P2))
                            {
                                // Each segment that ends at a branch point can start two walks,
                                // one per check type. Setting the flag before the walk means the
                                // loop always makes progress, even when the walk fails.
                                if ((!InterSegmentList[j].bCheckedSmall) || (!InterSegmentList[j].bCheckedLarge))
                                {
                                    if (!InterSegmentList[j].bCheckedSmall)
                                    {
                                        InterSegmentList[j].bCheckedSmall = true;
                                        NowCheckType = 0;
                                    }
                                    else
                                    {
                                        InterSegmentList[j].bCheckedLarge = true;
                                        NowCheckType = 1;
                                    }

                                    // The chain is seeded as [far end, SPt] and grows from SPt. A
                                    // later hit on index 0 closes the ring through the start
                                    // segment, and a hit on index 1 closes it at SPt.
                                    P1 = SPt;
                                    P2 = InterSegmentList[j].P1;
                                    SegIdxList.Add(j);
                                    ChainPtList.Add(P2);
                                    ChainPtList.Add(P1);

                                    // ChainSegment fills ChainPtList and SegIdxList. An empty
                                    // ChainPtList afterwards means no usable ring, whatever the
                                    // return value is.
                                    ChainSegment(SegIdxList, InterSegmentList, ChainPtList, P1, P2, NowCheckType);

                                    if (ChainPtList.Count > 0)
                                    {
                                        clsMarkRegionData MarkRegionData = new clsMarkRegionData();

                                        List<PointF> RegionRim = new List<PointF>();

                                        for (int m = 0; m < ChainPtList.Count; m++)
                                        {
                                            // Points are converted from integer units back to
                                            // drawing coordinates by dividing by _PtUnit. Example:
                                            // 12500 with a unit of 1000 gives 12.5.
                                            float x = (float)ChainPtList[m].X / _PtUnit;
                                            float y = (float)ChainPtList[m].Y / _PtUnit;

                                            RegionRim.Add(new PointF(x, y));
                                        }

                                        // Each traced ring becomes one region with a single rim
                                        // list.
                                        MarkRegionData.RegionPtsList.Add(RegionRim);

                                        AddToMarkRegionList(MarkRegionData);

                                        // Starts at 1 because the start segment, at index 0, has
                                        // already been flagged above. The other segments get the
                                        // opposite flag, so the same ring is not traced again from
                                        // them in the other direction.
                                        for (int n = 1; n < SegIdxList.Count; n++)
                                        {
                                            int SegIdx = SegIdxList[n];

                                            if (NowCheckType == 0)
                                            {
                                                InterSegmentList[SegIdx].bCheckedLarge = true;
                                            }
                                            else if (NowCheckType == 1)
                                            {
                                                InterSegmentList[SegIdx].bCheckedSmall = true;
                                            }
                                        }
                                    }

                                    SegIdxList.Clear();
                                    bContinue = true;
                                    break;
                                }
                            }
                        }
                    }
                }

                // The branch points are kept so that DrawInterSegmentList can mark them.
                _tmpBranchPointList = BranchPointList;
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error : " + ex.Message, "Close Regions", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        /// <summary>
        /// Extends a chain from P1, where P2 is the point the walk came from. It adds one point per
        /// call and recurses until the chain closes or reaches a dead end. Returns 1 for a ring
        /// closed at the chain's first point, 2 for one closed at its second point, 0 for a chain
        /// that runs into its own middle, and -1 for a dead end or an exception. The chain is
        /// cleared for 0 and -1.
        /// </summary>
        private int ChainSegment(List<int> SegIdxList, List<clsInterSegment> InterSegmentList, List<Point> ChainPtList, Point P1, Point P2, int ChainType)
        {
            try
            {
                Point SP1;
                Point SP2;
                List<Point> ConnectPt1List = new List<Point>();
                List<Point> ConnectPt2List = new List<Point>();
                List<int> ConnectSegIdxList = new List<int>();
                int SegIdx;

                // Collects every segment touching P1 whose other end is not P2, stored so that its
                // first point is P1. This leaves out the segment just walked and any duplicate of
                // it.
                for (int i = 0; i < InterSegmentList.Count; i++)
                {
                    SP1 = InterSegmentList[i].P1;
                    SP2 = InterSegmentList[i].P2;

                    if (P1.Equals(SP1) && (!P2.Equals(SP2)))
                    {
                        ConnectPt1List.Add(SP1);
                        ConnectPt2List.Add(SP2);
                        ConnectSegIdxList.Add(i);
                    }

                    // Both tests can match the same segment only if both of its ends equal P1.
                    // Otherwise a segment is listed once, turned the right way.
                    if (P1.Equals(SP2) && (!P2.Equals(SP1)))
                    {
                        ConnectPt1List.Add(SP2);
                        ConnectPt2List.Add(SP1);
                        ConnectSegIdxList.Add(i);
                    }
                }

                // At a junction, the next segment is chosen by the angle VectorsClockwiseAngle
                // returns between the incoming segment (P1 to P2) and each candidate.
                if (ConnectSegIdxList.Count > 1)
                {
                    int TargetIdx = 0;
                    int SmallTargetIdx = 0;
                    double Angle = 0;
                    double SmallAngle = 360;

                    for (int i = 0; i < ConnectSegIdxList.Count; i++)
                    {
                        double ThisAngle = VectorsClockwiseAngle(P1, P2, ConnectPt1List[i], ConnectPt2List[i]);

                        if (ThisAngle > Angle)
                        {
                            Angle = ThisAngle;
                            TargetIdx = i;
                        }

                        // Zero angles are left out of the smallest-turn choice. If no candidate
                        // has a positive angle, both indices stay at 0 and the first candidate is
                        // used.
                        if ((ThisAngle > 0) && (ThisAngle < SmallAngle))
                        {
                            SmallAngle = ThisAngle;
                            SmallTargetIdx = i;
                        }
                    }

                    if (ChainType == 0)
                    {
                        SP1 = ConnectPt1List[SmallTargetIdx];
                        SP2 = ConnectPt2List[SmallTargetIdx];
                        SegIdx = ConnectSegIdxList[SmallTargetIdx];
                        SegIdxList.Add(SegIdx);
                    }
                    else
                    {
                        SP1 = ConnectPt1List[TargetIdx];
                        SP2 = ConnectPt2List[TargetIdx];
                        SegIdx = ConnectSegIdxList[TargetIdx];
                        SegIdxList.Add(SegIdx);
                    }

                    // Checks whether the new end point is already in the chain. Example: chain
                    // [A,B,C] and SP2 = A closes the ring [A,B,C,A].
                    for (int i = 0; i < ChainPtList.Count; i++)
                    {
                        if (SP2.Equals(ChainPtList[i]))
                        {
                            if (i == 0)
                            {
                                ChainPtList.Add(SP2);
                                return 1;
                            }
                            else if (i == 1)
                            {
                                // Closing at SPt leaves out the start segment: the first point is
                                // dropped, so the ring begins and ends at SPt.
                                ChainPtList.Add(SP2);
                                ChainPtList.RemoveAt(0);
                                return 2;
                            }
                            else
                            {
                                // Meeting a point deeper in the chain would make a ring with a
                                // tail, so the whole chain is dropped.
                                ChainPtList.Clear();
                                return 0;
                            }
                        }
                    }

                    // Moves forward: the new end becomes P1, and the point just left becomes P2 so
                    // the next call won't step back.
                    ChainPtList.Add(SP2);
                    return ChainSegment(SegIdxList, InterSegmentList, ChainPtList, SP2, SP1, ChainType);
                }
                else if (ConnectSegIdxList.Count == 1)
                {
                    // With one candidate there is no choice to make, so ChainType plays no part.
                    SP1 = ConnectPt1List[0];
                    SP2 = ConnectPt2List[0];
                    SegIdx = ConnectSegIdxList[0];
                    SegIdxList.Add(SegIdx);

                    for (int i = 0; i < ChainPtList.Count; i++)
                    {
                        if (SP2.Equals(ChainPtList[i]))
                        {
                            if (i == 0)
                            {
                                ChainPtList.Add(SP2);
                                return 1;
                            }
                            else if (i == 1)
                            {
                                ChainPtList.Add(SP2);
                                ChainPtList.RemoveAt(0);
                                return 2;
                            }
                            else
                            {
                                ChainPtList.Clear();
                                return 0;
                            }
                        }
                    }

                    ChainPtList.Add(SP2);
                    return ChainSegment(SegIdxList, InterSegmentList, ChainPtList, SP2, SP1, ChainType);
                }
            }
            catch { }

            // Reached when no segment continues from P1, or when an exception was swallowed.
            // Example: chain [A,B] stepping to a leaf point D finds nothing beyond D and ends
            // here.
            ChainPtList.Clear();
            return -1;
        }

        /// <summary>
        /// Draws the segments and branch points found by GetInterRegions for the current polylines.
        /// It does nothing when there are no polylines, and any exception is swallowed.
        /// </summary>
        public void DrawInterSegmentList(Graphics g, float ZoomFactor, PointF Pan)
        {
            try
            {
                List<List<PointF>> polylineList = GetPolylineList();
                List<List<clsPolyPoint>> myPolylineList = GetAllPolylineData(polylineList);     // added 2019.06.18
                float unit = 1000;

                if (myPolylineList.Count > 0)
                {
                    // Expected to refill _tmpInterSegmentList and _tmpBranchPointList, which the
                    // loops below read.
                    GetInterRegions(myPolylineList);

                    Pen blackPen = new Pen(Color.Black, 3); // draw 한 전체 라인 표시 펜
                    Pen greenPen = new Pen(Color.DarkGreen, 3);  // draw 한 전체 라인에서 자른 교차되지않는 각각의 라인 표시 펜
                    Pen redPen = new Pen(Color.Red, 3);  // 가장 기본이 되는 선

                    blackPen.LineJoin = System.Drawing.Drawing2D.LineJoin.MiterClipped;

                    for (int i = 0; i < _tmpInterSegmentList.Count; i++)
                    {
                        // Integer segment coordinates are divided by 1000, then zoomed and panned.
                        // Example: X = 25000, ZoomFactor 2 and Pan.X 10 give 25000 / 1000 * 2 + 10
                        // = 60.
                        PointF P1 = new PointF((float)_tmpInterSegmentList[i].P1.X / unit * ZoomFactor + Pan.X, (float)_tmpInterSegmentList[i].P1.Y / unit * ZoomFactor + Pan.Y);
                        PointF P2 = new PointF((float)_tmpInterSegmentList[i].P2.X / unit * ZoomFactor + Pan.X, (float)_tmpInterSegmentList[i].P2.Y / unit * ZoomFactor + Pan.Y);
                        g.DrawLine(blackPen, P1, P2);
                        // Each segment end is circled with a 6-pixel circle centred on the point.
                        g.DrawEllipse(greenPen, P1.X - 3, P1.Y - 3, 6, 6);
                        g.DrawEllipse(greenPen, P2.X - 3, P2.Y - 3, 6, 6);
                    }

                    for (int i = 0; i < _tmpBranchPointList.Count; i++)
                    {
                        PointF P = new PointF((float)_tmpBranchPointList[i].Pt.X / unit * ZoomFactor + Pan.X, (float)_tmpBranchPointList[i].Pt.Y / unit * ZoomFactor + Pan.Y);
                        g.DrawEllipse(redPen, P.X - 3, P.Y - 3, 6, 6);
                    }

                    // Resets the indices that IncRegionIdx steps, so its next call starts at 0.
                    tmpRegionIdx = -1;
                    tmpSegIdx = -1;
                    blackPen.Dispose();
                    greenPen.Dispose();
                    redPen.Dispose();
                }
            }
            catch { }
        }

        /// <summary>
        /// Returns the point lists of all polylines in the design layer and, through sizeRect,
        /// their bounding box.
        /// </summary>
        internal List<List<PointF>> GetMarkPolylineList(out RectangleF sizeRect)
        {
            List<List<PointF>> polylineList = new List<List<PointF>>();
            sizeRect = new RectangleF();
            try
            {
                float minX = 9999999f;
                float minY = 9999999f;
                float maxX = -9999999f;
                float maxY = -9999999f;
                for (int i = 0; i < _DesignLayerList.Count; i++)
                {
                    GraphicShape graphic = _DesignLayerList[i];
                    string sName = graphic.GetType().Name;
                    // The test uses the exact runtime type name, so a subclass of shapePolyline
                    // would not match.
                    if (sName == "shapePolyline")
                    {
                        List<PointF> points = graphic.GetPointList(true);
                        polylineList.Add(points);
                        for (int j = 0; j < points.Count; j++)
                        {
                            PointF point = points[j];
                            if (minX > point.X) minX = point.X;
                            if (minY > point.Y) minY = point.Y;
                            if (maxX < point.X) maxX = point.X;
                            if (maxY < point.Y) maxY = point.Y;
                        }
                    }
                }
                // With no polyline points the start values stay in place, so the width and height
                // come out negative.
                sizeRect = new RectangleF(minX, minY, maxX - minX, maxY - minY);
            }
            catch { }
            return polylineList;
        }

        /// <summary>
        /// Returns region rims grouped by region and fills RegionColorList in step, so
        /// RegionColorList[k] is the colour of the k-th returned region.
        /// </summary>
        internal List<List<List<PointF>>> GetRegionList(List<Color> RegionColorList)
        {
            List<List<List<PointF>>> RegionList = new List<List<List<PointF>>>();
            RegionColorList.Clear();
            try
            {
                // Regions whose MarkPtIdx is outside MarkPointList are skipped, and so are
                // cleared (None) regions. Emboss gets colorEmboss and Engrave colorEngrave.
                for (int i = 0; i < MarkRegionList.Count; i++)
                {
                    int markIdx = MarkRegionList[i].MarkPtIdx;

                    if (markIdx >= 0 && markIdx <= (MarkPointList.Count - 1))
                    {
                        if (MarkPointList[markIdx].MarkType != RegionTypes.None)
                        {
                            List<List<PointF>> RegionData = new List<List<PointF>>();

                            for (int j = 0; j < MarkRegionList[i].RegionPtsList.Count; j++)
                            {
                                // The rim lists are added by reference, so changing a returned rim
                                // changes MarkRegionList too.
                                RegionData.Add(MarkRegionList[i].RegionPtsList[j]);
                            }

                            RegionList.Add(RegionData);

                            // Any kept type other than Emboss, which includes Engrave, gets
                            // colorEngrave.
                            if(MarkPointList[markIdx].MarkType == RegionTypes.Emboss)
                                RegionColorList.Add(colorEmboss);
                            else
                                RegionColorList.Add(colorEngrave);
                        }
                    }
                }
            }
            catch { } 
            return RegionList;
        }

        /// <summary>
        /// True as soon as one polyline is found in the design layer. It uses the same exact
        /// type-name test as GetMarkPolylineList.
        /// </summary>
        public bool ExistMarkLine()
        {
            for (int i = 0; i < _DesignLayerList.Count; i++)
            {
                string sName = _DesignLayerList[i].GetType().Name;
                if (sName == "shapePolyline")
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Steps both preview indices by one and wraps them to 0. Example: with 3 regions, index 2
        /// becomes 3 and then wraps to 0. An empty list also gives 0.
        /// </summary>
        public void IncRegionIdx()
        {
            tmpRegionIdx++;

            if (tmpRegionIdx >= MarkRegionList.Count)
                tmpRegionIdx = 0;

            tmpSegIdx++;

            if (tmpSegIdx >= _tmpInterSegmentList.Count)
                tmpSegIdx = 0;
        }

        /// <summary>
        /// Writes the mark layout that ReadMKF_1_0 and ReadMarkFileData read: polyline count and
        /// polylines, image count and images, then region count and regions. The order of these
        /// writes is the file format.
        /// </summary>
        internal void WriteMKF(BinaryWriter writer, float RealScaleX, float RealScaleY)
        {
            try
            {
                List<int> PolylineIndex = new List<int>();
                List<int> SpecialIndex = new List<int>();
                // Shapes are gathered by exact type name, so each section is written in
                // design-layer order.
                for (int i = 0; i < _DesignLayerList.Count; i++)
                {
                    string sName = _DesignLayerList[i].GetType().Name;
                    if (sName == "shapePolyline")
                    {
                        PolylineIndex.Add(i);
                    }
                    else if (sName == "shapeImage")
                    {
                        SpecialIndex.Add(i);
                    }
                }

                // Each count is written before its records, which tells the reader how many
                // records to read.
                writer.Write(PolylineIndex.Count);
                for (int i = 0; i < PolylineIndex.Count; i++)
                {
                    int idx = PolylineIndex[i];
                    shapePolyline shape = (shapePolyline)_DesignLayerList[idx];
                    shape.WriteMKFFile(writer, RealScaleX, RealScaleY);
                }
                writer.Write(SpecialIndex.Count);
                for (int i = 0; i < SpecialIndex.Count; i++)
                {
                    int idx = SpecialIndex[i];
                    if (_DesignLayerList[idx].GetType().Name == "shapeImage")
                    {
                        shapeImage shape = (shapeImage)_DesignLayerList[idx];
                        shape.WriteSpecialFile(writer, RealScaleX, RealScaleY);
                    }
                }

                // denim image
                List<int> RegionIndexList = new List<int>();
                // The filter matches GetRegionList, so regions with no valid mark point or
                // cleared (None) are not stored.
                for (int i = 0; i < MarkRegionList.Count; i++)
                {
                    int markIdx = MarkRegionList[i].MarkPtIdx;

                    if (markIdx >= 0 && markIdx <= (MarkPointList.Count - 1))
                    {
                        if (MarkPointList[markIdx].MarkType != RegionTypes.None)
                        {
                            RegionIndexList.Add(i);
                        }
                    }
                }

                // Only the filtered regions are written. On reading, each region's index becomes
                // its MarkPtIdx, so the indices stay dense after load.
                writer.Write(RegionIndexList.Count);
                for(int i = 0; i < RegionIndexList.Count; i++)
                {
                    int idx = RegionIndexList[i];

                    // clsMarkRegionData
                    clsMarkRegionData MarkRegionData = MarkRegionList[idx];

                    // find mark point
                    int markIdx = MarkRegionData.MarkPtIdx;

                    // mark point
                    float MarkPointX = (float)MarkPointList[markIdx].MarkPoint.X / RealScaleX;
                    // Y is flipped and divided by the scale here, and the readers flip and
                    // multiply again. Example: Y = 50 with a scale of 10 is stored as -5 and read
                    // back as 50.
                    float MarkPointY = (float)-MarkPointList[markIdx].MarkPoint.Y / RealScaleY;

                    writer.Write(MarkPointX);
                    writer.Write(MarkPointY);
                    
                    // mark type
                    int markType = (int)MarkPointList[markIdx].MarkType;
                    // The RegionTypes value is stored as its integer.
                    writer.Write(markType);

                    // region list count
                    writer.Write(MarkRegionData.RegionPtsList.Count);

                    // region list
                    for (int j = 0; j < MarkRegionData.RegionPtsList.Count; j++)
                    {
                        List<PointF> Pts = MarkRegionData.RegionPtsList[j];

                        // region pts count
                        writer.Write(Pts.Count);

                        // region pts pos
                        for (int k = 0; k < Pts.Count; k++)
                        {
                            // Rim points get the same scale and Y flip as the mark point.
                            float xPos = (float)Pts[k].X / RealScaleX;
                            float yPos = (float)-Pts[k].Y / RealScaleY;
                            writer.Write(xPos);
                            writer.Write(yPos);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error : " + ex.Message, "Write MKF", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Only the exact version string "1.0" is read. Any other version returns false without
        /// reading from the stream.
        /// </summary>
        internal bool ReadMKF(BinaryReader reader, float RealScaleX, float RealScaleY, string sVersion)
        {
            bool result;
            if (sVersion == "1.0")
            {
                result = ReadMKF_1_0(reader, RealScaleX, RealScaleY, sVersion);
            }
            else
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Adds the file's shapes to the current design layer without removing existing ones. A
        /// failed shape read returns false, leaving shapes added before it in the layer.
        /// </summary>
        internal bool ReadMKF_1_0(BinaryReader reader, float RealScaleX, float RealScaleY, string sVersion)
        {
            try
            {
                int PolylineNum = reader.ReadInt32();
                for (int i = 0; i < PolylineNum; i++)
                {
                    shapePolyline APolyline = new shapePolyline();
                    // Each loaded shape gets a fresh ID from GetAvailableID, not the one it had
                    // when saved.
                    APolyline.ID = GetAvailableID();
                    APolyline.CanRotate = false;
                    if (APolyline.ReadMKFFile(reader, RealScaleX, RealScaleY, sVersion))
                    {
                        // Polylines that read back with no points are disposed and not added.
                        if (APolyline.PointCount > 0)
                        {
                            APolyline.NewSizeData();
                            _DesignLayerList.Add(APolyline);
                        }
                        else
                            APolyline.Dispose();
                    }
                    else return false;
                }

                int SpecialNum = reader.ReadInt32();
                for (int i = 0; i < SpecialNum; i++)
                {
                    shapeImage AImage = new shapeImage();
                    AImage.ID = GetAvailableID();
                    if (AImage.ReadSpecialFile(reader, RealScaleX, RealScaleY, sVersion))
                        _DesignLayerList.Add(AImage);
                    else return false;
                }

                // The mark regions and mark points are replaced, not merged, so any earlier
                // regions are lost even though the shapes above were appended.
                MarkRegionList.Clear();
                MarkPointList.Clear();
                int regionCount = reader.ReadInt32();
                for (int i = 0; i < regionCount; i++)
                {
                    // mark point data
                    GraphicsList.clsMarkRegionData MarkRegionData = new GraphicsList.clsMarkRegionData();
                    // Every region read gets its own mark point at the same index, so
                    // MarkRegionList and MarkPointList stay parallel.
                    MarkRegionData.MarkPtIdx = i;

                    // clsMarkPoint
                    GraphicsList.clsMarkPoint MarkPoint = new GraphicsList.clsMarkPoint();

                    // mark point
                    float MarkPointX = reader.ReadSingle() * RealScaleX;
                    // Reverses the write: multiplies by the scale and flips Y back.
                    float MarkPointY = -reader.ReadSingle() * RealScaleY;
                    MarkPoint.MarkPoint = new PointF(MarkPointX, MarkPointY);
                    
                    // mark type
                    int mnum = reader.ReadInt32();
                    MarkPoint.MarkType = (RegionTypes)mnum;

                    // region list
                    int regionPtsCount = reader.ReadInt32();
                    for (int j = 0; j < regionPtsCount; j++)
                    {
                        // region pts count
                        int ptCount = reader.ReadInt32();

                        // region pts
                        List<PointF> Pts = new List<PointF>();
                        for (int k = 0; k < ptCount; k++)
                        {
                            float xPos = reader.ReadSingle() * RealScaleX;
                            float yPos = -reader.ReadSingle() * RealScaleY;
                            PointF pt = new PointF(xPos, yPos);
                            Pts.Add(pt);
                        }

                        MarkRegionData.RegionPtsList.Add(Pts);
                    }

                    MarkRegionList.Add(MarkRegionData);
                    MarkPointList.Add(MarkPoint);
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Collects preview data for every .mkf file in two folders. Files from MarkFolder get
        /// FileType 0 and those from myMarkFolder get 1. Files that fail to load are skipped, and a
        /// wait cursor is shown during the scan.
        /// </summary>
        internal List<clsMarkData> GetMarkDataFromFolder(string MarkFolder, string myMarkFolder, float UnitRealScaleX, float UnitRealScaleY)
        {
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
            List<clsMarkData> MarkDataList = new List<clsMarkData>();
            try
            {
                if (System.IO.Directory.Exists(MarkFolder))
                {
                    string[] FileNames = System.IO.Directory.GetFiles(MarkFolder, "*.mkf");
                    for (int i = 0; i < FileNames.Length; i++)
                    {
                        if (System.IO.File.Exists(FileNames[i]))
                        {
                            clsMarkData MarkData = GetMarkFileData(FileNames[i], UnitRealScaleX, UnitRealScaleY);
                            if (MarkData != null)
                            {
                                //도면접수 마크 파일명 변경 - 2014.11.03
                                string FileName = FileNames[i];
                                // Keeps only the text after the last backslash or slash; a path with none,
                                // or with it at index 0, is left whole.
                                int idx = FileName.LastIndexOfAny(new[] { '\\', '/' });
                                // Example: a path ending in \marks\a.mkf gives the name a.mkf.
                                if (idx > 0) FileName = FileName.Substring(idx + 1, FileName.Length - idx - 1);

                                MarkData.MarkName = FileName;
                                MarkData.FileType = 0;
                                MarkDataList.Add(MarkData);
                            }
                        }
                    }
                }
                else
                {
                    // A missing first folder is reported but does not stop the scan of the second
                    // folder. A missing second folder is passed over silently.
                    System.Windows.Forms.MessageBox.Show("The Folder : \"" + MarkFolder + "\" does not exist !!");
                }
                if (Directory.Exists(myMarkFolder))
                {
                    string[] myFileNames = Directory.GetFiles(myMarkFolder, "*.mkf");
                    for (int i = 0; i < myFileNames.Length; i++)
                    {
                        if (File.Exists(myFileNames[i]))
                        {
                            clsMarkData MarkData = GetMarkFileData(myFileNames[i], UnitRealScaleX, UnitRealScaleY);
                            if (MarkData != null)
                            {
                                string myFileName = myFileNames[i];
                                int myIdx = myFileName.LastIndexOfAny(new[] { '\\', '/' });
                                if (myIdx > 0) myFileName = myFileName.Substring(myIdx + 1, myFileName.Length - myIdx - 1);

                                MarkData.MarkName = myFileName;
                                MarkData.FileType = 1;
                                MarkDataList.Add(MarkData);
                            }
                        }
                    }
                }
            }
            catch { }
            // The arrow cursor is restored even if an exception was swallowed above.
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Arrow;
            return MarkDataList;
        }

        /// <summary>
        /// Opens one mark file and checks its header. It returns the parsed clsMarkData, or null
        /// when there is no extension, the header fails, or an exception occurs; an error box is
        /// shown for a bad layout or an exception.
        /// </summary>
        public clsMarkData GetMarkFileData(string FileName, float UnitRealScaleX, float UnitRealScaleY)
        {
            FileStream fs = null;
            try
            {
                string Ext = "";
                // The text after the last dot, lowercased, becomes part of the header tag the file
                // must carry. Example: Name.MKF gives mkf.
                int idx = FileName.LastIndexOf('.');
                if (idx >= 0)
                    Ext = FileName.Substring(idx + 1, FileName.Length - idx - 1);
                else return null;

                string sMarkType = "IXNORIO:" + Ext.ToLower();
                fs = File.OpenRead(FileName);
                BinaryReader reader = new BinaryReader(fs);

                // ReadMarkFileHead returns the file's version string. An empty result means the
                // header did not match, and the file is closed.
                string sVersion = ReadMarkFileHead(reader, sMarkType);
                if (sVersion == "")
                {
                    reader.Close();
                    fs.Close();
                    return null;
                }

                // Parses the rest of the stream with the version taken from the header.
                clsMarkData MarkData = ReadMarkFileData(reader, UnitRealScaleX, UnitRealScaleY, sVersion);
                if (MarkData == null)
                {
                    System.Windows.Forms.MessageBox.Show("This file format is incorrect !", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                reader.Close();
                fs.Close();                
                return MarkData;
            }
            catch (Exception ex)
            {
                // Only the file stream is closed here. The reader wraps that same stream.
                MessageBox.Show("Exception:" + ex.Message, "ReadMarkFile Error");
                if (fs != null)
                    fs.Close();
                return null;
            }
        }

        /// <summary>
        /// Reads the mark layout into a new clsMarkData for display, without adding anything to the
        /// design layer.
        /// </summary>
        internal clsMarkData ReadMarkFileData(BinaryReader reader, float RealScaleX, float RealScaleY, string sVersion)
        {
            clsMarkData MarkData = new clsMarkData();
            try
            {
                float minX = 999999;
                float minY = 999999;
                float maxX = -999999;
                float maxY = -999999;

                // Polylines are turned into point lists and their shape objects are disposed. A
                // failed read disposes MarkData and returns null.
                int PolylineNum = reader.ReadInt32();
                for (int i = 0; i < PolylineNum; i++)
                {
                    shapePolyline APolyline = new shapePolyline();
                    if (APolyline.ReadMKFFile(reader, RealScaleX, RealScaleY, sVersion))
                    {
                        APolyline.NewSizeData();
                        List<PointF> Pts = APolyline.GetPointList(true);
                        if (Pts.Count > 0)
                        {
                            for (int j = 0; j < Pts.Count; j++)
                            {
                                PointF pt = Pts[j];
                                if (minX > pt.X) minX = pt.X;
                                if (minY > pt.Y) minY = pt.Y;
                                if (maxX < pt.X) maxX = pt.X;
                                if (maxY < pt.Y) maxY = pt.Y;
                            }
                            // A closed polyline gets its first point repeated at the end, so it
                            // can be drawn as an open line that still closes.
                            if (APolyline.ClosePath)
                            {
                                Pts.Add(new PointF(Pts[0].X, Pts[0].Y));
                            }
                            MarkData.PolylineList.Add(Pts);
                            // RectSize is rebuilt after each polyline, so it ends up as the
                            // bounding box of all polylines. Example: points (1,2) and (5,-3) give
                            // a rectangle at (1,-3) of width 4 and height 5.
                            MarkData.RectSize = new RectangleF(minX, minY, maxX - minX, maxY - minY);
                        }
                        APolyline.Dispose();
                    }
                    else
                    {
                        APolyline.Dispose();
                        MarkData.Dispose();
                        return null;
                    }
                }
                // Images must still be parsed to get past their bytes to the region section.
                int SpecialNum = reader.ReadInt32();
                for (int i = 0; i < SpecialNum; i++)
                {
                    shapeImage AImage = new shapeImage();
                    if (!AImage.ReadSpecialFile(reader, RealScaleX, RealScaleY, sVersion))
                    {
                        MarkData.Dispose();
                        return null;
                    }
                }

                // denim image
                int regionCount = reader.ReadInt32();
                // Follows the region layout written by WriteMKF: mark point pair, type, rim count,
                // then each rim's point count and points.
                for (int i = 0; i < regionCount; i++)
                {
                    // create clsRegionData by deserializing
                    clsRegionData RegionData = new clsRegionData();

                    // mark point
                    float MarkPointX = reader.ReadSingle();
                    float MarkPointY = reader.ReadSingle();

                    // mark type
                    RegionTypes value = (RegionTypes)reader.ReadInt32();
                    RegionData.MarkType = value;

                    // read region list
                    int regionPtsCount = reader.ReadInt32();

                    for (int j = 0; j < regionPtsCount; j++)
                    {
                        // region pts count
                        int ptCount = reader.ReadInt32();

                        // region pts
                        List<PointF> Pts = new List<PointF>();
                        for (int k = 0; k < ptCount; k++)
                        {
                            // Rim points are rescaled and Y is flipped back, as in ReadMKF_1_0.
                            float xPos = reader.ReadSingle() * RealScaleX;
                            float yPos = -reader.ReadSingle() * RealScaleY;
                            PointF pt = new PointF(xPos, yPos);
                            Pts.Add(pt);
                        }

                        RegionData.RegionPtsList.Add(Pts);
                    }

                    MarkData.RegionsList.Add(RegionData);
                }
            }
            catch
            {
                if (MarkData != null) MarkData.Dispose();
            }
            return MarkData;
        }

        /// <summary>
        /// Builds sewing path data from the first motif line shape without selecting it. Returns
        /// true only when that produced at least one sew entry.
        /// </summary>
        internal bool GetMotifPathData(float RealScale, float UnitScale)
        {
            // change from PolylineThick to embrim flow
            shapeMotifLines ExistMotifLine = GetExistMotifLines(false);
            if (ExistMotifLine != null)
            {
                SewData.GetPathData(ExistMotifLine, RealScale, UnitScale);
                if (SewData.SewCount > 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Replaces the stitch layer with one stitch shape that follows the first motif line's
        /// points in its pen colour, and adds it to the stitch order.
        /// </summary>
        internal bool CreateMotifStitches()
        {
            // change from PolylineThick to embrim flow
            shapeMotifLines ExistMotifLine = GetExistMotifLines(false);
            if (ExistMotifLine != null)
            {
                // The stitch layer is cleared before the point count is checked, so a motif with
                // fewer than two points leaves the stitch layer empty and returns false.
                ClearStitchLayer();

                List<clsStitchPoint> StitchPtList = new List<clsStitchPoint>();
                List<PointF> PointList = ExistMotifLine.GetPointList(true);
                for (int i = 0; i < PointList.Count; i++)
                {
                    clsStitchPoint StitchPoint = new clsStitchPoint(PointList[i]);
                    StitchPtList.Add(StitchPoint);
                }
                // A stitch shape needs at least two points, one segment.
                if (StitchPtList.Count > 1)
                {
                    shapeStitch AStitch = new shapeStitch(StitchPtList, ExistMotifLine.PenColor);
                    AStitch.NewSizeData();
                    Add(AStitch);
                    AddStitchToOrderList(AStitch);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the first shapeMotifLines in the design layer, or null if there is none. With
        /// bSelect set, it also selects the shape and puts it in Move edit mode.
        /// </summary>
        public shapeMotifLines GetExistMotifLines(bool bSelect)
        {
            foreach (GraphicShape graphic in _DesignLayerList)
            {
                if (graphic.GetType().Name == "shapeMotifLines")
                {
                    if (bSelect)  
                    {
                        graphic.Selected = true;
                        graphic.EditMode = (short)shapeMotifLines.enumMotifEditMode.Move;
                    }
                    return (shapeMotifLines)graphic;
                }
            }
            return null;
        }

        /// <summary>
        /// Writes the motif layout that ReadMTF_1_0 reads: motif line count and motif lines, then
        /// image count and images.
        /// </summary>
        internal void WriteMTF(BinaryWriter writer, float RealScaleX, float RealScaleY)
        {
            try
            {
                List<int> PatternIndex = new List<int>();
                List<int> SpecialIndex = new List<int>();
                for (int i = 0; i < _DesignLayerList.Count; i++)
                {
                    string sName = _DesignLayerList[i].GetType().Name;
                    if (sName == "shapeMotifLines")
                    {
                        PatternIndex.Add(i);
                    }
                    else if (sName == "shapeImage")
                    {
                        SpecialIndex.Add(i);
                    }
                }

                writer.Write(PatternIndex.Count);
                for (int i = 0; i < PatternIndex.Count; i++)
                {
                    int idx = PatternIndex[i];
                    shapeMotifLines shape = (shapeMotifLines)_DesignLayerList[idx];
                    // Each shape gets a new ID from GetAvailableID before it is written, which
                    // changes the ID of the shape in memory.
                    shape.ID = GetAvailableID();
                    shape.WriteMTFFile(writer, RealScaleX, RealScaleY);
                }
                writer.Write(SpecialIndex.Count);
                for (int i = 0; i < SpecialIndex.Count; i++)
                {
                    int idx = SpecialIndex[i];
                    shapeImage shape = (shapeImage)_DesignLayerList[idx];
                    shape.ID = GetAvailableID();
                    shape.WriteSpecialFile(writer, RealScaleX, RealScaleY);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error : " + ex.Message, "Write MTF", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Reads only the exact version "1.0". Other versions return false without reading.
        /// </summary>
        internal bool ReadMTF(BinaryReader reader, float RealScaleX, float RealScaleY, string sVersion)
        {
            bool result;
            if (sVersion == "1.0")
            {
                result = ReadMTF_1_0(reader, RealScaleX, RealScaleY, sVersion);
            }
            else
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Appends the file's motif lines and images to the design layer, each with a fresh ID. A
        /// failed read returns false, leaving shapes added before it in place.
        /// </summary>
        internal bool ReadMTF_1_0(BinaryReader reader, float RealScaleX, float RealScaleY, string sVersion)
        {
            try
            {
                int PatternNum = reader.ReadInt32();
                for (int i = 0; i < PatternNum; i++)
                {
                    shapeMotifLines APattern = new shapeMotifLines();
                    APattern.ID = GetAvailableID();
                    // Unlike ReadMKF_1_0, a motif line is added even when it reads back with no
                    // points.
                    if (APattern.ReadMTFFile(reader, RealScaleX, RealScaleY, sVersion))
                    {
                        APattern.NewSizeData();
                        _DesignLayerList.Add(APattern);
                    }
                    else return false;
                }

                int SpecialNum = reader.ReadInt32();
                for (int i = 0; i < SpecialNum; i++)
                {
                    shapeImage AImage = new shapeImage();
                    AImage.ID = GetAvailableID();
                    if (AImage.ReadSpecialFile(reader, RealScaleX, RealScaleY, sVersion))
                        _DesignLayerList.Add(AImage);
                    else return false;
                }

                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
