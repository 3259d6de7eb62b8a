/*
 * Runs the plain map scene. On initialization it announces the context switch and records PlainMap
 * as the current context. On start it runs a small state machine and fades the screen fader out.
 * The machine nests Root, Tutorial and Main, and each enters its child at once, so Main is active
 * right after Run and waits for a segment choice before the Home scene loads.
 */
using DG.Tweening;
using Kernel.Core;
using Kernel.HSM;
using Kernel.ServiceLocator;
using Kernel.UI;
using Services.GameCore;
using Types;
using UnityEngine;
using Contexts.PlainMap.States;

namespace Contexts.PlainMap
{
	[DefaultExecutionOrder(-1000)]
	public class PlainMapContext : LocalSceneContext
	{
        [StaticInject]
        static IGameInstance _gameInstance;

		protected override void OnInitialized()
		{
            PrepareContext();
            // Published before the assignment below so that From still carries the previous
            // context.
            MessageRouter.Publish(new ContextChangedMessage() { Current = ContextId.PlainMap.ToString( ), From = _gameInstance.CurrentContext.ToString() });
            _gameInstance.CurrentContext = ContextId.PlainMap;
		}

		protected override void StartContext()
		{
			Debug.Log("Start PlainMapContext, City: " + _gameInstance.CurrentCity);
			FSM.Run("Root");

			ScreenFader.FadeOut(null);
		}

		protected override RootState BuildStateMachine()
		{
            var root = new PlainMapRootState();

			return new StateMachineBuilder(name)

				 .State("Root")
                    .Concrete(root)

					.Enter(state =>
						   {
							   state.PushState("Tutorial");
						   })

					.State("Tutorial")
					        .Enter(state =>
							{
								state.PushState("Main");
							})

								.State("Main")
                                    .Message<SegmentSelectedMessage>((state, msg) =>
                                                            {
                                                                Debug.Log($"Selected segment: {msg.Index}");
                                                                // The chosen index is stored on the game instance
                                                                // before the fade, and Home loads only in the
                                                                // fade-in callback.
                                                                _gameInstance.CurrentSegment = msg.Index;

                                                                ScreenFader.FadeIn(() =>
                                                                {
                                                                    KernelApplication.LoadScene("Home");
                                                                });
                                                            })
					    .End()

					.End()

				 .End()

                 .Build();
        }
	}
}
