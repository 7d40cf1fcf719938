using MIVEFEN.Rater.Standard;

namespace MIVEFEN.Rater
{
    /// <summary>
    /// The library's own rater with the standard rules and no prompt of its own.
    /// </summary>
    public class StandardRater : StandardRaterBase<StandardRater>
    {
    }
}
