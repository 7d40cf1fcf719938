using UnityEngine;

namespace MIVEFEN.ExtendedInput.Navigation
{
    /// <summary>
    /// An item that the NavigationManager can select and accept with controller input.
    /// </summary>
    public interface INavigatable
    {
        void NaviSelect();
        void NaviDeselect();
        void NaviAccept();
        bool IsNaviSelectable();
        Vector2 GetNaviPosition();
        int GetNaviPriority();
    }
}
