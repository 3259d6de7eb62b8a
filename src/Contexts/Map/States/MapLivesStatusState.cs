/*
 * Shows the LivesStatus dialog, listens for life changes while the dialog is open and sells lives
 * for gold.
 */
using Kernel.ServiceLocator;
using Kernel.FSM;
using Kernel.HSM;
using Kernel.UI;
using Services.Data;
using Services.GameCore;
using UnityEngine;
using UI.Forms;

namespace Contexts.Map.States
{
	public class MapLivesStatusState
	{
		[StaticInject] private static ICommonDataProvider _commonDataProvider;

		private Form _form;

		void Awake()
		{
			_form = FormDialogSimple.Create("LivesStatus");
		}

		void OnEnter()
		{
			_form.Open();
			// The handler is added on enter and removed on exit, so it only fires while this state
			// is active.
			_commonDataProvider.LivesChanged += CommonDataProvider_LivesChanged;
		}

		void OnExit()
		{
			if(_form != null) _form.Close();
			_commonDataProvider.LivesChanged -= CommonDataProvider_LivesChanged;
		}

		void OnDestroy()
		{
			if(_form != null) _form.Destroy();
		}

		void CommonDataProvider_LivesChanged(int lives)
		{
			// Any positive count publishes the message, so buying even one life moves the player
			// on to LevelStart.
			if (lives > 0)
				MessageRouter.Publish(new NoLivesResolvedMessage());
		}

		public void BuyLives(BuyLivesMessage msg)
		{
			// With Gold 100, Price 50 and Count 1, and lives not full, one life is added and then
			// 50 gold is spent. Not enough gold or full lives leaves both values unchanged.
			if (_commonDataProvider.Gold >= msg.Price && !_commonDataProvider.IsFullLives)
			{
				_commonDataProvider.Lives += msg.Count;
				_commonDataProvider.GoldSpend(msg.Price, "lives");
			}
		}
	}
}
