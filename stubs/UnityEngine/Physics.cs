// A stand-in for the Unity engine: a perspective camera, rays, box colliders and the raycast against them.
using System;

namespace UnityEngine
{
    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1, 1, 1);

        /// <summary>Where along the ray it enters the box, or -1.</summary>
        internal float Intersect(Ray ray)
        {
            Vector3 o = transform.InverseTransformPoint(ray.origin);
            Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - o;
            Vector3 min = center - size * 0.5f, max = center + size * 0.5f;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, mins = { min.x, min.y, min.z }, maxs = { max.x, max.y, max.z };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(ds[i]) < 1e-9)
                {
                    if (os[i] < mins[i] || os[i] > maxs[i]) return -1;
                    continue;
                }
                float t1 = (mins[i] - os[i]) / ds[i], t2 = (maxs[i] - os[i]) / ds[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            if (near > far || far < 0) return -1;
            // Here a ray that starts inside the box counts as a hit at distance 0, whereas Unity's
            // Physics.Raycast does not report colliders that the ray starts inside.
            return Math.Max(near, 0);
        }
    }

    public static class Physics
    {
        /// <summary>The nearest active box collider the ray meets within maxDistance.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            float best = float.PositiveInfinity;
            foreach (GameObject o in EngineLoop.objects)
            {
                if (o.destroyed || !o.activeInHierarchy) continue;
                foreach (BoxCollider box in o.GetComponents<BoxCollider>())
                {
                    if (!box.enabled) continue;
                    float t = box.Intersect(ray);
                    if (t >= 0 && t <= maxDistance && t < best)
                    {
                        best = t;
                        hitInfo = new RaycastHit { collider = box, point = ray.origin + ray.direction * t, distance = t };
                    }
                }
            }
            return best < float.PositiveInfinity;
        }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;

        /// <summary>The first active camera.</summary>
        public static Camera main
        {
            get
            {
                // Any enabled camera qualifies here, whereas Unity's Camera.main only takes an
                // enabled camera tagged MainCamera.
                foreach (GameObject o in EngineLoop.objects)
                    if (!o.destroyed && o.activeInHierarchy && o.GetComponent<Camera>() is Camera c && c.enabled) return c;
                return null;
            }
        }

        float Tan => (float)Math.Tan(fieldOfView * Math.PI / 360);
        float Aspect => (float)Screen.width / Screen.height;

        public Ray ScreenPointToRay(Vector3 pos)
        {
            var local = new Vector3((2 * pos.x / Screen.width - 1) * Tan * Aspect, (2 * pos.y / Screen.height - 1) * Tan, 1);
            return new Ray(transform.position, transform.worldRotation * local);
        }

        /// <summary>Where a world point shows on screen, in pixels, with its depth in z.</summary>
        public Vector3 WorldToScreenPoint(Vector3 world)
        {
            Vector3 v = transform.worldRotation.Inverse * (world - transform.position);
            // A point behind the camera gives NaN here, whereas Unity still returns projected
            // coordinates, with a negative z.
            if (v.z <= 0) return new Vector3(float.NaN, float.NaN, v.z);
            return new Vector3((v.x / v.z / (Tan * Aspect) + 1) * Screen.width / 2, (v.y / v.z / Tan + 1) * Screen.height / 2, v.z);
        }
    }
}
