// Stand-in for Unity's Mecanim animation (Animator, StateMachineBehaviour): an Animator keeps the
// parameters it is given and plays nothing; the state machine behaviours of an animator
// controller get OnStateEnter/OnStateExit only when the host calls them, as no clip runs here.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        /// <summary>The triggers set and not yet consumed by a transition (none runs here).</summary>
        public readonly HashSet<string> Triggers = new HashSet<string>();

        public void SetTrigger(string name) => Triggers.Add(name);
    }

    public struct AnimatorStateInfo { }

    public abstract class StateMachineBehaviour : Object
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }

        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }
}
