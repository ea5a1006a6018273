/*
 * Sample shop screen. Awake takes the Purchaser singleton, subscribes a logging callback and
 * starts a coroutine that polls IsShopAvailable every half second. The loading text stays visible
 * until the shop is available, then the main window shows each product's title, price and first
 * reward.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Dordevel.Purchasing;

public class ShopWindowController : MonoBehaviour
{
	public GameObject LoadingText;
	public GameObject MainWindow;
	public Text Logger;

	private IPurchaser _purchaser;

	void Awake ()
	{
		this._purchaser = Purchaser.Instance;
		this._purchaser.OnBuyedAction += delegate(PurchaseInfo info) {
			Debug.Log("Called callback for " + info.Id);
		};

		StartCoroutine (this.CheckForShopReady ());
	}

	IEnumerator CheckForShopReady ()
	{
		this.LoadingText.SetActive (true);
		this.MainWindow.SetActive (false);

		while (!this._purchaser.IsShopAvailable ()) {
			yield return new WaitForSeconds (0.5f);
		}

		this.Logger.text = "Purchases loaded:";

		this.LoadingText.SetActive (false);
		this.MainWindow.SetActive (true);

		var purch = this._purchaser.GetPurchasesInfo ();

		for (int i = 0; i < purch.Length; i++) {
			// Assumes every product has at least one reward; an empty reward array throws and ends
			// the coroutine.
			this.Logger.text += Environment.NewLine + purch[i].StoreTitle + " / " + purch[i].PriceString + " / " + purch[i].PurchaseReward[0].Amount + 
					purch[i].PurchaseReward[0].RewardCurrency;
		}
	}
}
