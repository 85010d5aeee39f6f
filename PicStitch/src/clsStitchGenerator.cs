/*
 * Turns outlines into stitch point data through three static overloads. The single-outline block
 * overload wraps its points in a list and passes them to the multi-outline one. The block and line
 * overloads share one pattern. Each first builds a StitchPointsInfo from the input outlines and
 * returns it unchanged when the stitch type is None or Hollow. Otherwise it converts LINE paths to
 * Bezier points, scales the parameters by 10 and runs a BlockStitch or an OutlineStitch. Stitch
 * points are copied into the result only when generation returns an empty error string.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using CommonLib;
using StitchGlobal = CommonLib.ZH_StitchGlobal;

namespace PicStitch
{
    public class clsStitchGenerator
    {
        //單一輪廓的區塊針跡
        public static StitchGlobal.StitchPointsInfo GenStitches(StitchGlobal.BlockStitchPara BPara, StitchGlobal.VectorPathType PathType, List<PointF> BCs)
        {
            try
            {
                List<List<PointF>> outlines = new List<List<PointF>>();
                outlines.Add(new List<PointF>(BCs));
                StitchGlobal.StitchPointsInfo result = GenStitches(BPara, PathType, outlines);
                return result;
            }
            catch (Exception ex)
            {
                // Rethrows with the same message and keeps the caught exception as InnerException.
                throw new Exception(ex.Message, ex);
            }
        }

        //多輪廓的區塊針跡
        public static StitchGlobal.StitchPointsInfo GenStitches(StitchGlobal.BlockStitchPara BPara, StitchGlobal.VectorPathType PathType, List<List<PointF>> BCs)
        {
            try
            {
                StitchGlobal.StitchPointsInfo info = new StitchGlobal.StitchPointsInfo(true);
                // The List copy constructor gives a new outer list, but its inner lists are shared
                // with BCs.
                info.BC = new List<List<PointF>>(BCs);
                // Outline index "0" is added before the early return, so the returned info lists
                // it even when no stitches are made.
                info.OLIdx.Add("0");
                //不產生針跡
                if (BPara.BlockStitchType == StitchGlobal.BlockStitchOptionType.None || BPara.BlockStitchType == StitchGlobal.BlockStitchOptionType.Hollow)
                    return info;

                // paths, groups and closeStates are parallel lists: entry i of each describes
                // BCs[i], and each outline sits alone in its own group.
                List<List<PointF>> paths = new List<List<PointF>>();
                List<List<List<PointF>>> groups = new List<List<List<PointF>>>();
                List<bool> closeStates = new List<bool>();
                for (int i = 0; i < BCs.Count; i++)
                {
                    List<PointF> path = new List<PointF>(BCs[i]);
                    // Only line paths are converted to Bezier points; any other path type uses the
                    // points as they are.
                    if (PathType == StitchGlobal.VectorPathType.LINE)
                        path = clsFunction.ConvertToBezierCurves(PathType, BCs[i]);
                    paths.Add(path);
                    List<List<PointF>> group = new List<List<PointF>>();
                    group.Add(path);
                    groups.Add(group);
                    // Every outline is passed as closed, whether or not its first and last points
                    // match.
                    closeStates.Add(true);
                }

                // The scaled copy is what the stitch builder receives; BPara itself is only read
                // here.
                StitchGlobal.BlockStitchPara scaledPara = clsFunction.StitchParaScale(BPara, 10d);
                BlockStitch stitch = clsFunction.SetStitchPara(scaledPara, paths, groups, closeStates);
                string err = stitch.GenStitches();
                // If the error string is not empty, info keeps its outlines and index but gets no
                // stitch points.
                if (err == "")
                    clsFunction.SetStitchPoints(stitch, ref info);
                return info;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }

        //線段針跡
        public static StitchGlobal.StitchPointsInfo GenStitches(StitchGlobal.LineStitchPara LPara, StitchGlobal.VectorPathType PathType, List<PointF> BCs)
        {
            try
            {
                StitchGlobal.StitchPointsInfo info = new StitchGlobal.StitchPointsInfo(true);
                List<List<PointF>> outlines = new List<List<PointF>>();
                outlines.Add(new List<PointF>(BCs));
                // info.BC keeps the points as given, not the Bezier-converted path built below.
                info.BC = new List<List<PointF>>(outlines);
                info.OLIdx.Add("0");
                //不產生針跡
                if (LPara.LineStitchType == StitchGlobal.LineStitchOptionType.None || LPara.LineStitchType == StitchGlobal.LineStitchOptionType.Hollow)
                    return info;

                List<PointF> path;
                // As in the block overload, only LINE paths go through Bezier conversion, and any
                // other type uses a copy of the points.
                if (PathType == StitchGlobal.VectorPathType.LINE)
                    path = clsFunction.ConvertToBezierCurves(PathType, BCs);
                else
                    path = new List<PointF>(BCs);

                StitchGlobal.LineStitchPara scaledPara = clsFunction.StitchParaScale(LPara, 10d);
                OutlineStitch stitch = clsFunction.SetStitchPara(scaledPara, path);
                string err = stitch.GenStitches();
                if (err == "")
                    clsFunction.SetStitchPoints(stitch, ref info);
                return info;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }

        /// <summary>
        /// Every other member is static, so an instance carries no state.
        /// </summary>
        public clsStitchGenerator()
        {
        }
    }//public class clsStitchGenerator
}
