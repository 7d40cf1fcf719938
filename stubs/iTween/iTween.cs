// Stand-in for iTween: MoveTo and FadeTo run over frames on a component added to the target, then send "oncomplete".
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { easeInBack, easeOutBack }

    Hashtable args;
    bool fade, begun;
    float time, delay, elapsed, fromAlpha, toAlpha;
    Vector3 fromPos, toPos;
    Renderer fadeRenderer;

    public static Hashtable Hash(params object[] args)
    {
        var h = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
        return h;
    }

    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, false); }
    public static void FadeTo(GameObject target, Hashtable args) { Launch(target, args, true); }

    // Stops and removes every iTween on the object, without calling "oncomplete".
    public static void Stop(GameObject target)
    {
        foreach (var t in target.GetComponents<iTween>()) { t.enabled = false; Destroy(t); }
    }

    static void Launch(GameObject target, Hashtable args, bool fade)
    {
        var t = target.AddComponent<iTween>();
        t.args = args;
        t.fade = fade;
        t.time = args.Contains("time") ? Convert.ToSingle(args["time"]) : 1f;
        t.delay = args.Contains("delay") ? Convert.ToSingle(args["delay"]) : 0f;
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        if (elapsed < delay) return;
        if (!begun)
        {
            begun = true;
            fadeRenderer = GetComponent<Renderer>();
            if (fadeRenderer != null) fromAlpha = fadeRenderer.material.color.a;
            toAlpha = args.Contains("alpha") ? Convert.ToSingle(args["alpha"]) : 0f;
            fromPos = transform.position;
            // Only a Vector3 "position" is read here, while iTween also takes a Transform for it.
            toPos = args.Contains("position") ? (Vector3)args["position"] : fromPos;
        }
        float f = time > 0 ? Mathf.Min((elapsed - delay) / time, 1f) : 1f;
        object ease = args["easetype"];
        // Any EaseType other than easeInBack gives OutBack, and a missing easetype gives OutExpo,
        // iTween's default; a string easetype, which iTween also accepts, is cast to EaseType here
        // rather than looked up by name.
        float e = DOTween.Evaluate(ease == null ? Ease.OutExpo : (EaseType)ease == EaseType.easeInBack ? Ease.InBack : Ease.OutBack, null, f);
        if (!fade) transform.position = fromPos + (toPos - fromPos) * e;
        else if (fadeRenderer != null)
        {
            var c = fadeRenderer.material.color;
            c.a = fromAlpha + (toAlpha - fromAlpha) * e;
            fadeRenderer.material.color = c;
        }
        if (f < 1f) return;
        enabled = false;
        Destroy(this);
        if (args.Contains("oncomplete"))
            ((args["oncompletetarget"] as GameObject) ?? gameObject).SendMessage((string)args["oncomplete"], args["oncompleteparams"]);
    }
}
