/*
 * Serializable inspector data pairing an entity count with a replacement object and a pivot
 * offset, exposed through read-only properties.
 */
using System;
using UnityEngine;

namespace Contexts.Game.Components
{
    [Serializable]
    public class EntityCountDependentData
    {
        [SerializeField]
        private int _count;
        
        [SerializeField]
        private Transform _replaceObject;
        
        [SerializeField]
        private Vector2 _pivotOffset;

        public int Count => _count;

        public Transform ReplaceObject => _replaceObject;

        public Vector2 PivotOffset => _pivotOffset;
    }
}
