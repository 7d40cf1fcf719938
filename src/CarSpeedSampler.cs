/*
 * Component holding a reference to a Car, assignable in the inspector.
 */
using UnityEngine;

public class CarSpeedSampler : MonoBehaviour
{
    public Car vessel;

    void Start()
    {

    }

    void Update()
    {

    }
}
