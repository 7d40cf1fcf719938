/*
 * Spins the down transform forever: a relative 360-degree turn every 0.3 seconds at linear speed,
 * looped with no end.
 */
using DG.Tweening;
using UnityEngine;

public class LoadingSpinner : MonoBehaviour
{
	public Transform down;

	private void Start()
	{
		ShortcutExtensions.DOLocalRotate(this.down, new Vector3(0f, 0f, 360f), 0.3f, RotateMode.FastBeyond360).SetRelative(true).SetEase(Ease.Linear).SetLoops(-1);
	}
}
