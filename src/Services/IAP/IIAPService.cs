/*
 * Declares in-app purchases through Unity Purchasing: Init, per-id lookups of the game's IAPData
 * and the store Product, and BuyProduct, which returns nothing.
 */
using Data;
using Kernel.ServiceLocator;
using UnityEngine.Purchasing;

namespace Services.IAP
{
    public interface IIAPService : IService
    {
        void Init();

        IAPData GetIAPData(string id);

        Product GetProduct(string id);

        void BuyProduct(string id);
    }
}
