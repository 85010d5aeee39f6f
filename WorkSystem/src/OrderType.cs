namespace WorkSystem
{
    /// <summary>
    /// Stacking moves for the selected objects, as WorkArea.OrderObject(int) takes them:
    /// 0 top, 1 bottom, 2 one step to the front, 3 one step to the back.
    /// </summary>
    public enum OrderType
    {
        Top = 0,
        Bottom = 1,
        Front = 2,
        Back = 3
    }
}
