/*
 * Implements an OPC DA server session on top of one process-wide cache and a static array of 33
 * devices. The first instance loads the configuration, picks the locale, checks the license and
 * stores the result on the shared cache. Every instance then takes a reference on that cache and
 * fills any empty device slots from the item database. Reads and writes go to the cache item by
 * item under the instance lock, and each call is summarised in a single log entry. Dispose removes
 * the session's subscriptions, and the last release tears down the devices and the cache so the
 * next instance starts fresh.
 */
#region Using Directives
using System;
using System.Data;
using System.Text;
using System.Collections;
using System.Globalization;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Opc;
using Opc.Da;
using TordeVel;

using CommonNetApi   =   TordeVel  ;
#endregion

namespace SytaLin
{
	///----------------------------------------------------------------------
	// Summary: OPC-Server with data cache and base for some advise values

	[ComVisible(false)]
	public class Server : Opc.Da.IServer
	{
		/// <summary>
		/// Set to true only after Initialize has taken a cache reference with AddRef; Dispose
		/// clears it first, so a second Dispose returns without releasing the cache again.
		/// </summary>
		public       bool  bDoRelease=false;
		/// <summary>
		/// Prefix for every log line of this session; Initialize replaces the -1 placeholder with
		/// the reference number from AddRef.
		/// </summary>
		public     string  m_ServerName        = "Server[-1] ";
		private     Cache  m_cache              = null;
		/// <summary>
		/// Source of subscription server handles, starting at 1 and incremented under the instance
		/// lock, so handles are unique within one session.
		/// </summary>
		private       int  m_nextHandle         = 1;
		private    string  m_locale             = "en";
		/// <summary>
		/// Only stored and returned by the result-filter methods below.
		/// </summary>
		private       int  m_filters            = -1;
		/// <summary>
		/// Specific culture derived in SetLocale; its Name is the locale passed to the cache for
		/// reads, writes and status text.
		/// </summary>
		private CultureInfo  m_culture          = null;
		/// <summary>
		/// Open subscriptions of this session, keyed by server handle; Dispose and
		/// CancelSubscription both use it.
		/// </summary>
		private    Hashtable  m_subscriptions   = new Hashtable();
		

		/// <summary>
		/// Shared by all instances; null before the first Initialize and again after the last
		/// Dispose, which is how Initialize detects a cold start.
		/// </summary>
		private static Cache       TheCache  = null;
		/// <summary>
		/// Slots 0 to 31 hold devices numbered 1 to 32, and slot 32 holds an extra device built
		/// with number 32 through a different Initialize overload.
		/// </summary>
		private static IDevice  []TheDevice  = new IDevice[33];
		
		//--------------------------------------------------------------
		// Summary: Intialises the component.
		public Server(bool supportsCOM)
		{
			// Initialize is virtual, so an override in a subclass runs here before that subclass's
			// constructor body.
			Initialize(supportsCOM);
		}

		//---------------------------------------//
		// Summary: Frees up any unmanaged data used by the component.
		~Server()
		{
		}

