/*
 * Holds a map segment's part and level-pivot transforms set in the inspector, plus the SegmentData
 * that MapView assigns after loading it.
 */
using Components;
using Data;
using UnityEngine;


namespace Contexts.Map.Components
{
    public class SegmentView : MonoBehaviour
    {
        #region Inspector fields

        [SerializeField]
        private Transform[] _parts;

        [SerializeField]
        private Transform[] _levelPivots;

        #endregion

        #region Properties

        public Transform[] Parts => _parts;

        /// <summary>
        /// MapView pairs LevelPivots[i] with Config.Levels[i].
        /// </summary>
        public Transform[] LevelPivots => _levelPivots;

        public SegmentData Config { get; set; }

        #endregion
    }
}
