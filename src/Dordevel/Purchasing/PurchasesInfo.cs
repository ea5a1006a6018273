/*
 * Inspector-edited asset holding the product list, loaded from Resources as "PurchasesInfo".
 */
using UnityEngine;
using Dordevel.Purchasing;

namespace Dordevel.Purchasing
{
	[CreateAssetMenu(fileName = "PurchasesInfo")]
	public class PurchasesInfo : ScriptableObject
	{
		[SerializeField]
		private PurchaseInfo[] Purchases;

		public PurchaseInfo[] GetPurchasesInfo()
		{
			return this.Purchases;
		}
	}
}
