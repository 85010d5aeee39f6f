namespace WorkSystem
{
    /// <summary>
    /// Line style kept in GraphicShape.LineStyle; the byte is cast to DashStyle when drawn, so the
    /// values follow System.Drawing.Drawing2D.DashStyle.
    /// </summary>
    public enum EnumLineStyle : byte
    {
        Solid = 0,
        Dash = 1,
        Custom = 5
    }
}
