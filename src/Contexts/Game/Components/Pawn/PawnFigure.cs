/*
 * Drives one Spine figure of a pawn for a single mode. Init creates the PawnEquipment for the
 * skeleton and hides the object, and SetMode shows it only when its mode matches. SetAnimation
 * picks a random animation entry of a type; while a one-shot animation is playing, later looping
 * picks are held back until it completes. Equip and UnEquip walk the slots declared for this
 * figure's mode, load a sprite for each attachment name from Resources, and hand a remapped clone
 * to PawnEquipment.
 */
using System.Linq;
using Data;
using Services.Data;
using Services.GameCore;
using Spine;
using Kernel.ServiceLocator;
using UnityEngine;
using AnimationState = Spine.AnimationState;

namespace Contexts.Game.Components.Pawn
{
    public class PawnFigure : MonoBehaviour
    {
        // Serialized
        [SerializeField] private string _mode;
        [SerializeField] private Spine.Unity.SkeletonAnimation _skeletonAnimation;
        [SerializeField] private Material _sourceMaterial;

        // Fields
        [StaticInject] private static IGameInstance _gameInstance;
        [StaticInject] private static IDataService _dataService;

        private Character _character;
        private PawnEquipment _equipment;

        /// <summary>
        /// Shared by every figure. It is loaded once from Resources and used whenever an equipment
        /// sprite is missing or no view id is given.
        /// </summary>
        private static Sprite _emptySprite;

        // Animation
        private Types.PawnAnimationTypes _currentAnimation;
        private PawnAnimationData _cachedAnimation;
        /// <summary>
        /// True while a non-looping animation runs; during that time new looping picks are only
        /// cached, and they play when it completes.
        /// </summary>
        private bool _onceAnimationPlaying;

        #region Init

        public void Init(Character character)
        {
            _character = character;
            _equipment = new PawnEquipment(_skeletonAnimation, _sourceMaterial);

            // Resetting the current type lets the first SetAnimation call go through, whatever its
            // type.
            _currentAnimation = Types.PawnAnimationTypes.None;
            _cachedAnimation = null;
            _onceAnimationPlaying = false;

            if (_emptySprite == null)
            {
                var emptyImage = Resources.Load<SpriteRenderer>("Game/Shared/Equipments/Empty");
                if (emptyImage != null)
                {
                    if (emptyImage.sprite == null)
                    {
                        Debug.LogWarning($"{_mode}, Sprite is null.");
                    }
                    _emptySprite = emptyImage.sprite;
                }
            }

            // Desativa a visibilidade da figura (apenas quando o personagem estiver definido, ele será ativado automaticamente)
            gameObject.SetActive(false);
        }

        public void SetMode(string mode)
        {
            // Figures whose mode differs are deactivated, and SetAnimation then ignores them.
            gameObject.SetActive(_mode == mode);
        }

        #endregion

        #region Animation

