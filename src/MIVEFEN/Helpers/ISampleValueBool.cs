namespace MIVEFEN.Helpers
{
    /// <summary>
    /// A script whose bool value a Shake samples each frame.
    /// </summary>
    public interface ISampleValueBool
    {
        bool SampleValue();
    }
}
