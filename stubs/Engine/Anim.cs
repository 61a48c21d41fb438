// Stand-in for Unity's Animator: it plays nothing and keeps the values set on it. Animation events
// (StepEnd, ThrowEnd, ...) are fired by the player, not here.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        Dictionary<string, int> ints = new Dictionary<string, int>();

        public float speed { get; set; } = 1f;

        public void SetInteger(string name, int value) { ints[name] = value; }
        public int GetInteger(string name) { int v; ints.TryGetValue(name, out v); return v; }

        // A copy made by Instantiate keeps its own values from then on.
        internal override void Copied() { ints = new Dictionary<string, int>(ints); }
    }
}
