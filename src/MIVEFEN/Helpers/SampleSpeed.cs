/*
 * Measures the transform's speed at each physics step and returns it as the float sample.
 */
using UnityEngine;

namespace MIVEFEN.Helpers
{
    public class SampleSpeed : MonoBehaviour, ISampleValueFloat
    {
        public float speed;
        private Vector3 lastPosition;
        private Transform _t;

        float ISampleValueFloat.SampleValue()
        {
            return speed;
        }

        private void Start()
        {
            _t = this.transform;
            lastPosition = _t.position;
        }

        private void FixedUpdate()
        {
            // Inside FixedUpdate, Time.deltaTime equals the fixed step, so moving 0.5 units in
            // 0.02 s gives a speed of 25.
            speed = (_t.position - lastPosition).magnitude / Time.deltaTime;

            lastPosition = _t.position;
        }
    }
}
