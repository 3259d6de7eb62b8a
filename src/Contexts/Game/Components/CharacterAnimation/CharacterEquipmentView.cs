/*
 * Builds equipment attachments for one Spine character view by cloning template attachments from a
 * skeleton data asset, remapped onto sprites loaded from Resources, and hands the clones to a
 * CharacterSkinView. Equipment data links an equipment id to a declaration. The declaration maps
 * resource keys to a slot, a template attachment name and a mode, and only entries matching this
 * view's mode are applied. Removing a declaration fills each matching slot with a clone of an
 * Empty sprite. ApplyColors tints the slots listed in the appearance data with the colors given to
 * Init. Clones are cached per sprite, slot and template name, and Done asks the skin view to
 * repack everything into one atlas.
 */
using System;
using System.Collections.Generic;
using Data;
using Kernel.ServiceLocator;
using Services.Data;
using Spine;
using Spine.Unity;
using Spine.Unity.Modules.AttachmentTools;
using UnityEngine;
using Attachment = Spine.Attachment;

namespace Contexts.Game.Components.CharacterAnimation
{
    public class CharacterEquipmentView : MonoBehaviour, IHasSkeletonDataAsset
    {
        #region Injection

        [StaticInject] 
        private static IDataService _dataService;

        #endregion

        #region Serialize Fields

        [SerializeField]
        private CharacterSkinView _target;

        [SerializeField]
        private SkeletonDataAsset _skeletonDataAsset;

        [SerializeField]
        private Material _sourceMaterial;
        
        [SerializeField]
        private bool _useOriginalRegionSize;

        [SerializeField]
        private bool _applyPMA = true;

        [SerializeField]
        private bool _cloneMeshAsLinked = true;

        /// <summary>
        /// Only declaration entries and color items with this mode are applied by this view.
        /// </summary>
        [SerializeField]
        private Types.CharacterEquipMode _mode;

        #endregion

        /// <summary>
        /// Set by Init; SetRaceEquipment reads its Equipments, so Init must run first.
        /// </summary>
        private CharRaceEquipmentData _raceEquipmentData;

        private Color _skinColor;
        private Color _hairsColor;

        SkeletonDataAsset IHasSkeletonDataAsset.SkeletonDataAsset => _skeletonDataAsset;

        /// <summary>
        /// Keyed by sprite, slot and template attachment, so each slot and template attachment
        /// gets a clone of its own.
        /// </summary>
        Dictionary<(Sprite, int, string), Attachment> _cachedAttachments = new Dictionary<(Sprite, int, string), Attachment>();

        #region Init

        /// <summary>
        /// Stores the data and colors only; nothing is applied until SetRaceEquipment, SetEquipment
        /// or ApplyColors is called.
        /// </summary>
        public void Init(CharRaceEquipmentData raceEquipmentData, Color skinColor, Color hairsColor)
        {
            _raceEquipmentData = raceEquipmentData;
            _skinColor = skinColor;
            _hairsColor = hairsColor;
        }

        #endregion

        #region Public API

        public void SetEquipment(string equipmentId)
        {
            SetEquipment(equipmentId, _dataService.CharacterData.Declarations, _dataService.CharacterData.Equipments);
        }

        public void SetRaceEquipment(string equipmentId)
        {
            // Race equipment comes from the data passed to Init, but it is matched against the
            // appearance declarations instead of the general ones.
            SetEquipment(equipmentId, 
                _dataService.CharacterData.Appearance.Declarations,
                _raceEquipmentData.Equipments);
        }

        public void RemoveDeclaration(string declarationId)
        {
            RemoveDeclaration(declarationId,
                _dataService.CharacterData.Declarations,
                _dataService.CharacterData.Equipments);
        }

        /// <summary>
        /// SetAnimation on track 0 replaces the current animation, while AddAnimation below queues
        /// after it with the given delay.
        /// </summary>
        public void SetAnimation(string animationName, bool loop = false)
        {
            _target.SkeletonAnimation.AnimationState
                .SetAnimation(0, animationName, loop);
        }

        public void AddAnimation(string animationName, bool loop = false, float delay = 0f)
        {
            _target.SkeletonAnimation.AnimationState
                .AddAnimation(0, animationName, loop, delay);
        }

        #endregion

