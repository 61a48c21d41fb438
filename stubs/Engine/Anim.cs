// Stand-in for Unity's Animator: it plays nothing, so the state parameters set on it go nowhere.
// Animation events (StepEnd, ThrowEnd, ...) are fired by the player, not here.
namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public float speed { get; set; } = 1f;

        public void SetInteger(string name, int value) { }
    }
}
