/*
 * Tweens the underlay material's _Progress value from 0 to 1 over time seconds after an interval
 * delay, restarting forever.
 */
using UnityEngine;

using DG.Tweening;

public class SpriteShine : MonoBehaviour
{
	public float time = 1.0f;
	public float interval = 5.0f;
	public SpriteRenderer underlay = null;
	// Use this for initialization
	void Start () 
	{
		var seq = DOTween.Sequence()
			.Append(DOTween.To(Shine, 0f, 1f, time).SetDelay(interval))
				.SetLoops(-1, LoopType.Restart);

	}

	void Shine (float progress)
	{
		underlay.material.SetFloat("_Progress", progress);
	}
}
