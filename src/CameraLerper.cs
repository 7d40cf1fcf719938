/*
 * Moves the view from one camera to another. A temporary "LerpCam" copies the source camera and
 * replaces it, and DOTween tweens from 0 to 1 feed the Anim methods. Finish then snaps the source
 * camera's transform onto the target, calls the callback and destroys the temporary camera. The
 * five-argument overload uses one tween for FOV, rotation and position. The seven-argument one
 * runs two tweens of equal time, position and FOV in Anim2 and rotation in Anim3, and only the
 * rotation tween calls Finish. The component stays disabled outside a transition.
 */
using System;
using DG.Tweening;
using DG.Tweening.Core;
using UnityEngine;

public class CameraLerper : MonoBehaviour
{
    private Camera cam;

    private Transform camTransform;

    private Camera targetCam;

    private Transform targetCamTransform;

    private Action onComplete;

    private float initialFOV;

    private Vector3 initialPosition;

    private Camera newCam;

    private Transform newCamTransform;

    private Vector3 lastPos;

    private AnimationCurve easeCurve;

    public Texture palet;

    public CameraLerper()
    {
    }

    private void Awake()
    {
        base.enabled = false;
    }

    /// <summary>
    /// animCurve eases the position and FOV tween, animCurve2 eases the rotation tween, and
    /// animCurve3 shapes Anim2's per-step pull toward the target.
    /// </summary>
    public void StartLerping(Camera cam, Camera targetCam, float time, Action onComplete, AnimationCurve animCurve, AnimationCurve animCurve2, AnimationCurve animCurve3)
    {
        this.cam = cam;
        this.camTransform = cam.transform;
        // CreateLerpCam copies from this.cam, so the field must be set first.
        this.CreateLerpCam(cam);
        this.initialFOV = cam.fieldOfView;
        this.initialPosition = this.camTransform.position;
        this.targetCam = targetCam;
        this.targetCamTransform = targetCam.transform;
        // Seeding lastPos with the source position makes Anim2's first step start from where the
        // source camera is.
        this.lastPos = this.camTransform.position;
        this.onComplete = onComplete;
        this.easeCurve = animCurve3;
        // UpdateType.Late applies each step in LateUpdate, after objects have moved that frame,
        // and false keeps the tween scaled by Time.timeScale.
        TweenSettingsExtensions.SetUpdate<Tweener>(TweenSettingsExtensions.SetEase<Tweener>(DOTween.To(new DOSetter<float>(this.Anim2), 0f, 1f, time), animCurve), UpdateType.Late, false);
        TweenSettingsExtensions.OnComplete<Tweener>(TweenSettingsExtensions.SetUpdate<Tweener>(TweenSettingsExtensions.SetEase<Tweener>(DOTween.To(new DOSetter<float>(this.Anim3), 0f, 1f, time), animCurve2), UpdateType.Late, false), new TweenCallback(this.Finish));
    }

    public void StartLerping(Camera cam, Camera targetCam, float time, Action onComplete, AnimationCurve animCurve)
    {
        this.cam = cam;
        this.camTransform = cam.transform;
        this.CreateLerpCam(cam);
        this.initialFOV = cam.fieldOfView;
        this.initialPosition = this.camTransform.position;
        this.targetCam = targetCam;
        this.targetCamTransform = targetCam.transform;
        this.onComplete = onComplete;
        TweenSettingsExtensions.OnComplete<Tweener>(TweenSettingsExtensions.SetUpdate<Tweener>(TweenSettingsExtensions.SetEase<Tweener>(DOTween.To(new DOSetter<float>(this.Anim), 0f, 1f, time), animCurve), UpdateType.Late, false), new TweenCallback(this.Finish));
    }

    private void CreateLerpCam(Camera fromCam)
    {
        // The copy takes over rendering while the source camera is disabled, so the source can be
        // moved without a visible jump.
        GameObject lerpCamObject = new GameObject("LerpCam");
        this.newCam = (Camera)lerpCamObject.AddComponent(typeof(Camera));
        this.newCam.CopyFrom(this.cam);
        this.newCamTransform = this.newCam.transform;
        this.newCam.enabled = false;
        this.newCam.enabled = true;
        this.cam.enabled = false;
        lerpCamObject.AddComponent<GameCamera>();
        // The temporary camera gets its own colour grading, with palet as the lookup texture.
        lerpCamObject.AddComponent(typeof(AmplifyColorEffect));
        AmplifyColorEffect colorEffect = (AmplifyColorEffect)lerpCamObject.GetComponent(typeof(AmplifyColorEffect));
        colorEffect.LutTexture = this.palet;
    }

    /// <summary>
    /// The target's FOV, rotation and position are read on every step, so a moving target camera is
    /// still followed.
    /// </summary>
    private void Anim(float progress)
    {
        this.newCam.fieldOfView = Helper.ULerp(this.initialFOV, this.targetCam.fieldOfView, progress);
        this.newCamTransform.rotation = Quaternion.Slerp(this.camTransform.rotation, this.targetCamTransform.rotation, progress);
        this.newCamTransform.position = Helper.ULerp(this.initialPosition, this.targetCamTransform.position, progress);
    }

    private void Anim2(float progress)
    {
        Vector3 position = this.targetCamTransform.position;
        // Example: at progress 0.5 with easeCurve giving 0.5, t is 0.25, so the point moves a
        // quarter of the way from lastPos toward the target.
        Vector3 newPosition = Vector3.Lerp(this.lastPos, position, this.easeCurve.Evaluate(progress) * progress);
        newPosition = Helper.ULerp(this.camTransform.position, newPosition, progress);
        this.newCamTransform.position = newPosition;
        this.newCam.fieldOfView = Helper.ULerp(this.initialFOV, this.targetCam.fieldOfView, progress);
        // Storing the result makes the next step continue from the camera's current point, so
        // position chases the target step by step.
        this.lastPos = newPosition;
    }

    private void Anim3(float progress)
    {
        // Only rotation changes here, while Anim2 handles position and FOV on its own curve.
        this.newCamTransform.rotation = Quaternion.Slerp(this.camTransform.rotation, this.targetCamTransform.rotation, progress);
    }

    private Vector3 SmoothApproach(Vector3 pastPosition, Vector3 pastTargetPosition, Vector3 targetPosition, float speed)
    {
        float deltaTime = Time.deltaTime * speed;
        Vector3 targetVelocity = (targetPosition - pastTargetPosition) / deltaTime;
        Vector3 vector31 = pastPosition - pastTargetPosition + targetVelocity;
        return targetPosition - targetVelocity + vector31 * Mathf.Exp(-deltaTime);
    }

    private void Finish()
    {
        // Called once by whichever tween carries OnComplete. onComplete runs while the temporary
        // camera still exists, and the camera is destroyed after it.
        base.enabled = false;
        this.newCam.enabled = false;
        this.newCam.fieldOfView = this.targetCam.fieldOfView;
        this.camTransform.rotation = this.targetCamTransform.rotation;
        this.camTransform.position = this.targetCamTransform.position;
        if (this.onComplete != null)
        {
            this.onComplete();
        }
        UnityEngine.Object.Destroy(this.newCam.gameObject);
    }
}
