/*
 * Places this object on the segment from opponentRig to playerRig, according to how far the player
 * is ahead of cameraPivot on x.
 */
using UnityEngine;

namespace MIVEFEN.Helpers
{
    public class MoveMiddlePoint : MonoBehaviour
    {
        [Header("check distance between:")]
        public Transform playerRig;
        public Transform cameraPivot;

        [Header("to move transform between cameraPivot and:")]
        public Transform opponentRig;


        public float maxDistance;
        public float distance;
        [Range(0, 1)]
        public float normalizedDistance;

        public float smoothTime = 0.3f;

        Vector3 velocity = Vector3.zero;

        bool Check()
        {
            if (playerRig == null)
                return false;
            if (opponentRig == null)
                return false;
            if (cameraPivot == null)
                return false;

            return true;
        }

        void FixedUpdate()
        {
            distance = playerRig.position.x - cameraPivot.position.x;



            // Maps distance from -maxDistance..maxDistance onto 0..1. With maxDistance 10 and
            // distance 5 this is 0.75, three quarters of the way toward playerRig. Clamp01 pins
            // values outside that range to the ends.
            normalizedDistance = (distance - (-maxDistance)) / (maxDistance - (-maxDistance));
            transform.position = Vector3.Lerp(opponentRig.position, playerRig.position, Mathf.Clamp01(normalizedDistance));


        }
    }
}
