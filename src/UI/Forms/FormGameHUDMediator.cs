/*
 * Binds the HUD view to live game state while the form is open. On open it reads the level
 * parameters and initializes the view with them. Then, for the level's target type and condition
 * type, it writes a starting value and subscribes to the matching reactive game values, so each
 * change refreshes the labels and the progress bar. Booster state messages add, trigger or remove
 * booster icons, and combo timer and points are passed on as they change. Every subscription goes
 * into one disposable that is disposed on close, where the pause handler is also unhooked.
 */
using Contexts.Game;
using Contexts.Game.Systems;
using Data;
using System;
using Kernel.HSM;
using Kernel.ServiceLocator;
using Kernel.UI;
using Services.Data;
using UniRx;
using UnityEngine;

namespace UI.Forms
{
	internal class FormGameHUDMediator : FormMediator<FormGameHUD>
	{
		/// <summary>
		/// Static services shared by every instance; OnFormOpen uses them with no null checks, so
		/// they must be injected before the form first opens.
		/// </summary>
		[StaticInject]
		private static GameSystem _gameSystem;

		[StaticInject]
		private static ILevelDataProvider _levelDataProvider;

		/// <summary>
		/// Created fresh on each open, so disposing it on close ends exactly the subscriptions made
		/// during that open.
		/// </summary>
		private CompositeDisposable       _disposable;

		protected override void OnRegistered()
		{
			base.OnRegistered();
		}

		protected override void OnFormOpen()
		{
			base.OnFormOpen();

			// -------------------------------------------------------------------------
			_disposable = new CompositeDisposable();

			var parameters = _levelDataProvider.GetLevelParameters();
			// Init must come before the Update calls below, because it picks which condition label
			// UpdateConditionLabel writes to and which containers are shown.
			View.Init(parameters);

			// Target
			if (parameters.Target.Type == Types.LevelTargetType.Likes)
			{
				// The label is set once directly; the progress bar only changes when the
				// subscription fires.
				View.UpdateTargetLabel(_gameSystem.Likes + "/" + parameters.Target.Count);
				_gameSystem._Likes.Subscribe(i =>
				{
					View.UpdateTargetLabel(_gameSystem.Likes + "/" + parameters.Target.Count);
					View.UpdateTargetProgress(_gameSystem.Likes, parameters.Target.Count);
				}).AddTo(_disposable);

			}
			else if (parameters.Target.Type == Types.LevelTargetType.Characters)
			{
				View.UpdateTargetLabel(_gameSystem.CharactersOrderSuccess + "/" + parameters.Target.Count);
				_gameSystem._CharactersOrderSuccess.Subscribe(i =>
				{
					View.UpdateTargetLabel(_gameSystem.CharactersOrderSuccess + "/" + parameters.Target.Count);
					View.UpdateTargetProgress(_gameSystem.CharactersOrderSuccess, parameters.Target.Count);
				}).AddTo(_disposable);

				// Additional
				View.UpdateAdditionalLabel(_gameSystem.Likes.ToString());
				_gameSystem._Likes.Subscribe(i => {
					View.UpdateAdditionalLabel(_gameSystem.Likes.ToString());
				}).AddTo(_disposable);
			}
			else if (parameters.Target.Type == Types.LevelTargetType.Stars)
			{
				View.UpdateTargetLabel(_gameSystem.Stars + "/" + parameters.Target.Count);
				_gameSystem._Stars.Subscribe(i =>
				{
					View.UpdateTargetLabel(_gameSystem.Stars + "/" + parameters.Target.Count);
					View.UpdateTargetProgress(_gameSystem.Stars, parameters.Target.Count);
				}).AddTo(_disposable);

				// Additional
				View.UpdateAdditionalLabel(_gameSystem.Likes.ToString());
				_gameSystem._Likes.Subscribe(i => {
					View.UpdateAdditionalLabel(_gameSystem.Likes.ToString());
				}).AddTo(_disposable);
			}
			else if (parameters.Target.Type == Types.LevelTargetType.OrderUsed)
			{
				// The order id is captured once, so the closure keeps counting the same order for
				// as long as the form stays open.
				var orderId = parameters.Target.Id;
				View.UpdateTargetLabel(GetOrderUsed(orderId) + "/" + parameters.Target.Count);
				// Progress counts uses of the one order named by the target's Id.
				_gameSystem._CharacterOrderUsed.Subscribe(i => {
					var orderUsed = GetOrderUsed(orderId);
					View.UpdateTargetLabel(orderUsed + "/" + parameters.Target.Count);					
					View.UpdateTargetProgress(orderUsed, parameters.Target.Count);
				}).AddTo(_disposable);

				// Additional
				View.UpdateAdditionalLabel(_gameSystem.Likes.ToString());
				_gameSystem._Likes.Subscribe(i => {
					View.UpdateAdditionalLabel(_gameSystem.Likes.ToString());
				}).AddTo(_disposable);
			}
			else
				throw new NotImplementedException(parameters.Target.Type.ToString());

			// -------------------------------------------------------------------------
			// Condition
			if (parameters.Condition.Type == Types.LevelConditionType.Time)
			{
				View.UpdateConditionLabel(GetTimerString(_gameSystem.Timer));
				_gameSystem._Timer.Subscribe(i => {
					View.UpdateConditionLabel(GetTimerString(_gameSystem.Timer));
				}).AddTo(_disposable);
			}
			else if (parameters.Condition.Type == Types.LevelConditionType.Characters)
			{
				// Characters left depends on both the target count and created characters, so
				// either change refreshes it.
				View.UpdateConditionLabel(_gameSystem.GetCharactersLeft().ToString());
				// Both subscriptions share the same handler, and either one fires a full recompute
				// through GetCharactersLeft.
				_gameSystem._TargetCharacters.Subscribe(i =>
				{
					View.UpdateConditionLabel(_gameSystem.GetCharactersLeft().ToString());
				}).AddTo(_disposable);
				_gameSystem._CharactersCreated.Subscribe(i =>
				{
					View.UpdateConditionLabel(_gameSystem.GetCharactersLeft().ToString());
				}).AddTo(_disposable);
			}
			else if (parameters.Condition.Type == Types.LevelConditionType.OrderUsed)
			{
				View.UpdateConditionLabel(GetOrderUsedLeft().ToString());
				// Both the target count and the used count feed the remaining value, so a change
				// to either refreshes the label.
				_gameSystem._TargetCharacterOrderUsed.Subscribe(i => {
					View.UpdateConditionLabel(GetOrderUsedLeft().ToString());
				}).AddTo(_disposable);
				_gameSystem._CharacterOrderUsed.Subscribe(i => {
					View.UpdateConditionLabel(GetOrderUsedLeft().ToString());
				}).AddTo(_disposable);
			}
			else
				throw new NotImplementedException(parameters.Condition.Type.ToString());

			// Applied boosters
			foreach (var booster in _gameSystem.AppliedBoosters)
				View.AddBooster(booster.Id, booster.Config);

			// Boosters changed
			MessageRouter.Subscribe<BoosterStateChangedMessage>(msg =>
			{
				// Only these three states are handled; any other booster state is ignored.
				switch (msg.State)
				{
					case Types.LevelBoosterStates.Applied:
						// An id that is already shown gets a second view, and the view then routes
						// triggers and removals only to the first one.
						View.AddBooster(msg.Booster.Id, msg.Booster.Config);
						break;

					case Types.LevelBoosterStates.Triggered:
						View.BoosterTriggeredHandler(msg.Booster.Id);
						break;

					case Types.LevelBoosterStates.Disposed:
						View.RemoveBooster(msg.Booster.Id);
						break;
				}
			}).AddTo(_disposable);

			// Combo
			View.UpdateComboTimer(_gameSystem.ComboTimer);
			_gameSystem._ComboTimer.Subscribe(i =>
			{
				// Unlike the target handlers, this passes the emitted value straight through
				// instead of reading the property again.
				View.UpdateComboTimer(i);
			}).AddTo(_disposable);

			View.UpdateComboPoints(_gameSystem.ComboPoints);
			_gameSystem._ComboPoints.Subscribe(i =>
			{
				View.UpdateComboPoints(i);
			}).AddTo(_disposable);

			// Events
			View.PauseClicked += View_PauseClicked;
		}

