// Stand-in for the parts of the Unity engine (UnityEngine, UnityEngine.Networking and UnityEngine.UI)
// that the scripts in src/ and the start call. It is not the engine: it draws nothing and runs no
// physics; the start sets each frame's input and time and sends the scripts' messages.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        // Equal when less than 1e-5 apart, as in the engine.
        public static bool operator ==(Vector3 a, Vector3 b) { Vector3 d = a - b; return d.x * d.x + d.y * d.y + d.z * d.z < 1e-10f; }
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        public override bool Equals(object o) => o is Vector3 v && x == v.x && y == v.y && z == v.z;
        public override int GetHashCode() => (x, y, z).GetHashCode();
        public override string ToString() => Format(x, y, z);
        internal static string Format(params float[] v) => "(" + string.Join(", ", v.Select(f => f.ToString("F1", CultureInfo.InvariantCulture))) + ")";
    }

    public struct Vector2
    {
        public float x, y;
        public static implicit operator Vector2(Vector3 v) => new Vector2 { x = v.x, y = v.y };
        public override string ToString() => Vector3.Format(x, y);
    }

    public struct Quaternion
    {
        // Held in doubles, so that turns by whole multiples of 90 degrees come back exact.
        double x, y, z, w;
        Quaternion(double x, double y, double z, double w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public static Quaternion identity => new Quaternion(0, 0, 0, 1);
        public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);
        // Turns z degrees about z, then x about x, then y about y.
        public static Quaternion Euler(float x, float y, float z) => About(y, 1) * About(x, 0) * About(z, 2);
        public static Quaternion Euler(Vector3 euler) => Euler(euler.x, euler.y, euler.z);
        static Quaternion About(double degrees, int axis)
        {
            double s = Math.Sin(degrees * Math.PI / 360);
            return new Quaternion(axis == 0 ? s : 0, axis == 1 ? s : 0, axis == 2 ? s : 0, Math.Cos(degrees * Math.PI / 360));
        }
        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
            a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            Quaternion r = q * new Quaternion(v.x, v.y, v.z, 0) * Inverse(q);
            return new Vector3((float)r.x, (float)r.y, (float)r.z);
        }
        // The angles that Euler takes, each in [0, 360); z is 0 when x is at plus or minus 90.
        public Vector3 eulerAngles
        {
            get
            {
                double m12 = 2 * (y * z - w * x), m20 = 2 * (x * z - w * y), m00 = 1 - 2 * (y * y + z * z);
                if (Math.Abs(m12) > 0.999999)
                    return new Vector3(Degrees(-Math.Sign(m12) * Math.PI / 2), Degrees(Math.Atan2(-m20, m00)), 0);
                return new Vector3(Degrees(Math.Asin(-m12)), Degrees(Math.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y))),
                    Degrees(Math.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z))));
            }
        }
        static float Degrees(double radians)
        {
            float d = (float)((radians * 180 / Math.PI % 360 + 360) % 360);
            return d >= 360 ? 0 : d;
        }
    }

    public class Transform
    {
        public Transform parent;
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.position + parent.rotation * localPosition; }
            set { localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position); }
        }
        public Quaternion rotation
        {
            get { return parent == null ? localRotation : parent.rotation * localRotation; }
            set { localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
        }
        public Vector3 forward => rotation * new Vector3(0, 0, 1);
        public void Rotate(float x, float y, float z) { localRotation = localRotation * Quaternion.Euler(x, y, z); }
        public void Translate(float x, float y, float z) { position = position + rotation * new Vector3(x, y, z); }
    }

    public class Object
    {
        public string name;
        // Copies a game object, with its tag, place, turn and components, into the scene.
        public static GameObject Instantiate(GameObject original)
        {
            GameObject copy = new GameObject(original.name + "(Clone)") { tag = original.tag };
            copy.transform.position = original.transform.position;
            copy.transform.rotation = original.transform.rotation;
            foreach (Component c in original.components)
                copy.components.Add(c.CopyTo(copy));
            return copy;
        }
        public static void Destroy(Object obj) { GameObject.live.Remove(obj as GameObject); }
    }

    public class GameObject : Object
    {
        // The objects in the scene: new ones and copies join it, Destroy takes them out.
        public static readonly List<GameObject> live = new List<GameObject>();
        public string tag = "Untagged";
        public readonly Transform transform = new Transform();
        internal readonly List<Component> components = new List<Component>();
        public GameObject(string name) { this.name = name; live.Add(this); }
        public bool activeSelf { get; private set; } = true;
        public void SetActive(bool value) { activeSelf = value; }
        public bool CompareTag(string tag) => this.tag == tag;
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T { gameObject = this };
            components.Add(c);
            return c;
        }
        // Calls the named message, private or not, on every behaviour of this object that has it.
        public void SendMessage(string methodName, object value = null)
        {
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList())
            {
                MethodInfo m = b.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                m?.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { value });
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public bool CompareTag(string tag) => gameObject.CompareTag(tag);
        internal Component CopyTo(GameObject copy)
        {
            Component c = (Component)MemberwiseClone();
            c.gameObject = copy;
            return c;
        }
    }

    public class Behaviour : Component { public bool enabled = true; }
    public class MonoBehaviour : Behaviour { }
    public class Light : Behaviour { }
    public class MeshRenderer : Component { public bool enabled = true; }
    public class Collider : Component { }
    public class Rigidbody : Component { public Vector3 velocity; }
    public class Collision { public Collider collider; }

    public enum KeyCode { LeftShift }

    public static class Input
    {
        static HashSet<string> held = new HashSet<string>(), before = held;
        // Where the mouse is, in pixels; the start sets it.
        public static Vector3 mousePosition;
        // Begins a frame in which just these keys and mouse buttons ("mouse0", "mouse1") are held.
        public static void SetFrame(params string[] keys) { before = held; held = new HashSet<string>(keys); }
        public static bool GetKey(string name) => held.Contains(name);
        public static bool GetKey(KeyCode key) => held.Contains(key.ToString());
        public static bool GetKeyDown(string name) => held.Contains(name) && !before.Contains(name);
        public static bool GetMouseButtonDown(int button) => GetKeyDown("mouse" + button);
    }

    // Set by the start at the beginning of each frame.
    public static class Time { public static float time, deltaTime; }
    public static class Cursor { public static bool visible = true; }
    public static class Debug { public static void Log(object message) { Console.Error.WriteLine(message); } }
    public static class Mathf { public static float Round(float f) => (float)Math.Round(f); }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        public static int Range(int min, int max) => random.Next(min, max);
    }
}

namespace UnityEngine.Networking
{
    public class NetworkBehaviour : MonoBehaviour
    {
        // True on the player that this game runs; whoever spawns it sets it, as there is no network here.
        public bool isLocalPlayer;
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour { public string text; }
}
