// Stand-in for UnityEngine animation: legacy Animation, Animator and state machine behaviours. Keeps values, animates nothing.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length;
    }

    public class AnimationState
    {
        public string name;
        public AnimationClip clip;
        public float time, speed = 1f, normalizedTime;
        public float length => clip != null ? clip.length : 0;
    }

    public class Animation : Behaviour, IEnumerable
    {
        readonly List<AnimationState> states = new List<AnimationState>();
        public AnimationClip clip;
        /// <summary>
        /// Stays true until Stop is called; in Unity it turns false by itself when a clip that does
        /// not loop ends.
        /// </summary>
        public bool isPlaying { get; private set; }
        // The clips a scene would list are not known here, so a state with a blank clip is made on first use of its name.
        public AnimationState this[string name] { get { AnimationState s = states.Find(x => x.name == name); if (s == null) states.Add(s = new AnimationState { name = name, clip = new AnimationClip { name = name } }); return s; } }
        public void AddClip(AnimationClip clip, string newName) { this[newName].clip = clip; }
        public bool Play() { isPlaying = true; return true; }
        /// <summary>
        /// Always true, since the indexer never gives null; Unity returns false when the named clip
        /// is missing.
        /// </summary>
        public bool Play(string animation) { isPlaying = this[animation] != null; return true; }
        public void Stop() { isPlaying = false; }
        public void Sample() { }
        public IEnumerator GetEnumerator() => states.GetEnumerator();
    }

    public class RuntimeAnimatorController : Object { }

    public struct AnimatorStateInfo
    {
        public float normalizedTime, length;
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1f;
        public void SetTrigger(string name) { parameters[name] = true; }
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public T[] GetBehaviours<T>() where T : StateMachineBehaviour => new T[0];
    }

    public abstract class StateMachineBehaviour : Object
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }
}
