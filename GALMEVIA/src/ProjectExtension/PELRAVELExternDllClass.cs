/*
 * Loads a project plug-in class from a DLL in the ProjectFolder beside the executable and connects
 * it to the main form and an OPC DA server. Init must run first to create the plug-in.
 * InitProjectParameters then reads its identity, builds the add-in menu and maps its batch PIDs to
 * OPC item names. Startup follows, hooking the plug-in's write and read events and setting up one
 * batch subscription per PID group. Afterwards, OPC data changes and completed reads flow back to
 * the plug-in tagged with a batch index, and plug-in writes go out through that batch's
 * subscription; the subscription, handle and request arrays share that index.
 */
using System;
using System.IO;
using System.Reflection;
using System.Collections;
using System.Timers;
using System.Windows.Forms;

using TordeVel;
using PELRAVELProjectBase;
using Opc;
using Opc.Da;
using Convert = System.Convert;

namespace GALMEVIA.ProjectExtension
{
	internal class PELRAVELExternDllClass
	{
		PELRAVELProjectBaseClass m_Project;
		GalmeViaMainForm m_MainForm;
		PELRAVELBatchClass[] m_BatchClass;
		Opc.Da.Subscription[] m_Subscription;
		double m_BaseClassVersion = 0;
		string[][]			m_ItemIDs;
		string				m_ProjectName = "";
		string				m_ProjectVersion = "0.0.0.0";
		byte		m_bOption = 0;
		string				m_AddInPath;
		Opc.Da.Server		m_Server;
   
		/// <summary>
		/// Both hold one slot until Startup resizes them to one entry per batch. m_request[n] holds
		/// the pending asynchronous read for batch n, and m_handle[n] holds the client handle used
		/// to match its completion.
		/// </summary>
		IRequest[] m_request = new IRequest[1];
		int[] m_handle = new int[1];

		internal PELRAVELExternDllClass(GalmeViaMainForm frm, Opc.Da.Server server)
		{
			m_MainForm = frm;
			m_Server = server;
		}

		internal bool Init(string szDll, string szClassname)
		{
            try
            {
                m_bOption = m_MainForm.m_Optionen;
				
				// m_nOption = 3			(PELRAVEL-NICE mit Read von OPC )
				// m_nOption = 4			(PELRAVEL-NICE FAKE (ohne OPC ) )

                if (m_bOption == 3 || m_bOption == 4)
                {
					m_AddInPath = Path.Combine(ProjectUtil.GetFilePath(), "ProjectFolder");
					string sDll = m_AddInPath + "\\" + szDll;

                    // The class is matched by its simple name, ignoring namespace, and the first
                    // type with that name is taken.
                    Assembly assemblyToLoad = Assembly.LoadFrom(sDll);
                    Type[] types = assemblyToLoad.GetTypes();
                    foreach (Type type in types)
                    {
                        if (type.Name == szClassname)
                        {
                            object obj = System.Activator.CreateInstance(type);
                            // Only a class whose direct base class is PELRAVELProjectBaseClass is
                            // accepted; a class deriving from it through another class makes Init
                            // return false.
                            if (obj == null || obj.GetType().BaseType != typeof(PELRAVELProjectBaseClass))
															return false;
							m_Project = (PELRAVELProjectBaseClass)obj;
							return true;
                        }
                    }
                }
				else
					return false;
            }
            catch (Exception e)
            {
                DebugInfo.AddMessageToLogFile
                    (SHORT.DEB_FOR_NORM, "(NI-EX1) Exception: " + e.Message);
            }
			// Reached when no type has the requested name and after a logged exception.
			return false;
		}

