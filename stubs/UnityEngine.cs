// Stand-in for the Unity engine: the members that the scripts, the example and the tests call, and a plain player loop.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using N = System.Numerics;

namespace UnityEngine.Serialization { }

namespace UnityEngine.Rendering { }

namespace UnityEngine
{
    public enum Space { World, Self }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public float this[int index] => index == 0 ? x : y;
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

        public static float Magnitude(Vector3 vector) => MathF.Sqrt(vector.x * vector.x + vector.y * vector.y + vector.z * vector.z);

        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
    }

    public struct Quaternion
    {
        private N.Quaternion value;

        /// <summary>
        /// Turns z degrees about z, then x about x, then y about y.
        /// </summary>
        public static Quaternion Euler(Vector3 euler) => new Quaternion
        {
            value = N.Quaternion.CreateFromYawPitchRoll(euler.y * Mathf.Deg2Rad, euler.x * Mathf.Deg2Rad, euler.z * Mathf.Deg2Rad)
        };

        /// <summary>
        /// Unity's product does not normalize its result; this stub normalizes after every
        /// multiply.
        /// </summary>
        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion { value = N.Quaternion.Normalize(a.value * b.value) };

        public static Vector3 operator *(Quaternion rotation, Vector3 point)
        {
            N.Vector3 turned = N.Vector3.Transform(new N.Vector3(point.x, point.y, point.z), rotation.value);
            return new Vector3(turned.X, turned.Y, turned.Z);
        }

        /// <summary>
        /// The angles that Euler takes back, each in [0, 360); x lies within 90 degrees of 0.
        /// </summary>
        public Vector3 eulerAngles
        {
            get
            {
                Vector3 forward = this * new Vector3(0f, 0f, 1f);
                Vector3 right = this * new Vector3(1f, 0f, 0f);
                Vector3 up = this * new Vector3(0f, 1f, 0f);
                float x = MathF.Asin(Math.Clamp(-forward.y, -1f, 1f));
                float y = MathF.Atan2(forward.x, forward.z);
                float z = MathF.Atan2(right.y, up.y);
                if (MathF.Abs(forward.y) > 0.9999f)
                {
                    // Facing straight up or down, yaw and roll turn about the same axis: all goes to yaw.
                    y = MathF.Atan2(-right.z, right.x);
                    z = 0f;
                }
                return new Vector3(Degrees(x), Degrees(y), Degrees(z));
            }
        }

        private static float Degrees(float radians) => (radians / Mathf.Deg2Rad % 360f + 360f) % 360f;
    }

    public static class Mathf
    {
        public const float Deg2Rad = MathF.PI / 180f;

        public static float Sin(float f) => MathF.Sin(f);

        public static float Cos(float f) => MathF.Cos(f);

        public static float Abs(float f) => MathF.Abs(f);

        public static float Min(float a, float b) => MathF.Min(a, b);
    }

    public static class Random
    {
        private static readonly System.Random generator = new System.Random();

        /// <summary>
        /// Unity's float Range can return the maximum itself; NextDouble stays below 1, so this
        /// stub never does.
        /// </summary>
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)generator.NextDouble() * (maxInclusive - minInclusive);
    }

    public static class Time
    {
        /// <summary>
        /// Fixed at 0.02 seconds in this stub, where Unity gives the measured length of the last
        /// frame, so distances over a given number of frames come out the same on every run.
        /// </summary>
        public static float deltaTime => 0.02f;

        public static float time { get; internal set; }
    }

    public static class Debug
    {
        /// <summary>
        /// Writes to standard output in this stub, where Unity sends the message to its console and
        /// log file.
        /// </summary>
        public static void Log(object message) => Console.WriteLine(message);
    }

    public class GameObject
    {
        private readonly List<Component> components = new List<Component>();

        public Transform transform { get; }

        public GameObject()
        {
            transform = AddComponent<Transform>();
            PlayerLoop.objects.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

        internal IEnumerable<MonoBehaviour> Behaviours() => components.OfType<MonoBehaviour>();
    }

    public class Component
    {
        internal GameObject gameObject;

        public Transform transform => gameObject.transform;

        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
        internal bool started;
    }

    /// <summary>
    /// Objects have no parents here, so local values are the world values.
    /// </summary>
    public class Transform : Component
    {
        public Vector3 position { get; set; }

        public Quaternion rotation { get; set; } = Quaternion.Euler(new Vector3());

        public Vector3 localPosition { get => position; set => position = value; }

        public Vector3 eulerAngles => rotation.eulerAngles;

        public Vector3 localEulerAngles { get => eulerAngles; set => rotation = Quaternion.Euler(value); }

        public void Translate(float x, float y, float z, Space relativeTo)
        {
            Vector3 move = new Vector3(x, y, z);
            position += relativeTo == Space.Self ? rotation * move : move;
        }

        public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo = Space.Self)
        {
            Quaternion turn = Quaternion.Euler(new Vector3(xAngle, yAngle, zAngle));
            rotation = relativeTo == Space.Self ? rotation * turn : turn * rotation;
        }
    }

    public class TextMesh : Component
    {
        public string text;
    }

    public class LineRenderer : Component
    {
        private Vector3[] positions = new Vector3[0];

        public int positionCount { get => positions.Length; set => Array.Resize(ref positions, value); }

        public void SetPositions(Vector3[] points) => Array.Copy(points, positions, Math.Min(points.Length, positions.Length));

        public Vector3 GetPosition(int index) => positions[index];
    }

    public class ScriptableObject
    {
    }

    public class Texture2D
    {
    }

    /// <summary>
    /// Plays frames as the engine does: each behaviour's Start once before its first Update, then Update,
    /// with Time advanced by deltaTime; OnDestroy when the objects are destroyed. An exception thrown from
    /// one of them is printed and play goes on.
    /// </summary>
    public static class PlayerLoop
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();

        public static void Play(int frames)
        {
            for (int n = 0; n < frames; n++)
            {
                Time.time += Time.deltaTime;
                foreach (MonoBehaviour behaviour in Behaviours().Where(b => !b.started))
                {
                    behaviour.started = true;
                    Call(behaviour, "Start");
                }
                foreach (MonoBehaviour behaviour in Behaviours())
                {
                    Call(behaviour, "Update");
                }
            }
        }

        public static void DestroyAll()
        {
            foreach (MonoBehaviour behaviour in Behaviours())
            {
                Call(behaviour, "OnDestroy");
            }
            objects.Clear();
        }

        private static List<MonoBehaviour> Behaviours() => objects.SelectMany(o => o.Behaviours()).ToList();

        private static void Call(MonoBehaviour behaviour, string method)
        {
            try
            {
                behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(behaviour, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.Log(e.InnerException);
            }
        }
    }
}
