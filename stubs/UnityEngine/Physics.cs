// Stand-in for the Unity engine (UnityEngine): cameras and physics, kept simple. The model, in one
// place: every camera is orthographic and looks along +z; a screen point maps to the camera's x/y
// plus its offset from the screen centre scaled by orthographicSize, and a ray from it runs along
// +z. Colliders are axis-aligned boxes (BoxCollider) or their bounding boxes (SphereCollider).
// Rays test those boxes. A non-kinematic Rigidbody moves by its velocity (and gravity when set)
// each frame; OnTriggerEnter is sent when two colliders' boxes first overlap (swept over the
// frame's move) and one of them is a trigger with a Rigidbody on either side, unless their layers
// are set not to collide (IgnoreLayerCollision, the project's physics settings).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5f;
        public float aspect => (float)Screen.width / Screen.height;
        /// <summary>
        /// Disabled cameras are not skipped here, unlike Unity, whose main camera is the first
        /// enabled one tagged MainCamera.
        /// </summary>
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera"));

        public Vector3 ScreenToWorldPoint(Vector3 p) => ViewportToWorldPoint(new Vector3(p.x / Screen.width, p.y / Screen.height, p.z));
        /// <summary>
        /// The camera's rotation and the orthographic flag are ignored, so a camera set to
        /// perspective maps points as an orthographic one; Unity uses its real projection and
        /// rotation.
        /// </summary>
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (v.x - 0.5f) * 2f * orthographicSize * aspect, c.y + (v.y - 0.5f) * 2f * orthographicSize, c.z + v.z);
        }
        public Vector3 WorldToViewportPoint(Vector3 w)
        {
            Vector3 c = transform.position;
            return new Vector3((w.x - c.x) / (2f * orthographicSize * aspect) + 0.5f, (w.y - c.y) / (2f * orthographicSize) + 0.5f, w.z - c.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Vector3 v = WorldToViewportPoint(w);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }
        /// <summary>
        /// The ray always runs along world +z from the mapped point; in Unity it follows the
        /// camera's facing and projection.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 p) => new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0)), Vector3.forward);
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform => collider.transform;
    }

    public static class LayerMask
    {
        static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
        /// <summary>Layers are named by the scene; an unknown name gets the next free number.</summary>
        public static int NameToLayer(string layerName)
        {
            // An unknown name is added and gets the next number in this stub; Unity returns -1 for
            // a layer name that is not defined.
            int i = names.IndexOf(layerName);
            if (i >= 0) return i;
            names.Add(layerName);
            return names.Count - 1;
        }
    }

    public class Collider : Component
    {
        public bool isTrigger;
        public bool enabled = true;
        public Vector3 center;
        internal Bounds? last;
        internal static readonly List<Collider> all = new List<Collider>();
        internal override void OnAttached() => all.Add(this);
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        protected virtual Vector3 LocalSize => Vector3.one;
        public Bounds bounds => new Bounds(transform.TransformPoint(center), Vector3.Scale(LocalSize, Abs(transform.lossyScale)));
        static Vector3 Abs(Vector3 v) => new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));
        internal bool Live => !destroyed && enabled && gameObject.activeInHierarchy;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        protected override Vector3 LocalSize => size;
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        protected override Vector3 LocalSize => Vector3.one * radius * 2f;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1f;
        public bool useGravity = true;
        public bool isKinematic;
        internal static readonly List<Rigidbody> all = new List<Rigidbody>();
        internal override void OnAttached() => all.Add(this);

        public Vector3 position { get => transform.position; set => transform.position = value; }
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            switch (mode)
            {
                case ForceMode.Impulse: velocity += force / mass; break;
                case ForceMode.VelocityChange: velocity += force; break;
                case ForceMode.Acceleration: velocity += force * Time.deltaTime; break;
                default: velocity += force * Time.deltaTime / mass; break;
            }
        }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        static readonly HashSet<(int, int)> ignoredLayers = new HashSet<(int, int)>();

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (ignore) { ignoredLayers.Add((layer1, layer2)); ignoredLayers.Add((layer2, layer1)); }
            else { ignoredLayers.Remove((layer1, layer2)); ignoredLayers.Remove((layer2, layer1)); }
        }

        static Physics() => Engine.OnReset += () => { touching.Clear(); Collider.all.Clear(); Rigidbody.all.Clear(); };

        internal static void Simulate(float dt)
        {
            Collider.all.RemoveAll(c => c.destroyed);
            Rigidbody.all.RemoveAll(r => r.destroyed);
            foreach (Collider c in Collider.all) c.last = c.Live ? c.bounds : (Bounds?)null;
            foreach (Rigidbody rb in Rigidbody.all.ToArray())
            {
                if (rb.isKinematic || !rb.gameObject.activeInHierarchy) continue;
                if (rb.useGravity) rb.velocity += gravity * dt;
                rb.transform.position += rb.velocity * dt;
            }
            var now = new HashSet<(Collider, Collider)>();
            Collider[] live = Collider.all.Where(c => c.Live).ToArray();
            for (int i = 0; i < live.Length; i++)
                for (int j = i + 1; j < live.Length; j++)
                {
                    Collider a = live[i], b = live[j];
                    if (!a.isTrigger && !b.isTrigger || ignoredLayers.Contains((a.gameObject.layer, b.gameObject.layer))) continue;
                    Rigidbody ra = a.attachedRigidbody, rbb = b.attachedRigidbody;
                    if ((ra == null && rbb == null) || (ra != null && ra == rbb)) continue;
                    if (Swept(a).Intersects(Swept(b))) now.Add((a, b));
                }
            foreach (var pair in now.Where(p => !touching.Contains(p)).ToList())
            {
                if (!pair.Item1.Live || !pair.Item2.Live) continue;
                Send(pair.Item1, pair.Item2);
                Send(pair.Item2, pair.Item1);
            }
            touching = now;
        }

        static Bounds Swept(Collider c)
        {
            Bounds b = c.bounds;
            if (c.last is Bounds l && c.attachedRigidbody != null) b.Encapsulate(l);
            return b;
        }

        static void Send(Collider self, Collider other)
        {
            self.gameObject.SendMessage("OnTriggerEnter", other);
            Rigidbody rb = self.attachedRigidbody;
            if (rb != null && rb.gameObject != self.gameObject) rb.gameObject.SendMessage("OnTriggerEnter", other);
        }

        static IEnumerable<RaycastHit> Hits(Ray ray, float maxDistance, int layerMask)
        {
            foreach (Collider c in Collider.all.ToArray())
            {
                if (!c.Live || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                // The hit normal is set to the reverse of the ray's direction rather than the
                // normal of the face that was hit, as Unity gives.
                if (c.bounds.IntersectRay(ray, out float d) && d <= maxDistance)
                    yield return new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d), normal = -ray.direction };
            }
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = ~0) => Hits(ray, maxDistance, layerMask).ToArray();

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = ~0) =>
            Collider.all.Where(c => c.Live && (layerMask & (1 << c.gameObject.layer)) != 0 && Near(c.bounds, position, radius)).ToArray();

        static bool Near(Bounds b, Vector3 p, float r)
        {
            Vector3 lo = b.min, hi = b.max;
            Vector3 q = new Vector3(Mathf.Clamp(p.x, lo.x, hi.x), Mathf.Clamp(p.y, lo.y, hi.y), Mathf.Clamp(p.z, lo.z, hi.z));
            return (q - p).magnitude <= r;
        }
    }
}
