/*
 * Two horizontal–vertical axis pairs; Horizontal, value 0, is the default.
 */
namespace MIVEFEN.ExtendedInput
{
    public enum GameAxis
    {
        Horizontal,
        Vertical,
        Horizontal2,
        Vertical2
    }
}
