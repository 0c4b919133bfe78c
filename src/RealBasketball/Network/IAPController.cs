using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;

namespace RealBasketball.Network
{
    using RealBasketball.Core;
    using ProductType = UnityEngine.Purchasing.ProductType;

    public class IAPController : IStoreListener,
        IObservable<IAPPurchaseCompletedArgs>, IObservable<IAPControllersInitializedArg>, IObservable<IAPSubscriptionInfoReceivedArgs>, IObservable<SubscriptionProductInitializedArgs>
    {
        private event EventHandler<IAPPurchaseCompletedArgs> _iapPurchaseCompleted;
        private event EventHandler<IAPControllersInitializedArg> _iapControllerInitialized;
        private event EventHandler<IAPSubscriptionInfoReceivedArgs> _iapSubsctriptionInfoReceived;
        private event EventHandler<SubscriptionProductInitializedArgs> _subscriptionProductInitialized;
        

        private IStoreController _storeController; // The Unity Purchasing system.
        private IExtensionProvider _extensionProvider; // The store-specific Purchasing subsystems.

        private List<string> _pendingProductIds;

        private readonly string VIP_SUBS_PRODUCT_ID = "vip_subs_weekly_1";
        private readonly string API_VALIDATE_RECEIPT = "verify/iap";

        private Action _receiptValidationSucceedCallback;
        private Action _receiptValidationFailedCallback;

        private bool _productPurchasedByUser;
        private IGooglePlayStoreExtensions _googlePlayStoreExtensions;
        private Dictionary<string, string> _introductoryInfoDict;

        private IAppleExtensions _appleExtensions;

#region Private methods

        public void Init()
        {
            // Create a builder, first passing in a suite of Unity provided stores.
            var module = StandardPurchasingModule.Instance();

            var builder = ConfigurationBuilder.Instance(module);

            // Add products to the builder
            IAPConfigurationHelper.PopulateConfigurationBuilder(ref builder, ProductCatalog.LoadDefaultCatalog());
            builder.AddProduct(VIP_SUBS_PRODUCT_ID, ProductType.Subscription);

            // Kick off the remainder of the set-up with an asynchrounus call, passing the configuration 
            // and this class' instance. Expect a response either in OnInitialized or OnInitializeFailed.
            UnityPurchasing.Initialize(this, builder);
            
            _pendingProductIds = new List<string>();
        }

        public void BuyProduct(string productId, Action onSucceed, Action onFailed)
        {
            _productPurchasedByUser = true;
            _receiptValidationSucceedCallback = onSucceed;
            _receiptValidationFailedCallback = onFailed;
             _storeController.InitiatePurchase(productId);
        }

        public string GetProductPrice(string productId)
        {
            if (_storeController == null || _storeController.products.WithID(productId) == null)
            {
                return string.Empty;
            }
            return _storeController.products.WithID(productId).metadata.localizedPriceString;
        }

        public void RestoreTransactions()
        {
            RestorePurchases();
        }

        private void OnReceiptValidationSucceed(ValidateReceiptResponse response)
        {
            var player = BackendServices.Instance.Player;
            if (player != null && player.Loadout != null)
            {
                response.Player.Loadout = player.Loadout;
            }

            var eventArgs = new IAPPurchaseCompletedArgs
            {
                Products = new List<Product>(),
                Player = response.Player,
                Features = response.GameFeatures,
                Items = response.Items,
                IsPurchaseTriggeredByUser = _productPurchasedByUser
            };
            
            for (var i = response.ProductIds.Length - 1; i >= 0; i--)
            {
                var productId = response.ProductIds[i];
                if (!_pendingProductIds.Contains(productId))
                    continue;
                _pendingProductIds.Remove(productId);
                var product = _storeController.products.WithID(productId);
                _storeController.ConfirmPendingPurchase(product);
                eventArgs.Products.Add(product);
                Debug.Log("IAPController::OnReceiptValidationSucceed::productId = " + productId);
            }

            ((IObservable<IAPPurchaseCompletedArgs>)this).Notify(eventArgs);
            if (_receiptValidationSucceedCallback != null)
            {
                _receiptValidationSucceedCallback();
            }
            _productPurchasedByUser = false;
        }

        private void OnReceiptValidationFailed()
        {
            Debug.Log("Receipt Validation Failed");
            MessageBox.ShowFailMessage();
            if (_receiptValidationFailedCallback != null)
            {
                _receiptValidationFailedCallback();
            }
        }

        private void SendValidateReceiptRequest(Product product)
        {
            var request = new ValidateReceiptRequest
            {
                Receipt = product.receipt,
                ProductId = product.definition.id,
#if UNITY_IOS
            Platform = SocialPlatform.AppStore,
#else
                Platform = SocialPlatform.GooglePlay
#endif
            };

            Debug.Log("SendValidateReceiptRequest: " + JsonUtility.ToJson(request));

            WebConnection.Instance.PostRequest<ValidateReceiptRequest, ValidateReceiptResponse>(API_VALIDATE_RECEIPT, request, OnReceiptValidationSucceed, OnReceiptValidationFailed, BackendServices.Instance.AccessToken);
        }

        private bool IsPurchaseNeedValidation(PurchaseEventArgs e)
        {
            var product = e.purchasedProduct;
            return IsProductConsumable(product) || IsProductLockedStoreItem(product) || !IsProductStoreItem(product) && IsProductAvailable(product);
        }

        private bool IsProductConsumable(Product product)
        {
            return product.definition.type == ProductType.Consumable;
        }
        
        private bool IsProductLockedStoreItem(Product product)
        {
            var storeItem = BackendServices.Instance.StoreItems.Find(item => item.ProductId == product.definition.id);
            return storeItem != null && storeItem.IsLocked;
        }

        private bool IsProductStoreItem(Product product)
        {
            return BackendServices.Instance.StoreItems.Any(item => item.ProductId == product.definition.id);
        }

        private bool IsProductAvailable(Product product)
        {
            return BackendServices.Instance.IAPItems.Any(item => item.ProductId == product.definition.id);
        }

        private PurchaseProcessingResult WaitForValidation(Product product)
        {
            _pendingProductIds.Add(product.definition.id);
            SendValidateReceiptRequest(product);
            return PurchaseProcessingResult.Pending;
        }

        private SubscriptionInfo GetSubscriptionInfo(Product product)
        {
            var introJsonString = _introductoryInfoDict == null || !_introductoryInfoDict.ContainsKey(product.definition.storeSpecificId) ? null : _introductoryInfoDict[product.definition.storeSpecificId];
            
            // HOT FIX
            if(introJsonString != null)
                introJsonString = introJsonString.Replace("\"unit\":\"\"", "\"unit\":\"0\"");
            
            Debug.Log("IAPController:GetSubscriptionInfo: " + product.definition.storeSpecificId);
            Debug.Log("IAPController:GetSubscriptionInfo: " + _introductoryInfoDict);
            Debug.Log("IAPController:GetSubscriptionInfo: " + introJsonString);
            Debug.Log("IAPController:product.hasReceipt: " + product.hasReceipt);
            
            var subscriptionManager = new SubscriptionManager(product, introJsonString);
            if (product.hasReceipt)
            {
                Debug.Log("IAPController:GetSubscriptionInfo: " + subscriptionManager.getSubscriptionInfo());
                return subscriptionManager.getSubscriptionInfo();
            }
            return null;
        }

        private void RestorePurchases()
        {
            _appleExtensions.RestoreTransactions((result) => {
                MessageBox.Dismiss();
                Debug.Log("RestoreTransactions: " + result);
            });
        }

#endregion
#region IStoreListener
        // Method that is invoked automatically when the Unity Purchasing system is initialized successfully. 
        void IStoreListener.OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            _storeController = controller;
            _extensionProvider = extensions;
            
            _googlePlayStoreExtensions = _extensionProvider.GetExtension<IGooglePlayStoreExtensions>();
            _appleExtensions = _extensionProvider.GetExtension<IAppleExtensions>();
            _introductoryInfoDict = _googlePlayStoreExtensions.GetProductJSONDictionary();
            foreach (var storeProduct in _storeController.products.all)
                Setting.ticketPrices[storeProduct.definition.id] = storeProduct.metadata.localizedPriceString;

            var product = _storeController.products.WithID(VIP_SUBS_PRODUCT_ID);
            var info = GetSubscriptionInfo(product);
            
            Debug.Log("IAPController:OnInitialized: " + info);
            
            ((IObservable<IAPControllersInitializedArg>)this).Notify(new IAPControllersInitializedArg{success = true});
            ((IObservable<SubscriptionProductInitializedArgs>)this).Notify(new SubscriptionProductInitializedArgs
            {
                Info = info,
                CurrencyCode = product.metadata.isoCurrencyCode,
                LocalizedPrice = product.metadata.localizedPrice
            });
        }

