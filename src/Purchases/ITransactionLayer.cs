/*
 * Purchase layer that is initialized with product IDs, buys or restores products, and reports
 * store list, inventory and completed purchases through events.
 */
using UnityEngine;
using System;

namespace Purchases
{
	public interface ITransactionLayer
	{
		event EventHandler<StoreListEventArgs> StoreListLoaded;
		event EventHandler<InventoryEventArgs> InventoryLoaded;
		event EventHandler<InventoryEventArgs> PurchaseComplete;
		string[] ProductIDs { get; }
		void Purchase(string productID);
		
		IPurchaseInfo GetPurchaseInfo(string productID);
		void RestorePurchases();
		void InitializeService(string[] productIDs);
	}
}
