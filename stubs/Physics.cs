// Stands in for the Unity engine's physics, plainly: bodies keep a velocity, colliders are spheres,
// and contacts reach the scripts (written here, not Unity's code).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Impulse }

    [Flags]
    public enum RigidbodyConstraints
    {
        FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationZ = 64
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1;
        public float drag;
        public RigidbodyConstraints constraints;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) =>
            velocity = velocity + (mode == ForceMode.Impulse ? force / mass : force / mass * Time.deltaTime);

        internal void Move(float step)
        {
            velocity = velocity * Math.Max(0f, 1f - drag * step);
            if (constraints.HasFlag(RigidbodyConstraints.FreezePositionX)) velocity.x = 0;
            if (constraints.HasFlag(RigidbodyConstraints.FreezePositionY)) velocity.y = 0;
            if (constraints.HasFlag(RigidbodyConstraints.FreezePositionZ)) velocity.z = 0;
            transform.position = transform.position + velocity * step;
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
        public GameObject gameObject { get; }
        internal Collision(GameObject other) { gameObject = other; }
    }

    public static class Physics
    {
        static readonly bool[,] ignored = new bool[32, 32];
        static HashSet<(SphereCollider, SphereCollider)> touching = new HashSet<(SphereCollider, SphereCollider)>();

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true) =>
            ignored[layer1, layer2] = ignored[layer2, layer1] = ignore;

        internal static void Reset()
        {
            Array.Clear(ignored);
            touching.Clear();
        }

        // One fixed step: bodies move, then pairs that start to overlap get their message once
        internal static void Simulate()
        {
            var objects = Engine.live.Where(g => g.activeInHierarchy).ToList();
            // Bodies move only by their velocity here; unlike Unity, where a Rigidbody uses
            // gravity by default, no gravity is applied.
            foreach (var body in objects.Select(g => g.GetComponent<Rigidbody>()).Where(b => b != null)) body.Move(Time.deltaTime);
            var colliders = objects.SelectMany(g => g.components.OfType<SphereCollider>()).ToList();
            var now = new HashSet<(SphereCollider, SphereCollider)>();
            var entered = new List<(SphereCollider a, SphereCollider b)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    SphereCollider a = colliders[i], b = colliders[j];
                    GameObject ga = a.gameObject, gb = b.gameObject;
                    if (ga == gb || ignored[ga.layer, gb.layer]) continue;
                    // Contacts are found from sphere distance alone, and overlapping solid
                    // colliders are not pushed apart as Unity would; only the enter message is
                    // sent, never Stay or Exit.
                    if (Vector3.Distance(a.transform.position, b.transform.position) >= a.radius + b.radius) continue;
                    if (ga.GetComponent<Rigidbody>() == null && gb.GetComponent<Rigidbody>() == null) continue;
                    now.Add((a, b));
                    if (!touching.Contains((a, b))) entered.Add((a, b));
                }
            touching = now;
            foreach (var (a, b) in entered)
            {
                if (a.isTrigger || b.isTrigger)
                {
                    Engine.Broadcast(a.gameObject, "OnTriggerEnter", b);
                    Engine.Broadcast(b.gameObject, "OnTriggerEnter", a);
                }
                else
                {
                    Engine.Broadcast(a.gameObject, "OnCollisionEnter", new Collision(b.gameObject));
                    Engine.Broadcast(b.gameObject, "OnCollisionEnter", new Collision(a.gameObject));
                }
            }
        }
    }

    // types only
    public struct LayerMask { }
    public struct RaycastHit { }
}
