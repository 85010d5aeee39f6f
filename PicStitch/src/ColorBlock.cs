/*
 * Holds the data of one color region: its bitmaps, its source color and its outlines in three
 * forms, which are raw edge points, adjustable control points and a PointF copy of those control
 * points. The control-point methods keep CPs and CPsF aligned by index: whenever an entry is added
 * or replaced, the PointF list is rebuilt from the same control points. Adding an entry also
 * appends its closed flag.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using CommonLib;

namespace PicStitch
{
    public class ColorBlock:IDisposable
    {
        public Bitmap ColorBmp;
        public Bitmap GreyBmp;
        public Bitmap EdgeBmp;

        public Color OrgColor = Color.Empty;//色塊所對應的原始顏色
        
        //原始取得邊緣,座標資料,禁止變動
        public List<List<Point>> PEdges = new List<List<Point>>();//原始取得邊緣-1,座標資料,禁止變動
        //線段是否封閉(首尾是否相連)
        public List<bool> PEdges_closestate = new List<bool>();

        //將 PEdges 轉換成 ControlPoint , 可動態調整
        public List<List<ControlPoint>> CPs = new List<List<ControlPoint>>();//PEdges再經縮放轉換成ControlPoint
        
        //ControlPoint 轉換成 PointF , 
 
        /// <summary>
        /// 控制點,對應CPs的PointF資料,僅用於轉換參考用(禁止直接用此資料計算)
        /// </summary>
        public List<List<PointF>> CPsF = new List<List<PointF>>();


        /// <summary>
        /// Starts as a 0-by-0 array, so it is never null before it is assigned.
        /// </summary>
        internal int[,] connect = new int[0, 0] ;

        public ColorBlock()
        {
        }

        /// <summary>
        /// For PEdges, CPs and CPsF in turn, each inner list is emptied before its outer list is
        /// cleared.
        /// </summary>
        public void Dispose()
        {
            for (int i = 0; i < PEdges.Count; i++)
                PEdges[i].Clear();
            PEdges.Clear();

            for (int i = 0; i < CPs.Count; i++)
                CPs[i].Clear();
            CPs.Clear();

            for (int i = 0; i < CPsF.Count; i++)
                CPsF[i].Clear();
            CPsF.Clear();
            
        }

        #region 與顯示端串聯的控制端

        /// <summary>
        /// 使用新n_CPs來置換CPs[Idx]
        /// </summary>
        /// <param name="Idx"></param>
        /// <param name="n_CPs"></param>
        internal void ReplaceCPList(int Idx, List<ControlPoint> n_CPs)
        {
            //replace CPs_List
            CPs[Idx] = new List<ControlPoint>(n_CPs);
            //Replace CPsF_List
            CPsF[Idx] = clsFunction.ConvertToPointFList(CPs[Idx]);
        }

        /// <summary>
        /// 不包括連接特性，相當於對isConnected=false的特別處理
        /// </summary>
        /// <param name="n_CPs"></param>
        /// <returns></returns>
        internal bool AddCPListWithoutRelation(List<ControlPoint> n_CPs, bool blnClosed, float zoom_scale)
        {
            //備份輪廓資料(不包括連接特性)
            CPs.Add(new List<ControlPoint>(n_CPs));
            // The conversion is built from the same n_CPs that was just copied into CPs, so the
            // new CPsF entry lands at the same index and holds the same points.
            CPsF.Add(clsFunction.ConvertToPointFList(n_CPs));
            // The method returns true on every path; a failure can only surface as an exception.
            PEdges_closestate.Add(blnClosed);
            return true;
        }

        #endregion 與顯示端串聯的控制端

    }//public class ColorBlock
}
