/*
 * An empty component with no fields or behavior.
 */
using UnityEngine;

namespace MIVEFEN.Helpers
{
    public class TestValueSampling : MonoBehaviour
    {
        
    }
}
