/*
 * Sells in-app products through Unity IAP. Init turns each entry in IAPsData into a product
 * definition with a payout and starts UnityPurchasing with this object as listener; OnInitialized
 * later stores the store controller and sets Initialized, and until then GetProduct returns null
 * and BuyProduct only logs. When the store reports a purchase, ProcessPurchase checks the receipt
 * and, if it passes, grants the payout, publishes a PurchasedProductMessage and saves to the
 * cloud.
 */
using Data;
using Data.PlayerSaves;
using Kernel.HSM;
using Kernel.ServiceLocator;
using Services.Data;
using Services.Logger;
using System.Collections.Generic;
using System.Linq;
using Types;
using Utilities;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

namespace Services.IAP.Impl
{
    [RegisterSingleton(typeof(IIAPService))]
    public class IAPService : IIAPService, IStoreListener
    {
        [StaticInject] private static IDataService _dataService;
        [StaticInject] private static ICommonDataProvider _commonDataProvider;
        
        [StaticInject] private static IPlayerSaves _playerSaves;

        private IStoreController _controller = null;

        public IAPsData IAPsData => _dataService.IAPsData;

        public bool Initialized { get; private set; }

        public void Awake()
        {
        }

        public void Destroy()
        {
        }

        public void Reset()
        {
        }

        public void Init()
        {
            // Initialized is set by OnInitialized, not here, because store setup finishes
            // asynchronously.
            if (Initialized) return;
            
            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

            var productDefinitions = new List<ProductDefinition>();
            foreach (var iap in IAPsData.IAPs)
            {
                var pd = new PayoutDefinition(iap.PayoutType, iap.SubType, iap.Quantity);
                // The IAP id serves as both the product id and the store-specific id; the payout
                // carries the type, subtype and quantity read when the purchase is granted.
                var productDefinition = new ProductDefinition(iap.Id, iap.Id, iap.ProductType, true, pd);
                productDefinitions.Add(productDefinition);
            }

            builder.AddProducts(productDefinitions);
            
            UnityPurchasing.Initialize(this, builder);
        }

        public IAPData GetIAPData(string id)
        {
            // Null when no entry has this id.
            return IAPsData.IAPs.FirstOrDefault((i) => i.Id == id);
        }

        public Product GetProduct(string id)
        {
            if (!Initialized) return null;

            return _controller.products.WithID(id);
        }

        public void BuyProduct(string id)
        {
            if (!Initialized)
            {
                Debug.LogError($"{nameof(IAPService)}.{nameof(Initialized)}: {Initialized}");
                return;
            }
            
            _controller.InitiatePurchase(id);
        }

        #region UnityPurchasing implementation
        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            _controller = controller;

            Initialized = true;

            Debug.Log($"{nameof(IAPService)}.{nameof(OnInitialized)}: {Initialized}");
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            Debug.LogError($"{nameof(IAPService)}.{nameof(OnInitializeFailed)}. Error: {error}");
        }

        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs eventArgs)
        {
            var product = eventArgs.purchasedProduct;

            Debug.Log($"{nameof(IAPService)}.{nameof(ProcessPurchase)}. Product: {product.definition.id}");

            var validPurchase = true;

            // Receipts are checked locally against the Google Play and Apple tangle data and this
            // app's identifier; IAPSecurityException marks a receipt that fails.
            var validator = new CrossPlatformValidator(
                GooglePlayTangle.Data(), AppleTangle.Data(), Application.identifier);

            try
            {
                validator.Validate(product.receipt);
                Debug.Log($"{nameof(IAPService)}.{nameof(ProcessPurchase)}. Receipt is valid");
            }
            catch (IAPSecurityException)
            {
                Debug.LogError($"{nameof(IAPService)}.{nameof(ProcessPurchase)}. Invalid receipt!");
                validPurchase = false;
            }

            if (validPurchase)
            {
                ProcessPurchasedProduct(product);
            }

            // Complete is returned whether or not the receipt passed, so the store treats the
            // transaction as finished and a rejected purchase grants nothing.
            return PurchaseProcessingResult.Complete;
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason error)
        {
            // The interpolated string's doubled braces leave {0} and {1} for LogErrorFormat to
            // fill.
            Debug.LogErrorFormat($"{nameof(IAPService)}.{nameof(OnPurchaseFailed)}. Product: {{0}}, Error: {{1}}", product.definition.id, error);
        }
        #endregion

        private void ProcessPurchasedProduct(Product product)
        {
            var payout = product.definition.payout;

            bool hasError = false;

            switch (payout.type)
            {
                case PayoutType.Currency:
                    // Only currency payouts with subtype Gold are granted: a quantity of 500 adds
                    // 500 gold as a purchase accrual, with the double quantity truncated to int.
                    switch (payout.subtype)
                    {
						case "Gold":
							_commonDataProvider.GoldAccrual((int)payout.quantity, GoldAccrualType.Purchase);
							break;

                        default:
                            hasError = true;
                            Debug.LogError($"Unexpected subtype: {payout.subtype}");
                            break;
                    }
                    break;
                default:
                    hasError = true;
                    Debug.LogError($"Unexpected payout type: {payout.type}");
                    break;
            }

            // Unrecognised payouts only log, with no message and no cloud save.
            if (!hasError)
            {
                MessageRouter.Publish(new PurchasedProductMessage()
                {
                    Product = product,
                });

                _playerSaves.SaveToCloud();
            }
        }
    }
}
