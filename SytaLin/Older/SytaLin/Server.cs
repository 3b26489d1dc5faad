using System;
using System.Runtime.InteropServices;
using System.Collections;
using System.Globalization;
using TordeVel;
using Opc;
using Opc.Da;

namespace SytaLin
{
    //============================================================================
	// Server
    
    /// <summary>
    /// A reference implementation of the OPC Data Access server. 
    /// </summary>
    [ComVisible(false)]
	public class Server : IServer, IDisposable
	{
        #region Public Interfaces

        /// <summary>
        /// Initializes the object.
        /// </summary>
        public Server(bool supportsCOM)
        {
            // The work lives in the virtual Initialize so derived servers can override
            // construction.
            Initialize(supportsCOM);
        }
        /// <summary>
        /// Destructor class
        /// </summary>
        ~ Server()
        {
        }

        /// <summary>
        /// Initializes the object.
        /// </summary>
        public virtual void Initialize(bool supportsCOM) 
        {
            // This lock is on the type, because TheCache and TheDevice are static and shared by
            // every Server object.
            lock (typeof(Server))
            {
                // Set but not read in the lines shown here.
                bool isFirstInstance = false;

                //===========================================
                // The cache must be created before the Server object.
                if (TheCache == null)
                {
                    // Only the first Server object in the process gets here. It creates the shared
                    // cache, loads configuration and checks the licence. Later instances reuse all
                    // of this.
                    TheCache = new Cache(supportsCOM);
                    TheCache.Initialize();
                    m_cache = TheCache;

                    ProgramConfig programConfig = new ProgramConfig();

                    TordeVel.CONFIG config = new TordeVel.CONFIG();
		            TordeVel.CONFIGSERVER configServer = new TordeVel.CONFIGSERVER();
                    TordeVel.EMAILDATA rEmailData = new TordeVel.EMAILDATA();

                    // The locale from the configuration replaces the default "en" only when
                    // InitForServer succeeds.
                    if (programConfig.InitForServer(ref configServer, ref config, System.Reflection.Assembly.GetExecutingAssembly().CodeBase, "MSIOPCSERVER", m_locale))
                    {
                        m_locale = (string)configServer.DefaultLocale;
                    }

                    // The configuration must reach the cache before SupportedLocales and the
                    // licence strings are read from it below.
                    m_cache.SetConfigData(configServer, config, rEmailData);

                    // set default locale.

                    SetLocale(m_cache.SupportedLocales[0]);
                
                    //========================================
                    // Check License:
                    
                    ushort usMaxItems = 32;

                    // usMaxItems enters as 32 and keeps that value if CheckLicense returns before
                    // validating a licence number.
                    short hwStatus = CheckLicense(TheCache, ref usMaxItems);

                    // The licence status and item limit are stored on the shared cache, so every
                    // later instance sees the result of this one check.
                    TheCache.m_License = hwStatus;
                    TheCache.m_usMaxItems = usMaxItems;

                    isFirstInstance = true;

                }
				int reference = 0;

                // Every instance, first or not, takes a reference on the shared cache. The count
                // returned names the instance in log lines, for example "Server[3] ".
                m_cache = TheCache;
                reference = m_cache.AddRef();

                // Records that this instance holds a cache reference that must be released.
                bDoRelease = true;

                m_ServerName = "Server[" + reference.ToString() + "] ";

                // set default locale.
                SetLocale(m_cache.SupportedLocales[0]);
                //===========================================
                // Only init/create Devices if this is the very first server-object
                // which is created:
                InitializesDevices(m_cache);

   


            }
        }
        /// <summary>
        /// Initializes the devices.
        /// </summary>
        protected virtual void InitializesDevices(Cache cache)
        {
            try
            {
                // This lock is on the type, not the instance, so only one Server at a time fills
                // the static device table.
                lock (typeof(Server))
                {

                    // create devices from configuration data.
                    ItemsInDatabase itemsFromDB = null;

                    // Only empty slots are filled. A second server instance finds every device
                    // already created and opens no database reader.
                    for (short dev = 0; dev < MAX_USABLE_DEVICES; dev++)
                    {
                        if (TheDevice[dev] == null)
                        {
                            // The database reader is opened lazily, once, and shared by all
                            // devices created in this pass.
                            if (itemsFromDB == null)
                            {
                                itemsFromDB = new ItemsInDatabase(cache);
                                if (!itemsFromDB.InitDataReader(null, cache.ConfigServer.Separator))
                                {
                                    // If the reader cannot be opened, device creation stops at
                                    // this slot. Later slots stay null and are tried again on the
                                    // next call.
                                    itemsFromDB = null;
                                    break;
                                }
                            }

                            // Device numbers are one-based: slot 0 holds device 1, slot 31 holds
                            // device 32.
                            TheDevice[dev] = new Device((short)(dev + 1));
                            TheDevice[dev].Initialize(cache, (short)(dev + 1), itemsFromDB);
                        }
                    }

                    // create the dummy device.
                    if (TheDevice[MAX_USABLE_DEVICES] == null)
                    {
                        // The extra last slot holds the dummy device. It is created even when the
                        // reader failed, in which case itemsFromDB is null.
                        TheDevice[MAX_USABLE_DEVICES] = new Device(MAX_USABLE_DEVICES);
                        TheDevice[MAX_USABLE_DEVICES].Initialize(cache, itemsFromDB, true);
                    }

                    // The configuration counts as loaded, and the reader is closed, only if a
                    // reader was actually opened in this pass.
                    if (itemsFromDB != null)
                    {
                        cache.m_ConfigLoaded = true;
                        itemsFromDB.Close(1);
                    }

                    cache.AddMessageToLogFile(BaseLog.ZEILE, m_ServerName + cache.GetString("dbgInfo.cacheInit", m_locale));
                    cache.AddMessageToLogFile(BaseLog.ZEILE, m_ServerName +" (NewProfibus - Interface)");

                    string[] log = new string[2];
                    log[0] = "Servertime: UTC = " + HighResClock.UtcNow.ToString("dd.MM.yyyy HH.mm.ss.fff") + " ; Local = " + HighResClock.Now.ToString("dd.MM.yyyy HH.mm.ss.fff");
                    log[1] = "Highresolutiontimer = " + HighResClock.HighResolutionTime.ToString() + " ; Disabled = " + HighResClock.Disabled.ToString() + 
                                    " ; DiffToSystemtime = " + HighResClock.HighResolutionDiffTimespan.TotalMilliseconds.ToString("0.00000") + " ms";

                    cache.AddMessageToLogFile(BaseLog.ZEILE, log[0]);
                    cache.AddMessageToLogFile(BaseLog.ZEILE, log[1]);
                }
            }
            catch (Exception e)
            {
                // Any failure during device creation is logged and swallowed, so construction of
                // the server still completes.
                cache.AddMessageToLogFile(BaseLog.FEHLER, "(SV1) Exception error: " + e.Message);
            }
        }
        /// <summary>
        /// Dispose class
        /// </summary>
        public void Dispose()
        {
        }

