/*
 * Builds a pawn's runtime Spine skin from equipment sprites. The constructor makes a working skin
 * seeded from the skeleton's initial skin and puts it on the skeleton.
 * GenerateAttachmentFromEquipAsset clones a template attachment remapped onto a sprite and caches
 * the clone, and AddAttachment places a clone in a slot of the working skin with an optional tint.
 * After each change the slots go back to setup pose, the current animation is applied again and
 * the cached tints are restored. OptimizeSkin merges the default and working skins into one
 * repacked skin with its own generated atlas texture and material.
 */
using System;
using System.Collections.Generic;
using Spine;
using Spine.Unity;
using Spine.Unity.Modules.AttachmentTools;
using UnityEngine;

namespace Contexts.Game.Components.Pawn
{
    public class PawnEquipment
    {
        /// <summary>
        /// These are passed to GetRemappedClone: premultiply alpha, make a full mesh copy instead
        /// of a linked mesh, and keep the template's region size rather than the sprite's.
        /// </summary>
        private const bool ApplyPMA = true;
        private const bool CloneMeshAsLinked = false;
        private const bool UseOriginalRegionSize = true;

        #region Fields

        private SkeletonAnimation _skeletonAnimation;

        /// <summary>
        /// Cache keyed by sprite, slot and template attachment, so a sprite reused for another slot
        /// or template attachment gets a clone of its own.
        /// </summary>
        private Dictionary<(Sprite, int, string), Attachment> _cachedAttachments = new Dictionary<(Sprite, int, string), Attachment>();

        private string _templateSkinName;
        private SkeletonDataAsset _skeletonDataAsset;
        private Material _sourceMaterial;
        private Skin _equipsSkin;
        private Skin _collectedSkin;

        /// <summary>
        /// Per-slot tints that are applied again after every refresh, because returning slots to
        /// setup pose also resets their colors.
        /// </summary>
        private Dictionary<Slot, Color> _cachedSlotsColors;

        private Material _runtimeMaterial;
        private Texture2D _runtimeAtlas;

        #endregion

        #region Constructors

        public PawnEquipment(SkeletonAnimation skeletonAnimation, Material sourceMaterial)
        {
            _skeletonAnimation = skeletonAnimation;
            _templateSkinName = _skeletonAnimation.initialSkinName;
            _skeletonDataAsset = _skeletonAnimation.SkeletonDataAsset;
            _sourceMaterial = sourceMaterial;

            _cachedSlotsColors = new Dictionary<Slot, Color>();

            // Create the destination skin
            _equipsSkin = new Skin("~Skin");
            // When the initial skin name is not found, the working skin starts empty.
            var templateSkin = _skeletonAnimation.Skeleton.Data.FindSkin(_templateSkinName);
            if (templateSkin != null)
            {
                _equipsSkin.Append(templateSkin);
            }
            _skeletonAnimation.Skeleton.Skin = _equipsSkin;

            RefreshSkeletonAttachments();
        }

        #endregion

        #region Add Attach

        public void AddAttachment(int slotIndex, string attachmentName, Attachment attachment, Color? color = null)
        {
            _equipsSkin.AddAttachment(slotIndex, attachmentName, attachment);
            _skeletonAnimation.Skeleton.SetSkin(_equipsSkin);

            // A null color removes any tint cached for the slot, so the slot falls back to its
            // setup color.
            var slot = _skeletonAnimation.skeleton.Slots.Items[slotIndex];
            if (slot != null)
            {
                if (color.HasValue)
                {
                    _cachedSlotsColors[slot] = color.Value;
                }
                else if (_cachedSlotsColors.ContainsKey(slot))
                {
                    _cachedSlotsColors.Remove(slot);
                }
            }

            RefreshSkeletonAttachments();
            UpdateAttachmentsColors();
        }

        public Attachment GenerateAttachmentFromEquipAsset(Sprite sprite, int slotIndex, string templateSkinName, string templateAttachmentName)
        {
            Attachment atlasRemapedAttachment = null;
            // The key includes the slot and the template name. Only successful clones are stored,
            // so a failed lookup is tried again on the next call.
            _cachedAttachments.TryGetValue((sprite, slotIndex, templateAttachmentName), out atlasRemapedAttachment);
            if (atlasRemapedAttachment == null)
            {
                try
                {
                    atlasRemapedAttachment = _skeletonDataAsset
                        .GetSkeletonData(true)
                        .FindSkin(templateSkinName)
                        .GetAttachment(slotIndex, templateAttachmentName)
                        .GetRemappedClone(sprite, _sourceMaterial, ApplyPMA, CloneMeshAsLinked, UseOriginalRegionSize);
                    _cachedAttachments.Add((sprite, slotIndex, templateAttachmentName), atlasRemapedAttachment);
                }
                catch (Exception e)
                {
                    // Any failure along the chain, such as a missing skin or attachment, is logged
                    // and null is returned; the caller skips a null result.
                    Debug.LogException(e);
                }
            }

            return atlasRemapedAttachment;
        }

        #endregion

        #region Repacking

        public void OptimizeSkin()
        {
            _collectedSkin = _collectedSkin ?? new Skin("~CollectedSkin");
            _collectedSkin.Clear();
            _collectedSkin.Append(_skeletonAnimation.Skeleton.Data.DefaultSkin);
            _collectedSkin.Append(_equipsSkin);

            // The atlas and material of an earlier repack are replaced, so they are released.
            if (_runtimeAtlas != null)
                UnityEngine.Object.Destroy(_runtimeAtlas);
            if (_runtimeMaterial != null)
                UnityEngine.Object.Destroy(_runtimeMaterial);
            // Packs every attachment of the merged skin into a new atlas texture and material
            // based on the first atlas asset's primary material. Both are kept in fields so the
            // next repack can destroy them.
            Skin repackedSkin = _collectedSkin.GetRepackedSkin("~RepackedSkin", _skeletonAnimation.SkeletonDataAsset.atlasAssets[0].PrimaryMaterial,
                out _runtimeMaterial, out _runtimeAtlas);

            // The merged skin is only a staging copy; the skeleton keeps the repacked skin.
            _collectedSkin.Clear();

            _skeletonAnimation.Skeleton.Skin = repackedSkin;
            RefreshSkeletonAttachments();
        }

        #endregion

        private void RefreshSkeletonAttachments()
        {
            // Resetting the slots drops attachments that belong to the previous skin. Applying the
            // animation state afterwards restores the keyed attachments and colors for the current
            // frame.
            _skeletonAnimation.Skeleton.SetSlotsToSetupPose();
            _skeletonAnimation.AnimationState.Apply(_skeletonAnimation.Skeleton);
        }

        private void UpdateAttachmentsColors()
        {
            foreach (var slotColor in _cachedSlotsColors)
            {
                if (slotColor.Key != null)
                    slotColor.Key.SetColor(slotColor.Value);
            }
        }
    }
}
