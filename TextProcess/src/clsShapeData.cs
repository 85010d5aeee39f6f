/*
 * Holds a shape's edges, point paths in SDList, a head and a tail pair of points with their
 * indices into the first path, and lists of SK records, and orders the tail pair to match the head
 * pair. The constructor empties every list and clears bNoCut. The head and tail points and indices
 * must be set before SKLPPointsMatching runs, since it reads them and SDList[0]. The method sets
 * bReverse1 and bReverse2 and may swap the tail pair, so callers should read the tail fields only
 * after it runs.
 */
using System.Collections.Generic;
using System.Drawing;

namespace TextProcess
{
    public class clsShapeData
    {
        public bool bNoCut;

        public float Top;
        public float Bottom;
        public float Left;
        public float Right;

        public float Distance;

        public List<List<PointF>> SDList;

        public PointF HeadSKLP1;
        public PointF HeadSKLP2;

        public PointF TailSKLP1;
        public PointF TailSKLP2;

        public bool bReverse1;
        public bool bReverse2;

        /// <summary>
        /// These are indices into SDList[0]; SKLPPointsMatching compares them, so they must refer
        /// to that path.
        /// </summary>
        public int HeadSKLPidx1;
        public int HeadSKLPidx2;

        public int TailSKLPidx1;
        public int TailSKLPidx2;

        public List<clsSKLine> SKLines;
        public List<clsSKInterData> SKInter;
        public List<clsSKData> SKData;

        public List<PointF> StitchList;
        public List<PointF> DivideList;

        public clsShapeData()
        {
            bNoCut = false;

            SDList = new List<List<PointF>>();
            SKLines = new List<clsSKLine>();
            SKInter = new List<clsSKInterData>();
            SKData = new List<clsSKData>();

            StitchList = new List<PointF>();
            DivideList = new List<PointF>();
        }

        // head/tail 포인트가 shapeData path에서 방향 일치하는지 결정
        public void SKLPPointsMatching()
        {
            PointF zeroPoint = new PointF(0, 0);
            PointF scanPoint = new PointF(0, 0);

            bool bReverse1 = false;

            int idx;

            // Local copies keep the original tail values, so the swap below can assign both fields
            // without a temporary.
            PointF headSKLP1 = HeadSKLP1;
            PointF headSKLP2 = HeadSKLP2;
            PointF tailSKLP1 = TailSKLP1;
            PointF tailSKLP2 = TailSKLP2;

            int headSKLPidx1 = HeadSKLPidx1;
            int headSKLPidx2 = HeadSKLPidx2;
            int tailSKLPidx1 = TailSKLPidx1;
            int tailSKLPidx2 = TailSKLPidx2;

            // A head at exactly (0,0) counts as unset, leaving both flags and the tail fields
            // unchanged.
            if (headSKLP1.Equals(zeroPoint)) return;

            // Only the first path is used; an empty SDList throws here.
            List<PointF> sd1 = (SDList[0]);

            // True when the head's second index directly follows its first along the closed path,
            // including the wrap from the last point to 0. Example: with 5 points, head indices 4
            // and 0 give true, and 2 and 1 give false.
            if ((headSKLPidx1 == (sd1.Count - 1) && headSKLPidx2 == 0)
                || headSKLPidx2 == headSKLPidx1 + 1)
                bReverse1 = true;

            this.bReverse1 = bReverse1;
            // After this line the two flags are always opposite.
            bReverse2 = !bReverse1;

            // Walks down from the head, then from the last index down, and the first tail index
            // met decides: meeting tail index 1 keeps the pair, meeting tail index 2 swaps it.
            // Example: with 5 points, head 4 and tail indices 1 and 2, the walk visits 3 then 2,
            // so the tail becomes 2 and 1.
            if (bReverse1)
            {
                for (idx = headSKLPidx1 - 1; idx >= 0; idx--)
                {
                    if (idx == tailSKLPidx1) return;
                    if (idx == tailSKLPidx2)
                    {
                        TailSKLP1 = tailSKLP2;
                        TailSKLP2 = tailSKLP1;

                        TailSKLPidx1 = tailSKLPidx2;
                        TailSKLPidx2 = tailSKLPidx1;

                        return;
                    }
                }

                // Reached only when neither tail index lies below the head; if no tail index is
                // met, nothing changes.
                for (idx = sd1.Count - 1; idx >= 0; idx--)
                {
                    if (idx == tailSKLPidx1) return;
                    if (idx == tailSKLPidx2)
                    {
                        TailSKLP1 = tailSKLP2;
                        TailSKLP2 = tailSKLP1;

                        TailSKLPidx1 = tailSKLPidx2;
                        TailSKLPidx2 = tailSKLPidx1;

                        return;
                    }
                }
            }
            else
            {
                // Forward case: walks up from the head to the end with the same keep-or-swap rule.
                int sd1Count = sd1.Count;

                for (idx = headSKLPidx1 + 1; idx < sd1Count; idx++)
                {
                    if (idx == tailSKLPidx1)
                        return;

                    if (idx == tailSKLPidx2)
                    {
                        TailSKLP1 = tailSKLP2;
                        TailSKLP2 = tailSKLP1;

                        TailSKLPidx1 = tailSKLPidx2;
                        TailSKLPidx2 = tailSKLPidx1;

                        return;
                    }
                }

                // This wraps the forward walk from 0 and stops before the head index itself.
                for (idx = 0; idx < headSKLPidx1; idx++)
                {
                    if (idx == tailSKLPidx1) return;
                    if (idx == tailSKLPidx2)
                    {
                        TailSKLP1 = tailSKLP2;
                        TailSKLP2 = tailSKLP1;

                        TailSKLPidx1 = tailSKLPidx2;
                        TailSKLPidx2 = tailSKLPidx1;

                        return;
                    }
                }
            }
        }
    }
}
