namespace MIVEFEN.Helpers
{
    /// <summary>
    /// A script whose int value a Shake samples each frame.
    /// </summary>
    public interface ISampleValueInt
    {
        int SampleValue();
    }
}
