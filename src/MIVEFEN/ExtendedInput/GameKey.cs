namespace MIVEFEN.ExtendedInput
{
    /// <summary>
    /// The game actions. The numbers are saved with the bindings, so new actions go at the end.
    /// </summary>
    public enum GameKey
    {
        Back,
        Accept,
        Pause,
        Throttle,
        Shift,
        Nitro,
        ChangeCam,
        MenuLeft,
        MenuRight
    }
}
