// Stand-in for Unity's Rigidbody, Collider, Collision, Physics and RaycastHit (sphere colliders only), written for this project's callers.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;

        public void MovePosition(Vector3 position)
        {
            transform.position = position;
        }

        /// <summary>
        /// Bodies move only by velocity: there is no gravity or drag, unlike Unity, where a
        /// Rigidbody with useGravity (the default) falls.
        /// </summary>
        internal static void StepAll(float dt)
        {
            foreach (var body in FindObjectsOfType<Rigidbody>())
            {
                if (!body.isKinematic)
                {
                    body.transform.position += body.velocity * dt;
                }
            }
        }
    }

    // A sphere centred on transform.position.
    public class Collider : Component
    {
        public bool enabled = true;
        public float radius = 0.5f;
        public bool isTrigger;
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject { get; internal set; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform => collider != null ? collider.transform : null;
    }

    public static class Physics
    {
        private static HashSet<(Collider, Collider)> _pairs = new HashSet<(Collider, Collider)>();

        // Nearest sphere the ray enters within maxDistance; spheres holding the origin are not hit.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            var dir = direction.normalized;
            float nearest = maxDistance;
            foreach (var collider in FindEnabled())
            {
                var offset = origin - collider.transform.position;
                float b = Vector3.Dot(offset, dir);
                float c = Vector3.Dot(offset, offset) - collider.radius * collider.radius;
                float disc = b * b - c;
                if (c <= 0 || disc < 0)
                {
                    continue;
                }

                float t = -b - System.MathF.Sqrt(disc);
                if (t >= 0 && t <= nearest)
                {
                    nearest = t;
                    hitInfo = new RaycastHit { collider = collider, point = origin + dir * t, distance = t };
                }
            }

            return hitInfo.collider != null;
        }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo)
        {
            return Raycast(start, end - start, out hitInfo, Vector3.Distance(start, end));
        }

        // Pairs that begin overlapping this step get OnTriggerEnter (either is a trigger) or OnCollisionEnter.
        internal static void StepContacts()
        {
            // Swept along x: positions are read once and only neighbours within reach are compared.
            var colliders = FindEnabled();
            var spots = new List<(Collider Collider, Vector3 Position)>();
            float reach = 0;
            foreach (var c in colliders)
            {
                spots.Add((c, c.transform.position));
                reach = Mathf.Max(reach, c.radius * 2);
            }

            spots.Sort((p, q) => p.Position.x.CompareTo(q.Position.x));
            var now = new HashSet<(Collider, Collider)>();
            var begun = new List<(Collider, Collider)>();
            for (int i = 0; i < spots.Count; i++)
            {
                for (int j = i + 1; j < spots.Count && spots[j].Position.x - spots[i].Position.x < reach; j++)
                {
                    var a = spots[i].Collider;
                    var b = spots[j].Collider;
                    if (Vector3.Distance(spots[i].Position, spots[j].Position) >= a.radius + b.radius)
                    {
                        continue;
                    }

                    now.Add((a, b));
                    if (!_pairs.Contains((a, b)) && !_pairs.Contains((b, a)))
                    {
                        begun.Add((a, b));
                    }
                }
            }

            _pairs = now;
            foreach (var (a, b) in begun)
            {
                Send(a, b);
                Send(b, a);
            }
        }

        internal static void Clear()
        {
            _pairs.Clear();
        }

        /// <summary>
        /// Messages go to any overlapping pair, whether or not either has a Rigidbody, unlike
        /// Unity, which needs a Rigidbody on at least one; there are no Stay or Exit messages.
        /// </summary>
        private static void Send(Collider to, Collider other)
        {
            if (to.isTrigger || other.isTrigger)
            {
                to.gameObject.SendMessageToBehaviours("OnTriggerEnter", other);
            }
            else
            {
                to.gameObject.SendMessageToBehaviours("OnCollisionEnter",
                    new Collision { collider = other, gameObject = other.gameObject });
            }
        }

        private static List<Collider> FindEnabled()
        {
            var list = new List<Collider>();
            foreach (var collider in Object.FindObjectsOfType<Collider>())
            {
                if (collider.enabled)
                {
                    list.Add(collider);
                }
            }

            return list;
        }
    }
}
