// Stand-in for Unity's player loop: scene loading, the lifecycle messages, coroutines, fixed steps
// and end-of-frame destruction. The host registers its scene builders here and runs the frames.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        internal static readonly List<Transform> roots = new List<Transform>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Collider2D> colliders = new List<Collider2D>();
        internal static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> toDestroy = new List<Object>();
        internal static readonly List<(Object obj, float time)> delayedDestroy = new List<(Object, float)>();
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static int suspended;
        internal static string activeScene = "";
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static string pendingScene;
        static bool inFrame;
        static float fixedTime;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Exceptions thrown by scripts; the loop goes on after each, as Unity's does.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        public static void RegisterScene(string name, Action builder) => builders[name] = builder;

        /// <summary>Key K is down for the next frame.</summary>
        public static void PressKey(KeyCode key) => keys.Add(key);

        internal static void Register(Component c)
        {
            if (c is MonoBehaviour b) behaviours.Add(b);
            if (c is Collider2D col) colliders.Add(col);
            if (c is Rigidbody2D body) bodies.Add(body);
        }

        internal static IEnumerable<GameObject> ActiveObjects()
        {
            var stack = new Stack<Transform>(roots.AsEnumerable().Reverse());
            while (stack.Count > 0)
            {
                Transform t = stack.Pop();
                if (t.destroyed || !t.gameObject.activeSelf) continue;
                yield return t.gameObject;
                for (int i = t.children.Count - 1; i >= 0; i--) stack.Push(t.children[i]);
            }
        }

        internal static void Call(MonoBehaviour b, string name, object arg)
        {
            var key = (b.GetType(), name + (arg == null ? "" : "/1"));
            if (!methods.TryGetValue(key, out MethodInfo m))
            {
                for (Type t = b.GetType(); t != null && m == null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == (arg == null ? 0 : 1));
                methods[key] = m;
            }
            if (m == null) return;
            try
            {
                // The method's return value is dropped, so an IEnumerator Start or other message
                // never runs as a coroutine, as it would in Unity.
                m.Invoke(b, arg == null ? null : new[] { arg });
            }
            catch (TargetInvocationException e) { Report(e.InnerException); }
        }

        static void Report(Exception e)
        {
            Errors.Add(e);
            Console.Error.WriteLine(e);
        }

        internal static void Wake(Component c)
        {
            if (!(c is MonoBehaviour b) || b.awoken || b.destroyed) return;
            b.awoken = true;
            Call(b, "Awake", null);
            if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) Call(b, "OnEnable", null);
        }

        /// <summary>Awake (the first time) and OnEnable for every script that just became active.</summary>
        internal static void Activate(GameObject root)
        {
            if (suspended > 0 || !root.activeInHierarchy) return;
            foreach (Component c in root.components.ToList())
            {
                if (!root.activeInHierarchy) return;
                if (c is MonoBehaviour b && b.awoken) { if (b.enabled) Call(b, "OnEnable", null); }
                else Wake(c);
            }
            foreach (Transform child in root.transform.children.ToList())
                if (child.gameObject.activeSelf) Activate(child.gameObject);
        }

        /// <summary>OnDisable for every script that just became inactive; their coroutines stop.</summary>
        internal static void Deactivate(GameObject root)
        {
            foreach (Component c in root.components.ToList())
            {
                if (!(c is MonoBehaviour b)) continue;
                coroutines.RemoveAll(x => x.owner == b);
                if (b.awoken && b.enabled) Call(b, "OnDisable", null);
            }
            foreach (Transform child in root.transform.children.ToList())
                if (child.gameObject.activeSelf) Deactivate(child.gameObject);
        }

        internal static void Step(Coroutine c)
        {
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { Report(e); more = false; }
            if (!more) { c.done = true; coroutines.Remove(c); return; }
            c.resumeFrame = Time.frameCount + 1;
            // Any yield other than WaitForSeconds resumes on the next frame, so yielding a
            // Coroutine does not wait for it to finish, as Unity does.
            c.resumeAt = c.routine.Current is WaitForSeconds w ? Time.timeAsDouble + w.seconds : 0;
        }

        internal static void LoadScene(string name)
        {
            if (inFrame) { pendingScene = name; return; }
            foreach (Transform root in roots.ToList()) DestroyNow(root.gameObject);
            roots.Clear();
            coroutines.Clear();
            toDestroy.Clear();
            delayedDestroy.Clear();
            Physics2D.touching.Clear();
            fixedTime = 0;
            activeScene = name;
            suspended++;
            try { builders[name](); }
            finally { suspended--; }
            foreach (Transform root in roots.ToList()) Activate(root.gameObject);
        }

        /// <summary>One frame of the given length: Start, fixed steps with physics, Update, coroutines, then destruction and a pending scene load.</summary>
        public static void RunFrame(float seconds)
        {
            inFrame = true;
            Time.frameCount++;
            float scaled = seconds * Time.timeScale;
            StartPending();
            fixedTime += scaled;
            // Every fixed step owed is run, with no cap such as Unity's Time.maximumDeltaTime, so
            // a 1-second frame with a fixedDeltaTime of 0.02 runs 50 rounds of FixedUpdate.
            while (fixedTime >= Time.fixedDeltaTime - 1e-6f)
            {
                fixedTime -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                foreach (MonoBehaviour b in Running()) Call(b, "FixedUpdate", null);
                Physics2D.Step(Time.fixedDeltaTime);
            }
            Time.deltaTime = scaled;
            Time.timeAsDouble += scaled;
            StartPending();
            // LateUpdate is never sent, unlike Unity, which calls it after every Update.
            foreach (MonoBehaviour b in Running().Where(b => b.started)) Call(b, "Update", null);
            foreach (Coroutine c in coroutines.ToList())
            {
                if (c.done || !coroutines.Contains(c)) continue;
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { coroutines.Remove(c); continue; }
                if (Time.frameCount >= c.resumeFrame && Time.timeAsDouble >= c.resumeAt - 1e-6) Step(c);
            }
            for (int i = delayedDestroy.Count - 1; i >= 0; i--)
            {
                var (obj, time) = delayedDestroy[i];
                time -= scaled;
                if (time <= 0) { toDestroy.Add(obj); delayedDestroy.RemoveAt(i); }
                else delayedDestroy[i] = (obj, time);
            }
            foreach (Object obj in toDestroy.ToList()) DestroyNow(obj);
            toDestroy.Clear();
            keys.Clear();
            inFrame = false;
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                LoadScene(name);
            }
        }

        /// <summary>Start, before the script's first FixedUpdate or Update.</summary>
        static void StartPending()
        {
            foreach (MonoBehaviour b in Running().Where(b => !b.started))
            {
                if (!IsRunning(b)) continue;
                b.started = true;
                Call(b, "Start", null);
            }
        }

        static bool IsRunning(MonoBehaviour b) => !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;

        static List<MonoBehaviour> Running() => behaviours.Where(IsRunning).ToList();

        static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is Component c && !(c is Transform))
            {
                if (c is MonoBehaviour b && b.awoken && b.enabled && b.gameObject.activeInHierarchy) Call(b, "OnDisable", null);
                Forget(c);
                c.gameObject.components.Remove(c);
                return;
            }
            // Destroying a Transform removes its whole GameObject here, while Unity refuses to
            // destroy a Transform and reports an error.
            GameObject go = obj as GameObject ?? ((Component)obj).gameObject;
            if (go.activeInHierarchy) Deactivate(go);
            Transform t = go.transform;
            if (t.parentField == null) roots.Remove(t); else t.parentField.children.Remove(t);
            MarkDestroyed(go);
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (Component c in go.components) Forget(c);
            foreach (Transform child in go.transform.children) MarkDestroyed(child.gameObject);
        }

        /// <summary>OnDestroy for a script that was awoken, then the component is gone.</summary>
        static void Forget(Component c)
        {
            if (c is MonoBehaviour script && script.awoken && !c.destroyed) Call(script, "OnDestroy", null);
            c.destroyed = true;
            if (c is MonoBehaviour b) { behaviours.Remove(b); coroutines.RemoveAll(x => x.owner == b); }
            if (c is Collider2D col) colliders.Remove(col);
            if (c is Rigidbody2D body) bodies.Remove(body);
        }
    }
}