		#region IServer Members
		//------------------------------------------------------------------
		//	Summary: Intialises the component.
		//		    supportsCOM  true if the new subclasses implementing
		//			the COM version of the OPC specification can be created.
		public virtual void Initialize(bool supportsCOM)
		{
			// Locking on the type serialises initialisation across all instances, so only one
			// thread can find TheCache null and create it.
			lock(typeof(Server))
			{
				bool bFirstColdReboot=false;
				if(TheCache==null) {
					TheCache=new Cache(supportsCOM);
					TheCache.Initialize();
					m_cache=TheCache;

					ProgramConfig    ProgConf=new ProgramConfig();
					CONFIG           P              = new CONFIG();
					CONFIGSERVER     PServer        = new CONFIGSERVER();
					EMAILDATA        PMail          = new EMAILDATA();
					// Only when InitForServer succeeds are the mail data and default locale taken
					// over; otherwise the default structures go to the cache and the locale stays
					// "en".
					if(ProgConf.InitForServer(ref PServer,ref P,System.Reflection.Assembly.GetExecutingAssembly().CodeBase,"PELRAVEL-NICE-SERVER",m_locale))  {
						PMail=ProgConf.GetMailData();
						m_locale=PServer.DefaultLocale;
					}
	
					m_cache.SetConfigData(PServer,P,PMail);
				
					// Must follow the assignment of m_cache, because SetLocale reads the supported
					// locales from it.
					SetLocale(m_cache.SupportedLocales[0]);
					// The limit starts at 32 and CheckLicense may lower or raise it through
					// ValidateLicenseNo; both the returned code and the limit are kept on the
					// shared cache.
					ushort usMaxItems=32;
					short sLicenseRet=CheckLicense(TheCache,ref usMaxItems);
					TheCache.m_License=sLicenseRet;
					TheCache.m_usMaxItems=usMaxItems;

                    bFirstColdReboot = true;
				}
				int iRefTaNo=0;
				// Later instances reach this point with TheCache already built; if AddRef returns
				// 2, for example, the log prefix becomes "Server[2] ".
				m_cache=TheCache;
				iRefTaNo=m_cache.AddRef();
				bDoRelease=true;
				m_ServerName="Server["+iRefTaNo.ToString()+"] ";
				SetLocale(m_cache.SupportedLocales[0]);
				// Runs for every instance, but only empty device slots are filled, so devices
				// survive until the last Dispose.
				InitializesDevices(m_cache);
			}
		}

		// InitializesDevices 
		protected virtual void InitializesDevices(Cache cache)  {
			// Exceptions are only logged and not rethrown, so Initialize completes even when
			// device setup fails part way.
			try {
				// Only intializes the device once for hole cache instance.
				lock(typeof(Server))  {
					bool bHisDataInit=false;
					// Opened lazily at the first empty slot; if all 32 slots are filled, no
					// database is opened and the config-loaded flag is left as it was.
					ItemsInDatabase itsDB=null;

					for(short ii=0;ii<32;ii++)  {
						if(TheDevice[ii]==null)  {
							if (itsDB == null)	{
								itsDB = new ItemsInDatabase(cache);
								// If the data reader cannot start, the loop stops, the remaining
								// slots stay null and are retried on the next Initialize.
								if(!itsDB.InitDataReader(null,cache.ConfigServer.Separator))	{
									itsDB = null;
									break;
								}
							}

							// History groups are set up once per pass and before the first device,
							// which then receives the same open database.
							if (!bHisDataInit) {
								cache.InitHisGroups(itsDB.GetHisGroupsData(),cache);
								bHisDataInit=true;
							}
							// Device numbers are one-based: slot 0 gets device 1 and slot 31 gets
							// device 32.
							TheDevice[ii]=new Device((short)(ii+1));
							((Device)TheDevice[ii]).Initialize(cache,(short)(ii+1),itsDB);
						}
					}
					// Slot 32 is built even when the database failed to open, in which case itsDB
					// is null here.
					if(TheDevice[32]==null)  {
						TheDevice  [32] =  new  Device((short)32);
						TheDevice  [32] . Initialize( cache , itsDB, true);
					}
					// itsDB is non-null only if at least one device was created from it in this
					// pass; the config flag and Close depend on that.
					if(itsDB!=null)  {
						cache.m_ConfigLoaded=true;
						itsDB.Close(1);
					}
					// History threads start only when history groups were initialised in this same
					// pass.
					if (bHisDataInit) {
						cache.StartHisThreads();
					}
					cache.AddMessageToLogFile( CommonNetApi.TracingLevel.Status   ,		m_ServerName+cache.GetString("dbgInfo.cacheInit",m_locale) );
					cache.AddMessageToLogFile(CommonNetApi.TracingLevel.Status, m_ServerName + " (NewProfibus - Interface)");
					string[] s2=new string[2];
					// Logs the server time in UTC and local form, together with the state of the
					// high-resolution clock.
					s2[0]="Servertime: UTC = "+CommonNetApi.HighResClock.UtcNow.ToString("dd.MM.yyyy HH.mm.ss.fff")+" ; Local = "+CommonNetApi.HighResClock.Now.ToString("dd.MM.yyyy HH.mm.ss.fff");
					s2[1]="Highresolutiontimer = "+CommonNetApi.HighResClock.HighResolutionTime.ToString()+" ; Disabled = "+CommonNetApi.HighResClock.Disabled.ToString()+" ; DiffToSystemtime = "+CommonNetApi.HighResClock.HighResolutionDiffTimespan.TotalMilliseconds.ToString("0.00000")+" ms";
					cache.AddMessageToLogFile( CommonNetApi.TracingLevel.Status   ,						s2[0]             );
					cache.AddMessageToLogFile( CommonNetApi.TracingLevel.Status   ,						s2[1]             );
				}
			}
			catch(Exception exc) {
				// The cache parameter is used here, so a null cache would throw again inside the
				// handler.
				cache.AddMessageToLogFile( CommonNetApi.TracingLevel.Error,	 "(SV1) Exception error: "+exc.Message);
			}
		}


