/*
 * Converts embroidery stitch settings in both directions between the stitch object model and flat
 * parameter records, and gathers generated stitch points from built stitch objects.
 * ConvertStitchPara reads a BlockStitch or OutlineStitch, casts it by its StitchType to the
 * matching subclass, and copies that subclass's fields plus the shared colour and start/end data
 * into a record seeded by StitchParaScale(..., 10). SetStitchPara goes the other way: it builds a
 * fresh subclass instance around the given contours and fills it from the record, and for motifs
 * it also computes the resized and flipped motif paths. SetStitchPoints then copies an
 * already-built object's stitch and underlay points into a StitchPointsInfo passed by ref. Static
 * fields shared across the class hold a timer, thresholds, pan values and geometry caches.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using CommonLib;
using static CommonLib.ZH_StitchGlobal;
using System.Diagnostics;
namespace PicStitch
{
    public partial class clsFunction
    {

        #region 全域變數

        /// <summary>
        /// One Stopwatch is shared by every caller of the class, so starting, stopping or resetting
        /// it from one place changes what every other reader sees.
        /// </summary>
        public static Stopwatch sw = new Stopwatch();

        /// <summary>
        /// A mutable public static, so any assignment applies to every later corner test in the
        /// process; its unit is not fixed by this declaration.
        /// </summary>
        public static double Corner_thres = 140;      //轉彎判定閥值
        /// <summary>
        /// LineSection_None is -1, so a zero-initialised field or default(LineSectionState) reads
        /// as LineSection_IN rather than None; code that needs "undefined" must assign None
        /// explicitly.
        /// </summary>
        internal enum LineSectionState   //給穿線過程中判島認用(牽涉到穿線過程中判斷島嶼處理方式)
        {
            LineSection_None = -1,          //無定義    
            LineSection_IN = 0,             //在島嶼內
            LineSection_ON = 1,             //重疊在島嶼
            LineSection_OUT = 2,            //在島嶼外
            LineSection_INON = 3            //內部判斷過,這一段是在島嶼內
        }
        /// <summary>
        /// A small value type pairing two floats with an int flag; copies are independent, so
        /// changing a copied complx leaves the original untouched.
        /// </summary>
        internal struct complx
        {
            internal float real;//設定x
            internal float img;//設定y
            /// <summary>
            /// Held as an int rather than a bool, and nothing here limits which values it may take.
            /// </summary>
            internal int iscomplex;
        }

        /// <summary>
        /// The static initializer evaluates this once, storing the pixel value that ConvertToPixel
        /// returned for 20 at that moment as a float; it is never recomputed afterwards.
        /// </summary>
        public static float RunningStep = Convert.ToSingle(ConvertToPixel(20d));
        /// <summary>
        /// PointF is a value type, so assigning Pan_def to Pan copies the coordinates, and later
        /// edits to Pan leave this default unchanged.
        /// </summary>
        public static PointF Pan_def = new PointF(50f, 50f); //刺繡機拉布預設值
        public static PointF Pan = new PointF(50f, 50f);     //刺繡機軸移動過程中cache值，NT刺繡機固定為此值，也就是只有一個原點不會動

        /// <summary>
        /// These caches start empty and last for the life of the process; the methods below neither
        /// fill them nor clear them.
        /// </summary>
        internal static List<PointF> IntersectP1 = new List<PointF>();
        internal static List<PointF> IntersectP2 = new List<PointF>();
        internal static List<PointF> IntersectP3 = new List<PointF>();
        internal static List<List<PointF>> Normal_Lines = new List<List<PointF>>();
        internal static List<GraphicsPath> corner_circle = new List<GraphicsPath>();

        #endregion

        #region 轉換函式
        /// <summary>
        /// 傳入方式為以元件方式傳入，才能讀出以Object型態存在Collection的資料
        /// </summary>
        /// <param name="BPara"></param>
        /// <returns></returns>
        internal static BlockStitchPara ConvertStitchPara(BlockStitch BPara)
        {
            // Every failure, including an InvalidCastException from a StitchType that does not
            // match the object's real class, is rethrown as a plain Exception with the same
            // message and the original as InnerException. Callers that need the specific exception
            // type must inspect InnerException.
            try
            {
                // The record starts from constructor defaults and is then passed through
                // StitchParaScale with 10. Any field a case below does not copy keeps that scaled
                // default. For example, a Cross block keeps the default StitchGauge, because only
                // CrossStitchGauge and StitchDetailType are copied for it.
                BlockStitchPara BP = new BlockStitchPara(true);
                BP = StitchParaScale(BP, 10);
                // The type is copied before the switch, so even an unlisted type that falls to
                // default keeps its StitchType in the record.
                BP.BlockStitchType = BPara.StitchType;
                switch (BPara.StitchType)
                {
                    case BlockStitchOptionType.FixedPath: //固定背景
                        // When BPara's runtime type is exactly FillStitch, Convert.ChangeType
                        // returns the same instance, so this behaves as a cast and every read
                        // below comes from the caller's object.
                        FillStitch FixedP_BP = (FillStitch)Convert.ChangeType(BPara, typeof(FillStitch));
                        BP.StitchDetailType = FixedP_BP.FillStitchType;
                        // The angle is converted on the way into the record, but SetStitchPara
                        // copies StitchAngle back without converting it. After a round trip the
                        // object therefore holds the converted value.
                        BP.StitchAngle = ConvertToSystemAngle(FixedP_BP.StitchAngle);
                        BP.StitchGauge = FixedP_BP.StitchGauge;
                        BP.StitchLength = FixedP_BP.StitchLength;
                        BP.StitchFrequency = FixedP_BP.StitchFrequency;
                        BP.StitchLengthMax = FixedP_BP.StitchLengthMax;
                        BP.StitchLengthMin = FixedP_BP.StitchLengthMin;
                        BP.StitchPullcompensation = FixedP_BP.StitchPullcompensation;
                        BP.FeatherSide1 = FixedP_BP.FeatherSide1;
                        BP.FeatherSide2 = FixedP_BP.FeatherSide2;
                        BP.FeatherPattern1 = FixedP_BP.FeatherPattern1;
                        BP.FeatherPattern2 = FixedP_BP.FeatherPattern2;
                        BP.FeatherLength1 = FixedP_BP.FeatherLength1;
                        BP.FeatherLength2 = FixedP_BP.FeatherLength2;
                        BP.FeatherName1 = FixedP_BP.FeatherName1;
                        BP.FeatherName2 = FixedP_BP.FeatherName2;
                        BP.FeatherType1 = FixedP_BP.FeatherType1;
                        BP.FeatherType2 = FixedP_BP.FeatherType2;
                        // Underlay type and density are copied only when the block's flag is set
                        // and its type is not None. Otherwise the record keeps its default
                        // underlay values, while blnUnderlay itself is still copied after the
                        // switch.
                        if (BPara.blnUnderlay && FixedP_BP.UnderlayType != FillStitchUnderlayType.None) //是否打底?
                        {
                            BP.UnderlayType = FixedP_BP.UnderlayType;
                            BP.UnderlayDense = FixedP_BP.UnderlayDense;
                        }
                        break;
                    // Running blocks are also FillStitch objects and copy exactly the same field
                    // set as FixedPath; only BlockStitchType tells the two apart.
                    case BlockStitchOptionType.Running:  //順向回針
                        FillStitch Runing_BP = (FillStitch)Convert.ChangeType(BPara, typeof(FillStitch));
                        BP.StitchDetailType = Runing_BP.FillStitchType;
                        BP.StitchAngle = ConvertToSystemAngle(Runing_BP.StitchAngle);
                        BP.StitchGauge = Runing_BP.StitchGauge;
                        BP.StitchLength = Runing_BP.StitchLength;
                        BP.StitchFrequency = Runing_BP.StitchFrequency;
                        BP.StitchLengthMax = Runing_BP.StitchLengthMax;
                        BP.StitchLengthMin = Runing_BP.StitchLengthMin;
                        BP.StitchPullcompensation = Runing_BP.StitchPullcompensation;
                        BP.FeatherSide1 = Runing_BP.FeatherSide1;
                        BP.FeatherSide2 = Runing_BP.FeatherSide2;
                        BP.FeatherPattern1 = Runing_BP.FeatherPattern1;
                        BP.FeatherPattern2 = Runing_BP.FeatherPattern2;
                        BP.FeatherLength1 = Runing_BP.FeatherLength1;
                        BP.FeatherLength2 = Runing_BP.FeatherLength2;
                        BP.FeatherName1 = Runing_BP.FeatherName1;
                        BP.FeatherName2 = Runing_BP.FeatherName2;
                        BP.FeatherType1 = Runing_BP.FeatherType1;
                        BP.FeatherType2 = Runing_BP.FeatherType2;
                        if (BPara.blnUnderlay && Runing_BP.UnderlayType != FillStitchUnderlayType.None) //是否打底?
                        {
                            BP.UnderlayType = Runing_BP.UnderlayType;
                            BP.UnderlayDense = Runing_BP.UnderlayDense;
                        }
                        break;
                    case BlockStitchOptionType.Cross:   //交叉條紋
                        // For cross blocks only the gauge and the sub-type are carried over; the
                        // fill and feather fields keep their scaled defaults.
                        CrossStitch Cross_BP = (CrossStitch)Convert.ChangeType(BPara, typeof(CrossStitch));
                        BP.CrossStitchGauge = Cross_BP.CrossStitchGauge;
                        BP.StitchDetailType = Cross_BP.CrossStitchType; //判斷子類別
                        break;
                    case BlockStitchOptionType.Motif:       //圖形填算
                        MotifStitch Motif_BP = (MotifStitch)Convert.ChangeType(BPara, typeof(MotifStitch));
                        // Motif width, height and their n_ counterparts are copied as they are;
                        // the angle is converted the same way as the fill angle above.
                        BP.Motif_h = Motif_BP.h;
                        BP.Motif_w = Motif_BP.w;
                        BP.n_Motif_h = Motif_BP.n_h;
                        BP.n_Motif_w = Motif_BP.n_w;
                        BP.MotifHDistance = Motif_BP.MotifHDistance;
                        BP.MotifVDistance = Motif_BP.MotifVDistance;
                        BP.MotifAngle = ConvertToSystemAngle(Motif_BP.MotifAngle);
                        BP.Flip_H = Motif_BP.Flip_H;
                        BP.Flip_V = Motif_BP.Flip_V;
                        BP.MotifLength = Motif_BP.MotifLength;
                        // new List<PointF> copies the points, and PointF is a value type, so later
                        // edits to the record's path cannot change the source object's path. A
                        // null MotifPath throws ArgumentNullException, which reaches the catch
                        // below.
                        BP.MotifPath = new List<PointF>(Motif_BP.MotifPath);
                        BP.MotifName = Motif_BP.MotifName;
                        BP.MotifType = Motif_BP.MotifType;
                        BP.MotifOffset = Motif_BP.MotifOffset;
                        break;
                    case BlockStitchOptionType.Radial:   //放射狀
                        // Radial and Circle both write their centre into the same CenterP field of
                        // the record.
                        RadialStitch Radial_BP = (RadialStitch)Convert.ChangeType(BPara, typeof(RadialStitch));
                        BP.RadialDensity = Radial_BP.RadialDensity;
                        BP.RadialLength = Radial_BP.RadialLength;
                        BP.CenterP = Radial_BP.CenterP;
                        break;
                    case BlockStitchOptionType.Circle:  //同心圆
                        CircleStitch Circle_BP = (CircleStitch)Convert.ChangeType(BPara, typeof(CircleStitch));
                        BP.CircleLength = Circle_BP.CircleLength;
                        BP.CircleGauge = Circle_BP.CircleGauge;
                        BP.CenterP = Circle_BP.CenterP;
                        break;
                    // Any other StitchType copies no type-specific data; the record gets only the
                    // common fields below.
                    default:
                        break;
                }
                // These common fields are copied for every type after the switch; BeginP on the
                // object becomes StartP on the record.
                BP.StartP = BPara.BeginP;
                BP.EndP = BPara.EndP;
                BP.BrandName = BPara.BrandName;
                BP.ColorName = BPara.ColorName;
                BP.ColorNo = BPara.ColorNo;
                BP.BlockColor = BPara.BlockColor;
                BP.blnUnderlay = BPara.blnUnderlay;

                return BP;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message, e);
            }
        }

        /// <summary>
        /// This is the outline counterpart of the block conversion. It switches on the type already
        /// copied into LP, and because the switch has no default, any other type produces a record
        /// with only the common fields.
        /// </summary>
        internal static LineStitchPara ConvertStitchPara(OutlineStitch LPara)
        {
            try
            {
                LineStitchPara LP = new LineStitchPara(true);
                // This is the same seeding as the block version: scaled defaults survive for every
                // field the matching case does not overwrite.
                LP = StitchParaScale(LP, 10);
                LP.LineStitchType = LPara.StitchType;
                switch (LP.LineStitchType)
                {
                    case LineStitchOptionType.Running:          //實心-平針
                        RunningStitch RunningP = (RunningStitch)System.Convert.ChangeType(LPara, typeof(RunningStitch));
                        LP.LineStitchLength = RunningP.LineStitchLength;
                        LP.LineStitchTimes = RunningP.LineStitchTimes;
                        break;
                    case LineStitchOptionType.Triple:          //實心-三重縫
                        TripleStitch TripleP = (TripleStitch)System.Convert.ChangeType(LPara, typeof(TripleStitch));
                        LP.LineTripleStitchLength = TripleP.LineTripleStitchLength;
                        break;
                    case LineStitchOptionType.Zigzag:          //實心-鋸齒
                        ZigzagStitch ZigZagP = (ZigzagStitch)System.Convert.ChangeType(LPara, typeof(ZigzagStitch));
                        LP.LineZigWidth = ZigZagP.LineZigWidth;
                        LP.LineZigDensity = ZigZagP.LineZigDensity;
                        break;
                    case LineStitchOptionType.EV:          //實心-雷射呼線
                        EVStitch EVP = (EVStitch)System.Convert.ChangeType(LPara, typeof(EVStitch));
                        LP.EVStrokeRange = EVP.EVStrokeRange;
                        LP.EVStitchLength = EVP.EVStitchLength;
                        LP.EVStrokeHeight = EVP.EVStrokeHeight;
                        LP.EVStitchTimes = EVP.EVStitchTimes;
                        LP.EVStrokeTimes = EVP.EVStrokeTimes;
                        // The enums are reduced to ints: Outside maps to 0 and any other direction
                        // to 1, EType maps to 0 and any other type to 1. SetStitchPara maps 0 back
                        // to Outside or EType and any other value to Inside or VType.
                        if (EVP.EVDirection == EVStitch.EVDirectionOptionType.Outside) LP.EVDirection = 0; else LP.EVDirection = 1;
                        if (EVP.EVType == EVStitch.EVOptionType.EType) LP.EVType = 0; else LP.EVType = 1;
                        break;
                    case LineStitchOptionType.Motif:
                        // Unlike block motifs, outline motifs carry no angle or offset; spacing
                        // and length come from LineMotifDistance and LineMotifLength.
                        MotifOutlineStitch MotifP = (MotifOutlineStitch)System.Convert.ChangeType(LPara, typeof(MotifOutlineStitch));
                        LP.Motif_h = MotifP.h;
                        LP.Motif_w = MotifP.w;
                        LP.n_Motif_h = MotifP.n_h;
                        LP.n_Motif_w = MotifP.n_w;
                        LP.LineMotifDistance = MotifP.LineMotifDistance;
                        LP.LineMotifLength = MotifP.LineMotifLength;
                        LP.Flip_H = MotifP.Flip_H;
                        LP.Flip_V = MotifP.Flip_V;
                        LP.MotifName = MotifP.MotifName;
                        LP.MotifType = MotifP.MotifType;
                        LP.MotifPath = new List<PointF>(MotifP.MotifPath);
                        break;
                }
                LP.StartP = LPara.BeginP;
                LP.EndP = LPara.EndP;
                LP.BrandName = LPara.BrandName;
                LP.ColorName = LPara.ColorName;
                LP.ColorNo = LPara.ColorNo;
                LP.LineColor = LPara.LineColor;
                LP.blnUnderlay = LPara.blnUnderlay;
                return LP;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message, e);
            }
        }

        /// <summary>
        /// The block object is rebuilt from scratch around the supplied contours, closed flags and
        /// linked contour groups, so the caller must pass geometry that matches the record's block.
        /// </summary>
        internal static BlockStitch SetStitchPara(BlockStitchPara BPara, List<List<PointF>> BCs, List<List<List<PointF>>> Linked_BCs, List<bool> IsClosed)
        {
            try
            {
                // This base instance is replaced in every listed case. A BlockStitchType with no
                // case is returned as a plain BlockStitch carrying only the common fields.
                BlockStitch BS = new BlockStitch(BCs, Linked_BCs, IsClosed, BPara.BlockStitchType);
                //Convert內容需要轉型要用Name(stitch型別名稱)，不然會抓到基類別導致後面子類屬性叫用失敗
                switch (BPara.BlockStitchType)
                {
                    case BlockStitchOptionType.FixedPath: //固定背景
                        BS = new FillStitch(BCs, Linked_BCs, IsClosed, BPara.BlockStitchType); //叫用子類別建構子，將原本參數父類用先簡單帶入不進行修改

                        // ChangeType on the FillStitch just created returns that same object, so
                        // every assignment below lands on BS, which is what gets returned.
                        FillStitch FixedP_BS = (FillStitch)System.Convert.ChangeType(BS, typeof(FillStitch));
                        FixedP_BS.FillStitchType = BPara.StitchDetailType;
                        FixedP_BS.StitchAngle = BPara.StitchAngle;
                        FixedP_BS.StitchGauge = BPara.StitchGauge;
                        FixedP_BS.StitchLength = BPara.StitchLength;
                        FixedP_BS.StitchFrequency = BPara.StitchFrequency;
                        FixedP_BS.StitchLengthMax = BPara.StitchLengthMax;
                        FixedP_BS.StitchLengthMin = BPara.StitchLengthMin;
                        FixedP_BS.StitchPullcompensation = BPara.StitchPullcompensation;
                        FixedP_BS.FeatherSide1 = BPara.FeatherSide1;
                        FixedP_BS.FeatherSide2 = BPara.FeatherSide2;
                        FixedP_BS.FeatherPattern1 = BPara.FeatherPattern1;
                        FixedP_BS.FeatherPattern2 = BPara.FeatherPattern2;
                        FixedP_BS.FeatherLength1 = BPara.FeatherLength1;
                        FixedP_BS.FeatherLength2 = BPara.FeatherLength2;
                        FixedP_BS.FeatherName1 = BPara.FeatherName1;
                        FixedP_BS.FeatherName2 = BPara.FeatherName2;
                        FixedP_BS.FeatherType1 = BPara.FeatherType1;
                        FixedP_BS.FeatherType2 = BPara.FeatherType2;
                        // The same underlay test applies here as in the reading direction. When it
                        // fails, the type is forced to None so the object never keeps an underlay
                        // the flag has turned off; UnderlayDense then stays at the constructor's
                        // value.
                        if (BPara.blnUnderlay && BPara.UnderlayType != FillStitchUnderlayType.None) //是否打底?
                        {
                            FixedP_BS.UnderlayType = BPara.UnderlayType;
                            FixedP_BS.UnderlayDense = BPara.UnderlayDense;
                        }
                        else FixedP_BS.UnderlayType = FillStitchUnderlayType.None;//若是罔底非订制区段需初始化打底區
                        break;
                    case BlockStitchOptionType.Running:  //順向回針
                        // This mirrors the FixedPath case field for field, building a FillStitch
                        // that differs only in its BlockStitchType.
                        BS = new FillStitch(BCs, Linked_BCs, IsClosed, BPara.BlockStitchType);

                        FillStitch Running_BS = (FillStitch)System.Convert.ChangeType(BS, typeof(FillStitch));
                        Running_BS.FillStitchType = BPara.StitchDetailType;
                        Running_BS.StitchAngle = BPara.StitchAngle;
                        Running_BS.StitchGauge = BPara.StitchGauge;
                        Running_BS.StitchLength = BPara.StitchLength;
                        Running_BS.StitchFrequency = BPara.StitchFrequency;
                        Running_BS.StitchLengthMax = BPara.StitchLengthMax;
                        Running_BS.StitchLengthMin = BPara.StitchLengthMin;
                        Running_BS.StitchPullcompensation = BPara.StitchPullcompensation;
                        Running_BS.FeatherSide1 = BPara.FeatherSide1;
                        Running_BS.FeatherSide2 = BPara.FeatherSide2;
                        Running_BS.FeatherPattern1 = BPara.FeatherPattern1;
                        Running_BS.FeatherPattern2 = BPara.FeatherPattern2;
                        Running_BS.FeatherLength1 = BPara.FeatherLength1;
                        Running_BS.FeatherLength2 = BPara.FeatherLength2;
                        Running_BS.FeatherName1 = BPara.FeatherName1;
                        Running_BS.FeatherName2 = BPara.FeatherName2;
                        Running_BS.FeatherType1 = BPara.FeatherType1;
                        Running_BS.FeatherType2 = BPara.FeatherType2;
                        if (BPara.blnUnderlay && BPara.UnderlayType != FillStitchUnderlayType.None) //是否打底?
                        {
                            Running_BS.UnderlayType = BPara.UnderlayType;
                            Running_BS.UnderlayDense = BPara.UnderlayDense;
                        }
                        else Running_BS.UnderlayType = FillStitchUnderlayType.None;//若是罔底非订制区段需初始化打底區
                        break;
                    case BlockStitchOptionType.Cross:   //交叉條紋
                        BS = new CrossStitch(BCs, Linked_BCs, IsClosed, BPara.BlockStitchType);

                        // Only the gauge and the sub-type are set; every other CrossStitch member
                        // keeps what its constructor gave it.
                        CrossStitch Cross_BS = (CrossStitch)System.Convert.ChangeType(BS, typeof(CrossStitch));
                        Cross_BS.CrossStitchGauge = BPara.CrossStitchGauge;
                        Cross_BS.CrossStitchType = BPara.StitchDetailType; //判斷子類別
                        break;
                    case BlockStitchOptionType.Radial:   //放射狀
                        BS = new RadialStitch(BCs, Linked_BCs, IsClosed, BPara.BlockStitchType);

                        // The radial centre comes from the shared CenterP field, which the Circle
                        // case also reads.
                        RadialStitch Radial_BS = (RadialStitch)System.Convert.ChangeType(BS, typeof(RadialStitch));
                        Radial_BS.RadialDensity = BPara.RadialDensity;
                        Radial_BS.RadialLength = BPara.RadialLength;
                        Radial_BS.CenterP = BPara.CenterP;
                        break;
                    case BlockStitchOptionType.Circle:  //同心圆
                        BS = new CircleStitch(BCs, Linked_BCs, IsClosed, BPara.BlockStitchType);

                        CircleStitch Circle_BS = (CircleStitch)System.Convert.ChangeType(BS, typeof(CircleStitch));
                        Circle_BS.CircleLength = BPara.CircleLength;
                        Circle_BS.CircleGauge = BPara.CircleGauge;
                        Circle_BS.CenterP = BPara.CenterP;
                        break;
                    case BlockStitchOptionType.Motif:  //圖形
                        BS = new MotifStitch(BCs, Linked_BCs, IsClosed, BPara.BlockStitchType);

                        MotifStitch Motif_BS = (MotifStitch)System.Convert.ChangeType(BS, typeof(MotifStitch));
                        // MotifAngle is stored without conversion, so this object receives the
                        // same value that ConvertStitchPara produced with ConvertToSystemAngle.
                        Motif_BS.MotifAngle = BPara.MotifAngle;
                        Motif_BS.w = BPara.Motif_w;
                        Motif_BS.h = BPara.Motif_h;
                        Motif_BS.n_h = BPara.n_Motif_h;
                        Motif_BS.n_w = BPara.n_Motif_w;
                        Motif_BS.MotifLength = BPara.MotifLength;
                        Motif_BS.MotifHDistance = BPara.MotifHDistance;
                        Motif_BS.MotifVDistance = BPara.MotifVDistance;
                        Motif_BS.MotifOffset = BPara.MotifOffset;
                        Motif_BS.Flip_H = BPara.Flip_H;
                        Motif_BS.Flip_V = BPara.Flip_V;

                        // The path is copied before the resize call, so MotifPathResizeAndFlip
                        // works on this object's own list and cannot change the record's list.
                        Motif_BS.MotifPath = new List<PointF>(BPara.MotifPath);
                        Motif_BS.MotifName = BPara.MotifName;
                        Motif_BS.MotifType = BPara.MotifType;
                        // This call must come after every field above is set, because it reads
                        // length, size, counts, flips and path from Motif_BS. The three turned
                        // paths are passed by ref, which makes them fields, and the method can
                        // replace them on the object. The length is converted to pixels first.
                        MotifPathResizeAndFlip(ConvertToPixel(Motif_BS.MotifLength), Motif_BS.w, Motif_BS.h, Motif_BS.MotifPath, Motif_BS.Flip_H, Motif_BS.Flip_V, Motif_BS.n_w, Motif_BS.n_h, ref Motif_BS.TurnedMotifPath, ref Motif_BS.TurnedMotifPath_Odd, ref Motif_BS.TurnedMotifPath_Even);
                        break;
                }
                // These common fields are set on whichever instance BS now refers to, including
                // the plain base object kept for unlisted types. StartP on the record becomes
                // BeginP.
                BS.BrandName = BPara.BrandName;
                BS.ColorName = BPara.ColorName;
                BS.ColorNo = BPara.ColorNo;
                BS.BlockColor = BPara.BlockColor;
                BS.blnUnderlay = BPara.blnUnderlay;
                BS.BeginP = BPara.StartP;
                BS.EndP = BPara.EndP;
                return BS;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message, e);
            }

        }

        /// <summary>
        /// The outline object is rebuilt around the single point list BCs. Types with no case, such
        /// as None or Null, return the base OutlineStitch built first, with only the common fields
        /// set.
        /// </summary>
        internal static OutlineStitch SetStitchPara(LineStitchPara LPara, List<PointF> BCs)
        {
            try
            {
                OutlineStitch LS = new OutlineStitch(BCs, LPara.LineStitchType);
                switch (LPara.LineStitchType)
                {
                    case LineStitchOptionType.Running:          //實心-平針
                        // Each case replaces LS with the matching subclass before setting fields,
                        // so the returned object's runtime class matches LineStitchType.
                        LS = new RunningStitch(BCs, LPara.LineStitchType);
                        RunningStitch RunningP = (RunningStitch)System.Convert.ChangeType(LS, typeof(RunningStitch));
                        RunningP.LineStitchLength = LPara.LineStitchLength;
                        RunningP.LineStitchTimes = LPara.LineStitchTimes;
                        break;
                    case LineStitchOptionType.Zigzag:          //實心-鋸齒
                        LS = new ZigzagStitch(BCs, LPara.LineStitchType);
                        ZigzagStitch ZigzagP = (ZigzagStitch)System.Convert.ChangeType(LS, typeof(ZigzagStitch));
                        ZigzagP.LineZigDensity = LPara.LineZigDensity;
                        ZigzagP.LineZigWidth = LPara.LineZigWidth;
                        break;
                    case LineStitchOptionType.Triple:          //實心-三重縫
                        LS = new TripleStitch(BCs, LPara.LineStitchType);
                        TripleStitch TripleP = (TripleStitch)System.Convert.ChangeType(LS, typeof(TripleStitch));
                        TripleP.LineTripleStitchLength = LPara.LineTripleStitchLength;
                        break;
                    case LineStitchOptionType.Motif:  //圖形
                        LS = new MotifOutlineStitch(BCs, LPara.LineStitchType);
                        MotifOutlineStitch MotifOutlineP = (MotifOutlineStitch)System.Convert.ChangeType(LS, typeof(MotifOutlineStitch));

                        MotifOutlineP.w = LPara.Motif_w;
                        MotifOutlineP.h = LPara.Motif_h;
                        MotifOutlineP.n_h = LPara.n_Motif_h;
                        MotifOutlineP.n_w = LPara.n_Motif_w;
                        MotifOutlineP.LineMotifLength = LPara.LineMotifLength;
                        MotifOutlineP.LineMotifDistance = LPara.LineMotifDistance;
                        MotifOutlineP.Flip_H = LPara.Flip_H;
                        MotifOutlineP.Flip_V = LPara.Flip_V;
                        MotifOutlineP.MotifPath = new List<PointF>(LPara.MotifPath);
                        MotifOutlineP.MotifName = LPara.MotifName;
                        MotifOutlineP.MotifType = LPara.MotifType;
                        // As with block motifs, the size, count, flip and path fields must be set
                        // before this call, which reads them and writes the three turned paths
                        // back into the object.
                        MotifPathResizeAndFlip(ConvertToPixel(MotifOutlineP.LineMotifLength), MotifOutlineP.w, MotifOutlineP.h, MotifOutlineP.MotifPath, MotifOutlineP.Flip_H, MotifOutlineP.Flip_V, MotifOutlineP.n_w, MotifOutlineP.n_h, ref MotifOutlineP.TurnedMotifPath, ref MotifOutlineP.TurnedMotifPath_Odd, ref MotifOutlineP.TurnedMotifPath_Even);
                        break;
                    case LineStitchOptionType.EV:          //實心-雷射呼線
                        LS = new EVStitch(BCs, LPara.LineStitchType);
                        EVStitch EVP = (EVStitch)System.Convert.ChangeType(LS, typeof(EVStitch));
                        EVP.EVStrokeRange = LPara.EVStrokeRange;
                        EVP.EVStitchLength = LPara.EVStitchLength;
                        EVP.EVStrokeHeight = LPara.EVStrokeHeight;
                        EVP.EVStitchTimes = LPara.EVStitchTimes;
                        EVP.EVStrokeTimes = LPara.EVStrokeTimes;
                        // This undoes the int coding from ConvertStitchPara: only 0 gives Outside
                        // or EType, and every other value gives Inside or VType.
                        if (LPara.EVDirection == 0) EVP.EVDirection = EVStitch.EVDirectionOptionType.Outside; else EVP.EVDirection = EVStitch.EVDirectionOptionType.Inside;
                        if (LPara.EVType == 0) EVP.EVType = EVStitch.EVOptionType.EType; else EVP.EVType = EVStitch.EVOptionType.VType;
                        break;
                }
                // The common colour, underlay and endpoint data are copied last for every type,
                // including the base OutlineStitch.
                LS.BrandName = LPara.BrandName;
                LS.ColorName = LPara.ColorName;
                LS.ColorNo = LPara.ColorNo;
                LS.LineColor = LPara.LineColor;
                LS.blnUnderlay = LPara.blnUnderlay;
                LS.BeginP = LPara.StartP;
                LS.EndP = LPara.EndP;
                return LS;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message, e);
            }
        }

        /// <summary>
        /// 由Block區塊取得繡圖相關針點資訊
        /// </summary>
        /// <param name="BS"></param>
        /// <param name="Stitches"></param>
        /// <returns></returns>
        internal static Boolean SetStitchPoints(BlockStitch BS, ref StitchPointsInfo Stitches)
        {
            try
            {
                List<clsStitchPoint> AddStitches = new List<clsStitchPoint>();
                List<clsStitchPoint> AddUnderlayStitches = new List<clsStitchPoint>();
                switch (BS.StitchType)
                {
                    case BlockStitchOptionType.FixedPath://固定背景
                    case BlockStitchOptionType.Running://順向回針
                        FillStitch Fill_BS = (FillStitch)System.Convert.ChangeType(BS, typeof(FillStitch));
                        // Underlay points are collected into their own list, separate from the
                        // main stitches. This needs blnUnderlay to be set and an
                        // UnderlayStitchObject of type Underlay_Block.
                        if (Fill_BS.blnUnderlay) //先執行底線
                        {
                            Underlay_Block UBS = (Underlay_Block)Convert.ChangeType(Fill_BS.UnderlayStitchObject, typeof(Underlay_Block));
                            AddUnderlayStitches = PointsAppend(AddUnderlayStitches, ConvertToStitchPoints(UBS.Stitch_Points), true);
                        }
                        // Child blocks are appended in index order, so the order of G_StitchPoints
                        // is the order in which their stitches are output.
                        for (int i = 0; i < Fill_BS.ChildBlocks.G_StitchPoints.Count; i++)
                        {
                            AddStitches = PointsAppend(AddStitches, ConvertToStitchPoints(Fill_BS.ChildBlocks.G_StitchPoints[i]), true);
                        }

                        break;  
                    case BlockStitchOptionType.Cross://交叉條紋
                        // Cross blocks already hold clsStitchPoint items in Stitch_Points2, so
                        // those are copied straight into a new list without ConvertToStitchPoints
                        // or PointsAppend.
                        AddStitches = new List<clsStitchPoint>(BS.Stitch_Points2);
                        break;
                    case BlockStitchOptionType.Radial://輻射狀
                        RadialStitch Radial_BS = (RadialStitch)System.Convert.ChangeType(BS, typeof(RadialStitch));
                        // Radial, Circle and Motif blocks each convert their single Stitch_Points
                        // collection. Their underlay list stays empty whatever blnUnderlay says.
                        AddStitches = PointsAppend(AddStitches, ConvertToStitchPoints(Radial_BS.Stitch_Points), true);
                        break;
                    case BlockStitchOptionType.Circle:
                        CircleStitch Circle_BS = (CircleStitch)System.Convert.ChangeType(BS, typeof(CircleStitch));
                        AddStitches = PointsAppend(AddStitches, ConvertToStitchPoints(Circle_BS.Stitch_Points), true);
                        break;
                    case BlockStitchOptionType.Motif:
                        MotifStitch Motif_BS = (MotifStitch)System.Convert.ChangeType(BS, typeof(MotifStitch));
                        AddStitches = PointsAppend(AddStitches, ConvertToStitchPoints(Motif_BS.Stitch_Points), true);
                        break;
                }
                // New lists are created here, so later changes to AddStitches or
                // AddUnderlayStitches cannot reach the StitchPointsInfo. An unlisted StitchType
                // leaves both lists empty.
                Stitches.StitchPoints = new List<clsStitchPoint>(AddStitches);
                Stitches.UnderlayPoints = new List<clsStitchPoint>(AddUnderlayStitches);
                return true;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message, e);
            }
        }

        /// <summary>
        /// 由Outline區塊取得繡圖相關針點資訊
        /// </summary>
        /// <param name="OS"></param>
        /// <param name="Stitches"></param>
        /// <returns></returns>
        internal static Boolean SetStitchPoints(OutlineStitch OS, ref StitchPointsInfo Stitches)
        {
            try
            {
                List<clsStitchPoint> AddStitches = new List<clsStitchPoint>();
                List<clsStitchPoint> AddUnderlayStitches = new List<clsStitchPoint>();
                // Of the outline types, only Zigzag has an underlay read here. Running, Triple, EV
                // and Motif outlines return an empty underlay list even when blnUnderlay is set.
                if (OS.blnUnderlay && OS.StitchType == LineStitchOptionType.Zigzag)
                {
                    ZigzagStitch ZS = (ZigzagStitch)Convert.ChangeType(OS, typeof(ZigzagStitch));
                    Underlay_Outline UOS = (Underlay_Outline)Convert.ChangeType(ZS.UnderlayStitchObject, typeof(Underlay_Outline));
                    AddUnderlayStitches = PointsAppend(AddStitches, ConvertToStitchPoints(UOS.Stitch_Points), true);
                }
                // With bool operands, & evaluates both comparisons but gives the same result as
                // &&. None and Null types contribute no main stitches.
                if (OS.StitchType != LineStitchOptionType.None & OS.StitchType != LineStitchOptionType.Null)
                    AddStitches = PointsAppend(AddStitches, ConvertToStitchPoints(OS.Stitch_Points), true);

                // Both lists are copied into new instances, so the caller's StitchPointsInfo owns
                // lists that nothing in this method keeps a reference to.
                Stitches.StitchPoints = new List<clsStitchPoint>(AddStitches);
                Stitches.UnderlayPoints = new List<clsStitchPoint>(AddUnderlayStitches);
                return true;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message, e);
            }
        }


        #endregion
    }
}
