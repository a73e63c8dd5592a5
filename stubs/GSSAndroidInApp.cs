// Stand-in for the Android in-app billing plug-in (not the store's billing): every purchase answers
// unpaid and is only written to the host's log. Only a test's own call, setting TestPays, makes it
// pay; then it calls PurchaseSuccessful on the listener, as the store would.
using UnityEngine;

namespace GSSAndroidInApp
{
    public interface IinAppPurchaseEvents
    {
        void PurchaseSuccessful(string SKU);
    }

    public static class AndroidInAppPurchases
    {
        /// <summary>Set by tests alone; nothing in the game or the example sets it.</summary>
        public static bool TestPays;

        public static void PurchaseItem(string sku, IinAppPurchaseEvents listener)
        {
            Engine.Log.Add("billing " + sku + (TestPays ? " paid" : " not paid"));
            if (TestPays)
            {
                listener.PurchaseSuccessful(sku);
            }
        }
    }
}
