/*
 * Direction option for the printable-string helpers; Horizontal, value 0, is the default.
 */
namespace MIVEFEN.ExtendedInput.Extensions.Printables
{
    public enum PrintDir
    {
        Horizontal,
        Vertical
    }
}
