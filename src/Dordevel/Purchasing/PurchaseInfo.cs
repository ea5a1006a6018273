/*
 * Serializable product descriptions edited in the inspector. Reward pairs a currency class name
 * with an amount. PurchaseInfo holds a base Id, optional per-store ids, its rewards and whether it
 * is consumable. After store initialization, UpdateStoreData copies price, title, availability and
 * receipt onto it. Each per-store getter returns Id when its own id is empty, and Buy forwards Id
 * to the Purchaser singleton.
 */
using System;
using UnityEngine.Purchasing;
using UnityEngine;

namespace Dordevel.Purchasing
{
	[Serializable]
	public class Reward
	{
		/// <summary>
		/// Matched against the class name of a Currency subclass; an unmatched name is skipped when
		/// rewards are granted.
		/// </summary>
		public string RewardCurrency;
		public long Amount;
	}

	[Serializable]
	public class PurchaseInfo
	{
		[Tooltip("Обязателен только Id, остальные нужны только если они отличаются")]
		public string Id;

		[Tooltip("Обязателен только Id, остальные нужны только если они отличаются")]
		public string GooglePlayId;

		[Tooltip("Обязателен только Id, остальные нужны только если они отличаются")]
		public string AppStoreId;

		[Tooltip("Обязателен только Id, остальные нужны только если они отличаются")]
		public string AmazonStoreId;

		[Tooltip("Необходимо, если используются Currency")]
		public Reward[] PurchaseReward;

		[Tooltip("Можно покупать несколько раз?")]
		public bool IsConsumable = true;

		[HideInInspector]
		public bool IsNonConsumableBuyed;

		public string PriceString { get; private set; }
		public string StoreTitle { get; private set; }
		public bool IsLoadedFromStore { get; private set; }
		public bool IsAvailableAtStore { get; private set; }
		public string Receipt { get; private set; }

		public void UpdateStoreData(Product loadedProduct)
		{
			this.IsLoadedFromStore = true;

			this.PriceString = loadedProduct.metadata.localizedPriceString;
			this.StoreTitle = loadedProduct.metadata.localizedTitle;

			this.IsAvailableAtStore = loadedProduct.availableToPurchase;
			// Ownership is recorded only for non-consumables that carry a receipt; for consumables
			// this is always false.
			this.IsNonConsumableBuyed = !this.IsConsumable && loadedProduct.hasReceipt;

			this.Receipt = loadedProduct.receipt;
		}

		public string GetPlatformId()
		{
			return GetGooglePlayId();
		}

		public string GetAppStoreId()
		{
			return !string.IsNullOrEmpty(this.AppStoreId) ? this.AppStoreId : this.Id;
		}

		public string GetGooglePlayId()
		{
			return !string.IsNullOrEmpty(this.GooglePlayId) ? this.GooglePlayId : this.Id;
		}

		public string GetAmazonStoreId()
		{
			return !string.IsNullOrEmpty(this.AmazonStoreId) ? this.AmazonStoreId : this.Id;
		}

		public void Buy()
		{
			if (this.IsNonConsumableBuyed && !this.IsConsumable) {
				Debug.Log ("Purchase (non-consumable) " + this.Id + " already bought");
				return;
			}

			// Products are registered with the store under Id, so Id is passed here rather than a
			// store-specific id.
			Purchaser.Instance.BuyProductWithId (this.Id);
		}
	}
}
