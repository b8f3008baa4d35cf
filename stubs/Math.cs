// Stand-in for Unity, written from the calls that src/ makes: vectors, rotations, bounds, rays,
// colours, Mathf (with 2-D gradient noise) and Random.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// These are plain value types and math helpers with the arithmetic the game calls. Mathf's
    /// noise draws on one table of 256 lattice values, shuffled once with the fixed seed 256, so
    /// the same noise comes back on every run. Random draws from one shared generator, which
    /// InitState replaces with a seeded one.
    /// </summary>
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static implicit operator Vector3(Vector2 v)
        {
            return new Vector3(v.x, v.y, 0);
        }

        public static implicit operator Vector2(Vector3 v)
        {
            return new Vector2(v.x, v.y);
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

        public static Vector3 zero
        {
            get { return new Vector3(0, 0, 0); }
        }

        public float sqrMagnitude
        {
            get { return x * x + y * y + z * z; }
        }

        public float magnitude
        {
            get { return (float)Math.Sqrt(sqrMagnitude); }
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        public static Vector3 operator *(Vector3 a, float d)
        {
            return new Vector3(a.x * d, a.y * d, a.z * d);
        }

        public static Vector3 operator /(Vector3 a, float d)
        {
            return new Vector3(a.x / d, a.y / d, a.z / d);
        }

        public static float Dot(Vector3 a, Vector3 b)
        {
            return a.x * b.x + a.y * b.y + a.z * b.z;
        }

        public static Vector3 Cross(Vector3 a, Vector3 b)
        {
            return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        }

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            return a + (b - a) * Mathf.Clamp(t, 0, 1);
        }

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            Vector3 toTarget = target - current;
            float distance = toTarget.magnitude;
            return distance <= maxDistanceDelta ? target : current + toTarget / distance * maxDistanceDelta;
        }

        public override string ToString()
        {
            return $"({x:0.00}, {y:0.00}, {z:0.00})";
        }
    }

    public struct Vector3Int
    {
        public int x;
        public int y;
        public int z;

        public Vector3Int(int x, int y, int z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }

    /// <summary>
    /// A unit quaternion; Euler turns about Z, then X, then Y, as Unity's.
    /// </summary>
    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity
        {
            get { return new Quaternion(0, 0, 0, 1); }
        }

        public static Quaternion Euler(float x, float y, float z)
        {
            return AngleAxis(y, 0, 1, 0) * AngleAxis(x, 1, 0, 0) * AngleAxis(z, 0, 0, 1);
        }

        private static Quaternion AngleAxis(float degrees, float ax, float ay, float az)
        {
            double half = degrees * Math.PI / 360;
            float s = (float)Math.Sin(half);
            return new Quaternion(ax * s, ay * s, az * s, (float)Math.Cos(half));
        }

        public static Quaternion Inverse(Quaternion q)
        {
            return new Quaternion(-q.x, -q.y, -q.z, q.w);
        }

        public static Quaternion operator *(Quaternion a, Quaternion b)
        {
            return new Quaternion(
                a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
                a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
                a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            Vector3 axis = new Vector3(q.x, q.y, q.z);
            Vector3 t = Vector3.Cross(axis, v) * 2;
            return v + t * q.w + Vector3.Cross(axis, t);
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public static Color red
        {
            get { return new Color { r = 1, a = 1 }; }
        }
    }

    public struct Rect
    {
        public float width;
        public float height;
    }

    public struct Bounds
    {
        public Vector3 center;
        public Vector3 size;

        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            this.size = size;
        }

        public Vector3 extents
        {
            get { return size / 2; }
        }
    }

    /// <summary>
    /// Integer bounds as Unity's: xMax and yMax lie one past the last cell.
    /// </summary>
    public struct BoundsInt
    {
        public Vector3Int position;
        public Vector3Int size;

        public BoundsInt(Vector3Int position, Vector3Int size)
        {
            this.position = position;
            this.size = size;
        }

        public int xMin { get { return position.x; } }
        public int yMin { get { return position.y; } }
        public int xMax { get { return position.x + size.x; } }
        public int yMax { get { return position.y + size.y; } }

        /// <summary>
        /// Every cell, x fastest, then y, then z.
        /// </summary>
        public IEnumerable<Vector3Int> allPositionsWithin
        {
            get
            {
                for (int z = position.z; z < position.z + size.z; z++)
                {
                    for (int y = yMin; y < yMax; y++)
                    {
                        for (int x = xMin; x < xMax; x++)
                        {
                            yield return new Vector3Int(x, y, z);
                        }
                    }
                }
            }
        }
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction / direction.magnitude;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector2 textureCoord;
    }

    public static class Mathf
    {
        private static readonly int[] permutation = Shuffled(256);

        public static float Min(float a, float b)
        {
            return a < b ? a : b;
        }

        public static int Max(int a, int b)
        {
            return a > b ? a : b;
        }

        public static float Abs(float f)
        {
            return Math.Abs(f);
        }

        public static float Clamp(float value, float min, float max)
        {
            return value < min ? min : value > max ? max : value;
        }

        public static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * Clamp(t, 0, 1);
        }

        /// <summary>
        /// 2-D gradient noise on a unit lattice, from 0 to 1: the same input gives the same value,
        /// and whole-number inputs give 0.5.
        /// </summary>
        public static float PerlinNoise(float x, float y)
        {
            int cellX = (int)Math.Floor(x);
            int cellY = (int)Math.Floor(y);
            float fx = x - cellX;
            float fy = y - cellY;
            float u = Fade(fx);
            float v = Fade(fy);
            float bottom = Lerp(Gradient(cellX, cellY, fx, fy), Gradient(cellX + 1, cellY, fx - 1, fy), u);
            float top = Lerp(Gradient(cellX, cellY + 1, fx, fy - 1), Gradient(cellX + 1, cellY + 1, fx - 1, fy - 1), u);
            return Clamp((Lerp(bottom, top, v) + 1) / 2, 0, 1);
        }

        private static float Fade(float t)
        {
            return t * t * t * (t * (t * 6 - 15) + 10);
        }

        /// <summary>
        /// The lattice point's gradient, one of the axes or diagonals, dotted with the offset to it.
        /// </summary>
        private static float Gradient(int cellX, int cellY, float dx, float dy)
        {
            int hash = permutation[(permutation[cellX & 255] + cellY) & 255] & 7;
            float gx = hash < 4 ? ((hash & 1) == 0 ? 1 : -1) : (hash == 4 ? 1 : hash == 5 ? -1 : 0);
            float gy = hash < 4 ? ((hash & 2) == 0 ? 1 : -1) : (hash == 6 ? 1 : hash == 7 ? -1 : 0);
            return gx * dx + gy * dy;
        }

        private static int[] Shuffled(int count)
        {
            int[] values = new int[count];
            System.Random shuffle = new System.Random(count);
            for (int i = 0; i < count; i++)
            {
                values[i] = i;
            }
            for (int i = count - 1; i > 0; i--)
            {
                int j = shuffle.Next(i + 1);
                (values[i], values[j]) = (values[j], values[i]);
            }
            return values;
        }
    }

    public static class Random
    {
        private static System.Random generator = new System.Random();

        public static void InitState(int seed)
        {
            generator = new System.Random(seed);
        }

        /// <summary>
        /// max is excluded, as Unity's.
        /// </summary>
        public static int Range(int min, int max)
        {
            return max > min ? generator.Next(min, max) : min;
        }

        public static float Range(float min, float max)
        {
            // NextDouble is below 1, so the result never reaches max, unlike Unity, whose float
            // Range includes max.
            return min + (float)generator.NextDouble() * (max - min);
        }

        public static float value
        {
            // This is never 1 here, unlike Unity's Random.value, which includes 1.
            get { return (float)generator.NextDouble(); }
        }
    }
}
