namespace CommonLib
{
    /// <summary>
    /// Which designer the work area runs as (WorkArea._sysDesignMode). The mark designer uses the
    /// default value.
    /// </summary>
    public enum DesignMode
    {
        MarkDesign,
        MotifDesign
    }
}
