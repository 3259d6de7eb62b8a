// Stand-in for the Spine runtime (namespaces Spine and Spine.Unity), the skeletal animation player:
// nothing is drawn. A skeleton plays the animation it is set to (SetAnimation, or the prefab's
// AnimationName when it is enabled); a non-looping animation completes on the next frame and
// raises its track entry's and AnimationState's Complete, a looping one never does. Skins keep the
// attachments set on them; a skeleton's data names its slots and skins as the host builds it.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Spine
{
    public class Animation
    {
        /// <summary>Animations take no time here: each completes on the frame after it starts.</summary>
        public float Duration => 0f;
    }

    public class TrackEntry
    {
        internal TrackEntry(bool loop)
        {
            Animation = new Animation();
            Loop = loop;
        }

        public Animation Animation { get; }
        public bool Loop { get; }
        public float TimeScale { get; set; } = 1f;

        /// <summary>True once the animation has played to its end.</summary>
        public bool IsComplete { get; private set; }

        public event AnimationState.TrackEntryDelegate Complete;

        internal void OnComplete()
        {
            IsComplete = true;
            Complete?.Invoke(this);
        }
    }

    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);

        private TrackEntry _playing;
        private readonly Queue<TrackEntry> _queued = new Queue<TrackEntry>();

        public event TrackEntryDelegate Complete;

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            _queued.Clear();
            return _playing = new TrackEntry(loop);
        }

        /// <summary>Plays after the current animation completes (at once when none plays).</summary>
        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            var entry = new TrackEntry(loop);
            if (_playing == null)
                _playing = entry;
            else
                _queued.Enqueue(entry);
            return entry;
        }

        public TrackEntry GetCurrent(int trackIndex) => _playing;

        /// <summary>Poses the skeleton: nothing to do, as nothing is drawn.</summary>
        public bool Apply(Skeleton skeleton) => true;

        internal void Step()
        {
            if (_playing == null || _playing.Loop)
                return;
            var done = _playing;
            _playing = _queued.Count > 0 ? _queued.Dequeue() : null;
            done.OnComplete();
            Complete?.Invoke(done);
        }
    }

    public class Attachment
    {
        public Attachment(string name) => Name = name;

        public string Name { get; }
    }

    public class Skin
    {
        private readonly Dictionary<(int slot, string name), Attachment> _attachments = new Dictionary<(int, string), Attachment>();

        public Skin(string name) => Name = name;

        public string Name { get; }

        public void AddAttachment(int slotIndex, string name, Attachment attachment) => _attachments[(slotIndex, name)] = attachment;

        public Attachment GetAttachment(int slotIndex, string name) => _attachments.TryGetValue((slotIndex, name), out var attachment) ? attachment : null;

        /// <summary>Adds the other skin's attachments to this one.</summary>
        public void Append(Skin skin)
        {
            if (skin == null)
                return;
            foreach (var pair in skin._attachments)
                _attachments[pair.Key] = pair.Value;
        }

        public void FindNamesForSlot(int slotIndex, List<string> names) =>
            names.AddRange(_attachments.Keys.Where(k => k.slot == slotIndex).Select(k => k.name));

        public void Clear() => _attachments.Clear();
    }

    public class Slot
    {
        public float R = 1, G = 1, B = 1, A = 1;

        public Color GetColor() => new Color(R, G, B, A);

        public void SetColor(Color color)
        {
            R = color.r;
            G = color.g;
            B = color.b;
            A = color.a;
        }
    }

    public class ExposedList<T>
    {
        public T[] Items { get; internal set; } = new T[0];
    }

    /// <summary>The slots and skins a skeleton is made of; the host names them.</summary>
    public class SkeletonData
    {
        public List<string> SlotNames { get; } = new List<string>();
        public List<Skin> Skins { get; } = new List<Skin>();
        public Skin DefaultSkin => FindSkin("default");

        public Skin FindSkin(string skinName) => Skins.FirstOrDefault(s => s.Name == skinName);

        public int FindSlotIndex(string slotName) => SlotNames.IndexOf(slotName);
    }

    public class Skeleton
    {
        public Skeleton(SkeletonData data)
        {
            Data = data;
            Slots.Items = data.SlotNames.Select(n => new Slot()).ToArray();
            Skin = data.DefaultSkin;
        }

        public SkeletonData Data { get; }
        public ExposedList<Slot> Slots { get; } = new ExposedList<Slot>();
        public Skin Skin { get; set; }

        public void SetSkin(Skin newSkin) => Skin = newSkin;

        /// <summary>Nothing is drawn, so there is no pose to reset.</summary>
        public void SetSlotsToSetupPose() { }
    }
}

