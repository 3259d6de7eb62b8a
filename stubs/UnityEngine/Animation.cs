// Stand-in for Unity's Mecanim animation (Animator, StateMachineBehaviour): an Animator plays
// nothing; the state machine behaviours of an animator controller get OnStateEnter/OnStateExit
// only when the host calls them, as no clip runs here.

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public void SetTrigger(string name) { }
    }

    public struct AnimatorStateInfo { }

    public abstract class StateMachineBehaviour : Object
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }

        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }
}
