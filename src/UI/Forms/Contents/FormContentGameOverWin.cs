/*
 * View for the win dialog: it lists level rewards and runs a timed reveal for production rewards.
 * Awake hides both reward panels and the select prompt and shows the buttons at once. ShowRewards
 * walks the provider's rewards for this play, skipping hidden ones. Each non-production reward
 * becomes an icon entry. For a production reward the buttons are hidden, and DOTween sequences
 * then spawn either a single reward prefab or a skins panel. A single item then reveals a growing
 * board and fades the buttons back in. With skins, the item's callback spreads the skins and shows
 * the buttons disabled until the mediator re-enables them.
 */
using System;
using Components;
using Data;
using DG.Tweening;
using Kernel.ServiceLocator;
using Kernel.UI;
using Managers;
using Services.Data;
using Services.GameCore;
using TMPro;
using UI.Components;
using UnityEngine;
using Utilities;

namespace UI.Forms.Contents
{
    [RequireComponent(typeof(FormContentGameOverWinMediator))]
    public class FormContentGameOverWin : FormContent
    {
        [SerializeField] private RectTransform _rewardsItemsPanel = null;
        [SerializeField] private RectTransform _rewardsItemsContainer = null;
        [SerializeField] private UILevelRewardItem _levelRewardItemPrefab = null;

        [SerializeField] private RectTransform _rewardEntityPanel = null;
        [SerializeField] private UIRewardItem _rewardEntityPrefab = null;
        [SerializeField] private RectTransform _rewardEntityContainer = null;
        [SerializeField] private CanvasGroup _rewardEntityBoard = null;
        [SerializeField] private TMP_Text _rewardEntityBoardText = null;
        [SerializeField] private TMP_Text _rewardSelectText = null;

        [SerializeField] private UIRewardSkinsPanel _rewardSkinsPanelPrefab = null;

        /// <summary>
        /// Button container whose active state and alpha are driven by SetButtonsVisible, and whose
        /// interactability is set by SetButtonsInteractable.
        /// </summary>
        [SerializeField] private CanvasGroup _buttonsPanel = null;

        [StaticInject] private static ILevelDataProvider _levelDataProvider = null;
        [StaticInject] private static IGameInstance _gameInstance = null;
        [StaticInject] private static ISkinsService _skinsService = null;
        [StaticInject] private static Contexts.Game.Systems.GameSystem _gameSystem = null;

        /// <summary>
        /// The empty default delegate lets ExitClickedExecute invoke the event without a null
        /// check.
        /// </summary>
        public event Action ExitClicked = () => { };

        private void Awake()
        {
            _rewardsItemsPanel.SetActive(false);
            _rewardEntityPanel.SetActive(false);
            _rewardSelectText.SetActive(false);
            // Forced, so the alpha goes straight to 1 with no fade.
            SetButtonsVisible(true, true);
        }

