// Stand-in for the Unity engine's physics queries, camera and mouse input (UnityEngine). Not Unity's
// code. Box colliders are tested by their world axis-aligned bounds, which is exact here since every
// rotation in the game is a multiple of 90 degrees about y. The screen is fixed at 1280x720.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal void Bounds(out Vector3 min, out Vector3 max) => Physics.Bounds(transform.TransformPoint, center, size / 2, out min, out max);
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
        public Transform transform => collider?.transform;
    }

    public static class Physics
    {
        internal static void Bounds(Func<Vector3, Vector3> toWorld, Vector3 center, Vector3 half, out Vector3 min, out Vector3 max)
        {
            min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            max = -min;
            for (int i = 0; i < 8; i++)
            {
                Vector3 p = toWorld(center + new Vector3((i & 1) == 0 ? -half.x : half.x, (i & 2) == 0 ? -half.y : half.y, (i & 4) == 0 ? -half.z : half.z));
                min = new Vector3(Math.Min(min.x, p.x), Math.Min(min.y, p.y), Math.Min(min.z, p.z));
                max = new Vector3(Math.Max(max.x, p.x), Math.Max(max.y, p.y), Math.Max(max.z, p.z));
            }
        }

        static IEnumerable<BoxCollider> Colliders(int layerMask)
        {
            foreach (Component c in Engine.components)
                if (c is BoxCollider box && box.enabled && box.gameObject.activeInHierarchy && (layerMask & (1 << box.gameObject.layer)) != 0)
                    yield return box;
        }

        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask = -1)
        {
            Bounds(p => center + orientation * p, Vector3.zero, halfExtents, out Vector3 qmin, out Vector3 qmax);
            var hits = new List<Collider>();
            foreach (BoxCollider box in Colliders(layerMask))
            {
                box.Bounds(out Vector3 min, out Vector3 max);
                if (min.x <= qmax.x && max.x >= qmin.x && min.y <= qmax.y && max.y >= qmin.y && min.z <= qmax.z && max.z >= qmin.z)
                    hits.Add(box);
            }
            return hits.ToArray();
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) => Raycast(new Ray(origin, direction), out _, maxDistance);

        /// <summary>
        /// The default mask of -1 includes layer 2, which Unity's default raycast mask leaves out.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = -1)
        {
            hitInfo = new RaycastHit { distance = float.PositiveInfinity };
            foreach (BoxCollider box in Colliders(layerMask))
            {
                box.Bounds(out Vector3 min, out Vector3 max);
                float near = 0, far = maxDistance;
                float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
                float[] lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
                for (int a = 0; a < 3 && near <= far; a++)
                {
                    if (Math.Abs(d[a]) < 1e-8f)
                    {
                        if (o[a] < lo[a] || o[a] > hi[a]) near = float.PositiveInfinity;
                        continue;
                    }
                    float t1 = (lo[a] - o[a]) / d[a], t2 = (hi[a] - o[a]) / d[a];
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                // A box that contains the origin is hit at distance 0, whereas Unity's Raycast
                // does not detect colliders the ray starts inside.
                if (near <= far && near < hitInfo.distance)
                    hitInfo = new RaycastHit { collider = box, distance = near };
            }
            return hitInfo.collider != null;
        }
    }

    public class Camera : Behaviour
    {
        public const int pixelWidth = 1280, pixelHeight = 720;
        public float orthographicSize = 5f;

        public static Camera main
        {
            get
            {
                foreach (Component c in Engine.components)
                    if (c is Camera cam && cam.enabled && cam.gameObject.activeInHierarchy && cam.CompareTag("MainCamera")) return cam;
                return null;
            }
        }

        Vector3 Right => transform.TransformDirection(Vector3.right);
        Vector3 Up => transform.TransformDirection(Vector3.up);
        float HalfWidth => orthographicSize * pixelWidth / pixelHeight;

        /// <summary>
        /// Treats every camera as orthographic; Unity casts diverging rays from a perspective
        /// camera.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 pos)
        {
            float sx = (pos.x / pixelWidth * 2 - 1) * HalfWidth, sy = (pos.y / pixelHeight * 2 - 1) * orthographicSize;
            return new Ray(transform.position + Right * sx + Up * sy, transform.TransformDirection(Vector3.forward));
        }

        public Vector3 WorldToScreenPoint(Vector3 world)
        {
            Vector3 d = world - transform.position;
            return new Vector3((Vector3.Dot(d, Right) / HalfWidth + 1) / 2 * pixelWidth, (Vector3.Dot(d, Up) / orthographicSize + 1) / 2 * pixelHeight,
                Vector3.Dot(d, transform.TransformDirection(Vector3.forward)));
        }
    }

    // The host sets the mouse; a button is down and up for one frame each.
    public static class Input
    {
        public static Vector3 mousePosition;
        public static float scrollWheel;
        static readonly bool[] held = new bool[3], down = new bool[3], up = new bool[3];

        public static void SetButton(int button, bool pressed)
        {
            if (pressed) down[button] = true; else up[button] = true;
            held[button] = pressed;
        }

        internal static void EndFrame()
        {
            Array.Clear(down);
            Array.Clear(up);
            scrollWheel = 0;
        }

        public static bool GetMouseButtonDown(int button) => down[button];
        public static bool GetMouseButton(int button) => held[button];
        public static bool GetMouseButtonUp(int button) => up[button];
        /// <summary>
        /// Every axis but the scroll wheel reads 0 here; in Unity, axes such as Mouse X report
        /// mouse movement.
        /// </summary>
        public static float GetAxis(string axis) => axis == "Mouse ScrollWheel" ? scrollWheel : 0f;
    }
}