		/// <summary>
		/// Handlers are accepted but discarded, so subscribers never receive a shutdown event from
		/// this class.
		/// </summary>
		public virtual event ServerShutdownEventHandler ServerShutdown
		{
			add{}
			remove{}
		}

        #endregion

        #region IServer Members

		/// <summary>
		/// Returns the current locale used by the server.
		/// </summary>
		/// <returns>The current locale.</returns>
		public string GetLocale()
		{
			lock(this)
			{
				return m_locale;
			}
		}

		/// <summary>
		/// Changes the locale used by the server.
		/// </summary>
		/// <param name="locale">The new locale to use.</param>
		/// <returns>The new locale.</returns>
		public string SetLocale(string locale)
		{
			lock(this)
			{
				// Maps the request onto one of the cache's locales. If no locale results, the
				// culture falls back to "en-US" below.
				m_locale = Opc.Server.FindBestLocale(locale, m_cache.SupportedLocales);
				m_culture = new CultureInfo((m_locale!=null)?m_locale:"en-US");
				
				// find exact culture.
				if (m_culture.IsNeutralCulture)
				{
					// A neutral culture carries no number or date formats, so the first specific
					// culture whose parent it is gets used instead. If none is found, the neutral
					// culture stays.
					foreach (CultureInfo culture in CultureInfo.GetCultures(CultureTypes.SpecificCultures))
					{
						if (culture.Parent != null && culture.Parent.Name == m_culture.Name)
						{
							m_culture = culture;
							break;
						}
					}
				}

				return m_locale;
			}
		}

