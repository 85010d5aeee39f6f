/*
 * Defines the enumerations shared across the WorkSystem namespace: drawing tools, selection modes,
 * application kinds, alignment, cloning directions, cursor kinds, undoable operation kinds and
 * text placements. Most members take implicit values counted from zero in declaration order, so
 * reordering them changes their numbers.
 */
namespace WorkSystem
{
    /// <summary>
    /// Every member carries an explicit value, running without gaps from Shape at 0 to Delete at
    /// 49.
    /// </summary>
    public enum DrawToolType
    {
        Shape = 00,
        Pointer = 01,
        SelectPoints = 02,
        Tailor = 03,
        DeleteMultiPoints = 04,
        Ruler = 05,
        ZoomIn = 06,
        ZoomOut = 07,
        StartEnd = 08,
        Rectangle = 09,
        Ellipse = 10,
        Line = 11,
        Polyline = 12,
        Curve = 13,
        Text = 14,
        TextMonogram = 15,
        Image = 16,
        Bezier = 17,
        ClosedPolyline = 18,
        ClosedBezier = 19,
        Star = 20,
        Heart = 21,
        Octagon = 22,
        Triangle = 23,
        Rhombus = 24,
        Shield1 = 25,
        Shield2 = 26,
        Pentagon = 27,
        Dart = 28,
        Water = 29,
        LineBlock = 30,
        JumpStitch = 31,
        StitchLine = 32,
        StitchBezier = 33,
        BezierBlock = 34,
        FontMarkArea = 35,
        FontSKLine = 36,
        FontSKCurve = 37,
        FontStitch = 38,
        FontStitchCurve = 39,
        FontJump = 40,
        MotifLines = 41,
        EmbossRegion = 42,
        EngraveRegion = 43,
        ClearRegion = 44,
        ImgSetter = 45,
        Picker = 46,
        Stitch = 47,
        Paint = 48,
        Delete = 49,
        /// <summary>
        /// Equals the number of tool members above it, 50, so it can serve as a count or upper
        /// bound rather than as a tool.
        /// </summary>
        NumberOfDrawTools = 50,
    }

    internal enum SelectMode
    {
        None,
		GroupSelect,
		GroupPoints,
		Move,
		Edit,
		Size,
		Rotate,
		Lock
    }

    public enum AppType
    {
        EZDesign,
        FontDesigner,
        MotifDesigner,
        MarkDesigner,
        FontPatternDesigner,
        QuiltTool,
        GraftTool,
        BlockDesigner,
        /// <summary>
        /// These four names are aliases with the same value as EZDesign, 0, so a comparison cannot
        /// tell them apart from EZDesign or from each other.
        /// </summary>
        StitchDesigner = EZDesign,
        Digitizer = EZDesign,
        Embroidery = EZDesign,
        Cross = EZDesign
    }

    public enum AlignType
    {
        /// <summary>
        /// As the first member it is the default value, 0, of an uninitialised AlignType.
        /// </summary>
        None,
        Left,
        HCenter,
        Right,
        Top,
        VCenter,
        Bottom,
    }

    public enum BHTypes
    {
        CircularStitch,
        FixWPoint,
        NormalPoint,
        FixLPoint,
    }

    public enum CloneType
    {
        Top,
        Bottom,
        Left,
        Right,
    }

    public enum CursorTypes
    {
        Image,
        Point,
        Rotate,
        Text,
        Order,
        Emboss,
        Engrave,
        Clear,
        Mark,
        Tailor,

        /// <summary>
        /// Takes the value 10, the count of the cursor kinds declared before it.
        /// </summary>
        NumberOfTypes,
    }

    public enum OPType
    {
        New, 
        Delete,
        Update,
        Move,
        Rotate, 
        Order, 
        EMBOrder,
        Flip,
        EditPt,
        AddPt,
        DeletePt,  
        ReversePts,  
        PenColor, 
        FillColor, 
        ClosePath,  
        Filled, 
        CanMark,
        ImageParameter,
        TextParameter,
        /// <summary>
        /// Numbering continues implicitly, so the quilt entries after this one start at 20.
        /// </summary>
        BlockDirection,

        //-----for quilt
        QuiltUpdate,
        QuiltDelete,
        BlockAdd,
        BlockUpdate,
    } 

    public enum TextPosition
    {
        HTopLeft,
        HTopCenter,
        HTopRight,
        HBottomLeft,
        HBottomCenter,
        HBottomRight,
        VTopLeft,
        VMiddleLeft,
        VBottomLeft,
        VTopRight,
        VMiddleRight,
        VBottomRight,
        WaterMark,
    }
}
