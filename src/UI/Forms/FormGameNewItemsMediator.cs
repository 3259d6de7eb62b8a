/*
 * Hands the game scene system's NewEntities list to the form each time it opens; the form animates
 * and announces that list.
 */
using Contexts.Game;
using Contexts.Game.Components;
using Contexts.Game.Systems;
using Kernel.HSM;
using Kernel.ServiceLocator;
using Kernel.UI;
using UI.Forms;
using UnityEngine;

namespace UI.Forms
{
	public class FormGameNewItemsMediator : FormMediator<FormGameNewItems>
	{
		[StaticInject]
		private static GameSceneSystem _sceneSystem;

		protected override void OnFormOpen()
		{
			View.NewEntities = _sceneSystem.NewEntities;
		}
	}
}
