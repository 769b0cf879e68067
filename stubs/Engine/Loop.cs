// Stand-in for the engine's player loop, message dispatch, activation and destruction; not the engine's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static bool Started;
        internal static int ExceptionCount;
        internal static int FrameCount;
        internal static double TimeNow;
        static double fixedAccumulator;
        static bool remoteRaised;
        static readonly List<Component> pendingStarts = new List<Component>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(MonoBehaviour owner, string method, double due)> invokes = new List<(MonoBehaviour, string, double)>();
        static readonly Dictionary<(string, int), Dictionary<Type, MethodInfo>> methodCache = new Dictionary<(string, int), Dictionary<Type, MethodInfo>>();

        // ---- messages ----

        static Dictionary<Type, MethodInfo> Cache(string name, int argCount)
        {
            if (!methodCache.TryGetValue((name, argCount), out var byType))
            {
                methodCache[(name, argCount)] = byType = new Dictionary<Type, MethodInfo>();
            }
            return byType;
        }

        // The message as declared on the most derived class (any visibility), stopping at the engine's base classes.
        internal static MethodInfo FindMethod(Type type, string name, int argCount, Dictionary<Type, MethodInfo> cache = null)
        {
            cache ??= Cache(name, argCount);
            if (cache.TryGetValue(type, out var found))
            {
                return found;
            }
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component)
                 && t != typeof(ScriptableObject) && t != typeof(Object); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argCount);
                if (found != null)
                {
                    break;
                }
            }
            cache[type] = found;
            return found;
        }

        internal static object Send(Object target, string message, params object[] args)
        {
            return Call(FindMethod(target.GetType(), message, args.Length), target, message, args);
        }

        static object Call(MethodInfo method, Object target, string message, object[] args)
        {
            if (method == null)
            {
                return null;
            }
            try
            {
                return method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception e)
            {
                Report(target.GetType().Name + "." + message, e);
                return null;
            }
        }

        internal static void Report(string where, Exception e)
        {
            ExceptionCount++;
            // One line: the exception and the frame it was thrown in.
            string frame = (e.StackTrace ?? "").Split('\n')[0].Trim();
            Console.Error.WriteLine("Exception in " + where + ": " + e.GetType().Name + ": " + e.Message + " " + frame);
        }

        // Sends a message to the scripts of an active object, enabled or not (as collision and trigger messages are).
        internal static void SendToObject(GameObject go, string message, object arg)
        {
            if (!Started || go.isAsset || !go.activeInHierarchy)
            {
                return;
            }
            foreach (var c in go.components.ToArray())
            {
                if (c is Behaviour && c.awoken && !c.destroyed)
                {
                    Send(c, message, arg);
                }
            }
        }

        // To every enabled script of the active scene objects (only started ones for the update messages).
        // Objects and components added meanwhile are skipped; an enabled script's object is active.
        internal static void Broadcast(string message, bool startedOnly, params object[] args)
        {
            var cache = Cache(message, args.Length);
            for (int i = 0, n = Objects.Count; i < n; i++)
            {
                var go = Objects[i];
                if (go.isAsset)
                {
                    continue;
                }
                for (int j = 0; j < go.components.Count; j++)
                {
                    var c = go.components[j];
                    if (c.on && (c.started || !startedOnly) && !c.destroyed)
                    {
                        Call(FindMethod(c.GetType(), message, args.Length, cache), c, message, args);
                    }
                }
            }
        }

        // ---- activation ----

        internal static void Wake(Component c)
        {
            if (!c.awoken)
            {
                c.awoken = true;
                Send(c, "Awake");
            }
            if (c is Behaviour b && b.enabled && !c.on && !c.destroyed && c.go.activeInHierarchy)
            {
                Enable(b);
            }
        }

        internal static void Enable(Behaviour b)
        {
            b.on = true;
            Send(b, "OnEnable");
            if (!b.started && !b.pendingStart)
            {
                b.pendingStart = true;
                pendingStarts.Add(b);
            }
        }

        internal static void Disable(Behaviour b)
        {
            b.on = false;
            Send(b, "OnDisable");
        }

        static void WakeObject(GameObject go)
        {
            foreach (var c in go.components.ToArray())
            {
                if (!go.activeInHierarchy)
                {
                    return;
                }
                if (!c.destroyed)
                {
                    Wake(c);
                }
            }
        }

        // go has just become active in the hierarchy: Awake/OnEnable per object per component, then its children.
        internal static void Activate(GameObject go)
        {
            WakeObject(go);
            foreach (var child in go.tr.children.ToArray())
            {
                if (go.activeInHierarchy && child.go.active)
                {
                    Activate(child.go);
                }
            }
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (var c in go.components.ToArray())
            {
                if (c.on)
                {
                    Disable((Behaviour)c);
                }
                if (c is MonoBehaviour mb)
                {
                    StopCoroutines(mb, null);
                }
            }
            foreach (var child in go.tr.children.ToArray())
            {
                if (child.go.active)
                {
                    Deactivate(child.go);
                }
            }
        }

        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            if (!Started || go.isAsset || go.destroyed)
            {
                return;
            }
            bool now = go.activeInHierarchy;
            if (!wasActive && now)
            {
                Activate(go);
            }
            else if (wasActive && !now)
            {
                Deactivate(go);
            }
        }

        static void RunStarts()
        {
            while (pendingStarts.Count > 0)
            {
                var list = pendingStarts.ToArray();
                pendingStarts.Clear();
                foreach (var c in list)
                {
                    c.pendingStart = false;
                    if (c.on && !c.started && !c.destroyed)
                    {
                        c.started = true;
                        if (Send(c, "Start") is IEnumerator routine && c is MonoBehaviour mb)
                        {
                            mb.StartCoroutine(routine);
                        }
                    }
                }
            }
        }

        // ---- coroutines and Invoke ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            if (!owner.go.activeInHierarchy)
            {
                Console.WriteLine("Error: Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, steppedFrame = FrameCount };
            co.stack.Push(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            while (true)
            {
                var top = co.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    string n = top.GetType().Name;
                    int a = n.IndexOf('<'), b = n.IndexOf('>');
                    Report(co.owner.GetType().Name + "." + (a >= 0 && b > a ? n.Substring(a + 1, b - a - 1) : n), e);
                    co.done = true;
                    return;
                }
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0)
                    {
                        co.done = true;
                        return;
                    }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    co.stack.Push(nested);
                    continue;
                }
                // WaitForSeconds counts scaled time. Any other yielded value, null included,
                // resumes the coroutine in the next frame's coroutine pass after Update. Unity
                // instead resumes WaitForEndOfFrame after rendering and WaitForFixedUpdate after
                // the physics step.
                if (y is WaitForSeconds w)
                {
                    co.resumeAt = TimeNow + w.seconds;
                }
                else if (y is Coroutine other)
                {
                    co.waitFor = other;
                }
                return;
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner, Coroutine only)
        {
            foreach (var co in coroutines)
            {
                if (ReferenceEquals(co.owner, owner) && (only == null || co == only))
                {
                    co.done = true;
                }
            }
        }

        static void RunCoroutines()
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.done || co.steppedFrame == FrameCount)
                {
                    continue;
                }
                if (co.owner.destroyed || !co.owner.go.activeInHierarchy)
                {
                    co.done = true;
                    continue;
                }
                if (co.waitFor != null)
                {
                    if (!co.waitFor.done)
                    {
                        continue;
                    }
                    co.waitFor = null;
                }
                if (TimeNow + 1e-6 < co.resumeAt)
                {
                    continue;
                }
                co.steppedFrame = FrameCount;
                Step(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void Invoke(MonoBehaviour owner, string method, float delay)
        {
            invokes.Add((owner, method, TimeNow + delay));
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            invokes.RemoveAll(i => ReferenceEquals(i.owner, owner) && (method == null || i.method == method));
        }

        static void RunInvokes()
        {
            foreach (var inv in invokes.ToArray())
            {
                if (inv.owner.destroyed || TimeNow + 1e-6 >= inv.due)
                {
                    invokes.Remove(inv);
                    if (!inv.owner.destroyed)
                    {
                        if (FindMethod(inv.owner.GetType(), inv.method, 0) == null)
                        {
                            Console.WriteLine("Error: Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.method + " couldn't be called.");
                        }
                        Send(inv.owner, inv.method);
                    }
                }
            }
        }

        // ---- destruction ----

        internal static void Destroy(Object obj)
        {
            if (obj is null || obj.destroyed)
            {
                return;
            }
            if (!Started)
            {
                DestroyNow(obj);
            }
            else if (!destroyQueue.Contains(obj))
            {
                destroyQueue.Add(obj);
            }
        }

        static void Subtree(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (var child in go.tr.children)
            {
                Subtree(child.go, into);
            }
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                var all = new List<GameObject>();
                Subtree(go, all);
                Teardown(all);
                go.tr.parent?.children.Remove(go.tr);
                go.tr.p = null;
            }
            else if (obj is Component c)
            {
                if (c is Transform)
                {
                    Console.WriteLine("Error: Destroying the transform component is not permitted.");
                    return;
                }
                if (c.on)
                {
                    Disable((Behaviour)c);
                }
                if (c.awoken)
                {
                    Send(c, "OnDestroy");
                }
                c.go.components.Remove(c);
                c.destroyed = true;
            }
            else
            {
                // Other objects, such as ScriptableObject instances, are only marked, with no
                // OnDisable or OnDestroy sent. Unity sends both messages to a ScriptableObject
                // that is destroyed.
                obj.destroyed = true;
            }
        }

        // OnDisable for all, then OnDestroy for all that woke, then all are gone.
        static void Teardown(IList<GameObject> all)
        {
            foreach (var c in all.SelectMany(g => g.components).ToArray())
            {
                if (c.on && !c.destroyed)
                {
                    Disable((Behaviour)c);
                }
            }
            foreach (var c in all.SelectMany(g => g.components).ToArray())
            {
                if (c.awoken && !c.destroyed)
                {
                    Send(c, "OnDestroy");
                }
            }
            foreach (var g in all)
            {
                g.destroyed = true;
                foreach (var c in g.components)
                {
                    c.destroyed = true;
                }
            }
        }

        static void ProcessDestroys()
        {
            while (destroyQueue.Count > 0)
            {
                var list = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (var o in list)
                {
                    DestroyNow(o);
                }
            }
            Objects.RemoveAll(g => g.destroyed);
        }

        // ---- Instantiate: deep copy of the hierarchy, references into it remapped to the copy ----

        internal static Object Clone(Object original, Transform parent, bool parented, Vector3? position, Quaternion? rotation)
        {
            if (original is null || original.destroyed)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            if (!(original is GameObject) && !(original is Component))
            {
                var dup = original.Duplicate();
                dup.name = original.name + "(Clone)";
                return dup;
            }
            var srcRoot = original as GameObject ?? ((Component)original).go;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component src, Component dst)>();
            var copy = CopyTree(srcRoot, map, pairs);
            foreach (var (src, dst) in pairs)
            {
                CopyFields(src, dst, map);
                dst.awoken = dst.started = dst.on = dst.pendingStart = false;
                dst.destroyed = false;
                dst.Attached();
            }
            var t = copy.tr;
            t.p = null;
            copy.name = srcRoot.name + "(Clone)";
            if (parented && !(parent is null))
            {
                t.p = parent;
                parent.children.Add(t);
                if (parent.go.isAsset)
                {
                    MarkAsset(copy);
                }
            }
            if (position.HasValue)
            {
                t.position = position.Value;
                t.rotation = rotation.Value;
            }
            else if (!parented)
            {
                t.position = srcRoot.tr.position;
                t.rotation = srcRoot.tr.rotation;
            }
            if (Started && !copy.isAsset && copy.activeInHierarchy)
            {
                Activate(copy);
            }
            return original is GameObject ? copy : (Object)map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var dst = new GameObject(src.name, false) { tag = src.tag, layer = src.layer, active = src.active };
            map[src] = dst;
            foreach (var c in src.components)
            {
                if (c.destroyed)
                {
                    continue;
                }
                var n = (Component)RuntimeHelpers.GetUninitializedObject(c.GetType());
                n.go = dst;
                dst.components.Add(n);
                map[c] = n;
                pairs.Add((c, n));
                if (ReferenceEquals(c, src.tr))
                {
                    dst.tr = (Transform)n;
                }
            }
            foreach (var child in src.tr.children)
            {
                CopyTree(child.go, map, pairs);
            }
            return dst;
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            for (var t = src.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                // Every instance field is copied, private and non-serialized ones included, onto
                // an object whose constructor never ran. Unity's Instantiate copies only
                // serialized fields, so the other fields of a Unity copy hold the values their
                // field initializers give.
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    f.SetValue(dst, Remap(f.GetValue(src), map));
                }
            }
        }

        // Arrays, lists and [Serializable] plain classes are copied (as the engine's serializer does), engine
        // references into the copied hierarchy point at the copy, delegates bound to copied objects are rebound.
        static object Remap(object v, Dictionary<object, object> map)
        {
            if (v == null || v is string || v.GetType().IsValueType)
            {
                return v;
            }
            if (map.TryGetValue(v, out var mapped))
            {
                return mapped;
            }
            if (v is Object)
            {
                return v;
            }
            var type = v.GetType();
            if (v is Array array)
            {
                var copy = (Array)array.Clone();
                if (array.Rank == 1 && !type.GetElementType().IsValueType)
                {
                    for (int i = 0; i < copy.Length; i++)
                    {
                        copy.SetValue(Remap(array.GetValue(i), map), i);
                    }
                }
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)v)
                {
                    copy.Add(Remap(item, map));
                }
                return copy;
            }
            if (v is Delegate d)
            {
                Delegate result = null;
                foreach (var part in d.GetInvocationList())
                {
                    var target = part.Target != null && map.TryGetValue(part.Target, out var m) ? m : null;
                    result = Delegate.Combine(result, target != null ? Delegate.CreateDelegate(type, target, part.Method) : part);
                }
                return result;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly && !(type.Namespace ?? "").StartsWith("System"))
            {
                var copy = RuntimeHelpers.GetUninitializedObject(type);
                map[v] = copy;
                CopyFields(v, copy, map);
                return copy;
            }
            // Any other reference, such as a dictionary, a hash set or an instance of a class
            // without [Serializable], is shared by the original and the copy rather than
            // duplicated.
            return v;
        }

        internal static void MarkAsset(GameObject root)
        {
            var all = new List<GameObject>();
            Subtree(root, all);
            foreach (var g in all)
            {
                g.isAsset = true;
            }
        }

        // ---- scene and frame ----

        internal static void StartScene()
        {
            Started = true;
            foreach (var go in Objects.ToArray())
            {
                if (!go.destroyed && !go.isAsset && go.activeInHierarchy)
                {
                    WakeObject(go);
                }
            }
        }

        internal static void Frame()
        {
            if (!Started)
            {
                throw new InvalidOperationException("Host.StartScene must be called before Host.Frame.");
            }
            FrameCount++;
            Input.NextFrame();
            // Each frame advances game time by exactly one sixtieth of a second times timeScale,
            // so Host.Run(1f) gives 60 frames and one second of Time.time at timeScale 1. In
            // Unity, deltaTime follows the real frame time instead.
            const float unscaled = 1f / 60f;
            float dt = unscaled * Time.timeScale;
            TimeNow += dt;
            Time.deltaTime = dt;
            RunStarts();
            if (!remoteRaised)
            {
                remoteRaised = true;
                RemoteSettings.Raise();
            }
            fixedAccumulator += dt;
            while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                RunStarts();
                Broadcast("FixedUpdate", true);
                Physics.Step(Time.fixedDeltaTime);
            }
            Time.deltaTime = dt;
            RunStarts();
            Broadcast("Update", true);
            RunCoroutines();
            RunInvokes();
            Broadcast("LateUpdate", true);
            ProcessDestroys();
        }

        internal static void EndScene()
        {
            Teardown(Objects.ToArray());
            Teardown(Objects.Where(g => !g.destroyed).ToArray());
            Objects.Clear();
            pendingStarts.Clear();
            destroyQueue.Clear();
            coroutines.Clear();
            invokes.Clear();
            Started = false;
            ExceptionCount = 0;
            FrameCount = 0;
            TimeNow = fixedAccumulator = 0;
            remoteRaised = false;
        }
    }
}
