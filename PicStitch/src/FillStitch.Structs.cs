using System;
using System.Collections.Generic;
using System.Drawing;

namespace PicStitch
{
    // Block-Stitch algorithm
    /// <summary>
    /// The class of Fill-Stitch in PicStitching
    /// </summary>
    public partial class FillStitch : BlockStitch
    {
        ///// <summary>
        ///// Reverse the order of the lines, keeping each line's direction - modified 2019/04/29
        ///// </summary>
        ///// <param name="lines">Stitching line array</param>
        ///// <returns name="T">Reversed line array</returns>
        private List<PointF> ReverseLines(List<PointF> lines)
        {
            // Lines are stored flat as endpoint pairs (start at even index, end at the next odd
            // index). Pairs are moved as units, so each line keeps its direction and only the
            // order of lines changes, e.g. [a0,a1,b0,b1] becomes [b0,b1,a0,a1].
            List<PointF> T = new List<PointF>();
            try
            {
                // Stepping from 1 by 2 reads only complete pairs, so with an odd count the last
                // lone point is dropped from the result; an empty or one-point list gives an empty
                // list.
                for (int i = 1; i < lines.Count; i += 2)
                {
                    // Inserting the end point at 0 first and then the start point at 0 leaves the
                    // pair in its original start-end order at the front of the result.
                    T.Insert(0, lines[i]);
                    T.Insert(0, lines[i - 1]);
                }
                return T;
            }
            catch
            {
                // If anything throws, the input list itself is returned unchanged rather than a
                // new list, so the caller may then share that list with the source.
                return lines;
            }
        }
        /// <summary>
        /// Invert direction - modified 2019/04/29
        /// </summary>
        /// <param name="lines">Stitching line array</param>
        /// <returns name="T">Traversed stitching line array</returns>
        private List<PointF> InvertLines(List<PointF> lines)
        {
            // Each endpoint pair is swapped in place while the line order is kept, so every line
            // runs the other way, e.g. [a0,a1,b0,b1] becomes [a1,a0,b1,b0].
            List<PointF> T = new List<PointF>();
            try
            {
                // As in ReverseLines, a trailing unpaired point is dropped and an empty list gives
                // an empty list.
                for (int i = 1; i < lines.Count; i += 2)
                {
                    T.Add(lines[i]);
                    T.Add(lines[i - 1]);
                }
                return T;
            }
            catch
            {
                // On any exception the input list itself is returned, not a copy.
                return lines;
            }
        }


        /// <summary>
        /// The structure named TAN_line Is the cut-point lines of the Stitching-Block
        /// with the value of TAN(LeftAngle)==TAN(RightAngle).
        /// Access this structure's filed by structureName.fieldName, etc., TAN_line.cut_knots.
        /// </summary>
        public struct TAN_line : IDisposable
        {
            /// <summary>
            /// 交点
            /// </summary>
            public List<PointF> cut_knots;
            /// <summary>
            /// An integer array of number of control polygon.
            /// </summary>
            internal List<int> CPs_Idx;
            /// <summary>
            /// An integer array of number of control point.
            /// </summary>
            internal List<int> CP_Idx;
            /// <summary>
            /// 図形上の交点
            /// </summary>
            internal List<float> CP_t;
            /// <summary>
            /// TAN-line or TAN-Point
            /// </summary>
            public List<bool> IsTANPoint;
            /// <summary>
            /// calling illegal count each TAN_line
            /// </summary>
            internal List<int> illegal_count;
            /// <summary>
            /// passed count each TAN_line
            /// </summary>
            internal List<int> PassCount;

