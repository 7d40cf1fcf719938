// Stand-in for DOTween (DG.Tweening.Core): the delegate types.
namespace DG.Tweening.Core
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}
