// Stand-in for Unity's physics and navigation: sphere colliders with trigger and mouse-over messages, rigidbodies, nav agents.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Behaviour
    {
        public bool isTrigger;

        internal virtual float Radius { get { return 0.5f; } }
        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
        internal bool Working { get { return enabled && !destroyed && gameObject.activeInHierarchy; } }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;

        /// <summary>
        /// Unity scales a sphere collider's radius by the largest axis of the object's lossy scale;
        /// here the radius is used as set, whatever the scale.
        /// </summary>
        internal override float Radius { get { return radius; } }
    }

    public enum ForceMode { Force, Impulse }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1f;

        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public void MovePosition(Vector3 target) { transform.position = target; }
        public void MoveRotation(Quaternion rot) { transform.rotation = rot; }

        /// <summary>
        /// The atPosition argument is ignored, so unlike Unity a force off the centre of mass
        /// causes no spin; Force mode scales by Time.deltaTime, while Impulse adds force / mass at
        /// once.
        /// </summary>
        public void AddForceAtPosition(Vector3 force, Vector3 atPosition, ForceMode mode = ForceMode.Force)
        {
            velocity += force / mass * (mode == ForceMode.Impulse ? 1 : Time.deltaTime);
        }
    }

    public static class Physics
    {
        static Dictionary<long, Collider[]> touching = new Dictionary<long, Collider[]>();
        static GameObject underMouse;

        internal static void Reset()
        {
            touching.Clear();
            underMouse = null;
        }

        static List<Collider> Colliders() { return Engine.Live.OfType<Collider>().Where(c => c.Working).ToList(); }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            return Colliders().Where(c => (layerMask & 1 << c.gameObject.layer) != 0
                && Vector3.Distance(c.transform.position, position) <= radius + c.Radius).ToArray();
        }

        internal static void Step()
        {
            foreach (var rb in Engine.Live.OfType<Rigidbody>().Where(r => !r.destroyed && r.gameObject.activeInHierarchy).ToList())
                if (rb.velocity != Vector3.zero) rb.position += rb.velocity * Time.deltaTime;
            foreach (var agent in Engine.Live.OfType<NavMeshAgent>().Where(a => a.isActiveAndEnabled && !a.destroyed).ToList())
                agent.Move();

            var colliders = Colliders();
            var now = new Dictionary<long, Collider[]>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    // Unity sends trigger messages only when at least one of the two objects has a
                    // Rigidbody; this stub needs only that one collider is a trigger, and this
                    // step sends no OnTriggerStay.
                    if ((a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject
                        && Vector3.Distance(a.transform.position, b.transform.position) <= a.Radius + b.Radius)
                        now[(long)a.id << 32 | (uint)b.id] = new[] { a, b };
                }
            var entered = now.Where(p => !touching.ContainsKey(p.Key)).Select(p => p.Value).ToList();
            var left = touching.Where(p => !now.ContainsKey(p.Key)).Select(p => p.Value).ToList();
            touching = now;
            foreach (var pair in left)
                if (pair[0].Working && pair[1].Working) Touch("OnTriggerExit", pair);
            foreach (var pair in entered)
                if (pair[0].Working && pair[1].Working) Touch("OnTriggerEnter", pair);

            var cam = Camera.main;
            GameObject hit = null;
            if (cam)
            {
                Ray ray = cam.ScreenPointToRay(Input.mousePosition);
                float nearest = float.MaxValue;
                foreach (var c in colliders)
                {
                    Vector3 toCentre = c.transform.position - ray.origin;
                    float along = Vector3.Dot(toCentre, ray.direction);
                    if (along >= 0 && along < nearest && Vector3.Distance(ray.GetPoint(along), c.transform.position) <= c.Radius)
                    {
                        nearest = along;
                        hit = c.gameObject;
                    }
                }
            }
            if (hit != underMouse)
            {
                if (underMouse) underMouse.SendMessage("OnMouseExit", SendMessageOptions.DontRequireReceiver);
                underMouse = hit;
                if (hit) hit.SendMessage("OnMouseEnter", SendMessageOptions.DontRequireReceiver);
            }
        }

        static void Touch(string message, Collider[] pair)
        {
            for (int k = 0; k < 2; k++)
            {
                Collider self = pair[k], other = pair[1 - k];
                self.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
                var rb = self.attachedRigidbody;
                if (rb && rb.gameObject != self.gameObject) rb.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    /// <summary>Walks its object straight toward the destination at its speed.</summary>
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float stoppingDistance;
        public bool isStopped;
        Vector3 target;
        bool hasPath;

        public Vector3 destination { get { return target; } set { SetDestination(value); } }
        public float remainingDistance { get { return hasPath ? Vector3.Distance(transform.position, target) : 0; } }

        public bool SetDestination(Vector3 target)
        {
            this.target = target;
            hasPath = true;
            return true;
        }

        internal void Move()
        {
            Vector3 way = target - transform.position;
            float distance = way.magnitude;
            if (!hasPath || isStopped || distance <= stoppingDistance) return;
            transform.position += way.normalized * Mathf.Min(speed * Time.deltaTime, distance - stoppingDistance);
            transform.rotation = Quaternion.LookRotation(new Vector3(way.x, 0, way.z));
        }

        internal override string Shown() { return hasPath ? "to " + target + (isStopped ? " stopped" : "") : null; }
    }

    public class NavMeshObstacle : Behaviour { }

    public struct NavMeshHit
    {
        public Vector3 position;
    }

    public static class NavMesh
    {
        /// <summary>The whole ground is walkable: the sample is the source point.</summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition };
            return true;
        }
    }
}
