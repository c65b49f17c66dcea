/*
 * Shows a store panel for one product, displays its price, and hides the panel once the player
 * owns that product. Buying or restoring goes through the app store layer on the engine singleton.
 * The actionPending flag makes further clicks do nothing until the matching store event arrives. A
 * purchase subscribes two handlers to PurchaseComplete: a named handler that clears the flag and
 * hides the panel on success, and a self-removing lambda that sends an analytics business event.
 * Restore waits on InventoryLoaded instead.
 */
using System;

using Purchases;

using UnityEngine;

namespace Assets.Scripts.Components.UIComponents
{
    public class StorePanelComponent : MonoBehaviour
    {
        public TextMesh Price;
        public string purchaseInfoID = "classic_purchasepack";

        /// <summary>
        /// Set by BuyItem or RestoreItem and cleared only inside the matching event handler, so if
        /// the store never raises that event the panel stays locked.
        /// </summary>
        private bool actionPending = false;

        void Start()
        {
            // Without a Price reference, neither the price text nor the owned-product visibility
            // check is applied.
            if (Price != null)
            {
                Price.text = PelriBexEngine.Instance.AppStoreLayer.GetPurchaseInfo(purchaseInfoID).price;
                bool isActive = !PelriBexEngine.Instance.GameStore.PlayerOwnsProduct(purchaseInfoID);
                gameObject.SetActive(isActive);
            }
        }

        public void BuyItem()
        {
            if (actionPending == false)
            {
                actionPending = true;
                PelriBexEngine.Instance.AppStoreLayer.PurchaseComplete += AppStoreLayer_PurchaseComplete;
                // The variable is declared as null first so the lambda can refer to itself and
                // unsubscribe after its first call.
                EventHandler<InventoryEventArgs> purchaseLogger = null;
                purchaseLogger =
                    (sender, e) =>
                        {
                            PelriBexEngine.Instance.AppStoreLayer.PurchaseComplete -= purchaseLogger;

                            // The name is built from group, product id, selected marker and
                            // outcome, so each product gets separate success and fail events.
                            string businessEventName = Strings.Stats.BUY_GROUP;
                            businessEventName += this.purchaseInfoID;
                            businessEventName += Strings.Stats.BUY_SELECTED;
                            if (e.State == Network.RequestState.Success)
                            {
                                businessEventName += Strings.Stats.BUY_SUCCESS;
                            }
                            else
                            {
                                businessEventName += Strings.Stats.BUY_FAIL;
                            }

                            // The currency and amount passed here are fixed and do not depend on
                            // the product id or the outcome.
                            GA.API.Business.NewEvent(businessEventName, "USD", 199);
                        };
                PelriBexEngine.Instance.AppStoreLayer.PurchaseComplete += purchaseLogger;

                // Both handlers are attached before Purchase is called, so a completion raised
                // during the call still reaches them.
                PelriBexEngine.Instance.AppStoreLayer.Purchase(purchaseInfoID);
            }
        }

        public void RestoreItem()
        {
            if (actionPending == false)
            {
                actionPending = true;
                // Restore clears the pending flag on InventoryLoaded, not on PurchaseComplete.
                PelriBexEngine.Instance.AppStoreLayer.InventoryLoaded += AppStoreLayer_InventoryLoaded;
                PelriBexEngine.Instance.AppStoreLayer.RestorePurchases();
            }
        }

        void AppStoreLayer_InventoryLoaded(object sender, InventoryEventArgs e)
        {
            PelriBexEngine.Instance.AppStoreLayer.InventoryLoaded -= AppStoreLayer_InventoryLoaded;
            actionPending = false;
        }

        void AppStoreLayer_PurchaseComplete(object sender, InventoryEventArgs e)
        {
            PelriBexEngine.Instance.AppStoreLayer.PurchaseComplete -= AppStoreLayer_PurchaseComplete;
            actionPending = false;

            if (e.State == Network.RequestState.Success)
            {
                // The panel hides only on Success; any other state re-enables buying through
                // actionPending being false.
                this.gameObject.SetActive(false);
                Common.Debugging.DebugUtils.Log("Store purchase succeeded!");
                Common.Debugging.DebugUtils.Log("Store Type: " + sender.GetType().ToString());
                // Only the first inventory entry is read for these log lines.
                Common.Debugging.DebugUtils.Log("Product Type: " + e.Inventory[0].GetType().ToString());
                Common.Debugging.DebugUtils.Log("Transaction State: " + e.State.ToString());
                Common.Debugging.DebugUtils.Log("ProductID: " + e.Inventory[0].ProductID);
                Common.Debugging.DebugUtils.Log("ProductName: " + e.Inventory[0].ProductName);
            }
            else
            {
                Common.Debugging.DebugUtils.Log("Store purchase Failed!");
                Common.Debugging.DebugUtils.Log("Store Type: " + sender.GetType().ToString());
                Common.Debugging.DebugUtils.Log("Transaction State: " + e.State.ToString());
            }

        }
    }
}
