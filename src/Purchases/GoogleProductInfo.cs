/*
 * Wraps a Google purchase record as product info, reading the ID from the record and taking the
 * display name from the caller.
 */
namespace Purchases
{
    public class GoogleProductInfo : IProductInfo
    {
        public GoogleProductInfo(GooglePurchase productData, string productName)
        {
            ProductData = productData;
            ProductName = productName;
        }

        public GooglePurchase ProductData { get; private set; }

        public string ProductID
        {
            get { return ProductData.productId; }
        }

        public string ProductName { get; protected set; }
    }
}
