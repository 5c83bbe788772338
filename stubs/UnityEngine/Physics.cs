// Stand-in for the Unity engine (UnityEngine): colliders and trigger contacts (axis-aligned boxes).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool isTrigger { get; set; }
        internal virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public Vector3 size { get; set; } = Vector3.one;
        internal override Bounds bounds
        {
            get
            {
                // The box never turns with the object's rotation and stays axis-aligned. Unity's
                // BoxCollider rotates with its Transform.
                Vector3 s = Vector3.Scale(size, transform.lossyScale);
                return new Bounds(transform.TransformPoint(center), new Vector3(System.Math.Abs(s.x), System.Math.Abs(s.y), System.Math.Abs(s.z)));
            }
        }
    }

    public static class Physics
    {
        internal static readonly Dictionary<(int, int), (Collider, Collider)> s_Contacts = new Dictionary<(int, int), (Collider, Collider)>();

        /// <summary>Once a frame: each new overlap of a trigger with another collider calls OnTriggerEnter on both sides.</summary>
        internal static void Step()
        {
            var cols = new List<Collider>();
            var boxes = new List<Bounds>();
            foreach (var g in EngineHost.s_Objects.ToArray())
            {
                if (g.m_Destroyed || !g.LiveActive) continue;
                foreach (var c in g.m_Components)
                    if (c is Collider col && !col.m_Destroyed) { cols.Add(col); boxes.Add(col.bounds); }
            }
            var now = new Dictionary<(int, int), (Collider, Collider)>();
            var entered = new List<(Collider, Collider)>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Collider a = cols[i], b = cols[j];
                    // Here a trigger pair counts even when neither side has a Rigidbody, and only
                    // enter and exit messages are sent. Unity needs a Rigidbody on one side and
                    // also sends OnTriggerStay each frame.
                    if (!a.isTrigger && !b.isTrigger) continue;
                    if (ReferenceEquals(a.m_GameObject, b.m_GameObject) || !boxes[i].Intersects(boxes[j])) continue;
                    int ia = a.GetInstanceID(), ib = b.GetInstanceID();
                    var key = ia < ib ? (ia, ib) : (ib, ia);
                    now[key] = (a, b);
                    if (!s_Contacts.ContainsKey(key)) entered.Add((a, b));
                }
            var exited = new List<(Collider, Collider)>();
            foreach (var kv in s_Contacts) if (!now.ContainsKey(kv.Key)) exited.Add(kv.Value);
            s_Contacts.Clear();
            foreach (var kv in now) s_Contacts[kv.Key] = kv.Value;
            foreach (var (a, b) in entered) { Send(a, b, "OnTriggerEnter"); Send(b, a, "OnTriggerEnter"); }
            foreach (var (a, b) in exited) { Send(a, b, "OnTriggerExit"); Send(b, a, "OnTriggerExit"); }
        }

        static void Send(Collider self, Collider other, string message)
        {
            if (!Object.Alive(self) || !Object.Alive(other) || self.m_GameObject == null || !self.m_GameObject.Live) return;
            foreach (var c in self.m_GameObject.m_Components.ToArray())
                if (c is MonoBehaviour mb && !mb.m_Destroyed && mb.m_Awoken) EngineHost.SendTo(mb, message, other);
        }
    }
}