namespace Spine.Unity
{
    public class SkeletonAnimation : MonoBehaviour
    {
        /// <summary>Set on the prefab: the animation played when the skeleton is enabled.</summary>
        [SerializeField] public string AnimationName;
        [SerializeField] public bool loop;

        [SerializeField] public float timeScale = 1f;

        public Spine.AnimationState AnimationState { get; } = new Spine.AnimationState();
        public Spine.AnimationState state => AnimationState;

        private void OnEnable()
        {
            if (!string.IsNullOrEmpty(AnimationName))
                AnimationState.SetAnimation(0, AnimationName, loop);
        }

        private void Update() => AnimationState.Step();

        /// <summary>Set on the prefab: the skeleton data this skeleton is made from.</summary>
        [SerializeField] public SkeletonDataAsset skeletonDataAsset;
        [SerializeField] public string initialSkinName;

        private Spine.Skeleton _skeleton;

        public SkeletonDataAsset SkeletonDataAsset => skeletonDataAsset;

        public Spine.Skeleton Skeleton => _skeleton ?? (_skeleton = new Spine.Skeleton(skeletonDataAsset != null ? skeletonDataAsset.GetSkeletonData(true) : new Spine.SkeletonData()));

        public Spine.Skeleton skeleton => Skeleton;
    }

    public interface IHasSkeletonDataAsset
    {
        SkeletonDataAsset SkeletonDataAsset { get; }
    }

    /// <summary>The exported skeleton an artist made: its data and atlases.</summary>
    public class SkeletonDataAsset : UnityEngine.Object
    {
        public Spine.SkeletonData Data { get; } = new Spine.SkeletonData();

        public AtlasAssetBase[] atlasAssets = { new AtlasAssetBase() };

        public Spine.SkeletonData GetSkeletonData(bool quiet) => Data;
    }

    public class AtlasAssetBase : UnityEngine.Object
    {
        public Material PrimaryMaterial { get; set; } = new Material();
    }

    /// <summary>Marks a string field as the name of a skin (an inspector picker in the editor).</summary>
    [System.AttributeUsage(System.AttributeTargets.Field)]
    public sealed class SpineSkin : System.Attribute
    {
    }
}

namespace Spine.Unity.Modules.AttachmentTools
{
    public static class AttachmentCloneExtensions
    {
        /// <summary>A copy of the attachment that shows the sprite instead of its atlas region.</summary>
        public static Spine.Attachment GetRemappedClone(this Spine.Attachment original, Sprite sprite, Material sourceMaterial,
            bool premultiplyAlpha = true, bool cloneMeshAsLinked = true, bool useOriginalRegionSize = false) =>
            new Spine.Attachment(original.Name);
    }

    public static class AtlasUtilities
    {
        /// <summary>A copy of the skin with its attachments packed on one atlas (nothing to pack here).</summary>
        public static Spine.Skin GetRepackedSkin(this Spine.Skin o, string newName, Material materialPropertySource,
            out Material outputMaterial, out Texture2D outputTexture)
        {
            outputMaterial = new Material();
            outputTexture = null;
            var repacked = new Spine.Skin(newName);
            repacked.Append(o);
            return repacked;
        }
    }
}
