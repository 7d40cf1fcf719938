/*
 * Two test components. TestCurveValue feeds a CurveValue's output into a target's local x or y at
 * each physics step until the curve's progress reaches 1. TestObjectFollow eases its own position
 * toward another transform with SmoothDamp.
 */
using UnityEngine;

namespace MIVEFEN.Helpers
{
    public class TestCurveValue : MonoBehaviour
    {
        public Transform target;

        public CurveValue testCurve;
        private float testTimeOfAction;

        public bool x,y;
        
        void Start()
        {
            Application.targetFrameRate = 60;
            testTimeOfAction = Time.realtimeSinceStartup;
        }

        void FixedUpdate()
        {
            if (target == null)
                return;

            var curPos = target.localPosition;

            // x adds each step's output to the position, while y replaces it; with both set,
            // UpdateAnimation is called twice per step.
            if (x)
                curPos.x += testCurve.UpdateAnimation();
            if (y)
                curPos.y = testCurve.UpdateAnimation();

            target.localPosition = Vector3.Lerp(target.localPosition, curPos, 1/testCurve.overalprogress);
            
            // Clearing the target stops all further updates through the early return above.
            if (testCurve.overalprogress >= 1f)
                target = null;
        }
    }

    public class TestObjectFollow : MonoBehaviour
    {
        public Transform targetToFallow;
        
        private Vector3 velocity = new Vector3();

        [Range(1, 30f)] 
        public float smoothTime = 1f;
        [Range(1, 30f)] 
        public float maxSpeed = 1f;
        
        private void Update()
        {
            transform.position = Vector3.SmoothDamp(transform.position, targetToFallow.position, ref velocity,
                smoothTime,
                maxSpeed, Time.deltaTime);
         }
    }
}