		/// <summary>
		/// Can run even if OnFormOpen threw partway. Subscriptions added before the throw are still
		/// disposed.
		/// </summary>
		protected override void OnFormClose()
		{
			base.OnFormClose();

			// The null check covers a close that never followed an open.
			if (_disposable != null) _disposable.Dispose();

			// Removing a handler that was never added does nothing, so this line needs no guard.
			View.PauseClicked -= View_PauseClicked;
		}

		private string GetTimerString(float timer)
		{
			var timeSpan = TimeSpan.FromSeconds(timer);
			// Minutes and Seconds are TimeSpan parts, so hours are dropped and fractions cut off:
			// 75.4 s shows "1:15", 3700 s shows "1:40".
			return string.Format("{0:D1}:{1:D2}", timeSpan.Minutes, timeSpan.Seconds);
		}

		// -------------------------------------------------------------------------
		private int GetOrderUsed(string id)
		{
			int ordersUsed;
			// TryGetValue leaves 0 when the id is missing, so orders not yet used show 0.
			_gameSystem.OrdersUsed.TryGetValue(id, out ordersUsed);
			return ordersUsed;
		}

		private int GetOrderUsedLeft()
		{
			// Negative results show as 0.
			return Mathf.Max(0, _gameSystem.GetOrderUsedLeft());
		}

		private void View_PauseClicked()
		{
			// The HUD only announces the click. Pausing is left to whatever subscribes to
			// GamePauseMessage.
			MessageRouter.Publish(new GamePauseMessage());
		}
	}
}
