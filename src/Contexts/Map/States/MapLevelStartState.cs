/*
 * Holds the LevelStart dialog, which is created in Awake, opened on enter, closed on exit and
 * destroyed on destroy. PlayChosenLevel starts the level whose segment and index
 * MapMainState.ChooseLevel stored.
 */
using Contexts.States;
using Kernel.Core;
using Kernel.HSM;
using Kernel.ServiceLocator;
using Kernel.UI;
using Services.Data;
using Services.GameCore;
using UnityEngine;
using UI.Forms;

namespace Contexts.Map.States
{
	public class MapLevelStartState
	{
		private Form _levelStart;

		void Awake()
		{
			_levelStart = FormDialogSimple.Create("LevelStart");
		}

		void OnEnter()
		{
			// This relies on Awake having run first, because this call has no null check.
			_levelStart.Open();
		}

		void OnExit()
		{
			if(_levelStart != null) _levelStart.Close();
		}

		void OnDestroy()
		{
			if(_levelStart != null) _levelStart.Destroy();
		}

		public void PlayChosenLevel()
		{
			// The Game scene loads in the fade-in callback, so the switch happens only after the
			// fade.
			ScreenFader.FadeIn(() => KernelApplication.LoadScene("Game"));
		}
	}
}
