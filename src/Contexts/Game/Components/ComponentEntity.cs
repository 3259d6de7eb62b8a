/*
 * Runs a single-state machine in which every POINTER_DOWN publishes a UseComponentMessage carrying
 * this entity's identity id.
 */
using Kernel.HSM;

namespace Contexts.Game.Components
{
    public class ComponentEntity : SceneEntity
    {
        protected override void Start()
        {
            FSM.Run("Idle");
        }

        protected override RootState CreateFsm()
        {
            // Idle has no transitions, so the machine stays in it and each press publishes again.
            return new StateMachineBuilder(gameObject.name)
                .State("Idle")
                    .Event("POINTER_DOWN", state => MessageRouter.Publish(new UseComponentMessage
                    {
                        ComponentId = Identity.Id
                    }))
                .End()
                .Build();
        }
    }
}
