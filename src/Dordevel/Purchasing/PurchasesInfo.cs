using System;

namespace Dordevel.Purchasing
{
    /// <summary>
    /// The products of the store.
    /// </summary>
    [Serializable]
    public class PurchasesInfo
    {
        public PurchaseInfo[] Purchases;
    }
}
