// Stand-in for the Unity engine (UnityEngine.dll), written for this project: objects, components
// and their messages, only as far as the game's scripts and host/ use them. See Engine.cs for the
// frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        static bool IsNull(Object o) { return o is null || o.destroyed; }

        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            // Unity's Equals, like its ==, treats a destroyed object as equal to null; in this
            // stub Equals is plain reference equality, so a destroyed object never equals null
            // through it.
            return IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public override bool Equals(object other) { return ReferenceEquals(this, other); }

        public override int GetHashCode() { return base.GetHashCode(); }

        public static T Instantiate<T>(T original) where T : Object { return Instantiate(original, null); }

        /// <summary>
        /// Copies the object's hierarchy with its components; references that point into the copied
        /// hierarchy, listeners included, are pointed at the copies.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<object, object>();
            GameObject copy = Clone(source, map);
            foreach (Component c in map.Values.OfType<Component>())
                Remap(c, map);
            copy.name = source.name + "(Clone)";
            copy.activeSelf = false;
            copy.transform.parent = parent;
            copy.SetActive(source.activeSelf);
            return (T)map[original];
        }

        static GameObject Clone(GameObject source, Dictionary<object, object> map)
        {
            var copy = new GameObject(source.name) { activeSelf = false };
            map[source] = copy;
            foreach (Component c in source.components)
            {
                if (c is Transform t)
                {
                    if (t is RectTransform r)
                        copy.AddComponent<RectTransform>().Set(r);
                    copy.transform.localPosition = t.localPosition;
                    copy.transform.localScale = t.localScale;
                    copy.transform.localEulerAngles = t.localEulerAngles;
                    map[t] = copy.transform;
                    continue;
                }
                var clone = (Component)c.MemberwiseClone();
                clone.go = copy;
                if (clone is MonoBehaviour m)
                    m.awoken = m.started = false;
                copy.components.Add(clone);
                Engine.behaviours.Add(clone);
                map[c] = clone;
            }
            foreach (Transform child in source.transform.children)
                Clone(child.gameObject, map).transform.parent = copy.transform;
            copy.activeSelf = source.activeSelf;
            return copy;
        }

        static void Remap(Component c, Dictionary<object, object> map)
        {
            for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = f.GetValue(c);
                    if (value is Object && map.TryGetValue(value, out object mapped))
                        f.SetValue(c, mapped);
                    else if (value is Object[] array && array.Any(map.ContainsKey))
                    {
                        var copy = (Array)array.Clone();
                        for (int i = 0; i < array.Length; i++)
                            if (array[i] != null && map.TryGetValue(array[i], out mapped))
                                copy.SetValue(mapped, i);
                        f.SetValue(c, copy);
                    }
                    else if (value is UnityEventBase e)
                        f.SetValue(c, e.Remapped(map));
                }
            }
        }

        /// <summary>
        /// The object goes at the end of the frame, with OnDisable and OnDestroy.
        /// </summary>
        public static void Destroy(Object obj)
        {
            Engine.destroyQueue.Add(obj);
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (GameObject go in Engine.objects.ToArray())
                if (go.activeInHierarchy)
                    foreach (Component c in go.components)
                        if (type.IsInstanceOfType(c))
                            return c;
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components).OfType<T>().ToArray();
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? ((Component)target).gameObject;
            go.keep = true;
        }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool keep;

        public Transform transform { get; private set; }
        public bool activeSelf { get; internal set; } = true;
        public bool activeInHierarchy
        {
            get { return activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { go = this };
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public void SetActive(bool value)
        {
            if (value == activeSelf)
                return;
            if (!value)
                Engine.Deactivating(this);
            activeSelf = value;
            if (value)
                Engine.Activated(this);
        }

        /// <summary>
        /// A component added to an active object wakes at once; on an inactive one it wakes when the
        /// object is first activated. A RectTransform replaces the Transform.
        /// </summary>
        public T AddComponent<T>() where T : Component
        {
            var c = (T)Activator.CreateInstance(typeof(T));
            c.go = this;
            if (c is Transform t)
            {
                t.parentTransform = transform.parentTransform;
                t.children = transform.children;
                foreach (Transform child in t.children)
                    child.parentTransform = t;
                if (t.parentTransform != null)
                    t.parentTransform.children[t.parentTransform.children.IndexOf(transform)] = t;
                components[0] = transform = t;
                return c;
            }
            components.Add(c);
            Engine.behaviours.Add(c);
            if (activeInHierarchy)
                Engine.Wake(c);
            return c;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            if (includeInactive || activeInHierarchy)
            {
                found.AddRange(components.OfType<T>());
                foreach (Transform child in transform.children)
                    found.AddRange(child.gameObject.GetComponentsInChildren<T>(includeInactive));
            }
            return found.ToArray();
        }
    }

    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.transform; } }
        public override string name { get { return go.name; } set { go.name = value; } }

        public T GetComponent<T>() { return go.GetComponent<T>(); }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// Setting enabled only stores the flag in this stub; in Unity it also raises OnEnable or
        /// OnDisable on an active object.
        /// </summary>
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.Log("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            if (co.Step())
                Engine.coroutines.Add(co);
            return co;
        }

        public void StopAllCoroutines()
        {
            Engine.coroutines.RemoveAll(co => co.owner == this);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }

    public class Transform : Component
    {
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Vector3 localEulerAngles { get; set; }

        /// <summary>
        /// Setting the parent keeps the local values; objects that become active or inactive by it
        /// get their messages.
        /// </summary>
        public Transform parent
        {
            get { return parentTransform; }
            // Unity's parent setter keeps the world position and changes the local values; this
            // one keeps the local values, so the child's world position moves with its new parent.
            set
            {
                bool wasActive = go.activeInHierarchy;
                if (value != null && !value.go.activeInHierarchy)
                    Engine.Deactivating(go);
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                if (!wasActive)
                    Engine.Activated(go);
            }
        }

        public Vector3 position
        {
            // Only parent positions are added up, unlike Unity, which also applies parent rotation
            // and scale: under a parent at (2, 0, 0) that is scaled or rotated, a local (1, 0, 0)
            // still gives (3, 0, 0) here.
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition { get; set; }
        public Vector2 offsetMin { get; set; }
        public Vector2 sizeDelta { get; set; }

        internal void Set(RectTransform other)
        {
            anchoredPosition = other.anchoredPosition;
            offsetMin = other.offsetMin;
            sizeDelta = other.sizeDelta;
        }
    }
}
