using System.Collections.Generic;
using Kernel.ServiceLocator;
using Data;
using Services.GameCore;
using Types;
using UnityEngine;

namespace Services.Data.Impl
{
    /// <summary>
    /// Level progress of the current city: the config segments of IDataService against the
    /// segment saves of IPlayerSaves (-1 means none for CompletedLevelIndex and
    /// PresentedLevelIndex). A segment without a save entry has nothing completed or presented.
    /// </summary>
    [RegisterSingleton(typeof(IMapDataProvider))]
    class MapDataProvider : IMapDataProvider
    {
        [StaticInject] static IDataService  _dataService;
        [StaticInject] static IPlayerSaves  _playerSaves;

        public void Awake()
        {
        }
        public void Destroy()
        {
        }
        public void Reset()
        {
        }

        /// <summary>
        /// All config segments of the current city, keyed by their index.
        /// </summary>
        public Dictionary<int, SegmentData> GetCurrentSegments()
        {
            var result = new Dictionary<int, SegmentData>();
            var segments = _dataService.Segments;
            for (var i = 0; i < segments.Count; i++)
            {
                result.Add(i, segments[i]);
            }
            return result;
        }

        public void StartLevel(int segmentIndex, int levelIndex)
        {
            var saveSegment = _playerSaves.GetOrAddSegmentData(segmentIndex);
            saveSegment.StartedLevelIndex = Mathf.Max(saveSegment.StartedLevelIndex, levelIndex);
            _playerSaves.SaveCurrentCity();
        }

        public bool IsLevelStarted(int segmentIndex, int levelIndex)
        {
            var saveSegment = GetSaveSegment(segmentIndex);
            return saveSegment != null && saveSegment.StartedLevelIndex >= levelIndex;
        }

        public bool IsLevelCompleted(int segmentIndex, int levelIndex)
        {
            return levelIndex <= GetCompletedLevelIndex(segmentIndex);
        }

        /// <summary>
        /// Replaying an earlier level keeps the progress. Every completion counts in
        /// CompletedLevels, the counter cloud saves are compared by.
        /// </summary>
        public void CompleteLevel(int segmentIndex, int levelIndex)
        {
            var saveSegment = _playerSaves.GetOrAddSegmentData(segmentIndex);
            saveSegment.CompletedLevelIndex = Mathf.Max(saveSegment.CompletedLevelIndex, levelIndex);
            _playerSaves.Data.Common.CompletedLevels++;

            _playerSaves.SaveCurrentCity();
            _playerSaves.SaveCommon();
        }

        /// <summary>
        /// 1-based number across the city: the levels of the earlier segments, plus the index, plus
        /// one. Level 2 of segment 1 after a 5-level segment 0 is number 8.
        /// </summary>
        public int GetLevelNumber(int segmentIndex, int levelIndex)
        {
            var segments = _dataService.Segments;
            var number = levelIndex + 1;
            for (var i = 0; i < segmentIndex && i < segments.Count; i++)
            {
                number += segments[i].Levels.Count;
            }
            return number;
        }

        public bool IsLevelPresented(int segmentIndex, int levelIndex)
        {
            var saveSegment = GetSaveSegment(segmentIndex);
            return saveSegment != null && saveSegment.PresentedLevelIndex >= levelIndex;
        }

        public void SetLevelPresented(int segmentIndex, int levelIndex)
        {
            _playerSaves.GetOrAddSegmentData(segmentIndex).PresentedLevelIndex = levelIndex;
            _playerSaves.SaveCurrentCity();
        }

        /// <summary>
        /// Completed up to the last completed level; the level after it is New until it has been
        /// presented and Available after, once the city's passes reach the segment's
        /// RequiredPasses; the rest are Locked.
        /// </summary>
        public LevelStates GetLevelState(int segmentIndex, int levelIndex)
        {
            var completedLevelIndex = GetCompletedLevelIndex(segmentIndex);

            if (levelIndex <= completedLevelIndex)
                return LevelStates.Completed;

            if (levelIndex == completedLevelIndex + 1 && _playerSaves.Data.City.Passes >= _dataService.Segments[segmentIndex].RequiredPasses)
                return IsLevelPresented(segmentIndex, levelIndex) ? LevelStates.Available : LevelStates.New;

            return LevelStates.Locked;
        }

        public bool IsSegmentCompleted(int segmentIndex)
        {
            return GetCompletedLevelIndex(segmentIndex) >= _dataService.Segments[segmentIndex].Levels.Count - 1;
        }

        public void CompleteAllLevels(int segmentIndex)
        {
            _playerSaves.GetOrAddSegmentData(segmentIndex).CompletedLevelIndex = _dataService.Segments[segmentIndex].Levels.Count - 1;
            _playerSaves.SaveCurrentCity();
        }

        private global::Data.PlayerSaves.SegmentData GetSaveSegment(int segmentIndex)
        {
            global::Data.PlayerSaves.SegmentData saveSegment;
            _playerSaves.Data.City.Segments.TryGetValue(segmentIndex, out saveSegment);
            return saveSegment;
        }

        private int GetCompletedLevelIndex(int segmentIndex)
        {
            var saveSegment = GetSaveSegment(segmentIndex);
            return saveSegment != null ? saveSegment.CompletedLevelIndex : -1;
        }
    }
}
