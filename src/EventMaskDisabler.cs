/*
 * On Awake, sets this object's camera eventMask to 0 so that it sends no mouse events to any
 * layer.
 */
using UnityEngine;

public class EventMaskDisabler : MonoBehaviour
{
    private void Awake()
    {
        var cam = GetComponent<Camera>();

        if (cam != null)
        {
            cam.eventMask = 0;
        }
    }
}
