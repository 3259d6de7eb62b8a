/*
 * Shows one level node on the map and drives its looks through a state machine keyed by the
 * LevelStates names. Setup fills in the index, the number and the config, and derives the pass
 * count. Setting State switches the machine and then publishes a change message. Each state's
 * entry toggles the number, done mark, pass effect and grayscale, and Available and Completed turn
 * pointer clicks into ChooseLevelMessage. New runs a delayed reveal: it swaps the static
 * background for a Spine animation and restores it when that animation completes, raising the two
 * optional callbacks around it.
 */
using System;
using Components;
using DG.Tweening;
using Kernel.Extensions;
using Kernel.HSM;
using Models;
using Spine.Unity;
using TMPro;
using Types;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Serialization;

namespace Contexts.Map.Components
{
	public class MapLevel : MonoBehaviourFSM
	{
		[SerializeField] global::Components.Identity _identity;
		[SerializeField] Transform _backContainer;
		[SerializeField] SpriteRenderer _back;
		[SerializeField] SkeletonAnimation _backAnimation;
		[SerializeField] Transform _doneObj;
		[SerializeField] TMP_Text _numberText;
		[SerializeField] Transform _passObj;
		[SerializeField] Transform _passFxObj;
		[Header("Animation")]
		[SerializeField] float _newStateAnimDelay;

		LevelStates _state;
		int _number;

		const string GrayscaleAmountName = "_EffectAmount";

		public Data.LevelData Config { get; set; }
		public Action OnNewAnimationStart { get; set; }
		public Action OnNewAnimationComplete { get; set; }

		public LevelStates State
		{
			get { return _state; }
			// The field is written before the machine changes and the message is published, so
			// listeners that read State already see the new value; enum names must match the state
			// names built in CreateFsm.
			set
			{
				_state = value;
				FSM.CurrentState.ChangeState(_state.ToString());
				MessageRouter.Publish(new LevelStateChangedMessage{Level = this});
			}
		}

		public int Index { get; private set; }
		public int SegmentIndex { get; private set; }

		public int Number
		{
			get
			{
				return _number;
			}

			set
			{
				// Also keeps the label and the Identity in step: number 7 gives the text "7" and
				// the Id "Level_7".
				_number = value;
				_numberText.text = _number.ToString();
				_identity.Id = "Level_" + _number;
				_identity.Index = _number;
			}
		}

		public float Grayscale
		{
			get
			{
				// Renderer.material gives this renderer its own material instance, so the amount
				// affects only this level; the setter clamps, so 1.4 is stored as 1.
				return _back.material.GetFloat(GrayscaleAmountName);
			}

			private set
			{
				_back.material.SetFloat(GrayscaleAmountName, Mathf.Clamp01(value));
			}
		}

		public bool ShowNumber
		{
			get
			{
				return _numberText.gameObject.activeSelf;
			}

			private set
			{
				_numberText.gameObject.SetActive(value);
			}
		}

		public bool ShowDone
		{
			get
			{
				return _doneObj.gameObject.activeSelf;
			}

			private set
			{
				_doneObj.SetActive(value);
			}
		}

		public Transform PassObj
		{
			get
			{
				return _passObj;
			}
		}

		public Transform PassFxObj
		{
			get
			{
				return _passFxObj;
			}
		}

		public bool ShowPass
		{
			get
			{
				return _passObj.gameObject.activeSelf;
			}

			set
			{
				_passObj.SetActive(value);
			}
		}

		public bool ShowPassFx
		{
			get
			{
				return _passFxObj.gameObject.activeSelf;
			}

			set
			{
				_passFxObj.SetActive(value);
			}
		}

		public int PassCount { get; private set; }

		protected override void Awake()
		{
			base.Awake();

			// The machine starts in None, which hides the back animation and both pass objects
			// before Setup or State are used.
			FSM.Run(LevelStates.None.ToString());
		}

		public void Setup(int index, int segmentIndex, int number, Data.LevelData config)
		{
			Index = index;
			SegmentIndex = segmentIndex;
			Number = number;
			Config = config;

			// rewards
			var passRewardConfig = Config.Rewards.Find(i => i.Type == RewardTypes.Pass);
			// List.Find returns null when no reward has the Pass type, and PassCount is then 0;
			// Setup must run before Available is entered, since that state reads PassCount.
			PassCount = passRewardConfig != null ? passRewardConfig.Value : 0;
		}

		protected override RootState CreateFsm()
		{
			return new StateMachineBuilder("MapLevel")
					.State(LevelStates.None.ToString())
						.Enter(state =>
						{
							_backAnimation.SetActive(false);
							ShowPass = false;
							ShowPassFx = false;
						})
					.End()
					.State(LevelStates.Available.ToString())
						.Enter(state =>
						{
							ShowNumber = true;
							Grayscale = 0;
							ShowDone = false;
							ShowPassFx = PassCount > 0;
						})
						.Event("POINTER_CLICK", ChooseLevel)
					.End()
					.State(LevelStates.Completed.ToString())
						.Enter(state =>
						{
							ShowNumber = true;
							Grayscale = 0;
							ShowDone = true;
						})
						.Event("POINTER_CLICK", ChooseLevel)
					.End()
					.State(LevelStates.New.ToString())
						.Enter(state =>
						{
							ShowNumber = false;
							Grayscale = 1;
							ShowDone = false;
							// After _newStateAnimDelay, OnStart raises OnNewAnimationStart, and
							// the callback shows the Spine animation, hides the static back and
							// listens for completion.
							DOTween.Sequence()
									.SetDelay(_newStateAnimDelay)
									.AppendCallback(() =>
									{
										_backAnimation.SetActive(true);
										_backContainer.SetActive(false);
										_backAnimation.AnimationState.Complete += AnimationState_Complete;
									})
									.OnStart(() =>
									{
										if(OnNewAnimationStart != null)
										{
											OnNewAnimationStart();
										}
									});
						})
						.Exit(state =>
						{
							// Unsubscribes so that a later completion of the shared animation
							// state no longer reaches this handler once the level has left New.
							_backAnimation.AnimationState.Complete -= AnimationState_Complete;
						})
					.End()
					.State(LevelStates.Locked.ToString())
						.Enter(state =>
						{
							ShowNumber = false;
							Grayscale = 1;
							ShowDone = false;
						})
					.End()
					.Build();
		}

		void ChooseLevel(Kernel.HSM.State state)
		{
			MessageRouter.Publish(new ChooseLevelMessage{Level = this});
		}

		/// <summary>
		/// Ends the reveal by hiding the animation, showing the back again at full color and
		/// raising OnNewAnimationComplete if it is set.
		/// </summary>
		void AnimationState_Complete(Spine.TrackEntry trackEntry)
		{
			_backAnimation.SetActive(false);
			_backContainer.SetActive(true);
			Grayscale = 0;

			if(OnNewAnimationComplete != null)
			{
				OnNewAnimationComplete();
			}
		}
	}
}
