namespace WorkSystem
{
    /// <summary>
    /// Block type codes of the pattern (font pattern) blocks, as GetBlockType() returns them:
    /// 0 closed Bézier block, 1 open line block, 2 long-stitch (jump) line block, 3 open Bézier
    /// block, 4 closed line block (as clsPatternBlockData stitches them and the ClosedPolyline
    /// tool makes type 4). shapeBezierBlock holds 0 and 3, shapePolylineBlock 1, 2 and 4.
    /// </summary>
    public static class shapePattern
    {
        public enum PatternBlockType
        {
            closedBezierBlock = 0,
            lineBlock = 1,
            longStitchBlock = 2,
            bezierBlock = 3,
            closedLineBlock = 4
        }
    }
}
