/*
 * Abstract base for camera-shake drivers. It holds the component to sample, the ShakeCam to drive,
 * a response curve and per-axis multipliers. Derived classes call a GetValueFromScript overload
 * each frame, which reads the sampled component through the ISampleValue interface that matches
 * the out type. Every overload fails when either reference is unassigned or the interface is not
 * implemented.
 */
using System;
using MIVEFEN.Helpers;
using UnityEngine;

namespace MIVEFEN.Helpers
{
    [Serializable]
    public abstract class Shake : MonoBehaviour
    {
        public MonoBehaviour objectToSample;
        public ShakeCam shakeCamScript;
        
        /// <summary>
        /// The default curve maps inputs from 0 to 1 linearly onto 0 to 1.
        /// </summary>
        public AnimationCurve curve = AnimationCurve.Linear(0,0,1,1);
        public Vector3 shakeMultiplier = new Vector3(1,1,1);
        
        private void Awake()
        {
           
        }

        private bool CheckForErrors()
        {
            if (objectToSample == null)
            {
                return true;
            }

            if (shakeCamScript == null)
            {   
                return true;
            }

            return false;
        }
        
        protected bool GetValueFromScript(out bool boolValue)
        {
            boolValue = false;
            
            if (CheckForErrors())
                return false;

            if (!(objectToSample is ISampleValueBool))
                return false;

            boolValue = (objectToSample as ISampleValueBool).SampleValue();
            
            // Unlike the int and float overloads, this returns the sampled value itself, so a
            // successful read of false also returns false.
            return boolValue;
        }
        
        protected bool GetValueFromScript(out int intValue)
        {
            intValue = 0;

            if (CheckForErrors())
                return false;

            if (!(objectToSample is ISampleValueInt))
                return false;
            
            intValue = (objectToSample as ISampleValueInt).SampleValue();

            return true;

        }


        protected bool GetValueFromScript(out float floatValue)
        {
            floatValue = 0;
            
            if (CheckForErrors())
                return false;

            if (!(objectToSample is ISampleValueFloat))
                return false;
            
            floatValue = (objectToSample as ISampleValueFloat).SampleValue();
            
            return true;
        }
    }
}
