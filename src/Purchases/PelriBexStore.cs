/*
 * Answers whether the player owns a product by asking the shared data manager, and records
 * purchases when the app store layer reports them. Initialize must run once that layer exists, and
 * each call adds another subscription.
 */
using UnityEngine;
using Common.Debugging;

namespace Purchases
{
    public class PelriBexStore
    {
        private static Data.IDataTransformer DataManager { get { return global::PlayerDataManager.API.DataManager; } }

        private static string PACK_POSTFIX = "_purchasepack";
        
        public bool PlayerOwnsProduct(string productID)
        {
            return DataManager.ProductIsOwned(productID);
        }

        public bool PlayerOwnsProduct(IProductInfo product)
        {
            return DataManager.ProductIsOwned(product.ProductID);
        }

        public bool PlayerOwnsProduct(Data.LevelPackData product)
        {
            // Pack ID "PACK1" becomes the product ID "pack1_purchasepack".
            string packID = product.ID.ToLower() + PACK_POSTFIX;

            return DataManager.ProductIsOwned(packID);
        }

        public void Initialize()
        {
            PelriBexEngine.Instance.AppStoreLayer.PurchaseComplete += AppStoreLayer_PurchaseComplete;
        }

        void AppStoreLayer_PurchaseComplete(object sender, InventoryEventArgs e)
        {
            // Only successful receipts mark their products owned.
            if (e.State == Network.RequestState.Success)
            {
                foreach (IProductInfo productInfo in e.Inventory)
                {
                    DataManager.OwnProduct(productInfo);
                }
            }
        }
    }
}
