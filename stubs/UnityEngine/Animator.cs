// Stand-in for Unity's Animator: states, triggers and parameters are kept; the current state's
// normalized time runs with the frame loop from the clip length that the scene builder gives in the
// controller, and the controller's animation events are sent to the object when their time passes.
// A trigger leads to the state of the same name, as the game's controllers do; a state that plays
// once goes on to its exit state when its clip ends.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Avatar : Object { }

    // The scene builder's table of states, shared by the animators that use it as a controller asset is.
    public class RuntimeAnimatorController : Object
    {
        public float defaultLength = 1f;
        public readonly Dictionary<int, (float length, (float normalizedTime, string function)[] events)> states = new Dictionary<int, (float, (float, string)[])>();

        // States whose clip plays once, with the state the controller goes to when it ends.
        public readonly Dictionary<int, int> exits = new Dictionary<int, int>();

        public void AddState(string name, float length, params (float normalizedTime, string function)[] events) => states[Animator.StringToHash(name)] = (length, events);
        public void AddExit(string name, string exitTo) => exits[Animator.StringToHash(name)] = Animator.StringToHash(exitTo);
        internal float Length(int hash) => states.TryGetValue(hash, out var s) ? s.length : defaultLength;
    }

    public struct AnimatorStateInfo
    {
        public int shortNameHash { get; internal set; }
        public float normalizedTime { get; internal set; }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        readonly HashSet<int> triggers = new HashSet<int>();
        int state, next;
        float stateTime, nextTime, fadeTime, fadeDuration;

        public Animator() { FrameLoop.tickers.Add(this); }

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public Avatar avatar { get; set; }

        public static int StringToHash(string name)
        {
            uint h = 2166136261;
            foreach (char c in name) h = (h ^ c) * 16777619;
            return (int)h;
        }

        public void Play(string stateName) => Play(StringToHash(stateName), -1);
        public void Play(string stateName, int layer, float normalizedTime) => Play(StringToHash(stateName), layer, normalizedTime);
        public void Play(int stateNameHash, int layer, float normalizedTime = 0f)
        {
            Enter(stateNameHash, 0f);
            stateTime = normalizedTime * Length(state);
        }
        public void CrossFadeInFixedTime(int stateNameHash, float fixedTransitionDuration, int layer) => Enter(stateNameHash, fixedTransitionDuration);

        public bool IsInTransition(int layerIndex) => fadeDuration > 0;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { shortNameHash = state, normalizedTime = stateTime / Length(state) };
        // There are no bones to bind again.
        public void Rebind() { }

        public void SetTrigger(int id) => triggers.Add(id);
        public void ResetTrigger(int id) => triggers.Remove(id);
        public void SetBool(string name, bool value) => parameters[name] = value;
        public void SetFloat(string name, float value) => parameters[name] = value;

        float Length(int hash) => runtimeAnimatorController != null ? runtimeAnimatorController.Length(hash) : 1f;

        void Enter(int hash, float fade)
        {
            if (fade <= 0) { state = hash; stateTime = 0; fadeDuration = 0; }
            else { next = hash; nextTime = 0; fadeTime = 0; fadeDuration = fade; }
            Events(hash, -1f, 0f);
        }

        // Triggers lead to their states, then the states' time runs (the current one's and, during a
        // cross-fade, the next one's, which becomes current when the fade ends).
        internal override void Tick()
        {
            float dt = Time.deltaTime;
            foreach (int t in triggers.ToList())
            {
                triggers.Remove(t);
                if (fadeDuration > 0 ? t != next : t != state) Enter(t, 0f);
            }
            if (fadeDuration > 0)
            {
                stateTime += dt;
                fadeTime += dt;
                Events(next, nextTime, nextTime += dt);
                if (fadeTime >= fadeDuration) { state = next; stateTime = nextTime; fadeDuration = 0; }
                return;
            }
            Events(state, stateTime, stateTime += dt);
            if (runtimeAnimatorController != null && runtimeAnimatorController.exits.TryGetValue(state, out int exit) && stateTime >= Length(state)) Enter(exit, 0f);
        }

        // Sends the state's animation events whose time lies after from and no later than to (seconds).
        void Events(int hash, float from, float to)
        {
            if (runtimeAnimatorController == null || !runtimeAnimatorController.states.TryGetValue(hash, out var s) || s.events == null) return;
            foreach (var (normalizedTime, function) in s.events)
            {
                float at = normalizedTime * s.length;
                if (at > from && at <= to) gameObject.SendMessage(function);
            }
        }
    }
}
