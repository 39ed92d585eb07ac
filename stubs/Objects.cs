// Stand-in for the game engine's API (UnityEngine): objects, components, the hierarchy and cloning.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Object
    {
        string objectName;
        internal bool destroyed;
        internal bool destroyQueued;

        public virtual string name { get => objectName; set => objectName = value; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
        public override bool Equals(object o) => ReferenceEquals(this, o) || (o is null && destroyed);
        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original);

        /// <summary>Destroys at the end of the frame, or after t seconds of scaled time.</summary>
        public static void Destroy(Object obj, float t = 0f) => Engine.QueueDestroy(obj, t);
        public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);
        public static void DontDestroyOnLoad(Object obj)
        {
            var go = obj is Component c ? c.gameObject : obj as GameObject;
            // Unity honours this only for root objects and warns otherwise; here the object's root
            // is moved instead, so calling it on a child keeps its whole hierarchy.
            go.transform.root.gameObject.scene = Engine.DontDestroyScene;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal string scene;
        public string tag = "Untagged";

        /// <summary>Joins the scene being built, or else the active scene, as a root object.</summary>
        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool root)
        {
            this.name = name;
            components.Add(new RectTransform { gameObject = this });
            if (root) Engine.AddRoot(this);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => !destroyed && active && (transform.parentTransform is null || transform.parentTransform.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value || destroyed) return;
            bool was = activeInHierarchy;
            active = value;
            Engine.ActiveChanged(this, was);
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }
        static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            list.AddRange(go.components.OfType<T>());
            foreach (var child in go.transform.children) Collect(child.gameObject, includeInactive, list);
        }
        public T GetComponentInParent<T>()
        {
            for (var t = transform; !(t is null); t = t.parentTransform)
            {
                var c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            Engine.Attached(c);
            if (c is MonoBehaviour && activeInHierarchy && !Engine.Building) Engine.Activate(this);
            return c;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
    }

    /// <summary>A plain hierarchy: the world position is the parent's world position plus the local one.</summary>
    public class Transform : Component
    {
        internal Vector3 localPos;
        internal Quaternion localRot = Quaternion.identity;
        internal Vector3 scale = Vector3.one;
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get => localPos; set => localPos = value; }
        public Vector3 position
        {
            // Unity rotates and scales the local position by the parent; here the parent's
            // rotation and scale are ignored, in both the getter and the setter.
            get => parentTransform is null ? localPos : parentTransform.position + localPos;
            set => localPos = parentTransform is null ? value : value - parentTransform.position;
        }
        public Quaternion localRotation { get => localRot; set => localRot = value; }
        public Quaternion rotation
        {
            get => parentTransform is null ? localRot : parentTransform.rotation * localRot;
            set => localRot = parentTransform is null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
        }
        public Vector3 localScale { get => scale; set => scale = value; }
        public Vector3 up => rotation * Vector3.up;
        public Vector3 right => rotation * Vector3.right;
        public Transform root => parentTransform is null ? this : parentTransform.root;
        public Transform parent => parentTransform;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        /// <summary>Keeps the world position and rotation.</summary>
        public void SetParent(Transform newParent)
        {
            if (ReferenceEquals(newParent, parentTransform)) return;
            var go = gameObject;
            bool was = go.activeInHierarchy;
            Vector3 p = position;
            Quaternion r = rotation;
            string scene = go.transform.root.gameObject.scene;
            if (parentTransform is null) Engine.roots.Remove(go);
            else parentTransform.children.Remove(this);
            parentTransform = newParent;
            if (newParent is null) { go.scene = scene; Engine.roots.Add(go); }
            else newParent.children.Add(this);
            position = p;
            rotation = r;
            Engine.ActiveChanged(go, was);
        }

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (var part in path.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.gameObject.name == part);
                if (t is null) return null;
            }
            return t;
        }

        IList<Transform> Siblings => parentTransform is null ? Engine.roots.Select(g => g.transform).ToList() : parentTransform.children;
        public int GetSiblingIndex() => Siblings.IndexOf(this);
        public void SetSiblingIndex(int index)
        {
            // Unity reorders root objects too; here the call does nothing on a root.
            if (parentTransform is null) return;
            parentTransform.children.Remove(this);
            parentTransform.children.Insert(Math.Min(index, parentTransform.children.Count), this);
        }

        /// <summary>Moves along the object's own axes.</summary>
        public void Translate(Vector3 translation) => position += rotation * translation;
        public void Rotate(Vector3 eulers) => localRot = localRot * Quaternion.Euler(eulers);
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            var q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }

    public class Behaviour : Component
    {
        internal bool isEnabled = true;
        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                Engine.EnabledChanged(this);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, startQueued, onEnableCalled;
        internal List<Coroutine> routines;

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) routine.done = true;
        }
        public void StopAllCoroutines()
        {
            if (routines == null) return;
            foreach (var r in routines) r.done = true;
            routines.Clear();
        }
    }

    public class ScriptableObject : Object { }

    /// <summary>Clones a hierarchy: references into it point at the copy, arrays and lists are copied.</summary>
    static class Cloner
    {
        public static Object Clone(Object original)
        {
            var source = original is Component c ? c.gameObject : (GameObject)original;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var copy = Shell(source, map);
            foreach (var pair in map.ToList())
                if (pair.Key is Component from && !(from is Transform))
                {
                    CopyFields(from, pair.Value, map);
                    if (from is Behaviour b) ((Behaviour)pair.Value).isEnabled = b.isEnabled;
                }
            copy.name = source.name + "(Clone)";
            copy.transform.localPos = source.transform.position;
            copy.transform.localRot = source.transform.rotation;
            Engine.AddRoot(copy);
            foreach (var comp in map.Values.OfType<Component>()) Engine.Attached(comp);
            if (copy.activeSelf) Engine.Activate(copy);
            return (Object)map[original];
        }

        static GameObject Shell(GameObject source, Dictionary<object, object> map)
        {
            var go = new GameObject(source.name, false) { tag = source.tag, active = source.active };
            map[source] = go;
            var st = source.transform;
            var t = go.transform;
            t.localPos = st.localPos; t.localRot = st.localRot; t.scale = st.scale;
            ((RectTransform)t).sizeDelta = ((RectTransform)st).sizeDelta;
            map[st] = t;
            foreach (var comp in source.components.Skip(1))
            {
                var shell = (Component)RuntimeHelpers.GetUninitializedObject(comp.GetType());
                shell.gameObject = go;
                go.components.Add(shell);
                map[comp] = shell;
            }
            foreach (var child in st.children)
            {
                var ct = Shell(child.gameObject, map).transform;
                ct.parentTransform = t;
                t.children.Add(ct);
            }
            return go;
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            // Unity's Instantiate copies only serialized fields and leaves the rest at their
            // defaults; here every instance field, private ones included, is copied.
            for (var type = from.GetType(); type != typeof(MonoBehaviour) && type != typeof(Component) && type != typeof(object); type = type.BaseType)
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(to, Remap(f.GetValue(from), map));
        }

        static object Remap(object value, Dictionary<object, object> map)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case UnityEvent e: return e.Copy();
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(Remap(a.GetValue(i), map), i);
                    return arr;
                case IList l when value.GetType().IsGenericType:
                    var list = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in l) list.Add(Remap(item, map));
                    return list;
            }
            var type = value.GetType();
            if (type.IsClass && (type.Attributes & TypeAttributes.Serializable) != 0 && !(value is string) && !(value is Delegate))
            {
                var copy = RuntimeHelpers.GetUninitializedObject(type);
                CopyFields(value, copy, map);
                return copy;
            }
            // Dictionaries and classes not marked serializable stay shared by reference with the
            // original.
            return value;
        }
    }
}
