// Stand-in for GDI+'s GraphicsPath.Widen (GdipWidenPath), which libgdiplus under Mono does not
// implement: there the call only flattens the path. On .NET Framework the real Widen runs; under
// Mono the path is replaced by the outline of the stroke as GDI+ gives it for a flat-capped,
// bevelled pen: an open figure becomes one closed figure (one side forwards, the other side back),
// a closed figure becomes two closed figures (one side forwards, the other side backwards).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace GdiPlus
{
    public static class PathWiden
    {
        private static readonly bool IsMono = Type.GetType("Mono.Runtime") != null;

        public static void Widen(GraphicsPath path, Pen pen)
        {
            if (!IsMono)
            {
                path.Widen(pen);
                return;
            }
            float h = pen.Width / 2f;
            PointF[] pts = path.PointCount > 0 ? path.PathPoints : new PointF[0];
            byte[] types = path.PointCount > 0 ? path.PathTypes : new byte[0];

            List<PointF> outPts = new List<PointF>();
            List<byte> outTypes = new List<byte>();
            int start = 0;
            while (start < pts.Length)
            {
                int end = start + 1;
                while (end < pts.Length && (types[end] & 0x07) != 0) end++;
                bool closed = (types[end - 1] & 0x80) != 0;
                // Each figure is flattened on its own (libgdiplus drops the close mark when
                // flattening).
                PointF[] fpts = new PointF[end - start];
                byte[] ftypes = new byte[end - start];
                Array.Copy(pts, start, fpts, 0, fpts.Length);
                for (int i = 0; i < ftypes.Length; i++) ftypes[i] = (byte)(types[start + i] & 0x07);
                GraphicsPath flat = new GraphicsPath(fpts, ftypes);
                flat.Flatten(new Matrix(), 0.25f);
                PointF[] flatPts = flat.PointCount > 0 ? flat.PathPoints : new PointF[0];
                flat.Dispose();

                List<PointF> fig = new List<PointF>();
                for (int i = 0; i < flatPts.Length; i++)
                    if (fig.Count == 0 || fig[fig.Count - 1] != flatPts[i]) fig.Add(flatPts[i]);
                if (closed && fig.Count > 1 && fig[0] == fig[fig.Count - 1]) fig.RemoveAt(fig.Count - 1);
                if (fig.Count >= 2)
                {
                    List<PointF> left = Offset(fig, closed, h);
                    List<PointF> right = Offset(fig, closed, -h);
                    right.Reverse();
                    if (closed)
                    {
                        AddFigure(outPts, outTypes, left);
                        AddFigure(outPts, outTypes, right);
                    }
                    else
                    {
                        left.AddRange(right);
                        AddFigure(outPts, outTypes, left);
                    }
                }
                start = end;
            }

            path.Reset();
            if (outPts.Count > 0)
                path.AddPath(new GraphicsPath(outPts.ToArray(), outTypes.ToArray()), false);
        }

        private static void AddFigure(List<PointF> outPts, List<byte> outTypes, List<PointF> fig)
        {
            for (int i = 0; i < fig.Count; i++)
            {
                outPts.Add(fig[i]);
                byte t = (byte)(i == 0 ? 0 : 1);
                if (i == fig.Count - 1) t |= 0x80;
                outTypes.Add(t);
            }
        }

        // Points at distance d to the left of the polyline. Where the polyline turns, both ends
        // of the neighbouring offset segments are kept (so the normal at the end of every segment
        // ends on the outline); where it runs on nearly straight, one point on the mean normal.
        private static List<PointF> Offset(List<PointF> fig, bool closed, float d)
        {
            int n = fig.Count;
            List<PointF> res = new List<PointF>(n);
            for (int i = 0; i < n; i++)
            {
                bool hasPrev = i > 0 || closed, hasNext = i < n - 1 || closed;
                double n1x = 0, n1y = 0, n2x = 0, n2y = 0;
                if (hasPrev) Normal(fig[(i + n - 1) % n], fig[i], out n1x, out n1y);
                if (hasNext) Normal(fig[i], fig[(i + 1) % n], out n2x, out n2y);
                if (!hasPrev) { n1x = n2x; n1y = n2y; }
                if (!hasNext) { n2x = n1x; n2y = n1y; }
                if (n1x * n2x + n1y * n2y > 0.9995)
                {
                    double mx = n1x + n2x, my = n1y + n2y;
                    double ml = Math.Sqrt(mx * mx + my * my);
                    res.Add(new PointF((float)(fig[i].X + mx / ml * d), (float)(fig[i].Y + my / ml * d)));
                }
                else
                {
                    res.Add(new PointF((float)(fig[i].X + n1x * d), (float)(fig[i].Y + n1y * d)));
                    res.Add(new PointF((float)(fig[i].X + n2x * d), (float)(fig[i].Y + n2y * d)));
                }
            }
            return res;
        }

        private static void Normal(PointF a, PointF b, out double nx, out double ny)
        {
            double dx = b.X - a.X, dy = b.Y - a.Y;
            double l = Math.Sqrt(dx * dx + dy * dy);
            if (l < 1e-9) { nx = 0; ny = 0; return; }
            nx = -dy / l;
            ny = dx / l;
        }
    }
}
