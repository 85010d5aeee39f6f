/*
 * Defines the stitch parameter sets for filled blocks, outlines and applique steps, the point
 * containers that carry stitch results, the enums that name stitch kinds, and a helper that draws
 * a feather pattern. Each default struct holds starting values: its class counterpart copies them
 * in its bool constructor and again in Initialize, and its copy constructor duplicates another
 * instance. The point containers are structs holding lists, so every copy shares those lists, and
 * Dispose empties them for all holders. Many enum names are aliases of one underlying number, so a
 * comparison against either name matches both.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace CommonLib
{
    public class ZH_StitchGlobal
    {
        /// <summary>
        /// Starting values for a block's stitch settings, read field by field by BlockStitchPara's
        /// bool constructor and by Initialize. BlockStitchPara declares no Satin* fields, so every
        /// field here reaches it except the Satin* group.
        /// </summary>
        public struct BlockStitchParaDefault
        {
            public PointF StartP;
            public BlockStitchOptionType BlockStitchType;
            public BlockStitchDetailType StitchDetailType;
            public String BrandName, ColorName, ColorNo;
            public PointF EndP;
            public Color BlockColor;
            public PointF CenterP;
            public Boolean blnUnderlay;
            public FillStitchUnderlayType UnderlayType;
            public FillStitchUnderlayDense UnderlayDense;
            public Double StitchAngle;
            public double StitchLength, StitchLengthMax, StitchLengthMin;
            public Double StitchGauge;
            public int StitchFrequency;
            public double StitchPullcompensation;
            public bool FeatherSide1, FeatherSide2;
            public int[] FeatherPattern1, FeatherPattern2;
            public float FeatherLength1, FeatherLength2;
            public string FeatherName1, FeatherName2;
            public short FeatherType1, FeatherType2;
            public FillStitchUnderlayType SatinUnderlayType;
            public FillStitchUnderlayDense SatinUnderlayDense;
            public Double SatinStitchAngle;
            public double SatinStitchLength, SatinStitchLengthMax, SatinStitchLengthMin;
            public Double SatinStitchGauge;
            public int SatinStitchFrequency;
            public double SatinStitchPullcompensation;
            public bool SatinFeatherSide1, SatinFeatherSide2;
            public int[] SatinFeatherPattern1, SatinFeatherPattern2;
            public float SatinFeatherLength1, SatinFeatherLength2;
            public string SatinFeatherName1, SatinFeatherName2;
            public short SatinFeatherType1, SatinFeatherType2;
            public double CrossStitchGauge;
            public Int16 CrossStitchTime;
            public int RadialDensity;
            public Double RadialLength;
            public Double CircleGauge;
            public Double CircleLength;
            public double Motif_w, Motif_h, n_Motif_w, n_Motif_h, MotifAngle;
            public double MotifHDistance, MotifVDistance, MotifLength, MotifOffset;
            public int Flip_V, Flip_H;
            public List<PointF> MotifPath;
            public string MotifName;
            public short MotifType;

            /// <summary>
            /// blnInit is not read. It only selects this constructor: new BlockStitchParaDefault()
            /// with no argument would leave every number zero and every string, array and list
            /// null, instead of the values below.
            /// </summary>
            public BlockStitchParaDefault(Boolean blnInit)
            {
                // PointF.Empty is (0, 0), so an unset start, end or centre point cannot be told
                // apart from a real point at the origin.
                StartP = PointF.Empty;
                EndP = PointF.Empty;
                CenterP = PointF.Empty;

                BlockStitchType = BlockStitchOptionType.NONE;
                StitchDetailType = BlockStitchDetailType.NONE;
                BrandName = "";
                ColorName = "";
                ColorNo = "";
                // Color.Empty has IsEmpty true and compares unequal to Color.FromArgb(0, 0, 0, 0),
                // even though its ARGB value is also 0.
                BlockColor = Color.Empty;

                blnUnderlay = false;
                UnderlayType = FillStitchUnderlayType.NONE;
                UnderlayDense = FillStitchUnderlayDense.Medium;

                //飽滿密度的正常繡法
                StitchAngle = 0;
                // The defaults keep StitchLengthMin (0.3) below StitchLength (4) below
                // StitchLengthMax (12); the Satin* group below uses 0.3, 10 and 12.
                StitchLength = 4;
                StitchLengthMax = 12;
                StitchLengthMin = 0.3;
                StitchGauge = 0.3;
                StitchFrequency = 70;
                StitchPullcompensation = 0;

                FeatherSide1 = false;
                FeatherSide2 = false;
                // Each construction makes new empty arrays, not null ones, and a new MotifPath
                // list, so code can read Length or Count on a default without a null check.
                FeatherPattern1 = new int[] { };
                FeatherPattern2 = new int[] { };
                FeatherLength1 = 3;
                FeatherLength2 = 3;
                FeatherName1 = "";
                FeatherName2 = "";
                FeatherType1 = 0;
                FeatherType2 = 0;

                SatinUnderlayType = FillStitchUnderlayType.NONE;
                SatinUnderlayDense = FillStitchUnderlayDense.Medium;

                //飽滿密度的正常繡法
                SatinStitchAngle = 0;
                SatinStitchLength = 10;
                SatinStitchLengthMax = 12;
                SatinStitchLengthMin = 0.3;
                SatinStitchGauge = 0.4;
                SatinStitchFrequency = 0;
                SatinStitchPullcompensation = 0;

                SatinFeatherSide1 = false;
                SatinFeatherSide2 = false;
                SatinFeatherPattern1 = new int[] { };
                SatinFeatherPattern2 = new int[] { };
                SatinFeatherLength1 = 3;
                SatinFeatherLength2 = 3;
                SatinFeatherName1 = "";
                SatinFeatherName2 = "";
                SatinFeatherType1 = 0;
                SatinFeatherType2 = 0;

                CrossStitchGauge = 2.5;
                CrossStitchTime = 1;
                RadialDensity = 2;
                RadialLength = 2;
                CircleGauge = 0.5;
                CircleLength = 2;

                // Chained assignment: Motif_w gets 0 and Motif_h takes the same value; n_Motif_w
                // and n_Motif_h both become 5 the same way.
                Motif_h = Motif_w = 0f;
                n_Motif_h = n_Motif_w = 5;
                MotifAngle = 0;
                MotifHDistance = 0;
                MotifVDistance = 0;
                MotifLength = 2f;
                MotifOffset = 0;
                Flip_H = Flip_V = 0;
                MotifPath = new List<PointF>();
                MotifName = "";
                MotifType = 0;
            }
        }

        /// <summary>
        /// Stitch settings of one block, as a reference type: passing it hands over the same
        /// object, so a change through any holder is seen by all. It declares only two
        /// constructors, so new BlockStitchPara() with no argument does not compile; use true for
        /// defaults or an instance to copy.
        /// </summary>
        public class BlockStitchPara
        {
            public int ObjectID;//物件種類
            public BlockStitchOptionType BlockStitchType;
            public BlockStitchDetailType StitchDetailType;
            public String BrandName, ColorName, ColorNo;
            public PointF StartP, EndP;
            public Color BlockColor;
            public PointF CenterP;
            public Boolean blnUnderlay;
            public FillStitchUnderlayType UnderlayType;
            public FillStitchUnderlayDense UnderlayDense;
            public Double StitchAngle;
            public double StitchLength, StitchLengthMax, StitchLengthMin;
            public Double StitchGauge;
            public Int32 StitchFrequency;
            public double StitchPullcompensation;
            public bool FeatherSide1, FeatherSide2;
            public int[] FeatherPattern1, FeatherPattern2;
            public float FeatherLength1, FeatherLength2;
            public string FeatherName1, FeatherName2;
            public short FeatherType1, FeatherType2;
            public Double CrossStitchGauge;
            public Int16 CrossStitchTime;
            public Int32 RadialDensity;
            public Double RadialLength;
            public Double CircleGauge;
            public Double CircleLength;
            public double Motif_w, Motif_h, n_Motif_w, n_Motif_h, MotifAngle;
            public double MotifHDistance, MotifVDistance, MotifLength, MotifOffset;
            public int Flip_V, Flip_H;
            public List<PointF> MotifPath;
            public string MotifName;
            public short MotifType;

            /// <summary>
            /// blnInit is not read. A new default struct is built on every call, so this object
            /// gets its own empty feather arrays and its own MotifPath list.
            /// </summary>
            public BlockStitchPara(Boolean blnInit)
            {
                // ObjectID has no counterpart in the default struct, so it is set to -1 here.
                ObjectID = -1;
                BlockStitchParaDefault BlockStitchP = new BlockStitchParaDefault(true);
                StartP = BlockStitchP.StartP;
                EndP = BlockStitchP.EndP;
                CenterP = BlockStitchP.CenterP;

                BlockStitchType = BlockStitchP.BlockStitchType;
                StitchDetailType = BlockStitchP.StitchDetailType;
                BrandName = BlockStitchP.BrandName;
                ColorName = BlockStitchP.ColorName;
                ColorNo = BlockStitchP.ColorNo;
                BlockColor = BlockStitchP.BlockColor;

                blnUnderlay = BlockStitchP.blnUnderlay;
                UnderlayType = BlockStitchP.UnderlayType;
                UnderlayDense = BlockStitchP.UnderlayDense;

                //飽滿密度的正常繡法
                StitchAngle = BlockStitchP.StitchAngle;
                StitchLength = BlockStitchP.StitchLength;
                StitchLengthMax = BlockStitchP.StitchLengthMax;
                StitchLengthMin = BlockStitchP.StitchLengthMin;
                StitchGauge = BlockStitchP.StitchGauge;
                StitchFrequency = BlockStitchP.StitchFrequency;
                StitchPullcompensation = BlockStitchP.StitchPullcompensation;

                FeatherSide1 = BlockStitchP.FeatherSide1;
                FeatherSide2 = BlockStitchP.FeatherSide2;
                // The arrays are taken by reference from the default struct, which is dropped when
                // this constructor returns, so no other object holds them.
                FeatherPattern1 = BlockStitchP.FeatherPattern1;
                FeatherPattern2 = BlockStitchP.FeatherPattern2;
                FeatherLength1 = BlockStitchP.FeatherLength1;
                FeatherLength2 = BlockStitchP.FeatherLength2;
                FeatherName1 = BlockStitchP.FeatherName1;
                FeatherName2 = BlockStitchP.FeatherName2;
                FeatherType1 = BlockStitchP.FeatherType1;
                FeatherType2 = BlockStitchP.FeatherType2;

                CrossStitchGauge = BlockStitchP.CrossStitchGauge;
                CrossStitchTime = BlockStitchP.CrossStitchTime;
                RadialDensity = BlockStitchP.RadialDensity;
                RadialLength = BlockStitchP.RadialLength;
                CircleGauge = BlockStitchP.CircleGauge;
                CircleLength = BlockStitchP.CircleLength;

                Motif_h = BlockStitchP.Motif_h;
                Motif_w = BlockStitchP.Motif_w;
                n_Motif_h = BlockStitchP.n_Motif_h;
                n_Motif_w = BlockStitchP.n_Motif_w;
                MotifAngle = BlockStitchP.MotifAngle;
                MotifHDistance = BlockStitchP.MotifHDistance;
                MotifVDistance = BlockStitchP.MotifVDistance;
                MotifLength = BlockStitchP.MotifLength;
                MotifOffset = BlockStitchP.MotifOffset;
                Flip_H = BlockStitchP.Flip_H;
                Flip_V = BlockStitchP.Flip_V;
                MotifPath = BlockStitchP.MotifPath;
                MotifName = BlockStitchP.MotifName;
                MotifType = BlockStitchP.MotifType;
            }

            /// <summary>
            /// Copies every field of BP. Numbers, points, colours and enums are copied as values,
            /// and strings cannot change in place. The feather arrays stay shared with BP, so
            /// writing an element of FeatherPattern1 in one object shows in the other. MotifPath
            /// gets its own list. BP, BP.MotifPath and BP.MotifName must be non-null, or the
            /// constructor throws before it finishes.
            /// </summary>
            public BlockStitchPara(BlockStitchPara BP)
            {
                ObjectID = BP.ObjectID;
                StartP = BP.StartP;
                EndP = BP.EndP;
                CenterP = BP.CenterP;

                BlockStitchType = BP.BlockStitchType;
                StitchDetailType = BP.StitchDetailType;
                BrandName = BP.BrandName;
                ColorName = BP.ColorName;
                ColorNo = BP.ColorNo;
                BlockColor = BP.BlockColor;

                blnUnderlay = BP.blnUnderlay;
                UnderlayType = BP.UnderlayType;
                UnderlayDense = BP.UnderlayDense;

                StitchAngle = BP.StitchAngle;
                StitchLength = BP.StitchLength;
                StitchLengthMax = BP.StitchLengthMax;
                StitchLengthMin = BP.StitchLengthMin;
                StitchGauge = BP.StitchGauge;
                StitchFrequency = BP.StitchFrequency;
                StitchPullcompensation = BP.StitchPullcompensation;

                FeatherSide1 = BP.FeatherSide1;
                FeatherSide2 = BP.FeatherSide2;
                // Reference assignment: both objects now point at the same int arrays.
                FeatherPattern1 = BP.FeatherPattern1;
                FeatherPattern2 = BP.FeatherPattern2;
                FeatherLength1 = BP.FeatherLength1;
                FeatherLength2 = BP.FeatherLength2;
                FeatherName1 = BP.FeatherName1;
                FeatherName2 = BP.FeatherName2;
                FeatherType1 = BP.FeatherType1;
                FeatherType2 = BP.FeatherType2;

                CrossStitchGauge = BP.CrossStitchGauge;
                CrossStitchTime = BP.CrossStitchTime;
                RadialDensity = BP.RadialDensity;
                RadialLength = BP.RadialLength;
                CircleGauge = BP.CircleGauge;
                CircleLength = BP.CircleLength;
                Motif_h = BP.Motif_h;
                Motif_w = BP.Motif_w;
                MotifAngle = BP.MotifAngle;
                n_Motif_h = BP.n_Motif_h;
                n_Motif_w = BP.n_Motif_w;
                MotifHDistance = BP.MotifHDistance;
                MotifVDistance = BP.MotifVDistance;
                MotifLength = BP.MotifLength;
                MotifOffset = BP.MotifOffset;
                Flip_H = BP.Flip_H;
                Flip_V = BP.Flip_V;
                // New list holding the same points. PointF is a struct, so adding, removing or
                // replacing points in either list later leaves the other list unchanged.
                MotifPath = new List<PointF>(BP.MotifPath);
                // Trim drops leading and trailing white space, so a copy of "  abc " is named
                // "abc". A null MotifName throws NullReferenceException here.
                MotifName = BP.MotifName.Trim();
                MotifType = BP.MotifType;
            }

            /// <summary>
            /// Resets every field from a new default struct except ObjectID, which keeps its value.
            /// The old feather arrays and MotifPath list are replaced, not cleared, so any other
            /// holder of them keeps their contents.
            /// </summary>
            public void Initialize()
            {
                BlockStitchParaDefault BlockStitchP = new BlockStitchParaDefault(true);
                StartP = BlockStitchP.StartP;
                EndP = BlockStitchP.EndP;
                CenterP = BlockStitchP.CenterP;

                BlockStitchType = BlockStitchP.BlockStitchType;
                StitchDetailType = BlockStitchP.StitchDetailType;
                BrandName = BlockStitchP.BrandName;
                ColorName = BlockStitchP.ColorName;
                ColorNo = BlockStitchP.ColorNo;
                BlockColor = BlockStitchP.BlockColor;

                blnUnderlay = BlockStitchP.blnUnderlay;
                UnderlayType = BlockStitchP.UnderlayType;
                UnderlayDense = BlockStitchP.UnderlayDense;

                //飽滿密度的正常繡法
                StitchAngle = BlockStitchP.StitchAngle;
                StitchLength = BlockStitchP.StitchLength;
                StitchLengthMax = BlockStitchP.StitchLengthMax;
                StitchLengthMin = BlockStitchP.StitchLengthMin;
                StitchGauge = BlockStitchP.StitchGauge;
                StitchFrequency = BlockStitchP.StitchFrequency;
                StitchPullcompensation = BlockStitchP.StitchPullcompensation;

                FeatherSide1 = BlockStitchP.FeatherSide1;
                FeatherSide2 = BlockStitchP.FeatherSide2;
                FeatherPattern1 = BlockStitchP.FeatherPattern1;
                FeatherPattern2 = BlockStitchP.FeatherPattern2;
                FeatherLength1 = BlockStitchP.FeatherLength1;
                FeatherLength2 = BlockStitchP.FeatherLength2;
                FeatherName1 = BlockStitchP.FeatherName1;
                FeatherName2 = BlockStitchP.FeatherName2;
                FeatherType1 = BlockStitchP.FeatherType1;
                FeatherType2 = BlockStitchP.FeatherType2;

                CrossStitchGauge = BlockStitchP.CrossStitchGauge;
                CrossStitchTime = BlockStitchP.CrossStitchTime;
                RadialDensity = BlockStitchP.RadialDensity;
                RadialLength = BlockStitchP.RadialLength;
                CircleGauge = BlockStitchP.CircleGauge;
                CircleLength = BlockStitchP.CircleLength;
                Motif_h = BlockStitchP.Motif_h;
                Motif_w = BlockStitchP.Motif_w;
                n_Motif_h = BlockStitchP.n_Motif_h;
                n_Motif_w = BlockStitchP.n_Motif_w;
                MotifAngle = BlockStitchP.MotifAngle;
                MotifHDistance = BlockStitchP.MotifHDistance;
                MotifVDistance = BlockStitchP.MotifVDistance;
                MotifLength = BlockStitchP.MotifLength;
                MotifOffset = BlockStitchP.MotifOffset;
                Flip_H = BlockStitchP.Flip_H;
                Flip_V = BlockStitchP.Flip_V;
                MotifPath = BlockStitchP.MotifPath;
                MotifName = BlockStitchP.MotifName;
                MotifType = BlockStitchP.MotifType;
            }
        }

        /// <summary>
        /// Starting values for an outline's stitch settings. LineStitchPara's bool constructor and
        /// Initialize copy every field declared here.
        /// </summary>
        public struct LineStitchParaDefault
        {
            public LineStitchOptionType LineStitchType;
            public String BrandName, ColorName, ColorNo;
            public Color LineColor;
            public Boolean blnUnderlay;
            public PointF StartP, EndP;
            public Double LineStitchLength;
            public int LineStitchTimes;
            public Double LineZigWidth;
            public Double LineZigDensity;
            public Double LineTripleStitchLength;
            public double Motif_w, Motif_h, n_Motif_w, n_Motif_h;
            public double LineMotifDistance, LineMotifLength;
            public int Flip_V, Flip_H;
            public List<PointF> MotifPath;
            public string MotifName;
            public short MotifType;
            public Double EVStitchLength;
            public Double EVStrokeRange;
            public Double EVStrokeHeight;
            public int EVStitchTimes;
            public int EVStrokeTimes;
            public int EVDirection;
            public int EVType;

            /// <summary>
            /// blnInit is not read. Calling this constructor is what puts the values below in place
            /// of zero fields and null strings and list.
            /// </summary>
            public LineStitchParaDefault(Boolean blnInit)
            {
                LineStitchType = LineStitchOptionType.NONE;
                BrandName = "";
                ColorName = "";
                ColorNo = "";
                LineColor = Color.Empty;
                blnUnderlay = false;
                StartP = PointF.Empty;
                EndP = PointF.Empty;
                LineStitchLength = 2;
                LineStitchTimes = 1;
                LineZigWidth = 2;
                LineZigDensity = 0.5;
                LineTripleStitchLength = 2;

                Motif_h = Motif_w = 0f;
                n_Motif_h = n_Motif_w = 5;
                LineMotifDistance = 0;
                LineMotifLength = 2f;
                Flip_H = Flip_V = 0;
                MotifPath = new List<PointF>();
                MotifName = "";
                MotifType = 0;
                EVStitchLength = 2;
                EVStrokeRange = 5;
                // The field is a double; the float literal 2.5f widens to exactly 2.5.
                EVStrokeHeight = 2.5f;
                EVStitchTimes = 1;
                EVStrokeTimes = 1;
                EVDirection = 0;
                EVType = 0;
            }
        }

        /// <summary>
        /// Stitch settings of one outline. Like BlockStitchPara it is a reference type, filled from
        /// defaults, copied from another instance, or reset with Initialize.
        /// </summary>
        public class LineStitchPara
        {
            public int ObjectID;//物件種類
            public LineStitchOptionType LineStitchType;
            public String BrandName, ColorName, ColorNo;
            public Color LineColor;
            public Boolean blnUnderlay;
            public PointF StartP, EndP;
            public Double LineStitchLength;
            public int LineStitchTimes;
            public Double LineZigWidth;
            public Double LineZigDensity;
            public Double LineTripleStitchLength;
            public double Motif_w, Motif_h, n_Motif_w, n_Motif_h;
            public double LineMotifDistance, LineMotifLength;
            public int Flip_V, Flip_H;
            public List<PointF> MotifPath;
            public string MotifName;
            public short MotifType;
            public Double EVStitchLength;
            public Double EVStrokeRange;
            public Double EVStrokeHeight;
            public int EVStitchTimes;
            public int EVStrokeTimes;
            public int EVDirection;
            public int EVType;

            public LineStitchPara(bool blnInit)
            {
                // ObjectID is not in the default struct, so a new outline starts at -1.
                ObjectID = -1;
                LineStitchParaDefault LineStitchP = new LineStitchParaDefault(true);
                LineStitchType = LineStitchP.LineStitchType;
                BrandName = LineStitchP.BrandName;
                ColorName = LineStitchP.ColorName;
                ColorNo = LineStitchP.ColorNo;
                LineColor = LineStitchP.LineColor;
                blnUnderlay = LineStitchP.blnUnderlay;
                StartP = LineStitchP.StartP;
                EndP = LineStitchP.EndP;
                LineStitchLength = LineStitchP.LineStitchLength;
                LineStitchTimes = LineStitchP.LineStitchTimes;
                LineZigWidth = LineStitchP.LineZigWidth;
                LineZigDensity = LineStitchP.LineZigDensity;
                LineTripleStitchLength = LineStitchP.LineTripleStitchLength;
                Motif_h = LineStitchP.Motif_h;
                Motif_w = LineStitchP.Motif_w;
                n_Motif_w = LineStitchP.n_Motif_w;
                n_Motif_h = LineStitchP.n_Motif_h;
                LineMotifDistance = LineStitchP.LineMotifDistance;
                LineMotifLength = LineStitchP.LineMotifLength;
                Flip_H = LineStitchP.Flip_H;
                Flip_V = LineStitchP.Flip_V;
                // Each call builds a new default struct, so this MotifPath list belongs to this
                // object alone.
                MotifPath = LineStitchP.MotifPath;
                MotifName = LineStitchP.MotifName;
                MotifType = LineStitchP.MotifType;
                EVStitchLength = LineStitchP.EVStitchLength;
                EVStrokeRange = LineStitchP.EVStrokeRange;
                EVStrokeHeight = LineStitchP.EVStrokeHeight;
                EVStitchTimes = LineStitchP.EVStitchTimes;
                EVStrokeTimes = LineStitchP.EVStrokeTimes;
                EVDirection = LineStitchP.EVDirection;
                EVType = LineStitchP.EVType;
            }

            /// <summary>
            /// Copies every field of LP. Only MotifPath is duplicated as a new list, and MotifName
            /// is trimmed. LP, LP.MotifPath and LP.MotifName must be non-null, or the constructor
            /// throws.
            /// </summary>
            public LineStitchPara(LineStitchPara LP)
            {
                ObjectID = LP.ObjectID;
                LineStitchType = LP.LineStitchType;
                BrandName = LP.BrandName;
                ColorName = LP.ColorName;
                ColorNo = LP.ColorNo;
                LineColor = LP.LineColor;
                blnUnderlay = LP.blnUnderlay;
                StartP = LP.StartP;
                EndP = LP.EndP;
                LineStitchLength = LP.LineStitchLength;
                LineStitchTimes = LP.LineStitchTimes;
                LineZigWidth = LP.LineZigWidth;
                LineZigDensity = LP.LineZigDensity;
                LineTripleStitchLength = LP.LineTripleStitchLength;
                Motif_h = LP.Motif_h;
                Motif_w = LP.Motif_w;
                n_Motif_h = LP.n_Motif_h;
                n_Motif_w = LP.n_Motif_w;
                LineMotifDistance = LP.LineMotifDistance;
                LineMotifLength = LP.LineMotifLength;
                Flip_H = LP.Flip_H;
                Flip_V = LP.Flip_V;
                // A new list, so adding or removing motif points later affects only one of the two
                // objects.
                MotifPath = new List<PointF>(LP.MotifPath);
                MotifName = LP.MotifName.Trim();
                MotifType = LP.MotifType;
                EVStitchLength = LP.EVStitchLength;
                EVStrokeRange = LP.EVStrokeRange;
                EVStrokeHeight = LP.EVStrokeHeight;
                EVStitchTimes = LP.EVStitchTimes;
                EVStrokeTimes = LP.EVStrokeTimes;
                EVDirection = LP.EVDirection;
                EVType = LP.EVType;
            }

            /// <summary>
            /// Returns every field to its default except ObjectID, which is left as it was. The
            /// MotifPath list is replaced, not cleared, so other holders of the old list keep its
            /// points.
            /// </summary>
            public void Initialize()
            {
                LineStitchParaDefault LineStitchP = new LineStitchParaDefault(true);
                LineStitchType = LineStitchP.LineStitchType;
                BrandName = LineStitchP.BrandName;
                ColorName = LineStitchP.ColorName;
                ColorNo = LineStitchP.ColorNo;
                LineColor = LineStitchP.LineColor;
                blnUnderlay = LineStitchP.blnUnderlay;
                StartP = LineStitchP.StartP;
                EndP = LineStitchP.EndP;
                LineStitchLength = LineStitchP.LineStitchLength;
                LineStitchTimes = LineStitchP.LineStitchTimes;
                LineZigWidth = LineStitchP.LineZigWidth;
                LineZigDensity = LineStitchP.LineZigDensity;
                LineTripleStitchLength = LineStitchP.LineTripleStitchLength;
                Motif_h = LineStitchP.Motif_h;
                Motif_w = LineStitchP.Motif_w;
                n_Motif_w = LineStitchP.n_Motif_w;
                n_Motif_h = LineStitchP.n_Motif_h;
                LineMotifDistance = LineStitchP.LineMotifDistance;
                LineMotifLength = LineStitchP.LineMotifLength;
                Flip_H = LineStitchP.Flip_H;
                Flip_V = LineStitchP.Flip_V;
                MotifPath = LineStitchP.MotifPath;
                MotifName = LineStitchP.MotifName;
                MotifType = LineStitchP.MotifType;
                EVStitchLength = LineStitchP.EVStitchLength;
                EVStrokeRange = LineStitchP.EVStrokeRange;
                EVStrokeHeight = LineStitchP.EVStrokeHeight;
                EVStitchTimes = LineStitchP.EVStitchTimes;
                EVStrokeTimes = LineStitchP.EVStrokeTimes;
                EVDirection = LineStitchP.EVDirection;
                EVType = LineStitchP.EVType;
            }
        }

        /// <summary>
        /// Settings for one applique step. default(AppliqueStitchPara) has every number zero and
        /// AppliqueStitchType NONE, because NONE is 0; the int constructors set the values below
        /// instead.
        /// </summary>
        public struct AppliqueStitchPara
        {
            public AppliqueStitchOptionType AppliqueStitchType;
            public Double LineStitchLength;
            public int LineStitchTimes;
            public Double EVStitchLength;
            public Double EVStrokeRange;
            public Double EVStrokeHeight;
            public int EVStitchTimes;
            public int EVStrokeTimes;
            public int EVDirection;
            public int EVType;
            public Double LineZigWidth;
            public Double LineZigDensity;

            /// <summary>
            /// AppliqueStep only chooses LineZigDensity: 3 gives 2, and any other value gives 0.5,
            /// so step 4 gets 0.5. AppliqueStitchType stays NONE. Compared with
            /// LineStitchParaDefault, LineZigWidth is 3 not 2, EVStrokeHeight 3 not 2.5, and
            /// EVDirection 1 not 0.
            /// </summary>
            public AppliqueStitchPara(int AppliqueStep)
            {
                AppliqueStitchType = AppliqueStitchOptionType.NONE;
                LineStitchLength = 2;
                LineStitchTimes = 1;
                LineZigWidth = 3;
                if (AppliqueStep == 3)
                    LineZigDensity = 2;
                else
                    LineZigDensity = 0.5;
                EVStitchLength = 2;
                EVStrokeRange = 5;
                EVStrokeHeight = 3f;
                EVStitchTimes = 1;
                EVStrokeTimes = 1;
                EVDirection = 1;
                EVType = 0;
            }

            /// <summary>
            /// Same values as the one-argument constructor, with AppliqueStitchType taken from
            /// StitchType. AppliqueStep is not checked against StitchType, so step 4 with
            /// Step3_EStitch still gets density 0.5.
            /// </summary>
            public AppliqueStitchPara(int AppliqueStep, AppliqueStitchOptionType StitchType)
            {
                AppliqueStitchType = StitchType;
                LineStitchLength = 2;
                LineStitchTimes = 1;
                LineZigWidth = 3;
                if (AppliqueStep == 3)
                    LineZigDensity = 2;
                else
                    LineZigDensity = 0.5;
                EVStitchLength = 2;
                EVStrokeRange = 5;
                EVStrokeHeight = 3f;
                EVStitchTimes = 1;
                EVStrokeTimes = 1;
                EVDirection = 1;
                EVType = 0;
            }

            /// <summary>
            /// Copies all twelve fields. Every field is a value type, so the result is independent
            /// of LP and equals a plain struct assignment.
            /// </summary>
            public AppliqueStitchPara(AppliqueStitchPara LP)
            {
                AppliqueStitchType = LP.AppliqueStitchType;
                LineStitchLength = LP.LineStitchLength;
                LineStitchTimes = LP.LineStitchTimes;
                LineZigWidth = LP.LineZigWidth;
                LineZigDensity = LP.LineZigDensity;
                EVStitchLength = LP.EVStitchLength;
                EVStrokeRange = LP.EVStrokeRange;
                EVStrokeHeight = LP.EVStrokeHeight;
                EVStitchTimes = LP.EVStitchTimes;
                EVStrokeTimes = LP.EVStrokeTimes;
                EVDirection = LP.EVDirection;
                EVType = LP.EVType;
            }
        }

        /// <summary>
        /// Points of one vector path together with per-point owner data. The struct holds two
        /// lists, so any copy shares both lists with the original. Build it with the bool
        /// constructor: default(VectorPoints) has null lists, and Count, PointList and Dispose then
        /// throw NullReferenceException.
        /// </summary>
        public struct VectorPoints : IDisposable
        {
            public List<PointF> VPoints;
            public VectorPathType VectorType;
            /// <summary>
            /// Private and reached only through PointList, which pads it to VPoints.Count before
            /// returning it.
            /// </summary>
            private List<VectorPointData> _pointData;

            public VectorPoints(Boolean blnInit)
            {
                VPoints = new List<PointF>();
                VectorType = VectorPathType.None;
                _pointData = new List<VectorPointData>();
            }

            /// <summary>Number of points in VPoints.</summary>
            public int Count { get { return VPoints.Count; } }

            /// <summary>
            /// Per-point data in step with VPoints (PointList[j] belongs to VPoints[j]); entries
            /// for points added since the last call are created here.
            /// </summary>
            public List<VectorPointData> PointList
            {
                // Adds one empty VectorPointData per missing entry, so with 5 points and 2
                // entries, three are appended. Entries are never removed or shifted. Code that
                // removes points from VPoints must remove the matching entries itself, or later
                // entries belong to the wrong points.
                get
                {
                    while (_pointData.Count < VPoints.Count) _pointData.Add(new VectorPointData());
                    return _pointData;
                }
            }

            /// <summary>
            /// Empties both lists in place. Copies of this struct share those lists, so the points
            /// vanish for every copy too. The struct stays usable, and new points can be added
            /// afterwards.
            /// </summary>
            public void Dispose()
            {
                VPoints.Clear();
                _pointData.Clear();
            }
        }

        /// <summary>IDs of the shapes a vector point came from.</summary>
        public class VectorPointData
        {
            /// <summary>
            /// Starts empty. Each VectorPointData has its own list, so entries appended by
            /// PointList never share owner IDs.
            /// </summary>
            public List<int> OwnerIDList = new List<int>();
        }

        /// <summary>
        /// Parameter sets of many blocks and outlines, one list for each kind. Like the other
        /// containers, it needs the bool constructor to get non-null lists.
        /// </summary>
        public struct StitchPara : IDisposable
        {
            public List<BlockStitchPara> BlockSPara;
            public List<LineStitchPara> LineSPara;

            public StitchPara(Boolean blnInit)
            {
                BlockSPara = new List<BlockStitchPara>();
                LineSPara = new List<LineStitchPara>();
            }

            /// <summary>
            /// Clears both lists only. The BlockStitchPara and LineStitchPara objects themselves
            /// are untouched and stay valid for anyone else holding them.
            /// </summary>
            public void Dispose()
            {
                BlockSPara.Clear();
                LineSPara.Clear();
            }
        }

        /// <summary>
        /// Stitch results of one block or outline: nested point lists and the stitch and underlay
        /// point sequences. Copies of this struct share all these lists.
        /// </summary>
        public struct StitchPointsInfo : IDisposable
        {
            public List<string> OLIdx;
            public List<List<PointF>> BC;
            public List<List<List<PointF>>> Link_BC;
            public List<clsStitchPoint> StitchPoints, UnderlayPoints;

            /// <summary>
            /// All five lists start empty. default(StitchPointsInfo) would hold null lists, and its
            /// Dispose would throw.
            /// </summary>
            public StitchPointsInfo(Boolean blnInit)
            {
                OLIdx = new List<string>();
                BC = new List<List<PointF>>();
                Link_BC = new List<List<List<PointF>>>();
                StitchPoints = new List<clsStitchPoint>();
                UnderlayPoints = new List<clsStitchPoint>();
            }

            /// <summary>
            /// Clears the inner lists of BC and Link_BC before the outer ones, so any other holder
            /// of an inner list also sees it empty; clearing only the outer list would leave those
            /// inner lists intact. The clsStitchPoint objects are only removed from the lists.
            /// </summary>
            public void Dispose()
            {
                OLIdx.Clear();
                for (int i = 0; i < BC.Count; i++)
                {
                    BC[i].Clear();
                }
                BC.Clear();
                // Link_BC has three levels: each innermost point list is cleared first, then its
                // parent list, and finally Link_BC itself.
                for (int i = 0; i < Link_BC.Count; i++)
                {
                    for (int j = 0; j < Link_BC[i].Count; j++)
                    {
                        Link_BC[i][j].Clear();
                    }
                    Link_BC[i].Clear();
                }
                Link_BC.Clear();
                StitchPoints.Clear();
                UnderlayPoints.Clear();
            }
        }

        /// <summary>
        /// Results for all blocks and all outlines, one StitchPointsInfo per entry.
        /// </summary>
        public struct StitchPoints : IDisposable
        {
            public List<StitchPointsInfo> StitchPoints_Block;
            public List<StitchPointsInfo> StitchPoints_Outline;

            /// <summary>
            /// Both lists start empty. default(StitchPoints) would hold null lists, and its Dispose
            /// would throw NullReferenceException.
            /// </summary>
            public StitchPoints(Boolean blnInit)
            {
                StitchPoints_Block = new List<StitchPointsInfo>();
                StitchPoints_Outline = new List<StitchPointsInfo>();
            }

            public void Dispose()
            {
                // StitchPoints_Block[i] returns a copy of the stored struct, but the copy holds
                // the same lists, so its Dispose empties the stored entry's lists as well.
                for (int i = 0; i < StitchPoints_Block.Count; i++)
                {
                    StitchPoints_Block[i].Dispose();
                }
                // The list is cleared only after each entry has been disposed; clearing it first
                // would leave nothing for the loop to reach.
                StitchPoints_Block.Clear();

                for (int i = 0; i < StitchPoints_Outline.Count; i++)
                {
                    StitchPoints_Outline[i].Dispose();
                }
                StitchPoints_Outline.Clear();
            }
        }

        /// <summary>
        /// NONE is 0, NoStitch 1, and Step1_RunningStitch to Step4_ZigzagStitch are 2 to 9. Each
        /// later name shares its target's number, so a switch cannot list both an alias and its
        /// target as case labels, and Enum.ToString on such a value cannot be relied on to return a
        /// particular one of the names.
        /// </summary>
        public enum AppliqueStitchOptionType
        {
            NONE,
            NoStitch,
            Step1_RunningStitch,//行縫
            Step2_RunningStitch,//行縫
            Step3_EStitch,//貼邊縫
            Step3_VStitch,//V字縫
            Step3_ZigzagStitch,//之字縫
            Step4_EStitch,//貼邊縫
            Step4_VStitch,//V字縫
            Step4_ZigzagStitch,//之字縫

            // Names of the applique generator (clsAppliqueStitchGenerator) for the same steps:
            // tacking, stay stitch, border stitch, cover stitch.
            RunningStitch = Step1_RunningStitch,
            FollowPolylineStitch = Step2_RunningStitch,
            EnvelopeStitch = Step3_EStitch,
            EnvelopeStitch2 = Step3_VStitch,
            LineZigzag = Step3_ZigzagStitch,
            Euro_Letter = Step4_EStitch,
            VType = Step4_VStitch,
            /// <summary>
            /// LineZigzag_Double is Step4_ZigzagStitch (9) and LineZigzag is Step3_ZigzagStitch
            /// (6), so the step decides which number is stored.
            /// </summary>
            LineZigzag_Double = Step4_ZigzagStitch
        };

        /// <summary>
        /// Values 0 to 9 are the listed kinds; every later name reuses one of them. A block set to
        /// Realistic therefore compares equal to Vertical, and Type_EndRun_Stitch equals
        /// FillStitchType2.
        /// </summary>
        public enum BlockStitchDetailType
        {
            NONE,
            CrossStitchType1,
            CrossStitchType2,
            FillStitchType1,                //弓型: rows back and forth
            FillStitchType2,                //Z型: rows one way, a run back at the row ends
            Horizontal,
            Vertical,
            車絞_雙,
            StraightStitch,
            SatinLineTexChangeButton,

            Default = NONE,
            OtherAreafillStitch = FillStitchType1,
            /// <summary>
            /// CIRCLE, OtherAreafillStitch and Type_Normal_Stitch all equal FillStitchType1 (3), so
            /// a test for any of them is also true for the others.
            /// </summary>
            CIRCLE = FillStitchType1,
            Type_Normal_Stitch = FillStitchType1,
            Type_EndRun_Stitch = FillStitchType2,
            W_motif = SatinLineTexChangeButton,
            Realistic = Vertical,
            顺序竖针 = Vertical
        }

        /// <summary>
        /// NONE to CIS are 0 to 15, and the names after them are aliases of those numbers. A field
        /// only holds the number, so a field set to Key cannot be told apart from one set to
        /// FixedPath.
        /// </summary>
        public enum BlockStitchOptionType
        {
            NONE,
            NoStitch,
            CrossStitch,//打叉縫
            FillStitch,//填圖縫
            RadialStitch,//放射縫
            ConcentricCircleStitch,//同心圓
            MotifStitch,//自訂圖案縫
            SatinStitch,//滿針
            SymmetryStitch,//對稱繡
            FixedPath,//固定背景 (FillStitch generator)
            Running,//順向回針 (FillStitch generator)
            ShiftStitch,
            RandomStitch,
            ZigzagStitch,
            RunningEmbroidery,
            Spiral,
            CIS,//横跨切割缝法

            // Other names of the same stitch types. The generator dispatch
            // (PicStitch clsFunction.SetStitchPara) reads FixedPath, Running, Cross, Radial,
            // Circle and Motif; the settings form and StitchUnit write the names below.
            None = NONE,
            NoUse = NONE,
            OFF = NONE,
            順時針 = NONE,
            Hollow = NoStitch,
            NoFill = NoStitch,
            Cross = CrossStitch,
            Radial = RadialStitch,
            Triangle = RadialStitch,        // has a centre point, as Circle
            Circle = ConcentricCircleStitch,
            CircleStitch = ConcentricCircleStitch,
            Motif = MotifStitch,
            // The settings form stores its "No Stitch" item as FillStitch; StitchUnit skips it as
            // ShapeFilling (GenStitches) and as Erasure (GenStitchSteps) and draws it as
            // ExcludeAllRegion.
            Erasure = FillStitch,
            /// <summary>
            /// Erasure, ShapeFilling and ExcludeAllRegion equal FillStitch (3), so a check for any
            /// of them is also true for a block set to FillStitch; this value alone cannot tell the
            /// two apart.
            /// </summary>
            ShapeFilling = FillStitch,
            ExcludeAllRegion = FillStitch,
            Fix = FixedPath,
            Key = FixedPath,
            ComplexFillStitch = Running,
            NormalFill = Running,
            Type_Outline = Running,         // block passes of the fill underlay
            ZigZag = ZigzagStitch,
            Modification = ZigzagStitch,
            Bead = Spiral,
            // The pattern blocks' own fill (shapeBezierBlock, shapePolylineBlock): across the block
            // between its two sides, split at the start and end marks (clsPatternBlockData).
            Medium = CIS,
            内向直平绣 = CIS
        }

        /// <summary>
        /// Easy is 0, Medium 1 and Dense 2. The default structs start at Medium, and Standard and
        /// Density_60Percent are that same value.
        /// </summary>
        public enum FillStitchUnderlayDense
        {
            Easy,
            Medium,
            Dense,

            // Underlay row gap 70, 50 and 30 (Underlay_Block).
            Density_Default = Easy,
            Density_60Percent = Medium,
            Density_30Percent = Dense,
            Standard = Medium
        }

        /// <summary>
        /// NONE to 蜈蚣 are 0 to 20, and later names reuse those numbers; Normal and
        /// Type_Block_and_Choled both equal OutlineZigzag (4). NONE and None differ only in case:
        /// they are separate identifiers with one value, so case-insensitive parsing gives the same
        /// number either way.
        /// </summary>
        public enum FillStitchUnderlayType
        {
            NONE,
            Outline,
            Zigzag,
            Piping,
            OutlineZigzag,
            OutlinePip,                     //外輪廓_貼邊
            OutlinePipingCross,             //外輪廓_貼邊_交叉
            CenterRunUnderlay,
            SimulatedContour,
            contour,
            cross,
            grid_h,
            grid_v,
            Reverse_Column,
            Reverse_Column_Offset,
            Reverse_Row_Offset,
            紋柱,
            芽,
            傘狀,
            柵狀,
            蜈蚣,

            // Names of the fill underlay (PicStitch Underlay_Block) for the same kinds.
            None = NONE,
            Type_None = NONE,
            Type_Outline = Outline,
            Type_Block_Asyn = Piping,
            Type_Block_and_Choled = OutlineZigzag,
            Normal = OutlineZigzag,         // the underlay the settings form sets
            Type_Block_and_Asyn = OutlinePip,
            Type_Concentric90 = OutlinePipingCross,
            单层 = CenterRunUnderlay
        }

        /// <summary>
        /// NONE to SideWalk are 0 to 13, and the rest are aliases. OutLine and Outline are both
        /// NoStitch (1), not an outline stitch, so a test for LineStitchType == Outline is a test
        /// for no stitch.
        /// </summary>
        public enum LineStitchOptionType
        {
            NONE,
            NoStitch,
            RunningStitch,//平針線
            ZigzagStitch,//之字線
            TripleStitch,//三重針
            MotifStitch,//自訂圖案縫
            EVStitch,//EV縫
            BeanStitch,
            WaveStitch,
            LaidWork,//平舖
            LightOutline,//輕型外形
            CustomBreakPoint,//客製化斷點
            VectorStitch,//程式輸出
            SideWalk,

            // Other names of the same stitch types. The generator dispatch
            // (PicStitch clsFunction.SetStitchPara) reads Running, Zigzag, Triple, Motif and EV.
            None = NONE,
            Null = NONE,
            NoUse = NONE,
            OFF = NONE,
            // The settings form stores its "No Stitch" item as OutLine; StitchUnit skips it as
            // FlatShape (GenStitches) and as Eraser (GenStitchSteps).
            OutLine = NoStitch,
            Outline = NoStitch,
            FlatShape = NoStitch,
            Eraser = NoStitch,
            UnSelected = NoStitch,
            Hollow = NoStitch,
            NoLine = NoStitch,
            Running = RunningStitch,
            Stitch = RunningStitch,
            LSType_STEPLENGTH = RunningStitch,
            Natural = RunningStitch,
            Plain = RunningStitch,
            LSO_HandStitch = RunningStitch,
            Zigzag = ZigzagStitch,
            /// <summary>
            /// ZigZag and Zigzag differ only in case, and both equal ZigzagStitch (3).
            /// </summary>
            ZigZag = ZigzagStitch,
            InvisibleStitch = ZigzagStitch,
            LSO_SatinThree = ZigzagStitch,
            Vermiculated = ZigzagStitch,
            直平绣 = ZigzagStitch,
            Triple = TripleStitch,
            Motif = MotifStitch,
            EV = EVStitch,
            PStitch = EVStitch
        }

        /// <summary>
        /// None to Spline are 0 to 10, and the rest alias None, Line (1), Bezier (2) or Ellipse
        /// (4). CURVE, COMMAND_CURVE and VectorPath_BSpline map to Bezier, not to Curve (3), and
        /// NaturalCubic maps to Line.
        /// </summary>
        public enum VectorPathType
        {
            None,
            Line,
            Bezier,
            Curve,
            Ellipse,
            Closed,
            POINT,
            SEPS,
            TroughStitchSensor,
            LongStitch,
            Spline,                         // cardinal spline through the points

            // Other names of the same path kinds. Point lists of straight segments (also
            // flattened curves) are Line; lists of cubic Bezier points (3n+1) are Bezier.
            UnDefined = None,
            LINE = Line,
            line = Line,
            VP_Line = Line,
            lineSimple = Line,
            Linear = Line,
            LineIdx = Line,
            Polyline = Line,
            Polylines = Line,
            Type_Polyline = Line,
            NaturalCubic = Line,
            Straight_Line = Line,
            SegmentPath = Line,
            VectorPath_BLine = Line,
            VT_Polygon = Line,
            Path = Line,
            OPEN = Line,
            Shape = Line,
            Graphing = Line,
            ENDPATH = Line,
            BEZIER = Bezier,
            bezier = Bezier,
            VP_BC = Bezier,
            lineBezier = Bezier,
            Type_Bezier = Bezier,
            Bezier_Curve = Bezier,
            VectorPath_Bezier = Bezier,
            VectorPath_BSpline = Bezier,
            Beziers = Bezier,
            BezierPath = Bezier,
            CURVE = Bezier,
            COMMAND_CURVE = Bezier,
            vpEllipse = Ellipse,
            Ellipse_Cycl_Arc = Ellipse
        }

        /// <summary>
        /// Kind of a block of a text pattern (shapeTextPattern compares it, cast to byte, with
        /// the stored block type; 3 is a Bezier line there).
        /// </summary>
        public enum VectorType : byte
        {
            /// <summary>
            /// Values are explicit and 3 is skipped, so casting the byte 3 to VectorType gives a
            /// value with no name here: Enum.IsDefined reports it undefined, and a switch over
            /// these names falls to its default.
            /// </summary>
            BEZIER = 0,
            LINE = 1,
            RECTANGLE = 2,
            POLYLINE = 4
        }

        /// <summary>
        /// Same picture without a border, as the stitch settings dialog shows it.
        /// </summary>
        public static Bitmap ConvertFeatherPatternToBMP(int[] pattern, int w, int h)
        {
            return ConvertFeatherPatternToBMP(pattern, w, h, false);
        }

        //logo產生一張代表圖用的，產生羽化圖案
        public static Bitmap ConvertFeatherPatternToBMP(int[] pattern, int w, int h, bool DrawBorder)
        {
            // Any exception from this block, such as one from an empty pattern or a non-positive w
            // or h, is rethrown as a plain Exception carrying only the original message.
            try
            {
                // The caller receives and owns this Bitmap. w and h must be positive, or the
                // Bitmap constructor throws.
                Bitmap BMP = new Bitmap(w, h);
                Graphics g = Graphics.FromImage(BMP);
                Pen P = new Pen(Color.Black, 1);
                // The background is filled first, so pixels not covered by a bar or the border are
                // white rather than the new bitmap's transparent black.
                g.Clear(Color.White);

                // The rectangle spans 0 to w-1 and 0 to h-1, so its right and bottom edges fall on
                // the last pixel column and row; using w and h would put them just outside the
                // bitmap.
                if (DrawBorder)
                    g.DrawRectangle(new Pen(Color.LightGray), 0, 0, w - 1, h - 1);
                // k walks the pattern and wraps to 0 at its end, so a short pattern repeats across
                // the width. With 3 values and w = 20, bars at x = 1, 3, ..., 19 use entries 0, 1,
                // 2, 0, 1, 2 and so on.
                int k = 0;

                // One bar in every second column, starting at x = 1, with a white column between
                // bars. If w is 1 or less the loop never runs, so even a null pattern then returns
                // a blank bitmap.
                for (int i = 1; i < w; i += 2)
                {
                    // With an empty pattern this resets k to 0, and pattern[0] then throws
                    // IndexOutOfRangeException, which the catch rethrows. A null pattern throws
                    // here as soon as the loop runs.
                    if (k >= pattern.Length)
                        k = 0;

                    // Each value is a percentage of the height, measured from the bottom. With h =
                    // 40 and a value of 25, y1 = 40 * 75 / 100 = 30, so the bar covers y 30 to 40.
                    // A value of 100 gives y1 = 0 (full height), and 0 gives y1 = h, a line lying
                    // outside the bitmap. Values above 100 or below 0 reach past the top or bottom
                    // and are clipped.
                    int y1 = h * (100 - pattern[k]) / 100;

                    // The line starts at y = h, one row below the last pixel row h-1, so after
                    // clipping every bar reaches exactly to the bottom edge.
                    g.DrawLine(P, i, h, i, y1);
                    k++;
                }

                return BMP;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

    }
}
