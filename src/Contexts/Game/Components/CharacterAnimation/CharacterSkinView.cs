/*
 * Owns the working Spine skin of one SkeletonAnimation. Awake starts that skin as a copy of a
 * chosen template skin, and AddAttachment adds attachments to it. OptimizeSkin merges it with the
 * default skin into a single repacked runtime atlas and material. After each change the skeleton
 * returns to its setup pose and the current animation is reapplied, so new attachments show at
 * once. The execution order of -10 runs this Awake before components at the default order.
 */
using System.Linq;
using Spine;
using Spine.Unity;
using Spine.Unity.Modules.AttachmentTools;
using UnityEngine;
using Attachment = Spine.Attachment;

namespace Contexts.Game.Components.CharacterAnimation
{
    [DefaultExecutionOrder(-10)]
    public class CharacterSkinView : MonoBehaviour
    {
        public SkeletonAnimation SkeletonAnimation => _skeletonAnimation;

        #region Serialize Fields

        [SerializeField]
        private SkeletonAnimation _skeletonAnimation;

        [SerializeField]
        [SpineSkin]
        private string _templateSkinName;

        #endregion

        private Material _runtimeMaterial;
        private Texture2D _runtimeAtlas;
        private Skin _equipsSkin;
        private Skin _collectedSkin;
        
        #region Lifecycle
        
        protected void Awake()
        {
            // Starts empty and takes the template skin's attachments; a missing template leaves it
            // empty.
            _equipsSkin = new Skin("~Skin");
            var templateSkin = _skeletonAnimation.Skeleton.Data.FindSkin(_templateSkinName);
            if (templateSkin != null)
            {
                _equipsSkin.Append(templateSkin);
            }

            _skeletonAnimation.Skeleton.Skin = _equipsSkin;
            RefreshSkeletonAttachments();
        }

        #endregion

        public void AddAttachment(int slotIndex, string attachmentName, Attachment attachment)
        {
            _equipsSkin.AddAttachment(slotIndex, attachmentName, attachment);
            // Setting the skin again also swaps a repacked skin from OptimizeSkin back to the
            // working skin.
            _skeletonAnimation.Skeleton.SetSkin(_equipsSkin);
            
            RefreshSkeletonAttachments();
        }

        public void AddColorEntries(int slotIndex, Color color)
        {
            // The index comes from a slot lookup in the skeleton data; the tint lasts until slots
            // are next reset to the setup pose.
            var slot = _skeletonAnimation.skeleton.Slots.Items[slotIndex];
            if (slot != null)
            {
                slot.SetColor(color);
            }
        }

        public void OptimizeSkin()
        {
            // Reused between calls and cleared before and after use, so it keeps no attachments
            // between calls.
            _collectedSkin = _collectedSkin ?? new Skin("~CollectedSkin");
            _collectedSkin.Clear();
            // The default skin goes first and the working skin second, so working attachments
            // override default ones with the same slot and name.
            _collectedSkin.Append(_skeletonAnimation.Skeleton.Data.DefaultSkin);
            _collectedSkin.Append(_equipsSkin);
            
            // The default and working skins are merged into one skin with its own runtime atlas
            // and material, which replace those of an earlier call. _equipsSkin itself is left
            // unchanged.
            if (_runtimeAtlas != null)
                Destroy(_runtimeAtlas);
            if (_runtimeMaterial != null)
                Destroy(_runtimeMaterial);
            // Repacks using the first atlas asset's primary material as the template; the out
            // parameters keep the new material and texture so the next call can destroy them.
            var collapsedSkin = _collectedSkin.GetRepackedSkin("~RepackedSkin",
                _skeletonAnimation.SkeletonDataAsset.atlasAssets.First().PrimaryMaterial,
                out _runtimeMaterial, out _runtimeAtlas);
            _collectedSkin.Clear();
            _skeletonAnimation.Skeleton.Skin = collapsedSkin;
            RefreshSkeletonAttachments();
        }

        private void RefreshSkeletonAttachments()
        {
            // SetSlotsToSetupPose resets every slot's attachment and color, which drops the tints
            // from AddColorEntries; Apply then restores the current animation's state.
            _skeletonAnimation.Skeleton.SetSlotsToSetupPose();
            _skeletonAnimation.AnimationState.Apply(_skeletonAnimation.Skeleton);
        }
    }
}
