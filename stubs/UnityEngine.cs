// Stand-in for the Unity engine: only the members that the game's scripts call, and the engine's
// loop (Engine), which Unity itself would run. Not the real engine; nothing is drawn.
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
        internal bool destroyed;

        public string name { get; set; }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            return Engine.copy(original, position);
        }

        public static void Destroy(Object obj)
        {
            // Only GameObjects can be destroyed here: passing a component fails the cast and
            // throws, whereas Unity removes just that component.
            Engine.destroy((GameObject)obj);
        }

        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed;
            bool bNull = ReferenceEquals(b, null) || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Object o && this == o;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        internal bool awoken;
        internal bool started;

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public string tag
        {
            get { return gameObject.tag; }
            set { gameObject.tag = value; }
        }

        public T GetComponent<T>() where T : class
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public void StartCoroutine(IEnumerator routine)
        {
            Engine.startCoroutine(this, routine);
        }

        public void StopAllCoroutines()
        {
            Engine.stopCoroutines(this);
        }

        public void Invoke(string methodName, float time)
        {
            Engine.invoke(this, methodName, time);
        }
    }

    public class GameObject : Object
    {
        public Transform transform { get; }
        public string tag = "Untagged";
        public int layer;
        internal bool prefab;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            attach(transform);
        }

        public bool activeSelf { get; private set; } = true;

        public bool activeInHierarchy
        {
            get
            {
                Transform parent = transform.parent;
                return activeSelf && !destroyed && (ReferenceEquals(parent, null) ? !prefab : parent.gameObject.activeInHierarchy);
            }
        }

        /// <summary>
        /// Activation only runs Awake on components not yet awoken. OnEnable and OnDisable are
        /// never called, unlike Unity, which calls them when an object is activated or deactivated.
        /// </summary>
        public void SetActive(bool value)
        {
            activeSelf = value;
            if (value)
            {
                Engine.awake(this);
            }
        }

        public T GetComponent<T>() where T : class
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T AddComponent<T>() where T : Component
        {
            T component = (T)attach((Component)Activator.CreateInstance(typeof(T)));
            Engine.awake(this);
            return component;
        }

        internal Component attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            Engine.components.Add(component);
            return component;
        }
    }

    public class Transform : Component, IEnumerable
    {
        public Vector3 localPosition;
        public Vector3 eulerAngles;
        public Vector3 localScale = new Vector3(1, 1, 1);
        private Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        // Parents only move their children; rotation and scale do not carry over.
        public Vector3 position
        {
            get { return ReferenceEquals(parentTransform, null) ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = ReferenceEquals(parentTransform, null) ? value : value - parentTransform.position; }
        }

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                Vector3 keep = position;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                parentTransform?.children.Add(this);
                position = keep;
            }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToList().GetEnumerator();
        }
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero
        {
            get { return new Vector2(0, 0); }
        }

        public static Vector2 right
        {
            get { return new Vector2(1, 0); }
        }

        public float magnitude
        {
            get { return (float)Math.Sqrt(x * x + y * y); }
        }

        public Vector2 normalized
        {
            get { return magnitude > 0 ? this * (1 / magnitude) : zero; }
        }

        public static float SignedAngle(Vector2 from, Vector2 to)
        {
            return (float)((Math.Atan2(to.y, to.x) - Math.Atan2(from.y, from.x)) * 180 / Math.PI);
        }

        public static Vector2 operator *(Vector2 a, float d)
        {
            return new Vector2(a.x * d, a.y * d);
        }

        public static implicit operator Vector3(Vector2 v)
        {
            return new Vector3(v.x, v.y, 0);
        }

        public static implicit operator Vector2(Vector3 v)
        {
            return new Vector2(v.x, v.y);
        }

        public override string ToString()
        {
            return "(" + x.ToString("0.00") + ", " + y.ToString("0.00") + ")";
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }
    }

    public struct Quaternion
    {
        public static Quaternion identity
        {
            get { return new Quaternion(); }
        }
    }

    public static class Random
    {
        internal static readonly System.Random generator = new System.Random();

        public static int Range(int min, int max)
        {
            return generator.Next(min, max);
        }

        public static float Range(float min, float max)
        {
            // NextDouble stays below 1, so max is never returned, whereas Unity's float Range
            // includes max.
            return min + (float)generator.NextDouble() * (max - min);
        }
    }

    public static class Mathf
    {
        public static float Abs(float f)
        {
            return Math.Abs(f);
        }

        public static float Sqrt(float f)
        {
            return (float)Math.Sqrt(f);
        }
    }

    public static class Time
    {
        public static float deltaTime
        {
            // Always 0.02, and every frame advances Engine.time by exactly that much whatever the
            // real time. Unity reports the measured length of the last frame.
            get { return Engine.deltaTime; }
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }
    }

    // Kept in PlayerPrefs.txt in the working directory, a line "key<TAB>value" each.
    public static class PlayerPrefs
    {
        private const string file = "PlayerPrefs.txt";
        private static Dictionary<string, string> values;

        private static Dictionary<string, string> all
        {
            get
            {
                values ??= File.Exists(file)
                    ? File.ReadAllLines(file).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => p[1])
                    : new Dictionary<string, string>();
                return values;
            }
        }

        public static void SetString(string key, string value)
        {
            all[key] = value;
        }

        public static void SetInt(string key, int value)
        {
            all[key] = value.ToString();
        }

        public static string GetString(string key)
        {
            return all.TryGetValue(key, out string value) ? value : "";
        }

        public static int GetInt(string key)
        {
            return int.TryParse(GetString(key), out int value) ? value : 0;
        }

        public static bool HasKey(string key)
        {
            return all.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            all.Remove(key);
        }

        public static void DeleteAll()
        {
            all.Clear();
            Save();
        }

        public static void Save()
        {
            File.WriteAllLines(file, all.Select(p => p.Key + "\t" + p.Value));
        }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;

        public Vector2 position
        {
            get { return transform.position; }
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }
    }

    public class Collider2D : Behaviour
    {
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        internal bool overlaps(BoxCollider2D other)
        {
            Vector2 a = transform.position;
            Vector2 b = other.transform.position;
            // The boxes ignore rotation, scale and collider offset, whereas Unity's BoxCollider2D
            // follows its transform.
            return Math.Abs(a.x - b.x) < (size.x + other.size.x) / 2 && Math.Abs(a.y - b.y) < (size.y + other.size.y) / 2;
        }

        internal bool overlaps(Vector2 center, float radius)
        {
            Vector2 a = transform.position;
            float dx = Math.Max(Math.Abs(center.x - a.x) - size.x / 2, 0);
            float dy = Math.Max(Math.Abs(center.y - a.y) - size.y / 2, 0);
            return dx * dx + dy * dy <= radius * radius;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
    }

    public static class Physics2D
    {
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius)
        {
            return Engine.live<BoxCollider2D>().Where(c => c.overlaps(point, radius)).ToArray();
        }

        // Taken as an overlap at origin: the scripts cast with distance 0 only.
        public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction, float distance, int layerMask)
        {
            return OverlapCircleAll(origin, radius).Where(c => (layerMask & (1 << c.gameObject.layer)) != 0)
                .Select(c => new RaycastHit2D { collider = c }).ToArray();
        }
    }

    // A trigger plays its clip, whose event calls a method of the object after the event's time.
    public class Animator : Behaviour
    {
        public Dictionary<string, (string method, float time)> clipEvents = new Dictionary<string, (string, float)>();

        public void SetTrigger(string name)
        {
            if (clipEvents.TryGetValue(name, out var clipEvent))
            {
                foreach (MonoBehaviour behaviour in gameObject.components.OfType<MonoBehaviour>())
                {
                    if (Engine.method(behaviour, clipEvent.method) != null)
                    {
                        Engine.invoke(behaviour, clipEvent.method, clipEvent.time);
                    }
                }
            }
        }
    }

    public class AudioClip : Object
    {
    }

    // No sound device here: the source keeps the clip it was last asked to play.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;

        public void PlayOneShot(AudioClip clip)
        {
            this.clip = clip;
        }
    }

    // The loop that Unity runs: the example and the tests drive it a frame at a time.
    public static class Engine
    {
        public const float deltaTime = 0.02f;
        public static float time;
        public static readonly List<Component> components = new List<Component>();
        private static readonly List<Routine> routines = new List<Routine>();
        private static readonly List<(MonoBehaviour owner, string method, float due)> invokes = new List<(MonoBehaviour, string, float)>();
        private static readonly List<GameObject> destroys = new List<GameObject>();
        private static HashSet<(BoxCollider2D, BoxCollider2D)> touching = new HashSet<(BoxCollider2D, BoxCollider2D)>();
        private static int frameCount;

        private class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public int frame;
            public float wake;
            public bool stopped;
        }

        // A prefab: kept out of the loop, and copied by Instantiate.
        public static GameObject prefab(string name)
        {
            return new GameObject(name) { prefab = true };
        }

        public static List<T> live<T>() where T : Component
        {
            return components.OfType<T>().Where(c => c.gameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabled)).ToList();
        }

        public static void reset()
        {
            foreach (Component c in components)
            {
                c.destroyed = c.gameObject.destroyed = true;
            }
            components.Clear();
            routines.Clear();
            invokes.Clear();
            destroys.Clear();
            touching.Clear();
            time = 0;
            frameCount = 0;
        }

        public static void run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / deltaTime); i++)
            {
                frame();
            }
        }

        public static void frame()
        {
            frameCount++;
            time += deltaTime;
            foreach (MonoBehaviour b in live<MonoBehaviour>().Where(b => !b.started))
            {
                b.started = true;
                call(b, "Start");
            }
            send("FixedUpdate");
            physics();
            send("Update");
            foreach (Routine r in routines.ToList())
            {
                if (!r.stopped && r.frame < frameCount && time >= r.wake - 0.0001f && r.owner.gameObject.activeInHierarchy)
                {
                    step(r);
                }
            }
            routines.RemoveAll(r => r.stopped || !r.owner.gameObject.activeInHierarchy);
            foreach (var i in invokes.Where(i => time >= i.due - 0.0001f).ToList())
            {
                invokes.Remove(i);
                if (!i.owner.destroyed)
                {
                    method(i.owner, i.method).Invoke(i.owner, null);
                }
            }
            foreach (GameObject g in destroys.ToList())
            {
                g.transform.parent = null;
                remove(g);
            }
            destroys.Clear();
        }

        private static void physics()
        {
            foreach (Rigidbody2D body in live<Rigidbody2D>())
            {
                // Bodies move only by their velocity, with no gravity, drag or collision response.
                // A dynamic Unity Rigidbody2D falls under gravity by default.
                body.transform.position += body.velocity * deltaTime;
            }
            List<BoxCollider2D> colliders = live<BoxCollider2D>();
            var now = new HashSet<(BoxCollider2D, BoxCollider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    BoxCollider2D a = colliders[i], b = colliders[j];
                    if ((a.GetComponent<Rigidbody2D>() != null || b.GetComponent<Rigidbody2D>() != null) && a.overlaps(b))
                    {
                        now.Add((a, b));
                    }
                }
            }
            foreach (var (a, b) in now.Where(p => !touching.Contains(p)).ToList())
            {
                if (a.enabled && b.enabled)
                {
                    // Every new overlap is reported as OnTriggerEnter2D whether or not the
                    // collider is a trigger, and nothing is sent when an overlap ends. Unity sends
                    // OnCollisionEnter2D for solid colliders and also sends exit messages.
                    send(a.gameObject, "OnTriggerEnter2D", b);
                    send(b.gameObject, "OnTriggerEnter2D", a);
                }
            }
            touching = now;
        }

        private static void send(string name)
        {
            foreach (MonoBehaviour b in live<MonoBehaviour>())
            {
                if (b.gameObject.activeInHierarchy && b.enabled)
                {
                    call(b, name);
                }
            }
        }

        private static void send(GameObject g, string name, object argument)
        {
            foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToList())
            {
                method(b, name)?.Invoke(b, new[] { argument });
            }
        }

        private static void call(MonoBehaviour b, string name)
        {
            method(b, name)?.Invoke(b, null);
        }

        internal static MethodInfo method(MonoBehaviour b, string name)
        {
            return b.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        }

        // Awake, once, for each component of an active object below g.
        internal static void awake(GameObject g)
        {
            if (!g.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in g.components.Where(c => !c.awoken).ToList())
            {
                c.awoken = true;
                if (c is MonoBehaviour b)
                {
                    call(b, "Awake");
                }
            }
            foreach (Transform child in g.transform.children.ToList())
            {
                awake(child.gameObject);
            }
        }

        internal static void startCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            Routine r = new Routine { owner = owner, body = body };
            routines.Add(r);
            step(r);
        }

        private static void step(Routine r)
        {
            if (!r.body.MoveNext())
            {
                r.stopped = true;
                return;
            }
            r.frame = frameCount;
            // Only WaitForSeconds delays a routine beyond the next frame. A yielded IEnumerator is
            // not run as a nested coroutine, as Unity would run it.
            r.wake = time + (r.body.Current is WaitForSeconds w ? w.seconds : 0);
        }

        internal static void stopCoroutines(MonoBehaviour owner)
        {
            routines.Where(r => r.owner == owner).ToList().ForEach(r => r.stopped = true);
        }

        internal static void invoke(MonoBehaviour owner, string name, float delay)
        {
            invokes.Add((owner, name, time + delay));
        }

        internal static void destroy(GameObject g)
        {
            destroys.Add(g);
        }

        private static void remove(GameObject g)
        {
            g.destroyed = true;
            foreach (Component c in g.components)
            {
                c.destroyed = true;
                components.Remove(c);
            }
            foreach (Transform child in g.transform.children)
            {
                remove(child.gameObject);
            }
        }

        // Instantiate: the whole object with its children and components, fields copied and
        // references inside the copied hierarchy pointed at the copies; then Awake.
        internal static GameObject copy(GameObject original, Vector3 position)
        {
            var map = new Dictionary<Object, Object>();
            GameObject root = clone(original, null, map);
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
            {
                for (Type t = pair.Key.GetType(); t != typeof(Component); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object value = f.GetValue(pair.Key);
                        // Every field is copied, private and unserialized ones included, and a
                        // list or array field ends up shared with the original. Unity's
                        // Instantiate copies only serialized fields and gives the copy its own
                        // lists.
                        f.SetValue(pair.Value, value is Object o && map.ContainsKey(o) ? map[o] : value);
                    }
                }
            }
            root.transform.position = position;
            awake(root);
            return root;
        }

        private static GameObject clone(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject g = new GameObject(parent == null ? original.name + "(Clone)" : original.name)
            {
                tag = original.tag,
                layer = original.layer
            };
            g.SetActive(original.activeSelf);
            g.transform.parent = parent;
            g.transform.localPosition = original.transform.localPosition;
            g.transform.eulerAngles = original.transform.eulerAngles;
            g.transform.localScale = original.transform.localScale;
            map[original] = g;
            map[original.transform] = g.transform;
            foreach (Component c in original.components.Where(c => !(c is Transform)))
            {
                map[c] = g.attach((Component)Activator.CreateInstance(c.GetType()));
            }
            foreach (Transform child in original.transform.children)
            {
                clone(child.gameObject, g.transform, map);
            }
            return g;
        }
    }
}
