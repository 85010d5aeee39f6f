namespace WorkSystem
{
    /// <summary>
    /// Handle numbers of a shape's bounding box, as GraphicShape.GetHandleXY counts them: 1 is
    /// the top-left corner, then clockwise to 8 on the left edge; 0 is the centre.
    /// </summary>
    internal static class ResizeHandle
    {
        /// <summary>
        /// Bottom-right corner. On a two-point line RelocateHandlePoint clamps it to the end point.
        /// </summary>
        public const int handleSE = 5;
    }
}
