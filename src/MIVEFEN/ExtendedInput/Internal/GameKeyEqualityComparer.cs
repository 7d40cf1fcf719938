/*
 * Compares actions by value and hashes each one to its enum integer, for the dictionary kept by
 * InputKeys.
 */
using System.Collections.Generic;

namespace MIVEFEN.ExtendedInput.Internal
{
    public struct GameKeyEqualityComparer : IEqualityComparer<GameKey>
    {
        public bool Equals(GameKey x, GameKey y) => x == y;
        public int GetHashCode(GameKey obj) => (int)obj;
    }
}