        private void SetEquipment(string equipmentId, Dictionary<string, CharDeclarationData> declarationsData,
            Dictionary<string, CharEquipmentData> equipmentsData)
        {
            // Slot names from the declarations are resolved to indices in this skeleton data.
            var skeletonData = _skeletonDataAsset.GetSkeletonData(true);
            // Unknown equipment or declaration ids, keys absent from the declaration, other modes,
            // missing prefabs and unknown slots all skip silently; only a prefab without a sprite
            // logs a warning.
            if (equipmentsData.ContainsKey(equipmentId))
            {
                var equipmentData = equipmentsData[equipmentId];
                var declarationId = equipmentData.Declaration;
                if (declarationsData.ContainsKey(declarationId))
                {
                    var declarationData = declarationsData[declarationId];
                    foreach (var item in equipmentData.Resources)
                    {
                        // The key selects the declaration item, and the value is a Resources path
                        // to a prefab carrying a SpriteRenderer.
                        var slotDeclarationKey = item.Key;
                        var spriteKey = item.Value;
                        if (declarationData.Items.ContainsKey(slotDeclarationKey))
                        {
                            var slotDeclarationData = declarationData.Items[slotDeclarationKey];
                            if (slotDeclarationData.Mode == _mode)
                            {
                                var equip = Resources.Load<SpriteRenderer>(spriteKey);
                                if (equip != null)
                                {
                                    if (equip.sprite == null)
                                    {
                                        Debug.LogWarning($"{spriteKey}, Sprite is null.");
                                    }
                                    else
                                    {
                                        var index = skeletonData.FindSlotIndex(slotDeclarationData.Slot);
                                        if (index != -1)
                                        {
                                            // The template is looked up in the "default" skin
                                            // under the declared attachment name, and the clone is
                                            // added under that same name in the target skin.
                                            var attachment =
                                                GenerateAttachmentFromEquipAsset(equip.sprite, index, "default", slotDeclarationData.Attachment);
                                            if (attachment != null)
                                            {
                                                _target.AddAttachment(index, slotDeclarationData.Attachment, attachment);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Unlike SetEquipment, this resets every item of the declaration that has this mode, not
        /// only the items an equipment names.
        /// </summary>
        private void RemoveDeclaration(string declarationId, Dictionary<string, CharDeclarationData> declarationsData,
            Dictionary<string, CharEquipmentData> equipmentsData)
        {
            var skeletonData = _skeletonDataAsset.GetSkeletonData(true);
            if (declarationsData.ContainsKey(declarationId))
            {
                var declarationData = declarationsData[declarationId];
                foreach (var item in declarationData.Items)
                {
                    var slotDeclarationData = item.Value;
                    if (slotDeclarationData.Mode == _mode)
                    {
                        // The same Empty sprite serves every slot, but the cache key includes the
                        // slot and the template name, so each slot still gets its own clone.
                        var equip = Resources.Load<SpriteRenderer>("Game/Shared/Equipments/Empty");
                        if (equip != null)
                        {
                            if (equip.sprite == null)
                            {
                                Debug.LogWarning($"{_mode}, Sprite is null.");
                            }
                            else
                            {
                                var index = skeletonData.FindSlotIndex(slotDeclarationData.Slot);
                                if (index != -1)
                                {
                                    var attachment =
                                        GenerateAttachmentFromEquipAsset(equip.sprite, index, "default", slotDeclarationData.Attachment);
                                    if (attachment != null)
                                    {
                                        _target.AddAttachment(index, slotDeclarationData.Attachment, attachment);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Hair items are applied after skin items, so a slot listed in both ends up with the hair
        /// color.
        /// </summary>
        public void ApplyColors()
        {
            var skinItems = _dataService.CharacterData.Appearance.Skin.Items;
            foreach (var colorItem in skinItems)
            {
                if (colorItem.Mode == _mode)
                    AddSlotColor(colorItem.Slot, _skinColor);
            }

            var hairsItems = _dataService.CharacterData.Appearance.Hairs.Items;
            foreach (var colorItem in hairsItems)
            {
                if (colorItem.Mode == _mode)
                    AddSlotColor(colorItem.Slot, _hairsColor);
            }
        }

        public bool InverseDirection
        {
            set
            {
                // Write-only; sets the whole local scale, so a negative x mirrors the skeleton and
                // any other scale on that transform is overwritten.
                _target.SkeletonAnimation.transform.localScale = new Vector3(value ? -1 : 1, 1, 1);
            }
        }

        public float MoveSpeed
        {
            // Sets the Spine time scale for every animation on this view; for example, 2 plays
            // twice as fast.
            set { _target.SkeletonAnimation.timeScale = value; }
        }

        private Attachment GenerateAttachmentFromEquipAsset(Sprite sprite, int slotIndex, string templateSkinName, string templateAttachmentName)
        {
            // Cache checking.
            Attachment cachedAttachment = null;
            // Leaves cachedAttachment null when the sprite is not cached yet for this slot and
            // template attachment.
            _cachedAttachments.TryGetValue((sprite, slotIndex, templateAttachmentName), out cachedAttachment);
            // On a cache miss, the template is cloned with the configured material,
            // premultiplied-alpha, linked-mesh and region-size options.
            if (cachedAttachment == null)
            {
                try
                {
                    cachedAttachment = _skeletonDataAsset.GetSkeletonData(true)
                        .FindSkin(templateSkinName)
                        .GetAttachment(slotIndex, templateAttachmentName)
                        .GetRemappedClone(sprite, _sourceMaterial,
                            _applyPMA,
                            _cloneMeshAsLinked,
                            _useOriginalRegionSize);

                    // Only successful clones are cached. A missing skin or template attachment
                    // throws inside the chain above and ends in the catch with a null result,
                    // which the callers skip, and the next call tries again.
                    _cachedAttachments.Add((sprite, slotIndex, templateAttachmentName), cachedAttachment);
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                }
            }

            return cachedAttachment;
        }

        private void AddSlotColor(string slotName, Color color)
        {
            // An unknown slot name gives -1 and is ignored.
            var index = _skeletonDataAsset.GetSkeletonData(true).FindSlotIndex(slotName);
            if (index != -1)
            {
                _target.AddColorEntries(index, color);
            }
        }

        /// <summary>
        /// A later AddAttachment puts the unpacked working skin back on the skeleton, so Done is
        /// needed again after further changes.
        /// </summary>
        public void Done()
        {
            _target.OptimizeSkin();
        }
    }
}
