/*
 * Creates OPC DA subscriptions for a selection of items given as an array of ArrayLists of
 * ItemIdentifier, and adds items to them and reads error text. Both create methods first flatten
 * the selection into Opc.Da.Item objects with GetItemsFromSelection. They then ask the server for
 * each item's scan-rate property. CreateSubscriptions groups the items by distinct scan rate and
 * calls CreateSubscription once per group, which rebuilds the items and adds them to the new
 * subscription when asked to.
 */
using System;
using System.Reflection;
using System.Collections;
using Opc;
using Convert = System.Convert;
using Opc.Da;

namespace TordeVel
{
    public class OPCUTILS
    {
        public OPCUTILS()
        {
        }

        /// <summary>
        /// The update rate works out as follows: when intv is positive, the two clamps at the end
        /// force it to intv whatever scan rates were read, and otherwise it becomes 100. Example:
        /// intv 250 with item scan rates 100 and 1000 gives rate 250 and keep-alive 5000.
        /// </summary>
        public static Subscription CreateSubscription(Opc.Da.Server server, int intv, ArrayList[] selectedItems, bool bAddItems, string szName)
        {
            ItemPropertyCollection[] collections = null;

            Opc.Da.Item[] itemsB = GetItemsFromSelection(selectedItems);
            // The loop below pairs collections and items by index and stops at the shorter array.
            // Scan rates are read only if the first collection succeeded.
            collections = server.GetProperties(itemsB, new PropertyID[] { Property.SCANRATE }, true);

            // Starts at int.MaxValue so the first readable scan rate replaces it. Items with an
            // empty property collection are skipped.
            int iMinScanRate = int.MaxValue;
            int iScanRate = 0;
            if (collections.Length > 0)
            {
                if (collections[0].ResultID.Succeeded())
                {
                    for (int iLoop = 0; iLoop < collections.Length && iLoop < itemsB.Length; iLoop++)
                    {
                        if (collections[iLoop].Count > 0)
                        {
                            iScanRate = Convert.ToInt32(collections[iLoop][0].Value);
                            iMinScanRate = iScanRate < iMinScanRate ? iScanRate : iMinScanRate;
                        }
                    }
                }
            }
            // Example with intv 0 and a minimum of 500: the second clamp sets 0, and the third
            // replaces it with 100.
            if (intv > 0 && iMinScanRate < intv)
                iMinScanRate = intv;
            if (iMinScanRate > intv)
                iMinScanRate = intv;
            if (iMinScanRate <= 0)
                iMinScanRate = 100;

            SubscriptionState state = new SubscriptionState();
            state.ClientHandle = Guid.NewGuid().ToString();
            state.Active = true;
            state.UpdateRate= iMinScanRate;
            // Keep-alive is 5000 for rates under 1000, and otherwise ten times the rate, so 2000
            // gives 20000.
            state.KeepAlive= iMinScanRate < 1000 ? 5000 : 10 * iMinScanRate;
            if (!String.IsNullOrEmpty(szName))
                state.Name = szName;

            // If the cast yields null, no items are added and null is returned.
            Subscription subscription = (Subscription)server.CreateSubscription(state);

            if (subscription != null)
            {
                // The items are rebuilt from the selection, so they get new client handles,
                // different from those used in the property query above. The boolean result of the
                // add is ignored.
                if (bAddItems)
                    AddItemsToSubscriptionB(subscription, selectedItems);
            }
            return subscription;
        }

