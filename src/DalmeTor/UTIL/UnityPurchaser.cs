using System;
using UnityEngine;
using UnityEngine.Purchasing;

namespace DalmeTor.UTIL
{
    /// <summary>
    /// Store listener behind PurchaseManager: builds the store with the game's products, starts
    /// purchases and restores, and reports each outcome through its events.
    /// </summary>
    public class UnityPurchaser : IStoreListener
    {
        /// <summary>
        /// The one product sold: removes adverts for good
        /// </summary>
        public const string PRODUCT_REMOVE_ADVERTS = "removeadverts";

        /// <summary>
        /// Raised when the store reports that a purchase failed
        /// </summary>
        public event Action<Product> OnPurchaseAborted;

        /// <summary>
        /// Raised when the store delivers a paid purchase; it stays pending until
        /// ConfirmUserRecievedPurchase
        /// </summary>
        public event Action<Product> OnDispensePurchase;

        /// <summary>
        /// Raised once a delivered purchase has been confirmed
        /// </summary>
        public event Action<Product> OnPurchaseCompleted;

        /// <summary>
        /// Raised when the store is initialised and its products are known
        /// </summary>
        public event Action OnProductMetadataReady;

        private IStoreController m_storeController;
        private IExtensionProvider m_storeExtensionProvider;

        public bool IsInitialized
        {
            get { return m_storeController != null && m_storeExtensionProvider != null; }
        }

        /// <summary>
        /// The store's products, null until initialised
        /// </summary>
        public Product[] Products
        {
            get { return IsInitialized ? m_storeController.products.all : null; }
        }

        /// <summary>
        /// Builds the store with the game's products; OnInitialized follows when the store answers
        /// </summary>
        public void Init()
        {
            if (IsInitialized)
            {
                return;
            }

            ConfigurationBuilder t_builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            t_builder.AddProduct(PRODUCT_REMOVE_ADVERTS, ProductType.NonConsumable);

            UnityPurchasing.Initialize(this, t_builder);
        }

        public void BuyProduct(string a_productID)
        {
            Product t_product = m_storeController.products.WithID(a_productID);

            if (t_product == null)
            {
                Debug.Log("UnityPurchaser - unknown product: " + a_productID);
                return;
            }

            Debug.Log("UnityPurchaser - purchasing: " + a_productID);
            m_storeController.InitiatePurchase(t_product);
        }

        /// <summary>
        /// Asks the store to deliver owned purchases again; each comes back through ProcessPurchase
        /// </summary>
        public void RestorePurchases()
        {
            m_storeExtensionProvider.GetExtension<IAppleExtensions>().RestoreTransactions((a_result) =>
            {
                Debug.Log("UnityPurchaser - restore finished: " + a_result);
            });
        }

        /// <summary>
        /// Called once the game has given the item: the pending purchase is confirmed to the store
        /// </summary>
        public void ConfirmUserRecievedPurchase(Product a_product)
        {
            m_storeController.ConfirmPendingPurchase(a_product);

            if (OnPurchaseCompleted != null)
            {
                OnPurchaseCompleted(a_product);
            }
        }

        public void OnInitialized(IStoreController a_controller, IExtensionProvider a_extensions)
        {
            Debug.Log("UnityPurchaser - initialised");
            m_storeController = a_controller;
            m_storeExtensionProvider = a_extensions;

            if (OnProductMetadataReady != null)
            {
                OnProductMetadataReady();
            }
        }

        public void OnInitializeFailed(InitializationFailureReason a_error)
        {
            Debug.Log("UnityPurchaser - initialisation failed: " + a_error);
        }

        /// <summary>
        /// Hands a paid purchase to the game and keeps it pending until the game confirms it
        /// </summary>
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs a_args)
        {
            Debug.Log("UnityPurchaser - dispensing: " + a_args.purchasedProduct.definition.id);

            if (OnDispensePurchase != null)
            {
                OnDispensePurchase(a_args.purchasedProduct);
            }

            return PurchaseProcessingResult.Pending;
        }

        public void OnPurchaseFailed(Product a_product, PurchaseFailureReason a_failureReason)
        {
            Debug.Log("UnityPurchaser - purchase of " + a_product.definition.id + " failed: " + a_failureReason);

            if (OnPurchaseAborted != null)
            {
                OnPurchaseAborted(a_product);
            }
        }
    }
}
