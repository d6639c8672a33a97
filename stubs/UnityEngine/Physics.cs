// Stand-in for the Unity engine (UnityEngine): colliders, and plain trigger detection (spheres by centre
// distance) that sends OnTriggerEnter on each new overlap.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        [SerializeField] private bool m_Enabled = true;

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }

        internal virtual Vector3 LocalCenter => Vector3.zero;
        internal virtual float LocalRadius => 0f;
    }

    public class CapsuleCollider : Collider
    {
        [SerializeField] private float m_Radius = 0.5f;
        [SerializeField] private float m_Height = 2f;
        [SerializeField] private Vector3 m_Center;

        public float radius { get => m_Radius; set => m_Radius = value; }
        public float height { get => m_Height; set => m_Height = value; }
        public Vector3 center { get => m_Center; set => m_Center = value; }

        /// <summary>
        /// Unlike Unity, the capsule's height is ignored for triggers, so a capsule collider
        /// overlaps as a sphere of its radius around its centre.
        /// </summary>
        internal override Vector3 LocalCenter => m_Center;
        internal override float LocalRadius => m_Radius;
    }

    public class SphereCollider : Collider
    {
        [SerializeField] private float m_Radius = 0.5f;
        [SerializeField] private Vector3 m_Center;

        public float radius { get => m_Radius; set => m_Radius = value; }
        public Vector3 center { get => m_Center; set => m_Center = value; }

        internal override Vector3 LocalCenter => m_Center;
        internal override float LocalRadius => m_Radius;
    }

    internal static class Triggers
    {
        private static HashSet<(int, int)> touching = new HashSet<(int, int)>();

        private static bool Live(Collider c) => !c.engineDestroyed && c.enabled && c.gameObject.activeInHierarchy;

        private static float Radius(Collider c)
        {
            Vector3 s = c.transform.lossyScale;
            return c.LocalRadius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
        }

        /// <summary>
        /// Unlike Unity, no isTrigger flag or Rigidbody is needed: any two live colliders on
        /// different GameObjects whose spheres overlap raise OnTriggerEnter once per new overlap.
        /// OnTriggerStay and OnTriggerExit are never sent.
        /// </summary>
        internal static void Step()
        {
            Collider[] colliders = Engine.AllComponents.OfType<Collider>().Where(Live).ToArray();
            Vector3[] centres = colliders.Select(c => c.transform.TransformPoint(c.LocalCenter)).ToArray();
            float[] radii = colliders.Select(Radius).ToArray();
            var now = new HashSet<(int, int)>();
            var entered = new List<(Collider, Collider, (int, int))>();
            for (int i = 0; i < colliders.Length; i++)
            {
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if (a.gameObject == b.gameObject || Vector3.Distance(centres[i], centres[j]) >= radii[i] + radii[j])
                    {
                        continue;
                    }
                    int ia = a.GetInstanceID(), ib = b.GetInstanceID();
                    var key = ia < ib ? (ia, ib) : (ib, ia);
                    now.Add(key);
                    if (!touching.Contains(key))
                    {
                        entered.Add((a, b, key));
                    }
                }
            }
            touching = now;
            foreach (var (a, b, key) in entered)
            {
                // Both of a pair that entered hear of it while the receiver is still there.
                if (Live(a))
                {
                    Send(a.gameObject, b);
                }
                if (Live(b))
                {
                    Send(b.gameObject, a);
                }
                if (!Live(a) || !Live(b))
                {
                    touching.Remove(key);
                }
            }
        }

        private static void Send(GameObject go, Collider other)
        {
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToArray())
            {
                if (!mb.engineDestroyed)
                {
                    Messages.Send(mb, "OnTriggerEnter", other);
                }
            }
        }
    }
}
