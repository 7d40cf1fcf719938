/*
 * When anything enters the trigger, plays one random animation from the list, if the list is
 * non-empty, and starts every listed particle system.
 */
using UnityEngine;

public class RaceAnimationTrigger : MonoBehaviour
{
	public Animation[] animations;
	public ParticleSystem[] particleSystems;
	// MonoBehaviour methods

	void OnTriggerEnter() {
		if(animations.Length > 0)
			animations.GetRandom().Play();
		foreach (var ps in particleSystems){
			ps.Play ();
		}
	}
}
