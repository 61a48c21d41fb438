// Stand-in for Unity's navigation (UnityEngine.AI: NavMeshAgent, NavMeshObstacle). There is no
// navigation mesh: the floor is flat, and at each fixed step an agent walks its speed times the step
// straight toward its destination, facing the way it goes. Obstacles keep their settings.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        static readonly List<NavMeshAgent> made = new List<NavMeshAgent>();     // every one made or copied
        internal NavMeshAgent() { made.Add(this); }
        internal override void Copied() { made.Add(this); }

        Vector3 dest;
        bool hasPath;

        public float speed { get; set; } = 3.5f;
        public Vector3 velocity { get; private set; }
        public Vector3 destination { set { dest = value; hasPath = true; } }
        // Along the floor, so the height of the destination does not count.
        public float remainingDistance { get { return hasPath ? Flat(transform.position).magnitude : 0f; } }

        Vector3 Flat(Vector3 from) { return new Vector3(dest.x - from.x, 0, dest.z - from.z); }

        void Walk(float dt)
        {
            velocity = new Vector3();
            // A disabled agent leaves the navigation mesh and forgets its path.
            if (!enabled) { hasPath = false; return; }
            if (!hasPath) return;
            Transform t = transform;
            Vector3 p = t.position, d = Flat(p);
            float left = d.magnitude, step = speed * dt;
            if (left <= step) { t.position = new Vector3(dest.x, p.y, dest.z); return; }
            Vector3 dir = d / left;
            t.position = p + step * dir;
            velocity = speed * dir;
            t.rotation = Quaternion.Euler(0, (float)(Math.Atan2(dir.x, dir.z) * 180 / Math.PI), 0);
        }

        [ModuleInitializer]
        internal static void Hook()
        {
            EngineLoop.onFixedStep += () =>
            {
                made.RemoveAll(a => a.destroyed);
                foreach (NavMeshAgent a in made.ToArray()) if (a.gameObject.activeInHierarchy) a.Walk(Time.fixedDeltaTime);
            };
            EngineLoop.onReset += () => made.Clear();
        }
    }

    public class NavMeshObstacle : Behaviour
    {
        public float radius { get; set; } = 0.5f;
    }
}
