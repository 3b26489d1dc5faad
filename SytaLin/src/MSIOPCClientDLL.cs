/*
 * Wraps one OPC Data Access server connection for the rest of the program: OpenConnection builds
 * an opcda URL, creates the server object and connects, after which reads and writes go either
 * through per-interval subscriptions or straight to the server. Subscriptions are kept in a table
 * keyed by update interval, each holding its subscription and the item records added to it, and
 * GetSubscriptionAndItem creates or reuses these entries before every subscription read or write.
 * Results are reported as OPC qualities mapped from the server's result codes and are logged
 * through the injected cache. A failed subscription read triggers CheckServerStatus, which can
 * drop the server, the connection flag and the whole group table, so the next call starts without
 * a server.
 */
namespace SytaLin
{
	using System;
	using System.Net;
	using System.Collections;

	using Opc;
	using Opc.Da;
	using VeltaRen;
	using OpcXml;

	/// <summary>
	/// Not exposed to COM. m_server, m_Connected and groups are reset together by Disconnect, and
	/// also by CheckServerStatus when the server stops answering.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public class MSIOPCClientDLL 
	{
		/// <summary>
		/// Set by OpenConnection from the result of Connect and cleared on disconnect or on a
		/// failed status check; CheckServerStatus treats false as having no usable server.
		/// </summary>
		public bool		m_Connected;
	
		/// <summary>
		/// Receives every log message and supplies localized log text; set by the constructor and
		/// used without null checks on the error paths.
		/// </summary>
		private Cache		    m_cache;
		/// <summary>
		/// Starts as null and is handed to the server's connect call together with null
		/// credentials.
		/// </summary>
		private WebProxy		m_proxy		= null;

		/// <summary>
		/// The current server, or null when there is none; the connect and disconnect paths mirror
		/// it into Opc.Cpx.ComplexTypeCache.Server whenever they set or clear it.
		/// </summary>
		private Opc.Da.Server	m_server	= null;

		/// <summary>
		/// Address of the server last opened by OpenConnection.
		/// </summary>
		private URL				m_URL = null;

		/// <summary>
		/// Maps an update interval in milliseconds (boxed int key) to an OPCGROUP holding that
		/// interval's subscription and its ItemValueResult records; replaced by an empty table
		/// whenever the server is dropped, so no entry refers to a released subscription.
		/// </summary>
		private Hashtable		groups = new Hashtable();
		/// <summary>
		/// Time of the last completed read or successful status check; CheckServerStatus uses its
		/// age to decide whether to query the server at all.
		/// </summary>
		private DateTime		m_LastValidValue = DateTime.MinValue;


		/// <summary>
		/// The cache serves only logging and string lookup; no server exists until OpenConnection
		/// runs.
		/// </summary>
		public MSIOPCClientDLL(Cache cache)
		{        
            
			m_cache = cache;
		}

		public long OpenConnection(string szServer, string szNode)
		{
			// Trim makes a node made only of spaces count as missing, so it falls back to
			// localhost.
			if(szNode == null || szNode.Trim().Length < 1)
			{
				m_URL = new URL("opcda://localhost/" + szServer);
			}
			else
			{
				m_URL = new URL("opcda://" + szNode + "/" + szServer);
			}
			// The opcda scheme makes GetServerForURL build an Opc.Da.Server on the COM factory, so
			// the cast holds for URLs built here.
			m_server = (Opc.Da.Server)GetServerForURL(m_URL);
			m_Connected = Connect();
			if(m_Connected == true)
			{
				// Starting the timer here lets a CheckServerStatus call that comes soon after
				// connecting skip the status query.
				m_LastValidValue = TordeVel.HighResClock.Now;
				return ErrorCodes.S_OK;
			}
			return -7;
		}

		/// <summary>
		/// Connects to the specified server.
		/// </summary>
		public void Connect(Opc.Server server)
		{
			// disconnect from the current server.
			Disconnect();

			// initialize cache with new server.
			Opc.Cpx.ComplexTypeCache.Server = m_server = (Opc.Da.Server)server;

			// The Disconnect above has already released any previous server and emptied the group
			// table before the new server is stored; this call connects it, and on failure clears
			// m_server and the cache's server again.
			Connect();
		}

		/// <summary>
		/// Connect to the currently selected server.
		/// </summary>
		public bool Connect()
		{
			// A failure while connecting, setting the filter or hooking the shutdown event lands
			// in the catch, which logs it and leaves the object without a server.
			try
			{
				// After connecting, the result filter is set to All so later results carry every
				// optional field, and the shutdown handler is attached so a shutdown announced by
				// the server runs Disconnect.
				NetworkCredential credentials = null;

				// connect to server.
				     
					m_server.Connect(new ConnectData(credentials, m_proxy));
					
				

				// set the return filters to get everything.
				m_server.SetResultFilters((int)Opc.Da.ResultFilter.All);
					

				// subscribe to shutdown events.
				m_server.ServerShutdown += new Opc.ServerShutdownEventHandler(Server_ServerShutdown);
			}
			catch(Exception e)
			{
				// Fallback label for the log when no server object exists.
				string srver = "ext. OPCServer";
				if(m_server != null)
				{
					srver = m_server.Name;
				}
				m_cache.AddMessageToLogFile(MessageChannel.valueSyncFromExtServerEvent, "(OC1) Exception Connect To " + srver + ":" + e.Message);
				// Clearing both references makes later calls see no server: GetSubscriptionAndItem
				// then answers badDeviceFailure, and the direct reads and writes skip the server.
				Opc.Cpx.ComplexTypeCache.Server = m_server = null;
				
				// OpenConnection stores this result in m_Connected.
				return false;
			}
			return true;
		}

		/// <summary>
		/// Handles server global server shutdown messages.
		/// </summary>
		private void Server_ServerShutdown(string reason)
		{
			// notify main window.
			m_cache.AddMessageToLogFile(MessageChannel.valueSyncFromExtServerDataTransfer, "Client Server Shutdown");
            
			// free the server.
			Disconnect();
		}

		/// <summary>
		/// Disconnects from the currently connected server.
		/// </summary>
		public void Disconnect()
		{
			// Does nothing when no server is held, so repeated calls change nothing.
			if (m_server != null)
			{
				// A failing disconnect is only logged; the server is still disposed and all state
				// cleared below.
				try
				{
				    m_server.Disconnect();
				}
				catch(Exception dex)
				{
					m_cache.AddMessageToLogFile(MessageChannel.valueSyncFromExtServerEvent, "(OC2) Exception Disconnect from " + m_server.Name + ":" + dex.Message);
				}
				if (m_server != null) 
				  m_server.Dispose();
				// Clearing the server, the flag and the group table together keeps them
				// consistent, so after reconnecting every interval gets a new subscription on
				// first use.
				Opc.Cpx.ComplexTypeCache.Server = m_server = null;
				m_Connected = false;
				//this is necessary to remove the references to the group management in newly created server
				groups = new Hashtable();
			}
		}
		/// <summary>
		/// Reads one item through the subscription for update interval nIntv, creating the
		/// subscription or adding the item on first use. Returns the server's record with a quality
		/// mapped from its result code; when no read happens the caller gets defaultValue with a
		/// bad quality, badDeviceFailure if no subscription was available.
		/// </summary>
		public ItemValueResult ReadMeasValue(int nIntv, string szItemName, Object defaultValue)
		{
			ItemValueResult itemResult = new ItemValueResult();
			// Quality behaves as a value here: changing QualityBits on this local does not reach a
			// result until it is assigned again, which is why each branch reassigns the quality
			// after changing the bits.
			Quality quality = Quality.Bad;
			quality.QualityBits = Opc.Da.qualityBits.badWaitingForInitialData;

			Opc.Da.Subscription sub = null; 
			// For an item already in the group this returns the stored record itself, so the
			// defaults written below also overwrite that cached entry.
			itemResult = GetSubscriptionAndItem(nIntv, szItemName, ref sub);
			
			try
			{
			    itemResult.ItemName = szItemName;
				itemResult.Quality = quality;
				itemResult.Value = defaultValue;
				itemResult.Timestamp = TordeVel.HighResClock.Now;
				// sub is null when there is no server, when the subscription could not be created,
				// or when the server rejected an item added to an existing group; the caller then
				// gets defaultValue with badDeviceFailure.
				if((itemResult == null) || (sub == null))
				{
				    quality.QualityBits = Opc.Da.qualityBits.badDeviceFailure; 
					itemResult.Quality = quality; 
			        return itemResult;
				}
				 
				
				//update existing value
				Opc.Da.Item[] readItems = new Opc.Da.Item[1];
				// Built before the read so the log line names the server and subscription even
				// when no result comes back.
				string logStr =
					sub.Server.Name + " Subscription=" +
					sub.Name + " ; Read values " +
					itemResult.ItemName +
					" NoValues= " +
					readItems.Length;
				// The handles come from the add-item result kept by GetSubscriptionAndItem, so the
				// subscription can find the item without adding it again.
				readItems[0] = new Opc.Da.Item();
				readItems[0].ClientHandle = itemResult.ClientHandle;
				readItems[0].ItemName = itemResult.ItemName;
				readItems[0].ItemPath = itemResult.ItemPath;
				readItems[0].ServerHandle = itemResult.ServerHandle;

				m_cache.AddMessageToLogFile(MessageChannel.requestExtServerEvent, "Start Read from ext. Server; Item: " + itemResult.ItemName);
				Opc.Da.ItemValueResult[] results = sub.Read(readItems); 
				m_cache.AddMessageToLogFile(MessageChannel.requestExtServerEvent, "End Read from ext. Server; Item: " + itemResult.ItemName);

				// In every branch below the first result then replaces itemResult, so the caller
				// receives the server's record, with its own value, and no longer the cached one.
				if (results.Length > 0)
				{
					if(results[0].Value != null)
					{
						// Succeeded accepts every success code, but GetQualityFromResultID gives
						// Good only for S_OK, so an S_FALSE result is logged with its value yet
						// returned as badOutOfService.
						if(results[0].ResultID.Succeeded())
						{
							logStr +=
			   "\\" +
			   results[0].Timestamp.ToString("HH:mm:ss.fffffff") +
			   "  " +
			   results[0].ItemName +
			   " Value[" +
			  (results[0].Value).ToString() +
			   "] Quality[" +
			  (results[0].Quality).ToString() +
			   "] SHandle[" +
			  (readItems[0].ServerHandle).ToString() +
			   "]";
						}
						else
						{
							logStr +=
			   "\\" +
						(results[0].Timestamp).ToString("HH:mm:ss.fffffff") +
			   "  " +
			   results[0].ItemName +
			   "Read value error= " +
			   (results[0].ResultID).ToString();
						}
					}
					else
					{
						logStr +=
			   "\\" +
			   (results[0].Timestamp).ToString("HH:mm:ss.fffffff") +
			   "  " +
			   results[0].ItemName +
			   "Read value error= " +
			   (results[0].ResultID).ToString();
					}

					quality = GetQualityFromResultID(results[0]);
					itemResult = results[0];
					itemResult.Quality = quality;
				}
				else
				{
					m_cache.AddMessageToLogFile(MessageChannel.valueSyncFromExtServerDataTransfer, "Result <= 0");
				}
				
				m_cache.AddMessageToLogFile(MessageChannel.requestExtServerEvent, logStr);
				// Any completed read, even one with bad results, refreshes the timer so
				// CheckServerStatus can skip its next status query.
				m_LastValidValue = TordeVel.HighResClock.Now;

			}
			catch (Exception e)
			{
				m_cache.AddMessageToLogFile(MessageChannel.valueSyncFromExtServerEvent, "(OC3) Exception Read (" + ((szItemName != null) ? szItemName : "  ") + ") from " + m_server.Name + ":" + e.Message);

				// Read failures are first reported as badOutOfService; only a failed status check
				// turns them into badCommFailure.
				quality.QualityBits = Opc.Da.qualityBits.badOutOfService; 
				itemResult.Quality = quality;
			    
				// In most failing cases CheckServerStatus has already cleared m_server itself, and
				// the Disconnect that follows then finds nothing to release.
				if(CheckServerStatus() == false)
				{
					Disconnect();
					quality.QualityBits = Opc.Da.qualityBits.badCommFailure; 
					// The vendor bits come from COMMERRORS.VendorBits(-7), the same number
					// OpenConnection returns when connecting fails.
					quality.VendorBits = COMMERRORS.VendorBits(-7);
					itemResult.Quality = quality;
				}
			}
			
			return itemResult;
		}

        /// <summary>
        /// Batch form: every name is resolved against the one interval, then all valid items go to
        /// the server in a single Read on the first item's subscription. The returned array has one
        /// entry per name in input order, and defaultValue needs at least as many entries as
        /// szItemName.
        /// </summary>
        public ItemValueResult[] ReadMeasValue(int nIntv, string[] szItemName, object[] defaultValue)
        {
            ItemValueResult[] itemResult = new ItemValueResult[szItemName.Length];
            Quality quality = Quality.Bad;
            quality.QualityBits = Opc.Da.qualityBits.badWaitingForInitialData;

            Opc.Da.Subscription[] sub = new Opc.Da.Subscription[szItemName.Length];
            int noValidItems = 0;
			
            try
            {
                for(int i = 0; i < szItemName.Length; i++)
				{
					sub[i] = null; 
					// Reset on every pass because an earlier item may have left the shared local
					// set to a failure code.
					quality.QualityBits = Opc.Da.qualityBits.badWaitingForInitialData;
			        itemResult[i] = new Opc.Da.ItemValueResult();
					itemResult[i] = GetSubscriptionAndItem(nIntv, szItemName[i], ref sub[i]);
					
			        itemResult[i].ItemName = szItemName[i];
					// Valid items keep badWaitingForInitialData; the two failure codes set below
					// serve as skip markers for the packing and mapping loops, so a skipped item
					// has to carry exactly one of them.
					itemResult[i].Quality = quality;
					itemResult[i].Value = defaultValue[i];
					itemResult[i].Timestamp = TordeVel.HighResClock.Now;

					if((itemResult[i] == null) || (sub[i] == null))
					{
						quality.QualityBits = Opc.Da.qualityBits.badDeviceFailure; 
						itemResult[i].Quality = quality; 
			            continue;
					}
					// The single Read goes through sub[0], so an item whose subscription differs
					// from the first one's is marked badConfigurationError and left out; with one
					// shared interval this happens when the first name got no subscription.
					if(sub[0] != sub[i])
					{
						quality.QualityBits = Opc.Da.qualityBits.badConfigurationError; 
						itemResult[i].Quality = quality; 
						continue;
					}
					noValidItems++;
				}
				// noValidItems above zero means the first name passed, because a null sub[0]
				// rejects every later item, so sub[0] is set for the read below.
				if(noValidItems > 0)
				{
					//update existing value
					Opc.Da.Item[] readItems = new Opc.Da.Item[noValidItems];
					string logStr = "";
					// Packs valid items without gaps: j counts only items that passed, so
					// readItems ends with exactly noValidItems entries.
					for(int i = 0, j = 0; i < itemResult.Length && j < noValidItems; i++)
					{
						if(itemResult[i].Quality.QualityBits == Opc.Da.qualityBits.badConfigurationError)
							continue;
						if(itemResult[i].Quality.QualityBits == Opc.Da.qualityBits.badDeviceFailure)
							continue;

						logStr = sub[i].Server.Name + " Subscription=" +sub[i].Name + " ; Read value "  + itemResult[i].ItemName;
						readItems[j] = new Opc.Da.Item();
						readItems[j].ClientHandle = itemResult[i].ClientHandle;
						readItems[j].ItemName = itemResult[i].ItemName;
						readItems[j].ItemPath = itemResult[i].ItemPath;
						readItems[j].ServerHandle = itemResult[i].ServerHandle;
						j++;
					}

					m_cache.AddMessageToLogFile(MessageChannel.requestExtServerEvent, "Start Read from ext. Server; Item: " + itemResult[0].ItemName + " NoValues= " + readItems.Length);
					Opc.Da.ItemValueResult[] results = sub[0].Read(readItems); 
					m_cache.AddMessageToLogFile(MessageChannel.requestExtServerEvent, "End Read from ext. Server; Item: " + itemResult[0].ItemName);

					// Walks the names again with the same skip rules, so k follows the packed
					// order. Example: names A, B, C with B marked badDeviceFailure give readItems
					// [A, C]; results[0] goes back to index 0 and results[1] to index 2, while B
					// keeps its default value.
					for(int i = 0, k = 0; i < itemResult.Length && k < results.Length; i++)
					{
						if(itemResult[i].Quality.QualityBits == Opc.Da.qualityBits.badConfigurationError)
							continue;
						if(itemResult[i].Quality.QualityBits == Opc.Da.qualityBits.badDeviceFailure)
							continue;

						if(results[k].Value != null)
						{
							if(results[k].ResultID.Succeeded())
							{
								logStr +=
				   "\\" +
				   results[k].Timestamp.ToString("HH:mm:ss.fffffff") +
				   "  " +
				   results[k].ItemName +
				   " Value[" +
				   (results[k].Value).ToString() +
				   "] Quality[" +
				   (results[k].Quality).ToString() +
				   "] SHandle[" +
				   (readItems[k].ServerHandle).ToString() +
				   "]";
							}
							else
							{
								logStr +=
				   "\\" +
							(results[k].Timestamp).ToString("HH:mm:ss.fffffff") +
				   "  " +
				   results[k].ItemName +
				   "Read value error= " +
				   (results[k].ResultID).ToString();
							}
						}
						else
						{
							logStr +=
				   "\\" +
				   (results[k].Timestamp).ToString("HH:mm:ss.fffffff") +
				   "  " +
				   results[k].ItemName +
				   "Read value error= " +
				   (results[k].ResultID).ToString();
						}

						quality = GetQualityFromResultID(results[k]);
						
						// As in the single read, the server's record replaces the prepared one, so
						// the default value is dropped for this entry.
						itemResult[i] = results[k];
						itemResult[i].Quality = quality;
						k++;
					}
					
					m_cache.AddMessageToLogFile(MessageChannel.requestExtServerEvent, logStr);
					m_LastValidValue = TordeVel.HighResClock.Now;
				}
			}
            catch (Exception ex)
            {
				// Only the first name appears in the log, even when a later item caused the
				// exception.
				m_cache.AddMessageToLogFile(MessageChannel.valueSyncFromExtServerEvent, "(OC3) Exception Read (" + ((szItemName[0] != null) ? szItemName[0] : "  ") + ") from " + m_server.Name + ":" + ex.Message);

				// Every entry, including ones already filled from the server, is set to
				// badOutOfService.
				quality.QualityBits = Opc.Da.qualityBits.badOutOfService; 
				for(int i = 0; i < itemResult.Length; i++)
				{
					itemResult[i].Quality = quality;
				}
			    
				if(CheckServerStatus() == false)
				{
					Disconnect();
					quality.QualityBits = Opc.Da.qualityBits.badCommFailure; 
					quality.VendorBits = COMMERRORS.VendorBits(-7);
					for(int i = 0; i < itemResult.Length; i++)
					{
						itemResult[i].Quality = quality;
					}
				}
            }
            
            return itemResult;
        }

		/// <summary>
		/// Writes newValue.Value to one item, preferring the item's subscription for interval nIntv
		/// and falling back to a direct server write by name. retQuality gets the mapped quality of
		/// the first write result; the returned record is the server's, or a prepared one with
		/// S_FALSE when nothing was written.
		/// </summary>
		public IdentifiedResult WriteMeasValue(int nIntv, string szItemName, ItemValue newValue, ref Quality retQuality)
		{
			// Stays badNotConnected when there is neither a subscription nor a server.
			retQuality = Quality.Bad;
			retQuality.QualityBits = Opc.Da.qualityBits.badNotConnected;

			IdentifiedResult[] results = new IdentifiedResult[1];
			Opc.Da.Subscription sub = null; 
			// This can create the subscription and add the item as a side effect; for an item
			// already cached it returns the stored record, so the value, quality and timestamp set
			// below also change that entry.
			ItemValue itemResult = GetSubscriptionAndItem(nIntv, szItemName, ref sub);

			results[0] = new IdentifiedResult();
			results[0].ItemName     = szItemName;
			results[0].ItemPath     = null;
			results[0].ClientHandle = null;
			results[0].DiagnosticInfo = null;
			results[0].ResultID = Opc.ResultID.S_FALSE;


			try
			{
				if((itemResult != null) && (sub != null))
				{
					itemResult.ClientHandle = itemResult.ClientHandle;
			        itemResult.ItemName = itemResult.ItemName;
			        itemResult.ItemPath = itemResult.ItemPath;
					itemResult.Quality = Quality.Good;
					itemResult.Timestamp = TordeVel.HighResClock.Now;
			        itemResult.ServerHandle = itemResult.ServerHandle;
					
					itemResult.Value = newValue.Value;
					// The server's array replaces the prepared one, so results[0] now carries the
					// server's answer.
					results = sub.Write(new ItemValue[]{itemResult});
					if(results.Length > 0)
					{
						retQuality = GetQualityFromResultID(results[0]);
					}
					m_cache.AddMessageToLogFile(MessageChannel.requestExtServerEvent, "SyncWrite " + szItemName + " to " + m_server.Name + " Value [" + Opc.Convert.ToString(newValue.Value) + "] Result: " + Opc.Convert.ToString(results[0].ResultID));
				}
				else if(m_server != null)
				{
					// Direct path: the item name doubles as client handle and the path is empty,
					// so no group or subscription state is used.
					ItemValue itemValue = new Opc.Da.ItemValue(szItemName);
					itemValue.ClientHandle = szItemName;
					itemValue.ItemName = szItemName; 
					itemValue.ItemPath = ""; 
					itemValue.Quality = Quality.Good;
					itemValue.Timestamp = TordeVel.HighResClock.Now;
					itemValue.Value = newValue.Value;
					
					results = m_server.Write(new ItemValue[]{itemValue});
					if(results.Length > 0)
					{
						retQuality = GetQualityFromResultID(results[0]);
					}
				}
			}
			catch(Exception e)
			{
				// results[0] is either the prepared record or the server's first result, depending
				// on where the exception was thrown; either way it is marked E_FAIL with the
				// message.
				m_cache.AddMessageToLogFile(MessageChannel.valueSyncFromExtServerEvent, "(OC4) Exception Write To " + m_server.Name + ":" + e.Message);

				retQuality.QualityBits = Opc.Da.qualityBits.badOutOfService; 
				results[0].ResultID = Opc.ResultID.E_FAIL;
				results[0].DiagnosticInfo = "Exception: " + e.Message;;
			}
			
			return results[0];
		}

		/// <summary>
		/// Reads noValues items straight from the server, without subscriptions or the group table.
		/// Both arrays need at least noValues entries; entries keep their default value and
		/// badWaitingForInitialData when there is no server or the server returns nothing.
		/// </summary>
		public ItemValueResult[] SyncReadMeasValue(string[] szItemNames, object[] defaultValues, int noValues)
		{
			ItemValueResult[] read_result = new ItemValueResult[noValues];
		    Quality[] retQuality = new Quality[noValues];
                               
			Opc.Da.ItemValueResult[] results;
			Opc.Da.Item[] readItems	= new Opc.Da.Item[noValues];

			try
			{
				for(int i = 0; i < noValues; i++)
				{
					retQuality[i] = new Opc.Da.Quality();
					read_result[i] = new Opc.Da.ItemValueResult();
					retQuality[i] = Opc.Da.Quality.Bad;
					retQuality[i].QualityBits = Opc.Da.qualityBits.badWaitingForInitialData;
			
					read_result[i].ItemName		= szItemNames[i];
					read_result[i].ItemPath		= null;
					// The hash of the name is the client handle, so equal names get equal handles.
					read_result[i].ClientHandle	= szItemNames[i].GetHashCode();
					read_result[i].Quality		= retQuality[i];
					read_result[i].Value = defaultValues[i];
					read_result[i].Timestamp = TordeVel.HighResClock.Now;

					//initialize read items
					readItems[i] = new Opc.Da.Item();				
					readItems[i].ClientHandle = read_result[i].ClientHandle;
					readItems[i].ItemName			= read_result[i].ItemName;
					readItems[i].ItemPath			= read_result[i].ItemPath;
					readItems[i].ServerHandle		= read_result[i].ServerHandle;
				}

				if(m_server != null)
				{
					m_cache.AddMessageToLogFile(MessageChannel.requestExtServerEvent, "Start Read from ext. Server; No of Items: " + read_result.Length);
					// Results are copied back by position: result i replaces entry i.
					results = m_server.Read(readItems);
					m_cache.AddMessageToLogFile(MessageChannel.requestExtServerEvent, "End Read from ext. Server; No of Items: " + read_result.Length);

					if(results != null && results.Length > 0)
					{
						m_cache.AddMessageToLogFile(MessageChannel.requestExtServerEvent, "Read results from ext. Server; No of result: " + results.Length);
						for(int i = 0; i < results.Length; i++)
						{
							m_cache.AddMessageToLogFile(MessageChannel.requestExtServerEvent, "Read results no : " + i.ToString("0"));
							retQuality[i] = GetQualityFromResultID(results[i]);
					
							read_result[i] = results[i];
							read_result[i].Quality = retQuality[i];
						}
						// Only a non-empty answer refreshes the timer.
						m_LastValidValue = TordeVel.HighResClock.Now;
					}
				}
			}
			catch (Exception ex)
			{
				// Every entry, including ones already filled from the server, becomes
				// badOutOfService.
				for(int i = 0; i < noValues; i++)
				{
				    m_cache.AddMessageToLogFile(MessageChannel.valueSyncFromExtServerEvent, "(OC31) Exception Read (" + ((szItemNames[i] != null) ? szItemNames[i] : "  ") + ") from " + m_server.Name + ":" + ex.Message);
				    retQuality[i].QualityBits =	 Opc.Da.qualityBits.badOutOfService; 
				    read_result[i].Quality = retQuality[i];
				}
			}

			return read_result;  
		}

		/// <summary>
		/// Writes newValues[i] to szItemNames[i] directly on the server in one call. retQuality is
		/// filled no further than its own length; the returned array is the server's results, or
		/// noItems blank results when there is no server.
		/// </summary>
		public IdentifiedResult[] SyncWriteMeasValues(string[] szItemNames, object[] newValues, int noItems, ref Quality[] retQuality)
		{
			IdentifiedResult[] sync_write_result = new IdentifiedResult[noItems];
			// Bounded by both noItems and retQuality.Length, so result slots past the end of
			// retQuality stay null.
			for(int i = 0; i < noItems && i < retQuality.Length; i++)
			{
				retQuality[i] = Opc.Da.Quality.Bad;
				retQuality[i].QualityBits = Opc.Da.qualityBits.badNotConnected;
				sync_write_result[i] = new IdentifiedResult();
			}

			try
			{
				if(m_server != null)
				{
					Opc.Da.ItemValue[] itemValues = new Opc.Da.ItemValue[noItems];
					// Bounded by the shortest of the three counts; slots past any array's end stay
					// null in itemValues.
					for(int i = 0; i < noItems && i < szItemNames.Length && i < newValues.Length; i++)
					{
						itemValues[i] = new Opc.Da.ItemValue(szItemNames[i]);
						itemValues[i].ClientHandle = szItemNames[i];
						itemValues[i].ItemName = szItemNames[i]; 
						itemValues[i].ItemPath = ""; 
						itemValues[i].Quality = Quality.Good;
						itemValues[i].Timestamp = TordeVel.HighResClock.Now;
						itemValues[i].Value = newValues[i];

					}
					// The server's results replace the blank placeholders, so their count follows
					// the server's answer.
					sync_write_result = m_server.Write(itemValues);
					if(sync_write_result != null)
					{
						for(int i = 0; i < sync_write_result.Length && i < retQuality.Length; i++)
						{
							retQuality[i] = GetQualityFromResultID(sync_write_result[i]);
							// Only writes that did not map to Good are logged, with index, name
							// and value.
							if(retQuality[i] != Quality.Good)
							{
								m_cache.AddMessageToLogFile(MessageChannel.requestExtServerEvent, "ii=" + i.ToString("0") + " ; " + szItemNames[i] + " = " + newValues[i].ToString());
							}
						}
					}
				}
			}
			catch(Exception e)
			{
				m_cache.AddMessageToLogFile(MessageChannel.valueSyncFromExtServerEvent, "(OC41) Exception Write To " + m_server.Name + ":" + e.Message);
				for(int i = 0; i < retQuality.Length && i < sync_write_result.Length; i++)
				{
					retQuality[i].QualityBits = Opc.Da.qualityBits.badOutOfService; 
					sync_write_result[i].ResultID = Opc.ResultID.E_FAIL;
					sync_write_result[i].DiagnosticInfo = "Exception: " + e.Message;;
				}
			}
			return sync_write_result;
		}

		// Helper method to remove the Item from the internal storage
		public void RemoveItemFromSubscription(int nIntv, string szItemName)
		{
			// Drops the first record named szItemName from the interval's group; once the group is
			// empty its subscription is cancelled and the interval removed, so the next request
			// for it creates a new subscription. An unknown interval or name changes nothing,
			// apart from removing a group that is already empty.
			if(groups.Contains(nIntv)) 
			{
				object key = groups[nIntv];
				if(key.GetType() == typeof(OPCGROUP))
				{
					OPCGROUP grp = (OPCGROUP)key;
					for(int i = 0; i < grp.Items.Count; i++)
					{
						if(((Opc.Da.ItemValueResult)grp.Items[i]).ItemName == szItemName)
						{
							// Only the local list is changed; the item stays on the server
							// subscription until that subscription is cancelled below.
							grp.Items.RemoveAt(i);
							break;
						}
					}
					if(grp.Items.Count <= 0)
					{
						if(grp.Group != null) 
						{
							m_server.CancelSubscription(grp.Group);
						}
						groups.Remove(nIntv);
					}
				}
			}
		}
		/// <summary>
		/// Tells whether the server can still be used. A completed read or check within 1.1 times
		/// the shortest group interval counts as proof without contacting the server; otherwise the
		/// status is queried, and a server that is not running or fails the query is disposed and
		/// forgotten with the connection flag and group table.
		/// </summary>
		public bool CheckServerStatus()
		{
			try
			{
				if (m_server == null || m_Connected == false) return false;

				if(m_Connected == true)
				{
					Opc.Da.ServerStatus mServerStatus;
					TimeSpan timediff = TordeVel.HighResClock.CalcTimeSpan(m_LastValidValue); 
					
					// Starting values are replaced by any int key; with an empty table they keep
					// these extremes.
					int melemntMax = int.MinValue;
					int melemntMin = int.MaxValue;
					foreach(object key in groups.Keys)
					{
						if(key.GetType() == typeof(int))
						{
							melemntMax = Math.Max(melemntMax, (int)key);
							melemntMin = Math.Min(melemntMin, (int)key);
						}
					}
			
					// Integer division to whole seconds. Example: groups at 1000 and 5000 ms give
					// a minimum of 1 s, so a read within the last 1.1 s skips the query; a 500 ms
					// group gives 0, so the query always runs. With no groups the minimum stays
					// 2147483 s, so the query is skipped until about 2.36 million seconds have
					// passed.
					melemntMax = melemntMax/1000;
					melemntMin = melemntMin/1000;
					if(timediff.TotalSeconds < 1.1 * melemntMin)
					{
						return true;
					}
					// The status call itself may throw; the catch then treats the server as gone.
					mServerStatus = m_server.GetStatus();
					if(mServerStatus == null || mServerStatus.ServerState != Opc.Da.serverState.running)
					{
					    // The server is disposed without a Disconnect call; the new table keeps
					    // subscriptions of the dropped server from being reused.
					    m_server.Dispose();
					    m_server = null;
					    m_Connected = false;
					    this.groups = new Hashtable();
					    return false;
					}
					// A running server refreshes the timer, so the next checks within the interval
					// skip the query.
					m_LastValidValue = TordeVel.HighResClock.Now;
				}
				return true;
			}
			catch(Exception e)
			{

				m_cache.AddMessageToLogFile(MessageChannel.valueSyncFromExtServerEvent, "(OC41) Exception GetStatus " + m_server.Name + ":" + e.Message);
				m_server.Dispose();
				m_server = null;
				m_Connected = false;
				this.groups = new Hashtable();
			}
			return false;
		}

		/// <summary>
		/// Picks the server class and factory from the URL scheme: http uses the XML factory and
		/// the opc schemes the COM factory. A null URL throws ArgumentNullException and any other
		/// scheme throws NotSupportedException carrying the scheme.
		/// </summary>
		private Opc.Server GetServerForURL(Opc.URL url)
		{
			if (url == null)
			{
				throw new ArgumentNullException("url");
			}

			Opc.Server server = null;

			if (url.Scheme == "http")
			{
				server = new Opc.Da.Server(new OpcXml.Factory(), url);
			}
			else if (url.Scheme == "opcda")
			{
				server = new Opc.Da.Server(new OpcCom.Factory(), url);
			}
			else if (url.Scheme == "opcae")
			{
				server = new Opc.Ae.Server(new OpcCom.Factory(), url);
			}
			else if (url.Scheme == "opchda")
			{
				server = new Opc.Hda.Server(new OpcCom.Factory(), url);
			}
			else if (url.Scheme == "opcdx")
			{
				server = new Opc.Dx.Server(new OpcCom.Factory(), url);
			}
			else
			{
				throw new NotSupportedException(url.Scheme);
			}

			return server;
		}
		// Helper method to Create a new Subscription in any Server
		private Opc.Da.Subscription CreateSubscription(int intv)
		{
			// The interval in milliseconds becomes both the update rate and the name suffix, e.g.
			// 1000 gives "Group1000" updating every 1000 ms. A fresh GUID string is the client
			// handle, which Group_DataChanged compares against.
			Opc.Da.SubscriptionState state = new Opc.Da.SubscriptionState();
			state.ClientHandle = System.Guid.NewGuid().ToString();
			state.Active = true;
			state.UpdateRate = intv;
			state.Name = "Group" + intv.ToString();

			return (Opc.Da.Subscription)m_server.CreateSubscription(state);
		}

		// Helper method to add new Items to a Subscription in any Server
		private Opc.Da.ItemResult[] AddItemsToSubscription(Opc.Da.Subscription subscription, System.Collections.ArrayList addItems)
		{
			// Adds one item per name in addItems, each with a new GUID client handle and null
			// path, and logs each name with the item's default sampling rate, active flag and
			// deadband. Callers here pass one name and read only the first result.
			int itemCount = 0;
			itemCount = addItems.Count;
			// initialize the item to add.
			Opc.Da.Item[] items = new Opc.Da.Item[itemCount];
			// The log header takes localized text for the key "dbgInfo.addItems" in the configured
			// default locale.
			string SubscriptionName = subscription.Server.Name + " Subscription=" + subscription.Name + " " + items.Length.ToString() + " " + m_cache.GetString("dbgInfo.addItems", m_cache.ConfigServer.DefaultLocale);
			
			Opc.Da.ItemResult[] addResults;
			for (int ii = 0, aii = 0; ii < addItems.Count; ii++)
			{
				items[aii] = new Opc.Da.Item();
				items[aii].ItemName = (string)addItems[ii];
				items[aii].ItemPath = null;
				items[aii].ClientHandle = System.Guid.NewGuid().ToString();
				SubscriptionName =
								SubscriptionName +
								"\\" +
								items[aii].ItemName +
								" Samp.Rate= " +
								items[aii].SamplingRate.ToString() +
								"ms Active = " +
								items[aii].Active.ToString() +
								" Deadb= " +
								items[aii].Deadband.ToString() +
								"%] CHandle[= " +
								(items[aii].ClientHandle).ToString() +
								"]";
				aii++;
			}
			
			// add the items.          
			addResults = subscription.AddItems(items);
			m_cache.AddMessageToLogFile(MessageChannel.requestExtServerEvent, SubscriptionName);
			return addResults;
		}

		// Helper method to assign the Result to a Item Value
		private void CopyResultToItem(Opc.Da.ItemResult result, ref Opc.Da.ItemValue val)
		{
			// Copies only the identity fields; value, quality and timestamp are left as they are.
			val.ClientHandle = result.ClientHandle;
			val.ItemName = result.ItemName;
			val.ItemPath = result.ItemPath;
			val.ServerHandle = result.ServerHandle;
		}
		
		// Helper method to return the Quality Value from the Result
		private Quality GetQualityFromResultID(Opc.Da.ItemValueResult result)
		{
			// Only S_OK gives Good. Example: E_TIMEDOUT maps to badNotConnected, E_INVALIDARG to
			// badConfigurationError, and any other code, S_FALSE included, to badOutOfService.
			Quality quality = Quality.Bad;
			if(result.ResultID == Opc.ResultID.S_OK)
			{
				quality = Quality.Good;
			}
			else if(result.ResultID == Opc.ResultID.E_ACCESS_DENIED ||
					result.ResultID == Opc.ResultID.E_FAIL ||
					result.ResultID == Opc.ResultID.E_NETWORK_ERROR ||
					result.ResultID == Opc.ResultID.E_OUTOFMEMORY ||
					result.ResultID == Opc.ResultID.E_TIMEDOUT)
			{
				quality.QualityBits = Opc.Da.qualityBits.badNotConnected;
			}
			else if(result.ResultID == Opc.ResultID.E_INVALIDARG ||
					result.ResultID == Opc.ResultID.E_NOTSUPPORTED)
			{
				quality.QualityBits = Opc.Da.qualityBits.badConfigurationError;
			}
			else
			{
				quality.QualityBits = Opc.Da.qualityBits.badOutOfService;
			}
			// Every quality other than Good is logged with the server name and result code.
			if(quality != Quality.Good)
			{
				m_cache.AddMessageToLogFile(MessageChannel.requestExtServerEvent, "(OC11) " + m_server.Name + ":" + result.ResultID.ToString());
			}
			return quality;
		}

		/// <summary>
		/// Same mapping for add-item results, used when the server rejects an item being added.
		/// </summary>
		private Quality GetQualityFromResultID(Opc.Da.ItemResult result)
		{
			Quality quality = Quality.Bad;
			if(result.ResultID == Opc.ResultID.S_OK)
			{
				quality = Quality.Good;
			}
			else if(result.ResultID == Opc.ResultID.E_ACCESS_DENIED ||
					result.ResultID == Opc.ResultID.E_FAIL ||
					result.ResultID == Opc.ResultID.E_NETWORK_ERROR ||
					result.ResultID == Opc.ResultID.E_OUTOFMEMORY ||
					result.ResultID == Opc.ResultID.E_TIMEDOUT)
			{
				quality.QualityBits = Opc.Da.qualityBits.badNotConnected;
			}
			else if(result.ResultID == Opc.ResultID.E_INVALIDARG ||
					result.ResultID == Opc.ResultID.E_NOTSUPPORTED)
			{
				quality.QualityBits = Opc.Da.qualityBits.badConfigurationError;
			}
			else
			{
				quality.QualityBits = Opc.Da.qualityBits.badOutOfService;
			}
			if(quality != Quality.Good)
			{
				m_cache.AddMessageToLogFile(MessageChannel.requestExtServerEvent, "(OC11) " + m_server.Name + ":" + result.ResultID.ToString());
			}
			return quality;
		}

		/// <summary>
		/// Same mapping for write results.
		/// </summary>
		private Quality GetQualityFromResultID(Opc.IdentifiedResult result)
		{
			Quality quality = Quality.Bad;
			if(result.ResultID == Opc.ResultID.S_OK)
			{
				quality = Quality.Good;
			}
			else if(result.ResultID == Opc.ResultID.E_ACCESS_DENIED ||
				result.ResultID == Opc.ResultID.E_FAIL ||
				result.ResultID == Opc.ResultID.E_NETWORK_ERROR ||
				result.ResultID == Opc.ResultID.E_OUTOFMEMORY ||
				result.ResultID == Opc.ResultID.E_TIMEDOUT)
			{
				quality.QualityBits = Opc.Da.qualityBits.badNotConnected;
			}
			else if(result.ResultID == Opc.ResultID.E_INVALIDARG ||
				result.ResultID == Opc.ResultID.E_NOTSUPPORTED)
			{
				quality.QualityBits = Opc.Da.qualityBits.badConfigurationError;
			}
			else
			{
				quality.QualityBits = Opc.Da.qualityBits.badOutOfService;
			}
			if(quality != Quality.Good)
			{
				m_cache.AddMessageToLogFile(MessageChannel.requestExtServerEvent, "(OC11) " + m_server.Name + ":" + result.ResultID.ToString());
			}
			return quality;
		}

		private void Group_DataChanged(object subscriptionHandle, object requestHandle, Opc.Da.ItemValueResult[] values)
		{
			// Updates the cached records of the group whose subscription client handle equals
			// subscriptionHandle, copying quality, timestamp, value, result ID and server handle
			// from the value with the same item name. The handles are compared with == on object,
			// i.e. by reference.
			string logStr = m_server.Name + ": Callback for Subscription  Handle: " + subscriptionHandle.ToString() + " NoValues= " + values.Length.ToString();
			
			foreach(Object obj in groups.Values)
			{
				if(obj.GetType() == typeof(OPCGROUP))
				{
					OPCGROUP val = (OPCGROUP)obj;
					if(val.Group.ClientHandle == subscriptionHandle) 
					{
						for(int i = 0; i < val.Items.Count; i++)
						{
							foreach(ItemValueResult iv in values) 
							{
								if(iv.Value != null)
								{
									logStr += "\\" + iv.Timestamp.ToString("HH:mm:ss.fffffff") + "  " + iv.ItemName + " Value[" + ((iv.Value).ToString()) + "] " ;
								}
								if(iv.ItemName == ((ItemValueResult)val.Items[i]).ItemName)
								{
									((ItemValueResult)val.Items[i]).Quality = iv.Quality;
									((ItemValueResult)val.Items[i]).Timestamp = iv.Timestamp;
									((ItemValueResult)val.Items[i]).Value = iv.Value;
									((ItemValueResult)val.Items[i]).ResultID = iv.ResultID;
									((ItemValueResult)val.Items[i]).ServerHandle = iv.ServerHandle;
									// Stops at the first value matching this record.
									break;
								}
							}
						}
						m_cache.AddMessageToLogFile(MessageChannel.requestExtServerEvent, logStr);
						// Only one group is updated, so the search ends here.
						break;
					}
				}
			}
		}

		/// <summary>
		/// Finds or creates the subscription for interval nIntv and the record for szItemName in
		/// it. Returns that record, the stored instance for an item already known, and sets sub
		/// according to the branch taken.
		/// </summary>
		private Opc.Da.ItemValueResult GetSubscriptionAndItem(int nIntv, string szItemName, ref Opc.Da.Subscription sub)
		{
			Opc.Da.ItemValueResult value = new Opc.Da.ItemValueResult();
			Quality quality = Quality.Bad;
			quality.QualityBits = Opc.Da.qualityBits.badWaitingForInitialData;
			try
			{
				// Cleared first so the early return for a missing server leaves the caller without
				// a subscription.
				sub = null;

				value.ItemName = szItemName;
				value.Quality = quality;
				value.Timestamp = TordeVel.HighResClock.Now;

				// No server gives badDeviceFailure with sub left null.
				if(m_server == null)
				{
			        quality.QualityBits = Opc.Da.qualityBits.badDeviceFailure; 
					value.Quality = quality; 
			        return value;
				}

				if(!groups.Contains(nIntv)) 
				{
					// add one more to  groups
					OPCGROUP grp = new OPCGROUP();
					grp.Items = new System.Collections.ArrayList();
				  
					// init localproperties of the subscription.
					grp.Group = CreateSubscription(nIntv);
					// A null subscription leaves the group unstored, so the next call for this
					// interval tries to create it again.
					if(grp.Group == null)
					{
						quality.QualityBits = Opc.Da.qualityBits.badDeviceFailure; 
						value.Quality = quality; 
					}
					else
					{
						System.Collections.ArrayList addItems = new System.Collections.ArrayList();
						Opc.Da.ItemResult[] results = new Opc.Da.ItemResult[1];
						results[0] = new Opc.Da.ItemResult();
						results[0].ResultID = Opc.ResultID.S_OK;
						// A placeholder record with S_OK is built and stored before asking the
						// server, so the group already lists the item.
						value = new Opc.Da.ItemValueResult(szItemName, results[0].ResultID);
						value.Quality = quality; 
						value.Timestamp = TordeVel.HighResClock.Now;
						addItems.Add(szItemName);
						value.ItemName = szItemName;
						grp.Items.Add(value);
						// The group is stored and sub set before AddItems; if adding fails the
						// group keeps this placeholder and the caller still receives the
						// subscription.
						groups[nIntv] = grp;
						sub = grp.Group;

						results = this.AddItemsToSubscription(grp.Group, addItems);
						if(results.Length<1)
						{
							quality = Opc.Da.Quality.Bad;
							quality.QualityBits = Opc.Da.qualityBits.badConfigurationError;
							value.Quality = quality; 
						}
						else if(results[0].ResultID != Opc.ResultID.S_OK) 
						{
							// On rejection a new record with the mapped quality is returned; the
							// stored placeholder keeps badWaitingForInitialData and no server
							// handle.
							value = new Opc.Da.ItemValueResult(szItemName, results[0].ResultID);
							quality = GetQualityFromResultID(results[0]);
							value.Quality =quality;
						}
						else
						{
							// set the client handle on the filled in result.
							value.ClientHandle = results[0].ClientHandle;
							// The handles go into the stored record, so later lookups reuse them
							// for reads and writes.
							value.ItemPath = results[0].ItemPath;
							value.ServerHandle = results[0].ServerHandle;
						}
					}
					
				}
				else
				{
					Object key = groups[nIntv];
					if(key != null)
					{
						if(key.GetType() == typeof(OPCGROUP))
						{
							System.Collections.ArrayList igrp = ((OPCGROUP)key).Items;
							// Linear search by name; the first match is returned as the stored
							// instance.
							foreach(ItemValueResult iv in igrp)
							{
								if(iv.ItemName == szItemName) 
								{
									sub = ((OPCGROUP)key).Group;
									return iv;
								}
							}
						
							// create a new item.
							igrp  = new System.Collections.ArrayList();

							// igrp now holds only the new name for AddItemsToSubscription, while
							// the record itself goes into the group's Items list.
							Opc.Da.ItemResult[] addresults = new Opc.Da.ItemResult[1];
							addresults[0] = new Opc.Da.ItemResult();
							addresults[0].ResultID = Opc.ResultID.S_OK;
							value = new Opc.Da.ItemValueResult(szItemName, addresults[0].ResultID);
							value.Quality = quality; 
							value.Timestamp = TordeVel.HighResClock.Now;
							igrp.Add(szItemName);
							value.ItemName = szItemName;
							((OPCGROUP)key).Items.Add(value);

							addresults = this.AddItemsToSubscription(((OPCGROUP)key).Group, igrp);
							if(addresults.Length<1)
							{
								quality = Opc.Da.Quality.Bad;
								quality.QualityBits = Opc.Da.qualityBits.badConfigurationError;
								value.Quality = quality; 
							}
							else if(addresults[0].ResultID != Opc.ResultID.S_OK) 
							{
								value = new Opc.Da.ItemValueResult(szItemName, addresults[0].ResultID);
								quality = GetQualityFromResultID(addresults[0]);
								value.Quality =quality;
							}
							else
							{
								// Here sub is set only when the server accepted the item, so a
								// rejected item comes back without a subscription; its placeholder
								// is already in Items, though, so a later call finds it in the
								// search above and receives the subscription.
								sub = ((OPCGROUP)key).Group;
								// set the client handle on the filled in result.
								value.ClientHandle = addresults[0].ClientHandle;
								value.ItemPath = addresults[0].ItemPath;
								value.ServerHandle = addresults[0].ServerHandle;
							}
						}
					}
				}
			}
			catch(Exception e)
			{
				// Any exception gives badOutOfService; sub keeps whatever was assigned before the
				// failure.
				m_cache.AddMessageToLogFile(MessageChannel.valueSyncFromExtServerEvent, "(OC5) Exception Create Subscription " + m_server.Name + ":" + e.Message);

				quality.QualityBits = Opc.Da.qualityBits.badOutOfService; 
				value.Quality = quality;
			}
			return value;

		}
	}
}
