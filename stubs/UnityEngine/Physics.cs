// Stand-in for the engine's physics: Rigidbody integration, colliders, joints, collisions and a Raycast that finds nothing.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Only Force and Impulse exist in this stub; Unity's ForceMode also has Acceleration and
    /// VelocityChange.
    /// </summary>
    public enum ForceMode
    {
        Force = 0,
        Impulse = 1
    }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionY = 4
    }

    public class Rigidbody : Component
    {
        public float mass = 1f;
        public float drag;
        public float angularDrag = 0.05f;
        public bool useGravity = true;
        public bool isKinematic;
        public RigidbodyConstraints constraints;

        private Vector3 linear;
        private Vector3 angular;
        private Vector3 force;
        private Vector3 torque;

        public Vector3 velocity
        {
            get { return linear; }
            set { linear = value; }
        }

        public Vector3 angularVelocity
        {
            get { return angular; }
            set { angular = value; }
        }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (mode == ForceMode.Impulse)
                linear += force / mass;
            else
                this.force += force;
        }

        public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            AddForce(transform.rotation * force, mode);
        }

        /// <summary>
        /// Torque is divided by mass here, both as an impulse and when integrated each step, where
        /// Unity uses the body's inertia tensor.
        /// </summary>
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            if (mode == ForceMode.Impulse)
                angular += torque / mass;
            else
                this.torque += torque;
        }

        // One fixed step: forces and gravity, drag, frozen axes, then position and rotation.
        internal void Integrate(float dt)
        {
            if (!isKinematic && gameObject.Live)
            {
                Vector3 acceleration = force / mass;
                if (useGravity)
                    acceleration += Physics.gravity;
                linear += acceleration * dt;
                angular += torque / mass * dt;
                linear *= Math.Max(0f, 1f - drag * dt);
                angular *= Math.Max(0f, 1f - angularDrag * dt);
                if ((constraints & RigidbodyConstraints.FreezePositionX) != 0)
                    linear.x = 0f;
                if ((constraints & RigidbodyConstraints.FreezePositionY) != 0)
                    linear.y = 0f;
                transform.position += linear * dt;
                float speed = angular.magnitude;
                if (speed > 0f)
                    transform.rotation = Quaternion.AngleAxis(speed * dt * Mathf.Rad2Deg, angular / speed) * transform.rotation;
            }
            force = torque = Vector3.zero;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
    }

    public class CapsuleCollider : Collider
    {
    }

    public class BoxCollider : Collider
    {
    }

    public class Joint : Component
    {
        public Rigidbody connectedBody;
    }

    public class FixedJoint : Joint
    {
    }

    public class CharacterJoint : Joint
    {
    }

    public class Collision
    {
        public readonly GameObject gameObject;
        public readonly Transform transform;
        public readonly Collider collider;
        public readonly Rigidbody rigidbody;

        internal Collision(GameObject other)
        {
            gameObject = other;
            transform = other.transform;
            collider = other.GetComponent<Collider>();
            rigidbody = other.rigidbody;
        }
    }

    public struct RaycastHit
    {
        public float distance;
        public Vector3 point;
        public Transform transform;
    }

    public static class Physics
    {
        internal static readonly Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        internal static void Step(float dt)
        {
            Host.bodies.RemoveAll(b => b.destroyed);
            foreach (Rigidbody body in Host.bodies.ToArray())
                if (!body.destroyed)
                    body.Integrate(dt);
        }

        // No colliders here, so rays hit nothing.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            return false;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            return false;
        }

        /// <summary>
        /// This overload also reports no hit, where Unity casts the ray against the scene's
        /// colliders.
        /// </summary>
        public static bool Raycast(Ray ray, float maxDistance, int layerMask)
        {
            return false;
        }
    }
}
