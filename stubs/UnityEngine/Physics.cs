// Stand-in for the Unity engine: Physics.Raycast against enabled box colliders (oriented boxes, exact); nearest hit.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        // The layer collision matrix of the project's physics settings: layer pairs that never meet.
        static readonly HashSet<int> ignoredLayerPairs = new HashSet<int>();

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            int key = Math.Min(layer1, layer2) * 32 + Math.Max(layer1, layer2);
            if (ignore)
            {
                ignoredLayerPairs.Add(key);
            }
            else
            {
                ignoredLayerPairs.Remove(key);
            }
        }

        internal static bool LayersIgnored(int layer1, int layer2)
        {
            return ignoredLayerPairs.Contains(Math.Min(layer1, layer2) * 32 + Math.Max(layer1, layer2));
        }

        internal static void ResetLayerCollisions()
        {
            ignoredLayerPairs.Clear();
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, distance, DefaultRaycastLayers);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
        {
            hitInfo = new RaycastHit();
            Vector3 dir = direction.normalized;
            if (dir.sqrMagnitude == 0f)
            {
                return false;
            }
            bool found = false;
            float best = distance;
            foreach (Component c in new List<Component>(Engine.SceneComponents()))
            {
                BoxCollider box = c as BoxCollider;
                if (box == null || !box.enabled || !box.gameObject.activeInHierarchy || (layerMask & (1 << box.gameObject.layer)) == 0)
                {
                    continue;
                }
                if (HitBox(box, origin, dir, out float t, out Vector3 normal) && t <= best)
                {
                    best = t;
                    found = true;
                    hitInfo.collider = box;
                    hitInfo.distance = t;
                    hitInfo.point = origin + dir * t;
                    hitInfo.normal = normal;
                }
            }
            return found;
        }

        // Slab test in the box's local space; t is the world distance along the unit direction. A ray starting inside misses.
        static bool HitBox(BoxCollider box, Vector3 origin, Vector3 dir, out float t, out Vector3 normal)
        {
            t = 0f;
            normal = Vector3.zero;
            Matrix4x4 toLocal = box.transform.worldToLocalMatrix;
            Vector3 o = toLocal.MultiplyPoint3x4(origin);
            Vector3 d = toLocal.MultiplyVector(dir);
            Vector3 min = box.center - box.size * 0.5f;
            Vector3 max = box.center + box.size * 0.5f;
            double tNear = double.NegativeInfinity;
            double tFar = double.PositiveInfinity;
            int axis = -1;
            float sign = 0f;
            for (int i = 0; i < 3; i++)
            {
                double lo = Math.Min(min[i], max[i]);
                double hi = Math.Max(min[i], max[i]);
                if (Math.Abs(d[i]) < 1e-12)
                {
                    if (o[i] < lo || o[i] > hi)
                    {
                        return false;
                    }
                    continue;
                }
                double t1 = (lo - o[i]) / d[i];
                double t2 = (hi - o[i]) / d[i];
                float s = -1f;
                if (t1 > t2)
                {
                    double tmp = t1;
                    t1 = t2;
                    t2 = tmp;
                    s = 1f;
                }
                if (t1 > tNear)
                {
                    tNear = t1;
                    axis = i;
                    sign = s;
                }
                tFar = Math.Min(tFar, t2);
                if (tNear > tFar)
                {
                    return false;
                }
            }
            if (axis < 0 || tNear < 0 || tFar < 0)
            {
                return false;
            }
            t = (float)tNear;
            // World normal of a local face: the inverse-transpose of the local-to-world matrix, i.e. a row of worldToLocal.
            normal = new Vector3(toLocal[axis, 0], toLocal[axis, 1], toLocal[axis, 2]).normalized * sign;
            return true;
        }
    }
}
