/*
 * Gathers the names of every item under the server's PELRAVEL_Internals/CommStatus folder tree.
 * GetStatusItems stores the server in the static field, writes 1 to the EnableSpecialBrowse item,
 * and calls Browse. Browse walks subfolders recursively through that field and adds leaf item
 * names to one shared list. GetStatusItems then writes 0 back, but only if the enabling write
 * succeeded, and wraps each name in an ItemIdentifier.
 */
using System;
using System.Collections;

using TordeVel;
using Opc;
using Opc.Da;

namespace GALMEVIA
{
    class ComStatusUtil
    {
        #region Variables

        /// <summary>
        /// Shared by both methods. GetStatusItems overwrites it on each call, so Browse only works
        /// after GetStatusItems has set it.
        /// </summary>
        private static Opc.Da.Server m_Server = null;

        #endregion

        #region Constructor

        internal ComStatusUtil()
        {
        }

        #endregion

        #region Browsing

        //Get all the items under PELRAVEL_Internals>>CommStatus tree
        internal static ArrayList[] GetStatusItems(Opc.Da.Server Server)
        {
            // Two slots. Only slot 0 is filled with identifiers; slot 1 is created empty alongside
            // it.
            ArrayList[] CommStatusItems = new ArrayList[2];
            BrowseFilters localFilters = null;
            ArrayList arrayList = null;
            bool specialBrowse_Failed = false;
            bool browseSuccess = false;

            m_Server = Server;

            try
            {
                if (Server == null)
                {
                    return null;
                }

                //Enable the Special
                ItemValue[] values = new ItemValue[1];
                values[0] = new ItemValue();
                values[0].ItemName = "PELRAVEL_Internals/EnableSpecialBrowse";
                values[0].ItemPath = null;
                values[0].Quality = Quality.Good;
                // The handle is the item name's hash, so the same name always gets the same
                // handle.
                values[0].ClientHandle = values[0].ItemName.GetHashCode();
                values[0].Value = (int)1; //Enable all browses to be Full
                IdentifiedResult[] results;
                results = m_Server.Write(values);


                // This flag decides later whether the disable write is sent.
                if (results == null || results.Length < 0 || !results[0].ResultID.Succeeded())
                {

                    specialBrowse_Failed = true;
                }

                //Ignore tag values
                localFilters = new BrowseFilters();
                localFilters.ReturnAllProperties = false;
                localFilters.ReturnPropertyValues = false;
                localFilters.PropertyIDs = null;

                // A null element makes Browse start at the PELRAVEL_Internals/CommStatus root.
                browseSuccess = Browse(null, ref arrayList, localFilters);

                if (!specialBrowse_Failed)
                {
                    values[0].Value = (int)0; //Disable all browses
                    results = m_Server.Write(values);
                }

                // If the browse failed or found no items, both slots stay null. The array itself
                // is still returned, not null.
                if (browseSuccess && arrayList != null && arrayList.Count > 0)
                {
                    CommStatusItems[0] = new ArrayList();
                    CommStatusItems[1] = new ArrayList();

                    foreach (string arrListStr in arrayList)
                    {
                        Opc.ItemIdentifier item = new Opc.ItemIdentifier();
                        item.ItemName = arrListStr;
                        item.ItemPath = null;
                        item.ClientHandle = arrListStr.GetHashCode();

                        CommStatusItems[0].Add(item);
                    }
                }

                return CommStatusItems;
            }
            catch (Exception e)
            {
                // Any exception, including one thrown between the enable and disable writes, ends
                // here. The disable write is then not sent and the method returns null.
                DebugInfo.AddMessageToLogFile(Definitions.DBG_OUTPUT_ERROR, "(NI-CS2) Exception: " + e.Message);

            }

            return null;
        }
        //Browse the CommStatus tree and got itemids for each item
        static bool Browse(Opc.Da.BrowseElement browseElement, ref ArrayList CommStatusItems, BrowseFilters filters)
        {
            try
            {
                #region Folder Browsing

                BrowseElement element = null;

                ItemIdentifier ItemId = null;
                if (browseElement != null)
                {
                    element = browseElement;
                    // A child folder is browsed by its own path and name.
                    ItemId = new ItemIdentifier(element.ItemPath, element.ItemName);
                }
                else
                {
                    ItemId = new ItemIdentifier(null, "PELRAVEL_Internals/CommStatus");
                }

                #region Browse Server
                BrowsePosition position = null;

                BrowseElement[] children;
                children = m_Server.Browse(ItemId, filters, out position);

                if (children != null)
                {
                    foreach (BrowseElement child in children)
                    {
                        if (child.IsItem)
                        {
                            // The list is created on the first item, so a caller's null list stays
                            // null when the tree has no items.
                            if (CommStatusItems == null)
                            {
                                CommStatusItems = new ArrayList();
                            }
                            CommStatusItems.Add(child.ItemName);
                        }
                        else
                        {
                            // The recursive result is ignored. A failing subfolder is logged, and
                            // the outer call still returns true with whatever names were already
                            // collected.
                            Browse(child, ref CommStatusItems, filters);
                        }
                    }
                }
                #endregion

                #endregion
            }
            catch (Exception exc)
            {
                DebugInfo.AddMessageToLogFile(Definitions.DBG_OUTPUT_ERROR, "(NI-CS22) CommStatus Exception: " + exc.Message);
                // False covers only an exception at this level. Callers can then treat the list as
                // incomplete.
                return false;
            }
            return true;
        }

        #endregion
    }
}
