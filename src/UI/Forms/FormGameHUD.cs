/*
 * Drives the in-game heads-up display. Init lays out the level target, the extra likes counter,
 * the win condition and the optional lose condition from level parameters; after that, the Update
 * methods refresh the labels, the target bar and the combo widgets. Used boosters live in a shared
 * list keyed by id. AddBooster creates an animated icon and an optional triggered effect,
 * BoosterTriggeredHandler runs that effect, and RemoveBooster drops the entry at once but destroys
 * its view only after the scale-out tween ends.
 */
using System.Collections.Generic;
using System.Linq;
using Data;
using UI.Components;
using UnityEngine;
using DG.Tweening;
using Utilities;
using UnityEngine.UI;
using Kernel.UI;
using Kernel.ServiceLocator;
using Kernel.HSM;
using Contexts.Game;
using Contexts.Game.Systems;
using Services.Data;
using TMPro;
using UI.Behaviours;

namespace UI.Forms
{
	[RequireComponent(typeof(FormGameHUDMediator))]
	public class FormGameHUD : Form
	{
		/// <summary>
		/// Starting with an empty delegate lets PauseClickedExecute invoke the event with no
		/// subscribers and no null check.
		/// </summary>
		public event System.Action PauseClicked = () => { };

		[SerializeField] private Transform        _targetContainer;
		[SerializeField] private UILevelTargetIcon _targetIcon;
		[SerializeField] private TMP_Text         _targetLabel;
		[SerializeField] private RectTransform    _targetBar;
		[SerializeField] private RectTransform    _targetBarScale;

		[Space]
		[SerializeField] private Transform        _additionalContainer;
		[SerializeField] private UILevelTargetIcon _additionalIcon;
		[SerializeField] private TMP_Text         _additionalLabel;

		[Space]
		[SerializeField] private Transform        _conditionContainer;
		[SerializeField] private UILevelTargetIcon _conditionIcon;
		[SerializeField] private Transform        _conditionLabelSimpleContainer;
		[SerializeField] private TMP_Text         _conditionLabelSimple;
		[SerializeField] private Transform        _conditionLabelCircleContainer;
		[SerializeField] private TMP_Text         _conditionLabelCircle;

		[Space]
		[SerializeField] private Transform        _loseConditionContainer;
		[SerializeField] private UILevelTargetIcon _loseConditionIcon;

		[Space]
		[SerializeField] private RectTransform    _usedBoostersPanel;
		[SerializeField] private RectTransform    _usedBoosterPrefab;

		[Space]
		[SerializeField] private Slider           _comboPoints;
		[SerializeField] private Image            _comboTimer;

		[Header("Animation")]
		[SerializeField] private float              _boosterScaleDuration;
		[SerializeField] private Ease             _boosterScaleEase;

		private bool                   _useConditionalLabelSimple;
		private List<UIBoosterData>    _boosters = new List<UIBoosterData>();
		/// <summary>
		/// Private tween target for the combo slider, so DOTween.Kill stops just the running combo
		/// tween and leaves other tweens alone.
		/// </summary>
		private object                _comboPointsTweenTarget = new object();



		// Instance methods -------------------------------------------------------
		protected override void Awake()
		{
			base.Awake();
			// The combo slider starts at zero until the first UpdateComboPoints call.
			_comboPoints.value = 0;
		}

		public void Init(LevelParametersData parameters)
		{
			_targetContainer.SetActive(true);
			
			// Init target
			var isOrderUsed = parameters.Target.Type == Types.LevelTargetType.OrderUsed;
			// OrderUsed targets use the target's Id as the icon key and pass an extra flag; every
			// other target uses its type name.
			string iconKey = isOrderUsed ? parameters.Target.Id : parameters.Target.Type.ToString();
			
			if (isOrderUsed)
				_targetIcon.Init(iconKey, true);
			else
				_targetIcon.Init(iconKey);
			
			// The progress bar starts at zero width; UpdateTargetProgress widens it later.
			_targetBarScale.sizeDelta = new Vector2(0, _targetBarScale.sizeDelta.y);

			// Add additional likes only for no-like targets
			if (parameters.Target.Type == Types.LevelTargetType.Likes)
			{
				_additionalContainer.SetActive(false);
				_targetIcon.gameObject.AddComponent<global::Components.Identity>().Set("UI", "LikesIcon");
			}
			else
			{
				_additionalContainer.SetActive(true);
				_additionalIcon.Init(Types.LevelTargetType.Likes.ToString());
				_additionalIcon.gameObject.AddComponent<global::Components.Identity>().Set("UI", "LikesIcon");
			}

			// Init condition
			_conditionContainer.SetActive(true);
			_conditionIcon.Init(parameters.Condition.Type.ToString());
			// Only OrderUsed conditions use the circle label, and this flag routes later
			// UpdateConditionLabel calls to whichever label is visible.
			_useConditionalLabelSimple = parameters.Condition.Type != Types.LevelConditionType.OrderUsed;
			_conditionLabelSimpleContainer.SetActive(_useConditionalLabelSimple);
			_conditionLabelCircleContainer.SetActive(!_useConditionalLabelSimple);

			// Init lose condition if not null
			if (parameters.LoseCondition != null)
			{
				_loseConditionContainer.SetActive(true);
				_loseConditionIcon.Init(parameters.LoseCondition.Type.ToString());
			}
			else
			{
				_loseConditionContainer.SetActive(false);
			}
		}

