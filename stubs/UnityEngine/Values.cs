// Stand-in for the Unity engine's value types and small services: Vector3, Color, Bounds, Mathf,
// Random, Debug, Application and the SerializeField and RequireComponent attributes.
using System;
using System.IO;

namespace UnityEngine
{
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

        public static Vector3 zero => new Vector3(0f, 0f, 0f);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white => new Color(1f, 1f, 1f, 1f);
    }

    public struct Bounds
    {
        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            min = center - new Vector3(size.x / 2, size.y / 2, size.z / 2);
            max = center + new Vector3(size.x / 2, size.y / 2, size.z / 2);
        }

        public Vector3 center { get; }
        public Vector3 min { get; }
        public Vector3 max { get; }

        public bool Contains(Vector3 point)
        {
            return min.x <= point.x && point.x <= max.x && min.y <= point.y && point.y <= max.y
                && min.z <= point.z && point.z <= max.z;
        }
    }

    public static class Mathf
    {
        public static int FloorToInt(float f) => (int)Math.Floor(f);
        public static float Pow(float f, float p) => (float)Math.Pow(f, p);
        public static float Sqrt(float f) => (float)Math.Sqrt(f);
    }

    public static class Random
    {
        static System.Random random = new System.Random();

        /// <summary>
        /// The same seed gives the same draws.
        /// </summary>
        public static void InitState(int seed)
        {
            random = new System.Random(seed);
        }

        /// <summary>
        /// A float from min up to, not including, max.
        /// </summary>
        public static float Range(float min, float max)
        {
            // Unity's float Random.Range can also return max, which this stub never does.
            return min + (float)random.NextDouble() * (max - min);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    /// <summary>
    /// Unity's persistentDataPath is read-only; this stub lets tests set it.
    /// </summary>
    public static class Application
    {
        /// <summary>
        /// An existing per-user folder for saves; tests point it elsewhere.
        /// </summary>
        public static string persistentDataPath { get; set; } = Directory.CreateDirectory(Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create),
            "unity-puzzle")).FullName;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class RequireComponent : Attribute
    {
        /// <summary>
        /// The type argument is ignored here, while Unity adds the required component
        /// automatically.
        /// </summary>
        public RequireComponent(Type type)
        {
        }
    }
}
