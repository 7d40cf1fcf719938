/*
 * A component whose Start and Update hooks are empty.
 */
using UnityEngine;

public class ObjectMover : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
    }
}