		//--------------------------------------------------------------
		// Summary: Releases all resources used by the OPCServer.
		public void Dispose() {
			// Takes the type lock before the instance lock, the same order as any code that holds
			// both.
			lock(typeof(Server)) {
				if(!bDoRelease) return;
				bDoRelease=false;
				lock(this) {
					// Iterates over a snapshot of the values, so clearing the table afterwards
					// does not disturb the loop.
					foreach(Subscription subscription in new ArrayList(m_subscriptions.Values)) subscription.Dispose();
					m_subscriptions.Clear();
				}
				// The last client's disconnect releases the cache, the devices and their threads.
				if(m_cache.Release()==0) {
					// All 33 slots are disposed and set to null, so the next Initialize rebuilds
					// every device against a new cache.
					for(int ii=0;ii<TheDevice.Length;ii++) {
						if(TheDevice[ii]!=null) ((Device)TheDevice[ii]).Dispose();
						TheDevice[ii]=null;
					}
					// The cache is disposed before its threads are joined; TheCache is then reset,
					// so a later Initialize takes the cold-start path.
					m_cache.Dispose();
					m_cache.JoinThreads();
					TheCache=null;
				}
			}
		}

		//--------------------------------------------------------------
		// Summary: Notifies the client if the server is shutdown.
		public virtual event ServerShutdownEventHandler ServerShutdown {
			// Both accessors are empty, so handlers are dropped and this event never fires.
			add {
			}
			remove {
			}
		}

		//--------------------------------------------------------------
		// Summary: Returns the current locale.
		public string GetLocale() {
			lock(this) {
				return m_locale;
			}
		}

		//--------------------------------------------------------------
		// Summary: Changes the current locale.
		public string SetLocale( string locale ) {
			lock(this) {
				// get best local supported by server.
				m_locale = Opc.Server.FindBestLocale(locale, m_cache.SupportedLocales);
				m_culture = new CultureInfo(m_locale!=null?m_locale:"en-US");
				// A neutral culture such as "de" is replaced by the first specific culture whose
				// parent it is, in the order GetCultures returns them.
				if (m_culture.IsNeutralCulture) {
					foreach(CultureInfo c in  CultureInfo.GetCultures(CultureTypes.SpecificCultures))  {
						if(c.Parent != null && c.Parent.Name == m_culture.Name) {
							m_culture = c;
							break;
						}
					}
				}
				// Returns the chosen locale and not the culture name, so "de" can come back while
				// m_culture is a specific German culture.
				return m_locale;
			}
		}

		//---------------------------------------//
		// Summary: Returns the supported locales.
		public string[] GetSupportedLocales() {
			lock(this) {
				return (string[])Opc.Convert.Clone(m_cache.SupportedLocales);
			}
		}

		//--------------------------------------------------------------
		// Summary: Converts error code into text message.
		public string GetErrorText(string locale, Opc.ResultID resultID) {
			lock(this) {
				// get best local supported by server.
				locale  = Opc.Server.FindBestLocale(locale, m_cache.SupportedLocales);
				// The result ID's name serves as the resource key for the message text.
				return m_cache.GetString(resultID.Name.Name, locale);
			}
		}

