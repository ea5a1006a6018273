/*
 * Contract for loading purchases info asynchronously, with a completion callback, and then reading
 * what was loaded.
 */
using System;

namespace Dordevel.Purchasing
{
    public interface IPurchasesInfoLoader
    {
        void Load(Action onLoaded);
        PurchasesInfo GetPurchasesInfo();
    }
}
