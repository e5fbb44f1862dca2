// Stand-in for the Unity engine: objects, game objects, components and transforms.
// Every GameObject belongs to the loaded scene (Engine.Objects) when it is made; a prefab is an
// object tree that Engine.MakePrefab took out of it, and only its copies run.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool _destroyed;
        public string name;
        public HideFlags hideFlags;

        /// <summary>
        /// False once the object is destroyed, as in Unity.
        /// </summary>
        public static implicit operator bool(Object o) => o is not null && !o._destroyed;

        public static void Destroy(Object obj, float t = 0)
        {
            // With no delay the object is flagged destroyed at once, so it already reads as false
            // in the same frame. Unity instead always puts the actual destruction off until after
            // the current Update loop.
            if (t > 0) Engine.DestroyLater(obj, t);
            else obj.DestroyNow();
        }

        internal virtual void DestroyNow() => _destroyed = true;

        /// <summary>
        /// Copies the whole object tree of the original; references inside the tree point into the copy.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var root = original as GameObject ?? (original as Component).gameObject;
            var copies = new Dictionary<Object, Object>();
            foreach (var go in root.Tree()) {
                // MemberwiseClone copies every field, and any list, array or other reference a
                // field holds stays shared with the original. Only direct Object fields,
                // components and children are remapped below. Unity instead copies only serialized
                // fields and gives the copy its own lists and arrays.
                var copy = (GameObject)go.MemberwiseClone();
                copies[go] = copy;
                copy._components = go._components.Select(c => (Component)c.MemberwiseClone()).ToList();
                for (int i = 0; i < go._components.Count; i++) copies[go._components[i]] = copy._components[i];
                Engine.Objects.Add(copy);
            }
            foreach (var copy in copies.Values) {
                for (var type = copy.GetType(); type != typeof(object); type = type.BaseType)
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (field.GetValue(copy) is Object o && copies.TryGetValue(o, out var mapped)) field.SetValue(copy, mapped);
                if (copy is Transform t) t._children = t._children.Select(c => (Transform)copies[c]).ToList();
                if (copy is MonoBehaviour b) b._awake = b._enabled = b._started = false;
            }
            var rootCopy = (GameObject)copies[root];
            rootCopy.name += "(Clone)";
            rootCopy.transform._parent = null;
            rootCopy.transform.position = position;
            rootCopy.transform.rotation = rotation;
            rootCopy.Wake();
            return (T)copies[original];
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object =>
            Engine.Objects.Where(g => g.activeInHierarchy).SelectMany(g => g._components).OfType<T>().ToArray();
    }

    public class GameObject : Object
    {
        internal List<Component> _components = new List<Component>();
        internal bool _activeSelf = true;
        public Transform transform;

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = Attach(components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
            foreach (var type in components.Where(t => t != typeof(RectTransform))) Attach((Component)Activator.CreateInstance(type));
            Engine.Objects.Add(this);
        }

        public bool activeSelf => _activeSelf;
        public bool activeInHierarchy => _activeSelf && (transform._parent == null || transform._parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Scripts get Awake and OnEnable when the object becomes active.
        /// </summary>
        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            _activeSelf = value;
            // Deactivation only clears each script's enabled flag and sends no OnDisable. Unity
            // calls OnDisable on the active scripts of a GameObject that is deactivated.
            if (value) Wake();
            else foreach (var b in Tree().SelectMany(g => g._components).OfType<MonoBehaviour>()) b._enabled = false;
        }

        public T AddComponent<T>() where T : Component, new() => Attach(new T());

        public T GetComponent<T>() => _components.OfType<T>().FirstOrDefault();

        T Attach<T>(T component) where T : Component
        {
            component.gameObject = this;
            _components.Add(component);
            return component;
        }

        internal IEnumerable<GameObject> Tree() => new[] { this }.Concat(transform._children.SelectMany(c => c.gameObject.Tree()));

        internal void Wake()
        {
            if (Engine.Loading || !activeInHierarchy) return;
            foreach (var b in _components.OfType<MonoBehaviour>().ToList()) {
                if (!b._awake) { b._awake = true; Engine.Send(b, "Awake"); }
                if (!b._enabled && b) { b._enabled = true; Engine.Send(b, "OnEnable"); }
            }
            foreach (var child in transform._children.ToList()) child.gameObject.Wake();
        }

        internal override void DestroyNow()
        {
            // The whole tree is flagged and dropped from the scene without sending OnDisable or
            // OnDestroy to any script. Unity calls both on the scripts it destroys.
            foreach (var go in Tree().ToList()) {
                go._destroyed = true;
                go._components.ForEach(c => c._destroyed = true);
                Engine.Objects.Remove(go);
            }
            transform._parent?._children.Remove(transform);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>() =>
            gameObject.Tree().Where(g => g.activeInHierarchy).SelectMany(g => g._components).OfType<T>().ToArray();

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t._parent)
                if (t.GetComponent<T>() is T found) return found;
            return default;
        }

        internal override void DestroyNow()
        {
            _destroyed = true;
            gameObject._components.Remove(this);
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool _awake, _enabled, _started;

        /// <summary>
        /// Calls the named method of this script after the given seconds.
        /// </summary>
        public void Invoke(string methodName, float time) => Engine.Invokes.Add((this, methodName, Time.time + time));

        /// <summary>
        /// Runs the routine up to its first yield now, then one step a frame after Update.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            if (routine.MoveNext()) Engine.Coroutines.Add((this, routine));
        }
    }

    public class Transform : Component
    {
        internal Transform _parent;
        internal List<Transform> _children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;

        public Vector3 position {
            get => _parent ? _parent.rotation * localPosition + _parent.position : localPosition;
            set => localPosition = _parent ? Quaternion.Inverse(_parent.rotation) * (value - _parent.position) : value;
        }

        public Quaternion rotation {
            get => _parent ? _parent.rotation * localRotation : localRotation;
            set => localRotation = _parent ? Quaternion.Inverse(_parent.rotation) * value : value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }

        public void SetParent(Transform parent, bool worldPositionStays = true)
        {
            Vector3 p = position;
            Quaternion r = rotation;
            _parent?._children.Remove(this);
            _parent = parent;
            parent?._children.Add(this);
            if (worldPositionStays) { position = p; rotation = r; }
        }

        public void LookAt(Vector3 worldPosition, Vector3 worldUp) => rotation = Quaternion.LookRotation(worldPosition - position, worldUp);

        public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers);
    }

    /// <summary>
    /// anchoredPosition is the local position's x and y.
    /// </summary>
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;

        public Vector2 anchoredPosition {
            get => new Vector2(localPosition.x, localPosition.y);
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
    }
}
