// Stand-in for the Unity engine: vectors, rotations in Unity's order (z, then x, then y, in degrees)
// and random numbers, with the arithmetic handed to System.Numerics.
using System;
using Vec = System.Numerics.Vector3;
using Rot = System.Numerics.Quaternion;

namespace UnityEngine {
    public struct Vector3 {
        public float x, y, z;

        public Vector3(float x, float y, float z) {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        /// <summary>
        /// A zero vector normalizes to NaNs here; Unity gives the zero vector.
        /// </summary>
        public Vector3 normalized => (Vector3)Vec.Normalize(this);

        public static implicit operator Vec(Vector3 v) => new Vec(v.x, v.y, v.z);
        public static explicit operator Vector3(Vec v) => new Vector3(v.X, v.Y, v.Z);
        public static Vector3 operator +(Vector3 a, Vector3 b) => (Vector3)((Vec)a + b);
        public static Vector3 operator -(Vector3 a, Vector3 b) => (Vector3)((Vec)a - b);
        public static Vector3 operator *(Vector3 a, float d) => (Vector3)((Vec)a * d);
    }

    public struct Quaternion {
        const float Radians = MathF.PI / 180;
        public float x, y, z, w;

        public Quaternion(float x, float y, float z, float w) {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        public static implicit operator Rot(Quaternion q) => new Rot(q.x, q.y, q.z, q.w);
        static Quaternion From(Rot q) => new Quaternion(q.X, q.Y, q.Z, q.W);

        public static Quaternion Euler(float x, float y, float z) => From(Rot.CreateFromYawPitchRoll(y * Radians, x * Radians, z * Radians));
        public static Quaternion Euler(Vector3 euler) => Euler(euler.x, euler.y, euler.z);
        public static Quaternion Slerp(Quaternion a, Quaternion b, float t) => From(Rot.Slerp(a, b, Math.Clamp(t, 0, 1)));
        public static Quaternion Inverse(Quaternion q) => From(Rot.Inverse(q));
        public static Quaternion operator *(Quaternion a, Quaternion b) => From((Rot)a * b);

        // Angles from 0 to 360, read back in the order Euler builds them.
        public Vector3 eulerAngles {
            get {
                float ax = MathF.Asin(Math.Clamp(-2 * (y * z - w * x), -1, 1));
                float ay = MathF.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y));
                float az = MathF.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z));
                return new Vector3(Degrees(ax), Degrees(ay), Degrees(az));
            }
        }

        static float Degrees(float radians) => (radians / Radians + 360) % 360;
    }

    public static class Random {
        static readonly System.Random random = new System.Random();

        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
    }
}
