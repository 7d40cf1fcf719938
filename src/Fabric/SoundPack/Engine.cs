/*
 * Static helpers that post Fabric audio actions for a named event to the shared EventManager
 * instance: play, stop, set volume, set pitch and stop all. The optional gameObject argument is
 * passed through unchanged and defaults to null. SetRPM and SetLoad set a named parameter of the
 * event instead of posting an action.
 */
using UnityEngine;

namespace Fabric.SoundPack
{
    static class Engine
    {
        public static void Start(string eventName, GameObject gameObject = null)
        {
            EventManager.Instance.PostEvent(eventName, Fabric.EventAction.PlaySound, gameObject);
        }

        public static void Stop(string eventName, GameObject gameObject = null)
        {
            EventManager.Instance.PostEvent(eventName, Fabric.EventAction.StopSound, gameObject);
        }

        public static void SetVolume(string eventName, float volume, GameObject gameObject = null)
        {
            EventManager.Instance.PostEvent(eventName, Fabric.EventAction.SetVolume, volume, gameObject);
        }

        public static void SetPitch(string eventName, float pitch, GameObject gameObject = null)
        {
            EventManager.Instance.PostEvent(eventName, Fabric.EventAction.SetPitch, pitch, gameObject);
        }

        /// <summary>
        /// Unlike the other helpers, StopAll takes no gameObject, so only the event name and action
        /// are posted.
        /// </summary>
        public static void StopAll(string eventName)
        {
            EventManager.Instance.PostEvent(eventName, Fabric.EventAction.StopAll);
        }

        /// <summary>
        /// The parameter names are fixed here as "rpm" and "load"; callers supply only the event
        /// and the value.
        /// </summary>
        public static void SetRPM(string eventName, float rpm, GameObject gameObject = null)
        {
            EventManager.Instance.SetParameter(eventName, "rpm", rpm, gameObject);
        }

        public static void SetLoad(string eventName, float load, GameObject gameObject = null)
        {
            EventManager.Instance.SetParameter(eventName, "load", load, gameObject);
        }
    }
}