        public void SetAnimation(Types.PawnAnimationTypes animationType)
        {
            // Ignore se a figura não está atívo no modo atual
            if (!gameObject.activeSelf)
                return;

            try
            {
                if (_currentAnimation != animationType)
                {
                    // The type is recorded before the lookup, so if no entry matches, repeated
                    // calls with the same type do nothing.
                    _currentAnimation = animationType;
                    // Ordering by a random key and taking the first entry picks one matching entry
                    // at random; entries flagged Packet are never picked here.
                    var animationData = _dataService.PawnData.Animations
                        .Where(x => x.Type == animationType && x.Packet == false)
                        .OrderBy(x => Random.value)
                        .FirstOrDefault();

                    if (animationData == null)
                    {
                        return;
                    }

                    // A looping pick is remembered so it can resume after a one-shot; a one-shot
                    // pick leaves the previously cached loop in place.
                    if (animationData.Loop)
                        _cachedAnimation = animationData;

                    if (!_onceAnimationPlaying)
                    {
                        _skeletonAnimation.timeScale = animationData.TimeScale;
                        TrackEntry trackEntry = _skeletonAnimation.AnimationState.SetAnimation(0, animationData.Name, animationData.Loop);
                        if (!animationData.Loop)
                        {
                            _onceAnimationPlaying = true;
                            // After a one-shot impatience animation the figure returns to a random
                            // looping impatience entry, or to nothing if there is none.
                            if (animationData.Type == Types.PawnAnimationTypes.Impatience)
                            {
                                _cachedAnimation = _dataService.PawnData.Animations
                                    .Where(x => x.Type == animationType && x.Loop && x.Packet == false)
                                    .OrderBy(x => Random.value)
                                    .FirstOrDefault();
                            }
                            // Once the one-shot ends, the handler restarts the cached loop on
                            // track 0, keeping the time scale that the one-shot set.
                            trackEntry.Complete += entry =>
                            {
                                _onceAnimationPlaying = false;
                                if (_cachedAnimation != null)
                                {
                                    _skeletonAnimation.AnimationState.SetAnimation(0, _cachedAnimation.Name, _cachedAnimation.Loop);
                                }
                            };
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                Debug.LogException(ex);
            }
        }

        #endregion

        #region Equip

        public void Equip(PawnDeclarationData data, string productId, Color? color = null)
        {
            UpdateAttachment(data, productId, color);
        }

        public void UnEquip(PawnDeclarationData data)
        {
            UpdateAttachment(data, null);
        }

        private void UpdateAttachment(PawnDeclarationData data, string viewId, Color? color = null)
        {
            // A figure whose mode has no entry in the declaration is left unchanged.
            var modeData = data.Modes.ContainsKey(_mode)
                        ? data.Modes[_mode]
                        : null;
            if (modeData == null)
                return;

            System.Collections.Generic.List<string> attachmentNames = null;
            foreach (var slotId in modeData.Slots)
            {
                // Slot ids unknown to this skeleton are skipped.
                var slotIndex = _skeletonAnimation.Skeleton.Data.FindSlotIndex(slotId);
                if (slotIndex != -1)
                {
                    if (attachmentNames == null)
                        attachmentNames = new System.Collections.Generic.List<string>();
                    else
                        attachmentNames.Clear();

                    // The names come from the skin currently on the skeleton, so each declared
                    // slot has its attachments replaced one by one under the same names.
                    _skeletonAnimation.Skeleton.Skin.FindNamesForSlot(slotIndex, attachmentNames);

                    foreach (var attachmentName in attachmentNames)
                    {
                        // Carrega o frame a ser aplicado no equipamento
                        var sprite = LoadSprite(attachmentName, viewId, data.IsSharedForCity);
                        if (sprite == null)
                            sprite = _emptySprite;

                        // Gera o attachment
                        var att = _equipment.GenerateAttachmentFromEquipAsset(sprite, slotIndex, "default", attachmentName);
                        if (att != null)
                        {
                            // Aplica o equipamento
                            _equipment.AddAttachment(slotIndex, attachmentName, att, color);
                        }
                    }
                }
            }
        }

        // Carrega o frame do atachment atravéz do prefab
        private Sprite LoadSprite(string slotId, string viewId, bool isSharedForCity)
        {
            // UnEquip passes a null view id, which maps every attachment to the empty sprite.
            if (string.IsNullOrEmpty(viewId))
                return _emptySprite;

            // Shared equipment sits under the mode folder; otherwise the path also includes the
            // current city and segment. Example: city A, segment 2, mode M, view V and name N give
            // Game/A/Segment_2/Equipments/M/V/N.
            var spriteRenderer
                = Resources.Load<SpriteRenderer>(isSharedForCity
                    ? string.Format("Game/Shared/Equipments/{0}/{1}/{2}", _mode, viewId, slotId)
                    : string.Format("Game/{0}/Segment_{1}/Equipments/{2}/{3}/{4}", _gameInstance.CurrentCity, _gameInstance.CurrentSegment, _mode, viewId, slotId));
            // A missing resource returns null, which UpdateAttachment replaces with the empty
            // sprite.
            return spriteRenderer != null ? spriteRenderer.sprite : null;
        }

        #endregion
    }
}
