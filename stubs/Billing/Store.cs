// Stand-in for the app store's billing: available and knows the game's prices, but charges nobody;
// every purchase comes back unpaid unless a test asks for paid answers.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Billing
{
    public static class Store
    {
        private static readonly Dictionary<string, string> prices = new Dictionary<string, string>
        {
            { "doubled_flowers", "$1.99" },
            { "upgraded_pot", "$2.99" },
        };

        private static bool answerPaid;

        public static bool IsAvailable()
        {
            return true;
        }

        /// <summary>
        /// The product's price, or null for a product the store does not sell.
        /// </summary>
        public static string GetPriceString(string productId)
        {
            return productId != null && prices.TryGetValue(productId, out var price) ? price : null;
        }

        /// <summary>
        /// Calls back at once with (productId, paid).
        /// </summary>
        public static void Purchase(string productId, Action<string, bool> onFinished)
        {
            Debug.Log("Billing: purchase " + productId + ", paid=" + answerPaid);
            onFinished?.Invoke(productId, answerPaid);
        }

        /// <summary>
        /// Test-only: makes later purchases come back paid (true) or unpaid (false).
        /// </summary>
        public static void AnswerPaidForTest(bool paid)
        {
            answerPaid = paid;
        }

        internal static void Reset()
        {
            answerPaid = false;
        }
    }
}
