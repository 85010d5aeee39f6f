namespace WorkSystem
{
    /// <summary>
    /// Which scroll bar of a window EnableScrollBar acts on (user32 SB_* values).
    /// </summary>
    public enum ScrollBarDirection
    {
        SB_HORZ = 0,
        SB_VERT = 1
    }
}