		/// <summary>
		/// Get all paraemters out of the DLL
		/// </summary>
		internal void InitProjectParameters()
		{
			try
			{
				if (m_Project == null)
					return;
				if (m_bOption == 3 || m_bOption == 4)
				{
					m_ProjectName = m_Project.GetProjectName();
					m_ProjectVersion = m_Project.GetProjectVersion();
					m_BaseClassVersion = m_Project.GetClassVersion();
				}
				else
					return;

				m_Project.Startup(ProjectUtil.GetFilePath());

				object oPIDs = m_Project.GetBatchPids();
				// Project Menu Items
				string[] aMenuStrings = null;
				string sMenuTitle = null;
				int[] aMenuTags = null;
				// The menu is built only when the plug-in returns true; a non-empty title and a
				// non-empty item list each make the add-in menu visible on their own.
				if (m_Project.GetProjectMenuItems(ref sMenuTitle, ref aMenuStrings, ref aMenuTags))
				{
					if (!String.IsNullOrEmpty(sMenuTitle))
					{
						m_MainForm.AddInMI.Visible = true;
						m_MainForm.AddInMI.Text = sMenuTitle;
					}
					if (aMenuStrings != null && aMenuStrings.Length > 0)
					{
						m_MainForm.AddInMI.Visible = true;
						for (int i=0; i<aMenuStrings.Length; i++)
						{
							// A null or empty entry becomes a separator; other entries are
							// trimmed.
							if (!String.IsNullOrEmpty(aMenuStrings[i]))
							{
								System.Windows.Forms.ToolStripItem MIProjectCmd = m_MainForm.AddInMI.DropDownItems.Add(aMenuStrings[i].Trim());
								if (MIProjectCmd != null)
								{
									// Tags come from aMenuTags by position when one exists,
									// otherwise the item's index is used; AddInMenu_Click passes
									// this tag back to the plug-in. For example, entries
									// {"A","","B"} with tags {10} give A tag 10, then a separator,
									// then B tag 2.
									if (aMenuTags != null && i < aMenuTags.Length)
										MIProjectCmd.Tag = aMenuTags[i];
									else
										MIProjectCmd.Tag = i;
									MIProjectCmd.Enabled = true;
									MIProjectCmd.Visible = true;
									MIProjectCmd.Click += new EventHandler(this.AddInMenu_Click);
								}
							}
							else
							{
								System.Windows.Forms.ToolStripSeparator btSeparator = new ToolStripSeparator();
								m_MainForm.AddInMI.DropDownItems.Add(btSeparator);
							}
						}
					}
				}

				// GetItemIDs also creates m_BatchClass, which Startup needs. If the PIDs are not a
				// non-empty uint[][], no batch objects are created and the plug-in receives null
				// items.
				m_ItemIDs = GetItemIDs(oPIDs);
				m_Project.SetBatchItems(m_ItemIDs);
				
				// The server object is handed over only to plug-ins reporting a base class version
				// of 1.1 or higher.
				if (m_BaseClassVersion >= 1.1)
				{
					m_Project.SetServerInProject(m_Server);
				}
			}
			catch (Exception ex)
			{
				DebugInfo.AddMessageToLogFile
						(SHORT.DEB_FOR_NORM, "(NI-EX2) Exception: " + ex.Message);
			}

		}

		/// <summary>
		/// Initialize and starting subscription for new values (if needed)
		/// </summary>
		/// <returns></returns>
		internal bool Startup()
		{
			try
			{
				if (m_Project != null)
				{
					m_Project.WriteValueToGalmeViaEvent +=
						new PELRAVELProjectBaseClass.WriteValueToGalmeVia(this.WriteValueToGalmeViaEvent);
					m_Project.DoReadValuesEvent +=
						new PELRAVELProjectBaseClass.DoReadValues(this.DoReadValues);
				}
				else
					return false;

				// Subscriptions are set up only when there are batch objects and a non-empty first
				// item group. Otherwise the events are still hooked and the plug-in's startup form
				// is still shown.
				if (m_BatchClass != null && m_ItemIDs != null && m_ItemIDs.Length > 0 && m_ItemIDs[0].Length > 0)
				{
					m_Subscription = new Opc.Da.Subscription[m_BatchClass.Length];
					m_handle = new int[m_BatchClass.Length];
					m_request = new IRequest[m_BatchClass.Length];
					for (int i=0; i<m_BatchClass.Length && i<m_ItemIDs.Length ;i++)
					{
						// A batch whose Init fails keeps a null subscription, which DoReadValues
						// skips.
						if ( m_BatchClass[i].Init(m_ItemIDs[i]) )
						{
							Opc.Da.Subscription batchSub = m_BatchClass[i].BatchSubscription;
							if (batchSub != null)
								batchSub.DataChanged += new DataChangedEventHandler(this.OnBatchDataChanged);
							m_Subscription[i] = batchSub;
							// Each batch owns the handle range [2^(i+1), 2^(i+2)), starting at 2
							// for batch 0, 4 for batch 1 and 8 for batch 2, so the ranges never
							// overlap.
							m_handle[i] = Convert.ToInt32(Math.Pow(2, i + 1));
						}
					}
				}
				m_Project.ProjectStartupForm(m_MainForm);

				return true;
			}
			catch (Exception ex)
			{
				DebugInfo.AddMessageToLogFile
						(SHORT.DEB_FOR_NORM, "(NI-EX3) Exception: " + ex.Message);
				return false;
			}
			
		}

