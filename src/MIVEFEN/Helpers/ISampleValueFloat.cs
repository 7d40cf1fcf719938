namespace MIVEFEN.Helpers
{
    /// <summary>
    /// A script whose float value a Shake samples each frame.
    /// </summary>
    public interface ISampleValueFloat
    {
        float SampleValue();
    }
}
