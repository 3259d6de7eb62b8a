/*
 * Declares level progress on the map, where each level is addressed by a segment index and a level
 * index. Calls such as StartLevel, SetLevelPresented and CompleteLevel change a level's progress,
 * and GetLevelState reports it as a LevelStates flags value.
 */
using System.Collections.Generic;
using Data;
using Kernel.ServiceLocator;
using Types;

namespace Services.Data
{
    public interface IMapDataProvider : IService
    {
        Dictionary<int, SegmentData> GetCurrentSegments();

        void StartLevel(int segmentIndex, int levelIndex);

        bool IsLevelStarted(int segmentIndex, int levelIndex);

        bool IsLevelCompleted(int segmentIndex, int levelIndex);

        void CompleteLevel(int segmentIndex, int levelIndex);

        int GetLevelNumber(int segmentIndex, int levelIndex);

        bool IsLevelPresented(int segmentIndex, int levelIndex);

        void SetLevelPresented(int segmentIndex, int levelIndex);

        LevelStates GetLevelState(int segmentIndex, int levelIndex);

        bool IsSegmentCompleted(int segmentIndex);

        /// <summary>
        /// Acts on a whole segment, so it takes only the segment index.
        /// </summary>
        void CompleteAllLevels(int segmentIndex);
    }
}
