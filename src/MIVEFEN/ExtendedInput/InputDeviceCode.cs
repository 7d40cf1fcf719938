namespace MIVEFEN.ExtendedInput
{
    /// <summary>
    /// Keyboard and GamePad are also the indices into each binding array.
    /// </summary>
    public enum InputDeviceCode
    {
        Keyboard = 0,
        GamePad = 1,
        Any = 2,
        None = 3
    }
}