		//--------------------------------------------------------------
		// Summary: Returns the session specific result filters.
		public int GetResultFilters() {
			lock(this) {
				return m_filters;
			}
		}

		//--------------------------------------------------------------
		// Summary: Updates the session specific result filters.
		public void SetResultFilters(int filters) {
			lock(this) {
				m_filters = filters;
			}
		}

		//--------------------------------------------------------------
		// Summary: Returns the current status of the server 
		public Opc.Da.ServerStatus GetStatus() {
			lock(this) {
				Opc.Da.ServerStatus s = m_cache.GetStatus();
				// The status text from the cache is used as a resource key and translated with the
				// session culture; the time is then overwritten with the high-resolution clock.
				s.StatusInfo  = m_cache.GetString(s.StatusInfo, m_culture.Name);
				s.CurrentTime =  CommonNetApi.HighResClock.Now;
				return s;
			}
		}

		//--------------------------------------------------------------
		// Summary: Reads the values immediately from the cache/hardware.
		public ItemValueResult[] Read(Item[] items) {
			// A null array throws, and an empty one returns an empty result without logging
			// anything.
			if (items == null)  throw new ArgumentNullException("items");
			if (items.Length == 0) return new ItemValueResult[0];
			lock(this)  {
				ArrayList results = new ArrayList(items.Length);
				bool bMsgValueError=false;
				string sMessage=m_ServerName+": SyncRead1; Items: "+items.Length.ToString();
				m_cache.AddMessageToLogFile( CommonNetApi.TracingLevel.Info   ,		sMessage   );
				sMessage="";
				foreach(Item item in items)  {
					// Items whose name contains "PELRAVEL_Internals" are read normally but left out
					// of the log. They never raise the log level to Error.
					if(item.ItemName.IndexOf("PELRAVEL_Internals")==-1) {
						// Entries in the summary are joined with a backslash, so one log line
						// covers the whole call.
						if(sMessage.Length>0) sMessage+="\\";//OpcClient Asks differently
						sMessage+=item.ItemName+" MaxAge: "+(item.MaxAgeSpecified?item.MaxAge.ToString():"0");;
					}
					// When no MaxAge is specified, 0 is passed to the cache.
					ItemValueResult result = m_cache.Read(item.ItemName,m_culture.Name,item.ReqType,(item.MaxAgeSpecified?item.MaxAge:0));
					// A null result from the cache becomes E_FAIL, so the output has exactly one
					// result per item, in the same order.
					if(result==null)
						result=new ItemValueResult(item,Opc.ResultID.E_FAIL);

					result.ClientHandle = item.ClientHandle;
					results.Add(result);
					if(item.ItemName.IndexOf("PELRAVEL_Internals")==-1) {
						if(sMessage.Length>0) sMessage+="\\";//OpcClient Asks differently
						// An entry counts as good only with a non-null value and a successful
						// result; one failure raises the whole summary to Error level.
						if(result.Value!=null && result.ResultID.Succeeded()) {
							sMessage=sMessage+result.Timestamp.ToString("HH:mm:ss.fffffff")+" Value["+((object)result.Value).ToString()+"] Quality["+result.Quality.ToString()+"]";//"c.\\b1@job1[111] 02:16:18.1239999"
						} else {
							sMessage=sMessage+result.Timestamp.ToString("HH:mm:ss.fffffff")+"  Read value error= "+result.ResultID.ToString();
							bMsgValueError=true;
						}
					}
				}
				// When every item was an internal one, the summary is empty and a fixed return
				// message is logged instead.
				if(sMessage.Length>0)  {
					m_cache.AddMessageToLogFile( (bMsgValueError?CommonNetApi.TracingLevel.Error:CommonNetApi.TracingLevel.Info)  ,sMessage  );
				} else {
					m_cache.AddMessageToLogFile( (bMsgValueError?CommonNetApi.TracingLevel.Error:CommonNetApi.TracingLevel.Info) ,"Return from SyncRead1 to Client");
				}
				return (ItemValueResult[])results.ToArray(typeof(ItemValueResult));
			}
		}

