using System;
using System.Collections;
using Opc;
using Opc.Da;

namespace SytaLin
{
    /// <summary>
    /// A client's group of items. The cache's subscription thread calls Update: at the update rate
    /// the items are read from the cache and the ones that changed (past the deadband) are handed
    /// to DataChanged.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class Subscription : ISubscription
    {
        /// <summary>
        /// Per-item state that Collect uses to decide what to send. LastQuality starts Bad and Sent
        /// starts false, so an item is always sent on its first Collect after it is added or after
        /// ModifyItems changes its Active flag.
        /// </summary>
        private class SubscriptionItem
        {
            public Item Item;
            public object LastValue;
            public Quality LastQuality = Quality.Bad;
            public bool Sent = false;
        }

        private Cache m_cache = null;
        private Server m_server = null;
        private SubscriptionState m_state = null;
        /// <summary>
        /// Keyed by the int server handle given out in AddItems. A lookup with a null handle, or a
        /// handle of another type, finds nothing, and the caller gets E_INVALIDARG.
        /// </summary>
        private Hashtable m_items = new Hashtable();
        /// <summary>
        /// Handles start at 1 and only grow, so this subscription never hands out a removed item's
        /// handle again.
        /// </summary>
        private int m_nextHandle = 1;
        private int m_filters = (int)ResultFilter.All;
        private bool m_enabled = true;
        /// <summary>
        /// Zero makes the elapsed time in Update huge, so the first Update that finds the
        /// subscription active and enabled sends at once.
        /// </summary>
        private long m_lastUpdate = 0;
        private bool m_refresh = false;
        private DataChangedEventHandler m_dataChanged = null;

        public Subscription(Cache cache, Server server, SubscriptionState state)
        {
            m_cache = cache;
            m_server = server;
            // The state is cloned so later changes to the caller's object do not reach this
            // subscription; GetState clones again on the way out.
            m_state = (SubscriptionState)state.Clone();
            // UpdateRate is replaced by the value Cache.AdjustUpdateRate returns, here and in
            // ModifyState.
            m_state.UpdateRate = Cache.AdjustUpdateRate(m_state.UpdateRate);
            if (m_state.Active) m_cache.ActivateSubscription(this);
        }

        public event DataChangedEventHandler DataChanged
        {
            // Add and remove lock because Update and Refresh read the delegate on another thread.
            // They copy it to a local first, so a handler removed during a pass may still get that
            // pass's call.
            add { lock (this) { m_dataChanged += value; } }
            remove { lock (this) { m_dataChanged -= value; } }
        }

        public void Dispose()
        {
            // Deactivation comes first. Then each item that is still active returns the in-use
            // count it took; inactive items took none.
            m_cache.DeactivateSubscription(this);
            lock (this)
            {
                foreach (SubscriptionItem item in m_items.Values)
                    if (item.Item.Active) m_cache.ItemInUseCount(item.Item.ItemName, -1);
                m_items.Clear();
            }
        }

        public int GetResultFilters() { lock (this) { return m_filters; } }
        public void SetResultFilters(int filters) { lock (this) { m_filters = filters; } }
        public SubscriptionState GetState() { lock (this) { return (SubscriptionState)m_state.Clone(); } }

        public SubscriptionState ModifyState(int masks, SubscriptionState state)
        {
            bool bActive;
            lock (this)
            {
                // Only fields whose StateMask bit is set change; the rest of the state keeps its
                // value.
                if ((masks & (int)StateMask.Name) != 0) m_state.Name = state.Name;
                if ((masks & (int)StateMask.ClientHandle) != 0) m_state.ClientHandle = state.ClientHandle;
                if ((masks & (int)StateMask.Locale) != 0) m_state.Locale = state.Locale;
                if ((masks & (int)StateMask.Active) != 0) m_state.Active = state.Active;
                if ((masks & (int)StateMask.UpdateRate) != 0) m_state.UpdateRate = Cache.AdjustUpdateRate(state.UpdateRate);
                if ((masks & (int)StateMask.KeepAlive) != 0) m_state.KeepAlive = state.KeepAlive;
                if ((masks & (int)StateMask.Deadband) != 0) m_state.Deadband = state.Deadband;
                bActive = m_state.Active;
                // Any call that leaves the subscription active sets m_refresh, even if only the
                // name changed. The next Update then sends every active item, not just the changed
                // ones.
                if (bActive) m_refresh = true;
            }
            // Called outside the lock after every call, whatever the mask, with the resulting
            // Active state.
            if (bActive) m_cache.ActivateSubscription(this); else m_cache.DeactivateSubscription(this);
            return GetState();
        }

        public ItemResult[] AddItems(Item[] items)
        {
            if (items == null) throw new ArgumentNullException("items");
            lock (this)
            {
                // Results match the input index for index; a failed entry does not stop the
                // others.
                ItemResult[] results = new ItemResult[items.Length];
                for (int ii = 0; ii < items.Length; ii++)
                {
                    // Works on a copy so the caller's Item objects are left as they were; the
                    // returned result is built from the copy.
                    Item item = new Item(items[ii]);
                    results[ii] = new ItemResult(items[ii]);
                    if (item.ItemName == null || !m_cache.IsValidItem(item.ItemName))
                    {
                        results[ii].ResultID = ResultID.Da.E_UNKNOWN_ITEM_NAME;
                        continue;
                    }
                    // An item that gives no Active flag counts as active.
                    if (!item.ActiveSpecified) item.Active = true;
                    // A handle is taken only after the name check passes, so rejected names use up
                    // none.
                    item.ServerHandle = m_nextHandle++;
                    // In-use counts are kept per active item: every +1 here is matched by a -1 in
                    // ModifyItems, RemoveItems or Dispose.
                    if (item.Active) m_cache.ItemInUseCount(item.ItemName, 1);
                    // Uses the requested sampling rate, else the subscription's update rate. If
                    // the cache returns a rate of zero or less, the item's sampling fields stay as
                    // the client sent them.
                    int rate = m_cache.AdjustItemSamplingRate(item.ItemName, item.SamplingRateSpecified ? item.SamplingRate : m_state.UpdateRate);
                    if (rate > 0) { item.SamplingRate = rate; item.SamplingRateSpecified = true; }
                    SubscriptionItem subItem = new SubscriptionItem();
                    subItem.Item = item;
                    m_items[item.ServerHandle] = subItem;
                    results[ii] = new ItemResult(item);
                    results[ii].ResultID = ResultID.S_OK;
                }
                return results;
            }
        }

        public ItemResult[] ModifyItems(int masks, Item[] items)
        {
            if (items == null) throw new ArgumentNullException("items");
            lock (this)
            {
                ItemResult[] results = new ItemResult[items.Length];
                for (int ii = 0; ii < items.Length; ii++)
                {
                    // An unknown or null handle yields E_INVALIDARG and leaves the other entries
                    // in the call untouched.
                    SubscriptionItem subItem = items[ii].ServerHandle == null ? null : (SubscriptionItem)m_items[items[ii].ServerHandle];
                    if (subItem == null)
                    {
                        results[ii] = new ItemResult(items[ii]);
                        results[ii].ResultID = ResultID.E_INVALIDARG;
                        continue;
                    }
                    Item item = subItem.Item;
                    if ((masks & (int)StateMask.ClientHandle) != 0) item.ClientHandle = items[ii].ClientHandle;
                    if ((masks & (int)StateMask.ReqType) != 0) item.ReqType = items[ii].ReqType;
                    // Deadband and its flag are copied together; clearing the flag makes Changed
                    // fall back to the subscription's deadband.
                    if ((masks & (int)StateMask.Deadband) != 0) { item.Deadband = items[ii].Deadband; item.DeadbandSpecified = items[ii].DeadbandSpecified; }
                    // The in-use count moves only when Active really changes, so repeating the
                    // same value does not count twice.
                    if ((masks & (int)StateMask.Active) != 0 && items[ii].Active != item.Active)
                    {
                        item.Active = items[ii].Active;
                        m_cache.ItemInUseCount(item.ItemName, (short)(item.Active ? 1 : -1));
                        // Cleared so the item is sent on the next Collect whatever its value.
                        subItem.Sent = false;
                    }
                    results[ii] = new ItemResult(item);
                    results[ii].ResultID = ResultID.S_OK;
                }
                return results;
            }
        }

        public IdentifiedResult[] RemoveItems(ItemIdentifier[] items)
        {
            if (items == null) throw new ArgumentNullException("items");
            lock (this)
            {
                IdentifiedResult[] results = new IdentifiedResult[items.Length];
                for (int ii = 0; ii < items.Length; ii++)
                {
                    SubscriptionItem subItem = items[ii].ServerHandle == null ? null : (SubscriptionItem)m_items[items[ii].ServerHandle];
                    if (subItem == null)
                    {
                        results[ii] = new IdentifiedResult(items[ii], ResultID.E_INVALIDARG);
                        continue;
                    }
                    // The count is given back before removal, and only for active items, to keep
                    // the pairing with AddItems.
                    if (subItem.Item.Active) m_cache.ItemInUseCount(subItem.Item.ItemName, -1);
                    m_items.Remove(items[ii].ServerHandle);
                    results[ii] = new IdentifiedResult(items[ii], ResultID.S_OK);
                }
                return results;
            }
        }

        /// <summary>The item name of a subscribed item, from its server handle or its own name.</summary>
        private string ItemName(ItemIdentifier item)
        {
            // The caller holds the lock. An unknown handle falls back to the identifier's own
            // name, so Read and Write also accept items that were never added here.
            SubscriptionItem subItem = item.ServerHandle == null ? null : (SubscriptionItem)m_items[item.ServerHandle];
            return subItem != null ? subItem.Item.ItemName : item.ItemName;
        }

        public ItemValueResult[] Read(Item[] items)
        {
            if (items == null) throw new ArgumentNullException("items");
            ItemValueResult[] results = new ItemValueResult[items.Length];
            for (int ii = 0; ii < items.Length; ii++)
            {
                string name;
                // Only the handle lookup is locked; the cache read runs without the lock. A null
                // from the cache becomes E_FAIL, and an unset MaxAge is passed as 0.
                lock (this) { name = ItemName(items[ii]); }
                ItemValueResult result = m_cache.Read(name, m_state.Locale, items[ii].ReqType, items[ii].MaxAgeSpecified ? items[ii].MaxAge : 0);
                if (result == null) result = new ItemValueResult(items[ii], ResultID.E_FAIL);
                // Handles are echoed from the request, not taken from the stored item.
                result.ClientHandle = items[ii].ClientHandle;
                result.ServerHandle = items[ii].ServerHandle;
                results[ii] = result;
            }
            return results;
        }

        public IdentifiedResult[] Write(ItemValue[] items)
        {
            if (items == null) throw new ArgumentNullException("items");
            IdentifiedResult[] results = new IdentifiedResult[items.Length];
            for (int ii = 0; ii < items.Length; ii++)
            {
                string name;
                lock (this) { name = ItemName(items[ii]); }
                IdentifiedResult result = m_cache.Write(name, m_state.Locale, items[ii]);
                if (result == null) result = new IdentifiedResult(items[ii], ResultID.E_FAIL);
                result.ClientHandle = items[ii].ClientHandle;
                result.ServerHandle = items[ii].ServerHandle;
                results[ii] = result;
            }
            return results;
        }

        public IdentifiedResult[] Read(Item[] items, object requestHandle, ReadCompleteEventHandler callback, out IRequest request)
        {
            // Completes before returning: the callback runs on the caller's thread, request is
            // null, and each returned result carries its read's ResultID.
            ItemValueResult[] results = Read(items);
            request = null;
            if (callback != null) callback(requestHandle, results);
            IdentifiedResult[] accepted = new IdentifiedResult[results.Length];
            for (int ii = 0; ii < results.Length; ii++) accepted[ii] = new IdentifiedResult(results[ii], results[ii].ResultID);
            return accepted;
        }

        public IdentifiedResult[] Write(ItemValue[] items, object requestHandle, WriteCompleteEventHandler callback, out IRequest request)
        {
            IdentifiedResult[] results = Write(items);
            request = null;
            if (callback != null) callback(requestHandle, results);
            return results;
        }

        /// <summary>Reads and writes complete before they return, so nothing is left to cancel.</summary>
        public void Cancel(IRequest request, CancelCompleteEventHandler callback) { }

        public void Refresh() { lock (this) { m_refresh = true; } }

        public void Refresh(object requestHandle, out IRequest request)
        {
            request = null;
            // Sends every active item at once on the caller's thread, with the request handle.
            // m_refresh is left as it is, and an empty result raises no event.
            ItemValueResult[] values = Collect(true);
            DataChangedEventHandler handler = m_dataChanged;
            if (handler != null && values.Length > 0) handler(m_state.ClientHandle, requestHandle, values);
        }

        public void SetEnabled(bool enabled) { lock (this) { m_enabled = enabled; } }
        public bool GetEnabled() { lock (this) { return m_enabled; } }

        /// <summary>
        /// Called by the cache's thread for this subscription. Sends the values that changed since
        /// the last update once the update rate has passed; returns the time in ms to the next one.
        /// </summary>
        public int Update(long counter, int maxRate)
        {
            int updateRate;
            bool bAll;
            lock (this)
            {
                // The slower of the two rates wins: an UpdateRate of 100 with a maxRate of 500
                // gives 500.
                updateRate = Math.Max(m_state.UpdateRate, maxRate);
                // While inactive or disabled, m_lastUpdate stays put and the cache is asked to
                // call back after one full rate.
                if (!m_state.Active || !m_enabled) return updateRate;
                long elapsed = (TordeVel.HighResClock.UtcNowTicks - m_lastUpdate) / TimeSpan.TicksPerMillisecond;
                // Returns the ms still to wait: a rate of 1000 with the last send 400 ms ago gives
                // 600. A pending refresh skips the wait.
                if (elapsed < updateRate && !m_refresh) return (int)(updateRate - elapsed);
                // The time is taken as the pass starts, so the next wait is measured from the
                // start of this pass, not its end.
                m_lastUpdate = TordeVel.HighResClock.UtcNowTicks;
                bAll = m_refresh;
                m_refresh = false;
            }
            // Collect and the handler run after the lock is released, so other calls on this
            // subscription can proceed during cache reads and client callbacks.
            ItemValueResult[] values = Collect(bAll);
            DataChangedEventHandler handler = m_dataChanged;
            if (handler != null && values.Length > 0) handler(m_state.ClientHandle, null, values);
            return updateRate;
        }

        /// <summary>The values of the active items: all of them, or those that changed.</summary>
        private ItemValueResult[] Collect(bool bAll)
        {
            ArrayList changed = new ArrayList();
            SubscriptionItem[] items;
            lock (this)
            {
                // Items are copied under the lock and read without it, so an item removed
                // meanwhile can still be reported once.
                items = new SubscriptionItem[m_items.Count];
                m_items.Values.CopyTo(items, 0);
            }
            foreach (SubscriptionItem subItem in items)
            {
                Item item = subItem.Item;
                if (!item.Active) continue;
                ItemValueResult result = m_cache.Read(item.ItemName, m_state.Locale, item.ReqType, 0);
                // A failed read is skipped without touching LastValue, so the next good value is
                // compared with the last one sent.
                if (result == null || result.ResultID.Failed()) continue;
                // A change of quality alone is enough to send.
                if (!bAll && subItem.Sent && result.Quality == subItem.LastQuality && !Changed(item, subItem.LastValue, result.Value))
                    continue;
                // A clone is kept so later changes to the object the cache returned do not move
                // the baseline.
                subItem.LastValue = Opc.Convert.Clone(result.Value);
                subItem.LastQuality = result.Quality;
                subItem.Sent = true;
                result.ClientHandle = item.ClientHandle;
                result.ServerHandle = item.ServerHandle;
                changed.Add(result);
            }
            return (ItemValueResult[])changed.ToArray(typeof(ItemValueResult));
        }

        /// <summary>True when the value differs by more than the deadband (percent of the EU range).</summary>
        private bool Changed(Item item, object lastValue, object value)
        {
            // Equal values never count as a change. With no deadband, a null on either side, or an
            // array value, any difference counts.
            if (Opc.Convert.Compare(lastValue, value)) return false;
            float deadband = item.DeadbandSpecified ? item.Deadband : m_state.Deadband;
            if (deadband <= 0 || lastValue == null || value == null || value.GetType().IsArray) return true;
            try
            {
                // The threshold is |HIGHEU - LOWEU| * deadband / 100, measured from the last value
                // sent, so small steps add up. With a range of 0..200 and 5 % the threshold is 10:
                // a move from 50 to 58 is held back, then 61 is sent.
                double high = System.Convert.ToDouble(m_cache.ReadProperty(item.ItemName, Property.HIGHEU));
                double low = System.Convert.ToDouble(m_cache.ReadProperty(item.ItemName, Property.LOWEU));
                double diff = System.Convert.ToDouble(value) - System.Convert.ToDouble(lastValue);
                return Math.Abs(diff) > Math.Abs(high - low) * deadband / 100;
            }
            catch (Exception)
            {
                // Missing or non-numeric EU limits or values count as a change.
                return true;
            }
        }
    }
}
