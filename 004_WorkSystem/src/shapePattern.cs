namespace WorkSystem
{
    /// <summary>
    /// Block type codes of the pattern (font pattern) blocks, as GetBlockType() returns them:
    /// 0 closed Bézier block, 1 open line block, 2 closed line block, 3 open Bézier block,
    /// 4 long-stitch line block. shapeBezierBlock holds 0 and 3, shapePolylineBlock 1, 2 and 4.
    /// </summary>
    public static class shapePattern
    {
        public enum PatternBlockType
        {
            closedBezierBlock = 0,
            lineBlock = 1,
            closedLineBlock = 2,
            bezierBlock = 3,
            longStitchBlock = 4
        }
    }
}
