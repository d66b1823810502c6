// Stand-in for the Unity engine: the object model (Object, GameObject, Component, Behaviour,
// MonoBehaviour), Instantiate as a deep copy, and deferred Destroy. Only what the game's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objectName = "";

        public virtual string name { get => objectName; set => objectName = value; }

        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public static bool operator ==(Object a, Object b)
        {
            if (!a || !b) return !a && !b;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && !this;
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name;

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
            => Instantiate(original, position, rotation, null);

        /// <summary>Copies the object with its children and components; references inside the copied tree point at the copies.</summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(source, map);
            foreach (var pair in map)
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
            copy.name = source.name + "(Clone)";
            copy.transform.SetParent(parent, true);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            copy.isAsset = false;
            Engine.Activated(copy);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            // Asleep (as an asset) until its fields are filled and it has its place.
            var copy = new GameObject(source.name, source.transform.GetType()) { tag = source.tag, isAsset = true };
            copy.activeSelf = source.activeSelf;
            map[source] = copy;
            Transform from = source.transform, to = copy.transform;
            map[from] = to;
            to.localPosition = from.localPosition;
            to.localRotation = from.localRotation;
            to.localScale = from.localScale;
            if (from is RectTransform rf) ((RectTransform)to).CopyFrom(rf);
            foreach (var component in source.components)
                if (!(component is Transform)) map[component] = copy.AddComponentQuiet(component.GetType());
            foreach (var child in from.children)
            {
                GameObject childCopy = CloneTree(child.gameObject, map);
                childCopy.transform.SetParent(to, false);
                childCopy.isAsset = false;
            }
            return copy;
        }

        /// <summary>Engine types copy all their state; scripts copy their public fields, as a saved scene holds them.</summary>
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            if (from is Behaviour b) ((Behaviour)to).enabled = b.enabled;
            bool engineType = from.GetType().Assembly == typeof(Object).Assembly;
            for (Type t = from.GetType(); t != typeof(Behaviour) && t != typeof(Component) && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Script fields that are not public keep the values their constructor gave
                    // them. Unity also copies private fields marked SerializeField, and it skips
                    // public fields marked NonSerialized, which this loop copies.
                    if (!engineType && !field.IsPublic) continue;
                    field.SetValue(to, CopyValue(field.GetValue(from), map));
                }
            }
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o: return map.TryGetValue(o, out var mapped) ? mapped : o;
                // The copy gets an empty event with no listeners at all. Unity keeps the
                // persistent listeners set in the editor and drops only those added by
                // AddListener.
                case Events.UnityEvent e: return Activator.CreateInstance(e.GetType());
                case Array a:
                    var array = (Array)a.Clone();
                    for (int i = 0; i < array.Length; i++) array.SetValue(CopyValue(array.GetValue(i), map), i);
                    return array;
                case IList list when value.GetType().IsGenericType:
                    var newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list) newList.Add(CopyValue(item, map));
                    return newList;
                // A field holding an instance of a plain class is shared by the original and the
                // copy. Unity gives the copy its own instance of a serializable class.
                default: return value;
            }
        }

        public static void Destroy(Object obj, float t = 0f)
        {
            if (obj) Engine.pendingDestroys.Add((obj, Time.time + t));
        }

        public static void DestroyImmediate(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go) go.DestroyTree();
            else if (obj is Component c) c.gameObject.RemoveComponent(c);
            else obj.destroyed = true;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isAsset;
        public Transform transform { get; private set; }
        public string tag = "Untagged";
        public bool activeSelf { get; internal set; } = true;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] componentTypes)
        {
            this.name = name;
            Type transformType = Array.Exists(componentTypes, t => t == typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform);
            transform = (Transform)AddComponentQuiet(transformType);
            foreach (var type in componentTypes)
                if (type != transformType) AddComponentQuiet(type);
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy
        {
            get
            {
                if (!activeSelf || destroyed) return false;
                var parent = transform.parent;
                return parent == null ? !isAsset : parent.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            bool wasActive = activeInHierarchy;
            activeSelf = value;
            if (value) Engine.Activated(this);
            else if (wasActive) Engine.Deactivated(this);
        }

        internal Component AddComponentQuiet(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T AddComponent<T>() where T : Component
        {
            var component = (T)AddComponentQuiet(typeof(T));
            Engine.Activated(this);
            return component;
        }

        public T GetComponent<T>() => (T)(object)components.Find(c => c is T);
        public T GetComponentInChildren<T>() => transform.GetComponentInChildren<T>();
        public T GetComponentInParent<T>() => transform.GetComponentInParent<T>();

        internal void RemoveComponent(Component c)
        {
            c.destroyed = true;
            components.Remove(c);
            Engine.StopCoroutinesOf(c);
        }

        internal void DestroyTree()
        {
            if (destroyed) return;
            destroyed = true; // first, so that no part wakes as the tree comes apart
            foreach (var child in transform.children.ToArray()) child.gameObject.DestroyTree();
            transform.SetParent(null, false);
            foreach (var c in components.ToArray()) RemoveComponent(c);
            Engine.objects.Remove(this);
        }

        /// <summary>
        /// A tag that no object carries gives null in this stub, as in Unity, but a tag that was
        /// never defined also gives null here, where Unity throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
            => Engine.objects.Find(o => o.tag == tag && o.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T GetComponentInChildren<T>()
        {
            if (!gameObject.activeInHierarchy) return default;
            T found = GetComponent<T>();
            if (found != null) return found;
            foreach (var child in transform.children)
            {
                found = child.GetComponentInChildren<T>();
                if (found != null) return found;
            }
            return default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var found = new List<T>();
            CollectInChildren(transform, includeInactive, found);
            return found.ToArray();
        }

        static void CollectInChildren<T>(Transform t, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !t.gameObject.activeInHierarchy) return;
            foreach (var c in t.gameObject.components) if (c is T match) found.Add(match);
            foreach (var child in t.children) CollectInChildren(child, includeInactive, found);
        }

        public T GetComponentInParent<T>()
        {
            // Searches inactive parents too, whereas Unity's GetComponentInParent without
            // includeInactive skips components on inactive objects.
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.GetComponent<T>();
                if (found != null) return found;
            }
            return default;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal float resumeAt;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public static void print(object message) => Console.Error.WriteLine(message);

        /// <summary>Runs the routine at once up to its first yield; the frame loop resumes it.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                print("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var coroutine = new Coroutine { owner = this, routine = routine };
            Engine.coroutines.Add(coroutine);
            Engine.Step(coroutine);
            return coroutine;
        }

        public void StopCoroutine(IEnumerator routine) => Engine.coroutines.RemoveAll(c => c.routine == routine);
        public void StopCoroutine(Coroutine coroutine) => Engine.coroutines.Remove(coroutine);

        /// <summary>Calls the named method without parameters after the delay.</summary>
        public void Invoke(string methodName, float time)
            => Engine.invokes.Add((this, methodName, Time.time + time));
    }
}
