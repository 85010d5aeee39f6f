namespace WorkSystem
{
    /// <summary>
    /// Values of GraphicShape.EditMode: 0 the shape is moved/resized as a whole, 1 its points are
    /// edited, 2 its Bézier points and control points are edited.
    /// </summary>
    public enum EditModeType : short
    {
        None = 0,
        Manual = 1,
        BezierEdit = 2
    }
}