		/// <summary>
		/// Returns the locales supported by the server.
		/// </summary>
		/// <returns>The list of supported locales.</returns>
		public string[] GetSupportedLocales()
		{
			lock(this)
			{
				// A copy is returned so callers cannot change the cache's own locale list.
				return (string[])Opc.Convert.Clone(m_cache.SupportedLocales);
			}
		}

		/// <summary>
		/// Translates an error code into text.
		/// </summary>
		/// <param name="locale">The locale to used when translating the error code.</param>
		/// <param name="resultID">The error code being translated.</param>
		/// <returns>The text associated with the error code.</returns>
		public string GetErrorText(string locale, ResultID resultID)
		{
			lock(this)
			{
				// find best matching locale.
				string actual = Opc.Server.FindBestLocale(locale, m_cache.SupportedLocales);

				// lookup text.
				return m_cache.GetString(resultID.Name.Name, actual);
			}
		}

		/// <summary>
		/// Gets the result filters.
		/// </summary>
		/// <returns>The result filters.</returns>
		public int GetResultFilters()
		{
			lock(this)
			{
				return m_filters;
			}
		}

		/// <summary>
		/// Sets the result filters.
		/// </summary>
		/// <param name="filters">The result filters.</param>
		public void SetResultFilters(int filters)
		{
			lock(this)
			{
				m_filters = filters;
			}
		}

		/// <summary>
		/// Returns status information for the server.
		/// </summary>
		/// <returns>The current server status.</returns>
		public ServerStatus GetStatus()
		{
			lock(this)
			{
				// get status.
                ServerStatus status = m_cache.GetStatus();

				// convert status string.
				status.StatusInfo = m_cache.GetString(status.StatusInfo, m_culture.Name);
                // The timestamp is taken when the status is returned, not when the cache built it.
                status.CurrentTime = HighResClock.Now;

				// return result.
				return status;
			}
		}
		
