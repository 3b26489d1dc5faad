/*
 * Manages the items of one communication interface for an OPC DA server. It loads item definitions
 * from an ItemsInDatabase reader, registers them in the shared Cache, answers reads, writes and
 * property queries, and polls the devices on a worker thread. The interface overload of Initialize
 * runs ReadElement for each record, adds communication-status and engineering items, registers
 * everything through BuildAddressSpace, groups items into combined reads in PrepareReadOptimation,
 * and only then starts OnUpdateIfcThread. Four item tables and the per-address back-off table
 * m_DevInError are shared by the OPC-facing methods and the polling thread, and thisLock guards
 * them in most places. A communication error on one item puts its whole device address into
 * back-off for a configured time; Dispose sets a flag that ends the polling loop, waits for the
 * thread and closes the port.
 */
using System;
using System.Collections;
namespace SytaLin
{
    /// <summary>
    /// Hidden from COM. After Initialize(cache, ifcNo, reader) has run, m_IfcParam, the polling
    /// thread and the port object belong to that one interface. The item tables keep whatever
    /// earlier Initialize calls on the same instance already added to them.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class Device : IDevice, System.IDisposable
    {
        /// <summary>
        /// Leaves m_IfcNr at 0. The field initializers below create the empty tables, so each
        /// Initialize overload adds to existing collections.
        /// </summary>
        public Device()
        {
        }

        /// <summary>
        /// Returns true when the loop over interfaces completes, whatever the per-interface results
        /// were, and false only when an exception is caught. It throws ObjectDisposedException
        /// after Dispose. The nested calls take thisLock again on the same thread, which works
        /// because a C# lock is re-entrant for the thread that already holds it.
        /// </summary>
        public bool Initialize(Cache cache)
        {
            bool result;
            lock (thisLock)
            {
                if (m_disposed)
                {
                    throw new ObjectDisposedException("Device");
                }
                
                try
                {
                    // The configured separator is read first, so a null ConfigServer throws here
                    // and the method returns false through the catch. An empty or null separator
                    // falls back to a slash.
                    m_Separator = cache.ConfigServer.Separator;
                    if (String.IsNullOrEmpty(m_Separator))
                    {
                        m_Separator = "/";
                    }

                    // Tries every interface from 1 to 31. Because the reader is null, each call
                    // returns false at once.
                    for (short IfcNo = 1; IfcNo < 32; IfcNo++)
                    {
                        Initialize(cache, IfcNo, null);
                    }

                    result = true;
                }
                catch (Exception ex)
                {
                    // m_cache is set only by the other overloads, so logging here needs one of
                    // them to have run first.
                    string sMessage = ex.Message;
                    m_cache.AddMessageToLogFile(1, "(DV6) Exception: " + sMessage);
                    result = false;
                }

            }

            return result;
        }

        /// <summary>
        /// Creates a fixed set of internal items: DebugInfo, ProjectName, MaxItems, ConfigItems,
        /// LicenseState, a writable EnableSpecialBrowse switch and three string-array device lists
        /// for engineering tools. Each item is added to m_IfcItems, m_items, m_itemList and
        /// m_ItemNames only when its DeviceItem.Initialize call, which receives bPelravelSpecials,
        /// returns true. The method then registers all items with the cache and returns true. On an
        /// exception it logs and returns false, and after Dispose it throws
        /// ObjectDisposedException.
        /// </summary>
        public bool Initialize(Cache cache, ItemsInDatabase reader , bool bPelravelSpecials)
        {
            lock (thisLock)
            {
                if (m_disposed)
                {
                    throw new ObjectDisposedException("Device");
                }

                try
                {
                    // m_cache is stored before anything else so the catch below can log through
                    // it. The status-item readers and the polling loop also use this reference.
                    m_cache = cache;

                    m_Separator = cache.ConfigServer.Separator;
                    if (String.IsNullOrEmpty(m_Separator))
                    {
                        m_Separator = "/";
                    }
                    // PELRAVEL Internal Items
                    string sItemId = "PELRAVEL_Internals/DebugInfo";
                    DeviceItem devItemInt = new DeviceItem(sItemId);
                    // These internal items are registered in every lookup table, so Read, Write
                    // and the polling loop can all find them.
                    if (devItemInt.Initialize(bPelravelSpecials, m_cache, Opc.Da.accessRights.readable, typeof(System.String), 999, 0))
                    {
                        if (m_IfcItems == null)
                        {
                            m_IfcItems = new Hashtable();
                        }
                        // Assigning to a Hashtable by key replaces an entry that already exists,
                        // but ArrayList.Add appends. Running this overload twice on one instance
                        // therefore leaves one table entry and two list entries for the same ID.
                        // The same pattern repeats for every internal item below.
                        m_IfcItems[sItemId] = devItemInt;
                        m_items[sItemId] = devItemInt;
                        m_itemList.Add(devItemInt);
                        if (m_ItemNames == null)
                        {
                            m_ItemNames = new ArrayList();
                        }
                        m_ItemNames.Add(sItemId);
                    }
                    sItemId = "PELRAVEL_Internals/ProjectName";
                    devItemInt = new DeviceItem(sItemId);
                    if (devItemInt.Initialize(bPelravelSpecials, m_cache, Opc.Da.accessRights.readable, typeof(System.String), 998, 0))
                    {
                        if (m_IfcItems == null)
                        {
                            m_IfcItems = new Hashtable();
                        }
                        m_IfcItems[sItemId] = devItemInt;
                        m_items[sItemId] = devItemInt;
                        m_itemList.Add(devItemInt);
                        if (m_ItemNames == null)
                        {
                            m_ItemNames = new ArrayList();
                        }
                        m_ItemNames.Add(sItemId);
                        // ProjectName takes its value from the configuration's szName at creation
                        // time. Nothing else in this class sets it again.
                        devItemInt.SetValue(m_cache.ConfigData.szName, true);
                    }

                    sItemId = "PELRAVEL_Internals/MaxItems";
                    devItemInt = new DeviceItem(sItemId);
                    if (devItemInt.Initialize(bPelravelSpecials, m_cache, Opc.Da.accessRights.readable, (System.Int16)0, 998, 0))
                    {
                        if (m_IfcItems == null)
                        {
                            m_IfcItems = new Hashtable();
                        }
                        m_IfcItems[sItemId] = devItemInt;
                        m_items[sItemId] = devItemInt;
                        m_itemList.Add(devItemInt);
                        if (m_ItemNames == null)
                        {
                            m_ItemNames = new ArrayList();
                        }
                        m_ItemNames.Add(sItemId);
                        // MaxItems shows m_usMaxItems. ReadElement compares the item counters
                        // against this same limit before it adds a database item.
                        devItemInt.SetValue(m_cache.m_usMaxItems, true);
                    }

                    sItemId = "PELRAVEL_Internals/ConfigItems";
                    devItemInt = new DeviceItem(sItemId);
                    if (devItemInt.Initialize(bPelravelSpecials, m_cache, Opc.Da.accessRights.readable, (System.Int16)0, 998, 0))
                    {
                        if (m_IfcItems == null)
                        {
                            m_IfcItems = new Hashtable();
                        }
                        m_IfcItems[sItemId] = devItemInt;
                        m_items[sItemId] = devItemInt;
                        m_itemList.Add(devItemInt);
                        if (m_ItemNames == null)
                        {
                            m_ItemNames = new ArrayList();
                        }
                        m_ItemNames.Add(sItemId);
                        // The configured total counts both arithmetic and device items.
                        devItemInt.SetValue(m_cache.GetNoOfItems(false) + m_cache.GetNoOfItems(true), true);
                    }
                    
                    sItemId = "PELRAVEL_Internals/LicenseState";
                    devItemInt = new DeviceItem(sItemId);
                    if (devItemInt.Initialize(bPelravelSpecials, m_cache, Opc.Da.accessRights.readable, typeof(System.Int16), 998, 0))
                    {
                        if (m_IfcItems == null)
                        {
                            m_IfcItems = new Hashtable();
                        }
                        m_IfcItems[sItemId] = devItemInt;
                        m_items[sItemId] = devItemInt;
                        m_itemList.Add(devItemInt);
                        if (m_ItemNames == null)
                        {
                            m_ItemNames = new ArrayList();
                        }
                        m_ItemNames.Add(sItemId);
                        // LicenseState is filled once from the cache's m_License when the item is
                        // created.
                        devItemInt.SetValue(m_cache.m_License, true);
                    }
                    
                    sItemId = "PELRAVEL_Internals/EnableSpecialBrowse";
                    DeviceItem devItemWrInt = new DeviceItem(sItemId);
                    // EnableSpecialBrowse is the only item in this overload created with
                    // read-write access. No initial value is set here, so it holds whatever
                    // DeviceItem.Initialize gave it.
                    if (devItemWrInt.Initialize(bPelravelSpecials, m_cache, Opc.Da.accessRights.readWritable, (System.Int16)0, 998, 0))
                    {
                        if (m_IfcItems == null)
                        {
                            m_IfcItems = new Hashtable();
                        }
                        m_IfcItems[sItemId] = devItemWrInt;
                        m_items[sItemId] = devItemWrInt;
                        m_itemList.Add(devItemWrInt);
                        if (m_ItemNames == null)
                        {
                            m_ItemNames = new ArrayList();
                        }
                        m_ItemNames.Add(sItemId);
                    }

                    sItemId = "PELRAVEL_Internals/ISO1745Devices";
                    DeviceItem devIso1745Int = new DeviceItem(sItemId);
                    if (devIso1745Int.Initialize(bPelravelSpecials, m_cache, Opc.Da.accessRights.readable, typeof(string[]), 999, 0))
                    {
                        if (m_IfcItems == null)
                        {
                            m_IfcItems = new Hashtable();
                        }
                        m_IfcItems[sItemId] = devIso1745Int;
                        m_items[sItemId] = devIso1745Int;
                        m_itemList.Add(devIso1745Int);
                        if (m_ItemNames == null)
                        {
                            m_ItemNames = new ArrayList();
                        }
                        m_ItemNames.Add(sItemId);
                        // The engineering-tool device lists are filled by protocol selector: 0, 5
                        // and 6.
                        if (reader != null) devIso1745Int.SetValue(reader.GetDevicesForEngTool((short)ENUM.GSD.GSD_ISO1745), true);
                    }

                    sItemId = "PELRAVEL_Internals/ModbusDevices";
                    DeviceItem devModbusInt = new DeviceItem(sItemId);
                    if (devModbusInt.Initialize(bPelravelSpecials, m_cache, Opc.Da.accessRights.readable, typeof(string[]), 999, 0))
                    {
                        if (m_IfcItems == null)
                        {
                            m_IfcItems = new Hashtable();
                        }
                        m_IfcItems[sItemId] = devModbusInt;
                        m_items[sItemId] = devModbusInt;
                        m_itemList.Add(devModbusInt);
                        if (m_ItemNames == null)
                        {
                            m_ItemNames = new ArrayList();
                        }
                        m_ItemNames.Add(sItemId);
                        if (reader != null) devModbusInt.SetValue(reader.GetDevicesForEngTool((short)ENUM.GSD.GSD_MODBUS), true);
                    }

                    sItemId = "PELRAVEL_Internals/KS108Devices";
                    DeviceItem devKS108Int = new DeviceItem(sItemId);
                    if (devKS108Int.Initialize(bPelravelSpecials, m_cache, Opc.Da.accessRights.readable, typeof(string[]), 999, 0))
                    {
                        if (m_IfcItems == null)
                        {
                            m_IfcItems = new Hashtable();
                        }
                        m_IfcItems[sItemId] = devKS108Int;
                        m_items[sItemId] = devKS108Int;
                        m_itemList.Add(devKS108Int);
                        if (m_ItemNames == null)
                        {
                            m_ItemNames = new ArrayList();
                        }
                        m_ItemNames.Add(sItemId);
                        if (reader != null) devKS108Int.SetValue(reader.GetDevicesForEngTool((short)ENUM.GSD.GSD_MODBUS_KS108), true);
                    }
 
                    // Registers every item in m_itemList, including items added by earlier calls
                    // on this instance. Items already in the cache are therefore passed to
                    // AddItemAndLink and AddPid a second time.
                    BuildAddressSpace(cache);
                    return true;
                }
                catch (Exception ex)
                {
                    string sMessage = ex.Message;
                    m_cache.AddMessageToLogFile(1, "(DV7) Exception: " + sMessage);
                    return false;
                }
            }
        }

        /// <summary>
        /// Loads one interface from the database and, if it has items, brings it to the running
        /// state. A null reader returns false after only storing the cache reference; this is the
        /// path Initialize(cache) takes for each interface. With a reader the order of steps
        /// matters. Items are read first, because their device addresses decide which status items
        /// exist. Interface parameters come next, because the special items and the read grouping
        /// need them. The address space is then rebuilt, and the thread starts last, after all
        /// tables are filled.
        /// </summary>
        public bool Initialize(Cache cache, short ifcNo, ItemsInDatabase reader)
        {
            // prevent two threads with different locales from initializing 
            // simulataneously.
            lock (thisLock)
            {
                if (m_disposed)
                {
                    throw new ObjectDisposedException("Device");
                }

                // set thread to english culture for startup.
                System.Globalization.CultureInfo previousCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
                // A fixed en-US culture keeps number and date parsing of the configuration stable.
                // The previous culture is restored in finally.
                System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-US");

                try
                {
                    // oldIfcNo also serves as the interface-in-use flag. It stays 0 unless at
                    // least one record was read, and 0 makes every later step that depends on the
                    // interface skip.
                    short oldIfcNo = 0;
                    int noOfReadElements = 0;
                    m_cache = cache;
                    if (reader != null)
                    {
                        // Reading starts only when the item query for this interface opens and
                        // returns data. The loop ends when DataAvailable turns false, which
                        // includes the case where ReadElement moves the reader to the end after
                        // the item limit is reached.
                        if (reader.OpenReaderForItemWithInterface(ifcNo) && reader.DataAvailable())
                        {
                            oldIfcNo = ifcNo;
                            while (reader.DataAvailable())
                            {
                                // ReadElement returns true for every record it consumes, even when
                                // DeviceItem.Initialize rejects the item. It returns false only at
                                // the item limit or when no data is left, so noOfReadElements
                                // counts records rather than registered items.
                                if (ReadElement(reader, ifcNo))
                                {
                                    noOfReadElements++;
                                }
                            }
                        }

                        // An interface with no items that could be read is treated as unused: no
                        // parameters, no status items and no thread.
                        if (noOfReadElements == 0)
                        {
                            oldIfcNo = 0;
                        }

                        // Close(0) runs even when the open failed or returned no data.
                        reader.Close(0);
                        // The address space is built a second time after the special and status
                        // items are added, so that they are included.
                        BuildAddressSpace(cache);

                        short noOfIFCs = 32;
                        // A new IFCPARAMETER replaces any earlier one. For an unused interface
                        // nothing below fills it.
                        m_IfcParam = new IFCPARAMETER();
                        // Interface numbers are valid from 1 to 32. m_DevInError has 33 slots, so
                        // they can be used as direct indexes.
                        if (oldIfcNo > 0 && oldIfcNo <= noOfIFCs)
                        {
                            if (reader.OpenReaderForInterface(oldIfcNo))
                            {
                                // GetInterfaceParameter fills m_IfcParam through ref. Nr is then
                                // overwritten with the interface number, because
                                // PrepareReadOptimation matches items against m_IfcParam.Nr before
                                // handing them these parameters.
                                reader.GetInterfaceParameter(oldIfcNo, ref m_IfcParam);
                                reader.Close(0);
                                m_IfcParam.Nr = (byte)oldIfcNo;
                                // The communication object is chosen from the protocol family and
                                // kept in m_IfcParam. Every item that receives these parameters
                                // refers to this one object, and CheckForClosingComport closes it
                                // by its type.
                                m_IfcParam.ComClass = GetComInterfaceClass(m_IfcParam.Protokoll);
                                cache.CheckIfcType(m_IfcParam.Protokoll);
                                // Both helpers create an item only for certain protocols and
                                // return with no effect for the others. They must run after Nr and
                                // ComClass are set, because they copy ifcParam into the new item.
                                CreateSpecialEngToolItem(m_IfcParam.Protokoll, (byte)oldIfcNo, m_IfcParam);
                                CreateSpecialProgrammerItem(m_IfcParam.Protokoll, (byte)oldIfcNo, m_IfcParam);
                            }

                            // One CommStatus item is made for each device address seen while
                            // reading the items.
                            foreach (short nAddr in new ArrayList(m_DevInError[oldIfcNo].Device.Keys))
                            {
                                // The key collection is copied into a new ArrayList before the
                                // loop, because CreateCommStatusItem may assign to this same
                                // Hashtable for arithmetic interfaces. Changing a Hashtable while
                                // its Keys are being enumerated makes the enumerator throw.
                                CreateCommStatusItem((byte)oldIfcNo, (short)nAddr, m_IfcParam.Protokoll);
                            }
                        }

                        // This registration picks up the status and special items created just
                        // above. Items that were registered earlier are passed to the cache again.
                        BuildAddressSpace(cache);
                        // Grouping runs after all items exist, so that special items are visible
                        // and can be excluded by name.
                        PrepareReadOptimation();

                        if (oldIfcNo > 0 && oldIfcNo <= noOfIFCs)
                        {
                            // The thread is created with default settings, so it is a foreground
                            // thread and keeps the process alive until its loop ends. Dispose ends
                            // it by setting m_disposed and joining. The thread's name carries the
                            // interface number into OnUpdateIfcThread, so the name format here
                            // must match the parsing there.
                            updThreads = new System.Threading.Thread(OnUpdateIfcThread);
                            updThreads.Name = "IFC" + oldIfcNo.ToString();
                            updThreads.Start();
                        }

                        // true is returned for every non-null reader that reaches this point
                        // without an exception, including when the interface turned out to be
                        // unused.
                        return true;
                    }
                    else return false;
                }
                catch (Exception ex)
                {
                    string sMessage = ex.Message;
                    m_cache.AddMessageToLogFile(1, "(DV8) Exception: " + sMessage);
                    return false;
                }
                finally
                {
                    System.Threading.Thread.CurrentThread.CurrentCulture = previousCulture;
                }
            }
        }

        /// <summary>
        /// The flag is set under thisLock. The polling thread checks it under the same lock before
        /// each item update, so it either finishes its current update first or sees the flag at its
        /// next check. Join is skipped when Dispose runs on the polling thread itself, because a
        /// thread that joins itself never returns. The finalizer is not suppressed, so
        /// CheckForClosingComport can run again later; after a successful close the port handle is
        /// -1 and that second call closes nothing.
        /// </summary>
        public void Dispose()
        {
            lock (thisLock)
            {
                m_disposed = true;
            }
            // The polling thread leaves its loop on the flag; then the port is closed.
            if (updThreads != null && updThreads != System.Threading.Thread.CurrentThread)
                updThreads.Join();
            CheckForClosingComport();
        }

        /// <summary>
        /// The finalizer closes the port of a device that was not disposed. Dispose ends the
        /// polling thread and closes the port itself.
        /// </summary>
        ~Device()
        {
            // Runs on the finalizer thread and takes no lock. It only sets the flag and closes the
            // port.
            m_disposed = true;
            CheckForClosingComport();
        }

        /// <summary>
        /// Called once by the internal-items overload and twice during interface initialization. It
        /// returns true whenever the loop completes, and an exception from the cache propagates to
        /// the caller.
        /// </summary>
        public bool BuildAddressSpace(Cache cache)
        {
            lock (thisLock)
            {
                foreach (DeviceItem item in m_itemList)
                {
                    // add item to address space and browser.
                    cache.AddItemAndLink(item.ItemID, this);

                    // add item to pid index.
                    cache.AddPid(item);
                }
                return true;
            }
        }

        /// <summary>
        /// Removes each item of this device from the cache's address space by ID only. The cache's
        /// PID index and this object's own tables are left as they are, so IsKnownItem still
        /// reports the items afterwards.
        /// </summary>
        public void ClearAddressSpace(Cache cache)
        {
            lock (thisLock)
            {
                foreach (DeviceItem item in m_itemList)
                {
                    // remove item from address space
                    cache.RemoveItemAndLink(item.ItemID);
                }                
            }
        }

        /// <summary>
        /// Looks the ID up in m_items, which holds database, internal, special and status items.
        /// </summary>
        public bool IsKnownItem(string itemID)
        {
            lock (thisLock)
            {
                return m_items.Contains(itemID);
            }
        }

        /// <summary>
        /// m_ItemsPids is filled only by ReadElement. This lookup therefore finds database items
        /// and never the internal, special or status items created in this class.
        /// </summary>
        public bool IsKnownItem(uint uiPid)
        {
            lock (thisLock)
            {
                return m_ItemsPids.Contains(uiPid);
            }
        }

        /// <summary>
        /// For an unknown ID the caller gets the empty collection built here, with
        /// E_UNKNOWN_ITEM_NAME. For a known ID that collection is discarded and the item builds its
        /// own. The null check relies on the Hashtable indexer returning null for a missing key.
        /// </summary>
        public Opc.Da.ItemPropertyCollection GetAvailableProperties(string itemID, bool returnValues)
        {
            lock (thisLock)
            {
                Opc.Da.ItemPropertyCollection properties = new Opc.Da.ItemPropertyCollection();

                properties.ItemName = itemID;
                properties.ItemPath = null;
                properties.ResultID = Opc.ResultID.S_OK;
                properties.DiagnosticInfo = null;

                DeviceItem devItem = (DeviceItem)m_items[itemID];

                if (devItem == null)
                {
                    properties.ResultID = Opc.ResultID.Da.E_UNKNOWN_ITEM_NAME;
                    return properties;
                }

                return devItem.GetAvailableProperties(returnValues);
            }
        }

        /// <summary>
        /// Uses the same lookup as the overload above, but passes only the requested property IDs
        /// on to the item.
        /// </summary>
        public Opc.Da.ItemPropertyCollection GetAvailableProperties(string itemID, Opc.Da.PropertyID[] propertyIDs, bool returnValues)
        {
            lock (thisLock)
            {
                Opc.Da.ItemPropertyCollection properties = new Opc.Da.ItemPropertyCollection();

                properties.ItemName = itemID;
                properties.ItemPath = null;
                properties.ResultID = Opc.ResultID.S_OK;
                properties.DiagnosticInfo = null;

                DeviceItem devItem = (DeviceItem)m_items[itemID];

                if (devItem == null)
                {
                    properties.ResultID = Opc.ResultID.Da.E_UNKNOWN_ITEM_NAME;
                    return properties;
                }

                return devItem.GetAvailableProperties(propertyIDs, returnValues);
            }
        }

        /// <summary>
        /// Reads the specified communication status item.
        /// </summary>
        /// <param name="itemID">The item ID.</param>
        /// <param name="propertyID">The property ID.</param>
        /// <returns>null if it isn't a Communication status itemn, otherwise the item's value.</returns>
        private Opc.Da.ItemValueResult CheckForCommStatusItem(string itemID, Opc.Da.PropertyID propertyID)
        {
            const string commStatusPath = "PELRAVEL_Internals/CommStatus/IFC_";

            try
            {
                // Only the VALUE property of a status item is answered here. Every other request
                // returns null and continues on the normal Read path.
                if (propertyID != Opc.Da.Property.VALUE)
                {
                    return null;
                }

                if (String.IsNullOrEmpty(itemID) || itemID.IndexOf(commStatusPath) == -1)
                {
                    return null;
                }

                Opc.Da.ItemValueResult result = new Opc.Da.ItemValueResult();

                result.ItemName = itemID;
                result.ItemPath = null;
                result.ResultID = Opc.ResultID.S_OK;
                result.DiagnosticInfo = null;

                // This lookup runs under commStatusLock only, not under thisLock, so it can
                // proceed while the polling thread holds thisLock for a device update.
                DeviceItem devItem = (DeviceItem)m_items[itemID];

                if (devItem == null)
                {
                    result.ResultID = Opc.ResultID.Da.E_UNKNOWN_ITEM_NAME;
                    return result;
                }

                result.Value = devItem.Value;
                result.Quality = devItem.Quality;
                result.QualitySpecified = true;
                result.Timestamp = devItem.TimeStamp;
                result.TimestampSpecified = true;
                result.DiagnosticInfo = null;

                return result;

            }
            catch { }

            // null is also returned when anything above throws. A failure here therefore hands the
            // request to the normal Read path without logging.
            return null;
        }

        /// <summary>
        /// Reads the value of the item/Property.
        /// </summary>
        /// <param name="itemID">The item.</param>
        /// <param name="propertyID">The property.</param>
        /// <returns>The value and quality.</returns>
        public Opc.Da.ItemValueResult Read(string itemID, Opc.Da.PropertyID propertyID)
        {
            //if it is a communication status item, get a snapshot.
            lock (commStatusLock)
            {
                // Status items are answered from their stored value without taking thisLock. A
                // null result means the request is not a status VALUE read, and it continues
                // below.
                Opc.Da.ItemValueResult item = CheckForCommStatusItem(itemID, propertyID);

                if (null != item)
                {
                    return item;
                }
            }

            lock (thisLock)
            {
                Opc.Da.ItemValueResult result = new Opc.Da.ItemValueResult();

                result.ItemName = itemID;
                result.ItemPath = null;
                result.ResultID = Opc.ResultID.S_OK;
                result.DiagnosticInfo = null;

                DeviceItem devItem = (DeviceItem)m_items[itemID];

                if (devItem == null)
                {
                    result.ResultID = Opc.ResultID.Da.E_UNKNOWN_ITEM_NAME;
                    return result;
                }

                // avoid reading data value if communication is broken.
                // also avoids write operations in the case of Modbus RS232/485/TCPIP, where the previous write
                // value is returned for the read item.
                if (propertyID == Opc.Da.Property.VALUE)
                {
                    // While the device is in back-off, the stored error result is returned instead
                    // of a device read.
                    if (CheckDeviceComError(devItem.DeviceAddress, devItem.IfcNr))
                    {
                        const string commStatusPath = "PELRAVEL_Internals/CommStatus/IFC_";

                        if (devItem.ItemID.IndexOf(commStatusPath) == -1)
                        {
                            // The item is set from the device's stored DEVICECOMERROR entry, and
                            // the cache's last value is refreshed from the item. Clients that read
                            // through either path then see the same error quality.
                            devItem.SetItemToComError((DEVICECOMERROR)m_DevInError[devItem.IfcNr].Device[devItem.DeviceAddress]);
                            m_cache.WriteLastValue(devItem);
                        }

                        // The result is built from the item's state as just set, with no device
                        // access.
                        return devItem.MakeReadResult();
                    }
                }

                bool limitBits_Old = false; // false = no change in Quality and Value
                // For VALUE the item's own Read performs the device access. It reports through
                // limitBits_Old whether quality or value changed, and the back-off handling below
                // depends on that flag.
                result = devItem.Read(propertyID, ref limitBits_Old);

                Opc.Da.Quality qualitytemp = devItem.Quality;

                // limitBits_Old is true when Read reports a change in quality or value. Only a
                // change moves the device into error or out of it.
                if (COMMERRORS.Check(qualitytemp.VendorBits))
                {
                    // Example: an item goes from good to a communication error. Read reports a
                    // change, so the whole device address enters back-off. A second failing read
                    // of an item that has already failed reports no change and leaves the stored
                    // retry time as it was.
                    if (((propertyID == Opc.Da.Property.VALUE) && (limitBits_Old != false)))
                    {
                        // change of Quality situation: all items of device go in comm error mode!
                        SetDeviceComError(devItem);
                    }
                }
                else if (!COMMERRORS.Check(devItem.Quality.VendorBits))
                {
                    if (propertyID == Opc.Da.Property.VALUE)
                    {
                        if (limitBits_Old)
                        {
                            ResetDeviceComError(devItem);
                        }
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Uses the same lookup and back-off handling as Read, with two differences. A refused
        /// write returns the item's stored write result. The back-off is also cleared after every
        /// VALUE write whose quality shows no communication error, without waiting for a change.
        /// </summary>
        public Opc.IdentifiedResult Write(string itemID, Opc.Da.PropertyID propertyID, Opc.Da.ItemValue value)
        {
            lock (thisLock)
            {
                DeviceItem devItem = (DeviceItem)m_items[itemID];

                if (devItem == null)
                {
                    return new Opc.IdentifiedResult(itemID, Opc.ResultID.Da.E_UNKNOWN_ITEM_NAME);
                }

                // QualityStatus-Modbus Note: avoid write data value if communication is broken.
                if (propertyID == Opc.Da.Property.VALUE)
                {
                    // Writes to a device in back-off are refused with the stored result. Status
                    // items stay writable.
                    if (CheckDeviceComError(devItem.DeviceAddress, devItem.IfcNr))
                    {
                        const string commStatusPath = "PELRAVEL_Internals/CommStatus/IFC_";

                        if (devItem.ItemID.IndexOf(commStatusPath) == -1)
                        {
                            return devItem.MakeWriteResult();
                        }
                    }
                }

                // The item performs the write itself. Its quality afterwards decides whether the
                // device enters or leaves back-off.
                Opc.IdentifiedResult result = devItem.Write(propertyID, value);

                Opc.Da.Quality qualitytemp = devItem.Quality;
                if (COMMERRORS.Check(qualitytemp.VendorBits))
                {
                    if (propertyID == Opc.Da.Property.VALUE)
                    {
                        // change of Quality situation: all items of device go in comm error mode!
                        SetDeviceComError(devItem);
                    }
                }
                else if (!COMMERRORS.Check(devItem.Quality.VendorBits))
                {
                    if (propertyID == Opc.Da.Property.VALUE)
                    {
                        ResetDeviceComError(devItem);
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Takes no lock, unlike the other lookups. For an unknown ID the ref argument keeps the
        /// value the caller passed in.
        /// </summary>
        public Opc.ResultID GetDeviceItem(string itemID, ref DeviceItem devItem)
        {
            DeviceItem DevItem = (DeviceItem)m_items[itemID];
            if (DevItem == null)
            {
                return Opc.ResultID.Da.E_UNKNOWN_ITEM_NAME;
            }
            devItem = DevItem;
            return Opc.ResultID.S_OK;
        }

        /// <summary>
        /// Returns 0 for an unknown ID. Otherwise the count comes from the item, which interprets
        /// sAddOrRemove.
        /// </summary>
        public uint ItemInUseCounter(string itemID, short sAddOrRemove)
        {
            uint retVal;
            lock (thisLock)
            {
                DeviceItem devItem = (DeviceItem)m_items[itemID];
                if (devItem == null)
                {
                    return 0;
                }
                retVal = devItem.ItemInUseCounter(sAddOrRemove);
            }
            return retVal;
        }

        /// <summary>
        /// Returns -1 for an unknown ID; otherwise the item decides the adjusted rate. The polling
        /// loop calls the item's method directly with -9999.
        /// </summary>
        public int AdjustItemSamplingRate(string itemID, int SamplingRate)
        {
            int retVal;
            lock (thisLock)
            {
                DeviceItem devItem = (DeviceItem)m_items[itemID];
                if (devItem == null)
                {
                    return -1;
                }
                retVal = devItem.AdjustItemSamplingRate(SamplingRate);
            }
            return retVal;
        }

        /// <summary>
        /// Serves the value held in the item, with no device access and no back-off check. With
        /// bGradient the Value field carries the item's Gradient instead, while the timestamp and
        /// quality stay the item's own. QualitySpecified and TimestampSpecified are not set on this
        /// result.
        /// </summary>
        public Opc.Da.ItemValueResult GetLastReadValue(string itemID, bool bGradient)
        {
            lock (thisLock)
            {
                Opc.Da.ItemValueResult result = new Opc.Da.ItemValueResult();

                result.ItemName = itemID;
                result.ItemPath = null;
                result.ResultID = Opc.ResultID.S_OK;
                result.DiagnosticInfo = null;

                DeviceItem devItem = (DeviceItem)m_items[itemID];

                if (devItem == null)
                {
                    result.ResultID = Opc.ResultID.Da.E_UNKNOWN_ITEM_NAME;
                    return result;
                }

                result.Value = devItem.Value;
                if (bGradient)
                {
                    result.Value = devItem.Gradient;
                }
                result.Timestamp = devItem.TimeStamp;
                result.Quality = devItem.Quality;

                return result;
            }
        }

        /// <summary>
        /// Returns -1 for an unknown ID; otherwise returns the item's DeadBand.
        /// </summary>
        public float GetItemsDeadBand(string itemID)
        {
            float fRetVal;
            lock (thisLock)
            {
                DeviceItem devItem = (DeviceItem)m_items[itemID];
                if (devItem == null)
                {
                    return -1;
                }
                fRetVal = devItem.DeadBand;
            }
            return fRetVal;
        }

        public const int INIT_UPDATERATE = 30000;

        /// <summary>
        /// Set by Dispose and by the finalizer. The polling loop tests it in its while condition
        /// and again under thisLock before each item update, and each Initialize overload throws
        /// once it is set.
        /// </summary>
        private bool m_disposed = false;
        /// <summary>
        /// Item ID to DeviceItem for every item this device owns. Read, Write, the property queries
        /// and the other per-item calls look items up here.
        /// </summary>
        private Hashtable m_items = new Hashtable();
        /// <summary>
        /// PID to DeviceItem, filled only for database items. CheckForForAlarmBits walks it once
        /// per polling pass, and CheckForForAlarmBits1 finds alarm output items in it by bit
        /// number.
        /// </summary>
        private Hashtable m_ItemsPids = new Hashtable();
        /// <summary>
        /// Item ID to DeviceItem as used by the polling loop, the history methods and the
        /// status-item lookup in CheckDeviceComError. Each add site in this class writes it
        /// together with m_items.
        /// </summary>
        private Hashtable m_IfcItems = new Hashtable();
        /// <summary>
        /// Parameters of the interface loaded by the last Initialize(cache, ifcNo, reader) call,
        /// including the communication object in ComClass.
        /// </summary>
        private IFCPARAMETER m_IfcParam;
        /// <summary>
        /// The shared server cache, set by the two Initialize overloads that take a reader
        /// argument. It supplies logging, configuration, last values and alarms.
        /// </summary>
        private Cache m_cache = null;
        /// <summary>
        /// Items in creation order. BuildAddressSpace, ClearAddressSpace and PrepareReadOptimation
        /// iterate this list.
        /// </summary>
        private ArrayList m_itemList = new ArrayList();
        /// <summary>
        /// Item IDs in polling order. OnUpdateIfcThread walks this list on each pass and looks each
        /// ID up in m_IfcItems.
        /// </summary>
        private ArrayList m_ItemNames = new ArrayList();
        /// <summary>
        /// Polling thread for the loaded interface. It stays null when no interface with items was
        /// loaded.
        /// </summary>
        private System.Threading.Thread updThreads;
        /// <summary>
        /// Set only by the constructor that takes an interface number.
        /// </summary>
        private short m_IfcNr = 0;
        /// <summary>
        /// Back-off table indexed directly by interface number 1 to 32. Index 0 is not used,
        /// because the checks reject numbers below 1. Each slot's Device hashtable maps a device
        /// address to its DEVICECOMERROR entry.
        /// </summary>
        private DEVICESINERROR[] m_DevInError = new DEVICESINERROR[33];
        private string m_Separator = "/";
        /// <summary>
        /// Guards the item tables, the back-off table and each device update. Methods that hold it
        /// may call others that take it again, because Monitor locks are re-entrant.
        /// </summary>
        private object thisLock = new object();
        /// <summary>
        /// Used only around the status-item path at the start of Read, so status reads do not wait
        /// for thisLock.
        /// </summary>
        private object commStatusLock = new object();

        /// <summary>
        /// History groups by name, read by the two CheckForsavingHistoryObsolete methods. While it
        /// is null, they store nothing.
        /// </summary>
        private Hashtable m_OpcHis = null;
        /// <summary>
        /// Last history update per group name. ReadElement enters a default DateTime for groups the
        /// cache does not know.
        /// </summary>
        private Hashtable m_LastHisUpdate = new Hashtable();
        /// <summary>
        /// Maps an alarm bit to an ArrayList of item IDs. Both CheckForForAlarmBits1 methods read
        /// it.
        /// </summary>
        private Hashtable m_AlarmBits = new Hashtable();

        /// <summary>
        /// Stores the interface number in m_IfcNr. The tables are still created by the field
        /// initializers.
        /// </summary>
        public Device(short nIfcNr)
        {
            m_IfcNr = nIfcNr;
        }

        #region Reading devices and fill member variables
        /// <summary>
        /// Turns the reader's current record into a DeviceItem and registers it. Returns false when
        /// no data is left or the item limit is reached, and true otherwise, including when
        /// DeviceItem.Initialize rejects the record and nothing is registered. Besides the four
        /// item tables, it updates the cache's item counters and last values, creates the device
        /// address's back-off entry, and registers the item's alarm bits with the cache.
        /// </summary>
        private bool ReadElement(ItemsInDatabase reader, short IfcNr)
        {
            string strItemName = null;

            if (reader.DataAvailable())
            {
                // Appending to a null string yields the item ID itself, so strItemName ends up as
                // just the ID.
                strItemName += reader.GetItemID();
                DeviceItem devItem = new DeviceItem(strItemName);
                if (devItem.Initialize(reader, m_cache))
                {
                    // Arithmetic items and device items have separate counters and separate limit
                    // messages, chosen by the item's family.
                    bool bArithmIfcType = (IFCTYPE.GetFamilyType(devItem.DeviceFamily) == IFCTYPE.IFCTYPE_ARITH);

                    // When the item limit is exceeded, the reader moves to the end so the outer
                    // loop stops, and the limit is logged.
                    if (m_cache.GetNoOfItems(bArithmIfcType) > m_cache.m_usMaxItems)
                    {
                        reader.SetPosToEnd();
                        String sError = "Ifc" + IfcNr.ToString() + ": " +
                                        m_cache.GetString((bArithmIfcType) ? "TOOMANY_ARITHITEMS" : "TOOMANY_DEVITEMS", null);
                        if (!String.IsNullOrEmpty(sError))
                        {
                            // The placeholder in the localized message is replaced with the limit.
                            // A null text from GetString leaves only the "Ifc<n>: " prefix.
                            sError = sError.Replace("%*****%", m_cache.m_usMaxItems.ToString());
                        }

                        m_cache.AddMessageToLogFile(8, sError);
                        return false;
                    }

                    // The counter grows only for items that pass the limit check, so rejected
                    // records are not counted.
                    m_cache.IncreaseNoOfItems(bArithmIfcType);

                    if (m_IfcItems == null)
                    {
                        m_IfcItems = new Hashtable();
                    }
                    m_IfcItems[strItemName] = devItem;
                    m_items[strItemName] = devItem;
                    // This is the only place where items are indexed by PID.
                    m_ItemsPids[devItem.PID] = devItem;
                    // The cache gets a last-value entry for the item before polling starts.
                    m_cache.AddLastValue(devItem);
                    m_itemList.Add(devItem);
                    // Every device address gets a back-off entry that starts as bad and waiting
                    // for initial data, with a retry time of now, so it is polled at once.
                    if (m_DevInError[IfcNr].Device == null)
                    {
                        m_DevInError[IfcNr].Device = new Hashtable();
                    }
                    // The entry for an address is created only for the first item on that address.
                    // Later items on the same address reuse it.
                    m_DevInError[IfcNr].IfcNr = IfcNr;
                    if (!m_DevInError[IfcNr].Device.Contains(devItem.DeviceAddress))
                    {
                        DEVICECOMERROR devCom = new DEVICECOMERROR();
                        devCom.LastQuality = Opc.Da.Quality.Good;
                        devCom.LastQuality = Opc.Da.Quality.Bad; // Good und Bad aufruf fuer Property
                        devCom.LastQuality.QualityBits = Opc.Da.qualityBits.badWaitingForInitialData;
                        {
                            devCom.TimeOfError = TordeVel.HighResClock.UtcNow;
                            devCom.NextTimeToTry = TordeVel.HighResClock.UtcNowTicks;
                        }
                        m_DevInError[IfcNr].Device[devItem.DeviceAddress] = devCom;
                    }
                    if (m_ItemNames == null)
                    {
                        m_ItemNames = new ArrayList();
                    }
                    m_ItemNames.Add(strItemName);

                    // An item is checked against the cache's history groups only when it names a
                    // group and the cache has a group table. A known group of exactly type
                    // PELRAVELOpcHistory gets a HISCHANNEL value built here. An unknown group gets
                    // an entry in m_LastHisUpdate instead.
                    if (devItem.HisGroup != null && devItem.HisGroup.Trim() != "" && m_cache.m_HisGroups != null)
                    {
                        if (m_cache.m_HisGroups.Contains(devItem.HisGroup))
                        {
                            Object OpcHisGroup = m_cache.m_HisGroups[devItem.HisGroup];
                            if (OpcHisGroup.GetType() == typeof(PELRAVELOpcHistory))
                            {
                                TordeVel.HISCHANNEL oHC;
                                oHC = default(TordeVel.HISCHANNEL);
                                // Array values are entered as 0; any other value is converted to
                                // double.
                                if (devItem.Value.GetType().IsArray)
                                {
                                    oHC.dVal = 0;
                                }
                                else
                                {
                                    oHC.dVal = (double)Opc.Convert.ChangeType(devItem.Value, typeof(System.Double));
                                }
                                oHC.modifier = 0;
                                oHC.pid = devItem.PID;
                                oHC.quality = devItem.Quality.GetCode();
                            }
                        }
                        else
                        {
                            // new DateTime() equals DateTime.MinValue, so such a group starts as
                            // never updated.
                            m_LastHisUpdate[devItem.HisGroup] = new DateTime();
                        }
                    }

                    // Each configured limit alarm registers its bit PID and the owning item with
                    // the cache.
                    if (devItem.HiHiAlarmActive && devItem.HiHiAlarmBit > 0)
                    {
                        // The positive short bit number is cast to an unsigned key. The item ID is
                        // stored with it, so alarm flags can later be looked up per bit and item,
                        // as the SetHiHiAlarm family does.
                        m_cache.AddAlarmPid((UInt32)(devItem.HiHiAlarmBit));
                        m_cache.AddAlarmValue((UInt32)(devItem.HiHiAlarmBit), devItem.ItemID);
                    }

                    if (devItem.HiAlarmActive && devItem.HiAlarmBit > 0)
                    {
                        m_cache.AddAlarmPid((UInt32)(devItem.HiAlarmBit));
                        m_cache.AddAlarmValue((UInt32)(devItem.HiAlarmBit), devItem.ItemID);
                    }

                    if (devItem.LoAlarmActive && devItem.LoAlarmBit > 0)
                    {
                        m_cache.AddAlarmPid((UInt32)(devItem.LoAlarmBit));
                        m_cache.AddAlarmValue((UInt32)(devItem.LoAlarmBit), devItem.ItemID);
                    }

                    if (devItem.LoLoAlarmActive && devItem.LoLoAlarmBit > 0)
                    {
                        m_cache.AddAlarmPid((UInt32)(devItem.LoLoAlarmBit));
                        m_cache.AddAlarmValue((UInt32)(devItem.LoLoAlarmBit), devItem.ItemID);
                    }
                }
                return true;
            }
            return false;
        }
        #endregion

        /// <summary>
        /// Polling loop for one interface. It runs until Dispose sets the flag or the thread is
        /// aborted, and it only catches ThreadAbortException.
        /// </summary>
        private void OnUpdateIfcThread()
        {
            // Stays 1 when the thread name holds no "IFC" marker.
            short MyIfcNr = 1;
            double fMaxDelay = 0;
            // Shortest sampling rate among the active items of the current pass, reset at the
            // start of each pass. With no active items it stays at Int32.MaxValue.
            int intminRateFrequency = Int32.MaxValue;
            // Counts the items polled, within one pass, after an item whose update received data.
            // A non-zero count makes the pass loop on without sleeping and turns on bInterference.
            int intCurrentValueMsgCounter = 0;
            // True when the most recent update in this pass returned data.
            bool bItemInComm = false;
            int itemAccessTimeCounter = 0;
            double dCurrentValueAccessTime = 0;
            int intValueMsgResetCounter = -1;
            int intWriteItemsCounter = 0;
            int devInCommCounter = 0;
            // Divisor for the sleep budget: the number of active items plus 2, or 1 when no item
            // was active.
            int iUpdCounter = 1;
            long UpdThreadCycleTime = TordeVel.HighResClock.UtcNowTicks;
            // Once a pass with a non-zero intCurrentValueMsgCounter sets it, nothing in this
            // method clears it. The budget-based sleeping therefore stays on for the rest of the
            // thread's life.
            bool bInterference = false;
            long UpdItemStartTime = 0;
            TimeSpan UpdItemLockTime = new TimeSpan(0);
            // Remaining sleep budget for the current pass, in milliseconds. The per-item sleeps
            // use it up.
            double fSleepTimeUsed = 100;
            double fThreadSleepTimeDiffs = 0;
            // Per-item sleep in milliseconds. The caps below keep it at 0 or 1.
            int iCalcSleepTime = 1;
            try
            {
                String MyName = System.Threading.Thread.CurrentThread.Name;
                // A positive SleepAfterRead makes each polled item wait that long first, and it
                // overrides all the budget rules below.
                int intIfcSleepTime = m_cache.ConfigServer.SleepAfterRead;
                // The interface number is parsed back from the thread name "IFC<n>" that
                // Initialize sets.
                int pos = MyName.IndexOf("IFC");
                if (pos != -1)
                {
                    // Example: a thread named "IFC12" gives the substring "12" and MyIfcNr 12.
                    MyIfcNr = System.Convert.ToInt16(MyName.Substring(pos + 3));
                }

                // Startup delay, followed by measuring how long Sleep(1) and Sleep(0) really take,
                // for the log.
                TordeVel.HighResClock.Sleep(1000);
                // HighResClock.Sleep returns the time actually slept, and these lines log it.
                double fActualSleepTime = TordeVel.HighResClock.Sleep(1);
                m_cache.AddMessageToLogFile(16, "Sleep(1)= " + fActualSleepTime.ToString("0.000'ms'"));
                fActualSleepTime = TordeVel.HighResClock.Sleep(0);
                m_cache.AddMessageToLogFile(16, "Sleep(0)= " + fActualSleepTime.ToString("0.000'ms'"));

                // The flag is read here without the lock. The check under thisLock further down is
                // what ends a pass promptly after Dispose.
                while (!m_disposed)
                {
                    long lastUpdCycle = TordeVel.HighResClock.UtcNowTicks;
                    intCurrentValueMsgCounter = 0;
                    intminRateFrequency = Int32.MaxValue;
                    bItemInComm = false;
                    intWriteItemsCounter = 0;
                    fThreadSleepTimeDiffs = 0;
                    devInCommCounter = 0;

                    foreach (String strItem in m_ItemNames)
                    {
                        // Each name in m_ItemNames has an m_IfcItems entry, because every add site
                        // in this class writes both.
                        DeviceItem currItem = (DeviceItem)m_IfcItems[strItem];

                        // Inactive items are not counted, not slept for and not polled.
                        if (currItem.Active)
                        {
                            intWriteItemsCounter++;

                            // Set once, from the first active item. AdjustItemSamplingRate(-9999)
                            // appears to be a query, and its result is never below 1.
                            if (intValueMsgResetCounter < 0)
                            {
                                int adjSamplingRate = currItem.AdjustItemSamplingRate(-9999);
                                intValueMsgResetCounter = (adjSamplingRate > 0) ? adjSamplingRate : 1;
                            }

                            // The minimum is taken before the back-off check, so items of a device
                            // in back-off still count toward the pass's target time.
                            if (currItem.SamplingRate < intminRateFrequency)
                            {
                                intminRateFrequency = currItem.SamplingRate;
                            }

                            // Items on a device in back-off are not polled. They get the stored
                            // error quality, except status items, which keep their own value.
                            if (CheckDeviceComError(currItem.DeviceAddress, currItem.IfcNr))
                            {
                                //Ausgenommen sind die PELRAVEL-Items, die die Kommunikation verhindern.
                                const string strServicePath = "PELRAVEL_Internals/CommStatus/IFC_";
                                if (currItem.ItemID.IndexOf(strServicePath) == -1)
                                {
                                    currItem.SetItemToComError((DEVICECOMERROR)m_DevInError[currItem.IfcNr].Device[currItem.DeviceAddress]);
                                    m_cache.WriteLastValue(currItem);
                                }
                                // Counted so that the end of the pass can tell whether every
                                // active item was skipped.
                                devInCommCounter++;
                                continue;
                            }
                            else
                            {
                                if (bItemInComm)
                                {
                                    intCurrentValueMsgCounter++;
                                }

                                // Only one sleep rule applies to each item, tried in this order:
                                // the fixed SleepAfterRead; the budgeted sleep while interference
                                // is on and budget remains; 1 ms once the budget is spent; a
                                // zero-length sleep after an item that received data; and 20 ms
                                // before OPC client items.
                                if (intIfcSleepTime > 0)
                                {
                                    double fSleepTime = TordeVel.HighResClock.Sleep(intIfcSleepTime);
                                    fThreadSleepTimeDiffs += fSleepTime;
                                }
                                else if (bInterference && fSleepTimeUsed > 0)
                                {
                                    double fSleepTime = TordeVel.HighResClock.Sleep(iCalcSleepTime);
                                    fThreadSleepTimeDiffs += fSleepTime;
                                    fSleepTimeUsed -= fSleepTime;
                                    if (fSleepTimeUsed > 0)
                                    {
                                        // iUpdCounter is raised so that it stays above the number
                                        // of items counted so far in this pass. The remaining
                                        // budget is then divided by it.
                                        if (intWriteItemsCounter + 2 > iUpdCounter)
                                        {
                                            iUpdCounter = intWriteItemsCounter + 2;
                                        }

                                        // Example: 50 ms of budget left and 8 items so far give an
                                        // iUpdCounter of at least 10, and floor(50 / 10) = 5,
                                        // which is capped to 1. With 5 ms left the result is 0, so
                                        // the next item does not sleep at all.
                                        iCalcSleepTime = Convert.ToInt32(
                                            Math.Floor((double)fSleepTimeUsed / iUpdCounter));
                                        if (iCalcSleepTime > 1) iCalcSleepTime = 1;
                                    }
                                    else
                                        iCalcSleepTime = 0;
                                }
                                else if (bInterference)
                                {
                                    // Interference is on but the budget is spent. Each item still
                                    // waits 1 ms, and the budget falls further below zero.
                                    double fSleepTime = TordeVel.HighResClock.Sleep(1);
                                    fThreadSleepTimeDiffs += fSleepTime;
                                    fSleepTimeUsed -= fSleepTime;
                                }
                                else if (!bInterference && bItemInComm != false)
                                {
                                    // A zero-length sleep follows an item whose update received
                                    // data.
                                    double fSleepTime = TordeVel.HighResClock.Sleep(0);
                                    fThreadSleepTimeDiffs += fSleepTime;
                                }
                                else if (currItem.DeviceFamily == IFCTYPE.IFCTYPE_OPC_CLIENT
                                    || currItem.DeviceFamily == IFCTYPE.IFCTYPE_OPC_HDA_CLIENT)
                                {
                                    // OPC client items wait 20 ms before each update when no
                                    // earlier rule applied.
                                    double fSleepTime = TordeVel.HighResClock.Sleep(20);
                                    fThreadSleepTimeDiffs += fSleepTime;
                                }

                                // Taken before the lock, so the logged LockTime includes the time
                                // spent waiting for thisLock.
                                UpdItemStartTime = TordeVel.HighResClock.UtcNowTicks;
                                lock (thisLock)
                                {
                                    // Leaving under the lock after Dispose ends the item loop.
                                    // The outer while loop then ends on the same flag.
                                    if (m_disposed)
                                    {
                                        break;
                                    }

                                    try
                                    {
                                        // Active is checked again under the lock, because it can
                                        // change while the thread waits for the lock.
                                        if (currItem.Active)
                                        {
                                            UpdItemLockTime = TordeVel.HighResClock.CalcUtcTimeSpan(UpdItemStartTime);
                                            m_cache.AddMessageToLogFile(32, "IFC= " + MyIfcNr.ToString() + "; Update, LockTime= " +
                                                UpdItemLockTime.TotalMilliseconds.ToString("0.000'ms'") + " ; Item= " + currItem.ItemID);

                                            long lStartTime = TordeVel.HighResClock.UtcNowTicks;
                                            // The update runs under thisLock, so Read, Write and
                                            // the property calls on this device wait until it
                                            // ends.
                                            short sUpdateRetVal = currItem.Update(MyIfcNr);

                                            // The time of the update itself is logged only when
                                            // DebugOutputMode has the bit value 32 set.
                                            if ((m_cache.ConfigServer.DebugOutputMode & 32) == 32)
                                            {
                                                TimeSpan updateTime2 = TordeVel.HighResClock.CalcUtcTimeSpan(lStartTime);
                                                m_cache.AddMessageToLogFile(32, "IFC= " + MyIfcNr.ToString() + "; Update, DiffTime= " +updateTime2.TotalMilliseconds.ToString("0.000'ms'") + 
                                                    " RetVal = " + sUpdateRetVal.ToString() +  " ; Item= " + currItem.ItemID);
                                            }

                                            // Return values: DEVICE_PROGRAM and negative values
                                            // mark data as received in this pass, and OK or
                                            // NO_UPDATE mark nothing received. Only a received
                                            // item has its error reset, its alarms checked and its
                                            // last value stored.
                                            if (sUpdateRetVal == (int)UPDATERETURNVALUES.DEVICE_OK)
                                                bItemInComm = false;
                                            else if (sUpdateRetVal == (int)UPDATERETURNVALUES.DEVICE_PROGRAM)
                                                bItemInComm = true;
                                            else if (sUpdateRetVal == (int)UPDATERETURNVALUES.DEVICE_NO_UPDATE)
                                                bItemInComm = false;
                                            else if (sUpdateRetVal < 0)
                                                bItemInComm = true;

                                            // A communication error on one item puts the whole
                                            // device into back-off, so its other items are skipped
                                            // until the retry time.
                                            if (COMMERRORS.Check(currItem.Quality.VendorBits))
                                            {
                                                // change of Quality situation: all items of device go in comm error mode!
                                                SetDeviceComError(currItem);
                                            }
                                            else if (bItemInComm)
                                            {
                                                // A received value ends the device's back-off. Alarm
                                                // flags are then derived from the new values before
                                                // the last values are stored.
                                                ResetDeviceComError(currItem);

                                                // Both branches check the polled item. With a
                                                // grouped read, every ReadList member is checked as
                                                // well.
                                                if (currItem.ReadList == null)
                                                {
                                                    CheckForForAlarmBits(currItem);
                                                }
                                                else 
                                                {
                                                    CheckForForAlarmBits(currItem);
                                                    foreach (DeviceItem item in currItem.ReadList)
                                                    {
                                                        CheckForForAlarmBits(item);
                                                    }
                                                }

                                                // A grouped read refreshes all items in its
                                                // ReadList, so each of them gets its last value
                                                // written.
                                                if (currItem.ReadList != null)
                                                {
                                                    m_cache.WriteLastValue(currItem);
                                                    itemAccessTimeCounter++;

                                                    foreach (DeviceItem item in currItem.ReadList)
                                                    {
                                                        m_cache.WriteLastValue(item);
                                                        itemAccessTimeCounter++;
                                                    }
                                                }
                                                else
                                                {
                                                    m_cache.WriteLastValue(currItem);
                                                    itemAccessTimeCounter++;
                                                }
                                                UpdItemLockTime = TordeVel.HighResClock.CalcUtcTimeSpan(UpdItemStartTime);
                                                dCurrentValueAccessTime = dCurrentValueAccessTime + UpdItemLockTime.TotalMilliseconds;
                                                // The average access time is logged once every 1000
                                                // stored values, and then the counters start again.
                                                if (itemAccessTimeCounter >= 1000)
                                                {
                                                    // Example: 1000 stored values with 2500 ms of summed
                                                    // lock time log an average of 2.5 ms. The span
                                                    // logged after it is measured from the previous
                                                    // report.
                                                    double fTimeItems = dCurrentValueAccessTime / itemAccessTimeCounter;

                                                    UpdItemLockTime = TordeVel.HighResClock.CalcUtcTimeSpan(UpdThreadCycleTime);
                                                    m_cache.AddMessageToLogFile(16, "IFC = " + MyIfcNr.ToString() + " Average Accesstime= " +
                                                        fTimeItems.ToString("0.000'ms'")
                                                        + "\\" + itemAccessTimeCounter.ToString() +
                                                        "Values / " + UpdItemLockTime.TotalMilliseconds.ToString("0.000'ms'"));

                                                    itemAccessTimeCounter = 0;
                                                    dCurrentValueAccessTime = 0;

                                                    UpdThreadCycleTime = TordeVel.HighResClock.UtcNowTicks;
                                                }
                                            }
                                        }
                                    }
                                    catch (System.Exception exc)
                                    {
                                        // An exception from one item is logged, and the loop moves
                                        // on to the next item.
                                        m_cache.AddMessageToLogFile(1, "(DV2) Exception: " + exc.Message);
                                    }
                                }

                                // fMaxDelay keeps the largest per-item time over the whole life of
                                // the thread, so a line is logged only when that maximum grows.
                                UpdItemLockTime = TordeVel.HighResClock.CalcUtcTimeSpan(UpdItemStartTime);
                                if (fMaxDelay < UpdItemLockTime.TotalMilliseconds)
                                {
                                    fMaxDelay = UpdItemLockTime.TotalMilliseconds;
                                    m_cache.AddMessageToLogFile(16, "IFC = " + MyIfcNr.ToString() + " MaxDelay= " + fMaxDelay.ToString("0.000'ms'"));
                                }
                            }
                        }
                    }

                    UpdItemLockTime = TordeVel.HighResClock.CalcUtcTimeSpan(lastUpdCycle);
                    m_cache.AddMessageToLogFile(16, "IFC= " + MyIfcNr.ToString() + " Totalupdatetime1= " +
                        UpdItemLockTime.TotalMilliseconds.ToString("0.000'ms'") + " TotalSleepTime= " + fThreadSleepTimeDiffs.ToString("0.000'ms'"));

                    if (intCurrentValueMsgCounter > 0)
                    {
                        bInterference = true;
                    }

                    // Alarm outputs and flags are refreshed for all PID-indexed items once per
                    // pass. This call is outside thisLock; the called method takes the lock
                    // itself.
                    CheckForForAlarmBits();

                    UpdItemLockTime = TordeVel.HighResClock.CalcTimeSpan(
                        lastUpdCycle, TordeVel.HighResClock.UtcNowTicks);

                    // The divisor for the next pass is the number of active items plus 2.
                    if (intWriteItemsCounter > 0)
                    {
                        iUpdCounter = intWriteItemsCounter + 2;
                    }
                    else
                    {
                        iUpdCounter = 1;
                    }

                    // If the pass finished sooner than the shortest sampling rate, the time left
                    // over becomes the sleep budget for the next pass. Otherwise the next pass
                    // runs with no pause.
                    if (UpdItemLockTime.TotalMilliseconds < intminRateFrequency)
                    {
                        // Example: shortest rate 500 ms, pass time 120 ms and 8 active items give
                        // a budget of 380 ms and an iUpdCounter of 10. floor(380 / 10) = 38, which
                        // is capped to 1 ms per item.
                        fSleepTimeUsed = (double)intminRateFrequency - UpdItemLockTime.TotalMilliseconds;
                        iCalcSleepTime = Convert.ToInt32(Math.Floor((double)fSleepTimeUsed / iUpdCounter));
                        if (iCalcSleepTime > 1)
                            iCalcSleepTime = 1;
                    }
                    else
                    {
                        m_cache.AddMessageToLogFile(16, "IFC= " + MyIfcNr + " Totalupdatetime2= " +
                            UpdItemLockTime.TotalMilliseconds.ToString("0.000'ms'") + " MinSamplingTime= " + intminRateFrequency.ToString("0.000'ms'"));
                        fSleepTimeUsed = 0;
                        iCalcSleepTime = 0;
                    }

                    // A pass that counts values received between items keeps the loop running with
                    // no sleep at all.
                    if (intCurrentValueMsgCounter == 0)
                    {
                        // When every active item was skipped for communication error, the port is
                        // closed and the thread waits 10, 20 or 200 ms, based on the shortest
                        // sampling rate.
                        if (intWriteItemsCounter <= devInCommCounter)
                        {
                            // Example: a shortest rate of 150 ms gives 20 ms, 5 ms gives 10 ms and
                            // 500 ms gives 200 ms. A rate of exactly 10 matches none of the
                            // branches and keeps the initial 20. With no active items the rate
                            // stays at Int32.MaxValue, so the port is closed and the thread waits
                            // 200 ms on every pass.
                            int iLong = 20;
                            if (intminRateFrequency > 200)
                                iLong = 200;
                            else if (intminRateFrequency < 10)
                                iLong = 10;
                            else if (intminRateFrequency > 10 && intminRateFrequency <= 200)
                                iLong = 20;
                            CheckForClosingComport();
                            TordeVel.HighResClock.Sleep(iLong);
                            continue;
                        }
                        else
                        {
                            // Otherwise the pass ends with one sleep of the computed per-item
                            // time, 0 or 1 ms.
                            TordeVel.HighResClock.Sleep(iCalcSleepTime);
                            continue;
                        }
                    }
                }
            }
            catch (System.Threading.ThreadAbortException exc)
            {
                m_cache.AddMessageToLogFile(1, "(DV32) Exception: " + exc.Message);
            }
        }

        /// <summary>
        /// History path for one interface, which saves its history groups when item values have
        /// left their deadband. The first loop marks groups, but its break stops the scan at the
        /// first item that left its deadband, so groups it did not reach stay unmarked. The second
        /// loop writes each item of a group that is marked true, or was not reached, into its
        /// history group, and tracks the newest timestamp per group. The last loop saves each group
        /// whose trigger bit is 0 or in alarm and whose own time check passes.
        /// </summary>
        private void CheckForsavingHistoryObsolete(short IfcNr)
        {
            Hashtable htEarlierSavingTime = new Hashtable();
            Hashtable htSavingHistory = new Hashtable();

            try
            {
                lock (thisLock)
                {
                    DeviceItem CurrentItem = null;
                    foreach (string strItem in m_ItemNames)
                    {
                        CurrentItem = (DeviceItem)m_IfcItems[strItem];

                        if (CurrentItem.IfcNr == IfcNr && !String.IsNullOrEmpty(CurrentItem.HisGroup))
                        {
                            if (!htSavingHistory.Contains(CurrentItem.HisGroup))
                            {
                                htSavingHistory[CurrentItem.HisGroup] = false;
                            }
                            if (CurrentItem.CheckValueForDeadBand())
                            {
                                htSavingHistory[CurrentItem.HisGroup] = true;
                                // The break leaves the whole item loop, not only this group.
                                break;
                            }
                        }
                    }

                    foreach (string strItem in m_ItemNames)
                    {
                        CurrentItem = (DeviceItem)m_IfcItems[strItem];

                        if (CurrentItem.IfcNr == IfcNr && !String.IsNullOrEmpty(CurrentItem.HisGroup))
                        {
                            // Groups the first loop never reached are not in the table, so they
                            // are written too. Only groups marked false are skipped.
                            if (!htSavingHistory.Contains(CurrentItem.HisGroup) ||
                                (bool)htSavingHistory[CurrentItem.HisGroup])
                            {
                                TordeVel.HISCHANNEL oHC;
                                oHC = default(TordeVel.HISCHANNEL);
                                if (CurrentItem.Value.GetType().IsArray)
                                {
                                    oHC.dVal = 0;
                                }
                                else
                                {
                                    oHC.dVal = (double)Opc.Convert.ChangeType(CurrentItem.Value, typeof(System.Double));
                                }

                                oHC.modifier = 0;
                                oHC.pid = CurrentItem.PID;
                                oHC.quality = CurrentItem.Quality.GetCode();
                                oHC.dt = CurrentItem.TimeStamp;

                                if (!htEarlierSavingTime.Contains(CurrentItem.HisGroup))
                                {
                                    // DateTime.MinValue is the starting point, so the first item's
                                    // timestamp replaces it.
                                    htEarlierSavingTime[CurrentItem.HisGroup] = DateTime.MinValue;
                                }
                                if (CurrentItem.TimeStamp > (DateTime)htEarlierSavingTime[CurrentItem.HisGroup])
                                {
                                    htEarlierSavingTime[CurrentItem.HisGroup] = CurrentItem.TimeStamp;
                                }

                                // Only groups present in m_OpcHis with exactly the type
                                // PELRAVELOpcHistory receive values. LastHisValue then records
                                // what was last sent to history.
                                if (m_OpcHis != null && m_OpcHis.Contains(CurrentItem.HisGroup))
                                {
                                    Object OpcHisGroup = m_OpcHis[CurrentItem.HisGroup];
                                    if (OpcHisGroup.GetType() == typeof(PELRAVELOpcHistory))
                                    {
                                        ((PELRAVELOpcHistory)OpcHisGroup).SetItemValueToGroup(CurrentItem.ItemID, oHC, CurrentItem.TimeStamp, CurrentItem.HisGroup);
                                        CurrentItem.LastHisValue = CurrentItem.Value;
                                    }
                                }
                            }
                        }
                    }

                    foreach (String GroupName in htEarlierSavingTime.Keys)
                    {
                        if (m_OpcHis != null && m_OpcHis.Contains(GroupName))
                        {
                            Object OpcHisGroup = m_OpcHis[GroupName];
                            if (OpcHisGroup.GetType() == typeof(PELRAVELOpcHistory))
                            {
                                PELRAVELOpcHistory pp = (PELRAVELOpcHistory)OpcHisGroup;
                                // A group with trigger bit 0 saves unconditionally; otherwise it
                                // saves only while the cache reports that bit in alarm. The group
                                // itself then decides from the newest timestamp whether it is time
                                // to save.
                                if (pp.HISPARAM.Bit == 0 ||
                                    m_cache.CheckInAlarm(pp.HISPARAM.Bit))
                                    if (pp.CheckForSavingHistory((DateTime)htEarlierSavingTime[GroupName]))
                                    {
                                        pp.SaveHistory((DateTime)htEarlierSavingTime[GroupName]);
                                    }
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                m_cache.AddMessageToLogFile(1, "(DV4) Exception error: " + exc.Message);
            }
        }

        /// <summary>
        /// Single-item variant for an active item of the given interface. It saves the item's whole
        /// history group when three conditions hold: the group's trigger allows it, the group's
        /// time check passes for this item's timestamp, and at least one item of the group on this
        /// interface left its deadband. All items of the group are then written, and the group is
        /// saved at their newest timestamp.
        /// </summary>
        private void CheckForsavingHistoryObsolete(DeviceItem CurrentItem, short IfcNr)
        {
            Hashtable htEarlierSavingTime = new Hashtable();

            try
            {
                if (CurrentItem.IfcNr == IfcNr && CurrentItem.Active == true)
                {
                    if (String.IsNullOrEmpty(CurrentItem.HisGroup))
                    {
                        return;
                    }

                    {
                        String GroupName = CurrentItem.HisGroup;
                        if (m_OpcHis != null && m_OpcHis.Contains(GroupName))
                        {
                            Object OpcHisGroup = m_OpcHis[GroupName];
                            if (OpcHisGroup.GetType() == typeof(PELRAVELOpcHistory))
                            {
                                PELRAVELOpcHistory pp = (PELRAVELOpcHistory)OpcHisGroup;
                                if (pp.HISPARAM.Bit > 0 &&
                                    !m_cache.CheckInAlarm(pp.HISPARAM.Bit))
                                    return;

                                if (!pp.CheckForSavingHistory(CurrentItem.TimeStamp))
                                {
                                    return;
                                }

                                bool bItemInDeadBand = false;

                                foreach (String Item in m_ItemNames)
                                {
                                    DeviceItem FindDeltaItem = (DeviceItem)m_IfcItems[Item];
                                    if (FindDeltaItem.IfcNr == IfcNr && !String.IsNullOrEmpty(FindDeltaItem.HisGroup) &&
                                        FindDeltaItem.HisGroup == GroupName)
                                    {
                                        if (FindDeltaItem.CheckValueForDeadBand())
                                        {
                                            bItemInDeadBand = true;
                                            break;
                                        }
                                    }
                                }

                                if (!bItemInDeadBand)
                                    return;

                                foreach (String Item in m_ItemNames)
                                {
                                    DeviceItem FindItem = (DeviceItem)m_IfcItems[Item];
                                    if (FindItem.IfcNr == IfcNr && !String.IsNullOrEmpty(FindItem.HisGroup) &&
                                        FindItem.HisGroup == GroupName)
                                    {
                                        TordeVel.HISCHANNEL oHC;
                                        oHC = default(TordeVel.HISCHANNEL);
                                        if (FindItem.Value.GetType().IsArray)
                                        {
                                            oHC.dVal = 0;
                                        }
                                        else
                                        {
                                            oHC.dVal = (double)Opc.Convert.ChangeType(FindItem.Value, typeof(System.Double));
                                        }
                                        oHC.modifier = 0;
                                        oHC.pid = FindItem.PID;
                                        oHC.quality = FindItem.Quality.GetCode();
                                        oHC.dt = FindItem.TimeStamp;

                                        if (!htEarlierSavingTime.Contains(FindItem.HisGroup))
                                        {
                                            htEarlierSavingTime[FindItem.HisGroup] = DateTime.MinValue;
                                        }

                                        if (FindItem.TimeStamp > (DateTime)htEarlierSavingTime[FindItem.HisGroup])
                                        {
                                            htEarlierSavingTime[FindItem.HisGroup] = FindItem.TimeStamp;
                                        }

                                        pp.SetItemValueToGroup(FindItem.ItemID, oHC, FindItem.TimeStamp, FindItem.HisGroup);
                                        FindItem.LastHisValue = FindItem.Value;
                                    }
                                }

                                pp.SaveHistory((DateTime)htEarlierSavingTime[GroupName]);
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                m_cache.AddMessageToLogFile(1, "(DV41) Exception error: " + exc.Message);
            }
        }

        /// <summary>
        /// Runs the per-item alarm check for each PID-indexed item while holding thisLock. The
        /// polling thread calls it once per pass.
        /// </summary>
        private void CheckForForAlarmBits()
        {
            try
            {
                lock (thisLock)
                {
                    foreach (DeviceItem item in m_ItemsPids.Values)
                    {
                        CheckForForAlarmBits(item);
                    }
                }
            }
            catch (Exception exc)
            {
                m_cache.AddMessageToLogFile(1, "(DV52) Exception error: " + exc.Message);
            }
        }

        private void CheckForForAlarmBits(DeviceItem devItem)
        {
            try
            {
                // If the item is itself an alarm output, it mirrors the alarm value that the cache
                // holds. Otherwise its own limit bits set its alarm flags.
                if (m_cache.GetAlarm(devItem.PID) != null)
                {
                    int intVal = 0;
                    intVal = m_cache.GetAlarmValue(devItem.PID);

                    // The integer alarm value from the cache is converted to the item's data type
                    // and written only when it differs from the current value, so an unchanged
                    // alarm causes no write.
                    object objVal = Opc.Convert.ChangeType(intVal, devItem.DataType);
                    if (!Opc.Convert.Compare(devItem.Value, objVal))
                    {
                        Opc.Da.ItemValue value = new Opc.Da.ItemValue(devItem.ItemID);
                        value.ClientHandle = devItem.ItemID.GetHashCode();
                        value.ItemPath = null;
                        value.Value = objVal;
                        // The write goes through the item's normal Write, the same path a client
                        // write takes.
                        devItem.Write(Opc.Da.Property.VALUE, value);
                    }
                }
                else
                {
                    short AlarmBit = 0;
                    if (devItem.HiHiAlarmActive && devItem.HiHiAlarmBit > 0)
                    {
                        AlarmBit = devItem.HiHiAlarmBit;
                        // PV_OUTSIDE_MAX separates HiHi from Hi when the limit bits are high.
                        // PV_OUTSIDE_MIN does the same for LoLo and Lo.
                        SetHiHiAlarm(AlarmBit, devItem.ItemID,
                             ((devItem.Quality.LimitBits == Opc.Da.limitBits.high) &&
                            ((devItem.Quality.VendorBits & COMMERRORS.PV_OUTSIDE_MAX) == COMMERRORS.PV_OUTSIDE_MAX)) ? 1 : 0);
                    }

                    if (devItem.HiAlarmActive && devItem.HiAlarmBit > 0)
                    {
                        AlarmBit = devItem.HiAlarmBit;
                        // Hi and HiHi both need high limit bits and differ only in PV_OUTSIDE_MAX,
                        // so for one item at most one of the two flags is 1 at a time. Lo and LoLo
                        // below divide the low side the same way using PV_OUTSIDE_MIN.
                        SetHiAlarm(AlarmBit, devItem.ItemID,
                            ((devItem.Quality.LimitBits == Opc.Da.limitBits.high) &&
                             ((devItem.Quality.VendorBits & COMMERRORS.PV_OUTSIDE_MAX) != COMMERRORS.PV_OUTSIDE_MAX)) ? 1 : 0);
                    }

                    if (devItem.LoAlarmActive && devItem.LoAlarmBit > 0)
                    {
                        AlarmBit = devItem.LoAlarmBit;
                        SetLoAlarm(AlarmBit, devItem.ItemID,
                            ((devItem.Quality.LimitBits == Opc.Da.limitBits.low) &&
                             ((devItem.Quality.VendorBits & COMMERRORS.PV_OUTSIDE_MIN) != COMMERRORS.PV_OUTSIDE_MIN)) ? 1 : 0);
                    }

                    if (devItem.LoLoAlarmActive && devItem.LoLoAlarmBit > 0)
                    {
                        AlarmBit = devItem.LoLoAlarmBit;
                        SetLoLoAlarm(AlarmBit, devItem.ItemID,
                            ((devItem.Quality.LimitBits == Opc.Da.limitBits.low) &&
                            ((devItem.Quality.VendorBits & COMMERRORS.PV_OUTSIDE_MIN) == COMMERRORS.PV_OUTSIDE_MIN)) ? 1 : 0);
                    }
                }
            }
            catch (Exception exc)
            {
                m_cache.AddMessageToLogFile(1, "(DV43) Exception error: " + exc.Message);
            }
        }

        /// <summary>
        /// Updates only the HiHi flag in the cache's ALARMS record for this bit and item. A bit
        /// number of 0 or less does nothing.
        /// </summary>
        private void SetHiHiAlarm(int AlarmBit, string ItemID, int value)
        {
            ALARMS al;
            al = default(ALARMS);
            if (AlarmBit > 0)
            {
                // Only the one flag changes. The other three flags are taken over from the stored
                // value.
                ALARMS OldVals = m_cache.GetAlarmValue((UInt32)AlarmBit, ItemID);
                al.HiHi = value;
                al.Hi = OldVals.Hi;
                al.Lo = OldVals.Lo;
                al.LoLO = OldVals.LoLO;

                m_cache.ChangeAlarmValue((UInt32)AlarmBit, ItemID, al);
            }
        }

        /// <summary>
        /// Same read-modify-write as SetHiHiAlarm, applied to the Hi flag.
        /// </summary>
        private void SetHiAlarm(int AlarmBit, string ItemID, int value)
        {
            ALARMS al;
            al = default(ALARMS);
            if (AlarmBit > 0)
            {
                ALARMS OldVals = m_cache.GetAlarmValue((UInt32)AlarmBit, ItemID);
                al.Hi = value;
                al.HiHi = OldVals.HiHi;
                al.Lo = OldVals.Lo;
                al.LoLO = OldVals.LoLO;

                m_cache.ChangeAlarmValue((UInt32)AlarmBit, ItemID, al);
            }
        }

        /// <summary>
        /// Same read-modify-write as SetHiHiAlarm, applied to the Lo flag.
        /// </summary>
        private void SetLoAlarm(int AlarmBit, string ItemID, int value)
        {
            ALARMS al;
            al = default(ALARMS);
            if (AlarmBit > 0)
            {
                ALARMS OldVals = m_cache.GetAlarmValue((UInt32)AlarmBit, ItemID);
                al.Lo = value;
                al.Hi = OldVals.Hi;
                al.HiHi = OldVals.HiHi;
                al.LoLO = OldVals.LoLO;

                m_cache.ChangeAlarmValue((UInt32)AlarmBit, ItemID, al);
            }
        }

        /// <summary>
        /// Same read-modify-write as SetHiHiAlarm, applied to the LoLo flag.
        /// </summary>
        private void SetLoLoAlarm(int AlarmBit, string ItemID, int value)
        {
            ALARMS al;
            al = default(ALARMS);
            if (AlarmBit > 0)
            {
                ALARMS OldVals = m_cache.GetAlarmValue((UInt32)AlarmBit, ItemID);
                al.LoLO = value;
                al.Hi = OldVals.Hi;
                al.HiHi = OldVals.HiHi;
                al.Lo = OldVals.Lo;

                m_cache.ChangeAlarmValue((UInt32)AlarmBit, ItemID, al);
            }
        }

        /// <summary>
        /// Alarm sweep driven by m_AlarmBits. For each bit it ORs the flags of all items listed for
        /// that bit, then writes the result to the item whose PID equals the bit number, but only
        /// when the value differs. Entries whose value is not an ArrayList are skipped.
        /// </summary>
        private void CheckForForAlarmBits1()
        {
            try
            {
                lock (thisLock)
                {
                    foreach (short AlarmBit in m_AlarmBits.Keys)
                    {
                        if (m_AlarmBits[AlarmBit].GetType() == typeof(ArrayList))
                        {
                            ArrayList alarmItems = (ArrayList)m_AlarmBits[AlarmBit];
                            // Example: two items share bit 40; one is above its Hi limit and the
                            // other is normal. The OR gives 1, so the output item at PID 40 is
                            // written 1 if it holds 0.
                            int AlarmBitVal = 0;
                            foreach (String alarmItem in alarmItems)
                            {
                                DeviceItem devItem = (DeviceItem)m_IfcItems[alarmItem];

                                if (devItem.HiHiAlarmActive && devItem.HiHiAlarmBit == AlarmBit)
                                {
                                    AlarmBitVal |= ((devItem.Quality.LimitBits == Opc.Da.limitBits.high) &&
                                        ((devItem.Quality.VendorBits & COMMERRORS.PV_OUTSIDE_MAX) == COMMERRORS.PV_OUTSIDE_MAX)) ? 1 : 0;
                                }
                                if (devItem.HiAlarmActive && devItem.HiAlarmBit == AlarmBit)
                                {
                                    AlarmBitVal |=
                                        ((devItem.Quality.LimitBits == Opc.Da.limitBits.high) &&
                                          ((devItem.Quality.VendorBits & COMMERRORS.PV_OUTSIDE_MAX) == 0)) ? 1 : 0;
                                }
                                if (devItem.LoAlarmActive && devItem.LoAlarmBit == AlarmBit)
                                {
                                    AlarmBitVal |=
                                        ((devItem.Quality.LimitBits == Opc.Da.limitBits.low) &&
                                         ((devItem.Quality.VendorBits & COMMERRORS.PV_OUTSIDE_MIN) == 0)) ? 1 : 0;
                                }
                                if (devItem.LoLoAlarmActive && devItem.LoLoAlarmBit == AlarmBit)
                                {
                                    AlarmBitVal |=
                                        ((devItem.Quality.LimitBits == Opc.Da.limitBits.low) &&
                                        ((devItem.Quality.VendorBits & COMMERRORS.PV_OUTSIDE_MIN) == COMMERRORS.PV_OUTSIDE_MIN)) ? 1 : 0;
                                }
                            }

                            if (m_ItemsPids.Contains((uint)AlarmBit))
                            {
                                DeviceItem alItem = (DeviceItem)m_ItemsPids[(uint)AlarmBit];
                                // The current output value is converted to int for the comparison,
                                // so a write happens only on a change. Both success and failure
                                // are logged.
                                if ((int)Opc.Convert.ChangeType(alItem.Value, typeof(int)) != AlarmBitVal)
                                {
                                    Opc.Da.ItemValue temp = new Opc.Da.ItemValue();
                                    temp.ClientHandle = alItem.ItemID.GetHashCode();
                                    temp.ItemName = alItem.ItemID;
                                    temp.Quality = Opc.Da.Quality.Good;
                                    temp.Timestamp = TordeVel.HighResClock.Now;
                                    temp.Value = AlarmBitVal;
                                    Opc.IdentifiedResult result = alItem.Write(Opc.Da.Property.VALUE, temp);
                                    if (result.ResultID.Succeeded())
                                    {
                                        m_cache.AddMessageToLogFile(2, "Write alarm value = " + AlarmBitVal.ToString() + " to " + alItem.ItemID);
                                    }
                                    else
                                        m_cache.AddMessageToLogFile(1, "Write error ( " + result.ResultID.ToString() + " ) for alarm value to " + alItem.ItemID);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                m_cache.AddMessageToLogFile(1, "(DV53) Exception error: " + exc.Message);
            }
        }

        /// <summary>
        /// Per-item variant. For each of the four alarm kinds configured on the item, it recomputes
        /// the OR over all items listed for that bit in m_AlarmBits and writes the output item the
        /// same way the parameterless sweep does.
        /// </summary>
        private void CheckForForAlarmBits1(DeviceItem devItem)
        {
            try
            {
                // Inside the switch, continue applies to the for loop, so an alarm kind that is
                // not configured skips straight to the next kind.
                for (int ii = 0; ii < 4; ii++)
                {
                    short AlarmBit = 0;

                    switch (ii)
                    {
                        case 0:
                            if (devItem.HiHiAlarmActive && devItem.HiHiAlarmBit > 0)
                                AlarmBit = devItem.HiHiAlarmBit;
                            else
                                continue;
                            break;
                        case 1:
                            if (devItem.HiAlarmActive && devItem.HiAlarmBit > 0)
                                AlarmBit = devItem.HiAlarmBit;
                            else
                                continue;
                            break;
                        case 2:
                            if (devItem.LoAlarmActive && devItem.LoAlarmBit > 0)
                                AlarmBit = devItem.LoAlarmBit;
                            else
                                continue;
                            break;
                        case 3:
                            if (devItem.LoLoAlarmActive && devItem.LoLoAlarmBit > 0)
                                AlarmBit = devItem.LoLoAlarmBit;
                            else
                                continue;
                            break;
                    }

                    if (AlarmBit > 0)
                    {
                        if (m_AlarmBits[AlarmBit].GetType() == typeof(ArrayList))
                        {
                            ArrayList alarmItems = (ArrayList)m_AlarmBits[AlarmBit];
                            int AlarmBitVal = 0;
                            foreach (String alarmItem in alarmItems)
                            {
                                DeviceItem curDevItem = (DeviceItem)m_IfcItems[alarmItem];

                                if (curDevItem.HiHiAlarmActive && curDevItem.HiHiAlarmBit == AlarmBit)
                                {
                                    AlarmBitVal |= ((curDevItem.Quality.LimitBits == Opc.Da.limitBits.high) &&
                                        ((curDevItem.Quality.VendorBits & COMMERRORS.PV_OUTSIDE_MAX) == COMMERRORS.PV_OUTSIDE_MAX)) ? 1 : 0;
                                }
                                if (curDevItem.HiAlarmActive && curDevItem.HiAlarmBit == AlarmBit)
                                {
                                    AlarmBitVal |=
                                        ((curDevItem.Quality.LimitBits == Opc.Da.limitBits.high) &&
                                          ((curDevItem.Quality.VendorBits & COMMERRORS.PV_OUTSIDE_MAX) == 0)) ? 1 : 0;
                                }
                                if (curDevItem.LoAlarmActive && curDevItem.LoAlarmBit == AlarmBit)
                                {
                                    AlarmBitVal |=
                                        ((curDevItem.Quality.LimitBits == Opc.Da.limitBits.low) &&
                                         ((curDevItem.Quality.VendorBits & COMMERRORS.PV_OUTSIDE_MIN) == 0)) ? 1 : 0;
                                }
                                if (curDevItem.LoLoAlarmActive && curDevItem.LoLoAlarmBit == AlarmBit)
                                {
                                    AlarmBitVal |=
                                        ((curDevItem.Quality.LimitBits == Opc.Da.limitBits.low) &&
                                        ((curDevItem.Quality.VendorBits & COMMERRORS.PV_OUTSIDE_MIN) == COMMERRORS.PV_OUTSIDE_MIN)) ? 1 : 0;
                                }
                            }

                            if (m_ItemsPids.ContainsKey((uint)AlarmBit))
                            {
                                DeviceItem alItem = (DeviceItem)m_ItemsPids[(uint)AlarmBit];
                                if ((int)Opc.Convert.ChangeType(alItem.Value, typeof(int)) != AlarmBitVal)
                                {
                                    Opc.Da.ItemValue temp = new Opc.Da.ItemValue();
                                    temp.ClientHandle = alItem.ItemID.GetHashCode();
                                    temp.ItemName = alItem.ItemID;
                                    temp.Quality = Opc.Da.Quality.Good;
                                    temp.Timestamp = TordeVel.HighResClock.Now;
                                    temp.Value = AlarmBitVal;
                                    Opc.IdentifiedResult result = alItem.Write(Opc.Da.Property.VALUE, temp);
                                    if (result.ResultID.Succeeded())
                                    {
                                        m_cache.AddMessageToLogFile(2, "Write alarm value = " + AlarmBitVal.ToString() + " to " + alItem.ItemID);
                                    }
                                    else
                                        m_cache.AddMessageToLogFile(1, "Write error ( " + result.ResultID.ToString() + " ) for alarm value to " + alItem.ItemID);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                m_cache.AddMessageToLogFile(1, "(DV43) Exception error: " + exc.Message);
            }
        }

        /// <summary>
        /// Builds the ReadList groups that let one device access serve several items.
        /// IFCTYPE_PELRAVEL and OPC client items are matched pairwise here. Modbus items are
        /// collected into two sorted lists and grouped at the end by the Modbus helpers. Internal
        /// items, and every item in test mode, stay ungrouped, but each non-internal item of the
        /// loaded interface still receives m_IfcParam.
        /// </summary>
        private void PrepareReadOptimation()
        {
            byte IfcNr = 0;
            // sorted lists to accumulate modbus inquires with same MemoryAddress
            SortedList ModbusMemReadItemSorted = null;
            SortedList ModbusReadFunctionIdSorted = null;

            // Read once. When it is false, the Modbus lists are still built, but the Modbus
            // helpers group nothing.
            bool bModbusOptimierung = m_cache.ConfigServer.ReadOptimationModbus;

            foreach (DeviceItem DevItem in m_itemList)
            {
                // Internal status items have no real device behind them and are never grouped.
                if (DevItem.ItemID.IndexOf("PELRAVEL_Internals") != -1)
                    continue;

                ArrayList OptimizedItems = new ArrayList();

                IfcNr = DevItem.IfcNr;
                // Items of the interface whose parameters were loaded receive them, including the
                // shared communication object.
                if (m_IfcParam.Nr == IfcNr)
                    DevItem.SetIfcPram(m_IfcParam);

                // When running in test mode disable read optimation
                byte Testmode = m_cache.ConfigServer.Testmode;
                if (Testmode <= 0)
                {
                    if (DevItem.DeviceFamily == IFCTYPE.IFCTYPE_PELRAVEL)
                    {
                        foreach (DeviceItem OtherItem in m_itemList)
                        {
                            if (OtherItem.ItemID.IndexOf("PELRAVEL_Internals") != -1)
                                continue;

                            // For PELRAVEL items with a code below 176, the high nibble of the code
                            // decides the grouping, so codes 0x20 through 0x2F share one read.
                            // Codes of 176 and above must match exactly.
                            if (DevItem != OtherItem && OtherItem.DeviceFamily == IFCTYPE.IFCTYPE_PELRAVEL && DevItem.Code < 176)
                            {
                                if (DevItem.IfcNr == OtherItem.IfcNr && DevItem.DeviceAddress == OtherItem.DeviceAddress &&
                                    DevItem.FbNr == OtherItem.FbNr && DevItem.FNr == OtherItem.FNr && (DevItem.Code & 0xF0) == (OtherItem.Code & 0xF0))
                                {
                                    // Each item collects the other matching items for itself, so
                                    // in a group of three each member gets a list of the other
                                    // two.
                                    OptimizedItems.Add(OtherItem);
                                }
                            }
                            else if (DevItem != OtherItem && OtherItem.DeviceFamily == IFCTYPE.IFCTYPE_PELRAVEL &&
                                        DevItem.Code >= 176 &&
                                    DevItem.IfcNr == OtherItem.IfcNr && DevItem.DeviceAddress == OtherItem.DeviceAddress &&
                                    DevItem.FbNr == OtherItem.FbNr && DevItem.FNr == OtherItem.FNr && DevItem.Code == OtherItem.Code)
                            {
                                OptimizedItems.Add(OtherItem);
                            }
                        }
                    }

                    if (DevItem.DeviceFamily == IFCTYPE.IFCTYPE_OPC_CLIENT)
                    {
                        foreach (DeviceItem OtherItem in m_itemList)
                        {
                            if (OtherItem.ItemID.IndexOf("PELRAVEL_Internals") != -1)
                                continue;

                            // OPC client items are grouped only when they share the interface, the
                            // device address and the sampling rate, so a combined read keeps a
                            // single rate.
                            if (DevItem != OtherItem && OtherItem.DeviceFamily == IFCTYPE.IFCTYPE_OPC_CLIENT &&
                                OtherItem.SamplingRate == DevItem.SamplingRate &&
                                DevItem.IfcNr == OtherItem.IfcNr && DevItem.DeviceAddress == OtherItem.DeviceAddress)
                            {
                                OptimizedItems.Add(OtherItem);
                            }
                        }
                    }

                    if (bModbusOptimierung == true && DevItem.DeviceFamily == IFCTYPE.IFCTYPE_MODBUS &&
                        DevItem.ItemID.IndexOf("PELRAVEL_Internals") == -1)
                    {
                        // Function code 0x17 items are keyed by ident number and index instead of
                        // register address, so they go into a separate list.
                        if (DevItem.ReadCode != 0x17 && DevItem.WriteCode != 0x17)
                        {
                            if (ModbusMemReadItemSorted == null)
                                ModbusMemReadItemSorted = new SortedList(new MemAddressComparer());

                            // Example: device address 3, register 100 and suffix 0 give (3 << 32)
                            // + (100 << 16) = 12884901888 + 6553600 = 12891455488. A second item
                            // at the same register gets the same value plus 1.
                            UInt16 sn = 0;

                            // Add item to consolidation list.
                            UInt64 memAddress = ((UInt64)DevItem.DeviceAddress << 32) +
                                                ((UInt64)DevItem.SpeicherAdresse << 16) + sn;

                            // The suffix sn lets several items share one register address without
                            // colliding in the SortedList. It stops at 1024, so a 1025th duplicate
                            // makes Add throw.
                            while (ModbusMemReadItemSorted.Count > 0 && 
                                ModbusMemReadItemSorted.Contains(memAddress) && sn < 1024)
                            {
                                sn++;
                                memAddress = ((UInt64)DevItem.DeviceAddress << 32) +
                                                ((UInt64)DevItem.SpeicherAdresse << 16) + sn;
                            }

                            ModbusMemReadItemSorted.Add(memAddress, DevItem);
                        }
                        else
                        {
                            if (ModbusReadFunctionIdSorted == null)
                                ModbusReadFunctionIdSorted = new SortedList(new IdentNumberComparer());

                            // Add item to consolidation list.
                            UInt64 memberval = ((UInt64)DevItem.IfcNr << 56) + ((UInt64)DevItem.ReqDatatype << 48) + 
                                ((UInt64)DevItem.IdentNumber << 16) + DevItem.ModbusIndex;

                            // The key packs IfcNr into the top byte, ReqDatatype into the next
                            // byte, IdentNumber from bit 16 upward and ModbusIndex into the low 16
                            // bits. There is no suffix loop here, so two items with all four
                            // fields equal make Add throw, and Initialize then returns false
                            // through its catch.
                            ModbusReadFunctionIdSorted.Add(memberval, DevItem);
                        }   
                    }

                    // Pairwise groups are attached here. Modbus groups are attached later by the
                    // helpers.
                    if (OptimizedItems.Count > 0)
                    {
                        DevItem.AddReadList(OptimizedItems);
                    }
                }
            }

            // The configuration flag chooses between strict adjacency grouping and the newer
            // telegram-size grouping.
            if (m_cache.m_bOldModbusFormat)
                CheckModbusList(ModbusMemReadItemSorted, bModbusOptimierung);
            else
                CheckModbusListNew(ModbusMemReadItemSorted, bModbusOptimierung);

            // Function code 0x17 items are grouped by index in both register formats.
            CheckModbusCode23List(ModbusReadFunctionIdSorted, bModbusOptimierung);
        }

        /// <summary>
        /// Old-format grouping. Starting from each item that is not yet in a group of two or more,
        /// it chains items on the same device address whose register follows the previous one by
        /// exactly the step size, with equal format and read code. Every member of a chain gets the
        /// same list.
        /// </summary>
        private void CheckModbusList(SortedList modbusList, bool bModbusOptimierung)
        {
            // Consolidation of Modbus written items based on Memory Addresses.
            if (modbusList != null && modbusList.Count > 1)
            {
                if (bModbusOptimierung)
                {
                    // Start check of consolidation
                    ushort memOld = 0;
                    foreach (DictionaryEntry mdbEntr in modbusList)
                    {
                        ArrayList OptimizedItems = null;

                        if (mdbEntr.Value.GetType() == typeof(DeviceItem))
                        {
                            DeviceItem devItem = (DeviceItem)mdbEntr.Value;
                            // if not already filled, fill now.
                            if (devItem.ReadList == null || devItem.ReadList.Count < 2)
                            {
                                // Formats above 1, other than raw string data, take two registers.
                                // Grouping in this old format needs strictly adjacent addresses at
                                // that step size.
                                ushort sizeofAdrStep =
                                    (ushort)((devItem.Format > 1 && devItem.Format != DeviceItem.MODBUS_FORMAT_STROF_ROHDATEN)
                                        ? 2
                                        : 1);
                                memOld = devItem.SpeicherAdresse;
                                foreach (DictionaryEntry OtherItm in modbusList)
                                {
                                    if (OtherItm.Value.GetType() == typeof(DeviceItem))
                                    {
                                        DeviceItem OtherItem = (DeviceItem)OtherItm.Value;
                                        if (devItem != OtherItem)
                                        {
                                            if (devItem.DeviceAddress == OtherItem.DeviceAddress)
                                            {
                                                // The sorted order means that once an item lies
                                                // beyond the next expected address, no later item
                                                // can continue the chain.
                                                if (OtherItem.SpeicherAdresse > memOld + sizeofAdrStep)
                                                {
                                                    break;
                                                }
                                                // Example: format 2 items at 100, 102, 104 and 110.
                                                // The first three chain while memOld advances to
                                                // 104; at 110, 110 > 104 + 2, so the scan stops.
                                                if ((OtherItem.SpeicherAdresse == (memOld + sizeofAdrStep)) &&
                                                    devItem.Format == OtherItem.Format && 
                                                    devItem.ReadCode == OtherItem.ReadCode)
                                                {
                                                    if (OptimizedItems == null)
                                                    {
                                                        OptimizedItems = new ArrayList();
                                                        OptimizedItems.Add(devItem);
                                                    }
                                                    OptimizedItems.Add(OtherItem);
                                                    memOld += sizeofAdrStep;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            
                            // Every member, the starting item included, receives the same list
                            // object. Later starting items therefore see a ReadList of two or more
                            // and are skipped.
                            if (OptimizedItems != null && OptimizedItems.Count > 0)
                            {
                                devItem.AddReadList(OptimizedItems);
                                foreach (DeviceItem Item in OptimizedItems)
                                {
                                    Item.AddReadList(OptimizedItems);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Newer grouping. It starts from each ungrouped item with read code 1 to 4 and adds items
        /// on the same device address with the same read code, skipping registers already covered.
        /// It stops when the next item would end beyond the telegram limit measured from the start
        /// item. Gaps between items are allowed and counted.
        /// </summary>
        private void CheckModbusListNew(SortedList modbusList, bool bModbusOptimierung)
        {
            // Consolidation of Modbus written items based on Memory Addresses.
            if (modbusList != null && modbusList.Count > 1 )
            {
                if (bModbusOptimierung)
                {
                    // Start check of consolidation
                    ushort iMemStartAddress = 0;
                    ushort iMemEndAddress = 0;
                    // Only an initial value. Each starting item sets its own limit below before
                    // the limit is used.
                    ushort iMemMaxEndAddress = 2000;
                    int itemLen = 0;
                    int gapLen = 0;
                    foreach (DictionaryEntry mdbEntr in modbusList)
                    {
                        ArrayList OptimizedItems = null;

                        if (mdbEntr.Value.GetType() == typeof(DeviceItem))
                        {
                            DeviceItem devItem = (DeviceItem)mdbEntr.Value;
                            // if not already filled, fill now.
                            if (devItem.ReadList == null || (devItem.ReadList.Count < 2 && devItem.ReadCode > 0))
                            {
                                // The low nibble of Format decides the width: formats from
                                // MODBUS_FORMAT_32_BIT_FLOAT upward take two registers, and
                                // smaller ones take one.
                                int intIsSizeByte = devItem.Format & 0x0F;
                                ushort iSizeofDataType = (ushort)((intIsSizeByte >= DeviceItem.MODBUS_FORMAT_32_BIT_FLOAT) ? 2 : 1);
                                iMemStartAddress = devItem.SpeicherAdresse;
                                iMemEndAddress = iMemStartAddress;
                                // Example: a two-register item at 100 read with code 3 gives a
                                // limit of 100 + 2 + 124 = 226. An item whose last register would
                                // pass 226 ends the group.
                                if (devItem.ReadCode == 3 || devItem.ReadCode == 4)
                                {
                                    // A read of holding or input registers is capped at 125
                                    // registers from the start address. Near the top of the 16-bit
                                    // range the end is clamped to UInt16.MaxValue - 1 so the
                                    // ushort sum cannot wrap.
                                    if (UInt16.MaxValue - (iMemStartAddress + iSizeofDataType) >= 125 - 1)
                                        iMemMaxEndAddress = (ushort)(iMemStartAddress + iSizeofDataType + 125 - 1);
                                    else
                                        iMemMaxEndAddress = UInt16.MaxValue - 1;
                                } 
                                else if (devItem.ReadCode == 1 || devItem.ReadCode == 2)
                                {
                                    // A read of coils or discrete inputs is capped at 2000 bits.
                                    // It is clamped the same way so the end address cannot
                                    // overflow.
                                    if (UInt16.MaxValue - (iMemStartAddress + iSizeofDataType) >= 2000 - 1)
                                        iMemMaxEndAddress = (ushort)(iMemStartAddress + iSizeofDataType + 2000 - 1);
                                    else
                                        iMemMaxEndAddress = UInt16.MaxValue - 1;
                                }
                                else
                                    continue;

                                // The counters restart for each starting item, and itemLen begins
                                // with the start item's width.
                                gapLen = 0;
                                itemLen = iSizeofDataType;

                                foreach (DictionaryEntry OtherItm in modbusList)
                                {
                                    if (OtherItm.Value.GetType() == typeof(DeviceItem))
                                    {
                                        DeviceItem OtherItem = (DeviceItem)OtherItm.Value;
                                        if (devItem != OtherItem)
                                        {
                                            if (devItem.DeviceAddress == OtherItem.DeviceAddress)
                                            {
                                                intIsSizeByte = OtherItem.Format & 0x0F;
                                                ushort iSizeofAdrStep = (ushort)((intIsSizeByte >= DeviceItem.MODBUS_FORMAT_32_BIT_FLOAT) ? 2 : 1);

                                                // The list is sorted by address, so the first item
                                                // past the telegram limit ends the scan for this
                                                // group.
                                                if (OtherItem.SpeicherAdresse + iSizeofAdrStep > iMemMaxEndAddress)
                                                {
                                                    // sonst wird ein Telegram gebildet, das mehr als 125 Register umfast.
                                                    break;
                                                }

                                                // Registers already covered by the running end
                                                // address are skipped, and they are not added twice.
                                                if (OtherItem.SpeicherAdresse < iMemEndAddress)
                                                {
                                                    continue;
                                                }

                                                // An item with a different read code neither joins
                                                // the group nor stops it, and the scan continues
                                                // past it.
                                                if (devItem.ReadCode == OtherItem.ReadCode)
                                                {
                                                    if (OptimizedItems == null)
                                                    {
                                                        OptimizedItems = new ArrayList();
                                                        OptimizedItems.Add(devItem);
                                                    }
                                                    OptimizedItems.Add(OtherItem);

                                                    itemLen += iSizeofAdrStep;
                                                    if (OtherItem.SpeicherAdresse > (iMemEndAddress + iSizeofDataType))
                                                    {
                                                        // Gap example: the last item at 10 is 2 registers
                                                        // wide and the next item is at 15, so gapLen grows
                                                        // by 15 - 10 - 2 = 3. These unused registers are
                                                        // still read inside the combined telegram.
                                                        gapLen += OtherItem.SpeicherAdresse - iMemEndAddress - iSizeofDataType;
                                                    }
                                                    // The running end moves to this item's start, and
                                                    // this item's width becomes the reference for the
                                                    // next gap.
                                                    iMemEndAddress = OtherItem.SpeicherAdresse;
                                                    iSizeofDataType = iSizeofAdrStep;
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            if (OptimizedItems != null && OptimizedItems.Count > 0)
                            {
                                devItem.AddReadList(OptimizedItems);
                                foreach (DeviceItem Item in OptimizedItems)
                                {
                                    Item.AddReadList(OptimizedItems);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Groups function code 0x17 items. From each ungrouped item it chains items of the same
        /// interface, ident number and requested data type whose ModbusIndex is exactly one higher
        /// and whose format matches. Example: indexes 4, 5 and 6 of one format form one group; the
        /// first matching item with any other index, such as 8, ends the chain.
        /// </summary>
        private void CheckModbusCode23List(SortedList modbusList, bool bModbusOptimierung)
        {
            // Consolidation of Modbus written items based on Memory Addresses.
            if (modbusList != null && modbusList.Count > 1)
            {
                if (bModbusOptimierung)
                {
                    // Start check of consolidation
                    ushort memOld = 0;
                    byte Format = 0;
                    foreach (DictionaryEntry mdbEntr in modbusList)
                    {
                        ArrayList OptimizedItems = null;

                        if (mdbEntr.Value.GetType() == typeof(DeviceItem))
                        {
                            DeviceItem devItem = (DeviceItem)mdbEntr.Value;
                            // if not already filled, fill now.
                            if (devItem.ReadList == null || devItem.ReadList.Count < 2)
                            {
                                memOld = devItem.ModbusIndex;
                                Format = devItem.Format;
                                foreach (DictionaryEntry OtherItm in modbusList)
                                {
                                    if (OtherItm.Value.GetType() == typeof(DeviceItem))
                                    {
                                        DeviceItem OtherItem = (DeviceItem)OtherItm.Value;
                                        if (devItem != OtherItem)
                                        {
                                            // Items of other interfaces, ident numbers or data
                                            // types are skipped without ending the chain.
                                            if (devItem.IfcNr == OtherItem.IfcNr && 
                                                devItem.IdentNumber == OtherItem.IdentNumber && 
                                                devItem.ReqDatatype == OtherItem.ReqDatatype)
                                            {
                                                // The chain breaks when the index is not
                                                // consecutive or the format differs.
                                                if ((OtherItem.ModbusIndex != memOld + 1) || OtherItem.Format != Format)
                                                {
                                                    break;
                                                }
                                                if (OptimizedItems == null)
                                                {
                                                    OptimizedItems = new ArrayList();
                                                    OptimizedItems.Add(devItem);
                                                }
                                                OptimizedItems.Add(OtherItem);
                                                Format = OtherItem.Format;
                                                memOld = OtherItem.ModbusIndex;
                                            }
                                        }
                                    }
                                }
                            }
                            
                            if (OptimizedItems != null && OptimizedItems.Count > 0)
                            {
                                devItem.AddReadList(OptimizedItems);
                                foreach (DeviceItem Item in OptimizedItems)
                                {
                                    Item.AddReadList(OptimizedItems);
                                }
                            }
                        }
                    }
                }
            }
        }
        #region Open Device

        /// <summary>
        /// Chooses the communication class by protocol family. Unknown families get null, and no
        /// port is closed for them.
        /// </summary>
        private object GetComInterfaceClass(short bProtocolType)
        {
            object objClass = null;

            try
            {
                // The protocol is reduced to its family first, so several protocol numbers share
                // one class.
                short Interf = IFCTYPE.GetFamilyType(bProtocolType);
                switch (Interf)
                {
                    case IFCTYPE.IFCTYPE_ISO1745:
                        {
                            objClass = new ISO1745();
                            break;
                        }
                    case IFCTYPE.IFCTYPE_MODBUS:
                        {
                            objClass = new Modbus();
                            break;
                        }
                    case IFCTYPE.IFCTYPE_PROFIBUS:
                        {
                            objClass = new VeltaRen.Profibus();
                            break;
                        }
                    case IFCTYPE.IFCTYPE_CANBUS:
                        {
                            objClass = new Canbus();
                            break;
                        }
                    case IFCTYPE.IFCTYPE_OPC_CLIENT:
                    case IFCTYPE.IFCTYPE_OPC_HDA_CLIENT:
                        {
                            objClass = new MSIOPCClientDLL(m_cache);
                            break;
                        }
                    default:
                        {
                            objClass = null;
                            break;
                        }
                }
            }
            catch (System.Exception exc)
            {
                // When a constructor throws, the exception is logged and null is returned.
                m_cache.AddMessageToLogFile(1, "(DV9) Exception: " + exc.Message);
            }
            return objClass;
        }

        #endregion

        #region checking communication status
        /// <summary>
        /// Returns true only while the device is in retry back-off. As a side effect it refreshes
        /// the device's CommStatus text item.
        /// </summary>
        private bool CheckDeviceComError(short DevAddr, short nIfcNr)
        {
            DeviceItem devCommStatus = null;
            String strCommStatus = "";

            try
            {
                if (nIfcNr < 1)
                    return false;

                // look for communication status item.
                String strItemID = "PELRAVEL_Internals/CommStatus/IFC_" + nIfcNr.ToString("00") + "/Addr_" + DevAddr.ToString("000");

                // If there are no interface items yet, for example before initialisation, no
                // device is treated as failed.
                if (m_IfcItems == null || m_IfcItems.Count < 1)
                {
                    return false;
                }

                // Example: interface 3 and device address 7 give ".../CommStatus/IFC_03/Addr_007".
                // CreateCommStatusItem builds IDs in the same format, so the two must change
                // together.
                if (m_IfcItems.Contains(strItemID) && m_IfcItems[strItemID].GetType() == typeof(DeviceItem))
                {
                    devCommStatus = (DeviceItem)m_IfcItems[strItemID];
                }

                // A device is in retry back-off while NextTimeToTry is still in the future. All of
                // its items then report a communication error without being polled.
                if (m_DevInError[nIfcNr].Device.Contains(DevAddr) && m_DevInError[nIfcNr].Device[DevAddr].GetType() == typeof(DEVICECOMERROR))
                {
                    DEVICECOMERROR devCom = (DEVICECOMERROR)m_DevInError[nIfcNr].Device[DevAddr];
                    // Both values are tick counts in UTC. An entry whose retry time has arrived is
                    // no longer in back-off.
                    if (devCom.NextTimeToTry > TordeVel.HighResClock.UtcNowTicks)
                    {
                        if (devCommStatus != null)
                        {
                            // A DateTime built from ticks has kind Unspecified, and ToLocalTime
                            // treats that as UTC, which matches how NextTimeToTry was computed.
                            DateTime nextTimeToTry = new DateTime(devCom.NextTimeToTry);

                            // While the device is in back-off, the status text holds the time of
                            // the error and the next retry time, in local time.
                            strCommStatus = "Status=-7;" + m_cache.GetString("DEVICENOCOMM", "") +
                                "; " + m_cache.GetString("ERRORTIME", "") + devCom.TimeOfError.ToLocalTime().ToString("dd.MM.yyyy HH:mm:ss") +
                             "; " + m_cache.GetString("NEXTTIMETOTRY", "") + (nextTimeToTry.ToLocalTime()).ToString("dd.MM.yyyy HH:mm:ss");

                            // The status text is rewritten on every check while the device is in
                            // back-off.
                            devCommStatus.SetValue(strCommStatus, true);
                        }
                        return true;
                    }
                    else
                    {
                        if (devCommStatus != null)
                        {
                            // At startup the entry is still waiting for initial data, so the
                            // status item shows that state instead of "OK".
                            if (devCom.LastQuality.QualityBits != Opc.Da.qualityBits.badWaitingForInitialData)
                            {
                                // Good and uncertain qualities produce the OK status text.
                                switch (devCom.LastQuality.QualityBits)
                                {
                                    case Opc.Da.qualityBits.good:
                                    case Opc.Da.qualityBits.goodLocalOverride:
                                    case Opc.Da.qualityBits.uncertain:
                                    case Opc.Da.qualityBits.uncertainLastUsableValue:
                                    case Opc.Da.qualityBits.uncertainSensorNotAccurate:
                                    case Opc.Da.qualityBits.uncertainEUExceeded:
                                    case Opc.Da.qualityBits.uncertainSubNormal:
                                        strCommStatus = "Status=0;" + m_cache.GetString("DEVICECOMMOK", "");
                                        break;
                                    default:
                                        // Bad qualities keep the status text that is already
                                        // stored, so the back-off message stays visible after the
                                        // retry time has passed.
                                        strCommStatus = Convert.ToString(devCommStatus.Value);
                                        break;
                                }
                            }
                            else
                            {
                                strCommStatus = "Status=-1707;" + devCom.LastQuality.QualityBits.ToString();
                            }

                            devCommStatus.SetValue(strCommStatus, true);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_cache.AddMessageToLogFile(1, "(DV5) Exception: " + ex.Message);
            }

            // false is also the result after an exception, or when the address has no entry.
            return false;
        }

        /// <summary>
        /// Puts every item at the item's device address into communication-error mode.
        /// </summary>
        private void SetDeviceComError(DeviceItem item)
        {
            // Don't write errors for performances.
            const string strServicePath = "PELRAVEL_Internals/CommStatus/IFC_";
            // Status items report on the link itself, so they must never put their own device into
            // error.
            if (item.ItemID.IndexOf(strServicePath) != -1)
                return;

            // arithmetic items do not cause errors.
            if (item.DeviceFamily == IFCTYPE.IFCTYPE_ARITH)
                return;

            // Example: with DeviceRetryTime 30, an error at time t sets NextTimeToTry to t + 30 s.
            // A later error overwrites the entry and moves the retry time forward again.
            DateTime now = TordeVel.HighResClock.UtcNow;
            DEVICECOMERROR devCom;
            devCom = default(DEVICECOMERROR);
            // The next retry is put off by DeviceRetryTime seconds. Until then CheckDeviceComError
            // returns true for every item on this device address.
            now = now.AddSeconds(m_cache.ConfigData.DeviceRetryTime);
            devCom.NextTimeToTry = now.Ticks;
            devCom.TimeOfError = TordeVel.HighResClock.UtcNow;
            // The failing item's quality becomes the device's LastQuality, which
            // CheckDeviceComError uses to choose the status text once the retry time has passed.
            devCom.LastQuality = item.Quality;

            // No lock is taken here, because every caller in this class already holds thisLock.
            m_DevInError[item.IfcNr].Device[item.DeviceAddress] = devCom;
        }

        /// <summary>
        /// Clears the error entry for the item's device. It may clear all devices on the interface
        /// as well, see bResetAll.
        /// </summary>
        private void ResetDeviceComError(DeviceItem item)
        {
            try
            {
                if (item.IfcNr < 1)
                    return;

                {
                    // workaround for performance.
                    const string strServicePath = "PELRAVEL_Internals/CommStatus/IFC_";
                    if (item.ItemID.IndexOf(strServicePath) != -1)
                        return;
                }

                // arithmetic items do not cause errors.
                if (item.DeviceFamily == IFCTYPE.IFCTYPE_ARITH)
                    return;

                // Only addresses that already have an entry are reset, so an address never seen in
                // ReadElement is left alone.
                if (m_DevInError[item.IfcNr].Device.Contains(item.DeviceAddress))
                {
                    DEVICECOMERROR devCom;

                    bool bResetAll = true;
                    // bResetAll stays true only when no device on this interface has a retry time
                    // that is already due.
                    foreach (DEVICECOMERROR dev in m_DevInError[item.IfcNr].Device.Values)
                    {
                        if (dev.NextTimeToTry < TordeVel.HighResClock.UtcNowTicks)
                        {
                            bResetAll = false;
                            break;
                        }
                    }

                    // devCom is assigned field by field here. The values stored below are "Good",
                    // with a retry time of now.
                    devCom.LastQuality = Opc.Da.Quality.Good;
                    devCom.TimeOfError = TordeVel.HighResClock.UtcNow;
                    devCom.NextTimeToTry = TordeVel.HighResClock.UtcNowTicks;

                    m_DevInError[item.IfcNr].Device[item.DeviceAddress] = devCom;

                    // Example: with two devices whose retry times both still lie ahead, bResetAll
                    // is true and both entries become Good. If either retry time has passed, only
                    // this item's device is reset.
                    if (bResetAll)
                    {
                        ArrayList arr = new ArrayList();
                        foreach (Object Addr in m_DevInError[item.IfcNr].Device.Keys)
                        {
                            arr.Add(Addr);
                        }

                        // The keys are copied into a separate list first, because assigning to a
                        // Hashtable while enumerating its Keys makes the enumerator throw.
                        foreach (Object Addr in arr)
                        {
                            m_DevInError[item.IfcNr].Device[Addr] = devCom;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_cache.AddMessageToLogFile(1, "(DV10) Exception: " + ex.Message);
            }
        }
        #endregion

        #region Helpers for Special ItemID PELRAVEL_Internals
        /// <summary>
        /// Adds one read-write byte-array item for ISO 1745 or Modbus interfaces, named after the
        /// interface number, for example ".../ModbusEngTool_2" for interface 2. It is entered in
        /// m_IfcItems, m_items and both lists but not in the PID index. The polling loop therefore
        /// visits it, but the PID-based alarm sweep does not.
        /// </summary>
        private void CreateSpecialEngToolItem(short bProtocolType, byte nIfc, IFCPARAMETER ifcParam)
        {
            try
            {
                short Interf = IFCTYPE.GetFamilyType(bProtocolType);
                string strItemID = "PELRAVEL_Internals/";

                if (Interf == IFCTYPE.IFCTYPE_ISO1745)
                {
                    strItemID += "ISO1745EngTool_" + nIfc.ToString();
                }
                else if (Interf == IFCTYPE.IFCTYPE_MODBUS && bProtocolType != 15)
                {
                    strItemID += "ModbusEngTool_" + nIfc.ToString();
                }
                else if (Interf == IFCTYPE.IFCTYPE_MODBUS && bProtocolType == 15)
                {
                    strItemID += "KS108EngTool_" + nIfc.ToString();
                }
                else
                    return;

                DeviceItem devItem = new DeviceItem(strItemID);
                if (devItem.Initialize(true, m_cache, Opc.Da.accessRights.readWritable, typeof(byte[]), Interf, nIfc))
                {
                    if (bProtocolType == 15)
                    {
                        // For protocol 15 the item is bound to device address 1. For other
                        // protocols the address stays as Initialize set it.
                        devItem.DeviceAddress = 1;
                    }
                    devItem.SetIfcPram(ifcParam);

                    if (m_IfcItems == null)
                    {
                        m_IfcItems = new Hashtable();
                    }

                    m_IfcItems[strItemID] = devItem;
                    m_items[strItemID] = devItem;
                    m_itemList.Add(devItem);
                    if (m_ItemNames == null)
                    {
                        m_ItemNames = new ArrayList();
                    }
                    m_ItemNames.Add(strItemID);
                }
            }
            catch (Exception ex)
            {
                m_cache.AddMessageToLogFile(1, "(DV11) Exception: " + ex.Message);
            }
        }

        /// <summary>
        /// Adds a read-write object-array item named "ProgrammerET_" followed by the interface
        /// number. It is created for OPC HDA client interfaces and for Modbus-family interfaces
        /// with protocol 5, 6, 8 or 15; for all others the method returns without creating an item.
        /// </summary>
        private void CreateSpecialProgrammerItem(short bProtocolType, byte nIfc, IFCPARAMETER ifcParam)
        {
            try
            {
                short Interf = IFCTYPE.GetFamilyType(bProtocolType);
                string strItemID = "PELRAVEL_Internals/";

                if (Interf == IFCTYPE.IFCTYPE_OPC_HDA_CLIENT ||
                    ((Interf == IFCTYPE.IFCTYPE_MODBUS) && (bProtocolType == 15 || bProtocolType == 5 ||
                                                     bProtocolType == 6 || bProtocolType == 8)))
                {
                    strItemID += "ProgrammerET_" + nIfc.ToString();
                }
                else
                    return;

                DeviceItem devItem = new DeviceItem(strItemID);
                if (devItem.InitializeProgrammerItemET(true, m_cache, Opc.Da.accessRights.readWritable, typeof(object[]), Interf, nIfc))
                {
                    if (bProtocolType == 15)
                    {
                        devItem.DeviceAddress = 1;
                    }
                    devItem.SetIfcPram(ifcParam);

                    if (m_IfcItems == null)
                    {
                        m_IfcItems = new Hashtable();
                    }

                    m_IfcItems[strItemID] = devItem;
                    m_items[strItemID] = devItem;
                    m_itemList.Add(devItem);
                    if (m_ItemNames == null)
                    {
                        m_ItemNames = new ArrayList();
                    }
                    m_ItemNames.Add(strItemID);
                }
            }
            catch (Exception ex)
            {
                m_cache.AddMessageToLogFile(1, "(DV11_1) Exception: " + ex.Message);
            }
        }

        /// <summary>
        /// Creates the status text item for one device address. Read serves its VALUE through
        /// CheckForCommStatusItem, and CheckDeviceComError rewrites its text.
        /// </summary>
        private void CreateCommStatusItem(byte nIfc, short nAddr, short ifcType)
        {
            string strItemID = "PELRAVEL_Internals/CommStatus/IFC_" + nIfc.ToString("00") + "/Addr_" + nAddr.ToString("000");
            try
            {
                DeviceItem devItem = new DeviceItem(strItemID);
                if (devItem.InitCommStatusItem(m_cache, (byte)nIfc, (short)nAddr))
                {
                    if (m_IfcItems == null)
                    {
                        m_IfcItems = new Hashtable();
                    }

                    // Arithmetic interfaces have no link, so their status starts as OK.
                    if (ifcType == IFCTYPE.IFCTYPE_ARITH)
                    {
                        devItem.SetValue("Status=0;" + m_cache.GetString("DEVICECOMMOK", ""), true);
                        // The address entry was created by ReadElement. It is replaced with a Good
                        // entry that is due now, so arithmetic devices do not start in back-off or
                        // in the waiting-for-data state.
                        if (m_DevInError[nIfc].Device.Contains(nAddr))
                        {
                            DEVICECOMERROR devCom = new DEVICECOMERROR();
                            devCom.LastQuality = Opc.Da.Quality.Good;
                            devCom.LastQuality = Opc.Da.Quality.Good;
                            devCom.LastQuality.QualityBits = Opc.Da.qualityBits.good;
                            {
                                devCom.TimeOfError = TordeVel.HighResClock.UtcNow;
                                devCom.NextTimeToTry = TordeVel.HighResClock.UtcNowTicks;
                            }
                            m_DevInError[nIfc].Device[nAddr] = devCom;
                        }
                    }

                    m_IfcItems[strItemID] = devItem;
                    m_items[strItemID] = devItem;
                    m_itemList.Add(devItem);
                    if (m_ItemNames == null)
                    {
                        m_ItemNames = new ArrayList();
                    }
                    m_ItemNames.Add(strItemID);
                }
            }
            catch (Exception ex)
            {
                m_cache.AddMessageToLogFile(1, "(DV12) Exception: " + ex.Message);
            }

        }
        #endregion

        /// <summary>
        /// Closes the communication object stored in m_IfcParam and reports the result as an OPC
        /// quality. The result is Good after a successful close, a bad communication failure with
        /// vendor bits when the close returns non-zero, and the initial bad configuration error
        /// when there is no object or nothing was closed.
        /// </summary>
        private Opc.Da.Quality CheckForClosingComport()
        {
            long lRetVal;
            Opc.Da.Quality quality = Opc.Da.Quality.Bad;
            quality.QualityBits = Opc.Da.qualityBits.badConfigurationError;

            try
            {
                if (m_IfcParam.ComClass == null)
                {
                    return quality;
                }

                byte Testmode = m_cache.ConfigServer.Testmode;
                // In test mode 1 no port is opened, so there is nothing to close.
                if (Testmode == 1)
                {
                    quality = Opc.Da.Quality.Good;
                    return quality;
                }

                // The exact runtime type decides the branch, so a subclass of one of these classes
                // matches none of them.
                if (m_IfcParam.ComClass.GetType() == typeof(ISO1745))
                {
                    ISO1745 IsoCom = (ISO1745)m_IfcParam.ComClass;

                    DateTime startTime = TordeVel.HighResClock.UtcNow;

                    if (IsoCom.m_Hline >= 0)
                    {
                        // The port object is told of the disposal before the wait for running
                        // transfers.
                        if (m_disposed)
                        {
                            IsoCom.m_Disposed = true;
                        }

                        // Waits up to 2 s for transfers that are still running to finish before
                        // the port is closed.
                        while (IsoCom.m_CommActiveCount > 0)
                        {
                            TordeVel.HighResClock.Sleep(1);
                            if (TordeVel.HighResClock.CalcUtcTimeSpan(startTime).TotalMilliseconds >= 2000)
                                break;
                        }

                        // A return code of 0 means the port is closed. m_Hline -1 then marks it as
                        // closed, so a later call skips it.
                        lRetVal = IsoCom.CloseComport();
                        if (lRetVal == 0)
                        {
                            IsoCom.m_Hline = -1;
                            quality = Opc.Da.Quality.Good;
                            return quality;
                        }
                        else
                        {
                            quality.QualityBits = Opc.Da.qualityBits.badCommFailure;
                            quality.VendorBits = COMMERRORS.VendorBits(COMMERRORS.COMM_OTHER_ERROR);
                            m_cache.AddMessageToLogFile(1, "ISO1745-RC: " + lRetVal + " (IFC:" + m_IfcParam.Nr + ")");
                        }
                    }
                }
                else if (m_IfcParam.ComClass.GetType() == typeof(Modbus))
                {
                    Modbus IsoCom = (Modbus)m_IfcParam.ComClass;

                    DateTime startTime = TordeVel.HighResClock.UtcNow;

                    if (IsoCom.m_Hline >= 0)
                    {
                        if (m_disposed)
                        {
                            IsoCom.m_Disposed = true;
                        }

                        while (IsoCom.m_CommActiveCount > 0)
                        {
                            TordeVel.HighResClock.Sleep(1);
                            if (TordeVel.HighResClock.CalcUtcTimeSpan(startTime).TotalMilliseconds >= 2000)
                                break;
                        }

                        lRetVal = IsoCom.CloseComport();
                        if (lRetVal == 0)
                        {
                            IsoCom.m_Hline = -1;
                            quality = Opc.Da.Quality.Good;
                            return quality;
                        }
                        else
                        {
                            quality.QualityBits = Opc.Da.qualityBits.badCommFailure;
                            quality.VendorBits = COMMERRORS.VendorBits(COMMERRORS.COMM_OTHER_ERROR);
                            m_cache.AddMessageToLogFile(1 ,"MODBUS-RC: " + lRetVal + " (IFC:" + m_IfcParam.Nr + ")");
                        }
                    }
                }
                else if (m_IfcParam.ComClass.GetType() == typeof(MSIOPCClientDLL))
                {
                    MSIOPCClientDLL PELRAVELOpcClient = (MSIOPCClientDLL)m_IfcParam.ComClass;

                    // The OPC client is disconnected only when it is connected. This branch leaves
                    // the returned quality at its initial bad value.
                    if (PELRAVELOpcClient.m_Connected)
                    {
                        PELRAVELOpcClient.Disconnect();
                        PELRAVELOpcClient.m_Connected = false;
                    }
                }
                else if (m_IfcParam.ComClass.GetType() == typeof(VeltaRen.Profibus))
                {
                    VeltaRen.Profibus IsoCom = (VeltaRen.Profibus)m_IfcParam.ComClass;
                    // Profibus closes without waiting for running transfers, and its close code
                    // goes into the vendor bits.
                    if (IsoCom.m_Hline >= 0)
                    {
                        lRetVal = IsoCom.CloseComport();
                        if (lRetVal == 0)
                        {
                            IsoCom.m_Hline = -1;
                            quality = Opc.Da.Quality.Good;
                            return quality;
                        }
                        else
                        {
                            quality.QualityBits = Opc.Da.qualityBits.badCommFailure;
                            quality.VendorBits = COMMERRORS.VendorBits(lRetVal);
                            m_cache.AddMessageToLogFile(1, "Profibus: " + lRetVal + " (IFC:" + m_IfcParam.Nr + ")");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception yields a bad out-of-service quality and a log entry.
                quality.QualityBits = Opc.Da.qualityBits.badOutOfService;
                quality.VendorBits = COMMERRORS.VendorBits(COMMERRORS.COMM_OTHER_ERROR);
                m_cache.AddMessageToLogFile(1, "(DI1) Exception: " + ex.Message);
            }
            return quality;
        }
    }
}
