// Stand-in for the Unity engine (UnityEngine): Object, GameObject, Component, MonoBehaviour, coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
#pragma warning disable CS0660, CS0661 // == treats destroyed objects as null; Equals and GetHashCode stay by reference
    public class Object
    {
        string objectName = "";
        internal bool destroyed;

        public virtual string name { get => objectName; set => objectName = value; }

        static bool IsNull(Object o) => o is null || o.destroyed;

        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => !IsNull(o);

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            if (obj is not null)
                Host.pendingDestroy.Add(obj);
        }

        /// <summary>
        /// The root of the given object's tree is marked to be kept, whatever level the object is
        /// at. Unity acts only on a root object, or a component on one, and warns otherwise.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go is not null)
                go.Root.keep = true;
        }

        /// <summary>The first active scene object's component of type T (derived types and interfaces match).</summary>
        public static T FindObjectOfType<T>() =>
            Host.objects.Where(go => !go.destroyed && go.activeInHierarchy && go.InScene).SelectMany(go => go.components).OfType<T>().FirstOrDefault();

        public static T Instantiate<T>(T original) where T : Object => (T)Host.Copy(original, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Host.Copy(original, parent);
    }
#pragma warning restore CS0660, CS0661

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, keep, asset;

        /// <summary>
        /// Every new object gets a RectTransform here, where Unity gives a plain Transform. It is
        /// always the first component, which the transform property relies on.
        /// </summary>
        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            Attach(new RectTransform());
            Host.objects.Add(this);
        }

        public Transform transform => (Transform)components[0];

        public bool activeSelf => active;

        public bool activeInHierarchy => active && (transform.parentT is null || transform.parentT.gameObject.activeInHierarchy);

        internal GameObject Root
        {
            get
            {
                Transform t = transform;
                while (t.parentT is not null)
                    t = t.parentT;
                return t.gameObject;
            }
        }

        /// <summary>False for a prefab's tree (an asset): no life cycle there.</summary>
        internal bool InScene => !Root.asset;

        public void SetActive(bool value)
        {
            if (active == value)
                return;
            bool was = activeInHierarchy;
            active = value;
            Host.ActiveChanged(this, was);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (components.Find(c => required.type.IsInstanceOfType(c)) is null)
                    AddComponent(required.type);
            Component component = (Component)Activator.CreateInstance(type, true);
            Attach(component);
            if (component is MonoBehaviour mb && InScene && activeInHierarchy)
                Host.Wake(mb);
            return component;
        }

        internal void Attach(Component c)
        {
            c.go = this;
            components.Add(c);
            if (c is MonoBehaviour mb)
                Host.behaviours.Add(mb);
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

        /// <summary>Self first, then depth first; inactive objects left out unless includeInactive.</summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Tree(includeInactive).SelectMany(go => go.components).OfType<T>().ToArray();

        internal IEnumerable<GameObject> Tree(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
                return Enumerable.Empty<GameObject>();
            return new[] { this }.Concat(transform.children.SelectMany(child => child.gameObject.Tree(includeInactive)));
        }
    }

    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject => go;

        public Transform transform => go.transform;

        public override string name { get => go.name; set => go.name = value; }

        public T GetComponent<T>() => go.GetComponent<T>();

        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);

        /// <summary>Self first, then up the parents; only active objects, as in Unity.</summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = go.activeInHierarchy ? transform : null; t is not null; t = t.parentT)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null)
                    return found;
            }
            return default;
        }

        /// <summary>Instantiate: copies this component's own state from the original; map leads from
        /// originals inside the copied tree to their copies.</summary>
        internal virtual void CopyFrom(Component source, Dictionary<Object, Object> map) { }
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, enabledCalled, started;

        /// <summary>Runs the routine to its first yield at once.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine(this, routine);
            Host.Step(co);
            if (!co.done)
                Host.coroutines.Add(co);
            return co;
        }

        public void Invoke(string methodName, float time) => Host.invokes.Add((this, methodName, Host.time + time));

        public static void print(object message) => Debug.Log(message);

        /// <summary>Public instance fields of the script's own classes; objects inside the copied tree
        /// are re-pointed at their copies, other references shared.</summary>
        internal override void CopyFrom(Component source, Dictionary<Object, Object> map)
        {
            // Unity's Instantiate also copies private fields marked SerializeField, and it makes
            // fresh copies of serialized lists and plain classes. Here only public fields of the
            // script's own classes are copied, and such values stay shared with the original.
            for (Type t = GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.Instance))
                {
                    object value = f.GetValue(source);
                    if (value is Object o && map.TryGetValue(o, out Object copy))
                        value = copy;
                    if (!f.IsInitOnly)
                        f.SetValue(this, value);
                }
            }
        }
    }

    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal int resumeFrame;
        internal double resumeTime;
        internal Coroutine waitFor;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class AsyncOperation { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type type;

        public RequireComponent(Type requiredComponent) => type = requiredComponent;
    }
}