		//--------------------------------------------------------------
		// Summary: Writes values to the cache/hardware.
		public IdentifiedResult[] Write(ItemValue[] items) {
			if (items == null) throw new ArgumentNullException("items");
			// Null throws and an empty array returns early, as in Read.
			if (items.Length==0) return new IdentifiedResult[0];
			lock(this) {
				ArrayList results = new ArrayList(items.Length);
				string sConcatedWrittenValues=null;//wie bei client-bei lesen wird nachher als Einheit geloggt
				bool bWriteWrongIntern=false;
				string sMessage=m_ServerName+": SyncWrite; Values: "+items.Length.ToString();
				m_cache.AddMessageToLogFile( CommonNetApi.TracingLevel.Info  , sMessage    );
				sMessage=null;
				foreach(ItemValue item in items) {
					// A null result from the cache is turned into E_FAIL, keeping results aligned
					// with the input items.
					IdentifiedResult result = m_cache.Write(item.ItemName,m_culture.Name,item);
					if(result==null)
						result=new IdentifiedResult(item,Opc.ResultID.E_FAIL);
					if(item.ItemName.IndexOf("PELRAVEL_Internals")==-1) {
						// The summary is created only at the first item that is not internal; if
						// every item is internal, only the count line is logged.
						if(sConcatedWrittenValues==null)
							sConcatedWrittenValues=m_ServerName+": WriteVQT Values";
						// Each entry is stamped with the server time at logging, not with the
						// timestamp of the written value.
						sConcatedWrittenValues=sConcatedWrittenValues+"\\"+CommonNetApi.HighResClock.Now.ToString("HH:mm:ss.fffffff");
						// A write is logged as good only with a non-null value and a successful
						// result; otherwise the summary is logged at Error level.
						if(item.Value!=null && result.ResultID.Succeeded()) {
							sConcatedWrittenValues=sConcatedWrittenValues+" Written value["+ ((object)item.Value).ToString()+"] Item "+item.ItemName;//"c.\\b1@job1[111] 02:16:18.1239999"
						} else {
							sConcatedWrittenValues=sConcatedWrittenValues+"Write value["+(item.Value!=null?((object)item.Value).ToString():"null")+"] Error= "+result.ResultID.ToString()+" Item "+item.ItemName;
							bWriteWrongIntern=true;
						}
					}
				
					result.ClientHandle = item.ClientHandle;
					results.Add(result);
				}
				if( sConcatedWrittenValues!=null && sConcatedWrittenValues.Length>0 )  {
					m_cache.AddMessageToLogFile( (bWriteWrongIntern?CommonNetApi.TracingLevel.Error:CommonNetApi.TracingLevel.Info)  ,sConcatedWrittenValues  );
				}
				return (IdentifiedResult[])results.ToArray(typeof(IdentifiedResult));
			}
		}
		#endregion
		#region Item IO Methods
		//--------------------------------------------------------------
		// Summary: Creates a new item subscription object.
		public ISubscription CreateSubscription(SubscriptionState state) {
			// The caller's state is cloned before the handle and name are set, so the object
			// passed in is left unchanged.
			if (state == null) throw new ArgumentNullException("state");
			lock(this) {
				// make a copy of the state.
				state = (SubscriptionState)state.Clone();
				// assign unique handle.
				state.ServerHandle = m_nextHandle++;
				// assign name.
				if (state.Name == null || state.Name.Length == 0) state.Name = String.Format("Subscription{0,2:00}", state.ServerHandle);
				// create a new subscription.
				Subscription subscription = new Subscription(m_cache, this, state);
				// The subscription is stored under its new handle; a default name pads the handle
				// to two digits, so handle 3 gives "Subscription03" and 123 gives
				// "Subscription123".
				m_subscriptions[state.ServerHandle] = subscription;
				return subscription;
			}
		}

