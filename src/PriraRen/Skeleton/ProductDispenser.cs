/*
 * Reacts to purchase events from a PurchaseManager by treating a dispensed product as ad removal
 * and logging completed or aborted purchases. The manager is passed in at construction. Nothing
 * happens until AddPurchaseEventHandlers subscribes the three handlers to its events.
 */
using UnityEngine.Purchasing;

namespace PriraRen.Skeleton
{
    public class ProductDispenser : AbstractDispenser
    {
        PurchaseManager m_purchaseManager = null;
        bool m_isListening = false;

        public ProductDispenser(PurchaseManager a_purchaseMgr)
        {
            m_purchaseManager = a_purchaseMgr;
        }

        public override void AddPurchaseEventHandlers()
        {
            // The flag makes repeated calls subscribe only once; without it each event would run
            // its handler once per call.
            if (!m_isListening)
            {
                m_isListening = true;

                GCDebug.Log("ProductDispenser: listening for purchase events...");
                m_purchaseManager.OnDispenseIAP += DispenseProductEventHandler;
                m_purchaseManager.OnCompletedIAP += SuccessfulPurchaseEventHandler;
                m_purchaseManager.OnAbortedIAP += FailedPurchaseEventHandler;
            }
        }

        /// <summary>
        /// Every dispensed product is handled the same way, whatever its id: the ad segmentation
        /// value is set, the banner is removed, the dispense is confirmed to the manager, and then
        /// the game data records the removal.
        /// </summary>
        protected override void DispenseProductEventHandler(UnityEngine.Purchasing.Product a_product)
        {
            AdManager.Instance.SetCustomUserSegmentationValue("removed_ads", "true");
            AdManager.Instance.RemoveBannerAd();
            GCDebug.Log("ProductDispenser: " + a_product.definition.id + " was dispensed");

            m_purchaseManager.ConfirmProductDispensed(a_product);
            DalmeTor.OneTapUI.OneTapManager.Instance.gameDataManager.RemoveAdsViaIAP();
        }

        protected override void SuccessfulPurchaseEventHandler(UnityEngine.Purchasing.Product a_product)
        {
            GCDebug.Log("ProductDispenser: " + a_product.definition.id + " was purchased successfully!");
        }

        protected override void FailedPurchaseEventHandler(UnityEngine.Purchasing.Product a_product)
        {
            GCDebug.Log("ProductDispenser: " + a_product.definition.id + " was not purchased.");
        }
    }
}
