/*
 * Keeps a local catalog read from the Products resource, keyed by each product's @ID, and uses it
 * to name the plug-in's purchases and to supply the IDs a restore asks for. The constructor builds
 * that catalog before it initialises the plug-in with the public key. A successful inventory query
 * turns owned purchases into GoogleProductInfo items and store skus into GooglePurchaseInfo
 * entries cached by product id, then raises InventoryLoaded and StoreListLoaded in that order. A
 * purchase raises PurchaseComplete with a one-item receipt. On failure the same events carry
 * RequestState.Fail and empty lists.
 */
using System.Collections.Generic;
using Common.Debugging;
using Data.XML;
using Network;
using UnityEngine;

namespace Purchases
{
    /// <summary>
    /// Google Play billing through the GoogleIAB plug-in. Each request listens to the plug-in's
    /// events only until its answer arrives; a restore queries the inventory again.
    /// </summary>
    public class GoogleStoreManager : ITransactionLayer
    {
        private Dictionary<string, XMLNode> localProductLibrary;

        /// <summary>
        /// Sku details by product id, added to or overwritten by each successful inventory query
        /// and empty until the first one answers.
        /// </summary>
        private Dictionary<string, IPurchaseInfo> purchaseLibrary;

        public event System.EventHandler<StoreListEventArgs> StoreListLoaded;

        public event System.EventHandler<InventoryEventArgs> InventoryLoaded;

        public event System.EventHandler<InventoryEventArgs> PurchaseComplete;

        public string[] ProductIDs { get; protected set; }

        public GoogleStoreManager(string publicKey)
        {
            // The catalog and ProductIDs are ready before the plug-in is initialised, so the first
            // request can already use them.
            LoadProducts();
            purchaseLibrary = new Dictionary<string, IPurchaseInfo>();
            GoogleIAB.init(publicKey);
        }

        public void InitializeService(string[] productIDs)
        {
            // Listening starts before the query is sent, so no answer can arrive unheard.
            ListenForInventory(true);
            GoogleIAB.queryInventory(productIDs);
        }

        public void RestorePurchases()
        {
            // Uses the IDs from LoadProducts, so the query covers only products listed in the
            // Products resource.
            InitializeService(ProductIDs);
        }

        public void Purchase(string productID)
        {
            ListenForPurchase(true);
            GoogleIAB.purchaseProduct(productID);
        }

        public IPurchaseInfo GetPurchaseInfo(string productID)
        {
            IPurchaseInfo returnValue;

            // Gives null for any id that no successful inventory query has returned yet.
            if (!purchaseLibrary.TryGetValue(productID, out returnValue))
            {
                returnValue = null;
            }

            return returnValue;
        }

        private void ListenForInventory(bool listen)
        {
            // Removing first means that a second request made before the first answer still leaves
            // one subscription per handler. Removing a handler that was never added does nothing.
            GoogleIABManager.queryInventorySucceededEvent -= QueryInventorySucceeded;
            GoogleIABManager.queryInventoryFailedEvent -= QueryInventoryFailed;
            if (listen)
            {
                GoogleIABManager.queryInventorySucceededEvent += QueryInventorySucceeded;
                GoogleIABManager.queryInventoryFailedEvent += QueryInventoryFailed;
            }
        }

        private void ListenForPurchase(bool listen)
        {
            GoogleIABManager.purchaseSucceededEvent -= PurchaseSucceeded;
            GoogleIABManager.purchaseFailedEvent -= PurchaseFailed;
            if (listen)
            {
                GoogleIABManager.purchaseSucceededEvent += PurchaseSucceeded;
                GoogleIABManager.purchaseFailedEvent += PurchaseFailed;
            }
        }

        /// <summary>
        /// The sku list is stored before the events go out, so StoreListLoaded handlers can read
        /// prices through GetPurchaseInfo.
        /// </summary>
        private void QueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
        {
            ListenForInventory(false);

            List<IProductInfo> inventory = new List<IProductInfo>();
            foreach (GooglePurchase purchase in purchases)
            {
                inventory.Add(new GoogleProductInfo(purchase, ProductName(purchase.productId)));
            }

            List<IPurchaseInfo> storeList = new List<IPurchaseInfo>();
            foreach (GoogleSkuInfo sku in skus)
            {
                GooglePurchaseInfo purchaseInfo = new GooglePurchaseInfo(sku);
                storeList.Add(purchaseInfo);
                purchaseLibrary[sku.productId] = purchaseInfo;
            }

            // The inventory goes out before the store list, and both lists are complete before
            // either event fires.
            if (InventoryLoaded != null)
            {
                InventoryLoaded(this, new InventoryEventArgs(RequestState.Success, inventory));
            }

            if (StoreListLoaded != null)
            {
                StoreListLoaded(this, new StoreListEventArgs(RequestState.Success, storeList));
            }
        }

        private void QueryInventoryFailed(string error)
        {
            ListenForInventory(false);
            DebugUtils.Log("Google inventory query failed: " + error);

            if (InventoryLoaded != null)
            {
                InventoryLoaded(this, new InventoryEventArgs(RequestState.Fail, new List<IProductInfo>()));
            }

            if (StoreListLoaded != null)
            {
                StoreListLoaded(this, new StoreListEventArgs(RequestState.Fail, new List<IPurchaseInfo>()));
            }
        }

        private void PurchaseSucceeded(GooglePurchase purchase)
        {
            ListenForPurchase(false);

            // The receipt is built only when someone listens, but listening stops either way.
            if (PurchaseComplete != null)
            {
                List<IProductInfo> receipt = new List<IProductInfo>();
                receipt.Add(new GoogleProductInfo(purchase, ProductName(purchase.productId)));
                PurchaseComplete(this, new InventoryEventArgs(RequestState.Success, receipt));
            }
        }

        private void PurchaseFailed(string error)
        {
            ListenForPurchase(false);
            DebugUtils.Log("Google purchase failed: " + error);

            if (PurchaseComplete != null)
            {
                PurchaseComplete(this, new InventoryEventArgs(RequestState.Fail, new List<IProductInfo>()));
            }
        }

        private string ProductName(string productID)
        {
            XMLNode product;
            // Falls back to the id itself when the catalog has no such product, for example an id
            // the store sells that the Products resource does not list.
            return localProductLibrary.TryGetValue(productID, out product) ? product.GetValue("@NAME") : productID;
        }

        protected virtual void LoadProducts()
        {
            localProductLibrary = new Dictionary<string, XMLNode>();
            TextAsset xmlFile = Resources.Load("Products") as TextAsset;
            // Expects a Products root whose Product children carry @ID and @NAME attributes. The
            // path takes the first Products element's Product list.
            XMLNodeList products = new XMLParser().Parse(xmlFile.text).GetNodeList("Products>0>Product");

            for (int i = 0; i < products.Count; ++i)
            {
                XMLNode product = (XMLNode)(products[i]);
                // Dictionary.Add throws on a repeated @ID, so each catalog ID must be unique.
                localProductLibrary.Add(product.GetValue("@ID"), product);
            }

            // The product count equals the key count here, because every Add above succeeded.
            ProductIDs = new string[products.Count];
            localProductLibrary.Keys.CopyTo(ProductIDs, 0);
        }
    }
}
