/*
 * Minimal product description: a read-only ID and name.
 */
using UnityEngine;

namespace Purchases
{
	public interface IProductInfo
	{
		string ProductID { get; }
		string ProductName { get; }
	}
}
