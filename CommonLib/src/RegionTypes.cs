namespace CommonLib
{
    /// <summary>
    /// The kind of a mark region (clsRegionData.MarkType, the mark points of WorkSystem). Stored as
    /// Int32 in mark files, so existing values must not change. Emboss regions are drawn in the
    /// emboss colour and Engrave regions in the engrave colour; the drawing code names them Black
    /// and White. Clear removes a mark, so it is None.
    /// </summary>
    public enum RegionTypes
    {
        Cut = 0,            // default of a new mark point
        Emboss = 1,
        Engrave = 2,
        None = 3,
        Transform = 4,      // stitches inside are moved to the top layer (marking generator)

        Black = Emboss,
        White = Engrave,
        Clear = None
    }
}
