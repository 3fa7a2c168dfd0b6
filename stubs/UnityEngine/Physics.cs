// Stand-in for Unity's physics (UnityEngine): rigid bodies that turn and fall, fixed joints, box
// colliders and OnCollisionExit when two boxes stop overlapping. Only what the game's objects need.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity, whose solver holds a fixed joint together with forces, this stub copies the
    /// connected body's pose onto the transform each step. The offset it keeps is the one taken on
    /// the first call. Physics.Step also skips the joined object's own Rigidbody, so forces and
    /// gravity on it do nothing.
    /// </summary>
    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
        FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
    }

    public class Rigidbody : Component
    {
        public float mass = 1;
        public float drag;
        public float angularDrag = 0.05f;
        public float maxAngularVelocity = 7;
        public bool useGravity = true;
        public bool isKinematic;
        public RigidbodyConstraints constraints;
        public Vector3 velocity;
        public Vector3 angularVelocity;
        internal Vector3 force, torque;

        public void AddForceAtPosition(Vector3 force, Vector3 position)
        {
            this.force += force;
            torque += Vector3.Cross(position - transform.position, force);
        }

        internal void Step(float dt)
        {
            if (!isKinematic)
            {
                Vector3 size = Vector3.one;
                BoxCollider box = GetComponent<BoxCollider>();
                if (box != null) size = Vector3.Scale(box.size, transform.lossyScale);
                Vector3 inertia = new Vector3(size.y * size.y + size.z * size.z, size.x * size.x + size.z * size.z, size.x * size.x + size.y * size.y) * (mass / 12);
                velocity += force * (dt / mass);
                if (useGravity) velocity += Physics.gravity * dt;
                angularVelocity += new Vector3(Divide(torque.x, inertia.x, mass), Divide(torque.y, inertia.y, mass), Divide(torque.z, inertia.z, mass)) * dt;
                velocity = velocity * Mathf.Clamp01(1 - drag * dt);
                angularVelocity = angularVelocity * Mathf.Clamp01(1 - angularDrag * dt);
                if (angularVelocity.magnitude > maxAngularVelocity) angularVelocity = angularVelocity.normalized * maxAngularVelocity;
                if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) velocity.x = 0;
                if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) velocity.y = 0;
                if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) velocity.z = 0;
                if ((constraints & RigidbodyConstraints.FreezeRotationX) != 0) angularVelocity.x = 0;
                if ((constraints & RigidbodyConstraints.FreezeRotationY) != 0) angularVelocity.y = 0;
                if ((constraints & RigidbodyConstraints.FreezeRotationZ) != 0) angularVelocity.z = 0;
                transform.position = transform.position + velocity * dt;
                float angle = angularVelocity.magnitude * dt * Mathf.Rad2Deg;
                if (angle > 0) transform.rotation = Quaternion.AngleAxis(angle, angularVelocity) * transform.rotation;
            }
            force = torque = Vector3.zero;
        }

        private static float Divide(float torque, float inertia, float mass) { return torque / (inertia > 1e-6f ? inertia : mass); }
    }

    public class FixedJoint : Component
    {
        public Rigidbody connectedBody;
        internal Vector3 anchorPosition;
        internal Quaternion anchorRotation;
        internal bool anchored;

        /// <summary>
        /// Unlike Unity, whose solver holds a fixed joint together with forces, this stub copies
        /// the connected body's pose onto the transform each step, keeping the offset captured on
        /// the first call; Physics.Step also skips the joined object's own Rigidbody, so forces and
        /// gravity on it do nothing.
        /// </summary>
        internal void Follow()
        {
            Transform body = connectedBody.transform;
            if (!anchored)
            {
                anchored = true;
                anchorPosition = Quaternion.Inverse(body.rotation) * (transform.position - body.position);
                anchorRotation = Quaternion.Inverse(body.rotation) * transform.rotation;
            }
            transform.position = body.position + body.rotation * anchorPosition;
            transform.rotation = body.rotation * anchorRotation;
        }
    }

    public class Collider : Component { }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        public Vector3 center;
    }

    public class BoxCollider2D : Component
    {
        public Vector2 size = Vector2.one;
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        private static HashSet<(BoxCollider, BoxCollider)> touching = new HashSet<(BoxCollider, BoxCollider)>();

        internal static void Reset() { touching.Clear(); }

        /// <summary>
        /// Unlike Unity, overlapping boxes are never pushed apart and only OnCollisionExit is sent,
        /// never OnCollisionEnter or OnCollisionStay; boxes moved by the same body are never
        /// paired.
        /// </summary>
        internal static void Step(float dt)
        {
            List<Rigidbody> bodies = new List<Rigidbody>();
            List<FixedJoint> joints = new List<FixedJoint>();
            List<BoxCollider> boxes = new List<BoxCollider>();
            foreach (GameObject gameObject in Engine.objects.ToArray())
            {
                if (!gameObject.activeInHierarchy) continue;
                foreach (Component component in gameObject.components)
                {
                    if (component.destroyed) continue;
                    if (component is Rigidbody body) bodies.Add(body);
                    else if (component is FixedJoint joint && joint.connectedBody != null) joints.Add(joint);
                    else if (component is BoxCollider box) boxes.Add(box);
                }
            }
            foreach (Rigidbody body in bodies)
            {
                FixedJoint joint = body.GetComponent<FixedJoint>();
                if (joint == null || joint.connectedBody == null) body.Step(dt);
            }
            foreach (FixedJoint joint in joints) joint.Follow();

            HashSet<(BoxCollider, BoxCollider)> now = new HashSet<(BoxCollider, BoxCollider)>();
            List<Rigidbody> drivers = boxes.ConvertAll(Driver);
            for (int i = 0; i < boxes.Count; i++)
            {
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    if (drivers[i] == drivers[j]) continue;
                    if (Overlap(boxes[i], boxes[j])) now.Add((boxes[i], boxes[j]));
                }
            }
            foreach ((BoxCollider a, BoxCollider b) in touching)
            {
                if (!now.Contains((a, b)) && a != null && b != null && a.gameObject.activeInHierarchy && b.gameObject.activeInHierarchy)
                {
                    Engine.SendToObject(a.gameObject, "OnCollisionExit", new Collision { collider = b });
                    Engine.SendToObject(b.gameObject, "OnCollisionExit", new Collision { collider = a });
                }
            }
            touching = now;
        }

        // The body that moves a collider: its own, or the one its fixed joint follows.
        private static Rigidbody Driver(BoxCollider box)
        {
            FixedJoint joint = box.GetComponent<FixedJoint>();
            return joint != null && joint.connectedBody != null ? joint.connectedBody : box.GetComponent<Rigidbody>();
        }

        // Oriented boxes in the x-y plane, tested on their four edge axes.
        private static bool Overlap(BoxCollider a, BoxCollider b)
        {
            // Only x and y of the corners are projected, so boxes that are apart only in z still
            // count as touching, unlike Unity's 3D contact test.
            Vector3[] cornersA = Corners(a), cornersB = Corners(b);
            foreach (Vector3[] corners in new[] { cornersA, cornersB })
            {
                for (int e = 0; e < 2; e++)
                {
                    Vector3 edge = corners[e + 1] - corners[e];
                    Vector2 axis = new Vector2(-edge.y, edge.x);
                    float minA, maxA, minB, maxB;
                    Project(cornersA, axis, out minA, out maxA);
                    Project(cornersB, axis, out minB, out maxB);
                    if (maxA < minB || maxB < minA) return false;
                }
            }
            return true;
        }

        private static Vector3[] Corners(BoxCollider box)
        {
            Vector3 h = box.size / 2;
            Transform t = box.transform;
            return new[] {
                t.TransformPoint(box.center + new Vector3(-h.x, -h.y, 0)), t.TransformPoint(box.center + new Vector3(h.x, -h.y, 0)),
                t.TransformPoint(box.center + new Vector3(h.x, h.y, 0)), t.TransformPoint(box.center + new Vector3(-h.x, h.y, 0)) };
        }

        private static void Project(Vector3[] corners, Vector2 axis, out float min, out float max)
        {
            min = float.MaxValue;
            max = float.MinValue;
            foreach (Vector3 c in corners)
            {
                float d = c.x * axis.x + c.y * axis.y;
                min = Math.Min(min, d);
                max = Math.Max(max, d);
            }
        }
    }
}
