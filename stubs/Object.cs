// Stands in for the Unity engine: objects, components and copying (written here, not Unity's code).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int lastId;
        internal int id = ++lastId;
        internal bool destroyed;
        public string name { get; set; }

        // A destroyed object compares equal to null, as in the engine
        static bool Alive(Object o) => o is not null && !o.destroyed;
        public static bool operator ==(Object a, Object b) => Alive(a) && Alive(b) ? ReferenceEquals(a, b) : !Alive(a) && !Alive(b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => id;
        public override string ToString() => $"{name} ({GetType().FullName})";

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var copy = Copy(original, null);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return Engine.Enter(copy);
        }

        public static GameObject Instantiate(GameObject original, Transform parent) => Engine.Enter(Copy(original, parent));

        // The end of the frame removes it: a GameObject with its children, or a single component
        public static void Destroy(Object obj) => Engine.doomed.Add(obj);

        public static void DontDestroyOnLoad(Object target)
        {
            // A child is kept here by marking its root, where Unity applies DontDestroyOnLoad only
            // to root objects and warns for any other.
            var go = target as GameObject ?? ((Component)target).gameObject;
            go.transform.root.gameObject.keep = true;
        }

        // Copies the object, its children and their components; references into the original
        // point at the copy's own parts, arrays and lists are copied, assets stay shared.
        static GameObject Copy(GameObject original, Transform parent)
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            void Clone(GameObject g)
            {
                // Every field is copied, serialized or not, and any collection other than arrays
                // and generic lists stays shared with the original; Unity's Instantiate copies
                // only serialized fields.
                map[g] = g.MemberwiseClone();
                foreach (var c in g.components) map[c] = c.MemberwiseClone();
                foreach (var child in g.transform.children) Clone(child.gameObject);
            }
            Clone(original);
            foreach (Object o in map.Values)
            {
                foreach (var f in Fields(o.GetType())) f.SetValue(o, Remap(f.GetValue(o), map));
                o.id = ++lastId;
                if (o is MonoBehaviour mb) { mb.started = false; mb.routines = new List<Coroutine>(); }
                if (o is GameObject go) go.keep = false;
            }
            var root = (GameObject)map[original];
            root.name = original.name + "(Clone)";
            root.transform.parent = null;
            if (parent != null) root.transform.SetParent(parent, false);
            return root;
        }

        static object Remap(object v, Dictionary<object, object> map)
        {
            if (v is Object && map.TryGetValue(v, out var mapped)) return mapped;
            if (v is Array array)
            {
                var copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            if (v is IList list && v.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(v.GetType());
                foreach (var item in list) copy.Add(Remap(item, map));
                return copy;
            }
            return v;
        }

        static readonly Dictionary<Type, FieldInfo[]> fields = new Dictionary<Type, FieldInfo[]>();
        static FieldInfo[] Fields(Type type)
        {
            if (!fields.TryGetValue(type, out var all))
            {
                var list = new List<FieldInfo>();
                for (var t = type; t != typeof(object); t = t.BaseType)
                    list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
                fields[type] = all = list.ToArray();
            }
            return all;
        }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool activeSelf = true, keep, inScene;
        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; }
        public GameObject gameObject => this;

        // Made while the start builds a scene, it is part of that scene; else it is an asset (a prefab)
        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.loading?.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy) return default;
            var found = GetComponent<T>();
            foreach (var child in transform.children)
                if (found == null) found = child.gameObject.GetComponentInChildren<T>();
            return found;
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Only this object's own scripts get OnEnable or OnDisable here; Unity sends them to the
        /// scripts of the children whose active state changes as well.
        /// </summary>
        public void SetActive(bool value)
        {
            if (value == activeSelf) return;
            activeSelf = value;
            if (inScene) Engine.Broadcast(this, value ? "OnEnable" : "OnDisable");
        }

        /// <summary>
        /// An undefined tag gives an empty array in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            Engine.live.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var found = t.GetComponent<T>();
                if (found != null) return found;
            }
            return default;
        }
    }

    public class Transform : Component
    {
        internal List<Transform> children = new List<Transform>();
        public Transform parent { get; internal set; }
        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform root => parent == null ? this : parent.root;

        public Vector3 position
        {
            // Parent scale is ignored here, unlike Unity, where a parent's scale also stretches a
            // child's world position.
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 forward => rotation * Vector3.forward;

        public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers);

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 p = position;
            Quaternion r = rotation;
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays) { position = p; rotation = r; }
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;
        internal List<Coroutine> routines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine { routine = routine };
            if (c.Advance()) routines.Add(c);
            return c;
        }

        public void StopAllCoroutines() => routines.Clear();

        public void Invoke(string methodName, float time) =>
            Engine.invokes.Add((this, methodName, Time.time + time, Time.frameCount));

        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        // Calls the named method whatever its access; an exception is logged and the frame goes on
        internal void Send(string message, object arg = null)
        {
            var key = (GetType(), message);
            if (!messages.TryGetValue(key, out var method))
                messages[key] = method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method == null) return;
            try { method.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }
    }

    public class Coroutine
    {
        internal IEnumerator routine;
        float resumeAt;
        int yieldedFrame;

        // Runs to the next yield; false once the routine has ended or thrown
        internal bool Advance()
        {
            try
            {
                if (!routine.MoveNext()) return false;
            }
            catch (Exception e) { Debug.LogException(e); return false; }
            resumeAt = Time.time + (routine.Current is WaitForSeconds w ? w.seconds : 0);
            yieldedFrame = Time.frameCount;
            return true;
        }

        internal bool Due => Time.frameCount > yieldedFrame && Time.time >= resumeAt;
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T { name = typeof(T).Name };
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
        public int order { get; set; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }
}
