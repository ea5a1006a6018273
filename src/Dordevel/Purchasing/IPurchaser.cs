/*
 * Contract for a shop that buys products by id and reports the outcome through an event and
 * through success and failure callbacks that receive a string.
 */
using System;

namespace Dordevel.Purchasing
{
    public interface IPurchaser
    {
        event Action<PurchaseInfo> OnBuyedAction;
        void BuyProductWithId(string productId);
        PurchaseInfo[] GetPurchasesInfo();
        bool IsShopAvailable();
        void SetOnBuyAction(Action<string> onBuyed, Action<string> onFail);
    }
}