        public void ShowRewards()
        {
            // IsReplayLevel chooses which reward set the provider returns.
            var rewards = _levelDataProvider.GetRewards(_gameSystem.IsReplayLevel);
            foreach(var reward in rewards)
            {
                if(!reward.IsShow) continue;
                if(reward.Type == Types.RewardTypes.Production)
                {
                    _rewardEntityPanel.SetActive(true);
                    // The button panel is deactivated immediately, so the buttons stay unusable
                    // until a later step of the reveal shows them again.
                    SetButtonsVisible(false, true);
                    bool isSingleItem = false;

                    string itemId = reward.ItemId;
                    var skins = _skinsService.GetSkins(itemId);
                    // An item with no skins is shown directly as one prefab; otherwise a skins
                    // panel is built.
                    isSingleItem = skins.Count == 0;

                    RectTransform rewardItemBoardRt = _rewardEntityBoard.GetRectTransform();

                    // The board's full size is captured before its width is collapsed to zero, so
                    // the tween can grow it back to this size.
                    float rewardItemBoardSizeX = rewardItemBoardRt.sizeDelta.x;
                    float rewardItemBoardSizeY = rewardItemBoardRt.sizeDelta.y;

                    rewardItemBoardRt.SetSizeDeltaX(0);

                    rewardItemBoardRt.SetActive(false);

                    _rewardEntityBoardText.SetActive(false);

                    // Created paused. It plays only in the single-item branch, after the board has
                    // been activated; in the skins branch it never runs.
                    var rewardItemBoardSeq = DOTween.Sequence().Pause();
                    // Grows the board back to its full size over 1 second. It then starts an
                    // endless linear yoyo of 20 units on x relative to its position, 0.5 seconds
                    // per leg, and shows the board text.
                    rewardItemBoardSeq.Append(rewardItemBoardRt.DOSizeDelta(new Vector2(rewardItemBoardSizeX, rewardItemBoardSizeY), 1))
                    .AppendCallback(
                        () =>
                        {
                            rewardItemBoardRt.DOAnchorPosX(20, 0.5f).SetEase(Ease.Linear).SetRelative().SetLoops(-1, LoopType.Yoyo);
                            _rewardEntityBoardText.SetActive(true);
                        }
                    );

                    // This sequence is not paused, so it runs when created. The item spawns after
                    // 1 second; for a single item the board appears at 2 seconds and the buttons
                    // start a 0.5 second fade-in at 3 seconds.
                    var seq = DOTween.Sequence()
                    .AppendInterval(1f)
                    .AppendCallback(() =>
                        {
                            var item = Instantiate(_rewardEntityPrefab, _rewardEntityContainer);
                            if(isSingleItem)
                            {
                                // The resource path is built from the current city, the segment
                                // and the item id. If nothing loads, the spawned item is left
                                // uninitialised.
                                Transform icon = ResourcesUtility.Instantiate<Transform>($"Game/{_gameInstance.CurrentCity}/Segment_{_gameInstance.CurrentSegment}/Rewards/Production/{itemId}");
                                if(icon != null) item.Init(icon.gameObject, true);
                            }
                            else
                            {
                                var skinsPanel = Instantiate(_rewardSkinsPanelPrefab);
                                skinsPanel.Init(itemId, skins, _skinsService.GetDefaultSkin(itemId));
                                // The item calls this back later. It spreads the skins, shows the
                                // buttons at once but disabled, and shows the select prompt; the
                                // mediator's UseSkinMessage handler re-enables the buttons.
                                item.Init(skinsPanel.gameObject, false, ()=> 
                                    {
                                       skinsPanel.SpreadItems();
                                       SetButtonsVisible(true, true);
                                       SetButtonsInteractable(false);
                                       _rewardSelectText.SetActive(true);
                                    });
                            }
                        }
                    );

                    // Only single items get the board reveal and the timed return of the buttons;
                    // the skins path waits for the item's callback instead.
                    if(isSingleItem)
                    {
                        seq.AppendInterval(1f)
                        .AppendCallback(() =>
                        {
                            rewardItemBoardRt.SetActive(true);
                            rewardItemBoardSeq.Play();
                        })
                        .AppendInterval(1f)
                        .AppendCallback(() =>
                        {
                            SetButtonsVisible(true, false);
                        });
                    }
                }
                else
                {
                    _rewardsItemsPanel.SetActive(true);
                    // The sprite id is the reward type name, with _ItemId appended when an id is
                    // set. Type name T and item id 5 give UI/Icons/Rewards/T_5.
                    string spriteId = reward.Type.ToString();
                    if(!string.IsNullOrEmpty(reward.ItemId))
                    {
                        spriteId += $"_{reward.ItemId}";
                    }
                    string spritePath = $"UI/Icons/Rewards/{spriteId}";
                    var item = Instantiate(_levelRewardItemPrefab, _rewardsItemsContainer);
                    item.Init(spritePath, reward.Value);
                }
            }
        }

        /// <summary>
        /// Showing always activates the panel first, then sets alpha to 1 at once (force) or fades
        /// it in over 0.5 seconds. Hiding with force deactivates the panel and zeroes alpha at
        /// once; otherwise it fades to 0 and deactivates on completion.
        /// </summary>
        public void SetButtonsVisible(bool visible, bool force)
        {
            if(visible)
            {
                _buttonsPanel.SetActive(true);
                if(force)
                {
                    _buttonsPanel.alpha = 1;
                }
                else
                {
                    _buttonsPanel.DOFade(1, 0.5f);
                }
            }
            else
            {
                if(force)
                {
                    _buttonsPanel.SetActive(false);
                    _buttonsPanel.alpha = 0;
                }
                else
                {
                    // Deactivation waits for the fade to finish so the fade stays visible.
                    _buttonsPanel.DOFade(0, 0.5f).OnComplete(() => _buttonsPanel.SetActive(false));
                }
            }
        }

        public void SetButtonsInteractable(bool interactable)
        {
            _buttonsPanel.SetDeepInteractable(interactable);
        }

        public void ExitClickedExecute()
        {
            ExitClicked();
        }
    }
}
