using System;
using System.Linq;
using UnityEngine;

namespace Dordevel.Purchasing
{
    /// <summary>
    /// Sells the game's in-app products through the store's billing.
    /// </summary>
    public class Purchaser : MonoBehaviour, IPurchaser
    {
        private static Purchaser _instance;
        public static Purchaser Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<Purchaser>();
                }
                return _instance;
            }
        }

        /// <summary>
        /// The order is the index that ShopInAppController.GetBoostPrice reads.
        /// </summary>
        private readonly string[] productIds = { _define.DoubledFlowersInApp, _define.UpgradedPotInApp };

        public event Action<PurchaseInfo> OnBuyedAction;

        public bool IsShopAvailable()
        {
            return Billing.Store.IsAvailable();
        }

        public PurchaseInfo[] GetPurchasesInfo()
        {
            return productIds.Select(id => new PurchaseInfo { GooglePlayId = id, PriceString = Billing.Store.GetPriceString(id) }).ToArray();
        }

        /// <summary>
        /// OnBuyedAction is raised only when the store answers that the product is paid.
        /// </summary>
        public void BuyProductWithId(string productId)
        {
            Billing.Store.Purchase(productId, (id, paid) =>
            {
                if (paid && OnBuyedAction != null)
                {
                    OnBuyedAction(GetPurchasesInfo().First(x => x.GooglePlayId == id));
                }
            });
        }
    }
}
