namespace CommonLib
{
    /// <summary>
    /// The applique step of one stitch block of a design. Written in ZHS files as Int16 block
    /// index, byte step and two padding bytes.
    /// </summary>
    public class clsAppliqueData
    {
        public short BlockIdx;
        public byte Step;

        public clsAppliqueData(short stintchIndex, byte appliqueStep)
        {
            BlockIdx = stintchIndex;
            Step = appliqueStep;
        }
    }
}
