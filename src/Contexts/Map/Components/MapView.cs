/*
 * Builds the level map for the current city and animates the reveal of a newly unlocked level.
 * Create loads a segment prefab per segment record and spawns a pooled level marker on each
 * segment pivot, setting every level's state. It then computes the horizontal scroll bounds from
 * the segments' part count and publishes MapCreatedMessage. A later MapCenteredMessage starts
 * PresentLevel for the level held as New. PresentLevel blocks input, moves or fades in the light,
 * marks the level presented and publishes NewLevelPresentedMessage.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Components;
using Data;
using DG.Tweening;
using Kernel.HSM;
using Kernel.ServiceLocator;
using Lean.Pool;
using Managers;
using Services.Data;
using Services.GameCore;
using Types;
using UI;
using UI.Behaviours;
using UI.Components;
using UniRx;
using UnityEngine;
using Utilities;
using Object = UnityEngine.Object;


namespace Contexts.Map.Components
{
    public class MapView : MonoBehaviour
    {
        [StaticInject]
        private static IGameInstance _gameInstance;

        [StaticInject]
        private static IMapDataProvider _mapDataProvider;

        #region Inspector fields

        [SerializeField]
        private Transform _segmentsPivot;

        [SerializeField]
        private Transform _startPositionByAspect;

        [SerializeField]
        private LeanGameObjectPool _levelPool;

        [Header("Light settings")]
        [SerializeField]
        private MapLevelLight _lightPrefab;

        [SerializeField]
        private float _lightFadeDuration;

        [SerializeField]
        private Ease _lightFadeEase;

        [SerializeField]
        private float _lightMoveDuration;

        [SerializeField]
        private Ease _lightMoveEase;

        #endregion


        #region Properties

        public List<SegmentView> Segments { get; private set; }

        public List<MapLevel> Levels { get; private set; }

        /// <summary>
        /// FindLast returns the playable level furthest along in Levels order, or null when no
        /// level is New, Available or Completed.
        /// </summary>
        public MapLevel LastPlayableLevel =>
            Levels.FindLast(i => i.State == LevelStates.New || i.State == LevelStates.Available || i.State == LevelStates.Completed);

        public float MinXPosition { get; private set; }

        public float MaxXPosition { get; private set; }

        #endregion


        #region Fields

        private CompositeDisposable _disp = new CompositeDisposable();

        private MapLevelLight _light;

        private Dictionary<int, SegmentData> _segmentsData;
        private MapLevel _newLevel;

        #endregion


        #region MonoBehaviour's methods

        private void Awake()
        {
            Segments = new List<SegmentView>();
            Levels = new List<MapLevel>();

            // The subscription is added to _disp, which OnDestroy disposes, so the handler stops
            // with this object.
            MessageRouter.Subscribe<MapCenteredMessage>(MapCenteredMessage_Handler)
                .AddTo(_disp);
        }

        private void OnDestroy()
        {
            _disp.Dispose();
        }

        #endregion


        #region Public methods

        /// <summary>
        /// Order matters: CreateLevels walks Segments, and CalculateBounds counts the parts of
        /// those same segments.
        /// </summary>
        public void Create()
        {
            CreateSegments();
            CreateLevels();

            CalculateBounds();

            // The message carries the Levels list object itself, so later changes to the list are
            // visible through it.
            MessageRouter.Publish(new MapCreatedMessage
            {
                Levels = Levels
            });
        }

        #endregion


        #region Private methods

        private void CreateSegments()
        {
            _segmentsData = _mapDataProvider.GetCurrentSegments();

            foreach (var record in _segmentsData)
            {
                var index = record.Key;
                var segment = record.Value;

                // Prefabs are looked up by city and segment key. A record without a prefab is
                // skipped, so it gets no view and no levels.
                var segmentView = ResourcesUtility.Instantiate<SegmentView>($"Map/{_gameInstance.CurrentCity}/Segment_{index}", _segmentsPivot);
                if (segmentView == null)
                {
                    continue;
                }

                Segments.Add(segmentView);
                segmentView.Config = segment;
            }
        }

        private void CalculateBounds()
        {
            var camera = OrthoCamera.Main;
            // Map width in pixels is the part texture width times the number of parts across all
            // segments.
            var mapWidth = Consts.Map.PartTextureSize.x * Segments.SelectMany(i => i.Parts).Count();

            var viewWidth = camera.Height * camera.Ratio / camera.ReferencePixelPerUnit / 2;

            // Half the map in world units minus half the view gives maxX. Example with a part
            // width of 1024, 4 parts, 100 pixels per unit, Height 1080 and Ratio 16/9: mapWidth is
            // 4096 and viewWidth is 9.6. That gives maxX = 20.48 - 9.6 = 10.88 and a range of 0 to
            // 21.76.
            var maxX = mapWidth / camera.ReferencePixelPerUnit / 2 - viewWidth;
            _startPositionByAspect.SetXLocalPosition(maxX);

            MinXPosition = 0;
            MaxXPosition = maxX * 2;
        }

        private void CreateLevels()
        {
            // Returns earlier markers to the pool before rebuilding, so Levels holds only this
            // pass's markers.
            _levelPool.DespawnAll();
            Levels.Clear();

            // segmentIndex is the position in Segments, and that is what GetLevelNumber and
            // GetLevelState receive.
            for (var segmentIndex = 0; segmentIndex < Segments.Count; segmentIndex++)
            {
                var segment = Segments[segmentIndex];
                for (var i = 0; i < segment.Config.Levels.Count; i++)
                {
                    // A config with more levels than the segment has pivots loses the extra
                    // levels, and an error is logged for each one.
                    if (i > segment.LevelPivots.Length - 1)
                    {
                        Debug.LogError($"LevelPivots out of range, Segment/Level: {segmentIndex}/{i}");
                        continue;
                    }

                    var levelIndex = i;
                    var levelNumber = _mapDataProvider.GetLevelNumber(segmentIndex, levelIndex);
                    var levelData = segment.Config.Levels[levelIndex];
                    var levelPivot = segment.LevelPivots[levelIndex];

                    var level = _levelPool.Spawn<MapLevel>(Vector3.zero, Quaternion.identity, levelPivot);
                    Levels.Add(level);
                    level.Setup(levelIndex, segmentIndex, levelNumber, levelData);

                    level.State = _mapDataProvider.GetLevelState(segmentIndex, levelIndex);
                    // Only New and Available need extra work. The last New level found is kept for
                    // presenting later. Each Available level gets its own light instance, while
                    // _light refers to the last one.
                    switch (level.State)
                    {
                        case LevelStates.New:
                            _newLevel = level;
                            break;

                        case LevelStates.Available:
                            _light = Instantiate(_lightPrefab, level.transform);
                            break;
                    }
                }
            }
        }

        private void MapCenteredMessage_Handler(MapCenteredMessage msg)
        {
            if (_newLevel == null)
            {
                return;
            }

            // Nothing happens when no level is New.
            StartCoroutine(PresentLevel(_newLevel));
        }

        #endregion


        #region Other methods

        private IEnumerator PresentLevel(MapLevel level)
        {
            // Waits one frame before building the animation.
            yield return null;

            // The sequence starts paused and is played only from the level's
            // OnNewAnimationComplete callback. Its steps are appended there and run after the
            // level's own animation.
            var lightAnim = DOTween.Sequence().Pause();
            // The previous level is found by number, not by list position. When no level has the
            // number one below, the light fades in on the new level instead of travelling to it.
            var detectedPrevLevel = Levels.Find(l => l.Number == level.Number - 1);
            // Input stays blocked until the sequence completes, which is the only place
            // ScreenBlocker.Disable is called.
            ScreenBlocker.Enable();

            if (detectedPrevLevel == null)
            {
                level.OnNewAnimationComplete = () =>
                {
                    _light = Instantiate(_lightPrefab, level.transform);
                    _light.SpriteRenderer.SetColorA(0);
                    lightAnim.Append(
                            _light.SpriteRenderer.DOFade(1, _lightFadeDuration)
                                .SetEase(_lightFadeEase))
                            .AppendCallback(() => level.State = LevelStates.Available)
                            .AppendInterval(0.5f)
                        ;
                    lightAnim.Play();
                };
            }
            else
            {
                _light = Instantiate(_lightPrefab, detectedPrevLevel.transform);

                level.OnNewAnimationComplete = () =>
                {
                    // The target is the new level's position expressed relative to the light. When
                    // the move ends, the light is reparented onto the new level.
                    var localPositionInLight = _light.transform.InverseTransformPoint(level.transform.position);

                    lightAnim.Append(
                            _light.transform.DOLocalMove(localPositionInLight, _lightMoveDuration)
                                .SetEase(_lightMoveEase)
                                .OnComplete(() => { _light.transform.SetParent(level.transform); }))
                            .AppendCallback(() => level.State = LevelStates.Available)
                            .AppendInterval(0.5f)
                        ;
                    lightAnim.Play();
                };

                // If the previous level earned passes, its pass effect is sent to the passes panel
                // image. When that UI target is missing, only an error is logged and the light
                // step still runs.
                if (detectedPrevLevel.PassCount > 0)
                {
                    var passImage = IdentityManager.GetIdentity("UI_PassesPanel", "PassImage");
                    if (passImage == null)
                    {
                        Debug.LogError("Missed target identity for pass animation!");
                    }
                    else
                    {
                        MapAnimations.MoveLevelPass(detectedPrevLevel.PassFxObj, passImage.transform);
                    }
                }
            }


            // Registered before the sequence can play. On completion it records the level as
            // presented, unblocks input and then announces the level.
            lightAnim.OnComplete(() =>
            {
                _mapDataProvider.SetLevelPresented(level.SegmentIndex, level.Index);
                ScreenBlocker.Disable();
                MessageRouter.Publish(new NewLevelPresentedMessage
                {
                    Level = level
                });
            });
        }

        #endregion
    }
}
