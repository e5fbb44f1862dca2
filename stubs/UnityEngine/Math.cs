// Stand-in for the Unity engine: the vector, rotation and math types that the scripts call.
// System.Numerics does the rotation sums; angles are in degrees, as in Unity.
using System;
using Num = System.Numerics;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }

        public static Vector2 zero => new Vector2(0, 0);
        public float sqrMagnitude => x * x + y * y;

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public override string ToString() => $"({x:0.##}, {y:0.##})";
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);
        public float sqrMagnitude => x * x + y * y + z * z;
        public float magnitude => MathF.Sqrt(sqrMagnitude);
        public Vector3 normalized => magnitude > 1e-5f ? this * (1 / magnitude) : zero;

        public static Vector3 Cross(Vector3 a, Vector3 b) => Of(Num.Vector3.Cross(a.N, b.N));

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public override string ToString() => $"({x:0.##}, {y:0.##}, {z:0.##})";

        internal Num.Vector3 N => new Num.Vector3(x, y, z);
        internal static Vector3 Of(Num.Vector3 v) => new Vector3(v.X, v.Y, v.Z);
    }

    public struct Quaternion
    {
        public float x, y, z, w;

        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        /// <summary>
        /// Rotates about z, then x, then y, as Unity does.
        /// </summary>
        public static Quaternion Euler(float x, float y, float z) =>
            Of(Num.Quaternion.CreateFromYawPitchRoll(y * Mathf.Deg2Rad, x * Mathf.Deg2Rad, z * Mathf.Deg2Rad));
        public static Quaternion Euler(Vector3 euler) => Euler(euler.x, euler.y, euler.z);
        public static Quaternion AngleAxis(float angle, Vector3 axis) =>
            Of(Num.Quaternion.CreateFromAxisAngle(Num.Vector3.Normalize(axis.N), angle * Mathf.Deg2Rad));
        public static Quaternion Inverse(Quaternion q) => Of(Num.Quaternion.Inverse(q.N));
        public static Quaternion SlerpUnclamped(Quaternion a, Quaternion b, float t) => Of(Num.Quaternion.Slerp(a.N, b.N, t));

        /// <summary>
        /// The rotation that turns forward onto the given direction and up as near to the given up as it can.
        /// </summary>
        public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
        {
            // A zero forward, or one parallel to upwards, normalizes a zero vector and gives NaN
            // here; Unity returns identity for a zero forward.
            var f = Num.Vector3.Normalize(forward.N);
            var r = Num.Vector3.Normalize(Num.Vector3.Cross(upwards.N, f));
            var u = Num.Vector3.Cross(f, r);
            return Of(Num.Quaternion.CreateFromRotationMatrix(new Num.Matrix4x4(r.X, r.Y, r.Z, 0, u.X, u.Y, u.Z, 0, f.X, f.Y, f.Z, 0, 0, 0, 0, 1)));
        }

        /// <summary>
        /// Euler angles in Unity's order, each read back between 0 and 360.
        /// </summary>
        public Vector3 eulerAngles
        {
            get {
                Vector3 f = this * Vector3.forward, r = this * new Vector3(1, 0, 0), u = this * Vector3.up;
                return new Vector3(Wrap(Math.Asin(Math.Clamp(-f.y, -1, 1))), Wrap(Math.Atan2(f.x, f.z)), Wrap(Math.Atan2(r.y, u.y)));
            }
        }

        static float Wrap(double radians)
        {
            double degrees = radians * 180 / Math.PI % 360;
            float wrapped = (float)(degrees < 0 ? degrees + 360 : degrees);
            return wrapped >= 360 ? 0 : wrapped;
        }

        public static Quaternion operator *(Quaternion a, Quaternion b) => Of(a.N * b.N);
        public static Vector3 operator *(Quaternion q, Vector3 v) => Vector3.Of(Num.Vector3.Transform(v.N, q.N));

        Num.Quaternion N => new Num.Quaternion(x, y, z, w);
        static Quaternion Of(Num.Quaternion q) => new Quaternion(q.X, q.Y, q.Z, q.W);
    }

    public static class Mathf
    {
        public const float Deg2Rad = MathF.PI / 180f;

        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
        public static float Clamp01(float value) => Clamp(value, 0, 1);
        public static float Abs(float f) => MathF.Abs(f);
        public static float Sign(float f) => f >= 0 ? 1 : -1;
        public static float Sin(float f) => MathF.Sin(f);
        public static float Cos(float f) => MathF.Cos(f);
        public static float Ceil(float f) => MathF.Ceiling(f);

        /// <summary>
        /// Moves toward the target as a critically damped spring with the given smooth time,
        /// solved exactly over one frame; the target is drawn to within maxSpeed * smoothTime.
        /// </summary>
        public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime, float maxSpeed)
        {
            float omega = 2f / smoothTime, dt = Time.deltaTime;
            float offset = Clamp(current - target, -maxSpeed * smoothTime, maxSpeed * smoothTime);
            float a = currentVelocity + omega * offset;
            float decay = MathF.Exp(-omega * dt);
            currentVelocity = (currentVelocity - omega * a * dt) * decay;
            // Unity's SmoothDamp approximates the exponential with a polynomial and, when a step
            // would pass the target, stops on it with zero velocity; this stub uses the exact
            // exponential and has no such check.
            return current - offset + (offset + a * dt) * decay;
        }

        /// <summary>
        /// SmoothDamp toward the nearest turn of the target angle.
        /// </summary>
        public static float SmoothDampAngle(float current, float target, ref float currentVelocity, float smoothTime, float maxSpeed)
        {
            // At exactly 180 degrees apart this gives -180, e.g. current 0, target 180: (180 % 360
            // + 540) % 360 - 180 = -180, where Unity's DeltaAngle gives +180, so the two turn
            // opposite ways.
            float delta = ((target - current) % 360 + 540) % 360 - 180;
            return SmoothDamp(current, current + delta, ref currentVelocity, smoothTime, maxSpeed);
        }
    }

    public static class Random
    {
        static readonly System.Random _random = new System.Random();

        public static Vector3 insideUnitSphere
        {
            get {
                while (true) {
                    var v = new Vector3((float)_random.NextDouble() * 2 - 1, (float)_random.NextDouble() * 2 - 1, (float)_random.NextDouble() * 2 - 1);
                    if (v.sqrMagnitude <= 1) return v;
                }
            }
        }
    }
}
