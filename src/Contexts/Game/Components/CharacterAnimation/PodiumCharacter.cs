/*
 * Wraps a podium character object: Awake caches its navigation component, and Init stores the
 * character figure and sets its move speed to the podium constant before initializing it from the
 * info's race equipment, skin color and hair color.
 */
using System.Collections.Generic;
using Data;
using UnityEngine;
using UnityEngine.Rendering;

namespace Contexts.Game.Components.CharacterAnimation
{
    public class PodiumCharacter : MonoBehaviour
    {
        [SerializeField] private SortingGroup _container;

        public PodiumCharacterNavigation Navigation { get; private set; }
        public Transform Container { get { return _container.transform; } }
        public CharacterFigure Figure { get; private set; }

        protected void Awake()
        {
            Navigation = GetComponent<PodiumCharacterNavigation>();
        }

	    public void Init(CharacterFigure figure, PodiumCharacterInfo info, Dictionary<string, CharRaceEquipmentData> races)
	    {
		    Figure = figure;
		    Figure.MoveSpeed = Consts.Game.Character.PodiumMoveAnimationSpeed; // Velocidade de navegação do pedestal
		    Figure.Init(info.RaceEquipmentData, info.SkinColor, info.HairsColor, null);
	    }

	    /// <summary>
	    /// Write-only: sets the sorting order of the serialized sorting group, which orders the
	    /// whole container against other renderers.
	    /// </summary>
	    public int SortingOrder
	    {
		    set { _container.sortingOrder = value; }
	    }
    }
}
