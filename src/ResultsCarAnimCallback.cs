/*
 * Holds two braking sound sources beside two parameterless private braking hooks.
 */
using UnityEngine;

public class ResultsCarAnimCallback : MonoBehaviour
{
	public ImprovedAudioSource brakingSound;
	public ImprovedAudioSource brakingSound2;

    private void StartedBraking()
    {
    }
	private void StartedBraking2()
	{
	}
}
