// Stand-in for Unity's scene graph (UnityEngine): Object, GameObject, Component, Transform,
// Behaviour, MonoBehaviour. No engine behind it: objects, parents and poses are kept here, and the
// messages are called by the frame loop in Host.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Keeps the scene graph in memory. Each constructed GameObject is added to the static
    /// GameObject.all list and holds its Transform as component 0. Behaviour lifecycle messages
    /// (Awake, OnEnable, OnDisable, OnDestroy) go to Host as objects are activated, deactivated or
    /// destroyed. A destroyed object only gets a flag, which the == operator reads so that it
    /// compares equal to null. Activation runs top-down through Transform.Descendants, and while
    /// Host.building is set, Behaviour.Activate queues behaviours in Host.pendingAwake instead of
    /// awakening them.
    /// </summary>
    public class Object
    {
        string m_Name;
        internal bool destroyed;
        public virtual string name { get { return m_Name; } set { m_Name = value; } }

        public static bool operator ==(Object a, Object b)
        {
            bool an = ReferenceEquals(a, null) || a.destroyed, bn = ReferenceEquals(b, null) || b.destroyed;
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return o != null; }

        /// <summary>
        /// Acts at once, where Unity waits until the end of the current frame: for a GameObject,
        /// its children, OnDisable and OnDestroy all run inside this call, and a removed component
        /// is gone from GetComponent right away.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj == null) return;
            GameObject go = obj as GameObject;
            if (go != null) { go.DestroyNow(); return; }
            Component c = obj as Component;
            // A Transform is passed over silently here, where Unity refuses to destroy a Transform
            // and logs an error.
            if (c != null && !(c is Transform)) c.gameObject.RemoveComponent(c);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? ((Component)target).gameObject;
            // Marks the root of whatever object is given, where Unity only accepts root objects
            // and warns for others.
            go.transform.root.gameObject.keep = true;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            // Places the clone at the world origin with no rotation, where Unity's one-argument
            // Instantiate keeps the original's position and rotation.
            return (T)Instantiate((Object)original, Vector3.zero, Quaternion.identity);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject go = original as GameObject ?? ((Component)original).gameObject;
            GameObject clone = go.Clone(null);
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            clone.Activated();
            if (original is GameObject) return clone;
            return clone.GetComponent(original.GetType());
        }

        public override bool Equals(object o) { return ReferenceEquals(this, o); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }
    }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool keep;
        bool m_Active = true;
        public int layer;
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            all.Add(this);
            var t = new Transform();
            t.Attach(this);
            components.Add(t);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return m_Active; } }
        public bool activeInHierarchy
        {
            get { return m_Active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (value == m_Active) return;
            if (value)
            {
                m_Active = true;
                Activated();
                return;
            }
            var before = transform.Descendants().Select(t => t.gameObject).Where(g => g.activeInHierarchy).ToList();
            m_Active = false;
            foreach (var g in before) g.Deactivated();
        }

        internal void Activated()
        {
            if (!activeInHierarchy) return;
            foreach (Transform t in transform.Descendants())
                if (t.gameObject.activeInHierarchy)
                    foreach (var b in t.gameObject.components.OfType<Behaviour>().ToList())
                        b.Activate();
        }

        internal void Deactivated()
        {
            foreach (var b in components.OfType<Behaviour>().ToList()) b.Deactivate();
        }

        public T AddComponent<T>() where T : Component
        {
            T c = (T)Activator.CreateInstance(typeof(T), true);
            c.Attach(this);
            if (c is RectTransform) { transform.MoveTo((Transform)(Component)c); components[0] = c; return c; }
            components.Add(c);
            Behaviour b = c as Behaviour;
            if (b != null && activeInHierarchy) b.Activate();
            return c;
        }

        internal void RemoveComponent(Component c)
        {
            Behaviour b = c as Behaviour;
            if (b != null) { b.Deactivate(); if (b.awoken) Host.Send(b, "OnDestroy"); }
            c.destroyed = true;
            components.Remove(c);
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
        public Component GetComponent(Type t) { return components.FirstOrDefault(t.IsInstanceOfType); }
        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return transform.Descendants().Where(t => includeInactive || t.gameObject.activeInHierarchy)
                .SelectMany(t => t.gameObject.components.OfType<T>()).ToArray();
        }

        /// <summary>The first active object of that name, as in Unity.</summary>
        public static GameObject Find(string name)
        {
            return all.FirstOrDefault(g => !g.destroyed && g.name == name && g.activeInHierarchy);
        }

        internal void DestroyNow()
        {
            if (destroyed) return;
            foreach (Transform child in transform.Cast<Transform>().ToList()) child.gameObject.DestroyNow();
            if (activeInHierarchy) Deactivated();
            foreach (var b in components.OfType<Behaviour>().ToList())
                if (b.awoken) Host.Send(b, "OnDestroy");
            foreach (var c in components) c.destroyed = true;
            destroyed = true;
            transform.SetParent(null, false);
            all.Remove(this);
        }

        internal GameObject Clone(Transform parent)
        {
            var clone = new GameObject(parent == null ? name + "(Clone)" : name) { layer = layer, tag = tag, m_Active = m_Active };
            clone.transform.SetParent(parent, false);
            clone.transform.localPosition = transform.localPosition;
            clone.transform.localRotation = transform.localRotation;
            clone.transform.localScale = transform.localScale;
            foreach (var c in components.Skip(1))
            {
                var copy = c.CloneFor(clone);
                clone.components.Add(copy);
            }
            foreach (Transform child in transform) child.gameObject.Clone(clone.transform);
            return clone;
        }
    }

    public class Component : Object
    {
        GameObject m_GameObject;
        internal void Attach(GameObject go) { m_GameObject = go; }
        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject.transform; } }
        public override string name { get { return m_GameObject.name; } set { m_GameObject.name = value; } }
        public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }
        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }

        internal virtual Component CloneFor(GameObject go)
        {
            var copy = (Component)MemberwiseClone();
            copy.m_GameObject = go;
            copy.destroyed = false;
            return copy;
        }
    }

    public class Behaviour : Component
    {
        bool m_Enabled = true;
        internal bool awoken, started, isEnabled;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (!gameObject.activeInHierarchy || !awoken) return;
                if (value) { isEnabled = true; Host.Send(this, "OnEnable"); }
                else Deactivate();
            }
        }

        internal void Activate()
        {
            if (Host.building) { Host.pendingAwake.Add(this); return; }
            if (!awoken)
            {
                awoken = true;
                Host.Send(this, "Awake");
            }
            if (m_Enabled && !isEnabled && gameObject.activeInHierarchy && !destroyed)
            {
                isEnabled = true;
                Host.Send(this, "OnEnable");
            }
        }

        internal void Deactivate()
        {
            if (!isEnabled) return;
            isEnabled = false;
            Host.StopCoroutines(this);
            Host.Send(this, "OnDisable");
        }

        internal override Component CloneFor(GameObject go)
        {
            var copy = (Behaviour)base.CloneFor(go);
            copy.awoken = copy.started = copy.isEnabled = false;
            return copy;
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartCoroutine(this, routine); }
        public void StopCoroutine(Coroutine routine) { Host.StopCoroutine(routine); }
    }

    public class Transform : Component, IEnumerable
    {
        Transform m_Parent;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition = Vector3.zero;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get { return m_Parent; } set { SetParent(value, true); } }
        public Transform root { get { return m_Parent == null ? this : m_Parent.root; } }
        public int childCount { get { return children.Count; } }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            if (m_Parent != null) m_Parent.children.Remove(this);
            m_Parent = p;
            if (p != null) p.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(scale.x / ps.x, scale.y / ps.y, scale.z / ps.z);
            }
        }

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                var local = Matrix4x4.TRS(localPosition, localRotation, localScale);
                return m_Parent == null ? local : m_Parent.localToWorldMatrix * local;
            }
        }
        public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }

        public Vector3 position
        {
            get { return m_Parent == null ? localPosition : m_Parent.localToWorldMatrix.MultiplyPoint3x4(localPosition); }
            set { localPosition = m_Parent == null ? value : m_Parent.worldToLocalMatrix.MultiplyPoint3x4(value); }
        }
        public Quaternion rotation
        {
            get { return m_Parent == null ? localRotation : m_Parent.rotation * localRotation; }
            set { localRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
        }
        public Vector3 lossyScale
        {
            get
            {
                if (m_Parent == null) return localScale;
                Vector3 p = m_Parent.lossyScale;
                return new Vector3(p.x * localScale.x, p.y * localScale.y, p.z * localScale.z);
            }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }

        public void Rotate(Vector3 axis, float angle, Space relativeTo)
        {
            if (relativeTo == Space.Self) localRotation = localRotation * Quaternion.AngleAxis(angle, axis);
            else rotation = Quaternion.AngleAxis(angle, axis) * rotation;
        }

        /// <summary>A child by name or by path "a/b", inactive ones included.</summary>
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }
        public Transform FindChild(string path) { return Find(path); }

        internal void MoveTo(Transform t)
        {
            t.m_Parent = m_Parent;
            if (m_Parent != null) m_Parent.children[m_Parent.children.IndexOf(this)] = t;
            foreach (var c in children) { c.m_Parent = t; t.children.Add(c); }
            t.localPosition = localPosition; t.localRotation = localRotation; t.localScale = localScale;
            destroyed = true;
        }

        internal IEnumerable<Transform> Descendants()
        {
            yield return this;
            foreach (var c in children.ToList())
                foreach (var d in c.Descendants()) yield return d;
        }

        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
        public Vector2 anchorMax = Vector2.one;
        public Vector2 sizeDelta;
        public Rect rect { get { return new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y); } }
    }
}
