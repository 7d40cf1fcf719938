/*
 * Base for the axis readers that GameInput calls, each mapping a GameAxis and a raw flag to a
 * float.
 */
namespace MIVEFEN.ExtendedInput.Internal
{
    public abstract class AxisGetter
    {
        public abstract float GetAxis(GameAxis axis, bool raw);
    }
}
