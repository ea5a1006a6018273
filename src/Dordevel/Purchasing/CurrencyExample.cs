/*
 * Sample currency that logs each added amount and appends it to the Logger text of a
 * ShopWindowController, which must exist in the scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Dordevel.Purchasing;

namespace Dordevel.Purchasing
{
	public class CurrencyExample : Currency
	{
		public override void OnAddValue (long value)
		{
			var message = "Add " + value + " to currency: " + this.GetType().Name;
			Debug.Log (message);
			var shopController = GameObject.FindObjectOfType<ShopWindowController> ();
			shopController.Logger.text += Environment.NewLine + message;
		}
	}
}
