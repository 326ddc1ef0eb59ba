#define SHOW_LOGS
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Events;
using DalmeTor.UTIL;
using DalmeTor.OneTapUI;
using Product = UnityEngine.Purchasing.Product;

namespace PriraRen.Skeleton
{
    /// <summary>
    /// Purchase backend
    /// </summary>
    public class PurchaseManager : AbstractBootInstance
    {
        /// <summary>
        /// Delegate to handle IAP events
        /// </summary>
        /// <param name="a_product">The relevant product that was actioned through the IAP process</param>
        public delegate void IAPEventHandler(Product a_product);

        /// <summary>
        /// Raised when the close handler is called for the IAP
        /// </summary>
        public event System.Action<bool> OnIAPClosed;

        /// <summary>
        /// Raised when the purchase manager wants to dispense a game item once the IAP has completed
        /// </summary>
        public event IAPEventHandler OnDispenseIAP;

        /// <summary>
        /// Raised when the purchase has successfully completed in game
        /// </summary>
        public event IAPEventHandler OnCompletedIAP;

        /// <summary>
        /// Raised when someone aborts the purchase, before its finished
        /// </summary>
        public event IAPEventHandler OnAbortedIAP;

        /// <summary>
        /// Raised when the IAP fails
        /// </summary>
        public event IAPEventHandler OnFailedIAP;

        /// <summary>
        /// Determines if the initialise of the purchase manager is complete
        /// </summary>
        private bool m_isInitComplete;    

        /// <summary>
        /// The private backing instance for the singleton
        /// </summary>
        private static PurchaseManager s_wrapperInstance;

        /// <summary>
        /// Private backing field for the product metadata, which is pulled from the IAP service
        /// </summary>
        private Product[] m_productMetadata;

        /// <summary>
        /// Private reference to the unity purchaser pre-fab
        /// </summary>
        private UnityPurchaser m_unityPurchaser;

        /// <summary>
        /// Private reference to the product dispenser pre-abb
        /// </summary>
        private ProductDispenser m_productDispenser;

