// Stand-in for the Unity engine's objects (UnityEngine): GameObject, Component, Behaviour,
// MonoBehaviour, Transform and Object.Instantiate. Not Unity's code: it keeps only what the game's
// scripts call and what the host in play/ needs. A prefab is built as an inactive root: it never
// wakes or updates, and Instantiate makes an active clone of it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }
        internal bool destroyed;

        public static implicit operator bool(Object o) => o != null && !o.destroyed;

        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Clone(original, position, rotation);

        // Clones the whole hierarchy under the original's GameObject; every reference into that
        // hierarchy (in fields, arrays and lists) is pointed at the clone's counterpart.
        static Object Clone(Object original, Vector3? position = null, Quaternion? rotation = null)
        {
            GameObject root = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>();
            var objects = new List<GameObject>();
            Collect(root, objects);
            foreach (GameObject go in objects)
            {
                map[go] = go.MemberwiseClone();
                foreach (Component c in go.components) map[c] = c.MemberwiseClone();
            }
            foreach (object copy in map.Values)
                for (Type t = copy.GetType(); t != typeof(object); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.FieldType.IsValueType)
                            f.SetValue(copy, Remap(f.GetValue(copy), map));
            var clone = (GameObject)map[root];
            clone.name = root.name + "(Clone)";
            clone.transform.parent = null;
            if (position.HasValue) clone.transform.localPosition = position.Value;
            if (rotation.HasValue) clone.transform.localRotation = rotation.Value;
            // Unity keeps the original's active state on the clone; here the clone is always made
            // active.
            clone.activeSelf = true;
            foreach (GameObject go in objects)
            {
                var copy = (GameObject)map[go];
                Engine.objects.Add(copy);
                foreach (Component c in copy.components)
                {
                    if (c is MonoBehaviour b) b.ResetLife();
                    Engine.Register(c);
                }
            }
            Engine.Wake(clone);
            return (Object)map[original];
        }

        public static T[] FindObjectsOfType<T>() where T : class
        {
            var found = new List<T>();
            // Only components are searched, so FindObjectsOfType<GameObject> returns an empty
            // array here, unlike Unity, which returns the active GameObjects.
            foreach (Component c in Engine.components)
                if (c is T t && c.gameObject.activeInHierarchy) found.Add(t);
            return found.ToArray();
        }

        static void Collect(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (Transform child in go.transform.children) Collect(child.gameObject, into);
        }

        static object Remap(object value, Dictionary<object, object> map)
        {
            if (value == null || value is string || value is Delegate) return value;
            if (map.TryGetValue(value, out object mapped)) return mapped;
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(Remap(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(Remap(item, map));
                return copy;
            }
            return value;
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        public bool activeSelf = true;
        public Transform transform;
        internal List<Component> components = new List<Component>();

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy => activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Unlike Unity, no OnEnable or OnDisable is called: activation only runs any pending
        /// Awake, and deactivation only stops coroutines.
        /// </summary>
        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            activeSelf = value;
            if (value) Engine.Wake(this);
            else Engine.StopInactiveCoroutines();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            Attach(c);
            Engine.Register(c);
            if (c is TextMesh) AddComponent<MeshRenderer>();
            if (c is UI.Graphic && !(transform is RectTransform)) UseRectTransform();
            Engine.Wake(this);
            return c;
        }

        // UI objects carry a RectTransform in place of the plain Transform, as in Unity.
        internal void UseRectTransform()
        {
            var rect = new RectTransform();
            Transform old = transform;
            rect.CopyFrom(old);
            components[components.IndexOf(old)] = rect;
            rect.gameObject = this;
            transform = rect;
        }

        void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
        }

        public T GetComponent<T>() where T : class
        {
            foreach (Component c in components)
                if (c is T t) return t;
            return null;
        }

        public bool CompareTag(string t) => tag == t;
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
        public bool CompareTag(string t) => gameObject.CompareTag(t);
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field: setting it calls no OnEnable or OnDisable, unlike Unity's enabled
        /// property.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal void ResetLife() { awoken = false; started = false; }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // Starts even when the object is inactive; Unity refuses to start a coroutine on an
            // inactive object and logs an error.
            var co = new Coroutine { owner = this, routine = routine };
            Engine.coroutines.Add(co);
            co.Step();
            return co;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine co in Engine.coroutines)
                if (co.routine == routine) co.done = true;
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object waitFor;
        internal float resumeAt;
        internal int frame;
        internal bool done;

        internal void Step()
        {
            try
            {
                if (!routine.MoveNext()) { done = true; return; }
            }
            catch (Exception e)
            {
                done = true;
                Debug.LogException(e);
                return;
            }
            // Any yielded value other than WaitForSeconds or WaitForEndOfFrame, including a
            // Coroutine, only waits one frame; Unity waits for a yielded coroutine to finish.
            waitFor = routine.Current;
            frame = Engine.frame;
            if (waitFor is WaitForSeconds w) resumeAt = Time.time + w.seconds;
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForEndOfFrame { }

    public enum Space { World, Self }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;
        /// <summary>
        /// A plain field: assigning it leaves the children lists unchanged, whereas Unity's parent
        /// setter reparents like SetParent, which here keeps those lists in step.
        /// </summary>
        public Transform parent;
        internal List<Transform> children = new List<Transform>();

        internal void CopyFrom(Transform t)
        {
            localPosition = t.localPosition; localRotation = t.localRotation; localScale = t.localScale;
            parent = t.parent; children = t.children;
            if (parent != null) parent.children[parent.children.IndexOf(t)] = this;
            foreach (Transform child in children) child.parent = this;
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 local = localRotation * Vector3.Scale(localScale, p) + localPosition;
            return parent == null ? local : parent.TransformPoint(local);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (parent != null) p = parent.InverseTransformPoint(p);
            Vector3 v = Quaternion.Inverse(localRotation) * (p - localPosition);
            return new Vector3(Div(v.x, localScale.x), Div(v.y, localScale.y), Div(v.z, localScale.z));
        }

        static float Div(float a, float b) => b == 0 ? 0 : a / b;

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.TransformPoint(localPosition);
            set => localPosition = parent == null ? value : parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public void SetParent(Transform newParent)
        {
            Vector3 p = position;
            Quaternion r = rotation;
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
            position = p;
            rotation = r;
        }

        public Vector3 TransformDirection(Vector3 d) => rotation * d;

        public void Translate(Vector3 v, Space space = Space.Self) => position += space == Space.Self ? TransformDirection(v) : v;

        public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers);
    }

    public class RectTransform : Transform { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }
}
