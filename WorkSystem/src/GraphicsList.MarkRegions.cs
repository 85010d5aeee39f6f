/*
 * Rebuilds and paints the fillable regions of a drawing, as part of the GraphicsList class.
 * RemarkRegion drives the rebuild: GetAllPolylineData snaps each polyline onto an integer grid,
 * and GetInterRegions clears MarkRegionList. GetInterRegions then has GetIntersection split the
 * polylines at their crossings into short segments and passes those to GetCloseRegions, whose
 * result decides whether CheckOverlapRegion removes duplicate rings and adds directly nested rings
 * as holes. ReSetkMarkPoints then re-links the mark points. MarkRegionList and MarkPointList are
 * tied only by each region's MarkPtIdx, so any removal from MarkPointList must renumber those
 * indices. Containment tests subtract one GDI+ Region from another and call Region.IsEmpty, which
 * needs a Graphics, so throwaway PictureBox graphics are created for them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using CommonLib;
using PicStitch;

namespace WorkSystem
{
    public partial class GraphicsList
    {
        /// <summary>
        /// Paints the mark regions onto g in model coordinates. In normal mode it fills every
        /// region that has a typed mark point and can draw the points as dots. In TestMode it shows
        /// a single region, the one at tmpRegionIdx, with a green outline and a red start marker.
        /// Any exception is swallowed, so a bad ring only stops the drawing.
        /// </summary>
        internal void DrawMarkRegion(Graphics g, float ZoomFactor, PointF Pan, bool bShowPoint, bool TestMode)
        {
            //**********************************
            //* 繪製標記區域
            //**********************************

            try
            {
                // The zoom and pan are appended after the caller's existing transform, so a model
                // point is scaled first and then shifted. With ZoomFactor 2 and Pan (10, 5), the
                // point (3, 4) lands at (16, 13) before the original transform applies. The saved
                // matrix is put back at the end.
                Matrix originalMatrix = g.Transform;
                Matrix transformationMatrix = originalMatrix.Clone();
                transformationMatrix.Scale(ZoomFactor, ZoomFactor, MatrixOrder.Append);
                transformationMatrix.Translate(Pan.X, Pan.Y, MatrixOrder.Append);
                g.Transform = transformationMatrix;

                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;

                // Normal mode draws all regions and optionally their mark points. The else branch
                // is the single-region test view.
                if (!TestMode)
                {
                    for (int i = 0; i < MarkRegionList.Count; i++)
                    {
                        int MarkPtIdx = MarkRegionList[i].MarkPtIdx;

                        // A region whose MarkPtIdx is negative or past the end of MarkPointList
                        // has no mark and is skipped, so it stays unfilled.
                        if (MarkPtIdx >= 0 && MarkPtIdx <= MarkPointList.Count - 1)
                        {
                            RegionTypes MarkType = MarkPointList[MarkPtIdx].MarkType;

                            if (MarkType != RegionTypes.None)
                            {
                                GraphicsPath regionPath = new GraphicsPath();

                                // Ring 0 is taken as the outer boundary. Every later ring, such as
                                // those appended as holes by CheckOverlapRegion, is cut out of it.
                                // An empty ring list throws here and ends the drawing through the
                                // catch.
                                regionPath.AddLines(this.MarkRegionList[i].RegionPtsList[0].ToArray());
                                regionPath.CloseFigure();

                                Region region = new Region(regionPath);

                                for (int p = 1; p < this.MarkRegionList[i].RegionPtsList.Count; p++)
                                {
                                    // The same path object is reused for each hole. Reset empties
                                    // it so that only the current ring is excluded.
                                    regionPath.Reset();
                                    regionPath.AddLines(this.MarkRegionList[i].RegionPtsList[p].ToArray());
                                    regionPath.CloseFigure();

                                    region.Exclude(regionPath);
                                }

                                Brush Brush;
                                // Black fills with colorEmboss. Any other non-None type, such as
                                // White, fills with colorEngrave.
                                if (MarkType == RegionTypes.Black)
                                {
                                    Brush = new SolidBrush(colorEmboss);
                                }
                                else
                                {
                                    Brush = new SolidBrush(colorEngrave);
                                }


                                // 填充實心區域
                                g.FillRegion(Brush, region);

                                region.Dispose();
                                regionPath.Dispose();
                            }
                        }
                    }

                    // Mark points are drawn only in normal mode and only when bShowPoint is set.
                    if (bShowPoint)
                    {
                        for (int i = 0; i < this.MarkPointList.Count; i++)
                        {
                            PointF pt = this.MarkPointList[i].MarkPoint;
                            // A 6 by 6 square centred on the point, in model units, so the dot
                            // grows with the zoom. A point at (50, 20) gives the square from (47,
                            // 17) to (53, 23).
                            RectangleF rect = new RectangleF(pt.X - 3, pt.Y - 3, 6, 6);
                            RegionTypes rType = MarkPointList[i].MarkType;
                            Brush Brush;
                            // Only Black and White get a dot, each filled in its region colour
                            // with a white rim. Points of any other type are not drawn.
                            switch (rType)
                            {
                                case RegionTypes.Black:

                                    Brush = new SolidBrush(colorEmboss);
                                    g.FillEllipse(Brush, rect);
                                    g.DrawEllipse(new Pen(Color.White), rect);
                                    break;

                                case RegionTypes.White:

                                    Brush = new SolidBrush(colorEngrave);
                                    g.FillEllipse(Brush, rect);
                                    g.DrawEllipse(new Pen(Color.White), rect);
                                    break;
                            }
                        }
                    }
                }
                else
                {
                    // With no regions there is nothing to show. An out-of-range tmpRegionIdx,
                    // including -1, falls back to the first region.
                    if (this.MarkRegionList.Count > 0)
                    {
                        if (this.tmpRegionIdx < 0 || this.tmpRegionIdx > this.MarkRegionList.Count - 1)
                        {
                            this.tmpRegionIdx = 0;
                        }

                        clsMarkRegionData markRegionData = this.MarkRegionList[this.tmpRegionIdx];

                        // 創建GraphicsPath來表示多邊形
                        GraphicsPath regionPath = new GraphicsPath();
                        GraphicsPath subPath = new GraphicsPath();

                        // 創建Region對象
                        Region region = new Region();

                        // Each ring is added to regionPath for the outline and also used to build
                        // the fill region: ring 0 as the base and the rest cut out of it.
                        for (int j = 0; j < markRegionData.RegionPtsList.Count; j++)
                        {
                            // 創建多邊形的頂點
                            List<PointF> polygonPoints = markRegionData.RegionPtsList[j];

                            //多邊形的線路加入路徑
                            regionPath.AddLines(polygonPoints.ToArray());
                            // StartFigure makes the next ring a separate figure in the outline
                            // path, so no line joins the end of one ring to the start of the next.
                            regionPath.StartFigure();

                            // 依據RegionList裡的多邊形環繞順序來創建區域，就能自動對應到內部環的打孔
                            //將多邊形路徑作為環繞路徑，加入標記區域Region物件裡
                            if (j == 0)
                            {
                                // subPath is only used to build the fill region. Ring 0 becomes
                                // the Region, and each later ring is excluded from it after a
                                // Reset.
                                subPath.AddLines(polygonPoints.ToArray());
                                subPath.CloseFigure();
                                region = new Region(subPath);
                            }
                            else
                            {
                                subPath.Reset();
                                subPath.AddLines(polygonPoints.ToArray());
                                subPath.CloseFigure();

                                region.Exclude(subPath);
                            }
                        }

                        // 取得該標示區域的標記點型態 (有可能是空的)
                        int MarkPtIdx = markRegionData.MarkPtIdx;
                        // The fill is optional here. The outline is drawn below even when the
                        // region has no valid mark point.
                        if (MarkPtIdx >= 0 && MarkPtIdx <= MarkPointList.Count - 1)
                        {
                            RegionTypes MarkType = MarkPointList[MarkPtIdx].MarkType;

                            // 顯示標記型態的填色
                            if (MarkType != RegionTypes.None)
                            {
                                Brush Brush;
                                if (MarkType == RegionTypes.Black)
                                {
                                    Brush = new SolidBrush(colorEmboss);
                                }
                                else
                                {
                                    Brush = new SolidBrush(colorEngrave);
                                }

                                // 填充實心區域
                                g.FillRegion(Brush, region);
                            }
                        }

                        // 繪製輪廓
                        g.DrawPath(new Pen(Color.Green, 4), regionPath);

                        region.Dispose();
                        regionPath.Dispose();

                        // The red line from the first to the second point of the outer ring, plus
                        // the red circle on the first point, show where that ring starts and which
                        // way it runs. This needs ring 0 to hold at least two points.
                        PointF pt1 = markRegionData.RegionPtsList[0][0];
                        PointF pt2 = markRegionData.RegionPtsList[0][1];
                        g.DrawLine(new Pen(Color.Red, 3), pt1, pt2);
                        g.DrawEllipse(Pens.Red, pt1.X - 3, pt1.Y - 3, 6, 6);
                    }
                }

                // Restores the caller's transform so later drawing on g is not zoomed or panned
                // twice.
                g.Transform = originalMatrix;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Attaches a mark of MarkType at MarkPt to the innermost region containing the point,
        /// creating or updating that region's mark point. If the point is outside every region,
        /// nothing is stored, but DataIsChanged is still set and true is returned. It returns false
        /// only after showing an error box.
        /// </summary>
        internal bool SetMarkRegion(Graphics g, PointF MarkPt, RegionTypes MarkType)
        {
            try
            {
                // Clears any selection before the mark is placed.
                this.UnselectAll();

                int RegionIdx = this.CheckMarkRegion(g, MarkPt);

                if (RegionIdx >= 0 && RegionIdx <= this.MarkRegionList.Count - 1)
                {
                    // 加入標記物件
                    this.SetMarkPoint(RegionIdx, MarkPt, MarkType);
                }

                this.DataIsChanged = true;
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error : " + ex.Message, "SetMarkRegion", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        /// <summary>
        /// Returns the index of the innermost region whose outer ring contains MarkPt, or -1 when
        /// none does or an exception occurs. If region 0 is a 100 by 100 square and region 1 a 20
        /// by 20 square inside it, a point in the small square first picks 0. Region 1 minus region
        /// 0 is empty, so 1 replaces it. With the order reversed, region 0 minus region 1 is not
        /// empty, so 1 is kept, and the answer does not depend on list order for nested rings.
        /// </summary>
        private int CheckMarkRegion(Graphics g, PointF MarkPt)
        {
            int retIdx = -1;

            try
            {
                List<int> tmpList = new List<int>();

                // 檢查點打到哪個區域
                Region tmpRegion = null;
                for (int r = 0; r < this.MarkRegionList.Count; r++)
                {
                    GraphicsPath regionPath = new GraphicsPath();
                    // Only ring 0 is used, so holes are ignored. A point in a hole still matches
                    // the outer ring, and the nested ring that forms the hole, being its own
                    // region, wins as the inner one.
                    regionPath.AddLines(this.MarkRegionList[r].RegionPtsList[0].ToArray());
                    regionPath.CloseFigure();

                    Region region = new Region(regionPath);

                    if (region.IsVisible(MarkPt))
                    {
                        if (tmpRegion == null)
                        {
                            tmpRegion = region.Clone();
                            retIdx = r;
                        }
                        else
                        {
                            // A later hit replaces the current pick only if it lies entirely
                            // inside the picked region. A ring that merely overlaps the current
                            // pick leaves it unchanged.
                            Region cloneRegion = region.Clone();

                            cloneRegion.Exclude(tmpRegion);

                            // Region.IsEmpty needs a Graphics for its coordinate context, which is
                            // why g is passed in.
                            if (cloneRegion.IsEmpty(g))
                            {
                                tmpRegion = region.Clone();
                                retIdx = r;
                            }

                            cloneRegion.Dispose();
                        }

                    }

                    region.Dispose();
                }
            }
            catch
            {
            }

            return retIdx;
        }

        /// <summary>
        /// Gives region RegionIdx a mark point. An existing linked point is overwritten in place.
        /// Otherwise a new point is appended to MarkPointList and its index is stored in the
        /// region. An out-of-range RegionIdx does nothing.
        /// </summary>
        private void SetMarkPoint(int RegionIdx, PointF MarkPt, RegionTypes MarkType)
        {
            // 檢查該區域是否已有標記點物件，如果有則更新參數；如果沒有就新設，並加入陣列(list)，然後把相對的陣列索引值填入標記區域的物件裡
            if (RegionIdx >= 0 && RegionIdx <= MarkRegionList.Count - 1)
            {
                int MarkPtIdx = MarkRegionList[RegionIdx].MarkPtIdx;
                // A valid index means the region already owns a point. Updating it keeps one mark
                // point per region instead of adding a second.
                if (MarkPtIdx >= 0 && MarkPtIdx <= this.MarkPointList.Count - 1)
                {
                    this.MarkPointList[MarkPtIdx].MarkPoint = MarkPt;
                    this.MarkPointList[MarkPtIdx].MarkType = MarkType;
                }
                else
                {
                    clsMarkPoint MarkPoint = new clsMarkPoint();
                    MarkPoint.MarkPoint = MarkPt;
                    MarkPoint.MarkType = MarkType;

                    this.MarkPointList.Add(MarkPoint);

                    // The new point is the last element, so Count - 1 is its index. This link is
                    // the only tie between the two lists.
                    this.MarkRegionList[RegionIdx].MarkPtIdx = this.MarkPointList.Count - 1;
                }
            }
        }

        /// <summary>
        /// Recomputes all closed regions from the current polylines and re-links the existing mark
        /// points to them. It returns true only when both GetInterRegions and ReSetkMarkPoints
        /// succeed. With no polylines it clears both lists and returns false. On an exception it
        /// shows an error box and returns false.
        /// </summary>
        internal bool RemarkRegion()
        {
            // 取得封閉環路的所有曲線
            // 列出所有曲線的交會點後重新計算封閉環路
            // 檢查封閉環路的內部環繞區域

            try
            {
                // The order matters: polylines are snapped to integer points first, and only those
                // point lists are intersected and turned into regions.
                List<List<PointF>> PolylineList = this.GetPolylineList();
                List<List<clsPolyPoint>> AllPointList = this.GetAllPolylineData(PolylineList);

                bool bRemarked = false;
                if (AllPointList.Count > 0)
                {
                    // 檢查所有有交點(Intersection)的線段
                    bRemarked = this.GetInterRegions(AllPointList);
                    // Mark points are re-linked only after the regions were rebuilt. If no
                    // segments were found, MarkRegionList is already empty but MarkPointList is
                    // left as it was.
                    if (bRemarked)
                    {
                        // 重新對正(檢查)標記點屬於哪一個區域，檢查是否還有標記點落在區域外，刪掉無效的標記點 
                        bRemarked = this.ReSetkMarkPoints();
                    }
                }
                else
                {
                    // No polyline data means no regions can exist, so both lists are emptied
                    // together, and no MarkPtIdx is left pointing at a removed point.
                    this.MarkRegionList.Clear();
                    this.MarkPointList.Clear();
                }

                return bRemarked;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error : " + ex.Message, "RemarkRegion", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        /// <summary>
        /// Converts each polyline into a list of clsPolyPoint on an integer grid, one list per
        /// polyline, and skips polylines with no points. Exceptions are swallowed, so the result
        /// may hold only the polylines converted before the failure.
        /// </summary>
        internal List<List<clsPolyPoint>> GetAllPolylineData(List<List<PointF>> PolylineList)
        {
            //*********************************************************************
            // 取得該點座標的各個部分(例如：線段、圓弧等)的線段(polyline)結構做為基礎(結構裡面還會有MarkRegionList的圖面路徑結構)
            //*********************************************************************

            List<List<clsPolyPoint>> AllPointList = new List<List<clsPolyPoint>>();
            try
            {
                for (int i = 0; i < PolylineList.Count; i++)
                {
                    // 取出一片線段(線段沒有先後順序、開始和結束點之分)
                    List<PointF> tmpRegionPts = PolylineList[i];
                    List<Point> tmpRegionPtList = new List<Point>();

                    // 將座標換成Point，讓座標落在同一點內
                    for (int j = 0; j < tmpRegionPts.Count; j++)
                    {
                        // Each coordinate is scaled by _PtUnit and the cast truncates toward zero.
                        // Points whose scaled values differ only in the fraction collapse onto one
                        // grid point: 12.9 and 12.1 both become 12. This lets later equality
                        // checks treat them as the same point.
                        int x = (int)(tmpRegionPts[j].X * _PtUnit);
                        int y = (int)(tmpRegionPts[j].Y * _PtUnit);

                        tmpRegionPtList.Add(new Point(x, y));
                    }

                    if (tmpRegionPtList.Count > 0)
                    {
                        // 取出該線段的頭尾兩點
                        bool isSameHeadTail = tmpRegionPtList[0].Equals(tmpRegionPtList[tmpRegionPtList.Count - 1]);

                        // 將該線段的各項座標點存放在此list，同時為每個點做個記號
                        List<clsPolyPoint> polylinePoints = new List<clsPolyPoint>();

                        for (int j = 0; j < tmpRegionPtList.Count; j++)
                        {
                            clsPolyPoint p = new clsPolyPoint();
                            p.Pt = tmpRegionPtList[j];

                            if (isSameHeadTail)
                            {
                                p.bFlag = true;
                            }
                            else
                            {
                                p.bFlag = false;
                            }

                            polylinePoints.Add(p);
                        }

                        // 將此線段準備打入AllPointList
                        AllPointList.Add(polylinePoints);
                    }
                }
            }
            catch
            { }

            return AllPointList;
        }

        /// <summary>
        /// Re-links every mark point to the innermost region containing it, then deletes the points
        /// that no region references and renumbers the remaining links. It returns false only after
        /// showing an error box.
        /// </summary>
        private bool ReSetkMarkPoints()
        {
            try
            {
                // The PictureBox exists only to supply a Graphics for CheckMarkRegion's IsEmpty
                // test. Both are disposed once the linking pass is done.
                PictureBox pb = new PictureBox();

                Graphics g = pb.CreateGraphics();

                for (int i = 0; i < this.MarkPointList.Count; i++)
                {
                    PointF MarkPt = this.MarkPointList[i].MarkPoint;
                    RegionTypes MarkType = this.MarkPointList[i].MarkType;

                    // 檢查標記點範圍是否在封閉環路裡，然後設定其在RegionList裡相對應的標示點陣列索引
                    int RegionIdx = this.CheckMarkRegion(g, MarkPt);

                    if (RegionIdx >= 0 && RegionIdx <= this.MarkRegionList.Count - 1)
                    {
                        // A region takes the first mark point that falls inside it. A later point
                        // in the same region is left unlinked and is deleted in the pass below.
                        if (this.MarkRegionList[RegionIdx].MarkPtIdx < 0)
                        {
                            this.MarkRegionList[RegionIdx].MarkPtIdx = i;
                        }
                    }
                }

                g.Dispose();
                pb.Dispose();

                // 刪除null及無效的點
                for (int i = this.MarkPointList.Count - 1; i >= 0; i--)
                {
                    // The scan runs from the last index down, so removing point i shifts only
                    // indices above i, which were already handled. Take points 0, 1, 2, with
                    // regions linked to 0 and 2. Point 2 is kept, point 1 is removed, and the
                    // region linked to 2 is renumbered to 1.
                    bool bCanNotFind = true;
                    for (int j = 0; j < this.MarkRegionList.Count; j++)
                    {
                        if (i == this.MarkRegionList[j].MarkPtIdx)
                        {
                            bCanNotFind = false;
                            break;
                        }
                    }

                    if (bCanNotFind)
                    {
                        // 刪除null的點
                        this.MarkPointList.RemoveAt(i);

                        // 所有RegionList裡面的
                        for (int j = 0; j < this.MarkRegionList.Count; j++)
                        {
                            // A region still pointing at the removed index is reset to -1, meaning
                            // no mark. Any link above the removed index is moved down by one so it
                            // still names the same point.
                            if (this.MarkRegionList[j].MarkPtIdx == i)
                            {
                                this.MarkRegionList[j].MarkPtIdx = -1;
                            }
                            else if (this.MarkRegionList[j].MarkPtIdx > i)
                            {
                                //刪除標記點陣列裡的一個點後，造成索引值變動，必須要調整其他的點的索引值              
                                this.MarkRegionList[j].MarkPtIdx = this.MarkRegionList[j].MarkPtIdx - 1;
                            }
                        }
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error : " + ex.Message, "ReSetkMarkPoints", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        /// <summary>
        /// Throws away every region and rebuilds the set from the polylines' crossing segments. It
        /// returns false when no segment is found or GetCloseRegions reports failure. In that case
        /// MarkRegionList stays empty or partly built.
        /// </summary>
        internal bool GetInterRegions(List<List<clsPolyPoint>> AllPointList)
        {
            // 清空MarkRegionList和標記點MarkPointList
            for (int i = 0; i < this.MarkRegionList.Count; i++)
            {
                for (int j = 0; j < this.MarkRegionList[i].RegionPtsList.Count; j++)
                {
                    // The ring lists are emptied in place before the regions are dropped. Any
                    // other holder of the same List<PointF> objects also sees them empty.
                    this.MarkRegionList[i].RegionPtsList[j].Clear();
                }
                this.MarkRegionList[i].RegionPtsList.Clear();
            }
            this.MarkRegionList.Clear();

            // 初始化這兩個temp list
            _tmpInterSegmentList.Clear();
            // Both scratch lists are emptied first, so a run that finds no segments leaves no
            // stale data from the previous run.
            _tmpBranchPointList.Clear();

            bool ok = false;

            // 取得所有線段的交會段子為一個段落，存入_tmpInterSegmentList物件的變數裡
            List<clsInterSegment> interSegmentList = this.GetIntersection(AllPointList);

            // 依所有交會線段計算所有小區域
            if (interSegmentList.Count > 0)
            {
                // The field now refers to the same list returned by GetIntersection, not a copy of
                // it.
                _tmpInterSegmentList = interSegmentList;

                // 依所有交會段落計算所有小區域
                ok = this.GetCloseRegions(interSegmentList);

                // 檢查重複環路
                if (ok)
                {
                    // Removing duplicates and attaching holes runs only after the closed regions
                    // were built successfully.
                    this.CheckOverlapRegion();
                }
            }

            return ok;
        }

        /// <summary>
        /// Tidies MarkRegionList in four passes, comparing outer rings only. Pass one removes
        /// duplicate rings. Pass two records, for each ring, every ring lying inside it. Pass three
        /// keeps only the directly nested ones. Pass four appends each such child's outer ring to
        /// its parent as a hole. Exceptions are swallowed, so a failure leaves whatever the
        /// completed passes produced.
        /// </summary>
        private void CheckOverlapRegion()
        {
            //*****************************
            // 檢查重複環路
            //*****************************

            try
            {
                // 先建立一個和RegionList同大小的list
                List<List<int>> allOverlapMarkRegionIdx = new List<List<int>>();

                // One child-index list per region. It is kept parallel to MarkRegionList, so index
                // i in both refers to the same region.
                for (int j = 0; j < this.MarkRegionList.Count; j++)
                {
                    List<int> newList = new List<int>();
                    allOverlapMarkRegionIdx.Add(newList);
                }


                // Pass one: duplicate removal.
                for (int i = 0; i < this.MarkRegionList.Count; i++)
                {
                    GraphicsPath regionPath1 = new GraphicsPath();

                    regionPath1.AddLines(this.MarkRegionList[i].RegionPtsList[0].ToArray());
                    regionPath1.CloseFigure();

                    Region region1 = new Region(regionPath1);

                    bool bCheck = true;
                    while (bCheck)
                    {
                        bCheck = false;

                        // 檢查區域i是否是區域j的子集或重疊
                        for (int j = i + 1; j < this.MarkRegionList.Count; j++)
                        {
                            GraphicsPath regionPath2 = new GraphicsPath();

                            regionPath2.AddLines(this.MarkRegionList[j].RegionPtsList[0].ToArray());
                            regionPath2.CloseFigure();
                            Region region2 = new Region(regionPath2);

                            // Subtracting ring i from ring j leaves nothing exactly when ring j
                            // lies inside ring i.
                            region2.Exclude(region1);

                            PictureBox pb = new PictureBox();

                            Graphics g = pb.CreateGraphics();

                            if (region2.IsEmpty(g))
                            {
                                // 檢查兩個區域是否完全一樣，處理1：刪除在後面的領域(j所指的)

                                RectangleF region1_rect = regionPath1.GetBounds();
                                RectangleF region2_rect = regionPath2.GetBounds();

                                // Containment plus an equal bounding box is taken as the same
                                // ring. Two identical squares match, so the later one at j is
                                // dropped, and region i keeps the earlier one.
                                if (region1_rect.Equals(region2_rect))
                                {
                                    this.MarkRegionList[j].RegionPtsList.Clear();
                                    this.MarkRegionList.RemoveAt(j);

                                    // The matching slot in allOverlapMarkRegionIdx is removed as
                                    // well, so the two lists stay parallel.
                                    allOverlapMarkRegionIdx.RemoveAt(j);
                                    // The indices after j have shifted, so the scan against ring i
                                    // starts again from i + 1.
                                    bCheck = true;
                                }
                            }

                            g.Dispose();
                            pb.Dispose();

                            region2.Dispose();
                            regionPath2.Dispose();

                            if (bCheck)
                            {
                                break;
                            }
                        }
                    }

                    region1.Dispose();
                    regionPath1.Dispose();
                }

                // 檢查區域i是否是區域j的子集或重疊 
                for (int i = 0; i < this.MarkRegionList.Count; i++)
                {
                    // Pass two: for each pair i < j, note which ring lies inside the other.
                    List<int> overlapMarkRegionIdx = allOverlapMarkRegionIdx[i];

                    GraphicsPath region1Path = new GraphicsPath();
                    region1Path.AddLines(this.MarkRegionList[i].RegionPtsList[0].ToArray());
                    region1Path.CloseFigure();

                    Region region1 = new Region(region1Path);

                    bool bCheck = true;
                    while (bCheck)
                    {
                        bCheck = false;

                        for (int j = i + 1; j < this.MarkRegionList.Count; j++)
                        {
                            GraphicsPath regionPath2 = new GraphicsPath();
                            regionPath2.AddLines(this.MarkRegionList[j].RegionPtsList[0].ToArray());
                            regionPath2.CloseFigure();

                            Region region2 = new Region(regionPath2);

                            // If j minus i is empty, ring j is inside ring i and j is recorded
                            // once in i's child list. Otherwise the reverse test is tried below.
                            region2.Exclude(region1);

                            PictureBox tmpPictureBox = new PictureBox();
                            Graphics tmpGraphics = tmpPictureBox.CreateGraphics();

                            // 檢查兩個面積是否有重疊
                            if (region2.IsEmpty(tmpGraphics))
                            {
                                //有重疊時，記錄重疊的區域
                                bool bHave = false;
                                for (int k = 0; k < overlapMarkRegionIdx.Count; k++)
                                {
                                    if (j == overlapMarkRegionIdx[k])
                                    {
                                        bHave = true;
                                        break;
                                    }
                                }

                                if (!bHave)
                                {
                                    overlapMarkRegionIdx.Add(j);
                                }
                            }
                            else
                            {
                                // 檢查不重疊但區域j是否是區域i的子集
                                Region cloneRegion_1 = region1.Clone();
                                Region cloneRegion_2 = new Region(regionPath2);

                                // If i minus j is empty, ring i is inside ring j, so i is recorded
                                // in j's child list, again without duplicates.
                                cloneRegion_1.Exclude(cloneRegion_2);

                                if (cloneRegion_1.IsEmpty(tmpGraphics))
                                {
                                    List<int> overlapMarkRegionIdx2 = allOverlapMarkRegionIdx[j];

                                    bool bHave = false;
                                    for (int k = 0; k < overlapMarkRegionIdx2.Count; k++)
                                    {
                                        if (i == overlapMarkRegionIdx2[k])
                                        {
                                            bHave = true;
                                            break;
                                        }
                                    }

                                    if (!bHave)
                                    {
                                        overlapMarkRegionIdx2.Add(i);
                                    }
                                }

                                cloneRegion_1.Dispose();
                                cloneRegion_2.Dispose();
                            }

                            tmpGraphics.Dispose();
                            tmpPictureBox.Dispose();

                            region2.Dispose();
                            regionPath2.Dispose();

                            if (bCheck)
                            {
                                break;
                            }
                        }
                    }

                    region1.Dispose();
                    region1Path.Dispose();
                }

                // 合併重疊區域
                for (int i = 0; i < allOverlapMarkRegionIdx.Count; i++)
                {
                    // Pass three keeps only direct children. For each child m of i, the code finds
                    // the first other list that also holds m. If that list's owner is itself one
                    // of i's children, m sits deeper and is dropped from i's list. With A
                    // containing B containing C, the lists start as A:{B, C} and B:{C}. C is found
                    // in B's list and B is a child of A, so A ends with {B}.
                    List<int> overlapMarkRegionIdx = allOverlapMarkRegionIdx[i];

                    bool bCheck = true;
                    while (bCheck)
                    {
                        bCheck = false;

                        for (int j = 0; j < overlapMarkRegionIdx.Count; j++)
                        {
                            int i1 = -1;
                            int moveToBeRemoveIdx = overlapMarkRegionIdx[j];

                            // 檢查區域Idx是否是在其它的overlapMarkRegionIdx陣列裡，是的話，代表該區域將被其它的區域合併，所以需要移除這個j
                            for (int k = 0; k < allOverlapMarkRegionIdx.Count; k++)
                            {
                                if (k != i)
                                {
                                    List<int> overlapMarkRegionIdx_other = allOverlapMarkRegionIdx[k];

                                    for (int h = 0; h < overlapMarkRegionIdx_other.Count; h++)
                                    {
                                        if (moveToBeRemoveIdx == overlapMarkRegionIdx_other[h])
                                        {
                                            i1 = k;
                                            break;
                                        }
                                    }
                                }

                                if (i1 >= 0)
                                {
                                    break;
                                }
                            }

                            // 如果在其它陣列裡有發現，就將本身的overlapMarkRegionIdx陣列裡的對應索引，全部清掉
                            if (i1 >= 0)
                            {
                                for (int k = 0; k < overlapMarkRegionIdx.Count; k++)
                                {
                                    if (i1 == overlapMarkRegionIdx[k])
                                    {
                                        // After a removal the entries have shifted, so the while
                                        // loop scans this list again until nothing more is
                                        // removed.
                                        overlapMarkRegionIdx.RemoveAt(j);
                                        bCheck = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }

                // Pass four turns children into holes. With A:{B}, A's rings become [A outer, B
                // outer], and DrawMarkRegion then fills A with B cut out. The child region B stays
                // in the list as a region of its own.
                for (int i = 0; i < allOverlapMarkRegionIdx.Count; i++)
                {
                    List<int> overlapMarkRegionIdx = allOverlapMarkRegionIdx[i];
                    List<List<PointF>> tmpMarkRegionPts1 = this.MarkRegionList[i].RegionPtsList;

                    for (int j = 0; j < overlapMarkRegionIdx.Count; j++)
                    {
                        int remarkRegionIdx = overlapMarkRegionIdx[j];
                        List<List<PointF>> tmpMarkRegionPts2 = this.MarkRegionList[remarkRegionIdx].RegionPtsList;

                        // 檢查兩個區域是兩個獨立區域合併？還是有內含環繞
                        bool bSeperateRegion = true;
                        // A child lying inside another child of the same parent is not added as a
                        // separate hole, since it is not a direct hole of i.
                        for (int k = 0; k < overlapMarkRegionIdx.Count; k++)
                        {
                            if (k != j)
                            {
                                // 兩個區域一個減去另一個區域
                                GraphicsPath newpath = new GraphicsPath();
                                newpath.AddLines(tmpMarkRegionPts2[0].ToArray());
                                newpath.CloseFigure();

                                Region newregion = new Region(newpath);

                                int tmpIdx = overlapMarkRegionIdx[k];
                                List<List<PointF>> tmpMarkRegionPts = this.MarkRegionList[tmpIdx].RegionPtsList;

                                GraphicsPath newpath2 = new GraphicsPath();

                                newpath2.AddLines(tmpMarkRegionPts[0].ToArray());
                                newpath2.CloseFigure();

                                Region newregion2 = new Region(newpath2);
                                newregion.Exclude(newregion2);

                                PictureBox pb = new PictureBox();

                                Graphics g = pb.CreateGraphics();

                                // 如果兩個區域有內含環繞關係，就把內含區域排除不加入
                                if (newregion.IsEmpty(g))
                                {
                                    bSeperateRegion = false;
                                }

                                newpath.Dispose();
                                newregion.Dispose();
                                newpath2.Dispose();
                                newregion2.Dispose();
                                g.Dispose();
                                pb.Dispose();

                                if (!bSeperateRegion)
                                {
                                    break;
                                }
                            }
                        }

                        // 如果判定拿掉的區域是獨立的，則加入到RegionMarkList裡
                        if (bSeperateRegion)
                        {
                            // The child's List<PointF> object itself is appended, so the parent's
                            // hole and the child's outer ring share one list.
                            tmpMarkRegionPts1.Add(tmpMarkRegionPts2[0]);
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Appends ClosedRegion unless an existing region already has the same ring: its outer ring
        /// lies inside that region's ring and both have equal bounding boxes. An exception is
        /// swallowed and the region is then not added.
        /// </summary>
        private void AddToMarkRegionList(clsMarkRegionData ClosedRegion)
        {
            // 如果發現這個路徑已經存在RegionList裡，就不重複加入RegionList
            try
            {
                //確認加入後，面積相同的區域裡，有沒有被自己蓋過的路徑            
                bool bAdd = true;

                GraphicsPath region1Path = new GraphicsPath();
                region1Path.AddLines(ClosedRegion.RegionPtsList[0].ToArray());
                region1Path.CloseFigure();

                Region region1 = new Region(region1Path);

                PictureBox tmpPictureBox = new PictureBox();
                Graphics tmpGraphics = tmpPictureBox.CreateGraphics();

                for (int k = 0; k < this.MarkRegionList.Count; k++)
                {
                    // 檢查兩個區域是否有交集的重疊
                    GraphicsPath region2Path = new GraphicsPath();
                    region2Path.AddLines(this.MarkRegionList[k].RegionPtsList[0].ToArray());
                    region2Path.CloseFigure();

                    Region region2 = new Region(region2Path);
                    Region overLapRegion = region1.Clone();

                    // Subtracting region k from the new region leaves nothing when the new outer
                    // ring lies inside ring k.
                    overLapRegion.Exclude(region2);

                    // 如果兩個區域有交集且一模一樣，只取一個
                    if (overLapRegion.IsEmpty(tmpGraphics))
                    {
                        RectangleF region1_rect = region1Path.GetBounds();
                        RectangleF region2_rect = region2Path.GetBounds();

                        // Containment and equal bounds together count as a copy, and the search
                        // stops at the first copy.
                        if (region1_rect.Equals(region2_rect))
                        {
                            bAdd = false;
                        }                        
                    }
                    
                    overLapRegion.Dispose();
                    region2.Dispose();
                    region2Path.Dispose();

                    if (!bAdd)
                    {
                        break;
                    }
                }

                tmpGraphics.Dispose();
                tmpPictureBox.Dispose();

                region1Path.Dispose();
                region1.Dispose();

                // 把新的路徑加入陣列
                if (bAdd)
                {
                    this.MarkRegionList.Add(ClosedRegion);
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Inserts crossing points into the integer polylines, in place, and flags them. It then
        /// cuts each polyline into one clsInterSegment for each consecutive pair of points from its
        /// first flagged point to its last. On an exception it shows an error box and returns an
        /// empty list.
        /// </summary>
        private List<clsInterSegment> GetIntersection(List<List<clsPolyPoint>> AllPointList)
        {
            //***********************************************
            // 計算交點，並且取得各個交點的新分段的起始座標
            //***********************************************

            List<clsInterSegment> interSegmentList = new List<clsInterSegment>();

            try
            {
                // Integer Points are used, so all distances below, including the tolerance of 10,
                // are in the grid units produced by _PtUnit.
                Point A = new Point();
                Point B = new Point();
                Point C = new Point();
                Point D = new Point();
                Point IntersectionPt = new Point();

                bool bContinue = true;

                // 1. 單一的線段內有交會相交
                for (int i = 0; i < AllPointList.Count; i++)
                {
                    // Step 1, per polyline: after each insertion, the polyline is scanned again
                    // from its start, because the indices have moved.
                    bContinue = true;

                    while (bContinue)
                    {
                        bContinue = false;
                        // 抓出該筆線段的座標內容
                        List<clsPolyPoint> polylinePointList_1 = AllPointList[i];

                        for (int k = 1; k < polylinePointList_1.Count; k++)
                        {
                            A = polylinePointList_1[k - 1].Pt;
                            B = polylinePointList_1[k].Pt;

                            // 確保A點和D點不同， B點和C點不同
                            bool bNextExitLoop = false;
                            // m starts at k + 2, so segment (m-1, m) never touches A-B. The
                            // adjacent segment, which shares point B, is skipped.
                            for (int m = k + 2; m < polylinePointList_1.Count; m++)
                            {
                                C = polylinePointList_1[m - 1].Pt;
                                D = polylinePointList_1[m].Pt;

                                // A result of 0 is taken as a crossing, with its point written
                                // into IntersectionPt.
                                if (GeoMath.LinesIntersection(A, B, C, D, ref IntersectionPt) == 0)
                                {
                                    //檢查交點是否已經存在在AllPointList裡

                                    bool b1 = GeoMath.PointsDistance(IntersectionPt, C) < 10;
                                    bool b2 = GeoMath.PointsDistance(IntersectionPt, D) < 10;

                                    // A crossing 10 units or more from both C and D is inserted
                                    // between them as a new flagged point. Otherwise the
                                    // nearer-listed end, C before D, is flagged instead of adding
                                    // a near-duplicate point.
                                    if (!b1 && !b2)
                                    {
                                        // 如果相交的線段當中，有相交點不在前後端點上的：將交點插入原本的兩個座標點中間，並標記為是交點(true)
                                        clsPolyPoint newPolylinePoints = new clsPolyPoint();
                                        newPolylinePoints.Pt = IntersectionPt;
                                        newPolylinePoints.bFlag = true;

                                        // The insert at m comes before any insert at k. Since m is
                                        // greater than k, this keeps index k pointing at the same
                                        // A-B segment for the second check.
                                        polylinePointList_1.Insert(m, newPolylinePoints);
                                    }
                                    else if (b1)
                                    {
                                        // 如果已經存在，標記為true
                                        polylinePointList_1[m - 1].bFlag = true;
                                    }
                                    else if (b2)
                                    {
                                        // 如果已經存在，標記為true
                                        polylinePointList_1[m].bFlag = true;
                                    }

                                    b1 = GeoMath.PointsDistance(IntersectionPt, A) < 10;
                                    b2 = GeoMath.PointsDistance(IntersectionPt, B) < 10;

                                    if (!b1 && !b2)
                                    {
                                        clsPolyPoint newPolylinePoints = new clsPolyPoint();
                                        newPolylinePoints.Pt = IntersectionPt;
                                        newPolylinePoints.bFlag = true;

                                        // A crossing 10 units or more from both A and B splits
                                        // segment A-B. The scan then stops and step 1 restarts on
                                        // this polyline.
                                        polylinePointList_1.Insert(k, newPolylinePoints);

                                        bNextExitLoop = true;
                                        break;
                                    }
                                    else if (b1)
                                    {
                                        polylinePointList_1[k - 1].bFlag = true;
                                    }
                                    else if (b2)
                                    {
                                        polylinePointList_1[k].bFlag = true;
                                    }
                                }
                            }

                            // A crossing that was already inserted then sits on an existing point,
                            // so the next pass only flags it and does not insert it again.
                            if (bNextExitLoop)
                            {
                                k++;
                                bContinue = true;
                                break;
                            }
                        }
                    }
                }

                // 2. 不同的線段間是否有重疊相交
                bContinue = true;
                // Step 2: every segment of polyline i is tested against every segment of each
                // later polyline m. After any insertion into polyline i, the whole step runs again
                // from the first polyline.
                while (bContinue)
                {
                    bContinue = false;

                    // 迴圈內: 抓取某個一開始的線段座標
                    for (int i = 0; i < AllPointList.Count; i++)
                    {
                        // 此線段座標
                        List<clsPolyPoint> polylinePointList_1 = AllPointList[i];

                        for (int k = 1; k < polylinePointList_1.Count; k++)
                        {
                            A = polylinePointList_1[k - 1].Pt;
                            B = polylinePointList_1[k].Pt;

                            // A
                            //  \
                            //   B

                            // C
                            //  \
                            //   D

                            bool bNextExitLoop = false;
                            // 最多到整個線段陣列的最後一個
                            for (int m = i + 1; m < AllPointList.Count; m++)
                            {
                                // 其餘的線段座標
                                List<clsPolyPoint> polylinePointList_2 = AllPointList[m];

                                for (int n = 1; n < polylinePointList_2.Count; n++)
                                {
                                    C = polylinePointList_2[n - 1].Pt;
                                    D = polylinePointList_2[n].Pt;

                                    // 找到某線段和任兩點之間的線段相交，得到交點
                                    if (GeoMath.LinesIntersection(A, B, C, D, ref IntersectionPt) == 0)
                                    {
                                        //檢查交點是否已經存在在AllPointList裡

                                        bool b1 = GeoMath.PointsDistance(IntersectionPt, C) < 10;
                                        bool b2 = GeoMath.PointsDistance(IntersectionPt, D) < 10;

                                        if (!b1 && !b2)
                                        {
                                            // 將交點插入該線段相交的兩點之間，並將新交點標記為是交點(true)
                                            clsPolyPoint newPolylinePoints = new clsPolyPoint();

                                            newPolylinePoints.Pt = IntersectionPt;
                                            newPolylinePoints.bFlag = true;

                                            // The crossing is inserted into polyline m, and n is
                                            // advanced past it. Together with the loop increment,
                                            // this skips both halves of the split C-D, so the same
                                            // crossing is not met again on this pass.
                                            polylinePointList_2.Insert(n, newPolylinePoints);
                                            n++;
                                        }
                                        else if (b1)
                                        {
                                            polylinePointList_2[n - 1].bFlag = true;
                                        }
                                        else if (b2)
                                        {
                                            polylinePointList_2[n].bFlag = true;
                                        }

                                        b1 = GeoMath.PointsDistance(IntersectionPt, A) < 10;
                                        b2 = GeoMath.PointsDistance(IntersectionPt, B) < 10;

                                        if (!b1 && !b2)
                                        {
                                            // 將交點插入該線段相交的兩點之間，並將新交點標記為是交點(true)
                                            clsPolyPoint newPolylinePoints = new clsPolyPoint();

                                            newPolylinePoints.Pt = IntersectionPt;
                                            newPolylinePoints.bFlag = true;

                                            // Splitting A-B in polyline i ends the search for this
                                            // k.
                                            polylinePointList_1.Insert(k, newPolylinePoints);

                                            bNextExitLoop = true;
                                            break;
                                        }
                                        else if (b1)
                                        {
                                            polylinePointList_1[k - 1].bFlag = true;
                                        }
                                        else if (b2)
                                        {
                                            polylinePointList_1[k].bFlag = true;
                                        }
                                    }
                                }

                                if (bNextExitLoop)
                                {
                                    // k is pushed past the new point, so with the loop increment
                                    // both halves of the split A-B are skipped. The rest of
                                    // polyline i is still scanned before the restart.
                                    k++;

                                    bContinue = true;
                                    break;
                                }
                            }
                        }

                        // Once polyline i has changed, the outer while restarts from polyline 0,
                        // because the earlier comparisons used the old point lists.
                        if (bContinue)
                        {
                            break;
                        }
                    }
                }

                // 3. 將原本的所有線端拆成一段一段，段落起始終點的座標是交點座標
                for (int i = 0; i < AllPointList.Count; i++)
                {
                    // 抓出該筆線段的座標內容
                    List<clsPolyPoint> polylinePoints = AllPointList[i];

                    // 找到該線條裡的第一個相交點
                    int startIdx = -1;
                    // Step 3: the first and last flagged points bound the part of the polyline
                    // that is kept. Unflagged points before the first flag and after the last flag
                    // are dropped as loose ends.
                    for (int j = 0; j < polylinePoints.Count; j++)
                    {
                        if (polylinePoints[j].bFlag)
                        {
                            startIdx = j;
                            break;
                        }
                    }

                    // 找到該線條裡的最後一個相交點
                    int endIdx = -1;
                    for (int j = polylinePoints.Count - 1; j >= 0; j--)
                    {
                        if (polylinePoints[j].bFlag)
                        {
                            endIdx = j;
                            break;
                        }
                    }

                    // A polyline with no flagged point, open and never crossed, gives no segments.
                    // For an open polyline of 5 points flagged at 1 and 3, the segments are (1, 2)
                    // and (2, 3).
                    if (startIdx >= 0)
                    {
                        // 拆線(從第一個交點拆到最後一個交點)：
                        // 依序將AllPointList中每筆線段的"第幾點"(起始和結束點)記錄下來，當起始點/結束點的座標不相同(實際上都是AllPointList陣列的直)時，就拆解完畢
                        for (int j = startIdx + 1; j <= endIdx; j++)
                        {
                            // A pair of equal points would make a zero-length segment, so it is
                            // skipped.
                            if (!polylinePoints[j - 1].Pt.Equals(polylinePoints[j].Pt))
                            {
                                clsInterSegment interSegment = new clsInterSegment();

                                interSegment.P1 = polylinePoints[j - 1].Pt;
                                interSegment.P2 = polylinePoints[j].Pt;

                                if (j == startIdx + 1)
                                {
                                    // Only the pair starting at the first flagged point gets
                                    // bNeedCheck. If that pair was skipped as zero-length, no
                                    // segment of this polyline gets the flag.
                                    interSegment.bNeedCheck = true;
                                }

                                interSegmentList.Add(interSegment);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure discards all segments, so GetInterRegions sees an empty list and
                // returns false.
                MessageBox.Show("Error : " + ex.Message, "Intersection", MessageBoxButtons.OK, MessageBoxIcon.Error);
                interSegmentList.Clear();
            }

            return interSegmentList;
        }
    }
}
