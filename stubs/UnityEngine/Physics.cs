// Stand-in for the Unity engine's physics (colliders, CharacterController, Rigidbody, trigger and
// collision messages): a plain replacement, not a physics engine. Trigger spheres overlap by
// distance, bodies fall straight down onto the ground, and the ground is every solid collider on
// an object with no Rigidbody and no CharacterController, at that object's height.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
    }

    public class SphereCollider : Collider
    {
        public float radius { get; set; } = 0.5f;
    }

    public class CharacterController : Collider
    {
        public float radius { get; set; } = 0.5f;

        /// <summary>Moves the object, never below the ground it stands on.</summary>
        public void Move(Vector3 motion)
        {
            Vector3 position = transform.position;
            GameObject ground = Physics.GroundBelow(position.y);
            position += motion;
            if (ground != null && position.y < ground.transform.position.y)
            {
                position.y = ground.transform.position.y;
            }
            transform.position = position;
        }
    }

    public class Rigidbody : Component
    {
        internal float fallSpeed;

        public bool isKinematic { get; set; }
    }

    public class Collision
    {
        internal Collision(GameObject gameObject) => this.gameObject = gameObject;

        public GameObject gameObject { get; }
    }

    static class Physics
    {
        const float Gravity = 9.81f;
        static HashSet<(Collider, Collider)> overlaps = new HashSet<(Collider, Collider)>();

        internal static void Clear() => overlaps.Clear();

        static float Radius(Collider collider) =>
            collider is SphereCollider sphere ? sphere.radius : collider is CharacterController character ? character.radius : 0;

        internal static void Step()
        {
            List<Collider> colliders = Object.FindObjectsOfType<Collider>().Where(c => c.enabled).ToList();
            var now = new HashSet<(Collider, Collider)>();
            foreach (Collider trigger in colliders.Where(c => c.isTrigger && c is SphereCollider))
            {
                foreach (Collider other in colliders)
                {
                    if (other.gameObject != trigger.gameObject && !now.Contains((other, trigger)) &&
                        Vector3.Distance(trigger.transform.position, other.transform.position) <= Radius(trigger) + Radius(other))
                    {
                        now.Add((trigger, other));
                    }
                }
            }

            // An overlap that ended is told first, so a player touching with a second collider
            // is back in range the same frame.
            foreach ((Collider a, Collider b) in overlaps.Where(p => !now.Contains(p)).ToList())
            {
                if (a != null && b != null)
                {
                    Tell(a, b, "OnTriggerExit");
                }
            }
            foreach ((Collider a, Collider b) pair in now)
            {
                if (!overlaps.Contains(pair))
                {
                    Tell(pair.a, pair.b, "OnTriggerEnter");
                }
                Tell(pair.a, pair.b, "OnTriggerStay");
            }
            overlaps = now;

            foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>().Where(b => !b.isKinematic))
            {
                Vector3 position = body.transform.position;
                GameObject ground = GroundBelow(position.y);
                if (ground == null || position.y <= ground.transform.position.y)
                {
                    body.fallSpeed = 0;
                    continue;
                }
                body.fallSpeed += Gravity * Time.deltaTime;
                position.y -= body.fallSpeed * Time.deltaTime;
                bool landed = position.y <= ground.transform.position.y;
                position.y = System.Math.Max(position.y, ground.transform.position.y);
                body.transform.position = position;
                if (landed)
                {
                    body.fallSpeed = 0;
                    PlayerLoop.SendToObject(body.gameObject, "OnCollisionEnter", new Collision(ground));
                }
            }
        }

        static void Tell(Collider a, Collider b, string message)
        {
            PlayerLoop.SendToObject(a.gameObject, message, b);
            PlayerLoop.SendToObject(b.gameObject, message, a);
        }

        /// <summary>The highest ground at or below the height.</summary>
        internal static GameObject GroundBelow(float height) => Object.FindObjectsOfType<Collider>()
            .Where(c => c.enabled && !c.isTrigger && c.GetComponent<Rigidbody>() == null && c.GetComponent<CharacterController>() == null)
            .Select(c => c.gameObject)
            .Where(g => g.transform.position.y <= height + 1e-4f)
            .OrderByDescending(g => g.transform.position.y)
            .FirstOrDefault();
    }
}
