using System.Collections.Generic;
using Network;

namespace Purchases
{
	/// <summary>
	/// Products the store offers, with their prices.
	/// </summary>
	public class StoreListEventArgs : RequestEventArgs
	{
		public StoreListEventArgs(RequestState returnState, IList<IPurchaseInfo> itemList) : base(returnState)
		{
			ItemList = itemList;
		}

		public IList<IPurchaseInfo> ItemList { get; private set; }
	}
}
