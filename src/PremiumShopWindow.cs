using System;
using System.Linq;
using UnityEngine;

/// <summary>The premium account packs of ShopWindowPurchasesList, bought as the shop's packs are.</summary>
public class PremiumShopWindow : Dordevel.UI.AbstractScreen
{
    public Transform PacksParent;

    public override void Show(object[] args = null)
    {
        ShopWindow.ShowPacks(PacksParent, ShopWindowPurchasesList.GetPurchases(ShopWindowPurchases.PurchaseType.PremiumAccaunt).ToArray());
        base.Show(args);
    }
}
