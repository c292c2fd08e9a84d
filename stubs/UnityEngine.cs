// Stand-in for the Unity engine, which can't be had here: only the types and members that the game's
// scripts and the example host call, and the engine's part that the scripts rely on (Engine below:
// the frame loop, coroutines, a box physics step and scene loading). Positions are not nested: a
// parent only hides its children. What a player would see or hear is printed on standard output.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        public static implicit operator bool(Object o) => o != null && !o.destroyed;

        public static T[] FindObjectsOfType<T>() where T : Component =>
            GameObject.scene.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();

        internal void Call(string method, params object[] args) =>
            GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, args);
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;

        internal void Live(bool on)
        {
            if (on && !awoken)
            {
                awoken = true;
                Call("Awake");
            }
            Call(on ? "OnEnable" : "OnDisable");
        }

        /// <summary>
        /// This runs the routine to its first yield at once, as Unity does, but it returns nothing,
        /// where Unity's StartCoroutine returns a Coroutine.
        /// </summary>
        public void StartCoroutine(IEnumerator routine) => Engine.Advance(new Engine.Routine { body = routine });
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        bool activeSelf = true;
        public string tag = "Untagged";
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            scene.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            var before = scene.Where(o => o.activeInHierarchy).ToList();
            activeSelf = value;
            foreach (var o in scene.Where(o => before.Contains(o) != o.activeInHierarchy).ToList())
                foreach (var m in o.components.OfType<MonoBehaviour>().ToList())
                    m.Live(o.activeInHierarchy);
        }

        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            if (c is MonoBehaviour m && activeInHierarchy)
                m.Live(true);
            return c;
        }

        /// <summary>
        /// A message that no component takes is silently dropped here; Unity's SendMessage by
        /// default logs an error when it has no receiver.
        /// </summary>
        public void SendMessage(string method, params object[] args)
        {
            foreach (var c in components.ToList())
                c.Call(method, args);
        }

        /// <summary>
        /// This matches the exact name only; Unity also accepts a slash-separated path.
        /// </summary>
        public static GameObject Find(string name) => scene.FirstOrDefault(o => o.name == name && o.activeInHierarchy);

        /// <summary>
        /// A tag that no shown object has gives null here, even an undefined tag, for which Unity
        /// throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => scene.FirstOrDefault(o => o.tag == tag && o.activeInHierarchy);

        internal void Destroy()
        {
            if (activeInHierarchy)
                foreach (var m in components.OfType<MonoBehaviour>())
                    m.Live(false);
            destroyed = true;
            components.ForEach(c => c.destroyed = true);
        }
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion localRotation;
        public Transform parent;

        /// <summary>Moves along the object's own axes, turned by its rotation.</summary>
        public void Translate(Vector3 translation) => position += localRotation * translation;
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    }

    /// <summary>A rotation kept as the Euler angles it was made from.</summary>
    public struct Quaternion
    {
        /// <summary>
        /// The angles are kept exactly as given, so Euler(0, 0, -10) reads back z as -10, where
        /// Unity's eulerAngles gives 350.
        /// </summary>
        public Vector3 eulerAngles;

        public static Quaternion Euler(float x, float y, float z) => new Quaternion { eulerAngles = new Vector3(x, y, z) };

        static void Turn(ref float a, ref float b, float degrees)
        {
            double r = degrees * Math.PI / 180;
            float cos = (float)Math.Cos(r), sin = (float)Math.Sin(r);
            (a, b) = (a * cos - b * sin, a * sin + b * cos);
        }

        // As Unity does: about z first, then x, then y.
        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            Turn(ref v.x, ref v.y, q.eulerAngles.z);
            Turn(ref v.y, ref v.z, q.eulerAngles.x);
            Turn(ref v.z, ref v.x, q.eulerAngles.y);
            return v;
        }
    }

    public static class Mathf
    {
        public static float Abs(float f) => Math.Abs(f);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        /// <summary>An int from min up to max, max excluded.</summary>
        public static int Range(int min, int max) => random.Next(min, max);
    }

    public static class Input
    {
        static bool held, pressed;
        public static Vector3 acceleration;

        /// <summary>The host's touch: held down or lifted.</summary>
        public static void Touch(bool down)
        {
            pressed = down && !held;
            held = down;
        }

        internal static void EndFrame() => pressed = false;

        /// <summary>
        /// The button number is ignored: every number reports the one touch.
        /// </summary>
        public static bool GetMouseButton(int button) => held;
        public static bool GetMouseButtonDown(int button) => pressed;
        public static bool anyKeyDown => pressed;
    }

    public static class Time
    {
        /// <summary>
        /// This is always one fixed 0.02-second step, also in Update, where Unity's deltaTime
        /// follows the real frame time.
        /// </summary>
        public static float deltaTime => (float)Engine.Step;
    }

    public static class Application
    {
        /// <summary>The save folder: GAME_SAVE_DIR where it is set.</summary>
        public static string persistentDataPath => Environment.GetEnvironmentVariable("GAME_SAVE_DIR")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "racing-game");

        /// <summary>Loads scene n at the end of this frame.</summary>
        public static void LoadLevel(int n) => Engine.pendingScene = n;

        public static void OpenURL(string url) => Console.WriteLine("url: " + url);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
    }

    public class Rigidbody : Component
    {
        /// <summary>
        /// There is no gravity, drag or mass here, unlike Unity's default Rigidbody, which falls.
        /// An AddForce of f adds f × 0.02 to velocity at the next physics step.
        /// </summary>
        public Vector3 velocity;
        internal Vector3 force;
        internal readonly HashSet<Collider> touching = new HashSet<Collider>();

        public void AddForce(Vector3 f) => force += f;
    }

    /// <summary>A box collider: size is the box's width and height around the object's position.</summary>
    public class Collider : Component
    {
        public Vector2 size = new Vector2(1, 1);

        internal bool Overlaps(Collider other) =>
            Math.Abs(transform.position.x - other.transform.position.x) < (size.x + other.size.x) / 2
            && Math.Abs(transform.position.y - other.transform.position.y) < (size.y + other.size.y) / 2;
    }

    public class Collision
    {
    }

    public class Material
    {
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

        public void SetTextureOffset(string name, Vector2 offset) => offsets[name] = offset;
        public Vector2 GetTextureOffset(string name) => offsets.GetValueOrDefault(name);
    }

    public class Renderer : Component
    {
        public Material material = new Material();
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public bool loop;
        public float pitch = 1;

        public void Play() => Console.WriteLine("sound: play " + clip.name);
        public void Stop() => Console.WriteLine("sound: stop " + clip.name);
        public void PlayOneShot(AudioClip oneShot) => Console.WriteLine("sound: once " + oneShot.name);
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    /// <summary>
    /// The engine's frame loop at Unity's default fixed step: Start, FixedUpdate, physics, Update,
    /// then coroutines, and a scene load asked for during the frame at its end.
    /// </summary>
    public static class Engine
    {
        public const double Step = 0.02;
        static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        static readonly List<Routine> routines = new List<Routine>();
        static double time;
        internal static int? pendingScene;

        internal class Routine
        {
            public IEnumerator body;
            public double resume;
        }

        /// <summary>The host's builder of scene n, which Application.LoadLevel(n) calls.</summary>
        public static void RegisterScene(int n, Action build) => scenes[n] = build;

        public static void Run(double seconds)
        {
            for (long frames = (long)Math.Round(seconds / Step); frames > 0; frames--)
                Frame();
        }

        static IEnumerable<MonoBehaviour> Behaviours(bool started) => GameObject.scene.SelectMany(o => o.components).OfType<MonoBehaviour>()
            .ToList().Where(m => m && m.started == started && m.gameObject.activeInHierarchy);

        public static void Frame()
        {
            time += Step;
            foreach (var m in Behaviours(false))
            {
                m.started = true;
                m.Call("Start");
            }
            foreach (var m in Behaviours(true))
                m.Call("FixedUpdate");
            Physics();
            foreach (var m in Behaviours(true))
                m.Call("Update");
            foreach (var r in routines.ToList())
                if (time + 1e-9 >= r.resume)
                    Advance(r);
            Input.EndFrame();
            if (pendingScene is int n)
            {
                pendingScene = null;
                GameObject.scene.ToList().ForEach(o => o.Destroy());
                GameObject.scene.Clear();
                routines.Clear();
                scenes[n]();
            }
        }

        internal static void Advance(Routine r)
        {
            routines.Remove(r);
            if (!r.body.MoveNext())
                return;
            r.resume = time + Math.Max((r.body.Current as WaitForSeconds)?.seconds ?? 0, Step / 2);
            routines.Add(r);
        }

        static void Physics()
        {
            var boxes = Object.FindObjectsOfType<Collider>();
            foreach (var body in Object.FindObjectsOfType<Rigidbody>())
            {
                body.velocity += body.force * (float)Step;
                body.force = new Vector3();
                body.transform.position += body.velocity * (float)Step;
                var box = body.GetComponent<Collider>();
                foreach (var other in boxes.Where(b => box && b != box))
                {
                    // Overlapping boxes never push apart here, and only the moving body's object
                    // gets OnCollisionEnter, once per new contact; Unity separates solid colliders
                    // and tells both objects.
                    if (!box.Overlaps(other))
                        body.touching.Remove(other);
                    else if (body.touching.Add(other))
                        body.gameObject.SendMessage("OnCollisionEnter", new Collision());
                }
            }
        }
    }
}