        // Method that is invoked automatically when the Unity Purchasing system is has initialized unsuccessfully. 
        void IStoreListener.OnInitializeFailed(InitializationFailureReason error)
        {
            Debug.LogError(error.ToString());
            ((IObservable<IAPControllersInitializedArg>)this).Notify(new IAPControllersInitializedArg { success = false });
        }

        // Method that is invoked when the user has initiated a purchase an item. 
        PurchaseProcessingResult IStoreListener.ProcessPurchase(PurchaseEventArgs e)
        {
            Debug.Log("ProcessPurchase:Product:" + e.purchasedProduct.definition.id);
            if (e.purchasedProduct.definition.type == ProductType.Subscription)
            {
                var info = GetSubscriptionInfo(e.purchasedProduct);

                ((IObservable<IAPSubscriptionInfoReceivedArgs>)this).Notify(new IAPSubscriptionInfoReceivedArgs() { Info = info });
            }

            return IsPurchaseNeedValidation(e) ? WaitForValidation(e.purchasedProduct) : PurchaseProcessingResult.Complete;
        }
        
        // Method that is invoked when the user has initiated a purchase an item( but the purchase is failed). 
        void IStoreListener.OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
        {
            MessageBox.ShowFailMessage();
            Debug.LogError(failureReason.ToString());
        }
		
#endregion
#region IObservables implementation