		public void UpdateTargetLabel(string value)
		{
			_targetLabel.text = value;
		}

		public void UpdateTargetProgress(int success, int count)
		{
			// The ratio is clamped to 0..1 and applied to the full bar's width; for example,
			// success 3 of count 4 on a 200-wide bar animates to 150 over 0.33 s.
			var scaleFactor = Mathf.Clamp01((float)success / count);
			var size = new Vector2(_targetBar.sizeDelta.x * scaleFactor, _targetBar.sizeDelta.y);
			_targetBarScale.DOSizeDelta(size, 0.33f);
		}

		public void UpdateAdditionalLabel(string value)
		{
			_additionalLabel.text = value;
		}

		public void UpdateConditionLabel(string value)
		{
			if (_useConditionalLabelSimple)
			{
				_conditionLabelSimple.text = value;
				return;
			}
			_conditionLabelCircle.text = value;
		}

		public void UpdateComboTimer(float value)
		{
			_comboTimer.fillAmount = value;
		}

		public void UpdateComboPoints(int value)
		{
			// Killing the previous tween first lets rapid updates retarget the slider instead of
			// running two tweens on it at once.
			DOTween.Kill(_comboPointsTweenTarget);
			_comboPoints.DOValue(value, 0.2f).SetTarget(_comboPointsTweenTarget);
		}

		public void AddBooster(string id, BoosterData config)
		{
			var uiData = new UIBoosterData() { Id = id, Config = config };
			// Ids are not checked for duplicates, and the lookups by id below find the first
			// matching entry.
			_boosters.Add(uiData);

			uiData.View = CreateBoosterView(id);
			uiData.TriggeredBooster = CreateTriggeredBooster(uiData);
			ShowBooster(uiData.View);
		}

		public void BoosterTriggeredHandler(string boosterId)
		{
			var booster = _boosters.FirstOrDefault(i => i.Id == boosterId);
			if(booster != null)
			{
				if(booster.TriggeredBooster != null)
				{
					booster.TriggeredBooster.Handle();
				}
			}
		}

		public void RemoveBooster(string id)
		{
			var booster = _boosters.FirstOrDefault(i => i.Id == id);
			if(booster == null)
			{
				return;
			}

			// Removing the entry before the hide animation means triggers for this id are ignored
			// while the icon scales out.
			_boosters.Remove(booster);

			HideBooster(booster.View, () => {
				
				if(booster.TriggeredBooster != null)
				{
					booster.TriggeredBooster.Dispose();
				}

				Destroy(booster.View.gameObject);
			});

		}

		private RectTransform CreateBoosterView(string id)
		{
			var view = Instantiate(_usedBoosterPrefab, _usedBoostersPanel);
			// The icon is loaded by id under a resources path and stretched to fill the view when
			// found; a missing icon leaves the bare prefab.
			var icon = ResourcesUtility.Instantiate<RectTransform>("UI/Panels/Boosters/Icons/" + id, view);
			if(icon != null)
				icon.Stretch();
			return view;
		}

		private TriggeredBoosterBase CreateTriggeredBooster(UIBoosterData uiData)
		{
			TriggeredBoosterBase result = null;

			var id = uiData.Id;
			// Only ExtraLikes has an effect; other ids get null, which the trigger and remove
			// paths check for.
			switch (id)
			{
				case "ExtraLikes": result = new TriggeredBooster_ExtraLikes(); break;
			}

			if(result != null)
			{
				result.UIData = uiData;
			}

			return result;
		}

		private void ShowBooster(RectTransform view)
		{
			view.localScale = Vector3.zero;
			view.DOScale(Vector3.one, _boosterScaleDuration).SetEase(_boosterScaleEase);
		}

		private void HideBooster(RectTransform view, TweenCallback onComplete)
		{
			// onComplete runs only when the scale-out tween finishes.
			view.DOScale(Vector3.zero, _boosterScaleDuration).SetEase(_boosterScaleEase).OnComplete(onComplete);
		}

		public void PauseClickedExecute()
		{
			PauseClicked();
		}
	}

	public class UIBoosterData
	{
		public string              Id                  { get; set; }
		public BoosterData         Config              { get; set; }
		public RectTransform       View                { get; set; }
		public TriggeredBoosterBase TriggeredBooster    { get; set; }
	}

	public abstract class TriggeredBoosterBase
	{
		public UIBoosterData UIData { get; set; }

		public abstract void Handle();

		public virtual void Dispose()
		{

		}
	}

	public class TriggeredBooster_ExtraLikes : TriggeredBoosterBase
	{
		UIFeedback _feedback;

		/// <summary>
		/// Spawns its feedback element from the GameUI instance at construction, and Dispose
		/// despawns it back there.
		/// </summary>
		public TriggeredBooster_ExtraLikes()
		{
			var element = UIElementsBehaviour.GetInstance("GameUI");
			if (element != null)
			{
				_feedback = element.Spawn<UIFeedback>();
			}
		}

		public override void Handle()
		{
			// Shows the likes feedback at the booster icon's position, passing the booster's
			// configured Efficiency.
			_feedback.ShowLikes(UIData.View.position, UIData.Config.Efficiency);
		}

		public override void Dispose()
		{
			var element = UIElementsBehaviour.GetInstance("GameUI");
			if (element != null)
			{
				element.Despawn(_feedback);
			}
		}

	}
}
