namespace MIVEFEN.Helpers
{
    /// <summary>
    /// A script whose string value a Shake samples each frame.
    /// </summary>
    public interface ISampleValueString
    {
        string SampleValue();
    }
}
