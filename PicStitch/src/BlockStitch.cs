/*
 * Holds the data for one stitched block: thread brand, color name, number and color, begin and end
 * points, contour point lists with their link paths and closed flags, and the output stitch point
 * lists. The copying constructor fills the contour lists, Dispose empties them, and GenStitches is
 * virtual so a derived class can return generated stitch text.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using CommonLib;

namespace PicStitch
{
    public class BlockStitch : IDisposable
    {
        public string BrandName = "";
        public string ColorName = "";
        public string ColorNo = "";
        public Color BlockColor = Color.Empty;
        public bool blnUnderlay = false;

        public PointF BeginP = PointF.Empty;
        public PointF EndP = PointF.Empty;
        public List<List<PointF>> CPs = new List<List<PointF>>();

        //所有為過度連線的座標(index表示index位置的CP)
        public List<List<List<PointF>>> Link_CPs = new List<List<List<PointF>>>();
        public List<bool> CP_closestate = new List<bool>();

        public int ObjectID = -1;

        //繞線方式
        internal ZH_StitchGlobal.BlockStitchOptionType StitchType = ZH_StitchGlobal.BlockStitchOptionType.順時針;

        public List<PointF> Stitch_Points = new List<PointF>();
        public List<clsStitchPoint> Stitch_Points2 = new List<clsStitchPoint>();

        public BlockStitch()
        {

        }
        public BlockStitch(List<List<PointF>> cps, List<List<List<PointF>>> link_cps, List<bool> cps_closestate, ZH_StitchGlobal.BlockStitchOptionType stitchtype)
        {
            // Copies only the outer lists; the inner point lists are the same objects the caller
            // passed, so Dispose also empties them for the caller.
            CPs = new List<List<PointF>>(cps);
            Link_CPs = new List<List<List<PointF>>>(link_cps);
            CP_closestate = new List<bool>(cps_closestate);
            StitchType = stitchtype;
        }

        public virtual void Dispose()
        {
            for (int i = CPs.Count - 1; i >= 0; i--)
                CPs[i].Clear();
            CPs.Clear();

            for (int i = Link_CPs.Count - 1; i >= 0; i--)
            {
                // Empties each innermost point list, then its middle list, then the outer list.
                for (int j = Link_CPs[i].Count - 1; j >= 0; j--)
                    Link_CPs[i][j].Clear();
                Link_CPs[i].Clear();
            }
            Link_CPs.Clear();
            CP_closestate.Clear();
        }
        public virtual string GenStitches()
        {
            // The base class produces no stitches and returns an empty string.
            return "";
        }
    }
}
