/*
 * Simulates an app store without any network: the product catalog comes from the Products text
 * resource, and each request answers at once by raising the matching event with a Success state.
 * InitializeService builds purchase info with a fixed price for the requested IDs and reports an
 * empty inventory. Purchase reports the product as bought immediately, and RestorePurchases
 * reports every catalog product as owned. Product names are read from the catalog nodes, so they
 * exist only for IDs present in the resource.
 */
using System.Collections.Generic;
using Data.XML;
using Network;
using UnityEngine;

namespace Purchases
{
    public class FauxStoreManager : ITransactionLayer
    {
        private Dictionary<string, XMLNode> localProductLibrary;

        private Dictionary<string, IPurchaseInfo> purchaseLibrary;

        public event System.EventHandler<StoreListEventArgs> StoreListLoaded;

        public event System.EventHandler<InventoryEventArgs> InventoryLoaded;

        public event System.EventHandler<InventoryEventArgs> PurchaseComplete;

        public string[] ProductIDs { get; protected set; }

        public FauxStoreManager()
        {
            // Catalog loading runs first; purchaseLibrary is then an empty map until
            // InitializeService replaces it.
            LoadProducts();
            purchaseLibrary = new Dictionary<string, IPurchaseInfo>();
        }

        public void RestorePurchases()
        {
            List<IProductInfo> currentInventory = new List<IProductInfo>();

            foreach (string productID in ProductIDs)
            {
                // Every ID from the catalog is listed, whether or not it was bought.
                currentInventory.Add(new FauxStoreManager.ProductInfo(this, productID));
            }

            InventoryEventArgs inventoryEvent = new InventoryEventArgs(Network.RequestState.Success, currentInventory);

            InventoryLoaded(this, inventoryEvent);
        }

        private class PurchaseInfo : IProductInfo, IPurchaseInfo
        {
            public string ProductID { get; private set; }

            public FauxStoreManager Store { get; private set; }

            public PurchaseInfo(FauxStoreManager store, string id)
            {
                ProductID = id;
                Store = store;
            }


            public string price
            {
                // The same fixed price is given for every simulated product.
                get { return "$1.00"; }
            }


            public string ProductName
            {
                // Looks up the catalog node by ID; an ID missing from the resource throws
                // KeyNotFoundException.
                get { return Store.localProductLibrary[ProductID].GetValue("@NAME"); }
            }
        }

        private class ProductInfo : IProductInfo
        {
            public string ProductID { get; private set; }

            public FauxStoreManager Store { get; private set; }

            public ProductInfo(FauxStoreManager store, string id)
            {
                ProductID = id;
                Store = store;
            }

            public string ProductName
            {
                get { return Store.localProductLibrary[ProductID].GetValue("@NAME"); }
            }
        }

        public IPurchaseInfo GetPurchaseInfo(string productID)
        {
            IPurchaseInfo returnValue;

            if (!purchaseLibrary.TryGetValue(productID, out returnValue))
            {
                returnValue = null;
            }

            return returnValue;
        }

        public void Purchase(string productID)
        {
            // With no subscriber nothing happens; otherwise the receipt lists just the requested
            // product, which need not be in the catalog.
            if (PurchaseComplete != null)
            {
                InventoryEventArgs purchaseReceipt = new InventoryEventArgs(Network.RequestState.Success, new IProductInfo[] { new ProductInfo(this, productID) });
                PurchaseComplete(this, purchaseReceipt);
            }
        }

        public void InitializeService(string[] productIDs)
        {
            // Replacing the map means a second call rebuilds it instead of clashing with keys from
            // the first call.
            purchaseLibrary = new Dictionary<string, IPurchaseInfo>();

            if (InventoryLoaded != null)
            {
                List<IProductInfo> inventory = new List<IProductInfo>();
                InventoryEventArgs eventArgs = new InventoryEventArgs(Network.RequestState.Success, inventory );
                // The inventory event fires before the store list is built, and its list is always
                // empty.
                InventoryLoaded(this, eventArgs);
            }

            List<IPurchaseInfo> faxStoreProperties = new List<IPurchaseInfo>();

            foreach (string productID in productIDs)
            {
                FauxStoreManager.PurchaseInfo purchases = new FauxStoreManager.PurchaseInfo(this, productID);
                faxStoreProperties.Add(purchases);
                // A repeated ID in productIDs makes Dictionary.Add throw partway through.
                purchaseLibrary.Add(productID, purchases);
            }

            if (StoreListLoaded != null)
            {
                StoreListEventArgs args = new StoreListEventArgs(Network.RequestState.Success, faxStoreProperties);
                StoreListLoaded(this, args);
            }
        }

        /// <summary>
        /// Same catalog loading as the Apple store layer: nodes are keyed by ID, and ProductIDs is
        /// copied from the keys.
        /// </summary>
        protected virtual void LoadProducts()
        {
            string productName;
            string productID;
            XMLNode product;

            XMLParser productParser = new XMLParser();
            XMLNode productFileData = null;
            TextAsset xmlFile = Resources.Load("Products") as TextAsset;
            string sXmlData = xmlFile.ToString();

            localProductLibrary = new Dictionary<string, XMLNode>();

            if (xmlFile != null)
            {
                productFileData = productParser.Parse(sXmlData);

                XMLNodeList products = productFileData.GetNodeList("Products>0>Product");

                for (int i = 0; i < products.Count; ++i)
                {
                    product = (XMLNode)(products[i]);
                    productName = product.GetValue("@NAME");
                    productID = product.GetValue("@ID");
                    localProductLibrary.Add(productID, product);
                }

                ProductIDs = new string[products.Count];
                localProductLibrary.Keys.CopyTo(ProductIDs, 0);

                productParser = null;
                productFileData = null;
            }
        }
    }
}
