// Stand-in for the app store's billing service: nothing can be bought here; every purchase is cancelled.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

[assembly: InternalsVisibleTo("Game.Tests")]

namespace Billing
{
    public static class BillingService
    {
        private static readonly HashSet<string> s_Owned = new HashSet<string>();

        static BillingService()
        {
            Host.ResetStatics += s_Owned.Clear;
        }

        public static bool IsOwned(string productKey) => s_Owned.Contains(productKey);

        /// <summary>The store's answer comes in the next frame: the purchase is cancelled.</summary>
        public static void Purchase(string productKey, Action<bool> onResult)
        {
            Host.Output("[billing] purchase of " + productKey + " cancelled: nothing can be bought here");
            Host.Post(() => onResult(false));
        }

        /// <summary>For tests only: the store reports the product as owned.</summary>
        internal static void Own(string productKey)
        {
            s_Owned.Add(productKey);
        }
    }
}
