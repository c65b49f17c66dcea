using System.Collections.Generic;
using Network;

namespace Purchases
{
	/// <summary>
	/// Products the player owns (inventory load, restore) or has just bought (purchase).
	/// </summary>
	public class InventoryEventArgs : RequestEventArgs
	{
		public InventoryEventArgs(RequestState returnState, IList<IProductInfo> inventory) : base(returnState)
		{
			Inventory = inventory;
		}

		public IList<IProductInfo> Inventory { get; private set; }
	}
}
