/*
 * Lets the user draw a block outline by clicking points alternately on a left and a right side,
 * shown as straight lines or Bezier curves, then joins both sides into one closed shape. KnotList
 * holds the clicked knots, with even indices on the left and odd ones on the right. Its last knot
 * follows the cursor. UpdateBlockPts splits the knots into WA.BlockLeftPts and WA.BlockRightPts,
 * which the work area draws as a preview. Right-click or double-click calls CreateCompletely,
 * which builds a shapeBlocks object, adds it and records an undo entry.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CommonLib;

namespace WorkSystem
{
    /// <summary>
    /// 此类用以描述新增Block功能
    /// </summary>
    internal class toolBlocks : Tools //绘制一系列由两条直线对称组成的"积木"特征
    {
        //暂存的节点，每两个点进行插补，左右各一个点
        List<PointF> KnotList = new List<PointF>();
        /// <summary>
        /// Chooses whether each side is smoothed through GeoMath Bezier points or kept as straight
        /// segments between knots.
        /// </summary>
        private bool _bBezierBlock;

        public toolBlocks(bool bCurveBlock)
        {
            ToolCursor = Cursors.Cross;
            _bBezierBlock = bCurveBlock;
            // With this set, right-click removes a knot rather than finishing the block.
            bUndoPt = true;
        }

        public override void OnMouseDown(WorkArea WA, MouseEventArgs e)
        {

            float fx, fy;

            //当点击右键时，若允许撤销则撤销上一步点，否则完成block
            if (e.Button == MouseButtons.Right)
            {
                if (bUndoPt)
                {
                    if (KnotList.Count > 2)
                    {
                        // Removes the last placed knot but keeps the cursor-tracking one, so
                        // parity shifts: [L0,R0,L1,cursor] becomes [L0,R0,cursor], and the cursor
                        // knot is now a left point.
                        KnotList.RemoveRange(KnotList.Count - 2, 1);
                        UpdateBlockPts(WA);
                    }
                    else
                    {
                        // With two knots or fewer there is nothing left to undo, so the whole
                        // block is dropped and multi-point mode ends.
                        KnotList.Clear();
                        WA.BlockLeftPts.Clear();
                        WA.BlockRightPts.Clear();
                        WA.bMultiPointsTool = false;
                    }
                    WA.Refresh(); //XOR Refresh
                    return;
                }
                else
                {
                    if (KnotList.Count < 2)
                        return;

                    CreateCompletely(WA);

                    return;
                }
            }

            //求得鼠标当前坐标，并变换为图形坐标
            fx = e.X;
            fy = e.Y;
            PointF sp = WA.ScreenPtToDataPt(new PointF(fx, fy), WA.GridSnap); //获取屏幕上点在图形上的点

            if (KnotList.Count == 0)
            {   //记录鼠标左键第一次被按下时，鼠标点击处点坐标
                KnotList.Clear();
                KnotList.Add(sp);
                // The second knot starts 2 units away as the first right point; it becomes the
                // cursor-tracking knot.
                KnotList.Add(new PointF(sp.X + 2, sp.Y + 2));
                WA.BlockLeftPts.Clear();
                WA.BlockRightPts.Clear();
                WA.BlockLeftPts.Add(sp);
                WA.BlockRightPts.Add(new PointF(sp.X + 2, sp.Y + 2));
                WA.GraphicsData.UnselectAll();
                WA.bMultiPointsTool = true;
            }
            else
            {   //暂存点，并绘制Block图形
                KnotList.Add(sp);
                UpdateBlockPts(WA);
            }
        }

        public override void OnMouseMove(WorkArea WA, MouseEventArgs e)
        {
            float fx, fy;

            // Before the first click there is no knot to drag.
            if (KnotList.Count < 2)
                return;

            //求得鼠标当前坐标，并变换为图形坐标
            fx = e.X;
            fy = e.Y;
            PointF sp = WA.ScreenPtToDataPt(new PointF(fx, fy), WA.GridSnap); //获取屏幕上点在图形上的点

            // 若为暂存的点，则移动到指定位置
            KnotList[KnotList.Count - 1] = sp;

            // With only two knots, just the single right preview point is moved; the left side
            // stays at the first click.
            if (KnotList.Count == 2)
            {
                WA.BlockRightPts[0] = sp; //对于初始化情况进行特殊处理，因为对于此处只有一个点，不能用最后一个点代换
            }
            else
            {
                UpdateBlockPts(WA);
            }

            WA.Refresh();  //XOR Refresh   
        }

        public override void OnMouseDoubleClick(WorkArea WA, MouseEventArgs e)
        {
            if (KnotList.Count < 2)
                return;

            // Drops the last two knots before building the shape; a single click already adds one
            // and the cursor holds another.
            KnotList.RemoveRange(KnotList.Count - 2, 2); //左右来表示移除2个点

            CreateCompletely(WA);
        }

        public override void OnMouseUp(WorkArea WA, MouseEventArgs e)
        { }

        private void CreateCompletely(WorkArea WA)
        {
            //创建Block对象并提交撤销数据,创建新的图形实体并提交到队列中
            try
            {
                // At least four knots are needed, which is two per side.
                if (KnotList.Count > 3)
                {
                    // An odd count would leave one side a point longer, so the extra trailing knot
                    // is dropped to keep the sides equal.
                    if (KnotList.Count % 2 != 0)
                        KnotList.RemoveAt(KnotList.Count - 1);
                    UpdateBlockPts(WA);

                    List<PointF> pList = new List<PointF>(WA.BlockLeftPts);
                    // Reversing the right side makes the outline run out along the left and back
                    // along the right: knots L0,R0,L1,R1 give L0,L1,R1,R0.
                    WA.BlockRightPts.Reverse();
                    pList.AddRange(WA.BlockRightPts);
                    KnotList.Clear();
                    WA.BlockLeftPts.Clear();
                    WA.BlockRightPts.Clear();


                    shapeBlocks obj = new shapeBlocks(pList, WA.PenColor, WA.RealScaleX, _bBezierBlock);


                    AddNewObject(WA, obj);

                    // The new object is added before its undo entry is recorded.
                    int nUndoID = WA.GraphicsData.GetNewUndoID();
                    WA.GraphicsData.AddToUndoBuffer(obj, OPType.New, nUndoID);
                }
                else
                {
                    KnotList.Clear();
                    WA.BlockLeftPts.Clear();
                    WA.BlockRightPts.Clear();
                }
                WA.bMultiPointsTool = false;
                WA.Refresh(); //XOR Refresh
            }
            catch //出错处理
            {
            }
        }

        private void UpdateBlockPts(WorkArea WA)
        {
            List<PointF> pLeftData = new List<PointF>();
            List<PointF> pRightData = new List<PointF>();

            // Even-indexed knots go to the left side and odd-indexed ones to the right, so clicks
            // alternate between the sides.
            for (int i = 0; i < KnotList.Count; i++)
            {
                if (i % 2 == 0)
                {
                    pLeftData.Add(KnotList[i]);
                }
                else
                {
                    pRightData.Add(KnotList[i]);
                }
            }

            if (_bBezierBlock)
            {
                //针对Bezier曲线进行的细化
                WA.BlockLeftPts = GeoMath.GetBezierCurvePoints(pLeftData);
                // If the Bezier routine returns no points, the raw knots are shown instead.
                if (WA.BlockLeftPts.Count == 0)
                    WA.BlockLeftPts = pLeftData;
                WA.BlockRightPts = GeoMath.GetBezierCurvePoints(pRightData);
                if (WA.BlockRightPts.Count == 0)
                    WA.BlockRightPts = pRightData;
            }
            else
            {
                // These become the work area's preview lists directly, replacing the old list
                // objects rather than editing them.
                WA.BlockLeftPts = pLeftData;
                WA.BlockRightPts = pRightData;
            }
        }
    }
}
