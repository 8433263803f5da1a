// Stand-in for the Unity engine (UnityEngine.Collider, BoxCollider, Physics): plain C# replacement, ray casts against boxes with real math, no simulation.
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        /// <summary>Colliders have their own flag in Unity (they are not Behaviours).</summary>
        public bool enabled { get; set; } = true;

        /// <summary>Casts against this collider only. A disabled or inactive collider, or a ray starting inside it, hits nothing.</summary>
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            float distance;
            if (!enabled || !gameObject.activeInHierarchy || !Intersect(ray, out distance) || distance > maxDistance)
            {
                return false;
            }
            hitInfo.collider = this;
            hitInfo.distance = distance;
            return true;
        }

        /// <summary>Distance along the (unit) ray to where it enters the shape.</summary>
        internal virtual bool Intersect(Ray ray, out float distance)
        {
            distance = 0f;
            return false;
        }
    }

    public sealed class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public Vector3 size { get; set; } = Vector3.one;

        // Slab test in the box's local space; the local ray keeps the world ray's parameter, so t is the world distance.
        internal override bool Intersect(Ray ray, out float distance)
        {
            distance = 0f;
            Vector3 o = transform.InverseTransformPoint(ray.origin);
            Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - o;
            float[] origin = { o.x, o.y, o.z };
            float[] dir = { d.x, d.y, d.z };
            float[] c = { center.x, center.y, center.z };
            float[] half = { Math.Abs(size.x) * 0.5f, Math.Abs(size.y) * 0.5f, Math.Abs(size.z) * 0.5f };
            float tEnter = float.NegativeInfinity;
            float tExit = float.PositiveInfinity;
            int axis = -1;
            for (int i = 0; i < 3; i++)
            {
                float min = c[i] - half[i];
                float max = c[i] + half[i];
                if (Math.Abs(dir[i]) < 1e-9f)
                {
                    if (origin[i] < min || origin[i] > max)
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (min - origin[i]) / dir[i];
                float t2 = (max - origin[i]) / dir[i];
                if (t1 > t2)
                {
                    float t = t1;
                    t1 = t2;
                    t2 = t;
                }
                if (t1 > tEnter)
                {
                    tEnter = t1;
                    axis = i;
                }
                tExit = Math.Min(tExit, t2);
                if (tEnter > tExit)
                {
                    return false;
                }
            }
            if (axis < 0 || tEnter < 0f)
            {
                return false;
            }
            distance = tEnter;
            return true;
        }
    }

    public sealed class Physics
    {
        /// <summary>Every layer but "Ignore Raycast" (2).</summary>
        public const int DefaultRaycastLayers = ~(1 << 2);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
        }

        /// <summary>The nearest hit among the enabled colliders of active objects on the mask's layers.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = new RaycastHit();
            bool found = false;
            foreach (Collider col in Object.FindObjectsOfType<Collider>())
            {
                RaycastHit hit;
                if ((layerMask & (1 << col.gameObject.layer)) != 0 && col.Raycast(ray, out hit, maxDistance)
                    && (!found || hit.distance < hitInfo.distance))
                {
                    hitInfo = hit;
                    found = true;
                }
            }
            return found;
        }
    }
}