        /// <summary>
        /// Returns one subscription per distinct scan rate, in order of first appearance, or null
        /// when no property collections come back or the first one failed. Example: items with scan
        /// rates 100, 500 and 100 give two subscriptions, one holding items 0 and 2 at rate 100 and
        /// the other item 1 at rate 500.
        /// </summary>
        public static Subscription[] CreateSubscriptions(Opc.Da.Server server, ArrayList[] selectedItems, bool bAddItems)
        {
            ItemPropertyCollection[] collections = null;
            Opc.Da.Item[] itemsB = GetItemsFromSelection(selectedItems);

            collections = server.GetProperties(itemsB, new PropertyID[] { Property.SCANRATE }, true);

            int iScanRate = 0;
            ArrayList uniqueScanRates = new ArrayList();
            if (collections.Length > 0)
            {
                if (collections[0].ResultID.Succeeded())
                {
                    for (int iLoop = 0; iLoop < collections.Length && iLoop < itemsB.Length; iLoop++)
                    {
                        if (collections[iLoop].Count > 0)
                        {
                            iScanRate = Convert.ToInt32(collections[iLoop][0].Value);
                            int iOptLoop = 0;
                            // Linear search of the distinct rates; running off the end means the
                            // rate is new.
                            for (iOptLoop = 0; iOptLoop < uniqueScanRates.Count; iOptLoop++)
                            {
                                if (iScanRate == (int)uniqueScanRates[iOptLoop])
                                    break;
                            }
                            if (iOptLoop >= uniqueScanRates.Count)
                                uniqueScanRates.Add(iScanRate);
                        }
                    }
                    Subscription[] subscriptions = new Subscription[uniqueScanRates.Count];

                    for (int iLoop = 0; iLoop < uniqueScanRates.Count; iLoop++)
                    {
                        ArrayList[] alSelectedItems = new ArrayList[1];
                        alSelectedItems[0] = new ArrayList();
                        // Items whose property collection is empty join no group and so appear in
                        // no subscription.
                        for (int iOptLoop = 0; iOptLoop < collections.Length && iOptLoop < itemsB.Length; iOptLoop++)
                        {
                            if (collections[iOptLoop].Count > 0)
                            {
                                iScanRate = Convert.ToInt32(collections[iOptLoop][0].Value);
                                if (iScanRate == (int)uniqueScanRates[iLoop])
                                {
                                    alSelectedItems[0].Add(new ItemIdentifier(itemsB[iOptLoop].ItemPath, itemsB[iOptLoop].ItemName));
                                }
                            }
                        }
                        // Each group is passed as a single-list selection with no name. A scan
                        // rate of zero or less becomes update rate 100 inside CreateSubscription.
                        subscriptions[iLoop] = CreateSubscription(server, (int)uniqueScanRates[iLoop], alSelectedItems, bAddItems, null);
                    }
                    return subscriptions;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns true when the server gives back any results at all, whatever their individual
        /// result codes.
        /// </summary>
        private static Boolean AddItemsToSubscriptionB(Subscription subscription, ArrayList[] selectedItems)
        {
            ItemResult[] results;
            Opc.Da.Item[] itemsB = GetItemsFromSelection(selectedItems);
            results = subscription.AddItems(itemsB);
            if (results.Length > 0)
                return true;
            return false;
        }

        /// <summary>
        /// Returns the server's per-item results. The items are rebuilt from the selection with new
        /// client handles.
        /// </summary>
        public static ItemResult[] AddItemsToSubscription(Subscription subscription, ArrayList[] selectedItems)
        {
            ItemResult[] results;
            Opc.Da.Item[] itemsB = GetItemsFromSelection(selectedItems);
            results = subscription.AddItems(itemsB);
            return results;
        }

        /// <summary>
        /// Returns "No Subscription" for a null subscription and the code's own text for S_OK. For
        /// other codes it asks the server for text in the subscription's locale. It falls back to
        /// the code's string when the server gives null, and to an empty string when the call
        /// throws.
        /// </summary>
        public static string GetErrorText(ResultID resultID, Subscription subscription)
        {
            if (subscription == null)
                return "No Subscription";
            if (resultID != ResultID.S_OK)
            {
                string szError = null;
                try
                {
                    string szLocale = subscription.Locale;
                    szError = subscription.Server.GetErrorText(szLocale, resultID);
                    if (szError == null)
                        szError = resultID.ToString();
                }
                catch (Exception)
                {
                    szError = null;
                }
                if (szError == null)
                    return "";
                return szError;
            }
            return resultID.ToString();
        }

        /// <summary>
        /// Sizes the array by the total entry count over all lists. Each entry of exact type
        /// ItemIdentifier becomes an Item with its name and path plus a fresh GUID client handle,
        /// in list order.
        /// </summary>
        private static Opc.Da.Item[] GetItemsFromSelection(ArrayList[] selectedItems)
        {
            // build item list.
            int iItemCount = 0;
            for (int ii = 0; ii < selectedItems.Length; ii++)
            {
                iItemCount += selectedItems[ii].Count;
            }

            Opc.Da.Item[] itemsB = new Opc.Da.Item[iItemCount];
            int iIndex = 0;
            int iLoop = 0;
            for (iIndex = 0; iIndex < selectedItems.Length; iIndex++)
            {
                for (int jj = 0; jj < selectedItems[iIndex].Count; jj++)
                {
                    itemsB[iLoop] = new Opc.Da.Item();
                    if (selectedItems[iIndex][jj].GetType() == typeof(ItemIdentifier))
                    {
                        ItemIdentifier szId = (ItemIdentifier)selectedItems[iIndex][jj];
                        itemsB[iLoop].ItemName = szId.ItemName;
                        itemsB[iLoop].ItemPath = szId.ItemPath;
                        itemsB[iLoop].ClientHandle = Guid.NewGuid().ToString();
                        iLoop++;
                    }
                }
            }
            return itemsB;
        }
    }
}
