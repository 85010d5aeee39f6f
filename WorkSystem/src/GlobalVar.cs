namespace WorkSystem
{
    /// <summary>
    /// Block types of shapePolylineBlock; the values are the pattern block codes
    /// (shapePattern.PatternBlockType) that GraphicsList.AddPatternBlock hands to the block.
    /// </summary>
    public static class GlobalVar
    {
        /// <summary>填补线: open line block.</summary>
        public const byte BlockTypefillLine = (byte)shapePattern.PatternBlockType.lineBlock;
        /// <summary>电脑绣块: closed, filled block.</summary>
        public const byte BlockTypeNeedle = (byte)shapePattern.PatternBlockType.closedLineBlock;
        /// <summary>粗拉段: long stitch line block.</summary>
        public const byte BlockTypeLongStitch = (byte)shapePattern.PatternBlockType.longStitchBlock;
    }
}
