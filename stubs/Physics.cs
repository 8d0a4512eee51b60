// Stand-in for Unity's 2D physics as plain state: bodies that forces move at each physics step,
// joints and colliders that hold their settings, contacts that the host reports.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public float mass = 1f;
        public float gravityScale = 1f;
        public Vector2 centerOfMass;
        Vector2 force;
        float torque;

        public void AddForce(Vector2 f) { force += f; }
        public void AddTorque(float t) { torque += t; }

        /// <summary>
        /// Unlike Unity's solver, a step here ignores gravityScale, centerOfMass and collisions,
        /// and divides torque by mass rather than by the body's rotational inertia.
        /// </summary>
        internal void Step(float step)
        {
            velocity += force / mass * step;
            angularVelocity += torque / mass * step;
            force = Vector2.zero;
            torque = 0f;
            transform.position += (Vector3)(velocity * step);
            transform.rotation = Quaternion.AngleAxis(angularVelocity * step, Vector3.forward) * transform.rotation;
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public class HingeJoint2D : Behaviour
    {
        public Rigidbody2D connectedBody;
        public Vector2 anchor;
        public Vector2 connectedAnchor;
    }

    public struct ContactPoint2D
    {
        public Vector2 point;
    }

    public class Collision2D
    {
        public GameObject gameObject { get; private set; }
        public Transform transform { get { return gameObject.transform; } }
        public Rigidbody2D rigidbody { get { return gameObject.GetComponent<Rigidbody2D>(); } }
        public Collider2D collider { get { return gameObject.GetComponent<Collider2D>(); } }
        public Vector2 relativeVelocity { get; private set; }
        public ContactPoint2D[] contacts { get; private set; }

        public Collision2D(GameObject other, Vector2 relativeVelocity, Vector2 point)
        {
            gameObject = other;
            this.relativeVelocity = relativeVelocity;
            contacts = new[] { new ContactPoint2D { point = point } };
        }
    }

    public static class Physics2D
    {
        static HashSet<long> ignored = new HashSet<long>();
        static long Key(int a, int b) { return a < b ? ((long)a << 32) | (uint)b : ((long)b << 32) | (uint)a; }
        /// <summary>
        /// Only the pair is recorded; nothing in this stub filters contacts by it, while Unity
        /// stops the two layers colliding.
        /// </summary>
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (ignore) ignored.Add(Key(layer1, layer2)); else ignored.Remove(Key(layer1, layer2));
        }
        public static bool GetIgnoreLayerCollision(int layer1, int layer2) { return ignored.Contains(Key(layer1, layer2)); }
    }

    public struct RaycastHit
    {
        public Vector3 point;
    }

    /// <summary>The game has no 3D colliders, so a ray hits nothing.</summary>
    public static class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit)
        {
            hit = new RaycastHit();
            return false;
        }
    }

    public static class LayerMask
    {
        static string[] builtIn = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };
        /// <summary>The project's own layers from 8 on, a project setting that the host gives.</summary>
        public static string[] UserLayers = new string[0];
        public static int NameToLayer(string name)
        {
            int i = System.Array.IndexOf(builtIn, name);
            if (i >= 0) return i;
            i = System.Array.IndexOf(UserLayers, name);
            return i >= 0 ? 8 + i : -1;
        }
    }
}
