// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform and RectTransform, with the lifecycle calls that Host drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string _name;

        public virtual string name { get { return _name; } set { _name = value; } }

        /// <summary>Unity's rule: a destroyed object compares equal to null.</summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !(o is null) && !o.destroyed; }
        public override bool Equals(object other) { return ReferenceEquals(this, other); }
        public override int GetHashCode() { return base.GetHashCode(); }

        /// <summary>Assets (materials) copy themselves; GameObjects and Components copy their hierarchy.</summary>
        internal virtual Object CloneAsset() { return (Object)MemberwiseClone(); }

        public static T Instantiate<T>(T original) where T : Object { return Instantiate(original, null); }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject go = original as GameObject ?? (original as Component)?.gameObject;
            if (go == null) return (T)original.CloneAsset();
            var map = new Dictionary<Object, Object>();
            GameObject copy = GameObject.Copy(go, map);
            copy.name = go.name + "(Clone)";
            foreach (var pair in map) GameObject.CopyFields(pair.Key, pair.Value, map);
            copy.asset = false;
            copy.transform.SetParent(parent);
            Host.Refresh(copy);
            return (T)map[original];
        }

        public static void Destroy(Object obj, float t = 0f) { Host.Destroy(obj, Time.time + t); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component).gameObject;
            // The root of the hierarchy is marked kept even when a child is passed; Unity applies
            // DontDestroyOnLoad only to root objects and warns for any other.
            go.transform.root.gameObject.kept = true;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool asset, kept;
        bool _activeSelf = true;

        public Transform transform { get; private set; }
        public GameObject gameObject { get { return this; } }

        /// <summary>A new GameObject is live in the scene; typeof(RectTransform) in the list replaces its Transform.</summary>
        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            // Only RectTransform is taken from the type list and every other type is ignored,
            // whereas Unity adds a component for each type given.
            transform = Array.IndexOf(types, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform();
            transform.gameObject = this;
            components.Add(transform);
            Host.roots.Add(this);
        }

        public bool activeSelf { get { return _activeSelf; } }
        public bool activeInHierarchy { get { return _activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
        internal bool live { get { return !destroyed && !transform.root.gameObject.asset; } }

        public void SetActive(bool value)
        {
            _activeSelf = value;
            Host.Refresh(this);
        }

        public T GetComponent<T>() where T : class
        {
            foreach (Component c in components)
                if (c is T t && !c.destroyed) return t;
            return null;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            Host.Refresh(this);
            return c;
        }

        internal static GameObject Copy(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, src.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            go.asset = true;
            go._activeSelf = src._activeSelf;
            map[src] = go;
            map[src.transform] = go.transform;
            foreach (Component c in src.components)
            {
                if (c is Transform) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType());
                copy.gameObject = go;
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in src.transform.children)
            {
                GameObject childCopy = Copy(child.gameObject, map);
                childCopy.transform.SetParent(go.transform);
                childCopy.asset = false;
            }
            return go;
        }

        /// <summary>Public fields are copied; references into the copied hierarchy point at the copies.</summary>
        internal static void CopyFields(Object src, Object dst, Dictionary<Object, Object> map)
        {
            if (src is GameObject) return;
            // Only public instance fields are copied, so private serialized fields keep the values
            // of the freshly created instance, unlike Unity, which copies those too.
            foreach (FieldInfo f in src.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                object value = f.GetValue(src);
                if (value is Object o && map.TryGetValue(o, out Object mapped)) value = mapped;
                if (value is Array a) value = a.Clone();
                f.SetValue(dst, value);
            }
            if (src is Behaviour b) ((Behaviour)dst).enabledFlag = b.enabledFlag;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }
    }

    public class Behaviour : Component
    {
        internal bool enabledFlag = true;
        internal bool awoken, enabledNow;

        public bool enabled
        {
            get { return enabledFlag; }
            set { enabledFlag = value; Host.Refresh(gameObject); }
        }
        public bool isActiveAndEnabled { get { return enabledNow; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
        internal int bornFrame;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public static void print(object message) { Debug.Log(message); }

        /// <summary>Runs the routine up to its first yield now; Host resumes it when its wait is over.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine { routine = routine };
            coroutines.Add(c);
            c.Step(this);
            return c;
        }

        internal void Call(string message)
        {
            for (Type t = GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m != null)
                {
                    try { m.Invoke(this, null); }
                    catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
                    return;
                }
            }
        }
    }

    public class Coroutine
    {
        internal IEnumerator routine;
        internal float resumeAt;
        internal int resumeFrame;

        internal void Step(MonoBehaviour owner)
        {
            if (!routine.MoveNext())
            {
                owner.coroutines.Remove(this);
                return;
            }
            resumeFrame = Host.frame + 1;
            // Any yielded value other than WaitForSeconds, including a Coroutine, resumes on the
            // next frame; Unity waits for a yielded coroutine to finish.
            resumeAt = routine.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class Transform : Component
    {
        Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition = Vector3.zero;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform root { get { return _parent == null ? this : _parent.root; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        public Vector3 position
        {
            // Only the direct parent's localScale scales the offset, while Unity's world position
            // applies the scale of every ancestor.
            get { return _parent == null ? localPosition : _parent.position + _parent.rotation * Scale(_parent.localScale, localPosition, false); }
            set { localPosition = _parent == null ? value : Scale(_parent.localScale, Quaternion.Inverse(_parent.rotation) * (value - _parent.position), true); }
        }

        public Quaternion rotation
        {
            get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
            set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }

        static Vector3 Scale(Vector3 s, Vector3 v, bool divide)
        {
            return divide ? new Vector3(v.x / s.x, v.y / s.y, v.z / s.z) : new Vector3(v.x * s.x, v.y * s.y, v.z * s.z);
        }

        /// <summary>Setting the parent keeps the world position and rotation.</summary>
        public Transform parent
        {
            get { return _parent; }
            set
            {
                Vector3 p = position;
                Quaternion r = rotation;
                SetParent(value);
                // localScale is left unchanged, whereas Unity's parent setter also adjusts
                // localScale to keep the world scale.
                position = p;
                rotation = r;
                Host.Refresh(gameObject);
            }
        }

        /// <summary>Moves this transform under another one, keeping its local values.</summary>
        internal void SetParent(Transform value)
        {
            if (_parent != null) _parent.children.Remove(this);
            else Host.roots.Remove(gameObject);
            _parent = value;
            if (value != null) value.children.Add(this);
            else Host.roots.Add(gameObject);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
    }
}
