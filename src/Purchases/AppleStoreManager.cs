/*
 * Implements the store transaction layer by loading a product catalog from the Products text
 * resource at construction. Each product node is keyed by its ID attribute, and those IDs are
 * exposed as ProductIDs. Purchase, restore and service start take no action here, and purchase
 * info is looked up from a library that starts empty.
 */
using System.Collections.Generic;
using Data.XML;
using UnityEngine;

namespace Purchases
{
    public class AppleStoreManager : ITransactionLayer
    {
        private Dictionary<string, XMLNode> localProductLibrary;

        private Dictionary<string, IPurchaseInfo> purchaseLibrary;

        public event System.EventHandler<StoreListEventArgs> StoreListLoaded;

        public event System.EventHandler<InventoryEventArgs> InventoryLoaded;

        public event System.EventHandler<InventoryEventArgs> PurchaseComplete;

        public string[] ProductIDs { get; protected set; }


		public AppleStoreManager()
		{
			purchaseLibrary = new Dictionary<string, IPurchaseInfo>();
			LoadProducts();
		}

        public void RestorePurchases()
        {
        }

        public void Purchase(string productID)
        {
            // A single-item purchase forwards with a quantity of 1.
            Purchase(productID, 1);
        }

        public void Purchase(string productID, int numToBuy)
        {
        }

        public IPurchaseInfo GetPurchaseInfo(string productID)
        {
            IPurchaseInfo returnValue;

            // A missing ID returns null rather than throwing.
            if (!purchaseLibrary.TryGetValue(productID, out returnValue))
            {
                returnValue = null;
            }

            return returnValue;
        }

        public void InitializeService(string[] productIDs)
        {
        }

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
                    // A repeated ID in the catalog makes Dictionary.Add throw.
                    localProductLibrary.Add(productID, product);
                }

                ProductIDs = new string[products.Count];
                // ProductIDs holds the same keys in the dictionary's enumeration order, in an
                // array sized from the node count.
                localProductLibrary.Keys.CopyTo(ProductIDs, 0);

                productParser = null;
                productFileData = null;
            }
        }
    }
}