            /// <summary>
            /// This function initializes a structure type of TAN_line.
            /// </summary>
            /// <param name="blnInit">Whether this Block has any cut-point line.</param>
            internal TAN_line(bool blnInit)
            {
                // All seven lists are filled index by index in parallel, one entry per cut point;
                // the flag only selects this overload and its value is not used.
                cut_knots = new List<PointF>();
                CPs_Idx = new List<int>();
                CP_Idx = new List<int>();
                CP_t = new List<float>();
                IsTANPoint = new List<bool>();
                illegal_count = new List<int>();
                PassCount = new List<int>();
            }
            /// <summary>
            /// This function initializes a structure type of TAN_line with a given structure.
            /// </summary>
            /// <param name="TAN_L">A structure type of TAN_line.</param>
            internal TAN_line(TAN_line TAN_L)
            {
                // Copies each list so the new value shares no list with the source; the PointF,
                // int, float and bool elements are value types, so the copy is fully independent.
                cut_knots = new List<PointF>(TAN_L.cut_knots);
                CPs_Idx = new List<int>(TAN_L.CPs_Idx);
                CP_Idx = new List<int>(TAN_L.CP_Idx);
                CP_t = new List<float>(TAN_L.CP_t);
                IsTANPoint = new List<bool>(TAN_L.IsTANPoint);
                illegal_count = new List<int>(TAN_L.illegal_count);
                PassCount = new List<int>(TAN_L.PassCount);
            }
            /// <summary>
            /// This function dispose self structure of TAN_line.
            /// </summary>
            public void Dispose()
            {
                // Clear empties the lists but keeps them allocated, so the struct stays usable
                // after Dispose. Since this is a struct, a copy made by assignment still shares
                // these same lists and is emptied too.
                cut_knots.Clear();
                CPs_Idx.Clear();
                CP_Idx.Clear();
                CP_t.Clear();
                IsTANPoint.Clear();
                illegal_count.Clear();
                PassCount.Clear();
            }
        }
        /// <summary>
        /// The structure named TAN_point Is the cut-point with the value of TAN(LeftAngle)==TAN(RightAngle).
        /// Access this structure's filed by structureName.fieldName, etc., TAN_point.P.
        /// </summary>
        public struct TAN_point : IDisposable
        {
            /// <summary>
            /// Single cut-point.
            /// </summary>
            public PointF P;
            /// <summary>
            /// An integer of number of control polygon.
            /// </summary>
            internal int CPs_Idx;
            /// <summary>
            /// An integer of number of control point.
            /// </summary>
            internal int CP_Idx;
            /// <summary>
            /// 図形上の交点
            /// </summary>
            internal float CP_t;
            /// <summary>
            /// Structure of TAN_line (IsTANPoint = FALSE).
            /// </summary>
            public TAN_line TAN_line;
            /// <summary>
            /// This function initializes a structure type of TAN_point.
            /// </summary>
            /// <param name="a">In constant of "0".</param>
            internal TAN_point(int a)
            {
                // -1 marks the polygon index, control point index and parameter as not yet set;
                // the argument is only there to allow a constructor on a struct and is not used.
                P = new PointF();
                CPs_Idx = -1;
                CP_Idx = -1;
                CP_t = -1;
                TAN_line = new TAN_line(true);
            }
            /// <summary>
            /// This function dispose self structure of TAN_point.
            /// </summary>
            public void Dispose()
            {
                // Resets the fields to the same unset values the constructor gives them.
                P = new PointF();
                CPs_Idx = -1;
                CP_Idx = -1;
                CP_t = -1;
                // Clears the nested TAN_line only when it has cut knots. Its other lists are left
                // as they are.
                if (TAN_line.cut_knots.Count > 0) TAN_line.Dispose();
            }

        }
        /// <summary>
        /// The four lists run in parallel, one entry per relative peak.
        /// </summary>
        internal struct relpeakline : IDisposable
        {
            /// <summary>
            /// An integer array of number of control polygon.
            /// </summary>
            internal List<int> CPs_Idx;
            /// <summary>
            /// An integer array of number of Relative Peak.
            /// </summary>
            internal List<int> p_Idx;
            /// <summary>
            /// An integer array of number of Control Point.
            /// </summary>
            internal List<int> c_Idx;
            /// <summary>
            /// An array of point ratio on Control Point.
            /// </summary>
            internal List<float> pos;
            /// <summary>
            /// This function initializes a structure type of relpeakline.
            /// </summary>
            /// <param name="blnInit">Whether this has any cut-point line.</param>
            internal relpeakline(bool blnInit)
            {
                // The flag only selects this overload and is not read.
                CPs_Idx = new List<int>();
                p_Idx = new List<int>();
                c_Idx = new List<int>();
                pos = new List<float>();
            }
            /// <summary>
            /// This function dispose self structure of relpeakline.
            /// </summary>
            public void Dispose()
            {
                // The lists are emptied, not released, so the value can be filled again.
                CPs_Idx.Clear();
                p_Idx.Clear();
                c_Idx.Clear();
                pos.Clear();
            }
        }
        /// <summary>
        /// block_TANLines structure has TAN-line or TAN-Point, with valid content only when IsTANPoint is TRUE or FALSE.
        /// </summary>
        public struct block_TANLines : IDisposable
        {
            /// <summary> Knot of TAN-Point or TAN-Line. </summary>
            public List<PointF> knots;
            /// <summary> Number of Control Polygon. </summary>
            public List<int> CPs_Idx;
            /// <summary> Number of Touch Point. </summary>
            public List<int> CP_Idx;
            /// <summary> A ratio position of Num (Number of Point of Control Polygon) on Control Polygon. </summary>
            public List<float> CP_t;
            /// <summary>
            /// This function initializes a structure type of block_TANLines.
            /// </summary>
            /// <param name="blnInit">Cut-point line, if has any cut-point line = TRUE.</param>
            public block_TANLines(bool blnInit)
            {
                // The four lists are parallel, one entry per knot. The flag is not read.
                knots = new List<PointF>();
                CPs_Idx = new List<int>();
                CP_Idx = new List<int>();
                CP_t = new List<float>();
            }
            /// <summary>
            /// This function initializes a structure type of block_TANLines.
            /// </summary>
            /// <param name="BS">block_TANLines.</param>
            public block_TANLines(block_TANLines BS)
            {
                // Makes new lists holding the same elements, so later changes to one value do not
                // show up in the other.
                knots = new List<PointF>(BS.knots);
                CPs_Idx = new List<int>(BS.CPs_Idx);
                CP_Idx = new List<int>(BS.CP_Idx);
                CP_t = new List<float>(BS.CP_t);
            }
            /// <summary>
            /// This function dispose self structure of block_TANLines.
            /// </summary>
            public void Dispose()
            {
                knots.Clear();
                CPs_Idx.Clear();
                CP_Idx.Clear();
                CP_t.Clear();
            }
        }
        /// <summary>
        /// ブロック形状 (childblock.Block_Shape; 1 = 四角ブロック)
        /// </summary>
        public enum craft_shape
        {
            L2 = 2 //半圓
        }
        /// <summary>
        /// 子ブロック構造体
        /// </summary>
        public struct childblock : IDisposable
        {
            /// <summary>
            /// ブロック形状
            /// </summary>
            public int Block_Shape;
            /// <summary>
            /// 関係ブロック
            /// </summary>
            public List<int> Block_Rel;
            /// <summary>
            /// ブロック格子点  
            /// </summary>
            public block_TANLines Block_TANLines;
            /// <summary>
            /// ステッチライン初期設置点
            /// </summary>
            public List<PointF> Stitch_Lines_Org;
            /// <summary>
            /// ステッチライン配置点
            /// </summary>
            public List<PointF> Stitch_Lines;
            /// <summary>
            /// ステッチ点
            /// </summary>
            public List<PointF> Stitch_Points;
            /// <summary>
            /// 移動単位点
            /// </summary>
            public List<PointF> Move_Points;
            /// <summary>
            /// Reverse Line Flag
            /// </summary>
            public bool IsReverse;
            /// <summary>
            /// Invert Line Flag
            /// </summary>
            public bool IsInvert;
            /// <summary>
            /// 子ブロック構造体コンストラクタ
            /// </summary>
            /// <param name="a">定数値</param>
            public childblock(int a)
            {
                // Every list starts empty and not null, so callers can add to it at once. Dispose
                // still checks the stitch lists for null, because a default(childblock) leaves all
                // fields null.
                Block_Shape = 0;
                Block_Rel = new List<int>();
                Block_TANLines = new block_TANLines(true);
                Stitch_Points = new List<PointF>();
                Move_Points = new List<PointF>();
                Stitch_Lines_Org = new List<PointF>();
                Stitch_Lines = new List<PointF>();
                // Both flags start false, meaning the stitch lines have not been reversed or
                // inverted.
                IsReverse = IsInvert = false;
            }
            /// <summary>
            /// 子ブロック構造体コンストラクタ
            /// </summary>
            /// <param name="BS">子ブロック構造体</param>
            public childblock(childblock BS)
            {
                Block_Shape = BS.Block_Shape;
                // Every list and the nested block_TANLines are copied, so the new block shares no
                // list with BS.
                Block_Rel = new List<int>(BS.Block_Rel);
                Block_TANLines = new block_TANLines(BS.Block_TANLines);
                Stitch_Points = new List<PointF>(BS.Stitch_Points);
                Move_Points = new List<PointF>(BS.Move_Points);
                Stitch_Lines_Org = new List<PointF>(BS.Stitch_Lines_Org);
                Stitch_Lines = new List<PointF>(BS.Stitch_Lines);
                IsReverse = BS.IsReverse;
                IsInvert = BS.IsInvert;
            }
            /// <summary>
            /// 子ブロック構造体のメンバーを破棄する
            /// </summary>
            public void Dispose()
            {
                Block_Shape = 0;
                // Block_Rel and Block_TANLines are not null-checked, so calling Dispose on a
                // default(childblock) throws here.
                Block_Rel.Clear();
                Block_TANLines.Dispose();
                if (Stitch_Points != null) Stitch_Points.Clear();
                if (Move_Points != null) Move_Points.Clear();
                if (Stitch_Lines != null) Stitch_Lines.Clear();
                if (Stitch_Lines_Org != null) Stitch_Lines_Org.Clear();
            }
        }
        /// <summary>
        /// 分割された複数の子ブロック構造体
        /// </summary>
        public struct childblocks : IDisposable
        {
            /// <summary>
            /// 子ブロックの集合
            /// </summary>
            public List<childblock> Blocks;
            /// <summary>
            /// 関連隣接ブロック番号
            /// </summary>
            public int[,] Connected;
            /// <summary>
            /// ステッチ順序
            /// </summary>
            public List<List<int>> Stitch_Schedule;
            /// <summary>
            /// ステッチ点
            /// </summary>
            public List<List<PointF>> G_StitchPoints;
            /// <summary>
            /// 子ブロック集合コンストラクタ
            /// </summary>
            /// <param name="a">定数値</param>
            public childblocks(int a)
            {
                // Connected starts as 0x0 and Add rebuilds it at Blocks.Count square, so it can be
                // indexed by block number for both dimensions.
                Blocks = new List<childblock>(1);
                Connected = new int[0, 0];
                Stitch_Schedule = new List<List<int>>();
                G_StitchPoints = new List<List<PointF>>();
            }
            /// <summary>
            /// 子ブロック集合コンストラクタ
            /// </summary>
            /// <param name="BS">子ブロック集合構造体</param>
            public childblocks(childblocks BS)
            {
                // Copies only the outer lists. The childblock values are copied, but their inner
                // lists, like the inner schedule and point lists, are still shared with BS.
                // Connected is cloned, so its values are kept in a matrix not shared with BS.
                Blocks = new List<childblock>(BS.Blocks);
                Connected = (int[,])BS.Connected.Clone();
                Stitch_Schedule = new List<List<int>>(BS.Stitch_Schedule);
                G_StitchPoints = new List<List<PointF>>(BS.G_StitchPoints);
            }
            /// <summary>
            /// 子ブロック構造体を新たに登録します
            /// </summary>
            /// <param name="BSecs">子ブロック構造体リスト</param>
            public void Add(List<childblock> BSecs)
            {
                // Each block is added as a deep copy, so later edits to BSecs do not reach the
                // stored blocks.
                for (int i = 0; i < BSecs.Count; i++) Blocks.Add(new childblock(BSecs[i]));
                // After any Add, the connection matrix is zeroed and resized, and the schedule and
                // point lists are reset. So adjacency and stitching order must be built again
                // after all blocks are added.
                Connected = new int[Blocks.Count, Blocks.Count];
                Stitch_Schedule = new List<List<int>>();
                G_StitchPoints = new List<List<PointF>>();
            }
            /// <summary>
            /// 当構造コンストラのメンバーを破棄する
            /// </summary>
            public void Dispose()
            {
                // Blocks[i] gives back a copy of the struct, but Dispose only clears the lists
                // that copy shares with the stored block, so the stored block's lists are still
                // emptied.
                for (int i = 0; i < Blocks.Count; i++) Blocks[i].Dispose();
                Blocks.Clear();
                Connected = new int[0, 0];
                // The inner lists are cleared before the outer list so that any other holder of
                // the same inner lists sees them emptied too.
                if (Stitch_Schedule != null && Stitch_Schedule.Count > 0)
                {
                    for (int i = 0; i < Stitch_Schedule.Count; i++) Stitch_Schedule[i].Clear();
                    Stitch_Schedule.Clear();
                }
                if (G_StitchPoints != null && G_StitchPoints.Count > 0)
                {
                    for (int i = 0; i < G_StitchPoints.Count; i++) G_StitchPoints[i].Clear();
                    G_StitchPoints.Clear();
                }
            }
        }
    }
}
