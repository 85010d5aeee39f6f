namespace WorkSystem
{
    /// <summary>
    /// Type byte written before each skeleton shape of a font letter (shapeFont, FOD files).
    /// </summary>
    public enum ShapeType : byte
    {
        stichSkLine = 0,
        stichSkCurve = 1
    }
}