		//--------------------------------------------------------------
		// Summary: Cancels a subscription.
		public void CancelSubscription(ISubscription subscription) {
			if (subscription == null) throw new ArgumentNullException("subscription");
			lock(this) {
				// Matches by reference. It stops right after Remove, so the Hashtable enumerator
				// is never advanced after the table changes, and an unknown subscription is
				// ignored without being disposed.
				foreach( DictionaryEntry entry in m_subscriptions) {
					if (entry.Value == subscription) {
						this.m_subscriptions.Remove(entry.Key);
						subscription.Dispose();
						break;
					}
				}
			}
		}
		#endregion
		#region Browse Methods
		//--------------------------------------------------------------
		// Summary: Browses the item space.
		public Opc.Da.BrowseElement[] Browse(ItemIdentifier itemID, BrowseFilters filters, out Opc.Da.BrowsePosition position) {
			// Starts every browse with no position; the cache gets it by ref and can return one
			// for BrowseNext.
			position = null;
			lock(this) {
				return m_cache.Browse(itemID, filters, ref position);
			}
		}
		//--------------------------------------------------------------
		// Summary: Continues a browse operation with previously specified search criteria.
		public Opc.Da.BrowseElement[] BrowseNext(ref Opc.Da.BrowsePosition position) {
			if (position == null) throw new ArgumentNullException("position");
			lock(this) {
				// Continues with the item ID and filters stored in the position from the earlier
				// call.
				return m_cache.Browse(position.ItemID, position.Filters, ref position);
			}
		}
		#endregion
		#region Item Properties Methods
		//--------------------------------------------------------------
		// Summary: Populates a list of item properties with data. 
		public ItemPropertyCollection[] GetProperties(ItemIdentifier[] itemIDs, PropertyID[] propertyIDs, bool returnValues) {
			if (itemIDs == null) throw new ArgumentNullException("itemIDs");
			lock(this) {
				ArrayList properties = new ArrayList();
				foreach(ItemIdentifier itemID in itemIDs) {
					// The property IDs and returnValues flag pass through unchanged; null
					// collections are dropped, so the result can be shorter than itemIDs and lose
					// index alignment.
					ItemPropertyCollection propertyCollection = m_cache.GetProperties(itemID, propertyIDs, returnValues);
					if(propertyCollection != null) properties.Add(propertyCollection);
				}
				return (ItemPropertyCollection[])properties.ToArray(typeof(ItemPropertyCollection));
			}
		}

