// Stand-in for the Unity engine (UnityEngine, UnityEngine.SceneManagement, UnityEngine.InputSystem):
// only what the game's scripts call, plus Engine and the few members that let example/ build a level,
// press a key and run frames. It draws nothing; its physics is a plain sphere-overlap test.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Quaternion = System.Numerics.Quaternion;

namespace UnityEngine
{
#pragma warning disable CS0660, CS0661 // == as in Unity: a destroyed object equals null
    public class Object
    {
        public string name;

        internal virtual bool Gone => false;

        public static bool operator ==(Object a, Object b)
        {
            bool aGone = a is null || a.Gone, bGone = b is null || b.Gone;
            return aGone || bGone ? aGone && bGone : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var copy = new GameObject(original.name + "(Clone)") { tag = original.tag };
            foreach (Component component in original.components.Skip(1)) // the first is its Transform
            {
                // Components are copied field by field, so reference fields stay shared and
                // children are not copied; Unity's Instantiate copies the whole hierarchy.
                var clone = (Component)component.MemberwiseClone();
                clone.gameObject = copy;
                copy.components.Add(clone);
            }
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            Engine.Awaken(copy);
            return copy;
        }

        public static void Destroy(GameObject obj, float t = 0f)
        {
            obj.destroyAt = Time.time + t;
            // With no delay the object is gone at once here; Unity destroys it only after the
            // current Update loop.
            if (t <= 0f)
            {
                obj.gone = true;
                Engine.live.Remove(obj);
            }
        }
    }

    public class GameObject : Object
    {
        /// <summary>
        /// Any string works as a tag here; Unity throws for a tag not defined in its tag manager.
        /// </summary>
        public string tag = "Untagged";
        internal readonly List<Component> components = new List<Component>();
        internal bool gone, started;
        internal float destroyAt = float.MaxValue;

        // Not in Unity: a prefab is a template outside the running level.
        public GameObject(string name, bool prefab = false)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            if (!prefab)
            {
                Engine.live.Add(this);
            }
        }

        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        internal override bool Gone => gone;

        /// <summary>
        /// Only the flag changes here: no OnEnable or OnDisable is sent, and children of an
        /// inactive object still count as active, unlike in Unity.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new()
        {
            // No Awake is sent here, unlike Unity at run time; it comes from LoadScene or
            // Instantiate.
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T GetComponentInChildren<T>() => Engine.live.Where(o => o.transform.parent == transform)
            .Select(o => o.GetComponentInChildren<T>()).Prepend(GetComponent<T>()).FirstOrDefault(c => c != null);

        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();

        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.live.Where(o => o.activeSelf && o.tag == tag).ToArray();

        public void SendMessage(string methodName, object value = null)
        {
            foreach (Component component in components.ToArray())
            {
                MethodInfo method = component.GetType().GetMethod(methodName, Engine.Any);
                // A message that no component handles is dropped silently; Unity logs an error by
                // default.
                method?.Invoke(component, method.GetParameters().Length == 0 ? null : new[] { value });
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        internal override bool Gone => gameObject.Gone;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
    }

    public class MonoBehaviour : Component
    {
        public void StartCoroutine(IEnumerator routine) => Engine.Resume(this, routine);

        public void StartCoroutine(string methodName) =>
            StartCoroutine((IEnumerator)GetType().GetMethod(methodName, Engine.Any).Invoke(this, null));
    }

    public class Transform : Component
    {
        const float Deg2Rad = MathF.PI / 180f;
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1f, 1f, 1f);
        public Transform parent;
        Vector3 angles; // the local rotation as Unity reports it: Euler angles in [0, 360)

        public Vector3 position
        {
            // Parent scale is ignored here; in Unity a scaled parent also scales its children's
            // offsets.
            get => parent == null ? localPosition : parent.position + Turn(parent.rotation, localPosition);
            set => localPosition = parent == null ? value : Turn(Quaternion.Inverse(parent.rotation), value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent == null ? Euler(angles) : parent.rotation * Euler(angles);
            set => angles = Wrap(ToEuler(parent == null ? value : Quaternion.Inverse(parent.rotation) * value));
        }

        public Vector3 localEulerAngles
        {
            get => angles;
            set => angles = Wrap(value);
        }

        public Vector3 forward => Turn(rotation, new Vector3(0f, 0f, 1f));

        public void Translate(Vector3 translation) => position += Turn(rotation, translation);

        public void Rotate(float xAngle, float yAngle, float zAngle) => rotation *= Euler(new Vector3(xAngle, yAngle, zAngle));

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 d = worldPosition - position;
            if (d.magnitude > 0f)
            {
                rotation = Euler(new Vector3(MathF.Asin(-d.y / d.magnitude), MathF.Atan2(d.x, d.z), 0f) * (1f / Deg2Rad));
            }
        }

        static Vector3 Turn(Quaternion q, Vector3 v) => new Vector3(System.Numerics.Vector3.Transform(v.N, q));

        // Unity's order: z, then x, then y.
        static Quaternion Euler(Vector3 e) => Quaternion.CreateFromYawPitchRoll(e.y * Deg2Rad, e.x * Deg2Rad, e.z * Deg2Rad);

        static Vector3 ToEuler(Quaternion q) => new Vector3(
            MathF.Asin(Math.Clamp(2f * (q.W * q.X - q.Y * q.Z), -1f, 1f)),
            MathF.Atan2(2f * (q.W * q.Y + q.X * q.Z), 1f - 2f * (q.X * q.X + q.Y * q.Y)),
            MathF.Atan2(2f * (q.W * q.Z + q.X * q.Y), 1f - 2f * (q.X * q.X + q.Z * q.Z))) * (1f / Deg2Rad);

        static Vector3 Wrap(Vector3 e) => e - new Vector3(MathF.Floor(e.x / 360f), MathF.Floor(e.y / 360f), MathF.Floor(e.z / 360f)) * 360f;
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y) => (this.x, this.y) = (x, y);
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);

