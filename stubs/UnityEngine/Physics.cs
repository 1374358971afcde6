// Stand-in for the Unity engine: simple sphere physics.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component { }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
    }

    public class Collision
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
    }

    public struct LayerMask
    {
        int mask;

        public static implicit operator int(LayerMask layerMask) => layerMask.mask;
        public static implicit operator LayerMask(int mask) => new LayerMask { mask = mask };
    }

    public static class Physics
    {
        static HashSet<(SphereCollider, SphereCollider)> touching = new HashSet<(SphereCollider, SphereCollider)>();

        static IEnumerable<SphereCollider> Colliders(int layerMask) =>
            Host.objects.Where(o => (layerMask & 1 << o.layer) != 0).SelectMany(o => o.components.OfType<SphereCollider>());

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask) =>
            Colliders(layerMask).Where(c => Vector3.Distance(position, c.transform.position) <= radius + c.radius).ToArray();

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) =>
            Raycast(origin, direction, out _, maxDistance, layerMask);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) =>
            Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, -1);

        // The nearest sphere that the ray enters within maxDistance. As in Unity, a ray that starts
        // inside a collider does not hit it.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit { distance = float.PositiveInfinity };
            Vector3 d = direction.normalized;
            foreach (SphereCollider c in Colliders(layerMask))
            {
                Vector3 o = origin - c.transform.position;
                float b = Vector3.Dot(o, d), inside = o.sqrMagnitude - c.radius * c.radius;
                float t = -b - (float)Math.Sqrt(b * b - inside);
                if (inside > 0 && t >= 0 && t <= maxDistance && t < hitInfo.distance)
                    hitInfo = new RaycastHit { point = origin + d * t, distance = t };
            }
            return hitInfo.distance <= maxDistance;
        }

        // The host's physics step: drag, motion, then OnCollisionEnter for contacts that begin.
        internal static void Step()
        {
            float dt = Time.deltaTime;
            foreach (Rigidbody body in Host.objects.SelectMany(o => o.components.OfType<Rigidbody>()))
            {
                body.velocity *= Math.Max(0, 1 - body.drag * dt);
                body.angularVelocity *= Math.Max(0, 1 - body.angularDrag * dt);
                body.transform.position += body.velocity * dt;
                float turn = body.angularVelocity.magnitude * dt * Mathf.Rad2Deg;
                if (turn > 0)
                    body.transform.rotation = Quaternion.Multiply(Quaternion.AngleAxis(turn, body.angularVelocity), body.transform.rotation);
            }
            // Contacts only raise a message: nothing pushes overlapping bodies apart or changes
            // their velocity, as Unity's solver would.
            SphereCollider[] all = Colliders(-1).ToArray();
            HashSet<(SphereCollider, SphereCollider)> now = new HashSet<(SphereCollider, SphereCollider)>();
            for (int i = 0; i < all.Length; i++)
            {
                for (int j = i + 1; j < all.Length; j++)
                {
                    SphereCollider a = all[i], b = all[j];
                    if (!a.GetComponent<Rigidbody>() && !b.GetComponent<Rigidbody>()
                        || Vector3.Distance(a.transform.position, b.transform.position) > a.radius + b.radius)
                        continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b))) continue;
                    foreach (MonoBehaviour m in a.gameObject.components.OfType<MonoBehaviour>().ToArray())
                        Host.Send(m, "OnCollisionEnter", new Collision { gameObject = b.gameObject });
                    foreach (MonoBehaviour m in b.gameObject.components.OfType<MonoBehaviour>().ToArray())
                        Host.Send(m, "OnCollisionEnter", new Collision { gameObject = a.gameObject });
                }
            }
            touching = now;
        }
    }
}
