// Stand-in for the Unity engine (UnityEngine): the frame loop, the MonoBehaviour life cycle in the
// engine's order, coroutines, Invoke, deferred Destroy, scenes loaded by name through setups the
// host registers, and Instantiate's cloning. EngineLoop is the public entry the host and tests call
// to advance time; it is not part of the engine's own API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>The frame loop entry: advances the game by a given time step.</summary>
    public static class EngineLoop
    {
        /// <summary>Length of one frame when the host advances by seconds.</summary>
        public static float frameTime = 1f / 30f;

        public static void Step(float deltaTime) => Engine.Step(deltaTime, null);
        /// <summary>One frame in which the given input (a tap on a button, say) is handled before Update.</summary>
        public static void Step(Action input) => Engine.Step(frameTime, input);
        public static void Frames(int n) { for (int i = 0; i < n; i++) Engine.Step(frameTime, null); }
        public static void Advance(float seconds)
        {
            while (seconds > 1e-5f) { float d = Math.Min(frameTime, seconds); Engine.Step(d, null); seconds -= d; }
        }
        /// <summary>Destroys every object and clears the engine's state, for a fresh start.</summary>
        public static void Reset() => Engine.Reset();
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float timeScale = 1f;
        public static int frameCount { get; internal set; }
        internal static float levelStart;
        public static float timeSinceLevelLoad => time - levelStart;
    }

    public class YieldInstruction { }
    public class WaitForSeconds : YieldInstruction { internal readonly float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public class WaitForSecondsRealtime : YieldInstruction { internal readonly float seconds; public WaitForSecondsRealtime(float seconds) { this.seconds = seconds; } }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal string method;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal int waitFrame, endFrame;
        internal float until;
        internal bool done, stopped;
    }

    public class AsyncOperation : YieldInstruction
    {
        internal string scene;
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation = true;
    }

    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Component> tickers = new List<Component>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<(Object obj, float at)> pendingDestroy = new List<(Object, float)>();
        static readonly List<(float at, Action action)> scheduled = new List<(float, Action)>();
        internal static readonly List<AsyncOperation> asyncOps = new List<AsyncOperation>();
        internal static readonly Dictionary<string, Action> sceneSetups = new Dictionary<string, Action>();
        internal static event Action OnReset;
        static readonly List<Component> awakeQueue = new List<Component>();
        static bool loading, inFrame, endPhase;
        static string pendingScene;
        internal static string activeScene = "";

        internal class InvokeEntry { public MonoBehaviour owner; public string method; public float at; }

        // ---- reflection calls -------------------------------------------------------------
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static MethodInfo Find(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
            return methods[(type, name)] = m;
        }
        internal static bool Has(MonoBehaviour mb, string name) => Find(mb.GetType(), name) != null;
        internal static object Call(MonoBehaviour mb, string name, object arg = null)
        {
            MethodInfo m = Find(mb.GetType(), name);
            if (m == null) return null;
            try { return m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }

        // ---- life cycle ---------------------------------------------------------------------
        internal static void Activate(List<Component> comps)
        {
            if (loading) { awakeQueue.AddRange(comps); return; }
            foreach (Component c in comps)
            {
                if (!(c is MonoBehaviour mb) || mb.destroyed || !mb.gameObject.activeInHierarchy) continue;
                if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
                if (mb.enabled && !mb.onEnableCalled && !mb.destroyed && mb.gameObject.activeInHierarchy) { mb.onEnableCalled = true; Call(mb, "OnEnable"); }
            }
        }

        static void Disable(MonoBehaviour mb)
        {
            if (!mb.onEnableCalled) return;
            mb.onEnableCalled = false;
            Call(mb, "OnDisable");
        }

        static IEnumerable<GameObject> Subtree(GameObject go, bool activeOnly)
        {
            yield return go;
            foreach (Transform c in go.transform.children.ToArray())
                if (!activeOnly || c.gameObject.activeSelf)
                    foreach (GameObject g in Subtree(c.gameObject, activeOnly)) yield return g;
        }

        internal static void ActiveChanged(GameObject go, bool was)
        {
            bool now = go.activeInHierarchy;
            if (was == now) return;
            if (now) { Activate(Subtree(go, true).SelectMany(g => g.components).ToList()); return; }
            var owners = new HashSet<MonoBehaviour>();
            foreach (GameObject g in Subtree(go, false))
                foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>()) { owners.Add(mb); Disable(mb); }
            StopCoroutines(c => owners.Contains(c.owner));
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!(b is MonoBehaviour mb) || !mb.awoken || !mb.gameObject.activeInHierarchy) return;
            if (mb.enabled) Activate(new List<Component> { mb }); else Disable(mb);
        }

        // ---- destroy ------------------------------------------------------------------------
        internal static void ScheduleDestroy(Object o, float t) => pendingDestroy.Add((o, Time.time + t));

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject go)
            {
                List<GameObject> all = Subtree(go, false).ToList();
                foreach (GameObject g in all)
                    foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList()) Disable(mb);
                foreach (GameObject g in all)
                    foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList()) if (mb.awoken) Call(mb, "OnDestroy");
                go.transform.parentT?.children.Remove(go.transform);
                foreach (GameObject g in all)
                {
                    foreach (Component c in g.components) Forget(c);
                    g.destroyed = true;
                    objects.Remove(g);
                }
            }
            else if (o is Component c)
            {
                if (c is MonoBehaviour mb) { Disable(mb); if (mb.awoken) Call(mb, "OnDestroy"); }
                c.gameObject?.components.Remove(c);
                Forget(c);
            }
            else o.destroyed = true;
        }

        static void Forget(Component c)
        {
            c.destroyed = true;
            if (c is MonoBehaviour mb) { behaviours.Remove(mb); StopCoroutines(x => x.owner == mb); invokes.RemoveAll(i => i.owner == mb); }
            tickers.Remove(c);
        }

        static void FlushDestroys(bool all = false)
        {
            foreach (var d in pendingDestroy.ToList())
                if (all || d.at <= Time.time) { pendingDestroy.Remove(d); if (!d.obj.destroyed) DestroyNow(d.obj); }
        }

        // ---- coroutines -----------------------------------------------------------------------
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{owner.name}' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, root = routine, method = method };
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            while (!co.stopped)
            {
                IEnumerator top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); co.done = true; return; }
                if (co.stopped) return;
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { co.done = true; return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { co.stack.Push(nested); continue; }
                co.wait = y;
                co.waitFrame = Time.frameCount;
                co.endFrame = endPhase ? Time.frameCount + 1 : Time.frameCount;
                if (y is WaitForSeconds ws) co.until = Time.time + ws.seconds;
                if (y is WaitForSecondsRealtime wr) co.until = Time.unscaledTime + wr.seconds;
                return;
            }
        }

        static bool Ready(Coroutine co, bool end)
        {
            switch (co.wait)
            {
                case WaitForEndOfFrame _: return end && Time.frameCount >= co.endFrame;
                case Coroutine other: return !end && (other.done || other.stopped);
                case AsyncOperation op: return !end && op.isDone;
                case CustomYieldInstruction cy: return !end && !cy.keepWaiting;
                case WaitForSeconds _: return !end && Time.frameCount > co.waitFrame && Time.time >= co.until;
                case WaitForSecondsRealtime _: return !end && Time.frameCount > co.waitFrame && Time.unscaledTime >= co.until;
                // WaitForFixedUpdate falls to this case, like null and any other yielded value,
                // and resumes in the next frame after Update, unlike Unity, which resumes it right
                // after the next FixedUpdate.
                default: return !end && Time.frameCount > co.waitFrame;
            }
        }

        static void ResumeCoroutines(bool end)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done || co.stopped) continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.stopped = true; continue; }
                if (Ready(co, end)) Advance(co);
            }
            coroutines.RemoveAll(c => c.done || c.stopped);
        }

        internal static void StopCoroutines(Func<Coroutine, bool> which)
        {
            foreach (Coroutine co in coroutines.Where(which).ToArray()) co.stopped = true;
        }

        /// <summary>Runs an action after a delay in real time; the SDK stand-ins answer through it.</summary>
        internal static void Schedule(float delay, Action action) => scheduled.Add((Time.unscaledTime + delay, action));

        // ---- scenes ---------------------------------------------------------------------------
        internal static void LoadScene(string name)
        {
            // Called outside a frame (by the host before its first Step, say), the scene loads at
            // once, before this returns, whereas Unity finishes a LoadScene only in a following
            // frame; called inside a frame, it loads once that frame ends.
            if (inFrame) pendingScene = name; else LoadNow(name);
        }

        static void LoadNow(string name)
        {
            if (!sceneSetups.TryGetValue(name, out Action setup)) { Debug.LogError("Scene '" + name + "' couldn't be loaded: no setup is registered for it"); return; }
            foreach (GameObject go in objects.Where(g => g.transform.parent == null && !g.keepOnLoad).ToList()) DestroyNow(go);
            pendingDestroy.RemoveAll(d => d.obj.destroyed);
            activeScene = name;
            Time.levelStart = Time.time;
            loading = true;
            try { setup(); }
            finally { loading = false; }
            List<Component> queue = awakeQueue.ToList();
            awakeQueue.Clear();
            Activate(queue);
            SceneManager.RaiseSceneLoaded(name);
            FlushDestroys();
        }

        // ---- the frame --------------------------------------------------------------------------
        internal static void Step(float dt, Action input)
        {
            inFrame = true;
            Time.frameCount++;
            Time.unscaledDeltaTime = dt;
            // deltaTime is the step scaled by timeScale with no upper cap, unlike Unity, which
            // limits Time.deltaTime to Time.maximumDeltaTime (a third of a second by default), so
            // EngineLoop.Step(1f) gives a one-second frame here where the engine would report
            // about 0.33.
            Time.deltaTime = dt * Time.timeScale;
            Time.unscaledTime += dt;
            Time.time += Time.deltaTime;

            // FixedUpdate runs exactly once per frame and physics is simulated once by the whole
            // scaled deltaTime, unlike Unity, which runs FixedUpdate and the physics step zero or
            // more times per frame at Time.fixedDeltaTime intervals.
            ForEachBehaviour(true, "FixedUpdate");
            Physics.Simulate(Time.deltaTime);
            Input.BeginFrame();
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.awoken && !mb.started && mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy)
                {
                    mb.started = true;
                    if (Call(mb, "Start") is IEnumerator startRoutine) StartCoroutine(mb, startRoutine, "Start");
                }
            input?.Invoke();
            ForEachBehaviour(true, "Update");
            ResumeCoroutines(false);
            foreach (InvokeEntry inv in invokes.ToArray())
            {
                if (!invokes.Contains(inv) || Time.time < inv.at) continue;
                invokes.Remove(inv);
                Call(inv.owner, inv.method);
            }
            foreach (Component c in tickers.ToArray())
                if (!c.destroyed && c.gameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabled)) ((IFrameTick)c).FrameTick(Time.deltaTime, dt);
            DG.Tweening.DOTween.Tick(Time.deltaTime, dt);
            ForEachBehaviour(true, "LateUpdate");
            foreach (var s in scheduled.Where(s => s.at <= Time.unscaledTime).ToList()) { scheduled.Remove(s); s.action(); }
            foreach (AsyncOperation op in asyncOps.ToArray())
            {
                if (op.progress < 0.9f) op.progress = 0.9f;
                else if (op.allowSceneActivation && pendingScene == null) { asyncOps.Remove(op); pendingScene = op.scene; op.progress = 1f; op.isDone = true; }
                // As in the engine, later loads wait behind one whose activation is held.
                if (!op.allowSceneActivation) break;
            }
            endPhase = true;
            ResumeCoroutines(true);
            endPhase = false;
            FlushDestroys();
            Input.EndFrame();
            inFrame = false;
            if (pendingScene != null) { string s = pendingScene; pendingScene = null; LoadNow(s); }
        }

        static void ForEachBehaviour(bool startedOnly, string method)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if ((!startedOnly || mb.started) && mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy && Has(mb, method))
                    Call(mb, method);
        }

        internal static void Reset()
        {
            foreach (GameObject go in objects.Where(g => g.transform.parent == null).ToList()) DestroyNow(go);
            objects.Clear(); behaviours.Clear(); tickers.Clear(); coroutines.Clear(); invokes.Clear();
            pendingDestroy.Clear(); scheduled.Clear(); asyncOps.Clear(); awakeQueue.Clear();
            pendingScene = null; activeScene = ""; loading = inFrame = false;
            Time.time = Time.unscaledTime = Time.deltaTime = Time.unscaledDeltaTime = Time.levelStart = 0; Time.timeScale = 1f; Time.frameCount = 0;
            OnReset?.Invoke();
        }
    }

    /// <summary>Components the frame loop advances (audio, animation, particles).</summary>
    internal interface IFrameTick { void FrameTick(float deltaTime, float unscaledDeltaTime); }

    /// <summary>Instantiate: copies a hierarchy with its components' serialized fields, as the engine
    /// does, re-pointing references inside the copied hierarchy to the copies.</summary>
    internal static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, Vector3? pos, Quaternion? rot)
        {
            if (original is GameObject || original is Component)
            {
                GameObject src = original as GameObject ?? ((Component)original).gameObject;
                var map = new Dictionary<Object, Object>();
                GameObject copy = Build(src, map);
                foreach (var pair in map.ToList())
                    if (pair.Key is Component c) CopyFields(c, (Component)pair.Value, map, 0);
                copy.name = src.name + "(Clone)";
                copy.transform.parentT = parent;
                parent?.children.Add(copy.transform);
                if (pos.HasValue) copy.transform.position = pos.Value;
                if (rot.HasValue) copy.transform.rotation = rot.Value;
                SetActive(copy, src, map);
                if (copy.activeInHierarchy) Engine.ActiveChanged(copy, false);
                return map[original];
            }
            Object asset = (Object)Activator.CreateInstance(original.GetType(), true);
            CopyFields(original, asset, new Dictionary<Object, Object>(), 0);
            asset.name = original.name + "(Clone)";
            return asset;
        }

        static readonly FieldInfo activeField = typeof(GameObject).GetField("active", BindingFlags.Instance | BindingFlags.NonPublic);

        static GameObject Build(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name);
            activeField.SetValue(go, false);
            go.tag = src.tag; go.layer = src.layer;
            map[src] = go;
            map[src.transform] = go.transform;
            foreach (Component c in src.components.Skip(1))
            {
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(nc);
                map[c] = nc;
            }
            foreach (Transform child in src.transform.children)
            {
                GameObject cc = Build(child.gameObject, map);
                cc.transform.parentT = go.transform;
                go.transform.children.Add(cc.transform);
            }
            return go;
        }

        static void SetActive(GameObject copy, GameObject src, Dictionary<Object, Object> map)
        {
            activeField.SetValue(copy, src.activeSelf);
            foreach (Transform child in src.transform.children) SetActive((GameObject)map[child.gameObject], child.gameObject, map);
        }

        /// <summary>As the engine's serializer does, a serialized field left null gets an empty
        /// value: a list, an array, a string, or an instance of its serializable class.</summary>
        internal static void Fill(object target, int depth)
        {
            for (Type t = target.GetType(); t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!Serialized(f, false) || f.GetValue(target) != null) continue;
                    Type ft = f.FieldType;
                    if (ft == typeof(string)) f.SetValue(target, "");
                    else if (ft.IsArray) f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(target, Activator.CreateInstance(ft));
                    else if (depth < 7 && ft.IsClass && !ft.IsAbstract && !typeof(Object).IsAssignableFrom(ft) && ft.IsDefined(typeof(SerializableAttribute), false))
                    {
                        object value = Activator.CreateInstance(ft, true);
                        Fill(value, depth + 1);
                        f.SetValue(target, value);
                    }
                }
        }

        static bool Serialized(FieldInfo f, bool engineType)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute))) return false;
            if (typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
            return engineType || f.IsPublic || f.IsDefined(typeof(SerializeField));
        }

        internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            for (Type t = src.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                bool engineType = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!Serialized(f, engineType)) continue;
                    if (Copy(f.GetValue(src), f.FieldType, map, depth, out object v)) f.SetValue(dst, v);
                }
            }
        }

        static bool Copy(object value, Type type, Dictionary<Object, Object> map, int depth, out object result)
        {
            result = value;
            if (value == null || value is string || type.IsPrimitive || type.IsEnum) return true;
            if (value is Object o) { result = map.TryGetValue(o, out Object m) ? m : o; return true; }
            if (value is Events.UnityEventBase ev) { result = ev.CopyPersistent(); return true; }
            // A struct is kept as the same boxed value, so Object references inside a serializable
            // struct still point into the original hierarchy, unlike Unity's Instantiate, which
            // re-points them to the copies as it does for class fields.
            if (type.IsValueType) return true;
            if (depth > 10) return false;
            if (value is Array arr)
            {
                Type et = arr.GetType().GetElementType();
                Array na = Array.CreateInstance(et, arr.Length);
                for (int i = 0; i < arr.Length; i++) if (Copy(arr.GetValue(i), et, map, depth + 1, out object e)) na.SetValue(e, i);
                result = na; return true;
            }
            Type vt = value.GetType();
            if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type et = vt.GetGenericArguments()[0];
                var nl = (IList)Activator.CreateInstance(vt);
                foreach (object item in (IList)value) nl.Add(Copy(item, et, map, depth + 1, out object e) ? e : null);
                result = nl; return true;
            }
            // The copy keeps the value's runtime type, so a subclass instance held in a field
            // declared as its base class stays a subclass, unlike Unity's serializer, which
            // without SerializeReference keeps only the declared type's fields.
            if (vt.IsDefined(typeof(SerializableAttribute), false) && !vt.IsAbstract)
            {
                object n = Activator.CreateInstance(vt, true);
                CopyFields(value, n, map, depth + 1);
                result = n; return true;
            }
            return false;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene { public string name; }
    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        /// <summary>Raised once a scene's objects are awake, before their Start.</summary>
        public static event Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;
        internal static void RaiseSceneLoaded(string name) => sceneLoaded?.Invoke(new Scene { name = name }, LoadSceneMode.Single);

        /// <summary>The host registers what each scene holds; loading runs that setup.</summary>
        public static void RegisterScene(string name, Action setup) => Engine.sceneSetups[name] = setup;
        public static void LoadScene(string sceneName) => Engine.LoadScene(sceneName);
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation { scene = sceneName };
            Engine.asyncOps.Add(op);
            return op;
        }
    }
}