		/// <summary>
		/// Forces a read of all values from the project configured via the OPC server
		/// </summary>
		/// <param name="nBatchNo"></param>
		private void DoReadValues(int nBatchNo)
		{
			try
			{
				// Batch numbers beyond the subscription array, or batches without a subscription,
				// are ignored.
				if (nBatchNo < m_Subscription.Length && m_Subscription[nBatchNo] != null)
				{
					if (m_request == null)
						m_request = new IRequest[m_Subscription.Length];
					// At most one read per batch is outstanding; a new read is issued only after
					// OnReadComplete has cleared the slot.
					if (m_request[nBatchNo] == null)
					{
	                    // The handle cycles within the batch's range so OnReadComplete can tell
	                    // batches apart. For batch 1 it runs 5, 6, 7, and then 8 wraps back to 4.
	                    m_handle[nBatchNo]++;
	                    if (m_handle[nBatchNo] >= Convert.ToInt32(Math.Pow(2, nBatchNo + 2)))
	                        m_handle[nBatchNo] = Convert.ToInt32(Math.Pow(2, nBatchNo + 1));

						m_Subscription[nBatchNo].Read(
							m_Subscription[nBatchNo].Items, 
							m_handle[nBatchNo], 
							new Opc.Da.ReadCompleteEventHandler(this.OnReadComplete), 
							out m_request[nBatchNo]);  
					}
				}
			}
			catch (Exception ex)
			{
				DebugInfo.AddMessageToLogFile
					(SHORT.DEB_FOR_NORM, "(NI-HA1) Exception: " + ex.Message);
			}
		}

		/// <summary>
		/// Event from Project, this DO write value back to PELRAVEL-DCS
		/// </summary>
		/// <param name="uiPid"></param>
		/// <param name="NewValue"></param>
		/// <param name="nBatchNo"></param>
		/// <returns></returns>
		private bool WriteValueToGalmeViaEvent(uint uiPid, object NewValue, int nBatchNo)
		{
			Hashtable htPids = m_MainForm.m_PIDs;
			try
			{
				// Writing requires the PID to map to a string item name in the main form's table
				// and the batch number to lie within the subscription array.
				if (htPids == null || (!htPids.Contains(uiPid) || htPids[uiPid].GetType() != typeof(string)) 
					|| nBatchNo >= m_Subscription.Length)
					return false;

				String sItem = (String)htPids[uiPid];
				// The item must also be one of that batch's subscription items; otherwise nothing
				// is written and false is returned.
				for (int i=0; i<m_Subscription[nBatchNo].Items.Length; i++)
				{
					if (sItem == m_Subscription[nBatchNo].Items[i].ItemName)
					{
						Opc.Da.ItemValue [] values = new Opc.Da.ItemValue[1];
						values[0] = new Opc.Da.ItemValue(sItem);
						// The value reuses the subscribed item's client and server handles.
						values[0].ClientHandle = m_Subscription[nBatchNo].Items[i].ClientHandle;
						values[0].ItemPath = m_Subscription[nBatchNo].Items[i].ItemName;
						values[0].ServerHandle = m_Subscription[nBatchNo].Items[i].ServerHandle;
						values[0].Value = NewValue ;

						Opc.IdentifiedResult[] retVal = m_Subscription[nBatchNo].Write(values);

						// Only an S_OK result for the single item counts as success; other results
						// are logged and return false.
						if (retVal == null || retVal.Length < 1 || retVal[0].ResultID != Opc.ResultID.S_OK)
						{
							DebugInfo.AddMessageToLogFile
								(SHORT.DEB_FOR_NORM, "(NI-EX4) Item: " + sItem + " (NewValue = " + NewValue.ToString() + " ) ResultID = " +
								retVal[0].ResultID);
							return false;
						}
						return true;
					}
				}
			}
			catch (Exception e)
			{
				DebugInfo.AddMessageToLogFile
					(SHORT.DEB_FOR_NORM, "(NI-EX5) Exception: " + e.Message);
			}
			return false;
		}

		/// <summary>
		/// AddIn menu selected
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
        private void AddInMenu_Click(object sender, System.EventArgs e)
        {
			try
			{
				// The cursor is reset after the catch block, so it is restored even when the
				// plug-in throws; the exception is also shown to the user.
				m_MainForm.Cursor = Cursors.WaitCursor;
				System.Type T = sender.GetType();
				if (T == typeof(ToolStripMenuItem))
				{
					int nTag = 0;
					string sName = ((ToolStripMenuItem)sender).Text;
					object oObj = ((ToolStripMenuItem)sender).Tag;
					// A tag that is not an int leaves nTag at 0.
					if (oObj.GetType() == typeof(int))
						nTag = (int)oObj;
					m_Project.MenuItemSelected(sName, nTag, m_MainForm);
				}
			}
			catch (Exception ex)
			{
				DebugInfo.AddMessageToLogFile
					(SHORT.DEB_FOR_NORM, "(NI-EX6) Exception: " + ex.Message);
				MessageBox.Show(ex.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Stop);
			}
			m_MainForm.Cursor = Cursors.Default;
		}

