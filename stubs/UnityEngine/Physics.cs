// Stand-in for the game engine's cameras, colliders and raycasts (see README.md): perspective
// cameras, and rays tested against enabled box, sphere and mesh colliders on the mask's layers.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct Ray
    {
        public Vector3 origin;
        private Vector3 directionValue;

        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; directionValue = direction.normalized; }

        public Vector3 direction { get { return directionValue; } set { directionValue = value.normalized; } }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider { get; internal set; }
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public abstract class Collider : Component
    {
        public bool enabled = true;

        /// <summary>Distance along the local ray to the first hit, or null.</summary>
        internal abstract float? LocalHit(Vector3 origin, Vector3 direction, out Vector3 normal);
    }

    public sealed class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        internal override float? LocalHit(Vector3 origin, Vector3 direction, out Vector3 normal)
        {
            normal = Vector3.zero;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            Vector3 min = center - size * 0.5f, max = center + size * 0.5f;
            for (int axis = 0; axis < 3; axis++)
            {
                float o = origin[axis], d = direction[axis];
                if (Mathf.Abs(d) < 1e-9f)
                {
                    if (o < min[axis] || o > max[axis]) return null;
                    continue;
                }
                float t1 = (min[axis] - o) / d, t2 = (max[axis] - o) / d;
                if (t1 > t2) { float swap = t1; t1 = t2; t2 = swap; }
                if (t1 > near) { near = t1; normal = Vector3.zero; normal[axis] = d > 0 ? -1 : 1; }
                far = Mathf.Min(far, t2);
                if (near > far) return null;
            }
            // As in the engine, a ray that starts inside the collider does not hit it.
            if (near < 0) return null;
            return near;
        }
    }

    public sealed class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;

        internal override float? LocalHit(Vector3 origin, Vector3 direction, out Vector3 normal)
        {
            normal = Vector3.zero;
            Vector3 m = origin - center;
            float a = Vector3.Dot(direction, direction), b = Vector3.Dot(m, direction), c = Vector3.Dot(m, m) - radius * radius;
            float discriminant = b * b - a * c;
            if (discriminant < 0) return null;
            float t = (-b - Mathf.Sqrt(discriminant)) / a;
            if (t < 0) return null;
            normal = (origin + direction * t - center).normalized;
            return t;
        }
    }

    public sealed class MeshCollider : Collider
    {
        public Mesh sharedMesh;

        internal override float? LocalHit(Vector3 origin, Vector3 direction, out Vector3 normal)
        {
            normal = Vector3.zero;
            float? best = null;
            if (sharedMesh == null) return null;
            Vector3[] v = sharedMesh.vertices;
            int[] tri = sharedMesh.triangles;
            for (int i = 0; i + 2 < tri.Length; i += 3)
            {
                Vector3 a = v[tri[i]], e1 = v[tri[i + 1]] - a, e2 = v[tri[i + 2]] - a;
                Vector3 p = Vector3.Cross(direction, e2);
                float det = Vector3.Dot(e1, p);
                // A triangle is hit from either side here, back faces included, whereas Unity's
                // physics queries skip mesh back faces by default.
                if (Mathf.Abs(det) < 1e-9f) continue;
                Vector3 s = origin - a;
                float u = Vector3.Dot(s, p) / det;
                if (u < 0 || u > 1) continue;
                Vector3 q = Vector3.Cross(s, e1);
                float w = Vector3.Dot(direction, q) / det;
                if (w < 0 || u + w > 1) continue;
                float t = Vector3.Dot(e2, q) / det;
                if (t >= 0 && (best == null || t < best))
                {
                    best = t;
                    normal = Vector3.Cross(e1, e2).normalized;
                }
            }
            return best;
        }
    }

    public static class Physics
    {
        public static RaycastHit[] RaycastAll(Ray ray, float distance, int layerMask)
        {
            var hits = new List<RaycastHit>();
            foreach (GameObject go in Scene.Live())
            {
                if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
                foreach (Collider collider in go.GetComponents<Collider>())
                {
                    if (!collider.enabled) continue;
                    Matrix4x4 toLocal = collider.transform.worldToLocalMatrix;
                    Vector3 localOrigin = toLocal.MultiplyPoint3x4(ray.origin);
                    Vector3 localDirection = toLocal.MultiplyVector(ray.direction);
                    float? t = collider.LocalHit(localOrigin, localDirection, out Vector3 localNormal);
                    if (t == null) continue;
                    Vector3 point = collider.transform.TransformPoint(localOrigin + localDirection * t.Value);
                    float hitDistance = Vector3.Distance(ray.origin, point);
                    if (hitDistance > distance) continue;
                    Vector3 normal = collider.transform.localToWorldMatrix.inverse.transpose.MultiplyVector(localNormal).normalized;
                    hits.Add(new RaycastHit { point = point, normal = normal, distance = hitDistance, collider = collider });
                }
            }
            return hits.ToArray();
        }
    }

    /// <summary>A perspective camera looking along its forward axis over the whole screen.</summary>
    public sealed class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public int cullingMask = -1;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;

        public float aspect { get { return (float)Screen.width / Screen.height; } }

        public Matrix4x4 projectionMatrix { get { return Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane); } }

        /// <summary>A ray from the near plane through the screen point (pixels, origin bottom left).</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            float tan = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            Vector3 local = new Vector3((2 * position.x / Screen.width - 1) * tan * aspect, (2 * position.y / Screen.height - 1) * tan, 1);
            Vector3 direction = transform.rotation * local;
            return new Ray(transform.position + direction * nearClipPlane, direction);
        }

        /// <summary>Screen pixels of a world point; z is its depth in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float tan = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector3((local.x / (local.z * tan * aspect) + 1) * 0.5f * Screen.width, (local.y / (local.z * tan) + 1) * 0.5f * Screen.height, local.z);
        }
    }
}
