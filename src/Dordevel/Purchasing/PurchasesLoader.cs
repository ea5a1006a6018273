/*
 * Loads the PurchasesInfo asset from Resources once and caches it. Load runs its callback
 * synchronously right after loading, and GetPurchasesInfo also loads on demand. A missing asset
 * stays null, and every later call retries the load.
 */
using System;
using UnityEngine;
using Dordevel.Purchasing;

namespace Dordevel.Purchasing
{
	public class PurchasesLoader :IPurchasesInfoLoader
		{
			private PurchasesInfo _loaded = null;
			
			public void Load (Action onLoaded)
			{
				CacheScriptableObject ();
				onLoaded();
			}
			
			public PurchasesInfo GetPurchasesInfo ()
			{
				CacheScriptableObject ();
				return _loaded;
			}
			
			private void CacheScriptableObject()
			{
				if(_loaded == null)
				{
					_loaded = Resources.Load<PurchasesInfo> ("PurchasesInfo");
				}
			}
		}
}
