/*
 * Singleton MonoBehaviour around Unity IAP. Awake discards duplicates, and Init loads the product
 * list through PurchasesLoader, whose callback registers every product and starts UnityPurchasing.
 * OnInitialized keeps the controller, copies store data onto each PurchaseInfo and reports the
 * shop available only if every configured product was found. ProcessPurchase rejects rooted
 * devices, optionally validates the receipt, sends an "inapp_purchased" event, then
 * OnPurchaseBuyed runs the callbacks and credits currency rewards. The store state and currency
 * cache are static and shared by every instance.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using Dordevel.Purchasing;

namespace Dordevel.Purchasing
{
	public class Purchaser : MonoBehaviour, IStoreListener, IPurchaser
	{
		/// <summary>
		/// Static, so IsInitialized and Init still see the store after the component is replaced.
		/// </summary>
		private static IStoreController _storeController;
		private static IExtensionProvider _storeExtensionProvider;
		private static IPurchasesInfoLoader _purchasesInfoLoader;

		private bool _isShopAvailable = false;

		public bool EnableLocalValidation = true;

		public event Action<PurchaseInfo> OnBuyedAction;

		private static System.Collections.Generic.Dictionary<string, Currency> _cachedCurrencies;

		public void SetOnBuyAction(Action<string> OnBuy, Action<string> OnFail)
		{
			this._onBuyed = OnBuy;
			this._onFailBuy = OnFail;
		}
		private Action<string> _onBuyed;
		private Action<string> _onFailBuy;

		private static Purchaser _instance;
		public static IPurchaser Instance
		{
			get
			{
				if (_instance == null)
				{
					// An existing scene component is preferred over creating a new GameObject.
					_instance = FindObjectOfType<Purchaser>();
					if(_instance == null)
					{
						var go = new GameObject("Purchaser");
						DontDestroyOnLoad(go);
						_instance = go.AddComponent<Purchaser>();
					}
				}
				return _instance;
			}
		}

		void Awake()
		{
			// Only the component that the getter resolves to survives; DestroyImmediate removes
			// this component but leaves its GameObject.
			if(Purchaser.Instance != this)
			{
				DestroyImmediate(this);
				return;
			}
			
			DontDestroyOnLoad(this.gameObject);
			
			this._isShopAvailable = false;
			
			this.Init();
		}
		
		void Init()
		{
			// Because the fields are static, loading and initialization happen at most once per
			// process.
			if (_storeController == null && _purchasesInfoLoader == null)
			{
				LoadPurchasesInfo ();
			}
		}
		
		void LoadPurchasesInfo ()
		{
			_purchasesInfoLoader = new PurchasesLoader ();
			// PurchasesLoader calls its callback synchronously, so initialization starts inside
			// this call.
			_purchasesInfoLoader.Load (InitializePurchasing);
		}

		void InitializePurchasing()
		{
			if (IsInitialized())
			{
				return;
			}
			
			var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
			
			PurchaseInfo[] purchases = _purchasesInfoLoader.GetPurchasesInfo().GetPurchasesInfo();
			
			for (int i = 0; i < purchases.Length; i++) {
				var productType = purchases[i].IsConsumable ? ProductType.Consumable : ProductType.NonConsumable;
				
				// Each product is registered under Id and mapped to per-store ids, which fall back
				// to Id when they are empty.
				builder.AddProduct(purchases[i].Id, productType, new IDs() {
					{ purchases[i].GetAppStoreId(), AppleAppStore.Name},
					{ purchases[i].GetGooglePlayId(), GooglePlay.Name},
					{ purchases[i].GetAmazonStoreId(), AmazonApps.Name}
				});
			}
			
			UnityPurchasing.Initialize(this, builder);
		}
		
		private bool IsInitialized()
		{
			return (_storeController != null && _storeExtensionProvider != null);
		}

		public void OnInitialized (IStoreController controller, IExtensionProvider extensions)
		{
			_storeController = controller;
			_storeExtensionProvider = extensions;

			PurchaseInfo[] purchases = _purchasesInfoLoader.GetPurchasesInfo().GetPurchasesInfo();
			for (int i = 0; i < purchases.Length; i++) {
				var product = _storeController.products.WithID(purchases[i].Id);
				if (product != null) {
					purchases[i].UpdateStoreData (product);

					// Owned non-consumables are replayed through OnPurchaseBuyed, so callbacks and
					// rewards run again at every initialization.
					if (purchases[i].IsNonConsumableBuyed)
					{
						try {
							this.OnPurchaseBuyed(purchases[i]);
						} catch (Exception e) {
							Debug.LogError (e.Message);
						}
					}
				} else {
					// One missing product stops the loop: later entries get no store data and the
					// shop stays unavailable.
					Debug.LogError ("Unable to load in-apps purchase: " + purchases[i].Id);
					this._isShopAvailable = false;
					return;
				}
			}

			this._isShopAvailable = true;
		}

		public void OnInitializeFailed (InitializationFailureReason error)
		{
			this._isShopAvailable = false;
			Debug.LogError ("Unable to load in-apps purchasings: " + error.ToString());
		}

		public void BuyProductWithId(string productId)
		{
			if (IsInitialized())
			{
				
				var product = _storeController.products.WithID(productId);
				
				if (product != null && product.availableToPurchase)
				{
					Debug.Log(string.Format("Purchasing product asychronously: {0}", product.definition.id));
					_storeController.InitiatePurchase(product);
				}
				else
				{
					Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
				}
			}
			else
			{
				Debug.Log("BuyProductID FAIL. Not initialized purchasing.");
			}
		}

		public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
		{

			if (RootChecker.IsRootedDevice())
			{
				Debug.LogError("You are using rooted device, unable to work with shop, sorry.");
				// Returning Complete closes the transaction without granting anything.
				return PurchaseProcessingResult.Complete;
			}


			var validPurchase = true;

			if (this.EnableLocalValidation) {
				// Validate receipt
				var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.identifier);
				try {
					var result = validator.Validate(args.purchasedProduct.receipt);
				} catch (IAPSecurityException) {
					Debug.Log("Invalid receipt, not unlocking content");
					validPurchase = false;
				}
			}

			if (!validPurchase)
			{
				Debug.LogError("Validation error for " + args.purchasedProduct.definition.id);
				return PurchaseProcessingResult.Complete;
			}

			// The analytics event is sent before the product is matched to the configuration.
			DordevelLocator.getPlugin().SendEvent("inapp_purchased", args.purchasedProduct.receipt);

			var purchaseCompleted = false;

			try {
				var purchases = _purchasesInfoLoader.GetPurchasesInfo().GetPurchasesInfo();

				for (int i = 0; i < purchases.Length; i++) {
					if (args.purchasedProduct.definition.id.Equals(purchases[i].Id)) {
						purchaseCompleted = true;
						this.OnPurchaseBuyed(purchases[i]);
						break;
					}
				}

				// A product missing from the configuration is logged but still returns Complete.
				if (!purchaseCompleted)
				{
					Debug.LogError("Product " + args.purchasedProduct.definition.id + " not found in config!");
				}
			} catch (Exception e) {
				Debug.LogError(e.Message);
				// Pending leaves the transaction unfinished so the store can deliver it again,
				// which reruns all the handlers.
				return PurchaseProcessingResult.Pending;
			}

			return PurchaseProcessingResult.Complete;
		}

		private void OnPurchaseBuyed(PurchaseInfo purchase)
		{
			Debug.Log("Succesfull buyed " + purchase.Id);

			if (!purchase.IsConsumable)
			{
				purchase.IsNonConsumableBuyed = true;
			}

			// This callback runs outside a try block, so an exception from it reaches
			// ProcessPurchase, which then returns Pending.
			if (this._onBuyed != null)
			{
				this._onBuyed(purchase.Id);
			}

			try {
				if (this.OnBuyedAction != null) {
					this.OnBuyedAction(purchase);
				}
			} catch (Exception e) {
				Debug.LogError("Unable to call onBuyed: " + e.Message);
			}

			// add to currency
			var currencies = this.GetCurrencies();

			// Rewards whose currency name has no matching Currency subclass are skipped silently.
			for (var i = 0; i < purchase.PurchaseReward.Length; i++) {
				var reward = purchase.PurchaseReward [i];
				if (currencies.ContainsKey (reward.RewardCurrency)) {
					try {
						_cachedCurrencies[reward.RewardCurrency].OnAddValue(reward.Amount);
					} catch (Exception e) {
						Debug.LogError("Unable to add currency: " + e.Message);
					}
				}
			}
		}

		public void OnPurchaseFailed (Product product, PurchaseFailureReason failureReason)
		{
			Debug.Log (string.Format ("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));

			if (this._onFailBuy != null)
			{
				// The failure callback receives the store-specific id, not Id.
				this._onFailBuy(product.definition.storeSpecificId);
			}
		}

		public PurchaseInfo[] GetPurchasesInfo()
		{
			if (_purchasesInfoLoader == null)
			{
				// Before any loading has happened, an empty array is returned.
				return new PurchaseInfo[0];
			}

			return _purchasesInfoLoader.GetPurchasesInfo().GetPurchasesInfo();
		}

		public bool IsShopAvailable()
		{
			return this._isShopAvailable;
		}

		private  System.Collections.Generic.Dictionary<string, Currency> GetCurrencies()
		{
			if (_cachedCurrencies == null)
			{
				_cachedCurrencies = new System.Collections.Generic.Dictionary<string, Currency>();
				
				// One instance is created per concrete Currency subclass, keyed by its class name;
				// two subclasses with the same name would make Add throw.
				var currencies = ReflectiveEnumerator.GetListOfType<Currency>();
				for (int i = 0; i < currencies.Count; i++)
				{
					_cachedCurrencies.Add(currencies[i].GetType().Name, currencies[i]);
				}
			}

			return _cachedCurrencies;
		}
	}
}
