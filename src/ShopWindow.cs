using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Dordevel;
using Dordevel.Purchasing;

/// <summary>
/// The shop: money, crystal and fuel packs of ShopWindowPurchasesList. A store pack (its Name is the
/// product id) is bought through the Purchaser, which answers with PackBuyed or PackFail (set at boot);
/// an AdVideo pack pays after a rewarded video.
/// </summary>
public class ShopWindow : Dordevel.UI.AbstractScreen
{
    /// <summary>Holds the pack cards; the first one is the template of the others.</summary>
    public Transform PacksParent;

    public override void Show(object[] args = null)
    {
        ShowPacks(PacksParent, ShopWindowPurchasesList.PurchasesList.Where(p => p.Type != ShopWindowPurchases.PurchaseType.PremiumAccaunt).ToArray());
        base.Show(args);
    }

    public static void ShowPacks(Transform parent, ShopWindowPurchases[] packs)
    {
        Utils.GenerateObjects(parent, packs.Length);
        var cards = parent.GetListOf<Pack>();
        for (int i = 0; i < cards.Count; i++)
        {
            if (i < packs.Length)
                cards[i].Show(packs[i]);
            else
                cards[i].gameObject.SetActive(false);
        }
    }

    public static void Buy(ShopWindowPurchases pack)
    {
        if (pack.AdVideo)
        {
            var crutch = AdsRewardCrutch.CreateAdsRewardCrutch(() => Credit(pack));
            DordevelLocator.getPlugin().ShowRewardedVideoAd(crutch.SetAdsRewardShowed, null);
        }
        else
        {
            Purchaser.Instance.BuyProductWithId(pack.Name);
        }
    }

    public static void PackBuyed(string productId)
    {
        var pack = ShopWindowPurchasesList.GetPurchases(productId);
        if (pack == null)
        {
            Debug.LogError("ShopWindow: no pack for product " + productId);
            return;
        }
        Credit(pack);
    }

    public static void PackFail(string productId)
    {
        PopupWindow.Show(Localizator.s("purchase_failed"), Localizator.s("purchase_failed_message"));
    }

    static void Credit(ShopWindowPurchases pack)
    {
        if (pack.Type == ShopWindowPurchases.PurchaseType.PremiumAccaunt)
        {
            // Value is in days.
            StaticData.SetPremium(pack.Value * 86400f);
            StaticData.Save();
            PopupWindow.Show(Localizator.s("premium"), Localizator.s("premium_bought"));
            return;
        }
        var param = pack.Type == ShopWindowPurchases.PurchaseType.Money ? PlayerInfo.Param.Money
            : pack.Type == ShopWindowPurchases.PurchaseType.Fuel ? PlayerInfo.Param.Fuel : PlayerInfo.Param.PremiumMoney;
        float before = PlayerInfo.Get(param);
        if (param == PlayerInfo.Param.Fuel)
            FuelController.AddFuel((int)pack.Value);
        else
            PlayerInfo.Add(param, pack.Value);
        ShowGain(param, (int)pack.Value, before);
    }

    /// <summary>The gain window, counting into the top bar's counter of that currency when the bar is up.</summary>
    public static void ShowGain(PlayerInfo.Param param, int count, float before)
    {
        var counter = FindObjectsOfType<HungarUpperIndicator>().FirstOrDefault(c => c.Type == param);
        MoneyGainWindow.ShowStatic(param, count, null, counter, (int)before);
    }

    /// <summary>One pack card; its button calls Click.</summary>
    public class Pack : MonoBehaviour
    {
        public Image Icon;
        public Text Name;
        public Text Value;
        public Text Price;
        public Text Description;

        public ShopWindowPurchases Purchase { get; private set; }

        public void Show(ShopWindowPurchases pack)
        {
            Purchase = pack;
            Icon.sprite = pack.Icon;
            Name.text = Localizator.s(pack.Name);
            Value.text = pack.Value.ToString("F0") + (pack.Type == ShopWindowPurchases.PurchaseType.PremiumAccaunt ? " " + Localizator.s(pack.Value == 1 ? "day" : "days") : "");
            var info = Purchaser.Instance.GetPurchasesInfo().FirstOrDefault(p => p.Id == pack.Name);
            Price.text = pack.AdVideo ? Localizator.s("watch_video") : info != null ? info.PriceString : "";
            Description.text = string.Join("\n", pack.Description.Select(Localizator.s));
            gameObject.SetActive(true);
        }

        public void Click()
        {
            Buy(Purchase);
        }
    }
}
