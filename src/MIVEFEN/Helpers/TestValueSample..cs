/*
 * Test sampler that works out a car transform's velocity and acceleration by finite differences at
 * each physics step. It serves acceleration as the float sample, a button-set nitro flag as the
 * bool, 0 as the int and an empty string.
 */
using System;
using UnityEngine;

namespace MIVEFEN.Helpers
{
    public class TestValueSample : MonoBehaviour, ISampleValueBool, ISampleValueFloat, ISampleValueInt, ISampleValueString
    {
        public float acceleration;

        private float currentSpeed;

        bool nitro;


        public Transform carToSample;

        private Vector3 lastPosition;

        public float velocity;
        
        private Vector3 lastPos;
        private float lastSpeed;

        string ISampleValueString.SampleValue()
        {
            return String.Empty;
        }

        float ISampleValueFloat.SampleValue()
        {
            return acceleration;
        }

        bool ISampleValueBool.SampleValue()
        {
            return nitro;
        }

        private void Start()
        {
            OnGuiMaster.onNitroEvent += ToggleNitro;
        }

        private void ToggleNitro()
        {
            nitro = true;
        }

        private void FixedUpdate()
        {
            if (carToSample == null)
                return;

            // lastPos starts at the origin, so the first velocity is measured from there. Moving
            // 0.1 per 0.02 s step gives 5; rising from 4 to 5 gives an acceleration of 50.
            velocity = (carToSample.position - lastPos).magnitude / Time.fixedDeltaTime;
            
            acceleration = (velocity - lastSpeed) / Time.fixedDeltaTime;

            lastPos = carToSample.position;
            lastSpeed = velocity;
            
        }

        private void LateUpdate()
        {
            // The flag is cleared every frame, so each button click acts as a short pulse rather
            // than a held state.
            nitro = false;
        }

        public int SampleValue()
        {
            return 0;
        }
    }
}