		/// <summary>
		/// Reads the values, quality and timestamp for a set of items.
		/// </summary>
		/// <param name="items">The set of items to read.</param>
		/// <returns>The item values.</returns>
		/// <exception cref="ArgumentNullException">Thrown if the items argument is null.</exception>
		public ItemValueResult[] Read(Item[] items)
		{
			if (items == null)
			{
				throw new ArgumentNullException("items");
			}

			// check for empty list.
			if (items.Length == 0)
			{
				return new ItemValueResult[0];
			}

			// lock server.
			lock(this)
			{
				// create list to hold results.
				ArrayList results = new ArrayList(items.Length);
				// If any logged item fails, the summary line is logged at error level instead of
				// read level.
				bool bErrorOccurs = false;
                string ActivityString = this.m_ServerName + ": SyncRead1; Items: " + items.Length.ToString();

                this.m_cache.AddMessageToLogFile(BaseLog.READ, ActivityString);

                ActivityString = "";


				// process each request.
				foreach (Item itemRequest in items)
				{
                    // Items whose names contain "PELRAVEL_Internals" are read normally but left out
                    // of the activity log.
                    if (itemRequest.ItemName.IndexOf("PELRAVEL_Internals") == -1)
                    {
                        if (!String.IsNullOrEmpty(ActivityString))
                        {
                            // Log entries are joined by a backslash, for example "A MaxAge:
                            // 0\10:15:00.1234567 Value[5] Quality[good]".
                            ActivityString = ActivityString + "\\";
                        }

                        // An unspecified MaxAge is logged and passed to the cache as 0.
                        ActivityString = ActivityString + itemRequest.ItemName + " MaxAge: " + ((itemRequest.MaxAgeSpecified) ? itemRequest.MaxAge.ToString() : "0"); 
                    }


                    // read the item value.
                    ItemValueResult itemResult = m_cache.Read(
						itemRequest.ItemName,
						m_culture.Name,
						itemRequest.ReqType,
						(itemRequest.MaxAgeSpecified)?itemRequest.MaxAge:0);

                    // A null from the cache becomes E_FAIL, so every request gets exactly one
                    // result in the same position as its request.
                    if (itemResult == null)
                    {
                        itemResult = new ItemValueResult(itemRequest, ResultID.E_FAIL);
                    }


					// initialize client handle.
					itemResult.ClientHandle = itemRequest.ClientHandle;

					// save the result.
					results.Add(itemResult);

                    if (itemRequest.ItemName.IndexOf("PELRAVEL_Internals") == -1)
                    {
                        if (!String.IsNullOrEmpty(ActivityString))
                        {
                            ActivityString = ActivityString + "\\";
                        }

                        if (itemResult.Value != null && itemResult.ResultID.Succeeded())
                        {
                            ActivityString = ActivityString + itemResult.Timestamp.ToString("HH:mm:ss.fffffff") + " Value[" + itemResult.Value.ToString() + "] Quality[" + itemResult.Quality.ToString() + "]";
                        }
                        else
                        {
                            ActivityString = ActivityString + itemResult.Timestamp.ToString("HH:mm:ss.fffffff") + "  Read value error= " + itemResult.ResultID.ToString();
                            bErrorOccurs = true;
                        }
                    }

                }

                // Nothing was logged per item only when every requested item was an internal one.
                // A fixed line then marks the return.
                if (!String.IsNullOrEmpty(ActivityString))
                {
                    this.m_cache.AddMessageToLogFile((bErrorOccurs) ? BaseLog.FEHLER : BaseLog.READ, ActivityString);
                }
                else
                {
                    this.m_cache.AddMessageToLogFile((bErrorOccurs) ? BaseLog.FEHLER : BaseLog.READ, "Return from SyncRead1 to Client");
                }

				// return results.
                return (ItemValueResult[])results.ToArray(typeof(ItemValueResult));
			}
		}      

		/// <summary>
		/// Writes the values for a set of items.
		/// </summary>
		/// <param name="items">The set of item values to write.</param>
		/// <returns>Result code for each item value.</returns>
		/// <exception cref="ArgumentNullException">Thrown if the items argument is null.</exception>
		public IdentifiedResult[] Write(ItemValue[] items)
		{
			if (items == null)
			{
				throw new ArgumentNullException("items");
			}

			// check for empty list.
			if (items.Length == 0)
			{
				return new IdentifiedResult[0];
			}

			// lock server.
			lock(this)
			{
				// create list to hold results.
				ArrayList results = new ArrayList(items.Length);

                string ErrorText = null;
                bool   bErrorOccurs = false;

                // The call summary is logged at read level even though this is a write.
                string ActivityString = this.m_ServerName + ": SyncWrite; Values: " + items.Length.ToString();

                this.m_cache.AddMessageToLogFile(BaseLog.READ, ActivityString);

                ErrorText = null;

				// update each item.
				foreach (ItemValue item in items)
				{
					// write item.
					IdentifiedResult itemResult = m_cache.Write(
                        item.ItemName,
						m_culture.Name,
						item);

                    if (item.ItemName.IndexOf("PELRAVEL_Internals") == -1)
                    {
                        if (ErrorText == null)
                        {
                            // The first logged item starts the line with the server name. Later
                            // items only add a backslash and a timestamp.
                            ErrorText = this.m_ServerName + ": WriteVQT Values" + "\\" + HighResClock.Now.ToString("HH:mm:ss.fffffff");
                        }
                        else
                        {
                            ErrorText = ErrorText + "\\" + HighResClock.Now.ToString("HH:mm:ss.fffffff");
                        }

                        if (item.Value != null && itemResult != null && itemResult.ResultID.Succeeded())
                        {
                            ErrorText = ErrorText + " Written value[" + item.Value.ToString() + "] Item " + item.ItemName;
                        }
                        else
                        {
                            ErrorText = ErrorText + "Write value[" + ((item.Value != null) ? item.Value.ToString() : "null") + "] Error= " + ((itemResult != null) ? itemResult.ResultID.ToString() : ResultID.E_FAIL.ToString()) + " Item " + item.ItemName;
                            bErrorOccurs = true;

                        }
                    }


					// A null from the cache becomes E_FAIL, so every value gets exactly one result
					// in the same position.
					if (itemResult == null)
					{
						itemResult = new IdentifiedResult(item, ResultID.E_FAIL);
					}

					// initialize client handle.
					itemResult.ClientHandle = item.ClientHandle;

					// save the result.
					results.Add(itemResult);
				}

                // ErrorText stays null when every written item was an internal one. In that case
                // no detail line is logged.
                if (ErrorText != null && ErrorText.Length > 0)
                {
                    this.m_cache.AddMessageToLogFile((bErrorOccurs) ? BaseLog.FEHLER : BaseLog.READ, ErrorText);
                }

                // return results.
                return (IdentifiedResult[])results.ToArray(typeof(IdentifiedResult));
			}
            
		}

