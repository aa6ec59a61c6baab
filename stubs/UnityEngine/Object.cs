// Stand-in for Unity's object model (Object, GameObject, Component, Behaviour, MonoBehaviour):
// destroyed objects equal null, Instantiate copies a hierarchy with its serialized fields, and the
// lifecycle messages reach the scripts as the engine sends them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objectName = "";

        public virtual string name { get => objectName; set => objectName = value; }

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a), bNull = IsNull(b);
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name;

        /// <summary>Removed at the end of the frame.</summary>
        public static void Destroy(Object obj) { if (obj) PlayerLoop.toDestroy.Add(obj); }

        /// <summary>Removed once t seconds of scaled time have passed.</summary>
        public static void Destroy(Object obj, float t) { if (obj) PlayerLoop.delayedDestroy.Add((obj, t)); }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

        public static Object FindObjectOfType(Type type)
        {
            foreach (GameObject go in PlayerLoop.ActiveObjects())
                foreach (Component c in go.components)
                    if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public static T Instantiate<T>(T original) where T : Object => Clone(original, null, null, null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Clone(original, null, position, rotation);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => Clone(original, parent, null, null);

        static T Clone<T>(T original, Transform parent, Vector3? position, Quaternion? rotation) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            PlayerLoop.suspended++;
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(source, map);
            foreach (var pair in map)
                if (pair.Key is Component c && !(c is Transform))
                    CopyFields(c, (Component)pair.Value, map);
            copy.name = source.name + "(Clone)";
            if (parent != null) copy.transform.SetParentRaw(parent);
            if (position.HasValue) copy.transform.position = position.Value;
            if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            PlayerLoop.suspended--;
            PlayerLoop.Activate(copy);
            return original is GameObject ? (T)(Object)copy : (T)map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            copy.activeSelf = source.activeSelf;
            copy.tag = source.tag;
            copy.layer = source.layer;
            source.transform.CopyTo(copy.transform);
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                var made = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(made);
                map[c] = made;
            }
            foreach (Transform child in source.transform.children)
                CopyTree(child.gameObject, map).transform.SetParentRaw(copy.transform);
            return copy;
        }

        /// <summary>
        /// Engine components keep all their state; scripts keep their public fields, as Unity
        /// serializes them. References into the copied tree point to the copies.
        /// </summary>
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            bool engine = from.GetType().Assembly == typeof(Object).Assembly;
            for (Type t = from.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Script fields are copied only when public and not readonly, so private
                    // fields that Unity would serialize keep their initial values. MapValue passes
                    // other values through as they are, so a plain class instance or a dictionary
                    // ends up shared by the original and the copy. Unity instead deep-copies
                    // serializable classes and skips types it cannot serialize.
                    bool serialized = engine ? f.DeclaringType.Assembly == typeof(Object).Assembly : f.IsPublic && !f.IsInitOnly;
                    if (serialized) f.SetValue(to, MapValue(f.GetValue(from), map));
                }
            }
        }

        static object MapValue(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            if (value is Array array)
            {
                var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(MapValue(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(MapValue(item, map));
                return copy;
            }
            return value;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfField = true;

        public Transform transform { get; private set; }
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, Type.EmptyTypes) { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            Attach(transform);
            PlayerLoop.roots.Add(transform);
            foreach (Type t in components)
                if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }

        public GameObject gameObject => this;
        public bool activeSelf { get => activeSelfField; internal set => activeSelfField = value; }
        public bool activeInHierarchy => !destroyed && activeSelfField && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        internal void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            PlayerLoop.Register(c);
        }

        public void SetActive(bool value)
        {
            if (activeSelfField == value) return;
            bool was = activeInHierarchy;
            activeSelfField = value;
            if (!was && activeInHierarchy) PlayerLoop.Activate(this);
            else if (was && !activeInHierarchy) PlayerLoop.Deactivate(this);
        }

        /// <summary>
        /// A tag that was never defined just compares unequal here, whereas Unity reports an error
        /// for it.
        /// </summary>
        public bool CompareTag(string value) => tag == value;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (PlayerLoop.suspended == 0 && activeInHierarchy) PlayerLoop.Wake(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type) => components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));

        /// <summary>
        /// A message that no script here handles is dropped silently, while Unity's SendMessage
        /// reports a missing receiver by default.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList())
                PlayerLoop.Call(b, methodName, value);
        }

        public void SendMessageUpwards(string methodName, object value = null)
        {
            for (Transform t = transform; t != null; t = t.parent)
                t.gameObject.SendMessage(methodName, value);
        }

        /// <summary>The first active object with the tag.</summary>
        public static GameObject FindGameObjectWithTag(string tag) => PlayerLoop.ActiveObjects().FirstOrDefault(go => go.tag == tag);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        internal bool awoken, started;

        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public bool CompareTag(string value) => gameObject.CompareTag(value);
        public void SendMessageUpwards(string methodName, object value = null) => gameObject.SendMessageUpwards(methodName, value);
    }

    public class Behaviour : Component
    {
        bool enabledField = true;

        public bool enabled
        {
            get => enabledField;
            set
            {
                if (enabledField == value) return;
                enabledField = value;
                if (this is MonoBehaviour b && awoken && gameObject.activeInHierarchy)
                    PlayerLoop.Call(b, value ? "OnEnable" : "OnDisable", null);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = this, routine = routine };
            // On an inactive object the coroutine is returned without ever running, whereas Unity
            // logs an error and returns null.
            if (!gameObject.activeInHierarchy) return coroutine;
            PlayerLoop.coroutines.Add(coroutine);
            PlayerLoop.Step(coroutine);
            return coroutine;
        }

        /// <summary>
        /// Output goes to standard error here rather than to Unity's log.
        /// </summary>
        public static void print(object message) => Console.Error.WriteLine(message);
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal double resumeAt;
        internal int resumeFrame;
        internal bool done;
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class SpaceAttribute : Attribute { public SpaceAttribute(float height) { } }
}
