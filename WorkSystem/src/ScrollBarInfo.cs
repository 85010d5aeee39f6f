namespace WorkSystem
{
    /// <summary>
    /// Arrow state handed to EnableScrollBar (user32 ESB_* values).
    /// </summary>
    public enum ScrollBarInfo
    {
        ESB_ENABLE_BOTH = 0,
        ESB_DISABLE_BOTH = 3
    }
}
