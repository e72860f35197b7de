// Stand-in for the Unity player loop (frames, lifecycle messages, coroutines, Destroy, Instantiate, Time), for running the game's scripts without Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 1f / 30f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<Exception> exceptions = new List<Exception>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        internal static double time;

        public static IReadOnlyList<GameObject> Roots => objects.FindAll(o => o.transform.parentT is null);
        public static int ExceptionCount => exceptions.Count;
        public static IReadOnlyList<Exception> Exceptions => exceptions;

        // One frame: Start (behaviours not yet started), Update, coroutines, LateUpdate, then queued Destroy.
        public static void Frame(float dt = FrameTime)
        {
            Time.deltaTime = dt;
            time += dt;
            Time.frameCount++;
            List<MonoBehaviour> all = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToArray())
            {
                foreach (Component c in go.comps)
                {
                    if (c is MonoBehaviour mb)
                    {
                        all.Add(mb);
                    }
                }
            }
            foreach (MonoBehaviour b in all)
            {
                if (Live(b) && !b.started)
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }
            Call(all, "Update");
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (!c.done && c.Ready())
                {
                    c.Step();
                }
            }
            coroutines.RemoveAll(c => c.done);
            Call(all, "LateUpdate");
            while (destroyQueue.Count > 0)
            {
                Object[] batch = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (Object o in batch)
                {
                    DestroyNow(o);
                }
            }
        }

        // Game time only: ceil(seconds / FrameTime) frames of FrameTime.
        public static void Advance(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / FrameTime - 1e-4);
            for (int i = 0; i < frames; i++)
            {
                Frame();
            }
        }

        // Drops every object at once (no messages), every coroutine, the time, the logged exceptions and PlayerPrefs in memory.
        public static void Reset()
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.comps)
                {
                    c.destroyed = true;
                }
            }
            objects.Clear();
            coroutines.ForEach(c => c.done = true);
            coroutines.Clear();
            destroyQueue.Clear();
            time = 0;
            Time.frameCount = 0;
            Time.deltaTime = FrameTime;
            exceptions.Clear();
            PlayerPrefs.Unload();
            EventSystems.EventSystem.current = null;
        }

        // Runs an input handler as Unity would: an exception is logged and counted, never thrown.
        public static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        internal static void Count(Exception e) => exceptions.Add(e);

        static bool Live(Behaviour b) => !b.destroyed && b.isActiveAndEnabled;

        static void Call(List<MonoBehaviour> all, string message)
        {
            foreach (MonoBehaviour b in all)
            {
                if (Live(b) && b.started)
                {
                    Send(b, message);
                }
            }
        }

        // Message found by name on the most derived declaration, public or not.
        static void Send(Behaviour b, string message)
        {
            Type type = b.GetType();
            if (!messages.TryGetValue((type, message), out MethodInfo m))
            {
                for (Type t = type; m == null && t != typeof(MonoBehaviour) && t != typeof(Behaviour); t = t.BaseType)
                {
                    m = t.GetMethod(message, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                }
                messages[(type, message)] = m;
            }
            if (m == null)
            {
                return;
            }
            try
            {
                // An IEnumerator Start (or any other IEnumerator message) only creates its
                // iterator here, so none of its body runs; Unity runs a Start declared that way as
                // a coroutine.
                m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, null, null);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        // Brings the object and its children up to date: Awake/OnEnable where active, OnDisable where not.
        internal static void Refresh(GameObject go)
        {
            if (go is null || go.destroyed)
            {
                return;
            }
            foreach (Component c in go.comps.ToArray())
            {
                if (c is Behaviour b)
                {
                    RefreshBehaviour(b);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                Refresh(child.go);
            }
        }

        internal static void RefreshBehaviour(Behaviour b)
        {
            GameObject go = b.go;
            if (b.destroyed || go.destroyed)
            {
                return;
            }
            if (go.activeInHierarchy && !b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            if (go.activeInHierarchy && b.enabled && !b.enableCalled && !b.destroyed)
            {
                b.enableCalled = true;
                Send(b, "OnEnable");
            }
            if (b.enableCalled && !(b.enabled && go.activeInHierarchy))
            {
                b.enableCalled = false;
                Send(b, "OnDisable");
            }
            if (!go.activeInHierarchy)
            {
                StopCoroutines(b);
            }
        }

        internal static void StopCoroutines(Behaviour b)
        {
            foreach (Coroutine c in coroutines)
            {
                if (c.owner == (object)b)
                {
                    c.done = true;
                }
            }
        }

        internal static void QueueDestroy(Object o)
        {
            if (o is null || o.destroyed || o.destroyQueued)
            {
                return;
            }
            if (o is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                return;
            }
            o.destroyQueued = true;
            destroyQueue.Add(o);
        }

        static void DestroyNow(Object o)
        {
            if (o.destroyed)
            {
                return;
            }
            List<Component> comps = new List<Component>();
            List<GameObject> gos = new List<GameObject>();
            if (o is GameObject root)
            {
                Gather(root, gos);
                gos.ForEach(g => comps.AddRange(g.comps));
            }
            else if (o is Component comp && !comp.go.destroyed)
            {
                comps.Add(comp);
            }
            foreach (Component c in comps)
            {
                if (c is Behaviour b && b.enableCalled)
                {
                    b.enableCalled = false;
                    Send(b, "OnDisable");
                }
            }
            foreach (Component c in comps)
            {
                if (c is Behaviour b && b.awoken)
                {
                    Send(b, "OnDestroy");
                }
            }
            foreach (Component c in comps)
            {
                if (c is Behaviour b)
                {
                    StopCoroutines(b);
                }
                c.destroyed = true;
                if (o == (object)c)
                {
                    c.go.comps.Remove(c);
                }
            }
            foreach (GameObject g in gos)
            {
                g.destroyed = true;
                objects.Remove(g);
            }
            if (o is GameObject r)
            {
                r.transform.parentT?.children.Remove(r.transform);
            }
        }

        static void Gather(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (Transform child in go.transform.children)
            {
                Gather(child.go, list);
            }
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; } = Engine.FrameTime;
        public static float time => (float)Engine.time;
        public static int frameCount { get; internal set; }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        public virtual bool isDone => true;
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        readonly IEnumerator routine;
        internal bool done;
        object wait;
        double resumeAt;
        int readyFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        // Nothing resumes in the frame it yielded in.
        internal bool Ready()
        {
            if (Time.frameCount < readyFrame)
            {
                return false;
            }
            switch (wait)
            {
                case WaitForSeconds _:
                    return Engine.time >= resumeAt - 1e-6;
                case AsyncOperation op:
                    return op.isDone;
                case Coroutine c:
                    return c.done;
                default:
                    return true;
            }
        }

        internal void Step()
        {
            try
            {
                if (!routine.MoveNext())
                {
                    done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                done = true;
                Debug.LogException(e);
                return;
            }
            wait = routine.Current;
            readyFrame = Time.frameCount + 1;
            if (wait is WaitForSeconds w)
            {
                resumeAt = Engine.time + w.seconds;
            }
            else if (wait is IEnumerator nested && !done)
            {
                wait = owner.StartCoroutine(nested);
            }
        }
    }

    // Instantiate: copies a hierarchy, its components and their serialized fields, and points references inside it at the copies.
    static class Cloner
    {
        internal static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject src = original as GameObject ?? (original as Component)?.go;
            if (src == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CloneTree(src, map);
            copy.name = src.name + "(Clone)";
            foreach (KeyValuePair<object, object> pair in map)
            {
                if (pair.Key is Component c && !(c is Transform))
                {
                    CopyFields(c, (Component)pair.Value, map);
                }
            }
            if (parent != null)
            {
                copy.transform.SetParent(parent, false);
            }
            else
            {
                copy.transform.position = src.transform.position;
                copy.transform.rotation = src.transform.rotation;
            }
            Engine.Refresh(copy);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            GameObject go = new GameObject(src.name) { tag = src.tag, selfActive = src.selfActive };
            map[src] = go;
            map[src.transform] = go.transform;
            go.transform.CopyValues(src.transform);
            foreach (Component c in src.comps)
            {
                if (!(c is Transform) && !c.destroyed)
                {
                    Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                    go.Attach(n);
                    map[c] = n;
                }
            }
            foreach (Transform child in src.transform.children)
            {
                GameObject cg = CloneTree(child.go, map);
                cg.transform.parentT = go.transform;
                go.transform.children.Add(cg.transform);
            }
            return go;
        }

        // Engine fields are copied whole; project fields only when public or [SerializeField]. Events start empty.
        static void CopyFields(Component from, Component to, Dictionary<object, object> map)
        {
            if (from is Behaviour fb)
            {
                ((Behaviour)to).isEnabled = fb.isEnabled;
            }
            Assembly engine = typeof(Object).Assembly;
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    bool serialized = (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly;
                    // UnityEvent fields are skipped, so the copy has no listeners at all; Unity's
                    // Instantiate copies the persistent listeners set in the Inspector.
                    if ((t.Assembly != engine && !serialized) || typeof(Events.UnityEventBase).IsAssignableFrom(f.FieldType) || typeof(Delegate).IsAssignableFrom(f.FieldType))
                    {
                        continue;
                    }
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
        }

        static object Remap(object v, Dictionary<object, object> map)
        {
            switch (v)
            {
                case Object o:
                    return map.TryGetValue(o, out object m) ? m : o;
                case Array a:
                    Array b = (Array)a.Clone();
                    for (int i = 0; i < b.Length && !a.GetType().GetElementType().IsValueType; i++)
                    {
                        b.SetValue(Remap(a.GetValue(i), map), i);
                    }
                    return b;
                case IList list when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    IList copy = (IList)Activator.CreateInstance(v.GetType());
                    foreach (object item in list)
                    {
                        copy.Add(Remap(item, map));
                    }
                    return copy;
                // Instances of [Serializable] classes fall through to here, so the original and
                // the copy share them; in Unity the copy gets its own instances.
                default:
                    return v;
            }
        }
    }
}
