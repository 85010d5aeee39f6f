namespace CommonLib
{
    /// <summary>
    /// The code of one needle point (clsStitchPoint.Code). Every file reader and writer spells the
    /// codes its own way; spellings of one meaning share one value, because imported points are
    /// copied unchanged into shapeStitch and tested there and by every writer. The value is stored
    /// as Int32 in design files, so existing values must not change.
    /// Names that appear as two case labels of one switch have different values.
    /// </summary>
    public enum CodeTypes
    {
        //一般針跡
        Stitch = 0,
        STITCH = Stitch,
        StitchCode = Stitch,
        Normal = Stitch,
        NORMAL = Stitch,
        ST = Stitch,
        StitchNormal = Stitch,
        StitchOnlyRunStitch = Stitch,
        ZigZagStitch = Stitch,
        StitchLine = Stitch,        // stitched link from one block to the next
        JumpStitch = Stitch,        // fill point of a block, LongStitch in long-stitch mode
        Sewing = Stitch,
        FreeMove = Stitch,          // free-motion sewing, drawn as a line like Stitch (PTX)
        Tie = Stitch,
        Edge = Stitch,
        UnLock = Stitch,            // running point of the cut and marking generators

        //跳針
        Jump = 1,
        JUMP = Jump,
        JumpCode = Jump,
        Move = Jump,
        MOVE = Jump,
        ChangeLocation = Jump,
        Regular = Jump,             // the jump added before a block (Canvas.Create)
        No_Stitch = Jump,           // link between fill and outline, not sewn
        Lock = Jump,                // move point of the cut and marking generators
        ColorBegin = Jump,          // start of a new run after a gap (cut generator)

        //長針
        LongStitch = 2,
        LongStitchCode = LongStitch,
        LongJump = LongStitch,      // fill point in long-stitch mode

        //換色
        ColorChangeCode = 3,
        COLOR_CHG = ColorChangeCode,
        COLOR_CHANGE = ColorChangeCode,
        ColorExchange = ColorChangeCode,
        ColorChangeMark = ColorChangeCode,
        COLOR = ColorChangeCode,

        //停止
        Stop = 4,
        STOP = Stop,
        StopCode = Stop,
        StopCommand = Stop,
        ColorStopCode = Stop,
        COLOR_STOP = Stop,

        //結束
        End = 5,
        END = End,
        EndCode = End,
        EOD = End,
        EOF = End,

        //未知
        Unknown = 6,
        UnKnown = Unknown,
        UNKNOWN = Unknown,
        UnknownCode = Unknown,
        NONE = Unknown,
        NOP = Unknown,
        Ignore = Unknown,
        DataEnd = Unknown,          // counted as unknown by the JEF reader

        JumpToTopCode = 7,
        TRIM = 8,
        Cutting = 9,
        ColorJump = 10              // point marked for removal by the marking generator
    }
}
