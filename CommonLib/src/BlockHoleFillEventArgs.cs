using System;

namespace CommonLib
{
    /// <summary>
    /// Sent when the holes of a stitch block are to be filled; it carries no data.
    /// </summary>
    public class BlockHoleFillEventArgs : EventArgs
    {
    }
}
