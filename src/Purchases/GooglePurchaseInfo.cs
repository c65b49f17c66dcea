/*
 * Adapts a Google SKU record to both product info and purchase info, passing its product ID, title
 * and price straight through.
 */
namespace Purchases
{
    public class GooglePurchaseInfo : IProductInfo, IPurchaseInfo
    {
        public GooglePurchaseInfo(GoogleSkuInfo purchaseData)
        {
            PurchaseData = purchaseData;
        }

        public GoogleSkuInfo PurchaseData { get; private set; }

        public string ProductID
        {
            get { return PurchaseData.productId; }
        }

        public string ProductName
        {
            get { return PurchaseData.title; }
        }

        public string price
        {
            get { return PurchaseData.price; }
        }
    }
}
