/*
 * Prepares and applies costume pieces on a character figure. Init fills one list of declarations
 * to set and one of groups to strip, EquipDefaults applies those lists to the figure, and Equip
 * looks an order up in the level's declared orders and sets every product found in its chain of
 * layers. Init must run before EquipDefaults, because both lists stay null until then. The two
 * services are looked up once and shared by every instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Data;
using Kernel.ServiceLocator;
using Services.Data;

namespace Contexts.Game.Components.CharacterAnimation
{
    public class CharacterEquipment
    {
        public CharacterFigure Figure { get; private set; }

        /// <summary>
        /// The figure is fixed here. Every later call edits it only through SetEquipment and
        /// RemoveDeclaration.
        /// </summary>
        public CharacterEquipment(CharacterFigure figure)
        {
            Figure = figure;
        }

        /// <summary>
        /// These static initializers run when the type is first initialized, so both services must
        /// already be registered with the locator by the time the first CharacterEquipment is
        /// created.
        /// </summary>
        private static IDataService _dataService = Locator.Resolve<IDataService>();
        private static ILevelDataProvider _levelDataProvider = Locator.Resolve<ILevelDataProvider>();

        /// <summary>
        /// EquipDefaults passes the first list to SetEquipment and the second to RemoveDeclaration.
        /// </summary>
        private List<string> _defaultsToAdd;
        private List<string> _defaultsToRemove;

        public void Init(List<string> orders)
        {
            // Fresh lists replace any earlier ones, so calling Init twice does not duplicate
            // entries. The result is always one name to set and eight groups to strip.
            _defaultsToAdd = new List<string>();
            _defaultsToRemove = new List<string>();

            _defaultsToAdd.Add("Dress_Default");

            _defaultsToRemove.Add("Glasses");
            _defaultsToRemove.Add("Earrings");
            _defaultsToRemove.Add("Bag");
            _defaultsToRemove.Add("DressAccessory_1_1");
            _defaultsToRemove.Add("DressAccessory_1_2");
            _defaultsToRemove.Add("DressAccessory_2_1");
            _defaultsToRemove.Add("DressAccessory_2_2");
            _defaultsToRemove.Add("DressBot");
        }

        public void EquipDefaults()
        {
            // Additions run before removals, so a name that appears in both lists ends up removed.
            foreach (var toAdd in _defaultsToAdd)
            {
                Figure.SetEquipment(toAdd);
            }
            foreach (var toRemove in _defaultsToRemove)
            {
                Figure.RemoveDeclaration(toRemove);
            }
        }

        public void Equip(string orderId)
        {
            // The declared orders are fetched again on every call, so an order the level adds
            // later can still be equipped.
            var orders = _levelDataProvider.GetDeclaredOrders();
            // "Dress" is removed for this id even when the id is missing from the declared orders.
            if (orderId == "Dress_01") 
            {
                Figure.RemoveDeclaration("Dress");
            }
            // An id that is not among the declared orders sets no equipment.
            if (orders.ContainsKey(orderId))
            {
                var orderData = orders[orderId];
                var products = GetProducts(orderData);
                foreach (var product in products)
                {
                    Figure.SetEquipment(product);
                }
            }
        }

        void InitDefault(string group, List<string> orders)
        {
            if (orders == null) return;
            var genericDeclarations = _dataService.CharacterData.Declarations;
            if (!genericDeclarations.ContainsKey(group)) return;
            var defaults = genericDeclarations[group];
            if (!defaults.DefaultEquipable)
            {
                _defaultsToRemove.Add(group);
                return;
            }
            var groupOrders = _levelDataProvider.GetDeclaredOrders();
            var orderIds = groupOrders.Where(x => x.Value.Group == group);
            if (orderIds != null)
            {
                var @default = defaults.Defaults.GetRandom();
                if (orderIds.Any(x => orders.Contains(x.Key)))
                {
                    if (@default != null)
                    {
                        _defaultsToAdd.Add(@default);
                        return;
                    }
                    _defaultsToRemove.Add(group);
                    return;
                }

                if (@default == null && UnityEngine.Random.value <= 0.33f)
                {
                    _defaultsToRemove.Add(group);
                    return;
                }

                var id = orderIds.OrderBy(x => UnityEngine.Random.value).FirstOrDefault().Key;
                if (!String.IsNullOrEmpty(id) && groupOrders.ContainsKey(id))
                {
                    var randomOrder = groupOrders[id];
                    var products = GetProducts(randomOrder);
                    foreach (var product in products)
                    {
                        _defaultsToAdd.Add(product);
                    }
                }
            }
        }

        /// <summary>
        /// Walks the linked layers from data.Layer through each layer's own Layer field and appends
        /// their products outer to inner. For example, layer A with [a1] linking to layer B with
        /// [b1, b2] yields [a1, b1, b2]. If data.Layer is null, the result is an empty list.
        /// </summary>
        List<string> GetProducts(OrderData data)
        {
            var products = new List<string>();
            var layer = data.Layer;
            while(layer != null)
            {
                products.AddRange(layer.Products);
                layer = layer.Layer;
            }
            return products;
        }
    }
}
