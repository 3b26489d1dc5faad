/*
 * Keeps a cache of OPC DA values for a set of batch items, keyed by item name. Init keeps only the
 * item IDs for which NICEUTILS.GetPID returns a positive number and subscribes to them through
 * OPCUTILS.CreateSubscription. It then reads each item's MSIPID property to add PID-to-name
 * entries and seeds the value table with an empty result per item. After that, OnDataChanged
 * replaces those entries as the server reports changes, so Values holds nothing until Init has
 * succeeded.
 */
using System;
using System.Collections;

using Opc;
using Opc.Da;
using Convert = System.Convert;

using TordeVel;

namespace GALMEVIA
{
    /// <summary>
    /// Summary description for PELRAVELBatchClass.
    /// </summary>
    internal class PELRAVELBatchClass
    {
        /// <summary>
        /// Stays null until Init creates a subscription.
        /// </summary>
        private Subscription m_Subscription = null; //		Used for connection with batches	
        private Opc.Da.Server m_Server;
        /// <summary>
        /// After Init this maps a uint PID to its item name; NICEUTILS.GetPID also receives this
        /// table when filtering IDs.
        /// </summary>
        private Hashtable m_PIDs = new Hashtable();
        private DateTime m_LasttimeHisValues = DateTime.Now;
        /// <summary>
        /// Maps item name to its latest ItemValueResult.
        /// </summary>
        private Hashtable m_Values = new Hashtable();

        internal PELRAVELBatchClass(Opc.Da.Server server)
        {
            m_Server = server;
        }
        /// <summary>
        /// Initializes a subscription 
        /// </summary>
        internal bool Init(string[] ItemIDs)
        {
            try
            {
                // With no server nothing can be subscribed, so Init reports failure.
                if (m_Server == null)
                    return false;

                ItemIdentifier tempItemIdentifier;
                // A single-slot array because CreateSubscription takes an array of lists; the slot
                // stays null until some ID qualifies.
                ArrayList[] itemArrayList = new ArrayList[1];
                foreach (string ItemID in ItemIDs)
                {
                    if (!string.IsNullOrEmpty(ItemID.Trim()))
                    {
                        if (NICEUTILS.GetPID(ItemID, m_PIDs) > 0)
                        {
                            tempItemIdentifier = new ItemIdentifier("", ItemID);
                            if (itemArrayList[0] == null)
                                itemArrayList[0] = new ArrayList();
                            itemArrayList[0].Add(tempItemIdentifier);
                        }
                    }
                }

                // If no ID qualified, no subscription is created and Init returns false.
                if (itemArrayList[0] != null && itemArrayList[0].Count > 0)
                {
                    m_Subscription = OPCUTILS.CreateSubscription(m_Server, 5000, itemArrayList, true, null);

                    if (m_Subscription != null)
                    {
                        m_Subscription.DataChanged += new DataChangedEventHandler(OnDataChanged);
                        if (m_Subscription.Items.Length > 0)
                        {
                            ItemPropertyCollection[] values = null;
                            // Asks the server for the MSIPID property of each subscribed item.
                            values = m_Server.GetProperties((ItemIdentifier[])m_Subscription.Items,
                                new PropertyID[] { Property.MSIPID }, true);
                            if (values.Length > 0)
                            {
                                Global.CheckProperties(values, m_Subscription);
                                // Result index is taken to match subscription item index, so the
                                // loop stops at the shorter of the two arrays.
                                for (int itemno = 0; itemno < values.Length && itemno < m_Subscription.Items.Length; itemno++)
                                {
                                    if (((ArrayList)values[itemno]).Count > 0)
                                    {
                                        if (values[itemno].ResultID.Succeeded())
                                        {
                                            // A PID is recorded only on S_OK, and a PID already
                                            // present keeps its first item name.
                                            if (values[itemno][0].ResultID == ResultID.S_OK)
                                            {
                                                uint PID = Convert.ToUInt32(values[itemno][0].Value);
                                                if (!m_PIDs.Contains(PID))
                                                    m_PIDs[PID] = ((Opc.ItemIdentifier)m_Subscription.Items[itemno]).ItemName;
                                            }
                                            // The seed entry is added even when the PID read
                                            // failed, as long as the item's overall property
                                            // result succeeded.
                                            ItemValueResult itemvalue = new ItemValueResult(
                                                (ItemIdentifier)m_Subscription.Items[itemno]);
                                            m_Values[itemvalue.ItemName] = itemvalue;
                                        }
                                    }
                                }
                            }
                            // True as soon as the subscription has items, even if no property
                            // results came back.
                            return true;
                        }
                    }
                }
            }
            catch (Exception ec)
            {
                // Any exception is logged and Init falls through to return false.
                DebugInfo.AddMessageToLogFile((short)PELRAVELMessageType.ERROR,
                    "(NI-BC77) Exception: " + ec.Message);
            }
            return false;
        }

        #region Properties

        internal Hashtable Values
        {
            get { return m_Values; }
        }

        internal Subscription BatchSubscription
        {
            get { return m_Subscription; }
        }

        internal Hashtable PIDs
        {
            get { return m_PIDs; }
            // Replacing the table changes what Init and GetPID see on the next call.
            set { m_PIDs = value; }
        }

        #endregion

        void OnDataChanged(	
            object subscriptionHandle,
            object requestHandle,
            ItemValueResult[] values)
        {
            foreach (ItemValueResult itemvalue in values)
            {
                // Results without a client handle are skipped; others overwrite the entry for that
                // item name.
                if (((ItemIdentifier)itemvalue).ClientHandle != null)
                    m_Values[itemvalue.ItemName] = itemvalue;
            }
        }
    }
}