        /// <summary>
		/// Creates a new subscription.
		/// </summary>
		/// <param name="state">The state of the subscription.</param>
		/// <returns>The new subscription object.</returns>
		public ISubscription CreateSubscription(SubscriptionState state)
		{
			// check for null argument.
			if (state == null)
			{
				// The subscription works on a clone, so the caller's state object is never
				// changed.
				throw new ArgumentNullException("state");
			}

			lock(this)
			{
				// update client handle.
				SubscriptionState requestedState = (SubscriptionState)state.Clone();
				// Server handles are unique per Server instance and increase from 1. They are
				// never reused.
				requestedState.ServerHandle = m_nextHandle++;

				if (requestedState.Name == null || requestedState.Name.Length == 0)
				{
					// Unnamed subscriptions get the handle padded to at least two digits, for
					// example handle 7 gives "Subscription07" and handle 123 gives
					// "Subscription123".
					requestedState.Name = String.Format("Subscription{0,2:00}", requestedState.ServerHandle);
				}

				// create the subscription object.
				Subscription subscription = new Subscription(m_cache, this, requestedState);

				// save the subscription object.
				m_subscriptions[requestedState.ServerHandle] = subscription;

				// return the subscription to the caller.
				return subscription;
			}
		}

		/// <summary>
		/// Cancels a subscription.
		/// </summary>
		/// <param name="subscription">The subscription object.</param>
		public void CancelSubscription(ISubscription subscription)
		{
			// check for null argument.
			if (subscription == null)
			{
				// An unknown subscription is ignored without error.
				throw new ArgumentNullException("subscription");
			}

			lock(this)
			{
				// delete subscription from list.
				foreach (DictionaryEntry entry in m_subscriptions)
				{
					if (entry.Value == subscription)
					{
						// The break right after Remove is required. Changing the Hashtable
						// invalidates the running enumerator, so continuing the loop would throw.
						m_subscriptions.Remove(entry.Key);

						// cancel the subscription object.
						subscription.Dispose();
						break;
					}
				}
			}
        }


        /// <summary>
        /// Browses the children of an item.
        /// </summary>
        /// <param name="itemID">The fully qualified id of a branch.</param>
        /// <param name="filters">Filters to use when browsing.</param>
        /// <returns>A list of child items.</returns>
        public BrowseElement[] Browse(ItemIdentifier itemID, BrowseFilters filters, out BrowsePosition position)
        {
            // A new browse always starts without a continuation point. The cache sets one if more
            // results remain.
            position = null;

            lock (this)
            {
                return m_cache.Browse(itemID, filters, ref position);
            }
        }

        /// <summary>
        /// Continues a browse operation with previously specified search criteria.
        /// </summary>
        /// <param name="position">The continuation point.</param>
        /// <returns>A list of child items.</returns>
        public BrowseElement[] BrowseNext(ref BrowsePosition position)
        {
            // check for null argument.
            if (position == null)
            {
                throw new ArgumentNullException("position");
            }

            lock (this)
            {
                // Continues from the item and filters stored in the position object itself.
                return m_cache.Browse(position.ItemID, position.Filters, ref position);
            }
        }