        internal Vector3(System.Numerics.Vector3 v) : this(v.X, v.Y, v.Z) { }

        internal System.Numerics.Vector3 N => new System.Numerics.Vector3(x, y, z);
        public float magnitude => N.Length();
        public Vector3 normalized => magnitude > 1e-5f ? this * (1f / magnitude) : new Vector3();

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.N + b.N);

        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.N - b.N);

        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.N * d);

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            Vector3 d = target - current;
            return d.magnitude <= maxDistanceDelta ? target : current + d * (maxDistanceDelta / d.magnitude);
        }

        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1f) => (this.r, this.g, this.b, this.a) = (r, g, b, a);

        public static Color Lerp(Color a, Color b, float t) =>
            new Color(Mathf.Lerp(a.r, b.r, t), Mathf.Lerp(a.g, b.g, t), Mathf.Lerp(a.b, b.b, t), Mathf.Lerp(a.a, b.a, t));

        public override string ToString() => $"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})";
    }

    public static class Mathf
    {
        public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0f, 1f);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
    }

    public static class Time
    {
        /// <summary>
        /// Always 0.02, with one FixedUpdate per frame; in Unity deltaTime varies and FixedUpdate
        /// may run zero or several times a frame.
        /// </summary>
        public static float deltaTime => 0.02f;
        public static float time { get; internal set; }
    }

    public enum KeyCode { Space, C }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
    }

    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a shader here; Unity returns null for a name it can't find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public Shader shader;

        public Material(Shader shader) => this.shader = shader;

        public Color GetColor(string name) => colors.GetValueOrDefault(name);

        public void SetColor(string name, Color value) => colors[name] = value;
    }

    public class Camera : Component { }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer { }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public float radius = 0.5f;
    }

    public class SphereCollider : Collider { }

    public class CapsuleCollider : Collider { }

    public class Rigidbody : Component
    {
        public Vector3 velocity; // of a body of mass 1

        public void AddForce(Vector3 force) => velocity += force * Time.deltaTime;
    }

    public class Collision
    {
        public GameObject gameObject;
    }

    public class Animator : Component
    {
        Dictionary<int, bool> bools; // made on first use, so that copies of a prefab don't share it

        public static int StringToHash(string name) => name.GetHashCode();

        public bool GetBool(int id) => bools != null && bools.GetValueOrDefault(id);

        public void SetBool(int id, bool value) => (bools ??= new Dictionary<int, bool>())[id] = value;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class WaitForSecondsRealtime : WaitForSeconds
    {
        public WaitForSecondsRealtime(float time) : base(time) { }
    }

    // Not in Unity: the stand-in's player loop, which the host drives.
    public static class Engine
    {
        internal const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        internal static readonly List<GameObject> live = new List<GameObject>();
        static readonly List<(MonoBehaviour owner, IEnumerator routine, float at)> routines = new List<(MonoBehaviour, IEnumerator, float)>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        public static void Press(KeyCode key) => Input.down.Add(key);

        public static void Frame()
        {
            Time.time += Time.deltaTime;
            foreach (GameObject o in Active().Where(o => !o.gone && !o.started))
            {
                o.started = true;
                o.SendMessage("Start");
            }
            Broadcast("FixedUpdate");
            Physics();
            Broadcast("Update");
            // A coroutine that waits no time resumes in this same frame, even one started during
            // Update; in Unity a yield of null resumes in the next frame.
            foreach (var r in routines.ToArray().Where(r => r.owner == null || Time.time >= r.at))
            {
                routines.Remove(r);
                Resume(r.owner, r.routine);
            }
            foreach (GameObject o in live.Where(o => Time.time >= o.destroyAt).ToArray())
            {
                Object.Destroy(o);
            }
            Input.down.Clear();
        }

        public static void Quit() => Broadcast("OnApplicationQuit");

        internal static void Awaken(GameObject o)
        {
            // OnValidate is sent at run time here; Unity sends it only in the editor.
            o.SendMessage("OnValidate");
            o.SendMessage("Awake");
        }

        internal static void Resume(MonoBehaviour owner, IEnumerator routine)
        {
            if (owner != null && routine.MoveNext())
            {
                routines.Add((owner, routine, Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0f)));
            }
        }

        static GameObject[] Active() => live.Where(o => o.activeSelf).ToArray();

        static void Broadcast(string message)
        {
            foreach (GameObject o in Active().Where(o => !o.gone))
            {
                o.SendMessage(message);
            }
        }

        static void Physics()
        {
            // No gravity is applied, and contact messages go to any overlapping pair; Unity
            // applies gravity by default and needs a Rigidbody on one of the pair.
            foreach (Rigidbody body in Active().Select(o => o.GetComponent<Rigidbody>()).Where(b => b != null))
            {
                body.transform.position += body.velocity * Time.deltaTime;
            }
            Collider[] colliders = Active().SelectMany(o => o.components.OfType<Collider>()).Where(c => c.enabled).ToArray();
            var now = new HashSet<(Collider, Collider)>(colliders.SelectMany((a, i) => colliders.Skip(i + 1).Select(b => (a, b)))
                .Where(p => (p.a.transform.position - p.b.transform.position).magnitude < p.a.radius + p.b.radius));
            foreach ((Collider a, Collider b) in now.Except(touching).ToArray())
            {
                if (a != null && b != null)
                {
                    Touch(a, b);
                    Touch(b, a);
                }
            }
            touching = now;
        }

        static void Touch(Collider self, Collider other)
        {
            bool trigger = self.isTrigger || other.isTrigger;
            self.gameObject.SendMessage(trigger ? "OnTriggerEnter" : "OnCollisionEnter", trigger ? other : new Collision { gameObject = other.gameObject });
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Not in Unity: the host's builder, which makes the named level's objects.
        public static Action<string> builder;

        /// <summary>
        /// The scene is replaced inside this call; Unity's LoadScene finishes in the next frame.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            foreach (GameObject o in Engine.live.ToArray())
            {
                Object.Destroy(o);
            }
            builder(sceneName);
            foreach (GameObject o in Engine.live.ToArray())
            {
                Engine.Awaken(o);
            }
        }
    }
}

namespace UnityEngine.InputSystem
{
    public class InputValue
    {
        readonly object value;

        // Not in Unity, where the Input System makes it: the value of the action that sent the message.
        public InputValue(object value) => this.value = value;

        public T Get<T>() where T : struct => (T)value;
    }
}
