namespace CommonLib
{
    /// <summary>Horizontal alignment of a cell (ExcelHandler); Left is 0.</summary>
    public enum HAlignType
    {
        Left,
        Middle,
        Right,
        Fill
    }
}
