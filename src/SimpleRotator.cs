/*
 * Spins the object endlessly around its local Z axis with a linear tween, taking 100 / speed
 * seconds per full turn.
 */
using UnityEngine;

using DG.Tweening;

public class SimpleRotator : MonoBehaviour
{
	public float speed = 1.0f;

	// Use this for initialization
	void Start () 
	{
		transform.DOLocalRotate(new Vector3(0,0,360),100f/speed, RotateMode.LocalAxisAdd).SetRelative().SetLoops(-1).SetEase(Ease.Linear);
	}
}
