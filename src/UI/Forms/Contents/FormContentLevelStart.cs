/*
 * View for the level-start dialog: it builds rows for the level target, the play condition and an
 * optional lose condition, hosts the boosters panel and raises PlayLevelEvent. SetLevelTarget
 * clears the targets panel first, so repeated calls rebuild the rows rather than add to them.
 * Every row uses the same item prefab, given a count string, a localized description and an icon
 * key. Each description key ends in the upper-cased type name.
 */
using System;
using UI.Messages;
using Data;
using Kernel.ServiceLocator;
using Kernel.UI;
using Services.Data;
using Services.GameCore;
using Types;
using UI.Behaviours;
using UI.Components;
using UnityEngine;
using Utilities;

namespace UI.Forms.Contents
{
    [RequireComponent(typeof(FormContentLevelStartMediator))]
    public class FormContentLevelStart : FormContent
    {
        [SerializeField] private RectTransform _boostersSection = null;
        [SerializeField] private RectTransform _boostersPanelParent = null;
        [SerializeField] private UIBoostersPanel _boostersPanelPrefab = null;

        [SerializeField] private RectTransform _levelTargetsPanel = null;
        [SerializeField] private UILevelTargetItem _levelTargetItemPrefab = null;

        public UIBoostersPanel BoostersPanel { get; private set; }

        public bool BoostersSectionVisible
        {
            get => _boostersSection.gameObject.activeSelf; set => _boostersSection.gameObject.SetActive(value);
        }

        /// <summary>
        /// The empty default delegate lets PlayLevelExecute invoke the event without a null check.
        /// </summary>
        public event Action PlayLevelEvent = () => { };

        private void Awake()
        {
            // Created in Awake so the mediator can initialise it in OnFormOpen.
            BoostersPanel = Instantiate(_boostersPanelPrefab, _boostersPanelParent);
        }

        public void SetLevelTarget(LevelParametersData levelParameters)
        {
            _levelTargetsPanel.DestroyChildren();
            var target = levelParameters.Target;
            var levelTargetItem = Instantiate(_levelTargetItemPrefab, _levelTargetsPanel);
            bool isOrderUsed = target.Type == LevelTargetType.OrderUsed;
            string targetCount = target.Count.ToString();
            // A target type of Likes gives the key LEVEL_PARAMETERS/TARGET/LIKES.
            string targetDesc = I2.Loc.LocalizationManager.GetTranslation("LEVEL_PARAMETERS/TARGET/" + target.Type.ToString().ToUpperInvariant(), true, 0, true, false, null, null);
            // OrderUsed targets use the target Id as the icon key and pass true to the item; other
            // types use the type name.
            string iconKey = isOrderUsed ? target.Id : target.Type.ToString();
            levelTargetItem.Init(targetCount, targetDesc, iconKey, isOrderUsed);

            var condition = levelParameters.Condition;
            // The condition row is skipped only when both the target and the condition are
            // Characters; every other combination adds it.
            if(target.Type != LevelTargetType.Characters || condition.Type != LevelConditionType.Characters)
            {
                var levelConditionItem = Instantiate(_levelTargetItemPrefab, _levelTargetsPanel);
                string conditionCount = null;
                switch(condition.Type)
                {
                    // Any condition type not listed falls through to the plain count.
                    default:
                    case LevelConditionType.Characters:
                    case LevelConditionType.OrderUsed:
                        conditionCount = levelParameters.Condition.Count.ToString();
                        break;
                    case LevelConditionType.Time:
                        // Count is read as seconds: 95 gives 1:35. Minutes is the 0 to 59
                        // component of the span.
                        var span = TimeSpan.FromSeconds(levelParameters.Condition.Count);
                        conditionCount = $"{span.Minutes:D1}:{span.Seconds:D2}";
                        break;
                }
                string conditionDesc = I2.Loc.LocalizationManager.GetTranslation("LEVEL_PARAMETERS/CONDITION/" + condition.Type.ToString().ToUpperInvariant(), true, 0, true, false, null, null);

                levelConditionItem.Init(conditionCount, conditionDesc, condition.Type.ToString(), false);
            }

            // The lose-condition row is added only when the parameters carry one.
            if(levelParameters.LoseCondition != null)
            {
                var loseCondition = levelParameters.LoseCondition;
                var loseConditionItem = Instantiate(_levelTargetItemPrefab, _levelTargetsPanel);
                // The lose-condition row is initialised with a null count and false for the last
                // flag.
                string loseConditionCount = null;
                string loseConditionDesc = I2.Loc.LocalizationManager.GetTranslation("LEVEL_PARAMETERS/LOSE_CONDITION/" + loseCondition.Type.ToString().ToUpperInvariant(), true, 0, true, false, null, null);

                loseConditionItem.Init(loseConditionCount, loseConditionDesc, loseCondition.Type.ToString(), false);
            }
        }

        public void PlayLevelExecute()
        {
            PlayLevelEvent();
        }
    }
}