        /// <summary>
        /// Gets the product metadata
        /// </summary>
        public Product[] ProductMetadata
        {
            // Null until the purchaser raises its metadata-ready event, so callers must handle a
            // null array during start-up.
            get 
            {
                if (m_productMetadata != null)
                {
                    return m_productMetadata;
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Overrides the IsBootFinished property from the abstract boot instance so that we can define
        /// whether or not this manager has inited yet
        /// </summary>
        public override bool IsBootFinished
        {
            // True only once Init has run SetupDependencies. An instance created through Instance
            // without Init stays false.
            get { return m_isInitComplete; }
        }

        /// <summary>
        /// Gets the static refence to the wrapper instance
        /// </summary>
        public static PurchaseManager Instance
        {
            get
            {
                // Creates a bare GameObject with this component when none exists. Init is not
                // called here, so the purchaser stays unset until Init runs.
                if (s_wrapperInstance == null)
                {
                    //Very unlikely that this needs to be called manually we can refactor later
                    //if that is required
                    //To create it, we add the wrapper must be added to an active object somehow
                    GameObject go = new GameObject("PurchaseManager");            
                    s_wrapperInstance =  go.AddComponent< PurchaseManager >();
                }

                return s_wrapperInstance;
            }
        }

        /// <summary>
        /// Initalises the purchaser and the product dispenser
        /// </summary>
        public override void Init()
        {
            //Set the static reference to the purchaser and the product dispenser
            s_wrapperInstance = this;
            // The static is assigned first because SetupDependencies hands s_wrapperInstance to
            // the ProductDispenser. Reversing the order would pass it a stale or null instance.
            SetupDependencies();

            //Init is complete
            m_isInitComplete = true;

            //Output that the purchase manager is initialized
            GCDebug.Log("PurchaseManager initialized");
        }

        /// <summary>
        /// Sets up the dependencies for the unity purchaser
        /// </summary>
        private void SetupDependencies()
        {
            m_productDispenser = new ProductDispenser(s_wrapperInstance);
            m_productDispenser.AddPurchaseEventHandlers();

            m_unityPurchaser = new UnityPurchaser();

            //Attach event handlers to the unity purchaser so we can then distribute to affected parties
            m_unityPurchaser.OnPurchaseAborted += PurchaseAbortedEventHandler;
            m_unityPurchaser.OnDispensePurchase += DispenseProductEventHandler;
            m_unityPurchaser.OnPurchaseCompleted += PurchaseSuccessEventHandler;
            // Every handler, including metadata-ready, is attached before Init below, so events
            // raised during initialisation are not missed.
            m_unityPurchaser.OnProductMetadataReady += ProductMetadataAvailableEventHandler;
            
            //Init the purchaser
            m_unityPurchaser.Init();

            Debug.Log($"m_unityPurchaser = {m_unityPurchaser}");
        }

        /// <summary>
        /// Requests a purchase through the IAP process
        /// </summary>
        public void RequestPurchase( string a_productID )
        {
            // Requests made before the purchaser reports initialised are dropped without raising
            // any event, so OnIAPClosed never fires for them.
            if( m_unityPurchaser.IsInitialized )
            {
                m_unityPurchaser.BuyProduct( a_productID );

            }
        }

        /// <summary>
        /// Requests the restore purchase via the store
        /// </summary>
        public void RestorePurchases() {
            // Ignored in the same way until the purchaser is initialised.
            if( m_unityPurchaser.IsInitialized) {
                m_unityPurchaser.RestorePurchases();   
            }
        }

        /// <summary>
        /// Confirms that the product was dispensed in game, and then get the purchaser to confirm as a result
        /// </summary>
        public void ConfirmProductDispensed( Product a_product )
        {
            // Call only after the OnDispenseIAP listener has granted the item. Confirmation is
            // then passed on to the purchaser.
            GCDebug.Log( "Purchase Manager - product was dispensed in game" );

            //Confirm the purchase was made fully through the unity IAP service
            m_unityPurchaser.ConfirmUserRecievedPurchase( a_product );
        }

        /// <summary>
        /// Dispense the product to the main game
        /// </summary>
        private void DispenseProductEventHandler( Product a_product )
        {
            GCDebug.Log( "Purchase Manager - Requesting dispense of: " + a_product.definition.id );

            //Raise event handler so anyone listening to the purchase manager IAPs can handle it
            if( OnDispenseIAP != null )
            {
                // With no subscriber nothing is dispensed, and ConfirmProductDispensed is not
                // reached from this path.
                OnDispenseIAP( a_product );
            }

            //Job done!, dispensing is now the job of the listener
        }

        /// <summary>
        /// Run through the completed purchase
        /// </summary>
        private void PurchaseSuccessEventHandler( Product a_product )
        {
            //Once done, raise the handler
            if (OnCompletedIAP != null) 
            { 
                // Ads are removed for any completed product, and only when OnCompletedIAP has a
                // subscriber. This runs before those listeners are told.
                OneTapManager.Instance.gameDataManager.RemoveAdsViaIAP();
                OnCompletedIAP(a_product); 
            }
            
            //Raise closed handler, so we can close the UI down
            if (OnIAPClosed != null) { OnIAPClosed(true); }
        }

        /// <summary>
        /// Run through the Aborted purchase
        /// </summary>
        private void PurchaseAbortedEventHandler( Product a_product )
        {
            //Once done, raise the handler
            if( OnAbortedIAP != null )
            {
                // OnIAPClosed follows with false here and with true on success, so the UI can tell
                // the two outcomes apart.
                OnAbortedIAP( a_product );
            }
            
            //Raise closed handler, so we can close the UI down
            if (OnIAPClosed != null) { OnIAPClosed(false); }
        }

        /// <summary>
        /// Store the reference to the Product metadata once that is made available
        /// </summary>
        private void ProductMetadataAvailableEventHandler( )
        {
            // Until this runs, ProductMetadata returns null.
            m_productMetadata = m_unityPurchaser.Products ;
        }
    }
}
