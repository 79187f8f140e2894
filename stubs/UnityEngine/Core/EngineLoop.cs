// Stand-in only: the engine's player loop. Steps frames deterministically and sends the lifecycle messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Frames run only when Step is called. Each frame advances Time and lets SceneManager process,
    /// then runs pending Start calls. It catches fixed steps up to the current time, then runs
    /// Update, frame coroutines, LateUpdate, OnGUI, end-of-frame coroutines and the destroy queue.
    /// Lifecycle messages are found by name through reflection and cached per type; exceptions they
    /// throw are logged and the loop goes on. Reset tears all shared state down between runs.
    /// </summary>
    public static class EngineLoop
    {
        private enum Msg { Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy, OnApplicationQuit, OnGUI }

        private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Dictionary<Type, MethodInfo[]> messageCache = new Dictionary<Type, MethodInfo[]>();
        private static readonly Dictionary<(Type, string, Type), MethodInfo> sendCache = new Dictionary<(Type, string, Type), MethodInfo>();
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> live = new List<Component>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<Component> toStart = new List<Component>();
        private static readonly List<Object> toDestroy = new List<Object>();
        private static readonly List<(Object obj, double at)> timed = new List<(Object, double)>();
        internal static List<Component> deferred;
        internal static int assetDepth, deferDepth, tick, fixedSteps;
        internal static bool inFixed;

        public static event Action BeforeUpdate, AfterFixedStep, EndOfFrame, OnReset;

        public static IEnumerable<MonoBehaviour> Behaviours
        {
            get
            {
                foreach (Component c in live.ToArray())
                {
                    if (c is MonoBehaviour m && !m.destroyed && m.isActiveAndEnabled && !m.go.isAsset) yield return m;
                }
            }
        }

        public static T Asset<T>(Func<T> build)
        {
            assetDepth++;
            try
            {
                return build();
            }
            finally
            {
                assetDepth--;
            }
        }

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++) Frame();
        }

        private static void Frame()
        {
            Time.Advance();
            SceneManager.Process();
            RunStarts();
            // Fixed steps catch up in whole fixedDeltaTime units. With fixedNow 0, fixedDeltaTime
            // 0.02 and now 0.05, two steps run (to 0.02 and 0.04) and the remaining 0.01 carries
            // into the next frame. The 1e-9 slack lets a time of exactly 0.06 reach its third step
            // despite rounding.
            while (Time.fixedNow + Time.fixedDeltaTime <= Time.now + 1e-9)
            {
                Time.fixedNow += Time.fixedDeltaTime;
                fixedSteps++;
                inFixed = true;
                Broadcast(Msg.FixedUpdate);
                Raise(AfterFixedStep);
                RunCoroutines(Coroutine.Fixed);
                inFixed = false;
                RunStarts();
            }
            Raise(BeforeUpdate);
            RunStarts();
            Broadcast(Msg.Update);
            RunCoroutines(Coroutine.Frame);
            Broadcast(Msg.LateUpdate);
            Broadcast(Msg.OnGUI);
            RunCoroutines(Coroutine.EndOfFrame);
            FlushDestroy();
            Raise(EndOfFrame);
        }

        public static void Reset()
        {
            // Destroying can move objects under new roots (OnDestroy reparenting), so repeat until none is left.
            GameObject[] roots;
            for (int pass = 0; pass < 8 && (roots = objects.FindAll(g => g.transform.parentT == null && !g.destroyed).ToArray()).Length > 0; pass++)
            {
                foreach (GameObject g in roots) DestroyNow(g);
            }
            objects.Clear();
            live.Clear();
            coroutines.Clear();
            toStart.Clear();
            toDestroy.Clear();
            timed.Clear();
            deferred = null;
            assetDepth = deferDepth = tick = fixedSteps = 0;
            inFixed = false;
            Time.Reset();
            SceneManager.Reset();
            Resources.assets.Clear();
            PlayerPrefs.store = null;
            Application.QuitRequested = false;
            Raise(OnReset);
        }

        private static void Raise(Action e)
        {
            if (e == null) return;
            foreach (Action a in e.GetInvocationList())
            {
                try
                {
                    a();
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                }
            }
        }

        private static MethodInfo Message(Object target, Msg m)
        {
            if (target is Component c) return (c.messages ??= Messages(c.GetType()))[(int)m];
            return Messages(target.GetType())[(int)m];
        }

        private static MethodInfo[] Messages(Type type)
        {
            if (messageCache.TryGetValue(type, out MethodInfo[] found)) return found;
            string[] names = Enum.GetNames(typeof(Msg));
            found = new MethodInfo[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                for (Type t = type; found[i] == null && t != typeof(Object); t = t.BaseType)
                {
                    found[i] = t.GetMethod(names[i], Declared, null, Type.EmptyTypes, null);
                }
            }
            return messageCache[type] = found;
        }

        private static void Call(Object target, Msg m)
        {
            MethodInfo mi = Message(target, m);
            if (mi != null) Invoke(target, mi, null);
        }

        private static void Invoke(Object target, MethodInfo mi, object[] args)
        {
            try
            {
                if (mi.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null) is IEnumerator e && target is MonoBehaviour mb) mb.StartCoroutine(e);
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }
        }

        internal static bool Send(Object target, string name, object arg)
        {
            Type argType = arg?.GetType();
            var key = (target.GetType(), name, argType);
            if (!sendCache.TryGetValue(key, out MethodInfo mi))
            {
                for (Type t = target.GetType(); mi == null && t != typeof(Object); t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(Declared))
                    {
                        if (m.Name != name) continue;
                        ParameterInfo[] p = m.GetParameters();
                        // Within one class, a method whose single parameter accepts the argument
                        // type wins and ends the search, while a parameterless one is kept only as
                        // a fallback. With a null argument, any reference-typed parameter matches.
                        if (p.Length == 0 || (p.Length == 1 && (argType == null ? !p[0].ParameterType.IsValueType : p[0].ParameterType.IsAssignableFrom(argType))))
                        {
                            mi = m;
                            if (p.Length == 1) break;
                        }
                    }
                }
                sendCache[key] = mi;
            }
            if (mi == null) return false;
            Invoke(target, mi, mi.GetParameters().Length == 0 ? null : new[] { arg });
            return true;
        }

        internal static void Created(ScriptableObject s)
        {
            Call(s, Msg.Awake);
            Call(s, Msg.OnEnable);
        }

        internal static void Wake(Component c)
        {
            // Awake is sent only once per component. OnEnable follows only if that Awake left the
            // component alive and its object active. Components marked deferred wait for EndDefer.
            if (c.destroyed || c.deferred || c is Transform || c.go.isAsset) return;
            if (!c.awoken)
            {
                c.awoken = true;
                live.Add(c);
                Call(c, Msg.Awake);
                if (c.destroyed || !c.go.activeInHierarchy) return;
            }
            if (!c.enabledCalled && c.Enabled)
            {
                c.enabledCalled = true;
                if (!c.started) toStart.Add(c);
                Call(c, Msg.OnEnable);
            }
        }

        internal static void Sleep(Component c)
        {
            if (!c.enabledCalled) return;
            c.enabledCalled = false;
            Call(c, Msg.OnDisable);
        }

        internal static void ActiveChanged(GameObject g)
        {
            if (g.isAsset) return;
            if (g.activeInHierarchy) Activate(g);
            else Deactivate(g);
        }

        private static void Activate(GameObject g)
        {
            foreach (Component c in g.components.ToArray())
            {
                if (!g.activeInHierarchy) return;
                Wake(c);
            }
            foreach (Transform t in g.transform.children.ToArray())
            {
                if (t.go.active) Activate(t.go);
            }
        }

        private static void Deactivate(GameObject g)
        {
            foreach (Component c in g.components.ToArray())
            {
                Sleep(c);
                (c as MonoBehaviour)?.Stop(_ => true);
            }
            foreach (Transform t in g.transform.children.ToArray()) Deactivate(t.go);
        }

        internal static void BeginDefer()
        {
            if (deferDepth++ == 0) deferred = new List<Component>();
        }

        internal static void EndDefer()
        {
            if (--deferDepth > 0) return;
            List<Component> list = deferred;
            deferred = null;
            foreach (Component c in list)
            {
                c.deferred = false;
                if (!c.destroyed && !c.go.destroyed && c.go.activeInHierarchy) Wake(c);
            }
        }

        private static void RunStarts()
        {
            while (toStart.Count > 0)
            {
                Component[] list = toStart.ToArray();
                toStart.Clear();
                foreach (Component c in list)
                {
                    if (c.started || c.destroyed || !c.enabledCalled) continue;
                    c.started = true;
                    Call(c, Msg.Start);
                }
            }
        }

        private static void Broadcast(Msg m)
        {
            foreach (Component c in live.ToArray())
            {
                if (c.started && !c.destroyed && Message(c, m) != null && c.enabledCalled) Call(c, m);
            }
        }

        internal static void Quit()
        {
            foreach (Component c in live.ToArray())
            {
                if (!c.destroyed && c.go.activeInHierarchy) Call(c, Msg.OnApplicationQuit);
            }
        }

        private static void RunCoroutines(int kind)
        {
            tick++;
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (!co.done && co.kind == kind && co.Ready()) co.Advance();
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void Destroy(Object obj, float t)
        {
            if (!obj) return;
            if (t > 0f) timed.Add((obj, Time.now + t));
            else if (!obj.destroyPending)
            {
                obj.destroyPending = true;
                toDestroy.Add(obj);
            }
        }

        private static void FlushDestroy()
        {
            for (int i = timed.Count - 1; i >= 0; i--)
            {
                if (timed[i].at > Time.now + 1e-9) continue;
                Destroy(timed[i].obj, 0f);
                timed.RemoveAt(i);
            }
            // Destroying can queue further destroys from OnDestroy, so up to 10 passes run.
            // Anything still queued after that waits for the next frame's flush.
            for (int pass = 0; pass < 10 && toDestroy.Count > 0; pass++)
            {
                Object[] list = toDestroy.ToArray();
                toDestroy.Clear();
                foreach (Object o in list) DestroyNow(o);
            }
            objects.RemoveAll(g => g.destroyed);
            live.RemoveAll(c => c.destroyed);
        }

        internal static void DestroyNow(Object o)
        {
            if (o is null || o.destroyed) return;
            switch (o)
            {
                case GameObject g:
                    if (g.activeInHierarchy && !g.isAsset) Deactivate(g);
                    Finish(g);
                    g.transform.parentT?.children.Remove(g.transform);
                    g.transform.parentT = null;
                    break;
                case Transform _:
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    break;
                case Component c:
                    Sleep(c);
                    if (c.awoken) Call(c, Msg.OnDestroy);
                    Kill(c);
                    break;
                case ScriptableObject s:
                    Call(s, Msg.OnDisable);
                    Call(s, Msg.OnDestroy);
                    s.destroyed = true;
                    break;
                default:
                    o.destroyed = true;
                    break;
            }
        }

        private static void Finish(GameObject g)
        {
            foreach (Component c in g.components.ToArray())
            {
                if (c.awoken && !c.destroyed) Call(c, Msg.OnDestroy);
            }
            foreach (Transform t in g.transform.children.ToArray()) Finish(t.go);
            foreach (Component c in g.components.ToArray()) Kill(c);
            g.destroyed = true;
        }

        private static void Kill(Component c)
        {
            c.destroyed = true;
            (c as MonoBehaviour)?.Stop(_ => true);
            if (!(c is Transform)) c.go.components.Remove(c);
        }
    }
}
