// Stand-in for the Fabric audio middleware: accepts events and parameters, plays nothing.
using UnityEngine;

namespace Fabric
{
    public enum EventAction { PlaySound, StopSound, SetVolume, SetPitch, StopAll }

    public class EventManager
    {
        public static readonly EventManager Instance = new EventManager();

        public bool PostEvent(string eventName, EventAction eventAction, GameObject parentGameObject = null)
        {
            return true;
        }

        public bool PostEvent(string eventName, EventAction eventAction, object parameter, GameObject parentGameObject)
        {
            return true;
        }

        public void SetParameter(string eventName, string parameterName, float value, GameObject parentGameObject)
        {
        }
    }
}
