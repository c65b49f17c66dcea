using UnityEngine;

namespace Purchases
{
	/// <summary>
	/// Price is text only; no numeric amount or currency is exposed.
	/// </summary>
	public interface IPurchaseInfo : IProductInfo
	{
		/// <summary>
		/// Standard price.
		/// </summary>
		string price { get; }
	}
}
