// Stand-in for Unity's player loop (Unity is not available here). The host steps frames with
// Step; Build and Prefab let it create scene objects and prefab templates the way Unity loads
// them: every field is set before Awake runs, and a prefab template never runs at all.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        enum Msg { Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Object> doomed = new List<Object>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(MonoBehaviour owner, MethodInfo method, double at)> invokes = new List<(MonoBehaviour, MethodInfo, double)>();
        static readonly Dictionary<Type, MethodInfo[]> messages = new Dictionary<Type, MethodInfo[]>();
        static readonly List<GameObject> pendingSync = new List<GameObject>();
        static double clock, fixedClock;
        static int building;

        /// <summary>Makes a prefab template: it and its children never run and are never found.</summary>
        public static GameObject Prefab(string name) => new GameObject(name) { prefab = true };

        /// <summary>Runs build, then wakes every object it made, as a scene load does.</summary>
        public static void Build(Action build)
        {
            building++;
            try { build(); }
            catch (Exception e) { Debug.LogException(e); }
            finally { building--; }
            if (building > 0) return;
            while (pendingSync.Count > 0)
            {
                GameObject[] list = pendingSync.ToArray();
                pendingSync.Clear();
                foreach (GameObject go in list) Sync(go);
            }
        }

        /// <summary>One frame: fixed steps, Update, coroutines and Invoke, LateUpdate, end of frame.</summary>
        public static void Step(float unscaledDelta = 1f / 60f)
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = unscaledDelta;
            Time.unscaledTime += unscaledDelta;
            Time.frameDelta = Math.Min(unscaledDelta, Time.maximumDeltaTime) * Time.timeScale;
            clock += Time.frameDelta;
            Time.scaledTime = (float)clock;

            RunStarts();
            for (int steps = 0; Time.fixedDeltaTime > 0 && fixedClock + Time.fixedDeltaTime <= clock + 1e-6; steps++)
            {
                fixedClock += Time.fixedDeltaTime;
                // After ten fixed steps in one frame, the rest are dropped and the fixed clock
                // jumps to the frame clock; Unity has no such step count and limits catch-up only
                // through Time.maximumDeltaTime.
                if (steps >= 10) { fixedClock = clock; break; }
                Time.fixedTime = (float)fixedClock;
                Time.inFixedStep = true;
                try { Run(Msg.FixedUpdate); }
                finally { Time.inFixedStep = false; }
            }
            RunStarts();
            Run(Msg.Update);
            RunInvokes();
            RunCoroutines(false);
            Run(Msg.LateUpdate);
            // WaitForEndOfFrame resumes here, right after LateUpdate, because nothing is rendered;
            // in Unity it resumes after the frame has been rendered.
            RunCoroutines(true);
            FlushDestroyed();
            SceneManager.FinishLoad();
        }

        internal static void Sync(GameObject go)
        {
            // While a Build is running, Awake, OnEnable and OnDisable wait until the outermost
            // Build ends, even for Instantiate and for changes to enabled; in Unity, Instantiate
            // and setting enabled run them at once.
            if (building > 0) { pendingSync.Add(go); return; }
            SyncTree(go.transform);
        }

        static void SyncTree(Transform t)
        {
            foreach (Component c in t.gameObject.components.ToArray())
                if (c is MonoBehaviour mb) SyncBehaviour(mb);
            foreach (Transform child in t.children.ToArray())
                SyncTree(child);
        }

        static void SyncBehaviour(MonoBehaviour mb)
        {
            GameObject go = mb.go;
            if (mb.destroyed || go.destroyed) return;
            if (go.IsPrefab || !go.activeInHierarchy)
            {
                StopCoroutines(mb);
                if (mb.enableCalled) { mb.enableCalled = false; Call(mb, Msg.OnDisable); }
                return;
            }
            if (!mb.awoken)
            {
                mb.awoken = true;
                int order = Order(mb.GetType());
                int at = behaviours.FindLastIndex(b => Order(b.GetType()) <= order) + 1;
                behaviours.Insert(at, mb);
                Call(mb, Msg.Awake);
                if (mb.destroyed || !go.activeInHierarchy) return;
            }
            if (mb.enabledFlag && !mb.enableCalled) { mb.enableCalled = true; Call(mb, Msg.OnEnable); }
            else if (!mb.enabledFlag && mb.enableCalled) { mb.enableCalled = false; Call(mb, Msg.OnDisable); }
        }

        static int Order(Type t) => t.GetCustomAttribute<DefaultExecutionOrder>()?.order ?? 0;

        static void RunStarts()
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.started || mb.destroyed || !mb.isActiveAndEnabled) continue;
                mb.started = true;
                Call(mb, Msg.Start);
            }
        }

        static void Run(Msg msg)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.started && !mb.destroyed && mb.isActiveAndEnabled) Call(mb, msg);
        }

        static void Call(MonoBehaviour mb, Msg msg)
        {
            MethodInfo method = Messages(mb.GetType())[(int)msg];
            if (method == null) return;
            object result = Call(mb, method);
            if (msg == Msg.Start && result is IEnumerator routine) StartCoroutine(mb, routine);
        }

        static object Call(MonoBehaviour mb, MethodInfo method)
        {
            try { return method.Invoke(mb, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            return null;
        }

        static MethodInfo[] Messages(Type type)
        {
            if (!messages.TryGetValue(type, out MethodInfo[] found))
            {
                found = Enum.GetNames(typeof(Msg)).Select(n => FindMethod(type, n)).ToArray();
                messages[type] = found;
            }
            return found;
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo m = t.GetMethods(flags).FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethod);
                if (m != null) return m;
            }
            return null;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (owner.go.IsPrefab || !owner.go.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{owner.name}' is inactive!");
                return null;
            }
            var co = new Coroutine(owner, routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            while (co.stack.Count > 0)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); break; }
                if (!more) { co.stack.Pop(); continue; }
                if (top.Current is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.wait = top.Current;
                co.yieldFrame = Time.frameCount;
                if (co.wait is WaitForSeconds w) co.resumeAt = clock + w.seconds;
                return;
            }
            co.done = true;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (!co.owner || !co.owner.go.activeInHierarchy) { co.done = true; continue; }
                bool ready;
                if (endOfFrame) ready = co.wait is WaitForEndOfFrame;
                else if (co.wait is WaitForEndOfFrame || co.yieldFrame >= Time.frameCount) ready = false;
                else if (co.wait is WaitForSeconds) ready = clock >= co.resumeAt - 1e-6;
                else if (co.wait is WaitWhile ww) ready = !ww.predicate();
                else if (co.wait is Coroutine other) ready = other.done;
                else ready = true;
                if (ready) Advance(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        static void StopCoroutines(MonoBehaviour mb)
        {
            foreach (Coroutine co in coroutines)
                if (co.owner == (object)mb) co.done = true;
        }

        internal static void Invoke(MonoBehaviour owner, string name, float delay)
        {
            MethodInfo method = FindMethod(owner.GetType(), name);
            if (method == null) { Debug.LogError($"Trying to Invoke method: {owner.GetType().Name}.{name} couldn't be called."); return; }
            invokes.Add((owner, method, clock + delay));
        }

        static void RunInvokes()
        {
            foreach (var call in invokes.ToArray())
            {
                if (call.at > clock + 1e-6) continue;
                invokes.Remove(call);
                if (call.owner) Call(call.owner, call.method);
            }
        }

        internal static void Destroy(Object obj)
        {
            if (obj is null || obj.destroyed || doomed.Contains(obj)) return;
            doomed.Add(obj);
        }

        static void FlushDestroyed()
        {
            while (doomed.Count > 0)
            {
                Object[] list = doomed.ToArray();
                doomed.Clear();
                foreach (Object obj in list) DestroyNow(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go) DestroyTree(go.transform);
            else if (obj is Transform) Debug.LogError("Can't destroy Transform component.");
            else if (obj is Component c) DestroyComponent(c);
            else obj.destroyed = true;
        }

        static void DestroyTree(Transform t)
        {
            GameObject go = t.gameObject;
            if (go.destroyed) return;
            foreach (Transform child in t.children.ToArray()) DestroyTree(child);
            foreach (Component c in go.components.ToArray())
                if (!(c is Transform)) DestroyComponent(c);
            t.parentTransform?.children.Remove(t);
            objects.Remove(go);
            t.destroyed = true;
            go.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour mb)
            {
                StopCoroutines(mb);
                if (mb.enableCalled) { mb.enableCalled = false; Call(mb, Msg.OnDisable); }
                if (mb.awoken) Call(mb, Msg.OnDestroy);
                behaviours.Remove(mb);
            }
            c.go.components.Remove(c);
            c.destroyed = true;
            c.OnDetached();
        }

        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            var map = new Dictionary<Object, Object>();
            var pairs = new List<(Object, Object)>();
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, map);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            GameObject root = CopyTree(source.transform, null, map, pairs).gameObject;
            root.name = source.name + "(Clone)";
            foreach (var (from, to) in pairs) CopyFields(from, to, map);
            if (position.HasValue)
            {
                root.transform.position = position.Value;
                root.transform.rotation = rotation.Value;
            }
            Sync(root);
            return map[original];
        }

        static Transform CopyTree(Transform source, Transform parent, Dictionary<Object, Object> map, List<(Object, Object)> pairs)
        {
            GameObject from = source.gameObject;
            var go = new GameObject(from.name) { layer = from.layer, tag = from.tag, activeSelfFlag = from.activeSelfFlag };
            Transform t = go.transform;
            map[from] = go;
            map[source] = t;
            t.localPosition = source.localPosition;
            t.localRotation = source.localRotation;
            t.localScale = source.localScale;
            if (parent != null)
            {
                t.parentTransform = parent;
                parent.children.Add(t);
            }
            foreach (Component c in from.components.ToArray())
            {
                if (c is Transform || c.destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                map[c] = copy;
                pairs.Add((c, copy));
            }
            foreach (Transform child in source.children.ToArray())
                CopyTree(child, t, map, pairs);
            return t;
        }

        /// <summary>
        /// Copies what Unity serializes: public and [SerializeField] fields of the game's classes,
        /// every field of the stand-ins' own components; references into the copied tree are
        /// pointed at the copies.
        /// </summary>
        static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            if (from is Behaviour b) ((Behaviour)to).enabledFlag = b.enabledFlag;
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component)
                && t != typeof(ScriptableObject) && t != typeof(Object); t = t.BaseType)
                CopyDeclaredFields(t, from, to, map);
        }

        static void CopyDeclaredFields(Type t, object from, object to, Dictionary<Object, Object> map)
        {
            bool engineOwned = t.Assembly == typeof(Engine).Assembly;
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                if (!engineOwned && !((f.IsPublic && !f.IsDefined(typeof(NonSerializedAttribute))) || f.IsDefined(typeof(SerializeField)))) continue;
                if (CopyValue(f.GetValue(from), f.FieldType, map, engineOwned, out object value))
                    f.SetValue(to, value);
            }
        }

        static bool CopyValue(object value, Type type, Dictionary<Object, Object> map, bool any, out object result)
        {
            result = value;
            if (value == null || value is string || type.IsPrimitive || type.IsEnum) return true;
            if (value is Object o)
            {
                if (map.TryGetValue(o, out Object mapped)) result = mapped;
                return true;
            }
            Type vt = value.GetType();
            if (vt.IsValueType) return any || vt.Namespace == "UnityEngine" || vt.IsDefined(typeof(SerializableAttribute));
            // Jagged arrays and lists of lists are copied element by element here; Unity does not
            // serialize nested containers, so its clone keeps the field's initial value.
            if (vt.IsArray && vt.GetArrayRank() == 1)
            {
                var source = (Array)value;
                Array copy = Array.CreateInstance(vt.GetElementType(), source.Length);
                for (int i = 0; i < source.Length; i++)
                {
                    if (!CopyValue(source.GetValue(i), vt.GetElementType(), map, any, out object item)) return false;
                    copy.SetValue(item, i);
                }
                result = copy;
                return true;
            }
            if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(vt);
                foreach (object item in (IList)value)
                {
                    if (!CopyValue(item, vt.GetGenericArguments()[0], map, any, out object element)) return false;
                    copy.Add(element);
                }
                result = copy;
                return true;
            }
            if (vt.IsDefined(typeof(SerializableAttribute)) && !(value is Delegate))
            {
                object copy = Activator.CreateInstance(vt, true);
                for (Type t = vt; t != null && t != typeof(object); t = t.BaseType)
                    CopyDeclaredFields(t, value, copy, map);
                result = copy;
                return true;
            }
            return any;
        }
    }
}
