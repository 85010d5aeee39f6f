/*
 * Describes stitch data. clsStitchPoint pairs a point with a CodeTypes code, and clsStitchBlock
 * collects such points for one color block together with its thread color and per-block counts.
 */
using System.Drawing;
using System.Collections.Generic;
using Point = System.Drawing.Point;

namespace CommonLib
{
    public class clsStitchPoint
    {
        public CodeTypes Code;
        public PointF Pt;

        public clsStitchPoint(PointF stitchPt)
        {
            Code = CodeTypes.Stitch;
            // Stores its own PointF. Because PointF is a struct, later changes to the argument do
            // not affect it.
            Pt = new PointF(stitchPt.X, stitchPt.Y);
        }

        public clsStitchPoint(CodeTypes stitchCode, PointF stitchPt)
        {
            Code = stitchCode;
            Pt = new PointF(stitchPt.X, stitchPt.Y);
        }

        public clsStitchPoint(CodeTypes stitchCode, float X, float Y)
        {
            Code = stitchCode;
            Pt = new PointF(X, Y);
        }
    }

    public class clsStitchBlock
    {

        // 노출해야할 정보 : 시침표, 시침수
        public List<clsStitchPoint> StitchPath;

        public PointF StartCoord; // 듬성시침을 고려
        public PointF EndCoord;
        public int FileRecordIdx; // from 1

        public string BrandName = "";
        public int ColorId;
        public string ColorName = "";
        public string ColorNo = "";
        public byte colorR;
        public byte colorG;
        public byte colorB;
        public byte AppliqueStep;

        public int StitchNum;
        public int JumpNum;
        public int LongStitchNum;

        /// <summary>
        /// Jumps are left out: 120 stitches, 5 long stitches and 3 jumps give 125.
        /// </summary>
        public int TotalStitchCount
        {
            get { return StitchNum + LongStitchNum; }
        }

        public clsStitchBlock()
        {
            // System.Drawing.Point converts implicitly to PointF, so both coordinates start at
            // (0,0).
            StartCoord = new Point(0, 0);
            EndCoord = new Point(0, 0);
            FileRecordIdx = 0;
            StitchPath = new List<clsStitchPoint>();
        }

        public void Dispose()
        {
            StitchPath.Clear();
        }

        /// <summary>
        /// Copies RGB and the brand, name and number. ColorId is not taken from ColorIdx and keeps
        /// its current value.
        /// </summary>
        public void ApplyColorData( clsColorData colorData )
        {
            colorR = colorData.R;
            colorG = colorData.G;
            colorB = colorData.B;
            
            BrandName = colorData.BrandName;
            ColorName = colorData.ColorName;
            ColorNo = colorData.ColorNo;

        }

    }
}
