/*
 * Base for scene contexts that run a state machine. Subclasses call PrepareContext, the machine is
 * built when the context starts and terminated when it stops.
 */
using System.Diagnostics;
using Kernel.Core;
using Kernel.HSM;
using Kernel.ServiceLocator;
using Kernel.UI;
using UI.Behaviours;
using UI.Forms;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Contexts
{
    public abstract class LocalSceneContext : SceneContext
    {
        protected RootState FSM { get; set; }

        protected override void OnInitializedInternal()
        {
            
        }

        /// <summary>
        /// Requires KernelConfiguration.Configure to have run, since it reuses AssemblyFields. It
        /// creates the screen blocker form only if one is not already instantiated.
        /// </summary>
        protected void PrepareContext()
        {
            Locator.InjectStaticFields(KernelConfiguration.AssemblyFields);

            Locator.ExecuteServices();

            if (!ScreenBlocker.IsInstantiated)
                UIManager.CreateForm("ScreenBlocker", "ScreenBlocker");

        }

        protected override void StartContextInternal()
        {
            FSM = BuildStateMachine();
        }

        protected override void StopContextInternal()
        {
            if (FSM != null)
            {
                FSM.Terminate();
                FSM = null;
            }
        }

        /// <summary>
        /// Ticks the state machine each frame while one exists. The Escape key, which Unity also
        /// reports for the Android back button, publishes BackMessage.
        /// </summary>
        protected virtual void Update()
        {
            if (FSM != null)
                FSM.Update();

            if (Input.GetKeyDown(KeyCode.Escape))
            {
                MessageRouter.Publish(new BackMessage());
            }
        }

        protected abstract RootState BuildStateMachine();
    }
}
