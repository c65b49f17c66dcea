// Stand-in for the Google Play in-app billing plug-in, not the service: no network, nothing charged.
// It answers UNPAID unless a test's own call sets it otherwise:
//   GoogleIAB.OwnedProductIds (default empty): the purchases an inventory query returns;
//   GoogleIAB.PurchasesSucceed (default false): whether purchaseProduct succeeds (the id then joins
//   OwnedProductIds); GoogleIAB.Price (default "$0.99"): the price of every sku.
// Calls: GoogleIAB.init(publicKey), queryInventory(skus) (every sku queried is listed, title = its
// id), purchaseProduct(sku). Answers come at once, inside the call, through the GoogleIABManager
// events (queryInventorySucceeded/FailedEvent, purchaseSucceeded/FailedEvent); before init both fail.
// With GoogleIAB.AnswerLater (setting, default false) a purchase waits, as the payment dialog would,
// until GoogleIAB.AnswerPurchases().
using System;
using System.Collections.Generic;

public class GooglePurchase
{
	public string productId;
}

public class GoogleSkuInfo
{
	public string productId;
	public string title;
	public string price;
}

public static class GoogleIAB
{
	public static List<string> OwnedProductIds = new List<string>();
	public static bool PurchasesSucceed;
	public static string Price = "$0.99";
	public static bool AnswerLater;
	static string publicKey;
	static List<string> waiting = new List<string>();

	public static void init(string key) { publicKey = key; }

	public static void queryInventory(string[] skus)
	{
		if (publicKey == null) { GoogleIABManager.QueryInventoryFailed("billing not initialized"); return; }
		GoogleIABManager.QueryInventorySucceeded(OwnedProductIds.ConvertAll(id => new GooglePurchase { productId = id }),
			new List<string>(skus).ConvertAll(id => new GoogleSkuInfo { productId = id, title = id, price = Price }));
	}

	public static void purchaseProduct(string sku)
	{
		if (AnswerLater) { waiting.Add(sku); return; }
		if (publicKey == null || !PurchasesSucceed) { GoogleIABManager.PurchaseFailed(publicKey == null ? "billing not initialized" : "payment declined"); return; }
		if (!OwnedProductIds.Contains(sku)) OwnedProductIds.Add(sku);
		GoogleIABManager.PurchaseSucceeded(new GooglePurchase { productId = sku });
	}

	public static void AnswerPurchases()
	{
		bool later = AnswerLater;
		AnswerLater = false;
		List<string> answered = new List<string>(waiting);
		waiting.Clear();
		answered.ForEach(purchaseProduct);
		AnswerLater = later;
	}
}

public static class GoogleIABManager
{
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<string> queryInventoryFailedEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string> purchaseFailedEvent;

	internal static void QueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus) { if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(purchases, skus); }
	internal static void QueryInventoryFailed(string error) { if (queryInventoryFailedEvent != null) queryInventoryFailedEvent(error); }
	internal static void PurchaseSucceeded(GooglePurchase purchase) { if (purchaseSucceededEvent != null) purchaseSucceededEvent(purchase); }
	internal static void PurchaseFailed(string error) { if (purchaseFailedEvent != null) purchaseFailedEvent(error); }
}
