/*
 * Equips and animates a pawn through its list of figures, passing each call on to every figure.
 * Init gives the pawn random default clothing. It first takes a skin from a list that is shuffled
 * once and kept on the shared GameSystem, so successive pawns cycle through it. It then takes one
 * entry from each of the other default groups, limited to entries matching the chosen skin when
 * that skin entry has no Skin value. Equip looks up the declaration data and either equips it or
 * unequips it on all figures.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Contexts.Game.Systems;
using Data;
using DG.Tweening;
using Services.Data;
using Kernel.ServiceLocator;
using UnityEngine;

namespace Contexts.Game.Components.Pawn
{
    public class PawnView : MonoBehaviour
    {
        [StaticInject] private static IDataService _dataService;
        [StaticInject] private static GameSystem _gameSystem;

        [SerializeField] private List<PawnFigure> _figures;
        [SerializeField] private PawnFx _fx;

        private Character _character;

        public PawnFx Fx
        {
            get { return _fx; }
        }

        #region Init

        public void Init(Character character)
        {
            _character = character;
            _figures.ForEach(x => x.Init(_character));

            // Equipa com as roupa do grupo Defaults
            var defaultDataDict = new Dictionary<string, List<PawnDefaultData>>(_dataService.PawnData.Defaults);
            if (defaultDataDict.Any(x => x.Key == "Skin"))
            {
                PawnDefaultData skinData = null;

                // Primeiro escolhe a fix da Skin
                var item = defaultDataDict.FirstOrDefault(x => x.Key == "Skin");
                // The shuffled order is made once and shared by all pawns; PawnSkinIndex moves
                // through it for each pawn.
                if (_gameSystem.PawnSkinList == null)
                {
                    _gameSystem.PawnSkinList = item.Value
                        .OrderBy(x => UnityEngine.Random.value)
                        .ToList();
                }
                // The chosen skin entry is passed to every other group so their entries can be
                // matched to it.
                skinData = EquipDefaultData(item.Key, _gameSystem.PawnSkinList);
                defaultDataDict.Remove(item.Key);

                // Percorre todos os Defaults exceto o ja escolhido
                foreach (var pair in defaultDataDict)
                {
                    // Equipa o item escolhido
                    EquipDefaultData(pair.Key, pair.Value, skinData);
                }
            }
            else
            {
                Debug.LogError($"Defaults Skin section not exists");
            }
        }

        public void SetMode(string mode)
        {
            _figures.ForEach(x => x.SetMode(mode));
        }

        #endregion

        #region Animation

        public void SetAnimation(Types.PawnAnimationTypes animationType)
        {
            // Obtém o pacote de animações do cidadão
            _figures.ForEach(x => x.SetAnimation(animationType)); 
        }

        #endregion

        #region Equip

        public void EquipView(string viewId)
        {
            var pawnData = _dataService.PawnData;
            // A view id missing from Products yields an empty string.
            string productId = pawnData.Products.ContainsKey(viewId) ? 
                pawnData.Products[viewId] : 
                string.Empty;
            if (productId == null)
                return;

            Equip(productId, viewId);
        }

        public void Equip(string declarationId, string productId, Color? color = null)
        {
            var pawnData = _dataService.PawnData;
            var declarationData = pawnData.Declarations.ContainsKey(declarationId)
                        ? pawnData.Declarations[declarationId]
                        : null;
            if (declarationData == null)
                return;

            // A null or empty product id unequips, which loads the empty sprite into every
            // declared attachment.
            if (!string.IsNullOrEmpty(productId))
            {
                _figures.ForEach(x => x.Equip(declarationData, productId, color));
            }
            else
            {
                _figures.ForEach(x => x.UnEquip(declarationData));
            }

            // Equipa em conjunto
            if (productId == "Dress_1" || productId == "DressAccessory_1_1")
            {
                // Choosing either of these two product ids also clears the Pants declaration.
                UnEquip("Pants");
            }
        }

        public void UnEquip(string declarationId)
        {
            Equip(declarationId, null);
        }

        #endregion

        private PawnDefaultData EquipDefaultData(string id, List<PawnDefaultData> list, PawnDefaultData skinData = null)
        {
            PawnDefaultData result = null;
            try
            {
                // Obtém e aleatoriza os items de Default
                if (list != null && list.Count > 0)
                {
                    // Recolhe o nome da girl da Skin atual se ela existir e os items do defaults atual filtrando aqueles que não possuem uma skin setada ou que pertence a skin atual
                    if (skinData != null && string.IsNullOrEmpty(skinData.Skin))
                    {
                        // Keeps the entries that have no skin restriction or are tied to the
                        // chosen skin's id.
                        var filteredList = list.Where(x => string.IsNullOrEmpty(x.Skin) || x.Skin == skinData.Id).ToList();
                        if (filteredList != null && filteredList.Count > 0)
                        {
                            // The shared counter rotates through the filtered entries. For
                            // example, with 3 entries and the counter at 7 the pick is index 1,
                            // and the counter becomes 8.
                            result = filteredList[_gameSystem.PawnEquipIndex++ % filteredList.Count];
                        }
                    }
                    else
                    {
                        // This branch serves the skin group itself, and any group whose skin entry
                        // has a Skin value; the shared skin counter picks the entry.
                        result = list[_gameSystem.PawnSkinIndex++ % list.Count];
                        if (result == null)
                        {
                            Debug.LogError($"Defaults data not exists, Id={id}");
                        }
                    }

                    if (result != null)
                    {
                        Color color;
                        // One color string is chosen from the entry's list. If it does not parse
                        // as an HTML color, the item is equipped without a tint.
                        if (result.Colors != null && result.Colors.Count > 0 && 
                            ColorUtility.TryParseHtmlString(result.Colors.GetRandom(), out color))
                        {
                            Equip(id, result.Id, color);
                        }
                        else
                        {
                            Equip(id, result.Id);
                        }
                    }
                }

                // Caso nenhum default for localizado remove o item atual
                if (result == null)
                    UnEquip(id);
            }
            catch (Exception ex)
            {
                // A thrown exception is logged, and the method returns whatever was picked before
                // the failure, which may be null.
                Debug.LogException(ex);
            }

            return result;
        }
    }
}