		/// <summary>
		/// Converts the uint array of PID to a array of string of names
		/// </summary>
		/// <param name="oPIDs"></param>
		/// <returns></returns>
		private string[][] GetItemIDs(object oPIDs)
		{
			try
			{
				// Only a jagged uint[][] is accepted; any other type, or an empty first group,
				// yields null.
				if (oPIDs == null || oPIDs.GetType() != typeof(uint[][]))
					return null;
				string[][] aItemIDs ;
				uint[][] aPIDs = (uint[][])oPIDs;
				if (aPIDs == null || aPIDs.Length < 1 || aPIDs[0].Length < 1)
					return null;

				aItemIDs = new string[aPIDs.Length][];

				// When the main form's server type is nonzero and its initial reading is not yet
				// done, InitReading(60) runs before any names are looked up.
				if (m_MainForm.m_bPELRAVELServerType != 0 && !m_MainForm.m_bInitReadingDone)
				{
					m_MainForm.InitReading(60);
				}

				// One batch object per PID group is created, and each shares the main form's PID
				// table.
				m_BatchClass = new PELRAVELBatchClass[aPIDs.Length];

				Hashtable htPids = m_MainForm.m_PIDs;
                
				for (int i=0; i<aPIDs.Length ; i++)
				{
					int j = 0;
					aItemIDs[i] = new string[aPIDs[i].Length];
					foreach (uint uiPID in aPIDs[i])
					{
						string sName = NICEUTILS.GetItemname(uiPID, htPids);
						// Unknown PIDs are logged and given a placeholder, such as Pid17??? for
						// PID 17, so every name keeps the position of its PID.
						if (!String.IsNullOrEmpty(sName))
							aItemIDs[i][j++] = (String)htPids[uiPID];
						else
						{
							DebugInfo.AddMessageToLogFile(SHORT.DEB_FOR_NORM,"Pid = " + uiPID.ToString() + " nicht gefunden");
							aItemIDs[i][j++] = "Pid" + uiPID.ToString() + "???";
						}
					}
					m_BatchClass[i] = new PELRAVELBatchClass(m_MainForm.m_Server);
					m_BatchClass[i].PIDs = htPids;
				}
				return aItemIDs;
			}
			catch (Exception ex)
			{
				DebugInfo.AddMessageToLogFile
						(SHORT.DEB_FOR_NORM, "(NI-EX7) Exception: " + ex.Message);
			}
			return null;
		}

		private void OnBatchDataChanged(object subscriptionHandle, object requestHandle, Opc.Da.ItemValueResult[] values)
		{
			int i, nBatchNr = 0;
			// The batch index is the position of the subscription whose client handle equals the
			// event's subscription handle; values from an unmatched subscription are dropped.
			for (i=0; i<m_Subscription.Length ;i++)
			{
				if (m_Subscription[i] != null && subscriptionHandle == m_Subscription[i].ClientHandle)
				{
					nBatchNr = i;
					m_Project.NewItemValues(values, nBatchNr);
					break;
				}
			}
		}

		private void OnReadComplete(object clientHandle, Opc.Da.ItemValueResult[] results)
		{
			try
			{
				// The completion is matched by the handle passed to Read. Clearing m_request[i]
				// lets DoReadValues start the next read for that batch.
				for (int i = 0; i < m_Subscription.Length && i < m_handle.Length; i++)
				{
					if (m_handle[i].Equals(clientHandle))
					{
						m_request[i] = null;
                        m_Project.NewItemValues(results, i);
						break;
					}
				}
			}
			catch (Exception e)
			{
				// On an exception the whole request array is dropped. DoReadValues reallocates it
				// on its next call, so no batch stays blocked.
				m_request = null;
				DebugInfo.AddMessageToLogFile
						(SHORT.DEB_FOR_NORM, "(NI-HA6) Exception: " + e.Message);
			}
		}

		internal string PROJECTNAME
		{
			get {return m_ProjectName;}
		}
		internal string PROJECTVERSION
		{
			get {return m_ProjectVersion;}
		}
	}

}
