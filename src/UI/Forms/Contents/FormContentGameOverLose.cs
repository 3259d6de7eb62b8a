/*
 * View for the lose dialog: it shows progress toward the level target, hosts a boosters panel and
 * raises a restart event. Awake looks up the shared UI elements behaviour and creates the boosters
 * panel, so the mediator can use BoostersPanel from OnFormOpen onward. Start waits until the end
 * of the frame, then spawns a "-1" energy popup over the lives panel, but only if that identity is
 * registered. Init fills the progress label and icon and animates the bar from zero.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Components;
using Data;
using DG.Tweening;
using Kernel.UI;
using Managers;
using TMPro;
using Types;
using UI.Behaviours;
using UI.Components;
using UnityEngine;
using UnityEngine.UI;
using Utilities;

namespace UI.Forms.Contents
{
    [RequireComponent(typeof(FormContentGameOverLoseMediator))]
    public class FormContentGameOverLose : FormContent
    {
        [Space]
        [SerializeField] private Slider _targetBar = null;
        [SerializeField] private UILevelTargetIcon _targetIcon = null;
        [SerializeField] private TMP_Text _targetLabel = null;

        [Space]
        [SerializeField] private RectTransform _boostersSection = null;
        [SerializeField] private RectTransform _boostersPanelParent = null;
        [SerializeField] private UIBoostersPanel _boostersPanelPrefab = null;

        private UIElementsBehaviour _uiElementsBehaviour;

        public UIBoostersPanel BoostersPanel { get; private set; }

        public bool BoostersSectionVisible
        {
            get => _boostersSection.gameObject.activeSelf; set => _boostersSection.gameObject.SetActive(value);
        }

        private void Awake()
        {
            _uiElementsBehaviour = UIElementsBehaviour.GetInstance("GameUI");
            // A new panel is created under the parent for each view instance; the mediator
            // initialises it later with an offer type.
            BoostersPanel = Instantiate(_boostersPanelPrefab, _boostersPanelParent);
        }

        private IEnumerator Start()
        {
            // The popup is deferred to the end of the first frame and placed at the centre of the
            // lives panel's world rect.
            yield return new WaitForEndOfFrame();
            var identity = IdentityManager.GetIdentity("UI_LivesPanel", "LivesCountPanel");
            if(identity != null)
            {
                var popupIcon = _uiElementsBehaviour.Spawn<UIPopupIcon>(identity.WorldRect.center);
                popupIcon.Icon = PopupIcons.Energy;
                popupIcon.PopupText = "-1";
            }
        }

        /// <summary>
        /// The empty default delegate lets RestartClickedExecute invoke the event without a null
        /// check.
        /// </summary>
        public event Action RestartClicked = () => { };

        public void Init(LevelTargetData levelTarget, int amount, int count)
        {
            // Progress is shown as amount/count, for example 3/10.
            _targetLabel.text = $"{amount}/{count}";
            // OrderUsed targets take their icon key from the target Id and pass true to the icon;
            // other types use the type name as the key.
            bool isOrderUsed = levelTarget.Type == LevelTargetType.OrderUsed;
            string iconKey = isOrderUsed ? levelTarget.Id : levelTarget.Type.ToString();
            if(isOrderUsed)
            {
                _targetIcon.Init(iconKey, true);
            }
            else
            {
                _targetIcon.Init(iconKey);
            }
            // The float cast avoids integer division: amount 3 and count 10 give 0.3.
            float normTarget = (float)amount / count;
            // The bar is reset to zero and tweened over 0.33 seconds, so it fills again on every
            // Init.
            _targetBar.value = 0;
            _targetBar.DOValue(normTarget, 0.33f);
        }

        public void RestartClickedExecute()
        {
            RestartClicked();
        }
    }
}