        void IObservable<IAPPurchaseCompletedArgs>.Attach(IObserver<IAPPurchaseCompletedArgs> observer)
        {
            _iapPurchaseCompleted += observer.OnNotified;
        }

        void IObservable<IAPPurchaseCompletedArgs>.Detach(IObserver<IAPPurchaseCompletedArgs> observer)
        {
            _iapPurchaseCompleted -= observer.OnNotified;
        }

        void IObservable<IAPPurchaseCompletedArgs>.Notify(IAPPurchaseCompletedArgs eventArgs)
        {
            if (_iapPurchaseCompleted != null)
            {
                _iapPurchaseCompleted(this, eventArgs);
            }
        }

        void IObservable<IAPControllersInitializedArg>.Attach(IObserver<IAPControllersInitializedArg> observer)
        {
            _iapControllerInitialized += observer.OnNotified;
        }

        void IObservable<IAPControllersInitializedArg>.Detach(IObserver<IAPControllersInitializedArg> observer)
        {
            _iapControllerInitialized -= observer.OnNotified;
        }

        void IObservable<IAPControllersInitializedArg>.Notify(IAPControllersInitializedArg eventArgs)
        {
            if (_iapControllerInitialized != null)
            {
                _iapControllerInitialized(this, eventArgs);
            }
        }

        void IObservable<IAPSubscriptionInfoReceivedArgs>.Attach(IObserver<IAPSubscriptionInfoReceivedArgs> observer)
        {
            _iapSubsctriptionInfoReceived += observer.OnNotified;
        }

        void IObservable<IAPSubscriptionInfoReceivedArgs>.Detach(IObserver<IAPSubscriptionInfoReceivedArgs> observer)
        {
            _iapSubsctriptionInfoReceived -= observer.OnNotified;
        }

        void IObservable<IAPSubscriptionInfoReceivedArgs>.Notify(IAPSubscriptionInfoReceivedArgs eventArgs)
        {
            if (_iapSubsctriptionInfoReceived != null)
            {
                _iapSubsctriptionInfoReceived(this, eventArgs);
            }
        }

        void IObservable<SubscriptionProductInitializedArgs>.Attach(IObserver<SubscriptionProductInitializedArgs> observer)
        {
            _subscriptionProductInitialized += observer.OnNotified;
        }

        void IObservable<SubscriptionProductInitializedArgs>.Detach(IObserver<SubscriptionProductInitializedArgs> observer)
        {
            _subscriptionProductInitialized -= observer.OnNotified;
        }

        void IObservable<SubscriptionProductInitializedArgs>.Notify(SubscriptionProductInitializedArgs eventArgs)
        {
            if (_subscriptionProductInitialized != null)
            {
                _subscriptionProductInitialized(this, eventArgs);
            }
        }
        #endregion
    }
}
