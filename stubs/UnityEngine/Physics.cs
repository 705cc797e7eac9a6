// Stand-in for the Unity engine: rigid bodies moved by their forces, sphere colliders, and the
// contact messages the scripts listen for. No physics solver: overlaps only send messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force,
        Acceleration,
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1;
        public float drag;
        Vector3 _acceleration;

        public void AddForce(Vector3 force, ForceMode mode)
        {
            // A force that is not a number is refused, as the engine refuses it.
            if (float.IsFinite(force.x + force.y + force.z))
                _acceleration += mode == ForceMode.Force ? force / mass : force;
        }

        public void AddRelativeForce(Vector3 force, ForceMode mode) => AddForce(transform.rotation * force, mode);

        internal void Step()
        {
            velocity = (velocity + _acceleration * Time.step) * Math.Max(0, 1 - drag * Time.step);
            _acceleration = Vector3.zero;
            transform.position += velocity * Time.step;
        }
    }

    public class Collider : Component
    {
        public bool isTrigger;
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
    }

    public class Collision
    {
        public GameObject gameObject { get; internal set; }
    }

    public static partial class Host
    {
        static HashSet<(Collider, Collider)> s_touching = new HashSet<(Collider, Collider)>();

        /// <summary>
        /// Moves the bodies, then sends the contact messages: collision on the step two solid
        /// colliders start touching, trigger enter and then stay for every step a trigger overlaps.
        /// </summary>
        static void Simulate()
        {
            foreach (var body in Live<Rigidbody>().ToList())
                body.Step();
            var colliders = Live<SphereCollider>().ToList();
            var touching = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    var a = colliders[i];
                    var b = colliders[j];
                    if (Body(a) == Body(b) || (a.transform.position - b.transform.position).magnitude >= a.radius + b.radius)
                        continue;
                    bool first = touching.Add((a, b)) && !s_touching.Contains((a, b));
                    if (a.isTrigger || b.isTrigger)
                    {
                        if (first)
                            Tell(a, b, "OnTriggerEnter", b, a);
                        Tell(a, b, "OnTriggerStay", b, a);
                    }
                    else if (first)
                        Tell(a, b, "OnCollisionEnter", new Collision { gameObject = b.gameObject }, new Collision { gameObject = a.gameObject });
                }
            s_touching = touching;
        }

        // A collider belongs to the body on its own object or the nearest one above it.
        static Rigidbody Body(Collider collider)
        {
            for (var t = collider.transform; t != null; t = t._parent)
                if (t.GetComponent<Rigidbody>() is Rigidbody body)
                    return body;
            return null;
        }

        // The later-made of the two hears first.
        static void Tell(Collider a, Collider b, string message, object toA, object toB)
        {
            foreach (var behaviour in b.gameObject.components.OfType<MonoBehaviour>().ToList())
                Send(behaviour, message, toB);
            foreach (var behaviour in a.gameObject.components.OfType<MonoBehaviour>().ToList())
                Send(behaviour, message, toA);
        }
    }
}