		//-------------------------------------------------------------//
		// Summary: Check License.
		// ret: license state
		// (0=no license entry or exception, 1=license no. missing, 2=license no. invalid,
		//  3=expired or not activated, 4=activation code invalid, 5=license valid, 99=rejected by license validation)
		private short CheckLicense(Cache cache, ref ushort usMaxItems) {

			string sLiNo = null, sHwIdA1 = null, sHwIdA4 = null, sActCode = null;
			string sRegKey;
			// Filled by ValidateLicenseNo but not read afterwards in this method.
			byte usLi = 0;
			CommonNetApi.HardwareInfo HwI = new CommonNetApi.HardwareInfo();
			try {
				/**
				* NICE-Server
				**/
				sRegKey=TordeVel.MSIFILES.REGKEY("PELRAVEL-NICE");
				// Logs the registry key being checked.
				cache.AddMessageToLogFile(TracingLevel.Info, sRegKey);
				// If data exists under this key, every path below returns, so the second key is
				// checked only when this one has none.
				if(HwI.GetInfoFromRegistry(sRegKey, ref sHwIdA1, ref sHwIdA4, ref sLiNo, ref sActCode)) {
					UInt32 LINo = 0; 
					LizenzNummer LN=new LizenzNummer("PELRAVEL-NICE-SERVER", m_locale);
					if(sLiNo!=null && sLiNo.Length>0) {
						// The license string is read as hex, the number is extracted, and
						// validation may also change usMaxItems for the caller.
						byte[] HexLiNo=LN.GetBytesFromHexString(sLiNo);
						LN.ExtractLicenseNo(HexLiNo, ref LINo);
						short iLierr = LN.ValidateLicenseNo(LINo, ref usMaxItems, ref usLi);
						if(iLierr == 0) {
							cache.AddMessageToLogFile(TracingLevel.Error, cache.GetString("dbgInfo.licenseInfo",m_locale)+cache.GetString("dbgInfo.invalidLicense",m_locale));
							return 2;
						}
						else if(iLierr==4 || iLierr==20) {
							UInt32 CheckExpired=0; 
							if(LN.CheckIfExpired(HexLiNo, ref CheckExpired, iLierr))
								return 5;
							else {
								cache.AddMessageToLogFile(TracingLevel.Error, cache.GetString("dbgInfo.licenseInfo",m_locale)+cache.GetString("dbgInfo.licenseExpired",m_locale));
								return 3;
							}
						}
						else if(iLierr==99) {
							return 99;
						} else {
							// Any other validation code needs an activation code; without one the
							// license counts as not activated, code 3.
							if(sActCode==null || sActCode.Length<=0) {
								cache.AddMessageToLogFile(TracingLevel.Warning, cache.GetString("dbgInfo.licenseInfo",m_locale)+cache.GetString("dbgInfo.notActivated",m_locale));
								return 3;
							}
							else {
								long iLastLizChk=cache.GetLastLizenzChecktime();
								// The difference is in ticks; if the last check was 3 hours ago,
								// for example, TotalHours is 3 and the hardware check is skipped.
								long msLizChkInterval=CommonNetApi.HighResClock.UtcNowTicks-iLastLizChk;
								TimeSpan Tsai=new TimeSpan(msLizChkInterval);
								if(Tsai.TotalHours<12) {
									cache.AddMessageToLogFile(TracingLevel.Status, cache.GetString("dbgInfo.licenseInfo",m_locale)+cache.GetString("dbgInfo.licenseOK",m_locale));
									cache.AddMessageToLogFile(TracingLevel.Status, "(HW-DBG: "+iLastLizChk.ToString()+")");
									return 5;
								}
								UInt64 ulHwCheckSum=0, ulCheckSum=0;
								// The activation code is checked against the hardware data and
								// license number; on failure both checksums are logged and code 4
								// is returned.
								if(!HwI.ValidateHwID(sActCode, (UInt64)LINo, false, 9, ref ulHwCheckSum, ref ulCheckSum)) {
									cache.AddMessageToLogFile(TracingLevel.Warning, cache.GetString("dbgInfo.licenseInfo",m_locale)+cache.GetString("dbgInfo.invalidActCode",m_locale));
									cache.AddMessageToLogFile(TracingLevel.Warning, "OrgHWID: "+ulHwCheckSum.ToString()+" ; ActHWID: "+ulCheckSum.ToString());
									return 4;
								}
								
								cache.AddMessageToLogFile(TracingLevel.Status, cache.GetString("dbgInfo.licenseInfo",m_locale)+cache.GetString("dbgInfo.licenseOK",m_locale));
								cache.AddMessageToLogFile(TracingLevel.Status, "(HW-DBG: "+CommonNetApi.HighResClock.UtcNowTicks.ToString()+")");
								return 5;
							}
						}
					} else {
						cache.AddMessageToLogFile(TracingLevel.Error, cache.GetString("dbgInfo.licenseInfo",m_locale)+cache.GetString("dbgInfo.noLicense",m_locale));
						return 1;
					}
				}
				/**
				* PELRAVELPrgEdVers4-Server
				**/
				sRegKey=TordeVel.MSIFILES.REGKEY("MSIPRGEDVERS4");
				cache.AddMessageToLogFile(TracingLevel.Info, sRegKey);
				// Same evaluation as above, applied to the second registry key.
				if(HwI.GetInfoFromRegistry(sRegKey, ref sHwIdA1, ref sHwIdA4, ref sLiNo, ref sActCode)) {
					UInt32 LINo = 0; 
					LizenzNummer LN=new LizenzNummer("PELRAVEL-NICE-SERVER", m_locale);
					// Adds a license note to the status text, chosen by whether the configured
					// default locale is "de".
					if(cache.ConfigServer.DefaultLocale == "de")
						cache.ChangeStatusInfo("; (PELRAVELPrgEdVers4 - Lizenz)");
					else 
						cache.ChangeStatusInfo("; (PELRAVELPrgEdVers4 - License)");

					if(sLiNo!=null && sLiNo.Length>0) {
						byte[] HexLiNo=LN.GetBytesFromHexString(sLiNo);
						LN.ExtractLicenseNo(HexLiNo, ref LINo);
						short iLierr = LN.ValidateLicenseNo(LINo, ref usMaxItems, ref usLi);
						if(iLierr == 0) {
							cache.AddMessageToLogFile(TracingLevel.Error, cache.GetString("dbgInfo.licenseInfo",m_locale)+cache.GetString("dbgInfo.invalidLicense",m_locale));
							return 2;
						}
						else if(iLierr==4 || iLierr==20) {
							UInt32 CheckExpired=0; 
							if(LN.CheckIfExpired(HexLiNo, ref CheckExpired, iLierr))
								return 5;
							else {
								cache.AddMessageToLogFile(TracingLevel.Error, cache.GetString("dbgInfo.licenseInfo",m_locale)+cache.GetString("dbgInfo.licenseExpired",m_locale));
								return 3;
							}
						}
						else if(iLierr==99) {
							return 99;
						} else {
							if(sActCode==null || sActCode.Length<=0) {
								cache.AddMessageToLogFile(TracingLevel.Warning, cache.GetString("dbgInfo.licenseInfo",m_locale)+cache.GetString("dbgInfo.notActivated",m_locale));
								return 3;
							}
							else {
								long iLastLizChk=cache.GetLastLizenzChecktime();
								long msLizChkInterval=CommonNetApi.HighResClock.UtcNowTicks-iLastLizChk;
								TimeSpan Tsai=new TimeSpan(msLizChkInterval);
								if(Tsai.TotalHours<12) {
									cache.AddMessageToLogFile(TracingLevel.Status, cache.GetString("dbgInfo.licenseInfo",m_locale)+cache.GetString("dbgInfo.licenseOK",m_locale));
									cache.AddMessageToLogFile(TracingLevel.Status, "(HW-DBG: "+iLastLizChk.ToString()+")");
									return 5;
								}
								UInt64 ulHwCheckSum=0, ulCheckSum=0;
								if(!HwI.ValidateHwID(sActCode, (UInt64)LINo, false, 9, ref ulHwCheckSum, ref ulCheckSum)) {
									cache.AddMessageToLogFile(TracingLevel.Warning, cache.GetString("dbgInfo.licenseInfo",m_locale)+cache.GetString("dbgInfo.invalidActCode",m_locale));
									cache.AddMessageToLogFile(TracingLevel.Warning, "OrgHWID: "+ulHwCheckSum.ToString()+" ; ActHWID: "+ulCheckSum.ToString());
									return 4;
								}
								
								cache.AddMessageToLogFile(TracingLevel.Status, cache.GetString("dbgInfo.licenseInfo",m_locale)+cache.GetString("dbgInfo.licenseOK",m_locale));
								cache.AddMessageToLogFile(TracingLevel.Status, "(HW-DBG: "+CommonNetApi.HighResClock.UtcNowTicks.ToString()+")");
								return 5;
							}
						}
					} else {
						cache.AddMessageToLogFile(TracingLevel.Error, cache.GetString("dbgInfo.licenseInfo",m_locale)+cache.GetString("dbgInfo.noLicense",m_locale));
						return 1;
					}
				} else {
					// Neither key was found; this is logged at the All level and the method falls
					// through to return 0.
					cache.AddMessageToLogFile(TracingLevel.All, "(SV3) "+cache.GetString("dbgInfo.licenseInfo",m_locale)+cache.GetString("dbgInfo.noLicense",m_locale));
				}
			}
			catch(Exception E) {
				// Any exception during the check is logged and reported as 0, the same code as a
				// missing license entry.
				cache.AddMessageToLogFile(TracingLevel.Error, "(SV2) Exception: "+E.Message);
				return 0;
			}
			return 0;
		}

        #endregion
    }
} // end of namespace
