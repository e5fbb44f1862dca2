// Stand-in for the Unity engine: the built-in components, materials, UI and events that the scripts use.
// Nothing is drawn or heard: renderers hold materials, audio sources only keep their state.
// With no shader files, Shader.Find finds any non-empty name and returns null for an empty or null one.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Component
    {
        public float fieldOfView = 60;

        public static Camera main => Object.FindObjectOfType<Camera>();
    }

    public class Canvas : Component { }

    public class AudioSource : Component
    {
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
        public void Pause() => isPlaying = false;
        public void Stop() => isPlaying = false;
    }

    public class LineRenderer : Component
    {
        Vector3[] _positions = new Vector3[0];

        public int positionCount { get => _positions.Length; set => Array.Resize(ref _positions, value); }

        public void SetPositions(Vector3[] positions) => Array.Copy(positions, _positions, Math.Min(positions.Length, _positions.Length));
        public Vector3 GetPosition(int index) => _positions[index];
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;
        Material _material;

        /// <summary>
        /// This renderer's own copy of the shared material, made on first use.
        /// </summary>
        public Material material => _material ??= new Material(sharedMaterial);
    }

    public class MeshRenderer : Renderer { }

    public class Material : Object
    {
        public Shader shader;
        readonly Dictionary<int, float> _floats = new Dictionary<int, float>();

        public Material(Shader shader) { this.shader = shader; }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            _floats = new Dictionary<int, float>(source._floats);
        }

        public void SetFloat(int nameID, float value) => _floats[nameID] = value;
        public float GetFloat(string name) => _floats.TryGetValue(Shader.PropertyToID(name), out float value) ? value : 0;
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, int> _ids = new Dictionary<string, int>();

        public static Shader Find(string name) => string.IsNullOrEmpty(name) ? null : new Shader { name = name };

        public static int PropertyToID(string name)
        {
            if (!_ids.TryGetValue(name, out int id)) _ids[name] = id = _ids.Count;
            return id;
        }
    }

    public abstract class Collider : Component { }

    /// <summary>
    /// A sphere round the object's position, used as a trigger.
    /// </summary>
    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
    }

    public class Rigidbody : Component
    {
        public float maxAngularVelocity = 7;
        public Vector3 angularVelocity;
        Vector3 _torque;

        /// <summary>
        /// Torque in the body's own frame, added as angular acceleration at the next physics step.
        /// </summary>
        public void AddRelativeTorque(Vector3 torque, ForceMode mode) => _torque = _torque + transform.rotation * torque;

        internal void Step(float dt)
        {
            angularVelocity = angularVelocity + _torque * dt;
            _torque = Vector3.zero;
            if (angularVelocity.magnitude > maxAngularVelocity) angularVelocity = angularVelocity.normalized * maxAngularVelocity;
            if (angularVelocity.magnitude > 0)
                transform.rotation = Quaternion.AngleAxis(angularVelocity.magnitude * dt / Mathf.Deg2Rad, angularVelocity) * transform.rotation;
        }
    }

    public enum ForceMode { Acceleration }

    public enum HideFlags { None, DontSave }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Component
    {
        public RectTransform rectTransform => (RectTransform)transform;
    }

    public class Image : Graphic
    {
        public float fillAmount = 1;
    }

    public class Text : Graphic
    {
        public string text = "";
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
}
