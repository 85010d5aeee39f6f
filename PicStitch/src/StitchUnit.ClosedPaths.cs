/*
 * Analyses outline paths made of Bezier control points. funGenCPRelation finds which closed paths
 * directly enclose which. funStitchPath_GenInCurve cuts two cubic curves back at their first
 * crossing and builds a curve that bridges them. GenRelationTable records which ends of open paths
 * coincide; both ReArrangeOutlines methods and GetRelationList read those codes to join chains of
 * paths, so the table must be rebuilt whenever path indices shift. GenClosePathMain reads the
 * members connected, CP_closestate and CPsF, which must be filled and agree in size beforehand,
 * finds loops formed by connected open paths and keeps only the innermost ones.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;

namespace PicStitch
{
    public partial class StitchUnit : IDisposable
    {
        #region Function 函數們
        #region  台大方法
        /// <summary>產生橋接路徑 - 台大方法加上碰撞偵測</summary>
        /// <param name="cp">路徑點表</param>
        /// <param name="cp_closestate">路徑型態</param>
        /// <returns>各路徑直接包圍的閉合路徑編號表</returns>
        private List<List<int>> funGenCPRelation(
              List<List<List<PointF>>> cp
            , List<bool> cp_closestate)
        {
            // Returns one list per entry of cp, in cp order. For a closed path the list holds the
            // indices of the closed paths lying directly inside it; for an open path it is empty.
            // Containment is found for every pair, then thinned to direct nesting, then lists
            // whose children overlap are pruned. Any exception, including one from an empty cp,
            // makes the result null.
            try
            {
                #region 變數宣告
                int i, j, k;//迴圈變數
                // The bitmap exists only to supply the Graphics that Region.IsEmpty, IsInfinite
                // and GetBounds need. Paths drawn on it are discarded with it, so they do not
                // change the result.
                Bitmap bp = new Bitmap(2000, 2000);
                Graphics dcp = Graphics.FromImage(bp);

                // cp_path, cp_region and cp_idx are parallel and hold closed paths only: position
                // k belongs to input index cp_idx[k]. Example: with cp_closestate {false, true,
                // true}, cp_idx is {1, 2}.
                List<GraphicsPath> cp_path = new List<GraphicsPath>();
                List<Region> cp_region = new List<Region>();
                List<int> cp_idx = new List<int>();
                List<List<int>> result = new List<List<int>>();

                Region region;
                RectangleF rRect;
                int n;
                bool flag;
                int jump;
                #endregion

                #region 製造 region
                for (i = 0; i < cp.Count; i++)
                {
                    if (cp_closestate[i]) //閉合曲線的判斷
                    {
                        GraphicsPath path = new GraphicsPath();
                        Region r = new Region();

                        // Several point lists are merged by clsFunction.GenBezierPath into one
                        // Bezier point list. A single list goes straight to AddBeziers, so its
                        // point count must fit that call: one start point plus three per segment.
                        if (cp[i].Count > 1)//除了第一條以外的材質
                        {
                            List<PointF> outch = clsFunction.GenBezierPath(cp[i]);
                            path.AddBeziers(outch.ToArray());
                        }
                        else//第一條材質
                        {
                            path.AddBeziers(cp[i][0].ToArray());
                        }
                        r.Dispose();
                        r = new Region(path);

                        using (Pen pen = new Pen(Color.Black)) dcp.DrawPath(pen, path);

                        cp_path.Add(path);
                        cp_region.Add(r);
                        cp_idx.Add(i);
                    }//end for if point is a closed loop
                    // Added for every input, closed or not, so result[x] lines up with cp[x] while
                    // cp_region uses the compacted positions.
                    result.Add(new List<int>());//add empty list in result
                }//for (i = 0; i < cp.Count; i++)
                #endregion

                #region 找出完全被圍繞的路徑
                for (i = 0; i < cp_path.Count; i++)
                {
                    // Empty or infinite regions are skipped on both sides of the pair, so a
                    // degenerate closed path neither encloses nor is enclosed.
                    if (!cp_region[i].IsEmpty(dcp) && !cp_region[i].IsInfinite(dcp))
                    {
                        for (j = 0; j < cp_path.Count; j++)
                        {
                            if (i != j)
                            {
                                if (!cp_region[j].IsEmpty(dcp) && !cp_region[j].IsInfinite(dcp))
                                {
                                    // The copy made from region data keeps cp_region[j] intact for
                                    // later pairs. If j minus i is empty, j lies wholly inside i.
                                    // Example: a ring A around a dot B leaves B minus A empty, so
                                    // B is listed under A, while A minus B is not empty.
                                    region = new Region(cp_region[j].GetRegionData());
                                    region.Exclude(cp_region[i]);
                                    rRect = region.GetBounds(dcp);

                                    if (region.IsEmpty(dcp))
                                    {
                                        // At this point result[a] holds everything inside a,
                                        // grandchildren included; the next section cuts it down to
                                        // direct children.
                                        result[cp_idx[i]].Add(cp_idx[j]);
                                    }
                                    region.Dispose();
                                }
                            }
                        }//for (j = 0; j < cp_path.Count; j++)
                    }
                }//for (i = 0; i < cp_path.Count; i++)
                #endregion

                #region 碰撞偵測
                // Thins containment to direct nesting: a list with exactly jump entries claims
                // those children and removes them from every other list. Example: A contains B and
                // C, and B contains C, so A={B,C} and B={C}. With jump 1, B claims C and C leaves
                // A's list, giving A={B}, B={C}.
                flag = false;
                jump = 1;
                i = 0;
                do
                {
                    // Only lists of exactly the current size act, so smaller, inner lists claim
                    // their children before larger, outer ones.
                    if (result[i].Count == jump)
                    {
                        for (int ri = result[i].Count - 1; ri >= 0; ri--)
                        {
                            n = result[i][ri];
                            for (j = 0; j < cp.Count; j++)
                            {
                                if (i != j)
                                {
                                    if (result[j].Count > 0)
                                    {
                                        for (k = 0; k < result[j].Count; k++)
                                        {
                                            if (result[j][k] == n)
                                            {
                                                // Only the first match is removed from each list;
                                                // the break leaves the rest of that list alone.
                                                result[j].RemoveAt(k);
                                                flag = true;
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Any removal changes list sizes, so the scan restarts from index 0 with jump
                    // back at 1.
                    if (flag)
                    {
                        i = 0;
                        jump = 1;
                    }
                    else
                    {
                        i++;
                    }
                    flag = false;

                    // After a full pass without removals the size threshold rises. Once it reaches
                    // cp.Count, no list can be that long and the loop ends. With one input, jump
                    // becomes 2 after the first pass and the loop stops.
                    if (i >= cp.Count)
                    {
                        jump = jump + 1;
                        i = 0;
                        if (jump >= cp.Count)
                        {
                            break;
                        }
                    }
                } while (i < cp.Count);
                #endregion
                #region 刪除重複項目
                // Among the children left in one list, every pair is tested. Both members of any
                // overlapping pair are dropped; a child that overlaps nothing stays.
                for (i = 0; i < result.Count; i++)
                {
                    if (result[i].Count > 1)
                    {
                        List<int> delnum = new List<int>();

                        for (int ii = 0; ii < result[i].Count; ii++)
                        {
                            // result holds input indices, so IndexOf maps them back to positions
                            // in cp_path and cp_region.
                            int i_idx = cp_idx.IndexOf(result[i][ii]);
                            for (int jj = ii + 1; jj < result[i].Count; jj++)
                            {
                                int j_idx = cp_idx.IndexOf(result[i][jj]);

                                // Each region is intersected with the other path's interior,
                                // tested both ways. A non-empty result in either direction marks
                                // both ii and jj for removal, each recorded once.
                                Region OI = new Region(cp_region[i_idx].GetRegionData());
                                OI.Intersect(cp_path[j_idx]);
                                Region IO = new Region(cp_region[j_idx].GetRegionData());
                                IO.Intersect(cp_path[i_idx]);

                                if (!OI.IsEmpty(dcp) || !IO.IsEmpty(dcp))
                                {
                                    if (!delnum.Contains(ii)) delnum.Add(ii);
                                    if (!delnum.Contains(jj)) delnum.Add(jj);
                                }
                                OI.Dispose();
                                IO.Dispose();
                            }
                        }
                        if (delnum.Count > 0)
                        {
                            // Sorting and then removing from the highest index down keeps the
                            // remaining recorded indices valid as the list shrinks.
                            delnum.Sort();
                            for (j = delnum.Count - 1; j >= 0; j--)
                                result[i].RemoveAt(delnum[j]);
                        }
                    }
                }
                #endregion
                // All paths and regions created above are released before returning; the returned
                // lists hold plain indices only.
                foreach (GraphicsPath gp in cp_path) gp.Dispose();
                foreach (Region rg in cp_region) rg.Dispose();
                dcp.Dispose();
                bp.Dispose();
                return result;
            }
            catch
            {
                // Any failure yields null, so callers must test the result before indexing it.
                return null;
            }
        }
        #endregion

        #region 修改曲線
        /// <summary>取的兩貝塞爾曲線最近的交點座標</summary>
        /// <param name="preCP">前一路徑座標點</param>
        /// <param name="nexCP">接續路徑座標點</param>
        /// <param name="CP">修改後的交點座標</param>
        /// <returns>找到最近交點 - true 找不到交點 - false</returns>
        private bool funStitchPath_GenInCurve(ref PointF[] preCP, ref PointF[] nexCP, ref PointF[] CP)
        {
            // Treats preCP and nexCP as cubic curves of four control points each and walks both as
            // ten chords at parameter steps of 0.1, stopping at the first chord pair that crosses.
            // preCP is cut back to end at the start of its crossing chord, and nexCP is cut to
            // begin at the end of its crossing chord. CP receives a cubic that bridges the gap.
            // Without a crossing, false is returned and nothing is written.
            try
            {
                PointF baseA = new PointF();
                PointF baseB = new PointF();
                bool found = false;
                float count1 = 0;
                float count2 = 0;
                float Tstep1 = 0.1f;
                float Tstep2 = 0.1f;
                PointF IPoint;
                IPoint = new PointF();

                PointF point1;
                PointF point2;
                PointF p1;
                PointF p2;

                p1 = preCP[0];
                point1 = p1;
                // The real step is the += at the end of the body. The loop's own update only
                // rounds the value to one decimal, so accumulated float error does not move the
                // values off 0.1, 0.2, … 1.0.
                for (count1 = Tstep1; count1 <= 1; count1 = Convert.ToSingle(count1.ToString("0.0")))
                {
                    baseA = clsFunction.PointOfFraction(count1, preCP);
                    // Each chord of preCP is tested against every chord of nexCP, so the nexCP
                    // walk restarts from its first control point on every outer step.
                    point2 = nexCP[0];
                    p2 = point2;
                    for (count2 = Tstep2; count2 <= 1; count2 = Convert.ToSingle(count2.ToString("0.0")))
                    {
                        baseB = clsFunction.PointOfFraction(count2, nexCP);
                        // GetIntersection is asked about the chord p1→baseA of preCP against the
                        // chord p2→baseB of nexCP; the first reported crossing ends both walks.
                        if (clsFunction.GetIntersection(p1, baseA, p2, baseB, out IPoint))
                        {
                            found = true;
                            break;
                        }
                        p2 = baseB;
                        // Skipped by the break above, so on success count2 keeps the parameter at
                        // the end of nexCP's crossing chord.
                        count2 += Tstep2;
                    }

                    if (found)
                    {
                        // Moves count1 back to the parameter at the start of preCP's crossing
                        // chord. Example: a crossing on the chord from 0.3 to 0.4 leaves count1 at
                        // 0.3. A crossing on the first chord leaves 0, and the trimmed preCP
                        // collapses onto preCP[0].
                        count1 -= Tstep1;
                        break;
                    }

                    p1 = baseA;
                    count1 += Tstep1;
                }

                if (found)
                {
                    PointF[] new_CP2 = new PointF[4];

                    //修正 preCP
                    new_CP2[0].X = preCP[0].X;
                    new_CP2[0].Y = preCP[0].Y;

                    // The four new points are the de Casteljau split of preCP at t = count1,
                    // keeping the part from 0 to count1: the first control point, a linear blend,
                    // a quadratic blend and the curve point itself. Example: count1 = 0.3 makes
                    // the new end point the original curve's point at t = 0.3.
                    new_CP2[1].X = (1 - count1) * preCP[0].X + count1 * preCP[1].X;
                    new_CP2[1].Y = (1 - count1) * preCP[0].Y + count1 * preCP[1].Y;

                    new_CP2[2].X = (float)Math.Pow((1 - count1), 2) * preCP[0].X + (float)2 * (1 - count1) * count1 * preCP[1].X + count1 * count1 * preCP[2].X;
                    new_CP2[2].Y = (float)Math.Pow((1 - count1), 2) * preCP[0].Y + (float)2 * (1 - count1) * count1 * preCP[1].Y + count1 * count1 * preCP[2].Y;

                    new_CP2[3].X = (float)Math.Pow((1 - count1), 3) * preCP[0].X + (float)3 * (float)Math.Pow((1 - count1), 2) * count1 * preCP[1].X + (float)3 * (1 - count1) * count1 * count1 * preCP[2].X + count1 * count1 * count1 * preCP[3].X;
                    new_CP2[3].Y = (float)Math.Pow((1 - count1), 3) * preCP[0].Y + (float)3 * (float)Math.Pow((1 - count1), 2) * count1 * preCP[1].Y + (float)3 * (1 - count1) * count1 * count1 * preCP[2].Y + count1 * count1 * count1 * preCP[3].Y;

                    // preCP is written only after all four new points exist, because every formula
                    // above reads the original control points.
                    preCP[0] = new PointF(new_CP2[0].X, new_CP2[0].Y);
                    preCP[1] = new PointF(new_CP2[1].X, new_CP2[1].Y);
                    preCP[2] = new PointF(new_CP2[2].X, new_CP2[2].Y);
                    preCP[3] = new PointF(new_CP2[3].X, new_CP2[3].Y);

                    //修正 nexCP
                    count2 = 1 - count2;//count2改變起始狀態  empty -> full 改成 full -> empty
                    new_CP2[3].X = nexCP[3].X;
                    new_CP2[3].Y = nexCP[3].Y;

                    new_CP2[2].X = (1 - count2) * nexCP[3].X + count2 * nexCP[2].X;
                    new_CP2[2].Y = (1 - count2) * nexCP[3].Y + count2 * nexCP[2].Y;

                    new_CP2[1].X = (float)Math.Pow((1 - count2), 2) * nexCP[3].X + (float)2 * (1 - count2) * count2 * nexCP[2].X + count2 * count2 * nexCP[1].X;
                    new_CP2[1].Y = (float)Math.Pow((1 - count2), 2) * nexCP[3].Y + (float)2 * (1 - count2) * count2 * nexCP[2].Y + count2 * count2 * nexCP[1].Y;

                    new_CP2[0].X = (float)Math.Pow((1 - count2), 3) * nexCP[3].X + (float)3 * (float)Math.Pow((1 - count2), 2) * count2 * nexCP[2].X + (float)3 * (1 - count2) * count2 * count2 * nexCP[1].X + count2 * count2 * count2 * nexCP[0].X;
                    new_CP2[0].Y = (float)Math.Pow((1 - count2), 3) * nexCP[3].Y + (float)3 * (float)Math.Pow((1 - count2), 2) * count2 * nexCP[2].Y + (float)3 * (1 - count2) * count2 * count2 * nexCP[1].Y + count2 * count2 * count2 * nexCP[0].Y;

                    // As with preCP, all four points are computed before nexCP is overwritten; its
                    // end point nexCP[3] is unchanged.
                    nexCP[0] = new PointF(new_CP2[0].X, new_CP2[0].Y);
                    nexCP[1] = new PointF(new_CP2[1].X, new_CP2[1].Y);
                    nexCP[2] = new PointF(new_CP2[2].X, new_CP2[2].Y);
                    nexCP[3] = new PointF(new_CP2[3].X, new_CP2[3].Y);

                    //新增路徑
                    IPoint = clsFunction.GetIntersection(preCP[2], preCP[3], nexCP[0], nexCP[1]);
                    // The bridge runs from the trimmed preCP's end to the trimmed nexCP's start.
                    // Both inner control points sit where the four-argument GetIntersection places
                    // the end tangent preCP[2]→preCP[3] against the start tangent
                    // nexCP[0]→nexCP[1]. CP must already hold at least four slots.
                    CP[0] = new PointF(preCP[3].X, preCP[3].Y);
                    CP[1] = new PointF(IPoint.X, IPoint.Y);
                    CP[2] = new PointF(IPoint.X, IPoint.Y);
                    CP[3] = new PointF(nexCP[0].X, nexCP[0].Y);

                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                // Exceptions give false. If CP is too short, preCP and nexCP have already been
                // rewritten by then.
                return false;
            }
        }

        #endregion

        #region ControlPoint 重新排列與消除重複路徑
        /// <summary>依據relation中的方向重新排列</summary>
        /// <param name="connect">交點紀錄表</param>
        /// <param name="CPs">路徑陣列</param>
        /// <returns>重新排列過後的路徑陣列</returns>
        private List<List<ControlPoint>> ReArrangeOutlines_Old(int[,] connect, List<List<ControlPoint>> CPs)
        {
            List<List<ControlPoint>> newCPs = new List<List<ControlPoint>>();
            newCPs.AddRange(CPs);

            List<List<ControlPoint>> cps = new List<List<ControlPoint>>();
            List<ControlPoint> linkcps = new List<ControlPoint>();

            // Repeatedly merges one path with its unique neighbours, rebuilds the relation table
            // and starts over, until a full scan merges nothing. CPs is edited in place, and the
            // same list object is returned, also after an exception.
            try
            {
                bool reload;
                do
                {
                    reload = false;
                    List<int> delidx = new List<int>();
                    for (int i = 0; i < CPs.Count; i++)
                    {
                        List<int> sp = new List<int>();//儲存開始聯集
                        List<int> ep = new List<int>();//儲存終點聯集
                        List<int> lp = new List<int>();//儲存閉合聯集

                        int rel;
                        for (int j = 0; j < CPs.Count; j++)
                        {
                            // Codes follow GenRelationTable: 1 and 2 join i's start point, 3 and 4
                            // join its end point, and 5 and 6 mean the two paths share both end
                            // points.
                            rel = connect[i, j];
                            if (rel == 1 || rel == 2)//儲存開始聯集
                                sp.Add(j);
                            if (rel == 3 || rel == 4)//儲存終點聯集
                                ep.Add(j);
                            if (rel == 5 || rel == 6)//儲存閉合聯集
                                lp.Add(j);
                        }

                        #region 閉合路徑
                        // Case one: no closing partner, and exactly one neighbour at i's start or
                        // at i's end. That neighbour is spliced on at the matching side.
                        if (lp.Count == 0 && (sp.Count == 1 || ep.Count == 1))//自己為閉合迴圈，但是另一條路徑連接此路徑
                        {
                            cps = new List<List<ControlPoint>>();
                            if (!delidx.Contains(i))
                            {
                                cps.Add(CPs[i]);
                            }

                            if (sp.Count == 1 && !delidx.Contains(sp[0]))//找到開始聯集
                            {
                                delidx.Add(sp[0]);
                                linkcps = new List<ControlPoint>(CPs[sp[0]]);
                                // Code 1 means both paths start at the shared point, so the copy
                                // is reversed to end there before it is placed in front of i.
                                if (connect[i, sp[0]] == 1)//sp - 頭對頭連結
                                    linkcps.Reverse();
                                cps.Insert(0, linkcps);
                            }
                            if (ep.Count == 1 && !delidx.Contains(ep[0]))//找到終點聯集
                            {
                                delidx.Add(ep[0]);
                                linkcps = new List<ControlPoint>(CPs[ep[0]]);
                                // Code 4 means both paths end at the shared point, so the copy is
                                // reversed to start there before it is appended after i.
                                if (connect[i, ep[0]] == 4)//ep - 尾對尾連結
                                    linkcps.Reverse();
                                cps.Add(linkcps);
                            }

                            if (cps.Count > 0)
                            {
                                // funLinkPointList joins the pieces in list order into the new
                                // CPs[i]. Absorbed paths are removed from the highest index down,
                                // and the table is rebuilt because later indices have shifted.
                                CPs[i] = clsFunction.funLinkPointList(cps);
                                delidx.Sort();
                                for (int j = delidx.Count - 1; j >= 0; j--)
                                    CPs.RemoveAt(delidx[j]);
                                connect = GenRelationTable(clsFunction.ConvertToPointFList(CPs));

                                reload = true;//重新核對連結
                                // Leaving the for loop after one merge stops it from using
                                // positions that the removal has shifted; the do loop restarts the
                                // scan.
                                break;
                            }
                        }
                        #endregion
                        #region 沒有閉合路徑，但是兩條路徑互相閉合
                        else if (sp.Count == 0 && ep.Count == 0 && lp.Count == 1)//兩條路徑形成閉合路徑
                        {
                            // Case two: no open neighbour, but exactly one partner sharing both
                            // end points. The pair forms a loop and is merged into one path.
                            cps = new List<List<ControlPoint>>();
                            if (!delidx.Contains(i) || !delidx.Contains(lp[0]))
                            {
                                if (!delidx.Contains(lp[0]))
                                    delidx.Add(lp[0]);
                                cps.Add(CPs[i]);
                                linkcps = new List<ControlPoint>(CPs[lp[0]]);
                                // Code 5 means both paths run the same way between the shared
                                // points, so the partner is reversed to run back and close the
                                // loop; with code 6 it already runs back.
                                if (connect[i, lp[0]] == 5)//lp - 頭對頭閉合
                                    linkcps.Reverse();
                                cps.Add(linkcps);

                                CPs[i] = clsFunction.funLinkPointList(cps);
                                delidx.Sort();
                                for (int j = delidx.Count - 1; j >= 0; j--)
                                    CPs.RemoveAt(delidx[j]);
                                connect = GenRelationTable(clsFunction.ConvertToPointFList(CPs));
                                reload = true;//重新核對連結
                                break;
                            }
                        }
                        #endregion
                    }//end for (int i = 0; i < CPs.Count; i++)
                } while (reload);
                // Reached once a full scan makes no merge.
                return CPs;
            }
            catch
            {
                return CPs;
            }
        }

        /// <summary>依據relation中的方向重新排列</summary>
        /// <param name="connect">交點紀錄表</param>
        /// <param name="CPs">路徑陣列</param>
        /// <returns>重新排列過後的路徑陣列</returns>
        private List<List<ControlPoint>> ReArrangeOutlines(int[,] connect, List<List<ControlPoint>> CPs)
        {
            // Builds chains of open paths that meet end to end without branching and joins each
            // chain into one path. A chain starts at a path with exactly one neighbour on some
            // side and follows unique neighbours until a branch, a dead end or the start path. The
            // result is the joined paths followed by copies of every path no chain used. If fewer
            // than two paths were used, or on an exception, CPs itself is returned; entries may
            // have been reversed in place either way.
            try
            {
                List<List<ControlPoint>> cps = new List<List<ControlPoint>>();
                List<int> inUsed = new List<int>();
                List<int> singles = new List<int>();
                // count numbers the passes; at most five are made.
                int count = 0;
                do
                {
                    #region find candidate

                    for (int i = 0; i < CPs.Count; i++)
                    {
                        if (inUsed.Contains(i)) continue;

                        // The start-side list s and the end-side list e both include partners that
                        // share both end points (codes 5 and 6).
                        List<int> s = GetRelationList(connect, i, 0);
                        List<int> e = GetRelationList(connect, i, 1);

                        if (count == 0)
                        {
                            // In the first pass, a path with one neighbour at each end is a chain
                            // middle. It is set aside in singles so that a chain reaches it from
                            // an end instead of starting there.
                            if (s.Count == 1 && e.Count == 1)//此路徑左右兩側都有相連的路徑，則視為單一路徑進入官方粗線化
                            {
                                singles.Add(i);
                                continue;
                            }
                        }

                        int relation = 0;
                        int curcps_idx = -1;
                        int nextcps_idx = -1;
                        // A path with exactly one neighbour on either side can start a chain; a
                        // path with none or several on both sides does not start one here.
                        if (s.Count == 1 || e.Count == 1)
                        {
                            List<List<ControlPoint>> thispaths = new List<List<ControlPoint>>();

                            inUsed.Add(i);
                            thispaths.Add(CPs[i]);
                            if (s.Count == 1)
                            {
                                // The start path is reversed so its joined side becomes its end.
                                // connect still describes its original direction, so the walk
                                // reads codes from the table, not from the reversed points.
                                CPs[i].Reverse();
                                curcps_idx = s[0];
                            }
                            else
                            {
                                curcps_idx = e[0];
                            }


                            relation = connect[i, curcps_idx];
                            while (curcps_idx >= 0 && curcps_idx <= CPs.Count - 1)
                            {
                                List<int> ref_relation = new List<int>();
                                // Codes 1 and 3 name the neighbour's start point as the shared
                                // point, and 2 and 4 name its end point; the neighbour's list on
                                // that side is read. For codes 5 and 6 the list stays empty and
                                // the walk goes on.
                                if (relation == 1 || relation == 3)
                                    ref_relation = GetRelationList(connect, curcps_idx, 0);
                                else if (relation == 2 || relation == 4)
                                    ref_relation = GetRelationList(connect, curcps_idx, 1);

                                // More than one path at the shared point is a branch, so the walk
                                // stops without taking the neighbour.
                                if (ref_relation.Count > 1)
                                {
                                    break;//串接路徑中的末端為分支路徑中止
                                }
                                else
                                {
                                    inUsed.Add(curcps_idx);
                                    thispaths.Add(CPs[curcps_idx]);
                                    if (singles.Contains(curcps_idx)) singles.Remove(curcps_idx);

                                    // The walk leaves the current path by its other side: entered
                                    // at its start (codes 1, 3, 5) it continues from its end,
                                    // otherwise from its start.
                                    if (relation == 1 || relation == 3 || relation == 5)
                                        nextcps_idx = 1;
                                    else
                                        nextcps_idx = 0;

                                    List<int> rr = GetRelationList(connect, curcps_idx, nextcps_idx);
                                    // The walk continues only to a single next path that is not
                                    // the chain's start path; otherwise the chain ends here.
                                    if (rr.Count == 1 && !rr.Contains(i))
                                    {
                                        relation = connect[curcps_idx, rr[0]];
                                        curcps_idx = rr[0];
                                    }
                                    else
                                    {
                                        break;//路徑末端中止
                                    }
                                }
                            }

                            // Each following piece is turned so its start is the nearer of its two
                            // ends to the previous piece's end. Example: if the previous piece
                            // ends at (10,0) and the next runs from (20,0) to (10,1), s2e is
                            // smaller and the next piece is reversed.
                            if (thispaths.Count > 1)
                            {
                                List<ControlPoint> cp;
                                cp = thispaths[0];
                                ControlPoint sCP = cp[0];
                                ControlPoint eCP = cp[cp.Count - 1];

                                for (int j = 1; j < thispaths.Count; j++)
                                {
                                    cp = thispaths[j];
                                    ControlPoint next_sCP = cp[0];
                                    ControlPoint next_eCP = cp[cp.Count - 1];
                                    double s2s = clsFunction.GetTwoPointDistance(eCP, next_sCP);
                                    double s2e = clsFunction.GetTwoPointDistance(eCP, next_eCP);
                                    if (s2e < s2s)
                                        thispaths[j].Reverse();

                                    sCP = thispaths[j][0];
                                    eCP = thispaths[j][thispaths[j].Count - 1];
                                }

                                cp = clsFunction.funLinkPointList(thispaths);

                                cps.Add(cp);
                            }
                            else if (thispaths.Count == 1)//尾端迴圈與別人相連
                            {
                                // A chain that could not take even one neighbour is undone, so its
                                // start path can be picked up later or emitted unchanged.
                                inUsed.RemoveAt(inUsed.Count - 1);//拿掉最後加入的路徑
                            }
                        }
                    }

                    // If middles were set aside, another pass runs in which they may start chains
                    // too.
                    if (singles.Count > 0)
                    {
                        count++;
                    }
                    else
                    {
                        break;//對照完畢離開迴圈
                    }
                    #endregion
                } while (count < 5);//to prevent dead loop
                // Unused paths are copied after the joined chains, so the returned list is a new
                // one.
                if (inUsed.Count > 1)
                {
                    for (int i = 0; i < CPs.Count; i++)
                    {
                        if (!inUsed.Contains(i))
                            cps.Add(new List<ControlPoint>(CPs[i]));
                    }
                    return cps;
                }
                else
                    return CPs;
            }
            catch
            {
                return CPs;
            }
        }

        /// <summary>取得關聯的list(依照type設定)</summary>
        /// <param name="connect">關聯矩陣</param>
        /// <param name="cps_idx">路徑編號</param>
        /// <param name="knottype">開始或結束</param>
        private List<int> GetRelationList(int[,] connect, int cps_idx, int knottype)
        {
            // Collects the column indices of row cps_idx. knottype 0 keeps codes 1 and 2 (start
            // side), knottype 1 keeps codes 3 and 4 (end side), and both keep 5 and 6. knottype -1
            // returns every index, whatever its code. The scan runs over the class member CPs
            // count, so connect must be at least that wide.
            List<int> getlist = new List<int>();

            for (int i = 0; i < CPs.Count; i++)
            {
                int r = connect[cps_idx, i];
                if (r == 5 || r == 6) getlist.Add(i);
                else if (knottype == 0 && (r == 1 || r == 2)) getlist.Add(i);
                else if (knottype == 1 && (r == 3 || r == 4)) getlist.Add(i);
                else if (knottype == -1) getlist.Add(i);
            }
            return getlist;
        }

        /// <summary>生成關聯表</summary>
        /// <param name="CPsF">路徑陣列</param>
        /// <returns>關聯表的二維矩陣</returns>
        private int[,] GenRelationTable(List<List<PointF>> CPsF)
        {
            // Fills a square table where connect[i, j] says which end of path i meets which end of
            // path j. Codes: 1 start-start, 2 i's start at j's end, 3 i's end at j's start, 4
            // end-end, 5 both starts and both ends, 6 both ends crosswise, 0 nothing shared.
            // Points must match exactly, so a gap of any size gives 0. Returns null on an
            // exception, for example from an empty path.
            try
            {
                int count = CPsF.Count;
                int[,] connect = new int[count, count];

                PointF s, e, ss, ee;
                for (int i = 0; i < count; i++)
                {
                    // Closed loops get no relations: their rows and columns stay 0, as does the
                    // diagonal.
                    if (!clsFunction.IsClosedLoop(CPsF[i]))//舍棄閉合混合串
                    {
                        // Each unordered pair is computed once and written to both cells, with the
                        // code seen from each side.
                        for (int j = i + 1; j < count; j++)
                        {
                            if (i != j)
                            {
                                if (!clsFunction.IsClosedLoop(CPsF[j]))//舍棄閉合混合串
                                {
                                    s = CPsF[i][0];
                                    e = CPsF[i][CPsF[i].Count - 1];

                                    ss = CPsF[j][0];
                                    ee = CPsF[j][CPsF[j].Count - 1];

                                    int rs = 0, rj = 0;
                                    // Later tests overwrite earlier ones, and the two double tests
                                    // come last, so a pair sharing both end points ends as 5 or 6.
                                    if ((s.X == ss.X) && (s.Y == ss.Y))
                                    {
                                        rs = 1;//s與ss有連接
                                        rj = 1;//s與ss有連接
                                    }
                                    if ((s.X == ee.X) && (s.Y == ee.Y))
                                    {
                                        rs = 2;//s與ee有連接
                                        rj = 3;//ee與s有連接
                                    }
                                    if ((e.X == ss.X) && (e.Y == ss.Y))
                                    {
                                        rs = 3;//e與ss有連接
                                        rj = 2;//ss與e有連接
                                    }
                                    if ((e.X == ee.X) && (e.Y == ee.Y))
                                    {
                                        rs = 4;//e與ee有連接
                                        rj = 4;//e與ee有連接
                                    }

                                    if ((s.X == ss.X) && (s.Y == ss.Y) && (e.X == ee.X) && (e.Y == ee.Y))
                                    {
                                        rs = 5;//s與ss有連接 and  e與ee有連接
                                        rj = 5;//e與ee有連接 and s與ss有連接
                                    }
                                    if ((s.X == ee.X) && (s.Y == ee.Y) && (e.X == ss.X) && (e.Y == ss.Y))
                                    {
                                        rs = 6;//s與ee有連接 and e與ss有連接
                                        rj = 6;//ee與s有連接 and ss與e有連接
                                    }

                                    // Example: path i from (0,0) to (5,5) and path j from (5,5) to
                                    // (9,0) share i's end and j's start, so connect[i, j] = 3 and
                                    // connect[j, i] = 2.
                                    connect[i, j] = rs;
                                    connect[j, i] = rj;
                                }
                            }
                        }//for (int j = i + 1; j < count; j++)
                    }
                }
                return connect;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>為閉合曲線的結果串連所有封閉的路徑 - 非遞迴版本</summary>
        /// <returns>有串接的路徑二維陣列</returns>
        private List<List<int>> GenClosePathMain()
        {
            // Finds closed loops made of open paths joined at their end points and returns each
            // loop as a list of path indices. It first prunes dangling paths from a copy of the
            // relation table. It then asks GenClosePath for a loop in each of two directions from
            // every path. Finally it drops any loop whose region wholly contains another loop's
            // region. On an exception, the loops found so far are returned.
            List<List<int>> closeCPs = new List<List<int>>();
            try
            {
                int i, j;//迴圈控制變數

                // Pruning works on a clone, so the member table connected stays whole; the
                // loop-outline step below reads connected.
                int[,] temp_Relation = (int[,])connected.Clone();
                bool hasconvert;
                do
                {
                    hasconvert = false;
                    // A path with only one connected side cannot lie on a loop. Clearing its row
                    // and column can leave a neighbour with one side, so passes repeat until
                    // nothing changes. Example: in a two-piece tail hanging off a loop, the free
                    // outer piece is cleared first and the inner piece in the same or a later
                    // pass.
                    for (i = 0; i < CP_closestate.Count; i++)//計算所有單條路徑的成連接型態(重要的修剪機制)
                    {
                        if (!CP_closestate[i])//判斷是否為單條路徑
                        {
                            //方向判斷 - isExe:頭 isEnt:尾
                            bool isExe = false;
                            bool isEnt = false;
                            for (j = 0; j < CP_closestate.Count; j++)
                            {
                                if (i != j)
                                {
                                    if (!CP_closestate[j])
                                    {
                                        // Only relations to other open paths count; codes 5 and 6
                                        // mark both sides at once.
                                        if (temp_Relation[i, j] == 1 || temp_Relation[i, j] == 2) isExe = true;
                                        if (temp_Relation[i, j] == 3 || temp_Relation[i, j] == 4) isEnt = true;
                                        if (temp_Relation[i, j] == 5 || temp_Relation[i, j] == 6) { isExe = true; isEnt = true; }
                                    }
                                    if (isEnt && isExe) break;//減少無謂檢索
                                }
                            }

                            #region 重構Relation - 如果有單條路徑只有一端相接，則去除相關聯方向
                            // Paths with neither side connected are left as they are; their
                            // relations to open paths are already 0.
                            if ((isExe && !isEnt) || (!isExe && isEnt))
                            {
                                for (j = 0; j < CP_closestate.Count; j++)
                                {
                                    temp_Relation[i, j] = 0;
                                    temp_Relation[j, i] = 0;
                                }
                                hasconvert = true;
                            }
                            #endregion
                        }
                    }
                } while (hasconvert);


                #region 查詢組閉合迴圈
                List<PointF> StartingNode;
                List<PointF> EndingNode;
                List<PointF> OS_Vector_PF;
                List<PointF> IE_Vector_PF;
                List<int> node_type;
                GraphicsPath gpath;
                StartingNode = new List<PointF>();//起始頂點 s
                EndingNode = new List<PointF>();//結束頂點 e
                OS_Vector_PF = new List<PointF>();//開始控制頂點 s the vector from s
                IE_Vector_PF = new List<PointF>();//結束控制頂點 e the vector to e
                node_type = new List<int>();//點的形態
                gpath = new GraphicsPath();//在GenBezierPath用到

                #region 產生串接路徑元素(節點與方向向量)
                //classify curves and fill data
                for (i = 0; i < CPsF.Count; ++i)
                {
                    // Each path is flattened to line points to get its end points and end
                    // directions; at least two flattened points are needed.
                    gpath.Reset();
                    gpath.AddBeziers(CPsF[i].ToArray());
                    gpath.Flatten();
                    PointF[] smooth_array = gpath.PathPoints;
                    int max_num = smooth_array.Length - 1;
                    PointF SN = new PointF(smooth_array[0].X, smooth_array[0].Y);
                    PointF OSV = new PointF(smooth_array[1].X, smooth_array[1].Y);
                    // The start vector points from the start to the last point of the opening run
                    // whose X and Y both lie within 2 of the start, or to the second point if that
                    // is already farther. Example: points (0,0), (1,0.5), (1.5,1), (3,2) give the
                    // vector (1.5,1).
                    for (int si = 1; si < smooth_array.Length; si++)
                    {
                        if (Math.Abs(smooth_array[0].X - smooth_array[si].X) < 2.0f &&
                            Math.Abs(smooth_array[0].Y - smooth_array[si].Y) < 2.0f)
                            OSV = new PointF(smooth_array[si].X, smooth_array[si].Y);
                        else
                        {
                            break;
                        }
                    }

                    // The end vector is built the same way, backwards from the last point, and
                    // points from the end point into the curve.
                    PointF IEV = new PointF(smooth_array[max_num - 1].X, smooth_array[max_num - 1].Y);
                    for (int si = smooth_array.Length - 1 - 1; si >= 0; si--)
                    {
                        if (Math.Abs(smooth_array[max_num].X - smooth_array[si].X) < 2.0f &&
                            Math.Abs(smooth_array[max_num].Y - smooth_array[si].Y) < 2.0f)
                            IEV = new PointF(smooth_array[si].X, smooth_array[si].Y);
                        else
                        {
                            break;
                        }
                    }
                    PointF EN = new PointF(smooth_array[max_num].X, smooth_array[max_num].Y);

                    StartingNode.Add(new PointF(SN.X, SN.Y));
                    EndingNode.Add(new PointF(EN.X, EN.Y));
                    OS_Vector_PF.Add(new PointF(OSV.X - SN.X, OSV.Y - SN.Y));
                    IE_Vector_PF.Add(new PointF(IEV.X - EN.X, IEV.Y - EN.Y));
                    // Every path starts with node_type 2; only entries above 0 are treated as able
                    // to chain.
                    node_type.Add(2);
                }
                #endregion


                //n_main loop
                int n_main = -1;
                do
                {
                    ++n_main;
                    #region 遍歷所有路徑，只要該路徑與其他路徑有連接則以該節點進入
                    bool IsEnterMainLoop = false;//只要其中一個maxn符合條件，就直接進入查詢
                    // A path starts a search only if some other chainable path still has a
                    // relation to it in the pruned table.
                    if (node_type[n_main] > 0)//檢查所做的點是否具有串接能力
                    {
                        for (i = 0; i < node_type.Count - 1; i++)//<-----------------[# 尋找是否有串接路徑]
                        {
                            if (i != n_main && node_type[i] > 0 && temp_Relation[n_main, i] > 0)
                            {
                                IsEnterMainLoop = true;
                                break;
                            }
                        }
                    }
                    if (IsEnterMainLoop)
                    {
                        #region 尋找條件符合的路徑
                        //try Clockwise
                        Stack<int> closedpath = new Stack<int>();
                        // GenClosePath receives the pruned table, the node data, and the path's
                        // first and last control points. On success, the stack holds the loop's
                        // path indices.
                        if (GenClosePath(1, n_main, temp_Relation, StartingNode, EndingNode, OS_Vector_PF, IE_Vector_PF, node_type, ref closedpath, CPsF[n_main][0], CPsF[n_main][CPsF[n_main].Count - 1]))
                        {
                            // InClosedPathArray compares the stack's ToArray order, which is its
                            // pop order, so it matches the order in which the popped list is
                            // stored.
                            if (!InClosedPathArray(closedpath.ToArray(), closeCPs))
                            {
                                List<int> tmplist = new List<int>();
                                bool isComplete = false;
                                // Popping until Stack.Pop throws on the empty stack moves every
                                // index into tmplist, top first.
                                while (!isComplete)
                                {
                                    try
                                    {
                                        int tmp = closedpath.Pop();
                                        tmplist.Add(tmp);
                                    }
                                    catch
                                    {
                                        isComplete = true;
                                    }
                                }
                                closeCPs.Add(tmplist);
                            }
                        }

                        //try AntiClockwise
                        closedpath = new Stack<int>();
                        // Same steps with -1, starting from a fresh stack.
                        if (GenClosePath(-1, n_main, temp_Relation, StartingNode, EndingNode, OS_Vector_PF, IE_Vector_PF, node_type, ref closedpath, CPsF[n_main][0], CPsF[n_main][CPsF[n_main].Count - 1]))
                        {
                            if (!InClosedPathArray(closedpath.ToArray(), closeCPs))
                            {
                                List<int> tmplist = new List<int>();
                                bool isComplete = false;
                                while (!isComplete)
                                {
                                    try
                                    {
                                        int tmp = closedpath.Pop();
                                        tmplist.Add(tmp);
                                    }
                                    catch
                                    {
                                        isComplete = true;
                                    }
                                }
                                closeCPs.Add(tmplist);
                            }
                        }
                        #endregion
                    }//if (isEnter)
                    #endregion//n_main loop - end
                } while (n_main < node_type.Count - 1);

                #region 清除包含的閉合路徑
                // The bitmap only supplies a Graphics for the region tests.
                Bitmap tmpBitmap = new Bitmap(2000, 2000);
                Graphics dc = Graphics.FromImage(tmpBitmap);
                gpath.Reset();

                List<Region> closeRegion = new List<Region>();
                for (i = 0; i < closeCPs.Count; i++)
                {
                    gpath.Reset();
                    Region tmpr = new Region();
                    for (j = 0; j < closeCPs[i].Count; j++)
                    {
                        #region 連接反向迴圈路徑
                        // Each loop is rebuilt as one figure by adding its member curves head to
                        // tail, using the unpruned table connected. The first member is reversed
                        // when its start meets the second member (codes 1 and 2), so that it ends
                        // at that junction. A loop with fewer than two members throws here, and
                        // the loops found so far are returned.
                        if (j == 0)
                        {
                            if (connected[closeCPs[i][j], closeCPs[i][j + 1]] == 1 || connected[closeCPs[i][j], closeCPs[i][j + 1]] == 2)
                            {
                                List<PointF> lpf = new List<PointF>(CPsF[closeCPs[i][j]]);
                                lpf.Reverse();
                                gpath.AddBeziers(lpf.ToArray());
                            }
                            else
                                gpath.AddBeziers(CPsF[closeCPs[i][j]].ToArray());
                        }
                        else
                        {
                            // A later member keeps its direction when the code from the previous
                            // member names its start point as shared (1, 3, 5), and is reversed
                            // otherwise.
                            if (connected[closeCPs[i][j - 1], closeCPs[i][j]] == 1 || connected[closeCPs[i][j - 1], closeCPs[i][j]] == 3 ||
                                connected[closeCPs[i][j - 1], closeCPs[i][j]] == 5)
                            {
                                gpath.AddBeziers(CPsF[closeCPs[i][j]].ToArray());
                            }
                            else
                            {
                                List<PointF> lpf = new List<PointF>(CPsF[closeCPs[i][j]]);
                                lpf.Reverse();
                                gpath.AddBeziers(lpf.ToArray());
                            }
                        }
                        #endregion
                    }
                    // CloseFigure joins the last point to the first, so the region is the loop's
                    // interior.
                    gpath.CloseFigure();
                    tmpr.Dispose();
                    tmpr = new Region(gpath);
                    using (Pen pen = new Pen(Color.Black)) dc.DrawPath(pen, gpath);
                    closeRegion.Add(tmpr);
                }

                List<int> delidx = new List<int>();
                for (i = 0; i < closeRegion.Count; i++)
                {
                    if (!closeRegion[i].IsEmpty(dc) && !closeRegion[i].IsInfinite(dc))
                    {
                        for (j = 0; j < closeRegion.Count; j++)
                        {
                            if (i != j)
                            {
                                if (!closeRegion[j].IsEmpty(dc) && !closeRegion[j].IsInfinite(dc))
                                {
                                    // The containment test runs only when
                                    // clsFunction.funCompareList does not return -1 for the pair.
                                    if (clsFunction.funCompareList(closeCPs[i], closeCPs[j]) != -1)//自己不比自己大
                                    {
                                        Region region = new Region(closeRegion[j].GetRegionData());
                                        region.Exclude(closeRegion[i]);
                                        RectangleF rRect = region.GetBounds(dc);

                                        // If loop j minus loop i is empty, j lies inside i. The
                                        // enclosing loop i is dropped, so inner loops are the ones
                                        // kept.
                                        if (region.IsEmpty(dc))
                                        {
                                            region.Dispose();
                                            delidx.Add(i);
                                            break;
                                        }
                                        region.Dispose();
                                    }//if(funCompareList(closeCPs[i], closeCPs[j])!=-1)
                                }
                            }
                        }//for (j = 0; j < closeRegion.Count; j++)
                    }
                }
                // delidx receives each i at most once and in rising order, so removing from the
                // end keeps the other indices valid.
                for (i = delidx.Count - 1; i >= 0; i--)
                    closeCPs.RemoveAt(delidx[i]);
                foreach (Region cr in closeRegion) cr.Dispose();
                dc.Dispose();
                tmpBitmap.Dispose();
                gpath.Dispose();
                #endregion
                #endregion

                return closeCPs;
            }
            catch
            {
                return closeCPs;
            }
        }

        /// <summary>判斷路徑是否已存在</summary>
        /// <param name="icp">真陣列</param>
        /// <param name="closed_path">要比較的陣列</param>
        /// <returns>是 - true 否 - false</returns>
        private bool InClosedPathArray(int[] icp, List<List<int>> closed_path)
        {
            // Returns true when some stored loop compares equal to icp in the given order, meaning
            // funCompareList returns 0. Returns false when none does or on an exception.
            try
            {
                List<int> ic = new List<int>();
                for (int j = 0; j < icp.Length; j++)
                    ic.Add(icp[j]);

                for (int i = 0; i < closed_path.Count; i++)//closed_path內判斷是否有相同的循序
                {
                    List<int> cp = closed_path[i];
                    if (clsFunction.funCompareList(ic, cp) == 0)
                        return true;
                }
                return false;
            }
            catch
            {
                return false;
            }
        }
        #endregion

        #endregion

    }//end public class StitchUnit : IDisposable
}//end namespace PicStitch
