// A stand-in for the Unity engine: transforms with parents, local and world positions, rotation and scale.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A rotation, used inside the stand-in only.</summary>
    internal struct Rotation
    {
        public double w, x, y, z;
        public static readonly Rotation identity = new Rotation { w = 1 };

        public static Rotation AngleAxis(double degrees, Vector3 axis)
        {
            Vector3 n = axis.normalized;
            double half = degrees * Math.PI / 360, s = Math.Sin(half);
            return new Rotation { w = Math.Cos(half), x = n.x * s, y = n.y * s, z = n.z * s };
        }

        /// <summary>Unity's order: z first, then x, then y.</summary>
        public static Rotation Euler(Vector3 e) =>
            AngleAxis(e.y, new Vector3(0, 1, 0)) * AngleAxis(e.x, new Vector3(1, 0, 0)) * AngleAxis(e.z, new Vector3(0, 0, 1));

        public static Rotation operator *(Rotation a, Rotation b) => new Rotation
        {
            w = a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z,
            x = a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            y = a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            z = a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
        };

        public Rotation Inverse => new Rotation { w = w, x = -x, y = -y, z = -z };

        public static Vector3 operator *(Rotation q, Vector3 v)
        {
            Rotation r = q * new Rotation { x = v.x, y = v.y, z = v.z } * q.Inverse;
            return new Vector3((float)r.x, (float)r.y, (float)r.z);
        }

        public Vector3 EulerAngles()
        {
            double sinX = 2 * (w * x - y * z);
            double ex = Math.Abs(sinX) >= 1 ? Math.PI / 2 * Math.Sign(sinX) : Math.Asin(sinX);
            double ey = Math.Atan2(2 * (w * y + x * z), 1 - 2 * (x * x + y * y));
            double ez = Math.Atan2(2 * (w * z + x * y), 1 - 2 * (x * x + z * z));
            return new Vector3(Degrees(ex), Degrees(ey), Degrees(ez));
        }

        static float Degrees(double radians)
        {
            double d = radians * 180 / Math.PI % 360;
            if (d < 0) d += 360;
            return Math.Abs(d - 360) < 1e-4 || Math.Abs(d) < 1e-4 ? 0 : (float)d;
        }
    }

    public class Transform : Component
    {
        [EngineState] internal Transform parentTransform;
        [EngineState] internal readonly List<Transform> children = new List<Transform>();
        Vector3 position0;
        Vector3 scale = new Vector3(1, 1, 1);
        Vector3 euler;
        Rotation rotation = Rotation.identity;

        public Transform parent => parentTransform;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        /// <summary>
        /// The local position, rotation and scale are kept, so the world pose changes. Unity's
        /// SetParent keeps the world pose unless told not to.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
        }

        public Vector3 localPosition { get => position0; set => position0 = value; }
        public Vector3 localScale { get => scale; set => scale = value; }

        public Vector3 localEulerAngles
        {
            // Returns the value last set, unwrapped, so (0, -90, 0) reads back as (0, -90, 0).
            // Unity derives it from the rotation instead, giving (0, 270, 0).
            get => euler;
            set { euler = value; rotation = Rotation.Euler(value); }
        }

        internal Rotation worldRotation => parent == null ? rotation : parent.worldRotation * rotation;

        public Vector3 position
        {
            get => parent == null ? position0 : parent.TransformPoint(position0);
            set => position0 = parent == null ? value : parent.InverseTransformPoint(value);
        }

        /// <summary>A point in this transform's local space, in world space.</summary>
        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 local = position0 + rotation * new Vector3(p.x * scale.x, p.y * scale.y, p.z * scale.z);
            return parent == null ? local : parent.TransformPoint(local);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (parent != null) p = parent.InverseTransformPoint(p);
            Vector3 r = rotation.Inverse * (p - position0);
            return new Vector3(r.x / scale.x, r.y / scale.y, r.z / scale.z);
        }

        public void Translate(Vector3 translation) => position += worldRotation * translation;
        public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z));

        public void Rotate(float xAngle, float yAngle, float zAngle) => SetRotation(rotation * Rotation.Euler(new Vector3(xAngle, yAngle, zAngle)));
        public void Rotate(Vector3 axis, float angle) => SetRotation(rotation * Rotation.AngleAxis(angle, axis));

        void SetRotation(Rotation r)
        {
            rotation = r;
            euler = r.EulerAngles();
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 pivot = new Vector2(0.5f, 0.5f);

        /// <summary>The position against the anchors: here, the local x and y.</summary>
        public Vector2 anchoredPosition
        {
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
    }
}
