/*
 * Checks product lists against the level's declared orders. Each order is a chain of layers, each
 * holding a set of products. A list matches when its products, taken in order, use up each layer's
 * set before moving on to the next layer. CanConsume asks whether a list plus one more product is
 * still a valid start of some order, while GetOrderId returns the key of the first order the list
 * fills exactly, or an empty string.
 */
using System.Collections.Generic;
using Data;
using Kernel.ServiceLocator;
using Services.Data;

namespace Contexts.Game.Systems
{
    public static class OrderValidator
    {
        [StaticInject]
        private static ILevelDataProvider _levelDataProvider;

        /// <summary>
        /// Works on a copy, so the caller's list is left unchanged; for example, products [bun]
        /// with productId meat checks [bun, meat] against every declared order.
        /// </summary>
        public static bool CanConsume(List<string> products, string productId)
        {
            var productsToCheck = new List<string>(products);
            productsToCheck.Add(productId);

            foreach (var item in _levelDataProvider.GetDeclaredOrders())
                if (CanConsumeLayer(item.Value.Layer, productsToCheck))
                    return true;

            return false;
        }

        public static string GetOrderId(string product)
        {
            var products = new List<string>();
            products.Add(product);
            return GetOrderId(products);
        }

        public static string GetOrderId(List<string> products)
        {
            foreach (var item in _levelDataProvider.GetDeclaredOrders())
                if (IsValidLayerOrderId(item.Value.Layer, products))
                    return item.Key;

            // No declared order matched, so callers get an empty string rather than null.
            return string.Empty;
        }

        /// <summary>
        /// Walks the layer chain with a single index into products. Within a layer the products may
        /// come in any order, but each layer must be emptied before the next. With layers {bun}
        /// then {meat, cheese}, the list [bun, cheese] clears the first layer and runs out inside
        /// the second, which returns true as a valid start, while [cheese] fails at once. An empty
        /// list returns true at the first non-empty layer.
        /// </summary>
        public static bool CanConsumeLayer(OrderLayerData layer, List<string> products)
        {
            var productIndex = 0;

            while (layer != null)
            {
                // A fresh copy is made for each layer, so Remove takes out only one matching entry
                // per product, and a product listed twice in a layer must be supplied twice.
                var layerProducts = new List<string>(layer.Products);
                while (layerProducts.Count > 0)
                {
                    // достигли конца моного продукта, считаем что заказ валидный
                    if (productIndex >= products.Count)
                        return true;

                    // первого продукта нет в данной ветки - определённо продукта не может подойти
                    if (!layerProducts.Contains(products[productIndex]))
                        return false;

                    layerProducts.Remove(products[productIndex]);
                    ++productIndex;
                }

                layer = layer.Layer;
            }

            // Reached once every layer is used up; the result is true only if no products are left
            // over, so a list longer than the order fails.
            return productIndex == products.Count;
        }

        /// <summary>
        /// Walks the layers the same way as CanConsumeLayer, except that running out of products
        /// inside a layer returns false, so only a list that fills every layer completely matches.
        /// </summary>
        private static bool IsValidLayerOrderId(OrderLayerData layer, List<string> products)
        {
            var productIndex = 0;

            while (layer != null)
            {
                var layerProducts = new List<string>(layer.Products);
                while (layerProducts.Count > 0)
                {
                    // достигли конца моного продукта
                    if (productIndex >= products.Count)
                        return false;

                    // первого продукта нет в данной ветки - определённо продукта не может подойти
                    if (!layerProducts.Contains(products[productIndex]))
                        return false;

                    layerProducts.Remove(products[productIndex]);
                    ++productIndex;
                }

                layer = layer.Layer;
            }

            return productIndex == products.Count;
        }
    }
}
