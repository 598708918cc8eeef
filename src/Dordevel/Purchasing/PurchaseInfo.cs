using System;

namespace Dordevel.Purchasing
{
    /// <summary>
    /// One product of the store: its id and its price as the store shows it.
    /// </summary>
    [Serializable]
    public class PurchaseInfo
    {
        public string GooglePlayId;
        public string PriceString;
    }
}
