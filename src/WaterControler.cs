/*
 * Each frame, enables every water plane within 150 units of target and disables the rest, so only
 * nearby planes are active.
 */
using UnityEngine;

public class WaterControler : MonoBehaviour 
{
    public Transform target;
    public Transform [] waterPlanes;

    private void Update()
    {
        for (int i = 0; i < waterPlanes.Length; i++)
        {
            if ((target.position - waterPlanes[i].position).magnitude < 150)
            {
                waterPlanes[i].gameObject.SetActive(true);
            }
            else
            {
                waterPlanes[i].gameObject.SetActive(false);
            }
        }

    }
}
