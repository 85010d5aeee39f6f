namespace CommonLib
{
    /// <summary>Vertical alignment of a cell (ExcelHandler); Top is 0.</summary>
    public enum VAlignType
    {
        Top,
        Middle,
        Bottom
    }
}
