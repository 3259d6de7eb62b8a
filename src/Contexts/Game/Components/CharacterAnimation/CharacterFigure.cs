/*
 * Shows one character as two CharacterEquipmentView figures, a front one and a side one, and keeps
 * them in step by sending every equipment, race-equipment, removal and color call to both. Init
 * gives the race data and colors to both views and applies the fixed race parts. It then passes
 * the orders to a CharacterEquipment helper, has that helper equip defaults, and applies colors
 * last. SetFigure shows only the front figure for "Idle" and only the side figure for "Walk".
 * CurrentEquipments records which equipment id fills each declaration.
 */
using System;
using System.Collections.Generic;
using Data;
using Kernel.ServiceLocator;
using Services;
using Services.Data;
using UnityEngine;

namespace Contexts.Game.Components.CharacterAnimation
{
    public class CharacterFigure : MonoBehaviour
    {
        #region Injection

        [StaticInject] 
        private static IDataService _dataService;

        [StaticInject] 
        private static ISkinsService _skinsService;

        #endregion

        #region Serialize Fields

        [SerializeField]
        private CharacterEquipmentView _frontFigure;

        [SerializeField]
        private CharacterEquipmentView _sideFigure;
        
        #endregion

        /// <summary>
        /// Maps declaration id to equipment id and is created in Init, so SetEquipment and
        /// RemoveDeclaration need Init first; RemoveDeclaration stores null instead of removing the
        /// key.
        /// </summary>
        public Dictionary<string, string> CurrentEquipments { get; private set; }

        private CharRaceEquipmentData _raceEquipmentData;
        private CharacterEquipment _characterEquipment;

        #region Lifecycle

        protected void Awake()
        {
            // Created in Awake with this figure passed in, so it exists before Init uses it.
            _characterEquipment = new CharacterEquipment(this);
        }

        #endregion

        #region Init

        public void Init(CharRaceEquipmentData raceEquipmentData, Color skinColor, Color hairsColor,
            List<string> orders)
        {
            _raceEquipmentData = raceEquipmentData;
            CurrentEquipments = new Dictionary<string, string>();

            _frontFigure.Init(_raceEquipmentData, skinColor, hairsColor);
            _sideFigure.Init(_raceEquipmentData, skinColor, hairsColor);
            
            // These race parts rely on the race data that the two Init calls above have just
            // stored in each view.
            SetRaceEquipment("Head");
            SetRaceEquipment("Eyelid");
            SetRaceEquipment("EyelidClose");
            SetRaceEquipment("EyelidSadness");
            
            _characterEquipment.Init(orders);
            _characterEquipment.EquipDefaults();
            
            // Colors come last because each attachment change in the skin view resets slots to the
            // setup pose, which also resets their tint; SetEquipmentFromOrder reapplies colors for
            // the same reason.
            ApplyColors();
        }

        #endregion

        #region Public API

        public void SetFrontAnimation(string animationName, bool loop = false)
        {
            _frontFigure.SetAnimation(animationName, loop);
        }

        public void AddFrontAnimation(string animationName, bool loop = false, float delay = 0f)
        {
            _frontFigure.AddAnimation(animationName, loop, delay);
        }

        public float Size
        {
            // Scales x and y uniformly and keeps z at 1; for example, 0.5 halves the figure.
            set { transform.localScale = new Vector3(value, value, 1f); }
        }

        public float MoveSpeed
        {
            // Only the side figure's speed changes.
            set { _sideFigure.MoveSpeed = value; }
        }

        public void SetEquipment(string equipmentId)
        {
            var equipmentsData = _dataService.CharacterData.Equipments;
            
            // The id is replaced by whatever GetUsedSkin returns, and that id is the one checked,
            // recorded and equipped.
            equipmentId = _skinsService.GetUsedSkin(equipmentId, true, -1);
            // An unknown id changes nothing, including CurrentEquipments.
            if (equipmentsData.ContainsKey(equipmentId))
            {
                var equipmentData = equipmentsData[equipmentId];
                var declarationId = equipmentData.Declaration;

                // Keyed by declaration, so new equipment for the same declaration replaces the
                // recorded id.
                CurrentEquipments[declarationId] = equipmentId;

                _frontFigure.SetEquipment(equipmentId);
                _sideFigure.SetEquipment(equipmentId);
            }
        }

        public void RemoveDeclaration(string declarationId)
        {
            CurrentEquipments[declarationId] = null;
            _frontFigure.RemoveDeclaration(declarationId);
            _sideFigure.RemoveDeclaration(declarationId);
        }

        public void SetRaceEquipment(string equipmentId)
        {
            _frontFigure.SetRaceEquipment(equipmentId);
            _sideFigure.SetRaceEquipment(equipmentId);
        }

        public void ApplyColors()
        {
            _frontFigure.ApplyColors();
            _sideFigure.ApplyColors();
        }

        public void SetEquipmentFromOrder(string orderId)
        {
            _characterEquipment.Equip(orderId);
            ApplyColors();
        }

        public void SetFigure(string figure)
        {
            // Any other name throws NotImplementedException with the name as its message.
            switch (figure)
            {
                case "Idle":
                    _frontFigure.SetActive(true);
                    _sideFigure.SetActive(false);
                    break;
                case "Walk":
                    _frontFigure.SetActive(false);
                    _sideFigure.SetActive(true);
                    break;
                default:
                    throw new NotImplementedException(figure);
            }
        }

        public bool InverseDirection
        {
            // Only the side figure is flipped.
            set { _sideFigure.InverseDirection = value; }
        }
        
        #endregion
    }
}
