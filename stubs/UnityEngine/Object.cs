// A stand-in for the Unity engine: objects, components and behaviours, with Unity's null for destroyed
// objects, Instantiate that clones a hierarchy, and Destroy at the end of the frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string objectName;
        internal bool destroyed;

        public virtual string name { get => objectName; set => objectName = value; }

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object o) => o is Object other ? this == other : o == null && IsNull(this);
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>Marks the object for destruction at the end of the frame.</summary>
        public static void Destroy(Object o)
        {
            if (!IsNull(o)) EngineLoop.destroyQueue.Add(o);
        }

        /// <summary>Clones the object's whole GameObject hierarchy under parent; references that lead
        /// inside the original are pointed at the matching clones.</summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original is Component c ? c.gameObject : (GameObject)(Object)original;
            var map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(source, map);
            copy.name = source.name + "(Clone)";
            copy.transform.SetParent(parent);
            foreach (var pair in map)
                if (pair.Key is Component from) CopyFields(from, (Component)pair.Value, map);
            copy.Activated();
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, source.transform is RectTransform);
            copy.activeSelf = source.activeSelf;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components)
                if (!(c is Transform)) map[c] = copy.AddFresh(c.GetType());
            foreach (Transform child in source.transform.children)
                CloneTree(child.gameObject, map).transform.SetParent(copy.transform);
            return copy;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool engine = t.Namespace != null && t.Namespace.StartsWith("UnityEngine");
                    // Only public fields of the game's own classes are copied, along with every
                    // field of engine classes. Unity's Instantiate also copies private fields
                    // marked SerializeField, but here such fields stay at their initial values.
                    if ((f.IsPublic || engine) && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsDefined(typeof(EngineStateAttribute)))
                        f.SetValue(to, Remap(f.GetValue(from), map));
                }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out Object m) ? m : o;
            if (value is Array a)
            {
                var copy = (Array)a.Clone();
                if (a.Rank == 1) for (int i = 0; i < a.Length; i++) copy.SetValue(Remap(a.GetValue(i), map), i);
                return copy;
            }
            if (value is Events.UnityEvent e)
            {
                // A button's listeners are called on the clone's own components, as a prefab's are.
                var copy = (Events.UnityEvent)System.Activator.CreateInstance(e.GetType());
                foreach (Events.UnityAction call in e.listeners)
                    copy.AddListener((Events.UnityAction)Delegate.CreateDelegate(typeof(Events.UnityAction), Remap(call.Target, map), call.Method));
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)System.Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(Remap(item, map));
                return copy;
            }
            // Any other reference, such as a dictionary or a plain class instance held in a public
            // field, is shared by the original and the clone here. Unity's Instantiate never
            // shares such an object between the two.
            return value;
        }
    }

    /// <summary>Marks engine-internal state that a clone does not copy.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    internal class EngineStateAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class GameObject : Object
    {
        [EngineState] internal readonly List<Component> components = new List<Component>();
        public Transform transform { get; private set; }
        public bool activeSelf { get; internal set; } = true;

        public GameObject(string name) : this(name, false) { }

        /// <summary>A GameObject with a RectTransform where ui is set.</summary>
        public GameObject(string name, bool ui)
        {
            this.name = name;
            transform = ui ? new RectTransform() : new Transform();
            Attach(transform);
            EngineLoop.objects.Add(this);
        }

        public GameObject gameObject => this;

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            activeSelf = value;
            // Only Awake is run on activation here. Unity also calls OnEnable when an object
            // becomes active and OnDisable when it goes inactive, and neither happens in this
            // method.
            if (activeInHierarchy) Activated();
        }

        /// <summary>Awakes the behaviours of this active subtree that have not yet awoken.</summary>
        internal void Activated()
        {
            if (EngineLoop.building || !activeInHierarchy) return;
            var pending = new List<MonoBehaviour>();
            foreach (MonoBehaviour b in GetComponentsInChildren<MonoBehaviour>())
                if (!b.awoken) pending.Add(b);
            foreach (MonoBehaviour b in pending) b.Wake();
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            Component c = AddFresh(type);
            if (c is MonoBehaviour b && !EngineLoop.building && activeInHierarchy) b.Wake();
            return c;
        }

        internal Component AddFresh(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type) || typeof(EventSystems.UIBehaviour).IsAssignableFrom(type))
            {
                if (!(transform is RectTransform)) ReplaceTransform(new RectTransform());
                if (typeof(Transform).IsAssignableFrom(type)) return transform;
            }
            var c = (Component)System.Activator.CreateInstance(type);
            Attach(c);
            if (c is MonoBehaviour b) EngineLoop.behaviours.Add(b);
            return c;
        }

        void Attach(Component c)
        {
            c.owner = this;
            components.Add(c);
        }

        void ReplaceTransform(Transform t)
        {
            Transform old = transform;
            t.localPosition = old.localPosition;
            t.localScale = old.localScale;
            t.localEulerAngles = old.localEulerAngles;
            foreach (Transform child in old.children.ToArray()) child.SetParent(t);
            t.SetParent(old.parent);
            old.SetParent(null);
            components[components.IndexOf(old)] = t;
            t.owner = this;
            transform = t;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T t && !c.destroyed) return t;
            return default;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in components)
                if (c is T t && !c.destroyed) list.Add(t);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy) return default;
            T own = GetComponent<T>();
            if (own != null) return own;
            foreach (Transform child in transform.children)
            {
                T found = child.gameObject.GetComponentInChildren<T>();
                if (found != null) return found;
            }
            return default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(list, includeInactive);
            return list.ToArray();
        }

        void Collect<T>(List<T> list, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return;
            foreach (Component c in components)
                if (c is T t && !c.destroyed) list.Add(t);
            foreach (Transform child in transform.children) child.gameObject.Collect(list, includeInactive);
        }

        /// <summary>The first active object of that name.</summary>
        public static GameObject Find(string name)
        {
            // Only an exact name matches here, whereas Unity's GameObject.Find treats a name
            // containing '/' as a path through the hierarchy.
            foreach (GameObject o in EngineLoop.objects)
                if (!o.destroyed && o.name == name && o.activeInHierarchy) return o;
            return null;
        }
    }

    public class Component : Object
    {
        [EngineState] internal GameObject owner;
        public GameObject gameObject => owner;
        public Transform transform => owner.transform;
        public override string name { get => owner.name; set => owner.name = value; }
        public T GetComponent<T>() => owner.GetComponent<T>();
        public T GetComponentInChildren<T>() => owner.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => owner.GetComponentsInChildren<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        [EngineState] internal bool awoken, started;

        internal void Wake()
        {
            awoken = true;
            EngineLoop.Call(this, "Awake");
        }

        internal bool Running => !destroyed && awoken && enabled && gameObject.activeInHierarchy;

        /// <summary>Calls the named method after time seconds, then every repeatRate seconds.</summary>
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            EngineLoop.invokes.Add(new EngineLoop.Invoke { target = this, method = methodName, next = Time.time + time, rate = repeatRate });
        }
    }
}
