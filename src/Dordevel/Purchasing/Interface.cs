/*
 * Declares two purchasing contracts: one buys products by id and raises an event per purchase; the
 * other loads purchase info, then calls back.
 */
using System;

namespace Dordevel.Purchasing
{
    public interface IPurchaser
    {
        bool IsShopAvailable();
        void BuyProductWithId(string productId);
        PurchaseInfo[] GetPurchasesInfo();
        event Action<PurchaseInfo> OnBuyedAction;
    }

    public interface IPurchasesInfoLoader
    {
        void Load(Action onLoaded);
        PurchasesInfo GetPurchasesInfo();
    }
}