        /// <summary>
        /// Returns the item properties.
        /// </summary>
        /// <param name="itemID">The item to browse.</param>
        /// <param name="propertyIDs">A list of properties to return.</param>
        /// <returns>A list of property values for the item.</returns>
        public ItemPropertyCollection[] GetProperties(ItemIdentifier[] itemIDs, PropertyID[] propertyIDs, bool returnValues)
        {
            // propertyIDs may be null. It is passed to the cache unchanged.
            if (itemIDs == null)
            {
                throw new ArgumentNullException("itemIDs");
            }

            lock (this)
            {
                ArrayList results = new ArrayList();

                foreach (ItemIdentifier itemID in itemIDs)
                {
                    ItemPropertyCollection properties = m_cache.GetProperties(itemID, propertyIDs, returnValues);

                    // Items for which the cache returns null are skipped. The result can then be
                    // shorter than itemIDs and is no longer aligned with it by index.
                    if (properties != null)
                    {
                        results.Add(properties);
                    }
                }

                return (ItemPropertyCollection[])results.ToArray(typeof(ItemPropertyCollection));
            }
        }

        #endregion
        #region Private Methods

        /// <summary>
        /// Check the License
        /// </summary>
        /// <param name="cache"></param>
        /// <param name="usMaxItems"></param>
        private short CheckLicense(Cache cache, ref ushort usMaxItems)
        {
            // Return codes: 0 means no licence data or an exception, 1 no licence number, 2
            // invalid number, 3 expired demo or not activated. Otherwise a HardwareInfo status is
            // returned.
            string szHwLic_Data = null;
            string szHwID = null;
            string szHwAct_Data = null;
            string szServer = null;
            bool retValue = false;
            string strRegKey;
            byte min = 0;

            HardwareInfo hwInfo = new HardwareInfo();
            try
            {
                strRegKey = TordeVel.MSIFILES.REGKEY("MSIOPCSERVER");

                cache.AddMessageToLogFile(BaseLog.READ, strRegKey);

                retValue = hwInfo.GetInfoFromRegistry(strRegKey, out szHwID, out szServer, out szHwLic_Data, out szHwAct_Data);

                if (retValue == true)
                {
                    uint ulLizenzNo = 0;

                    LizenzNummer lizNumber = new LizenzNummer("MSIOPCSERVER", m_locale);

                    // A registry entry without licence data is reported as "no licence", distinct
                    // from a missing registry entry.
                    if (szHwLic_Data == null || szHwLic_Data.Length <= 0)
                    {
                        cache.AddMessageToLogFile(BaseLog.FEHLER, cache.GetString("dbgInfo.licenseInfo", m_locale) + cache.GetString("dbgInfo.noLicense", m_locale));
                        return 1;

                    }

                    byte[] Lic = lizNumber.GetBytesFromHexString(szHwLic_Data);
                    lizNumber.ExtractLicenseNo(Lic, out ulLizenzNo);

                    short nRes = lizNumber.ValidateLicenseNo(ulLizenzNo, out usMaxItems, out min);

                    if (nRes == 0)
                    {
                        cache.AddMessageToLogFile(BaseLog.FEHLER, cache.GetString("dbgInfo.licenseInfo", m_locale) + cache.GetString("dbgInfo.invalidLicense", m_locale));
                        return 2;
                    }
                    else if (nRes == HardwareInfo.LIZENZ_DEVDEMO || nRes == HardwareInfo.LIZENZ_DEMO)
                    {
                        uint nDemoMinutes = 0;

                        // Demo licences are checked only for expiry. No hardware activation is
                        // needed for them.
                        if (!lizNumber.CheckIfExpired(Lic, out nDemoMinutes, nRes))
                        {
                            cache.AddMessageToLogFile(BaseLog.FEHLER, cache.GetString("dbgInfo.licenseInfo", m_locale) + cache.GetString("dbgInfo.licenseExpired", m_locale));
                            return 3;
                        }
                        else
                        {                                   
                            return (HardwareInfo.LIZENZ_OK);
                        }
                    }
                    else if (HardwareInfo.LIZENZ_NO_VALIDATION == nRes)
                    {
                        return (HardwareInfo.LIZENZ_NO_VALIDATION);
                    }
                    else
                    {
                        // Full licences also need activation data bound to the hardware.
                        if (szHwAct_Data == null || szHwAct_Data.Length <= 0)
                        {
                            cache.AddMessageToLogFile(BaseLog.STOP, cache.GetString("dbgInfo.licenseInfo", m_locale) + cache.GetString("dbgInfo.notActivated", m_locale));
                            return 3;
                        }

                        // The hardware is polled at most every 12 hours. For example, a last check
                        // 5 hours ago is accepted without polling.
                        long lastTicks = cache.GetLastLizenzChecktime();
                        long actTicks = HighResClock.UtcNowTicks;  //The number of 1 - 100 nanosecond intervals since January 1, 1601
                        long diffTicks = actTicks - lastTicks;
                        TimeSpan diff = new TimeSpan(diffTicks);

                        // if last validation is lower 12 hours, no polling to hardware id will be done:
                        if (diff.TotalHours < 12)
                        {
                            cache.AddMessageToLogFile(BaseLog.ZEILE, cache.GetString("dbgInfo.licenseInfo", m_locale) + cache.GetString("dbgInfo.licenseOK", m_locale));
                            cache.AddMessageToLogFile(BaseLog.ZEILE, "(HW-DBG: " + lastTicks.ToString() + ")");
                            return (HardwareInfo.LIZENZ_OK);
                        }

                        // HW-ID-Polling must be performed:
                        UInt64 UlActHWID = 0;
                        UInt64 UlOrgHWID = 0;

                        // On failure the stored and the current hardware IDs are both logged to
                        // help diagnose the mismatch.
                        if (!hwInfo.ValidateHwID(szHwAct_Data, ulLizenzNo,false, 9, out UlOrgHWID, out UlActHWID))
                        {
                            cache.AddMessageToLogFile(BaseLog.STOP, cache.GetString("dbgInfo.licenseInfo", m_locale) + cache.GetString("dbgInfo.invalidActCode", m_locale));
                            cache.AddMessageToLogFile(BaseLog.STOP, "OrgHWID: "+UlOrgHWID.ToString()+ " ; ActHWID: "+UlActHWID.ToString());
                            return (HardwareInfo.LIZENZ_INVALID_ACT);
                        }
                        cache.AddMessageToLogFile(BaseLog.ZEILE, cache.GetString("dbgInfo.licenseInfo", m_locale) + cache.GetString("dbgInfo.licenseOK", m_locale));
                        cache.AddMessageToLogFile(BaseLog.ZEILE, "(HW-DBG: " + HighResClock.UtcNowTicks.ToString() + ")");
                        return (HardwareInfo.LIZENZ_OK);
                    }
                }
                else
                {
                    // A missing registry entry is logged under an explicit numeric level, and
                    // control falls through to return 0.
                    cache.AddMessageToLogFile(15, "(SV3) " + cache.GetString("dbgInfo.licenseInfo", m_locale) + cache.GetString("dbgInfo.noLicense", m_locale));
                }
            }
            catch (Exception ex)
            {
                cache.AddMessageToLogFile(BaseLog.FEHLER, "(SV2) Exception: "+ex.Message);
                return 0;
            }
            return 0;
        }

        #endregion

        /// <summary>
        /// Devices 1 to 32 are usable. Index 32 of TheDevice is kept for the dummy device.
        /// </summary>
        private const short MAX_USABLE_DEVICES = 32;

        public bool bDoRelease = false;
        private Cache m_cache = null;
        private CultureInfo m_culture = null;
        private int m_nextHandle = 1;
        private string m_locale = "en";
        /// <summary>
        /// All filter bits are set by default.
        /// </summary>
        private int m_filters = -1;

		private Hashtable  m_subscriptions = new Hashtable();
        private static Cache TheCache = null;
        /// <summary>
        /// One slot more than the usable devices, to hold the dummy device.
        /// </summary>
        private static IDevice[] TheDevice = new IDevice[MAX_USABLE_DEVICES + 1];

        public string m_ServerName = "Server[-1] ";
    }
}
