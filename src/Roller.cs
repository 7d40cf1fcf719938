/*
 * Base class for drag scrolling with momentum along one axis, kept between start and end.
 * Subclasses turn drags into currentCoord and speed and write currentCoord to the transform, while
 * Update applies speed, damping and the limits each frame. The component starts disabled; Pressed
 * enables it, and after that it keeps updating even at rest.
 */
using UnityEngine;

public abstract class Roller : MonoBehaviour {

	protected Transform tf;

	public float start;
	public float end;
	public bool reverse;
	public float speedFactor       = 1f;
	protected float speedSleepTreshold = 0.005f;

	protected Vector3 initialPosition;
	protected float currentCoord;
	protected float speed;
	protected bool isHeld;

	protected float normalizeFactor = 1f;
	protected Vector2 lastTouchPoint;

	bool initialized = false;

	protected abstract void CalcFactors();
	public abstract void Dragged(Vector2 touchPoint);
	protected abstract void ApplyMove();

	public abstract void GoToEnd();
	public abstract void GoToBegin();

	void Awake(){
		Init();
	}

	public virtual void Init(){
		if(!initialized){
			InternalInit();
			initialized = true;
		}
	}

	protected virtual void InternalInit(){
		tf = transform;
		initialPosition = tf.localPosition;
		CalcFactors();
		// Stays disabled until the first Pressed call, so Update does not run before any touch.
		enabled = false;
	}

	public virtual void Pressed(Vector2 touchPoint){
		lastTouchPoint = touchPoint;
		enabled = true;
		isHeld = true;
	}
	public virtual void Released(){
		isHeld = false;
	}

	void Update(){
		if(!isHeld){
			currentCoord += speed;
			// Reaching either limit clamps the coordinate and stops the momentum.
			if(currentCoord > end){
				currentCoord = end;
				speed = 0;
			}else if(currentCoord < start){
				currentCoord = start;
				speed = 0;
			}else{
				// Coasting keeps 90% of the speed each frame: 0.1 becomes 0.09, then 0.081.
				speed *= isHeld ? 0.75f : 0.9f;
			}
		}else{
			// While held, speed decays faster, to 75% per frame, so a finger that stops moving
			// leaves little fling on release.
			speed *= 0.75f;
			if(currentCoord > end){
				currentCoord = end;
				speed = 0;
			}else if(currentCoord < start){
				currentCoord = start;
				speed = 0;
			}
		}

		ApplyMove();
	}
	
	public virtual void MoveToStart(){
		currentCoord = start;
		speed = 0;
		ApplyMove();
	}

	public virtual void MoveToEnd(){
		currentCoord = end;
		speed = 0;
		ApplyMove();
	}
}
