// Stand-in for Unity's player loop, Time and coroutines: Awake / OnEnable when created active,
// Start before the first Update, then Update, FixedUpdate, LateUpdate, coroutines, invokes and OnGUI
// each frame (what Destroy was asked for is gone before OnGUI); a scene asked for with
// SceneManager.LoadScene is built at the start of the next frame.
// A frame is 1/60 s of real time, run as fast as the machine goes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class FrameLoop
    {
        public const float frameTime = 1f / 60f;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Behaviour> tickers = new List<Behaviour>();
        static readonly List<(Object obj, float at)> pendingDestroy = new List<(Object, float)>();
        internal static bool loadingScene;
        static float fixedTime;

        // Builds a scene: behaviours added meanwhile wake only when it ends, so that the builder can set
        // their inspector references first; they then wake in the order they were added.
        public static void BuildScene(Action build)
        {
            var before = new HashSet<GameObject>(objects);
            loadingScene = true;
            try { build(); }
            finally { loadingScene = false; }
            foreach (var go in objects.Where(g => !before.Contains(g) && g && g.transform.parent == null).ToList())
                if (go.activeInHierarchy) foreach (var mb in go.Behaviours()) if (!mb.awoken) mb.Wake();
            Time.timeSinceLevelLoadStart = Time.time;
        }

        // Destroys every object that is not kept with DontDestroyOnLoad.
        public static void UnloadScene()
        {
            foreach (var go in objects.Where(g => g && g.transform.parent == null && !g.keepOnLoad).ToList()) DestroyNow(go);
        }

        public static void Step()
        {
            SceneManagement.SceneManager.LoadRequested();
            float dt = frameTime * Time.timeScale;
            Time.frameCount++;
            Time.unscaledDeltaTime = frameTime;
            Time.unscaledTime += frameTime;
            Time.realtimeSinceStartup += frameTime;
            Time.deltaTime = dt;
            Time.time += dt;

            foreach (var mb in Live()) if (!mb.started) { mb.started = true; mb.Message("Start", null); }
            fixedTime += dt;
            while (Time.timeScale > 0 && fixedTime >= Time.fixedDeltaTime)
            {
                fixedTime -= Time.fixedDeltaTime;
                foreach (var mb in Live()) if (mb.started) mb.Message("FixedUpdate", null);
                RunCoroutines(c => c.waitFixed);
            }
            foreach (var mb in Live()) if (mb.started) mb.Message("Update", null);
            foreach (var t in tickers.Where(t => t && t.isActiveAndEnabled).ToList()) t.Tick();
            foreach (var mb in behaviours.Where(b => b && b.gameObject.activeInHierarchy).ToList()) mb.RunInvocations();
            RunCoroutines(c => !c.waitFixed && !c.waitEndOfFrame);
            foreach (var mb in Live()) if (mb.started) mb.Message("LateUpdate", null);
            foreach (var (obj, at) in pendingDestroy.Where(p => p.at <= Time.time).ToList())
            {
                pendingDestroy.Remove((obj, at));
                DestroyNow(obj);
            }
            GUI.drawn.Clear();
            foreach (var mb in Live()) if (mb.started) mb.Message("OnGUI", null);
            RunCoroutines(c => c.waitEndOfFrame);
            behaviours.RemoveAll(b => !b);
            tickers.RemoveAll(t => !t);
            objects.RemoveAll(g => !g);
        }

        public static void Run(float seconds)
        {
            for (int frames = Mathf.RoundToInt(seconds / frameTime); frames > 0; frames--) Step();
        }

        static List<MonoBehaviour> Live() => behaviours.Where(b => b && b.enabled && b.gameObject.activeInHierarchy).ToList();

        static void RunCoroutines(Func<Coroutine, bool> which)
        {
            foreach (var mb in behaviours.Where(b => b && b.gameObject.activeInHierarchy).ToList())
                foreach (var co in mb.coroutines.ToList())
                    if (!co.done && co.owner == mb && mb.coroutines.Contains(co) && which(co) && co.Ready()) co.Step();
        }

        internal static void Destroy(Object obj, float t)
        {
            if (obj) pendingDestroy.Add((obj, Time.time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is Transform t) obj = t.gameObject;
            if (obj is GameObject go)
            {
                bool wasActive = go.activeInHierarchy;
                foreach (var child in go.transform.children.ToList()) DestroyNow(child.gameObject);
                foreach (var c in go.components.ToList()) if (!(c is Transform)) DestroyComponent(c, wasActive);
                go.transform.parent?.children.Remove(go.transform);
                go.transform.destroyed = go.destroyed = true;
                return;
            }
            var component = (Component)obj;
            DestroyComponent(component, component.gameObject.activeInHierarchy);
            component.gameObject.components.Remove(component);
        }

        static void DestroyComponent(Component c, bool wasActive)
        {
            if (c is MonoBehaviour mb)
            {
                if (wasActive) mb.Deactivate();
                if (mb.awoken) mb.Message("OnDestroy", null);
                mb.invocations.Clear();
            }
            c.destroyed = true;
        }

        // Sends a message with no or one argument to every live behaviour (e.g. OnApplicationPause).
        public static void Broadcast(string message, object arg = null)
        {
            foreach (var mb in Live()) mb.Message(message, arg);
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; } = FrameLoop.frameTime;
        public static float unscaledDeltaTime { get; internal set; } = FrameLoop.frameTime;
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static float fixedDeltaTime { get; set; } = FrameLoop.frameTime;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }
        internal static float timeSinceLevelLoadStart;
        public static float timeSinceLevelLoad => time - timeSinceLevelLoadStart;
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object waiting;
        float waitUntil;
        internal bool done, waitFixed, waitEndOfFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal bool Ready()
        {
            switch (waiting)
            {
                case WaitForSeconds w: return Time.time >= waitUntil;
                case Coroutine c: return c.done;
                default: return true;
            }
        }

        internal void Step()
        {
            waiting = null;
            waitFixed = waitEndOfFrame = false;
            while (stack.Count > 0)
            {
                bool moved;
                try { moved = stack.Peek().MoveNext(); }
                catch (Exception e) { Debug.LogException(e); moved = false; stack.Clear(); }
                if (!moved) { if (stack.Count > 0) stack.Pop(); continue; }
                var current = stack.Peek().Current;
                if (current is IEnumerator nested) { stack.Push(nested); continue; }
                waiting = current;
                if (current is WaitForSeconds w) waitUntil = Time.time + w.seconds;
                waitFixed = current is WaitForFixedUpdate;
                waitEndOfFrame = current is WaitForEndOfFrame;
                return;
            }
            done = true;
            owner.coroutines.Remove(this);
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
}
