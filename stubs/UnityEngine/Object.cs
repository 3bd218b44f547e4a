// Stand-in for the Unity engine API (UnityEngine): a plain object model that renders nothing.
// Objects, game objects, components, behaviours, transforms and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Models Unity's object graph in memory. Game objects own a component list whose first entry
    /// is always the transform, and transforms link parents and children. Activation, AddComponent,
    /// Instantiate and destroying a game object send Awake, OnEnable, OnDisable and OnDestroy to
    /// behaviours by reflection, in Unity's order. Live game objects and started coroutines are
    /// kept in EngineHost's lists. Nothing is drawn and there is no scene, so behaviour that
    /// depends on scene roots or rendering has no counterpart here.
    /// </summary>
    public class Object
    {
        internal bool destroyed;
        private string objectName;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Instantiate(original, null);
        }

        // Without a parent the clone sits at the root with the original's world pose; under a parent
        // it keeps the original's local pose.
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            var map = new Dictionary<Object, Object>();
            var src = original is Component c ? c.gameObject : (GameObject)(Object)original;
            GameObject.Clone(src, parent, map);
            return (T)map[original];
        }

        public static void Destroy(Object obj, float t = 0f)
        {
            EngineHost.ScheduleDestroy(obj, t);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (var go in EngineHost.objects.ToArray())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (var c in go.components)
                {
                    if (c is T t)
                    {
                        return t;
                    }
                }
            }
            return null;
        }

        internal Object CloneShallow()
        {
            return (Object)MemberwiseClone();
        }

        // Like Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed;
            bool bNull = (object)b == null || b.destroyed;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override string ToString()
        {
            return name + " (" + GetType().Name + ")";
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            components.Add(new Transform { go = this });
            EngineHost.objects.Add(this);
        }

        public Transform transform
        {
            get { return (Transform)components[0]; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        /// <summary>
        /// Any integer is accepted here, while Unity allows only layers 0 to 31 and reports an
        /// error for others.
        /// </summary>
        public int layer { get; set; }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get
            {
                var p = transform.parentT;
                return active && ((object)p == null || p.go.activeInHierarchy);
            }
        }

        public void SetActive(bool value)
        {
            if (active == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            active = value;
            if (was != activeInHierarchy)
            {
                Activation(value);
            }
        }

        // Awake on first activation, then OnEnable; OnDisable when the object leaves the active hierarchy.
        internal void Activation(bool nowActive)
        {
            foreach (var c in components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.destroyed)
                {
                    if (nowActive)
                    {
                        mb.Wake();
                    }
                    else if (mb.awoken && mb.enabledFlag)
                    {
                        mb.Send("OnDisable");
                    }
                }
            }
            foreach (var child in transform.children.ToArray())
            {
                if (child.go.active)
                {
                    child.go.Activation(nowActive);
                }
            }
        }

        public T AddComponent<T>() where T : Component
        {
            var t = typeof(T);
            if (typeof(Transform).IsAssignableFrom(t) || t.Namespace == "UnityEngine.UI")
            {
                if (!(transform is RectTransform) && (t == typeof(RectTransform) || t.Namespace == "UnityEngine.UI"))
                {
                    transform.ReplaceWith(new RectTransform());
                }
                if (typeof(Transform).IsAssignableFrom(t))
                {
                    return (T)(Component)transform;
                }
            }
            var c = (T)Activator.CreateInstance(t, true);
            c.go = this;
            components.Add(c);
            if (c is MonoBehaviour mb && activeInHierarchy)
            {
                mb.Wake();
            }
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (var c in components)
            {
                if (c is T t && !c.destroyed)
                {
                    return t;
                }
            }
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (var c in components)
            {
                if (c is T t && !c.destroyed)
                {
                    list.Add(t);
                }
            }
            return list.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            var all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, list, includeInactive);
            return list.ToArray();
        }

        private static void Collect<T>(GameObject go, List<T> list, bool includeInactive)
        {
            if (!includeInactive && !go.activeInHierarchy)
            {
                return;
            }
            list.AddRange(go.GetComponents<T>());
            foreach (var child in go.transform.children)
            {
                Collect(child.go, list, includeInactive);
            }
        }

        // Serialized fields that point into the cloned hierarchy are pointed at the copies.
        internal static GameObject Clone(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var root = CopyTree(src, parent, map);
            root.name = src.name + "(Clone)";
            if ((object)parent == null)
            {
                root.transform.lpos = src.transform.position;
                root.transform.lrot = src.transform.rotation;
            }
            foreach (var pair in map)
            {
                if (pair.Value is MonoBehaviour mb && mb.GetType().Assembly != typeof(Object).Assembly)
                {
                    CopyFields((Component)pair.Key, mb, map);
                }
            }
            if (root.activeInHierarchy)
            {
                root.Activation(true);
            }
            return root;
        }

        private static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name);
            go.active = src.active;
            go.layer = src.layer;
            map[src] = go;
            var t = (Transform)src.transform.CloneShallow();
            t.go = go;
            t.parentT = parent;
            t.children = new List<Transform>();
            go.components[0] = t;
            map[src.transform] = t;
            if ((object)parent != null)
            {
                parent.children.Add(t);
            }
            foreach (var sc in src.components)
            {
                if (sc is Transform || sc.destroyed)
                {
                    continue;
                }
                Component c;
                // Built-in components are memberwise copies, so reference data they hold is shared
                // with the original unless AfterClone replaces it, whereas Unity gives a clone its
                // own copy of serialized data.
                if (sc.GetType().Assembly == typeof(Object).Assembly)
                {
                    c = (Component)sc.CloneShallow();
                    c.AfterClone();
                }
                else
                {
                    c = (Component)Activator.CreateInstance(sc.GetType(), true);
                    if (c is Behaviour b)
                    {
                        b.enabledFlag = ((Behaviour)sc).enabledFlag;
                    }
                }
                c.go = go;
                go.components.Add(c);
                map[sc] = c;
            }
            foreach (var child in src.transform.children)
            {
                CopyTree(child.go, t, map);
            }
            return go;
        }

        private static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            for (var type = src.GetType(); type.Assembly != typeof(Object).Assembly; type = type.BaseType)
            {
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)) || !(f.IsPublic || f.IsDefined(typeof(SerializeField))) || !Serializable(f.FieldType))
                    {
                        continue;
                    }
                    f.SetValue(dst, Remap(f.GetValue(src), map));
                }
            }
        }

        private static bool Serializable(Type t)
        {
            if (t.IsArray)
            {
                return Serializable(t.GetElementType());
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return Serializable(t.GetGenericArguments()[0]);
            }
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
                || (t.IsValueType && t.Namespace == "UnityEngine") || (t.IsDefined(typeof(SerializableAttribute), false) && !t.IsGenericType && !typeof(Delegate).IsAssignableFrom(t));
        }

        private static object Remap(object v, Dictionary<Object, Object> map)
        {
            if (v is Object o)
            {
                return map.TryGetValue(o, out var n) ? n : o;
            }
            if (v is Array a)
            {
                var copy = (Array)a.Clone();
                for (int i = 0; i < copy.Length; i++)
                {
                    copy.SetValue(Remap(copy.GetValue(i), map), i);
                }
                return copy;
            }
            if (v is IList list && v.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(v.GetType());
                foreach (var item in list)
                {
                    copy.Add(Remap(item, map));
                }
                return copy;
            }
            // A [Serializable] class instance held in a field reaches the clone as the same
            // reference, while Unity gives the clone its own copy of such data.
            return v;
        }

        internal void DestroyNow()
        {
            if (destroyed)
            {
                return;
            }
            if (activeInHierarchy)
            {
                Activation(false);
            }
            transform.Detach();
            MarkDestroyed();
        }

        private void MarkDestroyed()
        {
            foreach (var child in transform.children.ToArray())
            {
                child.go.MarkDestroyed();
            }
            foreach (var c in components)
            {
                if (c is MonoBehaviour mb && mb.awoken)
                {
                    mb.Send("OnDestroy");
                }
                c.destroyed = true;
            }
            destroyed = true;
            EngineHost.objects.Remove(this);
        }
    }

    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject
        {
            get { return go; }
        }

        public Transform transform
        {
            get { return go.transform; }
        }

        public override string name
        {
            get { return go.name; }
            set { go.name = value; }
        }

        public T GetComponent<T>()
        {
            return go.GetComponent<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return go.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return go.GetComponentsInChildren<T>(includeInactive);
        }

        internal virtual void AfterClone()
        {
        }

        internal void DestroyNow()
        {
            // Destroying a Transform is silently ignored here, while Unity refuses it and logs an
            // error.
            if (destroyed || this is Transform)
            {
                return;
            }
            if (this is MonoBehaviour mb && mb.awoken)
            {
                if (mb.enabledFlag && go.activeInHierarchy)
                {
                    mb.Send("OnDisable");
                }
                mb.Send("OnDestroy");
            }
            go.components.Remove(this);
            destroyed = true;
        }
    }

    public class Behaviour : Component
    {
        internal bool enabledFlag = true;

        public bool enabled
        {
            get { return enabledFlag; }
            set
            {
                if (enabledFlag == value)
                {
                    return;
                }
                enabledFlag = value;
                if (this is MonoBehaviour mb && mb.awoken && go.activeInHierarchy)
                {
                    mb.Send(value ? "OnEnable" : "OnDisable");
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        internal bool awoken;
        internal bool started;

        /// <summary>
        /// A coroutine starts here even on an inactive game object, while Unity refuses to start
        /// one there and logs an error.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine(this, routine);
            EngineHost.coroutines.Add(c);
            c.Step();
            return c;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                routine.finished = true;
            }
        }

        internal override void AfterClone()
        {
            awoken = false;
            started = false;
        }

        internal void Wake()
        {
            if (!awoken)
            {
                awoken = true;
                Send("Awake");
            }
            if (enabledFlag && !destroyed)
            {
                Send("OnEnable");
            }
        }

        // Calls the engine message (Awake, Start, Update, ...) the script declares, private or not.
        internal void Send(string message)
        {
            var type = GetType();
            MethodInfo m;
            lock (messages)
            {
                if (!messages.TryGetValue((type, message), out m))
                {
                    for (var t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    {
                        m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                    }
                    messages[(type, message)] = m;
                }
            }
            m?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
        }
    }

    public sealed class Coroutine
    {
        private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal readonly MonoBehaviour owner;
        internal bool finished;
        internal int lastFrame;
        private double waitUntil = double.MinValue;
        private Coroutine waitFor;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
            lastFrame = EngineHost.frameCount;
        }

        internal void Step()
        {
            while (!finished && stack.Count > 0)
            {
                if (waitFor != null)
                {
                    if (!waitFor.finished)
                    {
                        return;
                    }
                    waitFor = null;
                }
                if (EngineHost.now + EngineHost.Epsilon < waitUntil)
                {
                    return;
                }
                var top = stack.Peek();
                if (!top.MoveNext())
                {
                    stack.Pop();
                    continue;
                }
                switch (top.Current)
                {
                    case WaitForSeconds w:
                        waitUntil = EngineHost.now + w.seconds;
                        return;
                    case IEnumerator nested:
                        stack.Push(nested);
                        break;
                    case Coroutine other:
                        waitFor = other;
                        break;
                    default:
                        return;
                }
            }
            finished = true;
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentT;
        internal List<Transform> children = new List<Transform>();
        internal Vector3 lpos;
        internal Quaternion lrot = Quaternion.identity;
        internal Vector3 lscale = Vector3.one;

        public Vector3 localPosition
        {
            get { return lpos; }
            set { lpos = value; }
        }

        public Quaternion localRotation
        {
            get { return lrot; }
            set { lrot = value; }
        }

        public Vector3 localScale
        {
            get { return lscale; }
            set { lscale = value; }
        }

        public Vector3 localEulerAngles
        {
            get { return lrot.eulerAngles; }
            set { lrot = Quaternion.Euler(value); }
        }

        public Vector3 position
        {
            get { return (object)parentT == null ? lpos : parentT.position + parentT.rotation * Vector3.Scale(parentT.lossyScale, lpos); }
            set { lpos = (object)parentT == null ? value : Divide(Quaternion.Inverse(parentT.rotation) * (value - parentT.position), parentT.lossyScale); }
        }

        public Quaternion rotation
        {
            get { return (object)parentT == null ? lrot : parentT.rotation * lrot; }
            set { lrot = (object)parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
        }

        /// <summary>
        /// Multiplies local scales component by component and ignores parent rotation, so under
        /// rotated, non-uniformly scaled parents this value, and position, differ from Unity's.
        /// </summary>
        internal Vector3 lossyScale
        {
            get { return (object)parentT == null ? lscale : Vector3.Scale(parentT.lossyScale, lscale); }
        }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
            set { rotation = Quaternion.FromToRotation(Vector3.up, value); }
        }

        public Transform parent
        {
            get { return parentT; }
            set { SetParent(value); }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public void SetParent(Transform parent, bool worldPositionStays = true)
        {
            var pos = position;
            var rot = rotation;
            var scale = lossyScale;
            bool was = go.activeInHierarchy;
            Detach();
            parentT = parent;
            if ((object)parent != null)
            {
                parent.children.Add(this);
            }
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                lscale = (object)parent == null ? scale : Divide(scale, parent.lossyScale);
            }
            if (was != go.activeInHierarchy)
            {
                go.Activation(!was);
            }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public int GetSiblingIndex()
        {
            // A root transform reports index 0 here, while Unity gives its index among the scene's
            // root objects.
            return (object)parentT == null ? 0 : parentT.children.IndexOf(this);
        }

        public void SetSiblingIndex(int index)
        {
            // Does nothing on a root transform here, unlike Unity, which reorders the scene's root
            // objects.
            if ((object)parentT == null)
            {
                return;
            }
            parentT.children.Remove(this);
            parentT.children.Insert(Math.Clamp(index, 0, parentT.children.Count), this);
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToArray().GetEnumerator();
        }

        internal void Detach()
        {
            if ((object)parentT != null)
            {
                parentT.children.Remove(this);
                parentT = null;
            }
        }

        internal void ReplaceWith(Transform t)
        {
            t.go = go;
            t.parentT = parentT;
            t.children = children;
            t.lpos = lpos;
            t.lrot = lrot;
            t.lscale = lscale;
            if ((object)parentT != null)
            {
                parentT.children[parentT.children.IndexOf(this)] = t;
            }
            foreach (var child in children)
            {
                child.parentT = t;
            }
            go.components[0] = t;
            destroyed = true;
        }

        // A zero scale component leaves the value as it is instead of dividing by zero.
        private static Vector3 Divide(Vector3 v, Vector3 s)
        {
            return new Vector3(s.x == 0f ? v.x : v.x / s.x, s.y == 0f ? v.y : v.y / s.y, s.z == 0f ? v.z : v.z / s.z);
        }
    }

    public class RectTransform : Transform
    {
        /// <summary>
        /// These are plain stored values with no link to localPosition, unlike Unity, where
        /// anchoredPosition moves the transform.
        /// </summary>
        public Vector2 anchoredPosition { get; set; }
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ContextMenu : Attribute
    {
        public ContextMenu(string itemName)
        {
        }
    }
}
